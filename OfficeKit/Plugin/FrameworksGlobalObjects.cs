using System;
using IxvoTia.OfficeKit.Plugin.PluginInterfaces;
using IxvoTia.OfficeKit.RemoteLoader;

namespace IxvoTia.OfficeKit.Plugin
{
    /// <summary>
    /// The object bag the host hands to every plug-in domain and plug-in: the database manager, the
    /// settings manager and the server access. The managers travel as remote references.
    /// </summary>
    [Serializable]
    public sealed class FrameworksGlobalObjects
    {
        public IDataBaseManager DataBaseManager;

        public ISettingsManager ConfiguratonManager;

        public IServerObjectAccess DbServerAccess;
    }
}
