/*
 * Runs a master-detail window for inventory lists. A master grid of TInventur rows sits above a
 * detail grid of their entries, and a preselection bar narrows the master rows by TouchDate year
 * or by InventurID. Initialize registers the preselections, both grid bindings and the command
 * states, while the data overrides build loader settings, the access strings, the DataSet and its
 * bindings for the single key "Inventurlisten". GetDataSet caches the Sperrdatum column, which the
 * virtual-mode cell handlers read for a lock icon and tooltip. HandlePrintJob chooses its
 * behaviour from PrintContext, which Prepare_PrintJob sets under PrintLock just before PrintList.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;

using IxvoTia.Wo5.Buchhaltung.Properties;
using IxvoTia.Wo5.Constants;
using IxvoTia.Wo5.GUIBase.Helpers;
using IxvoTia.Wo5.GUITools;
using IxvoTia.OfficeKit;
using IxvoTia.OfficeKit.Helpers;
using IxvoTia.OfficeKit.Plugin.PluginInterfaces;
using IxvoTia.OfficeKit.Plugin.HandlingInterfaces;
using IxvoTia.OfficeKit.GUIBase.BaseForms;
using IxvoTia.OfficeKit.Shared;
using IxvoTia.OfficeKit.DataBase.DataTableTyping;
using IxvoTia.OfficeKit.Printing;
using IxvoTia.OfficeKit.Data;
using IxvoTia.OfficeKit.Data.Conditions;
using IxvoTia.OfficeKit.Data.Conditions.Objects;
using IxvoTia.OfficeKit.Data.Conditions.Compare;
using IxvoTia.OfficeKit.Data.Conditions.Logic;
using IxvoTia.OfficeKit.Krypton.Toolkit;


namespace IxvoTia.Wo5.Buchhaltung
{
	/// <summary>
	/// VerwaltungsFormular für Inventurlisten, Informationsquelle
	/// </summary>
	[MenuListedPluginExt(CompanyId: "KIT",
						 PluginId: "InventurlistenVerwaltung",
						 ConfigurationId: "Allgemein",
						 PluginTitle: "Inventurlisten",
						 PluginSubtitle: "",
						 Description: "Verwalten Sie Ihre Inventurlisten.",
						 HtmlColor: "#8A19CA",
						 CategoryEnum: MenuCategorys.Buchhaltung,
						 DisplayText: "Inventurlisten (verwalten)",
						 SortCode: "KIT3.0000",
						 Scope: OfficeKit.UserAccessRights.StandardScopes.ArbeitMitInventurlisten,
						 MinimalRight: OfficeKit.UserAccessRights.Right.InventurlistenAufrufen,
						 RequiredLicense: "")]
	public sealed partial class InventurlistenVerwaltung : Wo5MasterDetailFiltered
	{
		#region Formular->Verwendete Feldnamen

		/// <summary>
		/// Composite id for remote calls: plugin id, a dot, an action, a separator and a category.
		/// For example, with "KIT.InventurlisteDiskret", "NeuVonTemplate", "+" and "Normal" it
		/// yields "KIT.InventurlisteDiskret.NeuVonTemplate+Normal".
		/// </summary>
		private const string CreationIdFormat = "{0}.{1}{2}{3}";
		private const string FieldName_InventurID = "InventurID";
		/// <summary>
		/// Column that the year preselections compare; it is wrapped in square brackets when the
		/// qualified field is built below.
		/// </summary>
		private const string FieldName_TouchDate = "TouchDate";
		#endregion

		#region Formular->Verwendete Konstanten

		/// <summary>
		/// Key shared by the preselection where-conditions, the data bindings, the page definition,
		/// the loader switch and the delete marker; these must all use the same string.
		/// </summary>
		private const string DataSetKey_Inventur = "Inventurlisten";
		private const string DataSet_InventurMain = "TInventur";
		private const string PrimaryKey_Inventur = "InventurID";

		/// <summary>
		/// Name under which the detail grid is bound; DataSet_AttachServices also matches it
		/// against parent relation names, so it must equal a relation name in the loaded DataSet.
		/// </summary>
		private const string DataSet_InventurDetails = "TInventur_TInventurDetail";
		private const string PageName_Inventurliste = "Inventurlisten";
		private const string CompanyID_PluginID_Inventurliste = "KIT.InventurlisteDiskret";
		private const string PrintCategory_Normal = "Normal";
		private const string PrintDisplay_Normal = "Inventurlisten";

		/// <summary>
		/// Both values are read once from throwaway TInventur instances, so the filters and row
		/// selectors follow the typed table's own name and key.
		/// </summary>
		private static string TableName_Inventur = new TInventur().Name;
		private static string Col_ColumnName_InventurID = new TInventur().PrimaryKey;

		/// <summary>
		/// TouchDate qualified by the TInventur table name; all three year conditions below compare
		/// against it.
		/// </summary>
		private static IxvoTia.OfficeKit.Data.Conditions.Objects.FULLYQUALIFIEDFIELD<DateTime> DateInventur = new IxvoTia.OfficeKit.Data.Conditions.Objects.FULLYQUALIFIEDFIELD<DateTime>(TableName_Inventur, string.Format("[{0}]", FieldName_TouchDate));
		/// <summary>
		/// True for lists touched on or after the DTI.ThisYear boundary.
		/// </summary>
		private static IxvoTia.OfficeKit.Data.Conditions.SqlConditionObject<bool> ThisYearInventur = new IxvoTia.OfficeKit.Data.Conditions.Compare.MOREOREQUAL<DateTime>(DateInventur, IxvoTia.Wo5.Constants.DTI.ThisYear);
		/// <summary>
		/// Lists from the previous year: TouchDate at or after DTI.LastYear and strictly before
		/// DTI.ThisYear. With the upper bound exclusive, no row falls under both this condition and
		/// ThisYearInventur.
		/// </summary>
		private static IxvoTia.OfficeKit.Data.Conditions.SqlConditionObject<bool> LastYearKorrespondenz = new IxvoTia.OfficeKit.Data.Conditions.Logic.ALL(
				new IxvoTia.OfficeKit.Data.Conditions.SqlConditionObjectArray<bool>(
						new IxvoTia.OfficeKit.Data.Conditions.SqlConditionObject<bool>[] {
											new IxvoTia.OfficeKit.Data.Conditions.Compare.MOREOREQUAL<DateTime>(DateInventur, IxvoTia.Wo5.Constants.DTI.LastYear),
											new IxvoTia.OfficeKit.Data.Conditions.Compare.LESS<DateTime>(DateInventur, IxvoTia.Wo5.Constants.DTI.ThisYear)
						}));
		/// <summary>
		/// Lists older than DTI.LastYear; the boundary is exclusive here and inclusive in the
		/// previous-year condition, so a boundary date counts only as last year.
		/// </summary>
		private static IxvoTia.OfficeKit.Data.Conditions.SqlConditionObject<bool> BeforeLastYearInventur = new IxvoTia.OfficeKit.Data.Conditions.Compare.LESS<DateTime>(DateInventur, IxvoTia.Wo5.Constants.DTI.LastYear);

		private static IxvoTia.OfficeKit.Data.Conditions.Objects.FULLYQUALIFIEDFIELD<Int32> ZaehlerInventur = new IxvoTia.OfficeKit.Data.Conditions.Objects.FULLYQUALIFIEDFIELD<int>(TableName_Inventur, "InventurID");
		/// <summary>
		/// Matches only rows whose InventurID equals the literal -1.
		/// </summary>
		private static IxvoTia.OfficeKit.Data.Conditions.SqlConditionObject<bool> NoInventur = new IxvoTia.OfficeKit.Data.Conditions.Compare.EQUAL<int>(ZaehlerInventur, new IxvoTia.OfficeKit.Data.Conditions.Objects.LITERAL<int>(-1));
		#endregion

		#region Formular->Designer->Felder

		private ContextMenuCreationHelper CMCHelper = new ContextMenuCreationHelper();

		/// <summary>
		/// Guards the pair of steps in Prepare_PrintJob that sets PrintContext and starts
		/// PrintList, so HandlePrintJob sees the context that belongs to that job.
		/// </summary>
		private object PrintLock = new object();
		#endregion

		/// <summary>
		/// Initialisiert eine neue Instanz der <see cref="InventurlistenVerwaltung"/> Klasse.
		/// </summary>
		public InventurlistenVerwaltung()
		{
			// InitializeComponent runs between SuspendLayout and ResumeLayout, and DPI scaling is
			// set afterwards, so the designer layout is applied once at a 96-DPI baseline.
			SuspendLayout();
			InitializeComponent();
			AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			ResumeLayout(false);

			// Context infos are attached before the grids are styled and before any handler below
			// is wired.
			AttachContextInfos();

			SetGridLayout(DGVMainInventurliste, Wo5MainWindow.GridAppearance.MasterReadOnly);
			SetGridLayout(DGVDetailInventurlisteneintraege, Wo5MainWindow.GridAppearance.DetailReadOnly);

			// While a page is being selected, its name becomes the header text of the first sort
			// info provider, the one InitializeComponent registers with the sort split button.
			OkNavigatorContent.Selecting += OkNavigatorContent_Selecting;

			DGVMainInventurliste.CellDoubleClick += DGVMainInventurliste_CellDoubleClick;
			// Lets the Delete key run the same delete command as the button, with the same rights
			// and confirmation checks.
			this.DGVMainInventurliste.KeyDown += new System.Windows.Forms.KeyEventHandler(this.DGVMainInventurliste_KeyDown);
			this.OkButtonPrintSplit.GotFocus += new System.EventHandler(this.OkButtonPrintSplit_GotFocus);
			// Both focus and drop-down call CreateCMI_MasterPrint, so the print menu is built
			// whichever way the split button is reached.
			this.OkButtonPrintSplit.DropDown += new EventHandler<ContextPositionMenuArgs>(this.OkButtonPrintSplit_DropDown);
		}

		/// <summary>
		/// Wird aufgerufen, wenn der Inhalt des ServicePanels angezeigt werden soll
		/// </summary>
		/// <param name="sender">Ereignisabsender</param>
		/// <param name="e">Ereignisdaten</param>
		protected override void OnContextInformation(object sender, OKInfoEventArgs e)
		{
			// Only forwards to the base class; no extra service panel content is added here.
			base.OnContextInformation(sender, e);
		}


		private void OkPreselectBarMaster_ApplyPreselect(object sender, EventArgs e)
		{
			// Both PreselectChanged and ApplyPreselect land here and rebuild the filtered data
			// manager, so the loader picks up the newly chosen preselection's where-condition.
			InitFilteredDataSetManager();
		}

		private void OkNavigatorContent_Selecting(object sender, IxvoTia.OfficeKit.Krypton.Navigator.KryptonPageCancelEventArgs e)
		{
			((KitContextMenuProviderBase.ContextMenuProviderSetup)DGVMainInventurliste.SortInfoProviders[0]).HeaderText = e.Item.Name;
		}

		/// <summary>
		/// Initialisiert die Standardnavigation mit den aktuell verfügbaren GUI-Elementen
		/// </summary>
		protected override void InitializeNavigation()
		{
			// In the "Grundeinstellung" configuration the bar offers only OK and Cancel; every
			// other configuration gets the full management bar.
			if (ConfigIdP == "Grundeinstellung")
			{
				base.InitializeNavigation(OkPanelButtonBar,
											OkButtonOK,
											OkButtonCancel);

				OkButtonOK.TabIndex = 0;
				OkButtonCancel.TabIndex = 1;
			}
			else
			{
				// Arguments are positional slots of the base method; each null leaves that slot
				// without a button.
				base.InitializeNavigation(OkPanelButtonBar,
											OkButtonClose,
											null,
											null,
											null,
											OkButtonNew,
											OkButtonEdit,
											OkButtonDelete,
											null,
											OkButtonPrintSplit,
											null,
											OkButtonSortSplit,
											OkButtonFilterSplit);

				// Tab order follows the left-to-right button order passed above.
				OkButtonClose.TabIndex = 0;
				OkButtonNew.TabIndex = 1;
				OkButtonEdit.TabIndex = 2;
				OkButtonDelete.TabIndex = 3;
				OkButtonPrintSplit.TabIndex = 4;
				OkButtonSortSplit.TabIndex = 5;
				OkButtonFilterSplit.TabIndex = 6;
			}
		}

		/// <summary>
		/// Grundlegende Initialisierung durchführen
		/// </summary>
		protected override void Initialize()
		{
			// Each preselection carries a where-condition stored under the Inventurlisten key,
			// which GetDataSetLoaderInfos later fetches through OkPreselectBarMaster[DataSetKey].
			var psi_ThisYearInventur = new OKPreselectBar.Preselection("Inventurlisten aus diesem Jahr");
			psi_ThisYearInventur.WhereConditions.Add(DataSetKey_Inventur, ThisYearInventur);

			var psi_LastYearKorrespondenz = new OKPreselectBar.Preselection("Inventurlisten aus dem letzten Jahr");
			psi_LastYearKorrespondenz.WhereConditions.Add(DataSetKey_Inventur, LastYearKorrespondenz);

			var psi_BeforeLastYearInventur = new OKPreselectBar.Preselection("Inventurlisten vor dem letzten Jahr");
			psi_BeforeLastYearInventur.WhereConditions.Add(DataSetKey_Inventur, BeforeLastYearInventur);

			var psi_NoInventur = new OKPreselectBar.Preselection("Keine Inventurlisten");
			psi_NoInventur.WhereConditions.Add(DataSetKey_Inventur, NoInventur);

			// The entry "Alle Inventurlisten" has no where-condition, so selecting it leaves the
			// master rows unfiltered.
			var ssi_SessionState = new OKPreselectBar.SessionInfo(0,
							new[] { new OKPreselectBar.Preselection("Alle Inventurlisten"),
								psi_NoInventur,
								psi_ThisYearInventur,
								psi_LastYearKorrespondenz,
								psi_BeforeLastYearInventur});

			OkPreselectBarMaster.SessionState = ssi_SessionState;

			// Binds the master table first; the returned mapping is the parent for the detail
			// binding on the next line.
			BindingSourceToDataGridMapping Mapping_Main_Inventurlisten = Add_DataSetBinding(DataSetKey_Inventur, DataSet_InventurMain, DGVMainInventurliste);

			Add_DataSetBinding(DataSetKey_Inventur, DataSet_InventurDetails, Mapping_Main_Inventurlisten, DGVDetailInventurlisteneintraege);

			// Ties the Inventurlisten key to its page source and to the master grid, detail grid
			// and detail page.
			Add_PageDefinition(DataSetKey_Inventur,
				new[] { new PageSource(PageName_Inventurliste) }
				,
				DGVMainInventurliste,
				DGVDetailInventurlisteneintraege,
				PageDetailInventurlisteneinträge);

			// New, new-as-copy, new-split and delete need the manage right; edit and print only
			// need the view right checked below.
			if (UserAccessRights.HasUserRight(OfficeKit.UserAccessRights.StandardScopes.ArbeitMitInventurlisten,
				OfficeKit.UserAccessRights.Right.InventurlistenVerwalten))
			{
				CmdNew.Enabled = true;
				CmdNewAsCopy.Enabled = true;
				this.CmdNewSplit.Enabled = true;
				this.CmdDelete.Enabled = true;
			}
			else
			{
				CmdNew.Enabled = false;
				CmdNewAsCopy.Enabled = false;
				this.CmdNewSplit.Enabled = false;
				this.CmdDelete.Enabled = false;
			}

			if (UserAccessRights.HasUserRight(OfficeKit.UserAccessRights.StandardScopes.ArbeitMitInventurlisten,
				OfficeKit.UserAccessRights.Right.InventurlistenBetrachten))
			{
				CmdEdit.Enabled = true;
				CmdPrintSplit.Enabled = true;
			}
			else
			{
				CmdEdit.Enabled = false;
				CmdPrintSplit.Enabled = false;
			}

			// Runs after the preselections, bindings and command states have been set up.
			base.Initialize();
		}

		protected override void FinishInitDefault_PostBinding(string DataSetKey, Dictionary<string, BindingSourceToDataGridMapping> Mappings)
		{
			base.FinishInitDefault_PostBinding(DataSetKey, Mappings);
			// After binding, focus goes to the master grid when it has rows; otherwise it goes to
			// the New button so an empty list can be filled straight away.
			if (DataTableInBindingSourceTools.DataAvailable(DGVMainInventurliste.DataSource))
			{
				if (DGVMainInventurliste.CanFocus)
				{
					DGVMainInventurliste.Focus();
				}
			}
			else
			{
				if (OkButtonNew.CanFocus)
				{
					OkButtonNew.Focus();
				}
			}
		}

		protected override void SplitContainerMasterDetail_SplitterMoved(object sender, SplitterEventArgs e)
		{
			// Only forwards to the base class.
			base.SplitContainerMasterDetail_SplitterMoved(sender, e);
		}

		/// <summary>
		/// Set in GetDataSet and read by both cell handlers; it stays null until GetDataSet has
		/// returned a non-null DataSet.
		/// </summary>
		DataColumnParser.ColumnMappingDictionary Mapping;
		DataColumn Col_Sperrdatum;

		/// <summary>
		/// Gibt ein DataSet zurück, welches zur Nutzung vorbereitet ist (gefiltert, sortiert)
		/// </summary>
		/// <param name="DataSetKey">Der zu öffnende DataSet-Name</param>
		/// <returns>Ein fertig vorbereitetes DataSet</returns>
		protected override System.Data.DataSet GetDataSet(string DataSetKey)
		{
			System.Data.DataSet ds = base.GetDataSet(DataSetKey);

			if (ds != null)
			{
				// The Sperrdatum column is looked up again every time a DataSet is fetched, so the
				// cached column always belongs to the latest table.
				DataTable Table_Inventur = ds.Tables[new TInventur().Name];
				Mapping = DataColumnParser.GetMappingDictionary(Table_Inventur);
				Col_Sperrdatum = Mapping["Sperrdatum"];
			}

			return ds;
		}

		/// <summary>
		/// Gibt die Datenbank-Lese-Informationen zurück
		/// </summary>
		/// <param name="DataSetKey">Der abzurufende DataSet-Name</param>
		protected override DataSetLoaderInfos GetDataSetLoaderInfos(string DataSetKey)
		{
			// Only the Inventurlisten key is configured here; any other key throws.
			DataSetLoaderInfos cdsli = base.GetDataSetLoaderInfos(DataSetKey);

			switch (DataSetKey)
			{
				case DataSetKey_Inventur:
				// Hooks DataSet_AttachServices to wire bindings, search and filter drop-downs when
				// the data is attached.
				cdsli.AttachServices = DataSet_AttachServices;
					cdsli.Mode = DataSetLoaderMode.RefreshService;
					break;
				default:
					throw new Exception(
						string.Format("Keine Definitionen für DataSetKey: {1}",
							Environment.NewLine,
							DataSetKey
							)
						);
			}

			// The where-condition is the one stored for this key by the currently selected
			// preselection.
			cdsli.WhereCondition = OkPreselectBarMaster[DataSetKey];

			return cdsli;
		}

		protected override void GetDataSetAccessStrings(string DataSetKey, out string DataSetURL, out string FilterConfigName)
		{
			// For example, CompanyId "A", PluginId "B" and key "Inventurlisten" give
			// "A.B_Inventurlisten", which is also passed on to build the DBMS DataSet URI.
			FilterConfigName = string.Format("{0}.{1}_{2}",
				PluginInit.CompanyId,
				PluginInit.PluginId,
				DataSetKey);

			DataSetURL = OfficeKitHelpers.GetDataSetURI(
								OfficeKitHelpers.DataSetTarget.DBMS,
								(this as IPluginHelperHandling).GetPluginInfo(),
								FilterConfigName,
								"Allgemein"
								);
		}

		private void DataSet_AttachServices(
			string DataSetKey,
			System.Data.DataSet Data,
			OKBindingSource[] Sources,
			ISearchFilter[] Searches,
			out System.Data.DataTable[] TablesForChangeService,
		out FilteredDataSetManager.FilterableObjectInfo[] ObjectsWithFilterDropDown
			)
		{
			// Collects only the tables that got a grid binding; unbound tables are not handed to
			// the change service.
			List<System.Data.DataTable> dataTableList = new List<System.Data.DataTable>();
			var objectsWithFilterDropDownList = new List<FilteredDataSetManager.FilterableObjectInfo>();

			for (int i = 0; i < Data.Tables.Count; i++)
			{
				DataTable TableIterator = Data.Tables[i];

				// A table is looked up first by its own name; if that fails, each parent relation
				// name is tried in turn and the loop stops at the first binding found. This is how
				// the detail table, bound under its relation name, is found.
				BindingSourceToDataGridMapping mapping = GetBinding(DataSetKey, TableIterator.TableName);

				for (int j = 0; j < TableIterator.ParentRelations.Count && mapping == null; j++)
				{
					mapping = GetBinding(DataSetKey, TableIterator.ParentRelations[j].RelationName);
				}

				if (mapping != null)
				{
					// Sources and Searches are indexed like Data.Tables, so slot i always refers
					// to table i.
					Sources[i] = mapping.BindToData(Data);

					// Only the first table, the master, gets a search session and a filter
					// drop-down entry built from the grid's and the filter button's first menu
					// access.
					if (i == 0)
					{
						Searches[i] = OkSearchBarMaster.CreateSession();
						var menuAccesses = new KitContextMenuProviderBase.MenuAccess[]
							{
								((IKitContextMenuProvider)mapping.Grid).KitContextMenu.AvailableMenuAccesses[0],
								((IKitContextMenuProvider)OkButtonFilterSplit).KitContextMenu.AvailableMenuAccesses[0]
							};

						string txt = null;
						switch (DataSetKey)
						{
							case DataSetKey_Inventur:
								txt = "{0} filtern";
								break;
						}

						objectsWithFilterDropDownList.Add(new FilteredDataSetManager.FilterableObjectInfo(DataSetKey, txt, menuAccesses, TableIterator));
					}

					dataTableList.Add(TableIterator);
				}
			}

			// Both out arrays are assigned on every path, and are empty when no table had a
			// binding.
			TablesForChangeService = dataTableList.ToArray();
			ObjectsWithFilterDropDown = objectsWithFilterDropDownList.ToArray();
		}
		/// <summary>
		/// Prüft, ob DataSets aktualisiert werden sollen, weil sich Inhalte geändert haben
		/// </summary>
		/// <param name="DataSetKey">der zu ändernde DataSet</param>
		/// <param name="RefreshType">gewünschte Aktion</param>
		/// <returns>true, wenn der Inhalt aktualisiert werden konnte</returns>
		protected override bool UpdateDataSet(string DataSetKey, RefreshType RefreshType)
		{
			// Only a key equal to this literal reaches the base update; every other key, including
			// Inventurlisten, returns true without calling it.
			switch (DataSetKey)
			{
				case "DataSet braucht Db-Update":
					break;
				default:
					return true;
			}

			return base.UpdateDataSet(DataSetKey, RefreshType);
		}

		private void DGVMainInventurliste_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
		{
			// Double-clicking needs the view right; a click on the column header row, index -1,
			// opens nothing.
			if (GUIHelpers.HasUserRight(OfficeKit.UserAccessRights.StandardScopes.ArbeitMitInventurlisten,
				OfficeKit.UserAccessRights.Right.InventurlistenBetrachten, true))
			{
				if (e.RowIndex != -1)
				{
					CmdEdit.PerformExecute();
				}
			}
		}

		protected override void CmdNewEditRemote_FromGrid(object sender, EventArgs e)
		{
			// Does nothing while a modal plugin is open.
			if (!ModalPluginOpened)
			{
				OfficeKit.GUIBase.BaseForms.Wo5MainWindow.CallMode cm = OfficeKit.GUIBase.BaseForms.Wo5MainWindow.CallMode.Edit_NoResult;
				OfficeKit.GUIBase.BaseForms.Wo5MainWindow.CallType ct = OfficeKit.GUIBase.BaseForms.Wo5MainWindow.CallType.NewWithSettings;
				string CreationParamEntityId = string.Empty;
				string Parameter2 = PrintCategory_Normal;

				// The call type comes from the context menu item's Tag; CmdNew itself maps to
				// NewWithSettings, and any other command maps to Edit. Types other than the three
				// handled below return without action.
				if (sender is KryptonContextMenuItem)
				{
					ct = (OfficeKit.GUIBase.BaseForms.Wo5MainWindow.CallType)((KryptonContextMenuItem)sender).Tag;
				}
				else if (sender is OKCommand)
				{
					if (sender == CmdNew)
					{
						ct = OfficeKit.GUIBase.BaseForms.Wo5MainWindow.CallType.NewWithSettings;
					}
					else
					{
						ct = OfficeKit.GUIBase.BaseForms.Wo5MainWindow.CallType.Edit;
					}
				}
				switch (ct)
				{
					case OfficeKit.GUIBase.BaseForms.Wo5MainWindow.CallType.NewWithSettings:
						CreationParamEntityId = string.Format(CreationIdFormat, CompanyID_PluginID_Inventurliste, "NeuVonTemplate", "+", Parameter2);
						cm = OfficeKit.GUIBase.BaseForms.Wo5MainWindow.CallMode.TemplateNew_ResultingId;
						break;

					case OfficeKit.GUIBase.BaseForms.Wo5MainWindow.CallType.NewAsCopy:
						CreationParamEntityId = string.Format(CreationIdFormat, CompanyID_PluginID_Inventurliste, "NeuAlsKopie", "+", Parameter2);
						cm = OfficeKit.GUIBase.BaseForms.Wo5MainWindow.CallMode.FromExistingNew_ResultingId;
						break;

					case OfficeKit.GUIBase.BaseForms.Wo5MainWindow.CallType.Edit:
						CreationParamEntityId = string.Format(CreationIdFormat, CompanyID_PluginID_Inventurliste, "Bearbeiten", "+", Parameter2);
						cm = OfficeKit.GUIBase.BaseForms.Wo5MainWindow.CallMode.Edit_NoResult;
						break;
					default:
						return;
				}

				int NewRow = 0;

				DataTableInBindingSourceTools.CurrentRowSelector MCR = null;
				// A row selector is only needed for create modes, whose result is a new key to
				// select; editing keeps the current row.
				if (cm != OfficeKit.GUIBase.BaseForms.Wo5MainWindow.CallMode.Edit_NoResult)
				{
					MCR = new DataTableInBindingSourceTools.CurrentRowSelector(DGVMainInventurliste, PrimaryKey_Inventur);
				}

				// The base returns a row key; it is greater than 0 only when a row was created or
				// edited, and only then is the master row selected and the detail refreshed.
				NewRow = base.CmdNewEditRemote_FromGrid<TInventur>(DGVMainInventurliste, CreationParamEntityId,
					cm,
					MCR);

				if (NewRow > 0)
				{
					if (cm != OfficeKit.GUIBase.BaseForms.Wo5MainWindow.CallMode.Edit_NoResult)
					{
						MCR.SelectCurrentRowByKey(NewRow);
					}

					base.UpdateOnDemandDetailDataHandler(TriggerTyp.CurrentItemChanged, RefreshData.Always, string.Empty);
				}
			}
		}

		private void DGVMainInventurliste_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Delete)
			{
				// Called with null sender and args; CmdDelete_Execute does not use them.
				CmdDelete_Execute(null, null);
			}
		}

		protected override void CmdDelete_Execute(object sender, EventArgs e)
		{
			// The conditions short-circuit in order: rows present, manage right, then user
			// confirmation, so no dialog appears for an empty grid or a user without the right.
			if (DataTableInBindingSourceTools.DataAvailable(DGVMainInventurliste.DataSource) &&
				GUIHelpers.HasUserRight(OfficeKit.UserAccessRights.StandardScopes.ArbeitMitInventurlisten,
				OfficeKit.UserAccessRights.Right.InventurlistenVerwalten, true) &&
				ConfirmDeletion(DGVMainInventurliste, false))
			{
				// InsideDbUpdate names the key being written while the lock is held, and the
				// finally block clears it again even if the delete throws.
				lock (InsideDbUpdateLock)
				{
					InsideDbUpdate = DataSetKey_Inventur;

					DGVMainInventurliste.SuspendPaint();
					try
					{
						Cursor.Current = Cursors.WaitCursor;

						// Deletes the rows chosen from the master grid through the loader
						// registered for this key.
						bool DeletionState = AnyTable.DeleteRows(DataSetKeyToLoaderHelper[DataSetKey_Inventur] as IDataBaseManager, base.GetDataRowsToProceed(DGVMainInventurliste, false), false);

						if (DeletionState)
						{
							// The selection is cleared only after a successful delete.
							DGVMainInventurliste.ClearSelection();
						}

						Cursor.Current = Cursors.Default;
						InformDeletionResult(DeletionState);
					}
					finally
					{
						DGVMainInventurliste.ResumePaint(true);
						InsideDbUpdate = null;

						// When the last rows are gone, the bindings are reset so the empty grid is
						// redrawn.
						if (!DataTableInBindingSourceTools.DataAvailable(DGVMainInventurliste.DataSource))
						{
							DGVMainInventurliste.DataSource.ResetBindings(true);
						}
					}
				}
			}
		}

		private Boolean MainCall = false;
		// Vorlauf für den Master-Ausdruck

		private bool Prepare_PrintJob(object sender, EventArgs e)
		{
			// Returns false only when the master grid has no rows; in every other case, including
			// an open modal plugin, it returns true.
			if (!ModalPluginOpened)
			{
				if (!DataTableInBindingSourceTools.DataAvailable(DGVMainInventurliste.DataSource))
				{
					return false;
				}

				OfficeKit.GUIBase.BaseForms.Wo5MainWindow.CallType_PrintSend ct =
					OfficeKit.GUIBase.BaseForms.Wo5MainWindow.CallType_PrintSend.Print;

				if (sender is KryptonContextMenuItem)
				{
					// Without a menu item the job prints to the printer; a menu item's Tag selects
					// PDF or Excel instead, and any other tag throws NotImplementedException.
					ct = (OfficeKit.GUIBase.BaseForms.Wo5MainWindow.CallType_PrintSend)((KryptonContextMenuItem)sender).Tag;
				}

				// Was wird gedruckt?
				string Parameter2 = PrintCategory_Normal;    // und welches Formatobjekt

				string RootId = "Inventurlisten";
				// Display is built from the company id, plugin id and "Normal", for example
				// "A.B.Normal".
				string Display = string.Format("{0}.{1}.{2}", this.PluginInit.CompanyId, this.PluginInit.PluginId, Parameter2);

				PrintJob.Targets pt = PrintJob.Targets.Undefined;

				switch (ct)
				{
					case OfficeKit.GUIBase.BaseForms.Wo5MainWindow.CallType_PrintSend.Print:
						pt = PrintJob.Targets.Printer;
						break;

					case OfficeKit.GUIBase.BaseForms.Wo5MainWindow.CallType_PrintSend.SaveAsPDF:
						pt = PrintJob.Targets.PDF;
						break;

					case OfficeKit.GUIBase.BaseForms.Wo5MainWindow.CallType_PrintSend.SaveAsEXCEL:
						pt = PrintJob.Targets.Excel;
						break;

					default:
						throw new NotImplementedException("Diese Druck-Ausgabe wird nicht unterstützt.");
				}

				// Each case that reaches this line has set a target, since the default case
				// throws.
				if (pt != PrintJob.Targets.Undefined)
				{
					lock (PrintLock)
					{
						// PrintContext is stored before PrintList so that HandlePrintJob can read
						// it.
						PrintContext = ct;
						PrintList(Display, RootId, pt, PrintJob.Types.ListWithHeading, null);
					}
				}
			}

			return true;
		}

		CallType_PrintSend PrintContext;

		/// <summary>
		/// Druckauftrag ausführen
		/// </summary>
		/// <param name="PA">Druck-Adapter, der für den Druckauftrag benötigt wird</param>
		/// <param name="PJ">Key-Value-Definitionsdokument für den Druckauftrag</param>
		/// <param name="performPrint">true, wenn der Druck ausgeführt werden soll, sonst false</param>
		/// <returns>Ergebnis des Druckauftrages</returns>
		protected override KitPrintJobResult HandlePrintJob(IPrintAdapter PA, PrintJob PJ, bool performPrint = true)
		{
			// Each of the three supported contexts lets the user choose between all rows and
			// selected rows; any other context throws.
			switch (PrintContext)
			{
				case CallType_PrintSend.Print:
				case CallType_PrintSend.SaveAsPDF:
				case CallType_PrintSend.SaveAsEXCEL:
					PJ.AllowSelectAllOrSelected = true;
					break;

				default:
					throw new NotImplementedException("Diese Ausgabe-Art wird nicht unterstützt.");
			}

			// The preset from the master grid decides whether only the selected rows are printed.
			PJ.PrintSelectedOnly = Preset_PrintSelectedOnly(DGVMainInventurliste);

			return base.HandlePrintJob(PA, PJ, performPrint);
		}

		protected override KitPrintJobResult PerformPrintJob(IPrintAdapter PA, PrintJob PJ, System.Data.DataSet Data)
		{
			// Prints a freshly filtered and sorted copy of the Inventurlisten DataSet, the lists with
			// their entries, rather than the Data passed in.
			return base.PerformPrintJob(PA, PJ, GetSortedFilteredDataSet(GetDataSet(DataSetKey_Inventur), GetDataRowsToProceed(DGVMainInventurliste, !PJ.PrintSelectedOnly), true));
		}

		private bool Print_Distinct(object sender, EventArgs e)
		{
			// Does nothing while a modal plugin is open, and returns false only when the master
			// grid is empty.
			if (!ModalPluginOpened)
			{
				if (!DataTableInBindingSourceTools.DataAvailable(DGVMainInventurliste.DataSource))
				{
					return false;
				}

				OfficeKit.GUIBase.BaseForms.Wo5MainWindow.CallType_PrintSend ct =
					OfficeKit.GUIBase.BaseForms.Wo5MainWindow.CallType_PrintSend.JustPrevideContextMenu;

				if (sender is KryptonContextMenuItem)
				{
					ct = (OfficeKit.GUIBase.BaseForms.Wo5MainWindow.CallType_PrintSend)((KryptonContextMenuItem)sender).Tag;
				}
				// Welcher Menüpunkt wurde aufgerufen?
				String Parameter1 = "Print";

				// PDF and Excel menu tags pick their own remote action; the bare button and any
				// other tag keep "Print".
				switch (ct)
				{
					case CallType_PrintSend.JustPrevideContextMenu:
						Parameter1 = "Print";
						break;
					case CallType_PrintSend.PrintDistinctAsPDF:
						Parameter1 = "PrintAsPDF";
						break;
					case CallType_PrintSend.PrintDistinctAsEXCEL:
						Parameter1 = "PrintAsEXCEL";
						break;
				}

				// Zu druckende Daten feststellen
				DataTableInBindingSourceTools.CurrentRowSelector MCR = null;

				// Variablen für den Aufruf des DistinctPrintAufrufs
				string CreationParamEntityId = string.Empty;
				int NewRow = -1;

				// Rows are keyed by the TInventur primary key read at type initialisation.
				MCR = new DataTableInBindingSourceTools.CurrentRowSelector(DGVMainInventurliste, Col_ColumnName_InventurID);

				CreationParamEntityId = string.Format(CreationIdFormat, CompanyID_PluginID_Inventurliste, Parameter1, "+", PrintCategory_Normal);
				// The distinct print is a remote call built with CreationIdFormat, for example
				// "KIT.InventurlisteDiskret.PrintAsPDF+Normal".
				NewRow = base.CmdNewEditRemote_FromGrid<TInventur>(DGVMainInventurliste, CreationParamEntityId,
					OfficeKit.GUIBase.BaseForms.Wo5MainWindow.CallMode.Remoting_NoResult,
					MCR);

				// Here the detail data is refreshed before the returned key is selected.
				if (NewRow > 0)
				{
					base.UpdateOnDemandDetailDataHandler(TriggerTyp.CurrentItemChanged, RefreshData.Always, string.Empty);

					MCR.SelectCurrentRowByKey(NewRow);
				}
			}

			return true;
		}

		private void OkButtonPrintSplit_GotFocus(object sender, EventArgs e)
		{
			CreateCMI_MasterPrint();
		}

		private void OkButtonPrintSplit_DropDown(object sender, ContextPositionMenuArgs e)
		{
			CreateCMI_MasterPrint();
		}

		protected override void CmdPrint_Execute(object sender, EventArgs e)
		{
			// The true or false result of Prepare_PrintJob is ignored.
			Prepare_PrintJob(sender, e);
		}

		private void PrintMasterDistinct(object sender, EventArgs e)
		{
			MainCall = true;
			Print_Distinct(sender, e);
		}

		private void DGVMainInventurliste_CellValueNeeded(object sender, DataGridViewCellValueEventArgs e)
		{
			// Header cells (index -1) get no value.
			if (e.ColumnIndex == -1 || e.RowIndex == -1)
			{
				return;
			}

			// Only the SperrungPic image column is computed here; VirtualMode is enabled on the
			// grid in InitializeComponent.
			if (DGVMainInventurliste.Columns[e.ColumnIndex] == SperrungPic)
			{
				BindingSource bs = DGVMainInventurliste.DataSource;
				DataRow dr = DataTableInBindingSourceTools.GetDataRow(bs, e.RowIndex);
				Object o = null;
				DataTable t = dr.Table;

				try
				{
					// A DateTime in Sperrdatum shows the lock icon; any other value, such as
					// DBNull, shows the unlock icon. Any exception while reading leaves the cell
					// value unset.
					o = dr[Col_Sperrdatum];
					if (o is DateTime)
					{
						e.Value = Properties.Resources.Lock_16;
					}
					else
					{
						e.Value = Properties.Resources.Unlock_16;
					}
				}
				catch { }
			}
		}

		private void DGVMainInventurliste_CellToolTipTextNeeded(object sender, DataGridViewCellToolTipTextNeededEventArgs e)
		{
			if (e.ColumnIndex == -1 || e.RowIndex == -1)
			{
				return;
			}

			// Uses the same row and column lookup as CellValueNeeded, so the tooltip matches the
			// icon shown.
			if (DGVMainInventurliste.Columns[e.ColumnIndex] == SperrungPic)
			{
				BindingSource bs = DGVMainInventurliste.DataSource;
				DataRow dr = DataTableInBindingSourceTools.GetDataRow(bs, e.RowIndex);
				Object o = null;
				DataTable t = dr.Table;

				try
				{
					// A DateTime yields a tooltip with the short date in the current culture; any
					// other value clears it, and an exception leaves the tooltip unchanged.
					o = dr[Col_Sperrdatum];
					if (o is DateTime)
					{
						e.ToolTipText = "Das Kassenbuch wurde am " + ((DateTime)o).ToShortDateString() + " gesperrt.";
					}
					else
					{
						e.ToolTipText = null;
					}
				}
				catch { }
			}
		}
	}
}
