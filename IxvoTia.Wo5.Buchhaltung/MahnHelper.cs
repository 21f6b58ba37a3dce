/*
 * Builds dunning records for one Vorgang and fills extraPrintSettings with the values a dunning
 * printout needs. The constructor resolves the Vorgang, dunning and dunning-detail tables and
 * their columns once. PrepareNew adds a new dunning row, derives its due date from the detail
 * row's Frist and Frist type, and adds the surcharge to the invoice amount, asking the user to
 * confirm doubtful dates or amounts. Prepare4Existing reloads the stored values of an earlier
 * dunning for a copy print. PersistPersonEigenToNew then stamps the persisted own-person ID onto
 * every added dunning row, and all user interaction goes through the MahnMessageCall callback.
 */
namespace IxvoTia.Wo5.Buchhaltung
{
    using IxvoTia.OfficeKit.DataBase.DataTableTyping;
    using IxvoTia.OfficeKit.Plugin;
    using IxvoTia.OfficeKit.Plugin.HandlingInterfaces;
    using static IxvoTia.OfficeKit.Plugin.SettingsManager;
    using IxvoTia.OfficeKit.Printing;
    using IxvoTia.OfficeKit.Shared;
    using static IxvoTia.OfficeKit.Shared.DataColumnParser;
    using IxvoTia.Wo5.GUITools;
    using IxvoTia.Wo5.Vorgang;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;
    using static IxvoTia.OfficeKit.Plugin.HandlingInterfaces.KitDialogResult;
    using static IxvoTia.OfficeKit.Plugin.SettingsManager.SettingsDictionaryContainer;
    using static IxvoTia.Wo5.Vorgang.VorgangPersistanceHelper;

    /// <summary>
    /// Assists in 
    /// - printing  
    /// - initialize a new DB Mahnvorgang Entry 
    /// 
    /// </summary>
    internal class MahnHelper
    {
        #region Constants
        /// <summary>
        /// These keys name entries in extraPrintSettings, and several are also column names: Frist,
        /// Aufschlag, TextOben and TextUnten in the detail table, Frist in the Vorgang table, and
        /// Aufschlag in the dunning mapping. Renaming one therefore changes both a print key and a
        /// column lookup.
        /// </summary>
        public const string PSKey_Faelligkeit = "Faelligkeit";
        public const string PSKey_Frist = "Frist";
        public const string PSKey_Aufschlag = "Aufschlag";
        public const string PSKey_Zahlbetrag = "Zahlbetrag";
        public const string PSKey_Gezahltbetrag = "BereitsGezahlt";
        public const string PSKey_ZahlbetragRechnung = "ZahlbetragRechnung";
        public const string PSKey_MahnungsDatum = "MahnungsDatum";
        public const string PSKey_TextOben = "TextOben";
        public const string PSKey_TextUnten = "TextUnten";
        #endregion

        /// <summary>
        /// Callback for every user message: IsError is true for error notices and false for
        /// warnings, where only an OK result lets the operation continue.
        /// </summary>
        public delegate KitDialogResult MahnMessageCall(string Message, string Header, bool IsError);

        #region Members
        /// <summary>
        /// May be null; ShowMessage then answers errors with Cancel and warnings with OK without
        /// showing anything.
        /// </summary>
        private MahnMessageCall showMessage;
        #endregion

