/*
 * A text box that raises SearchRequest while the user types letters, digits or white space, except
 * for the characters of the Tab and Return keys, and marks keys handled when ReadOnly.
 */
using System;
using System.ComponentModel;

namespace IxvoTia.Wo5.GUITools
{
    /// <summary>
    /// OnlyKIT object for autocomplete input
    /// </summary>
    public class OKAutoCompleteBox : OKTextboxLight
    {
        #region Delegates

        public delegate void SearchRequestHandler(object sender, EventArgs e);

        #endregion

        #region Components

        private System.ComponentModel.IContainer components;

        #endregion

        /// <summary>
        /// Set by OnKeyDown for each key and read by the following OnKeyPress, so it tells whether
        /// the key that produced the character may trigger a search.
        /// </summary>
        private bool PerformSearch = true;

        #region Constructor

        public OKAutoCompleteBox()
        {
            InitializeComponent();
        }

        #endregion

        #region Events

        /// <summary>
        /// Use it for autocomplete Search Trigger Events
        /// </summary>
        [Description("Use it for autocomplete Search Trigger Events")]
        [Category("KIT.Event")]
        public event SearchRequestHandler SearchRequest;

        protected virtual void OnSearchRequest(object sender, EventArgs e)
        {
            if (SearchRequest != null)
            {
                // The event is raised with this control as sender, whatever sender was passed in.
                SearchRequest(this, e);
            }
        }

        protected override void OnKeyDown(System.Windows.Forms.KeyEventArgs e)
        {
            if (ReadOnly)
            {
                // Read-only: the key is marked handled and the search flag is left unchanged.
                e.Handled = true;
            }
            else
            {
                // Reset on each key down, so only the key just pressed decides.
                PerformSearch = true;

                switch (e.KeyCode)
                {
                    case System.Windows.Forms.Keys.Tab:
                    case System.Windows.Forms.Keys.Return:
                    case System.Windows.Forms.Keys.Left:
                    case System.Windows.Forms.Keys.Right:
                        // Tab and Return produce '\t' and '\r', which char.IsWhiteSpace accepts,
                        // so clearing the flag here keeps them from raising a search in
                        // OnKeyPress.
                        PerformSearch = false;
                        break;
                    default:
                        break;
                }
            }

            base.OnKeyDown(e);
        }

        protected override void OnKeyPress(System.Windows.Forms.KeyPressEventArgs e)
        {
            if (ReadOnly)
            {
                e.Handled = true;
                base.OnKeyPress(e);
                return;
            }

            if ((char.IsLetterOrDigit(e.KeyChar)) || (char.IsWhiteSpace(e.KeyChar)))
            {
                //alle Characters zwischen A-Z,a-z,0-9,Whitespace
                if (PerformSearch)
                {
                    OnSearchRequest(this, e);
                }
            }
        }

        #endregion

        #region Component Designer generated code

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }

        #endregion
    }
}
