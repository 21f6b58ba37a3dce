using System;
using System.Collections.Generic;
using System.Windows.Forms;

using IxvoTia.OfficeKit.Business;
using IxvoTia.OfficeKit.Business.TypeDescription;
using IxvoTia.OfficeKit.Business.TypeDescription.AccessObjects;

using IxvoTia.OfficeKit.Plugin;
using IxvoTia.OfficeKit.Printing;
using static IxvoTia.OfficeKit.UserAccessRights;
using IxvoTia.OfficeKit.GUIBase.BaseForms;
using IxvoTia.Wo5.Constants;
using IxvoTia.Wo5.GUITools;

namespace IxvoTia.Wo5.Korrespondenz
{
    // One class serves letters, short letters, faxes and e-mails. Each plugin ID is an action and
    // a document type joined by "+", and the type after the "+" must match the type name in the
    // next argument. Print, PDF, Excel and e-mail entries all resolve to IPrintRemoter. "Neu"
    // entries need Right.Create and preference entries need Right.Configure.
    public sealed partial class KorrespondenzDiskret : Wo5MaskOnlyInputWindow
    {
		// The late binder finds members by the names in these strings, such as "Kunde.PersonID",
		// so renaming a control or property needs the matching string changed too. The Kunde
		// address fields use Provider rather than Owner. Bemerkung and SuchNotiz changes share the
		// Bewertung handler. The "Top" search uses the same "KorrespondenzFull" session but
		// returns only 5 rows, newest TouchDate first, with KorrespondenzID breaking ties. Every
		// BeginInit or SuspendLayout here needs its matching EndInit or ResumeLayout below.
		private void InitializeComponent()
		{
            components = new System.ComponentModel.Container();
            GUIEventAccess eventLoad = new GUIEventAccess();
            GUIEventAccess eventKundePersonIDChanged = new GUIEventAccess();
            GUIPropertyAccess propKundePersonID = new GUIPropertyAccess();
            GUIEventAccess eventDatumDateChanged = new GUIEventAccess();
            GUIPropertyAccess propDatumDate = new GUIPropertyAccess();
            GUIEventAccess eventPNrValueChanged = new GUIEventAccess();
            GUIPropertyAccess propPNrValue = new GUIPropertyAccess();
            GUIEventAccess eventAnlageValueChanged = new GUIEventAccess();
            GUIPropertyAccess propAnlageValue = new GUIPropertyAccess();
            GUIEventAccess eventBitteValueChanged = new GUIEventAccess();
            GUIPropertyAccess propBitteValue = new GUIPropertyAccess();
            GUIEventAccess eventZusatzDataSourceChanged = new GUIEventAccess();
            GUIPropertyAccess propZusatzDataSource = new GUIPropertyAccess();
            GUIEventAccess eventEditorRtfExtChanged = new GUIEventAccess();
            GUIPropertyAccess propEditorRtfExt = new GUIPropertyAccess();
            GUIEventAccess eventZusatzFilterChanged = new GUIEventAccess();
            GUIPropertyAccess propZusatzFilter = new GUIPropertyAccess();
            GUIEventAccess eventZusaetzeFilterChanged = new GUIEventAccess();
            GUIPropertyAccess propZusaetzeFilter = new GUIPropertyAccess();
            GUIEventAccess eventZusaetzeDataSourceChanged = new GUIEventAccess();
            GUIPropertyAccess propZusaetzeDataSource = new GUIPropertyAccess();
            GUIEventAccess eventFaxValueChanged = new GUIEventAccess();
            GUIPropertyAccess propFaxValue = new GUIPropertyAccess();
            GUIEventAccess eventEmailValueChanged = new GUIEventAccess();
            GUIPropertyAccess propEmailValue = new GUIPropertyAccess();
            ControlText_GUIEA eventBetreffTextChanged = new ControlText_GUIEA();
            ControlText_GUIPA propBetreffText = new ControlText_GUIPA();
            ControlText_GUIEA eventAnredeTextChanged = new ControlText_GUIEA();
            ControlText_GUIPA propAnredeText = new ControlText_GUIPA();
            ControlText_GUIEA eventDatumTextChanged = new ControlText_GUIEA();
            ControlText_GUIPA propDatumText = new ControlText_GUIPA();
            ControlText_GUIEA eventEditorTextChanged = new ControlText_GUIEA();
            ControlText_GUIPA propEditorText = new ControlText_GUIPA();
            ControlText_GUIEA eventAnlageTextChanged = new ControlText_GUIEA();
            ControlText_GUIPA propAnlageText = new ControlText_GUIPA();
            ControlText_GUIEA eventBitteTextChanged = new ControlText_GUIEA();
            ControlText_GUIPA propBitteText = new ControlText_GUIPA();
            ControlText_GUIEA eventKundeAnredeChanged = new ControlText_GUIEA();
            ControlText_GUIPA propKundeAnrede = new ControlText_GUIPA();
            ControlText_GUIEA eventKundeKundennummerChanged = new ControlText_GUIEA();
            ControlText_GUIPA propKundeKundennummer = new ControlText_GUIPA();
            ControlText_GUIEA eventKundeUStIdChanged = new ControlText_GUIEA();
            ControlText_GUIPA propKundeUStId = new ControlText_GUIPA();
            ControlText_GUIEA eventKundeTitelChanged = new ControlText_GUIEA();
            ControlText_GUIPA propKundeTitel = new ControlText_GUIPA();
            ControlText_GUIEA eventKundeVornameChanged = new ControlText_GUIEA();
            ControlText_GUIPA propKundeVorname = new ControlText_GUIPA();
            ControlText_GUIEA eventKundeNachnameChanged = new ControlText_GUIEA();
            ControlText_GUIPA propKundeNachname = new ControlText_GUIPA();
            ControlText_GUIEA eventKundeFirmaChanged = new ControlText_GUIEA();
            ControlText_GUIPA propKundeFirma = new ControlText_GUIPA();
            ControlText_GUIEA eventKundeZusatz1Changed = new ControlText_GUIEA();
            ControlText_GUIPA propKundeZusatz1 = new ControlText_GUIPA();
            ControlText_GUIEA eventKundeZusatz2Changed = new ControlText_GUIEA();
            ControlText_GUIPA propKundeZusatz2 = new ControlText_GUIPA();
            ControlText_GUIEA eventKundeStrasseChanged = new ControlText_GUIEA();
            ControlText_GUIPA propKundeStrasse = new ControlText_GUIPA();
            ControlText_GUIEA eventKundeLandChanged = new ControlText_GUIEA();
            ControlText_GUIPA propKundeLand = new ControlText_GUIPA();
            ControlText_GUIEA eventKundePLZChanged = new ControlText_GUIEA();
            ControlText_GUIPA propKundePLZ = new ControlText_GUIPA();
            ControlText_GUIEA eventKundeOrtChanged = new ControlText_GUIEA();
            ControlText_GUIPA propKundeOrt = new ControlText_GUIPA();
            ControlText_GUIEA eventKundeEMailChanged = new ControlText_GUIEA();
            ControlText_GUIPA propKundeEMail = new ControlText_GUIPA();
            ControlText_GUIEA eventKundeFaxChanged = new ControlText_GUIEA();
            ControlText_GUIPA propKundeFax = new ControlText_GUIPA();
            GUIEventAccess eventKundeBemerkungChanged = new GUIEventAccess();
            GUIPropertyAccess propKundeBemerkung = new GUIPropertyAccess();
            GUIEventAccess eventKundeSuchNotizChanged = new GUIEventAccess();
            GUIPropertyAccess propKundeSuchNotiz = new GUIPropertyAccess();
            GUIEventAccess eventKundeBewertungChanged = new GUIEventAccess();
            GUIPropertyAccess propKundeBewertung = new GUIPropertyAccess();
            GUIEventAccess eventDatumVersandDateChanged = new GUIEventAccess();
            GUIPropertyAccess propDatumVersandDate = new GUIPropertyAccess();
            GUIEventAccess eventDatumVersandValueChanged = new GUIEventAccess();
            GUIPropertyAccess propDatumVersandValue = new GUIPropertyAccess();
            GUIEventAccess eventKundeAnredeInKorrespondenzChanged = new GUIEventAccess();
            GUIPropertyAccess propKundeAnredeInKorrespondenz = new GUIPropertyAccess();
            GUIPropertyAccess propPNr = new GUIPropertyAccess();
            GUIPropertyAccess propPNrColumnName = new GUIPropertyAccess();
            GUIPropertyAccess propPNrNullValue = new GUIPropertyAccess();
            GUIPropertyAccess propAnlageColumnName = new GUIPropertyAccess();
            GUIPropertyAccess propAnlageNullValue = new GUIPropertyAccess();
            GUIPropertyAccess propBitteColumnName = new GUIPropertyAccess();
            GUIPropertyAccess propBitteNullValue = new GUIPropertyAccess();
            GUIPropertyAccess propFaxColumnName = new GUIPropertyAccess();
            GUIPropertyAccess propFaxNullValue = new GUIPropertyAccess();
            GUIPropertyAccess propEmailColumnName = new GUIPropertyAccess();
            GUIPropertyAccess propEmailNullValue = new GUIPropertyAccess();
            ControlText_GUIPA propKundeText = new ControlText_GUIPA();
            GUIPropertyAccess propAttachmentSource = new GUIPropertyAccess();
            GUIPropertyAccess propDatumVersandColumnName = new GUIPropertyAccess();
            GUIPropertyAccess propDatumVersandNullValue = new GUIPropertyAccess();
            Kunde = new OKMaskSearch();
            Datum = new OKDateBox();
            DB_PNr = new IxvoTia.OfficeKit.Business.OKDetailBusinessObjectToControlBinder.DetailBinding();
            KorrespondenzZusatzToControl = new IxvoTia.OfficeKit.Business.OKDetailBusinessObjectToControlBinder();
            DB_Anlage = new IxvoTia.OfficeKit.Business.OKDetailBusinessObjectToControlBinder.DetailBinding();
            DB_Bitte = new IxvoTia.OfficeKit.Business.OKDetailBusinessObjectToControlBinder.DetailBinding();
            Editor = new OKRichTextEditorLight();
            KorrespondenzZusaetzeToControlBinder = new IxvoTia.OfficeKit.Business.OKDetailBusinessObjectToControlBinder();
            DB_Fax = new IxvoTia.OfficeKit.Business.OKDetailBusinessObjectToControlBinder.DetailBinding();
            DB_Email = new IxvoTia.OfficeKit.Business.OKDetailBusinessObjectToControlBinder.DetailBinding();
            DB_DatumVersand = new IxvoTia.OfficeKit.Business.OKDetailBusinessObjectToControlBinder.DetailBinding();
            Betreff = new OKTextboxLight();
            Anrede = new OKTextbox();
            CreateAnrede = new IxvoTia.OfficeKit.Krypton.Toolkit.ButtonSpecAny();
            Anlage = new OKTextboxLight();
            Bitte = new OKTextboxLight();
            DatumVersand = new OKDateBox();
            Original = new OKCheckBox();
            SplitContainer = new OKSplitContainer();
            HGrpSchriftverkehrSuchen = new OKHeaderGroupForMask();
            dummy = new OKTextbox();
            AlleBriefeSuchen = new OKButton();
            LetzterInhalt = new OKButton();
            AnEmpfaenger = new OKButton();
            LetzterAnEmpfaenger = new OKButton();
            StandardbriefSuchen = new OKButton();
            HGrpKunde = new OKHeaderGroupForMask();
            BtnSpcClearPerson = new IxvoTia.OfficeKit.Krypton.Toolkit.ButtonSpecHeaderGroup();
            CmdClearPerson = new OKCommand();
            BtnSpcBewertung = new IxvoTia.OfficeKit.Krypton.Toolkit.ButtonSpecHeaderGroup();
            HGrpDokument = new OKHeaderGroupForMask();
            BtnSignaturSplit = new OKSplitButton();
            SplitContainerEditor = new OKSplitContainer();
            MitDerBitteUmLbl = new System.Windows.Forms.Label();
            AlsAnlageLbl = new System.Windows.Forms.Label();
            MitBitteExtra = new OKCheckBox();
            Anruf = new OKCheckBox();
            Erledigung = new OKCheckBox();
            Stellungnahme = new OKCheckBox();
            Kenntnisnahme = new OKCheckBox();
            Zusendung = new OKCheckBox();
            Ruecksprache = new OKCheckBox();
            AnlageExtra = new OKCheckBox();
            CD = new OKCheckBox();
            Kopie = new OKCheckBox();
            Muster = new OKCheckBox();
            Prospekt = new OKCheckBox();
            Zeichnung = new OKCheckBox();
            DivMitDerBitteUm = new OKBorderEdge();
            DivAlsAnlage = new OKBorderEdge();
            BtnAnhangHinzufügen = new OKButton();
            AnhaengeGrp = new OKGroup();
            Anhaenge = new System.Windows.Forms.FlowLayoutPanel();
            AttachmentButtonTemplate = new OKSplitButton();
            AttachmentItemSaveAs = new IxvoTia.OfficeKit.Krypton.Toolkit.KryptonContextMenuItem();
            AttachmentItemDelete = new IxvoTia.OfficeKit.Krypton.Toolkit.KryptonContextMenuItem();
            AttachmentItemOpen = new IxvoTia.OfficeKit.Krypton.Toolkit.KryptonContextMenuItem();
            AnhangLbl = new System.Windows.Forms.Label();
            DateLbl = new System.Windows.Forms.Label();
            AnredeLbl = new System.Windows.Forms.Label();
            BetreffLbl = new System.Windows.Forms.Label();
            lateBinder1 = new IxvoTia.OfficeKit.Business.LateBinder();
            DataBaseSearch_Korrespondenz = new OKDataBaseSearch();
            SearchDataSetDefinition_KorrespondenzFull = new OKSearchDataSetDefinition_PluginOwned();
            searchTrigger_LetzterAnEmpfaenger = new OKDataBaseSearch.SearchTrigger_Click();
            SearchDataSetDefinition_KorrespondenzTop = new OKSearchDataSetDefinition_PluginOwned();
            searchTrigger_AnEmpfaenger = new OKDataBaseSearch.SearchTrigger_Click();
            okSearchDataSetDefinition_KorrespondenzFast = new OKSearchDataSetDefinition_PluginOwned();
            searchTrigger_LetzterInhalt = new OKDataBaseSearch.SearchTrigger_Click();
            searchTrigger_AllCorrespondence = new OKDataBaseSearch.SearchTrigger_Click();
            DataBaseSearch_Templates = new OKDataBaseSearch();
            okSearchDataSetDefinition_Standardbrief = new OKSearchDataSetDefinition_PluginOwned();
            searchTrigger_Standardbrief = new OKDataBaseSearch.SearchTrigger_Click();
            ownedSearchDefinitionExtender1 = new IxvoTia.Wo5.GUIBase.Helpers.OwnedSearchDefinitionExtender(components);
            this.OkNavigatorContent.BeginInit();
            this.OkNavigatorContent.SuspendLayout();
            this.OkPanelContent.BeginInit();
            this.OkPanelContent.SuspendLayout();
            this.OkHeaderGroupMain.BeginInit();
            this.OkHeaderGroupMain.Panel.SuspendLayout();
            this.OkHeaderGroupMain.SuspendLayout();
            this.OkPanelButtonBar.BeginInit();
            this.OkPanelButtonBar.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.Kunde)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.SplitContainer)).BeginInit();
            this.SplitContainer.Panel1.SuspendLayout();
            this.SplitContainer.Panel2.SuspendLayout();
            this.SplitContainer.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.HGrpSchriftverkehrSuchen)).BeginInit();
            this.HGrpSchriftverkehrSuchen.Panel.SuspendLayout();
            this.HGrpSchriftverkehrSuchen.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.HGrpKunde)).BeginInit();
            this.HGrpKunde.Panel.SuspendLayout();
            this.HGrpKunde.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.HGrpDokument)).BeginInit();
            this.HGrpDokument.Panel.SuspendLayout();
            this.HGrpDokument.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.SplitContainerEditor)).BeginInit();
            this.SplitContainerEditor.Panel1.SuspendLayout();
            this.SplitContainerEditor.Panel2.SuspendLayout();
            this.SplitContainerEditor.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.AnhaengeGrp)).BeginInit();
            this.AnhaengeGrp.Panel.SuspendLayout();
            this.AnhaengeGrp.SuspendLayout();
            this.Anhaenge.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.DataBaseSearch_Korrespondenz)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.DataBaseSearch_Templates)).BeginInit();
            this.SuspendLayout();
            // 
            // OkNavigatorContent
            // 
            this.OkNavigatorContent.Bar.BarFirstItemInset = 5;
            this.OkNavigatorContent.Bar.TabBorderStyle = IxvoTia.OfficeKit.Krypton.Toolkit.TabBorderStyle.RoundedEqualMedium;
            this.OkNavigatorContent.Bar.TabStyle = IxvoTia.OfficeKit.Krypton.Toolkit.TabStyle.Dock;
            this.OkNavigatorContent.Button.ButtonDisplayLogic = IxvoTia.OfficeKit.Krypton.Navigator.ButtonDisplayLogic.None;
            this.OkNavigatorContent.Button.CloseButtonAction = IxvoTia.OfficeKit.Krypton.Navigator.CloseButtonAction.None;
            this.OkNavigatorContent.Button.CloseButtonDisplay = IxvoTia.OfficeKit.Krypton.Navigator.ButtonDisplay.Hide;
            this.OkNavigatorContent.Group.GroupBackStyle = IxvoTia.OfficeKit.Krypton.Toolkit.PaletteBackStyle.ButtonAlternate;
            this.OkNavigatorContent.Group.GroupBorderStyle = IxvoTia.OfficeKit.Krypton.Toolkit.PaletteBorderStyle.ButtonAlternate;
            this.OkNavigatorContent.Size = new System.Drawing.Size(903, 1116);
            this.OkNavigatorContent.StateCommon.HeaderGroup.Border.DrawBorders = IxvoTia.OfficeKit.Krypton.Toolkit.PaletteDrawBorders.Top;
            this.OkNavigatorContent.StateCommon.HeaderGroup.Border.Width = 1;
            this.OkNavigatorContent.StateCommon.Panel.Color1 = System.Drawing.Color.LightGray;
            // 
            // OkNavigatorControllerContent
            // 
            this.OkNavigatorControllerContent.Location = new System.Drawing.Point(0, 1123);
            this.OkNavigatorControllerContent.Size = new System.Drawing.Size(906, 1);
            // 
            // OkPanelContent
            // 
            this.OkPanelContent.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right));
            this.OkPanelContent.Controls.Add(this.SplitContainer);
            this.OkPanelContent.Location = new System.Drawing.Point(0, 0);
            this.OkPanelContent.Size = new System.Drawing.Size(895, 643);
            // 
            // Wo5StatusBarMain
            // 
            this.Wo5StatusBarMain.Location = new System.Drawing.Point(0, 706);
            this.Wo5StatusBarMain.Size = new System.Drawing.Size(1008, 24);
            // 
            // OkHeaderGroupMain
            // 
            this.OkHeaderGroupMain.Size = new System.Drawing.Size(1008, 682);
            this.OkHeaderGroupMain.StateCommon.Back.Color1 = System.Drawing.Color.FromArgb(237, 237, 237);
            this.OkHeaderGroupMain.StateCommon.Back.ColorStyle = IxvoTia.OfficeKit.Krypton.Toolkit.PaletteColorStyle.Solid;
            this.OkHeaderGroupMain.StateCommon.Border.DrawBorders = IxvoTia.OfficeKit.Krypton.Toolkit.PaletteDrawBorders.None;
            this.OkHeaderGroupMain.StateCommon.Border.Width = 1;
            this.OkHeaderGroupMain.StateCommon.HeaderPrimary.Border.DrawBorders = IxvoTia.OfficeKit.Krypton.Toolkit.PaletteDrawBorders.None;
            this.OkHeaderGroupMain.StateCommon.HeaderPrimary.Border.Width = 1;
            this.OkHeaderGroupMain.StateCommon.HeaderPrimary.Content.LongText.Color1 = System.Drawing.Color.WhiteSmoke;
            this.OkHeaderGroupMain.StateCommon.HeaderPrimary.Content.LongText.ColorStyle = IxvoTia.OfficeKit.Krypton.Toolkit.PaletteColorStyle.Solid;
            this.OkHeaderGroupMain.StateCommon.HeaderPrimary.Content.Padding = new System.Windows.Forms.Padding(-1, 7, -1, 5);
            this.OkHeaderGroupMain.StateCommon.HeaderPrimary.Content.ShortText.Color1 = System.Drawing.Color.White;
            this.OkHeaderGroupMain.StateCommon.HeaderPrimary.Content.ShortText.Font = new System.Drawing.Font("Microsoft Sans Serif", 15.75F);
            this.OkHeaderGroupMain.StateNormal.Border.DrawBorders = IxvoTia.OfficeKit.Krypton.Toolkit.PaletteDrawBorders.None;
            this.OkHeaderGroupMain.StateNormal.HeaderPrimary.Border.DrawBorders = IxvoTia.OfficeKit.Krypton.Toolkit.PaletteDrawBorders.None;
            this.OkHeaderGroupMain.ValuesPrimary.Description = "12.02.2008";
            this.OkHeaderGroupMain.ValuesPrimary.Heading = "... PluginTitle";
            this.OkHeaderGroupMain.ValuesPrimary.Image = null;
            this.OkHeaderGroupMain.ValuesSecondary.Heading = "";
            // 
            // OkBorderEdgeButtonBar
            // 
            this.OkBorderEdgeButtonBar.Location = new System.Drawing.Point(897, 0);
            this.OkBorderEdgeButtonBar.Size = new System.Drawing.Size(1, 643);
            this.OkBorderEdgeButtonBar.StateCommon.Color1 = System.Drawing.Color.Silver;
            // 
            // OkPanelButtonBar
            // 
            this.OkPanelButtonBar.Location = new System.Drawing.Point(898, 0);
            this.OkPanelButtonBar.Size = new System.Drawing.Size(110, 643);
            // 
            // OkButtonSortSplit
            // 
            this.OkButtonSortSplit.Values.ExtraText = "Sortieren";
            this.OkButtonSortSplit.Values.Text = "";
            // 
            // OkButtonSendSplit
            // 
            this.OkButtonSendSplit.Splitter = false;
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
            this.OkButtonPrintSplit.Splitter = false;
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
            // Kunde
            // 
            this.Kunde.AnredeInKorrespondenz = null;
            this.Kunde.Bemerkung = null;
            this.Kunde.Dock = System.Windows.Forms.DockStyle.Fill;
            this.Kunde.Location = new System.Drawing.Point(15, 15);
            this.Kunde.ManualInput = false;
            this.Kunde.Name = "Kunde";
            this.Kunde.OrientationMode = IxvoTia.Wo5.GUITools.OKMaskSearch.Orientation.horizontal;
            this.Kunde.PersonBewertung_FixedChoiceID = 0;
            this.Kunde.PersonID = 0;
            this.Kunde.PersonPreisGruppe_FixedChoiceID = 0;
            this.Kunde.SearchMode = IxvoTia.Wo5.GUITools.OKMaskSearch.Search.All;
            this.Kunde.ShowMode = IxvoTia.Wo5.GUITools.OKMaskSearch.Mode.search_editable_with_editbutton;
            this.Kunde.Size = new System.Drawing.Size(453, 100);
            this.Kunde.SuchNotiz = null;
            this.Kunde.TabIndex = 0;
            this.Kunde.UnsereNummerdort = null;
            this.Kunde.ViewMode = IxvoTia.Wo5.GUITools.OKMaskSearch.View.Info_Kommunikation;
            this.Kunde.ZahlungsverkehrKontoID = 0;
            this.Kunde.PersonBewertung_FixedChoiceIDChanged += new System.EventHandler(this.Kunde_PersonBewertung_FixedChoiceIDChanged);
            this.Kunde.BemerkungChanged += new System.EventHandler(this.Kunde_PersonBewertung_FixedChoiceIDChanged);
            this.Kunde.SuchNotizChanged += new System.EventHandler(this.Kunde_PersonBewertung_FixedChoiceIDChanged);
            // 
            // Datum
            // 
            this.Datum.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.Datum.Chars_Allowed = "";
            this.Datum.Date = null;
            this.Datum.Location = new System.Drawing.Point(724, 19);
            this.Datum.MarkTextOnEnter = true;
            this.Datum.Name = FieldName_Datum;
            this.Datum.ProvidedInfo = "";
            this.Datum.Size = new System.Drawing.Size(119, 20);
            this.Datum.TabIndex = 2;
            this.Datum.TabOnEnterKey = true;
            // 
            // DB_PNr
            // 
            this.DB_PNr.Owner = this.KorrespondenzZusatzToControl;
            // 
            // KorrespondenzZusatzToControl
            // 
            this.KorrespondenzZusatzToControl.ExposedBindingDetails.AddRange(new IxvoTia.OfficeKit.Business.OKDetailBusinessObjectToControlBinder.DetailBinding[] {
            this.DB_PNr,
            this.DB_Anlage,
            this.DB_Bitte});
            // 
            // DB_Anlage
            // 
            this.DB_Anlage.Owner = this.KorrespondenzZusatzToControl;
            // 
            // DB_Bitte
            // 
            this.DB_Bitte.Owner = this.KorrespondenzZusatzToControl;
            // 
            // Editor
            // 
            this.Editor.Dock = System.Windows.Forms.DockStyle.Fill;
            this.Editor.Location = new System.Drawing.Point(0, 0);
            this.Editor.Name = "Editor";
            this.Editor.Rtf = "{\\rtf1\\ansi\\ansicpg1252\\deff0\\deflang1031{\\fonttbl{\\f0\\fnil\\fcharset0 Microsoft Sans" +
                " Serif;}}\r\n\\viewkind4\\uc1\\pard\\f0\\fs17\\par\r\n}\r\n";
            this.Editor.RtfExt = "{\\rtf1\\ansi\\ansicpg1252\\deff0\\deflang1031{\\fonttbl{\\f0\\fnil\\fcharset0 Microsoft Sans" +
                " Serif;}}\r\n\\viewkind4\\uc1\\pard\\f0\\fs17\\par\r\n}\r\n";
            this.Editor.Size = new System.Drawing.Size(828, 186);
            this.Editor.TabIndex = 0;
            this.Editor.TabStop = false;
            // 
            // KorrespondenzZusaetzeToControlBinder
            // 
            this.KorrespondenzZusaetzeToControlBinder.ExposedBindingDetails.AddRange(new IxvoTia.OfficeKit.Business.OKDetailBusinessObjectToControlBinder.DetailBinding[] {
            this.DB_Fax,
            this.DB_Email,
            this.DB_DatumVersand});
            // 
            // DB_Fax
            // 
            this.DB_Fax.ColumnName = "Fax";
            this.DB_Fax.Owner = this.KorrespondenzZusaetzeToControlBinder;
            // 
            // DB_Email
            // 
            this.DB_Email.ColumnName = "Email";
            this.DB_Email.Owner = this.KorrespondenzZusaetzeToControlBinder;
            // 
            // DB_DatumVersand
            // 
            this.DB_DatumVersand.ColumnName = "DatumVersand";
            this.DB_DatumVersand.Owner = this.KorrespondenzZusaetzeToControlBinder;
            // 
            // Betreff
            // 
            this.Betreff.Chars_Allowed = "";
            this.Betreff.Location = new System.Drawing.Point(152, 18);
            this.Betreff.MarkTextOnEnter = true;
            this.Betreff.Name = "Betreff";
            this.Betreff.ProvidedInfo = "";
            this.Betreff.Size = new System.Drawing.Size(497, 20);
            this.Betreff.TabIndex = 0;
            this.Betreff.TabOnEnterKey = true;
            // 
            // Anrede
            // 
            this.Anrede.AllowButtonSpecToolTips = true;
            this.Anrede.ButtonSpecs.AddRange(new IxvoTia.OfficeKit.Krypton.Toolkit.ButtonSpecAny[] {
            this.CreateAnrede});
            this.Anrede.Chars_Allowed = "";
            this.Anrede.Location = new System.Drawing.Point(152, 44);
            this.Anrede.MarkTextOnEnter = true;
            this.Anrede.Name = "Anrede";
            this.Anrede.ProvidedInfo = "";
            this.Anrede.Size = new System.Drawing.Size(497, 20);
            this.Anrede.TabIndex = 1;
            this.Anrede.TabOnEnterKey = true;
            // 
            // CreateAnrede
            // 
            this.CreateAnrede.ToolTipBody = "Erzeugen Sie sich mit einem Klick\r\ndie Anrede.\r\n\r\nEs werden die Felder:\r\n- Anrede" +
                "\r\n- Titel\r\n- Nachname\r\nverwendet.";
            this.CreateAnrede.ToolTipImage = Properties.Resources.InfoVista_16;
            this.CreateAnrede.ToolTipStyle = IxvoTia.OfficeKit.Krypton.Toolkit.LabelStyle.SuperTip;
            this.CreateAnrede.ToolTipTitle = "Information";
            this.CreateAnrede.Type = IxvoTia.OfficeKit.Krypton.Toolkit.PaletteButtonSpecStyle.Arrow;
            this.CreateAnrede.UniqueName = "1CCCE6118C5440E91CCCE6118C5440E9";
            // 
            // Anlage
            // 
            this.Anlage.Chars_Allowed = "";
            this.Anlage.Location = new System.Drawing.Point(64, 108);
            this.Anlage.MarkTextOnEnter = true;
            this.Anlage.Name = "Anlage";
            this.Anlage.ProvidedInfo = "";
            this.Anlage.Size = new System.Drawing.Size(300, 20);
            this.Anlage.TabIndex = 10;
            this.Anlage.TabOnEnterKey = true;
            // 
            // Bitte
            // 
            this.Bitte.Chars_Allowed = "";
            this.Bitte.Location = new System.Drawing.Point(470, 106);
            this.Bitte.MarkTextOnEnter = true;
            this.Bitte.Name = "Bitte";
            this.Bitte.ProvidedInfo = "";
            this.Bitte.Size = new System.Drawing.Size(299, 20);
            this.Bitte.TabIndex = 18;
            this.Bitte.TabOnEnterKey = true;
            // 
            // DatumVersand
            // 
            this.DatumVersand.Chars_Allowed = "";
            this.DatumVersand.Date = null;
            this.DatumVersand.Location = new System.Drawing.Point(285, 45);
            this.DatumVersand.MarkTextOnEnter = true;
            this.DatumVersand.Name = "DatumVersand";
            this.DatumVersand.ProvidedInfo = "";
            this.DatumVersand.Size = new System.Drawing.Size(47, 20);
            this.DatumVersand.TabIndex = 2;
            this.DatumVersand.TabOnEnterKey = true;
            this.DatumVersand.TabStop = false;
            this.DatumVersand.Visible = false;
            // 
            // Original
            // 
            this.Original.Location = new System.Drawing.Point(46, 64);
            this.Original.Name = "Original";
            this.Original.Size = new System.Drawing.Size(67, 20);
            this.Original.TabIndex = 5;
            this.Original.Values.Text = "Original";
            // 
            // SplitContainer
            // 
            this.SplitContainer.Cursor = System.Windows.Forms.Cursors.Default;
            this.SplitContainer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.SplitContainer.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            this.SplitContainer.IsSplitterFixed = true;
            this.SplitContainer.Location = new System.Drawing.Point(0, 0);
            this.SplitContainer.Name = "SplitContainer";
            this.SplitContainer.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // SplitContainer.Panel1
            // 
            this.SplitContainer.Panel1.Controls.Add(this.HGrpSchriftverkehrSuchen);
            this.SplitContainer.Panel1.Controls.Add(this.HGrpKunde);
            this.SplitContainer.Panel1.Padding = new System.Windows.Forms.Padding(15);
            this.SplitContainer.Panel1.PanelBackStyle = IxvoTia.OfficeKit.Krypton.Toolkit.PaletteBackStyle.ButtonCustom1;
            // 
            // SplitContainer.Panel2
            // 
            this.SplitContainer.Panel2.Controls.Add(this.HGrpDokument);
            this.SplitContainer.Panel2.Padding = new System.Windows.Forms.Padding(15, 0, 15, 15);
            this.SplitContainer.Panel2.PanelBackStyle = IxvoTia.OfficeKit.Krypton.Toolkit.PaletteBackStyle.ButtonCustom1;
            this.SplitContainer.Size = new System.Drawing.Size(895, 643);
            this.SplitContainer.SplitterDistance = 212;
            this.SplitContainer.SplitterWidth = 0;
            this.SplitContainer.TabIndex = 0;
            // 
            // HGrpSchriftverkehrSuchen
            // 
            this.HGrpSchriftverkehrSuchen.HeaderVisibleSecondary = false;
            this.HGrpSchriftverkehrSuchen.Location = new System.Drawing.Point(516, 15);
            this.HGrpSchriftverkehrSuchen.Name = "HGrpSchriftverkehrSuchen";
            // 
            // HGrpSchriftverkehrSuchen.Panel
            // 
            this.HGrpSchriftverkehrSuchen.Panel.Controls.Add(this.DatumVersand);
            this.HGrpSchriftverkehrSuchen.Panel.Controls.Add(this.dummy);
            this.HGrpSchriftverkehrSuchen.Panel.Controls.Add(this.AlleBriefeSuchen);
            this.HGrpSchriftverkehrSuchen.Panel.Controls.Add(this.LetzterInhalt);
            this.HGrpSchriftverkehrSuchen.Panel.Controls.Add(this.AnEmpfaenger);
            this.HGrpSchriftverkehrSuchen.Panel.Controls.Add(this.LetzterAnEmpfaenger);
            this.HGrpSchriftverkehrSuchen.Panel.Controls.Add(this.StandardbriefSuchen);
            this.HGrpSchriftverkehrSuchen.Panel.Padding = new System.Windows.Forms.Padding(15, 15, 20, 15);
            this.HGrpSchriftverkehrSuchen.Size = new System.Drawing.Size(364, 182);
            this.HGrpSchriftverkehrSuchen.TabIndex = 0;
            this.HGrpSchriftverkehrSuchen.ValuesPrimary.Heading = "Schriftverkehr suchen";
            this.HGrpSchriftverkehrSuchen.ValuesPrimary.Image = null;
            // 
            // dummy
            // 
            this.dummy.Chars_Allowed = "";
            this.dummy.Enabled = false;
            this.dummy.Location = new System.Drawing.Point(285, 15);
            this.dummy.MarkTextOnEnter = true;
            this.dummy.Name = "dummy";
            this.dummy.ProvidedInfo = "";
            this.dummy.Size = new System.Drawing.Size(47, 20);
            this.dummy.TabIndex = 1;
            this.dummy.TabOnEnterKey = true;
            this.dummy.TabStop = false;
            this.dummy.Text = "dummy";
            this.dummy.Visible = false;
            // 
            // AlleBriefeSuchen
            // 
            this.AlleBriefeSuchen.ButtonStyle = IxvoTia.OfficeKit.Krypton.Toolkit.ButtonStyle.NavigatorMini;
            this.AlleBriefeSuchen.Location = new System.Drawing.Point(178, 76);
            this.AlleBriefeSuchen.Name = "AlleBriefeSuchen";
            this.AlleBriefeSuchen.Size = new System.Drawing.Size(154, 28);
            this.AlleBriefeSuchen.TabIndex = 0;
            this.AlleBriefeSuchen.TabStop = false;
            this.AlleBriefeSuchen.Values.Text = "kompletter Schriftverkehr...";
            // 
            // LetzterInhalt
            // 
            this.LetzterInhalt.ButtonStyle = IxvoTia.OfficeKit.Krypton.Toolkit.ButtonStyle.NavigatorMini;
            this.LetzterInhalt.Location = new System.Drawing.Point(178, 109);
            this.LetzterInhalt.Name = "LetzterInhalt";
            this.LetzterInhalt.Size = new System.Drawing.Size(154, 28);
            this.LetzterInhalt.TabIndex = 0;
            this.LetzterInhalt.TabStop = false;
            this.LetzterInhalt.Values.Text = "letzter Inhalt...";
            // 
            // AnEmpfaenger
            // 
            this.AnEmpfaenger.ButtonStyle = IxvoTia.OfficeKit.Krypton.Toolkit.ButtonStyle.NavigatorMini;
            this.AnEmpfaenger.Location = new System.Drawing.Point(18, 76);
            this.AnEmpfaenger.Name = "AnEmpfaenger";
            this.AnEmpfaenger.Size = new System.Drawing.Size(154, 28);
            this.AnEmpfaenger.TabIndex = 0;
            this.AnEmpfaenger.TabStop = false;
            this.AnEmpfaenger.Values.Text = "an Empfänger...";
            // 
            // LetzterAnEmpfaenger
            // 
            this.LetzterAnEmpfaenger.ButtonStyle = IxvoTia.OfficeKit.Krypton.Toolkit.ButtonStyle.NavigatorMini;
            this.LetzterAnEmpfaenger.Location = new System.Drawing.Point(18, 109);
            this.LetzterAnEmpfaenger.Name = "LetzterAnEmpfaenger";
            this.LetzterAnEmpfaenger.Size = new System.Drawing.Size(154, 28);
            this.LetzterAnEmpfaenger.TabIndex = 0;
            this.LetzterAnEmpfaenger.TabStop = false;
            this.LetzterAnEmpfaenger.Values.Text = "letzter an Empfänger...";
            // 
            // StandardbriefSuchen
            // 
            this.StandardbriefSuchen.ButtonStyle = IxvoTia.OfficeKit.Krypton.Toolkit.ButtonStyle.NavigatorMini;
            this.StandardbriefSuchen.Location = new System.Drawing.Point(18, 15);
            this.StandardbriefSuchen.Name = "StandardbriefSuchen";
            this.StandardbriefSuchen.Size = new System.Drawing.Size(154, 28);
            this.StandardbriefSuchen.TabIndex = 0;
            this.StandardbriefSuchen.TabStop = false;
            this.StandardbriefSuchen.Values.Text = "Standardbrief...";
            // 
            // HGrpKunde
            // 
            this.HGrpKunde.AllowButtonSpecToolTips = true;
            this.HGrpKunde.ButtonSpecs.AddRange(new IxvoTia.OfficeKit.Krypton.Toolkit.ButtonSpecHeaderGroup[] {
            this.BtnSpcClearPerson,
            this.BtnSpcBewertung});
            this.HGrpKunde.Dock = System.Windows.Forms.DockStyle.Left;
            this.HGrpKunde.HeaderVisibleSecondary = false;
            this.HGrpKunde.Location = new System.Drawing.Point(15, 15);
            this.HGrpKunde.Name = "HGrpKunde";
            // 
            // HGrpKunde.Panel
            // 
            this.HGrpKunde.Panel.Controls.Add(this.Kunde);
            this.HGrpKunde.Panel.Padding = new System.Windows.Forms.Padding(15);
            this.HGrpKunde.Size = new System.Drawing.Size(487, 182);
            this.HGrpKunde.TabIndex = 0;
            this.HGrpKunde.ValuesPrimary.Heading = "Kunde";
            this.HGrpKunde.ValuesPrimary.Image = null;
            // 
            // BtnSpcClearPerson
            // 
            this.BtnSpcClearPerson.Enabled = IxvoTia.OfficeKit.Krypton.Toolkit.ButtonEnabled.False;
            this.BtnSpcClearPerson.KryptonCommand = this.CmdClearPerson;
            this.BtnSpcClearPerson.Style = IxvoTia.OfficeKit.Krypton.Toolkit.PaletteButtonStyle.Standalone;
            this.BtnSpcClearPerson.UniqueName = "FC010B2864EE426BFC010B2864EE426B";
            this.BtnSpcClearPerson.Visible = false;
            // 
            // CmdClearPerson
            // 
            this.CmdClearPerson.ActiveForAutomaticMenuGeneration = false;
            this.CmdClearPerson.Enabled = false;
            this.CmdClearPerson.ExtraText = "";
            this.CmdClearPerson.ImageLarge = null;
            this.CmdClearPerson.ImageSmall = null;
            this.CmdClearPerson.ShortcutKeyDisplayString = "";
            this.CmdClearPerson.ShortcutKeys = System.Windows.Forms.Keys.None;
            this.CmdClearPerson.Text = "Adresse leeren";
            this.CmdClearPerson.TextLine1 = "";
            this.CmdClearPerson.TextLine2 = "";
            // 
            // BtnSpcBewertung
            // 
            this.BtnSpcBewertung.Style = IxvoTia.OfficeKit.Krypton.Toolkit.PaletteButtonStyle.Alternate;
            this.BtnSpcBewertung.ToolTipImage = Properties.Resources.InfoVista_16;
            this.BtnSpcBewertung.ToolTipStyle = IxvoTia.OfficeKit.Krypton.Toolkit.LabelStyle.SuperTip;
            this.BtnSpcBewertung.ToolTipTitle = "Bemerkungen";
            this.BtnSpcBewertung.UniqueName = "CC9705CA343D4463CC9705CA343D4463";
            // 
            // HGrpDokument
            // 
            this.HGrpDokument.Dock = System.Windows.Forms.DockStyle.Fill;
            this.HGrpDokument.HeaderVisibleSecondary = false;
            this.HGrpDokument.Location = new System.Drawing.Point(15, 0);
            this.HGrpDokument.Name = "HGrpDokument";
            // 
            // HGrpDokument.Panel
            // 
            this.HGrpDokument.Panel.Controls.Add(this.BtnSignaturSplit);
            this.HGrpDokument.Panel.Controls.Add(this.SplitContainerEditor);
            this.HGrpDokument.Panel.Controls.Add(this.BtnAnhangHinzufügen);
            this.HGrpDokument.Panel.Controls.Add(this.AnhaengeGrp);
            this.HGrpDokument.Panel.Controls.Add(this.AnhangLbl);
            this.HGrpDokument.Panel.Controls.Add(this.DateLbl);
            this.HGrpDokument.Panel.Controls.Add(this.Datum);
            this.HGrpDokument.Panel.Controls.Add(this.AnredeLbl);
            this.HGrpDokument.Panel.Controls.Add(this.Anrede);
            this.HGrpDokument.Panel.Controls.Add(this.BetreffLbl);
            this.HGrpDokument.Panel.Controls.Add(this.Betreff);
            this.HGrpDokument.Panel.Padding = new System.Windows.Forms.Padding(15, 15, 20, 15);
            this.HGrpDokument.Size = new System.Drawing.Size(865, 416);
            this.HGrpDokument.TabIndex = 0;
            this.HGrpDokument.ValuesPrimary.Heading = "Dokument";
            this.HGrpDokument.ValuesPrimary.Image = null;
            // 
            // BtnSignaturSplit
            // 
            this.BtnSignaturSplit.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.BtnSignaturSplit.Location = new System.Drawing.Point(15, 353);
            this.BtnSignaturSplit.Name = "BtnSignaturSplit";
            this.BtnSignaturSplit.Size = new System.Drawing.Size(90, 25);
            this.BtnSignaturSplit.Splitter = false;
            this.BtnSignaturSplit.TabIndex = 0;
            this.BtnSignaturSplit.TabStop = false;
            this.BtnSignaturSplit.Values.Text = "Signatur";
            // 
            // SplitContainerEditor
            // 
            this.SplitContainerEditor.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.SplitContainerEditor.Cursor = System.Windows.Forms.Cursors.Default;
            this.SplitContainerEditor.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            this.SplitContainerEditor.IsSplitterFixed = true;
            this.SplitContainerEditor.Location = new System.Drawing.Point(15, 15);
            this.SplitContainerEditor.Name = "SplitContainerEditor";
            this.SplitContainerEditor.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // SplitContainerEditor.Panel1
            // 
            this.SplitContainerEditor.Panel1.Controls.Add(this.MitDerBitteUmLbl);
            this.SplitContainerEditor.Panel1.Controls.Add(this.AlsAnlageLbl);
            this.SplitContainerEditor.Panel1.Controls.Add(this.Bitte);
            this.SplitContainerEditor.Panel1.Controls.Add(this.MitBitteExtra);
            this.SplitContainerEditor.Panel1.Controls.Add(this.Anruf);
            this.SplitContainerEditor.Panel1.Controls.Add(this.Erledigung);
            this.SplitContainerEditor.Panel1.Controls.Add(this.Stellungnahme);
            this.SplitContainerEditor.Panel1.Controls.Add(this.Kenntnisnahme);
            this.SplitContainerEditor.Panel1.Controls.Add(this.Zusendung);
            this.SplitContainerEditor.Panel1.Controls.Add(this.Ruecksprache);
            this.SplitContainerEditor.Panel1.Controls.Add(this.Anlage);
            this.SplitContainerEditor.Panel1.Controls.Add(this.AnlageExtra);
            this.SplitContainerEditor.Panel1.Controls.Add(this.CD);
            this.SplitContainerEditor.Panel1.Controls.Add(this.Kopie);
            this.SplitContainerEditor.Panel1.Controls.Add(this.Muster);
            this.SplitContainerEditor.Panel1.Controls.Add(this.Original);
            this.SplitContainerEditor.Panel1.Controls.Add(this.Prospekt);
            this.SplitContainerEditor.Panel1.Controls.Add(this.Zeichnung);
            this.SplitContainerEditor.Panel1.Controls.Add(this.DivMitDerBitteUm);
            this.SplitContainerEditor.Panel1.Controls.Add(this.DivAlsAnlage);
            this.SplitContainerEditor.Panel1.StateCommon.Color1 = System.Drawing.Color.WhiteSmoke;
            this.SplitContainerEditor.Panel1.StateCommon.Color2 = System.Drawing.Color.Transparent;
            this.SplitContainerEditor.Panel1.StateCommon.ColorStyle = IxvoTia.OfficeKit.Krypton.Toolkit.PaletteColorStyle.Sigma;
            // 
            // SplitContainerEditor.Panel2
            // 
            this.SplitContainerEditor.Panel2.Controls.Add(this.Editor);
            this.SplitContainerEditor.Size = new System.Drawing.Size(828, 337);
            this.SplitContainerEditor.SplitterDistance = 151;
            this.SplitContainerEditor.SplitterWidth = 0;
            this.SplitContainerEditor.TabIndex = 0;
            // 
            // MitDerBitteUmLbl
            // 
            this.MitDerBitteUmLbl.AutoSize = true;
            this.MitDerBitteUmLbl.BackColor = System.Drawing.Color.Transparent;
            this.MitDerBitteUmLbl.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.MitDerBitteUmLbl.Location = new System.Drawing.Point(448, 14);
            this.MitDerBitteUmLbl.Name = "MitDerBitteUmLbl";
            this.MitDerBitteUmLbl.Size = new System.Drawing.Size(100, 13);
            this.MitDerBitteUmLbl.TabIndex = 0;
            this.MitDerBitteUmLbl.Text = "Mit der Bitte um:";
            // 
            // AlsAnlageLbl
            // 
            this.AlsAnlageLbl.AutoSize = true;
            this.AlsAnlageLbl.BackColor = System.Drawing.Color.Transparent;
            this.AlsAnlageLbl.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.AlsAnlageLbl.Location = new System.Drawing.Point(43, 14);
            this.AlsAnlageLbl.Name = "AlsAnlageLbl";
            this.AlsAnlageLbl.Size = new System.Drawing.Size(143, 13);
            this.AlsAnlageLbl.TabIndex = 0;
            this.AlsAnlageLbl.Text = "Als Anlage erhalten Sie:";
            // 
            // MitBitteExtra
            // 
            this.MitBitteExtra.Location = new System.Drawing.Point(451, 110);
            this.MitBitteExtra.Name = "MitBitteExtra";
            this.MitBitteExtra.Size = new System.Drawing.Size(19, 13);
            this.MitBitteExtra.TabIndex = 17;
            this.MitBitteExtra.Values.Text = "";
            // 
            // Anruf
            // 
            this.Anruf.Location = new System.Drawing.Point(654, 84);
            this.Anruf.Name = "Anruf";
            this.Anruf.Size = new System.Drawing.Size(54, 20);
            this.Anruf.TabIndex = 16;
            this.Anruf.Values.Text = "Anruf";
            // 
            // Erledigung
            // 
            this.Erledigung.Location = new System.Drawing.Point(451, 84);
            this.Erledigung.Name = "Erledigung";
            this.Erledigung.Size = new System.Drawing.Size(82, 20);
            this.Erledigung.TabIndex = 15;
            this.Erledigung.Values.Text = "Erledigung";
            // 
            // Stellungnahme
            // 
            this.Stellungnahme.Location = new System.Drawing.Point(654, 62);
            this.Stellungnahme.Name = "Stellungnahme";
            this.Stellungnahme.Size = new System.Drawing.Size(105, 20);
            this.Stellungnahme.TabIndex = 14;
            this.Stellungnahme.Values.Text = "Stellungnahme";
            // 
            // Kenntnisnahme
            // 
            this.Kenntnisnahme.Location = new System.Drawing.Point(451, 62);
            this.Kenntnisnahme.Name = "Kenntnisnahme";
            this.Kenntnisnahme.Size = new System.Drawing.Size(108, 20);
            this.Kenntnisnahme.TabIndex = 13;
            this.Kenntnisnahme.Values.Text = "Kenntnisnahme";
            // 
            // Zusendung
            // 
            this.Zusendung.Location = new System.Drawing.Point(654, 40);
            this.Zusendung.Name = "Zusendung";
            this.Zusendung.Size = new System.Drawing.Size(85, 20);
            this.Zusendung.TabIndex = 12;
            this.Zusendung.Values.Text = "Zusendung";
            // 
            // Ruecksprache
            // 
            this.Ruecksprache.Location = new System.Drawing.Point(451, 40);
            this.Ruecksprache.Name = "Ruecksprache";
            this.Ruecksprache.Size = new System.Drawing.Size(92, 20);
            this.Ruecksprache.TabIndex = 11;
            this.Ruecksprache.Values.Text = "Rücksprache";
            // 
            // AnlageExtra
            // 
            this.AnlageExtra.Location = new System.Drawing.Point(46, 112);
            this.AnlageExtra.Name = "AnlageExtra";
            this.AnlageExtra.Size = new System.Drawing.Size(19, 13);
            this.AnlageExtra.TabIndex = 9;
            this.AnlageExtra.Values.Text = "";
            // 
            // CD
            // 
            this.CD.Location = new System.Drawing.Point(249, 86);
            this.CD.Name = "CD";
            this.CD.Size = new System.Drawing.Size(40, 20);
            this.CD.TabIndex = 8;
            this.CD.Values.Text = "CD";
            // 
            // Kopie
            // 
            this.Kopie.Location = new System.Drawing.Point(46, 86);
            this.Kopie.Name = "Kopie";
            this.Kopie.Size = new System.Drawing.Size(55, 20);
            this.Kopie.TabIndex = 7;
            this.Kopie.Values.Text = "Kopie";
            // 
            // Muster
            // 
            this.Muster.Location = new System.Drawing.Point(249, 64);
            this.Muster.Name = "Muster";
            this.Muster.Size = new System.Drawing.Size(62, 20);
            this.Muster.TabIndex = 6;
            this.Muster.Values.Text = "Muster";
            // 
            // Prospekt
            // 
            this.Prospekt.Location = new System.Drawing.Point(249, 42);
            this.Prospekt.Name = "Prospekt";
            this.Prospekt.Size = new System.Drawing.Size(71, 20);
            this.Prospekt.TabIndex = 4;
            this.Prospekt.Values.Text = "Prospekt";
            // 
            // Zeichnung
            // 
            this.Zeichnung.Location = new System.Drawing.Point(46, 42);
            this.Zeichnung.Name = "Zeichnung";
            this.Zeichnung.Size = new System.Drawing.Size(81, 20);
            this.Zeichnung.TabIndex = 3;
            this.Zeichnung.Values.Text = "Zeichnung";
            // 
            // DivMitDerBitteUm
            // 
            this.DivMitDerBitteUm.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.DivMitDerBitteUm.AutoSize = false;
            this.DivMitDerBitteUm.Location = new System.Drawing.Point(451, 33);
            this.DivMitDerBitteUm.Name = "DivMitDerBitteUm";
            this.DivMitDerBitteUm.Size = new System.Drawing.Size(328, 1);
            this.DivMitDerBitteUm.TabIndex = 0;
            this.DivMitDerBitteUm.TabStop = false;
            this.DivMitDerBitteUm.Text = "okBorderEdge2";
            // 
            // DivAlsAnlage
            // 
            this.DivAlsAnlage.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.DivAlsAnlage.AutoSize = false;
            this.DivAlsAnlage.Location = new System.Drawing.Point(46, 35);
            this.DivAlsAnlage.Name = "DivAlsAnlage";
            this.DivAlsAnlage.Size = new System.Drawing.Size(328, 1);
            this.DivAlsAnlage.TabIndex = 0;
            this.DivAlsAnlage.TabStop = false;
            this.DivAlsAnlage.Text = "okBorderEdge2";
            // 
            // BtnAnhangHinzufügen
            // 
            this.BtnAnhangHinzufügen.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.BtnAnhangHinzufügen.ButtonStyle = IxvoTia.OfficeKit.Krypton.Toolkit.ButtonStyle.NavigatorMini;
            this.BtnAnhangHinzufügen.Location = new System.Drawing.Point(507, 351);
            this.BtnAnhangHinzufügen.Name = "BtnAnhangHinzufügen";
            this.BtnAnhangHinzufügen.Size = new System.Drawing.Size(87, 28);
            this.BtnAnhangHinzufügen.TabIndex = 0;
            this.BtnAnhangHinzufügen.TabStop = false;
            this.BtnAnhangHinzufügen.Values.Text = "Hinzufügen...";
            this.BtnAnhangHinzufügen.Visible = false;
            this.BtnAnhangHinzufügen.Click += new System.EventHandler(this.BtnAnhangHinzufügen_Click);
            // 
            // AnhaengeGrp
            // 
            this.AnhaengeGrp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.AnhaengeGrp.GroupBorderStyle = IxvoTia.OfficeKit.Krypton.Toolkit.PaletteBorderStyle.ManagerCheckButtonNormal;
            this.AnhaengeGrp.Location = new System.Drawing.Point(210, 350);
            this.AnhaengeGrp.Name = "AnhaengeGrp";
            // 
            // AnhaengeGrp.Panel
            // 
            this.AnhaengeGrp.Panel.Controls.Add(this.Anhaenge);
            this.AnhaengeGrp.Size = new System.Drawing.Size(291, 30);
            this.AnhaengeGrp.TabIndex = 0;
            this.AnhaengeGrp.Visible = false;
            // 
            // Anhaenge
            // 
            this.Anhaenge.BackColor = System.Drawing.Color.Transparent;
            this.Anhaenge.Controls.Add(this.AttachmentButtonTemplate);
            this.Anhaenge.Dock = System.Windows.Forms.DockStyle.Fill;
            this.Anhaenge.Location = new System.Drawing.Point(0, 0);
            this.Anhaenge.Name = "Anhaenge";
            this.Anhaenge.Size = new System.Drawing.Size(289, 28);
            this.Anhaenge.TabIndex = 0;
            // 
            // AttachmentButtonTemplate
            // 
            this.AttachmentButtonTemplate.ButtonStyle = IxvoTia.OfficeKit.Krypton.Toolkit.ButtonStyle.LowProfile;
            this.AttachmentButtonTemplate.KitContextMenuItems.Items.AddRange(new IxvoTia.OfficeKit.Krypton.Toolkit.KryptonContextMenuItemBase[] {
            this.AttachmentItemSaveAs,
            this.AttachmentItemDelete,
            this.AttachmentItemOpen});
            this.AttachmentButtonTemplate.Location = new System.Drawing.Point(3, 3);
            this.AttachmentButtonTemplate.Name = "AttachmentButtonTemplate";
            this.AttachmentButtonTemplate.Size = new System.Drawing.Size(90, 22);
            this.AttachmentButtonTemplate.Splitter = false;
            this.AttachmentButtonTemplate.TabIndex = 0;
            this.AttachmentButtonTemplate.Values.Text = "AnhangXYZ";
            // 
            // AttachmentItemSaveAs
            // 
            this.AttachmentItemSaveAs.Text = "speichern unter...";
            // 
            // AttachmentItemDelete
            // 
            this.AttachmentItemDelete.Text = "löschen";
            // 
            // AttachmentItemOpen
            // 
            this.AttachmentItemOpen.Text = "öffnen";
            this.AttachmentItemOpen.Visible = false;
            // 
            // AnhangLbl
            // 
            this.AnhangLbl.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.AnhangLbl.BackColor = System.Drawing.Color.Transparent;
            this.AnhangLbl.Location = new System.Drawing.Point(140, 355);
            this.AnhangLbl.Name = "AnhangLbl";
            this.AnhangLbl.Size = new System.Drawing.Size(68, 23);
            this.AnhangLbl.TabIndex = 0;
            this.AnhangLbl.Text = "Anhänge:";
            this.AnhangLbl.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.AnhangLbl.Visible = false;
            // 
            // DateLbl
            // 
            this.DateLbl.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.DateLbl.BackColor = System.Drawing.Color.Transparent;
            this.DateLbl.Location = new System.Drawing.Point(661, 19);
            this.DateLbl.Name = "DateLbl";
            this.DateLbl.Size = new System.Drawing.Size(57, 19);
            this.DateLbl.TabIndex = 0;
            this.DateLbl.Text = "Datum:";
            this.DateLbl.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // AnredeLbl
            // 
            this.AnredeLbl.BackColor = System.Drawing.Color.Transparent;
            this.AnredeLbl.Location = new System.Drawing.Point(58, 45);
            this.AnredeLbl.Name = "AnredeLbl";
            this.AnredeLbl.Size = new System.Drawing.Size(88, 19);
            this.AnredeLbl.TabIndex = 0;
            this.AnredeLbl.Text = "Anrede:";
            this.AnredeLbl.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // BetreffLbl
            // 
            this.BetreffLbl.BackColor = System.Drawing.Color.Transparent;
            this.BetreffLbl.Location = new System.Drawing.Point(58, 20);
            this.BetreffLbl.Name = "BetreffLbl";
            this.BetreffLbl.Size = new System.Drawing.Size(88, 19);
            this.BetreffLbl.TabIndex = 0;
            this.BetreffLbl.Text = "Betreff:";
            this.BetreffLbl.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // lateBinder1
            // 
            eventLoad.Event = "Load";
            eventLoad.EventCategory = EventAccessCategory.Initialization;
            eventLoad.Name = "KorrespondenzDiskret.Load";
            eventLoad.Owner = this;
            eventKundePersonIDChanged.EventCategory = EventAccessCategory.PropertyChanged;
            eventKundePersonIDChanged.Name = "Kunde.PersonID.ValueChanged";
            eventKundePersonIDChanged.Owner = this.Kunde;
            propKundePersonID.Name = "Kunde.PersonID";
            propKundePersonID.Owner = this.Kunde;
            propKundePersonID.Property = "PersonID";
            eventKundePersonIDChanged.ParentPropertyAccess = propKundePersonID;
            eventDatumDateChanged.EventCategory = EventAccessCategory.PropertyChanged;
            eventDatumDateChanged.Name = "Datum.Date.ValueChanged";
            eventDatumDateChanged.Owner = this.Datum;
            propDatumDate.Name = "Datum.Date";
            propDatumDate.Owner = this.Datum;
            propDatumDate.Property = "Date";
            eventDatumDateChanged.ParentPropertyAccess = propDatumDate;
            eventPNrValueChanged.EventCategory = EventAccessCategory.PropertyChanged;
            eventPNrValueChanged.Name = "DB_PNr.ValueObject.ValueChanged";
            eventPNrValueChanged.Owner = this.DB_PNr;
            propPNrValue.Name = "DB_PNr.ValueObject";
            propPNrValue.Owner = this.DB_PNr;
            propPNrValue.Property = "ValueObject";
            eventPNrValueChanged.ParentPropertyAccess = propPNrValue;
            eventAnlageValueChanged.EventCategory = EventAccessCategory.PropertyChanged;
            eventAnlageValueChanged.Name = "DB_Anlage.ValueObject.ValueChanged";
            eventAnlageValueChanged.Owner = this.DB_Anlage;
            propAnlageValue.Name = "DB_Anlage.ValueObject";
            propAnlageValue.Owner = this.DB_Anlage;
            propAnlageValue.Property = "ValueObject";
            eventAnlageValueChanged.ParentPropertyAccess = propAnlageValue;
            eventBitteValueChanged.EventCategory = EventAccessCategory.PropertyChanged;
            eventBitteValueChanged.Name = "DB_Bitte.ValueObject.ValueChanged";
            eventBitteValueChanged.Owner = this.DB_Bitte;
            propBitteValue.Name = "DB_Bitte.ValueObject";
            propBitteValue.Owner = this.DB_Bitte;
            propBitteValue.Property = "ValueObject";
            eventBitteValueChanged.ParentPropertyAccess = propBitteValue;
            eventZusatzDataSourceChanged.EventCategory = EventAccessCategory.PropertyChanged;
            eventZusatzDataSourceChanged.Name = "KorrespondenzZusatzToControl.DataSource.ValueChanged";
            eventZusatzDataSourceChanged.Owner = this.KorrespondenzZusatzToControl;
            propZusatzDataSource.Name = "KorrespondenzZusatzToControl.DataSource";
            propZusatzDataSource.Owner = this.KorrespondenzZusatzToControl;
            propZusatzDataSource.Property = "DataSource";
            eventZusatzDataSourceChanged.ParentPropertyAccess = propZusatzDataSource;
            eventEditorRtfExtChanged.EventCategory = EventAccessCategory.PropertyChanged;
            eventEditorRtfExtChanged.Name = "Editor.RtfExt.ValueChanged";
            eventEditorRtfExtChanged.Owner = this.Editor;
            propEditorRtfExt.Name = "Editor.RtfExt";
            propEditorRtfExt.Owner = this.Editor;
            propEditorRtfExt.Property = "RtfExt";
            eventEditorRtfExtChanged.ParentPropertyAccess = propEditorRtfExt;
            eventZusatzFilterChanged.EventCategory = EventAccessCategory.PropertyChanged;
            eventZusatzFilterChanged.Name = "KorrespondenzZusatzToControl.Filter.ValueChanged";
            eventZusatzFilterChanged.Owner = this.KorrespondenzZusatzToControl;
            propZusatzFilter.Name = "KorrespondenzZusatzToControl.Filter";
            propZusatzFilter.Owner = this.KorrespondenzZusatzToControl;
            propZusatzFilter.Property = "Filter";
            eventZusatzFilterChanged.ParentPropertyAccess = propZusatzFilter;
            eventZusaetzeFilterChanged.EventCategory = EventAccessCategory.PropertyChanged;
            eventZusaetzeFilterChanged.Name = "KorrespondenzZusaetzeToControlBinder.Filter.ValueChanged";
            eventZusaetzeFilterChanged.Owner = this.KorrespondenzZusaetzeToControlBinder;
            propZusaetzeFilter.Name = "KorrespondenzZusaetzeToControlBinder.Filter";
            propZusaetzeFilter.Owner = this.KorrespondenzZusaetzeToControlBinder;
            propZusaetzeFilter.Property = "Filter";
            eventZusaetzeFilterChanged.ParentPropertyAccess = propZusaetzeFilter;
            eventZusaetzeDataSourceChanged.EventCategory = EventAccessCategory.PropertyChanged;
            eventZusaetzeDataSourceChanged.Name = "KorrespondenzZusaetzeToControlBinder.DataSource.ValueChanged";
            eventZusaetzeDataSourceChanged.Owner = this.KorrespondenzZusaetzeToControlBinder;
            propZusaetzeDataSource.Name = "KorrespondenzZusaetzeToControlBinder.DataSource";
            propZusaetzeDataSource.Owner = this.KorrespondenzZusaetzeToControlBinder;
            propZusaetzeDataSource.Property = "DataSource";
            eventZusaetzeDataSourceChanged.ParentPropertyAccess = propZusaetzeDataSource;
            eventFaxValueChanged.EventCategory = EventAccessCategory.PropertyChanged;
            eventFaxValueChanged.Name = "DB_Fax.ValueObject.ValueChanged";
            eventFaxValueChanged.Owner = this.DB_Fax;
            propFaxValue.Name = "DB_Fax.ValueObject";
            propFaxValue.Owner = this.DB_Fax;
            propFaxValue.Property = "ValueObject";
            eventFaxValueChanged.ParentPropertyAccess = propFaxValue;
            eventEmailValueChanged.EventCategory = EventAccessCategory.PropertyChanged;
            eventEmailValueChanged.Name = "DB_Email.ValueObject.ValueChanged";
            eventEmailValueChanged.Owner = this.DB_Email;
            propEmailValue.Name = "DB_Email.ValueObject";
            propEmailValue.Owner = this.DB_Email;
            propEmailValue.Property = "ValueObject";
            eventEmailValueChanged.ParentPropertyAccess = propEmailValue;
            eventBetreffTextChanged.EventCategory = EventAccessCategory.PropertyChanged;
            eventBetreffTextChanged.Name = "Betreff.Text.ValueChanged";
            eventBetreffTextChanged.Owner = this.Betreff;
            propBetreffText.Name = "Betreff.Text";
            propBetreffText.Owner = this.Betreff;
            eventBetreffTextChanged.ParentPropertyAccess = propBetreffText;
            eventAnredeTextChanged.EventCategory = EventAccessCategory.PropertyChanged;
            eventAnredeTextChanged.Name = "Anrede.Text.ValueChanged";
            eventAnredeTextChanged.Owner = this.Anrede;
            propAnredeText.Name = "Anrede.Text";
            propAnredeText.Owner = this.Anrede;
            eventAnredeTextChanged.ParentPropertyAccess = propAnredeText;
            eventDatumTextChanged.EventCategory = EventAccessCategory.PropertyChanged;
            eventDatumTextChanged.Name = "Datum.Text.ValueChanged";
            eventDatumTextChanged.Owner = this.Datum;
            propDatumText.Name = "Datum.Text";
            propDatumText.Owner = this.Datum;
            eventDatumTextChanged.ParentPropertyAccess = propDatumText;
            eventEditorTextChanged.EventCategory = EventAccessCategory.PropertyChanged;
            eventEditorTextChanged.Name = "Editor.Text.ValueChanged";
            eventEditorTextChanged.Owner = this.Editor;
            propEditorText.Name = "Editor.Text";
            propEditorText.Owner = this.Editor;
            eventEditorTextChanged.ParentPropertyAccess = propEditorText;
            eventAnlageTextChanged.EventCategory = EventAccessCategory.PropertyChanged;
            eventAnlageTextChanged.Name = "Anlage.Text.ValueChanged";
            eventAnlageTextChanged.Owner = this.Anlage;
            propAnlageText.Name = "Anlage.Text";
            propAnlageText.Owner = this.Anlage;
            eventAnlageTextChanged.ParentPropertyAccess = propAnlageText;
            eventBitteTextChanged.EventCategory = EventAccessCategory.PropertyChanged;
            eventBitteTextChanged.Name = "Bitte.Text.ValueChanged";
            eventBitteTextChanged.Owner = this.Bitte;
            propBitteText.Name = "Bitte.Text";
            propBitteText.Owner = this.Bitte;
            eventBitteTextChanged.ParentPropertyAccess = propBitteText;
            eventKundeAnredeChanged.EventCategory = EventAccessCategory.PropertyChanged;
            eventKundeAnredeChanged.Name = "Kunde.Anrede.ValueChanged";
            propKundeAnrede.Name = "Kunde.Anrede";
            propKundeAnrede.Property = "Anrede";
            propKundeAnrede.Provider = this.Kunde;
            eventKundeAnredeChanged.ParentPropertyAccess = propKundeAnrede;
            eventKundeKundennummerChanged.EventCategory = EventAccessCategory.PropertyChanged;
            eventKundeKundennummerChanged.Name = "Kunde.Kundennummer.ValueChanged";
            propKundeKundennummer.Name = "Kunde.Kundennummer";
            propKundeKundennummer.Property = "Kundennummer";
            propKundeKundennummer.Provider = this.Kunde;
            eventKundeKundennummerChanged.ParentPropertyAccess = propKundeKundennummer;
            eventKundeUStIdChanged.EventCategory = EventAccessCategory.PropertyChanged;
            eventKundeUStIdChanged.Name = "Kunde.UStId.ValueChanged";
            propKundeUStId.Name = "Kunde.UStId";
            propKundeUStId.Property = "UStId";
            propKundeUStId.Provider = this.Kunde;
            eventKundeUStIdChanged.ParentPropertyAccess = propKundeUStId;
            eventKundeTitelChanged.EventCategory = EventAccessCategory.PropertyChanged;
            eventKundeTitelChanged.Name = "Kunde.Titel.ValueChanged";
            propKundeTitel.Name = "Kunde.Titel";
            propKundeTitel.Property = "Titel";
            propKundeTitel.Provider = this.Kunde;
            eventKundeTitelChanged.ParentPropertyAccess = propKundeTitel;
            eventKundeVornameChanged.EventCategory = EventAccessCategory.PropertyChanged;
            eventKundeVornameChanged.Name = "Kunde.Vorname.ValueChanged";
            propKundeVorname.Name = "Kunde.Vorname";
            propKundeVorname.Property = "Vorname";
            propKundeVorname.Provider = this.Kunde;
            eventKundeVornameChanged.ParentPropertyAccess = propKundeVorname;
            eventKundeNachnameChanged.EventCategory = EventAccessCategory.PropertyChanged;
            eventKundeNachnameChanged.Name = "Kunde.Nachname.ValueChanged";
            propKundeNachname.Name = "Kunde.Nachname";
            propKundeNachname.Property = "Nachname";
            propKundeNachname.Provider = this.Kunde;
            eventKundeNachnameChanged.ParentPropertyAccess = propKundeNachname;
            eventKundeFirmaChanged.EventCategory = EventAccessCategory.PropertyChanged;
            eventKundeFirmaChanged.Name = "Kunde.Firma.ValueChanged";
            propKundeFirma.Name = "Kunde.Firma";
            propKundeFirma.Property = "Firma";
            propKundeFirma.Provider = this.Kunde;
            eventKundeFirmaChanged.ParentPropertyAccess = propKundeFirma;
            eventKundeZusatz1Changed.EventCategory = EventAccessCategory.PropertyChanged;
            eventKundeZusatz1Changed.Name = "Kunde.Zusatz1.ValueChanged";
            propKundeZusatz1.Name = "Kunde.Zusatz1";
            propKundeZusatz1.Property = "Zusatz1";
            propKundeZusatz1.Provider = this.Kunde;
            eventKundeZusatz1Changed.ParentPropertyAccess = propKundeZusatz1;
            eventKundeZusatz2Changed.EventCategory = EventAccessCategory.PropertyChanged;
            eventKundeZusatz2Changed.Name = "Kunde.Zusatz2.ValueChanged";
            propKundeZusatz2.Name = "Kunde.Zusatz2";
            propKundeZusatz2.Property = "Zusatz2";
            propKundeZusatz2.Provider = this.Kunde;
            eventKundeZusatz2Changed.ParentPropertyAccess = propKundeZusatz2;
            eventKundeStrasseChanged.EventCategory = EventAccessCategory.PropertyChanged;
            eventKundeStrasseChanged.Name = "Kunde.Strasse.ValueChanged";
            propKundeStrasse.Name = "Kunde.Strasse";
            propKundeStrasse.Property = "Strasse";
            propKundeStrasse.Provider = this.Kunde;
            eventKundeStrasseChanged.ParentPropertyAccess = propKundeStrasse;
            eventKundeLandChanged.EventCategory = EventAccessCategory.PropertyChanged;
            eventKundeLandChanged.Name = "Kunde.Land.ValueChanged";
            propKundeLand.Name = "Kunde.Land";
            propKundeLand.Property = "Land";
            propKundeLand.Provider = this.Kunde;
            eventKundeLandChanged.ParentPropertyAccess = propKundeLand;
            eventKundePLZChanged.EventCategory = EventAccessCategory.PropertyChanged;
            eventKundePLZChanged.Name = "Kunde.PLZ.ValueChanged";
            propKundePLZ.Name = "Kunde.PLZ";
            propKundePLZ.Property = "PLZ";
            propKundePLZ.Provider = this.Kunde;
            eventKundePLZChanged.ParentPropertyAccess = propKundePLZ;
            eventKundeOrtChanged.EventCategory = EventAccessCategory.PropertyChanged;
            eventKundeOrtChanged.Name = "Kunde.Ort.ValueChanged";
            propKundeOrt.Name = "Kunde.Ort";
            propKundeOrt.Property = "Ort";
            propKundeOrt.Provider = this.Kunde;
            eventKundeOrtChanged.ParentPropertyAccess = propKundeOrt;
            eventKundeEMailChanged.EventCategory = EventAccessCategory.PropertyChanged;
            eventKundeEMailChanged.Name = "Kunde.EMail.ValueChanged";
            propKundeEMail.Name = "Kunde.EMail";
            propKundeEMail.Property = "EMail";
            propKundeEMail.Provider = this.Kunde;
            eventKundeEMailChanged.ParentPropertyAccess = propKundeEMail;
            eventKundeFaxChanged.EventCategory = EventAccessCategory.PropertyChanged;
            eventKundeFaxChanged.Name = "Kunde.Fax.ValueChanged";
            propKundeFax.Name = "Kunde.Fax";
            propKundeFax.Property = "Fax";
            propKundeFax.Provider = this.Kunde;
            eventKundeFaxChanged.ParentPropertyAccess = propKundeFax;
            eventKundeBemerkungChanged.EventCategory = EventAccessCategory.PropertyChanged;
            eventKundeBemerkungChanged.Name = "Kunde.Bemerkung.ValueChanged";
            eventKundeBemerkungChanged.Owner = this.Kunde;
            propKundeBemerkung.Name = "Kunde.Bemerkung";
            propKundeBemerkung.Owner = this.Kunde;
            propKundeBemerkung.Property = "Bemerkung";
            eventKundeBemerkungChanged.ParentPropertyAccess = propKundeBemerkung;
            eventKundeSuchNotizChanged.EventCategory = EventAccessCategory.PropertyChanged;
            eventKundeSuchNotizChanged.Name = "Kunde.SuchNotiz.ValueChanged";
            eventKundeSuchNotizChanged.Owner = this.Kunde;
            propKundeSuchNotiz.Name = "Kunde.SuchNotiz";
            propKundeSuchNotiz.Owner = this.Kunde;
            propKundeSuchNotiz.Property = "SuchNotiz";
            eventKundeSuchNotizChanged.ParentPropertyAccess = propKundeSuchNotiz;
            eventKundeBewertungChanged.EventCategory = EventAccessCategory.PropertyChanged;
            eventKundeBewertungChanged.Name = "Kunde.PersonBewertung_FixedChoiceID.ValueChanged";
            eventKundeBewertungChanged.Owner = this.Kunde;
            propKundeBewertung.Name = "Kunde.PersonBewertung_FixedChoiceID";
            propKundeBewertung.Owner = this.Kunde;
            propKundeBewertung.Property = "PersonBewertung_FixedChoiceID";
            eventKundeBewertungChanged.ParentPropertyAccess = propKundeBewertung;
            eventDatumVersandDateChanged.EventCategory = EventAccessCategory.PropertyChanged;
            eventDatumVersandDateChanged.Name = "DatumVersand.Date.ValueChanged";
            eventDatumVersandDateChanged.Owner = this.DatumVersand;
            propDatumVersandDate.Name = "DatumVersand.Date";
            propDatumVersandDate.Owner = this.DatumVersand;
            propDatumVersandDate.Property = "Date";
            eventDatumVersandDateChanged.ParentPropertyAccess = propDatumVersandDate;
            eventDatumVersandValueChanged.EventCategory = EventAccessCategory.PropertyChanged;
            eventDatumVersandValueChanged.Name = "DB_DatumVersand.ValueObject.ValueChanged";
            eventDatumVersandValueChanged.Owner = this.DB_DatumVersand;
            propDatumVersandValue.Name = "DB_DatumVersand.ValueObject";
            propDatumVersandValue.Owner = this.DB_DatumVersand;
            propDatumVersandValue.Property = "ValueObject";
            eventDatumVersandValueChanged.ParentPropertyAccess = propDatumVersandValue;
            eventKundeAnredeInKorrespondenzChanged.EventCategory = EventAccessCategory.PropertyChanged;
            eventKundeAnredeInKorrespondenzChanged.Name = "Kunde.AnredeInKorrespondenz.ValueChanged";
            eventKundeAnredeInKorrespondenzChanged.Owner = this.Kunde;
            propKundeAnredeInKorrespondenz.Name = "Kunde.AnredeInKorrespondenz";
            propKundeAnredeInKorrespondenz.Owner = this.Kunde;
            propKundeAnredeInKorrespondenz.Property = "AnredeInKorrespondenz";
            eventKundeAnredeInKorrespondenzChanged.ParentPropertyAccess = propKundeAnredeInKorrespondenz;
            this.lateBinder1.BindingEvents.Add(eventLoad);
            this.lateBinder1.BindingEvents.Add(eventKundePersonIDChanged);
            this.lateBinder1.BindingEvents.Add(eventDatumDateChanged);
            this.lateBinder1.BindingEvents.Add(eventPNrValueChanged);
            this.lateBinder1.BindingEvents.Add(eventAnlageValueChanged);
            this.lateBinder1.BindingEvents.Add(eventBitteValueChanged);
            this.lateBinder1.BindingEvents.Add(eventZusatzDataSourceChanged);
            this.lateBinder1.BindingEvents.Add(eventEditorRtfExtChanged);
            this.lateBinder1.BindingEvents.Add(eventZusatzFilterChanged);
            this.lateBinder1.BindingEvents.Add(eventZusaetzeFilterChanged);
            this.lateBinder1.BindingEvents.Add(eventZusaetzeDataSourceChanged);
            this.lateBinder1.BindingEvents.Add(eventFaxValueChanged);
            this.lateBinder1.BindingEvents.Add(eventEmailValueChanged);
            this.lateBinder1.BindingEvents.Add(eventBetreffTextChanged);
            this.lateBinder1.BindingEvents.Add(eventAnredeTextChanged);
            this.lateBinder1.BindingEvents.Add(eventDatumTextChanged);
            this.lateBinder1.BindingEvents.Add(eventEditorTextChanged);
            this.lateBinder1.BindingEvents.Add(eventAnlageTextChanged);
            this.lateBinder1.BindingEvents.Add(eventBitteTextChanged);
            this.lateBinder1.BindingEvents.Add(eventKundeAnredeChanged);
            this.lateBinder1.BindingEvents.Add(eventKundeKundennummerChanged);
            this.lateBinder1.BindingEvents.Add(eventKundeUStIdChanged);
            this.lateBinder1.BindingEvents.Add(eventKundeTitelChanged);
            this.lateBinder1.BindingEvents.Add(eventKundeVornameChanged);
            this.lateBinder1.BindingEvents.Add(eventKundeNachnameChanged);
            this.lateBinder1.BindingEvents.Add(eventKundeFirmaChanged);
            this.lateBinder1.BindingEvents.Add(eventKundeZusatz1Changed);
            this.lateBinder1.BindingEvents.Add(eventKundeZusatz2Changed);
            this.lateBinder1.BindingEvents.Add(eventKundeStrasseChanged);
            this.lateBinder1.BindingEvents.Add(eventKundeLandChanged);
            this.lateBinder1.BindingEvents.Add(eventKundePLZChanged);
            this.lateBinder1.BindingEvents.Add(eventKundeOrtChanged);
            this.lateBinder1.BindingEvents.Add(eventKundeEMailChanged);
            this.lateBinder1.BindingEvents.Add(eventKundeFaxChanged);
            this.lateBinder1.BindingEvents.Add(eventKundeBemerkungChanged);
            this.lateBinder1.BindingEvents.Add(eventKundeSuchNotizChanged);
            this.lateBinder1.BindingEvents.Add(eventKundeBewertungChanged);
            this.lateBinder1.BindingEvents.Add(eventDatumVersandDateChanged);
            this.lateBinder1.BindingEvents.Add(eventDatumVersandValueChanged);
            this.lateBinder1.BindingEvents.Add(eventKundeAnredeInKorrespondenzChanged);
            propPNr.Name = "KorrespondenzDiskret.PNr";
            propPNr.Owner = this;
            propPNr.Property = "PNr";
            propPNrColumnName.Name = "DB_PNr.ColumnName";
            propPNrColumnName.Owner = this.DB_PNr;
            propPNrColumnName.Property = "ColumnName";
            propPNrNullValue.Name = "DB_PNr.NullValue";
            propPNrNullValue.Owner = this.DB_PNr;
            propPNrNullValue.Property = "NullValue";
            propAnlageColumnName.Name = "DB_Anlage.ColumnName";
            propAnlageColumnName.Owner = this.DB_Anlage;
            propAnlageColumnName.Property = "ColumnName";
            propAnlageNullValue.Name = "DB_Anlage.NullValue";
            propAnlageNullValue.Owner = this.DB_Anlage;
            propAnlageNullValue.Property = "NullValue";
            propBitteColumnName.Name = "DB_Bitte.ColumnName";
            propBitteColumnName.Owner = this.DB_Bitte;
            propBitteColumnName.Property = "ColumnName";
            propBitteNullValue.Name = "DB_Bitte.NullValue";
            propBitteNullValue.Owner = this.DB_Bitte;
            propBitteNullValue.Property = "NullValue";
            propFaxColumnName.Name = "DB_Fax.ColumnName";
            propFaxColumnName.Owner = this.DB_Fax;
            propFaxColumnName.Property = "ColumnName";
            propFaxNullValue.Name = "DB_Fax.NullValue";
            propFaxNullValue.Owner = this.DB_Fax;
            propFaxNullValue.Property = "NullValue";
            propEmailColumnName.Name = "DB_Email.ColumnName";
            propEmailColumnName.Owner = this.DB_Email;
            propEmailColumnName.Property = "ColumnName";
            propEmailNullValue.Name = "DB_Email.NullValue";
            propEmailNullValue.Owner = this.DB_Email;
            propEmailNullValue.Property = "NullValue";
            propKundeText.Name = "Kunde.Text";
            propKundeText.Owner = this.Kunde;
            propAttachmentSource.Name = "KorrespondenzDiskret.AttachmentSource";
            propAttachmentSource.Owner = this;
            propAttachmentSource.Property = "AttachmentSource";
            propDatumVersandColumnName.Name = "DB_DatumVersand.ColumnName";
            propDatumVersandColumnName.Owner = this.DB_DatumVersand;
            propDatumVersandColumnName.Property = "ColumnName";
            propDatumVersandNullValue.Name = "DB_DatumVersand.NullValue";
            propDatumVersandNullValue.Owner = this.DB_DatumVersand;
            propDatumVersandNullValue.Property = "NullValue";
            this.lateBinder1.BindingProperties.Add(propKundePersonID);
            this.lateBinder1.BindingProperties.Add(propBetreffText);
            this.lateBinder1.BindingProperties.Add(propAnredeText);
            this.lateBinder1.BindingProperties.Add(propDatumDate);
            this.lateBinder1.BindingProperties.Add(propDatumText);
            this.lateBinder1.BindingProperties.Add(propEditorText);
            this.lateBinder1.BindingProperties.Add(propPNr);
            this.lateBinder1.BindingProperties.Add(propZusatzFilter);
            this.lateBinder1.BindingProperties.Add(propZusatzDataSource);
            this.lateBinder1.BindingProperties.Add(propPNrValue);
            this.lateBinder1.BindingProperties.Add(propPNrColumnName);
            this.lateBinder1.BindingProperties.Add(propPNrNullValue);
            this.lateBinder1.BindingProperties.Add(propAnlageColumnName);
            this.lateBinder1.BindingProperties.Add(propAnlageValue);
            this.lateBinder1.BindingProperties.Add(propAnlageNullValue);
            this.lateBinder1.BindingProperties.Add(propBitteColumnName);
            this.lateBinder1.BindingProperties.Add(propBitteValue);
            this.lateBinder1.BindingProperties.Add(propBitteNullValue);
            this.lateBinder1.BindingProperties.Add(propAnlageText);
            this.lateBinder1.BindingProperties.Add(propBitteText);
            this.lateBinder1.BindingProperties.Add(propEditorRtfExt);
            this.lateBinder1.BindingProperties.Add(propZusaetzeFilter);
            this.lateBinder1.BindingProperties.Add(propZusaetzeDataSource);
            this.lateBinder1.BindingProperties.Add(propFaxColumnName);
            this.lateBinder1.BindingProperties.Add(propFaxValue);
            this.lateBinder1.BindingProperties.Add(propFaxNullValue);
            this.lateBinder1.BindingProperties.Add(propEmailColumnName);
            this.lateBinder1.BindingProperties.Add(propEmailValue);
            this.lateBinder1.BindingProperties.Add(propEmailNullValue);
            this.lateBinder1.BindingProperties.Add(propKundeText);
            this.lateBinder1.BindingProperties.Add(propKundeKundennummer);
            this.lateBinder1.BindingProperties.Add(propKundeUStId);
            this.lateBinder1.BindingProperties.Add(propKundeAnrede);
            this.lateBinder1.BindingProperties.Add(propKundeAnredeInKorrespondenz);
            this.lateBinder1.BindingProperties.Add(propKundeTitel);
            this.lateBinder1.BindingProperties.Add(propKundeVorname);
            this.lateBinder1.BindingProperties.Add(propKundeNachname);
            this.lateBinder1.BindingProperties.Add(propKundeFirma);
            this.lateBinder1.BindingProperties.Add(propKundeZusatz1);
            this.lateBinder1.BindingProperties.Add(propKundeZusatz2);
            this.lateBinder1.BindingProperties.Add(propKundeStrasse);
            this.lateBinder1.BindingProperties.Add(propKundeLand);
            this.lateBinder1.BindingProperties.Add(propKundePLZ);
            this.lateBinder1.BindingProperties.Add(propKundeOrt);
            this.lateBinder1.BindingProperties.Add(propKundeEMail);
            this.lateBinder1.BindingProperties.Add(propKundeFax);
            this.lateBinder1.BindingProperties.Add(propKundeBemerkung);
            this.lateBinder1.BindingProperties.Add(propKundeSuchNotiz);
            this.lateBinder1.BindingProperties.Add(propKundeBewertung);
            this.lateBinder1.BindingProperties.Add(propAttachmentSource);
            this.lateBinder1.BindingProperties.Add(propDatumVersandDate);
            this.lateBinder1.BindingProperties.Add(propDatumVersandColumnName);
            this.lateBinder1.BindingProperties.Add(propDatumVersandValue);
            this.lateBinder1.BindingProperties.Add(propDatumVersandNullValue);
            this.lateBinder1.ConfigDialogLocation = new System.Drawing.Point(0, 0);
            this.lateBinder1.ConfigDialogSize = new System.Drawing.Size(697, 395);
            this.lateBinder1.EditOnSelect = false;
            // 
            // DataBaseSearch_Korrespondenz
            // 
            this.DataBaseSearch_Korrespondenz.EditPluginID = "";
            this.DataBaseSearch_Korrespondenz.NewPluginID = "";
            this.DataBaseSearch_Korrespondenz.Owner = this;
            this.DataBaseSearch_Korrespondenz.SearchDataSetConfig_Full = this.SearchDataSetDefinition_KorrespondenzFull;
            this.DataBaseSearch_Korrespondenz.Settings.CombiSearchColumns = new string[] {
        "Nachname,Betreff"};
            this.DataBaseSearch_Korrespondenz.Settings.ExtraViewControlType = IxvoTia.OfficeKit.Shared.DataBaseSearch.SearchSettings.ExtraView.OKTextBox;
            this.DataBaseSearch_Korrespondenz.Settings.ExtraViewSettings.ColumnName = "Text";
            this.DataBaseSearch_Korrespondenz.Settings.HeaderText = "Korrespondenz suchen";
            this.DataBaseSearch_Korrespondenz.Trigger.Add(this.searchTrigger_LetzterAnEmpfaenger);
            this.DataBaseSearch_Korrespondenz.Trigger.Add(this.searchTrigger_AnEmpfaenger);
            this.DataBaseSearch_Korrespondenz.Trigger.Add(this.searchTrigger_LetzterInhalt);
            this.DataBaseSearch_Korrespondenz.Trigger.Add(this.searchTrigger_AllCorrespondence);
            // 
            // SearchDataSetDefinition_KorrespondenzFull
            // 
            this.SearchDataSetDefinition_KorrespondenzFull.DisplayName = null;
            this.ownedSearchDefinitionExtender1.SetIsConnected(this.SearchDataSetDefinition_KorrespondenzFull, true);
            this.SearchDataSetDefinition_KorrespondenzFull.Owner = this;
            this.SearchDataSetDefinition_KorrespondenzFull.SearchSessionName = "KorrespondenzFull";
            this.SearchDataSetDefinition_KorrespondenzFull.Sorting = null;
            // 
            // searchTrigger_LetzterAnEmpfaenger
            // 
            this.searchTrigger_LetzterAnEmpfaenger.AutoOkWithOneResult = true;
            this.searchTrigger_LetzterAnEmpfaenger.ClickTrigger = this.LetzterAnEmpfaenger;
            this.searchTrigger_LetzterAnEmpfaenger.DropDownControl = this.LetzterAnEmpfaenger;
            this.searchTrigger_LetzterAnEmpfaenger.FastSearch = this.SearchDataSetDefinition_KorrespondenzTop;
            this.searchTrigger_LetzterAnEmpfaenger.UseFullSearch = false;
            this.searchTrigger_LetzterAnEmpfaenger.SearchResultDataAvailable += new OKDataBaseSearch.SearchTrigger.SearchResultDataAvailableEventHandler(this.searchTrigger_Korrespondenz_SearchResultDataAvailable);
            this.searchTrigger_LetzterAnEmpfaenger.BeforeSearchCall += new System.ComponentModel.CancelEventHandler(this.searchTrigger_LetzterAnEmpfaenger_BeforeSearchCall);
            // 
            // SearchDataSetDefinition_KorrespondenzTop
            // 
            this.SearchDataSetDefinition_KorrespondenzTop.DisplayName = null;
            this.ownedSearchDefinitionExtender1.SetIsConnected(this.SearchDataSetDefinition_KorrespondenzTop, true);
            this.SearchDataSetDefinition_KorrespondenzTop.Mode = IxvoTia.Wo5.GUITools.OKSearchDataSetDefinitionBase.SearchSessionMode.Top;
            this.SearchDataSetDefinition_KorrespondenzTop.Owner = this;
            this.SearchDataSetDefinition_KorrespondenzTop.RowCount = 5;
            this.SearchDataSetDefinition_KorrespondenzTop.SearchSessionName = "KorrespondenzFull";
            this.SearchDataSetDefinition_KorrespondenzTop.Sorting = new string[] {
        "TKorrespondenz.TouchDate,desc",
        "TKorrespondenz.KorrespondenzID,desc"};
            // 
            // searchTrigger_AnEmpfaenger
            // 
            this.searchTrigger_AnEmpfaenger.ClickTrigger = this.AnEmpfaenger;
            this.searchTrigger_AnEmpfaenger.FastSearch = this.okSearchDataSetDefinition_KorrespondenzFast;
            this.searchTrigger_AnEmpfaenger.UseFullSearch = false;
            this.searchTrigger_AnEmpfaenger.SearchResultDataAvailable += new OKDataBaseSearch.SearchTrigger.SearchResultDataAvailableEventHandler(this.searchTrigger_Korrespondenz_SearchResultDataAvailable);
            this.searchTrigger_AnEmpfaenger.BeforeSearchCall += new System.ComponentModel.CancelEventHandler(this.searchTrigger_AnEmpfaenger_BeforeSearchCall);
            // 
            // okSearchDataSetDefinition_KorrespondenzFast
            // 
            this.okSearchDataSetDefinition_KorrespondenzFast.DisplayName = null;
            this.ownedSearchDefinitionExtender1.SetIsConnected(this.okSearchDataSetDefinition_KorrespondenzFast, true);
            this.okSearchDataSetDefinition_KorrespondenzFast.Owner = this;
            this.okSearchDataSetDefinition_KorrespondenzFast.SearchSessionName = "KorrespondenzFast";
            this.okSearchDataSetDefinition_KorrespondenzFast.Sorting = null;
            // 
            // searchTrigger_LetzterInhalt
            // 
            this.searchTrigger_LetzterInhalt.ClickTrigger = this.LetzterInhalt;
            this.searchTrigger_LetzterInhalt.DropDownControl = this.LetzterInhalt;
            this.searchTrigger_LetzterInhalt.FastSearch = this.SearchDataSetDefinition_KorrespondenzTop;
            this.searchTrigger_LetzterInhalt.UseFullSearch = false;
            this.searchTrigger_LetzterInhalt.SearchResultDataAvailable += new OKDataBaseSearch.SearchTrigger.SearchResultDataAvailableEventHandler(this.searchTrigger_Korrespondenz_SearchResultDataAvailable);
            this.searchTrigger_LetzterInhalt.BeforeSearchCall += new System.ComponentModel.CancelEventHandler(this.searchTrigger_LetzterInhalt_BeforeSearchCall);
            // 
            // searchTrigger_AllCorrespondence
            // 
            this.searchTrigger_AllCorrespondence.ClickTrigger = this.AlleBriefeSuchen;
            this.searchTrigger_AllCorrespondence.SearchResultDataAvailable += new OKDataBaseSearch.SearchTrigger.SearchResultDataAvailableEventHandler(this.searchTrigger_Korrespondenz_SearchResultDataAvailable);
            this.searchTrigger_AllCorrespondence.BeforeSearchCall += new System.ComponentModel.CancelEventHandler(this.searchTrigger_AllCorrespondence_BeforeSearchCall);
            // 
            // DataBaseSearch_Templates
            // 
            this.DataBaseSearch_Templates.Owner = this;
            this.DataBaseSearch_Templates.SearchDataSetConfig_Full = this.okSearchDataSetDefinition_Standardbrief;
            this.DataBaseSearch_Templates.Settings.CombiSearchColumns = new string[] {
        "Schlüsselworte,Schlüsselworte,Schlüsselworte",
        "Betreff,Schlüsselworte",
        "Schlüsselworte,Betreff"};
            this.DataBaseSearch_Templates.Settings.ExtraViewControlType = IxvoTia.OfficeKit.Shared.DataBaseSearch.SearchSettings.ExtraView.OKTextBox;
            this.DataBaseSearch_Templates.Settings.ExtraViewSettings.ColumnName = "Text";
            this.DataBaseSearch_Templates.Settings.NewButtonSplitEntries = new string[] {
        ""};
            this.DataBaseSearch_Templates.Trigger.Add(this.searchTrigger_Standardbrief);
            // 
            // okSearchDataSetDefinition_Standardbrief
            // 
            this.okSearchDataSetDefinition_Standardbrief.DisplayName = null;
            this.ownedSearchDefinitionExtender1.SetIsConnected(this.okSearchDataSetDefinition_Standardbrief, true);
            this.okSearchDataSetDefinition_Standardbrief.Owner = this;
            this.okSearchDataSetDefinition_Standardbrief.SearchSessionName = "KorrespondenzTemplateFull";
            this.okSearchDataSetDefinition_Standardbrief.Sorting = null;
            // 
            // searchTrigger_Standardbrief
            // 
            this.searchTrigger_Standardbrief.ClickTrigger = this.StandardbriefSuchen;
            this.searchTrigger_Standardbrief.SearchResultDataAvailable += new OKDataBaseSearch.SearchTrigger.SearchResultDataAvailableEventHandler(this.searchTrigger_Standardbrief_SearchResultDataAvailable);
            this.searchTrigger_Standardbrief.BeforeSearchCall += new System.ComponentModel.CancelEventHandler(this.searchTrigger_Standardbrief_BeforeSearchCall);
            // 
            // ownedSearchDefinitionExtender1
            // 
            this.ownedSearchDefinitionExtender1.Owner = this;
            // 
            // KorrespondenzDiskret
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.ClientSize = new System.Drawing.Size(1008, 730);
            base.CreateTabPagesMenu = false;
            this.MaskViewMode = IxvoTia.OfficeKit.GUIBase.BaseForms.Wo5MaskOnlyInputWindow.ViewMode.Panel;
            this.Name = "KorrespondenzDiskret";
            this.OptimizedResolution = new System.Drawing.Size(1024, 1030);
            this.Text = "WinOffice pro 5.2  -  Mandant: ";
            this.OkNavigatorContent.EndInit();
            this.OkNavigatorContent.ResumeLayout(false);
            this.OkPanelContent.EndInit();
            this.OkPanelContent.ResumeLayout(false);
            this.OkHeaderGroupMain.Panel.ResumeLayout(false);
            this.OkHeaderGroupMain.Panel.PerformLayout();
            this.OkHeaderGroupMain.EndInit();
            this.OkHeaderGroupMain.ResumeLayout(false);
            this.OkPanelButtonBar.EndInit();
            this.OkPanelButtonBar.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.Kunde)).EndInit();
            this.SplitContainer.Panel1.ResumeLayout(false);
            this.SplitContainer.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.SplitContainer)).EndInit();
            this.SplitContainer.ResumeLayout(false);
            this.HGrpSchriftverkehrSuchen.Panel.ResumeLayout(false);
            this.HGrpSchriftverkehrSuchen.Panel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.HGrpSchriftverkehrSuchen)).EndInit();
            this.HGrpSchriftverkehrSuchen.ResumeLayout(false);
            this.HGrpKunde.Panel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.HGrpKunde)).EndInit();
            this.HGrpKunde.ResumeLayout(false);
            this.HGrpDokument.Panel.ResumeLayout(false);
            this.HGrpDokument.Panel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.HGrpDokument)).EndInit();
            this.HGrpDokument.ResumeLayout(false);
            this.SplitContainerEditor.Panel1.ResumeLayout(false);
            this.SplitContainerEditor.Panel1.PerformLayout();
            this.SplitContainerEditor.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.SplitContainerEditor)).EndInit();
            this.SplitContainerEditor.ResumeLayout(false);
            this.AnhaengeGrp.Panel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.AnhaengeGrp)).EndInit();
            this.AnhaengeGrp.ResumeLayout(false);
            this.Anhaenge.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.DataBaseSearch_Korrespondenz)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.DataBaseSearch_Templates)).EndInit();
            this.ResumeLayout(false);

		}
    }
}
