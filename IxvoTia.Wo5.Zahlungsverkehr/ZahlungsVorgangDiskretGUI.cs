/*
 * Drives one data-entry form for several payment kinds: bank transfers, own-account transfers,
 * clearing cheques, cheque submissions, cash-on-delivery and the two SEPA transfers. The string in
 * ConfigIdF selects the kind. Paired with ConfigIdP, it also yields a numeric type ID.
 * Initialization picks the business class, the identifiers used to build the data-set URI, and
 * which controls are shown. Loading, new main rows and template filtering all use the same type
 * ID. Loading also checks that the stored record belongs to the configured kind and, for both
 * cheque kinds, hooks recalculation handlers onto the detail table.
 */
using System;
using System.Data;
using System.Windows.Forms;

using IxvoTia.OfficeKit.Data.Conditions;
using IxvoTia.OfficeKit.Data.Conditions.Compare;
using IxvoTia.OfficeKit.Data.Conditions.Objects;
using IxvoTia.OfficeKit.DataBase.DataTableTyping;
using IxvoTia.OfficeKit.GUIBase.BaseForms;
using IxvoTia.OfficeKit.Helpers;
using IxvoTia.OfficeKit.Logon;
using IxvoTia.OfficeKit.Plugin;
using IxvoTia.OfficeKit.Plugin.HandlingInterfaces;
using IxvoTia.OfficeKit.Printing;
using IxvoTia.OfficeKit.Shared;
using static IxvoTia.Wo5.GUITools.OKMaskSearch;
using View = IxvoTia.Wo5.GUITools.OKMaskSearch.View;


namespace IxvoTia.Wo5.Zahlungsverkehr
{
    public sealed partial class ZahlungsVorgangDiskret : Wo5MaskOnlyInputWindow
    {
        /// <summary>
        /// Each payment kind owns a pair of adjacent IDs: the even one when ConfigIdP is
        /// "Grundeinstellung", the odd one below it otherwise. For example, "Nachnahme" gives 10 or
        /// 9.
        /// </summary>
        private int ZahlungsverkehrVorgangTypeID
        {
            get
            {
                switch (ConfigIdF)
                {
                    case "Überweisung":
                        return ConfigIdP == "Grundeinstellung" ? 2 : 1;
                    case "Eigenüberweisung":
                        return ConfigIdP == "Grundeinstellung" ? 4 : 3;
                    case "Verrechnungsscheck":
                        return ConfigIdP == "Grundeinstellung" ? 6 : 5;
                    case "Scheckeinreicher":
                        return ConfigIdP == "Grundeinstellung" ? 8 : 7;
                    case "Nachnahme":
                        return ConfigIdP == "Grundeinstellung" ? 10 : 9;
                    case "SEPA-Überweisung":
                        return ConfigIdP == "Grundeinstellung" ? 12 : 11;
                    case "SEPA-Eigenüberweisung":
                        return ConfigIdP == "Grundeinstellung" ? 14 : 13;
                    // Unlike the initialization switch, which leaves unknown kinds untouched,
                    // reading this property with an unlisted ConfigIdF throws. Every caller in
                    // this class therefore fails for such a kind.
                    default:
                        throw new InvalidOperationException("Dieser ZahlungsVorgangstyp wird nicht unterstützt!");
                }
            }
        }

