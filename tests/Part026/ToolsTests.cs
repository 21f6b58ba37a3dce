/*
 * Tests helpers of the program's tools against a shared test database and temporary folders. The
 * filter window is built on a three-row table and driven through its private handlers, and
 * database searches are run through DataBaseSearch and the Suche window. Suche receives settings
 * packed to bytes, and its search sessions come from definition files copied below the
 * installation path. Further tests cover the mask search setup, the spelling service with
 * dictionaries from the operating system, and the window history file together with its lock file.
 * Each test runs under German culture in its own temporary folder; Dispose restores the culture
 * and removes the folder.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using IxvoTia.OfficeKit.Data;
using IxvoTia.OfficeKit.Data.Conditions;
using IxvoTia.OfficeKit.Data.Conditions.Objects;
using IxvoTia.OfficeKit.Data.Conditions.Sorting;
using IxvoTia.OfficeKit.DataBase;
using IxvoTia.OfficeKit.DataBase.DataTableTyping;
using IxvoTia.OfficeKit.Helpers;
using IxvoTia.OfficeKit.Memento;
using IxvoTia.OfficeKit.Plugin;
using IxvoTia.OfficeKit.Plugin.Communication;
using IxvoTia.OfficeKit.Shared;
using IxvoTia.Tests.Part005;
using IxvoTia.Wo5.GUIBase.WindowHistory_Interfaces;
using IxvoTia.Wo5.GUITools;
using IxvoTia.Wo5.GUITools.Controls.OKRichTextEditor;
using IxvoTia.Wo5.Tools;
using Xunit;

namespace IxvoTia.Tests.Part026
{
    /// <summary>
    /// Part 026: the filter window's date presets, a database search as the search window runs it,
    /// spelling with the Debian dictionaries, and the window history file with its lock.
    /// </summary>
    [Collection("Wo5 database")]     // one database user at a time: the data-access statics are per process
    public class ToolsTests : IClassFixture<Wo5Database>, IDisposable
    {
        /// <summary>
        /// Lets reflection reach private instance members of the windows and services.
        /// </summary>
        const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;
        /// <summary>
        /// The database fixture is created once for the class and shared by all of its tests.
        /// </summary>
        readonly Wo5Database Db;
        /// <summary>
        /// Field initialisers run before the constructor body, so this records the culture before
        /// the German one is set.
        /// </summary>
        readonly CultureInfo Before = Thread.CurrentThread.CurrentCulture;
        /// <summary>
        /// xUnit creates a new instance for each test, so every test gets its own folder; the N
        /// format yields 32 hex digits with no hyphens.
        /// </summary>
        readonly string Dir = Path.Combine(Path.GetTempPath(), "ixvotia_t26_" + Guid.NewGuid().ToString("N"));

        public ToolsTests(Wo5Database Db)
        {
            this.Db = Db;
            // Culture-dependent formatting and parsing in the tested code run under German rules,
            // such as the decimal comma.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            Directory.CreateDirectory(Dir);
        }

        public void Dispose()
        {
            Thread.CurrentThread.CurrentCulture = Before;
            // A file still held open leaves the folder behind instead of failing the test.
            try { Directory.Delete(Dir, true); } catch (IOException) { }
        }

        /// <summary>Clicks a preset button of the filter window's date page; gives the interval it sets.</summary>
        static DateTime[] Preset(Filter Window, string Button)
        {
            // The button only carries a name; it is never shown, and CreateDateTimeIntervall is
            // called with it as the sender.
            var button = new OKButton { Name = Button };
            typeof(Filter).GetMethod("CreateDateTimeIntervall", Any).Invoke(Window, new object[] { button, EventArgs.Empty });
            // The interval is read back from the two private date boxes, whose Date values are
            // cast to DateTime.
            return new[] { (DateTime)((OKDateBox)typeof(Filter).GetField("DateSelectorFirst", Any).GetValue(Window)).Date,
                           (DateTime)((OKDateBox)typeof(Filter).GetField("DateSelectorLast", Any).GetValue(Window)).Date };
        }

        /// <summary>A list of three persons and the filter window on it, joined as 018's list windows join them.</summary>
        static Filter OpenFilter(out DataTable List)
        {
            var data = new DataSet();
            // The table name TPerson matches the name passed to Filter below.
            List = data.Tables.Add("TPerson");
            List.Columns.Add("PersonID", typeof(int));
            List.Columns.Add("Ort", typeof(string));
            List.Columns.Add("Datum", typeof(DateTime));
            List.Rows.Add(1, "Berlin", DateTime.Today);
            List.Rows.Add(2, "Hamburg", DateTime.Today);
            List.Rows.Add(3, "Berlin", DateTime.Today);
            // The filter service records its result in the boolean column _FilterService of the
            // list.
            var service = new FilterService_DataTable(List, "_FilterService");
            // The callback applies the filter named in each message the window sends, so executing
            // a criterion marks the list rows.
            return new Filter(service, data, "TPerson", new CallbackMessages(service, (sender, name) => service.ApplyFilter(name)));
        }

        [Fact]
        public void DatePresetsCoverWholeQuartersAndYearsAcrossTheYearEnd()
        {
            DataTable list;
            using (Filter window = OpenFilter(out list))
            {
                DateTime today = DateTime.Today;
                // The quarter start is the month (m−1)/3×3+1 with integer division. For May:
                // (5−1)/3 = 1, so the quarter starts April 1 and ends three months later less a
                // day, June 30.
                var quarter = new DateTime(today.Year, (today.Month - 1) / 3 * 3 + 1, 1);
                // Likewise, in May the last quarter runs from January 1 to March 31.
                Assert.Equal(new[] { quarter, quarter.AddMonths(3).AddDays(-1) }, Preset(window, "DatumPreAktQuartal"));
                // in the first quarter the last one is October to December of the year before
                Assert.Equal(new[] { quarter.AddMonths(-3), quarter.AddDays(-1) }, Preset(window, "DatumPreLastQuartal"));
                Assert.Equal(new[] { new DateTime(today.Year, 1, 1), new DateTime(today.Year, 12, 31) }, Preset(window, "DatumPreAktYear"));
                Assert.Equal(new[] { new DateTime(today.Year - 1, 1, 1), new DateTime(today.Year - 1, 12, 31) }, Preset(window, "DatumPreLastYear"));
                var month = new DateTime(today.Year, today.Month, 1);
                // The last month is the first of the month before up to the day before this
                // month's first. In January this gives December 1 to December 31 of the year
                // before.
                Assert.Equal(new[] { month.AddMonths(-1), month.AddDays(-1) }, Preset(window, "DatumPreLastMonth"));
                // The current month ends today, not at the end of the month.
                Assert.Equal(new[] { month, today }, Preset(window, "DatumPreAktMonth"));
            }
        }

        [Fact]
        public void FilterWindowMarksTheListRowsOfItsCriterion()
        {
            DataTable list;
            using (Filter window = OpenFilter(out list))
            {
                // the window opens on its extended page with the empty criteria rows to fill in
                var session = (FilterSession)typeof(Filter).GetField("FilterEditorSession", Any).GetValue(window);
                // The five criteria rows are empty; only the first is filled in.
                Assert.Equal(5, session.FilterParts.Count);
                FilterPart part = session.FilterParts[0];
                // The row of the field list whose display text is Ort holds the condition object
                // of that column in DBF.
                part.FilterField = (SqlConditionObject)session.FilterFields.Select("[Disp] = 'Ort'")[0]["DBF"];
                part.Operation = typeof(IxvoTia.OfficeKit.Data.Conditions.Compare.EQUAL<>);
                part.Value = "Berlin";
                // Executing the criterion makes the window send its message, which the callback
                // turns into ApplyFilter.
                typeof(Filter).GetMethod("CmdExecute_Execute", Any).Invoke(window, new object[] { null, EventArgs.Empty });
                var shown = new List<int>();
                // The filter is the boolean column itself, so only rows marked true are selected,
                // sorted by PersonID; the Berlin rows 1 and 3 are expected.
                foreach (DataRow r in list.Select("[_FilterService]", "PersonID"))
                    shown.Add((int)r["PersonID"]);
                Assert.Equal(new[] { 1, 3 }, shown);
            }
        }

        [Fact]
        public void TheEmptyEntryOfTheFieldListLeavesACriterionRowWithoutAField()
        {
            DataTable list;
            // Any modal message box that opens is closed by the timer and its caption kept in box,
            // so a failing edit cannot block the test; box stays null if no box appeared.
            using (Filter window = OpenFilter(out list))
            using (var answer = new System.Windows.Forms.Timer { Interval = 200 })
            {
                var session = (FilterSession)typeof(Filter).GetField("FilterEditorSession", Any).GetValue(window);
                var grid = (DataGridView)typeof(Filter).GetField("OkDGVExtended", Any).GetValue(window);
                string box = null;
                // The list of open forms is copied first, because closing a form changes
                // Application.OpenForms.
                answer.Tick += (s, e) => { foreach (Form f in new List<Form>(System.Linq.Enumerable.Cast<Form>(Application.OpenForms))) if (f.Modal) { box = f.Text; f.Close(); } };
                answer.Start();
                window.Show();
                Application.DoEvents();
                // a click on the empty "Feld" cell of the first row, then Down: the list's first entry is the empty one
                grid.CurrentCell = grid[0, 0];
                // BeginEdit returns true only when the Feld cell has really entered edit mode, so
                // EditingControl below is its combo box.
                Assert.True(grid.BeginEdit(false));
                var combo = (ComboBox)grid.EditingControl;
                Assert.Equal(string.Empty, combo.GetItemText(combo.Items[0]));
                combo.SelectedIndex = 0;
                // Marking the cell dirty commits the chosen entry; moving to the next cell then
                // ends the edit the way a user would.
                grid.NotifyCurrentCellDirty(true);
                grid.CurrentCell = grid[0, 1];
                Application.DoEvents();
                Assert.Null(box);
                // The empty entry leaves the criterion with no field and raises no message.
                Assert.Null(session.FilterParts[0].FilterField);
            }
        }

        [Fact]
        public void DataBaseSearchFindsSeededRowsAndHandsTheChosenOneBack()
        {
            // Both arguments of the log-on are the test database's connection.
            LogOn.As(Db.Connection, Db.Connection);
            var manager = new DataBaseManager(Db.Connection);
            // The four rows get IDs above 9800, so they can be told apart from any rows already in
            // the table.
            foreach (var row in new object[][] { new object[] { 9801, "Testbar" }, new object[] { 9802, "Testbarscheck" }, new object[] { 9803, "50% Testanzahlung" }, new object[] { 9804, "Testlastschrift" } })
                manager.ExecuteQuery("INSERT INTO TVorgangZahlungsArt_FixedChoice (VorgangZahlungsArt_FixedChoiceID, Bezeichnung) VALUES (?, ?)", "test", null, row);

            // the search definition: a memento file below the install folder, as the grid URIs name it
            string folder = Path.Combine(OfficeKitHelpers.GetInstallationBasePath(), "Part026Cfg");
            // The definition type is nested, non-public, two levels inside DataBaseManagerBase; it
            // is created through its non-public constructor.
            Type setupType = typeof(DataBaseManagerBase).GetNestedType("DataSetFactoryBase", BindingFlags.NonPublic).GetNestedType("DataSetFactorySetup", BindingFlags.NonPublic);
            Memento setup = (Memento)Activator.CreateInstance(setupType, true);
            // A single table definition whose query names the Bezeichnung column as the search
            // bar's result column, built by the static field below Search.
            setupType.GetField("DataSetDefinition", Any).SetValue(setup, new[] { new DataBaseManagerBase.TableDefinition("TVorgangZahlungsArt_FixedChoice", null,
                "SELECT [TVorgangZahlungsArt_FixedChoice].[VorgangZahlungsArt_FixedChoiceID],[TVorgangZahlungsArt_FixedChoice].[Bezeichnung] AS [" + Bezeichnung + "] FROM [TVorgangZahlungsArt_FixedChoice]", null, 0) });
            using (var form = new Form())
                try
                {
                    setup.SerializeToDisk(Path.Combine(folder, "KIT.Test.Zahlungsart.grid"));
                    var session = DbManager.CreateSearchSession(manager, "grid://localhost/Part026Cfg/KIT.Test.Zahlungsart", SORT.Empty);

                    // joined as the search window (Suche) joins its search bar and DataBaseSearch
                    var bar = new OKSearchBar();
                    form.Controls.Add(bar);
                    ISearchFilter barSession = null;
                    // DataBaseSearch calls this with each result set. On the first call the bar
                    // creates its session, and later calls re-initialise that same session. The
                    // three out values name the columns of the returned searchable-column table.
                    var search = new DataBaseSearch(session, (DataSet ds, out string disp, out string name, out string type) =>
                    {
                        if (barSession == null) barSession = bar.Init(OKSearchBar.Mode.DataColumnExpression, ds.Tables[0], "_Search");
                        else barSession.Init(OKSearchBar.Mode.DataColumnExpression, ds.Tables[0], "_Search");
                        disp = "Disp"; name = "Nam"; type = "Tp";
                        return barSession.SearchableColumnSource;
                    });
                    // Loads every row; the four seeded rows are among them.
                    search.InitializeGetAll();
                    Assert.Equal(4, search.SearchResultDisplay.Select("VorgangZahlungsArt_FixedChoiceID > 9800").Length);

                    // The bar is marked connected and searches the Bezeichnung column before any
                    // search text is set.
                    bar.Connected = true;
                    barSession.ComboboxSearchColumn = "Bezeichnung";
                    // The search ignores case and matches from the start of the value: "testbar"
                    // finds both values that begin with it.
                    Assert.Equal(new[] { "Testbar", "Testbarscheck" }, Search(search, barSession, "testbar"));
                    // A '|' separates alternatives; "Testl" and "50" each match the start of one
                    // value.
                    Assert.Equal(new[] { "50% Testanzahlung", "Testlastschrift" }, Search(search, barSession, "Testl|50"));
                    Assert.Empty(Search(search, barSession, "scheck"));          // the text starts the value
                    // A leading '*' lets the text match anywhere in the value.
                    Assert.Equal(new[] { "Testbarscheck" }, Search(search, barSession, "*scheck"));

                    Search(search, barSession, "Testbarsch");
                    // The result narrowed to Testbarscheck; its first displayed row is turned into
                    // a set with only that record's row.
                    DataSet chosen = search.GetMinimizedDataSetForRow(search.SearchResultDisplay.Rows[0]);
                    Assert.Equal(9802, Convert.ToInt32(chosen.Tables[0].Rows[0][0]));
                    Assert.Single(chosen.Tables[0].Rows);
                    // A row from outside SearchResultDisplay, here the minimised set's own row, is
                    // refused with ArgumentException.
                    Assert.Throws<ArgumentException>(() => search.GetMinimizedDataSetForRow(chosen.Tables[0].Rows[0]));
                }
                finally
                {
                    // Removes the definition file with its folder, also when an assertion fails.
                    Directory.Delete(folder, true);
                }
        }

        [Fact]
        public void PostcodeLookupOffersTheStoredAddressesAndHandsTheChosenOneBack()
        {
            LogOn.As(Db.Connection, Db.Connection);
            var manager = new DataBaseManager(Db.Connection);
            // One stored address, whose PLZ, Ort and street the look-up has to hand back.
            manager.ExecuteQuery("INSERT INTO TPerson (PersonTyp_FixedChoiceID, NachName, Strasse, PLZ, Ort, Geloescht) VALUES (?, ?, ?, ?, ?, ?)", "test", null, 1, "Muster", "Hauptstr. 1", "10115", "Berlin", false);
            // 019's PLZ drop-down (OKMaskSearch: Lookup_PLZ_Definition, DataSetKey PLZ) with its shipped definition
            string to = Path.Combine(OfficeKitHelpers.GetInstallationBasePath(), "Plugins", "KIT_Shared");
            Directory.CreateDirectory(to);
            File.Copy(Path.Combine(Wo5Database.InstallDir, "Plugins", "KIT_Shared", "KIT.LookupSession.PLZ.grid"), Path.Combine(to, "KIT.LookupSession.PLZ.grid"), true);
            using (var form = new Form())
            {
                // joined as the search window (Suche) joins its search bar and DataBaseSearch
                var bar = new OKSearchBar();
                form.Controls.Add(bar);
                ISearchFilter barSession = null;
                var search = new DataBaseSearch(DbManager.CreateSearchSession(manager, "grid://localhost/Plugins/KIT_Shared/KIT.LookupSession.PLZ", SORT.Empty), (DataSet ds, out string disp, out string name, out string type) =>
                {
                    if (barSession == null) barSession = bar.Init(OKSearchBar.Mode.DataColumnExpression, ds.Tables[0], "_Search");
                    else barSession.Init(OKSearchBar.Mode.DataColumnExpression, ds.Tables[0], "_Search");
                    // Column names of the searchable-column table the bar returns, as in the
                    // search test above.
                    disp = "Disp"; name = "Nam"; type = "Tp";
                    return barSession.SearchableColumnSource;
                });
                search.InitializeGetAll();
                // The DataTable expression LIKE '101*' picks the first row whose PLZ starts with
                // 101, the stored 10115.
                DataRow found = search.SearchResultDisplay.Select("[_v_fs_PLZ] LIKE '101*'")[0];

                // OK in the drop-down: the chosen address goes back to the mask (the look-up has no key column of its own)
                DataSet chosen = search.GetMinimizedDataSetForRow(found);
                // The three values must come back in the minimised set even though the look-up has
                // no key column of its own.
                Assert.Equal("10115 Berlin Hauptstr. 1", string.Join(" ", chosen.Tables[0].Rows[0]["_v_fs_PLZ"], chosen.Tables[0].Rows[0]["_v_fs_Ort"], chosen.Tables[0].Rows[0]["_v_fs_Strasse"]));
            }
        }

        /// <summary>019's mask search as its PLZ drop-down and fast searches set it up (no window is needed for that).</summary>
        static OKMaskSearch Mask(DbManager.ISession PostcodeSession)
        {
            // GetUninitializedObject runs no constructor, so no control or handle is created; the
            // handler invoked later can use only the two fields set here.
            var mask = (OKMaskSearch)System.Runtime.Serialization.FormatterServices.GetUninitializedObject(typeof(OKMaskSearch));
            var definition = new OKDataBaseSearchDefinition_Lookup();
            // The look-up definition gets the postcode session through its private field, the
            // session the handler prepares.
            typeof(OKDataBaseSearchDefinition_Lookup).GetField("_SearchSession", Any).SetValue(definition, PostcodeSession);
            var lookup = new OKDataBaseSearch();
            var trigger = new OKDataBaseSearch.SearchTrigger_Command();
            // The trigger is added to a search object before being stored in the mask, as the
            // drop-down's wiring has it.
            lookup.Trigger.Add(trigger);
            typeof(OKMaskSearch).GetField("Lookup_PLZ_Definition", Any).SetValue(mask, definition);
            typeof(OKMaskSearch).GetField("Lookup_PLZ_searchTrigger", Any).SetValue(mask, trigger);
            return mask;
        }

        [Fact]
        public void PostcodeDropDownOffersTheStoredAddressesOfTheTypedPostcodeEachOnce()
        {
            LogOn.As(Db.Connection, Db.Connection);
            var manager = new DataBaseManager(Db.Connection);
            foreach (string name in new[] { "Huber", "Huber GmbH" })
                manager.ExecuteQuery("INSERT INTO TPerson (PersonTyp_FixedChoiceID, NachName, Strasse, PLZ, Ort, Geloescht) VALUES (?, ?, ?, ?, ?, ?)", "test", null, 1, name, "Marienplatz 1", "80331", "München", false);
            // Maier has a PLZ starting with 80999, so typing 803 must not offer that address.
            manager.ExecuteQuery("INSERT INTO TPerson (PersonTyp_FixedChoiceID, NachName, Strasse, PLZ, Ort, Geloescht) VALUES (?, ?, ?, ?, ?, ?)", "test", null, 1, "Maier", "Bahnweg 3", "80999", "München", false);
            string to = Path.Combine(OfficeKitHelpers.GetInstallationBasePath(), "Plugins", "KIT_Shared");
            Directory.CreateDirectory(to);
            File.Copy(Path.Combine(Wo5Database.InstallDir, "Plugins", "KIT_Shared", "KIT.LookupSession.PLZ.grid"), Path.Combine(to, "KIT.LookupSession.PLZ.grid"), true);
            DbManager.ISession session = DbManager.CreateSearchSession(manager, "grid://localhost/Plugins/KIT_Shared/KIT.LookupSession.PLZ", SORT.Empty);
            // "803" typed into PLZ: the mask sets its search up before the call, the drop-down search window opens with the text
            typeof(OKMaskSearch).GetMethod("Lookup_PLZ_searchTrigger_BeforeSearchCall", Any).Invoke(Mask(session), new object[] { null, new System.ComponentModel.CancelEventArgs() });
            // The window is given the prepared session, the typed text 803 on column PLZ, and
            // bounds that put it in drop-down mode.
            var settings = new DataBaseSearch.SearchSettings { SearchSession = session, InitialSearchtext = "803", SelectedColumn = "PLZ", PrimaryKey = -1,
                                                               Bounds_DropDownMode = new System.Drawing.Rectangle(10, 10, 60, 20) };
            // PackSettings is private and static; the window is constructed from the packed bytes,
            // as it is when opened from a mask.
            byte[] packed = (byte[])typeof(DataBaseSearch).GetMethod("PackSettings", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { settings });
            using (var answers = new CallbackMessages<byte[]>(this, (sender, answer) => { }))
            using (var window = new Suche(packed, answers))
            {
                var offered = new List<string>();
                // The offered rows are read from the window's binding source, each as PLZ, Ort and
                // street.
                foreach (object row in (BindingSource)typeof(Suche).GetField("SearchBindingSource", Any).GetValue(window))
                    offered.Add(string.Join(" ", ((DataRowView)row)["_v_fs_PLZ"], ((DataRowView)row)["_v_fs_Ort"], ((DataRowView)row)["_v_fs_Strasse"]));
                // The two Huber rows share PLZ, Ort and street, so the address is offered once;
                // 80999 is left out.
                Assert.Equal(new[] { "80331 München Marienplatz 1" }, offered);
            }
        }

        [Fact]
        public void TheDropDownsNewEntryPressedWithTheMouseAsksOnceForANewRecord()
        {
            // "D" typed into a new customer's Titel, "Neuer Titel..." under the drop-down pressed and released with the mouse
            LogOn.As(Db.Connection, Db.Connection);
            var manager = new DataBaseManager(Db.Connection);
            string to = Path.Combine(OfficeKitHelpers.GetInstallationBasePath(), "Plugins", "KIT_Shared");
            Directory.CreateDirectory(to);
            File.Copy(Path.Combine(Wo5Database.InstallDir, "Plugins", "KIT_Shared", "KIT.LookupSession.Titel.grid"), Path.Combine(to, "KIT.LookupSession.Titel.grid"), true);
            var settings = new DataBaseSearch.SearchSettings { SearchSession = DbManager.CreateSearchSession(manager, "grid://localhost/Plugins/KIT_Shared/KIT.LookupSession.Titel", SORT.Empty),
                InitialSearchtext = "D", PrimaryKey = -1, DropDown_NewButtonText = "Neuer Titel...", Bounds_DropDownMode = new System.Drawing.Rectangle(10, 10, 180, 20),
                MaxSize_DropDownMode = new System.Drawing.Size(180, 0) };     // as wide as the box (OKMaskSearch before the call)
            byte[] packed = (byte[])typeof(DataBaseSearch).GetMethod("PackSettings", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { settings });
            // Collects the action of every answer the window sends, unpacked as the mask would
            // read it.
            var asked = new List<DataBaseSearch.RequestedAction>();
            var errors = new List<Exception>();
            // Collects exceptions raised on the UI thread, which the window's message handling
            // would not pass up to the test.
            ThreadExceptionEventHandler failed = (sender, e) => errors.Add(e.Exception);
            // the X driver's record of the pressed button, and the press and release as it hands them to the button
            FieldInfo pressed = typeof(Control).Assembly.GetType("System.Windows.Forms.XplatUIX11").GetField("MouseState", BindingFlags.NonPublic | BindingFlags.Static);
            // The internal four-argument PostMessage of System.Windows.Forms queues a message to a
            // handle as the driver does for real input.
            MethodInfo post = typeof(Control).Assembly.GetType("System.Windows.Forms.XplatUI").GetMethods(BindingFlags.Static | BindingFlags.NonPublic).First(m => m.Name == "PostMessage" && m.GetParameters().Length == 4);
            using (var answers = new CallbackMessages<byte[]>(this, (sender, answer) => asked.Add(DataBaseSearch.UnpackResult(answer).Action)))
            using (var remote = new CallbackMessages<ICallbackMessages<byte[]>>(this, (sender, control) => { }))
            using (var focus = new CallbackMessages<Keys>(this, (sender, key) => { }))
            using (var handle = new CallbackMessages<IntPtr>(this, (sender, hwnd) => { }))
            using (var window = new Suche(packed, answers, remote, focus, handle))
            {
                // The handler is registered only for the clicks and removed in the finally below.
                Application.ThreadException += failed;
                try
                {
                    window.Show();
                    Application.DoEvents();
                    var button = (Control)typeof(Suche).GetField("CheckButtonNew", Any).GetValue(window);
                    // Reading Handle creates the button's native handle, which the posted messages
                    // are addressed to.
                    IntPtr hwnd = button.Handle;
                    // The first message is handled as the press: the driver's button state is set
                    // to Left and wParam to 1. The second is the release, with no button and
                    // wParam 0.
                    foreach (int message in new[] { 0x201, 0x202 })
                    {
                        pressed.SetValue(null, message == 0x201 ? MouseButtons.Left : MouseButtons.None);
                        // The message number is converted to the enum type of PostMessage's second
                        // parameter. The lParam holds 5 in both its high and low 16 bits, that is
                        // 5 << 16 | 5 = 327685, a point just inside the button.
                        post.Invoke(null, new object[] { hwnd, Enum.ToObject(post.GetParameters()[1].ParameterType, message), (IntPtr)(message == 0x201 ? 1 : 0), (IntPtr)(5 << 16 | 5) });
                        // Pumps messages 20 times, 10 ms apart, so each posted message is handled
                        // before the next is sent.
                        Part006.OwnDomainHost.Bounded("the press and release of " + button.Text, () => { for (int i = 0; i < 20; i++) { Application.DoEvents(); Thread.Sleep(10); } }, 1);
                    }
                }
                finally
                {
                    // Resets the driver's static button state in the finally, so later tests do
                    // not see a button held down.
                    pressed.SetValue(null, MouseButtons.None);
                    Application.ThreadException -= failed;
                }
                // The window has closed itself after sending its answer.
                Assert.True(window.IsDisposed);
            }
            Assert.Empty(errors);
            // Exactly one answer with the action New proves the press and release asked only once.
            Assert.Equal(new[] { DataBaseSearch.RequestedAction.New }, asked.ToArray());
        }

        [Fact]
        public void StandardLetterSearchOpenedOnItsLastLetterShowsAllLetters()
        {
            LogOn.As(Db.Connection, Db.Connection);
            var manager = new DataBaseManager(Db.Connection);
            // Seven letters, so the last one's key differs from the first's and the full set has
            // more than one row.
            for (int i = 1; i <= 7; i++)
                manager.ExecuteQuery("INSERT INTO TKorrespondenzTextVorlagen (KorrespondenzTextVorlagenTyp_FixedChoiceID, Betreff, Geloescht) VALUES (?, ?, ?)", "test", null, 1, "Brief " + i, false);
            string to = Path.Combine(OfficeKitHelpers.GetInstallationBasePath(), "Plugins", "020_IxvoTiaWo5Korrespondenz"), view = "KIT.KorrespondenzDiskret.KorrespondenzTemplateFull.view";
            Directory.CreateDirectory(to);
            File.Copy(Path.Combine(Wo5Database.InstallDir, "Plugins", "020_IxvoTiaWo5Korrespondenz", view), Path.Combine(to, view), true);
            DbManager.ISession session = DbManager.CreateSearchSession(manager, "view://localhost/Plugins/020_IxvoTiaWo5Korrespondenz/KIT.KorrespondenzDiskret.KorrespondenzTemplateFull", SORT.Empty);
            // TRUE_BOOL as the condition returns every row; the last row's first column supplies
            // the key the window opens on.
            DataRowCollection letters = session.GetDataSet(CONST_LITERAL.TRUE_BOOL).Tables[0].Rows;
            // "Standardbrief..." as the letter window opens it after "Neu...": on the new (last) standard letter
            var settings = new DataBaseSearch.SearchSettings { SearchSession = session, SelectedColumn = "Betreff,Schlüsselworte", InitWithFullSet = true,
                SearchBehavior = DataBaseSearch.SearchSettings.Behavior.DefaultReturn, PrimaryKey = (int)letters[letters.Count - 1][0] };
            byte[] packed = (byte[])typeof(DataBaseSearch).GetMethod("PackSettings", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { settings });
            using (var answers = new CallbackMessages<byte[]>(this, (sender, answer) => { }))
            using (var window = new Suche(packed, answers))
            {
                window.Show();
                Application.DoEvents();
                var grid = (DataGridView)typeof(Suche).GetField("SearchDataGridView", Any).GetValue(window);
                // The current row is the last letter, index 6 of 7.
                Assert.Equal(letters.Count - 1, grid.CurrentCellAddress.Y);
                // All seven letters are fully displayed, so opening on one letter does not narrow
                // the list to it.
                Assert.Equal(letters.Count, grid.DisplayedRowCount(false));
                // The window is closed explicitly before the using block disposes it.
                window.Close();
            }
        }

        [Fact]
        public void LetterSearchPreviewShowsTheTextOfTheFoundLetter()
        {
            LogOn.As(Db.Connection, Db.Connection);
            var manager = new DataBaseManager(Db.Connection);
            // One stored letter whose text, Hallo Welt, the preview must show.
            manager.ExecuteQuery("INSERT INTO TKorrespondenz (KorrespondenzTyp_FixedChoiceID, Betreff, [Text], Geloescht) VALUES (?, ?, ?, ?)", "test", null, 1, "Vorschau", "Hallo Welt", false);
            string to = Path.Combine(OfficeKitHelpers.GetInstallationBasePath(), "Plugins", "020_IxvoTiaWo5Korrespondenz"), view = "KIT.KorrespondenzDiskret.KorrespondenzFull.view";
            Directory.CreateDirectory(to);
            File.Copy(Path.Combine(Wo5Database.InstallDir, "Plugins", "020_IxvoTiaWo5Korrespondenz", view), Path.Combine(to, view), true);
            DbManager.ISession session = DbManager.CreateSearchSession(manager, "view://localhost/Plugins/020_IxvoTiaWo5Korrespondenz/KIT.KorrespondenzDiskret.KorrespondenzFull", SORT.Empty);
            DataRowCollection letters = session.GetDataSet(CONST_LITERAL.TRUE_BOOL).Tables[0].Rows;
            // "kompletter" of a new letter: its text view on the column "Text" (the view names it "_i_Text")
            var settings = new DataBaseSearch.SearchSettings { SearchSession = session, SelectedColumn = "Nachname,Betreff", InitWithFullSet = true,
                SearchBehavior = DataBaseSearch.SearchSettings.Behavior.DefaultReturn, PrimaryKey = (int)letters[letters.Count - 1][0],
                ExtraViewControlType = DataBaseSearch.SearchSettings.ExtraView.OKTextBox };
            // The preview is bound to the column Text, which the view exposes under another name.
            settings.ExtraViewSettings.ColumnName = "Text";
            byte[] packed = (byte[])typeof(DataBaseSearch).GetMethod("PackSettings", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { settings });
            using (var answers = new CallbackMessages<byte[]>(this, (sender, answer) => { }))
            using (var window = new Suche(packed, answers))
            {
                window.Show();
                Application.DoEvents();
                // The preview control is read from the window's private field ExtraView and its
                // text box from the TextView.
                object preview = typeof(Suche).GetField("ExtraView", Any).GetValue(window);
                Assert.Equal("Hallo Welt", ((OKTextboxLight)typeof(TextView).GetField("OKTextboxLight1", Any).GetValue(preview)).Text);
                window.Close();
            }
        }

        [Fact]
        public void PersonSearchFindsAPersonWithoutCompanyUnderCompanyOrName()
        {
            LogOn.As(Db.Connection, Db.Connection);
            var manager = new DataBaseManager(Db.Connection);
            // Zander has a company; Zimmer has none and must be found under his name.
            manager.ExecuteQuery("INSERT INTO TPerson (PersonTyp_FixedChoiceID, NachName, Firma, Geloescht) VALUES (?, ?, ?, ?)", "test", null, 1, "Zander", "Zett AG", false);
            manager.ExecuteQuery("INSERT INTO TPerson (PersonTyp_FixedChoiceID, NachName, Geloescht) VALUES (?, ?, ?)", "test", null, 1, "Zimmer", false);
            string to = Path.Combine(OfficeKitHelpers.GetInstallationBasePath(), "Plugins", "KIT_Shared");
            Directory.CreateDirectory(to);
            File.Copy(Path.Combine(Wo5Database.InstallDir, "Plugins", "KIT_Shared", "KIT.GlobalSearch.PersonAll_FastSearch_NachnamePLZ.grid"), Path.Combine(to, "KIT.GlobalSearch.PersonAll_FastSearch_NachnamePLZ.grid"), true);
            DbManager.ISession session = DbManager.CreateSearchSession(manager, "grid://localhost/Plugins/KIT_Shared/KIT.GlobalSearch.PersonAll_FastSearch_NachnamePLZ", SORT.Empty);
            // the mask search's fast searches get the merged company/name columns ("Firma (Nachname),PLZ" in the search window)
            var searches = System.Runtime.Serialization.FormatterServices.GetUninitializedObject(typeof(OKMaskSearch_AllSearch));
            // The method is declared on OKMaskSearchSearches and invoked on an uninitialised
            // OKMaskSearch_AllSearch; it returns true once the session has the merged column.
            Assert.True((bool)typeof(OKMaskSearchSearches).GetMethod("TryNameFirmaOptimizing", Any).Invoke(searches, new object[] { session }));
            DataTable found = session.GetDataSet(CONST_LITERAL.TRUE_BOOL).Tables[0];
            var names = new List<string>();
            // The merged column shows the company where there is one and the name otherwise, so
            // Zander appears as Zett AG and Zimmer under his name.
            foreach (DataRow r in found.Select("[_i_fs_Firma (Nachname)] LIKE 'Z*'", "[_i_fs_Firma (Nachname)]"))
                names.Add((string)r["_i_fs_Firma (Nachname)"]);
            Assert.Equal(new[] { "Zett AG", "Zimmer" }, names);
        }

        /// <summary>
        /// The first fast search of the supplier search must sort by TPerson.Firma, ascending.
        /// </summary>
        [Fact]
        public void ASupplierIsSearchedByCompanyFirst()
        {
            // the supplier search of a mask (incoming invoice, article), which offers no choice of field: its first fast search
            using (var searches = new OKMaskSearch_LieferantSearch(new System.ComponentModel.Container()))
                Assert.Equal("TPerson.Firma,asc", ((OKSearchDataSetDefinition)((System.Collections.IList)typeof(OKMaskSearchSearches).GetProperty("FastSearchDataSets", Any).GetValue(searches))[0]).Sorting[0]);
        }

        [Fact]
        public void SearchWindowsOkReachesTheMaskSearchAsTheChosenRow()
        {
            // the answer the search window packs on OK (Suche.SendResult), unpacked as the mask search reads it
            var chosen = new DataSet();
            // A one-row person set standing for the row chosen in the window.
            chosen.Tables.Add("TPerson").Columns.Add("PersonID", typeof(int));
            chosen.Tables[0].Rows.Add(7);
            var sent = new DataBaseSearch.SearchResultInfos { ResultSet = chosen, Action = DataBaseSearch.RequestedAction.SingleRecordSelect };
            DataBaseSearch.SearchResultInfos back = DataBaseSearch.UnpackResult(DataBaseSearch.PackResult(sent));
            // The action is sent as SingleRecordSelect and read back as ContinueOperation.
            Assert.Equal(DataBaseSearch.RequestedAction.ContinueOperation, back.Action);   // OKMaskSearch copies the person only then
            Assert.Equal(7, back.ResultSet.Tables["TPerson"].Rows[0]["PersonID"]);
        }

        // the result column the search bar offers, named as the program's grid definitions name it
        static readonly string Bezeichnung = new DataColumnParser.DataColumnParseResult("Bezeichnung") { IsSearchBarVisible = true }.DataColumn;

        /// <summary>
        /// Sets the bar's text, turns it into the condition for the search's aliases, and runs the
        /// search with it. The second condition is not used. The values of the Bezeichnung column
        /// are returned, sorted ascending.
        /// </summary>
        static string[] Search(DataBaseSearch Search, ISearchFilter BarSession, string Text)
        {
            SqlConditionObject<bool> found, not;
            BarSession.SearchText = Text;
            BarSession.GetSearchCondition(Search.GetAliasResolve(), out found, out not);
            Search.DoSearch(found);
            var names = new List<string>();
            foreach (DataRow r in Search.SearchResultDisplay.Select(null, Bezeichnung))
                names.Add((string)r[Bezeichnung]);
            return names.ToArray();
        }

        [Fact]
        public void SpellingServiceChecksAndSuggestsWithTheDictionariesOfTheSharedFolder()
        {
            // NHunspellInfo looks in <data folder>/SharedFiles/Spelling; Debian's dictionaries are put there
            string spelling = Path.Combine(Dir, "SharedFiles", "Spelling");
            // The temporary folder plays the data folder, so the dictionaries go into its
            // SharedFiles/Spelling.
            Directory.CreateDirectory(spelling);
            File.Copy("/usr/share/hunspell/de_DE.aff", Path.Combine(spelling, "de_DE.aff"));
            File.Copy("/usr/share/hunspell/de_DE.dic", Path.Combine(spelling, "de_DE.dic"));
            File.Copy("/usr/share/hyphen/hyph_de_DE.dic", Path.Combine(spelling, "hyph_de_DE.dic"));
            // The user dictionary follows hunspell's format: the first line gives the word count,
            // here 1, and the word Ixvotia follows.
            File.WriteAllLines(Path.Combine(spelling, "user.dic"), new[] { "1", "Ixvotia" });
            // The data source lies in the temporary folder, next to SharedFiles, so the log-on
            // points the service at that folder.
            string connection = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + Path.Combine(Dir, "Wo5_Daten.lw");
            LogOn.As(connection, connection);

            // The service type is non-public and is created through its non-public constructor.
            var speller = (ISpellingService)Activator.CreateInstance(typeof(Filter).Assembly.GetType("IxvoTia.Wo5.Tools.SpellingService", true), true);
            // One result per word, in input order; Ixvotia passes only through the user
            // dictionary.
            Assert.Equal(new[] { true, false, true }, speller.SpellCheck(new[] { "Rechnung", "Rechnnung", "Ixvotia" }));
            Assert.Contains("Rechnung", speller.SpellSuggest("Rechnnung"));
            Assert.Contains("Straße", speller.SpellSuggest("Strase"));
            // An empty word list yields an empty result.
            Assert.Empty(speller.SpellCheck(new string[0]));
        }

        static IWindowHistoryPushService History(string Dir)
        {
            // The service is created with the prefix KIT.Test and the folder; its file
            // KIT.Test.WinHist and lock KIT.Test.WinHist.lock appear in that folder.
            return (IWindowHistoryPushService)Activator.CreateInstance(typeof(Filter).Assembly.GetType("IxvoTia.Wo5.Tools.WindowHistoryService", true),
                Any, null, new object[] { "KIT.Test", null, Dir }, null);
        }

        static string[] Entries(string Dir)
        {
            var names = new List<string>();
            // A new service reads the file each time, and the entries are returned sorted by
            // description.
            foreach (DataRow r in ((DataTable)((IWindowHistoryService)History(Dir)).GetHistory().WindowHistory.TWindowHistoryEntries).Select(null, "_Description"))
                names.Add((string)r["_Description"]);
            return names.ToArray();
        }

        [Fact]
        public void HistoryWaitsOutAStaleLockFileThenRemovesItAndKeepsOneEntryPerRecord()
        {
            string lockFile = Path.Combine(Dir, "KIT.Test.WinHist.lock");
            // An empty lock file that no one removes.
            File.WriteAllText(lockFile, "");    // left behind by a process that ended
            var watch = Stopwatch.StartNew();
            Assert.True(History(Dir).Push(null, "KIT.Person", new object[] { new TableKey(5) }, "Meier"));
            // The push must wait at least 7.5 s before taking over the stale lock, and may not
            // take longer than 30 s.
            Assert.InRange(watch.Elapsed.TotalSeconds, 7.5, 30);
            // After the push, the stale lock is gone.
            Assert.False(File.Exists(lockFile));

            // a lock its holder gives up is waited for only as long as it lives
            File.WriteAllText(lockFile, "");
            // Another thread removes the lock after 800 ms.
            ThreadPool.QueueUserWorkItem(_ => { Thread.Sleep(800); File.Delete(lockFile); });
            watch.Restart();
            History(Dir).Push(null, "KIT.Person", new object[] { new TableKey(6) }, "Müller");
            // The push returns within 0.5 to 5 s, soon after the lock has gone, not after the
            // stale-lock wait.
            Assert.InRange(watch.Elapsed.TotalSeconds, 0.5, 5);

            // read back by a new service, as after a restart; the same record replaces its entry
            History(Dir).Push(null, "KIT.Person", new object[] { new TableKey(5) }, "Meier GmbH");
            // Key 5 now has Meier GmbH in place of Meier; key 6 keeps Müller, so two entries
            // remain.
            Assert.Equal(new[] { "Meier GmbH", "Müller" }, Entries(Dir));
            Assert.False(File.Exists(lockFile));
        }

        [Fact]
        public void HistoryIsReadWhenAnotherProcessHasWrittenItAndReleasedItsLock()
        {
            string file = Path.Combine(Dir, "KIT.Test.WinHist");
            History(Dir).Push(null, "KIT.Person", new object[] { new TableKey(5) }, "Meier");
            // The complete file as written, kept to play the other process's finished write.
            byte[] whole = File.ReadAllBytes(file);

            // another process holds the lock and has written half of the file so far
            File.WriteAllText(file + ".lock", "");
            // The file is left at half its length, a write still under way while the lock exists.
            File.WriteAllBytes(file, new List<byte>(whole).GetRange(0, whole.Length / 2).ToArray());
            // After 800 ms the full file is restored and only then is the lock removed, in that
            // order.
            ThreadPool.QueueUserWorkItem(_ => { Thread.Sleep(800); File.WriteAllBytes(file, whole); File.Delete(file + ".lock"); });

            // Reading waits for the lock to go and then reads the complete file with its single
            // entry.
            Assert.Equal(new[] { "Meier" }, Entries(Dir));
            // No .ERR file appears beside the history file, so the half-written state was never
            // read.
            Assert.False(File.Exists(file + ".ERR"));
        }
    }
}
