using System;
using System.Collections.Generic;
using System.Runtime.Remoting;
using IxvoTia.OfficeKit.LifetimeServices;
using IxvoTia.OfficeKit.Plugin.HandlingImplementations;
using IxvoTia.OfficeKit.Plugin.HandlingInterfaces;
using IxvoTia.OfficeKit.Plugin.PluginInterfaces;
using IxvoTia.OfficeKit.RemoteLoader;

namespace IxvoTia.OfficeKit.Plugin
{
    /// <summary>
    /// Marks the objects a KitService hands out through GetService.
    /// </summary>
    public interface IKitServiceService
    {
    }

    /// <summary>
    /// Base of the service plug-ins: a plug-in that hands out further services (by interface name) as
    /// remote references, has a plug-in state, can be invoked and answers management requests.
    /// </summary>
    public abstract class KitService : KITDisposableMarshalByRefObject, IPlugin, IPluginStateHandling, IInvokeServiceHandling, IPluginEqualityHandling
    {
        private PluginHostInfo.PluginInitInfo _PluginInit;
        private FrameworksGlobalObjects _ObjectBag;
        private State _PluginState = State.Idle;
        private readonly Dictionary<Type, MarshalByRefObject> SingletonServices = new Dictionary<Type, MarshalByRefObject>();

        #region IPlugin

        public virtual Type PluginType
        {
            get { return typeof(IServicePlugin); }
        }

        public virtual void Initialize(PluginHostInfo.PluginInitInfo PluginInit, FrameworksGlobalObjects ObjectBag)
        {
            // The first start info is kept; a new object bag replaces the old one.
            if (_PluginInit == null) _PluginInit = PluginInit;
            if (ObjectBag != null) _ObjectBag = ObjectBag;
        }

        protected PluginHostInfo.PluginInitInfo PluginInit
        {
            get { return _PluginInit; }
        }

        protected string ConfigId
        {
            get { return _PluginInit == null ? null : _PluginInit.ConfigurationId; }
        }

        protected FrameworksGlobalObjects ObjectBag
        {
            get { return _ObjectBag; }
        }

        #endregion

        #region IPluginEqualityHandling

        public bool IsEqual(IPluginEqualityHandling Testee)
        {
            return PluginEqualityHandling.IsEqual(this, Testee);
        }

        public bool IsEqualInstance(IPluginEqualityHandling Testee)
        {
            return PluginEqualityHandling.IsEqualInstance(this, Testee);
        }

        public bool IsEqualType(IPluginEqualityHandling Testee)
        {
            return PluginEqualityHandling.IsEqualType(this, Testee);
        }

        #endregion

        #region IPluginStateHandling

        public virtual State PluginState
        {
            get { return _PluginState; }
            protected set
            {
                if (value != _PluginState)
                {
                    State oldState = _PluginState;
                    _PluginState = value;
                    PluginStateChangedHandler handler = _PluginStateChanged;
                    if (handler != null) handler(this, new PluginStateChangedEventArgs(oldState, value));
                }
            }
        }

        private PluginStateChangedHandler _PluginStateChanged;
        public virtual event PluginStateChangedHandler PluginStateChanged
        {
            add { _PluginStateChanged += value; }
            remove { _PluginStateChanged -= value; }
        }

        public virtual RemoteEventHandler AddStateChangedEventHandler()
        {
            return RemoteEventHandler.AddHandler(this, "PluginStateChanged");
        }

        public virtual bool RemoveStateChangedEventHandler(RemoteEventHandler Handler)
        {
            return RemoteEventHandler.RemoveHandler(this, "PluginStateChanged", Handler);
        }

        #endregion

        public virtual KitServiceResult InvokeService(params object[] Params)
        {
            return KitServiceResult.NotExecuted;
        }

        #region Services

        /// <summary>
        /// Returns the service implementing the interface with the given full name, marshalled for the
        /// caller, or null when this plug-in has none.
        /// </summary>
        public virtual ObjRef GetService(string ServiceTypeFullName, object[] Parameters)
        {
            return null;
        }

