using System.Collections.Generic;
using IxvoTia.OfficeKit.Plugin.HandlingInterfaces;

namespace IxvoTia.OfficeKit.Plugin.PluginInterfaces
{
    /// <summary>
    /// The global settings service (KIT.SettingsManager.Default).
    /// </summary>
    public interface ISettingsManager : IServicePlugin, IInvokeServiceHandling
    {
        SettingsManager.SettingsDictionaryContainer Settings { get; }

        uint SettingsGeneration { get; }

        /// <summary>
        /// The exported palette all windows use.
        /// </summary>
        byte[] GlobalGUISetup { get; }

        /// <summary>
        /// Sets a setting and stores it at once; false if it could not be stored.
        /// </summary>
        bool SetSetting(SettingsManager.GlobalSetting Setting, object value);

        /// <summary>
        /// Sets a setting and stores it at once or, while no database is available, later.
        /// </summary>
        bool UnsaveSetSetting(SettingsManager.GlobalSetting Setting, object value);

        bool SetSettings(params KeyValuePair<SettingsManager.GlobalSetting, object>[] values);

        bool UnsaveSetSettings(params KeyValuePair<SettingsManager.GlobalSetting, object>[] values);
    }
}
