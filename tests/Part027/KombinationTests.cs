/*
 * Tests that an invoice editor expands a combination's article number, typed into its positions
 * grid, into the combination's component lines, and looks up numbers typed after it. Each test
 * builds an Inside object inside a fresh AppDomain and calls it across the domain boundary. Inside
 * seeds the database and opens the editor modally while a WinForms timer acts as the user on the
 * UI thread. The timer closes error boxes, confirms the article search, types the numbers, then
 * sets the customer and clicks OK. The notes it made, followed by the stored position rows, come
 * back as strings.
 */
using System;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using IxvoTia.OfficeKit.Data;
using IxvoTia.OfficeKit.DataBase.DataTableTyping;
using IxvoTia.OfficeKit.Plugin.Communication;
using IxvoTia.OfficeKit.Plugin.HandlingInterfaces;
using IxvoTia.OfficeKit.RemoteLoader;
using Xunit;

namespace IxvoTia.Tests.Part027
{
    /// <summary>
    /// A new invoice: the number of a combination typed into the positions' Artikel Nr and the cell left (019's
    /// ArtikelGridHelper searches it and puts in the combination's articles), article numbers typed after it, the address
    /// set, OK.
    /// </summary>
    public sealed class KombinationTests : IDisposable
    {
        /// <summary>
        /// Each test class gets its own domain, and Dispose unloads it, so the editor's statics and
        /// loaded assemblies do not outlive the test.
        /// </summary>
        readonly AppDomain Domain = AppDomain.CreateDomain("Part027K", null, new AppDomainSetup { ApplicationBase = AppDomain.CurrentDomain.BaseDirectory });

        public void Dispose()
        {
            AppDomain.Unload(Domain);
        }

        [Fact]
        public void ACombinationInThePositionsBringsItsArticlesInTheirOrder()
        {
            var In = (Inside)Domain.CreateInstanceAndUnwrap(typeof(Inside).Assembly.FullName, typeof(Inside).FullName);
            // The set details store A2 at PositionIntern 0002 and A1 at 0001, yet the invoice
            // expects A1 first, renumbered from 0000, with the set's quantity, unit and net price.
            Assert.Equal(new[] { "0000 A1 Schraube 2 Stück 1.5", "0001 A2 Mutter 1 Stück 0.5" }, In.Invoice("K-1"));
        }

        [Fact]
        public void ArticlesTypedAfterACombinationAreLookedUp()
        {
            // The expected 5 rows are four positions plus the row for new records. The typed A2
            // and A1 have no price or unit rows, so DBNull prints as empty text and leaves
            // trailing blanks.
            var In = (Inside)Domain.CreateInstanceAndUnwrap(typeof(Inside).Assembly.FullName, typeof(Inside).FullName);
            // two numbers typed after it; the grid keeps a row per position
            Assert.Equal(new[] { "rows 5", "0000 A1 Schraube 2 Stück 1.5", "0001 A2 Mutter 1 Stück 0.5", "0002 A2 Mutter 1  ", "0003 A1 Schraube 1  " },
                In.Invoice("K-1", "A2", "A1"));
        }

        public sealed class Inside : MarshalByRefObject
        {
            /// <summary>
            /// Reaches the editor's private fields such as DGVArtikel, Person and OkButtonOK
            /// through reflection.
            /// </summary>
            const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;

