using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Runtime.Remoting;
using System.Security.Cryptography;
using System.Text;
using IxvoTia.OfficeKit.LifetimeServices;
using IxvoTia.OfficeKit.Plugin;
using IxvoTia.OfficeKit.Plugin.PluginInterfaces;

namespace IxvoTia.OfficeKit.RemoteLoader
{
    /// <summary>
    /// The loader of a plug-in AppDomain as the host sees it.
    /// </summary>
    public interface IRemoteLoader
    {
        /// <summary>Loads a library into the domain and reports the plug-ins in it.</summary>
        AssemblyInfo Load(string AssemblyPath);

        /// <summary>Creates a plug-in in the domain; null when it cannot be created.</summary>
        ObjRef GetPlugin(CreationParams Params);

        FrameworksGlobalObjects ObjectBag { get; set; }

        AssemblyInfo[] GetAssemblyInfos();

        int GetNumOfRemotedPlugins();

        DateTime GetLastTimeUnusedTime();

        bool DomainUnusedSince(DateTime TimeStamp);

        void BlockAllNewConnections(bool Block);

        void CallExecute(CrossAppDomainDelegate Callback);

        IServerObjectAccess ServerPluginAccess { get; }

        void ConnectPluginRequests(IPluginRequester Requester);
    }

    /// <summary>
    /// The loader as plug-ins see it: creates other plug-ins by creation id, wherever they live.
    /// </summary>
    public interface ILocalLoader
    {
        IPlugin CreatePluginInstance(string PluginCreationId, params object[] CtorParams);
    }

    /// <summary>
    /// Passes a plug-in domain's creation requests to the host.
    /// </summary>
    public interface IPluginRequester
    {
        ObjRef RequestPlugin(string PluginCreationId, ParamContainer CtorParams);
    }

    public delegate void DbServerAccessSetter(IServerObjectAccess Access);

    /// <summary>
    /// One loader per AppDomain. In a plug-in domain it loads libraries, finds their plug-in classes by
    /// their attributes and creates plug-ins by creation id (Company.PluginId.ConfigId); in every domain
    /// it is the local loader that asks the host for plug-ins.
    /// </summary>
    public sealed class Loader : MarshalByRefObject, IRemoteLoader, ILocalLoader
    {
        internal const string HostBaseDirectoryKey = "IxvoTia.OfficeKit.HostBaseDirectory";

        #region static

        private static readonly TraceSwitch _PublicTrace = new TraceSwitch("OfficeKit", "Trace des OfficeKit-Frameworks", "Error");
        private static readonly Dictionary<AppDomain, IRemoteLoader> RemoteLoaders = new Dictionary<AppDomain, IRemoteLoader>();
        private static Loader LocalInstance;
        private static bool TraceHandled;
        private static DomainPumps PumpRegistry;
        private static DomainPump OwnPump;

        public static TraceSwitch PublicTrace
        {
            get { return _PublicTrace; }
        }

        /// <summary>
        /// Writes the framework trace into a log file when the trace switch is set above errors
        /// (configuration switch "OfficeKit").
        /// </summary>
        public static void HandleTrace()
        {
            if (TraceHandled || PublicTrace.Level <= TraceLevel.Error) return;
            TraceHandled = true;
            string folder = ErrorHandling.ErrorHandler.LoggingPath;
            if (string.IsNullOrEmpty(folder) || !Directory.Exists(folder)) folder = Path.GetTempPath();
            string file = Path.Combine(folder, string.Format("OfficeKit_{0:yyyyMMdd}.trace.log", DateTime.Now));
            Trace.Listeners.Add(new TextWriterTraceListener(file, "OfficeKitTrace"));
            Trace.AutoFlush = true;
        }

        /// <summary>
        /// Creates the loader in the given domain and returns it. SetDbServerAccess is called in that
        /// domain whenever it gets a new object bag.
        /// </summary>
        public static IRemoteLoader GetRemoteLoader(AppDomain Domain, DbServerAccessSetter SetDbServerAccess)
        {
            if (Domain == null) throw new ArgumentNullException("Domain");
            Domain.SetData(HostBaseDirectoryKey, Path.GetDirectoryName(typeof(Loader).Assembly.Location));
            Loader loader;
            try
            {
                loader = (Loader)Domain.CreateInstanceAndUnwrap(typeof(Loader).Assembly.FullName, typeof(Loader).FullName);
            }
            catch (FileNotFoundException)
            {
                // The framework is not in the domain's probing path; it is loaded from the host's copy.
                loader = (Loader)Domain.CreateInstanceFromAndUnwrap(typeof(Loader).Assembly.Location, typeof(Loader).FullName);
            }
            loader.SetDbServerAccessSetter(SetDbServerAccess);
            loader.JoinPumps(GetPumpRegistry());
            lock (RemoteLoaders)
            {
                RemoteLoaders[Domain] = loader;
            }
            return loader;
        }

