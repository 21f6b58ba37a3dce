/*
 * Declares the constants and fields of PersonVerwaltung, a sealed partial master-detail window
 * derived from Wo5MasterDetailFiltered. String constants name plugin IDs, print categories with
 * their display texts, dataset keys and detail page names, and they match by exact text, so case
 * and umlauts matter. Static fields hold table names, primary-key column names, query fields and
 * sort definitions shared by every instance. Each instance keeps its own database sessions, column
 * references, state flags and controls. Static initializers in one file run in the order written,
 * so a static field that reads another static field must stay below it.
 */
#region usings

using System;
using System.ComponentModel;
using System.Data;
using System.Data.Common;
using System.IO;
using System.IO.Compression;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using IxvoTia.OfficeKit.Data;
using IxvoTia.OfficeKit.Data.Conditions;
using IxvoTia.OfficeKit.Data.Conditions.Objects;
using IxvoTia.OfficeKit.Data.Conditions.Sorting;
using IxvoTia.OfficeKit.GUIBase.BaseForms;
using IxvoTia.OfficeKit.Helpers;
using IxvoTia.OfficeKit.Krypton.Navigator;
using IxvoTia.OfficeKit.Krypton.Toolkit;
using IxvoTia.OfficeKit.Plugin;
using IxvoTia.OfficeKit.Shared;
using static IxvoTia.OfficeKit.UserAccessRights;
using IxvoTia.Wo5.Constants;
using IxvoTia.Wo5.GUIBase;
using IxvoTia.Wo5.GUITools;
#endregion

namespace IxvoTia.Wo5.Personen
{
	public sealed partial class PersonVerwaltung : Wo5MasterDetailFiltered
	{
		#region Konstanten

		// The format has four parts, with a dot after the first part only. For example, "KIT",
		// "Vorgang", "Diskret" and "" give "KIT.VorgangDiskret", the same shape as the plugin IDs
		// below.
		private const string CreationIdFormat = "{0}.{1}{2}{3}";
		/// <summary>
		/// The five plugin IDs share the "KIT." prefix and are compared as whole strings, so their
		/// casing must stay exactly as written.
		/// </summary>
		private const string CompanyID_PluginID_Korrespondenz = "KIT.KorrespondenzDiskret";
		private const string CompanyID_PluginID_Vorgang = "KIT.VorgangDiskret";
		private const string CompanyID_PluginID_PersonDiskret = "KIT.PersonDiskret";
		private const string CompanyID_PluginID_PersonEigen = "KIT.PersonEigen";
		private const string CompanyID_PluginID_OffenePostenVerwaltung = "KIT.OffenePosten";

		#region ... History-Kategorien und -Anzeigenamen ...

		// Print categories are keys, and the display names are the texts shown to the user. Each
		// category has a display constant with the same suffix, so add or rename them in pairs.
		private const string PrintCategory_Adressen = "Adressen";
		private const string PrintCategory_Stammdaten = "Stammdaten";
		private const string PrintCategory_Stammdaten_JedesAufSeite = "StammdatenJedesAufSeite";
		private const string PrintCategory_Eti70x50_8_MitStammdaten = "Eti70x50_8";
		private const string PrintCategory_Eti70x42_2_MitStammdaten = "Eti70x42_2";
		private const string PrintCategory_Eti148x105_MitStammdaten = "Eti148x105";
		private const string PrintCategory_Eti70x50_8_MitLieferdaten = "Eti70x50_8_mLD";
		private const string PrintCategory_Eti70x42_2_MitLieferdaten = "Eti70x42_2_mLD";
		private const string PrintCategory_Eti148x105_MitLieferdaten = "Eti148x105_mLD";
		/// <summary>
		/// The category key is shorter than its display text "Visitenkarten". Lookups use the key,
		/// so changing the display text alone leaves existing keys valid.
		/// </summary>
		private const string PrintCategory_VKarten = "VKarten";

