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
    /// A new invoice without lines: the drop-down of the row for new records opened and closed with Escape, Escape again; the editor stays and takes a line.
    /// Lines of an invoice changed to Freitext in the drop-down: no error box, the totals of the remaining article lines stored.
    /// The Typ cell of an article line entered and left unchanged: the line keeps its article.
    /// Down, Down, Up, Return in the open drop-down of the first line: the list moves, the grid stays on the line, the type taken.
    /// The last line of a new or a stored invoice deleted (row header, Delete), A2 typed into the row for new records: the current cell on a row of the grid, the line stored with its values.
    /// A2 typed over the article number of a stored line while its search is open (on the line's article), Return there: the line gets A2.
    /// The current cell in the first line, a click on the row header of the second line, Delete, a quantity typed: it goes into the line after the deleted one.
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

        [Fact]
        public void EscapeInTheOpenTypeDropDownOfTheFirstLineClosesIt()
        {
            var In = (Inside)Domain.CreateInstanceAndUnwrap(typeof(Inside).Assembly.FullName, typeof(Inside).FullName);
            Assert.Equal(new[] { "0 dropped", "escape 0 edit False dropped False rows 2", "escape -1 rows 1", "0000 1 A1 Schraube" }, In.FirstLineEscaped());
        }

        [Theory]
        [InlineData(2, "Typ Änderung | Typ Änderung | 0000 4      0001 4      0 0")]
        [InlineData(3, "Typ Änderung | Typ Änderung | 0000 4      0001 1 A2 1 5 0.19  0002 4      5.95 5")]
        public void TheFirstAndThenTheLastLineChangedToFreitext(int Lines, string Seen)
        {
            var In = (Inside)Domain.CreateInstanceAndUnwrap(typeof(Inside).Assembly.FullName, typeof(Inside).FullName);
            Assert.Equal(Seen, string.Join(" | ", In.ChangeToFreitext(Lines)));
        }

        [Fact]
        public void ATypCellLeftUnchangedKeepsTheArticleOfTheLine()
        {
            var In = (Inside)Domain.CreateInstanceAndUnwrap(typeof(Inside).Assembly.FullName, typeof(Inside).FullName);
            Assert.Equal(new[] { "0000 A1 A1", "0001 A2 A2" }, In.TypLeftUnchanged());
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void ALineTypedAfterTheLastLineWasDeletedGetsItsValues(bool Stored)
        {
            var In = (Inside)Domain.CreateInstanceAndUnwrap(typeof(Inside).Assembly.FullName, typeof(Inside).FullName);
            Assert.Equal(new[] { "deleted 1 rows 2", "0000 A1 1 True", "0001 A2 1 True", "17.85 15" }, In.DeleteLastLineThenType(Stored));
        }

        [Fact]
        public void TextTypedAfterARowHeaderClickAndDeleteGoesIntoTheNextLine()
        {
            var In = (Inside)Domain.CreateInstanceAndUnwrap(typeof(Inside).Assembly.FullName, typeof(Inside).FullName);
            Assert.Equal(new[] { "current 1 rows 3", "0000 A1 1", "0002 A1 5" }, In.TypeAfterRowHeaderDelete());
        }

        [Fact]
        public void ANumberTypedOverTheArticleNumberOfALineTakesItsArticle()
        {
            var In = (Inside)Domain.CreateInstanceAndUnwrap(typeof(Inside).Assembly.FullName, typeof(Inside).FullName);
            Assert.Equal(new[] { "0000 A2 Mutter 5", "0001 A2  5" }, In.TypeOverTheArticleNumber());
        }

        [Fact]
        public void AFreeArticleLineCountsAndAnAlternativeDoesNot()
        {
            var In = (Inside)Domain.CreateInstanceAndUnwrap(typeof(Inside).Assembly.FullName, typeof(Inside).FullName);
            Assert.Equal(new[] { "Netto: 15.00   MwSt: 2.85   Brutto: 17.85", "17.85 15", "0.19 15 17.85" }, In.FreeAndAlternativeLines());
        }

        [Fact]
        public void KeysInTheOpenTypeDropDownMoveInTheList()
        {
            var In = (Inside)Domain.CreateInstanceAndUnwrap(typeof(Inside).Assembly.FullName, typeof(Inside).FullName);
            Assert.Equal(new[] { "Down 0 AlternativArtikel", "Down 0 FreierArtikel", "Up 0 AlternativArtikel", "Enter 0", "0000 2 A1", "0001 1 A2" }, In.KeysInTheList());
        }

        public sealed class Inside : MarshalByRefObject
        {
            const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;

            /// <summary>The invoice window at a tick of the user's timer, what was seen so far and the user's next step.</summary>
            sealed class User
            {
                public Func<string, object> Field;
                public DataGridView Grid;
                public System.Collections.Generic.List<string> Result = new System.Collections.Generic.List<string>();
                public int Step;
                // typed into the cell at the first tick that finds the article search open, instead of its Return
                public Action InSearch;

                // what the user does next, as the window's message loop hands it on
                public void Act(Action a) => Grid.BeginInvoke((Action)(() => { try { a(); } catch (Exception x) { Result.Add((x.InnerException ?? x).GetType().Name); } }));

                public int Column(string n) => Grid.Columns.Cast<DataGridViewColumn>().First(c => c.DataPropertyName == n).Index;

                // a click with the mouse into a control
                public static void Click(Control c, int x, int y)
                {
                    var m = new MouseEventArgs(MouseButtons.Left, 1, x, y, 0);
                    typeof(Control).GetMethod("OnMouseDown", Any).Invoke(c, new object[] { m });
                    typeof(Control).GetMethod("OnMouseUp", Any).Invoke(c, new object[] { m });
                }

                public void ClickCell(int row, string n) { var r = Grid.GetCellDisplayRectangle(Column(n), row, false); Click(Grid, r.X + r.Width / 2, r.Y + r.Height / 2); }
            }

            /// <summary>A new invoice (netto) with articles A1 Schraube (10.00) and A2 Mutter (5.00) at 19 %: the numbers typed into the row for new
            /// records (Return in the search), then Next at each tick until it returns false; a box is noted, the one of the type change answered with OK,
            /// any other one closed; Schließen (OK). What was noted; the stored rows of the Queries.</summary>
            string[] Invoice(string[] Numbers, Func<User, bool> Next, out string[] Rows, params string[] Queries) => Invoice(Numbers, false, Next, out Rows, Queries);

            /// <summary>As above; Stored: the invoice with the lines of the Numbers stored first and opened as the list's Bearbeiten opens it.</summary>
            string[] Invoice(string[] Numbers, bool Stored, Func<User, bool> Next, out string[] Rows, params string[] Queries)
            {
                string to = FollowUpTests.Inside.Install();
                var db = new Part005.Wo5Database();
                var u = new User();
                using (IDbAccessHelpers h = db.Open())
                {
                    h.InsertData("TPerson", new[] { "PersonTyp_FixedChoiceID", "NachName", "Geloescht" }, new object[] { 1, "Kunde", false }, true);
                    foreach (var a in new[] { new object[] { "A1", "Schraube", 10m }, new object[] { "A2", "Mutter", 5m } })
                    {
                        object id = h.InsertData("TArtikel", new[] { "ArtikelTyp_FixedChoiceID", "ArtikelEinheit_FixedChoiceID", "ArtikelMWSt_FixedChoiceID", "Nummer", "Bezeichnung" }, new object[] { 1, 2, 2, a[0], a[1] }, true);
                        h.InsertData("TArtikelPreisVK", new[] { "ArtikelID", "Netto", "ArtikelPreisGruppe_FixedChoiceID" }, new object[] { id, a[2], 1 }, true);
                    }
                    if (Stored)
                    {
                        h.InsertData("TVorgang", new[] { "VorgangTyp_FixedChoiceID", "PersonID_Fremd", "Datum", "Geloescht" }, new object[] { 11, 1, DateTime.Today, false }, true);
                        for (; u.Step < Numbers.Length; u.Step++)
                            h.InsertData("TVorgangDetail", new[] { "VorgangID", "PositionIntern", "Sichtbar", "ArtikelID", "VorgangDetailTyp_FixedChoiceID", "BerechnungsGruppe_FixedChoiceID", "Nummer", "Anzahl", "Preis", "MWSt" },
                                new object[] { 1, u.Step.ToString("0000"), true, Numbers[u.Step] == "A1" ? 1 : Numbers[u.Step] == "M" ? (object)DBNull.Value : 2,
                                    Numbers[u.Step] == "M" ? 3 : Numbers[u.Step] == "X" ? 2 : 1, 1, Numbers[u.Step], 1d, Numbers[u.Step] == "A1" ? 10m : 5m, 0.19d }, true);
                    }
                }
                Loader loader = FollowUpTests.Inside.Start(db, to);
                using (var cb = new CallbackMessages<TypedTableTypedKey<TVorgang, int>>(this, (s, key) => { }))
                {
                    var window = (IModalDialogUIHandling)(Stored ? loader.CreatePluginInstance("KIT.VorgangDiskret.Bearbeiten+RechnungNetto", new TypedTableTypedKey<TVorgang, int>(1))
                        : loader.CreatePluginInstance("KIT.VorgangDiskret.NeuVonTemplate+RechnungNetto", cb));
                    int ticks = 0;
                    var user = new Timer { Interval = 300 };
                    user.Tick += (s, e) =>
                    {
                        Form d = Application.OpenForms.Cast<Form>().FirstOrDefault(x => x.GetType().Name == "VorgangDiskret" && x.Visible);
                        if (d == null) return;
                        u.Field = n => d.GetType().GetField(n, Any).GetValue(d);
                        var grid = u.Grid = (DataGridView)u.Field("DGVArtikel");
                        Form hits = Application.OpenForms.Cast<Form>().FirstOrDefault(x => x.GetType().Name == "Suche" && x.Visible);
                        Form box = Application.OpenForms.Cast<Form>().FirstOrDefault(x => x.GetType().Name == "MessageBoxForm" && x.Visible);
                        bool late = ++ticks > 150;
                        if (box != null)
                        {
                            u.Result.Add(box.Text);
                            if (box.Text == "Typ Änderung") box.DialogResult = DialogResult.OK; else box.Close();
                        }
                        else if (hits != null && u.InSearch != null)
                        {
                            u.InSearch();
                            u.InSearch = null;
                        }
                        else if (hits != null)
                            // Return in the article search (the list stands on the typed number)
                            ((IxvoTia.Wo5.GUITools.OKCommand)hits.GetType().GetField("CmdOk", Any).GetValue(hits)).PerformExecute();
                        else if (!late && u.Step < Numbers.Length && grid.RowCount == u.Step + 1
                            && !((IxvoTia.Wo5.GUITools.IColumnSearchDropDownHandling)grid.Columns[u.Column("_vew_Artikel Nr")]).SearchTrigger.Searching)
                        {
                            // an article number typed into the row for new records, once the search of the last one has ended
                            grid.Focus();
                            grid.CurrentCell = grid.Rows[grid.NewRowIndex].Cells[u.Column("_vew_Artikel Nr")];
                            grid.BeginEdit(true);
                            grid.EditingControl.Text = Numbers[u.Step++];
                            grid.NotifyCurrentCellDirty(true);
                            u.Act(() => grid.EndEdit());
                        }
                        else if (late || u.Step >= Numbers.Length && !Next(u))
                        {
                            user.Stop();
                            u.Field("Person").GetType().GetProperty("PersonID").SetValue(u.Field("Person"), 1);
                            u.Act(() => ((Button)u.Field("OkButtonOK")).PerformClick());
                        }
                    };
                    user.Start();
                    Part006.OwnDomainHost.Bounded("KIT.VorgangDiskret." + (Stored ? "Bearbeiten" : "NeuVonTemplate") + "+RechnungNetto", () => window.OpenModal(), 5);
                }
                using (IDbAccessHelpers h = db.Open())
                    Rows = Queries.SelectMany(q => h.DbQueryTable(q).Rows.Cast<DataRow>())
                        .Select(r => string.Join(" ", r.ItemArray.Select(v => Convert.ToString(v, System.Globalization.CultureInfo.InvariantCulture)))).ToArray();
                return u.Result.ToArray();
            }

            public string[] Invoice()
            {
                string[] rows;
                return Invoice(new[] { "A1", "A2" }, u =>
                {
                    var grid = u.Grid;
                    if (u.Step == 7)
                        return false;
                    if ((u.Step == 2 || u.Step == 4) && grid.RowCount == 3)
                    {
                        // a click on the type cell of the first line, then of the row for new records, with the garbage collector at
                        // work while the grid takes in the item of that row, which the click commits at once
                        int row = u.Step++ == 2 ? 0 : grid.NewRowIndex;
                        var items = (BindingSource)u.Field("BSDetail");
                        System.ComponentModel.ListChangedEventHandler collect = (s, e) => { if (e.ListChangedType == System.ComponentModel.ListChangedType.ItemAdded && !((DataRowView)items[e.NewIndex]).IsNew) { GC.Collect(); GC.WaitForPendingFinalizers(); GC.Collect(); } };
                        u.Act(() =>
                        {
                            u.Result.Add("click " + row);
                            items.ListChanged += collect;
                            u.ClickCell(row, "_vw_Typ_FixedChoiceID");
                            items.ListChanged -= collect;
                            var list = grid.EditingControl is ComboBox ? (Control)typeof(ComboBox).GetField("listbox_ctrl", Any).GetValue(grid.EditingControl) : null;
                            u.Result.Add(grid.CurrentCellAddress.Y + (grid.EditingControl is ComboBox && ((ComboBox)grid.EditingControl).DroppedDown ? " dropped" : "")
                                + (list != null && list.Width >= grid.EditingControl.Width ? " wide" : ""));
                        });
                    }
                    else if (u.Step == 3 || u.Step == 5 || u.Step == 6)
                    {
                        int escape = ++u.Step;
                        u.Act(() =>
                        {
                            var combo = grid.EditingControl as ComboBox;
                            var key = Message.Create(grid.Handle, 0x100, (IntPtr)Keys.Escape, IntPtr.Zero);
                            grid.PreProcessControlMessage(ref key);
                            u.Result.Add("escape " + grid.CurrentCellAddress.Y + (escape < 7 ? " edit " + grid.IsCurrentCellInEditMode + " dropped " + (combo != null && combo.DroppedDown) : "") + " rows " + grid.RowCount);
                        });
                    }
                    return true;
                }, out rows, "SELECT PositionIntern, VorgangDetailTyp_FixedChoiceID, Nummer, Bezeichnung FROM TVorgangDetail ORDER BY PositionIntern").Concat(rows).ToArray();
            }

            /// <summary>No line; a click on the Typ cell of the row for new records (its list opens), Escape, Escape; A1 typed into the row; Schließen.</summary>
            public string[] FirstLineEscaped()
            {
                string[] rows;
                return Invoice(new string[0], u =>
                {
                    var grid = u.Grid;
                    if (u.Step == 0 && grid.RowCount == 1)
                        u.Act(() =>
                        {
                            grid.Focus(); // as the user's click does
                            u.ClickCell(0, "_vw_Typ_FixedChoiceID");
                            u.Result.Add(grid.CurrentCellAddress.Y + (grid.EditingControl is ComboBox && ((ComboBox)grid.EditingControl).DroppedDown ? " dropped" : ""));
                        });
                    else if (u.Step == 1 || u.Step == 2)
                        u.Act(() =>
                        {
                            var combo = grid.EditingControl as ComboBox;
                            Control c = combo != null && combo.Focused ? combo : (Control)grid;
                            var key = Message.Create(c.Handle, 0x100, (IntPtr)Keys.Escape, IntPtr.Zero);
                            if (c.PreProcessControlMessage(ref key) != PreProcessControlState.MessageProcessed)
                                typeof(Control).GetMethod("WndProc", Any).Invoke(c, new object[] { key });
                            u.Result.Add("escape " + grid.CurrentCellAddress.Y + (combo != null ? " edit " + grid.IsCurrentCellInEditMode + " dropped " + combo.DroppedDown : "") + " rows " + grid.RowCount);
                        });
                    else if (u.Step == 3)
                    {
                        // A1 typed into the row for new records
                        grid.Focus();
                        grid.CurrentCell = grid.Rows[grid.NewRowIndex].Cells[u.Column("_vew_Artikel Nr")];
                        grid.BeginEdit(true);
                        grid.EditingControl.Text = "A1";
                        grid.NotifyCurrentCellDirty(true);
                        u.Act(() => grid.EndEdit());
                    }
                    else if (u.Step == 4 && grid.RowCount < 2 || u.Step == 0)
                        return true;
                    return u.Step++ < 5;
                }, out rows, "SELECT PositionIntern, VorgangDetailTyp_FixedChoiceID, Nummer, Bezeichnung FROM TVorgangDetail ORDER BY PositionIntern").Concat(rows).ToArray();
            }

            /// <summary>Lines of A1 (10.00) and A2 (5.00) at 19 %; Freitext as Typ of the first and then of the last line picked with the
            /// mouse in the drop-down, committed by a click on another line, the box answered with OK; Schließen.</summary>
            public string[] ChangeToFreitext(int Lines)
            {
                string[] rows;
                return Invoice(new[] { "A1", "A2", "A1" }.Take(Lines).ToArray(), u =>
                {
                    if (u.Step >= Lines + 6)
                        return false;
                    if ((u.Step == Lines || u.Step == Lines + 3) && u.Grid.RowCount == Lines + 1)
                    {
                        // a click on the Typ cell, then on the type in the list
                        int row = u.Step == Lines ? 0 : Lines - 1;
                        u.Step++;
                        u.Act(() =>
                        {
                            u.ClickCell(row, "_vw_Typ_FixedChoiceID");
                            var combo = (ComboBox)u.Grid.EditingControl;
                            int index = combo.Items.Cast<object>().Select(combo.GetItemText).ToList().IndexOf("Freitext");
                            User.Click((Control)typeof(ComboBox).GetField("listbox_ctrl", Any).GetValue(combo), 5, index * combo.ItemHeight + combo.ItemHeight / 2);
                        });
                    }
                    else if (u.Step == Lines + 1 || u.Step == Lines + 4)
                    {
                        // a click on another line
                        int row = u.Step++ == Lines + 1 ? 1 : 0;
                        u.Act(() => u.ClickCell(row, "_vew_Bezeichnung"));
                    }
                    else if (u.Step == Lines + 2 || u.Step == Lines + 5)
                        u.Step++;
                    return true;
                }, out rows, "SELECT PositionIntern, VorgangDetailTyp_FixedChoiceID, Nummer, Anzahl, Preis, MWSt FROM TVorgangDetail ORDER BY PositionIntern",
                    "SELECT BetragGesamt, NettoErloes FROM TVorgang WHERE VorgangID = (SELECT MAX(VorgangID) FROM TVorgang)").Concat(new[] { string.Join("  ", rows) }).ToArray();
            }

            /// <summary>An invoice stored with A1 (10.00), a free article line M and an alternative X of A2 (5.00 each), all at 19 %, opened
            /// as the list's Bearbeiten opens it; Schließen. The footer; the stored totals and VAT sums.</summary>
            public string[] FreeAndAlternativeLines()
            {
                string[] rows;
                return Invoice(new[] { "A1", "M", "X" }, true, u => { u.Result.Add(((Label)u.Field("SummenLbl")).Text); return false; }, out rows,
                    "SELECT BetragGesamt, NettoErloes FROM TVorgang", "SELECT MWSt, Netto, Brutto FROM TVorgangSummen").Concat(rows).ToArray();
            }

            /// <summary>Lines of A1 and A2; a click on the Typ cell of the first line (its list opens), then Down, Down, Up, Return, each handed
            /// on as the message loop does: to the control with the focus, pre-processed, then to its window; Schließen.</summary>
            public string[] KeysInTheList()
            {
                string[] rows;
                var keys = new[] { Keys.Down, Keys.Down, Keys.Up, Keys.Return };
                return Invoice(new[] { "A1", "A2" }, u =>
                {
                    if (u.Step == 8)
                        return false;
                    if (u.Step == 2 && u.Grid.RowCount == 3)
                        u.Act(() => u.ClickCell(0, "_vw_Typ_FixedChoiceID"));
                    else if (u.Step == 2)
                        return true;
                    else if (u.Step < 7)
                    {
                        Keys key = keys[u.Step - 3];
                        u.Act(() =>
                        {
                            Control c = u.Grid.EditingControl != null && u.Grid.EditingControl.Focused ? u.Grid.EditingControl : u.Grid;
                            var m = Message.Create(c.Handle, 0x100, (IntPtr)key, IntPtr.Zero);
                            if (c.PreProcessControlMessage(ref m) != PreProcessControlState.MessageProcessed)
                                typeof(Control).GetMethod("WndProc", Any).Invoke(c, new object[] { m });
                            var combo = u.Grid.EditingControl as ComboBox;
                            u.Result.Add(key + " " + u.Grid.CurrentCellAddress.Y + (combo != null && combo.DroppedDown ? " " + combo.Text : ""));
                        });
                    }
                    u.Step++;
                    return true;
                }, out rows, "SELECT PositionIntern, VorgangDetailTyp_FixedChoiceID, Nummer FROM TVorgangDetail ORDER BY PositionIntern").Concat(rows).ToArray();
            }

            /// <summary>Lines of A1 and A2; the last line deleted (a click on its row header, Delete), A2 typed into the row for new records
            /// (a click into its number cell, Return in the search); Schließen.</summary>
            public string[] DeleteLastLineThenType(bool Stored)
            {
                string[] rows;
                return Invoice(new[] { "A1", "A2" }, Stored, u =>
                {
                    var grid = u.Grid;
                    if (u.Step == 2 && grid.RowCount == 3 && u.Step++ > 0)
                        u.Act(() =>
                        {
                            grid.Focus();
                            if (Stored)
                                u.ClickCell(1, "_vew_Artikel Nr");
                            var r = grid.GetRowDisplayRectangle(1, false);
                            User.Click(grid, grid.RowHeadersWidth / 2, r.Y + r.Height / 2);
                            var key = Message.Create(grid.Handle, 0x100, (IntPtr)Keys.Delete, IntPtr.Zero);
                            if (grid.PreProcessControlMessage(ref key) != PreProcessControlState.MessageProcessed)
                                typeof(Control).GetMethod("WndProc", Any).Invoke(grid, new object[] { key });
                            u.Result.Add("deleted " + grid.CurrentCellAddress.Y + " rows " + grid.RowCount);
                        });
                    else if (u.Step == 3 && u.Step++ > 0)
                        u.Act(() =>
                        {
                            u.ClickCell(grid.NewRowIndex, "_vew_Artikel Nr");
                            grid.EditingControl.Text = "A2";
                            grid.NotifyCurrentCellDirty(true);
                            grid.EndEdit();
                        });
                    else if (u.Step == 4 && grid.RowCount == 3 && !((IxvoTia.Wo5.GUITools.IColumnSearchDropDownHandling)grid.Columns[u.Column("_vew_Artikel Nr")]).SearchTrigger.Searching)
                        // Schließen once the search of the typed number has ended
                        u.Step++;
                    return u.Step < 5;
                }, out rows, "SELECT PositionIntern, Nummer, Anzahl, Sichtbar FROM TVorgangDetail ORDER BY PositionIntern",
                    "SELECT BetragGesamt, NettoErloes FROM TVorgang WHERE VorgangID = (SELECT MAX(VorgangID) FROM TVorgang)").Concat(rows).ToArray();
            }

            /// <summary>Lines of A1 and A2 stored; a click into the first line's article number, its edit begun (the search opens on the line's
            /// article), A2 typed into the cell once the search shows, Return in the search; Schließen.</summary>
            public string[] TypeOverTheArticleNumber()
            {
                string[] rows;
                return Invoice(new[] { "A1", "A2" }, true, u =>
                {
                    var grid = u.Grid;
                    if (u.Step == 2 && grid.RowCount == 3 && u.Step++ > 0)
                    {
                        u.InSearch = () => grid.EditingControl.Text = "A2";
                        u.Act(() =>
                        {
                            grid.Focus();
                            u.ClickCell(0, "_vew_Artikel Nr");
                            // the search opens as the edit begins
                            grid.BeginEdit(true);
                        });
                    }
                    else if (u.Step > 2 && u.InSearch == null)
                        u.Step++;
                    return u.Step < 6;
                }, out rows, "SELECT PositionIntern, Nummer, Bezeichnung, Preis FROM TVorgangDetail ORDER BY PositionIntern").Concat(rows).ToArray();
            }

            /// <summary>Lines of A1, A2 and A1 stored; a click into the quantity of the first line, on the row header of the second line, Delete,
            /// 5 typed into the current cell; Schließen.</summary>
            public string[] TypeAfterRowHeaderDelete()
            {
                string[] rows;
                return Invoice(new[] { "A1", "A2", "A1" }, true, u =>
                {
                    var grid = u.Grid;
                    if (u.Step == 3 && grid.RowCount == 4 && u.Step++ > 0)
                        u.Act(() =>
                        {
                            grid.Focus();
                            u.ClickCell(0, "_vew_Anzahl");
                            var r = grid.GetRowDisplayRectangle(1, false);
                            User.Click(grid, grid.RowHeadersWidth / 2, r.Y + r.Height / 2);
                            var key = Message.Create(grid.Handle, 0x100, (IntPtr)Keys.Delete, IntPtr.Zero);
                            if (grid.PreProcessControlMessage(ref key) != PreProcessControlState.MessageProcessed)
                                typeof(Control).GetMethod("WndProc", Any).Invoke(grid, new object[] { key });
                            grid.BeginEdit(true);
                            grid.EditingControl.Text = "5";
                            grid.NotifyCurrentCellDirty(true);
                            grid.EndEdit();
                            u.Result.Add("current " + grid.CurrentCellAddress.Y + " rows " + grid.RowCount);
                        });
                    else if (u.Step == 4)
                        u.Step++;
                    return u.Step < 5;
                }, out rows, "SELECT PositionIntern, Nummer, Anzahl FROM TVorgangDetail ORDER BY PositionIntern").Concat(rows).ToArray();
            }

            /// <summary>Lines of A1 and A2; a click on the Typ cell of the second line (its list opens), no choice, a click on the first line; Schließen.</summary>
            public string[] TypLeftUnchanged()
            {
                string[] rows;
                return Invoice(new[] { "A1", "A2" }, u =>
                {
                    if (u.Step == 6)
                        return false;
                    if (u.Step == 2 && u.Grid.RowCount == 3 || u.Step == 3)
                    {
                        int row = u.Step++ == 2 ? 1 : 0;
                        u.Act(() => u.ClickCell(row, row == 1 ? "_vw_Typ_FixedChoiceID" : "_vew_Bezeichnung"));
                    }
                    else if (u.Step > 3)
                        u.Step++;
                    return true;
                }, out rows, "SELECT d.PositionIntern, d.Nummer, a.Nummer FROM TVorgangDetail d LEFT JOIN TArtikel a ON a.ArtikelID = d.ArtikelID ORDER BY d.PositionIntern").Concat(rows).ToArray();
            }
        }
    }
}
