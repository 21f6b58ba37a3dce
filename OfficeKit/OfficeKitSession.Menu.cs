using System;
using System.Collections.Generic;
using System.Diagnostics;
using IxvoTia.OfficeKit.LifetimeServices;
using IxvoTia.OfficeKit.Plugin.HandlingInterfaces;
using IxvoTia.OfficeKit.Plugin.PluginInterfaces;
using IxvoTia.OfficeKit.RemoteLoader;

namespace IxvoTia.OfficeKit
{
    /// <summary>
    /// Menu clicks of the session: the clicked entry's plug-in is created in its domain and opened,
    /// modal plug-ins until they close, modeless ones watched until they end.
    /// </summary>
    internal sealed partial class OfficeKitSession
    {
        void PluginMenuClick_Transmitter(MarshalByRefObject sender, IEventArgsWrapped e)
        {
            int menuIndex = (int)e.GetEventArg("PluginId");
            PluginHostInfo PHI = Managers.Components.GetPluginInfoFromMenuIndex(menuIndex);
            string creationId = PHI.InitInfo.PluginCreationId;
            // Internal entries (e.g. #Internal.DbAdminTools.DB_Backup) are the host's own requests:
            // right check, restart question and restart, as a plug-in asking for them gets.
            if (creationId.StartsWith("#"))
            {
                Managers.Components.RemoteLoader_PluginCreationRequested(creationId, new ParamContainer());
                return;
            }

            IPlugin plugin = Managers.Components.CreatePlugin<IPlugin>(creationId);
            if (plugin == null)
            {
                Trace.WriteLineIf(Loader.PublicTrace.TraceError, "Plugin konnte nicht erzeugt werden: " + creationId, "OfficeKitSession");
                return;
            }

            PluginContainer<IPlugin> container = new PluginContainer<IPlugin>((MarshalByRefObject)plugin);
            if (plugin is IModelessDialogUIHandling)
            {
                ModelessPlugInfo.AddPluginClosedWatcher(OpenModelessPlugins, container, GarbageCollection);
                ((IModelessDialogUIHandling)plugin).Start();
            }
            else
            {
                using (container)
                {
                    if (plugin is IModalDialogUIHandling)
                    {
                        ((IModalDialogUIHandling)plugin).OpenModal();
                    }
                    else if (plugin is IInvokeServiceHandling)
                    {
                        ((IInvokeServiceHandling)plugin).InvokeService();
                    }
                }
                GarbageCollection.SceduleCleanUp();
            }
        }

        sealed partial class ModelessPlugInfo
        {
            /// <summary>
            /// Ends every modeless plug-in still open; each one removes itself from the list when its
            /// state changes to closed.
            /// </summary>
            internal static void CloseAllModelessPluginsInList(List<ModelessPlugInfo> LookupList)
            {
                ModelessPlugInfo[] infos;
                lock (LookupList)
                {
                    infos = LookupList.ToArray();
                }
                foreach (ModelessPlugInfo info in infos)
                {
                    PluginContainer<IPlugin> container = info.PC;
                    if (container == null) continue;
                    IModelessDialogUIHandling plugin = container.Plugin as IModelessDialogUIHandling;
                    if (plugin == null) continue;
                    try
                    {
                        plugin.End();
                    }
                    catch (System.Runtime.Remoting.RemotingException)
                    {
                        // The plug-in's domain is already gone.
                    }
                }
            }
        }
    }
}
