/*
 * Declares the fields, constants and disposal of the Settings editor form, a sealed partial class
 * derived from Wo5MaskOnlyInputWindow. The class is tagged with one ServicePlugin attribute per
 * settings key, such as Vorgang_Versandart, Person_Land or Artikel_MWSt. It also carries seven
 * MenuListedPluginExt attributes, each with its own menu text, description, category, identifier,
 * scope and user right. Six of them require Right.ChangeSystemSettings or Right.UseEditorPlugin,
 * while the Sucheinstellungen entry requires Right.ChangeUserSettings. The string constants give
 * the column, table and data set key names the form works with. Further fields hold a cached work
 * table with its columns, the form's controls, and the components container that Dispose releases.
 */
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;
using IxvoTia.OfficeKit.Data;
using IxvoTia.OfficeKit.DataBase;
using IxvoTia.OfficeKit.DataBase.DataTableTyping;
using IxvoTia.OfficeKit.GUIBase.BaseForms;
using IxvoTia.OfficeKit.Krypton.Toolkit;
using IxvoTia.OfficeKit.Plugin;
using IxvoTia.OfficeKit.Plugin.Communication;
using static IxvoTia.OfficeKit.UserAccessRights;
using IxvoTia.Wo5.Constants;
using IxvoTia.Wo5.GUITools;

namespace IxvoTia.Wo5.Grundeinstellungen
{
    // ReSharper disable once MemberCanBePrivate.Global
    // ReSharper disable once UnusedAutoPropertyAccessor.Global
    // ReSharper disable once InconsistentNaming
    // ReSharper disable once IdentifierTypo
    /// <summary>
    /// Die Einstellungseditoren des WO 5 - OfficeKit.
    /// </summary>
    [ServicePlugin("KIT", "Settings", "Vorgang_Versandart")]
    [ServicePlugin("KIT", "Settings", "Person_Anrede")]
    [ServicePlugin("KIT", "Settings", "Kassenbuch_Konto")]
    [ServicePlugin("KIT", "Settings", "Person_Land")]
    [ServicePlugin("KIT", "Settings", "Person_Titel")]
    [ServicePlugin("KIT", "Settings", "Kassenbuch_Verwendungszweck")]
    [ServicePlugin("KIT", "Settings", "Vorgang_Bestellart")]
    [ServicePlugin("KIT", "Settings", "Vorgang_Zahlungsart")]
    [ServicePlugin("KIT", "Settings", "Vorgang_Kopftext")]
    [ServicePlugin("KIT", "Settings", "Vorgang_Fusstext")]
    [ServicePlugin("KIT", "Settings", "Vorgang_Zahlungsziel")]
    [ServicePlugin("KIT", "Settings", "Vorgang_Skonto")]
    [ServicePlugin("KIT", "Settings", "Vorgang_ZuschlagAbzugVRB")]
    [ServicePlugin("KIT", "Settings", "Vorgang_ZuschlagAbzugNRB")]
    [ServicePlugin("KIT", "Settings", "Vorgang_EingangRG")]
    [ServicePlugin("KIT", "Settings", "Vorgang_EingangKonto")]
    [ServicePlugin("KIT", "Settings", "Person_Gruppen")]
    [MenuListedPluginExt("KIT", "Settings", "Grundeinstellung+Alle", "Auswahlboxinhalte",
        "", "Verwalten Sie Ihre Auswahlboxinhalte.", "#561885",
        MenuCategorys.Grundeinstellungen, "Auswahlboxinhalte (MWSt, Versandart, Zahlungsart, Gruppen...)",
        "KIT1.0000", StandardScopes.WithoutPlugin, IxvoTia.OfficeKit.UserAccessRights.Right.UseEditorPlugin, "")]
    [MenuListedPluginExt("KIT", "Settings", "Vorgang_Vorgangsnummern", "Grundeinstellungen",
        "", "Verwalten Sie Ihre Auftragsnummerneinstellungen.", "#561885",
        MenuCategorys.Grundeinstellungen, "Auftragsnummern",
        "KIT1.0001", StandardScopes.Orders, IxvoTia.OfficeKit.UserAccessRights.Right.ChangeSystemSettings, "")]
    [MenuListedPluginExt("KIT", "Settings", "Vorgang_Typ", "Grundeinstellungen",
        "", "Verwalten Sie Ihre Auftragstypen.", "#561885",
        MenuCategorys.Grundeinstellungen, "Auftragstypen",
        "KIT1.0002", StandardScopes.Orders, IxvoTia.OfficeKit.UserAccessRights.Right.ChangeSystemSettings, "")]
    [MenuListedPluginExt("KIT", "Settings", "Artikel_Preisgruppen", "Grundeinstellungen",
        "", "Verwalten Sie Ihre Preisgruppeneinstellungen.", "#561885",
        MenuCategorys.Grundeinstellungen, "Preisgruppen",
        "KIT1.0003", StandardScopes.Orders, IxvoTia.OfficeKit.UserAccessRights.Right.ChangeSystemSettings, "")]
    [MenuListedPluginExt("KIT", "Settings", "Person_Kundennummern", "Grundeinstellungen",
        "", "Verwalten Sie Ihre Kundennummereinstellungen.", "#561885",
        MenuCategorys.Grundeinstellungen, "Kundennummern",
        "KIT1.0004", StandardScopes.Persons, IxvoTia.OfficeKit.UserAccessRights.Right.ChangeSystemSettings, "")]
    [MenuListedPluginExt("KIT", "Settings", "Vorgang_Waehrung", "Grundeinstellungen",
        "", "Verwalten Sie Ihre Währungseinstellung.", "#561885",
        MenuCategorys.Grundeinstellungen, "Währung",
        "KIT1.0005", StandardScopes.Finance, IxvoTia.OfficeKit.UserAccessRights.Right.ChangeSystemSettings, "")]
    [MenuListedPluginExt("KIT", "Settings", "Sucheinstellungen", "Grundeinstellungen",
        "", "Verwalten Sie Ihre Sucheinstellungen.", "#561885",
        MenuCategorys.Grundeinstellungen, "Sucheinstellungen",
        "KIT3.0001", StandardScopes.Finance, IxvoTia.OfficeKit.UserAccessRights.Right.ChangeUserSettings, "")]
    [ServicePlugin("KIT", "Settings", "Artikel_MWSt")]
    [ServicePlugin("KIT", "Settings", "Artikel_Einheit")]
    [ServicePlugin("KIT", "Settings", "Artikel_Gruppen")]
    [ServicePlugin("KIT", "Settings", "Artikel_Lagerort")]
    public sealed partial class Settings : Wo5MaskOnlyInputWindow
    {
        #region Constante Werte