		private const string PrintDisplay_Adressen = "Adressen";
		private const string PrintDisplay_Stammdaten = "Adress-Stammdaten";
		private const string PrintDisplay_Stammdaten_JedesAufSeite = "Adress-Stammdaten (jede Adresse eine Seite)";
		private const string PrintDisplay_Eti70x50_8_MitStammdaten = "Adress-Etiketten (70,0 x 50,8)";
		private const string PrintDisplay_Eti70x42_2_MitStammdaten = "Adress-Etiketten (70,0 x 42,2)";
		private const string PrintDisplay_Eti148x105_MitStammdaten = "Versand-Etiketten (148,0 x 105,0)";
		private const string PrintDisplay_Eti70x50_8_MitLieferdaten = "Adress-Etiketten (70,0 x 50,8) mit Lieferdaten";
		private const string PrintDisplay_Eti70x42_2_MitLieferdaten = "Adress-Etiketten (70,0 x 42,2) mit Lieferdaten";
		private const string PrintDisplay_Eti148x105_MitLieferdaten = "Versand-Etiketten (148,0 x 105,0) mit Lieferdaten";
		private const string PrintDisplay_VKarten = "Visitenkarten";

		// Categories for printing from the detail pages. The keys stay in plain ASCII, while their
		// display texts below carry umlauts.
		private const string PrintCategory_Vorgaenge = "Vorgaenge";
		private const string PrintCategory_Korrespondenz = "Schriftverkehr";
		private const string PrintCategory_Umsaetze = "Umsaetze";
		private const string PrintCategory_ArtikelBezug_Kunde = "ArtikelBezugK";
		private const string PrintCategory_ArtikelVon_Lieferant = "ArtikelVonLie";
		private const string PrintCategory_ArtikelMitAllenPreisenVon_Lieferant = "AllePreiseVonLie";
		private const string PrintCategory_KundenVon_Vertreter = "KundenVonV";
		private const string PrintCategory_OffenePosten = "OffenePosten";

		/// <summary>
		/// The key says Vorgaenge, but the user sees "Aufträge", so a search for the displayed word
		/// does not find this key.
		/// </summary>
		private const string PrintDisplay_Vorgaenge = "Aufträge";
		/// <summary>
		/// Here key and display text are the same string, "Schriftverkehr", although the constants
		/// carry the suffix Korrespondenz.
		/// </summary>
		private const string PrintDisplay_Korrespondenz = "Schriftverkehr";
		private const string PrintDisplay_Umsaetze = "Umsätze";
		private const string PrintDisplay_ArtikelAngeboten_Kunde = "angebotene Artikel";
		private const string PrintDisplay_ArtikelBezug_Kunde = "gekaufte Artikel";
		private const string PrintDisplay_ArtikelVon_Lieferant = "Artikel eines Lieferanten";
		private const string PrintDisplay_ArtikelMitAllenPreiseVon_Lieferant = "Preisliste (alle Preise) eines Lieferanten";
		private const string PrintDisplay_KundenVon_Vertreter = "Kunden eines Vertreters";
		private const string PrintDisplay_OffenePosten = "Offene Posten";
		#endregion

		#region ... DataSet-Anzeigenamen ...

