using System;
using System.Data;
using System.Windows.Forms;
using IxvoTia.OfficeKit.Data;
using IxvoTia.OfficeKit.DataBase.DataTableTyping;
using IxvoTia.OfficeKit.GUIBase.BaseForms;
using IxvoTia.OfficeKit.Plugin;
using IxvoTia.OfficeKit.Plugin.Communication;
using IxvoTia.OfficeKit.Shared;
using IxvoTia.Wo5.GUITools;

namespace IxvoTia.Wo5.Artikel
{
	/// <summary>
	/// Editor of one article combination (a TArtikel of the type ArtikelAuswahlKopf with its articles TArtikelSetDetail, which a
	/// document takes into its positions), as the article list and the article search of the article grid (019
	/// ArtikelGridHelper) open it: new (callback only), copy (key and callback), edit (key only). An article is added by its
	/// number in a new line; the line takes the article's description, unit, VAT rate and the prices of price group 1.
	/// </summary>
	[GUIPlugin("KIT", "ArtikelKombinationDiskret", "NeuVonTemplate+Artikelkombination", "Artikelkombination", "Neu", "Erstellen Sie eine neue Artikelkombination.", "#A10038")]
	[GUIPlugin("KIT", "ArtikelKombinationDiskret", "NeuAlsKopie+Artikelkombination", "Artikelkombination", "Neu als Kopie", "Erstellen Sie eine neue Artikelkombination als Kopie einer bestehenden.", "#A10038")]
	[GUIPlugin("KIT", "ArtikelKombinationDiskret", "Bearbeiten+Artikelkombination", "Artikelkombination", "bearbeiten", "Bearbeiten Sie diese Artikelkombination.", "#A10038")]
	public sealed partial class ArtikelKombinationDiskret : Wo5MaskOnlyInputWindow
	{
		private const string FieldName_Nummer = "Nummer";
		private const string FieldName_Bezeichnung = "Bezeichnung";
		private const string FieldName_ArtikelTyp = "ArtikelTyp_FixedChoiceID";
		private const string FieldName_TouchDate = "TouchDate";

		private const string SqlArtikel = "SELECT TArtikel.ArtikelID, TArtikel.Bezeichnung, TArtikelEinheit_FixedChoice.Bezeichnung AS Einheit, TArtikelMWSt_FixedChoice.Wert AS MWSt, TArtikelPreisVK.Netto, TArtikelPreisVK.Brutto "
			+ "FROM ((TArtikel LEFT JOIN TArtikelEinheit_FixedChoice ON TArtikel.ArtikelEinheit_FixedChoiceID = TArtikelEinheit_FixedChoice.ArtikelEinheit_FixedChoiceID) "
			+ "LEFT JOIN TArtikelMWSt_FixedChoice ON TArtikel.ArtikelMWSt_FixedChoiceID = TArtikelMWSt_FixedChoice.ArtikelMWSt_FixedChoiceID) "
			+ "LEFT JOIN TArtikelPreisVK ON (TArtikel.ArtikelID = TArtikelPreisVK.ArtikelID AND TArtikelPreisVK.ArtikelPreisGruppe_FixedChoiceID = ?) "
			+ "WHERE TArtikel.Nummer = ? AND TArtikel.ArtikelTyp_FixedChoiceID = ?";

		private System.ComponentModel.IContainer components;
		private OKPanel PanelKopf;
		private Label ArtikelnummerLbl;
		private OKTextbox Artikelnummer;
		private Label BezeichnungLbl;
		private OKTextbox Bezeichnung;
		private OKGrid DGVDetail;
		private OKBindingSource BSMain;
		private OKBindingSource BSDetail;

		// Key of the combination to edit or copy; null for a new one.
		private TypedTableTypedKey<TArtikel, int> CtorID;
		// Receives the key of the saved combination; null when editing.
		private ICallbackMessages<TypedTableTypedKey<TArtikel, int>> NewArtikelID_Callback;

		private DataTable MainTable;
		private DataTable DetailTable;

