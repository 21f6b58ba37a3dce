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
    /// A new invoice with two article lines: the drop-down of the position type (Typ) opened by a click on the cell of a
    /// line, then of the row for new records, each opening at least as wide as the box and closed with Escape; a second Escape leaves the row for new records, OK.
    /// Lines of an invoice changed to Freitext in the drop-down: no error box, the totals of the remaining article lines stored.
    /// </summary>
    public sealed class PositionTypTests : IDisposable
    {
        readonly AppDomain Domain = AppDomain.CreateDomain("Part027T", null, new AppDomainSetup { ApplicationBase = AppDomain.CurrentDomain.BaseDirectory });

        public void Dispose()
        {
            AppDomain.Unload(Domain);
        }

        [Fact]
        public void EscapeInTheOpenTypeDropDownClosesIt()
        {
            var In = (Inside)Domain.CreateInstanceAndUnwrap(typeof(Inside).Assembly.FullName, typeof(Inside).FullName);
            Assert.Equal(new[] { "click 0", "0 dropped wide", "escape 0 edit False dropped False rows 3", "click 2", "2 dropped wide", "escape 2 edit False dropped False rows 4",
                "escape 1 rows 3", "0000 1 A1 Schraube", "0001 1 A2 Mutter" }, In.Invoice());
        }

        [Theory]
        [InlineData(2, "Typ Änderung | Typ Änderung | 0000 4      0001 4      0 0")]
        [InlineData(3, "Typ Änderung | Typ Änderung | 0000 4      0001 1 A2 1 5 0.19  0002 4      5.95 5")]
        public void TheFirstAndThenTheLastLineChangedToFreitext(int Lines, string Seen)
        {
            var In = (Inside)Domain.CreateInstanceAndUnwrap(typeof(Inside).Assembly.FullName, typeof(Inside).FullName);
            Assert.Equal(Seen, string.Join(" | ", In.ChangeToFreitext(Lines)));
        }

        public sealed class Inside : MarshalByRefObject
        {
            const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;

            public string[] Invoice()
            {
                string to = FollowUpTests.Inside.Install();
                var db = new Part005.Wo5Database();
                using (IDbAccessHelpers h = db.Open())
                {
                    h.InsertData("TPerson", new[] { "PersonTyp_FixedChoiceID", "NachName", "Geloescht" }, new object[] { 1, "Kunde", false }, true);
                    h.InsertData("TArtikel", new[] { "ArtikelTyp_FixedChoiceID", "Nummer", "Bezeichnung" }, new object[] { 1, "A1", "Schraube" }, true);
                    h.InsertData("TArtikel", new[] { "ArtikelTyp_FixedChoiceID", "Nummer", "Bezeichnung" }, new object[] { 1, "A2", "Mutter" }, true);
                }
                Loader loader = FollowUpTests.Inside.Start(db, to);
                var result = new System.Collections.Generic.List<string>();
                using (var cb = new CallbackMessages<TypedTableTypedKey<TVorgang, int>>(this, (s, key) => { }))
                {
                    var window = (IModalDialogUIHandling)loader.CreatePluginInstance("KIT.VorgangDiskret.NeuVonTemplate+RechnungNetto", cb);
                    int step = 0, ticks = 0;
                    var user = new Timer { Interval = 300 };
                    user.Tick += (s, e) =>
                    {
                        Form d = Application.OpenForms.Cast<Form>().FirstOrDefault(x => x.GetType().Name == "VorgangDiskret" && x.Visible);
                        if (d == null) return;
                        Func<string, object> field = n => d.GetType().GetField(n, Any).GetValue(d);
                        var grid = (DataGridView)field("DGVArtikel");
                        Form hits = Application.OpenForms.Cast<Form>().FirstOrDefault(x => x.GetType().Name == "Suche" && x.Visible);
                        Form box = Application.OpenForms.Cast<Form>().FirstOrDefault(x => x.GetType().Name == "MessageBoxForm" && x.Visible);
                        // what the user does next, as the window's message loop hands it on
                        Action<Action> act = a => grid.BeginInvoke((Action)(() => { try { a(); } catch (Exception x) { result.Add((x.InnerException ?? x).GetType().Name); } }));
                        if (++ticks > 100)
                            step = 7;
                        if (box != null)
                        {
                            // an error box (a failed edit)
                            result.Add("box " + box.Text);
                            box.Close();
                        }
                        else if (hits != null)
                            // Return in the article search (the list stands on the typed number)
                            ((IxvoTia.Wo5.GUITools.OKCommand)hits.GetType().GetField("CmdOk", Any).GetValue(hits)).PerformExecute();
                        else if (step < 2 && grid.RowCount == step + 1)
                        {
                            // an article number typed into the row for new records
                            grid.Focus();
                            grid.CurrentCell = grid.Rows[grid.NewRowIndex].Cells[grid.Columns.Cast<DataGridViewColumn>().First(c => c.DataPropertyName == "_vew_Artikel Nr").Index];
                            grid.BeginEdit(true);
                            grid.EditingControl.Text = new[] { "A1", "A2" }[step++];
                            grid.NotifyCurrentCellDirty(true);
                            act(() => grid.EndEdit());
                        }
                        else if ((step == 2 || step == 4) && grid.RowCount == 3)
                        {
                            // a click on the type cell of the first line, then of the row for new records
                            int row = step++ == 2 ? 0 : grid.NewRowIndex;
                            var r = grid.GetCellDisplayRectangle(grid.Columns.Cast<DataGridViewColumn>().First(c => c.DataPropertyName == "_vw_Typ_FixedChoiceID").Index, row, false);
                            var click = new MouseEventArgs(MouseButtons.Left, 1, r.X + r.Width / 2, r.Y + r.Height / 2, 0);
                            act(() =>
                            {
                                result.Add("click " + row);
                                typeof(Control).GetMethod("OnMouseDown", Any).Invoke(grid, new object[] { click });
                                typeof(Control).GetMethod("OnMouseUp", Any).Invoke(grid, new object[] { click });
                                var list = grid.EditingControl is ComboBox ? (Control)typeof(ComboBox).GetField("listbox_ctrl", Any).GetValue(grid.EditingControl) : null;
                                result.Add(grid.CurrentCellAddress.Y + (grid.EditingControl is ComboBox && ((ComboBox)grid.EditingControl).DroppedDown ? " dropped" : "")
                                    + (list != null && list.Width >= grid.EditingControl.Width ? " wide" : ""));
                            });
                        }
                        else if (step == 3 || step == 5 || step == 6)
                        {
                            int escape = ++step;
                            act(() =>
                            {
                                var combo = grid.EditingControl as ComboBox;
                                var key = Message.Create(grid.Handle, 0x100, (IntPtr)Keys.Escape, IntPtr.Zero);
                                grid.PreProcessControlMessage(ref key);
                                result.Add("escape " + grid.CurrentCellAddress.Y + (escape < 7 ? " edit " + grid.IsCurrentCellInEditMode + " dropped " + (combo != null && combo.DroppedDown) : "") + " rows " + grid.RowCount);
                            });
                        }
                        else if (step == 7)
                        {
                            user.Stop();
                            field("Person").GetType().GetProperty("PersonID").SetValue(field("Person"), 1);
                            act(() => ((Button)field("OkButtonOK")).PerformClick());
                        }
                    };
                    user.Start();
                    window.OpenModal();
                }
                using (IDbAccessHelpers h = db.Open())
                    return result.Concat(h.DbQueryTable("SELECT PositionIntern, VorgangDetailTyp_FixedChoiceID, Nummer, Bezeichnung FROM TVorgangDetail ORDER BY PositionIntern").Rows.Cast<DataRow>()
                        .Select(r => string.Join(" ", r.ItemArray.Select(v => Convert.ToString(v, System.Globalization.CultureInfo.InvariantCulture))))).ToArray();
            }

            /// <summary>Lines of A1 (10.00) and A2 (5.00) at 19 %; Freitext as Typ of the first and then of the last line picked with the
            /// mouse in the drop-down, committed by a click on another line, the box answered with OK; Schließen.</summary>
            public string[] ChangeToFreitext(int Lines)
            {
                string to = FollowUpTests.Inside.Install();
                var db = new Part005.Wo5Database();
                using (IDbAccessHelpers h = db.Open())
                {
                    h.InsertData("TPerson", new[] { "PersonTyp_FixedChoiceID", "NachName", "Geloescht" }, new object[] { 1, "Kunde", false }, true);
                    foreach (var a in new[] { new object[] { "A1", 10m }, new object[] { "A2", 5m } })
                    {
                        object id = h.InsertData("TArtikel", new[] { "ArtikelTyp_FixedChoiceID", "ArtikelEinheit_FixedChoiceID", "ArtikelMWSt_FixedChoiceID", "Nummer", "Bezeichnung" }, new object[] { 1, 2, 2, a[0], a[0] }, true);
                        h.InsertData("TArtikelPreisVK", new[] { "ArtikelID", "Netto", "ArtikelPreisGruppe_FixedChoiceID" }, new object[] { id, a[1], 1 }, true);
                    }
                }
                Loader loader = FollowUpTests.Inside.Start(db, to);
                var result = new System.Collections.Generic.List<string>();
                using (var cb = new CallbackMessages<TypedTableTypedKey<TVorgang, int>>(this, (s, key) => { }))
                {
                    var window = (IModalDialogUIHandling)loader.CreatePluginInstance("KIT.VorgangDiskret.NeuVonTemplate+RechnungNetto", cb);
                    int step = 0, ticks = 0;
                    var user = new Timer { Interval = 300 };
                    user.Tick += (s, e) =>
                    {
                        Form d = Application.OpenForms.Cast<Form>().FirstOrDefault(x => x.GetType().Name == "VorgangDiskret" && x.Visible);
                        if (d == null) return;
                        Func<string, object> field = n => d.GetType().GetField(n, Any).GetValue(d);
                        var grid = (DataGridView)field("DGVArtikel");
                        Func<string, int> column = n => grid.Columns.Cast<DataGridViewColumn>().First(c => c.DataPropertyName == n).Index;
                        Form hits = Application.OpenForms.Cast<Form>().FirstOrDefault(x => x.GetType().Name == "Suche" && x.Visible);
                        Form box = Application.OpenForms.Cast<Form>().FirstOrDefault(x => x.GetType().Name == "MessageBoxForm" && x.Visible);
                        Action<Action> act = a => grid.BeginInvoke((Action)(() => { try { a(); } catch (Exception x) { result.Add((x.InnerException ?? x).GetType().Name); } }));
                        // a click with the mouse into a control
                        Action<Control, int, int> click = (c, x, y) =>
                        {
                            var m = new MouseEventArgs(MouseButtons.Left, 1, x, y, 0);
                            typeof(Control).GetMethod("OnMouseDown", Any).Invoke(c, new object[] { m });
                            typeof(Control).GetMethod("OnMouseUp", Any).Invoke(c, new object[] { m });
                        };
                        Action<int, string> clickCell = (row, n) => { var r = grid.GetCellDisplayRectangle(column(n), row, false); click(grid, r.X + r.Width / 2, r.Y + r.Height / 2); };
                        if (++ticks > 150)
                            step = 99;
                        if (box != null)
                        {
                            // the box of the type change answered with OK, any other one closed
                            result.Add(box.Text);
                            if (box.Text == "Typ Änderung") box.DialogResult = DialogResult.OK; else box.Close();
                        }
                        else if (hits != null)
                            ((IxvoTia.Wo5.GUITools.OKCommand)hits.GetType().GetField("CmdOk", Any).GetValue(hits)).PerformExecute();
                        else if (step < Lines && grid.RowCount == step + 1)
                        {
                            grid.Focus();
                            grid.CurrentCell = grid.Rows[grid.NewRowIndex].Cells[column("_vew_Artikel Nr")];
                            grid.BeginEdit(true);
                            grid.EditingControl.Text = new[] { "A1", "A2", "A1" }[step++];
                            grid.NotifyCurrentCellDirty(true);
                            act(() => grid.EndEdit());
                        }
                        else if ((step == Lines || step == Lines + 3) && grid.RowCount == Lines + 1)
                        {
                            // a click on the Typ cell, then on the type in the list
                            int row = step == Lines ? 0 : Lines - 1;
                            step++;
                            act(() =>
                            {
                                clickCell(row, "_vw_Typ_FixedChoiceID");
                                var combo = (ComboBox)grid.EditingControl;
                                int index = combo.Items.Cast<object>().Select(combo.GetItemText).ToList().IndexOf("Freitext");
                                click((Control)typeof(ComboBox).GetField("listbox_ctrl", Any).GetValue(combo), 5, index * combo.ItemHeight + combo.ItemHeight / 2);
                            });
                        }
                        else if (step == Lines + 1 || step == Lines + 4)
                        {
                            // a click on another line
                            int row = step++ == Lines + 1 ? 1 : 0;
                            act(() => clickCell(row, "_vew_Bezeichnung"));
                        }
                        else if (step == Lines + 2 || step == Lines + 5)
                            step++;
                        else if (step >= Lines + 6)
                        {
                            user.Stop();
                            field("Person").GetType().GetProperty("PersonID").SetValue(field("Person"), 1);
                            act(() => ((Button)field("OkButtonOK")).PerformClick());
                        }
                    };
                    user.Start();
                    window.OpenModal();
                }
                Func<object, string> text = v => Convert.ToString(v, System.Globalization.CultureInfo.InvariantCulture);
                using (IDbAccessHelpers h = db.Open())
                    return result.Concat(new[] { string.Join("  ", h.DbQueryTable("SELECT PositionIntern, VorgangDetailTyp_FixedChoiceID, Nummer, Anzahl, Preis, MWSt FROM TVorgangDetail ORDER BY PositionIntern").Rows.Cast<DataRow>()
                        .Select(r => string.Join(" ", r.ItemArray.Select(text)))
                        .Concat(h.DbQueryTable("SELECT BetragGesamt, NettoErloes FROM TVorgang WHERE VorgangID = (SELECT MAX(VorgangID) FROM TVorgang)").Rows.Cast<DataRow>().Select(r => string.Join(" ", r.ItemArray.Select(text))))) }).ToArray();
            }
        }
    }
}
