using System;
using System.Data;
using System.Reflection;
using System.Text;

using IxvoTia.OfficeKit.Data;
using IxvoTia.OfficeKit.DataBase.DataTableTyping;
using IxvoTia.WinOfficePro5.DataBase;

namespace IxvoTia.OfficeKit.DataBase.Maintenance
{
    public partial class DataBaseWinOffice5
    {
        /// <summary>
        /// The version CheckStructure writes into the TVersion row of "KIT".
        /// </summary>
        private const double StructureVersion = 1.95;

        /// <summary>
        /// Creates the empty data database file, as for the user database.
        /// </summary>
        public static void CreateDB(string Wo5DatenFilePath, DataBaseTypes DataBaseType, string Password)
        {
            DataBaseWinOffice5Benutzer.CreateDB(Wo5DatenFilePath, DataBaseType, Password);
        }

        /// <summary>
        /// True when the database has no version row of "KIT" yet or an older one than
        /// CheckStructure writes.
        /// </summary>
        internal static bool MustCheckStructure(IDbAccessHelpers Db)
        {
            if (!DataBaseUtils.ExistTable(Db, "TVersion")) return true;
            DataTable data = new DataTable();
            Db.FillTable(data, "SELECT [Version] FROM [TVersion] WHERE [CompanyId] = @_CompanyId",
                MissingSchemaAction.AddWithKey, Db.CreateParameter("KIT", "_CompanyId"));
            return data.Rows.Count == 0 || data.Rows[0]["Version"] is DBNull
                || Convert.ToDouble(data.Rows[0]["Version"]) < StructureVersion;
        }

        /// <summary>
        /// Number of rows of a list; 0 when the table does not exist. dt and sq are reset first.
        /// </summary>
        internal static int GetCount(IDbAccessHelpers Db, DataTable dt, StringBuilder sq, string TableName, string IdColumnName)
        {
            dt.Reset();
            sq.Length = 0;
            if (!DataBaseUtils.ExistTable(Db, TableName)) return 0;
            sq.Append("SELECT [").Append(IdColumnName).Append("] FROM [").Append(TableName).Append("]");
            Db.FillTable(dt, sq.ToString());
            return dt.Rows.Count;
        }

