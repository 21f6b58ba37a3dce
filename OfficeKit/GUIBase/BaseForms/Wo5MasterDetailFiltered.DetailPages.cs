using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using IxvoTia.OfficeKit.Data;
using IxvoTia.OfficeKit.DataBase;
using IxvoTia.OfficeKit.DataBase.DataTableTyping;
using IxvoTia.OfficeKit.Helpers;
using IxvoTia.OfficeKit.Krypton.Navigator;
using IxvoTia.OfficeKit.Memento;
using static IxvoTia.OfficeKit.Memento.ConfigAccess;
using static IxvoTia.OfficeKit.Plugin.DbManager;
using IxvoTia.OfficeKit.Plugin.PluginInterfaces;
using IxvoTia.OfficeKit.Remoting;
using IxvoTia.OfficeKit.Remoting.Data;
using IxvoTia.Wo5.GUITools;
using static IxvoTia.Wo5.GUITools.DataTableInBindingSourceTools;
using System.Linq;

namespace IxvoTia.OfficeKit.GUIBase.BaseForms {
    public partial class Wo5MasterDetailFiltered : Wo5MasterDetailWindow, IMementoOwner {

        #region GUI-Events + Wo5MainWindow-Overrides

        protected override void AfterLastAktionenItem() {
            base.AfterLastAktionenItem();
            ((ToolStripDropDownItem)AktionenMenu).DropDownItems.Add(CreateMenuItem(this.CmdSearch, "Aktionen"));
            if (OkPreselectBarMaster.OkComboBoxPreselect.EditButton.Visible) {
                ((ToolStripDropDownItem)AktionenMenu).DropDownItems.Add(CreateMenuSeparator("RefreshSep"));
                // The F5 refresh entry exists only when the preselect bar's edit button is
                // visible, and it re-creates the filtered data set manager.
                ToolStripMenuItem ProcItem = new ToolStripMenuItem("Daten sofort aktualisieren", OkPreselectBarMaster.imgList.Images[0], tsItem_Click);
                ProcItem.ShortcutKeys = Keys.F5;
                ((ToolStripDropDownItem)AktionenMenu).DropDownItems.Add(ProcItem);
            }
            ((ToolStripDropDownItem)AktionenMenu).DropDownItems.Add(CreateMenuSeparator("DefaultSep"));
            ToolStripMenuItem Item = new ToolStripMenuItem("Tabellenansichten auf Grundeinstellungen setzen", null, CmdResetConfig_Execute);
            ((ToolStripDropDownItem)AktionenMenu).DropDownItems.Add(Item);
        }

        private void tsItem_Click(object sender, EventArgs e) {
            this.InitFilteredDataSetManager();
        }

        protected override void Initialize() {
            try {
                // The whole initialization runs in one ConfigAccessSession; handler setup and
                // pages must exist before the data set manager and base initialization use them.
                using (new ConfigAccessSession()) {
                    this.InitOnDemandDetailDataHandler();
                    this.InitPages();
                    this.InitFilteredDataSetManager();
                    base.Initialize();

                    // Pages are hidden first so no page's controls match while the saved state is
                    // applied; the page shown afterwards is switched on again by ShowPage.
                    this.HideAllPages();
                    bool SetFocus = false;
                    // GetFinishInitPage is called up to three times and may set SetFocus through
                    // the ref argument on any of those calls.
                    this.OkNavigatorContent.SelectedPage = GetFinishInitPage(ref SetFocus);
                    this.ActualPage = GetFinishInitPage(ref SetFocus);
                    // When restoring the user's saved page state fails, the selection falls back
                    // to the default init page.
                    if (!this.SetState(this.GetPageMemento(DbConfigLevel.User))) {
                        this.OkNavigatorContent.SelectedPage = this.GetFinishInitPage(ref SetFocus);
                    }
                    if (SetFocus) {
                        // Focusing the search bar can fail during startup; the navigator receives
                        // focus instead.
                        try {
                            this.OkSearchBarMaster.Select();
                            this.OkSearchBarMaster.Focus();
                        } catch {
                            this.OkNavigatorContent.Focus();
                        }
                    }
                }
            }
            finally {
                // Signals waiting code that initialization has ended, even when it threw, because
                // this runs in the finally block; the handle is then closed and nulled, so it can
                // be set only once per instance.
                Wo5MasterDetailFiltered_Created.Set(); // Am Ende der Initialisierung
                Wo5MasterDetailFiltered_Created.Close();
                Wo5MasterDetailFiltered_Created = null;
            }
        }

