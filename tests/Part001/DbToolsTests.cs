using System;
using System.IO;
using System.Reflection;
using System.Security.Principal;
using System.Threading;
using IxvoTia.OfficeKit.Data;
using IxvoTia.OfficeKit.DataBase.DataTableTyping;
using IxvoTia.OfficeKit.Logon;
using IxvoTia.OfficeKit.Plugin.HandlingInterfaces;
using IxvoTia.OfficeKit.Plugin.PluginInterfaces;
using Xunit;
using static IxvoTia.OfficeKit.Helpers.OperationThread;
using static IxvoTia.Tests.Part005.Wo5Database;

namespace IxvoTia.Tests.Part001
{
    /// <summary>
    /// 001's database tools on the two databases its first start makes (UserRequestHandlers.CreateNewUserDB
    /// and CreateNewDatenDB): version rows, DbTools' backup and restore file work, the structure check.
    /// </summary>
    [Collection("Wo5 database")]     // one database user at a time: the data-access statics are per process
    public class DbToolsTests : IDisposable
    {
        static readonly Assembly Tools = Assembly.LoadFrom(Path.Combine(InstallDir, "Tools", "KIT_DbTools", "IxvoTia.WinOfficePro5.DataBase.dll"));
        readonly string Dir = Path.Combine(Path.GetTempPath(), "ixvotia_t1_" + Guid.NewGuid().ToString("N"));
        readonly string UserConnection, DataConnection, DataFile;

        public DbToolsTests()
        {
            Type handlers = Tools.GetType("IxvoTia.WinOfficePro5.DataBase.UserRequestHandlers", true);
            Directory.CreateDirectory(Dir);
            DataFile = Path.Combine(Dir, "Wo5_Daten.lw");
            UserConnection = (string)Static(handlers, "CreateNewUserDB", null, Path.Combine(Dir, "Wo5_Benutzer.lw"), DataBaseTypes.Access2000, "");
            DataConnection = (string)Static(handlers, "CreateNewDatenDB", null, DataFile, DataBaseTypes.Access2000, "");
        }

        public void Dispose()
        {
            GC.Collect();
            GC.WaitForPendingFinalizers();
            try { Directory.Delete(Dir, true); } catch (IOException) { }
        }

        static IDbAccessHelpers Open(string Connection)
        {
            IDbAccessHelpers db = DbAccessHelpers.New("Part001", Connection, DataBaseTypes.Access2000);
            db.Open();
            return db;
        }

        /// <summary>Calls an internal instance method of 001, unwrapping its exception.</summary>
        static object Call(object Target, string Method, params object[] Args)
        {
            try
            {
                return Target.GetType().GetMethod(Method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Invoke(Target, Args);
            }
            catch (TargetInvocationException ex)
            {
                throw ex.InnerException;
            }
        }

        static object Scalar(string Connection, string Sql, params object[] Args)
        {
            using (IDbAccessHelpers db = Open(Connection))
                return db.ExecuteScalarExt(Sql, Args);
        }

        [Fact]
        public void FirstStartMakesBothDatabasesWithOneVersionRowEachAndTheSeedRows()
        {
            Assert.Equal(1.3, Convert.ToDouble(Scalar(UserConnection, "SELECT [Version] FROM [TVersion]")), 3);
            Assert.Equal(1, Convert.ToInt32(Scalar(UserConnection, "SELECT COUNT(*) FROM [TVersion]")));
            Assert.Equal(20, ((byte[])Scalar(UserConnection, "SELECT [UniqueDbId] FROM [TUniqueDbId]")).Length);

            Assert.Equal(1, Convert.ToInt32(Scalar(DataConnection, "SELECT COUNT(*) FROM [TVersion]")));
            Assert.Equal("WinOffice", Scalar(DataConnection, "SELECT [Derivat] FROM [TVersion] WHERE [CompanyId] = ?", "KIT"));
            // the inserts after the structure check: one row per member of the typed table's ID enum, none twice
            Assert.Equal(Enum.GetValues(typeof(TPersonTyp_FixedChoice.ID)).Length,
                         Convert.ToInt32(Scalar(DataConnection, "SELECT COUNT(*) FROM [TPersonTyp_FixedChoice]")));
            Assert.True(Convert.ToBoolean(Scalar(DataConnection, "SELECT [IsTemplate] FROM [TPersonTyp_FixedChoice] WHERE [PersonTyp_FixedChoiceID] = ?", 2)));
        }

        /// <summary>DbTools' own file work (CreateBackup, RestoreBackup) on a DbTools, in the steps of its Backup/Restore buttons.</summary>
        sealed class Window
        {
            readonly object Tools = Activator.CreateInstance(DbToolsTests.Tools.GetType("IxvoTia.WinOfficePro5.DataBase.DbTools", true));
            public readonly string Main, Aktuell, Letzte;

            public Window(string Main)
            {
                this.Main = Main;
                Aktuell = Path.Combine(Main, "Aktuell", "Wo5_Daten.lw.gz");
                Letzte = Path.Combine(Main, "Letzte", "Wo5_Daten.lw.gz");
            }

            bool Call(string Method, string Source, string Destination)
            {
                return (bool)DbToolsTests.Call(Tools, Method, Source, Destination);
            }

