using System;
using System.Data;
using System.Data.Common;
using System.Reflection;
using IxvoTia.OfficeKit.Data;
using IxvoTia.OfficeKit.DataBase;
using IxvoTia.OfficeKit.ErrorHandling;
using IxvoTia.OfficeKit.Helpers;
using Xunit;

namespace IxvoTia.Tests.Part005
{
    /// <summary>
    /// The data-base manager's handling of a row whose write hits a concurrency failure while the row is still in the
    /// database (another user changed it after it was loaded): its update job's HandleRowUpdatedError, called as its
    /// DataSet_RowUpdated calls it for the failed row, with the conflict's answer (none: keep the database's values, or
    /// "overwrite") given as the message receiver gives it.
    /// </summary>
    [Collection("Wo5 database")]
    public sealed class ConcurrencyTests : IClassFixture<Wo5Database>
    {
        const string Select = "SELECT * FROM TArtikelMWSt_FixedChoice";
        readonly Wo5Database Db;

        public ConcurrencyTests(Wo5Database Db)
        {
            this.Db = Db;
        }

        [Fact]
        public void AChangedRowKeepingTheDatabaseValuesTakesThemAsItsOriginal()
        {
            using (IDbAccessHelpers db = Db.Open())
            {
                DataRow row = Load(db, 901, "16 %").Rows.Find(901);
                row["Bezeichnung"] = "mein Wert";
                db.ExecuteQueryExt("UPDATE TArtikelMWSt_FixedChoice SET Bezeichnung = 'sein Wert' WHERE ArtikelMWSt_FixedChoiceID = 901");

                RowUpdatedEventArgs e = Conflict(db, row, StatementType.Update);
                Assert.Equal(UpdateStatus.SkipCurrentRow, e.Status);
                Assert.Equal(DataRowState.Modified, row.RowState);
                Assert.Equal("sein Wert", row["Bezeichnung", DataRowVersion.Original]);   // the database's value, not the user's
                Assert.Equal("mein Wert", row["Bezeichnung"]);                             // the user's edit stays pending
                Assert.Equal("sein Wert", db.ExecuteScalarExt("SELECT Bezeichnung FROM TArtikelMWSt_FixedChoice WHERE ArtikelMWSt_FixedChoiceID = 901"));
            }
        }

        [Fact]
        public void ADeletedRowThatAnotherUserChangedIsResolvedInsteadOfCrashing()
        {
            using (IDbAccessHelpers db = Db.Open())
            {
                // no answer: the database's values stay, the delete stays pending on them
                DataRow row = Load(db, 902, "5 %").Rows.Find(902);
                row.Delete();
                db.ExecuteQueryExt("UPDATE TArtikelMWSt_FixedChoice SET Bezeichnung = 'geändert' WHERE ArtikelMWSt_FixedChoiceID = 902");
                RowUpdatedEventArgs e = Conflict(db, row, StatementType.Delete);
                Assert.Equal(UpdateStatus.SkipCurrentRow, e.Status);
                Assert.Equal(DataRowState.Deleted, row.RowState);
                Assert.Equal("geändert", row["Bezeichnung", DataRowVersion.Original]);
                Assert.Equal("geändert", db.ExecuteScalarExt("SELECT Bezeichnung FROM TArtikelMWSt_FixedChoice WHERE ArtikelMWSt_FixedChoiceID = 902"));

                // "overwrite": the user's delete wins
                DataRow other = Load(db, 903, "10 %").Rows.Find(903);
                other.Delete();
                db.ExecuteQueryExt("UPDATE TArtikelMWSt_FixedChoice SET Bezeichnung = 'geändert' WHERE ArtikelMWSt_FixedChoiceID = 903");
                DbAccessHelpers.DbAccessMessageHandler overwrite = (id, m) => { if (m.Type == KitMessageType.MsgStop) throw new ErrorHandler.TryToHandleException(); };
                db.Message += overwrite;
                try { e = Conflict(db, other, StatementType.Delete); }
                finally { db.Message -= overwrite; }
                Assert.Equal(UpdateStatus.Continue, e.Status);
                Assert.Equal(0, Convert.ToInt32(db.ExecuteScalarExt("SELECT COUNT(*) FROM TArtikelMWSt_FixedChoice WHERE ArtikelMWSt_FixedChoiceID = 903")));
            }
        }

        /// <summary>A rate of its own in the database, and the table loaded as the data-base manager loads one (its select kept).</summary>
        static DataTable Load(IDbAccessHelpers db, int Key, string Name)
        {
            db.InsertData("TArtikelMWSt_FixedChoice", new[] { "ArtikelMWSt_FixedChoiceID", "Bezeichnung", "Wert" }, new object[] { Key, Name, 0.1 }, false);
            var t = new DataTable("TArtikelMWSt_FixedChoice");
            db.FillTable(t, Select + " WHERE ArtikelMWSt_FixedChoiceID = " + Key, MissingSchemaAction.AddWithKey);
            t.PrimaryKey = new[] { t.Columns["ArtikelMWSt_FixedChoiceID"] };
            t.ExtendedProperties["SELECT"] = Select;
            return t;
        }

        /// <summary>The row's write failed with a concurrency failure: the update job handles it.</summary>
        static RowUpdatedEventArgs Conflict(IDbAccessHelpers db, DataRow Row, StatementType Type)
        {
            Type job = typeof(DataBaseManager).GetNestedType("UpdateJob", BindingFlags.NonPublic);
            object j = Activator.CreateInstance(job, BindingFlags.Instance | BindingFlags.NonPublic, null, new object[] { null, db, null }, null);
            var e = new RowUpdatedEventArgs(Row, null, Type, null) { Errors = new DBConcurrencyException("Der Datensatz wurde zwischenzeitlich geändert."), Status = UpdateStatus.ErrorsOccurred };
            try
            {
                job.GetMethod("HandleRowUpdatedError", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(j, new object[] { e });
            }
            catch (TargetInvocationException ex)
            {
                throw ex.InnerException;
            }
            return e;
        }
    }
}