        protected override void OnActivated(EventArgs e) {
            // Restores the title if it was cleared while the window was inactive.
            if (string.IsNullOrEmpty(this.Text)) {
                this.Text = base.MainTitle;
            }
            base.OnActivated(e);
        }

        protected override void OnVisibleChanged(EventArgs e) {
            base.OnVisibleChanged(e);
            if (this.Visible) {
                this.Text = base.MainTitle;
            }
        }

        #endregion

        #region GUI private Events

        private void CmdSearch_Execute(object sender, EventArgs e) {
            this.OkSearchBarMaster.Select();
            // Select alone may not move focus onto a control that can't take it yet, so Focus is
            // called only when CanFocus is true.
            if (OkSearchBarMaster.CanFocus) {
                this.OkSearchBarMaster.Focus();
            }
        }

        #endregion

        #region Referenz-Fabrikfunktionen

        protected virtual MasterDetailMemento GetNewMasterDetailMemento() { return new MasterDetailMemento(); }

        protected virtual PageMemento GetNewPageMemento() { return new PageMemento(); }

        protected virtual FilteredTableOnPageMemento GetNewFilteredTableOnPageMemento() { return new FilteredTableOnPageMemento(); }

        #endregion

        #region Detail Methoden

        protected void AttachDataToDetailGrid(DataTable dataTable, OKGrid okDetailGrid) {
            OKBindingSource dSBindingSource = new OKBindingSource();
            okDetailGrid.SuspendPaint();
            dSBindingSource.SuspendBinding();
            dSBindingSource.SuspendListChangedEvents();
            try {
                dSBindingSource.DataSource = dataTable;
                okDetailGrid.DataSource = dSBindingSource;
            } finally {
                dSBindingSource.ResumeListChangedEvents();
                dSBindingSource.ResumeBinding();
                okDetailGrid.ResumePaint();
            }
            dSBindingSource.ResetBindings(true);
            okDetailGrid.SetLastState();
        }

        protected void AttachDataToDetailGrid(DataSet dataSet, string dataMember, OKGrid okDetailGrid) {
            OKBindingSource dSBindingSource = new OKBindingSource();
            // The grid's current layout is captured only when it already had a data source; a
            // first attach has nothing to keep and falls back to SetLastState below.
            IMemento state = (okDetailGrid.DataSource != null && okDetailGrid.DataSource.DataSource != null) ? okDetailGrid.GetState() : null;
            okDetailGrid.SuspendPaint();
            dSBindingSource.SuspendBinding();
            dSBindingSource.SuspendListChangedEvents();
            try {
                dSBindingSource.DataMember = dataMember;
                dSBindingSource.DataSource = dataSet;
                okDetailGrid.DataSource = dSBindingSource;
            } finally {
                dSBindingSource.ResumeListChangedEvents();
                dSBindingSource.ResumeBinding();
                okDetailGrid.ResumePaint();
            }
            dSBindingSource.ResetBindings(true);
            if (state != null) {
                okDetailGrid.SetState(state);
            } else {
                okDetailGrid.SetLastState();
            }
        }

