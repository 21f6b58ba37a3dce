/*
 * Extends the command component with one designer-visible flag, ActiveForAutomaticMenuGeneration,
 * and a component container that InitializeComponent creates and Dispose releases.
 */
using System.ComponentModel;

using IxvoTia.OfficeKit.Krypton.Toolkit;
using System.Drawing;


namespace IxvoTia.Wo5.GUITools
{
    /// <summary>
    /// Das Command Element besitzt alle für das Standard-Menü/Button-Verhalten logischen Aktionen
    /// </summary>
    [ToolboxBitmap(typeof(OKCommand), "ToolboxBitmaps.Command.bmp")]
    [ToolboxItem(true)]
    public sealed class OKCommand : KryptonCommand
    {
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Starts true, so a new command counts as active for automatic menu generation until it is
        /// set otherwise; this class only stores the flag.
        /// </summary>
        private bool _ActiveForAutomaticMenuGeneration = true;
        /// <summary>
        /// Erstellt eine Instanz des Command Elements
        /// </summary>
        public OKCommand()
        {
            InitializeComponent();
        }

        [Description("If Active then an attached Button in OKButtonBar will become an automatic created Aktionen MenuItem"), Category("KIT")]
        public bool ActiveForAutomaticMenuGeneration
        {
            get
            {
                return this._ActiveForAutomaticMenuGeneration;
            }
            set
            {
                this._ActiveForAutomaticMenuGeneration = value;
            }
        }


        protected override void Dispose(bool disposing)
        {
            // components is null only when InitializeComponent has not run, and a call with
            // disposing false skips it.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new Container();
        }
    }
}
