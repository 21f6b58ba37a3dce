using IxvoTia.OfficeKit.Plugin.PluginInterfaces;

namespace IxvoTia.OfficeKit
{
    /// <summary>
    /// Holds the settings manager that provides the global GUI setup (palette) of the windows.
    /// </summary>
    internal static class GUISetupProvider
    {
        private static ISettingsManager SettingsManager;

        /// <summary>
        /// Called by the framework whenever the required components have a (new) settings manager.
        /// </summary>
        internal static void _FrameworkInternalAttachNotify(ISettingsManager SettingsManager)
        {
            GUISetupProvider.SettingsManager = SettingsManager;
        }
    }
}
