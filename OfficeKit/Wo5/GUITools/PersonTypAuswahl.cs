/*
 * Builds a small, fixed modal dialog in code, with three radio buttons and OK and Abbrechen
 * buttons. After ShowDialog returns OK, the caller reads the choice from the public radio buttons.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace IxvoTia.Wo5.GUITools
{
    /// <summary>
    /// Asks which kind of person a new address is: customer (default), supplier or
    /// representative.
    /// </summary>
    public class PersonTypAuswahl : Form
    {
        /// <summary>
        /// Public so the caller can check which button is Checked once the dialog has closed.
        /// </summary>
        public readonly OKRadioButton Kunde;
        public readonly OKRadioButton Lieferant;
        public readonly OKRadioButton Vertreter;
        private readonly OKButton ButtonOK;
        private readonly OKButton ButtonCancel;

        public PersonTypAuswahl()
        {
            // Layout is held while the size and the controls are set, then done once at the end.
            SuspendLayout();
            Text = "Neue Person";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            ClientSize = new Size(260, 150);

            Label question = new Label { Text = "Welche Art von Person soll angelegt werden?", AutoSize = true, Location = new Point(12, 10) };
            // Checked from the start, so pressing OK without choosing means a customer.
            Kunde = new OKRadioButton { Location = new Point(24, 34), Size = new Size(200, 20), Checked = true };
            Kunde.Values.Text = "Kunde";
            Lieferant = new OKRadioButton { Location = new Point(24, 58), Size = new Size(200, 20) };
            Lieferant.Values.Text = "Lieferant";
            Vertreter = new OKRadioButton { Location = new Point(24, 82), Size = new Size(200, 20) };
            Vertreter.Values.Text = "Vertreter";

            // Setting DialogResult on the buttons closes the modal dialog with that result on
            // click, so no handler is needed.
            ButtonOK = new OKButton { DialogResult = DialogResult.OK, Location = new Point(84, 114), Size = new Size(80, 26) };
            ButtonOK.Values.Text = "OK";
            ButtonCancel = new OKButton { DialogResult = DialogResult.Cancel, Location = new Point(170, 114), Size = new Size(80, 26) };
            ButtonCancel.Values.Text = "Abbrechen";

            Controls.AddRange(new Control[] { question, Kunde, Lieferant, Vertreter, ButtonOK, ButtonCancel });
            // Enter triggers OK and Esc triggers Abbrechen.
            AcceptButton = ButtonOK;
            CancelButton = ButtonCancel;
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
