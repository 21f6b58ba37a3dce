/*
 * Puts a config pack into the folder of the configuration manager's assembly and runs the
 * deployment service twice, checking TConfigData after each run. The pack is built by reflection
 * on the manager's non-public nested pack type. The first run must insert one row for the pack's
 * access string with its data, version and Deploy level. It must also write a ".done" marker under
 * the application data path that names the connection in brackets. After that row is deleted, a
 * second run must insert nothing. The pack and the marker are deleted in finally.
 */
using System;
using System.IO;
using System.Reflection;
using IxvoTia.OfficeKit.Data;
using IxvoTia.OfficeKit.Helpers;
using IxvoTia.OfficeKit.Memento;
using IxvoTia.OfficeKit.Plugin.Communication;
using IxvoTia.OfficeKit.Plugin.HandlingInterfaces;
using IxvoTia.Tests.Part005;
using IxvoTia.Wo5.ConfigurationManager;
using IxvoTia.Wo5.Constants;
using Xunit;

namespace IxvoTia.Tests.Part010
{
    /// <summary>
    /// 013's config deployment (KIT.ConfigDeployment.Default) applies a ConfigPack lying in the
    /// installation folder to TConfigData once per database, as the start-up's
    /// RequiredComponentsManager.DoConfigDeployment invokes it.
    /// </summary>
    [Collection("Wo5 database")]
    public class ConfigDeploymentTests : IClassFixture<Wo5Database>
    {
        /// <summary>
        /// Static is left out because only a constructor, an instance property and an instance
        /// method are looked up with these flags.
        /// </summary>
        const BindingFlags Any = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        readonly Wo5Database Db;

        public ConfigDeploymentTests(Wo5Database Db)
        {
            this.Db = Db;
        }

        /// <summary>Writes the pack as the manager writes one: the pack's own GetPath and SerializeToDisk.</summary>
        static string WritePack(string AccessString, byte[] Data)
        {
            // The pack type is nested and non-public, so it is reached by reflection. Its
            // constructor takes a version plus access strings and data arrays that pair up by
            // index.
            Type pack = typeof(ConfigurationDeploymentManagerBase).GetNestedType("ConfigDefaultDeploymentPack", BindingFlags.NonPublic);
            object p = Activator.CreateInstance(pack, Any, null, new object[] { new Version(1, 2, 3), new[] { AccessString }, new byte[][] { Data } }, null);
            pack.GetProperty("AssotiatedAssembly").SetValue(p, Path.GetFileName(typeof(ConfigurationDeploymentManagerBase).Assembly.Location));
            return (string)pack.GetMethod("ConvertToConfigDefaultDeploymentPackAndWrite", Any).Invoke(p, null);
        }

        static KitServiceResult Deploy()
        {
            // The callback drops every message; the using block disposes the message sink after
            // InvokeService returns.
            using (CallbackMessages messages = new CallbackMessages(null, delegate(CallbackMessages sender, string Message) { }))
                return new ConfigDeploymentManager().InvokeService(messages);      // a new service, as at each start
        }

        [Fact]
        public void PackIsAppliedToTConfigDataOncePerDatabase()
        {
            LogOn.As(Db.Connection, Db.Connection);
            // A fresh Guid keeps the access string unique, so the query sees only this run's row
            // even if rows from earlier runs are left in the database.
            string accessString = "KIT.Test.ConfigPack." + Guid.NewGuid().ToString("N");
            // The data are the buffer of an empty filter memento, so the row holds a real
            // serialized state.
            byte[] data = FilterService_DataTable.GetState(new FilterService_DataTable()).SerializeToBuffer();
            string file = WritePack(accessString, data);
            // The marker sits at the pack's path with the install base swapped for the application
            // data folder and ".done" added at the end.
            string done = file.Replace(OfficeKitHelpers.GetInstallationBasePath(), OfficeKitHelpers.GetApplicationDataPath(Wo5Consts.PrgSectionBase)) + ".done";
            // The joins turn the access string and level key ids into the access string text and
            // security level, and "?" is the one positional parameter.
            const string select = "SELECT TConfigData.ConfigDataID, TConfigData.Data, TConfigData.VersionMajor, TConfigData.VersionMinor, TConfigData.VersionRevision, TConfigAccessLevelKeys.SecurityLevel "
                + "FROM (TConfigData INNER JOIN TConfigAccessString ON TConfigData.ConfigAccessStringID = TConfigAccessString.ConfigAccessStringID) "
                + "INNER JOIN TConfigAccessLevelKeys ON TConfigData.ConfigAccessLevelKeysID = TConfigAccessLevelKeys.ConfigAccessLevelKeysID WHERE TConfigAccessString.AccessString = ?";
            try
            {
                Assert.Equal(Path.GetDirectoryName(typeof(ConfigurationDeploymentManagerBase).Assembly.Location), Path.GetDirectoryName(file));
                // The pack's version 1.2.3 appears in the file name with underscores.
                Assert.Matches(@"\.1_2_3\.ConfigPack$", file);
                Assert.Equal(KitServiceResult.ServiceSuccesfull, Deploy());

                using (IDbAccessHelpers db = Db.Open())
                {
                    System.Data.DataTable rows = db.DbQueryTable(select, new object[] { accessString });
                    Assert.Equal(1, rows.Rows.Count);
                    Assert.Equal(data, (byte[])rows.Rows[0]["Data"]);
                    Assert.Equal("1.2.3", string.Format("{0}.{1}.{2}", rows.Rows[0]["VersionMajor"], rows.Rows[0]["VersionMinor"], rows.Rows[0]["VersionRevision"]));
                    // A deployed row must carry the Deploy security level.
                    Assert.Equal((int)DbConfigLevel.Deploy, Convert.ToInt32(rows.Rows[0]["SecurityLevel"]));
                    Assert.Contains("[" + Db.Connection + "]", File.ReadAllText(done));

                    // marked as treated for this database: a second start leaves TConfigData alone
                    db.ExecuteQueryExt("DELETE FROM TConfigData WHERE ConfigDataID = ?", new object[] { rows.Rows[0]["ConfigDataID"] });
                    // The marker still names this database, so the service succeeds and leaves the
                    // deleted row absent.
                    Assert.Equal(KitServiceResult.ServiceSuccesfull, Deploy());
                    Assert.Equal(0, db.DbQueryTable(select, new object[] { accessString }).Rows.Count);
                }
            }
            finally
            {
                File.Delete(file);
                File.Delete(done);
            }
        }
    }
}
