#pragma warning disable 1591
namespace IxvoTia.Wo5.Artikel
{
    using System;
    using System.Windows.Forms;
    using System.Drawing;
    using IxvoTia.OfficeKit.Krypton.Toolkit;
    using IxvoTia.OfficeKit.Krypton.Navigator;
    using IxvoTia.Wo5.GUITools;

    public sealed partial class ArtikelDiskret
    {
        #region  Vom Komponentendesigner generierter Code

        /// <summary>
        /// First part of the designer code: creates the controls and components, sets up the ones
        /// that InitializeComponentPart2 and InitializeComponentPart3 do not, and hands on to
        /// those two parts, which finish the layout and resume it.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.HGrpHauptdaten = new IxvoTia.Wo5.GUITools.OKHeaderGroupForMask();
            this.HGrpZusaetze = new IxvoTia.Wo5.GUITools.OKHeaderGroupForMask();
            this.HGrpLieferant = new IxvoTia.Wo5.GUITools.OKHeaderGroupForMask();
            this.HGrpKalkulation = new IxvoTia.Wo5.GUITools.OKHeaderGroupForMask();
            this.PageAllgemein = new IxvoTia.Wo5.GUITools.OKPage();
            this.PagePreiskalkulation = new IxvoTia.Wo5.GUITools.OKPage();
            this.MatchcodeLbl = new System.Windows.Forms.Label();
            this.EANCodeLbl = new System.Windows.Forms.Label();
            this.BruttoLbl = new System.Windows.Forms.Label();
            this.NettoLbl = new System.Windows.Forms.Label();
            this.EKLbl = new System.Windows.Forms.Label();
            this.BestandFreiLbl = new System.Windows.Forms.Label();
            this.MWStLbl = new System.Windows.Forms.Label();
            this.EinheitLbl = new System.Windows.Forms.Label();
            this.ArtikelnummerLbl = new System.Windows.Forms.Label();
            this.BezeichnungLbl = new System.Windows.Forms.Label();
            this.GruppenLbl = new System.Windows.Forms.Label();
            this.TiefeLbl = new System.Windows.Forms.Label();
            this.BreiteLbl = new System.Windows.Forms.Label();
            this.HoeheLbl = new System.Windows.Forms.Label();
            this.GewichtLbl = new System.Windows.Forms.Label();
            this.LagerortLbl = new System.Windows.Forms.Label();
            this.ArtikelnummerBeiLieferantLbl = new System.Windows.Forms.Label();
            this.MWSt1Lbl = new System.Windows.Forms.Label();
            this.EK1Lbl = new System.Windows.Forms.Label();
            this.FesterAufschlagLbl = new System.Windows.Forms.Label();
            this.MWStWert = new System.Windows.Forms.Label();
            this.MWStWert1 = new System.Windows.Forms.Label();
            this.KalkulationLbl = new System.Windows.Forms.Label();
            this.EANCodePruefzifferLbl = new System.Windows.Forms.Label();
            this.EANCodeErgebnisLbl = new System.Windows.Forms.Label();
            this.EANCodeStellenInfoLbl = new System.Windows.Forms.Label();
            this.EANCodePlusLbl = new System.Windows.Forms.Label();
            this.DecimalplacesLbl = new System.Windows.Forms.Label();
            this.KalkulationInfoLbl = new System.Windows.Forms.Label();
            this.VK5Lbl = new System.Windows.Forms.Label();
            this.VK4Lbl = new System.Windows.Forms.Label();
            this.VK3Lbl = new System.Windows.Forms.Label();
            this.VK2Lbl = new System.Windows.Forms.Label();
            this.VK1Lbl = new System.Windows.Forms.Label();
            this.BerechungsInfoLbl = new System.Windows.Forms.Label();
            this.FesterAufschlagInfoLbl = new System.Windows.Forms.Label();
            this.CalculateWeiterPreise = new System.Windows.Forms.Label();
            this.BestandFrei = new IxvoTia.Wo5.GUITools.OKFormatBox();
            this.Artikelnummer = new IxvoTia.Wo5.GUITools.OKTextboxLight();
            this.EK = new IxvoTia.Wo5.GUITools.OKFormatBox();
            this.Matchcode = new IxvoTia.Wo5.GUITools.OKTextboxLight();
            this.BruttoVK1 = new IxvoTia.Wo5.GUITools.OKFormatBox();
            this.NettoVK1 = new IxvoTia.Wo5.GUITools.OKFormatBox();
            this.NettoVK2 = new IxvoTia.Wo5.GUITools.OKFormatBox();
            this.NettoVK3 = new IxvoTia.Wo5.GUITools.OKFormatBox();
            this.NettoVK4 = new IxvoTia.Wo5.GUITools.OKFormatBox();
            this.NettoVK5 = new IxvoTia.Wo5.GUITools.OKFormatBox();
            this.BruttoVK2 = new IxvoTia.Wo5.GUITools.OKFormatBox();
            this.BruttoVK3 = new IxvoTia.Wo5.GUITools.OKFormatBox();
            this.BruttoVK4 = new IxvoTia.Wo5.GUITools.OKFormatBox();
            this.BruttoVK5 = new IxvoTia.Wo5.GUITools.OKFormatBox();
            this.Bezeichnung = new IxvoTia.Wo5.GUITools.OKTextboxLight();
            this.Einheit = new IxvoTia.Wo5.GUITools.OKCombobox();
            this.MWSt = new IxvoTia.Wo5.GUITools.OKCombobox();
            this.MWSt1 = new IxvoTia.Wo5.GUITools.OKCombobox();
            this.Lagerort = new IxvoTia.Wo5.GUITools.OKCombobox();
            this.Gruppen = new IxvoTia.Wo5.GUITools.OKCheckListBox();
            this.EANCode = new IxvoTia.Wo5.GUITools.OKTextboxLight();
            this.EANCodePruefziffer = new IxvoTia.Wo5.GUITools.OKTextboxLight();
            this.Tiefe = new IxvoTia.Wo5.GUITools.OKFormatBox();
            this.Hoehe = new IxvoTia.Wo5.GUITools.OKFormatBox();
            this.Breite = new IxvoTia.Wo5.GUITools.OKFormatBox();
            this.Gewicht = new IxvoTia.Wo5.GUITools.OKFormatBox();
            this.GruppenEdit = new IxvoTia.Wo5.GUITools.OKButton();
            this.PreisGruppenEdit = new IxvoTia.Wo5.GUITools.OKButton();
            this.BtnStandardPreisStufenEinlesen = new IxvoTia.Wo5.GUITools.OKButton();
            this.BtnVorhandeneErzeugen = new IxvoTia.Wo5.GUITools.OKButton();
            this.BtnAlleErzeugen = new IxvoTia.Wo5.GUITools.OKButton();
            this.BtnPreiseBerechnen = new IxvoTia.Wo5.GUITools.OKSplitButton();
            this.Lieferant = new IxvoTia.Wo5.GUITools.OKMaskSearch();
            this.ArtikelnummerBeiLieferant = new IxvoTia.Wo5.GUITools.OKTextboxLight();
            this.EK1 = new IxvoTia.Wo5.GUITools.OKFormatBox();
            this.Marge = new IxvoTia.Wo5.GUITools.OKFormatBox();
            this.Decimalplaces = new IxvoTia.Wo5.GUITools.OKNumericUpDown();
            this.GroupKalkulation = new IxvoTia.Wo5.GUITools.OKGroup();
            this.DGVKalkulation = new IxvoTia.Wo5.GUITools.OKGrid();
            this.PreisgruppeColumn = new IxvoTia.OfficeKit.Krypton.Toolkit.KryptonDataGridViewTextBoxColumn();
            this.ProzentVonEKColumn = new IxvoTia.Wo5.GUITools.OKPercentColumn();
            this.TriggerRowCalcColumn = new System.Windows.Forms.DataGridViewImageColumn();
            this.BE_Preis = new IxvoTia.Wo5.GUITools.OKBorderEdge();
            this.BtnSpecDefaultDecimalplaces = new IxvoTia.OfficeKit.Krypton.Toolkit.ButtonSpecAny();
            this.BtnSpcInfo = new IxvoTia.OfficeKit.Krypton.Toolkit.ButtonSpecAny();
            this.BtnSpcTiefeInfo = new IxvoTia.OfficeKit.Krypton.Toolkit.ButtonSpecAny();
            this.BtnSpcHoeheInfo = new IxvoTia.OfficeKit.Krypton.Toolkit.ButtonSpecAny();
            this.BtnSpcBreiteInfo = new IxvoTia.OfficeKit.Krypton.Toolkit.ButtonSpecAny();
            this.lateBinder1 = new IxvoTia.OfficeKit.Business.LateBinder();
            this.BestandDetailsToControlBinder = new IxvoTia.OfficeKit.Business.OKDetailBusinessObjectToControlBinder(this.components);
            this.VKDetailsToControlBinder = new IxvoTia.OfficeKit.Business.OKDetailBusinessObjectToControlBinder(this.components);
            this.EKDetailsToControlBinder = new IxvoTia.OfficeKit.Business.OKDetailBusinessObjectToControlBinder(this.components);
            this.ArtikelZusätzeToControlBinder = new IxvoTia.OfficeKit.Business.OKDetailBusinessObjectToControlBinder(this.components);
            this.DB_Bestand = new IxvoTia.OfficeKit.Business.OKDetailBusinessObjectToControlBinder.DetailBinding();
            this.DB_LagerOrt = new IxvoTia.OfficeKit.Business.OKDetailBusinessObjectToControlBinder.DetailBinding();
            this.DB_NettoVK1 = new IxvoTia.OfficeKit.Business.OKDetailBusinessObjectToControlBinder.DetailBinding();
            this.DB_BruttoVK1 = new IxvoTia.OfficeKit.Business.OKDetailBusinessObjectToControlBinder.DetailBinding();
            this.DB_EK = new IxvoTia.OfficeKit.Business.OKDetailBusinessObjectToControlBinder.DetailBinding();
            this.DB_Marge = new IxvoTia.OfficeKit.Business.OKDetailBusinessObjectToControlBinder.DetailBinding();
            this.DB_NummerDort = new IxvoTia.OfficeKit.Business.OKDetailBusinessObjectToControlBinder.DetailBinding();
            this.DB_LieferantID = new IxvoTia.OfficeKit.Business.OKDetailBusinessObjectToControlBinder.DetailBinding();
            this.DB_MatchCode = new IxvoTia.OfficeKit.Business.OKDetailBusinessObjectToControlBinder.DetailBinding();
            this.DB_EANCode = new IxvoTia.OfficeKit.Business.OKDetailBusinessObjectToControlBinder.DetailBinding();
            this.DB_Gewicht = new IxvoTia.OfficeKit.Business.OKDetailBusinessObjectToControlBinder.DetailBinding();
            this.DB_Breite = new IxvoTia.OfficeKit.Business.OKDetailBusinessObjectToControlBinder.DetailBinding();
            this.DB_Hoehe = new IxvoTia.OfficeKit.Business.OKDetailBusinessObjectToControlBinder.DetailBinding();
            this.DB_Tiefe = new IxvoTia.OfficeKit.Business.OKDetailBusinessObjectToControlBinder.DetailBinding();
            this.FixedSizeBindingList_PreisGruppe = new IxvoTia.OfficeKit.Business.BusinessGUI.OKFixedSizeDetailBindingList(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.OkNavigatorContent)).BeginInit();
            this.OkNavigatorContent.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.OkPanelContent)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.OkHeaderGroupMain)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.OkHeaderGroupMain.Panel)).BeginInit();
            this.OkHeaderGroupMain.Panel.SuspendLayout();
            this.OkHeaderGroupMain.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.OkPanelButtonBar)).BeginInit();
            this.OkPanelButtonBar.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.DGVKalkulation)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.Lieferant)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.FixedSizeBindingList_PreisGruppe)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.PageAllgemein)).BeginInit();
            this.PageAllgemein.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.HGrpZusaetze)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.HGrpZusaetze.Panel)).BeginInit();
            this.HGrpZusaetze.Panel.SuspendLayout();
            this.HGrpZusaetze.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.HGrpHauptdaten)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.HGrpHauptdaten.Panel)).BeginInit();
            this.HGrpHauptdaten.Panel.SuspendLayout();
            this.HGrpHauptdaten.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.PagePreiskalkulation)).BeginInit();
            this.PagePreiskalkulation.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.HGrpKalkulation)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.HGrpKalkulation.Panel)).BeginInit();
            this.HGrpKalkulation.Panel.SuspendLayout();
            this.HGrpKalkulation.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.GroupKalkulation)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.GroupKalkulation.Panel)).BeginInit();
            this.GroupKalkulation.Panel.SuspendLayout();
            this.GroupKalkulation.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.HGrpLieferant)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.HGrpLieferant.Panel)).BeginInit();
            this.HGrpLieferant.Panel.SuspendLayout();
            this.HGrpLieferant.SuspendLayout();
            this.SuspendLayout();
            // 
            // OkNavigatorContent
            // 
            this.OkNavigatorContent.Pages.AddRange(new IxvoTia.OfficeKit.Krypton.Navigator.KryptonPage[] {
            this.PageAllgemein,
            this.PagePreiskalkulation});
            // 
            // Artikelnummer
            // 
            this.Artikelnummer.Location = new System.Drawing.Point(108, 26);
            this.Artikelnummer.MarkTextOnEnter = true;
            this.Artikelnummer.Name = "Artikelnummer";
            this.Artikelnummer.Size = new System.Drawing.Size(200, 20);
            this.Artikelnummer.TabIndex = 0;
            this.Artikelnummer.TabOnEnterKey = true;
            // 
            // Bezeichnung
            // 
            this.Bezeichnung.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.Bezeichnung.Location = new System.Drawing.Point(108, 48);
            this.Bezeichnung.Multiline = true;
            this.Bezeichnung.Name = "Bezeichnung";
            this.Bezeichnung.Size = new System.Drawing.Size(360, 180);
            this.Bezeichnung.TabIndex = 1;
            // 
            // Einheit
            // 
            this.Einheit.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.Einheit.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.Einheit.Location = new System.Drawing.Point(108, 236);
            this.Einheit.Name = "Einheit";
            this.Einheit.Size = new System.Drawing.Size(114, 21);
            this.Einheit.TabIndex = 2;
            // 
            // MWSt
            // 
            this.MWSt.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.MWSt.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.MWSt.Location = new System.Drawing.Point(58, 429);
            this.MWSt.Name = "MWSt";
            this.MWSt.Size = new System.Drawing.Size(81, 21);
            this.MWSt.TabIndex = 5;
            // 
            // MWStWert
            // 
            this.MWStWert.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.MWStWert.BackColor = System.Drawing.Color.Transparent;
            this.MWStWert.Location = new System.Drawing.Point(140, 430);
            this.MWStWert.Name = "MWStWert";
            this.MWStWert.Size = new System.Drawing.Size(60, 19);
            this.MWStWert.TabIndex = 0;
            this.MWStWert.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // Lagerort
            // 
            this.Lagerort.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.Lagerort.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.Lagerort.Location = new System.Drawing.Point(108, 290);
            this.Lagerort.Name = "Lagerort";
            this.Lagerort.Size = new System.Drawing.Size(114, 21);
            this.Lagerort.TabIndex = 4;
            // 
            // EK
            // 
            this.EK.Format = IxvoTia.Wo5.GUITools.FormatTyp.Currency;
            this.EK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.EK.Location = new System.Drawing.Point(58, 351);
            this.EK.MarkTextOnEnter = true;
            this.EK.Name = "EK";
            this.EK.PersistedGlobalSettings = this.PersistedGlobalSettings;
            this.EK.Size = new System.Drawing.Size(81, 20);
            this.EK.TabIndex = 6;
            this.EK.TabOnEnterKey = true;
            this.EK.ValueText = 0;
            this.EK.TextChanged += new System.EventHandler(this.EK_TextChanged);
            // 
            // NettoVK1
            // 
            this.NettoVK1.Format = IxvoTia.Wo5.GUITools.FormatTyp.Currency;
            this.NettoVK1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.NettoVK1.Location = new System.Drawing.Point(58, 406);
            this.NettoVK1.MarkTextOnEnter = true;
            this.NettoVK1.Name = "NettoVK1";
            this.NettoVK1.PersistedGlobalSettings = this.PersistedGlobalSettings;
            this.NettoVK1.Size = new System.Drawing.Size(81, 20);
            this.NettoVK1.TabIndex = 7;
            this.NettoVK1.TabOnEnterKey = true;
            this.NettoVK1.ValueText = 0;
            // 
            // BruttoVK1
            // 
            this.BruttoVK1.Format = IxvoTia.Wo5.GUITools.FormatTyp.Currency;
            this.BruttoVK1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.BruttoVK1.Location = new System.Drawing.Point(58, 452);
            this.BruttoVK1.MarkTextOnEnter = true;
            this.BruttoVK1.Name = "BruttoVK1";
            this.BruttoVK1.PersistedGlobalSettings = this.PersistedGlobalSettings;
            this.BruttoVK1.Size = new System.Drawing.Size(81, 20);
            this.BruttoVK1.TabIndex = 8;
            this.BruttoVK1.TabOnEnterKey = true;
            this.BruttoVK1.ValueText = 0;
            // 
            // Matchcode
            // 
            this.Matchcode.Location = new System.Drawing.Point(113, 26);
            this.Matchcode.MarkTextOnEnter = true;
            this.Matchcode.Name = "Matchcode";
            this.Matchcode.Size = new System.Drawing.Size(128, 20);
            this.Matchcode.TabIndex = 0;
            this.Matchcode.TabOnEnterKey = true;
            // 
            // EANCode
            // 
            this.EANCode.Chars_Allowed = "0123456789";
            this.EANCode.Location = new System.Drawing.Point(113, 84);
            this.EANCode.MarkTextOnEnter = true;
            this.EANCode.Name = "EANCode";
            this.EANCode.Size = new System.Drawing.Size(128, 20);
            this.EANCode.TabIndex = 1;
            this.EANCode.TabOnEnterKey = true;
            // 
            // Gewicht
            // 
            this.Gewicht.AllowButtonSpecToolTips = true;
            this.Gewicht.ButtonSpecs.AddRange(new IxvoTia.OfficeKit.Krypton.Toolkit.ButtonSpecAny[] {
            this.BtnSpcInfo});
            this.Gewicht.Format = IxvoTia.Wo5.GUITools.FormatTyp.Weight_Kg;
            this.Gewicht.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.Gewicht.Location = new System.Drawing.Point(116, 218);
            this.Gewicht.MarkTextOnEnter = true;
            this.Gewicht.Name = "Gewicht";
            this.Gewicht.PersistedGlobalSettings = this.PersistedGlobalSettings;
            this.Gewicht.Size = new System.Drawing.Size(100, 20);
            this.Gewicht.TabIndex = 2;
            this.Gewicht.TabOnEnterKey = true;
            this.Gewicht.ValueText = 0;
            // 
            // Breite
            // 
            this.Breite.AllowButtonSpecToolTips = true;
            this.Breite.ButtonSpecs.AddRange(new IxvoTia.OfficeKit.Krypton.Toolkit.ButtonSpecAny[] {
            this.BtnSpcBreiteInfo});
            this.Breite.Format = IxvoTia.Wo5.GUITools.FormatTyp.Float;
            this.Breite.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.Breite.Location = new System.Drawing.Point(116, 249);
            this.Breite.MarkTextOnEnter = true;
            this.Breite.Name = "Breite";
            this.Breite.PersistedGlobalSettings = this.PersistedGlobalSettings;
            this.Breite.Size = new System.Drawing.Size(100, 20);
            this.Breite.TabIndex = 3;
            this.Breite.TabOnEnterKey = true;
            this.Breite.ValueText = 0;
            // 
            // Tiefe
            // 
            this.Tiefe.AllowButtonSpecToolTips = true;
            this.Tiefe.ButtonSpecs.AddRange(new IxvoTia.OfficeKit.Krypton.Toolkit.ButtonSpecAny[] {
            this.BtnSpcTiefeInfo});
            this.Tiefe.Format = IxvoTia.Wo5.GUITools.FormatTyp.Float;
            this.Tiefe.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.Tiefe.Location = new System.Drawing.Point(116, 294);
            this.Tiefe.MarkTextOnEnter = true;
            this.Tiefe.Name = "Tiefe";
            this.Tiefe.PersistedGlobalSettings = this.PersistedGlobalSettings;
            this.Tiefe.Size = new System.Drawing.Size(100, 20);
            this.Tiefe.TabIndex = 5;
            this.Tiefe.TabOnEnterKey = true;
            this.Tiefe.ValueText = 0;
            // 
            // BtnSpcInfo
            // 
            this.BtnSpcInfo.Image = global::IxvoTia.Wo5.Artikel.Properties.Resources.InfoVista_16;
            this.BtnSpcInfo.Style = IxvoTia.OfficeKit.Krypton.Toolkit.PaletteButtonStyle.ButtonSpec;
            this.BtnSpcInfo.ToolTipBody = "Der Inhalt dieses Feldes wird im Moment\r\nnicht weiterverarbeitet.\r\n\r\nSie können aber d" +
                "ie Daten für eine \r\nkommende Version schon eingeben.";
            this.BtnSpcInfo.ToolTipStyle = IxvoTia.OfficeKit.Krypton.Toolkit.LabelStyle.InfoHeading;
            this.BtnSpcInfo.ToolTipTitle = "Keine Weiterverarbeitung";
            // 
            // BtnSpcBreiteInfo
            // 
            this.BtnSpcBreiteInfo.Image = global::IxvoTia.Wo5.Artikel.Properties.Resources.InfoVista_16;
            this.BtnSpcBreiteInfo.Style = IxvoTia.OfficeKit.Krypton.Toolkit.PaletteButtonStyle.ButtonSpec;
            this.BtnSpcBreiteInfo.ToolTipBody = "Der Inhalt dieses Feldes wird im Moment\r\nnicht weiterverarbeitet.\r\n\r\nSie können aber d" +
                "ie Daten für eine \r\nkommende Version schon eingeben.";
            this.BtnSpcBreiteInfo.ToolTipStyle = IxvoTia.OfficeKit.Krypton.Toolkit.LabelStyle.InfoHeading;
            this.BtnSpcBreiteInfo.ToolTipTitle = "Keine Weiterverarbeitung";
            // 
            // BtnSpcTiefeInfo
            // 
            this.BtnSpcTiefeInfo.Image = global::IxvoTia.Wo5.Artikel.Properties.Resources.InfoVista_16;
            this.BtnSpcTiefeInfo.Style = IxvoTia.OfficeKit.Krypton.Toolkit.PaletteButtonStyle.ButtonSpec;
            this.BtnSpcTiefeInfo.ToolTipBody = "Der Inhalt dieses Feldes wird im Moment\r\nnicht weiterverarbeitet.\r\n\r\nSie können aber d" +
                "ie Daten für eine \r\nkommende Version schon eingeben.";
            this.BtnSpcTiefeInfo.ToolTipStyle = IxvoTia.OfficeKit.Krypton.Toolkit.LabelStyle.InfoHeading;
            // 
            // EK1
            // 
            this.EK1.Format = IxvoTia.Wo5.GUITools.FormatTyp.Currency;
            this.EK1.Location = new System.Drawing.Point(150, 41);
            this.EK1.MarkTextOnEnter = true;
            this.EK1.Name = "EK1";
            this.EK1.PersistedGlobalSettings = this.PersistedGlobalSettings;
            this.EK1.Size = new System.Drawing.Size(120, 20);
            this.EK1.TabIndex = 0;
            this.EK1.TabOnEnterKey = true;
            this.EK1.ValueText = 0;
            // 
            // MWSt1
            // 
            this.MWSt1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.MWSt1.Location = new System.Drawing.Point(352, 41);
            this.MWSt1.Name = "MWSt1";
            this.MWSt1.Size = new System.Drawing.Size(100, 21);
            this.MWSt1.TabIndex = 1;
            // 
            // MWStWert1
            // 
            this.MWStWert1.BackColor = System.Drawing.Color.Transparent;
            this.MWStWert1.Location = new System.Drawing.Point(457, 42);
            this.MWStWert1.Name = "MWStWert1";
            this.MWStWert1.Size = new System.Drawing.Size(60, 19);
            this.MWStWert1.TabIndex = 0;
            this.MWStWert1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // Marge
            // 
            this.Marge.Format = IxvoTia.Wo5.GUITools.FormatTyp.Currency;
            this.Marge.Location = new System.Drawing.Point(150, 66);
            this.Marge.MarkTextOnEnter = true;
            this.Marge.Name = "Marge";
            this.Marge.PersistedGlobalSettings = this.PersistedGlobalSettings;
            this.Marge.Size = new System.Drawing.Size(120, 20);
            this.Marge.TabIndex = 2;
            this.Marge.TabOnEnterKey = true;
            this.Marge.ValueText = 0;
            // 
            // Decimalplaces
            // 
            this.Decimalplaces.ButtonSpecs.AddRange(new IxvoTia.OfficeKit.Krypton.Toolkit.ButtonSpecAny[] {
            this.BtnSpecDefaultDecimalplaces});
            this.Decimalplaces.Location = new System.Drawing.Point(150, 263);
            this.Decimalplaces.Maximum = new decimal(new int[] {
            4,
            0,
            0,
            0});
            this.Decimalplaces.Name = "Decimalplaces";
            this.Decimalplaces.Size = new System.Drawing.Size(150, 21);
            this.Decimalplaces.TabIndex = 4;
            this.Decimalplaces.Value = new decimal(new int[] {
            2,
            0,
            0,
            0});
            this.Decimalplaces.ValueChanged += new System.EventHandler(this.Decimalplaces_ValueChanged);
            // 
            // BtnSpecDefaultDecimalplaces
            // 
            this.BtnSpecDefaultDecimalplaces.Style = IxvoTia.OfficeKit.Krypton.Toolkit.PaletteButtonStyle.ButtonSpec;
            this.BtnSpecDefaultDecimalplaces.Text = "Standard";
            this.BtnSpecDefaultDecimalplaces.ToolTipTitle = "Standard-Nachkommastellen einlesen";
            // 
            // GroupKalkulation
            // 
            this.GroupKalkulation.Location = new System.Drawing.Point(150, 121);
            this.GroupKalkulation.Name = "GroupKalkulation";
            this.GroupKalkulation.Size = new System.Drawing.Size(483, 134);
            this.GroupKalkulation.TabIndex = 3;
            // 
            // DGVKalkulation
            // 
            this.DGVKalkulation.AllowUserToAddRows = false;
            this.DGVKalkulation.AllowUserToDeleteRows = false;
            this.DGVKalkulation.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.PreisgruppeColumn,
            this.ProzentVonEKColumn,
            this.TriggerRowCalcColumn});
            this.DGVKalkulation.Dock = System.Windows.Forms.DockStyle.Fill;
            this.DGVKalkulation.Name = "DGVKalkulation";
            this.DGVKalkulation.TabIndex = 0;
            this.DGVKalkulation.VirtualMode = true;
            this.DGVKalkulation.CellMouseClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.DGVKalkulation_CellMouseClick);
            this.DGVKalkulation.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.DGVKalkulation_CellValueChanged);
            this.DGVKalkulation.CellValueNeeded += new System.Windows.Forms.DataGridViewCellValueEventHandler(this.DGVKalkulation_CellValueNeeded);
            this.DGVKalkulation.CellValuePushed += new System.Windows.Forms.DataGridViewCellValueEventHandler(this.DGVKalkulation_CellValuePushed);
            // 
            // PreisgruppeColumn
            // 
            this.PreisgruppeColumn.HeaderText = "Preisgruppe";
            this.PreisgruppeColumn.Name = "PreisgruppeColumn";
            this.PreisgruppeColumn.ReadOnly = true;
            this.PreisgruppeColumn.Width = 120;
            // 
            // ProzentVonEKColumn
            // 
            this.ProzentVonEKColumn.HeaderText = "% von EK";
            this.ProzentVonEKColumn.Name = "ProzentVonEKColumn";
            this.ProzentVonEKColumn.Width = 80;
            // 
            // TriggerRowCalcColumn
            // 
            this.TriggerRowCalcColumn.HeaderText = "";
            this.TriggerRowCalcColumn.Image = global::IxvoTia.Wo5.Artikel.Properties.Resources.Edit_16;
            this.TriggerRowCalcColumn.Name = "TriggerRowCalcColumn";
            this.TriggerRowCalcColumn.ToolTipText = "Preise dieser Preisgruppe berechnen";
            this.TriggerRowCalcColumn.Width = 24;
            // 
            // Lieferant
            // 
            this.Lieferant.Location = new System.Drawing.Point(15, 15);
            this.Lieferant.Name = "Lieferant";
            this.Lieferant.SearchMode = IxvoTia.Wo5.GUITools.OKMaskSearch.Search.Lieferant;
            this.Lieferant.ShowMode = IxvoTia.Wo5.GUITools.OKMaskSearch.Mode.search_not_editable_with_clearbutton;
            this.Lieferant.ViewMode = IxvoTia.Wo5.GUITools.OKMaskSearch.View.Info;
            this.Lieferant.Size = new System.Drawing.Size(450, 105);
            this.Lieferant.TabIndex = 0;
            // 
            // ArtikelnummerBeiLieferant
            // 
            this.ArtikelnummerBeiLieferant.Location = new System.Drawing.Point(186, 128);
            this.ArtikelnummerBeiLieferant.MarkTextOnEnter = true;
            this.ArtikelnummerBeiLieferant.Name = "ArtikelnummerBeiLieferant";
            this.ArtikelnummerBeiLieferant.Size = new System.Drawing.Size(200, 20);
            this.ArtikelnummerBeiLieferant.TabIndex = 1;
            this.ArtikelnummerBeiLieferant.TabOnEnterKey = true;
            // 
            // BestandDetailsToControlBinder
            // 
            this.DB_Bestand.ColumnName = "BestandFrei";
            this.DB_Bestand.Owner = this.BestandDetailsToControlBinder;
            this.BestandDetailsToControlBinder.ExposedBindingDetails.Add(this.DB_Bestand);
            this.DB_LagerOrt.ColumnName = "LagerOrt_FixedChoiceID";
            // no place: the reserved first row of the places (the list's first entry)
            this.DB_LagerOrt.NullValue = 1;
            this.DB_LagerOrt.Owner = this.BestandDetailsToControlBinder;
            this.BestandDetailsToControlBinder.ExposedBindingDetails.Add(this.DB_LagerOrt);
            // 
            // VKDetailsToControlBinder
            // 
            this.DB_NettoVK1.ColumnName = "Netto";
            this.DB_NettoVK1.Owner = this.VKDetailsToControlBinder;
            this.VKDetailsToControlBinder.ExposedBindingDetails.Add(this.DB_NettoVK1);
            this.DB_BruttoVK1.ColumnName = "Brutto";
            this.DB_BruttoVK1.Owner = this.VKDetailsToControlBinder;
            this.VKDetailsToControlBinder.ExposedBindingDetails.Add(this.DB_BruttoVK1);
            this.DB_NettoVK1.ValueObjectChanged += new System.EventHandler(this.NettoVK1_ValueObjectChanged);
            this.DB_BruttoVK1.ValueObjectChanged += new System.EventHandler(this.BruttoVK1_ValueObjectChanged);
            // 
            // EKDetailsToControlBinder
            // 
            this.DB_EK.ColumnName = "Netto";
            this.DB_EK.Owner = this.EKDetailsToControlBinder;
            this.EKDetailsToControlBinder.ExposedBindingDetails.Add(this.DB_EK);
            this.DB_Marge.ColumnName = "Marge";
            this.DB_Marge.Owner = this.EKDetailsToControlBinder;
            this.EKDetailsToControlBinder.ExposedBindingDetails.Add(this.DB_Marge);
            this.DB_NummerDort.ColumnName = "Nummer";
            this.DB_NummerDort.Owner = this.EKDetailsToControlBinder;
            this.EKDetailsToControlBinder.ExposedBindingDetails.Add(this.DB_NummerDort);
            this.DB_LieferantID.ColumnName = "PersonID";
            this.DB_LieferantID.Owner = this.EKDetailsToControlBinder;
            this.EKDetailsToControlBinder.ExposedBindingDetails.Add(this.DB_LieferantID);
            this.DB_EK.ValueObjectChanged += new System.EventHandler(this.EK_ValueObjectChanged);
            this.DB_Marge.ValueObjectChanged += new System.EventHandler(this.Marge_ValueObjectChanged);
            // 
            // ArtikelZusätzeToControlBinder
            // 
            this.DB_MatchCode.ColumnName = "MatchCode";
            this.DB_MatchCode.Owner = this.ArtikelZusätzeToControlBinder;
            this.ArtikelZusätzeToControlBinder.ExposedBindingDetails.Add(this.DB_MatchCode);
            this.DB_EANCode.ColumnName = "EANCode";
            this.DB_EANCode.Owner = this.ArtikelZusätzeToControlBinder;
            this.ArtikelZusätzeToControlBinder.ExposedBindingDetails.Add(this.DB_EANCode);
            this.DB_Gewicht.ColumnName = "Gewicht";
            this.DB_Gewicht.Owner = this.ArtikelZusätzeToControlBinder;
            this.ArtikelZusätzeToControlBinder.ExposedBindingDetails.Add(this.DB_Gewicht);
            this.DB_Breite.ColumnName = "Breite";
            this.DB_Breite.Owner = this.ArtikelZusätzeToControlBinder;
            this.ArtikelZusätzeToControlBinder.ExposedBindingDetails.Add(this.DB_Breite);
            this.DB_Hoehe.ColumnName = "Hoehe";
            this.DB_Hoehe.Owner = this.ArtikelZusätzeToControlBinder;
            this.ArtikelZusätzeToControlBinder.ExposedBindingDetails.Add(this.DB_Hoehe);
            this.DB_Tiefe.ColumnName = "Tiefe";
            this.DB_Tiefe.Owner = this.ArtikelZusätzeToControlBinder;
            this.ArtikelZusätzeToControlBinder.ExposedBindingDetails.Add(this.DB_Tiefe);
            this.InitializeComponentPart2();
            this.InitializeComponentPart3();
        }

        #endregion
    }
}
#pragma warning restore 1591
