using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using IxvoTia.OfficeKit.Data;
using IxvoTia.OfficeKit.Plugin.HandlingInterfaces;
using IxvoTia.OfficeKit.Plugin.PluginInterfaces;
using IxvoTia.OfficeKit.RemoteLoader;
using Xunit;

namespace IxvoTia.Tests.Part011
{
    /// <summary>
    /// 011's editors as the menu and the article list open them (through the loader, behind the licence gate), each test in
    /// a domain of its own; the user's input is given by a timer once the window shows.
    /// </summary>
    public sealed class EditorTests : IDisposable
    {
        readonly AppDomain Domain = AppDomain.CreateDomain("Part011e", null, new AppDomainSetup { ApplicationBase = AppDomain.CurrentDomain.BaseDirectory });

        public void Dispose()
        {
            AppDomain.Unload(Domain);
        }

        Inside In
        {
            get { return (Inside)Domain.CreateInstanceAndUnwrap(typeof(Inside).Assembly.FullName, typeof(Inside).FullName); }
        }

        [Fact]
        public void ANewArticlesSupplierAndItsNumberAreStored()
        {
            Assert.Equal("A100 LG-555 supplier", In.NewArticleWithSupplier());
        }

        [Fact]
        public void ACombinationOfTwoArticlesIsStoredWithItsArticles()
        {
            Assert.Equal(new[] { "K-1 Set 5", "A1 Schraube 2 Stück 1.5", "A2 Mutter 1 Stück 0.5" }, In.NewCombination());
        }

        public sealed class Inside : MarshalByRefObject
        {
            const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;

            static Loader Start(Part005.Wo5Database Db)
            {
                string to = Path.Combine(IxvoTia.OfficeKit.Helpers.OfficeKitHelpers.GetInstallationBasePath(), "Plugins", "011_IxvoTiaWo5Artikel");
                foreach (string folder in new[] { "011_IxvoTiaWo5Artikel", "KIT_Shared" })
                {
                    string into = Path.Combine(IxvoTia.OfficeKit.Helpers.OfficeKitHelpers.GetInstallationBasePath(), "Plugins", folder);
                    Directory.CreateDirectory(into);
                    foreach (string f in Directory.GetFiles(Path.Combine(Part005.Wo5Database.InstallDir, "Plugins", folder)))
                        File.Copy(f, Path.Combine(into, Path.GetFileName(f)), true);
                }
                System.Threading.Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.InvariantCulture;
                Part005.LogOn.As("Part011", Db.Connection);
                IDataBaseManager dbm;
                ISettingsManager sm;
                return Part006.OwnDomainHost.Start(Db, new[] { Path.Combine(to, "IxvoTia.Wo5.Artikel.dll"), Path.Combine(Part005.Wo5Database.InstallDir, "Plugins", "KIT.GlobalTasks.dll") }, out dbm, out sm);
            }

            /// <summary>Artikel (neu): the supplier chosen on the page Preiskalkulation und Lieferant, its article number typed, OK.</summary>
            public string NewArticleWithSupplier()
            {
                                var db = new Part005.Wo5Database();
                int supplier;
                using (IDbAccessHelpers h = db.Open())
                    supplier = Convert.ToInt32(h.InsertData("TPerson", new[] { "PersonTyp_FixedChoiceID", "NachName", "Geloescht" }, new object[] { 3, "Lieferant", false }, true));
                Loader loader = Start(db);
                var window = (IModalDialogUIHandling)loader.CreatePluginInstance("KIT.ArtikelDiskret.NeuVonTemplate+Einzelartikel");
                var user = new Timer { Interval = 500 };
                user.Tick += (s, e) =>
                {
                    Form f = Application.OpenForms.Cast<Form>().FirstOrDefault(x => x.GetType().Name == "ArtikelDiskret" && x.Visible);
                    if (f == null) return;
                    user.Stop();
                    Func<string, object> field = n => f.GetType().GetField(n, Any).GetValue(f);
                    ((Control)field("Artikelnummer")).Text = "A100";
                    field("Lieferant").GetType().GetProperty("PersonID").SetValue(field("Lieferant"), supplier);
                    ((Control)field("ArtikelnummerBeiLieferant")).Text = "LG-555";
                    ((Button)field("OkButtonOK")).PerformClick();
                };
                user.Start();
                window.OpenModal();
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
                                var db = new Part005.Wo5Database();
                using (IDbAccessHelpers h = db.Open())
                    foreach (var a in new[] { new object[] { "A1", "Schraube", 1.5m }, new object[] { "A2", "Mutter", 0.5m } })
                    {
                        object id = h.InsertData("TArtikel", new[] { "ArtikelTyp_FixedChoiceID", "Nummer", "Bezeichnung", "ArtikelEinheit_FixedChoiceID", "ArtikelMWSt_FixedChoiceID" }, new object[] { 1, a[0], a[1], 2, 2 }, true);
                        h.InsertData("TArtikelPreisVK", new[] { "ArtikelID", "ArtikelPreisGruppe_FixedChoiceID", "Netto" }, new object[] { Convert.ToInt32(id), 1, a[2] }, true);
                    }
                Loader loader = Start(db);
                int key = 0;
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
                        foreach (var line in new[] { new[] { "A1", "2" }, new[] { "A2", null } })
                            foreach (string column in new[] { "_vw_Nummer", "_vw_Anzahl" })
                            {
                                if (line[column == "_vw_Nummer" ? 0 : 1] == null) continue;
                                grid.CurrentCell = grid.Rows[grid.NewRowIndex >= 0 && column == "_vw_Nummer" ? grid.NewRowIndex : grid.CurrentCell.RowIndex].Cells[grid.Columns.Cast<DataGridViewColumn>().First(c => c.DataPropertyName == column).Index];
                                grid.BeginEdit(true);
                                grid.EditingControl.Text = line[column == "_vw_Nummer" ? 0 : 1];
                                grid.NotifyCurrentCellDirty(true);
                                grid.EndEdit();
                                grid.CurrentCell = grid.Rows[grid.CurrentCell.RowIndex].Cells[grid.Columns.Cast<DataGridViewColumn>().First(c => c.DataPropertyName == "_vw_Anzahl" && column == "_vw_Nummer" || c.DataPropertyName == "_vw_Nummer" && column != "_vw_Nummer").Index];
                            }
                        ((Button)field("OkButtonOK")).PerformClick();
                    };
                    user.Start();
                    window.OpenModal();
                }
                using (IDbAccessHelpers h = db.Open())
                    return h.DbQueryTable("SELECT Nummer, Bezeichnung, ArtikelTyp_FixedChoiceID FROM TArtikel WHERE ArtikelID = ?", key).Rows.Cast<DataRow>()
                        .Concat(h.DbQueryTable("SELECT Nummer, Bezeichnung, Anzahl, Einheit, Netto FROM TArtikelSetDetail WHERE ArtikelID_Kopf = ? ORDER BY PositionIntern", key).Rows.Cast<DataRow>())
                        .Select(r => string.Join(" ", r.ItemArray.Select(v => Convert.ToString(v, System.Globalization.CultureInfo.InvariantCulture)))).ToArray();
            }
        }
    }
}
