/*
 * Builds a fixed-size modal dialog with three mutually exclusive start options and OK/Cancel
 * buttons. The month list and the last-year checkbox only matter for the third option, and a
 * handler enables them only while it is checked. The controls are exposed as read-only fields, so
 * the caller reads the choice from them once the dialog has closed.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

namespace IxvoTia.Wo5.Buchhaltung
{
    /// <summary>
    /// Asks for the month a new monthly cash book starts with: the current month, the last month
    /// or a chosen month of this or the last year (KassenbuchVerwaltung.CmdNewEditRemote_FromGrid
    /// turns the choice into the start date).
    /// </summary>
    internal sealed class KassenbuchNew : Form
    {
        /// <summary>
        /// All three radio buttons sit directly on the form, so checking one of them unchecks the
        /// other two.
        /// </summary>
        internal readonly RadioButton OpAktuellerMonat = new RadioButton();
        internal readonly RadioButton OpLetzterMonat = new RadioButton();
        internal readonly RadioButton OpMonat = new RadioButton();
        internal readonly ComboBox CmbMonat = new ComboBox();
        internal readonly CheckBox ChLastYear = new CheckBox();

        public KassenbuchNew()
        {
            Text = "Neues Kassenbuch";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = false;
            MaximizeBox = false;
            ShowInTaskbar = false;
            ClientSize = new Size(320, 170);

            Label lbl = new Label { Text = "Mit welchem Monat beginnt das Kassenbuch?", Location = new Point(12, 10), AutoSize = true };
            OpAktuellerMonat.Text = "aktueller Monat";
            OpAktuellerMonat.Location = new Point(12, 35);
            OpAktuellerMonat.AutoSize = true;
            // This option is checked from the start, so the dialog never opens with no option
            // chosen.
            OpAktuellerMonat.Checked = true;
            OpLetzterMonat.Text = "letzter Monat";
            OpLetzterMonat.Location = new Point(12, 60);
            OpLetzterMonat.AutoSize = true;
            OpMonat.Text = "Monat:";
            OpMonat.Location = new Point(12, 85);
            OpMonat.AutoSize = true;

            // The index of a month is its offset from the start of the year (January = 0).
            CmbMonat.DropDownStyle = ComboBoxStyle.DropDownList;
            CmbMonat.Location = new Point(90, 83);
            CmbMonat.Width = 120;
            for (int m = 1; m <= 12; m++)
                CmbMonat.Items.Add(CultureInfo.CurrentCulture.DateTimeFormat.GetMonthName(m));
            // Selects the current month by default. For example, in March Month is 3, so index 2
            // is selected.
            CmbMonat.SelectedIndex = DateTime.Today.Month - 1;
            CmbMonat.Enabled = false;
            ChLastYear.Text = "letztes Jahr";
            ChLastYear.Location = new Point(220, 85);
            ChLastYear.AutoSize = true;
            ChLastYear.Enabled = false;
            // CheckedChanged fires on both check and uncheck. Picking another option therefore
            // disables both controls again, but their values are kept.
            OpMonat.CheckedChanged += (s, e) => { CmbMonat.Enabled = ChLastYear.Enabled = OpMonat.Checked; };

            // Each button ends the dialog with its DialogResult, and AcceptButton and CancelButton
            // map Enter and Escape to these buttons.
            Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(144, 130) };
            Button cancel = new Button { Text = "Abbrechen", DialogResult = DialogResult.Cancel, Location = new Point(230, 130) };
            AcceptButton = ok;
            CancelButton = cancel;

            Controls.AddRange(new Control[] { lbl, OpAktuellerMonat, OpLetzterMonat, OpMonat, CmbMonat, ChLastYear, ok, cancel });
        }
    }
}
