/*
 * Runs a data import. Rows of the first table of an imported dataset are copied through a column
 * mapping into new rows of one or more target tables. Each copied row is checked. Rows are then
 * optionally matched against existing database records, and the filled dataset is written back.
 * Import drives the whole sequence: ImportRows and CopyMappedRowData fill rows and collect
 * failures in the two ErrorDictionary objects of a shared RowCopyJob; ValidateCompletedRowImport
 * reports and removes failed rows; PrepareDataForUpdate resolves duplicates and matches;
 * OnUpdateDataSet saves. A temporary DataRow-typed column in the main target table links each
 * target row to its source row until PrepareDataForUpdate drops it.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using IxvoTia.OfficeKit.Data;
using IxvoTia.OfficeKit.Shared;
using static IxvoTia.OfficeKit.Helpers.OperationThread;
using IxvoTia.OfficeKit.Logon;
using IxvoTia.OfficeKit.Helpers;
using IxvoTia.OfficeKit.ErrorHandling;
using IxvoTia.OfficeKit.LifetimeServices;
using System.Text.RegularExpressions;

namespace IxvoTia.OfficeKit.ImportFramework
{
    /// <summary>
    /// Helpers zur Implementierung eines Import-Vorgangs (Datenübernahme).
    /// </summary>
    public abstract class ImportWorker
    {
        /// <summary>
        /// Milestones for Feedback.PromilleMainProcess on a 0 to 1000 scale, set in order: rows
        /// processed (100), match check prepared (250), match data fetched in GetSimpleSyncDataSet
        /// (400), sync done in HandleSync (700) and ready to save (750).
        /// </summary>
        protected int MainPromilleImportdateVerarbeitet = 100;
        private int MainPromilleSyncVorbereitet = 250;
        protected int MainPromilleAbgleichDatenGeholt = 400;
        protected int MainPromilleAbgleichDurchgeführt = 700;
        private int MainPromilleReadyForUpdate = 750;
        /// <summary>
        /// Upper limit on the number of sync columns summed over all target tables; with the
        /// default 3, two sync columns in each of two tables (4) make Import call
        /// HandleToManySyncFields and stop.
        /// </summary>
        public int MaxSyncFieldCnt = 3;
        /// <summary>
        /// When true, Import stops through HandleSyncRequirementsNotMet if no target table has any
        /// sync column; when false, such an import skips matching entirely and takes the plain
        /// path.
        /// </summary>
        public bool NeedsSyncFields = true;

        /// <summary>
        /// Keeps the session; every later step reads the datasets, the mapping and the target
        /// access through it.
        /// </summary>
        public ImportWorker(ImportSession Session)
        {
            this.Session = Session;

        }

        /// <summary>
        /// Set once in the constructor; ResetSessionForReuse is called on it at the start of each
        /// Import, so one worker can run several imports on the same session.
        /// </summary>
        public ImportSession Session { get; private set; }

        /// <summary>
        /// Returns true only after a successful save or when no rows remain to save; every failure
        /// path, and any exception that escapes, still passes through the outer finally, which
        /// closes the feedback, calls SignalFinished and releases GUILock.
        /// </summary>
        public bool Import(IOperationFeedback Feedback)
        {
            // GUILock is raised before SignalWorking and lowered only in the finally at the end,
            // so it stays true for the whole run.
            this.GUILock = true;
            this.SignalWorking();
            try
            {
                Feedback.SendMessage("Import initialisieren ...", "Import", KitMessageType.Info);
                Feedback.UseMainProcesseFeedback = true;

                // A session that cannot be reset is reported through the same hook as a failed
                // PrepareImport.
                if (!Session.ResetSessionForReuse())
                {
                    HandlePrepareImportFailed();
                    return false;
                }

                Session.NeedsReset = true; // Session braucht reset, da der DataSet verändert wird.
                

                // Only the first table of the import dataset is used as source; in TargetTables
                // index 0 is the main table whose rows stand for imported records, and the other
                // entries are detail tables.
                DataTable SourceTable = Session.ImportDataSet.Tables[0];
                DataTable[] TargetTables = Session.Mapping.GetMappingTargetTables(Session.FillDataSet);

                // PrepareImport must run before the copy loop because it clears the target tables
                // and sets RefToSourceColumn, which ImportRows writes into every new main row.
                if (!PrepareImport(SourceTable, TargetTables))
                {
                    HandlePrepareImportFailed();
                    return false;
                }

                // The validator is handed to GetMappingInfo and checked again below;
                // GetMappingListValidator is called anew on each Import because MappingInfosValid
                // shrinks its own lists as it sees items.
                ImportWorker.MappingInfosValid MLValidator = this.GetMappingListValidator();

                List<DataColumn>[] NotMappedTableColumns;
                MappingList MappingInfo;
                // A failed mapping lookup is split in two: no MappingInfo at all goes to
                // HandleNoMappingAvailable, a returned but rejected mapping goes to
                // HandleItemNotValid.
                if (!Session.Mapping.GetMappingInfo(SourceTable, TargetTables, MLValidator, out MappingInfo, out NotMappedTableColumns))
                {
                    Feedback.UseMainProcesseFeedback = false;
                    Feedback.UseSubProcesseFeedback = false;
                    Feedback.Finished();

                    if (MappingInfo == null)
                        this.HandleNoMappingAvailable();
                    else
                        this.HandleItemNotValid(MLValidator);
                    return false;
                }

                // Gültigkeit der Zuweisung überprüfen                
                if (!(MLValidator as CollectionValidTest<ImportWorker.MappingListItem>).IsCollectionValid)
                {
                    // Reached when IsCollectionValid is false, that is, when a required source or
                    // target column of the validator was never passed to its IsItemValid and so is
                    // still in its lists.
                    Feedback.UseMainProcesseFeedback = false;
                    Feedback.UseSubProcesseFeedback = false;
                    Feedback.Finished();
                    this.HandleMappingRequirementsNotMet(MLValidator);
                    return false;
                }
                
                // Synchronisations Feld überprüfen
                if (NeedsSyncFields)
                    if (-1 == Array.FindIndex(NotMappedTableColumns, a => a.Count > 0))
                    {
                        // Reached when NeedsSyncFields is set and FindIndex finds no target table
                        // whose sync-column list has an entry, so no row could ever be matched.
                        Feedback.UseMainProcesseFeedback = false;
                        Feedback.UseSubProcesseFeedback = false;
                        Feedback.Finished();
                        this.HandleSyncRequirementsNotMet();
                        return false;
                    }

                Feedback.SendMessage("Importdaten verarbeiten ...", "Import", KitMessageType.Info);
                // GetImportedRows decides which rows of the source table are copied; the copy loop
                // works only on this array.
                DataRow[] ImportedRows = Session.GetImportedRows(SourceTable);
                // The RowCopyJob carries all state shared by ImportRows,
                // ValidateCompletedRowImport and PrepareDataForUpdate; its per-row members are
                // reset after the loop by CleanDiscreteRowImportInformation.
                RowCopyJob WorkingRCJ = CreateRowCopyJob();
                WorkingRCJ.SourceTable = SourceTable;
                WorkingRCJ.TargetTables = TargetTables;
                WorkingRCJ.GroupHandler = GetGroupHandler();
                WorkingRCJ.MappingFehlerCount = new ErrorDictionary();
                WorkingRCJ.MissingDataErrorCount = new ErrorDictionary();
                // User id and TouchDate are fixed once here, so every row of this run carries the
                // same values.
                WorkingRCJ.BenutzerID = PrincipalAccess.CurrentIdentity.BenutzerID;
                WorkingRCJ.TouchDate = DateTime.Now;
                WorkingRCJ.Feedback = Feedback;
                WorkingRCJ.Mapping = MappingInfo;

                // Needs WorkingRCJ.Mapping, set just above, because it clears the column option
                // only for columns that are mapping targets.
                MarkUnmappedTargetColumns(WorkingRCJ);

                // Constraint checks are switched off and the target tables put in load mode while
                // rows are filled; the finally restores the previous EnforceConstraints value and
                // ends load mode even when ImportRows fails or throws.
                bool enforceConstraints = Session.FillDataSet.EnforceConstraints;
                Session.FillDataSet.EnforceConstraints = false;
                foreach (DataTable table in TargetTables)
                {
                    table.BeginLoadData();
                }
                try
                {
                    // A false result returns at once, but the finally below still runs first and
                    // restores the tables.
                    if (!ImportRows(ImportedRows, WorkingRCJ))
                        return false;
                }
                finally
                {
                    foreach (DataTable table in TargetTables)
                    {
                        table.EndLoadData();
                    }
                    Session.FillDataSet.EnforceConstraints = enforceConstraints;
                }

                // Clears the per-row members so that the last copied row, its validator and its
                // new target rows do not leak into the validation and matching steps.
                WorkingRCJ.CleanDiscreteRowImportInformation();

                // Marks failed source rows and removes their main target rows; a false result
                // means a handler asked to abort.
                if (!ValidateCompletedRowImport(WorkingRCJ))
                {
                    return false;
                }

                int TotalRowCount;
                int SimpleSyncCount;
                int MultiSyncCount;
                // Matching runs only when at least one target table has sync columns; otherwise
                // the else branch keeps every row and reports zero sync counts.
                if(Array.Exists(NotMappedTableColumns, a => a.Count > 0))
                {
                    Feedback.SendMessage("Importdaten verarbeitet.", "Import", KitMessageType.Ready);
                    Feedback.PromilleMainProcess = MainPromilleImportdateVerarbeitet;
                    Feedback.SendMessage("Mehrfach Importe ausschließen ...", "Import", KitMessageType.Info);

                    Dictionary<DataRow, object> ListForSimpleSync = new Dictionary<DataRow, object>();
                    Dictionary<DataRow, object[]> ListForMultiSync = new Dictionary<DataRow, object[]>();
                    Dictionary<ArrayKey, List<DataRow>> AmbiguousSources = new Dictionary<ArrayKey, List<DataRow>>();

                    // One connection serves both the FindAllExisting lookups and
                    // PrepareDataForUpdate; the value returned by Open is handed back to Close in
                    // the finally.
                    using (IDbAccessHelpers Db = Plugin.DbManager.CreateMainDbAccess("ImpWrk"))
                    {
                        bool mustClose = Db.Open();

                        try
                        {
                            // Collects the indexes of target tables that have sync columns; with
                            // three target tables and sync columns only in tables 0 and 2,
                            // syncedFields is {0, 2} and all arrays below use slot 0 for table 0
                            // and slot 1 for table 2.
                            int SyncedFieldCnt = TargetTables.Length;
                            List<int> syncedFieldList = new List<int>();
                            for (int i = 0; i < SyncedFieldCnt; i++)
                            {
                                if (NotMappedTableColumns[i].Count > 0)
                                    syncedFieldList.Add(i);
                            }
                            int[] syncedFields = syncedFieldList.ToArray();

                            int SyncedFieldsCount = syncedFields.Length;


                            DataTable[] TargetTablesWithSync = new DataTable[SyncedFieldsCount];
                            object[][] DataFromImported = new object[SyncedFieldsCount][];

                            Dictionary<ArrayKey, DataRow> TempAmbiguousSources = new Dictionary<ArrayKey, DataRow>();


                            DataColumn[][] syncedColumns = new DataColumn[SyncedFieldsCount][];
                            string[][] DbSyncedColumns = new string[SyncedFieldsCount][];

                            int TotalSyncedFieldsCnt = 0;
                            // For each synced table, stores its sync columns, the table itself and
                            // the database field name of each column; the alias dictionary indexer
                            // throws if a column name has no entry.
                            for (int i = 0; i < SyncedFieldsCount; i++)
                            {
                                int index = syncedFields[i];
                                List<DataColumn> ImportDataCols = NotMappedTableColumns[index];
                                int ImportDataColsCnt = ImportDataCols.Count;
                                syncedColumns[i] = ImportDataCols.ToArray();
                                IDictionary<string, string> aliasToDb = Session.TargetAccess.GetAliasToDbFieldDictionary(TargetTablesWithSync[i] = TargetTables[index]);
                                string[] ImportDbCols = DbSyncedColumns[i] = new string[ImportDataColsCnt];
                                for (int j = 0; j < ImportDataColsCnt; j++)
                                {
                                    ImportDbCols[j] = aliasToDb[ImportDataCols[j].ColumnName];
                                }
                                TotalSyncedFieldsCnt += ImportDataColsCnt;
                            }

                            // The total counts sync columns across all synced tables, not tables;
                            // the import stops here before any database lookup is made.
                            if (TotalSyncedFieldsCnt > MaxSyncFieldCnt)
                            {
                                Feedback.UseMainProcesseFeedback = false;
                                Feedback.UseSubProcesseFeedback = false;
                                Feedback.Finished();
                                this.HandleToManySyncFields(MaxSyncFieldCnt);
                                return false;
                            }

                            int rcnt = 0;
                            // Select returns a snapshot array of the main table's rows; every
                            // entry is classified below, and the loop either continues or aborts
                            // for each one.
                            DataRow[] TargetBaseTableRows = TargetTables[0].Select();
                            int Targetcnt = TargetBaseTableRows.Length;
                            TotalRowCount = Targetcnt;
                            DataRow[][] mappedRows = new DataRow[SyncedFieldsCount][];
                            foreach (DataRow TargetRow in TargetBaseTableRows)
                            {
                                // Reports progress every 20 rows; rcnt is already incremented when
                                // the value is computed, so with 200 rows the reports read 5, 105,
                                // 205 and so on per thousand, shown as 0%, 10%, 20%.
                                if (rcnt++ % 20 == 0)
                                {
                                    int promilleFortschritt = rcnt * 1000 / Targetcnt;
                                    Feedback.SendMessage("Mehrfach Importe ausschließen ... " + (promilleFortschritt / 10) + "%", "Import", KitMessageType.Info);
                                    Feedback.PromilleSubProcess = promilleFortschritt;
                                }

                                for (int i = 0; i < SyncedFieldsCount; i++)
                                {
                                    DataRow[] mappedRow;
                                    // Related rows of the synced table for this main row decide
                                    // the slot: none leaves it null, one copies that row's sync
                                    // column values, more than one throws NotSupportedException,
                                    // which leaves Import through its finally blocks.
                                    switch ((mappedRows[i] = mappedRow = Session.Mapping.TargetRow_GetRelatedRows(Session.FillDataSet, TargetRow, TargetTablesWithSync[i], syncedFields[i])).Length)
                                    {
                                        case 0:
                                            DataFromImported[i] = null;
                                            break;
                                        case 1:
                                            DataColumn[] syncColKeys = syncedColumns[i];
                                            object[] syncColValues = DataFromImported[i] = new object[syncColKeys.Length];
                                            for (int k = 0; k < syncColValues.Length; k++)
                                            {
                                                syncColValues[k] = mappedRow[0][syncColKeys[k]];
                                            }
                                            break;
                                        default:
                                            throw new NotSupportedException("Synchronisation mit beliebiger Anzahl an Detaildatensätzen ist nicht möglich!");
                                    }
                                }
                                // Import Key für "gemeinsame" TargetRows bilden
                                List<object> MappedObjects = new List<object>();
                                // A table without a related row contributes MissingSyncItem
                                // entries for its columns, so every key holds one value per sync
                                // column in table order.
                                for (int i = 0; i < SyncedFieldsCount; i++)
                                {
                                    object[] syncColValues = DataFromImported[i];
                                    if (syncColValues != null)
                                    {
                                        MappedObjects.AddRange(syncColValues);
                                    }
                                    else
                                    {
                                        MappedObjects.AddRange(MissingSyncItem.MissingItemsFor( syncedColumns[i]));
                                    }
                                }
                                // Rows whose combined sync values form equal ArrayKey keys are
                                // treated as duplicate imports of the same record.
                                ArrayKey curMultiKey = new ArrayKey(MappedObjects.ToArray());
                                DataRow ambiguous;
                                // The first row with a key is only remembered; from the second on,
                                // all rows with that key, the first included, go into
                                // AmbiguousSources. Rows A, B and C with one key give Temp = A,
                                // then [A, B], then [A, B, C].
                                if (!TempAmbiguousSources.TryGetValue(curMultiKey, out ambiguous))
                                {
                                    TempAmbiguousSources.Add(curMultiKey, TargetRow);
                                }
                                else
                                {
                                    List<DataRow> lst;
                                    if (!AmbiguousSources.TryGetValue(curMultiKey, out lst))
                                    {
                                        lst = new List<DataRow>();
                                        lst.Add(ambiguous);
                                        AmbiguousSources.Add(curMultiKey, lst);
                                    }
                                    lst.Add(TargetRow);

                                    object syncID; // nur wenn kein mehrfacher Import, kann es werden (wird erst nach der FindExisting-Suche bekannt)
                                    // If the first row of the key is already classified as a
                                    // single or multiple match, the duplicate copies that result
                                    // without a new lookup; HandleAbiguousSources later removes
                                    // all of them anyway. After a zero-match first row neither
                                    // branch applies and the lookup below runs again.
                                    if (ListForSimpleSync.TryGetValue(ambiguous, out syncID))
                                    {
                                        ListForSimpleSync.Add(TargetRow, syncID);
                                        continue;
                                    }
                                    object[] multSyncID;
                                    if (ListForMultiSync.TryGetValue(ambiguous, out multSyncID))
                                    {
                                        ListForMultiSync.Add(TargetRow, multSyncID);
                                        continue;
                                    }
                                }

                                // Searches the database with the sync values of all synced tables
                                // for this row; the result length selects one of the cases below.
                                object[] existing = Session.Mapping.FindAllExisting(Db, syncedFields, TargetTablesWithSync, DbSyncedColumns, DataFromImported);

                                // Each non-null result continues with the next row; a null result
                                // skips the switch and falls through to the abort below.
                                if (existing != null)
                                    switch (existing.Length)
                                    {
                                        case 0: continue; // Fall 1.) - Zeile wird im nächsten Schritt als "unsynchronisierter" eintrag "gekillt"
                                        case 1: // Fall 3.) - Zeile wird für einfachen Abgleich vorgemerkt
                                            ListForSimpleSync.Add(TargetRow, existing[0]);
                                            continue;
                                        default: // Falle 2.) - mehrfach Einträge gefunden -> zur Prüfung vormerken.
                                            ListForMultiSync.Add(TargetRow, existing);
                                            continue;
                                    }

                                // wenn keine ergebniss bei der Suche eingetroffen ist, ist die Zeile zu löschen
                                Feedback.UseMainProcesseFeedback = false;
                                Feedback.UseSubProcesseFeedback = false;
                                Feedback.Finished();
                                // A null lookup result ends the whole import; the finally still
                                // closes the connection.
                                this.HandleNoSyncField();
                                return false;
                            }
                            Feedback.SendMessage("Mehrfachimport-Überprüfung vorbereitet.", KitMessageType.Ready);
                            Feedback.PromilleMainProcess = MainPromilleSyncVorbereitet;

                            // Counts are taken before PrepareDataForUpdate removes duplicate and
                            // unsynced rows from the dictionaries, so they report the
                            // classification, not what is finally saved.
                            SimpleSyncCount = ListForSimpleSync.Count;
                            MultiSyncCount = ListForMultiSync.Count;
                            // A false result returns before the progress update; the connection is
                            // still closed by the finally.
                            if (!this.PrepareDataForUpdate(Db, WorkingRCJ, ListForSimpleSync, ListForMultiSync, AmbiguousSources))
                            {
                                return false;
                            }
                        }
                        finally
                        {
                            Db.Close(mustClose);
                        }
                    }
                    Feedback.SendMessage("Mehrfachimporte überprüft.", "Import", KitMessageType.Ready);
                    Feedback.PromilleMainProcess = MainPromilleReadyForUpdate;
                }
                else
                {
                    // Without matching, every main row counts as imported and none as
                    // synchronized.
                    TotalRowCount = TargetTables[0].Rows.Count;
                    SimpleSyncCount = 0;
                    MultiSyncCount = 0;
                }
                #region DataBaseChanges
                // Counted after all removals, so UpdateCnt is the number of main rows actually
                // left to write; zero leads to HandleNoDataToImport instead of a save.
                int UpdateCnt = TargetTables[0].Rows.Count;
                if (UpdateCnt > 0)
                {
                    Feedback.SendMessage("Daten in Db sichern ...", "Import", KitMessageType.Info);
                    try
                    {
                        // The callback forwards database messages to the feedback at Debug level;
                        // both it and its container are disposed after the save attempts.
                        using (Plugin.DbManager.DbCallbackMessage dbCallbackMessage = new Plugin.DbManager.DbCallbackMessage(this, new KitMessageHandler(Feedback.SendMessageHandler), KitMessageType.Debug))
                        using (ObjectContainer<Plugin.DbManager.DbCallbackMessage> cache = new ObjectContainer<Plugin.DbManager.DbCallbackMessage>(new Plugin.DbManager.DbCallbackMessage[] { dbCallbackMessage }))
                        {
                            bool Saved = false;
                            // Saving is retried while OnUpdateDataSet returns false and
                            // HandleImportUpdateFailed returns true; with the default handler
                            // returning false, one failed save ends the loop with Saved false.
                            while (!(Saved = this.OnUpdateDataSet(Session.FillDataSet, new Plugin.DbManager.DbCallbackMessage[] { dbCallbackMessage })) && this.HandleImportUpdateFailed(Feedback, UpdateCnt, TotalRowCount, SimpleSyncCount, MultiSyncCount)) { }
                                
                            if (Saved)
                                this.HandleImportUpdateSucceeded(Feedback, UpdateCnt, TotalRowCount, SimpleSyncCount, MultiSyncCount);
                            else
                                return false;
                        }
                    }
                    catch (Exception dbEx)
                    {
                        // Any exception from saving or from the result handlers lands here; the
                        // outer finally still runs after the return.
                        this.HandleImportUpdateException(Feedback, dbEx, UpdateCnt, TotalRowCount, SimpleSyncCount, MultiSyncCount);
                        return false;
                    }
                }
                else
                    this.HandleNoDataToImport(Feedback, UpdateCnt, TotalRowCount, SimpleSyncCount, MultiSyncCount);
                #endregion
            }
            finally
            {
                // Runs on every exit, so the feedback is closed and GUILock released even after an
                // exception; Finished may already have been called by a handler before.
                Feedback.SendMessage(null, KitMessageType.Info);
                Feedback.UseMainProcesseFeedback = false;
                Feedback.UseSubProcesseFeedback = false;
                Feedback.Finished();
                this.SignalFinished();
                this.GUILock = false;
            }
            return true;
        }

        /// <summary>
        ///  wird verwendet, wenn beim Import Versuch kein Synchronisations-Daten gefunden wurden. Gibt auch keinen alternativen Abgleich. 
        /// </summary>
        protected virtual void HandleNoSyncField()
        {
        }

        /// <summary>
        /// wird verwendet, wenn beim Abgleich die maximal einstellbare Anzahl an Abgleichdatensätzen überschritten wird.
        /// (Auf SQLite gibt es eine Query-Length-Restriktion, die das verbietet.)
        /// </summary>
        /// <param name="maxCnt"></param>
        protected virtual void HandleToManySyncFields(int maxCnt)
        {
        }

        protected virtual void HandleNoMappingAvailable()
        {
        }

        /// <summary>
        /// The default writes the whole fill dataset through the session's target access; a false
        /// result sends Import into its retry check.
        /// </summary>
        protected virtual bool OnUpdateDataSet(DataSet dataSet, Plugin.DbManager.DbCallbackMessage[] dbCallbackMessage)
        {
            return this.Session.TargetAccess.WriteDataSetToTarget(dataSet, dbCallbackMessage);
        }

        /// <summary>
        /// UpdateCnt is the number of main rows written, TotalCnt the main rows before matching,
        /// SyncCnt and MultiSyncCnt the rows classified as single and multiple matches; the default
        /// ignores them and only closes the feedback.
        /// </summary>
        protected virtual void HandleImportUpdateSucceeded(IOperationFeedback Feedback, int UpdateCnt, int TotalCnt, int SyncCnt, int MultiSyncCnt)
        {
            Feedback.UseMainProcesseFeedback = false;
            Feedback.UseSubProcesseFeedback = false;
            Feedback.Finished();
        }
        /// <summary>
        /// Returning true makes Import try OnUpdateDataSet again with the same dataset; the default
        /// returns false, so no retry happens.
        /// </summary>
        protected virtual bool HandleImportUpdateFailed(IOperationFeedback Feedback, int UpdateCnt, int TotalCnt, int SyncCnt, int MultiSyncCnt)
        {
            Feedback.UseMainProcesseFeedback = false;
            Feedback.UseSubProcesseFeedback = false;
            Feedback.Finished();           
            return false;
        }
        /// <summary>
        /// The default only closes the feedback and passes the exception to
        /// ErrorHandler.GetErrorDescription; Import returns false afterwards in any case.
        /// </summary>
        protected virtual void HandleImportUpdateException(IOperationFeedback Feedback, Exception DbEx, int UpdateCnt, int TotalCnt, int SyncCnt, int MultiSyncCnt)
        {
            Feedback.UseMainProcesseFeedback = false;
            Feedback.UseSubProcesseFeedback = false;
            Feedback.Finished();

            ErrorHandler.GetErrorDescription(DbEx);
        }
        /// <summary>
        /// Called when the main table is empty after copying and filtering; Import still returns
        /// true in this case.
        /// </summary>
        protected virtual void HandleNoDataToImport(IOperationFeedback Feedback, int UpdateCnt, int TotalCnt, int SyncCnt, int MultiSyncCnt)
        {
            Feedback.UseMainProcesseFeedback = false;
            Feedback.UseSubProcesseFeedback = false;
            Feedback.Finished();
        }

        /// <summary>
        /// überprüft die Datensätze für einen Import in die DB und legt alle Import-Fehler im jeweiligen Dictionary fest.
        /// </summary>
        /// <param name="Db"></param>
        /// <param name="RCJ"></param>
        /// <param name="ListForSimpleSync"></param>
        /// <param name="ListForMultiSync"></param>
        /// <param name="AmbiguousSources"></param>
        /// <returns></returns>
        protected virtual bool PrepareDataForUpdate(IDbAccessHelpers Db, RowCopyJob RCJ, Dictionary<DataRow, object> ListForSimpleSync, Dictionary<DataRow, object[]> ListForMultiSync, Dictionary<ArrayKey, List<DataRow>> AmbiguousSources)
        {
            // die Import-Daten dürfen sich nicht widersprechen -> davon wird für jeden Satz ausgegangen, welcher Fehler nicht lösbar ist
            if (AmbiguousSources.Count > 0)
                if (!HandleAbiguousSources(RCJ, AmbiguousSources, ListForSimpleSync, ListForMultiSync))
                    return false;

            // die mehrfach auftretenden Sätze sollten nicht beeinflussbar sein - überprüfung bei allen Sätzen:
            if (ListForMultiSync.Count > 0)
                if (!HandleAmbigousSync(Db, RCJ, ListForMultiSync))
                    return false;
            
            // die als Einzel-Sätze auftretenden können aktualisiert werden
            if (ListForSimpleSync.Count > 0)
                if (!HandleSync(Db, RCJ, ListForSimpleSync))
                    return false;

            // wenn nicht übereinstimmende Daten verboten: lösche die ALLES (!) Datensätze, die in den Target-DataRows auftauchen, aber gar nicht synchronisiert haben
            if ((Session.SynchronizationMode & ImportSyncType.AddUnmatchedData) == 0)
            {
                // Rows already removed by the handlers above are gone from the table, so only rows
                // left in neither dictionary are removed here, for example rows with zero database
                // matches.
                DataRow[] targetDataRows = RCJ.TargetTables[0].Select(); // bevor Ref-Column gelöscht wird, Sätze vorholen
                // Rows kept as keys of ListForSimpleSync are skipped here even when HandleSync
                // removed them already; RemoveImportedRow ignores rows that are no longer Added.
                foreach (DataRow TargetRow in targetDataRows)
                    if (!ListForSimpleSync.ContainsKey(TargetRow) && !ListForMultiSync.ContainsKey(TargetRow))
                        RemoveImportedRow(TargetRow); 
            }

            // Gruppenzugehörenkeiten setzen
            if(!RCJ.GroupHandler.ValidateGroupsForUpdate(RCJ))
                return false;

            //Register Refererenz-ID löschen
            RCJ.TargetTables[0].Columns.Remove(this.RefToSourceColumn);

            // From here on the main table has no reference column, so ErrorLocation.SourceRow
            // returns null for its rows.
            return true;
        }

        /// <summary>
        /// Je Satz der die Regeln der Quelldaten nicht erfüllen kann ist ein eigenständiger Umstand zu verwenden, um diese Sätze aus der weiteren Verarbeitung zu entfernen.
        /// </summary>
        /// <param name="RCJ"></param>
        /// <param name="AmbiguousSources"></param>
        /// <param name="ListForSimpleSync"></param>
        /// <param name="ListForMultiSync"></param>
        /// <returns></returns>
        protected virtual bool HandleAbiguousSources(RowCopyJob RCJ, Dictionary<ArrayKey, List<DataRow>> AmbiguousSources, Dictionary<DataRow, object> ListForSimpleSync, Dictionary<DataRow, object[]> ListForMultiSync)
        {
            // Load mode on the source table is held while many source rows get error text, and
            // ended in the finally.
            Session.ImportDataSet.Tables[0].BeginLoadData();
            try
            {
                // Every group in AmbiguousSources holds at least two rows, because a list is
                // created only at the second occurrence of a key, so total is never zero; groups
                // of 2 and 3 give total 5 and a step of 200 per row.
                int total = 0;
                foreach (KeyValuePair<ArrayKey, List<DataRow>> kvp in AmbiguousSources)
                    total += kvp.Value.Count;

                double promilleAdd = 1000d / total;
                double promille = 0;
                int ambigCnt = 1;
                foreach (KeyValuePair<ArrayKey, List<DataRow>> item in AmbiguousSources)
                {
                    List<DataRow> Ambigs = item.Value;
                    int cn = Ambigs.Count;
                    // Groups are numbered from 1 in dictionary order; all rows of one group get
                    // the same message on their source rows.
                    string errmsg = "Gruppe " + ambigCnt + " mit gleichem Synchronisations Schlüssel";
                    for (int i = 0; i < cn; i++)
                    {
                        DataRow AmbigousRow = Ambigs[i];
                        DataRow srcRef = AmbigousRow[RefToSourceColumn] as DataRow; // Referenz auf den Quelldatensatz erhalten
                        if (srcRef != null) // sollte aber IMMER der Fall sein!
                        {
                            SetSourceRowError(srcRef, null, errmsg);
                        }
                        // Every row of a duplicate group is dropped from both match lists and from
                        // the target table, so none of the conflicting rows is imported.
                        ListForSimpleSync.Remove(AmbigousRow);
                        ListForMultiSync.Remove(AmbigousRow);
                        RemoveImportedRow(AmbigousRow);
                        promille += promilleAdd;

                        // Progress is reported for the rows at positions 0, 5, 10 of each group;
                        // the message shows the position within the group, while the promille
                        // value is cumulative across all groups.
                        if (i % 5 == 0)
                        {
                            RCJ.Feedback.PromilleSubProcess = (int)promille;
                            RCJ.Feedback.SendMessage(string.Format("{0}/{1}: {2}", i, cn, errmsg), KitMessageType.Info);
                        }
                    }
                    ambigCnt++;
                }
                return true;
            }
            finally
            {
                Session.ImportDataSet.Tables[0].EndLoadData();
            }
        }

        /// <summary>
        /// Je Satz einer Zieltabelle, für den ein Abgleichsatz gefunden wurde, erfolgt der Abgleich.
        /// </summary>
        /// <param name="Db"></param>
        /// <param name="RCJ"></param>
        /// <param name="ListForSimpleSync"></param>
        /// <returns></returns>
        protected virtual bool HandleSync(IDbAccessHelpers Db, RowCopyJob RCJ, Dictionary<DataRow, object> ListForSimpleSync)
        {
            // Without the SynchronizeMatchedData flag, matched rows are not merged but removed in
            // the else branch, so they are neither inserted nor updated.
            if ((Session.SynchronizationMode & ImportSyncType.SynchronizeMatchedData) == ImportSyncType.SynchronizeMatchedData)
            {
                if (ListForSimpleSync.Count == 0)
                    return true;

                DataTable[] TargetTables = RCJ.TargetTables;
                DataSet target = TargetTables[0].DataSet;
                DataTable mainTable = target.Tables[0];
                // Only the first key column is used and its values are cast to int, so the main
                // table needs a single int key; the same holds for the detail tables below.
                DataColumn PrimaryKeyColumn = Plugin.DbManager.EnsurePrimaryKey(mainTable)[0];

                // The typed table instance serves only to supply the fully qualified primary key
                // name for the id query in GetSimpleSyncDataSet.
                IxvoTia.OfficeKit.DataBase.DataTableTyping.AnyTable SyncConditionTable = (IxvoTia.OfficeKit.DataBase.DataTableTyping.AnyTable)Activator.CreateInstance(IxvoTia.OfficeKit.DataBase.DataTableTyping.AnyTable.CreateTypedTable(mainTable.Namespace));

                // Loads the existing database rows for all matched ids into one dataset whose
                // tables are looked up by the target table names.
                DataSet ABGLEICH_DS = this.GetSimpleSyncDataSet(RCJ, ListForSimpleSync, SyncConditionTable);
                DataTable ABGLEICH_MT = ABGLEICH_DS.Tables[0];
                DataTable[] ABGLEICH_MT_Array = new DataTable[TargetTables.Length];

                // Slot i of ABGLEICH_MT_Array holds the fetched table with the same name as
                // TargetTables[i], so both arrays line up by index.
                for (int i = 0; i < TargetTables.Length; i++)
                {
                    ABGLEICH_MT_Array[i] = ABGLEICH_DS.Tables[TargetTables[i].TableName];
                    Plugin.DbManager.EnsurePrimaryKey(ABGLEICH_MT_Array[i]);
                }

                ImportMapping Mapping = this.Session.Mapping;

                foreach (var kvp in ListForSimpleSync)
                {
                    // NewID is the id of the existing database record found by FindAllExisting;
                    // OldId is the key the imported row got in the fill dataset.
                    int NewID = (int)kvp.Value;
                    int OldId = (int)kvp.Key[PrimaryKeyColumn];

                    DataRow ABGLEICH_MAIN = kvp.Key;
                    DataRow ABGLEICH_ROW = ABGLEICH_MT.Rows.Find(NewID);
                    // The note goes onto the fetched database row; old 17 and new 4711 append
                    // <PrimaryKeyChange old="17" new="4711" /> to its RowError.
                    SetPrimaryKeyChange(ABGLEICH_ROW, OldId, NewID);

                    // For each detail table, the related rows on both sides are paired; only one
                    // row on each side records a key change, other zero-or-one combinations are
                    // left as they are, and more than one on either side throws.
                    for (int i = 0; i < TargetTables.Length; i++)
                    {
                        DataTable curMT = TargetTables[i];
                        if (!object.ReferenceEquals(curMT, mainTable))
                        {
                            DataTable curSync = ABGLEICH_MT_Array[i];
                            DataRow[] ABGL_DetailRows = Mapping.TargetRow_GetRelatedRows(ABGLEICH_DS, ABGLEICH_ROW, curSync, i);
                            DataRow[] dstMap = Mapping.TargetRow_GetRelatedRows(target, ABGLEICH_MAIN, curMT, i);
                            if (ABGL_DetailRows.Length == 1 && dstMap.Length == 1)
                            {
                                DataRow DestMapping = ABGL_DetailRows[0];
                                DataRow SrcMapping = dstMap[0];
                                int DestID = (int)DestMapping[curSync.PrimaryKey[0]];
                                int NewIDMapped = (int)SrcMapping[curMT.PrimaryKey[0]];

                                SetPrimaryKeyChange(DestMapping, NewIDMapped, DestID);
                            }
                            else if (ABGL_DetailRows.Length == 1 && dstMap.Length == 0) { }
                            else if (ABGL_DetailRows.Length == 0 && dstMap.Length == 1) { } // alten wert fehlt -> es wird ein neuer gesetzt - ist mehrfach nicht lösbar
                            else if (ABGL_DetailRows.Length == 0 && dstMap.Length == 0) { }
                            else // gleiche Datensätze laut Unique Rule: wäre ein harter Fehler der nie Auftreten darf! 
                                throw new Exception("Uneindeutige Werte. Bitte reparieren Sie gegebenenfalls die Datenbank und versuchen Sie es erneut. Falls der Fehler weiterhin auftritt kontaktieren sie bitten den Support.");
                        }
                    }
                }

                RCJ.Feedback.SendMessage("Daten Abgleich durchführen", KitMessageType.Info);
                // Hands the fetched rows, now carrying the key-change notes, together with the
                // target dataset to DbManager.SyncDataSet.
                Plugin.DbManager.SyncDataSet(ABGLEICH_DS, target, null, RCJ.Feedback);
                RCJ.Feedback.SendMessage("Daten Abgleich durchgeführt", KitMessageType.Ready);
                RCJ.Feedback.PromilleMainProcess = MainPromilleAbgleichDurchgeführt;
            }
            else
                foreach (DataRow curRow in ListForSimpleSync.Keys)
                {
                    RemoveImportedRow(curRow);
                }
            return true;
        }
        /// <summary>
        /// Collects the database ids of all single matches and fetches their records in chunks,
        /// merging every chunk into the dataset of the first.
        /// </summary>
        private DataSet GetSimpleSyncDataSet(RowCopyJob RCJ, Dictionary<DataRow, object> ListForSimpleSync, IxvoTia.OfficeKit.DataBase.DataTableTyping.AnyTable MainTable)
        {
            List<IxvoTia.OfficeKit.Data.Conditions.Objects.LITERAL<int>> ids = new List<IxvoTia.OfficeKit.Data.Conditions.Objects.LITERAL<int>>();
            RCJ.Feedback.SendMessage("Daten für Abgleich holen", KitMessageType.Info);
            RCJ.Feedback.PromilleSubProcess = 0;
            foreach (KeyValuePair<DataRow, object> kvp in ListForSimpleSync)
            {
                int newID = (int)kvp.Value;
                ids.Add(new IxvoTia.OfficeKit.Data.Conditions.Objects.LITERAL<int>(newID));
            }
            DataSet SYNC_DS = null;

            // Chunks hold at most 500 ids; 1203 ids give queries for 0–499, 500–999 and 1000–1202,
            // and progress reports of 0, 416 and 831 per thousand, since each uses the chunk's
            // start index.
            for (int i = 0; i < ids.Count; i += 500)
            {
                int cnt = Math.Min(500, ids.Count - i);
                IxvoTia.OfficeKit.Data.Conditions.Objects.LITERAL<int>[] Items = new IxvoTia.OfficeKit.Data.Conditions.Objects.LITERAL<int>[cnt];
                ids.CopyTo(i, Items, 0, cnt);
                // Each chunk becomes one IN condition on the fully qualified primary key of the
                // main table.
                IxvoTia.OfficeKit.Data.Conditions.SqlConditionObject<int> collum = new IxvoTia.OfficeKit.Data.Conditions.Objects.FULLYQUALIFIEDFIELD<int>(MainTable.FullyQualifiedPrimaryKey);

                IxvoTia.OfficeKit.Data.Conditions.Compare.IN<int> wheres = new IxvoTia.OfficeKit.Data.Conditions.Compare.IN<int>(collum, new IxvoTia.OfficeKit.Data.Conditions.SqlConditionObjectArray<int>(Items));

                DataSet newSyncDs = Session.TargetAccess.GetTargetDataSet(wheres);

                if (SYNC_DS == null)
                    SYNC_DS = newSyncDs;
                else
                    SYNC_DS.Merge(newSyncDs);
                
                RCJ.Feedback.PromilleSubProcess = (int)Math.Round(((double)i / ids.Count) * 1000);
            }
            RCJ.Feedback.SendMessage("Daten für Abgleich geholt", KitMessageType.Ready);
            RCJ.Feedback.PromilleMainProcess = MainPromilleAbgleichDatenGeholt;
            return SYNC_DS;
        }
        /// <summary>
        /// Appends to any existing RowError, so several notes can pile up on one row; a non-empty
        /// RowError also makes the row report HasErrors.
        /// </summary>
        protected static void SetPrimaryKeyChange(DataRow Row, int oldID, int newID)
        {
            Row.RowError = string.Format("{0}<PrimaryKeyChange old=\"{1}\" new=\"{2}\" />", Row.RowError, oldID, newID);
        }

        /// <summary>
        /// zu mehrfachen "Synchronisations"-Datensätzen behandlung findet nicht statt. Bitte überschreiben!!
        /// </summary>
        /// <param name="Db"></param>
        /// <param name="RCJ"></param>
        /// <param name="ListForMultiSync"></param>
        /// <returns></returns>
        protected virtual bool HandleAmbigousSync(IDbAccessHelpers Db, RowCopyJob RCJ, Dictionary<DataRow, object[]> ListForMultiSync)
        {
            // The default drops every row that matched several database records, so such rows are
            // neither inserted nor merged.
            foreach (DataRow row in ListForMultiSync.Keys)
                RemoveImportedRow(row);
            return true;
        }

        /// <summary>
        /// Overrides can return a RowCopyJob subclass carrying extra per-row state; its
        /// CleanDiscreteRowImportInformation is virtual to clear that state too.
        /// </summary>
        protected virtual RowCopyJob CreateRowCopyJob()
        {
            return new RowCopyJob();
        }

        protected abstract void SignalWorking();
        protected abstract void SignalFinished();
        /// <summary>
        /// Called once per source column with missing required values; abortAll stops the import,
        /// otherwise the main rows of all listed locations are always removed.
        /// </summary>
        protected abstract void HandleMissingValueErrors(KeyValuePair<DataColumn, ErrorLocationList> KVErrors, out bool abortAll);
        /// <summary>
        /// Called once per source column whose values could not be assigned; abortAll stops the
        /// import, removeRows removes the listed main rows, and false keeps them.
        /// </summary>
        protected abstract void HandleValuesThatCannotBeMapped(KeyValuePair<DataColumn, ErrorLocationList> KVErrors, out bool abortAll, out bool removeRows);
        /// <summary>
        /// GroupHandler.GroupsNotSupported returns a handler whose checks always succeed.
        /// </summary>
        protected abstract GroupHandler GetGroupHandler();
        /// <summary>
        /// True from the start of Import until its finally runs.
        /// </summary>
        public bool GUILock { get; protected set; }

        /// <summary>
        /// Set by PrepareImport to a DataRow-typed column of the main target table; each new main
        /// row stores its source row here, and it is the error key for failures that have no source
        /// column.
        /// </summary>
        protected DataColumn RefToSourceColumn
        {
            get;
            private set;
        }
        /// <summary>
        /// Zusätzliche Informationen zur Zuweisung (MappingInfo)
        /// </summary>
        public class ExtraMappingInfo
        {
            /// <summary>
            /// When set, a value for a string column is replaced by the first match of this
            /// pattern, see MappingJob.ValueString.
            /// </summary>
            public Regex Regex;
            public int? DetailKenn;
            /// <summary>
            /// Index into TargetTables and NewTargetRows of the table that receives the mapped
            /// value; 0 is the main table.
            /// </summary>
            public int TargetTableIndex;

            public ExtraMappingInfo(int TargetTableIndex, int? DetailKenn, Regex Regex)
            {
                this.Regex = Regex;
                this.DetailKenn = DetailKenn;
                this.TargetTableIndex = TargetTableIndex;
            }
        }

        /// <summary>
        /// ErrorLocation looks the reference column up by this name, so it finds nothing once
        /// PrepareDataForUpdate has removed it.
        /// </summary>
        private const string _refToSourceColumnName = "___tempref___";
        /// <summary>
        /// Pairs one source column with its target column and extra infos; as a struct it is copied
        /// whenever it is assigned, for example into MappingJob.Mapping.
        /// </summary>
        public struct MappingListItem
        {
            public DataColumn SourceColumn;
            public TargetInfo Target;
            public struct TargetInfo
            {
                public DataColumn TargetColumn;
                public ExtraMappingInfo Infos;
                public TargetInfo(DataColumn TargetColumn, ExtraMappingInfo Infos)
                {
                    this.TargetColumn = TargetColumn;
                    this.Infos = Infos;
                }
            }
            public MappingListItem(DataColumn Key, TargetInfo Value)
            {
                this.SourceColumn = Key;
                this.Target = Value;
            }
            public MappingListItem(DataColumn Key, DataColumn ValueKey, ExtraMappingInfo ValueValue)
                : this(Key, new TargetInfo(ValueKey, ValueValue))
            {
            }
        }

        /// <summary>
        /// Enthält die Zuweisung für eine ImportTabelle
        /// </summary>
        public class MappingList : List<MappingListItem>
        {

        }


        /// <summary>
        /// Points to the main target row created for a source row, even when the failure happened
        /// in a detail table, so removing it drops the whole record.
        /// </summary>
        public class ErrorLocation
        {
            public ErrorLocation(int p, DataRow dataRow)
            {
                SourceIndex = p;
                this.TargetMainRow = dataRow;
            }

            public int SourceIndex { get; set; }
            public DataRow TargetMainRow { get; set; }
            /// <summary>
            /// Returns null when the reference column is gone or holds no DataRow.
            /// </summary>
            public DataRow SourceRow
            {
                get
                {
                    if(TargetMainRow.Table.Columns.Contains(_refToSourceColumnName))
                        return TargetMainRow[_refToSourceColumnName] as DataRow;
                    return null;
                }
            } 
        }

        public class ErrorLocationList : List<ErrorLocation>
        {
        }

        /// <summary>
        /// Keyed by source column, or by RefToSourceColumn for row-level failures; the key count is
        /// the number of failing columns, and each list holds one entry per failure.
        /// </summary>
        public class ErrorDictionary : Dictionary<DataColumn, ErrorLocationList>
        {

        }

        /// <summary>
        /// Assigns imported rows to groups; the base class accepts every row in both checks.
        /// </summary>
        public class GroupHandler
        {
            /// <summary>
            /// Uses the private constructor, so TargetTableGruppen and ImportGruppenRows stay null.
            /// </summary>
            public static GroupHandler GroupsNotSupported()
            {
                return new GroupHandler();
            }

            /// <summary>
            /// Built from the current time when the handler is created, in the current culture's
            /// format, so each handler instance has its own group name.
            /// </summary>
            protected string Name_ImportGruppe = "importiert (" + DateTime.Now.ToString() + ")";
            private GroupHandler()
            {
            }

            /// <summary>
            /// Looks up existing rows of the group table whose name column equals
            /// Name_ImportGruppe; the name is put between single quotes in the filter expression.
            /// </summary>
            public GroupHandler(DataSet FillDataSet, string GruppeTableName, string GruppeNameColumnName)
            {
                this.TargetTableGruppen = FillDataSet.Tables[GruppeTableName];
                ImportGruppenRows = this.TargetTableGruppen.Select(string.Format("[{0}]='{1}'", GruppeNameColumnName, Name_ImportGruppe));
                
            }

            public DataTable TargetTableGruppen { get; set; }
            public DataRow[] ImportGruppenRows { get; set; }

            /// <summary>
            /// Called for each source row by SetValidateStandardValues; false records a row-level
            /// error keyed on RefToSourceColumn without stopping the import.
            /// </summary>
            public virtual bool HandleGroups(RowCopyJob RCJ)
            {
                return true;
            }

            /// <summary>
            /// Called by PrepareDataForUpdate before the reference column is removed; false stops
            /// the import.
            /// </summary>
            public virtual bool ValidateGroupsForUpdate(RowCopyJob RCJ)
            {
                return true;
            }
        }

        #region Import
        /// <summary>
        /// Holds the state of one import run: fixed members set once in Import, per-row members
        /// reset by CleanDiscreteRowImportInformation, and the two error dictionaries filled during
        /// copying.
        /// </summary>
        public class RowCopyJob
        {
            
            #region Properties
            /// <summary>
            /// der Index des aktuell verwendetem ImportedRow (wird gesetzt noch bevor ImportedRow verwendet wird)
            /// </summary>
            public int RowIndex { get; set; }
            /// <summary>
            /// enthält die Zuordnungs-Spalten-Info zwischen (import-Quelle) SourceTable und (Import-Ziel) TargetTables
            /// </summary>
            public MappingList Mapping { get; set; }
            /// <summary>
            /// der aktuell importierte DatenSatz der Importquelle
            /// </summary>
            public DataRow ImportedRow { get; set; }
            /// <summary>
            /// enthält die Zieltabellen für den Import
            /// </summary>
            public DataTable[] TargetTables { get; set; }
            /// <summary>
            /// enthält für jede TargetTable den ausgefüllten NewRow
            /// </summary>
            public DataRow[] NewTargetRows { get; set; }
            /// <summary>
            /// enthält die speziefischen Import-Validierungs-Regeln
            /// </summary>
            public ImportWorker.RowImportValid ImportValidator { get; set; }
            /// <summary>
            /// enthält alle Fehler, die ohne Abbruch des Vorgangs korrigierbar sind
            /// </summary>
            public ErrorDictionary MappingFehlerCount { get; set; }
            /// <summary>
            /// enthält wie oft es beim Kopiervorgang dazu kam, dass nicht-übertragbare Daten fehlen
            /// </summary>
            public ErrorDictionary MissingDataErrorCount { get; set; }
            /// <summary>
            /// die aktuell verwendete ID des eingeloggten Benutzers in der Datenbank (DBA.Benutzer.BenutzerID)
            /// </summary>
            public int BenutzerID { get; set; }
            /// <summary>
            /// zählt mit ProcessBar-Helfer die ImportedRows
            /// </summary>
            public int cnt { get; set; }
            /// <summary>
            /// enthält eine Referenz auf den ProcessBar-Helfer 
            /// </summary>
            public IOperationFeedback Feedback { get; set; }
            /// <summary>
            /// Referenz auf die Datenquelle (der ImportierteDatensatz stammt von hier)
            /// </summary>
            public DataTable SourceTable { get; set; }
            #endregion

            /// <summary>
            /// die Eigenschaften die einmal je DatenSatz angelegt werden werden geleert
            /// </summary>
            public virtual void CleanDiscreteRowImportInformation()
            {
                // Clears only the per-row members; mapping, tables, error dictionaries and
                // feedback stay for the later steps.
                this.NewTargetRows = null;
                this.ImportValidator = null;
                this.ImportedRow = null;
            }

            /// <summary>
            /// Set once in Import from GetGroupHandler and used for every row and for the final
            /// group check.
            /// </summary>
            public GroupHandler GroupHandler { get; set; }

            public DateTime TouchDate { get; set; }
        }

        /// <summary>
        /// One instance is reused for all items of a row in CopyMappedRowData; Mapping, TargetRow
        /// and TargetTable are replaced per item, and Value is set inside the try.
        /// </summary>
        public class MappingJob
        {
            public MappingListItem Mapping;
            public object Value;
            public DataColumn SourceColumn
            {
                get { return this.Mapping.SourceColumn; }
            }
            public DataColumn TargetColumn
            {
                get { return this.Mapping.Target.TargetColumn; }
            }
            public ExtraMappingInfo TargetInfo
            {
                get
                {
                    return this.Mapping.Target.Infos;
                }
            }
            /// <summary>
            /// Without a pattern returns Value.ToString(); with one, an empty text stays empty and
            /// otherwise the first match is returned, so pattern \d+ on "AB-123-7" gives "123", and
            /// no match gives an empty string.
            /// </summary>
            public string ValueString
            {
                get
                {
                    if (TargetInfo.Regex == null)
                        return Value.ToString();
                    string src = Value.ToString();

                    if (string.IsNullOrEmpty(src)) return src;

                    return TargetInfo.Regex.Match(src).Value;
                }
            }
            public DataTable TargetTable;
            public DataRow TargetRow;
        }

        /// <summary>
        /// Two-stage check: IsItemValid is asked per item, IsCollectionValid once for the whole
        /// set.
        /// </summary>
        public abstract class CollectionValidTest<Type>
        {
            public abstract bool IsItemValid(Type Item);
            public abstract bool IsCollectionValid
            {
                get;
            }
        }

        /// <summary>
        /// The default row validator accepts every item and every row.
        /// </summary>
        public class RowImportValid : CollectionValidTest<ImportWorker.MappingJob>
        {
            public override bool IsItemValid(MappingJob Item)
            {
                return true;
            }
            public override bool IsCollectionValid
            {
                get { return true; }
            }
            /// <summary>
            /// A null result makes SetValidateStandardValues record a single row-level error
            /// instead of one per item.
            /// </summary>
            public virtual MappingJob[] GetInvalidMappings() { return null; }
        }
        #region das Falsche Ding!!!
        /// <summary>
        /// Thrown in CopyMappedRowData when the validator rejects an item and caught right there;
        /// its type routes the failure into MissingDataErrorCount.
        /// </summary>
        [Serializable()]
        private sealed class RequiredDataMissingException : Exception
        {
            public RequiredDataMissingException() : base() { }
            public RequiredDataMissingException(string message) : base(message) { }
            public RequiredDataMissingException(string message, Exception inner) : base(message, inner) { }
            private RequiredDataMissingException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context) { }
        }
        #endregion

        /// <summary>
        /// Processes the source rows in order; RowIndex is set before each row is used and
        /// ErrorLocation records it. The default helpers never return false, so the loop normally
        /// covers every row.
        /// </summary>
        protected virtual bool ImportRows(DataRow[] ImportedRows, RowCopyJob RCJ)
        {
            RCJ.cnt = 0;
            RCJ.RowIndex = 0;
            while(RCJ.RowIndex < ImportedRows.Length)
            {
                RCJ.ImportedRow = ImportedRows[RCJ.RowIndex];
                RCJ.ImportValidator = this.GetRowImportValidator(RCJ);

                // Same every-20-rows progress pattern as the matching loop: with 400 rows the
                // reports read 2, 52, 102 per thousand.
                if (RCJ.cnt++ % 20 == 0)
                {
                    int promille = RCJ.cnt * 1000 / ImportedRows.Length;
                    RCJ.Feedback.SendMessage("ImportDaten verarbeiten ... " + (promille / 10) + "%", "Import", KitMessageType.Info);
                    RCJ.Feedback.PromilleSubProcess = promille;
                }

                // A main row is created for every source row, detail slots stay null until
                // CopyMappedRowData needs them.
                RCJ.NewTargetRows = new DataRow[RCJ.TargetTables.Length];
                RCJ.NewTargetRows[0] = RCJ.TargetTables[0].NewRow();
                // Links the new main row to its source row so later errors can be written back
                // onto the source row.
                RCJ.NewTargetRows[0][RefToSourceColumn] = RCJ.ImportedRow;

                if (!CopyMappedRowData(RCJ))
                    return false;

                if (!SetValidateStandardValues(RCJ))
                {
                    HandleStandardValuesFailed();
                    return false;
                }

                RCJ.RowIndex++;
            }

            return true;
        }

        /// <summary>
        /// All failures are first written onto their source rows, then each column's handler
        /// decides about abort and removal, so handlers see fully marked source rows; an abort
        /// keeps the removals already made.
        /// </summary>
        protected virtual bool ValidateCompletedRowImport(RowCopyJob RCJ)
        {
            if (RCJ.MappingFehlerCount.Count > 0)
                foreach (KeyValuePair<DataColumn, ErrorLocationList> pair in RCJ.MappingFehlerCount)
                    foreach (var err in pair.Value)
                    {
                        var srcRow = err.SourceRow;
                        if (srcRow != null)
                            SetSourceRowError(srcRow, pair.Key, "Wert kann nicht zugewiesen werden!");
                    }

            if (RCJ.MissingDataErrorCount.Count > 0)
                foreach (KeyValuePair<DataColumn, ErrorLocationList> pair in RCJ.MissingDataErrorCount)
                    foreach (var err in pair.Value)
                    {
                        var srcRow = err.SourceRow;
                        if (srcRow != null)
                            SetSourceRowError(srcRow, pair.Key, "Benötigter Wert fehlt!");
                    }

            // Mapping errors are handled before missing-value errors; removing a row twice is
            // harmless because RemoveImportedRow ignores rows that are no longer Added.
            if (RCJ.MappingFehlerCount.Count > 0)
                foreach (KeyValuePair<DataColumn, ErrorLocationList> FehlerAnzahlPair in RCJ.MappingFehlerCount)
                {
                    bool abortAll, removeRows;
                    HandleValuesThatCannotBeMapped(FehlerAnzahlPair, out abortAll, out removeRows);
                    if (abortAll)
                        return false;
                    if (removeRows)
                        RemoveImportedSetOfRows(FehlerAnzahlPair);
                }
            if (RCJ.MissingDataErrorCount.Count > 0)
                foreach (KeyValuePair<DataColumn, ErrorLocationList> FehlendeDatenFehler in RCJ.MissingDataErrorCount)
                {
                    bool abortAll;
                    HandleMissingValueErrors(FehlendeDatenFehler, out abortAll);
                    if (abortAll)
                        return false;

                    RemoveImportedSetOfRows(FehlendeDatenFehler);
                }

            return true;
        }

        /// <summary>
        /// A null column with an empty message clears the row's error; otherwise messages are
        /// joined with "|", so two failures give "[A] Wert kann nicht zugewiesen werden!|[B]
        /// Benötigter Wert fehlt!".
        /// </summary>
        protected virtual void SetSourceRowError(DataRow sourceRow, DataColumn dataColumn, string errorMessage)
        {
            if (dataColumn == null && string.IsNullOrEmpty(errorMessage))
            {
                sourceRow.RowError = null;
                return;
            }

            // Without a column only the message is used, as for the duplicate-group messages.
            string newError = dataColumn == null ? errorMessage : string.Format("[{0}] {1}", dataColumn.ColumnName, errorMessage);
            if (sourceRow.HasErrors)
            {
                sourceRow.RowError = sourceRow.RowError + "|" + newError;
            }
            else
            {
                sourceRow.RowError = newError;
            }
        }

        /// <summary>
        /// Removes the main row of every failure location listed for this column.
        /// </summary>
        protected virtual void RemoveImportedSetOfRows(KeyValuePair<DataColumn, ErrorLocationList> KVErrors)
        {
            foreach (var item in KVErrors.Value)
            {
                RemoveImportedRow(item.TargetMainRow);
            }
        }

        /// <summary>
        /// Only rows still in Added state are removed; rows that were already removed, or are in
        /// any other state, are left alone.
        /// </summary>
        protected virtual void RemoveImportedRow(DataRow TargetRow2Remove)
        {
            if (TargetRow2Remove.RowState == DataRowState.Added)
                TargetRow2Remove.Table.Rows.Remove(TargetRow2Remove);
        }


        /// <summary>
        /// Every column of every target table first gets the option value
        /// NotWriteable|NotUpdateable; the key is then removed again from the mapping target
        /// columns, so only columns that receive imported values lack it.
        /// </summary>
        protected virtual void MarkUnmappedTargetColumns(RowCopyJob RCJ)
        {
            foreach (DataTable TargetTable in RCJ.TargetTables)
                foreach (DataColumn col in TargetTable.Columns)
                    col.ExtendedProperties[IxvoTia.OfficeKit.Plugin.DbManager.SyncAndMergeColumnOptions.NotUpdateable] = IxvoTia.OfficeKit.Plugin.DbManager.SyncAndMergeColumnOptions.NotWriteable | IxvoTia.OfficeKit.Plugin.DbManager.SyncAndMergeColumnOptions.NotUpdateable;

            foreach (ImportWorker.MappingListItem MappingInfo in RCJ.Mapping)
                MappingInfo.Target.TargetColumn.ExtendedProperties.Remove(IxvoTia.OfficeKit.Plugin.DbManager.SyncAndMergeColumnOptions.NotUpdateable);
        }
        /// <summary>
        /// Fills the current row's target rows item by item; each failure is collected and the
        /// remaining items still run. The default never returns false itself.
        /// </summary>
        protected virtual bool CopyMappedRowData(RowCopyJob RCJ)
        {
            ImportWorker.MappingJob job = new ImportWorker.MappingJob();

            foreach (ImportWorker.MappingListItem MappingInfo in RCJ.Mapping)
            {
                job.Mapping = MappingInfo;
                int TargetTableIndex = job.TargetInfo.TargetTableIndex;

                // A detail row is created at the first non-DBNull value for its table; items
                // before that are skipped, so if item A is DBNull and item B holds "x" for table
                // 1, only B is copied.
                if (RCJ.NewTargetRows[TargetTableIndex] == null)
                    if (!(RCJ.ImportedRow[MappingInfo.SourceColumn] is DBNull))
                        RCJ.NewTargetRows[TargetTableIndex] = RCJ.TargetTables[TargetTableIndex].NewRow();

                job.TargetRow = RCJ.NewTargetRows[TargetTableIndex];
                job.TargetTable = RCJ.TargetTables[TargetTableIndex];

                if (job.TargetRow == null)
                    continue;

                // Conversion errors and validator rejections alike end up in
                // CollectImportRowErrorInformation with the current job.
                try
                {
                    job.Value = RCJ.ImportedRow[job.SourceColumn];
                    if (RCJ.ImportValidator.IsItemValid(job))
                        this.CopyImportRowDataItem(job);
                    else
                        throw new ImportWorker.RequiredDataMissingException();
                }
                catch (Exception ImportException)
                {
                    this.CollectImportRowErrorInformation(ImportException, RCJ, job);
                }
            }
            return true;
        }

        /// <summary>
        /// Null becomes DBNull before assigning, which also makes ValueString return an empty text
        /// for string columns.
        /// </summary>
        protected virtual void CopyImportRowDataItem(ImportWorker.MappingJob Job)
        {
            if (Job.Value == null)
                Job.Value = DBNull.Value;

            // String values pass through ValueString and are cut to MaxLength, where -1 means no
            // limit; "Hamburg" into a column of MaxLength 5 becomes "Hambu".
            if (Job.TargetColumn.DataType == typeof(string))
            {
                string Data = Job.ValueString;
                int length = Job.TargetColumn.MaxLength;
                Job.TargetRow[Job.TargetColumn] = (length > -1 && Data.Length > length ? Data.Substring(0, length) : Data);
            }
            else
            {
                // A value the column type cannot take makes the DataRow indexer throw, which
                // CopyMappedRowData records as a mapping error.
                Job.TargetRow[Job.TargetColumn] = Job.Value;
            }
        }

        /// <summary>
        /// Called once per source row, so a validator can keep state for that row only.
        /// </summary>
        protected virtual ImportWorker.RowImportValid GetRowImportValidator(RowCopyJob RCJ)
        {
            return new ImportWorker.RowImportValid();
        }

        /// <summary>
        /// A null exception, as passed by SetValidateStandardValues, is not a
        /// RequiredDataMissingException and so counts as a mapping error.
        /// </summary>
        protected void CollectImportRowErrorInformation(Exception ex, RowCopyJob RCJ, ImportWorker.MappingJob Job)
        {
            ErrorDictionary ErrDictionary = SelectErrorDictionary(ex, RCJ);
            ErrorLocationList ErrorCounter;
            // Row-level failures use a new MappingJob whose default Mapping has no source column,
            // so they are keyed on RefToSourceColumn.
            DataColumn errorKey = Job.SourceColumn ?? RefToSourceColumn;
            if (!ErrDictionary.TryGetValue(errorKey, out ErrorCounter))
            {
                ErrorCounter = new ErrorLocationList();
                ErrDictionary[errorKey] = ErrorCounter;
            }

            ErrorCounter.Add(CreateErrorLocation(ex, RCJ, Job));
        }

        /// <summary>
        /// Only RequiredDataMissingException goes to the missing-data dictionary; every other
        /// exception, and null, goes to the mapping errors.
        /// </summary>
        protected virtual ErrorDictionary SelectErrorDictionary(Exception ex, RowCopyJob RCJ)
        {
            if (ex is ImportWorker.RequiredDataMissingException)
                return RCJ.MissingDataErrorCount;
            return RCJ.MappingFehlerCount;
        }

        /// <summary>
        /// Always uses the main row of the current source row, so a failure in any table later
        /// removes the whole record.
        /// </summary>
        protected virtual ErrorLocation CreateErrorLocation(Exception ex, RowCopyJob RCJ, ImportWorker.MappingJob Job)
        {
            return new ErrorLocation(RCJ.RowIndex, RCJ.NewTargetRows[0]);
        }

        /// <summary>
        /// Failures found here are recorded as errors instead of stopping the loop; the method
        /// returns true in every case.
        /// </summary>
        protected virtual bool SetValidateStandardValues(RowCopyJob RCJ)
        {
            if (!RCJ.GroupHandler.HandleGroups(RCJ))
                this.CollectImportRowErrorInformation(new Exception(RCJ.GroupHandler.GetType().Name), RCJ, new MappingJob());

            // Each invalid item is keyed on its own source column; without an item list one error
            // is keyed on RefToSourceColumn, its message naming the validator's type.
            if (!RCJ.ImportValidator.IsCollectionValid)
            {
                var invalidItems = RCJ.ImportValidator.GetInvalidMappings();
                if (invalidItems != null)
                {
                    foreach (var item in invalidItems)
                        this.CollectImportRowErrorInformation(null, RCJ, item);
                }
                else
                    this.CollectImportRowErrorInformation(new Exception(RCJ.ImportValidator.GetType().Name), RCJ, new MappingJob());
            }
            return true;
        }

        private void HandleStandardValuesFailed()
        {
        }

        /// <summary>
        /// Prepares the target dataset before copying; the default always returns true.
        /// </summary>
        protected virtual bool PrepareImport(DataTable SourceTable, DataTable[] TargetTables)
        {
            // DataColumnParser.GetMappingDictionary is called for every table of the target
            // dataset, not only for the target tables.
            foreach (DataTable table in TargetTables[0].DataSet.Tables)
                DataColumnParser.GetMappingDictionary(table);

            foreach (DataTable dest in TargetTables)
                dest.Clear();

            // An existing reference column is reused, so repeated imports on the same dataset do
            // not add a second column with the same name.
            if (TargetTables[0].Columns.Contains(_refToSourceColumnName))
                RefToSourceColumn = TargetTables[0].Columns[_refToSourceColumnName];
            else
                RefToSourceColumn = TargetTables[0].Columns.Add(_refToSourceColumnName, typeof(DataRow));
            return true;
        }


        protected virtual void HandlePrepareImportFailed()
        {
        }

        protected virtual void HandleItemNotValid(ImportWorker.MappingInfosValid MLValidator)
        {
        }

        protected virtual void HandleMappingRequirementsNotMet(ImportWorker.MappingInfosValid MLValidator)
        {
        }

        protected virtual void HandleSyncRequirementsNotMet()
        {
        }

        /// <summary>
        /// The default validator has no required columns, so IsCollectionValid is true and no
        /// mapping is rejected.
        /// </summary>
        protected virtual ImportWorker.MappingInfosValid GetMappingListValidator()
        {
            return new MappingInfosValid(null, null);
        }

        /// <summary>
        /// Required columns are removed as IsItemValid sees them; the collection is valid only when
        /// both lists end up empty. With required targets {A, B} and only A mapped, B remains and
        /// Message names it.
        /// </summary>
        public class MappingInfosValid : CollectionValidTest<ImportWorker.MappingListItem>
        {
            private List<DataColumn> MappingRequired_TargetColumns;
            private List<DataColumn> MappingRequired_SourceColumns;

            /// <summary>
            /// The arrays are copied into new lists, so the validator's removals never change the
            /// caller's arrays; a null array leaves its list null, which counts as nothing
            /// required.
            /// </summary>
            public MappingInfosValid(DataColumn[] MappingRequired_TargetColumns, DataColumn[] MappingRequired_SourceColumns)
            {
                if (MappingRequired_TargetColumns != null)
                    this.MappingRequired_TargetColumns = new List<DataColumn>(MappingRequired_TargetColumns);
                if (MappingRequired_SourceColumns != null)
                    this.MappingRequired_SourceColumns = new List<DataColumn>(MappingRequired_SourceColumns);
            }

            /// <summary>
            /// Null and empty lists both count as satisfied.
            /// </summary>
            public override bool IsCollectionValid
            {
                get
                {
                    return (this.MappingRequired_SourceColumns == null || this.MappingRequired_SourceColumns.Count == 0) &&
                    (this.MappingRequired_TargetColumns == null || this.MappingRequired_TargetColumns.Count == 0);
                }
            }

            /// <summary>
            /// Never rejects an item; it only ticks off the item's target and source columns, so a
            /// mapping is refused only through IsCollectionValid.
            /// </summary>
            public override bool IsItemValid(ImportWorker.MappingListItem Item)
            {
                if (this.MappingRequired_TargetColumns != null)
                {
                    DataColumn col1 = Item.Target.TargetColumn;
                    if (this.MappingRequired_TargetColumns.Contains(col1))
                        this.MappingRequired_TargetColumns.Remove(col1);
                }

                if (this.MappingRequired_SourceColumns != null)
                {
                    DataColumn col1 = Item.SourceColumn;
                    if (this.MappingRequired_SourceColumns.Contains(col1))
                        this.MappingRequired_SourceColumns.Remove(col1);
                }
                return true;
            }

            /// <summary>
            /// One line per column still required, targets first, using the display name that
            /// DataColumnParseResult derives from the column name.
            /// </summary>
            public virtual string Message
            {
                get
                {
                    StringBuilder sb = new StringBuilder();

                    if (this.MappingRequired_TargetColumns != null)
                        foreach (DataColumn col in this.MappingRequired_TargetColumns)
                        {
                            DataColumnParser.DataColumnParseResult parseResult = new DataColumnParser.DataColumnParseResult(col.ColumnName);

                            sb.Append("Dem Zielfeld ").Append(parseResult.ExtDataColumnName).Append(" muss etwas zugewiesen werden!").AppendLine();
                        }

                    if (this.MappingRequired_SourceColumns != null)
                        foreach (DataColumn col in this.MappingRequired_SourceColumns)
                        {
                            DataColumnParser.DataColumnParseResult parseResult = new DataColumnParser.DataColumnParseResult(col.ColumnName);

                            sb.Append("Das Quellfeld ").Append(parseResult.ExtDataColumnName).Append(" muss zugewiesen werden!").AppendLine();
                        }

                    return sb.ToString();
                }
            }
        }


        #endregion
    }
}
