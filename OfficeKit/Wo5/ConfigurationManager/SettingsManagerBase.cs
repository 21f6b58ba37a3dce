/*
 * Abstract base adding only a protected constructor over SettingsManager.
 */
namespace IxvoTia.Wo5.ConfigurationManager
{
    public abstract class SettingsManagerBase : IxvoTia.OfficeKit.Plugin.SettingsManager
    {
        protected SettingsManagerBase()
            : base()
        {
        }
    }
}
