/*
 * Holds the controls of the incoming-invoice form that the handlers read and write. The supplier's
 * person ID gates both the order search and an OK close. Choosing an order fills the payment,
 * number and date fields and rebuilds the stock changes. The running number and its generation
 * date work together to decide whether a number is generated on save or must be typed in once.
 */
namespace IxvoTia.Wo5.Vorgang
{
    // The controls that VorgangEingang.Designer.cs creates in InitializeComponent; the designer file
    // holds no field declarations of its own.
    public sealed partial class VorgangEingang
    {
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Its PersonID must be above 0 before the order search opens and before an OK close saves;
        /// the order search is filtered to orders of that person.
        /// </summary>
        private IxvoTia.Wo5.GUITools.OKMaskSearch Lieferant;
        private IxvoTia.Wo5.GUITools.OKFormatBox GesamtbetragVorRabatt;
        /// <summary>
        /// A checked item whose VorgangEingangZusaetzeTyp is 1 makes BestandAutomatischBuchen true;
        /// changing the selection re-evaluates the stock button.
        /// </summary>
        private IxvoTia.Wo5.GUITools.OKCheckListBox Zusaetze;
        private IxvoTia.Wo5.GUITools.OKFormatBox enthalteneMWSt;
        private IxvoTia.Wo5.GUITools.OKFormatBox Rabatt;
        private IxvoTia.Wo5.GUITools.OKFormatBox Rabattbetrag;
        private IxvoTia.Wo5.GUITools.OKDateBox DateFaelligkeit;
        /// <summary>
        /// After an order is chosen, an empty or MinValue date becomes today; an entered date is
        /// kept.
        /// </summary>
        private IxvoTia.Wo5.GUITools.OKDateBox DateBuchung;
        /// <summary>
        /// Receives the negated sum of the chosen order's addition values, so 100 and 50 show as
        /// -150.
        /// </summary>
        private IxvoTia.Wo5.GUITools.OKFormatBox Anzahlung;
        private IxvoTia.Wo5.GUITools.OKFormatBox Zahlbetrag;
        private IxvoTia.Wo5.GUITools.OKAutoCompleteBox Rechnungsgegenstand;
        private IxvoTia.Wo5.GUITools.OKTextboxLight Bemerkungen;
        private IxvoTia.Wo5.GUITools.OKTextboxLight EigeneBestellung_VorgangNummer;
        private IxvoTia.Wo5.GUITools.OKTextboxLight RechnungsNummer;
        private IxvoTia.Wo5.GUITools.OKCombobox Konto;
        /// <summary>
        /// A value of 0 means no number yet; an OK save then sets this year's highest plus one, or
        /// 1 if none exists. Any change stamps DateLfdNrErzeugung with today.
        /// </summary>
        private IxvoTia.Wo5.GUITools.OKNumericUpDown LaufendeNr;
        private IxvoTia.Wo5.GUITools.OKDateBox DateRechnung;
        private IxvoTia.Wo5.GUITools.OKGrid DGVMWStDetails;
        /// <summary>
        /// A date before today, with LaufendeNr still 0 and no number this year, makes validation
        /// demand a manual number.
        /// </summary>
        private IxvoTia.Wo5.GUITools.OKDateBox DateLfdNrErzeugung;
        private IxvoTia.Wo5.GUITools.OKHeaderGroupForMask HGrpLieferant;
        private IxvoTia.OfficeKit.Krypton.Toolkit.ButtonSpecHeaderGroup BtnSpcBewertung;
        private IxvoTia.Wo5.GUITools.OKHeaderGroupForMask HGrpEingangsRechnung;
        private IxvoTia.Wo5.GUITools.OKGroup GroupMWStDetails;
        /// <summary>
        /// EnableDisable_BtnBestandBuchen enables it when nothing is booked, an order is linked and
        /// automatic posting is checked.
        /// </summary>
        private IxvoTia.Wo5.GUITools.OKButton BtnBestandBuchen;
        private IxvoTia.Wo5.GUITools.OKFormatBox Netto;
        private System.Windows.Forms.Label NettoLbl;
        private System.Windows.Forms.Label LaufendeNrInfoLbl;
        private System.Windows.Forms.Label RechnungsKontoLbl;
        private System.Windows.Forms.Label RabattbetragLbl;
        private System.Windows.Forms.Label RabattLbl;
        private System.Windows.Forms.Label enthalteneMWStLbl;
        private System.Windows.Forms.Label RechnungsgegenstandLbl;
        private System.Windows.Forms.Label EigeneBestellung_VorgangNummerLbl;
        private System.Windows.Forms.Label LaufendeNrLbl;
        private System.Windows.Forms.Label RechnungsNummerLbl;
        private System.Windows.Forms.Label DateFaelligkeitLbl;
        private System.Windows.Forms.Label GesamtbetragVorRabattLbl;
        private IxvoTia.Wo5.GUITools.OKButton AufVorgangBeziehen;
        private System.Windows.Forms.Label TeilbetragVorRabattLbl;
        private IxvoTia.Wo5.GUITools.OKCheckBox chbBestandBuchen;
        private System.Windows.Forms.Label DateBuchungLbl;
        private IxvoTia.Wo5.GUITools.OKHeaderGroupForMask HGrpBemerkungen;
        private System.Windows.Forms.Label BemerkungenLbl;
        private IxvoTia.Wo5.GUITools.OKHeaderGroupForMask HGrpZahlung;
        private System.Windows.Forms.Label ZahlbetragLbl;
        private System.Windows.Forms.Label AnzahlungLbl;
        private IxvoTia.OfficeKit.Business.LateBinder lateBinder1;
        private IxvoTia.Wo5.GUITools.OKDataBaseSearch Lookup_RechGegenstand;
        private IxvoTia.Wo5.GUITools.OKDataBaseSearchDefinition_Lookup Lookup_RechGegenstand_Definition;
        private IxvoTia.Wo5.GUITools.OKDataBaseSearch.SearchTrigger_Command searchTrigger_RechGegenstandLookUp;
        private IxvoTia.Wo5.GUITools.OKCommand CmdLookup_RechGegenstand;
        private IxvoTia.Wo5.GUITools.OKDataBaseSearch DataBaseSearch_BezugAuf;
        private IxvoTia.Wo5.GUITools.OKSearchDataSetDefinition_PluginOwned SearchDataSetDefinition_BezugAuf;
        private IxvoTia.Wo5.GUITools.OKDataBaseSearch.SearchTrigger_Click searchTrigger_BezugAuf;
        private IxvoTia.Wo5.GUIBase.Helpers.OwnedSearchDefinitionExtender ownedSearchDefinitionExtender1;
        private IxvoTia.Wo5.GUITools.OKHeaderGroupForMask HGrpZusaetze;
        private IxvoTia.Wo5.GUITools.OKDataBaseSearch DataBaseSearch_MWSt;
        private IxvoTia.Wo5.GUITools.OKDataBaseSearchDefinition_Lookup Lookup_MWSt_Definition;
        private IxvoTia.Wo5.GUITools.OKDataBaseSearch.SearchTrigger_DGVColumnSearchOnly searchTrigger_MWSt_Lookup;
    }
}
