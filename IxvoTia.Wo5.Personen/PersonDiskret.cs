/*
 * Declares the field side of a partial Windows Forms input mask for TPerson records, registered by
 * its class attributes as many plugin entry points for the three kinds Kunde, Lieferant and
 * Vertreter. The attributes map action keys such as "Bearbeiten+Lieferant" either to the
 * "PersonDiskret" window or to the "PersonDiskretService" modal service, whose entries pass
 * IModalServicePlugin, an interface the class also implements. The fields hold the mask's
 * controls, five OKDetailBusinessObjectToControlBinder instances with their DetailBinding entries,
 * page and table name constants, and per-instance state such as a typed TPerson key, presets and a
 * callback carrier. Dispose releases the designer container before the base form cleans up.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

using IxvoTia.Wo5.GUIBase;
using IxvoTia.OfficeKit.GUIBase.BaseForms;
using IxvoTia.OfficeKit.Krypton.Toolkit;


namespace IxvoTia.Wo5.Personen
{
    // Every key is built as action plus "+" plus kind. MenuListedPluginExt entries add menu items
    // with Global scope: "NeuVonTemplate" keys go under MenuCategorys.Personen with Right.Create
    // (KIT1.0000 to KIT1.0002), and "Grundeinstellung" keys go under
    // MenuCategorys.Grundeinstellungen with Right.ReadAndUpdate (KIT5.0001 to KIT5.0003).
    // GUIPlugin entries for "PersonDiskret" cover VonSichSelbst, NeuAlsKopie and Bearbeiten.
    // Entries for "PersonDiskretService" cover Bearbeiten and NeuVonTemplate, so
    // "NeuVonTemplate+Kunde" appears both as a menu key and as a service key.
    [IxvoTia.Wo5.Constants.MenuListedPluginExt("KIT", "PersonDiskret", "NeuVonTemplate+Kunde", "Kunde", "Neu", "Erstellen Sie einen neuen Kunden.", "#00A169",
        IxvoTia.Wo5.Constants.MenuCategorys.Personen, "Kunde (neu)", "KIT1.0000", IxvoTia.OfficeKit.UserAccessRights.StandardScopes.Global, IxvoTia.OfficeKit.UserAccessRights.Right.Create)]

    [IxvoTia.Wo5.Constants.MenuListedPluginExt("KIT", "PersonDiskret", "NeuVonTemplate+Lieferant", "Lieferant", "Neu", "Erstellen Sie einen neuen Lieferanten.", "#00A169",
        IxvoTia.Wo5.Constants.MenuCategorys.Personen, "Lieferant (neu)", "KIT1.0001", IxvoTia.OfficeKit.UserAccessRights.StandardScopes.Global, IxvoTia.OfficeKit.UserAccessRights.Right.Create)]

    [IxvoTia.Wo5.Constants.MenuListedPluginExt("KIT", "PersonDiskret", "NeuVonTemplate+Vertreter", "Vertreter", "Neu", "Erstellen Sie einen neuen Vertreter.", "#00A169",
        IxvoTia.Wo5.Constants.MenuCategorys.Personen, "Vertreter (neu)", "KIT1.0002", IxvoTia.OfficeKit.UserAccessRights.StandardScopes.Global, IxvoTia.OfficeKit.UserAccessRights.Right.Create)]

    [IxvoTia.OfficeKit.Plugin.GUIPlugin("KIT", "PersonDiskretService", "Bearbeiten+Kunde", typeof(IxvoTia.OfficeKit.Plugin.PluginInterfaces.IModalServicePlugin),
        "Kunde", "bearbeiten", 
        "Bearbeiten Sie diesen Kunden.", "#00A169")]

    [IxvoTia.OfficeKit.Plugin.GUIPlugin("KIT", "PersonDiskretService", "Bearbeiten+Lieferant", typeof(IxvoTia.OfficeKit.Plugin.PluginInterfaces.IModalServicePlugin),
        "Lieferant", "bearbeiten", 
        "Bearbeiten Sie diesen Lieferanten.", "#00A169")]

    [IxvoTia.OfficeKit.Plugin.GUIPlugin("KIT", "PersonDiskretService", "Bearbeiten+Vertreter", typeof(IxvoTia.OfficeKit.Plugin.PluginInterfaces.IModalServicePlugin),
        "Vertreter", "bearbeiten", 
        "Bearbeiten Sie diesen Vertreter.", "#00A169")]

    [IxvoTia.OfficeKit.Plugin.GUIPlugin("KIT", "PersonDiskretService", "NeuVonTemplate+Kunde", typeof(IxvoTia.OfficeKit.Plugin.PluginInterfaces.IModalServicePlugin),
        "Kunde", "Neu als Kopie", 
        "Erstellen Sie einen neuen Kunden als Kopie eines bestehenden.", "#89A100")]

    [IxvoTia.OfficeKit.Plugin.GUIPlugin("KIT", "PersonDiskretService", "NeuVonTemplate+Lieferant", typeof(IxvoTia.OfficeKit.Plugin.PluginInterfaces.IModalServicePlugin),
        "Lieferant", "Neu als Kopie", 
        "Erstellen Sie einen neuen Lieferant als Kopie eines bestehenden.", "#89A100")]

    [IxvoTia.OfficeKit.Plugin.GUIPlugin("KIT", "PersonDiskretService", "NeuVonTemplate+Vertreter", typeof(IxvoTia.OfficeKit.Plugin.PluginInterfaces.IModalServicePlugin),
        "Vertreter", "Neu als Kopie", 
        "Erstellen Sie einen neuen Vertreter als Kopie eines bestehenden.", "#89A100")]


    [IxvoTia.OfficeKit.Plugin.GUIPlugin("KIT", "PersonDiskret", "VonSichSelbst+Kunde",
        "Kunde", "Neu", 
        "Erstellen Sie einen neuen Kunden.", "#00A169")]

    [IxvoTia.OfficeKit.Plugin.GUIPlugin("KIT", "PersonDiskret", "VonSichSelbst+Lieferant",
        "Lieferant", "Neu", 
        "Erstellen Sie einen neuen Lieferanten.", "#00A169")]

    [IxvoTia.OfficeKit.Plugin.GUIPlugin("KIT", "PersonDiskret", "VonSichSelbst+Vertreter",
        "Vertreter", "Neu", 
        "Erstellen Sie einen neuen Vertreter.", "#00A169")]

    [IxvoTia.OfficeKit.Plugin.GUIPlugin("KIT", "PersonDiskret", "NeuAlsKopie+Kunde",
        "Kunde", "Neu als Kopie", 
        "Erstellen Sie einen neuen Kunden als Kopie eines bestehenden.", "#89A100")]

    [IxvoTia.OfficeKit.Plugin.GUIPlugin("KIT", "PersonDiskret", "NeuAlsKopie+Lieferant",
        "Lieferant", "Neu als Kopie", 
        "Erstellen Sie einen neuen Lieferant als Kopie eines bestehenden.", "#89A100")]

    [IxvoTia.OfficeKit.Plugin.GUIPlugin("KIT", "PersonDiskret", "NeuAlsKopie+Vertreter",
        "Vertreter", "Neu als Kopie", 
        "Erstellen Sie einen neuen Vertreter als Kopie eines bestehenden.", "#89A100")]

    [IxvoTia.OfficeKit.Plugin.GUIPlugin("KIT", "PersonDiskret", "Bearbeiten+Kunde",
        "Kunde", "bearbeiten", 
        "Bearbeiten Sie diesen Kunden.", "#00A169")]


    [IxvoTia.OfficeKit.Plugin.GUIPlugin("KIT", "PersonDiskret", "Bearbeiten+Lieferant",
        "Lieferant", "bearbeiten", 
        "Bearbeiten Sie diesen Lieferanten.", "#00A169")]


    [IxvoTia.OfficeKit.Plugin.GUIPlugin("KIT", "PersonDiskret", "Bearbeiten+Vertreter",
        "Vertreter", "bearbeiten", 
        "Bearbeiten Sie diesen Vertreter.", "#00A169")]

    [IxvoTia.Wo5.Constants.MenuListedPluginExt("KIT", "PersonDiskret", "Grundeinstellung+Kunde", "Kunde", "Voreinstellungen", "Verändern Sie die Voreinstellungen für neue Kunden.", "#561885",
        IxvoTia.Wo5.Constants.MenuCategorys.Grundeinstellungen, "Kunde (Voreinstellungen)", "KIT5.0001", IxvoTia.OfficeKit.UserAccessRights.StandardScopes.Global, IxvoTia.OfficeKit.UserAccessRights.Right.ReadAndUpdate)]

    [IxvoTia.Wo5.Constants.MenuListedPluginExt("KIT", "PersonDiskret", "Grundeinstellung+Lieferant", "Lieferant", "Grundeinstellungen", "Verändern Sie die Voreinstellungen für neue Lieferanten.", "#561885",
        IxvoTia.Wo5.Constants.MenuCategorys.Grundeinstellungen, "Lieferanten (Voreinstellungen)", "KIT5.0002", IxvoTia.OfficeKit.UserAccessRights.StandardScopes.Global, IxvoTia.OfficeKit.UserAccessRights.Right.ReadAndUpdate)]

    [IxvoTia.Wo5.Constants.MenuListedPluginExt("KIT", "PersonDiskret", "Grundeinstellung+Vertreter", "Vertreter", "Grundeinstellungen", "Verändern Sie die Voreinstellungen für neue Vertreter.", "#561885",
        IxvoTia.Wo5.Constants.MenuCategorys.Grundeinstellungen, "Vertreter (Voreinstellungen)", "KIT5.0003", IxvoTia.OfficeKit.UserAccessRights.StandardScopes.Global, IxvoTia.OfficeKit.UserAccessRights.Right.ReadAndUpdate)]
    public sealed partial class PersonDiskret : Wo5MaskOnlyInputWindow, IxvoTia.OfficeKit.Plugin.PluginInterfaces.IModalServicePlugin
    {
        // Holds a PluginStateChangedHandler for this instance; like every reference field here it
        // is null until something assigns it.
        OfficeKit.Plugin.HandlingInterfaces.PluginStateChangedHandler stateChangedHandler;
        // Designer component container; Dispose checks it for null, so a form whose container was
        // never assigned still disposes without error.
        System.ComponentModel.IContainer components;
#region InvokeService_Implementation
        private const string _StaticConfigName = "PersonDiskret.Static.mem";
#endregion InvokeService_Implementation
        // Follows the standard dispose pattern: the container is released only on an explicit
        // Dispose (disposing true), not from a finalizer, while base.Dispose runs in both cases.
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null) components.Dispose();
            }
            // The base call comes last, so the owned components are released before the form's own
            // resources.
            base.Dispose(disposing);
        }
        // First of six OKHeaderGroupForMask fields, the others being HGrpZusaetze, HGrpStammdaten,
        // HGrpLieferAnschrift, HGrpVertreter and HGrpKonto.
        Wo5.GUITools.OKHeaderGroupForMask HGrpBemerkungen;
        Wo5.GUITools.OKTextboxLight EMail;
        Wo5.GUITools.OKTextboxLight MeineKundennummerDort;
        Wo5.GUITools.OKTextboxLight Mobil;
        Wo5.GUITools.OKTextboxLight Www;
        // Fax and Telefon2 are typed OKTextbox, while the other contact text fields use
        // OKTextboxLight, so members differ between the two groups.
        Wo5.GUITools.OKTextbox Fax;
        Wo5.GUITools.OKTextbox Telefon2;
        Wo5.GUITools.OKTextboxLight Telefon1;
        Wo5.GUITools.OKHeaderGroupForMask HGrpZusaetze;
        Wo5.GUITools.OKHeaderGroupForMask HGrpStammdaten;
        Wo5.GUITools.OKHeaderGroupForMask HGrpLieferAnschrift;
        Wo5.GUITools.OKTextboxLight Bemerkung;
        Wo5.GUITools.OKTextboxLight Suchnotiz;
        OfficeKit.Business.LateBinder lateBinder1;
        // The constant's value is identical to its own name, so the string key and the identifier
        // cannot drift apart.
        const string PersonTyp_FixedChoiceID = "PersonTyp_FixedChoiceID";
        // Label fields follow the pattern control name plus "Lbl", for example Telefon1Lbl for
        // Telefon1 and PreisgruppeLbl for Preisgruppe.
        private System.Windows.Forms.Label Telefon1Lbl;
        private System.Windows.Forms.Label MeineKundennummerDortLbl;
        private System.Windows.Forms.Label WwwLbl;
        private System.Windows.Forms.Label EMailLbl;
        private System.Windows.Forms.Label FaxLbl;
        private System.Windows.Forms.Label MobilLbl;
        private System.Windows.Forms.Label Telefon2Lbl;
        private System.Windows.Forms.Label BemerkungLbl;
        private System.Windows.Forms.Label SuchnotizLbl;
        private System.Windows.Forms.Label PreisgruppeLbl;
        private Wo5.GUITools.OKCombobox Preisgruppe;
        private Wo5.GUITools.OKButton GruppenEdit;
        // Gruppen is a check list box, so it can hold several checked entries at once, unlike the
        // single-choice Preisgruppe and Bewertung combo boxes.
        private Wo5.GUITools.OKCheckListBox Gruppen;
        private System.Windows.Forms.Label GruppenLbl;
        // One of four OKMaskSearch fields, together with Lieferanschrift, Konto and Vertreter.
        private Wo5.GUITools.OKMaskSearch Stammdaten;
        private Wo5.GUITools.OKPanel PanelLieferanschriftBtn;
        private Wo5.GUITools.OKMaskSearch Lieferanschrift;
        private Wo5.GUITools.OKButton DatenAusRechnungsanschrift;
        // SuchnotizInfoLbl is an extra label beside SuchnotizLbl and does not follow the
        // one-label-per-control pattern.
        private System.Windows.Forms.Label SuchnotizInfoLbl;
        private Wo5.GUITools.OKHeaderGroupForMask HGrpVertreter;
        private Wo5.GUITools.OKHeaderGroupForMask HGrpKonto;
        private Wo5.GUITools.OKMaskSearch Konto;
        private Wo5.GUITools.OKMaskSearch Vertreter;
        private System.Windows.Forms.Label BriefanredeLbl;
        private Wo5.GUITools.OKTextbox Briefanrede;
        // Declared as ButtonSpecAny, the same type as the two InheritFromTel1 fields, rather than
        // as a standalone OKButton.
        private ButtonSpecAny CreateAnrede;
        // The value matches the TPerson typed table that appears in the key type of CtorID and
        // NewPersonID_Callback.
        const string TableName_Person = "TPerson";
        // First of five detail binders; the eleven DB_Liefer bindings declared right after it run
        // from Anrede through Land.
        private OfficeKit.Business.OKDetailBusinessObjectToControlBinder KorrespondenzToControlBinder;
        private OfficeKit.Business.OKDetailBusinessObjectToControlBinder.DetailBinding DB_LieferAnrede;
        private OfficeKit.Business.OKDetailBusinessObjectToControlBinder.DetailBinding DB_LieferTitel;
        private OfficeKit.Business.OKDetailBusinessObjectToControlBinder.DetailBinding DB_LieferNachname;
        private OfficeKit.Business.OKDetailBusinessObjectToControlBinder.DetailBinding DB_LieferVorname;
        private OfficeKit.Business.OKDetailBusinessObjectToControlBinder.DetailBinding DB_LieferFirma;
        private OfficeKit.Business.OKDetailBusinessObjectToControlBinder.DetailBinding DB_LieferZusatz1;
        private OfficeKit.Business.OKDetailBusinessObjectToControlBinder.DetailBinding DB_LieferZusatz2;
        private OfficeKit.Business.OKDetailBusinessObjectToControlBinder.DetailBinding DB_LieferStrasse;
        private OfficeKit.Business.OKDetailBusinessObjectToControlBinder.DetailBinding DB_LieferPLZ;
        private OfficeKit.Business.OKDetailBusinessObjectToControlBinder.DetailBinding DB_LieferOrt;
        private OfficeKit.Business.OKDetailBusinessObjectToControlBinder.DetailBinding DB_LieferLand;
        // Second detail binder, declared directly before the bindings for Bemerkung, SuchNotiz,
        // the two number fields, price group, the phone, fax, mobile, mail and web fields, and
        // PersonID_Related.
        OfficeKit.Business.OKDetailBusinessObjectToControlBinder PersonFremdZusätzeToControlBinder;
        OfficeKit.Business.OKDetailBusinessObjectToControlBinder.DetailBinding DB_Bemerkung;
        OfficeKit.Business.OKDetailBusinessObjectToControlBinder.DetailBinding DB_SuchNotiz;
        OfficeKit.Business.OKDetailBusinessObjectToControlBinder.DetailBinding DB_Nummer;
        OfficeKit.Business.OKDetailBusinessObjectToControlBinder.DetailBinding DB_NummerBeiPerson;
        OfficeKit.Business.OKDetailBusinessObjectToControlBinder.DetailBinding DB_PersonPreisGruppe;
        OfficeKit.Business.OKDetailBusinessObjectToControlBinder.DetailBinding DB_Telefon1;
        OfficeKit.Business.OKDetailBusinessObjectToControlBinder.DetailBinding DB_Telefon2;
        OfficeKit.Business.OKDetailBusinessObjectToControlBinder.DetailBinding DB_Fax;
        OfficeKit.Business.OKDetailBusinessObjectToControlBinder.DetailBinding DB_Mobil;
        OfficeKit.Business.OKDetailBusinessObjectToControlBinder.DetailBinding DB_Email;
        OfficeKit.Business.OKDetailBusinessObjectToControlBinder.DetailBinding DB_WWW;
        // DB_PersonID_Related sits next to PersonRelationZuPersonToControlBinder and RelatedID,
        // which all carry the "Related" or "Relation" naming.
        OfficeKit.Business.OKDetailBusinessObjectToControlBinder.DetailBinding DB_PersonID_Related;
        OfficeKit.Business.OKDetailBusinessObjectToControlBinder PersonRelationZuPersonToControlBinder;
        OfficeKit.Business.OKDetailBusinessObjectToControlBinder PersonKommunikationsDatenToControlBinder;
        // Fifth detail binder; the eight account bindings that follow range from DB_KontoInhaber
        // to DB_KontoBeschreibung.
        OfficeKit.Business.OKDetailBusinessObjectToControlBinder ZahlungsverkehrKontoToControlBinder;
        OfficeKit.Business.OKDetailBusinessObjectToControlBinder.DetailBinding DB_KontoInhaber;
        OfficeKit.Business.OKDetailBusinessObjectToControlBinder.DetailBinding DB_StandardWährung;
        OfficeKit.Business.OKDetailBusinessObjectToControlBinder.DetailBinding DB_Bank;
        OfficeKit.Business.OKDetailBusinessObjectToControlBinder.DetailBinding DB_BLZ;
        OfficeKit.Business.OKDetailBusinessObjectToControlBinder.DetailBinding DB_Konto;
        OfficeKit.Business.OKDetailBusinessObjectToControlBinder.DetailBinding DB_BIC;
        OfficeKit.Business.OKDetailBusinessObjectToControlBinder.DetailBinding DB_IBAN;
        OfficeKit.Business.OKDetailBusinessObjectToControlBinder.DetailBinding DB_KontoBeschreibung;
        private Wo5.GUITools.OKButton LieferanschriftLeeren;
        private ButtonSpecAny InheritFromTel1_To_Tel2;
        private ButtonSpecAny InheritFromTel1_To_Fax;
        private Wo5.GUITools.OKCombobox Bewertung;
        private System.Windows.Forms.Label BewertungLbl;
        // DB_Bewertung sits with the Bewertung combo box, its label and BewertungPicture.
        private OfficeKit.Business.OKDetailBusinessObjectToControlBinder.DetailBinding DB_Bewertung;
        private System.Windows.Forms.PictureBox BewertungPicture;
        // Column name constant kept beside TableName_Person, so the same literal is not repeated
        // in code.
        const string FieldName_BenutzerID = "BenutzerID";
        // The three page name constants equal the names of the OKPage fields PageStammdaten,
        // PageLieferadresse and PageKontoUndVertreter, so a lookup by string matches the
        // identifier.
        const string PageName_PageStammdaten = "PageStammdaten";
        const string PageName_PageLieferadresse = "PageLieferadresse";
        const string PageName_PageKontoUndVertreter = "PageKontoUndVertreter";
        private System.Windows.Forms.ImageList imgList;
        // ErrorProvider is the standard WinForms component that shows an error icon next to a
        // control.
        private System.Windows.Forms.ErrorProvider ErrProvider;
        private OfficeKit.Business.OKDetailBusinessObjectToControlBinder.DetailBinding DB_MandatsrefNr;
        private Wo5.GUITools.OKPage PageStammdaten;
        private Wo5.GUITools.OKPage PageLieferadresse;
        private Wo5.GUITools.OKPage PageKontoUndVertreter;
        // A key typed to the TPerson table with an Int32 value; unlike the untyped RelatedID, the
        // compiler ties it to one table.
        OfficeKit.DataBase.DataTableTyping.TypedTableTypedKey<OfficeKit.DataBase.DataTableTyping.TPerson, Int32>
            CtorID;
        // CallbackMessages is typed with the same TPerson/Int32 key type as CtorID, so each
        // message it carries is a key of that table.
        OfficeKit.Plugin.Communication.CallbackMessages<OfficeKit.DataBase.DataTableTyping.TypedTableTypedKey<OfficeKit.DataBase.DataTableTyping.TPerson, Int32>>
            NewPersonID_Callback;
        // String-to-string map, keyed by string; it is null until assigned, so code must not read
        // it before that.
        Dictionary<string, string> CtorPresets;
        // Untyped TableKey, in contrast to the TPerson-specific CtorID, so the table it refers to
        // is fixed only at run time.
        OfficeKit.DataBase.DataTableTyping.TableKey RelatedID;
        // A bool field, so it starts as false for every new instance.
        bool PostBLInitDone;
    }
}
