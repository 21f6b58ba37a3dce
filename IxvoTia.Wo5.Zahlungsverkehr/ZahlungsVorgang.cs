/*
 * Supports a payment-entry form by filling bank-account fields, keeping check totals current and
 * building the text printed on checks. Choosing an entry in EigenesKonto copies its data from the
 * TZahlungsverkehrKonto table of WorkingDataSet into the form's text boxes. Editing goes through a
 * modal plugin, after which the list is reloaded and the returned account is selected again. Row
 * changes in the detail grid recompute count and total from TZahlungsverkehrVorgangDetail.
 * ConfigIdF, compared against the ConfigIdFragment constants, decides which fields are copied and
 * which totals are computed; the amount-in-words and OCR helpers turn an amount plus account, bank
 * code or IBAN data into fixed-layout strings.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using IxvoTia.Wo5.Constants;
using IxvoTia.Wo5.GUIBase;
using IxvoTia.Wo5.GUITools;
using IxvoTia.OfficeKit.Business;
using IxvoTia.OfficeKit.Business.BusinessObjects;
using IxvoTia.OfficeKit.DataBase;
using IxvoTia.OfficeKit.DataBase.DataTableTyping;
using IxvoTia.OfficeKit.Helpers;
using IxvoTia.OfficeKit.Krypton.Toolkit;
using IxvoTia.OfficeKit.Plugin;
using IxvoTia.OfficeKit.Plugin.Communication;
using IxvoTia.OfficeKit.Printing;
using IxvoTia.OfficeKit.Shared;
using static IxvoTia.OfficeKit.UserAccessRights;
using IxvoTia.OfficeKit.GUIBase.BaseForms;
using GUIHelpers = IxvoTia.Wo5.GUITools.GUIHelpers;

namespace IxvoTia.Wo5.Zahlungsverkehr
{
    public sealed partial class ZahlungsVorgangDiskret : Wo5MaskOnlyInputWindow
    {
        /// <summary>
        /// Seven nested subclasses of BusinessClassBase, one per payment kind, each with an empty
        /// constructor and no members of its own.
        /// </summary>
        public class SEPAUeberweisungBusinessClass : BusinessClassBase
        {
            public SEPAUeberweisungBusinessClass()
            {
            }
        }

        public class SEPAEigenUeberweisungBusinessClass : BusinessClassBase
        {
            public SEPAEigenUeberweisungBusinessClass()
            {
            }
        }

        public class UeberweisungBusinessClass : BusinessClassBase
        {
            public UeberweisungBusinessClass()
            {
            }
        }

        public class EigenUeberweisungBusinessClass : BusinessClassBase
        {
            public EigenUeberweisungBusinessClass()
            {
            }
        }

        public class VerrechnungsScheckBusinessClass : BusinessClassBase
        {
            public VerrechnungsScheckBusinessClass()
            {
            }
        }

        public class ScheckeinreicherBusinessClass : BusinessClassBase
        {
            public ScheckeinreicherBusinessClass()
            {
            }
        }

        public class NachnahmeBusinessClass : BusinessClassBase
        {
            public NachnahmeBusinessClass()
            {
            }
        }

        /// <summary>
        /// Each member carries its display text, a Description and a DefaultValue string as
        /// attributes; None has null in all three.
        /// </summary>
        internal enum ZahlungsverkehrTyp
        {
            [EnumDisplayText(null)]
            [Description(null)]
            [DefaultValue((string)null)]
            None = 0,
            [EnumDisplayText("Eigenüberweisung")]
            [Description("Print")]
            [DefaultValue("KIT.ZahlungsVorgangDiskret.Print+EigenüberweisungTagesListe")]
            EigenUeberweisungTagesListe = 1,
        }

        #region "GetBetragInWorten"
        /// <summary>
        /// Spells the whole-unit part of the amount digit by digit rather than as a number word, so
        /// 305.99 becomes "***drei*null*fünf****": the cast to long drops the cents, each digit
        /// word is followed by "*", and "***" frames the text on both sides.
        /// </summary>
        private string GetBetragInWorten(Decimal Betrag)
        {
            long intBetrag = 0;
            StringBuilder betragText = new StringBuilder();
            string strZiffer = string.Empty;
            intBetrag = (long)Betrag;
            strZiffer = Convert.ToString(intBetrag);
            betragText.Append("***");
            // Any character not in the switch, such as the sign of a negative amount, adds nothing
            // of its own but still gets a "*" separator.
            if (strZiffer.Length > 0)
            {
                for (int i = 0; i < strZiffer.Length; i++)
                {
                    switch (strZiffer[i].ToString())
                    {
                        case "0":
                            betragText.Append("null");
                            break;
                        case "1":
                            betragText.Append("eins");
                            break;
                        case "2":
                            betragText.Append("zwei");
                            break;
                        case "3":
                            betragText.Append("drei");
                            break;
                        case "4":
                            betragText.Append("vier");
                            break;
                        case "5":
                            betragText.Append("fünf");
                            break;
                        case "6":
                            betragText.Append("sechs");
                            break;
                        case "7":
                            betragText.Append("sieben");
                            break;
                        case "8":
                            betragText.Append("acht");
                            break;
                        case "9":
                            betragText.Append("neun");
                            break;
                    }
                    betragText.Append("*");
                }
            }
            else
            {
                betragText.Append("null");
            }
            betragText.Append("***");
            return betragText.ToString();
        }
        #endregion

        #region "GetOCR"
        /// <summary>
        /// Builds the fixed-width OCR line from the check number, account number, amount and bank
        /// code; an empty account or bank code yields an empty string instead of a partial line.
        /// </summary>
        private string GetOCR(Decimal Betrag, string VScheckNr, string EKonto, string EBLZ)
        {
            string OCRZeile = string.Empty;
            if (EKonto.Length == 0 || EBLZ.Length == 0)
            {
                return OCRZeile;
            }
            // Convert.ToDecimal throws on text that is not numeric; spaces are stripped from
            // account and bank code only, not from the check number.
            Decimal vSchecknr = Convert.ToDecimal(VScheckNr);
            Decimal eKonto = Convert.ToDecimal(EKonto.Replace(" ", ""));
            Decimal eBLZ = Convert.ToDecimal(EBLZ.Replace(" ", ""));

            // The custom "0" patterns left-pad with zeros to 13, 10, 11 and 8 digits. The amount
            // is given in cents: 12.50 becomes 1250 and prints as "00000001250".
            OCRZeile = String.Format("{0:0000000000000}s {1:0000000000}h {2:00000000000}y {3:00000000}s 01h", vSchecknr, eKonto, (Betrag * 100), eBLZ);
            return OCRZeile;
        }
        #endregion

        #region "GetOCR_IBAN"
        /// <summary>
        /// IBAN variant of the OCR line, returning an empty string when IBAN or BIC is empty.
        /// </summary>
        private string GetOCR_IBAN(Decimal Betrag, string VScheckNr, string EIBAN, string EBIC)
        {
            string OCRZeile = string.Empty;
            if (EIBAN.Length == 0 || EBIC.Length == 0)
            {
                return OCRZeile;
            }
            Decimal vSchecknr = Convert.ToDecimal(VScheckNr);
            string eIBAN = EIBAN.Replace(" ", "");
            string asterisk, diamond, at;
            // The three characters are built from numeric codes and used as separators in the
            // format string: {3} uses at, {4} uses asterisk and appears twice, and {5} uses
            // diamond.
            char zeichen = Convert.ToChar(193);
            asterisk = zeichen.ToString();
            zeichen = Convert.ToChar(194);
            diamond = zeichen.ToString();
            zeichen = Convert.ToChar(195);
            at = zeichen.ToString();
            // eIBAN is a string, and .NET ignores a numeric format pattern for string arguments,
            // so the IBAN appears exactly as stripped, without zero padding; the check number and
            // the amount in cents are padded to 13 and 11 digits.
            OCRZeile = String.Format("{0:0000000000000}{3} {1:0000000000000000000000}{4} {2:00000000000}{5} BC{4}", vSchecknr, eIBAN, (Betrag * 100), at, asterisk, diamond);
            return OCRZeile;
        }
        #endregion

        #region "EditNNBetrag_Click"
        /// <summary>
        /// Shows only a fixed message box.
        /// </summary>
        private void EditNNBetrag_Click(object sender, EventArgs e)
        {
            MessageBox.Show("NNBetrag Fenster aufrufen");
        }
        #endregion

        #region "EigenesKonto_SelectedIndexChanged"
        /// <summary>
        /// Copies the selected account's holder, name, bank code, account number and bank into the
        /// form whenever a row is selected; ConfigIdF decides whether IBAN/BIC or the
        /// check-submitter key number are copied as well.
        /// </summary>
        private void EigenesKonto_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Nothing is copied while the combo box is disabled.
            if (!EigenesKonto.Enabled)
            {
                return;
            }
            DataTable EigeneKonten = new DataTable("TZahlungsverkehrKonto_Temp");
            EigeneKonten = WorkingDataSet.Tables["TZahlungsverkehrKonto"];
            if (EigeneKonten != null && EigeneKonten.Rows.Count > 0)
            {
                // Columns are resolved through the mapping dictionary by their logical names, so
                // the lookups below do not depend on the physical column names of the table.
                DataColumnParser.ColumnMappingDictionary ecmd = OfficeKit.Shared.DataColumnParser.GetMappingDictionary(EigeneKonten);
                // The combo items are DataRowViews over the account table; with no selection Row
                // is null and the fields keep their previous values.
                DataRowView Row = (DataRowView)EigenesKonto.SelectedItem;
                if (Row != null)
                {
                    DataColumn Inhaber = ecmd["Inhaber"];
                    DataColumn NachName = ecmd["NachName"];
                    DataColumn BLZ = ecmd["BLZ"];
                    DataColumn Konto = ecmd["Konto"];
                    DataColumn Bank = ecmd["Bank"];
                    DataColumn VScheckNr = null;
                    DataColumn IBAN = null;
                    DataColumn BIC = null;
                    DataColumn BKTyp = null;

                    // ConfigIdF is a string, so each case matches only the exact text of the
                    // ConfigIdFragment constant; other kinds skip straight to the common fields
                    // below.
                    switch (ConfigIdF)
                    {
                        case ConfigIdFragment.VerrechnungsScheck:
                            VScheckNr = ecmd[FieldName_VScheckNr];
                            IBAN = ecmd["IBAN"];
                            EIBAN.Text = Row.Row[IBAN].ToString();
                            BIC = ecmd["BIC"];
                            EBIC.Text = Row.Row[BIC].ToString();
                            break;
                        case ConfigIdFragment.SEPA_Ueberweisung:
                        case ConfigIdFragment.SEPA_EigenUeberweisung:
                            IBAN = ecmd["IBAN"];
                            EIBAN.Text = Row.Row[IBAN].ToString();
                            BIC = ecmd["BIC"];
                            EBIC.Text = Row.Row[BIC].ToString();
                            break;
                        case ConfigIdFragment.Scheckeinreicher:
                            BKTyp = ecmd["ScheckEinreicherSchlüsselNr"];
                            EScheckEinreicherSchluesselNr.Text = Row.Row[BKTyp].ToString();
                            break;
                    }

                    // These five fields are filled for every kind once a row is selected.
                    EKontoInhaber.Text = Row.Row[Inhaber].ToString();
                    ENachName.Text = Row.Row[NachName].ToString();
                    EBLZ.Text = Row.Row[BLZ].ToString();
                    EKontonummer.Text = Row.Row[Konto].ToString();
                    EBank.Text = Row.Row[Bank].ToString();
                }
            }
        }
        #endregion

        #region "EigenesKonto_EditButtonClick"
        /// <summary>
        /// Opens the own-data plugin modally on the selected account and, if it returns a result,
        /// reloads the list and selects the account it returned. Users without advanced write
        /// access to finance get no dialog.
        /// </summary>
        private void EigenesKonto_EditButtonClick(object sender, EventArgs e)
        {
            if (!GUIHelpers.HasUserRight(StandardScopes.Finance, IxvoTia.OfficeKit.UserAccessRights.Right.AdvancedWrite, true))
            {
                return;
            }
            // The callback's default result is -1; its Result and ResultReceived are read after
            // the modal call returns.
            using (TypedPrimaryKeyCallback<TZahlungsverkehrKonto, int> cb = new TypedPrimaryKeyCallback<TZahlungsverkehrKonto, int>(this, -1))
            {
                // Stays -1 when nothing is selected, which is then passed as the key of the typed
                // table key.
                int ZahlungsverkehrKontoID = -1;
                if (EigenesKonto.SelectedIndex > -1)
                {
                    var dRowView = EigenesKonto.SelectedItem as DataRowView;
                    if (dRowView != null)
                    {
                        var dtab = dRowView.Row.Table;
                        if (dtab != null)
                        {
                            var drow = dRowView.Row;
                            if (drow != null)
                            {
                                ZahlungsverkehrKontoID = (int)drow[FieldName_ZahlungsverkehrKontoID];
                            }
                        }
                    }
                }
                // CreationIdFormat is filled with the plugin ID, the "Bearbeiten" action, "+" and
                // the callback target name.
                string crID_PluginID_CallBackPluginID = string.Format(CreationIdFormat, CompanyID_PluginID_EigeneDaten, "Bearbeiten", "+", "AktuelleEigeneDaten_Konten");
                GUIHelpers.ShowModalPlugin(crID_PluginID_CallBackPluginID, TableKeyCreator.CreateTypedTableKey(typeof(TZahlungsverkehrKonto), ZahlungsverkehrKontoID), cb.CallBack);
                if (cb.ResultReceived)
                {
                    // FillEigenesKonto rebuilds the items, so the earlier selection is lost and
                    // has to be restored by ID.
                    FillEigenesKonto();
                    for (int i = 0; i < EigenesKonto.Items.Count; i++)
                    {
                        // Column 0 of each item row is read as the int account ID. The loop does
                        // not stop at a match, so if several rows matched, the last one would stay
                        // selected.
                        int kontoID = (int)((DataRowView)(EigenesKonto.Items[i])).Row[0];
                        if (kontoID == cb.Result)
                        {
                            EigenesKonto.SelectedIndex = i;
                        }
                    }
                }
            }
        }
        #endregion

        #region "DGVVZweck_RowEnterRowLeave"
        /// <summary>
        /// Recomputes the check count and total when a grid row is entered or left, only for the
        /// check-submitter and crossed-check kinds.
        /// </summary>
        private void DGVVZweck_RowEnterRowLeave(object sender, DataGridViewCellEventArgs e)
        {
            if (ConfigIdF == ConfigIdFragment.Scheckeinreicher || ConfigIdF == ConfigIdFragment.VerrechnungsScheck)
            {
                DataTable TZahlungsverkehrVorgangDetail = WorkingDataSet.Tables["TZahlungsverkehrVorgangDetail"];
                if (ConfigIdF == ConfigIdFragment.Scheckeinreicher)
                {
                    if (TZahlungsverkehrVorgangDetail != null)
                    {
                        DataColumnParser.ColumnMappingDictionary cmdZahlungsverkehrVorgangDetail = OfficeKit.Shared.DataColumnParser.GetMappingDictionary(TZahlungsverkehrVorgangDetail);
                        // The row filter counts only rows whose Brutto is above zero, while the
                        // sum below adds Brutto over all current rows. Brutto 100, 50 and 0 give
                        // Stueck 2 and Scheckbetrag 150.
                        DataView dvZahlungsverkehrVorgangDetail = new DataView(TZahlungsverkehrVorgangDetail, cmdZahlungsverkehrVorgangDetail["Brutto"] + " > 0", string.Empty, DataViewRowState.CurrentRows);
                        Stueck.Text = dvZahlungsverkehrVorgangDetail.Count.ToString();
                        var rowsZahlungsverkehrVorgangDetail = TZahlungsverkehrVorgangDetail.Select();
                        Scheckbetrag.ValueText = OfficeKit.Shared.Calculations.AddPositions(0M, DataColumnParser.FindColumn("Brutto", TZahlungsverkehrVorgangDetail), rowsZahlungsverkehrVorgangDetail);
                    }
                    else
                    {
                        // With no detail table the count is reset to 0, but Scheckbetrag keeps its
                        // previous value.
                        Stueck.Text = "0";
                    }
                }
                // For crossed checks the total is built from Netto instead of Brutto, and Stueck
                // is not touched.
                if (ConfigIdF == ConfigIdFragment.VerrechnungsScheck)
                {
                    if (TZahlungsverkehrVorgangDetail != null)
                    {
                        var rowsZahlungsverkehrVorgangDetail = TZahlungsverkehrVorgangDetail.Select();
                        Scheckbetrag.ValueText = OfficeKit.Shared.Calculations.AddPositions(0M, DataColumnParser.FindColumn("Netto", TZahlungsverkehrVorgangDetail), rowsZahlungsverkehrVorgangDetail);
                    }
                }
            }
        }
        #endregion

    }

    /// <summary>
    /// Labels that ConfigIdF is compared against with exact, case-sensitive string matching, so a
    /// value differing in umlauts or spelling matches no branch.
    /// </summary>
    public static class ConfigIdFragment
    {
        public const string SEPA_Ueberweisung = "SEPA-Überweisung";
        public const string SEPA_EigenUeberweisung = "SEPA-Eigenüberweisung";
        public const string Ueberweisung = "Überweisung";
        public const string EigenUeberweisung = "Eigenüberweisung";
        public const string EigenUeberweisungTagesListe = "EigenüberweisungTagesListe";
        public const string VerrechnungsScheck = "Verrechnungsscheck";
        public const string Scheckeinreicher = "Scheckeinreicher";
        public const string Nachnahme = "Nachnahme";
    }
}
