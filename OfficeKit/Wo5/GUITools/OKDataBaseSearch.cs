/*
 * Opens a database search dialog, either modal or as a drop-down under a text box, when one of its
 * configured triggers fires, and passes New, Edit and Delete requests from the dialog on to
 * plugins or the database. Triggers fire on a click, a command, or the editing of a grid column,
 * and they live in a SearchTriggerCollection that sets each trigger's Owner; BeginInit detaches
 * them and EndInit attaches them to their event sources. A fired trigger posts
 * HandleSearchRequestImp through the owning form's BeginInvoke, marks the owner as Searching,
 * works out search text, column and drop-down bounds, and calls CommonSearchHandling, which
 * reopens the dialog until Cancel or Select. One shared SearchSettings object carries state
 * between dialog runs; each trigger call overwrites parts of it and restores them afterwards.
 * Results go out through SearchResultDataAvailable, after which grid triggers end the cell edit
 * and navigate.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using IxvoTia.OfficeKit.Logon;
using IxvoTia.OfficeKit.Krypton.Toolkit;
using IxvoTia.OfficeKit.Plugin;
using IxvoTia.OfficeKit.Data.Conditions;
using IxvoTia.OfficeKit.Data.Conditions.Objects;
using IxvoTia.OfficeKit.Plugin.HandlingInterfaces;
using IxvoTia.OfficeKit.Data.Conditions.Compare;
using IxvoTia.OfficeKit.Data.Conditions.Logic;
using IxvoTia.OfficeKit.Shared;
using Loader = IxvoTia.OfficeKit.RemoteLoader.Loader;
using SearchDialog = IxvoTia.OfficeKit.Shared.DataBaseSearch;
using SearchSettings = IxvoTia.OfficeKit.Shared.DataBaseSearch.SearchSettings;
using SearchResultInfos = IxvoTia.OfficeKit.Shared.DataBaseSearch.SearchResultInfos;
using RequestedAction = IxvoTia.OfficeKit.Shared.DataBaseSearch.RequestedAction;
using ExtraControlResult = IxvoTia.OfficeKit.Shared.DataBaseSearch.ExtraControlResult;
using DataColumnParseResult = IxvoTia.OfficeKit.Shared.DataColumnParser.DataColumnParseResult;
using AnyTable = IxvoTia.OfficeKit.DataBase.DataTableTyping.AnyTable;

namespace IxvoTia.Wo5.GUITools
{
  [ToolboxBitmap(typeof(OKDataBaseSearch), "ToolboxBitmaps.Search.bmp")]
  [ToolboxItem(true)]
  public sealed class OKDataBaseSearch : System.ComponentModel.Component, System.ComponentModel.ISupportInitialize
  {
    /// <summary>
    /// Handler that the modeless dialog publishes through SetSearchCancelRequest. It is invoked
    /// when a trigger fires while a search is already open and that trigger allows cancelling.
    /// CommonSearchHandling resets it to null at the start of each call.
    /// </summary>
    private EventHandler SearchCancelRequest;
    /// <summary>
    /// Passed to SearchModeless as the PublishedHandler callback, so the open dialog can hand back
    /// the handler that closes it.
    /// </summary>
    private void SetSearchCancelRequest(EventHandler Handler)
    {
      SearchCancelRequest = Handler;
    }
    /// <summary>
    /// Called from HandleSearchRequestImp when Searching is already true. Only a trigger with
    /// CanCancelSearch, and only once a handler has been published, reaches the open drop-down; any
    /// other trigger's request is dropped.
    /// </summary>
    private void TriggeredWhileSearching(SearchTrigger searchTrigger, object sender, EventArgs eventArgs)
    {
      if (searchTrigger.CanCancelSearch && SearchCancelRequest != null)
        SearchCancelRequest(sender, eventArgs);
    }

    /// <summary>
    /// One settings instance shared by all triggers. Each trigger call writes its text, column and
    /// primary key into it and CallCommonSearchHandling puts the previous values back. The dialog
    /// memento stays in it between runs.
    /// </summary>
    private SearchSettings _Settings = new SearchSettings();

    /// <summary>
    /// The trigger collection gets this instance so it can set the Owner of every trigger the
    /// designer adds.
    /// </summary>
    public OKDataBaseSearch()
    {
      _Trigger = new SearchTriggerCollection(this);
      InitializeComponent();
    }

    [Category("KIT.Context")]
    [RefreshProperties(RefreshProperties.All)]
    [Description("Set the owning Form here. This is needed to control Lifetime of remoted Components.")]
    public Form Owner
    {
      // Falls back to the form that contains OwnerControl and caches it. Returns null when neither
      // is set or when the control is not on a form yet; a later call retries FindForm.
      get
      {
        if (_Owner == null && _OwnerControl != null)
          _Owner = _OwnerControl.FindForm();
        return _Owner;
      }
      // Assigning a different form drops OwnerControl when that control sits on another form, so
      // the two properties do not point at unrelated windows.
      set
      {
        if (!object.ReferenceEquals(value, _Owner))
        {
          _Owner = value;
          if (_OwnerControl != null && !object.ReferenceEquals(_OwnerControl.FindForm(), value))
            _OwnerControl = null;
        }
      }
    }
    /// <summary>
    /// The designer writes Owner only when it was set directly. When it comes from OwnerControl,
    /// writing OwnerControl is enough, because its setter derives Owner again.
    /// </summary>
    private bool ShouldSerializeOwner()
    {
      return _OwnerControl == null && _Owner != null;
    }
    private Form _Owner;

    [Category("KIT.Context")]
    [DefaultValue(null)]
    [RefreshProperties(RefreshProperties.All)]
    [Description("Set the owning ContainerControl if no owning Form is available. This is needed to control Lifetime of remoted Components.")]
    public ContainerControl OwnerControl
    {
      get { return _OwnerControl; }
      // Also overwrites Owner with the control's form. A control that is not on a form yet sets
      // Owner to null, and the Owner getter looks it up again later. Setting null leaves Owner
      // unchanged.
      set
      {
        _OwnerControl = value;
        if (value != null)
          _Owner = value.FindForm();
      }
    }
    private ContainerControl _OwnerControl;

    /// <summary>
    /// Read-only. The designer writes the settings' content into this existing instance instead of
    /// replacing it.
    /// </summary>
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    [Category("KIT.Behavior")]
    [Description("Common Settings for the Search")]
    public SearchSettings Settings
    {
      get { return _Settings; }
    }

    /// <summary>
    /// Supplies the SearchSession for triggers with UseFullSearch. GetFullDataSet reloads full rows
    /// from this session when a trigger searched through FastSearch.
    /// </summary>
    [Category("KIT.Data")]
    [DefaultValue(null)]
    [Description("DataSetDefinition for a DataSet with all Data")]
    public OKSearchDataSetDefinitionBase SearchDataSetConfig_Full
    {
      get { return _SearchDataSetConfig_Full; }
      set { _SearchDataSetConfig_Full = value; }
    }
    private OKSearchDataSetDefinitionBase _SearchDataSetConfig_Full;

    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    [Category("KIT.SearchTrigger")]
    public SearchTriggerCollection Trigger
    {
      get { return _Trigger; }
    }
    private SearchTriggerCollection _Trigger;

    [DefaultValue(null)]
    [Description("CreationID of the Plugin used to handle Edit Requests")]
    [Category("KIT.Behavior")]
    public string EditPluginID
    {
      get { return _EditPluginID; }
      set { _EditPluginID = value; }
    }
    private string _EditPluginID;

    [Description("CreationID of the Plugin used to handle New Requests")]
    [DefaultValue(null)]
    [Category("KIT.Behavior")]
    public string NewPluginID
    {
      get { return _NewPluginID; }
      set { _NewPluginID = value; }
    }
    private string _NewPluginID;

    /// <summary>
    /// Falls back to NewPluginID when unset. Get_NewPluginCreationID uses this value instead of
    /// NewPluginID whenever the dialog returned at least one row.
    /// </summary>
    [Category("KIT.Behavior")]
    [Description("CreationID of the Plugin used to handle NewAsCopy Requests")]
    public string NewAsCopyPluginID
    {
      get
      {
        if (!string.IsNullOrEmpty(_NewAsCopyPluginID)) return _NewAsCopyPluginID;
        return _NewPluginID;
      }
      set { _NewAsCopyPluginID = value; }
    }
    /// <summary>
    /// Written only when set explicitly and different from NewPluginID, because the getter already
    /// yields NewPluginID as its fallback.
    /// </summary>
    private bool ShouldSerializeNewAsCopyPluginID()
    {
      return !string.IsNullOrEmpty(_NewAsCopyPluginID) && !string.Equals(_NewPluginID, NewAsCopyPluginID);
    }
    private string _NewAsCopyPluginID;

    /// <summary>
    /// Passes through to Settings.SearchDialogMemento. CommonSearchHandling replaces that value
    /// after every dialog run that returns a memento, so the host can read the latest bytes here
    /// and set them again.
    /// </summary>
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public byte[] SearchMemento
    {
      get { return _Settings.SearchDialogMemento; }
      set { _Settings.SearchDialogMemento = value; }
    }

    /// <summary>
    /// Created on first use through the local plugin loader, for the currently selected database,
    /// and then cached. If the created instance is not a DbManager, the as-cast yields null and the
    /// creation is tried again on the next access. Only RequestDeleteRecord uses it.
    /// </summary>
    [Browsable(false)]
    private DbManager DataBaseManager
    {
      get
      {
        if (_DataBaseManager == null)
          _DataBaseManager = Loader.GetLocalLoader().CreatePluginInstance("KIT.DataBaseManager.Default", new object[] { PrincipalAccess.SelectedDataBase }) as DbManager;
        return _DataBaseManager;
      }
    }
    private DbManager _DataBaseManager;

    /// <summary>
    /// Guards against reentry. HandleSearchRequestImp sets it before the dialog opens and clears it
    /// in its finally block. Grid triggers also read it, and clear it themselves, to control cell
    /// validation and finishing.
    /// </summary>
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public bool Searching
    {
      get { return _Searching; }
      set { _Searching = value; }
    }
    private bool _Searching;

    /// <summary>
    /// Blocks the UI thread for 500 ms after a plugin confirmed New or Edit, or after a delete was
    /// written, before the loop reopens the dialog.
    /// </summary>
    private static void WaitForTimeout()
    {
      System.Threading.Thread.Sleep(500);
    }

    /// <summary>
    /// Reopens the search dialog until the user cancels or selects; New, Edit and Delete are
    /// handled in between and the dialog comes back with the updated settings. A non-null
    /// SearchTextBox chooses the modeless drop-down anchored at that box, otherwise the modal
    /// dialog opens on Owner. The last search text and column are handed back through the ref
    /// parameters, and the returned result carries Cancel or Select.
    /// </summary>
    private SearchResultInfos CommonSearchHandling(SearchTrigger Trigger, string Edit_PluginCreationID, string New_PluginCreationID,
                                                   TextBoxBase SearchTextBox, DbManager.ISession SearchSession, string Description,
                                                   bool UseAutoOK, ref string InitialSearch, ref string SelectedColumn, SearchSettings SearchSettings)
    {
      if (Loader.PublicTrace.TraceVerbose) System.Diagnostics.Trace.WriteLine("OKDataBaseSearch.CommonSearchHandling", "OKDataBaseSearch");
      // Cleared so that TriggeredWhileSearching cannot reach a cancel handler from an earlier
      // dialog before the new modeless dialog publishes its own.
      SearchCancelRequest = null;
      SearchSettings.SearchSession = SearchSession;
      SearchSettings.Description = Description;
      SearchSettings.InitialSearchtext = InitialSearch;
      SearchSettings.SelectedColumn = SelectedColumn;
      bool Modeless = SearchTextBox != null;
      // The loop condition is tested before the first run, so the dialog is shown at least once
      // whatever the default action is, provided it is neither Cancel nor Select.
      SearchResultInfos Result = default(SearchResultInfos);
      while (Result.Action != RequestedAction.Cancel && Result.Action != RequestedAction.Select)
      {
        // Only the modeless variant receives SetSearchCancelRequest, so only a drop-down can later
        // be closed by another trigger.
        if (Modeless)
          Result = SearchDialog.SearchModeless(Owner, SearchTextBox, SearchSettings, UseAutoOK, new SearchDialog.PublishedHandler(SetSearchCancelRequest));
        else
          Result = SearchDialog.Search(Owner, SearchSettings, UseAutoOK);

        // Local copy that the anonymous delegates below capture; CallWithWaitCursor runs them
        // before the loop goes on.
        SearchResultInfos Current = Result;
        switch (Result.Action)
        {
          case RequestedAction.New:
            // The modal path wraps the plugin call in CallWithWaitCursor; the modeless path calls
            // the plugin directly.
            if (Modeless) RequestNewRecord(Trigger, Current, SearchSettings);
            else CallWithWaitCursor(delegate { RequestNewRecord(Trigger, Current, SearchSettings); });
            break;
          case RequestedAction.Edit:
            if (Modeless) RequestEditRecord(Trigger, Current, SearchSettings);
            else CallWithWaitCursor(delegate { RequestEditRecord(Trigger, Current, SearchSettings); });
            break;
          // Delete needs no plugin: RequestDeleteRecord asks for confirmation and writes through
          // DataBaseManager.
          case RequestedAction.Delete:
            RequestDeleteRecord(Current, SearchSettings);
            break;
        }

        // Mementos are replaced only when the dialog returned one, so a run that returns none
        // keeps the previous state.
        if (Result.SearchDialogMemento != null)
          SearchSettings.SearchDialogMemento = Result.SearchDialogMemento;
        if (Result.ExtraViewMemento != null)
          SearchSettings.ExtraDetailInitSettings.ExtraViewMemento = Result.ExtraViewMemento;
        // Text and column from the dialog become the starting values of the next run and are also
        // returned to the caller through the ref parameters.
        InitialSearch = SearchSettings.InitialSearchtext = Result.SearchText;
        SelectedColumn = SearchSettings.SelectedColumn = Result.SearchColumn;
        // InitWithFullSet is taken over only from modal runs.
        if (!Modeless)
          SearchSettings.InitWithFullSet = Result.InitWithFullSet;
      }
      return Result;
    }

    /// <summary>
    /// Shows the wait cursor while a plugin call runs. If the Owner form turns invisible during the
    /// call, the handler switches to the default cursor, and back to the wait cursor when the form
    /// is visible again. Owner must not be null here.
    /// </summary>
    private void CallWithWaitCursor(MethodInvoker PluginCall)
    {
      Cursor.Current = Cursors.WaitCursor;
      EventHandler OwnerVisibleChanged = delegate(object sender, EventArgs args)
      {
        Cursor.Current = Owner.Visible ? Cursors.WaitCursor : Cursors.Default;
      };
      Owner.VisibleChanged += OwnerVisibleChanged;
      try
      {
        PluginCall();
      }
      finally
      {
        // The handler is removed in finally, so the form keeps no handler after the call even when
        // the plugin throws. The wait cursor stays set; HandleSearchRequestImp resets it to the
        // default in its own finally block.
        Owner.VisibleChanged -= OwnerVisibleChanged;
        Cursor.Current = Cursors.WaitCursor;
      }
    }

    /// <summary>
    /// Asks the trigger for a plugin CreationID. An empty ID shows a notice and nothing else
    /// happens. The plugin receives the main table type of the search session and a template key,
    /// and on OK or Apply its returned key becomes SearchSettings.PrimaryKey for the next dialog
    /// run.
    /// </summary>
    private void RequestNewRecord(SearchTrigger Trigger, SearchResultInfos Result, SearchSettings SearchSettings)
    {
      string CreationID = Trigger.Get_NewPluginCreationID(Result, SearchSettings);
      if (string.IsNullOrEmpty(CreationID))
      {
        MessageBox.Show("In diesem Kontext kann kein neuer Datensatz erzeugt werden.", "Hinweis");
        return;
      }
      // Stays -1 when the plugin writes no key back through the ref argument.
      int NewPrimaryKey = -1;
      // Template key: the primary key value of the first row of the first result table, with the
      // key column taken from EnsurePrimaryKey. It is null when the result has no table or no row.
      object TemplateKey = Result.ResultSet != null && Result.ResultSet.Tables.Count > 0 && Result.ResultSet.Tables[0].Rows.Count > 0
        ? Result.ResultSet.Tables[0].Rows[0][DbManager.EnsurePrimaryKey(Result.ResultSet.Tables[0])[0]]
        : null;
      // The session is disposed after the call whatever the result.
      using (PluginCallSession<int> Session = PluginCallSession<int>.CreateSession(CreationID, SearchSettings.SearchSession.GetMainTableType(), TemplateKey))
      {
        KitDialogResult CallResult = Session.Call(Owner, ref NewPrimaryKey);
        if (CallResult == KitDialogResult.OK || CallResult == KitDialogResult.Apply)
        {
          SearchSettings.PrimaryKey = NewPrimaryKey;
          WaitForTimeout();
        }
      }
    }

    /// <summary>
    /// Works like RequestNewRecord, but the ID comes from EditPluginID and its handlers, and the
    /// plugin receives the first result row's key together with the table's Namespace as table
    /// type. This needs a result set with at least one row and a primary key set on the table.
    /// </summary>
    private void RequestEditRecord(SearchTrigger Trigger, SearchResultInfos Result, SearchSettings SearchSettings)
    {
      string CreationID = Trigger.Get_EditPluginCreationID(Result, SearchSettings);
      if (string.IsNullOrEmpty(CreationID))
      {
        MessageBox.Show("In diesem Kontext kann kein Datensatz bearbeitet werden.", "Hinweis");
        return;
      }
      DataTable ResultTable = Result.ResultSet.Tables[0];
      // The cast requires the key column to hold an int. The key is boxed as the session argument
      // and is also passed by ref, so the plugin can return another key.
      int PrimaryKey = (int)ResultTable.Rows[0][ResultTable.PrimaryKey[0]];
      using (PluginCallSession<int> Session = PluginCallSession<int>.CreateSession(CreationID, ResultTable.Namespace, (object)PrimaryKey))
      {
        KitDialogResult CallResult = Session.Call(Owner, ref PrimaryKey);
        if (CallResult == KitDialogResult.OK || CallResult == KitDialogResult.Apply)
        {
          SearchSettings.PrimaryKey = PrimaryKey;
          WaitForTimeout();
        }
      }
    }

    /// <summary>
    /// Works on the first row of the first result table. A table with a _Geloescht column has that
    /// column set to true after a Yes/No question; any other table has the row deleted after an
    /// OK/Cancel warning. Only a DataSet that then has changes is written, so declining the prompt
    /// writes nothing.
    /// </summary>
    private void RequestDeleteRecord(SearchResultInfos Result, SearchSettings SearchSettings)
    {
      DataTable ResultTable = Result.ResultSet.Tables[0];
      if (ResultTable.Columns.Contains("_Geloescht"))
      {
        if (DialogResult.Yes == MessageBox.Show("Datensatz löschen?", SearchSettings.HeaderText, MessageBoxButtons.YesNo, MessageBoxIcon.Question))
          ResultTable.Rows[0]["_Geloescht"] = true;
      }
      else if (DialogResult.OK == MessageBox.Show("Dies löscht den Datensatz und zugehörige Daten unwiederbringlich!", SearchSettings.HeaderText, MessageBoxButtons.OKCancel, MessageBoxIcon.Exclamation))
      {
        ResultTable.Rows[0].Delete();
      }
      if (Result.ResultSet.HasChanges())
      {
        // GetChanges passes only the changed or deleted rows; no callback messages are given.
        DataBaseManager.UpdateDataSet(Result.ResultSet.GetChanges(), (DbManager.DbCallbackMessage[])null);
        WaitForTimeout();
      }
    }

    /// <summary>
    /// ISupportInitialize: detaches every trigger while the designer assigns properties. EndInit
    /// reattaches them once ClickTrigger, TriggerCommand or ColumnOwner have their values.
    /// </summary>
    public void BeginInit()
    {
      foreach (SearchTrigger trigger in Trigger)
        trigger.Disconnect();
    }
    public void EndInit()
    {
      InitializeDataBaseSearch();
    }
    /// <summary>
    /// Each Connect implementation detaches first (the grid version only when ColumnOwner is set),
    /// so calling this repeatedly does not add duplicate handlers.
    /// </summary>
    private void InitializeDataBaseSearch()
    {
      foreach (SearchTrigger trigger in Trigger)
        trigger.Connect();
    }
    private void DeinitializeDataBaseSearch()
    {
      foreach (SearchTrigger trigger in Trigger)
        trigger.Disconnect();
    }

    private System.ComponentModel.IContainer components;
    /// <summary>
    /// Disposes the private component container when called with disposing set, then the base
    /// component.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing && components != null)
        components.Dispose();
      base.Dispose(disposing);
    }
    private void InitializeComponent()
    {
      components = new System.ComponentModel.Container();
    }

    /// <summary>
    /// Keeps each trigger's Owner pointing at the search component: inserting and replacing set it,
    /// removing and clearing reset it to null. Triggers reach settings, plugin IDs, the Searching
    /// flag and the owning form through Owner.
    /// </summary>
    [EditorAttribute(typeof(ownCollectionEditor), typeof(System.Drawing.Design.UITypeEditor))]
    public sealed class SearchTriggerCollection : Collection<SearchTrigger>
    {
      private OKDataBaseSearch Owner;
      public SearchTriggerCollection(OKDataBaseSearch Owner)
      {
        this.Owner = Owner;
      }
      protected override void InsertItem(int index, SearchTrigger item)
      {
        base.InsertItem(index, item);
        item.Owner = this.Owner;
      }
      protected override void SetItem(int index, SearchTrigger item)
      {
        base.SetItem(index, item);
        item.Owner = this.Owner;
      }
      protected override void RemoveItem(int index)
      {
        // Owner is cleared before the base removes the item, because this[index] no longer refers
        // to it afterwards.
        this[index].Owner = null;
        base.RemoveItem(index);
      }
      protected override void ClearItems()
      {
        // Every trigger loses its Owner before the list is emptied.
        foreach (SearchTrigger trigger in this)
        {
          trigger.Owner = null;
        }
        base.ClearItems();
      }
    }
    
    /// <summary>
    /// Base for every trigger kind. Subclasses attach HandleSearchRequest to some event in Connect.
    /// HandleSearchRequestImp chooses between drop-down and full dialog, calls
    /// CallCommonSearchHandling and raises SearchResultDataAvailable; BeforeSearchCall can veto the
    /// search, and AfterSearchCall is raised for every search that got past that veto.
    /// </summary>
    [ToolboxItem(true), ToolboxBitmap(typeof(SearchTriggerCollection), "ToolboxBitmaps.Search.bmp")]
    public abstract class SearchTrigger : Component
    {
      /// <summary>
      /// Set by SearchTriggerCollection. It must be set before a search fires, because all of the
      /// search handling goes through it.
      /// </summary>
      public OKDataBaseSearch Owner;

      internal abstract void Connect();
      internal abstract void Disconnect();

      [DefaultValue(false)]
      [Description("If true a dropdown Search is also cancled with the trigger.")]
      [Category("KIT.Behavior")]
      public bool CanCancelSearch
      {
        get { return _CanCancelSearch; }
        set { _CanCancelSearch = value; }
      }
      private bool _CanCancelSearch = false;

      [Category("KIT.Behavior")]
      [Description("Column within the SearchDataSet in which the search should be performed.")]
      [DefaultValue(null)]
      public string SearchColumn
      {
        get { return _SearchColumn; }
        set { _SearchColumn = value; }
      }
      private string _SearchColumn;

      /// <summary>
      /// True uses the owner's SearchDataSetConfig_Full session, and GetFullDataSet returns the
      /// result unchanged. False takes the session from FastSearch, and full rows are reloaded by
      /// key.
      /// </summary>
      [Description("True if the FullSearch Property of the owning OKDataBaseSearch should be used as SearchSession.")]
      [DefaultValue(true)]
      [Category("KIT.SearchDataSet")]
      public bool UseFullSearch
      {
        get { return _UseFullSearch; }
        set { _UseFullSearch = value; }
      }
      private bool _UseFullSearch = true;

      [Description("Selects the SearchSession to be used, if another SearchSession is needed than FullSearchSession of Owner")]
      [Category("KIT.SearchDataSet")]
      [DefaultValue(null)]
      public OKSearchDataSetDefinitionBase FastSearch
      {
        // Returns null while UseFullSearch is true, even when a value was assigned; the stored
        // value shows again once UseFullSearch is false.
        get { return _UseFullSearch ? null : _FastSearch; }
        set { _FastSearch = value; }
      }
      private OKSearchDataSetDefinitionBase _FastSearch;
      
      [Category("KIT.Behavior")]
      [Description("Indicates if the Search should be performed as DropDown.")]
      public virtual bool IsDropDown
      {
        // False in this base class. The text-provided subclass returns true when a DropDownControl
        // is set, and grid column triggers always return true.
        get { return false; }
      }
      
      /// <summary>
      /// 0 means the width is calculated. HandleSearchRequestImp passes the value as the width of
      /// MaxSize_DropDownMode.
      /// </summary>
      [Description("If this is not set, MaxWidth is calculated")]
      [Category("KIT.DropDown")]
      public int DropDown_MaxWidth
      {
        get { return this._DropDown_MaxWidth; }
        set { this._DropDown_MaxWidth = value; }
      }
      /// <summary>
      /// Written only for drop-down triggers with a positive value; the same rule applies to the
      /// height below.
      /// </summary>
      private bool ShouldSerializeDropDown_MaxWidth()
      {
        return this.IsDropDown && this.DropDown_MaxWidth > 0;
      }
      private int _DropDown_MaxWidth = 0;
      
      [Category("KIT.DropDown")]
      [Description("If this is not set, MaxHeight is calculated")]
      public int DropDown_MaxHeight
      {
        get { return this._DropDown_MaxHeight; }
        set { this._DropDown_MaxHeight = value; }
      }
      private bool ShouldSerializeDropDown_MaxHeight()
      {
        return this.IsDropDown && this.DropDown_MaxHeight > 0;
      }
      private int _DropDown_MaxHeight = 0;

      [Description("Special Description used in DropDown-Mode only.")]
      [Category("KIT.DropDown")]
      public string DropDown_SearchDescription
      {
        get { return _DropDown_SearchDescription; }
        set { _DropDown_SearchDescription = value; }
      }
      private bool ShouldSerializeDropDown_SearchDescription()
      {
        return this.IsDropDown && !string.IsNullOrEmpty(_DropDown_SearchDescription);
      }
      private string _DropDown_SearchDescription;

      [Description("Allows to set an individual FullDialog-Description for this SearchTrigger")]
      [Category("KIT.FullDialog")]
      [DefaultValue(null)]
      public string FullDialog_SearchDescription
      {
        get { return _FullDialog_SearchDescription; }
        set { _FullDialog_SearchDescription = value; }
      }
      private string _FullDialog_SearchDescription;

      [Description("True closes a Search if only one Result is found. The Result is returned as if selected with OK.")]
      [Category("KIT.Behavior")]
      [DefaultValue(false)]
      public bool AutoOkWithOneResult
      {
        get { return this._AutoOkWithOneResult; }
        set { this._AutoOkWithOneResult = value; }
      }
      private bool _AutoOkWithOneResult = false;

      /// <summary>
      /// Copied into Settings.PrimaryKey for the duration of each search and restored afterwards;
      /// -1 is the default. The search-only grid trigger sets it to -1 before its forced search.
      /// </summary>
      [DefaultValue(-1), Category("KIT.Behavior"), Description]
      public int InitialPrimaryKey
      {
        get { return _InitialPrimaryKey; }
        set { _InitialPrimaryKey = value; }
      }
      private int _InitialPrimaryKey = -1;

      [Description("Sets the Text with which the first Search is performed, when Search is opened. This is ignored for DropDown, as Textbox is used.")]
      [Category("KIT.Behavior"), DefaultValue(null)]
      public string _InitialSearchText
      {
        get { return InitialSearchText; }
        set { InitialSearchText = value; }
      }
      private string InitialSearchText;

      public delegate void SearchResultDataAvailableEventHandler(object sender, SearchResultDataAvailableEventArgs e);
      public event SearchResultDataAvailableEventHandler SearchResultDataAvailable;
      /// <summary>
      /// Virtual so that grid column triggers can wrap the arguments in their own type and run
      /// their finish step after the handlers.
      /// </summary>
      protected virtual void OnSearchResultDataAvailable(SearchResultDataAvailableEventArgs args)
      {
        if (Loader.PublicTrace.TraceVerbose) System.Diagnostics.Trace.WriteLine("OnSearchResultDataAvailable", "OKDataBaseSearch");
        if (this.SearchResultDataAvailable != null) this.SearchResultDataAvailable(this, args);
      }
      
      public event System.ComponentModel.CancelEventHandler BeforeSearchCall;
      /// <summary>
      /// Returns false only when a BeforeSearchCall handler set Cancel; with no handlers the search
      /// always goes ahead.
      /// </summary>
      protected bool OnBeforeSearchCall()
      {
        if (Loader.PublicTrace.TraceVerbose) System.Diagnostics.Trace.WriteLine("OnBeforeSearchCall", "OKDataBaseSearch");
        if (this.BeforeSearchCall != null)
        {
          CancelEventArgs args = new CancelEventArgs();
          BeforeSearchCall(this, args);
          if (Loader.PublicTrace.TraceVerbose) System.Diagnostics.Trace.WriteLine(string.Format("OnBeforeSearchCall -> PerformSearch: {0}", !args.Cancel), "OKDataBaseSearch");
          return !args.Cancel;
        }
        return true;
      }

      public event System.EventHandler AfterSearchCall;
      protected virtual void OnAfterSearchCall()
      {
        if (Loader.PublicTrace.TraceVerbose) System.Diagnostics.Trace.WriteLine("OnAfterSearchCall", "OKDataBaseSearch");
        if (this.AfterSearchCall != null) this.AfterSearchCall(this, EventArgs.Empty);
      }
      
      /// <summary>
      /// The custom accessors lock on the trigger while combining delegates;
      /// Get_NewPluginCreationID reads the field without a lock.
      /// </summary>
      public event RequestPluginCreationIDHandler RequestNewPluginCreationID
      {
        add { lock (this) { _NewPluginCreationIDRequested += value; } }
        remove { lock (this) { _NewPluginCreationIDRequested -= value; } }
      }
      /// <summary>
      /// The default ID is NewPluginID, or NewAsCopyPluginID when the result holds at least one
      /// row; handlers may then replace it, and null or empty blocks the New action. Example:
      /// NewPluginID is "A", NewAsCopyPluginID is unset and one row is selected, so the getter
      /// falls back to "A".
      /// </summary>
      internal string Get_NewPluginCreationID(SearchResultInfos Result, SearchSettings SearchSettings)
      {
        RequestPluginCreationIDEventArgs e = new RequestPluginCreationIDEventArgs(this, Owner.NewPluginID, Result, SearchSettings.NewButtonSubTypes);
        if (e.HasResultSet) e.CreationID = Owner.NewAsCopyPluginID;
        if (this._NewPluginCreationIDRequested != null)
          this._NewPluginCreationIDRequested(this, e);
        return e.CreationID;
      }
      private RequestPluginCreationIDHandler _NewPluginCreationIDRequested;
     
      public event RequestPluginCreationIDHandler RequestEditPluginCreationID
      {
        add { lock (this) { _EditPluginCreationIDRequested += value; } }
        remove { lock (this) { _EditPluginCreationIDRequested -= value; } }
      }
      /// <summary>
      /// Starts from EditPluginID and lets handlers replace it. NewButtonSubTypes from the settings
      /// is passed as NewOptions here as well.
      /// </summary>
      internal string Get_EditPluginCreationID(SearchResultInfos Result, SearchSettings SearchSettings)
      {
        RequestPluginCreationIDEventArgs e = new RequestPluginCreationIDEventArgs(this, Owner.EditPluginID, Result, SearchSettings.NewButtonSubTypes);
        if (this._EditPluginCreationIDRequested != null)
          this._EditPluginCreationIDRequested(this, e);
        return e.CreationID;
      }
      private RequestPluginCreationIDHandler _EditPluginCreationIDRequested;
      
      /// <summary>
      /// Common event entry for all trigger kinds. The work is posted through BeginInvoke on the
      /// owning form and runs after the current click, key or grid event has finished. Owner.Owner
      /// must be a form whose handle is created.
      /// </summary>
      protected void HandleSearchRequest(object Searcher, EventArgs e)
      {
        Owner.Owner.BeginInvoke(new EventHandler(HandleSearchRequestImp), Searcher, e);
      }

      /// <summary>
      /// Runs on the UI thread through BeginInvoke. Searching is set before BeforeSearchCall and
      /// reset if a handler vetoes. The finally block clears Searching and raises AfterSearchCall
      /// even when the search throws, and then restores the default cursor.
      /// </summary>
      protected virtual void HandleSearchRequestImp(object sender, EventArgs eventArgs)
      {
        // A request that arrives while a search is open starts no second search; at most it closes
        // the open drop-down through TriggeredWhileSearching.
        if (Owner.Searching)
        {
          //abort newly requested Search
          if (Loader.PublicTrace.TraceVerbose) System.Diagnostics.Trace.WriteLine("HandleSearchRequestImp: -> notify already Searching!", "OKDataBaseSearch");
          Owner.TriggeredWhileSearching(this, sender, eventArgs);
          return;
        }
        if (Loader.PublicTrace.TraceVerbose) System.Diagnostics.Trace.WriteLine("(2) HandleSearchRequestImp: -> check/prepare Search", "OKDataBaseSearch");
        Owner.Searching = true;
        if (!OnBeforeSearchCall())
        {
          Owner.Searching = false;
          return;
        }
        if (Loader.PublicTrace.TraceVerbose) System.Diagnostics.Trace.WriteLine("HandleSearchRequestImp: -> prepare/execute Search", "OKDataBaseSearch");
        Cursor.Current = Cursors.WaitCursor;
        try
        {
          TextBoxBase DropDownSearchBox = null;
          // Drop-down mode needs a text box to anchor at and to read text from. Text-provided
          // triggers use the configured DropDownTextBox; others use the sender itself, or the
          // inner TextBox of a KryptonTextBox sender.
          bool UseDropDownSearch = IsDropDown;
          if (UseDropDownSearch)
          {
            if (this is SearchTrigger_DropDownTextProvided)
            {
              DropDownSearchBox = ((SearchTrigger_DropDownTextProvided)this).DropDownTextBox;
            }
            else
            {
              DropDownSearchBox = sender as TextBoxBase;
              if ((DropDownSearchBox == null) && (sender is KryptonTextBox))
                DropDownSearchBox = ((KryptonTextBox)sender).TextBox;
            }

            // Without a text box, a text-provided trigger stays in drop-down mode when it has a
            // DropDownControl, and CallCommonSearchHandling then lays a temporary TextBox over it.
            // Any other trigger falls back to the full dialog.
            if (DropDownSearchBox == null)
            {
              if (this is SearchTrigger_DropDownTextProvided)
                UseDropDownSearch = ((SearchTrigger_DropDownTextProvided)this).DropDownControl != null;
              else UseDropDownSearch = false;
            }
          }

          string SearchText = null;
          string SelectedColumn = null;
          if (UseDropDownSearch)
          {
            if (DropDownSearchBox != null)
            {
              SearchText = DropDownSearchBox.Text;
              // An explicit SearchColumn wins over a column name stored as a string in the box's
              // Tag.
              if (SearchColumn == null)
              {
                SelectedColumn = DropDownSearchBox.Tag as string;
              }
              else
              {
                SelectedColumn = SearchColumn;
              }
            }
            else SelectedColumn = SearchColumn != null ? SearchColumn : null;

            // For grid editing controls, the bounds are the current cell's display rectangle
            // converted to screen coordinates, so the drop-down is placed at the edited cell.
            if (DropDownSearchBox is IDataGridViewEditingControl)
            {
              DataGridView dgv = ((IDataGridViewEditingControl)DropDownSearchBox).EditingControlDataGridView;
              Point c = dgv.CurrentCellAddress;
              Rectangle r = dgv.GetCellDisplayRectangle(c.X, c.Y, false);
              Owner.Settings.Bounds_DropDownMode = new Rectangle(dgv.PointToScreen(r.Location), r.Size);
              // Widths of 0 or less are passed as 0, which means calculated; the height is passed
              // unchanged.
              Owner.Settings.MaxSize_DropDownMode = new Size(DropDown_MaxWidth > 0 ? DropDown_MaxWidth : 0, DropDown_MaxHeight);
            }
            else
            {
              // Any other drop-down is anchored at DropDownControl's location in its parent,
              // converted to screen coordinates. The cast expects a text-provided trigger.
              Control C = ((SearchTrigger_DropDownTextProvided)this).DropDownControl;
              Owner.Settings.Bounds_DropDownMode = new Rectangle(C.Parent.PointToScreen(C.Location), C.Size);
              Owner.Settings.MaxSize_DropDownMode = new Size(DropDown_MaxWidth > 0 ? DropDown_MaxWidth : 0, DropDown_MaxHeight);
            }
          }
          else
          {
            // Full dialog: the text comes from the last search, the drop-down bounds are cleared,
            // and the column is SearchColumn, otherwise a string Tag on the sender control,
            // otherwise null.
            SearchText = InitialSearchText;
            Owner.Settings.Bounds_DropDownMode = Rectangle.Empty;
            Owner.Settings.MaxSize_DropDownMode = Size.Empty;
            SelectedColumn = SearchColumn != null ? SearchColumn
              : (sender is Control) && ((Control)sender).Tag is string ? (string)((Control)sender).Tag
              : null;
          }
          // The result is published for every action that ends the dialog, Cancel included;
          // handlers check Action or TriggerFinishing.
          SearchResultInfos Result = CallCommonSearchHandling(DropDownSearchBox, SearchText, SelectedColumn);
          this.OnSearchResultDataAvailable(new SearchResultDataAvailableEventArgs(this, Result));
        }
        finally
        {
          // AfterSearchCall handlers already see Searching as false. The nested finally resets the
          // cursor even when such a handler throws.
          Owner.Searching = false;
          try
          {
            OnAfterSearchCall();
          }
          finally
          {
            Cursor.Current = Cursors.Default;
          }
        }
      }

      /// <summary>
      /// Writes this trigger's text, column and InitialPrimaryKey into the shared Settings, runs
      /// Owner.CommonSearchHandling and restores the previous values in finally, so one call leaves
      /// no trace in another trigger's next search. Example: Settings.PrimaryKey is 42 and
      /// InitialPrimaryKey is -1, so the dialog starts with -1, and afterwards the key is 42 again,
      /// even if a New set another key during the run.
      /// </summary>
      protected virtual SearchResultInfos CallCommonSearchHandling(TextBoxBase DropDownSearchBox, string SearchText, string SelectedColumn)
      {
        if (Loader.PublicTrace.TraceVerbose) System.Diagnostics.Trace.WriteLine("CallCommonSearchHandling", "OKDataBaseSearch");
        SearchSettings SS = Owner.Settings;
        string OldInitialText = SS.InitialSearchtext;
        SS.InitialSearchtext = SearchText;
        string OldSelectedColumn = SS.SelectedColumn;
        SS.SelectedColumn = SelectedColumn;
        int OldInitialPrimaryKey = SS.PrimaryKey;
        SS.PrimaryKey = InitialPrimaryKey;
        // True for a drop-down text-provided trigger that has only a DropDownControl. A TextBox
        // with the control's bounds is then placed on the control's parent so the modeless dialog
        // has a text box to anchor at, and the real control is disabled while the search runs.
        bool TempUsed = IsDropDown && DropDownSearchBox == null && this is SearchTrigger_DropDownTextProvided;
        if (TempUsed)
        {
          Control DropDownControl = ((SearchTrigger_DropDownTextProvided)this).DropDownControl;
          DropDownSearchBox = new TextBox();
          DropDownSearchBox.SendToBack();
          DropDownSearchBox.Visible = false;
          DropDownControl.Parent.Controls.Add(DropDownSearchBox);
          DropDownSearchBox.Bounds = DropDownControl.Bounds;
          DropDownSearchBox.Visible = true;
          // Text entered into the temporary box is cleared again; see
          // DropDownSearchBox_TextChanged.
          DropDownSearchBox.TextChanged += DropDownSearchBox_TextChanged;
          DropDownControl.Enabled = false;
        }
        try
        {
          // The session comes from the owner's full config when UseFullSearch is true, otherwise
          // from this trigger's FastSearch; whichever one is used must be set.
          SearchResultInfos Result = Owner.CommonSearchHandling(this, Owner.EditPluginID, Owner.NewPluginID,
                                                DropDownSearchBox,
                                                UseFullSearch ? Owner.SearchDataSetConfig_Full.SearchSession : this.FastSearch.SearchSession,
                                                this.FullDialog_SearchDescription,
                                                AutoOkWithOneResult,
                                                ref SearchText,
                                                ref SelectedColumn,
                                                Owner.Settings);
          // The dialog's last text and column become this trigger's defaults for the next search.
          InitialSearchText = SearchText;
          SearchColumn = SelectedColumn;
          return Result;
        }
        finally
        {
          // The temporary box is unhooked, removed from a parent that is still alive, and
          // disposed, and the covered control is enabled again, unless these controls are already
          // being disposed.
          if (TempUsed)
          {
            DropDownSearchBox.TextChanged -= this.DropDownSearchBox_TextChanged;
            if (!DropDownSearchBox.IsDisposed && !DropDownSearchBox.Disposing)
            {
              if (DropDownSearchBox.Parent != null && !DropDownSearchBox.Parent.IsDisposed && !DropDownSearchBox.Parent.Disposing)
                DropDownSearchBox.Parent.Controls.Remove(DropDownSearchBox);
              DropDownSearchBox.Dispose();
            }
            Control DropDownControl = ((SearchTrigger_DropDownTextProvided)this).DropDownControl;
            if (!DropDownControl.IsDisposed && !DropDownControl.Disposing)
              DropDownControl.Enabled = true;
          }
          //restore Settings to original status for next Search
          SS.InitialSearchtext = OldInitialText;
          SS.SelectedColumn = OldSelectedColumn;
          SS.PrimaryKey = OldInitialPrimaryKey;
        }
      }
      /// <summary>
      /// Non-empty text in the temporary box is cleared through BeginInvoke, after the current
      /// TextChanged call. Setting the text to null raises TextChanged again with empty text, which
      /// this handler ignores.
      /// </summary>
      private void DropDownSearchBox_TextChanged(object sender, EventArgs e)
      {
        TextBoxBase TB = sender as TextBoxBase;
        if (TB == null) return;
        if (!string.IsNullOrEmpty(TB.Text)) TB.BeginInvoke(
          new EventHandler(ClearTempDropDownSearchBox),
          sender,
          e);
      }
      private void ClearTempDropDownSearchBox(object sender, EventArgs e)
      {
        TextBoxBase TB = sender as TextBoxBase;
        if (TB == null) return;
        TB.Text = null;
      }

      /// <summary>
      /// Read-only view of one SearchResultInfos for event handlers. TriggerFinishing starts as the
      /// dialog's Action and handlers may change it; grid triggers read it in DGVTriggerFinish. The
      /// copy constructor takes Owner and Result and sets TriggerFinishing to Action again.
      /// </summary>
      public class SearchResultDataAvailableEventArgs : EventArgs
      {
        protected SearchTrigger Owner;
        protected SearchResultInfos Result;

        protected SearchResultDataAvailableEventArgs(SearchResultDataAvailableEventArgs e)
          : this(e.Owner, e.Result)
        { }

        public SearchResultDataAvailableEventArgs(SearchTrigger Owner, SearchResultInfos Result)
        {
          this.Owner = Owner;
          this.Result = Result;
          this.TriggerFinishing = this.Action;
        }

        /// <summary>
        /// True only when the first table holds at least one row.
        /// </summary>
        public bool HasResultSet
        {
          get { return Result.ResultSet != null && Result.ResultSet.Tables.Count > 0 && Result.ResultSet.Tables[0].Rows.Count > 0; }
        }

        public string SearchColumn
        {
          get { return Result.SearchColumn; }
        }

        public string SortString
        {
          get { return Result.SortString; }
        }

        /// <summary>
        /// Parses the first sort term. Bracketed names: the direction is whatever follows ']', so
        /// "[Name] DESC" gives Descending and "[Name]" gives Ascending. Unbracketed names: the
        /// direction is the last word, so "Name desc" gives Descending but a bare "Name" gives
        /// None. An empty sort gives None.
        /// </summary>
        public SortOrder SortDirection
        {
          get
          {
            string FirstSort = GetFirstSort();
            if (string.IsNullOrEmpty(FirstSort)) return SortOrder.None;
            int ColumnEnd = FirstSort.IndexOf(']');
            if (ColumnEnd == -1)
            {
              string[] Parts = FirstSort.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
              if (Parts.Length > 1) return GetSortDir(Parts[Parts.Length - 1]);
              return SortOrder.None;
            }
            return GetSortDir(FirstSort.Substring(ColumnEnd + 1).Trim());
          }
        }
        /// <summary>
        /// Case-insensitive; anything other than asc or desc, the empty string included, counts as
        /// Ascending.
        /// </summary>
        private SortOrder GetSortDir(string p)
        {
          switch (p.ToLower())
          {
            case "asc":
              return SortOrder.Ascending;
            case "desc":
              return SortOrder.Descending;
          }
          return SortOrder.Ascending;
        }

        /// <summary>
        /// Column of the first sort term, run through DataColumnParseResult.ExtDataColumnName: the
        /// text between the first character and ']' for bracketed terms, otherwise the first word.
        /// With no sort it is the parsed name of __SearchSort, the column GetFullDataSet carries
        /// over.
        /// </summary>
        public string FirstSortColumn
        {
          get
          {
            string FirstSort = GetFirstSort();
            if (string.IsNullOrEmpty(FirstSort))
              return new DataColumnParseResult("__SearchSort").ExtDataColumnName;
            int ColumnEnd = FirstSort.IndexOf(']');
            if (ColumnEnd == -1)
            {
              string[] Parts = FirstSort.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
              return new DataColumnParseResult(Parts[0]).ExtDataColumnName;
            }
            return new DataColumnParseResult(FirstSort.Substring(1, ColumnEnd - 1)).ExtDataColumnName;
          }
        }
        /// <summary>
        /// Caches the first term of SortString, split at ',' or ';' and trimmed, or an empty
        /// string; the cache lives as long as the instance.
        /// </summary>
        private string GetFirstSort()
        {
          if (_First == null)
          {
            if (!string.IsNullOrEmpty(Result.SortString))
              _First = Result.SortString.Split(new char[] { ',', ';' })[0].Trim();
            else
              _First = string.Empty;
          }
          return _First;
        }
        private string _First;

        public DataSet ResultSet
        {
          get { return Result.ResultSet; }
        }

        public RequestedAction Action
        {
          get { return Result.Action; }
        }

        public RequestedAction TriggerFinishing
        {
          get { return _TriggerFinishing; }
          set { _TriggerFinishing = value; }
        }
        private RequestedAction _TriggerFinishing;

        public int SubAction
        {
          get { return Result.ActionSubType; }
        }

        /// <summary>
        /// The as-cast yields null when the dialog's extra result is of another type.
        /// </summary>
        public ExtraControlResult ExtraControlResult
        {
          get { return Result.ExtraControlResult as ExtraControlResult; }
        }

        /// <summary>
        /// With UseFullSearch the result already holds full rows and is returned unchanged.
        /// Otherwise the result's int keys reload the rows from the owner's full search session:
        /// one row builds key = value, several build key IN (...). A RemoteCall on the result is
        /// tried first, and a null from it falls back to the local session. Returns null when there
        /// are no rows.
        /// </summary>
        public DataSet GetFullDataSet()
        {
          if (!HasResultSet) return null;
          if (Owner.UseFullSearch) return ResultSet;

          DataTable ResultTable = ResultSet.Tables[0];
          SqlConditionObject<bool> Condition;
          // A typed table for the result table's Namespace supplies the fully qualified primary
          // key field used in the condition.
          Type TableType = AnyTable.CreateTypedTable(ResultTable.Namespace);
          AnyTable TypedTable = (AnyTable)Activator.CreateInstance(TableType);
          FULLYQUALIFIEDFIELD<int> PrimaryKeyField = new FULLYQUALIFIEDFIELD<int>(TypedTable.FullyQualifiedPrimaryKey);
          DataColumn PrimaryKeyColumn = DbManager.EnsurePrimaryKey(ResultTable)[0];
          int RowCount = ResultTable.Rows.Count;
          if (RowCount == 1)
          {
            int Key = (int)ResultTable.Rows[0][PrimaryKeyColumn];
            Condition = new EQUAL<int>(PrimaryKeyField, new LITERAL<int>(Key));
          }
          else
          {
            SqlConditionObject<int>[] Keys = new SqlConditionObject<int>[RowCount];
            for (int i = 0; i < RowCount; i++)
              Keys[i] = new LITERAL<int>((int)ResultTable.Rows[i][PrimaryKeyColumn]);
            Condition = new IN<int>(PrimaryKeyField, new SqlConditionObjectArray<int>(Keys));
          }

          if (Result.RemoteCall != null)
          {
            DataSet RemoteData = Result.RemoteCall.GetDataSet(Owner.Owner._SearchDataSetConfig_Full.SearchSession, Condition);
            if (RemoteData != null) return RemoteData;
          }

          DataSet FullData = Owner.Owner._SearchDataSetConfig_Full.SearchSession.GetDataSet(Condition, (DbManager.DbCallbackMessage[])null);
          DataTable FullTable = FullData.Tables[0];
          // When the result has a __SearchSort column and the full data lacks one, both tables are
          // sorted by primary key and the values are copied row by row, but only if the row counts
          // match. Example: keys 7 and 3 carry sort values 1 and 2, so the full rows, sorted 3
          // then 7, receive 2 and 1.
          DataColumn SortColumn = ResultTable.Columns["__SearchSort"];
          if (SortColumn != null)
          {
            DataColumn FullSortColumn = FullTable.Columns["__SearchSort"];
            if (FullSortColumn == null)
            {
              DataRow[] ResultRows = ResultTable.Select(null, ResultTable.PrimaryKey[0].ColumnName);
              DataRow[] FullRows = FullTable.Select(null, FullTable.PrimaryKey[0].ColumnName);
              if (ResultRows.Length == FullRows.Length)
              {
                FullSortColumn = FullTable.Columns.Add("__SearchSort", typeof(int));
                for (int i = 0; i < ResultRows.Length; i++)
                  FullRows[i][FullSortColumn] = ResultRows[i][SortColumn];
              }
            }
          }
          return FullData;
        }
      }

      /// <summary>
      /// Arguments for the plugin ID requests. CreationID starts as the standard ID and handlers
      /// may replace it; NewOptions carries the settings' NewButtonSubTypes.
      /// </summary>
      public sealed class RequestPluginCreationIDEventArgs : SearchTrigger.SearchResultDataAvailableEventArgs
      {
        public RequestPluginCreationIDEventArgs(SearchTrigger Owner, string StandardCreationID, SearchResultInfos Result, string[] NewOptions)
          : base(Owner,Result)
        {
          _NewOptions = NewOptions;
          this.CreationID = StandardCreationID;
        }

        public string[] NewOptions
        {
          get { return _NewOptions; }
        }
        private string[] _NewOptions;
        
        [Description("Return the used CreationID here, or null or string.Empty to prevent execution of the requested Action.")]
        public string CreationID
        {
          get { return this._CreationID; }
          set { this._CreationID = value; }
        }
        private string _CreationID;
      }

      public delegate void RequestPluginCreationIDHandler(object sender, OKDataBaseSearch.SearchTrigger.RequestPluginCreationIDEventArgs e);
    }
    /// <summary>
    /// Adds the drop-down target as three linked properties. Setting either text box also sets
    /// DropDownControl, setting DropDownControl to a different control clears the text boxes, and
    /// IsDropDown is true whenever DropDownControl is set.
    /// </summary>
    [ToolboxItem(true), ToolboxBitmap(typeof(SearchTriggerCollection), "ToolboxBitmaps.Search.bmp")]
    public abstract class SearchTrigger_DropDownTextProvided : SearchTrigger
    {
      [Description("If set, DropDownSearch is used on the given TextBoxBase")]
      [Category("KIT.DropDown")]
      [DefaultValue(null)]
      public TextBoxBase DropDownTextBox
      {
        get { return this._DropDownTextBox; }
        // Clearing the text box also clears the Krypton box. When a Krypton box is set and the new
        // value is not its inner TextBox, the Krypton box is dropped, and in that case the anchor
        // control becomes the new value; without a Krypton box a non-null value becomes the
        // anchor.
        set
        {
          if (this._DropDownTextBox != null && value == null)
            this._DropDownKryptonTextBox = null;
          this._DropDownTextBox = value;
          if (this._DropDownKryptonTextBox != null)
          {
            if (!object.ReferenceEquals(this._DropDownKryptonTextBox.TextBox, value))
              this._DropDownKryptonTextBox = null;
            this._DropDownControl = value;
          }
          else if (value != null)
            this._DropDownControl = value;
        }
      }
      /// <summary>
      /// Written only when it does not come from a Krypton box, which is written instead.
      /// </summary>
      private bool ShouldSerializeDropDownTextBox()
      {
        return this._DropDownKryptonTextBox == null && this._DropDownTextBox != null;
      }
      private TextBoxBase _DropDownTextBox;
      
      [Category("KIT.DropDown")]
      [Description("If set, DropDownSearch is used on the given TextBoxBase")]
      [DefaultValue(null)]
      public KryptonTextBox DropDownKryptonTextBox
      {
        get { return this._DropDownKryptonTextBox; }
        // A Krypton box makes its inner TextBox the text box and the Krypton box itself the anchor
        // control; null leaves both unchanged.
        set
        {
          this._DropDownKryptonTextBox = value;
          if (value != null)
          {
            this._DropDownTextBox = value.TextBox;
            this._DropDownControl = value;
          }
        }
      }
      private KryptonTextBox _DropDownKryptonTextBox;

      [Description("If set, DropDownSearch is used on the given Control")]
      [Category("KIT.DropDown")]
      [DefaultValue(null)]
      public Control DropDownControl
      {
        get { return this._DropDownControl; }
        // Clearing the control clears both text boxes. A new control that is neither of the text
        // boxes drops them.
        set
        {
          if (this._DropDownControl != null && value == null)
          {
            this._DropDownKryptonTextBox = null;
            this._DropDownTextBox = null;
          }
          this._DropDownControl = value;
          if (value != null)
          {
            if (!object.ReferenceEquals(value, this._DropDownKryptonTextBox))
              this._DropDownKryptonTextBox = null;
            if (!object.ReferenceEquals(value, this._DropDownTextBox))
              this._DropDownTextBox = null;
          }
        }
      }
      /// <summary>
      /// Written only when neither text box property already implies it.
      /// </summary>
      private bool ShouldSerializeDropDownControl()
      {
        return this._DropDownControl != null && this._DropDownTextBox == null && this._DropDownKryptonTextBox == null;
      }
      private Control _DropDownControl;
      
      [Category("KIT.DropDown")]
      public override bool IsDropDown
      {
        get { return this._DropDownControl != null; }
      }
    }
    /// <summary>
    /// Starts a search on the Click event of ClickTrigger.
    /// </summary>
    [ToolboxItem(true), ToolboxBitmap(typeof(SearchTriggerCollection), "ToolboxBitmaps.Search.bmp")]
    public sealed class SearchTrigger_Click : SearchTrigger_DropDownTextProvided
    {
      [DefaultValue(null)]
      [Browsable(true), Category("KIT.Trigger")]
      public Control ClickTrigger
      {
        get { return _ClickTrigger; }
        set { _ClickTrigger = value; }
      }
      private Control _ClickTrigger;
      
      /// <summary>
      /// Detaches first, so calling Connect repeatedly leaves exactly one handler on the control.
      /// </summary>
      internal override void Connect()
      {
        this.Disconnect();
        if (ClickTrigger != null)
        {
          ClickTrigger.Click += HandleSearchRequest;
        }

      }
      internal override void Disconnect()
      {
        if (ClickTrigger != null)
        {
          ClickTrigger.Click -= HandleSearchRequest;
        }
      }
      
    }
    /// <summary>
    /// Same as the click trigger, but subscribes to the Execute event of the OKCommand.
    /// </summary>
    [ToolboxItem(true), ToolboxBitmap(typeof(SearchTriggerCollection), "ToolboxBitmaps.Search.bmp")]
    public sealed class SearchTrigger_Command : SearchTrigger_DropDownTextProvided
    {
      [DefaultValue(null)]
      [Browsable(true),Category("KIT.Trigger")]
      public OKCommand TriggerCommand
      {
        get { return this._TriggerCommand; }
        set { this._TriggerCommand = value; }
      }
      private OKCommand _TriggerCommand;


      internal override void Connect()
      {
        this.Disconnect();
        if (this.TriggerCommand != null)
          this.TriggerCommand.Execute += this.HandleSearchRequest;
      }

      internal override void Disconnect()
      {
        if (this.TriggerCommand != null)
          this.TriggerCommand.Execute -= this.HandleSearchRequest;
      }
    }
    /// <summary>
    /// Trigger for one column of an OKGrid, always in drop-down mode over the cell's editing
    /// control. Connect hooks EditingControlShowing, Leave and Enter. When the editing control for
    /// TriggerColumnName appears, SpecialColumnDropDownBehavior hooks validation, end of edit and
    /// Escape until CellEndEdit runs the cleanup. Subclasses decide when the search starts and how
    /// editing ends in DGVTriggerFinish.
    /// </summary>
    [ToolboxItem(true), ToolboxBitmap(typeof(SearchTriggerCollection), "ToolboxBitmaps.Search.bmp")]
    public abstract class SearchTrigger_DGVColumn : SearchTrigger, IColumnSearchTrigger
    {
      [Browsable(true), Category("KIT.Trigger"), DefaultValue(null)]
      public string TriggerColumnName
      {
        get { return _TriggerColumnName; }
        set { _TriggerColumnName = value; }
      }
      private string _TriggerColumnName;
      
      [Browsable(true), Category("KIT.Trigger"), DefaultValue(null)]
      public OKGrid ColumnOwner
      {
        get { return _ColumnOwner; }
        set { _ColumnOwner = value; }
      }
      private OKGrid _ColumnOwner;

      public override bool IsDropDown
      {
        get { return true; }
      }
      
      /// <summary>
      /// Wraps the arguments so handlers can set TriggerFinishingNavigation, and DGVTriggerFinish
      /// then acts on what the handlers chose.
      /// </summary>
      protected override void OnSearchResultDataAvailable(SearchResultDataAvailableEventArgs args)
      {
        OKDataBaseSearch.SearchTrigger_DGVColumn.DGVSearchResultDataAvailableEventArgs DGVArgs =
          new OKDataBaseSearch.SearchTrigger_DGVColumn.DGVSearchResultDataAvailableEventArgs(args);
        base.OnSearchResultDataAvailable(DGVArgs);
        this.DGVTriggerFinish(DGVArgs);
      }
      
      protected virtual void DGVTriggerFinish(OKDataBaseSearch.SearchTrigger_DGVColumn.DGVSearchResultDataAvailableEventArgs args)
      {
      }
      /// <summary>
      /// Resolves TriggerColumnName to a column of the DataTable behind the grid's BindingSource
      /// and compares its name with the current grid column's DataPropertyName; only a match
      /// installs the drop-down behavior.
      /// </summary>
      private void DGVArtikel_EditingControlShowing(object sender, DataGridViewEditingControlShowingEventArgs e)
      {

        Point Cell = ((DataGridView)ColumnOwner).CurrentCellAddress;
        DataGridViewColumn dgvCol = ((DataGridView)ColumnOwner).Columns[Cell.X];

        DataTable DT = DataTableInBindingSourceTools.GetAttachedDataTable(
          (BindingSource)((OKGrid)sender).DataSource);

        DataColumn dtCol = DataColumnParser.FindColumn(this.TriggerColumnName, DT);

        if (dtCol != null &&
            string.Equals(
              dtCol.ColumnName,
              dgvCol.DataPropertyName)
          )
        {
          if (Loader.PublicTrace.TraceVerbose) System.Diagnostics.Trace.WriteLine(string.Format("EditingControlShowing: {0}", dgvCol.HeaderText), "OKDataBaseSearch");
          this.SpecialColumnDropDownBehavior(e);
        }
      }
      /// <summary>
      /// Stores the editing control, tags it with SearchColumn and subscribes the grid handlers
      /// that stay in place until CellEndEdit; the new-row leave flag is reset for this edit.
      /// </summary>
      protected virtual void SpecialColumnDropDownBehavior(DataGridViewEditingControlShowingEventArgs e)
      {
        if (Loader.PublicTrace.TraceVerbose) System.Diagnostics.Trace.WriteLine("SpecialColumnDropDownBehavior - base impl", "OKDataBaseSearch");
        e.Control.Tag = this.SearchColumn;
        ArtikelSearch_EditingControl = e.Control;
        this.ColumnOwner.CellValidating += new DataGridViewCellValidatingEventHandler(DGVArtikel_CellValidating);
        this.ColumnOwner.CellEndEdit += new DataGridViewCellEventHandler(DGVArtikel_CellEndEdit);
        this.ColumnOwner.DGVKey_Escape += new System.ComponentModel.HandledEventHandler(DGV_Escape);
        this._DGV_LeavingCellInNewRow = false;
      }

      public IDataGridViewEditingControl EditingControl
      {
        get { return this.ArtikelSearch_EditingControl as IDataGridViewEditingControl; }
      }
      /// <summary>
      /// Ends the per-edit hookup.
      /// </summary>
      private void DGVArtikel_CellEndEdit(object sender, DataGridViewCellEventArgs e)
      {
        if (Loader.PublicTrace.TraceVerbose) System.Diagnostics.Trace.WriteLine("CellEndEdit -> CleanupSpecialColumnDropDownBehavior", "OKDataBaseSearch");
        this.CleanupSpecialColumnDropDownBehavior();
      }
      /// <summary>
      /// Stops the timer if it was created. Removing handlers with new delegate instances works
      /// because delegates compare equal by target and method.
      /// </summary>
      protected virtual void CleanupSpecialColumnDropDownBehavior()
      {
        if (_ArtikelSearch_Timer != null)
          _ArtikelSearch_Timer.Enabled = false;
        ArtikelSearch_EditingControl = null;
        this.ColumnOwner.CellEndEdit -= new DataGridViewCellEventHandler(DGVArtikel_CellEndEdit);
        this.ColumnOwner.CellValidating -= new DataGridViewCellValidatingEventHandler(DGVArtikel_CellValidating);
        this.ColumnOwner.DGVKey_Escape -= new System.ComponentModel.HandledEventHandler(DGV_Escape);
      }
      /// <summary>
      /// Editing control of the current edit of this column, or null outside of it; EditingControl
      /// and TryTriggerSearch depend on it.
      /// </summary>
      protected System.Windows.Forms.Control ArtikelSearch_EditingControl;

      /// <summary>
      /// Created on first access with a 300 ms interval and disabled. The Tick handler runs one
      /// search for the source stored in Tag.
      /// </summary>
      private System.Windows.Forms.Timer ArtikelSearch_Timer
      {
        get
        {
          if (_ArtikelSearch_Timer == null)
          {
            _ArtikelSearch_Timer = new System.Windows.Forms.Timer();
            _ArtikelSearch_Timer.Interval = 300;
            _ArtikelSearch_Timer.Enabled = false;
            _ArtikelSearch_Timer.Tick += new System.EventHandler(_ArtikelSearch_Timer_Tick);
          }
          return _ArtikelSearch_Timer;
        }
      }
      private System.Windows.Forms.Timer _ArtikelSearch_Timer;

      /// <summary>
      /// Stops the timer and clears Tag before searching, so one stored source gives one search; a
      /// null Tag does nothing.
      /// </summary>
      private void _ArtikelSearch_Timer_Tick(object sender, System.EventArgs e)
      {
        this.AllowTimer = false; //avoid further timer-calls
        ArtikelSearch_Timer.Enabled = false;
        object Source = ArtikelSearch_Timer.Tag;
        if (Source == null) return;
        ArtikelSearch_Timer.Tag = null;
        HandleSearchRequest(Source, EventArgs.Empty);
      }
      protected bool AllowTimer = false;
      
      /// <summary>
      /// True from a press of the Back|Space|Alt combination until the posted search starts. While
      /// it is true, further key requests are ignored and cell validation is cancelled.
      /// </summary>
      bool NavigatingSearchCall;
      /// <summary>
      /// Marks the current cell dirty before the search, so the grid treats the cell as changed
      /// while the drop-down is open.
      /// </summary>
      protected override void HandleSearchRequestImp(object sender, EventArgs eventArgs)
      {
        if (Loader.PublicTrace.TraceVerbose) System.Diagnostics.Trace.WriteLine("DGV-HandleSearchRequestImp", "OKDataBaseSearch");
        NavigatingSearchCall = false;
        ColumnOwner.NotifyCurrentCellDirty(true);
        base.HandleSearchRequestImp(sender, eventArgs);
      }
      
      /// <summary>
      /// Two key combinations start a search: Ctrl+F, and the Back|Space|Alt value. Keys values
      /// combine bitwise, so KeyData is compared against each whole combination.
      /// </summary>
      protected void Control_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
      {
        if (NavigatingSearchCall) return;
        if (e.KeyData == (System.Windows.Forms.Keys.F | System.Windows.Forms.Keys.Control)
          || e.KeyData == (System.Windows.Forms.Keys.Back | System.Windows.Forms.Keys.Space | System.Windows.Forms.Keys.Alt))
        {
          if (Loader.PublicTrace.TraceVerbose) System.Diagnostics.Trace.WriteLine("DGV-PreviewKeyDown (c-F/a-Dwn)", "OKDataBaseSearch");
          if (e.KeyData == (System.Windows.Forms.Keys.Back | System.Windows.Forms.Keys.Space | System.Windows.Forms.Keys.Alt))
            NavigatingSearchCall = true;
          HandleSearchRequest(sender, EventArgs.Empty);
          this.AllowTimer = false;
        }
      }

      /// <summary>
      /// Escape during a search in an unchanged editing cell marks the cell dirty, so the grid
      /// still treats the edit as changed.
      /// </summary>
      protected void DGV_Escape(object sender, System.ComponentModel.HandledEventArgs e)
      {
        if (Searching && ((DataGridView)ColumnOwner).IsCurrentCellInEditMode && !((DataGridView)ColumnOwner).IsCurrentCellDirty)
          ((DataGridView)ColumnOwner).NotifyCurrentCellDirty(true);
      }
      
      /// <summary>
      /// Swallows the same two combinations so the editing control does not act on them as well;
      /// PreviewKeyDown has already posted the search.
      /// </summary>
      protected void Control_KeyDown(object sender, KeyEventArgs e)
      {
        if (e.KeyData == (System.Windows.Forms.Keys.F | System.Windows.Forms.Keys.Control)
          || e.KeyData == (System.Windows.Forms.Keys.Back | System.Windows.Forms.Keys.Space | System.Windows.Forms.Keys.Alt))
        {
          if (Loader.PublicTrace.TraceVerbose) System.Diagnostics.Trace.WriteLine("DGV-KeyDown (c-F/a-Dwn)", "OKDataBaseSearch");
          e.Handled = true;
          e.SuppressKeyPress = true;
        }
      }
      
      /// <summary>
      /// While a search is open or a key search is pending, validation is cancelled and the cell
      /// stays in edit mode. The first validation outside that state unsubscribes this handler, so
      /// later validations in the same edit pass through.
      /// </summary>
      protected virtual void DGVArtikel_CellValidating(object sender, DataGridViewCellValidatingEventArgs e)
      {
        if (this.Owner.Searching || NavigatingSearchCall)
        {
          //avoid second search-call during UpdateSource
          if (Loader.PublicTrace.TraceVerbose) System.Diagnostics.Trace.WriteLine("DGV-CellValidating Cancel (c-F/a-Dwn)", "OKDataBaseSearch");
          e.Cancel = true;
          return;
        }
        //Unregister second call
        if (Loader.PublicTrace.TraceVerbose) System.Diagnostics.Trace.WriteLine("DGV-CellValidating Success (c-F/a-Dwn)", "OKDataBaseSearch");
        this.ColumnOwner.CellValidating -= new DataGridViewCellValidatingEventHandler(DGVArtikel_CellValidating);
      }
      
      /// <summary>
      /// Records whether focus left the grid while the current cell was in the new row;
      /// GetInsertParams relies on it to decide on an insert. Enter clears it.
      /// </summary>
      private void DGVArtikel_Leave(object sender, System.EventArgs e)
      {
        if (Loader.PublicTrace.TraceVerbose) System.Diagnostics.Trace.WriteLine(
                  string.Format("DGVArtikel.Leave({1}) Focus={0}",
                    ((Control)ColumnOwner).Focused,
                    ((DataGridView)ColumnOwner).CurrentCellAddress.X > -1 ? ((DataGridView)ColumnOwner).Columns[((DataGridView)ColumnOwner).CurrentCellAddress.X].HeaderText : "-"),
                  "OKDataBaseSearch");
        this._DGV_LeavingCellInNewRow = ((DataGridView)ColumnOwner).NewRowIndex == ((DataGridView)ColumnOwner).CurrentCellAddress.Y;
      }
      private void DGVArtikel_Enter(object sender, System.EventArgs e)
      {
        this._DGV_LeavingCellInNewRow = false;
      }
      
      private bool _DGV_LeavingCellInNewRow
      {
        get { return this.__DGV_LeavingCellInNewRow; }
        set { this.__DGV_LeavingCellInNewRow = value; }
      }
      private bool __DGV_LeavingCellInNewRow = false;
      [Browsable(false)]
      public bool DGV_LeavingCellInNewRow
      {
        get { return _DGV_LeavingCellInNewRow; }
      }
      
      /// <summary>
      /// Does nothing without ColumnOwner; otherwise detaches first, so repeated calls leave one
      /// handler per event.
      /// </summary>
      internal override void Connect()
      {
        if (ColumnOwner == null) return;
        this.Disconnect();

        this.ColumnOwner.EditingControlShowing += new DataGridViewEditingControlShowingEventHandler(DGVArtikel_EditingControlShowing);
        this.ColumnOwner.Leave += new System.EventHandler(DGVArtikel_Leave);
        this.ColumnOwner.Enter += new System.EventHandler(DGVArtikel_Enter);
      }
      internal override void Disconnect()
      {
        if (ColumnOwner == null) return;
        this.ColumnOwner.EditingControlShowing -= new DataGridViewEditingControlShowingEventHandler(DGVArtikel_EditingControlShowing);
        this.ColumnOwner.Leave -= new System.EventHandler(DGVArtikel_Leave);
        this.ColumnOwner.Enter -= new System.EventHandler(DGVArtikel_Enter);
        // Disconnecting also resets the new-row leave flag.
        this._DGV_LeavingCellInNewRow = false;
      }

      /// <summary>
      /// Returns whether a new row must be inserted into TargetTable and at which index. The
      /// current row index is used unless focus left from the new row and the view row there is not
      /// new, which forces an insert. CancelEdit discards a dirty edit; otherwise the edit is
      /// committed. Example: an index of -1 with 5 rows in the DataSource gives an insert at 5.
      /// </summary>
      public bool GetInsertParams(bool EndSearch, bool CancelEdit, out int InsertIndex, out DataTable TargetTable)
      {
        if (Loader.PublicTrace.TraceVerbose) System.Diagnostics.Trace.WriteLine(
          string.Format("GetInsertParams(EndSearch{0},CancelEdit{1})", EndSearch, CancelEdit),
          "OKDataBaseSearch");
        InsertIndex = ((DataGridView)ColumnOwner).CurrentCellAddress.Y;
        if (DGV_LeavingCellInNewRow
          && !DataTableInBindingSourceTools.GetAttachedDataView((BindingSource)ColumnOwner.DataSource)[InsertIndex].IsNew
          )
        {
          //Insert notwendig, da -1 im Artikelfeld bei new Row gesetzt wurde (-1 durch LostFocus von ValueSelector)
          //kein weiterer Dateneindeintrag stattgefunden
          //kein InsertIndex bestimmbar
          InsertIndex = -1;
        }
        // Clears Searching only when EndSearch is true; otherwise the flag is left as it is.
        this.Owner.Searching &= !EndSearch; //falls DGVArtikel_CellValidating nicht (mehr) feuert, entsperren des Suchens
        if (CancelEdit)
        {
          if (((DataGridView)ColumnOwner).IsCurrentCellDirty) ((DataGridView)ColumnOwner).CancelEdit();
        }
        else ((DataGridView)ColumnOwner).EndEdit();

        bool InsertNeeded = InsertIndex < 0;
        if (InsertNeeded) InsertIndex = ColumnOwner.DataSource.Count;
        // An index past the DataSource count that equals the grid's NewRowIndex also needs an
        // insert.
        InsertNeeded |= InsertIndex > ColumnOwner.DataSource.Count && InsertIndex == ((DataGridView)ColumnOwner).NewRowIndex; //automatisch im Grid erzeugter unassigned NewRow

        TargetTable = DataTableInBindingSourceTools.GetAttachedDataTable((BindingSource)ColumnOwner.DataSource);
        return InsertNeeded;
      }

      public bool Searching { get { return this.Owner.Searching; } }

      /// <summary>
      /// Returns false without searching when no editing control of this column is active or a
      /// search is already running. Otherwise it posts a search for the editing control and returns
      /// true; the search itself runs later.
      /// </summary>
      public bool TryTriggerSearch()
      {
        if (this.EditingControl == null) return false;
        if (this.Searching) return false;
        this.HandleSearchRequest(this.EditingControl, EventArgs.Empty);
        return true;
      }

      /// <summary>
      /// Adds a navigation choice that handlers set and DGVTriggerFinish carries out; it starts at
      /// the enum's default value.
      /// </summary>
      public class DGVSearchResultDataAvailableEventArgs : SearchTrigger.SearchResultDataAvailableEventArgs
      {
        public DGVSearchResultDataAvailableEventArgs(OKDataBaseSearch.SearchTrigger.SearchResultDataAvailableEventArgs e) : base(e) { }
        
        public OKGridBase.CellNav_StandardAction TriggerFinishingNavigation
        {
          get { return _TriggerFinishingNavigation; }
          set { _TriggerFinishingNavigation = value; }
        }
        private OKGridBase.CellNav_StandardAction _TriggerFinishingNavigation;
      }
    }
    /// <summary>
    /// Searches only on the two key combinations, so plain typing in the cell starts nothing. When
    /// the dialog ends with Select or Search, it navigates only if no search is running and the
    /// cell has left edit mode. Any other action discards a dirty edit, or navigates when the edit
    /// is clean.
    /// </summary>
    [ToolboxItem(true), ToolboxBitmap(typeof(SearchTriggerCollection), "ToolboxBitmaps.Search.bmp")]
    public sealed class SearchTrigger_DGVColumnOptional : SearchTrigger_DGVColumn
    {
      protected override void SpecialColumnDropDownBehavior(DataGridViewEditingControlShowingEventArgs e)
      {
        base.SpecialColumnDropDownBehavior(e);
        e.Control.PreviewKeyDown += new PreviewKeyDownEventHandler(Control_PreviewKeyDown);
        e.Control.KeyDown += new KeyEventHandler(Control_KeyDown);
      }

      /// <summary>
      /// Unhooks the key handlers from the stored editing control before the base sets it to null.
      /// </summary>
      protected override void CleanupSpecialColumnDropDownBehavior()
      {
        this.ArtikelSearch_EditingControl.PreviewKeyDown -= new PreviewKeyDownEventHandler(Control_PreviewKeyDown);
        this.ArtikelSearch_EditingControl.KeyDown -= new KeyEventHandler(Control_KeyDown);
        base.CleanupSpecialColumnDropDownBehavior();
      }
      
      protected override void DGVTriggerFinish(OKDataBaseSearch.SearchTrigger_DGVColumn.DGVSearchResultDataAvailableEventArgs args)
      {
        switch (args.TriggerFinishing)
        {
          case RequestedAction.Select:
          case RequestedAction.Search:
            if (!this.Owner.Searching && !ColumnOwner.IsCurrentCellInEditMode
              && args.TriggerFinishingNavigation != OKGridBase.CellNav_StandardAction.None)
            {
              this.ColumnOwner.Navigate(args.TriggerFinishingNavigation);
            }
            break;
          default:
            if (ColumnOwner.IsCurrentCellInEditMode && ColumnOwner.IsCurrentCellDirty) ColumnOwner.CancelEdit();
            else if (args.TriggerFinishingNavigation != OKGridBase.CellNav_StandardAction.None)
              this.ColumnOwner.Navigate(args.TriggerFinishingNavigation);
            break;
        }

      }
    }
    /// <summary>
    /// The drop-down opens as soon as the cell's editor appears when the global
    /// AutoSearchOnTextboxEnter setting is on or the search type is Modeless, and on the key
    /// combinations otherwise. Leaving a changed cell without any search forces a search with
    /// AutoOkWithOneResult turned on; the old AutoOk and InitWithFullSet values are restored
    /// afterwards.
    /// </summary>
    [ToolboxItem(true), ToolboxBitmap(typeof(SearchTriggerCollection), "ToolboxBitmaps.Search.bmp")]
    public sealed class SearchTrigger_DGVColumnSearchOnly : SearchTrigger_DGVColumn
    {
      protected override void SpecialColumnDropDownBehavior(DataGridViewEditingControlShowingEventArgs e)
      {
        base.SpecialColumnDropDownBehavior(e);
        // The stored setting value is cast to bool, so it must be a bool.
        if ((bool)SettingsManager.GetSetting(SettingsManager.GlobalSetting.AutoSearchOnTextboxEnter)
          || Owner.Settings.SearchType == SearchSettings.Behavior.Modeless)
        {
          //no need to wait for keyDown
          HandleSearchRequest(e.Control, EventArgs.Empty);
        }
        else
        {
          //wait for keyDown <- don't know why, but i.e. f4 not remoted in dgv.control ...
          e.Control.PreviewKeyDown += new PreviewKeyDownEventHandler(Control_PreviewKeyDown);
          e.Control.KeyDown += new KeyEventHandler(Control_KeyDown);
        }
      }

      /// <summary>
      /// Also resets SearchCalled and restores AutoOkWithOneResult if CellValidating forced it on.
      /// </summary>
      protected override void CleanupSpecialColumnDropDownBehavior()
      {
        this.ArtikelSearch_EditingControl.PreviewKeyDown -= new PreviewKeyDownEventHandler(Control_PreviewKeyDown);
        this.ArtikelSearch_EditingControl.KeyDown -= new KeyEventHandler(Control_KeyDown);
        SearchCalled = false;
        if (SetAutoOk)
        {
          SetAutoOk = false;
          this.AutoOkWithOneResult = OldAutoOk;
        }
        base.CleanupSpecialColumnDropDownBehavior();
      }
      
      /// <summary>
      /// True once a search has been requested during the current edit; until then, a dirty cell
      /// triggers the forced search in CellValidating.
      /// </summary>
      bool SearchCalled;
      protected override void HandleSearchRequestImp(object sender, EventArgs eventArgs)
      {
        SearchCalled = true;
        base.HandleSearchRequestImp(sender, eventArgs);
      }
      
      /// <summary>
      /// For the forced search, the dialog does not start with the full set, and the trigger's own
      /// InitialPrimaryKey is set to -1. OnAfterSearchCall restores InitWithFullSet.
      /// </summary>
      protected override SearchResultInfos CallCommonSearchHandling(TextBoxBase DropDownSearchBox, string SearchText, string SelectedColumn)
      {
        if (SetAutoOk)
        {
          OldInit = this.Owner.Settings.InitWithFullSet;
          this.Owner.Settings.InitWithFullSet = false;
          this.InitialPrimaryKey = -1;
        }
        return base.CallCommonSearchHandling(DropDownSearchBox, SearchText, SelectedColumn);
      }
      bool OldInit;

      protected override void OnAfterSearchCall()
      {
        if (SetAutoOk)
        {
          this.Owner.Settings.InitWithFullSet = OldInit;
        }
        base.OnAfterSearchCall();
      }
      
      bool SetAutoOk;
      bool OldAutoOk;
      /// <summary>
      /// A changed cell left before any search: validation is cancelled so the cell stays in edit,
      /// AutoOkWithOneResult is forced on with its old value saved only once, and a search is
      /// posted for the typed text. Example: the user types and presses Tab; the search runs, and
      /// with exactly one hit the dialog closes as if selected with OK.
      /// </summary>
      protected override void DGVArtikel_CellValidating(object sender, DataGridViewCellValidatingEventArgs e)
      {
        if (!this.SearchCalled && this.EditingControl.EditingControlDataGridView.IsCurrentCellDirty)
        {
          e.Cancel = true;
          if (!this.SetAutoOk)
          {
            this.SetAutoOk = true;
            this.OldAutoOk = this.AutoOkWithOneResult;
          }
          this.AutoOkWithOneResult = true;
          this.HandleSearchRequest(this.EditingControl, e);
          return;
        }
        base.DGVArtikel_CellValidating(sender,e);
      }
      
      /// <summary>
      /// Clears Searching itself. Select and Search commit the edit; other actions discard a dirty
      /// edit, ending edit mode if CancelEdit left it on, or commit a clean one. A requested
      /// navigation follows in both cases.
      /// </summary>
      protected override void DGVTriggerFinish(OKDataBaseSearch.SearchTrigger_DGVColumn.DGVSearchResultDataAvailableEventArgs args)
      {
        switch (args.TriggerFinishing)
        {
          case RequestedAction.Select:
          case RequestedAction.Search:
            if (this.Owner.Searching) this.Owner.Searching = false;
            if (ColumnOwner.IsCurrentCellInEditMode) ColumnOwner.EndEdit();
            if (args.TriggerFinishingNavigation != OKGridBase.CellNav_StandardAction.None)
            {
              this.ColumnOwner.Navigate(args.TriggerFinishingNavigation);
            }
            break;
          default:
            if (this.Owner.Searching) this.Owner.Searching = false;
            if (ColumnOwner.IsCurrentCellInEditMode)
            {
              if (ColumnOwner.IsCurrentCellDirty)
              {
                ColumnOwner.CancelEdit();
                if (ColumnOwner.IsCurrentCellInEditMode) ColumnOwner.EndEdit();
              }
              else ColumnOwner.EndEdit();
            }
            if (args.TriggerFinishingNavigation != OKGridBase.CellNav_StandardAction.None)
              this.ColumnOwner.Navigate(args.TriggerFinishingNavigation);
            break;
        }
      }
    }
    /// <summary>
    /// Opens the search every time the column's cell starts editing, and remembers a click on
    /// another cell during the search so the click can take effect once the drop-down closes.
    /// </summary>
    [ToolboxItem(true), ToolboxBitmap(typeof(SearchTriggerCollection), "ToolboxBitmaps.Search.bmp")]
    public sealed class SearchTrigger_DGVColumnAlwaysLookup : SearchTrigger_DGVColumn
    {
      protected override void SpecialColumnDropDownBehavior(DataGridViewEditingControlShowingEventArgs e)
      {
        ColumnOwner.CurrentCell.Value = ColumnOwner.CurrentCell.Value;

        base.SpecialColumnDropDownBehavior(e);
        // Removing before adding keeps a single MouseDown handler across repeated edits.
        this.ColumnOwner.MouseDown -= ColumnOwner_MouseDown;
        this.ColumnOwner.MouseDown += ColumnOwner_MouseDown;
        //no need to wait for keyDown
        HandleSearchRequest(e.Control, EventArgs.Empty);
      }

      protected override void DGVTriggerFinish(OKDataBaseSearch.SearchTrigger_DGVColumn.DGVSearchResultDataAvailableEventArgs args)
      {
        switch (args.TriggerFinishing)
        {
          case RequestedAction.Select:
          case RequestedAction.Search:
            if (this.Owner.Searching) this.Owner.Searching = false;
            if (args.TriggerFinishingNavigation != OKGridBase.CellNav_StandardAction.None)
            {
              if (ColumnOwner.IsCurrentCellInEditMode) ColumnOwner.EndEdit();
              this.ColumnOwner.Navigate(args.TriggerFinishingNavigation);
            }
            // Closed with Tab: the Tab's move, which the grid refused while the search ran, is
            // made now.
            else if (!ColumnOwner.CellNavigation_RepeatTab())
            {
              // The caret is moved to the end of the text; the TextBoxBase is taken from a plain,
              // Krypton or Krypton rich text editing control.
              if (ColumnOwner.IsCurrentCellInEditMode)
              {
                TextBoxBase TB = null;
                if (this.ColumnOwner.EditingControl is TextBoxBase)
                  TB = (TextBoxBase)this.ColumnOwner.EditingControl;
                else if (this.ColumnOwner.EditingControl is KryptonTextBox)
                  TB = ((KryptonTextBox)this.ColumnOwner.EditingControl).TextBox;
                else if (this.ColumnOwner.EditingControl is KryptonRichTextBox)
                  TB = ((KryptonRichTextBox)this.ColumnOwner.EditingControl).RichTextBox;
                if (TB != null)
                  TB.SelectionStart = TB.TextLength;
              }
            }
            break;
          default:
            if (this.Owner.Searching) this.Owner.Searching = false;
            // A click into another cell closed the drop-down: the typed text is kept and the
            // clicked cell taken, as in the grid's other cells.
            if (ClickedCell != null && ColumnOwner.IsCurrentCellInEditMode)
              ColumnOwner.CurrentCell = ClickedCell;
            else if (ColumnOwner.IsCurrentCellInEditMode)
            {
              if (ColumnOwner.IsCurrentCellDirty)
              {
                ColumnOwner.CancelEdit();
                if (ColumnOwner.IsCurrentCellInEditMode) ColumnOwner.EndEdit();
              }
              else ColumnOwner.EndEdit();
            }
            if (args.TriggerFinishingNavigation != OKGridBase.CellNav_StandardAction.None)
              this.ColumnOwner.Navigate(args.TriggerFinishingNavigation);
            break;
        }
        // Reset after every finish, so a click during one search has no effect on the next.
        ClickedCell = null;
      }

      /// <summary>
      /// Another cell clicked while the search runs (the grid keeps its cell until the search has
      /// ended), or null.
      /// </summary>
      private DataGridViewCell ClickedCell;

      /// <summary>
      /// Hit-tests the click and records the cell only while a search runs and only if it differs
      /// from the current cell; otherwise null. Example: the current cell is column 2, row 5, and a
      /// click on column 3, row 5 during a search stores that cell.
      /// </summary>
      private void ColumnOwner_MouseDown(object sender, MouseEventArgs e)
      {
        DataGridView.HitTestInfo hit = ColumnOwner.HitTest(e.X, e.Y);
        ClickedCell = this.Searching && hit.Type == DataGridViewHitTestType.Cell && (hit.ColumnIndex != ColumnOwner.CurrentCellAddress.X
          || hit.RowIndex != ColumnOwner.CurrentCellAddress.Y) ? ColumnOwner[hit.ColumnIndex, hit.RowIndex] : null;
      }
    }
  }
}
