/*
 * Reserves the next number in a numbering sequence stored in a database row, formats it as text
 * and holds it under an open transaction until disposal either commits it or undoes it. The
 * factory either asks Redirector for a remote instance or builds one locally. Locally it opens a
 * main and a helper connection, and GetInfoAndLock reads the one matching row, waits out other
 * holders' lock stamps, advances the counter, writes it back, and then writes, verifies and clears
 * its own stamp. The formatted Number is then passed to an optional uniqueness predicate. Dispose
 * commits or rolls back the main transaction, runs the undo callback when asked, and on commit
 * waits until the helper connection reads the new row back before committing the helper.
 */
using System;
using System.Linq;
using System.Text;
using System.Threading;
using System.Data;
using System.Security.Cryptography;
using IxvoTia.OfficeKit;
using IxvoTia.OfficeKit.Data;
using static IxvoTia.OfficeKit.Data.DbAccessHelpers;
using IxvoTia.OfficeKit.Plugin;
using IxvoTia.OfficeKit.DataBase.DataTableTyping;
using IxvoTia.OfficeKit.ErrorHandling;
using IxvoTia.OfficeKit.LifetimeServices;
using IxvoTia.OfficeKit.RemoteLoader;
using IxvoTia.OfficeKit.Security;

namespace IxvoTia.Wo5.Tools
{
    public class NumberGroupBase : KITDisposableMarshalByRefObject, IServerObject
    {
        #region Fields

        /// <summary>
        /// Pause in milliseconds between polls of the lock table and of the reread row; every retry
        /// loop in this class sleeps this long per attempt.
        /// </summary>
        public const int BlindTimeMS = 500;
        public const string ErrorMessageStart = "Nummernkreis";

        /// <summary>
        /// Column names read from the numbering row; a row lacking one of the columns read
        /// unconditionally fails with an exception from the DataRow indexer.
        /// </summary>
        protected const string StartValue = "Start";
        protected const string MaxValue = "Maximum";
        protected const string IncrementValue = "IncrementValue";
        protected const string PersonEigenID = "PersonID";
        protected const string ActualValue = "Aktuell";
        protected const string NumberFormat = "NummerFormat";
        protected const string Prefix = "PraeFix";
        protected const string Postfix = "PostFix";
        protected const string NumberCodingType = "NummerKodierungTyp_FixedChoiceID";
        protected const string DateFormat = "DateFormat";
        protected const string ActualDate = "AktuellKodiertesDatum";
        protected const string EditableFlag = "Editierbar";

        private const string SettingBaseName = "NumberGroup";
        private const string VorgangTypeConditionField = "VorgangTyp_FixedChoiceID";
        private const string PersonTypeConditionField = "PersonTyp_FixedChoiceID";
        /// <summary>
        /// A lock stamp older than this many seconds counts as abandoned in IsLocked, so a crashed
        /// holder blocks others for at most about a minute.
        /// </summary>
        private const int LockTimeout = 60; // seconds

        /// <summary>
        /// When set, CreateNumberGroupBase routes creation through this object instead of building
        /// the instance in the current process.
        /// </summary>
        public static IServerObjectAccess Redirector;

        /// <summary>
        /// The numbering row as written back by GetInfoAndLock; IsNewNumberActive compares a fresh
        /// read against it, and it stays null if creation fails.
        /// </summary>
        private DataRow NumberGroupInfo = null;
        private Predicate<NumberGroupBase> IsUniqueCheck = null;

        private string _Number;
        protected bool _IsEditable;
        private bool _undo = false;

        /// <summary>
        /// The SELECT text without WHERE, kept from GetInfoAndLock so that IsNewNumberActive can
        /// reread the same table during Dispose.
        /// </summary>
        private string Select = null;
        /// <summary>
        /// Key for the lock stamp, built by GetSelect from the table, the group type name and the
        /// person id, so each combination locks separately.
        /// </summary>
        private string NumberGroupID;
        /// <summary>
        /// DbAccess carries the counter update under a transaction that stays open until Dispose;
        /// DbAccessStamp writes the lock stamp and holds the transaction that clears it.
        /// </summary>
        private IDbAccessHelpers DbAccess = null;
        private IDbAccessHelpers DbAccessStamp = null;
        private bool disposed;

        #endregion

        #region Construction / Destruction

        public NumberGroupBase() : base() { }

        #region Group Types

        /// <summary>
        /// Member names feed NumberGroupID through ToString, so renaming a member changes the lock
        /// key for that group.
        /// </summary>
        public enum NumberGroupIdentifer : int
        {
            Lieferschein = 0,
            Angebot = 1,
            Auftragsbestätigung = 2,
            Rechnung = 3,
            Korrekturrechnung = 4,
            Bestellung = 5,
            Kostenschätzung = 6,
            Kunde = 7,
            Lieferant = 8,
            Vertreter = 9,
        }

        #region Factory (Build NumberGroup)

