using System;
using IxvoTia.OfficeKit.LifetimeServices;
using IxvoTia.OfficeKit.Plugin.HandlingInterfaces;
using IxvoTia.OfficeKit.RemoteLoader;

namespace IxvoTia.OfficeKit.Plugin.PluginInterfaces
{
    /// <summary>
    /// Every plug-in: it names the interface it is used through and is initialised by the host with its
    /// start info and the framework's object bag.
    /// </summary>
    public interface IPlugin
    {
        Type PluginType { get; }

        void Initialize(PluginHostInfo.PluginInitInfo PluginInit, FrameworksGlobalObjects ObjectBag);
    }

    /// <summary>A plug-in without user interface.</summary>
    public interface IServicePlugin : IPlugin
    {
    }

    /// <summary>A service plug-in that is invoked once and reports its state.</summary>
    public interface IModalServicePlugin : IServicePlugin, IPluginEqualityHandling, IPluginStateHandling, IInvokeServiceHandling, IKitLifetimeHandling
    {
    }

    public interface IDisposableModalServicePlugin : IModalServicePlugin, IDisposable
    {
    }

    /// <summary>A plug-in window opened modally.</summary>
    public interface IModalUIPlugin : IPlugin, IModalDialogUIHandling, IPluginEqualityHandling, IKitLifetimeHandling
    {
    }

    /// <summary>A plug-in window started, paused and ended by its caller.</summary>
    public interface IModelessUIPlugin : IPlugin, IModelessDialogUIHandling, IPluginStateHandling, IPluginEqualityHandling, IKitLifetimeHandling
    {
    }

    [Serializable]
    public sealed class PluginIdEventArgs : EventArgs
    {
        private readonly int _PluginId;

        public PluginIdEventArgs(int PluginId)
        {
            _PluginId = PluginId;
        }

        /// <summary>Index of the clicked entry in the menu entries the menu was created with.</summary>
        public int PluginId
        {
            get { return _PluginId; }
        }
    }

    public delegate void MenuPluginClickHandler(object sender, PluginIdEventArgs e);

    /// <summary>
    /// The main menu: a modeless plug-in whose entries report clicks by index (event "MenuPluginClick").
    /// </summary>
    public interface IMainMenu : IModelessUIPlugin, IRemoteEventHandling, IDisposableHandling
    {
        event MenuPluginClickHandler MenuPluginClick;
    }
}
