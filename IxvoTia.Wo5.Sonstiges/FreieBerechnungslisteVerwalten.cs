/*
 * Shows the stored free calculation lists in a master grid and the entries of the current list in
 * a detail grid, with date preselections, filtering, creating, copying, editing, deleting and
 * printing. Initialize registers the preselections, binds the data set key "FB" to DGVMain and the
 * detail key under that master mapping to DGVDetail, and enables commands by user rights. The base
 * class then loads data through GetDataSetLoaderInfos, GetDataSetAccessStrings and
 * DataSet_AttachServices. GetDataSet caches six header columns of the master table once, and
 * SetHeaderText uses them to relabel the detail columns whenever the master selection changes.
 * Printing stores the call type in PrintContext under PrintLock before PrintList, and the
 * HandlePrintJob and PerformPrintJob overrides read it back.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using IxvoTia.OfficeKit;
using IxvoTia.OfficeKit.Helpers;
using IxvoTia.Wo5.GUITools;
using IxvoTia.Wo5.GUIBase.Helpers;
using IxvoTia.OfficeKit.GUIBase.BaseForms;
using IxvoTia.OfficeKit.DataBase.DataTableTyping;
using IxvoTia.OfficeKit.Data.Conditions;
using IxvoTia.OfficeKit.Data.Conditions.Objects;
using IxvoTia.OfficeKit.Data.Conditions.Compare;
using IxvoTia.OfficeKit.Data.Conditions.Logic;
using IxvoTia.Wo5.Constants;
using Krypton = IxvoTia.OfficeKit.Krypton;

namespace IxvoTia.Wo5.Sonstiges
{
	[MenuListedPluginExt("KIT", "FreieBerechnungslisteVerwaltung", "Allgemein", "freie Berechnungslisten",
		"", "Verwalten Sie Ihre freien Berechnungslisten.", "#394906", IxvoTia.Wo5.Constants.MenuCategorys.Sonstiges,
		"freie Berechnungsliste (verwalten)", "KIT0.0000", UserAccessRights.StandardScopes.Basicdata, UserAccessRights.Right.Read, "")]
	public sealed partial class FreieBerechnungslisteVerwalten : Wo5MasterDetailFiltered
	{
		#region "types"

		#endregion

		#region "definition"

		/// <summary>
		/// Constante der Überschriftenspalte der Datumseingaben
		/// </summary>
		private const string DGVCol_Datumseingaben = "_vedt_Datum";
		/// <summary>
		/// Constante der Überschriftenspalte des Textes
		/// </summary>
		private const string DGVCol_Beschreibungstext = "_ve_Beschreibung";
		/// <summary>
		/// Constante der Überschriftenspalte der Anzahl
		/// </summary>
		private const string DGVCol_Anzahl = "_veflt2_Anzahl";
		/// <summary>
		/// Constante der Überschriftenspalte des Einzelpreises
		/// </summary>
		private const string DGVCol_Einzelpreis = "_veflt2_Einzelpreis";
		/// <summary>
		/// Constante der Überschriftenspalte des Berechnungswertes
		/// </summary>
		private const string DGVCol_Berechnungswert = "_veflt2_Faktor";
		/// <summary>
		/// Constante der Überschriftenspalte der Gesamtsumme
		/// </summary>
		private const string DGVCol_Gesamtsumme = "_veflt2_Summe";
		/// <summary>
		/// ID der freien Berechnungsliste
		/// </summary>
		private const string FreieBerechnungsListeID = "FreieBerechnungsListeID";

		/// <summary>
		/// Berechnungsliste auf Seite DataSetKeys-Dictionary von OfficeKit
		/// </summary>
		private const string DataSetKey_FreieBerechnungsliste = "FB";

		/// <summary>
		/// Master table name, registered as the binding for DGVMain in Initialize.
		/// </summary>
		private const string DataSet_FreieBerchnungslisteMain = "TFreieBerechnungsListe";
		/// <summary>
		/// Key column the CurrentRowSelector uses to find the row again after a new or copied list
		/// comes back with its ID.
		/// </summary>
		private const string PrimaryKey_FreieBerchnungslisteMain = "FreieBerechnungsListeID";
		/// <summary>
		/// Key of the detail binding registered under the master mapping; DataSet_AttachServices
		/// looks bindings up by table name and, failing that, by parent relation name.
		/// </summary>
		private const string DataSet_FreieBerchnungslisteDetails = "TFreieBerechnungsListe_TFreieBerechnungsListeDetail";
		/// <summary>
		/// Page name passed to Add_PageDefinition together with both grids and PageDetail.
		/// </summary>
		private const string PageName_FreieBerechnungsListe = "freie Berechnungslisten";

		/// <summary>
		/// Combined into "CompanyId.PluginId.FBLStandard" to form the print category path in
		/// Prepare_PrintJob.
		/// </summary>
		private const string PrintCategory_FBListe_Standard = "FBLStandard";

		/// <summary>
		/// Display name handed to PrintList with every print, preview or mail job.
		/// </summary>
		private const string PrintDisplay_FBListe_Standard = "freie Berechnungsliste";

		/// <summary>
		/// Field names resolved in the detail table by DataColumnParser.FindColumn, for the default
		/// date sort and for the two-key sorts in DGVDetail_SortRequest.
		/// </summary>
		private const string FieldName_Beschreibung = "Beschreibung";
		private const string FieldName_Datum = "Datum";

		/// <summary>
		/// Spalte der Datumseingaben
		/// </summary>
		private DataColumn Col_Datumseingaben;
		/// <summary>
		/// Spalte des Textes
		/// </summary>
		private DataColumn Col_Beschreibungstext;
		/// <summary>
		/// Spalte der Anzahl
		/// </summary>
		private DataColumn Col_Anzahl;
		/// <summary>
		/// Spalte des Einzelpreises
		/// </summary>
		private DataColumn Col_Einzelpreis;
		/// <summary>
		/// Spalte des Berechnungswertes
		/// </summary>
		private DataColumn Col_Berechnungswert;
		/// <summary>
		/// Spalte der Gesamtsumme
		/// </summary>
		private DataColumn Col_Gesamtsumme;

		/// <summary>
		/// 1. Operator-Spalte
		/// </summary>
		private DataColumn Col_Operator1;
		/// <summary>
		/// 2. Operator-Spalte
		/// </summary>
		private DataColumn Col_Operator2;

		/// <summary>
		/// Static initializers run in textual order, so this name must be declared before the SQL
		/// field definitions below that read it; otherwise they would see null.
		/// </summary>
		private static readonly string TableFreieBerechnungsListe = new TFreieBerechnungsListe().Name;

		#region " - Quarter, hier über datum"
		/// <summary>
		/// Every date preselection compares this TouchDate column of the master table.
		/// </summary>
		private static readonly FULLYQUALIFIEDFIELD<DateTime> DateFreieBerechnungsliste = new FULLYQUALIFIEDFIELD<DateTime>(TableFreieBerechnungsListe, "[TouchDate]");
		/// <summary>
		/// Lists whose TouchDate is on or after the DTI.ThisQuarterYear boundary; the half-year and
		/// year conditions below work the same way with their own boundaries.
		/// </summary>
		private static readonly SqlConditionObject<bool> ThisQuarterYearFreieBerechnungsliste = new MOREOREQUAL<DateTime>(DateFreieBerechnungsliste, DTI.ThisQuarterYear);
		private static readonly SqlConditionObject<bool> ThisHalfYearFreieBerechnungsliste = new MOREOREQUAL<DateTime>(DateFreieBerechnungsliste, DTI.ThisHalfYear);
		private static readonly SqlConditionObject<bool> ThisYearFreieBerechnungsliste = new MOREOREQUAL<DateTime>(DateFreieBerechnungsliste, DTI.ThisYear);
		/// <summary>
		/// Half-open range: both conditions must hold under ALL, so a TouchDate exactly on
		/// DTI.ThisYear fails LESS and falls into the this-year preselection instead of this one.
		/// </summary>
		private static readonly SqlConditionObject<bool> LastYearFreieBerechnungsliste = new ALL(new SqlConditionObjectArray<bool>(new SqlConditionObject<bool>[] {
			new MOREOREQUAL<DateTime>(DateFreieBerechnungsliste, DTI.LastYear),
			new LESS<DateTime>(DateFreieBerechnungsliste, DTI.ThisYear) }));
		/// <summary>
		/// Strictly before DTI.LastYear, so together with the two conditions above the last-year
		/// and before-last-year preselections never overlap.
		/// </summary>
		private static readonly SqlConditionObject<bool> BeforeLastYearFreieBerechnungsliste = new LESS<DateTime>(DateFreieBerechnungsliste, DTI.LastYear);
		#endregion

		private static readonly FULLYQUALIFIEDFIELD<int> ZaehlerFreieBerechnungsliste =
			new FULLYQUALIFIEDFIELD<int>(TableFreieBerechnungsListe, FreieBerechnungsListeID);
		/// <summary>
		/// Matches only master rows whose FreieBerechnungsListeID equals -1; used by the "Keine
		/// freie Berechnungslisten" preselection.
		/// </summary>
		private static readonly SqlConditionObject<bool> NoFreieBerechnungsliste = new EQUAL<int>(ZaehlerFreieBerechnungsliste, new LITERAL<int>(-1));
		
		/// <summary>
		/// Kontexttyp des Druckvorganges
		/// </summary>
		private CallType_PrintSend PrintContext;
		/// <summary>
		/// Sortierungshelper im Detail
		/// </summary>
		private FreieBerechnungsListeDetailSorting SortingHelper;

		private ContextMenuCreationHelper CMCHelper = new ContextMenuCreationHelper();
		/// <summary>
		/// Keeps the assignment of PrintContext and the PrintList call together as one step.
		/// </summary>
		private object PrintLock = new object();

		#endregion

		#region "constructing an destructing"

		/// <summary>
		/// Ein neues Objekt vom Typ <see cref="FreieBerechnungslisteVerwalten"/> erstellen. Konstruktor 
		/// </summary>
		public FreieBerechnungslisteVerwalten()
		{
			// Layout is suspended around the designer code; the DPI scaling set next comes after
			// InitializeComponent, so it replaces the Inherit mode the designer assigns.
			this.SuspendLayout();
			InitializeComponent();
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = AutoScaleMode.Dpi;
			this.ResumeLayout(false);

			AttachContextInfos();

			// Both grids are read-only; new lists and changes go through the remote plugin call in
			// CmdNewEditRemote_FromGrid.
			SetGridLayout(DGVMain, GridAppearance.MasterReadOnly);
			SetGridLayout(DGVDetail, GridAppearance.DetailReadOnly);

			// These handlers are attached here; PreselectChanged, ApplyPreselect and SortRequest
			// are attached inside InitializeComponent instead.
			this.OkNavigatorContent.Selecting += new EventHandler<Krypton.Navigator.KryptonPageCancelEventArgs>(this.OkNavigatorContent_Selecting);
			this.OkButtonNewSplit.GotFocus += new EventHandler(this.OkButtonNewSplit_GotFocus);
			this.DGVMain.CellDoubleClick += new DataGridViewCellEventHandler(this.DGVMain_CellDoubleClick);
			this.DGVMain.KeyDown += new KeyEventHandler(this.DGVMain_KeyDown);
			this.OkButtonPrintSplit.GotFocus += new EventHandler(this.OkButtonPrintSplit_GotFocus);
			this.OkButtonPrintSplit.DropDown += new EventHandler<Krypton.Toolkit.ContextPositionMenuArgs>(this.OkButtonPrintSplit_DropDown);
		}
		#endregion


		#region "eventhandling"
		protected override void OnContextInformation(object sender, OKInfoEventArgs e)
		{
			base.OnContextInformation(sender,e);
		}
		/// <summary>
		/// Both PreselectChanged and ApplyPreselect land here; rebuilding the filtered data set
		/// manager reloads the data with the condition GetDataSetLoaderInfos takes from the
		/// preselect bar.
		/// </summary>
		private void OkPreselectBarMaster_ApplyPreselect(object sender, EventArgs e)
		{
			InitFilteredDataSetManager();
		}

		/// <summary>
		/// Index 0 is the provider added in InitializeComponent for OkButtonSortSplit, so it must
		/// stay the first entry of SortInfoProviders.
		/// </summary>
		private void OkNavigatorContent_Selecting(object sender, Krypton.Navigator.KryptonPageCancelEventArgs e)
		{
			// typ herausfinden
			DGVMain.SortInfoProviders[0].HeaderText = e.Item.Name;
		}

		/// <summary>
		/// The context menu of the new button is rebuilt from the selected page each time the
		/// button takes focus.
		/// </summary>
		private void OkButtonNewSplit_GotFocus(object sender, EventArgs e)
		{
			// auflisten
			CreateContextMenuItems(OkNavigatorContent.SelectedPage.Name);
		}
		#endregion

		#region "events"

		#region " - for neu menu"
		/// <summary>
		/// The copy entry is added right after action item 2 and before the base class handles that
		/// index.
		/// </summary>
		protected override void AfterAktionenItem(int Index)
		{
			if (Index == 2)
			{
				AktionenMenu.DropDownItems.Add(CreateMenuItem(CmdNewAsCopy, "Aktionen"));
			}
			base.AfterAktionenItem(Index);
		}
		#endregion

		#region " - hooking up"
		protected override void InitializeNavigation()
		{
			// The "Grundeinstellung" configuration shows only OK and Cancel; every other
			// configuration gets the list buttons.
			if (ConfigIdP == "Grundeinstellung")
			{
				base.InitializeNavigation(OkPanelButtonBar, new Control[] { OkButtonOK, OkButtonCancel });
				// Tabindex setzen
				OkButtonOK.TabIndex = 0;
				OkButtonCancel.TabIndex = 1;
			}
			else
			{
				base.InitializeNavigation(OkPanelButtonBar, new Control[] { OkButtonClose, OkButtonNewSplit, OkButtonEdit, OkButtonDelete, OkButtonPrintSplit, OkButtonSortSplit, OkButtonFilterSplit });			
				// Tabindex setzen
				OkButtonClose.TabIndex = 0;
				OkButtonNewSplit.TabIndex = 1;
				OkButtonEdit.TabIndex = 2;
				OkButtonDelete.TabIndex = 3;
				OkButtonPrintSplit.TabIndex = 4;
				OkButtonSortSplit.TabIndex = 6;
				OkButtonFilterSplit.TabIndex = 7;
			}
		}
		/// <summary>
		/// Initialisierung der Komponente
		/// </summary>
		protected override void Initialize()
		{
			// preselcteions
			OKPreselectBar.Preselection Preselect_ThisQuarter = new OKPreselectBar.Preselection(@"freie Be.-Listen aus diesem Quartal");
			// Each preselection is stored under the "FB" key, which is how
			// OkPreselectBarMaster[DataSetKey] in GetDataSetLoaderInfos finds its condition.
			Preselect_ThisQuarter.WhereConditions.Add(DataSetKey_FreieBerechnungsliste, ThisQuarterYearFreieBerechnungsliste);
			OKPreselectBar.Preselection Preselect_ThisHalfYear = new OKPreselectBar.Preselection(@"freie Be.-Listen aus diesem Halbjahr");
			Preselect_ThisHalfYear.WhereConditions.Add(DataSetKey_FreieBerechnungsliste, ThisHalfYearFreieBerechnungsliste);
			OKPreselectBar.Preselection Preselect_ThisYear = new OKPreselectBar.Preselection(@"freie Be.-Listen aus diesem Jahr");
			Preselect_ThisYear.WhereConditions.Add(DataSetKey_FreieBerechnungsliste, ThisYearFreieBerechnungsliste);
			OKPreselectBar.Preselection Preselect_LastYear = new OKPreselectBar.Preselection(@"freie Be.-Listen aus dem letzten Jahr");
			Preselect_LastYear.WhereConditions.Add(DataSetKey_FreieBerechnungsliste, LastYearFreieBerechnungsliste);
			OKPreselectBar.Preselection Preselect_BeforeLastYear = new OKPreselectBar.Preselection(@"freie Be.-Listen vor dem letzten Jahr");
			Preselect_BeforeLastYear.WhereConditions.Add(DataSetKey_FreieBerechnungsliste, BeforeLastYearFreieBerechnungsliste);
			OKPreselectBar.Preselection Preselect_NewOnly = new OKPreselectBar.Preselection("Keine freie Berechnungslisten");
			Preselect_NewOnly.WhereConditions.Add(DataSetKey_FreieBerechnungsliste, NoFreieBerechnungsliste);

			// The first entry carries no where condition and therefore loads every list; the
			// others restrict by the conditions declared above.
			OkPreselectBarMaster.SessionState = new OKPreselectBar.SessionInfo(
				0, new OKPreselectBar.Preselection[] { new OKPreselectBar.Preselection(@"Alle freien Berechnungslisten"), Preselect_NewOnly, Preselect_ThisQuarter,
					Preselect_ThisHalfYear, Preselect_ThisYear, Preselect_LastYear, Preselect_BeforeLastYear });


			// binden
			BindingSourceToDataGridMapping mapping = Add_DataSetBinding(DataSetKey_FreieBerechnungsliste, DataSet_FreieBerchnungslisteMain, DGVMain);
			// The detail binding hangs under the master mapping, so DGVDetail follows the current
			// row of DGVMain.
			Add_DataSetBinding(DataSetKey_FreieBerechnungsliste, DataSet_FreieBerchnungslisteDetails, mapping, DGVDetail);

			// seiten
			Add_PageDefinition(PageName_FreieBerechnungsListe, new[] { new PageSource(DataSetKey_FreieBerechnungsliste) }, new System.ComponentModel.IComponent[] { DGVMain, DGVDetail, PageDetail });

			// sw status
			if (IxvoTia.OfficeKit.UserAccessRights.HasUserRight(UserAccessRights.StandardScopes.Basicdata, UserAccessRights.Right.Delete))
			{
				// Only the Delete right enables deletion; CmdDelete_Execute checks the right again
				// when it runs.
				CmdDelete.Enabled = true;
			}
			else
			{
				CmdDelete.Enabled = false;
			}
			if (IxvoTia.OfficeKit.UserAccessRights.HasUserRight(UserAccessRights.StandardScopes.Basicdata, UserAccessRights.Right.Write))
			{
				// The Write right enables new, copy, new-split, edit and also the print split
				// button; without it all five are disabled.
				CmdNew.Enabled = true;
				CmdNewAsCopy.Enabled = true;
				CmdNewSplit.Enabled = true;
				CmdEdit.Enabled = true;
				CmdPrintSplit.Enabled = true;
			}
			else
			{
				CmdNew.Enabled = false;
				CmdNewAsCopy.Enabled = false;
				CmdNewSplit.Enabled = false;
				CmdEdit.Enabled = false;
				CmdPrintSplit.Enabled = false;
			}

			// The base initialization runs only after preselections, bindings, page and command
			// states are in place.
			base.Initialize();
		}

		protected override void FinishInitDefault_PostBinding(string DataSetKey, Dictionary<string, BindingSourceToDataGridMapping> Mappings)
		{
			base.FinishInitDefault_PostBinding(DataSetKey, Mappings);

			// Focus goes to the search box when the list has rows and to the new button when it is
			// empty.
			if (DataTableInBindingSourceTools.DataAvailable((BindingSource)this.DGVMain.DataSource))
			{
				if (this.OkSearchBarMaster.TextBoxSearch.CanFocus)
				{
					this.OkSearchBarMaster.TextBoxSearch.Focus();
				}
				// Ein CurrentItemChanged-Event soll ansonsten kein Problem verursachen -> 
				DGVMain.SelectionChanged -= DataSource_CurrentItemChanged;
				DGVMain.SelectionChanged += DataSource_CurrentItemChanged;
			}
			else
			{
				if (OkButtonNewSplit.CanFocus) { OkButtonNewSplit.Focus(); }
			}
		}


		protected override bool UnbindForReninitialization(string DataSetKey)
		{
			// die Recordnavigation ist überall vorhanden, daher sind Deregistrieren vorher
			if (!(DGVMain.DataSource == null))
			{
				// Only the "FB" key owns the SelectionChanged subscription, so it is unhooked
				// before the base class unbinds and rebinds the grid.
				if (DataSetKey == DataSetKey_FreieBerechnungsliste)
				{
					this.DGVMain.SelectionChanged -= DataSource_CurrentItemChanged;
				}
			}

			bool success = base.UnbindForReninitialization(DataSetKey);

			return success;
		}


		protected override DataSetLoaderInfos GetDataSetLoaderInfos(string DataSetKey)
		{
			DataSetLoaderInfos infos = base.GetDataSetLoaderInfos(DataSetKey);

			switch (DataSetKey)
			{
				// "FB" is the only key with loader settings: services come from
				// DataSet_AttachServices and data is loaded in refresh-service mode.
				case DataSetKey_FreieBerechnungsliste:
					infos.AttachServices = DataSet_AttachServices;
					infos.Mode = DataSetLoaderMode.RefreshService;
				break;
				default:
					// Any other key throws, and the message ends with that key.
					throw new Exception(string.Format("Keine Definitionen für DataSetKey: {1}", Environment.NewLine, DataSetKey));
			}

			// where immer das aus der select bar schnappen
			infos.WhereCondition = this.OkPreselectBarMaster[DataSetKey];

			return infos;
		}

		/// <summary>
		/// Erhält die Adressen des zu ladenden Datensatzes.
		/// </summary>
		/// <param name="DataSetKey">Primärschlüsselt im DataSetKey-Dictionary</param>
		/// <param name="FilterConfigName">Name der zugehörigen Filterkonfiguration</param>
		/// <param name="DataSetURL">URI auf den zu ladenden DataSet</param>
		protected override void GetDataSetAccessStrings(string DataSetKey, out string DataSetURL, out string FilterConfigName)
		{
			// Example: CompanyId "C" and PluginId "P" give "C.P_FB", which also names the local
			// data set in the URI under "Allgemein".
			FilterConfigName = string.Format("{0}.{1}_{2}", base.PluginInit.CompanyId, base.PluginInit.PluginId, DataSetKey);
			DataSetURL = OfficeKitHelpers.GetDataSetURI(OfficeKitHelpers.DataSetTarget.Local, ((OfficeKit.Plugin.HandlingInterfaces.IPluginHelperHandling)this).GetPluginInfo(), FilterConfigName, "Allgemein");
		}

		/// <summary>
		/// Abhängingskeiten hinzufügen
		/// </summary>
		/// <param name="DataSetKey"></param>
		/// <param name="Data"></param>
		/// <param name="Sources"></param>
		/// <param name="Searches"></param>
		/// <param name="TablesForChangeService"></param>
		/// <param name="ObjectsWithFilterDropDown"></param>
		private void DataSet_AttachServices(string DataSetKey, System.Data.DataSet Data, OKBindingSource[] Sources, ISearchFilter[] Searches, out System.Data.DataTable[] TablesForChangeService, out FilteredDataSetManager.FilterableObjectInfo[] ObjectsWithFilterDropDown)
		{
			// Collects the bound tables for the change service and the one table that gets a
			// filter drop-down.
			List<DataTable> tables = new List<DataTable>();
			List<FilteredDataSetManager.FilterableObjectInfo> filterableTables = new List<FilteredDataSetManager.FilterableObjectInfo>();


			// Sources and Searches are written at the same index as the table in Data.Tables, so
			// they must have at least as many slots as there are tables.
			for (int i = 0; i < Data.Tables.Count; i++)
			{
				DataTable table = Data.Tables[i];
				BindingSourceToDataGridMapping relatedBindingSource = GetBinding(DataSetKey, table.TableName);

				// Falls back to the names of the table's parent relations and stops at the first
				// one that has a binding.
				for (int j = 0; j < table.ParentRelations.Count && relatedBindingSource == null; j++)
				{
					relatedBindingSource = GetBinding(DataSetKey, table.ParentRelations[j].RelationName);
				}

				// Tables without any binding are left out of the change service, and their Sources
				// slot is not written.
				if (relatedBindingSource != null)
				{
					Sources[i] = relatedBindingSource.BindToData(Data);

					// Only the first table gets a search session and a filter entry, built from
					// the first menu access of its grid and of the filter button.
					if (i == 0)
					{
						Searches[i] = OkSearchBarMaster.CreateSession();
						KitContextMenuProviderBase.MenuAccess[] accesses = {
							((IKitContextMenuProvider)relatedBindingSource.Grid).KitContextMenu.AvailableMenuAccesses[0],
							((IKitContextMenuProvider)this.OkButtonFilterSplit).KitContextMenu.AvailableMenuAccesses[0] };
						string nameFormat = null;
						switch (DataSetKey)
						{
							case DataSetKey_FreieBerechnungsliste:
								nameFormat = "{0} filtern";
							break;
						}
						filterableTables.Add(new FilteredDataSetManager.FilterableObjectInfo(DataSetKey, nameFormat, accesses, table));
					}
					tables.Add(table);
				}
			}

			TablesForChangeService = tables.ToArray();
			ObjectsWithFilterDropDown = filterableTables.ToArray();
		}

		protected override DataSet GetDataSet(string DataSetKey)
		{
			DataSet data = base.GetDataSet(DataSetKey);
			// Col_Datumseingaben still being null marks that the columns were never mapped, so the
			// mapping runs once, on the first load that returns data.
			if ((data != null) && (Col_Datumseingaben == null))
			{
				DataTable Table = data.Tables[new TFreieBerechnungsListe().Name];
				OfficeKit.Shared.DataColumnParser.ColumnMappingDictionary mappingDict = OfficeKit.Shared.DataColumnParser.GetMappingDictionary(Table);
				// The six header columns are taken from the master table's mapping dictionary;
				// SetHeaderText later reads them by Ordinal.
				Col_Datumseingaben = mappingDict["HeaderDatum"];
				Col_Beschreibungstext = mappingDict["HeaderBeschreibung"];
				Col_Anzahl = mappingDict["HeaderAnzahl"];
				Col_Einzelpreis = mappingDict["HeaderEinzelpreis"];
				Col_Berechnungswert = mappingDict["HeaderFaktor"];
				Col_Gesamtsumme = mappingDict["HeaderSumme"];
			}

			return data;
		}

		private void SetHeaderText()
		{
			// Nothing happens before initialization has finished or while the master list is
			// empty.
			if (InitFinished && DataTableInBindingSourceTools.DataAvailable((BindingSource)DGVMain.DataSource))
			{
				// A row index below zero means there is no current cell, and the detail headers
				// keep their previous texts. So does a row the list no longer has: Mono's grid tells
				// the selection of a deleted list's row as cleared while its current cell is still on it.
				int currRow = DGVMain.CurrentCellAddress.Y;
				if (currRow < 0 || currRow >= ((BindingSource)DGVMain.DataSource).Count)
				{
					return;
				}
				DataRow searchDataRow = DataTableInBindingSourceTools.GetDataRow((BindingSource)DGVMain.DataSource, currRow);
				// Each detail column takes its header text from the current master row. Example:
				// if the current list holds "Stunden" in its HeaderAnzahl column, the
				// "_veflt2_Anzahl" column is headed "Stunden".
				DGVDetail.Columns[DGVCol_Datumseingaben].HeaderText = searchDataRow[Col_Datumseingaben.Ordinal].ToString();
				DGVDetail.Columns[DGVCol_Beschreibungstext].HeaderText = searchDataRow[Col_Beschreibungstext.Ordinal].ToString();
				DGVDetail.Columns[DGVCol_Anzahl].HeaderText = searchDataRow[Col_Anzahl.Ordinal].ToString();
				DGVDetail.Columns[DGVCol_Einzelpreis].HeaderText = searchDataRow[Col_Einzelpreis.Ordinal].ToString();
				DGVDetail.Columns[DGVCol_Berechnungswert].HeaderText = searchDataRow[Col_Berechnungswert.Ordinal].ToString();
				DGVDetail.Columns[DGVCol_Gesamtsumme].HeaderText = searchDataRow[Col_Gesamtsumme.Ordinal].ToString();
			}
		}
		/// <summary>
		/// Only a key equal to the literal below is passed on to the base update; "FB" and every
		/// other key return true without a base update.
		/// </summary>
		protected override bool UpdateDataSet(string DataSetKey, OfficeKit.Data.RefreshType RefreshType)
		{
			bool success = true;

			switch (DataSetKey)
			{
				case "DataSet braucht Db-Update":
					success = base.UpdateDataSet(DataSetKey, RefreshType);
					break;
			}

			return success;
		}
		#endregion

		#region " - datagrid events"
		/// <summary>
		/// Ereignisroutine beim Doppelklick im OkGrid - Detailansicht wird geöffnet.
		/// </summary>
		/// <param name="sender">Objekt, das dieses Ereignis ausgelöst hat.</param>
		/// <param name="e">Ereignisargumente.</param>
		private void DGVMain_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
		{
			// Kontextmenu 
			if (GUIHelpers.HasUserRight(UserAccessRights.StandardScopes.Basicdata, UserAccessRights.Right.Write, true))
			{
				// wenn nicht auf Überschrift geklickt wurde
				if (e.RowIndex != -1)
				{
					// Double clicks on data rows run the edit command only for users with Write
					// right.
					CmdEdit.PerformExecute();
				}
			}
		}
		#endregion

		#region " - kommandos"

		#region " - neu / bearbeiten"
		protected override void CmdNewEditRemote_FromGrid(object sender, EventArgs e)
		{
			// Does nothing while a modal plugin is open.
			if (!(ModalPluginOpened))
			{
				CallMode NewOrEdit = CallMode.EmptyNew_ResultingId;
				CallType startStyle = CallType.NewWithSettings;
				string ActionTask = string.Empty;
				string RecordName = "Standard";

				// Context menu items carry their CallType in Tag; CmdNewSplit maps to
				// NewWithSettings, CmdNewAsCopy to NewAsCopy and any other OKCommand to Edit,
				// while other senders keep NewWithSettings.
				if (sender is Krypton.Toolkit.KryptonContextMenuItem)
				{
					startStyle = (CallType)((Krypton.Toolkit.KryptonContextMenuItem)sender).Tag;
				}
				else if (sender is OKCommand)
				{
					// über den Button versteckt
					if (sender == this.CmdNewSplit)
					{
						startStyle = CallType.NewWithSettings;
					}
					else if (sender == this.CmdNewAsCopy)
					{
						startStyle = CallType.NewAsCopy;
					}
					else
					{
						startStyle = CallType.Edit;
					}
				}

				// Example: NewAsCopy gives "KIT.FreieBerechnungslisteDiskret.NeuAlsKopie+Standard"
				// with FromExistingNew_ResultingId; any other CallType returns without calling
				// anything.
				switch (startStyle)
				{
					case CallType.NewWithSettings:
						ActionTask = string.Format("{0}.{1}{2}{3}", "KIT.FreieBerechnungslisteDiskret", "NeuVonTemplate", "+", RecordName);
						NewOrEdit = CallMode.TemplateNew_ResultingId;
						break;
					case CallType.NewAsCopy:
						ActionTask = string.Format("{0}.{1}{2}{3}", "KIT.FreieBerechnungslisteDiskret", "NeuAlsKopie", "+", RecordName);
						NewOrEdit = CallMode.FromExistingNew_ResultingId;
						break;
					case CallType.Edit:
						ActionTask = string.Format("{0}.{1}{2}{3}", "KIT.FreieBerechnungslisteDiskret", "Bearbeiten", "+", RecordName);
						NewOrEdit = CallMode.Edit_NoResult;
						break;
					default:
						return;
				}

				int ID = 0;
				DataTableInBindingSourceTools.CurrentRowSelector CurrentSelector = null;
				// A row selector is built only for the two new modes, so the new record can be
				// selected by its key afterwards; editing keeps the current row.
				if (NewOrEdit != CallMode.Edit_NoResult)
				{
					CurrentSelector = new DataTableInBindingSourceTools.CurrentRowSelector(DGVMain, PrimaryKey_FreieBerchnungslisteMain);
				}

				ID = base.CmdNewEditRemote_FromGrid<TFreieBerechnungsListe>(DGVMain, ActionTask, NewOrEdit, CurrentSelector);

				// Only a positive ID triggers reselection and a forced reload of the detail data
				// for the current item.
				if (ID > 0)
				{
					if (NewOrEdit != CallMode.Edit_NoResult)
					{
						CurrentSelector.SelectCurrentRowByKey(ID);
					}

					// Detaildaten -> on demand
					base.UpdateOnDemandDetailDataHandler(TriggerTyp.CurrentItemChanged, RefreshData.Always, String.Empty);
				}
			}
		}
		#endregion

		#region " - löschen von Grid"
		private void DGVMain_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Delete)
			{
				// The Delete key runs the same routine as the delete command, including the data,
				// rights and confirmation checks.
				this.CmdDelete_Execute(null, null);
			}
		}
		protected override void CmdDelete_Execute(object sender, EventArgs e)
		{
			if (DataTableInBindingSourceTools.DataAvailable((BindingSource)DGVMain.DataSource) && GUITools.GUIHelpers.HasUserRight(UserAccessRights.StandardScopes.Basicdata, UserAccessRights.Right.Delete, true))
			{
				bool deleteDecision = base.ConfirmDeletion(DGVMain, false);

				if (deleteDecision == true)
				{
					bool success = false;

					// InsideDbUpdate is set to "FB" while the rows are deleted, and the finally
					// block clears it again and resumes painting even when DeleteRows throws.
					lock (InsideDbUpdateLock)
					{
						InsideDbUpdate = DataSetKey_FreieBerechnungsliste;
						DGVMain.SuspendPaint();
						try
						{
							Cursor.Current = Cursors.WaitCursor;
							// Deletes the rows GetDataRowsToProceed returns for DGVMain through
							// the database manager registered for "FB".
							success = TFreieBerechnungsListe.DeleteRows(DataSetKeyToLoaderHelper[DataSetKey_FreieBerechnungsliste] as OfficeKit.Plugin.PluginInterfaces.IDataBaseManager, GetDataRowsToProceed(DGVMain, false), false);
							if (success)
							{
								// The selection is cleared only when the deletion succeeded.
								DGVMain.ClearSelection();
							}
							Cursor.Current = Cursors.Default;

							base.InformDeletionResult(success);
						}
						finally
						{
							DGVMain.ResumePaint(true);
							InsideDbUpdate = null;
							// When no rows remain, the bindings are reset so the grid shows the
							// empty list.
							if (!DataTableInBindingSourceTools.DataAvailable((BindingSource)DGVMain.DataSource))
							{
								((BindingSource)DGVMain.DataSource).ResetBindings(true);
							}
						}
					}
				}
			}
		}
		#endregion

		#region " - export"
		protected override void CmdExport_Execute(object sender, EventArgs e)
		{
			MessageBox.Show("Export nach Excel -> muß noch implememntiert werden");
		}
		#endregion

		#region " - drucken"
		/// <summary>
		/// Senden/drucken vorbereiten. (Der zweite Aufruf mit: CmdPrint_Execute kommt dann durch den Adapter in HandePrintJop)
		/// </summary>
		/// <param name="sender">Objekt, das dieses Ereignis ausgelöst hat.</param>
		/// <param name="e">Ereignisargumente.</param>
		private bool Prepare_PrintJob(object sender, EventArgs e)
		{
			// Returns false only when the list is empty; while a modal plugin is open it returns
			// true without printing.
			if (!(ModalPluginOpened))
			{
				// items sind einfügbar wenn
				// - wenn eine Zeile ungleich NewItem selektiert
				if (DataTableInBindingSourceTools.DataAvailable((BindingSource)DGVMain.DataSource) == false)
				{
					return false;
				}

				CallType_PrintSend callType = CallType_PrintSend.Print;

				// Only context menu items choose the call type through their Tag; every other
				// sender prints.
				if (sender is Krypton.Toolkit.KryptonContextMenuItem)
				{
					callType = (CallType_PrintSend)((Krypton.Toolkit.KryptonContextMenuItem)sender).Tag;
				}

				// Druckkategorie
				string PrintCategory = PrintCategory_FBListe_Standard;

				// Vorschaufenster / druckername
				string PrintDisplay = PrintDisplay_FBListe_Standard;

				// Example: CompanyId "C" and PluginId "P" give the category path
				// "C.P.FBLStandard".
				string PrintCatPath = string.Format("{0}.{1}.{2}", base.PluginInit.CompanyId, base.PluginInit.PluginId, PrintCategory);

				OfficeKit.Printing.PrintJob.Targets target = OfficeKit.Printing.PrintJob.Targets.None;
				// Print and Directprint go to the printer, Mail and DirectMail to email, Preview
				// and DirectPreview to preview; any other call type throws.
				switch (callType)
				{
					case CallType_PrintSend.Print:
					case CallType_PrintSend.Directprint:
						target = OfficeKit.Printing.PrintJob.Targets.Printer;
						break;
					case CallType_PrintSend.Mail:
					case CallType_PrintSend.DirectMail:
						target = OfficeKit.Printing.PrintJob.Targets.Email;
						break;
					case CallType_PrintSend.Preview:
					case CallType_PrintSend.DirectPreview:
						target = OfficeKit.Printing.PrintJob.Targets.Preview;
						break;
					default:
						throw new NotImplementedException("Diese Druck-Ausgabe wird nicht unterstützt.");
				}

				if (target != OfficeKit.Printing.PrintJob.Targets.None)
				{
					lock (PrintLock)
					{
						// nur so geht es für Excel etc...
						PrintContext = callType;
						this.PrintList(PrintCatPath, PrintDisplay, target, OfficeKit.Printing.PrintJob.Types.Set, null);
					}
				}
			}
			
			return true;
		}

		protected override OfficeKit.Printing.KitPrintJobResult HandlePrintJob(OfficeKit.Printing.IPrintAdapter PA, OfficeKit.Printing.PrintJob PJ, bool performPrint = true)
		{
			// Only Print, Preview and Mail and their direct variants are accepted here as context. Any other context throws.
			switch (PrintContext)
			{
				case CallType_PrintSend.Print:
				case CallType_PrintSend.Preview:
				case CallType_PrintSend.Mail:
				case CallType_PrintSend.Directprint:
				case CallType_PrintSend.DirectPreview:
				case CallType_PrintSend.DirectMail:
					// so wird beim Senden einzeln gebunden
					PJ.AllowSelectAllOrSelected = true;
					break;
				default:
					throw new NotImplementedException("Diese Ausgabe-Art wird nicht unterstützt.");
			}

			// Einstellungen für Druck: 
			PJ.PrintSelectedOnly = Preset_PrintSelectedOnly(DGVMain);

			return base.HandlePrintJob(PA, PJ, performPrint);
		}
		
		protected override OfficeKit.Printing.KitPrintJobResult PerformPrintJob(OfficeKit.Printing.IPrintAdapter PA, OfficeKit.Printing.PrintJob PJ, DataSet Data)
		{
			// The printed data set is the loaded list data reduced to master rows taken from
			// DGVMain, with their entries. The flag passed is the inverse of PrintSelectedOnly.
			return base.PerformPrintJob(PA, PJ, GetSortedFilteredDataSet(GetDataSet(DataSetKey_FreieBerechnungsliste), GetDataRowsToProceed(DGVMain, !PJ.PrintSelectedOnly), true));
		}

		/// <summary>
		/// The print menu is rebuilt both on focus and on drop-down so its entries match the
		/// current state.
		/// </summary>
		private void OkButtonPrintSplit_GotFocus(object sender, EventArgs e)
		{
			CreateCMI_MasterPrint();
		}

		private void OkButtonPrintSplit_DropDown(object sender, Krypton.Toolkit.ContextPositionMenuArgs e)
		{
			CreateCMI_MasterPrint();
		}
		/// <summary>
		/// Its boolean result is discarded here.
		/// </summary>
		protected override void CmdPrint_Execute(object sender, EventArgs e)
		{
			// im selben Plugin, aber nicht von Menünavi
			Prepare_PrintJob(sender,e);
		}
		#endregion

		#region " - direktaufruf "
		private void Proceed_Distinct(object sender, EventArgs e)
		{//Platzhalter
			MessageBox.Show("Direkt Aufrufe müssen noch eingebaut werden");
		}


		#region " - sortieren / filter"
		/// <summary>
		/// Runs twice per selection change. The SelectionChanged call has a sender, updates the
		/// headers and posts itself again through BeginInvoke with a null sender and null
		/// arguments. The posted call updates the headers again and then sorts the detail grid by
		/// date in ascending order.
		/// </summary>
		private void DataSource_CurrentItemChanged(object sender, EventArgs e)
		{
			this.SetHeaderText();

			if (sender != null)
			{
				// erneut über die Nachrichtenschleife aufrufen
				this.BeginInvoke(new EventHandler(this.DataSource_CurrentItemChanged), new object[2]);
				return;
			}

			#region " - fall im Thread"
			// Without a detail binding there is nothing to sort.
			if (DGVDetail.DataSource == null)
			{
				return;
			}
			DataTable table = DataTableInBindingSourceTools.GetAttachedDataTable((BindingSource)DGVDetail.DataSource);

			DataColumn dateColumn = OfficeKit.Shared.DataColumnParser.FindColumn(FieldName_Datum, table);
			// If the date column or its grid column is missing, the detail grid keeps its order.
			if (dateColumn != null)
			{
				DataGridViewColumn col = DGVDetail.Columns[dateColumn.ColumnName];

				if (col != null)
				{
					DGVDetail.Sort(col, System.ComponentModel.ListSortDirection.Ascending);
				}
			}
			#endregion
		}

		private void DGVDetail_SortRequest(object sender, OKGrid.SortRequestEventArgs e)
		{
			// The column's DataPropertyName is parsed to get the field name that selects the sort.
			OfficeKit.Shared.DataColumnParser.DataColumnParseResult parseInfo = 
				new OfficeKit.Shared.DataColumnParser.DataColumnParseResult(e.ColumnToSort.DataPropertyName);
			DataTable table = DataTableInBindingSourceTools.GetAttachedDataTable((BindingSource)DGVDetail.DataSource);

			switch (parseInfo.ExtDataColumnName)
			{
				#region "Beschreibung"
				// Description sorts by description, then date; the helper receives "ASC" or "DESC"
				// and the header shows the matching glyph.
				case FieldName_Beschreibung:
					if (EnsureSortingHelper())
					{
						SortingHelper.SortColumns = new DataColumn[] {
							OfficeKit.Shared.DataColumnParser.FindColumn(FieldName_Beschreibung, table),
							OfficeKit.Shared.DataColumnParser.FindColumn(FieldName_Datum, table)
						};
						SortingHelper.CalculateSorting(e.SortDirection == System.ComponentModel.ListSortDirection.Ascending ? "ASC" : "DESC");
						e.ColumnToSort.HeaderCell.SortGlyphDirection = e.SortDirection == System.ComponentModel.ListSortDirection.Ascending ?
							SortOrder.Ascending : SortOrder.Descending;
					}

					// The request is cancelled in both handled cases so the grid's own sort does
					// not also apply; other columns fall through to the grid's default sort.
					e.Cancel = true;

				break;
				#endregion

				#region "Datum"
				// Date sorts by date, then description, the reverse order of keys.
				case FieldName_Datum:
					if (EnsureSortingHelper())
					{
						SortingHelper.SortColumns = new DataColumn[] {
							OfficeKit.Shared.DataColumnParser.FindColumn(FieldName_Datum, table),
							OfficeKit.Shared.DataColumnParser.FindColumn(FieldName_Beschreibung, table)
						};
						SortingHelper.CalculateSorting(e.SortDirection == System.ComponentModel.ListSortDirection.Ascending ? "ASC" : "DESC");
						e.ColumnToSort.HeaderCell.SortGlyphDirection = e.SortDirection == System.ComponentModel.ListSortDirection.Ascending ?
							SortOrder.Ascending : SortOrder.Descending;
					}
					e.Cancel = true;
				break;
				#endregion
				default:
					break;
			}
		}

		/// <summary>
		/// Returns true in every case, because a missing helper is created before the check.
		/// </summary>
		private bool EnsureSortingHelper()
		{
			if (SortingHelper == null)
			{
				SortingHelper = new FreieBerechnungsListeDetailSorting();
				SortingHelper.BindingSourceToSort = DGVDetail.DataSource;
			}

			return SortingHelper != null;
		}
		#endregion
		#endregion
		#endregion

		#endregion

		#region " Vom Komponenten-Designer generierter Code "

		/// <summary>
		/// Verwendete Ressourcen bereinigen.
		/// </summary>
		/// <param name="disposing">True, wenn verwaltete Ressourcen gelöscht werden sollen; andernfalls False.</param>
		protected override void Dispose(bool disposing)
		{
			// The components container is disposed only when disposing is true; the base class is
			// always called.
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private System.ComponentModel.IContainer components;

		/// <summary>
		/// Erforderliche Methode für die Designerunterstützung. 
		/// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
		/// </summary>
		private void InitializeComponent()
		{
			OKGridBase.SortByColumnInfoProviderSetup setup1 = new OKGridBase.SortByColumnInfoProviderSetup();
			this.OkNavigatorDetail = new IxvoTia.Wo5.GUITools.OKNavigator();
			this.PageDetail = new IxvoTia.Wo5.GUITools.OKPage();
			this.DGVDetail = new IxvoTia.Wo5.GUITools.OKGrid();
			this.DGVMain = new IxvoTia.Wo5.GUITools.OKGrid();
			((System.ComponentModel.ISupportInitialize)(this.OkSplitContainerMasterDetail)).BeginInit();
			this.OkSplitContainerMasterDetail.Panel1.SuspendLayout();
			this.OkSplitContainerMasterDetail.Panel2.SuspendLayout();
			this.OkSplitContainerMasterDetail.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.OkNavigatorContent)).BeginInit();
			this.OkNavigatorContent.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.OkHeaderGroupMain)).BeginInit();
			this.OkHeaderGroupMain.Panel.SuspendLayout();
			this.OkHeaderGroupMain.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.OkPanelButtonBar)).BeginInit();
			this.OkPanelButtonBar.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.OkNavigatorDetail)).BeginInit();
			this.OkNavigatorDetail.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.PageDetail)).BeginInit();
			this.PageDetail.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.DGVDetail)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.DGVMain)).BeginInit();
			this.SuspendLayout();
			// 
			// OkSplitContainerMasterDetail
			// 
			this.OkSplitContainerMasterDetail.Location = new System.Drawing.Point(0, 56);
			// 
			// OkSplitContainerMasterDetail.Panel1
			// 
			this.OkSplitContainerMasterDetail.Panel1.Controls.Add(this.DGVMain);
			// 
			// OkSplitContainerMasterDetail.Panel2
			// 
			this.OkSplitContainerMasterDetail.Panel2.Controls.Add(this.OkNavigatorDetail);
			this.OkSplitContainerMasterDetail.Size = new System.Drawing.Size(903, 598);
			this.OkSplitContainerMasterDetail.SplitterDistance = 206;
			// 
			// OkNavigatorContent
			// 
			this.OkNavigatorContent.Bar.BarFirstItemInset = 5;
			this.OkNavigatorContent.Bar.ItemMinimumSize = new System.Drawing.Size(20, 22);
			this.OkNavigatorContent.Bar.TabBorderStyle = Krypton.Toolkit.TabBorderStyle.RoundedFlat;
			this.OkNavigatorContent.Bar.TabStyle = Krypton.Toolkit.TabStyle.HighProfile;
			this.OkNavigatorContent.Button.ButtonDisplayLogic = Krypton.Navigator.ButtonDisplayLogic.None;
			this.OkNavigatorContent.Button.CloseButtonAction = Krypton.Navigator.CloseButtonAction.None;
			this.OkNavigatorContent.Button.CloseButtonDisplay = Krypton.Navigator.ButtonDisplay.Hide;
			this.OkNavigatorContent.StateCommon.Panel.Color1 = System.Drawing.Color.LightGray;
			this.OkNavigatorContent.StateCommon.Panel.Color2 = System.Drawing.Color.LightGray;
			this.OkNavigatorContent.StateNormal.Panel.Color1 = System.Drawing.Color.LightGray;
			this.OkNavigatorContent.StateNormal.Panel.Color2 = System.Drawing.Color.Silver;
			this.OkNavigatorContent.StateNormal.Panel.ColorStyle = Krypton.Toolkit.PaletteColorStyle.SolidDiagonalTopLeftToBottomRight;
			// 
			// OkSearchBarMaster
			// 
			this.OkSearchBarMaster.CombinationColumns = new string[0];
			this.OkSearchBarMaster.Location = new System.Drawing.Point(0, 0);
			// 
			// OkPreselectBarMaster
			// 
			this.OkPreselectBarMaster.Location = new System.Drawing.Point(554, 0);
			this.OkPreselectBarMaster.PreselectChanged += new System.EventHandler(this.OkPreselectBarMaster_ApplyPreselect);
			this.OkPreselectBarMaster.ApplyPreselect += new IxvoTia.Wo5.GUITools.OKCombobox.EditButtonClickHandler(this.OkPreselectBarMaster_ApplyPreselect);
			// 
			// BorderSearchPreselectBottom
			// 
			this.BorderSearchPreselectBottom.Location = new System.Drawing.Point(0, 55);
			this.BorderSearchPreselectBottom.StateCommon.Color1 = System.Drawing.Color.Silver;
			this.BorderSearchPreselectBottom.StateCommon.ColorStyle = Krypton.Toolkit.PaletteColorStyle.SolidDiagonalBottomLeftToTopRight;
			// 
			// Wo5StatusBarMain
			// 
			this.Wo5StatusBarMain.Location = new System.Drawing.Point(0, 717);
			// 
			// OkHeaderGroupMain
			// 
			this.OkHeaderGroupMain.Size = new System.Drawing.Size(1016, 693);
			this.OkHeaderGroupMain.StateCommon.Back.Color1 = System.Drawing.Color.FromArgb(237, 237, 237);
			this.OkHeaderGroupMain.StateCommon.Back.ColorStyle = Krypton.Toolkit.PaletteColorStyle.SolidDiagonalBottomLeftToTopRight;
			this.OkHeaderGroupMain.StateCommon.Border.DrawBorders = Krypton.Toolkit.PaletteDrawBorders.None;
			this.OkHeaderGroupMain.StateCommon.Border.Width = 1;
			this.OkHeaderGroupMain.StateCommon.HeaderPrimary.Border.DrawBorders = Krypton.Toolkit.PaletteDrawBorders.None;
			this.OkHeaderGroupMain.StateCommon.HeaderPrimary.Border.Width = 1;
			this.OkHeaderGroupMain.StateCommon.HeaderPrimary.Content.LongText.Color1 = System.Drawing.Color.WhiteSmoke;
			this.OkHeaderGroupMain.StateCommon.HeaderPrimary.Content.LongText.ColorStyle = Krypton.Toolkit.PaletteColorStyle.SolidDiagonalBottomLeftToTopRight;
			this.OkHeaderGroupMain.StateCommon.HeaderPrimary.Content.Padding = new System.Windows.Forms.Padding(-1, 7, -1, 5);
			this.OkHeaderGroupMain.StateCommon.HeaderPrimary.Content.ShortText.Color1 = System.Drawing.Color.White;
			this.OkHeaderGroupMain.StateCommon.HeaderPrimary.Content.ShortText.Font = new System.Drawing.Font("Microsoft Sans Serif", 15.75F);
			this.OkHeaderGroupMain.StateNormal.Border.DrawBorders = Krypton.Toolkit.PaletteDrawBorders.None;
			this.OkHeaderGroupMain.StateNormal.HeaderPrimary.Border.DrawBorders = Krypton.Toolkit.PaletteDrawBorders.None;
			this.OkHeaderGroupMain.ValuesPrimary.Description = "12.02.2008";
			this.OkHeaderGroupMain.ValuesPrimary.Heading = "... PluginTitle";
			this.OkHeaderGroupMain.ValuesPrimary.Image = null;
			this.OkHeaderGroupMain.ValuesSecondary.Heading = "";
			// 
			// OkBorderEdgeButtonBar
			// 
			this.OkBorderEdgeButtonBar.Size = new System.Drawing.Size(1, 654);
			this.OkBorderEdgeButtonBar.StateCommon.Color1 = System.Drawing.Color.Silver;
			// 
			// OkPanelButtonBar
			// 
			this.OkPanelButtonBar.Size = new System.Drawing.Size(110, 654);
			// 
			// OkButtonSortSplit
			// 
			this.OkButtonSortSplit.Values.ExtraText = "Sortieren";
			this.OkButtonSortSplit.Values.Text = "";
			// 
			// OkButtonSendSplit
			// 
			this.OkButtonSendSplit.Values.ExtraText = "Senden";
			this.OkButtonSendSplit.Values.Text = "";
			// 
			// OkButtonExport
			// 
			this.OkButtonExport.Values.ExtraText = "Exportieren";
			this.OkButtonExport.Values.Text = "";
			// 
			// OkButtonCancel
			// 
			this.OkButtonCancel.Values.ExtraText = "Abbrechen";
			this.OkButtonCancel.Values.Text = "";
			// 
			// OkButtonOK
			// 
			this.OkButtonOK.Values.ExtraText = "OK";
			this.OkButtonOK.Values.Text = "";
			// 
			// OkButtonOKSplit
			// 
			this.OkButtonOKSplit.Values.ExtraText = "OK";
			this.OkButtonOKSplit.Values.Text = "";
			// 
			// OkButtonSettings
			// 
			this.OkButtonSettings.Values.ExtraText = "Einstellungen";
			this.OkButtonSettings.Values.Text = "";
			// 
			// OkButtonFilterSplit
			// 
			this.OkButtonFilterSplit.Values.ExtraText = "Filtern";
			this.OkButtonFilterSplit.Values.Text = "";
			// 
			// OkButtonPrintSplit
			// 
			this.OkButtonPrintSplit.Splitter = false;
			this.OkButtonPrintSplit.Values.ExtraText = "Drucken";
			this.OkButtonPrintSplit.Values.Text = "";
			// 
			// OkButtonNewSplit
			// 
			this.OkButtonNewSplit.Splitter = false;
			this.OkButtonNewSplit.Values.ExtraText = "Neu";
			this.OkButtonNewSplit.Values.Text = "";
			// 
			// OkButtonPrint
			// 
			this.OkButtonPrint.Values.ExtraText = "Drucken";
			this.OkButtonPrint.Values.Text = "";
			// 
			// OkButtonDelete
			// 
			this.OkButtonDelete.Values.ExtraText = "Löschen";
			this.OkButtonDelete.Values.Text = "";
			// 
			// OkButtonEdit
			// 
			this.OkButtonEdit.Values.ExtraText = "Bearbeiten";
			this.OkButtonEdit.Values.Text = "";
			// 
			// OkButtonNew
			// 
			this.OkButtonNew.Values.ExtraText = "Neu";
			this.OkButtonNew.Values.Text = "";
			// 
			// OkButtonClose
			// 
			this.OkButtonClose.Values.ExtraText = "Schließen";
			this.OkButtonClose.Values.Text = "";
			// 
			// OkNavigatorDetail
			// 
			this.OkNavigatorDetail.Bar.TabBorderStyle = Krypton.Toolkit.TabBorderStyle.RoundedFlat;
			this.OkNavigatorDetail.Bar.TabStyle = Krypton.Toolkit.TabStyle.HighProfileSolid;
			this.OkNavigatorDetail.Button.ButtonDisplayLogic = Krypton.Navigator.ButtonDisplayLogic.None;
			this.OkNavigatorDetail.Button.CloseButtonAction = Krypton.Navigator.CloseButtonAction.None;
			this.OkNavigatorDetail.Button.CloseButtonDisplay = Krypton.Navigator.ButtonDisplay.Hide;
			this.OkNavigatorDetail.Dock = System.Windows.Forms.DockStyle.Fill;
			this.OkNavigatorDetail.Group.GroupBackStyle = Krypton.Toolkit.PaletteBackStyle.InputControlStandalone;
			this.OkNavigatorDetail.Group.GroupBorderStyle = Krypton.Toolkit.PaletteBorderStyle.InputControlStandalone;
			this.OkNavigatorDetail.Location = new System.Drawing.Point(10, 0);
			this.OkNavigatorDetail.Name = "OkNavigatorDetail";
			this.OkNavigatorDetail.PageBackStyle = Krypton.Toolkit.PaletteBackStyle.InputControlStandalone;
			this.OkNavigatorDetail.Pages.AddRange(new Krypton.Navigator.KryptonPage[] {
            this.PageDetail});
			this.OkNavigatorDetail.Size = new System.Drawing.Size(883, 375);
			this.OkNavigatorDetail.TabIndex = 4;
			this.OkNavigatorDetail.Text = "okNavigator1";
			// 
			// PageDetail
			// 
			this.PageDetail.Controls.Add(this.DGVDetail);
			this.PageDetail.MinimumSize = new System.Drawing.Size(50, 50);
			this.PageDetail.Name = "PageDetail";
			this.PageDetail.Padding = new System.Windows.Forms.Padding(0, 15, 0, 0);
			this.PageDetail.Size = new System.Drawing.Size(881, 352);
			this.PageDetail.Text = "Listeneinträge";
			this.PageDetail.TextDescription = "";
			this.PageDetail.TextTitle = "";
			this.PageDetail.ToolTipTitle = "Page ToolTip";
			this.PageDetail.UniqueName = "42EEE3C54292461542EEE3C542924615";
			this.PageDetail.Visible = false;
			// 
			// DGVDetail
			// 
			this.DGVDetail.AllowUserToAddRows = false;
			this.DGVDetail.AllowUserToOrderColumns = true;
			this.DGVDetail.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.DGVDetail.Dock = System.Windows.Forms.DockStyle.Fill;
			this.DGVDetail.DrawInfoNoData = false;
			this.DGVDetail.Location = new System.Drawing.Point(0, 15);
			this.DGVDetail.Name = "DGVDetail";
			this.DGVDetail.NonSortableMode = false;
			this.DGVDetail.RowHeadersWidth = 20;
			this.DGVDetail.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.DisableResizing;
			this.DGVDetail.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
			this.DGVDetail.Size = new System.Drawing.Size(881, 337);
			this.DGVDetail.TabIndex = 7;
			this.DGVDetail.SortRequest += new IxvoTia.Wo5.GUITools.OKGrid.SortRequestHandler(this.DGVDetail_SortRequest);
			// 
			// DGVMain
			// 
			this.DGVMain.AllowUserToAddRows = false;
			this.DGVMain.AllowUserToOrderColumns = true;
			this.DGVMain.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.DGVMain.DrawInfoNoData = false;
			this.DGVMain.Location = new System.Drawing.Point(23, 30);
			this.DGVMain.Name = "DGVMain";
			this.DGVMain.NonSortableMode = false;
			this.DGVMain.RowHeadersWidth = 20;
			this.DGVMain.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.DisableResizing;
			this.DGVMain.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
			this.DGVMain.Size = new System.Drawing.Size(269, 72);
			setup1.Provider = this.OkButtonSortSplit;
			this.DGVMain.SortInfoProviders.Add(setup1);
			this.DGVMain.TabIndex = 7;
			// 
			// FreieBerechnungslisteVerwalten
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
			this.ClientSize = new System.Drawing.Size(1016, 741);
			this.Name = "FreieBerechnungslisteVerwalten";
			this.ShowOkNavigatorContent = false;
			this.Text = "WinOffice pro 5.2  -  Mandant: ";
			this.OkSplitContainerMasterDetail.Panel1.ResumeLayout(false);
			this.OkSplitContainerMasterDetail.Panel2.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.OkSplitContainerMasterDetail)).EndInit();
			this.OkSplitContainerMasterDetail.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.OkNavigatorContent)).EndInit();
			this.OkNavigatorContent.ResumeLayout(false);
			this.OkHeaderGroupMain.Panel.ResumeLayout(false);
			this.OkHeaderGroupMain.Panel.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.OkHeaderGroupMain)).EndInit();
			this.OkHeaderGroupMain.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.OkPanelButtonBar)).EndInit();
			this.OkPanelButtonBar.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.OkNavigatorDetail)).EndInit();
			this.OkNavigatorDetail.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.PageDetail)).EndInit();
			this.PageDetail.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.DGVDetail)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.DGVMain)).EndInit();
			this.ResumeLayout(false);

		}

		/// <summary>
		/// Controls created in InitializeComponent: the detail navigator holds PageDetail, which
		/// holds DGVDetail, while DGVMain sits in the first panel of the split container.
		/// </summary>
		private OKNavigator OkNavigatorDetail;
		private OKGrid DGVDetail;
		private OKGrid DGVMain;
		private OKPage PageDetail;

		#endregion " Vom Komponenten-Designer generierter Code "
	}}
