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
    /// booking date) and so leaves the open items, also after other presets loaded the list again. With three invoices, its
    /// list print prints them all, and a payment reminder and a first dunning printed from it show in its dunning history at once.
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

        [Fact]
        public void AnotherPresetLoadsTheListAgainAndTheWindowStays()
        {
            // the Vorauswahl "der letzten 7 Tage" (the invoice leaves the list), then "Alle offenen Posten" (it comes back) and
            // "Gebucht" ticked: the second load made the customer additions' source again with its member null, a box
            // "Initialisierungs-Fehler" (Key cannot be null) came and the window closed
            var In = (Inside)Domain.CreateInstanceAndUnwrap(typeof(Inside).Assembly.FullName, typeof(Inside).FullName);
            Assert.Equal(new[] { "5 119 119", "1" }, In.TickGebucht(true));
        }

        [Fact]
        public void TheListPrintsAllThreeOpenItems()
        {
            // Drucken / "drucken" of the list: the print takes the marked or all rows with the rows they need; the invoices'
            // customer additions (a shared detail) came without, and the copy's constraints failed
            string printed = ((Inside)Domain.CreateInstanceAndUnwrap(typeof(Inside).Assembly.FullName, typeof(Inside).FullName)).ThreeInvoices(false);
            Assert.Contains("Alpha GmbH", printed);
            Assert.Contains("R_01", printed);
            Assert.Contains("R_02", printed);
        }

        [Fact]
        public void AReminderAndAFirstDunningShowInTheOpenWindow()
        {
            // the grid's menu "Zahlungserinnerung drucken", then "1.te Mahnung drucken" on the invoice R_02: its dunning history
            // shows each at once (the refresh of the stored rows failed on the parent row it makes up for the invoice's customer
            // additions, keyed otherwise; then that made-up row came into the window's rows)
            Assert.Equal("1 2 3", ((Inside)Domain.CreateInstanceAndUnwrap(typeof(Inside).Assembly.FullName, typeof(Inside).FullName)).ThreeInvoices(true));
        }

        [Fact]
        public void AReminderOfAnInvoiceWithoutOwnCompanyIsRefusedWithABox()
        {
            // the invoice saved before an own company was chosen (-1): the box of the sender data not stored, no exception
            Assert.Equal("Mahnvorgang: Persistierung", ((Inside)Domain.CreateInstanceAndUnwrap(typeof(Inside).Assembly.FullName, typeof(Inside).FullName)).ThreeInvoices(true, "Alpha GmbH"));
        }

        public sealed class Inside : MarshalByRefObject
        {
            const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;

            /// <summary>
            /// The own company made first, then three customers with an invoice each (the first saved with no own company, -1);
            /// prints the list, or the reminder and the first dunning of R_02 and gives its history's rows after each.
            /// </summary>
            public string ThreeInvoices(bool Dun, string Invoice = "R_02")
            {
                AppDomain.CurrentDomain.AssemblyResolve += (s, e) =>
                {
                    string file = Directory.GetFiles(Part005.Wo5Database.InstallDir, new AssemblyName(e.Name).Name + ".dll", SearchOption.AllDirectories).FirstOrDefault();
                    return file != null ? Assembly.LoadFrom(file) : null;
                };
                System.Threading.Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.InvariantCulture;
                string plugins = Path.Combine(IxvoTia.OfficeKit.Helpers.OfficeKitHelpers.GetInstallationBasePath(), "Plugins");
                foreach (string folder in new[] { "012_IxvoTiaWo5Buchhaltung", "023_IxvoTia", "027_IxvoTiaWo5Vorgang", "KIT_Shared" })
                {
                    Directory.CreateDirectory(Path.Combine(plugins, folder));
                    foreach (string f in Directory.GetFiles(Path.Combine(Part005.Wo5Database.InstallDir, "Plugins", folder)))
                        File.Copy(f, Path.Combine(plugins, folder, Path.GetFileName(f)), true);
                }
                var db = new Part005.Wo5Database();
                using (IDbAccessHelpers h = db.Open())
                {
                    object eigen = h.InsertData("TPerson", new[] { "PersonTyp_FixedChoiceID", "Firma", "Geloescht" }, new object[] { 7, "Eigenfirma GmbH", false }, true);
                    h.InsertData("TPersonEigenZusaetze", new[] { "PersonID" }, new object[] { eigen }, true);
                    string[] firms = { "Alpha GmbH", "Beta KG", "Gamma AG" };
                    for (int i = 0; i < 3; i++)
                    {
                        object kunde = h.InsertData("TPerson", new[] { "PersonTyp_FixedChoiceID", "Firma", "Geloescht" }, new object[] { 1, firms[i], false }, true);
                        h.InsertData("TPersonFremdZusaetze", new[] { "PersonID" }, new object[] { kunde }, true);
                        object vorgang = h.InsertData("TVorgang", new[] { "VorgangTyp_FixedChoiceID", "VorgangStatus_FixedChoiceID", "PersonID_Fremd", "PersonID_Eigen", "VorgangNummer", "Firma", "Datum", "BetragGesamt", "BetragZahlung", "Geloescht" },
                                     new object[] { 11, 4, kunde, i == 0 ? -1 : eigen, i == 0 ? "" : "R_0" + i, firms[i], DateTime.Today, 119m, 119m, false }, true);
                        h.InsertData("TVorgangZahlungsZiel", new[] { "VorgangID", "Frist", "Datum" }, new object[] { vorgang, 14, DateTime.Today.AddDays(14) }, true);
                    }
                }
                Part005.LogOn.AsAdministrator("Part012", db.Connection);
                IDataBaseManager dbm;
                ISettingsManager sm;
                Loader loader = Part006.OwnDomainHost.Start(db, new[] { Path.Combine(plugins, "012_IxvoTiaWo5Buchhaltung", "IxvoTia.Wo5.Buchhaltung.dll"),
                    Path.Combine(plugins, "023_IxvoTia", "IxvoTia.Wo5.PrintManager.dll"), Path.Combine(Part005.Wo5Database.InstallDir, "Plugins", "KIT.GlobalTasks.dll") }, out dbm, out sm);
                // a new installation: the start's config deployment stores the shipped report projects
                foreach (string pack in Directory.GetFiles(Path.Combine(plugins, "023_IxvoTia"), "*.ConfigPack"))
                    File.Delete(pack.Replace(IxvoTia.OfficeKit.Helpers.OfficeKitHelpers.GetInstallationBasePath(), IxvoTia.OfficeKit.Helpers.OfficeKitHelpers.GetApplicationDataPath(IxvoTia.Wo5.Constants.Wo5Consts.PrgSectionBase)) + ".done");
                using (var messages = new IxvoTia.OfficeKit.Plugin.Communication.CallbackMessages(null, (sender, message) => { }))
                    new IxvoTia.Wo5.ConfigurationManager.ConfigDeploymentManager().InvokeService(messages);
                string printer = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "ListLabel12 printer");
                var before = Directory.Exists(printer) ? Directory.GetFiles(printer).ToList() : new System.Collections.Generic.List<string>();

                var window = (IModalDialogUIHandling)loader.CreatePluginInstance("KIT.OffenePosten.Allgemein");
                var seen = new System.Collections.Generic.List<int>();
                string box = null;
                string failed = null;
                string[] entries = { "Zahlungserinnerung drucken", "1.te Mahnung drucken" };
                int waited = 0;
                var user = new Timer { Interval = 500 };
                // a box shown answers OK (a timer of its own: the one busy in the click does not tick)
                var answer = new Timer { Interval = 500 };
                answer.Tick += (s, e) =>
                {
                    Form shown = Application.OpenForms.Cast<Form>().FirstOrDefault(x => x.GetType().Name == "MessageBoxForm");
                    if (shown != null) { box = shown.Text; shown.Close(); }
                };
                answer.Start();
                user.Tick += (s, e) =>
                {
                    Form f = Application.OpenForms.Cast<Form>().FirstOrDefault(x => x.GetType().Name == "OffenePostenVerwaltung");
                    if (f == null || !f.Visible) return;
                    var grid = (DataGridView)f.GetType().GetField("DGVMainOffenePosten", Any).GetValue(f);
                    var history = (DataGridView)f.GetType().GetField("DGVDetailMahnungsverlauf", Any).GetValue(f);
                    if (grid.Rows.Count < 3) return;
                    Func<object, System.Collections.IEnumerable> items = o => (System.Collections.IEnumerable)o.GetType().GetProperty("Items").GetValue(o);
                    Func<object, string, object> entry = (menu, text) => items(menu).Cast<object>().SelectMany(o => new[] { o }.Concat(o.GetType().GetProperty("Items") != null ? items(o).Cast<object>() : new object[0]))
                        .First(i => i.GetType().GetProperty("Text") != null && (string)i.GetType().GetProperty("Text").GetValue(i) == text);
                    Action<object> click = item =>
                    {
                        try { item.GetType().GetMethod("PerformClick").Invoke(item, null); }
                        catch (TargetInvocationException ex) { failed = ex.InnerException.Message; }
                    };
                    if (!Dun)
                    {
                        user.Stop();
                        // Drucken's menu as its drop-down builds it, "drucken"
                        f.GetType().GetMethod("CreateCMI_MasterPrint", Any).Invoke(f, null);
                        object menu = f.GetType().GetField("OkButtonPrintSplit", Any).GetValue(f);
                        click(entry(menu.GetType().GetProperty("KitContextMenuItems").GetValue(menu), "drucken"));
                        ((Button)typeof(IxvoTia.OfficeKit.GUIBase.BaseForms.Wo5MainWindow).GetField("OkButtonOK", Any).GetValue(f)).PerformClick();
                        return;
                    }
                    if (waited == 0)
                    {
                        // the click with the right mouse button on the invoice opens the grid's menu with the dunning entries
                        grid.CurrentCell = grid.Rows.Cast<DataGridViewRow>().First(r => r.Cells.Cast<DataGridViewCell>().Any(c => Invoice.Equals(c.Value))).Cells[grid.CurrentCell.ColumnIndex];
                        f.GetType().GetMethod("CreateCMIDetail_Mahnen", Any).Invoke(f, new object[] { true });
                        waited = 1;
                        click(entry(grid.GetType().GetProperty("KitContextMenuItems").GetValue(grid), entries[seen.Count]));
                        if (box != null || failed != null)
                        {
                            user.Stop();
                            ((Button)typeof(IxvoTia.OfficeKit.GUIBase.BaseForms.Wo5MainWindow).GetField("OkButtonOK", Any).GetValue(f)).PerformClick();
                        }
                    }
                    else if (history.Rows.Count > seen.Count || ++waited > 60)
                    {
                        // the history's rows when they came, or after thirty seconds
                        seen.Add(history.Rows.Count);
                        waited = 0;
                        if (seen.Count == entries.Length)
                        {
                            // and the customers' additions as loaded (no row made up by the refreshes for their relation)
                            seen.Add(((DataSet)f.GetType().GetMethod("GetDataSet", Any, null, new[] { typeof(string) }, null).Invoke(f, new object[] { "Offeneposten" })).Tables["TPersonFremdZusaetze"].Rows.Count);
                            user.Stop();
                            ((Button)typeof(IxvoTia.OfficeKit.GUIBase.BaseForms.Wo5MainWindow).GetField("OkButtonOK", Any).GetValue(f)).PerformClick();
                        }
                    }
                };
                user.Start();
                Part006.OwnDomainHost.Bounded("KIT.OffenePosten.Allgemein", () => window.OpenModal(), 5);
                if (Dun)
                    return failed ?? box ?? string.Join(" ", seen);
                string[] files = Directory.Exists(printer) ? Directory.GetFiles(printer).Except(before).ToArray() : new string[0];
                return failed ?? string.Join("\n", files.Select(File.ReadAllText));
            }

            /// <summary>The invoice ticked "Gebucht" and the window closed with OK; with Presets the two presets picked first (a box's title is given back).</summary>
            public string[] TickGebucht(bool Presets = false)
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
                string[] presets = Presets ? new[] { "Offene Posten der letzten 7 Tage", "Alle offenen Posten" } : new string[0];
                int picked = 0;
                string box = null;
                var user = new Timer { Interval = 500 };
                // a box shown answers OK, the first one is given back (a timer of its own: the one busy in the pick does not tick)
                var answer = new Timer { Interval = 500 };
                answer.Tick += (s, e) =>
                {
                    Form shown = Application.OpenForms.Cast<Form>().FirstOrDefault(x => x.GetType().Name == "MessageBoxForm");
                    if (shown != null) { box = box ?? shown.Text; user.Stop(); shown.Close(); }
                };
                answer.Start();
                user.Tick += (s, e) =>
                {
                    Form f = Application.OpenForms.Cast<Form>().FirstOrDefault(x => x.GetType().Name == "OffenePostenVerwaltung");
                    if (f == null || !f.Visible) return;
                    var grid = (DataGridView)f.GetType().GetField("DGVMainOffenePosten", Any).GetValue(f);
                    // each preset's list loaded: the invoice shown, not with the 7 days' preset
                    if ((grid.Rows.Count < 1) != (picked % 2 == 1)) return;
                    if (picked < presets.Length)
                    {
                        // the user picks the preset in the drop-down at the top right
                        object bar = f.GetType().GetField("OkPreselectBarMaster", Any).GetValue(f);
                        var choice = (ComboBox)bar.GetType().GetField("OkComboBoxPreselect", Any).GetValue(bar);
                        choice.SelectedIndex = choice.Items.Cast<object>().Select(i => (string)i.GetType().GetProperty("DisplayText").GetValue(i)).ToList().IndexOf(presets[picked++]);
                        typeof(ComboBox).GetMethod("OnSelectionChangeCommitted", Any).Invoke(choice, new object[] { EventArgs.Empty });
                        return;
                    }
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
                Part006.OwnDomainHost.Bounded("KIT.OffenePosten.Allgemein", () => window.OpenModal());
                answer.Stop();
                if (box != null)
                    return new[] { box };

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
