/*
 * A sealed Krypton panel with an owned component container that Dispose releases. Its layout and
 * scaling overrides only pass through to the base class, so it lays out and scales like
 * KryptonPanel.
 */
namespace IxvoTia.Wo5.GUITools {
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    using IxvoTia.OfficeKit.Krypton.Toolkit;
    using IxvoTia.Wo5.Constants;
    
    public sealed class OKPanel : KryptonPanel {
        private IContainer components;

        /// <summary>
        /// Initializes a new instance of the OKPanel class.
        /// </summary>
        public OKPanel() {
            this.InitializeComponent();
        }

        protected override void OnLayout(LayoutEventArgs levent) {
            base.OnLayout(levent);
            return;
        }

        protected override void ScaleControl(SizeF factor, BoundsSpecified specified) {
            base.ScaleControl(factor, specified);
            return;
        }

        protected override void Dispose(bool disposing) {
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            components = new Container();
        }
    }
}