        /// <summary>
        /// Maps a dunning stage to the detail choice ID and the stage ID written to the new row;
        /// the stage ID is the input stage itself.
        /// </summary>
        public static void GetNeededMahnungAktionDetails(TVorgangMahnungStufe_FixedChoice.ID wantedMahnstufe, out int VorgangMahnungDetail_FixedChoiceID, out int VorgangMahnungStufe_FixedChoiceID)
        {
            switch (wantedMahnstufe)
            {
                case TVorgangMahnungStufe_FixedChoice.ID.ErsteMahnung:
                    VorgangMahnungDetail_FixedChoiceID = (int)TVorgangMahnungDetail_FixedChoice.ID.MahnungErste;
                    VorgangMahnungStufe_FixedChoiceID = (int)TVorgangMahnungStufe_FixedChoice.ID.ErsteMahnung;
                    break;

                case TVorgangMahnungStufe_FixedChoice.ID.ZweiteMahnung:
                    VorgangMahnungDetail_FixedChoiceID = (int)TVorgangMahnungDetail_FixedChoice.ID.MahnungZweite;
                    VorgangMahnungStufe_FixedChoiceID = (int)TVorgangMahnungStufe_FixedChoice.ID.ZweiteMahnung;
                    break;

                case TVorgangMahnungStufe_FixedChoice.ID.DritteMahnung:
                    VorgangMahnungDetail_FixedChoiceID = (int)TVorgangMahnungDetail_FixedChoice.ID.MahnungDritte;
                    VorgangMahnungStufe_FixedChoiceID = (int)TVorgangMahnungStufe_FixedChoice.ID.DritteMahnung;
                    break;

                case TVorgangMahnungStufe_FixedChoice.ID.Zahlungserinnerung:
                    VorgangMahnungDetail_FixedChoiceID = (int)TVorgangMahnungDetail_FixedChoice.ID.Erinnerung;
                    VorgangMahnungStufe_FixedChoiceID = (int)TVorgangMahnungStufe_FixedChoice.ID.Zahlungserinnerung;
                    break;

                // Any stage not listed above yields the first-dunning pair for both IDs instead of
                // an error.
                default:
                    VorgangMahnungDetail_FixedChoiceID = (int)TVorgangMahnungDetail_FixedChoice.ID.MahnungErste;
                    VorgangMahnungStufe_FixedChoiceID = (int)TVorgangMahnungStufe_FixedChoice.ID.ErsteMahnung;
                    break;
            }
        }


        /// <summary>
        /// Mandatory for printing 
        /// </summary>
        public Dictionary<string, object> extraPrintSettings = new Dictionary<string, object>();

        /// <summary>
        /// Resolves tables and columns once so the later methods can index rows by DataColumn.
        /// MahnSet must hold the dunning table under its typed name and the Vorgang table at index
        /// 0. The detail table comes from the DataSet behind BS_MainOffenePosten, which may be a
        /// different DataSet.
        /// </summary>
        public MahnHelper(System.Data.DataSet MahnSet,
                            OKBindingSource BS_MainOffenePosten,
                          MahnHelper.MahnMessageCall showMessage)
        {
            this.MahnSet = MahnSet;

            #region Callbacks
            this.showMessage = showMessage;
            #endregion

            this.tVorgangMahnung = MahnSet.Tables[new TVorgangMahnung().Name];
            // The first table of MahnSet is taken as the Vorgang table; MainRow later reads only
            // its first row.
            this.tVorgang = MahnSet.Tables[0];
            this.tVorgangMahnungDetail = BS_MainOffenePosten.GetAttachedDataTable().DataSet.Tables[new TVorgangMahnungDetail_FixedChoice().Name]; 
            // Read Columns one time in localized constructor
            DataColumnParser.ColumnMappingDictionary tMahnUngColumnDictionary = DataColumnParser.GetMappingDictionary(this.tVorgangMahnung);
            // Dunning columns are looked up by these keys through the mapping dictionary, while
            // the detail and Vorgang columns below are found by name through FindColumn.
            this.Col_VorgangID = tMahnUngColumnDictionary["Vorgang"];
            this.Col_Datum = tMahnUngColumnDictionary["Datum"];
            this.Col_VorgangMahnungDetail_FixedChoiceID = tMahnUngColumnDictionary["VorgangMahnungDetail"];
            this.Col_VorgangMahnungStufe_FixedChoiceID = tMahnUngColumnDictionary["VorgangMahnungStufe"];
            this.Col_Faelligkeit = tMahnUngColumnDictionary["Fällig"];
            this.Col_MahnungBetragZahlung = tMahnUngColumnDictionary["Betrag Zahlung"];
            this.Col_BetragGezahltPersist = tMahnUngColumnDictionary["Betrag gezahlt"];
            this.Col_PersonEigenHistID = tMahnUngColumnDictionary["PersonEigenHistorie"];
            this.Col_Aufschlag = tMahnUngColumnDictionary[PSKey_Aufschlag];

            // Frist and Frist type are read per detail row in GetFaelligkeitUndFrist.
            this.Col_Frist = DataColumnParser.FindColumn(PSKey_Frist, this.tVorgangMahnungDetail);
            this.Col_FristTyp = DataColumnParser.FindColumn("VorgangMahnungVorgehen", this.tVorgangMahnungDetail);

            // These invoice columns feed GetRechnungsOffset (date, zahlbar bis, Frist) and the
            // amount fields of both prepare methods.
            this.Col_RechnungDatum = DataColumnParser.FindColumn("Datum", this.tVorgang);
            this.Col_RechnungFaelligkeit = DataColumnParser.FindColumn("zahlbar bis", this.tVorgang);
            this.Col_RechungFrist = DataColumnParser.FindColumn(PSKey_Frist, this.tVorgang);
            this.Col_BetragZahlung = DataColumnParser.FindColumn("BetragZahlung", this.tVorgang);
            this.Col_BetragGezahlt = DataColumnParser.FindColumn("BetragGezahlt", this.tVorgang);
            this.Col_PersonEigenID = DataColumnParser.FindColumn("Person(Eigen)", this.tVorgang);


        }


