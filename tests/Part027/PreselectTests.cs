/*
 * Runs the document list plugin ("Alle Vorgänge") inside a separate AppDomain that each test
 * instance creates and unloads on dispose. Inside is marshalled by reference: it seeds one
 * customer and two documents, starts the loader and opens the list modally. It then picks the
 * 12-month preset in the list's combo box by reflection. Types uses a WinForms timer to read the
 * type column's displayed text for each newly bound table. PickWhileFinishing hooks
 * DataBindingComplete, picks during the first binding and closes the form on the second. Each
 * returns a string that the test asserts on.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using IxvoTia.OfficeKit.Data;
using IxvoTia.OfficeKit.Plugin.HandlingInterfaces;
using IxvoTia.OfficeKit.RemoteLoader;
using Xunit;

namespace IxvoTia.Tests.Part027
{
    /// <summary>The document list's Vorauswahl (preset drop-down): the list loaded again keeps its columns' look-ups.</summary>
    public sealed class PreselectTests : IDisposable
    {
        /// <summary>
        /// xUnit creates a new instance for each test, so each test gets its own domain.
        /// ApplicationBase is the current base directory, so the test assemblies resolve in the new
        /// domain.
        /// </summary>
        AppDomain Domain = AppDomain.CreateDomain("Part027p", null, new AppDomainSetup { ApplicationBase = AppDomain.CurrentDomain.BaseDirectory });

        public void Dispose()
        {
            // Domain is null only when the hang test gave up on its thread; unloading would then
            // block.
            if (Domain != null) AppDomain.Unload(Domain);
        }

        [Fact]
        public void TheDocumentTypeIsShownByNameAfterThePresetIsChanged()
        {
            // an invoice and an offer, listed with their type names before and after another preset is chosen
            Assert.Equal("Rechnung netto, Angebot netto | Rechnung netto, Angebot netto",
                ((Inside)Domain.CreateInstanceAndUnwrap(typeof(Inside).Assembly.FullName, typeof(Inside).FullName)).Types());
        }

        [Fact]
        public void APresetPickedWhileTheListFinishesItsLoadLoadsTheListAgain()
        {
            // the pick comes in through the status bar's pump while the list binds its first load (its thread hung there)
            string loads = null;
            // The call runs on its own thread so that Join can bound a hang. It is a background
            // thread, so a hung one does not keep the process alive.
            var ui = new System.Threading.Thread(() =>
            {
                try { loads = ((Inside)Domain.CreateInstanceAndUnwrap(typeof(Inside).Assembly.FullName, typeof(Inside).FullName)).PickWhileFinishing(); }
                catch (Exception x) { loads = x.Message; }
            }) { IsBackground = true };
            ui.Start();
            // a hung thread is left with its domain (its unload would wait for it for ever: the pump runs in a finally block)
            if (!ui.Join(TimeSpan.FromMinutes(2))) { Domain = null; throw new TimeoutException("the list's thread hangs"); }
            // Two loads means DataBindingComplete saw two distinct DataTables: the first load and
            // the one after the pick.
            Assert.Equal("2 loads", loads);
        }

        public sealed class Inside : MarshalByRefObject
        {
            /// <summary>
            /// Includes non-public members, because the fields and methods reached below are
            /// private or protected.
            /// </summary>
            const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;

            /// <summary>
            /// Seeds a customer and its TPersonFremdZusaetze row, then two TVorgang rows for that
            /// customer, and starts the loader on this database.
            /// </summary>
            static Loader Open()
            {
                string to = FollowUpTests.Inside.Install();
                var db = new Part005.Wo5Database();
                using (IDbAccessHelpers h = db.Open())
                {
                    object customer = h.InsertData("TPerson", new[] { "PersonTyp_FixedChoiceID", "NachName", "Geloescht" }, new object[] { 1, "Kunde", false }, true);
                    h.InsertData("TPersonFremdZusaetze", new[] { "PersonID" }, new object[] { customer }, true);
                    string[] vorgang = { "VorgangTyp_FixedChoiceID", "PersonID_Fremd", "VorgangNummer", "Datum", "Geloescht" };
                    // Type 11 "RE-1" dated today and type 3 "AN-1" dated yesterday; the expected
                    // strings list RE-1's type first.
                    h.InsertData("TVorgang", vorgang, new object[] { 11, customer, "RE-1", DateTime.Today, false }, true);
                    h.InsertData("TVorgang", vorgang, new object[] { 3, customer, "AN-1", DateTime.Today.AddDays(-1), false }, true);
                }
                return FollowUpTests.Inside.Start(db, to);
            }

            // the user picks another preset in the drop-down at the top right
            static void Pick(Form f)
            {
                object bar = FollowUpTests.Inside.Field(f, "OkPreselectBarMaster");
                var box = (ComboBox)bar.GetType().GetField("OkComboBoxPreselect", Any).GetValue(bar);
                // IndexOf gives -1 if no entry has that DisplayText, which leaves the box with no
                // selection.
                box.SelectedIndex = box.Items.Cast<object>().Select(i => (string)i.GetType().GetProperty("DisplayText").GetValue(i)).ToList().IndexOf("Vorgänge der letzten 12 Monate");
                // Setting SelectedIndex from code does not raise SelectionChangeCommitted, which
                // only follows user input. Calling the protected OnSelectionChangeCommitted raises
                // it as a user's pick would.
                typeof(ComboBox).GetMethod("OnSelectionChangeCommitted", Any).Invoke(box, new object[] { EventArgs.Empty });
            }

            public string PickWhileFinishing()
            {
                var list = (IModalDialogUIHandling)Open().CreatePluginInstance("KIT.VorgangVerwaltung.Allgemein+Alle Vorgänge");
                var f = (Form)list;
                var grid = (DataGridView)f.GetType().GetField("DGVMainVorgaenge", Any).GetValue(f);
                var tables = new System.Collections.Generic.List<object>();
                grid.DataBindingComplete += (s, e) =>
                {
                    // A new load binds a new DataTable, so the table behind the DataView
                    // identifies the load.
                    object table = ((grid.DataSource as BindingSource)?.List as System.Data.DataView)?.Table;
                    // DataBindingComplete can fire more than once per load, so bindings without a
                    // table, with fewer than two rows, or of an already counted table are ignored.
                    if (table == null || grid.Rows.Count < 2 || tables.Contains(table)) return;
                    tables.Add(table);
                    // taken by the next pump, the status bar's while the list finishes this load; the list loaded again ends it
                    f.BeginInvoke(tables.Count == 2 ? (Action)f.Close : () => Pick(f));
                };
                Part006.OwnDomainHost.Bounded("KIT.VorgangVerwaltung.Allgemein+Alle Vorgänge (a preset picked while it loads)", () => list.OpenModal(), 1);
                // Reached once the modal call returns; the count is the number of distinct tables
                // bound.
                return tables.Count + " loads";
            }

            public string Types()
            {
                Loader loader = Open();
                var seen = new System.Collections.Generic.List<string>();
                var list = (IModalDialogUIHandling)loader.CreatePluginInstance("KIT.VorgangVerwaltung.Allgemein+Alle Vorgänge");
                object shown = null;
                int ticks = 0;
                // A WinForms timer ticks on the UI thread, so it keeps running inside the modal
                // loop of OpenModal.
                var steps = new Timer { Interval = 500 };
                steps.Tick += (s, e) =>
                {
                    Form f = Application.OpenForms.Cast<Form>().FirstOrDefault(x => x.GetType().Name == "VorgangVerwaltung");
                    if (f == null || !f.Visible) return;
                    var grid = (DataGridView)f.GetType().GetField("DGVMainVorgaenge", Any).GetValue(f);
                    // the list loaded again within 20 s
                    if (seen.Count > 0 && ++ticks > 40) { steps.Stop(); f.Close(); return; }
                    object table = ((grid.DataSource as BindingSource)?.List as System.Data.DataView)?.Table;
                    // Waits for a table not yet read that has at least two rows and a column bound
                    // to the type id.
                    if (table == shown || grid.Rows.Count < 2 || grid.Columns.Cast<DataGridViewColumn>().All(c => c.DataPropertyName != "VorgangTyp_FixedChoiceID")) return;
                    shown = table;
                    DataGridViewColumn typ = grid.Columns.Cast<DataGridViewColumn>().First(c => c.DataPropertyName == "VorgangTyp_FixedChoiceID");
                    // FormattedValue is the text the grid shows, so the look-up name is recorded
                    // rather than the stored id.
                    seen.Add(string.Join(", ", grid.Rows.Cast<DataGridViewRow>().OrderBy(r => r.Index).Select(r => Convert.ToString(r.Cells[typ.Index].FormattedValue))));
                    if (seen.Count == 2) { steps.Stop(); f.Close(); return; }
                    // Only the first load leads here; the pick should make the list load again.
                    Pick(f);
                };
                steps.Start();
                Part006.OwnDomainHost.Bounded("KIT.VorgangVerwaltung.Allgemein+Alle Vorgänge (another preset)", () => list.OpenModal(), 5);
                return string.Join(" | ", seen);
            }
        }
    }
}
