using System;
using System.Collections.Generic;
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

namespace IxvoTia.Tests.Part011
{
    /// <summary>
    /// The article list and 015's imports as the menu starts them (plug-ins created through the loader, behind the
    /// licence gate), each test in a domain of its own; the user's answers to the program's dialogs are given by a timer.
    /// </summary>
    public sealed class StartTests : IDisposable
    {
        readonly AppDomain Domain = AppDomain.CreateDomain("Part011s", null, new AppDomainSetup { ApplicationBase = AppDomain.CurrentDomain.BaseDirectory });

        public void Dispose()
        {
            AppDomain.Unload(Domain);
        }

        Inside In
        {
            get { return (Inside)Domain.CreateInstanceAndUnwrap(typeof(Inside).Assembly.FullName, typeof(Inside).FullName); }
        }

        [Fact]
        public void ArticleListShowsItsCommandsAndActions()
        {
            Assert.Equal(new[] { "CmdClose CmdNewSplit CmdEdit CmdDelete CmdPrintSplit", "Schließen Neu Bearbeiten Löschen Drucken" }, In.ArticleList());
        }

        [Fact]
        public void ArticleFileImportedFromTheMenuStoresItsArticles()
        {
            // the user picks the file, loads the mapping of its fields and imports
            Assert.Equal(new[] { "C-100 Schraube M4 0.1 0.19", "C-200 Mutter M4 0.05 0.07" }, In.Import("Artikel",
                "Nr;Text;EK;MwSt\r\nC-100;Schraube M4;0.10;19%\r\nC-200;Mutter M4;0.05;7%\r\n",
                "WINOFFICE PRO 5.1 - IMPORTMAPPING ARTIKEL\r\n\r\n\r\n*\"Nr\" -> \"Artikelnummer\"\r\n\"Text\" -> \"Bezeichnung\"\r\n\"EK\" -> \"EK.Netto\"\r\n\"MwSt\" -> \"MWSt\"\r\n"));
        }

        [Fact]
        public void DatanormFileImportedFromTheMenuStoresItsArticleRecords()
        {
            // the installed DATANORM definitions read the file and map its A records; the V record is no article; the VAT
            // rate is the dialog's default, the first of a new data base ("- ohne -")
            Assert.Equal(new[] { "D-4711 Kupferrohr 15mm 12.4 0", "D-4712 Kupferbogen 15mm 1.85 0" }, In.Import("DATANORM",
                "V;040;Grosshandel Muster;;EUR\r\nA;N;D-4711;Kupferrohr 15mm;5m Stange;1;0;M;12,40;\r\nA;N;D-4712;Kupferbogen 15mm;90 Grad;1;0;ST;1,85;\r\n", null));
        }

        public sealed class Inside : MarshalByRefObject
        {
            const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;

            /// <summary>The plug-in and the shared searches below the installation base, where data set URIs look.</summary>
            static string Install(string Folder)
            {
                System.Threading.Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.InvariantCulture;
                foreach (string folder in new[] { Folder, "KIT_Shared" })
                {
                    string into = Path.Combine(IxvoTia.OfficeKit.Helpers.OfficeKitHelpers.GetInstallationBasePath(), "Plugins", folder);
                    Directory.CreateDirectory(into);
                    foreach (string f in Directory.GetFiles(Path.Combine(Part005.Wo5Database.InstallDir, "Plugins", folder)))
                        File.Copy(f, Path.Combine(into, Path.GetFileName(f)), true);
                }
                return Path.Combine(IxvoTia.OfficeKit.Helpers.OfficeKitHelpers.GetInstallationBasePath(), "Plugins", Folder);
            }

            static Loader Start(Part005.Wo5Database Db, string Dll)
            {
                Part005.LogOn.As("Part011", Db.Connection);
                IDataBaseManager dbm;
                ISettingsManager sm;
                return Part006.OwnDomainHost.Start(Db, new[] { Dll, Path.Combine(Part005.Wo5Database.InstallDir, "Plugins", "KIT.GlobalTasks.dll") }, out dbm, out sm);
            }

            static List<Control> All(Control Form)
            {
                var all = new List<Control>();
                for (var open = new Queue<Control>(new[] { Form }); open.Count > 0; )
                    foreach (Control c in open.Dequeue().Controls) { all.Add(c); open.Enqueue(c); }
                return all;
            }

