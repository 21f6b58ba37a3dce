/*
 * Builds, for the current user, the editable menu table that a setup form shows as one tab page
 * per category, with a grid of entries under each tab. InitializeMenuSetupData needs the owner
 * window's handle and must run first. It loads the stored menu configuration, and a refresh
 * service can later push changes back in through RefreshMenuDataSet. CreateMenuInfoData merges the
 * stored rows with the plugin entries passed to the constructor, adds separator rows, rebuilds the
 * navigator pages and raises RecreatingMenuInfoSource before the table is cleared and
 * ReadyForBinding once it is filled again. SaveToDb writes everything except the separator rows
 * back through the same refresh service.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

using IxvoTia.Wo5.Constants;
using static IxvoTia.OfficeKit.RemoteLoader.PluginHostInfo;
using IxvoTia.OfficeKit.Helpers;
using static IxvoTia.OfficeKit.Helpers.OperationThread;
using IxvoTia.OfficeKit.GUIBase.BaseForms;
using IxvoTia.OfficeKit.Plugin;
using IxvoTia.Wo5.GUITools;

using KDataTable = System.Data.DataTable;
using DataRow = System.Data.DataRow;
using DataRowView = System.Data.DataRowView;
using OKBindingSource = IxvoTia.Wo5.GUITools.OKBindingSource;
using OKGridBase = IxvoTia.Wo5.GUITools.OKGridBase;
using OKPage = IxvoTia.Wo5.GUITools.OKPage;
using OKNavigator = IxvoTia.Wo5.GUITools.OKNavigator;
using Krypton = IxvoTia.OfficeKit.Krypton;

using IxvoTia.OfficeKit.Plugin.Communication;
using IxvoTia.OfficeKit.Data.Conditions;
using IxvoTia.OfficeKit.Data.Conditions.Logic;
using IxvoTia.OfficeKit.Data.Conditions.Sorting;
using IxvoTia.OfficeKit.Data;
using IxvoTia.OfficeKit.Plugin.PluginInterfaces;
using IxvoTia.OfficeKit.Logon;
using IxvoTia.OfficeKit.Data.Conditions.Compare;
using IxvoTia.OfficeKit.Data.Conditions.Objects;

#endregion

namespace IxvoTia.Wo5.Menu
{
    public sealed class MenuInfoCreationSession : IDisposable
    {
        #region Column-Namen für die MenuInfo-Tabelle

        /// <summary>
        /// Column names shared by the loaded configuration tables and the derived MenuInfo table,
        /// so one name addresses the same value in both.
        /// </summary>
        private const string PluginID_ColumnName = "PluginID";
        private const string BenutzerID_ColumnName = "BenutzerID";
        private const string DisplayText_ColumnName = "DisplayText";
        private const string Category_ColumnName = "Category";
        private const string CategoryIndex_ColumnName = "CategoryIndex";
        private const string PluginTitle_ColumnName = "PluginTitle";
        private const string PluginSubTitle_ColumnName = "PluginSubTitle";
        private const string Description_ColumnName = "Description";
        private const string Color_ColumnName = "Color";
        private const string SortCode_ColumnName = "SortCode";
        private const string CreationIndex_ColumnName = "CreationIndex";
        private const string Hide_ColumnName = "Hide";

        private const string Licensestate_ColumnName = "LicenseState";

        #endregion Column-Namen für die MenuInfo-Tabelle

        private const string UnsortedGroup = "9999";

        /// <summary>
        /// The form that owns the session; its handle and Invoke decide on which thread, and
        /// whether, the grid and navigator are touched.
        /// </summary>
        private KitWindow Owner = null;
        /// <summary>
        /// Built on first use by CreateMenuInfoStructure and only cleared, not replaced, on later
        /// rebuilds, so the binding to _MenuInfoSource stays valid.
        /// </summary>
        private KDataTable _MenuInfo = null;
        private OKBindingSource _MenuInfoSource = new OKBindingSource();
        private DataGridView MenuInfoGrid = null;
        private DataGridViewCellStyle _SeperatorCellStyle = null;
        /// <summary>
        /// Returned read-only through SeperatorCellHeigth; nothing in the session changes it.
        /// </summary>
        private int _SeperatorCellHeigth = 3;

        private DbManager DataBaseManager = null;
        private IOperationFeedback Feedback = null;
        /// <summary>
        /// Plugin menu entries given by the caller; the position of an entry in this array becomes
        /// its CreationIndex.
        /// </summary>
        private MenuEntryInfo[] MenuEntries = null;
        /// <summary>
        /// The loaded configuration DataSet with the TPlugin and TMenue tables; plugin rows added
        /// for new plugins live here until written back.
        /// </summary>
        private System.Data.DataSet MenuConfigurationInfo = null;
        private IRefreshService MenuConfigRefreshService = null;

        private OKNavigator CategoryNavigator = null;
        private OKPage CategoryPagePrototype = null;

        private int IndexFocusedRow = -1;

        //  Gibt an, obe das Menü den Plugins entsprechend gefiltert wird (s. Eigenschaft FilterMenuEntries)
        private bool DoMenuHide = true;

        //  Die Indices der in einem OKGridView-Objekt selektierten Zeile.
        //  Der Key ist der Text des Registers
        private Dictionary<string, int> RowIndexOnPage = new Dictionary<string, int>();

        /// <summary>
        /// Hooks page switching and the Left/Right key hand-off between navigator and grid.
        /// MenuInfoGrid_RowEnter and EntriesForCategory_RowPostPaint are public and not attached
        /// here, so they only run if the caller attaches them to the grid.
        /// </summary>
        public MenuInfoCreationSession(KitWindow Owner,
                                        DbManager DataBaseManager,
                                        OKNavigator CategoryNavigator,
                                        OKPage CategoryPagePrototype,
                                        DataGridView MenuInfoGrid,
                                        MenuEntryInfo[] MenuEntries,
                                        IOperationFeedback Feedback)
        {
            this.Owner = Owner;
            this.DataBaseManager = DataBaseManager;
            this.MenuEntries = MenuEntries;
            this.Feedback = Feedback;
            this.CategoryNavigator = CategoryNavigator;
            this.CategoryPagePrototype = CategoryPagePrototype;
            this.MenuInfoGrid = MenuInfoGrid;
            this.CategoryNavigator.Selecting += new EventHandler<Krypton.Navigator.KryptonPageCancelEventArgs>(MenuCategoryChanging);
            this.CategoryNavigator.Selected += new EventHandler<Krypton.Navigator.KryptonPageEventArgs>(MenuCategoryChanged);
            this.CategoryNavigator.KeyDown += new KeyEventHandler(CategoryNavigator_KeyDown);
            this.MenuInfoGrid.KeyDown += new KeyEventHandler(EntriesForCategory_KeyDown);
        }

        #region DataSets und Sources

        /// <summary>
        /// Die über den Plugin-Service erstellten Informationen.
        /// </summary>
        public KDataTable MenuInfo
        {
            get
            {
                // Stays null until the first CreateMenuInfoData call that gets past the save of
                // new plugin rows.
                return _MenuInfo;
            }
        }

        /// <summary>
        /// Die binding Source, die an die Oberfläche gebunden wird.
        /// </summary>
        public BindingSource MenuInfoSource
        {
            get
            {
                return _MenuInfoSource;
            }
        }

        #endregion

        #region Darstellungs-Eigenschaften für die DataGridView

        /// <summary>
        /// Gibt den Zellenstil für Spalten vor
        /// </summary>
        public DataGridViewCellStyle SeperatorCellStyle
        {
            get
            {
                // Created lazily on first read and then reused, so every caller gets the same
                // style instance.
                if (_SeperatorCellStyle == null)
                {
                    _SeperatorCellStyle = new DataGridViewCellStyle();
                    _SeperatorCellStyle.BackColor = Wo5Colors.SeparatorColor;
                }
                return _SeperatorCellStyle;
            }
        }

        /// <summary>
        /// Gibt die Höhe der Zelle für Spalten vor
        /// </summary>
        public int SeperatorCellHeigth
        {
            get
            {
                return _SeperatorCellHeigth;
            }
        }

        #endregion

        /// <summary>
        /// Gibt an, ob der Refresh-Service Aktualisierungen der Menüdaten empfängt.
        /// </summary>
        public bool MenuDataRefreshesEnabled
        {
            get
            {
                // Without a refresh service (before InitializeMenuSetupData) the getter reports
                // false and the setter does nothing.
                if (MenuConfigRefreshService == null)
                {
                    return false;
                }
                return MenuConfigRefreshService.RefreshReceiverEnabled;
            }
            set
            {
                if (MenuConfigRefreshService != null)
                {
                    MenuConfigRefreshService.RefreshReceiverEnabled = value;
                }
            }
        }

        #region Daten initialisieren, zusammenstellen und anbinden

        public void InitializeMenuSetupData()
        {
            // The refresh callback and the page updates are marshalled through Owner, so a window
            // without a handle could not take them.
            if (!Owner.IsHandleCreated)
            {
                throw new InvalidOperationException("Handle of Owner must be created before calling this method!");
            }

            using (ManualResetEvent EventStarted = new ManualResetEvent(false))
            {
                try
                {
                    // Wraps RefreshMenuDataSet as the callback that the refresh service calls when
                    // the stored menu data changes.
                    CallbackMessages<System.Data.DataSet> RefreshCallback = new CallbackMessages<System.Data.DataSet>(this, RefreshMenuDataSet);

                    string FullQualifierString = OfficeKitHelpers.GetDataSetURI(OfficeKitHelpers.DataSetTarget.Database, ((IxvoTia.OfficeKit.Plugin.HandlingInterfaces.IPluginHelperHandling)Owner).GetPluginInfo(), "KIT.MenuConfig");

                    // The refresh service only watches rows where TMenue.BenutzerID equals the
                    // logged-on user and TPlugin.UsageAllowed is true.
                    MenuConfigRefreshService = KitService.GetService<IRefreshService>(DataBaseManager, new object[] { FullQualifierString, new WrappedSqlConditionObject(
                        new AND(
                        new EQUAL<int>(new FULLYQUALIFIEDFIELD<int>("TMenue", BenutzerID_ColumnName), new LITERAL<int>(PrincipalAccess.CurrentIdentity.BenutzerID))
                        ,
                        new EQUAL<eBit>(new FULLYQUALIFIEDFIELD<eBit>("TPlugin", "UsageAllowed"), CONST_LITERAL.TRUE_BIT))
                    ), RefreshCallback.Marshalled });
                    // Receiving is switched on before the load, so changes that arrive while the
                    // DataSet is read are not lost; it is switched off again once the first build
                    // is done.
                    this.MenuDataRefreshesEnabled = true;
                    MenuConfigurationInfo = DbManager.GetDataSet(FullQualifierString,
                        DataBaseManager,
                        MenuConfigRefreshService,
                        new SORT(new ASC<string>(new DBFIELD<string>(SortCode_ColumnName))),
                        null, Feedback, EventStarted);

                    // With IsRefresh false, plugins not yet stored are written to the database
                    // first and the method returns early.
                    CreateMenuInfoData(false);
                    this.MenuDataRefreshesEnabled = false;
                }
                finally
                {
                    // EventStarted is handed to DbManager.GetDataSet and set here whether or not
                    // the load threw, so anything waiting on it is released before the handle is
                    // closed.
                    EventStarted.Set();
                    EventStarted.Close();
                }
            }
        }

        /// <summary>
        /// Rebuild without resetting stored values to the plugin defaults.
        /// </summary>
        private void CreateMenuInfoData(bool IsRefresh)
        {
            CreateMenuInfoData(IsRefresh, false);
        }

        private void CreateMenuInfoData(bool IsRefresh, bool ResetToDefault)
        {
            // A refresh turns receiving off for the length of the rebuild, and the first build
            // turns it on; the finally block restores the earlier setting on every exit, including
            // the early return after the database write.
            bool MenuRefreshWasEnabled = this.MenuDataRefreshesEnabled;
            this.MenuDataRefreshesEnabled = !IsRefresh;
            try
            {
                // The selected tab index is kept so that it can be selected again after the pages
                // are replaced; while the navigator has no pages this read may throw, and 0 is
                // used.
                int SelectedIndex = 0;
                try
                {
                    SelectedIndex = CategoryNavigator.SelectedIndex;
                }
                catch
                {
                    //  Wahrscheinlich noch nicht initialisiert
                }
                // Remembered row positions refer to rows of the old table, so they are dropped
                // before the rebuild.
                RowIndexOnPage.Clear();

                // Maps each plugin signature (GUID plus public key hash) to its single TPlugin
                // row.
                var existPlugins = new Dictionary<PluginKey, System.Data.DataRow>();
                var tPlugin = this.MenuConfigurationInfo.Tables["TPlugin"];
                System.Data.DataColumn tp_guid = tPlugin.Columns["GUID"];
                System.Data.DataColumn tp_pubKey = tPlugin.Columns["AssemblyPublicKey"];
                System.Data.DataColumn tp_usageAllowed = tPlugin.Columns["UsageAllowed"];
                System.Data.DataColumn tp_requiredLicense = tPlugin.Columns["RequiredLicense"];
                System.Data.DataColumn tp_LicenseState = tPlugin.Columns[Licensestate_ColumnName];

                // If the loaded TPlugin table has no RequiredLicense column, both license columns
                // are added here. LicenseState defaults to includedInMainLicense, so plugins
                // without a special license read that state.
                if (tp_requiredLicense == null)
                {
                    tp_requiredLicense = new System.Data.DataColumn("RequiredLicense", typeof(string));
                    tp_LicenseState = new System.Data.DataColumn(Licensestate_ColumnName, typeof(LicenseState)) { DefaultValue = LicenseState.includedInMainLicense };
                    tPlugin.Columns.AddRange(new System.Data.DataColumn[] { tp_requiredLicense, tp_LicenseState });
                }

                System.Data.DataColumn tp_PluginID = tPlugin.Columns[PluginID_ColumnName];

                // Several TPlugin rows may share one signature as long as they agree on PluginID
                // and UsageAllowed. The first row is kept, and a disagreeing duplicate throws.
                foreach (System.Data.DataRow Row in tPlugin.Rows)
                {
                    PluginKey Key = new PluginKey((byte[])Row[tp_guid], (byte[])Row[tp_pubKey]);
                    System.Data.DataRow existRow;
                    if (!existPlugins.TryGetValue(Key, out existRow))
                    {
                        existPlugins.Add(Key, Row);
                    }
                    else
                    {
                        if ((int)existRow[tp_PluginID] != (int)Row[tp_PluginID] ||
                            (bool)existRow[tp_usageAllowed] != (bool)Row[tp_usageAllowed])
                        {
                            throw new Exception(string.Format("Zwei unterschiedliche Einträge in der Plugin-Verwaltung haben die selbe Signatur!", new object[0]));
                        }
                    }
                }

                // A plugin seen for the first time gets UsageAllowed from the AllowNewPlugs
                // setting; a known plugin keeps the value stored in its TPlugin row.
                bool AllowNewPlugs = Properties.Settings.Default.AllowNewPlugs;
                Dictionary<PluginKey, MenuEntryInfoEx> SourcePlugins = new Dictionary<PluginKey, MenuEntryInfoEx>();

                // License lookups read from the database, so they are collected here and run later
                // on a worker thread while the grid is being prepared.
                var waitLicenses = new Queue<Action<object>>();

                for (Int32 i = 0; i < this.MenuEntries.Length; i++)
                {
                    MenuEntryInfo CurrentPluginEntry = this.MenuEntries[i];

                    PluginKey Key = new PluginKey(CurrentPluginEntry.GUID, CurrentPluginEntry.PublicKeyHash);

                    bool UsageAllowed = AllowNewPlugs;

                    System.Data.DataRow existRow;
                    // An unknown plugin gets a new TPlugin row. The row stays in the Added state
                    // and makes MenuConfigurationInfo.HasChanges true below.
                    if (!existPlugins.TryGetValue(Key, out existRow))
                    {
                        existRow = tPlugin.NewRow();
                        existRow[tp_guid] = CurrentPluginEntry.GUID;
                        existRow[tp_pubKey] = CurrentPluginEntry.PublicKeyHash;
                        existRow[tp_usageAllowed] = UsageAllowed;
                        tPlugin.Rows.Add(existRow);

                        existPlugins.Add(Key, existRow);
                    }
                    else
                    {
                        UsageAllowed = (bool)existRow[tp_usageAllowed];
                    }

                    // The row and the entry are copied into locals inside the loop body, so each
                    // queued action checks its own plugin.
                    if (!string.IsNullOrEmpty(CurrentPluginEntry.RequiredLicense))
                    {
                        var curPlugin = existRow;
                        var curMenuEntryInfo = CurrentPluginEntry;
                        waitLicenses.Enqueue((inf) =>
                        {
                            CheckPluginLicense(curPlugin, tp_LicenseState, tp_requiredLicense, curMenuEntryInfo);
                        });
                    }

                    // Only usable plugins reach the menu. Dictionary.Add throws ArgumentException
                    // if two entries in MenuEntries share a signature.
                    if (UsageAllowed)
                    {
                        //  Aufpassen; doppelte Schlüssel.
                        SourcePlugins.Add(Key, new MenuEntryInfoEx(CurrentPluginEntry, i));
                    }
                }

                // On the first build, pending TPlugin inserts are written first and the method
                // returns without building MenuInfo or raising either event; the table is then
                // built by the CreateMenuInfoData(true) call in RefreshMenuDataSet. InsideDbUpdate
                // marks the write for DbManager.RefreshDataSet.
                if (!IsRefresh)
                {
                    if (MenuConfigurationInfo.HasChanges())
                    {
                        InsideDbUpdate = true;
                        try
                        {
                            this.MenuConfigRefreshService.UpdateDataSet(MenuConfigurationInfo, null);
                            return;
                        }
                        finally
                        {
                            InsideDbUpdate = false;
                        }
                    }
                }

                // The queued license checks run one after another on a thread-pool thread through
                // the delegate's BeginInvoke. The finally block signals waitLicensesLock even if a
                // check throws.
                var waitLicensesLock = new System.Threading.AutoResetEvent(false);
                new Action<Queue<Action<object>>>((queue) =>
                {
                    try
                    {
                        while (queue.Count > 0)
                        {
                            queue.Dequeue()(null);
                        }
                    }
                    finally
                    {
                        waitLicensesLock.Set();
                    }
                }).BeginInvoke(waitLicenses, null, null);

                // Stored per-user menu settings, keyed by PluginID; Dictionary.Add throws if
                // TMenue holds two rows for one plugin.
                KDataTable MenuConfigTable = MenuConfigurationInfo.Tables["TMenue"];

                Dictionary<int, System.Data.DataRow> AssignedMenuConfig = new Dictionary<int, System.Data.DataRow>();

                System.Data.DataColumn tm_id = MenuConfigTable.Columns[PluginID_ColumnName];
                foreach (System.Data.DataRow row in MenuConfigTable.Rows)
                {
                    AssignedMenuConfig.Add((int)row[tm_id], row);
                }

                // Tells listeners to let go of the old table before it is cleared; this may block
                // until the owner's handle exists.
                OnRecreatingMenuInfoSource(EventArgs.Empty);

                // The first build creates the table and binds it to MenuInfoSource; later builds
                // clear the same table so the binding survives.
                if (MenuInfo == null)
                {
                    _MenuInfo = CreateMenuInfoStructure();
                }
                else
                {
                    MenuInfo.Clear();
                }

                // Queued with BeginInvoke when called off the UI thread, so the pages may still be
                // present while the rows are built.
                PagesClearInvoker();

                //  Alle Eigenschaften in KDataTable-Struktur einfügen
                SortedDictionary<CategorySorting, SortedList<string, SeperatorCreationInfo>> NewPages =
                            new SortedDictionary<CategorySorting, SortedList<string, SeperatorCreationInfo>>();

                // Waits at most 5000 ms for the license checks before LicenseState is read. After
                // a timeout the loop goes on and reads whatever the column holds at that moment.
                waitLicensesLock.WaitOne(5000, true);
                waitLicensesLock.Close();

                // One MenuInfo row per usable plugin, plus a record of which category page and
                // which separator group each row belongs to.
                foreach (KeyValuePair<PluginKey, MenuEntryInfoEx> Item in SourcePlugins)
                {
                    MenuEntryInfoEx ExInfo = Item.Value;
                    System.Data.DataRow MenuInfoRow = MenuInfo.NewRow();
                    System.Data.DataRow tPluginRow = existPlugins[Item.Key];
                    int tpRowKey = (int)tPluginRow[tp_PluginID];
                    LicenseState tpLicenseState = (LicenseState)tPluginRow[tp_LicenseState];
                    MenuInfoRow[Licensestate_ColumnName] = tpLicenseState;
                    System.Data.DataRow tMenuRow;
                    string Category;
                    int CategoryIndex;

                    // With stored settings, the merged row is accepted so it counts as unchanged.
                    // A reset then overwrites SortCode and Hide after AcceptChanges, so only
                    // values that really differ become pending modifications for SaveToDb.
                    if (AssignedMenuConfig.TryGetValue(tpRowKey, out tMenuRow))
                    {
                        Category = CopyInfos(tpRowKey, MenuInfoRow, ExInfo, tMenuRow, false, out CategoryIndex);
                        MenuInfo.Rows.Add(MenuInfoRow);
                        MenuInfoRow.AcceptChanges();

                        if (ResetToDefault)
                        {
                            CopyInfos(tpRowKey, MenuInfoRow, ExInfo, tMenuRow, true, out CategoryIndex);
                        }
                    }
                    else
                    {
                        // Without stored settings the row stays in the Added state, so SaveToDb
                        // inserts it.
                        Category = CopyInfos(tpRowKey, MenuInfoRow, ExInfo, out CategoryIndex);
                        MenuInfo.Rows.Add(MenuInfoRow);
                    }

                    // Pages are keyed by CategorySorting, whose CompareTo decides both page order
                    // and which entries share a page.
                    CategorySorting catSort = new CategorySorting(Category, CategoryIndex);
                    SortedList<string, SeperatorCreationInfo> seperators;
                    if (!NewPages.TryGetValue(catSort, out seperators))
                    {
                        seperators = new SortedList<string, SeperatorCreationInfo>();
                        NewPages.Add(catSort, seperators);
                    }

                    // A separator group is the first four characters of SortCode, e.g. "0210B" and
                    // "0230" both fall in group "0210"? No: "0210B" is in "0210" and "0230" in
                    // "0230". A SortCode shorter than four characters makes Substring throw.
                    string seperatorCode = ((string)MenuInfoRow[SortCode_ColumnName]).Substring(0, 4);
                    SeperatorCreationInfo seperatorInfo;
                    if (!seperators.TryGetValue(seperatorCode, out seperatorInfo))
                    {
                        seperatorInfo = new SeperatorCreationInfo(seperatorCode);
                        seperators.Add(seperatorCode, seperatorInfo);
                    }

                    //  Wenn eine Zeile im entsprechenden Seperator nicht versteckt ist  --> Seperator kommt in die Gridsicht --> AND
                    seperatorInfo.Hide &= (bool)MenuInfoRow[Hide_ColumnName];
                }

                //  Seiten erstellen und einfügen
                OKPage[] PageArray = new OKPage[NewPages.Count];

                // Only pages are counted here. Each page gets one page object, and inside it a
                // separator row goes in front of every group except the first.
                int PageLen = 0;
                foreach (KeyValuePair<CategorySorting, SortedList<string, SeperatorCreationInfo>> Item in NewPages)
                {
                    // A separator row's SortCode is the bare group code, so with the ascending
                    // SortCode sort of MenuInfoSource it lands directly before the rows of its
                    // group.
                    if (Item.Value.Count > 0)
                    {
                        int Count = Item.Value.Count;
                        System.Data.DataRow LastSeperatorRow = null;
                        // Hide stays true while every group so far is hidden. For groups A
                        // (hidden), B (shown), C (hidden): the separator before B is recorded
                        // while Hide is true, then Hide becomes false, so the separator before C
                        // is not recorded.
                        bool Hide = Item.Value.Values[0].Hide;
                        for (int i = 1; i < Count; i++)
                        {
                            SeperatorCreationInfo SeperatorInfo = Item.Value.Values[i];
                            System.Data.DataRow SeperatorRow = MenuInfo.NewRow();
                            CopyInfos(SeperatorRow, SeperatorInfo, Item.Key.Category, Item.Key.CategoryIndex);
                            MenuInfo.Rows.Add(SeperatorRow);
                            SeperatorRow.AcceptChanges();
                            if (Hide)
                            {
                                LastSeperatorRow = SeperatorRow;
                            }
                            Hide &= Item.Value.Values[i].Hide;
                        }
                        // The recorded separator is the last one that only hidden groups precede.
                        // It is forced hidden, so a visible page does not start with a separator
                        // line; in the A, B, C example that is the separator before B.
                        if (LastSeperatorRow != null)
                        {
                            LastSeperatorRow[Hide_ColumnName] = true;
                        }
                    }
                    // The page's colour comes from the category index, and its title is the
                    // category name that the grid filter matches.
                    PageArray[PageLen++] = CreatePageFromProtoType(CategoryPagePrototype, Item.Key.Category, Item.Key.CategoryIndex);
                }

                PageAddInvoker(PageArray);
                try
                {
                    // Reselects the tab that was active before the rebuild; this throws if there
                    // are fewer pages now, and the error is swallowed.
                    CategoryNavigator.SelectedIndex = SelectedIndex;
                }
                catch
                {
                    //  Abfangen für den Fall, dass es keine seite gibt, weil man noch nicht initialisiert hat
                }


                // Marks the rebuild finished, then raises ReadyForBinding on the UI thread and
                // restores the selected row.
                OnReadyForBinding(EventArgs.Empty);
            }
            finally
            {
                this.MenuDataRefreshesEnabled = MenuRefreshWasEnabled;
            }
        }

        /// <summary>
        /// Runs on the license worker thread and writes only this plugin's TPlugin row. No license
        /// found, or zero test days, leaves SpecialLicenseRequired. Otherwise a full license gives
        /// SpecialLicenseValid, and anything else gives SpecialLicenseTesting.
        /// </summary>
        private void CheckPluginLicense(System.Data.DataRow curPlugin, System.Data.DataColumn LicenseStateColumn, System.Data.DataColumn RequiredLicenseColumn, MenuEntryInfo inf)
        {
            curPlugin[RequiredLicenseColumn] = inf.RequiredLicense;

            curPlugin[LicenseStateColumn] = LicenseState.SpecialLicenseRequired;
            License lic = PluginLicense.GetLicenseInfoFromDb(inf.RequiredLicense);
            LicenseState licenseState;
            if (lic == null || lic.TestDays == 0)
            {
                licenseState = LicenseState.SpecialLicenseRequired;
            }
            else 
            {
                if (lic.IsFullLizence)
                {
                    licenseState = LicenseState.SpecialLicenseValid;
                }
                else
                {
                    licenseState = LicenseState.SpecialLicenseTesting;
                }
            }
            curPlugin[LicenseStateColumn] = licenseState;
        }

        /// <summary>
        /// INVOKE
        /// Das Handling, wenn die MenüInfo-Informationen ermittelt wurden.
        /// Darauf reagiert das Fomular, in dem das die Dateninformationen dargestellt werden.
        /// </summary>
        /// <param name="eventArgs"></param>
        private void OnReadyForBinding(EventArgs eventArgs)
        {
            // Cleared before ReadyForBinding so that RefreshMenuDataSet stops accepting calls
            // while the handle is missing.
            IsRecreatingMenuInfoData = false;

            if (ReadyForBinding != null)
            {
                // Without a handle, Invoke is not possible, so binding is deferred to the
                // HandleCreated event.
                if (!Owner.IsHandleCreated)
                {
                    //  Warten auf Handlecreated
                    EventHandler RFB = null;
                    bool Handled = false;
                    object Sync = new object();
                    RFB = new EventHandler(
                        delegate(object sender, EventArgs e)
                        {
                            lock (Sync)
                            {
                                if (Handled)
                                {
                                    return;
                                }
                                Handled = true;
                                Owner.HandleCreated -= RFB;
                                ReadyForBinding(this, EventArgs.Empty);
                                RestoreSelectedEntry((OKPage)CategoryNavigator.SelectedPage);
                                if (NeedSetSeperatorRowStyles)
                                {
                                    SetSeperatorRowStyles();
                                }
                            }
                        }
                    );
                    // The handle may be created between the check above and this subscription. The
                    // second check and the Handled flag under Sync make sure ReadyForBinding runs
                    // exactly once, either from the event or from the code below.
                    Owner.HandleCreated += RFB;
                    if (!Owner.IsHandleCreated)
                    {
                        return;
                    }
                    // If the event has not fired yet, this path claims the work and unsubscribes.
                    // If it already fired, binding is done and the method returns.
                    lock (Sync)
                    {
                        if (!Handled)
                        {
                            Owner.HandleCreated -= RFB;
                            Handled = true;
                        }
                        else
                        {
                            return;
                        }
                    }
                }

                // Binding, row restore and the deferred separator styling run together, so the
                // styles are applied only after the grid is bound to MenuInfoSource.
                ThreadStart Invoke =
                    delegate()
                    {
                        ReadyForBinding(this, System.EventArgs.Empty);
                        RestoreSelectedEntry((OKPage)CategoryNavigator.SelectedPage);
                        if (NeedSetSeperatorRowStyles)
                        {
                            SetSeperatorRowStyles();
                        }
                    };

                // Invoke is synchronous, so the binding is finished before the rebuild returns.
                if (Owner.InvokeRequired)
                {
                    Owner.Invoke(Invoke);
                }
                else
                {
                    Invoke();
                }
            }
        }

        public event EventHandler ReadyForBinding;

        /// <summary>
        /// INVOKE
        /// Das Handling, wenn die Tabelle im Speicher angelegt wird.
        /// Die DataTable kann bis zu dem Handling geleert werden.
        /// Erst, wenn die Tabellen wieder gefüllt werden, darf der OnReadyForBinding-Handler aufgerufen werden.
        /// Darauf reagiert das Fomular, in dem das die Dateninformationen dargestellt werden.
        /// </summary>
        /// <param name="eventArgs"></param>
        private void OnRecreatingMenuInfoSource(EventArgs e)
        {
            // Listeners are told synchronously, so they can detach from the table before it is
            // cleared.
            if (RecreatingMenuInfoSource != null)
            {
                EventHandler RMIS = null;
                // Without a handle, the calling thread blocks on WaitForHandle until HandleCreated
                // runs the handler, which raises the event and sets WaitForHandle even if a
                // listener throws.
                if (!Owner.IsHandleCreated)
                {
                    using (ManualResetEvent WaitForHandle = new ManualResetEvent(false))
                    {
                        // The lock makes the handler wait until subscription and the race check
                        // below are done. If the handle already exists and the handler has not
                        // started, the method unsubscribes and calls itself again, which now takes
                        // the Invoke path.
                        lock (WaitForHandle)
                        {
                            bool IsInsideEvent = false;
                            RMIS = new EventHandler(
                                delegate(object sender, EventArgs args)
                                {
                                    IsInsideEvent = true;
                                    lock (WaitForHandle)
                                    {
                                        Owner.HandleCreated -= RMIS;
                                        try
                                        {
                                            RecreatingMenuInfoSource(this, e);
                                        }
                                        finally
                                        {
                                            WaitForHandle.Set();
                                        }
                                    }
                                }
                            );
                            Owner.HandleCreated += RMIS;
                            if (Owner.IsHandleCreated && !IsInsideEvent)
                            {
                                Owner.HandleCreated -= RMIS;
                                OnRecreatingMenuInfoSource(e);
                                return;
                            }
                        }
                        // Blocks until the HandleCreated handler has raised the event.
                        WaitForHandle.WaitOne();
                        WaitForHandle.Close();
                    }
                }
                else if (Owner.InvokeRequired)
                {
                    Owner.Invoke(RecreatingMenuInfoSource, this, EventArgs.Empty);
                }
                else
                {
                    RecreatingMenuInfoSource(this, EventArgs.Empty);
                }

            }
            // From here until OnReadyForBinding the table is empty or being filled;
            // IsRecreatingMenu reports this state.
            IsRecreatingMenuInfoData = true;
        }

        public event EventHandler RecreatingMenuInfoSource;

        /// <summary>
        /// True between RecreatingMenuInfoSource and ReadyForBinding, while MenuInfo is empty or
        /// only partly filled.
        /// </summary>
        public bool IsRecreatingMenu
        {
            get
            {
                return IsRecreatingMenuInfoData;
            }
        }

        private bool IsRecreatingMenuInfoData = false;

        private delegate void PagesAddInvokerDelegate(OKPage[] Page);
        /// <summary>
        /// Off the UI thread the clear is queued with BeginInvoke and not waited for.
        /// </summary>
        private void PagesClearInvoker()
        {
            if (Owner.InvokeRequired)
            {
                // Wenn InvokeRequired zurück gibt, muss eine Invoke-Methode aufgerufen werden.
                Owner.BeginInvoke(new ThreadStart(PagesClearInvoker));
            }
            else
            {
                CategoryNavigator.Pages.Clear();
            }
        }

        /// <summary>
        /// Replaces all pages in one suspended layout pass. The clear is repeated here because a
        /// queued PagesClearInvoker and this call run in posting order, so the final page set is
        /// exactly Pages.
        /// </summary>
        private void PageAddInvoker(OKPage[] Pages)
        {
            if (Owner.InvokeRequired)
            {
                Owner.BeginInvoke(new PagesAddInvokerDelegate(PageAddInvoker), (object)Pages);
            }
            else
            {
                CategoryNavigator.SuspendLayout();
                CategoryNavigator.BeginInit();
                try
                {
                    CategoryNavigator.Pages.Clear();
                    foreach (OKPage p in Pages)
                    {
                        CategoryNavigator.Pages.Add(p);
                    }
                }
                finally
                {
                    CategoryNavigator.EndInit();
                    CategoryNavigator.ResumeLayout();
                }
            }
        }

        /// <summary>
        /// Die Methode, die der Plug-In-Manager aufruft, wenn sich die Datenbankinformationen ändern.
        /// </summary>
        /// <param name="RefreshSet"></param>
        private void RefreshMenuDataSet(CallbackMessages<System.Data.DataSet> sender, System.Data.DataSet RefreshSet)
        {
            // Without a handle the refresh is ignored unless a rebuild is in progress, and in that
            // case it runs on the calling thread. Off the UI thread it is re-posted with
            // BeginInvoke.
            bool OwnerIsOpen = true;
            if (!Owner.IsHandleCreated)
            {
                OwnerIsOpen = false;
                if (!this.IsRecreatingMenuInfoData)
                {
                    return;
                }
            }

            if (OwnerIsOpen && Owner.InvokeRequired)
            {
                Owner.BeginInvoke(new CallbackMessageHandler<System.Data.DataSet>(RefreshMenuDataSet), new object[] { sender, RefreshSet });
            }
            else
            {
                // Painting and layout stay suspended while rows are replaced, so the grid does not
                // draw a half-built table.
                if (MenuInfoGrid is OKGridBase)
                {
                    ((OKGridBase)MenuInfoGrid).SuspendPaint();
                }
                MenuInfoGrid.SuspendLayout();
                try
                {
                    // DbManager.RefreshDataSet merges the pushed data into MenuConfigurationInfo.
                    // Only when it reports true is MenuInfo rebuilt as a refresh, with no database
                    // write, and RefreshMenu raised.
                    if (DbManager.RefreshDataSet(this.MenuConfigurationInfo, RefreshSet, InsideDbUpdate, null))
                    {
                        CreateMenuInfoData(true);

                        if (this.RefreshMenu != null)
                        {
                            this.RefreshMenu(this, EventArgs.Empty);
                        }
                    }
                }
                finally
                {
                    this.MenuInfoGrid.ResumeLayout();
                    if (MenuInfoGrid is OKGridBase)
                    {
                        ((OKGridBase)MenuInfoGrid).ResumePaint();
                    }
                }
            }
        }

        public event EventHandler RefreshMenu;

        /// <summary>
        /// True only while CreateMenuInfoData writes new plugin rows; passed to
        /// DbManager.RefreshDataSet so the refresh that answers that write can be told apart.
        /// </summary>
        private bool InsideDbUpdate = false;

        #endregion Daten initialisieren, zusammenstellen und anbinden

        #region Erstellen der Strukturtabelle

        /// <summary>
        /// Die Struktur zum Darstellen der Informationen
        /// </summary>
        /// <returns></returns>
        private KDataTable CreateMenuInfoStructure()
        {
            // Clone copies the schema of the loaded DataSet without its rows. Constraints are
            // turned off so separator rows with no PluginID can be added, and the first table is
            // extended with the display columns.
            var t = MenuConfigurationInfo.Clone();
            t.EnforceConstraints = false;
            KDataTable MenuInfo = t.Tables[0];

            string[] Properties = new string[] { PluginID_ColumnName, BenutzerID_ColumnName, DisplayText_ColumnName, Category_ColumnName,
                CategoryIndex_ColumnName, PluginTitle_ColumnName, PluginSubTitle_ColumnName, Description_ColumnName, Color_ColumnName,
                SortCode_ColumnName, CreationIndex_ColumnName, Hide_ColumnName, Licensestate_ColumnName };
            Type[] Types = new Type[] { typeof(int), typeof(int), typeof(string), typeof(string),
                typeof(int), typeof(string), typeof(string), typeof(string), typeof(Color),
                typeof(string), typeof(int), typeof(bool), typeof(LicenseState) };

            var cols = new List<System.Data.DataColumn>();
            // A missing column is added with its expected type. An existing column of another type
            // throws, because the copy code and the grid cast the values to these types.
            for (Int32 i = 0; i < Properties.Length; i++)
            {
                System.Data.DataColumn col = MenuInfo.Columns[Properties[i]];
                if (col == null)
                {
                    cols.Add(new System.Data.DataColumn(Properties[i], Types[i]));
                }
                else if (col.DataType != Types[i])
                {
                    throw new InvalidCastException(string.Format("DatenSpalte {1} hat den Typ {3} statt wie erwartet den Typ {2}!", Environment.NewLine, Properties[i], Types[i], col.DataType));
                }
            }
            MenuInfo.Columns.AddRange(cols.ToArray());
            // The source is sorted by SortCode, which puts each separator right before its group;
            // MenuCategoryChanging adds the category filter.
            this.MenuInfoSource.DataSource = MenuInfo;

            this._MenuInfoSource.Sort = SortCode_ColumnName;
            return MenuInfo;
        }

        #endregion

        #region Lesefunktionen

        /// <summary>
        /// Erstellt eine Menü-Seite anhand des als Parameter übergebenen Prototyps, überschreibt die Werte und liefert
        /// die Menü-Seite als Einzelstück zurück.
        /// </summary>
        /// <param name="ProtoType">Der Prototyp (Vorlage)</param>
        /// <param name="Category">Die Kategorie</param>
        /// <param name="CategoryIndex">Der Index für die Sortierung</param>
        /// <returns>Die neue, bereinigte Menüseite.</returns>
        private OKPage CreatePageFromProtoType(OKPage ProtoType, string Name, int CategoryIndex)
        {
            // Builds a fresh page instead of reusing the prototype, so each category gets its own
            // tab colours; the name gets a "Page" suffix, and the text is the category used in the
            // grid filter.
            OKPage Result = new OKPage();
            Result.MinimumSize = ProtoType.MinimumSize;
            Result.Name = Name + "Page";
            Result.Text = Name;
            Result.Padding = ProtoType.Padding;
            string Col = MenuCategoryProperties.GetHtmlColor((MenuCategorys)CategoryIndex);
            Color CatColor = System.Drawing.ColorTranslator.FromHtml(Col);
            Color TrackingColor = OKColorConverter.ModifyLuminance(CatColor, 6);
            // DPI scaling relative to 96. At 144 DPI the factor is 1.5, giving Skip 8, Height 9,
            // Width 9 and focus height 51 after Math.Round, so each strip is 17 pixels wide.
            SizeF AutoScaling = ((Owner.AutoScaleMode == AutoScaleMode.Dpi) ? new SizeF(Owner.CurrentAutoScaleDimensions.Width / 96.0f, Owner.CurrentAutoScaleDimensions.Height / 96.0f) : new SizeF(1f, 1f));
            int SkipBitmap = (int)Math.Round(5f * AutoScaling.Width);
            int HeightBitmap = (int)Math.Round(6f * AutoScaling.Height);
            int WidthBitmap = (int)Math.Round(6f * AutoScaling.Width);
            int HeightBitmapOverrideFocus = (int)Math.Round(34f * AutoScaling.Width);
            SolidBrush CatForeBrush = new SolidBrush(CatColor);
            SolidBrush TrackingBrush = new SolidBrush(TrackingColor);
            Bitmap NormalBmp = new Bitmap(WidthBitmap + SkipBitmap, HeightBitmap);
            Bitmap TrackingBmp = new Bitmap(WidthBitmap + SkipBitmap, HeightBitmap);
            Bitmap TrackingOverrideFocusBmp = new Bitmap(WidthBitmap + SkipBitmap, HeightBitmapOverrideFocus);
            using (Graphics NormalGraph = Graphics.FromImage(NormalBmp))
            using (Graphics TrackingGraphic = Graphics.FromImage(TrackingBmp))
            using (Graphics TrackingOverrideFocusGraphic = Graphics.FromImage(TrackingOverrideFocusBmp))
            {
                // Each bitmap stays transparent for the first SkipBitmap pixels and then holds a
                // coloured strip: the lighter tracking colour for the normal state and the full
                // category colour for tracking, pressed, selected and focus.
                NormalGraph.FillRectangle(TrackingBrush, new Rectangle(SkipBitmap, 0, WidthBitmap + SkipBitmap, HeightBitmap));
                TrackingGraphic.FillRectangle(CatForeBrush, new Rectangle(SkipBitmap, 0, WidthBitmap + SkipBitmap, HeightBitmap));
                TrackingOverrideFocusGraphic.FillRectangle(CatForeBrush, new Rectangle(SkipBitmap, 0, WidthBitmap + SkipBitmap, HeightBitmapOverrideFocus));
            }
            Result.StateNormal.Tab.Back.Image = NormalBmp;
            Result.StateNormal.Tab.Back.ImageStyle = Krypton.Toolkit.PaletteImageStyle.TileFlipY;
            Result.StateTracking.Tab.Back.Image = TrackingBmp;
            Result.StateTracking.Tab.Back.ImageStyle = Krypton.Toolkit.PaletteImageStyle.TileFlipY;
            Result.StatePressed.Tab.Back.Image = TrackingBmp;
            Result.StatePressed.Tab.Back.ImageStyle = Krypton.Toolkit.PaletteImageStyle.TileFlipY;
            Result.StateSelected.Tab.Back.Image = TrackingBmp;
            Result.StateSelected.Tab.Back.ImageStyle = Krypton.Toolkit.PaletteImageStyle.TileFlipY;
            Result.OverrideFocus.Tab.Back.Image = TrackingOverrideFocusBmp;
            Result.OverrideFocus.Tab.Back.ImageStyle = Krypton.Toolkit.PaletteImageStyle.TileFlipY;
            return Result;
        }


        /// <summary>
        /// Plain page without category colouring, taking only size, name, text and padding from the
        /// prototype.
        /// </summary>
        private OKPage CreatePageFromProtoType(OKPage ProtoType, string Name)
        {
            OKPage Result = new OKPage();
            Result.MinimumSize = ProtoType.MinimumSize;
            Result.Name = Name + "Page";
            Result.Text = Name;
            Result.Padding = ProtoType.Padding;
            return Result;
        }

        /// <summary>
        /// Setzt die Categorie, wenn diese Leer ist.
        /// </summary>
        /// <param Name="Category">Die Katgorie</param>
        /// <returns>Die amendierte Categorie. Wenn die Ursprüngliche Categorie schon eine war, dann wird Category unverändert zurückgegeben.
        /// Wenn keine Category existiert wird ein neuer String aufgebaut.</returns>
        private string AmendCategory(string Category, int CategoryIndex)
        {
            // An empty or null category falls back to the display name of the MenuCategorys value
            // that the index selects.
            if (
                string.IsNullOrEmpty(Category)
            )
            {
                return EnumProperties<MenuCategorys>.GetDisplay((MenuCategorys)CategoryIndex);
            }
            return Category;
        }


        /// <summary>
        /// Separator rows are marked by CreationIndex -1, which IsSeperator checks. Their text
        /// fields are empty, their colour is Color.Empty so the colour bar in RowPostPaint shows
        /// nothing, and they take Hide from their group.
        /// </summary>
        private void CopyInfos(DataRow MenuInfoRow, SeperatorCreationInfo Seperator, string Category, int CategoryIndex)
        {
            MenuInfoRow[Category_ColumnName] = AmendCategory(Category, CategoryIndex);
            MenuInfoRow[CategoryIndex_ColumnName] = CategoryIndex;
            MenuInfoRow[SortCode_ColumnName] = Seperator.SeperatorName;
            MenuInfoRow[DisplayText_ColumnName] = string.Empty;
            MenuInfoRow[Description_ColumnName] = string.Empty;
            MenuInfoRow[PluginTitle_ColumnName] = string.Empty;
            MenuInfoRow[PluginSubTitle_ColumnName] = string.Empty;
            MenuInfoRow[Color_ColumnName] = Color.Empty;
            MenuInfoRow[CreationIndex_ColumnName] = -1;
            MenuInfoRow[Hide_ColumnName] = Seperator.Hide;
        }

        /// <summary>
        /// Liefert die zu exportierenden Spalteninformationen für ein neuangelegtes Datenelement ohne gesicherte Daten.
        /// </summary>
        /// <param name="Key">Die Plugin-ID - wird derzeit nur in die kalkulatorische Spalte geschrieben.</param>
        /// <param name="MenuInfoRow">Die zu emittierende Zeile der Datensicht</param>
        /// <param name="MenuEntryEx">Die bereitstellenden Informationen von der .NET-Datenstruktur.</param>
        /// <param name="CategoryIndex">Der Indexwert des Blattes - Sortierkriterium</param>
        /// <returns></returns>
        private string CopyInfos(int Key, DataRow MenuInfoRow, MenuEntryInfoEx MenuEntryEx, out int CategoryIndex)
        {
            // Row for a plugin with no stored settings. All values come from the plugin entry,
            // SortCode is its MenuSortIndex, the row starts visible, and the category falls back
            // through AmendCategory.
            MenuEntryInfo infEx = MenuEntryEx.MenuEntryInfo;
            int CreationIndex = MenuEntryEx.CreationIndex;
            string Category = AmendCategory(infEx.Category, infEx.CategoryIndex);
            MenuInfoRow[Category_ColumnName] = Category;
            MenuInfoRow[PluginID_ColumnName] = Key;
            MenuInfoRow[BenutzerID_ColumnName] = PrincipalAccess.CurrentIdentity.BenutzerID;
            MenuInfoRow[CategoryIndex_ColumnName] = infEx.CategoryIndex;
            MenuInfoRow[DisplayText_ColumnName] = infEx.DisplayText;
            MenuInfoRow[Description_ColumnName] = infEx.Description;
            MenuInfoRow[PluginTitle_ColumnName] = infEx.PluginTitle;
            MenuInfoRow[PluginSubTitle_ColumnName] = infEx.PluginSubTitle;
            MenuInfoRow[Color_ColumnName] = infEx.Color;
            MenuInfoRow[CreationIndex_ColumnName] = CreationIndex;
            MenuInfoRow[SortCode_ColumnName] = infEx.MenuSortIndex;
            MenuInfoRow[Hide_ColumnName] = false;
            CategoryIndex = infEx.CategoryIndex;
            return Category;
        }

        /// <summary>
        /// Liefert die zu exportierenden Spalteninformationen für ein neu angelegtes Datenelement ggf. mit gesicherten Daten.
        /// </summary>
        /// <param name="Key">Die Plugin-ID - wird derzeit nur in die kalkulatorische Spalte geschrieben.</param>
        /// <param name="MenuInfoRow">Die zu emittierende Zeile der Datensicht</param>
        /// <param name="MenuEntryEx">Die bereitstellenden Informationen von der .NET-Datenstruktur.</param>
        /// <param name="MenuDesignRow">Die gesicherten Daten</param>
        /// <param name="ResetToDefault">Wenn true: die Werte werden auf die AUslieferungseinstellung zurück gesetzt.</param>
        /// <param name="CategoryIndex">Der Indexwert des Blattes - Sortierkriterium</param>
        /// <returns></returns>
        private string CopyInfos(int Key, DataRow MenuInfoRow, MenuEntryInfoEx MenuEntryEx, System.Data.DataRow MenuDesignRow, bool ResetToDefault, out int CategoryIndex)
        {
            // Merges a stored TMenue row with the plugin entry, or with ResetToDefault puts
            // SortCode and Hide back to the plugin defaults.
            MenuEntryInfo MenuEntryInfo = MenuEntryEx.MenuEntryInfo;
            Int32 CreationIndex = MenuEntryEx.CreationIndex;

            // Normally the plugin's own category is used. The stored category wins only if the
            // DataBaseCategoryWins setting is on, and never on a reset.
            string Category = ResetToDefault ? MenuEntryInfo.Category : (Properties.Settings.Default.DataBaseCategoryWins ? (string)MenuDesignRow[Category_ColumnName] : MenuEntryInfo.Category);
            Category = AmendCategory(Category, MenuEntryInfo.CategoryIndex);

            if (ResetToDefault == false)
            {
                //  Normale Feststellung des Wertes ohne Default
                foreach (System.Data.DataColumn Col in MenuInfoRow.Table.Columns)
                {
                    string name = Col.ColumnName;
                    switch (name)
                    {
                        case Category_ColumnName:
                            MenuInfoRow[Category_ColumnName] = Category;
                            break;
                        case CategoryIndex_ColumnName:
                            MenuInfoRow[CategoryIndex_ColumnName] = MenuEntryInfo.CategoryIndex;
                            break;
                        case DisplayText_ColumnName:
                            MenuInfoRow[DisplayText_ColumnName] = MenuEntryInfo.DisplayText;
                            break;
                        case Description_ColumnName:
                            MenuInfoRow[Description_ColumnName] = MenuEntryInfo.Description;
                            break;
                        case PluginTitle_ColumnName:
                            MenuInfoRow[PluginTitle_ColumnName] = MenuEntryInfo.PluginTitle;
                            break;
                        case PluginSubTitle_ColumnName:
                            MenuInfoRow[PluginSubTitle_ColumnName] = MenuEntryInfo.PluginSubTitle;
                            break;
                        case Color_ColumnName:
                            MenuInfoRow[Color_ColumnName] = MenuEntryInfo.Color;
                            break;
                        case CreationIndex_ColumnName:
                            MenuInfoRow[CreationIndex_ColumnName] = CreationIndex;
                            break;
                        case PluginID_ColumnName:
                            MenuInfoRow[PluginID_ColumnName] = Key;
                            break;
                        case BenutzerID_ColumnName:
                            MenuInfoRow[BenutzerID_ColumnName] = PrincipalAccess.CurrentIdentity.BenutzerID;
                            break;
                        case Licensestate_ColumnName:
                            // Wird in der Ursprungsroutine gesetzt
                            break;

                        default:
                            if (!ResetToDefault || name == MenuDesignRow.Table.PrimaryKey[0].ColumnName)
                            {
                                MenuInfoRow[name] = MenuDesignRow[name];
                            }
                            break;
                    }

                }
            }
            else
            {
                // Values are only written when they differ, so a row whose settings already match
                // the defaults stays unchanged and SaveToDb does not send it.
                if (!MenuInfoRow[SortCode_ColumnName].Equals(MenuEntryInfo.MenuSortIndex))
                {
                    MenuInfoRow[SortCode_ColumnName] = MenuEntryInfo.MenuSortIndex;
                }
                if (!MenuInfoRow[Hide_ColumnName].Equals(false))
                {
                    MenuInfoRow[Hide_ColumnName] = false;
                }
            }

            CategoryIndex = MenuEntryInfo.CategoryIndex;
            return Category;
        }


        #endregion Lesefunktionen

        #region Schreibfunktionen

        /// <summary>
        /// Fügt einen separator hinzu.
        /// Diese werden auf keinen Fall geändert. Nicht in der DB und nicht im ausgegebenen Dataset.
        /// </summary>
        /// <param name="Category"></param>
        /// <param name="Seperator"></param>
        public void AddSeperator(string Category, string Seperator)
        {
            // A separator without a category is ignored. The new one uses category index -1 and is
            // accepted at once, so SaveToDb never sees it as a change. Its Hide starts true, so
            // the Hide='False' filter keeps it out of view while FilterMenuEntries is on.
            if (string.IsNullOrEmpty(Category))
            {
                return;
            }
            KDataTable MenuInfo = this.MenuInfo;
            System.Data.DataRow MenuInfoRow = MenuInfo.NewRow();
            CopyInfos(MenuInfoRow, new SeperatorCreationInfo(Seperator), Category, -1);
            MenuInfo.Rows.Add(MenuInfoRow);
            MenuInfoRow.AcceptChanges();
        }


        #endregion Schreibfunktionen

        #region Windows-Gridview settings.

        /// <summary>
        /// Handled is set even when the navigator cannot take focus, so the grid never applies its
        /// own handling of the Left key.
        /// </summary>
        private void EntriesForCategory_KeyDown(object sender, KeyEventArgs e)
        {
            //  Wenn es links lang geht, gehe in den Navigator
            if (e.KeyCode == Keys.Left)
            {
                if (CategoryNavigator.CanFocus) { CategoryNavigator.Focus(); }
                e.Handled = true;
            }
        }

        /// <summary>
        /// Same hand-off in the other direction: Right in the navigator moves focus to the grid.
        /// </summary>
        private void CategoryNavigator_KeyDown(object sender, KeyEventArgs e)
        {
            //  Wenn es rechts lang geht, gehe in die Gridansicht
            if (e.KeyCode == Keys.Right)
            {
                if (MenuInfoGrid.CanFocus) { MenuInfoGrid.Focus(); }
                e.Handled = true;
            }
        }

        /// <summary>
        /// Die Informationen von entsprechenden OnTasks und Plugins werden nicht angezeigt, wenn der Schlüsselwert dort "UsageAllowed" falsch ist.
        /// Wird als Property genutzt, um ein Hide - Handling für Spezialfälle zu ermöglichen. 
        /// </summary>
        public bool FilterMenuEntries
        {
            get
            {
                // Only read in MenuCategoryChanging, so a change takes effect at the next tab
                // switch.
                return DoMenuHide;
            }
            set
            {
                DoMenuHide = value;
            }
        }

        //  Die Bedingung, mit der das Menü gefiltert wird.
        private const string FilterFormatHide = "Category='{0}' AND Hide='False'";
        /// <summary>
        /// The page text is put into a DataView filter expression, e.g. "Category='Sales' AND
        /// Hide='False'" for the tab "Sales" while FilterMenuEntries is on.
        /// </summary>
        private const string FilterFormatNoHide = "Category='{0}'";

        private void MenuCategoryChanging(object sender, Krypton.Navigator.KryptonPageCancelEventArgs e)
        {
            // Tab switches before the handle exists, or raised by another navigator, are ignored.
            if (!Owner.IsHandleCreated) { return; }

            Krypton.Navigator.KryptonNavigator nav = sender as Krypton.Navigator.KryptonNavigator;
            if (!object.ReferenceEquals(this.CategoryNavigator, nav)) { return; }

            Owner.SuspendLayout();
            if (MenuInfoGrid is OKGridBase)
            {
                ((OKGridBase)MenuInfoGrid).SuspendPaint();
            }
            try
            {
                // The current row of the page being left is saved under its tab text, so returning
                // to the tab restores it.
                int OldRowIndex = MenuInfoGrid.CurrentCellAddress.Y;
                SaveSelectedEntry((OKPage)(CategoryNavigator.SelectedPage), OldRowIndex);

                OKPage newPage = (OKPage)e.Item;
                if (MenuInfoSource != null)
                {
                    // One grid and one binding source serve all tabs: switching tabs changes only
                    // the filter, and the grid is moved onto the new page.
                    MenuInfoSource.Filter = string.Format(DoMenuHide ? FilterFormatHide : FilterFormatNoHide, newPage.Text);
                }
                // Reparenting shows the same grid control on the newly selected page.
                MenuInfoGrid.Parent = (Control)e.Item;
                SetSeperatorRowStyles();
            }
            finally
            {
                if (MenuInfoGrid is OKGridBase)
                {
                    ((OKGridBase)MenuInfoGrid).ResumePaint();
                }
                Owner.ResumeLayout();
            }
        }

        /// <summary>
        /// Runs after the switch, once the grid shows the new filter, so the saved row index refers
        /// to the right view.
        /// </summary>
        private void MenuCategoryChanged(object sender, Krypton.Navigator.KryptonPageEventArgs e)
        {
            RestoreSelectedEntry((OKPage)e.Item);
        }

        /// <summary>
        /// Hält den TestCursor in der Gridansicht immer in einer der veränderbaren Zeilen.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void MenuInfoGrid_RowEnter(object sender, DataGridViewCellEventArgs e)
        {
            DataGridView dgv = sender as DataGridView;
            if (!Owner.IsHandleCreated) { return; }

            // Keeps the cursor off separators. When coming from the row below (moving up) it goes
            // one more row up, otherwise one down, and at the first or last row it takes the other
            // direction. The move is posted with BeginInvoke because position changes are not made
            // inside the RowEnter handler.
            if (IsSeperator(e.RowIndex))
            {
                if (LastRow == e.RowIndex + 1)
                {
                    if (e.RowIndex > 0)
                    {
                        Owner.BeginInvoke(new SetCurrentRowInvoker(SetCurrentRow), e.RowIndex - 1);
                    }
                    else if (e.RowIndex < dgv.RowCount - 1)
                    {
                        Owner.BeginInvoke(new SetCurrentRowInvoker(SetCurrentRow), e.RowIndex + 1);
                    }
                }
                else
                {
                    if (e.RowIndex < dgv.RowCount - 1)
                    {
                        Owner.BeginInvoke(new SetCurrentRowInvoker(SetCurrentRow), e.RowIndex + 1);
                    }
                    else if (e.RowIndex > 0)
                    {
                        Owner.BeginInvoke(new SetCurrentRowInvoker(SetCurrentRow), e.RowIndex - 1);
                    }
                }
            }
            // Stored for every row, separator or not, so the next RowEnter can tell which way the
            // cursor moved.
            LastRow = e.RowIndex;
        }

        //  Die Zeile, in der sich der Cursor das letzte Mal befunden hat.
        //  Das wird benötigt, um auf hin und her drücken von Up und Down zu reagieren.
        private int LastRow = 0;

        private void SaveSelectedEntry(OKPage oldPage, int oldRowIndex)
        {
            if (oldPage != null)
            {
                RowIndexOnPage[oldPage.Text] = oldRowIndex;
            }
        }

        private void RestoreSelectedEntry(OKPage newPage)
        {
            int OldRowIndex;
            if (newPage != null && RowIndexOnPage.TryGetValue(newPage.Text, out OldRowIndex))
            {
                SetCurrentRow(OldRowIndex);
            }
            else
            {
                // Without a saved index, the first visible row is selected; GetFirstRow returns -1
                // on an empty grid, and SetCurrentRow ignores that.
                OldRowIndex = MenuInfoGrid.Rows.GetFirstRow(DataGridViewElementStates.Visible);
                SetCurrentRow(OldRowIndex);
            }
            if (OldRowIndex >= 0)
            {
                IndexFocusedRow = -1;
            }
        }

        private delegate void SetCurrentRowInvoker(int RowIndex);

        private void SetCurrentRow(int RowIndex)
        {
            // Nothing is selected if the grid has no visible column or the index is negative or
            // beyond the rows. Selection goes through MenuInfoSource.Position so that grid and
            // source stay in step.
            DataGridViewColumn Column = MenuInfoGrid.Columns.GetFirstColumn(DataGridViewElementStates.Visible);
            if (Column == null) { return; }
            if (RowIndex < 0) { return; }
            if (MenuInfoGrid.RowCount > RowIndex)
            {
                MenuInfoSource.Position = RowIndex;
            }
        }

        #endregion Windows-Gridview settings.

        #region Seperator

        /// <summary>
        /// Bestimmt, dass die Anzeigezeile ein Seperator ist. Diese dürfen nicht bearbeitet werden.
        /// </summary>
        /// <param name="Row"></param>
        /// <returns></returns>
        public bool IsSeperator(DataGridViewRow Row)
        {
            // A row from a grid bound to another source would give an index into another list, so
            // it throws.
            if (Row.DataGridView.DataSource != this.MenuInfoSource)
            {
                throw new Exception("Seperatoren können nur für Rows gefunden werden, die zur Session gehören");
            }
            return IsSeperator(Row.Index);
        }

        /// <summary>
        /// Bestimmt, dass an dieser Stelle der GridView ein Seperator ist. Diese dürfen nicht bearbeitet werden.
        /// </summary>
        /// <param name="RowIndex"></param>
        /// <returns></returns>
        public bool IsSeperator(int RowIndex)
        {
            // The index is read through MenuInfoSource, so it is a position in the sorted and
            // filtered view, not in MenuInfo.Rows.
            return IsSeperator(((DataRowView)MenuInfoSource[RowIndex]).Row);
        }

        /// <summary>
        /// Bestimmt, dass ein Feldinhalt in der Zeile ein Seperator ist.
        /// </summary>
        /// <param name="RowIndex"></param>
        /// <returns></returns>
        public bool IsSeperator(DataRow Row)
        {
            // Plugin rows carry their MenuEntries index, which is 0 or more, so -1 marks
            // separators only.
            return ((int)Row[CreationIndex_ColumnName] == -1);
        }

        /// <summary>
        /// Set when styling was asked for before the grid was bound to this session's source;
        /// OnReadyForBinding applies the styles later.
        /// </summary>
        private bool NeedSetSeperatorRowStyles;

        public void SetSeperatorRowStyles()
        {
            // Does nothing without a subscriber; a grid bound elsewhere postpones styling until
            // after binding.
            if (SetSeperatorRowStyle == null) { return; }
            if (!object.ReferenceEquals(MenuInfoGrid.DataSource, this.MenuInfoSource))
            {
                //  Falsche BindingSource; die Stile werden nach dem Binden gesetzt.
                NeedSetSeperatorRowStyles = true;
                return;
            }
            NeedSetSeperatorRowStyles = false;

            // The subscriber gets view positions of separator rows in the current filter, which is
            // why MenuCategoryChanging calls this after each filter change.
            for (int i = 0; i < MenuInfoSource.Count; i++)
            {
                if (IsSeperator(i)) { this.SetSeperatorRowStyle(i); }
            }
        }

        public delegate void SetSeperatorRowStylesEventHandler(int RowIndex);
        /// <summary>
        /// Raised once for each separator row in view; the handler decides how the row looks.
        /// </summary>
        public event SetSeperatorRowStylesEventHandler SetSeperatorRowStyle;
        #endregion Seperator

        public void EntriesForCategory_RowPostPaint(object sender, DataGridViewRowPostPaintEventArgs e)
        {

            // Rows that cannot be read, or that hold no license value, are drawn as
            // includedInMainLicense and get no icon. The value may arrive as the enum or as a
            // plain int, and both are accepted.
            LicenseState LizenzStatus = LicenseState.includedInMainLicense;
            if (e.RowIndex >= 0)
            {
                DataRow Row;
                try
                {
                    Row = DataTableInBindingSourceTools.GetDataRow((BindingSource)MenuInfoGrid.DataSource, e.RowIndex);
                    var lic = Row[Licensestate_ColumnName];
                    if (lic is LicenseState)
                    {
                        LizenzStatus = (LicenseState)lic;
                    }
                    else if (lic is int)
                    {
                        LizenzStatus = (LicenseState)((int)lic);
                    }
                }
                catch { }
            }
            else
            {
                return;
            }
            

            // At 96 DPI with a 22-pixel row, WidthSizeFunction is 22 - 5 = 17. The focused current
            // row gets a 4x17 bar 2 pixels below its top; other rows get a 4x4 mark at height 22/2
            // - 1 = 10.
            SizeF AutoScaling = ((Owner.AutoScaleMode == AutoScaleMode.Dpi) ? new SizeF(Owner.CurrentAutoScaleDimensions.Width / 96.0f, Owner.CurrentAutoScaleDimensions.Height / 96.0f) : new SizeF(1f, 1f));
            float WidthSizeFunction = e.RowBounds.Height - 5.0f * AutoScaling.Height;
            SizeF RectangleSize = new SizeF(4.0f * AutoScaling.Width, MenuInfoGrid.CurrentCellAddress.Y == e.RowIndex && MenuInfoGrid.Focused ? WidthSizeFunction : (4.0f * AutoScaling.Height));
            Point RectangleLocation = Point.Add(e.RowBounds.Location, new Size((int)Math.Round(4.0f * AutoScaling.Width), (int)Math.Round(2.0f * AutoScaling.Height)));
            Point RectangleLocationLocal = (MenuInfoGrid.CurrentCellAddress.Y != e.RowIndex || MenuInfoGrid.Focused == false) ? Point.Add(e.RowBounds.Location, new Size((int)Math.Round(4.0f * AutoScaling.Width), (int)Math.Round((e.RowBounds.Height / 2.0f - 1.0f) * AutoScaling.Height))) : RectangleLocation;
            // Reads the colour from the grid cell, so the grid needs a column named Color holding
            // Color values.
            using (SolidBrush CatBrush = new SolidBrush((Color)MenuInfoGrid[Color_ColumnName, e.RowIndex].Value))
            {
                e.Graphics.FillRectangle(CatBrush, new RectangleF(RectangleLocationLocal.X, RectangleLocationLocal.Y, RectangleSize.Width, RectangleSize.Height));
            }

            // Only the three special license states draw an icon and set a tooltip.
            switch (LizenzStatus)
            {
                case LicenseState.SpecialLicenseRequired:
                    {
                        this.ShowLizInfo(e, Properties.Resources.LizReq_16, "Lizenz muss freigeschaltet werden.", RectangleLocation, WidthSizeFunction);
                        break;
                    }
                case LicenseState.SpecialLicenseTesting:
                    {
                        this.ShowLizInfo(e, Properties.Resources.LizTest_16, "TestLizenz ist aktiv.", RectangleLocation, WidthSizeFunction);
                        break;
                    }
                case LicenseState.SpecialLicenseValid:
                    {
                        this.ShowLizInfo(e, Properties.Resources.LizValid_16, "Lizenz ist gültig.", RectangleLocation, WidthSizeFunction);
                        break;
                    }
            }            
        }

        /// <summary>
        /// Draws the icon at half the bar height, BS from the right edge of the row: for BS 17 an
        /// 8.5-pixel icon about 17 pixels from the right.
        /// </summary>
        private void ShowLizInfo(DataGridViewRowPostPaintEventArgs e, Image img, string Text, Point T, float BS)
        {
            SetToolTipText(e.RowIndex, Text);
            e.Graphics.DrawImage(img, new RectangleF(Point.Add(T, new Size((int)(e.RowBounds.Width - BS), 0)), new SizeF(BS / 2, BS / 2)));
        }

        private void SetToolTipText(
            int RowIndex,
            string Text)
        {
            // The tooltip goes on the first visible cell of the row and enables cell tooltips for
            // the whole grid; a grid with no visible column makes Column null here.
            DataGridViewColumn Column = MenuInfoGrid.Columns.GetFirstColumn(DataGridViewElementStates.Visible);
            DataGridViewCell CenterCell = MenuInfoGrid[Column.Index, RowIndex];
            CenterCell.ToolTipText = Text;
            MenuInfoGrid.ShowCellToolTips = true;
        }

        #region IDisposable Members

        /// <summary>
        /// The session owns and disposes the refresh service, both DataSets, the binding source,
        /// the navigator, the prototype page and the grid given to the constructor.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private bool disposed = false;

        protected void Dispose(bool disposing)
        {
            // The flag makes a second Dispose call do nothing.
            if (!disposed)
            {
                disposed = true;

                // Managed objects are only released on an explicit Dispose; the finalizer path
                // only sets the flag.
                if (disposing)
                {
                    MenuConfigRefreshService.Dispose();
                    this.MenuConfigRefreshService = null;

                    this.MenuConfigurationInfo.Dispose();
                    this.MenuConfigurationInfo = null;

                    this._MenuInfo.Dispose();
                    this._MenuInfo = null;

                    this._MenuInfoSource.Dispose();
                    this._MenuInfoSource = null;

                    this._SeperatorCellStyle = null;

                    this.CategoryNavigator.Dispose();
                    this.CategoryNavigator = null;

                    this.CategoryPagePrototype.Dispose();
                    this.CategoryPagePrototype = null;

                    this.DataBaseManager = null;
                    this.Feedback = null;
                    this.MenuEntries = null;

                    this.MenuInfoGrid.Dispose();
                    this.MenuInfoGrid = null;

                    this.Owner = null;
                    try
                    {
                        this.CategoryNavigator.Selecting -= new EventHandler<Krypton.Navigator.KryptonPageCancelEventArgs>(MenuCategoryChanging);
                        this.CategoryNavigator.Selected -= new EventHandler<Krypton.Navigator.KryptonPageEventArgs>(MenuCategoryChanged);
                    }
                    catch { }
                }

            }
        }
        /// <summary>
        /// Releases nothing itself, because the objects it would touch may already have been
        /// finalized.
        /// </summary>
        ~MenuInfoCreationSession()
        {
            Dispose(false);
        }

        #endregion

        public bool SaveToDb()
        {
            var MenuInfo = this.MenuInfo;
            // Works on a full copy, so removing separators does not touch the bound table. Rows
            // are matched by index, which relies on Copy keeping row order.
            var Seperatoren = MenuInfo.DataSet.Copy();
            System.Data.DataTable SeperatorenTab = Seperatoren.Tables[0];
            Stack<DataRow> ToRemove = new Stack<DataRow>();
            // Separators are collected first, because removing them during the loop would shift
            // the copy's indexes against MenuInfo's.
            for (int i = 0; i < MenuInfo.Rows.Count; i++)
            {
                DataRow Row = MenuInfo.Rows[i];
                if (IsSeperator(Row))
                {
                    DataRow ToRemoveRow = SeperatorenTab.Rows[i];
                    ToRemove.Push(ToRemoveRow);
                }
            }

            // Rows.Remove detaches the rows instead of marking them Deleted, so the update sends
            // nothing for them.
            while (ToRemove.Count > 0)
            {
                SeperatorenTab.Rows.Remove(ToRemove.Pop());
            }
            // Sends the added and modified menu rows through the refresh service and returns its
            // result.
            return this.MenuConfigRefreshService.UpdateDataSet(Seperatoren, null, RefreshType.Required);
        }

        /// <summary>
        /// Stored per plugin in TPlugin and copied into MenuInfo; 0 is the default and draws no
        /// icon.
        /// </summary>
        public enum LicenseState
        {
            includedInMainLicense = 0,
            SpecialLicenseRequired = 1,
            SpecialLicenseTesting = 2,
            SpecialLicenseValid = 3
        }

        /// <summary>
        /// Rebuilds as a refresh, so nothing is written and receiving is paused, with stored
        /// SortCode and Hide put back to plugin defaults as pending changes; SaveToDb is needed to
        /// keep them.
        /// </summary>
        public void ResetToDefault()
        {
            CreateMenuInfoData(true, true);

            if (this.RefreshMenu != null)
            {
                this.RefreshMenu(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// The grid index is a position in the filtered view and is mapped to its DataRow through
        /// the binding source. Only separator rows may be removed.
        /// </summary>
        internal void RemoveSeperatorFromGrid(int GridRowIndex)
        {
            DataRow row = ((DataRowView)_MenuInfoSource[GridRowIndex]).Row;
            if (!this.IsSeperator(row))
            {
                throw new ArgumentException("Index must be a GridIndex to a Seperator!");
            }
            this.MenuInfo.Rows.Remove(row);
        }

        /// <summary>
        /// Pairs a plugin entry with its position in MenuEntries, which becomes the CreationIndex
        /// of its MenuInfo row.
        /// </summary>
        private struct MenuEntryInfoEx
        {
            public MenuEntryInfo MenuEntryInfo;
            public Int32 CreationIndex;
            public MenuEntryInfoEx(MenuEntryInfo MenuEntryInfo, Int32 CreationIndex)
            {
                this.MenuEntryInfo = MenuEntryInfo;
                this.CreationIndex = CreationIndex;
            }
        }
        /// <summary>
        /// Key of a category page in the sorted page list. Pages are ordered by the sort value of
        /// their category index and then by name, and two entries with equal sort value and name
        /// share one page.
        /// </summary>
        internal sealed class CategorySorting : IComparable<CategorySorting>
        {
            public int CategoryIndex;
            public string Category;
            /// <summary>
            /// If GetSort throws for an index, int.MaxValue stays, and that category sorts after
            /// all known ones.
            /// </summary>
            private int SortIndex = int.MaxValue;

            public CategorySorting(string Category, int CategoryIndex)
            {
                this.CategoryIndex = CategoryIndex;
                this.Category = Category;

                try
                {
                    this.SortIndex = MenuCategoryProperties.GetSort((MenuCategorys)CategoryIndex);
                }
                catch { }
            }

            #region IComparable<CategorySorting> Members

            /// <summary>
            /// SortedDictionary only uses this comparison, so 0 means "same page": two entries
            /// named "Tools" whose indexes have the same sort value end up on one tab.
            /// </summary>
            public int CompareTo(CategorySorting other)
            {
                int result = Comparer<int>.Default.Compare(this.SortIndex, other.SortIndex);
                if (result == 0)
                {
                    return Comparer<string>.Default.Compare(Category, other.Category);
                }
                return result;
            }

            #endregion

            public override int GetHashCode()
            {
                return Category.GetHashCode();
            }

            public override bool Equals(object obj)
            {
                return Category.Equals(obj);
            }
        }

        /// <summary>
        /// Collects one separator group per page; Hide is ANDed over the group's rows in
        /// CreateMenuInfoData.
        /// </summary>
        private sealed class SeperatorCreationInfo : IComparable
        {
            public string SeperatorName;
            public bool Hide;

            /// <summary>
            /// A new group starts hidden, so one visible row is enough to show it.
            /// </summary>
            public SeperatorCreationInfo(string Name)
                : this(Name, true)
            {
            }

            public SeperatorCreationInfo(string Name, bool hidden)
            {
                this.SeperatorName = Name;
                this.Hide = hidden;
            }

            public override bool Equals(object obj)
            {
                return
                        obj is SeperatorCreationInfo &&
                        this.SeperatorName.Equals(((SeperatorCreationInfo)obj).SeperatorName);
            }

            public override int GetHashCode()
            {
                return this.SeperatorName.GetHashCode();
            }

            #region IComparable Members

            public int CompareTo(object obj)
            {
                SeperatorCreationInfo other = obj as SeperatorCreationInfo;
                if (other == null)
                {
                    throw new ArgumentException("Vergleichsparameter darf nicht null sein und muss den Typ SeperatorCreationInfo haben");
                }
                return this.SeperatorName.CompareTo(other.SeperatorName);
            }

            #endregion
        }
    }
}
