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
        readonly AppDomain Domain = AppDomain.CreateDomain("Part027p", null, new AppDomainSetup { ApplicationBase = AppDomain.CurrentDomain.BaseDirectory });

        public void Dispose()
        {
            AppDomain.Unload(Domain);
        }

        [Fact]
        public void TheDocumentTypeIsShownByNameAfterThePresetIsChanged()
        {
            // an invoice and an offer, listed with their type names before and after another preset is chosen
            Assert.Equal("Rechnung netto, Angebot netto | Rechnung netto, Angebot netto",
                ((Inside)Domain.CreateInstanceAndUnwrap(typeof(Inside).Assembly.FullName, typeof(Inside).FullName)).Types());
        }

        public sealed class Inside : MarshalByRefObject
        {
            const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;

            public string Types()
            {
                string to = FollowUpTests.Inside.Install();
                var db = new Part005.Wo5Database();
                using (IDbAccessHelpers h = db.Open())
                {
                    object customer = h.InsertData("TPerson", new[] { "PersonTyp_FixedChoiceID", "NachName", "Geloescht" }, new object[] { 1, "Kunde", false }, true);
                    h.InsertData("TPersonFremdZusaetze", new[] { "PersonID" }, new object[] { customer }, true);
                    string[] vorgang = { "VorgangTyp_FixedChoiceID", "PersonID_Fremd", "VorgangNummer", "Datum", "Geloescht" };
                    h.InsertData("TVorgang", vorgang, new object[] { 11, customer, "RE-1", DateTime.Today, false }, true);
                    h.InsertData("TVorgang", vorgang, new object[] { 3, customer, "AN-1", DateTime.Today.AddDays(-1), false }, true);
                }
                Loader loader = FollowUpTests.Inside.Start(db, to);
                var seen = new System.Collections.Generic.List<string>();
                var list = (IModalDialogUIHandling)loader.CreatePluginInstance("KIT.VorgangVerwaltung.Allgemein+Alle Vorgänge");
                object shown = null;
                int ticks = 0;
                var steps = new Timer { Interval = 500 };
                steps.Tick += (s, e) =>
                {
                    Form f = Application.OpenForms.Cast<Form>().FirstOrDefault(x => x.GetType().Name == "VorgangVerwaltung");
                    if (f == null || !f.Visible) return;
                    var grid = (DataGridView)f.GetType().GetField("DGVMainVorgaenge", Any).GetValue(f);
                    // the list loaded again within 20 s
                    if (seen.Count > 0 && ++ticks > 40) { steps.Stop(); f.Close(); return; }
                    object table = ((grid.DataSource as BindingSource)?.List as System.Data.DataView)?.Table;
                    if (table == shown || grid.Rows.Count < 2 || grid.Columns.Cast<DataGridViewColumn>().All(c => c.DataPropertyName != "VorgangTyp_FixedChoiceID")) return;
                    shown = table;
                    DataGridViewColumn typ = grid.Columns.Cast<DataGridViewColumn>().First(c => c.DataPropertyName == "VorgangTyp_FixedChoiceID");
                    seen.Add(string.Join(", ", grid.Rows.Cast<DataGridViewRow>().OrderBy(r => r.Index).Select(r => Convert.ToString(r.Cells[typ.Index].FormattedValue))));
                    if (seen.Count == 2) { steps.Stop(); f.Close(); return; }
                    // the user picks another preset in the drop-down at the top right
                    object bar = FollowUpTests.Inside.Field(f, "OkPreselectBarMaster");
                    var box = (ComboBox)bar.GetType().GetField("OkComboBoxPreselect", Any).GetValue(bar);
                    box.SelectedIndex = box.Items.Cast<object>().Select(i => (string)i.GetType().GetProperty("DisplayText").GetValue(i)).ToList().IndexOf("Vorgänge der letzten 12 Monate");
                    typeof(ComboBox).GetMethod("OnSelectionChangeCommitted", Any).Invoke(box, new object[] { EventArgs.Empty });
                };
                steps.Start();
                Part006.OwnDomainHost.Bounded("KIT.VorgangVerwaltung.Allgemein+Alle Vorgänge (another preset)", () => list.OpenModal(), 5);
                return string.Join(" | ", seen);
            }
        }
    }
}
