using System.Configuration;

namespace IxvoTia.OfficeKit.Properties
{
    /// <summary>
    /// Settings of the host: the creation id of the main menu and the last external plug-in folder.
    /// </summary>
    internal sealed class Settings : ApplicationSettingsBase
    {
        private static readonly Settings defaultInstance = (Settings)Synchronized(new Settings());

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        [ApplicationScopedSetting]
        [DefaultSettingValue("KIT.MainMenu.Default")]
        public string MainMenu_PluginID
        {
            get { return (string)this["MainMenu_PluginID"]; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string ExternalPluginPath
        {
            get { return (string)this["ExternalPluginPath"]; }
            set { this["ExternalPluginPath"] = value; }
        }
    }
}