        /// <summary>
        /// Runs the base initialization first, then configures the form for the payment kind.
        /// CostumBLId and UriConfigID set here are read later by GetDataSetURI, so a kind missing
        /// from this switch keeps whatever values they held before.
        /// </summary>
        protected override void HandleConfigIdFsOnInitialization()
        {
            base.HandleConfigIdFsOnInitialization();

            switch (ConfigIdF)
            {
                case "Überweisung":
                    // Both identifiers carry the same string; UriConfigID becomes the last
                    // argument of the template URI built in GetDataSetURI.
                    this.CostumBLId = "Ueberweisung";
                    this.UriConfigID = "Ueberweisung";

                    BC_Type = typeof(UeberweisungBusinessClass);
                    PanelScheckeinVScheck.Visible = false;
                    NNBetragLbl.Visible = false;
                    NNBetrag.Visible = false;
                    ValutaLbl.Visible = false;
                    Valuta.Visible = false;
                    BemerkungLbl.Visible = false;
                    Bemerkung.Visible = false;
                    // Plain transfers hide the IBAN/BIC fields of the recipient control and switch
                    // it to the foreign-account view, labelled as recipient.
                    Kunde._IBAN.Visible = false;
                    Kunde._BIC.Visible = false;

                    Kunde.InfoInfo.Text = "Empfänger:";
                    Kunde.ViewMode = View.Info_Konto_Fremd;
                    IBANLbl.Visible = false;
                    EIBAN.Visible = false;
                    EBIC.Visible = false;
                    BICLbl.Visible = false;
                    break;
                case "Eigenüberweisung":
                    this.CostumBLId = "EigenUeberweisung";
                    this.UriConfigID = "EigenUeberweisung";

                    BC_Type = typeof(EigenUeberweisungBusinessClass);
                    PanelScheckeinVScheck.Visible = false;
                    NNBetragLbl.Visible = false;
                    NNBetrag.Visible = false;
                    ValutaLbl.Visible = false;
                    Valuta.Visible = false;
                    BemerkungLbl.Visible = false;
                    Bemerkung.Visible = false;

                    Kunde.ViewMode = View.Info_Konto;
                    IBANLbl.Visible = false;
                    EIBAN.Visible = false;
                    EBIC.Visible = false;
                    BICLbl.Visible = false;
                    break;
                case "Verrechnungsscheck":
                    this.CostumBLId = "VerrechnungsScheck";
                    this.UriConfigID = "VerrechnungsScheck";

                    BC_Type = typeof(VerrechnungsScheckBusinessClass);
                    PanelUebEigUebNN.Visible = false;
                    StueckLbl.Visible = false;
                    Stueck.Visible = false;
                    ValutaLbl.Visible = false;
                    Valuta.Visible = false;

                    Kunde.ViewMode = View.Info_Konto;
                    // Cheque kinds show the four detail controls whose Brutto/Skonto/Netto columns
                    // GetDataSet recalculates.
                    BE_Detail_B.Visible = true;
                    BE_Detail_L.Visible = true;
                    BE_Detail_R.Visible = true;
                    BE_Detail_T.Visible = true;

                    IBANLbl.Visible = true;
                    EIBAN.Visible = true;
                    EBIC.Visible = true;
                    BICLbl.Visible = true;
                    break;
                case "Scheckeinreicher":
                    this.CostumBLId = "Scheckeinreicher";
                    this.UriConfigID = "Scheckeinreicher";

                    BC_Type = typeof(ScheckeinreicherBusinessClass);
                    // Cheque submissions hide the whole customer-data group and the transfer
                    // panel, leaving only the cheque panel and detail controls.
                    HGrpKundenDaten.Visible = false;
                    PanelUebEigUebNN.Visible = false;
                    BE_Detail_B.Visible = true;
                    BE_Detail_L.Visible = true;
                    BE_Detail_R.Visible = true;
                    BE_Detail_T.Visible = true;

                    IBANLbl.Visible = false;
                    EIBAN.Visible = false;
                    BICLbl.Visible = false;
                    EBIC.Visible = false;

                    break;
                case "Nachnahme":
                    this.CostumBLId = "Nachnahme";
                    this.UriConfigID = "Nachnahme";

                    BC_Type = typeof(NachnahmeBusinessClass);
                    PanelScheckeinVScheck.Visible = false;
                    ValutaLbl.Visible = false;
                    Valuta.Visible = false;

                    Kunde.ViewMode = View.Info_Konto;
                    IBANLbl.Visible = false;
                    EIBAN.Visible = false;
                    BICLbl.Visible = false;
                    EBIC.Visible = false;
                    break;

                // --- Neue SEPA-Zahlungsvorgänge ---

                case "SEPA-Überweisung":
                    this.CostumBLId = "SEPAUeberweisung";
                    this.UriConfigID = "SEPAUeberweisung";

                    BC_Type = typeof(SEPAUeberweisungBusinessClass);
                    PanelScheckeinVScheck.Visible = false;
                    NNBetragLbl.Visible = false;
                    NNBetrag.Visible = false;
                    ValutaLbl.Visible = false;
                    Valuta.Visible = false;
                    BemerkungLbl.Visible = false;
                    Bemerkung.Visible = false;
                    // The SEPA kinds do the reverse of the classic transfers: account number, bank
                    // code, bank and description are hidden, and the IBAN/BIC fields stay visible.
                    Kunde._Bank.Visible = false;
                    Kunde._Kontonummer.Visible = false;
                    Kunde._BLZ.Visible = false;
                    Kunde._Beschreibung.Visible = false;

                    Kunde.BeschreibungLbl.Visible = false;
                    Kunde.InfoInfo.Text = "Empfänger:";
                    Kunde.ViewMode = View.Info_Konto_SEPA_Fremd;
                    break;
                case "SEPA-Eigenüberweisung":
                    this.CostumBLId = "SEPAEigenUeberweisung";
                    this.UriConfigID = "SEPAEigenUeberweisung";

                    BC_Type = typeof(SEPAEigenUeberweisungBusinessClass);
                    PanelScheckeinVScheck.Visible = false;
                    NNBetragLbl.Visible = false;
                    NNBetrag.Visible = false;
                    ValutaLbl.Visible = false;
                    Valuta.Visible = false;
                    BemerkungLbl.Visible = false;
                    Bemerkung.Visible = false;
                    Kunde._Bank.Visible = false;
                    Kunde._Kontonummer.Visible = false;
                    Kunde._BLZ.Visible = false;
                    Kunde._Beschreibung.Visible = false;

                    Kunde.BeschreibungLbl.Visible = false;
                    Kunde.ViewMode = View.Info_Konto;
                    break;
                // An unknown kind leaves BC_Type, the identifiers and all visibility settings as
                // the base initialization left them.
                default:
                    return;
            }
        }