        /// <summary>
        /// With Redirector unset, this is a direct call to the generic factory closed over
        /// NumberGroupBase; otherwise the same factory is described by FactoryMethodInfo and its
        /// arguments are packed for the redirector.
        /// </summary>
        public static NumberGroupBase CreateNumberGroupBase(NumberGroupIdentifer NumberGroupType,
                                           TypedTableTypedKey<TPerson, int> EigenID,
                                           Predicate<NumberGroupBase> IsUniqueCheck,
                                           Action<NumberGroupBase> Undo)
        {
            return Redirector != null
                   ? Redirector.GetServerObject<NumberGroupBase>(FactoryMethodInfo,
                                                                 new ParamContainer(NumberGroupType,
                                                                                    EigenID,
                                                                                    IsUniqueCheck,
                                                                                    Undo))
                   : NumberGroupBase.GetNumgroup<NumberGroupBase>(NumberGroupType, EigenID, IsUniqueCheck, Undo);
        }

        private delegate NumberGroupBase GetNumgroupDel(Enum NumberGroupType,
                                                        TypedTableTypedKey<TPerson, int> EigenID,
                                                        Predicate<NumberGroupBase> IsUniqueCheck,
                                                        Action<NumberGroupBase> UndoAction);
        /// <summary>
        /// Resolves the closed generic factory once, so the redirector receives the exact method to
        /// invoke together with the parameter container.
        /// </summary>
        private static System.Reflection.MethodInfo FactoryMethodInfo = new GetNumgroupDel(GetNumgroup<NumberGroupBase>).Method;

        [ServerObjectFactory]
        protected static NumGroupType GetNumgroup<NumGroupType>(Enum NumberGroupType,
                                          TypedTableTypedKey<TPerson, int> EigenID,
                                          Predicate<NumberGroupBase> IsUniqueCheck,
                                          Action<NumberGroupBase> Undo)
            where NumGroupType : NumberGroupBase, new()
        {
            // Derived number group types reuse this factory through the new() constraint and
            // customise it by overriding the virtual hooks it calls.
            NumGroupType ReturnValue = new NumGroupType();

            //Lazy Init of shared Datamembers
            ReturnValue.IsUniqueCheck = IsUniqueCheck;
            // The undo callback is stored before any database work so that Dispose can call it
            // whenever UndoOnDispose is set.
            ReturnValue.UndoAction = Undo;

            // Checks the runtime enum type, not its value, so a derived class that accepts its own
            // enum must override CanHandleGroupTypeEnum.
            if (!ReturnValue.CanHandleGroupTypeEnum(NumberGroupType.GetType()))
            {
                throw new ArgumentException("Nummernkreis: NumberGroupType-EnumerationsTyp wird nicht unterstützt!");
            }

            // Two separate connections are used: the main one keeps the counter update in an open
            // transaction, while the helper one reads and writes the lock stamp independently of
            // it.
            IDbAccessHelpers MainDbAccess = DbManager.CreateMainDbAccess("NumGrpM");
            ReturnValue.DbAccess = MainDbAccess;

            IDbAccessHelpers HelperDbAccess = DbManager.CreateMainDbAccess("NumGrpH");
            ReturnValue.DbAccessStamp = HelperDbAccess;

            DataRow ActualNumberGroup;
            try
            {
                // On return, the main transaction still holds the updated counter and the helper
                // transaction holds the cleared lock; neither is committed until Dispose.
                ActualNumberGroup = ReturnValue.GetInfoAndLock(MainDbAccess, HelperDbAccess, NumberGroupType, EigenID);
                if (ActualNumberGroup == null)
                {
                    // Both connections are released and default, which is null for this class
                    // constraint, is returned instead of a half-built instance.
                    MainDbAccess.Dispose();
                    ReturnValue.DbAccess = null;
                    try
                    {
                        // The helper transaction is closed with true before the connection closes;
                        // any failure here is swallowed so that disposal still happens.
                        HelperDbAccess.CloseTransaction(true);
                        HelperDbAccess.Close(true);
                    }
                    catch
                    {
                    }
                    HelperDbAccess.Dispose();
                    ReturnValue.DbAccessStamp = null;
                    return default(NumGroupType);
                }
                // Formats Number from the updated row, so the predicate below sees the value that
                // will be reserved.
                ReturnValue.SetNumberStringFromDataRow(ActualNumberGroup, NumberGroupType);

                if (ReturnValue.IsUniqueCheck != null)
                {
                    // A false result rejects the number: the ConstraintException is raised inside
                    // the try, so the catch below releases both connections before rethrowing.
                    if (!ReturnValue.IsUniqueCheck(ReturnValue))
                    {
                        throw new ConstraintException(ReturnValue.Number + " identifiziert bereits einen anderen Datensatz. Die Nummer muss eindeutig zugeordnet sein");
                    }
                }

                // Assigned only after every check passes, so IsNewNumberActive returns false for
                // an instance whose creation failed.
                ReturnValue.NumberGroupInfo = ActualNumberGroup;
            }
            catch
            {
                // Any failure, including a rejected number, releases both connections and clears
                // the fields, so Dispose later finds nothing left to close.
                MainDbAccess.Dispose();
                ReturnValue.DbAccess = null;
                try
                {
                    HelperDbAccess.CloseTransaction(true);
                    HelperDbAccess.Close(true);
                }
                catch
                {
                }
                HelperDbAccess.Dispose();
                ReturnValue.DbAccessStamp = null;
                throw;
            }

            return ReturnValue;
        }

