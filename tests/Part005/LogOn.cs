using System.Security.Principal;
using System.Threading;
using IxvoTia.OfficeKit;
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
        public static void As(string DataBaseName, string Connection, RightFlagDictionary Rights = null)
        {
            var id = new OfficeKitIdentity("test", "Test", new byte[16], 1, "T", "Tester", "", "", "", "", 0, new byte[0]);
            Thread.CurrentPrincipal = new LogOn()._CreatePrincipal(id, Rights, DataBaseName, Connection, DataBaseTypes.Access2000,
                Connection, DataBaseTypes.Access2000, null, null);
        }

        /// <summary>The first user's logon: every right in the global scope.</summary>
        public static void AsAdministrator(string DataBaseName, string Connection)
        {
            var rights = new RightFlagDictionary();
            typeof(RightFlagDictionary).GetMethod("Grant", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                .Invoke(rights, new object[] { UserAccessRights.StandardScopesDb.Global, UserAccessRights.Right.All });
            As(DataBaseName, Connection, rights);
        }
    }
}