        // Button bar height in pixels, fixed at 46; being const, its value is compiled into each
        // place that uses it.
        private const int cMinButtonBarHeight = 46;
        
        // Short type identifier strings for percent, currency and weight in kilograms; each is a
        // distinct literal, so comparing against them can tell the three kinds apart.
        private const string TypIdentifier_Percent = "prc";
        private const string TypIdentifier_Currency = "cy";
        private const string TypIdentifier_Weight_Kg = "wkg";
        
        // Column names as they appear in the data; these are plain string literals, so a renamed
        // column in the data has to be changed here as well.
        private const string ColName_CallID = "CallID";
        private const string ColName_DataSetKey = "DataSetKey_Name";
        private const string ColName_Config = "Config_Name";
        private const string ColName_Table = "Table_Name";
        private const string ColName_SortField = "SortField_Name";
        private const string ColName_GUI = "GUI_Name";
        // ColName_Editor and cEditorTyp hold the same literal, SettingsEditorTyp_FixedChoiceID, so
        // changing only one of them would make the two disagree.
        private const string ColName_Editor = "SettingsEditorTyp_FixedChoiceID";
        // This key contains "Art" (Vorgang_ZuschlagAbzugArtVRB) and so differs from the
        // Vorgang_ZuschlagAbzugVRB key used in the ServicePlugin attribute; the two strings do not
        // compare equal.
        private const string DataSetKey_Vorgang_ZuschlagAbzugArtVRB = "Vorgang_ZuschlagAbzugArtVRB";
        
        // Generic column names; cBezeichnung starts with the same "_v_" prefix as
        // VorgangNrTypGridDisplayName.
        private const string cID = "ID";
        private const string cEditorTyp = "SettingsEditorTyp_FixedChoiceID";
        private const string cGeloescht = "Geloescht";
        private const string cBezeichnung = "_v_Bezeichnung";
        
