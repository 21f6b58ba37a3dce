/*
 * Dialog that lists the given stock-update entries in a grid, where only the quantity-to-book
 * column can be edited. The buttons set the dialog result to OK or Cancel, and the grid is bound
 * to the entries after the controls are built.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using IxvoTia.OfficeKit.Krypton.Toolkit;
using IxvoTia.Wo5.GUITools;

namespace IxvoTia.Wo5.Vorgang
{
    /// <summary>
    /// Shows the articles of the own order an incoming invoice refers to, with the quantity that
    /// is to be booked into stock. The quantities can be changed here; OK keeps them, any other
    /// answer makes the caller (VorgangEingang.BtnBestandBuchen_Click) zero them.
    /// </summary>
    public sealed class VorgangEingangBestandBuchung : KryptonForm
    {
        private Label LblInfo;
        private DataGridView DGVArtikel;
        private OKButton BtnOk;
        private OKButton BtnCancel;

        public VorgangEingangBestandBuchung(ArtikelBestandUpdateInfo[] BestandUpdateInfos)
        {
            // Layout stays suspended until the designer setup and DPI scaling are both in place.
            SuspendLayout();
            InitializeComponent();
            AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            AutoScaleMode = AutoScaleMode.Dpi;
            ResumeLayout(false);

            // A null array is replaced by an empty one, so the grid then shows no rows.
            DGVArtikel.DataSource = new BindingList<ArtikelBestandUpdateInfo>(BestandUpdateInfos ?? new ArtikelBestandUpdateInfo[0]);
        }

        private void InitializeComponent()
        {
            this.LblInfo = new Label();
            this.DGVArtikel = new DataGridView();
            this.BtnOk = new OKButton();
            this.BtnCancel = new OKButton();
            ((ISupportInitialize)this.DGVArtikel).BeginInit();
            this.SuspendLayout();
            // 
            // LblInfo
            // 
            this.LblInfo.AutoSize = true;
            this.LblInfo.Location = new System.Drawing.Point(12, 9);
            this.LblInfo.Name = "LblInfo";
            this.LblInfo.Text = "Folgende Mengen werden dem Artikelbestand gutgeschrieben:";
            // 
            // DGVArtikel
            // 
            this.DGVArtikel.AllowUserToAddRows = false;
            this.DGVArtikel.AllowUserToDeleteRows = false;
            this.DGVArtikel.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.DGVArtikel.AutoGenerateColumns = false;
            this.DGVArtikel.Location = new System.Drawing.Point(12, 30);
            this.DGVArtikel.Name = "DGVArtikel";
            this.DGVArtikel.RowHeadersVisible = false;
            this.DGVArtikel.Size = new System.Drawing.Size(560, 280);
            this.DGVArtikel.Columns.Add(NewColumn("Position", "Pos.", true));
            this.DGVArtikel.Columns.Add(NewColumn("ArtikelNummer", "Artikel-Nr.", true));
            this.DGVArtikel.Columns.Add(NewColumn("Bezeichnung", "Bezeichnung", true));
            this.DGVArtikel.Columns.Add(NewColumn("Menge", "Menge", true));
            this.DGVArtikel.Columns.Add(NewColumn("MengeBuchen", "Menge buchen", false));
            // 
            // BtnOk
            // 
            this.BtnOk.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.BtnOk.DialogResult = DialogResult.OK;
            this.BtnOk.Location = new System.Drawing.Point(386, 320);
            this.BtnOk.Name = "BtnOk";
            this.BtnOk.Size = new System.Drawing.Size(90, 25);
            this.BtnOk.Text = "Buchen";
            // 
            // BtnCancel
            // 
            this.BtnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.BtnCancel.DialogResult = DialogResult.Cancel;
            this.BtnCancel.Location = new System.Drawing.Point(482, 320);
            this.BtnCancel.Name = "BtnCancel";
            this.BtnCancel.Size = new System.Drawing.Size(90, 25);
            this.BtnCancel.Text = "Abbrechen";
            // 
            // VorgangEingangBestandBuchung
            // 
            this.AcceptButton = this.BtnOk;
            this.CancelButton = this.BtnCancel;
            this.ClientSize = new System.Drawing.Size(584, 357);
            this.Controls.Add(this.LblInfo);
            this.Controls.Add(this.DGVArtikel);
            this.Controls.Add(this.BtnOk);
            this.Controls.Add(this.BtnCancel);
            this.FormBorderStyle = FormBorderStyle.Sizable;
            this.MinimizeBox = false;
            this.Name = "VorgangEingangBestandBuchung";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Artikelbestand buchen";
            ((ISupportInitialize)this.DGVArtikel).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// Columns are matched to properties by name, so each Property argument must be a property
        /// of the bound type; both the column name and the data property use it.
        /// </summary>
        private static DataGridViewTextBoxColumn NewColumn(string Property, string Header, bool ReadOnly)
        {
            return new DataGridViewTextBoxColumn
            {
                DataPropertyName = Property,
                HeaderText = Header,
                Name = Property,
                ReadOnly = ReadOnly,
                AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells
            };
        }
    }
}
