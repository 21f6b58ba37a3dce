/*
 * A modeless window's fields and its disposal. The fields hold navigator pages, format and date
 * boxes, grids and rich text boxes, plus the data objects behind them: a DataSet, DataView,
 * DataTables, a binding source and a relation. Dispose releases these in a fixed order. It frees
 * the designer container, detaches the column-change handler from the count table, cleans up the
 * data views, drops the DataSet reference and only then hands over to the base window.
 */
using System;
using System.Data;
using System.Windows.Forms;
using System.ComponentModel;
using System.Security.Principal;
using System.Security.Permissions;

using IxvoTia.Wo5.Constants;
using IxvoTia.Wo5.GUITools;
using IxvoTia.Wo5.GUIBase;
using IxvoTia.Wo5.GUITools.Controls;
using IxvoTia.OfficeKit.Remoting;
using IxvoTia.OfficeKit.GUIBase;
using IxvoTia.OfficeKit.Krypton.Navigator;
using IxvoTia.OfficeKit.GUIBase.BaseForms;

namespace IxvoTia.Wo5.Buchhaltung {
	public partial class Zaehlprotokoll : KitModelessWindow {
		private System.ComponentModel.IContainer components;
		private Wo5.GUITools.Controls.OKPersistedGlobalSettings PersistedGlobalSettings;
		private Wo5.GUITools.OKFormatBox fbSumme;
		private Wo5.GUITools.OKButton btClose;
		private Wo5.GUITools.OKNavigator OKNavigatorContent;
		private IxvoTia.OfficeKit.Krypton.Navigator.KryptonPage PageKassenbuchInformationen;
		private IxvoTia.OfficeKit.Krypton.Navigator.KryptonPage PageZaehlprotokoll;
		private IxvoTia.OfficeKit.Krypton.Navigator.KryptonPage PageTagesabschluss;
		private Wo5.GUITools.OKFormatBox fbTagesdifferenz;
		private Wo5.GUITools.OKFormatBox fbKassenanfangsbestand;
		private Wo5.GUITools.OKFormatBox fbKassenendbestand;
		private Wo5.GUITools.OKGrid DGVAusgabenBetrieblich;
		private Wo5.GUITools.OKFormatBox fbKassenbestandKassenbuch;
		private Wo5.GUITools.OKLabel lblAbschlussNummer;
		private Wo5.GUITools.OKLabel lblVom;
		private Wo5.GUITools.OKLabel lblGesperrt;
		private Wo5.GUITools.OKDateBox dtGesperrt;
		private Wo5.GUITools.OKDateBox dtVom;
		private Wo5.GUITools.OKFormatBox txtAbschlussNummer;
		private Wo5.GUITools.OKFormatBox fbKassenbuchSoll;
		private Wo5.GUITools.OKFormatBox fbKassendifferenz;
		private Wo5.GUITools.OKFormatBox fbBar2Kasse;
		private Wo5.GUITools.OKFormatBox fbPrivat2Kasse;
		private Wo5.GUITools.OKFormatBox fbKasse2Bar;
		private Wo5.GUITools.OKFormatBox fbBank2Kasse;
		private Wo5.GUITools.OKFormatBox fbKasse2Privat;
		private Wo5.GUITools.OKFormatBox fbKasse2Bank;
		private Wo5.GUITools.OKFormatBox fbSumBetrieblAusgaben;
		private Wo5.GUITools.OKFormatBox fbBarEinnahmen;
		private Wo5.GUITools.OKGroup GroupHeader;
		private Wo5.GUITools.OKSplitContainer SplitContainerContent;
		private Wo5.GUITools.OKGroup GroupContent;
		private Wo5.GUITools.OKButton BtnForewardOK;
		private Wo5.GUITools.OKCommand cmdPrint;
		private Wo5.GUITools.OKSplitButton OkButtonPrintZaehlprotokollSplit;
		private Wo5.GUITools.OKDateBox dtInit;
		private Wo5.GUITools.OKRichTextBox RtfInfo;
		private Wo5.GUITools.OKNavigator OKNavigatorInfos;
		private IxvoTia.OfficeKit.Krypton.Navigator.KryptonPage PageKassenbuchInfos;
		private Wo5.GUITools.OKRichTextBox RtfKassenbuchInformationen;
		private Wo5.GUITools.OKGroup GroupZaehlprotokoll;
		private Wo5.GUITools.OKGrid DGVZaehlprotokoll;
		private Wo5.GUITools.OKSplitButton OkButtonPrintTagesberichtSplit;
		private Wo5.GUITools.OKRichTextBox RtfZaehlprotokoll;
		private Wo5.GUITools.OKGroup GroupAusgaben;
		private Wo5.GUITools.OKRichTextBox RtfTagesabschlussOben;
		private Wo5.GUITools.OKRichTextBox RtfTagesabschlussUnten;
		private Wo5.GUITools.OKButton BtnLockPrevious;
		private DataTable ZaehlProtTable;
		/// <summary>
		/// Being readonly, this delegate and the next can be assigned only in a declaration or a
		/// constructor, so every call on one form instance reaches the same handlers.
		/// </summary>
		private readonly GetTagesabschlussDataHandler GetData;
		private readonly SaveWorkingDataSet4KassenberichtSperrungHandler SaveCurrentKassenBuchChanges;
		private DataSet DS;
		private DataView DV;
		private DataTable TKassenbericht;
		private DataTable TKassenBuch;
		private DataTable TKassenBuchZaehlprotokollZahlungsmittel_FixedChoice;
		private Wo5.GUITools.OKBindingSource BS;
		private KassenbuchDetail_RowTypesHelper rth;

		/// <summary>
		/// Column references are held here so code can reach these columns directly instead of
		/// looking them up by name each time.
		/// </summary>
		private DataColumn colDatum, colLaufendeNummer, colDatumSperrung, colPersonID, colPersonEigenHistID;
		private DateTime InitDatum;
		private int[] _cacheCurrentZahlungsmittelIDs;
		private DataRelation relKBericht2KBPositionen;

		/// <summary>
		/// Starts false for every new form instance.
		/// </summary>
		private bool IsInitializedPage3 = false;
		private DataColumn colZaehlAnzahl;
		private object CalcInvokeTicket;
		private TagesabschlussData CurrentData;
		private object RefreshInvokeTicket;
		/// <summary>
		/// Static, so one memento is shared by all instances of this form and outlives any single
		/// window.
		/// </summary>
		private static Zaehlprotokoll.KassenberichtMemento _Memento;

		/// <summary>
		/// Resources that need disposing are handled only when disposing is true, that is, on an
		/// explicit Dispose call rather than during finalization.
		/// </summary>
		protected override void Dispose(bool disposing) {
			if (disposing && (components != null)) {
				components.Dispose();
			}
			// A fresh delegate removes the existing subscription because delegates compare equal
			// by target and method. Detaching stops the table's event from holding a reference to
			// this form. Setting the field to null makes a second disposing call skip this block.
			if (disposing && ZaehlProtTable != null) {
				ZaehlProtTable.ColumnChanged -= new DataColumnChangeEventHandler(ZaehlProtTable_ColumnChanged);
				ZaehlProtTable = null;
			}
			// Runs only on the explicit disposing path, after the table handler has been detached.
			if (disposing)
				this.CleanupDataViews();

			// Runs whether or not disposing is true. It only drops this form's reference and does
			// not call Dispose on the DataSet.
			if (this.DS != null)
				DS = null;

			// Called last, so the base class disposes only after this form's own cleanup is done.
			base.Dispose(disposing);
		}
	}
}
