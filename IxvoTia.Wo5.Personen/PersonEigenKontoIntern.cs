/*
 * A modal dialog for editing the text fields of one bank account, each exposed as a string
 * property that reads its textbox trimmed and writes it unchanged. OK closes the dialog with
 * DialogResult.OK only when the trimmed description is not empty. Cancel closes it without any
 * check. AcceptButton and CancelButton map Enter and Escape to these two buttons.
 */
using System;
using System.Windows.Forms;
using IxvoTia.OfficeKit.GUIBase.BaseForms;

namespace IxvoTia.Wo5.Personen
{
    /// <summary>
    /// Edits one bank account of the own company inside the own-data window: description, holder,
    /// bank, BLZ, account number, IBAN, BIC and the cheque details (VScheck number and the text key
    /// of the cheque submitter). The window fills the properties from the account row, shows the
    /// dialog and writes them back after OK.
    /// </summary>
    internal sealed class PersonEigenKontoIntern : KitModalWindow
    {
        /// <summary>
        /// InitializeComponent never assigns this container, so it stays null and Dispose skips it.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label TxtBeschreibungLbl;
        private System.Windows.Forms.TextBox TxtBeschreibung;
        private System.Windows.Forms.Label TxtInhaberLbl;
        private System.Windows.Forms.TextBox TxtInhaber;
        private System.Windows.Forms.Label TxtBankLbl;
        private System.Windows.Forms.TextBox TxtBank;
        private System.Windows.Forms.Label TxtBLZLbl;
        private System.Windows.Forms.TextBox TxtBLZ;
        private System.Windows.Forms.Label TxtKontonummerLbl;
        private System.Windows.Forms.TextBox TxtKontonummer;
        private System.Windows.Forms.Label TxtIBANLbl;
        private System.Windows.Forms.TextBox TxtIBAN;
        private System.Windows.Forms.Label TxtBICLbl;
        private System.Windows.Forms.TextBox TxtBIC;
        private System.Windows.Forms.Label TxtVSchecknummerLbl;
        private System.Windows.Forms.TextBox TxtVSchecknummer;
        private System.Windows.Forms.Label TxtScheckeinreicherTextSchluesselLbl;
        private System.Windows.Forms.TextBox TxtScheckeinreicherTextSchluessel;
        private System.Windows.Forms.Button BtnOk;
        private System.Windows.Forms.Button BtnCancel;

        /// <summary>
        /// The properties read and write the textboxes created here, so they can only be used after
        /// construction.
        /// </summary>
        public PersonEigenKontoIntern()
        {
            InitializeComponent();
        }

        public string Beschreibung
        {
            // Only the getter trims, so a value set as " DE12 " is read back as "DE12"; every
            // property below follows the same rule.
            get { return this.TxtBeschreibung.Text.Trim(); }
            set { this.TxtBeschreibung.Text = value; }
        }

        public string Inhaber
        {
            get { return this.TxtInhaber.Text.Trim(); }
            set { this.TxtInhaber.Text = value; }
        }

        public string Bank
        {
            get { return this.TxtBank.Text.Trim(); }
            set { this.TxtBank.Text = value; }
        }

        public string BLZ
        {
            get { return this.TxtBLZ.Text.Trim(); }
            set { this.TxtBLZ.Text = value; }
        }

        public string Kontonummer
        {
            get { return this.TxtKontonummer.Text.Trim(); }
            set { this.TxtKontonummer.Text = value; }
        }

        public string IBAN
        {
            get { return this.TxtIBAN.Text.Trim(); }
            set { this.TxtIBAN.Text = value; }
        }

        public string BIC
        {
            get { return this.TxtBIC.Text.Trim(); }
            set { this.TxtBIC.Text = value; }
        }

        public string VSchecknummer
        {
            get { return this.TxtVSchecknummer.Text.Trim(); }
            set { this.TxtVSchecknummer.Text = value; }
        }