        private void UnbindFromGUI(string DataSetKey, string TableName) {
            var bdb = GetBinding(DataSetKey, TableName);
            if (bdb.IsAttachedToGUI) {
                bdb.UndindFromGUI();
            }
        }
        /// <summary>
        /// Hängt das "DataSet" am "okDetailGrid" ran.
        /// Mögliche Seiteneffekte:
        /// Verändert die Zellbreiten, sofern die StateConfig
        /// unterschiedlich ist.
        /// </summary>
        /// <param name="dataSet"></param>
        /// <param name="dataMember"></param>
        /// <param name="okDetailGrid"></param>
        protected void AttachDataToDetailGrid(DataSet dataSet, string dataMember, OKGrid okDetailGrid, string DataSetKey) {
            // The callback passed here unbinds the table from the GUI before the on-demand data
            // set replaces it.
            var ds = GetDataSetOnDemand(DataSetKey, () => UnbindFromGUI(DataSetKey, dataMember));
            var bs = okDetailGrid.DataSource;
            // Data are copied into the shared on-demand DataSet; rebinding happens only when the
            // grid's binding source still points at a different object.
            DataSetHelpers.ReplaceDataInDataSet(ds, dataSet);//Überträgt die Daten vom Detail-DataSet ins DataSet
            if (!ReferenceEquals(ds, bs.DataSource)) {
                okDetailGrid.SuspendPaint();
                bs.SuspendBinding();
                bs.SuspendListChangedEvents();
                try {
                    bs.DataMember = dataMember;
                    bs.DataSource = ds;
                    okDetailGrid.DataSource = bs;
                } finally {
                    bs.ResumeListChangedEvents();
                    bs.ResumeBinding();
                    okDetailGrid.ResumePaint();
                }
                bs.ResetBindings(true);
            }
        }

        /// <summary>
        /// Vereinfachter HandleProc
        /// </summary>
        /// <param name="masterPageName"></param>
        protected void UpdateOnDemandDetailDataHandler(string masterPageName) {
            this.MainPageName = masterPageName;
        }

        /// <summary>
        /// Schaltzentrale für das Wechselspiel zwischen Master- und DetailGrids.
        /// Soll, aber auch die Header und die Registerkarten der einzelnen Abfragen aktuallisieren.
        /// </summary>
        protected void UpdateOnDemandDetailDataHandler(TriggerTyp triggerTyp, RefreshData refreshData, string pageName) {
            string CurrentDetailPage = pageName;
            switch (triggerTyp) {
                case TriggerTyp.ActualMasterPage:
                    // Wird von der konkreten Master-Seite aus eingeleitet (master_KundeView_OkGrid_Current_ItemChanged)
                    // Aktuallisierung des Header --> MainPage/DetailPage
                    this.MainPageName = pageName;
                    // Both master-side triggers take the detail page from the navigator's
                    // selection and ignore the passed page name; only ActualDetailPage uses it.
                    CurrentDetailPage = GetDetailPageName(this.DetailNavigator);
                    break;
                case TriggerTyp.CurrentItemChanged:
                    // Wird von der Masterseite aus eingeleitet, CurrentItem (über die BindingSource) geändert (wobei das aktuelle MasterSubPage von der BindingSource abgefragt wird)
                    // Aktuallisierung des Header --> MainPage/DetailPage
                    CurrentDetailPage = GetDetailPageName(this.DetailNavigator);
                    break;
                case TriggerTyp.ActualDetailPage:
                    // Wird im Fall eines SelectedPageChanged eingeleitet.
                    break;
            }
            // Detail pages not registered in DetailPages are ignored, as is a page whose ParentKey
            // is empty.
            if ((DetailPages.ContainsKey(CurrentDetailPage))) {
                int LastParentKeyID = this.GetLastParentKeyID(CurrentDetailPage);
                string parentKey = this.GetParentKey(CurrentDetailPage);
                if (parentKey.Length > 0) {
                    // parentKey tritt auf, wenn eine Ansicht ausgewählt ist, die "Detailinformationen" darstellen kann
                    DataRowView LocalDrv;
                    int LocalID;
                    // Returns null when MainPageName is not a registered master page;
                    // the detail update is then skipped.
                    OKGrid MasterGridView = GetActualDataGridView();
                    if (MasterGridView == null) {
                        return;
                    }
                    DetermineAttachInformations(MasterGridView, parentKey, out LocalDrv, out LocalID);
                    // Details are reloaded only when the master ID changed or refresh is forced;
                    // an ID of -1 (no current row) is also stored as the last ID.
                    if (LastParentKeyID != LocalID || refreshData == RefreshData.Always) {
                        this.SetLastParentKeyID(CurrentDetailPage, parentKey, LocalID);
                        this.RefreshOnDemandDetailData(CurrentDetailPage, LocalDrv, LocalID, refreshData);
                    }
                }
            }
        }
        /// <summary>
        /// Registrierbare Event-Unterroutine, damit die OnDemand - Detail-Seite aktuallisiert wird.
        /// Momentan wird nur vom OkSearchBarMaster_CurrentItemChanged aus das Event genommen.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void UpdateOnDemandDetailDataHandler(object sender, EventArgs e) {
            this.UpdateOnDemandDetailDataHandler(TriggerTyp.CurrentItemChanged, RefreshData.IfNeeded, string.Empty);
        }

