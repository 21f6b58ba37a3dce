/*
 * Supplies the data side of the Vorgang master/detail view: which data sets to load and how, where
 * they come from, how loaded tables are bound to grids, and which computed columns are added
 * before binding. GetDataSetLoaderInfos registers DataSet_AttachServices as the callback the base
 * class uses to wire tables to binding sources, searches and filter drop-downs.
 * InitOnDemandDetailDataHandler registers master pages with their grids and the detail pages that
 * load lazily. The base then routes each detail refresh by page name into
 * RefreshOnDemandDetailData. The right-click handlers set the shared CallFromMainVorgaenge flag
 * and CMCHelper before building the reference context menu.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using IxvoTia.OfficeKit.Data;
using IxvoTia.OfficeKit.Data.Conditions;
using IxvoTia.OfficeKit.Data.Conditions.Compare;
using IxvoTia.OfficeKit.Data.Conditions.Logic;
using IxvoTia.OfficeKit.Data.Conditions.Objects;
using IxvoTia.OfficeKit.DataBase.DataTableTyping;
using IxvoTia.OfficeKit.GUIBase;
using IxvoTia.OfficeKit.GUIBase.BaseForms;
using IxvoTia.OfficeKit.Helpers;
using IxvoTia.OfficeKit.Krypton.Navigator;
using IxvoTia.OfficeKit.Plugin.HandlingInterfaces;
using IxvoTia.OfficeKit.Shared;
using IxvoTia.Wo5.Constants;
using IxvoTia.Wo5.GUIBase;
using IxvoTia.Wo5.GUIBase.Helpers;
using IxvoTia.Wo5.GUITools;

namespace IxvoTia.Wo5.Vorgang
{
    /// <summary>
    /// Masterview für Verwaltung von Vorgängen. Vorgänge sind mehrstufig und können von "Angebot" bis "Rechnung" reichen.
    /// Hiermit können der gesamte Ablauf, sowie die dabei anfallenden Dokumente verwaltet werden.
    /// </summary>
    public sealed partial class VorgangVerwaltung : Wo5MasterDetailFiltered
    {
        #region Set-Up

        /// <summary>
        /// After the base has finished, looks up the shown page in PageKeyToActualDetailPage. A
        /// mapped detail page is reselected and refreshed by its own name. A null mapping falls
        /// back to the default selection and refreshes keyed by the master page. Pages with no
        /// entry only have selection resumed and trigger no refresh.
        /// </summary>
        protected override void AdjustPageContents_PostShown(KryptonPage PageToShow,
            List<GridSelectionRestoreInfos> GridsToPaint)
        {
            base.AdjustPageContents_PostShown(PageToShow, GridsToPaint);

            KryptonPage RealDetailPage;
            if (PageKeyToActualDetailPage.TryGetValue(PageToShow.Name, out RealDetailPage))
            {
                    if (RealDetailPage != null)
                    {
                        OkNavigatorDetail.ResumeSelect(RealDetailPage);
                        UpdateOnDemandDetailDataHandler(TriggerTyp.ActualDetailPage, RefreshData.IfNeeded,
                            RealDetailPage.Name);
                    }
                    else
                    {
                        OkNavigatorDetail.ResumeSelect();
                        UpdateOnDemandDetailDataHandler(TriggerTyp.ActualMasterPage, RefreshData.IfNeeded,
                            PageToShow.Name);
                    }
                }
                else
                {
                    OkNavigatorDetail.ResumeSelect();
                }
            }

        /// <summary>
        /// With no current page, ConfigId is ignored: the commands are set up for StartPageMaster
        /// and the base resolves that page instead. Otherwise ActualPage is returned as is and
        /// FoundPage is left untouched.
        /// </summary>
        protected override KryptonPage GetFinishInitPage(string ConfigId, ref bool FoundPage)
        {
            if (ActualPage == null)
            {
                SetCmdsInAddictionToTabPageContext(StartPageMaster);
                return base.GetFinishInitPage(StartPageMaster, ref FoundPage);
            }
            else
                return ActualPage;
        }

        /// <summary>
        /// Every document-type page and the all-Vorgang page share DGVMainVorgaenge, so a row
        /// chosen on any of them drives the same detail pages; "Historie" has its own grid. All
        /// three detail pages are keyed by the Vorgang ID column. Dictionary.Add throws if two
        /// page-name constants hold the same text.
        /// </summary>
        protected override void InitOnDemandDetailDataHandler()
        {
            Dictionary<string, OKGrid> Panel2Grid = new Dictionary<string, OKGrid>();
            Dictionary<string, DetailPage> DetailPages = new Dictionary<string, DetailPage>();

            Panel2Grid.Add(PageName_AlleVorgaenge, DGVMainVorgaenge);
            Panel2Grid.Add(PageName_Angebot, DGVMainVorgaenge);
            Panel2Grid.Add(PageName_Kostenschaetzung, DGVMainVorgaenge);
            Panel2Grid.Add(PageName_Auftragsbestaetigung, DGVMainVorgaenge);
            Panel2Grid.Add(PageName_Rechnung, DGVMainVorgaenge);
            Panel2Grid.Add(PageName_Lieferschein, DGVMainVorgaenge);
            Panel2Grid.Add(PageName_Gutschrift, DGVMainVorgaenge);
            Panel2Grid.Add(PageName_Bestellung, DGVMainVorgaenge);
            Panel2Grid.Add("Historie", DGVMainHistory);

            DetailPages.Add(PageName_PageDetailMahnungsablauf, new DetailPage(Col_VorgangID_ColumnName));
            DetailPages.Add(PageName_PageDetailPositionen, new DetailPage(Col_VorgangID_ColumnName));
            DetailPages.Add(PageName_PageDetailAbzuegeZuschlaege, new DetailPage(Col_VorgangID_ColumnName));
            base.InitOnDemandDetailDataHandler(Panel2Grid, DetailPages, OkNavigatorDetail);
        }

        /// <summary>
        /// Called by the on-demand handler with the page name; names not listed here fall through
        /// without any action. The reminder and discount/surcharge pages reload their data for the
        /// given row and master ID.
        /// </summary>
        protected override void RefreshOnDemandDetailData(string detailPageName, DataRowView dataRowView, int masterID,
            RefreshData refreshData)
        {
            switch (detailPageName)
            {
                case PageName_PageDetailMahnungsablauf:
                    RefreshMahnungsverlaufDataAndAttach(dataRowView, masterID);
                    break;
                case PageName_PageDetailPositionen:
                    // The positions page reloads nothing here; it only re-applies sort and filter
                    // on the existing binding source, and only after initialisation, when the
                    // grid's DataSource is a BindingSource.
                    if (InitFinished)
                    {
                        // Wir sortieren nicht nach TVorgangPosition.ParentPositionsId, wie ansatzweise in fixedView drin,
                        // sondern du den _PositioIntern ist das praktischer, weil es komplett ist (nur NULL´s abfangen ist nötig, ist aber einfach) 
                        DataTable DetailTable =
                            ((BindingSource) DGVDetailPositions.DataSource).GetAttachedDataTable();
                        // DetailTable is used only to resolve the actual name of the "Typ" column.
                        // FindColumn must find it, otherwise the filter below dereferences null.
                        DataColumn TypeColumn = DataColumnParser.FindColumn("Typ", DetailTable);

                        // Mono's binding source refuses a sort while its list cannot sort (no document current, as in an
                        // empty list), where WinForms keeps it for the list to come
                        if (((BindingSource) DGVDetailPositions.DataSource).SupportsSorting)
                            ((BindingSource) DGVDetailPositions.DataSource).Sort = "_PositionIntern";
                        ((BindingSource) DGVDetailPositions.DataSource).Filter = $"{TypeColumn.ColumnName} < 9" +
                        $" Or {TypeColumn.ColumnName} > 10";
                    }
                    // The filter hides positions whose Typ lies from 9 to 10: with integer types,
                    // 8 and 11 stay visible while 9 and 10 drop out.
                    break;
                case PageName_PageDetailAbzuegeZuschlaege:
                    RefreshAbZuBetragsmaessigVorRBEinerRechnungDataAndAttach(dataRowView, masterID);
                    break;
            }
        }

        #endregion

        #region DataSet-IO

        /// <summary>
        /// Starts from the base defaults and adds the change service, refresh mode and on-demand
        /// flag per key. The Vorgaenge set also gets a named required filter preset, built as an
        /// ANY over the "Neu" number check and the listed VorgangTyp values.
        /// </summary>
        protected override DataSetLoaderInfos GetDataSetLoaderInfos(string DataSetKey)
        {
            DataSetLoaderInfos Result = base.GetDataSetLoaderInfos(DataSetKey);
            switch (DataSetKey)
            {
                case DataSetKey_Vorgaenge:
                    Result.AttachServices = DataSet_AttachServices;
                    Result.Mode = DataSetLoaderMode.RefreshService;
                    Result.RequiredFilters = new KeyValuePair<string, SqlConditionObject>[]
                    {
                        new KeyValuePair<string, SqlConditionObject>("Preset_Nur löschbare Vorgänge",
                            // Nur "Neue" Vorgänge dürfen gelöscht werden, so stellen wir sicher, dass diese noch kein Bestandteil einer Vorgangs-Kette sind.
                            new ANY(
                                new SqlConditionObjectArray<bool>(
                                    new EQUAL<string>(
                                        new FULLYQUALIFIEDFIELD<string>("TVorgang._ve_fs_Vorgangsnummer"),
                                        new LITERAL<string>("Neu")),
                                    new EQUAL<int>(
                                        new FULLYQUALIFIEDFIELD<int>("TVorgang.VorgangTyp_FixedChoiceID"),
                                        new LITERAL<int>(1)),
                                    new EQUAL<int>(
                                        new FULLYQUALIFIEDFIELD<int>("TVorgang.VorgangTyp_FixedChoiceID"),
                                        new LITERAL<int>(3)),
                                    new EQUAL<int>(
                                        new FULLYQUALIFIEDFIELD<int>("TVorgang.VorgangTyp_FixedChoiceID"),
                                        new LITERAL<int>(5)),
                                    new EQUAL<int>(
                                        new FULLYQUALIFIEDFIELD<int>("TVorgang.VorgangTyp_FixedChoiceID"),
                                        new LITERAL<int>(7)),
                                    new EQUAL<int>(
                                        new FULLYQUALIFIEDFIELD<int>("TVorgang.VorgangTyp_FixedChoiceID"),
                                        new LITERAL<int>(9)),
                                    new EQUAL<int>(
                                        new FULLYQUALIFIEDFIELD<int>("TVorgang.VorgangTyp_FixedChoiceID"),
                                        new LITERAL<int>(19)),
                                    new EQUAL<int>(
                                        new FULLYQUALIFIEDFIELD<int>("TVorgang.VorgangTyp_FixedChoiceID"),
                                        new LITERAL<int>(21)),
                                    new EQUAL<int>(
                                        new FULLYQUALIFIEDFIELD<int>("TVorgang.VorgangTyp_FixedChoiceID"),
                                        new LITERAL<int>(23)),
                                    new EQUAL<int>(
                                        new FULLYQUALIFIEDFIELD<int>("TVorgang.VorgangTyp_FixedChoiceID"),
                                        new LITERAL<int>(25))
                                )))
                    };

                    // Exactly one of the two sets loads up front: the set for the page being
                    // shown. When the history page is active, Vorgaenge waits until it is needed,
                    // and the reverse holds below.
                    if (base.ActualPageName == "Historie")
                        Result.DataSetOnDemand = true;
                    break;
                case "Historie":
                    Result.AttachServices = DataSet_AttachServices;
                    Result.Mode = DataSetLoaderMode.RefreshService;
                    if (base.ActualPageName != "Historie")
                        Result.DataSetOnDemand = true;
                    break;
                default:
                    // Any key other than these two throws, so the where-condition lookup below
                    // only ever runs for known keys. The format string uses only the key argument.
                    throw new Exception(String.Format(
                        "Keine Definitionen für DataSetKey: {1}",
                        Environment.NewLine, DataSetKey));
            }

            // The preselection chosen in the master preselect bar for this key becomes the load
            // condition, applied to both sets alike.
            Result.WhereCondition = base.OkPreselectBarMaster[DataSetKey];
            return Result;
        }

        /// <summary>
        /// The filter configuration name joins company, plugin and key. For example, company "A",
        /// plugin "B" and key "Historie" give "A.B_Historie". That same name also locates the data
        /// set URI in the dynamic-data target under "Allgemein".
        /// </summary>
        protected override void GetDataSetAccessStrings(string DataSetKey, out string DataSetURL, out string FilterConfigName)
        {
             FilterConfigName = $"{base.PluginInit.CompanyId}.{base.PluginInit.PluginId}_{DataSetKey}";
            DataSetURL = OfficeKitHelpers.GetDataSetURI(OfficeKitHelpers.DataSetTarget.DynamicData, ((IPluginHelperHandling)this).GetPluginInfo(), FilterConfigName,
                "Allgemein");
        }

        /// <summary>
        /// Sources and Searches are indexed by table position and must hold at least
        /// Data.Tables.Count slots. Slots of tables without a binding are left unchanged.
        /// </summary>
        private void DataSet_AttachServices(string DataSetKey, DataSet Data, OKBindingSource[] Sources,
            ISearchFilter[] Searches, out DataTable[] TablesForChangeService,
            out FilteredDataSetManager.FilterableObjectInfo[] ObjectsWithFilterDropDown)
        {
            List<DataTable> TablesToUpdateList = new List<DataTable>();
            List<FilteredDataSetManager.FilterableObjectInfo> ObjectsWithFilterDropDownList =
                new List<FilteredDataSetManager.FilterableObjectInfo>();
            for (int i = 0; i < Data.Tables.Count; i++)
            {
                DataTable Table = Data.Tables[i];
                // A table is first looked up by its own name. If that fails, its parent relation
                // names are tried in order and the first match wins. Tables matching neither are
                // skipped entirely and get no change service.
                BindingSourceToDataGridMapping BindingPair = GetBinding(DataSetKey, Table.TableName);
                int z = 0;
                while (BindingPair == null && z < Table.ParentRelations.Count)
                {
                    BindingPair = GetBinding(DataSetKey, Table.ParentRelations[z].RelationName);
                    z++;
                }

                if (BindingPair != null)
                {
                    Sources[i] = BindingPair.BindToData(Data);
                    // Only the first table is treated as the master. It alone gets a search
                    // session and an entry in the filter drop-down, whose menu accesses come from
                    // the grid and the filter split button. Both must implement
                    // IKitContextMenuProvider and offer at least one menu access.
                    if (i == 0)
                    {
                        Searches[i] = OkSearchBarMaster.CreateSession();
                        KitContextMenuProviderBase.MenuAccess[] SettingMenuAccess = new[]
                        {
                            ((IKitContextMenuProvider)BindingPair.Grid).KitContextMenu.AvailableMenuAccesses[0],
                            ((IKitContextMenuProvider)OkButtonFilterSplit).KitContextMenu.AvailableMenuAccesses[0],
                        };

                        string DisplayName = null;
                        switch (DataSetKey)
                        {
                            case DataSetKey_Vorgaenge:
                                DisplayName = "{0} filtern";
                                break;
                            case "Historie":
                                DisplayName = "{0} filtern";
                                break;
                            default:
                                break;
                        }

                        ObjectsWithFilterDropDownList.Add(
                            new FilteredDataSetManager.FilterableObjectInfo(
                                DataSetKey, DisplayName, SettingMenuAccess, Table));
                    }

                    // Every bound table, master or not, is handed back for the change service, in
                    // table order.
                    TablesToUpdateList.Add(Table);
                }
            }

            TablesForChangeService = TablesToUpdateList.ToArray();
            ObjectsWithFilterDropDown = ObjectsWithFilterDropDownList.ToArray();
        }

        /// <summary>
        /// Runs before binding, so the grids already see the computed columns. A second call on the
        /// same data set would fail, because the column and relation names would already exist.
        /// </summary>
        protected override void FinishInitDefault_PreBinding(string DataSetKey,
            Dictionary<string, BindingSourceToDataGridMapping> Mappings)
        {
            DataSet DSVorgaenge = GetDataSet(DataSetKey);
            switch (DataSetKey)
            {
                case DataSetKey_Vorgaenge:
                    try
                    {
                        DataTable VorgangMain = DSVorgaenge.Tables[DataSet_VorgaengeMain];

                        #region Fixed Columns für Anzeige von Buttons

                        // fixed Column _IsRechnung: 1, wenn Vorgangstyp = Rechnung, sonst 0
                        DataColumn VorgangTypColumn =
                            DataColumnParser.FindColumn("VorgangTyp", VorgangMain);
                        // The type column is found by name, and the flag is 1 for type codes 13 or
                        // 11. The aggregates further down read this column through the relation,
                        // so it must be added first.
                        VorgangMain.Columns.Add("_IsRechnung", typeof(int),
                            $"IIF(([{VorgangTypColumn.ColumnName}]=13 OR [{VorgangTypColumn.ColumnName}]=11)" +
                            ",1,0)");

                        // fixed Column _IsLieferschein: 1, wenn Vorgangstyp = Lieferschein, sonst 0
                        VorgangMain.Columns.Add("_IsLieferschein", typeof(int),
                            $"IIF(([{VorgangTypColumn.ColumnName}]=1 OR [{VorgangTypColumn.ColumnName}]=1)" +
                        ",1,0)");

                        // fixed Columns für Vorhandensein Rechnung und Lieferschein
                        DataColumn VorgangHistoryColumn =
                            DataColumnParser.FindColumn("VorgangHistorie", VorgangMain);
                        // Builds a relation of the table to itself: VorgangHistorie is the parent
                        // key and a null-safe copy of it is the child key. Each row therefore has
                        // as children all rows sharing its history ID, itself included.
                        // Constraints are off because many rows share one history value.
                        DataColumn VorgangHistoryChildColumn = VorgangMain.Columns.Add("VorgangHistorieChild", 
                            typeof (int), $"ISNULL([{VorgangHistoryColumn.ColumnName}], 0)");
                        DataRelation VorgangHistorieChildRelation = new DataRelation(
                            "_r_Vorgang2HistoryVorgang", VorgangHistoryColumn, VorgangHistoryChildColumn, false); 

                        VorgangMain.ChildRelations.Add(VorgangHistorieChildRelation);
                        // Depends on the relation being added just before. It becomes true as soon
                        // as any row in the same history has _IsRechnung = 1; for example, an
                        // offer whose history also holds a type-13 row shows true.
                        VorgangMain.Columns.Add("_i_fs_Rechnung erzeugt", typeof (bool), 
                            "MAX(child(_r_Vorgang2HistoryVorgang)._IsRechnung) > 0");
                        VorgangMain.Columns.Add("_i_fs_Lieferschein erzeugt", typeof (bool),
                            "MAX(child(_r_Vorgang2HistoryVorgang)._IsLieferschein) > 0");
                        #endregion
                    }
                    catch (Exception)
                    {
                        throw;
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Only the key "DataSet braucht Db-Update" reaches the base update. Every other key
        /// returns true without any database write.
        /// </summary>
        protected override bool UpdateDataSet(string DataSetKey, RefreshType RefreshType)
        {
            switch (DataSetKey)
            {
                case "DataSet braucht Db-Update":
                    return base.UpdateDataSet(DataSetKey, RefreshType);
                default:
                    break;
            }

            return true;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Acts only on the right mouse button. It reads the history ID of the current Vorgang row
        /// and derives from that history the document type and whether an invoice exists. It then
        /// builds the reference context menu on this grid, and CMCHelper may be replaced through
        /// the ref argument.
        /// </summary>
        private void DGVMainVorgaenge_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Right)
                return;

            GUIHelpers.VArt VorgangTyp;
            bool ExistRechnung;
            int VorgangHistorieID = GUIHelpers.GetVorgangHistorieID(DGVMainVorgaenge);

            // Kontextmenü wird vom Parent verwaltet
            CallFromMainVorgaenge = true;
            GUIHelpers.GetVArtAndExistRechnungFromHistorie(VorgangHistorieID, out VorgangTyp, out ExistRechnung);
            GUIHelpers.CreateBezugAufContextMenu(sender, e, DGVMainVorgaenge, VorgangTyp, ExistRechnung,
                    ref CMCHelper, FromContext);
        }

        /// <summary>
        /// Same flow as the main grid, but the history ID comes from the primary key of the current
        /// row in DGVMainHistory. That key must be a TableKey holding an int, or the casts throw.
        /// The flag is set to false, so the parent-managed menu knows the call came from the detail
        /// grid.
        /// </summary>
        private void DGVDetailVorgaenge_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Right)
                return;

            GUIHelpers.VArt VorgangTyp;
            bool ExistRechnung;
            int VorgangHistorieID = (int)((TableKey)GetPrimaryKeyOfCurrentRow<TVorgangHistorie>(DGVMainHistory)).Key;

            // Kontextmenü wird vom Parent verwaltet
            CallFromMainVorgaenge = false;
            GUIHelpers.GetVArtAndExistRechnungFromHistorie(VorgangHistorieID, out VorgangTyp, out ExistRechnung);
            GUIHelpers.CreateBezugAufContextMenu(sender, e, DGVDetailVorgaenge, VorgangTyp, ExistRechnung, ref CMCHelper,
                FromContext);
        }

        #endregion
    }
}