        #endregion

        /// <summary>
        /// Überschreiben in einem abgeleiteten Typ!
        /// Gibt true zurück, falls der an diese Funktion übergebene Typ von NumberGroupBase bereits mit dieser Funtion behandelt wird,
        /// ansonsten wird eine ArgumentException aufgeworfen!
        /// </summary>
        /// <returns>bool</returns>
        protected virtual bool CanHandleGroupTypeEnum(Type GroupTypeEnum)
        {
            // Exact type equality, so an enum type derived or wrapped differently is rejected.
            return GroupTypeEnum.Equals(typeof(NumberGroupIdentifer));
        }

        #endregion

        #endregion

        #region Properties

        public string Number
        {
            get
            {
                return _Number;
            }
        }

        public bool IsEditable
        {
            get
            {
                return _IsEditable;
            }
        }

        /// <summary>
        /// Set to true before disposing to roll back the main transaction and invoke the undo
        /// callback instead of committing the reserved number.
        /// </summary>
        public bool UndoOnDispose
        {
            get
            {
                return _undo;
            }
            set
            {
                _undo = value;
            }
        }

        /// <summary>
        /// Called once from Dispose when UndoOnDispose is true, then cleared, so a second disposal
        /// cannot repeat it.
        /// </summary>
        protected Action<NumberGroupBase> UndoAction { get; private set; }

        #endregion

        #region Methods

        /// <summary>
        /// The number kinds handled by SetNumberStringFromVorgangNumberRow depend on the coding
        /// column of the row, while the three person kinds always use plain sequential formatting
        /// and are always editable.
        /// </summary>
        protected virtual void SetNumberStringFromDataRow(DataRow Row, Enum NumberGroupType)
        {
            //First check overall type:
            if (!(NumberGroupType is NumberGroupIdentifer))
            {
                throw new ArgumentException("Nummernkreis: NumberGroupType kann nicht interpretiert werden!");
            }
            NumberGroupIdentifer Type = (NumberGroupIdentifer)NumberGroupType;
            switch (Type)
            {
                case NumberGroupIdentifer.Lieferschein:
                case NumberGroupIdentifer.Angebot:
                case NumberGroupIdentifer.Auftragsbestätigung:
                case NumberGroupIdentifer.Rechnung:
                case NumberGroupIdentifer.Korrekturrechnung:
                case NumberGroupIdentifer.Bestellung:
                case NumberGroupIdentifer.Kostenschätzung:
                    SetNumberStringFromVorgangNumberRow(Row);
                    break;
                case NumberGroupIdentifer.Kunde:
                case NumberGroupIdentifer.Lieferant:
                case NumberGroupIdentifer.Vertreter:
                    SetNumberStringFromSimpleNumberRow(Row);
                    break;
                default:
                    throw new ArgumentException("Nummernkreis: NumberGroupType Wert kann nicht interpretiert werden!");
            }
        }

        /// <summary>
        /// Picks the format from the coding column of the row; the cast fails with
        /// InvalidCastException if that column does not hold an int.
        /// </summary>
        private void SetNumberStringFromVorgangNumberRow(DataRow Row)
        {
            //Then up to coding type:
            TNummerKodierungTyp_FixedChoice.ID Coding = (TNummerKodierungTyp_FixedChoice.ID)Row[NumberCodingType];
            switch (Coding)
            {
                case TNummerKodierungTyp_FixedChoice.ID.datumskodiert:
                    SetNumberStringFromDateCodedRow(Row, TNummerKodierungTyp_FixedChoice.ID.datumskodiert);
                    break;
                case TNummerKodierungTyp_FixedChoice.ID.fortlaufend:
                    SetNumberStringFromSimpleNumberRow(Row);
                    break;
                case TNummerKodierungTyp_FixedChoice.ID.fortlaufendMitMonat:
                    SetNumberStringFromDateCodedRow(Row, Coding);
                    break;
                default:
                    throw new ArgumentException("Nummernkreis: Nummernkreis-Kodierung wird nicht unterstützt!");
            }
            // Read after the switch, so for the plain sequential coding this overrides the true
            // that SetNumberStringFromSimpleNumberRow set.
            _IsEditable = (bool)Row[EditableFlag];
        }

