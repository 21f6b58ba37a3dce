/*
 * Builds a modal dialog that lists the price groups in a drop-down list and offers a net or gross
 * choice. The caller reads the public controls after the dialog closes, and closing with OK is
 * refused until a group is selected.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;

using IxvoTia.OfficeKit.DataBase.DataTableTyping;
using IxvoTia.OfficeKit.Krypton.Toolkit;
using IxvoTia.OfficeKit.Shared;
using IxvoTia.Wo5.GUITools;

namespace IxvoTia.Wo5.Artikel {

    #region ArtikelListChoices

    /// <summary>
    /// Asks before a price list or label print which price group is printed and whether its net
    /// or gross prices are used (ArtikelVerwaltung.PerformPrintJob reads RbNetto and the group id
    /// in CbxPreisgruppe.SelectedValue).
    /// </summary>
    internal sealed class ArtikelListChoices : KryptonForm {
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// These controls are public so the caller can read the choices directly after the dialog
        /// closes.
        /// </summary>
        public GroupBox GrpPreisgruppe;
        public OKCombobox CbxPreisgruppe;
        public GroupBox GrpPreise;
        public OKRadioButton RbNetto;
        public OKRadioButton RbBrutto;
        private OKButton BtnCancel;
        private OKButton BtnOk;

        public ArtikelListChoices()
            : base() {
            SuspendLayout();
            this.InitializeComponent();
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            ResumeLayout(false);

            // The groups and their names come from the price group table; the first group is
            // preselected and net prices are the default.
            List<KeyValuePair<int, string>> groups = new List<KeyValuePair<int, string>>();
            // Every value of the price group enum is requested. If null comes back, the list stays
            // empty, and OK can then never succeed.
            DataRow[] rows = ArtikelDiskretCalculator.GetPreisGruppenInfos((TArtikelPreisGruppe_FixedChoice.ID[])Enum.GetValues(typeof(TArtikelPreisGruppe_FixedChoice.ID)), null);
            if (rows != null) {
                foreach (DataRow row in rows) {
                    DataColumn name = DataColumnParser.FindColumn("Bezeichnung", row.Table);
                    // Column 0 holds the group id. Without a Bezeichnung column, the id is also
                    // shown as the text.
                    groups.Add(new KeyValuePair<int, string>(Convert.ToInt32(row[0]), name != null ? Convert.ToString(row[name]) : Convert.ToString(row[0])));
                }
            }
            // The list holds KeyValuePair items, so the text comes from Value and SelectedValue
            // returns the int Key.
            this.CbxPreisgruppe.DisplayMember = "Value";
            this.CbxPreisgruppe.ValueMember = "Key";
            this.CbxPreisgruppe.DataSource = groups;

            this.RbNetto.Checked = true;
        }

        protected override void OnClosing(System.ComponentModel.CancelEventArgs e) {
            // Without a group the print cannot pick its prices, so OK needs one.
            if (this.DialogResult == DialogResult.OK && !(this.CbxPreisgruppe.SelectedValue is int)) {
                MessageBox.Show("Bitte wählen Sie eine Preisgruppe aus.", "WinOffice pro 5.3", MessageBoxButtons.OK, MessageBoxIcon.Information);
                e.Cancel = true;
            }
            base.OnClosing(e);
        }

        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// BtnOk carries DialogResult.OK, and it is also the AcceptButton, so both a click and
        /// Enter lead to the check in OnClosing.
        /// </summary>
        private void InitializeComponent() {
            this.GrpPreisgruppe = new System.Windows.Forms.GroupBox();
            this.CbxPreisgruppe = new IxvoTia.Wo5.GUITools.OKCombobox();
            this.GrpPreise = new System.Windows.Forms.GroupBox();
            this.RbNetto = new IxvoTia.Wo5.GUITools.OKRadioButton();
            this.RbBrutto = new IxvoTia.Wo5.GUITools.OKRadioButton();
            this.BtnCancel = new IxvoTia.Wo5.GUITools.OKButton();
            this.BtnOk = new IxvoTia.Wo5.GUITools.OKButton();
            this.GrpPreisgruppe.SuspendLayout();
            this.GrpPreise.SuspendLayout();
            this.SuspendLayout();
            // 
            // GrpPreisgruppe
            // 
            this.GrpPreisgruppe.Controls.Add(this.CbxPreisgruppe);
            this.GrpPreisgruppe.Location = new System.Drawing.Point(12, 12);
            this.GrpPreisgruppe.Name = "GrpPreisgruppe";
            this.GrpPreisgruppe.Size = new System.Drawing.Size(248, 62);
            this.GrpPreisgruppe.TabIndex = 0;
            this.GrpPreisgruppe.TabStop = false;
            this.GrpPreisgruppe.Text = "1. Preisgruppe";
            // 
            // CbxPreisgruppe
            // 
            this.CbxPreisgruppe.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.CbxPreisgruppe.Location = new System.Drawing.Point(31, 27);
            this.CbxPreisgruppe.Name = "CbxPreisgruppe";
            this.CbxPreisgruppe.Size = new System.Drawing.Size(190, 21);
            this.CbxPreisgruppe.TabIndex = 0;
            // 
            // GrpPreise
            // 
            this.GrpPreise.Controls.Add(this.RbNetto);
            this.GrpPreise.Controls.Add(this.RbBrutto);
            this.GrpPreise.Location = new System.Drawing.Point(12, 80);
            this.GrpPreise.Name = "GrpPreise";
            this.GrpPreise.Size = new System.Drawing.Size(248, 80);
            this.GrpPreise.TabIndex = 1;
            this.GrpPreise.TabStop = false;
            this.GrpPreise.Text = "2. Preise";
            // 
            // RbNetto
            // 
            this.RbNetto.Location = new System.Drawing.Point(31, 24);
            this.RbNetto.Name = "RbNetto";
            this.RbNetto.Size = new System.Drawing.Size(150, 19);
            this.RbNetto.TabIndex = 0;
            this.RbNetto.Values.Text = "Nettopreise";
            // 
            // RbBrutto
            // 
            this.RbBrutto.Location = new System.Drawing.Point(31, 48);
            this.RbBrutto.Name = "RbBrutto";
            this.RbBrutto.Size = new System.Drawing.Size(150, 19);
            this.RbBrutto.TabIndex = 1;
            this.RbBrutto.Values.Text = "Bruttopreise";
            // 
            // BtnOk
            // 
            this.BtnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.BtnOk.Location = new System.Drawing.Point(272, 12);
            this.BtnOk.Name = "BtnOk";
            this.BtnOk.Size = new System.Drawing.Size(90, 28);
            this.BtnOk.TabIndex = 2;
            this.BtnOk.Values.Text = "OK";
            // 
            // BtnCancel
            // 
            this.BtnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.BtnCancel.Location = new System.Drawing.Point(272, 46);
            this.BtnCancel.Name = "BtnCancel";
            this.BtnCancel.Size = new System.Drawing.Size(90, 28);
            this.BtnCancel.TabIndex = 3;
            this.BtnCancel.Values.Text = "Abbrechen";
            // 
            // ArtikelListChoices
            // 
            this.AcceptButton = this.BtnOk;
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.CancelButton = this.BtnCancel;
            this.ClientSize = new System.Drawing.Size(374, 172);
            this.Controls.Add(this.GrpPreisgruppe);
            this.Controls.Add(this.GrpPreise);
            this.Controls.Add(this.BtnCancel);
            this.Controls.Add(this.BtnOk);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ArtikelListChoices";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Preisliste";
            this.GrpPreisgruppe.ResumeLayout(false);
            this.GrpPreise.ResumeLayout(false);
            this.ResumeLayout(false);

        }
    }

    #endregion

}