        /// <summary>
        /// Prepares DataSet for a new Database Entry and populates mandatory Print Settings (extraPrintSettings)
        /// Usually Database side will find corresponding VorgangMahnungsVorlage on insert/udate
        /// </summary>
        /// <returns>   false --> aborted </returns>
        public bool PrepareNew(int Current_VorgangID,
                                TVorgangMahnungStufe_FixedChoice.ID wantedMahnstufe)
        {
            int VorgangMahnungDetail_FixedChoiceID;
            int VorgangMahnungStufe_FixedChoiceID;
            // The detail ID selects the settings row for Frist, surcharge and texts; the stage ID
            // is only stored in the new row.
            GetNeededMahnungAktionDetails(wantedMahnstufe, 
                                          out VorgangMahnungDetail_FixedChoiceID, 
                                          out VorgangMahnungStufe_FixedChoiceID);
            // The row is added to tVorgangMahnung here, before any check runs, so a later false
            // return leaves this added row in the table.
            DataRow MahnRow = this.GetNewMahnRow(Current_VorgangID, VorgangMahnungDetail_FixedChoiceID, VorgangMahnungStufe_FixedChoiceID);

            DateTime Faelligkeit;
            DateTime Offset;
            int MahnFrist;
            TVorgangMahnungVorgehen_FixedChoice.ID ApplyFristType;
            // The detail row returned here is also needed for the amount step, since it supplies
            // Aufschlag and both texts.
            DataRow Details = this.GetFaelligkeitUndFrist(VorgangMahnungDetail_FixedChoiceID,
                                                           out Faelligkeit,
                                                           out MahnFrist,
                                                           out ApplyFristType,
                                                           out Offset);
            // Details is the result of Rows.Find on the detail table, so null means no detail row
            // for the mapped ID, or one without a Frist.
            if (Details == null)
            {
                // Shown as an error; without a callback it is answered with Cancel, and the method
                // aborts either way.
                this.ShowMessage("Es konnten keinen Mahnungs-Einstellungen (Texte, Frist, Aufschlag) bestimmt werden!", "Mahnwesen: Datenstruktur Fehler", true);
                return false;
            }
            // A due date that has already passed or is less than a week away needs the user's OK;
            // declining aborts.
            if (!this.CheckPlausibility(Faelligkeit, MahnFrist, ApplyFristType, Offset))
            {
                return false;
            }
            // Print settings are filled with Add, so the dictionary must not yet hold these keys.
            // Dictionary.Add throws ArgumentException on a duplicate, so a second PrepareNew on
            // the same instance throws.
            MahnRow[this.Col_Faelligkeit] = Faelligkeit;
            this.extraPrintSettings.Add(PSKey_Faelligkeit, Faelligkeit);
            this.extraPrintSettings.Add(PSKey_Frist, MahnFrist);


            decimal RechnungZahlbetrag;
            decimal Aufschlag;
            decimal MahnungZahlbetrag;
            // Row is MainRow, the Vorgang's first row; its paid and payable amounts go into the
            // print settings below.
            DataRow Row = this.GetZahlbetragUndAufschlag(Details, 
                                                         out RechnungZahlbetrag, 
                                                         out Aufschlag, 
                                                         out MahnungZahlbetrag);
            // Worked case: Aufschlag 5 and invoice amount 0 give Zahlbetrag 5, which is not above
            // the surcharge, so the user must confirm. Aufschlag 0 skips every amount check.
            if (!this.CheckPlausibility(Aufschlag, MahnungZahlbetrag, RechnungZahlbetrag))
            {
                return false;
            }

            MahnRow[this.Col_MahnungBetragZahlung] = MahnungZahlbetrag;
            // The payable amount already includes the surcharge, which is printed separately as
            // well.
            this.extraPrintSettings.Add(PSKey_Zahlbetrag, MahnungZahlbetrag);
            MahnRow[this.Col_Aufschlag] = Aufschlag;
            this.extraPrintSettings.Add(PSKey_Aufschlag, Aufschlag);
            this.extraPrintSettings.Add(PSKey_TextOben, Details[PSKey_TextOben].ToString());
            this.extraPrintSettings.Add(PSKey_TextUnten, Details[PSKey_TextUnten].ToString());

            // The paid amount is copied into the dunning row so that Prepare4Existing can print
            // the same figure later; the print value goes through GetNullable for decimal.
            object tmpBetragGesazahlt = Row[this.Col_BetragGezahlt];
            // Persist 
            MahnRow[this.Col_BetragGezahltPersist] = tmpBetragGesazahlt;
            // Print (Mandatory extraFields)
            this.extraPrintSettings[PSKey_Gezahltbetrag] = StaticHelper.GetNullable(typeof(decimal), tmpBetragGesazahlt);

            // From here on the indexer is used, which overwrites an existing key instead of
            // throwing.
            this.extraPrintSettings[PSKey_ZahlbetragRechnung] = Row[this.Col_BetragZahlung];
            // The dunning date is the value of today that GetNewMahnRow wrote into the new row.
            this.extraPrintSettings[PSKey_MahnungsDatum] = MahnRow[this.Col_Datum];

            return true;
        }

