/*
 * Implements a cash book editing form that the attributes register under the "KIT" key as several
 * GUI plugins, as menu entries and as print, PDF and Excel service plugins. Each registration is
 * told apart by an action string with a "+Normal" or "+Zusatz" suffix. This part of the partial
 * class keeps the table, field and grid column names as constants in one place. It also declares
 * the controls, typed data columns, lookup searches and state flags the form works with. Dispose
 * releases the component container, the zaehlProt object and the write access held through KBSH,
 * in that order, and then hands over to the base form.
 */
namespace IxvoTia.Wo5.Buchhaltung
{
	using IxvoTia.OfficeKit;
	using IxvoTia.OfficeKit.Plugin;
	using static IxvoTia.OfficeKit.UserAccessRights;
	using IxvoTia.Wo5.Constants;
using IxvoTia.OfficeKit.Printing;
using IxvoTia.Wo5.GUIBase.Helpers;
using IxvoTia.OfficeKit.DataBase.DataTableTyping;
using static IxvoTia.OfficeKit.Shared.Calculations;
	using System.Collections.Generic;
	using System.Data;
	using System.Drawing;

	using System.Threading;
	using System.Windows.Forms;

	#region Wo5 Plugin - KIT.KassenbuchDiskret

	/// <summary>
	/// Wo5 Plugin - KIT.KassenbuchDiskret
	/// </summary>
	[GUIPlugin(
		"KIT",
		"KassenbuchDiskret",
		"Bearbeiten+Normal",
		"Kassenbuch",
		"bearbeiten",
		"Bearbeiten Sie dieses Kassenbuch.",
		"#8A19CA")]
	[GUIPlugin(
		"KIT",
		"KassenbuchDiskret",
		"NeuVonTemplate+Normal",
		"Kassenbuch",
		"Neu",
		"Erstellen Sie ein neues Kassenbuch.",
		"#8A19CA")]
	[GUIPlugin(
		"KIT",
		"KassenbuchDiskret",
		"NeuAlsKopie+Normal",
		"Kassenbuch",
		"Neu als Kopie",
		"Erstellen Sie ein neues Kassenbuch als Kopie eines bestehenden.",
		"#8A19CA")]
	[GUIPlugin(
		"KIT",
		"KassenbuchDiskret",
		"Bearbeiten+Zusatz",
		"Zusatzkassenbuch",
		"bearbeiten",
		"Bearbeiten Sie dieses Zusatzkassenbuch.",
		"#8A19CA")]
	[GUIPlugin(
		"KIT",
		"KassenbuchDiskret",
		"NeuAlsKopie+Zusatz",
		"Zusatzkassenbuch",
		"Neu als Kopie",
		"Erstellen Sie ein neues Zusatzkassenbuch als Kopie eines bestehenden.",
		"#8A19CA")]
	[MenuListedPluginExt(
		"KIT",
		"KassenbuchDiskret",
		"Bearbeiten+Aktuell",
		"Kassenbuch",
		"bearbeiten",
		"Bearbeiten bzw. erzeugen Sie ihr aktuelles Kassenbuch.",
		"#8A19CA",
		MenuCategorys.Buchhaltung,
		"Aktuelles Kassenbuch",
		"KIT1.0000",
		StandardScopes.Benutzerstandard,
		IxvoTia.OfficeKit.UserAccessRights.Right.Individual
			| IxvoTia.OfficeKit.UserAccessRights.Right.Supervisor
			| IxvoTia.OfficeKit.UserAccessRights.Right.EditScheme,
		""
		)]
	[MenuListedPluginExt(
		"KIT",
		"KassenbuchDiskret",
		"Grundeinstellung+Normal",
		"Kassenbuch",
		"Voreinstellungen",
		"Verändern Sie die Voreinstellungen für neue Kassenbücher.",
		"#561885",
		MenuCategorys.Grundeinstellungen,
		"Kassenbuch (Voreinstellungen)",
		"KIT8.0000",
		StandardScopes.Benutzerstandard,
		IxvoTia.OfficeKit.UserAccessRights.Right.Individual
			| IxvoTia.OfficeKit.UserAccessRights.Right.Supervisor
			| IxvoTia.OfficeKit.UserAccessRights.Right.EditScheme,
		""
		)]
	[MenuListedPluginExt(
		"KIT",
		"KassenbuchDiskret",
		"Grundeinstellung+Zusatz",
		"Zusatzkassenbuch",
		"Grundeinstellungen",
		"Verändern Sie die Voreinstellungen für neue Zusatzkassenbücher.",
		"#561885",
		MenuCategorys.Grundeinstellungen,
		"Zusatzkassenbuch (Voreinstellungen)",
		"KIT8.0001",
		StandardScopes.Benutzerstandard,
		IxvoTia.OfficeKit.UserAccessRights.Right.Individual
			| IxvoTia.OfficeKit.UserAccessRights.Right.Supervisor
			| IxvoTia.OfficeKit.UserAccessRights.Right.EditScheme,
		""
		)]
	[MenuListedPluginExt(
		"KIT",
		"KassenbuchDiskret",
		"NeuVonTemplate+Zusatz",
		"Zusatzkassenbuch",
		"Neu",
		"Erstellen Sie ein neues Zusatzkassenbuch.",
		"#8A19CA",
		MenuCategorys.Buchhaltung,
		"Zusatzkassenbuch (neu)",
		"KIT1.0001",
		StandardScopes.Benutzerstandard,
		IxvoTia.OfficeKit.UserAccessRights.Right.Individual
			| IxvoTia.OfficeKit.UserAccessRights.Right.Supervisor
			| IxvoTia.OfficeKit.UserAccessRights.Right.EditScheme,
		""
		)]
	[ServicePlugin(
		"KIT",
		"KassenbuchDiskret",
		"PrintAsPDF+Normal",
		typeof(IPrintRemoter)
		)]
	[ServicePlugin(
		"KIT",
		"KassenbuchDiskret",
		"PrintAsPDF+Zusatz",
		typeof(IPrintRemoter)
		)]
	[ServicePlugin(
		"KIT",
		"KassenbuchDiskret",
		"Print+Normal",
		typeof(IPrintRemoter)
		)]
	[ServicePlugin(
		"KIT",
		"KassenbuchDiskret",
		"Print+Zusatz",
		typeof(IPrintRemoter)
		)]
	[ServicePlugin(
		"KIT",
		"KassenbuchDiskret",
		"PrintAsEXCEL+Normal",
		typeof(IPrintRemoter)
		)]
	[ServicePlugin(
		"KIT",
		"KassenbuchDiskret",
		"PrintAsEXCEL+Zusatz",
		typeof(IPrintRemoter)
		)]
	public sealed partial class KassenbuchDiskret : 
		OfficeKit.GUIBase.BaseForms.Wo5MaskOnlyInputWindow
		{
			// Key string for a data set entry, kept as a constant so every use spells it the same
			// way.
			private const string DataSetKey_KassenbuecherAktuellTest = "AktTest";
			// Name of the cash book master table. The FieldName_ constants below name its columns,
			// so a renamed column needs a change in only one spot. FieldName_Bemerkung holds the
			// column name "Beschriftung", so any code using that constant reads and writes the
			// Beschriftung column.
			private const string TableName_Kassenbuch = "TKassenBuch";
			private const string FieldName_KassenBuchTyp_FixedChoiceID = "KassenBuchTyp_FixedChoiceID";
			private const string FieldName_KassenBuchID = "KassenBuchID";
			private const string FieldName_BenutzerID = "BenutzerID";
			private const string FieldName_Waehrung_FixedChoiceID = "Waehrung_FixedChoiceID";
			private const string FieldName_DatumStart = "DatumStart";
			private const string FieldName_BestandAnfang = "BestandAnfang";
			private const string FieldName_BestandEnde = "BestandEnde";
			private const string FieldName_PersonID = "PersonID";
			private const string FieldName_Bemerkung = "Beschriftung";

			// Named clipboard data format for copied grid rows. Copying and pasting must use the
			// same string, or the pasted data is not found under this format.
			private const string ClipBoardRowFormat = "ArtikelGridHelper-Rows";
			// File name for this form's persisted static configuration.
			const string _StaticConfigName = "KassenbuchDiskret.Static.mem";
			// Grid column names for VAT on income, VAT on expenses, the change in balance and the
			// running balance. Unlike the stored field names above, they carry the "_vcy_" prefix.
			const string ColName_MWStEinnahme = "_vcy_MWSt Einnahme";
			const string ColName_MWStAusgabe = "_vcy_MWSt Ausgabe";
			const string ColName_Bestandsänderung = "_vcy_Bestandsänderung";
			const string ColName_AktuellerBestand = "_vcy_aktueller Bestand";
			// Plain column names for the running number and the date.
			const string FieldName_LaufendeNummer = "lfd Nummer";
			const string FieldName_Datum = "Datum";

			const string colBAR_Einnahme = "BAR_Einnahme";

			private System.ComponentModel.IContainer components = null;
			// Only the component container depends on the disposing flag. The zaehlProt and KBSH
			// blocks run whether disposing is true or false, and base.Dispose is always reached
			// last.
			protected override void Dispose(bool disposing)
			{
				if (disposing && (components != null))
				{
					components.Dispose();
				}
				// The field is cleared before Dispose is called on the saved reference. A second
				// or re-entrant call to Dispose therefore sees null and does not dispose the same
				// object twice.
				if (zaehlProt != null)
				{
					var tmp = zaehlProt;
					zaehlProt = null;
					tmp.Dispose();
				}

				if (KBSH != null)
				{
					// Releasing write access in the data set may throw. The empty catch keeps such
					// an error from stopping the rest of disposal, including base.Dispose. KBSH is
					// set to null in either case, so the release is tried only once.
					try
					{
						KBSH.FreeWriteAccessInDataSet(true);
					}
					catch { }
					KBSH = null;
				}

				base.Dispose(disposing);
			}
			IxvoTia.Wo5.GUITools.OKPanel PanelKopf;
			IxvoTia.Wo5.GUITools.OKPanel PanelFuss;
			IxvoTia.Wo5.GUITools.OKTextboxLight Beschreibung;
			System.Windows.Forms.Label BeschreibungLbl;
			IxvoTia.Wo5.GUITools.OKGrid DGVPositionen;
			IxvoTia.Wo5.GUITools.OKFormatBox SummeEinnahmen;
			System.Windows.Forms.Label AktuellerBestandLbl;
			IxvoTia.Wo5.GUITools.OKFormatBox AktuellerBestand;
			System.Windows.Forms.Label BestandVormonatLbl;
			IxvoTia.Wo5.GUITools.OKFormatBox BestandVormonat;
			System.Windows.Forms.Label SummeMWStAusgabenLbl;
			IxvoTia.Wo5.GUITools.OKFormatBox SummeMWStAusgaben;
			System.Windows.Forms.Label SummeMWStEinnahmenLbl;
			IxvoTia.Wo5.GUITools.OKFormatBox SummeMWStEinnahmen;
			IxvoTia.Wo5.GUITools.OKFormatBox SummeAusgaben;
			System.Windows.Forms.Label SummeAusgabenLbl;
			System.Windows.Forms.Label SummeEinnahmenLbl;
			private IxvoTia.OfficeKit.Business.LateBinder lateBinder1;

			// Starts false and is changed only by an explicit assignment.
			private bool IsRemote
					= false;

			// Last closing balance, held as a decimal so currency amounts stay exact instead of
			// picking up binary floating-point rounding.
			private decimal lastBestandEnde;
			private bool newRequestedKassenbuch;
			private bool CallFromAktuell;
			private DataColumn Col_Datum;
			private IxvoTia.Wo5.GUITools.OKDataBaseSearch Lookup_MWSt;
			private IxvoTia.Wo5.GUITools.OKDataBaseSearchDefinition_Lookup Lookup_MWSt_Definition;
			private IxvoTia.Wo5.GUITools.OKDataBaseSearch Lookup_Verwendung;
			private IxvoTia.Wo5.GUITools.OKSearchDataSetDefinition_PluginOwned Lookup_Verwendung_Definition;
			private IxvoTia.Wo5.GUITools.OKDataBaseSearch.SearchTrigger_DGVColumnAlwaysLookup searchTrigger_MWStLookup;
			private IxvoTia.Wo5.GUITools.OKDateBox DatumStart;
			private System.Windows.Forms.Label LblDatumStart;
			private IxvoTia.Wo5.GUITools.OKDataBaseSearch.SearchTrigger_DGVColumnAlwaysLookup searchTrigger_VerwendungLookup;
			private IxvoTia.Wo5.GUITools.OKBorderEdge BorderSearchHeaderBottom;
			private IxvoTia.Wo5.GUITools.OKBorderEdge BorderSearchFooterBottom;
			private IxvoTia.Wo5.GUITools.OKDataBaseSearch Lookup_Konto;
			private IxvoTia.Wo5.GUITools.OKSearchDataSetDefinition_PluginOwned Lookup_Konto_Definition;
			private IxvoTia.Wo5.GUITools.OKDataBaseSearch.SearchTrigger_DGVColumnSearchOnly searchTrigger_KontoLookup;
			// Key of a cash book record, typed to the TKassenBuch table with an int value. It
			// stays null until assigned.
			private OfficeKit.DataBase.DataTableTyping.TypedTableTypedKey<TKassenBuch, int> CtorID = null;
			// Callback messages typed with the same key type as CtorID, so a cash book ID passed
			// through them matches the form's own key type.
			private OfficeKit.Plugin.Communication.CallbackMessages<OfficeKit.DataBase.DataTableTyping.TypedTableTypedKey<TKassenBuch, int>> NewKassenBuchID_Callback = null;
			// Dictionary from string to string. Like the other reference fields without an
			// initializer, it is null until assigned.
			private Dictionary<string, string> CtorPresets;
			// Typed key into the TPerson table with an int value, null until assigned.
			private OfficeKit.DataBase.DataTableTyping.TypedTableTypedKey<TPerson, int> CtorPersonEigenID = null;
			// Starts false.
			private bool _ExtrasMenuEnabled = false;
			KassenbuchDetail_RowTypesHelper RTH = null;
			private IxvoTia.Wo5.GUITools.OKButton BtnSortierung;
			private bool IsGrundeinstellungen;
			// ID of the last handled row, stored as object so any key type fits. It starts as
			// null.
			private object _lastRowID = null;
			// Delegate with the ThreadStart signature, which takes no arguments and returns
			// nothing. It is null until assigned, so it must be checked before it is invoked.
			ThreadStart SetHistoryDataSource = null;

			// References to the columns of the positions table, kept in fields so later code can
			// reach a column without looking it up by name.
			private DataColumn ColVorgangID;
			private DataColumn ColDatum;
			private DataColumn ColLfdNummer;
			private DataColumn ColBezeichnung;
			private DataColumn ColMWSt;
			private DataColumn ColEin;
			private DataColumn ColAus;
			private DataColumn ColKonto;

			private DataColumn ColMWStEin;
			private DataColumn ColMWStAus;

			// Grid colours, read-only state and cell styles are kept in fields, so the values stay
			// available between calls.
			private Color _DGVForeColor, _DGVBackColor;
			private bool _DGVReadOnly;
			private DataGridViewCellStyle _geloeschtCellStyle;
			private DataGridViewCellStyle _lastDefaultCellStyle;

			private bool IsCalculating;

			// Memento object for the state of the positions grid.
			private OfficeKit.Memento.Memento DGVPositionenStateCache;
			private OfficeKit.Shared.PrintJobPersonEigenFremdHandling PersonEigenFremd;
			private IxvoTia.Wo5.GUITools.OKCommand CmdResetConfig;
			// Columns of the TMWStGroups table: group ID, cash book ID, VAT rate, and subtotals of
			// income and expenses, each with its VAT.
			private DataColumn TMWSt_Col_MWStGroupsID;
			private DataColumn TMWSt_Col_KassenBuchID;
			private DataColumn TMWSt_Col_MWSt;
			private DataColumn TMWSt_Col_TeilSumEinnahme;
			private DataColumn TMWSt_Col_TeilSumMWStEinnahme;
			private DataColumn TMWSt_Col_TeilSumAusgabe;
			private DataColumn TMWSt_Col_TeilSumMWStAusgabe;
			// Data relation between tables of the form's data set.
			private DataRelation Rel_DetailHistorie;
			private DataColumn KBDID_calcInit;
			private DataColumn KBD_iscurr;
			private DataColumn KBD_numEditsAll;
			private IxvoTia.Wo5.GUITools.OKDateBox DatumSperrung;
			private System.Windows.Forms.Label LblDatumSperrung;
			private IxvoTia.Wo5.GUITools.OKButton BtnKassenbuchSperren;
			private IxvoTia.Wo5.GUITools.OKTextbox dummy;
			// Table that holds the VAT group rows described by the TMWSt_ columns above.
			private DataTable TMWStGroups;
			private KassenBuchSperrHelper KBSH;
			// Starts false.
			private bool IsNewlyCreatedKassenbuch = false;
			private IxvoTia.Wo5.GUITools.OKRadioButton Beschreibung_AdditionalValues;
			private IxvoTia.Wo5.GUITools.OKRadioButton Beschreibung_OnlyBasic;
			// Array of column references, null until filled.
			private DataColumn[] CheckModifiedColumns;
			private KassenbuchDetailSorting SortHelper;
			private IxvoTia.Wo5.GUITools.OKSplitContainer OkSplitContainer_MasterDetail;
			private IxvoTia.Wo5.GUITools.OKGroup OKGroup_Historie;
			private IxvoTia.Wo5.GUITools.OKGrid DGVHistorie;
			// Sort expression string, null until assigned.
			string SortString;
			private System.Windows.Forms.Label HistorieLabel;
			private IxvoTia.Wo5.GUITools.OKCheckButton BtnHistorie;
			private IxvoTia.Wo5.GUITools.OKButton BtnZaehlprotokoll;
			// Array of data rows, null until assigned.
			DataRow[] _DefaultRows = null;
			System.Windows.Forms.DataGridViewImageColumn SperrungPic;
			Zaehlprotokoll zaehlProt;
			// Invoke ticket from the remoting helpers, null at start.
			IxvoTia.OfficeKit.Remoting.Helpers.InvokeTicket currentTicket = null;
			private OwnedSearchDefinitionExtender ownedSearchDefinitionExtender1;
			// Both flags start false.
			bool KassenBuchWirdGesperrt = false;
			bool BestandVormonatGesperrt = false;
		}

	#endregion
}
