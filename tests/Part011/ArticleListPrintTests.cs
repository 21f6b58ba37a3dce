using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using IxvoTia.OfficeKit.Data;
using IxvoTia.OfficeKit.Plugin.PluginInterfaces;
using IxvoTia.OfficeKit.Plugin.HandlingInterfaces;
using IxvoTia.OfficeKit.RemoteLoader;
using Xunit;

namespace IxvoTia.Tests.Part011
{
    /// <summary>
    /// Artikel (verwalten), Drucken: "Artikel mit allen Preisen" / "drucken" prints each article with the prices of all its
    /// groups (its own data set, Get_SpecialDS), and "Etiketten" / "drucken" (price group chosen in its dialog) each
    /// article with its price of that group, onto the List &amp; Label stand-in's printer with the reports 023's pack ships.
    /// </summary>
    public sealed class ArticleListPrintTests : IDisposable
    {
        /// <summary>
        /// One domain per class instance, with the test base directory, so the test assembly loads
        /// inside it for Inside.
        /// </summary>
        readonly AppDomain Domain = AppDomain.CreateDomain("Part011p", null, new AppDomainSetup { ApplicationBase = AppDomain.CurrentDomain.BaseDirectory });

        public void Dispose()
        {
            AppDomain.Unload(Domain);
        }

        [Fact]
        public void TheArticlesWithAllPricesAndTheirLabelsArePrinted()
        {
            // Headings are printed in their order, so printed[0] holds the price list and
            // printed[1] the labels.
            string[] printed = ((Inside)Domain.CreateInstanceAndUnwrap(typeof(Inside).Assembly.FullName, typeof(Inside).FullName)).Print("Artikel mit allen Preisen", "Etiketten");
            Assert.Contains("Schraube M6", printed[0]);
            Assert.Contains("\t50\t", printed[0]);
            Assert.Contains("\t60\t", printed[0]);
            // the label takes the price of group 1, the one the dialog offers first
            Assert.Contains("TArtikel.Preis VK: 50\n", printed[1]);
        }

        public sealed class Inside : MarshalByRefObject
        {
            /// <summary>
            /// Reaches the form's private fields and methods below by reflection.
            /// </summary>
            const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;

