/*
 * A sealed grid control on OKGridBase that adds only a designer component container, created in
 * the constructor and disposed with the control.
 */
using IxvoTia.Wo5.Constants;
using System.Windows.Forms;

namespace IxvoTia.Wo5.GUITools
{
    public sealed class OKGridInput : OKGridBase
    {
        #region Components

        private System.ComponentModel.IContainer components;

        #endregion

        #region Constructor

        public OKGridInput()
        {
            InitializeComponent();
        }

        #endregion

        #region Component Designer generated code

        /// <summary>
        /// The container is disposed only on an explicit Dispose; then the base control cleans up.
        /// </summary>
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