        // Table names sorted by suffix: _FixedChoice, _LookUp and _Choice tables, covering stock
        // location, VAT, units, groups, cash book, person and order (Vorgang) choices.
        private const string TableName_TLagerOrt_FixedChoice = "TLagerOrt_FixedChoice";
        private const string TableName_TArtikelMWSt_FixedChoice = "TArtikelMWSt_FixedChoice";
        private const string TableName_TArtikelEinheit_FixedChoice = "TArtikelEinheit_FixedChoice";
        private const string TableName_TArtikelGruppe_FixedChoice = "TArtikelGruppe_FixedChoice";
        private const string TableName_TKassenBuchVerwendung_LookUp = "TKassenBuchVerwendung_LookUp";
        private const string TableName_TKassenBuchKonto_LookUp = "TKassenBuchKonto_LookUp";
        private const string TableName_TPersonAnrede_LookUp = "TPersonAnrede_LookUp";
        private const string TableName_TPersonLand_LookUp = "TPersonLand_LookUp";
        private const string TableName_TPersonTitel_LookUp = "TPersonTitel_LookUp";
        private const string TableName_TPersonGruppe_FixedChoice = "TPersonGruppe_FixedChoice";
        private const string TableName_TVorgangBestellArt_FixedChoice = "TVorgangBestellArt_FixedChoice";
        private const string TableName_TVorgangFussText_LookUp = "TVorgangFussText_LookUp";
        private const string TableName_TVorgangKopfText_LookUp = "TVorgangKopfText_LookUp";
        private const string TableName_TVorgangVersandArt_FixedChoice = "TVorgangVersandArt_FixedChoice";
        private const string TableName_TVorgangZahlungsArt_FixedChoice = "TVorgangZahlungsArt_FixedChoice";
        // Payment term and discount use the _Choice suffix, unlike the _FixedChoice and _LookUp
        // tables around them.
        private const string TableName_TVorgangZahlungsZiel_Choice = "TVorgangZahlungsZiel_Choice";
        private const string TableName_TVorgangSkonto_Choice = "TVorgangSkonto_Choice";
        private const string TableName_TVorgangZuschlagAbzugArt_LookUp = "TVorgangZuschlagAbzugArt_LookUp";
        private const string TableName_TVorgangEingangKonto_FixedChoice = "TVorgangEingangKonto_FixedChoice";
        private const string TableName_TVorgangEingangGegenstand_LookUp = "TVorgangEingangGegenstand_LookUp";
        
        // Display name of the type column in the grid, using the same "_v_" prefix as
        // cBezeichnung.
        private const string VorgangNrTypGridDisplayName = "_v_Typ";
        // Sorting column name with a leading underscore, distinct from the ColName_SortField
        // literal.
        private const string VorgangNrSorting = "_Sorting";

        #region Private Felder

        // This region sits inside the constants region, so collapsing Constante Werte also hides
        // these fields. dbAH is typed by the IDbAccessHelpers interface, so any implementation of
        // it can be assigned.
        private IDbAccessHelpers dbAH;
        // Flag field; a bool starts as false until code sets it.
        private bool IsRefreshing;
        // Also false by default.
        private bool Helper;

        // Callback typed on int keys, kept next to the TableKey below.
        private TypedKeyCallback<int> PrimaryKeyCallback;
        // TableKey value held as a field, so it persists across calls on the same form instance.
        private TableKey CallingPrimaryKey;

        #endregion

        #endregion
        #region Cache Datatabelle

        // Shared cache state: one working table and one current row, which every method of the
        // class instance can see and change.
        private DataTable work_Table;
        private DataRow work_Row;
        // Column references into the cached table; each starts as null until assigned, so code
        // reading them needs the table built first.
        private DataColumn Col_ID;
        private DataColumn Col_Geloescht;
        private DataColumn Col_Visible;
        private DataColumn Col_TextSort;
        private DataColumn Col_Text;
        private DataColumn Col_Bezeichnung;
        private DataColumn Col_Wert;
        // Frist, Wert, Kuerzel, MWSt and Konto columns line up with the FristTxt, WertTxt,
        // KuerzelTxt, MWStTxt and KontoTxt controls declared below.
        private DataColumn Col_Frist;
        private DataColumn Col_Kuerzel;
        private DataColumn Col_MWSt;
        private DataColumn Col_Konto;
       
        #endregion

        #region Ressourcenverwaltung

        // Container released in Dispose; it stays null unless assigned, which is why Dispose
        // checks it.
        private IContainer components;

        #endregion

        #region Steuerelemente