		// A base key and two indexed variants. The trailing digit is part of the key text.
		private const string DataSetKey_ArtikelMitAllenPreisen = "ArtikelMitAllenPreisen";
		private const string DataSetKey_ArtikelMitAllenPreisen0 = "ArtikelMitAllenPreisen0";
		private const string DataSetKey_ArtikelMitAllenPreisen1 = "ArtikelMitAllenPreisen1";
		// Each page name equals the name of its page field further down, such as
		// PageDetailKorrespondenz. Rename both together, or the name no longer matches the
		// control.
		private const string PageName_PageDetailStammdatenFremd = "PageDetailStammdatenFremd";
		private const string PageName_PageDetailKorrespondenz = "PageDetailKorrespondenz";
		private const string PageName_PageDetailVorgaenge = "PageDetailVorgaenge";
		private const string PageName_PageDetailUmsaetze = "PageDetailUmsaetze";
		private const string PageName_PageDetailArtikel0 = "PageDetailArtikel0";
		private const string PageName_PageDetailArtikel = "PageDetailArtikel";
		private const string PageName_PageDetailKundenVonV = "PageDetailKundenVonV";
		private const string PageName_PageDetailOffenePosten = "PageDetailOffenePosten";
		private const string PageName_PageDetailStammdatenEigen = "PageDetailStammdatenEigen";
		private const string PageName_PageDetailVerknuepfteDateien = "PageDetailVerknuepfteDateien";
		/// <summary>
		/// Foreign addresses use dataset key "Fremdadressen" and own addresses use "Eigeneadressen"
		/// at DataSetKey_PersonenEigen.
		/// </summary>
		private const string DataSetKey_PersonenFremd = "Fremdadressen";
		// Both main tables are named TPerson, the same as DataSet_PersonenEigenMain, so only the
		// dataset keys Fremdadressen and Eigeneadressen tell foreign and own addresses apart. Keep
		// those two keys distinct.
		private const string DataSet_PersonenFremdMain = "TPerson";
		/// <summary>
		/// These three page names are plain singular nouns. Unlike the PageName_PageDetail
		/// constants above, they do not equal a field name in this class.
		/// </summary>
		private const string PageName_Kunden = "Kunde";
		private const string PageName_Lieferanten = "Lieferant";
		private const string PageName_Vertreter = "Vertreter";
		// Filter text for one address-type page. The placeholder is unquoted, so it must receive a
		// number: 2 gives "[PersonTyp_FixedChoiceID] = 2". A text value would need its own
		// quoting.
		private const string PageConditionFormat = "[PersonTyp_FixedChoiceID] = {0}";
		/// <summary>
		/// The dataset key is "Korrespondenz", while the matching print category is
		/// "Schriftverkehr", so one string cannot serve both lookups.
		/// </summary>
		private const string DataSetKey_Korrespondenz = "Korrespondenz";
		// Dataset keys are exact strings and keep their umlauts. The print categories "Umsaetze"
		// and "Vorgaenge" do not, so the two sets are separate and not interchangeable.
		private const string DataSetKey_Umsaetze = "Umsätze";
		private const string DataSetKey_Vorgaenge = "Vorgänge";
		/// <summary>
		/// This key has the same text as the print category PrintCategory_KundenVonV, unlike the
		/// Umsätze, Vorgänge and Offeneposten keys.
		/// </summary>
		private const string DataSetKey_KundenVonV = "KundenVonV";
		// The key has a lower-case p, so it differs from the print category "OffenePosten" only in
		// case.
		private const string DataSetKey_OffenePosten = "Offeneposten";
		private const string DataSetKey_PersonenEigen = "Eigeneadressen";
		private const string DataSet_PersonenEigenMain = "TPerson";
		/// <summary>
		/// Page name for own addresses, the counterpart of the three type pages Kunde, Lieferant
		/// and Vertreter.
		/// </summary>
		private const string PageName_Eigen = "EigeneDaten";
		/// <summary>
		/// The leading underscore is part of the column name and must be kept when the name is
		/// matched.
		/// </summary>
		private const string ColumnName_ArtikelDatumsFilter = "_i_fs_Datum";
		#endregion
		#endregion

		#region Felder

		#region ... File ...

		// The regex is static and shared by all instances, while the line array is per instance.
		private static Regex rgxLines = new IxvoTia.RegularExpression.FindLineBreakesParser();
		/// <summary>
		/// Per-instance line array, null until a value is assigned.
		/// </summary>
		private string[] sLines;
		#endregion

		#region ... Allgemeine Felder ...

		private OKGrid _dgv;

		private IDbAccessHelpers dbAH;

		/// <summary>
		/// Two separate table references. Both start as null, so reading either before it is
		/// assigned throws on member access.
		/// </summary>
		private DataTable CurrentTable;
		private DataTable Table;

		private DataColumnParser.ColumnMappingDictionary Mapping;