        /// <summary>
        /// The Type parameter is accepted but not read; date-coded and monthly rows both format as
        /// prefix, date, counter, postfix.
        /// </summary>
        protected void SetNumberStringFromDateCodedRow(DataRow Row, TNummerKodierungTyp_FixedChoice.ID Type = TNummerKodierungTyp_FixedChoice.ID.datumskodiert)
        {
            string PreFix = Row[Prefix] as string;
            string PostFix = Row[Postfix] as string;
            string NumFormat = Row[NumberFormat] as string;
            int Val = (int)Row[ActualValue];
            int Max = (int)Row[MaxValue];
            string DatFormat = Row[DateFormat] as string;
            // A direct cast, so a DBNull date column throws here even though
            // UpdateRowToActualNumberGroupValue tolerates a non-date value.
            DateTime DateCoded = (DateTime)Row[ActualDate];

            _Number = FormatNumberString(PreFix, DatFormat, DateCoded, NumFormat, Val, PostFix, Max);
        }

        protected void SetNumberStringFromSimpleNumberRow(DataRow Row)
        {
            _IsEditable = true;
            string PreFix = Row[Prefix] as string;
            string PostFix = Row[Postfix] as string;
            string NumFormat = Row[NumberFormat] as string;
            int Val = (int)Row[ActualValue];
            int Max = (int)Row[MaxValue];

            _Number = FormatNumberString(PreFix, NumFormat, Val, PostFix, Max);
        }

        /// <summary>
        /// A null NumFormat becomes zero padding wide enough for MaxValue: for MaxValue 9999, Log10
        /// is about 3.9999, the ceiling is 4, the format is "0000", and a value of 42 becomes
        /// "0042". A null date format falls back to "yyyyMM", so four year digits and two month
        /// digits follow the prefix.
        /// </summary>
        public static string FormatNumberString(string Pre, string DateTimeFormat, DateTime Date, string NumFormat, int Value, string Post, int MaxValue)
        {
            NumFormat = NumFormat ?? new string('0', (int)Math.Ceiling(Math.Log10(MaxValue)));
            DateTimeFormat = DateTimeFormat ?? "yyyyMM";
            return new StringBuilder()
                .Append(Pre == null ? string.Empty : Pre)
                .Append(Date.ToString(DateTimeFormat))
                .Append(Value.ToString(NumFormat))
                .Append(Post == null ? string.Empty : Post)
                .ToString();
        }

        /// <summary>
        /// Same padding rule without the date part: prefix "K", value 7, MaxValue 999 and postfix
        /// null give the format "000" and the result "K007".
        /// </summary>
        public static string FormatNumberString(string Pre, string NumFormat, int Value, string Post, int MaxValue)
        {
            NumFormat = NumFormat ?? new string('0', (int)Math.Ceiling(Math.Log10(MaxValue)));
            return new StringBuilder()
                .Append(Pre == null ? string.Empty : Pre)
                .Append(Value.ToString(NumFormat))
                .Append(Post == null ? string.Empty : Post)
                .ToString();
        }

