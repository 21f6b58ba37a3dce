using System;
using IxvoTia.OfficeKit.Plugin.HandlingInterfaces;

namespace IxvoTia.OfficeKit.LifetimeServices
{
    /// <summary>
    /// Holds a (possibly remote) plug-in for the time of a using block: the plug-in lives with the
    /// container, and on Dispose the binding is released and the plug-in is disposed when it asks
    /// for it (IDisposableHandling.DisposePluginOnEnd) or cannot say.
    /// </summary>
    public sealed class PluginContainer<PluginInterface> : MarshalByRefObject, IDisposable, IDisposedState
        where PluginInterface : class
    {
        private PluginInterface _Plugin;
        private bool _IsDisposed;

        public PluginContainer(MarshalByRefObject Plugin)
        {
            _Plugin = Plugin as PluginInterface;
            IKitLifetimeHandling lifetime = Plugin as IKitLifetimeHandling;
            if (lifetime != null)
            {
                lifetime.LiveWith(this);
            }
        }

        public PluginInterface Plugin
        {
            get { return _Plugin; }
        }

        /// <summary>
        /// Releases the binding without disposing the plug-in; the caller takes it over.
        /// </summary>
        public void Empty()
        {
            PluginInterface plugin = _Plugin;
            _Plugin = null;
            ReleaseBinding(plugin);
        }

        private void ReleaseBinding(PluginInterface plugin)
        {
            IKitLifetimeHandling lifetime = plugin as IKitLifetimeHandling;
            if (lifetime != null)
            {
                try { lifetime.LiveWithout(this); }
                catch (System.Runtime.Remoting.RemotingException) { }
            }
        }

        public bool IsDisposed
        {
            get { return _IsDisposed; }
        }

        public override object InitializeLifetimeService()
        {
            // The container is referenced by the plug-in's sponsor list only; it must not expire
            // before its owner disposes it.
            return null;
        }

        public void Dispose()
        {
            if (_IsDisposed) return;
            _IsDisposed = true;
            PluginInterface plugin = _Plugin;
            _Plugin = null;
            if (plugin == null) return;
            ReleaseBinding(plugin);
            try
            {
                IDisposableHandling handling = plugin as IDisposableHandling;
                IDisposable disposable = plugin as IDisposable;
                if (disposable != null && (handling == null || handling.DisposePluginOnEnd))
                {
                    disposable.Dispose();
                }
            }
            catch (System.Runtime.Remoting.RemotingException) { }
            catch (ObjectDisposedException) { }
        }
    }
}