		// These are static, so every open instance of this window shares the same column names, as
		// it does the table names and query fields further down.
		private static string Col_ColumnName_PersonID = new IxvoTia.OfficeKit.DataBase.DataTableTyping.TPerson().PrimaryKey;
		/// <summary>
		/// Each of these initializers builds a typing object once, at type initialization, just to
		/// read its PrimaryKey.
		/// </summary>
		private static string Col_ColumnName_VorgangID = new IxvoTia.OfficeKit.DataBase.DataTableTyping.TVorgang().PrimaryKey;
		private static string Col_ColumnName_KorrespondenzID = new IxvoTia.OfficeKit.DataBase.DataTableTyping.TKorrespondenz().PrimaryKey;
		private static string Col_ColumnName_PersonGruppe_FixedChoiceID = new IxvoTia.OfficeKit.DataBase.DataTableTyping.TPersonGruppe_FixedChoice().PrimaryKey;
		/// <summary>
		/// Unlike its neighbours, this column name is a literal and not read from a typing class.
		/// PersonID_Related further down reads it while initializing, and it works only because
		/// this line comes first.
		/// </summary>
		private static string Col_ColumnName_PersonID_Related = "PersonID_Related";

		/// <summary>
		/// Two separate flags, one for foreign and one for own addresses. Both start false, so each
		/// mapping state is tracked on its own.
		/// </summary>
		private bool FremdMappingDone;
		private bool EigenMappingDone;

		#region ... Columns der Fremdadressen ...

		// The Col_L group below repeats these address fields from Anrede to Land, but without
		// AnredeInKorrespondenz.
		private DataColumn Col_FAnrede;
		private DataColumn Col_FAnredeInKorrespondenz;
		private DataColumn Col_FTitel;
		private DataColumn Col_FVorname;
		private DataColumn Col_FNachname;
		private DataColumn Col_FFirma;
		private DataColumn Col_FZusatz1;
		private DataColumn Col_FZusatz2;
		private DataColumn Col_FStrasse;
		private DataColumn Col_FPLZ;
		private DataColumn Col_FOrt;
		private DataColumn Col_FLand;


		private DataColumn Col_LAnrede;
		private DataColumn Col_LTitel;
		private DataColumn Col_LVorname;
		private DataColumn Col_LNachname;
		private DataColumn Col_LFirma;
		private DataColumn Col_LZusatz1;
		private DataColumn Col_LZusatz2;
		private DataColumn Col_LStrasse;
		private DataColumn Col_LPLZ;
		private DataColumn Col_LOrt;
		private DataColumn Col_LLand;

		/// <summary>
		/// Contact data and numbers of a foreign address. The own-address group has no telephone,
		/// fax, mobile, email or web columns.
		/// </summary>
		private DataColumn Col_FTelefon1;
		private DataColumn Col_FTelefon2;
		private DataColumn Col_FFax;
		private DataColumn Col_FMobil;
		private DataColumn Col_FEmail;
		private DataColumn Col_FWww;
		private DataColumn Col_FUStIdNr;
		private DataColumn Col_FNummer;
		private DataColumn Col_FNummerBeiPerson;

		/// <summary>
		/// The own-address account group at Col_EKBank has the same seven K columns, from Bank to
		/// BIC, but no Mandatsref or G columns.
		/// </summary>
		private DataColumn Col_FKBank;
		private DataColumn Col_FKInhaber;
		private DataColumn Col_FKBLZ;
		private DataColumn Col_FKKonto;
		private DataColumn Col_FKBezeichnung;
		private DataColumn Col_FKIBAN;
		private DataColumn Col_FKBIC;
		private DataColumn Col_FMandatsrefNr;
		private DataColumn Col_FGBezeichnung;
		private DataColumn Col_FGVisible;

		private DataColumn Col_FBemerkung;
		private DataColumn Col_FSuchnotiz;

		/// <summary>
		/// This column lacks the F prefix, although it sits among the foreign-address columns.
		/// </summary>
		private DataColumn Col_PersonBewertung_FixedChoiceID;
		#endregion ... Columns der Fremdadressen ...

		#region ... Columns der Eigenadressen ...

