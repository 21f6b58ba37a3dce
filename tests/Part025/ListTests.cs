/*
 * Tests the free calculation list windows of plug-in 025: the print button's menu, the sum a new
 * list line gets under the chosen operators, and deleting lists, alone and with a later network
 * refresh. Scenarios that start the plug-in host run inside Inside, a MarshalByRefObject created
 * in a new AppDomain per fact. Its statics, Dbm among them, therefore live only for that run, and
 * the domain is unloaded afterwards. Inside's methods return plain strings, which cross the domain
 * boundary by value. Dialogs that block the calling code are answered by Windows Forms timers that
 * tick while the modal loop pumps messages.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using IxvoTia.OfficeKit.Data;
using IxvoTia.OfficeKit.Krypton.Toolkit;
using IxvoTia.OfficeKit.Plugin.HandlingInterfaces;
using IxvoTia.OfficeKit.Plugin.PluginInterfaces;
using IxvoTia.OfficeKit.RemoteLoader;
using IxvoTia.Wo5.GUITools;
using Xunit;

namespace IxvoTia.Tests.Part025
{
    /// <summary>025's window of the free calculation lists (freie Berechnungslisten verwalten).</summary>
    public class ListTests
    {
        /// <summary>
        /// Lets reflection reach the windows' private instance fields and handlers, which the tests
        /// drive in place of mouse clicks.
        /// </summary>
        const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;

        [Fact]
        public void ThePrintButtonOpensItsMenu()
        {
            // Drucken (a drop button) builds its menu as it drops down
            var w = (Form)Activator.CreateInstance(SortingTests.Plugin("IxvoTia.Wo5.Sonstiges").GetType("IxvoTia.Wo5.Sonstiges.FreieBerechnungslisteVerwalten", true));
            // The window is created but never shown; the finally disposes it even when an
            // assertion fails.
            try
            {
                var button = (OKSplitButton)w.GetType().GetField("OkButtonPrintSplit", Any).GetValue(w);
                // ShowDropDown is non-public; invoking it builds the menu as a drop-down would,
                // without a visible window.
                typeof(OKSplitButton).GetMethod("ShowDropDown", Any).Invoke(button, null);
                // OfType keeps only KryptonContextMenuItem entries, so other kinds of menu entries
                // do not count; the three texts must match exactly and in this order.
                Assert.Equal(new[] { "drucken", "Vorschau", "als EMail senden" }, button.KitContextMenuItems.Items.OfType<KryptonContextMenuItem>().Select(i => i.Text));
            }
            finally { w.Dispose(); }
        }

        [Fact]
        public void ALineIsComputedWithTheOperatorsChosenInTheVariableSettings()
        {
            // The new domain shares the current base directory, so the test assembly and the
            // program's assemblies resolve there just as they do in the test runner's domain.
            AppDomain domain = AppDomain.CreateDomain("Part025", null, new AppDomainSetup { ApplicationBase = AppDomain.CurrentDomain.BaseDirectory });
            // The worked numbers: NewList enters a line of 1, 4 and 6; with Mal then Plus the sum
            // is 1 × 4 + 6 = 10.
            try { Assert.Equal("10", ((Inside)domain.CreateInstanceAndUnwrap(typeof(Inside).Assembly.FullName, typeof(Inside).FullName)).NewList("Mal", "Plus")); }
            finally { AppDomain.Unload(domain); }
        }

        [Fact]
        public void TheVariableSettingsOfANewListOfferTheMultiplicationItComputesWith()
        {
            AppDomain domain = AppDomain.CreateDomain("Part025", null, new AppDomainSetup { ApplicationBase = AppDomain.CurrentDomain.BaseDirectory });
            // With both operators left as offered, the expected 24 is 1 × 4 × 6, the
            // multiplication named in the fact.
            try { Assert.Equal("24", ((Inside)domain.CreateInstanceAndUnwrap(typeof(Inside).Assembly.FullName, typeof(Inside).FullName)).NewList(null, null)); }
            finally { AppDomain.Unload(domain); }
        }

        [Fact]
        public void BothListsAreDeletedOneAfterTheOther()
        {
            AppDomain domain = AppDomain.CreateDomain("Part025", null, new AppDomainSetup { ApplicationBase = AppDomain.CurrentDomain.BaseDirectory });
            // "0 0" means the grid shows no row and the table holds no row with Geloescht false,
            // so both deletions took effect in the window and in the database.
            try { Assert.Equal("0 0", ((Inside)domain.CreateInstanceAndUnwrap(typeof(Inside).Assembly.FullName, typeof(Inside).FullName)).DeleteBoth()); }
            finally { AppDomain.Unload(domain); }
        }

        [Fact]
        public void ADeletedListStaysAwayWhenTheNetworkCheckBringsItsKey()
        {
            AppDomain domain = AppDomain.CreateDomain("Part025", null, new AppDomainSetup { ApplicationBase = AppDomain.CurrentDomain.BaseDirectory });
            // "1 0" means the change check returned one key of TFreieBerechnungsListe, and the
            // grid still shows no row after the refresh that key caused.
            try { Assert.Equal("1 0", ((Inside)domain.CreateInstanceAndUnwrap(typeof(Inside).Assembly.FullName, typeof(Inside).FullName)).DeleteAndCheck()); }
            finally { AppDomain.Unload(domain); }
        }

        public sealed class Inside : MarshalByRefObject
        {
            /// <summary>
            /// Set through Start's out parameter and used by DeleteAndCheck to apply the refresh;
            /// as a static it belongs to the AppDomain, so each fact's domain has its own.
            /// </summary>
            static IDataBaseManager Dbm;

            /// <summary>025's plug-in and the shared searches installed, the administrator logged on, the loader started on the database.</summary>
            static Loader Start(Part005.Wo5Database db)
            {
                // Install returns the folder the plug-in was put in; the host at 188 loads
                // IxvoTia.Wo5.Sonstiges.dll from there.
                string to = Part011.StartTests.Inside.Install("025_IxvoTiaWo5Sonstiges");
                // The administrator log-on happens before the host starts, on the same connection
                // as the database.
                Part005.LogOn.AsAdministrator("Part025", db.Connection);
                ISettingsManager sm;
                return Part006.OwnDomainHost.Start(db, new[] { Path.Combine(to, "IxvoTia.Wo5.Sonstiges.dll") }, out Dbm, out sm);
            }

            /// <summary>Löschen of the row in the list window, its question confirmed.</summary>
            static void Delete(Form f, DataGridView grid, int row)
            {
                // The delete handler waits on its confirmation question; this timer ticks on the
                // UI thread while that dialog's modal loop pumps messages, so it can press the
                // answer.
                var user = new Timer { Interval = 300 };
                // Every tick presses Yes or OK in each modal form open at that moment. ToList
                // copies the open forms first, because a click closes a form and changes
                // Application.OpenForms mid-loop. First throws if a modal form has neither button.
                user.Tick += (s, e) => { foreach (Form g in Application.OpenForms.Cast<Form>().Where(g => g.Modal).ToList()) Part011.StartTests.Inside.All(g).OfType<Button>().First(b => new[] { "Yes", "OK" }.Contains(b.Text)).PerformClick(); };
                user.Start();
                // The first displayed column is used because CurrentCell can only be set to a
                // visible cell; setting it selects the row that CmdDelete_Execute acts on.
                grid.CurrentCell = grid.Rows[row].Cells[grid.FirstDisplayedScrollingColumnIndex];
                Part006.OwnDomainHost.Bounded("the list's deletion and its question", () => f.GetType().GetMethod("CmdDelete_Execute", Any).Invoke(f, new object[] { null, EventArgs.Empty }));
                // The timer is stopped once the delete returns, so it cannot answer a later dialog
                // by mistake.
                user.Stop();
            }

            /// <summary>freie Berechnungslisten (verwalten) opened on two lists: the second one Löschen, then the first, each confirmed.</summary>
            public string DeleteBoth()
            {
                var db = new Part005.Wo5Database();
                // Both rows, L1 and L2, are written before the host starts, so the window loads
                // them when it opens.
                using (IDbAccessHelpers h = db.Open())
                    foreach (string name in new[] { "L1", "L2" })
                        h.InsertData("TFreieBerechnungsListe", new[] { "Bezeichnung", "HeaderDatum", "HeaderBeschreibung", "HeaderAnzahl", "HeaderEinzelpreis", "HeaderFaktor", "HeaderSumme", "Geloescht" },
                            new object[] { name, "D", "B", "A", "E", "F", "S", false }, false);
                using (var f = (Form)Start(db).CreatePluginInstance("KIT.FreieBerechnungslisteVerwaltung.Allgemein"))
                {
                    f.Show();
                    var grid = (DataGridView)f.GetType().GetField("DGVMain", Any).GetValue(f);
                    // Polls up to 100 times, 100 ms apart (about 10 s), pumping messages until
                    // both rows have reached the grid.
                    for (int i = 0; i < 100 && grid.Rows.Count < 2; i++) { Application.DoEvents(); System.Threading.Thread.Sleep(100); }
                    // Row 1 is deleted before row 0, so index 0 still exists after the first
                    // deletion. The Count check skips a row index that the grid does not hold.
                    for (int row = 1; row >= 0 && grid.Rows.Count > row; row--)
                        Delete(f, grid, row);
                    // The result pairs what the window shows with what the table still holds as
                    // undeleted.
                    using (IDbAccessHelpers h = db.Open())
                        return grid.Rows.Count + " " + h.ExecuteScalarExt("SELECT COUNT(*) FROM TFreieBerechnungsListe WHERE Geloescht = False");
                }
            }

            /// <summary>
            /// A list deleted in the window (Löschen, confirmed), then the network check for rows changed since the last one
            /// (as the settings manager's timer runs it): the keys it found, the window's rows after its refresh.
            /// </summary>
            public string DeleteAndCheck()
            {
                var db = new Part005.Wo5Database();
                // The host starts before the row is inserted, so the window has to pick it up from
                // the database when it opens.
                Loader loader = Start(db);
                // the list as its window (Neu) saves it: touched now, the change told to the network
                using (IDbAccessHelpers h = db.Open())
                {
                    // TouchDate is set to now so the row counts as changed since the last check.
                    h.InsertData("TFreieBerechnungsListe", new[] { "Bezeichnung", "HeaderDatum", "HeaderBeschreibung", "HeaderAnzahl", "HeaderEinzelpreis", "HeaderFaktor", "HeaderSumme", "Geloescht", "TouchDate" },
                        new object[] { "L1", "D", "B", "A", "E", "F", "S", false, DateTime.Now }, false);
                    // Records the change of TFreieBerechnungsListe with the current time, the
                    // entry the change check later reads.
                    IxvoTia.OfficeKit.DataBase.DataTableTyping.TTableUpdateRequest.NotifyTableChangesToNetwork((DbAccessHelpers)h, new[] { new System.Collections.Generic.KeyValuePair<string, DateTime>("TFreieBerechnungsListe", DateTime.Now) });
                }
                using (var f = (Form)loader.CreatePluginInstance("KIT.FreieBerechnungslisteVerwaltung.Allgemein"))
                {
                    f.Show();
                    var grid = (DataGridView)f.GetType().GetField("DGVMain", Any).GetValue(f);
                    // Waits up to about 10 s for the one row to appear before deleting it.
                    for (int i = 0; i < 100 && grid.Rows.Count < 1; i++) { Application.DoEvents(); System.Threading.Thread.Sleep(100); }
                    Delete(f, grid, 0);
                    DataSet changes;
                    // Reads the tables that need a refresh, as the timed network check would,
                    // after the deletion has been written.
                    using (IDbAccessHelpers h = db.Open())
                        changes = IxvoTia.OfficeKit.DataBase.DataTableTyping.TTableUpdateRequest.GetDataSetWithNeededRefreshes(h);
                    // Applies those changes to the running host's data, which refreshes the open
                    // window.
                    Dbm.PerformRefreshFrom(changes);
                    // Keeps pumping while the grid is empty, for up to about 3 s; a row that comes
                    // back ends the wait early and makes the second number 1.
                    for (int i = 0; i < 30 && grid.Rows.Count == 0; i++) { Application.DoEvents(); System.Threading.Thread.Sleep(100); }
                    return changes.Tables["TFreieBerechnungsListe"].Rows.Count + " " + grid.Rows.Count;
                }
            }

            /// <summary>freie Berechnungsliste, Neu: Variable Einstellungen with the operators chosen (null: as offered), OK, a line 1, 4, 6, OK.</summary>
            public string NewList(string Operator1, string Operator2)
            {
                var db = new Part005.Wo5Database();
                Loader loader = Start(db);
                // The plug-in instance for a new list from the Standard template, used through its
                // modal dialog interface; OpenModal at 289 blocks, so everything the user does is
                // done from the timer.
                var window = (IModalDialogUIHandling)loader.CreatePluginInstance("KIT.FreieBerechnungslisteDiskret.NeuVonTemplate+Standard");
                var user = new Timer { Interval = 500 };
                // Runs every 500 ms until the visible list window is found, then stops itself so
                // the steps below happen only once.
                user.Tick += (s, e) =>
                {
                    Form f = Application.OpenForms.Cast<Form>().FirstOrDefault(x => x.GetType().Name == "FreieBerechnungslisteDiskret" && x.Visible);
                    if (f == null) return;
                    user.Stop();
                    // Reads a field of the found window by name; Static is added to the flags so
                    // static fields resolve too.
                    Func<string, object> field = n => f.GetType().GetField(n, Any | BindingFlags.Static).GetValue(f);
                    ((Control)field("Bezeichnung")).Text = "Zuschlag";
                    // Started before the click at 280, so the settings dialog that the click opens
                    // is found and confirmed from this timer even while the click has not yet
                    // returned.
                    var answer = new Timer { Interval = 300 };
                    answer.Tick += (t, a) =>
                    {
                        Form d = Application.OpenForms.Cast<Form>().FirstOrDefault(x => x.GetType().Name == "VariableEinstellungen" && x.Visible);
                        if (d == null) return;
                        answer.Stop();
                        // Only operators with a non-null name are set; null leaves the box at the
                        // choice the dialog offers.
                        foreach (var op in new[] { new[] { "Rechenoperator1", Operator1 }, new[] { "Rechenoperator2", Operator2 } }.Where(o => o[1] != null))
                        {
                            var box = (ComboBox)d.GetType().GetField(op[0], Any).GetValue(d);
                            // FindStringExact returns -1 for a text the box does not hold, and
                            // SelectedIndex -1 clears the selection.
                            box.SelectedIndex = box.FindStringExact(op[1]);
                        }
                        ((Button)d.GetType().GetField("BtnOk", Any).GetValue(d)).PerformClick();
                    };
                    answer.Start();
                    f.GetType().GetMethod("BtnVariableEinstellungen_Click", Any).Invoke(f, new object[] { null, EventArgs.Empty });
                    var lines = (BindingSource)field("BSDetail");
                    // AddNew adds a pending row to the detail binding; the quantity, unit price
                    // and factor are set as 1, 4 and 6.
                    var line = (DataRowView)lines.AddNew();
                    foreach (var v in new[] { new object[] { "_vewflt2_Anzahl", 1.0 }, new object[] { "_vewflt2_EinzelPreis", 4.0 }, new object[] { "_vewflt2_Faktor", 6.0 } })
                        line[(string)v[0]] = v[1];
                    // EndEdit commits the pending row to the table before OK saves the list.
                    lines.EndEdit();
                    ((Button)field("OkButtonOK")).PerformClick();
                };
                user.Start();
                // Runs the modal window until the timer's OK closes it; only then is the database
                // read.
                Part006.OwnDomainHost.Bounded("KIT.FreieBerechnungslisteDiskret.NeuVonTemplate+Standard", () => window.OpenModal());
                // The first Summe of the detail table is turned to text with the invariant
                // culture, so the decimal separator does not depend on the culture of the test
                // thread.
                using (IDbAccessHelpers h = db.Open())
                    return Convert.ToString(h.ExecuteScalarExt("SELECT Summe FROM TFreieBerechnungsListeDetail"), System.Globalization.CultureInfo.InvariantCulture);
            }
        }
    }
}