        /// <summary>
        /// Runs the whole reservation. It queries exactly one row, waits until no foreign stamp is
        /// live, advances the counter, and writes the row in the open main transaction. It then
        /// stamps its own lock, polls until the main connection reads the stamp back, and clears
        /// the stamp in a new helper transaction. On any failure the main transaction is rolled
        /// back and the connection is closed before rethrowing.
        /// </summary>
        private DataRow GetInfoAndLock(IDbAccessHelpers MainDbAccess, IDbAccessHelpers HelperDbAccess, Enum NumberGroupType, TypedTableTypedKey<TPerson, int> EigenID)
        {
            bool MainOpen = MainDbAccess.Open();
            MainDbAccess.OpenTransaction();
            try
            {
                string Select;
                string Where;
                // Also fills the NumberGroupID field, which IsLocked, DoLock, LockIsActive and
                // FreeLock below use as their key.
                GetSelect(NumberGroupType, EigenID.TypedKey, out Select, out Where, out NumberGroupID);

                #region Query NumberGroup datarow:

                DataTable ResultTable = new DataTable();
                // Besides being inlined in the WHERE text, the person key is passed as an argument
                // to FillTable.
                MainDbAccess.FillTable(ResultTable, Select + Where, EigenID.TypedKey);

                // Zero rows means no group is configured for this type and person, and several
                // rows would leave the choice of row undefined; both abort.
                if (ResultTable.Rows.Count != 1)
                {
                    throw new InvalidOperationException("Nummernkreis: Kein passender Nummernkreis gefunden!");
                }
                DataRow ResultRow = ResultTable.Rows[0];

                #endregion

                #region ReCalculate Number:

                bool HelperOpen = HelperDbAccess.Open();
                try
                {
                    int Tries = 0;
                    // A live foreign stamp is polled five times at most: attempts 0 to 3 each
                    // sleep BlindTimeMS, and the fifth check throws, so the wait lasts at most
                    // about 2 seconds.
                    while (IsLocked(HelperDbAccess))
                    {
                        if (Tries > 3)
                        {
                            throw new DbAccessHelperException("Nummernkreis: Nummernkreis ist wegen Konkurrenzzugriff gerade gesperrt!");
                        }
                        WaitBlindTime();
                        Tries++;
                    }

                    try
                    {
                        // Unboxing casts in the update require exact column types, so a column of
                        // another type surfaces as an InvalidCastException and is reported here as
                        // faulty group settings.
                        UpdateRowToActualNumberGroupValue(ResultRow);
                    }
                    catch (InvalidCastException)
                    {
                        throw new DataException(string.Format(
                                        "{1}: Die Daten des verwendeten Nummernkreis ({2}) enthalten Fehler!{0}Bitte überprüfen Sie die aktuellen Einstellungen des Nummernkreises!",
                                        Environment.NewLine, ErrorMessageStart, NumberGroupType, NumberGroupID));
                    }
                    // The update must have changed the row; an Unchanged row would make
                    // UpdateDataTable write nothing, yet the number would still be handed out.
                    if (ResultRow.RowState != DataRowState.Modified)
                    {
                        throw new InvalidOperationException(string.Format("{0}: Fehler bei Verarbeitung des Nummernkreises - RowState == {1}", ErrorMessageStart, ResultRow.RowState));
                    }

                    bool failed = false;
                    // Any row status other than Continue, such as a concurrency conflict, marks
                    // the write as failed and skips the rest, so a competing writer on the same
                    // row aborts this reservation.
                    MainDbAccess.UpdateDataTable(ResultTable, Select,
                                (sender, Args) =>
                                {
                                    if (Args.EventArgs.Status != UpdateStatus.Continue)
                                    {
                                        failed = true;
                                        Args.EventArgs.Status = UpdateStatus.SkipAllRemainingRows;
                                    }
                                });
                    if (failed)
                    {
                        throw new DbAccessHelperException(string.Format("{0}: Konkurrenz Schreibzugriff bei erstellen der Transaktion.", ErrorMessageStart));
                    }

                    // The stamp is written only after the counter update, so other instances
                    // waiting in IsLocked hold off while this transaction is still open.
                    DoLock(HelperDbAccess);

                    Tries = 0;
                    // Polls through the main connection until the freshly written stamp and id
                    // read back, with up to 11 sleeps of BlindTimeMS, about 5.5 seconds, before
                    // giving up.
                    while (!LockIsActive(MainDbAccess))
                    {
                        if (Tries > 10)
                        {
                            throw new DbAccessHelperException(string.Format("{0}: Nummernkreis Lock fehlgeschlagen: Geschriebener Lock kann nicht gelesen werden!", ErrorMessageStart));
                        }
                        WaitBlindTime();
                        Tries++;
                    }
                    // The stamp is cleared inside a helper transaction that stays open; Dispose
                    // commits it only after the new counter row is visible, which keeps the stamp
                    // live for other readers until then.
                    HelperDbAccess.OpenTransaction();
                    try
                    {
                        FreeLock(HelperDbAccess);
                    }
                    catch
                    {
                        HelperDbAccess.CloseTransaction(true);
                        throw new DbAccessHelperException(string.Format("{0}: Nummernkreis Lock fehlgeschlagen: Access-Datenaktualisierung war zu langsam!", ErrorMessageStart));
                    }
                    // After a successful clear, the finally passes false to Close instead of the
                    // value returned by Open.
                    HelperOpen = false;
                }
                finally
                {
                    HelperDbAccess.Close(HelperOpen);
                }

                #endregion

                // Stored only on success, for use by IsNewNumberActive during Dispose.
                this.Select = Select;

                return ResultRow;
            }
            catch
            {
                MainDbAccess.CloseTransaction(false);
                MainDbAccess.Close(MainOpen);
                throw;
            }
        }

