using System;
using System.Collections.Generic;
using System.Runtime.Remoting;
using IxvoTia.OfficeKit.Printing;
using IxvoTia.OfficeKit.RemoteLoader;

namespace IxvoTia.OfficeKit.Plugin
{
    /// <summary>
    /// Base of the print managers: a service plugin that hands out print sessions
    /// (<see cref="IPrintAdapter"/>) bound to an owner window. The standard manager is the
    /// plugin registered as <see cref="StandardManagerName"/>; in the main domain it is created
    /// through the component manager (CallToLocalComponentManager), elsewhere through the local
    /// loader.
    /// </summary>
    public abstract class PrintManager : KitService
    {
        /// <summary>
        /// Creation id of the standard print manager plugin.
        /// </summary>
        public const string StandardManagerCreationId = "KIT.PrintManager.Default";

        private static readonly object StandardSync = new object();
        private static PrintManager _StandardManager;

        /// <summary>
        /// Creates plugins in the main domain; set by the host when it starts.
        /// </summary>
        public static event RequestPluginHandler CallToLocalComponentManager;

        public static string StandardManagerName
        {
            get { return StandardManagerCreationId; }
        }

        /// <summary>
        /// The standard print manager of this domain, or null when none is installed.
        /// </summary>
        public static PrintManager StandardManager
        {
            get
            {
                lock (StandardSync)
                {
                    if (_StandardManager == null)
                        _StandardManager = CreateManager(StandardManagerName);
                    return _StandardManager;
                }
            }
        }

        private static PrintManager CreateManager(string CreationId)
        {
            RequestPluginHandler handler = CallToLocalComponentManager;
            if (handler != null)
            {
                ObjRef manager = handler(CreationId, new ParamContainer(new object[0]));
                return manager == null ? null : RemotingServices.Unmarshal(manager) as PrintManager;
            }
            ILocalLoader loader = Loader.GetLocalLoader();
            return loader == null ? null : loader.CreatePluginInstance(CreationId) as PrintManager;
        }

        /// <summary>
        /// The print services that can be used.
        /// </summary>
        public static IEnumerable<KitPrintServiceInfos> PrintManagerInfos
        {
            get
            {
                List<KitPrintServiceInfos> infos = new List<KitPrintServiceInfos>();
                PrintManager standard = StandardManager;
                if (standard != null && standard.PrintServiceProvider != null)
                    infos.Add(standard.PrintServiceProvider);
                return infos;
            }
        }

        /// <summary>
        /// A new print session of the standard manager whose dialogs the given window owns.
        /// </summary>
        public static IPrintAdapter GetPrintSession(IntPtr OwnerHandle)
        {
            PrintManager standard = StandardManager;
            if (standard == null)
                throw new InvalidOperationException("Es ist kein Druck-Manager installiert.");
            return GetService<IPrintAdapter>(standard, OwnerHandle);
        }

        /// <summary>
        /// Makes the report engine write its debug output.
        /// </summary>
        public bool DebugPrinting { get; set; }

        /// <summary>
        /// The print service behind this manager.
        /// </summary>
        public abstract KitPrintServiceInfos PrintServiceProvider { get; }

        /// <summary>
        /// Creates the print session for a window.
        /// </summary>
        protected abstract MarshalByRefObject CreatePrintAdapter(IntPtr OwnerHandle);

        public override ObjRef GetService(string ServiceTypeFullName, object[] Parameters)
        {
            if (string.Equals(ServiceTypeFullName, typeof(IPrintAdapter).FullName))
            {
                IntPtr owner = Parameters != null && Parameters.Length > 0 && Parameters[0] is IntPtr ? (IntPtr)Parameters[0] : IntPtr.Zero;
                // the session's dialogs are windows of this domain (see DomainPumps)
                Loader.StartPump();
                return ServiceToObjRef(typeof(IPrintAdapter), CreatePrintAdapter(owner));
            }
            return base.GetService(ServiceTypeFullName, Parameters);
        }
    }
}
