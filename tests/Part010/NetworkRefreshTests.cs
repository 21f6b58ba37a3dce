using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using IxvoTia.OfficeKit.Data;
using IxvoTia.OfficeKit.DataBase.DataTableTyping;
using IxvoTia.Tests.Part005;
using Xunit;

namespace IxvoTia.Tests.Part010
{
    /// <summary>
    /// 016's TTableUpdateRequest: the check for rows stored at other desks (or by other windows) since this desk's
    /// last check, which 010's settings service runs every minute and hands to the data-base manager as a refresh.
    /// </summary>
    [Collection("Wo5 database")]     // one database user at a time: the data-access statics are per process
    public class NetworkRefreshTests : IClassFixture<Wo5Database>
    {
        readonly Wo5Database Db;

        public NetworkRefreshTests(Wo5Database Db)
        {
            this.Db = Db;
        }

        [Fact]
        public void APaymentStoredWhileTheCheckRunsComesWithThisCheckOrTheNext()
        {
            LogOn.As(Db.Connection, Db.Connection);
            string own = OfficeKit.Remoting.FrameworkSecurity.SecurityCodeNumbers.ToString(new byte[16]);
            DateTime now = DateTime.Now;
            using (IDbAccessHelpers h = Db.Open())
            {
                int payment = Convert.ToInt32(h.InsertData("TZahlungsverkehrVorgang", new[] { "ZahlungsverkehrVorgangTyp_FixedChoiceID", "TouchDate", "Geloescht", "Gedruckt" },
                    new object[] { 1, now.AddMinutes(-5), false, false }, true));
                int request = Convert.ToInt32(h.InsertData("TTableUpdateRequest", new[] { "LastChange", "TableName", "ComputerID" }, new object[] { now, "TZahlungsverkehrVorgang", own }, true));
                h.InsertData("TTableUpdateRequestDetail", new[] { "TableUpdateRequestID", "ComputerID", "LastCheckDate" }, new object[] { request, own, now.AddMinutes(-1) }, true);

                // the payment printed meanwhile: its save (its TouchDate taken as the save began) is stored while the check
                // runs, at the moment the check sets this desk's stamp (a trigger stands in for the other connection)
                h.ExecuteQuery("CREATE TRIGGER TestStoredMeanwhile BEFORE UPDATE ON TTableUpdateRequestDetail BEGIN UPDATE TZahlungsverkehrVorgang SET Gedruckt = 1, TouchDate = '"
                    + now.AddSeconds(-5).ToString("yyyy-MM-dd HH:mm:ss") + "' WHERE ZahlungsverkehrVorgangID = " + payment + "; END", null);
                DataSet first = TTableUpdateRequest.GetDataSetWithNeededRefreshes(h);
                h.ExecuteQuery("DROP TRIGGER TestStoredMeanwhile", null);
                // the save's notification of the network (NotifyTableChangesToNetwork) found the stamp not yet set: the table's last change only
                h.ExecuteQuery("UPDATE TTableUpdateRequest SET LastChange = ? WHERE TableUpdateRequestID = ?", null, now.AddSeconds(2), request);
                DataSet second = TTableUpdateRequest.GetDataSetWithNeededRefreshes(h);

                Func<DataSet, int[]> keys = ds => ds == null || !ds.Tables.Contains("TZahlungsverkehrVorgang") ? new int[0]
                    : ds.Tables["TZahlungsverkehrVorgang"].Rows.Cast<DataRow>().Select(r => Convert.ToInt32(r[0])).ToArray();
                Assert.Contains(payment, keys(first).Concat(keys(second)));
            }
        }