        /// <summary>
        /// Advances the counter with wrap-around. For example, with Start 0, increment 1 and
        /// Maximum 99, a current value of 98 becomes 99, and a current value of 99 equals the
        /// maximum, restarts at 0 and becomes 1. With increment 5 and Maximum 100, a current value
        /// of 98 would reach 103, which is over the maximum, so it becomes Start plus 5.
        /// </summary>
        protected virtual void UpdateRowToActualNumberGroupValue(DataRow ResultRow)
        {
            DataTable ResultTable = ResultRow.Table;
            DataColumn AktuellCol = ResultTable.Columns[ActualValue];
            int ActualNumber = (int)ResultRow[AktuellCol];
            // The increment column is unboxed as byte, so it must be stored as a byte; another
            // type throws InvalidCastException, which the caller converts.
            int IncrementVal = (byte)ResultRow[IncrementValue];
            int MaxVal = ResultTable.Columns.Contains(MaxValue) ? (int)ResultRow[MaxValue] : int.MaxValue;
            // Rows without a maximum or coding column are handled as int.MaxValue and as coding
            // value 2 respectively.
            TNummerKodierungTyp_FixedChoice.ID Coding = (TNummerKodierungTyp_FixedChoice.ID)(ResultTable.Columns.Contains(NumberCodingType) ? (int)ResultRow[NumberCodingType] : 2);

            if (ActualNumber == MaxVal)
            {
                ActualNumber = (int)ResultRow[StartValue];
            }
            ActualNumber += IncrementVal;
            if (ActualNumber > MaxVal)
            {
                ActualNumber = (int)ResultRow[StartValue] + IncrementVal;
            }

            object data;
            DateTime Actual, LastDate;
            string Msg;
            switch (Coding)
            {
                case TNummerKodierungTyp_FixedChoice.ID.datumskodiert:
                case TNummerKodierungTyp_FixedChoice.ID.fortlaufendMitMonat:
                    data = ResultRow[ActualDate];
                    Actual = DateTime.Today;
                    // A non-date value such as DBNull counts as today, so a first use neither
                    // triggers the date warning nor resets the counter.
                    LastDate = data is DateTime ? (DateTime)data : Actual;
                    if (DateTime.Compare(Actual, LastDate) < 0)
                    {
                        Msg = string.Format("Inkonsistente Datumsangaben:{0}Der letzte Datumskodierte Eintrag für den aktuellen Nummernkreis hatte ein späteres Datum als Ihr aktuelles Systemdatum:{0}Letztes Datum:   {1}{0}Aktuelles Datum: {2}{0}Einer der beiden Datumswerte muss Fehlerhaft sein. Bitte prüfen Sie Ihr System-Datum.{0}{0}Um die Kontinuität des Nummernkreises zu gewährleisten, muss mit dem höheren Datum fortgefahren werden. Sie erhalten diese Fehlermeldung bis zu dem Zeitpunkt, zu dem das aktuelle Datum wieder höher ist als das letzte Datum.{0}Dies wird als Standard Lösung angewendet.{0}Alternativ können Sie den Nummernkreis neu definieren. Hierbei sollten Sie ein geändertes Prefix verwenden, um doppelte Nummernvergabe auszuschließen."
                                            , Environment.NewLine, LastDate, Actual);
                        // Only an Error result aborts; any other result continues with the later
                        // stored date, so numbers never step back in date.
                        switch (ErrorHandler.ShowError(Msg, "Nummernkreis: Datumsfehler"))
                        {
                            case ErrorHandler.ErrorHandlingResults.Error:
                                throw new ErrorHandler.AbortException();
                            case ErrorHandler.ErrorHandlingResults.ContinueOperation:
                                break;
                        }
                        Actual = LastDate;
                    }
                    // The date-coded variant restarts the counter at Start plus increment when
                    // today's year or month is later than the stored one. For example, a stored
                    // month of 3 and a current month of 4 in the same year reset the counter,
                    // while monthly sequential coding keeps counting.
                    if (Coding == TNummerKodierungTyp_FixedChoice.ID.datumskodiert && (Actual.Year > LastDate.Year || Actual.Month > LastDate.Month))
                    {
                        ActualNumber = (int)ResultRow[StartValue] + IncrementVal;
                    }
                    ResultRow[ActualDate] = Actual;
                    break;
                case TNummerKodierungTyp_FixedChoice.ID.fortlaufend:
                default:
                    if (ResultTable.Columns.Contains(ActualDate))
                    {
                        // Plain sequential coding clears the date column, so a later change back
                        // to date coding starts as a first use.
                        ResultRow[ActualDate] = DBNull.Value;
                    }
                    break;
            }

            // Written back through the column object, which leaves the row in the Modified state
            // that GetInfoAndLock checks.
            ResultRow[AktuellCol] = ActualNumber;
        }

        private static void WaitBlindTime()
        {
            Thread.Sleep(BlindTimeMS);
        }

