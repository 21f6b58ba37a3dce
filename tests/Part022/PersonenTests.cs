/*
 * Exercises the address plug-in's windows, dialogs and list methods, and compares what they show
 * and store with expected strings. Most tests create a separate AppDomain, unwrap a
 * MarshalByRefObject inside it and call one method there. That method calls AddressHost.Start to
 * copy the plug-in folders, create a Wo5Database, log on and start the loader, then seeds rows and
 * opens a window modally. While the modal call runs, a WinForms timer on the same thread finds the
 * window in Application.OpenForms, reads and writes its private fields by reflection, answers
 * boxes and clicks buttons. The few remaining tests build the list window with
 * FormatterServices.GetUninitializedObject, set the private fields one method reads and invoke
 * that method directly.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Windows.Forms;
using Xunit;
using static IxvoTia.Tests.Part025.SortingTests;

namespace IxvoTia.Tests.Part022
{
    /// <summary>
    /// 022's addresses: the number editor's uniqueness check, the address editor's required name and
    /// the turnover columns of the address list's detail page.
    /// </summary>
    public class PersonenTests
    {
        /// <summary>
        /// Instance members of any visibility; static members such as Taken need their own flags,
        /// as the delegate creation below shows.
        /// </summary>
        const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;
        /// <summary>
        /// Static, so the assembly is looked up once per domain that touches this class, through
        /// the statically imported Plugin helper; only the tests that run without a host use it.
        /// </summary>
        static readonly Assembly Personen = Plugin("IxvoTia.Wo5.Personen");

        /// <summary>
        /// The existence check handed to the number editor: only "K1001" counts as taken, so the
        /// editor's starting number is refused and any other number is accepted.
        /// </summary>
        static bool Taken(string Number)
        {
            return Number == "K1001";
        }

        [Fact]
        public void NumberEditorClosesOnlyOnANumberTheCheckAccepts()
        {
            // throwOnError true makes a missing type fail here with a TypeLoadException instead of
            // as a null dereference further down.
            Type editor = Personen.GetType("IxvoTia.Wo5.NumberGroup.NumberGroupEditor", true);
            // The delegate is bound to the private static Taken through the editor's nested
            // delegate type; CreateDelegate throws if Taken's signature does not fit that type.
            Delegate check = Delegate.CreateDelegate(editor.GetNestedType("CheckExistingHandler"), typeof(PersonenTests).GetMethod("Taken", BindingFlags.Static | BindingFlags.NonPublic));
            // Constructor arguments: the starting number, the title and the check. The form is
            // never shown; using still disposes its handle and controls.
            using (var form = (Form)Activator.CreateInstance(editor, "K1001", "Kunde - Nummer editieren", check))
            {
                // The number box is read from the editor's private field, so the test can change
                // the text as a user would type it.
                var box = (TextBox)editor.GetField("Nummer", Any).GetValue(form);
                MethodInfo ok = editor.GetMethod("BtnOk_Click", Any);
                // The click handler is called directly with a null sender while the box still
                // holds "K1001", which Taken reports as taken.
                ok.Invoke(form, new object[] { null, EventArgs.Empty });
                Assert.Equal(DialogResult.None, form.DialogResult);         // the number is taken: stays open
                // The surrounding spaces are deliberate: the expected property value is "K1002",
                // so the editor must trim before it checks and stores.
                box.Text = " K1002 ";
                ok.Invoke(form, new object[] { null, EventArgs.Empty });
                Assert.Equal(DialogResult.OK, form.DialogResult);
                // The accepted number is read back from the editor's public property, not from the
                // text box.
                Assert.Equal("K1002", editor.GetProperty("Vorgangsnummer").GetValue(form));
            }
        }

        /// <summary>
        /// GetField with these flags does not return private fields declared on a base type, so the
        /// loop walks up the base chain itself. The first type that declares the name wins, and
        /// null comes back both when no type declares it and when the field holds null.
        /// </summary>
        static object Field(Type t, object o, string name)
        {
            for (; t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(name, Any);
                if (f != null) return f.GetValue(o);
            }
            return null;
        }

        /// <summary>
        /// Same base-chain walk as Field; when no type declares the name nothing is set and no
        /// error is raised.
        /// </summary>
        static void SetField(Type t, object o, string name, object value)
        {
            for (; t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(name, Any);
                if (f != null) { f.SetValue(o, value); return; }
            }
        }

        [Fact]
        public void ANewCustomerIsRefusedWithoutANameAndStoredAsTyped()
        {
            // ApplicationBase is the test run's own folder, so the test assembly and its
            // references resolve in the new domain, while its static state, loaded plug-ins and
            // open forms stay apart from other tests.
            AppDomain domain = AppDomain.CreateDomain("Part022", null, new AppDomainSetup { ApplicationBase = AppDomain.CurrentDomain.BaseDirectory });
            try
            {
                // NewCustomer derives from MarshalByRefObject, so this is a proxy: Enter runs
                // inside the new domain and only its string array comes back by value.
                var In = (NewCustomer)domain.CreateInstanceAndUnwrap(typeof(NewCustomer).Assembly.FullName, typeof(NewCustomer).FullName);
                // The lines in the order Enter adds them: mask fields inside the shown height, the
                // refusal text, the tick count, the stored person, the stored communication data,
                // the stored groups and the count of additions rows.
                Assert.Equal(new[] {
                    "shown: _Vorname _Nachname _Firma _Strasse _PLZ _Ort",
                    "refused: mindestens der Nachname oder die Firmenbezeichnung",
                    "ticked 2 of 3", "Muster Muster GmbH Hauptstr. 5 10115 Berlin", "030 123 max@muster.de", "Alle Adressen Grosskunden Stammkunden", "additions 1" }, In.Enter());
            }
            finally
            {
                // Unloading in finally drops the domain, its forms and its loaded plug-ins even
                // when the assertion or Enter throws.
                AppDomain.Unload(domain);
            }
        }

        /// <summary>
        /// The menu entry "Kunde (neu)" behind the licence gate, in a domain of its own: the window as the loader creates it,
        /// the address fields of its embedded address mask inside the mask's shown height, OK refused without a name, then
        /// the fields typed and the window closed with OK.
        /// </summary>
        public sealed class NewCustomer : MarshalByRefObject
        {
            /// <summary>
            /// Same base-chain walk as the outer Field, used by the tick handler below.
            /// </summary>
            static object Field(Type t, object o, string name)
            {
                for (; t != null; t = t.BaseType)
                {
                    FieldInfo f = t.GetField(name, Any);
                    if (f != null) return f.GetValue(o);
                }
                return null;
            }

            /// <summary>
            /// Seeds groups and a customer number range, creates the "Kunde (neu)" window and opens
            /// it modally; a timer steps through show, refused OK, typing and final OK. After the
            /// window has closed, the stored rows are read back into the result.
            /// </summary>
            public string[] Enter()
            {
                Part005.Wo5Database db;
                IxvoTia.OfficeKit.RemoteLoader.Loader loader;
                // Start returns the path of the address plug-in assembly, which is loaded again
                // below to get the editor's Type.
                string dll = AddressHost.Start(out db, out loader);
                using (IxvoTia.OfficeKit.Data.IDbAccessHelpers h = db.Open())
                {
                    // Two groups besides any the database already has; the last insert argument is
                    // true here but false for the number range below.
                    foreach (string group in new[] { "Stammkunden", "Grosskunden" })
                        h.InsertData("TPersonGruppe_FixedChoice", new[] { "Bezeichnung", "Geloescht" }, new object[] { group, false }, true);
                    // the customer number range of the own data (without it the window tells that it finds none)
                    h.InsertData("TPersonNummer", new[] { "PersonID", "PersonTyp_FixedChoiceID", "Start", "Aktuell", "Maximum", "IncrementValue", "PraeFix", "NummerFormat" },
                        new object[] { 8, 1, 0, 0, 100000, (byte)1, "K_", "0000" }, false);
                }

                var result = new List<string>();
                // The loader builds the window from its configuration id; nothing is shown until
                // OpenModal is called below.
                var window = (IxvoTia.OfficeKit.Plugin.HandlingInterfaces.IModalDialogUIHandling)loader.CreatePluginInstance("KIT.PersonDiskret.NeuVonTemplate+Kunde");
                // The form search compares types with ==, so this must be the Type of the very
                // assembly the loader's window was built from, not a copy of it.
                Type editor = Assembly.LoadFrom(dll).GetType("IxvoTia.Wo5.Personen.PersonDiskret", true);
                Form form = null;
                Control mask = null;
                // step moves on only when a tick runs to the end of the switch; an early return
                // repeats the same step on the next tick. wait counts ticks spent waiting for the
                // number.
                int step = 0, wait = 0;
                // A WinForms timer ticks through this thread's message loop, so its ticks run only
                // while the modal call below pumps messages, every 300 ms.
                var user = new Timer { Interval = 300 };
                user.Tick += (s, e) =>
                {
                    // Step 0 checks the layout and clicks OK, step 1 records and closes the
                    // refusal box, step 2 types the customer, and the next tick closes the window
                    // with OK.
                    switch (step)
                    {
                        case 0:
                            // Looked up on every tick until it is found, because the window may
                            // not exist or may not be visible yet.
                            form = Application.OpenForms.Cast<Form>().FirstOrDefault(x => x.GetType() == editor);
                            if (form == null || !form.Visible) return;
                            mask = (Control)Field(editor, form, "Stammdaten");
                            // At most 20 ticks, about 6 seconds, are spent waiting for the drawn
                            // number; after that the step goes on with an empty number.
                            if (((IxvoTia.Wo5.GUITools.OKMaskSearch)mask).Kundennummer.Length == 0 && ++wait < 20) return;     // OK waits for the number
                            // A field is listed only when it is visible and its rectangle, carried
                            // through screen coordinates into the mask's client space, lies
                            // between 0 and the mask's height; a box at Top 190 and Height 20 in a
                            // mask 200 high ends at 210 and is left out.
                            result.Add("shown:" + string.Concat(new[] { "_Vorname", "_Nachname", "_Firma", "_Strasse", "_PLZ", "_Ort" }.Where(n =>
                            {
                                var c = (Control)Field(mask.GetType(), mask, n);
                                Rectangle r = mask.RectangleToClient(c.RectangleToScreen(c.ClientRectangle));
                                return c.Visible && r.Top >= 0 && r.Bottom <= mask.Height;
                            }).Select(n => " " + n)));
                            // BeginInvoke lets this tick return before the click runs; the refusal
                            // box then runs its own modal loop, in which the next tick reaches
                            // step 1.
                            form.BeginInvoke((Action)((Button)Field(editor, form, "OkButtonOK")).PerformClick);     // the refusal's box opens after this tick
                            break;
                        case 1:
                            // Any visible form other than the editor is taken for the refusal box.
                            Form box = Application.OpenForms.Cast<Form>().FirstOrDefault(x => x != form && x.Visible);
                            if (box == null) return;
                            // The box's type is not known here, so all its string fields are
                            // joined; the phrase is kept alone when present, otherwise the whole
                            // text is recorded so a mismatch shows what appeared.
                            string shown = string.Concat(box.GetType().GetFields(Any).Where(f => f.FieldType == typeof(string)).Select(f => f.GetValue(box)));
                            result.Add("refused: " + (shown.Contains("mindestens der Nachname oder die Firmenbezeichnung") ? "mindestens der Nachname oder die Firmenbezeichnung" : shown));
                            // Closing the box ends its modal loop and hands control back to the
                            // editor's loop.
                            box.Close();
                            break;
                        case 2:
                            // Each pair is a private field name of the embedded mask and the text
                            // typed into it.
                            foreach (var typed in new[] { new[] { "_Nachname", "Muster" }, new[] { "_Firma", "Muster GmbH" }, new[] { "_Strasse", "Hauptstr. 5" },
                                                         new[] { "_PLZ", "10115" }, new[] { "_Ort", "Berlin" } })
                                ((Control)Field(mask.GetType(), mask, typed[0])).Text = typed[1];
                            ((Control)Field(editor, form, "Telefon1")).Text = "030 123";
                            ((Control)Field(editor, form, "EMail")).Text = "max@muster.de";
                            var groups = (CheckedListBox)Field(editor, form, "Gruppen");     // both groups listed (not the hidden group 1), both ticked
                            // Ticks every listed group; with the two seeded groups listed, both
                            // end up ticked.
                            for (int i = 0; i < groups.Items.Count; i++)
                                groups.SetItemChecked(i, true);
                            // a group added through "Gruppen bearbeiten" comes into the list: the ticks stay
                            ((DataView)((BindingSource)groups.DataSource).List).Table.Rows.Add(99, "Neukunden", false, true);
                            // The added row arrives unticked beside the two ticked groups, so the
                            // expected text is "ticked 2 of 3"; the row lives only in the
                            // in-memory table, so it does not appear among the stored groups
                            // later.
                            result.Add("ticked " + groups.CheckedItems.Count + " of " + groups.Items.Count);
                            break;
                        default:
                            // The timer stops before the click so that no further tick acts on a
                            // window that is closing.
                            user.Stop();
                            ((Button)Field(editor, form, "OkButtonOK")).PerformClick();
                            break;
                    }
                    // Reached only by ticks that finished their step; the early returns above skip
                    // it.
                    step++;
                };
                user.Start();
                // Returns once the window has closed; only then are the rows it stored read back.
                Part006.OwnDomainHost.Bounded("KIT.PersonDiskret.NeuVonTemplate+Kunde", () => window.OpenModal());
                using (IxvoTia.OfficeKit.Data.IDbAccessHelpers h = db.Open())
                {
                    var person = new DataTable();
                    // The new customer is found by the surname typed in step 2; each of its
                    // columns ends up as one word of a space-joined result line.
                    h.FillTable(person, "SELECT NachName, Firma, Strasse, PLZ, Ort FROM TPerson WHERE NachName = 'Muster'");
                    var talk = new DataTable();
                    // No filter: the expected result needs the new customer's row to be the only
                    // one in this table.
                    h.FillTable(talk, "SELECT Telefon1, Email FROM TPersonKommunikationsDaten");
                    // Person rows first, then communication rows, each row's values joined by
                    // single spaces.
                    result.AddRange(person.Rows.Cast<DataRow>().Concat(talk.Rows.Cast<DataRow>()).Select(r => string.Join(" ", r.ItemArray)));
                    // its groups: the ticked ones and the group of all addresses its template hands on (020's serial letter lists by it)
                    var groups = new DataTable();
                    // Jet-style parenthesised joins: each group assigned to the customer, sorted
                    // by name, which puts the seeded groups in alphabetical order after the group
                    // the template adds.
                    h.FillTable(groups, "SELECT g.Bezeichnung FROM (TPersonGruppenZuordnung z INNER JOIN TPersonGruppe_FixedChoice g ON g.PersonGruppe_FixedChoiceID = z.PersonGruppe_FixedChoiceID) INNER JOIN TPerson p ON p.PersonID = z.PersonID WHERE p.NachName = 'Muster' ORDER BY g.Bezeichnung");
                    result.Add(string.Join(" ", groups.Rows.Cast<DataRow>().Select(r => r[0])));
                    // the additions row the template hands on (documents and open items relate to it)
                    result.Add("additions " + h.ExecuteScalarExt("SELECT COUNT(*) FROM TPersonFremdZusaetze z INNER JOIN TPerson p ON p.PersonID = z.PersonID WHERE p.NachName = 'Muster'"));
                }
                // The array crosses back to the calling domain by value.
                return result.ToArray();
            }
        }

        [Fact]
        public void TheBoxThatFindsNoCustomerNumberRangeIsShownOnTheWindowsThread()
        {
            AppDomain domain = AppDomain.CreateDomain("Part022", null, new AppDomainSetup { ApplicationBase = AppDomain.CurrentDomain.BaseDirectory });
            try
            {
                var In = (NoNumberRange)domain.CreateInstanceAndUnwrap(typeof(NoNumberRange).Assembly.FullName, typeof(NoNumberRange).FullName);
                // false: no customer number range at all, so the window's draw finds none and its
                // box is expected on the window's own thread.
                Assert.Equal(new[] { "on the window's thread: Nummernkreis: Kein passender Nummernkreis gefunden!" }, In.Open(false));
            }
            finally
            {
                AppDomain.Unload(domain);
            }
        }

        [Fact]
        public void TheErrorBoxOfACustomerNumberRangeLockedByAnotherWorkstationIsShownOnTheWindowsThread()
        {
            AppDomain domain = AppDomain.CreateDomain("Part022", null, new AppDomainSetup { ApplicationBase = AppDomain.CurrentDomain.BaseDirectory });
            try
            {
                var In = (NoNumberRange)domain.CreateInstanceAndUnwrap(typeof(NoNumberRange).Assembly.FullName, typeof(NoNumberRange).FullName);
                // true: a range exists but is locked, so the draw fails and the error box is
                // expected, again on the window's thread.
                Assert.Equal(new[] { "on the window's thread: Nummernkreis: Nummernkreis ist wegen Konkurrenzzugriff gerade gesperrt!" }, In.Open(true));
            }
            finally
            {
                AppDomain.Unload(domain);
            }
        }

        /// <summary>
        /// "Kunde (neu)" on a database without customer number range: the window draws its number on a pool thread and tells
        /// that it finds none; with a range another workstation has locked (its stamp younger than a minute) the draw fails and
        /// the window shows the error box. Text laid out on two threads at once corrupts libgdiplus' font map (README).
        /// </summary>
        public sealed class NoNumberRange : MarshalByRefObject
        {
            /// <summary>
            /// Opens "Kunde (neu)" on a database with no customer range, or with a locked one, and
            /// records the first box that appears, prefixed by the thread it was created on; the
            /// window is then closed.
            /// </summary>
            public string[] Open(bool LockedRange)
            {
                Part005.Wo5Database db;
                IxvoTia.OfficeKit.RemoteLoader.Loader loader;
                string dll = AddressHost.Start(out db, out loader);
                // Without LockedRange nothing is inserted, and the database holds no customer
                // number range.
                if (LockedRange)
                    using (IxvoTia.OfficeKit.Data.IDbAccessHelpers h = db.Open())
                    {
                        // Range for PersonID 5, person type 1, with the same limits and format as
                        // the other tests' ranges.
                        h.InsertData("TPersonNummer", new[] { "PersonID", "PersonTyp_FixedChoiceID", "Start", "Aktuell", "Maximum", "IncrementValue", "PraeFix", "NummerFormat" }, new object[] { 5, 1, 0, 0, 100000, (byte)1, "K_", "0000" }, true);
                        // The stamp lies an hour ahead of now, so at any moment of the run the
                        // lock counts as younger than a minute.
                        h.InsertData("TNummerLocking", new[] { "LockTimeStamp", "LockNumberName", "RequestUniqueID" }, new object[] { DateTime.Now.AddHours(1), "NumberGroup.TPersonNummer(Kunde,-1)", new byte[] { 1, 2, 3 } }, true);
                    }
                var result = new List<string>();
                var window = (IxvoTia.OfficeKit.Plugin.HandlingInterfaces.IModalDialogUIHandling)loader.CreatePluginInstance("KIT.PersonDiskret.NeuVonTemplate+Kunde");
                Type editor = Assembly.LoadFrom(dll).GetType("IxvoTia.Wo5.Personen.PersonDiskret", true);
                // ticks counts ticks while no box has been recorded; 40 of them, about 12 seconds,
                // end the wait.
                int ticks = 0;
                // Ensures Close is called only once, because the window may stay open for a few
                // ticks while it closes.
                bool closing = false;
                var user = new Timer { Interval = 300 };
                user.Tick += (s, e) =>
                {
                    // The message box and the error box are told apart only by their type names.
                    Form box = Application.OpenForms.Cast<Form>().FirstOrDefault(x => x.GetType().Name == "MessageBoxForm" || x.GetType().Name == "ErrorForm");
                    if (box != null)
                    {
                        // The error box carries its text in a text box, the message box in a
                        // string field; prefixing "" turns a null field into an empty string.
                        string shown = box.GetType().Name == "ErrorForm" ? ((Control)Field(box.GetType(), box, "MessageTextBox")).Text : "" + Field(box.GetType(), box, "msgbox_text");
                        // Only the first box is recorded; later ones are closed without changing
                        // the result.
                        if (result.Count == 0)
                            result.Add((box.InvokeRequired ? "on another thread: " : "on the window's thread: ") + (shown.Contains("Kein passender Nummernkreis gefunden!") ? "Nummernkreis: Kein passender Nummernkreis gefunden!" : shown));
                        // BeginInvoke runs Close on the box's own thread, which works whichever
                        // thread created it.
                        box.BeginInvoke((Action)box.Close);
                        return;
                    }
                    Form form = Application.OpenForms.Cast<Form>().FirstOrDefault(x => x.GetType() == editor);
                    // The window closes after a box was recorded, or after 40 ticks without one,
                    // in which case the result stays empty and the assertion fails.
                    if (form == null || closing || (result.Count == 0 && ++ticks < 40)) return;
                    closing = true;
                    form.Close();
                };
                user.Start();
                Part006.OwnDomainHost.Bounded("KIT.PersonDiskret.NeuVonTemplate+Kunde", () => window.OpenModal());
                // Stopped after the modal call so no tick runs while the domain is unloaded.
                user.Stop();
                return result.ToArray();
            }
        }

        [Fact]
        public void TurnoverIsPositiveMinusNegativeByDocumentType()
        {
            // The method receives the whole set and works on the table named below.
            var ds = new DataSet();
            DataTable t = ds.Tables.Add("Umsaetze");
            t.Columns.Add("Typ", typeof(int));
            t.Columns.Add("Nettoerlös", typeof(decimal));
            t.Columns.Add("Zahlungsbetrag", typeof(decimal));
            // Types 3 and 5 are rows the method counts as positive revenue.
            t.Rows.Add(3, 1000m, 1190m);      // invoice
            t.Rows.Add(5, 200m, 238m);
            // Types 17 and 15 are credits, counted as negative whatever their sign.
            t.Rows.Add(17, -150m, 178.5m);    // credit note, either sign
            t.Rows.Add(15, 50m, 59.5m);       // credit
            Type list = Personen.GetType("IxvoTia.Wo5.Personen.PersonVerwaltung", true);
            // No constructor runs, so the window has no controls or handle; the tested method gets
            // everything it needs from its argument.
            object window = FormatterServices.GetUninitializedObject(list);
            // The method adds the computed columns that the assertions below sum up with
            // DataTable.Compute.
            list.GetMethod("AdjustDetailUmsaetzeDataSet", Any).Invoke(window, new object[] { ds });

            // Positive net revenue: 1000 + 200 = 1200, from the rows of types 3 and 5 only.
            Assert.Equal(1200m, t.Compute("SUM(_vecy_fs_ExprNettoerlösPositiv)", null));
            // Negative net revenue: 150 + 50 = 200, so the -150 credit note counts by its
            // magnitude.
            Assert.Equal(200m, t.Compute("SUM(_vecy_fs_ExprNettoerlösNegativ)", null));
            // Payment total as positive minus negative: 1190 + 238 - 178.5 - 59.5 = 1190.
            Assert.Equal(1190m, t.Compute("SUM(_iecy_fs_ExprZahlungsbetrag)", null));
        }

        [Fact]
        public void ACustomersBoughtArticlesReplaceTheEmptyListTheDetailPageStartsWith()
        {
            // the page's set is first loaded with the always-false condition, then replaced by the customer's articles
            using (var db = new Part005.Wo5Database())
            using (IxvoTia.OfficeKit.Data.IDbAccessHelpers h = db.Open())
            {
                // One document of type 11 for person 5; the detail row below refers to it as
                // VorgangID 1.
                h.InsertData("TVorgang", new[] { "PersonID_Fremd", "VorgangTyp_FixedChoiceID", "Datum", "Geloescht" }, new object[] { 5, 11, new DateTime(2026, 3, 2), false }, true);
                // Quantity 2.0 and number "A1" are what the expected row shows after the
                // replacement.
                h.InsertData("TVorgangDetail", new[] { "VorgangID", "VorgangDetailTyp_FixedChoiceID", "Anzahl", "Nummer", "Bezeichnung", "Preis" }, new object[] { 1, 1, 2.0, "A1", "Schraube", 1.5m }, true);
                Type list = Personen.GetType("IxvoTia.Wo5.Personen.PersonVerwaltung", true);
                object window = FormatterServices.GetUninitializedObject(list);
                // The inherited Component finalizer must not run on an object whose constructor
                // never ran.
                GC.SuppressFinalize(window);
                // The window queries through the test's open helper, so the rows inserted above
                // are visible to it.
                SetField(list, window, "dbAH", h);
                // The overload is chosen by its exact parameter types: condition, sorting and a
                // flag.
                MethodInfo query = list.GetMethod("DirectQueryArtikel", Any, null, new[] { typeof(IxvoTia.OfficeKit.Data.Conditions.SqlConditionObject<bool>), typeof(IxvoTia.OfficeKit.Data.Conditions.Sorting.SORT), typeof(bool) }, null);
                // Every load uses empty sorting and passes true as the flag.
                Func<IxvoTia.OfficeKit.Data.Conditions.SqlConditionObject<bool>, DataSet> load = w => (DataSet)query.Invoke(window, new object[] { w, IxvoTia.OfficeKit.Data.Conditions.Sorting.SORT.Empty, true });
                // The always-false condition gives an empty set that already has the page's
                // columns.
                DataSet shown = load(IxvoTia.OfficeKit.Data.Conditions.Objects.CONST_LITERAL.FALSE_BOOL);
                // The customer's rows replace the empty set's data in place, so the first DataSet
                // object is the one holding them afterwards.
                IxvoTia.OfficeKit.Remoting.Data.DataSetHelpers.ReplaceDataInDataSet(shown, load(new IxvoTia.OfficeKit.Data.Conditions.Compare.EQUAL<int>(
                    new IxvoTia.OfficeKit.Data.Conditions.Objects.FULLYQUALIFIEDFIELD<int>("TVorgang.PersonID_Fremd"), new IxvoTia.OfficeKit.Data.Conditions.Objects.LITERAL<int>(5))));
                DataRow row = shown.Tables[0].Rows[0];
                // Total quantity, article number, the price kind "Netto" and the document's date,
                // read from the first replaced row.
                Assert.Equal(new object[] { 2.0, "A1", "Netto", new DateTime(2026, 3, 2) }, new[] { row["Gesamtanzahl"], row["_v_f_Nummer"], row["Art"], row["Von"] });
            }
        }

        [Fact]
        public void OwnAddressLabelsRepeatEachAddressTenTimesNumberedByRow()
        {
            // the address list on its own-data page, two own addresses listed in its grid, printed through the print manager's adapter
            Type list = Personen.GetType("IxvoTia.Wo5.Personen.PersonVerwaltung", true);
            // Uninitialized like the other list tests; only the fields set below hold values.
            object window = FormatterServices.GetUninitializedObject(list);
            GC.SuppressFinalize(window);
            // _MainCall and EigenMappingDone are set to true before the print runs.
            SetField(list, window, "_MainCall", true);
            SetField(list, window, "EigenMappingDone", true);      // the list mapped its columns when it loaded
            // A navigator whose selected page is named "EigeneDaten", the page the print job below
            // belongs to.
            var nav = new IxvoTia.Wo5.GUITools.OKNavigator();
            var page = new IxvoTia.Wo5.GUITools.OKPage { Name = "EigeneDaten" };
            nav.Pages.Add(page);
            nav.SelectedPage = page;
            SetField(list, window, "OkNavigatorContent", nav);

            var data = new DataSet();
            DataTable own = data.Tables.Add("TPerson");
            own.Columns.Add("PersonID", typeof(int));
            own.Columns.Add("Firma", typeof(string));
            // PersonID is the primary key; AcceptChanges marks both rows unchanged, as loaded rows
            // are.
            own.PrimaryKey = new[] { own.Columns[0] };
            own.Rows.Add(7, "Eigen GmbH");
            own.Rows.Add(9, "Zweig AG");
            own.AcceptChanges();
            var sets = new IxvoTia.Wo5.GUIBase.Helpers.FilteredDataSetManager();
            ((System.Collections.Generic.Dictionary<string, DataSet>)Field(sets.GetType(), sets, "DataSets"))["Eigeneadressen"] = data;
            SetField(list, window, "filteredDataSetManager", sets);
            var grid = new IxvoTia.Wo5.GUITools.OKGrid { AllowUserToAddRows = false };
            var rows = new IxvoTia.Wo5.GUITools.OKBindingSource { DataSource = data, DataMember = "TPerson" };
            // The grid creates its rows only once it has a shown parent, so it is put on a form
            // and the form is shown.
            var host = new Form();
            host.Controls.Add(grid);
            grid.DataSource = rows;
            host.Show();
            Application.DoEvents();
            // DoEvents before and after lets the form show and the reset reach the grid through
            // the message queue.
            rows.ResetBindings(false);          // the rows come with the list's reset, as the window's ResumePaint gives it
            Application.DoEvents();
            // The grid filled this way is handed to the window as its own-data grid.
            SetField(list, window, "DGVMainPersonenEigen", grid);

            // The business-card job of the own-data page; its Data is read after the print.
            var job = new IxvoTia.OfficeKit.Printing.PrintJob("KIT.PersonVerwaltung.Allgemein+EigeneDaten", "Visitenkarten", null);
            // The adapter is built to answer Printed, and that result is expected back from
            // PerformPrintJob.
            object result = list.GetMethod("PerformPrintJob", Any).Invoke(window, new object[] { new Part028.Adapter(IxvoTia.OfficeKit.Printing.KitPrintJobResult.Printed), job, null });
            // The host form is disposed before the assertions, so it does not stay open when one
            // fails.
            host.Dispose();
            Assert.Equal(IxvoTia.OfficeKit.Printing.KitPrintJobResult.Printed, result);
            DataTable labels = job.Data.Tables["TPerson"];
            // Two addresses, each repeated ten times, give 20 label rows.
            Assert.Equal(20, labels.Rows.Count);
            for (int i = 0; i < 20; i++)
            {
                // i = 0 gives 10 and i = 9 gives 19 for the first address, i = 10 gives 20 and i =
                // 19 gives 29 for the second, so PersonIDs 7 and 9 are replaced by position-based
                // numbers.
                Assert.Equal((i / 10 + 1) * 10 + i % 10, labels.Rows[i]["PersonID"]);   // 10..19 for the first address, 20..29 for the second
                // The company name stays with its ten copies in the original row order.
                Assert.Equal(i < 10 ? "Eigen GmbH" : "Zweig AG", labels.Rows[i]["Firma"]);
            }
        }
    }

    /// <summary>
    /// The address list's letter page behind the licence gate, in a domain of its own: a stored short letter listed through the
    /// page's data set and grid, and the window its double click (EditKorrespondenz) opens, named by the letter's type.
    /// </summary>
    public sealed class LetterPageTests : IDisposable
    {
        /// <summary>
        /// xUnit creates a new instance of the class for each test and calls Dispose afterwards, so
        /// each test runs in a domain of its own.
        /// </summary>
        readonly AppDomain Domain = AppDomain.CreateDomain("Part022Letters", null, new AppDomainSetup { ApplicationBase = AppDomain.CurrentDomain.BaseDirectory });

        public void Dispose()
        {
            AppDomain.Unload(Domain);
        }

        [Fact]
        public void AStoredLetterOpensInTheWindowOfItsType()
        {
            // Proxy to Inside in the test's domain; Open runs there.
            var In = (Inside)Domain.CreateInstanceAndUnwrap(typeof(Inside).Assembly.FullName, typeof(Inside).FullName);
            // Expected: the edit window of the short-letter type.
            Assert.Equal("KIT.KorrespondenzDiskret.Bearbeiten+Kurzbrief", In.Open());
        }

        public sealed class Inside : MarshalByRefObject
        {
            /// <summary>
            /// Stores a letter, loads the page's set for person 1 through its data-set URI, binds
            /// it to a grid, and builds the configuration id the double click would open from the
            /// letter type found through that grid.
            /// </summary>
            public string Open()
            {
                Part005.Wo5Database db;
                IxvoTia.OfficeKit.RemoteLoader.Loader loader;
                AddressHost.Start(out db, out loader);
                // Letter type 5 for person 1; the session below loads it back by that person.
                using (IxvoTia.OfficeKit.Data.IDbAccessHelpers h = db.Open())
                    h.InsertData("TKorrespondenz", new[] { "KorrespondenzTyp_FixedChoiceID", "PersonID_Fremd", "Betreff", "Geloescht" }, new object[] { 5, 1, "Termin", false }, true);
                // The session's URI names the page's data-set definition in the copied plug-in
                // folder; the condition restricts it to person 1.
                DataSet letters = IxvoTia.OfficeKit.Plugin.DbManager.CreateSession((IxvoTia.OfficeKit.Plugin.DbManager)loader.ObjectBag.DataBaseManager,
                        "grid://localhost/Plugins/022_IxvoTiaWo5Personen/KIT.PersonVerwaltung_Korrespondenz.Allgemein", null)
                    .GetDataSet(new IxvoTia.OfficeKit.Data.Conditions.Compare.EQUAL<int>(new IxvoTia.OfficeKit.Data.Conditions.Objects.FULLYQUALIFIEDFIELD<int>("[TKorrespondenz].[PersonID_Fremd]"),
                        new IxvoTia.OfficeKit.Data.Conditions.Objects.LITERAL<int>(1)));
                // No new-row line, so the grid holds only the loaded letter rows.
                var grid = new IxvoTia.Wo5.GUITools.OKGrid { AllowUserToAddRows = false };
                grid.DataSource = new IxvoTia.Wo5.GUITools.OKBindingSource(letters, "TKorrespondenz");
                // The fragment is taken from the letter type of the grid's bound data; "Kurzbrief"
                // is expected.
                return string.Format("KIT.KorrespondenzDiskret.{0}+{1}", "Bearbeiten", IxvoTia.Wo5.Constants.PCHelpers.GetConfigIdFragment_KorrespondenzTyp(
                    IxvoTia.Wo5.GUITools.DataTableInBindingSourceTools.GetGenericTyp_FixedChoiceID<IxvoTia.OfficeKit.DataBase.DataTableTyping.TKorrespondenzTyp_FixedChoice>(grid)));
            }
        }
    }

    /// <summary>
    /// Eigene Daten (neu) behind the licence gate, in a domain of its own: a name, two print options ticked and a first account
    /// (which becomes the standard account), no letterhead text, OK; or a name and a new logo, then Schließen, which asks for the
    /// test print (with the print manager, 023).
    /// </summary>
    public sealed class OwnDataTests : IDisposable
    {
        /// <summary>
        /// One domain per test instance, unloaded in Dispose like the other domain classes.
        /// </summary>
        readonly AppDomain Domain = AppDomain.CreateDomain("Part022Own", null, new AppDomainSetup { ApplicationBase = AppDomain.CurrentDomain.BaseDirectory });

        public void Dispose()
        {
            AppDomain.Unload(Domain);
        }

        [Fact]
        public void NewOwnDataStoreTheirPrintOptionsAndStandardAccountWithoutLetterheadText()
        {
            var In = (Inside)Domain.CreateInstanceAndUnwrap(typeof(Inside).Assembly.FullName, typeof(Inside).FullName);
            // Company name, the standard-account marker and the three print flags in the order of
            // the query in Enter.
            Assert.Equal("Eigen GmbH standard True True False", In.Enter());
        }

        [Fact]
        public void TheTestPrintAfterANewLogoIsAskedForOnceOnClosing()
        {
            // Schließen after a new logo asks whether to print the test print; Yes prints it, the next Schließen closes
            var In = (Inside)Domain.CreateInstanceAndUnwrap(typeof(Inside).Assembly.FullName, typeof(Inside).FullName);
            // One question about the test print and one file written into the printer folder.
            Assert.Equal("asked 1, printed 1", In.TestPrint());
        }

        public sealed class Inside : MarshalByRefObject
        {
            const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;

            /// <summary>
            /// Opens "Eigene Daten (neu)" with the print manager loaded, types a name, pastes a
            /// logo and keeps clicking Schließen; counts the test-print questions and the files
            /// printed meanwhile.
            /// </summary>
            public string TestPrint()
            {
                Part005.Wo5Database db;
                IxvoTia.OfficeKit.RemoteLoader.Loader loader;
                // The print manager is loaded as a further plug-in; Start also runs its
                // configuration deployment.
                AddressHost.Start(out db, out loader, "023_IxvoTia/IxvoTia.Wo5.PrintManager.dll");
                // Files already in the printer folder are remembered, so only those added during
                // this run are counted.
                string printer = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "ListLabel12 printer");
                var before = Directory.Exists(printer) ? Directory.GetFiles(printer).ToList() : new List<string>();
                var window = (IxvoTia.OfficeKit.Plugin.HandlingInterfaces.IModalDialogUIHandling)loader.CreatePluginInstance("KIT.PersonEigen.NeuVonTemplate+EigeneDaten");
                Form form = null;
                // step counts ticks on the shown window; asked counts test-print questions.
                int step = 0, asked = 0;
                var user = new Timer { Interval = 300 };
                user.Tick += (s, e) =>
                {
                    // This local reader looks at the object's own type only, without walking base
                    // types.
                    Func<object, string, object> field = (o, n) => o.GetType().GetField(n, Any).GetValue(o);
                    // the question for the test print: Yes twice at most, then No; any notice OK
                    Form box = Application.OpenForms.Cast<Form>().FirstOrDefault(x => x.GetType().Name.Contains("MessageBox") && x.Visible);
                    if (box != null)
                    {
                        bool question = ("" + field(box, "msgbox_text")).Contains("Testdruck");
                        // Questions 1 and 2 get Yes and any later one No; setting DialogResult on
                        // a modal form closes it.
                        box.DialogResult = !question ? DialogResult.OK : ++asked < 3 ? DialogResult.Yes : DialogResult.No;
                        return;
                    }
                    // Cached once found, so later ticks keep acting on the same window.
                    form = form ?? Application.OpenForms.Cast<Form>().FirstOrDefault(x => x.GetType().Name == "PersonEigen" && x.Visible);
                    // A disposed or hidden window means it has closed or is closing; nothing is
                    // done then.
                    if (form == null || form.IsDisposed || !form.Visible) return;
                    if (step++ == 0)
                    {
                        // The embedded mask holds the name fields.
                        object mask = field(form, "Stammdaten");
                        ((Control)mask.GetType().GetField("_Firma", Any).GetValue(mask)).Text = "Eigen GmbH";
                        // 600 by 300 pixels at 300 dpi, that is 2 by 1 inches.
                        var logo = new Bitmap(600, 300);
                        logo.SetResolution(300, 300);
                        // PasteImage is invoked by reflection on the logo box's runtime type.
                        object logoBox = field(form, "Logo");      // as "Aus Datei ..." hands the chosen image to the logo box
                        // Posted so the paste runs after this tick on the window's thread.
                        form.BeginInvoke((Action)(() => logoBox.GetType().GetMethod("PasteImage").Invoke(logoBox, new object[] { logo })));
                    }
                    else
                        form.BeginInvoke((Action)((Button)field(form, "OkButtonOK")).PerformClick);
                };
                user.Start();
                // The extra argument 5 is passed to Bounded only by the tests that print.
                Part006.OwnDomainHost.Bounded("KIT.PersonEigen.NeuVonTemplate+EigeneDaten", () => window.OpenModal(), 5);
                user.Stop();
                // Files new in the printer folder since the start; none when the folder still does
                // not exist.
                return "asked " + asked + ", printed " + (Directory.Exists(printer) ? Directory.GetFiles(printer).Except(before).Count() : 0);
            }

            /// <summary>
            /// Fills in a name, two print options and a first account through the account dialog,
            /// closes with OK and reads back the stored company, account and print flags.
            /// </summary>
            public string Enter()
            {
                Part005.Wo5Database db;
                IxvoTia.OfficeKit.RemoteLoader.Loader loader;
                AddressHost.Start(out db, out loader);
                var window = (IxvoTia.OfficeKit.Plugin.HandlingInterfaces.IModalDialogUIHandling)loader.CreatePluginInstance("KIT.PersonEigen.NeuVonTemplate+EigeneDaten");
                Form form = null;
                int step = 0;
                var user = new Timer { Interval = 300 };
                user.Tick += (s, e) =>
                {
                    Func<object, string, object> field = (o, n) => o.GetType().GetField(n, Any).GetValue(o);
                    // Step 0 fills the window, step 1 confirms the account dialog, any later tick
                    // closes with OK.
                    if (step == 0)
                    {
                        form = Application.OpenForms.Cast<Form>().FirstOrDefault(x => x.GetType().Name == "PersonEigen" && x.Visible);
                        if (form == null) return;
                        object mask = field(form, "Stammdaten");
                        ((Control)mask.GetType().GetField("_Firma", Any).GetValue(mask)).Text = "Eigen GmbH";
                        ((CheckBox)field(form, "ChBxStandarddaten")).Checked = ((CheckBox)field(form, "ChBxFusszeilen")).Checked = true;
                        // Posted, because the new-account click opens the account dialog, which
                        // step 1 waits for.
                        form.BeginInvoke((Action)(() => form.GetType().GetMethod("BtnKontoNew_Click", Any).Invoke(form, new object[] { null, EventArgs.Empty })));
                    }
                    else if (step == 1)
                    {
                        // Until the account dialog is visible, the tick returns before step is
                        // increased.
                        Form account = Application.OpenForms.Cast<Form>().FirstOrDefault(x => x.GetType().Name == "PersonEigenKontoIntern" && x.Visible);
                        if (account == null) return;
                        // The description is set through the dialog's public property.
                        account.GetType().GetProperty("Beschreibung").SetValue(account, "Hausbank");
                        ((Button)field(account, "BtnOk")).PerformClick();
                    }
                    else
                    {
                        // Stopped before the click, so no tick runs while the window closes.
                        user.Stop();
                        ((Button)field(form, "OkButtonOK")).PerformClick();
                    }
                    // Reached by steps 0 and 1 only when they found their form.
                    step++;
                };
                user.Start();
                Part006.OwnDomainHost.Bounded("KIT.PersonEigen.NeuVonTemplate+EigeneDaten", () => window.OpenModal());
                // "standard" when the stored standard account is the account row found by the
                // join; the three print flags follow.
                using (IxvoTia.OfficeKit.Data.IDbAccessHelpers h = db.Open())
                    return string.Join(" ", h.DbQueryTable("SELECT p.Firma, IIf(z.ZahlungsverkehrKontoID = k.ZahlungsverkehrKontoID, 'standard', 'none'), z.Print_AbsenderHeaderData, z.Print_Fusszeilen, z.Print_AbsenderHeaderLogo " +
                        "FROM (TPerson p INNER JOIN TPersonEigenZusaetze z ON z.PersonID = p.PersonID) INNER JOIN TZahlungsverkehrKonto k ON k.PersonID = p.PersonID WHERE p.Firma = 'Eigen GmbH'")
                        .Rows.Cast<DataRow>().SelectMany(r => r.ItemArray));
            }
        }
    }

    /// <summary>
    /// Eigene Daten behind the licence gate, in a domain of its own: a logo handed to the logo box as "Aus Datei ..." does,
    /// the E-Mail page's passwords and ticks, stored by Schließen and shown again by Bearbeiten; the address list's Eigene
    /// Daten detail with a logo as the editor stores it (PNG); the test print (with the print manager, 023) of new own data.
    /// </summary>
    public sealed class OwnDataLogoAndMailTests : IDisposable
    {
        readonly AppDomain Domain = AppDomain.CreateDomain("Part022Logo", null, new AppDomainSetup { ApplicationBase = AppDomain.CurrentDomain.BaseDirectory });

        public void Dispose()
        {
            AppDomain.Unload(Domain);
        }

        /// <summary>
        /// Each access creates a new Inside in the test's domain; each test reads the property
        /// once.
        /// </summary>
        Inside In
        {
            get { return (Inside)Domain.CreateInstanceAndUnwrap(typeof(Inside).Assembly.FullName, typeof(Inside).FullName); }
        }

        [Fact]
        public void ALogoIsShownInItsBoxStoredWithItsResolutionShownOnReopeningAndReplaced()
        {
            // 600 px at 240 dpi is 2.5 in, i.e. 6.35 cm, and 300 px is 1.25 in, i.e. 3.175 cm,
            // shown rounded as 3.18; the logo is stored as 600x300 at 240 and replaced by one of
            // 720x360.
            Assert.Equal("shown Logo 6.35 3.18, stored 600x300 240, reopened 600x300 240, replaced 720x360", In.Logo());
        }

        [Fact]
        public void TheMailPagesPasswordsSslAndPopBeforeSmtpAreStoredAndShownOnReopening()
        {
            // SMTP password, SMTP SSL, POP before SMTP, POP password and POP SSL, in the order
            // Mail joins them.
            Assert.Equal("geheim1 True True geheim2 True", In.Mail());
        }

        [Fact]
        public void TheAddressListShowsTheOwnLogoAsTheEditorStoresIt()
        {
            // The size of the PNG ListLogo stores.
            Assert.Equal("120x60", In.ListLogo());
        }

        [Fact]
        public void TheTestPrintCarriesTheOwnNamesTheShortSenderLineAndTheLogoResolution()
        {
            // Four lines of the printed file, prefix removed, in file order.
            Assert.Equal("Anschrift Absender kurz: Muster Bau GmbH, Hauptstraße 1|LogoDPI: 240|Nachname: Muster|Vorname: Erika", In.TestPrint());
        }

        public sealed class Inside : AddressWindows
        {
            /// <summary>
            /// Every logo of these tests carries 240 dpi, the resolution expected in the stored
            /// rows.
            /// </summary>
            static Bitmap Logo(int Width, int Height)
            {
                var logo = new Bitmap(Width, Height);
                logo.SetResolution(240, 240);
                return logo;
            }

            /// <summary>
            /// Opens the window; Step fills it in (once it returns true) and OK closes it; the test print's question is answered
            /// with Print, any other box with OK.
            /// </summary>
            void Run(string Id, Func<Form, bool> Step, bool Print = false, params object[] Key)
            {
                // Key is handed to the loader with the id; the edit windows get the customer's
                // typed key through it.
                var window = (IxvoTia.OfficeKit.Plugin.HandlingInterfaces.IModalDialogUIHandling)Loader.CreatePluginInstance(Id, Key);
                // Becomes true once Step has filled the window; from then on each tick clicks OK.
                bool filled = false;
                var user = new Timer { Interval = 300 };
                user.Tick += (s, e) =>
                {
                    Form box = Application.OpenForms.Cast<Form>().FirstOrDefault(x => x.GetType().Name.Contains("MessageBox") && x.Visible);
                    if (box != null)
                    {
                        // Only a question mentioning "Testdruck" counts as the test-print
                        // question.
                        bool question = ("" + Field(box, "msgbox_text")).Contains("Testdruck");
                        // The first question gets Yes when Print is set; any other box gets OK.
                        box.DialogResult = !question ? DialogResult.OK : Print ? DialogResult.Yes : DialogResult.No;
                        // Cleared after any answered box, so a later question gets No.
                        Print = false;
                        return;
                    }
                    // Searched on every tick, so a window that has just appeared is found.
                    Form form = Application.OpenForms.Cast<Form>().FirstOrDefault(x => x.GetType().Name == "PersonEigen" && x.Visible);
                    if (form == null) return;
                    // Once filled, OK is clicked on each tick until the window has gone, posted so
                    // the tick ends first.
                    if (filled)
                        form.BeginInvoke((Action)((Button)Field(form, "OkButtonOK")).PerformClick);
                    else
                        filled = Step(form);
                };
                user.Start();
                // Returns when the window has closed.
                Part006.OwnDomainHost.Bounded(Id, () => window.OpenModal());
                user.Stop();
            }

            /// <summary>
            /// "Eigene Daten (neu)" with the company name every later query looks for, then Fill's
            /// additions; Step returns true, so the window is closed on the next tick.
            /// </summary>
            void New(Action<Form> Fill, bool Print = false)
            {
                Run("KIT.PersonEigen.NeuVonTemplate+EigeneDaten", form =>
                {
                    object mask = Field(form, "Stammdaten");
                    ((Control)Field(mask, "_Firma")).Text = "Muster Bau GmbH";
                    Fill(form);
                    return true;
                }, Print);
            }

            /// <summary>
            /// Key of the own company that New stored, found by its company name.
            /// </summary>
            int Own()
            {
                using (IxvoTia.OfficeKit.Data.IDbAccessHelpers h = Db.Open())
                    return Convert.ToInt32(h.ExecuteScalarExt("SELECT PersonID FROM TPerson WHERE Firma = 'Muster Bau GmbH'"));
            }

            /// <summary>
            /// Reopens the stored own company in the edit window, keyed by its PersonID.
            /// </summary>
            void Edit(Func<Form, bool> Step)
            {
                Run("KIT.PersonEigen.Bearbeiten+EigeneDaten", Step, false, new IxvoTia.OfficeKit.DataBase.DataTableTyping.TypedTableTypedKey<IxvoTia.OfficeKit.DataBase.DataTableTyping.TPerson, int>(Own()));
            }

            /// <summary>
            /// Size and DPI of the stored logo, or "no logo" with the DPI when the column holds no
            /// bytes.
            /// </summary>
            string Stored()
            {
                using (IxvoTia.OfficeKit.Data.IDbAccessHelpers h = Db.Open())
                {
                    DataRow row = h.DbQueryTable("SELECT Logo, Logo_DPI FROM TPersonEigenZusaetze WHERE PersonID = ?", Own()).Rows[0];
                    if (!(row[0] is byte[])) return "no logo " + row[1];
                    // The image is read from the stored bytes and disposed after its size is
                    // taken.
                    using (var image = Image.FromStream(new MemoryStream((byte[])row[0])))
                        return image.Width + "x" + image.Height + " " + row[1];
                }
            }

            /// <summary>Eigene Daten (neu) with a logo (as "Aus Datei ..." hands the chosen image to the logo box), then Bearbeiten
            /// twice: the logo shown again, then replaced by another one.</summary>
            public string Logo()
            {
                // Start fills the inherited Db and Loader that the helpers above use.
                AddressHost.Start(out Db, out Loader);
                string shown = null, reopened = null;
                New(form =>
                {
                    object box = Field(form, "Logo");
                    // Pasted as the "Aus Datei ..." command hands the image over, not through a
                    // file.
                    box.GetType().GetMethod("PasteImage").Invoke(box, new object[] { Logo(600, 300) });
                    // what lies at the middle of the logo group: the logo box, not the group's inner panel
                    Control at = (Control)Field(form, "GEigenLogo");
                    var p = new Point(at.Width / 2, at.Height / 2);
                    for (Control c; (c = at.GetChildAtPoint(p)) != null; at = c)
                        p.Offset(-c.Left, -c.Top);
                    // The name found there and the print size fields as shown, in centimetres.
                    shown = "shown " + at.Name + " " + ((Control)Field(form, "Logo_DruckBreite")).Text + " " + ((Control)Field(form, "Logo_DruckHoehe")).Text;
                });
                // Read after the first window has stored the logo.
                string stored = Stored();
                Edit(form =>
                {
                    var box = (PictureBox)Field(form, "Logo");
                    // The reopened window's logo size and the DPI shown in its up-down box.
                    reopened = box.Image == null ? "no logo" : box.Image.Width + "x" + box.Image.Height + " " + ((NumericUpDown)Field(form, "Logo_DPI")).Value;
                    return true;
                });
                // The second edit pastes a 720x360 logo; only its size is kept below.
                Edit(form =>
                {
                    object box = Field(form, "Logo");
                    box.GetType().GetMethod("PasteImage").Invoke(box, new object[] { Logo(720, 360) });
                    return true;
                });
                // Split keeps only the size word of the second stored value.
                return shown + ", stored " + stored + ", reopened " + reopened + ", replaced " + Stored().Split(' ')[0];
            }

            /// <summary>Eigene Daten (neu) with the E-Mail page filled in as the Internetzugang dialog fills it, then Bearbeiten.</summary>
            public string Mail()
            {
                // Start fills Db and Loader for New and Edit.
                AddressHost.Start(out Db, out Loader);
                New(form =>
                {
                    ((Control)Field(form, "EMail")).Text = "erika@muster-bau.de";
                    ((Control)Field(form, "SmtpServer")).Text = "smtp.muster-bau.de";
                    ((Control)Field(form, "SmtpPassword")).Text = "geheim1";
                    ((CheckBox)Field(form, "SmtpSSL")).Checked = ((CheckBox)Field(form, "PopBeforeSmtp")).Checked = ((CheckBox)Field(form, "PopSSL")).Checked = true;
                    ((Control)Field(form, "PopPassword")).Text = "geheim2";
                });
                string shown = null;
                // The edit window shows what the new window stored.
                Edit(form =>
                {
                    shown = string.Join(" ", ((Control)Field(form, "SmtpPassword")).Text, ((CheckBox)Field(form, "SmtpSSL")).Checked, ((CheckBox)Field(form, "PopBeforeSmtp")).Checked,
                        ((Control)Field(form, "PopPassword")).Text, ((CheckBox)Field(form, "PopSSL")).Checked);
                    return true;
                });
                // Null if the edit window never reached its Step.
                return shown;
            }

            /// <summary>The address list's Eigene Daten page with an own company whose logo is stored as the editor stores it.</summary>
            public string ListLogo()
            {
                // No own data are entered through a window here; the rows are inserted directly.
                AddressHost.Start(out Db, out Loader);
                var png = new MemoryStream();
                // A 120 by 60 PNG, the format in which the editor stores logos.
                new Bitmap(120, 60).Save(png, System.Drawing.Imaging.ImageFormat.Png);
                using (IxvoTia.OfficeKit.Data.IDbAccessHelpers h = Db.Open())
                {
                    // PersonID 8 with person type 7, the type of the own companies in these tests.
                    h.InsertData("TPerson", new[] { "PersonID", "PersonTyp_FixedChoiceID", "NachName", "Firma", "Geloescht" }, new object[] { 8, 7, "", "Muster Bau GmbH", false }, false);
                    h.InsertData("TPersonEigenZusaetze", new[] { "PersonID", "Logo" }, new object[] { 8, png.ToArray() }, false);
                }
                string shown = null;
                int ticks = 0;
                var user = new Timer { Interval = 300 };
                user.Tick += (s, e) =>
                {
                    // Waits for the visible address list.
                    Form f = Application.OpenForms.Cast<Form>().FirstOrDefault(x => x.GetType().Name == "PersonVerwaltung" && x.Visible);
                    if (f == null) return;
                    Image logo = ((PictureBox)Field(f, "PBEigenLogo")).Image;
                    // Up to 20 ticks, about 6 seconds, for the logo to appear; after that "no
                    // logo" is recorded.
                    if (logo == null && ++ticks < 20) return;
                    user.Stop();
                    shown = logo == null ? "no logo" : logo.Width + "x" + logo.Height;
                    // Closing the list ends the modal call below.
                    f.Close();
                };
                user.Start();
                // The list is opened on its own-data page configuration.
                Part006.OwnDomainHost.Bounded("KIT.PersonVerwaltung.Allgemein+EigeneDaten", () => ((IxvoTia.OfficeKit.Plugin.HandlingInterfaces.IModalDialogUIHandling)Loader.CreatePluginInstance("KIT.PersonVerwaltung.Allgemein+EigeneDaten")).OpenModal());
                return shown;
            }

            /// <summary>Eigene Daten (neu) with names, the short sender line and a logo; Schließen asks for the test print: Yes.</summary>
            public string TestPrint()
            {
                // With the print manager, whose deployment Start runs first.
                AddressHost.Start(out Db, out Loader, "023_IxvoTia/IxvoTia.Wo5.PrintManager.dll");
                string printer = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "ListLabel12 printer");
                // Files present before the run are excluded from the count below.
                var before = Directory.Exists(printer) ? Directory.GetFiles(printer).ToList() : new List<string>();
                // Print true: the test-print question after Schließen gets Yes.
                New(form =>
                {
                    object mask = Field(form, "Stammdaten");
                    ((Control)Field(mask, "_Vorname")).Text = "Erika";
                    ((Control)Field(mask, "_Nachname")).Text = "Muster";
                    ((Control)Field(form, "EigeneAnschriftInAdr")).Text = "Muster Bau GmbH, Hauptstraße 1";
                    object box = Field(form, "Logo");
                    box.GetType().GetMethod("PasteImage").Invoke(box, new object[] { Logo(600, 300) });
                }, true);
                // Single requires exactly one new file in the printer folder.
                string printed = Directory.GetFiles(printer).Except(before).Single();
                // Lines with the own-data prefix, prefix cut off, kept only for the four keys the
                // test checks.
                return string.Join("|", File.ReadAllLines(printed).Where(l => l.StartsWith("Dokument.Eigendaten."))
                    .Select(l => l.Substring("Dokument.Eigendaten.".Length))
                    .Where(l => new[] { "Vorname:", "Nachname:", "Anschrift Absender kurz:", "LogoDPI:" }.Any(l.StartsWith)));
            }
        }
    }

    /// <summary>
    /// Eigene Daten (verwalten) behind the licence gate, in a domain of its own: a customer and an own company saved through
    /// the page's refresh service; its refresh, run on the saving thread, loads the saved keys into the page's set restricted
    /// by the service's extra refresh condition only (005 AddRefreshedRows_Online), not by the set's WHERE.
    /// </summary>
    public sealed class OwnCompaniesPageTests : IDisposable
    {
        /// <summary>
        /// One domain per test instance, unloaded in Dispose.
        /// </summary>
        readonly AppDomain Domain = AppDomain.CreateDomain("Part022OwnPage", null, new AppDomainSetup { ApplicationBase = AppDomain.CurrentDomain.BaseDirectory });

        public void Dispose()
        {
            AppDomain.Unload(Domain);
        }

        [Fact]
        public void TheOwnCompaniesPageTakesOnlyOwnCompaniesFromARefresh()
        {
            var In = (Inside)Domain.CreateInstanceAndUnwrap(typeof(Inside).Assembly.FullName, typeof(Inside).FullName);
            // Only the row of person type 7 is expected in the own-companies page.
            Assert.Equal("7 Zweig AG", In.Listed());
        }

        public sealed class Inside : MarshalByRefObject
        {
            const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;

            /// <summary>
            /// Opens the address list's own-data page, saves a customer and an own company through
            /// the page's refresh service and lists what the page's table holds a few ticks later.
            /// </summary>
            public string Listed()
            {
                Part005.Wo5Database db;
                IxvoTia.OfficeKit.RemoteLoader.Loader loader;
                AddressHost.Start(out db, out loader);
                string listed = null;
                DataTable own = null;
                int step = 0;
                var user = new Timer { Interval = 300 };
                user.Tick += (s, e) =>
                {
                    // The list window; its base type declares the loader helpers and GetDataSet
                    // used below.
                    Form f = Application.OpenForms.Cast<Form>().FirstOrDefault(x => x.GetType().Name == "PersonVerwaltung" && x.Visible);
                    Type t = f == null ? null : f.GetType().BaseType;
                    object service = null;
                    // once the page's list is bound to its loaded set
                    if (f == null || !((((DataGridView)f.GetType().GetField("DGVMainPersonenEigen", Any).GetValue(f)).DataSource as BindingSource)?.List is DataView)
                        || !((Dictionary<string, object>)t.GetField("DataSetKey2LoaderHelpers", Any).GetValue(f)).TryGetValue("Eigeneadressen", out service)) return;
                    // The first qualifying tick saves; the step test then counts the later ones.
                    if (step++ == 0)
                    {
                        // The page's own TPerson table; it is read again after the refresh.
                        own = ((DataSet)t.GetMethod("GetDataSet", Any, null, new[] { typeof(string) }, null).Invoke(f, new object[] { "Eigeneadressen" })).Tables["TPerson"];
                        // Clone copies the schema without rows, so the saved set has the page's
                        // columns.
                        DataSet saved = own.DataSet.Clone();
                        // Negative keys mark new rows: a customer (type 1) and an own company
                        // (type 7).
                        foreach (object[] person in new[] { new object[] { -1, 1, "Mayer Bau GmbH" }, new object[] { -2, 7, "Zweig AG" } })
                        {
                            DataRow r = saved.Tables["TPerson"].NewRow();
                            r["PersonID"] = person[0];
                            r["PersonTyp_FixedChoiceID"] = person[1];
                            r["_v_fs_Firma"] = person[2];
                            r["_i_Geloescht"] = false;
                            saved.Tables["TPerson"].Rows.Add(r);
                        }
                        ((IxvoTia.OfficeKit.Data.IRefreshService)service).UpdateDataSet(saved, null, IxvoTia.OfficeKit.Data.RefreshType.Default);
                    }
                    else if (step > 5)
                    {
                        // Reached on the sixth qualifying tick, five after the save, about 1.5
                        // seconds later.
                        user.Stop();
                        // Type and company of each row, joined by commas.
                        listed = string.Join(", ", own.Rows.Cast<DataRow>().Select(r => r["PersonTyp_FixedChoiceID"] + " " + r["_v_fs_Firma"]));
                        f.Close();
                    }
                };
                user.Start();
                // Returns when the list closes; listed stays null if it never reached the check.
                Part006.OwnDomainHost.Bounded("KIT.PersonVerwaltung.Allgemein+EigeneDaten", () => ((IxvoTia.OfficeKit.Plugin.HandlingInterfaces.IModalDialogUIHandling)loader.CreatePluginInstance("KIT.PersonVerwaltung.Allgemein+EigeneDaten")).OpenModal());
                return listed;
            }
        }
    }

    /// <summary>
    /// Kunde (neu) behind the licence gate, in a domain of its own, on a data database with the number ranges new own data get
    /// (022 PersonEigen) and an agent: a new customer shows the next number of the customer range when its window opens and
    /// stores it; the agent chosen on "Konto und Vertreter" is stored as the customer's TPersonRelationZuPerson row and shown again;
    /// what the address picker's "bearbeiten..." hands the customer editor's service is stored on the customer.
    /// </summary>
    public sealed class NewCustomerNumberAndAgentTests : IDisposable
    {
        /// <summary>
        /// One domain per test instance, unloaded in Dispose.
        /// </summary>
        readonly AppDomain Domain = AppDomain.CreateDomain("Part022Number", null, new AppDomainSetup { ApplicationBase = AppDomain.CurrentDomain.BaseDirectory });

        public void Dispose()
        {
            AppDomain.Unload(Domain);
        }

        Inside In
        {
            // Each access creates a new Inside, so the state fields below do not carry over
            // between tests.
            get { return (Inside)Domain.CreateInstanceAndUnwrap(typeof(Inside).Assembly.FullName, typeof(Inside).FullName); }
        }

        [Fact]
        public void TwoNewCustomersShowAndStoreTheNextNumbersOfTheCustomerRange()
        {
            // The range counts from 0 in steps of 1, so the first two customers get K_0001 and
            // K_0002, shown and stored.
            Assert.Equal("K_0001 K_0002, Erster K_0001, Zweiter K_0002", In.Numbers());
        }

        [Fact]
        public void TheAgentOfANewCustomerIsStoredAndShownOnReopening()
        {
            // The stored relation's related PersonID, then the agent's key and info text shown on
            // reopening.
            Assert.Equal("9, 9 Vogel Vertrieb, Vogel", In.Agent());
        }

        [Fact]
        public void TheDeliveryAddressOfANewCustomerIsStoredAndShownOnReopening()
        {
            Assert.Equal("Lager Nord, Hafenweg 2, 20457 Hamburg, Lager Nord Hamburg", In.Delivery());
        }

        [Fact]
        public void TheAddressPickersSaveServiceStoresTheChangedStreetAndAccount()
        {
            // Fax typed at creation stays; no e-mail is stored, so its empty value leaves the
            // trailing space.
            Assert.Equal("True|Neue Str. 2|Kunz 70050000 Landesbank 123456|089 1234567 ", In.Picked("Strasse", "Neue Str. 2", "Inhaber", "Kunz", "BLZ", "70050000", "Bank", "Landesbank", "Kontonummer", "123456"));
        }

        [Fact]
        public void TheAddressPickersSaveServiceStoresTheChangedFaxAndEmail()
        {
            // No street and no account row, so those parts are empty; fax and e-mail are the new
            // values.
            Assert.Equal("True|||089 1234568 neu@kunz.de", In.Picked("Fax", "089 1234568", "EMail", "neu@kunz.de"));
        }

        [Fact]
        public void TheNumberButtonDrawsFromTheRangeOfTheStandardOwnCompany()
        {
            // The second own company's range, prefix X_, and no box text.
            Assert.Equal("X_0001 ", In.NumberButton());
        }

        [Fact]
        public void TheAgentsCustomersPageShowsEachNameColumnOnce()
        {
            Assert.Equal("Kundennummer Vorname Nachname Firma Strasse PLZ Ort | K_0007 Kunz", In.AgentsCustomers());
        }

        [Fact]
        public void TheAddressListShowsNoDeleteFlagColumn()
        {
            Assert.DoesNotContain("Geloescht", In.MainColumns());
        }

        [Fact]
        public void TheAddressWindowShowsTheStoredRating()
        {
            Assert.Equal("Gesperrt True", In.Rating(3));
        }

        [Fact]
        public void TheAddressWindowShowsTheNormalRatingsPictureOnReopening()
        {
            Assert.Equal("Normal True", In.Rating(1));
        }

        [Fact]
        public void ThePriceGroupsChosenForNewCustomersAreStoredAndShownOnReopening()
        {
            Assert.Equal("Preisgruppe1 Preisgruppe2 Preisgruppe3 Preisgruppe4 Preisgruppe5 | Erster 1 Preisgruppe1, Zweiter 3 Preisgruppe3", In.PriceGroups());
        }

        [Fact]
        public void AClickAnywhereOnTheRatingBoxDropsItsList()
        {
            // Empty: every clicked point dropped the list.
            Assert.Equal("", In.RatingBoxPointsNotDropping());
        }

        [Fact]
        public void TheAddressListShowsARatedCustomersRatingPicture()
        {
            // Three rated customers get three distinct picture colours, numbered in the order
            // first seen; the unrated one shows nothing.
            Assert.Equal("Kunz 1, Lang 2, Mohr 3, Nagel -", In.RatingPictures());
        }

        [Fact]
        public void TheAgentsCustomersPageShowsNoInfoLabelOverItsGrid()
        {
            Assert.False(In.InfoLabelShown());
        }

        [Fact]
        public void ANewAddressFromThePickerWithoutNameIsNotStoredWithoutTheNumberAskedForInTheOpenedWindow()
        {
            // The number editor was shown, and no customer with that name was stored.
            Assert.Equal("True|0", In.PickedNew());
        }

        [Fact]
        public void TheAgentsCustomerEditedByADoubleClickStaysSelected()
        {
            // The name in the opened window, then the key of the row still selected.
            Assert.Equal("Lang 12", In.AgentsCustomerEdited());
        }

        public sealed class Inside : AddressWindows
        {
            /// <summary>
            /// Own company 8, agent 9 of person type 5 and a customer range owned by 8; every test
            /// here calls it first.
            /// </summary>
            void Start()
            {
                AddressHost.Start(out Db, out Loader);
                using (IxvoTia.OfficeKit.Data.IDbAccessHelpers h = Db.Open())
                {
                    h.InsertData("TPerson", new[] { "PersonID", "PersonTyp_FixedChoiceID", "NachName", "Firma", "Geloescht" }, new object[] { 8, 7, "", "Eigen GmbH", false }, false);
                    h.InsertData("TPerson", new[] { "PersonID", "PersonTyp_FixedChoiceID", "NachName", "Firma", "Geloescht" }, new object[] { 9, 5, "Vogel", "Vogel Vertrieb", false }, false);
                    // Same customer range as in NewCustomer.Enter, prefix "K_" and format "0000".
                    h.InsertData("TPersonNummer", new[] { "PersonID", "PersonTyp_FixedChoiceID", "Start", "Aktuell", "Maximum", "IncrementValue", "PraeFix", "NummerFormat" },
                        new object[] { 8, 1, 0, 0, 100000, (byte)1, "K_", "0000" }, false);
                }
            }

            /// <summary>
            /// Opens the window, waits for its number (reserved in the background) and its OK (enabled when the reservation
            /// has ended), fills it in and closes it with OK. A window not shown or not closed within 2 minutes is hidden and fails.
            /// </summary>
            string Open(string Id, Action<Form> Fill, params object[] Key)
            {
                // Key goes to the loader with the id, so Bearbeiten windows open the given
                // customer.
                var window = (IxvoTia.OfficeKit.Plugin.HandlingInterfaces.IModalDialogUIHandling)Loader.CreatePluginInstance(Id, Key);
                // shown receives the window's number, stuck the timeout text.
                string shown = null, stuck = null;
                int ticks = 0, waited = 0;
                bool clicked = false;
                // Forms already hidden by the timeout, so each is hidden only once.
                var closed = new HashSet<Form>();
                var user = new Timer { Interval = 300 };
                user.Tick += (s, e) =>
                {
                    // The visible customer window, searched for on each tick.
                    Form form = Application.OpenForms.Cast<Form>().FirstOrDefault(x => x.GetType().Name == "PersonDiskret" && x.Visible);
                    // 400 ticks at 300 ms are 120 seconds.
                    if (++waited > 400)
                    {
                        // The first timeout text is kept; it names the stage the window reached.
                        stuck = stuck ?? Id + (form == null ? ": no window shown within 2 minutes" : clicked ? ": not closed by its OK within 2 minutes" : ": its OK not enabled within 2 minutes");
                        // each hidden once, by a posted call, the top one first (one shown later on a later tick): a modal loop ends when its
                        // window is hidden, while a closing window asks first and a box without Cancel refuses Close
                        foreach (Form open in Application.OpenForms.Cast<Form>().Where(x => x.Visible && closed.Add(x)).Reverse().ToList()) open.BeginInvoke((Action)open.Hide);
                        return;
                    }
                    // Waits for the window and its enabled OK, then up to 20 more ticks for the
                    // number; shown is assigned during the check, so it holds the number read
                    // last, possibly empty.
                    if (clicked || form == null || !((Button)Field(form, "OkButtonOK")).Enabled || string.IsNullOrEmpty(shown = ((IxvoTia.Wo5.GUITools.OKMaskSearch)Field(form, "Stammdaten")).Kundennummer) && ++ticks < 20) return;
                    // Set before Fill, so each window is filled and clicked only once.
                    clicked = true;
                    Fill(form);
                    ((Button)Field(form, "OkButtonOK")).PerformClick();
                };
                user.Start();
                // Returns when the window has closed or been hidden.
                window.OpenModal();
                user.Stop();
                // A timeout fails the calling test with the stage text.
                if (stuck != null) throw new TimeoutException(stuck);
                // Number the window showed before it was filled.
                return shown;
            }

            /// <summary>
            /// A fill step typing the given surname into the mask.
            /// </summary>
            static Action<Form> Named(string Name)
            {
                return form => { object mask = Field(form, "Stammdaten"); ((Control)Field(mask, "_Nachname")).Text = Name; };
            }

            public string Numbers()
            {
                Start();
                // Each Open returns the number its window showed; two windows in sequence draw two
                // numbers.
                string shown = Open("KIT.PersonDiskret.NeuVonTemplate+Kunde", Named("Erster")) + " " + Open("KIT.PersonDiskret.NeuVonTemplate+Kunde", Named("Zweiter"));
                // Customers (type 1) with their stored numbers, in key order.
                using (IxvoTia.OfficeKit.Data.IDbAccessHelpers h = Db.Open())
                    return shown + ", " + string.Join(", ", h.DbQueryTable("SELECT p.NachName, z.Nummer FROM TPerson p INNER JOIN TPersonFremdZusaetze z ON z.PersonID = p.PersonID WHERE p.PersonTyp_FixedChoiceID = 1 ORDER BY p.PersonID")
                        .Rows.Cast<DataRow>().Select(r => r[0] + " " + r[1]));
            }

            public string Delivery()
            {
                Start();
                Open("KIT.PersonDiskret.NeuVonTemplate+Kunde", form =>
                {
                    Named("Kunz")(form);
                    var delivery = (IxvoTia.Wo5.GUITools.OKMaskSearch)Field(form, "Lieferanschrift");
                    // The delivery address is set through the mask's properties.
                    delivery.LieferFirma = "Lager Nord"; delivery.LieferStrasse = "Hafenweg 2"; delivery.LieferPLZ = "20457"; delivery.LieferOrt = "Hamburg";
                });
                string shown = null;
                using (IxvoTia.OfficeKit.Data.IDbAccessHelpers h = Db.Open())
                {
                    // The new customer is found by the surname typed.
                    int customer = Convert.ToInt32(h.ExecuteScalarExt("SELECT PersonID FROM TPerson WHERE NachName = 'Kunz'"));
                    // Reopened: the firm and town shown by the delivery mask.
                    Open("KIT.PersonDiskret.Bearbeiten+Kunde", form => { var delivery = (IxvoTia.Wo5.GUITools.OKMaskSearch)Field(form, "Lieferanschrift"); shown = delivery.LieferFirma + " " + delivery.LieferOrt; },
                        new IxvoTia.OfficeKit.DataBase.DataTableTyping.TypedTableTypedKey<IxvoTia.OfficeKit.DataBase.DataTableTyping.TPerson, int>(customer));
                    // Jet's & joins the postcode and the town with a space.
                    return string.Join(", ", h.DbQueryTable("SELECT Firma, Strasse, PLZ & ' ' & Ort FROM TPersonAdresse WHERE PersonID = ?", customer).Rows[0].ItemArray) + ", " + shown;
                }
            }

            /// <summary>
            /// A customer made through Kunde (neu), then the address picker's "bearbeiten..." as 019's OKMaskSearch.Edit_Click calls
            /// it without dialog: the customer editor's service SaveAndExit with the customer's key and the picker's values.
            /// </summary>
            public string Picked(params string[] Values)
            {
                // A customer whose fax is typed at creation.
                Start();
                Open("KIT.PersonDiskret.NeuVonTemplate+Kunde", form => { Named("Kunz")(form); ((Control)Field(form, "Fax")).Text = "089 1234567"; });
                using (IxvoTia.OfficeKit.Data.IDbAccessHelpers h = Db.Open())
                {
                    // key is a separate variable because InvokeService takes it by ref.
                    int customer = Convert.ToInt32(h.ExecuteScalarExt("SELECT PersonID FROM TPerson WHERE NachName = 'Kunz'")), key = customer;
                    // Nachname is always passed; the pairs below add to it or overwrite it.
                    var values = new Dictionary<string, string> { { "Nachname", "Kunz" } };
                    // Values alternate field name and value, so ("Strasse", "Neue Str. 2") becomes
                    // one entry.
                    for (int i = 0; i < Values.Length; i += 2)
                        values[Values[i]] = Values[i + 1];
                    // NotExecuted unless the service call below sets the result.
                    var result = IxvoTia.OfficeKit.Plugin.HandlingInterfaces.KitServiceResult.NotExecuted;
                    using (var call = IxvoTia.OfficeKit.Plugin.PluginCallSession<int>.CreateSession("KIT.PersonDiskretService.Bearbeiten+Kunde", typeof(IxvoTia.OfficeKit.DataBase.DataTableTyping.TPerson).FullName, customer, values))
                        Part006.OwnDomainHost.Bounded("KIT.PersonDiskretService.Bearbeiten+Kunde", () => result = call.InvokeService(null, ref key, "SaveAndExit"));
                    // A stored row's values joined by spaces; DBNull turns into an empty string.
                    Func<string, string> stored = sql => string.Join(" ", h.DbQueryTable(sql, customer).Rows.Cast<DataRow>().SelectMany(r => r.ItemArray));
                    // Whether the service answered OK, then the street, the account and the
                    // communication data.
                    return string.Join("|", result == IxvoTia.OfficeKit.Plugin.HandlingInterfaces.KitServiceResult.OK, stored("SELECT Strasse FROM TPerson WHERE PersonID = ?"), stored("SELECT Inhaber, BLZ, Bank, Konto FROM TZahlungsverkehrKonto WHERE PersonID = ?"),
                        stored("SELECT Fax, Email FROM TPersonKommunikationsDaten WHERE PersonID = ?"));
                }
            }

            /// <summary>A second own company, standard, with its range: the button beside Kundennummer, a box it shows closed.</summary>
            public string NumberButton()
            {
                // The shared seed comes first, then a second own company with its own range.
                Start();
                using (IxvoTia.OfficeKit.Data.IDbAccessHelpers h = Db.Open())
                {
                    h.InsertData("TPerson", new[] { "PersonID", "PersonTyp_FixedChoiceID", "NachName", "Firma", "Geloescht" }, new object[] { 10, 7, "", "Zweite AG", false }, false);
                    h.InsertData("TPersonNummer", new[] { "PersonID", "PersonTyp_FixedChoiceID", "Start", "Aktuell", "Maximum", "IncrementValue", "PraeFix", "NummerFormat" },
                        new object[] { 10, 1, 0, 0, 100000, (byte)1, "X_", "0000" }, false);
                }
                ((IxvoTia.OfficeKit.Plugin.PluginInterfaces.ISettingsManager)Loader.CreatePluginInstance("KIT.SettingsManager.Default")).SetSetting(IxvoTia.OfficeKit.Plugin.SettingsManager.GlobalSetting.StandardEigenPerson, 10);
                string shown = null, box = "";
                var answer = new Timer { Interval = 300 };
                // Any message box is closed and its title recorded; nothing is recorded when none
                // appears.
                answer.Tick += (s, e) => { Form f = Application.OpenForms.Cast<Form>().FirstOrDefault(x => x.GetType().Name == "MessageBoxForm"); if (f != null) { box = f.Text; f.Close(); } };
                answer.Start();
                Open("KIT.PersonDiskret.NeuVonTemplate+Kunde", form =>
                {
                    var mask = (IxvoTia.Wo5.GUITools.OKMaskSearch)Field(form, "Stammdaten");
                    // Cleared, so the number can only come from the button.
                    mask.Kundennummer = "";
                    // The button's click handler is invoked directly on the mask.
                    mask.GetType().GetMethod("BtnSpecCreateKundeNr_Click", Any).Invoke(mask, new object[] { null, EventArgs.Empty });
                    // Read right after the click, before the window stores anything.
                    shown = mask.Kundennummer;
                    Named("Kunz")(form);
                });
                answer.Stop();
                // The drawn number and the box's title, empty when no box appeared.
                return shown + " " + box;
            }

            /// <summary>The address list's agent page, detail page Kunden with the customer whose agent is 9: its visible columns and row.</summary>
            public string AgentsCustomers(Action<Form> Then = null)
            {
                // Seeds, then with Admin set logs on as administrator.
                Start();
                if (Admin) Part005.LogOn.AsAdministrator("Part022", Db.Connection);
                using (IxvoTia.OfficeKit.Data.IDbAccessHelpers h = Db.Open())
                {
                    // Customer 11 with number K_0007, related to agent 9.
                    h.InsertData("TPerson", new[] { "PersonID", "PersonTyp_FixedChoiceID", "NachName", "Geloescht" }, new object[] { 11, 1, "Kunz", false }, false);
                    h.InsertData("TPersonFremdZusaetze", new[] { "PersonID", "Nummer" }, new object[] { 11, "K_0007" }, true);
                    h.InsertData("TPersonRelationZuPerson", new[] { "PersonID", "PersonID_Related" }, new object[] { 11, 9 }, true);
                    if (Then != null)
                    {
                        // A second customer of the same agent, seeded only when Then is given.
                        h.InsertData("TPerson", new[] { "PersonID", "PersonTyp_FixedChoiceID", "NachName", "Geloescht" }, new object[] { 12, 1, "Lang", false }, false);
                        h.InsertData("TPersonRelationZuPerson", new[] { "PersonID", "PersonID_Related" }, new object[] { 12, 9 }, true);
                    }
                }
                string shown = null;
                int ticks = 0;
                // 500 ms here; the list needs several ticks to switch pages and load.
                var user = new Timer { Interval = 500 };
                user.Tick += (s, e) =>
                {
                    Form f = Application.OpenForms.Cast<Form>().FirstOrDefault(x => x.GetType().Name == "PersonVerwaltung" && x.Visible);
                    if (f == null) return;
                    var main = (IxvoTia.Wo5.GUITools.OKNavigator)Field(f, "OkNavigatorContent");
                    var details = (IxvoTia.Wo5.GUITools.OKNavigator)Field(f, "OkNavigatorDetail");
                    var grid = (DataGridView)Field(f, "DGVDetailKundenVonV");
                    // One change per tick: first the main page, then on a later tick the detail
                    // page, once the main grid has rows.
                    if (main.SelectedPage.Name != "Vertreter") main.SelectedPage = main.Pages.First(p => p.Name == "Vertreter");
                    else if (((DataGridView)Field(f, "DGVMainPersonenFremd")).Rows.Count > 0 && details.SelectedPage.Name != "PageDetailKundenVonV")
                        details.SelectedPage = details.Pages.First(p => p.Name == "PageDetailKundenVonV");
                    // Waits for 1 row, or 2 when Then is given, but at most 60 ticks, about 30
                    // seconds.
                    if (grid.Rows.Count < (Then == null ? 1 : 2) && ++ticks < 60) return;
                    user.Stop();
                    // Visible columns in display order, the order a user sees them.
                    var columns = grid.Columns.Cast<DataGridViewColumn>().Where(c => c.Visible).OrderBy(c => c.DisplayIndex).ToList();
                    // The state fields are filled on the same tick as the result.
                    Info = ((Control)Field(f, "DetailKundenVonVLbl")).Visible;
                    Main = string.Join(" ", ((DataGridView)Field(f, "DGVMainPersonenFremd")).Columns.Cast<DataGridViewColumn>().Where(c => c.Visible).Select(c => c.HeaderText));
                    // Headers, then every non-empty shown cell value, each prefixed by a space.
                    shown = string.Join(" ", columns.Select(c => c.HeaderText)) + " |" + string.Concat(grid.Rows.Cast<DataGridViewRow>()
                        .SelectMany(r => columns.Select(c => r.Cells[c.Index].FormattedValue as string)).Where(v => !string.IsNullOrEmpty(v)).Select(v => " " + v));
                    if (Then != null)
                    {
                        int waited = 0;
                        // Started before Then: the double click opens the customer window, whose
                        // name must be read and the window closed before Then appends the row's
                        // key.
                        var editor = new Timer { Interval = 300 };
                        editor.Tick += (s2, e2) =>
                        {
                            Form d = Application.OpenForms.Cast<Form>().FirstOrDefault(x => x.GetType().Name == "PersonDiskret" && x.Visible);
                            // Waits up to 40 ticks for the window and a non-empty surname; Opened
                            // keeps the last text read.
                            if ((d == null || string.IsNullOrEmpty(Opened = ((Control)Field(Field(d, "Stammdaten"), "_Nachname")).Text)) && ++waited < 40) return;
                            editor.Stop();
                            if (d != null) d.Close();
                        };
                        editor.Start();
                        Then(f);
                    }
                    // Closing the list ends the modal call below.
                    f.Close();
                };
                user.Start();
                Part006.OwnDomainHost.Bounded("KIT.PersonVerwaltung.Allgemein+Kunde", () => ((IxvoTia.OfficeKit.Plugin.HandlingInterfaces.IModalDialogUIHandling)Loader.CreatePluginInstance("KIT.PersonVerwaltung.Allgemein+Kunde")).OpenModal());
                // Null if the list never reached its check.
                return shown;
            }

            /// <summary>
            /// The payment's "Adresse neu anlegen" as 019's OKMaskSearch.AsNew_Click calls it without dialog, only the account typed: the
            /// service's check wants a name and opens the window; the name typed there and OK. Whether the number is asked for (the
            /// question then cancelled, the window too) and how many such customers were stored.
            /// </summary>
            public string PickedNew()
            {
                // The service gets an empty number and name but an account holder.
                Start();
                int ticks = 0;
                // True once the number editor has been seen.
                bool asked = false;
                var user = new Timer { Interval = 300 };
                user.Tick += (s, e) =>
                {
                    // The form opened last among the visible ones whose type name contains the
                    // given text.
                    Func<string, Form> shown = name => Application.OpenForms.Cast<Form>().LastOrDefault(x => x.GetType().Name.Contains(name) && x.Visible);
                    Form box = shown("MessageBox"), editor = shown("NumberGroupEditor"), form = shown("PersonDiskret");
                    // A box gets Yes, the number editor Cancel; the customer window is named and
                    // confirmed until the editor has been asked for, then cancelled.
                    if (box != null) box.DialogResult = DialogResult.Yes;
                    else if (editor != null) { asked = true; editor.BeginInvoke((Action)((Button)Field(editor, "BtnCancel")).PerformClick); }
                    else if (form != null && !asked && ++ticks < 50) { Named("Neu")(form); form.BeginInvoke((Action)(() => form.DialogResult = DialogResult.OK)); }
                    else if (form != null) form.BeginInvoke((Action)(() => form.DialogResult = DialogResult.Cancel));
                };
                user.Start();
                var values = new Dictionary<string, string> { { "Kundennummer", "" }, { "Nachname", "" }, { "Inhaber", "Neu" } };
                // The service's SaveAndExit runs with the values and opens its window when the
                // name is missing.
                Part006.OwnDomainHost.Bounded("KIT.PersonDiskretService.NeuVonTemplate+Kunde", () => ((IxvoTia.OfficeKit.Plugin.HandlingInterfaces.IInvokeServiceHandling)Loader.CreatePluginInstance("KIT.PersonDiskretService.NeuVonTemplate+Kunde", null, null, values)).InvokeService("SaveAndExit"));
                user.Stop();
                using (IxvoTia.OfficeKit.Data.IDbAccessHelpers h = Db.Open())
                    return asked + "|" + h.ExecuteScalarExt("SELECT COUNT(*) FROM TPerson WHERE NachName = 'Neu'");
            }

            /// <summary>The agent's Kunden page with two customers: a double-click on the second, the name in the window it opens, closed; the key of the row selected then.</summary>
            public string AgentsCustomerEdited()
            {
                // Logged on as administrator for this run.
                Admin = true;
                AgentsCustomers(f =>
                {
                    var grid = (DataGridView)Field(f, "DGVDetailKundenVonV");
                    // Moves the selection to the second row in the current column.
                    grid.CurrentCell = grid.Rows[1].Cells[grid.CurrentCell.ColumnIndex];
                    // The handler gets the second row through its arguments.
                    f.GetType().GetMethod("DGVDetailKorrespondenz_CellDoubleClick", Any).Invoke(f, new object[] { null, new DataGridViewCellEventArgs(0, 1) });
                    // Key of the row selected after the window has closed.
                    Opened += " " + ((DataRowView)grid.CurrentRow.DataBoundItem)["PersonID"];
                });
                return Opened;
            }

            /// <summary>
            /// State shared between AgentsCustomers and the public methods; Opened and Main hold
            /// texts read there.
            /// </summary>
            string Opened, Main;
            /// <summary>
            /// Info holds the label's visibility read in AgentsCustomers; Admin makes it log on as
            /// administrator.
            /// </summary>
            bool Info, Admin;

            public bool InfoLabelShown()
            {
                Admin = true;
                AgentsCustomers();
                return Info;
            }

            public string MainColumns()
            {
                AgentsCustomers();
                return Main;
            }

            public string Rating(int Stored)
            {
                Start();
                using (IxvoTia.OfficeKit.Data.IDbAccessHelpers h = Db.Open())
                {
                    // Customer 11 with the given rating id, opened below.
                    h.InsertData("TPerson", new[] { "PersonID", "PersonTyp_FixedChoiceID", "NachName", "Geloescht" }, new object[] { 11, 1, "Kunz", false }, false);
                    h.InsertData("TPersonFremdZusaetze", new[] { "PersonID", "PersonBewertung_FixedChoiceID" }, new object[] { 11, Stored }, true);
                }
                string shown = null;
                // The rating box's text and whether its picture has a background image.
                Open("KIT.PersonDiskret.Bearbeiten+Kunde", form => shown = ((Control)Field(form, "Bewertung")).Text + " " + (((Control)Field(form, "BewertungPicture")).BackgroundImage != null),
                    new IxvoTia.OfficeKit.DataBase.DataTableTyping.TypedTableTypedKey<IxvoTia.OfficeKit.DataBase.DataTableTyping.TPerson, int>(11));
                return shown;
            }

            /// <summary>Two new customers, each given the price group of the list's entry 0 / 2 (a list without it: none); the entries, the stored group and the one shown on reopening.</summary>
            public string PriceGroups()
            {
                Start();
                string offered = null;
                // The second value is the index chosen in the price group list.
                foreach (object[] customer in new[] { new object[] { "Erster", 0 }, new object[] { "Zweiter", 2 } })
                    Open("KIT.PersonDiskret.NeuVonTemplate+Kunde", form =>
                    {
                        Named((string)customer[0])(form);
                        var list = (ComboBox)Field(form, "Preisgruppe");
                        // The offered entries as the list shows them; the second window's entries
                        // are the ones kept.
                        offered = string.Join(" ", list.Items.Cast<object>().Select(list.GetItemText));
                        // When the list is too short the index is not set, so no group is chosen.
                        if (list.Items.Count > (int)customer[1]) list.SelectedIndex = (int)customer[1];
                    });
                using (IxvoTia.OfficeKit.Data.IDbAccessHelpers h = Db.Open())
                    return offered + " |" + string.Join(",", h.DbQueryTable("SELECT p.PersonID, p.NachName, z.PersonPreisGruppe_FixedChoiceID FROM TPerson p INNER JOIN TPersonFremdZusaetze z ON z.PersonID = p.PersonID WHERE p.PersonTyp_FixedChoiceID = 1 ORDER BY p.PersonID")
                        .Rows.Cast<DataRow>().Select(r =>
                        {
                            string shown = null;
                            // Each stored customer is reopened to read the group shown.
                            Open("KIT.PersonDiskret.Bearbeiten+Kunde", form => shown = ((Control)Field(form, "Preisgruppe")).Text,
                                new IxvoTia.OfficeKit.DataBase.DataTableTyping.TypedTableTypedKey<IxvoTia.OfficeKit.DataBase.DataTableTyping.TPerson, int>(Convert.ToInt32(r[0])));
                            return " " + r[1] + " " + r[2] + " " + shown;
                        }));
            }

            /// <summary>
            /// A new customer's Bewertung box clicked every 10 pixels along its middle, each click (button down and up) taken by
            /// the control under it as a mouse click is; returns the points where the list did not drop.
            /// </summary>
            public string RatingBoxPointsNotDropping()
            {
                Start();
                var missed = new List<int>();
                Open("KIT.PersonDiskret.NeuVonTemplate+Kunde", form =>
                {
                    Named("Kunz")(form);
                    var box = (ComboBox)Field(form, "Bewertung");
                    // Every 10 pixels from x = 2; in a box 100 wide that clicks at 2, 12, ..., 92.
                    for (int x = 2; x < box.Width; x += 10)
                    {
                        Point at = new Point(x, box.Height / 2);
                        // A visible child under the point takes the click; otherwise the box
                        // itself.
                        Control under = box.GetChildAtPoint(at, GetChildAtPointSkip.Invisible) ?? box;
                        // The point is moved into the child's coordinates when a child takes it.
                        Point p = under == box ? at : new Point(at.X - under.Left, at.Y - under.Top);
                        foreach (int msg in new[] { 0x0201, 0x0202 }) // WM_LBUTTONDOWN, WM_LBUTTONUP
                            typeof(Control).GetMethod("WndProc", Any).Invoke(under, new object[] { Message.Create(under.Handle, msg, (IntPtr)(msg == 0x0201 ? 1 : 0), (IntPtr)((p.Y << 16) | p.X)) });
                        // Closed again after each click, so every point starts from a closed list.
                        if (!box.DroppedDown) missed.Add(x);
                        box.DroppedDown = false;
                    }
                });
                return string.Join(" ", missed);
            }

            /// <summary>The address list with customers rated Normal, Auffällig, Gesperrt and one without: each row's BewPic, its centre's colour numbered as first seen, "-" when nothing shows.</summary>
            public string RatingPictures()
            {
                Start();
                using (IxvoTia.OfficeKit.Data.IDbAccessHelpers h = Db.Open())
                    foreach (var person in new[] { Tuple.Create(11, "Kunz", (object)1), Tuple.Create(12, "Lang", (object)2), Tuple.Create(13, "Mohr", (object)3), Tuple.Create(14, "Nagel", (object)DBNull.Value) })
                    {
                        h.InsertData("TPerson", new[] { "PersonID", "PersonTyp_FixedChoiceID", "NachName", "Geloescht" }, new object[] { person.Item1, 1, person.Item2, false }, false);
                        h.InsertData("TPersonFremdZusaetze", new[] { "PersonID", "PersonBewertung_FixedChoiceID" }, new object[] { person.Item1, person.Item3 }, true);
                    }
                string shown = null;
                int ticks = 0;
                var user = new Timer { Interval = 500 };
                user.Tick += (s, e) =>
                {
                    Form f = Application.OpenForms.Cast<Form>().FirstOrDefault(x => x.GetType().Name == "PersonVerwaltung" && x.Visible);
                    if (f == null) return;
                    var grid = (DataGridView)Field(f, "DGVMainPersonenFremd");
                    // Waits for 4 rows or at most 60 ticks, about 30 seconds.
                    if (grid.Rows.Count < 4 && ++ticks < 60) return;
                    user.Stop();
                    var colours = new List<Color>();
                    // The picture column by its name, the name column by its header.
                    int picture = grid.Columns["BewertungPic"].Index, name = grid.Columns.Cast<DataGridViewColumn>().First(c => c.HeaderText == "Nachname").Index;
                    shown = string.Join(", ", grid.Rows.Cast<DataGridViewRow>().Select(r =>
                    {
                        var image = (Bitmap)r.Cells[picture].FormattedValue;
                        // The pixel in the middle of each row's picture.
                        Color centre = image.GetPixel(image.Width / 2, image.Height / 2);
                        // A transparent centre counts as no picture; each new opaque colour gets
                        // the next number.
                        if (centre.A != 0 && !colours.Contains(centre)) colours.Add(centre);
                        return r.Cells[name].FormattedValue + " " + (centre.A == 0 ? "-" : (colours.IndexOf(centre) + 1).ToString());
                    }).OrderBy(x => x));
                    f.Close();
                };
                user.Start();
                Part006.OwnDomainHost.Bounded("KIT.PersonVerwaltung.Allgemein+Kunde", () => ((IxvoTia.OfficeKit.Plugin.HandlingInterfaces.IModalDialogUIHandling)Loader.CreatePluginInstance("KIT.PersonVerwaltung.Allgemein+Kunde")).OpenModal());
                return shown;
            }

            public string Agent()
            {
                Start();
                // The agent mask is given agent 9 while the window is filled.
                Open("KIT.PersonDiskret.NeuVonTemplate+Kunde", form => { Named("Kunz")(form); ((IxvoTia.Wo5.GUITools.OKMaskSearch)Field(form, "Vertreter")).PersonID = 9; });
                string shown = null;
                using (IxvoTia.OfficeKit.Data.IDbAccessHelpers h = Db.Open())
                {
                    int customer = Convert.ToInt32(h.ExecuteScalarExt("SELECT PersonID FROM TPerson WHERE NachName = 'Kunz'"));
                    // Reopened: the agent's key and its info address text.
                    Open("KIT.PersonDiskret.Bearbeiten+Kunde", form => { var agent = (IxvoTia.Wo5.GUITools.OKMaskSearch)Field(form, "Vertreter"); shown = agent.PersonID + " " + agent.InfoAnschrift; },
                        new IxvoTia.OfficeKit.DataBase.DataTableTyping.TypedTableTypedKey<IxvoTia.OfficeKit.DataBase.DataTableTyping.TPerson, int>(customer));
                    // The stored relation's related PersonID, then what the reopened window
                    // showed.
                    return h.ExecuteScalarExt("SELECT PersonID_Related FROM TPersonRelationZuPerson WHERE PersonID = ?", customer) + ", " + shown;
                }
            }
        }
    }

    /// <summary>
    /// The address list's Aufträge page behind the licence gate, in a domain of its own: a customer's invoice, the page's Drucken
    /// menu "Vorgang" / "als PDF abspeichern" and "in EXCEL Datei abspeichern" (Print_Distinct): the invoice's window prints it
    /// through the print manager (023) into the List &amp; Label stand-in, each file named in the save dialog, not on the printer.
    /// </summary>
    public sealed class DetailPrintTests : IDisposable
    {
        /// <summary>
        /// One domain per test instance, unloaded in Dispose.
        /// </summary>
        readonly AppDomain Domain = AppDomain.CreateDomain("Part022Print", null, new AppDomainSetup { ApplicationBase = AppDomain.CurrentDomain.BaseDirectory });

        public void Dispose()
        {
            AppDomain.Unload(Domain);
        }

        [Fact]
        public void TheDocumentEntriesOfTheOrdersPageWriteAPdfAndAnExcelFile()
        {
            // A new folder for each run, so earlier files cannot count.
            string folder = Path.Combine(Path.GetTempPath(), "ixvotia_t22_print_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            try
            {
                var In = (Inside)Domain.CreateInstanceAndUnwrap(typeof(Inside).Assembly.FullName, typeof(Inside).FullName);
                // Both files by name and with the document number, and no file printed.
                Assert.Equal(new[] { "Rechnung.pdf RE-1001", "Rechnung.xls RE-1001", "printer 0" }, In.Print(folder));
            }
            finally
            {
                // Deleting can fail while a file is still in use; that failure is ignored.
                try { Directory.Delete(folder, true); } catch (IOException) { }
            }
        }

        public sealed class Inside : MarshalByRefObject
        {
            const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;

            public string[] Print(string Folder)
            {
                Part005.Wo5Database db;
                IxvoTia.OfficeKit.RemoteLoader.Loader loader;
                // Loads the document plug-in and the print manager besides the address plug-in.
                AddressHost.Start(out db, out loader, "027_IxvoTiaWo5Vorgang/IxvoTia.Wo5.Vorgang.dll", "023_IxvoTia/IxvoTia.Wo5.PrintManager.dll");
                Part005.LogOn.AsAdministrator("Part022", db.Connection);      // the Excel entries need the right to print sales data
                using (IxvoTia.OfficeKit.Data.IDbAccessHelpers h = db.Open())
                {
                    // The value InsertData returns serves as the customer's PersonID below.
                    object customer = h.InsertData("TPerson", new[] { "PersonTyp_FixedChoiceID", "NachName", "Firma", "Geloescht" }, new object[] { 1, "Kunde", "Mustermann GmbH", false }, true);
                    h.InsertData("TPersonFremdZusaetze", new[] { "PersonID" }, new object[] { customer }, true);
                    // Invoice type 11 with number RE-1001, which both files must contain.
                    h.InsertData("TVorgang", new[] { "VorgangTyp_FixedChoiceID", "PersonID_Fremd", "VorgangNummer", "Datum", "Geloescht" }, new object[] { 11, customer, "RE-1001", DateTime.Today, false }, true);
                }
                // First dialog saves the PDF, the second the Excel file.
                string[] names = { "Rechnung.pdf", "Rechnung.xls" };
                int saved = 0;
                // the user names each file in the save dialog
                var user = new Timer { Interval = 300 };
                user.Tick += (s, e) =>
                {
                    // Every visible dialog form found on a tick is answered.
                    foreach (Form g in Application.OpenForms.Cast<Form>().Where(g => g.Visible && g.GetType().FullName.Contains("DialogForm")).ToList())
                    {
                        var all = new List<Control>();
                        // Breadth-first walk collecting every nested control of the dialog.
                        for (var open = new Queue<Control>(new[] { g }); open.Count > 0; )
                            foreach (Control c in open.Dequeue().Controls) { all.Add(c); open.Enqueue(c); }
                        // The last editable combo box takes the file path; saved moves on to the
                        // next name.
                        all.OfType<ComboBox>().Last(c => c.DropDownStyle == ComboBoxStyle.DropDown).Text = Path.Combine(Folder, names[saved++]);
                        // Save button found by English or German text.
                        all.OfType<Button>().First(c => c.Text.Contains("Save") || c.Text.Contains("Speichern")).PerformClick();
                    }
                };
                string printer = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "ListLabel12 printer");
                var before = Directory.Exists(printer) ? Directory.GetFiles(printer).ToList() : new List<string>();
                var steps = new Timer { Interval = 500 };
                steps.Tick += (s, e) =>
                {
                    Form f = Application.OpenForms.Cast<Form>().FirstOrDefault(x => x.GetType().Name == "PersonVerwaltung" && x.Visible);
                    // Waits for the list and a customer row.
                    if (f == null || ((DataGridView)f.GetType().GetField("DGVMainPersonenFremd", Any).GetValue(f)).Rows.Count < 1) return;
                    var pages = (IxvoTia.Wo5.GUITools.OKNavigator)f.GetType().GetField("OkNavigatorDetail", Any).GetValue(f);
                    // The Aufträge detail page is selected on each tick until its grid has a row.
                    pages.SelectedPage = pages.Pages.First(p => p.Name == "PageDetailVorgaenge");
                    if (((DataGridView)f.GetType().GetField("DGVDetailVorgaenge", Any).GetValue(f)).Rows.Count < 1) return;
                    // Stopped before the menu, so the steps run only once.
                    steps.Stop();
                    // The dialog timer runs from here on, while the menu entries open save
                    // dialogs.
                    user.Start();
                    // the page's Drucken button builds its menu; the entries below the heading "Vorgang"
                    f.GetType().GetMethod("CmdPrintDetail_Execute", Any).Invoke(f, new object[] { null, EventArgs.Empty });
                    var menu = (IxvoTia.OfficeKit.Krypton.Toolkit.KryptonContextMenu)f.GetType().GetField("ContextMenuDetail", Any).GetValue(f);
                    var entries = ((IxvoTia.OfficeKit.Krypton.Toolkit.KryptonContextMenuItems)menu.Items[0]).Items.OfType<IxvoTia.OfficeKit.Krypton.Toolkit.KryptonContextMenuItem>().ToList();
                    foreach (string entry in new[] { "als PDF abspeichern", "in EXCEL Datei abspeichern" })
                        entries.Last(i => i.Text == entry).PerformClick();
                    user.Stop();
                    // Closing the list ends the modal call below.
                    f.Close();
                };
                steps.Start();
                Part006.OwnDomainHost.Bounded("KIT.PersonVerwaltung.Allgemein+Kunde", () => ((IxvoTia.OfficeKit.Plugin.HandlingInterfaces.IModalDialogUIHandling)loader.CreatePluginInstance("KIT.PersonVerwaltung.Allgemein+Kunde")).OpenModal(), 5);
                // Each file in the folder by name, sorted, with its document number when found,
                // then the count of new printer files.
                return Directory.GetFiles(Folder).OrderBy(x => x).Select(x => Path.GetFileName(x) + (File.ReadAllText(x).Contains("RE-1001") ? " RE-1001" : ""))
                    .Concat(new[] { "printer " + (Directory.Exists(printer) ? Directory.GetFiles(printer).Except(before).Count() : 0) }).ToArray();
            }
        }
    }

    /// <summary>
    /// A window driver in a test's own domain: the database and loader AddressHost.Start gives, and a reader of a window's or
    /// mask's fields, inherited ones too.
    /// </summary>
    public abstract class AddressWindows : MarshalByRefObject
    {
        /// <summary>
        /// Instance members of any visibility, shared with the subclasses.
        /// </summary>
        protected const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;
        /// <summary>
        /// Set by AddressHost.Start in each subclass's test method before any window helper runs.
        /// </summary>
        protected Part005.Wo5Database Db;
        protected IxvoTia.OfficeKit.RemoteLoader.Loader Loader;

        /// <summary>
        /// Walks the base chain, because private fields of base types are not returned by GetField
        /// on the derived type.
        /// </summary>
        protected static object Field(object o, string name)
        {
            for (Type t = o.GetType(); ; t = t.BaseType)
                if (t.GetField(name, Any) != null) return t.GetField(name, Any).GetValue(o);
        }
    }

    /// <summary>
    /// The address part behind the licence gate in the calling (own) domain: 022's plug-in folder and the shared searches
    /// below the installation base, where data-set URIs look for their definitions, a new data database, the logon and the
    /// host's start with 022, the global tasks and the More plug-ins (folder/assembly); with the print manager (023) the
    /// letterhead and report projects a new installation's config deployment stores. Returns the path of 022's assembly.
    /// </summary>
    static class AddressHost
    {
        /// <summary>
        /// More lists further plug-ins as "folder/assembly" paths relative to the Plugins folder.
        /// </summary>
        internal static string Start(out Part005.Wo5Database Db, out IxvoTia.OfficeKit.RemoteLoader.Loader Loader, params string[] More)
        {
            // Culture-dependent formatting on this thread uses the invariant culture's decimal
            // point.
            System.Threading.Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.InvariantCulture;
            // the List & Label stand-in lies in the install folder
            AppDomain.CurrentDomain.AssemblyResolve += (s, e) =>
            {
                string file = Path.Combine(Part005.Wo5Database.InstallDir, new AssemblyName(e.Name).Name + ".dll");
                return File.Exists(file) ? Assembly.LoadFrom(file) : null;
            };
            string plugins = Path.Combine(IxvoTia.OfficeKit.Helpers.OfficeKitHelpers.GetInstallationBasePath(), "Plugins");
            // The address folder, the shared folder, and the folder of each More entry, e.g.
            // "023_IxvoTia".
            foreach (string folder in new[] { "022_IxvoTiaWo5Personen", "KIT_Shared" }.Concat(More.Select(Path.GetDirectoryName)))
            {
                string into = Path.Combine(IxvoTia.OfficeKit.Helpers.OfficeKitHelpers.GetInstallationBasePath(), "Plugins", folder);
                Directory.CreateDirectory(into);
                foreach (string f in Directory.GetFiles(Path.Combine(Part005.Wo5Database.InstallDir, "Plugins", folder)))
                    File.Copy(f, Path.Combine(into, Path.GetFileName(f)), true);
            }
            Db = new Part005.Wo5Database();
            // Logs on before the host starts.
            Part005.LogOn.As("Part022", Db.Connection);
            IxvoTia.OfficeKit.Plugin.PluginInterfaces.IDataBaseManager dbm;
            IxvoTia.OfficeKit.Plugin.PluginInterfaces.ISettingsManager sm;
            string dll = Path.Combine(IxvoTia.OfficeKit.Helpers.OfficeKitHelpers.GetInstallationBasePath(), "Plugins", "022_IxvoTiaWo5Personen", "IxvoTia.Wo5.Personen.dll");
            // The host gets the address assembly, the global tasks from the install folder and
            // each More assembly below Plugins.
            Loader = Part006.OwnDomainHost.Start(Db, new[] { dll, Path.Combine(Part005.Wo5Database.InstallDir, "Plugins", "KIT.GlobalTasks.dll") }
                .Concat(More.Select(m => Path.Combine(plugins, m))), out dbm, out sm);
            // Only when the print manager is loaded.
            if (More.Any(m => m.StartsWith("023")))
            {
                foreach (string pack in Directory.GetFiles(Path.Combine(plugins, "023_IxvoTia"), "*.ConfigPack"))
                    File.Delete(pack.Replace(IxvoTia.OfficeKit.Helpers.OfficeKitHelpers.GetInstallationBasePath(), IxvoTia.OfficeKit.Helpers.OfficeKitHelpers.GetApplicationDataPath(IxvoTia.Wo5.Constants.Wo5Consts.PrgSectionBase)) + ".done");
                using (var messages = new IxvoTia.OfficeKit.Plugin.Communication.CallbackMessages(null, (sender, message) => { }))
                    new IxvoTia.Wo5.ConfigurationManager.ConfigDeploymentManager().InvokeService(messages);
            }
            // The copied address assembly's path, used by callers to load its types.
            return dll;
        }
    }
}
