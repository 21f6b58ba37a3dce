/*
 * Serves the filtered master-detail window's data side. It answers the FilteredDataSetManager's
 * requests for data sets, page infos and finishing init. It also saves and restores view state as
 * mementos in the database configuration, and reacts to filter changes. DataSetRequest loads one
 * data set per key and registers that key's FinishInit and GetPages delegates in
 * DataSetKey2DataSetLoaderInfoDelegate, so it must run for a key before RequestPageInfo or
 * FinishInit can find it. FinishInit gathers exceptions into one list that FinishInitErrorHandler
 * reports. Memento reads and background writes or resets of one configuration path are serialized
 * by a shared lock object per path.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using IxvoTia.OfficeKit.Krypton.Navigator;
using IxvoTia.OfficeKit.Memento;
using System.Data;
using IxvoTia.OfficeKit.Data.Conditions;
using IxvoTia.OfficeKit.DataBase.DataTableTyping;
using IxvoTia.OfficeKit.Data.Conditions.Compare;
using IxvoTia.OfficeKit.Data.Conditions.Objects;
using System.Reflection;
using System.Xml.Serialization;
using IxvoTia.OfficeKit.Plugin;
using IxvoTia.Wo5.GUITools;
using IxvoTia.Wo5.GUIBase.Helpers;
using IxvoTia.Wo5.Constants;
using IxvoTia.Wo5.GUIBase.Properties;
using System.Drawing;
using IxvoTia.OfficeKit.Logon;
using IxvoTia.OfficeKit.Helpers;
using IxvoTia.OfficeKit.ErrorHandling;
using IxvoTia.OfficeKit.Data;

namespace IxvoTia.OfficeKit.GUIBase.BaseForms
{
  public partial class Wo5MasterDetailFiltered : Wo5MasterDetailWindow, IMementoOwner
  {
    #region Data

    /// <summary>
    /// Page and tab condition description returned by the GetPages delegates, with a free Tag
    /// object that callers can attach data to.
    /// </summary>
    protected class PageInfo:FilteredDataSetManager.PageTabConditionInit
    {
      public object Tag;
      public PageInfo()
      {
      }
      public PageInfo(string Page, string DataSetKey, string TabCondition)
        : base(Page, DataSetKey, TabCondition)
      {
      }
    }


    /// <summary>
    /// Waits for configuration data if background init is still running, then loads the data set
    /// for e.Key unless it is on demand and init is not finished. In either case it registers the
    /// key's finishing and page delegates.
    /// </summary>
    private void filteredDataSetManager1_DataSetRequest(object sender, FilteredDataSetManager.DataSetRequestEventArgs e)
    {
      // Data ist Nothing da Erklärung siehe FilteredDataSetManager.DataSetRequestEventArgs
      DataSet Data = e.Data;
      // With no feedback in the event, the status bar is used instead, and only then does the
      // finally block call Finished on it.
      OperationThread.IOperationFeedback Feedback = e.Feedback == null ? this.Wo5StatusBarMain : e.Feedback;
      try
      {
        string DataSetKey = e.Key;

        // Saved because the waiting loop below overwrites the progress value; it is put back
        // afterwards.
        int CachedProgess=Feedback.PromilleMainProcess;
        // Ready at once when no background init is running or there is no wait handle to wait on.
        bool ConfigDataReady = !_BackgroundInit || Wo5MasterDetailFiltered_Created == null;
        if (!ConfigDataReady)
        {
          const int MAXSEC = 30;
          // Each check waits 500 ms; i runs from 0 to 30, so at most 31 checks (about 15.5 s)
          // before the loop gives up. The last check passes exitContext true.
          for (int i = 0; !(ConfigDataReady = Wo5MasterDetailFiltered_Created == null || Wo5MasterDetailFiltered_Created.WaitOne(500, i == MAXSEC)) && i < MAXSEC; i++)
          {
            Feedback.SendMessage("... warten auf Konfigurations-Daten ...", "Datenbank Zugriff", KitMessageType.Information);
            // Progress in per mille of the loop, e.g. i = 15 gives 15*1000/30 = 500.
            Feedback.PromilleMainProcess=(i*1000)/MAXSEC;
          }
        }
        Feedback.PromilleMainProcess=CachedProgess;
        // Still not ready after the loop means failure; the finally block still finishes the
        // status bar.
        if (!ConfigDataReady)
          throw new Exception("Zeitüberschreitung beim Warten auf KonfigurationsDaten!");

        DataSetLoaderInfos DataSetLoadInformations = GetDataSetLoaderInfos(DataSetKey);
        // The assignment stores the effective on-demand flag in the event: on-demand only counts
        // before InitFinished, so after init an on-demand set is loaded at once.
        if (!(e.DataSetOnDemand = DataSetLoadInformations.DataSetOnDemand && !this.InitFinished))
        {
          Data = LoadDataSet(Feedback, e, DataSetLoadInformations);
          if (Data == null) throw new Exception("Kein DataSet geladen!");
          int TableCount = Data.Tables.Count;
          e.Data = null;
          // One slot per table, so AttachServices can fill the binding source and search filter
          // for each table index.
          e.BindingSources = new OKBindingSource[TableCount];
          e.SearchBars = new ISearchFilter[TableCount];
          // Hier, weil Pages noch gezeichnet werden (können) und die Daten Tables referenzieren.
          e.Data = Data;
          DataTable[] TablesForAlwaysShowChanges = null;
          // AttachServices is optional; without it no table gets the changes column and
          // FilterableObjects is left as it was.
          if (DataSetLoadInformations.AttachServices != null)
            DataSetLoadInformations.AttachServices(DataSetKey, Data, e.BindingSources, e.SearchBars, out TablesForAlwaysShowChanges, out e.FilterableObjects);
          e.RequiredFilters = DataSetLoadInformations.RequiredFilters;
          if (TablesForAlwaysShowChanges != null)
            foreach (DataTable dt in TablesForAlwaysShowChanges)
            {
              // Null entries in the returned table list are skipped.
              if (dt == null) continue;
              e.SetUseChangesColumn(dt);
            }

          // ConfigName of the loader infos becomes the key under which filter configurations are
          // accessed.
          e.FilterConfigAccessString = DataSetLoadInformations.ConfigName;
        }
        // Registered for on-demand keys too, and replaces an earlier entry for the same key.
        // Missing FinishInit or GetPages delegates fall back to FinishInitDefault and
        // GetPagesDefault.
        DataSetKey2DataSetLoaderInfoDelegate[DataSetKey] = new DataSetLoaderInfoDelegates(DataSetKey,
                                              e.DataSetOnDemand,
                                              (DataSetLoadInformations.FinishInit == null) ?
                                                new DataSetLoaderInfos.FinishInitDelegate(FinishInitDefault) :
                                                DataSetLoadInformations.FinishInit,
                                                (DataSetLoadInformations.GetPages == null) ?
                                                 new DataSetLoaderInfos.GetPagesDelegate(GetPagesDefault) :
                                                 DataSetLoadInformations.GetPages);
      }
      finally
      {
        if (e.Feedback == null)
          this.Wo5StatusBarMain.Finished();
      }
    }
    /// <summary>
    /// Returns true when the list is empty. Otherwise it breaks into an attached debugger, logs all
    /// errors, shows them to the user and returns false. The dialog runs now if the window is
    /// visible, else on Shown.
    /// </summary>
    private bool FinishInitErrorHandler(List<Exception> Exceptions)
    {
      if (Exceptions.Count > 0)
      {
        if (System.Diagnostics.Debugger.IsAttached)
          System.Diagnostics.Debugger.Break();
        EventHandler message =
          delegate(object s, EventArgs a)
      {
        StringBuilder htmlMessage = new StringBuilder();
        StringBuilder ErrorLogMessage = new StringBuilder();
        // Errors are numbered from 1; inner exceptions of an ExceptionsException get "outer.inner"
        // numbers, e.g. the second inner of the first error is "1.2". Only messages go to the
        // dialog, full debug info goes to the log.
        for (int i = 0; i < Exceptions.Count; i++)
        {
          Exception ex = Exceptions[i];
          htmlMessage.AppendFormat("___________________{0}{0}   Fehler {1}{0}___________________{0}{0}{2}{0}{0}___________________{0}", Environment.NewLine, i + 1, ex.Message);
          if (ex is ExceptionsException)
          {
            ErrorLogMessage.AppendFormat("==================={0}{0}   Fehler {1}{0}___________________{0}{0}{2}{0}{0}-------------------{0}", Environment.NewLine, i + 1, ErrorHandler.GetDebugInfo(ex));
            for (int j = 0; j < ((ExceptionsException)ex).Exceptions.Length; j++)
            {
              Exception i_ex = ((ExceptionsException)ex).Exceptions[j];
              ErrorLogMessage.AppendFormat("___________________{0}{0}   Fehler {1}{0}___________________{0}{0}{2}{0}{0}___________________{0}", Environment.NewLine, (i + 1).ToString() + "." + (j + 1).ToString(), ErrorHandler.GetDebugInfo(i_ex));
            }
            ErrorLogMessage.AppendLine("===================");
          }
          else
            ErrorLogMessage.AppendFormat("___________________{0}{0}   Fehler {1}{0}___________________{0}{0}{2}{0}{0}___________________{0}", Environment.NewLine, i + 1, ErrorHandler.GetDebugInfo(ex));

        }
        string htmlMessage2 = htmlMessage.ToString();
        // The log is written before any dialog, so it exists even if the window is then closed.
        ErrorHandler.WriteMessageFileToLog("Verwaltungsfenster.err", ErrorLogMessage.ToString(), 3);
        // After init the user may keep the window open; during init the error dialog is always
        // followed by Close.
        if (this.InitFinished)
        {
          if (System.Windows.Forms.DialogResult.Yes == 
            MessageBox.Show(String.Format("Fenster schließen?{0}{0}{1}", Environment.NewLine, htmlMessage2), "Seiten-Fehler", 
              MessageBoxButtons.YesNo, 
              MessageBoxIcon.Exclamation))
          {
            this.Close();
            return;
          }
          return;
        }
        System.Windows.Forms.MessageBox.Show(htmlMessage2, "Initialisierungs-Fehler", 
          System.Windows.Forms.MessageBoxButtons.OK,
          System.Windows.Forms.MessageBoxIcon.Error);
        this.Close();
      }
    ;
        // For a window not yet visible the handler is attached to Shown, so the message and any
        // Close run once the window appears.
        if (this.Visible)
          message(this, EventArgs.Empty);
        else
          this.Shown += new EventHandler(message);
        return false;
      }
      return true;
    }
    /// <summary>
    /// Finishes init for every loaded key. Errors from loading stop it at once. IsFininshingInit
    /// makes the filter events below skip selection handling, while layout, refreshes and grid
    /// painting stay suspended. InitFinished is set only if every key finishes without error. All
    /// exceptions are then reported together.
    /// </summary>
    private void filteredDataSetManager1_FinishInit(object sender, FilteredDataSetManager.FinishInitEventArgs e)
    {
      if (!FinishInitErrorHandler(e.Exceptions)) return;
      this.IsFininshingInit = true;
      
      this.SuspendLayout();
      bool ShowIsSenderOfFinishInit = false;
      KryptonPage FinishInitPage = this.GetFinishInitPage(ref ShowIsSenderOfFinishInit);
      try
      {
        bool InitSucceded = true;
        // The two SuspendRefreshes calls are matched by the two ResumeRefreshes calls after the
        // inner finally block.
        this.filteredDataSetManager.SuspendRefreshes();
        // Anzeige startet
        this.ShowRefreshPage(FinishInitPage);

        List<GridSelectionRestoreInfos> GridSelectionRestoreInfo;
        // Saves the grids' selections and stops their painting; painting resumes in the finally
        // block even on error.
        GridSelectionRestoreInfo = this.GridSelectionRestore_SuspendPaint(FinishInitPage);
        try
        {
          this.filteredDataSetManager.SuspendRefreshes();
          try
          {
            // fertig machen der Binings, ab hier 'UnBlock' von Table-Operations
            foreach (string DataSetKey in e.DataSetKeys)
            {
              try
              {
                DataSetLoaderInfoDelegates DSLID;
                // A key whose DataSetRequest never registered delegates becomes an error for that
                // key only; the loop continues with the next key.
                if (!this.DataSetKey2DataSetLoaderInfoDelegate.TryGetValue(DataSetKey, out DSLID))
                  throw new Exception(String.Format("Asynchrones laden der Daten für {1} konnte nicht abgeschlossen werden.{0}Es liegen keine Anweisungen für die Abschlussprozedur vor!", Environment.NewLine, DataSetKey));
                // For on-demand sets DSLID.FinishInit returns true whatever the callback returns.
                if (!DSLID.FinishInit())
                  throw new Exception(String.Format("Initialisierung der Daten für {1} konnte nicht beendet werden!", Environment.NewLine, DataSetKey));
              }
              catch (Exception ex)
              {
                // Context text and key are attached so the error report can tell which data set
                // failed.
                ex.Data.Add("Context", String.Format("Beenden der Initialisierung für DataSet {1}{0}:",Environment.NewLine,DataSetKey));
                ex.Data.Add("DataSetKey",DataSetKey);
                e.Exceptions.Add(ex);
                InitSucceded = false;
              }
            }
            // One failing key keeps InitFinished false for the whole window.
            InitFinished = InitSucceded;
          }
          finally
          {
            this.filteredDataSetManager.ResumeRefreshes();
            // The master search bar is refreshed once refreshes are running again, also after an
            // error.
            this.OkSearchBarMaster.RefreshSearchFilter();
          }
          this.filteredDataSetManager.ResumeRefreshes();
          this.RestoreSelections(GridSelectionRestoreInfo);
        }
        
        finally
        {
          this.GridSelectionRestore_ResumePaint(GridSelectionRestoreInfo);
        }
        // Queued messages are processed here unless an init abort is pending.
        if (!this.InitAbortRequestPending)
          // Anfragen aus der Warteschlange abarbeiten
          Application.DoEvents();
      }
      catch (Exception ex)
      {
        // Collected instead of thrown, so layout and the finishing flag are still reset and the
        // error is shown below.
        e.Exceptions.Add(ex);
      }
      finally
      {
        this.ResumeLayout();
        this.IsFininshingInit = false;
      }
      // Second report includes errors from the per-key finishing; its result is not needed any
      // more.
      FinishInitErrorHandler(e.Exceptions);
      // An init request that came in while finishing is started again via BeginInvoke, after this
      // handler returns, unless the window is disposed.
      if (this.InitRequestedWhileFinishing && !this.IsDisposed)
      {
        this.InitRequestedWhileFinishing = false;
        this.BeginInvoke(new MethodInvoker(this.InitFilteredDataSetManager));
      }
    }
    /// <summary>
    /// Concatenates the pages of each requested key in key order. An unknown key throws here, as no
    /// delegates were registered for it.
    /// </summary>
    private void filteredDataSetManager1_RequestPageInfo(object sender, FilteredDataSetManager.RequestPageInfoEventArgs e)
    {
      List<FilteredDataSetManager.PageTabConditionInit> PageInfoList = new List<FilteredDataSetManager.PageTabConditionInit>();
      foreach (string key in e.Keys)
      {
        DataSetLoaderInfoDelegates diret;
        if (!this.DataSetKey2DataSetLoaderInfoDelegate.TryGetValue(key, out diret)) 
          throw new Exception(String.Format("Informationen zur Darstellung der Daten für {1} konnte nicht gefunden werden!", Environment.NewLine, key));
        PageInfoList.AddRange(diret.GetPages());
      }
        e.PageInfos = PageInfoList.ToArray();
    }
    /// <summary>
    /// Binds one data set key and its effective on-demand flag to the finishing and page callbacks,
    /// so callers need only the key.
    /// </summary>
    private sealed class DataSetLoaderInfoDelegates
    {
      private bool IsDataSetOnDemand;
      private string DataSetKey;
      private DataSetLoaderInfos.FinishInitDelegate FinishInitCall;
      private DataSetLoaderInfos.GetPagesDelegate GetPagesCall;
      
      public DataSetLoaderInfoDelegates(string DataSetKey, bool IsDataSetOnDemand, DataSetLoaderInfos.FinishInitDelegate FinishInitCall, DataSetLoaderInfos.GetPagesDelegate GetPagesCall)
      {
        this.IsDataSetOnDemand = IsDataSetOnDemand;
        this.DataSetKey = DataSetKey;
        this.GetPagesCall = GetPagesCall;
        this.FinishInitCall = FinishInitCall;
      }
      public bool FinishInit()
      {
        // The callback is always invoked first; an on-demand set then counts as finished even if
        // it returned false.
        return this.FinishInitCall(DataSetKey, IsDataSetOnDemand) || IsDataSetOnDemand;
      }
      public PageInfo[] GetPages()
      {
        return GetPagesCall(DataSetKey, IsDataSetOnDemand);
      }
    }
    /// <summary>
    /// Gives derived classes the per-key loader helpers that FatalPluginErrorDispose disposes.
    /// </summary>
    protected Dictionary<string, Object> DataSetKeyToLoaderHelper { get { return DataSetKey2LoaderHelpers; } }

    protected partial class BindingSourceToDataGridMapping : IComparable
    {
      public string DataSetKey;
      public DataGridView Grid;
      public OKBindingSource Source;
      /// <summary>
      /// Mapping of the parent binding when this source hangs on a relation.
      /// </summary>
      public BindingSourceToDataGridMapping ParentInRelation;
      public string Name;
    }
    /// <summary>
    /// Two-step lookup, by data set key and then by mapping name; null when either is missing.
    /// </summary>
    protected BindingSourceToDataGridMapping GetBinding(string DataSetKey, string Name)
    {
      Dictionary<string, BindingSourceToDataGridMapping> dsk;
      BindingSourceToDataGridMapping bsm;
      if (DataSetKey2BindingSourceToDataGridMappings.TryGetValue(DataSetKey, out dsk) && dsk.TryGetValue(Name, out bsm))
        return bsm;
      return null;
    }

    #endregion

    #region IMementoOwner-Member

    /// <summary>
    /// Steuert Speichern und Laden des Mementos.
    /// </summary>
    /// <returns></returns>
    public IMemento GetState()
    {
      // The current page's settings are stored first, so its memento is up to date before all
      // pages are read.
      StorePageSettings(this.ActualPage);
      MasterDetailMemento returnValue = this.GetNewMasterDetailMemento();
      foreach (KryptonPage page in this.OkNavigatorContent.Pages)
      {
        // Pages that yield no state are left out of the memento.
        PageMemento pageState = GetInfosFromPage(page);
        if (pageState != null)
          returnValue.PageInfos[page.Name] = pageState;
      }

      foreach (string key in this.DataSetKey2BindingSourceToDataGridMappings.Keys)
      {
      }
      // The preselection bar's selection index is saved with the pages.
      returnValue.PreSelectionID = OkPreselectBarMaster.SessionState.SelectionIndex;
      return returnValue;
    }

    /// <summary>
    /// Steuert Speichern und Laden des Mementos.
    /// </summary>
    /// <param name="State"></param>
    /// <returns></returns>
    public bool SetState(IMemento State)
    {
      // Any other memento type is rejected without changing anything.
      MasterDetailMemento savedMemento = State as MasterDetailMemento;
      if (savedMemento == null) return false; 

      // Before init the preselection is applied to the bar, and the whole memento is kept as
      // pending.
      if (!this.InitFinished)
      {
        OKPreselectBar.SessionInfo si = this.OkPreselectBarMaster.SessionState;
        si.SelectionIndex = savedMemento.PreSelectionID;
        OkPreselectBarMaster.SessionState = si;
        this.PendingPluginMemento = savedMemento ;
      }
      foreach (string key in this.DataSetKey2BindingSourceToDataGridMappings.Keys)
      {
        DataSetMemento dataState;
        savedMemento.DataSetInfos.TryGetValue(key, out dataState);
      }

      foreach (KryptonPage page in this.OkNavigatorContent.Pages)
      {
        PageMemento pageState;
        if (savedMemento.PageInfos.TryGetValue(page.Name, out pageState))
        {
          // Merged with the state already in page.Tag; pages without a saved entry keep their tag.
          pageState = PageMemento.Merge(page.Tag as PageMemento, pageState);
          page.Tag = pageState;
        }
      }

      // Only the current page is applied at once; other pages keep their merged state in Tag.
      this.RestorePageSettings(this.ActualPage);
      this.RestoreSelections(this.ActualPage);
      return true;
    }
    /// <summary>
    /// Page-level variant: replaces the page's Tag without merging and applies it only if the page
    /// is the current one.
    /// </summary>
    protected bool SetState(IMemento State,KryptonPage Page)
    {
      MasterDetailMemento savedMemento = State as MasterDetailMemento;
      if (savedMemento == null) return false;

      PageMemento pageState;
      if (savedMemento.PageInfos.TryGetValue(Page.Name, out pageState))
        Page.Tag = pageState;

      if (this.ActualPage == Page)
      {
        this.RestorePageSettings(this.ActualPage);
        this.RestoreSelections(this.ActualPage);
      }
      return true;
    }
    /// <summary>
    /// Used instead of the database when it is inactive; the base returns null, which makes
    /// SetState return false.
    /// </summary>
    protected virtual IMemento GetFallbackPageMemento(DbConfigLevel ConfigLevel)
    {
      return null;
    }

    /// <summary>
    /// One lock object per configuration path is shared by all windows, so reads and the background
    /// writes or resets of the same path run one after another. The dictionary itself is used
    /// under its own lock.
    /// </summary>
    private static object PageMementoSyncLock(string ConfigPath)
    {
      object ret;
      lock (_PageMementoSyncLocks)
      {
        // The first call for a path creates its lock object; later calls for the same path get the
        // same object.
        if (!_PageMementoSyncLocks.TryGetValue(ConfigPath, out ret))
        {
          ret = new object();
          _PageMementoSyncLocks.Add(ConfigPath, ret);
        }
      }
      return ret;
    }
      
    /// <summary>
    /// Reads the stored memento for the given level, under the path lock, so it never runs during a
    /// background write or reset of the same path.
    /// </summary>
    private IMemento GetPageMemento(DbConfigLevel ConfigLevel)
    {
      if (OfficeKit.Logon.PrincipalAccess.DbInactive)
      {
        return GetFallbackPageMemento(ConfigLevel);
      }
      IMemento returnValue;
      lock (PageMementoSyncLock(this.SettingsConfigPath))
      {
        returnValue = Memento.Memento.Deserializer.FromDbConfigs(null, this.SettingsConfigPath, ConfigLevel, this.GetType().Assembly.GetName());
      }
      return returnValue;
    }
    /// <summary>
    /// Reads the Definition level and applies it to one page; false when nothing usable was read.
    /// </summary>
    protected bool ResetPageMemento(KryptonPage Page)
    {
      IMemento sf = this.GetPageMemento(DbConfigLevel.Definition);
      return this.SetState(sf, Page);
    }
    /// <summary>
    /// Wir haben jetzt ein LookUp für die PageMementos, diese Methode ist die Schlüsselgenerierung
    /// </summary>
    /// <returns></returns>
    protected virtual string GetSettingsConfigPath()
    {
      // Key format is CompanyId.PluginId.MasterDetailFiltered; overrides can give windows their
      // own path.
      return String.Format("{0}.{1}.{2}", PluginInit.CompanyId, PluginInit.PluginId, "MasterDetailFiltered");
    }
    /// <summary>
    /// Ist für PageMementos der Schlüssel, kann überschrieben werden. 
    /// </summary>
    protected string SettingsConfigPath { 
      get 
      {
        // Computed on first access and cached, so an override of GetSettingsConfigPath is asked
        // only once.
        if (_SettingsConfigPath == null) _SettingsConfigPath = GetSettingsConfigPath();
        return _SettingsConfigPath;
      }
    }

    /// <summary>
    /// Either resets the Usage-level configuration of the path, or stores the current state there.
    /// In both cases the database work runs on a thread pool thread via delegate BeginInvoke, under
    /// the path lock.
    /// </summary>
    protected virtual void SerializeStateOnExit(string AccessPath, bool ResetToDefault)
    {
      // Taken on the calling thread so the background delegates need no access to the form.
      var AN=GetType().Assembly.GetName();
      if (ResetToDefault)
      {
        Action<string> delegatInstanceResetConfig = delegate(string ResetPath)
        {
          lock (PageMementoSyncLock(ResetPath))
          {
            ConfigAccess.ResetConfig(null, ResetPath, DbConfigLevel.Usage, AN);
          }
        };
        delegatInstanceResetConfig.BeginInvoke(AccessPath, null, null);
      }
      else
      {
        // The state is read synchronously, while the window still exists; only its serialization
        // runs in the background.
        Memento.Memento s = (Memento.Memento)(object)GetState();
        if (s != null)
        {
          Action<Memento.Memento> delegatInstanceSerializeToDbConfig = delegate(Memento.Memento ms)
          {
            lock (PageMementoSyncLock(AccessPath))
            {
              ms.SerializeToDbConfig(AccessPath, DbConfigLevel.Usage, AN, true);
            }
          };
          delegatInstanceSerializeToDbConfig.BeginInvoke(s,null,null);
        }
      }
    }



    /// <summary>
    /// Diese Methode ist Teil des Manuellen Managments des Mementos hier steuert Administrator einmalig für alle das Dateispeichern
    /// </summary>
    /// <param name="Path"></param>
    public void SerializeState(string Path)
    {
      throw new Exception("The method or operation is not implemented.");
    }

    /// <summary>
    /// Diese Methode ist Teil des Manuellen Managments des Mementos hier steuert Administrator einmalig für alle das Dateiladen
    /// </summary>
    /// <param name="Path">Datei mit Metadaten</param>
    /// <returns>true wenn erfolgreich</returns>
    public bool DeserializeState(string Path)
    {
      throw new Exception("The method or operation is not implemented.");
    }

    #endregion

    #region Filter

    
    /// <summary>
    /// Restores the current page's selections after a new filter, but only after init and outside
    /// page changes and init finishing.
    /// </summary>
    void filteredDataSetManager_AfterNewFilter(object sender, EventArgs e)
    {
      if (!IsHandlingPageChange && this.InitFinished && !this.IsFininshingInit)
        this.RestoreSelections(this.ActualPage);
    }
    /// <summary>
    /// Counterpart of AfterNewFilter: stores the selections before the filter changes them, under
    /// the same conditions.
    /// </summary>
    void filteredDataSetManager_BeforeNewFilter(object sender, EventArgs e)
    {
      if (!IsHandlingPageChange && this.InitFinished  && !this.IsFininshingInit)
       this.StoreSelections(this.ActualPage);
    }

    /// <summary>
    /// Disposes each loader helper that is an IRefreshService and ignores errors from it, then
    /// continues with the base cleanup.
    /// </summary>
    protected override void FatalPluginErrorDispose()
    {
      try
      {
        if (this.DataSetKey2LoaderHelpers!=null)
        {
          foreach (object o in this.DataSetKey2LoaderHelpers.Values)
            if (o is IRefreshService)
              try
              {
                ((IDisposable)o).Dispose();
              }
              catch { }
        }
      }
      catch { }
      base.FatalPluginErrorDispose();
    }
    /// <summary>
    /// If the event asks for invoking, it is posted to the window's thread with new event args
    /// built from the same FilterInfo; otherwise the filter display is updated.
    /// </summary>
    void filteredDataSetManager_TableFilterRefreshed(object sender, FilteredDataSetManager.TableFilterRefreshedEventArgs e)
    {
      if (e.ShouldInvoke)
        BeginInvoke(new FilteredDataSetManager.TableFilterRefreshedHandler(filteredDataSetManager_TableFilterRefreshed), sender, new FilteredDataSetManager.TableFilterRefreshedEventArgs(e.FilterInfo));
      else
        this.HandleFilterChanges(e.FilterInfo.Key, e.IsFiltered, e.FilterName);
    }

    /// <summary>
    /// Switches the filter button's icon and text and the status bar info between filtered and
    /// unfiltered; the filter name is shown only when filtered.
    /// </summary>
    protected virtual void HandleFilterChanges(string DataSetKey, bool IsFiltered, string Filtername)
    {
      if (IsFiltered)
      {
        this.CmdFilterDropDown.ImageSmall = Resources.Filter_Aktiv_16;
        this.CmdFilterDropDown.Text = "Gefiltert";
        this.Wo5StatusBarMain.WorkInfo = "Hauptdaten Filter: " + Filtername + ".";
        this.Wo5StatusBarMain.WorkInfoColor = Wo5Colors.FilterInfoColor;
      }
      else
      {
        this.CmdFilterDropDown.ImageSmall = Resources.Filter_16;
        this.CmdFilterDropDown.Text = "Filter";
        this.Wo5StatusBarMain.WorkInfo = String.Empty;
        this.Wo5StatusBarMain.WorkInfoColor = System.Drawing.Color.Black;
      }
    }

    /// <summary>
    /// Only after the user confirms is ResetConfigToDefault set, and then the normal close command
    /// runs.
    /// </summary>
    private void CmdResetConfig_Execute(object sender, EventArgs e)
    {
      StringBuilder message = new StringBuilder();
      message.Append("Um die Einstellungen der Tabellenansichten auf die Grundeinstellungen zurücksetzen zu können muß das Fenster geschlossen werden.");
      message.Append(Environment.NewLine);
      message.Append("Sollen die Grundeinstellungen jetzt gesetzt werden?");

      DialogResult dlgResult = MessageBox.Show(this, message.ToString(), "Tabellenansichten", System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Question);
      if (dlgResult!=DialogResult.Yes)
        return;

      ResetConfigToDefault = true;
      
      this.CmdClose_Execute(sender, e);
    }


    /// <summary>
    /// Reloads the given rows as a new data set through an IN condition on their integer primary
    /// keys, optionally sorted by their order in the array. An empty array gives null. The table of
    /// the first row supplies the key column and the typed table.
    /// </summary>
    protected DataSet Get_SpecialDS(string DataSetKey,DataRow[] RowsToGetInNewSet, bool UseArraySorting)
    {
      if (RowsToGetInNewSet.Length > 0)
      {
        Dictionary<int, int> ArraySeqNo = null;
        DbManager.ISession GetPageWhereIDSession;
        string DataSetURL = string.Empty;
        string ConfigName;
        GetDataSetAccessStrings(DataSetKey,out DataSetURL, out ConfigName);
        // Sessions are created lazily, one per data set URL, and reused by later calls.
        if (this.DbSession4DataSetURL == null)
          this.DbSession4DataSetURL = new Dictionary<string, DbManager.ISession>();
        if (!this.DbSession4DataSetURL.TryGetValue(DataSetURL, out GetPageWhereIDSession))
        {
          GetPageWhereIDSession = DbManager.CreateSession(this.ObjectBag.DataBaseManager, DataSetURL, IxvoTia.OfficeKit.Data.Conditions.Sorting.SORT.Empty);
          this.DbSession4DataSetURL[DataSetURL] = GetPageWhereIDSession;
        }
        LITERAL<System.Int32>[] inCondOperand = new LITERAL<int>[RowsToGetInNewSet.Length];
        // First primary key column of the first row's table; each row's key is cast to int, so a
        // non-integer key throws.
        DataColumn pkColumn = DbManager.EnsurePrimaryKey(RowsToGetInNewSet[0].Table)[0];

        if (UseArraySorting)
        {
          ArraySeqNo = new Dictionary<int, int>();

          for (int i = 0; i < RowsToGetInNewSet.Length; i++)
          {
            int pkVal = (int)RowsToGetInNewSet[i][pkColumn];
            inCondOperand[i] = new LITERAL<int>(pkVal);
            // Maps key to array position, e.g. keys 42 and 7 give {42:0, 7:1}; a repeated key
            // keeps its last position.
            ArraySeqNo[pkVal] = i;
          }
        }
        else
        {
          ArraySeqNo = null;
          for (int i = 0; i < RowsToGetInNewSet.Length; i++)
          {
            int pkVal = (int)RowsToGetInNewSet[i][pkColumn];
            inCondOperand[i] = new LITERAL<int>(pkVal);
          }
        }
        // A typed table for the rows' namespace supplies the fully qualified primary key name for
        // the condition.
        AnyTable AT = (AnyTable)Activator.CreateInstance(AnyTable.CreateTypedTable(RowsToGetInNewSet[0].Table.Namespace));


        IN<System.Int32> inCond = new IN<int>(new FULLYQUALIFIEDFIELD<int>(AT.FullyQualifiedPrimaryKey), new SqlConditionObjectArray<int>(inCondOperand));

        DataSet returnValue = GetPageWhereIDSession.GetDataSet(inCond);

        if (UseArraySorting)
        {
          SortingHelper shlp = new SortingHelper(ArraySeqNo);
          // The sorting helper works on a binding source over the first returned table, using the
          // saved positions.
          shlp.BindingSourceToSort = new OKBindingSource(returnValue.Tables[0], null);
          shlp.CalculateSorting("ASC");
        }

        return returnValue;
      }
      return null;
    }

    /// <summary>
    /// Shows the filter context menu for every filter; derived windows can override this.
    /// </summary>
    protected virtual bool filteredDataSetManager_IsFilterContextMenuVisibleQuery(FilteredDataSetManager Manager, FilteredDataSetManager.DataTableFilterInfo FilterInfo)
    {
      return true;
    }

    #endregion



    /// <summary>
    /// Diese lokale Struktur soll die Komplexität des FilteredDataSetManager minimieren, in dem sie als
    /// StartParameter für das Laden von Daten dient. Zu den Namen. Hier kann eine Zugriffspfad hinter gelegt werden.
    /// Die Einstellungen werden als Db-Config persistiert.
    /// Mehr zum Zugriffspfad, siehe FilteredDataSetManager.OnRequestDataSetState
    /// </summary>
    protected struct DataSetLoaderInfos
    {
      /// <summary>
      /// Gets arrays sized to the table count to fill per table index, and returns the tables
      /// needing the changes column and the filterable objects.
      /// </summary>
      public delegate void AttachServicesDelegate(string DataSetKey, DataSet Data, OKBindingSource[] BindingSources, ISearchFilter[] SearchSessions, out DataTable[] TablesForAlwaysShowChangesService, out FilteredDataSetManager.FilterableObjectInfo[] FilterableObjects);

      /// <summary>
      ///  Wird die Prozedur aufgerufen wenn alls andere geschafft ist.
      /// </summary>
      /// <param name="DataSetKey"></param>
      public delegate bool FinishInitDelegate(string DataSetKey, bool DataSetOnDemand);
      /// <summary>
      /// When true and init is not finished, DataSetRequest does not load the set, and FinishInit
      /// counts it as finished.
      /// </summary>
      public bool DataSetOnDemand;

      public delegate PageInfo[] GetPagesDelegate(string DataSetKey, bool DataSetOnDemand);

      /// <summary>
      /// Only URL and config name are given; the mode is Standard, the condition is the true
      /// literal, and null delegates make DataSetRequest use its defaults.
      /// </summary>
      public DataSetLoaderInfos(string DataSetURL, string ConfigName)
      {
        this.DataSetURL = DataSetURL;
        this.ConfigName = ConfigName;
        this.DataSetOnDemand = false;
        this.Mode = DataSetLoaderMode.Standard;
        this.WhereCondition = CONST_LITERAL.TRUE_BOOL;
        this.ExtraRefreshWhereCondition = null;
        this.Count = -1;
        this.Page = 0;
        this.Sorting = null;
        this.AttachServices = null; ;
        this.FinishInit = null;
        this.GetPages=null;
        this.RequiredFilters = null;
      }
      public string DataSetURL;
      public string ConfigName;
      public DataSetLoaderMode Mode;
      public SqlConditionObject<bool> WhereCondition;
      public SqlConditionObject<bool> ExtraRefreshWhereCondition;
      public KeyValuePair<string, SqlConditionObject>[] RequiredFilters;
      public IxvoTia.OfficeKit.Data.Conditions.Sorting.SORT Sorting;
      public int Count;
      public int Page;

      /// <summary>
      /// hier kann es wilde Sachen geben, die z.B. im WorkerThread abgewickelt werden können
      /// (UpdateLogic-Services, Validierungen, ...)
      /// </summary>
      public AttachServicesDelegate AttachServices;

      /// <summary>
      /// When null, FinishInitDefault is used; when GetPages is null, GetPagesDefault is used.
      /// </summary>
      public FinishInitDelegate FinishInit;
      public GetPagesDelegate GetPages;
    }
    /// <summary>
    /// A data set key with an optional page source filter; the one-argument constructor leaves the
    /// filter null.
    /// </summary>
    protected struct PageSource
    {
      public string DataSetKey;
      public string PageSourceFilter;
      public PageSource(string DataSetKey) : this(DataSetKey, null)
      {
      }
      public PageSource(string DataSetKey, string PageSourceFilter)
      {
        this.DataSetKey = DataSetKey;
        this.PageSourceFilter = PageSourceFilter;
      }
    }

  }
}