        /// <summary>
        /// Builds the query for the numbering table and the lock key. For example, Rechnung with
        /// person 5 gives a WHERE on the type field plus PersonID 5 and the key
        /// NumberGroup.&lt;table&gt;(Rechnung,5). An EigenID of -1 leaves out the person filter.
        /// </summary>
        protected virtual void GetSelect(Enum NumberGroupType, int EigenID, out string Select, out string Where, out string NumberGroupID)
        {
            string TableName;
            string VorgangTypeCondition;
            // Taken before the type check, so the lock key uses the enum member's name, not its
            // numeric value.
            string NumberGroupNumber = NumberGroupType.ToString();

            if (!(NumberGroupType is NumberGroupIdentifer))
            {
                throw new ArgumentException("Nummernkreis: NumberGroupType konnte nicht verarbeitet werden!");
            }

            NumberGroupIdentifer Type = (NumberGroupIdentifer)NumberGroupType;
            switch (Type)
            {
                case NumberGroupIdentifer.Angebot:
                    TableName = new TVorgangNummer().Name;
                    VorgangTypeCondition = string.Format("[{0}]={1}", VorgangTypeConditionField, (int)TVorgangTyp_FixedChoice.ID.Angebot_netto);
                    break;
                case NumberGroupIdentifer.Kostenschätzung:
                    TableName = new TVorgangNummer().Name;
                    VorgangTypeCondition = string.Format("[{0}]={1}", VorgangTypeConditionField, (int)TVorgangTyp_FixedChoice.ID.Kostenschätzung_netto);
                    break;
                case NumberGroupIdentifer.Auftragsbestätigung:
                    TableName = new TVorgangNummer().Name;
                    VorgangTypeCondition = string.Format("[{0}]={1}", VorgangTypeConditionField, (int)TVorgangTyp_FixedChoice.ID.Auftragsbestätigung_netto);
                    break;
                case NumberGroupIdentifer.Rechnung:
                    TableName = new TVorgangNummer().Name;
                    VorgangTypeCondition = string.Format("[{0}]={1}", VorgangTypeConditionField, (int)TVorgangTyp_FixedChoice.ID.Rechnung_netto);
                    break;
                case NumberGroupIdentifer.Lieferschein:
                    TableName = new TVorgangNummer().Name;
                    VorgangTypeCondition = string.Format("[{0}]={1}", VorgangTypeConditionField, (int)TVorgangTyp_FixedChoice.ID.Lieferschein);
                    break;
                case NumberGroupIdentifer.Korrekturrechnung:
                    TableName = new TVorgangNummer().Name;
                    VorgangTypeCondition = string.Format("[{0}]={1}", VorgangTypeConditionField, (int)TVorgangTyp_FixedChoice.ID.Korrekturrechnung_netto);
                    break;
                case NumberGroupIdentifer.Bestellung:
                    TableName = new TVorgangNummer().Name;
                    VorgangTypeCondition = string.Format("[{0}]={1}", VorgangTypeConditionField, (int)TVorgangTyp_FixedChoice.ID.Bestellung_netto);
                    break;

                case NumberGroupIdentifer.Kunde:
                    TableName = new TPersonNummer().Name;
                    VorgangTypeCondition = string.Format("[{0}]={1}", PersonTypeConditionField, (int)TPersonTyp_FixedChoice.ID.Kunde);
                    break;
                case NumberGroupIdentifer.Lieferant:
                    TableName = new TPersonNummer().Name;
                    VorgangTypeCondition = string.Format("[{0}]={1}", PersonTypeConditionField, (int)TPersonTyp_FixedChoice.ID.Lieferant);
                    break;
                case NumberGroupIdentifer.Vertreter:
                    TableName = new TPersonNummer().Name;
                    VorgangTypeCondition = string.Format("[{0}]={1}", PersonTypeConditionField, (int)TPersonTyp_FixedChoice.ID.Vertreter);
                    break;
                default:
                    throw new ArgumentException("Nummernkreis: Gegebener NumberGroupType wird nicht unterstützt!");
            }
            Select = string.Format("SELECT * FROM {0}", TableName);
            Where = string.Format(EigenID == -1 ? " WHERE ({0})" : " WHERE ({0}) AND ([{1}]={2})", VorgangTypeCondition, PersonEigenID, EigenID.ToString());
            NumberGroupID = string.Format("{0}.{1}({2},{3})", SettingBaseName, TableName, NumberGroupNumber, EigenID.ToString());
        }