            public string[] Print(params string[] Headings)
            {
                // Loads references that the test base directory lacks from the installation
                // directory, and returns null for any the installation directory lacks too.
                AppDomain.CurrentDomain.AssemblyResolve += (s, e) =>
                {
                    string file = Path.Combine(Part005.Wo5Database.InstallDir, new AssemblyName(e.Name).Name + ".dll");
                    return File.Exists(file) ? Assembly.LoadFrom(file) : null;
                };
                // Each plug-in folder is copied under the installation base path, overwriting
                // files left by an earlier run.
                foreach (string folder in new[] { "011_IxvoTiaWo5Artikel", "023_IxvoTia", "KIT_Shared" })
                {
                    string into = Path.Combine(IxvoTia.OfficeKit.Helpers.OfficeKitHelpers.GetInstallationBasePath(), "Plugins", folder);
                    Directory.CreateDirectory(into);
                    foreach (string f in Directory.GetFiles(Path.Combine(Part005.Wo5Database.InstallDir, "Plugins", folder)))
                        File.Copy(f, Path.Combine(into, Path.GetFileName(f)), true);
                }
                string plugins = Path.Combine(IxvoTia.OfficeKit.Helpers.OfficeKitHelpers.GetInstallationBasePath(), "Plugins");
                var db = new Part005.Wo5Database();
                using (IDbAccessHelpers h = db.Open())
                {
                    // With true, InsertData returns the new key, which then becomes each price
                    // row's ArtikelID.
                    object article = h.InsertData("TArtikel", new[] { "ArtikelTyp_FixedChoiceID", "ArtikelMWSt_FixedChoiceID", "ArtikelEinheit_FixedChoiceID", "Nummer", "Bezeichnung" }, new object[] { 1, 2, 2, "A-100", "Schraube M6" }, true);
                    // Group 1 gets netto 50 and brutto 60, group 2 gets netto 60 and brutto 70:
                    // the 50 and 60 the assertions look for.
                    foreach (int group in new[] { 1, 2 })
                        h.InsertData("TArtikelPreisVK", new[] { "ArtikelID", "ArtikelPreisGruppe_FixedChoiceID", "Netto", "Brutto" }, new object[] { article, group, 40m + 10 * group, 50m + 10 * group }, true);
                }
                // The logon comes after the seeding, which goes through the domain's own
                // Wo5Database.
                Part005.LogOn.As("Part011", db.Connection);
                IDataBaseManager dbm;
                ISettingsManager sm;
                // The host loads only these three assemblies; the database and settings managers
                // it hands out are not used further.
                Loader loader = Part006.OwnDomainHost.Start(db, new[] { Path.Combine(plugins, "011_IxvoTiaWo5Artikel", "IxvoTia.Wo5.Artikel.dll"),
                    Path.Combine(plugins, "023_IxvoTia", "IxvoTia.Wo5.PrintManager.dll"), Path.Combine(Part005.Wo5Database.InstallDir, "Plugins", "KIT.GlobalTasks.dll") }, out dbm, out sm);
                // a new installation: the start's config deployment stores the letterhead and the shipped report projects
                foreach (string pack in Directory.GetFiles(Path.Combine(plugins, "023_IxvoTia"), "*.ConfigPack"))
                    File.Delete(pack.Replace(IxvoTia.OfficeKit.Helpers.OfficeKitHelpers.GetInstallationBasePath(), IxvoTia.OfficeKit.Helpers.OfficeKitHelpers.GetApplicationDataPath(IxvoTia.Wo5.Constants.Wo5Consts.PrgSectionBase)) + ".done");
                // An empty callback drops the deployment's messages; the deployment finishes
                // before the window opens.
                using (var messages = new IxvoTia.OfficeKit.Plugin.Communication.CallbackMessages(null, (sender, message) => { }))
                    new IxvoTia.Wo5.ConfigurationManager.ConfigDeploymentManager().InvokeService(messages);

                string printer = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "ListLabel12 printer");
                var window = (IModalDialogUIHandling)loader.CreatePluginInstance("KIT.ArtikelVerwaltung.Allgemein+Einzelartikel");
                var printed = new string[Headings.Length];
                // -1 means printing has not begun; it is set before the loop so that a tick
                // arriving while a print runs returns at once.
                int next = -1;
                // the label's price group dialog: the first group, OK; an error box: on (the print fails)
                var ok = new Timer { Interval = 500 };
                ok.Tick += (s, e) =>
                {
                    // ToList takes a snapshot, since setting DialogResult closes a form and
                    // changes OpenForms.
                    foreach (Form box in Application.OpenForms.Cast<Form>().Where(x => x.Visible).ToList())
                        if (box.GetType().Name == "ArtikelListChoices") box.DialogResult = DialogResult.OK;
                        else if (box.GetType().Name == "ErrorForm") box.DialogResult = DialogResult.Retry;
                };
                ok.Start();
                // Waits for the visible article window with a loaded grid before it acts.
                var steps = new Timer { Interval = 500 };
                steps.Tick += (s, e) =>
                {
                    if (next >= 0) return;
                    Form f = Application.OpenForms.Cast<Form>().FirstOrDefault(x => x.GetType().Name == "ArtikelVerwaltung" && x.Visible);
                    // Printing waits until the grid has at least one row, that is, the article is
                    // listed.
                    if (f == null || ((DataGridView)f.GetType().GetField("DGVMainArtikel", Any).GetValue(f)).Rows.Count < 1) return;
                    next = 0;
                    foreach (string heading in Headings)
                    {
                        // Before the first print the folder may not exist yet; an empty list then
                        // counts every file as new.
                        var before = Directory.Exists(printer) ? Directory.GetFiles(printer) : new string[0];
                        // Drucken's menu as its drop-down builds it: the heading's "drucken"
                        f.GetType().GetMethod("CreatePrintContextMenuItems", Any).Invoke(f, null);
                        // The split button's menu holds groups of items; the group that has an
                        // item with the heading's text is chosen.
                        object menu = f.GetType().GetField("OkButtonPrintSplit", Any).GetValue(f);
                        Func<object, System.Collections.IEnumerable> items = o => (System.Collections.IEnumerable)o.GetType().GetProperty("Items").GetValue(o);
                        object group = items(menu.GetType().GetProperty("KitContextMenuItems").GetValue(menu)).Cast<object>()
                            .First(g => items(g).Cast<object>().Any(i => (string)i.GetType().GetProperty("Text").GetValue(i) == heading));
                        object print = items(group).Cast<object>().First(i => (string)i.GetType().GetProperty("Text").GetValue(i) == "drucken");
                        print.GetType().GetMethod("PerformClick").Invoke(print, null);
                        // The new files' texts are joined with "\n"; the entry is empty when the
                        // click printed nothing.
                        printed[next++] = string.Join("\n", Directory.GetFiles(printer).Except(before).Select(File.ReadAllText));
                    }
                    // Closing the form ends OpenModal below and so lets Print return.
                    steps.Stop();
                    f.Close();
                };
                steps.Start();
                // OpenModal runs under Bounded, named after the window's plug-in.
                Part006.OwnDomainHost.Bounded("KIT.ArtikelVerwaltung.Allgemein+Einzelartikel", () => window.OpenModal(), 5);
                // The dialog timer keeps running until the window is closed, since labels open
                // their dialog during printing.
                ok.Stop();
                return printed;
            }
        }
    }
}
