/*
 * Keeps one process-wide server object access and also installs it as the number group redirector,
 * so both use that same instance.
 */
using IxvoTia.OfficeKit.RemoteLoader;
using System.Net.Sockets;
using IxvoTia.OfficeKit.Plugin;

namespace IxvoTia.OfficeKit.Data
{
    public static class ServerDbHelpers
    {
        public static IServerObjectAccess Access { get; private set; }
        public static void SetDbServerAccess(IServerObjectAccess Access)
        {
            ServerDbHelpers.Access = Access;
            Wo5.Tools.NumberGroupBase.Redirector = Access;
        }
    }
}