        /// <summary>
        /// For newly add commands, the PersonEigenHist Entries must be updated after Processing of Offene Posten 
        /// that contains code responsible for Persistance of AnyXChange_PersonEigen
        /// </summary>
        /// <returns>           persisted person ID </returns>
        public int? PersistPersonEigenToNew()
        {
            // The Vorgang's own-person ID must be an int; PrintJobPersonEigenFremdHandling turns
            // it into the persisted ID.
            int tmpPSEigen = (int)this.MainRow[this.Col_PersonEigenID];
            int? PersistedPersonID = PrintJobPersonEigenFremdHandling.GetPersistedPersonIDForCurrent(tmpPSEigen);
            if (!PersistedPersonID.HasValue)
            {
                this.ShowMessage("Eigene Daten konnten nicht persistiert werden!", "Mahnvorgang: Persistierung", true);
                return null;
            }
            // Select with DataViewRowState.Added returns every row added and not yet accepted,
            // including the row from PrepareNew. This must run before the table's changes are
            // accepted, because after that these rows are no longer in the Added state.
            foreach (DataRow NewEntry in this.tVorgangMahnung.Select(null, null, DataViewRowState.Added))
            {
                NewEntry[this.Col_PersonEigenHistID] = PersistedPersonID.Value;
            }
            return PersistedPersonID.Value;
        }