        /// <summary>
        /// Commits the main transaction unless undo was requested, otherwise rolls it back and runs
        /// UndoAction. On commit it then polls up to 11 times until the helper connection reads the
        /// same row contents, and only after that commits the helper transaction that cleared the
        /// lock stamp. Close and commit errors are swallowed, but a timeout while polling is
        /// rethrown after the connections are released.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!disposed)
            {
                #region managed objects

                if (disposing)
                {
                    #region Save Changes:

                    if (DbAccess != null)
                    {
                        // UndoOnDispose decides both the commit flag and whether the undo callback
                        // runs, so it must be set before disposal.
                        bool Commit = !_undo;
                        try
                        {
                            DbAccess.CloseTransaction(Commit);
                        }
                        catch { }
                        try
                        {
                            DbAccess.Close(true);
                        }
                        catch { }
                        if (_undo && UndoAction != null)
                        {
                            try
                            {
                                UndoAction(this);
                                UndoAction = null;
                            }
                            catch { }
                        }
                        DbAccess.Dispose();
                        DbAccess = null;
                    }

                    #endregion

                    #region Set Locking Time:

                    if (DbAccessStamp != null)
                    {
                        try
                        {
                            // With undo set there is no new row to wait for, so the helper
                            // transaction is committed straight away.
                            if (!_undo)
                            {
                                int Tries = 0;
                                while (!IsNewNumberActive(DbAccessStamp))
                                {
                                    if (Tries > 10)
                                    {
                                        throw new TimeoutException(string.Format("Die neue Nummer wurde im aktuellen Nummernkreis reserviert.{0}Diese Reservierung konnte jedoch innerhalb vertretbarer Zeit{0}nicht wieder aus der Datenbank gelesen werden.{0}{0}Vermutlich war die Wartezeit jedoch lang genug um Folge-Probleme zu verhindern.{0}{0}Wir empfehlen dennoch einen Neustart und eine Überprüfung{0}der zuletzt vergebenen Nummern im aktuellen Bereich,{0}sowie der Einstellungen des zugehörigen Nummernkreises."
                                                                                  , Environment.NewLine));
                                    }
                                    Thread.Sleep(BlindTimeMS);
                                    Tries++;
                                }
                            }
                        }
                        catch
                        {
                            // The timeout warning still reaches the caller; the base disposal runs first.
                            base.Dispose(disposing);
                            throw;
                        }
                        finally
                        {
                            try
                            {
                                // Runs in every case, even after a timeout, so the lock stamp is
                                // always cleared for other instances before the connection is
                                // released.
                                DbAccessStamp.CloseTransaction(true);
                            }
                            catch { }
                            try
                            {
                                DbAccessStamp.Close(true);
                            }
                            catch { }
                            DbAccessStamp.Dispose();
                            DbAccessStamp = null;
                        }
                    }

                    #endregion
                }

                #endregion

            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// A stamp counts as foreign and live only when it is under LockTimeout seconds old,
        /// carries an id, and that id differs from this instance's UniqueId; a stale, empty or own
        /// stamp never blocks.
        /// </summary>
        private bool IsLocked(IDbAccessHelpers Db)
        {
            DateTime TStamp;
            byte[] UId;
            TNummerLocking.GetDbTimeStamp(Db, NumberGroupID, out TStamp, out UId);
            if (DateTime.Now.Subtract(TimeSpan.FromSeconds(LockTimeout)) > TStamp || UId == null || CryptingHelpers.ByteArraysEqual(UId, UniqueId))
            {
                return false;
            }
            return true;
        }

        private byte[] UniqueId = null;
        private DateTime LockTimeStamp = DateTime.MinValue;
        /// <summary>
        /// Tags the stamp with 20 random bytes, so LockIsActive can tell this instance's write
        /// apart from another writer's stamp in the same second.
        /// </summary>
        private void DoLock(IDbAccessHelpers Db)
        {
            UniqueId = new byte[20];
            using (RandomNumberGenerator Rng = RandomNumberGenerator.Create())
            {
                Rng.GetBytes(UniqueId);
            }
            LockTimeStamp = DateTime.Now;
            // Dropping the sub-second part makes the stored stamp match the whole-second
            // comparison in LockIsActive.
            LockTimeStamp = new DateTime(LockTimeStamp.Year, LockTimeStamp.Month, LockTimeStamp.Day, LockTimeStamp.Hour, LockTimeStamp.Minute, LockTimeStamp.Second);
            TNummerLocking.SetDbTimeStamp(Db, NumberGroupID, LockTimeStamp, UniqueId);
        }

        private bool LockIsActive(IDbAccessHelpers Db)
        {
            DateTime TStamp;
            byte[] UId;
            TNummerLocking.GetDbTimeStamp(Db, NumberGroupID, out TStamp, out UId);
            // Compares the date and the whole seconds instead of the exact ticks, plus the id
            // bytes; a stamp overwritten by another instance fails the id check.
            if (TStamp.Date == LockTimeStamp.Date && Math.Floor(TStamp.TimeOfDay.TotalSeconds) == Math.Floor(LockTimeStamp.TimeOfDay.TotalSeconds) && UId != null && CryptingHelpers.ByteArraysEqual(UId, UniqueId))
            {
                return true;
            }
            return false;
        }

        private void FreeLock(IDbAccessHelpers Db)
        {
            UniqueId = null;
            LockTimeStamp = DateTime.MinValue;
            // Writes a minimum date and no id, which IsLocked treats as not locked through both
            // its age test and its null-id test.
            TNummerLocking.SetDbTimeStamp(Db, NumberGroupID, DateTime.MinValue, null);
        }

        private bool IsNewNumberActive(IDbAccessHelpers Db)
        {
            // Without a stored row or query, as after a failed creation, the check never succeeds,
            // so a commit in Dispose waits out all retries and throws.
            if (NumberGroupInfo == null || string.IsNullOrEmpty(Select))
            {
                return false;
            }
            DataTable ResultTable = new DataTable();
            // Locates the row by its first column and value, assumed to be the key, with the value
            // formatted straight into the SQL text.
            Db.FillTable(ResultTable, string.Format("{0} WHERE [{1}]={2}", Select, NumberGroupInfo.Table.Columns[0].ColumnName, NumberGroupInfo[0]));
            if (ResultTable.Rows.Count != 1)
            {
                throw new DataException("Fehler in Struktur des Nummerngruppen Tables!");
            }
            DataRow CheckRow = ResultTable.Rows[0];
            foreach (DataColumn Column in ResultTable.Columns)
            {
                // Every column must equal the value written by this instance, so the check passes
                // only once the committed update is visible to the helper connection.
                if (!Object.Equals(NumberGroupInfo[Column.ColumnName], CheckRow[Column]))
                {
                    return false;
                }
            }
            return true;
        }

        #endregion
    }
}
