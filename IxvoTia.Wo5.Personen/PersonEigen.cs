/*
 * Declares the field side of a sealed partial input window, derived from Wo5MaskOnlyInputWindow,
 * that edits a person record of the TPerson table on three pages: general data, logo and bank
 * accounts, and e-mail settings. String constants name those pages, a fixed-choice id, the person
 * table with two of its fields, and the columns of account data, so each name is spelled in one
 * place only. Controls sit under header groups, and three detail binders link business-object
 * values to textboxes and checkboxes through DetailBinding fields. Further fields hold constructor
 * parameters, callbacks, flags and colours between calls, and Dispose releases the component
 * container before the base window cleans up.
 */
using IxvoTia.OfficeKit;
using IxvoTia.OfficeKit.DataBase.DataTableTyping;
using IxvoTia.OfficeKit.GUIBase.BaseForms;
using IxvoTia.OfficeKit.Krypton.Toolkit;
using IxvoTia.OfficeKit.Plugin;
using IxvoTia.OfficeKit.Plugin.Communication;
using IxvoTia.Wo5.Constants;
using IxvoTia.Wo5.GUIBase;
using IxvoTia.Wo5.GUITools;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;

namespace IxvoTia.Wo5.Personen
{
    public sealed partial class PersonEigen : Wo5MaskOnlyInputWindow
    {
        /// <summary>
        /// Composite format with four placeholders where only the first is followed by a dot and
        /// the other three are joined directly, so arguments "A", "B", "C", "D" give "A.BCD". An
        /// empty or null argument just drops its part, but the dot stays.
        /// </summary>
        private const string CreationIdFormat = "{0}.{1}{2}{3}";

        /// <summary>
        /// The identifier is matched as plain text, so a typo here still compiles and simply never
        /// matches; keeping it as one constant avoids diverging spellings.
        /// </summary>
        private const string CompanyID_PluginID_PersonEigeneKonten = "KIT.PersonEigenKonto";

        /// <summary>
        /// Each page name equals the identifier of the OKPage field it refers to (PageAllgemein,
        /// PageLogoKonten, PageEMailSettings); keep string and field in step when renaming either.
        /// </summary>
        private const string PageName_PageAllgemein = "PageAllgemein";
        private const string PageName_PageLogoKonten = "PageLogoKonten";
        private const string PageName_PageEMailSettings = "PageEMailSettings";

        private const string PersonTyp_FixedChoiceID = "PersonTyp_FixedChoiceID";

        /// <summary>
        /// Table and field names are plain strings, so a mismatch with the TPerson schema shows up
        /// only at run time, not when compiling.
        /// </summary>
        private const string TableName_Person = "TPerson";
        private const string FieldName_ZahlungsverkehrKontoID = "ZahlungsverkehrKontoID";
        private const string FieldName_BenutzerID = "BenutzerID";

        /// <summary>
        /// Column names for account data; each string has to match the column text exactly, so keep
        /// spelling unchanged.
        /// </summary>
        private const string ColumnName_Bezeichnung = "Bezeichnung";
        private const string ColumnName_Inhaber = "Inhaber";
        private const string ColumnName_Bank = "Bank";
        private const string ColumnName_BLZ = "BLZ";
        private const string ColumnName_Konto = "Konto";
        private const string ColumnName_IBAN = "IBAN";
        private const string ColumnName_BIC = "BIC";
        private const string ColumnName_VScheckNr = "VScheckNr";
        /// <summary>
        /// Constant name and value differ: the value is ScheckEinreicherSchlüsselNr with a ü
        /// umlaut, so lookups must go through this constant rather than an ASCII spelling.
        /// </summary>
        private const string ColumnName_TxtSchluessel = "ScheckEinreicherSchlüsselNr";
        private const string ColumnName_Waehrung = "Waehrung";

