/*
 * Handles rows that fail during a data-adapter update, and holds the nested types used by the
 * update and filter code. HandleRowUpdatedError receives the RowUpdatedEventArgs of a failed row.
 * A breaking database error stops the whole update. Otherwise the handler re-reads the row from
 * the database by its primary key, using the table's SELECT extended property and
 * FormatKeyLiteral, and reacts by error kind. For a concurrency conflict it shows the loaded,
 * changed and database values through Db.SendMessage, and from how that call ends it either
 * rebases the row on the database values and skips it, or writes the user's values over the
 * database. FilterService keeps named filter conditions per instance in a dictionary.
 */
using System;
using System.Data;
using System.Data.Odbc;
using System.Data.OleDb;
using System.Data.SqlClient;
using System.Data.Common;
using System.Diagnostics;
using System.Collections.Generic;
using System.Text;

using IxvoTia.OfficeKit;

using IxvoTia.OfficeKit.Helpers;
using static IxvoTia.OfficeKit.Helpers.OperationThread;


using IxvoTia.OfficeKit.Security;

using IxvoTia.OfficeKit.RemoteLoader;


using IxvoTia.OfficeKit.Plugin;
using IxvoTia.OfficeKit.Plugin.HandlingInterfaces;
using IxvoTia.OfficeKit.Plugin.PluginInterfaces;


using IxvoTia.OfficeKit.LifetimeServices;


using IxvoTia.OfficeKit.ErrorHandling;

using IxvoTia.OfficeKit.Data;
using static IxvoTia.OfficeKit.Data.DbAccessHelpers;
using IxvoTia.OfficeKit.Data.Conditions;
using IxvoTia.OfficeKit.Data.Conditions.Objects;
using static IxvoTia.OfficeKit.Data.Conditions.Objects.CONST_LITERAL;

namespace IxvoTia.OfficeKit.DataBase
{
    public sealed partial class DataBaseManager : DataBaseManagerBase
    {
        private sealed partial class UpdateJob : ClientSpecificJob
        {
            public long TotalRowCount { get; set; }

