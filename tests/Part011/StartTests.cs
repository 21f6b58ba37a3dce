/*
 * Runs the article management and import plug-ins as the menu starts them, each test in a new
 * AppDomain. xUnit creates a new instance of the class per test, so every test gets its own
 * domain, which Dispose unloads. Each test asks a proxy of Inside, created in that domain, for a
 * result string. Inside copies the plug-in files below the base path, creates a new database,
 * starts the plug-ins through the loader, and drives their windows through reflected fields and
 * timers that act for the user. It then returns what the window showed or what the database
 * stored.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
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
        /// <summary>
        /// The domain uses the current base directory, so the test assemblies and their
        /// dependencies resolve inside it.
        /// </summary>
        readonly AppDomain Domain = AppDomain.CreateDomain("Part011s", null, new AppDomainSetup { ApplicationBase = AppDomain.CurrentDomain.BaseDirectory });

        public void Dispose()
        {
            // Unloading the domain also drops the plug-ins loaded by the loader and any forms left
            // in it.
            AppDomain.Unload(Domain);
        }

        Inside In
        {
            // Each use creates a new Inside inside the domain and returns a proxy, so the calls
            // made on it run there.
            get { return (Inside)Domain.CreateInstanceAndUnwrap(typeof(Inside).Assembly.FullName, typeof(Inside).FullName); }
        }

        [Fact]
        public void ArticleListShowsItsCommandsAndActions()
        {
            // The first string lists only the commands whose Visible is true among the seven
            // checked; the second lists the first five action menu texts.
            Assert.Equal(new[] { "CmdClose CmdNewSplit CmdEdit CmdDelete CmdPrintSplit", "Schließen Neu Bearbeiten Löschen Drucken" }, In.ArticleList());
        }

        [Fact]
        public void ArticleDeletedInTheListGoesWithItsPricesAndTheListSavesOnClosing()
        {
            // DeleteArticle returns the remaining row counts, the result of saving and the status
            // text. Only the first two are compared here.
            Assert.Equal(new[] { "0 0 0", "True" }, In.DeleteArticle().Take(2));
        }

        [Fact]
        public void AfterTheLastRowOfTheListIsDeletedItsStatusBarSaysNoLongerThatDataAreRefreshed()
        {
            // Index 2 is the status bar's context text after the deletion.
            Assert.DoesNotContain("aktualisiert", In.DeleteArticle()[2]);
        }

        [Fact]
        public void AnArticlesNewTextComingWithTheListsRefreshShowsInTheListAndItsDetails()
        {
            // The part before | is the list's cell and the part after it is the details text.
            Assert.Equal("Schraube verzinkt|Schraube verzinkt", In.EditArticle());
        }

        [Fact]
        public void FreeTextListShowsItsTabArtikelkombinationWithoutAnError()
        {
            // The result is the selected content page's name, then the detail page's name.
            Assert.Equal("Artikelkombination PageDetailDetails", In.FreeTextListToCombinations());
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

        [Fact]
        public void ANewArticlesSupplierAndItsNumberAreStored()
        {
            // "supplier" stands for a stored purchase row whose PersonID equals the key of the
            // inserted supplier.
            Assert.Equal("A100 LG-555 supplier", In.NewArticleWithSupplier());
        }

        [Fact]
        public void ANewArticlesStockAndPlaceAreStoredAndItsGrossFollowsTheVatRate()
        {
            // The first part is the VAT value the window shows. The rest is stock 12, place 2, net
            // 10 and gross 10 × 1.07 = 10.7.
            Assert.Equal("0.07|12 2 10 10.7", In.NewArticleWithStock());
        }

        [Fact]
        public void ANewArticlesTickedGroupIsStored()
        {
            // The part before | lists the groups shown in the window; the number after it is the
            // stored key of the ticked group.
            Assert.Equal("Befestigung Kleinteile|3", In.NewArticleWithGroup());
        }

        [Fact]
        public void ACombinationOfTwoArticlesIsStoredWithItsArticles()
        {
            // The first string is the combination's header row; the others are its detail lines in
            // position order.
            Assert.Equal(new[] { "K-1 Set 5", "A1 Schraube 2 Stück 1.5", "A2 Mutter 1 Stück 0.5" }, In.NewCombination());
        }

        [Fact]
        public void TheVatBoxsEditButtonShowsLeftOfItsArrowAndOpensTheVatList()
        {
            // The first part is the type name of the form that the "..." opened; "dropped" means
            // the arrow opened the list.
            Assert.Equal("Settings|dropped", In.VatBoxEditButton());
        }

        public sealed class Inside : MarshalByRefObject
        {
            /// <summary>
            /// Static is included, so the same flags find the fields and methods that are declared
            /// on the form's base types.
            /// </summary>
            const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;

            /// <summary>The plug-in and the shared searches below the installation base, where data set URIs look.</summary>
            internal static string Install(string Folder)
            {
                // The thread's culture is set to invariant here, which every Inside method does
                // first by calling Install.
                System.Threading.Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.InvariantCulture;
                // The plug-in's folder and the shared folder are both copied below the
                // installation base path, overwriting earlier copies.
                foreach (string folder in new[] { Folder, "KIT_Shared" })
                {
                    string into = Path.Combine(IxvoTia.OfficeKit.Helpers.OfficeKitHelpers.GetInstallationBasePath(), "Plugins", folder);
                    Directory.CreateDirectory(into);
                    foreach (string f in Directory.GetFiles(Path.Combine(Part005.Wo5Database.InstallDir, "Plugins", folder)))
                        File.Copy(f, Path.Combine(into, Path.GetFileName(f)), true);
                }
                return Path.Combine(IxvoTia.OfficeKit.Helpers.OfficeKitHelpers.GetInstallationBasePath(), "Plugins", Folder);
            }

            static Loader Start(Part005.Wo5Database Db, params string[] Dlls)
            {
                Part005.LogOn.As("Part011", Db.Connection);
                IDataBaseManager dbm;
                ISettingsManager sm;
                // The loader gets the given plug-in DLLs plus KIT.GlobalTasks.dll. The managers
                // returned through out are not used.
                return Part006.OwnDomainHost.Start(Db, Dlls.Concat(new[] { Path.Combine(Part005.Wo5Database.InstallDir, "Plugins", "KIT.GlobalTasks.dll") }), out dbm, out sm);
            }

            /// <summary>
            /// Walks the control tree breadth-first: direct children first, then theirs. The form
            /// itself is not included, and callers' First and Last picks depend on this order.
            /// </summary>
            internal static List<Control> All(Control Form)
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
                // created and initialised by the loader as the menu creates it (not opened)
                using (var f = (Form)loader.CreatePluginInstance("KIT.ArtikelVerwaltung.Allgemein+Einzelartikel"))
                {
                    var aktionen = (ToolStripMenuItem)f.GetType().GetField("AktionenMenu", Any).GetValue(f);
                    // The command fields' types are not referenced here, so each field's Visible
                    // property is read through reflection on its runtime type.
                    string[] shown = {
                        string.Join(" ", new[] { "CmdClose", "CmdNewSplit", "CmdEdit", "CmdDelete", "CmdPrintSplit", "CmdNew", "CmdPrint" }
                            .Where(n => (bool)f.GetType().GetField(n, Any).GetValue(f).GetType().GetProperty("Visible").GetValue(f.GetType().GetField(n, Any).GetValue(f)))),
                        string.Join(" ", aktionen.DropDownItems.Cast<ToolStripItem>().Where(i => !(i is ToolStripSeparator)).Select(i => i.Text).Take(5)) };
                    // the list loads its data in the background from its creation on; the domain is unloaded only after that load
                    // (its thread, stopped by the unload inside a SQLite call, left the connection locked and the unload waiting)
                    var loaded = (System.Threading.WaitHandle)typeof(IxvoTia.OfficeKit.GUIBase.BaseForms.Wo5MasterDetailFiltered).GetField("DataInitSync", Any).GetValue(f);
                    // Each wait lasts 50 ms while messages are pumped, and after 2400 tries (2400
                    // × 50 ms = 120 s) the wait gives up.
                    for (int i = 0; !loaded.WaitOne(50); i++)
                    {
                        if (i > 2400) throw new TimeoutException("the article list's data not loaded within 2 minutes");
                        Application.DoEvents();
                    }
                    // Returning inside the using block disposes the form only after its data has
                    // loaded.
                    return shown;
                }
            }

            public string[] DeleteArticle()
            {
                string to = Install("011_IxvoTiaWo5Artikel");
                var db = new Part005.Wo5Database();
                using (IDbAccessHelpers h = db.Open())
                {
                    // The article with key 3 gets one purchase price and one sale price, so a
                    // complete deletion leaves the counts "0 0 0".
                    h.InsertData("TArtikel", new[] { "ArtikelID", "Nummer", "Bezeichnung", "ArtikelTyp_FixedChoiceID" }, new object[] { 3, "A-1", "Schraube", 1 }, false);
                    h.InsertData("TArtikelEinkauf", new[] { "ArtikelID", "Netto" }, new object[] { 3, 2m }, false);
                    h.InsertData("TArtikelPreisVK", new[] { "ArtikelID", "ArtikelPreisGruppe_FixedChoiceID", "Netto" }, new object[] { 3, 1, 4m }, false);
                }
                Loader loader = Start(db, Path.Combine(to, "IxvoTia.Wo5.Artikel.dll"));
                Part005.LogOn.AsAdministrator("Part011", db.Connection);
                using (var f = (Form)loader.CreatePluginInstance("KIT.ArtikelVerwaltung.Allgemein+Einzelartikel"))
                {
                    f.Show();
                    var dgv = (DataGridView)f.GetType().GetField("DGVMainArtikel", Any).GetValue(f);
                    // The delete needs a row in the grid, so messages are pumped for up to 100 ×
                    // 100 ms = 10 s until the grid has one.
                    for (int i = 0; i < 100 && dgv.Rows.Count == 0; i++) { Application.DoEvents(); System.Threading.Thread.Sleep(100); }
                    // the user confirms the deletion and its result
                    var user = new Timer { Interval = 300 };
                    // Every modal form is answered with its first Yes, Ja or OK button, which
                    // covers English and German captions.
                    user.Tick += (s, e) => { foreach (Form g in Application.OpenForms.Cast<Form>().Where(g => g.Modal).ToList()) All(g).OfType<Button>().First(b => new[] { "Yes", "Ja", "OK" }.Contains(b.Text)).PerformClick(); };
                    user.Start();
                    // The command's handler is invoked directly with a null sender, as a click on
                    // Löschen would call it.
                    Part006.OwnDomainHost.Bounded("the article's deletion and its questions", () => f.GetType().GetMethod("CmdDelete_Execute", Any).Invoke(f, new object[] { null, EventArgs.Empty }));
                    user.Stop();
                    // One more second of pumping lets the list's refresh after the deletion update
                    // the status bar before it is read.
                    for (int i = 0; i < 10; i++) { Application.DoEvents(); System.Threading.Thread.Sleep(100); }
                    // The status bar field is declared on Wo5MainWindow, so it is looked up on
                    // that type for the same reason as DataInitSync.
                    object bar = typeof(IxvoTia.OfficeKit.GUIBase.BaseForms.Wo5MainWindow).GetField("Wo5StatusBarMain", Any).GetValue(f);
                    string status = ((Control)bar.GetType().GetField("ContextLabel", Any).GetValue(bar)).Text;
                    string rows;
                    using (IDbAccessHelpers h = db.Open())
                        rows = string.Join(" ", new[] { "TArtikel", "TArtikelEinkauf", "TArtikelPreisVK" }.Select(t => h.ExecuteScalarExt("SELECT COUNT(*) FROM " + t + " WHERE ArtikelID = ?", 3)));
                    // what Schließen stores
                    object saved = typeof(IxvoTia.OfficeKit.GUIBase.BaseForms.Wo5MasterDetailFiltered).GetMethod("SaveAllDataSets", Any).Invoke(f, null);
                    return new[] { rows, saved.ToString(), status };
                }
            }

            /// <summary>Artikelfreitexte (verwalten) with a free text, its details shown: the tab Artikelkombination chosen.</summary>
            public string FreeTextListToCombinations()
            {
                string to = Install("011_IxvoTiaWo5Artikel");
                var db = new Part005.Wo5Database();
                using (IDbAccessHelpers h = db.Open())
                    h.InsertData("TArtikel", new[] { "ArtikelID", "Nummer", "Bezeichnung", "ArtikelTyp_FixedChoiceID" }, new object[] { 3, "F-1", "Montage", 7 }, false);
                Loader loader = Start(db, Path.Combine(to, "IxvoTia.Wo5.Artikel.dll"));
                using (var f = (Form)loader.CreatePluginInstance("KIT.ArtikelVerwaltung.Allgemein+Freitext"))
                {
                    f.Show();
                    var dgv = (DataGridView)f.GetType().GetField("DGVMainArtikel", Any).GetValue(f);
                    // The grid is given up to 10 s to show its row before the page is switched.
                    for (int i = 0; i < 100 && dgv.Rows.Count == 0; i++) { Application.DoEvents(); System.Threading.Thread.Sleep(100); }
                    Func<string, IxvoTia.Wo5.GUITools.OKNavigator> nav = n => (IxvoTia.Wo5.GUITools.OKNavigator)f.GetType().GetField(n, Any).GetValue(f);
                    // Selecting the page by name is what the user's tab click does; the detail
                    // navigator's page is read afterwards.
                    nav("OkNavigatorContent").SelectedPage = nav("OkNavigatorContent").Pages["Artikelkombination"];
                    for (int i = 0; i < 10; i++) { Application.DoEvents(); System.Threading.Thread.Sleep(100); }
                    return nav("OkNavigatorContent").SelectedPage.Name + " " + nav("OkNavigatorDetail").SelectedPage.Name;
                }
            }

            /// <summary>
            /// Artikel (verwalten): the article's new text comes with the list's refresh after its page Details was shown (as
            /// the refresh of an edit arrives after the edit window closed); the list's row and the page a moment later.
            /// </summary>
            public string EditArticle()
            {
                string to = Install("011_IxvoTiaWo5Artikel");
                var db = new Part005.Wo5Database();
                using (IDbAccessHelpers h = db.Open())
                    h.InsertData("TArtikel", new[] { "ArtikelID", "Nummer", "Bezeichnung", "ArtikelTyp_FixedChoiceID" }, new object[] { 3, "A-1", "Schraube", 1 }, false);
                Loader loader = Start(db, Path.Combine(to, "IxvoTia.Wo5.Artikel.dll"));
                using (var f = (Form)loader.CreatePluginInstance("KIT.ArtikelVerwaltung.Allgemein+Einzelartikel"))
                {
                    f.Show();
                    var dgv = (DataGridView)f.GetType().GetField("DGVMainArtikel", Any).GetValue(f);
                    var rtf = (Control)f.GetType().GetField("RtfDetailBeschreibung", Any).GetValue(f);
                    // The wait lasts until the details show the stored text, so the refresh below
                    // arrives after the Details page was filled.
                    for (int i = 0; i < 100 && rtf.Text.Trim() != "Schraube"; i++) { Application.DoEvents(); System.Threading.Thread.Sleep(100); }
                    // The form's own data set is copied, so the changed text arrives as new data
                    // rather than as an edit of the rows that are bound.
                    var refresh = ((DataSet)f.GetType().GetMethod("GetDataSet", Any, null, new[] { typeof(string) }, null).Invoke(f, new object[] { "Artikel" })).Copy();
                    refresh.Tables["TArtikel"].Select("ArtikelID = 3")[0]["_v_fs_Bezeichnung"] = "Schraube verzinkt";
                    // AcceptChanges leaves the copy without pending changes, as a freshly loaded
                    // data set would be.
                    refresh.AcceptChanges();
                    // RefreshDataSet is declared on Wo5MasterDetailFiltered and is invoked with a
                    // null sender and the data set's name.
                    typeof(IxvoTia.OfficeKit.GUIBase.BaseForms.Wo5MasterDetailFiltered).GetMethod("RefreshDataSet", Any).Invoke(f, new object[] { null, refresh, "Artikel" });
                    // Two seconds of pumping let the grid and the details pick up the refreshed
                    // row.
                    for (int i = 0; i < 20; i++) { Application.DoEvents(); System.Threading.Thread.Sleep(100); }
                    return dgv.Rows[0].Cells["_v_fs_Bezeichnung"].Value + "|" + rtf.Text.Trim();
                }
            }

            /// <summary>Artikel (neu): the supplier chosen on the page Preiskalkulation und Lieferant, its article number typed, OK.</summary>
            public string NewArticleWithSupplier()
            {
                string to = Install("011_IxvoTiaWo5Artikel");
                var db = new Part005.Wo5Database();
                int supplier;
                using (IDbAccessHelpers h = db.Open())
                    supplier = Convert.ToInt32(h.InsertData("TPerson", new[] { "PersonTyp_FixedChoiceID", "NachName", "Geloescht" }, new object[] { 3, "Lieferant", false }, true));
                Loader loader = Start(db, Path.Combine(to, "IxvoTia.Wo5.Artikel.dll"));
                var window = (IModalDialogUIHandling)loader.CreatePluginInstance("KIT.ArtikelDiskret.NeuVonTemplate+Einzelartikel");
                var user = new Timer { Interval = 500 };
                user.Tick += (s, e) =>
                {
                    // The timer polls every 500 ms until the article window is visible, then stops
                    // itself, so the steps run once.
                    Form f = Application.OpenForms.Cast<Form>().FirstOrDefault(x => x.GetType().Name == "ArtikelDiskret" && x.Visible);
                    if (f == null) return;
                    user.Stop();
                    Func<string, object> field = n => f.GetType().GetField(n, Any).GetValue(f);
                    ((Control)field("Artikelnummer")).Text = "A100";
                    // The supplier field is set through its PersonID property; its type is not
                    // referenced here.
                    field("Lieferant").GetType().GetProperty("PersonID").SetValue(field("Lieferant"), supplier);
                    ((Control)field("ArtikelnummerBeiLieferant")).Text = "LG-555";
                    ((Button)field("OkButtonOK")).PerformClick();
                };
                user.Start();
                // OpenModal blocks in the window's modal loop, and the timer's ticks fill in and
                // confirm the window from inside that loop.
                Part006.OwnDomainHost.Bounded("KIT.ArtikelDiskret.NeuVonTemplate+Einzelartikel", () => window.OpenModal());
                using (IDbAccessHelpers h = db.Open())
                    return string.Join(" ", h.DbQueryTable("SELECT a.Nummer, e.Nummer, e.PersonID FROM TArtikel a INNER JOIN TArtikelEinkauf e ON e.ArtikelID = a.ArtikelID WHERE a.Nummer = 'A100'")
                        .Rows.Cast<DataRow>().Select(r => r[0] + " " + r[1] + (Equals(r[2], supplier) ? " supplier" : " " + r[2])));
            }

            /// <summary>
            /// Artikel → Artikelkombinationen, Neu: number and description typed, two articles added by their numbers in new
            /// lines of the grid (the first twice), OK.
            /// </summary>
            public string[] NewCombination()
            {
                string to = Install("011_IxvoTiaWo5Artikel");
                var db = new Part005.Wo5Database();
                using (IDbAccessHelpers h = db.Open())
                    foreach (var a in new[] { new object[] { "A1", "Schraube", 1.5m }, new object[] { "A2", "Mutter", 0.5m } })
                    {
                        // Both articles get unit key 2 and VAT key 2, which come back as the unit
                        // text of the detail lines.
                        object id = h.InsertData("TArtikel", new[] { "ArtikelTyp_FixedChoiceID", "Nummer", "Bezeichnung", "ArtikelEinheit_FixedChoiceID", "ArtikelMWSt_FixedChoiceID" }, new object[] { 1, a[0], a[1], 2, 2 }, true);
                        h.InsertData("TArtikelPreisVK", new[] { "ArtikelID", "ArtikelPreisGruppe_FixedChoiceID", "Netto" }, new object[] { Convert.ToInt32(id), 1, a[2] }, true);
                    }
                Loader loader = Start(db, Path.Combine(to, "IxvoTia.Wo5.Artikel.dll"));
                int key = 0;
                // The callback stores the typed key of the new combination, which the queries at
                // the end look up.
                using (var cb = new IxvoTia.OfficeKit.Plugin.Communication.CallbackMessages<IxvoTia.OfficeKit.DataBase.DataTableTyping.TypedTableTypedKey<IxvoTia.OfficeKit.DataBase.DataTableTyping.TArtikel, int>>(this, (s, k) => key = k.TypedKey))
                {
                    var window = (IModalDialogUIHandling)loader.CreatePluginInstance("KIT.ArtikelKombinationDiskret.NeuVonTemplate+Artikelkombination", cb);
                    var user = new Timer { Interval = 500 };
                    user.Tick += (s, e) =>
                    {
                        Form f = Application.OpenForms.Cast<Form>().FirstOrDefault(x => x.GetType().Name == "ArtikelKombinationDiskret" && x.Visible);
                        if (f == null) return;
                        user.Stop();
                        Func<string, object> field = n => f.GetType().GetField(n, Any).GetValue(f);
                        ((Control)field("Artikelnummer")).Text = "K-1";
                        ((Control)field("Bezeichnung")).Text = "Set";
                        var grid = (DataGridView)field("DGVDetail");
                        // For each line the number is entered first and then the quantity; a null
                        // quantity is skipped, so A2 keeps 1.
                        foreach (var line in new[] { new[] { "A1", "2" }, new[] { "A2", null } })
                            foreach (string column in new[] { "_vw_Nummer", "_vw_Anzahl" })
                            {
                                if (line[column == "_vw_Nummer" ? 0 : 1] == null) continue;
                                // A number goes into the grid's new row when there is one; a
                                // quantity stays in the row of the number just entered.
                                grid.CurrentCell = grid.Rows[grid.NewRowIndex >= 0 && column == "_vw_Nummer" ? grid.NewRowIndex : grid.CurrentCell.RowIndex].Cells[grid.Columns.Cast<DataGridViewColumn>().First(c => c.DataPropertyName == column).Index];
                                // The edit runs as typing does: open the editor, set its text,
                                // mark the cell dirty, then EndEdit commits the value.
                                grid.BeginEdit(true);
                                grid.EditingControl.Text = line[column == "_vw_Nummer" ? 0 : 1];
                                grid.NotifyCurrentCellDirty(true);
                                grid.EndEdit();
                                // After a number the current cell moves to the same row's
                                // quantity; after a quantity it moves to the number column.
                                grid.CurrentCell = grid.Rows[grid.CurrentCell.RowIndex].Cells[grid.Columns.Cast<DataGridViewColumn>().First(c => c.DataPropertyName == "_vw_Anzahl" && column == "_vw_Nummer" || c.DataPropertyName == "_vw_Nummer" && column != "_vw_Nummer").Index];
                            }
                        ((Button)field("OkButtonOK")).PerformClick();
                    };
                    user.Start();
                    Part006.OwnDomainHost.Bounded("KIT.ArtikelKombinationDiskret.NeuVonTemplate+Artikelkombination", () => window.OpenModal());
                }
                using (IDbAccessHelpers h = db.Open())
                    return h.DbQueryTable("SELECT Nummer, Bezeichnung, ArtikelTyp_FixedChoiceID FROM TArtikel WHERE ArtikelID = ?", key).Rows.Cast<DataRow>()
                        .Concat(h.DbQueryTable("SELECT Nummer, Bezeichnung, Anzahl, Einheit, Netto FROM TArtikelSetDetail WHERE ArtikelID_Kopf = ? ORDER BY PositionIntern", key).Rows.Cast<DataRow>())
                        .Select(r => string.Join(" ", r.ItemArray.Select(v => Convert.ToString(v, System.Globalization.CultureInfo.InvariantCulture)))).ToArray();
            }

            /// <summary>Artikel (neu) on a new database that Fill prepares: the user's Steps on the window's fields, then OK.</summary>
            Part005.Wo5Database NewArticle(Action<IDbAccessHelpers> Fill, Action<Func<string, Control>> Steps)
            {
                string to = Install("011_IxvoTiaWo5Artikel");
                var db = new Part005.Wo5Database();
                using (IDbAccessHelpers h = db.Open())
                    Fill(h);
                Loader loader = Start(db, Path.Combine(to, "IxvoTia.Wo5.Artikel.dll"));
                var window = (IModalDialogUIHandling)loader.CreatePluginInstance("KIT.ArtikelDiskret.NeuVonTemplate+Einzelartikel");
                var user = new Timer { Interval = 500 };
                user.Tick += (s, e) =>
                {
                    Form f = Application.OpenForms.Cast<Form>().FirstOrDefault(x => x.GetType().Name == "ArtikelDiskret" && x.Visible);
                    if (f == null) return;
                    user.Stop();
                    Steps(n => (Control)f.GetType().GetField(n, Any).GetValue(f));
                    ((Button)f.GetType().GetField("OkButtonOK", Any).GetValue(f)).PerformClick();
                };
                user.Start();
                Part006.OwnDomainHost.Bounded("KIT.ArtikelDiskret.NeuVonTemplate+Einzelartikel", () => window.OpenModal());
                return db;
            }

            /// <summary>
            /// Artikel (neu): the MWSt box (81 px wide) clicked on its "..." and on its arrow (the 16 px at its right edge), each
            /// click (button down and up) taken by the control under it as a mouse click is; the window the "..." opened and
            /// whether the arrow dropped the list.
            /// </summary>
            public string VatBoxEditButton()
            {
                // Both the article and the settings plug-ins are installed and loaded, and the VAT
                // box's "..." expects the settings plug-in to be there.
                string to = Install("011_IxvoTiaWo5Artikel"), settings = Install("017_IxvoTiaWo5Grundeinstellungen");
                var db = new Part005.Wo5Database();
                Loader loader = Start(db, Path.Combine(to, "IxvoTia.Wo5.Artikel.dll"), Path.Combine(settings, "IxvoTia.Wo5.Grundeinstellungen.dll"));
                var window = (IModalDialogUIHandling)loader.CreatePluginInstance("KIT.ArtikelDiskret.NeuVonTemplate+Einzelartikel");
                string opened = "", arrow = "";
                var user = new Timer { Interval = 500 };
                user.Tick += (s, e) =>
                {
                    Form f = Application.OpenForms.Cast<Form>().FirstOrDefault(x => x.GetType().Name == "ArtikelDiskret" && x.Visible);
                    if (f == null) return;
                    user.Stop();
                    var box = (ComboBox)f.GetType().GetField("MWSt", Any).GetValue(f);
                    // Single requires the box to contain exactly one button, the "...".
                    Button edit = box.Controls.OfType<Button>().Single();
                    // the editor the "..." opens is closed again as soon as it shows
                    var editor = new Timer { Interval = 300 };
                    // Any modal form other than the article window is recorded by its type name
                    // and closed as soon as a tick finds it.
                    editor.Tick += (t, a) => { foreach (Form g in Application.OpenForms.Cast<Form>().Where(g => g.Modal && g != f).ToList()) { opened = g.GetType().Name; g.Close(); } };
                    editor.Start();
                    // The two click points are the middle of the "..." and 10 px left of the box's
                    // right edge; for the 81 px box that second point is x = 71, inside the arrow.
                    foreach (int x in new[] { edit.Left + edit.Width / 2, box.Width - 10 })
                    {
                        Point at = new Point(x, box.Height / 2);
                        if (!box.ClientRectangle.Contains(at)) continue;
                        // The message goes to the child under the point, or to the box itself, and
                        // the point is converted into that control's coordinates.
                        Control under = box.GetChildAtPoint(at, GetChildAtPointSkip.Invisible) ?? box;
                        Point p = under == box ? at : new Point(at.X - under.Left, at.Y - under.Top);
                        foreach (int msg in new[] { 0x0201, 0x0202 }) // WM_LBUTTONDOWN, WM_LBUTTONUP
                            typeof(Control).GetMethod("WndProc", Any).Invoke(under, new object[] { Message.Create(under.Handle, msg, (IntPtr)(msg == 0x0201 ? 1 : 0), (IntPtr)((p.Y << 16) | p.X)) });
                        if (box.DroppedDown) arrow = "dropped";
                        // The list is closed after each click, so the next click starts from a
                        // closed box.
                        box.DroppedDown = false;
                    }
                    editor.Stop();
                    ((Button)f.GetType().GetField("OkButtonCancel", Any).GetValue(f)).PerformClick();
                };
                user.Start();
                Part006.OwnDomainHost.Bounded("KIT.ArtikelDiskret.NeuVonTemplate+Einzelartikel", () => window.OpenModal());
                return opened + "|" + arrow;
            }

            /// <summary>Artikel (neu): stock 12 in the second place, net 10 at 19 %, then 7 % chosen, OK.</summary>
            public string NewArticleWithStock()
            {
                string seen = null;
                // A second stock place is created first, so that key 2 exists for the Lagerort
                // box.
                var db = NewArticle(h => h.InsertData("TLagerOrt_FixedChoice", new[] { "LagerOrt_FixedChoiceID", "Bezeichnung" }, new object[] { 2, "Keller" }, false), field =>
                {
                    field("Artikelnummer").Text = "A200";
                    // The number fields take their value through ValueText; their type is not
                    // referenced here.
                    field("BestandFrei").GetType().GetProperty("ValueText").SetValue(field("BestandFrei"), 12m);
                    ((ComboBox)field("Lagerort")).SelectedValue = 2;
                    field("NettoVK1").GetType().GetProperty("ValueText").SetValue(field("NettoVK1"), 10m);
                    var vat = (ComboBox)field("MWSt");
                    // the user answers the question of the recalculation's direction: net to gross
                    var answer = new Timer { Interval = 300 };
                    // The recalculation question is answered Yes, which the expected gross of 10.7
                    // relies on.
                    answer.Tick += (t, a) => { foreach (Form g in Application.OpenForms.Cast<Form>().Where(g => g.GetType().Name.Contains("MessageBox")).ToList()) All(g).OfType<Button>().First(b => b.Text == "Yes").PerformClick(); };
                    answer.Start();
                    vat.SelectedIndex = vat.FindStringExact("7%");
                    // Setting SelectedIndex in code does not raise SelectionChangeCommitted, so
                    // its handler is invoked directly, as a user's pick would trigger it.
                    typeof(ComboBox).GetMethod("OnSelectionChangeCommitted", Any).Invoke(vat, new object[] { EventArgs.Empty });
                    answer.Stop();
                    seen = field("MWStWert").Text;
                });
                using (IDbAccessHelpers h = db.Open())
                    return seen + "|" + string.Join(" ", h.DbQueryTable("SELECT b.BestandFrei, b.LagerOrt_FixedChoiceID, p.Netto, p.Brutto FROM (TArtikel a INNER JOIN TArtikelBestand b ON b.ArtikelID = a.ArtikelID) INNER JOIN TArtikelPreisVK p ON p.ArtikelID = a.ArtikelID WHERE a.Nummer = 'A200'")
                        .Rows.Cast<DataRow>().SelectMany(r => r.ItemArray).Select(v => v is DBNull ? "-" : Convert.ToDecimal(v).ToString("0.##", System.Globalization.CultureInfo.InvariantCulture)));
            }

            /// <summary>Artikel (neu): the second of the groups listed ticked, OK.</summary>
            public string NewArticleWithGroup()
            {
                string seen = null;
                var db = NewArticle(h =>
                {
                    foreach (string g in new[] { "Befestigung", "Kleinteile" })
                        h.InsertData("TArtikelGruppe_FixedChoice", new[] { "Bezeichnung", "Geloescht", "Visible" }, new object[] { g, false, true }, false);
                }, field =>
                {
                    field("Artikelnummer").Text = "A300";
                    var groups = (IxvoTia.Wo5.GUITools.OKCheckListBox)field("Gruppen");
                    // The names listed are read before the tick, and they make up the part before
                    // | in the result.
                    seen = string.Join(" ", groups.ListBox.Items.Cast<DataRowView>().Select(r => r["Bezeichnung"]));
                    // The guard leaves the groups unticked when fewer than two are listed.
                    if (groups.ListBox.Items.Count > 1)
                        groups.SetItemChecked(1, true);
                });
                using (IDbAccessHelpers h = db.Open())
                    return seen + "|" + string.Join(" ", h.DbQueryTable("SELECT z.ArtikelGruppe_FixedChoiceID FROM TArtikel a INNER JOIN TArtikelGruppenZuordnung z ON z.ArtikelID = a.ArtikelID WHERE a.Nummer = 'A300'")
                        .Rows.Cast<DataRow>().Select(r => r[0]));
            }

            public string[] Import(string ConfigId, string Data, string Mapping)
            {
                string to = Install("015_IxvoTia");
                var db = new Part005.Wo5Database();
                // a new data base: the group of all articles, its units and VAT rates
                Loader loader = Start(db, Path.Combine(to, "IxvoTia.Wo5.Datenpflege.dll"));
                var files = new Queue<string>();
                // Only texts that are given become files, data first and mapping second, which is
                // the order in which the dialog's file dialogs take them from the queue.
                foreach (var file in new[] { new { Name = "import.dat", Text = Data }, new { Name = "import.mapping", Text = Mapping } }.Where(x => x.Text != null))
                {
                    files.Enqueue(Path.Combine(db.Dir, file.Name));
                    // files.Last() is the path enqueued just before.
                    File.WriteAllText(files.Last(), file.Text, System.Text.Encoding.GetEncoding(0));
                }

                // Without mapping text the user starts out as already mapped and clicks
                // Importieren straight away.
                var importer = new ImportUser(files, Mapping != null);
                var user = new Timer { Interval = 300 };
                user.Tick += (s, e) =>
                {
                    // The list is copied because answering a form can close it and change
                    // OpenForms.
                    foreach (Form g in Application.OpenForms.Cast<Form>().ToList())
                        importer.Answer(g);
                };
                user.Start();
                // The result starts as NotExecuted, so an import that never completes fails the
                // assertion below.
                KitServiceResult done = KitServiceResult.NotExecuted;
                Part006.OwnDomainHost.Bounded("KIT.DatenImport." + ConfigId, () => done = ((IInvokeServiceHandling)loader.CreatePluginInstance("KIT.DatenImport." + ConfigId)).InvokeService());
                user.Stop();
                Assert.Equal(KitServiceResult.Success, done);
                using (IDbAccessHelpers h = db.Open())
                    return h.DbQueryTable("SELECT a.Nummer, a.Bezeichnung, e.Netto, m.Wert FROM (TArtikel a INNER JOIN TArtikelEinkauf e ON e.ArtikelID = a.ArtikelID) INNER JOIN TArtikelMWSt_FixedChoice m ON m.ArtikelMWSt_FixedChoiceID = a.ArtikelMWSt_FixedChoiceID ORDER BY a.Nummer")
                        .Rows.Cast<DataRow>().Select(r => string.Join(" ", r.ItemArray.Select(v => v is double || v is decimal ? Math.Round(Convert.ToDecimal(v), 2).ToString("0.##", System.Globalization.CultureInfo.InvariantCulture) : v.ToString()))).ToArray();
            }
        }
    }
}
