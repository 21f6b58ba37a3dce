using System;
using IxvoTia.OfficeKit.Plugin.HandlingInterfaces;

namespace IxvoTia.OfficeKit.Plugin.PluginInterfaces
{
    /// <summary>
    /// A set of named feature switches (for example "GlobalSettings.&lt;Setting&gt;.Edit"), handed
    /// out by a KitService through GetService.
    /// </summary>
    public interface IFeatureSetService
    {
        /// <summary>
        /// False if the feature set does not know the feature; otherwise Value tells whether it is
        /// granted.
        /// </summary>
        bool TryGetValue(string Feature, out bool Value);
    }

    /// <summary>
    /// A service handed out by a KitService through GetService that is invoked (for example
    /// modally, as an editor) and disposed after use.
    /// </summary>
    public interface IDisposableModalService : IInvokeServiceHandling, IDisposable
    {
    }
}
