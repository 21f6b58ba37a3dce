/*
 * Declares two private enums on ArtikelVerwaltung, one for print calls and one for batch context
 * menu entries, plus FreitextBatchAenderung, a dialog that picks batch changes for selected free
 * texts. The dialog offers two options: converting free texts into articles, and changing stock,
 * either set to a value (Auf) or changed by an amount (Um). The constructor sets the initial radio
 * state, then attaches handlers and runs update_GUI once. From then on, update_GUI keeps the stock
 * controls' enabled states consistent. OnClosing asks for confirmation only when the dialog closes
 * with OK. The option controls are public fields, so their values can be read from outside the
 * form after it closes.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;


using IxvoTia.OfficeKit;

using IxvoTia.OfficeKit.Data.Conditions;
using IxvoTia.OfficeKit.Data.Conditions.Compare;

using IxvoTia.OfficeKit.Krypton.Navigator;
using IxvoTia.OfficeKit.Krypton.Toolkit;

using IxvoTia.OfficeKit.DataBase;
using IxvoTia.OfficeKit.DataBase.DataTableTyping;
using IxvoTia.OfficeKit.GUIBase;
using IxvoTia.OfficeKit.GUIBase.BaseForms;


using IxvoTia.OfficeKit.Business;


using IxvoTia.Wo5.Constants;
using IxvoTia.RegularExpression;
using IxvoTia.Wo5.GUITools;

using System.Data.SqlClient;
using System.Reflection;
using IxvoTia.OfficeKit.Plugins;


namespace IxvoTia.Wo5.Artikel {
    /// <summary>
    /// Module to add, edit and delete articles; includes assortments, composite articles, free texts, prints, and batch processing.
    /// </summary>
    public sealed partial class ArtikelVerwaltung : Wo5MasterDetailFiltered {

        #region Printing

        /// <summary>
        /// Values start at 1, so the print calls run from 1 to 19 and 0 is never one of them.
        /// </summary>
        private enum Local_CallType_Print {
            Print_Main_List = 1,
            Print_Main_ListAsPDF,
            Print_Main_ListAsEXCEL,

            /// <summary>
            /// Each report has three variants in the order list, PDF, Excel, numbered in sequence.
            /// These three are 4, 5 and 6, and the groups below continue with 7 to 9, 10 to 12 and
            /// 13 to 15.
            /// </summary>
            Print_Main_ArtikelAllePreise_List,
            Print_Main_ArtikelAllePreise_ListAsPDF,
            Print_Main_ArtikelAllePreise_ListAsExcel,

            Print_Main_Preis_List,
            Print_Main_Preis_ListAsPDF,
            Print_Main_Preis_ListAsEXCEL,

            Print_Main_Artikel_List,
            Print_Main_Artikel_ListAsPDF,
            Print_Main_Artikel_ListAsEXCEL,

            Print_Main_Bestand_List,
            Print_Main_Bestand_ListAsPDF,
            Print_Main_Bestand_ListAsEXCEL,

            /// <summary>
            /// The detail-grid variants are 16, 17 and 18.
            /// </summary>
            Print_Detail_List,
            Print_Detail_ListAsPDF,
            Print_Detail_ListAsEXCEL,

            /// <summary>
            /// Label printing has a single entry and is the last value, 19.
            /// </summary>
            Print_Main_Etiketten,
        }

        #endregion

        #region Toolkit

        /// <summary>
        /// Values start at 0, unlike the print calls.
        /// </summary>
        private enum Local_ContextMenuIdentifiers {
            ArtikelBatch = 0,
            /// <summary>
            /// These follow on from 0, so ArtikelBatch_Preis is 1 and ArtikelBatch_Bestand is 2.
            /// </summary>
            ArtikelBatch_Preis,
            ArtikelBatch_Bestand,
        }
               
        #endregion

        
    }
    
    #region FreitextBatchAenderung

    /// <summary>
    /// Shown as a fixed-size dialog centred on its parent. BtnOk and BtnCancel set DialogResult,
    /// and AcceptButton and CancelButton map Enter and Escape to them.
    /// </summary>
    public class FreitextBatchAenderung : KryptonForm {
        private System.ComponentModel.IContainer components;

        public GroupBox GrpBestand;
        public OKRadioButton RbBestandUm;
        public OKRadioButton RbBestandAuf;
        /// <summary>
        /// BestandDiff holds the amount for the Um mode, labelled "verändern.". Bestand below holds
        /// the value for the Auf mode, labelled "setzen.". Only one of them is enabled at a time.
        /// </summary>
        public OKNumericUpDown BestandDiff;
        public OKCheckBox ChBestand;
        public OKNumericUpDown Bestand;
        private OKButton BtnCancel;
        private OKButton BtnOk;
        private Label lblBestandUmInfo;
        private Label lblBestandAufInfo;
        public GroupBox GrpTyp;
        
        public OKCheckBox ChTypToArtikel;

        public FreitextBatchAenderung()
            : base() {
            SuspendLayout();
            this.InitializeComponent();
            // Repeats the 96 DPI base scaling already set in InitializeComponent, so the layout
            // scales with the screen DPI.
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            ResumeLayout(false);

            // This is set before the handlers are attached, so no update runs yet. Auf starts
            // selected, which enables Bestand and disables BestandDiff.
            this.RbBestandAuf.Checked = true;
            this.BestandDiff.Enabled = false;

            // Only RbBestandAuf is hooked. Switching to Um is seen only when RbBestandAuf becomes
            // unchecked and raises this event.
            this.RbBestandAuf.CheckedChanged += new EventHandler(update_GUI);
            this.ChTypToArtikel.CheckedChanged += new EventHandler(update_GUI);
            // ChBestand is the master switch for the stock group. Toggling it enables or disables
            // every stock control through update_GUI.
            this.ChBestand.CheckedChanged += new EventHandler(update_GUI);
            // The handlers were attached after the initial values were set, so the enabled states
            // are applied once here by hand.
            update_GUI(null, EventArgs.Empty);
        }

        /// <summary>
        /// Bestand (set to a value) and BestandDiff (change by an amount) are never enabled
        /// together. Both are disabled while ChBestand is unchecked.
        /// </summary>
        private void update_GUI(object sender, EventArgs e) {
            // Layout is suspended while several Enabled flags change, so only one layout pass
            // follows. The finally block resumes layout even if a step throws.
            this.SuspendLayout();
            try {

                // The radio buttons and their info labels follow ChBestand directly, whichever
                // mode is selected.
                this.RbBestandAuf.Enabled = this.ChBestand.Checked;
                this.RbBestandUm.Enabled = this.ChBestand.Checked;
                this.lblBestandAufInfo.Enabled = this.ChBestand.Checked;
                this.lblBestandUmInfo.Enabled = this.ChBestand.Checked;

                if (this.ChBestand.Checked == false) {
                    this.Bestand.Enabled = false;
                    this.BestandDiff.Enabled = false;
                } else {
                    // With ChBestand checked and Auf selected, Bestand is enabled and BestandDiff
                    // disabled. With Um selected, the two are swapped.
                    this.Bestand.Enabled = this.RbBestandAuf.Checked;
                    this.BestandDiff.Enabled = !this.RbBestandAuf.Checked;
                }

            } finally {
                this.ResumeLayout();
            }

        }       

        protected override void OnClosing(CancelEventArgs e) {
            // Confirmation runs only for OK. Cancel or the close box closes without asking.
            if (this.DialogResult == DialogResult.OK) {
                StringBuilder sb = new StringBuilder();
                sb.Append("Folgende Punkte wurden ausgewählt:");
                sb.Append(Environment.NewLine);
                sb.Append(Environment.NewLine);

                // bMinOneCheck records whether at least one change was chosen. It decides between
                // the "nothing chosen" prompt and the summary prompt.
                bool bMinOneCheck = false;

                // Each chosen change adds one summary line, so checking both options lists two
                // "->" entries.
                if (this.ChTypToArtikel.Checked) {
                    sb.AppendLine("-> Typ-Änderungen.");
                    bMinOneCheck = true;
                }
                if (this.ChBestand.Checked) {
                    sb.AppendLine("-> Bestands-Änderungen.");
                    bMinOneCheck = true;
                }

                // With nothing selected, Yes still closes but turns the result into Cancel, so the
                // caller applies nothing. No keeps the dialog open.
                if (!bMinOneCheck) {
                    if (MessageBox.Show("Sie haben keine Änderungen ausgewählt." + Environment.NewLine + Environment.NewLine +

                        "Wollen Sie das Fenster trotzdem schließen?", "WinOffice pro 5.3",
                        MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == DialogResult.Yes) {

                        this.DialogResult = DialogResult.Cancel;
                        e.Cancel = false;

                    } else {
                        e.Cancel = true;
                    }

                } else {
                    // AppendLine of a NewLine writes two line breaks, leaving a blank line between
                    // the list and the question.
                    sb.AppendLine(Environment.NewLine);
                    sb.AppendLine("Wollen Sie die Änderungen jetzt auf die ausgewählten Freitexte anwenden?");
                    // Cancel here keeps the dialog open with its choices rather than closing it.
                    if (MessageBox.Show(sb.ToString(), "WinOffice pro 5.3", MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.Cancel) {
                        e.Cancel = true;
                    }
                }
            }
            
            // This is called after e.Cancel is decided, so Closing handlers see the final
            // decision.
            base.OnClosing(e);
        }

        private void FreitextBatchAenderung_Load(object sender, EventArgs e) {

        }

        /// <summary>
        /// The components container is disposed only when disposing is true. The base class then
        /// releases the form itself.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Both amount fields accept -100000.00 to 100000.00 with two decimals. The int[] with sign
        /// bit -2147483648 encodes the negative minimum.
        /// </summary>
        private void InitializeComponent() {
            this.BtnCancel = new IxvoTia.Wo5.GUITools.OKButton();
            this.BtnOk = new IxvoTia.Wo5.GUITools.OKButton();
            this.GrpBestand = new System.Windows.Forms.GroupBox();
            this.lblBestandUmInfo = new System.Windows.Forms.Label();
            this.RbBestandUm = new IxvoTia.Wo5.GUITools.OKRadioButton();
            this.RbBestandAuf = new IxvoTia.Wo5.GUITools.OKRadioButton();
            this.BestandDiff = new IxvoTia.Wo5.GUITools.OKNumericUpDown();
            this.ChBestand = new IxvoTia.Wo5.GUITools.OKCheckBox();
            this.lblBestandAufInfo = new System.Windows.Forms.Label();
            this.Bestand = new IxvoTia.Wo5.GUITools.OKNumericUpDown();
            this.GrpTyp = new System.Windows.Forms.GroupBox();
            this.ChTypToArtikel = new IxvoTia.Wo5.GUITools.OKCheckBox();
            this.GrpBestand.SuspendLayout();
            this.GrpTyp.SuspendLayout();
            this.SuspendLayout();
            // 
            // BtnCancel
            // 
            this.BtnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.BtnCancel.Location = new System.Drawing.Point(372, 46);
            this.BtnCancel.Name = "BtnCancel";
            this.BtnCancel.Size = new System.Drawing.Size(90, 28);
            this.BtnCancel.TabIndex = 3;
            this.BtnCancel.Values.Text = "Abbrechen";
            // 
            // BtnOk
            // 
            this.BtnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.BtnOk.Location = new System.Drawing.Point(372, 12);
            this.BtnOk.Name = "BtnOk";
            this.BtnOk.Size = new System.Drawing.Size(90, 28);
            this.BtnOk.TabIndex = 2;
            this.BtnOk.Values.Text = "OK";
            // 
            // GrpBestand
            // 
            this.GrpBestand.Controls.Add(this.lblBestandUmInfo);
            this.GrpBestand.Controls.Add(this.RbBestandUm);
            this.GrpBestand.Controls.Add(this.RbBestandAuf);
            this.GrpBestand.Controls.Add(this.BestandDiff);
            this.GrpBestand.Controls.Add(this.ChBestand);
            this.GrpBestand.Controls.Add(this.lblBestandAufInfo);
            this.GrpBestand.Controls.Add(this.Bestand);
            this.GrpBestand.Location = new System.Drawing.Point(12, 80);
            this.GrpBestand.Name = "GrpBestand";
            this.GrpBestand.Size = new System.Drawing.Size(348, 127);
            this.GrpBestand.TabIndex = 1;
            this.GrpBestand.TabStop = false;
            this.GrpBestand.Text = "2. Bestand";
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
            // RbBestandUm
            // 
            this.RbBestandUm.Location = new System.Drawing.Point(44, 88);
            this.RbBestandUm.Name = "RbBestandUm";
            this.RbBestandUm.Size = new System.Drawing.Size(40, 19);
            this.RbBestandUm.TabIndex = 5;
            this.RbBestandUm.Values.Text = "Um";
            // 
            // RbBestandAuf
            // 
            this.RbBestandAuf.Location = new System.Drawing.Point(44, 64);
            this.RbBestandAuf.Name = "RbBestandAuf";
            this.RbBestandAuf.Size = new System.Drawing.Size(39, 19);
            this.RbBestandAuf.TabIndex = 4;
            this.RbBestandAuf.Values.Text = "Auf";
            // 
            // BestandDiff
            // 
            this.BestandDiff.AlwaysActive = false;
            this.BestandDiff.DecimalPlaces = 2;
            this.BestandDiff.Location = new System.Drawing.Point(121, 86);
            this.BestandDiff.MarkTextOnEnter = true;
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
            this.BestandDiff.MinimumSize = new System.Drawing.Size(0, 20);
            this.BestandDiff.Name = "BestandDiff";
            this.BestandDiff.ProvidedInfo = "";
            this.BestandDiff.Size = new System.Drawing.Size(116, 21);
            this.BestandDiff.TabIndex = 1;
            this.BestandDiff.TabOnEnterKey = true;
            this.BestandDiff.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.BestandDiff.ThousandsSeparator = true;
            this.BestandDiff.UpDownAlign = System.Windows.Forms.LeftRightAlignment.Left;
            // 
            // ChBestand
            // 
            this.ChBestand.Location = new System.Drawing.Point(31, 31);
            this.ChBestand.Name = "ChBestand";
            this.ChBestand.Size = new System.Drawing.Size(189, 19);
            this.ChBestand.TabIndex = 0;
            this.ChBestand.Values.Text = "Bestands-Änderungen anwenden";
            // 
            // lblBestandAufInfo
            // 
            this.lblBestandAufInfo.Location = new System.Drawing.Point(243, 59);
            this.lblBestandAufInfo.Name = "lblBestandAufInfo";
            this.lblBestandAufInfo.Size = new System.Drawing.Size(58, 19);
            this.lblBestandAufInfo.TabIndex = 2;
            this.lblBestandAufInfo.Text = "setzen.";
            this.lblBestandAufInfo.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // Bestand
            // 
            this.Bestand.AlwaysActive = false;
            this.Bestand.DecimalPlaces = 2;
            this.Bestand.Location = new System.Drawing.Point(121, 60);
            this.Bestand.MarkTextOnEnter = true;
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
            this.Bestand.MinimumSize = new System.Drawing.Size(0, 20);
            this.Bestand.Name = "Bestand";
            this.Bestand.ProvidedInfo = "";
            this.Bestand.Size = new System.Drawing.Size(116, 21);
            this.Bestand.TabIndex = 0;
            this.Bestand.TabOnEnterKey = true;
            this.Bestand.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.Bestand.ThousandsSeparator = true;
            this.Bestand.UpDownAlign = System.Windows.Forms.LeftRightAlignment.Left;
            // 
            // GrpTyp
            // 
            this.GrpTyp.Controls.Add(this.ChTypToArtikel);
            this.GrpTyp.Location = new System.Drawing.Point(12, 12);
            this.GrpTyp.Name = "GrpTyp";
            this.GrpTyp.Size = new System.Drawing.Size(348, 62);
            this.GrpTyp.TabIndex = 0;
            this.GrpTyp.TabStop = false;
            this.GrpTyp.Text = "1. Freitext in Artikel umwandeln";
            // 
            // ChTypToArtikel
            // 
            this.ChTypToArtikel.Location = new System.Drawing.Point(31, 31);
            this.ChTypToArtikel.Name = "ChTypToArtikel";
            this.ChTypToArtikel.Size = new System.Drawing.Size(175, 19);
            this.ChTypToArtikel.TabIndex = 0;
            this.ChTypToArtikel.Values.Text = "Freitexte in Artikel umwandeln";
            // 
            // FreitextBatchAenderung
            // 
            this.AcceptButton = this.BtnOk;
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.CancelButton = this.BtnCancel;
            this.ClientSize = new System.Drawing.Size(474, 224);
            this.Controls.Add(this.GrpTyp);
            this.Controls.Add(this.GrpBestand);
            this.Controls.Add(this.BtnCancel);
            this.Controls.Add(this.BtnOk);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FreitextBatchAenderung";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Gemeinsame Einstellungen ändern";
            this.Load += new System.EventHandler(this.FreitextBatchAenderung_Load);
            this.GrpBestand.ResumeLayout(false);
            this.GrpBestand.PerformLayout();
            this.GrpTyp.ResumeLayout(false);
            this.GrpTyp.PerformLayout();
            this.ResumeLayout(false);

        }
    }

    #endregion

}