        public static void UnregisterRemoteLoader(AppDomain Domain)
        {
            if (Domain == null) return;
            lock (RemoteLoaders)
            {
                RemoteLoaders.Remove(Domain);
            }
        }

        /// <summary>
        /// Lets the domain of RemoteLoader ask the host (Handler) for plug-ins.
        /// </summary>
        public static void ConnectPluginRequestHandler(IRemoteLoader RemoteLoader, RequestPluginHandler Handler)
        {
            if (RemoteLoader == null) throw new ArgumentNullException("RemoteLoader");
            RemoteLoader.ConnectPluginRequests(new PluginRequestForwarder(Handler));
        }

        public static Loader GetLocalLoader()
        {
            if (LocalInstance == null)
            {
                lock (RemoteLoaders)
                {
                    if (LocalInstance == null)
                    {
                        new Loader();
                    }
                }
            }
            return LocalInstance;
        }

        /// <summary>
        /// Host side of the request channel; lives in the host domain.
        /// </summary>
        private sealed class PluginRequestForwarder : MarshalByRefObject, IPluginRequester
        {
            private readonly RequestPluginHandler Handler;

            internal PluginRequestForwarder(RequestPluginHandler Handler)
            {
                this.Handler = Handler;
            }

            public ObjRef RequestPlugin(string PluginCreationId, ParamContainer CtorParams)
            {
                return Handler == null ? null : Handler(PluginCreationId, CtorParams);
            }

            public override object InitializeLifetimeService()
            {
                // Lives as long as the host.
                return null;
            }
        }

        #endregion

        #region instance

        private readonly List<AssemblyInfo> AssemblyInfos = new List<AssemblyInfo>();
        private readonly List<WeakReference> RemotedPlugins = new List<WeakReference>();
        private readonly Dictionary<string, MarshalByRefObject> Singletons = new Dictionary<string, MarshalByRefObject>();
        private FrameworksGlobalObjects _ObjectBag;
        private DbServerAccessSetter DbServerAccessSetter;
        private IPluginRequester Requester;
        private ServerObjectAccess _ServerPluginAccess;
        private DateTime LastTimeUnused = DateTime.Now;
        private bool Blocked;

        public Loader()
        {
            AssemblyInfo.CacheAssembly(typeof(Loader).Assembly);
            if (LocalInstance == null) LocalInstance = this;
            KeepImagesDisposable();
        }

        /// <summary>
        /// Mono's System.Drawing frees an image's native bitmap (Dispose, finalizer, domain unload) only while its GDI+
        /// token is set, and libgdiplus hands the token out only to the process's first domain: every bitmap of a
        /// plug-in domain (a window's controls, images, buffers) stayed in memory for good. GDI+ runs for the whole
        /// process, so the domain takes the token as started.
        /// </summary>
        private static void KeepImagesDisposable()
        {
            Type gdiPlus = typeof(System.Drawing.Image).Assembly.GetType("System.Drawing.GDIPlus");
            if (gdiPlus == null) return;
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(gdiPlus.TypeHandle);
            FieldInfo token = gdiPlus.GetField("GdiPlusToken", BindingFlags.Static | BindingFlags.NonPublic);
            if (token != null && (ulong)token.GetValue(null) == 0) token.SetValue(null, 1UL);
        }

        public override object InitializeLifetimeService()
        {
            // The loader lives as long as its domain.
            return null;
        }

        private void SetDbServerAccessSetter(DbServerAccessSetter Setter)
        {
            DbServerAccessSetter = Setter;
        }

        private static DomainPumps GetPumpRegistry()
        {
            if (PumpRegistry == null) PumpRegistry = new DomainPumps();
            return PumpRegistry;
        }

        private void JoinPumps(DomainPumps Registry)
        {
            PumpRegistry = Registry;
        }

        /// <summary>
        /// Under Mono a domain's windows are served only by its own message loop (see DomainPumps): a domain
        /// that creates a window (a window plug-in, a print session's dialogs) lets the loops on this thread serve
        /// the other domains' windows too, and is served by theirs.
        /// </summary>
        internal static void StartPump()
        {
            if (OwnPump == null) OwnPump = new DomainPump(GetPumpRegistry());
            OwnPump.Start();
        }

