/*
 * Sets up the payment window's button and header-group navigation from its configuration IDs and
 * fills the own-account combo box, preselecting an account when needed. It also copies a stored
 * recipient's address and first bank account into the customer fields, and styles the customer
 * header by the customer's rating and remark. FillEigenesKonto uses GetListIndexFromKontoID to
 * turn account IDs into combo positions, both to restore the previous selection after reloading
 * and to apply a default account. ConfigIdP decides the buttons and whether a default own account
 * is applied, while ConfigIdF decides the header groups and which bank fields are imported.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using IxvoTia.OfficeKit.Data;
using IxvoTia.OfficeKit.DataBase.DataTableTyping;
using IxvoTia.OfficeKit.GUIBase.BaseForms;
using IxvoTia.OfficeKit.Plugin;
using IxvoTia.OfficeKit.Printing;
using static IxvoTia.OfficeKit.UserAccessRights;
using IxvoTia.Wo5.Constants;
using IxvoTia.Wo5.GUITools;
using IxvoTia.OfficeKit.Krypton.Toolkit;

namespace IxvoTia.Wo5.Zahlungsverkehr
{
	public sealed partial class ZahlungsVorgangDiskret : Wo5MaskOnlyInputWindow
	{
        #region Initializing routines

        protected override void InitializeNavigation()
        {
            // In the basic-settings configuration no print button is registered. Every other
            // configuration puts printing first in the tab order (Print 0, OK 1, Cancel 2).
            if (ConfigIdP == "Grundeinstellung")
            {
                base.InitializeNavigation(OkPanelButtonBar, OkButtonOK, OkButtonCancel);

                OkButtonOK.TabIndex = 0;
                OkButtonCancel.TabIndex = 1;
            }
            else
            {
                base.InitializeNavigation(OkPanelButtonBar, OkButtonOK, OkButtonCancel, OkButtonPrint);

                OkButtonPrint.TabIndex = 0;
                OkButtonOK.TabIndex = 1;
                OkButtonCancel.TabIndex = 2;
            }
        }

        protected override void InitializeOkHeaderGroupForMaskNavigation()
        {
            // "Scheckeinreicher" gets no header-group navigation; the tab-pages menu is switched
            // off instead. All other configurations pass the customer, own-data and payment-data
            // groups in that order.
            if (ConfigIdF != "Scheckeinreicher")
            {
                base.InitializeOkHeaderGroupForMaskNavigation(new OKHeaderGroupForMask[] { HGrpKundenDaten, HGrpEigeneDaten, HGrpZADaten }, 0);
            }
            else
            {
                CreateTabPagesMenu = false;
            }
        }


        /// <summary>
        /// The stored recipient's own data as a search for him brings them into the person search (name, number, address,
        /// communication; from his first account what the payment keeps not: a SEPA payment's bank code, bank and account
        /// number, an Überweisung's IBAN and BIC, and the mandate reference):
        /// "Adresse speichern" hands what the person search holds on to the address's save, which stores each of them.
        /// </summary>
        private void ImportRecipient()
        {
            DataTable vorgang = WorkingDataSet.Tables[0];
            // The foreign person's ID is read from the first row of the working data set's first
            // table. A DBNull or null value fails the int test, and nothing is imported.
            object personID = vorgang.Rows[0][IxvoTia.OfficeKit.Shared.DataColumnParser.FindColumn("Person(Fremd)", vorgang)];
            if (!(personID is int))
                return;
            DataTable person, konto;
            using (IDbAccessHelpers data = DbManager.CreateMainDbAccess("ZVgD_ImpEmpf"))
            {
                person = data.DbQueryTable("SELECT [TPerson].[PersonID],[TPerson].[Anrede],[TPerson].[AnredeInKorrespondenz] AS [Anrede in Korrespondenz],[TPerson].[Titel],[TPerson].[VorName] AS [Vorname],[TPerson].[NachName] AS [Nachname],[TPerson].[Firma],[TPerson].[Zusatz1],[TPerson].[Zusatz2],[TPerson].[Strasse],[TPerson].[PLZ],[TPerson].[Ort],[TPerson].[Land],[TPerson].[USTIdNr],"
                    + "[TPersonKommunikationsDaten].[Fax],[TPersonKommunikationsDaten].[Email],[TPersonFremdZusaetze].[Nummer] AS [Kundennummer],[TPersonFremdZusaetze].[NummerBeiPerson] AS [Unsere Nummer dort],[TPersonFremdZusaetze].[Bemerkung],[TPersonFremdZusaetze].[SuchNotiz] AS [Suchnotiz] "
                    + "FROM ([TPerson] LEFT JOIN [TPersonKommunikationsDaten] ON [TPerson].[PersonID] = [TPersonKommunikationsDaten].[PersonID]) LEFT JOIN [TPersonFremdZusaetze] ON [TPerson].[PersonID] = [TPersonFremdZusaetze].[PersonID] WHERE [TPerson].[PersonID] = @param0",
                    data.CreateParameter(personID, "@param0"));
                // Ordered by account ID, so row 0 below is the person's account with the lowest
                // ID.
                konto = data.DbQueryTable("SELECT [BLZ],[Bank],[Konto],[IBAN],[BIC],[MandatsrefNr] FROM [TZahlungsverkehrKonto] WHERE [PersonID] = @param0 ORDER BY [ZahlungsverkehrKontoID]", data.CreateParameter(personID, "@param0"));
            }
            // The address is imported before the account check, so a person without any stored
            // account still gets name and address filled in.
            Kunde.ImportFremdAdresse(person);
            if (konto.Rows.Count == 0)
                return;
            if (ConfigIdF.StartsWith("SEPA"))
            {
                // Each "as string" turns a DBNull column into null, so an empty database field
                // clears the matching customer field.
                Kunde.BLZ = konto.Rows[0]["BLZ"] as string;
                Kunde.Bank = konto.Rows[0]["Bank"] as string;
                Kunde.Kontonummer = konto.Rows[0]["Konto"] as string;
            }
            else if (ConfigIdF == "Überweisung")
            {
                Kunde.IBAN = konto.Rows[0]["IBAN"] as string;
                Kunde.BIC = konto.Rows[0]["BIC"] as string;
            }
            // The mandate reference is copied whenever an account exists, whichever branch above
            // ran or if neither did.
            Kunde.MandatsrefNr = konto.Rows[0]["MandatsrefNr"] as string;
        }

        private void FillEigenesKonto()
        {
            dtEigeneKonten = WorkingDataSet.Tables[(new TZahlungsverkehrKonto()).Name];
            int kontoid = -1;
            DataTable dt = new DataTable("dtPersonEigen");
            // Yields the account ID stored in the own person's extra data. The query only runs in
            // the default-account branch below.
            string strSQL = "SELECT TPersonEigenZusaetze.ZahlungsverkehrKontoID " +
                            "FROM TPersonEigenZusaetze " +
                            "WHERE TPersonEigenZusaetze.PersonID=" +
                                ((int)SettingsManager.GetSetting(SettingsManager.GlobalSetting.MyPersonID)).ToString();

            string strSELECT = dtEigeneKonten.ExtendedProperties["SELECT"] as string;
            // The selected account's ID is taken before the fill because positions can shift. For
            // example, account 17 at index 2 may sit at index 0 afterwards, and
            // GetListIndexFromKontoID finds it there again.
            int storedid = EigenesKonto.SelectedIndex > -1 ? (int)((DataRowView)EigenesKonto.SelectedItem)[FieldName_ZahlungsverkehrKontoID] : -1;
            using (IDbAccessHelpers data = DbManager.CreateMainDbAccess("ZVgD_FlEigKt"))
            {
                // The stored SELECT text is extended with a WHERE clause, so only accounts
                // belonging to the own person are loaded.
                data.FillTable(dtEigeneKonten, strSELECT + " WHERE TZahlungsverkehrKonto.PersonID=" + ((int)SettingsManager.GetSetting(SettingsManager.GlobalSetting.MyPersonID)).ToString());
                // Filling the list clears the combo's selection, so the account it held before is selected again.
                if (storedid != -1)
                    EigenesKonto.SelectedIndex = GetListIndexFromKontoID(storedid);

                // A default account is always applied for a new payment from a template. In the
                // basic-settings mask it is applied only when nothing or the first entry is
                // selected (index -1 or 0).
                if (ConfigIdP == "NeuVonTemplate" || (ConfigIdP == "Grundeinstellung" && EigenesKonto.SelectedIndex <= 0))
                {
                    data.FillTable(dt, strSQL);

                    // Only a single result is used; no row or several rows leave the current
                    // selection unchanged.
                    if (dt != null && dt.Rows.Count == 1)
                    {
                        object varID = dt.Rows[0][FieldName_ZahlungsverkehrKontoID];

                        kontoid = varID is int ? (int)varID: -1;

                        if (kontoid != -1)
                        {
                            // Resetting to -1 first makes the next assignment a real change even
                            // if the default was already selected. The handler is then called
                            // directly with null sender and arguments, so it must not depend on
                            // them.
                            EigenesKonto.SelectedIndex = -1;
                            EigenesKonto.SelectedIndex = GetListIndexFromKontoID(kontoid);
                            EigenesKonto_SelectedIndexChanged(null, null);
                        }
                        else
                        {
                            // A stored default that is not an int clears the selection and lets
                            // the handler react to having no account.
                            EigenesKonto.SelectedIndex = -1;
                            EigenesKonto_SelectedIndexChanged(null, null);
                        }
                    }
                }
            }
        }

        private int GetListIndexFromKontoID(int KontoID)
        {
            for (int i = 0; i < EigenesKonto.Items.Count; i++)
            {
                DataRowView rv = (DataRowView)EigenesKonto.Items[i];

                // Every list item must be a DataRowView whose ID column holds an int. The first
                // matching position is returned.
                if ((int)rv.Row[FieldName_ZahlungsverkehrKontoID] == KontoID)
                    return i;
            }

            // Returns -1 when the ID is not in the list; assigned to SelectedIndex, this leaves
            // the combo with no selection.
            return -1;
        }

        #endregion

        #region EventHandler

        private void Kunde_PersonBewertung_FixedChoiceIDChanged(object sender, EventArgs e)
        {
            // Re-applies the icon, colours and heading each time the rating changes.
            SetBemerkungInfo();
        }

        #endregion

        private void SetBemerkungInfo()
        {
            // Normal and any unlisted rating give a plain silver header titled "Kundendaten", the
            // unlisted case without an icon. Auffällig and Gesperrt set a radial gradient from
            // silver toward yellow or red at 120 degrees, with a warning or stop icon.
            switch (Kunde.PersonBewertung_FixedChoiceID)
            {
                case (int)TPersonBewertung_FixedChoice.ID.Normal:
                    HGrpKundenDaten.ButtonSpecs[BtnSpcUniqueName_Bemerkung].Image = Properties.Resources.Good_16;
                    HGrpKundenDaten.StateNormal.HeaderPrimary.Back.Color1 = Color.Silver;
                    HGrpKundenDaten.StateNormal.HeaderPrimary.Back.ColorAngle = 0;
                    HGrpKundenDaten.StateNormal.HeaderPrimary.Back.ColorStyle = PaletteColorStyle.Linear;
                    HGrpKundenDaten.ValuesPrimary.Heading = "Kundendaten";
                    break;
                case (int)TPersonBewertung_FixedChoice.ID.Auffällig:
                    HGrpKundenDaten.ButtonSpecs[BtnSpcUniqueName_Bemerkung].Image = Properties.Resources.Warning_16;
                    HGrpKundenDaten.StateNormal.HeaderPrimary.Back.Color1 = Color.Silver;
                    HGrpKundenDaten.StateNormal.HeaderPrimary.Back.Color2 = Color.FromArgb(234, 234, 0);
                    HGrpKundenDaten.StateNormal.HeaderPrimary.Back.ColorAngle = 120;
                    HGrpKundenDaten.StateNormal.HeaderPrimary.Back.ColorStyle = PaletteColorStyle.RadialProportional;
                    HGrpKundenDaten.ValuesPrimary.Heading = "Kunde ist auffällig";
                    break;
                case (int)TPersonBewertung_FixedChoice.ID.Gesperrt:
                    HGrpKundenDaten.ButtonSpecs[BtnSpcUniqueName_Bemerkung].Image = Properties.Resources.Stop_16;
                    HGrpKundenDaten.StateNormal.HeaderPrimary.Back.Color1 = Color.Silver;
                    HGrpKundenDaten.StateNormal.HeaderPrimary.Back.Color2 = Color.Red;
                    HGrpKundenDaten.StateNormal.HeaderPrimary.Back.ColorAngle = 120;
                    HGrpKundenDaten.StateNormal.HeaderPrimary.Back.ColorStyle = PaletteColorStyle.RadialProportional;
                    HGrpKundenDaten.ValuesPrimary.Heading = "Kunde ist gesperrt";
                    break;
                default:
                    HGrpKundenDaten.ButtonSpecs[BtnSpcUniqueName_Bemerkung].Image = null;
                    HGrpKundenDaten.StateNormal.HeaderPrimary.Back.Color1 = Color.Silver;
                    HGrpKundenDaten.StateNormal.HeaderPrimary.Back.ColorAngle = 0;
                    HGrpKundenDaten.StateNormal.HeaderPrimary.Back.ColorStyle = PaletteColorStyle.Linear;
                    HGrpKundenDaten.ValuesPrimary.Heading = "Kundendaten";
                    break;
            }
            // A non-empty remark becomes the button's tooltip and marks it "Info!". A null or
            // empty remark shows the fixed no-remarks text and clears the extra text.
            if (Kunde.Bemerkung != null &&
                Kunde.Bemerkung.Length > 0)
            {
                HGrpKundenDaten.ButtonSpecs[BtnSpcUniqueName_Bemerkung].ToolTipBody = Kunde.Bemerkung;
                HGrpKundenDaten.ButtonSpecs[BtnSpcUniqueName_Bemerkung].ExtraText = "Info!";
            }
            else
            {
                HGrpKundenDaten.ButtonSpecs[BtnSpcUniqueName_Bemerkung].ToolTipBody = "Es sind keine Bemerkungen vorhanden.";
                HGrpKundenDaten.ButtonSpecs[BtnSpcUniqueName_Bemerkung].ExtraText = "";
            }
        }

	}
}