            /// <summary>
            /// Fehlerbehandlung beim Updaten von Zeilen
            /// </summary>
            /// <param name="e">EventArgabe</param>
            private void HandleRowUpdatedError(RowUpdatedEventArgs e)
            {
                // Only rows that carry an error are handled; with no error the event args are left
                // untouched.
                if (e.Errors == null)
                {
                    return;
                }

                //Test, ob bekannte Ausnahmebedingung zum abbruch aller Updates erfüllt
                if (e.Errors is DbException && Db.ExceptionBreakesUpdate((DbException)e.Errors))
                {
                    // Errors that Db.ExceptionBreakesUpdate marks as breaking end the whole
                    // update: the remaining rows are skipped and the exception is kept in
                    // UpdateBreakingException. Any other DbException falls through to the
                    // row-level handling below.
                    if (Loader.PublicTrace.TraceError)
                    {
                        Trace.WriteLine(String.Format("HandleRowUpdatedError: #Error# Breaking Update -> ErrorCode {1}{0}{2}", Environment.NewLine, ((DbException)e.Errors).ErrorCode, e.Errors.Message), DataBaseManager.sTraceUpdate);
                    }
                    //Update abbrechen wenn Zeilenfehlerbehandlung nicht ausreciht.
                    e.Status = UpdateStatus.SkipAllRemainingRows;
                    UpdateBreakingException = e.Errors;
                    return;
                }

                //Text über Änderungen im Datenbestand
                StringBuilder logMsg = new StringBuilder();
                List<string> changedColumnNames = new List<string>();

                // The WHERE clause is built from the primary key columns of the row's table; a
                // table without key columns adds no condition to it.
                DataTable table = e.Row.Table;
                sqlWHERE where = new sqlWHERE();

                //Status des Datensatzes
                bool isDeleted = (e.Row.RowState == DataRowState.Deleted);
                // Reading e.Row[dc] on a deleted row throws, so the row is restored with
                // RejectChanges to read its original key. The finally block deletes it again even
                // when building the key throws, so its pending delete is not lost.
                if (isDeleted)
                {
                    //um an den alten key zu kommen die Zeile zurücksetzen
                    e.Row.RejectChanges();
                }

                string keyName;

                //I: Erst noch einmal versuchen on die Daten zu kommen der Key könnte sich geändert haben!
                try
                {
                    // Each key column adds a condition such as Code='O''Neil' or Id=7, and the
                    // conditions are combined with AND.
                    foreach (DataColumn dc in table.PrimaryKey)
                    {
                        keyName = dc.ColumnName;
                        where.AddWithAND(new sqlConditionString(keyName + "=" + FormatKeyLiteral(e.Row[dc])));
                    }
                }
                finally
                {
                    if (isDeleted)
                    {
                        e.Row.Delete();
                    }
                }

                //II: Erstelle logMsg
                if (!isDeleted && e.Row.HasVersion(DataRowVersion.Original))
                {
                    // Only rows with an Original version are described, so added and deleted rows
                    // give no change text. A column whose Original and Current differ is named
                    // with both values, e.g. "Price war beim Laden 10. Sie haben den Wert auf 12
                    // geändert." An unchanged column gets a line only while the row has a Proposed
                    // version, that is while it is being edited.
                    foreach (DataColumn dc in table.Columns)
                    {
                        //erstelle log mit alten und neuen informationen
                        if (!e.Row[dc, DataRowVersion.Original].Equals(e.Row[dc, DataRowVersion.Current]))
                        {
                            changedColumnNames.Add(dc.ColumnName);
                            logMsg.AppendFormat("{1} war beim Laden {2}. Sie haben den Wert auf {3} geändert.{0}",
                                    Environment.NewLine,
                                    dc.ColumnName,
                                    e.Row[dc, DataRowVersion.Original],
                                    e.Row[dc, DataRowVersion.Current]);
                        }
                        else if (e.Row.HasVersion(DataRowVersion.Proposed))
                        {
                            logMsg.AppendFormat("{1}:beim Laden {2}:geändert auf {3}:proposed {4}{0}",
                                Environment.NewLine,
                                dc.ColumnName,
                                e.Row[dc, DataRowVersion.Original],
                                e.Row[dc, DataRowVersion.Current],
                                e.Row[dc, DataRowVersion.Proposed]);
                        }
                    }
                }

                //Datensatz per where von der Datenbank besorgen um die aktuellen Daten zubekommen
                string select;//hier temporär die Abfrage laden
                {
                    // The re-read query is the table's SELECT extended property, a space and the
                    // key WHERE clause. For a deleted row it uses the key read before the delete,
                    // so it finds the row as it now stands in the database.
                    StringBuilder sb = new StringBuilder();
                    sb.Append(e.Row.Table.ExtendedProperties["SELECT"]);
                    sb.Append(' ');

                    where.CreateSQLClause(sb);

                    select = sb.ToString();

                    //SQL-Abfrage-Ergebnis in eine DataTable abdrücken
                    DataTable dt = new DataTable();
                    Db.FillTable(dt, select);

                    //dt enthält alle noch vorhandenen Rows hier detectieren ob die row noch vorhanden ist.
                    bool rowExists = dt.Rows.Count > 0;

                    // IsSubclassOf is true for types derived from DbException but not for
                    // DbException itself. A row that still exists under its key is reported as a
                    // duplicate key; if no row matches, this branch does nothing. The status is
                    // not changed, so the adapter's own error handling for the row applies.
                    if (e.Errors.GetType().IsSubclassOf(typeof(DbException)))
                    {
                        if (rowExists)
                        {
                            string Msg = string.Format("{1}{0}PrimaryKey existiert bereits.", Environment.NewLine, e.Row.RowError);
                            Db.SendMessage(Msg, "DataBaseManager.RowUpdateHandler", KitMessageType.MsgStop);
                            if (Loader.PublicTrace.TraceError)
                            {
                                Trace.WriteLine(String.Format("HandleRowUpdatedError: #Error# {1}{0}{3}:{2}", Environment.NewLine, Msg, e.Errors.Message, ((DbException)e.Errors).ErrorCode), DataBaseManager.sTraceUpdate);
                            }

                            if (Debugger.IsAttached)
                            {
                                Debugger.Break();
                                return;
                            }
                        }
                    }
                    else if (e.Errors.GetType() == typeof(DBConcurrencyException))//  - UpdateException 'Änderung im Datenbestand!!!
                    {
                        // Only the exact DBConcurrencyException type is handled here; the adapter
                        // raises it when an update or delete affects no rows. Three cases follow:
                        // the row still exists with other values, the user deleted a row that is
                        // already gone, or the user changed a row that was deleted meanwhile.
                        if (rowExists)//Update Fehler sicherstellen daß es dazu eine Zeile gibt.
                        {
                            if (Loader.PublicTrace.TraceWarning)
                            {
                                Trace.WriteLine(String.Format("HandleRowUpdatedError: #Warning# Modified-Concurrency: {0}", e.Errors.Message), DataBaseManager.sTraceUpdate);
                            }
                            // dt was filled by a key match, and only its first row is used.
                            DataRow RowDBValue = dt.Rows[0];//Daten aus der Datenbank.

                            logMsg.AppendLine();
                            logMsg.AppendLine("Aktueller Wert in der Datenbank:");

                            // The freshly filled row is Unchanged, so its Original values are the
                            // database values. The assignment below puts the user's values over
                            // them as Current and keeps Original for the later update check. A
                            // deleted row has no Current values, so nothing is put over them.
                            for (int columnIndex = 0; columnIndex < dt.Columns.Count; columnIndex++)
                            {
                                string ColName = dt.Columns[columnIndex].ColumnName;
                                logMsg.Append(ColName);
                                logMsg.Append(" : ");
                                logMsg.AppendLine(RowDBValue[columnIndex, DataRowVersion.Original].ToString());

                                // The copy goes by column name, so every column of the SELECT must
                                // exist in the row's table.
                                if (!isDeleted)
                                    RowDBValue[columnIndex] = e.Row[ColName, DataRowVersion.Current];//muss auch geschrieben werden RowValue wird wieder in der DB gespeichert (LooserOneWrite).
                            }

                            // Without an answer from the user, the database values are kept. Only
                            // a row from a joined table whose main-table row is Added starts as
                            // LastWriterWins.
                            ConcurrencyStrategy strategyToUse = ConcurrencyStrategy.LastWriterLooses;

                            if (e.Row is UpdateDataRow)
                            {
                                UpdateDataRow udr = (UpdateDataRow)e.Row;
                                if (udr.FromJoinedTable)
                                {
                                    switch (udr.JoinMainTable_DataRowState)
                                    {
                                        case DataRowState.Added:
                                            //das habe ich mich noch nicht überlegt was soll in dem Fall passieren
                                            //sollte auch niemals vorkommen, Hoffe ich ;-)
                                            if (Debugger.IsAttached)
                                            {
                                                Debugger.Break();
                                            }
                                            strategyToUse = ConcurrencyStrategy.LastWriterWins;
                                            break;
                                        default:
                                            break;
                                    }
                                }
                            }

                            // The message shows the row error, the table name and the change text
                            // with the database values, and is also written to the
                            // ConcurrencyDetail.info log. Db.SendMessage reports the user's choice
                            // by throwing: AbortException keeps the database values and
                            // TryToHandleException writes the user's values. If it returns
                            // normally, the strategy chosen above stays.
                            try
                            {
                                string s = string.Format("{1}{0}Die Daten in Tabelle {3} wurden zwischenzeitlich geändert!{0}Wollen Sie die aktuellen Werte in der Datenbank mit Ihren Änderungen überschreiben?{0}{0}{2}",
                                    Environment.NewLine, e.Row.RowError, logMsg, e.Row.Table.TableName);
                                ErrorHandler.WriteMessageFileToLog("ConcurrencyDetail.info", s, 3);
                                Db.SendMessage(s, "DataBaseManage.RowUpdateHandler", KitMessageType.MsgStop);
                            }
                            catch (ErrorHandler.AbortException)
                            {//Abbruch wird als Bediener benachrichtigt
                                strategyToUse = ConcurrencyStrategy.LastWriterLooses;
                            }
                            catch (ErrorHandler.TryToHandleException)
                            {//Handlung wird von Bediener verlangt
                                strategyToUse = ConcurrencyStrategy.LastWriterWins;
                            }

                            switch (strategyToUse)
                            {
                                default:
                                    {
                                        // Keeps the user's values, loads the database values and
                                        // accepts them as the new Original, then puts the user's
                                        // values back as Current. The row stays Modified but now
                                        // matches the database on the next attempt. A deleted row
                                        // is brought back for this and deleted again, so its delete
                                        // stays pending on the database values. SkipCurrentRow
                                        // leaves it unwritten for now.
                                        DataRow InserRow = e.Row;
                                        if (isDeleted)
                                        {
                                            InserRow.RejectChanges();
                                        }
                                        object[] values = InserRow.ItemArray;
                                        // RowDBValue holds the user's values as Current (see above):
                                        // back to the database values.
                                        RowDBValue.RejectChanges();
                                        InserRow.ItemArray = RowDBValue.ItemArray;
                                        InserRow.AcceptChanges();

                                        // The copy back goes by position over RowDBValue's column
                                        // count, so the SELECT must give the table's columns in
                                        // the same number and order. values holds the user's data,
                                        // taken before the database values were accepted.
                                        for (int itemIndex = 0; itemIndex < RowDBValue.ItemArray.Length; itemIndex++)
                                        {
                                            InserRow[itemIndex] = values[itemIndex];
                                        }
                                        if (isDeleted)
                                        {
                                            InserRow.Delete();
                                        }

                                        e.Status = UpdateStatus.SkipCurrentRow;
                                    }
                                    return;
                                case ConcurrencyStrategy.LastWriterWins:
                                    {
                                        // Writes the user's values onto the freshly read row. Its
                                        // Original still holds the current database values, so
                                        // UpdateDataTable checks against those rather than the
                                        // stale loaded ones. A deleted row's delete wins the same
                                        // way: the freshly read row is deleted.
                                        if (isDeleted)
                                        {
                                            RowDBValue.Delete();
                                        }
                                        else
                                        {
                                            foreach (DataColumn Col in dt.Columns)
                                            {
                                                RowDBValue[Col] = e.Row[Col.ColumnName, DataRowVersion.Current];
                                            }
                                        }

                                        // dt is written back with the same SELECT, so the user's
                                        // values reach the database through the freshly read row
                                        // and not through e.Row. Continue then lets the adapter go
                                        // on with the remaining rows.
                                        Db.UpdateDataTable(dt, select);

                                        e.Status = UpdateStatus.Continue;
                                    }
                                    return;
                            }//switch
                        }
                        else if (isDeleted)
                        {
                            // The row the user deleted no longer exists under its key, so the
                            // delete's aim already holds in the database and the adapter
                            // continues.
                            if (Debugger.IsAttached)
                            {
                                Debugger.Break();
                            }
                            e.Status = UpdateStatus.Continue;
                            return;
                        }
                        else
                        {
                            // The user changed a row that no longer exists. The user is told, and
                            // the status is left unchanged.
                            string Msg = string.Format("{1}{0}Datensatz wurde zwischenzeitlich gelöscht.", Environment.NewLine, e.Row.RowError);
                            if (Loader.PublicTrace.TraceError)
                            {
                                Trace.WriteLine(String.Format("HandleRowUpdatedError: #Error# Deleted-Concurrency: {0}{1}{0}{2}", Environment.NewLine, e.Errors.Message,Msg), DataBaseManager.sTraceUpdate);
                            }
                            Db.SendMessage(Msg, "DataBaseManager.RowUpdateHandler", KitMessageType.MsgStop);
                            if (Debugger.IsAttached)
                            {
                                Debugger.Break();
                            }
                        }
                    }
                }
            }

