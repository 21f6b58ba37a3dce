/*
 * A numeric up-down control that colours its active state by ReadOnly when focus enters or leaves,
 * selects its text on entry, and reports context text through ProvidInfo: the ProvidedInfo text on
 * entry and an empty text on leave. Tab, and Return when TabOnEnterKey is set and Ctrl is not
 * held, move focus to NextTabControl or PreviousTabControl, or along the form's tab order when
 * those are not set; Shift reverses the direction. Emptying the text sets Value to 0.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using IxvoTia.Wo5.Constants;

namespace IxvoTia.Wo5.GUITools
{
    public sealed class OKNumericUpDown : IxvoTia.OfficeKit.Krypton.Toolkit.KryptonNumericUpDown,GUIHelpers.ICustomTabOrder
    {
        #region Delegates

        public delegate void ProvidInfoHandler(object sender, OKInfoEventArgs e);

        #endregion

        #region Components

        private System.ComponentModel.IContainer components;

        #endregion

        #region Fields

        private bool _TabOnEnterKey = true;
        /// <summary>
        /// Determine if this control should mark the complete Text OnEnter Control
        /// </summary>
        private bool _MarkTextOnEnter = true;
        /// <summary>
        /// Provides Text to OnProvideInfo Event. Use it for Context-Informations.
        /// </summary>
        private string _ProvidedInfo = string.Empty;

        /// <summary>
        /// One event-args object is reused for every ProvidInfo raise, so a handler that keeps it
        /// later sees its text changed.
        /// </summary>
        private OKInfoEventArgs OkIEArg = new OKInfoEventArgs();

        #endregion

        #region Properties

        /// <summary>
        /// Determine if this control should mark the complete Text OnEnter Control
        /// </summary>
        [Description("Determine if this control should mark the complete text OnEnter Control.")]
        [Category("KIT.Behavior")]
        public bool MarkTextOnEnter
        {
            get { return _MarkTextOnEnter; }
            set { _MarkTextOnEnter = value; }
        }

        /// <summary>
        /// Provides Text to OnProvideInfo Event. Use it for Context-Informations.
        /// </summary>
        [Category("KIT.Appearance")]
        [Description("Provides Info Text for ProvideInfo Event. Use it for Context-Informations.")]
        public string ProvidedInfo
        {
            get { return _ProvidedInfo; }
            set { _ProvidedInfo = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether tabonenter key.
        /// </summary>
        /// <value><c>true</c> if tabonenter key; otherwise, <c>false</c>.</value>
        [Category("KIT.Behavior")]
        [Description("If TabOnEnterKey=true: after EnterKey the focus is set to the next control.")]
        public bool TabOnEnterKey
        {
            get { return _TabOnEnterKey; }
            set { _TabOnEnterKey = value; }
        }

        #endregion

        #region Constructoren

        public OKNumericUpDown()
        {
            InitializeComponent();

            //initial always active=false
            base.AlwaysActive = false;
        }

        #endregion

        #region Events

        [Description("If a control has ProvidedInfo set and gets the focus.")]
        [Category("KIT.Event")]
        public event ProvidInfoHandler ProvidInfo;

        #endregion

        #region impl. event of base class

        protected override void OnEnter(EventArgs e)
        {
            if (ReadOnly)
            {
                // A read-only control gets the info colours both on entry and on leave, so it
                // never shows the input colours.
                base.StateActive.Back.Color1 = Wo5Colors.InfoBackColor;
                base.StateActive.Content.Color1 = Wo5Colors.InfoForeColor;
            }
            else
            {
                // Editable controls show InputControlActiveBack with black text while focused;
                // OnLeave copies the common colours back.
                base.StateActive.Back.Color1 = Wo5Colors.InputControlActiveBack;
                base.StateActive.Content.Color1 = System.Drawing.Color.Black;
            }
            base.OnEnter(e);

            if (_MarkTextOnEnter)
            {
                // Selects the whole shown text, including decimal places and thousands separators.
                base.Select(0, base.Text.Length);
            }

            // Raised on entry only when a handler exists and the text is not empty; OnLeave raises
            // it with an empty text to reset it.
            if (ProvidInfo != null && _ProvidedInfo.Length > 0)
            {
                OkIEArg.ProvidedInfo = _ProvidedInfo;
                this.ProvidInfo(this, OkIEArg);
            }
        }

        protected override void OnLeave(EventArgs e)
        {
            if (ReadOnly)
            {
                base.StateActive.Back.Color1 = Wo5Colors.InfoBackColor;
                base.StateActive.Content.Color1 = Wo5Colors.InfoForeColor;
            }
            else
            {
                // Back and content colour are set to the common back and content colours.
                base.StateActive.Back.Color1 = base.StateCommon.Back.Color1;
                base.StateActive.Content.Color1 = base.StateCommon.Content.Color1;
            }
            base.OnLeave(e);

            // Raised on every leave that has a handler, even when nothing was provided on entry.
            if (ProvidInfo != null)
            {
                OkIEArg.ProvidedInfo = string.Empty;
                this.ProvidInfo(this, OkIEArg);
            }
        }

        protected override bool IsInputKey(Keys keyData)
        {
            // Reporting Tab as an input key makes it reach OnKeyDown here instead of being used by
            // the form's own tab navigation.
            if (keyData == System.Windows.Forms.Keys.Tab)
                return true;
            return base.IsInputKey(keyData);
        }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            // When the inner text is emptied, Value is set to 0 rather than left at its last
            // number.
            if (string.IsNullOrEmpty(base.NumericUpDown.Text))
            {
                base.Value = 0;
            }
        }

        #endregion


        #region Tab KeyControl

        protected override void OnKeyDown(KeyEventArgs e)
        {
            // Base handling runs first, before the key is turned into a focus move.
            base.OnKeyDown(e);

            switch (e.KeyCode)
            {
                case System.Windows.Forms.Keys.Tab:

                    Control ct;
                    {
                        // Shift+Tab uses PreviousTabControl and Tab alone uses NextTabControl;
                        // Shift+Return also goes backward, because the Return case reuses this
                        // code.
                        ct = !e.Shift ? this._NextTabControl : this._PreviousTabControl;
                    }

                    if (ct != null)
                    {
                        // A target that cannot take focus is used as a starting point, and focus
                        // moves on from it in the same direction.
                        if (ct.CanFocus && ct.TabStop)
                            ct.Focus();
                        else
                            GUIHelpers.GoToNextControlInTabOrder(ct, !e.Shift);

                        // SuppressKeyPress keeps the Tab or Return character from being passed on
                        // as a key press.
                        e.SuppressKeyPress = true;
                    }
                    else
                    {
                        // With no custom target, focus moves along the tab order from this
                        // control.
                        GUIHelpers.GoToNextControlInTabOrder(this, !e.Shift);
                        e.SuppressKeyPress = true;
                    }

                    break;

                case System.Windows.Forms.Keys.Return:
                    // Ctrl+Return, and Return with TabOnEnterKey off, keep the default behaviour;
                    // the single & evaluates both sides but gives the same result as && for bools.
                    if ((_TabOnEnterKey & !e.Control))
                    {
                        goto case System.Windows.Forms.Keys.Tab;
                    }
                    break;
            }
        }
        /// <summary>
        /// Set in the designer or in code; null falls back to the normal tab order.
        /// </summary>
        private Control _NextTabControl;

        [Description("Next Control or ControlContainer in TAB-Order")]
        [Category("KIT.Behavior")]
        [DefaultValue(null)]
        public Control NextTabControl
        {
            get { return _NextTabControl; }
            set { _NextTabControl = value; }
        }

        private Control _PreviousTabControl;

        [Description("Previous Control or ControlContainer in TAB-Order")]
        [Category("KIT.Behavior")]
        [DefaultValue(null)]
        public Control PreviousTabControl
        {
            get { return _PreviousTabControl; }
            set { _PreviousTabControl = value; }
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

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }

        #endregion
    }
}
