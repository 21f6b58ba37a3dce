using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using IxvoTia.OfficeKit.Krypton.Toolkit;
using IxvoTia.Wo5.GUIBase.Properties;

namespace IxvoTia.OfficeKit.GUIBase.BaseForms
{
    /// <summary>
    /// The "Info" dialog of the help menu: logo, product name and the version of the window
    /// framework.
    /// </summary>
    public class Wo5About : KryptonForm
    {
        private PictureBox PictureLogo;
        private Label LabelProduct;
        private Label LabelVersion;
        private Label LabelCopyright;
        private Button ButtonOK;

        public Wo5About()
        {
            this.InitializeComponent();

            Assembly Framework = typeof(Wo5About).Assembly;
            this.LabelProduct.Text = Application.ProductName;
            AssemblyInformationalVersionAttribute[] Versions = (AssemblyInformationalVersionAttribute[])Framework.GetCustomAttributes(typeof(AssemblyInformationalVersionAttribute), false);
            // The informational version is preferred; without that attribute the four-part
            // assembly version is shown.
            this.LabelVersion.Text = "Version " + (Versions.Length > 0 ? Versions[0].InformationalVersion : Framework.GetName().Version.ToString());
            AssemblyCopyrightAttribute[] Copyrights = (AssemblyCopyrightAttribute[])Framework.GetCustomAttributes(typeof(AssemblyCopyrightAttribute), false);
            this.LabelCopyright.Text = Copyrights.Length > 0 ? Copyrights[0].Copyright : String.Empty;
        }

        /// <summary>
        /// OK is both the accept and the cancel button, so Enter and Esc both close the dialog with
        /// OK.
        /// </summary>
        private void InitializeComponent()
        {
            this.PictureLogo = new PictureBox();
            this.LabelProduct = new Label();
            this.LabelVersion = new Label();
            this.LabelCopyright = new Label();
            this.ButtonOK = new Button();
            ((System.ComponentModel.ISupportInitialize)(this.PictureLogo)).BeginInit();
            this.SuspendLayout();
            // 
            // PictureLogo
            // 
            this.PictureLogo.Image = Resources.Logo_W1_48;
            this.PictureLogo.Location = new Point(12, 12);
            this.PictureLogo.Size = new Size(48, 48);
            this.PictureLogo.SizeMode = PictureBoxSizeMode.Zoom;
            // 
            // LabelProduct
            // 
            this.LabelProduct.AutoSize = true;
            this.LabelProduct.Font = new Font("Microsoft Sans Serif", 12F, FontStyle.Bold);
            this.LabelProduct.Location = new Point(72, 12);
            // 
            // LabelVersion
            // 
            this.LabelVersion.AutoSize = true;
            this.LabelVersion.Location = new Point(72, 40);
            // 
            // LabelCopyright
            // 
            this.LabelCopyright.AutoSize = true;
            this.LabelCopyright.Location = new Point(72, 60);
            // 
            // ButtonOK
            // 
            this.ButtonOK.DialogResult = DialogResult.OK;
            this.ButtonOK.Location = new Point(237, 92);
            this.ButtonOK.Size = new Size(75, 23);
            this.ButtonOK.TabIndex = 0;
            this.ButtonOK.Text = "OK";
            // 
            // Wo5About
            // 
            this.AcceptButton = this.ButtonOK;
            this.CancelButton = this.ButtonOK;
            this.ClientSize = new Size(324, 127);
            this.Controls.Add(this.PictureLogo);
            this.Controls.Add(this.LabelProduct);
            this.Controls.Add(this.LabelVersion);
            this.Controls.Add(this.LabelCopyright);
            this.Controls.Add(this.ButtonOK);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.Icon = Resources.Wo5Logo;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Wo5About";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Info";
            ((System.ComponentModel.ISupportInitialize)(this.PictureLogo)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