            public string[] ArticleList()
            {
                string to = Install("011_IxvoTiaWo5Artikel");
                var db = new Part005.Wo5Database();
                Loader loader = Start(db, Path.Combine(to, "IxvoTia.Wo5.Artikel.dll"));
                // created and initialised by the loader as the menu creates it (the window's data is loaded when it opens)
                using (var f = (Form)loader.CreatePluginInstance("KIT.ArtikelVerwaltung.Allgemein+Einzelartikel"))
                {
                    var aktionen = (ToolStripMenuItem)f.GetType().GetField("AktionenMenu", Any).GetValue(f);
                    return new[] {
                        string.Join(" ", new[] { "CmdClose", "CmdNewSplit", "CmdEdit", "CmdDelete", "CmdPrintSplit", "CmdNew", "CmdPrint" }
                            .Where(n => (bool)f.GetType().GetField(n, Any).GetValue(f).GetType().GetProperty("Visible").GetValue(f.GetType().GetField(n, Any).GetValue(f)))),
                        string.Join(" ", aktionen.DropDownItems.Cast<ToolStripItem>().Where(i => !(i is ToolStripSeparator)).Select(i => i.Text).Take(5)) };
                }
            }

            public string[] Import(string ConfigId, string Data, string Mapping)
            {
                string to = Install("015_IxvoTia");
                var db = new Part005.Wo5Database();
                // a new data base: the group of all articles, its units and VAT rates
                Loader loader = Start(db, Path.Combine(to, "IxvoTia.Wo5.Datenpflege.dll"));
                var files = new Queue<string>();
                foreach (var file in new[] { new { Name = "import.dat", Text = Data }, new { Name = "import.mapping", Text = Mapping } }.Where(x => x.Text != null))
                {
                    files.Enqueue(Path.Combine(db.Dir, file.Name));
                    File.WriteAllText(files.Last(), file.Text, System.Text.Encoding.GetEncoding(0));
                }

                bool mapped = Mapping == null, clicked = false;
                var user = new Timer { Interval = 300 };
                user.Tick += (s, e) =>
                {
                    foreach (Form g in Application.OpenForms.Cast<Form>().ToList())
                    {
                        List<Control> all = All(g);
                        if (g.GetType().FullName.Contains("DialogForm") && files.Count > 0)
                        {
                            all.OfType<ComboBox>().Last(c => c.DropDownStyle == ComboBoxStyle.DropDown).Text = files.Dequeue();
                            all.OfType<Button>().First(c => c.Text == "Open" || c.Text == "Öffnen").PerformClick();
                        }
                        else if (g.GetType().Name == "DatenImportDialog" && !clicked)
                        {
                            // clicked after this tick: the mapping's file dialog is answered by the next ticks
                            clicked = true;
                            Button button = all.OfType<Button>().First(c => c.Text == (mapped ? "Importieren" : "Zuordnung laden..."));
                            g.BeginInvoke((Action)(() => { button.PerformClick(); mapped = true; clicked = false; }));
                        }
                        else if (g.GetType().Name.Contains("MessageBox"))
                            g.DialogResult = DialogResult.OK;
                    }
                };
                user.Start();
                KitServiceResult done = ((IInvokeServiceHandling)loader.CreatePluginInstance("KIT.DatenImport." + ConfigId)).InvokeService();
                user.Stop();
                Assert.Equal(KitServiceResult.Success, done);
                using (IDbAccessHelpers h = db.Open())
                    return h.DbQueryTable("SELECT a.Nummer, a.Bezeichnung, e.Netto, m.Wert FROM (TArtikel a INNER JOIN TArtikelEinkauf e ON e.ArtikelID = a.ArtikelID) INNER JOIN TArtikelMWSt_FixedChoice m ON m.ArtikelMWSt_FixedChoiceID = a.ArtikelMWSt_FixedChoiceID ORDER BY a.Nummer")
                        .Rows.Cast<DataRow>().Select(r => string.Join(" ", r.ItemArray.Select(v => v is double || v is decimal ? Math.Round(Convert.ToDecimal(v), 2).ToString("0.##", System.Globalization.CultureInfo.InvariantCulture) : v.ToString()))).ToArray();
            }
        }
    }
}