        /// <summary>The host's pump: its modal boxes take the other domains' input (see DomainPump.ModalForAll).</summary>
        internal static void StartHostPump()
        {
            StartPump();
            OwnPump.ModalForAll = true;
        }

        public void ConnectPluginRequests(IPluginRequester Requester)
        {
            this.Requester = Requester;
        }

        public FrameworksGlobalObjects ObjectBag
        {
            get { return _ObjectBag; }
            set
            {
                _ObjectBag = value;
                if (value != null && DbServerAccessSetter != null)
                {
                    DbServerAccessSetter(value.DbServerAccess);
                }
            }
        }

        public IServerObjectAccess ServerPluginAccess
        {
            get
            {
                if (_ServerPluginAccess == null) _ServerPluginAccess = new ServerObjectAccess(null);
                return _ServerPluginAccess;
            }
        }

        #region Load

        public AssemblyInfo Load(string AssemblyPath)
        {
            string fullPath = Path.GetFullPath(AssemblyPath);
            lock (AssemblyInfos)
            {
                AssemblyInfo known = AssemblyInfos.Find(delegate (AssemblyInfo AI) { return string.Equals(AI.AssemblyPath, fullPath, StringComparison.OrdinalIgnoreCase); });
                if (known != null) return known;
            }

            Assembly assembly = AssemblyInfo.LoadAssembly(fullPath);
            List<PluginHostInfo> plugins = new List<PluginHostInfo>();
            bool signed = IsSignedWithSaveKey(assembly);
            byte[] publicKeyHash = assembly.GetName().GetPublicKeyToken() ?? new byte[0];

            foreach (Type type in GetLoadableTypes(assembly))
            {
                if (!type.IsClass || type.IsAbstract) continue;
                foreach (PluginAttribute attribute in type.GetCustomAttributes(typeof(PluginAttribute), false))
                {
                    PluginHostInfo.PluginInitInfo initInfo = new PluginHostInfo.PluginInitInfo(
                        attribute.CompanyId, attribute.PluginId, attribute.ConfigurationId, CreateGuiInfo(attribute, publicKeyHash));
                    plugins.Add(new PluginHostInfo(fullPath, assembly.GetName().Name, type.FullName,
                        attribute.MarshalType == null ? null : attribute.MarshalType.AssemblyQualifiedName,
                        initInfo, signed));
                }
            }

            AssemblyInfo info = new AssemblyInfo(assembly.GetName().Name, fullPath, plugins);
            lock (AssemblyInfos)
            {
                AssemblyInfos.Add(info);
            }
            return info;
        }

        private static IEnumerable<Type> GetLoadableTypes(Assembly assembly)
        {
            try
            {
                return assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException ex)
            {
                List<Type> types = new List<Type>();
                foreach (Type type in ex.Types)
                {
                    if (type != null) types.Add(type);
                }
                return types;
            }
        }

        private static PluginHostInfo.GuiInfo CreateGuiInfo(PluginAttribute Attribute, byte[] PublicKeyHash)
        {
            MenuListedPluginAttribute menu = Attribute as MenuListedPluginAttribute;
            if (menu != null)
            {
                byte[] guid;
                using (MD5 md5 = MD5.Create())
                {
                    guid = md5.ComputeHash(Encoding.UTF8.GetBytes(menu.UniqueId));
                }
                return new PluginHostInfo.MenuEntryInfo(menu.PluginTitle, menu.PluginSubtitle, menu.Description, menu.HtmlColor,
                    menu.Category, menu.CategoryIndex, menu.DisplayText, menu.SortCode,
                    menu.Scope, menu.MinimalRight, menu.RequiredLicense, guid, PublicKeyHash);
            }
            GUIPluginAttribute gui = Attribute as GUIPluginAttribute;
            if (gui != null)
            {
                return new PluginHostInfo.GuiInfo(gui.PluginTitle, gui.PluginSubtitle, gui.Description, gui.HtmlColor);
            }
            return null;
        }

        private static bool IsSignedWithSaveKey(Assembly assembly)
        {
            AssemblyName name;
            return Security.FrameworkSecurityHelper.IsSaveAssembly(assembly, out name);
        }

        public AssemblyInfo[] GetAssemblyInfos()
        {
            lock (AssemblyInfos)
            {
                return AssemblyInfos.ToArray();
            }
        }

        #endregion

        #region GetPlugin

