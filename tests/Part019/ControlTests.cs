/*
 * Exercises the program's Windows Forms controls on real, shown forms: the date box's letter
 * shortcuts, validation and focus handling after a wrong date; the search bar's translation of
 * typed text into SQL LIKE parameters and row filters; the article calculation's totals and
 * reducing percentages; and the grids' editing, row adding, look-up drop-down and cell navigation.
 * The constructor switches the thread culture to German and Dispose restores it, so date and
 * number texts parse as dd.MM.yyyy with a decimal comma. Key and mouse input goes straight to
 * WndProc through Send and PressKey, and message boxes are answered by the timer from AnswerBoxes.
 * Small nested subclasses expose the protected members the tests call.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using IxvoTia.OfficeKit.Data;
using IxvoTia.OfficeKit.Data.Conditions;
using IxvoTia.OfficeKit.Plugin;
using IxvoTia.OfficeKit.Shared;
using IxvoTia.Wo5.GUITools;
using IxvoTia.Wo5.GUITools.ArtikelGridHelpers;
using Xunit;
using Typ = IxvoTia.OfficeKit.DataBase.DataTableTyping.TVorgangDetailTyp_FixedChoice.ID;
using Gruppe = IxvoTia.OfficeKit.DataBase.DataTableTyping.TBerechnungsGruppe_FixedChoice.ID;

namespace IxvoTia.Tests.Part019
{
    /// <summary>
    /// 019's controls under Xvfb: date box shortcuts, search bar wildcard escaping, the article
    /// calculation's reducing percentage and totals, and the grid's cell navigation.
    /// </summary>
    public class ControlTests : IDisposable
    {
        /// <summary>
        /// Field initializers run before the constructor body, so this holds the culture from
        /// before the switch to de-DE, and Dispose puts it back after each test.
        /// </summary>
        readonly CultureInfo Before = Thread.CurrentThread.CurrentCulture;

        public ControlTests()
        {
            // the program is German: short dates are dd.MM.yyyy
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
        }

        public void Dispose()
        {
            Thread.CurrentThread.CurrentCulture = Before;
        }

        /// <summary>
        /// Exposes OnKeyDown and OnValidating; Valid reports true when no Validating handler set
        /// Cancel.
        /// </summary>
        sealed class DateBox : OKDateBox
        {
            public void Key(Keys Key) { OnKeyDown(new KeyEventArgs(Key)); }
            public bool Valid() { var e = new CancelEventArgs(); OnValidating(e); return !e.Cancel; }
        }

        [Fact]
        public void DateBoxKeysStepTheDateAfterExpandingShortInput()
        {
            // The reference date lies in February 2024, so short input takes its month and year.
            using (var box = new DateBox { DateReference = new DateTime(2024, 2, 10) })
            {
                box.Text = "29.2";                  // day.month of the reference year (a leap year)
                // "29.2" is first completed to 29.02.2024, and T then steps one day forward to
                // 01.03.2024; Shift+M goes a month back to 01.02.2024, and J a year forward to
                // 01.02.2025.
                box.Key(Keys.T);
                Assert.Equal("01.03.2024", box.Text);
                box.Key(Keys.M | Keys.Shift);
                Assert.Equal("01.02.2024", box.Text);
                box.Key(Keys.J);
                Assert.Equal("01.02.2025", box.Text);
                // H jumps to today, whatever the box held before.
                box.Key(Keys.H);
                Assert.Equal(DateTime.Today, box.Date);

                // a day the reference month does not have is left as typed
                box.Text = "30";
                // February 2024 has no 30th, so T steps nothing and leaves the typed text alone.
                box.Key(Keys.T);
                Assert.Equal("30", box.Text);

                // an empty field steps from today
                box.Text = "";
                // Shift turns T into a step back, so from the empty field the result is yesterday.
                box.Key(Keys.T | Keys.Shift);
                Assert.Equal(DateTime.Today.AddDays(-1), box.Date);

                // In a read-only box, J no longer steps the year and the date stays yesterday.
                box.ReadOnly = true;
                box.Key(Keys.J);
                Assert.Equal(DateTime.Today.AddDays(-1), box.Date);
            }
        }

        [Fact]
        public void DateBoxValidatingExpandsShortFormsAndReportsRealChangesOnly()
        {
            // The reference date is 20 April 2023; "5.3" takes its year, and "7" takes both its
            // month and its year.
            using (var box = new DateBox { DateReference = new DateTime(2023, 4, 20) })
            {
                int changes = 0;
                box.DateChanged += (s, e) => changes++;
                box.Text = "5.3";
                Assert.True(box.Valid());
                Assert.Equal("05.03.2023", box.Text);
                box.Text = "7";
                Assert.True(box.Valid());
                Assert.Equal("07.04.2023", box.Text);
                // Records however many DateChanged events the two expansions raised, so the next
                // steps are counted from there without fixing that number.
                int afterTyping = changes;
                // the same date written another way is no change
                box.Text = "7.4.2023";
                Assert.True(box.Valid());
                Assert.Equal(afterTyping, changes);
                Assert.Equal(new DateTime(2023, 4, 7), box.Date);
                // Setting Date directly clears the text and raises exactly one more DateChanged.
                box.Date = new DateTime(1899, 12, 30);   // before the null border: empty
                Assert.Equal("", box.Text);
                Assert.Equal(afterTyping + 1, changes);
            }
        }

        /// <summary>
        /// A date that does not exist (31 February) must hold the focus on both ways out, Tab and a
        /// click elsewhere, with one message box each.
        /// </summary>
        [Fact]
        public void DateBoxKeepsTheKeysAfterTheBoxOfAWrongDate()
        {
            // Überweisung (neu): Datum "31.02.2026", Tab (to Drucken) or a click into VZweck1: one box, answered with OK;
            // a date typed at once is taken
            using (var form = new Form())
            {
                var print = new Button();
                var purpose = new TextBox();
                // NextTabControl names the button that Tab would move to.
                var box = new DateBox { Text = "31.02.2026", NextTabControl = print };
                form.Controls.AddRange(new Control[] { box, print, purpose });
                form.Show();
                box.Focus();
                // Lets the focus change and the handle creation finish before any input is sent.
                Application.DoEvents();
                int boxes = 0;
                // Every message box is answered with OK and counted.
                var user = AnswerBoxes(() => DialogResult.OK, () => boxes++);
                try
                {
                    // Tab from the wrong date leaves the focus in the box.
                    box.Key(Keys.Tab);
                    Application.DoEvents();
                    Assert.True(box.Focused);
                    // A left button down (with the left button flag as wParam) and then up is
                    // delivered straight to the text box; the box must still keep the focus.
                    Send(purpose, 0x201, 1);
                    Send(purpose, 0x202, 0);
                    Application.DoEvents();
                    Assert.True(box.Focused);
                    // Two leave attempts, two boxes: the click brings no second box for the Tab.
                    Assert.Equal(2, boxes);
                }
                finally { user.Dispose(); }
            }
        }

        // answers each message box the program shows with Answer() and tells Seen of it
        static System.Windows.Forms.Timer AnswerBoxes(Func<DialogResult> Answer, Action Seen)
        {
            // A Windows Forms timer ticks through the UI thread's message loop, so it fires while
            // a modal box pumps messages or during DoEvents, every 200 ms.
            var user = new System.Windows.Forms.Timer { Interval = 200 };
            user.Tick += (s, e) =>
            {
                // A box is found by its form type's name; setting DialogResult on the modal form
                // closes it, and break answers only one box per tick.
                foreach (Form f in Application.OpenForms)
                    if (f.GetType().Name == "MessageBoxForm")
                    {
                        // Counted before the answer is given, so the count includes boxes that are
                        // still open at the assertion.
                        Seen();
                        f.DialogResult = Answer();
                        break;
                    }
            };
            user.Start();
            return user;
        }

        // a column the search bar offers, named as the program's grid definitions name it
        static readonly string Name = new DataColumnParser.DataColumnParseResult("Name") { IsSearchBarVisible = true }.DataColumn;

        /// <summary>
        /// A table named "T" with the one search column and one row per value given.
        /// </summary>
        static DataTable Names(params string[] Values)
        {
            var t = new DataTable("T");
            t.Columns.Add(Name, typeof(string));
            foreach (string v in Values)
                t.Rows.Add(v);
            return t;
        }

        /// <summary>
        /// Message hands the given message straight to WndProc with the same wParam and lParam each
        /// time, so both calls in the test hit one point.
        /// </summary>
        sealed class Box : OKTextboxLight
        {
            public void Message(int Msg) { var m = System.Windows.Forms.Message.Create(Handle, Msg, (IntPtr)1, (IntPtr)0x000A0014); WndProc(ref m); }
        }

        [Fact]
        public void AQuickClickAtTheSamePointOfTheNextBoxMovesTheFocusThere()
        {
            // the address mask's BLZ and Bank: Mono hands the second click a double click when it hits the same point
            using (var form = new Form())
            {
                // The second box sits below the first one, at Top 23.
                Box blz = new Box(), bank = new Box { Top = 23 };
                form.Controls.AddRange(new Control[] { blz, bank });
                form.Show();
                blz.Focus();
                Application.DoEvents();
                // No button-down is sent for the second click: only the double click and the
                // button-up reach the box, and it must still take the focus.
                bank.Message(0x0203); // WM_LBUTTONDBLCLK
                bank.Message(0x0202); // WM_LBUTTONUP
                Application.DoEvents();
                Assert.True(bank.Focused);
            }
        }

        [Fact]
        public void SearchBarEscapesWildcardsForTheDatabaseAndKeepsBracketedOnes()
        {
            using (var form = new Form())
            {
                var bar = new OKSearchBar();
                form.Controls.Add(bar);
                // Init ties the bar to the table and names "_Search" as the column it marks
                // matching rows in; the returned session carries the search text and the column.
                ISearchFilter session = bar.Init(OKSearchBar.Mode.DataColumnExpression, Names("x"), "_Search");
                session.ComboboxSearchColumn = "Name";
                bar.Connected = true;
                // In "10_#?*" the typed _ and # are bracketed as literals, ? becomes the
                // single-character _, and the pattern ends in one %.
                Assert.Equal(new object[] { "10[_][#]_%" }, Pattern(session, "10_#?*"));
                // A bracketed [*] is passed on as typed, the typed % is bracketed into [%], and a
                // trailing % is added.
                Assert.Equal(new object[] { "[*]x[%]%" }, Pattern(session, "[*]x%"));
                // alternatives each get their own trailing wildcard
                Assert.Equal(new object[] { "Mei%", "M_ller%" }, Pattern(session, "Mei|M?ller|"));
            }
        }

        /// <summary>
        /// Sets the search text, asks the session for its condition and renders it for Access 2000;
        /// only the parameter list is returned, while the SQL text and the negated condition are
        /// not checked.
        /// </summary>
        static object[] Pattern(ISearchFilter Session, string Text)
        {
            SqlConditionObject<bool> e, not;
            Session.SearchText = Text;
            Session.GetSearchCondition(null, out e, out not);
            var p = new System.Collections.Generic.List<object>();
            DbAccessHelpers.RenderSqlCondition(DataBaseTypes.Access2000, new StringBuilder(), e, p);
            return p.ToArray();
        }

        /// <summary>
        /// Unlike the parameter tests, these checks go through the row filter itself, reading back
        /// which rows the bar marked.
        /// </summary>
        [Fact]
        public void SearchBarFiltersRowsTakingPercentAndStarLiterally()
        {
            using (var form = new Form())
            {
                var bar = new OKSearchBar();
                form.Controls.Add(bar);
                DataTable t = Names("50% Rabatt", "500 Stück", "a*b", "ab", "Meier", "Müller");
                ISearchFilter session = bar.Init(OKSearchBar.Mode.DataColumnExpression, t, "_Search");
                session.ComboboxSearchColumn = "Name";
                // "50%" matches "50% Rabatt" but not "500 Stück", so the typed % is no wildcard;
                // likewise "a*b" finds "a*b" but not "ab".
                Assert.Equal(new[] { "50% Rabatt" }, Found(bar, session, t, "50%"));
                Assert.Equal(new[] { "a*b" }, Found(bar, session, t, "a*b"));
                // Lower- and upper-case alternatives both match from the start of the name, and an
                // empty text keeps all six rows.
                Assert.Equal(new[] { "Meier", "Müller" }, Found(bar, session, t, "meier|MÜ"));
                Assert.Equal(6, Found(bar, session, t, "").Length);
            }
        }

        /// <summary>
        /// A search text the filter expression cannot parse must reach the thread exception handler
        /// as an EvaluateException, while the window stays open until that handler closes it.
        /// </summary>
        [Fact]
        public void ATypedSearchTheFilterCannotReadGoesToTheErrorHandlerAndTheWindowStays()
        {
            using (var form = new Form())
            {
                var bar = new OKSearchBar();
                form.Controls.Add(bar);
                ISearchFilter session = bar.Init(OKSearchBar.Mode.DataColumnExpression, Names("Meier"), "_Search");
                session.ComboboxSearchColumn = "Name";
                Exception seen = null;
                ThreadExceptionEventHandler handler = (s, e) => { seen = e.Exception; form.Close(); };
                // The text is set once the form is shown, so the failing filter runs inside the
                // dialog's message loop.
                form.Shown += delegate { bar.TextBoxSearch.Text = "[M"; };
                // the thread's handlers alone (Mono's field of the event): the one the program adds (018) shows its error box
                var handlers = typeof(Application).GetField("ThreadException", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic);
                // Keeps the handler list the program had, so it can be put back after the dialog.
                object program = handlers.GetValue(null);
                // Replaces the list with the test's handler alone, so no other handler shows an
                // error box.
                handlers.SetValue(null, handler);
                // Bounded runs the modal dialog under a limit named by the given text; the test's
                // handler ends it by closing the form.
                try { Part006.OwnDomainHost.Bounded("the window of the typed search (closed by the error's handler)", () => form.ShowDialog()); }
                finally { handlers.SetValue(null, program); }
                // The handler stored the exception before closing, and its type must be
                // EvaluateException.
                Assert.IsType<EvaluateException>(seen);
            }
        }

        /// <summary>
        /// The command bound to a menu item must see the item's drop-down already closed when it
        /// runs.
        /// </summary>
        [Fact]
        public void AMenuItemsCommandRunsWithItsMenuClosed()
        {
            using (var form = new Form())
            {
                var strip = new MenuStrip();
                var datei = new ToolStripMenuItem("Datei");
                var item = new OKToolStripMenuItem { OKCommand = new OKCommand() };
                datei.DropDownItems.Add(item);
                strip.Items.Add(datei);
                form.Controls.Add(strip);
                bool? openWhileRunning = null;
                // Records whether the drop-down was visible at the moment the command runs.
                item.OKCommand.Execute += delegate { openWhileRunning = datei.DropDown.Visible; };
                form.Show();
                datei.ShowDropDown();
                Assert.True(datei.DropDown.Visible);
                item.PerformClick();
                // Assert.False on the nullable also fails on null, so it also requires that
                // Execute ran at all.
                Assert.False(openWhileRunning);
            }
        }

        /// <summary>
        /// Sets the text, lets the bar refresh the _Search column, and returns the names of the
        /// rows marked True, sorted by name.
        /// </summary>
        static string[] Found(OKSearchBar Bar, ISearchFilter Session, DataTable T, string Text)
        {
            Session.SearchText = Text;
            Bar.RefreshSearchFilter();
            return Array.ConvertAll(T.Select("[_Search] = True", Name), r => (string)r[Name]);
        }

        /// <summary>
        /// Builds two Vorgang rows and their detail lines, related by VorgangID; Main receives
        /// Vorgang 1, the one the calculation is run for.
        /// </summary>
        static DataRelation Vorgang(out DataRow Main)
        {
            var ds = new DataSet();
            DataTable v = ds.Tables.Add("TVorgang");
            v.Columns.Add("VorgangID", typeof(int));
            DataTable d = ds.Tables.Add("TVorgangDetail");
            // The key is numbered automatically, so the detail rows are added with a null ID.
            d.PrimaryKey = new[] { d.Columns.Add("VorgangDetailID", typeof(int)) };
            d.Columns["VorgangDetailID"].AutoIncrement = true;
            foreach (string c in new[] { "VorgangID", "Typ", "Gruppe" })
                d.Columns.Add(c, typeof(int));
            foreach (string c in new[] { "Anzahl", "Preis", "MWSt", "Abzug" })
                d.Columns.Add(c, typeof(decimal));
            d.Columns.Add("Sichtbar", typeof(bool));
            d.Columns.Add("Sorting", typeof(string));
            Main = v.Rows.Add(1);
            v.Rows.Add(2);
            // Vorgang 1 has two articles (2 x 50 at 19 %, and 1 x 20 with Abzug 0.5 at 7 %), a
            // free-text line, an article with Sichtbar false, and Vorgang 2 has one more article;
            // only the first two lines count.
            d.Rows.Add(null, 1, (int)Typ.Artikel, (int)Gruppe.Neutral, 2m, 50m, 0.19m, 0m, true, "0001");
            d.Rows.Add(null, 1, (int)Typ.Artikel, (int)Gruppe.Neutral, 1m, 20m, 0.07m, 0.5m, true, "0002");
            d.Rows.Add(null, 1, (int)Typ.Freitext, (int)Gruppe.Neutral, 1m, 999m, 0.19m, 0m, true, "0003");
            d.Rows.Add(null, 1, (int)Typ.Artikel, (int)Gruppe.Neutral, 1m, 999m, 0.19m, 0m, false, "0004");
            d.Rows.Add(null, 2, (int)Typ.Artikel, (int)Gruppe.Neutral, 1m, 999m, 0.19m, 0m, true, "0001");
            return ds.Relations.Add(v.Columns[0], d.Columns["VorgangID"]);
        }

        [Fact]
        public void CalculationReducesTheVisibleArticlesOfItsVorgangByTheTotalPercentage()
        {
            DataRow main;
            DataRelation details = Vorgang(out main);
            ArtikelCalculationManager.CalculationResultsAvailableEventArgs e;
            // 0.1m is the 10 % the assertions show taken off the article sum; the call reports
            // success and hands its results on in e.
            Assert.True(ArtikelCalculationManager.Calculate(null, main, details, new SettingsManager.SettingsDictionaryContainer(null), false, 0.1m, 0m, out e));
            decimal articles, percent, absolute, netto, brutto, mwst;
            decimal? skontoNetto, skontoBrutto, skontoMWSt, paid;
            ArtikelCalculationManager.InterpreteResults(false, e, out articles, out percent, out absolute, out netto, out brutto, out mwst,
                out skontoNetto, out skontoBrutto, out skontoMWSt, out paid);
            // 2 x 50 at 19 % and 1 x 20 less 50 % at 7 %; free text, hidden rows and the other Vorgang do not count
            Assert.Equal(110m, articles);
            Assert.Equal(99m, netto);
            Assert.Equal(-11m, percent);
            Assert.Equal(0m, absolute);
            // VAT on the reduced amounts: 90 x 0.19 = 17.10 plus 9 x 0.07 = 0.63 gives 17.73, so
            // gross is 99 + 17.73 = 116.73.
            Assert.Equal(17.73m, mwst);
            Assert.Equal(116.73m, brutto);
            // No Skonto was given, so its amounts stay null.
            Assert.Null(skontoNetto);
        }

        /// <summary>
        /// Surcharges and deductions on one Vorgang at the same point of the calculation are
        /// combined by multiplying factors, not by adding percentages.
        /// </summary>
        [Fact]
        public void ReducingPercentagesOfTheInvoiceCombineMultiplicatively()
        {
            var ds = new DataSet();
            DataTable v = ds.Tables.Add("TVorgang");
            v.Columns.Add("VorgangID", typeof(int));
            DataTable z = ds.Tables.Add("TVorgangZuschlagAbzug");
            z.Columns.Add("VorgangID", typeof(int));
            z.Columns.Add("Prozent", typeof(decimal));
            z.Columns.Add("VorgangZuschlagAbzugZeitpunkt", typeof(int));
            DataRow main = v.Rows.Add(7);
            v.Rows.Add(8);
            z.Rows.Add(7, -0.1m, 1);
            z.Rows.Add(7, 0.05m, 1);
            z.Rows.Add(7, -0.5m, 2);     // at another point of the calculation
            z.Rows.Add(8, -0.5m, 1);     // another Vorgang
            DataRelation r = ds.Relations.Add(v.Columns[0], z.Columns[0]);
            // Only Vorgang 7's rows at point 1 count: (1 - 0.1) x (1 + 0.05) = 0.945, and 1 -
            // 0.945 gives 0.055 as the reducing percentage.
            Assert.Equal(0.055m, ArtikelCalculationManager.GetReducingPercentage(main, r));

            DataTable without = ds.Tables.Add("TOhneProzent");
            without.Columns.Add("VorgangID", typeof(int));
            // A related table without a Prozent column makes the call throw DataException.
            Assert.Throws<DataException>(() => ArtikelCalculationManager.GetReducingPercentage(main, ds.Relations.Add(v.Columns[0], without.Columns[0])));
        }

        /// <summary>
        /// Rebinding a grid to a second table must replace the first table's columns with the
        /// second's, shown without their "_v_" prefix.
        /// </summary>
        [Fact]
        public void AGridBoundToAnotherListShowsThatListsColumns()
        {
            var first = new DataTable("A");
            first.Columns.Add("_v_Vorname"); first.Columns.Add("_v_Frist");
            var next = new DataTable("B");
            next.Columns.Add("_v_Vorname"); next.Columns.Add("_v_Text");
            using (var form = new Form())
            {
                var grid = new OKGrid { Dock = DockStyle.Fill, Settings = new SettingsManager.SettingsDictionaryContainer(null) };
                form.Controls.Add(grid);
                form.Show();
                grid.DataSource = new OKBindingSource { DataSource = first };
                grid.DataSource = new OKBindingSource { DataSource = next };
                Application.DoEvents();
                // Only "Vorname Text" is expected: "Frist" from the first table must be gone.
                Assert.Equal("Vorname Text", string.Join(" ", grid.Columns.Cast<DataGridViewColumn>().Select(c => c.HeaderText)));
            }
        }

        /// <summary>
        /// Both rows are net invoices with a null PersonID_Fremd, and the context check must pass
        /// for both values of its first argument.
        /// </summary>
        [Fact]
        public void TheInvoiceContextIsOfferedForInvoicesWithoutAForeignPerson()
        {
            // the invoice list's right click ("Lieferschein erzeugen bzw. öffnen"): rows that all have no foreign person agree
            var t = new DataTable("TVorgang");
            t.Columns.Add("VorgangHistorieID", typeof(int));
            t.Columns.Add("VorgangTyp_FixedChoiceID", typeof(int));
            t.Columns.Add("PersonID_Fremd", typeof(int));
            t.Columns.Add("_v_Nummer");
            int netto = (int)IxvoTia.OfficeKit.DataBase.DataTableTyping.TVorgangTyp_FixedChoice.ID.Rechnung_netto;
            t.Rows.Add(DBNull.Value, netto, DBNull.Value, "R1");
            t.Rows.Add(DBNull.Value, netto, DBNull.Value, "R2");
            using (var form = new Form())
            {
                var grid = new OKGrid { Dock = DockStyle.Fill, Settings = new SettingsManager.SettingsDictionaryContainer(null) };
                form.Controls.Add(grid);
                form.Show();
                grid.DataSource = new OKBindingSource { DataSource = t.DefaultView };
                Application.DoEvents();
                // A current cell is set before SelectAll so that the selection covers both rows.
                grid.CurrentCell = grid[0, 0];
                grid.SelectAll();
                Assert.True(GUIHelpers.checkPossibleContext(true, netto, grid, "VorgangHistorie", "VorgangTyp", "Person(Fremd)"));
                Assert.True(GUIHelpers.checkPossibleContext(false, netto, grid, "VorgangHistorie", "VorgangTyp", "Person(Fremd)"));
            }
        }

        [Fact]
        public void AnImageCellWithoutValueShowsItsColumnsImage()
        {
            // 022's address list: BewPic is filled in CellValueNeeded only for a rated person
            using (var form = new Form())
            using (var blank = new Bitmap(1, 1))
            {
                // In virtual mode the cell gets its value from CellValueNeeded, which is never
                // handled here; AllowUserToAddRows false leaves exactly the one row.
                var grid = new OKGrid { VirtualMode = true, AllowUserToAddRows = false, Settings = new SettingsManager.SettingsDictionaryContainer(null) };
                grid.Columns.Add(new DataGridViewImageColumn { Image = blank });
                grid.RowCount = 1;
                form.Controls.Add(grid);
                form.Show();
                // Assert.Same requires the very bitmap set on the column, not a copy.
                Assert.Same(blank, grid.Rows[0].Cells[0].Value);
            }
        }

        /// <summary>
        /// A table with no rows must still give its float column the prefix-free header, the number
        /// format and right alignment.
        /// </summary>
        [Fact]
        public void AFloatColumnOfAListWithoutRowsShowsItsNameAndNumberFormat()
        {
            // the free calculation list's detail grid: its column names carry the grid prefixes
            var t = new DataTable("TFreieBerechnungsListeDetail");
            t.Columns.Add("_vedt_Datum", typeof(DateTime));
            t.Columns.Add("_veflt2_Anzahl", typeof(double));
            using (var form = new Form())
            {
                var grid = new OKGrid { Dock = DockStyle.Fill, Settings = new SettingsManager.SettingsDictionaryContainer(null) };
                form.Controls.Add(grid);
                form.Show();
                grid.DataSource = new OKBindingSource { DataSource = t };
                Application.DoEvents();
                DataGridViewColumn count = null;
                foreach (DataGridViewColumn c in grid.Columns)
                    if (c.DataPropertyName == "_veflt2_Anzahl") count = c;
                Assert.Equal("Anzahl", count.HeaderText);
                // The expected format is whatever FloatFormatHelpers gives for 2 under the grid's
                // settings.
                Assert.Equal(FloatFormatHelpers.GetFloatFormat(2, grid.Settings), count.DefaultCellStyle.Format);
                Assert.Equal(DataGridViewContentAlignment.MiddleRight, count.CellTemplate.Style.Alignment);
            }
        }

        /// <summary>
        /// With no rows there is no cell, and "copy cell content" must leave the clipboard as it
        /// was.
        /// </summary>
        [Fact]
        public void CopyingTheCellContentOfAListWithoutRowsLeavesTheClipboard()
        {
            // a list window whose search found nothing: its grid's menu item "Zelleninhalt kopieren"
            var t = new DataTable("TPerson");
            t.Columns.Add("_v_Name");
            using (var form = new Form())
            {
                var grid = new OKGrid { Dock = DockStyle.Fill, AllowUserToAddRows = false, MultiSelect = false, Settings = new SettingsManager.SettingsDictionaryContainer(null) };
                form.Controls.Add(grid);
                form.Show();
                grid.DataSource = new OKBindingSource { DataSource = t };
                Application.DoEvents();
                var any = System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance;
                // Calls the grid's private context-menu handler with the first menu access, as a
                // right click would, so the column menu is built.
                typeof(OKGrid).GetMethod("OKGrid_ContextMenuTriggered", any).Invoke(grid, new object[] { grid.KitContextMenu.AvailableMenuAccesses[0], EventArgs.Empty });
                // Reads the private menu field whose items include the copy entry.
                var menu = (IxvoTia.OfficeKit.Krypton.Toolkit.KryptonContextMenuItems)typeof(OKGrid).GetField("ColumnConfigAccess", any).GetValue(grid);
                // A known text in the clipboard beforehand shows whether the copy wrote anything.
                Clipboard.SetText("vorher");
                menu.Items.OfType<IxvoTia.OfficeKit.Krypton.Toolkit.KryptonContextMenuItem>().Single(i => i.Text == "Zelleninhalt kopieren").PerformClick();
                Assert.Equal("vorher", Clipboard.GetText());
            }
        }

        /// <summary>
        /// The currency editor on the row for new records must start empty and store the typed
        /// amount in the new table row.
        /// </summary>
        [Fact]
        public void CurrencyCellOfTheNewRowStartsItsEditorFromTheNewItemAndTakesTheAmount()
        {
            using (var form = new Form())
            {
                var table = new DataTable("TVorgangEingangDetail");
                table.Columns.Add("_vwcy2_Brutto", typeof(decimal));
                var grid = new OKGridBase { AutoGenerateColumns = false, Dock = DockStyle.Fill };
                grid.Columns.Add(new OKCurrencyColumn(new SettingsManager.SettingsDictionaryContainer(null)) { DataPropertyName = "_vwcy2_Brutto" });
                form.Controls.Add(grid);
                form.Show();
                grid.DataSource = new BindingSource(table, null);
                grid.Focus();
                Application.DoEvents();

                // the row for new records: its item is asked for, its cell edits from the item's empty value
                grid.CurrentCell = grid[0, grid.NewRowIndex];
                // BeginEdit on the new row makes the binding create its item; the editor must show
                // an empty string for it.
                Assert.True(grid.BeginEdit(true));
                Assert.Equal(string.Empty, grid.EditingControl.Text);

                // Under de-DE this types "119,5", with a decimal comma.
                grid.EditingControl.Text = (119.5m).ToString(CultureInfo.CurrentCulture);
                Assert.True(grid.EndEdit());
                // Committing the current edit on the binding manager moves the grid's new row into
                // the table, so it is then row 0.
                grid.BindingContext[grid.DataSource].EndCurrentEdit();
                Assert.Equal(119.5m, table.Rows[0][0]);
            }
        }

        [Fact]
        public void ClickingAnotherRowAfterTypingANewLineIntoASortedListEntersThatRow()
        {
            using (var form = new Form())
            {
                var table = new DataTable("TKassenBuchDetail");
                table.Columns.Add("Einnahme", typeof(decimal));
                table.Rows.Add(119m);
                table.AcceptChanges();
                var grid = new OKGridBase { AutoGenerateColumns = false, Dock = DockStyle.Fill };
                grid.Columns.Add(new OKCurrencyColumn(new SettingsManager.SettingsDictionaryContainer(null)) { DataPropertyName = "Einnahme" });
                form.Controls.Add(grid);
                form.Show();
                // Sorting the source by Einnahme means a committed new row can change its place in
                // the list.
                var source = new BindingSource(table, null) { Sort = "Einnahme" };
                grid.DataSource = source;
                grid.Focus();
                Application.DoEvents();

                grid.CurrentCell = grid[0, grid.NewRowIndex];
                Assert.True(grid.BeginEdit(true));
                grid.EditingControl.Text = (50m).ToString(CultureInfo.CurrentCulture);
                // Moving to row 0 while 50 is still being typed must leave the current cell in row
                // 0, with the new row kept in the table.
                grid.CurrentCell = grid[0, 0];
                Assert.Equal(0, grid.CurrentCellAddress.Y);
                Assert.Equal(2, table.Rows.Count);
            }
        }

        /// <summary>
        /// In a grid bound through a relation, a second line typed into the row for new records
        /// must be added as a second child row, not overwrite the first.
        /// </summary>
        [Fact]
        public void ClickingTheNewRowAfterALineOfAListOfDetailsTakesASecondLine()
        {
            using (var form = new Form())
            {
                // the free calculation list: its entries are the list row's child rows
                var ds = new DataSet();
                DataTable list = ds.Tables.Add("TFreieBerechnungsListe");
                list.Columns.Add("ID", typeof(int));
                DataTable detail = ds.Tables.Add("TFreieBerechnungsListeDetail");
                detail.Columns.Add("ListeID", typeof(int));
                detail.Columns.Add("Bezeichnung", typeof(string));
                detail.Columns.Add("Anzahl", typeof(string));
                DataRelation relation = ds.Relations.Add(list.Columns[0], detail.Columns[0]);
                list.Rows.Add(1);
                var main = new BindingSource(ds, list.TableName);
                var grid = new OKGridBase { AutoGenerateColumns = false, Dock = DockStyle.Fill };
                grid.Columns.Add(new DataGridViewTextBoxColumn { DataPropertyName = "Bezeichnung" });
                grid.Columns.Add(new DataGridViewTextBoxColumn { DataPropertyName = "Anzahl" });
                form.Controls.Add(grid);
                form.Show();
                // The grid's source is the child list of the current list row, through the
                // relation's name.
                grid.DataSource = new BindingSource(main, relation.RelationName);
                grid.Focus();
                Application.DoEvents();

                // The first line, "Holz", is left by moving to its own second cell before the row
                // for new records is entered again.
                grid.CurrentCell = grid[0, grid.NewRowIndex];
                Assert.True(grid.BeginEdit(true));
                grid.EditingControl.Text = "Holz";
                grid.CurrentCell = grid[1, 0];
                grid.CurrentCell = grid[0, grid.NewRowIndex];
                Assert.True(grid.BeginEdit(true));
                grid.EditingControl.Text = "Stein";
                grid.CurrentCell = grid[1, 1];
                // Two detail rows, the second holding "Stein", show that the second line became a
                // row of its own.
                Assert.Equal(2, detail.Rows.Count);
                Assert.Equal("Stein", detail.Rows[1]["Bezeichnung"]);
            }
        }

        /// <summary>
        /// The date column must edit in its own date box control, and typing must mark the cell
        /// dirty so the edit is committed.
        /// </summary>
        [Fact]
        public void DateCellEditsInItsDateBoxAndTypingMarksTheCellDirty()
        {
            using (var form = new Form())
            {
                var table = new DataTable("TKassenBuchDetail");
                table.Columns.Add("Datum", typeof(DateTime));
                table.Rows.Add(new DateTime(2026, 12, 1));
                var grid = new OKGridBase { AutoGenerateColumns = false, Dock = DockStyle.Fill, AllowUserToAddRows = false };
                grid.Columns.Add(new OKDateColumn { DataPropertyName = "Datum" });
                form.Controls.Add(grid);
                form.Show();
                grid.DataSource = new BindingSource(table, null);
                grid.Focus();
                Application.DoEvents();

                grid.CurrentCell = grid[0, 0];
                Assert.True(grid.BeginEdit(true));
                Assert.IsType<OKDateEditingControl>(grid.EditingControl);

                // ToShortDateString under de-DE gives "03.12.2026".
                grid.EditingControl.Text = new DateTime(2026, 12, 3).ToShortDateString();
                Assert.True(grid.IsCurrentCellDirty);
                Assert.True(grid.EndEdit());
                grid.BindingContext[grid.DataSource].EndCurrentEdit();
                Assert.Equal(new DateTime(2026, 12, 3), table.Rows[0][0]);
            }
        }

        static void Send(Control Target, int Msg, int Key, int LParam = 0)
        {
            object[] args = { Message.Create(Target.Handle, Msg, (IntPtr)Key, (IntPtr)LParam) };
            typeof(Control).GetMethod("WndProc", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(Target, args);
        }

        [Fact]
        public void DateCellTakesTheDotsTypedTabMovesOnAndEscapeLeavesTheCellClean()
        {
            using (var form = new Form())
            {
                var table = new DataTable("TKassenBuchDetail");
                table.Columns.Add("Datum", typeof(DateTime));
                table.Columns.Add("Verwendung", typeof(string));
                table.Rows.Add(DBNull.Value, "");
                var grid = new OKGridBase { AutoGenerateColumns = false, Dock = DockStyle.Fill, AllowUserToAddRows = false };
                grid.Columns.Add(new OKDateColumn { DataPropertyName = "Datum" });
                grid.Columns.Add(new DataGridViewTextBoxColumn { DataPropertyName = "Verwendung" });
                form.Controls.Add(grid);
                form.Show();
                grid.DataSource = new BindingSource(table, null);
                grid.Focus();
                Application.DoEvents();

                // keys typed into the date box (key down, then its character), as the message loop hands them on
                grid.CurrentCell = grid[0, 0];
                Assert.True(grid.BeginEdit(true));
                // Each character is sent as a key-down followed by its character message, straight
                // to the editor's WndProc.
                foreach (char c in "3.12.2026")
                {
                    // The code of '.' equals Keys.Delete, so a dot is sent as Keys.OemPeriod for
                    // its key-down; digit character codes equal their Keys values.
                    Send(grid.EditingControl, 0x100, c == '.' ? (int)Keys.OemPeriod : c);
                    Send(grid.EditingControl, 0x102, c);
                }
                Assert.Equal("3.12.2026", grid.EditingControl.Text);
                // Tab sent to the editor moves on to column 1 and writes the date into the table.
                Send(grid.EditingControl, 0x100, (int)Keys.Tab);
                Assert.Equal(1, grid.CurrentCellAddress.X);
                Assert.Equal(new DateTime(2026, 12, 3), table.Rows[0][0]);

                grid.CurrentCell = grid[0, 0];
                Assert.True(grid.BeginEdit(true));
                grid.EditingControl.Text = "4.12.2026";
                // Escape ends the edit: the cell leaves edit mode and is no longer dirty.
                Send(grid.EditingControl, 0x100, (int)Keys.Escape);
                Assert.False(grid.IsCurrentCellInEditMode);
                Assert.False(grid.IsCurrentCellDirty);
            }
        }

        // a key as the message loop hands it on: pre-processed first, else to the window
        static void PressKey(Control Target, Keys Key)
        {
            // Builds a key-down message for the target with the key as wParam.
            var m = Message.Create(Target.Handle, 0x100, (IntPtr)(int)Key, IntPtr.Zero);
            // PreProcessControlMessage handles dialog and command keys; only a key it does not
            // process goes on to the window, as the message loop does.
            if (Target.PreProcessControlMessage(ref m) != PreProcessControlState.MessageProcessed)
                Send(Target, 0x100, (int)Key);
        }

        /// <summary>
        /// A first Escape ends the cell edit and gives the focus back to the grid; a second Escape
        /// on the grid drops the row for new records.
        /// </summary>
        [Fact]
        public void EscapeGivesTheFocusBackToTheGridAndASecondEscapeDropsTheNewRow()
        {
            using (var form = new Form())
            {
                var table = new DataTable("TKassenBuchDetail");
                table.Columns.Add("Verwendung", typeof(string));
                table.Columns.Add("Ausgabe", typeof(decimal));
                table.Rows.Add("Miete", 30m);
                table.AcceptChanges();
                var grid = new OKGridBase { AutoGenerateColumns = false, Dock = DockStyle.Fill };
                grid.Columns.Add(new IxvoTia.OfficeKit.Krypton.Toolkit.KryptonDataGridViewTextBoxColumn { DataPropertyName = "Verwendung" });
                grid.Columns.Add(new IxvoTia.OfficeKit.Krypton.Toolkit.KryptonDataGridViewTextBoxColumn { DataPropertyName = "Ausgabe" });
                form.Controls.Add(grid);
                form.Show();
                grid.DataSource = new BindingSource(table, null);
                grid.Focus();
                Application.DoEvents();

                grid.CurrentCell = grid[1, 1];
                // Moving the current cell into the row for new records already adds a row to the
                // table, hence two rows before anything is typed.
                Assert.Equal(2, table.Rows.Count);
                Assert.True(grid.BeginEdit(true));
                grid.EditingControl.Focus();
                grid.EditingControl.Text = "5";
                PressKey(grid.EditingControl, Keys.Escape);
                Assert.False(grid.IsCurrentCellInEditMode);
                Assert.True(grid.Focused);
                // Sent to the grid itself now, this Escape removes the added row and puts the
                // current cell back in row 0.
                PressKey(grid, Keys.Escape);
                Assert.Equal(1, table.Rows.Count);
                Assert.Equal(0, grid.CurrentCellAddress.Y);
            }
        }

        [Fact]
        public void AWrongNumberLeftByAClickShowsOneBoxAndTheClickedControlTakesNoMouse()
        {
            // Grundeinstellungen, Auftragsnummern: "abc" in Start, then a click on Schließen or into a text box, answered
            // Wiederholen, then Abbrechen: the box came twice, and the clicked control held the mouse and took the next click
            using (var form = new Form())
            {
                var table = new DataTable("TVorgangNummer");
                table.Columns.Add("Start", typeof(int));
                table.Rows.Add(0);
                table.AcceptChanges();
                var grid = new OKGridBase { AutoGenerateColumns = false, Dock = DockStyle.Fill, AllowUserToAddRows = false };
                grid.Columns.Add(new IxvoTia.OfficeKit.Krypton.Toolkit.KryptonDataGridViewTextBoxColumn { DataPropertyName = "Start", HeaderText = "Start" });
                var close = new Button { Dock = DockStyle.Right };
                var text = new TextBox { Dock = DockStyle.Top };
                form.Controls.AddRange(new Control[] { grid, close, text });
                form.Show();
                grid.DataSource = new BindingSource(table, null);
                grid.Focus();
                Application.DoEvents();
                Assert.True(grid.BeginEdit(true));
                grid.EditingControl.Focus();
                grid.EditingControl.Text = "abc";
                int boxes = 0;
                // The lambda reads this variable on each tick, so changing it later changes how
                // the next box is answered.
                var answer = DialogResult.Retry;
                var user = AnswerBoxes(() => answer, () => boxes++);
                try
                {
                    // A left button down on the close button while "abc" cannot be a number: one
                    // box, and the button must not have captured the mouse.
                    Send(close, 0x201, 1);
                    Application.DoEvents();
                    Assert.Equal(1, boxes);
                    Assert.False(close.Capture);
                    Send(text, 0x201, 1);
                    Application.DoEvents();
                    // Retry keeps the editor open with "abc" after the click into the text box.
                    Assert.Equal(2, boxes);
                    Assert.False(text.Capture);
                    Assert.True(grid.IsCurrentCellInEditMode);
                    Assert.Equal("abc", grid.EditingControl.Text);
                    // With Cancel, the edit is dropped and the cell shows its stored 0 again.
                    answer = DialogResult.Cancel;
                    Send(text, 0x201, 1);
                    Application.DoEvents();
                    Assert.Equal(3, boxes);
                    Assert.False(text.Capture);
                    Assert.Equal("0", grid[0, 0].FormattedValue);
                }
                finally { user.Dispose(); }
            }
        }

        /// <summary>
        /// A percent cell that cannot read its text must show one box and keep its stored rate.
        /// </summary>
        [Fact]
        public void TextThatIsNoNumberInAPercentCellIsReportedAndTheRateStays()
        {
            // the article window's "% von EK": "abc" typed over 25 % was taken as 0 without a word
            using (var form = new Form())
            {
                var table = new DataTable("TArtikelPreis");
                table.Columns.Add("Prozent", typeof(double));
                table.Rows.Add(0.25);
                table.AcceptChanges();
                var grid = new OKGridBase { AutoGenerateColumns = false, Dock = DockStyle.Fill, AllowUserToAddRows = false };
                grid.Columns.Add(new OKPercentColumn { DataPropertyName = "Prozent", HeaderText = "% von EK" });
                form.Controls.Add(grid);
                form.Show();
                grid.DataSource = new BindingSource(table, null);
                grid.Focus();
                Application.DoEvents();
                Assert.True(grid.BeginEdit(true));
                grid.EditingControl.Text = "abc";
                int boxes = 0;
                var user = AnswerBoxes(() => DialogResult.Cancel, () => boxes++);
                try
                {
                    // EndEdit with "abc" brings the box, which is answered with Cancel.
                    grid.EndEdit();
                    Application.DoEvents();
                }
                finally { user.Dispose(); }
                Assert.Equal(1, boxes);
                // The stored 0.25 stays as it was.
                Assert.Equal(0.25, table.Rows[0][0]);
            }
        }

        [Fact]
        public void TabIntoTheRowForNewRecordsAddsNoEmptyEntryWhenTheListIsSaved()
        {
            using (var form = new Form())
            {
                // an inventory list: its entries are the list row's child rows
                var ds = new DataSet();
                DataTable list = ds.Tables.Add("TInventur");
                list.Columns.Add("ID", typeof(int));
                DataTable detail = ds.Tables.Add("TInventurDetail");
                detail.Columns.Add("InventurID", typeof(int));
                detail.Columns.Add("Nummer", typeof(string));
                detail.Columns.Add("Anzahl", typeof(string));
                DataRelation relation = ds.Relations.Add(list.Columns[0], detail.Columns[0]);
                list.Rows.Add(1);
                var grid = new OKGridBase { AutoGenerateColumns = false, Dock = DockStyle.Fill };
                grid.Columns.Add(new IxvoTia.OfficeKit.Krypton.Toolkit.KryptonDataGridViewTextBoxColumn { DataPropertyName = "Nummer" });
                grid.Columns.Add(new IxvoTia.OfficeKit.Krypton.Toolkit.KryptonDataGridViewTextBoxColumn { DataPropertyName = "Anzahl" });
                var close = new Button { Dock = DockStyle.Bottom };
                form.Controls.Add(grid);
                form.Controls.Add(close);
                form.Show();
                // The inner source lists the list rows; the outer one follows the relation to the
                // current list row's entries.
                var entries = new BindingSource(new BindingSource(ds, list.TableName), relation.RelationName);
                grid.DataSource = entries;
                grid.Focus();
                Application.DoEvents();

                // two rows typed, Tab from the last cell into the row for new records, then Schliessen saves
                grid.CurrentCell = grid[0, grid.NewRowIndex];
                // "1","5" fill the first entry and "2","7" the second; each Tab moves on, and the
                // last Tab lands in the row for new records.
                foreach (string text in new[] { "1", "5", "2", "7" })
                {
                    Assert.True(grid.BeginEdit(true));
                    grid.EditingControl.Focus();
                    grid.EditingControl.Text = text;
                    PressKey(grid.EditingControl, Keys.Tab);
                }
                close.Focus();
                // Ending the edit as a save would must not turn that entered, untouched row into
                // an entry.
                entries.EndEdit();
                Assert.Equal(2, detail.Rows.Count);
                // The second entry's Anzahl is the last text typed, "7".
                Assert.Equal("7", detail.Rows[1]["Anzahl"]);
            }
        }

        [Fact]
        public void LinesTypedIntoTheRowForNewRecordsAfterAClickIntoAnEarlierLineAreAllAdded()
        {
            using (var form = new Form())
            {
                var table = new DataTable("TKassenBuchDetail");
                table.Columns.Add("Verwendung", typeof(string));
                table.Columns.Add("Einnahme", typeof(decimal));
                table.Rows.Add("Verkauf", 10m);
                table.Rows.Add("Miete", 5m);
                table.AcceptChanges();
                var grid = new OKGridBase { AutoGenerateColumns = false, Dock = DockStyle.Fill };
                grid.Columns.Add(new IxvoTia.OfficeKit.Krypton.Toolkit.KryptonDataGridViewTextBoxColumn { DataPropertyName = "Verwendung" });
                grid.Columns.Add(new IxvoTia.OfficeKit.Krypton.Toolkit.KryptonDataGridViewTextBoxColumn { DataPropertyName = "Einnahme" });
                form.Controls.Add(grid);
                form.Show();
                grid.DataSource = new BindingSource(table, null);
                grid.Focus();
                Application.DoEvents();

                // from the first line into the row for new records, a line typed there, on to its next cell
                foreach (string text in new[] { "Tee", "Milch" })
                {
                    // Each round first selects the first line, then enters the row for new
                    // records, types a text and moves to that row's second cell.
                    grid.CurrentCell = grid[0, 0];
                    grid.CurrentCell = grid[0, grid.NewRowIndex];
                    Assert.True(grid.BeginEdit(true));
                    grid.EditingControl.Text = text;
                    grid.CurrentCell = grid[1, grid.CurrentCellAddress.Y];
                }
                // Both typed lines are added after the existing ones, in table order.
                Assert.Equal(new object[] { "Verkauf", "Miete", "Tee", "Milch" }, table.Select().Select(r => r[0]));
            }
        }

        [Fact]
        public void TabFromTheLastVisibleCellGoesOnInTheNextLineEndStopsThereAndANewLineLeftUntouchedIsDropped()
        {
            using (var form = new Form())
            {
                var table = new DataTable("TKassenBuchDetail");
                table.Columns.Add("Verwendung", typeof(string));
                table.Columns.Add("Einnahme", typeof(decimal));
                table.Columns.Add("KassenberichtID", typeof(int));
                table.Rows.Add("Verkauf", 10m, 1);
                table.Rows.Add("Miete", 5m, 1);
                var grid = new OKGridBase { AutoGenerateColumns = false, Dock = DockStyle.Fill };
                foreach (DataColumn c in table.Columns)
                    grid.Columns.Add(new IxvoTia.OfficeKit.Krypton.Toolkit.KryptonDataGridViewTextBoxColumn { DataPropertyName = c.ColumnName, Visible = c.Ordinal < 2 });
                form.Controls.Add(grid);
                form.Show();
                grid.DataSource = new BindingSource(table, null);
                grid.Focus();
                Application.DoEvents();

                grid.CurrentCell = grid[1, 0];
                // Tab from the last visible cell of row 0 goes to the first cell of row 1, and
                // Shift+Tab comes back.
                PressKey(grid, Keys.Tab);
                Assert.Equal(new Point(0, 1), grid.CurrentCellAddress);
                PressKey(grid, Keys.Tab | Keys.Shift);
                Assert.Equal(new Point(1, 0), grid.CurrentCellAddress);
                grid.CurrentCell = grid[0, 0];
                // End from column 0 stops at column 1, not at the hidden third column.
                PressKey(grid, Keys.End);
                Assert.Equal(new Point(1, 0), grid.CurrentCellAddress);

                // from the last line into the row for new records, then a click into the first line: no empty line
                grid.CurrentCell = grid[1, 1];
                // Tab from the last visible cell of the last line enters the row for new records,
                // which adds a third table row.
                PressKey(grid, Keys.Tab);
                Assert.Equal(3, table.Rows.Count);
                grid.CurrentCell = grid[1, 0];
                // Clicking back into the first line drops that untouched row again.
                Assert.Equal(2, table.Rows.Count);
                Assert.Equal(0, grid.CurrentCellAddress.Y);
            }
        }

        [Fact]
        public void TheCashBooksDescriptionDropDownLeavesItsCellWithOneTabAndKeepsTheTextWhenAnotherCellIsClicked()
        {
            using (var form = new Form())
            {
                var table = new DataTable("TKassenBuchDetail");
                foreach (string c in new[] { "Datum", "Beschreibung", "Einnahme" })
                    table.Columns.Add(c, typeof(string));
                table.Rows.Add("1.12.2026", "", "");
                table.Rows.Add("2.12.2026", "", "");
                var grid = new OKGrid { AutoGenerateColumns = false, Dock = DockStyle.Fill, AllowUserToAddRows = false };
                foreach (DataColumn c in table.Columns)
                    grid.Columns.Add(new IxvoTia.OfficeKit.Krypton.Toolkit.KryptonDataGridViewTextBoxColumn { DataPropertyName = c.ColumnName });
                // joined as KassenbuchDiskret joins its Beschreibung column's look-up
                var lookup = new OKDataBaseSearch { Owner = form };
                // The trigger looks up every cell of the Beschreibung column; its results fill
                // Beschreibung from the found row's Bezeichnung.
                var trigger = new OKDataBaseSearch.SearchTrigger_DGVColumnAlwaysLookup { ColumnOwner = grid, TriggerColumnName = "Beschreibung" };
                trigger.SearchResultDataAvailable += (s, e) => DBSHelpers.AssignColumnSearchResults(e, trigger, new[] { new[] { "Bezeichnung", "Beschreibung" } });
                lookup.Trigger.Add(trigger);
                // EndInit completes the look-up's set-up after its trigger is added.
                lookup.EndInit();
                form.Controls.Add(grid);
                form.Show();
                grid.DataSource = new OKBindingSource(table, null);
                grid.Focus();
                Application.DoEvents();

                // the drop-down opens with the cell's editor and runs while the text is typed; it closes with the action given
                Action<int, string> type = (row, text) =>
                {
                    // Each typing step starts an edit in column 1 of the given row and opens the
                    // drop-down before the text is set.
                    grid.CurrentCell = grid[1, row];
                    Assert.True(grid.BeginEdit(true));
                    lookup.Searching = true;
                    Application.DoEvents();
                    grid.EditingControl.Focus();
                    grid.EditingControl.Text = text;
                };
                // Raises the trigger's protected result event as the closing drop-down would, with
                // the action given.
                Action<DataBaseSearch.RequestedAction> closed = action =>
                {
                    typeof(OKDataBaseSearch.SearchTrigger).GetMethod("OnSearchResultDataAvailable", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                        .Invoke(trigger, new object[] { new OKDataBaseSearch.SearchTrigger.SearchResultDataAvailableEventArgs(trigger, new DataBaseSearch.SearchResultInfos { Action = action }) });
                    Application.DoEvents();
                };

                // Tab closes it (nothing picked) and goes on to Einnahme
                type(0, "Porto");
                // Tab leaves the cell once; the drop-down then closes with Ok and no row picked.
                PressKey(grid.EditingControl, Keys.Tab);
                closed(DataBaseSearch.RequestedAction.Ok);
                // The current cell is Einnahme in the same row, and the typed "Porto" stays in the
                // table.
                Assert.Equal(new Point(2, 0), grid.CurrentCellAddress);
                Assert.Equal("Porto", table.Rows[0]["Beschreibung"]);

                // a click into Einnahme closes it by cancel, the text stays and the click lands
                type(1, "Miete");
                Rectangle einnahme = grid.GetCellDisplayRectangle(2, 1, false);
                // The lParam packs x in the low 16 bits and y in the high 16 bits: a point 5 px
                // right and 5 px below the cell's top left corner.
                Send(grid, 0x201, 1, einnahme.X + 5 | (einnahme.Y + 5) << 16);
                closed(DataBaseSearch.RequestedAction.Cancel);
                // After the cancel, the click has landed in Einnahme of row 1, and "Miete" is
                // kept.
                Assert.Equal(new Point(2, 1), grid.CurrentCellAddress);
                Assert.Equal("Miete", table.Rows[1]["Beschreibung"]);
            }
        }

        /// <summary>
        /// Target asks the protected navigation for the cell reached from column 1 of the given row
        /// by the given action.
        /// </summary>
        sealed class Grid : OKGridBase
        {
            public Point Target(int Row, CellNav_StandardAction Action)
            {
                return CalculateNavigationTargetCellAddress(new Point(1, Row), Action);
            }
        }

        /// <summary>
        /// Rows 0 and 2 are hidden, so the visible rows are 1, 3 and 4.
        /// </summary>
        [Fact]
        public void GridRowNavigationSkipsHiddenRowsAndStopsAtTheEnds()
        {
            using (var form = new Form())
            {
                var grid = new Grid { AllowUserToAddRows = false };
                form.Controls.Add(grid);
                form.Show();
                grid.ColumnCount = 2;
                grid.RowCount = 5;
                grid.Rows[0].Visible = false;
                grid.Rows[2].Visible = false;

                // Down from 1 skips hidden row 2 to reach 3, and Up from 3 returns to 1.
                Assert.Equal(new Point(1, 3), grid.Target(1, OKGridBase.CellNav_StandardAction.Down));
                Assert.Equal(new Point(1, 1), grid.Target(3, OKGridBase.CellNav_StandardAction.Up));
                Assert.Equal(new Point(1, 1), grid.Target(1, OKGridBase.CellNav_StandardAction.Up));     // first visible row stays
                Assert.Equal(new Point(1, 4), grid.Target(4, OKGridBase.CellNav_StandardAction.Down));   // last row stays
                Assert.Equal(new Point(1, 1), grid.Target(4, OKGridBase.CellNav_StandardAction.Top));    // PageUp
                Assert.Equal(new Point(1, 4), grid.Target(1, OKGridBase.CellNav_StandardAction.Bottom)); // PageDown
                Assert.Equal(new Point(1, 3), grid.Target(3, OKGridBase.CellNav_StandardAction.None));   // Escape

                // a handler may take over the navigation
                grid.CalculateNavigationTarget += (s, e) => { if (e.Action == OKGridBase.CellNav_StandardAction.Down) { e.Target = new Point(0, 4); e.Handled = true; } };
                // Once the handler sets a target and marks it handled, Down gives its cell (0, 4);
                // Up, which the handler leaves, keeps the standard result.
                Assert.Equal(new Point(0, 4), grid.Target(1, OKGridBase.CellNav_StandardAction.Down));
                Assert.Equal(new Point(1, 1), grid.Target(3, OKGridBase.CellNav_StandardAction.Up));
            }
        }

        [Fact]
        public void APercentBoxGivesBackTheRateItShows()
        {
            // as the choice-list editor (017) fills its Wert box from a stored VAT rate and reads it back on OK,
            // the user having typed the value as the box shows it
            var box = new OKFormatBox { Format = FormatTyp.Percent, Settings = new SettingsManager.SettingsDictionaryContainer(null) };
            // Under de-DE the rate's text is "0,07"; the box shows it in its percent format.
            box.ValueText = 0.07m.ToString();
            string shown = box.Text;
            box.Text = string.Empty;
            // The shown text is typed back in after the field was cleared, as a user would type
            // it.
            box.Text = shown;
            Assert.Equal(0.07m, box.ValueText);
        }

        [Fact]
        public void AButtonShowsItsTextWhereTheLineIsALittleHigherThanTheButtonsTextSpace()
        {
            // the database tools' "Voreinstellung" (001 DbTools): 9.75 pt in a 24 px high button
            using (var button = new OKButton { Size = new Size(109, 24), Font = new Font("Microsoft Sans Serif", 9.75F) })
            using (var shot = new Bitmap(109, 24))
            {
                button.Values.Text = "Voreinstellung";
                button.DrawToBitmap(shot, new Rectangle(0, 0, 109, 24));
                // Scans a 99 x 14 pixel area from (5, 5), with i % 99 as x and i / 99 as y, for
                // any pixel with brightness below 0.3, meaning some dark text was drawn.
                Assert.Contains(Enumerable.Range(0, 99 * 14), i => shot.GetPixel(5 + i % 99, 5 + i / 99).GetBrightness() < 0.3f);
            }
        }

        [Fact]
        public void ADetailListShowsOnlyTheLinesOfThePagesCurrentMasterRow()
        {
            // the payment list (028): the detail grid follows the master list through the relation; a page (the type
            // filter) shows the lines of its own first payment, none where the page has no payment
            var ds = new DataSet();
            // Payments and their lines, related as "R" by the payment's ID.
            DataTable master = ds.Tables.Add("TZahlungsverkehrVorgang"), detail = ds.Tables.Add("TZahlungsverkehrVorgangDetail");
            master.Columns.Add("ZahlungsverkehrVorgangID", typeof(int));
            master.Columns.Add("Typ", typeof(int));
            detail.Columns.Add("ZahlungsverkehrVorgangID", typeof(int));
            detail.Columns.Add("VerwendungsZweck");
            ds.Relations.Add("R", master.Columns[0], detail.Columns[0]);
            master.Rows.Add(1, 2);
            master.Rows.Add(2, 11);
            detail.Rows.Add(1, "Inland Miete");
            detail.Rows.Add(2, "Rechnung 4711");
            var masters = new OKBindingSource { DataSource = ds, DataMember = master.TableName };
            var details = new OKBindingSource { DataSource = masters, DataMember = "R" };
            // Gives the master count, a space, and the detail lines of the master's current row.
            Func<string> lines = () => masters.Count + " " + string.Join(" ", details.Cast<DataRowView>().Select(r => r["VerwendungsZweck"]));
            masters.Filter = "Typ = 11";
            // Typ 11 leaves payment 2, whose one line is "Rechnung 4711".
            Assert.Equal("1 Rechnung 4711", lines());
            masters.Filter = "Typ = 13";
            // Typ 13 leaves no payment, so the count is 0 and no lines follow the space.
            Assert.Equal("0 ", lines());
        }

        [Fact]
        public void AFilterThatEmptiesTheListTellsTheCurrentItemGone()
        {
            // 022's address list writes its Stammdaten page on CurrentItemChanged: a search that finds no one empties it
            var t = new DataTable("TPerson");
            t.Columns.Add("NachName");
            t.Rows.Add("Alpha");
            // The source is bound to the table through a DataSet and its member name.
            var list = new OKBindingSource { DataSource = new DataSet { Tables = { t } }, DataMember = "TPerson" };
            int told = 0;
            list.CurrentItemChanged += delegate { told++; };
            list.Filter = "NachName = 'zzz'";
            // The filter that leaves no row must raise CurrentItemChanged exactly once.
            Assert.Equal(1, told);
        }

        [Fact]
        public void APaymentsRecipientWithoutDeliveryAddressIsPaidUnderItsOwnAddress()
        {
            // the payment window's person search (028: view Info_Konto_SEPA_Fremd); its delivery fields are the payee
            using (var mask = new OKMaskSearch { ViewMode = OKMaskSearch.View.Info_Konto_SEPA_Fremd })
            {
                // The person's columns carry the "_v_fs_" prefix the import reads them by.
                var person = new DataTable("TPerson");
                person.Columns.Add("_v_fs_Nachname");
                person.Columns.Add("_v_fs_Ort");
                person.Rows.Add("Schulz", "Hamburg");
                var delivery = new DataTable("TPersonAdresse");
                delivery.Columns.Add("Nachname");
                mask.ImportFremdAdresse(person);
                mask.ImportFremdLieferAdresse(delivery);       // the chosen customer has no delivery row
                // With no delivery row, the delivery name and place are taken from the person's
                // own address.
                Assert.Equal("Schulz Hamburg", mask.LieferNachname + " " + mask.LieferOrt);
            }
        }
    }
}