        /// <summary>
        /// Wird am Anfang der init-Routine aufgerufen. Hier sollten die Initialisierungen geschehen ;) .
        /// </summary>
        protected virtual void InitOnDemandDetailDataHandler() {
        }
        /// <summary>
        /// Um die OnDemand-Manipulation zu initialisieren.
        /// </summary>
        /// <param name="masterPages">Die Master-Grids je Seite.</param>
        /// <param name="detailPages">Die Dictionary mit den aktuellen Page-Info-Objekten</param>
        /// <param name="detailNavigator">Die für die Detail-Daten zuständige Navigator.</param>
        protected void InitOnDemandDetailDataHandler(Dictionary<string, OKGrid> masterPages, Dictionary<string, DetailPage> detailPages, OKNavigator detailNavigator) {
            // MasterPages initialisieren
            this.MasterPages = masterPages;
            // Jeweils passende Detail-Navigator-Seiten besorgen (für MasterDetailFiltered-Anzeige, die Aktuallisierung von On-Demand-Einheiten)
            this.DetailPages = detailPages;
            this.DetailNavigator = detailNavigator;
        }
        /// <summary>
        /// Refresht die OnDemand-Detail-Daten in der OnDemandDetailHandler-Methode..
        /// </summary>
        /// <param name="detailPageName">Der Name der Detail-Seite.</param>
        /// <param name="dataRowView">Die aktuelle DataRowView. (Kann null sein)</param>
        /// <param name="masterID">Die ID aus dem Master-Grid. (-1, wenn keine vorhanden)</param>
        protected virtual void RefreshOnDemandDetailData(string detailPageName, DataRowView dataRowView, int masterID, RefreshData refreshData) { }

        /// <summary>
        /// Liest die passenden Informationen aus der MasterPageView aus.
        /// </summary>
        /// <param name="dGV"></param>
        /// <param name="parentKey"></param>
        /// <param name="drv"></param>
        /// <param name="ID"></param>
        protected void DetermineAttachInformations(OKGrid dGV, string parentKey, out DataRowView drv, out int ID) {
            drv = null;
            ID = -1;
            if (dGV.DataSource != null) {
                // Position must be valid and the list non-empty; otherwise ID stays -1 and drv
                // stays null.
                // A master row without the detail page's parent key (the history list while the detail navigator still
                // shows the documents' pages: Mono's binding source tells of its current item when the page's filter is
                // refreshed, before the page's own detail page is selected) has no details.
                if (dGV.DataSource.Count > 0 && dGV.DataSource.Position >= 0 && ((DataRowView)dGV.DataSource.Current).Row.Table.Columns.Contains(parentKey)) {
                    try {
                        // Throws if the parent key is DBNull or is not an int, because the cast is
                        // unboxed straight to int.
                        ID = (int)((DataRowView)dGV.DataSource.Current).Row[parentKey];
                    }
                    catch (Exception) { 
                        throw new Exception("CurrentRow Index der BindingSource außerhalb der möglichen DataGridView Rows."); // Problem hier ID-Werte wurde nicht gefunden
                    }
                }
                // IDs of 0 or less count as "no record", so drv stays null for them.
                if (ID > 0) {
                    drv = (DataRowView) dGV.DataSource.Current;
                }
            }
        }

        private OKGrid GetActualDataGridView() {
            if (MasterPages.ContainsKey(this.MainPageName)) {
                return this.MasterPages[this.MainPageName];
            }
            return null;
        }

        private string GetParentKey(string detailPageName) {
            try {
                if (this.DetailPages.ContainsKey(detailPageName)) {
                    DetailPage actualDetailPage = this.DetailPages[detailPageName];
                    return actualDetailPage.ParentKey;
                }
                return string.Empty;
            } catch (KeyNotFoundException) {
                return string.Empty;
            }
        }

