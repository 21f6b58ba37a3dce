/*
 * Runs the data layer against a database made by the shared Wo5Database fixture. The tests cover
 * the schema version check, Jet-style statements, DataBaseManager writes and reads with rendered
 * conditions, and a data set loaded by URI and saved back. Further tests cover cascading deletes,
 * wildcard escaping, number ranges, and database access from another AppDomain and from a thread
 * without the logon principal. Each test opens its own connection through Db.Open or logs on with
 * LogOn.As using the fixture's connection string. Rows are inserted with high keys of their own,
 * such as 901, 8801 or 9901, so they stay apart from the other tests' rows.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Reflection;
using IxvoTia.OfficeKit.Helpers;
using IxvoTia.OfficeKit.Memento;
using IxvoTia.OfficeKit.Data.Conditions.Sorting;
using System.Text;
using IxvoTia.OfficeKit.Data;
using IxvoTia.OfficeKit.Data.Conditions;
using IxvoTia.OfficeKit.Data.Conditions.Compare;
using IxvoTia.OfficeKit.Data.Conditions.Logic;
using IxvoTia.OfficeKit.Data.Conditions.Objects;
using IxvoTia.OfficeKit.DataBase;
using IxvoTia.OfficeKit.DataBase.DataTableTyping;
using IxvoTia.Wo5.Tools;
using Xunit;

namespace IxvoTia.Tests.Part005
{
    /// <summary>
    /// A database made by 001's schema code, used through the Jet stand-in and 005's DataBaseManager.
    /// </summary>
    [Collection("Wo5 database")]     // one database user at a time: the data-access statics are per process
    public class DataBaseTests : IClassFixture<Wo5Database>
    {
        /// <summary>
        /// Fixture shared by the class; gives the connection string, opens connections and finds
        /// types by name.
        /// </summary>
        readonly Wo5Database Db;

        public DataBaseTests(Wo5Database Db)
        {
            this.Db = Db;
        }

        [Fact]
        public void SchemaCodeMakesTheDataDatabaseAndAgainFindsNothingToDo()
        {
            using (IDbAccessHelpers db = Db.Open())
            {
                Assert.True(db.TestExistance("TVersion"));                    // the version row
                // The version read through a ? parameter is compared with 1.95 to 3 decimal
                // places.
                Assert.Equal(1.95, Convert.ToDouble(db.ExecuteScalarExt("SELECT [Version] FROM [TVersion] WHERE [CompanyId] = ?", new object[] { "KIT" })), 3);
                Assert.Equal(VersionDerivatCompatibility.Ja, db.WorksWithCurrentSoftware("WinOffice"));
                // The static MustCheckStructure is invoked by reflection; false means the schema
                // code finds nothing left to do.
                Assert.False((bool)Wo5Database.Static(Db.Type("IxvoTia.OfficeKit.DataBase.Maintenance.DataBaseWinOffice5"), "MustCheckStructure", db));
                // The column query must give exactly one PersonID column for TPerson.
                Assert.Single(db.GetColumns("TPerson").Select("COLUMN_NAME = 'PersonID'"));
            }
        }

        [Fact]
        public void JetStatementsOf001RunOnTheStandIn()
        {
            using (IDbAccessHelpers db = Db.Open())
            {
                // DELETE with a field list (DataBaseWinOffice5: the wrong cash payment choice)
                db.ExecuteQueryExt("DELETE FROM TVorgangZahlungsArt_FixedChoice WHERE VorgangZahlungsArt_FixedChoiceID IN (3, 903)");
                // Rows 3 and 903 share the text Bar, so only the key in the DELETE's WHERE tells
                // them apart.
                db.InsertData("TVorgangZahlungsArt_FixedChoice", new[] { "VorgangZahlungsArt_FixedChoiceID", "Bezeichnung" }, new object[] { 3, "Bar" }, false);
                db.InsertData("TVorgangZahlungsArt_FixedChoice", new[] { "VorgangZahlungsArt_FixedChoiceID", "Bezeichnung" }, new object[] { 903, "Bar" }, false);
                // Jet's DELETE with a field list before FROM; exactly one row must be affected.
                Assert.Equal(1, db.ExecuteQueryExt("DELETE TVorgangZahlungsArt_FixedChoice.VorgangZahlungsArt_FixedChoiceID, TVorgangZahlungsArt_FixedChoice.Bezeichnung FROM TVorgangZahlungsArt_FixedChoice WHERE (((TVorgangZahlungsArt_FixedChoice.VorgangZahlungsArt_FixedChoiceID)=3) AND ((TVorgangZahlungsArt_FixedChoice.Bezeichnung)='Bar'));"));
                Assert.False(db.TestExistance("TVorgangZahlungsArt_FixedChoice", new[] { "VorgangZahlungsArt_FixedChoiceID" }, 3));
                Assert.True(db.TestExistance("TVorgangZahlungsArt_FixedChoice", new[] { "VorgangZahlungsArt_FixedChoiceID" }, 903));

                // UPDATE ... INNER JOIN ... SET copying across the join (dunning level from the dunning detail choice)
                db.InsertData("TVorgangMahnungDetail_FixedChoice", new[] { "VorgangMahnungDetail_FixedChoiceID", "VorgangMahnungStufe_FixedChoiceID" }, new object[] { 901, 2 }, false);
                // Row 901 points at detail choice 901, whose level is 2; row 902 has no detail
                // choice and must keep level 1.
                db.InsertData("TVorgangMahnung", new[] { "VorgangMahnungID", "VorgangMahnungDetail_FixedChoiceID", "VorgangMahnungStufe_FixedChoiceID" }, new object[] { 901, 901, 1 }, false);
                db.InsertData("TVorgangMahnung", new[] { "VorgangMahnungID", "VorgangMahnungStufe_FixedChoiceID" }, new object[] { 902, 1 }, false);
                // The level is copied only for rows the inner join matches.
                db.ExecuteQueryExt("UPDATE TVorgangMahnung INNER JOIN TVorgangMahnungDetail_FixedChoice ON TVorgangMahnung.VorgangMahnungDetail_FixedChoiceID = TVorgangMahnungDetail_FixedChoice.VorgangMahnungDetail_FixedChoiceID SET TVorgangMahnung.VorgangMahnungStufe_FixedChoiceID = [TVorgangMahnungDetail_FixedChoice].[VorgangMahnungStufe_FixedChoiceID];");
                Assert.Equal(2, Convert.ToInt32(db.ExecuteScalarExt("SELECT VorgangMahnungStufe_FixedChoiceID FROM TVorgangMahnung WHERE VorgangMahnungID = ?", 901)));
                Assert.Equal(1, Convert.ToInt32(db.ExecuteScalarExt("SELECT VorgangMahnungStufe_FixedChoiceID FROM TVorgangMahnung WHERE VorgangMahnungID = ?", 902)));

                // UPDATE ... INNER JOIN ... SET with True/False and a WHERE over both tables (templates are never deleted)
                db.InsertData("TPersonTyp_FixedChoice", new[] { "PersonTyp_FixedChoiceID", "IsTemplate" }, new object[] { 901, true }, false);
                // A deleted person of a template type, whose Geloescht flag the UPDATE must clear.
                db.InsertData("TPerson", new[] { "PersonID", "PersonTyp_FixedChoiceID", "Geloescht" }, new object[] { 901, 901, true }, false);
                db.ExecuteQueryExt("UPDATE TPerson INNER JOIN TPersonTyp_FixedChoice ON TPerson.PersonTyp_FixedChoiceID = TPersonTyp_FixedChoice.PersonTyp_FixedChoiceID SET TPerson.Geloescht = False WHERE (((TPerson.Geloescht)=True) AND ((TPersonTyp_FixedChoice.IsTemplate)=True));");
                Assert.False(Convert.ToBoolean(db.ExecuteScalarExt("SELECT Geloescht FROM TPerson WHERE PersonID = ?", 901)));
            }
        }

        [Fact]
        public void DataBaseManagerWritesAndReadsBackThroughRenderedConditions()
        {
            // the data database is chosen by a full connection string, so the manager runs no
            // structure check of its own (that is the loader's CheckStructure service)
            LogOn.As(Db.Connection, Db.Connection);
            // Built on the fixture's connection string after LogOn.As has made it the selected
            // database.
            DataBaseManager manager = new DataBaseManager(Db.Connection);
            // The values after "test" and null are bound to the ? in order, so the text with a
            // quote goes as a parameter.
            Assert.Equal(1, manager.ExecuteQuery("INSERT INTO TVorgangZahlungsArt_FixedChoice (VorgangZahlungsArt_FixedChoiceID, Bezeichnung) VALUES (?, ?)", "test", null, 9901, "Öster'reich"));
            Assert.Equal(1, manager.ExecuteQuery("INSERT INTO TVorgangZahlungsArt_FixedChoice (VorgangZahlungsArt_FixedChoiceID, Bezeichnung) VALUES (?, ?)", "test", null, 9902, "Schweiz"));

            // Key at least 9900 and either text ending in reich or key 9902, so both inserted rows
            // match.
            var condition = new AND(new MOREOREQUAL<int>(new DBFIELD<int>("VorgangZahlungsArt_FixedChoiceID"), new PARAMETER<int>(9900)),
                new OR(new LIKE(new DBFIELD<string>("Bezeichnung"), new PARAMETER<string>("*reich")), new IN<int>(new DBFIELD<int>("VorgangZahlungsArt_FixedChoiceID"), new PARAMETER<int>(9902))));
            List<object> p = new List<object>();
            // Access rendering with a list: ? placeholders, with the values collected into p in
            // order for LookUpString.
            string where = DbAccessHelpers.RenderSqlCondition(DataBaseTypes.Access2000, new StringBuilder(), condition, p).ToString();
            // Sorted ordinally so the check does not depend on row order; S sorts before Ö in
            // ordinal order.
            Assert.Equal(new[] { "Schweiz", "Öster'reich" }, Sorted(manager.LookUpString("Bezeichnung", "TVorgangZahlungsArt_FixedChoice", where, null, p.ToArray())));

            where = DbAccessHelpers.RenderSqlCondition(DataBaseTypes.Access2000, new StringBuilder(), new NOT(condition), null).ToString();
            Assert.DoesNotContain("Schweiz", manager.LookUpString("Bezeichnung", "TVorgangZahlungsArt_FixedChoice", where, null));
            // No row has key 9999, so the result is empty, not null.
            Assert.Empty(manager.LookUpValue("Bezeichnung", "TVorgangZahlungsArt_FixedChoice", "VorgangZahlungsArt_FixedChoiceID = ?", null, 9999));

            // a failing lookup is reported to the callers' messages and gives an empty table
            Assert.Equal(0, manager.LookUp("Bezeichnung", "TGibtEsNicht", null, null).Rows.Count);

            // a data set by URI: its definition is a memento file below the install folder
            string folder = Path.Combine(OfficeKitHelpers.GetInstallationBasePath(), "Part005Cfg");
            // The setup type is non-public and nested two levels deep, so it is found by
            // reflection.
            Type setupType = typeof(DataBaseManagerBase).GetNestedType("DataSetFactoryBase", BindingFlags.NonPublic).GetNestedType("DataSetFactorySetup", BindingFlags.NonPublic);
            // The true argument allows the non-public constructor.
            Memento setup = (Memento)Activator.CreateInstance(setupType, true);
            // One table definition: the payment choice table's select of its key and text columns.
            setupType.GetField("DataSetDefinition", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(setup, new[] { new DataBaseManagerBase.TableDefinition("TVorgangZahlungsArt_FixedChoice", null,
                "SELECT [TVorgangZahlungsArt_FixedChoice].[VorgangZahlungsArt_FixedChoiceID],[TVorgangZahlungsArt_FixedChoice].[Bezeichnung] FROM [TVorgangZahlungsArt_FixedChoice]", null, 0) });
            try
            {
                // The file is named after the URI's last segment plus .grid, in the folder that
                // the URI's path names below the install folder.
                setup.SerializeToDisk(Path.Combine(folder, "KIT.Test.Zahlungsart.grid"));
                const string uri = "grid://localhost/Part005Cfg/KIT.Test.Zahlungsart";
                // The condition and a descending key sort apply to the definition's select, so
                // both test rows come back with 9902 first.
                DataSet ds = manager.GetDataSet(uri, condition, new SORT(new DESC<int>(new DBFIELD<int>("VorgangZahlungsArt_FixedChoiceID"))), null);
                DataTable t = ds.Tables[0];
                Assert.Equal(2, t.Rows.Count);
                Assert.Equal(new object[] { 9902, 9901 }, new object[] { Convert.ToInt32(t.Rows[0][0]), Convert.ToInt32(t.Rows[1][0]) });
                // Row 9901 gets a new text and row 9902 is deleted; UpdateDataSet below writes
                // both changes.
                t.Rows[1]["Bezeichnung"] = "Österreich";
                t.Rows[0].Delete();
                // a background refresh (005 HandleRowsForRefresh) holds its reading transaction open while the window saves
                using (IDbAccessHelpers refresh = Db.Open())
                {
                    // A second connection opens a transaction and reads before the save, as a
                    // refresh would.
                    refresh.OpenRegisterTransaction();
                    Assert.Equal(2, Convert.ToInt32(refresh.ExecuteScalarExt("SELECT COUNT(*) FROM TVorgangZahlungsArt_FixedChoice WHERE VorgangZahlungsArt_FixedChoiceID >= ?", 9900)));
                    // The save must succeed while the other connection's transaction is still
                    // open.
                    Assert.True(manager.UpdateDataSet(ds));
                    refresh.CloseUnregisterTransaction(true);
                }
                // Only 9901 remains, with its new text.
                Assert.Equal(new object[] { "Österreich" }, manager.LookUpValue("Bezeichnung", "TVorgangZahlungsArt_FixedChoice", "VorgangZahlungsArt_FixedChoiceID >= ?", null, 9900));
            }
            finally
            {
                // Removes the definition file and its folder even when an assertion failed.
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void DeletedArticleTakesItsRowsOfCascadingRelationsWithIt()
        {
            // 001's schema relates TArtikelEinkauf and TArtikelZusaetze to TArtikel with ON DELETE CASCADE
            using (IDbAccessHelpers db = Db.Open())
            {
                // An article with one purchase row and one extras row.
                db.InsertData("TArtikel", new[] { "ArtikelID", "Nummer" }, new object[] { 9901, "A-9901" }, false);
                db.InsertData("TArtikelEinkauf", new[] { "ArtikelID", "Netto" }, new object[] { 9901, 1.5m }, false);
                db.InsertData("TArtikelZusaetze", new[] { "ArtikelID" }, new object[] { 9901 }, false);
                // Deleting only the article must remove both related rows through the schema's
                // cascade.
                db.ExecuteQueryExt("DELETE FROM TArtikel WHERE ArtikelID = ?", 9901);
                Assert.Equal(0, Convert.ToInt32(db.ExecuteScalarExt("SELECT COUNT(*) FROM TArtikelEinkauf WHERE ArtikelID = ?", 9901)));
                Assert.Equal(0, Convert.ToInt32(db.ExecuteScalarExt("SELECT COUNT(*) FROM TArtikelZusaetze WHERE ArtikelID = ?", 9901)));
            }
        }

        [Fact]
        public void SearchForTypedWildcardCharactersFindsOnlyThem()
        {
            // a database search escapes a typed _ % # as [_] [%] [#] (019 OKSearchBar, 009 config access strings)
            using (IDbAccessHelpers db = Db.Open())
            {
                // Row 8801 holds the characters _ % # themselves; row 8802 has ordinary characters
                // in the same places, so unescaped wildcards match both.
                db.InsertData("TVorgangZahlungsArt_FixedChoice", new[] { "VorgangZahlungsArt_FixedChoiceID", "Bezeichnung" }, new object[] { 8801, "2_3% #1" }, false);
                db.InsertData("TVorgangZahlungsArt_FixedChoice", new[] { "VorgangZahlungsArt_FixedChoiceID", "Bezeichnung" }, new object[] { 8802, "2x3x 91" }, false);
                // Counts rows among 8801 and 8802 whose text matches the pattern, which is passed
                // as a parameter.
                Func<string, int> found = pattern =>
                {
                    List<object> p = new List<object>();
                    string where = DbAccessHelpers.RenderSqlCondition(DataBaseTypes.Access2000, new StringBuilder(),
                        new AND(new IN<int>(new DBFIELD<int>("VorgangZahlungsArt_FixedChoiceID"), new PARAMETER<int>(8801), new PARAMETER<int>(8802)),
                                new LIKE(new DBFIELD<string>("Bezeichnung"), new PARAMETER<string>(pattern))), p).ToString();
                    return Convert.ToInt32(db.ExecuteScalarExt("SELECT COUNT(*) FROM TVorgangZahlungsArt_FixedChoice WHERE " + where, p.ToArray()));
                };
                // Unescaped, _ matches x or _, and % matches x, % or a digit, so both rows match.
                Assert.Equal(2, found("2_3% %1"));
                // Bracketed characters match only themselves, so only 8801 matches.
                Assert.Equal(1, found("2[_]3[%] [#]1"));
                // % around [#] finds any text with a # in it, which is only 8801.
                Assert.Equal(1, found("%[#]%"));
                db.ExecuteQueryExt("DELETE FROM TVorgangZahlungsArt_FixedChoice WHERE VorgangZahlungsArt_FixedChoiceID IN (8801, 8802)");
            }
        }

        [Fact]
        public void NumberRangeGivesItsNextNumbersOneAfterAnother()
        {
            // 016 NumberGroupBase advances the range row in one connection's open transaction while a second connection
            // writes and clears the lock stamp (TNummerLocking); the range stored as 017's number-range page stores it
            LogOn.As(Db.Connection, Db.Connection);
            using (IDbAccessHelpers db = Db.Open())
            {
                // Range row for type 11: current value 4711, step 1, prefix RE-; each kept number
                // moves Aktuell on by one.
                db.InsertData("TVorgangNummer", new[] { "PersonID", "VorgangTyp_FixedChoiceID", "NummerKodierungTyp_FixedChoiceID", "Start", "Aktuell", "Maximum", "IncrementValue", "PraeFix", "DateFormat", "NummerFormat", "Editierbar" },
                    new object[] { 2, 11, 2, 0, 4711, 100000, (byte)1, "RE-", "yy/MM", "00", false }, false);
                // Takes one number; with undo true it is given back when the number group is
                // disposed, with false it is kept.
                Func<bool, string> next = undo =>
                {
                    using (NumberGroupBase n = NumberGroupBase.CreateNumberGroupBase(NumberGroupBase.NumberGroupIdentifer.Rechnung, new TypedTableTypedKey<TPerson, int>(2), null, null))
                    {
                        n.UndoOnDispose = undo;
                        return n.Number;
                    }
                };
                Assert.Equal("RE-4712", next(false));
                Assert.Equal("RE-4713", next(true));      // not used: given back
                Assert.Equal("RE-4713", next(false));
                // Two numbers are kept, 4712 and 4713, so Aktuell ends at 4713.
                Assert.Equal(4713, Convert.ToInt32(db.ExecuteScalarExt("SELECT Aktuell FROM TVorgangNummer WHERE VorgangTyp_FixedChoiceID = ?", 11)));
            }
        }

        [Fact]
        public void CustomerIsStoredInAnotherDomainWhileItsNumberRangeIsOpen()
        {
            // 022 PersonDiskret: the number range (016) keeps its transaction open in the window's domain while the
            // data base manager's domain stores the customer, on the same thread
            LogOn.As(Db.Connection, Db.Connection);
            using (IDbAccessHelpers db = Db.Open())
            {
                // Customer range for person 9902: current 0, step 1, prefix K_, format 0000, so
                // its first number is K_0001.
                db.InsertData("TPersonNummer", new[] { "PersonID", "PersonTyp_FixedChoiceID", "Start", "Aktuell", "Maximum", "IncrementValue", "PraeFix", "NummerFormat" },
                    new object[] { 9902, 1, 0, 0, 100000, (byte)1, "K_", "0000" }, false);
                AppDomain other = AppDomain.CreateDomain("Part005b", null, new AppDomainSetup { ApplicationBase = AppDomain.CurrentDomain.BaseDirectory });
                try
                {
                    // The number group keeps its transaction open while Store inserts a customer
                    // in the other domain on the same thread.
                    using (NumberGroupBase n = NumberGroupBase.CreateNumberGroupBase(NumberGroupBase.NumberGroupIdentifer.Kunde, new TypedTableTypedKey<TPerson, int>(9902), null, null))
                    {
                        Assert.Equal("K_0001", n.Number);
                        ((Store)other.CreateInstanceAndUnwrap(typeof(Store).Assembly.FullName, typeof(Store).FullName)).Customer(Db.Connection, 9903);
                        // Keeps the number, so after disposal Aktuell stays 1.
                        n.UndoOnDispose = false;
                    }
                }
                finally
                {
                    AppDomain.Unload(other);
                }
                // The customer stored in the other domain is visible from here.
                Assert.Equal(1, Convert.ToInt32(db.ExecuteScalarExt("SELECT COUNT(*) FROM TPerson WHERE PersonID = ?", 9903)));
                Assert.Equal(1, Convert.ToInt32(db.ExecuteScalarExt("SELECT Aktuell FROM TPersonNummer WHERE PersonID = ?", 9902)));
            }
        }

        [Fact]
        public void AThreadWithoutTheLogonsPrincipalReachesTheDataDatabase()
        {
            // 022 reserves a new address's number on a pool thread, to which Mono does not hand the principal of the logon
            LogOn.As(Db.Connection, Db.Connection);
            // After LogOn.As, PrincipalAccess reports the fixture's connection as the selected
            // database.
            Assert.Equal(Db.Connection, IxvoTia.OfficeKit.Logon.PrincipalAccess.SelectedDataBase);
            object count = null;
            var other = new System.Threading.Thread(() =>
            {
                // Replaces the thread's principal with one that carries none of the logon's data.
                System.Threading.Thread.CurrentPrincipal = new System.Security.Principal.GenericPrincipal(new System.Security.Principal.GenericIdentity(""), null);
                try
                {
                    // Opens the main database on that thread; any exception's message becomes the
                    // result, so the assertion shows it.
                    using (IDbAccessHelpers db = IxvoTia.OfficeKit.Plugin.DbManager.CreateMainDbAccess("Part005"))
                        count = db.ExecuteScalarExt("SELECT COUNT(*) FROM TPersonTyp_FixedChoice WHERE PersonTyp_FixedChoiceID = 1");
                }
                catch (Exception ex)
                {
                    count = ex.Message;
                }
            }) { IsBackground = true };
            other.Start();
            // Join has a time limit, so a hanging thread fails the test instead of blocking it.
            Assert.True(other.Join(TimeSpan.FromMinutes(2)), "the other thread's count not ended within 2 minutes");
            // Convert.ToString covers both a count and an error message; the choice with key 1
            // must exist once.
            Assert.Equal("1", Convert.ToString(count));
        }

        /// <summary>
        /// Created in another AppDomain through CreateInstanceAndUnwrap; calls on the proxy run
        /// there.
        /// </summary>
        public sealed class Store : MarshalByRefObject
        {
            public void Customer(string Connection, int ID)
            {
                // A new access helper of its own for the given connection string and the Access
                // 2000 dialect, opened before the transaction starts.
                using (IDbAccessHelpers db = DbAccessHelpers.New("Part005b", Connection, DataBaseTypes.Access2000))
                {
                    db.Open();
                    db.OpenRegisterTransaction();
                    // The insert is made inside the registered transaction, and the caller finds
                    // the row afterwards, so the close call with true keeps it.
                    db.InsertData("TPerson", new[] { "PersonID", "NachName" }, new object[] { ID, "Meier" }, false);
                    db.CloseUnregisterTransaction(true);
                }
            }
        }

        /// <summary>
        /// Sorts in place by ordinal comparison and returns the same array.
        /// </summary>
        static string[] Sorted(string[] Values)
        {
            Array.Sort(Values, StringComparer.Ordinal);
            return Values;
        }
    }
}
