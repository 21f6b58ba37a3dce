/*
 * Fixed, always-on-top licence dialog with a read-only scrolling note and an OK button.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace IxvoTia.OfficeKit.Logon
{
    /// <summary>
    /// Shown after logon when the licence runs out or has run out: the note (txtHinweis) asks to
    /// activate the licence.
    /// </summary>
    public class WarningAndOrder : Form
    {
        public TextBox txtHinweis;
        /// <summary>
        /// Also the accept button, so Enter ends a modal showing with DialogResult.OK.
        /// </summary>
        private Button OkButton;

        public WarningAndOrder()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.txtHinweis = new TextBox();
            this.OkButton = new Button();
            this.SuspendLayout();
            // 
            // txtHinweis
            // 
            this.txtHinweis.Location = new Point(12, 12);
            this.txtHinweis.Multiline = true;
            this.txtHinweis.Name = "txtHinweis";
            this.txtHinweis.ReadOnly = true;
            this.txtHinweis.ScrollBars = ScrollBars.Vertical;
            this.txtHinweis.Size = new Size(400, 130);
            this.txtHinweis.TabIndex = 1;
            this.txtHinweis.TabStop = false;
            // 
            // OkButton
            // 
            this.OkButton.DialogResult = DialogResult.OK;
            this.OkButton.Location = new Point(337, 152);
            this.OkButton.Name = "OkButton";
            this.OkButton.Size = new Size(75, 23);
            this.OkButton.TabIndex = 0;
            this.OkButton.Text = "OK";
            // 
            // WarningAndOrder
            // 
            this.AcceptButton = this.OkButton;
            this.ClientSize = new Size(424, 187);
            this.Controls.Add(this.txtHinweis);
            this.Controls.Add(this.OkButton);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "WarningAndOrder";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Lizenz";
            this.TopMost = true;
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
