/*
 * Subscribes to and unsubscribes from a plug-in's PluginStateChanged event through
 * RemoteEventHandler, which finds the event by its name given as a string.
 */
using IxvoTia.OfficeKit.Plugin.HandlingInterfaces;
using IxvoTia.OfficeKit.RemoteLoader;

namespace IxvoTia.OfficeKit.Plugin.HandlingImplementations
{
    /// <summary>
    /// The standard remote subscription to a plug-in's PluginStateChanged event.
    /// </summary>
    public static class PluginStateHandling
    {
        public static RemoteEventHandler AddStateChangedEventHandler(IPluginStateHandling Client)
        {
            // The string must equal the event name declared on IPluginStateHandling, and the
            // compiler would not catch a rename there.
            return RemoteEventHandler.AddHandler(Client, "PluginStateChanged");
        }

        public static bool RemoveStateChangedEventHandler(IPluginStateHandling Client, RemoteEventHandler Handler)
        {
            return RemoteEventHandler.RemoveHandler(Client, "PluginStateChanged", Handler);
        }
    }
}