        private void SetLastParentKeyID(string detailPageName, string parentKey, int parentKeyID) {
            try {
                if (this.DetailPages.ContainsKey(detailPageName)) {
                    // DetailPage is replaced rather than changed, keeping the stored entry
                    // consistent when it is a value type or immutable.
                    DetailPage actualDetailPage = new DetailPage(parentKey, parentKeyID);
                    this.DetailPages[detailPageName] = actualDetailPage;
                }
            } catch (KeyNotFoundException) {
            }
        } 

        private int GetLastParentKeyID(string detailPageName) {
            try {
                if (this.DetailPages.ContainsKey(detailPageName)) {
                    DetailPage actualDetailPage = this.DetailPages[detailPageName];
                    return actualDetailPage.LastParentKeyID;
                }
                return -1;
            } catch (KeyNotFoundException) {
                return -1;
            }
        }

        private string GetDetailPageName(OKNavigator nav) {
            if (nav == null) {
                return string.Empty;
            } else if (nav.SelectedPage == null) {
                return string.Empty;
            } else {
                return nav.SelectedPage.Name;
            }
        }

        public string MainPageName {
            get { return mainPageName; }
            set { mainPageName = value; }
        }

        public string LastDetailPageName {
            get { return lastDetailPageName; }
            set { lastDetailPageName = value; }
        }

        #endregion

        #region Datenbankanbindung

        /// <summary>
        /// Führt das Update für das DataSet durch
        /// </summary>
        /// <param name="DataSetKey">Der Key=DataSetName</param>
        /// <returns></returns>
        protected bool UpdateDataSet(string DataSetKey) {
            return this.UpdateDataSet(DataSetKey, this.ActualRefreshType);
        }

        /// <summary>
        /// Die Update-Routine, im Gegensatz zum OkFilteredDataSet muss hier schon der Wert übergeben werden.
        /// </summary>
        /// <param name="DataSetKey">Der DataSetKey (Beachte zusätzlich das Binding muss auch vorher schon existieren.)</param>
        /// <param name="RefreshType">FULL / ADDITIONAL</param>
        /// <returns></returns>
        protected virtual bool UpdateDataSet(string DataSetKey, RefreshType RefreshType) {
            var ds = GetDataSet(DataSetKey);
            return UpdateDataSetWithLoader(DataSetKey, ds, RefreshType);
        }
        /// <summary>
        /// Bitte keine manuellen verbundenen DataSets in IMemento zeilen. Entweder der Handler soll die anderen Datasets refreshen oder man muss sie avnbden.
        /// Was nicht geht ist den Refresh/Update per Referenz zu machen.
        /// </summary>
        protected bool UpdateDataSetWithLoader(string DataSetKeyOfLoader, DataSet DS, RefreshType RefreshType) {
            // Null and unchanged data sets both report success, so callers can treat true as
            // "nothing left to save".
            if (DS == null) {
                return true; //Nichts zu updaten
            }
            if (!DS.HasChanges()) {
                return true; //Nichts zu updaten
            }
            // Only the changed rows are sent; GetChanges returns a separate DataSet, so the
            // caller's DS keeps its changes until the loader or manager accepts them.
            var ds = DS.GetChanges();
            // InsideDbUpdate holds the key being saved for the duration of the call, so
            // IsInsideDbUpdate can tell the GUI which data set is busy; it is reset to null in
            // finally, even on failure.
            lock (this.InsideDbUpdateLock) {
                this.InsideDbUpdate = DataSetKeyOfLoader;
                try {
                    object loader; // Der Loader kann einen abweichenden Connector haben
                    // A loader registered for the key is used only if it implements
                    // IRefreshService; any other case, including a missing entry, falls back to
                    // the global database manager.
                    if (!this.DataSetKey2LoaderHelpers.TryGetValue(DataSetKeyOfLoader, out loader)||!(loader is IRefreshService)) {
                        loader = ObjectBag.DataBaseManager;
                    }
                    using (var s = new DbCallbackMessage(this, Wo5StatusBarMain.SendMessageHandler, KitMessageType.Info)) {
                        DbCallbackMessage[] messHandler = { s };
                        if (loader is IRefreshService) {
                            // Only the IRefreshService path passes RefreshType; the database
                            // manager path ignores it.
                            return (loader as IRefreshService).UpdateDataSet(ds, messHandler, RefreshType);
                        } else {
                            return (loader as IDataBaseManager).UpdateDataSet(ds, messHandler);
                        }
                    }
                } finally {
                    this.InsideDbUpdate = null;
                }
            }
        }
        /// <summary>
        /// Sagt, ob die GUI momentan von der übergebenden DataSetKey select-enabled sein soll.
        /// </summary>
        /// <param name="DataSetKey"></param>
        /// <returns></returns>
        protected bool IsInsideDbUpdate(string DataSetKey) {
            return (InsideDbUpdate == DataSetKey);
        }

