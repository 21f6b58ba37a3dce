/*
 * Tracks two kinds of lock on a cash book (TKassenBuch) row. The first is an open mark (computer
 * id, user id, timestamp) that makes the book read-only for other users and computers while its
 * date is today. The second is a permanent DatumSperrung lock date on the book, its cash reports
 * and its detail entries. A helper is built either from lock criteria, loading the matching book
 * through a shared, lazily created session, or around a DataSet already being edited. The first
 * form may lock the book with KassenbuchSperren, and the second may take and release the open
 * mark. Initialize must run with a DbManager before the session is first used.
 */
using IxvoTia.OfficeKit.Data;
using IxvoTia.OfficeKit.Data.Conditions;
using IxvoTia.OfficeKit.Data.Conditions.Compare;
using IxvoTia.OfficeKit.Data.Conditions.Logic;
using IxvoTia.OfficeKit.Data.Conditions.Objects;
using IxvoTia.OfficeKit.Data.Conditions.Sorting;
using IxvoTia.OfficeKit.DataBase.DataTableTyping;
using IxvoTia.OfficeKit.ErrorHandling;
using IxvoTia.OfficeKit.Logon;
using IxvoTia.OfficeKit.Plugin;
using IxvoTia.OfficeKit.Remoting.Data;
using IxvoTia.OfficeKit.Security;
using IxvoTia.OfficeKit.Shared;
using System;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Diagnostics;
namespace IxvoTia.Wo5.Buchhaltung
{
    internal class KassenBuchSperrHelper
    {
        /// <summary>
        /// Shared by every instance; the lazy session below reads it through DataBaseManager, so
        /// using the loading constructor before Initialize throws InvalidProgramException.
        /// </summary>
        private static DbManager _DataBaseManager = null;
        public static bool IsInitialized { get { return _DataBaseManager != null; } }
        public static bool Initialize(DbManager DataBaseManager)
        {
            // Only the first non-null manager is kept; later calls leave it in place and just
            // return true, and passing null while nothing is set returns false.
            if (!IsInitialized)
            {
                _DataBaseManager = DataBaseManager;
            }
            return IsInitialized;
        }
        private static DbManager DataBaseManager
        {
            get
            {
                if (_DataBaseManager == null)
                {
                    throw new InvalidProgramException("KassenBuchSperrHelper darf erst nach Initialisierung mit DataBaseManager benutzt werden!");
                }
                return _DataBaseManager;
            }
        }
        /// <summary>
        /// Created on first access and then reused by all instances, always bound to the manager
        /// given to Initialize.
        /// </summary>
        private static DbManager.ITopSession _KassenbuchDataAccessSession = null;
        private static DbManager.ITopSession KassenbuchDataAccessSession
        {
            get
            {
                if (_KassenbuchDataAccessSession == null)
                {
                    // The session sorts books by DatumStart descending, so among matching books
                    // the newest start date comes first.
                    _KassenbuchDataAccessSession = DbManager.CreateTopSession(DataBaseManager, IxvoTia.OfficeKit.Helpers.OfficeKitHelpers.GetDataSetURI(IxvoTia.OfficeKit.Helpers.OfficeKitHelpers.DataSetTarget.BOOutputDataSetTarget, Path.Combine(IxvoTia.OfficeKit.Helpers.OfficeKitHelpers.GetCallerAssemblyFolder(), "KIT.KassenbuchDiskret.Allgemein")), new SORT(new DESC<DateTime>(new DBFIELD<DateTime>("DatumStart"))));
                }
                return _KassenbuchDataAccessSession;
            }
        }
        public const string colOffenComputerID = "Offen_ComputerID";
        public const string colOffenTimeStamp = "Offen_TimeStamp";
        public const string colOffenBenutzerID = "Offen_BenutzerID";
        private const string colTouchDate = "TouchDate";
        /// <summary>
        /// True only for the constructor taking an existing DataSet; RequestWriteAccess and
        /// FreeWriteAccessInDataSet need it set, while KassenbuchSperren needs it clear.
        /// </summary>
        private bool isWorkingDataSet = false;
        private DataSet DS;
        private DateTime SperrDatum;
        private DateTime SperrMonat;
        private int PersonID_Eigen;
        private TKassenBuchTyp_FixedChoice.ID KBTyp;

