using System;
using System.Data;
using System.Windows.Forms;
using IxvoTia.OfficeKit.Data;
using IxvoTia.OfficeKit.DataBase.DataTableTyping;
using IxvoTia.OfficeKit.GUIBase.BaseForms;
using IxvoTia.OfficeKit.Plugin;
using IxvoTia.OfficeKit.Plugin.Communication;
using IxvoTia.OfficeKit.Printing;
using IxvoTia.OfficeKit.Shared;
using IxvoTia.Wo5.GUITools;

namespace IxvoTia.Wo5.Buchhaltung
{
	/// <summary>
	/// Editor of one inventory list (TInventur with its entries TInventurDetail), as the list window
	/// InventurlistenVerwaltung opens it: new (callback only), copy (key and callback), edit (key
	/// only), and the print services of one list (key only).
	/// </summary>
	[GUIPlugin("KIT", "InventurlisteDiskret", "NeuVonTemplate+Normal", "Inventurliste", "Neu", "Erstellen Sie eine neue Inventurliste.", "#8A19CA")]
	[GUIPlugin("KIT", "InventurlisteDiskret", "NeuAlsKopie+Normal", "Inventurliste", "Neu als Kopie", "Erstellen Sie eine neue Inventurliste als Kopie einer bestehenden.", "#8A19CA")]
	[GUIPlugin("KIT", "InventurlisteDiskret", "Bearbeiten+Normal", "Inventurliste", "bearbeiten", "Bearbeiten Sie diese Inventurliste.", "#8A19CA")]
	[ServicePlugin("KIT", "InventurlisteDiskret", "Print+Normal", typeof(IPrintRemoter))]
	[ServicePlugin("KIT", "InventurlisteDiskret", "PrintAsPDF+Normal", typeof(IPrintRemoter))]
	[ServicePlugin("KIT", "InventurlisteDiskret", "PrintAsEXCEL+Normal", typeof(IPrintRemoter))]
	public sealed partial class InventurlisteDiskret : Wo5MaskOnlyInputWindow
	{
		private const string FieldName_Bezeichnung = "Bezeichnung";
		private const string FieldName_TouchDate = "TouchDate";
		private const string FieldName_Nummer = "Nummer";

		private const string SqlArtikel = "SELECT TArtikel.Bezeichnung, TArtikelMWSt_FixedChoice.Wert AS MWSt, TArtikelEinkauf.Netto AS [EK netto], TArtikelBestand.BestandFrei AS [Bestand berechnet] "
			+ "FROM ((TArtikel LEFT JOIN TArtikelMWSt_FixedChoice ON TArtikel.ArtikelMWSt_FixedChoiceID = TArtikelMWSt_FixedChoice.ArtikelMWSt_FixedChoiceID) "
			+ "LEFT JOIN TArtikelEinkauf ON TArtikel.ArtikelID = TArtikelEinkauf.ArtikelID) "
			+ "LEFT JOIN TArtikelBestand ON TArtikel.ArtikelID = TArtikelBestand.ArtikelID "
			+ "WHERE TArtikel.Nummer = ? AND TArtikel.ArtikelTyp_FixedChoiceID = ?";

		private System.ComponentModel.IContainer components;
		private OKPanel PanelKopf;
		private Label BezeichnungLbl;
		private OKTextbox Bezeichnung;
		private OKGrid DGVDetail;
		private OKBindingSource BSMain;
		private OKBindingSource BSDetail;

		// Key of the list to edit, print or copy; null for a new list.
		private TypedTableTypedKey<TInventur, int> CtorID;
		// Receives the key of the saved list; null when editing.
		private ICallbackMessages<TypedTableTypedKey<TInventur, int>> NewListID_Callback;

		private DataTable MainTable;
		private DataTable DetailTable;

		public InventurlisteDiskret()
		{
			this.SuspendLayout();
			InitializeComponent();
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = AutoScaleMode.Dpi;
			this.ResumeLayout(false);
		}

		/// <summary>
		/// New list; the key of the saved list goes back through the callback.
		/// </summary>
		public InventurlisteDiskret(ICallbackMessages<TypedTableTypedKey<TInventur, int>> NewListID_Callback)
			: this(null, NewListID_Callback)
		{
		}

		/// <summary>
		/// Edit or print the list with this key.
		/// </summary>
		public InventurlisteDiskret(TypedTableTypedKey<TInventur, int> ExistingID)
			: this(ExistingID, null)
		{
		}