        protected BindingSourceToDataGridMapping Add_DataSetBinding(string DataSetKey, string Name, DataGridView DataGrid) {
            return Add_DataSetBinding(DataSetKey, Name, null, DataGrid);
        }

        protected BindingSourceToDataGridMapping Add_DataSetBinding(string DataSetKey, string Name, BindingSourceToDataGridMapping RelationParent, DataGridView DataGrid) {
            // Parent and child bindings must belong to the same DataSet key, since a relation can
            // only link tables in one DataSet.
            if (RelationParent != null && DataSetKey != RelationParent.DataSetKey) {
                throw new ArgumentException("Der DataSetKey des RelationParent muss mit dem gegebenen DataSetKey übereinstimmen!");
            }
            Dictionary<string, BindingSourceToDataGridMapping> DS2BS;
            if (!this.DataSetKey2BindingSourceToDataGridMappings.TryGetValue(DataSetKey, out DS2BS)) {
                DS2BS = new Dictionary<string, BindingSourceToDataGridMapping>();
                this.DataSetKey2BindingSourceToDataGridMappings.Add(DataSetKey, DS2BS);
                var newBinding = new BindingSourceToDataGridMapping(DataSetKey, DataGrid, new OKBindingSource(), Name, RelationParent);
                DS2BS[Name] = newBinding;
                return newBinding;
            } else {
                BindingSourceToDataGridMapping Binding;
                if (!DS2BS.TryGetValue(Name, out Binding)) {
                    Binding = new BindingSourceToDataGridMapping(DataSetKey, DataGrid, new OKBindingSource(), Name, RelationParent);
                    DS2BS[Name] = Binding;
                    return Binding;
                } else {
                    // Each key/name pair may be bound only once. The message uses placeholders {1}
                    // and {2}; the NewLine argument at {0} is not printed.
                    throw new InvalidOperationException(
                        string.Format("Ein DataSetBinding für {1}.{2} existiert bereits!", Environment.NewLine, DataSetKey, Name));
                }
            }
        }

        /// <summary>
        /// Stellt sicher, das die passende CurrentRow selektert wird.
        /// </summary>
        /// <param name="dGV"></param>
        /// <param name="PrimaryKey"></param>
        protected void SelectCurrentRow(OKGrid dGV, object primaryKey, string primaryKeyColumnName) {
            new CurrentRowSelector(dGV, primaryKeyColumnName).SelectCurrentRowByKey(primaryKey);
        }