        /// <summary>
        /// Prüft, ob der Kassenbericht gesperrt ist, und ob unzulässige Änderungen in gesperrten Datensätzen vorliegen.
        /// </summary>
        /// <param name="DatumSperrung">if the method returns true this variable holds the value of the date the kassenbericht is locked</param>
        /// <returns>wether the report is now locked or not</returns>
        public static bool IsKassenberichtGesperrt(DataSet DS, int KassenberichtID, out DateTime? DatumSperrung, bool IsLockedIfInTransition = false)
        {
            // Original row versions stand for what the database holds, current versions for
            // pending in-memory values. The report is looked up by primary key among current rows
            // and the book is taken as the first TKassenBuch row, so an unknown id or an empty
            // book table makes the indexing below throw.
            DataTable KBerT = DS.Tables["TKassenbericht"];
            DataTable KBT = DS.Tables["TKassenBuch"];
            DataColumn colKBericht = DataColumnParser.FindColumn("DatumSperrung", KBerT);
            DataColumn colKBuch = DataColumnParser.FindColumn("DatumSperrung", KBT);
            DataRow[] rKBerT = KBerT.Select(
                "[" + DbManager.EnsurePrimaryKey(KBerT)[0].ColumnName + "]=" + KassenberichtID,
                null, DataViewRowState.CurrentRows);
            DataRow rKBuch = KBT.Rows[0];
            DataRow rKBericht = rKBerT[0];
            // Case 1: the report is locked in the database. Added rows are excluded first because
            // they have no Original version to read.
            if (rKBericht.RowState != DataRowState.Added
                && rKBericht[colKBericht, DataRowVersion.Original] is DateTime)
            {
                //Datensatz ist im acces gesperrt
                DatumSperrung = (DateTime)rKBericht[colKBericht, DataRowVersion.Original]; ;
                if (rKBericht.RowState != DataRowState.Unchanged)
                {
                    throw new InvalidDataException("Änderungen in einem in der Datenbank gesperrten Kassenbricht gefunden. Dies ist nicht zulässig!");
                }
                else
                {
                    return true;
                }
            }
            else if (rKBericht[colKBericht] is DateTime)
            {
                DatumSperrung = (DateTime)rKBericht[colKBericht];
                if (rKBuch.RowState == DataRowState.Added
                    || rKBuch[colKBuch, DataRowVersion.Original] as DateTime? == null)
                {
                    return IsLockedIfInTransition;
                }
                else
                {
                    throw new InvalidDataException("Es wurden Änderungen in einem gesperrten KassenBuch gefunden. Dies ist nicht zulässig!");
                }
            }
            else if (rKBuch.RowState != DataRowState.Added
                && rKBuch[colKBuch, DataRowVersion.Original] is DateTime)
            {
                DatumSperrung = (DateTime)rKBuch[colKBuch, DataRowVersion.Original];
                switch (rKBericht.RowState)
                {
                    case DataRowState.Unchanged:
                        try
                        {
                            // Only this report row is sent to the database, not other pending rows
                            // of KBerT.
                            DataTable KBerT_repair = DataSetHelpers.Clone(KBerT);
                            KBerT_repair.ImportRow(rKBericht);
                            KBerT_repair.Rows[0][colKBericht.ColumnName] = DatumSperrung.Value;
                            bool Success = true;
                            using (IDbAccessHelpers access = DbManager.CreateMainDbAccess("FixMissingSperrDate"))
                            {
                                access.UpdateDataTable(KBerT_repair, (string)KBerT_repair.ExtendedProperties["SELECT"], (s, args) => { if (args.EventArgs.Errors != null) { Success = false; } });
                                // The in-memory row gets the same date and AcceptChanges, so it
                                // matches the database and is not written again later. These two
                                // lines run only if the error callback left Success true.
                                if (Success)
                                {
                                    rKBericht[colKBericht] = DatumSperrung.Value;
                                    rKBericht.AcceptChanges();
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            Trace.TraceError(ErrorHandler.GetDebugInfo(ex));
                        }
                        break;
                    default:
                        throw new InvalidDataException("Es wurden Änderungen in einem gesperrten KassenBuch gefunden. Dies ist nicht zulässig!");
                }
                return true;
            }
            else if (rKBuch[colKBuch] is DateTime)
            {
                // This branch reads the Current version, which holds the book's pending in-memory
                // lock date.
                DatumSperrung = (DateTime)rKBuch[colKBuch];
                if (IsLockedIfInTransition)
                {
                    // The report takes the book's pending date in memory, so both rows carry the
                    // same lock.
                    rKBericht[colKBericht] = DatumSperrung.Value;
                }
                return IsLockedIfInTransition;
            }
            else
            {
                //Datensatz ist weder im Access noch im Ram gesperrt
                DatumSperrung = null; return false;
            }
        }
        public KassenBuchSperrHelper(DateTime SperrDatum, int PersonID_Eigen, TKassenBuchTyp_FixedChoice.ID KBTyp = TKassenBuchTyp_FixedChoice.ID.Normal)
        {
            // Both dates drop the time of day. For example, a SperrDatum on the 15th at 14:30
            // becomes midnight on the 15th, and SperrMonat becomes midnight on the 1st of that
            // month.
            this.SperrDatum = SperrDatum.Date;
            DateTime sd = SperrDatum.Date; this.SperrMonat = new DateTime(sd.Year, SperrDatum.Month, 1);
            this.PersonID_Eigen = PersonID_Eigen;
            this.KBTyp = KBTyp;
            // Matches books that are not deleted, started on or before SperrMonat, and have the
            // requested type and person. A book starting after the 1st of the lock month is
            // therefore not matched.
            var cond = new ALL(
                    new EQUAL<eBit>(
                        new FULLYQUALIFIEDFIELD<eBit>("TKassenbuch", "Geloescht"),
                        CONST_LITERAL.FALSE_BIT),
                    new LESSOREQUAL<DateTime>(KassenBuchHelpers.DatumStart,
                        new LITERAL<DateTime>(SperrMonat)),
                    new EQUAL<int>(KassenBuchHelpers.KassenBuchTyp_FixedChoiceID,
                        new LITERAL<int>((int)KBTyp)),
                    new EQUAL<int>(KassenBuchHelpers.PersonID,
                        new LITERAL<int>(PersonID_Eigen)));
            DS = KassenbuchDataAccessSession.GetDataSet(cond, 1, null);
            // When nothing matched, IsKassenbuchExisting is false, and members that read MainRow
            // must not be used.
            if (IsDataSetLoaded)
            {
                // Sets this instance's three history fields and fills the computed history columns
                // of TKassenBuchDetail before any lock check filters that table.
                KassenbuchDetailHelper.CreateHistoryFilterFramework(DS.Tables["TKassenBuchDetail"], out Relation_DetailHistorie, out KassenBuchDetailID_calcInit, out IsCurrent);
                KassenbuchDetailHelper.CalculateHistoryColumns(DS.Tables["TKassenBuchDetail"], KassenBuchDetailID_calcInit, IsCurrent);
            }
        }

        public KassenBuchSperrHelper(DataSet DS)
        {
            // SperrDatum here is DbAccessHelpers.Db_Now_Short, which RequestWriteAccess later
            // stores as the open timestamp.
            isWorkingDataSet = true;
            this.DS = DS;
            SperrDatum = DbAccessHelpers.Db_Now_Short;
            DateTime sd = SperrDatum.Date; SperrMonat = new DateTime(sd.Year, SperrDatum.Month, 1);

            // -1 stays when the book is missing or has no usable Person value.
            PersonID_Eigen = -1;
            if (IsKassenbuchExisting)
            {
                DataColumn colPerson = DataColumnParser.FindColumn("Person", MainTable);
                if (colPerson != null)
                {
                    object objPerson = MainRow[colPerson];
                    if (objPerson is int)
                    {
                        PersonID_Eigen = (int)objPerson;
                    }
                    else
                    if (MainRow.RowState == DataRowState.Added)
                    {
                        PersonID_Eigen = (int)(MainRow[colPerson] = SettingsManager.GetSetting(SettingsManager.GlobalSetting.PersonID_Eigen));
                    }
                }
                // KBTyp keeps its default when the column is absent; when present, the cast needs
                // a non-null int.
                DataColumn colKBuchTyp = DataColumnParser.FindColumn("KassenBuchTyp", MainTable);
                if (colKBuchTyp != null)
                {
                    KBTyp = (TKassenBuchTyp_FixedChoice.ID)(int)MainRow[colKBuchTyp];
                }
            }
        }
        public bool IsDataSetLoaded { get { return DS != null && DS.Tables.Count > 0; } }
        private DataTable MainTable { get { return DS.Tables[0]; } }
        public bool IsKassenbuchExisting { get { return IsDataSetLoaded && DS.Tables[0].Rows.Count > 0; } }
        private DataRow MainRow { get { return MainTable.Rows[0]; } }
        public bool IsKassenbuchReadOnly
        {
            get
            {
                // A mark counts only while its timestamp's date is today or later, so a mark dated
                // yesterday is ignored. The book is read-only when the mark names a different
                // computer or a different user; the same user on another computer is locked out as
                // well.
                if (IsKassenbuchExisting)
                {
                    byte[] OffenComputerID = MainRow[colOffenComputerID] as byte[];
                    object OffenTimeStamp = MainRow[colOffenTimeStamp];
                    if (OffenComputerID != null
                        && OffenTimeStamp is DateTime
                        && ((DateTime)OffenTimeStamp).Date >= DateTime.Today)
                    {
                        return !CryptingHelpers.ByteArraysEqual(OffenComputerID, PrincipalAccess.CurrentIdentity.ComputerUID) || !MainRow[colOffenBenutzerID].Equals(PrincipalAccess.CurrentIdentity.BenutzerID);
                    }
                }
                return false;
            }
        }
        public bool IsMyWriteAccess
        {
            get
            {
                if (IsKassenbuchExisting)
                {
                    // Added rows have no Original version, so their current values are used. For
                    // stored rows, the Original version shows the mark as loaded or as last
                    // accepted by RequestWriteAccess, ignoring pending edits.
                    bool added = MainRow.RowState == DataRowState.Added;
                    byte[] OffenComputerID = added ? (MainRow[colOffenComputerID] as byte[]) : (MainRow[colOffenComputerID, DataRowVersion.Original] as byte[]);
                    object OffenBenutzerID = added ? MainRow[colOffenBenutzerID] : MainRow[colOffenBenutzerID, DataRowVersion.Original];
                    if (IsKassenbuchExisting && !IsKassenbuchReadOnly && OffenBenutzerID is int)
                    {
                        if (PrincipalAccess.CurrentIdentity.BenutzerID.Equals(OffenBenutzerID)
                            && CryptingHelpers.ByteArraysEqual(OffenComputerID, PrincipalAccess.CurrentIdentity.ComputerUID))
                        {
                            // A new row's mark exists only in memory and is taken as mine, while a
                            // stored row's mark is confirmed against the database.
                            return added || IsMyWriteAccessDB();
                        }
                    }
                }
                return false;
            }
        }
        private byte[] lastDbComputerID;
        private object lastDbBenutzerID;
        private object lastDbTimeStamp;
        private bool IsMyWriteAccessDB()
        {
            int PrimaryKey = (int)MainRow[DbManager.EnsurePrimaryKey(MainTable)[0]];
            byte[] bCompare = PrincipalAccess.CurrentIdentity.ComputerUID;
            int iCompare = PrincipalAccess.CurrentIdentity.BenutzerID;
            // The database is queried only when nothing is cached yet, or when the cache is
            // complete and names this user and computer. Once the cache holds another identity's
            // mark, this instance returns false without asking again. Fresh values replace the
            // cache and also feed CurrentlyInUseBy.
            bool cacheWasNull = (lastDbBenutzerID == null && lastDbComputerID == null && lastDbTimeStamp == null);
            bool isCached = lastDbBenutzerID is int && lastDbComputerID != null
                && lastDbTimeStamp is DateTime && iCompare.Equals(lastDbBenutzerID) && CryptingHelpers.ByteArraysEqual(bCompare, lastDbComputerID);
            if (cacheWasNull || isCached)
            {
                byte[] temp_lastDbComputerID;
                object temp_lastDBBenutzerID, temp_lastDbTimeStamp;
                if (!GetSperrInfoFromDB(PrimaryKey, out temp_lastDbComputerID, out temp_lastDBBenutzerID, out temp_lastDbTimeStamp))
                    return false;
                else
                {
                    lastDbComputerID = temp_lastDbComputerID;
                    lastDbBenutzerID = temp_lastDBBenutzerID;
                    lastDbTimeStamp = temp_lastDbTimeStamp;
                }
                isCached = iCompare.Equals(lastDbBenutzerID) && CryptingHelpers.ByteArraysEqual(bCompare, lastDbComputerID);
                return isCached;
            }
            return false;
        }

        public static bool GetSperrInfoFromDB(int PrimaryKey, out byte[] OffenComputerID, out object OffenBenutzerID, out object OffenTimeStamp)
        {
            OffenComputerID = null;
            OffenBenutzerID = null;
            OffenTimeStamp = null;
            // All outputs stay null and false is returned unless exactly one row has this key.
            // DBNull in the user or timestamp column is passed through, and a computer id that is
            // not byte[] becomes null.
            using (IDbAccessHelpers access = DbManager.CreateMainDbAccess("MyLockKassenbuchCheck"))
            {
                DataTable dtC = access.DbQueryTable(
                    String.Format(
                        "SELECT [{0}], [{1}], [{2}] FROM [TKassenBuch] WHERE [KassenBuchID]={3}",
                        colOffenComputerID,
                        colOffenBenutzerID,
                        colOffenTimeStamp,
                        PrimaryKey));
                if (dtC.Rows.Count != 1)
                    return false;
                DataRow row = dtC.Rows[0];
                OffenComputerID = row[colOffenComputerID] as byte[];
                OffenBenutzerID = row[colOffenBenutzerID];
                OffenTimeStamp = row[colOffenTimeStamp];
                return true;
            }
        }

        public bool RequestWriteAccess()
        {
            if (!isWorkingDataSet) { return false; }
            if (!IsKassenbuchExisting) { return false; }
            // A Modified row is refused because the AcceptChanges below would also commit those
            // unrelated pending edits as original values.
            if (MainRow.RowState == DataRowState.Modified) { return false; }
            // IsMyWriteAccess is false whenever the book is read-only, so every read-only book
            // ends here.
            if (IsKassenbuchReadOnly && !IsMyWriteAccess) { return false; }
            else
            {
                try
                {
                    DateTime touchDate = DbAccessHelpers.Db_Now_Short;
                    // The mark is set in memory first. For an Added row nothing is written here,
                    // so the mark is stored only together with the row itself.
                    MainRow[colOffenComputerID] = PrincipalAccess.CurrentIdentity.ComputerUID;
                    MainRow[colOffenTimeStamp] = SperrDatum;
                    MainRow[colOffenBenutzerID] = PrincipalAccess.CurrentIdentity.BenutzerID;
                    MainRow[colTouchDate] = touchDate;
                    if (MainRow.RowState != DataRowState.Added)
                    {
                        using (IDbAccessHelpers access = DbManager.CreateMainDbAccess("LockKassenbuch"))
                        {
                            int PrimaryKey = (int)MainRow[DbManager.EnsurePrimaryKey(MainTable)[0]];
                            // Writes only the four mark columns for this key. AcceptChanges then
                            // makes the Original version match, which is what IsMyWriteAccess
                            // reads.
                            access.UpdateData("TKassenBuch",
                                String.Concat("WHERE KassenBuchID=", PrimaryKey),
                                new string[] { colOffenComputerID, colOffenTimeStamp, colOffenBenutzerID, colTouchDate },
                                new object[] { PrincipalAccess.CurrentIdentity.ComputerUID, SperrDatum, PrincipalAccess.CurrentIdentity.BenutzerID, touchDate });
                        }
                        MainRow.AcceptChanges();
                    }
                    return true;
                }
                catch (Exception ex)
                {
                    // Errors are turned into debug info, and the method falls through to false.
                    ErrorHandler.GetDebugInfo(ex);
                }
            }
            return false;
        }
        public bool FreeWriteAccessInDataSet(bool updateToDb = false)
        {
            if (!isWorkingDataSet) { return false; }
            if (!IsKassenbuchExisting) { return false; }
            // Only the holder of the mark may clear it.
            if (IsMyWriteAccess)
            {
                try
                {
                    MainRow[colOffenComputerID] = DBNull.Value;
                    MainRow[colOffenTimeStamp] = DBNull.Value;
                    MainRow[colOffenBenutzerID] = DBNull.Value;
                    // Without updateToDb, the cleared values stay pending in the row. No
                    // AcceptChanges follows in either case, so the Original version keeps the old
                    // mark until changes are accepted.
                    if (updateToDb)
                    {
                        DateTime touchDate = DbAccessHelpers.Db_Now_Short;
                        MainRow[colTouchDate] = touchDate;
                        using (IDbAccessHelpers access = DbManager.CreateMainDbAccess("LockKassenbuch"))
                        {
                            int PrimaryKey = (int)MainRow[DbManager.EnsurePrimaryKey(MainTable)[0]];
                            access.UpdateData("TKassenBuch",
                                String.Concat("WHERE KassenBuchID=", PrimaryKey),
                                new string[] { colOffenComputerID, colOffenTimeStamp, colOffenBenutzerID, colTouchDate },
                                new object[] { DBNull.Value, DBNull.Value, DBNull.Value, touchDate });
                        }
                    }
                    return true;
                }
                catch (Exception ex)
                {
                    ErrorHandler.GetDebugInfo(ex);
                }
            }
            return false;
        }
        public PrincipalAccess.OfficeKitIdentity CurrentlyInUseBy
        {
            get
            {
                if (IsKassenbuchReadOnly)
                {
                    // Prefers the user id last read from the database by IsMyWriteAccessDB over
                    // the in-memory row value.
                    object OffenBenutzerID = lastDbBenutzerID is int ? lastDbBenutzerID : MainRow[colOffenBenutzerID];
                    if (OffenBenutzerID is int)
                        return PrincipalAccess.QueryUserInfoFor((int)OffenBenutzerID);
                }
                return null;
            }
        }
        public bool IsKassenbuchGesperrt
        {
            get
            {
                // Locked means either open by someone else or carrying a DatumSperrung; this needs
                // an existing book row.
                return IsKassenbuchReadOnly
                    || MainRow["DatumSperrung"] is DateTime;
            }
        }
        private DataRelation Relation_DetailHistorie;
        private DataColumn IsCurrent,
            KassenBuchDetailID_calcInit;
        public bool IsTagesSperrungBereitsKorrekt
        {
            get
            {
                // True when the whole book is locked or the entry for SperrDatum is already
                // locked.
                return IsKassenbuchGesperrt || IsGesperrt(SperrDatum);
            }
        }
        internal bool IsGesperrt(DateTime dateTime)
        {
            string sFilter = KassenbuchDetailHelper.GetHistoryRowFilter(false);
            DataTable KBD = DS.Tables["TKassenBuchDetail"];
            DataColumn colDatum = DataColumnParser.FindColumn("Datum", KBD);
            DataColumn colLfdNr = DataColumnParser.FindColumn("lfd Nummer", KBD);
            DataColumn colGesperrt = DataColumnParser.FindColumn("DatumSperrung", KBD);
            // Walks the current, history-filtered detail entries from the newest date and highest
            // running number downwards.
            DataView KBDCurrent = new DataView(KBD,
                sFilter, "[" + colDatum.ColumnName + "] DESC, [" + colLfdNr.ColumnName + "] DESC", DataViewRowState.CurrentRows);
            foreach (DataRowView rv in KBDCurrent)
            {
                DataRow row = rv.Row;
                object rawDatum = row[colDatum];
                // Entries without a date are skipped.
                if (rawDatum is DateTime)
                {
                    DateTime rowDatum = (DateTime)row[colDatum];
                    // Entries on or after the asked date are checked: a locked one gives true, an
                    // unlocked one on exactly that date gives false, and the first earlier entry
                    // ends with false. For example, asking for the 12th with the 15th unlocked and
                    // the 14th locked returns true at the 14th. If the 14th and the 12th are both
                    // unlocked, it returns false at the 12th. Equality includes the time of day.
                    if (dateTime <= rowDatum)
                    {
                        if (row[colGesperrt] is DateTime) { return true; }
                        else if (dateTime == rowDatum)
                        {
                            return false;
                        }
                    }
                    else
                        return false;
                }
            }
            return false;
        }
        internal bool KassenbuchSperren(DateTime SperrDatum, bool SetTouchDate = true)
        {
            // Only a helper loaded from criteria may lock; a helper on a working DataSet returns
            // false.
            if (isWorkingDataSet)
                return false;
            else
            {
                // Also returns true without writing when another user holds the open mark, since
                // IsKassenbuchGesperrt includes IsKassenbuchReadOnly.
                if (IsKassenbuchGesperrt)
                    return true;
                MainRow["DatumSperrung"] = SperrDatum.Date;
                if (SetTouchDate)
                    MainRow[colTouchDate] = DbAccessHelpers.Db_Now_Short;
                PrintJobPersonEigenFremdHandling.PersistPersonEigen(DS, null, null);
                bool success = true;
                Exception error = null;
                using (IDbAccessHelpers access = DbManager.CreateMainDbAccess("KassBuSperren"))
                {
                    // success mirrors the status of the last reported callback, with Continue
                    // meaning success; if no callback fires, it stays true.
                    access.UpdateDataTable(MainTable, (String)MainTable.ExtendedProperties["SELECT"], (s, e) => { success = (e.EventArgs.Status == UpdateStatus.Continue); error = e.EventArgs.Errors; });
                }
                return success;
            }
        }

        internal static bool IsInUse(DataRow KassenBuchRow, out PrincipalAccess.OfficeKitIdentity CurrentEditor, out System.DateTime InUseSince, bool checkOnline = false)
        {
            DataTable dt = KassenBuchRow.Table;
            // CurrentEditor stays null and InUseSince stays DateTime.MaxValue unless both a user
            // id and a timestamp are present. Unlike IsKassenbuchReadOnly, there is no today check
            // and no comparison with the current identity here.
            InUseSince = DateTime.MaxValue;
            CurrentEditor = null;
            object rawVorgangsNr;
            object lastDate;
            if (checkOnline)
            {
                // Reads the mark from the database by the row's key, returning false when that key
                // does not give exactly one row.
                int primaryKey = (int)KassenBuchRow[DbManager.EnsurePrimaryKey(dt)[0]];
                byte[] computerID;
                if (!GetSperrInfoFromDB(primaryKey, out computerID, out rawVorgangsNr, out lastDate))
                    return false;
            }
            else
            {

                // Looks up the user column as "Offen_Benutzer", which is colOffenBenutzerID
                // without its last two characters; a missing column gives false.
                DataColumn colVorgangsNr = DataColumnParser.FindColumn(colOffenBenutzerID.Substring(0, colOffenBenutzerID.Length - 2), dt);
                DataColumn colDatum = DataColumnParser.FindColumn(colOffenTimeStamp, dt);
                if (colVorgangsNr == null || colDatum == null)
                { return false; }    //assert
                rawVorgangsNr = KassenBuchRow[colVorgangsNr];
                lastDate = KassenBuchRow[colDatum];
            }
            if (rawVorgangsNr is int && lastDate is DateTime)
            {
                CurrentEditor = PrincipalAccess.QueryUserInfoFor(((int)rawVorgangsNr));
                InUseSince = (DateTime)lastDate;
                return true;
            }
            return false;

        }
    }
}
