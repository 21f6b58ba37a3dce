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
        }
    }
}
