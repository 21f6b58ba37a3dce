/*
 * Part of the OKMaskSearch control that moves data in and out of its address fields. A saved
 * memento is split into a static part, which holds the five lookup and drop-down configurations,
 * and a user part, and the two are later merged back. The import methods copy the first row of a
 * DataTable into the main address, the extra fields or the delivery fields, matching each column
 * by its parsed name. The remaining members map property names to the inner text boxes for the
 * accessor interfaces, and obtain a temporary Kundennummer from a number group chosen by the
 * person type, retrying up to three times. Splitting changes the full state in place, and merging
 * writes into the user part it is given.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using IxvoTia.OfficeKit.Business;
using IxvoTia.OfficeKit.Memento;
using IxvoTia.Wo5.Tools;
using IxvoTia.Wo5.Constants;
using static IxvoTia.OfficeKit.Shared.DataColumnParser;
using IxvoTia.Wo5.GUITools.Controls;
using IxvoTia.OfficeKit.Plugin;
using IxvoTia.OfficeKit.ErrorHandling;
using IxvoTia.OfficeKit.DataBase.DataTableTyping;

namespace IxvoTia.Wo5.GUITools
{
    /// <summary>
    /// Provides a control for performing searchs on underlaying database content
    /// </summary>
    public sealed partial class OKMaskSearch : UserControl, ISupportInitialize, IGUIPropertyAccessProvider, IGUIEventAccessProvider, IGUIAccessorProvider, IMementoOwner
    {
        #region MementoHandling
        /// <summary>
        /// Moves each of the five config references that is set from FullState into a new State and
        /// nulls it in FullState, so FullState itself becomes the user part. It returns null when
        /// FullState is not a State or none of the five was set. Example: if only LookupPLZConfig
        /// is set, the result holds just that config and FullState is left with LookupPLZConfig
        /// null.
        /// </summary>
        public static Memento SeperateStaticFromUserState(Memento FullState)
        {
            if (FullState is State fs2)
            {
                var ns1 = new State();
                // Records whether anything was moved. Without it, a State with no configs would be
                // returned where callers get null.
                var some = false;
                if (fs2.LookupAnredeConfig != null)
                {
                    ns1.LookupAnredeConfig = fs2.LookupAnredeConfig;
                    some = true;
                    fs2.LookupAnredeConfig = null;
                }
                if (fs2.LookupLandConfig != null)
                {
                    ns1.LookupLandConfig = fs2.LookupLandConfig;
                    some = true;
                    fs2.LookupLandConfig = null;
                }
                if (fs2.LookupTitelConfig != null)
                {
                    ns1.LookupTitelConfig = fs2.LookupTitelConfig;
                    some = true;
                    fs2.LookupTitelConfig = null;
                }
                if (fs2.SearchPersonDropDownConfig != null)
                {
                    ns1.SearchPersonDropDownConfig = fs2.SearchPersonDropDownConfig;
                    some = true;
                    fs2.SearchPersonDropDownConfig = null;
                }
                if (fs2.LookupPLZConfig != null)
                {
                    ns1.LookupPLZConfig = fs2.LookupPLZConfig;
                    some = true;
                    fs2.LookupPLZConfig = null;
                }

                // Null tells the caller that there is no static part to store separately.
                if (some == false) return null;
                return ns1;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Undoes SeperateStaticFromUserState by filling each config that is null in UserPart from
        /// StaticPart. Configs already set in UserPart win. If UserPart is not a State, StaticPart
        /// is returned as is. If StaticPart is not a State, UserPart is returned, or null when that
        /// is not a State either.
        /// </summary>
        public static Memento MergeStaticWithUserState(Memento StaticPart, Memento UserPart)
        {
            if (StaticPart is State fs1)
            {
                if (UserPart is State fs2)
                {
                    // fs1 has empty UserProps
                    // fs2 has empty StaticProps

                    if (fs2.LookupAnredeConfig == null) fs2.LookupAnredeConfig = fs1.LookupAnredeConfig;
                    // Each config is merged on its own, so a user state holding only
                    // LookupLandConfig still receives the other four static configs.
                    if (fs2.LookupLandConfig == null) fs2.LookupLandConfig = fs1.LookupLandConfig;
                    if (fs2.LookupTitelConfig == null) fs2.LookupTitelConfig = fs1.LookupTitelConfig;
                    if (fs2.SearchPersonDropDownConfig == null) fs2.SearchPersonDropDownConfig = fs1.SearchPersonDropDownConfig;
                    if (fs2.LookupPLZConfig == null) fs2.LookupPLZConfig = fs1.LookupPLZConfig;

                    // Returns the same UserPart object it was given, now changed, not a new State.
                    return fs2;
                }
                else
                {
                    // so nur Squeleton als State vorhanden war :-)
                    return fs1;
                }
            }
            else
            {
                // keine Info von Statischem Widget vorhanden
                return UserPart as State;
            }
        }
        #endregion

        #region CopyRegion
        /// <summary>
        /// ImportUpdateLook is true only while the fields are copied. SetInfoAnschrift runs after
        /// the flag is cleared again, so it sees the imported address with the flag back at false.
        /// </summary>
        public void ImportFremdAdresse(DataTable dataTable)
        {
            this.ImportUpdateLook = true;
            this.CopyFremdAdresse(dataTable);
            this.ImportUpdateLook = false;
            this.SetInfoAnschrift();
        }

        /// <summary>
        /// Same flag handling as ImportFremdAdresse, but without refreshing InfoAnschrift, because
        /// only the three extra fields can change.
        /// </summary>
        public void ImportFremdZusaetze(DataTable dataTable)
        {
            this.ImportUpdateLook = true;
            this.CopyFremdZusaetze(dataTable);
            this.ImportUpdateLook = false;
        }

        /// <summary>
        /// Unlike the other two imports, this one leaves ImportUpdateLook untouched.
        /// </summary>
        public void ImportFremdLieferAdresse(DataTable dataTable)
        {
            this.CopyFremdLieferAdresse(dataTable);
        }

        /// <summary>
        /// Reads only the first row, and only the eleven delivery columns. Every other column, and
        /// any further row, is ignored. If two columns parse to the same name, the later one
        /// overwrites the earlier.
        /// </summary>
        private void CopyFremdLieferAdresse(DataTable dataTable)
        {
            if (dataTable != null && dataTable.Rows.Count > 0)
            {
                DataColumnParseResult dataColumnParser = null;

                var datarow = dataTable.Rows[0];

                foreach (DataColumn dc in dataTable.Columns)
                {
                    // A new parse result is made for each column. Only its DataColumnName is used,
                    // so all columns whose names parse to the same value reach the same case.
                    dataColumnParser = new DataColumnParseResult(dc.ColumnName);

                    switch (dataColumnParser.DataColumnName)
                    {
                        case "Anrede":
                            // The "as string" cast turns DBNull or any non-string value into null,
                            // so such a column clears the delivery field instead of keeping its
                            // old text.
                            this.LieferAnrede = datarow[dc] as string;
                            break;
                        case "Titel":
                            this.LieferTitel = datarow[dc] as string;
                            break;
                        case "Vorname":
                            this.LieferVorname = datarow[dc] as string;
                            break;
                        case "Nachname":
                            this.LieferNachname = datarow[dc] as string;
                            break;
                        case "Firma":
                            this.LieferFirma= datarow[dc] as string;
                            break;
                        case "Zusatz1":
                            this.LieferZusatz1 = datarow[dc] as string;
                            break;
                        case "Zusatz2":
                            this.LieferZusatz2 = datarow[dc] as string;
                            break;
                        case "Strasse":
                            this.LieferStrasse = datarow[dc] as string;
                            break;
                        case "PLZ":
                            this.LieferPLZ = datarow[dc] as string;
                            break;
                        case "Ort":
                            this.LieferOrt = datarow[dc] as string;
                            break;
                        case "Land":
                            this.LieferLand = datarow[dc] as string;
                            break;

                    }

                }
            }
            else if (this.viewMode == View.Info_LieferAnschrift || this.viewMode == View.LieferAnschrift
                     || this.viewMode == View.Info_Konto || this.viewMode == View.Info_Konto_Fremd || this.viewMode == View.Info_Konto_SEPA_Fremd)
            {
                // With a null or empty table, the main address is copied into the delivery fields
                // in the two delivery-address view modes and in the account views of the payments,
                // which take the payee's address from the delivery fields. In any other view
                // nothing changes.
                this.LieferAnrede = this.Anrede;
                // The copy is field by field and of the current values, so later edits to the main
                // address do not flow into the delivery fields on their own.
                this.LieferTitel = this.Titel;
                this.LieferVorname = this.Vorname;
                this.LieferNachname = this.Nachname;
                this.LieferFirma = this.Firma;
                this.LieferZusatz1 = this.Zusatz1;
                this.LieferZusatz2 = this.Zusatz2;
                this.LieferStrasse = this.Strasse;
                this.LieferPLZ = this.PLZ;
                this.LieferOrt = this.Ort;
                this.LieferLand = this.Land;
            }
        }


        /// <summary>
        /// Copies the first row into the main person fields while InsideSearchResult is forced to
        /// true. The finally block puts back the previous value even if a setter throws, so a
        /// nested call does not clear an outer caller's flag. With a null or empty table nothing
        /// changes, and the two Disable calls are skipped.
        /// </summary>
        private void CopyFremdAdresse(DataTable dataTable)
        {
            bool oldInSearch = this.InsideSearchResult;
            this.InsideSearchResult = true;

            try
            {
                if (dataTable != null && dataTable.Rows.Count > 0)
                {
                    DataColumnParseResult dataColumnParser = null;
                    var datarow = dataTable.Rows[0];

                    foreach (DataColumn dc in dataTable.Columns)
                    {
                        dataColumnParser = new DataColumnParseResult(dc.ColumnName);

                        switch (dataColumnParser.DataColumnName)
                        {
                            case "Person":
                                // Integer columns are taken only when the cell holds a boxed int.
                                // DBNull, or a value of another type such as a long, leaves
                                // PersonID as it was. String columns, by contrast, are overwritten
                                // with null.
                                if (!(datarow[dc] is int)) break;
                                this.PersonID = (int)datarow[dc];
                                break;

                            // Both column names fill the same property. If a table has both, the
                            // one that comes later in the column order wins.
                            case "PersonPreisGruppe":
                            case "Preisgruppe":
                                if (!(datarow[dc] is int)) break;
                                this.PersonPreisGruppe_FixedChoiceID = (int)datarow[dc];
                                break;

                            case "PersonTyp":
                                if (!(datarow[dc] is int)) break;
                                this.PersonTyp_FixedChoiceID = (int)datarow[dc];
                                break;

                            case "Anrede":
                                this.Anrede = datarow[dc] as string;
                                break;

                            case "Titel":
                                this.Titel = datarow[dc] as string;
                                break;

                            case "Vorname":
                                this.Vorname = datarow[dc] as string;
                                break;

                            case "Nachname":
                                this.Nachname = datarow[dc] as string;
                                break;

                            case "Firma":
                                this.Firma = datarow[dc] as string;
                                break;

                            case "Zusatz1":
                                this.Zusatz1 = datarow[dc] as string;
                                break;
                            case "Zusatz2":
                                this.Zusatz2 = datarow[dc] as string;
                                break;
                            case "Strasse":
                                this.Strasse = datarow[dc] as string;
                                break;
                            case "PLZ":
                                this.PLZ = datarow[dc] as string;
                                break;
                            case "Ort":
                                this.Ort = datarow[dc] as string;
                                break;
                            case "Land":
                                this.Land = datarow[dc] as string;
                                break;
                            case "Anrede in Korrespondenz":
                                this.AnredeInKorrespondenz = datarow[dc] as string;
                                break;
                            case "USTIdNr":
                                this.UStId = datarow[dc] as string;
                                break;
                            case "Kundennummer":
                                this.Kundennummer = datarow[dc] as string;
                                break;
                            case "Unsere Nummer dort":
                                this.UnsereNummerdort = datarow[dc] as string;
                                break;
                            case "Bemerkung":
                                this.Bemerkung = datarow[dc] as string;
                                break;

                            case "PersonBewertung":
                                if (!(datarow[dc] is int)) break;
                                this.PersonBewertung_FixedChoiceID = (int)datarow[dc];
                                break;

                            case "Suchnotiz":
                                this.SuchNotiz = datarow[dc] as string;
                                break;

                            case "Email":
                                this.EMail = datarow[dc] as string;
                                break;

                            case "Fax":
                                this.Fax = datarow[dc] as string;
                                break;
                        }
                    }

                    // Runs only after a row was actually copied. Null sender and arguments are
                    // passed because these handlers are called directly, not raised by a control.
                    this.DisableAsNewCalls(null, null);
                    this.DisableEditCalls(null, null);
                }
            }
            finally
            {
                // Restored in the finally block so the flag never stays true after an exception.
                this.InsideSearchResult = oldInSearch;
            }
        }

        /// <summary>
        /// Takes only the rating, the price group and "Unsere Nummer dort" from the first row. The
        /// price group is matched here only under the column name "Preisgruppe", so a column parsed
        /// as "PersonPreisGruppe" is ignored by this import.
        /// </summary>
        private void CopyFremdZusaetze(DataTable dataTable)
        {
            if (dataTable != null && dataTable.Rows.Count > 0)
            {
                DataColumnParseResult dataColumnParser = null;
                var datarow = dataTable.Rows[0];
                foreach (DataColumn dc in dataTable.Columns)
                {
                    dataColumnParser = new DataColumnParseResult(dc.ColumnName);

                    switch (dataColumnParser.DataColumnName)
                    {
                        case "PersonBewertung":
                            // Same int-only rule as in CopyFremdAdresse: a non-int cell leaves the
                            // current choice unchanged.
                            if (!(datarow[dc] is int)) break;
                            this.PersonBewertung_FixedChoiceID = (int)datarow[dc];
                            break;

                        case "Preisgruppe":
                            if (!(datarow[dc] is int)) break;
                            this.PersonPreisGruppe_FixedChoiceID = (int)datarow[dc];
                            break;

                        case "Unsere Nummer dort":
                            this.UnsereNummerdort = datarow[dc] as string;
                            break;
                    }
                }
            }
        }
        #endregion

        #region Eventhandling

        #region _EMail
        private void _EMail_TextChanged(object sender, EventArgs e)
        {
            if (!string.IsNullOrEmpty(this.EMail) && this.EMail.Length > 6)
            {
                if (GUIHelpers.IsEmailValid(this.EMail) == false)
                {
                    // A negative padding draws the error icon over the right edge of the text box
                    // instead of beside it.
                    this.ErrProvider.SetIconPadding(this._EMail, -20);
                    this.ErrProvider.SetError(this._EMail, "Bitte prüfen Sie die EMailadresse, da diese sehr wahrscheinlich noch nicht korrekt ist!");
                }
                else
                {
                    // Setting an empty error string removes the icon, so fixing the address clears
                    // the warning on the next keystroke.
                    this.ErrProvider.SetError(this._EMail, string.Empty);
                }
            }
            else
            {
                // Short or empty input clears any earlier warning, for example after the text is
                // deleted.
                this.ErrProvider.SetError(this._EMail, string.Empty);
            }
        }
        #endregion
        #endregion

        #region Interface IGUIPropertyAccessProvider and IGUIEventAccessProvider
        /// <summary>
        /// Both accessors return this control, so events and properties are looked up on the same
        /// object through its explicit interface indexers.
        /// </summary>
        IGUIEventAccessProvider IGUIAccessorProvider.Events => this;



        IGUIPropertyAccessProvider IGUIAccessorProvider.Properties => this;


        /// <summary>
        /// Maps a public property name to the inner control that holds its value, with "Text" as
        /// the property to read or write on that control. Keys come from nameof, so renaming a
        /// property changes the key it answers to. Any name without a case gets a GUIAccessParams
        /// exactly as its constructor leaves it.
        /// </summary>
        GUIAccessParams IGUIPropertyAccessProvider.this[string PropertyName]
        {
            get
            {
                var res = new GUIAccessParams();

                switch (PropertyName)
                {
                    case nameof(this.Anrede):
                        res.InternalAccessName = "Text";
                        res.InternalOwner = this._Anrede;
                        break;

                    case nameof(this.Titel):
                        res.InternalAccessName = "Text";
                        res.InternalOwner = this._Titel;
                        break;

                    case nameof(this.Vorname):
                        res.InternalAccessName = "Text";
                        res.InternalOwner = this._Vorname;
                        break;

                    case nameof(this.Nachname):
                        res.InternalAccessName = "Text";
                        res.InternalOwner = this._Nachname;
                        break;

                    case nameof(this.Firma):
                        res.InternalAccessName = "Text";
                        res.InternalOwner = this._Firma;
                        break;

                    case nameof(this.Zusatz1):
                        res.InternalAccessName = "Text";
                        res.InternalOwner = this._Zusatz1;
                        break;

                    case nameof(this.Zusatz2):
                        res.InternalAccessName = "Text";
                        res.InternalOwner = this._Zusatz2;
                        break;

                    case nameof(this.Strasse):
                        res.InternalAccessName = "Text";
                        res.InternalOwner = this._Strasse;
                        break;

                    case nameof(this.PLZ):
                        res.InternalAccessName = "Text";
                        res.InternalOwner = this._PLZ;
                        break;

                    case nameof(this.Ort):
                        res.InternalAccessName = "Text";
                        res.InternalOwner = this._Ort;
                        break;

                    case nameof(this.Land):
                        res.InternalAccessName = "Text";
                        res.InternalOwner = this._Land;
                        break;

                    case nameof(this.Bank):
                        res.InternalAccessName = "Text";
                        res.InternalOwner = this._Bank;
                        break;

                    case nameof(this.Beschreibung):
                        res.InternalAccessName = "Text";
                        res.InternalOwner = this._Beschreibung;
                        break;

                    case nameof(this.Inhaber):
                        res.InternalAccessName = "Text";
                        res.InternalOwner = this._Inhaber;
                        break;

                    case nameof(this.BLZ):
                        res.InternalAccessName = "Text";
                        res.InternalOwner = this._BLZ;
                        break;

                    case nameof(this.Kontonummer):
                        res.InternalAccessName = "Text";
                        res.InternalOwner = this._Kontonummer;
                        break;

                    case nameof(this.IBAN):
                        res.InternalAccessName = "Text";
                        res.InternalOwner = this._IBAN;
                        break;

                    case nameof(this.BIC):
                        res.InternalAccessName = "Text";
                        res.InternalOwner = this._BIC;
                        break;

                    case nameof(this.MandatsrefNr):
                        res.InternalAccessName = "Text";
                        res.InternalOwner = this._MandatsrefNr;
                        break;

                    case nameof(this.Kundennummer):
                        res.InternalAccessName = "Text";
                        res.InternalOwner = this._Kundennummer;
                        break;

                    case nameof(this.EMail):
                        res.InternalAccessName = "Text";
                        res.InternalOwner = this._EMail;
                        break;

                    case nameof(this.Fax):
                        res.InternalAccessName = "Text";
                        res.InternalOwner = this._Fax;
                        break;

                    case nameof(this.UStId):
                        res.InternalAccessName = "Text";
                        res.InternalOwner = this._UStId;
                        break;

                    case nameof(this.InfoAnschrift):
                        res.InternalAccessName = "Text";
                        res.InternalOwner = this._InfoAnschrift;
                        break;

                    case nameof(this.LieferAnrede):
                        res.InternalAccessName = "Text";
                        res.InternalOwner = this._LieferAnrede;
                        break;

                    case nameof(this.LieferTitel):
                        res.InternalAccessName = "Text";
                        res.InternalOwner = this._LieferTitel;
                        break;

                    case nameof(this.LieferVorname):
                        res.InternalAccessName = "Text";
                        res.InternalOwner = this._LieferVorname;
                        break;

                    case nameof(this.LieferNachname):
                        res.InternalAccessName = "Text";
                        res.InternalOwner = this._LieferNachname;
                        break;

                    case nameof(this.LieferFirma):
                        res.InternalAccessName = "Text";
                        res.InternalOwner = this._LieferFirma;
                        break;

                    case nameof(this.LieferZusatz1):
                        res.InternalAccessName = "Text";
                        res.InternalOwner = this._LieferZusatz1;
                        break;

                    case nameof(this.LieferZusatz2):
                        res.InternalAccessName = "Text";
                        res.InternalOwner = this._LieferZusatz2;
                        break;

                    case nameof(this.LieferStrasse):
                        res.InternalAccessName = "Text";
                        res.InternalOwner = this._LieferStrasse;
                        break;

                    case nameof(this.LieferPLZ):
                        res.InternalAccessName = "Text";
                        res.InternalOwner = this._LieferPLZ;
                        break;

                    case nameof(this.LieferOrt):
                        res.InternalAccessName = "Text";
                        res.InternalOwner = this._LieferOrt;
                        break;

                    case nameof(this.LieferLand):
                        res.InternalAccessName = "Text";
                        res.InternalOwner = this._LieferLand;
                        break;
                }

                return res;
            }
        }

        /// <summary>
        /// No events are mapped: every name, known or not, gets a freshly constructed
        /// GUIAccessParams.
        /// </summary>
        GUIAccessParams IGUIEventAccessProvider.this[string EventName]
        {
            get
            {
                return new GUIAccessParams();
            }
        }
        #endregion

        #region Functions

        /// <summary>
        /// Clears the edited flag that IsEditedKundennummer reports. The generated number is also
        /// stored through this call, so a number set by the code is not reported as edited.
        /// </summary>
        public void CheckCreateKundennummerOnSave() => this._IsEditedKundennummer = false;

        /// <summary>
        /// Tries up to three times to draw a number from the group that
        /// CreateKundenNummerNumberGroup picks, and writes it into Kundennummer. An
        /// InvalidOperationException is shown and ends the attempts. A DataException whose message
        /// starts with "Nummernkreis" asks the user to open the settings, retry or cancel. Any
        /// other DataException is passed on to the caller. After three failed attempts the method
        /// returns without a number.
        /// </summary>
        public void CreateTempKundennummer(TypedTableTypedKey<TPerson, int> EigenID)
        {
            // Called from a pool thread (PersonDiskret), its boxes and the settings window lay out text there while
            // the window's thread does: libgdiplus' font map is one for all threads and unlocked. They run on the
            // control's thread.
            if (this.InvokeRequired)
            {
                // Invoke is synchronous, so a caller on a pool thread waits until the whole retry
                // loop, including any message boxes, has finished on the control's thread.
                this.Invoke(new Action<TypedTableTypedKey<TPerson, int>>(this.CreateTempKundennummer), EigenID);
                return;
            }
            // The counter is also shown to the user in the dialog caption as (i + 1)/3.
            for (int i = 0; i < 3; i++) // Number of Tries
            {
                // Checked at the start of each attempt, because the 500 ms pauses and the settings
                // window can outlast the control.
                if (this.IsDisposed || this.Disposing)
                {
                    return;
                }

                try
                {
                    try
                    {
                        // The using block disposes ng when it is left, including through the break
                        // statements and when an exception is thrown.
                        using (var ng = this.CreateKundenNummerNumberGroup(EigenID))
                        {
                            if (this.Disposing || this.IsDisposed)
                            {
                                // Leaves the loop without using the number. ng is still disposed
                                // by the using block, with UndoOnDispose at whatever value it had
                                // before.
                                break;
                            }
                            // Set before the number is handed out, so it is already in effect when
                            // the using block disposes ng.
                            ng.UndoOnDispose = true;
                            // Checks for disposal again, because when posted with BeginInvoke the
                            // delegate runs later and the control may be gone by then.
                            Action<string> setNumberProxy = delegate (string s)
                            {
                                if (this.Disposing || this.IsDisposed)
                                {
                                    return;
                                }
                                this.Kundennummer = s;
                                this.CheckCreateKundennummerOnSave();
                            };
                            // ng.Number is read when the call is made, so the value passed is
                            // taken before the using block disposes ng, even when the delegate
                            // itself runs later.
                            if (this.InvokeRequired)
                                this.BeginInvoke(setNumberProxy, ng.Number);
                            else
                                setNumberProxy(ng.Number);

                            break;
                        }
                    }
                    catch (InvalidOperationException ex)
                    {
                        // Shows the text thrown by CreateKundenNummerNumberGroup for person types
                        // without a number group. A retry would fail the same way, so the loop
                        // ends.
                        MessageBox.Show(ex.Message, "Person Nummernkreis", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        break;
                    }
                    catch (DataException dex)
                    {
                        // Only number-range errors are handled here. Other DataExceptions leave
                        // the method, since the outer catch takes only AbortException.
                        if (!dex.Message.StartsWith("Nummernkreis"))
                        {
                            throw;
                        }
                        else
                        {
                            // Substring(13) removes the 12-character "Nummernkreis" prefix and the
                            // one character after it. The three option lines explain what Yes, No
                            // and Cancel do.
                            var question = new StringBuilder(dex.Message.Substring(13)).AppendLine().AppendLine().AppendLine("[Ja] Einstellungen jetzt öffnen").AppendLine("[Nein] Nochmal probieren").AppendLine("[Abbrechen] Vorgang abbrechen");
                            switch (MessageBox.Show(question.ToString(), $"Nummer erzeugen ({i + 1}/3)", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Information))
                            {
                                case DialogResult.Cancel:
                                    // Caught by the outer catch below, which ends the loop. ng has
                                    // already been disposed by then because the exception left its
                                    // using block.
                                    throw new ErrorHandler.AbortException();
                                case DialogResult.Yes:
                                    // Opens the number settings through a plugin session for this
                                    // person key. typedKey is a local copy, so if the call
                                    // reassigns it, the next attempt still uses EigenID.
                                    using (var pcs = PluginCallSession<int>.CreateSession("KIT.Settings.Person_Kundennummern", typeof(TPerson).FullName, EigenID.TypedKey))
                                    {
                                        var typedKey = EigenID.TypedKey;
                                        pcs.Call(ref typedKey);
                                    }
                                    // The pause runs on the control's thread, so the window stays
                                    // unresponsive for 500 ms before the next attempt.
                                    Thread.Sleep(500);
                                    break;
                                case DialogResult.No:
                                default:
                                    // No, and any other dialog result, simply starts the next
                                    // attempt after the pause.
                                    Thread.Sleep(500);
                                    break;
                            }
                        }
                    }
                }
                catch (ErrorHandler.AbortException)
                {
                    break;
                }
            }
        }

        public bool IsEditedKundennummer() => this._IsEditedKundennummer;

        /// <summary>
        /// Maps the person type to its fixed number range: Vertreter and Person_wo_Abrechnung share
        /// one, Kunde and Firma_oder_Abteilung share one, Lieferant and Firma_angelegt_per_EBL
        /// share one. All other types throw InvalidOperationException.
        /// </summary>
        public IxvoTia.Wo5.Tools.NumberGroupBase CreateKundenNummerNumberGroup(TypedTableTypedKey<TPerson, int> EigenID)
        {
            // PersonTyp_FixedChoiceID is cast to the enum as it stands. Example: an id that maps
            // to Firma_oder_Abteilung draws from the Kunde group.
            switch ((TPersonTyp_FixedChoice.ID)this.PersonTyp_FixedChoiceID)
            {
                case TPersonTyp_FixedChoice.ID.Vertreter:
                case TPersonTyp_FixedChoice.ID.Person_wo_Abrechnung:
                    return NumberGroupBase.CreateNumberGroupBase(NumberGroupBase.NumberGroupIdentifer.Vertreter, EigenID, null, null);

                case TPersonTyp_FixedChoice.ID.Kunde:
                case TPersonTyp_FixedChoice.ID.Firma_oder_Abteilung:
                    return NumberGroupBase.CreateNumberGroupBase(NumberGroupBase.NumberGroupIdentifer.Kunde, EigenID, null, null);

                case TPersonTyp_FixedChoice.ID.Lieferant:
                case TPersonTyp_FixedChoice.ID.Firma_angelegt_per_EBL:
                    return NumberGroupBase.CreateNumberGroupBase(NumberGroupBase.NumberGroupIdentifer.Lieferant, EigenID, null, null);
                case TPersonTyp_FixedChoice.ID.Systemrelevant_Vollzugriff:
                default:
                    // The message shows the enum name, or the bare number if the id has no named
                    // member. CreateTempKundennummer catches this exception and shows the message.
                    throw new InvalidOperationException($"Keine Nummerngruppe möglich für {(TPersonTyp_FixedChoice.ID)this.PersonTyp_FixedChoiceID}-Personendaten!");
            }
        }

        /// <summary>
        /// When left null, Settings falls back to the global settings from SettingsManager.
        /// </summary>
        [Category("KIT.Behavior")]
        [DefaultValue(null)]
        [Description("If set, the PersistedSettings are used for Formatting")]
        public OKPersistedGlobalSettings PersistedSettings
        {
            get => this._PersistedSettings;
            set => this._PersistedSettings = value;
        }

        /// <summary>
        /// Read on each use, so setting PersistedSettings later changes which settings the next
        /// lookup uses.
        /// </summary>
        private SettingsManager.SettingsDictionaryContainer Settings => this._PersistedSettings != null ? this._PersistedSettings.Settings : SettingsManager.GetSettings();

        #endregion
        #region Designer-Eventhandling

        /// <summary>
        /// The arguments start with Handled set to true, so a subscriber that leaves them alone
        /// suppresses the built-in number creation. The built-in path runs only if nobody
        /// subscribed, or if a subscriber sets Handled to false.
        /// </summary>
        private void BtnSpecCreateKundeNr_Click(object sender, EventArgs e)
        {
            var hea = new HandledEventArgs(true);
            if (this._RequestedKundenNummerCreation != null)
            {
                this._RequestedKundenNummerCreation.Invoke(this, hea);
                if (hea.Handled) return;
            }

            // The setting is unboxed straight to int, so it must hold a boxed int or this cast
            // throws.
            this.CreateTempKundennummer(new TypedTableTypedKey<TPerson, int>((int)this.Settings[SettingsManager.GlobalSetting.KIT_Settings_Person_Kundennummern]));
        }

        /// <summary>
        /// Forwards add and remove to the delegate field that BtnSpecCreateKundeNr_Click invokes.
        /// </summary>
        public event HandledEventHandler RequestedKundenNummerCreation
        {
            add => this._RequestedKundenNummerCreation += value;
            remove => this._RequestedKundenNummerCreation -= value;
        }

        /// <summary>
        /// Returns the box's previous Enabled state, so a caller can tell whether it was already
        /// locked and act on that when unlocking.
        /// </summary>
        public bool KundennummerLock()
        {
            var oldValue = this._Kundennummer.Enabled;
            this._Kundennummer.Enabled = false;
            this._Kundennummer.Cursor = Cursors.WaitCursor;

            return oldValue;
        }

        public bool KundennummerUnlock()
        {
            // Always enables the box and resets the cursor, whatever KundennummerLock returned.
            // The previous state is returned for the caller to use.
            var oldValue = this._Kundennummer.Enabled;
            this._Kundennummer.Enabled = true;
            this._Kundennummer.Cursor = Cursors.Default;

            return oldValue;
        }
        #endregion

        /// <summary>
        /// Disposes the designer's component container only on an explicit dispose, then the base
        /// control. After that, IsDisposed is true, which the checks in CreateTempKundennummer rely
        /// on.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
