/*
 * Serves as a refresh endpoint for one URI and condition. It loads data through its own DataSet
 * factory, forwards reads and writes to the owning DataBaseManager, and pushes rebuilt refresh
 * sets to RefreshCallback. The constructor builds the factory and registers the service with the
 * owner. Every forwarding member runs inside a ThreadRemember, so RefreshFlags can decide whether
 * changed rows raised on that thread are refreshed at once, in the background or not at all.
 * HandleRowsForRefreshImp serializes refresh passes with a lock, RefreshSyncEvent and
 * RefreshSyncRoot. DoRefresh then has the factory rebuild the set, which calls back into FillTable
 * through RefreshPool, and Notify sends the result. Dispose sets the disposed flag at once and
 * tears down the database helpers asynchronously.
 */
namespace IxvoTia.OfficeKit.DataBase
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Reflection;
    using System.Threading;
    using System.Diagnostics;
    using System.Runtime.Remoting;

    using IxvoTia.OfficeKit.Plugin;
    using IxvoTia.OfficeKit.Helpers;
    using IxvoTia.OfficeKit.Data.Conditions;
    using IxvoTia.OfficeKit.Data.Conditions.Objects;
    using IxvoTia.OfficeKit.Data.Conditions.Sorting;
    using IxvoTia.OfficeKit.Data;
    using IxvoTia.OfficeKit.Plugin.Communication;
    using IxvoTia.OfficeKit.Plugin.HandlingInterfaces;
    using IxvoTia.OfficeKit.Plugin.PluginInterfaces;
    using static IxvoTia.OfficeKit.RemoteLoader.PluginHostInfo;
    using IxvoTia.OfficeKit.RemoteLoader;
    using static IxvoTia.OfficeKit.RemoteLoader.Loader;
    using IxvoTia.OfficeKit.RemoteLoader.Plugin_Interfaces_and_Attributes;
    using IxvoTia.OfficeKit.LifetimeServices;
    using IxvoTia.OfficeKit.Remoting.Data;

    using SimmoTech.Utils.Data;

    /// <summary>
    /// Datenbankmanager nach Singleton-Muster
    /// </summary>
    public sealed partial class DataBaseManager : DataBaseManagerBase, IDataBaseManager
    {
        /// <summary>
        /// Klassenobjekt, welches das neue DataBasemanagerinterface implementiert
        /// Dieses Wrappert die oberklasse und schaft ve in einer eigenen Appdomain
        /// </summary>
        protected sealed partial class RefreshService : KITDisposableMarshalByRefObject, IRefreshService
        {
            #region Members

                #region CallingThreadID

                /// <summary>
                /// Liste der Aktuen Threads,die grade Daten aktualisieren
                /// </summary>
                private List<ThreadRemember> CallingThread = new List<ThreadRemember>();

                #endregion

                /// <summary>
                /// Guards RefreshFactory, RefreshTree and RefreshPool. Loads with an empty URI,
                /// every refresh pass and Dispose's teardown of Db and RefreshFactory all take this
                /// same object.
                /// </summary>
                private object RefreshSyncRoot = new object();
                /// <summary>
                /// Starts signaled. A refresh pass resets it while it works and sets it when done,
                /// and the next pass waits on it for a bounded time before going ahead anyway.
                /// </summary>
                private ManualResetEvent RefreshSyncEvent = new ManualResetEvent(true);

                /// <summary>
                /// Serializes whole refresh passes, including the wait on RefreshSyncEvent, so only
                /// one HandleRowsForRefreshImp runs its wait-and-refresh sequence at a time.
                /// </summary>
                private Object HandleRowsForRefreshImpSyncRoot = new object();

                /// <summary>
                /// The first element of each ArrayKey is read as a table name when a big refresh
                /// set is matched against incoming rows; HandleRowsForRefreshImp only reads the
                /// keys.
                /// </summary>
                private Dictionary<ArrayKey, LinkedList<PrimaryKey>> RequestedRefreshes = new Dictionary<ArrayKey, LinkedList<PrimaryKey>>();

            #endregion

            #region Constructor

                /// <summary>
                /// Konstruktor
                /// </summary>
                /// <param name="ConfigId">Die Herkunftsconfig</param>
                /// <param name="Owner">Referenz auf den Datenbankmanager</param>
                /// <param name="URI">SuchURI</param>
                /// <param name="Condition">SQL Bedingung</param>
                /// <param name="RefreshCallback">Updatehandler</param>
                public RefreshService(String ConfigId, DbManager Owner, String URI, WrappedSqlConditionObject Condition, ICallbackMessages<DataSet> RefreshCallback)
                {
                    this.ConfigId = ConfigId;
                    // Owner arrives as DbManager but is stored as DataBaseManager, so passing any
                    // other DbManager makes this cast throw InvalidCastException.
                    this.Owner = (DataBaseManager)Owner;
                    this.URI = URI;
                    // The wrapped condition is unwrapped to SqlConditionObject and then cast to
                    // its bool-typed form. It is the condition used for every empty-URI load and
                    // for the FastLoad path.
                    this.Condition = (SqlConditionObject<bool>)(SqlConditionObject)Condition;
                    this.RefreshCallback = RefreshCallback;
                    // True when the callback is a proxy into another AppDomain; DoRefresh then
                    // calls DataSetHelpers.CleanDS on each refresh set after notifying.
                    this.usesRemoting = System.Runtime.Remoting.RemotingServices.IsObjectOutOfAppDomain(RefreshCallback);

                    //Es darf nur so erzeugt werden, dass keine Möglichkeit besteht, dass keine Scuhstruktur gefunden wird
                    if ((RefreshFactory = this.Owner.GetDataSetFactory(URI, this.Owner.GetDbAccessHelpers("DBM_RS_DSF:" + URI), out Query)) == null)
                        throw new Exception(String.Format("Es konnte keine DataSet Struktur für folgende Anforderung aufgebaut werden:{0}{1}",Environment.NewLine, URI));

                    // With false, Notify sends a refresh set only when UpdateRequestedRefreshes
                    // reports true for it.
                    this.AllowEmptyRefreshSets = false;

                    // Registration is the last step, so the owner only receives a service whose
                    // factory, query and condition are set; if the factory lookup throws, the
                    // service is never registered.
                    this.Owner.AddRefreshService(this);
                }

                /// <summary>
                /// Forwards to the factory's helpers. HandleRowsForRefresh falls back to this Db
                /// when it is passed none, and Dispose disposes it.
                /// </summary>
                private IDbAccessHelpers Db
                {
                    get
                    {
                        return RefreshFactory.Db;
                    }
                }

            #endregion

            #region Properties

                #region RefreshReceiverEnabled

                    /// <summary>
                    /// Starts enabled; Dispose's background teardown turns RefreshReceiverEnabled
                    /// off before it takes RefreshSyncRoot.
                    /// </summary>
                    private Boolean _RefreshReceiverEnabled = true;

                #endregion
                    
            #endregion

            #region Methods

                #region GetData

                    public DataSet GetDataSet(String URI, DbManager.DbCallbackMessage[] CallbackHandler)
                    {
                        // Uses the always-true literal and no sorting; with an empty URI the
                        // four-argument overload replaces the condition with the service's own
                        // anyway.
                        return GetDataSet(URI, CONST_LITERAL.TRUE_BOOL, null, CallbackHandler);
                    }

                    public DataSet GetDataSet(String URI, SqlConditionObject Condition, DbManager.DbCallbackMessage[] CallbackHandler)
                    {
                        // No sorting; otherwise identical to the four-argument overload.
                        return GetDataSet(URI, Condition, null, CallbackHandler);
                    }

                    public DataSet GetDataSet(String URI, SORT Sorting, DbManager.DbCallbackMessage[] CallbackHandler)
                    {
                        // Always-true condition with the given sorting.
                        return GetDataSet(URI, CONST_LITERAL.TRUE_BOOL, Sorting, CallbackHandler);
                    }

                    /// <summary>
                    /// Lädt die Daten bereit.
                    /// Hat zwei Verhalten. Falsl URI mit Inhalt, dann wird auf den Owner delegiert
                    /// falls nicht, so wird die uri des TableRefreshers benutzt
                    /// </summary>
                    /// <param name="URI">Lokal geöffnet (Owner) ansonsten (IRefreshService)</param>
                    /// <param name="Condition">-> Owner: SQL Bedingung</param>
                    /// <param name="Sorting">Sortierung</param>
                    /// <param name="CallbackHandler">-> Owner: CallbackHandler</param>
                    /// <returns>Die Daten</returns>
                    public DataSet GetDataSet(String URI, SqlConditionObject Condition, SORT Sorting, DbManager.DbCallbackMessage[] CallbackHandler)
                    {
                        // Every forwarding member wraps its work in a ThreadRemember for this
                        // service. RefreshFlags matches CallingThread entries against the current
                        // thread to decide how refreshes raised during such a call are handled.
                        using (new ThreadRemember(this))
                        {
                        if (String.IsNullOrEmpty(URI))
                        {
                        // An empty URI always loads with the service's own condition; the
                        // Condition argument is only used on the delegating branch. A refresh
                        // pass (HandleRowsForRefreshImp) works on the same factory and tree under
                        // RefreshSyncRoot, so the load takes it too.
                        DataSet retval;
                        lock (RefreshSyncRoot)
                            retval = RefreshFactory.GetDataSet(ref RefreshTree, this.Condition, Sorting, true);

                        // Hands the freshly loaded set to UpdateRequestedRefreshes with Success
                        // true before the owner is asked to refresh from it.
                        // ProvideDataSet_FastLoadImpl takes the same step.
                        UpdateRequestedRefreshes(retval, true);

                        // Frame 1 is this method's direct caller. Its declaring type's namespace
                        // tells whether the call was dispatched by .NET Remoting messaging or came
                        // from local code.
                        StackFrame Debug_StackFrame = new StackFrame(1, false);

                        // Remote dispatch: the owner refresh is scheduled on retval itself. The
                        // scheduled lambda locks retval, so its RefreshFrom cannot start until
                        // this thread leaves the surrounding lock after scheduling.
                        if (Debug_StackFrame.GetMethod().DeclaringType.Namespace == "System.Runtime.Remoting.Messaging")
                        {
                            lock (retval)
                            {
                                ThreadStart ts = null;

                                // Scheduled without waiting, so the data is returned before the
                                // owner's RefreshFrom has run.
                                OperationThread.PerformOperationNoWait(
                                    "System Daten auffrischen (RS.GD)...",
                                    String.Format("Auffrischen aus RefreshService.GetData() über {0}", retval.Tables[0].TableName),
                                    TimeSpan.FromSeconds(-10),
                                    ts = ()=> { lock (retval) 
                                            { 
                                                Owner.RefreshFrom(retval, this); } 
                                    }
                                );
                            }
                        }
                        else
                        {
                            // A local caller receives retval itself and may change it, so the
                            // owner refreshes from a copy taken now; the lambda still locks retval
                            // while it runs.
                            DataSet RefreshCopy = retval.Copy();
                            OperationThread.PerformOperationNoWait(
                                "System Daten auffrischen (RS.GD)...",
                                String.Format("Auffrischen aus RefreshService.GetData() über {0}", retval.Tables[0].TableName),
                                TimeSpan.FromSeconds(-10),
                                new ThreadStart(() => { lock (retval) { Owner.RefreshFrom(RefreshCopy, this); } })
                            );
                        }

                        return retval;
                    }else{
                        // Non-empty URI: plain delegation to the owner with the given condition
                        // and sorting. This path has no owner refresh and no call to
                        // UpdateRequestedRefreshes.
                        return ((DbManager)Owner).GetDataSet(URI, Condition, Sorting, CallbackHandler);
                    }}
                }

                #region Daten Pull Model (FastLoad)

                    /// <summary>
                    /// Pull model: returns loader information instead of data. Like GetDataSet, it
                    /// uses the service's own Condition and updates RefreshTree by reference.
                    /// </summary>
                    internal DbManager.DataSetInfos GetDataSet_FastLoad(SORT Sorting, DbManager.GetDataSetMode Mode)
                    {
                        using (new ThreadRemember(this))
                        {
                            return this.RefreshFactory.GetDataSetLoaderInfos(ref RefreshTree, Condition, Sorting, true, Mode);
                        }
                    }

                    /// <summary>
                    /// Wird vom bevorzeugten Verfahren genutzt, bei dem der ServiceClient die Daten aus anderen Appdomains holt
                    /// </summary>
                    /// <param name="SerializedDS">Serialsiertes BinaryDataSest</param>
                    internal void ProvideDataSet_FastLoad(Byte[] SerializedDS)
                    {
                        using (new ThreadRemember(this))
                        {
                            // Deserializes the binary form with AdoNetHelper first; input that is
                            // not a serialized DataSet fails there, before any bookkeeping.
                            ProvideDataSet_FastLoadImpl(AdoNetHelper.DeserializeDataSet(SerializedDS));
                        }
                    }

                    /// <summary>
                    /// Wird vom bevorzugten Verfahren genutzt, bei dem der ServiceClient die Daten aus anderen Appdomains holt.
                    /// Performanter wenn in einer AppDomain
                    /// </summary>
                    /// <param name="DataSetForRefresh">Klasisches DataSet</param>
                    internal void ProvideDataSet_FastLoad(DataSet DataSetForRefresh)
                    {
                        using (new ThreadRemember(this))
                        {
                            // Same path without serialization, for callers in the same AppDomain.
                            ProvideDataSet_FastLoadImpl(DataSetForRefresh);
                        }
                    }

                    /// <summary>
                    /// Implementierung der Rückgabe der geladenen Daten
                    /// </summary>
                    /// <param name="DataSetForRefresh">Die Daten</param>
                    private void ProvideDataSet_FastLoadImpl(DataSet DataSetForRefresh)
                    {
                        // Data that arrives after disposal is ignored.
                        if (this.disposed)
                            return;

                        this.UpdateRequestedRefreshes(DataSetForRefresh, true);

                        // Checked again because Dispose can run on another thread while
                        // UpdateRequestedRefreshes works; a service disposed meanwhile does not
                        // ask the owner to refresh.
                        if (this.disposed)
                            return;

                        // Unlike GetDataSet, the owner refreshes synchronously on this thread from
                        // the given set itself, with no copy.
                        Owner.RefreshFrom(DataSetForRefresh, this);
                    }

                #endregion

                #endregion

                #region UpdateDataSet
                    
                    /// <summary>
                    /// Aktualisiert die  DB
                    /// </summary>
                    /// <param name="theDataSet">Das zu aktualisierende DataSet</param>
                    /// <returns>Erfolg ja/nein</returns>
                    public Boolean UpdateDataSet(DataSet theDataSet, DbManager.DbCallbackMessage[] CallbackHandler)
                    {
                        // The Default type leaves the ThreadRemember unchanged and passes no
                        // messenger.
                        return this.UpdateDataSet(theDataSet, CallbackHandler, RefreshType.Default);
                    }

                    /// <summary>
                    /// Aktualisiert die  DB
                    /// </summary>
                    /// <param name="theDataSet">Das zu aktualisierende DataSet</param>
                    /// <returns>Erfolg ja/nein</returns>
                    public Boolean UpdateDataSet(DataSet theDataSet, DbManager.DbCallbackMessage[] CallbackHandler, RefreshType Type)
                    {
                        // TR is captured by the messenger's handler, so a message from the owner
                        // changes RefreshAllowed on this call's entry while the update runs.
                        using (ThreadRemember TR = new ThreadRemember(this))
                        {
                        CallbackMessages<object> RSMessanger = null;
                        CallbackMessageHandler<object> RSMessangerHandler = null;

                        switch (Type)
                        {
                            case RefreshType.ThisRow:
                                
                                // ThisRow: refreshes raised on this thread during the update are
                                // suppressed, because RefreshFlags then yields NoRefresh for both
                                // parts.
                                TR.RefreshAllowed = false;
                                break;
                            case RefreshType.OnlyOthers:
                            case RefreshType.Overlay:
                                RSMessangerHandler = new CallbackMessageHandler<object>(delegate(CallbackMessages<object> sender, object message){
                                    bool bm = false;
                                    if(message is Boolean)
                                        bm = (bool)message;
                                
                                    // OnlyOthers computes false XOR message and Overlay computes
                                    // true XOR message. So OnlyOthers with true allows refreshes
                                    // and with false stops them, while Overlay with true stops
                                    // them and with false allows them. A non-Boolean message
                                    // counts as false.
                                    TR.RefreshAllowed = (Type == RefreshType.Overlay) ^ bm;                                    
                                });
                                RSMessanger = new CallbackMessages<object>(this, RSMessangerHandler);
                                break;
                            default:
                                break;
                        }

                        // The owner receives the messenger, which is null for Default and ThisRow,
                        // and decides when to send on it; the ThreadRemember stays open until the
                        // owner returns.
                        return ((DataBaseManager)Owner).UpdateDataSet(theDataSet, CallbackHandler, RSMessanger);
                    }}

                #endregion

                #region ExecuteQuery
    
                    /// <summary>
                    /// Schreibender Zugriff auf die  DB
                    /// </summary>
                    /// <param name="query">SQL-Statement</param>
                    /// <param name="message">String</param>
                    /// <returns>Betroffene Zeilen</returns>
                    public int ExecuteQuery(String query, string message, DbManager.DbCallbackMessage[] CallbackHandler, params object[] Parameters)
                    {
                        using (new ThreadRemember(this))
                        {
                            // Forwarding inside the ThreadRemember scope means refreshes this
                            // write raises on the same thread are judged by this call's entry
                            // rather than by Owner.IsBackgroundRefresh.
                            return ((DbManager)Owner).ExecuteQuery(query, message, CallbackHandler, Parameters);
                        }
                    }

                #endregion

                #region LookUp

    #region LookUp

                    /// <summary>
                    /// Führt eine Look up Operation aus
                    /// </summary>
                    /// <param name="DataField">DataField</param>
                    /// <param name="DataSource">DataSource</param>
                    /// <param name="WhereClause">WhereClause</param>
                    /// <returns>DataTable</returns>
                    public DataTable LookUp(string DataField, string DataSource, string WhereClause, DbManager.DbCallbackMessage[] CallbackHandler, params object[] Parameters)
                    {
                        // The three lookup members forward to the owner unchanged and return its
                        // result; they differ only in the shape of the returned values.
                        using (new ThreadRemember(this))
                        {
                            return ((DbManager)Owner).LookUp(DataField, DataSource, WhereClause, CallbackHandler, Parameters);
                        }
                    }

                    /// <summary>
                    /// Führt eine Look up Operation aus
                    /// </summary>
                    /// <param name="DataField">DataField</param>
                    /// <param name="DataSource">DataSource</param>
                    /// <param name="WhereClause">WhereClause</param>
                    /// <returns>Als String</returns>
                    public string[] LookUpString(string DataField, string DataSource, string WhereClause, DbManager.DbCallbackMessage[] CallbackHandler, params object[] Parameters)
                    {
                        using (new ThreadRemember(this))
                        {
                            return ((DbManager)Owner).LookUpString(DataField, DataSource, WhereClause, CallbackHandler, Parameters);
                        }
                    }

                    /// <summary>
                    /// Führt eine Look up Operation aus
                    /// </summary>
                    /// <param name="DataField">DataField</param>
                    /// <param name="DataSource">DataSource</param>
                    /// <param name="WhereClause">WhereClause</param>
                    /// <returns>Object[]</returns>
                    public object[] LookUpValue(string DataField, string DataSource, string WhereClause, DbManager.DbCallbackMessage[] CallbackHandler, params object[] Parameters)
                    {
                        using (new ThreadRemember(this))
                        {
                            return ((DbManager)Owner).LookUpValue(DataField, DataSource, WhereClause, CallbackHandler, Parameters);
                        }
                    }

    #endregion
                    
    #region UpdateDataBase

                    /// <summary>
                    /// Aktualisiert die Datenbank über den Datenbankmanager
                    /// </summary>
                    public int UpdateDataBase(DbManager.DbCallbackMessage[] CallbackHandler)
                    {
                        using (new ThreadRemember(this))
                        {
                            // Forwards to the owner's UpdateDataBase and returns its count.
                            return ((DbManager)Owner).UpdateDataBase(CallbackHandler);
                        }
                    }

    #endregion
    
                #endregion

                #region PerformRefreshFrom
                    /// <summary>
                    /// Löst einen Refresh ausgehend von diesem Service aus, ohne Änderungen an der DB vorzunehmen.
                    /// </summary>
                    /// <param name="DataSetForRefresh">Das DataSet von dem aus aufgefrischt werden soll</param>
                    public void PerformRefreshFrom(DataSet DataSetForRefresh)
                    {
                        // No ThreadRemember and no database write here; the owner refreshes
                        // directly from the given set on the caller's thread.
                        this.Owner.RefreshFrom(DataSetForRefresh, this);
                    }
                #endregion

                #region IStaticPluginInfos Member


                    public Type PluginType
                    {
                        // Reports the service interface, so IsEqualType treats any plugin with
                        // this PluginType as the same kind.
                        get { return typeof(IRefreshService); }
                    }

                #endregion

                #region IPlugin Member

                    public void Initialize(PluginInitInfo PluginInit, FrameworksGlobalObjects ObjectBag)
                    {
                        throw new Exception("The method or operation is not implemented.");
                    }

                #endregion

                #region IPluginEqualityHandling Member

                    public bool IsEqual(IPluginEqualityHandling Testee)
                    {
                        return this.Equals(Testee);
                    }
                    public bool IsEqualInstance(IPluginEqualityHandling Testee)
                    {
                        // Identity check only; two services with the same URI and condition are
                        // still different instances.
                        return (Object.ReferenceEquals(this, Testee));
                    }
                    public bool IsEqualType(IPluginEqualityHandling Testee)
                    {
                        // False for any testee that is not an IPlugin; otherwise only the
                        // PluginType values are compared.
                        return (Testee is IPlugin) && (this.PluginType == ((IPlugin)Testee).PluginType);
                    }

                #endregion

                #region IPluginStateHandling Member

                    public event PluginStateChangedHandler PluginStateChanged
                    {
                        // Handlers are attached to the owner's event, so subscribers hear the
                        // owner's state changes, and removal must go through the same owner.
                        add { this.Owner.PluginStateChanged += value; }
                        remove { this.Owner.PluginStateChanged -= value; }
                    }

                    public State PluginState
                    {
                        // The service keeps no plugin state of its own and reports the owner's.
                        get { return ((DbManager)Owner).PluginState; }
                    }
                    public RemoteEventHandler AddStateChangedEventHandler()
                    {
                        // Both handler members forward to the owner, so a handler obtained here
                        // must be removed through a service of the same owner.
                        return ((DbManager)Owner).AddStateChangedEventHandler();
                    }
                    public bool RemoveStateChangedEventHandler(RemoteEventHandler Handler)
                    {
                        return((DbManager)Owner).RemoveStateChangedEventHandler(Handler);
                    }

                #endregion
                    
                #region Disposing

                    #region Bidirektionalität der Events
                    /// <summary>
                    /// Eventhandler. Wird ausgelöst, wenn die Klasse disposed wird
                    /// </summary>
                    private event ThreadStart Disposing
                    {
                        // Backed by the field CreateRefreshThread, which Dispose invokes once.
                        add { CreateRefreshThread += value; }
                        remove { CreateRefreshThread -= value; }
                    }
                    #endregion

                    /// <summary>
                    /// Verwirft alle Resourcen
                    /// </summary>
                    /// <param name="disposing">Forced ein Disposing</param>
                    protected override void Dispose(bool disposing)
                    {
                        // Check to see if Dispose has already been called.
                        if (!this.disposed)
                        {
                            // Set first so that the pool work item, DoRefresh,
                            // HandleRowsForRefresh and ProvideDataSet_FastLoadImpl, which all
                            // check disposed, stop early from now on.
                            this.disposed = true;

                            if (disposing)
                            {
                                // Handlers added through Disposing run synchronously on the
                                // disposing thread. They run only once, since later calls skip
                                // this block.
                                if (CreateRefreshThread != null)
                                    CreateRefreshThread();

                                // Captured now because the background step nulls RefreshFactory
                                // and RefreshSyncEvent, and Db is read through RefreshFactory.
                                object SyncRoot = RefreshSyncRoot;
                                ManualResetEvent mre = RefreshSyncEvent;
                                IDbAccessHelpers db = Db;

                                // Teardown runs asynchronously so Dispose does not block. Taking
                                // SyncRoot makes it wait for a running refresh pass or empty-URI
                                // load before the helpers are disposed and the factory is dropped.
                                new ThreadStart(delegate()
                                {
                                    this.RefreshReceiverEnabled = false;
                                    lock (SyncRoot)
                                    {
                                        db.Dispose();
                                        Trace.TraceInformation("RefreshService: DbAccessHelper Disposed");
                                        this.RefreshFactory = null;
                                        Trace.TraceInformation("RefreshService: RefreshFractory nulled");
                                    }
                                    // The event is closed only after the factory has been dropped.
                                    if (mre != null)
                                    {
                                        mre.Close();
                                        Trace.TraceInformation("RefreshService: ManualResetEvent Closed");
                                        this.RefreshSyncEvent = null;
                                        Trace.TraceInformation("RefreshService: ManualResetEvent nulled");
                                    }
                                }).BeginInvoke(null, null);
                            }
                        }

                        // Runs on every call, including repeated ones.
                        base.Dispose(disposing);
                    }

                #endregion

                #region HandleRowsForRefresh

                    /// <summary>
                    /// With no entry for this thread, background follows Owner.IsBackgroundRefresh
                    /// and refreshing is allowed, so the result is BackgroundAllowed combined with
                    /// IsRefreshAllowed, or NoRefresh combined with IsRefreshAllowed. An entry with
                    /// RefreshAllowed false yields NoRefresh for both parts. An entry with
                    /// RefreshAllowed true yields NoRefresh combined with IsRefreshAllowed.
                    /// </summary>
                    private RefreshFlag RefreshFlags
                    {
                        get
                        {
                            // Matched by thread identity, so only calls made through this service
                            // on the current thread count.
                            ThreadRemember tr = CallingThread.Find( (Testee) => Testee.CallingThread == Thread.CurrentThread ); 
                            bool isMyRefreshBackground = (tr == null) ? this.Owner.IsBackgroundRefresh(OwnerShipInfo) : false;
                            bool RefreshAllowed = true;

                            if (tr != null)
                                RefreshAllowed = tr.RefreshAllowed;
                            
                            return (isMyRefreshBackground && RefreshAllowed ? RefreshFlag.BackgroundAllowed : RefreshFlag.NoRefresh) | (RefreshAllowed ? RefreshFlag.IsRefreshAllowed : RefreshFlag.NoRefresh);
                        }
                    }

                    /// <summary>
                    /// Liefert die Zeilen, welche aktualisiert werden sollen.
                    /// Es wird NIEMALS eine direkte Verarbeitung vorgenommen. Es wird lediglich der Auftrag
                    /// an die DatenbankEigene Komponente abgegeben diese Zeilen in der AutativDataTable zu halten.
                    /// Die Autative Tabelle wird anschließend direkt für das RefreshFrom genutzt
                    /// </summary>
                    /// <param name="RowsForRefresh">Die Zeilen</param>
                    internal void HandleRowsForRefresh(IDbAccessHelpers Db, RowsForRefreshDictionary RowsForRefresh, Boolean Success = true)
                    {
                        if (this.disposed)
                            return;
                        // A null Db falls back to the factory's helpers.
                        if (Db == null)
                            Db = this.Db;

                        // A flag value that matches neither case leaves the rows unhandled.
                        switch (RefreshFlags)
                        {
                            case RefreshFlag.BackgroundAllowed:
                                {
                                    // Inside a transaction of the caller (an update's) the job could not
                                    // keep it: the caller's commit ended it under the job's reads, which
                                    // failed, and the refresh was lost. There it refreshes at once.
                                    if (!Db.OpenRegisterTransaction())
                                        goto case RefreshFlag.IsRefreshAllowed;
                                    // Registered before queueing. Either the work item's finally
                                    // releases Db, or, when HandleRowsForRefreshImp hands Db to an
                                    // operation thread and returns false, that operation's
                                    // OperationFinished handler does.
                                    Db.RegisterBackgroundJob();

                                    ThreadPool.QueueUserWorkItem((Debug_StackFrame)=>
                                    {
                                        Boolean Unregister = true;
                                        try
                                        {
                                            // A service disposed while the item waited in the pool
                                            // skips the refresh but still releases Db in the
                                            // finally.
                                            if (!this.disposed)
                                                Unregister = HandleRowsForRefreshImp(Db, RowsForRefresh, true, Success);
   
                                        }
                                        catch (Exception ex)
                                        {
                                            Trace.TraceError("RefreshService: HandleRowsForRefresh failed: {0}", ex);
                                            Unregister = true;
                                            // Sets the event so the next pass does not wait its
                                            // full time on an event a failed pass may have left
                                            // reset; it is read into a local because Dispose nulls
                                            // the field.
                                            ManualResetEvent mre = RefreshSyncEvent;
                                            if (!this.disposed && mre != null)
                                                mre.Set();
                                        }
                                        finally
                                        {
                                            if (Unregister)
                                            {
                                                Db.CloseUnregisterTransaction(true);
                                                Db.Dispose();
                                            }
                                        }
                                    }
                                    ); break;
                                }
                            case RefreshFlag.IsRefreshAllowed:
                                // The immediate path runs on the caller's thread with the caller's
                                // Db. The return value is ignored, and Db is neither closed nor
                                // disposed here.
                                this.HandleRowsForRefreshImp(Db, RowsForRefresh, false, Success);
                                break;
                        }                        
                    }

                    private bool HandleRowsForRefreshImp(IDbAccessHelpers Db, RowsForRefreshDictionary RowsForRefresh, bool Background, Boolean Success)
                    {
                        lock(HandleRowsForRefreshImpSyncRoot)
                        {
                            // WaitOne runs before the counter check, so an unsignaled event is
                            // waited on six times for 500 ms each, about 3 seconds, before the
                            // pass proceeds anyway; a signaled event ends the loop at once.
                            for (int i = 0; !RefreshSyncEvent.WaitOne(500, true) && i < 5; i++) { };

                            lock (RefreshSyncRoot)
                            {
                                // Reset marks a pass in progress for any later pass waiting above.
                                RefreshSyncEvent.Reset();
                                // FillTable reads this pass's rows from RefreshPool while the
                                // factory builds the refresh set.
                                RefreshPool = RowsForRefresh;

                                // For a big refresh set, a refresh happens only if the incoming
                                // rows touch a table named in RequestedRefreshes, and only once,
                                // for the first matching key. If no key matches, the pass ends
                                // without a refresh and returns true.
                                if (this.IsBigRefreshSet)
                                {
                                    Dictionary<PrimaryKey, List<DataRow>> TableRows;
                                    foreach (ArrayKey AK in this.RequestedRefreshes.Keys)
                                    {
                                        if (RowsForRefresh.TryGetValue((string)AK[0], out TableRows))
                                        {
                                            if (Background)
                                            {
                                                // Background: the refresh moves to an operation
                                                // thread, which must wait for RefreshSyncRoot until
                                                // this pass returns. That thread sets the event when
                                                // it starts, so the event stays reset until then.
                                                OperationThread ot = OperationThread.PerformOperationNoWait(
                                                    "Datenblock auffrischen (RS.BS)!",
                                                    "BigSet wird aus durch Request aufgefrischt!",
                                                    TimeSpan.FromSeconds(-10),
                                                    new ThreadStart(delegate()
                                                    {
                                                        lock (RefreshSyncRoot)
                                                        {
                                                            RefreshSyncEvent.Set();
                                                            DoRefresh(Db, Success);
                                                        }
                                                    })
                                                );
                                                // This handler takes over closing the transaction
                                                // and disposing Db, which is why the pass returns
                                                // false and the pool work item skips that step.
                                                EventHandler eh = new EventHandler(
                                                        (object sender, EventArgs e) =>
                                                        {
                                                            Db.CloseUnregisterTransaction(true);
                                                            Db.Dispose();
                                                        }
                                                    );

                                                ot.OperationFinished += eh;
                                            }
                                            else
                                            {
                                                // Foreground: refreshes at once and signals before
                                                // returning; the caller ignores the false result.
                                                DoRefresh(Db, Success);
                                                RefreshSyncEvent.Set();
                                            }
                                            return false;
                                        }
                                    }
                                }
                                else
                                {
                                    // A set that is not big refreshes on every pass, regardless of
                                    // RequestedRefreshes.
                                    DoRefresh(Db, Success);
                                }
                                RefreshSyncEvent.Set();
                            }
                        }
                        // True tells the background caller that it still owns Db and must close
                        // the transaction and dispose it.
                        return true;
                    }

                    private void DoRefresh(IDbAccessHelpers Db, bool Success)
                    {
                        // The empty lock waits until no other thread holds Db's monitor, then
                        // continues without holding it during the refresh.
                        lock (Db)
                        {
                        }

                        if (!this.disposed)
                        {
                            DataSet RefreshSet = null;

                            try
                            {
                                // RefreshDb exposes this pass's Db while the factory refreshes
                                // with this service as its argument, and it is cleared even when
                                // RefreshDataSet throws.
                                this.RefreshDb = Db;
                                try
                                {
                                    RefreshSet = RefreshFactory.RefreshDataSet(ref RefreshTree, this);
                                }
                                finally
                                {
                                    this.RefreshDb = null;
                                }
                                // Dispose may have run during the refresh; in that case nothing is
                                // sent.
                                if (!this.disposed)
                                    Notify(RefreshSet, Success);
                            }
                            finally
                            {
                                if (RefreshSet != null)
                                {
                                    // The set is cleaned after the send only for a callback in
                                    // another AppDomain, and this happens even when Notify throws.
                                    if(usesRemoting)
                                        DataSetHelpers.CleanDS(RefreshSet);
                                }
                            }
                        }
                    }

                    private void Notify(DataSet RefreshSet, bool Success)
                    {
                        // With AllowEmptyRefreshSets false from the constructor, a set is sent
                        // only when UpdateRequestedRefreshes returns true for it with the given
                        // Success.
                        if (UpdateRequestedRefreshes(RefreshSet, Success) || AllowEmptyRefreshSets)
                        {
                            // The update outcome travels with the set under the UpdSuccess
                            // extended property.
                            RefreshSet.ExtendedProperties["UpdSuccess"] = Success;

                            RefreshCallback.SendMessage(RefreshSet);
                        }
                    }

                    /// <summary>
                    /// Fills one table of a refresh set from the rows the current pass stored in
                    /// RefreshPool. Keys are removed from the caller's RequestedRowKeys and
                    /// NeededRelationRowsKeys as rows are classified, so the caller sees both
                    /// dictionaries shrink.
                    /// </summary>
                    internal void FillTable(DataTable dataTable, IRefreshTableHelper TableHelper, Dictionary<PrimaryKey, PrimaryKey> RequestedRowKeys, Dictionary<PrimaryKey, PrimaryKey> NeededRelationRowsKeys, SqlConditionObject<bool> Condition)
                    {
                        // Load mode is ended in the finally, even when a step throws.
                        dataTable.BeginLoadData();

                            try
                            {
                        // Keys of New rows that cannot be filled offline go to
                        // UnresolveableNewRows, and every other failure goes to UnresolveableRows;
                        // both lists reach AddRefreshedRows_Online at the end.
                        List<PrimaryKey> UnresolveableRows = new List<PrimaryKey>();
                        List<PrimaryKey> UnresolveableNewRows = new List<PrimaryKey>();
                        Stack<PrimaryKey> WithRelation = new Stack<PrimaryKey>();
                        Stack<PrimaryKey> New = new Stack<PrimaryKey>();
                        Stack<PrimaryKey> FromRelation = new Stack<PrimaryKey>();
                        Stack<PrimaryKey> Modified = new Stack<PrimaryKey>();

                        Dictionary<PrimaryKey, List<DataRow>> TableRows;
                        // RefreshPool is keyed by the table's Namespace, not its TableName.
                        if (RefreshPool.TryGetValue(dataTable.Namespace, out TableRows))
                        {
                            foreach (KeyValuePair<PrimaryKey, List<DataRow>> RowPair in TableRows)
                            {
                                // Example: a key added and needed goes to WithRelation, one
                                // changed and only requested goes to Modified, and one changed,
                                // needed and requested goes to FromRelation. One unchanged and in
                                // neither dictionary is ignored unless the table is marked
                                // NETWORK.
                                PrimaryKey CurrentDataRow = RowPair.Key;

                                // The first pooled row for a key decides the classification of the
                                // whole key.
                                if (RowPair.Value[0].RowState == DataRowState.Added)
                                {
                                    if (RequestedRowKeys.ContainsKey(CurrentDataRow))
                                    {
                                        if (PublicTrace.TraceError)
                                            Trace.WriteLine("FillTable: -> #Error# Eine neu hinzugefügte Zeile kann nicht zuvor Teil eines anderen DataSets gewesen sein!", DataBaseManager.sTraceRefreshService);

                                        // An added row cannot already have been requested, so the
                                        // key is traced as an error, dropped from RequestedRowKeys
                                        // and then classified like any other added row.
                                        RequestedRowKeys.Remove(CurrentDataRow);
                                    }

                                    // Added rows that a relation needs go to WithRelation; other
                                    // added rows go to New.
                                    if (NeededRelationRowsKeys.ContainsKey(CurrentDataRow))
                                    {
                                        NeededRelationRowsKeys.Remove(CurrentDataRow);
                                        WithRelation.Push(CurrentDataRow);
                                    }
                                    else
                                    {
                                        New.Push(CurrentDataRow);
                                    }
                                }
                                else if (NeededRelationRowsKeys.ContainsKey(CurrentDataRow))
                                {
                                    // A needed relation row leaves both dictionaries and goes to
                                    // FromRelation, whether or not it was also requested.
                                    if (RequestedRowKeys.ContainsKey(CurrentDataRow))
                                    {
                                        FromRelation.Push(CurrentDataRow);
                                        RequestedRowKeys.Remove(CurrentDataRow);
                                    }
                                    else
                                    {
                                        FromRelation.Push(CurrentDataRow);
                                    }

                                    NeededRelationRowsKeys.Remove(CurrentDataRow);
                                }
                                else if (RequestedRowKeys.ContainsKey(CurrentDataRow))
                                {
                                        // Requested rows that no relation needs are treated as
                                        // modified.
                                        Modified.Push(CurrentDataRow);
                                }
                                else if (RowPair.Value[0].Table.ExtendedProperties.ContainsKey("NETWORK"))
                                {
                                        // In a table marked NETWORK, every remaining pooled row is
                                        // treated as modified even if it was not requested.
                                        Modified.Push(CurrentDataRow);
                                }
                            }

                            // die unresolveableRows sind die Rows aus der ursprünglichen Query, welche noch nicht
                            // auf dem client vorhanden sind!
                                foreach (PrimaryKey Key in NeededRelationRowsKeys.Keys)
                                {
                                    // Needed relation keys still left after the scan have no
                                    // pooled row, so they must be loaded online.
                                    UnresolveableRows.Add(Key);
                                }

                                while (WithRelation.Count > 0)
                                {
                                    PrimaryKey CurrentDataRow = WithRelation.Pop();
                                // Added rows needed by a relation use the overload without
                                // TableHelper, and their failures count as ordinary unresolveable
                                // rows.
                                if (!AddRefreshedRow_NewLineOffline(dataTable, CurrentDataRow))
                                {
                                    UnresolveableRows.Add(CurrentDataRow);
                                }
                            }
                        }
                        else
                        {
                            // When the table is absent from the pool, every needed relation key
                            // goes to UnresolveableRows.
                            foreach (PrimaryKey Key in NeededRelationRowsKeys.Keys)
                            {
                                if (!RequestedRowKeys.ContainsKey(Key))
                                {
                                        UnresolveableRows.Add(Key);
                                }
                                else
                                {
                                        UnresolveableRows.Add(Key);
                                }
                            }
                        }

                        // The stacks are popped, so rows are applied in the reverse of the order
                        // in which they were classified.
                        while (New.Count > 0)
                        {
                            PrimaryKey CurrentDataRow = New.Pop();
                            // New rows use the overload that takes TableHelper, and their failures
                            // are kept apart in UnresolveableNewRows.
                            if (!AddRefreshedRow_NewLineOffline(dataTable, CurrentDataRow, TableHelper))
                            {
                                    UnresolveableNewRows.Add(CurrentDataRow);
                            }
                        }

                        while (FromRelation.Count > 0)
                        {
                            PrimaryKey CurrentDataRow = FromRelation.Pop();
                            // Relation rows that already existed are tried offline only, and any
                            // failure is sent to the online step.
                            if (!AddRefreshedRow_Offline(dataTable, CurrentDataRow))
                            {
                                    UnresolveableRows.Add(CurrentDataRow);
                            }
                        }
                        while (Modified.Count > 0)
                        {
                            PrimaryKey CurrentDataRow = Modified.Pop();
                            // Modified rows try offline first; any key that cannot be resolved
                            // that way joins the online list.
                            if (!AddRefreshedRow_TryOffline(dataTable, CurrentDataRow))
                            {
                                    UnresolveableRows.Add(CurrentDataRow);
                                }
                            }

                            // Every key that no offline step could fill reaches this single online
                            // call together with Condition. Requested keys absent from the pool
                            // are added to neither list in this method.
                            AddRefreshedRows_Online(dataTable, TableHelper, UnresolveableRows, UnresolveableNewRows, Condition);

                    }
                    finally
                    {
                        dataTable.EndLoadData();
                    }
                }

                #endregion
            #endregion
        }
    }
}
