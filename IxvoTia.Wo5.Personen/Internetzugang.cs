/*
 * A modal settings dialog whose text boxes and check boxes the caller in the same assembly writes
 * and reads directly through internal fields. Two check-box handlers and one show-time call keep
 * the enabled state of the POP3 controls in line with those check boxes. Nothing is validated or
 * saved here.
 */
using System;
using System.Windows.Forms;

namespace IxvoTia.Wo5.Personen
{
    /// <summary>
    /// Dialog in which the own company's mail account is entered: sender address and display
    /// name, the outgoing (SMTP) server and, for "POP before SMTP", the incoming (POP3) server.
    /// The caller fills the boxes, shows the dialog and reads them back after OK. The POP3 login
    /// boxes are only used while "gleiche Anmeldung" is unchecked.
    /// </summary>
    internal sealed class Internetzugang : Form
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label EMailAdresseLbl;
        internal System.Windows.Forms.TextBox EMailAdresse;
        private System.Windows.Forms.Label EMailAnzeigeNameLbl;
        internal System.Windows.Forms.TextBox EMailAnzeigeName;
        private System.Windows.Forms.Label SmtpServerLbl;
        internal System.Windows.Forms.TextBox SmtpServer;
        private System.Windows.Forms.Label SmtpPortLbl;
        internal System.Windows.Forms.TextBox SmtpPort;
        private System.Windows.Forms.Label SmtpUserLbl;
        internal System.Windows.Forms.TextBox SmtpUser;
        private System.Windows.Forms.Label SmtpPasswordLbl;
        internal System.Windows.Forms.TextBox SmtpPassword;
        internal System.Windows.Forms.CheckBox SmtpSSL;
        internal System.Windows.Forms.CheckBox PopBeforeSmtp;
        private System.Windows.Forms.Label PopServerLbl;
        internal System.Windows.Forms.TextBox PopServer;
        private System.Windows.Forms.Label PopPortLbl;
        internal System.Windows.Forms.TextBox PopPort;
        internal System.Windows.Forms.CheckBox KontoNameGleich;
        private System.Windows.Forms.Label PopUserLbl;
        internal System.Windows.Forms.TextBox PopUser;
        private System.Windows.Forms.Label PopPasswordLbl;
        internal System.Windows.Forms.TextBox PopPassword;
        internal System.Windows.Forms.CheckBox PopSSL;
        private System.Windows.Forms.Button BtnOk;
        private System.Windows.Forms.Button BtnCancel;

        public Internetzugang()
        {
            InitializeComponent();
            // One handler serves both boxes because the POP3 login state depends on both of them
            // together.
            this.PopBeforeSmtp.CheckedChanged += new EventHandler(this.PopSettings_CheckedChanged);
            this.KontoNameGleich.CheckedChanged += new EventHandler(this.PopSettings_CheckedChanged);
        }