        /// <summary>
        /// Ruft den BearbeitenDialog auf
        /// Ergänzung: Modale Plugins, werden nur sinnvoll aufgerufen, wenn bekannt ist,
        /// an welche EntityID (primary Key) Information im speziellen Tabellen-DataSet man hängen will.
        /// Hiermit also für CmdNeu und CmdEdit einsetzbar.
        /// </summary>
        protected void NewEdit<TableType>(OKGrid DGV, string primaryKeyColumnName, string creationId, Wo5MainWindow.CallMode mode, TableKey RelatedID, bool IsMainGrid) where TableType : AnyTable, new() {
            if (!this.ModalPluginOpened) {
                var selector = new CurrentRowSelector(DGV, primaryKeyColumnName);
                int newID = this.CmdNewEditRemote_FromGrid<TableType>(DGV, creationId, mode, selector, RelatedID, null);
                if (newID > 0) {
                    if (IsMainGrid) {
                        /*Offensichtlich sollte die BindingSource durch Loader aktualisert worden sein*/
                        selector.SelectCurrentRowByKey(newID);
                    }
                    // For the main grid, the new row is selected before the details refresh so
                    // they load for it; for a detail grid, the refresh reloads the data first and
                    // the row is selected afterwards.
                    this.UpdateOnDemandDetailDataHandler(TriggerTyp.CurrentItemChanged, RefreshData.Always, string.Empty);
                    if (!IsMainGrid) {
                        /*Offensichtlich wurde noch gar nicht aktualisiert.*/
                        selector.SelectCurrentRowByKey(newID);
                    }
                }
            }
        }
        /// <summary>
        /// Ruft den BearbeitenDialog auf.
        /// Entspricht der NewEdit-Methode aber ohne ID-Parameter für das Tabellen-Entity
        /// </summary>
        protected void NewEdit<TableType>(OKGrid DGV, string primaryKeyColumnName, string creationId, Wo5MainWindow.CallMode mode, bool IsMainGrid) 
            where TableType : AnyTable, new() {
            this.NewEdit<TableType>(DGV, primaryKeyColumnName, creationId, mode, null, IsMainGrid);
        }

        #endregion

        #region InitFinished + Page-Segment

        /// <summary>
        /// Wird im Memento wdientfernt verwendet.
        /// </summary>
        [Browsable(false)]
        protected bool InitFinished {
            get { return _InitFinished; }
            private set {
                // Only a real change triggers applying a memento that arrived before
                // initialization finished, and it is applied once and then cleared.
                if (this.InitFinished != value) {
                    _InitFinished = value;
                    if (PendingPluginMemento != null) {
                        SetState(PendingPluginMemento);
                        PendingPluginMemento = null;
                    }
                }
            }
        }
        private void InitPages() {
            // The "ProtoType" page is a design-time template only: it is removed from the
            // navigator and used to style generated pages.
            KryptonPage ProtoType = this.OkNavigatorContent.Pages["ProtoType"];
            this.OkNavigatorContent.Pages.Remove(ProtoType);
            Dictionary<string, KryptonPage> ExistingPagess = new Dictionary<string, KryptonPage>();
            foreach (KryptonPage ktp in this.OkNavigatorContent.Pages) {
                ExistingPagess.Add(ktp.Name, ktp);
            }
            foreach (PageInfo pageinfo in this.Pages) {
                bool NewlyCreated = false;
                KryptonPage page;
                // Several PageInfos can share one page name (one per data source); only the first
                // creates the page, and later ones are skipped.
                if (!ExistingPagess.TryGetValue(pageinfo.Page, out page)) {
                    page = this.CreatePageFromProtoType(ProtoType, pageinfo);
                    ExistingPagess.Add(pageinfo.Page, page);
                    NewlyCreated = true;
                }
                if (NewlyCreated) {
                    if (!((page.Tag) is PageMemento)) {
                        page.Tag = this.GetNewPageMemento();
                    }
                    PageMemento oC = (PageMemento) page.Tag;
                    // The memento gets an empty table-info slot plus a null placeholder for every
                    // memento-owning control on the page and the splitter, so saved state has
                    // fixed keys to fill.
                    oC.TableInfos[pageinfo.Key] = new Dictionary<string, FilteredTableOnPageMemento>();
                    var PageStatesDictionary = oC.PagePartStates[typeof(Control)] = new Dictionary<string, IMemento>();
                    foreach (IComponent subItem in PageToControls[pageinfo.Page]) {
                        if (subItem is IMementoOwner && subItem is Control) {
                            PageStatesDictionary[GetControlPath(subItem as Control)] = null;
                        }
                    }
                    PageStatesDictionary[GetControlPath(OkSplitContainerMasterDetail)] = null;
                    this.OkNavigatorContent.Pages.Add(page);
                }
            }
            // Subscribed after all pages are added, so adding them raises no page-change handling.
            this.OkNavigatorContent.SelectedPageChanged += OkNavigatorContent_SelectedPageChanged;
        }