            public string[] Invoice(params string[] Typed)
            {
                string to = FollowUpTests.Inside.Install();
                var db = new Part005.Wo5Database();
                using (IDbAccessHelpers h = db.Open())
                {
                    // This customer is later set as PersonID 1, on the assumption that it is the
                    // first TPerson row.
                    h.InsertData("TPerson", new[] { "PersonTyp_FixedChoiceID", "NachName", "Geloescht" }, new object[] { 1, "Kunde", false }, true);
                    // The combination article has type 5, and its returned key k heads every set
                    // detail below.
                    object k = h.InsertData("TArtikel", new[] { "ArtikelTyp_FixedChoiceID", "Nummer", "Bezeichnung" }, new object[] { 5, "K-1", "Set" }, true);
                    // the combination as its editor stores it, its second article first
                    foreach (var a in new[] { new object[] { "0002", "A2", "Mutter", 1m, 0.5m }, new object[] { "0001", "A1", "Schraube", 2m, 1.5m } })
                    {
                        object id = h.InsertData("TArtikel", new[] { "ArtikelTyp_FixedChoiceID", "Nummer", "Bezeichnung" }, new object[] { 1, a[1], a[2] }, true);
                        // Links the component to the combination by ArtikelID_Kopf, keeping the
                        // set's own position, quantity, unit and net price.
                        h.InsertData("TArtikelSetDetail", new[] { "ArtikelID_Kopf", "Sichtbar", "PositionIntern", "ArtikelID", "VorgangDetailTyp_FixedChoiceID", "BerechnungsGruppe_FixedChoiceID", "Nummer", "Bezeichnung", "Anzahl", "Einheit", "Netto", "MWSt" },
                            new object[] { Convert.ToInt32(k), true, a[0], Convert.ToInt32(id), 1, 1, a[1], a[2], a[3], "Stück", a[4], 0.19m }, true);
                    }
                }
                Loader loader = FollowUpTests.Inside.Start(db, to);
                var result = new System.Collections.Generic.List<string>();
                using (var cb = new CallbackMessages<TypedTableTypedKey<TVorgang, int>>(this, (s, key) => { }))
                {
                    var window = (IModalDialogUIHandling)loader.CreatePluginInstance("KIT.VorgangDiskret.NeuVonTemplate+RechnungNetto", cb);
                    // step counts search confirmations and typings and is capped at 60 as a guard.
                    // typed indexes Typed. idle counts ticks in which no search or typing
                    // happened.
                    int step = 0, typed = 0, idle = 0;
                    // OpenModal blocks the test thread, so this timer, ticking on the UI thread,
                    // plays the user every 300 ms.
                    var user = new Timer { Interval = 300 };
                    user.Tick += (s, e) =>
                    {
                        Form d = Application.OpenForms.Cast<Form>().FirstOrDefault(x => x.GetType().Name == "VorgangDiskret" && x.Visible);
                        // Until the editor shows, the tick does nothing.
                        if (d == null) return;
                        Func<string, object> field = n => d.GetType().GetField(n, Any).GetValue(d);
                        var grid = (DataGridView)field("DGVArtikel");
                        Form hits = Application.OpenForms.Cast<Form>().FirstOrDefault(x => x.GetType().Name == "Suche" && x.Visible);
                        Form box = Application.OpenForms.Cast<Form>().FirstOrDefault(x => x.GetType().Name == "MessageBoxForm" && x.Visible);
                        if (box != null)
                        {
                            // an error box (a failed edit)
                            result.Add("box");
                            box.Close();
                        }
                        else if (hits != null && ++step < 60)
                        {
                            // Return in its search box (the drop-down's list stands on the typed number)
                            ((IxvoTia.Wo5.GUITools.OKCommand)hits.GetType().GetField("CmdOk", Any).GetValue(hits)).PerformExecute();
                            // A confirmed search restarts the quiet count, so the next number
                            // waits for the expansion to settle.
                            idle = 0;
                        }
                        else if (typed < Typed.Length && ++step < 60 && (typed == 0 || ++idle > 2))
                        {
                            // each number in the row for new records
                            grid.Focus();
                            grid.CurrentCell = grid.Rows[grid.NewRowIndex].Cells[
                                grid.Columns.Cast<DataGridViewColumn>().First(c => c.DataPropertyName == "_vew_Artikel Nr").Index];
                            grid.BeginEdit(true);
                            grid.EditingControl.Text = Typed[typed++];
                            grid.NotifyCurrentCellDirty(true);
                            // The first number is committed at once. Later ones are committed
                            // through BeginInvoke, after this tick has returned to the message
                            // loop.
                            if (typed == 1)
                                grid.EndEdit();
                            else
                                grid.BeginInvoke((Action)(() => grid.EndEdit()));
                            idle = 0;
                        }
                        else if ((typed == Typed.Length && ++idle > 2) || step >= 60)
                        {
                            // Only a run with typed follow-up numbers notes the row count, so the
                            // single-number test expects positions only.
                            if (Typed.Length > 1)
                                result.Add("rows " + grid.RowCount);
                            // The timer is stopped before OK so that no later tick acts on a
                            // closing window.
                            user.Stop();
                            // Without a customer the invoice would have no PersonID, so the seeded
                            // person is set before OK.
                            field("Person").GetType().GetProperty("PersonID").SetValue(field("Person"), 1);
                            ((Button)field("OkButtonOK")).PerformClick();
                        }
                    };
                    user.Start();
                    Part006.OwnDomainHost.Bounded("KIT.VorgangDiskret.NeuVonTemplate+RechnungNetto", () => window.OpenModal(), 5);
                }
                // Each value is printed with the invariant culture, so 1.5m reads "1.5", and
                // DBNull reads "".
                using (IDbAccessHelpers h = db.Open())
                    return result.Concat(h.DbQueryTable("SELECT PositionIntern, Nummer, Bezeichnung, Anzahl, Einheit, Preis FROM TVorgangDetail ORDER BY PositionIntern").Rows.Cast<DataRow>()
                        .Select(r => string.Join(" ", r.ItemArray.Select(v => Convert.ToString(v, System.Globalization.CultureInfo.InvariantCulture))))).ToArray();
            }
        }
    }
}