		// Own addresses have no Anrede columns. Instead they add footer texts, a signature, a
		// short sender line and a logo.
		private DataColumn Col_ETitel;
		private DataColumn Col_EVorname;
		private DataColumn Col_ENachname;
		private DataColumn Col_EFirma;
		private DataColumn Col_EZusatz1;
		private DataColumn Col_EZusatz2;
		private DataColumn Col_EStrasse;
		private DataColumn Col_EPLZ;
		private DataColumn Col_EOrt;
		private DataColumn Col_ELand;
		private DataColumn Col_EUStIdNr;
		private DataColumn Col_EFusszeilenText1;
		private DataColumn Col_EFusszeilenText2;
		private DataColumn Col_EFusszeilenText3;
		private DataColumn Col_EFusszeilenText4;
		private DataColumn Col_ESignatur;
		private DataColumn Col_EAnschriftAbsenderKurz;
		private DataColumn Col_ELogo;

		private DataColumn Col_EKBank;
		private DataColumn Col_EKInhaber;
		private DataColumn Col_EKBLZ;
		private DataColumn Col_EKKonto;
		private DataColumn Col_EKBezeichnung;
		private DataColumn Col_EKIBAN;
		private DataColumn Col_EKBIC;
		#endregion ... Columns der Eigenadressen ...

		#region ... Columns der Korrespondenz ...

		/// <summary>
		/// Five column references for correspondence rows, apart from the foreign- and own-address
		/// groups.
		/// </summary>
		private DataColumn Col_KorrespondenzTyp_FixedChoiceID;
		private DataColumn Col_Text;
		private DataColumn Col_Anlage;
		private DataColumn Col_Bitte;
		private DataColumn Col_PNr;
		#endregion ... Columns der Korrespondenz ...

		#endregion ... Allgemeine Felder ...

		#region ... Detail-Tabellen & zugehörige Felder ...

		/// <summary>
		/// Ten menu items, one for each PageName_PageDetail constant, with the same suffixes from
		/// StammdatenFremd to VerknuepfteDateien.
		/// </summary>
		private OKToolStripMenuItem MenuItem_DetailStammdatenFremd;
		private OKToolStripMenuItem MenuItem_DetailVorgaenge;
		private OKToolStripMenuItem MenuItem_DetailKorrespondenz;
		private OKToolStripMenuItem MenuItem_DetailUmsaetze;
		private OKToolStripMenuItem MenuItem_DetailArtikel0;
		private OKToolStripMenuItem MenuItem_DetailArtikel;
		private OKToolStripMenuItem MenuItem_DetailKundenVonV;
		private OKToolStripMenuItem MenuItem_DetailOffenePosten;
		private OKToolStripMenuItem MenuItem_DetailStammdatenEigen;
		private OKToolStripMenuItem MenuItem_DetailVerknuepfteDateien;
		#endregion

		#region ... Table- and Columnnames ...

		/// <summary>
		/// Static table names are read by the static query fields below. Each must be declared
		/// above its users, because static initializers run in written order, and a user declared
		/// earlier would read null.
		/// </summary>
		private static string TableName_Vorgang = new IxvoTia.OfficeKit.DataBase.DataTableTyping.TVorgang().Name;
		private static string TableName_Person = new IxvoTia.OfficeKit.DataBase.DataTableTyping.TPerson().Name;
		/// <summary>
		/// Unlike its neighbours it has no initializer, so it stays null until code assigns it.
		/// </summary>
		private static string TableName_Artikel;
		private static string TableName_Korrespondenz = new IxvoTia.OfficeKit.DataBase.DataTableTyping.TKorrespondenz().Name;
		private static string TableName_ZahlungsverkehrKonto = new IxvoTia.OfficeKit.DataBase.DataTableTyping.TZahlungsverkehrKonto().Name;
		private static string TableName_PersonGruppenZuordnung = new IxvoTia.OfficeKit.DataBase.DataTableTyping.TPersonGruppenZuordnung().Name;
		private static string TableName_PersonRelationZuPerson = new IxvoTia.OfficeKit.DataBase.DataTableTyping.TPersonRelationZuPerson().Name;