        /// <summary>
        /// Container for components that need disposal; it starts null and Dispose releases it only
        /// when it has been set.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private OKHeaderGroupForMask HGrpStammdaten;
        private OKMaskSearch Stammdaten;
        private OKHeaderGroupForMask HGrpZusaetze;
        private System.Windows.Forms.Label WwwLbl;
        private System.Windows.Forms.Label EMailLbl;
        private System.Windows.Forms.Label FaxLbl;
        private System.Windows.Forms.Label MobilLbl;
        private System.Windows.Forms.Label Telefon2Lbl;
        private System.Windows.Forms.Label Telefon1Lbl;
        private OKTextboxLight EMail;
        private OKTextboxLight Mobil;
        private OKTextboxLight Www;
        private OKTextboxLight Fax;
        private OKTextboxLight Telefon2;
        private OKTextboxLight Telefon1;
        private OKHeaderGroupForMask HGrpBriefAuftrag;
        private System.Windows.Forms.Label EigeneAnschriftInAdrLbl;
        private OKTextbox EigeneAnschriftInAdr;
        private OKTextboxLight Fusszeile4;
        private System.Windows.Forms.Label Fusszeile4Lbl;
        private OKTextboxLight Fusszeile3;
        private System.Windows.Forms.Label Fusszeile3Lbl;
        private OKTextboxLight Fusszeile2;
        private System.Windows.Forms.Label Fusszeile2Lbl;
        private OKTextboxLight Fusszeile1;
        private System.Windows.Forms.Label Fusszeile1Lbl;
        private OKTextboxLight UnterschriftFloskel;
        private System.Windows.Forms.Label UnterschriftFloskelLbl;
        private OKHeaderGroupForMask HGrpKonten;
        private OKHeaderGroupForMask HGrpLogo;
        private OKListBox Konten;
        private OKRichTextBox KontoDetail;
        private IxvoTia.OfficeKit.Business.LateBinder lateBinder1;
        private IxvoTia.OfficeKit.Krypton.Toolkit.ButtonSpecAny CreateAnrede;
        /// <summary>
        /// First of three detail binders, each declared next to its DetailBinding fields; the ones
        /// here cover telephone, fax, mobile, e-mail and web data.
        /// </summary>
        private IxvoTia.OfficeKit.Business.OKDetailBusinessObjectToControlBinder PersonKommunikationsDatenToControlBinder;
        private IxvoTia.OfficeKit.Business.OKDetailBusinessObjectToControlBinder.DetailBinding DB_Telefon1;
        private IxvoTia.OfficeKit.Business.OKDetailBusinessObjectToControlBinder.DetailBinding DB_Telefon2;
        private IxvoTia.OfficeKit.Business.OKDetailBusinessObjectToControlBinder.DetailBinding DB_Fax;
        private IxvoTia.OfficeKit.Business.OKDetailBusinessObjectToControlBinder.DetailBinding DB_Mobil;
        private IxvoTia.OfficeKit.Business.OKDetailBusinessObjectToControlBinder.DetailBinding DB_Email;
        private IxvoTia.OfficeKit.Business.OKDetailBusinessObjectToControlBinder.DetailBinding DB_WWW;
        /// <summary>
        /// Second binder; the DetailBinding fields after it cover footer texts, signature, short
        /// sender address, logo and the standard flag.
        /// </summary>
        private IxvoTia.OfficeKit.Business.OKDetailBusinessObjectToControlBinder EigenZusätzeToControlBinder;
        private IxvoTia.OfficeKit.Business.OKDetailBusinessObjectToControlBinder.DetailBinding DB_FusszeilenText1;
        private IxvoTia.OfficeKit.Business.OKDetailBusinessObjectToControlBinder.DetailBinding DB_FusszeilenText2;
        private IxvoTia.OfficeKit.Business.OKDetailBusinessObjectToControlBinder.DetailBinding DB_FusszeilenText3;
        private IxvoTia.OfficeKit.Business.OKDetailBusinessObjectToControlBinder.DetailBinding DB_FusszeilenText4;
        private IxvoTia.OfficeKit.Business.OKDetailBusinessObjectToControlBinder.DetailBinding DB_Signatur;
        private IxvoTia.OfficeKit.Business.OKDetailBusinessObjectToControlBinder.DetailBinding DB_AnschriftAbsenderKurz;
        private IxvoTia.OfficeKit.Business.OKDetailBusinessObjectToControlBinder.DetailBinding DB_Logo;
        private IxvoTia.OfficeKit.Business.OKDetailBusinessObjectToControlBinder.DetailBinding DB_IsStandard;
        private System.Windows.Forms.Label KontenBeschreibungLbl;
        private OKBorderEdge BE_Right_Konto;
        private OKBorderEdge BE_Left_Konto;
        private OKBorderEdge BE_Bottom_Konto;
        private OKGroup GEigenLogo;
        private OKLogoBox Logo;
        private OKButton BtnLogoLeeren;
        private OKButton BtnLogoAusZW;
        private OKButton BtnKontoDelete;
        private OKButton BtnKontoEdit;
        private OKButton BtnKontoNew;
        private OKCheckBox ChBxStandarddaten;
        private OKCheckBox ChBxFusszeilen;
        private OKCheckBox ChBxLogo;
        private OKCheckBox ChBxLeerzeile;
        private OKCheckBox ChIsStandard;
        private OKTextbox PersonID;
        private OKHeaderGroupForMask HGrpEMailSMTP;
        private OKCheckBox PopBeforeSmtp;
        private System.Windows.Forms.Label SmtpPasswordLbl;
        private System.Windows.Forms.Label SmtpUserLbl;
        private System.Windows.Forms.Label SmtpServerLbl;
        private OKTextboxLight SmtpPassword;
        private OKTextboxLight SmtpUser;
        private OKTextboxLight SmtpServer;
        private System.Windows.Forms.Label SmtpPortLbl;
        private OKTextboxLight SmtpPort;
        private System.Windows.Forms.Label PopPortLbl;
        private OKTextboxLight PopPort;
        private System.Windows.Forms.Label PopPasswordLbl;
        private System.Windows.Forms.Label PopUserLbl;
        private System.Windows.Forms.Label PopServerLbl;
        private OKTextboxLight PopPassword;
        private OKTextboxLight PopUser;
        private OKTextboxLight PopServer;
        /// <summary>
        /// Third binder, for POP and SMTP server, port, user, password and the pop-before-SMTP
        /// switch; the SSL and sender bindings are declared further down.
        /// </summary>
        private IxvoTia.OfficeKit.Business.OKDetailBusinessObjectToControlBinder EMailSettingsToControlBinder;
        private IxvoTia.OfficeKit.Business.OKDetailBusinessObjectToControlBinder.DetailBinding DB_PopServer;
        private IxvoTia.OfficeKit.Business.OKDetailBusinessObjectToControlBinder.DetailBinding DB_PopPort;
        private IxvoTia.OfficeKit.Business.OKDetailBusinessObjectToControlBinder.DetailBinding DB_PopUser;
        private IxvoTia.OfficeKit.Business.OKDetailBusinessObjectToControlBinder.DetailBinding DB_PopPassword;
        private IxvoTia.OfficeKit.Business.OKDetailBusinessObjectToControlBinder.DetailBinding DB_PopBeforeSmtp;
        private IxvoTia.OfficeKit.Business.OKDetailBusinessObjectToControlBinder.DetailBinding DB_SmtpServer;
        private IxvoTia.OfficeKit.Business.OKDetailBusinessObjectToControlBinder.DetailBinding DB_SmtpPort;
        private IxvoTia.OfficeKit.Business.OKDetailBusinessObjectToControlBinder.DetailBinding DB_SmtpUser;
        private IxvoTia.OfficeKit.Business.OKDetailBusinessObjectToControlBinder.DetailBinding DB_SmtpPassword;
        private OKHeaderGroupForMask HGrpEMailPOP3;
        private OKCheckBox SmtpSSL;
        private OKCheckBox PopSSL;
        private IxvoTia.OfficeKit.Business.OKDetailBusinessObjectToControlBinder.DetailBinding DB_SmtpSSL;
        private IxvoTia.OfficeKit.Business.OKDetailBusinessObjectToControlBinder.DetailBinding DB_PopSSL;
        private IxvoTia.OfficeKit.Business.OKDetailBusinessObjectToControlBinder.DetailBinding DB_SenderEmail;
        private OKTextbox ZahlungsverkehrKontoID;
        private System.Windows.Forms.Label Logo_DPILbl;
        private OKNumericUpDown Logo_DPI;
        private OKButton BtnLogoFromFile;
        /// <summary>
        /// An ErrorProvider shows an icon with a message beside a control once an error text is set
        /// for it, and hides it again when that text is set back to empty.
        /// </summary>
        private System.Windows.Forms.ErrorProvider ErrProvider;
        private System.Windows.Forms.Label EMailLbl1;
        private OKTextboxLight EMail1;
        private OKPanel PanelInternetzugang;
        private OKButton BtnInternetzugang;
        private OKTextbox dummy;
        private System.Windows.Forms.Label LblEMailAnzeigeName;
        private OKTextboxLight EMailAnzeigeName;
        private IxvoTia.OfficeKit.Business.OKDetailBusinessObjectToControlBinder.DetailBinding DB_SenderAnzeigeName;
        private System.Windows.Forms.Label LblInternetzugangEinrichten;
        private System.Windows.Forms.Label Logo_DruckHoeheLbl;
        private System.Windows.Forms.Label Logo_DruckBreiteLbl;
        private OKButton BtnTestdruck;
        private OKFormatBox Logo_DruckHoehe;
        private OKFormatBox Logo_DruckBreite;
        private System.Windows.Forms.Label UStIdLbl;
        private OKTextboxLight UStIdNr;

