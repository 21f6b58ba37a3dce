/*
 * A fixed-size modal form with two labels, one text box and OK/Cancel buttons, all preset through
 * their DialogResult values. It does no checking of its own, so OK closes with DialogResult.OK
 * whatever NeuerName holds, including empty or unchanged text. The caller has to validate the
 * name.
 */
using System;
using System.Windows.Forms;

namespace IxvoTia.Wo5.Personen
{
    /// <summary>
    /// Asks for the new name of a linked file: the caller shows the old name (without extension)
    /// in lblAlterNameInfo, presets NeuerName with it and reads NeuerName after OK.
    /// </summary>
    internal sealed class VerknuepfteDateienUmbenennen : Form
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label lblAlterNameInfoCaption;
        /// <summary>
        /// These two fields are internal rather than private so the calling code can fill the label
        /// and read the text box directly.
        /// </summary>
        internal System.Windows.Forms.Label lblAlterNameInfo;
        private System.Windows.Forms.Label NeuerNameLbl;
        internal System.Windows.Forms.TextBox NeuerName;
        private System.Windows.Forms.Button BtnOk;
        private System.Windows.Forms.Button BtnCancel;

        public VerknuepfteDateienUmbenennen()
        {
            InitializeComponent();
        }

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
            this.lblAlterNameInfoCaption = new System.Windows.Forms.Label();
            this.lblAlterNameInfo = new System.Windows.Forms.Label();
            this.NeuerNameLbl = new System.Windows.Forms.Label();
            this.NeuerName = new System.Windows.Forms.TextBox();
            this.BtnOk = new System.Windows.Forms.Button();
            this.BtnCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lblAlterNameInfoCaption
            // 
            this.lblAlterNameInfoCaption.Location = new System.Drawing.Point(12, 18);
            this.lblAlterNameInfoCaption.Name = "lblAlterNameInfoCaption";
            this.lblAlterNameInfoCaption.Size = new System.Drawing.Size(108, 19);
            this.lblAlterNameInfoCaption.Text = "Bisheriger Name:";
            // 
            // lblAlterNameInfo
            // 
            this.lblAlterNameInfo.Location = new System.Drawing.Point(126, 18);
            this.lblAlterNameInfo.Name = "lblAlterNameInfo";
            this.lblAlterNameInfo.Size = new System.Drawing.Size(282, 19);
            // 
            // NeuerNameLbl
            // 
            this.NeuerNameLbl.Location = new System.Drawing.Point(12, 44);
            this.NeuerNameLbl.Name = "NeuerNameLbl";
            this.NeuerNameLbl.Size = new System.Drawing.Size(108, 19);
            this.NeuerNameLbl.Text = "Neuer Name:";
            // 
            // NeuerName
            // 
            this.NeuerName.Location = new System.Drawing.Point(126, 41);
            this.NeuerName.Name = "NeuerName";
            this.NeuerName.Size = new System.Drawing.Size(282, 20);
            this.NeuerName.TabIndex = 0;
            // 
            // BtnOk
            // 
            this.BtnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.BtnOk.Location = new System.Drawing.Point(216, 77);
            this.BtnOk.Name = "BtnOk";
            this.BtnOk.Size = new System.Drawing.Size(90, 28);
            this.BtnOk.TabIndex = 1;
            this.BtnOk.Text = "Ok";
            // 
            // BtnCancel
            // 
            this.BtnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.BtnCancel.Location = new System.Drawing.Point(312, 77);
            this.BtnCancel.Name = "BtnCancel";
            this.BtnCancel.Size = new System.Drawing.Size(90, 28);
            this.BtnCancel.TabIndex = 2;
            this.BtnCancel.Text = "Abbrechen";
            // 
            // VerknuepfteDateienUmbenennen
            // 
            this.AcceptButton = this.BtnOk;
            this.CancelButton = this.BtnCancel;
            this.ClientSize = new System.Drawing.Size(420, 117);
            this.Controls.Add(this.lblAlterNameInfoCaption);
            this.Controls.Add(this.lblAlterNameInfo);
            this.Controls.Add(this.NeuerNameLbl);
            this.Controls.Add(this.NeuerName);
            this.Controls.Add(this.BtnOk);
            this.Controls.Add(this.BtnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "VerknuepfteDateienUmbenennen";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Verknüpfte Datei umbenennen";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