            /// <summary>
            /// Schlüsselwert als SQL-Literal; Texte werden in Hochkommas gesetzt und enthaltene Hochkommas verdoppelt.
            /// </summary>
            private static string FormatKeyLiteral(object value)
            {
                // Strings and chars are quoted with inner quotes doubled: O'Neil gives 'O''Neil'
                // and the char x gives 'x'. Any other value is written through ToString, e.g. the
                // int 42 gives 42.
                string text = value as string;
                if (text == null && value is char)
                {
                    text = value.ToString();
                }
                if (text != null)
                {
                    return "'" + text.Replace("'", "''") + "'";
                }
                return value.ToString();
            }

            /// <summary>
            /// The choice for a concurrency conflict. LastWriterWins writes the user's values over
            /// the database row. LastWriterLooses rebases the row on the database values and skips
            /// it for this update.
            /// </summary>
            private enum ConcurrencyStrategy
            {
                LastWriterWins,
                LastWriterLooses,
            }

            /// <summary>
            /// Groups an inserted row and its key column with an int key value before and after a
            /// change; the constructor sets all four fields.
            /// </summary>
            private struct PrimaryKeyChangeInfo
            {
                public int oldPK;
                public int newPK;
                public DataRow InsertedRow;
                public DataColumn PKColumn;

