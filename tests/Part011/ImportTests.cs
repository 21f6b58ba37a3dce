/*
 * Tests the article, address, DATANORM and stock imports of the 015 plug-in, which is loaded from
 * disk and reached through reflection. The first class calls the validator's VAT parser directly,
 * against an in-memory rate table under German culture. The second class builds each import the
 * way the framework joins it: it writes CSV text to a file, loads that file through a reader whose
 * file dialog is replaced, loads the mapping lines and sets the session's options. It then runs
 * the worker while a timer confirms its message boxes and checks the stored rows with SQL on the
 * shared database fixture.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using IxvoTia.OfficeKit.DataBase;
using IxvoTia.OfficeKit.Data;
using IxvoTia.OfficeKit.Helpers;
using IxvoTia.OfficeKit.ImportFramework;
using IxvoTia.OfficeKit.Plugin;
using IxvoTia.Tests.Part005;
using Xunit;

namespace IxvoTia.Tests.Part011
{
    /// <summary>015's article import: ArtikelImportWorker's validator reads VAT text to a key.</summary>
    public class ImportTests
    {
        [Fact] public void VatTextIsReadAsPercentNumberOrName() { Isolated.Run(Vat); }


        /// <summary>
        /// NonPublic is needed because the worker's nested job and validator types, their
        /// constructors and GetMWSt are reached only through reflection.
        /// </summary>
        const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;
        static void Vat()
        {
            // The culture is switched so that comma decimals such as "0,07" and "7,5%" are read as
            // 0.07 and 0.075; the finally block restores the caller's culture even when an
            // assertion fails.
            CultureInfo before = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            try { VatDe(); } finally { Thread.CurrentThread.CurrentCulture = before; }
        }

        static void VatDe()
        {
            // GetType is called with throwOnError true, so a moved or renamed worker fails here
            // with a TypeLoadException rather than later with a null reference.
            Assembly part015 = Assembly.LoadFrom(Path.Combine(Part005.Wo5Database.InstallDir, "Plugins", "015_IxvoTia", "IxvoTia.Wo5.Datenpflege.dll"));
            Type worker = part015.GetType("IxvoTia.Wo5.Datenpflege.ArtikelImport.ArtikelImportWorker", true);
            // The true argument lets Activator use a non-public parameterless constructor for the
            // nested job.
            object job = Activator.CreateInstance(worker.GetNestedType("ArtikelRowCopyJob", Any), true);
            Type validType = worker.GetNestedType("ArtikelRowImportValid", Any);
            // The validator's constructor takes the job. The same job object is changed later
            // through UseEmptyMWSt, and the validator sees that change without being rebuilt.
            object valid = Activator.CreateInstance(validType, Any, null, new[] { job }, null);

            // The in-memory table copies the columns of the database's VAT table that the parser
            // is given: an auto-increment key seeded at 1, a name, a fractional rate and a deleted
            // flag.
            var set = new DataSet();
            DataTable mwst = set.Tables.Add("TArtikelMWSt_FixedChoice");
            mwst.Columns.Add("ArtikelMWSt_FixedChoiceID", typeof(int)).AutoIncrement = true;
            mwst.Columns["ArtikelMWSt_FixedChoiceID"].AutoIncrementSeed = 1;
            mwst.Columns.Add("Bezeichnung", typeof(string)).MaxLength = 50;
            mwst.Columns.Add("Wert", typeof(double));
            mwst.Columns.Add("Geloescht", typeof(bool));
            // Rows are added with a null key, so AutoIncrement numbers them 1 and 2; rows the
            // parser adds later get 3 and 4.
            mwst.Rows.Add(null, "Voll 19%", 0.19, false);
            mwst.Rows.Add(null, "Ermäßigt", 0.07, false);
            // The wrapper rethrows the inner exception, so an error inside GetMWSt fails the test
            // with its own type instead of a TargetInvocationException.
            Func<string, object> read = Text =>
            {
                try { return validType.GetMethod("GetMWSt", Any).Invoke(valid, new object[] { Text, set }); }
                catch (TargetInvocationException x) { throw x.InnerException; }
            };

            // Rates are matched by value. "19%" gives 0.19 and key 1; " 7 % " is trimmed and gives
            // 0.07 and key 2; "0,07" is already a fraction and also gives key 2.
            Assert.Equal(1, read("19%"));
            Assert.Equal(2, read(" 7 % "));
            Assert.Equal(2, read("0,07"));
            Assert.Equal(2, read("Ermäßigt"));
            Assert.Equal(1, read("Voll 19%"));          // no number: found by its name
            Assert.Null(read("Null"));                   // an unknown name is not added

            // an unknown rate is added
            Assert.Equal(3, read("7,5%"));
            // The added row takes the next key (3), keeps the text as its name, stores 7.5 / 100 =
            // 0.075 and is not marked deleted.
            Assert.Equal(new object[] { 3, "7,5%", 0.075, false }, mwst.Rows[2].ItemArray);
            // a number without "%" is taken as the stored fraction: "19" is 1900 %
            Assert.Equal(4, read("19"));
            // Row index 3 is the fourth row, key 4. Its name is built from the stored fraction: 19
            // × 100 gives "1900%".
            Assert.Equal("1900%", mwst.Rows[3]["Bezeichnung"]);

            // blanks give the first rate; empty text only when the job uses empty values
            Assert.Equal(1, read("   "));
            // Empty text gives no key while the job's UseEmptyMWSt is false, but whitespace-only
            // text still falls back to key 1.
            Assert.Null(read(""));
            // The property is set on the job instance that the validator holds, so the next call
            // already sees it.
            job.GetType().GetProperty("UseEmptyMWSt").SetValue(job, true);
            Assert.Equal(1, read(""));
            // Null stays unresolved even with the flag set, unlike the empty string.
            Assert.Null(read(null));
        }
    }

    /// <summary>
    /// 015's import sessions and workers on 001's database, joined as the import framework joins them: the file through
    /// 003's CSV reader (Jet text driver), the target through TargetAccess_Wo5Db on a session of the data-base manager,
    /// the user's mapping as the mapping file gives it, then the worker's Import.
    /// </summary>
    [Collection("Wo5 database")]
    public class ImportDataBaseTests : IClassFixture<Wo5Database>
    {
        /// <summary>
        /// This set adds Static to the instance and non-public flags, so Set and the constructor
        /// and property lookups also match static members.
        /// </summary>
        const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;
        /// <summary>
        /// This is the data set URI of the article import. Session derives the address import's URI
        /// from it by replacing "Artikel", giving ".../KIT.PersonImport.Allgemein".
        /// </summary>
        const string Uri = "grid://localhost/Plugins/015_IxvoTia/KIT.ArtikelImport.Allgemein";
        /// <summary>
        /// The static initialiser runs once per domain, before the first test of the class uses
        /// Part015, so the plug-in files are copied only once.
        /// </summary>
        static readonly Assembly Part015 = Load();
        readonly Wo5Database Db;
        readonly DataBaseManager Manager;

        /// <summary>
        /// xUnit builds this class anew for each test while the fixture and its database are
        /// shared, so the seed rows below are written only when the group table is still empty.
        /// </summary>
        public ImportDataBaseTests(Wo5Database Db)
        {
            this.Db = Db;
            LogOn.As(Db.Connection, Db.Connection);
            Manager = new DataBaseManager(Db.Connection);
            // what the user has set up before importing: the group of all articles, a unit
            if (Query("SELECT * FROM TArtikelGruppe_FixedChoice").Rows.Count == 0)
            {
                // These rows are the group, unit and VAT rate that the article imports need.
                // Without the guard, every test would add another copy of them.
                Manager.ExecuteQuery("INSERT INTO TArtikelGruppe_FixedChoice (Bezeichnung, Geloescht, Visible) VALUES (?, ?, ?)", "test", null, "Alle Artikel", false, true);
                Manager.ExecuteQuery("INSERT INTO TArtikelEinheit_FixedChoice (Bezeichnung, Geloescht) VALUES (?, ?)", "test", null, "Stück", false);
                Manager.ExecuteQuery("INSERT INTO TArtikelMWSt_FixedChoice (Bezeichnung, Wert, Geloescht) VALUES (?, ?, ?)", "test", null, "19%", 0.19, false);
            }
        }

        /// <summary>015 with its data set definitions below the framework's folder, where the URIs resolve.</summary>
        static Assembly Load()
        {
            // Every file of the installed plug-in folder is copied below the framework's base path
            // and overwrites earlier copies, so reruns succeed. CreateDirectory does nothing when
            // the folder exists.
            string from = Path.Combine(Wo5Database.InstallDir, "Plugins", "015_IxvoTia");
            string to = Path.Combine(OfficeKitHelpers.GetInstallationBasePath(), "Plugins", "015_IxvoTia");
            Directory.CreateDirectory(to);
            foreach (string f in Directory.GetFiles(from))
                File.Copy(f, Path.Combine(to, Path.GetFileName(f)), true);
            // The assembly is loaded from the copy, so its location is the folder where the data
            // set URIs resolve.
            return Assembly.LoadFrom(Path.Combine(to, "IxvoTia.Wo5.Datenpflege.dll"));
        }

        /// <summary>The file the user picked in the reader's file dialog.</summary>
        sealed class Picked : ImportDataSetReader
        {
            readonly ImportDataSetReader Reader; readonly string File;
            public Picked(ImportDataSetReader Reader, string File) { this.Reader = Reader; this.File = File; }
            public override DataSet GetDataSet(string file, bool UseHeaders, ref string Sheetname) { return Reader.GetDataSet(file, UseHeaders, ref Sheetname); }
            /// <summary>
            /// In place of a file dialog this returns the fixed path, both as the import path and
            /// through DisplaySource.
            /// </summary>
            protected override string GetImportFilePath_Imp(out string DisplaySource) { return DisplaySource = File; }
        }

        /// <summary>
        /// Builds a ready import session. It sets up target access on a manager session for the
        /// article or address URI, creates the session type, writes the CSV into a fresh folder,
        /// loads the data through the reader and then the mapping lines, and sets sync mode,
        /// groups, unit and VAT. The caller may still change these before passing the session to
        /// Import.
        /// </summary>
        ImportSession Session(string Type, string Csv, string Schema, bool Header, params string[] Mapping)
        {
            // Only address sessions switch the URI. For example,
            // "...ArtikelImport.PersonImportSession" contains "PersonImport" and gets the Person
            // URI, while the article, DATANORM and stock sessions use the article URI.
            var access = new TargetAccess_Wo5Db(DbManager.CreateSession(Manager, Type.Contains("PersonImport") ? Uri.Replace("Artikel", "Person") : Uri, null), Manager);
            Type t = Part015.GetType(Type, true);
            // The settings passed to sessions with a two-argument constructor set the number of
            // decimal places to 2.
            var settings = new SettingsManager.SettingsDictionaryContainer(new Dictionary<SettingsManager.GlobalSetting, object> { { SettingsManager.GlobalSetting.ANZAHL_NACHKOMMASTELLEN, 2 } });
            // A first constructor with two parameters gets access and settings; any other session
            // type is created through the binder overload with access as its only argument.
            var session = (ImportSession)(t.GetConstructors(Any)[0].GetParameters().Length == 2
                ? Activator.CreateInstance(t, access, settings) : Activator.CreateInstance(t, Any, null, new object[] { access }, null));
            // Each session gets its own GUID-named folder, so two imports in one test do not
            // overwrite each other's artikel.csv.
            string dir = Path.Combine(Db.Dir, Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            string file = Path.Combine(dir, "artikel.csv");
            // GetEncoding(0) is the system's default ANSI code page. It matches CharacterSet=ANSI
            // in the DATANORM schema and keeps umlauts readable.
            File.WriteAllText(file, Csv, System.Text.Encoding.GetEncoding(0));
            // Without a header line the source columns get generated names, which the DATANORM
            // mapping refers to as F3, F4 and F9.
            session.FirstRowContainsFieldlNames = Header;
            // Without a schema the reader splits on semicolons; with one, Definitions supplies the
            // schema.ini text that the reader uses.
            var reader = Schema == null ? new ImportDataSetReader_CSV(dir, CSVFormat.SemiColonDelimited) : new ImportDataSetReader_CSV(dir, new Definitions(Schema));
            session.LoadImportData(new Picked(reader, file));
            session.LoadImportMapping(Mapping);
            // AddAndSync adds rows whose key field is new and updates matched ones. The first
            // test's second import depends on this to update C-100.
            session.SynchronizationMode = ImportSyncType.AddAndSync;
            t.GetProperty("SelectedGroupIDs").SetValue(session, new int[0]);
            // Only sessions that have an Einheit property get unit 1 and VAT key 1; the other
            // sessions keep their defaults.
            if (t.GetProperty("Einheit") != null) { t.GetProperty("Einheit").SetValue(session, 1); t.GetProperty("MWSt").SetValue(session, 1); }
            return session;
        }

        /// <summary>
        /// The mapping lines come from LoadImportMapping, so GetImportMappingLines returns null.
        /// </summary>
        sealed class Definitions : IImportDefinitions
        {
            readonly string Schema;
            public Definitions(string Schema) { this.Schema = Schema; }
            public string GetSchemaIni() { return Schema; }
            public string GetName() { return "DATANORM"; }
            public string[] GetImportMappingLines() { return null; }
        }

        /// <summary>The worker's Import; its closing message box is confirmed as the user would.</summary>
        static bool Import(string Worker, ImportSession Session)
        {
            // The worker type is created with the session as its single constructor argument.
            object worker = Activator.CreateInstance(Part015.GetType(Worker, true), Any, null, new object[] { Session }, null);
            // A Windows Forms timer ticks on the UI thread, and it keeps ticking inside a message
            // box's own modal loop. That lets it close the worker's closing box while Import is
            // still waiting on it.
            var ok = new System.Windows.Forms.Timer { Interval = 300 };
            // OpenForms is copied to a list first, because closing a form changes the collection.
            // Every modal form is answered with OK, not only the closing message.
            ok.Tick += (s, e) => { foreach (Form f in new List<Form>(System.Linq.Enumerable.Cast<Form>(Application.OpenForms))) if (f.Modal) f.DialogResult = DialogResult.OK; };
            ok.Start();
            // Stopping the timer in finally ensures that no further ticks confirm forms of later
            // tests, even when Import throws.
            try { return ((ImportWorker)worker).Import(new OperationThread.OperationFeedback(null)); }
            finally { ok.Stop(); }
        }

        /// <summary>
        /// Each query opens its own database helper and disposes it before returning the table.
        /// </summary>
        DataTable Query(string Sql, params object[] Values)
        {
            using (IDbAccessHelpers db = Db.Open())
                return db.DbQueryTable(Sql, Values);
        }

        /// <summary>
        /// The enum value is parsed by name into the property's own enum type, so "Verrechnen" or
        /// "Setzen" need no reference to that type.
        /// </summary>
        static void Set(object Target, string Property, string EnumValue)
        {
            PropertyInfo p = Target.GetType().GetProperty(Property, Any);
            p.SetValue(Target, Enum.Parse(p.PropertyType, EnumValue));
        }

        [Fact]
        public void CsvArticlesAreImportedWithPurchaseAndSalePricesAndUpdatedByNumber()
        {
            // The first three lines are the header and two empty lines. The leading * marks Nr as
            // the key field that matches existing articles; the update below depends on it.
            string[] mapping = { "WINOFFICE PRO 5.1 - IMPORTMAPPING ARTIKEL", "", "", "*\"Nr\" -> \"Artikelnummer\"", "\"Text\" -> \"Bezeichnung\"",
                "\"EK\" -> \"EK.Netto\"", "\"VK\" -> \"VK.Netto1\"", "\"MwSt\" -> \"MWSt\"" };
            ImportSession s = Session("IxvoTia.Wo5.Datenpflege.ArtikelImport.ArtikelImportSession",
                "Nr;Text;EK;VK;MwSt\r\nC-100;Schraube M4;0.10;0.25;19%\r\nC-200;Mutter M4;0.05;0.15;7%\r\n", null, true, mapping);
            Assert.True(Import("IxvoTia.Wo5.Datenpflege.ArtikelImport.ArtikelImportWorker", s));
            // Only sale prices of price group 1 are joined, so each article yields exactly one
            // row.
            DataTable t = Query("SELECT a.Nummer, a.Bezeichnung, e.Netto, v.Netto, m.Wert FROM ((TArtikel a INNER JOIN TArtikelEinkauf e ON e.ArtikelID = a.ArtikelID) INNER JOIN TArtikelPreisVK v ON v.ArtikelID = a.ArtikelID) INNER JOIN TArtikelMWSt_FixedChoice m ON m.ArtikelMWSt_FixedChoiceID = a.ArtikelMWSt_FixedChoiceID WHERE v.ArtikelPreisGruppe_FixedChoiceID = 1 ORDER BY a.Nummer");
            Assert.Equal(2, t.Rows.Count);
            Assert.Equal(new object[] { "C-100", "Schraube M4", 0.10m, 0.25m, 0.19 }, Normal(t.Rows[0].ItemArray));
            Assert.Equal(new object[] { "C-200", "Mutter M4", 0.05m, 0.15m, 0.07 }, Normal(t.Rows[1].ItemArray));

            // the same number again updates the article instead of adding one
            s = Session("IxvoTia.Wo5.Datenpflege.ArtikelImport.ArtikelImportSession", "Nr;Text;EK;VK;MwSt\r\nC-100;Schraube M4 verzinkt;0.12;0.30;19%\r\n", null, true, mapping);
            Assert.True(Import("IxvoTia.Wo5.Datenpflege.ArtikelImport.ArtikelImportWorker", s));
            // One row for C-100 after the second import means it was updated, not added.
            Assert.Equal(1, Query("SELECT ArtikelID FROM TArtikel WHERE Nummer = ?", "C-100").Rows.Count);
            Assert.Equal(new object[] { "Schraube M4 verzinkt", 0.12m }, Normal(Query("SELECT a.Bezeichnung, e.Netto FROM TArtikel a INNER JOIN TArtikelEinkauf e ON e.ArtikelID = a.ArtikelID WHERE a.Nummer = ?", "C-100").Rows[0].ItemArray));
        }

        [Fact]
        public void AMappingWithARegexSavedAndLoadedAgainImportsOnlyTheMatch()
        {
            // Only the part before the comma is expected: "^[^,]+" on "Schraube M8, verzinkt"
            // matches "Schraube M8".
            const string Type = "IxvoTia.Wo5.Datenpflege.ArtikelImport.ArtikelImportSession", Csv = "Nr;Text\r\nRX-1;Schraube M8, verzinkt\r\n";
            // the user's mapping file takes the text up to the comma; the mapping is saved from the session and loaded for the next import
            string[] saved = Session(Type, Csv, null, true, "WINOFFICE PRO 5.1 - IMPORTMAPPING ARTIKEL", "", "", "*\"Nr\" -> \"Artikelnummer\"",
                "\"Text\" -> \"Bezeichnung\":\" \" mit Regex \"^[^,]+\"").SaveCurrentImportMapping();
            // The saved lines are loaded into a new session, so the regex has to survive the save
            // and load round trip to affect the stored name.
            Assert.True(Import("IxvoTia.Wo5.Datenpflege.ArtikelImport.ArtikelImportWorker", Session(Type, Csv, null, true, saved)));
            Assert.Equal("Schraube M8", Query("SELECT Bezeichnung FROM TArtikel WHERE Nummer = ?", "RX-1").Rows[0][0]);
        }

        /// <summary>
        /// Rounds a row's numbers in place so they compare equal to the expected literals. Doubles
        /// in the first four columns become decimals rounded to 2 places, for example 0.1 as a
        /// double equals 0.10m. Decimals are rounded to 2 places. Other doubles, such as the VAT
        /// value at index 4, are rounded to 4 places and stay doubles.
        /// </summary>
        static object[] Normal(object[] Row)
        {
            for (int i = 0; i < Row.Length; i++)
                if (Row[i] is double && i < 4) Row[i] = Math.Round((decimal)(double)Row[i], 2);
                else if (Row[i] is decimal) Row[i] = Math.Round((decimal)Row[i], 2);
                else if (Row[i] is double) Row[i] = Math.Round((double)Row[i], 4);
            return Row;
        }

        [Fact]
        public void DatanormArticleRecordsAreImported()
        {
            // DATANORM 4: semicolon records without a header line; A records carry number, short texts, price
            const string Schema = "[import.csv]\r\nFormat=Delimited(;)\r\nColNameHeader=False\r\nDecimalSymbol=,\r\nCharacterSet=ANSI\r\n";
            ImportSession s = Session("IxvoTia.Wo5.Datenpflege.DATANORMImport.ArtikelDATANORMSession",
                "V;040;Grosshandel Muster;;EUR\r\nA;N;D-4711;Kupferrohr 15mm;5m Stange;1;0;M;12,40;\r\nA;N;D-4712;Kupferbogen 15mm;90 Grad;1;0;ST;1,85;\r\n",
                Schema, false, "WINOFFICE PRO 5.1 - IMPORTMAPPING ARTIKEL", "", "", "*\"F3\" -> \"Artikelnummer\"", "\"F4\" -> \"Bezeichnung\"", "\"F9\" -> \"EK.Netto\"");
            // The filter keeps only A records, so the V line at the top is not imported as an
            // article.
            s.CustomSourceFilter = "[F1] = 'A'";
            Assert.True(Import("IxvoTia.Wo5.Datenpflege.DATANORMImport.ArtikelDATANORMWorker", s));
            DataTable t = Query("SELECT a.Nummer, a.Bezeichnung, e.Netto FROM TArtikel a INNER JOIN TArtikelEinkauf e ON e.ArtikelID = a.ArtikelID WHERE a.Nummer LIKE 'D-%' ORDER BY a.Nummer");
            Assert.Equal(2, t.Rows.Count);
            Assert.Equal(new object[] { "D-4711", "Kupferrohr 15mm", 12.40m }, Normal(t.Rows[0].ItemArray));
            Assert.Equal(new object[] { "D-4712", "Kupferbogen 15mm", 1.85m }, Normal(t.Rows[1].ItemArray));
        }

        [Fact]
        public void CsvAddressesAreImportedWithTheTypeOfTheirRowTheirGroupsAndThePriceGroup()
        {
            ImportSession s = Session("IxvoTia.Wo5.Datenpflege.ArtikelImport.PersonImportSession",
                "Nr;Firma;Name;Ort;Mail\r\nK-1;Bau GmbH;Maier;Berlin;info@bau.de\r\nL-1;Holz AG;Huber;Hamburg;\r\nK-2;;Schulz;Bonn;\r\n", null, true,
                "WINOFFICE PRO 5.1 - IMPORTMAPPING PERSON", "", "", "*\"Nr\" -> \"Nummer\"", "\"Firma\" -> \"Firma\"", "\"Name\" -> \"NachName\"",
                "\"Ort\" -> \"Ort\"", "\"Mail\" -> \"Email\"");
            // the user marks the second row a supplier in the import grid and picks the price group
            DataTable rows = s.ImportDataSet.Tables[0];
            // Rows[1] is the L-1 line. Its type 3 is expected back as its PersonTyp, while the
            // other lines keep 1.
            rows.Rows[1]["_vw_Adresstyp_FixedChoiceID"] = 3;
            // The price group is set for the whole session, so all three addresses expect group 2.
            s.GetType().GetProperty("Preisgruppe").SetValue(s, 2);
            Assert.True(Import("IxvoTia.Wo5.Datenpflege.ArtikelImport.PersonImportWorker", s));
            // The subquery counts each address's groups whose name starts with "importiert (", and
            // exactly one is expected per address.
            DataTable t = Query("SELECT f.Nummer, p.Firma, p.NachName, p.Ort, p.PersonTyp_FixedChoiceID, f.PersonPreisGruppe_FixedChoiceID, k.Email, " +
                "(SELECT COUNT(*) FROM TPersonGruppenZuordnung g INNER JOIN TPersonGruppe_FixedChoice c ON c.PersonGruppe_FixedChoiceID = g.PersonGruppe_FixedChoiceID WHERE g.PersonID = p.PersonID AND c.Bezeichnung LIKE 'importiert (%') " +
                "FROM (TPerson p INNER JOIN TPersonFremdZusaetze f ON f.PersonID = p.PersonID) LEFT JOIN TPersonKommunikationsDaten k ON k.PersonID = p.PersonID WHERE f.Nummer IS NOT NULL ORDER BY f.Nummer");
            Assert.Equal(3, t.Rows.Count);
            Assert.Equal(new object[] { "K-1", "Bau GmbH", "Maier", "Berlin", 1, 2, "info@bau.de", 1 }, Count(t.Rows[0].ItemArray));
            Assert.Equal(new object[] { "K-2", "", "Schulz", "Bonn", 1, 2, DBNull.Value, 1 }, Count(t.Rows[1].ItemArray));
            // Rows come back ordered by number, K-1, K-2, L-1, not in file order. Empty mail cells
            // come back as DBNull.
            Assert.Equal(new object[] { "L-1", "Holz AG", "Huber", "Hamburg", 3, 2, DBNull.Value, 1 }, Count(t.Rows[2].ItemArray));
        }

        /// <summary>
        /// Converts the last column, the subquery's COUNT, to int so it equals the int 1 in the
        /// expected arrays whatever numeric type the provider returns.
        /// </summary>
        static object[] Count(object[] Row)
        {
            Row[Row.Length - 1] = Convert.ToInt32(Row[Row.Length - 1]);
            return Row;
        }

        [Theory]
        [InlineData("Verrechnen", 17.0)]
        [InlineData("Setzen", 5.0)]
        public void StockImportAddsToOrSetsTheStock(string Mode, double Expected)
        {
            // A number per mode keeps the two cases apart on the shared database.
            string number = "B-" + Mode;
            // The article and its stock row start at 12, so adding 5 gives 17 ("Verrechnen") and
            // setting gives 5 ("Setzen").
            Manager.ExecuteQuery("INSERT INTO TArtikel (Nummer, Bezeichnung, ArtikelTyp_FixedChoiceID) VALUES (?, ?, ?)", "test", null, number, "Lagerartikel", 1);
            object id = Query("SELECT ArtikelID FROM TArtikel WHERE Nummer = ?", number).Rows[0][0];
            Manager.ExecuteQuery("INSERT INTO TArtikelBestand (ArtikelID, BestandFrei) VALUES (?, ?)", "test", null, id, 12.0);
            ImportSession s = Session("IxvoTia.Wo5.Datenpflege.ArtikelBestandImportSession", "Nummer;Bestand\r\n" + number + ";5\r\n", null, true,
                "WINOFFICE PRO 5.2 - IMPORTMAPPING ARTIKELBESTAND", "", "", "*\"Nummer\" -> \"Artikelnummer\"", "\"Bestand\" -> \"BestandFrei\"");
            Set(s, "ValueMode", Mode);
            // This replaces Session's AddAndSync, so only existing articles are matched and
            // updated.
            s.SynchronizationMode = ImportSyncType.SynchronizeMatchedData;
            Assert.True(Import("IxvoTia.Wo5.Datenpflege.ArtikelBestandImportWorker", s));
            DataTable t = Query("SELECT BestandFrei FROM TArtikelBestand WHERE ArtikelID = ?", id);
            // Still one stock row: the import changed it rather than adding another.
            Assert.Equal(1, t.Rows.Count);
            Assert.Equal(Expected, Convert.ToDouble(t.Rows[0][0]));
        }

        [Fact]
        public void StockImportOfLinesOnArticlesWithLowKeysSetsTheirStock()
        {
            // a new data base's first articles are 3, 4, 5 (1 and 2 are templates); the lines get the import keys 1, 2, 3
            string csv = "Nummer;Bestand\r\n";
            // The articles are created only when missing. Their stock rows are deleted and written
            // as 1 again, so a rerun on the shared database starts from the same values.
            for (int id = 3; id <= 5; id++)
            {
                if (Query("SELECT * FROM TArtikel WHERE ArtikelID = ?", id).Rows.Count == 0)
                    Manager.ExecuteQuery("INSERT INTO TArtikel (ArtikelID, Nummer, Bezeichnung, ArtikelTyp_FixedChoiceID) VALUES (?, ?, ?, ?)", "test", null, id, "L-" + id, "Lagerartikel", 1);
                Manager.ExecuteQuery("DELETE FROM TArtikelBestand WHERE ArtikelID = ?", "test", null, id);
                Manager.ExecuteQuery("INSERT INTO TArtikelBestand (ArtikelID, BestandFrei) VALUES (?, ?)", "test", null, id, 1.0);
                // Each line carries the article's number and ten times its key: L-3;30, L-4;40,
                // L-5;50.
                csv += Query("SELECT Nummer FROM TArtikel WHERE ArtikelID = ?", id).Rows[0][0] + ";" + id * 10 + "\r\n";
            }
            ImportSession s = Session("IxvoTia.Wo5.Datenpflege.ArtikelBestandImportSession", csv, null, true,
                "WINOFFICE PRO 5.2 - IMPORTMAPPING ARTIKELBESTAND", "", "", "*\"Nummer\" -> \"Artikelnummer\"", "\"Bestand\" -> \"BestandFrei\"");
            Set(s, "ValueMode", "Setzen");
            s.SynchronizationMode = ImportSyncType.SynchronizeMatchedData;
            Assert.True(Import("IxvoTia.Wo5.Datenpflege.ArtikelBestandImportWorker", s));
            // Because the line keys 1 to 3 overlap the article keys 3 to 5, only a match by number
            // gives 30, 40 and 50 in key order.
            Assert.Equal(new[] { 30.0, 40.0, 50.0 }, Query("SELECT BestandFrei FROM TArtikelBestand WHERE ArtikelID BETWEEN 3 AND 5 ORDER BY ArtikelID").Rows.Cast<DataRow>().Select(r => Convert.ToDouble(r[0])));
        }
    }
}