        public string ScheckeinreicherTextSchluessel
        {
            get { return this.TxtScheckeinreicherTextSchluessel.Text.Trim(); }
            set { this.TxtScheckeinreicherTextSchluessel.Text = value; }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        // The description is what the account list shows and how a new account is found again,
        // so it may not stay empty.
        private void BtnOk_Click(object sender, EventArgs e)
        {
            // The test runs on the trimmed text, so a description of only spaces, such as "   ",
            // has length 0 and is refused.
            if (this.Beschreibung.Length == 0)
            {
                MessageBox.Show(this, "Bitte geben Sie eine Bezeichnung für das Konto ein.", "Hinweis", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                this.TxtBeschreibung.Focus();
                // Returning here keeps the dialog open and leaves DialogResult unchanged, so the
                // user can correct the field.
                return;
            }
            // DialogResult.OK is the only result that marks the entered values as accepted; Cancel
            // and closing the window yield other results.
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        /// <summary>
        /// Labels sit at x 12 and textboxes at x 196, with rows 26 pixels apart. TabIndex 0 to 10
        /// orders input from top to bottom, then OK, then Cancel. BtnOk has no DialogResult of its
        /// own, so its Click handler decides whether the dialog closes.
        /// </summary>
        private void InitializeComponent()
        {
            this.TxtBeschreibungLbl = new System.Windows.Forms.Label();
            this.TxtBeschreibung = new System.Windows.Forms.TextBox();
            this.TxtInhaberLbl = new System.Windows.Forms.Label();
            this.TxtInhaber = new System.Windows.Forms.TextBox();
            this.TxtBankLbl = new System.Windows.Forms.Label();
            this.TxtBank = new System.Windows.Forms.TextBox();
            this.TxtBLZLbl = new System.Windows.Forms.Label();
            this.TxtBLZ = new System.Windows.Forms.TextBox();
            this.TxtKontonummerLbl = new System.Windows.Forms.Label();
            this.TxtKontonummer = new System.Windows.Forms.TextBox();
            this.TxtIBANLbl = new System.Windows.Forms.Label();
            this.TxtIBAN = new System.Windows.Forms.TextBox();
            this.TxtBICLbl = new System.Windows.Forms.Label();
            this.TxtBIC = new System.Windows.Forms.TextBox();
            this.TxtVSchecknummerLbl = new System.Windows.Forms.Label();
            this.TxtVSchecknummer = new System.Windows.Forms.TextBox();
            this.TxtScheckeinreicherTextSchluesselLbl = new System.Windows.Forms.Label();
            this.TxtScheckeinreicherTextSchluessel = new System.Windows.Forms.TextBox();
            this.BtnOk = new System.Windows.Forms.Button();
            this.BtnCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // TxtBeschreibungLbl
            // 
            this.TxtBeschreibungLbl.Location = new System.Drawing.Point(12, 18);
            this.TxtBeschreibungLbl.Name = "TxtBeschreibungLbl";
            this.TxtBeschreibungLbl.Size = new System.Drawing.Size(178, 19);
            this.TxtBeschreibungLbl.Text = "Bezeichnung:";
            // 
            // TxtBeschreibung
            // 
            this.TxtBeschreibung.Location = new System.Drawing.Point(196, 15);
            this.TxtBeschreibung.Name = "TxtBeschreibung";
            this.TxtBeschreibung.Size = new System.Drawing.Size(232, 20);
            this.TxtBeschreibung.TabIndex = 0;
            // 
            // TxtInhaberLbl
            // 
            this.TxtInhaberLbl.Location = new System.Drawing.Point(12, 44);
            this.TxtInhaberLbl.Name = "TxtInhaberLbl";
            this.TxtInhaberLbl.Size = new System.Drawing.Size(178, 19);
            this.TxtInhaberLbl.Text = "Kontoinhaber:";
            // 
            // TxtInhaber
            // 
            this.TxtInhaber.Location = new System.Drawing.Point(196, 41);
            this.TxtInhaber.Name = "TxtInhaber";
            this.TxtInhaber.Size = new System.Drawing.Size(232, 20);
            this.TxtInhaber.TabIndex = 1;
            // 
            // TxtBankLbl
            // 
            this.TxtBankLbl.Location = new System.Drawing.Point(12, 70);
            this.TxtBankLbl.Name = "TxtBankLbl";
            this.TxtBankLbl.Size = new System.Drawing.Size(178, 19);
            this.TxtBankLbl.Text = "Bank:";
            // 
            // TxtBank
            // 
            this.TxtBank.Location = new System.Drawing.Point(196, 67);
            this.TxtBank.Name = "TxtBank";
            this.TxtBank.Size = new System.Drawing.Size(232, 20);
            this.TxtBank.TabIndex = 2;
            // 
            // TxtBLZLbl
            // 
            this.TxtBLZLbl.Location = new System.Drawing.Point(12, 96);
            this.TxtBLZLbl.Name = "TxtBLZLbl";
            this.TxtBLZLbl.Size = new System.Drawing.Size(178, 19);
            this.TxtBLZLbl.Text = "BLZ:";
            // 
            // TxtBLZ
            // 
            this.TxtBLZ.Location = new System.Drawing.Point(196, 93);
            this.TxtBLZ.Name = "TxtBLZ";
            this.TxtBLZ.Size = new System.Drawing.Size(232, 20);
            this.TxtBLZ.TabIndex = 3;
            // 
            // TxtKontonummerLbl
            // 
            this.TxtKontonummerLbl.Location = new System.Drawing.Point(12, 122);
            this.TxtKontonummerLbl.Name = "TxtKontonummerLbl";
            this.TxtKontonummerLbl.Size = new System.Drawing.Size(178, 19);
            this.TxtKontonummerLbl.Text = "Kontonummer:";
            // 
            // TxtKontonummer
            // 
            this.TxtKontonummer.Location = new System.Drawing.Point(196, 119);
            this.TxtKontonummer.Name = "TxtKontonummer";
            this.TxtKontonummer.Size = new System.Drawing.Size(232, 20);
            this.TxtKontonummer.TabIndex = 4;
            // 
            // TxtIBANLbl
            // 
            this.TxtIBANLbl.Location = new System.Drawing.Point(12, 148);
            this.TxtIBANLbl.Name = "TxtIBANLbl";
            this.TxtIBANLbl.Size = new System.Drawing.Size(178, 19);
            this.TxtIBANLbl.Text = "IBAN:";
            // 
            // TxtIBAN
            // 
            this.TxtIBAN.Location = new System.Drawing.Point(196, 145);
            this.TxtIBAN.Name = "TxtIBAN";
            this.TxtIBAN.Size = new System.Drawing.Size(232, 20);
            this.TxtIBAN.TabIndex = 5;
            // 
            // TxtBICLbl
            // 
            this.TxtBICLbl.Location = new System.Drawing.Point(12, 174);
            this.TxtBICLbl.Name = "TxtBICLbl";
            this.TxtBICLbl.Size = new System.Drawing.Size(178, 19);
            this.TxtBICLbl.Text = "BIC:";
            // 
            // TxtBIC
            // 
            this.TxtBIC.Location = new System.Drawing.Point(196, 171);
            this.TxtBIC.Name = "TxtBIC";
            this.TxtBIC.Size = new System.Drawing.Size(232, 20);
            this.TxtBIC.TabIndex = 6;
            // 
            // TxtVSchecknummerLbl
            // 
            this.TxtVSchecknummerLbl.Location = new System.Drawing.Point(12, 200);
            this.TxtVSchecknummerLbl.Name = "TxtVSchecknummerLbl";
            this.TxtVSchecknummerLbl.Size = new System.Drawing.Size(178, 19);
            this.TxtVSchecknummerLbl.Text = "VScheck-Nummer:";
            // 
            // TxtVSchecknummer
            // 
            this.TxtVSchecknummer.Location = new System.Drawing.Point(196, 197);
            this.TxtVSchecknummer.Name = "TxtVSchecknummer";
            this.TxtVSchecknummer.Size = new System.Drawing.Size(232, 20);
            this.TxtVSchecknummer.TabIndex = 7;
            // 
            // TxtScheckeinreicherTextSchluesselLbl
            // 
            this.TxtScheckeinreicherTextSchluesselLbl.Location = new System.Drawing.Point(12, 226);
            this.TxtScheckeinreicherTextSchluesselLbl.Name = "TxtScheckeinreicherTextSchluesselLbl";
            this.TxtScheckeinreicherTextSchluesselLbl.Size = new System.Drawing.Size(178, 19);
            this.TxtScheckeinreicherTextSchluesselLbl.Text = "Textschlüssel Scheckeinreicher:";
            // 
            // TxtScheckeinreicherTextSchluessel
            // 
            this.TxtScheckeinreicherTextSchluessel.Location = new System.Drawing.Point(196, 223);
            this.TxtScheckeinreicherTextSchluessel.Name = "TxtScheckeinreicherTextSchluessel";
            this.TxtScheckeinreicherTextSchluessel.Size = new System.Drawing.Size(232, 20);
            this.TxtScheckeinreicherTextSchluessel.TabIndex = 8;
            // 
            // BtnOk
            // 
            this.BtnOk.Location = new System.Drawing.Point(236, 259);
            this.BtnOk.Name = "BtnOk";
            this.BtnOk.Size = new System.Drawing.Size(90, 28);
            this.BtnOk.TabIndex = 9;
            this.BtnOk.Text = "Ok";
            this.BtnOk.Click += new System.EventHandler(this.BtnOk_Click);
            // 
            // BtnCancel
            // 
            this.BtnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.BtnCancel.Location = new System.Drawing.Point(332, 259);
            this.BtnCancel.Name = "BtnCancel";
            this.BtnCancel.Size = new System.Drawing.Size(90, 28);
            this.BtnCancel.TabIndex = 10;
            this.BtnCancel.Text = "Abbrechen";
            // 
            // PersonEigenKontoIntern
            // 
            this.AcceptButton = this.BtnOk;
            this.CancelButton = this.BtnCancel;
            this.ClientSize = new System.Drawing.Size(440, 299);
            this.Controls.Add(this.TxtBeschreibungLbl);
            this.Controls.Add(this.TxtBeschreibung);
            this.Controls.Add(this.TxtInhaberLbl);
            this.Controls.Add(this.TxtInhaber);
            this.Controls.Add(this.TxtBankLbl);
            this.Controls.Add(this.TxtBank);
            this.Controls.Add(this.TxtBLZLbl);
            this.Controls.Add(this.TxtBLZ);
            this.Controls.Add(this.TxtKontonummerLbl);
            this.Controls.Add(this.TxtKontonummer);
            this.Controls.Add(this.TxtIBANLbl);
            this.Controls.Add(this.TxtIBAN);
            this.Controls.Add(this.TxtBICLbl);
            this.Controls.Add(this.TxtBIC);
            this.Controls.Add(this.TxtVSchecknummerLbl);
            this.Controls.Add(this.TxtVSchecknummer);
            this.Controls.Add(this.TxtScheckeinreicherTextSchluesselLbl);
            this.Controls.Add(this.TxtScheckeinreicherTextSchluessel);
            this.Controls.Add(this.BtnOk);
            this.Controls.Add(this.BtnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "PersonEigenKontoIntern";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Eigenes Konto";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