        /// <summary>
        /// Seed rows: every fixed choice list gets one row per member of its typed table's ID enum
        /// (016) that it does not hold yet, so a new, repaired or migrated database has the keys the
        /// program relies on. Runs at every insert point and inserts nothing twice.
        /// </summary>
        internal static void Inserts(IDbAccessHelpers Db, IDataBaseUtil DbUtil, Insertpoint Point, StringBuilder sErrors = null, params object[] args)
        {
            foreach (Type table in typeof(TPersonTyp_FixedChoice).Assembly.GetTypes())
            {
                Type ids = table.GetNestedType("ID");
                if (table.Namespace != typeof(TPersonTyp_FixedChoice).Namespace || !table.Name.EndsWith("_FixedChoice")
                    || ids == null || !ids.IsEnum || !DataBaseUtils.ExistTable(Db, table.Name))
                    continue;

                string keyColumn = table.Name.Substring(1) + "ID";
                bool hasText = DataBaseUtils.ExistColumn(Db, table.Name, "Bezeichnung");
                bool hasDefaultText = DataBaseUtils.ExistColumn(Db, table.Name, "BezeichnungDefault");
                bool hasTemplate = DataBaseUtils.ExistColumn(Db, table.Name, "IsTemplate");
                bool hasDeleted = DataBaseUtils.ExistColumn(Db, table.Name, "Geloescht");

                foreach (FieldInfo member in ids.GetFields(BindingFlags.Public | BindingFlags.Static))
                {
                    int id = Convert.ToInt32(member.GetValue(null));
                    if (Db.TestExistance(table.Name, new string[] { keyColumn }, new object[] { id }))
                        continue;
                    string text = member.Name.Replace('_', ' ');
                    var columns = new System.Collections.Generic.List<string> { keyColumn };
                    var values = new System.Collections.Generic.List<object> { id };
                    if (hasText) { columns.Add("Bezeichnung"); values.Add(text); }
                    if (hasDefaultText) { columns.Add("BezeichnungDefault"); values.Add(text); }
                    if (hasTemplate) { columns.Add("IsTemplate"); values.Add(member.Name.EndsWith("_Template")); }
                    if (hasDeleted) { columns.Add("Geloescht"); values.Add(false); }
                    Db.InsertData(table.Name, columns.ToArray(), values.ToArray(), false);
                }
            }

            // The price groups of persons (022 PersonDiskret's Preisgruppe): one per article price group, of its key and name,
            // where none is (the structure check and 017's price-group settings copy the article groups' names onto them)
            if (DataBaseUtils.ExistTable(Db, "TPersonPreisGruppe_FixedChoice") && DataBaseUtils.ExistTable(Db, "TArtikelPreisGruppe_FixedChoice"))
            {
                DataTable groups = new DataTable();
                Db.FillTable(groups, "SELECT [ArtikelPreisGruppe_FixedChoiceID], [Bezeichnung], [BezeichnungDefault], [Geloescht] FROM [TArtikelPreisGruppe_FixedChoice]");
                foreach (DataRow group in groups.Rows)
                    if (!Db.TestExistance("TPersonPreisGruppe_FixedChoice", new string[] { "PersonPreisGruppe_FixedChoiceID" }, new object[] { group[0] }))
                        Db.InsertData("TPersonPreisGruppe_FixedChoice", new string[] { "PersonPreisGruppe_FixedChoiceID", "Bezeichnung", "BezeichnungDefault", "Geloescht" },
                            new object[] { group[0], group[1], group[2], group[3] }, false);
            }

            // The coins and notes of 012's count protocol (Zaehlprotokoll lists every one, value Wert_EURO), only into an empty table
            if (DataBaseUtils.ExistTable(Db, "TKassenBuchZaehlprotokollZahlungsmittel_FixedChoice")
                && GetCount(Db, new DataTable(), new StringBuilder(), "TKassenBuchZaehlprotokollZahlungsmittel_FixedChoice", "KassenBuchZaehlprotokollZahlungsmittel_FixedChoiceID") == 0)
                foreach (decimal value in new decimal[] { 0.01m, 0.02m, 0.05m, 0.10m, 0.20m, 0.50m, 1m, 2m, 5m, 10m, 20m, 50m, 100m, 200m, 500m })
                    Db.InsertData("TKassenBuchZaehlprotokollZahlungsmittel_FixedChoice", new string[] { "Bezeichnung", "Wert_EURO", "Geloescht" },
                        new object[] { value < 1m ? (value * 100m).ToString("0") + " Cent" : value.ToString("0") + " Euro", value, false }, false);
            // The dunning settings of each detail row (012 MahnHelper: Frist, Aufschlag, Vorgehen; detail n is stage n + 1):
            // 14 days from the invoice's due date, no surcharge, where no period is set yet
            if (DataBaseUtils.ExistTable(Db, "TVorgangMahnungDetail_FixedChoice"))
                foreach (int id in Enum.GetValues(typeof(TVorgangMahnungDetail_FixedChoice.ID)))
                    Db.UpdateData("TVorgangMahnungDetail_FixedChoice", "WHERE [VorgangMahnungDetail_FixedChoiceID] = @_Id AND [Frist] IS NULL",
                        new string[] { "VorgangMahnungStufe_FixedChoiceID", "Frist", "Aufschlag", "VorgangMahnungVorgehen_FixedChoiceID" },
                        new object[] { id + 1, 14, 0m, (int)TVorgangMahnungVorgehen_FixedChoice.ID.Frist_AufRechnungsdatum }, Db.CreateParameter(id, "_Id"));

            // The step of each document type in a history (027 VorgangVerwaltung.CreateCMI_DetailNew offers as follow-up only the
            // types of the history's last step or later, its templates' Dependency): offer and cost estimate 0, order confirmation 1,
            // invoice, final invoice (counted as invoice) and delivery note 2, correction and order 3; where none is set yet
            if (DataBaseUtils.ExistColumn(Db, "TVorgangTyp_FixedChoice", "Dependency"))
                foreach (int[] step in new int[][] { new[] { 0, 3, 5, 23, 25 }, new[] { 1, 7, 9 }, new[] { 2, 11, 13, 27, 29, 1 }, new[] { 3, 15, 17, 19, 21 } })
                    for (int i = 1; i < step.Length; i++)
                        Db.UpdateData("TVorgangTyp_FixedChoice", "WHERE [VorgangTyp_FixedChoiceID] = @_Id AND [Dependency] IS NULL",
                            new string[] { "Dependency" }, new object[] { step[0] }, Db.CreateParameter(step[i], "_Id"));

            // The signs the free calculation lists compute with (025 FreieBerechnungslisteDiskret reads Operator), where none is set yet
            if (DataBaseUtils.ExistColumn(Db, "TFreieBerechnungsListeOperator_FixedChoice", "Operator"))
                foreach (object[] op in new object[][] { new object[] { 1, "*" }, new object[] { 2, "/" }, new object[] { 3, "-" }, new object[] { 4, "+" } })
                    Db.UpdateData("TFreieBerechnungsListeOperator_FixedChoice", "WHERE [FreieBerechnungsListeOperator_FixedChoiceID] = @_Id AND [Operator] IS NULL",
                        new string[] { "Operator" }, new object[] { op[1] }, Db.CreateParameter(op[0], "_Id"));

            // The VAT rates and units of articles, only into an empty list. Row 1 is the "- ohne -" entry: Settings hides
            // row 1 of a choice list, moves the articles of a deleted rate to '- ohne -' (else 1) and of a deleted unit
            // to 1, the structure check sets unknown rates and units to 1. Wert is the rate as a fraction (0.19 = 19 %),
            // the text as the imports write it ("0.##%").
            if (DataBaseUtils.ExistTable(Db, "TArtikelMWSt_FixedChoice")
                && GetCount(Db, new DataTable(), new StringBuilder(), "TArtikelMWSt_FixedChoice", "ArtikelMWSt_FixedChoiceID") == 0)
                foreach (object[] rate in new object[][] { new object[] { 1, "- ohne -", 0.0 }, new object[] { 2, "19%", 0.19 }, new object[] { 3, "7%", 0.07 } })
                    Db.InsertData("TArtikelMWSt_FixedChoice", new string[] { "ArtikelMWSt_FixedChoiceID", "Bezeichnung", "Wert", "Geloescht" },
                        new object[] { rate[0], rate[1], rate[2], false }, false);
            if (DataBaseUtils.ExistTable(Db, "TArtikelEinheit_FixedChoice")
                && GetCount(Db, new DataTable(), new StringBuilder(), "TArtikelEinheit_FixedChoice", "ArtikelEinheit_FixedChoiceID") == 0)
            {
                string[] units = { "- ohne -", "Stück", "Stunde", "Pauschal", "kg", "m" };
                for (int id = 1; id <= units.Length; id++)
                    Db.InsertData("TArtikelEinheit_FixedChoice", new string[] { "ArtikelEinheit_FixedChoiceID", "Bezeichnung", "Geloescht" },
                        new object[] { id, units[id - 1], false }, false);
            }

            // The group of all articles and of all addresses (003 StdALLEGroupHandler gives every imported article and
            // address group 1, the "all" group), only into an empty list
            foreach (string[] all in new[] { new[] { "TArtikelGruppe_FixedChoice", "Alle Artikel" }, new[] { "TPersonGruppe_FixedChoice", "Alle Adressen" } })
                if (DataBaseUtils.ExistTable(Db, all[0])
                    && GetCount(Db, new DataTable(), new StringBuilder(), all[0], all[0].Substring(1) + "ID") == 0)
                    Db.InsertData(all[0], new string[] { all[0].Substring(1) + "ID", "Bezeichnung", "Geloescht", "Visible" },
                        new object[] { 1, all[1], false, true }, false);

            // The templates of new articles and free texts (011 ArtikelDiskret: NeuVonTemplate loads, Grundeinstellung
            // edits the article of type Artikel_Template / Freitext_Template): one empty article each, where none is;
            // a new article starts with 19 % and "Stück", a free text with 19 % and no unit
            if (DataBaseUtils.ExistTable(Db, "TArtikel"))
                foreach (TArtikelTyp_FixedChoice.ID type in new[] { TArtikelTyp_FixedChoice.ID.Artikel_Template, TArtikelTyp_FixedChoice.ID.Freitext_Template })
                {
                    if (!Db.TestExistance("TArtikel", new string[] { "ArtikelTyp_FixedChoiceID" }, new object[] { (int)type }))
                        Db.InsertData("TArtikel", new string[] { "ArtikelTyp_FixedChoiceID" }, new object[] { (int)type }, false);
                    Db.UpdateData("TArtikel", "WHERE [ArtikelTyp_FixedChoiceID] = @_Typ AND [ArtikelMWSt_FixedChoiceID] IS NULL AND [ArtikelEinheit_FixedChoiceID] IS NULL",
                        new string[] { "ArtikelMWSt_FixedChoiceID", "ArtikelEinheit_FixedChoiceID" },
                        new object[] { 2, type == TArtikelTyp_FixedChoice.ID.Artikel_Template ? 2 : 1 }, Db.CreateParameter((int)type, "_Typ"));
                }

            // The currencies (006 RequiredComponentsManager sets currency 1 as the Euro when no standard currency is
            // set; Settings' currency page lists them and keeps row 1 editable), only into an empty list
            if (DataBaseUtils.ExistTable(Db, "TWaehrung_FixedChoice")
                && GetCount(Db, new DataTable(), new StringBuilder(), "TWaehrung_FixedChoice", "Waehrung_FixedChoiceID") == 0)
                foreach (object[] currency in new object[][] { new object[] { 1, "Euro", "EUR", "€", true }, new object[] { 2, "US-Dollar", "USD", "$", false },
                        new object[] { 3, "Schweizer Franken", "CHF", "Fr.", false }, new object[] { 4, "Britisches Pfund", "GBP", "£", false } })
                    Db.InsertData("TWaehrung_FixedChoice", new string[] { "Waehrung_FixedChoiceID", "Bezeichnung", "Kuerzel", "Symbol", "Basic", "Geloescht" },
                        new object[] { currency[0], currency[1], currency[2], currency[3], currency[4], false }, false);

            // The templates of new letters, faxes, short letters and e-mails (020 KorrespondenzDiskret: NeuVonTemplate loads,
            // Grundeinstellung edits the letter of the even type following the document type): one empty letter each
            if (DataBaseUtils.ExistTable(Db, "TKorrespondenz"))
                foreach (TKorrespondenzTyp_FixedChoice.ID type in new[] { TKorrespondenzTyp_FixedChoice.ID.Brief_Template, TKorrespondenzTyp_FixedChoice.ID.Fax_Template,
                        TKorrespondenzTyp_FixedChoice.ID.Kurzbrief_Template, TKorrespondenzTyp_FixedChoice.ID.EMail_Template })
                    if (!Db.TestExistance("TKorrespondenz", new string[] { "KorrespondenzTyp_FixedChoiceID" }, new object[] { (int)type }))
                        Db.InsertData("TKorrespondenz", new string[] { "KorrespondenzTyp_FixedChoiceID", "Geloescht" }, new object[] { (int)type, false }, false);
            // The template of new standard letters (020 KorrespondenzVorlage: NeuVonTemplate loads the text template of type
            // Normal_Template): one empty row, where none is
            if (DataBaseUtils.ExistTable(Db, "TKorrespondenzTextVorlagen") && !Db.TestExistance("TKorrespondenzTextVorlagen", new string[] { "KorrespondenzTextVorlagenTyp_FixedChoiceID" },
                    new object[] { (int)TKorrespondenzTextVorlagenTyp_FixedChoice.ID.Normal_Template }))
                Db.InsertData("TKorrespondenzTextVorlagen", new string[] { "KorrespondenzTextVorlagenTyp_FixedChoiceID", "Geloescht" },
                    new object[] { (int)TKorrespondenzTextVorlagenTyp_FixedChoice.ID.Normal_Template, false }, false);

            // The template books of the cash book and the additional cash book (012 KassenbuchDiskret: a new book is
            // made from the book of type Normal_Template / Zusatz_Template, Grundeinstellung edits it), in euro, each
            // with its one detail row that every new line of a book starts from (DefaultRows): cash, 19 %, running number 1 (as
            // DataBaseWinOffice5 sets it in template books; a new book numbers its lines on from it)
            if (DataBaseUtils.ExistTable(Db, "TKassenBuch") && DataBaseUtils.ExistTable(Db, "TKassenBuchDetail"))
                foreach (TKassenBuchTyp_FixedChoice.ID type in new[] { TKassenBuchTyp_FixedChoice.ID.Normal_Template, TKassenBuchTyp_FixedChoice.ID.Zusatz_Template })
                    if (!Db.TestExistance("TKassenBuch", new string[] { "KassenBuchTyp_FixedChoiceID" }, new object[] { (int)type }))
                    {
                        object bookId = Db.InsertData("TKassenBuch", new string[] { "KassenBuchTyp_FixedChoiceID", "Waehrung_FixedChoiceID", "BestandAnfang", "Geloescht" },
                            new object[] { (int)type, 1, 0m, false }, true);
                        Db.InsertData("TKassenBuchDetail", new string[] { "KassenBuchID", "KassenBuchDetailTyp_FixedChoiceID", "MWSt", "LaufendeNummer", "Geloescht" },
                            new object[] { Convert.ToInt32(bookId), (int)TKassenBuchDetailTyp_FixedChoice.ID.Bar, 0.19, "1", false }, false);
                    }
            // The template of new incoming invoices (027 VorgangEingang: NeuVonTemplate loads, Grundeinstellung edits the
            // invoice of type Standard_Template), where none is
            if (DataBaseUtils.ExistTable(Db, "TVorgangEingang") && !Db.TestExistance("TVorgangEingang", new string[] { "VorgangEingangTyp_FixedChoiceID" },
                    new object[] { (int)TVorgangEingangTyp_FixedChoice.ID.Standard_Template }))
                Db.InsertData("TVorgangEingang", new string[] { "VorgangEingangTyp_FixedChoiceID", "LaufendeNummer", "BestandGebucht", "Geloescht" },
                    new object[] { (int)TVorgangEingangTyp_FixedChoice.ID.Standard_Template, 0, false, false }, false);
            // The templates of new customers, suppliers, agents and own data (022 PersonDiskret/PersonEigen: NeuVonTemplate
            // loads, Grundeinstellung edits the person of type *_Template): one empty person each, where none is, with its
            // empty additions row and its assignment to the group of all addresses (1), which a new person copies (the own data's
            // TPersonEigenZusaetze, the others' TPersonFremdZusaetze: the prints' own company and recipient, the open items and
            // dunning find the person through it; group 1: 020's serial letter lists "Alle Fremdadressen" by it)
            if (DataBaseUtils.ExistTable(Db, "TPerson"))
                foreach (TPersonTyp_FixedChoice.ID type in new[] { TPersonTyp_FixedChoice.ID.Kunde_Template, TPersonTyp_FixedChoice.ID.Lieferant_Template,
                        TPersonTyp_FixedChoice.ID.Vertreter_Template, TPersonTyp_FixedChoice.ID.Eigen_Template })
                    if (!Db.TestExistance("TPerson", new string[] { "PersonTyp_FixedChoiceID" }, new object[] { (int)type }))
                    {
                        object template = Convert.ToInt32(Db.InsertData("TPerson", new string[] { "PersonTyp_FixedChoiceID", "Geloescht" }, new object[] { (int)type, false }, true));
                        Db.InsertData(type == TPersonTyp_FixedChoice.ID.Eigen_Template ? "TPersonEigenZusaetze" : "TPersonFremdZusaetze", new string[] { "PersonID" },
                            new object[] { template }, false);
                        Db.InsertData("TPersonGruppenZuordnung", new string[] { "PersonID", "PersonGruppe_FixedChoiceID" }, new object[] { template, 1 }, false);
                    }
            // The templates of new payments (028 ZahlungsVorgangDiskret: NeuVonTemplate loads, Grundeinstellung edits the
            // payment of the even type following the payment kind): one empty payment each, where none is
            if (DataBaseUtils.ExistTable(Db, "TZahlungsverkehrVorgang"))
                foreach (TZahlungsverkehrVorgangTyp_FixedChoice.ID type in Enum.GetValues(typeof(TZahlungsverkehrVorgangTyp_FixedChoice.ID)))
                    if (type.ToString().EndsWith("_Template") && !Db.TestExistance("TZahlungsverkehrVorgang", new string[] { "ZahlungsverkehrVorgangTyp_FixedChoiceID" }, new object[] { (int)type }))
                        Db.InsertData("TZahlungsverkehrVorgang", new string[] { "ZahlungsverkehrVorgangTyp_FixedChoiceID", "Geloescht", "Gedruckt" },
                            new object[] { (int)type, false, false }, false);

            // The categories of 017 Settings (CallID = KIT.Settings.<ConfigId>; editor type 1 = choice list,
            // 3 = own page): DataSetKey gives its view KIT.Settings_<DataSetKey>.Allgemein.
            if (DataBaseUtils.ExistTable(Db, "TSettingsMapping") && GetCount(Db, new DataTable(), new StringBuilder(), "TSettingsMapping", "SettingsMappingID") == 0)
                foreach (string[] m in SettingsMappings)
                    Db.InsertData("TSettingsMapping", new string[] { "CallID", "SettingsEditorTyp_FixedChoiceID", "DataSetKey_Name", "GUI_Name", "Table_Name", "SortField_Name", "Config_Name" },
                        new object[] { "KIT.Settings." + m[0], int.Parse(m[1]), m[2], m[3], m[4], m[5], m[0] }, false);
            // Settings hides row 1 of a look-up or choice list but the currencies, price groups and document types
            // (row 2 too of the surcharges): those rows are reserved
            foreach (string[] m in SettingsMappings)
                for (int id = 1; id <= (m[4] == "TVorgangZuschlagAbzugArt_LookUp" ? 2 : 1); id++)
                    if ((m[4].EndsWith("_LookUp") || m[4].EndsWith("_Choice") || m[4].EndsWith("_FixedChoice")) && m[4] != "TWaehrung_FixedChoice"
                        && m[4] != "TArtikelPreisGruppe_FixedChoice" && m[4] != "TVorgangTyp_FixedChoice" && DataBaseUtils.ExistTable(Db, m[4])
                        && !Db.TestExistance(m[4], new string[] { m[4].Substring(1) + "ID" }, new object[] { id }))
                        Db.InsertData(m[4], new string[] { m[4].Substring(1) + "ID" }, new object[] { id }, false);
        }

