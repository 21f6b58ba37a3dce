/*
 * Drives the print paths for inventory lists, cash books and free calculation lists, and the
 * article lookup of a new inventory entry, each inside a fresh AppDomain. Each test creates Inside
 * in that domain and calls PrintMarkedList with a plug-in name, a grid field, a distinct flag and
 * a form type name. PrintMarkedList copies the plug-in folders, seeds the database, logs on,
 * starts the host and reruns the config deployment. A WinForms timer then plays the user in the
 * modal window, and the call returns the text of files that appeared in the printer folder
 * meanwhile. For "InventurlisteDiskret" it hands over to TypeNumber instead, which returns the
 * values the typed entry took.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using IxvoTia.OfficeKit.Data;
using IxvoTia.OfficeKit;
using IxvoTia.OfficeKit.Plugin;
using IxvoTia.OfficeKit.Plugin.PluginInterfaces;
using IxvoTia.OfficeKit.Plugin.HandlingInterfaces;
using IxvoTia.OfficeKit.RemoteLoader;
using Xunit;

namespace IxvoTia.Tests.Part012
{
    /// <summary>
    /// Inventurlisten (verwalten), Drucken's "Markierte Inventurliste" / "drucken" (PrintMasterDistinct, Print_Distinct):
    /// the marked list is printed by InventurlisteDiskret as the print service "Print+Normal" through the print manager
    /// (023) with the report its pack ships, onto the List &amp; Label stand-in's printer; its first "drucken" prints all lists
    /// through the list window itself (also 025's free calculation lists).
    /// </summary>
    public sealed class InventoryPrintTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new class instance per test, so every test gets its own domain, and
        /// Dispose drops everything loaded into it; ApplicationBase is the current base directory
        /// so the test assembly, and Inside with it, resolves there.
        /// </summary>
        readonly AppDomain Domain = AppDomain.CreateDomain("Part012i", null, new AppDomainSetup { ApplicationBase = AppDomain.CurrentDomain.BaseDirectory });

        public void Dispose()
        {
            // Unloading discards the plug-in assemblies, forms and static state that Inside
            // loaded; the Inside proxy is dead after this.
            AppDomain.Unload(Domain);
        }

        [Fact]
        public void TheMarkedInventoryListIsPrintedOnThePrinter()
        {
            // Inside derives from MarshalByRefObject, so the unwrapped object is a proxy and
            // PrintMarkedList runs inside Domain; only the resulting string crosses back.
            string printed = ((Inside)Domain.CreateInstanceAndUnwrap(typeof(Inside).Assembly.FullName, typeof(Inside).FullName)).PrintMarkedList();
            // Both the seeded list name and its detail row must be in the output, which shows that
            // the print took the list together with its entries.
            Assert.Contains("Lager Januar", printed);
            Assert.Contains("Schraube M6", printed);
        }

        [Fact]
        public void TheMarkedCashBookIsPrintedOnThePrinter()
        {
            // Kassenbücher (verwalten): the marked book is printed by KassenbuchDiskret as the print service "Print+Normal"
            // with the report 023's pack ships (no window, no question for a missing report)
            string printed = ((Inside)Domain.CreateInstanceAndUnwrap(typeof(Inside).Assembly.FullName, typeof(Inside).FullName)).PrintMarkedList("KassenbuchVerwaltung", "DGVMainKassenbuch");
            // The expected text is the table and column name followed by the seeded value, which
            // is how the printed output is required to render that field.
            Assert.Contains("TKassenBuch.Beschriftung: Kasse Januar", printed);
        }

        [Fact]
        public void AllInventoryListsAndAllFreeListsArePrintedWithTheirEntries()
        {
            // Drucken's first "drucken" (the list window's own print of all lists): the entries come with the lists
            var In = (Inside)Domain.CreateInstanceAndUnwrap(typeof(Inside).Assembly.FullName, typeof(Inside).FullName);
            // With Distinct false the first "drucken" entry is clicked, the window's print of all
            // lists; the seeded detail must still come with it.
            Assert.Contains("Schraube M6", In.PrintMarkedList(Distinct: false));
            // The free list's form type name differs from its plug-in name, so Window is passed to
            // find the open form; "Material" is the seeded detail row.
            Assert.Contains("Material", In.PrintMarkedList("FreieBerechnungslisteVerwaltung", "DGVMain", false, "FreieBerechnungslisteVerwalten"));
        }

        [Fact]
        public void AnEntryTakesItsArticlesNameVatPurchasePriceAndStock()
        {
            // Inventurlisten (verwalten), Neu: the number typed into an entry looks up its article; its VAT is shown in percent
            var In = (Inside)Domain.CreateInstanceAndUnwrap(typeof(Inside).Assembly.FullName, typeof(Inside).FullName);
            // Traced: the typed "A-100" finds the article, so the name becomes "Schraube M8" (not
            // the seeded "Schraube M6"), the VAT choice 2 reads 0.19, the purchase row gives 0.1
            // and the stock row 100, and the VAT cell formats as "19.00 %".
            Assert.Equal("Schraube M8 0.19 0.1 100 19.00 %", In.PrintMarkedList("InventurlisteDiskret", "DGVDetail"));
        }

        public sealed class Inside : MarshalByRefObject
        {
            /// <summary>
            /// Reaches private fields and methods of the forms and menus, both instance and static
            /// ones.
            /// </summary>
            const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;

            public string PrintMarkedList(string List = "InventurlistenVerwaltung", string Grid = "DGVMainInventurliste", bool Distinct = true, string Window = null)
            {
                // Assemblies the domain cannot find are loaded by simple name from the install
                // directory; returning null leaves the normal load failure in place.
                AppDomain.CurrentDomain.AssemblyResolve += (s, e) =>
                {
                    string file = Path.Combine(Part005.Wo5Database.InstallDir, new AssemblyName(e.Name).Name + ".dll");
                    return File.Exists(file) ? Assembly.LoadFrom(file) : null;
                };
                // the plug-ins with their data sets and the print manager with its pack, below the installation as the build lays them out
                foreach (string folder in new[] { "012_IxvoTiaWo5Buchhaltung", "023_IxvoTia", "025_IxvoTiaWo5Sonstiges", "KIT_Shared" })
                {
                    // The loader looks below the installation base path, so each folder is copied
                    // there and existing files are overwritten.
                    string into = Path.Combine(IxvoTia.OfficeKit.Helpers.OfficeKitHelpers.GetInstallationBasePath(), "Plugins", folder);
                    Directory.CreateDirectory(into);
                    foreach (string f in Directory.GetFiles(Path.Combine(Part005.Wo5Database.InstallDir, "Plugins", folder)))
                        File.Copy(f, Path.Combine(into, Path.GetFileName(f)), true);
                }
                string plugins = Path.Combine(IxvoTia.OfficeKit.Helpers.OfficeKitHelpers.GetInstallationBasePath(), "Plugins");
                var db = new Part005.Wo5Database();
                using (IDbAccessHelpers h = db.Open())
                {
                    // The value InsertData returns is used below as the foreign key of dependent
                    // rows, here as the InventurID of the detail.
                    object list = h.InsertData("TInventur", new[] { "Bezeichnung", "Geloescht" }, new object[] { "Lager Januar", false }, true);
                    h.InsertData("TInventurDetail", new[] { "InventurID", "Nummer", "Bezeichnung", "PreisEKNetto", "BestandLagerCalculated", "BestandLagerVerified" },
                        new object[] { list, "A-100", "Schraube M6", 0.1m, 100d, 98d }, true);
                    // This person of type 7 is only the PersonID that the cash book row needs.
                    object owner = h.InsertData("TPerson", new[] { "PersonTyp_FixedChoiceID", "Firma", "Geloescht" }, new object[] { 7, "Eigner GmbH", false }, true);
                    h.InsertData("TKassenBuch", new[] { "KassenBuchTyp_FixedChoiceID", "PersonID", "Beschriftung", "DatumStart", "BestandAnfang", "Geloescht" },
                        new object[] { 1, owner, "Kasse Januar", new DateTime(2026, 1, 1), 0m, false }, true);
                    // The article carries the same number "A-100" that TypeNumber types; its
                    // purchase and stock rows supply the 0.1 and 100 read back there.
                    object article = h.InsertData("TArtikel", new[] { "ArtikelTyp_FixedChoiceID", "ArtikelMWSt_FixedChoiceID", "Nummer", "Bezeichnung" }, new object[] { 1, 2, "A-100", "Schraube M8" }, true);
                    h.InsertData("TArtikelEinkauf", new[] { "ArtikelID", "Netto" }, new object[] { article, 0.1m }, true);
                    h.InsertData("TArtikelBestand", new[] { "ArtikelID", "BestandFrei" }, new object[] { article, 100d }, true);
                    // The free list's total of 20 matches its single detail: 2 × 10 × 1 = 20.
                    object free = h.InsertData("TFreieBerechnungsListe", new[] { "TouchDate", "Bezeichnung", "GesamtSumme", "Geloescht" }, new object[] { DateTime.Now, "Liste A", 20m, false }, true);
                    h.InsertData("TFreieBerechnungsListeDetail", new[] { "FreieBerechnungsListeID", "Bezeichnung", "Anzahl", "EinzelPreis", "Faktor", "Summe" }, new object[] { free, "Material", 2d, 10d, 1d, 20d }, true);
                }
                Part005.LogOn.As("Part012", db.Connection);
                IDataBaseManager dbm;
                ISettingsManager sm;
                // The Sonstiges plug-in is among the four assemblies started so that the free
                // calculation list window exists.
                Loader loader = Part006.OwnDomainHost.Start(db, new[] { Path.Combine(plugins, "012_IxvoTiaWo5Buchhaltung", "IxvoTia.Wo5.Buchhaltung.dll"),
                    Path.Combine(plugins, "023_IxvoTia", "IxvoTia.Wo5.PrintManager.dll"), Path.Combine(plugins, "025_IxvoTiaWo5Sonstiges", "IxvoTia.Wo5.Sonstiges.dll"), Path.Combine(Part005.Wo5Database.InstallDir, "Plugins", "KIT.GlobalTasks.dll") }, out dbm, out sm);
                // a new installation: the start's config deployment stores the letterhead and the shipped report projects
                foreach (string pack in Directory.GetFiles(Path.Combine(plugins, "023_IxvoTia"), "*.ConfigPack"))
                    File.Delete(pack.Replace(IxvoTia.OfficeKit.Helpers.OfficeKitHelpers.GetInstallationBasePath(), IxvoTia.OfficeKit.Helpers.OfficeKitHelpers.GetApplicationDataPath(IxvoTia.Wo5.Constants.Wo5Consts.PrgSectionBase)) + ".done");
                using (var messages = new IxvoTia.OfficeKit.Plugin.Communication.CallbackMessages(null, (sender, message) => { }))
                    new IxvoTia.Wo5.ConfigurationManager.ConfigDeploymentManager().InvokeService(messages);

                // Files already in the printer folder are recorded first, so that only this call's
                // output is read at the end.
                string printer = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "ListLabel12 printer");
                var before = Directory.Exists(printer) ? Directory.GetFiles(printer).ToList() : new List<string>();
                // The entry lookup needs no print, so it branches off before any list window is
                // opened.
                if (List == "InventurlisteDiskret")
                    return TypeNumber(loader);
                var window = (IModalDialogUIHandling)loader.CreatePluginInstance("KIT." + List + ".Allgemein");
                // A WinForms timer ticks on the UI thread while OpenModal runs its message loop,
                // so its handler can act on the open form.
                var steps = new Timer { Interval = 500 };
                steps.Tick += (s, e) =>
                {
                    // The handler waits until the form is visible and its grid has rows, then
                    // stops the timer so that the steps below run only once.
                    Form f = Application.OpenForms.Cast<Form>().FirstOrDefault(x => x.GetType().Name == (Window ?? List));
                    if (f == null || !f.Visible) return;
                    var grid = (DataGridView)f.GetType().GetField(Grid, Any).GetValue(f);
                    if (grid.Rows.Count < 1) return;
                    steps.Stop();
                    // The first row becomes the marked list that the distinct print takes.
                    grid.Rows[0].Selected = true;
                    // Drucken's menu as its drop-down builds it: "Markierte Inventurliste" / "drucken"
                    f.GetType().GetMethod("CreateCMI_MasterPrint", Any).Invoke(f, null);
                    object menu = f.GetType().GetField("OkButtonPrintSplit", Any).GetValue(f);
                    Func<object, System.Collections.IEnumerable> items = o => (System.Collections.IEnumerable)o.GetType().GetProperty("Items").GetValue(o);
                    // The top-level items and one level of their sub-items are flattened, and only
                    // those whose Text is "drucken" are kept.
                    var entries = items(menu.GetType().GetProperty("KitContextMenuItems").GetValue(menu)).Cast<object>().SelectMany(o => new[] { o }.Concat(o.GetType().GetProperty("Items") != null ? items(o).Cast<object>() : new object[0]))
                        .Where(i => i.GetType().GetProperty("Text") != null && (string)i.GetType().GetProperty("Text").GetValue(i) == "drucken");
                    // The menu holds two "drucken" entries: the last one prints the marked list,
                    // the first one prints all lists.
                    object print = Distinct ? entries.Last() : entries.First();
                    print.GetType().GetMethod("PerformClick").Invoke(print, null);
                    // Closing the form ends OpenModal, so control returns here.
                    f.Close();
                };
                steps.Start();
                Part006.OwnDomainHost.Bounded("KIT." + List + ".Allgemein", () => window.OpenModal());
                // Only files new since the snapshot are read, joined with newlines; with no
                // printer folder the result is empty.
                string[] files = Directory.Exists(printer) ? Directory.GetFiles(printer).Except(before).ToArray() : new string[0];
                return string.Join("\n", files.Select(File.ReadAllText));
            }

            /// <summary>A new inventory list: "A-100" typed into the number of the row for new entries, then the next cell.</summary>
            static string TypeNumber(Loader loader)
            {
                // seen stays null if the form never shows up.
                string seen = null;
                var window = (IModalDialogUIHandling)loader.CreatePluginInstance("KIT.InventurlisteDiskret.NeuVonTemplate+Normal");
                var steps = new Timer { Interval = 500 };
                steps.Tick += (s, e) =>
                {
                    Form f = Application.OpenForms.Cast<Form>().FirstOrDefault(x => x.GetType().Name == "InventurlisteDiskret" && x.Visible);
                    if (f == null) return;
                    steps.Stop();
                    var grid = (DataGridView)f.GetType().GetField("DGVDetail", Any).GetValue(f);
                    // A column is matched by the end of its DataPropertyName, taking the first
                    // match; a name with no match throws.
                    Func<string, DataGridViewColumn> column = name => grid.Columns.Cast<DataGridViewColumn>().First(c => c.DataPropertyName.EndsWith(name));
                    grid.Focus();
                    // Row 0 is the row for new entries; entering edit mode there and marking the
                    // cell dirty makes the typed number a pending edit.
                    grid.CurrentCell = grid[column("Nummer").Index, 0];
                    grid.BeginEdit(false);
                    grid.EditingControl.Text = "A-100";
                    grid.NotifyCurrentCellDirty(true);
                    // Moving to the next cell commits the number, as the user's move would, and
                    // this is what triggers the article lookup.
                    grid.CurrentCell = grid[column("Bezeichnung").Index, 0];
                    var row = ((System.Data.DataRowView)grid.Rows[0].DataBoundItem).Row;
                    // InvariantCulture keeps the decimal point as ".", so the raw values read 0.19
                    // and 0.1 and not a comma form.
                    seen = string.Join(" ", new[] { "Bezeichnung", "MWSt", "EK netto", "Bestand berechnet" }.Select(c => Convert.ToString(row[column(c).DataPropertyName], System.Globalization.CultureInfo.InvariantCulture)))
                        + " " + grid[column("MWSt").Index, 0].FormattedValue;
                    ((Button)f.GetType().GetField("OkButtonOK", Any).GetValue(f)).PerformClick();
                };
                steps.Start();
                Part006.OwnDomainHost.Bounded("KIT.InventurlisteDiskret.NeuVonTemplate+Normal", () => window.OpenModal());
                // This holds what the tick collected before OK closed the form, or null if the
                // form never appeared.
                return seen;
            }
        }
    }
}