		// Held per instance, unlike the static fields and conditions further down.
		private SqlConditionObject<bool> PersonID_FremdDetailGleichMaster;
		private SqlConditionObject<bool> PersonID_RelatedGleichMaster;

		#endregion

		#endregion

		#region ... Local methods ...

		/// <summary>
		/// Holds the master's person ID as a literal for conditions. It is null until assigned.
		/// </summary>
		private LITERAL<int> PersonIDMaster;

		/// <summary>
		/// Both refresh flags start false and are kept as two separate values per instance.
		/// </summary>
		private bool IsRefreshing;
		private bool WasRefreshing;
		/// <summary>
		/// Both arrays start null and are per instance.
		/// </summary>
		private string[] CurrentValues;
		private DataRow[] Rows;
		#endregion

		#region ... Vorgänge eines Kunden ...

		// Field and sort definitions are static and shared by all instances. The sessions beside
		// them are per instance, so each window runs its detail queries in its own session.
		private static FULLYQUALIFIEDFIELD<int> VorgangNummer;
		private static FULLYQUALIFIEDFIELD<int> NachName;
		/// <summary>
		/// Reads TableName_Vorgang, which is declared further up and therefore already set when
		/// this line runs.
		/// </summary>
		private static FULLYQUALIFIEDFIELD<int> PersonID_FremdDetailVorgang = new FULLYQUALIFIEDFIELD<int>(TableName_Vorgang, "PersonID_Fremd");
		/// <summary>
		/// Depends on TableName_PersonRelationZuPerson and Col_ColumnName_PersonID_Related, both
		/// declared above. If either moved below, this field would be built with a null name.
		/// </summary>
		private static FULLYQUALIFIEDFIELD<int> PersonID_Related = new FULLYQUALIFIEDFIELD<int>(TableName_PersonRelationZuPerson, Col_ColumnName_PersonID_Related);

		/// <summary>
		/// The static sort starts null, while the session beside it belongs to each window.
		/// </summary>
		private static SORT VorgaengeEinesKundenSorting;
		private DbManager.ISession _SessionVorgaengeEinesKunden;
		#endregion

		#region ... Korrespondenz eines Kunden ...

		/// <summary>
		/// Datum, Betreff and the sort start null, since none of them has an initializer.
		/// </summary>
		private static FULLYQUALIFIEDFIELD<DateTime> Datum;
		private static FULLYQUALIFIEDFIELD<string> Betreff;
		private static SORT KorrespondenzEinesKundenSorting;
		/// <summary>
		/// Both Vorgang and Korrespondenz tables have a column named "PersonID_Fremd". The two
		/// fields keep them apart by the table name that qualifies each.
		/// </summary>
		private static FULLYQUALIFIEDFIELD<int> PersonID_FremdDetailKorrespondenz = new FULLYQUALIFIEDFIELD<int>(TableName_Korrespondenz, "PersonID_Fremd");
		private DbManager.ISession _SessionKorrespondenzEinesKunden;
		#endregion

		#region ... Umsätze eines Kunden ...
		/// <summary>
		/// Static sort and per-instance session, the same pattern as the two regions above.
		/// </summary>
		private static SORT UmsaetzeEinesKundenSorting;
		private DbManager.ISession _SessionUmsaetzeEinesKunden;
		#endregion

		#region ... kunden einens Vertreter ...

		/// <summary>
		/// This region has a session but no static sort of its own.
		/// </summary>
		private DbManager.ISession _SessionKundenEinesVertreters;
		#endregion

		#region ... OffenePosten ...

		/// <summary>
		/// The static sort starts null, and the session beside it is per instance.
		/// </summary>
		private static SORT OffenePostenEinesKundenSorting;
		private DbManager.ISession _SessionOffenePostenEinesKunden;
		#endregion

		#region ... _path_VerknuepfteDateien_Detail ...