        public ObjRef GetPlugin(CreationParams Params)
        {
            PluginHostInfo PHI = Params.HostInfo;
            if (Blocked)
            {
                PluginFailReasonMessage.SetPluginFailReason("Neue Verbindungen sind gesperrt.");
                return null;
            }

            Type type;
            try
            {
                Assembly assembly = AssemblyInfo.LoadAssembly(PHI.AssemblyPath);
                type = assembly.GetType(PHI.TypeName, true);
            }
            catch (Exception ex)
            {
                PluginFailReasonMessage.SetPluginFailReason(ex.Message);
                return null;
            }

            MarshalByRefObject plugin;
            bool singleton = Attribute.IsDefined(type, typeof(KitSingletonServiceAttribute), false);
            string creationId = PHI.InitInfo.PluginCreationId;
            lock (Singletons)
            {
                if (!singleton || !Singletons.TryGetValue(creationId, out plugin))
                {
                    object instance = Activator.CreateInstance(type,
                        BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.CreateInstance,
                        null, (object[])Params.CtorParams, null);
                    plugin = instance as MarshalByRefObject;
                    if (plugin == null)
                    {
                        PluginFailReasonMessage.SetPluginFailReason(type.FullName + " ist kein MarshalByRefObject.");
                        return null;
                    }
                    IPlugin iPlugin = plugin as IPlugin;
                    if (iPlugin != null)
                    {
                        // Its failure (e.g. a window whose business logic does not load) goes to the caller as it is:
                        // the error box and the LogBuch of the caller's error handling report it. A plug-in that
                        // cannot go on (FatalPluginErrorException) is only not created, as the host traces it.
                        try
                        {
                            iPlugin.Initialize(PHI.InitInfo, ObjectBag);
                        }
                        catch (ErrorHandling.ErrorHandler.FatalPluginErrorException ex)
                        {
                            throw new TargetInvocationException(ex);
                        }
                    }
                    if (plugin is System.Windows.Forms.Control) StartPump();
                    if (singleton) Singletons.Add(creationId, plugin);
                }
            }

            lock (RemotedPlugins)
            {
                if (!RemotedPlugins.Exists(delegate (WeakReference reference) { return object.ReferenceEquals(reference.Target, plugin); }))
                {
                    RemotedPlugins.Add(new WeakReference(plugin));
                }
                LastTimeUnused = DateTime.MaxValue;
            }

            // Handed out as the object it is, also a service with a marshal type: the caller in another domain takes
            // it as IPlugin (CreatePluginInstance) and as the marshal type, a print service also as its IPrintAdapter.
            return RemotingServices.Marshal(plugin);
        }

        public IPlugin CreatePluginInstance(string PluginCreationId, params object[] CtorParams)
        {
            ObjRef plugin;
            if (Requester != null)
            {
                plugin = Requester.RequestPlugin(PluginCreationId, new ParamContainer(CtorParams));
            }
            else
            {
                // In the host's own domain the host has registered itself with the error handler.
                RequestPluginHandler handler = ErrorHandling.ErrorHandler.LocalRequestHandler;
                if (handler == null)
                {
                    Trace.WriteLineIf(PublicTrace.TraceError, "Kein Plugin-Anbieter für " + PluginCreationId, "Loader");
                    return null;
                }
                plugin = handler(PluginCreationId, new ParamContainer(CtorParams));
            }
            return plugin == null ? null : RemotingServices.Unmarshal(plugin) as IPlugin;
        }

        #endregion

        #region Usage

        private int CountRemotedPlugins()
        {
            lock (RemotedPlugins)
            {
                RemotedPlugins.RemoveAll(delegate (WeakReference reference)
                {
                    object target = reference.Target;
                    if (target == null) return true;
                    IDisposedState state = target as IDisposedState;
                    if (state != null) return state.IsDisposed;
                    System.Windows.Forms.Control control = target as System.Windows.Forms.Control;
                    return control != null && control.IsDisposed;
                });
                if (RemotedPlugins.Count == 0 && LastTimeUnused == DateTime.MaxValue)
                {
                    LastTimeUnused = DateTime.Now;
                }
                else if (RemotedPlugins.Count > 0)
                {
                    LastTimeUnused = DateTime.MaxValue;
                }
                return RemotedPlugins.Count;
            }
        }

        public int GetNumOfRemotedPlugins()
        {
            return CountRemotedPlugins();
        }

        public DateTime GetLastTimeUnusedTime()
        {
            CountRemotedPlugins();
            return LastTimeUnused;
        }

        public bool DomainUnusedSince(DateTime TimeStamp)
        {
            return CountRemotedPlugins() == 0 && LastTimeUnused <= TimeStamp;
        }

        public void BlockAllNewConnections(bool Block)
        {
            Blocked = Block;
        }

        public void CallExecute(CrossAppDomainDelegate Callback)
        {
            if (Callback != null) Callback();
        }

        #endregion

        #endregion
    }
}