            /// <summary>BtnDB_Backup_Click: the newest copy moves to Letzte, a gzip of a temp copy of the data file goes to Aktuell.</summary>
            public void Backup(string DataFile)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(Aktuell));
                Directory.CreateDirectory(Path.GetDirectoryName(Letzte));
                string temp = Path.GetTempFileName();
                File.Copy(DataFile, temp, true);
                if (File.Exists(Aktuell))
                    File.Copy(Aktuell, Letzte, true);
                Assert.True(Call("CreateBackup", temp, Aktuell));
                File.Delete(temp);
            }

            /// <summary>BtnDB_RestoreBackup_Click: a dated safety copy into Restore, then the chosen backup over the data file.</summary>
            public void Restore(string Backup, string DataFile)
            {
                Assert.False(File.Exists(Path.ChangeExtension(DataFile, ".ldb")));
                string restore = Path.Combine(Main, "Restore");
                Directory.CreateDirectory(restore);
                string temp = Path.GetTempFileName();
                File.Copy(DataFile, temp, true);
                Assert.True(Call("CreateBackup", temp, Path.Combine(restore, "Wo5_Daten.lw.gz." + DateTime.Today.ToString("dd.MM.yyyy"))));
                File.Delete(temp);
                Assert.True(Call("RestoreBackup", Backup, DataFile));
            }
        }

        string Bezeichnung()
        {
            return (string)Scalar(DataConnection, "SELECT [Bezeichnung] FROM [TVorgangZahlungsArt_FixedChoice] WHERE [VorgangZahlungsArt_FixedChoiceID] = ?", 9901);
        }

        void SetBezeichnung(string Text)
        {
            using (IDbAccessHelpers db = Open(DataConnection))
                db.UpdateData("TVorgangZahlungsArt_FixedChoice", "WHERE VorgangZahlungsArt_FixedChoiceID = 9901", new[] { "Bezeichnung" }, new object[] { Text });
        }

        [Fact]
        public void BackupKeepsTheNewestTwoCopiesAndRestoreBringsBackTheChosenOne()
        {
            using (IDbAccessHelpers db = Open(DataConnection))
                db.InsertData("TVorgangZahlungsArt_FixedChoice", new[] { "VorgangZahlungsArt_FixedChoiceID", "Bezeichnung" }, new object[] { 9901, "erste" }, false);
            var window = new Window(Path.Combine(Dir, "Backup"));
            window.Backup(DataFile);
            Assert.False(File.Exists(window.Letzte));
            SetBezeichnung("zweite");
            window.Backup(DataFile);
            Assert.True(File.Exists(window.Letzte));
            Assert.Equal(0x1f, File.ReadAllBytes(window.Aktuell)[0]);      // gzip

            SetBezeichnung("geändert");
            window.Restore(window.Letzte, DataFile);
            Assert.Equal("erste", Bezeichnung());
            window.Restore(window.Aktuell, DataFile);
            Assert.Equal("zweite", Bezeichnung());
            // the data as it was before each restore is kept in Restore
            Assert.Single(Directory.GetFiles(Path.Combine(window.Main, "Restore")));
        }

        sealed class Logon : PrincipalAccess
        {
            public static void As(string Data, string User)
            {
                var id = new OfficeKitIdentity("test", "Test", new byte[16], 1, "T", "Tester", "", "", "", "", 0, new byte[0]);
                Thread.CurrentPrincipal = new Logon()._CreatePrincipal(id, null, Data, Data, DataBaseTypes.Access2000, User, DataBaseTypes.Access2000, null, null);
            }
        }

        [Fact]
        public void StructureCheckReportsAMissingTableAndTheCheckServiceRecreatesIt()
        {
            Type wo5 = Tools.GetType("IxvoTia.OfficeKit.DataBase.Maintenance.DataBaseWinOffice5", true);
            object verify = Activator.CreateInstance(Tools.GetType("IxvoTia.WinOfficePro5.DataBase.DbVerifyUtil", true), true);
            Func<bool> verified = () =>
            {
                using (IDbAccessHelpers db = Open(DataConnection))
                    return (bool)Call(verify, "CheckTable", db, "TLizenzComputer");
            };
            Assert.True(verified());
            using (IDbAccessHelpers db = Open(DataConnection))
            {
                db.ExecuteQueryExt("DROP TABLE [TLizenzComputer]");
                // a verifying check reports and changes nothing, not even the version row
                db.ExecuteQueryExt("UPDATE [TVersion] SET [Version] = 1.9");
                Static(wo5, "CheckStructure", db, verify, new object[0]);
                Assert.Equal(1.9, Convert.ToDouble(db.ExecuteScalarExt("SELECT [Version] FROM [TVersion]")), 3);
            }
            Assert.False(verified());

            // the loader's KIT.DbAdminTools.CheckStructure on the logged-on databases
            IPrincipal before = Thread.CurrentPrincipal;
            try
            {
                Logon.As(DataConnection, UserConnection);
                var service = (IModalServicePlugin)Activator.CreateInstance(Tools.GetType("IxvoTia.OfficeKit.DataBase.Maintenance.DataBaseStructureCheckService", true));
                Assert.Equal(KitServiceResult.Ok, service.InvokeService(new OperationFeedback(null)));
            }
            finally
            {
                Thread.CurrentPrincipal = before;
            }
            Assert.True(verified());
            using (IDbAccessHelpers db = Open(DataConnection))
            {
                Assert.Single(db.GetColumns("TLizenzComputer").Select("COLUMN_NAME = 'ComputerUID'"));
                Assert.Equal(1.95, Convert.ToDouble(db.ExecuteScalarExt("SELECT [Version] FROM [TVersion]")), 3);
                Assert.False((bool)Static(wo5, "MustCheckStructure", db));
            }
        }
    }
}
