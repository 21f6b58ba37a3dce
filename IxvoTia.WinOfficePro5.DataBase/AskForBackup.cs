/*
 * A modal reminder dialog whose choice the caller reads from the form's internal controls after
 * ShowDialog returns. OK or Enter gives DialogResult.OK, and Später or Escape gives Cancel. The
 * constructor builds the controls, then hooks both options to one handler, so the day counter can
 * only be changed while "remind in" is chosen.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using IxvoTia.OfficeKit.Krypton.Toolkit;
using IxvoTia.Wo5.GUITools;

namespace IxvoTia.WinOfficePro5.DataBase
{
    /// <summary>
    /// The reminder the automatic backup check shows when the reminder interval has passed.
    /// OK asks for a backup now; Cancel postpones it, either for the number of days in
    /// <see cref="BackupNachXTagen"/> (<see cref="OptionErinnernIn"/>) or for good
    /// (<see cref="OptionNichtMehrErinnern"/>).
    /// </summary>
    internal sealed class AskForBackup : KryptonForm
    {
        private System.ComponentModel.IContainer components = null;
        private Label LblFrage;
        /// <summary>
        /// Internal so the caller can read which option was chosen once the dialog has closed.
        /// </summary>
        internal OKRadioButton OptionErinnernIn;
        /// <summary>
        /// Limited to 1 to 14 days by InitializeComponent, starting at 7.
        /// </summary>
        internal OKNumericUpDown BackupNachXTagen;
        private OKLabel LblTage;
        internal OKRadioButton OptionNichtMehrErinnern;
        private OKButton BtnJetztSichern;
        private OKButton BtnSpaeter;

        public AskForBackup()
        {
            // Layout is suspended until the controls exist and DPI scaling against 96 DPI is set,
            // so the form is laid out once, already scaled.
            SuspendLayout();
            InitializeComponent();
            AutoScaleDimensions = new SizeF(96F, 96F);
            AutoScaleMode = AutoScaleMode.Dpi;
            ResumeLayout(false);

            // The interval can only be changed while "remind in" is chosen.
            OptionErinnernIn.CheckedChanged += new EventHandler(Option_CheckedChanged);
            OptionNichtMehrErinnern.CheckedChanged += new EventHandler(Option_CheckedChanged);
        }

        private void Option_CheckedChanged(object sender, EventArgs e)
        {
            // Reads OptionErinnernIn rather than the sender, so the event from either button,
            // checking or unchecking, gives the same result.
            BackupNachXTagen.Enabled = OptionErinnernIn.Checked;
        }

        private void InitializeComponent()
        {
            this.LblFrage = new Label();
            this.OptionErinnernIn = new OKRadioButton();
            this.BackupNachXTagen = new OKNumericUpDown();
            this.LblTage = new OKLabel();
            this.OptionNichtMehrErinnern = new OKRadioButton();
            this.BtnJetztSichern = new OKButton();
            this.BtnSpaeter = new OKButton();
            this.SuspendLayout();
            // 
            // LblFrage
            // 
            this.LblFrage.Location = new Point(12, 12);
            this.LblFrage.Name = "LblFrage";
            this.LblFrage.Size = new Size(396, 48);
            this.LblFrage.TabIndex = 0;
            this.LblFrage.Text = "Die Erinnerungsfrist für die Datensicherung ist abgelaufen." + Environment.NewLine
                + "Soll jetzt eine Datensicherung erzeugt werden?";
            // 
            // OptionErinnernIn
            // 
            this.OptionErinnernIn.Location = new Point(12, 70);
            this.OptionErinnernIn.Name = "OptionErinnernIn";
            this.OptionErinnernIn.Size = new Size(110, 20);
            this.OptionErinnernIn.TabIndex = 1;
            this.OptionErinnernIn.Values.Text = "Erinnern in";
            // 
            // BackupNachXTagen
            // 
            this.BackupNachXTagen.Location = new Point(128, 70);
            this.BackupNachXTagen.Maximum = 14;
            this.BackupNachXTagen.Minimum = 1;
            this.BackupNachXTagen.Name = "BackupNachXTagen";
            this.BackupNachXTagen.Size = new Size(47, 20);
            this.BackupNachXTagen.TabIndex = 2;
            this.BackupNachXTagen.TextAlign = HorizontalAlignment.Center;
            this.BackupNachXTagen.Value = 7;
            // 
            // LblTage
            // 
            this.LblTage.Location = new Point(181, 70);
            this.LblTage.Name = "LblTage";
            this.LblTage.Size = new Size(60, 20);
            this.LblTage.TabIndex = 3;
            this.LblTage.TabStop = false;
            this.LblTage.Values.Text = "Tagen";
            // 
            // OptionNichtMehrErinnern
            // 
            this.OptionNichtMehrErinnern.Location = new Point(12, 96);
            this.OptionNichtMehrErinnern.Name = "OptionNichtMehrErinnern";
            this.OptionNichtMehrErinnern.Size = new Size(200, 20);
            this.OptionNichtMehrErinnern.TabIndex = 4;
            this.OptionNichtMehrErinnern.Values.Text = "Nicht mehr erinnern";
            // 
            // BtnJetztSichern
            // 
            this.BtnJetztSichern.DialogResult = DialogResult.OK;
            this.BtnJetztSichern.Location = new Point(178, 130);
            this.BtnJetztSichern.Name = "BtnJetztSichern";
            this.BtnJetztSichern.Size = new Size(110, 28);
            this.BtnJetztSichern.TabIndex = 5;
            this.BtnJetztSichern.Values.Text = "Jetzt sichern";
            // 
            // BtnSpaeter
            // 
            this.BtnSpaeter.DialogResult = DialogResult.Cancel;
            this.BtnSpaeter.Location = new Point(298, 130);
            this.BtnSpaeter.Name = "BtnSpaeter";
            this.BtnSpaeter.Size = new Size(110, 28);
            this.BtnSpaeter.TabIndex = 6;
            this.BtnSpaeter.Values.Text = "Später";
            // 
            // AskForBackup
            // 
            this.AcceptButton = this.BtnJetztSichern;
            this.CancelButton = this.BtnSpaeter;
            this.ClientSize = new Size(420, 170);
            this.Controls.Add(this.LblFrage);
            this.Controls.Add(this.OptionErinnernIn);
            this.Controls.Add(this.BackupNachXTagen);
            this.Controls.Add(this.LblTage);
            this.Controls.Add(this.OptionNichtMehrErinnern);
            this.Controls.Add(this.BtnJetztSichern);
            this.Controls.Add(this.BtnSpaeter);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AskForBackup";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Datensicherung";
            this.ResumeLayout(false);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