        private static readonly string[][] SettingsMappings =
        {
            new[] { "Person_Anrede", "1", "Person_Anrede", "Anrede", "TPersonAnrede_LookUp", "Bezeichnung" },
            new[] { "Person_Titel", "1", "Person_Titel", "Titel", "TPersonTitel_LookUp", "Bezeichnung" },
            new[] { "Person_Land", "1", "Person_Land", "Land", "TPersonLand_LookUp", "Bezeichnung" },
            new[] { "Person_Gruppen", "1", "Person_Gruppe", "Adressgruppen", "TPersonGruppe_FixedChoice", "Bezeichnung" },
            new[] { "Vorgang_Versandart", "1", "Vorgang_VersandArt", "Versandart", "TVorgangVersandArt_FixedChoice", "Bezeichnung" },
            new[] { "Vorgang_Bestellart", "1", "Vorgang_BestellArt", "Bestellart", "TVorgangBestellArt_FixedChoice", "Bezeichnung" },
            new[] { "Vorgang_Zahlungsart", "1", "Vorgang_ZahlungsArt", "Zahlungsart", "TVorgangZahlungsArt_FixedChoice", "Bezeichnung" },
            new[] { "Vorgang_Kopftext", "1", "Vorgang_KopfText", "Kopftexte", "TVorgangKopfText_LookUp", "TextSort" },
            new[] { "Vorgang_Fusstext", "1", "Vorgang_FussText", "Fußtexte", "TVorgangFussText_LookUp", "TextSort" },
            new[] { "Vorgang_Zahlungsziel", "1", "Vorgang_ZahlungsZiel", "Zahlungsziele", "TVorgangZahlungsZiel_Choice", "Bezeichnung" },
            new[] { "Vorgang_Skonto", "1", "Vorgang_Skonto", "Skonto", "TVorgangSkonto_Choice", "Bezeichnung" },
            new[] { "Vorgang_ZuschlagAbzugVRB", "1", "Vorgang_ZuschlagAbzugArtVRB", "Zuschläge/Abzüge vor Rechnungsbetrag", "TVorgangZuschlagAbzugArt_LookUp", "Bezeichnung" },
            new[] { "Vorgang_ZuschlagAbzugNRB", "1", "Vorgang_ZuschlagAbzugArtNRB", "Zuschläge/Abzüge nach Rechnungsbetrag", "TVorgangZuschlagAbzugArt_LookUp", "Bezeichnung" },
            new[] { "Vorgang_EingangRG", "1", "Vorgang_EingangGegenstand", "Eingangsrechnung Gegenstand", "TVorgangEingangGegenstand_LookUp", "Bezeichnung" },
            new[] { "Vorgang_EingangKonto", "1", "Vorgang_EingangKonto", "Eingangsrechnung Konto", "TVorgangEingangKonto_FixedChoice", "Bezeichnung" },
            new[] { "Kassenbuch_Verwendungszweck", "1", "Kassenbuch_Verwendung", "Kassenbuch Verwendungszweck", "TKassenBuchVerwendung_LookUp", "Bezeichnung" },
            new[] { "Kassenbuch_Konto", "1", "Kassenbuch_Konto", "Kassenbuch Konto", "TKassenBuchKonto_LookUp", "Bezeichnung" },
            new[] { "Artikel_MWSt", "1", "Artikel_MWSt", "Mehrwertsteuer", "TArtikelMWSt_FixedChoice", "Bezeichnung" },
            new[] { "Artikel_Einheit", "1", "Artikel_Einheit", "Einheiten", "TArtikelEinheit_FixedChoice", "Bezeichnung" },
            new[] { "Artikel_Gruppen", "1", "Artikel_Gruppe", "Artikelgruppen", "TArtikelGruppe_FixedChoice", "Bezeichnung" },
            new[] { "Artikel_Lagerort", "1", "Artikel_LagerOrt", "Lagerorte", "TLagerOrt_FixedChoice", "Bezeichnung" },
            new[] { "Vorgang_Vorgangsnummern", "3", "Vorgang_Nummern", "Auftragsnummern", "TVorgangNummer", "VorgangTyp_FixedChoiceID" },
            new[] { "Vorgang_Typ", "3", "Vorgang_Typ", "Auftragstypen", "TVorgangTyp_FixedChoice", "VorgangTyp_FixedChoiceID" },
            new[] { "Artikel_Preisgruppen", "3", "Artikel_PreisGruppe", "Preisgruppen", "TArtikelPreisGruppe_FixedChoice", "ArtikelPreisGruppe_FixedChoiceID" },
            new[] { "Person_Kundennummern", "3", "Person_Nummern", "Kundennummern", "TPersonNummer", "PersonTyp_FixedChoiceID" },
            new[] { "Vorgang_Waehrung", "3", "Vorgang_Waehrung", "Währung", "TWaehrung_FixedChoice", "Bezeichnung" },
            new[] { "Netzwerk", "3", "", "Netzwerk", "", "" },
            new[] { "Sucheinstellungen", "3", "", "Sucheinstellungen", "", "" },
        };
    }
}
