using System;
using System.Windows.Forms;

using IxvoTia.Wo5.Personen.Properties;

using IxvoTia.OfficeKit.GUIBase.BaseForms;
using IxvoTia.OfficeKit.Krypton.Toolkit;
using static IxvoTia.OfficeKit.UserAccessRights;

using IxvoTia.Wo5.GUITools;

namespace IxvoTia.Wo5.Personen
{
    public sealed partial class PersonVerwaltung : OfficeKit.GUIBase.BaseForms.Wo5MasterDetailFiltered
	{

		#region initialization

		/// <summary>
		/// Both master grids run in virtual mode and get their values through CellValueNeeded;
		/// every detail page starts hidden.
		/// </summary>
		private void InitializeComponent()
		{
            IxvoTia.Wo5.GUITools.OKGridBase.SortByColumnInfoProviderSetup sortByColumnInfoProviderSetup1 = new IxvoTia.Wo5.GUITools.OKGridBase.SortByColumnInfoProviderSetup();
            IxvoTia.Wo5.GUITools.OKGridBase.SortByColumnInfoProviderSetup sortByColumnInfoProviderSetup2 = new IxvoTia.Wo5.GUITools.OKGridBase.SortByColumnInfoProviderSetup();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            this.PageDetailStammdatenFremd = new IxvoTia.Wo5.GUITools.OKPage();
            this.LPDetailStammdatenFremd = new System.Windows.Forms.TableLayoutPanel();
            this.GFremdUmsaetze = new IxvoTia.Wo5.GUITools.OKGroup();
            this.DetailOffenePostenSimpleLbl = new IxvoTia.Wo5.GUITools.OKLabel();
            this.DGVDetailOffenePostenSimple = new IxvoTia.Wo5.GUITools.OKGrid();
            this.HDetailFremdOffenePosten = new IxvoTia.Wo5.GUITools.OKHeader();
            this.RtfDetailFremdHauptdaten = new IxvoTia.Wo5.GUITools.OKRichTextBox();
            this.HDetailFremdZusaetze = new IxvoTia.Wo5.GUITools.OKHeader();
            this.HDetailFremdLieferdaten = new IxvoTia.Wo5.GUITools.OKHeader();
            this.HDetailFremdHauptdaten = new IxvoTia.Wo5.GUITools.OKHeader();
            this.HDetailFremdBemerkungen = new IxvoTia.Wo5.GUITools.OKHeader();
            this.RtfDetailFremdLieferdaten = new IxvoTia.Wo5.GUITools.OKRichTextBox();
            this.RtfDetailFremdZusaetze = new IxvoTia.Wo5.GUITools.OKRichTextBox();
            this.RtfDetailFremdBemerkungen = new IxvoTia.Wo5.GUITools.OKRichTextBox();
            this.HDetailFremdKonto = new IxvoTia.Wo5.GUITools.OKHeader();
            this.RtfDetailFremdKonto = new IxvoTia.Wo5.GUITools.OKRichTextBox();
            this.OkNavigatorDetail = new IxvoTia.Wo5.GUITools.OKNavigator();
            this.PageDetailVorgaenge = new IxvoTia.Wo5.GUITools.OKPage();
            this.DetailVorgaengeLbl = new IxvoTia.Wo5.GUITools.OKLabel();
            this.DGVDetailVorgaenge = new IxvoTia.Wo5.GUITools.OKGrid();
            this.PageDetailKorrespondenz = new IxvoTia.Wo5.GUITools.OKPage();
            this.LPDetailKorrespondenz = new System.Windows.Forms.TableLayoutPanel();
            this.RtfDetailKorrespondenz = new IxvoTia.Wo5.GUITools.OKRichTextBox();
            this.DGVDetailKorrespondenz = new IxvoTia.Wo5.GUITools.OKGrid();
            this.HDetailKorrespondenz = new IxvoTia.Wo5.GUITools.OKHeader();
            this.RtfDetailKurzBrief = new IxvoTia.Wo5.GUITools.OKRichTextBox();
            this.PageDetailUmsaetze = new IxvoTia.Wo5.GUITools.OKPage();
            this.DetailUmsaetzeLbl = new IxvoTia.Wo5.GUITools.OKLabel();
            this.PanelFuss = new IxvoTia.Wo5.GUITools.OKPanel();
            this.SumZahlungsbetraegeLbl = new System.Windows.Forms.Label();
            this.SumZahlungsbetraege = new IxvoTia.Wo5.GUITools.OKTextboxLight();
            this.SumNettoerloeseLbl = new System.Windows.Forms.Label();
            this.SumNettoerloese = new IxvoTia.Wo5.GUITools.OKTextboxLight();
            this.DGVDetailUmsaetze = new IxvoTia.Wo5.GUITools.OKGrid();
            this.PageDetailArtikel0 = new IxvoTia.Wo5.GUITools.OKPage();
            this.DetailArtikel0Lbl = new IxvoTia.Wo5.GUITools.OKLabel();
            this.DGVDetailArtikel0 = new IxvoTia.Wo5.GUITools.OKGrid();
            this.PageDetailArtikel = new IxvoTia.Wo5.GUITools.OKPage();
            this.DGVDetailArtikel1 = new IxvoTia.Wo5.GUITools.OKGrid();
            this.DetailArtikelLbl = new IxvoTia.Wo5.GUITools.OKLabel();
            this.DGVDetailArtikel = new IxvoTia.Wo5.GUITools.OKGrid();
            this.PageDetailKundenVonV = new IxvoTia.Wo5.GUITools.OKPage();
            this.DetailKundenVonVLbl = new IxvoTia.Wo5.GUITools.OKLabel();
            this.DGVDetailKundenVonV = new IxvoTia.Wo5.GUITools.OKGrid();
            this.PageDetailOffenePosten = new IxvoTia.Wo5.GUITools.OKPage();
            this.DetailOffenePostenLbl = new IxvoTia.Wo5.GUITools.OKLabel();
            this.DGVDetailOffenePosten = new IxvoTia.Wo5.GUITools.OKGrid();
            this.PageDetailStammdatenEigen = new IxvoTia.Wo5.GUITools.OKPage();
            this.LPDetailStammdatenEigen = new System.Windows.Forms.TableLayoutPanel();
            this.RtfDetailEigenHauptdaten = new IxvoTia.Wo5.GUITools.OKRichTextBox();
            this.HDetailEigenZusaetze = new IxvoTia.Wo5.GUITools.OKHeader();
            this.HDetailEigenLogo = new IxvoTia.Wo5.GUITools.OKHeader();
            this.HDetailEigenHauptdaten = new IxvoTia.Wo5.GUITools.OKHeader();
            this.RtfDetailEigenZusaetze = new IxvoTia.Wo5.GUITools.OKRichTextBox();
            this.HDetailEigenKonten = new IxvoTia.Wo5.GUITools.OKHeader();
            this.RtfDetailEigenKonto = new IxvoTia.Wo5.GUITools.OKRichTextBox();
            this.GEigenLogo = new IxvoTia.Wo5.GUITools.OKGroup();
            this.PBEigenLogo = new IxvoTia.Wo5.GUITools.OKLogoBox();
            this.PageDetailVerknuepfteDateien = new OfficeKit.Krypton.Navigator.KryptonPage();
            this.DGVDetailVerknuepfteDateien = new IxvoTia.Wo5.GUITools.OKGridLight();
            this.colDateiName = new IxvoTia.OfficeKit.Krypton.Toolkit.KryptonDataGridViewTextBoxColumn();
            this.colDateiTyp = new IxvoTia.OfficeKit.Krypton.Toolkit.KryptonDataGridViewTextBoxColumn();
            this.colDateiVerknuepfungsDatum = new IxvoTia.Wo5.GUITools.OKDateColumn();
            this.colDateiPath = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.DetailVerknuepfteDateienLbl = new IxvoTia.Wo5.GUITools.OKLabel();
            this.CmdNewDetail = new IxvoTia.Wo5.GUITools.OKCommand();
            this.ContextMenuDetail = new IxvoTia.Wo5.GUITools.OKContextMenu();
            this.CmdEditDetail = new IxvoTia.Wo5.GUITools.OKCommand();
            this.CmdDeleteDetail = new IxvoTia.Wo5.GUITools.OKCommand();
            this.CmdPrintDetail = new IxvoTia.Wo5.GUITools.OKCommand();
            this.DGVMainPersonenFremd = new IxvoTia.Wo5.GUITools.OKGrid();
            this.BewertungPic = new System.Windows.Forms.DataGridViewImageColumn();
            this.DGVMainPersonenEigen = new IxvoTia.Wo5.GUITools.OKGrid();
            this.IsStandard = new System.Windows.Forms.DataGridViewImageColumn();
            this.CmdSetEigenAsStandard = new IxvoTia.Wo5.GUITools.OKCommand();
            this.OkDetailButtonBar = new IxvoTia.Wo5.GUITools.OKGroup();
            this.LblFilterDetailInfo = new System.Windows.Forms.Label();
            this.BtnFilterDetail = new IxvoTia.Wo5.GUITools.OKSplitButton();
            this.CmdFilterDetail = new IxvoTia.Wo5.GUITools.OKCommand();
            this.BtnDetailsInfo = new System.Windows.Forms.Label();
            this.BtnPrintDetail = new IxvoTia.Wo5.GUITools.OKButton();
            this.BtnDeleteDetail = new IxvoTia.Wo5.GUITools.OKButton();
            this.BtnEditDetail = new IxvoTia.Wo5.GUITools.OKButton();
            this.BtnNewDetail = new IxvoTia.Wo5.GUITools.OKButton();
            this.OkBtnSetEigenAsStandard = new IxvoTia.Wo5.GUITools.OKButton();
            ((System.ComponentModel.ISupportInitialize)(this.OkSplitContainerMasterDetail)).BeginInit();
            this.OkSplitContainerMasterDetail.Panel1.SuspendLayout();
            this.OkSplitContainerMasterDetail.Panel2.SuspendLayout();
            this.OkSplitContainerMasterDetail.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.OkNavigatorContent)).BeginInit();
            this.OkNavigatorContent.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.OkHeaderGroupMain)).BeginInit();
            this.OkHeaderGroupMain.Panel.SuspendLayout();
            this.OkHeaderGroupMain.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.OkPanelButtonBar)).BeginInit();
            this.OkPanelButtonBar.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.PageDetailStammdatenFremd)).BeginInit();
            this.PageDetailStammdatenFremd.SuspendLayout();
            this.LPDetailStammdatenFremd.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.GFremdUmsaetze)).BeginInit();
            this.GFremdUmsaetze.Panel.SuspendLayout();
            this.GFremdUmsaetze.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.DGVDetailOffenePostenSimple)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.OkNavigatorDetail)).BeginInit();
            this.OkNavigatorDetail.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.PageDetailVorgaenge)).BeginInit();
            this.PageDetailVorgaenge.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.DGVDetailVorgaenge)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.PageDetailKorrespondenz)).BeginInit();
            this.PageDetailKorrespondenz.SuspendLayout();
            this.LPDetailKorrespondenz.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.DGVDetailKorrespondenz)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.PageDetailUmsaetze)).BeginInit();
            this.PageDetailUmsaetze.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.PanelFuss)).BeginInit();
            this.PanelFuss.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.DGVDetailUmsaetze)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.PageDetailArtikel0)).BeginInit();
            this.PageDetailArtikel0.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.DGVDetailArtikel0)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.PageDetailArtikel)).BeginInit();
            this.PageDetailArtikel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.DGVDetailArtikel1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.DGVDetailArtikel)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.PageDetailKundenVonV)).BeginInit();
            this.PageDetailKundenVonV.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.DGVDetailKundenVonV)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.PageDetailOffenePosten)).BeginInit();
            this.PageDetailOffenePosten.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.DGVDetailOffenePosten)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.PageDetailStammdatenEigen)).BeginInit();
            this.PageDetailStammdatenEigen.SuspendLayout();
            this.LPDetailStammdatenEigen.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.GEigenLogo)).BeginInit();
            this.GEigenLogo.Panel.SuspendLayout();
            this.GEigenLogo.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.PBEigenLogo)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.PageDetailVerknuepfteDateien)).BeginInit();
            this.PageDetailVerknuepfteDateien.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.DGVDetailVerknuepfteDateien)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.DGVMainPersonenFremd)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.DGVMainPersonenEigen)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.OkDetailButtonBar)).BeginInit();
            this.OkDetailButtonBar.Panel.SuspendLayout();
            this.OkDetailButtonBar.SuspendLayout();
            this.SuspendLayout();
            // 
            // OkSplitContainerMasterDetail
            // 
            this.OkSplitContainerMasterDetail.Location = new System.Drawing.Point(0, 89);
            this.OkSplitContainerMasterDetail.Panel1.Controls.Add(this.DGVMainPersonenEigen);
            this.OkSplitContainerMasterDetail.Panel1.Controls.Add(this.DGVMainPersonenFremd);
            this.OkSplitContainerMasterDetail.Panel2.Controls.Add(this.OkDetailButtonBar);
            this.OkSplitContainerMasterDetail.Panel2.Controls.Add(this.OkNavigatorDetail);
            this.OkSplitContainerMasterDetail.Size = new System.Drawing.Size(903, 530);
            this.OkSplitContainerMasterDetail.SplitterDistance = 120;
            // 
            // OkNavigatorContent
            // 
            this.OkNavigatorContent.Bar.BarFirstItemInset = 5;
            this.OkNavigatorContent.Bar.ItemMinimumSize = new System.Drawing.Size(20, 22);
            this.OkNavigatorContent.Bar.TabBorderStyle = OfficeKit.Krypton.Toolkit.TabBorderStyle.RoundedEqualMedium;
            this.OkNavigatorContent.Bar.TabStyle = OfficeKit.Krypton.Toolkit.TabStyle.Ribbon;
            this.OkNavigatorContent.Button.ButtonDisplayLogic = OfficeKit.Krypton.Navigator.ButtonDisplayLogic.None;
            this.OkNavigatorContent.Button.CloseButtonAction = OfficeKit.Krypton.Navigator.CloseButtonAction.None;
            this.OkNavigatorContent.Button.CloseButtonDisplay = OfficeKit.Krypton.Navigator.ButtonDisplay.Hide;
            this.OkNavigatorContent.StateCommon.Panel.Color1 = System.Drawing.Color.LightGray;
            this.OkNavigatorContent.StateCommon.Panel.Color2 = System.Drawing.Color.LightGray;
            this.OkNavigatorContent.StateNormal.Panel.Color1 = System.Drawing.Color.LightGray;
            this.OkNavigatorContent.StateNormal.Panel.Color2 = System.Drawing.Color.Silver;
            this.OkNavigatorContent.StateNormal.Panel.ColorStyle = OfficeKit.Krypton.Toolkit.PaletteColorStyle.Linear;
            // 
            // OkSearchBarMaster
            // 
            this.OkSearchBarMaster.CombinationColumns = new string[] {
        "Nachname,PLZ",
        "PLZ,Nachname",
        "Firma,Nachname",
        "Nachname,Firma",
        "Vorname,Nachname,PLZ",
        "PLZ,Nachname,Vorname",
        "Suchnotiz,Suchnotiz,Suchnotiz"};
            this.OkSearchBarMaster.Size = new System.Drawing.Size(546, 55);
            // 
            // OkPreselectBarMaster
            // 
            this.OkPreselectBarMaster.Location = new System.Drawing.Point(546, 33);
            this.OkPreselectBarMaster.ApplyPreselect += new IxvoTia.Wo5.GUITools.OKCombobox.EditButtonClickHandler(this.OkPreselectBarMaster_ApplyPreselect);
            this.OkPreselectBarMaster.PreselectChanged += new System.EventHandler(this.OkPreselectBarMaster_ApplyPreselect);
            // 
            // BorderSearchPreselectBottom
            // 
            this.BorderSearchPreselectBottom.Location = new System.Drawing.Point(0, 88);
            this.BorderSearchPreselectBottom.Size = new System.Drawing.Size(895, 1);
            this.BorderSearchPreselectBottom.StateCommon.Color1 = System.Drawing.Color.Silver;
            this.BorderSearchPreselectBottom.StateCommon.ColorStyle = OfficeKit.Krypton.Toolkit.PaletteColorStyle.Solid;
            // 
            // OkHeaderGroupMain
            // 
            this.OkHeaderGroupMain.StateCommon.Back.Color1 = System.Drawing.Color.FromArgb(((int)(((byte)(237)))), ((int)(((byte)(237)))), ((int)(((byte)(237)))));
            this.OkHeaderGroupMain.StateCommon.Back.ColorStyle = OfficeKit.Krypton.Toolkit.PaletteColorStyle.Solid;
            this.OkHeaderGroupMain.StateCommon.Border.DrawBorders = OfficeKit.Krypton.Toolkit.PaletteDrawBorders.None;
            this.OkHeaderGroupMain.StateCommon.Border.Width = 1;
            this.OkHeaderGroupMain.StateCommon.HeaderPrimary.Border.DrawBorders = OfficeKit.Krypton.Toolkit.PaletteDrawBorders.None;
            this.OkHeaderGroupMain.StateCommon.HeaderPrimary.Border.Width = 1;
            this.OkHeaderGroupMain.StateCommon.HeaderPrimary.Content.LongText.Color1 = System.Drawing.Color.WhiteSmoke;
            this.OkHeaderGroupMain.StateCommon.HeaderPrimary.Content.LongText.ColorStyle = OfficeKit.Krypton.Toolkit.PaletteColorStyle.Solid;
            this.OkHeaderGroupMain.StateCommon.HeaderPrimary.Content.Padding = new System.Windows.Forms.Padding(-1, 7, -1, 5);
            this.OkHeaderGroupMain.StateCommon.HeaderPrimary.Content.ShortText.Color1 = System.Drawing.Color.White;
            this.OkHeaderGroupMain.StateCommon.HeaderPrimary.Content.ShortText.Font = new System.Drawing.Font("Microsoft Sans Serif", 15.75F);
            this.OkHeaderGroupMain.StateNormal.Border.DrawBorders = OfficeKit.Krypton.Toolkit.PaletteDrawBorders.None;
            this.OkHeaderGroupMain.StateNormal.HeaderPrimary.Border.DrawBorders = OfficeKit.Krypton.Toolkit.PaletteDrawBorders.None;
            this.OkHeaderGroupMain.ValuesPrimary.Description = "12.02.2008";
            this.OkHeaderGroupMain.ValuesPrimary.Heading = "... PluginTitle";
            this.OkHeaderGroupMain.ValuesPrimary.Image = null;
            this.OkHeaderGroupMain.ValuesSecondary.Heading = "";
            // 
            // OkBorderEdgeButtonBar
            // 
            this.OkBorderEdgeButtonBar.StateCommon.Color1 = System.Drawing.Color.Silver;
            // 
            // OkPanelButtonBar
            // 
            this.OkPanelButtonBar.Controls.Add(this.OkBtnSetEigenAsStandard);
            this.OkPanelButtonBar.Controls.SetChildIndex(this.OkButtonExport, 0);
            this.OkPanelButtonBar.Controls.SetChildIndex(this.OkButtonSendSplit, 0);
            this.OkPanelButtonBar.Controls.SetChildIndex(this.OkBtnSetEigenAsStandard, 0);
            this.OkPanelButtonBar.Controls.SetChildIndex(this.OkButtonClose, 0);
            this.OkPanelButtonBar.Controls.SetChildIndex(this.OkButtonNew, 0);
            this.OkPanelButtonBar.Controls.SetChildIndex(this.OkButtonEdit, 0);
            this.OkPanelButtonBar.Controls.SetChildIndex(this.OkButtonDelete, 0);
            this.OkPanelButtonBar.Controls.SetChildIndex(this.OkButtonPrint, 0);
            this.OkPanelButtonBar.Controls.SetChildIndex(this.OkButtonNewSplit, 0);
            this.OkPanelButtonBar.Controls.SetChildIndex(this.OkButtonPrintSplit, 0);
            this.OkPanelButtonBar.Controls.SetChildIndex(this.OkButtonFilterSplit, 0);
            this.OkPanelButtonBar.Controls.SetChildIndex(this.OkButtonSettings, 0);
            this.OkPanelButtonBar.Controls.SetChildIndex(this.OkButtonOKSplit, 0);
            this.OkPanelButtonBar.Controls.SetChildIndex(this.OkButtonOK, 0);
            this.OkPanelButtonBar.Controls.SetChildIndex(this.OkButtonCancel, 0);
            this.OkPanelButtonBar.Controls.SetChildIndex(this.OkButtonSortSplit, 0);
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
            this.OkButtonPrintSplit.Splitter = false;
            this.OkButtonPrintSplit.Values.ExtraText = "Drucken";
            this.OkButtonPrintSplit.Values.Text = "";
            // 
            // OkButtonNewSplit
            // 
            this.OkButtonNewSplit.Splitter = false;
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
            // CmdPrint
            // 
            this.CmdPrint.Text = "Visiten K.";
            // 
            // PageDetailStammdatenFremd
            // 
            this.PageDetailStammdatenFremd.Controls.Add(this.LPDetailStammdatenFremd);
            this.PageDetailStammdatenFremd.MinimumSize = new System.Drawing.Size(50, 50);
            this.PageDetailStammdatenFremd.Name = PageName_PageDetailStammdatenFremd;
            this.PageDetailStammdatenFremd.Padding = new System.Windows.Forms.Padding(0, 15, 0, 0);
            this.PageDetailStammdatenFremd.Size = new System.Drawing.Size(881, 326);
            this.PageDetailStammdatenFremd.Text = PrintCategory_Stammdaten;
            this.PageDetailStammdatenFremd.TextDescription = "";
            this.PageDetailStammdatenFremd.TextTitle = "";
            this.PageDetailStammdatenFremd.ToolTipTitle = "Page ToolTip";
            this.PageDetailStammdatenFremd.UniqueName = "42EEE3C54292461542EEE3C542924615";
            this.PageDetailStammdatenFremd.Visible = false;
            // 
            // LPDetailStammdatenFremd
            // 
            this.LPDetailStammdatenFremd.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(237)))), ((int)(((byte)(237)))), ((int)(((byte)(237)))));
            this.LPDetailStammdatenFremd.ColumnCount = 5;
            this.LPDetailStammdatenFremd.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 0F));
            this.LPDetailStammdatenFremd.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.33333F));
            this.LPDetailStammdatenFremd.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.33333F));
            this.LPDetailStammdatenFremd.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.33333F));
            this.LPDetailStammdatenFremd.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 2F));
            this.LPDetailStammdatenFremd.Controls.Add(this.GFremdUmsaetze, 1, 3);
            this.LPDetailStammdatenFremd.Controls.Add(this.HDetailFremdOffenePosten, 1, 2);
            this.LPDetailStammdatenFremd.Controls.Add(this.RtfDetailFremdHauptdaten, 1, 1);
            this.LPDetailStammdatenFremd.Controls.Add(this.HDetailFremdZusaetze, 3, 0);
            this.LPDetailStammdatenFremd.Controls.Add(this.HDetailFremdLieferdaten, 2, 0);
            this.LPDetailStammdatenFremd.Controls.Add(this.HDetailFremdHauptdaten, 1, 0);
            this.LPDetailStammdatenFremd.Controls.Add(this.HDetailFremdBemerkungen, 2, 2);
            this.LPDetailStammdatenFremd.Controls.Add(this.RtfDetailFremdLieferdaten, 2, 1);
            this.LPDetailStammdatenFremd.Controls.Add(this.RtfDetailFremdZusaetze, 3, 1);
            this.LPDetailStammdatenFremd.Controls.Add(this.RtfDetailFremdBemerkungen, 2, 3);
            this.LPDetailStammdatenFremd.Controls.Add(this.HDetailFremdKonto, 3, 2);
            this.LPDetailStammdatenFremd.Controls.Add(this.RtfDetailFremdKonto, 3, 3);
            this.LPDetailStammdatenFremd.Dock = System.Windows.Forms.DockStyle.Fill;
            this.LPDetailStammdatenFremd.Location = new System.Drawing.Point(0, 15);
            this.LPDetailStammdatenFremd.Name = "LPDetailStammdatenFremd";
            this.LPDetailStammdatenFremd.RowCount = 4;
            this.LPDetailStammdatenFremd.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.LPDetailStammdatenFremd.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.LPDetailStammdatenFremd.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.LPDetailStammdatenFremd.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.LPDetailStammdatenFremd.Size = new System.Drawing.Size(881, 311);
            this.LPDetailStammdatenFremd.TabIndex = 0;
            // 
            // GFremdUmsaetze
            // 
            this.GFremdUmsaetze.Dock = System.Windows.Forms.DockStyle.Fill;
            this.GFremdUmsaetze.GroupBackStyle = OfficeKit.Krypton.Toolkit.PaletteBackStyle.GroupWorkspace;
            this.GFremdUmsaetze.GroupBorderStyle = OfficeKit.Krypton.Toolkit.PaletteBorderStyle.GroupWorkspace;
            this.GFremdUmsaetze.Location = new System.Drawing.Point(15, 181);
            this.GFremdUmsaetze.Margin = new System.Windows.Forms.Padding(15, 0, 10, 15);
            this.GFremdUmsaetze.Name = "GFremdUmsaetze";
            this.GFremdUmsaetze.Panel.Controls.Add(this.DetailOffenePostenSimpleLbl);
            this.GFremdUmsaetze.Panel.Controls.Add(this.DGVDetailOffenePostenSimple);
            this.GFremdUmsaetze.Panel.Padding = new System.Windows.Forms.Padding(0, 15, 0, 0);
            this.GFremdUmsaetze.Size = new System.Drawing.Size(268, 115);
            this.GFremdUmsaetze.TabIndex = 14;
            // 
            // DetailOffenePostenSimpleLbl
            // 
            this.DetailOffenePostenSimpleLbl.AutoSize = false;
            this.DetailOffenePostenSimpleLbl.Location = new System.Drawing.Point(88, 42);
            this.DetailOffenePostenSimpleLbl.Name = "DetailOffenePostenSimpleLbl";
            this.DetailOffenePostenSimpleLbl.Size = new System.Drawing.Size(90, 25);
            this.DetailOffenePostenSimpleLbl.StateCommon.ShortText.TextH = OfficeKit.Krypton.Toolkit.PaletteRelativeAlign.Center;
            this.DetailOffenePostenSimpleLbl.StateCommon.ShortText.TextV = OfficeKit.Krypton.Toolkit.PaletteRelativeAlign.Center;
            this.DetailOffenePostenSimpleLbl.TabIndex = 9;
            this.DetailOffenePostenSimpleLbl.TabStop = false;
            this.DetailOffenePostenSimpleLbl.Values.Text = "Infotext";
            // 
            // DGVDetailOffenePostenSimple
            // 
            this.DGVDetailOffenePostenSimple.AllowUserToAddRows = false;
            this.DGVDetailOffenePostenSimple.AllowUserToOrderColumns = true;
            this.DGVDetailOffenePostenSimple.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.DGVDetailOffenePostenSimple.DrawInfoNoData = true;
            this.DGVDetailOffenePostenSimple.Location = new System.Drawing.Point(0, 15);
            this.DGVDetailOffenePostenSimple.Name = "DGVDetailOffenePostenSimple";
            this.DGVDetailOffenePostenSimple.NonSortableMode = false;
            this.DGVDetailOffenePostenSimple.RowHeadersWidth = 20;
            this.DGVDetailOffenePostenSimple.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            this.DGVDetailOffenePostenSimple.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.DGVDetailOffenePostenSimple.Size = new System.Drawing.Size(68, 41);
            this.DGVDetailOffenePostenSimple.StateCommon.Background.Color1 = System.Drawing.Color.White;
            this.DGVDetailOffenePostenSimple.StateCommon.BackStyle = OfficeKit.Krypton.Toolkit.PaletteBackStyle.GridLayout1List2;
            this.DGVDetailOffenePostenSimple.TabIndex = 6;
            // 
            // HDetailFremdOffenePosten
            // 
            this.HDetailFremdOffenePosten.Dock = System.Windows.Forms.DockStyle.Fill;
            this.HDetailFremdOffenePosten.HeaderStyle = OfficeKit.Krypton.Toolkit.HeaderStyle.Form;
            this.HDetailFremdOffenePosten.Location = new System.Drawing.Point(15, 155);
            this.HDetailFremdOffenePosten.Margin = new System.Windows.Forms.Padding(15, 0, 10, 0);
            this.HDetailFremdOffenePosten.Name = "HDetailFremdOffenePosten";
            this.HDetailFremdOffenePosten.Size = new System.Drawing.Size(268, 26);
            this.HDetailFremdOffenePosten.TabIndex = 13;
            this.HDetailFremdOffenePosten.Values.Description = "";
            this.HDetailFremdOffenePosten.Values.Heading = "Offene Rechnungen";
            this.HDetailFremdOffenePosten.Values.Image = null;
            // 
            // RtfDetailFremdHauptdaten
            // 
            this.RtfDetailFremdHauptdaten.AcceptsTab = true;
            this.RtfDetailFremdHauptdaten.Dock = System.Windows.Forms.DockStyle.Fill;
            this.RtfDetailFremdHauptdaten.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.RtfDetailFremdHauptdaten.ForeColor = System.Drawing.Color.Black;
            this.RtfDetailFremdHauptdaten.InputControlStyle = OfficeKit.Krypton.Toolkit.InputControlStyle.Ribbon;
            this.RtfDetailFremdHauptdaten.Location = new System.Drawing.Point(15, 26);
            this.RtfDetailFremdHauptdaten.Margin = new System.Windows.Forms.Padding(15, 0, 10, 10);
            this.RtfDetailFremdHauptdaten.Name = "RtfDetailFremdHauptdaten";
            this.RtfDetailFremdHauptdaten.ReadOnly = true;
            this.RtfDetailFremdHauptdaten.ScrollBars = System.Windows.Forms.RichTextBoxScrollBars.Both;
            this.RtfDetailFremdHauptdaten.Size = new System.Drawing.Size(268, 119);
            this.RtfDetailFremdHauptdaten.StateCommon.Content.Color1 = System.Drawing.Color.Black;
            this.RtfDetailFremdHauptdaten.StateCommon.Content.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.RtfDetailFremdHauptdaten.TabIndex = 7;
            this.RtfDetailFremdHauptdaten.TabStop = false;
            this.RtfDetailFremdHauptdaten.Text = "";
            // 
            // HDetailFremdZusaetze
            // 
            this.HDetailFremdZusaetze.Dock = System.Windows.Forms.DockStyle.Fill;
            this.HDetailFremdZusaetze.HeaderStyle = OfficeKit.Krypton.Toolkit.HeaderStyle.Form;
            this.HDetailFremdZusaetze.Location = new System.Drawing.Point(596, 0);
            this.HDetailFremdZusaetze.Margin = new System.Windows.Forms.Padding(10, 0, 15, 0);
            this.HDetailFremdZusaetze.Name = "HDetailFremdZusaetze";
            this.HDetailFremdZusaetze.Size = new System.Drawing.Size(268, 26);
            this.HDetailFremdZusaetze.TabIndex = 2;
            this.HDetailFremdZusaetze.Values.Description = "";
            this.HDetailFremdZusaetze.Values.Heading = "Zusatzdaten";
            this.HDetailFremdZusaetze.Values.Image = null;
            // 
            // HDetailFremdLieferdaten
            // 
            this.HDetailFremdLieferdaten.Dock = System.Windows.Forms.DockStyle.Fill;
            this.HDetailFremdLieferdaten.HeaderStyle = OfficeKit.Krypton.Toolkit.HeaderStyle.Form;
            this.HDetailFremdLieferdaten.Location = new System.Drawing.Point(293, 0);
            this.HDetailFremdLieferdaten.Margin = new System.Windows.Forms.Padding(0);
            this.HDetailFremdLieferdaten.Name = "HDetailFremdLieferdaten";
            this.HDetailFremdLieferdaten.Size = new System.Drawing.Size(293, 26);
            this.HDetailFremdLieferdaten.TabIndex = 1;
            this.HDetailFremdLieferdaten.Values.Description = "";
            this.HDetailFremdLieferdaten.Values.Heading = "Lieferadresse";
            this.HDetailFremdLieferdaten.Values.Image = null;
            // 
            // HDetailFremdHauptdaten
            // 
            this.HDetailFremdHauptdaten.Dock = System.Windows.Forms.DockStyle.Fill;
            this.HDetailFremdHauptdaten.HeaderStyle = OfficeKit.Krypton.Toolkit.HeaderStyle.Form;
            this.HDetailFremdHauptdaten.Location = new System.Drawing.Point(15, 0);
            this.HDetailFremdHauptdaten.Margin = new System.Windows.Forms.Padding(15, 0, 10, 0);
            this.HDetailFremdHauptdaten.Name = "HDetailFremdHauptdaten";
            this.HDetailFremdHauptdaten.Size = new System.Drawing.Size(268, 26);
            this.HDetailFremdHauptdaten.TabIndex = 0;
            this.HDetailFremdHauptdaten.Values.Description = "";
            this.HDetailFremdHauptdaten.Values.Heading = "Hauptdaten";
            this.HDetailFremdHauptdaten.Values.Image = null;
            // 
            // HDetailFremdBemerkungen
            // 
            this.HDetailFremdBemerkungen.Dock = System.Windows.Forms.DockStyle.Fill;
            this.HDetailFremdBemerkungen.HeaderStyle = OfficeKit.Krypton.Toolkit.HeaderStyle.Form;
            this.HDetailFremdBemerkungen.Location = new System.Drawing.Point(293, 155);
            this.HDetailFremdBemerkungen.Margin = new System.Windows.Forms.Padding(0);
            this.HDetailFremdBemerkungen.Name = "HDetailFremdBemerkungen";
            this.HDetailFremdBemerkungen.Size = new System.Drawing.Size(293, 26);
            this.HDetailFremdBemerkungen.TabIndex = 3;
            this.HDetailFremdBemerkungen.Values.Description = "";
            this.HDetailFremdBemerkungen.Values.Heading = "Bemerkungen und Suchnotiz";
            this.HDetailFremdBemerkungen.Values.Image = null;
            // 
            // RtfDetailFremdLieferdaten
            // 
            this.RtfDetailFremdLieferdaten.AcceptsTab = true;
            this.RtfDetailFremdLieferdaten.Dock = System.Windows.Forms.DockStyle.Fill;
            this.RtfDetailFremdLieferdaten.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.RtfDetailFremdLieferdaten.ForeColor = System.Drawing.Color.Black;
            this.RtfDetailFremdLieferdaten.InputControlStyle = OfficeKit.Krypton.Toolkit.InputControlStyle.Ribbon;
            this.RtfDetailFremdLieferdaten.Location = new System.Drawing.Point(293, 26);
            this.RtfDetailFremdLieferdaten.Margin = new System.Windows.Forms.Padding(0, 0, 0, 10);
            this.RtfDetailFremdLieferdaten.Name = "RtfDetailFremdLieferdaten";
            this.RtfDetailFremdLieferdaten.ReadOnly = true;
            this.RtfDetailFremdLieferdaten.ScrollBars = System.Windows.Forms.RichTextBoxScrollBars.Both;
            this.RtfDetailFremdLieferdaten.Size = new System.Drawing.Size(293, 119);
            this.RtfDetailFremdLieferdaten.StateCommon.Content.Color1 = System.Drawing.Color.Black;
            this.RtfDetailFremdLieferdaten.StateCommon.Content.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.RtfDetailFremdLieferdaten.TabIndex = 8;
            this.RtfDetailFremdLieferdaten.TabStop = false;
            this.RtfDetailFremdLieferdaten.Text = "";
            // 
            // RtfDetailFremdZusaetze
            // 
            this.RtfDetailFremdZusaetze.AcceptsTab = true;
            this.RtfDetailFremdZusaetze.Dock = System.Windows.Forms.DockStyle.Fill;
            this.RtfDetailFremdZusaetze.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.RtfDetailFremdZusaetze.ForeColor = System.Drawing.Color.Black;
            this.RtfDetailFremdZusaetze.InputControlStyle = OfficeKit.Krypton.Toolkit.InputControlStyle.Ribbon;
            this.RtfDetailFremdZusaetze.Location = new System.Drawing.Point(596, 26);
            this.RtfDetailFremdZusaetze.Margin = new System.Windows.Forms.Padding(10, 0, 15, 10);
            this.RtfDetailFremdZusaetze.Name = "RtfDetailFremdZusaetze";
            this.RtfDetailFremdZusaetze.ReadOnly = true;
            this.RtfDetailFremdZusaetze.ScrollBars = System.Windows.Forms.RichTextBoxScrollBars.Both;
            this.RtfDetailFremdZusaetze.Size = new System.Drawing.Size(268, 119);
            this.RtfDetailFremdZusaetze.StateCommon.Content.Color1 = System.Drawing.Color.Black;
            this.RtfDetailFremdZusaetze.StateCommon.Content.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.RtfDetailFremdZusaetze.TabIndex = 9;
            this.RtfDetailFremdZusaetze.TabStop = false;
            this.RtfDetailFremdZusaetze.Text = "";
            // 
            // RtfDetailFremdBemerkungen
            // 
            this.RtfDetailFremdBemerkungen.AcceptsTab = true;
            this.RtfDetailFremdBemerkungen.Dock = System.Windows.Forms.DockStyle.Fill;
            this.RtfDetailFremdBemerkungen.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.RtfDetailFremdBemerkungen.ForeColor = System.Drawing.Color.Black;
            this.RtfDetailFremdBemerkungen.InputControlStyle = OfficeKit.Krypton.Toolkit.InputControlStyle.Ribbon;
            this.RtfDetailFremdBemerkungen.Location = new System.Drawing.Point(293, 181);
            this.RtfDetailFremdBemerkungen.Margin = new System.Windows.Forms.Padding(0, 0, 0, 15);
            this.RtfDetailFremdBemerkungen.Name = "RtfDetailFremdBemerkungen";
            this.RtfDetailFremdBemerkungen.ReadOnly = true;
            this.RtfDetailFremdBemerkungen.ScrollBars = System.Windows.Forms.RichTextBoxScrollBars.Both;
            this.RtfDetailFremdBemerkungen.Size = new System.Drawing.Size(293, 115);
            this.RtfDetailFremdBemerkungen.StateCommon.Content.Color1 = System.Drawing.Color.Black;
            this.RtfDetailFremdBemerkungen.StateCommon.Content.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.RtfDetailFremdBemerkungen.TabIndex = 10;
            this.RtfDetailFremdBemerkungen.TabStop = false;
            this.RtfDetailFremdBemerkungen.Text = "";
            // 
            // HDetailFremdKonto
            // 
            this.HDetailFremdKonto.Dock = System.Windows.Forms.DockStyle.Fill;
            this.HDetailFremdKonto.HeaderStyle = OfficeKit.Krypton.Toolkit.HeaderStyle.Form;
            this.HDetailFremdKonto.Location = new System.Drawing.Point(596, 155);
            this.HDetailFremdKonto.Margin = new System.Windows.Forms.Padding(10, 0, 15, 0);
            this.HDetailFremdKonto.Name = "HDetailFremdKonto";
            this.HDetailFremdKonto.Size = new System.Drawing.Size(268, 26);
            this.HDetailFremdKonto.TabIndex = 11;
            this.HDetailFremdKonto.Values.Description = "";
            this.HDetailFremdKonto.Values.Heading = "Konto";
            this.HDetailFremdKonto.Values.Image = null;
            // 
            // RtfDetailFremdKonto
            // 
            this.RtfDetailFremdKonto.AcceptsTab = true;
            this.RtfDetailFremdKonto.Dock = System.Windows.Forms.DockStyle.Fill;
            this.RtfDetailFremdKonto.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.RtfDetailFremdKonto.ForeColor = System.Drawing.Color.Black;
            this.RtfDetailFremdKonto.InputControlStyle = OfficeKit.Krypton.Toolkit.InputControlStyle.Ribbon;
            this.RtfDetailFremdKonto.Location = new System.Drawing.Point(596, 181);
            this.RtfDetailFremdKonto.Margin = new System.Windows.Forms.Padding(10, 0, 15, 15);
            this.RtfDetailFremdKonto.Name = "RtfDetailFremdKonto";
            this.RtfDetailFremdKonto.ReadOnly = true;
            this.RtfDetailFremdKonto.ScrollBars = System.Windows.Forms.RichTextBoxScrollBars.Both;
            this.RtfDetailFremdKonto.Size = new System.Drawing.Size(268, 115);
            this.RtfDetailFremdKonto.StateCommon.Content.Color1 = System.Drawing.Color.Black;
            this.RtfDetailFremdKonto.StateCommon.Content.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.RtfDetailFremdKonto.TabIndex = 12;
            this.RtfDetailFremdKonto.TabStop = false;
            this.RtfDetailFremdKonto.Text = "";
            // 
            // OkNavigatorDetail
            // 
            this.OkNavigatorDetail.Bar.TabBorderStyle = OfficeKit.Krypton.Toolkit.TabBorderStyle.RoundedEqualMedium;
            this.OkNavigatorDetail.Bar.TabStyle = OfficeKit.Krypton.Toolkit.TabStyle.HighProfile;
            this.OkNavigatorDetail.Button.ButtonDisplayLogic = OfficeKit.Krypton.Navigator.ButtonDisplayLogic.None;
            this.OkNavigatorDetail.Button.CloseButtonAction = OfficeKit.Krypton.Navigator.CloseButtonAction.None;
            this.OkNavigatorDetail.Button.CloseButtonDisplay = OfficeKit.Krypton.Navigator.ButtonDisplay.Hide;
            this.OkNavigatorDetail.Dock = System.Windows.Forms.DockStyle.Top;
            this.OkNavigatorDetail.Group.GroupBackStyle = OfficeKit.Krypton.Toolkit.PaletteBackStyle.ControlClient;
            this.OkNavigatorDetail.Group.GroupBorderStyle = OfficeKit.Krypton.Toolkit.PaletteBorderStyle.ControlClient;
            this.OkNavigatorDetail.Location = new System.Drawing.Point(10, 0);
            this.OkNavigatorDetail.Name = "OkNavigatorDetail";
            this.OkNavigatorDetail.PageBackStyle = OfficeKit.Krypton.Toolkit.PaletteBackStyle.ControlClient;
            this.OkNavigatorDetail.Pages.AddRange(new OfficeKit.Krypton.Navigator.KryptonPage[] {
            this.PageDetailStammdatenFremd,
            this.PageDetailVorgaenge,
            this.PageDetailKorrespondenz,
            this.PageDetailUmsaetze,
            this.PageDetailArtikel0,
            this.PageDetailArtikel,
            this.PageDetailKundenVonV,
            this.PageDetailOffenePosten,
            this.PageDetailStammdatenEigen,
            this.PageDetailVerknuepfteDateien});
            this.OkNavigatorDetail.Size = new System.Drawing.Size(883, 349);
            this.OkNavigatorDetail.TabIndex = 1;
            this.OkNavigatorDetail.Text = "okNavigator1";
            // 
            // PageDetailVorgaenge
            // 
            this.PageDetailVorgaenge.Controls.Add(this.DetailVorgaengeLbl);
            this.PageDetailVorgaenge.Controls.Add(this.DGVDetailVorgaenge);
            this.PageDetailVorgaenge.MinimumSize = new System.Drawing.Size(50, 50);
            this.PageDetailVorgaenge.Name = PageName_PageDetailVorgaenge;
            this.PageDetailVorgaenge.Padding = new System.Windows.Forms.Padding(0, 15, 0, 0);
            this.PageDetailVorgaenge.Size = new System.Drawing.Size(881, 326);
            this.PageDetailVorgaenge.Text = PrintDisplay_Vorgaenge;
            this.PageDetailVorgaenge.TextDescription = "";
            this.PageDetailVorgaenge.TextTitle = "";
            this.PageDetailVorgaenge.ToolTipTitle = "Page ToolTip";
            this.PageDetailVorgaenge.UniqueName = "D8F05AF8FA5E4003D8F05AF8FA5E4003";
            this.PageDetailVorgaenge.Visible = false;
            // 
            // DetailVorgaengeLbl
            // 
            this.DetailVorgaengeLbl.AutoSize = false;
            this.DetailVorgaengeLbl.Location = new System.Drawing.Point(395, 150);
            this.DetailVorgaengeLbl.Name = "DetailVorgaengeLbl";
            this.DetailVorgaengeLbl.Size = new System.Drawing.Size(90, 25);
            this.DetailVorgaengeLbl.StateCommon.ShortText.TextH = OfficeKit.Krypton.Toolkit.PaletteRelativeAlign.Center;
            this.DetailVorgaengeLbl.StateCommon.ShortText.TextV = OfficeKit.Krypton.Toolkit.PaletteRelativeAlign.Center;
            this.DetailVorgaengeLbl.TabIndex = 9;
            this.DetailVorgaengeLbl.TabStop = false;
            this.DetailVorgaengeLbl.Values.Text = "Infotext";
            // 
            // DGVDetailVorgaenge
            // 
            this.DGVDetailVorgaenge.AllowUserToAddRows = false;
            this.DGVDetailVorgaenge.AllowUserToOrderColumns = true;
            this.DGVDetailVorgaenge.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.DGVDetailVorgaenge.DrawInfoNoData = false;
            this.DGVDetailVorgaenge.Location = new System.Drawing.Point(59, 42);
            this.DGVDetailVorgaenge.Name = "DGVDetailVorgaenge";
            this.DGVDetailVorgaenge.NonSortableMode = false;
            this.DGVDetailVorgaenge.RowHeadersWidth = 20;
            this.DGVDetailVorgaenge.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            this.DGVDetailVorgaenge.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.DGVDetailVorgaenge.Size = new System.Drawing.Size(331, 126);
            this.DGVDetailVorgaenge.TabIndex = 7;
            // 
            // PageDetailKorrespondenz
            // 
            this.PageDetailKorrespondenz.Controls.Add(this.LPDetailKorrespondenz);
            this.PageDetailKorrespondenz.MinimumSize = new System.Drawing.Size(50, 50);
            this.PageDetailKorrespondenz.Name = PageName_PageDetailKorrespondenz;
            this.PageDetailKorrespondenz.Padding = new System.Windows.Forms.Padding(0, 15, 0, 0);
            this.PageDetailKorrespondenz.Size = new System.Drawing.Size(881, 326);
            this.PageDetailKorrespondenz.Text = "Schriftverkehr";
            this.PageDetailKorrespondenz.TextDescription = "";
            this.PageDetailKorrespondenz.TextTitle = "";
            this.PageDetailKorrespondenz.ToolTipTitle = "Page ToolTip";
            this.PageDetailKorrespondenz.UniqueName = "69EDC08D66154D6369EDC08D66154D63";
            this.PageDetailKorrespondenz.Visible = false;
            // 
            // LPDetailKorrespondenz
            // 
            this.LPDetailKorrespondenz.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(237)))), ((int)(((byte)(237)))), ((int)(((byte)(237)))));
            this.LPDetailKorrespondenz.ColumnCount = 2;
            this.LPDetailKorrespondenz.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 60F));
            this.LPDetailKorrespondenz.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 40F));
            this.LPDetailKorrespondenz.Controls.Add(this.RtfDetailKorrespondenz, 0, 2);
            this.LPDetailKorrespondenz.Controls.Add(this.DGVDetailKorrespondenz, 0, 0);
            this.LPDetailKorrespondenz.Controls.Add(this.HDetailKorrespondenz, 1, 0);
            this.LPDetailKorrespondenz.Controls.Add(this.RtfDetailKurzBrief, 1, 1);
            this.LPDetailKorrespondenz.Dock = System.Windows.Forms.DockStyle.Fill;
            this.LPDetailKorrespondenz.Location = new System.Drawing.Point(0, 15);
            this.LPDetailKorrespondenz.Name = "LPDetailKorrespondenz";
            this.LPDetailKorrespondenz.RowCount = 3;
            this.LPDetailKorrespondenz.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.LPDetailKorrespondenz.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.LPDetailKorrespondenz.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.LPDetailKorrespondenz.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.LPDetailKorrespondenz.Size = new System.Drawing.Size(881, 311);
            this.LPDetailKorrespondenz.TabIndex = 0;
            // 
            // RtfDetailKorrespondenz
            // 
            this.RtfDetailKorrespondenz.AcceptsTab = true;
            this.RtfDetailKorrespondenz.Dock = System.Windows.Forms.DockStyle.Fill;
            this.RtfDetailKorrespondenz.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.RtfDetailKorrespondenz.ForeColor = System.Drawing.Color.Black;
            this.RtfDetailKorrespondenz.InputControlStyle = OfficeKit.Krypton.Toolkit.InputControlStyle.Ribbon;
            this.RtfDetailKorrespondenz.Location = new System.Drawing.Point(543, 168);
            this.RtfDetailKorrespondenz.Margin = new System.Windows.Forms.Padding(15, 0, 15, 15);
            this.RtfDetailKorrespondenz.Name = "RtfDetailKorrespondenz";
            this.RtfDetailKorrespondenz.ReadOnly = true;
            this.RtfDetailKorrespondenz.ScrollBars = System.Windows.Forms.RichTextBoxScrollBars.Both;
            this.RtfDetailKorrespondenz.Size = new System.Drawing.Size(323, 128);
            this.RtfDetailKorrespondenz.StateCommon.Content.Color1 = System.Drawing.Color.Black;
            this.RtfDetailKorrespondenz.StateCommon.Content.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.RtfDetailKorrespondenz.TabIndex = 10;
            this.RtfDetailKorrespondenz.TabStop = false;
            this.RtfDetailKorrespondenz.Text = "";
            // 
            // DGVDetailKorrespondenz
            // 
            this.DGVDetailKorrespondenz.AllowUserToAddRows = false;
            this.DGVDetailKorrespondenz.AllowUserToOrderColumns = true;
            this.DGVDetailKorrespondenz.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.DGVDetailKorrespondenz.Dock = System.Windows.Forms.DockStyle.Fill;
            this.DGVDetailKorrespondenz.DrawInfoNoData = false;
            this.DGVDetailKorrespondenz.Location = new System.Drawing.Point(0, 0);
            this.DGVDetailKorrespondenz.Margin = new System.Windows.Forms.Padding(0);
            this.DGVDetailKorrespondenz.Name = "DGVDetailKorrespondenz";
            this.DGVDetailKorrespondenz.NonSortableMode = false;
            this.DGVDetailKorrespondenz.RowHeadersWidth = 20;
            this.DGVDetailKorrespondenz.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            this.LPDetailKorrespondenz.SetRowSpan(this.DGVDetailKorrespondenz, 3);
            this.DGVDetailKorrespondenz.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.DGVDetailKorrespondenz.Size = new System.Drawing.Size(528, 311);
            this.DGVDetailKorrespondenz.TabIndex = 5;
            // 
            // HDetailKorrespondenz
            // 
            this.HDetailKorrespondenz.Dock = System.Windows.Forms.DockStyle.Fill;
            this.HDetailKorrespondenz.HeaderStyle = OfficeKit.Krypton.Toolkit.HeaderStyle.Form;
            this.HDetailKorrespondenz.Location = new System.Drawing.Point(543, 0);
            this.HDetailKorrespondenz.Margin = new System.Windows.Forms.Padding(15, 0, 15, 0);
            this.HDetailKorrespondenz.Name = "HDetailKorrespondenz";
            this.HDetailKorrespondenz.Size = new System.Drawing.Size(323, 26);
            this.HDetailKorrespondenz.TabIndex = 9;
            this.HDetailKorrespondenz.Values.Description = "";
            this.HDetailKorrespondenz.Values.Heading = "Text";
            this.HDetailKorrespondenz.Values.Image = null;
            // 
            // RtfDetailKurzBrief
            // 
            this.RtfDetailKurzBrief.AcceptsTab = true;
            this.RtfDetailKurzBrief.Dock = System.Windows.Forms.DockStyle.Fill;
            this.RtfDetailKurzBrief.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.RtfDetailKurzBrief.ForeColor = System.Drawing.Color.Black;
            this.RtfDetailKurzBrief.InputControlStyle = OfficeKit.Krypton.Toolkit.InputControlStyle.Ribbon;
            this.RtfDetailKurzBrief.Location = new System.Drawing.Point(543, 26);
            this.RtfDetailKurzBrief.Margin = new System.Windows.Forms.Padding(15, 0, 15, 15);
            this.RtfDetailKurzBrief.Name = "RtfDetailKurzBrief";
            this.RtfDetailKurzBrief.ReadOnly = true;
            this.RtfDetailKurzBrief.ScrollBars = System.Windows.Forms.RichTextBoxScrollBars.Both;
            this.RtfDetailKurzBrief.Size = new System.Drawing.Size(323, 127);
            this.RtfDetailKurzBrief.StateCommon.Content.Color1 = System.Drawing.Color.Black;
            this.RtfDetailKurzBrief.StateCommon.Content.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.RtfDetailKurzBrief.TabIndex = 8;
            this.RtfDetailKurzBrief.TabStop = false;
            this.RtfDetailKurzBrief.Text = "";
            // 
            // PageDetailUmsaetze
            // 
            this.PageDetailUmsaetze.Controls.Add(this.DetailUmsaetzeLbl);
            this.PageDetailUmsaetze.Controls.Add(this.PanelFuss);
            this.PageDetailUmsaetze.Controls.Add(this.DGVDetailUmsaetze);
            this.PageDetailUmsaetze.MinimumSize = new System.Drawing.Size(50, 50);
            this.PageDetailUmsaetze.Name = PageName_PageDetailUmsaetze;
            this.PageDetailUmsaetze.Padding = new System.Windows.Forms.Padding(0, 15, 0, 0);
            this.PageDetailUmsaetze.Size = new System.Drawing.Size(881, 326);
            this.PageDetailUmsaetze.Text = "Umsätze";
            this.PageDetailUmsaetze.TextDescription = "";
            this.PageDetailUmsaetze.TextTitle = "";
            this.PageDetailUmsaetze.ToolTipTitle = "Page ToolTip";
            this.PageDetailUmsaetze.UniqueName = "E8715B0689CC46D6E8715B0689CC46D6";
            this.PageDetailUmsaetze.Visible = false;
            // 
            // DetailUmsaetzeLbl
            // 
            this.DetailUmsaetzeLbl.AutoSize = false;
            this.DetailUmsaetzeLbl.Location = new System.Drawing.Point(562, 98);
            this.DetailUmsaetzeLbl.Name = "DetailUmsaetzeLbl";
            this.DetailUmsaetzeLbl.Size = new System.Drawing.Size(90, 25);
            this.DetailUmsaetzeLbl.StateCommon.ShortText.TextH = OfficeKit.Krypton.Toolkit.PaletteRelativeAlign.Center;
            this.DetailUmsaetzeLbl.StateCommon.ShortText.TextV = OfficeKit.Krypton.Toolkit.PaletteRelativeAlign.Center;
            this.DetailUmsaetzeLbl.TabIndex = 8;
            this.DetailUmsaetzeLbl.TabStop = false;
            this.DetailUmsaetzeLbl.Values.Text = "Infotext";
            // 
            // PanelFuss
            // 
            this.PanelFuss.Controls.Add(this.SumZahlungsbetraegeLbl);
            this.PanelFuss.Controls.Add(this.SumZahlungsbetraege);
            this.PanelFuss.Controls.Add(this.SumNettoerloeseLbl);
            this.PanelFuss.Controls.Add(this.SumNettoerloese);
            this.PanelFuss.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.PanelFuss.Location = new System.Drawing.Point(0, 285);
            this.PanelFuss.Name = "PanelFuss";
            this.PanelFuss.Size = new System.Drawing.Size(881, 41);
            this.PanelFuss.StateNormal.Color1 = System.Drawing.Color.Gainsboro;
            this.PanelFuss.StateNormal.Color2 = System.Drawing.Color.Silver;
            this.PanelFuss.StateNormal.ColorStyle = OfficeKit.Krypton.Toolkit.PaletteColorStyle.Switch90;
            this.PanelFuss.TabIndex = 7;
            // 
            // SumZahlungsbetraegeLbl
            // 
            this.SumZahlungsbetraegeLbl.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.SumZahlungsbetraegeLbl.BackColor = System.Drawing.Color.Transparent;
            this.SumZahlungsbetraegeLbl.Location = new System.Drawing.Point(17, 11);
            this.SumZahlungsbetraegeLbl.Name = "SumZahlungsbetraegeLbl";
            this.SumZahlungsbetraegeLbl.Size = new System.Drawing.Size(324, 20);
            this.SumZahlungsbetraegeLbl.TabIndex = 135;
            this.SumZahlungsbetraegeLbl.Text = "Summe Zahlungsbeträge:";
            this.SumZahlungsbetraegeLbl.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // SumZahlungsbetraege
            // 
            this.SumZahlungsbetraege.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.SumZahlungsbetraege.Chars_Allowed = "";
            this.SumZahlungsbetraege.Enabled = false;
            this.SumZahlungsbetraege.Location = new System.Drawing.Point(347, 11);
            this.SumZahlungsbetraege.MarkTextOnEnter = true;
            this.SumZahlungsbetraege.Name = "SumZahlungsbetraege";
            this.SumZahlungsbetraege.ProvidedInfo = "";
            this.SumZahlungsbetraege.Size = new System.Drawing.Size(156, 20);
            this.SumZahlungsbetraege.TabIndex = 134;
            this.SumZahlungsbetraege.TabOnEnterKey = true;
            this.SumZahlungsbetraege.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // SumNettoerloeseLbl
            // 
            this.SumNettoerloeseLbl.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.SumNettoerloeseLbl.BackColor = System.Drawing.Color.Transparent;
            this.SumNettoerloeseLbl.Location = new System.Drawing.Point(509, 11);
            this.SumNettoerloeseLbl.Name = "SumNettoerloeseLbl";
            this.SumNettoerloeseLbl.Size = new System.Drawing.Size(200, 20);
            this.SumNettoerloeseLbl.TabIndex = 133;
            this.SumNettoerloeseLbl.Text = "Summe Nettoerloese / Nettoabgaben:";
            this.SumNettoerloeseLbl.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // SumNettoerloese
            // 
            this.SumNettoerloese.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.SumNettoerloese.Chars_Allowed = "";
            this.SumNettoerloese.Enabled = false;
            this.SumNettoerloese.Location = new System.Drawing.Point(715, 11);
            this.SumNettoerloese.MarkTextOnEnter = true;
            this.SumNettoerloese.Name = "SumNettoerloese";
            this.SumNettoerloese.ProvidedInfo = "";
            this.SumNettoerloese.Size = new System.Drawing.Size(156, 20);
            this.SumNettoerloese.TabIndex = 132;
            this.SumNettoerloese.TabOnEnterKey = true;
            this.SumNettoerloese.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // DGVDetailUmsaetze
            // 
            this.DGVDetailUmsaetze.AllowUserToAddRows = false;
            this.DGVDetailUmsaetze.AllowUserToOrderColumns = true;
            this.DGVDetailUmsaetze.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.DGVDetailUmsaetze.DrawInfoNoData = false;
            this.DGVDetailUmsaetze.Location = new System.Drawing.Point(48, 18);
            this.DGVDetailUmsaetze.Name = "DGVDetailUmsaetze";
            this.DGVDetailUmsaetze.NonSortableMode = false;
            this.DGVDetailUmsaetze.RowHeadersWidth = 20;
            this.DGVDetailUmsaetze.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            this.DGVDetailUmsaetze.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.DGVDetailUmsaetze.Size = new System.Drawing.Size(329, 204);
            this.DGVDetailUmsaetze.TabIndex = 6;
            // 
            // PageDetailArtikel0
            // 
            this.PageDetailArtikel0.Controls.Add(this.DetailArtikel0Lbl);
            this.PageDetailArtikel0.Controls.Add(this.DGVDetailArtikel0);
            this.PageDetailArtikel0.MinimumSize = new System.Drawing.Size(50, 50);
            this.PageDetailArtikel0.Name = PageName_PageDetailArtikel0;
            this.PageDetailArtikel0.Padding = new System.Windows.Forms.Padding(0, 15, 0, 0);
            this.PageDetailArtikel0.Size = new System.Drawing.Size(881, 323);
            this.PageDetailArtikel0.Text = PrintDisplay_ArtikelAngeboten_Kunde;
            this.PageDetailArtikel0.TextDescription = "";
            this.PageDetailArtikel0.TextTitle = "";
            this.PageDetailArtikel0.ToolTipTitle = "Page ToolTip";
            this.PageDetailArtikel0.UniqueName = "54B75A9DEC8040B054B75A9DEC8040B0";
            this.PageDetailArtikel0.Visible = false;
            // 
            // DetailArtikel0Lbl
            // 
            this.DetailArtikel0Lbl.AutoSize = false;
            this.DetailArtikel0Lbl.Location = new System.Drawing.Point(395, 150);
            this.DetailArtikel0Lbl.Name = "DetailArtikel0Lbl";
            this.DetailArtikel0Lbl.Size = new System.Drawing.Size(90, 25);
            this.DetailArtikel0Lbl.StateCommon.ShortText.TextH = OfficeKit.Krypton.Toolkit.PaletteRelativeAlign.Center;
            this.DetailArtikel0Lbl.StateCommon.ShortText.TextV = OfficeKit.Krypton.Toolkit.PaletteRelativeAlign.Center;
            this.DetailArtikel0Lbl.TabIndex = 9;
            this.DetailArtikel0Lbl.TabStop = false;
            this.DetailArtikel0Lbl.Values.Text = "Infotext";
            // 
            // DGVDetailArtikel0
            // 
            this.DGVDetailArtikel0.AllowUserToAddRows = false;
            this.DGVDetailArtikel0.AllowUserToOrderColumns = true;
            this.DGVDetailArtikel0.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.DGVDetailArtikel0.DrawInfoNoData = false;
            this.DGVDetailArtikel0.Location = new System.Drawing.Point(0, 15);
            this.DGVDetailArtikel0.Name = "DGVDetailArtikel0";
            this.DGVDetailArtikel0.NonSortableMode = false;
            this.DGVDetailArtikel0.RowHeadersWidth = 20;
            this.DGVDetailArtikel0.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            this.DGVDetailArtikel0.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.DGVDetailArtikel0.Size = new System.Drawing.Size(182, 141);
            this.DGVDetailArtikel0.TabIndex = 5;
            // 
            // PageDetailArtikel
            // 
            this.PageDetailArtikel.Controls.Add(this.DGVDetailArtikel1);
            this.PageDetailArtikel.Controls.Add(this.DetailArtikelLbl);
            this.PageDetailArtikel.Controls.Add(this.DGVDetailArtikel);
            this.PageDetailArtikel.MinimumSize = new System.Drawing.Size(50, 50);
            this.PageDetailArtikel.Name = PageName_PageDetailArtikel;
            this.PageDetailArtikel.Padding = new System.Windows.Forms.Padding(0, 15, 0, 0);
            this.PageDetailArtikel.Size = new System.Drawing.Size(881, 323);
            this.PageDetailArtikel.Text = "Artikel";
            this.PageDetailArtikel.TextDescription = "";
            this.PageDetailArtikel.TextTitle = "";
            this.PageDetailArtikel.ToolTipTitle = "Page ToolTip";
            this.PageDetailArtikel.UniqueName = "9A35C842807D4C659A35C842807D4C65";
            this.PageDetailArtikel.Visible = false;
            // 
            // DGVDetailArtikel1
            // 
            this.DGVDetailArtikel1.AllowUserToAddRows = false;
            this.DGVDetailArtikel1.AllowUserToOrderColumns = true;
            this.DGVDetailArtikel1.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.DGVDetailArtikel1.DrawInfoNoData = false;
            this.DGVDetailArtikel1.Location = new System.Drawing.Point(320, 18);
            this.DGVDetailArtikel1.Name = "DGVDetailArtikel1";
            this.DGVDetailArtikel1.NonSortableMode = false;
            this.DGVDetailArtikel1.RowHeadersWidth = 20;
            this.DGVDetailArtikel1.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            this.DGVDetailArtikel1.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.DGVDetailArtikel1.Size = new System.Drawing.Size(233, 110);
            this.DGVDetailArtikel1.TabIndex = 10;
            // 
            // DetailArtikelLbl
            // 
            this.DetailArtikelLbl.AutoSize = false;
            this.DetailArtikelLbl.Location = new System.Drawing.Point(395, 150);
            this.DetailArtikelLbl.Name = "DetailArtikelLbl";
            this.DetailArtikelLbl.Size = new System.Drawing.Size(90, 25);
            this.DetailArtikelLbl.StateCommon.ShortText.TextH = OfficeKit.Krypton.Toolkit.PaletteRelativeAlign.Center;
            this.DetailArtikelLbl.StateCommon.ShortText.TextV = OfficeKit.Krypton.Toolkit.PaletteRelativeAlign.Center;
            this.DetailArtikelLbl.TabIndex = 9;
            this.DetailArtikelLbl.TabStop = false;
            this.DetailArtikelLbl.Values.Text = "Infotext";
            // 
            // DGVDetailArtikel
            // 
            this.DGVDetailArtikel.AllowUserToAddRows = false;
            this.DGVDetailArtikel.AllowUserToOrderColumns = true;
            this.DGVDetailArtikel.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.DGVDetailArtikel.DrawInfoNoData = false;
            this.DGVDetailArtikel.Location = new System.Drawing.Point(28, 18);
            this.DGVDetailArtikel.Name = "DGVDetailArtikel";
            this.DGVDetailArtikel.NonSortableMode = false;
            this.DGVDetailArtikel.RowHeadersWidth = 20;
            this.DGVDetailArtikel.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            this.DGVDetailArtikel.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.DGVDetailArtikel.Size = new System.Drawing.Size(233, 110);
            this.DGVDetailArtikel.TabIndex = 4;
            // 
            // PageDetailKundenVonV
            // 
            this.PageDetailKundenVonV.Controls.Add(this.DetailKundenVonVLbl);
            this.PageDetailKundenVonV.Controls.Add(this.DGVDetailKundenVonV);
            this.PageDetailKundenVonV.MinimumSize = new System.Drawing.Size(50, 50);
            this.PageDetailKundenVonV.Name = PageName_PageDetailKundenVonV;
            this.PageDetailKundenVonV.Padding = new System.Windows.Forms.Padding(0, 15, 0, 0);
            this.PageDetailKundenVonV.Size = new System.Drawing.Size(881, 323);
            this.PageDetailKundenVonV.Text = "Kunden";
            this.PageDetailKundenVonV.TextDescription = "";
            this.PageDetailKundenVonV.TextTitle = "";
            this.PageDetailKundenVonV.ToolTipTitle = "Page ToolTip";
            this.PageDetailKundenVonV.UniqueName = "7C0114327DC040BC7C0114327DC040BC";
            this.PageDetailKundenVonV.Visible = false;
            // 
            // DetailKundenVonVLbl
            // 
            this.DetailKundenVonVLbl.AutoSize = false;
            this.DetailKundenVonVLbl.Location = new System.Drawing.Point(395, 150);
            this.DetailKundenVonVLbl.Name = "DetailKundenVonVLbl";
            this.DetailKundenVonVLbl.Size = new System.Drawing.Size(90, 25);
            this.DetailKundenVonVLbl.StateCommon.ShortText.TextH = OfficeKit.Krypton.Toolkit.PaletteRelativeAlign.Center;
            this.DetailKundenVonVLbl.StateCommon.ShortText.TextV = OfficeKit.Krypton.Toolkit.PaletteRelativeAlign.Center;
            this.DetailKundenVonVLbl.TabIndex = 9;
            this.DetailKundenVonVLbl.TabStop = false;
            this.DetailKundenVonVLbl.Values.Text = "Infotext";
            // 
            // DGVDetailKundenVonV
            // 
            this.DGVDetailKundenVonV.AllowUserToAddRows = false;
            this.DGVDetailKundenVonV.AllowUserToOrderColumns = true;
            this.DGVDetailKundenVonV.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.DGVDetailKundenVonV.DrawInfoNoData = false;
            this.DGVDetailKundenVonV.Location = new System.Drawing.Point(0, 15);
            this.DGVDetailKundenVonV.Name = "DGVDetailKundenVonV";
            this.DGVDetailKundenVonV.NonSortableMode = false;
            this.DGVDetailKundenVonV.RowHeadersWidth = 20;
            this.DGVDetailKundenVonV.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            this.DGVDetailKundenVonV.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.DGVDetailKundenVonV.Size = new System.Drawing.Size(246, 115);
            this.DGVDetailKundenVonV.TabIndex = 5;
            // 
            // PageDetailOffenePosten
            // 
            this.PageDetailOffenePosten.Controls.Add(this.DetailOffenePostenLbl);
            this.PageDetailOffenePosten.Controls.Add(this.DGVDetailOffenePosten);
            this.PageDetailOffenePosten.MinimumSize = new System.Drawing.Size(50, 50);
            this.PageDetailOffenePosten.Name = PageName_PageDetailOffenePosten;
            this.PageDetailOffenePosten.Padding = new System.Windows.Forms.Padding(0, 15, 0, 0);
            this.PageDetailOffenePosten.Size = new System.Drawing.Size(881, 326);
            this.PageDetailOffenePosten.Text = PrintDisplay_OffenePosten;
            this.PageDetailOffenePosten.TextDescription = "";
            this.PageDetailOffenePosten.TextTitle = "";
            this.PageDetailOffenePosten.ToolTipTitle = "Page ToolTip";
            this.PageDetailOffenePosten.UniqueName = "CBBA858981694E98CBBA858981694E98";
            this.PageDetailOffenePosten.Visible = false;
            // 
            // DetailOffenePostenLbl
            // 
            this.DetailOffenePostenLbl.AutoSize = false;
            this.DetailOffenePostenLbl.Location = new System.Drawing.Point(395, 151);
            this.DetailOffenePostenLbl.Name = "DetailOffenePostenLbl";
            this.DetailOffenePostenLbl.Size = new System.Drawing.Size(90, 25);
            this.DetailOffenePostenLbl.StateCommon.ShortText.TextH = OfficeKit.Krypton.Toolkit.PaletteRelativeAlign.Center;
            this.DetailOffenePostenLbl.StateCommon.ShortText.TextV = OfficeKit.Krypton.Toolkit.PaletteRelativeAlign.Center;
            this.DetailOffenePostenLbl.TabIndex = 10;
            this.DetailOffenePostenLbl.TabStop = false;
            this.DetailOffenePostenLbl.Values.Text = "Infotext";
            // 
            // DGVDetailOffenePosten
            // 
            this.DGVDetailOffenePosten.AllowUserToAddRows = false;
            this.DGVDetailOffenePosten.AllowUserToOrderColumns = true;
            this.DGVDetailOffenePosten.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.DGVDetailOffenePosten.DrawInfoNoData = false;
            this.DGVDetailOffenePosten.Location = new System.Drawing.Point(0, 15);
            this.DGVDetailOffenePosten.Name = "DGVDetailOffenePosten";
            this.DGVDetailOffenePosten.NonSortableMode = false;
            this.DGVDetailOffenePosten.RowHeadersWidth = 20;
            this.DGVDetailOffenePosten.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            this.DGVDetailOffenePosten.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.DGVDetailOffenePosten.Size = new System.Drawing.Size(202, 176);
            this.DGVDetailOffenePosten.TabIndex = 5;
            // 
            // PageDetailStammdatenEigen
            // 
            this.PageDetailStammdatenEigen.Controls.Add(this.LPDetailStammdatenEigen);
            this.PageDetailStammdatenEigen.MinimumSize = new System.Drawing.Size(50, 50);
            this.PageDetailStammdatenEigen.Name = PageName_PageDetailStammdatenEigen;
            this.PageDetailStammdatenEigen.Padding = new System.Windows.Forms.Padding(0, 15, 0, 0);
            this.PageDetailStammdatenEigen.Size = new System.Drawing.Size(881, 326);
            this.PageDetailStammdatenEigen.Text = PrintCategory_Stammdaten;
            this.PageDetailStammdatenEigen.TextDescription = "";
            this.PageDetailStammdatenEigen.TextTitle = "";
            this.PageDetailStammdatenEigen.ToolTipTitle = "Page ToolTip";
            this.PageDetailStammdatenEigen.UniqueName = "AC8378F5A9134ACEAC8378F5A9134ACE";
            this.PageDetailStammdatenEigen.Visible = false;
            // 
            // LPDetailStammdatenEigen
            // 
            this.LPDetailStammdatenEigen.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(237)))), ((int)(((byte)(237)))), ((int)(((byte)(237)))));
            this.LPDetailStammdatenEigen.ColumnCount = 5;
            this.LPDetailStammdatenEigen.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 0F));
            this.LPDetailStammdatenEigen.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.LPDetailStammdatenEigen.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.LPDetailStammdatenEigen.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.LPDetailStammdatenEigen.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 0F));
            this.LPDetailStammdatenEigen.Controls.Add(this.RtfDetailEigenHauptdaten, 1, 1);
            this.LPDetailStammdatenEigen.Controls.Add(this.HDetailEigenZusaetze, 3, 0);
            this.LPDetailStammdatenEigen.Controls.Add(this.HDetailEigenLogo, 1, 2);
            this.LPDetailStammdatenEigen.Controls.Add(this.HDetailEigenHauptdaten, 1, 0);
            this.LPDetailStammdatenEigen.Controls.Add(this.RtfDetailEigenZusaetze, 3, 1);
            this.LPDetailStammdatenEigen.Controls.Add(this.HDetailEigenKonten, 3, 2);
            this.LPDetailStammdatenEigen.Controls.Add(this.RtfDetailEigenKonto, 3, 3);
            this.LPDetailStammdatenEigen.Controls.Add(this.GEigenLogo, 1, 3);
            this.LPDetailStammdatenEigen.Dock = System.Windows.Forms.DockStyle.Fill;
            this.LPDetailStammdatenEigen.Location = new System.Drawing.Point(0, 15);
            this.LPDetailStammdatenEigen.Name = "LPDetailStammdatenEigen";
            this.LPDetailStammdatenEigen.RowCount = 4;
            this.LPDetailStammdatenEigen.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.LPDetailStammdatenEigen.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.LPDetailStammdatenEigen.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.LPDetailStammdatenEigen.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.LPDetailStammdatenEigen.Size = new System.Drawing.Size(881, 311);
            this.LPDetailStammdatenEigen.TabIndex = 1;
            // 
            // RtfDetailEigenHauptdaten
            // 
            this.RtfDetailEigenHauptdaten.AcceptsTab = true;
            this.RtfDetailEigenHauptdaten.Dock = System.Windows.Forms.DockStyle.Fill;
            this.RtfDetailEigenHauptdaten.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.RtfDetailEigenHauptdaten.ForeColor = System.Drawing.Color.Black;
            this.RtfDetailEigenHauptdaten.InputControlStyle = OfficeKit.Krypton.Toolkit.InputControlStyle.Ribbon;
            this.RtfDetailEigenHauptdaten.Location = new System.Drawing.Point(15, 26);
            this.RtfDetailEigenHauptdaten.Margin = new System.Windows.Forms.Padding(15, 0, 10, 15);
            this.RtfDetailEigenHauptdaten.Name = "RtfDetailEigenHauptdaten";
            this.RtfDetailEigenHauptdaten.ReadOnly = true;
            this.RtfDetailEigenHauptdaten.ScrollBars = System.Windows.Forms.RichTextBoxScrollBars.Both;
            this.RtfDetailEigenHauptdaten.Size = new System.Drawing.Size(284, 114);
            this.RtfDetailEigenHauptdaten.StateCommon.Content.Color1 = System.Drawing.Color.Black;
            this.RtfDetailEigenHauptdaten.StateCommon.Content.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.RtfDetailEigenHauptdaten.TabIndex = 7;
            this.RtfDetailEigenHauptdaten.TabStop = false;
            this.RtfDetailEigenHauptdaten.Text = "";
            // 
            // HDetailEigenZusaetze
            // 
            this.LPDetailStammdatenEigen.SetColumnSpan(this.HDetailEigenZusaetze, 2);
            this.HDetailEigenZusaetze.Dock = System.Windows.Forms.DockStyle.Fill;
            this.HDetailEigenZusaetze.HeaderStyle = OfficeKit.Krypton.Toolkit.HeaderStyle.Form;
            this.HDetailEigenZusaetze.Location = new System.Drawing.Point(319, 0);
            this.HDetailEigenZusaetze.Margin = new System.Windows.Forms.Padding(10, 0, 15, 0);
            this.HDetailEigenZusaetze.Name = "HDetailEigenZusaetze";
            this.HDetailEigenZusaetze.Size = new System.Drawing.Size(550, 26);
            this.HDetailEigenZusaetze.TabIndex = 2;
            this.HDetailEigenZusaetze.Values.Description = "";
            this.HDetailEigenZusaetze.Values.Heading = "Zusatzdaten";
            this.HDetailEigenZusaetze.Values.Image = null;
            // 
            // HDetailEigenLogo
            // 
            this.HDetailEigenLogo.Dock = System.Windows.Forms.DockStyle.Fill;
            this.HDetailEigenLogo.HeaderStyle = OfficeKit.Krypton.Toolkit.HeaderStyle.Form;
            this.HDetailEigenLogo.Location = new System.Drawing.Point(15, 155);
            this.HDetailEigenLogo.Margin = new System.Windows.Forms.Padding(15, 0, 10, 0);
            this.HDetailEigenLogo.Name = "HDetailEigenLogo";
            this.HDetailEigenLogo.Size = new System.Drawing.Size(284, 26);
            this.HDetailEigenLogo.TabIndex = 1;
            this.HDetailEigenLogo.Values.Description = "";
            this.HDetailEigenLogo.Values.Heading = "Logo";
            this.HDetailEigenLogo.Values.Image = null;
            // 
            // HDetailEigenHauptdaten
            // 
            this.HDetailEigenHauptdaten.Dock = System.Windows.Forms.DockStyle.Fill;
            this.HDetailEigenHauptdaten.HeaderStyle = OfficeKit.Krypton.Toolkit.HeaderStyle.Form;
            this.HDetailEigenHauptdaten.Location = new System.Drawing.Point(15, 0);
            this.HDetailEigenHauptdaten.Margin = new System.Windows.Forms.Padding(15, 0, 10, 0);
            this.HDetailEigenHauptdaten.Name = "HDetailEigenHauptdaten";
            this.HDetailEigenHauptdaten.Size = new System.Drawing.Size(284, 26);
            this.HDetailEigenHauptdaten.TabIndex = 0;
            this.HDetailEigenHauptdaten.Values.Description = "";
            this.HDetailEigenHauptdaten.Values.Heading = "Hauptdaten";
            this.HDetailEigenHauptdaten.Values.Image = null;
            // 
            // RtfDetailEigenZusaetze
            // 
            this.RtfDetailEigenZusaetze.AcceptsTab = true;
            this.LPDetailStammdatenEigen.SetColumnSpan(this.RtfDetailEigenZusaetze, 2);
            this.RtfDetailEigenZusaetze.Dock = System.Windows.Forms.DockStyle.Fill;
            this.RtfDetailEigenZusaetze.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.RtfDetailEigenZusaetze.ForeColor = System.Drawing.Color.Black;
            this.RtfDetailEigenZusaetze.InputControlStyle = OfficeKit.Krypton.Toolkit.InputControlStyle.Ribbon;
            this.RtfDetailEigenZusaetze.Location = new System.Drawing.Point(319, 26);
            this.RtfDetailEigenZusaetze.Margin = new System.Windows.Forms.Padding(10, 0, 15, 15);
            this.RtfDetailEigenZusaetze.Name = "RtfDetailEigenZusaetze";
            this.RtfDetailEigenZusaetze.ReadOnly = true;
            this.RtfDetailEigenZusaetze.ScrollBars = System.Windows.Forms.RichTextBoxScrollBars.Both;
            this.RtfDetailEigenZusaetze.Size = new System.Drawing.Size(550, 114);
            this.RtfDetailEigenZusaetze.StateCommon.Content.Color1 = System.Drawing.Color.Black;
            this.RtfDetailEigenZusaetze.StateCommon.Content.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.RtfDetailEigenZusaetze.TabIndex = 9;
            this.RtfDetailEigenZusaetze.TabStop = false;
            this.RtfDetailEigenZusaetze.Text = "";
            // 
            // HDetailEigenKonten
            // 
            this.LPDetailStammdatenEigen.SetColumnSpan(this.HDetailEigenKonten, 2);
            this.HDetailEigenKonten.Dock = System.Windows.Forms.DockStyle.Fill;
            this.HDetailEigenKonten.HeaderStyle = OfficeKit.Krypton.Toolkit.HeaderStyle.Form;
            this.HDetailEigenKonten.Location = new System.Drawing.Point(319, 155);
            this.HDetailEigenKonten.Margin = new System.Windows.Forms.Padding(10, 0, 15, 0);
            this.HDetailEigenKonten.Name = "HDetailEigenKonten";
            this.HDetailEigenKonten.Size = new System.Drawing.Size(550, 26);
            this.HDetailEigenKonten.TabIndex = 10;
            this.HDetailEigenKonten.Values.Description = "";
            this.HDetailEigenKonten.Values.Heading = "Konten";
            this.HDetailEigenKonten.Values.Image = null;
            // 
            // RtfDetailEigenKonto
            // 
            this.RtfDetailEigenKonto.AcceptsTab = true;
            this.LPDetailStammdatenEigen.SetColumnSpan(this.RtfDetailEigenKonto, 2);
            this.RtfDetailEigenKonto.Dock = System.Windows.Forms.DockStyle.Fill;
            this.RtfDetailEigenKonto.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.RtfDetailEigenKonto.ForeColor = System.Drawing.Color.Black;
            this.RtfDetailEigenKonto.InputControlStyle = OfficeKit.Krypton.Toolkit.InputControlStyle.Ribbon;
            this.RtfDetailEigenKonto.Location = new System.Drawing.Point(319, 181);
            this.RtfDetailEigenKonto.Margin = new System.Windows.Forms.Padding(10, 0, 15, 15);
            this.RtfDetailEigenKonto.Name = "RtfDetailEigenKonto";
            this.RtfDetailEigenKonto.ReadOnly = true;
            this.RtfDetailEigenKonto.ScrollBars = System.Windows.Forms.RichTextBoxScrollBars.Both;
            this.RtfDetailEigenKonto.Size = new System.Drawing.Size(550, 115);
            this.RtfDetailEigenKonto.StateCommon.Content.Color1 = System.Drawing.Color.Black;
            this.RtfDetailEigenKonto.StateCommon.Content.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.RtfDetailEigenKonto.TabIndex = 11;
            this.RtfDetailEigenKonto.TabStop = false;
            this.RtfDetailEigenKonto.Text = "";
            // 
            // GEigenLogo
            // 
            this.GEigenLogo.Dock = System.Windows.Forms.DockStyle.Fill;
            this.GEigenLogo.GroupBackStyle = OfficeKit.Krypton.Toolkit.PaletteBackStyle.GroupWorkspace;
            this.GEigenLogo.GroupBorderStyle = OfficeKit.Krypton.Toolkit.PaletteBorderStyle.GroupWorkspace;
            this.GEigenLogo.Location = new System.Drawing.Point(15, 181);
            this.GEigenLogo.Margin = new System.Windows.Forms.Padding(15, 0, 10, 15);
            this.GEigenLogo.Name = "GEigenLogo";
            // 
            // GEigenLogo.Panel
            // 
            this.GEigenLogo.Panel.Controls.Add(this.PBEigenLogo);
            this.GEigenLogo.Panel.Padding = new System.Windows.Forms.Padding(10);
            this.GEigenLogo.Size = new System.Drawing.Size(284, 115);
            this.GEigenLogo.TabIndex = 12;
            // 
            // PBEigenLogo
            // 
            this.PBEigenLogo.BackColor = System.Drawing.Color.WhiteSmoke;
            this.PBEigenLogo.Dock = System.Windows.Forms.DockStyle.Fill;
            this.PBEigenLogo.Location = new System.Drawing.Point(10, 10);
            this.PBEigenLogo.Name = "PBEigenLogo";
            this.PBEigenLogo.Size = new System.Drawing.Size(262, 93);
            this.PBEigenLogo.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.PBEigenLogo.TabIndex = 0;
            this.PBEigenLogo.TabStop = false;
            // 
            // PageDetailVerknuepfteDateien
            // 
            this.PageDetailVerknuepfteDateien.Controls.Add(this.DGVDetailVerknuepfteDateien);
            this.PageDetailVerknuepfteDateien.Controls.Add(this.DetailVerknuepfteDateienLbl);
            this.PageDetailVerknuepfteDateien.MinimumSize = new System.Drawing.Size(50, 50);
            this.PageDetailVerknuepfteDateien.Name = PageName_PageDetailVerknuepfteDateien;
            this.PageDetailVerknuepfteDateien.Padding = new System.Windows.Forms.Padding(0, 15, 0, 0);
            this.PageDetailVerknuepfteDateien.Size = new System.Drawing.Size(881, 326);
            this.PageDetailVerknuepfteDateien.Text = "Verknüpfte Dateien";
            this.PageDetailVerknuepfteDateien.TextDescription = "";
            this.PageDetailVerknuepfteDateien.TextTitle = "";
            this.PageDetailVerknuepfteDateien.ToolTipTitle = "Page ToolTip";
            this.PageDetailVerknuepfteDateien.UniqueName = "327DE42FA2564275327DE42FA2564275";
            this.PageDetailVerknuepfteDateien.Visible = false;
            // 
            // DGVDetailVerknuepfteDateien
            // 
            this.DGVDetailVerknuepfteDateien.AllowUserToAddRows = false;
            this.DGVDetailVerknuepfteDateien.AllowUserToOrderColumns = true;
            this.DGVDetailVerknuepfteDateien.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.DGVDetailVerknuepfteDateien.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.colDateiName,
            this.colDateiTyp,
            this.colDateiVerknuepfungsDatum,
            this.colDateiPath});
            this.DGVDetailVerknuepfteDateien.DrawInfoNoData = true;
            this.DGVDetailVerknuepfteDateien.Location = new System.Drawing.Point(433, 139);
            this.DGVDetailVerknuepfteDateien.Name = "DGVDetailVerknuepfteDateien";
            this.DGVDetailVerknuepfteDateien.RowHeadersWidth = 20;
            this.DGVDetailVerknuepfteDateien.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            this.DGVDetailVerknuepfteDateien.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.DGVDetailVerknuepfteDateien.Size = new System.Drawing.Size(134, 86);
            this.DGVDetailVerknuepfteDateien.StateCommon.Background.Color1 = System.Drawing.Color.White;
            this.DGVDetailVerknuepfteDateien.StateCommon.BackStyle = OfficeKit.Krypton.Toolkit.PaletteBackStyle.GridLayout1List2;
            this.DGVDetailVerknuepfteDateien.TabIndex = 13;
            // 
            // colDateiName
            // 
            this.colDateiName.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.colDateiName.HeaderText = "Name";
            this.colDateiName.IsDropDownSearch = false;
            this.colDateiName.Name = "colDateiName";
            this.colDateiName.ReadOnly = true;
            this.colDateiName.SearchTrigger = null;
            // 
            // colDateiTyp
            // 
            this.colDateiTyp.FillWeight = 50F;
            this.colDateiTyp.HeaderText = "Typ";
            this.colDateiTyp.IsDropDownSearch = false;
            this.colDateiTyp.Name = "colDateiTyp";
            this.colDateiTyp.ReadOnly = true;
            this.colDateiTyp.SearchTrigger = null;
            // 
            // colDateiVerknuepfungsDatum
            // 
            this.colDateiVerknuepfungsDatum.FillWeight = 150F;
            this.colDateiVerknuepfungsDatum.HeaderText = "Verknüpft am";
            this.colDateiVerknuepfungsDatum.Name = "colDateiVerknuepfungsDatum";
            this.colDateiVerknuepfungsDatum.ReadOnly = true;
            this.colDateiVerknuepfungsDatum.ReferenceDate = new System.DateTime(0L);
            // 
            // colDateiPath
            // 
            this.colDateiPath.HeaderText = "Pfad";
            this.colDateiPath.Name = "colDateiPath";
            this.colDateiPath.ReadOnly = true;
            this.colDateiPath.Visible = false;
            // 
            // DetailVerknuepfteDateienLbl
            // 
            this.DetailVerknuepfteDateienLbl.AutoSize = false;
            this.DetailVerknuepfteDateienLbl.Location = new System.Drawing.Point(313, 102);
            this.DetailVerknuepfteDateienLbl.Name = "DetailVerknuepfteDateienLbl";
            this.DetailVerknuepfteDateienLbl.Size = new System.Drawing.Size(90, 25);
            this.DetailVerknuepfteDateienLbl.StateCommon.ShortText.TextH = OfficeKit.Krypton.Toolkit.PaletteRelativeAlign.Center;
            this.DetailVerknuepfteDateienLbl.StateCommon.ShortText.TextV = OfficeKit.Krypton.Toolkit.PaletteRelativeAlign.Center;
            this.DetailVerknuepfteDateienLbl.TabIndex = 12;
            this.DetailVerknuepfteDateienLbl.TabStop = false;
            this.DetailVerknuepfteDateienLbl.Values.Text = "Infotext";
            // 
            // CmdNewDetail
            // 
            this.CmdNewDetail.ActiveForAutomaticMenuGeneration = true;
            this.CmdNewDetail.Enabled = false;
            this.CmdNewDetail.ExtraText = "";
            this.CmdNewDetail.ImageLarge = null;
            this.CmdNewDetail.ImageSmall = global::IxvoTia.Wo5.Personen.Properties.Resources.Add_16;
            this.CmdNewDetail.ShortcutKeyDisplayString = "";
            this.CmdNewDetail.ShortcutKeys = System.Windows.Forms.Keys.None;
            this.CmdNewDetail.Text = "";
            this.CmdNewDetail.TextLine1 = "";
            this.CmdNewDetail.TextLine2 = "";
            // 
            // ContextMenuDetail
            // 
            this.ContextMenuDetail.Tag = null;
            // 
            // CmdEditDetail
            // 
            this.CmdEditDetail.ActiveForAutomaticMenuGeneration = true;
            this.CmdEditDetail.Enabled = false;
            this.CmdEditDetail.ExtraText = "";
            this.CmdEditDetail.ImageLarge = null;
            this.CmdEditDetail.ImageSmall = global::IxvoTia.Wo5.Personen.Properties.Resources.Edit_16;
            this.CmdEditDetail.ShortcutKeyDisplayString = "";
            this.CmdEditDetail.ShortcutKeys = System.Windows.Forms.Keys.None;
            this.CmdEditDetail.Text = "";
            this.CmdEditDetail.TextLine1 = "";
            this.CmdEditDetail.TextLine2 = "";
            // 
            // CmdDeleteDetail
            // 
            this.CmdDeleteDetail.ActiveForAutomaticMenuGeneration = true;
            this.CmdDeleteDetail.Enabled = false;
            this.CmdDeleteDetail.ExtraText = "";
            this.CmdDeleteDetail.ImageLarge = null;
            this.CmdDeleteDetail.ImageSmall = global::IxvoTia.Wo5.Personen.Properties.Resources.Delete_16;
            this.CmdDeleteDetail.ShortcutKeyDisplayString = "";
            this.CmdDeleteDetail.ShortcutKeys = System.Windows.Forms.Keys.None;
            this.CmdDeleteDetail.Text = "";
            this.CmdDeleteDetail.TextLine1 = "";
            this.CmdDeleteDetail.TextLine2 = "";
            // 
            // CmdPrintDetail
            // 
            this.CmdPrintDetail.ActiveForAutomaticMenuGeneration = true;
            this.CmdPrintDetail.Enabled = false;
            this.CmdPrintDetail.ExtraText = "";
            this.CmdPrintDetail.ImageLarge = null;
            this.CmdPrintDetail.ImageSmall = global::IxvoTia.Wo5.Personen.Properties.Resources.Print_16;
            this.CmdPrintDetail.ShortcutKeyDisplayString = "";
            this.CmdPrintDetail.ShortcutKeys = System.Windows.Forms.Keys.None;
            this.CmdPrintDetail.Text = "";
            this.CmdPrintDetail.TextLine1 = "";
            this.CmdPrintDetail.TextLine2 = "";
            // 
            // DGVMainPersonenFremd
            // 
            this.DGVMainPersonenFremd.AllowUserToAddRows = false;
            this.DGVMainPersonenFremd.AllowUserToOrderColumns = true;
            this.DGVMainPersonenFremd.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.DGVMainPersonenFremd.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.BewertungPic});
            this.DGVMainPersonenFremd.DrawInfoNoData = false;
            this.DGVMainPersonenFremd.Location = new System.Drawing.Point(12, 8);
            this.DGVMainPersonenFremd.Name = "DGVMainPersonenFremd";
            this.DGVMainPersonenFremd.NonSortableMode = false;
            this.DGVMainPersonenFremd.RowHeadersWidth = 20;
            this.DGVMainPersonenFremd.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            this.DGVMainPersonenFremd.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.DGVMainPersonenFremd.Size = new System.Drawing.Size(269, 72);
            sortByColumnInfoProviderSetup1.Provider = this.OkButtonSortSplit;
            this.DGVMainPersonenFremd.SortInfoProviders.Add(sortByColumnInfoProviderSetup1);
            this.DGVMainPersonenFremd.TabIndex = 4;
            this.DGVMainPersonenFremd.VirtualMode = true;
            this.DGVMainPersonenFremd.CellValueNeeded += new System.Windows.Forms.DataGridViewCellValueEventHandler(this.DGVMainPersonenFremd_CellValueNeeded);
            // 
            // BewertungPic
            // 
            this.BewertungPic.HeaderText = "BewPic";
            this.BewertungPic.Image = global::IxvoTia.Wo5.Personen.Properties.Resources._1x1;
            this.BewertungPic.Name = "BewertungPic";
            this.BewertungPic.ReadOnly = true;
            this.BewertungPic.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            // 
            // DGVMainPersonenEigen
            // 
            this.DGVMainPersonenEigen.AllowUserToAddRows = false;
            this.DGVMainPersonenEigen.AllowUserToOrderColumns = true;
            this.DGVMainPersonenEigen.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.DGVMainPersonenEigen.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.IsStandard});
            this.DGVMainPersonenEigen.DrawInfoNoData = true;
            this.DGVMainPersonenEigen.Location = new System.Drawing.Point(331, 8);
            this.DGVMainPersonenEigen.Name = "DGVMainPersonenEigen";
            this.DGVMainPersonenEigen.NonSortableMode = false;
            this.DGVMainPersonenEigen.RowHeadersWidth = 20;
            this.DGVMainPersonenEigen.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            this.DGVMainPersonenEigen.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.DGVMainPersonenEigen.Size = new System.Drawing.Size(269, 69);
            sortByColumnInfoProviderSetup2.Provider = this.OkButtonSortSplit;
            this.DGVMainPersonenEigen.SortInfoProviders.Add(sortByColumnInfoProviderSetup2);
            this.DGVMainPersonenEigen.TabIndex = 5;
            this.DGVMainPersonenEigen.VirtualMode = true;
            this.DGVMainPersonenEigen.CellClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.DGVMainPersonenEigen_CellClick);
            this.DGVMainPersonenEigen.CellValueNeeded += new System.Windows.Forms.DataGridViewCellValueEventHandler(this.DGVMainPersonenEigen_CellValueNeeded);
            // 
            // IsStandard
            // 
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            this.IsStandard.DefaultCellStyle = dataGridViewCellStyle1;
            this.IsStandard.HeaderText = "Standard";
            this.IsStandard.Image = global::IxvoTia.Wo5.Personen.Properties.Resources._1x1;
            this.IsStandard.Name = "IsStandard";
            this.IsStandard.ReadOnly = true;
            this.IsStandard.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            // 
            // CmdSetEigenAsStandard
            // 
            this.CmdSetEigenAsStandard.ActiveForAutomaticMenuGeneration = true;
            this.CmdSetEigenAsStandard.ExtraText = "";
            this.CmdSetEigenAsStandard.ImageLarge = null;
            this.CmdSetEigenAsStandard.ImageSmall = global::IxvoTia.Wo5.Personen.Properties.Resources.User_Check_16;
            this.CmdSetEigenAsStandard.ShortcutKeyDisplayString = "";
            this.CmdSetEigenAsStandard.ShortcutKeys = System.Windows.Forms.Keys.None;
            this.CmdSetEigenAsStandard.Text = "Standard";
            this.CmdSetEigenAsStandard.TextLine1 = "";
            this.CmdSetEigenAsStandard.TextLine2 = "";
            this.CmdSetEigenAsStandard.Execute += new System.EventHandler(this.CmdSetEigenAsStandard_Execute);
            // 
            // OkDetailButtonBar
            // 
            this.OkDetailButtonBar.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.OkDetailButtonBar.GroupBorderStyle = OfficeKit.Krypton.Toolkit.PaletteBorderStyle.ControlClient;
            this.OkDetailButtonBar.Location = new System.Drawing.Point(10, 360);
            this.OkDetailButtonBar.Name = "OkDetailButtonBar";
            // 
            // OkDetailButtonBar.Panel
            // 
            this.OkDetailButtonBar.Panel.Controls.Add(this.LblFilterDetailInfo);
            this.OkDetailButtonBar.Panel.Controls.Add(this.BtnFilterDetail);
            this.OkDetailButtonBar.Panel.Controls.Add(this.BtnDetailsInfo);
            this.OkDetailButtonBar.Panel.Controls.Add(this.BtnPrintDetail);
            this.OkDetailButtonBar.Panel.Controls.Add(this.BtnDeleteDetail);
            this.OkDetailButtonBar.Panel.Controls.Add(this.BtnEditDetail);
            this.OkDetailButtonBar.Panel.Controls.Add(this.BtnNewDetail);
            this.OkDetailButtonBar.Size = new System.Drawing.Size(883, 33);
            this.OkDetailButtonBar.StateNormal.Back.Color1 = System.Drawing.Color.FromArgb(((int)(((byte)(237)))), ((int)(((byte)(237)))), ((int)(((byte)(237)))));
            this.OkDetailButtonBar.StateNormal.Border.DrawBorders = OfficeKit.Krypton.Toolkit.PaletteDrawBorders.BottomLeftRight;
            this.OkDetailButtonBar.TabIndex = 2;
            // 
            // LblFilterDetailInfo
            // 
            this.LblFilterDetailInfo.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(237)))), ((int)(((byte)(237)))), ((int)(((byte)(237)))));
            this.LblFilterDetailInfo.Location = new System.Drawing.Point(17, 4);
            this.LblFilterDetailInfo.Name = "LblFilterDetailInfo";
            this.LblFilterDetailInfo.Size = new System.Drawing.Size(554, 24);
            this.LblFilterDetailInfo.TabIndex = 5;
            this.LblFilterDetailInfo.Text = "DetailFilterInfos";
            this.LblFilterDetailInfo.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.LblFilterDetailInfo.Visible = false;
            // 
            // BtnFilterDetail
            // 
            this.BtnFilterDetail.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.BtnFilterDetail.ButtonStyle = OfficeKit.Krypton.Toolkit.ButtonStyle.ButtonSpec;
            this.BtnFilterDetail.Enabled = false;
            this.BtnFilterDetail.KryptonCommand = this.CmdFilterDetail;
            this.BtnFilterDetail.Location = new System.Drawing.Point(647, 4);
            this.BtnFilterDetail.Name = "BtnFilterDetail";
            this.BtnFilterDetail.Size = new System.Drawing.Size(97, 24);
            this.BtnFilterDetail.Splitter = false;
            this.BtnFilterDetail.TabIndex = 0;
            this.BtnFilterDetail.TabStop = false;
            this.BtnFilterDetail.Values.Text = "Filter Details";
            // 
            // CmdFilterDetail
            // 
            this.CmdFilterDetail.ActiveForAutomaticMenuGeneration = true;
            this.CmdFilterDetail.Enabled = false;
            this.CmdFilterDetail.ExtraText = "";
            this.CmdFilterDetail.ImageLarge = null;
            this.CmdFilterDetail.ImageSmall = global::IxvoTia.Wo5.Personen.Properties.Resources.Filter_16;
            this.CmdFilterDetail.ShortcutKeyDisplayString = "";
            this.CmdFilterDetail.ShortcutKeys = System.Windows.Forms.Keys.None;
            this.CmdFilterDetail.Text = "Filter";
            this.CmdFilterDetail.TextLine1 = "";
            this.CmdFilterDetail.TextLine2 = "";
            // 
            // BtnDetailsInfo
            // 
            this.BtnDetailsInfo.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.BtnDetailsInfo.AutoSize = true;
            this.BtnDetailsInfo.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(237)))), ((int)(((byte)(237)))), ((int)(((byte)(237)))));
            this.BtnDetailsInfo.Location = new System.Drawing.Point(577, 9);
            this.BtnDetailsInfo.Name = "BtnDetailsInfo";
            this.BtnDetailsInfo.Size = new System.Drawing.Size(64, 13);
            this.BtnDetailsInfo.TabIndex = 4;
            this.BtnDetailsInfo.Text = "Detaildaten:";
            this.BtnDetailsInfo.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // BtnPrintDetail
            // 
            this.BtnPrintDetail.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.BtnPrintDetail.ButtonStyle = OfficeKit.Krypton.Toolkit.ButtonStyle.ButtonSpec;
            this.BtnPrintDetail.Enabled = false;
            this.BtnPrintDetail.KryptonCommand = this.CmdPrintDetail;
            this.BtnPrintDetail.KryptonContextMenu = this.ContextMenuDetail;
            this.BtnPrintDetail.Location = new System.Drawing.Point(840, 4);
            this.BtnPrintDetail.Name = "BtnPrintDetail";
            this.BtnPrintDetail.Size = new System.Drawing.Size(24, 24);
            this.BtnPrintDetail.TabIndex = 3;
            this.BtnPrintDetail.TabStop = false;
            this.BtnPrintDetail.Values.Text = "okButton1";
            // 
            // BtnDeleteDetail
            // 
            this.BtnDeleteDetail.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.BtnDeleteDetail.ButtonStyle = OfficeKit.Krypton.Toolkit.ButtonStyle.ButtonSpec;
            this.BtnDeleteDetail.Enabled = false;
            this.BtnDeleteDetail.KryptonCommand = this.CmdDeleteDetail;
            this.BtnDeleteDetail.KryptonContextMenu = this.ContextMenuDetail;
            this.BtnDeleteDetail.Location = new System.Drawing.Point(810, 4);
            this.BtnDeleteDetail.Name = "BtnDeleteDetail";
            this.BtnDeleteDetail.Size = new System.Drawing.Size(24, 24);
            this.BtnDeleteDetail.TabIndex = 2;
            this.BtnDeleteDetail.TabStop = false;
            this.BtnDeleteDetail.Values.Text = "okButton1";
            // 
            // BtnEditDetail
            // 
            this.BtnEditDetail.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.BtnEditDetail.ButtonStyle = OfficeKit.Krypton.Toolkit.ButtonStyle.ButtonSpec;
            this.BtnEditDetail.Enabled = false;
            this.BtnEditDetail.KryptonCommand = this.CmdEditDetail;
            this.BtnEditDetail.KryptonContextMenu = this.ContextMenuDetail;
            this.BtnEditDetail.Location = new System.Drawing.Point(780, 4);
            this.BtnEditDetail.Name = "BtnEditDetail";
            this.BtnEditDetail.Size = new System.Drawing.Size(24, 24);
            this.BtnEditDetail.TabIndex = 1;
            this.BtnEditDetail.TabStop = false;
            this.BtnEditDetail.Values.Text = "okButton1";
            // 
            // BtnNewDetail
            // 
            this.BtnNewDetail.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.BtnNewDetail.ButtonStyle = OfficeKit.Krypton.Toolkit.ButtonStyle.ButtonSpec;
            this.BtnNewDetail.Enabled = false;
            this.BtnNewDetail.KryptonCommand = this.CmdNewDetail;
            this.BtnNewDetail.KryptonContextMenu = this.ContextMenuDetail;
            this.BtnNewDetail.Location = new System.Drawing.Point(750, 4);
            this.BtnNewDetail.Name = "BtnNewDetail";
            this.BtnNewDetail.Size = new System.Drawing.Size(24, 24);
            this.BtnNewDetail.TabIndex = 0;
            this.BtnNewDetail.TabStop = false;
            this.BtnNewDetail.Values.Text = "okButton1";
            // 
            // OkBtnSetEigenAsStandard
            // 
            this.OkBtnSetEigenAsStandard.KryptonCommand = this.CmdSetEigenAsStandard;
            this.OkBtnSetEigenAsStandard.Location = new System.Drawing.Point(13, 393);
            this.OkBtnSetEigenAsStandard.Name = "OkBtnSetEigenAsStandard";
            this.OkBtnSetEigenAsStandard.Size = new System.Drawing.Size(85, 25);
            this.OkBtnSetEigenAsStandard.TabIndex = 48;
            this.OkBtnSetEigenAsStandard.Values.Text = "okButton1";
            // 
            // PersonVerwaltung
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.ClientSize = new System.Drawing.Size(1016, 734);
            this.Name = "PersonVerwaltung";
            this.Text = "WinOffice pro 5.2  -  Mandant: ";
            this.OkSplitContainerMasterDetail.Panel1.ResumeLayout(false);
            this.OkSplitContainerMasterDetail.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.OkSplitContainerMasterDetail)).EndInit();
            this.OkSplitContainerMasterDetail.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.OkNavigatorContent)).EndInit();
            this.OkNavigatorContent.ResumeLayout(false);
            this.OkHeaderGroupMain.Panel.ResumeLayout(false);
            this.OkHeaderGroupMain.Panel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.OkHeaderGroupMain)).EndInit();
            this.OkHeaderGroupMain.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.OkPanelButtonBar)).EndInit();
            this.OkPanelButtonBar.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.PageDetailStammdatenFremd)).EndInit();
            this.PageDetailStammdatenFremd.ResumeLayout(false);
            this.LPDetailStammdatenFremd.ResumeLayout(false);
            this.LPDetailStammdatenFremd.PerformLayout();
            this.GFremdUmsaetze.Panel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.GFremdUmsaetze)).EndInit();
            this.GFremdUmsaetze.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.DGVDetailOffenePostenSimple)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.OkNavigatorDetail)).EndInit();
            this.OkNavigatorDetail.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.PageDetailVorgaenge)).EndInit();
            this.PageDetailVorgaenge.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.DGVDetailVorgaenge)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.PageDetailKorrespondenz)).EndInit();
            this.PageDetailKorrespondenz.ResumeLayout(false);
            this.LPDetailKorrespondenz.ResumeLayout(false);
            this.LPDetailKorrespondenz.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.DGVDetailKorrespondenz)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.PageDetailUmsaetze)).EndInit();
            this.PageDetailUmsaetze.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.PanelFuss)).EndInit();
            this.PanelFuss.ResumeLayout(false);
            this.PanelFuss.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.DGVDetailUmsaetze)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.PageDetailArtikel0)).EndInit();
            this.PageDetailArtikel0.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.DGVDetailArtikel0)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.PageDetailArtikel)).EndInit();
            this.PageDetailArtikel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.DGVDetailArtikel1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.DGVDetailArtikel)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.PageDetailKundenVonV)).EndInit();
            this.PageDetailKundenVonV.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.DGVDetailKundenVonV)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.PageDetailOffenePosten)).EndInit();
            this.PageDetailOffenePosten.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.DGVDetailOffenePosten)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.PageDetailStammdatenEigen)).EndInit();
            this.PageDetailStammdatenEigen.ResumeLayout(false);
            this.LPDetailStammdatenEigen.ResumeLayout(false);
            this.LPDetailStammdatenEigen.PerformLayout();
            this.GEigenLogo.Panel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.GEigenLogo)).EndInit();
            this.GEigenLogo.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.PBEigenLogo)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.PageDetailVerknuepfteDateien)).EndInit();
            this.PageDetailVerknuepfteDateien.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.DGVDetailVerknuepfteDateien)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.DGVMainPersonenFremd)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.DGVMainPersonenEigen)).EndInit();
            this.OkDetailButtonBar.Panel.ResumeLayout(false);
            this.OkDetailButtonBar.Panel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.OkDetailButtonBar)).EndInit();
            this.OkDetailButtonBar.ResumeLayout(false);
            this.ResumeLayout(false);

		}

		#endregion
	}
}
