using System.Security.Principal;
using System.Threading;
using IxvoTia.OfficeKit.Data;
using IxvoTia.OfficeKit.Logon;

namespace IxvoTia.Tests.Part005
{
    /// <summary>
    /// Puts on the thread the principal the logon (behind the licence gate) would have produced:
    /// a user on the given data database, no licence.
    /// </summary>
    public sealed class LogOn : PrincipalAccess
    {
        public static void As(string DataBaseName, string Connection)
        {
            var id = new OfficeKitIdentity("test", "Test", new byte[16], 1, "T", "Tester", "", "", "", "", 0, new byte[0]);
            Thread.CurrentPrincipal = new LogOn()._CreatePrincipal(id, null, DataBaseName, Connection, DataBaseTypes.Access2000,
                Connection, DataBaseTypes.Access2000, null, null);
        }
    }
}
