/*
 * Runs one session on its own thread, driven by events from the main menu plugin. OfficeKitRun
 * attaches remote event proxies to the menu and blocks in the menu's Start call. When Start
 * returns it detaches them and runs OfficeKitExit under the captured execution context. The menu's
 * first state change clears the splash through SplashCallback(null), and its FormClosing event
 * records whether follow-up tasks are wanted and closes the open modeless plugins. Finished
 * reports an error to the splash, or otherwise stops the configuration service and, when this is
 * the only process of its name, cleans it and queues logout tasks on the framework thread.
 * ModelessPlugInfo keeps each modeless plugin in a locked shared list until the plugin reports
 * Closed or Aborted.
 */
using IxvoTia.OfficeKit.LifetimeServices;
using IxvoTia.OfficeKit.Plugin.HandlingInterfaces;
using IxvoTia.OfficeKit.Plugin.PluginInterfaces;
using IxvoTia.OfficeKit.RemoteLoader;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Diagnostics;
using System.Windows.Forms;
using System.Diagnostics.CodeAnalysis;

namespace IxvoTia.OfficeKit
{
    internal sealed partial class OfficeKitSession
    {
        /// <summary>
        /// Proxy for the menu's state-changed event; its handler detaches it and sets it to null
        /// after the first event, so the splash callback fires once.
        /// </summary>
        RemoteEventHandlerProxy MenuStateChanged = null;
        RemoteEventHandlerProxy REHP_FormClosing = null;
        RemoteEventHandlerProxy REHP_MenuPlugClick = null;

        OfficeKitManagement Owner = null;
        ExecutionContext Context = null;
        Thread OfficeKitThread = null;
        PluginGarbageCollection GarbageCollection = new PluginGarbageCollection();
        /// <summary>
        /// Modeless plugins still open; entries are added and removed under a lock on this list,
        /// and SessionCleanUp closes whatever remains.
        /// </summary>
        List<ModelessPlugInfo> OpenModelessPlugins = new List<ModelessPlugInfo>();

        public OfficeKitSession(ExecutionContext Context, OfficeKitManagement Owner, Thread OfficeKitThread)
        {
            this.Context = Context;
            this.Owner = Owner;
            this.OfficeKitThread = OfficeKitThread;
        }

        [STAThread]
        internal static void OfficeKitRun(object Param)
        {
            // The log location and software info are set first, before the thread error handler is
            // added and any plugin is touched.
            ErrorHandling.ErrorHandler.LoggingPath = Helpers.OfficeKitHelpers.GetApplicationDataPath(Wo5.Constants.Wo5Consts.PrgSectionLogging);
            ErrorHandling.ErrorHandler.SetSoftwareInfo("WinOffice pro 5.3", "5.313", 1.95, 1.3);

            ErrorHandling.ApplicationErrorHandling.AddThreadErrorHandler();
            // Param must be the session passed as the thread start argument; any other object
            // makes this cast throw.
            OfficeKitSession Session = (OfficeKitSession)Param;

            // The container is disposed after Start returns and the close and click proxies have
            // been detached.
            using (PluginContainer<IMainMenu> MainMenuContainer = new PluginContainer<IMainMenu>(Managers.RequiredComponents.MainMenu as MarshalByRefObject))
            {
                // init remote communication
                Session.REHP_FormClosing = new RemoteEventHandlerProxy(((IRemoteEventHandling)MainMenuContainer.Plugin).AddRemoteEventHandler("FormClosing"));
                Session.REHP_FormClosing.Transmitter += Session.Menu_FormClosingTransmitter;
                Session.REHP_MenuPlugClick = new RemoteEventHandlerProxy(((IRemoteEventHandling)MainMenuContainer.Plugin).AddRemoteEventHandler("MenuPluginClick"));
                Session.REHP_MenuPlugClick.Transmitter += new TransmittedEventHandler(Session.PluginMenuClick_Transmitter);
                
                // This proxy is not detached at the end of the block; its own handler removes
                // itself on the first event.
                Session.MenuStateChanged = new RemoteEventHandlerProxy(((IPluginStateHandling)MainMenuContainer.Plugin).AddStateChangedEventHandler());
                Session.MenuStateChanged.Transmitter += new TransmittedEventHandler(Session.MenuStateChanged_Transmitter);

                // show menu here, menu shown here, because plugins are initialized after the show of the menu
                ((IModelessDialogUIHandling)MainMenuContainer.Plugin).Start();

                // remove remote communication
                Session.REHP_FormClosing.Transmitter -= Session.Menu_FormClosingTransmitter;
                Session.REHP_MenuPlugClick.Transmitter -= Session.PluginMenuClick_Transmitter;
            }

            // OfficeKitExit runs under the context captured at construction and shuts the owner
            // down only when it is called on the session thread.
            ExecutionContext.Run(Session.Context, OfficeKitExit, Session);
        }

        void MenuStateChanged_Transmitter(MarshalByRefObject sender, IEventArgsWrapped e)
        {
            MenuStateChanged.Transmitter -= MenuStateChanged_Transmitter;
            MenuStateChanged = null;
            // Null means no error, whereas Finished passes the exception itself.
            Owner.SplashCallback(null);
        }

        void SessionCleanUp()
        {
            // The disposing flag is raised before the plugins are closed.
            Owner.FrameworkDisposing = true;
            ModelessPlugInfo.CloseAllModelessPluginsInList(OpenModelessPlugins);
        }

        static void OfficeKitExit(object State)
        {
            OfficeKitSession Session = (OfficeKitSession)State;
            if (Thread.CurrentThread == Session.OfficeKitThread)
                Session.Owner.ShutDown();
        }

        /// <summary>
        /// Set only by a user-initiated close of the main menu; Finished queues logout tasks only
        /// when it is true.
        /// </summary>
        bool UseFollowupTasks = false;

