using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Remoting;
using IxvoTia.OfficeKit;
using IxvoTia.OfficeKit.Data;
using IxvoTia.OfficeKit.Data.Conditions.Compare;
using IxvoTia.OfficeKit.Data.Conditions.Objects;
using IxvoTia.OfficeKit.DataBase.DataTableTyping;
using IxvoTia.OfficeKit.Logon;
using IxvoTia.OfficeKit.Plugin;
using IxvoTia.OfficeKit.Plugin.PluginInterfaces;
using IxvoTia.OfficeKit.RemoteLoader;
using Xunit;

namespace IxvoTia.Tests.Part028
{
    /// <summary>
    /// The payment list (028 Zahlungsverkehr) behind the licence gate, in a domain of its own: its data set
    /// definition loaded through the data-base manager the host creates, and the list's delete (AnyTable.DeleteRows).
    /// </summary>
    public sealed class PaymentListTests : IDisposable
    {
        readonly AppDomain Domain = AppDomain.CreateDomain("Part028", null, new AppDomainSetup { ApplicationBase = AppDomain.CurrentDomain.BaseDirectory });

        public void Dispose()
        {
            AppDomain.Unload(Domain);
        }

        [Fact]
        public void ASepaTransferIsListedWithItsPurposeAndLeavesTheListWhenDeleted()
        {
            var In = (Inside)Domain.CreateInstanceAndUnwrap(typeof(Inside).Assembly.FullName, typeof(Inside).FullName);
            string[] r = In.ListDeleteList();
            // listed on the SEPA page (type 11) with its purpose line; after the delete it is marked, not listed
            Assert.Equal(new[] { "1 11 Lieferant AG DE89370400440532013000 123.45 Rechnung 4711", "0", "True" }, r);
        }

        public sealed class Inside : MarshalByRefObject
        {
            const string Folder = "028_IxvoTiaWo5Zahlungsverkehr";
            const string Uri = "grid://localhost/Plugins/" + Folder + "/KIT.ZahlungsverkehrVerwaltung_Zahlungsvorgänge.Allgemein";

            public string[] ListDeleteList()
            {
                // the definition where data set URIs look for it (below the installation base)
                string to = Path.Combine(IxvoTia.OfficeKit.Helpers.OfficeKitHelpers.GetInstallationBasePath(), "Plugins", Folder);
                Directory.CreateDirectory(to);
                foreach (string f in Directory.GetFiles(Path.Combine(Part005.Wo5Database.InstallDir, "Plugins", Folder), "*.grid"))
                    File.Copy(f, Path.Combine(to, Path.GetFileName(f)), true);
                var db = new Part005.Wo5Database();
                using (IDbAccessHelpers h = db.Open())
                {
                    object id = h.InsertData("TZahlungsverkehrVorgang", new[] { "ZahlungsverkehrVorgangTyp_FixedChoiceID", "FFirma", "FIBAN", "FBIC", "Datum", "Betrag", "Geloescht", "Gedruckt" },
                                 new object[] { 11, "Lieferant AG", "DE89370400440532013000", "COBADEFFXXX", DateTime.Today, 123.45m, false, false }, true);
                    h.InsertData("TZahlungsverkehrVorgangDetail", new[] { "ZahlungsverkehrVorgangID", "ZeilenNummer", "VerwendungsZweck" }, new object[] { Convert.ToInt32(id), 1, "Rechnung 4711" }, true);
                }
                Part005.LogOn.As("Part028", db.Connection);

                // the data-base manager as the host creates it, through the local loader
                IDataBaseManager dbm;
                ISettingsManager sm;
                Part006.OwnDomainHost.Start(db, new string[0], out dbm, out sm);

                var result = new List<string>();
                DataSet listed = List(dbm);
                DataTable main = listed.Tables["TZahlungsverkehrVorgang"];
                foreach (DataRow row in main.Rows)
                {
                    var names = IxvoTia.OfficeKit.Shared.DataColumnParser.GetMappingDictionary(main);
                    DataRow line = row.GetChildRows("TZahlungsverkehrVorgang_TZahlungsverkehrVorgangDetail").Single();
                    result.Add(string.Join(" ", new[] { main.Rows.Count.ToString(), row[names["ZahlungsverkehrVorgangTyp"]].ToString(), row[names["Firma"]].ToString(),
                        row[names["IBAN"]].ToString(), Convert.ToDecimal(row[names["Betrag"]]).ToString(System.Globalization.CultureInfo.InvariantCulture),
                        line[IxvoTia.OfficeKit.Shared.DataColumnParser.GetMappingDictionary(line.Table)["Verwendungszweck"]].ToString() }));
                }
                // the list's delete: the rows go to the manager as their typed table's delete data set
                Assert.True(AnyTable.DeleteRows(dbm, main.Rows.Cast<DataRow>().ToArray(), true));
                result.Add(List(dbm).Tables["TZahlungsverkehrVorgang"].Rows.Count.ToString());
                using (IDbAccessHelpers h = db.Open())
                {
                    var t = new DataTable();
                    h.FillTable(t, "SELECT Geloescht FROM TZahlungsverkehrVorgang WHERE ZahlungsverkehrVorgangTyp_FixedChoiceID = 11");
                    result.Add(t.Rows[0][0].ToString());
                }
                return result.ToArray();
            }

            static DataSet List(IDataBaseManager Manager)
            {
                return DbManager.CreateSession((DbManager)Manager, Uri, null)
                    .GetDataSet(new EQUAL<int>(new FULLYQUALIFIEDFIELD<int>("[TZahlungsverkehrVorgang].[ZahlungsverkehrVorgangTyp_FixedChoiceID]"), new LITERAL<int>(11)));
            }
        }
    }
}