        /// <summary>
        /// Prepares DataSet for a new Database Entry and populates mandatory Print Settings (extraPrintSettings) and optional PersonEigenHistID reference
        /// Usually Database side will find corresponding VorgangMahnungsVorlage on insert/udate
        /// </summary>
        /// <returns>   false --> aborted </returns>
        public bool Prepare4Existing(int Current_VorgangID,
                                     int Current_MahnID,
                                     out int? PersonEigenHistID)
        {
            // Set first so that every false return leaves the out parameter null.
            PersonEigenHistID = null;
            // The filter compares the first primary-key column, whose name EnsurePrimaryKey
            // supplies, with Current_MahnID.
            DataRow[] tmpRowMahn = this.tVorgangMahnung.Select($"[{DbManager.EnsurePrimaryKey(this.tVorgangMahnung)[0].ColumnName}]={Current_MahnID}");
            if (tmpRowMahn == null || tmpRowMahn.Length == 0)
            {
                this.ShowMessage("Kein Mahnvorgang ausgewählt!", "Mahnwesen: Kopie-Druck", true);
                return false;
            }

            DataRow MahnungsRow = tmpRowMahn[0];
            // As in PrepareNew, the invoice amount comes from the Vorgang's first row.
            DataRow VorgangRow = this.tVorgang.Rows[0];
            int VorgangMahnungDetail_FixedChoiceID = (int)MahnungsRow[this.Col_VorgangMahnungDetail_FixedChoiceID];
            int VorgangMahnungStufe_FixedChoiceID = (int)MahnungsRow[this.Col_VorgangMahnungStufe_FixedChoiceID];
            // Rows.Find needs a primary key on the detail table; it looks up the detail ID stored
            // in the dunning row.
            DataRow Details = this.tVorgangMahnungDetail.Rows.Find(VorgangMahnungDetail_FixedChoiceID);
            if (Details == null)
            {
                this.ShowMessage("Mahneinstellungen für den gewählten Mahnvorgang konnten nicht gefunden werden!", "Mahnwesen: Kopie-Druck", true);
                return false;
            }
            // Rows without an int history reference are refused, so a copy print always has a
            // stored own-person reference.
            if (!(MahnungsRow[this.Col_PersonEigenHistID] is int))
            {
                this.ShowMessage("Kopien von Mahnvorgängen aus Vorgängerversionen dieser Software können nicht erstellt werden, da notwendige Informationen fehlen!", "Mahnwesen: Kopie-Druck", true);
                return false;

            }
            // (1) Mandatory extraFields
            this.extraPrintSettings[PSKey_Aufschlag] = MahnungsRow[this.Col_Aufschlag];
            // Amounts and dates are taken from the stored dunning row, not recomputed. Frist and
            // both texts come from the current detail row, so a changed detail setting shows up in
            // the copy.
            this.extraPrintSettings[PSKey_Zahlbetrag] = MahnungsRow[this.Col_MahnungBetragZahlung];
            this.extraPrintSettings[PSKey_Faelligkeit] = MahnungsRow[this.Col_Faelligkeit];
            this.extraPrintSettings[PSKey_Frist] = Details[this.Col_Frist];
            this.extraPrintSettings[PSKey_ZahlbetragRechnung] = VorgangRow[this.Col_BetragZahlung];
            // This is the paid amount persisted when the dunning was created, not the Vorgang's
            // current value.
            this.extraPrintSettings[PSKey_Gezahltbetrag] = StaticHelper.GetNullable(typeof(decimal), MahnungsRow[this.Col_BetragGezahltPersist]);
            this.extraPrintSettings[PSKey_MahnungsDatum] = MahnungsRow[this.Col_Datum];
            this.extraPrintSettings[PSKey_TextOben] = Details[PSKey_TextOben];
            this.extraPrintSettings[PSKey_TextUnten] = Details[PSKey_TextUnten];

            // (2) return optional PersonEigenHistID
            object OptionalPersonEigenHistID = MahnungsRow[this.Col_PersonEigenHistID];
            // Hands the stored history reference back to the caller; DBNull maps to null.
            PersonEigenHistID = OptionalPersonEigenHistID is DBNull ? null : (int?)OptionalPersonEigenHistID;

            return true;
        }