        void Menu_FormClosingTransmitter(MarshalByRefObject sender, IEventArgsWrapped e)
        {
            bool Result = false;

            try
            {
                // The typed arguments are used when the wrapper yields real FormClosingEventArgs;
                // any exception here, such as a failed cast, falls back to reading and writing the
                // named arguments.
                System.Windows.Forms.FormClosingEventArgs Args = (System.Windows.Forms.FormClosingEventArgs)e.GetEventArgs();
                Args.Cancel = Result = MainMenuClosing(Args.CloseReason);
            }
            catch
            {
                Result = MainMenuClosing((CloseReason)e.GetEventArg("CloseReason"));
                e.SetEventArg("Cancel", Result);
            }

            // MainMenuClosing returns false for every reason, so cleanup follows every close event
            // that reaches this point.
            if (!Result)
                SessionCleanUp();
        }

        /// <summary>
        /// Example: UserClosing sets UseFollowupTasks and returns false; WindowsShutDown leaves the
        /// flag unchanged and also returns false.
        /// </summary>
        bool MainMenuClosing(CloseReason closeReason)
        {
            switch (closeReason)
            {
                case CloseReason.UserClosing:
                    UseFollowupTasks = true;
                    return false;
            }

            return false;
        }

        internal void Finished(object Error)
        {
            if (Error is Exception)
            {
                Trace.WriteLineIf(Loader.PublicTrace.TraceError, ((Exception)Error).Message, "OfficeKitSession.Finished");
                try
                {
                    Owner.SplashCallback(Error);
                }
                catch { }
            }
            else
            {
                // Stays false if the process lookup or the STOP call throws, which also suppresses
                // the follow-up tasks below.
                bool CleanUp = false;
                try
                {
                    // The current process is included in the result, so a length of 1 means no
                    // other instance is running.
                    Process[] OfficeKitProcesses = Process.GetProcessesByName(Process.GetCurrentProcess().ProcessName);

                    ((IInvokeServiceHandling)Managers.RequiredComponents.ConfigurationManager).InvokeService("STOP");
                    // No other OfficeKit instances
                    if (CleanUp = OfficeKitProcesses.Length <= 1)
                        ((IInvokeServiceHandling)Managers.RequiredComponents.ConfigurationManager).InvokeService("CLEAN");
                }
                catch (Exception exc)
                {
                    System.Diagnostics.Trace.WriteLineIf(Loader.PublicTrace.TraceError, exc.Message, "OfficeKitSession.Finished");
                }

                if (UseFollowupTasks)
                {
                    if (CleanUp)
                    {
                        // Each logout task is queued with its stored value as context and with no
                        // completion notification.
                        foreach (KeyValuePair<ParameterizedThreadStart, object> Task in Managers.TasksAfterLogout)
                            Owner.FrameworkThread.AddTask(Task.Key, null, Task.Value);
                    }
                }
            }
        }

        sealed partial class ModelessPlugInfo
        {
            List<ModelessPlugInfo> LookupList = null;
            PluginContainer<IPlugin> PC = null;
            PluginGarbageCollection Cleanup = null;
            RemoteEventHandlerProxy StateChangedProxy = null;

            /// <summary>
            /// Only IModelessUIPlugin plugins are tracked; the caller drops the new instance, which
            /// stays reachable through the list and its event subscription.
            /// </summary>
            internal static void AddPluginClosedWatcher(List<ModelessPlugInfo> LookupList, PluginContainer<IPlugin> PluginContainer, PluginGarbageCollection Cleanup)
            {
                if (PluginContainer.Plugin is IModelessUIPlugin)
                    new ModelessPlugInfo(LookupList, PluginContainer, Cleanup);
            }

            private ModelessPlugInfo(List<ModelessPlugInfo> LookupList, PluginContainer<IPlugin> PluginContainer, PluginGarbageCollection Cleanup)
            {
                this.LookupList = LookupList;

                if (!this.LookupList.Contains(this))
                    lock (this.LookupList)
                    {
                        this.LookupList.Add(this);
                    }

                PC = PluginContainer;
                this.Cleanup = Cleanup;

                // Without IPluginStateHandling no state watcher is attached, so this class has no
                // Closed or Aborted event on which to remove the entry.
                if (PC.Plugin is IPluginStateHandling)
                {
                    StateChangedProxy = new RemoteEventHandlerProxy(((IPluginStateHandling)PC.Plugin).AddStateChangedEventHandler());
                    StateChangedProxy.Transmitter += new TransmittedEventHandler(StateChangedProxy_Transmitter);
                }
            }

            [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
            void StateChangedProxy_Transmitter(MarshalByRefObject sender, IEventArgsWrapped e)
            {
                State NewState = (State)e.GetEventArg("newState");
                State OldState = (State)e.GetEventArg("oldState");
                switch (NewState)
                {
                    case State.Closed:
                    case State.Aborted:
                        {
                            // The handler detaches first, so a later state event cannot run this
                            // removal a second time.
                            StateChangedProxy.Transmitter -= StateChangedProxy_Transmitter;
                            lock (LookupList)
                            {
                                LookupList.Remove(this);
                            }

                            // The disposable view is taken before PC.Empty() so that the plugin
                            // can still be disposed after the container releases it.
                            IDisposableHandling D = PC.Plugin as IDisposableHandling;
                            PC.Empty();
                            PC = null;

                            if (D != null && D.DisposePluginOnEnd)
                                D.Dispose();

                            // Garbage cleanup is scheduled last, after the plugin has left the
                            // list and been disposed.
                            if (Cleanup != null)
                                Cleanup.SceduleCleanUp();

                            break;
                        }
                    default:
                        break;
                }
            }
        }
    }
}
