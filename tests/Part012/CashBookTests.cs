/*
 * Tests for the accounting plug-in 012, which is loaded by reflection from a copy placed under the
 * installation folder, so every class and member is reached by name through the helper class P. P
 * copies and loads the assembly once. It builds uninitialized KassenbuchDiskret and Zaehlprotokoll
 * objects that hold only the fields each test needs, and entry tables using the view's column
 * names. It also invokes non-public members and rethrows the plug-in's own exception instead of
 * the reflection wrapper. CashBookTests and CountProtocolTests work on in-memory tables.
 * CashBookDataBaseTests insert rows with parameterised SQL into the shared Wo5Database fixture and
 * read them back through 012's helpers and data sets. CashBookWindowTests open real windows in a
 * separate AppDomain, with a Windows Forms timer playing the user.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Windows.Forms;
using IxvoTia.OfficeKit.DataBase;
using IxvoTia.OfficeKit.DataBase.DataTableTyping;
using IxvoTia.OfficeKit.Helpers;
using IxvoTia.Tests.Part005;
using IxvoTia.Wo5.GUITools;
using Xunit;

namespace IxvoTia.Tests.Part012
{
    /// <summary>
    /// 012 through its own classes: the cash book window's number and entry checks (KassenbuchDiskret on its
    /// entries grid), the dunning letter's amount and due date (MahnHelper), and on a test database the
    /// balance carried into a new month (KassenBuchHelpers) and the locked days (KassenBuchSperrHelper).
    /// </summary>
    public class CashBookTests
    {
        [Fact]
        public void NextRunningNumberFollowsTheHighestLeadingNumber()
        {
            // Leading numbers here are 3, 12 from "12a", 7, and none in "Kasse"; the expected 13
            // is one past 12, so letters after the digits are ignored and a text without digits
            // does not count.
            object w = P.Window(P.Entries(
                P.Entry(1, "3", 10m, null), P.Entry(2, "12a", 5m, null), P.Entry(2, "7", null, 4m), P.Entry(3, "Kasse", 1m, null)));
            // The null is wrapped in an array because a bare null for a params parameter would
            // arrive as a null argument array, not as one null argument.
            Assert.Equal(13L, P.Call(w, "GenerateNextLfdNrINT", new object[] { null }));
            // A number passed in gives 42, one past 41, which here lies above the grid's highest
            // 12.
            Assert.Equal(42L, P.Call(w, "GenerateNextLfdNrINT", "41"));
            // With no entries, numbering starts at 1.
            Assert.Equal(1L, P.Call(P.Window(P.Entries()), "GenerateNextLfdNrINT", new object[] { null }));
        }

        [Fact]
        public void EntrySequenceCheckRefusesGapsRepeatsAndLinesWithIncomeAndExpense()
        {
            // The result pair is the method's return value and the message it writes into its
            // fourth by-ref argument. The line "2a" with income 1 and expense 0 passes, so a zero
            // on the other side does not count as having both.
            Assert.Equal(new object[] { true, null }, P.Check(new DateTime(2026, 3, 31),
                P.Entry(1, "1", 10m, null), P.Entry(2, "2", null, 4m), P.Entry(2, "2a", 1m, 0m), P.Entry(3, "3", 1m, null)));
            // Numbers 1, 2, 4 on or before the report date: the gap after 2 is reported with both
            // numbers.
            Assert.Equal(new object[] { false, "Laufende Nr 4 folgt auf 2!" }, P.Check(new DateTime(2026, 3, 31),
                P.Entry(1, "1", 10m, null), P.Entry(2, "2", null, 4m), P.Entry(3, "4", 1m, null)));
            // entries after the report date are not checked
            Assert.Equal(new object[] { true, null }, P.Check(new DateTime(2026, 3, 2),
                P.Entry(1, "1", 10m, null), P.Entry(2, "2", null, 4m), P.Entry(3, "4", 1m, null)));
            // "Zeile 1" is the zero-based position of the second entry, where "2" first appears.
            Assert.Equal(new object[] { false, "Laufende Nr 2 existiert bereits in Zeile 1!" }, P.Check(new DateTime(2026, 3, 31),
                P.Entry(1, "1", 10m, null), P.Entry(2, "2", null, 4m), P.Entry(3, "2", 1m, null)));
            // Income 3 and expense 4 on one line are refused, unlike the 1 and 0 accepted above.
            Assert.Equal(new object[] { false, "Eine Zeile darf nicht gleichzeitig Einnahmen und Ausgaben enthalten!" }, P.Check(new DateTime(2026, 3, 31),
                P.Entry(1, "1", 10m, null), P.Entry(2, "2", 3m, 4m)));
        }

        [Fact]
        public void TheInventoryListsPrintButtonOpensItsMenu()
        {
            // Drucken (a drop button) of Inventurlisten (verwalten): its menu is built as it drops down
            var w = (System.Windows.Forms.Form)Activator.CreateInstance(P.Plugin.GetType("IxvoTia.Wo5.Buchhaltung.InventurlistenVerwaltung", true));
            // The form is disposed in finally so a failed assert does not leave it open for later
            // tests.
            try
            {
                var button = (OKSplitButton)P.Field(w, "OkButtonPrintSplit");
                // ShowDropDown is called by reflection because it is not public; it fills the menu
                // that is read below.
                P.Call(button, "ShowDropDown");
                // Each item group of the menu is identified by the text of its first heading, in
                // menu order.
                Assert.Equal(new[] { "Inventurlisten", "Markierte Inventurliste" }, button.KitContextMenuItems.Items.OfType<IxvoTia.OfficeKit.Krypton.Toolkit.KryptonContextMenuItems>()
                    .Select(g => g.Items.OfType<IxvoTia.OfficeKit.Krypton.Toolkit.KryptonContextMenuHeading>().First().Text));
            }
            finally { w.Dispose(); }
        }

        [Fact]
        public void TheBooksGridKeepsItsLinesWhenASaveRecalculatesTheirHistory()
        {
            // the book's lines as its grid shows them (current versions only), the current cell on the last line; every save
            // (the count protocol's print) ends with the history columns recalculated: the lines leave the grid's view and return
            DataTable lines = P.Entries(P.Entry(15, "1", 100m, null), P.Entry(15, "2", null, 20m), P.Entry(15, "3", 50m, null));
            // The history helper is given a table that also has the initial-ID column of stored
            // versions, left empty here.
            lines.Columns.Add("KassenBuchDetailID_Initial", typeof(int));
            lines.PrimaryKey = new[] { lines.Columns["KassenBuchDetailID"] };
            // The primary key column auto-increments so rows the grid adds get their own IDs.
            lines.PrimaryKey[0].AutoIncrement = true;
            Type history = P.Plugin.GetType("IxvoTia.Wo5.Buchhaltung.KassenbuchDetailHelper", true);
            // Invoke writes the helper's by-ref outputs back into this array, and elements 2 and 3
            // then feed every CalculateHistoryColumns call.
            object[] columns = { lines, null, null, null };
            P.Call(history, "CreateHistoryFilterFramework", columns);
            Action recalculate = () => P.Call(history, "CalculateHistoryColumns", lines, columns[2], columns[3], null);
            // Computed once before binding so the history columns already hold values when the row
            // filter is applied.
            recalculate();
            using (var form = new System.Windows.Forms.Form())
            {
                var grid = new OKGrid { Dock = System.Windows.Forms.DockStyle.Fill };
                // The table is put into a new DataSet, which works only because it belongs to no
                // other set yet.
                var list = new OKBindingSource { DataSource = new DataSet { Tables = { lines } }, DataMember = lines.TableName };
                form.Controls.Add(grid);
                // The form is shown before the grid is bound so the grid has a handle and builds
                // its rows at once.
                form.Show();
                grid.DataSource = list;
                // Looked up by its single bool parameter rather than by name alone; the filter it
                // returns limits the view to current versions.
                list.GetAttachedDataView().RowFilter = (string)history.GetMethod("GetHistoryRowFilter", BindingFlags.NonPublic | BindingFlags.Static, null, new[] { typeof(bool) }, null).Invoke(null, new object[] { false });
                // Lets the grid finish binding before a cell is selected.
                System.Windows.Forms.Application.DoEvents();
                // Column 1 of the third line: the current cell sits on the last stored line, as
                // after typing it.
                grid.CurrentCell = grid[1, 2];
                // The second calculation stands for the save and makes the lines leave and
                // re-enter the filtered view.
                recalculate();
                System.Windows.Forms.Application.DoEvents();
                // Three lines in order, then the grid's new row, whose bound item is not a
                // DataRowView and so maps to null.
                Assert.Equal(new object[] { "1", "2", "3", null }, grid.Rows.Cast<System.Windows.Forms.DataGridViewRow>()
                    .Select(r => r.DataBoundItem is DataRowView v ? v["_vw_lfd Nummer"] : null));
                // The new row still follows the three lines, so none of them was lost or
                // duplicated.
                Assert.Equal(3, grid.NewRowIndex);
            }
        }

        [Fact]
        public void TheChangesOfTheSelectedEntryShowOnlyItsVersions()
        {
            // line 1 stored twice (the second version names the first as its initial one), line 2 once; "Änderungen" shown,
            // the user selects line 1: its two versions, not the book's other lines (Mono's BindingSource cleared the view's filter)
            DataTable lines = P.Entries(P.Entry(15, "1", 100m, null), P.Entry(15, "2", null, 20m), P.Entry(15, "1", 110m, null));
            lines.Columns.Add("KassenBuchDetailID_Initial", typeof(int));
            lines.Columns.Add("ZeitStempel", typeof(DateTime));
            // Linking the third row to ID 1 makes it a version of the first line.
            lines.Rows[2]["KassenBuchDetailID_Initial"] = 1;
            Type history = P.Plugin.GetType("IxvoTia.Wo5.Buchhaltung.KassenbuchDetailHelper", true);
            object[] columns = { lines, null, null, null };
            P.Call(history, "CreateHistoryFilterFramework", columns);
            P.Call(history, "CalculateHistoryColumns", lines, columns[2], columns[3], null);
            // Accepting the changes makes the rows look stored, with no pending edits.
            lines.AcceptChanges();
            object w = P.Window(lines);
            using (var form = new System.Windows.Forms.Form())
            {
                var changes = new OKGrid();
                // The uninitialized window has no changes grid, so a fresh one is put into its
                // private field.
                w.GetType().GetField("DGVHistorie", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(w, changes);
                var grid = (OKGrid)P.Field(w, "DGVPositionen");
                form.Controls.Add(grid);
                form.Controls.Add(changes);
                // Both grids are on a shown form so they create handles and bind their rows.
                form.Show();
                System.Windows.Forms.Application.DoEvents();
                // Selects the first line, ID 1.
                grid.CurrentCell = grid[1, 0];
                // P.Window wires no events, so the handler that fills the changes grid is called
                // directly.
                P.Call(w, "DGVPositionen_CurrentCellChanged", grid, EventArgs.Empty);
                // Only bound rows are read, which skips the grid's new row; IDs 1 and 3 are the
                // two versions, and ID 2 is excluded.
                Assert.Equal(new object[] { 1, 3 }, changes.Rows.Cast<System.Windows.Forms.DataGridViewRow>().Where(r => r.DataBoundItem is DataRowView).Select(r => ((DataRowView)r.DataBoundItem)["KassenBuchDetailID"]));
            }
        }

        [Fact]
        public void AnEmptiedAmountLeavesTheVatSumsAtOnce()
        {
            // expenses of 19,00 and 5,00 and an income of 100,00 at 19 %; the user empties the 19,00 in the book's grid
            DataTable lines = P.Entries(P.Entry(1, "1", null, 19m), P.Entry(1, "2", null, 5m), P.Entry(1, "3", 100m, null));
            using (var form = new System.Windows.Forms.Form())
            {
                OKGrid grid;
                // P.Book shows the grid on the form and wires the window's cell validation
                // handlers, so ending the edit runs them.
                object w = P.Book(lines, form, out grid);
                // The expense cell of the first line is found by its bound column name, not its
                // position.
                grid.CurrentCell = grid.Rows[0].Cells.Cast<System.Windows.Forms.DataGridViewCell>().First(c => c.OwningColumn.DataPropertyName == "_vwcy_Ausgabe");
                grid.BeginEdit(true);
                grid.EditingControl.Text = "";
                // Ending the edit raises CellValidating and CellValidated, which recalculate the
                // sums.
                grid.EndEdit();
                // VAT is taken out of gross amounts at 19 %: 5 × 0.19 / 1.19 = 0.798 rounds to
                // 0.80, and 100 × 0.19 / 1.19 = 15.966 rounds to 15.97. The emptied 19,00 no
                // longer adds its 3,03.
                Assert.Equal(new[] { 0.80m, 15.97m }, new[] { "SummeMWStAusgaben", "SummeMWStEinnahmen" }.Select(b => Math.Round(Convert.ToDecimal(((OKFormatBox)P.Field(w, b)).ValueText), 2)));
                Assert.Equal(DBNull.Value, lines.Rows[0]["_vcy_MWSt Ausgabe"]); // what the day report prints
            }
        }

        [Fact]
        public void DunningAddsTheSurchargeAndCountsTheTermFromTheInvoiceDueDate()
        {
            // Three days ahead, so the due date is not yet past when the dunning is prepared.
            DateTime zahlbarBis = DateTime.Today.AddDays(3);
            Dictionary<string, object> print;
            // Detail 2 is the first dunning, set by P.Mahnung to 14 days and a 5.00 surcharge; 50
            // has already been paid.
            DataRow mahnung = P.Mahnung(zahlbarBis, 200m, 50m, 2, out print);
            // The term counts from the invoice's own due date: zahlbarBis + 14 days.
            Assert.Equal(zahlbarBis.AddDays(14), mahnung["Fällig"]);
            // 200 invoice amount + 5 surcharge = 205.
            Assert.Equal(205m, mahnung["Betrag Zahlung"]);
            Assert.Equal(5m, mahnung["Aufschlag"]);
            // The amount already paid is carried over unchanged.
            Assert.Equal(50m, mahnung["Betrag gezahlt"]);
            Assert.Equal(3, mahnung["VorgangMahnungStufe_FixedChoiceID"]);
            // The print values repeat the due date and term, show 205 to pay against the invoice's
            // 200, and take TextOben from setting 2.
            Assert.Equal(new object[] { zahlbarBis.AddDays(14), 14, 205m, 200m, "Bitte zahlen" },
                new[] { print["Faelligkeit"], print["Frist"], print["Zahlbetrag"], print["ZahlbetragRechnung"], print["TextOben"] });

            // the reminder (detail 1: no surcharge, 7 days) of an invoice without a due date counts from the invoice date plus its term
            DataRow erinnerung = P.Mahnung(null, 80m, null, 1, out print);
            // With no due date, the start is the invoice date (today) plus its Frist of 30, and
            // then detail 1's 7 days.
            Assert.Equal(DateTime.Today.AddDays(30 + 7), erinnerung["Fällig"]);
            // Setting 1's surcharge is empty, so the amount stays 80.
            Assert.Equal(80m, erinnerung["Betrag Zahlung"]);
            Assert.Equal(2, erinnerung["VorgangMahnungStufe_FixedChoiceID"]);
        }

        [Fact]
        public void ADayReportOfABookBeingLockedTakesTheBooksLockDate()
        {
            // a stored book and its day report, neither locked; the user locks the book (stored on closing)
            var ds = new DataSet();
            // Both tables live in one DataSet because the helper receives only the set.
            DataTable report = ds.Tables.Add("TKassenbericht"), book = ds.Tables.Add("TKassenBuch");
            report.Columns.Add("KassenberichtID", typeof(int));
            report.Columns.Add("DatumSperrung", typeof(DateTime));
            book.Columns.Add("KassenBuchID", typeof(int));
            book.Columns.Add("DatumSperrung", typeof(DateTime));
            // The report table is keyed by its ID; the book table has no key.
            report.PrimaryKey = new[] { report.Columns[0] };
            report.Rows.Add(1, DBNull.Value);
            book.Rows.Add(1, DBNull.Value);
            // Accepting makes both rows unchanged, so the only pending change is the book's lock
            // date set next.
            ds.AcceptChanges();
            book.Rows[0]["DatumSperrung"] = new DateTime(2026, 3, 31);
            // Arguments are the set, the report ID 1, a by-ref slot for the lock date, and a flag.
            object[] args = { ds, 1, null, true };
            // The report counts as locked because its book carries a pending lock date, though the
            // report row itself has none.
            Assert.True((bool)P.Call(P.Plugin.GetType("IxvoTia.Wo5.Buchhaltung.KassenBuchSperrHelper", true), "IsKassenberichtGesperrt", args));
            // Invoke wrote the date found into the by-ref slot.
            Assert.Equal(new DateTime(2026, 3, 31), args[2]);
            // The book's date was also copied into the report row.
            Assert.Equal(new DateTime(2026, 3, 31), report.Rows[0]["DatumSperrung"]);
        }
    }

    /// <summary>Zaehlprotokoll's print (cmdPrint_Execute) on a count sheet and its cash book.</summary>
    public class CountProtocolTests
    {
        [Fact]
        public void TheCountProtocolPrintsOnlyWhenTheCountEqualsTheBalance()
        {
            // count 300.00 against a balance of 345.20: refused with the code's message, before anything else
            Assert.Equal(new[] { "Kasse ausgleichen", "Das Kasse (Zählprotokoll <> Kasse) muss ausgeglichen werden, bevor gedruckt werden kann!" },
                P.PrintCountProtocol(-45.20m));
            // count equal to the balance: the print goes on to check the book's entries up to the report day
            // (here a line with income and expense, so it stops at that check instead of printing)
            Assert.Equal("Kassenbuch korrigieren", P.PrintCountProtocol(0m)[0]);
        }
    }

    /// <summary>On 001's database: cash books of persons 1 and 2 written with parameters, read by 012's helpers.</summary>
    [Collection("Wo5 database")]
    public class CashBookDataBaseTests : IClassFixture<Wo5Database>
    {
        /// <summary>
        /// A new instance is built for each test, each with its own manager on the fixture's shared
        /// connection.
        /// </summary>
        readonly DataBaseManager Manager;
        /// <summary>
        /// First day of the current month; each test places its books at a different month offset
        /// or person, so rows from other tests sharing the database do not match its lookups.
        /// </summary>
        static readonly DateTime Month = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1);

        public CashBookDataBaseTests(Wo5Database Db)
        {
            // Logs on before any query, since the manager's calls below run under that log-on.
            LogOn.As(Db.Connection, Db.Connection);
            Manager = new DataBaseManager(Db.Connection);
        }

        /// <summary>
        /// Inserts a book and returns its key, defaulting to type 1.
        /// </summary>
        int Book(int Person, DateTime Start, decimal Anfang, decimal Ende, int Typ = 1)
        {
            Manager.ExecuteQuery("INSERT INTO TKassenBuch (PersonID, KassenBuchTyp_FixedChoiceID, DatumStart, BestandAnfang, BestandEnde, Geloescht) VALUES (?, ?, ?, ?, ?, ?)",
                "test", null, Person, Typ, Start, Anfang, Ende, false);
            // The key is read back by person, start date and type, so each call needs a
            // combination no other insert in the database has.
            return Convert.ToInt32(Manager.LookUpValue("KassenBuchID", "TKassenBuch", "PersonID = ? AND DatumStart = ? AND KassenBuchTyp_FixedChoiceID = ?", null, Person, Start, Typ)[0]);
        }

        /// <summary>
        /// Inserts one entry of 10.00 income, type 2, on day Day of Month, with Day 1 being the
        /// first; a null lock date is stored as DBNull.
        /// </summary>
        void Entry(int Book, int Day, string LfdNr, object Gesperrt)
        {
            Manager.ExecuteQuery("INSERT INTO TKassenBuchDetail (KassenBuchID, Datum, LaufendeNummer, Einnahme, KassenBuchDetailTyp_FixedChoiceID, Geloescht, DatumSperrung) VALUES (?, ?, ?, ?, ?, ?, ?)",
                "test", null, Book, Month.AddDays(Day - 1), LfdNr, 10m, 2, false, Gesperrt ?? DBNull.Value);
        }

        [Fact]
        public void ANewMonthStartsWithTheEndBalanceOfThePreviousBook()
        {
            // Person 2's books three months back (ending at 40) and one month back (ending at
            // 150.25).
            Book(2, Month.AddMonths(-3), 0m, 40m);
            Book(2, Month.AddMonths(-1), 40m, 150.25m);
            // A type 3 book in the same previous month ending at 999, which must not be taken as
            // the predecessor.
            Book(2, Month.AddMonths(-1), 0m, 999m, 3);
            // Offset 0 asks for the current month, for which person 2 has no book.
            object[] found = P.KassenbuchInfo(Manager, 0);
            // No book found, yet the returned row is the latest earlier type 1 book, whose end
            // balance of 150.25 is the new month's start.
            Assert.Equal(false, found[0]);
            Assert.Equal(150.25m, ((DataRow)found[1])["BestandEnde"]);
            // Offset −1 finds the previous month's book itself.
            Assert.Equal(true, P.KassenbuchInfo(Manager, -1)[0]);
        }

        [Fact]
        public void ANewBookFromTheTemplateTakesTheKeyTheDatabaseGaveIt()
        {
            // KassenbuchDiskret (NeuVonTemplate via Aktuell): the template book's row marked added, stored at once, saved again later
            int template = Book(1, Month.AddMonths(1), 0m, 0m, 2);
            // Reading Plugin forces P's static initialization, which copies 012 and its
            // definitions before the URI below is resolved.
            Assert.NotNull(P.Plugin); // 012 and its data set definitions below the installation
            DataSet ds = Manager.GetDataSet("view://localhost/Plugins/012_IxvoTiaWo5Buchhaltung/KIT.KassenbuchDiskret.Allgemein",
                new IxvoTia.OfficeKit.Data.Conditions.Compare.EQUAL<int>(new IxvoTia.OfficeKit.Data.Conditions.Objects.FULLYQUALIFIEDFIELD<int>("TKassenBuch", "KassenBuchID"),
                    new IxvoTia.OfficeKit.Data.Conditions.Objects.LITERAL<int>(template)), null, null);
            DataRow book = ds.Tables["TKassenBuch"].Rows[0];
            // Marking the loaded row as added makes the update insert it as a new book instead of
            // changing the template.
            book.SetAdded();
            // Changed to type 1 so the new book can be told apart from the type 2 template in the
            // lookup.
            book["KassenBuchTyp_FixedChoiceID"] = 1;
            Assert.True(Manager.UpdateDataSet(ds));
            // The key the database gave the inserted book.
            object stored = Manager.LookUpValue("KassenBuchID", "TKassenBuch", "DatumStart = ? AND KassenBuchTyp_FixedChoiceID = ?", null, Month.AddMonths(1), 1)[0];
            Assert.NotEqual(template, Convert.ToInt32(stored));
            // The update wrote the new key back into the row in memory.
            Assert.Equal(stored, book["KassenBuchID"]);
        }

        [Fact]
        public void ANewBookStoredFromTheWindowsDomainGetsItsKeyThroughTheRefreshOfTheUpdate()
        {
            // the window's data set reaches the host as a copy; the key comes back in the refresh set of the update,
            // which crosses the domains as a serialized copy (its extended properties as strings)
            int template = Book(1, Month.AddMonths(2), 0m, 0m, 2);
            DataSet ds = Manager.GetDataSet("view://localhost/Plugins/012_IxvoTiaWo5Buchhaltung/KIT.KassenbuchDiskret.Allgemein",
                new IxvoTia.OfficeKit.Data.Conditions.Compare.EQUAL<int>(new IxvoTia.OfficeKit.Data.Conditions.Objects.FULLYQUALIFIEDFIELD<int>("TKassenBuch", "KassenBuchID"),
                    new IxvoTia.OfficeKit.Data.Conditions.Objects.LITERAL<int>(template)), null, null);
            ds.Tables["TKassenBuch"].Rows[0].SetAdded();
            ds.Tables["TKassenBuch"].Rows[0]["KassenBuchTyp_FixedChoiceID"] = 1;
            // window stays as the user holds it; host is the copy that is actually saved.
            DataSet window = ds.Copy(), host = ds.Copy();
            Assert.True(Manager.UpdateDataSet(host));
            // The refresh is taken from the saved copy, so it carries the new key.
            DataSet refresh = host.Copy();
            // Marks the refresh as a successful update, as the host sends it.
            refresh.ExtendedProperties["UpdSuccess"] = true;
            var formatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
            using (var stream = new MemoryStream())
            {
                // A binary round trip gives the refresh the form it has after crossing domains.
                formatter.Serialize(stream, refresh);
                stream.Position = 0;
                refresh = (DataSet)formatter.Deserialize(stream);
            }
            // Merges the refresh into the window's set.
            IxvoTia.OfficeKit.Plugin.DbManager.RefreshDataSet(window, refresh, true, null);
            // The added row received the key rather than being joined by a second row.
            Assert.Equal(1, window.Tables["TKassenBuch"].Rows.Count);
            Assert.Equal(host.Tables["TKassenBuch"].Rows[0]["KassenBuchID"], window.Tables["TKassenBuch"].Rows[0]["KassenBuchID"]);
            // The row did not fall back to the template's key.
            Assert.NotEqual(template, window.Tables["TKassenBuch"].Rows[0]["KassenBuchID"]);
        }

        [Fact]
        public void ALineTypedIntoTheBookIsKeptWhenTheRefreshOfItsStoredRowsArrives()
        {
            // the book stored when the window opened; its refresh service sends the stored rows later, while the user types
            int book = Book(1, Month.AddMonths(3), 0m, 0m);
            Entry(book, 1, "", null);
            DataSet window = Manager.GetDataSet("view://localhost/Plugins/012_IxvoTiaWo5Buchhaltung/KIT.KassenbuchDiskret.Allgemein",
                new IxvoTia.OfficeKit.Data.Conditions.Compare.EQUAL<int>(new IxvoTia.OfficeKit.Data.Conditions.Objects.FULLYQUALIFIEDFIELD<int>("TKassenBuch", "KassenBuchID"),
                    new IxvoTia.OfficeKit.Data.Conditions.Objects.LITERAL<int>(book)), null, null);
            // Taken before the user types, so it holds the stored value.
            DataSet refresh = window.Copy();
            DataTable lines = window.Tables["TKassenBuchDetail"];
            // The column is found by its field name, whatever decoration the view adds to it.
            DataColumn einnahme = IxvoTia.OfficeKit.Shared.DataColumnParser.FindColumn("Einnahme", lines);
            lines.Rows[0][einnahme] = 169m;
            // The stored rows arrive while the edit of 169 is still pending.
            IxvoTia.OfficeKit.Plugin.DbManager.RefreshDataSet(window, refresh, false, null);
            Assert.Equal(169m, lines.Rows[0][einnahme]);
            // The typed value and its pending state survive the refresh.
            Assert.Equal(DataRowState.Modified, lines.Rows[0].RowState);
        }

        [Fact]
        public void AFirstDunningOnAFreshDatabaseTakesTheDefaultPeriodFromTheInvoiceDueDate()
        {
            // the dunning settings as OffenePostenVerwaltung loads them with its list (no settings entered)
            Assert.NotNull(P.Plugin);
            // The list's condition is constant false; the test uses only the dunning settings
            // table that comes with the set.
            DataSet list = Manager.GetDataSet("grid://localhost/Plugins/012_IxvoTiaWo5Buchhaltung/KIT.OffenePosten_Offeneposten.Allgemein",
                IxvoTia.OfficeKit.Data.Conditions.Objects.CONST_LITERAL.FALSE_BOOL, null, null);
            DateTime zahlbarBis = DateTime.Today.AddDays(3);
            Dictionary<string, object> print;
            // The settings come from the fresh database instead of P.Mahnung's own two rows.
            DataRow mahnung = P.Mahnung(zahlbarBis, 200m, null, 2, out print, list);
            // A fresh database's first dunning also gives 14 days from the invoice's due date.
            Assert.Equal(zahlbarBis.AddDays(14), mahnung["Fällig"]);
            // No surcharge is set, so 200 stays 200.
            Assert.Equal(200m, mahnung["Betrag Zahlung"]);
            Assert.Equal(3, mahnung["VorgangMahnungStufe_FixedChoiceID"]);
            Assert.Equal(new object[] { zahlbarBis.AddDays(14), 14, 200m }, new[] { print["Faelligkeit"], print["Frist"], print["Zahlbetrag"] });
        }

        [Fact]
        public void AFirstDunningWhoseSettingHasNoPeriodIsRefusedWithoutAnError()
        {
            // the first dunning's period emptied in the settings: PrepareNew refuses with its "no settings" message, no cast error
            Assert.NotNull(P.Plugin);
            DataSet list = Manager.GetDataSet("grid://localhost/Plugins/012_IxvoTiaWo5Buchhaltung/KIT.OffenePosten_Offeneposten.Allgemein",
                IxvoTia.OfficeKit.Data.Conditions.Objects.CONST_LITERAL.FALSE_BOOL, null, null);
            // Find by key 2 works because the loaded settings table has a primary key; the first
            // dunning's term is emptied.
            list.Tables["TVorgangMahnungDetail_FixedChoice"].Rows.Find(2)["Frist"] = DBNull.Value;
            Dictionary<string, object> print;
            // PrepareNew returns false, yet it leaves a row whose due date is empty.
            Assert.Equal(DBNull.Value, P.Mahnung(DateTime.Today.AddDays(3), 200m, null, 2, out print, list, false)["Fällig"]);
        }

        [Fact]
        public void TheCountProtocolsCountIsTheColumnTheUserMayType()
        {
            // the cash book's view set as the window loads it (the count protocol's grid is bound to its TZaehlprotokoll)
            Assert.NotNull(P.Plugin);
            // The set is asked for book −1, and only the TZaehlprotokoll table's columns are
            // checked.
            DataTable counts = IxvoTia.OfficeKit.Plugin.DbManager.CreateSession(Manager, "view://localhost/Plugins/012_IxvoTiaWo5Buchhaltung/KIT.KassenbuchDiskret.Allgemein", null)
                .GetDataSet(new IxvoTia.OfficeKit.Data.Conditions.Compare.EQUAL<int>(new IxvoTia.OfficeKit.Data.Conditions.Objects.FULLYQUALIFIEDFIELD<int>("[TKassenBuch].[KassenBuchID]"),
                    new IxvoTia.OfficeKit.Data.Conditions.Objects.LITERAL<int>(-1))).Tables["TZaehlprotokoll"];
            // The column's name is parsed to read its read-only flag; the count must be editable.
            Assert.False(new IxvoTia.OfficeKit.Shared.DataColumnParser.DataColumnParseResult(IxvoTia.OfficeKit.Shared.DataColumnParser.FindColumn("Anzahl", counts).ColumnName).IsReadOnly);
        }

        [Fact]
        public void PostingSkipsTheLockedDaysUpToTheNextUnlockedOne()
        {
            // A type 1 book in the current month for person 1.
            int book = Book(1, Month, 0m, 0m);
            Entry(book, 1, "1", Month);
            // Entries on days 1 and 3 are locked (dates of days 1 and 3); the one on day 5 is not.
            Entry(book, 3, "2", Month.AddDays(2));
            Entry(book, 5, "3", null);
            // The helper is built for day 5.
            Func<int, bool> gesperrt = P.SperrHelper(Manager, Month.AddDays(4));
            // Days 1 to 3 are locked, up to the last locked entry on day 3, including day 2, which
            // has no entry. Days 4 to 6 are open.
            Assert.Equal(new[] { true, true, true, false, false, false }, new[] { gesperrt(1), gesperrt(2), gesperrt(3), gesperrt(4), gesperrt(5), gesperrt(6) });
        }
    }

    /// <summary>Aktuelles Kassenbuch behind the licence gate in a domain of its own.</summary>
    public sealed class CashBookWindowTests : IDisposable
    {
        /// <summary>
        /// A fresh domain based on the test folder, so the plug-in's windows and statics from one
        /// test do not meet those of another.
        /// </summary>
        readonly AppDomain Domain = AppDomain.CreateDomain("Part012k", null, new AppDomainSetup { ApplicationBase = AppDomain.CurrentDomain.BaseDirectory });

        public void Dispose()
        {
            // xUnit disposes the class after each test, unloading the domain and everything loaded
            // into it.
            AppDomain.Unload(Domain);
        }

        [Fact]
        public void AnAmountTypedAtOnceAfterTheDescriptionsTabLandsInEinnahme()
        {
            // "Porto" in the first line's Beschreibung, its drop-down open; Tab and "5" come at once: the 5 went into
            // Beschreibung ("Porto5") and the cell stayed
            var In = (Inside)Domain.CreateInstanceAndUnwrap(typeof(Inside).Assembly.FullName, typeof(Inside).FullName);
            // Beschreibung keeps "Porto", and the editing cell has moved to Einnahme holding "5".
            Assert.Equal(new[] { "Porto", "Einnahme 5" }, In.TabAndAmountAtOnce());
        }

        [Fact]
        public void ANewExtraBookLockedBeforeAnyOwnDataIsStoredLockedWithoutHistory()
        {
            // no own company data entered yet: Zusatzkassenbuch (neu), a description, "Sperren" answered Ja, "Schließen"
            var In = (Inside)Domain.CreateInstanceAndUnwrap(typeof(Inside).Assembly.FullName, typeof(Inside).FullName);
            // The new extra book is stored with today's lock date and no history ID.
            Assert.Equal(new object[] { DateTime.Today, DBNull.Value }, In.LockANewExtraBook());
        }

        public sealed class Inside : MarshalByRefObject
        {
            /// <summary>
            /// Copies 012 and the shared definitions below this domain's installation path, where
            /// the loader and data set URIs look for them.
            /// </summary>
            static void Copy012()
            {
                foreach (string folder in new[] { "012_IxvoTiaWo5Buchhaltung", "KIT_Shared" })
                {
                    string into = Path.Combine(OfficeKitHelpers.GetInstallationBasePath(), "Plugins", folder);
                    Directory.CreateDirectory(into);
                    foreach (string f in Directory.GetFiles(Path.Combine(Wo5Database.InstallDir, "Plugins", folder)))
                        File.Copy(f, Path.Combine(into, Path.GetFileName(f)), true);
                }
            }

            /// <summary>The window as the menu opens it: 012 and the task list started in this domain on a new database.</summary>
            IxvoTia.OfficeKit.Plugin.HandlingInterfaces.IModalDialogUIHandling Open(string Window, out IxvoTia.OfficeKit.Plugin.PluginInterfaces.IDataBaseManager dbm)
            {
                // The copy comes first because the host loads 012 from that copy.
                Copy012();
                // Each window gets a new database of its own.
                var db = new Wo5Database();
                LogOn.AsAdministrator("Part012", db.Connection);
                IxvoTia.OfficeKit.Plugin.PluginInterfaces.ISettingsManager sm;
                // The host starts 012 and the task list in this domain and hands back its database
                // and settings managers.
                var loader = Part006.OwnDomainHost.Start(db, new[] { Path.Combine(OfficeKitHelpers.GetInstallationBasePath(), "Plugins", "012_IxvoTiaWo5Buchhaltung", "IxvoTia.Wo5.Buchhaltung.dll"),
                    Path.Combine(Wo5Database.InstallDir, "Plugins", "KIT.GlobalTasks.dll") }, out dbm, out sm);
                // The window is created by the name the menu uses and is opened modally by the
                // caller.
                return (IxvoTia.OfficeKit.Plugin.HandlingInterfaces.IModalDialogUIHandling)loader.CreatePluginInstance(Window);
            }

            public string[] TabAndAmountAtOnce()
            {
                var window = Open("KIT.KassenbuchDiskret.Bearbeiten+Aktuell", out _);
                // XplatUI.PostMessage: the keys come through the message queue, as typed
                MethodInfo post = typeof(Control).Assembly.GetType("System.Windows.Forms.XplatUI").GetMethods(BindingFlags.Static | BindingFlags.NonPublic).First(m => m.Name == "PostMessage" && m.GetParameters().Length == 4);
                // The message ID is converted to the parameter's own enum type; 0x100 and 0x101
                // below are the key-down and key-up messages.
                Action<Control, int, Keys> key = (c, m, k) => post.Invoke(null, new object[] { c.Handle, Enum.ToObject(post.GetParameters()[1].ParameterType, m), (IntPtr)k, IntPtr.Zero });
                var result = new List<string>();
                // step counts the user's actions; opening counts ticks spent waiting for the
                // drop-down.
                int step = 0, opening = 0;
                // A Windows Forms timer ticks on the UI thread, so it keeps acting while the modal
                // window runs its loop.
                var user = new Timer { Interval = 300 };
                user.Tick += (s, e) =>
                {
                    // closed unsaved: "Wollen Sie wirklich abbrechen?" Ja
                    foreach (Form box in Application.OpenForms.Cast<Form>().Where(x => result.Count > 0 && x.GetType().Name == "MessageBoxForm").ToList())
                        box.DialogResult = DialogResult.Yes;
                    Form f = Application.OpenForms.Cast<Form>().FirstOrDefault(x => x.GetType().Name == "KassenbuchDiskret" && x.Visible);
                    var grid = f == null ? null : (DataGridView)P.Field(f, "DGVPositionen");
                    // Waits until the window shows a grid with a line; once the result is
                    // recorded, later ticks do nothing more.
                    if (grid == null || grid.Rows.Count < 1 || result.Count > 0) return;
                    // Beschreibung's column is found by header; search counts open drop-down
                    // windows.
                    int text = grid.Columns.Cast<DataGridViewColumn>().First(c => c.HeaderText == "Beschreibung").Index, search = Application.OpenForms.Cast<Form>().Count(x => x.GetType().Name == "Suche" && x.Visible);
                    if (step == 0)
                    {
                        grid.CurrentCell = grid[text, 0];
                        grid.BeginEdit(true);
                    }
                    else if (step == 1 && search == 0 && ++opening < 40)
                        return;     // the drop-down opens as the edit begins
                    else if (step == 1 && search == 1)
                    {
                        // With the drop-down open, the text is set and Tab and 5 are posted
                        // together, so they arrive back to back.
                        grid.EditingControl.Text = "Porto";
                        foreach (Keys k in new[] { Keys.Tab, Keys.D5 })
                            key(grid.EditingControl, 0x100, k);
                        key(grid.EditingControl, 0x101, Keys.D5);
                    }
                    else if (step > 1 && (search == 0 && grid.EditingControl != null && grid.EditingControl.Text == "5" || step > 20))
                    {
                        // Records Beschreibung's value and then the current column's header with
                        // the editing text.
                        result.Add(Convert.ToString(grid[text, 0].Value));
                        result.Add(grid.Columns[grid.CurrentCellAddress.X].HeaderText + " " + grid.EditingControl?.Text);
                        // The close is posted so it runs after this tick returns.
                        f.BeginInvoke(new Action(f.Close));
                    }
                    // Step 0 repeats until the grid is really in edit mode; from then on every
                    // tick that passes through advances it.
                    if (step > 0 || grid.IsCurrentCellInEditMode)
                        step++;
                };
                user.Start();
                // The modal loop runs here, driven by the timer's ticks, until the window closes.
                Part006.OwnDomainHost.Bounded("KIT.KassenbuchDiskret.Bearbeiten+Aktuell", () => window.OpenModal());
                user.Dispose();
                return result.ToArray();
            }

            public object[] LockANewExtraBook()
            {
                IxvoTia.OfficeKit.Plugin.PluginInterfaces.IDataBaseManager dbm;
                // The window for a new extra book from its template; its database manager is kept
                // to read the stored book.
                var window = Open("KIT.KassenbuchDiskret.NeuVonTemplate+Zusatz", out dbm);
                int step = 0;
                var user = new Timer { Interval = 300 };
                user.Tick += (s, e) =>
                {
                    // "Sind Sie sicher, daß Sie das Kassenbuch sperren wollen?" Ja
                    foreach (Form box in Application.OpenForms.Cast<Form>().Where(x => x.GetType().Name == "MessageBoxForm").ToList())
                        box.DialogResult = DialogResult.Yes;
                    Form f = Application.OpenForms.Cast<Form>().FirstOrDefault(x => x.GetType().Name == "KassenbuchDiskret" && x.Visible);
                    if (f == null) return;
                    if (step == 0)
                    {
                        ((Control)P.Field(f, "Beschreibung")).Text = "Wechselgeld";
                        // The click is posted so it runs after this tick, outside the timer
                        // handler.
                        f.BeginInvoke(new Action(((Button)P.Field(f, "BtnKassenbuchSperren")).PerformClick));
                    }
                    else if (step == 1 && (bool)P.Field(f, "KassenBuchWirdGesperrt"))
                        f.BeginInvoke(new Action(((Button)P.Field(f, "OkButtonOK")).PerformClick));
                    else return;
                    step++;
                };
                user.Start();
                Part006.OwnDomainHost.Bounded("KIT.KassenbuchDiskret.NeuVonTemplate+Zusatz", () => window.OpenModal());
                user.Dispose();
                // Reads both columns of the type 3 book stored by the window; FirstOrDefault gives
                // null if none was stored.
                return new[] { "DatumSperrung", "PersonEigenHistorieID" }.Select(c => dbm.LookUpValue(c, "TKassenBuch", "KassenBuchTyp_FixedChoiceID = ?", null, 3).FirstOrDefault()).ToArray();
            }
        }
    }

    static class P
    {
        /// <summary>
        /// Every lookup covers public and non-public, instance and static members.
        /// </summary>
        const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;

        /// <summary>012 as the loader finds it, copied with its data set definitions below the framework's folder
        /// (data set URIs name the plug-in's folder relative to the installation).</summary>
        static readonly Assembly Part012 = Load();

        /// <summary>
        /// Copies the plug-in folder under the installation path and loads the DLL from there, so
        /// the URIs relative to the installation find its definitions.
        /// </summary>
        static Assembly Load()
        {
            string from = Path.Combine(Wo5Database.InstallDir, "Plugins", "012_IxvoTiaWo5Buchhaltung");
            string to = Path.Combine(OfficeKitHelpers.GetInstallationBasePath(), "Plugins", "012_IxvoTiaWo5Buchhaltung");
            Directory.CreateDirectory(to);
            foreach (string f in Directory.GetFiles(from))
                File.Copy(f, Path.Combine(to, Path.GetFileName(f)), true);
            return Assembly.LoadFrom(Path.Combine(to, "IxvoTia.Wo5.Buchhaltung.dll"));
        }

        public static Assembly Plugin { get { return Part012; } }
        /// <summary>
        /// Names are relative to the plug-in's namespace; a missing type throws at once.
        /// </summary>
        static Type T(string Name) { return Part012.GetType("IxvoTia.Wo5.Buchhaltung." + Name, true); }

        /// <summary>
        /// A Type target calls a static method, and any other target calls an instance method. The
        /// lookup is by name alone, so it serves only names with one overload.
        /// </summary>
        public static object Call(object Target, string Method, params object[] Args)
        {
            Type owner = Target as Type ?? Target.GetType();
            // The reflection wrapper is dropped so asserts and test output see the plug-in's own
            // exception.
            try { return owner.GetMethod(Method, Any).Invoke(Target is Type ? null : Target, Args); }
            catch (TargetInvocationException x) { throw x.InnerException; }
        }

        /// <summary>
        /// Looked up on the object's own type; a private field of a base class is not found this
        /// way, which is why the Form's owner field is reached through typeof(Form).
        /// </summary>
        static void Set(object Target, string Field, object Value) { Target.GetType().GetField(Field, Any).SetValue(Target, Value); }
        public static object Field(object Target, string Field) { return Target.GetType().GetField(Field, Any).GetValue(Target); }

        /// <summary>Entries as KIT.KassenbuchDiskret.Allgemein names them.</summary>
        public static DataTable Entries(params object[][] Rows)
        {
            // Holds entries as the book's view names its columns; only these columns exist for the
            // window's code to read.
            var t = new DataTable("TKassenBuchDetail");
            t.Columns.Add("KassenBuchDetailID", typeof(int));
            t.Columns.Add("_vwdt_Datum", typeof(DateTime));
            t.Columns.Add("_vw_lfd Nummer", typeof(string));
            t.Columns.Add("_vwcy_Einnahme", typeof(decimal));
            t.Columns.Add("_vwcy_Ausgabe", typeof(decimal));
            t.Columns.Add("Typ_FixedChoiceID", typeof(int));
            t.Columns.Add("Geloescht", typeof(bool));
            t.Columns.Add("DatumSperrung", typeof(DateTime));
            // IDs run from 1; each line is type 2, not deleted and not locked.
            for (int i = 0; i < Rows.Length; i++)
                t.Rows.Add(i + 1, Rows[i][0], Rows[i][1], Rows[i][2], Rows[i][3], 2, false, DBNull.Value);
            return t;
        }

        public static object[] Entry(int Day, string LfdNr, decimal? Ein, decimal? Aus)
        {
            // Day of a fixed month, number, income, expense; a missing amount becomes DBNull.
            return new object[] { new DateTime(2026, 3, Day), LfdNr, (object)Ein ?? DBNull.Value, (object)Aus ?? DBNull.Value };
        }

        /// <summary>A KassenbuchDiskret holding only its entries grid (with the row-types helper it builds on it).</summary>
        public static object Window(DataTable Entries)
        {
            // Created without running the constructor, so no controls or handlers exist beyond
            // what is set below.
            object w = FormatterServices.GetUninitializedObject(T("KassenbuchDiskret"));
            // Keeps the finalizer from running on an object whose constructor never ran.
            GC.SuppressFinalize(w);
            var grid = new OKGrid();
            grid.DataSource = new OKBindingSource(Entries, null);
            Set(w, "DGVPositionen", grid);
            // The row-types helper is built with its non-public constructor on the window and its
            // grid.
            Set(w, "RTH", Activator.CreateInstance(T("KassenbuchDetail_RowTypesHelper"), Any, null, new object[] { w, grid, null }, null));
            Set(w, "ColEin", Entries.Columns["_vwcy_Einnahme"]);
            Set(w, "ColAus", Entries.Columns["_vwcy_Ausgabe"]);
            return w;
        }

        /// <summary>KassenbuchDiskret on its entries grid in a shown form, its VAT and sum columns and boxes as it sets them up,
        /// with its handlers of the grid's cell validation; the lines' amounts calculated.</summary>
        public static object Book(DataTable Entries, System.Windows.Forms.Form Form, out OKGrid Grid)
        {
            // A default value covers only rows added later, so the existing rows are set to 19 %
            // below.
            Entries.Columns.Add("_vwprc_MWSt", typeof(double)).DefaultValue = 0.19;
            foreach (DataRow r in Entries.Rows) r["_vwprc_MWSt"] = 0.19;
            var book = new DataTable("TKassenBuch");
            book.PrimaryKey = new[] { book.Columns.Add("KassenBuchID", typeof(int)) };
            book.Rows.Add(1);
            // Entries joins this set, so it must not already belong to another one.
            var ds = new DataSet { Tables = { book, Entries } };
            object w = Window(Entries);
            Grid = (OKGrid)Field(w, "DGVPositionen");
            Grid.Dock = System.Windows.Forms.DockStyle.Fill;
            Form.Controls.Add(Grid);
            // Shown before the columns and binding below, so the grid has a handle when it
            // rebinds.
            Form.Show();
            Set(w, "WorkingDataSet", ds);
            Set(w, "ColMWSt", Entries.Columns["_vwprc_MWSt"]);
            // The VAT result columns are added to the table and given to the window as its column
            // fields.
            Set(w, "ColMWStEin", Entries.Columns.Add("_vcy_MWSt Einnahme", typeof(decimal)));
            Set(w, "ColMWStAus", Entries.Columns.Add("_vcy_MWSt Ausgabe", typeof(decimal)));
            Entries.Columns.Add("_vcy_Bestandsänderung", typeof(decimal));
            Entries.Columns.Add("_vcy_aktueller Bestand", typeof(decimal));
            // Rebound through the set and its member name, now with the added columns.
            Grid.DataSource = new OKBindingSource { DataSource = ds, DataMember = Entries.TableName };
            foreach (string box in new[] { "BestandVormonat", "AktuellerBestand", "SummeEinnahmen", "SummeAusgaben", "SummeMWStEinnahmen", "SummeMWStAusgaben" })
                Set(w, box, new OKFormatBox { ValueText = 0m });
            var groups = new DataTable("MWST Summen");
            groups.Columns.Add("MWStGroupsID", typeof(int)).AutoIncrement = true;
            groups.Columns.Add("KassenBuchID", typeof(int));
            groups.Columns.Add("MWSt", typeof(decimal));
            // Each subtotal column is created in the VAT groups table and stored in the window
            // field named after it.
            foreach (string c in new[] { "TeilSumEinnahme", "TeilSumMWStEinnahme", "TeilSumAusgabe", "TeilSumMWStAusgabe" })
                Set(w, "TMWSt_Col_" + c, groups.Columns.Add(c, typeof(decimal)));
            Set(w, "TMWStGroups", groups);
            // Only these two handlers are wired; the window's other grid events stay unhandled.
            Grid.CellValidating += (s, e) => Call(w, "DGVPositionen_CellValidating", s, e);
            Grid.CellValidated += (s, e) => Call(w, "DGVPositionen_CellValidated", s, e);
            // Lets the rebinding finish before the first calculation.
            System.Windows.Forms.Application.DoEvents();
            // Runs once before any edit, so the sums start from all lines' amounts.
            Call(w, "Calculate", -1);
            return w;
        }

        public static object[] Check(DateTime Bis, params object[][] Rows)
        {
            // Report date, a 0, and two by-ref slots; Invoke writes the message into the fourth
            // slot.
            object[] args = { Bis, 0, null, null };
            object w = Window(Entries(Rows));
            object ok;
            try { ok = w.GetType().GetMethod("AreKassenbuchEntriesCorrectUntil", Any).Invoke(w, args); }
            catch (TargetInvocationException x) { throw x.InnerException; }
            // Returns the method's result and its message.
            return new[] { ok, args[3] };
        }

        /// <summary>MahnHelper.PrepareNew on an invoice (Frist 30 days from today's invoice date) with the
        /// reminder settings 1 (7 days, no surcharge) and 2 (14 days from the invoice due date, 5.00).</summary>
        public static DataRow Mahnung(DateTime? ZahlbarBis, decimal Betrag, decimal? Gezahlt, int Detail, out Dictionary<string, object> Print, DataSet Settings = null, bool Prepared = true)
        {
            var set = new DataSet();
            DataTable vorgang = set.Tables.Add("TVorgang");
            // The invoice is VorgangID 7 with a Frist of 30 days and own person 1, dated today.
            foreach (string c in new[] { "VorgangID", "Frist", "PersonID_Eigen" })
                vorgang.Columns.Add(c, typeof(int));
            vorgang.Columns.Add("Datum", typeof(DateTime));
            vorgang.Columns.Add("_vdt_zahlbar bis", typeof(DateTime));
            vorgang.Columns.Add("BetragZahlung", typeof(decimal));
            vorgang.Columns.Add("BetragGezahlt", typeof(decimal));
            vorgang.Rows.Add(7, 30, 1, DateTime.Today, (object)ZahlbarBis ?? DBNull.Value, Betrag, (object)Gezahlt ?? DBNull.Value);
            // The dunning table starts empty; PrepareNew adds the row that is returned.
            DataTable mahnung = set.Tables.Add("TVorgangMahnung");
            foreach (string c in new[] { "VorgangMahnungID", "VorgangID", "VorgangMahnungDetail_FixedChoiceID", "VorgangMahnungStufe_FixedChoiceID", "PersonEigenHistorieID" })
                mahnung.Columns.Add(c, typeof(int));
            mahnung.Columns.Add("Datum", typeof(DateTime));
            mahnung.Columns.Add("Fällig", typeof(DateTime));
            mahnung.Columns.Add("Betrag Zahlung", typeof(decimal));
            mahnung.Columns.Add("Betrag gezahlt", typeof(decimal));
            mahnung.Columns.Add("Aufschlag", typeof(decimal));

            // Given settings are used as loaded; otherwise a settings table with two rows is
            // built.
            DataSet settings = Settings ?? new DataSet();
            DataTable details = Settings != null ? settings.Tables["TVorgangMahnungDetail_FixedChoice"] : settings.Tables.Add("TVorgangMahnungDetail_FixedChoice");
            if (Settings == null)
            {
                foreach (string c in new[] { "VorgangMahnungDetail_FixedChoiceID", "Frist", "VorgangMahnungVorgehen_FixedChoiceID" })
                    details.Columns.Add(c, typeof(int));
                details.Columns.Add("Aufschlag", typeof(decimal));
                details.Columns.Add("TextOben", typeof(string));
                details.Columns.Add("TextUnten", typeof(string));
                // Keyed by detail ID.
                details.PrimaryKey = new[] { details.Columns[0] };
                details.Rows.Add(1, 7, 1, DBNull.Value, "Erinnerung", "");
                details.Rows.Add(2, 14, 1, 5m, "Bitte zahlen", "Danke");
            }

            // The helper works on the set with the invoice and on a binding source over the
            // settings.
            object helper = Activator.CreateInstance(T("MahnHelper"), Any, null, new object[] { set, new OKBindingSource(details, null), null }, null);
            // Detail 1 prepares a payment reminder, and any other detail a first dunning; the
            // return value must match Prepared.
            Assert.Equal(Prepared, Call(helper, "PrepareNew", 7, Detail == 1 ? TVorgangMahnungStufe_FixedChoice.ID.Zahlungserinnerung : TVorgangMahnungStufe_FixedChoice.ID.ErsteMahnung));
            // The values handed to the print are read from the helper's public field.
            Print = (Dictionary<string, object>)helper.GetType().GetField("extraPrintSettings").GetValue(helper);
            // The first dunning row, which PrepareNew leaves in the table.
            return mahnung.Rows[0];
        }

        /// <summary>Zaehlprotokoll.cmdPrint_Execute with the given difference between count and cash book (a
        /// line with income and expense in the book, its Owner): the caption and text of the message it shows.</summary>
        public static string[] PrintCountProtocol(decimal Difference)
        {
            // Uninitialized like the windows above; only the fields the print reads are set.
            object w = FormatterServices.GetUninitializedObject(T("Zaehlprotokoll"));
            GC.SuppressFinalize(w);
            Set(w, "fbKassendifferenz", new OKFormatBox { ValueText = Difference });
            Set(w, "OKNavigatorContent", new OKNavigator());
            // The count date, which is also the date up to which the book's entries are checked.
            Set(w, "InitDatum", new DateTime(2026, 3, 31));
            // The owner is a book window whose only line has income 10 and expense 4.
            typeof(System.Windows.Forms.Form).GetField("owner", Any).SetValue(w, Window(Entries(Entry(1, "1", 10m, 4m))));
            string[] shown = null;
            // the user reads the message and confirms it
            var user = new System.Windows.Forms.Timer { Interval = 200 };
            user.Tick += (s, e) =>
            {
                foreach (System.Windows.Forms.Form f in System.Windows.Forms.Application.OpenForms)
                    if (f.GetType().Name == "MessageBoxForm")
                    {
                        // The text is read from the message box's private field.
                        shown = new[] { f.Text, (string)f.GetType().GetField("msgbox_text", Any).GetValue(f) };
                        f.DialogResult = System.Windows.Forms.DialogResult.OK;
                        break;
                    }
            };
            user.Start();
            // Runs the print's handler as the button would; the timer disposes even if it throws.
            try { Part006.OwnDomainHost.Bounded("the count protocol's print and its message", () => Call(w, "cmdPrint_Execute", null, EventArgs.Empty)); }
            finally { user.Dispose(); }
            // Null if no message box appeared.
            return shown;
        }

        /// <summary>KassenBuchHelpers.GetKassenbuchInfo for the normal cash book of person 2: { found, row }.</summary>
        public static object[] KassenbuchInfo(DataBaseManager Manager, int MonthFromNow)
        {
            // Slot 0 is a by-ref result that Invoke fills with the row found.
            object[] args = { null, 1, Manager, MonthFromNow, 2 };
            object helper = Activator.CreateInstance(T("KassenBuchHelpers"));
            // The method's result, then the row written into slot 0.
            return new[] { Call(helper, "GetKassenbuchInfo", args), args[0] };
        }

        /// <summary>KassenBuchSperrHelper for the normal book of person 1 on a day: whether a day of its month is locked.</summary>
        public static Func<int, bool> SperrHelper(DataBaseManager Manager, DateTime Day)
        {
            Type t = T("KassenBuchSperrHelper");
            // The helper's static state is initialized with the manager before any instance is
            // built.
            Call(t, "Initialize", Manager);
            // Built for the day, person 1 and the normal book type.
            object h = t.GetConstructor(Any, null, new[] { typeof(DateTime), typeof(int), typeof(TKassenBuchTyp_FixedChoice.ID) }, null)
                .Invoke(new object[] { Day, 1, TKassenBuchTyp_FixedChoice.ID.Normal });
            DateTime month = new DateTime(Day.Year, Day.Month, 1);
            // Day d of the month: 1 gives the first day and 6 the sixth.
            return d => (bool)Call(h, "IsGesperrt", month.AddDays(d - 1));
        }
    }
}