        #region verify parameters 
        /// <summary>
        /// Amount check used by PrepareNew. Only a positive surcharge with a payable amount at or
        /// below it, or a negative surcharge, raises a warning, and each warning continues only on
        /// OK. Example: surcharge 5 and invoice amount minus 10 give minus 5, which triggers the
        /// negative-amount warning.
        /// </summary>
        private bool CheckPlausibility(decimal Aufschlag, decimal MahnungZahlBetrag, decimal RechnungZahlBetrag)
        {
            bool Result = true;
            if (Aufschlag > 0)
            {
                // Because MahnungZahlBetrag is the invoice amount plus the surcharge, this holds
                // exactly when the invoice amount is zero or less.
                if (MahnungZahlBetrag <= Aufschlag)
                {
                    if (MahnungZahlBetrag < 0)
                    {
                        Result = this.ShowMessage($"Achtung!{Environment.NewLine}Der ermittelte fällige Zahlbetrag ist negativ!{Environment.NewLine}Ein Guthaben des Kunden kann nicht angemahnt werden!", "Mahnwesen: Zahlungsbetrag", false)
                        == KitDialogResult.OK;
                    }
                    else
                    {
                        Result = this.ShowMessage($"Achtung!{Environment.NewLine}Der ermittelte fällige Zahlbetrag ist kleiner als der Aufschlag!{Environment.NewLine}Offenbar wird ein Guthaben oder eine bezahlte Rechnung des Kunden angemahnt!", "Mahnwesen: Zahlungsbetrag", false)
                         == KitDialogResult.OK;

                    }
                }
            }
            else if (Aufschlag < 0)
            {
                // A negative surcharge is warned about whatever the amount, and the amount checks
                // above are skipped.
                Result = this.ShowMessage($"Achtung!{Environment.NewLine}Der für diesen Mahnvorgang hinterlegte Aufschlag ist negativ - also eine Gutschrift!", "Mahnwesen: Zahlungsbetrag", false)
                       == KitDialogResult.OK;
            }
            return Result;
        }
        #region Aufschlag|zahlung||fällligkeit unspecific from here 
        private DataRow GetZahlbetragUndAufschlag(DataRow Details,
                                                   out decimal RechnungZahlbetrag,
                                                   out decimal Aufschlag,
                                                   out decimal MahnungZahlbetrag)
        {
            // Reads the detail column named Aufschlag. The Vorgang's first row is returned so the
            // caller can read further invoice fields from it.
            object tmp_Aufschlag = Details[PSKey_Aufschlag];
            // a missing value counts as zero
            Aufschlag = tmp_Aufschlag is decimal ? (decimal)tmp_Aufschlag : 0;
            // Zahlbetrag = RechBetrag + Aufschlag
            object BetragZahlung = this.MainRow[this.Col_BetragZahlung];
            // a missing value counts as zero
            RechnungZahlbetrag = BetragZahlung is decimal ? (decimal)BetragZahlung : 0;
            // Example: invoice 100 plus surcharge 5 gives 105.
            MahnungZahlbetrag = RechnungZahlbetrag + Aufschlag;

            return this.MainRow;
        }
        /// <summary>
        /// Only Faelligkeit decides the result. With today as T, a due date before T gives the
        /// expired warning, and one from T up to T+6 gives the under-a-week warning. T+7 or later
        /// passes without a message.
        /// </summary>
        public bool CheckPlausibility(DateTime Faelligkeit, int MahnFrist, TVorgangMahnungVorgehen_FixedChoice.ID ApplyFristType, DateTime Offset)
        {
            bool Result = true;
            if (DateTime.Compare(DateTime.Today.AddDays(7), Faelligkeit) > 0)
            {
                if (DateTime.Compare(DateTime.Today, Faelligkeit) > 0)
                {
                    Result = this.ShowMessage($"Achtung!{Environment.NewLine}Das ermittelte Faelligkeitsdatum ist bereits abgelaufen!",
                                              "Mahnwesen: Fälligkeit", false) == KitDialogResult.OK;

                }
                else
                {
                    Result = this.ShowMessage($"Faelligkeitsdatum ist in weniger als einer Woche!",
                         "Mahnwesen: Fälligkeit", false) == KitDialogResult.OK;

                }
            }
            return Result;
        }
        /// <summary>
        /// Finds the detail row, reads its Frist and Frist type, and derives the due date as a base
        /// date plus the Frist in days. A missing or non-int Frist type counts as
        /// Frist_AufRechnungsdatum.
        /// </summary>
        private DataRow GetFaelligkeitUndFrist(int VorgangMahnungDetail_FixedChoiceID,
                                               out DateTime Faelligkeit,
                                               out int MahnFrist,
                                               out TVorgangMahnungVorgehen_FixedChoice.ID ApplyFristType,
                                                out DateTime Offset)
        {
            DataRow Details = this.tVorgangMahnungDetail.Rows.Find(VorgangMahnungDetail_FixedChoiceID);
            // A missing detail row or a row without a Frist gives no settings: null, so that
            // PrepareNew shows its "no settings" message.
            if (Details == null || !(Details[this.Col_Frist] is int))
            {
                // C# requires every out value to be assigned; PrepareNew stops on the null return
                // and ignores them.
                Faelligkeit = Offset = DateTime.Today;
                MahnFrist = 0;
                ApplyFristType = TVorgangMahnungVorgehen_FixedChoice.ID.Frist_AufRechnungsdatum;
                return null;
            }
            MahnFrist = (int)Details[this.Col_Frist];
            ApplyFristType = Details[this.Col_FristTyp] is int
                                ? (TVorgangMahnungVorgehen_FixedChoice.ID)(int)Details[this.Col_FristTyp]
                                : TVorgangMahnungVorgehen_FixedChoice.ID.Frist_AufRechnungsdatum;
            // Today is the base for Frist_AufAktuellesDatum and for any Frist type value the
            // switch does not handle.
            Offset = DateTime.Today;
            switch (ApplyFristType)
            {
                case TVorgangMahnungVorgehen_FixedChoice.ID.Frist_AufRechnungsdatum:
                    // Example: invoice date D, invoice Frist 14, no zahlbar bis and MahnFrist 10
                    // give a due date of D+24.
                    Offset = this.GetRechnungsOffset(Offset);
                    break;
                case TVorgangMahnungVorgehen_FixedChoice.ID.Frist_AufLetztenMahnvorgang:
                    #region FristAbErsterGefuellterMahnungsFaelligkeit
                    // Takes the latest due date among the rows of the dunning table. The row just
                    // added by PrepareNew has no due date yet; when no row has one, the result is
                    // not a DateTime and the invoice fallback applies.
                    object tmp = this.tVorgangMahnung.Compute($"MAX([{this.Col_Faelligkeit.ColumnName}])", null);
                    if (tmp is DateTime)
                    {
                        Offset = (DateTime)tmp;
                        break;
                    }
                    // if we have no result use the invoice based fallback
                    Offset = this.GetRechnungsOffset(Offset);
                    break;
                #endregion
                case TVorgangMahnungVorgehen_FixedChoice.ID.Frist_AufAktuellesDatum:
                    break;
            }
            // Example: latest earlier due date L and MahnFrist 14 give L+14.
            Faelligkeit = Offset.AddDays(MahnFrist);
            return Details;
        }

