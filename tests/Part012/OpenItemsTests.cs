using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using IxvoTia.OfficeKit.Data;
using IxvoTia.OfficeKit.Plugin;
using IxvoTia.OfficeKit.Plugin.HandlingInterfaces;
using IxvoTia.OfficeKit.Plugin.PluginInterfaces;
using IxvoTia.OfficeKit.RemoteLoader;
using Xunit;

namespace IxvoTia.Tests.Part012
{
    /// <summary>
    /// Offene Posten und Mahnungsverlauf (verwalten), behind the licence gate in a domain of its own: the user ticks
    /// "Gebucht" of an open invoice and closes the window; the invoice is stored as paid (status 5, its amount paid, the
    /// booking date) and so leaves the open items.
    /// </summary>
    public sealed class OpenItemsTests : IDisposable
    {
        readonly AppDomain Domain = AppDomain.CreateDomain("Part012o", null, new AppDomainSetup { ApplicationBase = AppDomain.CurrentDomain.BaseDirectory });

        public void Dispose()
        {
            AppDomain.Unload(Domain);
        }

        [Fact]
        public void TickingGebuchtMarksTheInvoicePaid()
        {
            var In = (Inside)Domain.CreateInstanceAndUnwrap(typeof(Inside).Assembly.FullName, typeof(Inside).FullName);
            Assert.Equal(new[] { "5 119 119", "1" }, In.TickGebucht());
        }

        public sealed class Inside : MarshalByRefObject
        {
            const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;

            public string[] TickGebucht()
            {
                System.Threading.Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.InvariantCulture;
                foreach (string folder in new[] { "012_IxvoTiaWo5Buchhaltung", "KIT_Shared" })
                {
                    string into = Path.Combine(IxvoTia.OfficeKit.Helpers.OfficeKitHelpers.GetInstallationBasePath(), "Plugins", folder);
                    Directory.CreateDirectory(into);
                    foreach (string f in Directory.GetFiles(Path.Combine(Part005.Wo5Database.InstallDir, "Plugins", folder)))
                        File.Copy(f, Path.Combine(into, Path.GetFileName(f)), true);
                }
                var db = new Part005.Wo5Database();
                using (IDbAccessHelpers h = db.Open())
                {
                    // a customer (with his additions row, as the customer window stores him) and his saved invoice of two months ago
                    object kunde = h.InsertData("TPerson", new[] { "PersonTyp_FixedChoiceID", "NachName", "Firma", "Geloescht" }, new object[] { 1, "Muster", "Muster GmbH", false }, true);
                    h.InsertData("TPersonFremdZusaetze", new[] { "PersonID", "Nummer" }, new object[] { kunde, "10001" }, true);
                    h.InsertData("TVorgang", new[] { "VorgangTyp_FixedChoiceID", "VorgangStatus_FixedChoiceID", "PersonID_Fremd", "VorgangNummer", "Datum", "BetragGesamt", "BetragZahlung", "Geloescht" },
                                 new object[] { 11, 4, kunde, "R_01", DateTime.Today.AddMonths(-2), 119m, 119m, false }, true);
                }
                Part005.LogOn.AsAdministrator("Part012", db.Connection);
                IDataBaseManager dbm;
                ISettingsManager sm;
                Loader loader = Part006.OwnDomainHost.Start(db, new[] { Path.Combine(IxvoTia.OfficeKit.Helpers.OfficeKitHelpers.GetInstallationBasePath(), "Plugins", "012_IxvoTiaWo5Buchhaltung", "IxvoTia.Wo5.Buchhaltung.dll"),
                    Path.Combine(Part005.Wo5Database.InstallDir, "Plugins", "KIT.GlobalTasks.dll") }, out dbm, out sm);

                var window = (IModalDialogUIHandling)loader.CreatePluginInstance("KIT.OffenePosten.Allgemein");
                var user = new Timer { Interval = 500 };
                user.Tick += (s, e) =>
                {
                    Form f = Application.OpenForms.Cast<Form>().FirstOrDefault(x => x.GetType().Name == "OffenePostenVerwaltung");
                    if (f == null || !f.Visible) return;
                    var grid = (DataGridView)f.GetType().GetField("DGVMainOffenePosten", Any).GetValue(f);
                    if (grid.Rows.Count < 1) return;
                    user.Stop();
                    // the click into the box of the invoice's "Gebucht"
                    grid.CurrentCell = grid.Rows[0].Cells["GebuchtColumn"];
                    // (the grid edits the cell it enters)
                    if (grid.IsCurrentCellInEditMode || grid.BeginEdit(false))
                    {
                        ((IDataGridViewEditingCell)grid.CurrentCell).EditingCellFormattedValue = true;
                        grid.NotifyCurrentCellDirty(true);
                        grid.EndEdit();
                    }
                    ((Button)typeof(IxvoTia.OfficeKit.GUIBase.BaseForms.Wo5MainWindow).GetField("OkButtonOK", Any).GetValue(f)).PerformClick();
                };
                user.Start();
                window.OpenModal();

                using (IDbAccessHelpers h = db.Open())
                {
                    var t = new DataTable();
                    h.FillTable(t, "SELECT VorgangStatus_FixedChoiceID, BetragZahlung, BetragGezahlt FROM TVorgang");
                    var d = new DataTable();
                    h.FillTable(d, "SELECT COUNT(*) FROM TVorgangDatum WHERE VorgangID = 1 AND Datum IS NOT NULL");
                    return new[] { string.Join(" ", t.Rows[0].ItemArray.Select(x => Convert.ToString(x, System.Globalization.CultureInfo.InvariantCulture))),
                        Convert.ToString(d.Rows[0][0]) };
                }
            }
        }
    }
}
