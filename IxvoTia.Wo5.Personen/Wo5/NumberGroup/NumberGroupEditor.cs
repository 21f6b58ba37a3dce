/*
 * The caller supplies a start value, a window title and an optional check delegate, and the
 * constructor applies them. OK runs BtnOk_Click, which refuses an empty trimmed entry with a
 * message. It also refuses any entry for which the check returns true. In both cases the dialog
 * stays open with focus on the text box.
 */
using System;
using System.Windows.Forms;

namespace IxvoTia.Wo5.NumberGroup
{
    /// <summary>
    /// Lets the user confirm or change the number drawn from a number range before a record is
    /// saved. OK closes the dialog only when the check handed in does not reject the entered
    /// number; Vorgangsnummer then holds it.
    /// </summary>
    internal sealed class NumberGroupEditor : Form
    {
        /// <summary>
        /// Returns true when the number must not be used; the dialog then stays open.
        /// </summary>
        public delegate bool CheckExistingHandler(string Number);

        /// <summary>
        /// May be null. In that case every non-empty number is accepted.
        /// </summary>
        private readonly CheckExistingHandler CheckExisting;
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label NummerLbl;
        private System.Windows.Forms.TextBox Nummer;
        private System.Windows.Forms.Button BtnOk;
        private System.Windows.Forms.Button BtnCancel;

        public NumberGroupEditor(string StartValue, string Title, CheckExistingHandler CheckExisting)
        {
            InitializeComponent();
            this.Text = Title;
            this.Nummer.Text = StartValue;
            this.CheckExisting = CheckExisting;
        }

        public string Vorgangsnummer
        {
            // The value is trimmed, so "  42 " is checked and returned as "42", while the text box
            // keeps the spaces.
            get { return this.Nummer.Text.Trim(); }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void BtnOk_Click(object sender, EventArgs e)
        {
            if (this.Vorgangsnummer.Length == 0)
            {
                MessageBox.Show(this, "Bitte geben Sie eine Nummer ein.", "Hinweis", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                this.Nummer.Focus();
                return;
            }
            if (this.CheckExisting != null && this.CheckExisting(this.Vorgangsnummer))
            {
                this.Nummer.Focus();
                this.Nummer.SelectAll();
                return;
            }
            // BtnOk has no DialogResult of its own, unlike BtnCancel. Enter, through AcceptButton,
            // therefore also goes through this handler, and the form can only close with OK here.
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        private void InitializeComponent()
        {
            this.NummerLbl = new System.Windows.Forms.Label();
            this.Nummer = new System.Windows.Forms.TextBox();
            this.BtnOk = new System.Windows.Forms.Button();
            this.BtnCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // NummerLbl
            // 
            this.NummerLbl.Location = new System.Drawing.Point(12, 18);
            this.NummerLbl.Name = "NummerLbl";
            this.NummerLbl.Size = new System.Drawing.Size(68, 19);
            this.NummerLbl.Text = "Nummer:";
            // 
            // Nummer
            // 
            this.Nummer.Location = new System.Drawing.Point(86, 15);
            this.Nummer.Name = "Nummer";
            this.Nummer.Size = new System.Drawing.Size(262, 20);
            this.Nummer.TabIndex = 0;
            // 
            // BtnOk
            // 
            this.BtnOk.Location = new System.Drawing.Point(156, 51);
            this.BtnOk.Name = "BtnOk";
            this.BtnOk.Size = new System.Drawing.Size(90, 28);
            this.BtnOk.TabIndex = 1;
            this.BtnOk.Text = "Ok";
            this.BtnOk.Click += new System.EventHandler(this.BtnOk_Click);
            // 
            // BtnCancel
            // 
            this.BtnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.BtnCancel.Location = new System.Drawing.Point(252, 51);
            this.BtnCancel.Name = "BtnCancel";
            this.BtnCancel.Size = new System.Drawing.Size(90, 28);
            this.BtnCancel.TabIndex = 2;
            this.BtnCancel.Text = "Abbrechen";
            // 
            // NumberGroupEditor
            // 
            this.AcceptButton = this.BtnOk;
            this.CancelButton = this.BtnCancel;
            this.ClientSize = new System.Drawing.Size(360, 91);
            this.Controls.Add(this.NummerLbl);
            this.Controls.Add(this.Nummer);
            this.Controls.Add(this.BtnOk);
            this.Controls.Add(this.BtnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "NumberGroupEditor";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Nummer editieren";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