        /// <summary>
        /// Restricts template records to those whose type field equals the computed literal.
        /// </summary>
        protected override SqlConditionObject<bool> GetTemplateCondition(AnyTable TableType)
        {
            // The literal adds 1 only when the type ID is odd, so both settings produce the even
            // member of the pair. For example, "Eigenüberweisung" gives 4+0 or 3+1, both 4.
            return new EQUAL<int>(
                new FULLYQUALIFIEDFIELD<int>(TableType.Name, ZahlungsverkehrVorgangTyp_FixedChoiceID),
                new LITERAL<int>(ZahlungsverkehrVorgangTypeID + (ConfigIdP == "Grundeinstellung" ? 0 : 1)));
        }

        protected override DataSet GetDataSet(SqlConditionObject<bool> Condition)
        {
            // The base load runs first; everything below works on its result, and Tables[0] is
            // treated as the main payment table.
            DataSet NextDataSet = base.GetDataSet(Condition);

            DataTable VorgangTypTable;
            TZahlungsverkehrVorgangTyp_FixedChoice tbl_VorgangTyp = new TZahlungsverkehrVorgangTyp_FixedChoice();

            // With no main row there is nothing to check. The early return also skips the handler
            // hookup, the print-person setup, the currency default and the clearing of
            // Scheckbetrag.
            if (NextDataSet.Tables[0].Rows.Count == 0)
            {
                return NextDataSet;
            }

            bool found = false;
            // Only the first relation from the type table to the main table is used. If none
            // exists, found stays false and the load fails below.
            foreach (DataRelation relation in NextDataSet.Tables[tbl_VorgangTyp.Name].ChildRelations)
            {
                if ((relation.ChildTable) == NextDataSet.Tables[0])
                {
                    // The type value of the first main row is read and cast to int, so a DBNull
                    // there throws instead of failing the check.
                    int tryNext = (int)relation.ChildTable.Rows[0][tbl_VorgangTyp.PrimaryKey];
                    // Integer division maps each pair to one number: (1+1)/2 and (2+1)/2 both give
                    // 1, and 3 and 4 both give 2. A stored 12 therefore matches configured 11 or
                    // 12, but a stored 10 against 11 gives 5 versus 6 and throws below.
                    found = ((tryNext + 1) / 2) == ((ZahlungsverkehrVorgangTypeID + 1) / 2);
                    break;
                }
            }
            if (!found)
            {
                throw new InvalidOperationException("ConfigID und DatenSatz widersprechen sich im ZahlungsverkehrVorgangtyp!");
            }

            // Clearing cheques get a helper column and a change handler on the detail table, and
            // their net amounts are recomputed on every load.
            if (string.Equals(ConfigIdF, "Verrechnungsscheck"))
            {
                VorgangTypTable = NextDataSet.Tables[new TZahlungsverkehrVorgangDetail().Name];
                // Adding the column throws if the detail table already has a column of that name,
                // so this step expects a freshly loaded table each time.
                VorgangTypTable.Columns.Add("_vcy_Netto", typeof(decimal));
                // The handler is attached before the loop, so each Netto assignment inside the
                // loop raises ColumnChanged and runs it once per row.
                VorgangTypTable.ColumnChanged += VerrechnungsScheckDetailChanged;

                decimal bruttobetrag = 0m;
                decimal gesamtVerrechnungsbetrag = 0m;
                DataColumn Brutto = DataColumnParser.FindColumn("Brutto", VorgangTypTable);
                DataColumn Skonto = DataColumnParser.FindColumn("Skonto", VorgangTypTable);
                DataColumn Netto = DataColumnParser.FindColumn("Netto", VorgangTypTable);
                foreach (DataRow ZahlungDetailRow in VorgangTypTable.Rows)
                {
                    // Each row's Netto comes from ZAHelpers.CalculateNetto over its Brutto and
                    // Skonto values, and the running sum of those results is the total.
                    bruttobetrag = ZAHelpers.CalculateNetto(ZahlungDetailRow[Brutto], ZahlungDetailRow[Skonto]);
                    gesamtVerrechnungsbetrag += bruttobetrag;
                    ZahlungDetailRow[Netto] = bruttobetrag;
                }
                // The total is assigned here and kept; the clearing at the end of this method
                // skips cheques.
                this.Scheckbetrag.ValueText = gesamtVerrechnungsbetrag;
            }

            // Cheque submissions only hook the total recalculation; no amounts are recomputed at
            // load time.
            if (string.Equals(ConfigIdF, "Scheckeinreicher"))
            {
                VorgangTypTable = NextDataSet.Tables[new TZahlungsverkehrVorgangDetail().Name];
                VorgangTypTable.ColumnChanged += CalculateScheckeinreicherGesamt;
            }
            // Rebuilt from the loaded data set on every non-empty load, replacing any earlier
            // instance.
            PersonEigenFremd = new PrintJobPersonEigenFremdHandling(NextDataSet, true);
            SettingsManagerHelpers.SetStandardWaehrung(PersistedGlobalSettings.Settings, 1);
            // Runs on every non-empty load except for cheques, whose total was set above.
            if (!string.Equals(ConfigIdF, "Verrechnungsscheck"))
                Scheckbetrag.Text = String.Empty;
            return NextDataSet;
        }

