/*
 * Collects the settings for a batch change of articles and checks them before the dialog closes.
 * The constructor fills the rounding list from the RoundingShifts enum, presets one radio button
 * per choice and hooks the section and price group check boxes to update_GUI. update_GUI enables
 * only the controls that the current choices use. The five price group check boxes and percent
 * boxes are paired by position, and position i stands for price group ID i + 1 in both directions.
 * When the dialog closes with OK, OnClosing lists the chosen sections and asks for confirmation,
 * and it can keep the dialog open.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;
using System.Windows.Forms;

using IxvoTia.OfficeKit.DataBase.DataTableTyping;
using IxvoTia.OfficeKit.Helpers;
using IxvoTia.OfficeKit.Krypton.Toolkit;
using IxvoTia.Wo5.GUITools;

namespace IxvoTia.Wo5.Artikel {

    #region ArtikelBatchAenderung

    /// <summary>
    /// Dialog of the article batch change (ArtikelVerwaltung.PerformArtikelBatch): matchcode,
    /// stock, purchase price / margin / sales prices by percent or amount, and recalculation of
    /// the price groups with their percentages and rounding.
    /// </summary>
    internal sealed class ArtikelBatchAenderung : KryptonForm {
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// The section controls are public so they can be read from outside the form. The price
        /// group controls stay private and are read only through the internal properties below.
        /// </summary>
        public GroupBox GrpMatchcode;
        public OKCheckBox ChMatchcode;
        public OKTextboxLight Matchcode;

        public GroupBox GrpBestand;
        public OKCheckBox ChBestand;
        public OKRadioButton RbBestandAuf;
        public OKRadioButton RbBestandUm;
        public OKNumericUpDown Bestand;
        public OKNumericUpDown BestandDiff;
        private Label lblBestandAufInfo;
        private Label lblBestandUmInfo;

        public GroupBox GrpPreise;
        public OKCheckBox ChPreise;
        private Panel PnlPreisBasis;
        public OKRadioButton RbAufEKAnwenden;
        public OKRadioButton RbAufFesterAuschlagAnwenden;
        public OKRadioButton RbAufNettoVKsAnwenden;
        public OKRadioButton RbAufBruttoVKsAnwenden;
        private Panel PnlPreisArt;
        public OKRadioButton RbProzent;
        public OKRadioButton RbBetrag;
        public OKFormatBox Prozent;
        public OKFormatBox Betrag;

        public GroupBox GrpPreisGruppen;
        public OKCheckBox ChPreiseGruppen;
        private OKCheckBox ChPreisgruppe1;
        private OKFormatBox PreisgruppeProzent1;
        private OKCheckBox ChPreisgruppe2;
        private OKFormatBox PreisgruppeProzent2;
        private OKCheckBox ChPreisgruppe3;
        private OKFormatBox PreisgruppeProzent3;
        private OKCheckBox ChPreisgruppe4;
        private OKFormatBox PreisgruppeProzent4;
        private OKCheckBox ChPreisgruppe5;
        private OKFormatBox PreisgruppeProzent5;
        private Label lblPreisgruppeProzentInfo;
        private OKCheckBox ChFehlendePreisgruppen;
        private Label lblRundung;
        private OKCombobox CbxRundung;
        private Panel PnlRundung;
        public OKRadioButton RbRundungAufNetto;
        public OKRadioButton RbRundungAufBrutto;

        private OKButton BtnCancel;
        private OKButton BtnOk;

        public ArtikelBatchAenderung()
            : base() {
            SuspendLayout();
            this.InitializeComponent();
            // Dpi scaling from a 96 DPI base lets the pixel layout of InitializeComponent grow on
            // screens with a higher DPI.
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            ResumeLayout(false);

            // The rounding choices are the RoundingShifts members with their description texts;
            // the first one, KeineRundung, is preselected.
            List<KeyValuePair<ArtikelDiskretCalculator.RoundingShifts, string>> roundings = new List<KeyValuePair<ArtikelDiskretCalculator.RoundingShifts, string>>();
            foreach (ArtikelDiskretCalculator.RoundingShifts shift in Enum.GetValues(typeof(ArtikelDiskretCalculator.RoundingShifts))) {
                roundings.Add(new KeyValuePair<ArtikelDiskretCalculator.RoundingShifts, string>(shift, EnumProperties<ArtikelDiskretCalculator.RoundingShifts>.GetDescription(shift)));
            }
            // The list holds KeyValuePair items, so "Value" shows the description and "Key" makes
            // SelectedValue the enum member that RoundingType reads. Both members are set before
            // DataSource, so the binding uses them from the start.
            this.CbxRundung.DisplayMember = "Value";
            this.CbxRundung.ValueMember = "Key";
            this.CbxRundung.DataSource = roundings;

            // The presets are set before any handler is hooked, so they raise no update_GUI. The
            // call at the end of the constructor sets the first enabled states.
            this.RbBestandAuf.Checked = true;
            this.RbProzent.Checked = true;
            this.RbRundungAufNetto.Checked = true;

            this.ChMatchcode.CheckedChanged += new EventHandler(update_GUI);
            this.ChBestand.CheckedChanged += new EventHandler(update_GUI);
            // Only one radio button of each pair is hooked. Choosing RbBestandUm or RbBetrag
            // clears its partner, and that change raises the partner's CheckedChanged, so
            // update_GUI sees both directions.
            this.RbBestandAuf.CheckedChanged += new EventHandler(update_GUI);
            this.ChPreise.CheckedChanged += new EventHandler(update_GUI);
            this.RbProzent.CheckedChanged += new EventHandler(update_GUI);
            this.ChPreiseGruppen.CheckedChanged += new EventHandler(update_GUI);
            this.ChPreisgruppe1.CheckedChanged += new EventHandler(update_GUI);
            this.ChPreisgruppe2.CheckedChanged += new EventHandler(update_GUI);
            this.ChPreisgruppe3.CheckedChanged += new EventHandler(update_GUI);
            this.ChPreisgruppe4.CheckedChanged += new EventHandler(update_GUI);
            this.ChPreisgruppe5.CheckedChanged += new EventHandler(update_GUI);
            update_GUI(null, EventArgs.Empty);
        }

        /// <summary>
        /// True: price groups the article does not have yet are created (and saved) when the
        /// price groups are recalculated.
        /// </summary>
        internal bool CreateMissingPreisgruppe {
            get { return this.ChFehlendePreisgruppen.Checked; }
        }

        /// <summary>
        /// The price groups whose prices are changed or recalculated: the checked ones.
        /// </summary>
        internal TArtikelPreisGruppe_FixedChoice.ID[] PriceGroupsForCalculation {
            // Builds the list from the check boxes in order. For example, if groups 1 and 3 are
            // checked, the result is the IDs 1 and 3. If none are checked, the array is empty,
            // which OnClosing rejects.
            get {
                List<TArtikelPreisGruppe_FixedChoice.ID> ids = new List<TArtikelPreisGruppe_FixedChoice.ID>();
                OKCheckBox[] checks = this.PreisgruppeChecks;
                for (int i = 0; i < checks.Length; i++) {
                    if (checks[i].Checked) {
                        ids.Add((TArtikelPreisGruppe_FixedChoice.ID)(i + 1));
                    }
                }
                return ids.ToArray();
            }
        }

        /// <summary>
        /// The percentage entered for the group as the factor the price groups store (120 % gives
        /// 1.2), or null when the field is left empty and the stored percentage stays.
        /// </summary>
        internal double? GetAdjustedPercentForPriceGroup(TArtikelPreisGruppe_FixedChoice.ID PriceGroup) {
            // This is the inverse of the mapping in PriceGroupsForCalculation: ID 2 gives index 1,
            // which is PreisgruppeProzent2. An ID outside 1 to 5 gives null, just like an empty
            // box.
            int index = (int)PriceGroup - 1;
            OKFormatBox[] boxes = this.PreisgruppeProzentBoxes;
            if (index < 0 || index >= boxes.Length || string.IsNullOrEmpty(boxes[index].Text)) {
                return null;
            }
            return Convert.ToDouble(boxes[index].ValueText) / 100.0;
        }

        /// <summary>
        /// The rounding chosen for the recalculated prices.
        /// </summary>
        internal ArtikelDiskretCalculator.RoundingShifts RoundingType {
            get {
                // The type test also covers the case of no selection, where SelectedValue is null,
                // so the result falls back to KeineRundung.
                if (this.CbxRundung.SelectedValue is ArtikelDiskretCalculator.RoundingShifts) {
                    return (ArtikelDiskretCalculator.RoundingShifts)this.CbxRundung.SelectedValue;
                }
                return ArtikelDiskretCalculator.RoundingShifts.KeineRundung;
            }
        }

        private OKCheckBox[] PreisgruppeChecks {
            // The array is built anew on each read. Its order, group 1 to group 5, is the
            // position-to-ID mapping that all price group code relies on.
            get { return new OKCheckBox[] { this.ChPreisgruppe1, this.ChPreisgruppe2, this.ChPreisgruppe3, this.ChPreisgruppe4, this.ChPreisgruppe5 }; }
        }

        private OKFormatBox[] PreisgruppeProzentBoxes {
            get { return new OKFormatBox[] { this.PreisgruppeProzent1, this.PreisgruppeProzent2, this.PreisgruppeProzent3, this.PreisgruppeProzent4, this.PreisgruppeProzent5 }; }
        }

        /// <summary>
        /// Layout is suspended while many Enabled flags change, and the finally block resumes it
        /// even if one assignment throws.
        /// </summary>
        private void update_GUI(object sender, EventArgs e) {
            this.SuspendLayout();
            try {
                this.Matchcode.Enabled = this.ChMatchcode.Checked;

                this.RbBestandAuf.Enabled = this.ChBestand.Checked;
                this.RbBestandUm.Enabled = this.ChBestand.Checked;
                this.lblBestandAufInfo.Enabled = this.ChBestand.Checked;
                this.lblBestandUmInfo.Enabled = this.ChBestand.Checked;
                // "Auf" sets the stock to the value in Bestand, and "Um" changes it by the value
                // in BestandDiff. Only the field of the chosen mode is enabled.
                this.Bestand.Enabled = this.ChBestand.Checked && this.RbBestandAuf.Checked;
                this.BestandDiff.Enabled = this.ChBestand.Checked && !this.RbBestandAuf.Checked;

                this.PnlPreisBasis.Enabled = this.ChPreise.Checked;
                this.PnlPreisArt.Enabled = this.ChPreise.Checked;
                // Percent and amount work the same way: only the input field for the chosen kind
                // is active.
                this.Prozent.Enabled = this.ChPreise.Checked && this.RbProzent.Checked;
                this.Betrag.Enabled = this.ChPreise.Checked && !this.RbProzent.Checked;

                // The group selection serves both the price change and the recalculation; the
                // percentages, missing groups and rounding only the recalculation.
                OKCheckBox[] checks = this.PreisgruppeChecks;
                OKFormatBox[] boxes = this.PreisgruppeProzentBoxes;
                for (int i = 0; i < checks.Length; i++) {
                    checks[i].Enabled = this.ChPreise.Checked || this.ChPreiseGruppen.Checked;
                    // A percent box is usable only when its group is checked and the recalculation
                    // is on. Otherwise its value is left out of the calculation.
                    boxes[i].Enabled = this.ChPreiseGruppen.Checked && checks[i].Checked;
                }
                this.lblPreisgruppeProzentInfo.Enabled = this.ChPreiseGruppen.Checked;
                this.ChFehlendePreisgruppen.Enabled = this.ChPreiseGruppen.Checked;
                this.lblRundung.Enabled = this.ChPreise.Checked || this.ChPreiseGruppen.Checked;
                this.CbxRundung.Enabled = this.ChPreise.Checked || this.ChPreiseGruppen.Checked;
                this.PnlRundung.Enabled = this.ChPreise.Checked || this.ChPreiseGruppen.Checked;
            } finally {
                this.ResumeLayout();
            }
        }

        /// <summary>
        /// Closing with the title bar or Escape leaves DialogResult at Cancel, so it skips every
        /// check below. Setting e.Cancel keeps the dialog open with its entries.
        /// </summary>
        protected override void OnClosing(CancelEventArgs e) {
            // Confirmation runs only for OK, as in the free text batch dialog.
            if (this.DialogResult == DialogResult.OK) {
                StringBuilder sb = new StringBuilder();
                sb.Append("Folgende Punkte wurden ausgewählt:");
                sb.Append(Environment.NewLine);
                sb.Append(Environment.NewLine);

                bool bMinOneCheck = false;

                if (this.ChMatchcode.Checked) {
                    sb.AppendLine("-> Matchcode-Änderungen.");
                    bMinOneCheck = true;
                }
                if (this.ChBestand.Checked) {
                    sb.AppendLine("-> Bestands-Änderungen.");
                    bMinOneCheck = true;
                }
                if (this.ChPreise.Checked) {
                    sb.AppendLine("-> Preis-Änderungen.");
                    bMinOneCheck = true;
                }
                if (this.ChPreiseGruppen.Checked) {
                    sb.AppendLine("-> Preisgruppen neu berechnen.");
                    bMinOneCheck = true;
                }

                // No section is checked. Yes turns the result into Cancel so that nothing is
                // applied, and No returns to the dialog.
                if (!bMinOneCheck) {
                    if (MessageBox.Show("Sie haben keine Änderungen ausgewählt." + Environment.NewLine + Environment.NewLine +
                        "Wollen Sie das Fenster trotzdem schließen?", "WinOffice pro 5.3",
                        MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == DialogResult.Yes) {

                        this.DialogResult = DialogResult.Cancel;
                        e.Cancel = false;

                    } else {
                        e.Cancel = true;
                    }

                } else if ((this.ChPreise.Checked || this.ChPreiseGruppen.Checked) && this.PriceGroupsForCalculation.Length == 0) {
                    MessageBox.Show("Bitte wählen Sie mindestens eine Preisgruppe aus.", "WinOffice pro 5.3", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    e.Cancel = true;
                } else {
                    // AppendLine(Environment.NewLine) writes two line breaks, which leaves a blank
                    // line between the list and the question.
                    sb.AppendLine(Environment.NewLine);
                    sb.AppendLine("Wollen Sie die Änderungen jetzt auf die ausgewählten Artikel anwenden?");
                    if (MessageBox.Show(sb.ToString(), "WinOffice pro 5.3", MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.Cancel) {
                        e.Cancel = true;
                    }
                }
            }

            // The base class is called with the decision already in e, so the Closing handlers see
            // whether the dialog stays open.
            base.OnClosing(e);
        }

        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Amounts accept -100000.00 to 100000.00 with two decimals, as in the free text dialog.
        /// </summary>
        private void InitializeComponent() {
            this.GrpMatchcode = new System.Windows.Forms.GroupBox();
            this.ChMatchcode = new IxvoTia.Wo5.GUITools.OKCheckBox();
            this.Matchcode = new IxvoTia.Wo5.GUITools.OKTextboxLight();
            this.GrpBestand = new System.Windows.Forms.GroupBox();
            this.ChBestand = new IxvoTia.Wo5.GUITools.OKCheckBox();
            this.RbBestandAuf = new IxvoTia.Wo5.GUITools.OKRadioButton();
            this.RbBestandUm = new IxvoTia.Wo5.GUITools.OKRadioButton();
            this.Bestand = new IxvoTia.Wo5.GUITools.OKNumericUpDown();
            this.BestandDiff = new IxvoTia.Wo5.GUITools.OKNumericUpDown();
            this.lblBestandAufInfo = new System.Windows.Forms.Label();
            this.lblBestandUmInfo = new System.Windows.Forms.Label();
            this.GrpPreise = new System.Windows.Forms.GroupBox();
            this.ChPreise = new IxvoTia.Wo5.GUITools.OKCheckBox();
            this.PnlPreisBasis = new System.Windows.Forms.Panel();
            this.RbAufEKAnwenden = new IxvoTia.Wo5.GUITools.OKRadioButton();
            this.RbAufFesterAuschlagAnwenden = new IxvoTia.Wo5.GUITools.OKRadioButton();
            this.RbAufNettoVKsAnwenden = new IxvoTia.Wo5.GUITools.OKRadioButton();
            this.RbAufBruttoVKsAnwenden = new IxvoTia.Wo5.GUITools.OKRadioButton();
            this.PnlPreisArt = new System.Windows.Forms.Panel();
            this.RbProzent = new IxvoTia.Wo5.GUITools.OKRadioButton();
            this.RbBetrag = new IxvoTia.Wo5.GUITools.OKRadioButton();
            this.Prozent = new IxvoTia.Wo5.GUITools.OKFormatBox();
            this.Betrag = new IxvoTia.Wo5.GUITools.OKFormatBox();
            this.GrpPreisGruppen = new System.Windows.Forms.GroupBox();
            this.ChPreiseGruppen = new IxvoTia.Wo5.GUITools.OKCheckBox();
            this.ChPreisgruppe1 = new IxvoTia.Wo5.GUITools.OKCheckBox();
            this.PreisgruppeProzent1 = new IxvoTia.Wo5.GUITools.OKFormatBox();
            this.ChPreisgruppe2 = new IxvoTia.Wo5.GUITools.OKCheckBox();
            this.PreisgruppeProzent2 = new IxvoTia.Wo5.GUITools.OKFormatBox();
            this.ChPreisgruppe3 = new IxvoTia.Wo5.GUITools.OKCheckBox();
            this.PreisgruppeProzent3 = new IxvoTia.Wo5.GUITools.OKFormatBox();
            this.ChPreisgruppe4 = new IxvoTia.Wo5.GUITools.OKCheckBox();
            this.PreisgruppeProzent4 = new IxvoTia.Wo5.GUITools.OKFormatBox();
            this.ChPreisgruppe5 = new IxvoTia.Wo5.GUITools.OKCheckBox();
            this.PreisgruppeProzent5 = new IxvoTia.Wo5.GUITools.OKFormatBox();
            this.lblPreisgruppeProzentInfo = new System.Windows.Forms.Label();
            this.ChFehlendePreisgruppen = new IxvoTia.Wo5.GUITools.OKCheckBox();
            this.lblRundung = new System.Windows.Forms.Label();
            this.CbxRundung = new IxvoTia.Wo5.GUITools.OKCombobox();
            this.PnlRundung = new System.Windows.Forms.Panel();
            this.RbRundungAufNetto = new IxvoTia.Wo5.GUITools.OKRadioButton();
            this.RbRundungAufBrutto = new IxvoTia.Wo5.GUITools.OKRadioButton();
            this.BtnCancel = new IxvoTia.Wo5.GUITools.OKButton();
            this.BtnOk = new IxvoTia.Wo5.GUITools.OKButton();
            this.GrpMatchcode.SuspendLayout();
            this.GrpBestand.SuspendLayout();
            this.GrpPreise.SuspendLayout();
            this.PnlPreisBasis.SuspendLayout();
            this.PnlPreisArt.SuspendLayout();
            this.GrpPreisGruppen.SuspendLayout();
            this.PnlRundung.SuspendLayout();
            this.SuspendLayout();
            // 
            // GrpMatchcode
            // 
            this.GrpMatchcode.Controls.Add(this.ChMatchcode);
            this.GrpMatchcode.Controls.Add(this.Matchcode);
            this.GrpMatchcode.Location = new System.Drawing.Point(12, 12);
            this.GrpMatchcode.Name = "GrpMatchcode";
            this.GrpMatchcode.Size = new System.Drawing.Size(348, 62);
            this.GrpMatchcode.TabIndex = 0;
            this.GrpMatchcode.TabStop = false;
            this.GrpMatchcode.Text = "1. Matchcode";
            // 
            // ChMatchcode
            // 
            this.ChMatchcode.Location = new System.Drawing.Point(31, 28);
            this.ChMatchcode.Name = "ChMatchcode";
            this.ChMatchcode.Size = new System.Drawing.Size(120, 19);
            this.ChMatchcode.TabIndex = 0;
            this.ChMatchcode.Values.Text = "Matchcode setzen:";
            // 
            // Matchcode
            // 
            this.Matchcode.Location = new System.Drawing.Point(160, 27);
            this.Matchcode.Name = "Matchcode";
            this.Matchcode.Size = new System.Drawing.Size(128, 20);
            this.Matchcode.TabIndex = 1;
            this.Matchcode.MaxLength = 13;
            // 
            // GrpBestand
            // 
            this.GrpBestand.Controls.Add(this.ChBestand);
            this.GrpBestand.Controls.Add(this.RbBestandAuf);
            this.GrpBestand.Controls.Add(this.RbBestandUm);
            this.GrpBestand.Controls.Add(this.Bestand);
            this.GrpBestand.Controls.Add(this.BestandDiff);
            this.GrpBestand.Controls.Add(this.lblBestandAufInfo);
            this.GrpBestand.Controls.Add(this.lblBestandUmInfo);
            this.GrpBestand.Location = new System.Drawing.Point(12, 80);
            this.GrpBestand.Name = "GrpBestand";
            this.GrpBestand.Size = new System.Drawing.Size(348, 127);
            this.GrpBestand.TabIndex = 1;
            this.GrpBestand.TabStop = false;
            this.GrpBestand.Text = "2. Bestand";
            // 
            // ChBestand
            // 
            this.ChBestand.Location = new System.Drawing.Point(31, 31);
            this.ChBestand.Name = "ChBestand";
            this.ChBestand.Size = new System.Drawing.Size(189, 19);
            this.ChBestand.TabIndex = 0;
            this.ChBestand.Values.Text = "Bestands-Änderungen anwenden";
            // 
            // RbBestandAuf
            // 
            this.RbBestandAuf.Location = new System.Drawing.Point(44, 64);
            this.RbBestandAuf.Name = "RbBestandAuf";
            this.RbBestandAuf.Size = new System.Drawing.Size(39, 19);
            this.RbBestandAuf.TabIndex = 1;
            this.RbBestandAuf.Values.Text = "Auf";
            // 
            // RbBestandUm
            // 
            this.RbBestandUm.Location = new System.Drawing.Point(44, 88);
            this.RbBestandUm.Name = "RbBestandUm";
            this.RbBestandUm.Size = new System.Drawing.Size(40, 19);
            this.RbBestandUm.TabIndex = 3;
            this.RbBestandUm.Values.Text = "Um";
            // 
            // Bestand
            // 
            this.Bestand.AlwaysActive = false;
            this.Bestand.DecimalPlaces = 2;
            this.Bestand.Maximum = new decimal(new int[] {
            100000,
            0,
            0,
            0});
            this.Bestand.Minimum = new decimal(new int[] {
            100000,
            0,
            0,
            -2147483648});
            this.Bestand.Location = new System.Drawing.Point(121, 60);
            this.Bestand.Name = "Bestand";
            this.Bestand.Size = new System.Drawing.Size(116, 21);
            this.Bestand.TabIndex = 2;
            this.Bestand.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.Bestand.ThousandsSeparator = true;
            // 
            // BestandDiff
            // 
            this.BestandDiff.AlwaysActive = false;
            this.BestandDiff.DecimalPlaces = 2;
            this.BestandDiff.Maximum = new decimal(new int[] {
            100000,
            0,
            0,
            0});
            this.BestandDiff.Minimum = new decimal(new int[] {
            100000,
            0,
            0,
            -2147483648});
            this.BestandDiff.Location = new System.Drawing.Point(121, 86);
            this.BestandDiff.Name = "BestandDiff";
            this.BestandDiff.Size = new System.Drawing.Size(116, 21);
            this.BestandDiff.TabIndex = 4;
            this.BestandDiff.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.BestandDiff.ThousandsSeparator = true;
            // 
            // lblBestandAufInfo
            // 
            this.lblBestandAufInfo.Location = new System.Drawing.Point(243, 59);
            this.lblBestandAufInfo.Name = "lblBestandAufInfo";
            this.lblBestandAufInfo.Size = new System.Drawing.Size(58, 19);
            this.lblBestandAufInfo.TabIndex = 5;
            this.lblBestandAufInfo.Text = "setzen.";
            this.lblBestandAufInfo.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblBestandUmInfo
            // 
            this.lblBestandUmInfo.Location = new System.Drawing.Point(243, 86);
            this.lblBestandUmInfo.Name = "lblBestandUmInfo";
            this.lblBestandUmInfo.Size = new System.Drawing.Size(58, 19);
            this.lblBestandUmInfo.TabIndex = 6;
            this.lblBestandUmInfo.Text = "verändern.";
            this.lblBestandUmInfo.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // GrpPreise
            // 
            this.GrpPreise.Controls.Add(this.ChPreise);
            this.GrpPreise.Controls.Add(this.PnlPreisBasis);
            this.GrpPreise.Controls.Add(this.PnlPreisArt);
            this.GrpPreise.Controls.Add(this.Prozent);
            this.GrpPreise.Controls.Add(this.Betrag);
            this.GrpPreise.Location = new System.Drawing.Point(12, 213);
            this.GrpPreise.Name = "GrpPreise";
            this.GrpPreise.Size = new System.Drawing.Size(348, 190);
            this.GrpPreise.TabIndex = 2;
            this.GrpPreise.TabStop = false;
            this.GrpPreise.Text = "3. Preise";
            // 
            // ChPreise
            // 
            this.ChPreise.Location = new System.Drawing.Point(31, 24);
            this.ChPreise.Name = "ChPreise";
            this.ChPreise.Size = new System.Drawing.Size(189, 19);
            this.ChPreise.TabIndex = 0;
            this.ChPreise.Values.Text = "Preis-Änderungen anwenden";
            // 
            // PnlPreisBasis
            // 
            this.PnlPreisBasis.Controls.Add(this.RbAufEKAnwenden);
            this.PnlPreisBasis.Controls.Add(this.RbAufFesterAuschlagAnwenden);
            this.PnlPreisBasis.Controls.Add(this.RbAufNettoVKsAnwenden);
            this.PnlPreisBasis.Controls.Add(this.RbAufBruttoVKsAnwenden);
            this.PnlPreisBasis.Location = new System.Drawing.Point(40, 46);
            this.PnlPreisBasis.Name = "PnlPreisBasis";
            this.PnlPreisBasis.Size = new System.Drawing.Size(300, 86);
            this.PnlPreisBasis.TabIndex = 1;
            // 
            // RbAufEKAnwenden
            // 
            this.RbAufEKAnwenden.Location = new System.Drawing.Point(4, 2);
            this.RbAufEKAnwenden.Name = "RbAufEKAnwenden";
            this.RbAufEKAnwenden.Size = new System.Drawing.Size(280, 19);
            this.RbAufEKAnwenden.TabIndex = 0;
            this.RbAufEKAnwenden.Values.Text = "auf den Einkaufspreis (EK) anwenden";
            // 
            // RbAufFesterAuschlagAnwenden
            // 
            this.RbAufFesterAuschlagAnwenden.Location = new System.Drawing.Point(4, 22);
            this.RbAufFesterAuschlagAnwenden.Name = "RbAufFesterAuschlagAnwenden";
            this.RbAufFesterAuschlagAnwenden.Size = new System.Drawing.Size(280, 19);
            this.RbAufFesterAuschlagAnwenden.TabIndex = 1;
            this.RbAufFesterAuschlagAnwenden.Values.Text = "auf den festen Aufschlag anwenden";
            // 
            // RbAufNettoVKsAnwenden
            // 
            this.RbAufNettoVKsAnwenden.Location = new System.Drawing.Point(4, 42);
            this.RbAufNettoVKsAnwenden.Name = "RbAufNettoVKsAnwenden";
            this.RbAufNettoVKsAnwenden.Size = new System.Drawing.Size(280, 19);
            this.RbAufNettoVKsAnwenden.TabIndex = 2;
            this.RbAufNettoVKsAnwenden.Values.Text = "auf die Netto-Verkaufspreise anwenden";
            // 
            // RbAufBruttoVKsAnwenden
            // 
            this.RbAufBruttoVKsAnwenden.Location = new System.Drawing.Point(4, 62);
            this.RbAufBruttoVKsAnwenden.Name = "RbAufBruttoVKsAnwenden";
            this.RbAufBruttoVKsAnwenden.Size = new System.Drawing.Size(280, 19);
            this.RbAufBruttoVKsAnwenden.TabIndex = 3;
            this.RbAufBruttoVKsAnwenden.Values.Text = "auf die Brutto-Verkaufspreise anwenden";
            // 
            // PnlPreisArt
            // 
            this.PnlPreisArt.Controls.Add(this.RbProzent);
            this.PnlPreisArt.Controls.Add(this.RbBetrag);
            this.PnlPreisArt.Location = new System.Drawing.Point(40, 136);
            this.PnlPreisArt.Name = "PnlPreisArt";
            this.PnlPreisArt.Size = new System.Drawing.Size(100, 46);
            this.PnlPreisArt.TabIndex = 2;
            // 
            // RbProzent
            // 
            this.RbProzent.Location = new System.Drawing.Point(4, 2);
            this.RbProzent.Name = "RbProzent";
            this.RbProzent.Size = new System.Drawing.Size(90, 19);
            this.RbProzent.TabIndex = 0;
            this.RbProzent.Values.Text = "um Prozent";
            // 
            // RbBetrag
            // 
            this.RbBetrag.Location = new System.Drawing.Point(4, 24);
            this.RbBetrag.Name = "RbBetrag";
            this.RbBetrag.Size = new System.Drawing.Size(90, 19);
            this.RbBetrag.TabIndex = 1;
            this.RbBetrag.Values.Text = "um Betrag";
            // 
            // Prozent
            // 
            this.Prozent.Format = IxvoTia.Wo5.GUITools.FormatTyp.Percent;
            this.Prozent.Location = new System.Drawing.Point(150, 138);
            this.Prozent.Name = "Prozent";
            this.Prozent.Size = new System.Drawing.Size(100, 20);
            this.Prozent.TabIndex = 3;
            this.Prozent.MarkTextOnEnter = true;
            this.Prozent.TabOnEnterKey = true;
            // 
            // Betrag
            // 
            this.Betrag.Format = IxvoTia.Wo5.GUITools.FormatTyp.Currency;
            this.Betrag.Location = new System.Drawing.Point(150, 160);
            this.Betrag.Name = "Betrag";
            this.Betrag.Size = new System.Drawing.Size(100, 20);
            this.Betrag.TabIndex = 4;
            this.Betrag.MarkTextOnEnter = true;
            this.Betrag.TabOnEnterKey = true;
            // 
            // GrpPreisGruppen
            // 
            this.GrpPreisGruppen.Controls.Add(this.ChPreiseGruppen);
            this.GrpPreisGruppen.Controls.Add(this.ChPreisgruppe1);
            this.GrpPreisGruppen.Controls.Add(this.PreisgruppeProzent1);
            this.GrpPreisGruppen.Controls.Add(this.ChPreisgruppe2);
            this.GrpPreisGruppen.Controls.Add(this.PreisgruppeProzent2);
            this.GrpPreisGruppen.Controls.Add(this.ChPreisgruppe3);
            this.GrpPreisGruppen.Controls.Add(this.PreisgruppeProzent3);
            this.GrpPreisGruppen.Controls.Add(this.ChPreisgruppe4);
            this.GrpPreisGruppen.Controls.Add(this.PreisgruppeProzent4);
            this.GrpPreisGruppen.Controls.Add(this.ChPreisgruppe5);
            this.GrpPreisGruppen.Controls.Add(this.PreisgruppeProzent5);
            this.GrpPreisGruppen.Controls.Add(this.lblPreisgruppeProzentInfo);
            this.GrpPreisGruppen.Controls.Add(this.ChFehlendePreisgruppen);
            this.GrpPreisGruppen.Controls.Add(this.lblRundung);
            this.GrpPreisGruppen.Controls.Add(this.CbxRundung);
            this.GrpPreisGruppen.Controls.Add(this.PnlRundung);
            this.GrpPreisGruppen.Location = new System.Drawing.Point(372, 12);
            this.GrpPreisGruppen.Name = "GrpPreisGruppen";
            this.GrpPreisGruppen.Size = new System.Drawing.Size(300, 391);
            this.GrpPreisGruppen.TabIndex = 3;
            this.GrpPreisGruppen.TabStop = false;
            this.GrpPreisGruppen.Text = "4. Preisgruppen";
            // 
            // ChPreiseGruppen
            // 
            this.ChPreiseGruppen.Location = new System.Drawing.Point(21, 24);
            this.ChPreiseGruppen.Name = "ChPreiseGruppen";
            this.ChPreiseGruppen.Size = new System.Drawing.Size(260, 19);
            this.ChPreiseGruppen.TabIndex = 0;
            this.ChPreiseGruppen.Values.Text = "Preisgruppen neu berechnen";
            // 
            // lblPreisgruppeProzentInfo
            // 
            this.lblPreisgruppeProzentInfo.Location = new System.Drawing.Point(140, 48);
            this.lblPreisgruppeProzentInfo.Name = "lblPreisgruppeProzentInfo";
            this.lblPreisgruppeProzentInfo.Size = new System.Drawing.Size(150, 19);
            this.lblPreisgruppeProzentInfo.TabIndex = 1;
            this.lblPreisgruppeProzentInfo.Text = "% von EK (leer: bleibt)";
            this.lblPreisgruppeProzentInfo.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // ChPreisgruppe1
            // 
            this.ChPreisgruppe1.Location = new System.Drawing.Point(21, 74);
            this.ChPreisgruppe1.Name = "ChPreisgruppe1";
            this.ChPreisgruppe1.Size = new System.Drawing.Size(110, 19);
            this.ChPreisgruppe1.TabIndex = 2;
            this.ChPreisgruppe1.Values.Text = "Preisgruppe 1";
            this.ChPreisgruppe1.Checked = true;
            // 
            // PreisgruppeProzent1
            // 
            this.PreisgruppeProzent1.Format = IxvoTia.Wo5.GUITools.FormatTyp.Percent;
            this.PreisgruppeProzent1.Location = new System.Drawing.Point(140, 73);
            this.PreisgruppeProzent1.Name = "PreisgruppeProzent1";
            this.PreisgruppeProzent1.Size = new System.Drawing.Size(100, 20);
            this.PreisgruppeProzent1.TabIndex = 3;
            this.PreisgruppeProzent1.MarkTextOnEnter = true;
            this.PreisgruppeProzent1.TabOnEnterKey = true;
            // 
            // ChPreisgruppe2
            // 
            this.ChPreisgruppe2.Location = new System.Drawing.Point(21, 100);
            this.ChPreisgruppe2.Name = "ChPreisgruppe2";
            this.ChPreisgruppe2.Size = new System.Drawing.Size(110, 19);
            this.ChPreisgruppe2.TabIndex = 4;
            this.ChPreisgruppe2.Values.Text = "Preisgruppe 2";
            this.ChPreisgruppe2.Checked = true;
            // 
            // PreisgruppeProzent2
            // 
            this.PreisgruppeProzent2.Format = IxvoTia.Wo5.GUITools.FormatTyp.Percent;
            this.PreisgruppeProzent2.Location = new System.Drawing.Point(140, 99);
            this.PreisgruppeProzent2.Name = "PreisgruppeProzent2";
            this.PreisgruppeProzent2.Size = new System.Drawing.Size(100, 20);
            this.PreisgruppeProzent2.TabIndex = 5;
            this.PreisgruppeProzent2.MarkTextOnEnter = true;
            this.PreisgruppeProzent2.TabOnEnterKey = true;
            // 
            // ChPreisgruppe3
            // 
            this.ChPreisgruppe3.Location = new System.Drawing.Point(21, 126);
            this.ChPreisgruppe3.Name = "ChPreisgruppe3";
            this.ChPreisgruppe3.Size = new System.Drawing.Size(110, 19);
            this.ChPreisgruppe3.TabIndex = 6;
            this.ChPreisgruppe3.Values.Text = "Preisgruppe 3";
            this.ChPreisgruppe3.Checked = true;
            // 
            // PreisgruppeProzent3
            // 
            this.PreisgruppeProzent3.Format = IxvoTia.Wo5.GUITools.FormatTyp.Percent;
            this.PreisgruppeProzent3.Location = new System.Drawing.Point(140, 125);
            this.PreisgruppeProzent3.Name = "PreisgruppeProzent3";
            this.PreisgruppeProzent3.Size = new System.Drawing.Size(100, 20);
            this.PreisgruppeProzent3.TabIndex = 7;
            this.PreisgruppeProzent3.MarkTextOnEnter = true;
            this.PreisgruppeProzent3.TabOnEnterKey = true;
            // 
            // ChPreisgruppe4
            // 
            this.ChPreisgruppe4.Location = new System.Drawing.Point(21, 152);
            this.ChPreisgruppe4.Name = "ChPreisgruppe4";
            this.ChPreisgruppe4.Size = new System.Drawing.Size(110, 19);
            this.ChPreisgruppe4.TabIndex = 8;
            this.ChPreisgruppe4.Values.Text = "Preisgruppe 4";
            this.ChPreisgruppe4.Checked = true;
            // 
            // PreisgruppeProzent4
            // 
            this.PreisgruppeProzent4.Format = IxvoTia.Wo5.GUITools.FormatTyp.Percent;
            this.PreisgruppeProzent4.Location = new System.Drawing.Point(140, 151);
            this.PreisgruppeProzent4.Name = "PreisgruppeProzent4";
            this.PreisgruppeProzent4.Size = new System.Drawing.Size(100, 20);
            this.PreisgruppeProzent4.TabIndex = 9;
            this.PreisgruppeProzent4.MarkTextOnEnter = true;
            this.PreisgruppeProzent4.TabOnEnterKey = true;
            // 
            // ChPreisgruppe5
            // 
            this.ChPreisgruppe5.Location = new System.Drawing.Point(21, 178);
            this.ChPreisgruppe5.Name = "ChPreisgruppe5";
            this.ChPreisgruppe5.Size = new System.Drawing.Size(110, 19);
            this.ChPreisgruppe5.TabIndex = 10;
            this.ChPreisgruppe5.Values.Text = "Preisgruppe 5";
            this.ChPreisgruppe5.Checked = true;
            // 
            // PreisgruppeProzent5
            // 
            this.PreisgruppeProzent5.Format = IxvoTia.Wo5.GUITools.FormatTyp.Percent;
            this.PreisgruppeProzent5.Location = new System.Drawing.Point(140, 177);
            this.PreisgruppeProzent5.Name = "PreisgruppeProzent5";
            this.PreisgruppeProzent5.Size = new System.Drawing.Size(100, 20);
            this.PreisgruppeProzent5.TabIndex = 11;
            this.PreisgruppeProzent5.MarkTextOnEnter = true;
            this.PreisgruppeProzent5.TabOnEnterKey = true;
            // 
            // ChFehlendePreisgruppen
            // 
            this.ChFehlendePreisgruppen.Location = new System.Drawing.Point(21, 214);
            this.ChFehlendePreisgruppen.Name = "ChFehlendePreisgruppen";
            this.ChFehlendePreisgruppen.Size = new System.Drawing.Size(260, 19);
            this.ChFehlendePreisgruppen.TabIndex = 12;
            this.ChFehlendePreisgruppen.Values.Text = "fehlende Preisgruppen erzeugen";
            // 
            // lblRundung
            // 
            this.lblRundung.Location = new System.Drawing.Point(21, 244);
            this.lblRundung.Name = "lblRundung";
            this.lblRundung.Size = new System.Drawing.Size(80, 19);
            this.lblRundung.TabIndex = 13;
            this.lblRundung.Text = "Rundung:";
            this.lblRundung.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // CbxRundung
            // 
            this.CbxRundung.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.CbxRundung.Location = new System.Drawing.Point(100, 244);
            this.CbxRundung.Name = "CbxRundung";
            this.CbxRundung.Size = new System.Drawing.Size(180, 21);
            this.CbxRundung.TabIndex = 14;
            // 
            // PnlRundung
            // 
            this.PnlRundung.Controls.Add(this.RbRundungAufNetto);
            this.PnlRundung.Controls.Add(this.RbRundungAufBrutto);
            this.PnlRundung.Location = new System.Drawing.Point(21, 272);
            this.PnlRundung.Name = "PnlRundung";
            this.PnlRundung.Size = new System.Drawing.Size(260, 46);
            this.PnlRundung.TabIndex = 15;
            // 
            // RbRundungAufNetto
            // 
            this.RbRundungAufNetto.Location = new System.Drawing.Point(4, 2);
            this.RbRundungAufNetto.Name = "RbRundungAufNetto";
            this.RbRundungAufNetto.Size = new System.Drawing.Size(240, 19);
            this.RbRundungAufNetto.TabIndex = 0;
            this.RbRundungAufNetto.Values.Text = "Rundung auf Netto anwenden";
            // 
            // RbRundungAufBrutto
            // 
            this.RbRundungAufBrutto.Location = new System.Drawing.Point(4, 24);
            this.RbRundungAufBrutto.Name = "RbRundungAufBrutto";
            this.RbRundungAufBrutto.Size = new System.Drawing.Size(240, 19);
            this.RbRundungAufBrutto.TabIndex = 1;
            this.RbRundungAufBrutto.Values.Text = "Rundung auf Brutto anwenden";
            // 
            // BtnOk
            // 
            this.BtnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.BtnOk.Location = new System.Drawing.Point(684, 12);
            this.BtnOk.Name = "BtnOk";
            this.BtnOk.Size = new System.Drawing.Size(90, 28);
            this.BtnOk.TabIndex = 4;
            this.BtnOk.Values.Text = "OK";
            // 
            // BtnCancel
            // 
            this.BtnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.BtnCancel.Location = new System.Drawing.Point(684, 46);
            this.BtnCancel.Name = "BtnCancel";
            this.BtnCancel.Size = new System.Drawing.Size(90, 28);
            this.BtnCancel.TabIndex = 5;
            this.BtnCancel.Values.Text = "Abbrechen";
            // 
            // ArtikelBatchAenderung
            // 
            this.AcceptButton = this.BtnOk;
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.CancelButton = this.BtnCancel;
            this.ClientSize = new System.Drawing.Size(786, 415);
            this.Controls.Add(this.GrpMatchcode);
            this.Controls.Add(this.GrpBestand);
            this.Controls.Add(this.GrpPreise);
            this.Controls.Add(this.GrpPreisGruppen);
            this.Controls.Add(this.BtnCancel);
            this.Controls.Add(this.BtnOk);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ArtikelBatchAenderung";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Gemeinsame Einstellungen ändern";
            this.GrpMatchcode.ResumeLayout(false);
            this.GrpMatchcode.PerformLayout();
            this.GrpBestand.ResumeLayout(false);
            this.GrpBestand.PerformLayout();
            this.GrpPreise.ResumeLayout(false);
            this.GrpPreise.PerformLayout();
            this.PnlPreisBasis.ResumeLayout(false);
            this.PnlPreisBasis.PerformLayout();
            this.PnlPreisArt.ResumeLayout(false);
            this.PnlPreisArt.PerformLayout();
            this.GrpPreisGruppen.ResumeLayout(false);
            this.GrpPreisGruppen.PerformLayout();
            this.PnlRundung.ResumeLayout(false);
            this.PnlRundung.PerformLayout();
            this.ResumeLayout(false);

        }
    }

    #endregion

}
