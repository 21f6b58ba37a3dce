/*
 * Drives a database-tools assembly, loaded by path from the install directory, through reflection
 * against two Access databases made fresh for each test in its own temporary folder. The
 * constructor creates the user and data databases and enters the data one in the user database as
 * "Standard"; Dispose runs pending finalizers, then deletes the folder. Open, Scalar and Call give
 * short-lived connections and reflective calls that unwrap exceptions. The nested Window loads a
 * tools plugin through the local Loader and clicks its buttons while a timer answers modal
 * dialogs. Tests that need a logged-on user swap Thread.CurrentPrincipal through Logon.As and put
 * it back in finally, some also dropping the loader's manager singletons through Logoff.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Remoting;
using System.Security.Principal;
using System.Threading;
using IxvoTia.OfficeKit.Data;
using IxvoTia.OfficeKit.DataBase.DataTableTyping;
using IxvoTia.OfficeKit.Logon;
using IxvoTia.OfficeKit.Plugin.HandlingInterfaces;
using IxvoTia.OfficeKit.Plugin.PluginInterfaces;
using IxvoTia.OfficeKit.RemoteLoader;
using Xunit;
using static IxvoTia.OfficeKit.Helpers.OperationThread;
using static IxvoTia.Tests.Part005.Wo5Database;

namespace IxvoTia.Tests.Part001
{
    /// <summary>
    /// 001's database tools on the two databases its first start makes (UserRequestHandlers.CreateNewUserDB
    /// and CreateNewDatenDB): version rows, DbTools' backup, restore and reorganize buttons, the structure check.
    /// </summary>
    [Collection("Wo5 database")]     // one database user at a time: the data-access statics are per process
    public class DbToolsTests : IDisposable
    {
        /// <summary>
        /// Loaded once for the whole test class, because the field is static. GetType(..., true) on
        /// it throws TypeLoadException when a name does not resolve, so a renamed type fails the
        /// test at once instead of returning null.
        /// </summary>
        static readonly Assembly Tools = Assembly.LoadFrom(Path.Combine(InstallDir, "Tools", "KIT_DbTools", "IxvoTia.WinOfficePro5.DataBase.dll"));
        /// <summary>
        /// xUnit makes a new instance for each test, so each test gets its own folder and
        /// databases; the "N" format gives 32 hex digits with no hyphens, which keeps the name a
        /// plain folder name.
        /// </summary>
        readonly string Dir = Path.Combine(Path.GetTempPath(), "ixvotia_t1_" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Assigned only in the constructor. The two connection strings come back from the creating
        /// methods and are later handed to Open; DataFile is kept for the takeover tests, which
        /// copy or import the file itself.
        /// </summary>
        readonly string UserConnection, DataConnection, DataFile;

        /// <summary>
        /// Builds the state every test starts from, in the order a first start uses: user database,
        /// then data database, then the data database's entry in the user database. That entry is
        /// the "Standard" name the Window presets and the logon code later look up.
        /// </summary>
        public DbToolsTests()
        {
            // The handler type is resolved from the loaded assembly by its full name, not
            // referenced at compile time, so everything reached through it is called by
            // reflection.
            Type handlers = Tools.GetType("IxvoTia.WinOfficePro5.DataBase.UserRequestHandlers", true);
            Directory.CreateDirectory(Dir);
            DataFile = Path.Combine(Dir, "Wo5_Daten.lw");
            // The method's return value is the connection string of the new user database; the
            // test keeps it and passes it to Open and to the plugins.
            UserConnection = (string)Static(handlers, "CreateNewUserDB", null, Path.Combine(Dir, "Wo5_Benutzer.lw"), DataBaseTypes.Access2000, "");
            // Same call as the line before for the data database, whose file path was kept in
            // DataFile first.
            DataConnection = (string)Static(handlers, "CreateNewDatenDB", null, DataFile, DataBaseTypes.Access2000, "");
            // FirstStart.FinishBenutzerDbActions: the data database enters the user database as "Standard"
            using (IDbAccessHelpers db = Open(UserConnection))
                Static(Tools.GetType("IxvoTia.OfficeKit.DataBase.Maintenance.DataBaseWinOffice5Benutzer", true), "UpdateStandardDataBase",
                       db, "Standard", DataConnection, "Access2000", new byte[16], false, false);
        }

        /// <summary>
        /// Disposes the per-test folder after the test has run.
        /// </summary>
        public void Dispose()
        {
            // Collecting and waiting for finalizers lets objects no longer referenced, such as
            // connections or plugin windows, release handles on the database files before the
            // folder is deleted.
            GC.Collect();
            GC.WaitForPendingFinalizers();
            // Only IOException is swallowed, so a file still held open leaves the folder behind
            // without failing the test; any other exception still propagates.
            try { Directory.Delete(Dir, true); } catch (IOException) { }
        }

        /// <summary>
        /// Returns an already opened helper; the caller owns it and disposes it, which every caller
        /// here does with a using block.
        /// </summary>
        static IDbAccessHelpers Open(string Connection)
        {
            IDbAccessHelpers db = DbAccessHelpers.New("Part001", Connection, DataBaseTypes.Access2000);
            db.Open();
            return db;
        }

        /// <summary>Calls an internal instance method of 001, unwrapping its exception.</summary>
        static object Call(object Target, string Method, params object[] Args)
        {
            // GetMethod by name alone throws AmbiguousMatchException when the method is
            // overloaded, which is why CheckColumn further down is looked up with its parameter
            // types instead of through this helper.
            try
            {
                // BindingFlags.NonPublic lets the tests reach the internal button handlers and
                // checks the plugins do not expose.
                return Target.GetType().GetMethod(Method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Invoke(Target, Args);
            }
            catch (TargetInvocationException ex)
            {
                // Rethrowing the inner exception makes xUnit report the plugin's own exception
                // type and message rather than the reflection wrapper.
                throw ex.InnerException;
            }
        }

        /// <summary>
        /// Opens a new connection for each query and closes it at once, so no connection stays open
        /// between steps that other code must see or change.
        /// </summary>
        static object Scalar(string Connection, string Sql, params object[] Args)
        {
            using (IDbAccessHelpers db = Open(Connection))
                return db.ExecuteScalarExt(Sql, Args);
        }

        /// <summary>
        /// Checks the seed state of the two databases the constructor makes, as the later windows
        /// of the program rely on it.
        /// </summary>
        [Fact]
        public void FirstStartMakesBothDatabasesWithOneVersionRowEachAndTheSeedRows()
        {
            // The third argument is a precision of 3 decimal places, so a stored floating-point
            // 1.3 still compares equal.
            Assert.Equal(1.3, Convert.ToDouble(Scalar(UserConnection, "SELECT [Version] FROM [TVersion]")), 3);
            Assert.Equal(1, Convert.ToInt32(Scalar(UserConnection, "SELECT COUNT(*) FROM [TVersion]")));
            // Only the length of the id is checked, not its value, since a new database gets its
            // own.
            Assert.Equal(20, ((byte[])Scalar(UserConnection, "SELECT [UniqueDbId] FROM [TUniqueDbId]")).Length);

            Assert.Equal(1, Convert.ToInt32(Scalar(DataConnection, "SELECT COUNT(*) FROM [TVersion]")));
            // A string result is compared as an object, so it must be exactly "WinOffice" with the
            // same type the provider returns.
            Assert.Equal("WinOffice", Scalar(DataConnection, "SELECT [Derivat] FROM [TVersion] WHERE [CompanyId] = ?", "KIT"));
            // the inserts after the structure check: one row per member of the typed table's ID enum, none twice
            Assert.Equal(Enum.GetValues(typeof(TPersonTyp_FixedChoice.ID)).Length,
                         Convert.ToInt32(Scalar(DataConnection, "SELECT COUNT(*) FROM [TPersonTyp_FixedChoice]")));
            // The row with id 2 of the person-type list must be flagged as a template.
            Assert.True(Convert.ToBoolean(Scalar(DataConnection, "SELECT [IsTemplate] FROM [TPersonTyp_FixedChoice] WHERE [PersonTyp_FixedChoiceID] = ?", 2)));

            // what the windows of a new database read: the new article's VAT rate and unit, the standard currency
            // (006 sets 1), the templates of letters and of both cash books with the detail row new lines start from
            Assert.Equal(0.19, Convert.ToDouble(Scalar(DataConnection, "SELECT m.[Wert] FROM [TArtikel] a INNER JOIN [TArtikelMWSt_FixedChoice] m ON m.[ArtikelMWSt_FixedChoiceID] = a.[ArtikelMWSt_FixedChoiceID] WHERE a.[ArtikelTyp_FixedChoiceID] = ?", (int)TArtikelTyp_FixedChoice.ID.Artikel_Template)), 3);
            // The new article template's unit is read through its join, so a wrong foreign key
            // fails as well as a wrong name.
            Assert.Equal("Stück", Scalar(DataConnection, "SELECT e.[Bezeichnung] FROM [TArtikel] a INNER JOIN [TArtikelEinheit_FixedChoice] e ON e.[ArtikelEinheit_FixedChoiceID] = a.[ArtikelEinheit_FixedChoiceID] WHERE a.[ArtikelTyp_FixedChoiceID] = ?", (int)TArtikelTyp_FixedChoice.ID.Artikel_Template));
            Assert.Equal("€", Scalar(DataConnection, "SELECT [Symbol] FROM [TWaehrung_FixedChoice] WHERE [Waehrung_FixedChoiceID] = ?", 1));
            foreach (TKorrespondenzTyp_FixedChoice.ID type in new[] { TKorrespondenzTyp_FixedChoice.ID.Brief_Template, TKorrespondenzTyp_FixedChoice.ID.EMail_Template })
                Assert.Equal(1, Convert.ToInt32(Scalar(DataConnection, "SELECT COUNT(*) FROM [TKorrespondenz] WHERE [KorrespondenzTyp_FixedChoiceID] = ?", (int)type)));
            // LaufendeNummer is compared against the text '1', so the column is compared as text,
            // not as a number.
            foreach (TKassenBuchTyp_FixedChoice.ID type in new[] { TKassenBuchTyp_FixedChoice.ID.Normal_Template, TKassenBuchTyp_FixedChoice.ID.Zusatz_Template })
                Assert.Equal(1, Convert.ToInt32(Scalar(DataConnection, "SELECT COUNT(*) FROM [TKassenBuch] b INNER JOIN [TKassenBuchDetail] d ON d.[KassenBuchID] = b.[KassenBuchID] WHERE b.[KassenBuchTyp_FixedChoiceID] = ? AND d.[LaufendeNummer] = '1'", (int)type)));
            // the address templates with the additions row a new address copies (own data: TPersonEigenZusaetze)
            foreach (TPersonTyp_FixedChoice.ID type in new[] { TPersonTyp_FixedChoice.ID.Kunde_Template, TPersonTyp_FixedChoice.ID.Eigen_Template })
                Assert.Equal(1, Convert.ToInt32(Scalar(DataConnection, "SELECT COUNT(*) FROM [TPerson] p INNER JOIN [" + (type == TPersonTyp_FixedChoice.ID.Kunde_Template ? "TPersonFremdZusaetze" : "TPersonEigenZusaetze")
                    + "] z ON z.[PersonID] = p.[PersonID] WHERE p.[PersonTyp_FixedChoiceID] = ?", (int)type)));
            // the templates the SEPA transfer and SEPA own transfer windows load
            foreach (TZahlungsverkehrVorgangTyp_FixedChoice.ID type in new[] { TZahlungsverkehrVorgangTyp_FixedChoice.ID.SEPAUeberweisung_Template, TZahlungsverkehrVorgangTyp_FixedChoice.ID.SEPAEigenUeberweisung_Template })
                Assert.Equal(1, Convert.ToInt32(Scalar(DataConnection, "SELECT COUNT(*) FROM [TZahlungsverkehrVorgang] WHERE [ZahlungsverkehrVorgangTyp_FixedChoiceID] = ?", (int)type)));
            // the signs of the free calculation lists' operators (Mal, Geteilt, Minus, Plus)
            Assert.Equal("*/-+", string.Concat(Enumerable.Range(1, 4).Select(id => Scalar(DataConnection, "SELECT [Operator] FROM [TFreieBerechnungsListeOperator_FixedChoice] WHERE [FreieBerechnungsListeOperator_FixedChoiceID] = ?", id))));
            // row 1, which 017's settings hide in a choice list, is reserved: the first entry added is shown
            foreach (string list in new[] { "TPersonGruppe_FixedChoice", "TVorgangVersandArt_FixedChoice", "TLagerOrt_FixedChoice" })
                Assert.Equal(1, Convert.ToInt32(Scalar(DataConnection, "SELECT COUNT(*) FROM [" + list + "] WHERE [" + list.Substring(1) + "ID] = 1")));
        }

        /// <summary>
        /// Checks that each of the five article price groups has a person price group with the same
        /// id and the same name.
        /// </summary>
        [Fact]
        public void ANewDataDatabaseHasAPersonPriceGroupOfTheKeyAndNameOfEachArticlePriceGroup()
        {
            // Each id is looked up with both conditions of the join; for id 3 the row must read
            // "Preisgruppe3" on both sides, giving "3 Preisgruppe3". An id without such a pair
            // gives no row, the concatenation adds nothing after the space, and the joined string
            // no longer matches.
            Assert.Equal("1 Preisgruppe1, 2 Preisgruppe2, 3 Preisgruppe3, 4 Preisgruppe4, 5 Preisgruppe5", string.Join(", ", Enumerable.Range(1, 5).Select(id => id + " "
                + Scalar(DataConnection, "SELECT p.[Bezeichnung] FROM [TPersonPreisGruppe_FixedChoice] p INNER JOIN [TArtikelPreisGruppe_FixedChoice] a ON a.[Bezeichnung] = p.[Bezeichnung] AND a.[ArtikelPreisGruppe_FixedChoiceID] = p.[PersonPreisGruppe_FixedChoiceID] WHERE p.[PersonPreisGruppe_FixedChoiceID] = ?", id))));
        }

        /// <summary>
        /// The DbTools window KIT.DbTools.&lt;Config&gt;, created and initialized by the loader with the presets the
        /// menu entry's restart passes (FirstStartTools.CallDataBaseAdminstrationTools), driven by its buttons.
        /// </summary>
        sealed class Window
        {
            /// <summary>
            /// Holds the plugin window object itself; it shadows the outer static Tools assembly,
            /// which is why the constructor names DbToolsTests.Tools explicitly.
            /// </summary>
            readonly object Tools;

            /// <summary>
            /// Config selects the tab the window opens on: for example "DB_Backup" looks up the
            /// creation id "KIT.DbTools.DB_Backup" among the plugins the assembly declares.
            /// </summary>
            public Window(string Config, string UserConnection)
            {
                // The local loader is shared by every test in the process.
                Loader loader = Loader.GetLocalLoader();
                // List.Find returns null when no plugin has that creation id.
                PluginHostInfo info = loader.Load(DbToolsTests.Tools.Location).PluginInfo.Find(p => p.InitInfo.PluginCreationId == "KIT.DbTools." + Config);
                // These two presets give the window the user database and the name of the data
                // database entry, the same pair the constructor registered.
                var presets = new Dictionary<string, string> { { "ConStr_DBBenutzer", UserConnection }, { "DBName_DBDaten", "Standard" } };
                // RemotingServices.Unmarshal turns the ObjRef that GetPlugin hands back into an
                // object, whose private fields Control then reads by reflection.
                Tools = RemotingServices.Unmarshal(loader.GetPlugin(new CreationParams(info, new ParamContainer(presets))));
            }

            public System.Windows.Forms.Control Control(string Field)
            {
                // Reads a designer-made control out of the window's private field by name; a wrong
                // name gives a null FieldInfo and a NullReferenceException.
                return (System.Windows.Forms.Control)Tools.GetType().GetField(Field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(Tools);
            }

            /// <summary>A click on the button; the user answers each message box it shows with Yes (or OK).</summary>
            public Window Click(string Button)
            {
                // A WinForms timer ticks on the UI thread only while a message loop runs; a modal
                // message box shown by the button's handler runs such a loop, so the timer can
                // answer it from inside the click.
                using (var answer = new System.Windows.Forms.Timer { Interval = 200 })
                {
                    // Every modal form open at the tick gets DialogResult Yes, which closes it; a
                    // box that opens later is answered on a later tick, about 200 ms after.
                    answer.Tick += (s, e) =>
                    {
                        // OpenForms is copied first so the loop does not enumerate a collection
                        // that closing forms can change under it.
                        foreach (System.Windows.Forms.Form f in new System.Collections.ArrayList(System.Windows.Forms.Application.OpenForms))
                            if (f.Modal)
                                f.DialogResult = System.Windows.Forms.DialogResult.Yes;
                    };
                    // Started before the click, because the click blocks until its dialogs are
                    // closed.
                    answer.Start();
                    // The handler is called directly with a null sender and empty EventArgs, as
                    // the button's Click event would call it; disposing the timer when the using
                    // block ends stops it afterwards.
                    Call(Tools, Button + "_Click", null, EventArgs.Empty);
                }
                // Returns the window so a test can chain Control after Click and read a result
                // box.
                return this;
            }

            /// <summary>
            /// Ticks the radio button naming which backup to read, then presses restore; for
            /// example "OptionLetzte" takes the copy in Backup\Letzte.
            /// </summary>
            public Window Restore(string Option)
            {
                ((System.Windows.Forms.RadioButton)Control(Option)).Checked = true;
                return Click("BtnDB_RestoreBackup");
            }
        }

        /// <summary>
        /// Reads the marker text of the payment-method row 9901 that the backup and restore tests
        /// insert, to tell which copy of the data is current.
        /// </summary>
        string Bezeichnung()
        {
            return (string)Scalar(DataConnection, "SELECT [Bezeichnung] FROM [TVorgangZahlungsArt_FixedChoice] WHERE [VorgangZahlungsArt_FixedChoiceID] = ?", 9901);
        }

        /// <summary>
        /// Changes the same marker row in place; the where clause is passed as a literal SQL
        /// fragment.
        /// </summary>
        void SetBezeichnung(string Text)
        {
            using (IDbAccessHelpers db = Open(DataConnection))
                db.UpdateData("TVorgangZahlungsArt_FixedChoice", "WHERE VorgangZahlungsArt_FixedChoiceID = 9901", new[] { "Bezeichnung" }, new object[] { Text });
        }

        /// <summary>
        /// Two backups of the same data file should leave the older one in Letzte and the newer in
        /// Aktuell, and each restore should bring back the chosen one.
        /// </summary>
        [Fact]
        public void BackupKeepsTheNewestTwoCopiesAndRestoreBringsBackTheChosenOne()
        {
            // The last argument of InsertData is false in every call of this class.
            using (IDbAccessHelpers db = Open(DataConnection))
                db.InsertData("TVorgangZahlungsArt_FixedChoice", new[] { "VorgangZahlungsArt_FixedChoiceID", "Bezeichnung" }, new object[] { 9901, "erste" }, false);
            // Both backups keep the data file's name with ".gz" appended, in two sibling folders
            // under Backup beside the data file.
            string aktuell = Path.Combine(Dir, "Backup", "Aktuell", "Wo5_Daten.lw.gz"), letzte = Path.Combine(Dir, "Backup", "Letzte", "Wo5_Daten.lw.gz");
            // A new Window for each action, as each click in the program comes from a freshly
            // opened tools window.
            new Window("DB_Backup", UserConnection).Click("BtnDB_Backup");
            // After the first backup only Aktuell exists: nothing has been moved to Letzte yet.
            Assert.False(File.Exists(letzte));
            SetBezeichnung("zweite");
            // The second backup moves the first copy ("erste") to Letzte and writes "zweite" to
            // Aktuell.
            new Window("DB_Backup", UserConnection).Click("BtnDB_Backup");
            Assert.True(File.Exists(letzte));
            // 0x1f is the first byte of the gzip header, so Aktuell holds compressed data, not a
            // plain copy.
            Assert.Equal(0x1f, File.ReadAllBytes(aktuell)[0]);      // gzip

            SetBezeichnung("geändert");
            // With the data changed to "geändert", restoring Letzte must bring back the first
            // backup's "erste".
            new Window("DB_RestoreBackup", UserConnection).Restore("OptionLetzte");
            Assert.Equal("erste", Bezeichnung());
            // Restoring Aktuell then reports success in the window's result box and brings back
            // "zweite".
            Assert.Contains("Gesicherte Daten wurden eingelesen.", new Window("DB_RestoreBackup", UserConnection).Restore("OptionAktuell").Control("RtfRestoreBackup_After").Text);
            Assert.Equal("zweite", Bezeichnung());
            // the data as it was before each restore is kept in Restore
            Assert.Single(Directory.GetFiles(Path.Combine(Dir, "Backup", "Restore")));
        }

        /// <summary>
        /// Checks the first-start wizard steps past the usage page by itself when the setup hints
        /// hide that page, while still showing the version page.
        /// </summary>
        [Fact]
        public void TheFirstStartSkipsTheUsagePageWhereSetupHintsHideItThoughTheyShowTheVersionPage()
        {
            // The wizard is a form created with its parameterless constructor.
            var wizard = (System.Windows.Forms.Form)Activator.CreateInstance(Tools.GetType("IxvoTia.WinOfficePro5.DataBase.FirstStart", true));
            // Reads a private instance field of the wizard by name.
            Func<string, object> field = f => wizard.GetType().GetField(f, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(wizard);
            // Hints with a preset and visibility for the version and usage pages; the usage page
            // is hidden with "einzelplatz" as its preset, while the migration page stays visible.
            object hint = Activator.CreateInstance(Tools.GetType("IxvoTia.WinOfficePro5.DataBase.SetupHint", true));
            foreach (var value in new Dictionary<string, object> { { "VersionPre", "test" }, { "VersionVis", true }, { "EinsatzPre", "einzelplatz" }, { "EinsatzVis", false }, { "MigrationVis", true } })
                hint.GetType().GetProperty(value.Key).SetValue(hint, value.Value);
            try
            {
                // Shown first so its load handling has run; the hints set next then replace
                // whatever it read, and the test does not depend on a hint file beside the
                // program.
                wizard.Show();
                // the hints as OnLoad reads them from Setup.Hint beside the program
                wizard.GetType().GetField("SetupHints", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(wizard, hint);
                // The wizard's page navigator, whose selected page is the one on screen.
                object navigator = field("OkNavigatorContent");
                Func<string> page = () => ((System.Windows.Forms.Control)navigator.GetType().GetProperty("SelectedPage").GetValue(navigator)).Name;
                // weiter, weiter: the version page, then the usage page, which goes on by itself
                for (int i = 0; i < 2; i++)
                    field("WizController").GetType().GetMethod("Next").Invoke(field("WizController"), null);
                // The move past the usage page happens on the message loop, so messages are pumped
                // for up to 100 × 20 ms, about two seconds, until the migration page is selected.
                for (int i = 0; i < 100 && page() != "PageMigration"; i++)
                {
                    System.Windows.Forms.Application.DoEvents();
                    Thread.Sleep(20);
                }
                // Fails with the name of the page the wizard stopped on when the two seconds run
                // out.
                Assert.Equal("PageMigration", page());
            }
            finally
            {
                // Disposed even when an assertion fails, so the form does not outlive the test.
                wizard.Dispose();
            }
        }

        /// <summary>
        /// A restore that cannot first write the copy of the current data must not overwrite the
        /// data.
        /// </summary>
        [Fact]
        public void ARestoreWhoseSafetyCopyCannotBeWrittenLeavesTheDataAsTheyAre()
        {
            using (IDbAccessHelpers db = Open(DataConnection))
                db.InsertData("TVorgangZahlungsArt_FixedChoice", new[] { "VorgangZahlungsArt_FixedChoiceID", "Bezeichnung" }, new object[] { 9901, "gesichert" }, false);
            // One backup holding "gesichert" gives the restore a copy to read.
            new Window("DB_Backup", UserConnection).Click("BtnDB_Backup");
            SetBezeichnung("geändert");
            // a folder of the safety copy's name takes its place in Restore
            Directory.CreateDirectory(Path.Combine(Dir, "Backup", "Restore", "Wo5_Daten.lw.gz." + DateTime.Today.ToString("dd.MM.yyyy")));
            Assert.Contains("Gesicherte Daten konnten nicht eingelesen werden.", new Window("DB_RestoreBackup", UserConnection).Restore("OptionAktuell").Control("RtfRestoreBackup_After").Text);
            // The result box reported failure and the marker still holds the changed text, so
            // nothing was restored.
            Assert.Equal("geändert", Bezeichnung());
        }

        /// <summary>
        /// A restore started after the offered backup file disappeared must report failure, not
        /// success.
        /// </summary>
        [Fact]
        public void ARestoreFromABackupFileThatIsGoneIsNotReportedAsDone()
        {
            new Window("DB_Backup", UserConnection).Click("BtnDB_Backup");
            // The window is created while the backup exists, so it still offers Aktuell when the
            // button is pressed.
            var restore = new Window("DB_RestoreBackup", UserConnection);
            // the backup the window offers is gone when the user starts the restore
            File.Delete(Path.Combine(Dir, "Backup", "Aktuell", "Wo5_Daten.lw.gz"));
            // The result box must carry the failure text.
            Assert.Contains("Gesicherte Daten konnten nicht eingelesen werden.", restore.Restore("OptionAktuell").Control("RtfRestoreBackup_After").Text);
        }

        /// <summary>
        /// Reorganizing deletes rows flagged as deleted, keeps deleted templates, and empties
        /// foreign keys that pointed at removed rows.
        /// </summary>
        [Fact]
        public void ReorganizeRemovesSoftDeletedRowsButKeepsTemplatesAndClearsTheirReferences()
        {
            // Id, type and the deleted flag; type 1 is used for customers and type 2 for the
            // template row in this test.
            string[] person = { "PersonID", "PersonTyp_FixedChoiceID", "Geloescht" };
            using (IDbAccessHelpers db = Open(DataConnection))
            {
                // Person 901 is flagged deleted and is the one expected to go.
                db.InsertData("TPerson", person, new object[] { 901, 1, true }, false);       // a deleted customer
                db.InsertData("TPerson", person, new object[] { 902, 1, false }, false);
                // Person 903 is flagged deleted too but is of the template type, so it must stay.
                db.InsertData("TPerson", person, new object[] { 903, 2, true }, false);       // a deleted template
                // An operation pointing at person 901, to see its reference cleared once 901 is
                // removed.
                db.InsertData("TVorgang", new[] { "VorgangID", "VorgangTyp_FixedChoiceID", "PersonID_Fremd", "Geloescht" }, new object[] { 901, 1, 901, false }, false);
            }

            // The success text must appear in the reorganize tab's result box after the click.
            Assert.Contains("Die Daten-Datenbank konnte reorganisiert werden.",
                new Window("DB_Reorganize", UserConnection).Click("BtnDB_Reorganize").Control("RtfDbReorganize_After").Text);
            // The deleted customer is gone.
            Assert.Equal(0, Convert.ToInt32(Scalar(DataConnection, "SELECT COUNT(*) FROM [TPerson] WHERE [PersonID] = ?", 901)));
            // 902, which was never deleted, and the template 903 are both still there: 2 rows.
            Assert.Equal(2, Convert.ToInt32(Scalar(DataConnection, "SELECT COUNT(*) FROM [TPerson] WHERE [PersonID] IN (902, 903)")));
            // The operation stays but its person reference is now NULL.
            Assert.Equal(DBNull.Value, Scalar(DataConnection, "SELECT [PersonID_Fremd] FROM [TVorgang] WHERE [VorgangID] = ?", 901));
        }

        /// <summary>
        /// No tab of the tools window may show a tooltip.
        /// </summary>
        [Fact]
        public void ThePageTabsShowNoToolTipThoughTheDesignerGaveThePagesOne()
        {
            // Krypton shows a page's tooltip (here the designer's "Page ToolTip") only where the navigator allows page
            // tooltips, which the program never does; a tooltip under the pointer took the next click
            var strips = new List<System.Windows.Forms.ToolStrip>();
            // Breadth-first walk over the navigator's whole control tree; the queue starts with
            // the navigator and each dequeued control adds its children.
            for (var open = new Queue<System.Windows.Forms.Control>(new[] { new Window("DB_Backup", UserConnection).Control("OkNavigatorContent") }); open.Count > 0; )
            {
                // Each control is visited once, since a WinForms control has only one parent.
                System.Windows.Forms.Control c = open.Dequeue();
                // Tool strips are collected because the tab headers found here are items on them.
                if (c is System.Windows.Forms.ToolStrip) strips.Add((System.Windows.Forms.ToolStrip)c);
                foreach (System.Windows.Forms.Control child in c.Controls) open.Enqueue(child);
            }
            // Pairs each item with its strip, since whether a tooltip shows depends on the strip's
            // ShowItemToolTips.
            var tabs = strips.SelectMany(s => s.Items.Cast<System.Windows.Forms.ToolStripItem>().Select(i => new { Strip = s, Item = i })).ToList();
            // The backup tab is among the items, so the walk reached the tab headers at all and
            // the next assertion is not vacuous.
            Assert.Contains(tabs, t => t.Item.Text == "Daten sichern");
            // what a pointer resting on a tab shows: its tooltip text, else with AutoToolTip its text, where the strip shows item tooltips
            Assert.Empty(tabs.Where(t => t.Strip.ShowItemToolTips).Select(t => string.IsNullOrEmpty(t.Item.ToolTipText) && t.Item.AutoToolTip ? t.Item.Text : t.Item.ToolTipText)
                             .Where(text => !string.IsNullOrEmpty(text)));
        }

        /// <summary>
        /// Subclasses PrincipalAccess only to reach its protected _CreatePrincipal from a static
        /// helper.
        /// </summary>
        sealed class Logon : PrincipalAccess
        {
            /// <summary>
            /// Logs a test identity on to the given data and user databases on the current thread;
            /// callers save the old principal first and put it back in finally.
            /// </summary>
            public static void As(string Data, string User)
            {
                // A fixed identity with an all-zero 16-byte key.
                var id = new OfficeKitIdentity("test", "Test", new byte[16], 1, "T", "Tester", "", "", "", "", 0, new byte[0]);
                // Thread.CurrentPrincipal applies to the current thread, so the plugins and
                // services called next from this thread see this logon.
                Thread.CurrentPrincipal = new Logon()._CreatePrincipal(id, null, Data, Data, DataBaseTypes.Access2000, User, DataBaseTypes.Access2000, null, null);
            }
        }

        /// <summary>
        /// A verifying structure check must report a missing table and column without changing
        /// anything; the check service then recreates both, keeps the data and sets the version.
        /// </summary>
        [Fact]
        public void StructureCheckReportsAMissingTableAndColumnAndTheCheckServiceRecreatesThem()
        {
            // Type holding the static CheckStructure and MustCheckStructure methods used below.
            Type wo5 = Tools.GetType("IxvoTia.OfficeKit.DataBase.Maintenance.DataBaseWinOffice5", true);
            // The verifier is created with the constructor argument true and passed to
            // CheckStructure; its CheckTable and CheckColumn report through their bool results.
            object verify = Activator.CreateInstance(Tools.GetType("IxvoTia.WinOfficePro5.DataBase.DbVerifyUtil", true), true);
            // Opens a fresh connection for each check, so each answer reflects the file as it is
            // at that moment.
            Func<bool> verified = () =>
            {
                using (IDbAccessHelpers db = Open(DataConnection))
                    return (bool)Call(verify, "CheckTable", db, "TLizenzComputer");
            };
            // a missing column takes the check's other branch (ALTER TABLE ... ADD)
            Func<bool> columnVerified = () =>
            {
                // CheckColumn is found with its four parameter types so that the right overload is
                // chosen.
                using (IDbAccessHelpers db = Open(DataConnection))
                    return (bool)verify.GetType().GetMethod("CheckColumn", new[] { typeof(IDbAccessHelpers), typeof(string), typeof(string), typeof(string) })
                        .Invoke(verify, new object[] { db, "TPerson", "OrtsTeil", "nvarchar(50)" });
            };
            // Both checks pass on a new database before anything is removed.
            Assert.True(verified());
            Assert.True(columnVerified());
            using (IDbAccessHelpers db = Open(DataConnection))
            {
                // A person row with a town, to prove that its data survives when the service
                // recreates the dropped column.
                db.InsertData("TPerson", new[] { "PersonID", "Ort" }, new object[] { 901, "Berlin" }, false);
                // Removes the column the column check asks for.
                db.ExecuteQueryExt("ALTER TABLE [TPerson] DROP COLUMN [OrtsTeil]");
                // Removes the table the table check asks for.
                db.ExecuteQueryExt("DROP TABLE [TLizenzComputer]");
                // a verifying check reports and changes nothing, not even the version row
                db.ExecuteQueryExt("UPDATE [TVersion] SET [Version] = 1.9");
                // Run with the verifier and an empty array.
                Static(wo5, "CheckStructure", db, verify, new object[0]);
                // The version is still 1.9: the verifying run changed nothing.
                Assert.Equal(1.9, Convert.ToDouble(db.ExecuteScalarExt("SELECT [Version] FROM [TVersion]")), 3);
            }
            // Both checks now fail, because the table and column really are missing.
            Assert.False(verified());
            Assert.False(columnVerified());

            // the loader's KIT.DbAdminTools.CheckStructure on the logged-on databases
            IPrincipal before = Thread.CurrentPrincipal;
            try
            {
                Logon.As(DataConnection, UserConnection);
                var service = (IModalServicePlugin)Activator.CreateInstance(Tools.GetType("IxvoTia.OfficeKit.DataBase.Maintenance.DataBaseStructureCheckService", true));
                // The service works on the databases of the current principal, which is why
                // Logon.As comes first; it must return Ok.
                Assert.Equal(KitServiceResult.Ok, service.InvokeService(new OperationFeedback(null)));
            }
            finally
            {
                // Other tests on this thread must not see this logon.
                Thread.CurrentPrincipal = before;
            }
            // The table and column are back.
            Assert.True(verified());
            Assert.True(columnVerified());
            using (IDbAccessHelpers db = Open(DataConnection))
            {
                // The recreated table has exactly one column named ComputerUID.
                Assert.Single(db.GetColumns("TLizenzComputer").Select("COLUMN_NAME = 'ComputerUID'"));
                // The row inserted before the column was dropped keeps its town.
                Assert.Equal("Berlin", db.ExecuteScalarExt("SELECT [Ort] FROM [TPerson] WHERE [PersonID] = ?", 901));
                // The service raised the version from 1.9 to 1.95.
                Assert.Equal(1.95, Convert.ToDouble(db.ExecuteScalarExt("SELECT [Version] FROM [TVersion]")), 3);
                // After the update no further structure check is due.
                Assert.False((bool)Static(wo5, "MustCheckStructure", db));
            }
        }

        /// <summary>
        /// The structure check deletes only duplicate group assignments and keeps each distinct
        /// group of a person and an article.
        /// </summary>
        [Fact]
        public void TheStructureCheckRemovesOnlyTheRepeatedGroupOfAPersonAndOfAnArticle()
        {
            using (IDbAccessHelpers db = Open(DataConnection))
            {
                db.InsertData("TPerson", new[] { "PersonID", "PersonTyp_FixedChoiceID" }, new object[] { 901, 1 }, false);
                db.InsertData("TArtikel", new[] { "ArtikelID", "ArtikelTyp_FixedChoiceID" }, new object[] { 901, 1 }, false);
                // Groups 1, 2, 1: the second 1 is the duplicate that must go, while 2 must stay.
                foreach (int group in new[] { 1, 2, 1 })
                {
                    // Nothing stops a second assignment of the same group, which the insert of the
                    // third value relies on.
                    db.InsertData("TPersonGruppenZuordnung", new[] { "PersonID", "PersonGruppe_FixedChoiceID" }, new object[] { 901, group }, false);
                    db.InsertData("TArtikelGruppenZuordnung", new[] { "ArtikelID", "ArtikelGruppe_FixedChoiceID" }, new object[] { 901, group }, false);
                }
            }
            // the check without the version check: it always reorganizes
            IPrincipal before = Thread.CurrentPrincipal;
            try
            {
                Logon.As(DataConnection, UserConnection);
                var service = (IModalServicePlugin)Activator.CreateInstance(Tools.GetType("IxvoTia.OfficeKit.DataBase.Maintenance.DataBaseStructureCheckService", true));
                // The extra argument false runs the service without its version check, so it
                // reorganizes although the version was never changed.
                Assert.Equal(KitServiceResult.Ok, service.InvokeService(new OperationFeedback(null), false));
            }
            finally
            {
                Thread.CurrentPrincipal = before;
            }
            // the repeated group goes, the person's and the article's other group stays
            using (IDbAccessHelpers db = Open(DataConnection))
            {
                // Ordered by group id, so the remaining rows read "1 2" exactly when one copy of
                // group 1 and the group 2 remain.
                Assert.Equal("1 2", string.Join(" ", db.DbQueryTable("SELECT [PersonGruppe_FixedChoiceID] FROM [TPersonGruppenZuordnung] WHERE [PersonID] = 901 ORDER BY [PersonGruppe_FixedChoiceID]").Rows.Cast<System.Data.DataRow>().Select(r => r[0])));
                // The same for the article's group assignments.
                Assert.Equal("1 2", string.Join(" ", db.DbQueryTable("SELECT [ArtikelGruppe_FixedChoiceID] FROM [TArtikelGruppenZuordnung] WHERE [ArtikelID] = 901 ORDER BY [ArtikelGruppe_FixedChoiceID]").Rows.Cast<System.Data.DataRow>().Select(r => r[0])));
            }
        }

        /// <summary>The user management, created and initialized as FirstStartTools.CallDataBaseAdminstrationTools does on the restart's arguments.</summary>
        IModalUIPlugin UserManagement(byte[] CompanyKey)
        {
            // Find returns null when no plugin has that creation id.
            PluginHostInfo info = Loader.GetLocalLoader().Load(Tools.Location).PluginInfo.Find(p => p.InitInfo.PluginCreationId == "KIT.BenutzerVerwaltung.Allgemein+Benutzer");
            var tool = (IModalUIPlugin)RemotingServices.Unmarshal(Loader.GetLocalLoader().GetPlugin(new CreationParams(info,
                new ParamContainer(UserConnection, "Standard", 1, new byte[20], CompanyKey, 3, 1))));
            // Initialize must come before OpenModal.
            tool.Initialize(null, new IxvoTia.OfficeKit.Plugin.FrameworksGlobalObjects());
            return tool;
        }

        /// <summary>
        /// After one login is added, the login grid must count two rows rather than showing the new
        /// one twice.
        /// </summary>
        [Fact]
        public void TheListOfLoginsShowsOneRowPerLoginAfterANewOne()
        {
            // BenutzerDiskret adds the new login to the list's source and ends its edit, which Mono's data view tells as added twice
            IModalUIPlugin tool = UserManagement(new byte[16]);
            // Reads a private field of the user management by name.
            Func<string, object> field = f => tool.GetType().GetField(f, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(tool);
            ((System.Data.DataRowView)((System.Windows.Forms.BindingSource)field("Logins")).AddNew()).EndEdit();
            // Two is the row count expected once the new login appears a single time.
            Assert.Equal(2, ((System.Windows.Forms.DataGridView)field("LoginGrid")).Rows.Count);
        }

        /// <summary>
        /// Walks the user management as a user would: refused empty name, two new logins with
        /// rights, then reopening one; then checks what was stored.
        /// </summary>
        [Fact]
        public void UserManagementRefusesAnEmptyNameAndStoresTwoNewLoginsWithTheirRightsInTwoAreas()
        {
            // All zero, as the constructor made the first login with the same key; the logon
            // session below must use the same key to validate the passwords.
            byte[] companyKey = new byte[16];       // the key the first start salted the logins with (above)
            IModalUIPlugin tool = UserManagement(companyKey);
            // seen records each form that comes on top; shown records the rights ticked when a
            // login is reopened.
            var seen = new List<string>();
            var shown = new List<string>();
            // The last form handled, so the timer acts once each time a form comes on top and not
            // on every tick.
            System.Windows.Forms.Form top = null;
            // Timer ticks run on the UI thread inside the modal loops of the forms the user
            // management opens.
            using (var user = new System.Windows.Forms.Timer { Interval = 200 })
            {
                Func<object, string, object> field = (o, f) => o.GetType().GetField(f, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(o);
                Func<System.Windows.Forms.Form, string, System.Windows.Forms.CheckedListBox> list = (f, n) => (System.Windows.Forms.CheckedListBox)field(f, n);
                // The click is posted with BeginInvoke, so the modal form it opens runs after the
                // tick has returned, not nested inside it.
                Action<System.Windows.Forms.Form, string> click = (f, b) => f.BeginInvoke(new Action(() => ((System.Windows.Forms.Button)field(f, b)).PerformClick()));
                // a new login: name, password, user, client; rights of all areas from the right unticked down, then in the
                // area ticked the rights from the right ticked down; back to all areas, OK
                Action<System.Windows.Forms.Form, string, string, int, int, int> login = (f, name, password, unticked, area, ticked) =>
                {
                    ((System.Windows.Forms.Control)field(f, "Anmeldenamen")).Text = name;
                    ((System.Windows.Forms.Control)field(f, "Kennwort")).Text = password;
                    ((System.Windows.Forms.Control)field(f, "Kennwort2")).Text = password;
                    ((System.Windows.Forms.Control)field(f, "Vorname")).Text = name;
                    ((System.Windows.Forms.Control)field(f, "Nachname")).Text = "Muster";
                    // The first data database, the only one the constructor registered.
                    list(f, "CheckListMandanten").SetItemChecked(0, true);
                    list(f, "CheckListRechte").SetItemChecked(unticked, false);
                    // Selects the area whose rights are to be edited, then marks it as used.
                    list(f, "CheckListScope").SelectedIndex = area;
                    list(f, "CheckListScope").SetItemChecked(area, true);
                    // Posted to run after the current tick returns; then it ticks the area's
                    // rights, goes back to all areas and closes with OK.
                    f.BeginInvoke(new Action(() =>
                    {
                        list(f, "CheckListRechte").SetItemChecked(ticked, true);
                        list(f, "CheckListScope").SelectedIndex = 0;
                        f.DialogResult = System.Windows.Forms.DialogResult.OK;
                    }));
                };
                // Each tick looks for the topmost visible modal form and acts only when it differs
                // from the one handled last.
                user.Tick += (s, e) =>
                {
                    // the window on top, once each time it comes up
                    System.Windows.Forms.Form f = System.Linq.Enumerable.LastOrDefault(System.Linq.Enumerable.OfType<System.Windows.Forms.Form>(System.Windows.Forms.Application.OpenForms), o => o.Modal && o.Visible);
                    // A form counts again when it comes back on top; after the message box, the
                    // same dialog is entry 4 because top had become the box.
                    if (f != null && f != top)
                    {
                        top = f;
                        // Form type name followed by its caption, the form the expected sequence
                        // further down is written in.
                        seen.Add(f.GetType().Name + f.Text);
                        System.Windows.Forms.Form form = f;
                        // The count picks the step. Trace: list→New, dialog→OK without a name,
                        // box→OK, dialog→Erika, list→New, dialog→Bert, list→edit Erika,
                        // dialog→read rights and Cancel, list→close.
                        switch (seen.Count)
                        {
                            case 1:     // the list of logins: new
                            case 5:     // new again in the same session
                                click(f, "BtnNew");
                                break;
                            case 2:     // OK without a name
                                // Posted so that OK, which brings up the box about the missing
                                // name, does not open that box inside the tick.
                                f.BeginInvoke(new Action(() => form.DialogResult = System.Windows.Forms.DialogResult.OK));
                                break;
                            case 3:     // the dialog's own answer
                                // Closes the box.
                                f.DialogResult = System.Windows.Forms.DialogResult.OK;
                                break;
                            case 4:
                                // Erika: rights from index 2 on in all areas (8), area at index 1,
                                // in that area rights from index 3 on (7).
                                login(f, "Erika", "ab", 1, 1, 3);
                                break;
                            case 6:
                                // Bert: rights from index 5 on in all areas (5), area at index 2,
                                // in that area rights from index 6 on (4).
                                login(f, "Bert", "cd", 4, 2, 6);
                                break;
                            case 7:     // the list: Erika again
                                ((System.Windows.Forms.BindingSource)field(f, "Logins")).Position = 1;
                                click(f, "BtnEdit");
                                break;
                            case 8:     // her rights as the dialog shows them in all areas and in her own area
                                // CheckedIndices as a comma list; the all-areas view must read
                                // "2,3,4,5,6,7,8,9".
                                shown.Add(string.Join(",", System.Linq.Enumerable.Cast<int>(list(f, "CheckListRechte").CheckedIndices)));
                                // Switching to Erika's area at index 1 shows that area's rights,
                                // expected "3,4,5,6,7,8,9".
                                list(f, "CheckListScope").SelectedIndex = 1;
                                shown.Add(string.Join(",", System.Linq.Enumerable.Cast<int>(list(f, "CheckListRechte").CheckedIndices)));
                                // Cancel so that looking at the rights stores nothing.
                                f.DialogResult = System.Windows.Forms.DialogResult.Cancel;
                                break;
                            default:    // the list: close
                                // Any later form, the list coming back on top as the ninth entry,
                                // is closed with OK, which ends OpenModal.
                                f.DialogResult = System.Windows.Forms.DialogResult.OK;
                                break;
                        }
                    }
                };
                user.Start();
                // OpenModal blocks until the list is closed; the timer drives every step
                // meanwhile.
                Part006.OwnDomainHost.Bounded("the user management (new logins, their rights)", () => tool.OpenModal());
            }
            string logins = "BenutzerVerwaltungBenutzerverwaltung", dialog = "BenutzerDiskretBenutzer Einstellungen";
            // Nine forms in order; the message box's caption shows the box came up once, only for
            // the missing name.
            Assert.Equal(new[] { logins, dialog, "MessageBoxFormWinOffice pro 5.3", dialog, logins, dialog, logins, dialog, logins }, seen);
            // The rights as the reopened dialog showed them, in all areas and then in Erika's
            // area.
            Assert.Equal(new[] { "2,3,4,5,6,7,8,9", "3,4,5,6,7,8,9" }, shown);

            // A logon session built with the same key the logins were stored with.
            object logon = Part006.LogonTests.LogonSession(UserConnection, companyKey);
            // name, password, area (Scope_ChoiceID), rights stored in all areas and in the area
            foreach (object[] made in new[] { new object[] { "Erika", "ab", 2, 8, 7 }, new object[] { "Bert", "cd", 3, 5, 4 } })
            {
                // The login's id, found by its nickname.
                int login = Convert.ToInt32(Scalar(UserConnection, "SELECT [AuthentifizierungID] FROM [TAuthentifizierung] WHERE [NickName] = ?", made[0]));
                // the password as the logon checks it (UserManagement.ValidateUser)
                Assert.True(Part006.LogonTests.Validate(logon, login, (string)made[1]));
                // The login is joined to a user that is not flagged deleted and whose surname is
                // the "Muster" the dialog typed.
                Assert.Equal("Muster", Scalar(UserConnection, "SELECT [NachName] FROM [TBenutzer] INNER JOIN [TAuthentifizierung] ON [TBenutzer].[BenutzerID] = [TAuthentifizierung].[BenutzerID] WHERE [AuthentifizierungID] = ? AND [Geloescht] = False", login));
                // The login has access to data database 1, the one ticked in the dialog.
                Assert.Equal(1, Convert.ToInt32(Scalar(UserConnection, "SELECT COUNT(*) FROM [TDataBasesForAuthentifizierung] WHERE [AuthentifizierungID] = ? AND [DataBaseID] = 1", login)));
                // i = 0 counts the rights stored under scope 1 for all areas, i = 1 those under
                // the login's own area; Erika gives 8 and 7, Bert 5 and 4.
                for (int i = 0; i < 2; i++)
                    Assert.Equal(made[3 + i], Convert.ToInt32(Scalar(UserConnection, "SELECT COUNT(*) FROM [TAuthentifizierungRightScope] s INNER JOIN [TAuthentifizierungRightScopeDetail] d ON d.[AuthentifizierungRightScopeID] = s.[AuthentifizierungRightScopeID] WHERE s.[AuthentifizierungID] = ? AND s.[Scope_ChoiceID] = ?", login, i == 0 ? 1 : made[2])));
            }
        }

        /// <summary>
        /// After the box about differing passwords, the first-name box must not keep the mouse, or
        /// the next click and the typing go to it.
        /// </summary>
        [Fact]
        public void AfterTheBoxOfADifferentRepeatVornameHoldsNoMouse()
        {
            // Neu: Kennwort "ab", "cd" in "Kennwort bestätigen", a click into Vorname: the box, OK; Vorname kept the mouse,
            // so the next click into "Kennwort bestätigen" went to Vorname, and the password typed then too
            IModalUIPlugin tool = UserManagement(new byte[16]);
            // Same detection as the test above: each modal that comes on top is handled once.
            var seen = new List<string>();
            // Stays null unless the second step runs, so Assert.False fails if the dialog never
            // got that far.
            bool? held = null;
            System.Windows.Forms.Form top = null;
            using (var user = new System.Windows.Forms.Timer { Interval = 200 })
            {
                user.Tick += (s, e) =>
                {
                    // The topmost visible modal form at this tick.
                    System.Windows.Forms.Form f = System.Linq.Enumerable.LastOrDefault(System.Linq.Enumerable.OfType<System.Windows.Forms.Form>(System.Windows.Forms.Application.OpenForms), o => o.Modal && o.Visible);
                    if (f == null || f == top)
                        return;
                    top = f;
                    seen.Add(f.GetType().Name);
                    // Reads a private control field of the form on top by name.
                    Func<string, System.Windows.Forms.Control> field = n => (System.Windows.Forms.Control)f.GetType().GetField(n, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(f);
                    // Posted so the new-login dialog opens outside the tick.
                    if (seen.Count == 1)        // the list of logins: Neu
                        f.BeginInvoke(new Action(() => ((System.Windows.Forms.Button)field("BtnNew")).PerformClick()));
                    else if (seen.Count == 2)
                        f.BeginInvoke(new Action(() =>
                        {
                            // Two differing passwords, with focus in the repeat field so that
                            // leaving it compares them.
                            field("Kennwort").Text = "ab";
                            field("Kennwort2").Text = "cd";
                            field("Kennwort2").Focus();
                            System.Windows.Forms.Control vorname = field("Vorname");
                            // WndProc is protected, so it is called through reflection; the
                            // message goes straight to Vorname's window procedure for the click
                            // described above, and the box it leads to is answered by later ticks.
                            typeof(System.Windows.Forms.Control).GetMethod("WndProc", BindingFlags.Instance | BindingFlags.NonPublic)
                                .Invoke(vorname, new object[] { System.Windows.Forms.Message.Create(vorname.Handle, 0x201, (IntPtr)1, IntPtr.Zero) });
                            // Whether Vorname holds the mouse capture once that call has returned.
                            held = vorname.Capture;
                            // the repeat made right, so the dialog closes
                            field("Kennwort2").Text = "ab";
                            field("Kennwort2").Focus();
                            vorname.Focus();
                            // Cancel closes the dialog without storing a login.
                            f.DialogResult = System.Windows.Forms.DialogResult.Cancel;
                        }));
                    else        // the box, then the list again
                        f.DialogResult = System.Windows.Forms.DialogResult.OK;
                };
                user.Start();
                Part006.OwnDomainHost.Bounded("the user management (a new login's repeated password)", () => tool.OpenModal());
            }
            // Only the first three forms are checked: the list, the dialog and the box.
            Assert.Equal(new[] { "BenutzerVerwaltung", "BenutzerDiskret", "MessageBoxForm" }, seen.Take(3));
            // bool? false, so a null left over because the second step never ran fails too.
            Assert.False(held);
        }

        /// <summary>
        /// Pressing OK in the backup tab before any backup writes the reminder settings to
        /// Backup_Info.ini beside the data file.
        /// </summary>
        [Fact]
        public void StartenBeforeTheFirstBackupStoresTheReminderSettings()
        {
            new Window("DB_Backup", UserConnection).Click("BtnOK");
            // The ini file is read as plain text; only the presence of the two lines is checked.
            string ini = File.ReadAllText(Path.Combine(Dir, "Backup_Info.ini"));
            // A reminder period of 7 days.
            Assert.Contains("BackupErinnernAlleXTage=7", ini);
            Assert.Contains("BackupErinnern=-1", ini);
        }

        /// <summary>
        /// The file menu's structure check must receive 0 from the database manager after the check
        /// service ran.
        /// </summary>
        [Fact]
        public void TheStructureCheckOfTheFileMenuGetsTheCheckServicesSuccessAsTheWindowReadsIt()
        {
            IPrincipal before = Thread.CurrentPrincipal;
            try
            {
                // The manager works on the logged-on databases.
                Logon.As(DataConnection, UserConnection);
                IDataBaseManager manager;
                IxvoTia.OfficeKit.Plugin.PluginInterfaces.ISettingsManager settings;
                // The host is started with this logon and no command-line arguments; it returns
                // the loader's database and settings managers through the out parameters.
                using (var db = new Part005.Wo5Database())
                    Part006.OwnDomainHost.Start(db, new string[0], out manager, out settings);
                // Wo5MainWindow.DBStructTest: 0 is "tested and completed"
                Assert.Equal(0, manager.UpdateDataBase(null));
            }
            finally
            {
                // Restores the principal and drops the host's singletons, so the next test starts
                // the host on its own databases.
                Logoff(before);
            }
        }

        /// <summary>The managers of this logon (the loader's singletons) and the host's handler of its requests go with the test, as they go when the program ends.</summary>
        static void Logoff(IPrincipal Before)
        {
            // Restores the principal the test started with.
            Thread.CurrentPrincipal = Before;
            // The loader keeps its singletons in a private dictionary, read here by reflection.
            var singletons = (Dictionary<string, MarshalByRefObject>)typeof(Loader).GetField("Singletons", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Loader.GetLocalLoader());
            // Locked on the dictionary itself while entries are removed from it.
            lock (singletons)
            {
                // Without removing the two managers, a later Start in this process would get the
                // managers bound to this test's databases.
                singletons.Remove("KIT.DataBaseManager.Default");
                singletons.Remove("KIT.SettingsManager.Default");
            }
            // Clears a static field of the error handler by setting it to null.
            typeof(IxvoTia.OfficeKit.ErrorHandling.ErrorHandler).GetField("CallToLocalErrorHandler", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        }

        /// <summary>
        /// Importing a data file of an older structure keeps its rows and brings it to the current
        /// structure.
        /// </summary>
        [Fact]
        public void TheTakeoverOfA5xDataFileKeepsItsRowsAndBringsItsStructureUpToDate()
        {
            // an older data file of this program: two customers and an article, a table and a column of the current schema missing
            using (IDbAccessHelpers db = Open(DataConnection))
            {
                // Two customers and one article whose values must appear unchanged in the imported
                // file.
                db.InsertData("TPerson", new[] { "PersonID", "PersonTyp_FixedChoiceID", "NachName" }, new object[] { 901, 1, "Meier" }, false);
                db.InsertData("TPerson", new[] { "PersonID", "PersonTyp_FixedChoiceID", "NachName" }, new object[] { 902, 1, "Schulze" }, false);
                db.InsertData("TArtikel", new[] { "ArtikelID", "ArtikelTyp_FixedChoiceID", "Nummer" }, new object[] { 901, 1, "A-100" }, false);
                // Degrades the file as the structure test does: a column and a table gone, version
                // 1.9.
                db.ExecuteQueryExt("ALTER TABLE [TPerson] DROP COLUMN [OrtsTeil]");
                db.ExecuteQueryExt("DROP TABLE [TLizenzComputer]");
                db.ExecuteQueryExt("UPDATE [TVersion] SET [Version] = 1.9");
            }
            string taken = Path.Combine(Dir, "Uebernommen", "Wo5_Daten.lw");
            // The import target's folder must exist before the import.
            Directory.CreateDirectory(Path.GetDirectoryName(taken));
            string connection;
            // Imports the constructor's data file into a new file; the call must return true.
            Assert.True((bool)Static(Tools.GetType("IxvoTia.OfficeKit.DataBase.Migration.Import", true), "WinOffice5ToWinOffice51",
                                     new OperationFeedback(null), DataFile, taken, null));
            // The imported file is opened through the tools' own connection-string builder with an
            // empty string and the Access2000 version.
            connection = (string)Static(Tools.GetType("IxvoTia.OfficeKit.DataBase.Maintenance.MSAccess", true), "GetConnectionString", taken, "",
                                        Enum.Parse(Tools.GetType("IxvoTia.OfficeKit.DataBase.Maintenance.MSAccess+DbVersions", true), "Access2000"), false);
            using (IDbAccessHelpers db = Open(connection))
            {
                // Ordered by id, so the names read "Meier Schulze" only if both rows came across
                // in full.
                Assert.Equal("Meier Schulze", string.Join(" ", db.DbQueryTable("SELECT [NachName] FROM [TPerson] WHERE [PersonID] IN (901, 902) ORDER BY [PersonID]").Rows.Cast<System.Data.DataRow>().Select(r => r[0])));
                Assert.Equal("A-100", db.ExecuteScalarExt("SELECT [Nummer] FROM [TArtikel] WHERE [ArtikelID] = ?", 901));
                // The dropped column is back in the imported file.
                Assert.Single(db.GetColumns("TPerson").Select("COLUMN_NAME = 'OrtsTeil'"));
                Assert.Single(db.GetColumns("TLizenzComputer").Select("COLUMN_NAME = 'ComputerUID'"));
                // The structure update set the version from 1.9 to 1.95.
                Assert.Equal(1.95, Convert.ToDouble(db.ExecuteScalarExt("SELECT [Version] FROM [TVersion]")), 3);
            }
        }

        /// <summary>
        /// A failed import must not leave a half-made copy at the target, so a second import into
        /// the same path works.
        /// </summary>
        [Fact]
        public void AFailedTakeoverOfABrokenFileLeavesNoCopySoTheRightFileIsTakenOverAfterwards()
        {
            // A text file with a database file's extension.
            string broken = Path.Combine(Dir, "kaputt.lw"), taken = Path.Combine(Dir, "Uebernommen", "Wo5_Daten.lw");
            // Plain text, which the import cannot read as a database.
            File.WriteAllText(broken, "keine Datenbank");
            Directory.CreateDirectory(Path.GetDirectoryName(taken));
            Type import = Tools.GetType("IxvoTia.OfficeKit.DataBase.Migration.Import", true);
            // Keeps the caption of the box the import shows; it stays null if no box appears.
            string box = null;
            // the user reads the box "Die alte Datendatei konnte nicht repariert werden." and confirms it
            using (var user = new System.Windows.Forms.Timer { Interval = 200 })
            {
                user.Tick += (s, e) =>
                {
                    // Only the first message box found is answered and recorded per tick.
                    foreach (System.Windows.Forms.Form f in System.Windows.Forms.Application.OpenForms)
                        if (f.GetType().Name == "MessageBoxForm")
                        {
                            box = f.Text;
                            f.DialogResult = System.Windows.Forms.DialogResult.OK;
                            break;
                        }
                };
                user.Start();
                // The import of the broken file returns false once its box is confirmed.
                Assert.False((bool)Static(import, "WinOffice5ToWinOffice51", new OperationFeedback(null), broken, taken, null));
            }
            // The box was shown and answered.
            Assert.NotNull(box);
            // No copy of the broken file is left at the target path.
            Assert.False(File.Exists(taken));
            // the right file chosen afterwards is copied, repaired and checked
            Assert.True((bool)Static(import, "WinOffice5ToWinOffice51", new OperationFeedback(null), DataFile, taken, null));
            string connection = (string)Static(Tools.GetType("IxvoTia.OfficeKit.DataBase.Maintenance.MSAccess", true), "GetConnectionString", taken, "",
                                               Enum.Parse(Tools.GetType("IxvoTia.OfficeKit.DataBase.Maintenance.MSAccess+DbVersions", true), "Access2000"), false);
            // The second import completed the structure update to 1.95.
            using (IDbAccessHelpers db = Open(connection))
                Assert.Equal(1.95, Convert.ToDouble(db.ExecuteScalarExt("SELECT [Version] FROM [TVersion]")), 3);
        }

        /// <summary>
        /// Importing an old data file with its ini file keeps the old file and carries the ini's
        /// country and customer numbering into the settings.
        /// </summary>
        [Fact]
        public void TheTakeoverOfA4xDataFileKeepsTheOldFileAndSetsTheIniFilesCountryAndCustomerNumbering()
        {
            // an old data file with one table and the ini file's system parameters, as the wizard hands them on
            string old = Path.Combine(Dir, "WOPRO", "Wo4dat.lw"), ini = Path.Combine(Dir, "WOPRO", "Wo4.ini");
            Directory.CreateDirectory(Path.GetDirectoryName(old));
            // Written empty first, and the table added next through a connection to the same path.
            File.WriteAllBytes(old, new byte[0]);
            // The ini's system parameter section: a country and automatic customer numbers
            // switched off.
            File.WriteAllText(ini, "[TSysParameter]\r\nLAND=SCHWEIZ\r\nKNr_automatisch=NEIN\r\n");
            string oldConnection = (string)Static(Tools.GetType("IxvoTia.OfficeKit.DataBase.Maintenance.MSAccess", true), "GetConnectionString", old, "",
                                                  Enum.Parse(Tools.GetType("IxvoTia.OfficeKit.DataBase.Maintenance.MSAccess+DbVersions", true), "Access2000"), false);
            using (IDbAccessHelpers db = Open(oldConnection))
            {
                // A table of the old schema with a single address row.
                db.ExecuteQueryExt("CREATE TABLE [TAdressen] ([AdrNr] int, [Name] nvarchar(100))");
                db.InsertData("TAdressen", new[] { "AdrNr", "Name" }, new object[] { 1, "Muster AG" }, false);
            }
            IPrincipal before = Thread.CurrentPrincipal;
            try
            {
                // The import writes the settings of the logged-on user's databases, so logon and
                // host start come first.
                Logon.As(DataConnection, UserConnection);
                IDataBaseManager manager;
                ISettingsManager settings;
                // The host start gives the settings manager the assertions read afterwards.
                using (var db = new Part005.Wo5Database())
                    Part006.OwnDomainHost.Start(db, new string[0], out manager, out settings);
                // Imports the old file into a new folder, passing the ini file's path; it must
                // return true.
                Assert.True((bool)Static(Tools.GetType("IxvoTia.OfficeKit.DataBase.Migration.Import", true), "WinOffice4xToMSAccess2000",
                                         new OperationFeedback(null), old, Path.Combine(Dir, "Neu", "Wo5_Daten.lw"), "", null, ini, null));
                // The old file is still there after the import.
                Assert.True(File.Exists(old));
                // LAND=SCHWEIZ becomes region 2.
                Assert.Equal(2, settings.Settings[IxvoTia.OfficeKit.Plugin.SettingsManager.GlobalSetting.CompanyData_System_Region]);
                // The same country gives the money currency CHF.
                Assert.Equal("CHF", settings.Settings[IxvoTia.OfficeKit.Plugin.SettingsManager.GlobalSetting.BasicSettings_Costs_Currency_Money]);
                // KNr_automatisch=NEIN turns off the automatic numbers for documents.
                Assert.Equal(false, settings.Settings[IxvoTia.OfficeKit.Plugin.SettingsManager.GlobalSetting.DocumentData_Filenames_AutomaticNumbers_Use]);
            }
            finally
            {
                // Also drops the managers the host start created.
                Logoff(before);
            }
        }
    }
}