        // Master page for Personeingabemaske
        private OKPage PageAllgemein;
        // Page for logo and accounts(konto) of own data
        private OKPage PageLogoKonten;
        // Page for e-mail settings of own data
        private OKPage PageEMailSettings;

        private IxvoTia.OfficeKit.Krypton.Toolkit.ButtonSpecHeaderGroup BtnSpcWizardAusfuehren;
        private System.Windows.Forms.Label LblFesteGroesseInfo;
        private OKCheckBox ChBxStandarddatenFax;
        /// <summary>
        /// Bool fields start false; as members of the window, their values persist across calls
        /// until something resets them.
        /// </summary>
        private bool TestdruckAfterLogoInsertNeeded;
        private bool KontoDeleted;
        /// <summary>
        /// Colour fields default to Color.Empty, which carries no colour value, until they are
        /// assigned.
        /// </summary>
        private Color Backcolor1;
        private Color ContentShortTextColor1;
        // Parameter
        private TypedTableTypedKey<TPerson, int> CtorID;
        // Parameter callbacks
        private CallbackMessages<TypedTableTypedKey<TPerson, int>> NewPersonID_Callback;
        // Preset dictionary is used to cascade deeper to FormKonto (PersonEigenKonto)
        private Dictionary<string, string> CtorPresets;
        /// <summary>
        /// Callback for an int key, kept next to CallingPrimaryKontoKey, which stores a key as an
        /// untyped TableKey instead.
        /// </summary>
        private TypedKeyCallback<int> PrimaryKontoKeyCallback;
        private TableKey CallingPrimaryKontoKey;

        /// <summary>
        /// Standard disposing pattern: with disposing true the call comes from Dispose() and
        /// managed components are released; with false it comes from a finalizer, where other
        /// managed objects may already be finalized, so only the base call runs.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // The null check covers a window whose container was never created; without it,
            // components.Dispose() would throw a NullReferenceException.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            // Runs in both branches and last, so the base window disposes its own resources after
            // this class's components are gone.
            base.Dispose(disposing);
        }
    }
}
