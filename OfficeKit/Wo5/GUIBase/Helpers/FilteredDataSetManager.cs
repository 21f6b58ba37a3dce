/*
 * Manages DataSets that are requested by key. It narrows what their bound tables show by building
 * a BindingSource filter expression from up to four parts: a per-page tab condition, a search bar
 * column, a saved filter service column and a changes column. Initialize asks DataSetRequest
 * handlers for each key, optionally on a background thread. It registers each result as
 * DataTableFilterInfo entries that add boolean columns to the tables, asks RequestPageInfo for
 * page-to-key conditions and then calls the FinishInit handlers on their controls' threads.
 * SetPage and the SetFilter methods then compose and assign the filter. SuspendRefreshes queues
 * refreshes and filter changes until the matching ResumeRefreshes.
 */
namespace IxvoTia.Wo5.GUIBase.Helpers
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Data;
    using System.Diagnostics;
    using System.Reflection;
    using System.Text;
    using System.Threading;
    using System.Windows.Forms;
    using IxvoTia.OfficeKit.Data;
    using IxvoTia.OfficeKit.Data.Conditions;
    using IxvoTia.OfficeKit.ErrorHandling;
    using IxvoTia.OfficeKit.Helpers;
    using IOperationFeedback = IxvoTia.OfficeKit.Helpers.OperationThread.IOperationFeedback;
    using IxvoTia.OfficeKit.Krypton.Toolkit;
    using IxvoTia.OfficeKit.LifetimeServices;
    using IxvoTia.OfficeKit.Memento;
    using static IxvoTia.OfficeKit.Memento.ConfigAccess;
    using IxvoTia.OfficeKit.Plugin.HandlingInterfaces;
    using IxvoTia.OfficeKit.Remoting.Data;
    using IxvoTia.Wo5.Constants;
    using IxvoTia.Wo5.GUITools;

    /// <summary>
    /// Per-key state sits in DataSets, FilterConfigs and ObjectsCausingFilterDropdown, which
    /// RegisterDataSet fills and UnregisterDataSet empties together. FilterInfos holds one entry
    /// for each table that has a filter service, a search bar or a changes column.
    /// </summary>
    public class FilteredDataSetManager : Component
    {
        private IContainer components;
        private KryptonContextMenu FilterContextMenu;
        /// <summary>
        /// Set by Initialize. When it is a Control, hiding it ends the filter editors. When it is a
        /// Form, TableFilterRefreshed is raised on its thread through BeginInvoke.
        /// </summary>
        private IPluginHelperHandling Owner;
        /// <summary>
        /// Kept from the last Initialize call so that GetDataSetOnDemand can report progress for
        /// keys loaded later.
        /// </summary>
        private IOperationFeedback Feedback;

        /// <summary>
        /// Nesting depth of SuspendRefreshes. While it is above zero, refreshes and filter changes
        /// are queued. For example, two Suspend calls need two Resume calls before anything is
        /// applied.
        /// </summary>
        private int RefreshSuspendCount = 0;

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Binding and list-changed events of each binding source are suspended while its
                // filter info is disposed, because disposal removes the added filter, search and
                // changes columns from the bound table. The finally block resumes them even if
                // Dispose throws.
                if (FilterInfos != null)
                {
                    OKBindingSource BS;
                    foreach (DataTableFilterInfo fi in FilterInfos)
                    {
                        BS = fi.BindingSource;
                        if (BS != null)
                        {
                            ((BindingSource)BS).SuspendBinding();
                            BS.SuspendListChangedEvents();
                        }
                        try
                        {
                            fi.Dispose();
                        }
                        finally
                        {
                            if (BS != null)
                            {
                                ((BindingSource)BS).ResumeBinding();
                                BS.ResumeListChangedEvents();
                            }
                        }
                    }
                }
                // Each registered DataSet goes through DataSetHelpers.CleanDS before the
                // dictionary is dropped. Once DataSets is null, AttachFilterableObjectEvents
                // returns early.
                if (DataSets != null)
                {
                    foreach (DataSet ds in DataSets.Values)
                    {
                        DataSetHelpers.CleanDS(ds);
                    }
                    DataSets.Clear();
                    DataSets = null;
                }
                if (components != null)
                    components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.FilterContextMenu = new KryptonContextMenu();
            this.FilterContextMenu.Tag = null;
        }

        /// <summary>
        /// Carries the keys registered in the last initialization pass. Exceptions holds at most
        /// one combined ExceptionsException from loading, plus whatever a FinishInit handler
        /// throws, so later handlers can see failures of earlier ones.
        /// </summary>
        public sealed class FinishInitEventArgs : EventArgs
        {
            private string[] _DataSetKeys;

            private List<Exception> _Exceptions = new List<Exception>();

            public FinishInitEventArgs(string[] DataSetKeys)
            {
                this._DataSetKeys = DataSetKeys;
            }

            public string[] DataSetKeys
            {
                get { return this._DataSetKeys; }
            }

            public List<Exception> Exceptions
            {
                get { return this._Exceptions; }
            }
        }

        public delegate void FinishInitEventHandler(object sender, FinishInitEventArgs e);

        /// <summary>
        /// Names the key and owner. FilterConfigAccessString and FilterConfigAccessLevel tell
        /// FilterService_DataTable.LoadFilters where the saved filters of this key are stored; the
        /// level defaults to OKConfigLevels.FilterConfig.
        /// </summary>
        public class FilterConfigInfoRequestEventArgs : EventArgs
        {
            private IOperationFeedback _Feedback;
            public string FilterConfigAccessString;
            public DbConfigLevel FilterConfigAccessLevel = OKConfigLevels.FilterConfig;
            public IPluginHelperHandling OwnerInfos;
            public bool ReinitializeFilter = false;

            private string _Key;

            public FilterConfigInfoRequestEventArgs(IOperationFeedback Feedback, string Key, IPluginHelperHandling OwnerInfos)
            {
                this._Key = Key;
                this.OwnerInfos = OwnerInfos;
                this._Feedback = Feedback;
            }

            public IOperationFeedback Feedback
            {
                get { return this._Feedback; }
            }

            public string Key
            {
                get { return this._Key; }
            }
        }

        /// <summary>
        /// Passed to DataSetRequest handlers, which fill Data, BindingSources, SearchBars,
        /// FilterableObjects and optionally RequiredFilters. On a reload, Data and BindingSources
        /// already hold the previously registered DataSet and its sources. The arrays are indexed
        /// like Data.Tables, so entry i belongs to table i.
        /// </summary>
        public sealed class DataSetRequestEventArgs : FilterConfigInfoRequestEventArgs
        {
            private DataSet _Data;
            private OKBindingSource[] _BindingSources;
            private ISearchFilter[] _SearchBars;
            public FilterableObjectInfo[] FilterableObjects;
            private ManualResetEvent _InitFinishedSync;
            /// <summary>
            /// When a handler sets this and leaves Data as it was given, RefreshSystemAfterLoad
            /// reports the key as loaded without registering anything, and the DataSet can be
            /// fetched later through GetDataSetOnDemand.
            /// </summary>
            public bool DataSetOnDemand = false;

            /// <summary>
            /// Data is assigned before BindingSources while both arrays are still null, so the Data
            /// setter checks nothing. The BindingSources setter then compares the array length with
            /// the table count.
            /// </summary>
            public DataSetRequestEventArgs(IOperationFeedback Feedback, string Key, IPluginHelperHandling OwnerInfos, ManualResetEvent InitFinishedSync, DataSet Data, OKBindingSource[] BindingSources, string FilterConfigAccessString, DbConfigLevel FilterConfigAccessLevel, ISearchFilter[] SearchBars)
                : base(Feedback, Key, OwnerInfos)
            {
                this._InitFinishedSync = InitFinishedSync;
                this.Data = Data;
                this.BindingSources = BindingSources;
                this.FilterConfigAccessString = FilterConfigAccessString;
                this.FilterConfigAccessLevel = FilterConfigAccessLevel;
            }

            public DataSet Data
            {
                get { return this._Data; }
                // A DataSet whose table count differs from the length of the stored BindingSources
                // array (or, if there is none, the SearchBars array) throws ArgumentException.
                // Null is always accepted. For example, three binding sources and a two-table
                // DataSet throw.
                set
                {
                    if (this._BindingSources != null)
                    {
                        if (value != null && value.Tables.Count != this._BindingSources.Length)
                        {
                            throw new ArgumentException("Die TableAnzahl im DataSet value muss der Anzahl der BindingSources entsprechen!");
                        }
                    }
                    else if (this._SearchBars != null)
                    {
                        if (value != null && value.Tables.Count != this._SearchBars.Length)
                        {
                            throw new ArgumentException("Die TableAnzahl im DataSet value muss der Anzahl der BindingSources entsprechen!");
                        }
                    }
                    this._Data = value;
                }
            }

            public OKBindingSource[] BindingSources
            {
                // With no stored array, each read returns a new array of nulls sized to
                // Data.Tables.Count, or null when Data is null. Entries written into that returned
                // array are not kept, so a whole array has to be assigned.
                get
                {
                    return this._BindingSources == null ? (this.Data == null ? null : new OKBindingSource[this.Data.Tables.Count]) : this._BindingSources;
                }
                set
                {
                    if (this.Data != null && value != null && this.Data.Tables.Count != value.Length)
                    {
                        throw new ArgumentException("Die Feldgröße von value muss der Anzahl der DataTables entsprechen!");
                    }
                    this._BindingSources = value;
                }
            }

            public ISearchFilter[] SearchBars
            {
                get
                {
                    // Same rule as BindingSources: until an array is assigned, each read yields a
                    // fresh array of nulls, one per table.
                    return this._SearchBars == null ? (this.Data == null ? null : new ISearchFilter[this.Data.Tables.Count]) : this._SearchBars;
                }
                set
                {
                    if (this.Data != null && value != null && this.Data.Tables.Count != value.Length)
                    {
                        throw new ArgumentException("Die Feldgröße von value muss der Anzahl der DataTables entsprechen!");
                    }
                    this._SearchBars = value;
                }
            }

            /// <summary>
            /// The per-table flag lives in the table's ExtendedProperties under "ChangesColumn",
            /// and only the presence of the key counts. RegisterDataSet adds a
            /// _FilteredDataSet_Changes column to every table marked by SetUseChangesColumn.
            /// </summary>
            public bool UseChangesColumn(DataTable Table)
            {
                return Table.ExtendedProperties.ContainsKey("ChangesColumn");
            }

            public void SetUseChangesColumn(DataTable Table)
            {
                Table.ExtendedProperties["ChangesColumn"] = true;
            }

            public void RemoveUseChangesColumn(DataTable Table)
            {
                Table.ExtendedProperties.Remove("ChangesColumn");
            }

            /// <summary>
            /// The event that InitializeImp sets in its finally block after the pass for all keys
            /// has ended.
            /// </summary>
            public ManualResetEvent InitFinishedSync
            {
                get { return this._InitFinishedSync; }
            }

            /// <summary>
            /// Named conditions that must exist as filters. RegisterDataSet adds each name not
            /// found in any loaded filter service to the first service, and creates that service
            /// when none was loaded.
            /// </summary>
            public KeyValuePair<string, SqlConditionObject>[] RequiredFilters
            {
                get;
                set;
            }
        }

        public delegate void DataSetRequestEventHandler(object sender, DataSetRequestEventArgs e);

        public delegate void FilterConfigInfoRequestEventHandler(object sender, FilterConfigInfoRequestEventArgs e);

        /// <summary>
        /// Raised after loading with the keys that were registered. Handlers set PageInfos to page,
        /// key and tab condition entries, which RegisterPages stores.
        /// </summary>
        public sealed class RequestPageInfoEventArgs : EventArgs
        {
            private IOperationFeedback _Feedback;
            private string[] _Keys;
            public PageTabConditionInit[] PageInfos;

            public RequestPageInfoEventArgs(IOperationFeedback Feedback, string[] LoadedKeys)
            {
                this._Keys = LoadedKeys;
                this._Feedback = Feedback;
            }

            public IOperationFeedback Feedback
            {
                get { return this._Feedback; }
            }

            public string[] Keys
            {
                get { return this._Keys; }
            }
        }

        public delegate void RequestPageInfoEventHandler(object sender, RequestPageInfoEventArgs e);

        /// <summary>
        /// One key's condition on a page. The text is used unchanged as the first part of the
        /// BindingSource filter when TabFiltering is in the mode.
        /// </summary>
        public class PageTabCondition
        {
            public string _Key;
            public string _TabCondition;

            protected PageTabCondition()
            {
            }

            public PageTabCondition(string Key, string TabCondition)
            {
                this.Key = Key;
                this.TabCondition = TabCondition;
            }

            public string Key
            {
                get { return this._Key; }
                set { this._Key = value; }
            }

            public string TabCondition
            {
                get { return this._TabCondition; }
                set { this._TabCondition = value; }
            }
        }

        /// <summary>
        /// Adds the page name used by RegisterPages to pick the dictionary. Only a plain
        /// PageTabCondition with key and condition is stored there.
        /// </summary>
        public class PageTabConditionInit : PageTabCondition
        {
            private string _Page;

            protected PageTabConditionInit()
            {
            }

            public PageTabConditionInit(string Page, string Key, string TabCondition) : base(Key, TabCondition)
            {
                this._Page = Page;
            }

            public string Page
            {
                get { return this._Page; }
                set { this._Page = value; }
            }
        }

        /// <summary>
        /// When false, filters are assigned with list-changed events suspended on the binding
        /// source and without BeforeNewFilter or AfterNewFilter. ResumeRefreshes sets it from its
        /// argument for the length of its replay.
        /// </summary>
        private bool AllowListChangedEvents = true;
        /// <summary>
        /// Tables queued by Refresh while refreshes are suspended. The table itself is the key, so
        /// a table refreshed several times is replayed once.
        /// </summary>
        private Dictionary<object, DataTable> TablesForRefresh = new Dictionary<object, DataTable>();
        
        private Dictionary<string/*Key*/, DataSet> DataSets = new Dictionary<string, DataSet>();
        private Dictionary<string/*Key*/, string/*ConfigName für Filterern*/> FilterConfigs = new Dictionary<string, string>();
        private Dictionary<string/*Key*/, string/*WHERE-Bedingung als Condition für die Seite*/> TabConditions = new Dictionary<string, string>();
        /// <summary>
        /// Maps a page name to the keys shown on it and each key's tab condition. RegisterPages
        /// fills it; SetPage, Refresh and the context menu visibility read it.
        /// </summary>
        private Dictionary<string/*Page*/, Dictionary<string, PageTabCondition>> PageToKeys = new Dictionary<string, Dictionary<string,PageTabCondition>>();

        /// <summary>
        /// Per key, the objects whose context menus get a filter section. A FilterableObjectInfo
        /// may name a table in the DataSet of a different key.
        /// </summary>
        private Dictionary<string/*Key*/, List<FilterableObjectInfo>> _ObjectsCausingFilterDropdown = new Dictionary<string, List<FilterableObjectInfo>>();

        /// <summary>
        /// Links a table, by name inside the DataSet of DataSetKey, to the context menus that get
        /// its filter section. A table with no entry gets the default struct, whose null
        /// ContextMenues means no filter service column is added for it.
        /// </summary>
        public struct FilterableObjectInfo
        {
            public string DataSetKey;
            public string TargetDataTableName;
            public KitContextMenuProviderBase.MenuAccess[] ContextMenues;
            public string ContextMenuHeaderText;

            public FilterableObjectInfo(string Key, string ContextMenuHeaderText, KitContextMenuProviderBase.MenuAccess[] ContextMenues, DataTable Table)
            {
                this.DataSetKey = Key;
                this.ContextMenues = ContextMenues;
                this.TargetDataTableName = Table.TableName;
                this.ContextMenuHeaderText = ContextMenuHeaderText;
            }
        }

        /// <summary>
        /// The indexers search this list linearly, comparing references.
        /// </summary>
        private List<DataTableFilterInfo> FilterInfos = new List<DataTableFilterInfo>();
        /// <summary>
        /// Filter modes requested while refreshes were suspended. A later request for the same
        /// table replaces the earlier mode, and ResumeRefreshes applies the last one.
        /// </summary>
        private Dictionary<DataTableFilterInfo, FilterDisplayMode> SuspendedFiltering = new Dictionary<DataTableFilterInfo, FilterDisplayMode>();

        /// <summary>
        /// ShouldInvoke is true when the event was raised directly rather than through the owner
        /// form's BeginInvoke. In that case FilterName returns null instead of reading
        /// SelectedFilter.
        /// </summary>
        public sealed class TableFilterRefreshedEventArgs : EventArgs
        {
            private DataTableFilterInfo _FilterInfo;
            private bool _ShouldInvoke;

            public TableFilterRefreshedEventArgs(DataTableFilterInfo FilterInfo)
            {
                this._FilterInfo = FilterInfo;
            }

            public TableFilterRefreshedEventArgs(DataTableFilterInfo FilterInfo, bool ShouldInvoke)
                : this(FilterInfo)
            {
                this._ShouldInvoke = ShouldInvoke;
            }

            public bool ShouldInvoke
            {
                get { return this._ShouldInvoke; }
            }

            public DataTable FilteredTable
            {
                get { return this._FilterInfo.DataTable; }
            }

            public FilterService_DataTable FilterService
            {
                get { return this._FilterInfo.FilterService; }
            }

            public DataTableFilterInfo FilterInfo
            {
                get { return this._FilterInfo; }
            }

            /// <summary>
            /// Compares the filter column's expression with "True". Any other expression, including
            /// an empty one, counts as filtered.
            /// </summary>
            public bool IsFiltered
            {
                get { return !string.Equals(this.FilterService.FilterColumn.Expression, bool.TrueString); }
            }

            public string FilterName
            {
                get
                {
                    return this._ShouldInvoke ? null : this.FilterService.SelectedFilter;
                }
            }
        }

        public delegate void TableFilterRefreshedHandler(object sender, TableFilterRefreshedEventArgs e);

        /// <summary>
        /// Ties one table to its binding source, filter service, search bar and optional changes
        /// column, and owns the columns they added; Dispose removes them from the table again. It
        /// also builds the filter section that the registered menu providers show.
        /// </summary>
        public sealed class DataTableFilterInfo
            : IDisposable
        {
            private FilteredDataSetManager Owner;

            private bool IsMainTable;
            private string FilterContextMenuHeader;
            private DataTable _DataTable;
            private OKBindingSource _BindingSource;
            private DataColumn _ChangesColumn;

            /// <summary>
            /// Grids whose painting is suspended while a new filter is assigned. The first grid
            /// bound to this binding source also supplies column header names to the filter
            /// service.
            /// </summary>
            internal List<OKGridBase> DataGridsForPaintSuspend = new List<OKGridBase>();

            /// <summary>
            /// Mode of the last applied filter. It is reused when NoChange is requested and when a
            /// filter service asks for a GUI refresh.
            /// </summary>
            internal FilterDisplayMode LastMode = FilterDisplayMode.TabFiltering;

            private KryptonContextMenuItems _FilterMenu;
            private KitContextMenuProviderBase.MenuAccess[] MenuAccesses;

            private FilterService_DataTable _FilterService;
            private ISearchFilter _SearchBar;

            /// <summary>
            /// IsMainTable is true only for the first table of its DataSet. That table takes its
            /// tab condition from the owner by Key; the other tables use their own property. A null
            /// header text falls back to "Daten filtern:".
            /// </summary>
            public DataTableFilterInfo(FilteredDataSetManager Owner, string Key, DataTable Table, FilteredDataSetManager.FilterableObjectInfo FOI, OKBindingSource BindingSource, FilterService_DataTable FilterService, ISearchFilter SearchBar, DataColumn ChangesColumn)
            {
                this.Owner = Owner;

                this._DataTable = Table;
                this._BindingSource = BindingSource;

                this._FilterService = FilterService;
                if (this._FilterService != null)
                    this._FilterService.NameMappingNeeded += new FilterService_DataTable.NameMappingNeededEventHandler(_FilterService_NameMappingNeeded);

                this._SearchBar = SearchBar;
                this._ChangesColumn = ChangesColumn;
                
                this.IsMainTable = Table.DataSet.Tables[0] == Table;
                this.Key = Key;

                this.FilterContextMenuHeader = FOI.ContextMenuHeaderText == null ? "Daten filtern:" : FOI.ContextMenuHeaderText;
            }

            /// <summary>
            /// Gives the filter service a mapping from data property to column header, taken from
            /// the first grid in DataGridsForPaintSuspend that is bound to this binding source. If
            /// no grid matches, NameMapping is left unchanged.
            /// </summary>
            void _FilterService_NameMappingNeeded(object sender, FilterService_DataTable.NameMappingNeededEventArgs e)
            {
                foreach (OKGridBase G in this.DataGridsForPaintSuspend)
                    if (object.ReferenceEquals(G.DataSource, BindingSource))
                    {
                        e.NameMapping = FilterableColumnsSource.GetDataPropertyToColumnHeaderMapping(G.Columns);
                        break;
                    }
            }

            public string Key { get; private set; }

            public DataTable DataTable { get { return this._DataTable; } }

            public OKBindingSource BindingSource { get { return this._BindingSource; } }

            public DataColumn ChangesColumn { get { return this._ChangesColumn; } }

            /// <summary>
            /// Built on first read, so RegisterContextMenues creates the items before it hands them
            /// to each menu provider.
            /// </summary>
            public KryptonContextMenuItems FilterMenu
            {
                get
                {
                    if (this._FilterMenu == null)
                        this.CreateContextMenuPageItems();
                    return this._FilterMenu;
                }
            }

            public FilterService_DataTable FilterService { get { return this._FilterService; } }

            public ISearchFilter SearchBar { get { return this._SearchBar; } }

            /// <summary>
            /// Each of these three names returns "True" when its part is missing, so that part
            /// drops out of the composed filter. Otherwise it returns the column name in brackets,
            /// for example "[_FilterService]", which selects rows whose boolean column is true.
            /// </summary>
            public string FilterServiceColumnName
            {
                get
                {
                    return this.FilterService == null || this.FilterService.FilterColumn == null ? bool.TrueString : string.Format("[{0}]", this.FilterService.FilterColumn.ColumnName);
                }
            }

            public string SearchBarColumnName
            {
                get
                {
                    return this.SearchBar == null ? bool.TrueString : string.Format("[{0}]", this.SearchBar.FilterColumn.ColumnName);
                }
            }

            public string ChangesColumnName
            {
                get
                {
                    return this.ChangesColumn == null ? bool.TrueString : string.Format("[{0}]", this.ChangesColumn.ColumnName);
                }
            }

            private string _TabConditionDetails = bool.TrueString;
            /// <summary>
            /// The main table reads the owner's condition for Key, which is "True" when none is
            /// set, and setting it there throws. The main table's condition changes only through
            /// SetPage and SetTabCondition. Other tables start at "True" and keep their own value.
            /// </summary>
            public string TabCondition
            {
                get
                {
                    return this.IsMainTable ? Owner[this.Key] : this._TabConditionDetails;
                }
                set
                {
                    if (this.IsMainTable)
                    {
                        throw new InvalidOperationException("Setting the TabFilter for the filtered MainTable cannot be done in this way!");
                    }
                    this._TabConditionDetails = value;
                }
            }

            public void Dispose()
            {
                Dispose(true);
                GC.SuppressFinalize(this);
            }

            private bool disposed;
            public bool IsDisposed
            {
                get { return this.disposed; }
            }

            /// <summary>
            /// Runs once, because the flag is set first and a second call or the finalizer then
            /// does nothing. Only an explicit Dispose removes the added columns, disposes the
            /// filter service, detaches the menu parts and clears references. The finalizer path
            /// only marks the object disposed.
            /// </summary>
            protected void Dispose(bool disposing)
            {
                if (!this.disposed)
                {
                    this.disposed = true;
                    if (disposing)
                    {
                        if (this._ChangesColumn != null)
                        {
                            // The columns are removed while _DataTable still points at the table
                            // they were added to; the reference is cleared further down.
                            this._DataTable.Columns.Remove(this._ChangesColumn);
                            this._ChangesColumn = null;
                        }
                        if (this._FilterService != null)
                        {
                            if (this._FilterService.FilterColumn != null)
                                this._DataTable.Columns.Remove(this._FilterService.FilterColumn);
                            this._FilterService.Dispose();
                            this._FilterService = null;
                        }
                        if (this._SearchBar != null)
                        {
                            if (this._SearchBar.FilterColumn != null)
                                this._DataTable.Columns.Remove(this._SearchBar.FilterColumn);
                            this._SearchBar = null;
                        }
                        if (this._FilterMenu != null)
                        {
                            if (this.MenuAccesses != null)
                            {
                                foreach (KitContextMenuProviderBase.MenuAccess MA in this.MenuAccesses)
                                {
                                    MA.RemoveMenuPart(this._FilterMenu);
                                    MA.ContextMenuTriggered -= new EventHandler(Menu_ContextMenuTriggered);
                                }
                            }
                            this._FilterMenu.Dispose();
                            this._FilterMenu = null;
                        }

                        this._DataTable = null;
                        this._BindingSource = null;
                        this.DataGridsForPaintSuspend.Clear();
                        this.DataGridsForPaintSuspend = null;
                        this.FilterContextMenuHeader = null;
                        this.Key = null;
                        this.MenuAccesses = null;
                        this.Owner = null;
                    }
                }
            }

            private void Menu_ContextMenuTriggered(object sender, EventArgs e)
            {
                CreateContextMenuPageItems();
            }

            ~DataTableFilterInfo()
            {
                Dispose(false);
            }

            /// <summary>
            /// Can run again for the same menus, because AttachFilterableObjectEvents walks every
            /// registered DataSet after each registration. Removing the handler before adding it
            /// keeps one ContextMenuTriggered subscription per provider.
            /// </summary>
            internal void RegisterContextMenues(KitContextMenuProviderBase.MenuAccess[] menuAccess)
            {
                this.MenuAccesses = menuAccess;
                if (this.MenuAccesses != null)
                {
                    foreach (KitContextMenuProviderBase.MenuAccess MA in this.MenuAccesses)
                    {
                        MA.RegisterMenuPart(this.FilterMenu);
                        MA.ContextMenuTriggered -= new EventHandler(Menu_ContextMenuTriggered);
                        MA.ContextMenuTriggered += new EventHandler(Menu_ContextMenuTriggered);
                    }
                }
            }

            /// <summary>
            /// Rebuilds the items of the existing menu part each time a provider triggers its menu,
            /// so the list shows the current filters and the active page. The header is formatted
            /// with the active page as {0}; the default header has no placeholder, so the page is
            /// not shown there.
            /// </summary>
            internal void CreateContextMenuPageItems()
            {
                KryptonContextMenuItems C;
                if (this._FilterMenu != null)
                {
                    C = this._FilterMenu;
                }
                else
                {
                    C = this._FilterMenu = new KryptonContextMenuItems();
                }
                C.Items.Clear();

                C.Items.Add(new KryptonContextMenuHeading(string.Format(this.FilterContextMenuHeader, Owner.ActivePage)));
                KryptonContextMenuItem KCMI = new KryptonContextMenuItem("Filter bearbeiten...");
                KCMI.Checked = false;
                KCMI.CheckOnClick = false;
                KCMI.AutoClose = true;
                KCMI.Tag = this.FilterService;
                C.Items.Add(KCMI);
                KCMI.Click += FilterGUI_Item_Click;

                // The filter names come from this table's filter service, so building the menu
                // needs one.
                string[] Filters = this.FilterService.GetAvailableFilterNames();

                KryptonContextMenuSeparator KMS;
                if (Filters.Length > 0)
                {
                    KMS = new KryptonContextMenuSeparator();
                    C.Items.Add(KMS);
                }
                KryptonContextMenuItem SA = CreateNamedFilterEntry("Alle anzeigen", "_ShowAll_", this.FilterService);
                SA.Click += FilterContextMenuItem_Click;
                C.Items.Add(SA);

                List<string> FiltersToAdd = new List<string>();

                for (int i = 0; i < Filters.Length; i++)
                {
                    string FilterName = Filters[i];
                    // Only custom filters are listed. A custom filter whose object equals the
                    // "_ShowAll_" object is left out, because the "Alle anzeigen" entry already
                    // does the same.
                    if (FilterService_DataTable.IsCustomFilter(FilterName) && !object.Equals(this.FilterService.Objects[FilterName], this.FilterService.Objects["_ShowAll_"]))
                        FiltersToAdd.Add(FilterName);
                }

                SortedList<string, string> NamedFilters = this.ContextMenu_GetDisplayedFilters(FiltersToAdd);

                if (FiltersToAdd.Count > 0)
                {
                    if (Filters.Length > 0)
                        C.Items.Add(new KryptonContextMenuHeading("Filter anwenden"));

                    foreach (KeyValuePair<string, string> Entry in NamedFilters)
                    {
                        KryptonContextMenuItem Item = CreateNamedFilterEntry(Entry.Key, Entry.Value, FilterService);
                        Item.Click += FilterContextMenuItem_Click;
                        C.Items.Add(Item);
                    }
                }

                // The section is visible only when an active page is set, that page is registered,
                // this key belongs to it and the IsFilterContextMenuVisibleQuery handler, if there
                // is one, agrees.
                C.Visible = 
                    !string.IsNullOrEmpty(Owner.ActivePage)
                    && Owner.PageToKeys.ContainsKey(Owner.ActivePage) 
                    && Owner.PageToKeys[Owner.ActivePage].ContainsKey(this.Key)
                    && Owner.IsFilterContextMenuVisible(this)
                    ;
            }

            /// <summary>
            /// Uses the list from the PrepareFilterContextMenu handler when it sets Handled.
            /// Otherwise each filter's display name is mapped to its name, so the SortedList orders
            /// the entries by display name.
            /// </summary>
            private SortedList<string, string> ContextMenu_GetDisplayedFilters(List<string> FiltersToAdd)
            {
                SortedList<string, string> NamedFilters = new SortedList<string, string>();

                if (Owner.OnPrepareFilterContextMenu(FiltersToAdd, out NamedFilters))
                    return NamedFilters;
                else
                {
                    NamedFilters = new SortedList<string, string>();
                    foreach (string N in FiltersToAdd)
                        NamedFilters.Add(FilterService_DataTable.GetDisplayName(N), N);
                    return NamedFilters;
                }
            }

            /// <summary>
            /// The tag carries the filter name and the service, so one shared click handler knows
            /// which filter to apply.
            /// </summary>
            private KryptonContextMenuItem CreateNamedFilterEntry(string DisplayName, string Name, FilterService_DataTable FilterService)
            {
                KryptonContextMenuItem OFI = new KryptonContextMenuItem();
                OFI.AutoClose = true;
                OFI.Checked = false;
                OFI.CheckOnClick = false;
                OFI.ImageTransparentColor = System.Drawing.Color.Empty;
                OFI.Text = DisplayName;

                OFI.Tag = new FilterCallInfo(Name, FilterService);
                OFI.AutoClose = true;
                return OFI;
            }

            private struct FilterCallInfo
            {
                public FilterService_DataTable FilterService;
                public string Name;

                public FilterCallInfo(string Name, FilterService_DataTable FilterService)
                {
                    this.FilterService = FilterService;
                    this.Name = Name;
                }
            }

            /// <summary>
            /// Opens the filter editor for this table's filter service with the header formatted
            /// for "Hauptdaten". A stopped editor is paused; any other state starts it, with the
            /// wait cursor restored in the finally block.
            /// </summary>
            private void FilterGUI_Item_Click(object sender, EventArgs e)
            {
                KryptonContextMenuItem OFI = (KryptonContextMenuItem)sender;
                FilterService_DataTable FT = (FilterService_DataTable)OFI.Tag;
                FT.SetFilterEditorGUI("KIT.Filterfenster.DataTable", new object[] { string.Format(this.FilterContextMenuHeader, "Hauptdaten") });
                State PS = ((IPluginStateHandling)FT.FilterEditor).PluginState;
                if (PS == State.Stopped)
                {
                    FT.FilterEditor.Pause();
                }
                else
                {
                    Cursor.Current = Cursors.WaitCursor;
                    try
                    {
                        FT.FilterEditor.Start();
                    }
                    finally
                    {
                        Cursor.Current = Cursors.Default;
                    }
                }
            }

            /// <summary>
            /// Applies the filter named in the item's tag, which is "_ShowAll_" for the "Alle
            /// anzeigen" entry.
            /// </summary>
            private void FilterContextMenuItem_Click(object sender, EventArgs e)
            {
                KryptonContextMenuItem OFI = (KryptonContextMenuItem)sender;
                FilterCallInfo FI = (FilterCallInfo)OFI.Tag;
                FI.FilterService.ApplyFilter(FI.Name);
            }
        }

        /// <summary>
        /// Bit flags combined with | to choose which parts go into the filter expression. NoChange
        /// is -1, with every bit set, and SetFiltering replaces it with the table's last mode.
        /// NoChange | TabFiltering is still -1, so SetFilter keeps that meaning.
        /// </summary>
        public enum FilterDisplayMode
        {
            NoChange = -1,
            SearchBar = 0x0001,
            FilterService = 0x0002,
            ChangesSinceLastFilter = 0x0004,
            TabFiltering = 0x0008,
        }

        private delegate void Invoker();

        public event EventHandler AfterNewFilter;
        public event EventHandler BeforeNewFilter;

        private void OnAfterNewFilter(EventArgs eventArgs)
        {
            if (this.AfterNewFilter != null) this.AfterNewFilter(this, eventArgs);
        }

        private void OnBeforeNewFilter(EventArgs eventArgs)
        {
            if (this.BeforeNewFilter != null) this.BeforeNewFilter(this, eventArgs);
        }

        /// <summary>
        /// Receives GUIRefreshNeeded from search bars and filter services. A filter service change
        /// first raises TableFilterRefreshed through OnFilterChanged with the table's last mode;
        /// nothing is raised if the table has no filter info. Both kinds then re-run the table's
        /// current filter through Refresh.
        /// </summary>
        private void Filter_GUIRefreshNeeded(object sender, EventArgs e)
        {
            DataTable Table = null;
            ISearchFilter SF = sender as ISearchFilter;
            if (SF != null)
            {
                Table = SF.FilterColumn.Table;
            }
            else
            {
                FilterService_DataTable FS = sender as FilterService_DataTable;
                if (FS != null)
                {
                    Table = FS.TableToFilter;

                    DataTableFilterInfo DTFI = this[Table];
                    this.OnFilterChanged(DTFI.LastMode, DTFI);
                }
            }
            if (Table != null)
                this.Refresh(Table);
        }

        public event TableFilterRefreshedHandler TableFilterRefreshed;

        /// <summary>
        /// Only instance methods of a Control are accepted, because OnFinishInit calls each handler
        /// on the thread of its target control. A static method or a target that is not a control
        /// throws ArgumentException.
        /// </summary>
        public event FinishInitEventHandler FinishInit
        {
            add
            {
                if (value.Target is Control)
                {
                    _FinishInit += value;
                }
                else
                {
                    throw new ArgumentException("Delegate muss eine Instanz-Methode einer Ableitung der Control-Klasse sein!");
                }
            }
            remove { _FinishInit -= value; }
        }

        private event FinishInitEventHandler _FinishInit;

        public event DataSetRequestEventHandler DataSetRequest;
        public event FilterConfigInfoRequestEventHandler FilterConfigInfoRequest;
        public event RequestPageInfoEventHandler RequestPageInfo;

        public FilteredDataSetManager()
        {
            this.InitializeComponent();
        }

        public FilteredDataSetManager(IContainer container)
        {
            container.Add(this);

            this.InitializeComponent();
        }

        /// <summary>
        /// Loads on a background thread and returns its OperationThread. The wait event created
        /// here is closed when this method returns, and InitializeImp checks the handle before
        /// setting it.
        /// </summary>
        public OperationThread Initialize(IOperationFeedback Feedback, IPluginHelperHandling Owner, string[] DataSetKeys)
        {
            using (ManualResetEvent InitFinishSync = new ManualResetEvent(false))
            {
                return this.Initialize(Feedback, Owner, DataSetKeys, InitFinishSync);
            }
        }

        /// <summary>
        /// Ends every filter editor when the owner control becomes hidden.
        /// </summary>
        private void Owner_VisibleChanged(object sender, EventArgs e)
        {
            if (!((Control)this.Owner).Visible && this.FilterInfos != null)
            {
                foreach (DataTableFilterInfo FI in this.FilterInfos)
                {
                    if (FI.FilterService != null)
                        FI.FilterService.FilterEditor.End();
                }
            }
        }

        public OperationThread Initialize(IOperationFeedback Feedback, IPluginHelperHandling Owner, string[] DataSetKeys, bool Background)
        {
            using (ManualResetEvent InitFinishSync = new ManualResetEvent(false))
            {
                return this.Initialize(Feedback, Owner, DataSetKeys, InitFinishSync, Background);
            }
        }

        public OperationThread Initialize(IOperationFeedback Feedback, IPluginHelperHandling Owner, string[] DataSetKeys, ManualResetEvent InitFinishSync)
        {
            return this.Initialize(Feedback, Owner, DataSetKeys, InitFinishSync, true);
        }

        /// <summary>
        /// Moves the VisibleChanged subscription from the previous owner to the new one and clears
        /// a pending abort before the arguments are checked. An empty key array does nothing and
        /// returns null. With Background false the whole load runs on the calling thread and null
        /// is returned; otherwise the returned OperationThread runs InitializeImp.
        /// </summary>
        public OperationThread Initialize(IOperationFeedback Feedback, IPluginHelperHandling Owner, string[] DataSetKeys, ManualResetEvent InitFinishSync, bool Background)
        {
            this.AbortInitialization = false;

            if (this.Owner is Control)
            {
                ((Control)this.Owner).VisibleChanged -= this.Owner_VisibleChanged;
            }
            if (Owner is Control)
            {
                ((Control)Owner).VisibleChanged += this.Owner_VisibleChanged;
            }
            this.Owner = Owner;
            this.Feedback = Feedback;
            if (DataSetKeys == null)
                throw new ArgumentNullException("DataSetKeys");
            if (InitFinishSync == null)
                throw new ArgumentNullException("InitFinishSync");

            if (DataSetKeys.Length == 0)
                return null;

            if (Background)
            {
                return OperationThread.PerformOperationNoWait(new InitializeImpInvoker(this.InitializeImp), Feedback, DataSetKeys, InitFinishSync);
            }
            else
            {
                this.InitializeImp(Feedback, DataSetKeys, InitFinishSync);
                return null;
            }
        }

        private delegate void InitializeImpInvoker(IOperationFeedback Feedback, string[] DataSetKeys, ManualResetEvent InitFinishSync);

        /// <summary>
        /// The abort flag is checked only here, before any key is loaded. All loading runs inside
        /// one ConfigAccessSession. The finally block reports Finished to the feedback and sets
        /// InitFinishSync even when a step throws.
        /// </summary>
        private void InitializeImp(IOperationFeedback Feedback, string[] DataSetKeys, ManualResetEvent InitFinishSync)
        {
            if (this.AbortInitialization)
                return;

            using (ConfigAccessSession NewConfigSession = new ConfigAccessSession())
            {
                if (Feedback != null)
                    Feedback.UseMainProcesseFeedback = true;

                List<string> RefreshList = new List<string>();
                List<Exception> Exceptions = new List<Exception>();

                try
                {
                    // Loading is done in two passes: all data sets are requested first, then all
                    // are registered. A failure in one key is collected and does not stop the
                    // others. A slot left empty by a failed request is skipped in the second pass.
                    KeyValuePair<DataSetRequestEventArgs, DataSet>[] NewDatas = new KeyValuePair<DataSetRequestEventArgs, DataSet>[DataSetKeys.Length];
                    for (int i = 0; i < DataSetKeys.Length; i++)
                    {
                        string Key = DataSetKeys[i];
                        try
                        {
                            DataSet oldData;
                            DataSetRequestEventArgs E;
                            LoadDataSet(Feedback, Key, InitFinishSync, out oldData, out E);
                            NewDatas[i] = new KeyValuePair<DataSetRequestEventArgs, DataSet>(E, oldData);
                        }
                        catch (TargetInvocationException tex)
                        {
                            if (Debugger.IsAttached)
                                Debugger.Break();

                            // A wrapped exception is replaced by its inner one before the context
                            // text and key are added to its Data, so the report names the
                            // underlying failure. The loop then continues with the next key.
                            Exception iex;
                            if (tex.InnerException != null)
                                iex = tex.InnerException;
                            else
                                iex = tex;
                            iex.Data.Add("Context", string.Format("Fehler beim DataSetRequest für DataSet {1}:{0}", Environment.NewLine, Key));
                            iex.Data.Add("DataSetKey", Key);
                            Exceptions.Add(iex);
                        }
                        catch (Exception ex)
                        {
                            if (Debugger.IsAttached)
                                Debugger.Break();
                            ex.Data.Add("Context", string.Format("Fehler beim DataSetRequest für DataSet {1}:{0}", Environment.NewLine, Key));
                            ex.Data.Add("DataSetKey", Key);
                            Exceptions.Add(ex);
                        }
                    }

                    for (int i = 0; i < DataSetKeys.Length; i++)
                    {
                        string Key = DataSetKeys[i];
                        try
                        {
                            if (NewDatas[i].Key != null && this.RefreshSystemAfterLoad(Feedback, Key, NewDatas[i].Value, NewDatas[i].Key))
                                RefreshList.Add(Key);
                        }
                        catch (TargetInvocationException tex)
                        {
                            if (Debugger.IsAttached)
                                Debugger.Break();

                            Exception iex;
                            if (tex.InnerException != null)
                                iex = tex.InnerException;
                            else
                                iex = tex;
                            iex.Data.Add("Context", string.Format("Fehler beim System Refresh für DataSet {1}:{0}", Environment.NewLine, Key));
                            iex.Data.Add("DataSetKey", Key);
                            Exceptions.Add(iex);
                        }
                        catch (Exception ex)
                        {
                            if (Debugger.IsAttached)
                                Debugger.Break();
                            ex.Data.Add("Context", string.Format("Fehler beim System Refresh für DataSet {1}:{0}", Environment.NewLine, Key));
                            ex.Data.Add("DataSetKey", Key);
                            Exceptions.Add(ex);
                        }
                    }
                    // Only keys whose registration returned true are passed on. A key that failed
                    // or returned false gets no page info and no search bar setup.
                    string[] LoadedKeys = RefreshList.ToArray();
                    RequestPageInfoEventArgs PageInfoArgs = new RequestPageInfoEventArgs(Feedback, LoadedKeys);
                    this.OnRequestPageInfo(PageInfoArgs);

                    if (Feedback != null)
                        Feedback.SendMessage("für Anzeige vorbereiten", KitMessageType.Message);

                    this.RegisterPages(PageInfoArgs);

                    if (Feedback != null)
                        Feedback.SendMessage("Daten anzeigen", KitMessageType.Message);

                    this.FinishInitialization(LoadedKeys, Exceptions);
                }
                finally
                {
                    if (Feedback != null)
                        Feedback.Finished();
                    // The event is set only while its handle is open; the shorter Initialize
                    // overloads close theirs when they return.
                    if (!InitFinishSync.SafeWaitHandle.IsClosed)
                        InitFinishSync.Set();
                }
            }
        }

        /// <summary>
        /// Initializes each search bar on its table in DataColumnExpression mode with the column
        /// name "_SearchBar". A failure is recorded for that table, and the remaining tables still
        /// run.
        /// </summary>
        private void FinishInitialization(string[] LoadedKeys, List<Exception> Exceptions)
        {
            DataSet DS;
            DataTableFilterInfo FI;

            foreach (string Key in LoadedKeys)
            {
                // The key is looked up again because a key loaded on demand reports true without
                // having a registered DataSet.
                if (this.DataSets.TryGetValue(Key, out DS))
                {
                    foreach (DataTable T in DS.Tables)
                    {
                        FI = this[T];
                        if (FI != null)
                        {
                            try
                            {
                                if (FI.SearchBar != null)
                                    FI.SearchBar.Init(OKSearchBar.Mode.DataColumnExpression, FI.DataTable, "_SearchBar");
                            }
                            catch (Exception ex)
                            {
                                ex.Data.Add("Context", string.Format("Fehler beim SearchBar.Init für Table {1} von DataSet {2}:{0}", Environment.NewLine, T, Key));
                                ex.Data.Add("DataSetKey", Key);
                                Exceptions.Add(ex);
                            }
                        }
                    }
                }
            }

            FinishInitEventArgs E = new FinishInitEventArgs(LoadedKeys);

            // All collected errors become one ExceptionsException. Its message gives the count and
            // lists each error as "(i) context message", numbered from 0. The context text ends in
            // a line break, so each message starts on its own line.
            if (Exceptions.Count > 0)
            {
                StringBuilder Msg = new StringBuilder();
                Msg.AppendFormat("{1} Fehler in der DataSet-Initialisierung:{0}{0}", Environment.NewLine, Exceptions.Count);
                for (int i = 0; i < Exceptions.Count; i++)
                {
                    Msg.AppendFormat("({1}) {2}{3}{0}", Environment.NewLine, i, Exceptions[i].Data["Context"], Exceptions[i].Message);
                }
                E.Exceptions.Add(new ExceptionsException(Msg.ToString(), Exceptions.ToArray()));
            }

            this.OnFinishInit(E);
        }

        /// <summary>
        /// Calls each subscriber separately. It first forces the control's handle to exist, because
        /// InvokeRequired reports false for a control without one, then uses the synchronous Invoke
        /// when called from another thread. An exception from one handler is added to e.Exceptions,
        /// and the next handler still runs.
        /// </summary>
        private void OnFinishInit(FinishInitEventArgs e)
        {
            if (_FinishInit == null)
                return;

            Control ctrl;
            Delegate[] dels = _FinishInit.GetInvocationList();
            Invoker I = null;
            foreach (Delegate Del in dels)
            {
                try
                {
                    ctrl = (Control)Del.Target;

                    I = new Invoker(delegate { ((FinishInitEventHandler)Del)(this, e); });

                    if (!ctrl.IsHandleCreated) { IntPtr h = ctrl.Handle; }
                    if (ctrl.InvokeRequired)
                    {
                        ctrl.Invoke(I);
                    }
                    else
                    {
                        I();
                    }
                }
                catch (Exception ex)
                {
                    e.Exceptions.Add(ex);
                }
            }
        }

        protected void OnDataSetRequest(DataSetRequestEventArgs e)
        {
            if (this.DataSetRequest != null)
                this.DataSetRequest(this, e);
        }

        protected void OnFilterConfigInfoRequest(FilterConfigInfoRequestEventArgs e)
        {
            if (this.FilterConfigInfoRequest != null)
                this.FilterConfigInfoRequest(this, e);
        }

        protected void OnRequestPageInfo(RequestPageInfoEventArgs e)
        {
            if (this.RequestPageInfo != null)
                this.RequestPageInfo(this, e);
        }

        /// <summary>
        /// Pages build up across initializations, and this method never removes an entry.
        /// </summary>
        private void RegisterPages(RequestPageInfoEventArgs e)
        {
            Dictionary<string, PageTabCondition> D;
            PageTabCondition PTC;

            // Nothing is registered if no handler set PageInfos. A later entry for the same page
            // and key overwrites the earlier condition.
            if (e.PageInfos == null)
                return;
            foreach (PageTabConditionInit PTI in e.PageInfos)
            {
                if (!this.PageToKeys.TryGetValue(PTI.Page, out D))
                {
                    D = new Dictionary<string, PageTabCondition>();
                    this.PageToKeys.Add(PTI.Page, D);
                }
                if (D.TryGetValue(PTI.Key, out PTC))
                {
                    PTC.TabCondition = PTI.TabCondition;
                }
                else
                {
                    D.Add(PTI.Key, new PageTabCondition(PTI.Key, PTI.TabCondition));
                }
            }
        }

        /// <summary>
        /// Gives the handler the previously registered DataSet, its binding sources and the stored
        /// filter config, so it can refill in place. oldData returns that DataSet to the second
        /// pass, which compares it with the handler's result.
        /// </summary>
        private void LoadDataSet(IOperationFeedback Feedback, string Key, ManualResetEvent InitFinishedSync, out DataSet oldData, out DataSetRequestEventArgs e)
        {
            oldData = null;
            this.DataSets.TryGetValue(Key, out oldData);

            string Conf = null;
            this.FilterConfigs.TryGetValue(Key, out Conf);

            e = new DataSetRequestEventArgs(
                Feedback,
               Key,
               this.Owner,
               InitFinishedSync,
               oldData,
               oldData == null ? null : this.GetBindingSources(oldData),
               Conf,
               OKConfigLevels.FilterConfig,
               null
            );

            if (Feedback != null)
                Feedback.SendMessage(string.Format("{0}-Daten holen", Key), KitMessageType.Information);

            this.OnDataSetRequest(e);
        }

        /// <summary>
        /// The return value decides whether the key counts as loaded for page info and search bar
        /// setup.
        /// </summary>
        private bool RefreshSystemAfterLoad(IOperationFeedback Feedback, string Key, DataSet oldData, DataSetRequestEventArgs e)
        {
            if (Feedback != null)
                Feedback.SendMessage(string.Format("alte {0}-Daten säubern", Key), KitMessageType.Information);

            // Old filter infos and added columns must be removed before registering, because
            // RegisterDataSet adds to the dictionaries with Add and would throw on a duplicate
            // key.
            // A DataSet refilled in place keeps its data and is registered again.
            // A data set left as given for a load on demand is released as before.
            bool Refilled = oldData != null && object.ReferenceEquals(e.Data, oldData) && !e.DataSetOnDemand;
            if (Refilled)
                this.RemoveFilterInfos(oldData);
            this.UnregisterDataSet(Key, Refilled ? null : oldData);

            // When the handler returns no DataSet and none was loaded, nothing is registered.
            // The result then depends only on DataSetOnDemand.
            if (!Refilled && object.ReferenceEquals(e.Data, oldData))
            {
                return e.DataSetOnDemand;
            }

            if (Feedback != null)
                Feedback.SendMessage(string.Format("{0}-Daten einrichten", Key), KitMessageType.Information);

            // Example: with old DataSet X and a new DataSet Y from the handler, X's filter infos
            // were disposed and X cleaned above, then Y is registered here and true is returned.
            return this.RegisterDataSet(Key, e);
        }

        /// <summary>
        /// Reads each table's binding source from its filter info by position. Tables without one
        /// get null, which keeps the array aligned with Tables.
        /// </summary>
        private OKBindingSource[] GetBindingSources(DataSet FilteredDataSet)
        {
            OKBindingSource[] BindingSources = new OKBindingSource[FilteredDataSet.Tables.Count];
            for (int i = 0; i < FilteredDataSet.Tables.Count; i++)
            {
                DataTableFilterInfo FI = this[FilteredDataSet.Tables[i]];
                BindingSources[i] = FI == null ? null : FI.BindingSource;
            }
            return BindingSources;
        }

        /// <summary>
        /// Dictionary.Add throws if the key is still registered, which is why
        /// RefreshSystemAfterLoad unregisters first. FilterableObjects must be set by the handler,
        /// because a null array makes the list constructor throw.
        /// </summary>
        private bool RegisterDataSet(string Key, DataSetRequestEventArgs e)
        {
            this.DataSets.Add(Key, e.Data);
            this.ObjectsCausingFilterDropdown.Add(Key, new List<FilterableObjectInfo>(e.FilterableObjects));

            this.FilterConfigs.Add(Key, e.FilterConfigAccessString);

            // Keyed by table name. A second entry for the same table is dropped by the empty
            // catch, so the first one wins.
            Dictionary<string, FilterableObjectInfo> TableSources = new Dictionary<string, FilterableObjectInfo>();
            foreach (FilterableObjectInfo FOT in e.FilterableObjects)
            {
                try
                {
                    TableSources.Add(FOT.TargetDataTableName, FOT);
                }
                catch { }
            }

            // The saved services come back in the order SaveOnExit stored them, and that order
            // skips tables without a service. The table loop below moves them back to table
            // positions.
            List<FilterService_DataTable> FilterServices = new List<FilterService_DataTable>(FilterService_DataTable.LoadFilters(e.OwnerInfos, e.FilterConfigAccessString, e.FilterConfigAccessLevel));

            //  Wenn Befehle über RequiredFilters mit übergeben werden, dann dem ersten einfach eine Condition anhängen.

            if (e.RequiredFilters != null && e.RequiredFilters.Length > 0)
            {
                FilterService_DataTable First = FilterServices.Count > 0 ? FilterServices[0] : null;

                Dictionary<string, FilterService_DataTable> ExistingFilters = new Dictionary<string, FilterService_DataTable>();
                foreach (FilterService_DataTable FS in FilterServices)
                    foreach (string FilterName in FS.GetAvailableFilterNames())
                        if (!ExistingFilters.ContainsKey(FilterName))
                            ExistingFilters.Add(FilterName, FS);

                FilterService_DataTable ExistingFS;

                foreach (KeyValuePair<string, SqlConditionObject> RF in e.RequiredFilters)
                {
                    // A required name already known to any service is kept as stored; only unknown
                    // names get their condition added to the first service.
                    if (!ExistingFilters.TryGetValue(RF.Key, out ExistingFS))
                    {
                        if (First == null)
                        {
                            First = new FilterService_DataTable();
                            FilterServices.Add(First);
                        }
                        First.Objects[RF.Key] = RF.Value;
                        ExistingFilters.Add(RF.Key, First);
                    }
                }
            }

            // Example: tables [T0 without menus, T1 with menus] and saved services [A]. At i=0
            // null is inserted, giving [null, A]; at i=1, A is initialized with T1's new
            // _FilterService column. For a table with menus and no saved service, a new service is
            // created only if the table has a binding source.
            for (int i = 0; i < e.Data.Tables.Count; i++)
            {
                DataTable DT = e.Data.Tables[i];
                FilterableObjectInfo T;
                TableSources.TryGetValue(DT.TableName, out T);

                if (T.ContextMenues != null && T.ContextMenues.Length > 0)
                {
                    // The new boolean column defaults to true, so every row passes the filter
                    // service part until a filter sets the column.
                    DataColumn FilterColumn = DT.Columns.Add("_FilterService", typeof(bool));
                    FilterColumn.DefaultValue = true;
                    if (i >= FilterServices.Count)
                    {
                        FilterServices.Add(e.BindingSources[i] == null ? null : new FilterService_DataTable(FilterColumn));
                    }
                    else
                    {
                        FilterServices[i].Init(FilterColumn);
                    }
                }
                else
                {
                    // Saved services are stored for the tables with one only, so the slot is inserted.
                    FilterServices.Insert(i, null);
                }

                DataColumn ChangesColumn = null;
                if (e.UseChangesColumn(DT))
                {
                    ChangesColumn = DT.Columns.Add("_FilteredDataSet_Changes", typeof(bool));
                }
                DataTableFilterInfo FI = null;
                // A filter info is created only when at least one part exists. Tables without one
                // are not found by the indexers and stay unfiltered.
                if (FilterServices[i] != null || e.SearchBars[i] != null || ChangesColumn != null)
                {
                    FI = new DataTableFilterInfo(this, e.Key, DT, T, e.BindingSources[i], FilterServices[i], e.SearchBars[i], ChangesColumn);
                    this.FilterInfos.Add(FI);
                }
                if (FilterServices[i] != null)
                {
                    FilterServices[i].GUIRefreshNeeded += new EventHandler(Filter_GUIRefreshNeeded);
                }
                if (e.SearchBars[i] != null)
                {
                    e.SearchBars[i].GUIRefreshNeeded += new EventHandler(Filter_GUIRefreshNeeded);
                }

            }

            // Replaces the list added at the start with a fresh copy. Then context menus are
            // attached again for every registered DataSet, since an object info may point at a
            // table of another key.
            this.ObjectsCausingFilterDropdown[Key] = new List<FilterableObjectInfo>(e.FilterableObjects);
            this.AttachFilterableObjectEvents();

            return true;
        }

        /// <summary>
        /// Calls nest, and each one needs its own ResumeRefreshes.
        /// </summary>
        public void SuspendRefreshes()
        {
            RefreshSuspendCount++;
        }

        public void ResumeRefreshes()
        {
            this.ResumeRefreshes(true);
        }

        /// <summary>
        /// Only the call that brings the count to zero replays anything. Queued table refreshes run
        /// first, then the last suspended mode for each table is applied. Both run with
        /// AllowListChangedEvents set to the argument, which the finally block restores, and both
        /// queues are cleared afterwards.
        /// </summary>
        public void ResumeRefreshes(bool AllowListChangedEvent)
        {
            RefreshSuspendCount--;
            if (!this.IsRefreshSuspended)
            {
                bool AllowStore = AllowListChangedEvents;
                this.AllowListChangedEvents = AllowListChangedEvent;
                try
                {
                    lock (this.TablesForRefresh)
                    {
                        foreach (DataTable Table in this.TablesForRefresh.Values)
                        {
                            this.Refresh(Table);
                        }
                        this.TablesForRefresh.Clear();
                    }
                    lock (this.SuspendedFiltering)
                    {
                        foreach (var Item in this.SuspendedFiltering)
                        {
                            this.SetFiltering(Item.Key, Item.Value);
                        }
                        this.SuspendedFiltering.Clear();
                    }
                }
                finally
                {
                    this.AllowListChangedEvents = AllowStore;
                }
            }
        }

        public bool IsRefreshSuspended
        {
            get
            {
                return RefreshSuspendCount > 0;
            }
        }

        public void Refresh()
        {
            this.Refresh(this.ActivePage);
        }

        /// <summary>
        /// Refreshes every table of every registered DataSet whose key is on the page. A null or
        /// unknown page does nothing.
        /// </summary>
        public void Refresh(string PageKey)
        {
            if (PageKey == null)
                return;

            Dictionary<string, PageTabCondition> PTD;
            if (!this.PageToKeys.TryGetValue(PageKey, out PTD))
                return;

            foreach (PageTabCondition PTC in PTD.Values)
            {
                DataSet DS;
                if (this.DataSets.TryGetValue(PTC.Key, out DS))
                {
                    foreach (DataTable Table in DS.Tables)
                    {
                        this.Refresh(Table);
                    }
                }
            }
        }

        /// <summary>
        /// Re-applies the table's current filter text. While refreshes are suspended the table is
        /// queued instead. The table is also skipped when a suspended filter change is pending for
        /// it, since that change is applied on resume, and when it has no filter info or binding
        /// source.
        /// </summary>
        public void Refresh(DataTable Table)
        {
            if (this.IsRefreshSuspended)
            {
                this.TablesForRefresh[Table] = Table;
                return;
            }

            DataTableFilterInfo FilterInfo = this[Table];
            if (FilterInfo == null)
                return;

            if (this.SuspendedFiltering.ContainsKey(FilterInfo))
                return;

            if (FilterInfo.BindingSource == null)
                return;

            if (this.AllowListChangedEvents)
            {
                string Store = FilterInfo.BindingSource.Filter;
                if (Store != null)
                {
                    // Adding or removing a leading space gives a text that differs from the
                    // current one but has the same meaning. For example, "(True) AND ..." becomes
                    // " (True) AND ...", and the next refresh turns it back, so each assignment
                    // filters the rows again.
                    SetFilterForFilterInfo(FilterInfo, (Store[0] == ' ') ? Store.Substring(1) : ' ' + Store);
                }
            }
            else
            {
                FilterInfo.BindingSource.SuspendListChangedEvents();
                try
                {
                    string Store = FilterInfo.BindingSource.Filter;
                    if (Store != null)
                    {
                        SetFilterForFilterInfo(FilterInfo, (Store[0] == ' ') ? Store.Substring(1) : ' ' + Store);
                    }
                }
                finally
                {
                    FilterInfo.BindingSource.ResumeListChangedEvents();
                }
            }
        }

        /// <summary>
        /// Suspends painting of the registered grids while the filter is assigned and resumes them
        /// in finally, even when the assignment throws. The list is copied to an array first so
        /// that the same grids are resumed. BeforeNewFilter and AfterNewFilter fire only when
        /// list-changed events are allowed.
        /// </summary>
        private void SetFilterForFilterInfo(DataTableFilterInfo FilterInfo, string Filter)
        {
            OKGridBase[] DataGridsForPaintSuspend = FilterInfo.DataGridsForPaintSuspend.ToArray();

            foreach (OKGridBase Grid in DataGridsForPaintSuspend)
                Grid.SuspendPaint();
            try
            {
                if (this.AllowListChangedEvents)
                {
                    this.OnBeforeNewFilter(System.EventArgs.Empty);
                    FilterInfo.BindingSource.Filter = Filter;
                    this.OnAfterNewFilter(System.EventArgs.Empty);
                }
                else
                {
                    FilterInfo.BindingSource.Filter = Filter;
                }
            }
            catch
            {
                if (Debugger.IsAttached)
                    Debugger.Break();

                throw;
            }
            finally
            {
                foreach (OKGridBase Grid in DataGridsForPaintSuspend)
                    Grid.ResumePaint();
            }
        }

        /// <summary>
        /// Raises TableFilterRefreshed only when the mode includes FilterService and the table has
        /// a filter column. Without a Form owner it is raised directly with ShouldInvoke true; with
        /// one it is queued through BeginInvoke onto the form's thread with ShouldInvoke false.
        /// </summary>
        private void OnFilterChanged(FilterDisplayMode Mode, DataTableFilterInfo FilterInfo)
        {
            if (FilterInfo == null)
                return;

            string FilterServiceName = FilterInfo.FilterServiceColumnName;
            if (!FilterServiceName.Equals(bool.TrueString) && FilterInfo.DataTable != null && (Mode & FilterDisplayMode.FilterService) == FilterDisplayMode.FilterService)
            {
                DataColumn FilterColumn = FilterInfo.FilterService.FilterColumn;
                if (FilterColumn != null)
                {
                    Form F = this.Owner as Form;
                    if (F == null)
                    {
                        if (this.TableFilterRefreshed != null)
                            this.TableFilterRefreshed(this, new TableFilterRefreshedEventArgs(FilterInfo, true));
                    }
                    else
                    {
                        if (this.TableFilterRefreshed != null)
                            F.BeginInvoke(this.TableFilterRefreshed, new object[] { this, new TableFilterRefreshedEventArgs(FilterInfo) });
                    }
                }
            }
        }

        /// <summary>
        /// With oldData null only the dictionary entries are removed, so a DataSet being refilled
        /// keeps its tables. Otherwise its filter infos are disposed and CleanDS is called first.
        /// </summary>
        private void UnregisterDataSet(string Key, DataSet oldData)
        {
            if (oldData != null)
            {
                this.RemoveFilterInfos(oldData);
                DataSetHelpers.CleanDS(oldData);
            }

            this.DataSets.Remove(Key);
            this.ObjectsCausingFilterDropdown.Remove(Key);
            this.FilterConfigs.Remove(Key);
        }

        /// <summary>
        /// The GUIRefreshNeeded handlers are detached before each info is disposed, because Dispose
        /// clears its filter service and search bar references.
        /// </summary>
        private void RemoveFilterInfos(DataSet Data)
        {
            DataTableFilterInfo DTFI;
            foreach (DataTable Table in Data.Tables)
            {
                DTFI = this[Table];
                if (DTFI != null)
                {
                    this.FilterInfos.Remove(DTFI);
                    if (DTFI.FilterService != null)
                        DTFI.FilterService.GUIRefreshNeeded -= new EventHandler(Filter_GUIRefreshNeeded);
                    if (DTFI.SearchBar != null)
                        DTFI.SearchBar.GUIRefreshNeeded -= new EventHandler(Filter_GUIRefreshNeeded);

                    DTFI.Dispose();
                }
            }
        }

        /// <summary>
        /// Reads a key's tab condition. A missing or empty condition returns "True", so that filter
        /// part matches every row.
        /// </summary>
        private string this[string Key]
        {
            get
            {
                string Cond = null;
                this.TabConditions.TryGetValue(Key, out Cond);
                return string.IsNullOrEmpty(Cond) ? bool.TrueString : Cond;
            }
            set
            {
                this.SetTabCondition(Key, value, FilterDisplayMode.TabFiltering);
            }
        }

        /// <summary>
        /// Stores the new condition, or removes it for null, and then applies the key's filters
        /// with Mode. SetFilters loads the key's DataSet on demand when it is not registered yet,
        /// so changing a condition can start a load.
        /// </summary>
        private void SetTabCondition(string Key, string value, FilterDisplayMode Mode)
        {
            string v = this[Key];
            if (v != null)
            {
                if (!v.Equals(value))
                {
                    if (value != null)
                        this.TabConditions[Key] = value;
                    else
                        this.TabConditions.Remove(Key);
                }
            }
            else if (value != null)
                this.TabConditions.Add(Key, value);

            this.SetFilters(Key, Mode);
        }

        /// <summary>
        /// Returns true without re-applying when the page is already active, and false for an
        /// unregistered page. Each key's condition is set through the string indexer, which applies
        /// TabFiltering alone, so search bar and filter service columns no longer narrow the rows
        /// afterwards.
        /// </summary>
        public bool SetPage(string PageName)
        {
            if (PageName == ActivePage)
                return true;

            Dictionary<string, PageTabCondition> PageKeysAndTabFilters;
            if (!this.PageToKeys.TryGetValue(PageName, out PageKeysAndTabFilters))
                return false;

            /*  Diese Schleife durchläuft alle Einträge des Dictionarys 
             *  PageToKeys in Bezug auf den Key den der Parameter PageName mitbringt
             *  wanders (PageTabCondition.Key, PageTabCondition) in die Schleife
             */
            foreach (PageTabCondition PTC in PageKeysAndTabFilters.Values)
            {
                this[PTC.Key] = PTC.TabCondition;
            }

            ActivePage = PageName;
            return true;
        }

        /// <summary>
        /// Unlike the one-argument overload, an already active page is re-applied with Mode.
        /// Switching pages first ends the filter editors of the old page. An unregistered page
        /// returns false before anything changes.
        /// </summary>
        public bool SetPage(string PageName, FilterDisplayMode Mode)
        {
            Dictionary<string, PageTabCondition> PageKeysAndTabFilters;
            if (!this.PageToKeys.TryGetValue(PageName, out PageKeysAndTabFilters))
                return false;

            if (PageName == ActivePage)
            {
                foreach (string Key in PageKeysAndTabFilters.Keys)
                {
                    this.SetFilters(Key, Mode);
                }
            }
            else
            {
                this.CloseAllFilterEditorsForActivePage();

                /*  Diese Schleife durchläuft alle Einträge des Dictionarys 
                 *  PageToKeys in Bezug auf den Key den der Parameter PageName mitbringt
                 *  wanders (PageTabCondition.Key, PageTabCondition) in die Schleife
                 */
                foreach (PageTabCondition PTC in PageKeysAndTabFilters.Values)
                {
                    this.SetTabCondition(PTC.Key, PTC.TabCondition, Mode);
                }

                ActivePage = PageName;
            }
            return true;
        }

        /// <summary>
        /// Ends the editors of all filter services whose table belongs to the DataSet of a key on
        /// the active page. A key without a loaded DataSet yields null and matches no table.
        /// </summary>
        private void CloseAllFilterEditorsForActivePage()
        {
            Dictionary<string, PageTabCondition> PageKeysAndTabFilters;
            if (!string.IsNullOrEmpty(ActivePage) && this.PageToKeys.TryGetValue(ActivePage, out PageKeysAndTabFilters))
            {
                DataSet Data;
                foreach (string Key in PageKeysAndTabFilters.Keys)
                {
                    Data = GetDataSet(Key);
                    foreach (DataTableFilterInfo FI in FilterInfos)
                    {
                        if (object.ReferenceEquals(FI.DataTable.DataSet, Data))
                        {
                            if (FI.FilterService != null)
                                FI.FilterService.FilterEditor.End();
                        }
                    }
                }
            }
        }

        public Dictionary<string/*Key*/, List<FilterableObjectInfo>> ObjectsCausingFilterDropdown
        {
            get { return this._ObjectsCausingFilterDropdown; }
        }

        /// <summary>
        /// For each key's object infos, finds the target table by name in the DataSet of the info's
        /// own key and registers its menus with that table's filter info.
        /// </summary>
        private void AttachFilterableObjectEvents()
        {
            if (DataSets == null || DataSets.Count == 0)
                return;

            List<FilterableObjectInfo> FOIs;
            DataSet DS;
            DataTable DT;
            DataTableFilterInfo FI;

            foreach (KeyValuePair<string, DataSet> KV in DataSets)
            {
                if (this.ObjectsCausingFilterDropdown.TryGetValue(KV.Key, out FOIs))
                {
                    foreach (FilterableObjectInfo FOI in FOIs)
                    {
                        if (this.DataSets.TryGetValue(FOI.DataSetKey, out DS))
                        {
                            DT = DS.Tables[FOI.TargetDataTableName];
                            if (DT != null)
                            {
                                FI = this[DT];
                                // A table with object info but no filter info is skipped.
                                if (FI != null)
                                    FI.RegisterContextMenues(FOI.ContextMenues);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Clearing keeps only the tab condition of the active page in the filter; search bar,
        /// filter service and changes parts are dropped.
        /// </summary>
        public bool ClearFilter(DataGridView Grid)
        {
            return this.SetFiltering(this[Grid], FilterDisplayMode.TabFiltering);
        }

        public bool ClearFilter(OKBindingSource BindingSource)
        {
            return this.SetFiltering(this[BindingSource], FilterDisplayMode.TabFiltering);
        }

        public bool ClearFilter(DataTable Table)
        {
            return this.SetFiltering(this[Table], FilterDisplayMode.TabFiltering);
        }

        public bool ClearFilters(string Key)
        {
            return this.SetFilters(Key, FilterDisplayMode.TabFiltering);
        }

        /// <summary>
        /// Applies Mode to every table of the key's DataSet, loading it on demand first. Returns
        /// false when no DataSet can be had, or when any table has no filter info or binding
        /// source.
        /// </summary>
        public bool SetFilters(string Key, FilterDisplayMode Mode)
        {
            bool res = true;

            DataSet Data = this.GetDataSetOnDemand(Key);

            if (Data == null)
                return false;

            foreach (DataTable Table in Data.Tables)
            {
                res &= this.SetFilter(Table, Mode);
            }

            return res;
        }

        /// <summary>
        /// TabFiltering is always added, so the page condition applies in every mode.
        /// </summary>
        public bool SetFilter(DataTable Table, FilterDisplayMode Mode)
        {
            return this.SetFiltering(this[Table], Mode | FilterDisplayMode.TabFiltering);
        }

        public bool SetFilter(DataGridView Grid, FilterDisplayMode Mode)
        {
            return this.SetFiltering(this[Grid], Mode | FilterDisplayMode.TabFiltering);
        }

        public bool SetFilter(OKBindingSource BindingSource, FilterDisplayMode Mode)
        {
            return this.SetFiltering(this[BindingSource], Mode | FilterDisplayMode.TabFiltering);
        }

        /// <summary>
        /// Returns false when there is no filter info or binding source. While refreshes are
        /// suspended, the mode is stored and true is returned; the filter is then built on resume.
        /// </summary>
        private bool SetFiltering(DataTableFilterInfo FilterInfo, FilterDisplayMode Mode)
        {
            if (FilterInfo == null)
                return false;

            if (FilterInfo.BindingSource == null)
                return false;

            if (this.IsRefreshSuspended)
            {
                lock (this.SuspendedFiltering)
                {
                    this.SuspendedFiltering[FilterInfo] = Mode;
                }
                return true;
            }

            if (Mode == FilterDisplayMode.NoChange)
                Mode = FilterInfo.LastMode;

            // Example: Mode = TabFiltering | FilterService with tab condition "Status = 1" and
            // column _FilterService gives "(Status = 1) AND (True) AND (([_FilterService]) OR
            // (False))". With ChangesSinceLastFilter, flagged rows stay visible even when the
            // filter service column is false. Without a changes column its name is "True", and the
            // OR then passes every row.
            string Filter = string.Format(
                "({0}) AND ({1}) AND (({2}) OR ({3}))"
                , (Mode & FilterDisplayMode.TabFiltering) == FilterDisplayMode.TabFiltering ? FilterInfo.TabCondition : bool.TrueString
                , (Mode & FilterDisplayMode.SearchBar) == FilterDisplayMode.SearchBar ? FilterInfo.SearchBarColumnName : bool.TrueString
                , (Mode & FilterDisplayMode.FilterService) == FilterDisplayMode.FilterService ? FilterInfo.FilterServiceColumnName : bool.TrueString
                , (Mode & FilterDisplayMode.ChangesSinceLastFilter) == FilterDisplayMode.ChangesSinceLastFilter ? FilterInfo.ChangesColumnName : bool.FalseString
                );
            if (this.AllowListChangedEvents)
            {
                SetFilterForFilterInfo(FilterInfo, Filter);
            }
            else
            {
                FilterInfo.BindingSource.SuspendListChangedEvents();
                try
                {
                    SetFilterForFilterInfo(FilterInfo, Filter);
                }
                finally
                {
                    FilterInfo.BindingSource.ResumeListChangedEvents();
                }
            }
            // LastMode is updated after the event, so a later NoChange request reuses this mode.
            this.OnFilterChanged(Mode, FilterInfo);
            FilterInfo.LastMode = Mode;
            return true;
        }

        private string ActivePage;

        /// <summary>
        /// Compares table references, and returns null when the table has no filter info.
        /// </summary>
        public DataTableFilterInfo this[DataTable Table]
        {
            get
            {
                return this.FilterInfos.Find(delegate (DataTableFilterInfo Testee)
                {
                    return object.ReferenceEquals(Testee.DataTable, Table);
                });
            }
        }

        public DataTableFilterInfo this[OKBindingSource BindingSource]
        {
            get
            {
                return this.FilterInfos.Find(delegate (DataTableFilterInfo Testee)
                {
                    return object.ReferenceEquals(Testee.BindingSource, BindingSource);
                });
            }
        }

        /// <summary>
        /// Only a grid whose DataSource is itself an OKBindingSource is found; any other data
        /// source gives null.
        /// </summary>
        public DataTableFilterInfo this[DataGridView Grid]
        {
            get
            {
                OKBindingSource BS = Grid.DataSource as OKBindingSource;
                if (BS == null)
                    return null;
                return this[BS];
            }
        }

        /// <summary>
        /// Removing and re-adding the column with a new default makes the DataTable fill every
        /// existing row with Changed, for example false to clear all change marks. Returns false
        /// when there is no changes column.
        /// </summary>
        private bool ResetChangesColumn(DataTableFilterInfo FilterInfo, bool Changed)
        {
            if (FilterInfo == null)
                return false;

            if (FilterInfo.ChangesColumn == null)
                return false;

            FilterInfo.DataTable.Columns.Remove(FilterInfo.ChangesColumn);
            FilterInfo.ChangesColumn.DefaultValue = Changed;
            FilterInfo.ChangesColumn.AllowDBNull = false;
            FilterInfo.DataTable.Columns.Add(FilterInfo.ChangesColumn);
            return true;
        }

        /// <summary>
        /// For each registered key, saves the filter services of its tables in table order under
        /// that key's config string. Tables without a service are skipped, which is why
        /// RegisterDataSet realigns the loaded list.
        /// </summary>
        public void SaveOnExit(IPluginHelperHandling Owner, FormClosingEventArgs e)
        {
            using (ConfigAccessSession NewConfigSession = new ConfigAccessSession())
            {
                foreach (KeyValuePair<string, string> KVP in this.FilterConfigs)
                {
                    List<FilterService_DataTable> Filters = new List<FilterService_DataTable>();

                    DataSet D = this.DataSets[KVP.Key];
                    foreach (DataTable T in D.Tables)
                    {
                        DataTableFilterInfo DTFI = this[T];
                        if (DTFI != null && DTFI.FilterService != null)
                        {
                            Filters.Add(DTFI.FilterService);
                        }
                    }

                    FilterService_DataTable.SaveFilters(Owner, KVP.Value, Filters.ToArray());
                }
            }
        }

        /// <summary>
        /// Returns a registered DataSet directly. Otherwise, once Initialize has set an owner, it
        /// runs the callback, loads just this key on a background thread and waits for it. It then
        /// returns what was registered, or null when the handler registered nothing.
        /// </summary>
        public DataSet GetDataSetOnDemand(string DataSetKey, ThreadStart BeforeFirstAccessCallback = null)
        {
            DataSet D = this.GetDataSet(DataSetKey);
            if (D != null)
                return D;

            if (this.Owner == null)
                return null;

            if (BeforeFirstAccessCallback != null)
                BeforeFirstAccessCallback();

            this.Initialize(Feedback, this.Owner, new string[] { DataSetKey }).WaitForResult();
            return this.GetDataSet(DataSetKey);
        }

        public DataSet GetDataSet(string DataSetKey)
        {
            DataSet Data;
            if (!this.DataSets.TryGetValue(DataSetKey, out Data))
                return null;

            return Data;
        }

        private bool AbortInitialization;

        /// <summary>
        /// Only a load that has not yet entered InitializeImp is skipped; a pass already running
        /// completes, and the next Initialize call clears the flag.
        /// </summary>
        public void RequestInitAbort()
        {
            AbortInitialization = true;
        }

        /// <summary>
        /// Handed to PrepareFilterContextMenu. A handler fills SortedNamedFilters with display name
        /// to filter name pairs and sets Handled to replace the default list built from Names.
        /// </summary>
        public sealed class PrepareFilterContextMenuEventArgs
            : HandledEventArgs
        {
            public string[] Names { get; private set; }

            public string Page { get; private set; }

            public string GetDisplayName(string FilterName)
            {
                return FilterService_DataTable.GetDisplayName(FilterName);
            }

            public SortedList<string, string> SortedNamedFilters { get; private set; }

            private PrepareFilterContextMenuEventArgs()
                : base(false)
            {
            }

            public PrepareFilterContextMenuEventArgs(string[] Names, string Page, SortedList<string, string> SortedNamedFilters)
                : this()
            {
                this.Names = Names;
                this.Page = Page;
                this.SortedNamedFilters = SortedNamedFilters;
            }
        }

        public delegate void PrepareFilterContextMenuEventHandler(object sender, PrepareFilterContextMenuEventArgs e);

        public event PrepareFilterContextMenuEventHandler PrepareFilterContextMenu;

        public event IsFilterContextMenuVisibleHandler IsFilterContextMenuVisibleQuery;

        /// <summary>
        /// Without a handler, SortedNamedFilters is null and false is returned, so the caller
        /// builds its own list.
        /// </summary>
        internal bool OnPrepareFilterContextMenu(List<string> FiltersToAdd, out SortedList<string, string> SortedNamedFilters)
        {
            if (this.PrepareFilterContextMenu != null)
            {
                SortedNamedFilters = new SortedList<string, string>();
                PrepareFilterContextMenuEventArgs e = new PrepareFilterContextMenuEventArgs(FiltersToAdd.ToArray(), this.ActivePage, SortedNamedFilters);
                this.PrepareFilterContextMenu(this, e);
                return e.Handled;
            }
            else
            {
                SortedNamedFilters = null;
                return false;
            }
        }

        public delegate bool IsFilterContextMenuVisibleHandler(FilteredDataSetManager Manager, DataTableFilterInfo FilterInfo);

        /// <summary>
        /// True when no handler is attached; otherwise the handler decides for this filter info.
        /// </summary>
        internal bool IsFilterContextMenuVisible(DataTableFilterInfo dataTableFilterInfo)
        {
            return this.IsFilterContextMenuVisibleQuery == null || this.IsFilterContextMenuVisibleQuery(this, dataTableFilterInfo);
        }

        private delegate void SearchBarInit(OKSearchBar.Mode Mode, DataTable Table, string ColumnName);
    }
}
