/*
 * Cash-book service plugin whose InvokeService picks a function by the string in its first
 * argument. One function reports whether a cash book of a given type and person exists for a
 * month. The other posts grouped amounts into the current cash book. If today is locked, posting
 * moves the entry date to the next open day of the month. If today is locked and is the last day
 * of the month, it books the same entries on the first of the next month instead. Both posting
 * paths open a KassenbuchDiskret, check its lock helper, write through ExtAddEntriesToKB and then
 * close it, or dispose it on failure. Initialize must run before InvokeService, because both
 * functions read the objects it stores.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Windows.Forms;

using IxvoTia.OfficeKit;
using IxvoTia.OfficeKit.Data.Conditions;
using IxvoTia.OfficeKit.Data.Conditions.Compare;
using IxvoTia.OfficeKit.Data.Conditions.Logic;
using IxvoTia.OfficeKit.Data.Conditions.Objects;
using IxvoTia.OfficeKit.Data.Conditions.Sorting;
using IxvoTia.OfficeKit.DataBase.DataTableTyping;
using IxvoTia.OfficeKit.Helpers;
using IxvoTia.OfficeKit.LifetimeServices;
using IxvoTia.OfficeKit.Plugin;
using IxvoTia.OfficeKit.Plugin.HandlingImplementations;
using IxvoTia.OfficeKit.Plugin.HandlingInterfaces;
using IxvoTia.OfficeKit.Plugin.PluginInterfaces;
using IxvoTia.OfficeKit.RemoteLoader;
using static IxvoTia.OfficeKit.RemoteLoader.PluginHostInfo;

using IxvoTia.Wo5.Buchhaltung.Properties;
using IxvoTia.Wo5.Constants;

namespace IxvoTia.Wo5.Buchhaltung
{
	/// <summary>
	/// Callers reach the functionality only through InvokeService, passing the function name as the
	/// first argument and the function's arguments after it.
	/// </summary>
	[ServicePlugin("KIT", "KassenBuchHelpers", "Default")]
	public sealed class KassenBuchHelpers : KITDisposableMarshalByRefObject, IDisposableModalServicePlugin
    {
        #region CONSTANTS and constant like variables

        /// <summary>
        /// Column names of TKassenBuch; they also index DataRow values, as DatumStart does in
        /// GetKassenbuchInfo.
        /// </summary>
        internal const string FieldName_KassenBuchID = "KassenBuchID";
        internal const string FieldName_KassenBuchTyp_FixedChoiceID = "KassenBuchTyp_FixedChoiceID";
        internal const string FieldName_DatumStart = "DatumStart";
        internal const string FieldName_PersonID = "PersonID";

        /// <summary>
        /// Table-qualified column references for the conditions and the sort. They must stay
        /// declared above Sort_Kassenbuecher, because static initializers run in textual order and
        /// the sort would otherwise capture a null DatumStart.
        /// </summary>
        internal static readonly FULLYQUALIFIEDFIELD<DateTime> DatumStart = new FULLYQUALIFIEDFIELD<DateTime>(KassenBuchHelpers.TableName_Kassenbuch, KassenBuchHelpers.FieldName_DatumStart);
        internal static readonly FULLYQUALIFIEDFIELD<Int32> KassenBuchTyp_FixedChoiceID = new FULLYQUALIFIEDFIELD<Int32>(KassenBuchHelpers.TableName_Kassenbuch, KassenBuchHelpers.FieldName_KassenBuchTyp_FixedChoiceID);
        internal static readonly FULLYQUALIFIEDFIELD<Int32> PersonID = new FULLYQUALIFIEDFIELD<Int32>(KassenBuchHelpers.TableName_Kassenbuch, KassenBuchHelpers.FieldName_PersonID);

        /// <summary>
        /// Becomes part of the data set file name built by GetDataSetURL.
        /// </summary>
        private const string DataSetKey_KassenbuecherAktuellTest = "AktTest";

        private const string TableName_Kassenbuch = "TKassenBuch";

        /// <summary>
        /// Function names matched against Params[0] in InvokeService.
        /// </summary>
        private const string cAddEntriesToActual = "AddEntriesToActual";
        private const string cGetKassenbuchInfo = "GetKassenbuchInfo";
        /// <summary>
        /// Appended to each entry text when the booking lands on a later day than requested; {0} is
        /// the request day, printed as two-digit day, month and year.
        /// </summary>
        private const string cAnmerkungFormat = " - Buchung vom {0:dd.MM.yy} nach Tagesabschluss.";

        /// <summary>
        /// Newest DatumStart first, so a query limited to one row returns the latest cash book that
        /// matches the condition.
        /// </summary>
        private static SORT Sort_Kassenbuecher = new SORT(
            new SqlConditionObjectArray<Sorting>(
                new DESC<DateTime>(KassenBuchHelpers.DatumStart)
            )
            );

        #endregion

        #region PRIVATE

        /// <summary>
        /// Set by Initialize and null until then.
        /// </summary>
        private FrameworksGlobalObjects _ObjectBag;
        private PluginInitInfo _PluginInit;
        private State _PluginState;

        #endregion

        public KassenBuchHelpers()
            : base()
        {

        }

        #region PRIVAT STATIC

        /// <summary>
        /// The key becomes "KIT.KassenbuchDiskret_AktTest.Normal" for the Normal type and ends in
        /// ".Zusatz" for any other value. It is resolved against the calling assembly's folder and
        /// turned into a data set file URI.
        /// </summary>
        private static string GetDataSetURL(int KBTyp_FixedChoiceID)
        {
            string sTyp = String.Empty;
            if (KBTyp_FixedChoiceID == (int)TKassenBuchTyp_FixedChoice.ID.Normal)
            {
                sTyp = "Normal";
            }
            else
            {
                sTyp = "Zusatz";
            }
            
            string sKey = string.Format(
                "{0}.{1}_{2}.{3}",
                "KIT",
                "KassenbuchDiskret",
                DataSetKey_KassenbuecherAktuellTest,
                sTyp);

            string sAsmPath = Path.Combine(OfficeKitHelpers.GetCallerAssemblyFolder(), sKey);

            return OfficeKitHelpers.GetDataSetURI(OfficeKitHelpers.DataSetTarget.DataSetFile, sAsmPath);
        }
        #endregion

        #region PUBLIC AND INTERNAL

        /// <summary>
        /// Finds the newest book of the given type and person whose DatumStart is on or before the
        /// first-of-month date that the MonthFromNow offset resolves to. Returns true only if that
        /// book starts exactly on that date. Otherwise ResDataRow still holds the newest earlier
        /// book, or null when none matches.
        /// </summary>
        public bool GetKassenbuchInfo(out DataRow ResDataRow, int KBTyp_FixedChoiceID, DbManager DbM, int MonthFromNow,int? PersonEigenID)
        {
            DateOffset FirstOfMonth = new DateOffset();
            FirstOfMonth.Amount = new TimeSpanExtra(0, MonthFromNow, 0);
            FirstOfMonth.StartPoint = DateOffset.OffsetStartPoint.FirstOfMonth;

            RELATIVEDATELITERAL FirstOfNextMonth = new RELATIVEDATELITERAL(FirstOfMonth);

            // A null PersonEigenID falls back to the owner person id from the global settings.
            int iPersonID = PersonEigenID.HasValue ? PersonEigenID.Value : (int)SettingsManager.GetSetting(SettingsManager.GlobalSetting.PersonIDEigentuemer);
                

            SqlConditionObject<Boolean> SQO = new ALL(
                new SqlConditionObjectArray<Boolean>(
                new LESSOREQUAL<DateTime>(
                    KassenBuchHelpers.DatumStart,
                    FirstOfNextMonth
                ),
                new EQUAL<Int32>(
                    KassenBuchHelpers.KassenBuchTyp_FixedChoiceID,
                    new LITERAL<Int32>(KBTyp_FixedChoiceID)
                ),
                new EQUAL<Int32>(
                    KassenBuchHelpers.PersonID,
                    new LITERAL<Int32>(iPersonID)
                )
            )
                );

            bool Found = false;
            DataRow DR = null;

            // The session applies Sort_Kassenbuecher, so the row limit of 1 below keeps only the
            // newest matching book.
            DbManager.ITopSession ITS = DbManager.CreateTopSession(
                DbM,
                GetDataSetURL(KBTyp_FixedChoiceID),
                KassenBuchHelpers.Sort_Kassenbuecher
            );

            try
            {
                DataSet DS = ITS.GetDataSet(SQO, 1, null);

                // A null data set or an empty table leaves Found false and DR null.
                if (DS != null && DS.Tables[KassenBuchHelpers.TableName_Kassenbuch].Rows.Count > 0)
                {
                    DR = DS.Tables[KassenBuchHelpers.TableName_Kassenbuch].Rows[0];

                    DateTime DateOffsiteStart = (DateTime)DR[KassenBuchHelpers.FieldName_DatumStart];

                    // Exact equality tells a book for the requested month apart from an older one
                    // that merely satisfies the on-or-before condition.
                    if (DateOffsiteStart == FirstOfMonth.GetResultDateTime())
                    {
                        Found = true;
                    }
                }
            }
            finally
            {
                // Runs even when the query throws, so the session is released on every path.
                if (ITS != null)
                {
                    ITS.Dispose();
                }
            }

            ResDataRow = DR;

            return Found;
        }

        #endregion

        #region IServicePlugin Members

        public Type PluginType
        {
            get { return typeof(IModalServicePlugin); }
        }

        /// <summary>
        /// Both services rely on what is stored here: the database manager comes from ObjectBag,
        /// and KassenbuchDiskret takes both objects.
        /// </summary>
        public void Initialize(PluginInitInfo PluginInit, FrameworksGlobalObjects ObjectBag)
        {
            _ObjectBag = ObjectBag;
            _PluginInit = PluginInit;
        }

        #endregion

        #region IPluginEqualityHandling Members

        public bool IsEqual(IPluginEqualityHandling Testee)
        {
            return PluginEqualityHandling.IsEqual(this, Testee);
        }

        public bool IsEqualInstance(IPluginEqualityHandling Testee)
        {
            return PluginEqualityHandling.IsEqualInstance(this, Testee);
        }

        public bool IsEqualType(IPluginEqualityHandling Testee)
        {
            return PluginEqualityHandling.IsEqualType(this, Testee);
        }

        #endregion

        #region IPluginStateHandling Members

        public State PluginState
        {
            get { return _PluginState; }
        }

        public RemoteEventHandler AddStateChangedEventHandler()
        {
            return PluginStateHandling.AddStateChangedEventHandler(this);
        }

        public bool RemoveStateChangedEventHandler(RemoteEventHandler Handler)
        {
            return PluginStateHandling.RemoveStateChangedEventHandler(this, Handler);
        }

        public event PluginStateChangedHandler PluginStateChanged;

        #endregion

        #region IInvokeServiceHandling Members

        /// <summary>
        /// Names that match neither case fall through to the final return and report Success
        /// without doing anything.
        /// </summary>
        public KitServiceResult InvokeService(params Object[] Params)
        {
            if (Params.Length == 0)
            {
                throw new ArgumentException("Kein Aufruf ohne Parameter möglich!");
            }

            if (!(Params[0] is String))
            {
                throw new ArgumentNullException("Erster Parameter muss ein String sein, der die Funktion definiert!");
            }

            switch ((string)Params[0])
            {
                case KassenBuchHelpers.cGetKassenbuchInfo:
                    // Params: name, cash book type, months from now, own person (null: the owner
                    // from the global settings). Success when that month's book exists.
                    if (Params.Length < 3 || !(Params[1] is int) || !(Params[2] is int))
                    {
                        throw new ArgumentException("GetKassenbuchInfo erwartet Kassenbuchtyp und Monatsabstand!");
                    }
                    DataRow KassenbuchRow;
                    // The "as int?" cast yields null when a fourth argument is missing or not an
                    // int, so the owner from the settings is used.
                    return GetKassenbuchInfo(out KassenbuchRow, (int)Params[1], (DbManager)_ObjectBag.DataBaseManager, (int)Params[2],
                        Params.Length > 3 ? Params[3] as int? : null)
                        ? KitServiceResult.Success
                        : KitServiceResult.NotExecuted;
                case KassenBuchHelpers.cAddEntriesToActual:
                    // DynamicInvoke passes all of Params, including the function name as CallId.
                    // Params must therefore hold exactly six values of the delegate's parameter
                    // types, in order, or DynamicInvoke throws. Exceptions raised inside arrive
                    // wrapped in TargetInvocationException.
                    object ok = (new ExtAddEntriesToActualInvoker(ExtAddEntriesToActual)).DynamicInvoke(Params);
                    if (ok is Boolean)
                    {
                        if ((Boolean)ok)
                        {
                            return KitServiceResult.Success;
                        }
                    }
                    else
                    {
                        throw new InvalidProgramException("Return-Type of Boolean was expected!");
                    }
                    // False means today is locked and is the last day of the month, so the same
                    // arguments are posted to next month's book. The result of that call is
                    // ignored, and Success is returned below.
                    if (!((Boolean)ok))
                    {
                        (new ExtAddEntriesToActualInvoker(ExtAddEntriesToNext)).DynamicInvoke(Params);
                    }
                    break;
                default:
                    break;

            }
            return KitServiceResult.Success;
        }
        
        /// <summary>
        /// Shared signature of both posting methods, so InvokeService can call either one with the
        /// same argument array.
        /// </summary>
        private delegate Boolean ExtAddEntriesToActualInvoker(string CID, string Usage, string Direction, int VorgangID, int PersonEigenID, Dictionary<decimal, Dictionary<string,decimal>> Entries);

        /// <summary>
        /// Books all entries on the first day of next month, in the book opened for that date, with
        /// today's date in the note. It is reached only when ExtAddEntriesToActual returns false.
        /// </summary>
        private bool ExtAddEntriesToNext(string CallId, string Usage, string Direction, int VorgangID, int PersonEigenID, Dictionary<decimal, Dictionary<string,decimal>> Entries)
        {
            // AddMonths handles the year change, so a call in December yields the first of January
            // of the following year.
            DateTime firstOfMonth = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1).AddMonths(1);
            DateTime today = DateTime.Today;

            TypedTableTypedKey<TKassenBuch, int> key = TableKeyCreator.CreateTypedTableKey(typeof(TKassenBuch), 2) as TypedTableTypedKey<TKassenBuch, int>;

            // The wait cursor is reset on every exit below, including each throw.
            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;

            KassenbuchDiskret KD = new KassenbuchDiskret(key, new TypedTableTypedKey<TPerson, int>(PersonEigenID), _PluginInit, _ObjectBag, firstOfMonth);
            if (KD == null)
            {
                Cursor.Current = Cursors.Default;
                throw new Exception("KassenbuchDiskret konnte nicht erzeugt werden. Die Kassenbucheinträge konnten daher nicht gespeichert werden!");
            }

            // The book must be loaded, must exist and must not be locked as a whole before any
            // entry is added.
            KassenBuchSperrHelper KBSH = KD.GetKassenBuchSperrHelper();
            if (!KBSH.IsDataSetLoaded || !KBSH.IsKassenbuchExisting || KBSH.IsKassenbuchGesperrt)
            {
                Cursor.Current = Cursors.Default;
                KD.Dispose();
                throw new System.IO.InvalidDataException("Das folgende Kassenbuch befindet sich in einem ungültigem Zustand! Automatisiert können keine Einträge hinzugefügt werden!");
            }

            // The target day itself must still be open, or the whole posting is refused.
            if (KBSH.IsGesperrt(firstOfMonth))
            {
                Cursor.Current = Cursors.Default;
                KD.Dispose();
                throw new System.IO.InvalidDataException("Das folgende Kassenbuch befindet sich in einem ungültigem Zustand! Der erste Tag des Monats darf für die Eingabe noch nicht gesperrt sein!");
            }

            string Anmerkung = string.Format(cAnmerkungFormat, today);
            
            // On failure the book is disposed without DoClose and the exception is rethrown. Only
            // the success path reaches DoClose.
            try
            {
                ExtAddEntriesToKB(KD, Anmerkung, firstOfMonth, Usage, Direction, VorgangID, PersonEigenID, Entries);
            }
            catch
            {
                Cursor.Current = Cursors.Default;
                KD.Dispose();
                throw;
            }

            KD.DoClose();            

            Cursor.Current = Cursors.Default;

            return true;
        }

        /// <summary>
        /// Books on today, or on the next open day of the current month if today is locked. Returns
        /// false when today is locked and is the last day of the month. Throws when today and every
        /// later day of the month are locked.
        /// </summary>
        private bool ExtAddEntriesToActual(string CallId, string Usage, string Direction, int VorgangID, int PersonEigenID, Dictionary<decimal, Dictionary<string,decimal>> Entries)
        {
            TypedTableTypedKey<TKassenBuch, int> key = TableKeyCreator.CreateTypedTableKey(typeof(TKassenBuch), 2) as TypedTableTypedKey<TKassenBuch, int>;

            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;

            KassenbuchDiskret KD = new KassenbuchDiskret(key, new TypedTableTypedKey<TPerson,int>(PersonEigenID), _PluginInit, _ObjectBag, null);
            if (KD == null)
            {
                Cursor.Current = Cursors.Default;
                throw new Exception("KassenbuchDiskret konnte nicht erzeugt werden. Die Kassenbucheinträge konnten daher nicht gespeichert werden!");
            }

            KassenBuchSperrHelper KBSH = KD.GetKassenBuchSperrHelper();
            if (!KBSH.IsDataSetLoaded || !KBSH.IsKassenbuchExisting || KBSH.IsKassenbuchGesperrt)
            {
                Cursor.Current = Cursors.Default;
                KD.Dispose();
                throw new System.IO.InvalidDataException("Das aktuelle Kassenbuch befindet sich in einem ungültigem Zustand! Automatisiert können keine Einträge hinzugefügt werden!");
            }

            DateTime EintragsDatum = DateTime.Today;
            string Anmerkung = string.Empty;

            if (KBSH.IsGesperrt(EintragsDatum))
            {
                bool Gesperrt = true;
                DateTime TestDatum = EintragsDatum.AddDays(1);
                int i = 1;
                // Gesperrt records whether TestDatum is still inside the current month, and i
                // counts the steps taken. Example: the 10th and 11th are locked and the 12th is
                // open; the loop stops on the 12th with i = 2 and Gesperrt true. On the last day
                // of a month the first TestDatum is already in the next month, so the loop never
                // runs and i stays 1.
                while ((Gesperrt = (TestDatum.Month == EintragsDatum.Month)) && KBSH.IsGesperrt(TestDatum))
                {
                    TestDatum = TestDatum.AddDays(1);
                    i++;
                }

                // The loop left the month. i > 1 means later days existed but all were locked, so
                // it throws. i == 1 means today is the last day, so false is returned and the
                // caller posts to next month.
                if (!Gesperrt)
                {
                    KD.Dispose();
                    Cursor.Current = Cursors.Default;
                    if (i > 1)
                    {
                        throw new System.IO.InvalidDataException("Ein automatischer Kassenbucheintrag kann nur auf einen späteren Termin im aktuellen Monat gebucht werden. Eine Buchung im Folgemonat ist nur am letzten Tag des aktuellen Monats möglich.");
                    }
                    else
                    {
                        return false;
                    }
                }
                
                // The note keeps the original request day while the entry takes the later open
                // day.
                Anmerkung = string.Format(cAnmerkungFormat, EintragsDatum);

                EintragsDatum = TestDatum;
            }
            
            bool Result;
            try
            {
                Result = ExtAddEntriesToKB(KD, Anmerkung, EintragsDatum, Usage, Direction, VorgangID, PersonEigenID, Entries);
            }
            catch
            {
                Cursor.Current = Cursors.Default;
                KD.Dispose();
                throw;
            }

            KD.DoClose();
            Cursor.Current = Cursors.Default;

            return Result;
        }

        /// <summary>
        /// Writes each part of each group as one entry, numbering from the next free running
        /// number, or 1 when none is generated. It always returns true, and an empty dictionary
        /// adds nothing. The outer key is passed to AddEntrie as a double, the inner key labels the
        /// part and the inner value is the amount.
        /// </summary>
        private bool ExtAddEntriesToKB(KassenbuchDiskret KD, string Anmerkung, DateTime EintragsDatum, string Usage, string Direction, int VorgangID, int PersonEigenID, Dictionary<decimal, Dictionary<string,decimal>> Entries)
        {
            string EintragText = string.Empty;

            Int64? LfdNrINT = KD.GenerateNextLfdNrINT(null);
            long i64LfdNr = LfdNrINT.HasValue ? LfdNrINT.Value : 1;

            KD.PrepareForAddingEntries();

            foreach (KeyValuePair<decimal, Dictionary<string,decimal>> Entry in Entries)
            {
                foreach (KeyValuePair<string,decimal> Part in Entry.Value)
                {
                    // With Usage "Miete" and part key "Teil A" the text is "Miete (Teil A)"; an
                    // empty key leaves just "Miete". Trim runs before the note is appended, so the
                    // note keeps its leading " - ".
                    if (Part.Key.Length == 0)
                    {
                        EintragText = Usage;
                    }
                    else
                    {
                        EintragText = Usage + " (" + Part.Key + ")";
                    }
                    EintragText = EintragText.Trim() + Anmerkung;


                    // Only the exact, case-sensitive "Einnahme" puts the amount in the first
                    // amount argument; any other Direction puts it in the second, with zero in the
                    // first. The running number is passed by ref, so AddEntrie can advance it for
                    // the next part.
                    if (Direction == "Einnahme")
                        KD.AddEntrie(VorgangID, EintragsDatum, ref i64LfdNr, EintragText, Part.Value, 0, (double)Entry.Key);
                    else
                        KD.AddEntrie(VorgangID, EintragsDatum, ref i64LfdNr, EintragText, 0, Part.Value, (double)Entry.Key);
                }
            }
            
            return true;
        }

        #endregion
    }
}