        // Layout: SplitContainer0 holds the category header group with its list and the detail
        // header group; SplitContainer1 sits in the detail side.
        private OKSplitContainer SplitContainer0;
        private OKHeaderGroupForMask HGpKategorie;
        private OKListBox ListKategorie;
        private OKHeaderGroupForMask HGpDetail;
        private OKSplitContainer SplitContainer1;
        // Two button panels: PanelButtonEditMode holds Cancel and OK, PanelButtonDetailMode holds
        // New, Delete and Edit.
        private OKPanel PanelButtonEditMode;
        private KryptonButton ButtonCancel;
        private KryptonButton ButtonOK;
        private OKPanel PanelButtonDetailMode;
        private KryptonButton ButtonNew;
        private KryptonButton ButtonDelete;
        private KryptonButton ButtonEdit;
        private OKPanel Content;
        private OKPanel StandardEditor;
        private OKPanel Details;
        // Detail grid; IsStandard is an image column.
        private OKGrid DGV_Details;
        private TableLayoutPanel LPStandardEditor;
        private OKLabel Ueberschrift;
        private OKTextboxLight TextTxt;
        private Label FristLbl;
        private OKNumericUpDown FristTxt;
        private Label WertLbl;
        private Label KuerzelLbl;
        private OKFormatBox WertTxt;
        private OKTextboxLight KuerzelTxt;
        private OKPanel ExtrasPanel;
        private OKTextboxLight InfoTxt;
        private OKRichTextBox Info;
        private DataGridViewImageColumn IsStandard;
        // A button field and a command field, both named for setting the own entry as standard.
        private OKButton OkBtnSetEigenAsStandard;
        private OKCommand CmdSetEigenAsStandard;
        private OKBorderEdge BE_ButtonBar_Top;
        // Extra panels for customer number, network refresh and search settings, each with its own
        // group boxes and radio buttons.
        private OKPanel KundennummerExtras;
        private GroupBox GrpBoxKNrInAdr;
        private Label KNrInAdrLbl;
        private GroupBox GrpBoxKNrAutomatic;
        private Label KNrAutomaticLbl;
        // Two radio pairs: with or without customer number in the address, and automatic or manual
        // numbering.
        private OKRadioButton OpOhneKNr;
        private OKRadioButton OpMitKNr;
        private OKRadioButton OpNotAutomatic;
        private OKRadioButton OpAutomatic;
        private OKPanel NetzwerkExtras;
        private GroupBox GrpBoxAktualisierungModus;
        private GroupBox GrpBoxAktualisierungZeitIntervall;
        private Label AktualisierungZeitIntervallLbl;
        private OKRadioButton OpNoAutomaticRefresh;
        private OKRadioButton OpAutomaticRefresh;
        private Label AktualisierungModusLbl;
        private Label AktualisierungsIntervallLbl;
        // Refresh interval numeric field with its own unit label.
        private OKNumericUpDown AktualisierungsIntervall;
        private Label AktualisierungsIntervallEinheitLbl;
        // Number preview panel with a text box and its label.
        private OKPanel PanelNummerPreview;
        private OKTextboxLight NummerPreview;
        private Label lblPreview;
        private OKPanel SucheinstellungenExtras;
        private GroupBox GrpBoxSuchModus;
        private OKRadioButton OpNachEnterOderStrgPlusF;
        private OKRadioButton OpStandard;
        private Label SuchModusLbl;
        private GroupBox GrpBoxSuchMaxWerte;
        private Label MaxDataFensterLbl;
        private Label MaxDataSucheLbl;
        // Two numeric fields for maximum counts in search and window, plus a checkbox named
        // chUseMaxCount.
        private OKNumericUpDown MaxDataSuche;
        private OKNumericUpDown MaxDataFenster;
        private OKCheckBox chUseMaxCount;
        private OKLabel MWStLbl;
        private OKTextboxLight KontoTxt;
        private OKFormatBox MWStTxt;
        private OKLabel KontoLbl;

        #endregion

        // Standard dispose pattern: managed resources are released only when disposing is true,
        // i.e. on an explicit Dispose call. When a finalizer calls with false, other managed
        // objects may already be finalized and must not be touched.
        protected override void Dispose(bool disposing)
        {
            // The null check stops a NullReferenceException when no container was assigned.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            // The base class always gets the call, whether or not disposing is true, so it can
            // release its own resources.
            base.Dispose(disposing);
        }
    }
}