        /// <summary>
        /// Creates the service of the given type. A type marked [KitSingletonService] is created once
        /// per KitService and shared by later requests; any other (a [KitDisposableService] is disposed
        /// by its requester) is created anew for each request. A service whose constructor takes the
        /// configuration id and its providing KitService in front of the parameters gets this plug-in's
        /// ConfigId and the plug-in itself there; one taking only the configuration id gets the ConfigId.
        /// </summary>
        protected MarshalByRefObject GetSingletonService(Type ServiceType, object[] Parameters)
        {
            const System.Reflection.BindingFlags flags = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic;
            object[] parameters = Parameters ?? new object[0];
            bool singleton = Attribute.IsDefined(ServiceType, typeof(KitSingletonServiceAttribute), false);
            lock (SingletonServices)
            {
                MarshalByRefObject service;
                if (!singleton || !SingletonServices.TryGetValue(ServiceType, out service))
                {
                    object[] args = parameters;
                    foreach (System.Reflection.ConstructorInfo constructor in ServiceType.GetConstructors(flags))
                    {
                        System.Reflection.ParameterInfo[] infos = constructor.GetParameters();
                        if (infos.Length == parameters.Length + 2 && infos[0].ParameterType == typeof(string) && infos[1].ParameterType.IsInstanceOfType(this))
                        {
                            args = new object[parameters.Length + 2];
                            args[0] = ConfigId;
                            args[1] = this;
                            Array.Copy(parameters, 0, args, 2, parameters.Length);
                            break;
                        }
                        if (infos.Length == parameters.Length + 1 && infos[0].ParameterType == typeof(string))
                        {
                            args = new object[parameters.Length + 1];
                            args[0] = ConfigId;
                            Array.Copy(parameters, 0, args, 1, parameters.Length);
                        }
                    }
                    service = Activator.CreateInstance(ServiceType, flags, null, args, null) as MarshalByRefObject;
                    if (singleton) SingletonServices.Add(ServiceType, service);
                }
                return service;
            }
        }

        /// <summary>
        /// Marshals a service for a remote caller, as what it is: a singleton service is asked for
        /// under several of its interfaces (024 MainWindowHandling as IMainWindowHandlingInit by the
        /// menu, as IMainWindowHandling by the windows), and an object marshalled once keeps the type
        /// it was first marshalled as (Mono), so a proxy typed as one interface would not cast to the other.
        /// </summary>
        public static ObjRef ServiceToObjRef(Type ServiceType, MarshalByRefObject Service)
        {
            if (Service == null) return null;
            return RemotingServices.Marshal(Service);
        }

        /// <summary>
        /// Asks the service plug-in (local or remote) for the service TService.
        /// </summary>
        public static TService GetService<TService>(KitService Provider, params object[] Parameters) where TService : class
        {
            if (Provider == null) return null;
            ObjRef service = Provider.GetService(typeof(TService).FullName, Parameters ?? new object[0]);
            if (service == null) return null;
            return RemotingServices.Unmarshal(service) as TService;
        }

        #endregion

        #region Management

        protected virtual List<object> GetManagementInfo()
        {
            // The plug-in attributes tell which creation ids the service is registered under.
            List<object> infos = new List<object>();
            infos.Add(string.Format("{0}: {1}", GetType().FullName, PluginState));
            infos.Add(Attribute.GetCustomAttributes(GetType(), typeof(PluginAttribute), true));
            return infos;
        }

        protected virtual bool DoManagementCommand(ParamContainer Params)
        {
            return false;
        }

        /// <summary>Entry for the management page; runs GetManagementInfo in the service's domain.</summary>
        public ParamContainer ManagementInfo()
        {
            return new ParamContainer(GetManagementInfo().ToArray());
        }

        /// <summary>Entry for the management page; runs DoManagementCommand in the service's domain.</summary>
        public bool ManagementCommand(ParamContainer Params)
        {
            return DoManagementCommand(Params);
        }

        public static ParamContainer GetManagementInfo(KitService Service)
        {
            return Service == null ? null : Service.ManagementInfo();
        }

        public static bool DoManagementCommand(KitService Service, ParamContainer Params)
        {
            return Service != null && Service.ManagementCommand(Params);
        }

        #endregion
    }
}