        /// <summary>
        /// Reads MainRow, so the Vorgang's first row is the invoice whose dates are used.
        /// </summary>
        private DateTime GetRechnungsOffset(DateTime Offset)
        {
            if (!(MainRow[this.Col_RechnungDatum] is DBNull))
            {
                // An explicit "zahlbar bis" date wins. Otherwise the due date is invoice date plus
                // the invoice Frist, e.g. invoice date plus Frist 30. Without an invoice date the
                // offset passed in (today) is returned unchanged.
                Offset = MainRow[this.Col_RechnungFaelligkeit] is DateTime ? (DateTime)MainRow[this.Col_RechnungFaelligkeit]
                        : ((DateTime)MainRow[this.Col_RechnungDatum]).AddDays((int)MainRow[this.Col_RechungFrist]);
            }
            return Offset;
        }

        #endregion
        #endregion

        #region Mahnung
        /// <summary>
        /// adds a new Row to tVorgangMahnung that has Col_VorgangID == Current_VorgangID in it 
        /// </summary>
        private DataRow GetNewMahnRow(int Current_VorgangID, int VorgangMahnungDetail_FixedChoiceID, int VorgangMahnungStufe_FixedChoiceID)
        {
            // BeginLoadData turns off notifications, index maintenance and constraints while the
            // row is built. EndLoadData in finally turns them back on even if an assignment
            // throws.
            this.tVorgangMahnung.BeginLoadData();
            DataRow MahnRow;
            try
            {
                MahnRow = this.tVorgangMahnung.NewRow();
                MahnRow[this.Col_VorgangID] = Current_VorgangID;
                // Today becomes the dunning date, which PrepareNew later copies into the print
                // settings.
                MahnRow[this.Col_Datum] = DateTime.Today;
                MahnRow[Col_VorgangMahnungDetail_FixedChoiceID] = VorgangMahnungDetail_FixedChoiceID;
                MahnRow[Col_VorgangMahnungStufe_FixedChoiceID] = VorgangMahnungStufe_FixedChoiceID;
                // Adding the row puts it in the Added state, which PersistPersonEigenToNew relies
                // on to find it.
                this.tVorgangMahnung.Rows.Add(MahnRow);
            }
            finally
            {
                this.tVorgangMahnung.EndLoadData();
            }


            return MahnRow;
        }