		/// <summary>
		/// Per-instance path for the linked-files detail, null until assigned.
		/// </summary>
		private string _path_VerknuepfteDateien_Detail;
		#endregion

		#region ... Gruppenzuordnung ...

		/// <summary>
		/// Reads TableName_PersonGruppenZuordnung and Col_ColumnName_PersonGruppe_FixedChoiceID,
		/// both declared above, so both are set by the time this line runs.
		/// </summary>
		private static FULLYQUALIFIEDFIELD<int> Gruppe = new FULLYQUALIFIEDFIELD<int>(TableName_PersonGruppenZuordnung, Col_ColumnName_PersonGruppe_FixedChoiceID);
		/// <summary>
		/// As SQL conditions, FALSE matches no rows and TRUE matches every row. The two constants
		/// therefore stand for none and all persons.
		/// </summary>
		private static SqlConditionObject<bool> NoPersonen = CONST_LITERAL.FALSE_BOOL;
		private static SqlConditionObject<bool> AllePersonen = CONST_LITERAL.TRUE_BOOL;
		#endregion

		#region Properties

		/// <summary>
		/// Per-instance state. The ticket starts null and both flags start false.
		/// </summary>
		private ArrayKey RefreshOnDemandDetailDataTicket;
		private bool _MainCall;
		private Local_CallType_PrintSend PrintContext;
		private bool DetailDataNeeded;
		#endregion

		#region Steuerelemente

