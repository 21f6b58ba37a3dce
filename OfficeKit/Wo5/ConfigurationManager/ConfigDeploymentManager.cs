namespace IxvoTia.Wo5.ConfigurationManager
{
    using OfficeKit.Plugin.Communication;
    using OfficeKit.Plugin.PluginInterfaces;
    using System;
    using OfficeKit.Plugin;
    using OfficeKit.RemoteLoader;
    using System.Diagnostics;
    using OfficeKit.Helpers;
    using static OfficeKit.Helpers.OperationThread;
    using OfficeKit.Plugin.HandlingInterfaces;
    using OfficeKit.LifetimeServices;

    [ServicePlugin("KIT", "ConfigDeployment", "Default")]
    [KitSingletonService]
    public sealed class ConfigDeploymentManager : ConfigurationDeploymentManagerBase
    {
        private string ConfigId;

        private FrameworksGlobalObjects ObjectBag;

        public ConfigDeploymentManager()
        {
        }

        /// <summary>
        /// The Type that the Plugin should support.
        /// </summary>
        public override Type PluginType
        {
            get
            {
                return typeof(IDisposableModalServicePlugin);
            }
        }

        /// <summary>
        /// Lets the plugin do its initialization
        /// </summary>
        /// <param name="ConfigId">The configuration id of the plugin</param>
        /// <param name="ObjectBag">The bag of the plugins global objects of the host process</param>
        public void Initialize(string ConfigId, FrameworksGlobalObjects ObjectBag)
        {
            // The first configuration id given is kept. A call with a different id returns here
            // and leaves the object bag unchanged.
            if (this.ConfigId == null)
            {
                this.ConfigId = ConfigId;
            }
            else
            {
                if (this.ConfigId != ConfigId)
                {
                    return;
                }
            }
            // The object bag is set only once. Later calls with the same id keep the first bag.
            if (this.ObjectBag != null)
            {
                return;
            }
            this.ObjectBag = ObjectBag;
        }

        /// <summary>Called if the state of the plugin has changed</summary>
        /// <param name="oldState">The old state</param>
        /// <param name="newState">The new state</param>
        private void OnPluginStateChanged(State oldState, State newState)
        {
            if (this.PluginStateChanged != null)
            {
                this.PluginStateChanged(this, new PluginStateChangedEventArgs(oldState, newState));
            }
        }

        /// <summary>Returns an implementation of the RemoteEventHandler for the internal plugin event.</summary>
        public override RemoteEventHandler AddStateChangedEventHandler()
        {
            // The event name must match the PluginStateChanged event declared in this class, or
            // remote handlers cannot attach.
            return RemoteEventHandler.AddHandler(this, "PluginStateChanged");
        }

        /// <summary>
        /// Removes an implementation of the RemoteEventHandler from the internal plugin event.
        /// </summary>           
        /// <param name="Handler">The RemoteEventHandler object</param> 
        /// <returns>Returns if the event is empty after the removal</returns>
        public override bool RemoveStateChangedEventHandler(RemoteEventHandler Handler)
        {
            // Uses the same event name as AddStateChangedEventHandler. The result is true when no
            // handler is left.
            return RemoteEventHandler.RemoveHandler(this, "PluginStateChanged", Handler);
        }

        public override void Initialize(PluginHostInfo.PluginInitInfo PluginInit, FrameworksGlobalObjects ObjectBag)
        {
        }

        /// <summary>Invokes a plugin specific service</summary>
        /// <returns>The result of the invocation</returns>
        /// <param name="Params">The parameters that are given to the end of plugin</param>
        public override KitServiceResult InvokeService(params object[] Params)
        {
            // An empty parameter list, or a first parameter of any other type, gives ServiceFailed
            // rather than an exception.
            if (Params.Length > 0)
            {
                // This is tested before IOperationFeedback, so an object that implements both gets
                // the messages directly, with the "{0}" prefix still in place.
                if (Params[0] is ICallbackMessages)
                {
                    return InvokeServiceImpl(((ICallbackMessages)(Params[0])));
                }
                else
                {
                    if (Params[0] is IOperationFeedback)
                    {
                        IOperationFeedback Feedback = ((IOperationFeedback)(Params[0]));
                        // Each message starts with a "{0}" placeholder. Formatting it with an
                        // empty string drops the prefix before it reaches the feedback channel.
                        using (CallbackMessages CallbackMsg = new CallbackMessages(this, delegate(CallbackMessages sender, string Message) { Feedback.SendMessage((string.Format(Message, string.Empty)), KitMessageType.Information); }))
                        {
                            return InvokeServiceImpl(CallbackMsg);
                        }
                    }
                }
            }
            return KitServiceResult.ServiceFailed;
        }

        private KitServiceResult InvokeServiceImpl(ICallbackMessages Messages)
        {
            // The "{0}" placeholder is left for the receiver to fill in.
            Messages.SendMessage("{0}Default Konfiguration prüfen...");
            if (Loader.PublicTrace.TraceInfo)
            { Trace.WriteLine("Default Konfiguration prüfen...", "ConfigManager"); }
            // The host sees success only when the refresh returns true. Otherwise the service
            // reports "ungeprüft" and returns ServiceFailed.
            if (RefreshDefaultConfig(Messages))
            {
                Messages.SendMessage("{0}Default Konfiguration aktuell.");
                if (Loader.PublicTrace.TraceInfo)
                { Trace.WriteLine("Default Konfiguration aktuell.", "ConfigManager"); }
                return KitServiceResult.ServiceSuccesfull;
            }
            Messages.SendMessage("{0}Default Konfiguration ungeprüft.");
            if (Loader.PublicTrace.TraceInfo)
            { Trace.WriteLine("Default Konfiguration ungeprüft.", "ConfigManager"); }
            return KitServiceResult.ServiceFailed;

        }

        public override event PluginStateChangedHandler PluginStateChanged;
    }
}