        [Fact]
        public void ABankAccountOfATableThatCouldNotBeReadComesWithTheNextCheck()
        {
            LogOn.As(Db.Connection, Db.Connection);
            string own = OfficeKit.Remoting.FrameworkSecurity.SecurityCodeNumbers.ToString(new byte[16]);
            DateTime now = DateTime.Now;
            using (IDbAccessHelpers h = Db.Open())
            {
                int account = Convert.ToInt32(h.InsertData("TZahlungsverkehrKonto", new[] { "Bank", "TouchDate" }, new object[] { "Sparkasse", now.AddMinutes(-5) }, true));
                int request = Convert.ToInt32(h.InsertData("TTableUpdateRequest", new[] { "LastChange", "TableName", "ComputerID" }, new object[] { now, "TZahlungsverkehrKonto", own }, true));
                h.InsertData("TTableUpdateRequestDetail", new[] { "TableUpdateRequestID", "ComputerID", "LastCheckDate" }, new object[] { request, own, now.AddMinutes(-10) }, true);

                // the accounts can't be read while the check runs (the table held elsewhere: here renamed for that time)
                h.ExecuteQuery("ALTER TABLE TZahlungsverkehrKonto RENAME TO TZahlungsverkehrKontoWeg", null);
                DataSet first;
                try { first = TTableUpdateRequest.GetDataSetWithNeededRefreshes(h); }
                finally { h.ExecuteQuery("ALTER TABLE TZahlungsverkehrKontoWeg RENAME TO TZahlungsverkehrKonto", null); }
                Assert.False(first.Tables.Contains("TZahlungsverkehrKonto"));

                DataSet second = TTableUpdateRequest.GetDataSetWithNeededRefreshes(h);
                Assert.True(second != null && second.Tables.Contains("TZahlungsverkehrKonto"));
                Assert.Contains(account, second.Tables["TZahlungsverkehrKonto"].Rows.Cast<DataRow>().Select(r => Convert.ToInt32(r[0])));
            }
        }

        [Fact]
        public void ACustomerAndHisBankAccountStoredOnANewDatabaseComeWithTheNextCheck()
        {
            AppDomain domain = AppDomain.CreateDomain("Part010", null, new AppDomainSetup { ApplicationBase = AppDomain.CurrentDomain.BaseDirectory });
            try { Assert.Equal("TPerson 1, TZahlungsverkehrKonto 1", ((Desk)domain.CreateInstanceAndUnwrap(typeof(Desk).Assembly.FullName, typeof(Desk).FullName)).SaveAndCheck()); }
            finally { AppDomain.Unload(domain); }
        }

        public sealed class Desk : MarshalByRefObject
        {
            /// <summary>
            /// On a new database (no table told to the network yet): a customer and his bank account stored, touched now, and
            /// told to the network as the data-base manager tells their save (both tables at once); then the check: its tables
            /// with the stored rows.
            /// </summary>
            public string SaveAndCheck()
            {
                var db = new Wo5Database();
                string shared = Path.Combine(OfficeKit.Helpers.OfficeKitHelpers.GetInstallationBasePath(), "Plugins", "KIT_Shared");
                Directory.CreateDirectory(shared);
                File.Copy(Path.Combine(Wo5Database.InstallDir, "Plugins", "KIT_Shared", "KIT.NetworkRefresh.GetAll.grid"), Path.Combine(shared, "KIT.NetworkRefresh.GetAll.grid"), true);
                LogOn.As("Part010", db.Connection);
                OfficeKit.Plugin.PluginInterfaces.IDataBaseManager dbm;
                OfficeKit.Plugin.PluginInterfaces.ISettingsManager sm;
                Part006.OwnDomainHost.Start(db, new string[0], out dbm, out sm);
                DateTime now = DateTime.Now;
                using (IDbAccessHelpers h = db.Open())
                {
                    h.InsertData("TPerson", new[] { "Nachname", "TouchDate" }, new object[] { "Fischer", now }, false);
                    h.InsertData("TZahlungsverkehrKonto", new[] { "Bank", "TouchDate" }, new object[] { "Sparkasse", now }, false);
                    TTableUpdateRequest.NotifyTableChangesToNetwork((DbAccessHelpers)h, new[] { new KeyValuePair<string, DateTime>("TPerson", now), new KeyValuePair<string, DateTime>("TZahlungsverkehrKonto", now) });
                    DataSet changes = TTableUpdateRequest.GetDataSetWithNeededRefreshes(h);
                    return string.Join(", ", changes.Tables.Cast<DataTable>().Select(t => t.TableName + " " + t.Rows.Count));
                }
            }
        }
    }
}