		public ArtikelKombinationDiskret()
		{
			this.SuspendLayout();
			InitializeComponent();
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = AutoScaleMode.Dpi;
			this.ResumeLayout(false);
		}

		/// <summary>
		/// New combination; the key of the saved combination goes back through the callback.
		/// </summary>
		public ArtikelKombinationDiskret(ICallbackMessages<TypedTableTypedKey<TArtikel, int>> NewArtikelID_Callback)
			: this(null, NewArtikelID_Callback)
		{
		}

		/// <summary>
		/// Edit the combination with this key.
		/// </summary>
		public ArtikelKombinationDiskret(TypedTableTypedKey<TArtikel, int> ExistingID)
			: this(ExistingID, null)
		{
		}

		/// <summary>
		/// New combination as a copy of the one with this key; the key of the saved copy goes back through the callback.
		/// </summary>
		public ArtikelKombinationDiskret(TypedTableTypedKey<TArtikel, int> TemplateID, ICallbackMessages<TypedTableTypedKey<TArtikel, int>> NewArtikelID_Callback)
			: this()
		{
			CtorID = TemplateID;
			this.NewArtikelID_Callback = NewArtikelID_Callback;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		protected override void InitializeNavigation()
		{
			InitializeNavigation(OkPanelButtonBar, new Control[] { OkButtonOK, OkButtonCancel });
			OkButtonOK.TabIndex = 0;
			OkButtonCancel.TabIndex = 1;
		}

		/// <summary>
		/// Loads the combination for the config id: NeuAlsKopie a copy of the stored one, NeuVonTemplate an empty one of
		/// the type ArtikelAuswahlKopf, Bearbeiten the stored one.
		/// </summary>
		protected override void HandleConfigIdPsOnInitialization()
		{
			base.HandleConfigIdPsOnInitialization();

			WorkingDataSetType workingType;
			switch (ConfigIdP)
			{
				case "NeuVonTemplate":
					workingType = WorkingDataSetType.Empty;
					break;
				case "NeuAlsKopie":
					workingType = WorkingDataSetType.Copy;
					break;
				default:
					workingType = WorkingDataSetType.Real;
					break;
			}

			WorkingDataSet = GetWorkingDataSet<TArtikel>(CtorID, workingType);

			MainTable = WorkingDataSet.Tables[0];
			if (workingType == WorkingDataSetType.Empty)
			{
				MainTable.Rows[0][FieldName_ArtikelTyp] = (int)TArtikelTyp_FixedChoice.ID.ArtikelAuswahlKopf;
			}
			BSMain.DataSource = WorkingDataSet;
			BSMain.DataMember = MainTable.TableName;
			Artikelnummer.DataBindings.Add("Text", BSMain, DataColumnParser.FindColumn(FieldName_Nummer, MainTable).ColumnName, false, DataSourceUpdateMode.OnPropertyChanged);
			Bezeichnung.DataBindings.Add("Text", BSMain, DataColumnParser.FindColumn(FieldName_Bezeichnung, MainTable).ColumnName, false, DataSourceUpdateMode.OnPropertyChanged);

			foreach (DataRelation relation in MainTable.ChildRelations)
			{
				if (relation.ChildTable.TableName == new TArtikelSetDetail().Name)
				{
					DetailTable = relation.ChildTable;
					BSDetail.DataSource = BSMain;
					BSDetail.DataMember = relation.RelationName;
					DGVDetail.DataSource = BSDetail;
					DGVDetail.CellValidated += DGVDetail_CellValidated;
					break;
				}
			}
		}

		/// <summary>
		/// The number typed into a line names its article: the line takes the article's key, description, unit, VAT rate and
		/// prices of price group 1.
		/// </summary>
		private void DGVDetail_CellValidated(object sender, DataGridViewCellEventArgs e)
		{
			if (e.RowIndex < 0 || DGVDetail.Columns[e.ColumnIndex].DataPropertyName != DataColumnParser.FindColumn(FieldName_Nummer, DetailTable).ColumnName)
				return;
			DataRowView line = DGVDetail.Rows[e.RowIndex].DataBoundItem as DataRowView;
			if (line == null || line.Row[DataColumnParser.FindColumn(FieldName_Nummer, DetailTable)] is DBNull)
				return;
			var artikel = new DataTable();
			using (IDbAccessHelpers db = DbManager.CreateMainDbAccess("ArtikelKombinationDiskret"))
			{
				db.FillTable(artikel, SqlArtikel, 1, line.Row[DataColumnParser.FindColumn(FieldName_Nummer, DetailTable)], (int)TArtikelTyp_FixedChoice.ID.Artikel);
			}
			if (artikel.Rows.Count == 0)
				return;
			DataRow found = artikel.Rows[0];
			line.Row["ArtikelID"] = found["ArtikelID"];
			foreach (string field in new[] { "Bezeichnung", "Einheit", "MWSt", "Netto", "Brutto" })
				line.Row[DataColumnParser.FindColumn(field, DetailTable)] = found[field];
			// a new line is an article line of the neutral group, shown, one piece, placed after the others
			DataColumn sorting = DataColumnParser.FindColumn("PositionIntern", DetailTable), anzahl = DataColumnParser.FindColumn("Anzahl", DetailTable);
			if (line.Row[sorting] is DBNull)
			{
				int position = 0;
				foreach (DataRow row in DetailTable.Select(null, null, DataViewRowState.CurrentRows))
				{
					int other;
					if (int.TryParse(Convert.ToString(row[sorting]), out other))
						position = Math.Max(position, other);
				}
				line.Row[sorting] = (position + 1).ToString("0000");
				line.Row["VorgangDetailTyp_FixedChoiceID"] = (int)TVorgangDetailTyp_FixedChoice.ID.Artikel;
				line.Row["BerechnungsGruppe_FixedChoiceID"] = (int)TBerechnungsGruppe_FixedChoice.ID.Neutral;
				line.Row[DataColumnParser.FindColumn("Sichtbar", DetailTable)] = true;
			}
			if (line.Row[anzahl] is DBNull)
				line.Row[anzahl] = 1.0;
		}

		/// <summary>
		/// With OK the combination is written; a new combination's key then goes back to the caller.
		/// </summary>
		protected override void OnSaveOnExit(FormClosingEventArgs e)
		{
			DGVDetail.EndEdit();
			BSDetail.EndEdit();
			BSMain.EndEdit();
			base.OnSaveOnExit(e);

			if (!e.Cancel && DialogResult == DialogResult.OK && WorkingDataSet != null && WorkingDataSet.HasChanges())
			{
				e.Cancel = !SaveDataSet();
			}

			if (!e.Cancel)
			{
				if (DialogResult == DialogResult.OK && NewArtikelID_Callback != null && MainTable != null && MainTable.Rows.Count > 0)
				{
					NewArtikelID_Callback.SendMessage(new TypedTableTypedKey<TArtikel, int>((int)MainTable.Rows[0][MainTable.PrimaryKey[0]]));
				}
				if (WorkingDataSet_RefreshService != null)
				{
					WorkingDataSet_RefreshService.Dispose();
				}
			}
		}

		private bool SaveDataSet()
		{
			bool success = false;
			WorkingDataSet_IsInsideUpdate = true;
			ApplyTouchDate(FieldName_TouchDate);
			try
			{
				success = WorkingDataSet_RefreshService != null && WorkingDataSet_RefreshService.UpdateDataSet(WorkingDataSet, null, RefreshType.Acceptable);
			}
			finally
			{
				if (!success)
				{
					GUIHelpers.KonkurrenzSimpleHandling(this);
				}
				IsDirty = !success;
				WorkingDataSet_IsInsideUpdate = false;
			}
			return success;
		}

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.PanelKopf = new IxvoTia.Wo5.GUITools.OKPanel();
			this.ArtikelnummerLbl = new System.Windows.Forms.Label();
			this.Artikelnummer = new IxvoTia.Wo5.GUITools.OKTextbox();
			this.BezeichnungLbl = new System.Windows.Forms.Label();
			this.Bezeichnung = new IxvoTia.Wo5.GUITools.OKTextbox();
			this.DGVDetail = new IxvoTia.Wo5.GUITools.OKGrid();
			this.BSMain = new IxvoTia.Wo5.GUITools.OKBindingSource(this.components);
			this.BSDetail = new IxvoTia.Wo5.GUITools.OKBindingSource(this.components);
			((System.ComponentModel.ISupportInitialize)(this.DGVDetail)).BeginInit();
			this.PanelKopf.SuspendLayout();
			this.SuspendLayout();
			// 
			// PanelKopf
			// 
			this.PanelKopf.Controls.Add(this.ArtikelnummerLbl);
			this.PanelKopf.Controls.Add(this.Artikelnummer);
			this.PanelKopf.Controls.Add(this.BezeichnungLbl);
			this.PanelKopf.Controls.Add(this.Bezeichnung);
			this.PanelKopf.Dock = System.Windows.Forms.DockStyle.Top;
			this.PanelKopf.Name = "PanelKopf";
			this.PanelKopf.Size = new System.Drawing.Size(600, 68);
			// 
			// ArtikelnummerLbl
			// 
			this.ArtikelnummerLbl.AutoSize = true;
			this.ArtikelnummerLbl.Location = new System.Drawing.Point(8, 12);
			this.ArtikelnummerLbl.Name = "ArtikelnummerLbl";
			this.ArtikelnummerLbl.Size = new System.Drawing.Size(90, 19);
			this.ArtikelnummerLbl.Text = "Artikelnummer:";
			// 
			// Artikelnummer
			// 
			this.Artikelnummer.Location = new System.Drawing.Point(110, 8);
			this.Artikelnummer.MaxLength = 50;
			this.Artikelnummer.Name = "Artikelnummer";
			this.Artikelnummer.Size = new System.Drawing.Size(200, 22);
			this.Artikelnummer.TabIndex = 0;
			// 
			// BezeichnungLbl
			// 
			this.BezeichnungLbl.AutoSize = true;
			this.BezeichnungLbl.Location = new System.Drawing.Point(8, 40);
			this.BezeichnungLbl.Name = "BezeichnungLbl";
			this.BezeichnungLbl.Size = new System.Drawing.Size(90, 19);
			this.BezeichnungLbl.Text = "Bezeichnung:";
			// 
			// Bezeichnung
			// 
			this.Bezeichnung.Location = new System.Drawing.Point(110, 36);
			this.Bezeichnung.Name = "Bezeichnung";
			this.Bezeichnung.Size = new System.Drawing.Size(400, 22);
			this.Bezeichnung.TabIndex = 1;
			// 
			// DGVDetail
			// 
			this.DGVDetail.AllowUserToAddRows = true;
			this.DGVDetail.AllowUserToDeleteRows = true;
			this.DGVDetail.Dock = System.Windows.Forms.DockStyle.Fill;
			this.DGVDetail.Name = "DGVDetail";
			this.DGVDetail.TabIndex = 2;
			// 
			// OkPanelContent
			// 
			this.OkPanelContent.Controls.Add(this.DGVDetail);
			this.OkPanelContent.Controls.Add(this.PanelKopf);
			// 
			// ArtikelKombinationDiskret
			// 
			this.ClientSize = new System.Drawing.Size(800, 500);
			this.CreateTabPagesMenu = false;
			this.MaskViewMode = IxvoTia.OfficeKit.GUIBase.BaseForms.Wo5MaskOnlyInputWindow.ViewMode.Panel;
			this.Name = "ArtikelKombinationDiskret";
			this.Text = "Artikelkombination";
			((System.ComponentModel.ISupportInitialize)(this.DGVDetail)).EndInit();
			this.PanelKopf.ResumeLayout(false);
			this.PanelKopf.PerformLayout();
			this.ResumeLayout(false);
		}
	}
}
