namespace IxvoTia.Wo5.Vorgang {
    public sealed partial class VorgangEingang : global::IxvoTia.OfficeKit.GUIBase.BaseForms.Wo5MaskOnlyInputWindow {
    
        private void InitializeComponent() {
            this.components = new global::System.ComponentModel.Container();
            global::IxvoTia.OfficeKit.Business.TypeDescription.AccessObjects.GUIEventAccess @__OfficeKit_Business_TypeDescription_AccessObjects_GUIEventAccess1 = new global::IxvoTia.OfficeKit.Business.TypeDescription.AccessObjects.GUIEventAccess();
            global::IxvoTia.OfficeKit.Business.TypeDescription.AccessObjects.GUIEventAccess @__OfficeKit_Business_TypeDescription_AccessObjects_GUIEventAccess2 = new global::IxvoTia.OfficeKit.Business.TypeDescription.AccessObjects.GUIEventAccess();
            global::IxvoTia.OfficeKit.Business.TypeDescription.AccessObjects.GUIEventAccess @__OfficeKit_Business_TypeDescription_AccessObjects_GUIEventAccess3 = new global::IxvoTia.OfficeKit.Business.TypeDescription.AccessObjects.GUIEventAccess();
            global::IxvoTia.OfficeKit.Business.TypeDescription.AccessObjects.GUIPropertyAccess @__OfficeKit_Business_TypeDescription_AccessObjects_GUIPropertyAccess1 = new global::IxvoTia.OfficeKit.Business.TypeDescription.AccessObjects.GUIPropertyAccess();
            global::IxvoTia.OfficeKit.Business.TypeDescription.AccessObjects.GUIEventAccess @__OfficeKit_Business_TypeDescription_AccessObjects_GUIEventAccess4 = new global::IxvoTia.OfficeKit.Business.TypeDescription.AccessObjects.GUIEventAccess();
            global::IxvoTia.OfficeKit.Business.TypeDescription.AccessObjects.GUIPropertyAccess @__OfficeKit_Business_TypeDescription_AccessObjects_GUIPropertyAccess2 = new global::IxvoTia.OfficeKit.Business.TypeDescription.AccessObjects.GUIPropertyAccess();
            global::IxvoTia.OfficeKit.Business.TypeDescription.AccessObjects.GUIEventAccess @__OfficeKit_Business_TypeDescription_AccessObjects_GUIEventAccess5 = new global::IxvoTia.OfficeKit.Business.TypeDescription.AccessObjects.GUIEventAccess();
            global::IxvoTia.OfficeKit.Business.TypeDescription.AccessObjects.GUIPropertyAccess @__OfficeKit_Business_TypeDescription_AccessObjects_GUIPropertyAccess3 = new global::IxvoTia.OfficeKit.Business.TypeDescription.AccessObjects.GUIPropertyAccess();
            global::IxvoTia.OfficeKit.Business.TypeDescription.AccessObjects.GUIEventAccess @__OfficeKit_Business_TypeDescription_AccessObjects_GUIEventAccess6 = new global::IxvoTia.OfficeKit.Business.TypeDescription.AccessObjects.GUIEventAccess();
            global::IxvoTia.OfficeKit.Business.TypeDescription.AccessObjects.GUIPropertyAccess @__OfficeKit_Business_TypeDescription_AccessObjects_GUIPropertyAccess4 = new global::IxvoTia.OfficeKit.Business.TypeDescription.AccessObjects.GUIPropertyAccess();
            global::IxvoTia.OfficeKit.Business.TypeDescription.AccessObjects.GUIEventAccess @__OfficeKit_Business_TypeDescription_AccessObjects_GUIEventAccess7 = new global::IxvoTia.OfficeKit.Business.TypeDescription.AccessObjects.GUIEventAccess();
            global::IxvoTia.OfficeKit.Business.TypeDescription.AccessObjects.GUIPropertyAccess @__OfficeKit_Business_TypeDescription_AccessObjects_GUIPropertyAccess5 = new global::IxvoTia.OfficeKit.Business.TypeDescription.AccessObjects.GUIPropertyAccess();
            global::IxvoTia.OfficeKit.Business.TypeDescription.AccessObjects.GUIEventAccess @__OfficeKit_Business_TypeDescription_AccessObjects_GUIEventAccess8 = new global::IxvoTia.OfficeKit.Business.TypeDescription.AccessObjects.GUIEventAccess();
            global::IxvoTia.OfficeKit.Business.TypeDescription.AccessObjects.GUIPropertyAccess @__OfficeKit_Business_TypeDescription_AccessObjects_GUIPropertyAccess6 = new global::IxvoTia.OfficeKit.Business.TypeDescription.AccessObjects.GUIPropertyAccess();
            global::IxvoTia.OfficeKit.Business.TypeDescription.AccessObjects.GUIEventAccess @__OfficeKit_Business_TypeDescription_AccessObjects_GUIEventAccess9 = new global::IxvoTia.OfficeKit.Business.TypeDescription.AccessObjects.GUIEventAccess();
            global::IxvoTia.OfficeKit.Business.TypeDescription.AccessObjects.GUIPropertyAccess @__OfficeKit_Business_TypeDescription_AccessObjects_GUIPropertyAccess7 = new global::IxvoTia.OfficeKit.Business.TypeDescription.AccessObjects.GUIPropertyAccess();
            global::IxvoTia.OfficeKit.Business.TypeDescription.AccessObjects.GUIEventAccess @__OfficeKit_Business_TypeDescription_AccessObjects_GUIEventAccess10 = new global::IxvoTia.OfficeKit.Business.TypeDescription.AccessObjects.GUIEventAccess();
            global::IxvoTia.OfficeKit.Business.TypeDescription.AccessObjects.GUIPropertyAccess @__OfficeKit_Business_TypeDescription_AccessObjects_GUIPropertyAccess8 = new global::IxvoTia.OfficeKit.Business.TypeDescription.AccessObjects.GUIPropertyAccess();
            global::IxvoTia.OfficeKit.Business.TypeDescription.AccessObjects.GUIEventAccess @__OfficeKit_Business_TypeDescription_AccessObjects_GUIEventAccess11 = new global::IxvoTia.OfficeKit.Business.TypeDescription.AccessObjects.GUIEventAccess();
            global::IxvoTia.OfficeKit.Business.TypeDescription.AccessObjects.GUIPropertyAccess @__OfficeKit_Business_TypeDescription_AccessObjects_GUIPropertyAccess9 = new global::IxvoTia.OfficeKit.Business.TypeDescription.AccessObjects.GUIPropertyAccess();
            global::IxvoTia.OfficeKit.Business.TypeDescription.AccessObjects.ControlText_GUIEA @__OfficeKit_Business_TypeDescription_AccessObjects_ControlText_GUIEA1 = new global::IxvoTia.OfficeKit.Business.TypeDescription.AccessObjects.ControlText_GUIEA();
            global::IxvoTia.OfficeKit.Business.TypeDescription.AccessObjects.ControlText_GUIPA @__OfficeKit_Business_TypeDescription_AccessObjects_ControlText_GUIPA1 = new global::IxvoTia.OfficeKit.Business.TypeDescription.AccessObjects.ControlText_GUIPA();
            global::IxvoTia.OfficeKit.Business.TypeDescription.AccessObjects.ControlText_GUIEA @__OfficeKit_Business_TypeDescription_AccessObjects_ControlText_GUIEA2 = new global::IxvoTia.OfficeKit.Business.TypeDescription.AccessObjects.ControlText_GUIEA();
            global::IxvoTia.OfficeKit.Business.TypeDescription.AccessObjects.ControlText_GUIPA @__OfficeKit_Business_TypeDescription_AccessObjects_ControlText_GUIPA2 = new global::IxvoTia.OfficeKit.Business.TypeDescription.AccessObjects.ControlText_GUIPA();
            global::IxvoTia.OfficeKit.Business.TypeDescription.AccessObjects.ControlText_GUIEA @__OfficeKit_Business_TypeDescription_AccessObjects_ControlText_GUIEA3 = new global::IxvoTia.OfficeKit.Business.TypeDescription.AccessObjects.ControlText_GUIEA();
            global::IxvoTia.OfficeKit.Business.TypeDescription.AccessObjects.ControlText_GUIPA @__OfficeKit_Business_TypeDescription_AccessObjects_ControlText_GUIPA3 = new global::IxvoTia.OfficeKit.Business.TypeDescription.AccessObjects.ControlText_GUIPA();
            global::IxvoTia.OfficeKit.Business.TypeDescription.AccessObjects.ControlText_GUIEA @__OfficeKit_Business_TypeDescription_AccessObjects_ControlText_GUIEA4 = new global::IxvoTia.OfficeKit.Business.TypeDescription.AccessObjects.ControlText_GUIEA();
            global::IxvoTia.OfficeKit.Business.TypeDescription.AccessObjects.ControlText_GUIPA @__OfficeKit_Business_TypeDescription_AccessObjects_ControlText_GUIPA4 = new global::IxvoTia.OfficeKit.Business.TypeDescription.AccessObjects.ControlText_GUIPA();
            global::IxvoTia.OfficeKit.Business.TypeDescription.AccessObjects.ControlText_GUIEA @__OfficeKit_Business_TypeDescription_AccessObjects_ControlText_GUIEA5 = new global::IxvoTia.OfficeKit.Business.TypeDescription.AccessObjects.ControlText_GUIEA();
            global::IxvoTia.OfficeKit.Business.TypeDescription.AccessObjects.ControlText_GUIPA @__OfficeKit_Business_TypeDescription_AccessObjects_ControlText_GUIPA5 = new global::IxvoTia.OfficeKit.Business.TypeDescription.AccessObjects.ControlText_GUIPA();
            global::IxvoTia.OfficeKit.Business.TypeDescription.AccessObjects.ControlText_GUIEA @__OfficeKit_Business_TypeDescription_AccessObjects_ControlText_GUIEA6 = new global::IxvoTia.OfficeKit.Business.TypeDescription.AccessObjects.ControlText_GUIEA();
            global::IxvoTia.OfficeKit.Business.TypeDescription.AccessObjects.ControlText_GUIPA @__OfficeKit_Business_TypeDescription_AccessObjects_ControlText_GUIPA6 = new global::IxvoTia.OfficeKit.Business.TypeDescription.AccessObjects.ControlText_GUIPA();
            global::IxvoTia.OfficeKit.Business.TypeDescription.AccessObjects.GUIEventAccess @__OfficeKit_Business_TypeDescription_AccessObjects_GUIEventAccess12 = new global::IxvoTia.OfficeKit.Business.TypeDescription.AccessObjects.GUIEventAccess();
            global::IxvoTia.OfficeKit.Business.TypeDescription.AccessObjects.GUIPropertyAccess @__OfficeKit_Business_TypeDescription_AccessObjects_GUIPropertyAccess10 = new global::IxvoTia.OfficeKit.Business.TypeDescription.AccessObjects.GUIPropertyAccess();
            global::IxvoTia.OfficeKit.Business.TypeDescription.AccessObjects.GUIEventAccess @__OfficeKit_Business_TypeDescription_AccessObjects_GUIEventAccess13 = new global::IxvoTia.OfficeKit.Business.TypeDescription.AccessObjects.GUIEventAccess();
            global::IxvoTia.OfficeKit.Business.TypeDescription.AccessObjects.GUIPropertyAccess @__OfficeKit_Business_TypeDescription_AccessObjects_GUIPropertyAccess11 = new global::IxvoTia.OfficeKit.Business.TypeDescription.AccessObjects.GUIPropertyAccess();
            global::IxvoTia.OfficeKit.Business.TypeDescription.AccessObjects.GUIEventAccess @__OfficeKit_Business_TypeDescription_AccessObjects_GUIEventAccess14 = new global::IxvoTia.OfficeKit.Business.TypeDescription.AccessObjects.GUIEventAccess();
            global::IxvoTia.OfficeKit.Business.TypeDescription.AccessObjects.GUIPropertyAccess @__OfficeKit_Business_TypeDescription_AccessObjects_GUIPropertyAccess12 = new global::IxvoTia.OfficeKit.Business.TypeDescription.AccessObjects.GUIPropertyAccess();
            global::IxvoTia.OfficeKit.Business.TypeDescription.AccessObjects.GUIEventAccess @__OfficeKit_Business_TypeDescription_AccessObjects_GUIEventAccess15 = new global::IxvoTia.OfficeKit.Business.TypeDescription.AccessObjects.GUIEventAccess();
            global::IxvoTia.OfficeKit.Business.TypeDescription.AccessObjects.GUIPropertyAccess @__OfficeKit_Business_TypeDescription_AccessObjects_GUIPropertyAccess13 = new global::IxvoTia.OfficeKit.Business.TypeDescription.AccessObjects.GUIPropertyAccess();
            global::IxvoTia.OfficeKit.Business.TypeDescription.AccessObjects.GUIEventAccess @__OfficeKit_Business_TypeDescription_AccessObjects_GUIEventAccess16 = new global::IxvoTia.OfficeKit.Business.TypeDescription.AccessObjects.GUIEventAccess();
            global::IxvoTia.OfficeKit.Business.TypeDescription.AccessObjects.GUIPropertyAccess @__OfficeKit_Business_TypeDescription_AccessObjects_GUIPropertyAccess14 = new global::IxvoTia.OfficeKit.Business.TypeDescription.AccessObjects.GUIPropertyAccess();
            global::IxvoTia.OfficeKit.Business.TypeDescription.AccessObjects.ControlText_GUIEA @__OfficeKit_Business_TypeDescription_AccessObjects_ControlText_GUIEA7 = new global::IxvoTia.OfficeKit.Business.TypeDescription.AccessObjects.ControlText_GUIEA();
            global::IxvoTia.OfficeKit.Business.TypeDescription.AccessObjects.ControlText_GUIPA @__OfficeKit_Business_TypeDescription_AccessObjects_ControlText_GUIPA7 = new global::IxvoTia.OfficeKit.Business.TypeDescription.AccessObjects.ControlText_GUIPA();
            global::IxvoTia.OfficeKit.Business.TypeDescription.AccessObjects.GUIEventAccess @__OfficeKit_Business_TypeDescription_AccessObjects_GUIEventAccess17 = new global::IxvoTia.OfficeKit.Business.TypeDescription.AccessObjects.GUIEventAccess();
            global::IxvoTia.OfficeKit.Business.TypeDescription.AccessObjects.GUIPropertyAccess @__OfficeKit_Business_TypeDescription_AccessObjects_GUIPropertyAccess15 = new global::IxvoTia.OfficeKit.Business.TypeDescription.AccessObjects.GUIPropertyAccess();
            global::IxvoTia.OfficeKit.Business.TypeDescription.AccessObjects.GUIEventAccess @__OfficeKit_Business_TypeDescription_AccessObjects_GUIEventAccess18 = new global::IxvoTia.OfficeKit.Business.TypeDescription.AccessObjects.GUIEventAccess();
            global::IxvoTia.OfficeKit.Business.TypeDescription.AccessObjects.GUIPropertyAccess @__OfficeKit_Business_TypeDescription_AccessObjects_GUIPropertyAccess16 = new global::IxvoTia.OfficeKit.Business.TypeDescription.AccessObjects.GUIPropertyAccess();
            global::IxvoTia.OfficeKit.Business.TypeDescription.AccessObjects.GUIEventAccess @__OfficeKit_Business_TypeDescription_AccessObjects_GUIEventAccess19 = new global::IxvoTia.OfficeKit.Business.TypeDescription.AccessObjects.GUIEventAccess();
            global::IxvoTia.OfficeKit.Business.TypeDescription.AccessObjects.GUIPropertyAccess @__OfficeKit_Business_TypeDescription_AccessObjects_GUIPropertyAccess17 = new global::IxvoTia.OfficeKit.Business.TypeDescription.AccessObjects.GUIPropertyAccess();
            global::IxvoTia.OfficeKit.Business.TypeDescription.AccessObjects.ControlText_GUIEA @__OfficeKit_Business_TypeDescription_AccessObjects_ControlText_GUIEA8 = new global::IxvoTia.OfficeKit.Business.TypeDescription.AccessObjects.ControlText_GUIEA();
            global::IxvoTia.OfficeKit.Business.TypeDescription.AccessObjects.ControlText_GUIPA @__OfficeKit_Business_TypeDescription_AccessObjects_ControlText_GUIPA8 = new global::IxvoTia.OfficeKit.Business.TypeDescription.AccessObjects.ControlText_GUIPA();
            global::IxvoTia.OfficeKit.Business.TypeDescription.AccessObjects.GUIPropertyAccess @__OfficeKit_Business_TypeDescription_AccessObjects_GUIPropertyAccess18 = new global::IxvoTia.OfficeKit.Business.TypeDescription.AccessObjects.GUIPropertyAccess();
            global::IxvoTia.OfficeKit.Business.TypeDescription.AccessObjects.GUIPropertyAccess @__OfficeKit_Business_TypeDescription_AccessObjects_GUIPropertyAccess19 = new global::IxvoTia.OfficeKit.Business.TypeDescription.AccessObjects.GUIPropertyAccess();
            global::IxvoTia.OfficeKit.Business.TypeDescription.AccessObjects.GUIPropertyAccess @__OfficeKit_Business_TypeDescription_AccessObjects_GUIPropertyAccess20 = new global::IxvoTia.OfficeKit.Business.TypeDescription.AccessObjects.GUIPropertyAccess();
            global::IxvoTia.OfficeKit.Business.TypeDescription.AccessObjects.GUIPropertyAccess @__OfficeKit_Business_TypeDescription_AccessObjects_GUIPropertyAccess21 = new global::IxvoTia.OfficeKit.Business.TypeDescription.AccessObjects.GUIPropertyAccess();
            global::IxvoTia.OfficeKit.Business.TypeDescription.AccessObjects.GUIPropertyAccess @__OfficeKit_Business_TypeDescription_AccessObjects_GUIPropertyAccess22 = new global::IxvoTia.OfficeKit.Business.TypeDescription.AccessObjects.GUIPropertyAccess();
            this.Lieferant = new global::IxvoTia.Wo5.GUITools.OKMaskSearch();
            this.GesamtbetragVorRabatt = new global::IxvoTia.Wo5.GUITools.OKFormatBox();
            this.Zusaetze = new global::IxvoTia.Wo5.GUITools.OKCheckListBox();
            this.enthalteneMWSt = new global::IxvoTia.Wo5.GUITools.OKFormatBox();
            this.Rabatt = new global::IxvoTia.Wo5.GUITools.OKFormatBox();
            this.Rabattbetrag = new global::IxvoTia.Wo5.GUITools.OKFormatBox();
            this.DateFaelligkeit = new global::IxvoTia.Wo5.GUITools.OKDateBox();
            this.DateBuchung = new global::IxvoTia.Wo5.GUITools.OKDateBox();
            this.Anzahlung = new global::IxvoTia.Wo5.GUITools.OKFormatBox();
            this.Zahlbetrag = new global::IxvoTia.Wo5.GUITools.OKFormatBox();
            this.Rechnungsgegenstand = new global::IxvoTia.Wo5.GUITools.OKAutoCompleteBox();
            this.Bemerkungen = new global::IxvoTia.Wo5.GUITools.OKTextboxLight();
            this.EigeneBestellung_VorgangNummer = new global::IxvoTia.Wo5.GUITools.OKTextboxLight();
            this.RechnungsNummer = new global::IxvoTia.Wo5.GUITools.OKTextboxLight();
            this.Konto = new global::IxvoTia.Wo5.GUITools.OKCombobox();
            this.LaufendeNr = new global::IxvoTia.Wo5.GUITools.OKNumericUpDown();
            this.DateRechnung = new global::IxvoTia.Wo5.GUITools.OKDateBox();
            this.DGVMWStDetails = new global::IxvoTia.Wo5.GUITools.OKGrid();
            this.DateLfdNrErzeugung = new global::IxvoTia.Wo5.GUITools.OKDateBox();
            this.HGrpLieferant = new global::IxvoTia.Wo5.GUITools.OKHeaderGroupForMask();
            this.BtnSpcBewertung = new global::IxvoTia.OfficeKit.Krypton.Toolkit.ButtonSpecHeaderGroup();
            this.HGrpEingangsRechnung = new global::IxvoTia.Wo5.GUITools.OKHeaderGroupForMask();
            this.GroupMWStDetails = new global::IxvoTia.Wo5.GUITools.OKGroup();
            this.BtnBestandBuchen = new global::IxvoTia.Wo5.GUITools.OKButton();
            this.Netto = new global::IxvoTia.Wo5.GUITools.OKFormatBox();
            this.NettoLbl = new global::System.Windows.Forms.Label();
            this.LaufendeNrInfoLbl = new global::System.Windows.Forms.Label();
            this.RechnungsKontoLbl = new global::System.Windows.Forms.Label();
            this.RabattbetragLbl = new global::System.Windows.Forms.Label();
            this.RabattLbl = new global::System.Windows.Forms.Label();
            this.enthalteneMWStLbl = new global::System.Windows.Forms.Label();
            this.RechnungsgegenstandLbl = new global::System.Windows.Forms.Label();
            this.EigeneBestellung_VorgangNummerLbl = new global::System.Windows.Forms.Label();
            this.LaufendeNrLbl = new global::System.Windows.Forms.Label();
            this.RechnungsNummerLbl = new global::System.Windows.Forms.Label();
            this.DateFaelligkeitLbl = new global::System.Windows.Forms.Label();
            this.GesamtbetragVorRabattLbl = new global::System.Windows.Forms.Label();
            this.AufVorgangBeziehen = new global::IxvoTia.Wo5.GUITools.OKButton();
            this.TeilbetragVorRabattLbl = new global::System.Windows.Forms.Label();
            this.chbBestandBuchen = new global::IxvoTia.Wo5.GUITools.OKCheckBox();
            this.DateBuchungLbl = new global::System.Windows.Forms.Label();
            this.HGrpBemerkungen = new global::IxvoTia.Wo5.GUITools.OKHeaderGroupForMask();
            this.BemerkungenLbl = new global::System.Windows.Forms.Label();
            this.HGrpZahlung = new global::IxvoTia.Wo5.GUITools.OKHeaderGroupForMask();
            this.ZahlbetragLbl = new global::System.Windows.Forms.Label();
            this.AnzahlungLbl = new global::System.Windows.Forms.Label();
            this.lateBinder1 = new global::IxvoTia.OfficeKit.Business.LateBinder();
            this.Lookup_RechGegenstand = new global::IxvoTia.Wo5.GUITools.OKDataBaseSearch();
            this.Lookup_RechGegenstand_Definition = new global::IxvoTia.Wo5.GUITools.OKDataBaseSearchDefinition_Lookup();
            this.searchTrigger_RechGegenstandLookUp = new global::IxvoTia.Wo5.GUITools.OKDataBaseSearch.SearchTrigger_Command();
            this.CmdLookup_RechGegenstand = new global::IxvoTia.Wo5.GUITools.OKCommand();
            this.DataBaseSearch_BezugAuf = new global::IxvoTia.Wo5.GUITools.OKDataBaseSearch();
            this.SearchDataSetDefinition_BezugAuf = new global::IxvoTia.Wo5.GUITools.OKSearchDataSetDefinition_PluginOwned();
            this.searchTrigger_BezugAuf = new global::IxvoTia.Wo5.GUITools.OKDataBaseSearch.SearchTrigger_Click();
            this.ownedSearchDefinitionExtender1 = new global::IxvoTia.Wo5.GUIBase.Helpers.OwnedSearchDefinitionExtender(this.components);
            this.HGrpZusaetze = new global::IxvoTia.Wo5.GUITools.OKHeaderGroupForMask();
            this.DataBaseSearch_MWSt = new global::IxvoTia.Wo5.GUITools.OKDataBaseSearch();
            this.Lookup_MWSt_Definition = new global::IxvoTia.Wo5.GUITools.OKDataBaseSearchDefinition_Lookup();
            this.searchTrigger_MWSt_Lookup = new global::IxvoTia.Wo5.GUITools.OKDataBaseSearch.SearchTrigger_DGVColumnSearchOnly();
            ((global::System.ComponentModel.ISupportInitialize)(this.OkNavigatorContent)).BeginInit();
            this.OkNavigatorContent.SuspendLayout();
            ((global::System.ComponentModel.ISupportInitialize)(this.OkPanelContent)).BeginInit();
            this.OkPanelContent.SuspendLayout();
            ((global::System.ComponentModel.ISupportInitialize)(this.OkHeaderGroupMain)).BeginInit();
            ((global::System.ComponentModel.ISupportInitialize)(this.OkHeaderGroupMain.Panel)).BeginInit();
            this.OkHeaderGroupMain.Panel.SuspendLayout();
            this.OkHeaderGroupMain.SuspendLayout();
            ((global::System.ComponentModel.ISupportInitialize)(this.OkPanelButtonBar)).BeginInit();
            this.OkPanelButtonBar.SuspendLayout();
            ((global::System.ComponentModel.ISupportInitialize)(this.Lieferant)).BeginInit();
            ((global::System.ComponentModel.ISupportInitialize)(this.DGVMWStDetails)).BeginInit();
            ((global::System.ComponentModel.ISupportInitialize)(this.HGrpLieferant)).BeginInit();
            ((global::System.ComponentModel.ISupportInitialize)(this.HGrpLieferant.Panel)).BeginInit();
            this.HGrpLieferant.Panel.SuspendLayout();
            this.HGrpLieferant.SuspendLayout();
            ((global::System.ComponentModel.ISupportInitialize)(this.HGrpEingangsRechnung)).BeginInit();
            ((global::System.ComponentModel.ISupportInitialize)(this.HGrpEingangsRechnung.Panel)).BeginInit();
            this.HGrpEingangsRechnung.Panel.SuspendLayout();
            this.HGrpEingangsRechnung.SuspendLayout();
            ((global::System.ComponentModel.ISupportInitialize)(this.GroupMWStDetails)).BeginInit();
            ((global::System.ComponentModel.ISupportInitialize)(this.GroupMWStDetails.Panel)).BeginInit();
            this.GroupMWStDetails.Panel.SuspendLayout();
            this.GroupMWStDetails.SuspendLayout();
            ((global::System.ComponentModel.ISupportInitialize)(this.HGrpBemerkungen)).BeginInit();
            ((global::System.ComponentModel.ISupportInitialize)(this.HGrpBemerkungen.Panel)).BeginInit();
            this.HGrpBemerkungen.Panel.SuspendLayout();
            this.HGrpBemerkungen.SuspendLayout();
            ((global::System.ComponentModel.ISupportInitialize)(this.HGrpZahlung)).BeginInit();
            ((global::System.ComponentModel.ISupportInitialize)(this.HGrpZahlung.Panel)).BeginInit();
            this.HGrpZahlung.Panel.SuspendLayout();
            this.HGrpZahlung.SuspendLayout();
            ((global::System.ComponentModel.ISupportInitialize)(this.Lookup_RechGegenstand)).BeginInit();
            ((global::System.ComponentModel.ISupportInitialize)(this.DataBaseSearch_BezugAuf)).BeginInit();
            ((global::System.ComponentModel.ISupportInitialize)(this.HGrpZusaetze)).BeginInit();
            ((global::System.ComponentModel.ISupportInitialize)(this.HGrpZusaetze.Panel)).BeginInit();
            this.HGrpZusaetze.Panel.SuspendLayout();
            this.HGrpZusaetze.SuspendLayout();
            ((global::System.ComponentModel.ISupportInitialize)(this.DataBaseSearch_MWSt)).BeginInit();
            this.SuspendLayout();
            // 
            // OkNavigatorContent
            // 
            this.OkNavigatorContent.Bar.BarFirstItemInset = 5;
            this.OkNavigatorContent.Bar.TabBorderStyle = global::IxvoTia.OfficeKit.Krypton.Toolkit.TabBorderStyle.RoundedEqualMedium;
            this.OkNavigatorContent.Bar.TabStyle = global::IxvoTia.OfficeKit.Krypton.Toolkit.TabStyle.Dock;
            this.OkNavigatorContent.Button.ButtonDisplayLogic = global::IxvoTia.OfficeKit.Krypton.Navigator.ButtonDisplayLogic.None;
            this.OkNavigatorContent.Button.CloseButtonAction = global::IxvoTia.OfficeKit.Krypton.Navigator.CloseButtonAction.None;
            this.OkNavigatorContent.Button.CloseButtonDisplay = global::IxvoTia.OfficeKit.Krypton.Navigator.ButtonDisplay.Hide;
            this.OkNavigatorContent.Group.GroupBackStyle = global::IxvoTia.OfficeKit.Krypton.Toolkit.PaletteBackStyle.ButtonNavigatorStack;
            this.OkNavigatorContent.Group.GroupBorderStyle = global::IxvoTia.OfficeKit.Krypton.Toolkit.PaletteBorderStyle.ButtonNavigatorStack;
            this.OkNavigatorContent.Size = new global::System.Drawing.Size(895, 643);
            this.OkNavigatorContent.StateCommon.HeaderGroup.Border.DrawBorders = global::IxvoTia.OfficeKit.Krypton.Toolkit.PaletteDrawBorders.Top;
            this.OkNavigatorContent.StateCommon.HeaderGroup.Border.Width = 1;
            this.OkNavigatorContent.StateCommon.Panel.Color1 = global::System.Drawing.Color.LightGray;
            // 
            // OkNavigatorControllerContent
            // 
            this.OkNavigatorControllerContent.Location = new global::System.Drawing.Point(0, 643);
            this.OkNavigatorControllerContent.Size = new global::System.Drawing.Size(906, 1);
            // 
            // OkPanelContent
            // 
            this.OkPanelContent.Anchor = ((global::System.Windows.Forms.AnchorStyles)((((global::System.Windows.Forms.AnchorStyles.Top | global::System.Windows.Forms.AnchorStyles.Bottom) 
                        | global::System.Windows.Forms.AnchorStyles.Left) 
                        | global::System.Windows.Forms.AnchorStyles.Right)));
            this.OkPanelContent.Controls.Add(this.HGrpZusaetze);
            this.OkPanelContent.Controls.Add(this.HGrpLieferant);
            this.OkPanelContent.Controls.Add(this.HGrpZahlung);
            this.OkPanelContent.Controls.Add(this.HGrpBemerkungen);
            this.OkPanelContent.Controls.Add(this.HGrpEingangsRechnung);
            this.OkPanelContent.Location = new global::System.Drawing.Point(0, 0);
            this.OkPanelContent.PanelBackStyle = global::IxvoTia.OfficeKit.Krypton.Toolkit.PaletteBackStyle.PanelClient;
            this.OkPanelContent.Size = new global::System.Drawing.Size(895, 643);
            // 
            // Wo5StatusBarMain
            // 
            this.Wo5StatusBarMain.Location = new global::System.Drawing.Point(0, 706);
            this.Wo5StatusBarMain.Size = new global::System.Drawing.Size(1008, 24);
            // 
            // OkHeaderGroupMain
            // 
            this.OkHeaderGroupMain.Size = new global::System.Drawing.Size(1008, 682);
            this.OkHeaderGroupMain.StateCommon.Back.Color1 = global::System.Drawing.Color.FromArgb(((int)(((byte)(237)))), ((int)(((byte)(237)))), ((int)(((byte)(237)))));
            this.OkHeaderGroupMain.StateCommon.Back.ColorStyle = global::IxvoTia.OfficeKit.Krypton.Toolkit.PaletteColorStyle.Solid;
            this.OkHeaderGroupMain.StateCommon.Border.DrawBorders = global::IxvoTia.OfficeKit.Krypton.Toolkit.PaletteDrawBorders.None;
            this.OkHeaderGroupMain.StateCommon.Border.Width = 1;
            this.OkHeaderGroupMain.StateCommon.HeaderPrimary.Border.DrawBorders = global::IxvoTia.OfficeKit.Krypton.Toolkit.PaletteDrawBorders.None;
            this.OkHeaderGroupMain.StateCommon.HeaderPrimary.Border.Width = 1;
            this.OkHeaderGroupMain.StateCommon.HeaderPrimary.Content.LongText.Color1 = global::System.Drawing.Color.WhiteSmoke;
            this.OkHeaderGroupMain.StateCommon.HeaderPrimary.Content.LongText.ColorStyle = global::IxvoTia.OfficeKit.Krypton.Toolkit.PaletteColorStyle.Solid;
            this.OkHeaderGroupMain.StateCommon.HeaderPrimary.Content.Padding = new global::System.Windows.Forms.Padding(-1, 7, -1, 5);
            this.OkHeaderGroupMain.StateCommon.HeaderPrimary.Content.ShortText.Color1 = global::System.Drawing.Color.White;
            this.OkHeaderGroupMain.StateCommon.HeaderPrimary.Content.ShortText.Font = new global::System.Drawing.Font("Microsoft Sans Serif", 15.75F);
            this.OkHeaderGroupMain.StateNormal.Border.DrawBorders = global::IxvoTia.OfficeKit.Krypton.Toolkit.PaletteDrawBorders.None;
            this.OkHeaderGroupMain.StateNormal.HeaderPrimary.Border.DrawBorders = global::IxvoTia.OfficeKit.Krypton.Toolkit.PaletteDrawBorders.None;
            this.OkHeaderGroupMain.ValuesPrimary.Description = "12.02.2008";
            this.OkHeaderGroupMain.ValuesPrimary.Heading = "... PluginTitle";
            this.OkHeaderGroupMain.ValuesPrimary.Image = null;
            this.OkHeaderGroupMain.ValuesSecondary.Heading = "";
            // 
            // OkBorderEdgeButtonBar
            // 
            this.OkBorderEdgeButtonBar.Location = new global::System.Drawing.Point(897, 0);
            this.OkBorderEdgeButtonBar.Size = new global::System.Drawing.Size(1, 643);
            this.OkBorderEdgeButtonBar.StateCommon.Color1 = global::System.Drawing.Color.Silver;
            // 
            // OkPanelButtonBar
            // 
            this.OkPanelButtonBar.Location = new global::System.Drawing.Point(898, 0);
            this.OkPanelButtonBar.Size = new global::System.Drawing.Size(110, 643);
            // 
            // OkButtonSortSplit
            // 
            this.OkButtonSortSplit.Values.ExtraText = "Sortieren";
            this.OkButtonSortSplit.Values.Text = "";
            // 
            // OkButtonSendSplit
            // 
            this.OkButtonSendSplit.Values.ExtraText = "Senden";
            this.OkButtonSendSplit.Values.Text = "";
            // 
            // OkButtonExport
            // 
            this.OkButtonExport.Values.ExtraText = "Exportieren";
            this.OkButtonExport.Values.Text = "";
            // 
            // OkButtonCancel
            // 
            this.OkButtonCancel.Values.ExtraText = "Abbrechen";
            this.OkButtonCancel.Values.Text = "";
            // 
            // OkButtonOK
            // 
            this.OkButtonOK.Values.ExtraText = "OK";
            this.OkButtonOK.Values.Text = "";
            // 
            // OkButtonOKSplit
            // 
            this.OkButtonOKSplit.Values.ExtraText = "OK";
            this.OkButtonOKSplit.Values.Text = "";
            // 
            // OkButtonSettings
            // 
            this.OkButtonSettings.Values.ExtraText = "Einstellungen";
            this.OkButtonSettings.Values.Text = "";
            // 
            // OkButtonFilterSplit
            // 
            this.OkButtonFilterSplit.Values.ExtraText = "Filtern";
            this.OkButtonFilterSplit.Values.Text = "";
            // 
            // OkButtonPrintSplit
            // 
            this.OkButtonPrintSplit.Values.ExtraText = "Drucken";
            this.OkButtonPrintSplit.Values.Text = "";
            // 
            // OkButtonNewSplit
            // 
            this.OkButtonNewSplit.Values.ExtraText = "Neu";
            this.OkButtonNewSplit.Values.Text = "";
            // 
            // OkButtonPrint
            // 
            this.OkButtonPrint.Values.ExtraText = "Drucken";
            this.OkButtonPrint.Values.Text = "";
            // 
            // OkButtonDelete
            // 
            this.OkButtonDelete.Values.ExtraText = "Löschen";
            this.OkButtonDelete.Values.Text = "";
            // 
            // OkButtonEdit
            // 
            this.OkButtonEdit.Values.ExtraText = "Bearbeiten";
            this.OkButtonEdit.Values.Text = "";
            // 
            // OkButtonNew
            // 
            this.OkButtonNew.Values.ExtraText = "Neu";
            this.OkButtonNew.Values.Text = "";
            // 
            // OkButtonClose
            // 
            this.OkButtonClose.Values.ExtraText = "Schließen";
            this.OkButtonClose.Values.Text = "";
            // 
            // Lieferant
            // 
            this.Lieferant.AnredeInKorrespondenz = null;
            this.Lieferant.Bemerkung = null;
            this.Lieferant.Dock = global::System.Windows.Forms.DockStyle.Fill;
            this.Lieferant.Location = new global::System.Drawing.Point(15, 15);
            this.Lieferant.ManualInput = false;
            this.Lieferant.Name = "Lieferant";
            this.Lieferant.OrientationMode = global::IxvoTia.Wo5.GUITools.OKMaskSearch.Orientation.horizontal;
            this.Lieferant.PersonBewertung_FixedChoiceID = 0;
            this.Lieferant.PersonID = 0;
            this.Lieferant.PersonPreisGruppe_FixedChoiceID = 0;
            this.Lieferant.SearchMode = global::IxvoTia.Wo5.GUITools.OKMaskSearch.Search.Lieferant;
            this.Lieferant.ShowMode = global::IxvoTia.Wo5.GUITools.OKMaskSearch.Mode.search_editable_with_editbutton;
            this.Lieferant.Size = new global::System.Drawing.Size(446, 100);
            this.Lieferant.SuchNotiz = null;
            this.Lieferant.TabIndex = 0;
            this.Lieferant.UnsereNummerdort = null;
            this.Lieferant.ViewMode = global::IxvoTia.Wo5.GUITools.OKMaskSearch.View.Info;
            this.Lieferant.ZahlungsverkehrKontoID = 0;
            // 
            // GesamtbetragVorRabatt
            // 
            this.GesamtbetragVorRabatt.Anchor = ((global::System.Windows.Forms.AnchorStyles)((global::System.Windows.Forms.AnchorStyles.Bottom | global::System.Windows.Forms.AnchorStyles.Left)));
            this.GesamtbetragVorRabatt.Chars_Allowed = "";
            this.GesamtbetragVorRabatt.Enabled = false;
            this.GesamtbetragVorRabatt.Format = global::IxvoTia.Wo5.GUITools.FormatTyp.Currency;
            this.GesamtbetragVorRabatt.Location = new global::System.Drawing.Point(189, 271);
            this.GesamtbetragVorRabatt.MarkTextOnEnter = true;
            this.GesamtbetragVorRabatt.Name = "GesamtbetragVorRabatt";
            this.GesamtbetragVorRabatt.PersistedGlobalSettings = this.PersistedGlobalSettings;
            this.GesamtbetragVorRabatt.ProvidedInfo = "";
            this.GesamtbetragVorRabatt.Size = new global::System.Drawing.Size(120, 20);
            this.GesamtbetragVorRabatt.TabIndex = 8;
            this.GesamtbetragVorRabatt.TabOnEnterKey = true;
            this.GesamtbetragVorRabatt.TabStop = false;
            this.GesamtbetragVorRabatt.TextAlign = global::System.Windows.Forms.HorizontalAlignment.Right;
            this.GesamtbetragVorRabatt.ValueText = ((object)(0));
            // 
            // Zusaetze
            // 
            this.Zusaetze.AlwaysActive = false;
            this.Zusaetze.CheckOnClick = true;
            this.Zusaetze.CommonMember = null;
            this.Zusaetze.DataSource = null;
            this.Zusaetze.DisplayMember = "";
            this.Zusaetze.Filter = null;
            this.Zusaetze.Location = new global::System.Drawing.Point(31, 34);
            this.Zusaetze.Name = "Zusaetze";
            this.Zusaetze.ResultDataSource = null;
            this.Zusaetze.Size = new global::System.Drawing.Size(291, 102);
            this.Zusaetze.TabIndex = 0;
            this.Zusaetze.SelectedValueChanged += new global::System.EventHandler(this.Zusaetze_SelectedValueChanged);
            // 
            // enthalteneMWSt
            // 
            this.enthalteneMWSt.Anchor = ((global::System.Windows.Forms.AnchorStyles)((global::System.Windows.Forms.AnchorStyles.Bottom | global::System.Windows.Forms.AnchorStyles.Left)));
            this.enthalteneMWSt.Chars_Allowed = "";
            this.enthalteneMWSt.Enabled = false;
            this.enthalteneMWSt.Format = global::IxvoTia.Wo5.GUITools.FormatTyp.Currency;
            this.enthalteneMWSt.Location = new global::System.Drawing.Point(189, 294);
            this.enthalteneMWSt.MarkTextOnEnter = true;
            this.enthalteneMWSt.Name = "enthalteneMWSt";
            this.enthalteneMWSt.PersistedGlobalSettings = this.PersistedGlobalSettings;
            this.enthalteneMWSt.ProvidedInfo = "";
            this.enthalteneMWSt.Size = new global::System.Drawing.Size(120, 20);
            this.enthalteneMWSt.TabIndex = 9;
            this.enthalteneMWSt.TabOnEnterKey = true;
            this.enthalteneMWSt.TabStop = false;
            this.enthalteneMWSt.TextAlign = global::System.Windows.Forms.HorizontalAlignment.Right;
            this.enthalteneMWSt.ValueText = ((object)(0));
            // 
            // Rabatt
            // 
            this.Rabatt.Anchor = ((global::System.Windows.Forms.AnchorStyles)((global::System.Windows.Forms.AnchorStyles.Bottom | global::System.Windows.Forms.AnchorStyles.Left)));
            this.Rabatt.Chars_Allowed = "";
            this.Rabatt.Format = global::IxvoTia.Wo5.GUITools.FormatTyp.Percent;
            this.Rabatt.Location = new global::System.Drawing.Point(189, 343);
            this.Rabatt.MarkTextOnEnter = true;
            this.Rabatt.Name = "Rabatt";
            this.Rabatt.PersistedGlobalSettings = this.PersistedGlobalSettings;
            this.Rabatt.ProvidedInfo = "";
            this.Rabatt.Size = new global::System.Drawing.Size(120, 20);
            this.Rabatt.TabIndex = 11;
            this.Rabatt.TabOnEnterKey = true;
            this.Rabatt.TextAlign = global::System.Windows.Forms.HorizontalAlignment.Right;
            this.Rabatt.ValueText = ((object)(0));
            // 
            // Rabattbetrag
            // 
            this.Rabattbetrag.Anchor = ((global::System.Windows.Forms.AnchorStyles)((global::System.Windows.Forms.AnchorStyles.Bottom | global::System.Windows.Forms.AnchorStyles.Left)));
            this.Rabattbetrag.Chars_Allowed = "";
            this.Rabattbetrag.Format = global::IxvoTia.Wo5.GUITools.FormatTyp.Currency;
            this.Rabattbetrag.Location = new global::System.Drawing.Point(189, 366);
            this.Rabattbetrag.MarkTextOnEnter = true;
            this.Rabattbetrag.Name = "Rabattbetrag";
            this.Rabattbetrag.PersistedGlobalSettings = this.PersistedGlobalSettings;
            this.Rabattbetrag.ProvidedInfo = "";
            this.Rabattbetrag.Size = new global::System.Drawing.Size(120, 20);
            this.Rabattbetrag.TabIndex = 12;
            this.Rabattbetrag.TabOnEnterKey = true;
            this.Rabattbetrag.TextAlign = global::System.Windows.Forms.HorizontalAlignment.Right;
            this.Rabattbetrag.ValueText = ((object)(0));
            // 
            // DateFaelligkeit
            // 
            this.DateFaelligkeit.Anchor = ((global::System.Windows.Forms.AnchorStyles)((global::System.Windows.Forms.AnchorStyles.Bottom | global::System.Windows.Forms.AnchorStyles.Left)));
            this.DateFaelligkeit.Chars_Allowed = "";
            this.DateFaelligkeit.Date = null;
            this.DateFaelligkeit.Location = new global::System.Drawing.Point(189, 389);
            this.DateFaelligkeit.MarkTextOnEnter = true;
            this.DateFaelligkeit.Name = "DateFaelligkeit";
            this.DateFaelligkeit.ProvidedInfo = "";
            this.DateFaelligkeit.Size = new global::System.Drawing.Size(120, 20);
            this.DateFaelligkeit.TabIndex = 13;
            this.DateFaelligkeit.TabOnEnterKey = true;
            // 
            // DateBuchung
            // 
            this.DateBuchung.Chars_Allowed = "";
            this.DateBuchung.Date = null;
            this.DateBuchung.Location = new global::System.Drawing.Point(158, 15);
            this.DateBuchung.MarkTextOnEnter = true;
            this.DateBuchung.Name = "DateBuchung";
            this.DateBuchung.ProvidedInfo = "";
            this.DateBuchung.Size = new global::System.Drawing.Size(120, 20);
            this.DateBuchung.TabIndex = 0;
            this.DateBuchung.TabOnEnterKey = true;
            // 
            // Anzahlung
            // 
            this.Anzahlung.Chars_Allowed = "";
            this.Anzahlung.Format = global::IxvoTia.Wo5.GUITools.FormatTyp.Currency;
            this.Anzahlung.Location = new global::System.Drawing.Point(158, 38);
            this.Anzahlung.MarkTextOnEnter = true;
            this.Anzahlung.Name = "Anzahlung";
            this.Anzahlung.PersistedGlobalSettings = this.PersistedGlobalSettings;
            this.Anzahlung.ProvidedInfo = "";
            this.Anzahlung.Size = new global::System.Drawing.Size(120, 20);
            this.Anzahlung.TabIndex = 1;
            this.Anzahlung.TabOnEnterKey = true;
            this.Anzahlung.TextAlign = global::System.Windows.Forms.HorizontalAlignment.Right;
            this.Anzahlung.ValueText = ((object)(0));
            // 
            // Zahlbetrag
            // 
            this.Zahlbetrag.Chars_Allowed = "";
            this.Zahlbetrag.Enabled = false;
            this.Zahlbetrag.Format = global::IxvoTia.Wo5.GUITools.FormatTyp.Currency;
            this.Zahlbetrag.Location = new global::System.Drawing.Point(158, 61);
            this.Zahlbetrag.MarkTextOnEnter = true;
            this.Zahlbetrag.Name = "Zahlbetrag";
            this.Zahlbetrag.PersistedGlobalSettings = this.PersistedGlobalSettings;
            this.Zahlbetrag.ProvidedInfo = "";
            this.Zahlbetrag.Size = new global::System.Drawing.Size(120, 20);
            this.Zahlbetrag.TabIndex = 2;
            this.Zahlbetrag.TabOnEnterKey = true;
            this.Zahlbetrag.TabStop = false;
            this.Zahlbetrag.TextAlign = global::System.Windows.Forms.HorizontalAlignment.Right;
            this.Zahlbetrag.ValueText = ((object)(0));
            // 
            // Rechnungsgegenstand
            // 
            this.Rechnungsgegenstand.Chars_Allowed = "";
            this.Rechnungsgegenstand.Location = new global::System.Drawing.Point(189, 162);
            this.Rechnungsgegenstand.MarkTextOnEnter = true;
            this.Rechnungsgegenstand.Name = "Rechnungsgegenstand";
            this.Rechnungsgegenstand.ProvidedInfo = "";
            this.Rechnungsgegenstand.Size = new global::System.Drawing.Size(274, 20);
            this.Rechnungsgegenstand.TabIndex = 6;
            this.Rechnungsgegenstand.TabOnEnterKey = true;
            // 
            // Bemerkungen
            // 
            this.Bemerkungen.Anchor = ((global::System.Windows.Forms.AnchorStyles)((((global::System.Windows.Forms.AnchorStyles.Top | global::System.Windows.Forms.AnchorStyles.Bottom) 
                        | global::System.Windows.Forms.AnchorStyles.Left) 
                        | global::System.Windows.Forms.AnchorStyles.Right)));
            this.Bemerkungen.Chars_Allowed = "";
            this.Bemerkungen.Location = new global::System.Drawing.Point(31, 45);
            this.Bemerkungen.MarkTextOnEnter = false;
            this.Bemerkungen.MinimumSize = new global::System.Drawing.Size(0, 22);
            this.Bemerkungen.Multiline = true;
            this.Bemerkungen.Name = "Bemerkungen";
            this.Bemerkungen.ProvidedInfo = "";
            this.Bemerkungen.ShortcutsEnabled = false;
            this.Bemerkungen.Size = new global::System.Drawing.Size(291, 105);
            this.Bemerkungen.TabIndex = 0;
            this.Bemerkungen.TabOnEnterKey = true;
            // 
            // EigeneBestellung_VorgangNummer
            // 
            this.EigeneBestellung_VorgangNummer.Chars_Allowed = "";
            this.EigeneBestellung_VorgangNummer.Location = new global::System.Drawing.Point(189, 77);
            this.EigeneBestellung_VorgangNummer.MarkTextOnEnter = true;
            this.EigeneBestellung_VorgangNummer.MinimumSize = new global::System.Drawing.Size(0, 20);
            this.EigeneBestellung_VorgangNummer.Name = "EigeneBestellung_VorgangNummer";
            this.EigeneBestellung_VorgangNummer.ProvidedInfo = "";
            this.EigeneBestellung_VorgangNummer.Size = new global::System.Drawing.Size(145, 20);
            this.EigeneBestellung_VorgangNummer.TabIndex = 2;
            this.EigeneBestellung_VorgangNummer.TabOnEnterKey = true;
            // 
            // RechnungsNummer
            // 
            this.RechnungsNummer.Chars_Allowed = "";
            this.RechnungsNummer.Location = new global::System.Drawing.Point(189, 139);
            this.RechnungsNummer.MarkTextOnEnter = true;
            this.RechnungsNummer.MinimumSize = new global::System.Drawing.Size(0, 20);
            this.RechnungsNummer.Name = "RechnungsNummer";
            this.RechnungsNummer.ProvidedInfo = "";
            this.RechnungsNummer.Size = new global::System.Drawing.Size(145, 20);
            this.RechnungsNummer.TabIndex = 4;
            this.RechnungsNummer.TabOnEnterKey = true;
            // 
            // Konto
            // 
            this.Konto.AlwaysActive = false;
            this.Konto.DropDownStyle = global::System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.Konto.DropDownWidth = 195;
            this.Konto.Enabled = false;
            this.Konto.FormattingEnabled = false;
            this.Konto.Location = new global::System.Drawing.Point(189, 186);
            this.Konto.MarkTextOnEnter = true;
            this.Konto.Name = "Konto";
            this.Konto.ProvidedInfo = "";
            this.Konto.ShowEditButton = true;
            this.Konto.Size = new global::System.Drawing.Size(274, 21);
            this.Konto.TabIndex = 7;
            this.Konto.TabOnEnterKey = true;
            // 
            // LaufendeNr
            // 
            this.LaufendeNr.AlwaysActive = false;
            this.LaufendeNr.Location = new global::System.Drawing.Point(189, 14);
            this.LaufendeNr.MarkTextOnEnter = true;
            this.LaufendeNr.Maximum = new global::System.Decimal(new int[] {
            MaxLaufendeNr,
            0,
            0,
            0});
            this.LaufendeNr.MinimumSize = new global::System.Drawing.Size(0, 20);
            this.LaufendeNr.Name = "LaufendeNr";
            this.LaufendeNr.ProvidedInfo = "";
            this.LaufendeNr.Size = new global::System.Drawing.Size(59, 22);
            this.LaufendeNr.TabIndex = 0;
            this.LaufendeNr.TabOnEnterKey = true;
            // 
            // DateRechnung
            // 
            this.DateRechnung.Chars_Allowed = "";
            this.DateRechnung.Date = null;
            this.DateRechnung.Location = new global::System.Drawing.Point(343, 139);
            this.DateRechnung.MarkTextOnEnter = true;
            this.DateRechnung.Name = "DateRechnung";
            this.DateRechnung.ProvidedInfo = "";
            this.DateRechnung.Size = new global::System.Drawing.Size(120, 20);
            this.DateRechnung.TabIndex = 5;
            this.DateRechnung.TabOnEnterKey = true;
            // 
            // DGVMWStDetails
            // 
            this.DGVMWStDetails.AllowUserToOrderColumns = true;
            this.DGVMWStDetails.AllowUserToResizeRows = false;
            this.DGVMWStDetails.ColumnHeadersHeight = 30;
            this.DGVMWStDetails.ColumnHeadersHeightSizeMode = global::System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            this.DGVMWStDetails.Dock = global::System.Windows.Forms.DockStyle.Fill;
            this.DGVMWStDetails.DrawInfoNoData = false;
            this.DGVMWStDetails.Location = new global::System.Drawing.Point(0, 0);
            this.DGVMWStDetails.Name = "DGVMWStDetails";
            this.DGVMWStDetails.NonSortableMode = false;
            this.DGVMWStDetails.PersistedGlobalSettings = this.PersistedGlobalSettings;
            this.DGVMWStDetails.RowHeadersWidth = 20;
            this.DGVMWStDetails.RowHeadersWidthSizeMode = global::System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            this.DGVMWStDetails.Size = new global::System.Drawing.Size(272, 50);
            this.DGVMWStDetails.TabIndex = 0;
            this.DGVMWStDetails.VirtualMode = true;
            // 
            // DateLfdNrErzeugung
            // 
            this.DateLfdNrErzeugung.Chars_Allowed = "";
            this.DateLfdNrErzeugung.Date = null;
            this.DateLfdNrErzeugung.Location = new global::System.Drawing.Point(15, 14);
            this.DateLfdNrErzeugung.MarkTextOnEnter = true;
            this.DateLfdNrErzeugung.Name = "DateLfdNrErzeugung";
            this.DateLfdNrErzeugung.ProvidedInfo = "";
            this.DateLfdNrErzeugung.Size = new global::System.Drawing.Size(58, 20);
            this.DateLfdNrErzeugung.TabIndex = 183;
            this.DateLfdNrErzeugung.TabOnEnterKey = true;
            this.DateLfdNrErzeugung.TabStop = false;
            this.DateLfdNrErzeugung.Visible = false;
            // 
            // HGrpLieferant
            // 
            this.HGrpLieferant.AllowButtonSpecToolTips = true;
            this.HGrpLieferant.ButtonSpecs.AddRange(new global::IxvoTia.OfficeKit.Krypton.Toolkit.ButtonSpecHeaderGroup[] {
                        this.BtnSpcBewertung});
            this.HGrpLieferant.HeaderVisibleSecondary = false;
            this.HGrpLieferant.Location = new global::System.Drawing.Point(15, 15);
            this.HGrpLieferant.Name = "HGrpLieferant";
            this.HGrpLieferant.Panel.Controls.Add(this.Lieferant);
            this.HGrpLieferant.Panel.Padding = new global::System.Windows.Forms.Padding(15, 15, 15, 10);
            this.HGrpLieferant.Size = new global::System.Drawing.Size(480, 152);
            this.HGrpLieferant.TabIndex = 0;
            this.HGrpLieferant.ValuesPrimary.Heading = "Lieferant";
            this.HGrpLieferant.ValuesPrimary.Image = null;
            // 
            // BtnSpcBewertung
            // 
            this.BtnSpcBewertung.Style = global::IxvoTia.OfficeKit.Krypton.Toolkit.PaletteButtonStyle.StackHighChromeAlwaysGlowing;
            this.BtnSpcBewertung.ToolTipImage = global::IxvoTia.Wo5.Vorgang.Properties.Resources.InfoVista_16;
            this.BtnSpcBewertung.ToolTipStyle = global::IxvoTia.OfficeKit.Krypton.Toolkit.LabelStyle.ToolTipBold;
            this.BtnSpcBewertung.ToolTipTitle = "Bemerkungen";
            this.BtnSpcBewertung.UniqueName = "D093F3F1E287432BD093F3F1E287432B";
            // 
            // HGrpEingangsRechnung
            // 
            this.HGrpEingangsRechnung.Anchor = ((global::System.Windows.Forms.AnchorStyles)((((global::System.Windows.Forms.AnchorStyles.Top | global::System.Windows.Forms.AnchorStyles.Bottom) 
                        | global::System.Windows.Forms.AnchorStyles.Left) 
                        | global::System.Windows.Forms.AnchorStyles.Right)));
            this.HGrpEingangsRechnung.HeaderVisibleSecondary = false;
            this.HGrpEingangsRechnung.Location = new global::System.Drawing.Point(15, 181);
            this.HGrpEingangsRechnung.Name = "HGrpEingangsRechnung";
            this.HGrpEingangsRechnung.Panel.Controls.Add(this.DateLfdNrErzeugung);
            this.HGrpEingangsRechnung.Panel.Controls.Add(this.TeilbetragVorRabattLbl);
            this.HGrpEingangsRechnung.Panel.Controls.Add(this.GroupMWStDetails);
            this.HGrpEingangsRechnung.Panel.Controls.Add(this.DateRechnung);
            this.HGrpEingangsRechnung.Panel.Controls.Add(this.BtnBestandBuchen);
            this.HGrpEingangsRechnung.Panel.Controls.Add(this.Netto);
            this.HGrpEingangsRechnung.Panel.Controls.Add(this.NettoLbl);
            this.HGrpEingangsRechnung.Panel.Controls.Add(this.LaufendeNr);
            this.HGrpEingangsRechnung.Panel.Controls.Add(this.LaufendeNrInfoLbl);
            this.HGrpEingangsRechnung.Panel.Controls.Add(this.Konto);
            this.HGrpEingangsRechnung.Panel.Controls.Add(this.RechnungsKontoLbl);
            this.HGrpEingangsRechnung.Panel.Controls.Add(this.Rechnungsgegenstand);
            this.HGrpEingangsRechnung.Panel.Controls.Add(this.Rabattbetrag);
            this.HGrpEingangsRechnung.Panel.Controls.Add(this.Rabatt);
            this.HGrpEingangsRechnung.Panel.Controls.Add(this.enthalteneMWSt);
            this.HGrpEingangsRechnung.Panel.Controls.Add(this.GesamtbetragVorRabatt);
            this.HGrpEingangsRechnung.Panel.Controls.Add(this.RabattbetragLbl);
            this.HGrpEingangsRechnung.Panel.Controls.Add(this.RabattLbl);
            this.HGrpEingangsRechnung.Panel.Controls.Add(this.enthalteneMWStLbl);
            this.HGrpEingangsRechnung.Panel.Controls.Add(this.RechnungsgegenstandLbl);
            this.HGrpEingangsRechnung.Panel.Controls.Add(this.EigeneBestellung_VorgangNummerLbl);
            this.HGrpEingangsRechnung.Panel.Controls.Add(this.EigeneBestellung_VorgangNummer);
            this.HGrpEingangsRechnung.Panel.Controls.Add(this.LaufendeNrLbl);
            this.HGrpEingangsRechnung.Panel.Controls.Add(this.RechnungsNummerLbl);
            this.HGrpEingangsRechnung.Panel.Controls.Add(this.DateFaelligkeitLbl);
            this.HGrpEingangsRechnung.Panel.Controls.Add(this.GesamtbetragVorRabattLbl);
            this.HGrpEingangsRechnung.Panel.Controls.Add(this.RechnungsNummer);
            this.HGrpEingangsRechnung.Panel.Controls.Add(this.DateFaelligkeit);
            this.HGrpEingangsRechnung.Panel.Controls.Add(this.AufVorgangBeziehen);
            this.HGrpEingangsRechnung.Panel.Controls.Add(this.chbBestandBuchen);
            this.HGrpEingangsRechnung.Size = new global::System.Drawing.Size(487, 451);
            this.HGrpEingangsRechnung.TabIndex = 1;
            this.HGrpEingangsRechnung.ValuesPrimary.Heading = "Daten aus der Eingangsrechnung";
            this.HGrpEingangsRechnung.ValuesPrimary.Image = null;
            // 
            // GroupMWStDetails
            // 
            this.GroupMWStDetails.Anchor = ((global::System.Windows.Forms.AnchorStyles)((((global::System.Windows.Forms.AnchorStyles.Top | global::System.Windows.Forms.AnchorStyles.Bottom) 
                        | global::System.Windows.Forms.AnchorStyles.Left) 
                        | global::System.Windows.Forms.AnchorStyles.Right)));
            this.GroupMWStDetails.GroupBorderStyle = global::IxvoTia.OfficeKit.Krypton.Toolkit.PaletteBorderStyle.GroupClient;
            this.GroupMWStDetails.Location = new global::System.Drawing.Point(189, 213);
            this.GroupMWStDetails.Name = "GroupMWStDetails";
            // 
            // GroupMWStDetails.Panel
            // 
            this.GroupMWStDetails.Panel.Controls.Add(this.DGVMWStDetails);
            this.GroupMWStDetails.Size = new global::System.Drawing.Size(274, 52);
            this.GroupMWStDetails.TabIndex = 181;
            // 
            // BtnBestandBuchen
            // 
            this.BtnBestandBuchen.ButtonStyle = global::IxvoTia.OfficeKit.Krypton.Toolkit.ButtonStyle.LowProfile;
            this.BtnBestandBuchen.Location = new global::System.Drawing.Point(189, 100);
            this.BtnBestandBuchen.Name = "BtnBestandBuchen";
            this.BtnBestandBuchen.Size = new global::System.Drawing.Size(274, 28);
            this.BtnBestandBuchen.TabIndex = 3;
            this.BtnBestandBuchen.TabStop = false;
            this.BtnBestandBuchen.Values.Text = "Zu buchende Bestände anpassen...";
            this.BtnBestandBuchen.Click += new global::System.EventHandler(this.BtnBestandBuchen_Click);
            // 
            // Netto
            // 
            this.Netto.Anchor = ((global::System.Windows.Forms.AnchorStyles)((global::System.Windows.Forms.AnchorStyles.Bottom | global::System.Windows.Forms.AnchorStyles.Left)));
            this.Netto.Chars_Allowed = "";
            this.Netto.Enabled = false;
            this.Netto.Format = global::IxvoTia.Wo5.GUITools.FormatTyp.Currency;
            this.Netto.Location = new global::System.Drawing.Point(189, 317);
            this.Netto.MarkTextOnEnter = true;
            this.Netto.Name = "Netto";
            this.Netto.PersistedGlobalSettings = this.PersistedGlobalSettings;
            this.Netto.ProvidedInfo = "";
            this.Netto.Size = new global::System.Drawing.Size(120, 20);
            this.Netto.TabIndex = 10;
            this.Netto.TabOnEnterKey = true;
            this.Netto.TabStop = false;
            this.Netto.TextAlign = global::System.Windows.Forms.HorizontalAlignment.Right;
            this.Netto.ValueText = ((object)(0));
            // 
            // NettoLbl
            // 
            this.NettoLbl.Anchor = ((global::System.Windows.Forms.AnchorStyles)((global::System.Windows.Forms.AnchorStyles.Bottom | global::System.Windows.Forms.AnchorStyles.Left)));
            this.NettoLbl.BackColor = global::System.Drawing.Color.Transparent;
            this.NettoLbl.Location = new global::System.Drawing.Point(146, 317);
            this.NettoLbl.Name = "NettoLbl";
            this.NettoLbl.Size = new global::System.Drawing.Size(37, 19);
            this.NettoLbl.TabIndex = 180;
            this.NettoLbl.Text = "Netto:";
            this.NettoLbl.TextAlign = global::System.Drawing.ContentAlignment.MiddleRight;
            // 
            // LaufendeNrInfoLbl
            // 
            this.LaufendeNrInfoLbl.BackColor = global::System.Drawing.Color.Transparent;
            this.LaufendeNrInfoLbl.Font = new global::System.Drawing.Font("Microsoft Sans Serif", 8.25F, global::System.Drawing.FontStyle.Regular, global::System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.LaufendeNrInfoLbl.Location = new global::System.Drawing.Point(254, 15);
            this.LaufendeNrInfoLbl.Name = "LaufendeNrInfoLbl";
            this.LaufendeNrInfoLbl.Size = new global::System.Drawing.Size(209, 19);
            this.LaufendeNrInfoLbl.TabIndex = 1;
            this.LaufendeNrInfoLbl.Text = "bei 0 wird Nr automatisch vergeben";
            this.LaufendeNrInfoLbl.TextAlign = global::System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // RechnungsKontoLbl
            // 
            this.RechnungsKontoLbl.BackColor = global::System.Drawing.Color.Transparent;
            this.RechnungsKontoLbl.Font = new global::System.Drawing.Font("Microsoft Sans Serif", 8.25F, global::System.Drawing.FontStyle.Regular, global::System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.RechnungsKontoLbl.Location = new global::System.Drawing.Point(6, 186);
            this.RechnungsKontoLbl.Name = "RechnungsKontoLbl";
            this.RechnungsKontoLbl.Size = new global::System.Drawing.Size(177, 19);
            this.RechnungsKontoLbl.TabIndex = 176;
            this.RechnungsKontoLbl.Text = "Re. zuordnen (Sachkonto):";
            this.RechnungsKontoLbl.TextAlign = global::System.Drawing.ContentAlignment.MiddleRight;
            // 
            // RabattbetragLbl
            // 
            this.RabattbetragLbl.Anchor = ((global::System.Windows.Forms.AnchorStyles)((global::System.Windows.Forms.AnchorStyles.Bottom | global::System.Windows.Forms.AnchorStyles.Left)));
            this.RabattbetragLbl.BackColor = global::System.Drawing.Color.Transparent;
            this.RabattbetragLbl.Location = new global::System.Drawing.Point(29, 367);
            this.RabattbetragLbl.Name = "RabattbetragLbl";
            this.RabattbetragLbl.Size = new global::System.Drawing.Size(154, 19);
            this.RabattbetragLbl.TabIndex = 173;
            this.RabattbetragLbl.Text = "Rabatt:";
            this.RabattbetragLbl.TextAlign = global::System.Drawing.ContentAlignment.MiddleRight;
            // 
            // RabattLbl
            // 
            this.RabattLbl.Anchor = ((global::System.Windows.Forms.AnchorStyles)((global::System.Windows.Forms.AnchorStyles.Bottom | global::System.Windows.Forms.AnchorStyles.Left)));
            this.RabattLbl.BackColor = global::System.Drawing.Color.Transparent;
            this.RabattLbl.Location = new global::System.Drawing.Point(29, 344);
            this.RabattLbl.Name = "RabattLbl";
            this.RabattLbl.Size = new global::System.Drawing.Size(154, 19);
            this.RabattLbl.TabIndex = 169;
            this.RabattLbl.Text = "Rabatt (z.B Skonto):";
            this.RabattLbl.TextAlign = global::System.Drawing.ContentAlignment.MiddleRight;
            // 
            // enthalteneMWStLbl
            // 
            this.enthalteneMWStLbl.Anchor = ((global::System.Windows.Forms.AnchorStyles)((global::System.Windows.Forms.AnchorStyles.Bottom | global::System.Windows.Forms.AnchorStyles.Left)));
            this.enthalteneMWStLbl.BackColor = global::System.Drawing.Color.Transparent;
            this.enthalteneMWStLbl.Location = new global::System.Drawing.Point(79, 294);
            this.enthalteneMWStLbl.Name = "enthalteneMWStLbl";
            this.enthalteneMWStLbl.Size = new global::System.Drawing.Size(104, 19);
            this.enthalteneMWStLbl.TabIndex = 167;
            this.enthalteneMWStLbl.Text = "enthaltene MWSt:";
            this.enthalteneMWStLbl.TextAlign = global::System.Drawing.ContentAlignment.MiddleRight;
            // 
            // RechnungsgegenstandLbl
            // 
            this.RechnungsgegenstandLbl.BackColor = global::System.Drawing.Color.Transparent;
            this.RechnungsgegenstandLbl.Font = new global::System.Drawing.Font("Microsoft Sans Serif", 8.25F, global::System.Drawing.FontStyle.Regular, global::System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.RechnungsgegenstandLbl.Location = new global::System.Drawing.Point(29, 163);
            this.RechnungsgegenstandLbl.Name = "RechnungsgegenstandLbl";
            this.RechnungsgegenstandLbl.Size = new global::System.Drawing.Size(154, 19);
            this.RechnungsgegenstandLbl.TabIndex = 166;
            this.RechnungsgegenstandLbl.Text = "Rechnungsgegenstand:";
            this.RechnungsgegenstandLbl.TextAlign = global::System.Drawing.ContentAlignment.MiddleRight;
            // 
            // EigeneBestellung_VorgangNummerLbl
            // 
            this.EigeneBestellung_VorgangNummerLbl.BackColor = global::System.Drawing.Color.Transparent;
            this.EigeneBestellung_VorgangNummerLbl.Font = new global::System.Drawing.Font("Microsoft Sans Serif", 8.25F, global::System.Drawing.FontStyle.Regular, global::System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.EigeneBestellung_VorgangNummerLbl.Location = new global::System.Drawing.Point(12, 78);
            this.EigeneBestellung_VorgangNummerLbl.Name = "EigeneBestellung_VorgangNummerLbl";
            this.EigeneBestellung_VorgangNummerLbl.Size = new global::System.Drawing.Size(171, 19);
            this.EigeneBestellung_VorgangNummerLbl.TabIndex = 164;
            this.EigeneBestellung_VorgangNummerLbl.Text = "Nummer der eigenen Bestellung:";
            this.EigeneBestellung_VorgangNummerLbl.TextAlign = global::System.Drawing.ContentAlignment.MiddleRight;
            // 
            // LaufendeNrLbl
            // 
            this.LaufendeNrLbl.BackColor = global::System.Drawing.Color.Transparent;
            this.LaufendeNrLbl.Font = new global::System.Drawing.Font("Microsoft Sans Serif", 8.25F, global::System.Drawing.FontStyle.Regular, global::System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.LaufendeNrLbl.Location = new global::System.Drawing.Point(79, 15);
            this.LaufendeNrLbl.Name = "LaufendeNrLbl";
            this.LaufendeNrLbl.Size = new global::System.Drawing.Size(104, 19);
            this.LaufendeNrLbl.TabIndex = 162;
            this.LaufendeNrLbl.Text = "Laufende Nr.:";
            this.LaufendeNrLbl.TextAlign = global::System.Drawing.ContentAlignment.MiddleRight;
            // 
            // RechnungsNummerLbl
            // 
            this.RechnungsNummerLbl.BackColor = global::System.Drawing.Color.Transparent;
            this.RechnungsNummerLbl.Font = new global::System.Drawing.Font("Microsoft Sans Serif", 8.25F, global::System.Drawing.FontStyle.Regular, global::System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.RechnungsNummerLbl.Location = new global::System.Drawing.Point(3, 140);
            this.RechnungsNummerLbl.Name = "RechnungsNummerLbl";
            this.RechnungsNummerLbl.Size = new global::System.Drawing.Size(180, 19);
            this.RechnungsNummerLbl.TabIndex = 158;
            this.RechnungsNummerLbl.Text = "Rechnungs-Nr/Datum.:";
            this.RechnungsNummerLbl.TextAlign = global::System.Drawing.ContentAlignment.MiddleRight;
            // 
            // DateFaelligkeitLbl
            // 
            this.DateFaelligkeitLbl.Anchor = ((global::System.Windows.Forms.AnchorStyles)((global::System.Windows.Forms.AnchorStyles.Bottom | global::System.Windows.Forms.AnchorStyles.Left)));
            this.DateFaelligkeitLbl.BackColor = global::System.Drawing.Color.Transparent;
            this.DateFaelligkeitLbl.Location = new global::System.Drawing.Point(81, 390);
            this.DateFaelligkeitLbl.Name = "DateFaelligkeitLbl";
            this.DateFaelligkeitLbl.Size = new global::System.Drawing.Size(102, 19);
            this.DateFaelligkeitLbl.TabIndex = 125;
            this.DateFaelligkeitLbl.Text = "Fälligkeitsdatum:";
            this.DateFaelligkeitLbl.TextAlign = global::System.Drawing.ContentAlignment.MiddleRight;
            // 
            // GesamtbetragVorRabattLbl
            // 
            this.GesamtbetragVorRabattLbl.Anchor = ((global::System.Windows.Forms.AnchorStyles)((global::System.Windows.Forms.AnchorStyles.Bottom | global::System.Windows.Forms.AnchorStyles.Left)));
            this.GesamtbetragVorRabattLbl.BackColor = global::System.Drawing.Color.Transparent;
            this.GesamtbetragVorRabattLbl.Location = new global::System.Drawing.Point(29, 272);
            this.GesamtbetragVorRabattLbl.Name = "GesamtbetragVorRabattLbl";
            this.GesamtbetragVorRabattLbl.Size = new global::System.Drawing.Size(154, 19);
            this.GesamtbetragVorRabattLbl.TabIndex = 124;
            this.GesamtbetragVorRabattLbl.Text = "Gesamtbetrag vor Rabatt:";
            this.GesamtbetragVorRabattLbl.TextAlign = global::System.Drawing.ContentAlignment.MiddleRight;
            // 
            // AufVorgangBeziehen
            // 
            this.AufVorgangBeziehen.ButtonStyle = global::IxvoTia.OfficeKit.Krypton.Toolkit.ButtonStyle.LowProfile;
            this.AufVorgangBeziehen.Location = new global::System.Drawing.Point(189, 42);
            this.AufVorgangBeziehen.Name = "AufVorgangBeziehen";
            this.AufVorgangBeziehen.Size = new global::System.Drawing.Size(274, 28);
            this.AufVorgangBeziehen.TabIndex = 1;
            this.AufVorgangBeziehen.TabStop = false;
            this.AufVorgangBeziehen.Values.Text = "auf Bestellung beziehen...";
            // 
            // TeilbetragVorRabattLbl
            // 
            this.TeilbetragVorRabattLbl.BackColor = global::System.Drawing.Color.Transparent;
            this.TeilbetragVorRabattLbl.Location = new global::System.Drawing.Point(29, 213);
            this.TeilbetragVorRabattLbl.Name = "TeilbetragVorRabattLbl";
            this.TeilbetragVorRabattLbl.Size = new global::System.Drawing.Size(154, 19);
            this.TeilbetragVorRabattLbl.TabIndex = 182;
            this.TeilbetragVorRabattLbl.Text = "Teilbeträge vor Rabatt:";
            this.TeilbetragVorRabattLbl.TextAlign = global::System.Drawing.ContentAlignment.MiddleRight;
            // 
            // chbBestandBuchen
            // 
            this.chbBestandBuchen.Location = new global::System.Drawing.Point(9, 54);
            this.chbBestandBuchen.Name = "chbBestandBuchen";
            this.chbBestandBuchen.Size = new global::System.Drawing.Size(186, 20);
            this.chbBestandBuchen.TabIndex = 1;
            this.chbBestandBuchen.Values.Text = "Bei Schließen Bestand buchen";
            this.chbBestandBuchen.Visible = false;
            this.chbBestandBuchen.CheckedChanged += new global::System.EventHandler(this.chbBestandBuchen_CheckedChanged);
            // 
            // DateBuchungLbl
            // 
            this.DateBuchungLbl.BackColor = global::System.Drawing.Color.Transparent;
            this.DateBuchungLbl.Location = new global::System.Drawing.Point(45, 16);
            this.DateBuchungLbl.Name = "DateBuchungLbl";
            this.DateBuchungLbl.Size = new global::System.Drawing.Size(107, 19);
            this.DateBuchungLbl.TabIndex = 123;
            this.DateBuchungLbl.Text = "Buchungsdatum:";
            this.DateBuchungLbl.TextAlign = global::System.Drawing.ContentAlignment.MiddleRight;
            // 
            // HGrpBemerkungen
            // 
            this.HGrpBemerkungen.Anchor = ((global::System.Windows.Forms.AnchorStyles)((global::System.Windows.Forms.AnchorStyles.Top | global::System.Windows.Forms.AnchorStyles.Right)));
            this.HGrpBemerkungen.HeaderVisibleSecondary = false;
            this.HGrpBemerkungen.Location = new global::System.Drawing.Point(516, 181);
            this.HGrpBemerkungen.Name = "HGrpBemerkungen";
            this.HGrpBemerkungen.Panel.Controls.Add(this.BemerkungenLbl);
            this.HGrpBemerkungen.Panel.Controls.Add(this.Bemerkungen);
            this.HGrpBemerkungen.Size = new global::System.Drawing.Size(365, 208);
            this.HGrpBemerkungen.TabIndex = 3;
            this.HGrpBemerkungen.ValuesPrimary.Heading = "Bemerkungen";
            this.HGrpBemerkungen.ValuesPrimary.Image = null;
            // 
            // BemerkungenLbl
            // 
            this.BemerkungenLbl.BackColor = global::System.Drawing.Color.Transparent;
            this.BemerkungenLbl.Font = new global::System.Drawing.Font("Microsoft Sans Serif", 8.25F, global::System.Drawing.FontStyle.Regular, global::System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.BemerkungenLbl.Location = new global::System.Drawing.Point(31, 21);
            this.BemerkungenLbl.Name = "BemerkungenLbl";
            this.BemerkungenLbl.Size = new global::System.Drawing.Size(300, 19);
            this.BemerkungenLbl.TabIndex = 160;
            this.BemerkungenLbl.Text = "Notizen zu der eingehenden Rechnung:";
            this.BemerkungenLbl.TextAlign = global::System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // HGrpZahlung
            // 
            this.HGrpZahlung.Anchor = ((global::System.Windows.Forms.AnchorStyles)((global::System.Windows.Forms.AnchorStyles.Top | global::System.Windows.Forms.AnchorStyles.Right)));
            this.HGrpZahlung.HeaderVisibleSecondary = false;
            this.HGrpZahlung.Location = new global::System.Drawing.Point(516, 15);
            this.HGrpZahlung.Name = "HGrpZahlung";
            this.HGrpZahlung.Panel.Controls.Add(this.Zahlbetrag);
            this.HGrpZahlung.Panel.Controls.Add(this.Anzahlung);
            this.HGrpZahlung.Panel.Controls.Add(this.ZahlbetragLbl);
            this.HGrpZahlung.Panel.Controls.Add(this.AnzahlungLbl);
            this.HGrpZahlung.Panel.Controls.Add(this.DateBuchung);
            this.HGrpZahlung.Panel.Controls.Add(this.DateBuchungLbl);
            this.HGrpZahlung.Size = new global::System.Drawing.Size(365, 152);
            this.HGrpZahlung.TabIndex = 2;
            this.HGrpZahlung.ValuesPrimary.Heading = "Zahlung";
            this.HGrpZahlung.ValuesPrimary.Image = null;
            // 
            // ZahlbetragLbl
            // 
            this.ZahlbetragLbl.BackColor = global::System.Drawing.Color.Transparent;
            this.ZahlbetragLbl.Location = new global::System.Drawing.Point(60, 64);
            this.ZahlbetragLbl.Name = "ZahlbetragLbl";
            this.ZahlbetragLbl.Size = new global::System.Drawing.Size(92, 19);
            this.ZahlbetragLbl.TabIndex = 177;
            this.ZahlbetragLbl.Text = "Zahlbetrag:";
            this.ZahlbetragLbl.TextAlign = global::System.Drawing.ContentAlignment.MiddleRight;
            // 
            // AnzahlungLbl
            // 
            this.AnzahlungLbl.BackColor = global::System.Drawing.Color.Transparent;
            this.AnzahlungLbl.Location = new global::System.Drawing.Point(60, 41);
            this.AnzahlungLbl.Name = "AnzahlungLbl";
            this.AnzahlungLbl.Size = new global::System.Drawing.Size(92, 19);
            this.AnzahlungLbl.TabIndex = 175;
            this.AnzahlungLbl.Text = "Anzahlung:";
            this.AnzahlungLbl.TextAlign = global::System.Drawing.ContentAlignment.MiddleRight;
            // 
            // lateBinder1
            // 
            @__OfficeKit_Business_TypeDescription_AccessObjects_GUIEventAccess1.Event = "Load";
            @__OfficeKit_Business_TypeDescription_AccessObjects_GUIEventAccess1.EventCategory = global::IxvoTia.OfficeKit.Business.TypeDescription.AccessObjects.EventAccessCategory.Initialization;
            @__OfficeKit_Business_TypeDescription_AccessObjects_GUIEventAccess1.Name = "VorgangEingang.Load";
            @__OfficeKit_Business_TypeDescription_AccessObjects_GUIEventAccess1.Owner = this;
            @__OfficeKit_Business_TypeDescription_AccessObjects_GUIEventAccess2.Event = "Shown";
            @__OfficeKit_Business_TypeDescription_AccessObjects_GUIEventAccess2.EventCategory = global::IxvoTia.OfficeKit.Business.TypeDescription.AccessObjects.EventAccessCategory.Normal;
            @__OfficeKit_Business_TypeDescription_AccessObjects_GUIEventAccess2.Name = "VorgangEingang.Shown";
            @__OfficeKit_Business_TypeDescription_AccessObjects_GUIEventAccess2.Owner = this;
            @__OfficeKit_Business_TypeDescription_AccessObjects_GUIEventAccess3.EventCategory = global::IxvoTia.OfficeKit.Business.TypeDescription.AccessObjects.EventAccessCategory.Properties;
            @__OfficeKit_Business_TypeDescription_AccessObjects_GUIEventAccess3.Name = "Lieferant.PersonID.ValueChanged";
            @__OfficeKit_Business_TypeDescription_AccessObjects_GUIEventAccess3.Owner = this.Lieferant;
            @__OfficeKit_Business_TypeDescription_AccessObjects_GUIPropertyAccess1.Name = "Lieferant.PersonID";
            @__OfficeKit_Business_TypeDescription_AccessObjects_GUIPropertyAccess1.Owner = this.Lieferant;
            @__OfficeKit_Business_TypeDescription_AccessObjects_GUIPropertyAccess1.Property = "PersonID";
            @__OfficeKit_Business_TypeDescription_AccessObjects_GUIEventAccess3.ParentPropertyAccess = @__OfficeKit_Business_TypeDescription_AccessObjects_GUIPropertyAccess1;
            @__OfficeKit_Business_TypeDescription_AccessObjects_GUIEventAccess4.EventCategory = global::IxvoTia.OfficeKit.Business.TypeDescription.AccessObjects.EventAccessCategory.Properties;
            @__OfficeKit_Business_TypeDescription_AccessObjects_GUIEventAccess4.Name = "GesamtbetragVorRabatt.ValueText.ValueChanged";
            @__OfficeKit_Business_TypeDescription_AccessObjects_GUIEventAccess4.Owner = this.GesamtbetragVorRabatt;
            @__OfficeKit_Business_TypeDescription_AccessObjects_GUIPropertyAccess2.Name = "GesamtbetragVorRabatt.ValueText";
            @__OfficeKit_Business_TypeDescription_AccessObjects_GUIPropertyAccess2.Owner = this.GesamtbetragVorRabatt;
            @__OfficeKit_Business_TypeDescription_AccessObjects_GUIPropertyAccess2.Property = "ValueText";
            @__OfficeKit_Business_TypeDescription_AccessObjects_GUIEventAccess4.ParentPropertyAccess = @__OfficeKit_Business_TypeDescription_AccessObjects_GUIPropertyAccess2;
            @__OfficeKit_Business_TypeDescription_AccessObjects_GUIEventAccess5.EventCategory = global::IxvoTia.OfficeKit.Business.TypeDescription.AccessObjects.EventAccessCategory.Properties;
            @__OfficeKit_Business_TypeDescription_AccessObjects_GUIEventAccess5.Name = "enthalteneMWSt.ValueText.ValueChanged";
            @__OfficeKit_Business_TypeDescription_AccessObjects_GUIEventAccess5.Owner = this.enthalteneMWSt;
            @__OfficeKit_Business_TypeDescription_AccessObjects_GUIPropertyAccess3.Name = "enthalteneMWSt.ValueText";
            @__OfficeKit_Business_TypeDescription_AccessObjects_GUIPropertyAccess3.Owner = this.enthalteneMWSt;
            @__OfficeKit_Business_TypeDescription_AccessObjects_GUIPropertyAccess3.Property = "ValueText";
            @__OfficeKit_Business_TypeDescription_AccessObjects_GUIEventAccess5.ParentPropertyAccess = @__OfficeKit_Business_TypeDescription_AccessObjects_GUIPropertyAccess3;
            @__OfficeKit_Business_TypeDescription_AccessObjects_GUIEventAccess6.EventCategory = global::IxvoTia.OfficeKit.Business.TypeDescription.AccessObjects.EventAccessCategory.Properties;
            @__OfficeKit_Business_TypeDescription_AccessObjects_GUIEventAccess6.Name = "Rabatt.ValueText.ValueChanged";
            @__OfficeKit_Business_TypeDescription_AccessObjects_GUIEventAccess6.Owner = this.Rabatt;
            @__OfficeKit_Business_TypeDescription_AccessObjects_GUIPropertyAccess4.Name = "Rabatt.ValueText";
            @__OfficeKit_Business_TypeDescription_AccessObjects_GUIPropertyAccess4.Owner = this.Rabatt;
            @__OfficeKit_Business_TypeDescription_AccessObjects_GUIPropertyAccess4.Property = "ValueText";
            @__OfficeKit_Business_TypeDescription_AccessObjects_GUIEventAccess6.ParentPropertyAccess = @__OfficeKit_Business_TypeDescription_AccessObjects_GUIPropertyAccess4;
            @__OfficeKit_Business_TypeDescription_AccessObjects_GUIEventAccess7.EventCategory = global::IxvoTia.OfficeKit.Business.TypeDescription.AccessObjects.EventAccessCategory.Properties;
            @__OfficeKit_Business_TypeDescription_AccessObjects_GUIEventAccess7.Name = "Rabattbetrag.ValueText.ValueChanged";
            @__OfficeKit_Business_TypeDescription_AccessObjects_GUIEventAccess7.Owner = this.Rabattbetrag;
            @__OfficeKit_Business_TypeDescription_AccessObjects_GUIPropertyAccess5.Name = "Rabattbetrag.ValueText";
            @__OfficeKit_Business_TypeDescription_AccessObjects_GUIPropertyAccess5.Owner = this.Rabattbetrag;
            @__OfficeKit_Business_TypeDescription_AccessObjects_GUIPropertyAccess5.Property = "ValueText";
            @__OfficeKit_Business_TypeDescription_AccessObjects_GUIEventAccess7.ParentPropertyAccess = @__OfficeKit_Business_TypeDescription_AccessObjects_GUIPropertyAccess5;
            @__OfficeKit_Business_TypeDescription_AccessObjects_GUIEventAccess8.EventCategory = global::IxvoTia.OfficeKit.Business.TypeDescription.AccessObjects.EventAccessCategory.Properties;
            @__OfficeKit_Business_TypeDescription_AccessObjects_GUIEventAccess8.Name = "DateFaelligkeit.Date.ValueChanged";
            @__OfficeKit_Business_TypeDescription_AccessObjects_GUIEventAccess8.Owner = this.DateFaelligkeit;
            @__OfficeKit_Business_TypeDescription_AccessObjects_GUIPropertyAccess6.Name = "DateFaelligkeit.Date";
            @__OfficeKit_Business_TypeDescription_AccessObjects_GUIPropertyAccess6.Owner = this.DateFaelligkeit;
            @__OfficeKit_Business_TypeDescription_AccessObjects_GUIPropertyAccess6.Property = "Date";
            @__OfficeKit_Business_TypeDescription_AccessObjects_GUIEventAccess8.ParentPropertyAccess = @__OfficeKit_Business_TypeDescription_AccessObjects_GUIPropertyAccess6;
            @__OfficeKit_Business_TypeDescription_AccessObjects_GUIEventAccess9.EventCategory = global::IxvoTia.OfficeKit.Business.TypeDescription.AccessObjects.EventAccessCategory.Properties;
            @__OfficeKit_Business_TypeDescription_AccessObjects_GUIEventAccess9.Name = "DateBuchung.Date.ValueChanged";
            @__OfficeKit_Business_TypeDescription_AccessObjects_GUIEventAccess9.Owner = this.DateBuchung;
            @__OfficeKit_Business_TypeDescription_AccessObjects_GUIPropertyAccess7.Name = "DateBuchung.Date";
            @__OfficeKit_Business_TypeDescription_AccessObjects_GUIPropertyAccess7.Owner = this.DateBuchung;
            @__OfficeKit_Business_TypeDescription_AccessObjects_GUIPropertyAccess7.Property = "Date";
            @__OfficeKit_Business_TypeDescription_AccessObjects_GUIEventAccess9.ParentPropertyAccess = @__OfficeKit_Business_TypeDescription_AccessObjects_GUIPropertyAccess7;
            @__OfficeKit_Business_TypeDescription_AccessObjects_GUIEventAccess10.EventCategory = global::IxvoTia.OfficeKit.Business.TypeDescription.AccessObjects.EventAccessCategory.Properties;
            @__OfficeKit_Business_TypeDescription_AccessObjects_GUIEventAccess10.Name = "Anzahlung.ValueText.ValueChanged";
            @__OfficeKit_Business_TypeDescription_AccessObjects_GUIEventAccess10.Owner = this.Anzahlung;
            @__OfficeKit_Business_TypeDescription_AccessObjects_GUIPropertyAccess8.Name = "Anzahlung.ValueText";
            @__OfficeKit_Business_TypeDescription_AccessObjects_GUIPropertyAccess8.Owner = this.Anzahlung;
            @__OfficeKit_Business_TypeDescription_AccessObjects_GUIPropertyAccess8.Property = "ValueText";
            @__OfficeKit_Business_TypeDescription_AccessObjects_GUIEventAccess10.ParentPropertyAccess = @__OfficeKit_Business_TypeDescription_AccessObjects_GUIPropertyAccess8;
            @__OfficeKit_Business_TypeDescription_AccessObjects_GUIEventAccess11.EventCategory = global::IxvoTia.OfficeKit.Business.TypeDescription.AccessObjects.EventAccessCategory.Properties;
            @__OfficeKit_Business_TypeDescription_AccessObjects_GUIEventAccess11.Name = "Zahlbetrag.ValueText.ValueChanged";
            @__OfficeKit_Business_TypeDescription_AccessObjects_GUIEventAccess11.Owner = this.Zahlbetrag;
            @__OfficeKit_Business_TypeDescription_AccessObjects_GUIPropertyAccess9.Name = "Zahlbetrag.ValueText";
            @__OfficeKit_Business_TypeDescription_AccessObjects_GUIPropertyAccess9.Owner = this.Zahlbetrag;
            @__OfficeKit_Business_TypeDescription_AccessObjects_GUIPropertyAccess9.Property = "ValueText";
            @__OfficeKit_Business_TypeDescription_AccessObjects_GUIEventAccess11.ParentPropertyAccess = @__OfficeKit_Business_TypeDescription_AccessObjects_GUIPropertyAccess9;
            @__OfficeKit_Business_TypeDescription_AccessObjects_ControlText_GUIEA1.EventCategory = global::IxvoTia.OfficeKit.Business.TypeDescription.AccessObjects.EventAccessCategory.Properties;
            @__OfficeKit_Business_TypeDescription_AccessObjects_ControlText_GUIEA1.Name = "Rechnungsgegenstand.Text.ValueChanged";
            @__OfficeKit_Business_TypeDescription_AccessObjects_ControlText_GUIEA1.Owner = this.Rechnungsgegenstand;
            @__OfficeKit_Business_TypeDescription_AccessObjects_ControlText_GUIPA1.Name = "Rechnungsgegenstand.Text";
            @__OfficeKit_Business_TypeDescription_AccessObjects_ControlText_GUIPA1.Owner = this.Rechnungsgegenstand;
            @__OfficeKit_Business_TypeDescription_AccessObjects_ControlText_GUIEA1.ParentPropertyAccess = @__OfficeKit_Business_TypeDescription_AccessObjects_ControlText_GUIPA1;
            @__OfficeKit_Business_TypeDescription_AccessObjects_ControlText_GUIEA2.EventCategory = global::IxvoTia.OfficeKit.Business.TypeDescription.AccessObjects.EventAccessCategory.Properties;
            @__OfficeKit_Business_TypeDescription_AccessObjects_ControlText_GUIEA2.Name = "DateFaelligkeit.Text.ValueChanged";
            @__OfficeKit_Business_TypeDescription_AccessObjects_ControlText_GUIEA2.Owner = this.DateFaelligkeit;
            @__OfficeKit_Business_TypeDescription_AccessObjects_ControlText_GUIPA2.Name = "DateFaelligkeit.Text";
            @__OfficeKit_Business_TypeDescription_AccessObjects_ControlText_GUIPA2.Owner = this.DateFaelligkeit;
            @__OfficeKit_Business_TypeDescription_AccessObjects_ControlText_GUIEA2.ParentPropertyAccess = @__OfficeKit_Business_TypeDescription_AccessObjects_ControlText_GUIPA2;
            @__OfficeKit_Business_TypeDescription_AccessObjects_ControlText_GUIEA3.EventCategory = global::IxvoTia.OfficeKit.Business.TypeDescription.AccessObjects.EventAccessCategory.Properties;
            @__OfficeKit_Business_TypeDescription_AccessObjects_ControlText_GUIEA3.Name = "DateBuchung.Text.ValueChanged";
            @__OfficeKit_Business_TypeDescription_AccessObjects_ControlText_GUIEA3.Owner = this.DateBuchung;
            @__OfficeKit_Business_TypeDescription_AccessObjects_ControlText_GUIPA3.Name = "DateBuchung.Text";
            @__OfficeKit_Business_TypeDescription_AccessObjects_ControlText_GUIPA3.Owner = this.DateBuchung;
            @__OfficeKit_Business_TypeDescription_AccessObjects_ControlText_GUIEA3.ParentPropertyAccess = @__OfficeKit_Business_TypeDescription_AccessObjects_ControlText_GUIPA3;
            @__OfficeKit_Business_TypeDescription_AccessObjects_ControlText_GUIEA4.EventCategory = global::IxvoTia.OfficeKit.Business.TypeDescription.AccessObjects.EventAccessCategory.Properties;
            @__OfficeKit_Business_TypeDescription_AccessObjects_ControlText_GUIEA4.Name = "Bemerkungen.Text.ValueChanged";
            @__OfficeKit_Business_TypeDescription_AccessObjects_ControlText_GUIEA4.Owner = this.Bemerkungen;
            @__OfficeKit_Business_TypeDescription_AccessObjects_ControlText_GUIPA4.Name = "Bemerkungen.Text";
            @__OfficeKit_Business_TypeDescription_AccessObjects_ControlText_GUIPA4.Owner = this.Bemerkungen;
            @__OfficeKit_Business_TypeDescription_AccessObjects_ControlText_GUIEA4.ParentPropertyAccess = @__OfficeKit_Business_TypeDescription_AccessObjects_ControlText_GUIPA4;
            @__OfficeKit_Business_TypeDescription_AccessObjects_ControlText_GUIEA5.EventCategory = global::IxvoTia.OfficeKit.Business.TypeDescription.AccessObjects.EventAccessCategory.Properties;
            @__OfficeKit_Business_TypeDescription_AccessObjects_ControlText_GUIEA5.Name = "EigeneBestellung_VorgangNummer.Text.ValueChanged";
            @__OfficeKit_Business_TypeDescription_AccessObjects_ControlText_GUIEA5.Owner = this.EigeneBestellung_VorgangNummer;
            @__OfficeKit_Business_TypeDescription_AccessObjects_ControlText_GUIPA5.Name = "EigeneBestellung_VorgangNummer.Text";
            @__OfficeKit_Business_TypeDescription_AccessObjects_ControlText_GUIPA5.Owner = this.EigeneBestellung_VorgangNummer;
            @__OfficeKit_Business_TypeDescription_AccessObjects_ControlText_GUIEA5.ParentPropertyAccess = @__OfficeKit_Business_TypeDescription_AccessObjects_ControlText_GUIPA5;
            @__OfficeKit_Business_TypeDescription_AccessObjects_ControlText_GUIEA6.EventCategory = global::IxvoTia.OfficeKit.Business.TypeDescription.AccessObjects.EventAccessCategory.Properties;
            @__OfficeKit_Business_TypeDescription_AccessObjects_ControlText_GUIEA6.Name = "RechnungsNummer.Text.ValueChanged";
            @__OfficeKit_Business_TypeDescription_AccessObjects_ControlText_GUIEA6.Owner = this.RechnungsNummer;
            @__OfficeKit_Business_TypeDescription_AccessObjects_ControlText_GUIPA6.Name = "RechnungsNummer.Text";
            @__OfficeKit_Business_TypeDescription_AccessObjects_ControlText_GUIPA6.Owner = this.RechnungsNummer;
            @__OfficeKit_Business_TypeDescription_AccessObjects_ControlText_GUIEA6.ParentPropertyAccess = @__OfficeKit_Business_TypeDescription_AccessObjects_ControlText_GUIPA6;
            @__OfficeKit_Business_TypeDescription_AccessObjects_GUIEventAccess12.EventCategory = global::IxvoTia.OfficeKit.Business.TypeDescription.AccessObjects.EventAccessCategory.Properties;
            @__OfficeKit_Business_TypeDescription_AccessObjects_GUIEventAccess12.Name = "Konto.DisplayMember.ValueChanged";
            @__OfficeKit_Business_TypeDescription_AccessObjects_GUIEventAccess12.Owner = this.Konto;
            @__OfficeKit_Business_TypeDescription_AccessObjects_GUIPropertyAccess10.Name = "Konto.DisplayMember";
            @__OfficeKit_Business_TypeDescription_AccessObjects_GUIPropertyAccess10.Owner = this.Konto;
            @__OfficeKit_Business_TypeDescription_AccessObjects_GUIPropertyAccess10.Property = "DisplayMember";
            @__OfficeKit_Business_TypeDescription_AccessObjects_GUIEventAccess12.ParentPropertyAccess = @__OfficeKit_Business_TypeDescription_AccessObjects_GUIPropertyAccess10;
            @__OfficeKit_Business_TypeDescription_AccessObjects_GUIEventAccess13.EventCategory = global::IxvoTia.OfficeKit.Business.TypeDescription.AccessObjects.EventAccessCategory.Properties;
            @__OfficeKit_Business_TypeDescription_AccessObjects_GUIEventAccess13.Name = "Konto.SelectedIndex.ValueChanged";
            @__OfficeKit_Business_TypeDescription_AccessObjects_GUIEventAccess13.Owner = this.Konto;
            @__OfficeKit_Business_TypeDescription_AccessObjects_GUIPropertyAccess11.Name = "Konto.SelectedIndex";
            @__OfficeKit_Business_TypeDescription_AccessObjects_GUIPropertyAccess11.Owner = this.Konto;
            @__OfficeKit_Business_TypeDescription_AccessObjects_GUIPropertyAccess11.Property = "SelectedIndex";
            @__OfficeKit_Business_TypeDescription_AccessObjects_GUIEventAccess13.ParentPropertyAccess = @__OfficeKit_Business_TypeDescription_AccessObjects_GUIPropertyAccess11;
            @__OfficeKit_Business_TypeDescription_AccessObjects_GUIEventAccess14.EventCategory = global::IxvoTia.OfficeKit.Business.TypeDescription.AccessObjects.EventAccessCategory.Properties;
            @__OfficeKit_Business_TypeDescription_AccessObjects_GUIEventAccess14.Name = "Konto.DataSource.ValueChanged";
            @__OfficeKit_Business_TypeDescription_AccessObjects_GUIEventAccess14.Owner = this.Konto;
            @__OfficeKit_Business_TypeDescription_AccessObjects_GUIPropertyAccess12.Name = "Konto.DataSource";
            @__OfficeKit_Business_TypeDescription_AccessObjects_GUIPropertyAccess12.Owner = this.Konto;
            @__OfficeKit_Business_TypeDescription_AccessObjects_GUIPropertyAccess12.Property = "DataSource";
            @__OfficeKit_Business_TypeDescription_AccessObjects_GUIEventAccess14.ParentPropertyAccess = @__OfficeKit_Business_TypeDescription_AccessObjects_GUIPropertyAccess12;
            @__OfficeKit_Business_TypeDescription_AccessObjects_GUIEventAccess15.EventCategory = global::IxvoTia.OfficeKit.Business.TypeDescription.AccessObjects.EventAccessCategory.Properties;
            @__OfficeKit_Business_TypeDescription_AccessObjects_GUIEventAccess15.Name = "LaufendeNr.Value.ValueChanged";
            @__OfficeKit_Business_TypeDescription_AccessObjects_GUIEventAccess15.Owner = this.LaufendeNr;
            @__OfficeKit_Business_TypeDescription_AccessObjects_GUIPropertyAccess13.Name = "LaufendeNr.Value";
            @__OfficeKit_Business_TypeDescription_AccessObjects_GUIPropertyAccess13.Owner = this.LaufendeNr;
            @__OfficeKit_Business_TypeDescription_AccessObjects_GUIPropertyAccess13.Property = "Value";
            @__OfficeKit_Business_TypeDescription_AccessObjects_GUIEventAccess15.ParentPropertyAccess = @__OfficeKit_Business_TypeDescription_AccessObjects_GUIPropertyAccess13;
            @__OfficeKit_Business_TypeDescription_AccessObjects_GUIEventAccess16.EventCategory = global::IxvoTia.OfficeKit.Business.TypeDescription.AccessObjects.EventAccessCategory.Properties;
            @__OfficeKit_Business_TypeDescription_AccessObjects_GUIEventAccess16.Name = "DateRechnung.Date.ValueChanged";
            @__OfficeKit_Business_TypeDescription_AccessObjects_GUIEventAccess16.Owner = this.DateRechnung;
            @__OfficeKit_Business_TypeDescription_AccessObjects_GUIPropertyAccess14.Name = "DateRechnung.Date";
            @__OfficeKit_Business_TypeDescription_AccessObjects_GUIPropertyAccess14.Owner = this.DateRechnung;
            @__OfficeKit_Business_TypeDescription_AccessObjects_GUIPropertyAccess14.Property = "Date";
            @__OfficeKit_Business_TypeDescription_AccessObjects_GUIEventAccess16.ParentPropertyAccess = @__OfficeKit_Business_TypeDescription_AccessObjects_GUIPropertyAccess14;
            @__OfficeKit_Business_TypeDescription_AccessObjects_ControlText_GUIEA7.EventCategory = global::IxvoTia.OfficeKit.Business.TypeDescription.AccessObjects.EventAccessCategory.Properties;
            @__OfficeKit_Business_TypeDescription_AccessObjects_ControlText_GUIEA7.Name = "DateRechnung.Text.ValueChanged";
            @__OfficeKit_Business_TypeDescription_AccessObjects_ControlText_GUIEA7.Owner = this.DateRechnung;
            @__OfficeKit_Business_TypeDescription_AccessObjects_ControlText_GUIPA7.Name = "DateRechnung.Text";
            @__OfficeKit_Business_TypeDescription_AccessObjects_ControlText_GUIPA7.Owner = this.DateRechnung;
            @__OfficeKit_Business_TypeDescription_AccessObjects_ControlText_GUIEA7.ParentPropertyAccess = @__OfficeKit_Business_TypeDescription_AccessObjects_ControlText_GUIPA7;
            @__OfficeKit_Business_TypeDescription_AccessObjects_GUIEventAccess17.EventCategory = global::IxvoTia.OfficeKit.Business.TypeDescription.AccessObjects.EventAccessCategory.Properties;
            @__OfficeKit_Business_TypeDescription_AccessObjects_GUIEventAccess17.Name = "VorgangEingang.PersonID_Eigen.ValueChanged";
            @__OfficeKit_Business_TypeDescription_AccessObjects_GUIEventAccess17.Owner = this;
            @__OfficeKit_Business_TypeDescription_AccessObjects_GUIPropertyAccess15.Name = "VorgangEingang.PersonID_Eigen";
            @__OfficeKit_Business_TypeDescription_AccessObjects_GUIPropertyAccess15.Owner = this;
            @__OfficeKit_Business_TypeDescription_AccessObjects_GUIPropertyAccess15.Property = "PersonID_Eigen";
            @__OfficeKit_Business_TypeDescription_AccessObjects_GUIEventAccess17.ParentPropertyAccess = @__OfficeKit_Business_TypeDescription_AccessObjects_GUIPropertyAccess15;
            @__OfficeKit_Business_TypeDescription_AccessObjects_GUIEventAccess18.EventCategory = global::IxvoTia.OfficeKit.Business.TypeDescription.AccessObjects.EventAccessCategory.Properties;
            @__OfficeKit_Business_TypeDescription_AccessObjects_GUIEventAccess18.Name = "DGVMWStDetails.DataSource.ValueChanged";
            @__OfficeKit_Business_TypeDescription_AccessObjects_GUIEventAccess18.Owner = this.DGVMWStDetails;
            @__OfficeKit_Business_TypeDescription_AccessObjects_GUIPropertyAccess16.Name = "DGVMWStDetails.DataSource";
            @__OfficeKit_Business_TypeDescription_AccessObjects_GUIPropertyAccess16.Owner = this.DGVMWStDetails;
            @__OfficeKit_Business_TypeDescription_AccessObjects_GUIPropertyAccess16.Property = "DataSource";
            @__OfficeKit_Business_TypeDescription_AccessObjects_GUIEventAccess18.ParentPropertyAccess = @__OfficeKit_Business_TypeDescription_AccessObjects_GUIPropertyAccess16;
            @__OfficeKit_Business_TypeDescription_AccessObjects_GUIEventAccess19.EventCategory = global::IxvoTia.OfficeKit.Business.TypeDescription.AccessObjects.EventAccessCategory.Properties;
            @__OfficeKit_Business_TypeDescription_AccessObjects_GUIEventAccess19.Name = "DateLfdNrErzeugung.Date.ValueChanged";
            @__OfficeKit_Business_TypeDescription_AccessObjects_GUIEventAccess19.Owner = this.DateLfdNrErzeugung;
            @__OfficeKit_Business_TypeDescription_AccessObjects_GUIPropertyAccess17.Name = "DateLfdNrErzeugung.Date";
            @__OfficeKit_Business_TypeDescription_AccessObjects_GUIPropertyAccess17.Owner = this.DateLfdNrErzeugung;
            @__OfficeKit_Business_TypeDescription_AccessObjects_GUIPropertyAccess17.Property = "Date";
            @__OfficeKit_Business_TypeDescription_AccessObjects_GUIEventAccess19.ParentPropertyAccess = @__OfficeKit_Business_TypeDescription_AccessObjects_GUIPropertyAccess17;
            @__OfficeKit_Business_TypeDescription_AccessObjects_ControlText_GUIEA8.EventCategory = global::IxvoTia.OfficeKit.Business.TypeDescription.AccessObjects.EventAccessCategory.Properties;
            @__OfficeKit_Business_TypeDescription_AccessObjects_ControlText_GUIEA8.Name = "DateLfdNrErzeugung.Text.ValueChanged";
            @__OfficeKit_Business_TypeDescription_AccessObjects_ControlText_GUIEA8.Owner = this.DateLfdNrErzeugung;
            @__OfficeKit_Business_TypeDescription_AccessObjects_ControlText_GUIPA8.Name = "DateLfdNrErzeugung.Text";
            @__OfficeKit_Business_TypeDescription_AccessObjects_ControlText_GUIPA8.Owner = this.DateLfdNrErzeugung;
            @__OfficeKit_Business_TypeDescription_AccessObjects_ControlText_GUIEA8.ParentPropertyAccess = @__OfficeKit_Business_TypeDescription_AccessObjects_ControlText_GUIPA8;
            this.lateBinder1.BindingEvents.AddRange(new global::IxvoTia.OfficeKit.Business.TypeDescription.AccessObjects.IEventAccess[] {
                        @__OfficeKit_Business_TypeDescription_AccessObjects_GUIEventAccess1,
                        @__OfficeKit_Business_TypeDescription_AccessObjects_GUIEventAccess2,
                        @__OfficeKit_Business_TypeDescription_AccessObjects_GUIEventAccess3,
                        @__OfficeKit_Business_TypeDescription_AccessObjects_GUIEventAccess4,
                        @__OfficeKit_Business_TypeDescription_AccessObjects_GUIEventAccess5,
                        @__OfficeKit_Business_TypeDescription_AccessObjects_GUIEventAccess6,
                        @__OfficeKit_Business_TypeDescription_AccessObjects_GUIEventAccess7,
                        @__OfficeKit_Business_TypeDescription_AccessObjects_GUIEventAccess8,
                        @__OfficeKit_Business_TypeDescription_AccessObjects_GUIEventAccess9,
                        @__OfficeKit_Business_TypeDescription_AccessObjects_GUIEventAccess10,
                        @__OfficeKit_Business_TypeDescription_AccessObjects_GUIEventAccess11,
                        @__OfficeKit_Business_TypeDescription_AccessObjects_ControlText_GUIEA1,
                        @__OfficeKit_Business_TypeDescription_AccessObjects_ControlText_GUIEA2,
                        @__OfficeKit_Business_TypeDescription_AccessObjects_ControlText_GUIEA3,
                        @__OfficeKit_Business_TypeDescription_AccessObjects_ControlText_GUIEA4,
                        @__OfficeKit_Business_TypeDescription_AccessObjects_ControlText_GUIEA5,
                        @__OfficeKit_Business_TypeDescription_AccessObjects_ControlText_GUIEA6,
                        @__OfficeKit_Business_TypeDescription_AccessObjects_GUIEventAccess12,
                        @__OfficeKit_Business_TypeDescription_AccessObjects_GUIEventAccess13,
                        @__OfficeKit_Business_TypeDescription_AccessObjects_GUIEventAccess14,
                        @__OfficeKit_Business_TypeDescription_AccessObjects_GUIEventAccess15,
                        @__OfficeKit_Business_TypeDescription_AccessObjects_GUIEventAccess16,
                        @__OfficeKit_Business_TypeDescription_AccessObjects_ControlText_GUIEA7,
                        @__OfficeKit_Business_TypeDescription_AccessObjects_GUIEventAccess17,
                        @__OfficeKit_Business_TypeDescription_AccessObjects_GUIEventAccess18,
                        @__OfficeKit_Business_TypeDescription_AccessObjects_GUIEventAccess19,
                        @__OfficeKit_Business_TypeDescription_AccessObjects_ControlText_GUIEA8});
            @__OfficeKit_Business_TypeDescription_AccessObjects_GUIPropertyAccess18.Name = "Zusaetze.DataSource";
            @__OfficeKit_Business_TypeDescription_AccessObjects_GUIPropertyAccess18.Owner = this.Zusaetze;
            @__OfficeKit_Business_TypeDescription_AccessObjects_GUIPropertyAccess18.Property = "DataSource";
            @__OfficeKit_Business_TypeDescription_AccessObjects_GUIPropertyAccess19.Name = "Zusaetze.DisplayMember";
            @__OfficeKit_Business_TypeDescription_AccessObjects_GUIPropertyAccess19.Owner = this.Zusaetze;
            @__OfficeKit_Business_TypeDescription_AccessObjects_GUIPropertyAccess19.Property = "DisplayMember";
            @__OfficeKit_Business_TypeDescription_AccessObjects_GUIPropertyAccess20.Name = "Zusaetze.ResultDataSource";
            @__OfficeKit_Business_TypeDescription_AccessObjects_GUIPropertyAccess20.Owner = this.Zusaetze;
            @__OfficeKit_Business_TypeDescription_AccessObjects_GUIPropertyAccess20.Property = "ResultDataSource";
            @__OfficeKit_Business_TypeDescription_AccessObjects_GUIPropertyAccess21.Name = "Zusaetze.Filter";
            @__OfficeKit_Business_TypeDescription_AccessObjects_GUIPropertyAccess21.Owner = this.Zusaetze;
            @__OfficeKit_Business_TypeDescription_AccessObjects_GUIPropertyAccess21.Property = "Filter";
            @__OfficeKit_Business_TypeDescription_AccessObjects_GUIPropertyAccess22.Name = "Zusaetze.CommonMember";
            @__OfficeKit_Business_TypeDescription_AccessObjects_GUIPropertyAccess22.Owner = this.Zusaetze;
            @__OfficeKit_Business_TypeDescription_AccessObjects_GUIPropertyAccess22.Property = "CommonMember";
            this.lateBinder1.BindingProperties.AddRange(new global::IxvoTia.OfficeKit.Business.TypeDescription.AccessObjects.IPropertyAccess[] {
                        @__OfficeKit_Business_TypeDescription_AccessObjects_GUIPropertyAccess1,
                        @__OfficeKit_Business_TypeDescription_AccessObjects_GUIPropertyAccess15,
                        @__OfficeKit_Business_TypeDescription_AccessObjects_ControlText_GUIPA1,
                        @__OfficeKit_Business_TypeDescription_AccessObjects_GUIPropertyAccess2,
                        @__OfficeKit_Business_TypeDescription_AccessObjects_GUIPropertyAccess3,
                        @__OfficeKit_Business_TypeDescription_AccessObjects_GUIPropertyAccess4,
                        @__OfficeKit_Business_TypeDescription_AccessObjects_GUIPropertyAccess5,
                        @__OfficeKit_Business_TypeDescription_AccessObjects_GUIPropertyAccess6,
                        @__OfficeKit_Business_TypeDescription_AccessObjects_ControlText_GUIPA2,
                        @__OfficeKit_Business_TypeDescription_AccessObjects_GUIPropertyAccess7,
                        @__OfficeKit_Business_TypeDescription_AccessObjects_ControlText_GUIPA3,
                        @__OfficeKit_Business_TypeDescription_AccessObjects_GUIPropertyAccess8,
                        @__OfficeKit_Business_TypeDescription_AccessObjects_GUIPropertyAccess9,
                        @__OfficeKit_Business_TypeDescription_AccessObjects_ControlText_GUIPA4,
                        @__OfficeKit_Business_TypeDescription_AccessObjects_ControlText_GUIPA5,
                        @__OfficeKit_Business_TypeDescription_AccessObjects_ControlText_GUIPA6,
                        @__OfficeKit_Business_TypeDescription_AccessObjects_GUIPropertyAccess10,
                        @__OfficeKit_Business_TypeDescription_AccessObjects_GUIPropertyAccess11,
                        @__OfficeKit_Business_TypeDescription_AccessObjects_GUIPropertyAccess12,
                        @__OfficeKit_Business_TypeDescription_AccessObjects_GUIPropertyAccess13,
                        @__OfficeKit_Business_TypeDescription_AccessObjects_GUIPropertyAccess14,
                        @__OfficeKit_Business_TypeDescription_AccessObjects_ControlText_GUIPA7,
                        @__OfficeKit_Business_TypeDescription_AccessObjects_GUIPropertyAccess18,
                        @__OfficeKit_Business_TypeDescription_AccessObjects_GUIPropertyAccess19,
                        @__OfficeKit_Business_TypeDescription_AccessObjects_GUIPropertyAccess20,
                        @__OfficeKit_Business_TypeDescription_AccessObjects_GUIPropertyAccess21,
                        @__OfficeKit_Business_TypeDescription_AccessObjects_GUIPropertyAccess22,
                        @__OfficeKit_Business_TypeDescription_AccessObjects_GUIPropertyAccess16,
                        @__OfficeKit_Business_TypeDescription_AccessObjects_GUIPropertyAccess17,
                        @__OfficeKit_Business_TypeDescription_AccessObjects_ControlText_GUIPA8});
            this.lateBinder1.ConfigDialogLocation = new global::System.Drawing.Point(0, 0);
            this.lateBinder1.ConfigDialogSize = new global::System.Drawing.Size(697, 395);
            this.lateBinder1.EditOnSelect = false;
            // 
            // Lookup_RechGegenstand
            // 
            this.Lookup_RechGegenstand.Owner = this;
            this.Lookup_RechGegenstand.SearchDataSetConfig_Full = this.Lookup_RechGegenstand_Definition;
            this.Lookup_RechGegenstand.Settings.SearchType = global::IxvoTia.OfficeKit.Shared.DataBaseSearch.SearchSettings.Behavior.SearchResultOnly;
            this.Lookup_RechGegenstand.Trigger.Add(this.searchTrigger_RechGegenstandLookUp);
            // 
            // Lookup_RechGegenstand_Definition
            // 
            this.Lookup_RechGegenstand_Definition.DataSetKey = "RechGegenstand";
            this.Lookup_RechGegenstand_Definition.DisplayName = null;
            this.Lookup_RechGegenstand_Definition.Sorting = new string[] {
                        "TVorgangEingangGegenstand_LookUp.Bezeichnung, A"};
            // 
            // searchTrigger_RechGegenstandLookUp
            // 
            this.searchTrigger_RechGegenstandLookUp.DropDownControl = this.Rechnungsgegenstand;
            this.searchTrigger_RechGegenstandLookUp.DropDownKryptonTextBox = this.Rechnungsgegenstand;
            this.searchTrigger_RechGegenstandLookUp.SearchColumn = "Bezeichnung";
            this.searchTrigger_RechGegenstandLookUp.TriggerCommand = this.CmdLookup_RechGegenstand;
            // 
            // CmdLookup_RechGegenstand
            // 
            this.CmdLookup_RechGegenstand.ActiveForAutomaticMenuGeneration = true;
            this.CmdLookup_RechGegenstand.ExtraText = "";
            this.CmdLookup_RechGegenstand.ImageLarge = null;
            this.CmdLookup_RechGegenstand.ImageSmall = null;
            this.CmdLookup_RechGegenstand.ShortcutKeyDisplayString = "";
            this.CmdLookup_RechGegenstand.ShortcutKeys = global::System.Windows.Forms.Keys.None;
            this.CmdLookup_RechGegenstand.Text = "okCommand1";
            this.CmdLookup_RechGegenstand.TextLine1 = "";
            this.CmdLookup_RechGegenstand.TextLine2 = "";
            // 
            // DataBaseSearch_BezugAuf
            // 
            this.DataBaseSearch_BezugAuf.Owner = this;
            this.DataBaseSearch_BezugAuf.SearchDataSetConfig_Full = this.SearchDataSetDefinition_BezugAuf;
            this.DataBaseSearch_BezugAuf.Settings.CombiSearchColumns = new string[] {
                        ""};
            this.DataBaseSearch_BezugAuf.Settings.ExtraViewSettings.ColumnName = "Text";
            this.DataBaseSearch_BezugAuf.Settings.HeaderText = "";
            this.DataBaseSearch_BezugAuf.Trigger.Add(this.searchTrigger_BezugAuf);
            // 
            // SearchDataSetDefinition_BezugAuf
            // 
            this.SearchDataSetDefinition_BezugAuf.DisplayName = null;
            this.ownedSearchDefinitionExtender1.SetIsConnected(this.SearchDataSetDefinition_BezugAuf, true);
            this.SearchDataSetDefinition_BezugAuf.Owner = this;
            this.SearchDataSetDefinition_BezugAuf.SearchSessionName = "BezugAuf";
            this.SearchDataSetDefinition_BezugAuf.Sorting = new string[] {
                        "TVorgang.Datum,D"};
            // 
            // searchTrigger_BezugAuf
            // 
            this.searchTrigger_BezugAuf.ClickTrigger = this.AufVorgangBeziehen;
            this.searchTrigger_BezugAuf.DropDownControl = this.AufVorgangBeziehen;
            this.searchTrigger_BezugAuf.SearchColumn = "Bestellnummer";
            // 
            // ownedSearchDefinitionExtender1
            // 
            this.ownedSearchDefinitionExtender1.Owner = this;
            // 
            // HGrpZusaetze
            // 
            this.HGrpZusaetze.Anchor = ((global::System.Windows.Forms.AnchorStyles)((global::System.Windows.Forms.AnchorStyles.Bottom | global::System.Windows.Forms.AnchorStyles.Right)));
            this.HGrpZusaetze.HeaderVisibleSecondary = false;
            this.HGrpZusaetze.Location = new global::System.Drawing.Point(516, 448);
            this.HGrpZusaetze.Name = "HGrpZusaetze";
            // 
            // HGrpZusaetze.Panel
            // 
            this.HGrpZusaetze.Panel.Controls.Add(this.Zusaetze);
            this.HGrpZusaetze.Size = new global::System.Drawing.Size(365, 184);
            this.HGrpZusaetze.TabIndex = 4;
            this.HGrpZusaetze.ValuesPrimary.Heading = "Zusätze";
            this.HGrpZusaetze.ValuesPrimary.Image = null;
            // 
            // DataBaseSearch_MWSt
            // 
            this.DataBaseSearch_MWSt.NewPluginID = "KIT.Settings.Artikel_MWSt";
            this.DataBaseSearch_MWSt.Owner = this;
            this.DataBaseSearch_MWSt.SearchDataSetConfig_Full = this.Lookup_MWSt_Definition;
            this.DataBaseSearch_MWSt.Settings.DropDown_NewButtonText = "Neue MWSt...";
            this.DataBaseSearch_MWSt.Settings.SearchType = global::IxvoTia.OfficeKit.Shared.DataBaseSearch.SearchSettings.Behavior.Full;
            this.DataBaseSearch_MWSt.Trigger.Add(this.searchTrigger_MWSt_Lookup);
            // 
            // Lookup_MWSt_Definition
            // 
            this.Lookup_MWSt_Definition.DataSetKey = "MWSt";
            this.Lookup_MWSt_Definition.DisplayName = null;
            this.Lookup_MWSt_Definition.Sorting = new string[] {
                        "TArtikelMWSt_FixedChoice.Wert, A"};
            // 
            // searchTrigger_MWSt_Lookup
            // 
            this.searchTrigger_MWSt_Lookup.ColumnOwner = this.DGVMWStDetails;
            this.searchTrigger_MWSt_Lookup.DropDown_MaxWidth = 200;
            this.searchTrigger_MWSt_Lookup.SearchColumn = "Wert";
            this.searchTrigger_MWSt_Lookup.TriggerColumnName = "MWSt";
            this.searchTrigger_MWSt_Lookup.SearchResultDataAvailable += new global::IxvoTia.Wo5.GUITools.OKDataBaseSearch.SearchTrigger.SearchResultDataAvailableEventHandler(this.searchTrigger_MWSt_Lookup_SearchResultDataAvailable);
            this.searchTrigger_MWSt_Lookup.BeforeSearchCall += new global::System.ComponentModel.CancelEventHandler(this.searchTrigger_MWSt_Lookup_BeforeSearchCall);
            // 
            // VorgangEingang
            // 
            this.AutoScaleMode = global::System.Windows.Forms.AutoScaleMode.Inherit;
            this.ClientSize = new global::System.Drawing.Size(1008, 730);
            this.MaskViewMode = global::IxvoTia.OfficeKit.GUIBase.BaseForms.Wo5MaskOnlyInputWindow.ViewMode.Panel;
            this.Name = "VorgangEingang";
            this.OptimizedResolution = new global::System.Drawing.Size(1360, 1030);
            this.Text = "WinOffice pro 5.3  -  Mandant: ";
            ((global::System.ComponentModel.ISupportInitialize)(this.OkNavigatorContent)).EndInit();
            this.OkNavigatorContent.ResumeLayout(false);
            ((global::System.ComponentModel.ISupportInitialize)(this.OkPanelContent)).EndInit();
            this.OkPanelContent.ResumeLayout(false);
            ((global::System.ComponentModel.ISupportInitialize)(this.OkHeaderGroupMain.Panel)).EndInit();
            this.OkHeaderGroupMain.Panel.ResumeLayout(false);
            this.OkHeaderGroupMain.Panel.PerformLayout();
            ((global::System.ComponentModel.ISupportInitialize)(this.OkHeaderGroupMain)).EndInit();
            this.OkHeaderGroupMain.ResumeLayout(false);
            ((global::System.ComponentModel.ISupportInitialize)(this.OkPanelButtonBar)).EndInit();
            this.OkPanelButtonBar.ResumeLayout(false);
            ((global::System.ComponentModel.ISupportInitialize)(this.Lieferant)).EndInit();
            ((global::System.ComponentModel.ISupportInitialize)(this.DGVMWStDetails)).EndInit();
            ((global::System.ComponentModel.ISupportInitialize)(this.HGrpLieferant.Panel)).EndInit();
            this.HGrpLieferant.Panel.ResumeLayout(false);
            ((global::System.ComponentModel.ISupportInitialize)(this.HGrpLieferant)).EndInit();
            this.HGrpLieferant.ResumeLayout(false);
            ((global::System.ComponentModel.ISupportInitialize)(this.HGrpEingangsRechnung.Panel)).EndInit();
            this.HGrpEingangsRechnung.Panel.ResumeLayout(false);
            this.HGrpEingangsRechnung.Panel.PerformLayout();
            ((global::System.ComponentModel.ISupportInitialize)(this.HGrpEingangsRechnung)).EndInit();
            this.HGrpEingangsRechnung.ResumeLayout(false);
            ((global::System.ComponentModel.ISupportInitialize)(this.GroupMWStDetails.Panel)).EndInit();
            this.GroupMWStDetails.Panel.ResumeLayout(false);
            ((global::System.ComponentModel.ISupportInitialize)(this.GroupMWStDetails)).EndInit();
            this.GroupMWStDetails.ResumeLayout(false);
            ((global::System.ComponentModel.ISupportInitialize)(this.HGrpBemerkungen.Panel)).EndInit();
            this.HGrpBemerkungen.Panel.ResumeLayout(false);
            this.HGrpBemerkungen.Panel.PerformLayout();
            ((global::System.ComponentModel.ISupportInitialize)(this.HGrpBemerkungen)).EndInit();
            this.HGrpBemerkungen.ResumeLayout(false);
            ((global::System.ComponentModel.ISupportInitialize)(this.HGrpZahlung.Panel)).EndInit();
            this.HGrpZahlung.Panel.ResumeLayout(false);
            this.HGrpZahlung.Panel.PerformLayout();
            ((global::System.ComponentModel.ISupportInitialize)(this.HGrpZahlung)).EndInit();
            this.HGrpZahlung.ResumeLayout(false);
            ((global::System.ComponentModel.ISupportInitialize)(this.Lookup_RechGegenstand)).EndInit();
            ((global::System.ComponentModel.ISupportInitialize)(this.DataBaseSearch_BezugAuf)).EndInit();
            ((global::System.ComponentModel.ISupportInitialize)(this.HGrpZusaetze.Panel)).EndInit();
            this.HGrpZusaetze.Panel.ResumeLayout(false);
            ((global::System.ComponentModel.ISupportInitialize)(this.HGrpZusaetze)).EndInit();
            this.HGrpZusaetze.ResumeLayout(false);
            ((global::System.ComponentModel.ISupportInitialize)(this.DataBaseSearch_MWSt)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