        protected override void OnShown(EventArgs e)
        {
            // Without this call the default state, with both boxes unchecked, would never raise
            // CheckedChanged, and all POP3 controls would stay enabled. It runs before
            // base.OnShown so the user never sees the wrong state.
            UpdatePopControls();
            base.OnShown(e);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void PopSettings_CheckedChanged(object sender, EventArgs e)
        {
            UpdatePopControls();
        }

        // The POP3 boxes only matter for "POP before SMTP"; the POP3 login only while it differs
        // from the SMTP login.
        private void UpdatePopControls()
        {
            bool pop = this.PopBeforeSmtp.Checked;
            this.PopServer.Enabled = pop;
            this.PopPort.Enabled = pop;
            this.PopSSL.Enabled = pop;
            this.KontoNameGleich.Enabled = pop;
            // Example: if PopBeforeSmtp and KontoNameGleich are both checked, the server, port,
            // SSL and shared-login boxes are enabled, but user and password are disabled. If
            // PopBeforeSmtp is unchecked, all six controls are disabled, whatever KontoNameGleich
            // holds.
            this.PopUser.Enabled = pop && !this.KontoNameGleich.Checked;
            this.PopPassword.Enabled = pop && !this.KontoNameGleich.Checked;
        }

        /// <summary>
        /// Tab order runs 0 to 15 from top to bottom. Through DialogResult and
        /// AcceptButton/CancelButton, Enter or OK ends ShowDialog with OK, and Esc or Abbrechen
        /// ends it with Cancel. Both password boxes mask what is typed.
        /// </summary>
        private void InitializeComponent()
        {
            this.EMailAdresseLbl = new System.Windows.Forms.Label();
            this.EMailAdresse = new System.Windows.Forms.TextBox();
            this.EMailAnzeigeNameLbl = new System.Windows.Forms.Label();
            this.EMailAnzeigeName = new System.Windows.Forms.TextBox();
            this.SmtpServerLbl = new System.Windows.Forms.Label();
            this.SmtpServer = new System.Windows.Forms.TextBox();
            this.SmtpPortLbl = new System.Windows.Forms.Label();
            this.SmtpPort = new System.Windows.Forms.TextBox();
            this.SmtpUserLbl = new System.Windows.Forms.Label();
            this.SmtpUser = new System.Windows.Forms.TextBox();
            this.SmtpPasswordLbl = new System.Windows.Forms.Label();
            this.SmtpPassword = new System.Windows.Forms.TextBox();
            this.SmtpSSL = new System.Windows.Forms.CheckBox();
            this.PopBeforeSmtp = new System.Windows.Forms.CheckBox();
            this.PopServerLbl = new System.Windows.Forms.Label();
            this.PopServer = new System.Windows.Forms.TextBox();
            this.PopPortLbl = new System.Windows.Forms.Label();
            this.PopPort = new System.Windows.Forms.TextBox();
            this.KontoNameGleich = new System.Windows.Forms.CheckBox();
            this.PopUserLbl = new System.Windows.Forms.Label();
            this.PopUser = new System.Windows.Forms.TextBox();
            this.PopPasswordLbl = new System.Windows.Forms.Label();
            this.PopPassword = new System.Windows.Forms.TextBox();
            this.PopSSL = new System.Windows.Forms.CheckBox();
            this.BtnOk = new System.Windows.Forms.Button();
            this.BtnCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // EMailAdresseLbl
            // 
            this.EMailAdresseLbl.Location = new System.Drawing.Point(12, 18);
            this.EMailAdresseLbl.Name = "EMailAdresseLbl";
            this.EMailAdresseLbl.Size = new System.Drawing.Size(158, 19);
            this.EMailAdresseLbl.Text = "EMail-Adresse:";
            // 
            // EMailAdresse
            // 
            this.EMailAdresse.Location = new System.Drawing.Point(176, 15);
            this.EMailAdresse.Name = "EMailAdresse";
            this.EMailAdresse.Size = new System.Drawing.Size(272, 20);
            this.EMailAdresse.TabIndex = 0;
            // 
            // EMailAnzeigeNameLbl
            // 
            this.EMailAnzeigeNameLbl.Location = new System.Drawing.Point(12, 44);
            this.EMailAnzeigeNameLbl.Name = "EMailAnzeigeNameLbl";
            this.EMailAnzeigeNameLbl.Size = new System.Drawing.Size(158, 19);
            this.EMailAnzeigeNameLbl.Text = "Anzeigename:";
            // 
            // EMailAnzeigeName
            // 
            this.EMailAnzeigeName.Location = new System.Drawing.Point(176, 41);
            this.EMailAnzeigeName.Name = "EMailAnzeigeName";
            this.EMailAnzeigeName.Size = new System.Drawing.Size(272, 20);
            this.EMailAnzeigeName.TabIndex = 1;
            // 
            // SmtpServerLbl
            // 
            this.SmtpServerLbl.Location = new System.Drawing.Point(12, 70);
            this.SmtpServerLbl.Name = "SmtpServerLbl";
            this.SmtpServerLbl.Size = new System.Drawing.Size(158, 19);
            this.SmtpServerLbl.Text = "Postausgangsserver (SMTP):";
            // 
            // SmtpServer
            // 
            this.SmtpServer.Location = new System.Drawing.Point(176, 67);
            this.SmtpServer.Name = "SmtpServer";
            this.SmtpServer.Size = new System.Drawing.Size(272, 20);
            this.SmtpServer.TabIndex = 2;
            // 
            // SmtpPortLbl
            // 
            this.SmtpPortLbl.Location = new System.Drawing.Point(12, 96);
            this.SmtpPortLbl.Name = "SmtpPortLbl";
            this.SmtpPortLbl.Size = new System.Drawing.Size(158, 19);
            this.SmtpPortLbl.Text = "Port (SMTP):";
            // 
            // SmtpPort
            // 
            this.SmtpPort.Location = new System.Drawing.Point(176, 93);
            this.SmtpPort.Name = "SmtpPort";
            this.SmtpPort.Size = new System.Drawing.Size(272, 20);
            this.SmtpPort.TabIndex = 3;
            // 
            // SmtpUserLbl
            // 
            this.SmtpUserLbl.Location = new System.Drawing.Point(12, 122);
            this.SmtpUserLbl.Name = "SmtpUserLbl";
            this.SmtpUserLbl.Size = new System.Drawing.Size(158, 19);
            this.SmtpUserLbl.Text = "Benutzername:";
            // 
            // SmtpUser
            // 
            this.SmtpUser.Location = new System.Drawing.Point(176, 119);
            this.SmtpUser.Name = "SmtpUser";
            this.SmtpUser.Size = new System.Drawing.Size(272, 20);
            this.SmtpUser.TabIndex = 4;
            // 
            // SmtpPasswordLbl
            // 
            this.SmtpPasswordLbl.Location = new System.Drawing.Point(12, 148);
            this.SmtpPasswordLbl.Name = "SmtpPasswordLbl";
            this.SmtpPasswordLbl.Size = new System.Drawing.Size(158, 19);
            this.SmtpPasswordLbl.Text = "Kennwort:";
            // 
            // SmtpPassword
            // 
            this.SmtpPassword.Location = new System.Drawing.Point(176, 145);
            this.SmtpPassword.Name = "SmtpPassword";
            this.SmtpPassword.UseSystemPasswordChar = true;
            this.SmtpPassword.Size = new System.Drawing.Size(272, 20);
            this.SmtpPassword.TabIndex = 5;
            // 
            // SmtpSSL
            // 
            this.SmtpSSL.Location = new System.Drawing.Point(176, 171);
            this.SmtpSSL.Name = "SmtpSSL";
            this.SmtpSSL.Size = new System.Drawing.Size(272, 20);
            this.SmtpSSL.TabIndex = 6;
            this.SmtpSSL.Text = "SSL-Verschlüsselung (SMTP)";
            // 
            // PopBeforeSmtp
            // 
            this.PopBeforeSmtp.Location = new System.Drawing.Point(176, 195);
            this.PopBeforeSmtp.Name = "PopBeforeSmtp";
            this.PopBeforeSmtp.Size = new System.Drawing.Size(272, 20);
            this.PopBeforeSmtp.TabIndex = 7;
            this.PopBeforeSmtp.Text = "POP vor SMTP";
            // 
            // PopServerLbl
            // 
            this.PopServerLbl.Location = new System.Drawing.Point(12, 222);
            this.PopServerLbl.Name = "PopServerLbl";
            this.PopServerLbl.Size = new System.Drawing.Size(158, 19);
            this.PopServerLbl.Text = "Posteingangsserver (POP3):";
            // 
            // PopServer
            // 
            this.PopServer.Location = new System.Drawing.Point(176, 219);
            this.PopServer.Name = "PopServer";
            this.PopServer.Size = new System.Drawing.Size(272, 20);
            this.PopServer.TabIndex = 8;
            // 
            // PopPortLbl
            // 
            this.PopPortLbl.Location = new System.Drawing.Point(12, 248);
            this.PopPortLbl.Name = "PopPortLbl";
            this.PopPortLbl.Size = new System.Drawing.Size(158, 19);
            this.PopPortLbl.Text = "Port (POP3):";
            // 
            // PopPort
            // 
            this.PopPort.Location = new System.Drawing.Point(176, 245);
            this.PopPort.Name = "PopPort";
            this.PopPort.Size = new System.Drawing.Size(272, 20);
            this.PopPort.TabIndex = 9;
            // 
            // KontoNameGleich
            // 
            this.KontoNameGleich.Location = new System.Drawing.Point(176, 271);
            this.KontoNameGleich.Name = "KontoNameGleich";
            this.KontoNameGleich.Size = new System.Drawing.Size(272, 20);
            this.KontoNameGleich.TabIndex = 10;
            this.KontoNameGleich.Text = "gleiche Anmeldung wie beim Postausgang";
            // 
            // PopUserLbl
            // 
            this.PopUserLbl.Location = new System.Drawing.Point(12, 298);
            this.PopUserLbl.Name = "PopUserLbl";
            this.PopUserLbl.Size = new System.Drawing.Size(158, 19);
            this.PopUserLbl.Text = "Benutzername (POP3):";
            // 
            // PopUser
            // 
            this.PopUser.Location = new System.Drawing.Point(176, 295);
            this.PopUser.Name = "PopUser";
            this.PopUser.Size = new System.Drawing.Size(272, 20);
            this.PopUser.TabIndex = 11;
            // 
            // PopPasswordLbl
            // 
            this.PopPasswordLbl.Location = new System.Drawing.Point(12, 324);
            this.PopPasswordLbl.Name = "PopPasswordLbl";
            this.PopPasswordLbl.Size = new System.Drawing.Size(158, 19);
            this.PopPasswordLbl.Text = "Kennwort (POP3):";
            // 
            // PopPassword
            // 
            this.PopPassword.Location = new System.Drawing.Point(176, 321);
            this.PopPassword.Name = "PopPassword";
            this.PopPassword.UseSystemPasswordChar = true;
            this.PopPassword.Size = new System.Drawing.Size(272, 20);
            this.PopPassword.TabIndex = 12;
            // 
            // PopSSL
            // 
            this.PopSSL.Location = new System.Drawing.Point(176, 347);
            this.PopSSL.Name = "PopSSL";
            this.PopSSL.Size = new System.Drawing.Size(272, 20);
            this.PopSSL.TabIndex = 13;
            this.PopSSL.Text = "SSL-Verschlüsselung (POP3)";
            // 
            // BtnOk
            // 
            this.BtnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.BtnOk.Location = new System.Drawing.Point(256, 381);
            this.BtnOk.Name = "BtnOk";
            this.BtnOk.Size = new System.Drawing.Size(90, 28);
            this.BtnOk.TabIndex = 14;
            this.BtnOk.Text = "Ok";
            // 
            // BtnCancel
            // 
            this.BtnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.BtnCancel.Location = new System.Drawing.Point(352, 381);
            this.BtnCancel.Name = "BtnCancel";
            this.BtnCancel.Size = new System.Drawing.Size(90, 28);
            this.BtnCancel.TabIndex = 15;
            this.BtnCancel.Text = "Abbrechen";
            // 
            // Internetzugang
            // 
            this.AcceptButton = this.BtnOk;
            this.CancelButton = this.BtnCancel;
            this.ClientSize = new System.Drawing.Size(460, 421);
            this.Controls.Add(this.EMailAdresseLbl);
            this.Controls.Add(this.EMailAdresse);
            this.Controls.Add(this.EMailAnzeigeNameLbl);
            this.Controls.Add(this.EMailAnzeigeName);
            this.Controls.Add(this.SmtpServerLbl);
            this.Controls.Add(this.SmtpServer);
            this.Controls.Add(this.SmtpPortLbl);
            this.Controls.Add(this.SmtpPort);
            this.Controls.Add(this.SmtpUserLbl);
            this.Controls.Add(this.SmtpUser);
            this.Controls.Add(this.SmtpPasswordLbl);
            this.Controls.Add(this.SmtpPassword);
            this.Controls.Add(this.SmtpSSL);
            this.Controls.Add(this.PopBeforeSmtp);
            this.Controls.Add(this.PopServerLbl);
            this.Controls.Add(this.PopServer);
            this.Controls.Add(this.PopPortLbl);
            this.Controls.Add(this.PopPort);
            this.Controls.Add(this.KontoNameGleich);
            this.Controls.Add(this.PopUserLbl);
            this.Controls.Add(this.PopUser);
            this.Controls.Add(this.PopPasswordLbl);
            this.Controls.Add(this.PopPassword);
            this.Controls.Add(this.PopSSL);
            this.Controls.Add(this.BtnOk);
            this.Controls.Add(this.BtnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Internetzugang";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Internetzugang einrichten";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
