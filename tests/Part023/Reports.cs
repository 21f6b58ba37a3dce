/*
 * Exercises the plugin's report containers: the ReportVariables window reading a report's User
 * lines and writing the picked font back, VersionPullUp migrating an old letterhead, saving
 * changes when no user pack is stored, saves racing with another writer, and container and pack
 * equality. Each Inside method runs in the plugin's domain, builds ReportContainer objects through
 * Container, and returns strings or bools that the Fact methods assert on. Tests that touch stored
 * data first log on through Part005.LogOn.As, using either a Wo5Database connection or a
 * connection to a file under a fresh temp folder.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Xunit;

namespace IxvoTia.Tests.Part023
{
    public sealed partial class PrintManagerTests
    {
        public sealed partial class Inside
        {
            /// <summary>ReportVariables' rows of a report, its font, the font picked and the report written back.</summary>
            public string[] ReportVariables(string Report, decimal NewSize)
            {
                // The report text is encoded with Encoding.Default, the same encoding used to
                // decode the rendered report at the end, so names such as G10_SÜ_Menge round-trip.
                object container = Container("ReportFile", Encoding.Default.GetBytes(Report), "DisplayName", "Rechnung");
                // The form is never shown; it is only created, read and disposed.
                using (var window = (Form)New("ReportVariables", container))
                {
                    // Only rows with Num above -1 are kept, and only their first seven columns, in
                    // the order Num|Display|Name|Value|INT|Bool|DispType.
                    var rows = ((DataTable)Get(window, "VarTable")).Rows.Cast<DataRow>().Where(r => (int)r["Num"] > -1)
                        .Select(r => string.Join("|", r.ItemArray.Take(7))).ToArray();
                    // Read before the combo box is changed, so this is the font the window took
                    // from the report.
                    string font = (string)Get(window, "InitFont");
                    // the user picks a font and a size
                    var fonts = (ComboBox)Get(window, "DefaultFont");
                    // Picks whatever entry comes first, which is why the test compares against the
                    // returned selection text rather than a fixed font name.
                    fonts.SelectedIndex = 0;
                    ((NumericUpDown)Get(window, "DefaultFontSize")).Value = NewSize;
                    // With n rows, the result holds the rows, then at n the initial font, at n+1
                    // the selected font and at n+2 the rendered report; the first test has 7 rows,
                    // so these land at r[7], r[8] and r[9].
                    return rows.Concat(new[] { font, fonts.Text, Encoding.Default.GetString((byte[])Call(window, "RenderVariables")) }).ToArray();
                }
            }
        }

        /// <summary>
        /// DefFont carries size 10.0 and face Arial, and the [Font] block holds literal values; the
        /// tests check that the window rewrites both.
        /// </summary>
        const string Header = "[Description]\n DefFont={(0,0,0),10.0,0,-13,0,0,0,Arial}\n[Font]\n{\n FaceName=\"Arial\"\n Size=10.0\n}\n";

        [Fact]
        public void ReportVariablesParsesTheUserLinesAndWritesTheSizeBack()
        {
            // No User8 exists, and the run of User lines stops at Ende, so User9=@Spaet is not
            // parsed: exactly seven rows come back, and r[7] is the font.
            string report = Header +
                " User1=@G20_SB_Preis_ILnettoJI;25\n User2=@X_SB_Summe;auto\n User3=@G10_SÜ_Menge;\"Anzahl\"\n" +
                " User4=@Bool_Briefpapier;True\n User5=@Zeilen;7\n User6=@Titel;\"Kopf\"\n User7=@SB_Rabatt;x\nEnde\n User9=@Spaet;1\n";
            string[] r = In.ReportVariables(report, 12.5m);
            // Num|Display|Name|Value|INT|Bool|DispType
            Assert.Equal(new[] {
                "1|Spalte: Preis (netto)|G20_SB_Preis_ILnettoJI|25|25|False|2",
                "2|Spalte: Summe|X_SB_Summe|auto||False|3",
                "3|Spalte: Menge|G10_SÜ_Menge|Anzahl||False|1",
                "4|Briefpapier|Bool_Briefpapier|True||True|4",
                "5|Zeilen|Zeilen|7|7|False|6",
                "6|Titel|Titel|Kopf||False|7",
                "7|Spalte: Rabatt|SB_Rabatt|x||False|0" }, r.Take(7));
            // font from DefFont without a DefaultFont variable
            Assert.Equal("Arial", r[7]);
            // the first run of variables is rewritten; new font and size go into DefFont and as variables into [Font]
            string written = r[9].Replace("\r\n", "\n");
            // Only the size field (10.0 becomes 12.5) and the face field change; the other DefFont
            // fields are left as they were.
            Assert.Contains("DefFont={(0,0,0),12.5,0,-13,0,0,0," + r[8] + "}\n", written);
            // The literal values in [Font] are replaced by references to the two new variables.
            Assert.Contains(" FaceName=@DefaultFont\n Size=@DefaultFontSize\n", written);
            // Unchanged lines keep their quoting and values.
            Assert.Contains(" User3=@G10_SÜ_Menge;\"Anzahl\"\n User4=@Bool_Briefpapier;True\n", written);
            // The two new variables are numbered on from the last parsed line (7) as User8 and
            // User9 and inserted before Ende; the line after Ende is left as it is.
            Assert.Contains(" User7=@SB_Rabatt;x\n User8=@DefaultFont;\"" + r[8] + "\"\n User9=@DefaultFontSize;12.5\nEnde\n User9=@Spaet;1\n", written);
        }

        [Fact]
        public void ReportVariablesWritesANewSizeOverAWholeNumberSizeVariable()
        {
            // a size stored as a whole number (12) is changed to 14
            string[] r = In.ReportVariables(Header + " User1=@DefaultFontSize;12\n User2=@Zeilen;7\n", 14m);
            // The existing variable is updated in place and written as 14, not 14.0, and no new
            // line is appended, so Zeilen stays User2.
            Assert.Contains(" User1=@DefaultFontSize;14\n User2=@Zeilen;7\n", r[r.Length - 1].Replace("\r\n", "\n"));
        }

        public sealed partial class Inside
        {
            /// <summary>The adapter's letterhead (1.0.13) pulls up a stored layout of the old format.</summary>
            public string[] PullUp(string Template, string Stored, string Connection)
            {
                Part005.LogOn.As("Part023", Connection);
                object template = Container("ReportFile", Encoding.Default.GetBytes(Template), "AbsBreite", 85);
                // The stored page has no AbsBreite, while the template's is 85; the test expects
                // the page to take 85.
                object page = Container("ReportFile", Encoding.Default.GetBytes(Stored), "LogoBreite", 40);
                Set(page, "LogoOben", 30);
                // Version 0.0.0 makes CompareToLatestVersion report the page as older, which the
                // test expects as 1.
                foreach (string v in new[] { "MajorVersion", "MinorVersion", "BuildVersion" })
                    Set(page, v, 0);
                int before = (int)Call(page, "CompareToLatestVersion");
                page = Call(page, "Copy");
                object[] args = { page };
                // Invoke writes by-ref arguments back into the array, so the page is read back
                // from args[0] after the call.
                bool done = (bool)template.GetType().GetMethod("VersionPullUp", Any).Invoke(template, args);
                page = args[0];
                // Returns three strings: the version comparison before, the pull-up result and the
                // comparison after; five page members in a fixed order; and the page's report text
                // with line endings normalised.
                return new[] { before + " " + done + " " + Call(page, "CompareToLatestVersion"),
                    string.Join(" ", new[] { "BorderTop", "AbsBreite", "LogoBreite", "LogoAutomaticSize", "LogoOben" }.Select(m => Get(page, m))),
                    new StreamReader(new MemoryStream((byte[])Get(page, "ReportFile")), Encoding.Default).ReadToEnd().Replace("\r\n", "\n") };
            }

            /// <summary>
            /// Creates an empty ReportContainer and sets just the two members a test needs.
            /// </summary>
            object Container(string A, object ValueA, string B, object ValueB)
            {
                object c = New("LL12PrintAdapter+ReportContainer");
                Set(c, A, ValueA);
                Set(c, B, ValueB);
                return c;
            }

            public bool[] Equality()
            {
                object a = Container("ReportFile", new byte[] { 1, 2, 3 }, "BorderTop", 20);
                object b = Call(a, "Copy");
                bool copy = a.Equals(b);
                Set(b, "BorderTop", 21);
                bool value = a.Equals(b);
                b = Call(a, "Copy");
                Set(b, "ReportFile", new byte[] { 1, 2, 4 });
                bool report = a.Equals(b);
                object pack = New("LL12PrintAdapter+ReportContainerPack"), pack2 = New("LL12PrintAdapter+ReportContainerPack");
                // Only pack gets an empty Reports array; pack2 keeps what its constructor gives
                // it, and the two must still compare equal with the same hash.
                Set(pack, "Reports", Array.CreateInstance(a.GetType(), 0));
                bool packs = pack.Equals(pack2) && pack.GetHashCode() == pack2.GetHashCode();
                // Order: a copy, a changed BorderTop, a changed report, a container against a
                // pack, and the two packs.
                return new[] { copy, value, report, a.Equals(pack), packs };
            }
        }

        [Fact]
        public void VersionPullUpMigratesAnOldLetterheadToTheLatestVersion()
        {
            // A Guid in N format makes the folder unique per run. The template's @Rand is a
            // formula, while the stored layout's @Rand is 15.
            string dir = Path.Combine(Path.GetTempPath(), "ixvotia_t23_" + Guid.NewGuid().ToString("N")), template = "[Layout]\n User1=@Rand;Document_Padding_Top_Min\n User2=@Neu;5\n User3=@Gleich;1\n";
            string stored = "[Object]\n Identifier=Logo\n Condition=Dokument.Eigendaten.Print_AbsenderHeaderLogo\n[Object]\n Identifier=Fuß\n Condition=True\n" +
                " User7=@Gleich;1\n User8=@Rand;15\n User9=@Alt;2\nEnde\n";
            try
            {
                string[] r = In.PullUp(template, stored, "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + Path.Combine(dir, "Wo5_Daten.lw"));
                // 0.0.0 is older (1), migrated, then latest (0)
                Assert.Equal("1 True 0", r[0]);
                // a stored formula becomes the page value; 0 takes the template's; a logo size ends automatic size; a stored logo position stays
                Assert.Equal("15 85 40 False 30", r[1]);
                // start block conditions pulled up, variables merged with the template's, renumbered by name
                Assert.Equal("[Object]\n Identifier=Logo\n Condition=((NOT @Bool_Briefpapier_ILLogo_ausblendenJI) AND Dokument.Eigendaten.Print_AbsenderHeaderLogo)\n" +
                    "[Object]\n Identifier=Fuß\n Condition=(NOT @Bool_Briefpapier_ILFußzeilen_ausblendenJI)\n" +
                    " User1=@Alt;2\n User2=@Gleich;1\n User3=@Neu;5\n User4=@Rand;Document_Padding_Top_Min\nEnde\n", r[2]);
                // the old layout is kept as a backup
                Assert.Single(Directory.GetFiles(Path.Combine(dir, "SharedFiles", "BriefpapierBackup"), "*.backup", SearchOption.AllDirectories));
            }
            finally
            {
                // Only IOException is swallowed, for example while a file is still in use; other
                // failures propagate.
                try { Directory.Delete(dir, true); } catch (IOException) { }
            }
        }

        public sealed partial class Inside
        {
            /// <summary>A layout's changes saved through the adapter while no user pack is stored: the result and the boxes shown.</summary>
            public string[] SaveChangesWithoutUserPack(string Connection)
            {
                Part005.LogOn.As("Part023", Connection);
                // The adapter is built with no manager and a zero handle; these calls only need
                // PrintJobInfos.
                object pa = New("LL12PrintAdapter", null, IntPtr.Zero);
                Set(pa, "PrintJobInfos", new IxvoTia.OfficeKit.Printing.PrintJob("KIT.PersonVerwaltung.Adressen", "Adressen", null));
                var shown = new System.Collections.Generic.List<string>();
                // A Windows Forms timer ticks on this thread while a modal form pumps messages, so
                // it acts as the user while the save blocks.
                var user = new Timer { Interval = 200 };
                user.Tick += (s, e) =>
                {
                    // Copied to a list first because setting DialogResult closes the form, which
                    // changes OpenForms during the loop.
                    foreach (Form f in Application.OpenForms.Cast<Form>().ToList())
                        if (f.GetType().Name.Contains("MessageBox")) { shown.Add(f.Text); f.DialogResult = DialogResult.OK; }
                };
                user.Start();
                try
                {
                    // A null result is turned into "null", followed by the captions of the boxes
                    // the timer closed.
                    return new[] { (string)Call(pa, "StoreReportChanges", Container("DisplayName", "Adressen", "BorderTop", 20)) ?? "null" }.Concat(shown).ToArray();
                }
                finally
                {
                    // Stopped in finally so that a throwing save does not leave the timer running.
                    user.Stop();
                }
            }
        }

        [Fact]
        public void SavingALayoutWithNoUserPackStoredSaysItCannotBeSaved()
        {
            using (var db = new Part005.Wo5Database())
                Assert.Equal(new[] { "null", "Bericht speichern" }, In.SaveChangesWithoutUserPack(db.Connection));
        }

        public sealed partial class Inside
        {
            /// <summary>
            /// A layout saved through the adapter and the list letterhead saved as the Briefpapier window saves it, while
            /// another workstation saves its own layout pack and letterhead under the same names for 3 s: whether each
            /// save returned within 60 s.
            /// </summary>
            public bool[] SavesWhileAnotherWorkstationSaves(string Connection)
            {
                Part005.LogOn.As("Part023", Connection);
                // Each thread sets this principal, so all of them save as the logged-on user.
                System.Security.Principal.IPrincipal user = System.Threading.Thread.CurrentPrincipal;
                object pa = New("LL12PrintAdapter", null, IntPtr.Zero);
                Set(pa, "PrintJobInfos", new IxvoTia.OfficeKit.Printing.PrintJob("KIT.PersonVerwaltung.Adressen", "Adressen", null));
                object theirs = Container("DisplayName", "Adressen Kollege", "BorderTop", 30), theirPack = New("LL12PrintAdapter+ReportContainerPack");
                Array reports = Array.CreateInstance(theirs.GetType(), 1);
                reports.SetValue(theirs, 0);
                Set(theirPack, "Reports", reports);
                var other = new System.Threading.Thread(() =>
                {
                    System.Threading.Thread.CurrentPrincipal = user;
                    // 30 passes with 100 ms pauses take about 3 s, writing the pack and the
                    // letterhead under the names the two saves also use.
                    for (int i = 0; i < 30; i++)
                    {
                        Call(theirPack, "SerializeToDbConfig", "UserLL12Print.KIT.PersonVerwaltung.Adressen", IxvoTia.OfficeKit.Memento.DbConfigLevel.Application, Part.GetName(), false);
                        Call(theirs, "SerializeToDbConfig", "KIT.LL12Print.ListPaper", IxvoTia.OfficeKit.Memento.DbConfigLevel.Global, Part.GetName(), false);
                        System.Threading.Thread.Sleep(100);
                    }
                });
                // Invoked with a null target because it is static; its first parameter is an enum,
                // parsed from "List".
                System.Reflection.MethodInfo setPage = T("LL12PrintAdapter").GetMethod("SetPageReport", Any);
                var returned = new bool[2];
                var saves = new[]
                {
                    new System.Threading.Thread(() => { System.Threading.Thread.CurrentPrincipal = user; Call(pa, "AddReport", Container("DisplayName", "Adressen", "BorderTop", 20)); returned[0] = true; }),
                    new System.Threading.Thread(() =>
                    {
                        System.Threading.Thread.CurrentPrincipal = user;
                        setPage.Invoke(null, new[] { Enum.Parse(setPage.GetParameters()[0].ParameterType, "List"), Container("ReportFile", new byte[] { 1 }, "BorderTop", 25) });
                        returned[1] = true;
                    }),
                };
                other.Start();
                foreach (var save in saves)
                {
                    // Background threads cannot keep the process alive if a save never returns.
                    save.IsBackground = true;
                    save.Start();
                }
                // Each save gets up to 60 s, so up to 120 s in all; a save that has not finished
                // leaves its flag false.
                foreach (var save in saves)
                    save.Join(TimeSpan.FromSeconds(60));
                // Waits for the other writer without a timeout before returning.
                other.Join();
                return returned;
            }
        }

        [Fact]
        public void SavesThatAnotherWorkstationOverwritesEndTheirWait()
        {
            using (var db = new Part005.Wo5Database())
                Assert.Equal(new[] { true, true }, In.SavesWhileAnotherWorkstationSaves(db.Connection));
        }

        [Fact]
        public void LetterheadsAndPacksAreEqualByTheirStoredForm()
        {
            // copy equal; another margin, report or type unequal; an empty pack equals a new one, same hash
            Assert.Equal(new[] { true, false, false, false, true }, In.Equality());
        }
    }
}