        /// <summary>
        /// Chooses the location the form's data set is loaded from.
        /// </summary>
        protected override string GetDataSetURI()
        {
            // With plugin initialization present, the base class decides. Otherwise a template URI
            // is composed from this plugin's info, a fixed form key and UriConfigID.
            if (PluginInit != null)
            {
                return base.GetDataSetURI();
            }
            else
            {
                // UriConfigID must already be set by HandleConfigIdFsOnInitialization, or the URI
                // is built from its prior value.
                return OfficeKitHelpers.GetDataSetURI(
                    OfficeKitHelpers.DataSetTarget.Template,
                    ((IPluginHelperHandling)this).GetPluginInfo(),
                    string.Format("{0}.{1}", "KIT", "ZahlungsVorgangDiskret"),
                    this.UriConfigID);
            }
        }

        /// <summary>
        /// New main rows get the same type value as the template filter, so a new record loads back
        /// under the same condition.
        /// </summary>
        protected override DataRow GetNewMainRow(DataTable MainTable)
        {
            DataRow tmpRow = base.GetNewMainRow(MainTable);

            // Always the even member of the pair. For example, "SEPA-Eigenüberweisung" gives 14
            // with "Grundeinstellung" and 13+1 otherwise.
            tmpRow[ZahlungsverkehrVorgangTyp_FixedChoiceID] = ZahlungsverkehrVorgangTypeID + (ConfigIdP == "Grundeinstellung" ? 0 : 1);
            
            return tmpRow;
        }

        /// <summary>
        /// After the base builds the template child tables, the main payment table's first row is
        /// reset so a record made from the template starts fresh. Other tables keep what the base
        /// produced.
        /// </summary>
        protected override void MakeTemplateChildTables(DataTable Table)
        {
            base.MakeTemplateChildTables(Table);

            DataColumnParser.ColumnMappingDictionary MappingDictionary;
            SettingsManager.SettingsDictionaryContainer PSettings;

            // Only the main table is handled, and it must already contain row 0, or the index
            // throws.
            switch (Table.TableName)
            {
                case "TZahlungsverkehrVorgang":
                    MappingDictionary = DataColumnParser.GetMappingDictionary(Table);
                    // Date and touch date are cleared rather than copied from the template record.
                    Table.Rows[0][MappingDictionary[FieldName_Datum]] = DBNull.Value;
                    Table.Rows[0][MappingDictionary[FieldName_TouchDate]] = DBNull.Value;
                    // A new record starts as not printed.
                    Table.Rows[0][MappingDictionary[FieldName_Gedruckt]] = false;
                    if (ConfigIdF == "Verrechnungsscheck")
                    {
                        // The cheque number is cleared only for clearing cheques, so each new
                        // cheque must receive its own.
                        Table.Rows[0][MappingDictionary[FieldName_VScheckNr]] = DBNull.Value;
                    }
                    PSettings = PersistedGlobalSettings.Settings;
                    // The record is assigned to the logged-on user at creation time.
                    Table.Rows[0][MappingDictionary[FieldName_BenutzerID]] = PrincipalAccess.CurrentIdentity.BenutzerID;
                    // The currency comes from the persisted global default; the cast throws if
                    // that setting is not a boxed int.
                    Table.Rows[0][MappingDictionary[FieldName_Waehrung_FixedChoiceID]] = (int)PSettings[SettingsManager.GlobalSetting.DefaultWaehrung];
                    break;
            }
        }
    }
}