                public PrimaryKeyChangeInfo(DataRow InsertedRow, DataColumn PKColumn, int oldPK, int newPK)
                {
                    this.oldPK = oldPK;
                    this.newPK = newPK;
                    this.PKColumn = PKColumn;
                    this.InsertedRow = InsertedRow;
                }
            }
        }

        /// <summary>
        /// Delegate signatures: one that fills a destination row, a parameterless one, one that
        /// takes a DbAccessHelpers and named time stamps and returns bool, and one that runs with
        /// an IOperationFeedback and returns a KitServiceResult.
        /// </summary>
        private delegate void SetCurrentValuesHelper(DataRow DestinationRow);

        private delegate void JoinTableCreationHelper();
        private delegate bool TableUpdateRequestInvoker(DbAccessHelpers Db, KeyValuePair<string, DateTime>[] ChangedTableTimeStamps);
        private delegate KitServiceResult ServiceInvoker(IOperationFeedback Feedback);

        /// <summary>
        /// Hier wird die Implementierung des IFilterService geboten
        /// </summary>
        protected sealed class FilterService : KITDisposableMarshalByRefObject, IFilterService
        {
            /// <summary>
            /// Set once in the constructor and returned by DataSetURI.
            /// </summary>
            string _DataSetURI;
            /// <summary>
            /// Holds only filters that are not the plain TRUE_BOOL literal, so a name missing here
            /// reads as TRUE_BOOL. Keys are compared with the default, case-sensitive string
            /// comparer.
            /// </summary>
            Dictionary<string, SqlConditionObject> Filters = new Dictionary<string, SqlConditionObject>();

