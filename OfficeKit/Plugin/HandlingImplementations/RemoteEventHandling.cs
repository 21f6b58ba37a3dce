/*
 * Static helpers that forward to RemoteEventHandler. Adding and removing pass the client and event
 * name to its static AddHandler and RemoveHandler, while GetRemoteEventHandler returns a new
 * handler without registering it.
 */
using IxvoTia.OfficeKit.Plugin.HandlingInterfaces;
using IxvoTia.OfficeKit.RemoteLoader;

namespace IxvoTia.OfficeKit.Plugin.HandlingImplementations
{
    public static class RemoteEventHandling
    {
        public static RemoteEventHandler GetRemoteEventHandler(IRemoteEventHandling Client)
        {
            return new RemoteEventHandler();
        }
        public static RemoteEventHandler AddRemoteEventHandler(IRemoteEventHandling Client, string EventName)
        {
            return RemoteEventHandler.AddHandler(Client, EventName);
        }
        public static bool RemoveRemoteEventHandler(IRemoteEventHandling Client, string EventName, RemoteEventHandler Handler)
        {
            return RemoteEventHandler.RemoveHandler(Client, EventName, Handler);
        }
    }
}
