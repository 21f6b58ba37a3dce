/*
 * Finds plugin assemblies through the shared ComponentManager instance and registers them with the
 * framework. Each method attaches the given InitializationMessageHandler to the manager's
 * InitializationMessage event for its own work only. It detaches the handler in a finally block,
 * so messages stop reaching it even when scanning throws. ScanFolderPlugins returns its list
 * without registering it, so the list can be searched with FindPlugin or passed to AddPlugins
 * later.
 */
using System;
using System.Collections.Generic;
using IxvoTia.OfficeKit.RemoteLoader;
using static IxvoTia.OfficeKit.SplashScreenBase;

namespace IxvoTia.OfficeKit.Logon
{
    internal static class PluginScanner
    {
        internal static void ScanAndAddStandardPlugins(InitializationMessageHandler MessageHandler)
        {
            ComponentManager ComponentManager = ComponentManager.GetInstance();

            ComponentManager.InitializationMessage += MessageHandler;
            try 
            {
                // Null is passed as the handler because this method has already subscribed
                // MessageHandler, and subscribing it again in AddPlugins would deliver each
                // message twice. Standard plugins are added with TryAsRequiredComponent set to
                // false.
                AddPlugins(null, ComponentManager.CheckAllFrameworkFoldersForPlugins(), false);
            }
            finally
            {
                ComponentManager.InitializationMessage -= MessageHandler;
            }
        }

        internal static void ScanAndAddFolderPlugins(
            InitializationMessageHandler MessageHandler,
            String FolderPath, Boolean TryAsRequiredComponent)
        {
            // The handler goes to both steps, and each subscribes and unsubscribes in turn, so no
            // message is delivered twice.
            AddPlugins(MessageHandler, ScanFolderPlugins(MessageHandler, FolderPath), TryAsRequiredComponent);
        }
        internal static List<AssemblyInfo> ScanFolderPlugins(InitializationMessageHandler MessageHandler, String FolderPath)
        {
            List<AssemblyInfo> PluginInfos;

            ComponentManager ComponentManager = ComponentManager.GetInstance();

            ComponentManager.InitializationMessage += MessageHandler;
            try
            {
                PluginInfos = ComponentManager.CheckFolderForPlugins(FolderPath);
            }
            finally
            {
                ComponentManager.InitializationMessage -= MessageHandler;
            }

            return PluginInfos;
        }

        internal static void AddPlugins(InitializationMessageHandler MessageHandler,
                                        List<AssemblyInfo> PluginInfos, 
                                        Boolean TryAsRequiredComponent)
        {
            ComponentManager ComponentManager = ComponentManager.GetInstance();

            ComponentManager.InitializationMessage += MessageHandler;
            try
            {
                // With an empty list nothing is added, and a null list throws here before any
                // plugin is added.
                foreach (AssemblyInfo AI in PluginInfos)
                    ComponentManager.AddPluginsToFramework(AI, TryAsRequiredComponent);
            }
            finally
            {
                ComponentManager.InitializationMessage -= MessageHandler;
            }
        }

        internal static PluginHostInfo FindPlugin(String CreationId, List<AssemblyInfo> PluginInfos)
        {
            PluginHostInfo PHI = null;

            // Searches assemblies in list order and stops at the first plugin whose
            // PluginCreationId equals CreationId. The inner match stores that plugin in PHI, so
            // the result is the first hit, or null when none matches.
            PluginInfos.Exists(
                delegate(AssemblyInfo Testee)
                {
                    return Testee.PluginInfo.Exists(
                                                    delegate(PluginHostInfo TesteePHI)
                                                    {
                                                        if (TesteePHI.InitInfo.PluginCreationId == CreationId)
                                                        {
                                                            PHI = TesteePHI;
                                                            return true;
                                                        }
                                                        return false;
                                                    });
                });

            return PHI;
        }
    }
}