        protected Control GetControl(string path) {
            // Paths are control names separated by '/' and resolved from this form; any missing
            // segment returns null. For example "a/b" resolves Controls["a"].Controls["b"].
            string[] pathParts = path.Split('/');
            Control ctrl = this;
            foreach (string part in pathParts) {
                if (ctrl.Controls.ContainsKey(part)) {
                    ctrl = ctrl.Controls[part];
                } else {
                    return null;
                }
            }
            return ctrl;
        }

        protected string GetControlPath(Control Ctrl) {
            Stack<string> parts = new Stack<string>();
            // Walks up to this form; a control outside the form reaches null and gives null. The
            // form itself gives an empty string.
            for (; Ctrl != this; Ctrl = Ctrl.Parent) {
                if (Ctrl == null) {
                    return null;
                }
                parts.Push(Ctrl.Name);
            }
            if (parts.Count == 0) {
                return string.Empty;
            }
            StringBuilder builder = new StringBuilder();
            builder.Append(parts.Pop());
            while (parts.Count > 0) {
                builder.Append('/').Append(parts.Pop());
            }
            return builder.ToString();
        }

        /// <summary>
        /// Versteckt alle KryptonPages damit keine Controls matchen.
        /// </summary>
        private void HideAllPages() {
            this.SuspendLayout();
            try {
                foreach (KryptonPage page in this.OkNavigatorContent.Pages) {
                    SetPageControlStates(page, false);
                }
            } finally {
                this.ResumeLayout();
            }
        }

        /// <summary>
        /// Erzeugt eine neue Seite und übernimmt Hintergrundfarbe, Schrift und Schriftfarbe der Vorlage.
        /// </summary>
        /// <param name="ProtoType"></param>
        /// <param name="PageInfo"></param>
        /// <returns></returns>
        protected virtual KryptonPage CreatePageFromProtoType(KryptonPage ProtoType, PageInfo PageInfo) {
            KryptonPage NewPage = new OKPage();
            NewPage.Text = PageInfo.Page;
            NewPage.Name = PageInfo.Page;
            if (ProtoType == null) {
                return NewPage;
            }
            NewPage.BackColor = ProtoType.BackColor;
            NewPage.Font = ProtoType.Font;
            NewPage.ForeColor = ProtoType.ForeColor;
            return NewPage;
        }

        protected void Add_PageDefinition(string PageName, PageSource[] Sources, params IComponent[] PageControls) {
            foreach (var Source in Sources) {
                // One PageInfo per source, all with the same page name; PageToControls.Add throws
                // if the same page name is defined twice.
                Pages.Add(new PageInfo(PageName, Source.DataSetKey, Source.PageSourceFilter));
            }
            PageToControls.Add(PageName, PageControls);
        }

        protected List<PageInfo> Pages { get { return _Pages; } }

        private void OkNavigatorContent_SelectedPageChanged(object sender, EventArgs e) {
            KryptonPage Page = this.OkNavigatorContent.SelectedPage;
            // Re-entrancy guard: ShowPage can change the selected page and raise this event again;
            // the nested call returns at once and is handled by the BeginInvoke below instead.
            if (IsHandlingPageChange) {
                return;
            }
            IsHandlingPageChange = true;
            try {
                this.ShowPage(Page);
            } finally {
                // Runs in finally so ActualPage and the guard flag are updated even if ShowPage
                // throws; otherwise every later page change would be ignored.
                ActualPage = Page;
                ActualPageName = ActualPage.Name;
                IsHandlingPageChange = false;
            }
            // If the selection moved while ShowPage ran, the handler is queued again on the
            // message loop so the page that ended up selected is also shown.
            if (this.OkNavigatorContent.SelectedPage != Page) {
                BeginInvoke(new EventHandler(OkNavigatorContent_SelectedPageChanged), new[] { sender, e });
            }
        }

        private static PageMemento GetInfosFromPage(KryptonPage Page) {
            // Throws InvalidCastException if a page's Tag holds something other than a
            // PageMemento; a null Tag returns null.
            return Page==null?null:(PageMemento)Page.Tag;
        }
        #endregion
    }
}