		/// <summary>
		/// New list as a copy of the list with this key; the key of the saved copy goes back through
		/// the callback.
		/// </summary>
		public InventurlisteDiskret(TypedTableTypedKey<TInventur, int> TemplateID, ICallbackMessages<TypedTableTypedKey<TInventur, int>> NewListID_Callback)
			: this()
		{
			CtorID = TemplateID;
			this.NewListID_Callback = NewListID_Callback;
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
		/// Loads the list for the config id: NeuAlsKopie a copy of the stored list, NeuVonTemplate
		/// an empty list, every other id (Bearbeiten, the prints) the stored list.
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

			WorkingDataSetUsesGeloeschtFlag = true;
			WorkingDataSet = GetWorkingDataSet<TInventur>(CtorID, workingType);

			MainTable = WorkingDataSet.Tables[0];
			BSMain.DataSource = WorkingDataSet;
			BSMain.DataMember = MainTable.TableName;
			DataColumn bezeichnung = DataColumnParser.FindColumn(FieldName_Bezeichnung, MainTable);
			Bezeichnung.DataBindings.Add("Text", BSMain, bezeichnung.ColumnName, false, DataSourceUpdateMode.OnPropertyChanged);

			foreach (DataRelation relation in MainTable.ChildRelations)
			{
				if (relation.ChildTable.TableName == new TInventurDetail().Name)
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
		/// The number typed into an entry names its article: the entry takes the article's description, VAT rate, purchase price
		/// and free stock (the last three the grid only shows).
		/// </summary>
		private void DGVDetail_CellValidated(object sender, DataGridViewCellEventArgs e)
		{
			if (e.RowIndex < 0 || DGVDetail.Columns[e.ColumnIndex].DataPropertyName != DataColumnParser.FindColumn(FieldName_Nummer, DetailTable).ColumnName)
				return;
			DataRowView entry = DGVDetail.Rows[e.RowIndex].DataBoundItem as DataRowView;
			if (entry == null || entry.Row[DataColumnParser.FindColumn(FieldName_Nummer, DetailTable)] is DBNull)
				return;
			var artikel = new DataTable();
			using (IDbAccessHelpers db = DbManager.CreateMainDbAccess("InventurlisteDiskret"))
			{
				db.FillTable(artikel, SqlArtikel, entry.Row[DataColumnParser.FindColumn(FieldName_Nummer, DetailTable)], (int)TArtikelTyp_FixedChoice.ID.Artikel);
			}
			if (artikel.Rows.Count == 0)
				return;
			foreach (DataColumn field in artikel.Columns)
				entry.Row[DataColumnParser.FindColumn(field.ColumnName, DetailTable)] = artikel.Rows[0][field];
		}

		/// <summary>
		/// With OK the list is written; a new list's key then goes back to the caller.
		/// </summary>
		protected override void OnSaveOnExit(FormClosingEventArgs e)
		{
			BSDetail.EndEdit();
			BSMain.EndEdit();
			base.OnSaveOnExit(e);

			if (!e.Cancel && DialogResult == DialogResult.OK && WorkingDataSet != null && WorkingDataSet.HasChanges())
			{
				e.Cancel = !SaveDataSet();
			}

			if (!e.Cancel)
			{
				if (DialogResult == DialogResult.OK && NewListID_Callback != null && MainTable != null && MainTable.Rows.Count > 0)
				{
					NewListID_Callback.SendMessage(new TypedTableTypedKey<TInventur, int>((int)MainTable.Rows[0][MainTable.PrimaryKey[0]]));
				}
				if (WorkingDataSet_RefreshService != null)
				{
					WorkingDataSet_RefreshService.Dispose();
				}
			}
		}

		/// <summary>
		/// The print services of one list (Print, PrintAsPDF, PrintAsEXCEL): the window is not shown, so the list is
		/// loaded here, then printed through the print manager under the window's print owner.
		/// </summary>
		protected override KitPrintJobResult InvokeRemotePrinting(bool performPrint = true)
		{
			OnLoad(EventArgs.Empty);

			PrintJob.Targets PrintTarget;
			switch (ConfigIdP)
			{
				case "PrintAsPDF":
					PrintTarget = PrintJob.Targets.PdfDocument;
					break;
				case "PrintAsEXCEL":
					PrintTarget = PrintJob.Targets.Excel;
					break;
				default:
					PrintTarget = PrintJob.Targets.SynchronizedPrinter;
					break;
			}
			return Print(PrintOwner, ConfigIdF, PrintTarget, PrintJob.Types.OnlyMask, performPrint);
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
			this.PanelKopf.Controls.Add(this.BezeichnungLbl);
			this.PanelKopf.Controls.Add(this.Bezeichnung);
			this.PanelKopf.Dock = System.Windows.Forms.DockStyle.Top;
			this.PanelKopf.Name = "PanelKopf";
			this.PanelKopf.Size = new System.Drawing.Size(600, 40);
			// 
			// BezeichnungLbl
			// 
			this.BezeichnungLbl.AutoSize = true;
			this.BezeichnungLbl.Location = new System.Drawing.Point(8, 12);
			this.BezeichnungLbl.Name = "BezeichnungLbl";
			this.BezeichnungLbl.Text = "Bezeichnung:";
			// 
			// Bezeichnung
			// 
			this.Bezeichnung.Location = new System.Drawing.Point(100, 8);
			this.Bezeichnung.MaxLength = 100;
			this.Bezeichnung.Name = "Bezeichnung";
			this.Bezeichnung.Size = new System.Drawing.Size(300, 22);
			this.Bezeichnung.TabIndex = 0;
			// 
			// DGVDetail
			// 
			this.DGVDetail.AllowUserToAddRows = true;
			this.DGVDetail.AllowUserToDeleteRows = true;
			this.DGVDetail.Dock = System.Windows.Forms.DockStyle.Fill;
			this.DGVDetail.Name = "DGVDetail";
			this.DGVDetail.TabIndex = 1;
			// 
			// OkPanelContent
			// 
			this.OkPanelContent.Controls.Add(this.DGVDetail);
			this.OkPanelContent.Controls.Add(this.PanelKopf);
			// 
			// InventurlisteDiskret
			// 
			this.ClientSize = new System.Drawing.Size(800, 500);
			this.CreateTabPagesMenu = false;
			this.MaskViewMode = IxvoTia.OfficeKit.GUIBase.BaseForms.Wo5MaskOnlyInputWindow.ViewMode.Panel;
			this.Name = "InventurlisteDiskret";
			this.Text = "Inventurliste";
			((System.ComponentModel.ISupportInitialize)(this.DGVDetail)).EndInit();
			this.PanelKopf.ResumeLayout(false);
			this.PanelKopf.PerformLayout();
			this.ResumeLayout(false);
		}
	}
}