        #endregion

        #region Callbacks
        /// <summary>
        /// Messages, Errors 
        /// </summary>
        /// <seealso cref="showMessage"/>
        /// <param name="IsError">          error or confirm dialog </param>
        private KitDialogResult ShowMessage(string Message,
                                           string Header,
                                           bool IsError)
        {
            // Without a callback nothing is shown: errors count as Cancel and warnings as OK, so
            // PrepareNew then passes every plausibility warning.
            return showMessage != null ? showMessage(Message, Header, IsError) : IsError ? KitDialogResult.Cancel : KitDialogResult.OK;
        }
        #endregion

        #region Properties 

        public DataSet MahnSet { get; set; }
        public DataTable tVorgangMahnung { get; set; }
        public DataTable tVorgang { get; set; }
        /// <summary>
        /// Always the first row of the Vorgang table; reading it throws IndexOutOfRangeException if
        /// that table has no rows.
        /// </summary>
        public DataRow MainRow
        {
            get
            {
                return tVorgang.Rows[0];
            }
        }
        public DataTable tVorgangMahnungDetail { get; set; }
        /// <summary>
        /// The Col_* properties are set in the constructor, and each is used as an indexer only on
        /// rows of the table it was taken from.
        /// </summary>
        public DataColumn Col_VorgangID { get; set; }
        public DataColumn Col_Datum { get; set; }
        public DataColumn Col_VorgangMahnungDetail_FixedChoiceID { get; set; }
        public DataColumn Col_VorgangMahnungStufe_FixedChoiceID { get; set; }
        public DataColumn Col_Faelligkeit { get; set; }
        public DataColumn Col_MahnungBetragZahlung { get; set; }
        public DataColumn Col_Frist { get; set; }
        public DataColumn Col_FristTyp { get; set; }
        public DataColumn Col_RechnungDatum { get; set; }
        public DataColumn Col_RechnungFaelligkeit { get; set; }
        public DataColumn Col_RechungFrist { get; set; }
        public DataColumn Col_BetragZahlung { get; set; }
        public DataColumn Col_BetragGezahltPersist { get; set; }
        public DataColumn Col_PersonEigenHistID { get; set; }
        public DataColumn Col_BetragGezahlt { get; set; }
        public DataColumn Col_PersonEigenID { get; set; }
        public DataColumn Col_Aufschlag { get; set; }
        #endregion 

        #region Eigene Person-Daten (Auswahl)
        /// <summary>
        /// Initializes the global settings with the persisted data of the main row
        /// </summary>
        /// <returns>   settings link of the own person data </returns>
        internal int AdjustSettings(SettingsDictionaryContainer Settings)
        {
            // Only the settings link is returned; FineMatch and PersonID are received but not
            // passed on.
            bool FineMatch; int SettingsOKPlusLink; int PersonID;
            // Uses MainRow, so the persisted data of the Vorgang's first row are applied to
            // Settings.
            InitGlobalSettingsWithPersistanceData(this.MainRow,
                                                  Settings,
                                                  out FineMatch,
                                                  out SettingsOKPlusLink,
                                                  out PersonID);
            return SettingsOKPlusLink;
        }
        #endregion
    }
}
