/*
 * Registers the window class ZahlungsVorgangDiskret as a plugin under seven order kinds and
 * declares this part's constants, control fields, state fields and disposal. Each kind gets five
 * attributes that share the key "KIT" and the class name. They differ by an action key built as
 * action, plus sign, kind: NeuVonTemplate and Grundeinstellung become menu entries, NeuAlsKopie
 * and Bearbeiten become GUI entries, and Print becomes a service entry typed as IPrintRemoter.
 * Every field starts empty, null, false or None, so its real value comes from code that assigns it
 * later. Dispose releases the components container before handing over to the base window.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.SqlTypes;
using System.Drawing;
using System.Windows.Forms;
using IxvoTia.OfficeKit.Business;
using IxvoTia.OfficeKit.Business.BusinessGUI;
using IxvoTia.OfficeKit.DataBase;
using IxvoTia.OfficeKit.Plugin;
using IxvoTia.OfficeKit.Plugin.Communication;
using static IxvoTia.OfficeKit.UserAccessRights;
using IxvoTia.OfficeKit.DataBase.DataTableTyping;
using IxvoTia.OfficeKit.GUIBase.BaseForms;
using IxvoTia.Wo5.Constants;
using IxvoTia.OfficeKit.Shared;
using IxvoTia.OfficeKit.Printing;
using IxvoTia.OfficeKit.Krypton.Navigator;
using IxvoTia.OfficeKit.Krypton.Toolkit;
using IxvoTia.Wo5.GUITools;

namespace IxvoTia.Wo5.Zahlungsverkehr
{
	#region [Plugin Attribute]

	// Thirty-five attributes in five groups of seven, one entry per kind in each group, with the
	// same kind spelling after the plus sign. Menu codes pair up by last digit: "new" entries use
	// KIT1.000n and default-settings entries use KIT9.000n. For example, Überweisung is KIT1.0002
	// and KIT9.0002 even though it is listed fourth. Eigenüberweisung differs from the other
	// kinds: it uses StandardScopes.Private instead of Domain, and its "new" entry needs
	// DeleteUpdateInsert rather than UpdateInsert. Every default-settings entry needs
	// DeleteUpdateInsert.
	[MenuListedPluginExt     ("KIT", "ZahlungsVorgangDiskret", "NeuVonTemplate+SEPA-Überweisung",        "SEPA-Überweisung",      "Neu", "Erstellen Sie eine neue SEPA-Überweisung.",      "#901241", MenuCategorys.Zahlungsverkehr, "SEPA-Überweisung (neu)",      "KIT1.0000", StandardScopes.Domain,  IxvoTia.OfficeKit.UserAccessRights.Right.UpdateInsert,       "")]
	[MenuListedPluginExt     ("KIT", "ZahlungsVorgangDiskret", "NeuVonTemplate+SEPA-Eigenüberweisung",   "SEPA-Eigenüberweisung", "Neu", "Erstellen Sie eine neue SEPA-Eigenüberweisung.", "#901241", MenuCategorys.Zahlungsverkehr, "SEPA-Eigenüberweisung (neu)", "KIT1.0001", StandardScopes.Domain,  IxvoTia.OfficeKit.UserAccessRights.Right.UpdateInsert,       "")]
	[MenuListedPluginExt     ("KIT", "ZahlungsVorgangDiskret", "NeuVonTemplate+Eigenüberweisung",        "Eigenüberweisung",      "Neu", "Erstellen Sie eine neue Eigenüberweisung.",      "#901241", MenuCategorys.Zahlungsverkehr, "Eigenüberweisung (neu)",      "KIT1.0003", StandardScopes.Private, IxvoTia.OfficeKit.UserAccessRights.Right.DeleteUpdateInsert, "")]
	[MenuListedPluginExt     ("KIT", "ZahlungsVorgangDiskret", "NeuVonTemplate+Überweisung",             "Überweisung",           "Neu", "Erstellen Sie eine neue Überweisung.",           "#901241", MenuCategorys.Zahlungsverkehr, "Überweisung (neu)",           "KIT1.0002", StandardScopes.Domain,  IxvoTia.OfficeKit.UserAccessRights.Right.UpdateInsert,       "")]
	[MenuListedPluginExt     ("KIT", "ZahlungsVorgangDiskret", "NeuVonTemplate+Verrechnungsscheck",      "Verrechnungsscheck",    "Neu", "Erstellen Sie einen neuen Verrechnungsscheck.",  "#901241", MenuCategorys.Zahlungsverkehr, "Verrechnungsscheck (neu)",    "KIT1.0004", StandardScopes.Domain,  IxvoTia.OfficeKit.UserAccessRights.Right.UpdateInsert,       "")]
	[MenuListedPluginExt     ("KIT", "ZahlungsVorgangDiskret", "NeuVonTemplate+Scheckeinreicher",        "Scheckeinreicher",      "Neu", "Erstellen Sie einen neuen Scheckeinreicher.",    "#901241", MenuCategorys.Zahlungsverkehr, "Scheckeinreicher (neu)",      "KIT1.0005", StandardScopes.Domain,  IxvoTia.OfficeKit.UserAccessRights.Right.UpdateInsert,       "")]
	[MenuListedPluginExt     ("KIT", "ZahlungsVorgangDiskret", "NeuVonTemplate+Nachnahme",               "Nachnahme",             "Neu", "Erstellen Sie eine neue Nachnahme.",             "#901241", MenuCategorys.Zahlungsverkehr, "Nachnahme (neu)",             "KIT1.0006", StandardScopes.Domain,  IxvoTia.OfficeKit.UserAccessRights.Right.UpdateInsert,       "")]

	[GUIPlugin               ("KIT", "ZahlungsVorgangDiskret", "NeuAlsKopie+SEPA-Überweisung",           "SEPA-Überweisung",      "Neu als Kopie", "Erstellen Sie eine neue SEPA-Überweisung als Kopie einer bestehenden.",      "#901241")]
	[GUIPlugin               ("KIT", "ZahlungsVorgangDiskret", "NeuAlsKopie+SEPA-Eigenüberweisung",      "SEPA-Eigenüberweisung", "Neu als Kopie", "Erstellen Sie eine neue SEPA-Eigenüberweisung als Kopie einer bestehenden.", "#901241")]
	[GUIPlugin               ("KIT", "ZahlungsVorgangDiskret", "NeuAlsKopie+Eigenüberweisung",           "Eigenüberweisung",      "Neu als Kopie", "Erstellen Sie eine neue Eigenüberweisung als Kopie einer bestehenden.",      "#901241")]
	[GUIPlugin               ("KIT", "ZahlungsVorgangDiskret", "NeuAlsKopie+Überweisung",                "Überweisung",           "Neu als Kopie", "Erstellen Sie eine neue Überweisung als Kopie einer bestehenden.",           "#901241")]
	[GUIPlugin               ("KIT", "ZahlungsVorgangDiskret", "NeuAlsKopie+Verrechnungsscheck",         "Verrechnungsscheck",    "Neu als Kopie", "Erstellen Sie einen neuen Verrechnungsscheck als Kopie eines bestehenden.",  "#901241")]
	[GUIPlugin               ("KIT", "ZahlungsVorgangDiskret", "NeuAlsKopie+Scheckeinreicher",           "Scheckeinreicher",      "Neu als Kopie", "Erstellen Sie einen neuen Scheckeinreicher als Kopie eines bestehenden.",    "#901241")]
	[GUIPlugin               ("KIT", "ZahlungsVorgangDiskret", "NeuAlsKopie+Nachnahme",                  "Nachnahme",             "Neu als Kopie", "Erstellen Sie eine neue Nachnahme als Kopie einer bestehenden.",             "#901241")]

	[GUIPlugin               ("KIT", "ZahlungsVorgangDiskret", "Bearbeiten+SEPA-Überweisung",            "SEPA-Überweisung",      "bearbeiten", "Bearbeiten Sie diese SEPA-Überweisung.",      "#901241")]
	[GUIPlugin               ("KIT", "ZahlungsVorgangDiskret", "Bearbeiten+SEPA-Eigenüberweisung",       "SEPA-Eigenüberweisung", "bearbeiten", "Bearbeiten Sie diese SEPA-Eigenüberweisung.", "#901241")]
	[GUIPlugin               ("KIT", "ZahlungsVorgangDiskret", "Bearbeiten+Eigenüberweisung",            "Eigenüberweisung",      "bearbeiten", "Bearbeiten Sie diese Eigenüberweisung.",      "#901241")]
	[GUIPlugin               ("KIT", "ZahlungsVorgangDiskret", "Bearbeiten+Überweisung",                 "Überweisung",           "bearbeiten", "Bearbeiten Sie diese Überweisung.",           "#901241")]
	[GUIPlugin               ("KIT", "ZahlungsVorgangDiskret", "Bearbeiten+Verrechnungsscheck",          "Verrechnungsscheck",    "bearbeiten", "Bearbeiten Sie diesen Verrechnungsscheck.",   "#901241")]
	[GUIPlugin               ("KIT", "ZahlungsVorgangDiskret", "Bearbeiten+Scheckeinreicher",            "Scheckeinreicher",      "bearbeiten", "Bearbeiten Sie diesen Scheckeinreicher.",     "#901241")]
	[GUIPlugin               ("KIT", "ZahlungsVorgangDiskret", "Bearbeiten+Nachnahme",                   "Nachnahme",             "bearbeiten", "Bearbeiten Sie diese Nachnahme.",             "#901241")]

	[MenuListedPluginExt     ("KIT", "ZahlungsVorgangDiskret", "Grundeinstellung+SEPA-Überweisung",      "SEPA-Überweisung",      "Voreinstellungen", "Verändern Sie die Voreinstellungen für neue SEPA-Überweisungen.",  "#561885", MenuCategorys.Grundeinstellungen, "SEPA-Überweisung (Voreinstellungen)",      "KIT9.0000", StandardScopes.Domain,  IxvoTia.OfficeKit.UserAccessRights.Right.DeleteUpdateInsert, "")]
	[MenuListedPluginExt     ("KIT", "ZahlungsVorgangDiskret", "Grundeinstellung+SEPA-Eigenüberweisung", "SEPA-Eigenüberweisung", "Voreinstellungen", "Verändern Sie die Voreinstellungen für neue SEPA-Eigenüberweisung.", "#561885", MenuCategorys.Grundeinstellungen, "SEPA-Eigenüberweisung (Voreinstellungen)", "KIT9.0001", StandardScopes.Domain,  IxvoTia.OfficeKit.UserAccessRights.Right.DeleteUpdateInsert, "")]
	[MenuListedPluginExt     ("KIT", "ZahlungsVorgangDiskret", "Grundeinstellung+Eigenüberweisung",      "Eigenüberweisung",      "Voreinstellungen", "Verändern Sie die Voreinstellungen für neue Eigenüberweisungen.",  "#561885", MenuCategorys.Grundeinstellungen, "Eigenüberweisung (Voreinstellungen)",      "KIT9.0003", StandardScopes.Private, IxvoTia.OfficeKit.UserAccessRights.Right.DeleteUpdateInsert, "")]
	[MenuListedPluginExt     ("KIT", "ZahlungsVorgangDiskret", "Grundeinstellung+Überweisung",           "Überweisung",           "Voreinstellungen", "Verändern Sie die Voreinstellungen für neue Überweisungen.",       "#561885", MenuCategorys.Grundeinstellungen, "Überweisung (Voreinstellungen)",           "KIT9.0002", StandardScopes.Domain,  IxvoTia.OfficeKit.UserAccessRights.Right.DeleteUpdateInsert, "")]
	[MenuListedPluginExt     ("KIT", "ZahlungsVorgangDiskret", "Grundeinstellung+Verrechnungsscheck",    "Verrechnungsscheck",    "Voreinstellungen", "Verändern Sie die Voreinstellungen für neue Verrechnungsschecks.", "#561885", MenuCategorys.Grundeinstellungen, "Verrechnungsscheck (Voreinstellungen)",    "KIT9.0004", StandardScopes.Domain,  IxvoTia.OfficeKit.UserAccessRights.Right.DeleteUpdateInsert, "")]
	[MenuListedPluginExt     ("KIT", "ZahlungsVorgangDiskret", "Grundeinstellung+Scheckeinreicher",      "Scheckeinreicher",      "Voreinstellungen", "Verändern Sie die Voreinstellungen für neue Scheckeinreicher.",    "#561885", MenuCategorys.Grundeinstellungen, "Scheckeinreicher (Voreinstellungen)",      "KIT9.0005", StandardScopes.Domain,  IxvoTia.OfficeKit.UserAccessRights.Right.DeleteUpdateInsert, "")]
	[MenuListedPluginExt     ("KIT", "ZahlungsVorgangDiskret", "Grundeinstellung+Nachnahme",             "Nachnahme",             "Voreinstellungen", "Verändern Sie die Voreinstellungen für neue Nachnahmen.",          "#561885", MenuCategorys.Grundeinstellungen, "Nachnahme (Voreinstellungen)",             "KIT9.0006", StandardScopes.Domain,  IxvoTia.OfficeKit.UserAccessRights.Right.DeleteUpdateInsert, "")]

	// Drucken - Plugins:
	[ServicePlugin           ("KIT", "ZahlungsVorgangDiskret", "Print+SEPA-Überweisung", typeof(IPrintRemoter) )]
	[ServicePlugin           ("KIT", "ZahlungsVorgangDiskret", "Print+SEPA-Eigenüberweisung", typeof(IPrintRemoter) )]
	[ServicePlugin           ("KIT", "ZahlungsVorgangDiskret", "Print+Eigenüberweisung", typeof(IPrintRemoter) )]
	[ServicePlugin           ("KIT", "ZahlungsVorgangDiskret", "Print+Überweisung", typeof(IPrintRemoter) )]
	[ServicePlugin           ("KIT", "ZahlungsVorgangDiskret", "Print+Verrechnungsscheck", typeof(IPrintRemoter) )]
	[ServicePlugin           ("KIT", "ZahlungsVorgangDiskret", "Print+Scheckeinreicher", typeof(IPrintRemoter) )]
	[ServicePlugin           ("KIT", "ZahlungsVorgangDiskret", "Print+Nachnahme", typeof(IPrintRemoter) )]

	#endregion [Plugin Attribute]

	public sealed partial class ZahlungsVorgangDiskret : Wo5MaskOnlyInputWindow
	{
		// Fixed unique name for the button spec tied to the Bemerkung field. Because it is a
		// constant, every instance of the window uses the same name.
		private const string BtnSpcUniqueName_Bemerkung = "9426A72143AA41199426A72143AA4119"; // GUID

        // Composite format with four placeholders, and only the first two are separated by a dot.
        // Passing "KIT", "A", "B", "C" to string.Format yields "KIT.ABC". It is static readonly
        // rather than const, so it is read at run time, not inlined into callers.
        static readonly string CreationIdFormat = "{0}.{1}{2}{3}";

		// Same shape as the "{0}.{1}" prefix of CreationIdFormat: company key, dot, plugin name.
		const string CompanyID_PluginID_EigeneDaten = "KIT.PersonEigen";

		#region [FieldName]

		// Unlike the other field-name constants, its string value is the constant's own name.
		const string	ZahlungsverkehrVorgangTyp_FixedChoiceID = "ZahlungsverkehrVorgangTyp_FixedChoiceID";

		// The string values below are matched against column or field names as plain text, so the
		// compiler cannot catch a mismatch. Keep them in step with the data they are used against.
		const string	FieldName_ZahlungsverkehrKontoID        = "ZahlungsverkehrKontoID";

		// The value is "Benutzer" without the ID suffix that the constant's name carries. Code
		// that uses the constant gets the shorter string.
		const string	FieldName_BenutzerID                    = "Benutzer";

		// The value is "Waehrung" only; the FixedChoiceID part of the name does not appear in the
		// string.
		const string	FieldName_Waehrung_FixedChoiceID        = "Waehrung";

		// Datum and Valuta match the two OKDateBox fields of the same names below.
		const string	FieldName_Datum                         = "Datum";
		const string	FieldName_Valuta                        = "Valuta";
		// Shares its text with the EVScheckNr box below, minus the leading E.
		const string	FieldName_VScheckNr                     = "VScheckNr";
		// Same text as the Gedruckt textbox field declared below.
		const string	FieldName_Gedruckt                      = "Gedruckt";

		const string	FieldName_TouchDate                     = "TouchDate";

		#endregion [FieldName]

		#region [Member]

		// Container that Dispose releases. It stays null unless something creates it, which is why
		// Dispose checks for null.
		System.ComponentModel.IContainer components;

		LateBinder                              lateBinder1;

		// This field and the next have no access modifier, which in a class means private, the
		// same as the explicit ones.
		OKFixedSizeDetailBindingList			FixedSizeBindingList_VScheck;
		// One of five OKFixedSizeDetailBindingList fields in this class. The others are
		// FixedSizeBindingList_VScheck and the Ueberweisung, EigUeberweisung and NN lists further
		// down.
		OKFixedSizeDetailBindingList			FixedSizeDetailBindingList_Scheinreicher;
		// Three OKHeaderGroupForMask fields follow: HGrpZADaten, HGrpKundenDaten and
		// HGrpEigeneDaten.
		private OKHeaderGroupForMask            HGrpZADaten;
		private System.Windows.Forms.Label      EigenesKontoInfoLbl;
		private OKPanel                         PanelUebEigUebNN;
		private System.Windows.Forms.Label      BemerkungLbl;
		// Bemerkung and VZweck2 use the OKTextboxLight type, while VZweck1 and most other text
		// inputs use OKTextbox.
		private OKTextboxLight                  Bemerkung;
		private System.Windows.Forms.Label      NNBetragLbl;
		private System.Windows.Forms.Label      BetragLbl;
		private System.Windows.Forms.Label      VZweck2Lbl;
		private OKTextboxLight					VZweck2;
		private System.Windows.Forms.Label      VZweck1Lbl;
		private OKTextbox						VZweck1;
		private OKPanel                         PanelScheckeinVScheck;
		private System.Windows.Forms.Label      StueckLbl;
		private OKTextboxLight					Stueck;
		private System.Windows.Forms.Label      ScheckbetragLbl;
		// Grid-based input, the only OKGrid in this part of the class.
		private OKGrid                          DGVVZweck;
		private System.Windows.Forms.Label      ValutaLbl;
		private OKDateBox						Valuta;
		private System.Windows.Forms.Label      DatumLbl;
		private OKDateBox						Datum;
		private OKHeaderGroupForMask            HGrpKundenDaten;
		// Search control rather than a plain textbox; it is the only OKMaskSearch field here.
		private OKMaskSearch					Kunde;
		private OKHeaderGroupForMask            HGrpEigeneDaten;

		private OKFixedSizeDetailBindingList	FixedSizeDetailBindingList_Ueberweisung;
		private OKFixedSizeDetailBindingList	FixedSizeDetailBindingList_EigUeberweisung;

		private OKFixedSizeDetailBindingList	FixedSizeDetailBindingList_NN;
		private OKTextbox						Gedruckt;
		private OKTextbox						EKontonummer;
		private OKTextbox                       EBank;
		private OKTextbox                       EBLZ;
		private System.Windows.Forms.Label      KontonummerLbl;
		private System.Windows.Forms.Label      BankLbl;
		private System.Windows.Forms.Label      BLZLbl;
		private System.Windows.Forms.Label      BeschreibungLbl;
		private OKCommand                       CmdKontoSearch;
		// The three amount inputs Betrag, NNBetrag and Scheckbetrag are OKFormatBox, unlike the
		// text inputs around them.
		private OKFormatBox                     Betrag;
		private OKFormatBox                     NNBetrag;
		private OKFormatBox                     Scheckbetrag;
		private System.Windows.Forms.Label      NachNameLbl;
		private OKTextbox                       ENachName;
		// Combobox, the only OKCombobox here.
		private OKCombobox                      EigenesKonto;
		// Four OKBorderEdge fields whose names differ only by the last letter T, L, R or B.
		private OKBorderEdge                    BE_Detail_T;
		private OKBorderEdge                    BE_Detail_L;
		private OKBorderEdge                    BE_Detail_R;
		private OKBorderEdge                    BE_Detail_B;
		// BtnSpcBewertung has no matching OKCommand field, unlike the EditPerson, NewPerson and
		// ClearPerson button specs.
		private ButtonSpecHeaderGroup           BtnSpcBewertung;
		// Binder whose nested DetailBinding type is used by the two fields that follow.
		private OKDetailBusinessObjectToControlBinder NNDetailsToControlBinder;
		// DB_Bemerkung and DB_Betrag are the only DetailBinding fields declared here.
		private OKDetailBusinessObjectToControlBinder.DetailBinding DB_Bemerkung;
		private OKDetailBusinessObjectToControlBinder.DetailBinding DB_Betrag;
		private OKTextbox						EScheckEinreicherSchluesselNr;
		private OKTextbox						EVScheckNr;
		private OKTextbox						dummy;

		// Paired with CmdEditPerson below, just as BtnSpcNewPerson pairs with CmdNewPerson and
		// BtnSpcClearPerson with CmdClearPerson.
		private ButtonSpecHeaderGroup			BtnSpcEditPerson;
		private ButtonSpecHeaderGroup			BtnSpcNewPerson;
		private OKCommand                       CmdEditPerson;
		private OKCommand                       CmdNewPerson;
		private System.Windows.Forms.Label      InhaberLbl;
		private OKTextbox						EKontoInhaber;
		private OKCommand                       CmdClearPerson;
		private ButtonSpecHeaderGroup			BtnSpcClearPerson;
		private System.Windows.Forms.Label      IBANLbl;
		private OKTextbox						EIBAN;
		private System.Windows.Forms.Label      BICLbl;
		private OKTextbox						EBIC;

		// Color is a struct, so until assigned this holds default(Color), which equals
		// Color.Empty.
		private Color Backcolor1;

		// Also Color.Empty until assigned.
		private Color ContentShortTextColor1;

		// Reference to a Type, null until assigned. Reading members from it before then throws
		// NullReferenceException.
		private Type BC_Type;

		// Starts false on every new instance of the window.
		private bool SuccesFullPrinted = false;

		// Starts false on every new instance.
		private bool LockVScheckNr = false;

		// Starts as ZahlungsverkehrTyp.None, so no order kind is chosen until it is set.
		private ZahlungsverkehrTyp SerialCallTyp = ZahlungsverkehrTyp.None;

		// Together with SerialCallTyp and the next flag, these form the SerialCall group. All
		// three start in their empty state: None, null and false.
		private System.Data.DataSet SerialCallInitSet = null;
		private bool SerialCallIsTemplateSet = false;

		// Key typed to the TZahlungsverkehrVorgang table with an int value, as the generic
		// arguments state. It is a field without an initializer, so it holds its type's default
		// until set.
		private TypedTableTypedKey<TZahlungsverkehrVorgang, int> CtorID;
		// Typed with the same key type as CtorID, so a value passed through it has the same shape
		// as CtorID.
		private CallbackMessages<TypedTableTypedKey<TZahlungsverkehrVorgang, int>> NewZahlungsVorgangID_Callback;

		// Null until assigned, so any read must check for null first. Once created with the
		// default comparer, string keys are compared case-sensitively, so "A" and "a" are separate
		// entries.
		private Dictionary<string, string> CtorPresets = null;

		// Null until assigned.
		private PrintJobPersonEigenFremdHandling PersonEigenFremd = null;

		// Null until assigned; its rows and columns are undefined until a table is set.
		private DataTable dtEigeneKonten = null;

		// Starts false.
		private bool _GUILock = false;

		// Null until a handler is stored. Invoking a null delegate throws, so calls must check
		// first or use the ?. operator.
		private EventHandler ChangedHandler;

		// No initializer, so as a bool field it starts false.
		private bool IsQuietEigenUeberweisung;

		#endregion [Member]



        #region [Disposed]

        // Standard dispose pattern. disposing is true when called through Dispose() and false when
        // called from a finalizer.
        protected override void Dispose( bool disposing )
        {
            // Only on the disposing path, because during finalization other managed objects may
            // already have been finalized. The null check covers windows whose container was never
            // created.
            if( disposing && (components != null) )
			{
				// Disposing the container also disposes every component that was added to it.
				components.Dispose();
            }
            // Runs on both paths and comes after this class's own cleanup, so the base window
            // releases its resources last.
            base.Dispose( disposing );
        }

		#endregion [Disposed]
	}

}