		/// <summary>
		/// Container for components of the form. The field starts null.
		/// </summary>
		private IContainer components;
		private OKNavigator OkNavigatorDetail;
		private OKGrid DGVDetailArtikel;
		private OKGrid DGVMainPersonenFremd;
		private OKGrid DGVDetailOffenePosten;
		private OKGrid DGVMainPersonenEigen;
		private OKGrid DGVDetailUmsaetze;
		/// <summary>
		/// The foreign-address layout holds five header and rich-text-box pairs: Zusaetze,
		/// Lieferdaten, Hauptdaten, Bemerkungen and Konto.
		/// </summary>
		private TableLayoutPanel LPDetailStammdatenFremd;
		private OKHeader HDetailFremdZusaetze;
		private OKHeader HDetailFremdLieferdaten;
		private OKHeader HDetailFremdHauptdaten;
		private OKRichTextBox RtfDetailFremdHauptdaten;
		private OKHeader HDetailFremdBemerkungen;
		private OKRichTextBox RtfDetailFremdLieferdaten;
		private OKRichTextBox RtfDetailFremdZusaetze;
		private OKRichTextBox RtfDetailFremdBemerkungen;
		private OKHeader HDetailFremdKonto;
		private OKRichTextBox RtfDetailFremdKonto;
		/// <summary>
		/// The own-address layout pairs headers with rich text boxes. The logo header goes with a
		/// group and a logo box instead, and the account header is named Konten, not Konto.
		/// </summary>
		private TableLayoutPanel LPDetailStammdatenEigen;
		private OKRichTextBox RtfDetailEigenHauptdaten;
		private OKHeader HDetailEigenZusaetze;
		private OKHeader HDetailEigenLogo;
		private OKHeader HDetailEigenHauptdaten;
		private OKRichTextBox RtfDetailEigenZusaetze;
		private OKHeader HDetailEigenKonten;
		private OKRichTextBox RtfDetailEigenKonto;
		private OKGroup GEigenLogo;
		private OKLogoBox PBEigenLogo;
		/// <summary>
		/// The correspondence page has a grid and two rich text boxes, RtfDetailKurzBrief and
		/// RtfDetailKorrespondenz, under one header.
		/// </summary>
		private OKGrid DGVDetailKorrespondenz;
		private OKRichTextBox RtfDetailKurzBrief;
		private OKHeader HDetailKorrespondenz;
		private TableLayoutPanel LPDetailKorrespondenz;
		private OKRichTextBox RtfDetailKorrespondenz;
		/// <summary>
		/// The four detail commands Print, New, Edit and Delete match the four detail buttons
		/// BtnPrintDetail to BtnNewDetail below.
		/// </summary>
		private OKCommand CmdPrintDetail;
		private OKCommand CmdNewDetail;
		private OKCommand CmdEditDetail;
		private OKCommand CmdDeleteDetail;
		private OKGrid DGVDetailVorgaenge;
		private OKContextMenu ContextMenuDetail;
		private OKCommand CmdSetEigenAsStandard;
		private OKGroup OkDetailButtonBar;
		private OKButton BtnPrintDetail;
		private OKButton BtnDeleteDetail;
		private OKButton BtnEditDetail;
		private OKButton BtnNewDetail;
		/// <summary>
		/// A plain Label, not a button, despite the Btn prefix.
		/// </summary>
		private Label BtnDetailsInfo;
		private OKGrid DGVDetailArtikel0;
		private OKGrid DGVDetailKundenVonV;
		private OKButton OkBtnSetEigenAsStandard;
		/// <summary>
		/// The footer panel holds two label and text box pairs, one for payment sums and one for
		/// net revenue sums.
		/// </summary>
		private OKPanel PanelFuss;
		private Label SumZahlungsbetraegeLbl;
		private OKTextboxLight SumZahlungsbetraege;
		private Label SumNettoerloeseLbl;
		private OKTextboxLight SumNettoerloese;
		private DataGridViewImageColumn IsStandard;
		private DataGridViewImageColumn BewertungPic;
		/// <summary>
		/// A sixth foreign-address header, declared apart from the layout group above.
		/// </summary>
		private OKHeader HDetailFremdOffenePosten;
		private OKGroup GFremdUmsaetze;
		private OKGrid DGVDetailOffenePostenSimple;
		/// <summary>
		/// Nine detail pages are OKPage fields. The tenth, PageDetailVerknuepfteDateien, is a
		/// KryptonPage.
		/// </summary>
		private OKPage PageDetailKorrespondenz;
		private OKPage PageDetailUmsaetze;
		private OKPage PageDetailArtikel;
		private OKPage PageDetailOffenePosten;
		private OKPage PageDetailStammdatenFremd;
		private OKPage PageDetailStammdatenEigen;
		private OKPage PageDetailVorgaenge;
		private OKPage PageDetailArtikel0;
		private OKPage PageDetailKundenVonV;
		/// <summary>
		/// Seven labels, one per grid page, plus one for the simple open-items grid.
		/// </summary>
		private OKLabel DetailUmsaetzeLbl;
		private OKLabel DetailVorgaengeLbl;
		private OKLabel DetailOffenePostenLbl;
		private OKLabel DetailArtikel0Lbl;
		private OKLabel DetailArtikelLbl;
		private OKLabel DetailKundenVonVLbl;
		private OKLabel DetailOffenePostenSimpleLbl;
		// This page is a KryptonPage and its grid an OKGridLight, unlike the OKPage and OKGrid
		// fields of the other detail pages.
		private KryptonPage PageDetailVerknuepfteDateien;
		private OKGridLight DGVDetailVerknuepfteDateien;
		private OKLabel DetailVerknuepfteDateienLbl;
		/// <summary>
		/// Columns of the linked-files grid: name, type, link date and path. The path column is a
		/// plain DataGridViewTextBoxColumn, unlike the two Krypton columns.
		/// </summary>
		private KryptonDataGridViewTextBoxColumn colDateiName;
		private KryptonDataGridViewTextBoxColumn colDateiTyp;
		private OKDateColumn colDateiVerknuepfungsDatum;
		private DataGridViewTextBoxColumn colDateiPath;
		/// <summary>
		/// Split button and command for the detail filter, with LblFilterDetailInfo further down.
		/// </summary>
		private OKSplitButton BtnFilterDetail;
		private OKCommand CmdFilterDetail;
		/// <summary>
		/// There are three Artikel grids, DGVDetailArtikel0, DGVDetailArtikel and this one, but two
		/// Artikel page fields.
		/// </summary>
		private OKGrid DGVDetailArtikel1;
		private Label LblFilterDetailInfo;
		#endregion
	}
}