            public FilterService(string ConfigId, DbManager Owner, string URI)
            {
                this._DataSetURI = URI;
            }

            public SqlConditionObject this[string FilterName]
            {
                get
                {
                    SqlConditionObject result;
                    // An unknown name gives TRUE_BOOL rather than null or an exception.
                    if (Filters.TryGetValue(FilterName, out result))
                    {
                        return result;
                    }
                    else
                    {
                        return TRUE_BOOL;
                    }
                }
                set
                {
                    // Null, or a value that equals TRUE_BOOL and is exactly LITERAL<bool>, removes
                    // the entry, and reading that name afterwards still gives TRUE_BOOL. Any other
                    // condition replaces the stored one, so setting a name twice keeps the last
                    // value.
                    if (value != null)
                    {
                        if (!value.Equals(TRUE_BOOL) || value.GetType() != typeof(LITERAL<bool>))
                        {
                            Filters[FilterName] = value;
                            return;
                        }
                    }
                    Filters.Remove(FilterName);
                }
            }

            public string DataSetURI
            {
                get { return this._DataSetURI; }
            }

            #region IFilterService Members

            public string[] GetAvailableFilterNames()
            {
                throw new Exception("The method or operation is not implemented.");
            }

            public IFilterObjectTreeAccess Objects
            {
                get { throw new Exception("The method or operation is not implemented."); }
            }

            #endregion

            #region IFilterService<WHERE_RenderingAttribute> Members


            public IFilterRenderer<WHERE_RenderingAttribute> Renderer
            {
                get { throw new Exception("The method or operation is not implemented."); }
            }

            #endregion

            #region IFilterObjectTreeAccess Members

            public KeyValuePair<string, SqlConditionObject>[] GetAvailableFilters()
            {
                throw new Exception("The method or operation is not implemented.");
            }

            #endregion

            #region IFilterRenderer<WHERE_RenderingAttribute> Members

            RenderResult IFilterRenderer<WHERE_RenderingAttribute>.this[string FilterName]
            {
                get { throw new Exception("The method or operation is not implemented."); }
            }

            KeyValuePair<string, RenderResult>[] IFilterRenderer<WHERE_RenderingAttribute>.GetAvailableFilters()
            {
                throw new Exception("The method or operation is not implemented.");
            }

            #endregion
        }

        /// <summary>
        /// Per-table state: a table, a dictionary of requested primary keys, the table definition
        /// and flags. RefreshTable, isLoaded and TF2FID can be set; the others are read-only.
        /// </summary>
        protected interface IRefreshTableHelper
        {
            DataTable RefreshTable { get; set; }
            Dictionary<PrimaryKey, PrimaryKey> RequestedRefreshRows { get; }
            DataBaseManagerBase.TableDefinition TableDefinition { get; }
            bool isLoaded { get; set; }
            bool isMainTable { get; }
            bool isChoice { get; }
            TableFieldToFieldInfoDictionary TF2FID { get; set; }
        }
    }


}
