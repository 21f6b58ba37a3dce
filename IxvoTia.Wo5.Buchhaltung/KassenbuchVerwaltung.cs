/*
 * Runs a master-detail window for cash books. A virtual-mode master grid lists the books on two
 * pages, Normal and Zusatz, split by book type, and a detail grid shows the entries of the current
 * book. Data for the single dataset key flows from GetDataSetLoaderInfos, which takes its WHERE
 * condition from the preselect bar, through GetDataSet, which caches the lock-date column, into
 * DataSet_AttachServices, which binds the grids and prepares history filtering on the detail rows.
 * The new, edit, delete and print commands check user rights and lock state and then call remote
 * editors or print adapters. After an edit they copy lock dates back into the master grid and
 * select the row again. The detail grid's current-item handler is attached in FinishInitDefault,
 * and its sort helper is created lazily; UnbindForReninitialization removes both, so each
 * rebinding starts fresh.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Security.Principal;
using System.Text;
using System.Windows.Forms;

using IxvoTia.OfficeKit.DataBase.DataTableTyping;
using IxvoTia.OfficeKit.Data;
using IxvoTia.OfficeKit.Data.Conditions;
using IxvoTia.OfficeKit.Data.Conditions.Compare;
using IxvoTia.OfficeKit.Data.Conditions.Logic;
using IxvoTia.OfficeKit.Data.Conditions.Objects;
using IxvoTia.OfficeKit.ErrorHandling;
using IxvoTia.OfficeKit.GUIBase.BaseForms;
using IxvoTia.OfficeKit.Krypton.Navigator;
using IxvoTia.OfficeKit.Krypton.Toolkit;
using static IxvoTia.OfficeKit.Logon.PrincipalAccess;
using IxvoTia.OfficeKit.Plugin;
using IxvoTia.OfficeKit.Plugin.Communication;
using IxvoTia.OfficeKit.Plugin.HandlingInterfaces;
using IxvoTia.OfficeKit.Plugin.PluginInterfaces;
using IxvoTia.OfficeKit.Printing;
using IxvoTia.OfficeKit.Shared;
using IxvoTia.Wo5.Buchhaltung.Properties;
using IxvoTia.Wo5.Constants;
using IxvoTia.Wo5.GUIBase.Helpers;
using IxvoTia.Wo5.GUITools;
using IxvoTia.OfficeKit;
using IxvoTia.OfficeKit.Helpers;

using static IxvoTia.Wo5.GUITools.DataTableInBindingSourceTools;

namespace IxvoTia.Wo5.Buchhaltung
{
    [MenuListedPluginExt("KIT", "KassenbuchVerwaltung", "Allgemein", "Kassenbücher", "Normal",
        "Verwalten Sie Ihre Kassenbücher.", "#8A19CA", MenuCategorys.Buchhaltung,
        "Kassenbücher (verwalten)", "KIT0.0000",
        UserAccessRights.StandardScopes.Kassenbuch, UserAccessRights.Right.Read, "")]
    public sealed partial class KassenbuchVerwaltung : Wo5MasterDetailFiltered
    {
        #region Table/Column names and constants
        /// <summary>
        /// Builds editor creation ids from a prefix, an action, a separator and a page category.
        /// For example "KIT.KassenbuchDiskret", "Bearbeiten", "+" and "Normal" give
        /// "KIT.KassenbuchDiskret.Bearbeiten+Normal".
        /// </summary>
        const string CreationIdFormat = "{0}.{1}{2}{3}";
        private const string KassenBuchID = "KassenBuchID";
        /// <summary>
        /// Prefix passed as the first argument of CreationIdFormat, both on the new/edit path and
        /// on the distinct-print path.
        /// </summary>
        private const string CompanyID_PluginID_Kassenbuch = "KIT.KassenbuchDiskret";
        /// <summary>
        /// The only dataset key this window handles. GetDataSetLoaderInfos throws for any other
        /// key, and the preselect conditions, the page definitions and both grid bindings are all
        /// registered under it.
        /// </summary>
        private const string DataSetKey_Kassenbuch = "Kassenbuch";
        /// <summary>
        /// Binding names for the master and the detail grid. DataSet_AttachServices looks bindings
        /// up by table name and falls back to parent relation names, so the detail name, which has
        /// the shape of a relation name, can still be matched to its table.
        /// </summary>
        private const string DataSet_KassenbuchMain = "TKassenBuch", DataSet_KassenbuchDetails = "TKassenBuch_TKassenBuchDetail";

        /// <summary>
        /// Page to open when no page is active yet. Initialize sets it from ConfigIdF and
        /// GetFinishInitPage reads it, so Initialize must run first.
        /// </summary>
        string StartPageMaster = String.Empty;
        const string PageName_KassenbuchNormal = "Normal";
        const string PageName_KassenbuchZusatz = "Zusatz";

        /// <summary>
        /// Row filter for each master page, filled with the book type cast to int. A type value of
        /// 2 would give "[_KassenbuchTyp_FixedChoiceID] = 2", so each page lists only books of its
        /// type.
        /// </summary>
        const string PageConditionFormat = "[_KassenbuchTyp_FixedChoiceID] = {0}";

        /// <summary>
        /// Page categories. They end the editor creation ids and serve as the layout name in print
        /// layout ids.
        /// </summary>
        private const string PrintCategory_Normal = "Normal", PrintCategory_Zusatz = "Zusatz";

        /// <summary>
        /// Default layout titles handed to PrintList for the Normal and Zusatz pages.
        /// </summary>
        private const string PrintDisplay_Normal = "Monatskassenbücher", PrintDisplay_Zusatz = "Zusatzkassenbücher";

        /// <summary>
        /// Static fields initialize in text order. TableKassenbuch must stay above
        /// StartDateKassenbuch and ZaehlerKassenbuch, which read it; moved below them, it would
        /// still be null when they are built.
        /// </summary>
        static string TableKassenbuch = new TKassenBuch().Name;
        /// <summary>
        /// Primary key column name, which CurrentRowSelector uses to find grid rows by book id.
        /// </summary>
        static string Col_ColumnName_KassenbuchID = new TKassenBuch().PrimaryKey;
        static FULLYQUALIFIEDFIELD<DateTime> StartDateKassenbuch = new FULLYQUALIFIEDFIELD<DateTime>(TableKassenbuch, "[DatumStart]");

        /// <summary>
        /// Each of these three conditions compares the start date against a DTI boundary with
        /// greater-or-equal, so it includes every book starting on or after that boundary.
        /// </summary>
        static SqlConditionObject<bool> ThisQuarterYearKassenbuch = new MOREOREQUAL<DateTime>(StartDateKassenbuch, Wo5.Constants.DTI.ThisQuarterYear);
        static SqlConditionObject<bool> ThisHalfYearKassenbuch = new MOREOREQUAL<DateTime>(StartDateKassenbuch, Wo5.Constants.DTI.ThisHalfYear);
        static SqlConditionObject<bool> ThisYearKassenbuch = new MOREOREQUAL<DateTime>(StartDateKassenbuch, Wo5.Constants.DTI.ThisYear);
        /// <summary>
        /// Half-open range: the start date is at or after DTI.LastYear and before DTI.ThisYear.
        /// </summary>
        static SqlConditionObject<bool> LastYearKassenbuch = new ALL(new SqlConditionObjectArray<bool>(new SqlConditionObject<bool>[]
        {
            new MOREOREQUAL<DateTime>(StartDateKassenbuch, Wo5.Constants.DTI.LastYear),
            new LESS<DateTime>(StartDateKassenbuch, Wo5.Constants.DTI.ThisYear)
        }));
        /// <summary>
        /// Uses strictly less than DTI.LastYear, so no book matches both this condition and
        /// LastYearKassenbuch.
        /// </summary>
        static SqlConditionObject<bool> BeforeLastYearKassenbuch = new LESS<DateTime>(StartDateKassenbuch, Wo5.Constants.DTI.LastYear);

        static FULLYQUALIFIEDFIELD<int> ZaehlerKassenbuch = new FULLYQUALIFIEDFIELD<int>(TableKassenbuch, "KassenBuchID");
        /// <summary>
        /// Matches only rows whose KassenBuchID equals -1. It backs the "Keine Kassenbücher"
        /// preselection.
        /// </summary>
        static SqlConditionObject<bool> NoKassenbuch = new EQUAL<int>(ZaehlerKassenbuch, new LITERAL<int>(-1));
        #endregion

        #region Design/Initialisation

        /// <summary>
        /// Creates the placeholder heading that OkButtonPrintSplit_GotFocus puts into the print
        /// menu.
        /// </summary>
        private ContextMenuCreationHelper CMCHelper = new ContextMenuCreationHelper();

        public KassenbuchVerwaltung()
        {
            // Layout stays suspended around InitializeComponent and the scaling change, so the
            // designer values and the switch from Inherit to Dpi scaling are applied in one layout
            // pass.
            this.SuspendLayout();
            InitializeComponent();

            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ResumeLayout(false);

            // Text of the main menu entry for the tab pages; the ampersand marks the access key.
            TabPagesMainMenuText = "&Kassenbuchtypen";

            AttachContextInfos();
            // Grid appearance can only be set after InitializeComponent, because the grids exist
            // only from then on.
            SetGridLayout(DGVMainKassenbuch, Wo5MainWindow.GridAppearance.MasterReadOnly);
            SetGridLayout(DGVDetailKassenbucheintraege, Wo5MainWindow.GridAppearance.DetailReadOnly);
            // Overrides the Automatic sort mode the designer gives the lock-icon column, so clicks
            // on that header do not sort.
            SperrungPic.SortMode = DataGridViewColumnSortMode.NotSortable;

            // These handlers are wired in code rather than in the designer. Page switching
            // retitles the sort menu, double-click and the Delete key reach edit and delete, and
            // the print split button fills its menu on focus and on drop-down.
            OkNavigatorContent.Selecting += new EventHandler<KryptonPageCancelEventArgs>(OkNavigatorContent_Selecting);
            DGVMainKassenbuch.CellDoubleClick += new DataGridViewCellEventHandler(DGVMainKassenbuch_CellDoubleClick);
            DGVMainKassenbuch.KeyDown += new KeyEventHandler(DGVMainKassenbuch_KeyDown);

            OkButtonPrintSplit.GotFocus += new EventHandler(OkButtonPrintSplit_GotFocus);
            OkButtonPrintSplit.DropDown += new EventHandler<ContextPositionMenuArgs>(OkButtonPrintSplit_DropDown);
        }

        /// <summary>
        /// Passes context information to the base class unchanged.
        /// </summary>
        protected override void OnContextInformation(object sender, OKInfoEventArgs e)
        {
            base.OnContextInformation(sender, e);
        }

        /// <summary>
        /// The designer wires this to both PreselectChanged and ApplyPreselect. Any change of
        /// preselection therefore rebuilds the filtered data set manager, which reads the new WHERE
        /// condition through GetDataSetLoaderInfos.
        /// </summary>
        private void OkPreselectBarMaster_ApplyPreselect(object sender, EventArgs e)
        {
            InitFilteredDataSetManager();
        }

        /// <summary>
        /// Sets the heading of sort provider 0, the one the designer bound to OkButtonSortSplit, to
        /// the name of the page being selected, "Normal" or "Zusatz".
        /// </summary>
        private void OkNavigatorContent_Selecting(object sender, KryptonPageCancelEventArgs e)
        {
            ((KitContextMenuProviderBase.ContextMenuProviderSetup)DGVMainKassenbuch.SortInfoProviders[0]).HeaderText = ((KryptonPage)e.Item).Name;
        }

        /// <summary>
        /// Legt fest, im welcher Reihenfolge der Tabulator springt
        /// </summary>
        protected override void InitializeNavigation()
        {
            // With ConfigIdP "Grundeinstellung" only OK and Cancel take part in tab navigation.
            // Otherwise the full toolbar order applies, and the null entries leave those argument
            // positions empty.
            if (ConfigIdP == "Grundeinstellung")
            {
                InitializeNavigation(OkPanelButtonBar, OkButtonOK, OkButtonCancel);
                OkButtonOK.TabIndex = 0;
                OkButtonCancel.TabIndex = 1;
            }
            else
            {
                InitializeNavigation(OkPanelButtonBar, OkButtonClose, null, null, null, OkButtonNew, OkButtonEdit, OkButtonDelete, null, OkButtonPrintSplit, null, OkButtonSortSplit, OkButtonFilterSplit);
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
        /// Initialisiert die Seite mit dem Programm
        /// </summary>
        protected override void Initialize()
        {
            // ConfigIdF "Zusatz" opens on the Zusatz page; every other value, null or empty
            // included, opens on Normal.
            switch (ConfigIdF)
            {
                case "Zusatz":
                    StartPageMaster = PageName_KassenbuchZusatz;
                    break;

                default:
                    StartPageMaster = PageName_KassenbuchNormal;
                    break;
            }

            #region Filter

            // Each preselection carries one WHERE condition for the Kassenbuch key.
            // GetDataSetLoaderInfos later reads the active one through
            // OkPreselectBarMaster[DataSetKey].
            var Filter_ThisQuarter = new OKPreselectBar.Preselection("Kassenbücher aus diesem Quartal");
            Filter_ThisQuarter.WhereConditions.Add(DataSetKey_Kassenbuch, ThisQuarterYearKassenbuch);

            var Filter_ThisHalfYear = new OKPreselectBar.Preselection("Kassenbücher aus diesem Halbjahr");
            Filter_ThisHalfYear.WhereConditions.Add(DataSetKey_Kassenbuch, ThisHalfYearKassenbuch);

            var Filter_ThisYear = new OKPreselectBar.Preselection("Kassenbücher aus diesem Jahr");
            Filter_ThisYear.WhereConditions.Add(DataSetKey_Kassenbuch, ThisYearKassenbuch);

            var Filter_LastYear = new OKPreselectBar.Preselection("Kassenbücher aus dem letzten Jahr");
            Filter_LastYear.WhereConditions.Add(DataSetKey_Kassenbuch, LastYearKassenbuch);

            var Filter_BeforeLastYear = new OKPreselectBar.Preselection("Kassenbücher vor dem letzten Jahr");
            Filter_BeforeLastYear.WhereConditions.Add(DataSetKey_Kassenbuch, BeforeLastYearKassenbuch);

            // This preselection holds the NoKassenbuch condition and is listed second in the bar.
            var Filter_Quartal = new OKPreselectBar.Preselection("Keine Kassenbücher");
            Filter_Quartal.WhereConditions.Add(DataSetKey_Kassenbuch, NoKassenbuch);

            // The array order fixes the order in the preselect bar. The first entry, "Alle
            // Kassenbücher", has no WHERE condition.
            var Preset = new OKPreselectBar.SessionInfo(0, new OKPreselectBar.Preselection[]
            {
                new OKPreselectBar.Preselection("Alle Kassenbücher"),
                Filter_Quartal,
                Filter_ThisQuarter,
                Filter_ThisHalfYear,
                Filter_ThisYear,
                Filter_LastYear,
                Filter_BeforeLastYear
            });

            #endregion Filter

            // Installed before the bindings and base.Initialize, so the first load already has a
            // preselection to read.
            OkPreselectBarMaster.SessionState = Preset;

            // The master binding result ZuordnungenA is passed to the detail binding, which chains
            // the entries grid to the books grid under the same dataset key.
            var ZuordnungenA = Add_DataSetBinding(DataSetKey_Kassenbuch, DataSet_KassenbuchMain, DGVMainKassenbuch);
            Add_DataSetBinding(DataSetKey_Kassenbuch, DataSet_KassenbuchDetails, ZuordnungenA, DGVDetailKassenbucheintraege);

            // Both pages share these grids and the detail page, so a page switch changes only the
            // row filter, not the controls.
            var masterAndDetails = new IComponent[]
            {
                DGVMainKassenbuch, DGVDetailKassenbucheintraege,
                PageDetailKassenbucheintraege,
            };

            // Two pages over one dataset key, told apart only by the type condition built from
            // PageConditionFormat.
            Add_PageDefinition(PageName_KassenbuchNormal, new PageSource[] { new PageSource(DataSetKey_Kassenbuch,
                String.Format(PageConditionFormat, (int)TKassenBuchTyp_FixedChoice.ID.Normal)) },
                masterAndDetails);

            Add_PageDefinition(PageName_KassenbuchZusatz, new PageSource[] { new PageSource(DataSetKey_Kassenbuch,
                String.Format(PageConditionFormat, (int)TKassenBuchTyp_FixedChoice.ID.Zusatz)) },
                masterAndDetails);


            // The Change right enables new, new-split, copy and delete; the Open right enables
            // edit and the print split. Each branch sets every flag, so the command states never
            // keep values from an earlier run.
            UserAccessRights.StandardScopes MyStandardScope = UserAccessRights.StandardScopes.Kassenbuch;

            // "Disable" entsprechender Toolbar-Buttons
            // Change
            if (UserAccessRights.HasUserRight(MyStandardScope, UserAccessRights.Right.Change))
            {
                CmdNew.Enabled = true;
                CmdNewSplit.Enabled = true;
                CmdNewAsCopy.Enabled = true;
                CmdDelete.Enabled = true;
            }
            else
            {
                CmdNew.Enabled = false;
                CmdNewSplit.Enabled = false;
                CmdNewAsCopy.Enabled = false;
                CmdDelete.Enabled = false;
            }
            // Open
            if (UserAccessRights.HasUserRight(MyStandardScope, UserAccessRights.Right.Open))
            {
                CmdEdit.Enabled = true;
                CmdPrintSplit.Enabled = true;
            }
            else
            {
                CmdEdit.Enabled = false;
                CmdPrintSplit.Enabled = false;
            }

            // base.Initialize runs last, after pages, bindings and command states are in place.
            base.Initialize();
        }

        protected override void FinishInitDefault_PostBinding(string DataSetKey, Dictionary<string, BindingSourceToDataGridMapping> Mappings)
        {
            base.FinishInitDefault_PostBinding(DataSetKey, Mappings);

            // After binding, focus goes to the master grid when it has rows. With no rows it goes
            // to the New button. CanFocus keeps hidden or disabled controls from being focused.
            if (DataTableInBindingSourceTools.DataAvailable((BindingSource)DGVMainKassenbuch.DataSource))
            {
                if (DGVMainKassenbuch.CanFocus)
                {
                    DGVMainKassenbuch.Focus();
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
            base.SplitContainerMasterDetail_SplitterMoved(sender, e);
        }

        protected override bool FinishInitDefault(string DataSetKey, bool IsDataSetOnDemand)
        {
            var ret = base.FinishInitDefault(DataSetKey, IsDataSetOnDemand);

            // Removing the handler before adding it again keeps a single subscription when the
            // same BindingSource is initialized a second time.
            switch (DataSetKey)
            {
                case DataSetKey_Kassenbuch:
                    if (DGVMainKassenbuch.DataSource != null)
                    {
                        ((BindingSource)DGVMainKassenbuch.DataSource).CurrentItemChanged -= DataSource_CurrentItemChanged;
                        ((BindingSource)DGVMainKassenbuch.DataSource).CurrentItemChanged += DataSource_CurrentItemChanged;
                    }
                    break;
            }

            return ret;
        }

        protected override bool UnbindForReninitialization(string DataSetKey)
        {
            switch (DataSetKey)
            {
                case DataSetKey_Kassenbuch:
                    // Unhooks the current-item handler and drops the sort helper, whose
                    // BindingSourceToSort points at the old source. EnsureSortingHelper builds a
                    // new one on the next sort request.
                    if (DGVMainKassenbuch.DataSource != null)
                    {
                        ((BindingSource)DGVMainKassenbuch.DataSource).CurrentItemChanged -= DataSource_CurrentItemChanged;
                        if (SortingHelper != null)
                        {
                            SortingHelper.RemoveSortInfrastructure();
                            SortingHelper = null;
                        }
                    }
                    break;
            }

            return base.UnbindForReninitialization(DataSetKey);
        }

        protected override KryptonPage GetFinishInitPage(string ConfigId, ref bool FoundPage)
        {
            // The ConfigId argument is not used. While no page is active the start page from
            // Initialize is chosen; after that the current page is kept, so reinitializing stays
            // on the user's page.
            if (this.ActualPage == null)
            {
                return base.GetFinishInitPage(this.StartPageMaster, ref FoundPage);
            }
            else
            {
                return this.ActualPage;
            }
        }

        protected override DataSet GetDataSet(string DataSetKey)
        {
            // On each non-null load the column mapping of the TKassenBuch table is rebuilt and
            // Col_Sperrdatum is taken from it, so the cached column belongs to the table just
            // returned.
            var res = base.GetDataSet(DataSetKey);
            if (res != null)
            {
                var table = res.Tables[new TKassenBuch().Name];
                Mapping = DataColumnParser.GetMappingDictionary(table);
                Col_Sperrdatum = Mapping["Sperrdatum"];
            }
            return res;
        }

        protected override DataSetLoaderInfos GetDataSetLoaderInfos(string DataSetKey)
        {
            var info = base.GetDataSetLoaderInfos(DataSetKey);
            // The Kassenbuch key loads in RefreshService mode with DataSet_AttachServices as
            // binder. Any other key throws, so a new dataset key needs a case here.
            switch (DataSetKey)
            {
                case DataSetKey_Kassenbuch:
                    info.AttachServices = DataSet_AttachServices;
                    info.Mode = DataSetLoaderMode.RefreshService;

                    break;

                default:
                    throw new Exception(String.Format("Keine Definitionen für DataSetKey: {1}", Environment.NewLine, DataSetKey));
            }
            // The WHERE condition comes from the selected preselection, so the loaded rows match
            // what the preselect bar shows.
            info.WhereCondition = OkPreselectBarMaster[DataSetKey];

            return info;
        }

        protected override void GetDataSetAccessStrings(string DataSetKey, out string DataSetURL, out string FilterConfigName)
        {
            // With DataSetKey "Kassenbuch" the filter config name reads
            // "<CompanyId>.<PluginId>_Kassenbuch". The same name goes into the data set URI
            // together with the plugin info and "Allgemein".
            FilterConfigName = String.Format("{0}.{1}_{2}", PluginInit.CompanyId, PluginInit.PluginId, DataSetKey);
            DataSetURL = OfficeKitHelpers.GetDataSetURI(OfficeKitHelpers.DataSetTarget.MainConnString,
                                                        ((IPluginHelperHandling)this).GetPluginInfo(),
                                                        FilterConfigName,
                                                        "Allgemein");
        }

        /// <summary>
        /// Sources and Searches are filled by table index, so Sources[i] belongs to Data.Tables[i].
        /// A table without a binding gets no source and stays out of the change-service list.
        /// </summary>
        private void DataSet_AttachServices(string DataSetKey, DataSet Data, OKBindingSource[] Sources, ISearchFilter[] Searches, out DataTable[] TablesForChangeService, out FilteredDataSetManager.FilterableObjectInfo[] ObjectsWithFilterDropDown)
        {
            var changeTables = new List<DataTable>();
            var filterableObjects = new List<FilteredDataSetManager.FilterableObjectInfo>();

            for (int i = 0; i < Data.Tables.Count; i++)
            {
                var table = Data.Tables[i];
                // Looks the binding up by table name first, then by each parent relation name
                // until one matches.
                var binding = GetBinding(DataSetKey, table.TableName);

                // Wenn die Bindung nicht anhand des DataSetKey gefunden wurde dann 
                // sehen wir nach, ob wir der die restlichen Bindungen finden
                for (int parent = 0; parent < table.ParentRelations.Count && binding == null; parent++)
                {
                    binding = GetBinding(DataSetKey, table.ParentRelations[parent].RelationName);
                }

                if (binding != null)
                {
                    // Only tables after the first get this setup, and of those only
                    // TKassenBuchDetail.
                    if (i > 0)    // Nicht für die erste Tabelle (bzw. wenn mehrere Tabellen ist nur 
                    // Für die zweite
                    {
                        switch (table.TableName)
                        {
                            case "TKassenBuchDetail":
                                DataRelation relToParentRow;
                                DataColumn CalcColumnGeneralFilter, BasisFilter;

                                // Creates the history framework columns on the detail table and
                                // computes them. It then sets the binding's ExtraFilter from
                                // GetHistoryRowFilter(false), all before BindToData runs for this
                                // table.
                                KassenbuchDetailHelper.CreateHistoryFilterFramework(table,
                                                                                          out relToParentRow,
                                                                                          out CalcColumnGeneralFilter,
                                                                                          out BasisFilter);

                                KassenbuchDetailHelper.CalculateHistoryColumns(table,
                                                                                     CalcColumnGeneralFilter,
                                                                                     BasisFilter,
                                                                                     null);

                                binding.ExtraFilter = KassenbuchDetailHelper.GetHistoryRowFilter(false);
                                break;
                        }
                    }

                    Sources[i] = binding.BindToData(Data);
                    // Only the master table, index 0, gets a search session and a filter drop-down
                    // entry.
                    if (i == 0)    // Master
                    {
                        Searches[i] = OkSearchBarMaster.CreateSession();

                        // The filter drop-down is reached through the first menu access of the
                        // master grid's context menu and the first one of the filter split button.
                        var accessMenuPoints = new KitContextMenuProviderBase.MenuAccess[]
                        {
                            ((IKitContextMenuProvider)binding.Grid).KitContextMenu.AvailableMenuAccesses[0],
                            ((IKitContextMenuProvider)this.OkButtonFilterSplit).KitContextMenu.AvailableMenuAccesses[0],
                        };

                        string defaultTitle = null;
                        switch (DataSetKey)
                        {
                            case DataSetKey_Kassenbuch:
                                // Title template with one placeholder for the master filter entry.
                                // A key without a case here would pass null.
                                defaultTitle = "{0} filtern";
                                break;
                        }
                        filterableObjects.Add(new FilteredDataSetManager.FilterableObjectInfo(DataSetKey, defaultTitle, accessMenuPoints, table));
                    }

                    // Every bound table, master or detail, is registered for the change service.
                    changeTables.Add(table);
                }
            }
            TablesForChangeService = changeTables.ToArray();
            ObjectsWithFilterDropDown = filterableObjects.ToArray();
        }

        protected override bool UpdateDataSet(string DataSetKey, RefreshType RefreshType)
        {
            // Only a key equal to the literal "DataSet braucht Db-Update" reaches
            // base.UpdateDataSet. For every other key, Kassenbuch included, the method returns
            // true without calling base.
            switch (DataSetKey)
            {
                case "DataSet braucht Db-Update":
                    if (!base.UpdateDataSet(DataSetKey, RefreshType))
                        return false;
                    break;
            }

            return true;
        }
        #endregion Design/Initialisation

        #region Do
        // Doppelclick greift in das Bearbeiten Fenster ein
        private void DGVMainKassenbuch_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            // Runs CmdEdit for data rows when the user has the Open right. A double-click on the
            // header row (RowIndex -1) does nothing.
            if (GUIHelpers.HasUserRight(UserAccessRights.StandardScopes.Kassenbuch, UserAccessRights.Right.Open, true))
            {
                if (e.RowIndex != -1)
                    CmdEdit.PerformExecute();
            }
        }

        protected override void CmdNewEditRemote_FromGrid(object sender, EventArgs e)
        {
            // Returns at once while a modal plugin is open.
            if (ModalPluginOpened)
                return;

            #region Handle Sender + Bezeichner

            // Defaults: a sender that is neither a context menu item nor an OKCommand counts as
            // NewWithSettings. A menu item's Tag must hold a CallType, and any OKCommand other
            // than CmdNew counts as Edit.
            var CM = CallMode.EmptyNew_ResultingId;
            CallType ct = CallType.NewWithSettings;
            string CreationId = String.Empty;

            var PageName = String.Empty;
            var FirstDayString = String.Empty;
            // Wenn der Sender ein ContextMenuIcon ist
            if (sender is KryptonContextMenuItem)
                ct = (CallType)((KryptonContextMenuItem)sender).Tag;
            // Wenn der Sender ein Button ist
            else if (sender is OKCommand)
                if (sender == CmdNew)
                    ct = CallType.NewWithSettings;
                else
                    ct = CallType.Edit;


            // Only the Normal and Zusatz pages continue; each sets the page category that ends the
            // creation id.
            switch (ActualPageName)
            {
                // On the Normal page, new and copy first ask for the start month through
                // KassenbuchNew. Cancelling the dialog ends the command. On OK the chosen option
                // becomes a DateOffset whose result is kept as a short date string.
                case PageName_KassenbuchNormal:
                    PageName = PrintCategory_Normal;
                    if (ct == CallType.NewAsCopy || ct == CallType.NewWithSettings)
                    {
                        var kneu = new KassenbuchNew();
                        if (kneu.ShowDialog(this) == DialogResult.OK)
                        {
                            var startOff = new DateOffset();
                            // Current month and last month both count from the begin of the month,
                            // with a middle component of 0 or -1.
                            if (kneu.OpAktuellerMonat.Checked)
                            {
                                startOff.Amount = new TimeSpanExtra(TimeSpan.Zero);
                                startOff.StartPoint = DateOffset.OffsetStartPoint.BeginOfMonth;
                            }
                            else if (kneu.OpLetzterMonat.Checked)
                            {
                                startOff.Amount = new TimeSpanExtra(0, -1, 0);
                                startOff.StartPoint = DateOffset.OffsetStartPoint.BeginOfMonth;
                            }
                            else
                            {
                                // A free choice counts from the begin of the year, with the
                                // combo's SelectedIndex as middle component and -1 as first
                                // component when the last-year box is checked.
                                if (kneu.ChLastYear.Checked == true)
                                {
                                    startOff.Amount = new TimeSpanExtra(-1, kneu.CmbMonat.SelectedIndex, 0);
                                }
                                else
                                {
                                    startOff.Amount = new TimeSpanExtra(0, kneu.CmbMonat.SelectedIndex, 0);
                                }
                                startOff.StartPoint = DateOffset.OffsetStartPoint.BeginOfYear;
                            }
                            FirstDayString = startOff.GetResultDateTime().ToShortDateString();
                            kneu.Dispose();
                        }
                        else
                        {
                            kneu.Dispose();
                            return;
                        }
                    }
                    break;

                // The Zusatz page opens no dialog, so FirstDayString stays empty and the overload
                // without properties is used further down.
                case PageName_KassenbuchZusatz:
                    PageName = PrintCategory_Zusatz;
                    break;

                default:
                    // Any other page name ends the command with an error message.
                    MessageBox.Show("Es konnte kein Kassenbuch-Typ zu dem ausgewählten Datensatz gefunden werden", "Fehler", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
            }
            // The default case comes first, but it still catches only CallType values not listed
            // below and ends the command for them.
            switch (ct)
            {
                default:
                    return;
                case CallType.NewWithSettings:
                    // On the Normal page this gives "KIT.KassenbuchDiskret.NeuVonTemplate+Normal"
                    // with CallMode TemplateNew_ResultingId.
                    CreationId = String.Format(CreationIdFormat, CompanyID_PluginID_Kassenbuch, "NeuVonTemplate", "+", PageName);
                    CM = CallMode.TemplateNew_ResultingId;
                    break;

                // Wenn der Sender ein NewAsCopy Button ist
                case CallType.NewAsCopy:
                    // Copy gives "KIT.KassenbuchDiskret.NeuAlsKopie+<page>" and asks for a new id
                    // built from the selected row.
                    CreationId = String.Format(CreationIdFormat, CompanyID_PluginID_Kassenbuch, "NeuAlsKopie", "+", PageName);
                    CM = CallMode.FromExistingNew_ResultingId;
                    break;

                // Wenn der Sender ein Edit Button ist
                case CallType.Edit:
                    // Edit gives "KIT.KassenbuchDiskret.Bearbeiten+<page>" with a CallMode that
                    // returns no new id.
                    CreationId = String.Format(CreationIdFormat, CompanyID_PluginID_Kassenbuch, "Bearbeiten", "+", PageName);
                    CM = CallMode.Edit_NoResult;
                    break;
            }
            #endregion Handle Sender + Bezeichner

            int newItemID = 0;
            CurrentRowSelector CRS = null;

            // For new items the row selector is built before the remote call, so it can locate and
            // select the returned id afterwards. For Edit it is built only once an id comes back.
            if (CM != CallMode.Edit_NoResult)
                CRS = new CurrentRowSelector(DGVMainKassenbuch, Col_ColumnName_KassenbuchID);

            // Stays NoEntityManipulation unless the overload with properties below reports another
            // result.
            var LockInformationProvider = KitDialogResult.NoEntityManipulation;

            // StartDate is sent only when the dialog produced a date, that is for new or copy on
            // the Normal page. Every other case uses the overload without properties.
            if ((ct == CallType.NewAsCopy || ct == CallType.NewWithSettings) && FirstDayString.Length > 0)
            {
                var props = new Dictionary<string, string>();
                props.Add("StartDate", FirstDayString);
                newItemID = CmdNewEditRemote_FromGrid<TKassenBuch>(DGVMainKassenbuch,
                                                                   CreationId, CM,
                                                                   CRS,
                                                                   null,
                                                                   props,
                                                                   out LockInformationProvider);
            }
            else
                newItemID = CmdNewEditRemote_FromGrid<TKassenBuch>(DGVMainKassenbuch,
                                                                   CreationId, CM, CRS);

            // An id above zero means the editor returned a record. Zero or less leaves the grid
            // untouched.
            if (newItemID > 0)    // Neuer oder bestehender Kassenbucheintrag
            {
                if (CRS == null)
                    CRS = new CurrentRowSelector(DGVMainKassenbuch, Col_ColumnName_KassenbuchID);

                // Tells whether the returned id is among the grid's rows, and gives its row index
                // if so.
                var existsingSelectedRowKey = CRS.TryGetDGVRowIndexByKey(newItemID, out int existsingSelectedRow);

                // Unless the editor was cancelled, the row's lock columns are read again from the
                // database and the grid row is repainted, so the SperrungPic icon is current.
                if (LockInformationProvider != KitDialogResult.Canceled)
                {
                    RefreshLockInformation(newItemID, CRS.GetRowByKey(newItemID));
                    if (existsingSelectedRowKey)
                    {
                        DGVMainKassenbuch.InvalidateRow(existsingSelectedRow);
                    }
                }

                // When the row is in the grid, the lock dates of earlier books are copied into the
                // grid. These are books of the same type and person that are not deleted, read
                // newest first, and each date is copied into the matching grid row.
                if (existsingSelectedRowKey)
                {
                    var row = DataTableInBindingSourceTools.GetDataRow((BindingSource)DGVMainKassenbuch.DataSource, existsingSelectedRow);

                    var StartDateColumn = DataColumnParser.FindColumn("Startdatum", row.Table);
                    var SperrDateColumn = DataColumnParser.FindColumn("Sperrdatum", row.Table);

                    var NewDate = (DateTime)row[StartDateColumn];

                    var KBTypColumn = DataColumnParser.FindColumn("KassenBuchTyp", row.Table);
                    var PersonColumn = DataColumnParser.FindColumn("Person", row.Table);
                    var KBTyp = (int)row[KBTypColumn];
                    var Person = (int)row[PersonColumn];

                    // Type and person come from the edited row. The condition keeps only earlier
                    // start dates and excludes rows flagged as deleted.
                    var condition = new ALL(new SqlConditionObjectArray<bool>(new SqlConditionObject<bool>[]
                    {
                        new EQUAL<int>(new FULLYQUALIFIEDFIELD<int>("[TKassenBuch].[KassenBuchTyp_FixedChoiceID]"), new LITERAL<int>(KBTyp)),
                        new EQUAL<int>(new FULLYQUALIFIEDFIELD<int>("[TKassenBuch].[PersonID]"), new LITERAL<int>(Person)),
                        new LESS<DateTime>(new FULLYQUALIFIEDFIELD<DateTime>("[TKassenBuch].[DatumStart]"), new LITERAL<DateTime>(NewDate)),
                        new NOTEQUAL<eBit>(new FULLYQUALIFIEDFIELD<eBit>("[TKassenBuch].[Geloescht]"), new LITERAL<eBit>(eBit._1))
                    }));

                    // The connection is disposed in finally, even when rendering or filling fails.
                    var tDBPrev = new DataTable();
                    var dbPrev = DbManager.CreateMainDbAccess("KBRefrPrev");
                    try
                    {
                        var command = new StringBuilder("SELECT [KassenBuchID], [DatumSperrung] FROM TKassenBuch WHERE ");
                        DbAccessHelpers.RenderSqlConditionObject(dbPrev.GetDbType(),
                                                           command, condition);
                        command.Append(" ORDER BY [TKassenBuch].[DatumStart] DESC");
                        dbPrev.FillTable(tDBPrev, command.ToString());
                    }
                    finally
                    {
                        dbPrev?.Dispose();
                    }

                    DateTime? upDate = null;

                    if (tDBPrev != null && tDBPrev.Rows.Count >= 1)
                    {
                        foreach (DataRow kbRow in tDBPrev.Select())
                        {
                            // upDate is reset for each row, so a row with DBNull in DatumSperrung
                            // never carries the previous row's date. Rows not shown in the grid
                            // are skipped.
                            upDate = null;
                            int kbid = (int)kbRow[KassenBuchID];
                            if (kbRow["DatumSperrung"] is DateTime)
                            {
                                upDate = (DateTime)kbRow["DatumSperrung"];
                            }
                            if (upDate != null && CRS.TryGetDGVRowIndexByKey(kbid, out int index))
                            {
                                var kbItem = DataTableInBindingSourceTools.GetDataRow((BindingSource)DGVMainKassenbuch.DataSource, index);
                                // Only differing values are written. AcceptChanges keeps the write
                                // from counting as a pending change, and InvalidateRow repaints
                                // the icon.
                                if (kbItem != null && !kbItem[SperrDateColumn].Equals(upDate.Value)) // Item gefunden
                                {
                                    kbItem[SperrDateColumn] = upDate.Value;
                                    kbItem.AcceptChanges();
                                    DGVMainKassenbuch.InvalidateRow(index);
                                }
                            }
                        }
                    }
                }
                // Das neu angelegte Kassenbuch wird wieder ausgewählt
                CRS.SelectCurrentRowByKey(newItemID);

                // Forces the detail grid to reload for the selected book.
                this.UpdateOnDemandDetailDataHandler(Wo5MasterDetailFiltered.TriggerTyp.CurrentItemChanged, Wo5MasterDetailFiltered.RefreshData.Always, String.Empty);
            }
        }

        /// <summary>
        /// Returns without change for a null row, or when GetSperrInfoFromDB finds no lock.
        /// Otherwise it writes user, computer and time stamp into the Offen_ columns and accepts
        /// them, so the row stays unmodified in the data set.
        /// </summary>
        private void RefreshLockInformation(int ID, DataRow row)
        {
            if (row == null) return;

            if (KassenBuchSperrHelper.GetSperrInfoFromDB(ID, out var computerId, out var benutzerId, out var timeStamp))
            {
                var offenBenutzerIDCol = DataColumnParser.FindColumn("Offen_Benutzer", row.Table);
                var offenComputerIDCol = DataColumnParser.FindColumn("Offen_Computer", row.Table);
                var offenTimeStampCol = DataColumnParser.FindColumn("Offen_TimeStamp", row.Table);

                row[offenBenutzerIDCol] = benutzerId;
                row[offenComputerIDCol] = computerId;
                row[offenTimeStampCol] = timeStamp;

                row.AcceptChanges();
            }
        }

        private void DGVMainKassenbuch_KeyDown(object sender, KeyEventArgs e)
        {
            // The Delete key goes through the same checks as the toolbar command, with null sender
            // and args.
            if (e.KeyCode == System.Windows.Forms.Keys.Delete)
                this.CmdDelete_Execute(null, null);
        }

        protected override void CmdDelete_Execute(object sender, EventArgs e)
        {
            // Requires rows in the grid and the Change right. The checks below read only the row
            // under the current cell and run in order: lock date, book in use, newer books, locked
            // entries. Each runs only while deleteAllowed is still true.
            if (DataTableInBindingSourceTools.DataAvailable((BindingSource)DGVMainKassenbuch.DataSource)
                && GUIHelpers.HasUserRight(UserAccessRights.StandardScopes.Kassenbuch, UserAccessRights.Right.Change, true))
            {
                var deleteAllowed = true;
                BindingSource bindingSource = DGVMainKassenbuch.DataSource;
                DataRow row = DataTableInBindingSourceTools.GetDataRow(bindingSource, this.DGVMainKassenbuch.CurrentCell.RowIndex);

                object val = null;
                var table = row.Table;
                try
                {
                    // A DateTime in the Sperrdatum column marks the book as locked. DBNull is not
                    // a DateTime and passes.
                    val = row[Col_Sperrdatum];
                    if (val is DateTime)
                    {
                        MessageBox.Show("Ein gesperrtes Kassenbuch kann nicht gelöscht werden!", "Kassenbuch löschen", MessageBoxButtons.OK, MessageBoxIcon.Information);
                        deleteAllowed = false;
                    }

                    OfficeKitIdentity id; DateTime t;
                    // IsInUse gives the holder and the time since the book has been held. The
                    // identity is cast to GenericIdentity for its name in the message.
                    if (deleteAllowed && KassenBuchSperrHelper.IsInUse(row, out id, out t, true))
                    {
                        MessageBox.Show(String.Format("Das Kassenbuch wird von {0} seit {1} bearbeitet. Es kann daher derzeit nicht gelöscht werden!", ((GenericIdentity)id).Name, t), "Kassenbuch löschen", MessageBoxButtons.OK, MessageBoxIcon.Information);
                        deleteAllowed = false;
                    }

                    // Prüfen ob es zum Startdatum ein neueres Kassenbuch gibt (auch wenn gesperrte oder geschützte vorhanden sind)
                    if (deleteAllowed)
                    {
                        // Counts books of the same type and person, not deleted, whose start date
                        // is later than this one.
                        var StartDateColumn = DataColumnParser.FindColumn("Startdatum", table);
                        var KBTypColumn = DataColumnParser.FindColumn("KassenBuchTyp", table);
                        var PersonColumn = DataColumnParser.FindColumn("Person", table);

                        SqlConditionObject selectCondition = new ALL(new SqlConditionObjectArray<bool>(new SqlConditionObject<bool>[]
                        {
                                new MORE<DateTime>(new FULLYQUALIFIEDFIELD<DateTime>("[TKassenBuch].[DatumStart]"), new LITERAL<DateTime>((DateTime)row[StartDateColumn])),
                                new EQUAL<int>(new FULLYQUALIFIEDFIELD<int>("[TKassenBuch].[KassenBuchTyp_FixedChoiceID]"), new LITERAL<int>((int)row[KBTypColumn])),
                                new EQUAL<int>(new FULLYQUALIFIEDFIELD<int>("[TKassenBuch].[PersonID]"), new LITERAL<int>((int)row[PersonColumn])),
                                new NOTEQUAL<eBit>(new FULLYQUALIFIEDFIELD<eBit>("[TKassenBuch].[Geloescht]"), new LITERAL<eBit>(eBit._1))
                        }));
                        var db = DbManager.CreateMainDbAccess("KsBchDelChk1");
                        try
                        {

                            var command = new StringBuilder("SELECT COUNT(*) FROM TKassenBuch WHERE ");
                            DbAccessHelpers.RenderSqlConditionObject(db.GetDbType(),
                                                               command, selectCondition);

                            // A count of one or more blocks the deletion.
                            int anzahlKassenbuecher = (int)db.ExecuteScalarExt(command.ToString());

                            if (anzahlKassenbuecher > 0)
                            {
                                MessageBox.Show(String.Format("Das Kassenbuch kann nicht gelöscht werden. Es gibt neuere Kassenbücher, die von diesem Kassenbuch abhängig sind.", anzahlKassenbuecher), "Kassenbuch löschen", MessageBoxButtons.OK, MessageBoxIcon.Information);
                                deleteAllowed = false;
                            }
                        }
                        finally
                        {

                            db?.Dispose();
                        }
                    }

                    // Prüfen ob gesperrte Detailinfos gefunden werden können
                    if (deleteAllowed)
                    {
                        // Reads the book id from the first primary key column. Any detail row of
                        // this book with a non-null DatumSperrung blocks the deletion.
                        var kbIdColumns = DbManager.EnsurePrimaryKey(table);

                        var keyID = (int)row[kbIdColumns[0]];

                        var selectCondition = new AND(new EQUAL<int>(new FULLYQUALIFIEDFIELD<int>("[TKassenBuchDetail].[KassenBuchID]"), new LITERAL<int>(keyID)),
                                                  new NOTNULL<DateTime>(new FULLYQUALIFIEDFIELD<DateTime>("[TKassenBuchDetail].[DatumSperrung]")));
                        var db = DbManager.CreateMainDbAccess("KsBchDelChk2");
                        try
                        {

                            var command = new StringBuilder("SELECT COUNT(*) FROM TKassenBuchDetail WHERE ");
                            DbAccessHelpers.RenderSqlConditionObject(db.GetDbType(),
                                                               command, selectCondition);

                            var numberOfLocked = (int)db.ExecuteScalarExt(command.ToString());

                            if (numberOfLocked > 0)
                            {
                                MessageBox.Show(String.Format("Das Kassenbuch kann nicht gelöscht werden. Es gibt darin Einträge, die bereits gesperrt sind."), "Kassenbuch löschen", MessageBoxButtons.OK, MessageBoxIcon.Information);
                                deleteAllowed = false;
                            }
                        }
                        finally
                        {
                            db?.Dispose();
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Any exception during the checks is logged to KassenBuchDeleteÜberprüfung.err
                    // and shown to the user. It also sets deleteAllowed to false, so a failing
                    // check ends without deleting.
                    ErrorHandler.WriteMessageFileToLog("KassenBuchDeleteÜberprüfung.err", ErrorHandler.GetDebugInfo(ex), (int)ErrorHandler.LogMessageType.Fail);
                    MessageBox.Show("Es kann nicht ermittelt werden, ob gelöscht werden darf." + Environment.NewLine + Environment.NewLine +
                        "Bitte wenden Sie sich an den Support!",
                        "Kassenbuch löschen - Fehler", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    deleteAllowed = false;
                }
                if (deleteAllowed)
                {
                    // Deletion happens only on the Normal and Zusatz pages; any other page name
                    // skips it. The user confirms through ConfirmDeletion with false as second
                    // argument.
                    switch (OkNavigatorContent.SelectedPage.Name)
                    {
                        // Beim Kassenbuch wird doppelt nachgefragt, was bei den Tabellen nicht passiert.
                        // Das Nachfagen wird daher hier aufgerufen und dann unten nochmal übergeben.
                        case "Normal":
                        case "Zusatz":
                            if (base.ConfirmDeletion(DGVMainKassenbuch, false))
                            {
                                // While InsideDbUpdateLock is held, InsideDbUpdate names the
                                // dataset being written and grid painting is suspended. The
                                // finally block always resumes painting and clears InsideDbUpdate,
                                // even when DeleteRows throws.
                                lock (InsideDbUpdateLock)
                                {
                                    this.InsideDbUpdate = DataSetKey_Kassenbuch;// Achtung: CurrentPage wird aufgerufen
                                    this.DGVMainKassenbuch.SuspendPaint();
                                    try
                                    {
                                        Cursor.Current = Cursors.WaitCursor;

                                        // Deletes the rows GetDataRowsToProceed returns for the
                                        // master grid with false, through the loader helper of the
                                        // Kassenbuch key cast to IDataBaseManager. On success the
                                        // selection is cleared before the result is reported.
                                        var happend = AnyTable.DeleteRows(DataSetKeyToLoaderHelper[DataSetKey_Kassenbuch] as IDataBaseManager,
                                                                          base.GetDataRowsToProceed(this.DGVMainKassenbuch, false),
                                                                          false);
                                        if (happend)
                                            this.DGVMainKassenbuch.ClearSelection();

                                        Cursor.Current = Cursors.Default;

                                        base.InformDeletionResult(happend);
                                    }
                                    finally
                                    {
                                        this.DGVMainKassenbuch.ResumePaint(true);
                                        this.InsideDbUpdate = null;
                                        // When no rows remain, ResetBindings(true) makes the bound
                                        // controls read the empty source again.
                                        if (!DataTableInBindingSourceTools.DataAvailable((BindingSource)DGVMainKassenbuch.DataSource))
                                        {
                                            ((BindingSource)DGVMainKassenbuch.DataSource).ResetBindings(true);
                                        }
                                    }
                                }
                            }
                            break;
                    }
                }
            }
        }
        #endregion Do



        /// <summary>
        /// Set to true by PrintMasterDistinct.
        /// </summary>
        private bool MainCall { get; set; } = false;

        /// <summary>
        /// Written in Prepare_PrintJob just before PrintList. HandlePrintJob reads it to check the
        /// output kind.
        /// </summary>
        private CallType_PrintSend PrintContext = 0;

        /// <summary>
        /// Serializes the write of PrintContext and the PrintList call.
        /// </summary>
        private readonly object PrintLock = new object();

        // stellt die Druckbaren Spalten bereit oder ruft den PluginEditor auf
        private bool Prepare_PrintJob(object sender, EventArgs e)
        {
            // While a modal plugin is open the request counts as handled and returns true. With no
            // rows it returns false and nothing is printed.
            if (ModalPluginOpened)
                return true;

            if (!DataTableInBindingSourceTools.DataAvailable((BindingSource)DGVMainKassenbuch.DataSource))
                return false;

            var ct = CallType_PrintSend.Print;

            // A menu item's Tag picks the output; a plain command click prints.
            if (sender is KryptonContextMenuItem)
                ct = (CallType_PrintSend)((KryptonContextMenuItem)sender).Tag;

            // The selected page sets layout name and display title. Pages other than Normal and
            // Zusatz throw.
            string InitialLayoutName = String.Empty;
            string DefaultLayoutDisplay = String.Empty;
            // Ermittelt welche DGV im Vordergrund Steht

            switch (OkNavigatorContent.SelectedPage.Name)
            {
                case "Normal":
                    InitialLayoutName = PrintCategory_Normal;
                    DefaultLayoutDisplay = PrintDisplay_Normal;
                    break;

                case "Zusatz":
                    InitialLayoutName = PrintCategory_Zusatz;
                    DefaultLayoutDisplay = PrintDisplay_Zusatz;
                    break;

                default:
                    throw new NotImplementedException("Dieser Kassenbuchtyp wird nicht unterstützt.");
            }

            // Erzeugt die CCID
            string NormalCCID = String.Format("{0}.{1}.{2}", PluginInit.CompanyId, PluginInit.PluginId, InitialLayoutName);

            // Ruft den PA mit den Offenen Spalten auf
            var target = PrintJob.Targets.NONE;
            // The layout id reads "<CompanyId>.<PluginId>.Normal" or "...Zusatz". Print maps to
            // PRINT, PDF to PDF and EXCEL to GRID. Any other value throws, so target is never NONE
            // when the check below runs.
            switch (ct)
            {
                case CallType_PrintSend.Print:
                    target = PrintJob.Targets.PRINT;
                    break;

                case CallType_PrintSend.PDF:
                    target = PrintJob.Targets.PDF;
                    break;

                case CallType_PrintSend.EXCEL:
                    target = PrintJob.Targets.GRID;
                    break;

                default:
                    throw new NotImplementedException("Diese Druck-Ausgabe wird nicht unterstützt.");
            }

            if (target != PrintJob.Targets.NONE)
            {
                // PrintContext is set and PrintList called under one lock, so two requests cannot
                // interleave the write and the call.
                lock (PrintLock)
                {
                    PrintContext = ct;
                    PrintList(NormalCCID,
                          DefaultLayoutDisplay,
                          target,
                          PrintJob.Types.JOB_CAN_PERFORM_MULTIPLE,
                          null);
                }
            }
            return true;
        }

        protected override KitPrintJobResult HandlePrintJob(IPrintAdapter PA, PrintJob PJ, bool performPrint = true)
        {
            // Each of the three known contexts lets the user choose between all and selected rows;
            // any other value throws.
            switch (PrintContext)
            {
                case CallType_PrintSend.Print:
                case CallType_PrintSend.PDF:
                case CallType_PrintSend.EXCEL:
                    PJ.AllowSelectAllOrSelected = true;
                    break;

                default:
                    throw new NotImplementedException("Diese Ausgabe-Art wird nicht unterstützt.");
            }
            // The default for printing only selected rows comes from the master grid through
            // Preset_PrintSelectedOnly.
            PJ.PrintSelectedOnly = Preset_PrintSelectedOnly(DGVMainKassenbuch);
            return base.HandlePrintJob(PA, PJ, performPrint);
        }

        //Hier wird die Druckausgabe gestartet
        protected override KitPrintJobResult PerformPrintJob(IPrintAdapter PA, PrintJob PJ, DataSet Data)
        {
            // The Data argument is not used. The printed set is rebuilt from the Kassenbuch
            // dataset, limited to the rows GetDataRowsToProceed returns for the negation of
            // PrintSelectedOnly, and passed through GetSortedFilteredDataSet.
            return base.PerformPrintJob(PA, PJ, GetSortedFilteredDataSet(GetDataSet(DataSetKey_Kassenbuch), GetDataRowsToProceed(DGVMainKassenbuch, !PJ.PrintSelectedOnly), false));
        }

        // Öffnet den Print Distinct-Dialog
        private bool Print_Distinct(object sender, EventArgs e)
        {
            // Same guards as Prepare_PrintJob: true while a modal plugin is open, false with no
            // rows.
            if (ModalPluginOpened)
                return true;

            if (!DataTableInBindingSourceTools.DataAvailable((BindingSource)DGVMainKassenbuch.DataSource))
                return false;

            // Without a menu item the call is treated as Print_New.
            var ct = CallType_PrintSend.Print_New;


            if (sender is KryptonContextMenuItem)
                ct = (CallType_PrintSend)((KryptonContextMenuItem)sender).Tag;

            // Ermittelt den PluginKey für den PrintDistinct
            string PD_PluginKey = "Print";
            // Maps the menu item's CallType to the distinct-print plugin key; an unmatched value
            // keeps "Print".
            switch (ct)
            {
                case CallType_PrintSend.Print_New:
                    PD_PluginKey = "Print";
                    break;

                case CallType_PrintSend.Print_PDF_New:
                    PD_PluginKey = "PrintAsPDF";
                    break;

                case CallType_PrintSend.Print_EXCEL_New:
                    PD_PluginKey = "PrintAsEXCEL";
                    break;
            }

            CurrentRowSelector masterRowSelector = null;
            string creationIdMaster = string.Empty;
            int mainkeyID = -1;

            // The Zusatz page prints as "Zusatz"; every other page prints as "Normal".
            var pageTypeToPrint = "Normal";

            if (OkNavigatorContent.SelectedPage.Name == PageName_KassenbuchZusatz)
                pageTypeToPrint = "Zusatz";

            masterRowSelector = new CurrentRowSelector(DGVMainKassenbuch, Col_ColumnName_KassenbuchID);
            // For PDF on the Zusatz page the id is "KIT.KassenbuchDiskret.PrintAsPDF+Zusatz". It
            // is opened remotely for the selected book with Remoting_NoResult.
            creationIdMaster = string.Format(CreationIdFormat, CompanyID_PluginID_Kassenbuch, PD_PluginKey, "+", pageTypeToPrint);
            mainkeyID = CmdNewEditRemote_FromGrid<TKassenBuch>(DGVMainKassenbuch,
                                  creationIdMaster, Wo5MainWindow.CallMode.Remoting_NoResult,
                                  masterRowSelector);
            // An id above zero means the dialog was not cancelled. In that case details are
            // refreshed and the book is selected again by its key.
            if (mainkeyID > 0)    // Nicht abgebrochen 
            {
                this.UpdateOnDemandDetailDataHandler(Wo5MasterDetailFiltered.TriggerTyp.CurrentItemChanged, Wo5MasterDetailFiltered.RefreshData.Always, String.Empty);
                masterRowSelector.SelectCurrentRowByKey(mainkeyID);
            }


            return true;
        }

        #region OkButtonPrintSplit
        private void OkButtonPrintSplit_GotFocus(object sender, EventArgs e)
        {
            // On focus the menu holds only a "creating..." heading. OkButtonPrintSplit_DropDown
            // calls CreateCMI_MasterPrint when the menu drops down.
            OkButtonPrintSplit.KitContextMenuItems.Items.Clear();
            OkButtonPrintSplit.KitContextMenuItems.Items.Add(CMCHelper.CreateMenuHeading("creating..."));
        }

        private void OkButtonPrintSplit_DropDown(object sender, ContextPositionMenuArgs e)
        {
            CreateCMI_MasterPrint();
        }

        protected override void CmdPrint_Execute(object sender, EventArgs e)
        {
            // The result of Prepare_PrintJob is not used here.
            Prepare_PrintJob(sender, e);
        }

        private void PrintMasterDistinct(object sender, EventArgs e)
        {
            // Sets MainCall before opening the distinct-print dialog.
            MainCall = true;
            Print_Distinct(sender, e);
        }
        #endregion

        #region LockManager

        private void DGVMainKassenbuch_CellValueNeeded(object sender, DataGridViewCellValueEventArgs e)
        {
            // In virtual mode the grid asks for the lock icon of each row on demand. Header cells
            // are skipped.
            if (e.ColumnIndex == -1 || e.RowIndex == -1) return;

            // Only SperrungPic is supplied here. Row indexes at or past the binding source's count
            // return without a value.
            if (DGVMainKassenbuch.Columns[e.ColumnIndex] == SperrungPic)
            {
                BindingSource bindingSource = DGVMainKassenbuch.DataSource;
                if (e.RowIndex >= bindingSource.Count)
                    return;

                DataRow row = DataTableInBindingSourceTools.GetDataRow(bindingSource, e.RowIndex);

                object val = null;
                var table = row.Table;
                try
                {
                    val = row[Col_Sperrdatum];
                    // Icon order: a lock date gives Lock_16; otherwise a book in use gives
                    // Lock_Edit_16, else Unlock_16.
                    if (val is DateTime)
                    {
                        e.Value = Resources.Lock_16;
                    }
                    else
                    {
                        OfficeKitIdentity id; DateTime t;
                        if (KassenBuchSperrHelper.IsInUse(row, out id, out t, false))
                        {
                            e.Value = Resources.Lock_Edit_16;
                        }
                        else
                        {
                            e.Value = Resources.Unlock_16;
                        }
                    }
                }
                // DBNull wird stillschweigend ignoriert.
                catch
                {

                }
            }
        }

        private void DGVMainKassenbuch_CellToolTipTextNeeded(object sender, DataGridViewCellToolTipTextNeededEventArgs e)
        {
            // Same lookup as CellValueNeeded, but it produces tooltip texts instead of icons.
            if (e.ColumnIndex == -1 || e.RowIndex == -1) return;

            if (DGVMainKassenbuch.Columns[e.ColumnIndex] == SperrungPic)
            {
                BindingSource bindingSource = DGVMainKassenbuch.DataSource;
                DataRow row = DataTableInBindingSourceTools.GetDataRow(bindingSource, e.RowIndex);

                object val = null;
                var table = row.Table;
                try
                {
                    val = row[Col_Sperrdatum];
                    if (val is DateTime)
                    {
                        // A locked book shows its lock date. A book neither locked nor in use gets
                        // no tooltip.
                        e.ToolTipText = "Das Kassenbuch wurde am " + ((DateTime)val).ToShortDateString() + " gesperrt.";
                    }
                    else
                    {
                        OfficeKitIdentity id; DateTime t;
                        if (KassenBuchSperrHelper.IsInUse(row, out id, out t, false))
                        {
                            // The date is shown only when the lock was not taken today. A lock
                            // taken today at 14:05 reads "seit 14:05 durch …"; one from an earlier
                            // day reads "seit <date> 14:05 durch …".
                            e.ToolTipText = "Das Kassenbuch ist seit " +
                                (t.Date.Equals(DateTime.Today) ? "" : t.ToShortDateString() + " ") +
                                t.ToShortTimeString() + " durch " + ((GenericIdentity)id).Name + " zur Bearbeitung gesperrt.";
                        }
                        else
                        {
                            e.ToolTipText = null;
                        }
                    }
                }
                // DBNull wird stillschweigend ignoriert.
                catch
                {
                }
            }
        }
        #endregion LockManager

        /// <summary>
        /// Rebuilt in GetDataSet; both stay null until a non-null data set has been loaded.
        /// Col_Sperrdatum is read by the delete checks and by both cell handlers.
        /// </summary>
        private DataColumnParser.ColumnMappingDictionary Mapping = null;
        private DataColumn Col_Sperrdatum = null;

        #region Event handling

        //Sorgt dafür das der Detailgrid immer nach Datum sortiert wird
        private void DataSource_CurrentItemChanged(object sender, EventArgs e)
        {
            // A call with a sender posts itself again through BeginInvoke with a null sender and
            // returns, so the sort runs after the current binding change has finished. The null
            // sender marks the deferred call and keeps it from posting again.
            if (sender != null)
            {
                this.BeginInvoke(new EventHandler(this.DataSource_CurrentItemChanged), new object[] { null, null });
                return;
            }

            // Sorts the detail grid ascending by its Datum column, but only when both the data
            // column and a grid column of that name exist.
            var detailTable = DataTableInBindingSourceTools.GetAttachedDataTable((BindingSource)DGVDetailKassenbucheintraege.DataSource);
            var datumCol = DataColumnParser.FindColumn(FieldName_Datum, detailTable);
            if (datumCol != null)
            {
                var colToSort = DGVDetailKassenbucheintraege.Columns[datumCol.ColumnName];
                if (colToSort != null)
                {
                    DGVDetailKassenbucheintraege.Sort(colToSort, ListSortDirection.Ascending);
                }
            }
        }

        /// <summary>
        /// Detail column names used to find the sort columns. FieldName_Datum also drives the
        /// automatic sort after a master row change.
        /// </summary>
        private const string FieldName_LaufendeNummer = "lfd Nummer";
        private const string FieldName_Datum = "Datum";
        private const string FieldName_LaufendeNummerInt = "LNrInt";

        private void DGVDetailKassenbucheintraege_SortRequest(object sender, OKGrid.SortRequestEventArgs e)
        {
            // Matches the clicked column by the extended name parsed from its DataPropertyName.
            var parsedColumnName = new DataColumnParser.DataColumnParseResult(e.ColumnToSort.DataPropertyName);
            var DataTable = DataTableInBindingSourceTools.GetAttachedDataTable((BindingSource)DGVDetailKassenbucheintraege.DataSource);
            switch (parsedColumnName.ExtDataColumnName)
            {
                // "lfd Nummer" sorts by number, then by date, so equal numbers are ordered by
                // date. The sort helper does the work and the header glyph is set by hand.
                // e.Cancel stops the grid's own sort for this column and for Datum; other columns
                // leave e.Cancel unset.
                case FieldName_LaufendeNummer:
                    if (EnsureSortingHelper())
                    {
                        SortingHelper.SortColumns = new DataColumn[]
                        {
                            DataColumnParser.FindColumn(FieldName_LaufendeNummer, DataTable),
                            DataColumnParser.FindColumn(FieldName_Datum, DataTable)
                        };

                        // The direction is passed as the string "ASC" or "DESC".
                        SortingHelper.CalculateSorting(e.SortDirection == System.ComponentModel.ListSortDirection.Ascending ? "ASC" : "DESC");
                        e.ColumnToSort.HeaderCell.SortGlyphDirection = e.SortDirection == System.ComponentModel.ListSortDirection.Ascending ? SortOrder.Ascending : SortOrder.Descending;
                    }
                    e.Cancel = true;
                    break;

                // "Datum" sorts by date, then by running number, so entries on the same day are
                // ordered by number.
                case FieldName_Datum:
                    if (EnsureSortingHelper())
                    {
                        SortingHelper.SortColumns = new DataColumn[]
                        {
                            DataColumnParser.FindColumn(FieldName_Datum, DataTable),
                            DataColumnParser.FindColumn(FieldName_LaufendeNummer, DataTable)
                        };

                        SortingHelper.CalculateSorting(e.SortDirection == System.ComponentModel.ListSortDirection.Ascending ? "ASC" : "DESC");
                        e.ColumnToSort.HeaderCell.SortGlyphDirection = e.SortDirection == System.ComponentModel.ListSortDirection.Ascending ? SortOrder.Ascending : SortOrder.Descending;
                    }
                    e.Cancel = true;
                    break;


                default:
                    break;
            }

        }

        /// <summary>
        /// Creates the helper on first use, bound to the detail grid's current data source.
        /// UnbindForReninitialization drops it, so after rebinding a new helper binds to the new
        /// source.
        /// </summary>
        private bool EnsureSortingHelper()
        {
            if (SortingHelper == null)
            {
                SortingHelper = new KassenbuchDetailSorting();
                SortingHelper.BindingSourceToSort = DGVDetailKassenbucheintraege.DataSource;
            }

            // A new instance is never null, so this always returns true.
            return SortingHelper != null;
        }

        /// <summary>
        /// Kept across sort requests until UnbindForReninitialization clears it.
        /// </summary>
        private KassenbuchDetailSorting SortingHelper = null;
        protected override void RefreshDataSetImp(CallbackMessages<DataSet> sender, DataSet RefreshSet, string DataSetKey)
        {
            // After the base refresh, the history columns of the detail table are computed again
            // from the columns named KassenBuchDetailID_calcInit and IsCurrent. Refreshed entries
            // thus get fresh values, as in DataSet_AttachServices.
            base.RefreshDataSetImp(sender, RefreshSet, DataSetKey);
            switch (DataSetKey)
            {
                case DataSetKey_Kassenbuch:
                    var detailTable = DataTableInBindingSourceTools.GetAttachedDataTable((BindingSource)DGVDetailKassenbucheintraege.DataSource);
                    var Col_Calc = detailTable.Columns["KassenBuchDetailID_calcInit"];
                    var Col_IsCurr = detailTable.Columns["IsCurrent"];

                    KassenbuchDetailHelper.CalculateHistoryColumns(detailTable,
                                                                 Col_Calc, Col_IsCurr, null);
                    break;
            }
        }
        #endregion
    }
}
