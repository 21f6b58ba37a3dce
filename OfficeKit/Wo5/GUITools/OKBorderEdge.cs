/*
 * Defines a border-edge control with its own TabStop property and a component container that it
 * disposes together with itself.
 */
using System.Drawing.Design;
using System.ComponentModel;
using IxvoTia.OfficeKit.Krypton.Toolkit;
using System.Windows.Forms;

namespace IxvoTia.Wo5.GUITools
{
    public sealed class OKBorderEdge : KryptonBorderEdge
    {


        private bool _TabStop;


        private IContainer components;

        private void InitializeComponent()
        {
            this.components = new Container();
        }


        public OKBorderEdge()
        {
            InitializeComponent();
        }


        #region --- Dispose -------------------------------------------------


        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }


        #endregion


        /// <summary>
        /// Reads and writes only _TabStop, which starts false; nothing here passes the value on to
        /// the base class.
        /// </summary>
        [Description("New implementation of TabStop with preset to false.")]
        public bool TabStop
        {
            get
            {
                return _TabStop;
            }
            set
            {
                _TabStop = value;
            }
        }
    }
}
