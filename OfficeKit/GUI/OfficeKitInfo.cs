/*
 * Shows a fixed dialog with the framework name and the version of its own assembly, closed by OK.
 */
using System;
using System.Reflection;
using System.Windows.Forms;

namespace IxvoTia.OfficeKit.GUI
{
    /// <summary>
    /// The "erstellt mit OfficeKit" dialog of the splash screen: name and version of the framework.
    /// </summary>
    internal sealed class OfficeKitInfo : Form
    {
        private Label InfoLabel;
        private Button OkButton;

        public OfficeKitInfo()
        {
            InitializeComponent();
            // The version comes from the assembly that contains this form, not from the running
            // program.
            AssemblyName framework = typeof(OfficeKitInfo).Assembly.GetName();
            InfoLabel.Text = string.Format("OfficeKit{0}Version {1}", Environment.NewLine, framework.Version);
        }

        private void InitializeComponent()
        {
            this.InfoLabel = new Label();
            this.OkButton = new Button();
            this.SuspendLayout();
            // 
            // InfoLabel
            // 
            this.InfoLabel.Location = new System.Drawing.Point(12, 12);
            this.InfoLabel.Size = new System.Drawing.Size(260, 60);
            // 
            // OkButton
            // 
            this.OkButton.DialogResult = DialogResult.OK;
            this.OkButton.Location = new System.Drawing.Point(197, 80);
            this.OkButton.Size = new System.Drawing.Size(75, 23);
            this.OkButton.Text = "OK";
            // 
            // OfficeKitInfo
            // 
            this.AcceptButton = this.OkButton;
            this.ClientSize = new System.Drawing.Size(284, 115);
            this.Controls.Add(this.InfoLabel);
            this.Controls.Add(this.OkButton);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Über OfficeKit";
            this.ResumeLayout(false);
        }
    }
}
