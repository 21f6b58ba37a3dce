/*
 * Declares the contracts a plug-in may implement, so a host can compare it, follow its state, open
 * it as a modal or modeless dialog, invoke it as a service, call it back, dispose of it, and read
 * its start data and self-description. The two data classes are serializable and read-only after
 * construction, so they cross AppDomain boundaries as copies whose contents stay fixed.
 */
using System;
using IxvoTia.OfficeKit.RemoteLoader;

namespace IxvoTia.OfficeKit.Plugin.HandlingInterfaces
{
    /// <summary>Comparison of plug-ins that may be remote proxies.</summary>
    public interface IPluginEqualityHandling
    {
        /// <summary>
        /// KitService implements all three methods by forwarding to PluginEqualityHandling, where
        /// IsEqual means the same type and the same reference.
        /// </summary>
        bool IsEqual(IPluginEqualityHandling Testee);

        bool IsEqualInstance(IPluginEqualityHandling Testee);

        bool IsEqualType(IPluginEqualityHandling Testee);
    }

    /// <summary>
    /// It is serializable so that a subscriber in another domain receives a copy of the arguments.
    /// </summary>
    [Serializable]
    public sealed class PluginStateChangedEventArgs : EventArgs
    {
        private readonly State _oldState;
        private readonly State _newState;

        public PluginStateChangedEventArgs(State oldState, State newState)
        {
            _oldState = oldState;
            _newState = newState;
        }

        public State oldState
        {
            get { return _oldState; }
        }

        public State newState
        {
            get { return _newState; }
        }
    }

    /// <summary>
    /// KitService raises this with itself as the sender, and only on a real change, so in its
    /// events oldState and newState always differ.
    /// </summary>
    public delegate void PluginStateChangedHandler(object sender, PluginStateChangedEventArgs e);

    /// <summary>Events of a plug-in that a host can listen to across AppDomains by name.</summary>
    public interface IRemoteEventHandling
    {
        RemoteEventHandler GetRemoteEventHandler();

        RemoteEventHandler AddRemoteEventHandler(string EventName);

        bool RemoveRemoteEventHandler(string EventName, RemoteEventHandler Handler);
    }

    /// <summary>State of a plug-in and notification of its changes.</summary>
    public interface IPluginStateHandling
    {
        State PluginState { get; }

        event PluginStateChangedHandler PluginStateChanged;

        /// <summary>
        /// The returned handler is the object a caller later passes to
        /// RemoveStateChangedEventHandler, whose bool result reports the outcome of the removal.
        /// </summary>
        RemoteEventHandler AddStateChangedEventHandler();

        bool RemoveStateChangedEventHandler(RemoteEventHandler Handler);
    }

    public interface IModalDialogUIHandling
    {
        KitDialogResult OpenModal();
    }

    public interface IModelessDialogUIHandling
    {
        void Start();

        void Pause();

        void End();
    }

    public interface IInvokeServiceHandling
    {
        /// <summary>
        /// KitService's default implementation returns NotExecuted (-1) unless a subclass overrides
        /// it.
        /// </summary>
        KitServiceResult InvokeService(params object[] Params);
    }

    /// <summary>Whether the host disposes the plug-in when it has ended.</summary>
    public interface IDisposableHandling : IDisposable
    {
        bool DisposePluginOnEnd { get; }

        /// <summary>
        /// This returns a bool, so the requested value may not take effect; read DisposePluginOnEnd
        /// afterwards for the value actually in force.
        /// </summary>
        bool TrySetDisposeOnEnd(bool DisposePlugin);
    }

    public interface IKitCallbackHandling
    {
        void KitCallBack(string CallBackId);

        void KitCallBack(string CallBackId, params object[] Params);
    }

    /// <summary>Cleans up a plug-in after a fatal error without the normal closing path.</summary>
    public interface IFatalErrorDispose
    {
        void FatalErrorDispose();
    }

    /// <summary>
    /// Lets a host get a plug-in's start data by calling a delegate rather than holding a
    /// PluginInitInfo itself.
    /// </summary>
    public delegate PluginHostInfo.PluginInitInfo GetInitInfoDelegate();

    public interface IProvidePluginInitInfoDelegate
    {
        GetInitInfoDelegate GetDelegate();
    }

    public interface IPluginHelperHandling
    {
        PluginInfo GetPluginInfo();
    }

    /// <summary>
    /// What a plug-in tells about itself: its object bag, configuration id, storage folder (PluginPath) and assembly.
    /// </summary>
    [Serializable]
    public sealed class PluginInfo
    {
        private readonly FrameworksGlobalObjects _ObjectBag;
        private readonly string _ConfigId;
        private readonly string _PluginPath;
        private readonly System.Reflection.AssemblyName _AssemblyName;

        /// <summary>
        /// No argument is checked, so any of them may be null and is returned unchanged by its
        /// property.
        /// </summary>
        public PluginInfo(FrameworksGlobalObjects ObjectBag, string ConfigId, string PluginPath, System.Reflection.AssemblyName AssemblyName)
        {
            _ObjectBag = ObjectBag;
            _ConfigId = ConfigId;
            _PluginPath = PluginPath;
            _AssemblyName = AssemblyName;
        }

        public FrameworksGlobalObjects ObjectBag
        {
            get { return _ObjectBag; }
        }

        public string ConfigId
        {
            get { return _ConfigId; }
        }

        public string PluginPath
        {
            get { return _PluginPath; }
        }

        public System.Reflection.AssemblyName AssemblyName
        {
            get { return _AssemblyName; }
        }
    }
}
