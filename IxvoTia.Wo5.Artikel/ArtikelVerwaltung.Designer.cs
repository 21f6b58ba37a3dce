using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using IxvoTia.Wo5.Constants;
using IxvoTia.OfficeKit.Business;
using static IxvoTia.OfficeKit.UserAccessRights;
using IxvoTia.OfficeKit.GUIBase.BaseForms;
using IxvoTia.Wo5.GUITools;
using static IxvoTia.Wo5.GUITools.OKGridBase;
using IxvoTia.OfficeKit.Remoting;
using System.Collections.Generic;
using IxvoTia.OfficeKit.Krypton.Toolkit;
using Krypton = IxvoTia.OfficeKit.Krypton;

namespace IxvoTia.Wo5.Artikel
{

	
	/// <summary> 
	/// This Plugin serves to manage the user's masterdata-articles(w5ARTIKEL).
	/// </summary>
	public sealed partial class ArtikelVerwaltung : Wo5MasterDetailFiltered
	{
		/// <summary>
		/// Each SetChildIndex call moves a button to index 0, so the last call ends up frontmost.
		/// Reordering these calls rearranges the button bar. All detail pages start hidden.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new IxvoTia.Wo5.GUITools.Properties.PlaceholderComponentResourceManager(typeof(ArtikelVerwaltung));
			IxvoTia.Wo5.GUITools.OKGridBase.SortByColumnInfoProviderSetup sortByColumnInfoProviderSetup1 = new IxvoTia.Wo5.GUITools.OKGridBase.SortByColumnInfoProviderSetup();
			this.DGVDetailEnthaltenIn = new IxvoTia.Wo5.GUITools.OKGrid();
			this.DGVMainArtikel = new IxvoTia.Wo5.GUITools.OKGrid();
			this.OkNavigatorDetail = new IxvoTia.Wo5.GUITools.OKNavigator();
			this.PageDetailDetails = new IxvoTia.Wo5.GUITools.OKPage();
			this.LPDetail = new System.Windows.Forms.TableLayoutPanel();
			this.RtfDetailVerkauf = new IxvoTia.Wo5.GUITools.OKRichTextBox();
			this.RtfDetailBeschreibung = new IxvoTia.Wo5.GUITools.OKRichTextBox();
			this.HDetailBeschreibung = new IxvoTia.Wo5.GUITools.OKHeader();
			this.RtfDetailZusaetze = new IxvoTia.Wo5.GUITools.OKRichTextBox();
			this.HDetailZusaetze = new IxvoTia.Wo5.GUITools.OKHeader();
			this.HDetailVerkauf = new IxvoTia.Wo5.GUITools.OKHeader();
			this.HDetailEinkauf = new IxvoTia.Wo5.GUITools.OKHeader();
			this.RtfDetailEinkauf = new IxvoTia.Wo5.GUITools.OKRichTextBox();
			this.PageDetailAuswahlArtikel = new IxvoTia.Wo5.GUITools.OKPage();
			this.DGVDetailArtikelAuswahl = new IxvoTia.Wo5.GUITools.OKGrid();
			this.PageDetailFreitext = new IxvoTia.Wo5.GUITools.OKPage();
			this.LPText = new System.Windows.Forms.TableLayoutPanel();
			this.RtfDetailTextZusaetze = new IxvoTia.Wo5.GUITools.OKRichTextBox();
			this.HDetailTextZusaetze = new IxvoTia.Wo5.GUITools.OKHeader();
			this.RtfDetailTextBeschreibung = new IxvoTia.Wo5.GUITools.OKRichTextBox();
			this.HDetailTextBeschreibung = new IxvoTia.Wo5.GUITools.OKHeader();
			this.PageDetailEnthaltenIn = new IxvoTia.Wo5.GUITools.OKPage();
			this.PageDetailAuswertung = new IxvoTia.Wo5.GUITools.OKPage();
			this.CmdPrintDetail = new IxvoTia.Wo5.GUITools.OKCommand();
			this.ContextMenuDetail = new IxvoTia.Wo5.GUITools.OKContextMenu();
			this.OkDetailButtonBar = new IxvoTia.Wo5.GUITools.OKGroup();
			this.BtnEditDetail = new IxvoTia.Wo5.GUITools.OKButton();
			this.CmdEditDetail = new IxvoTia.Wo5.GUITools.OKCommand();
			this.BtnDetailsInfo = new System.Windows.Forms.Label();
			this.BtnPrintDetail = new IxvoTia.Wo5.GUITools.OKButton();
			this.BtnGemeinsam = new IxvoTia.Wo5.GUITools.OKButton();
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
			((System.ComponentModel.ISupportInitialize)(this.DGVDetailEnthaltenIn)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.DGVMainArtikel)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.OkNavigatorDetail)).BeginInit();
			this.OkNavigatorDetail.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.PageDetailDetails)).BeginInit();
			this.PageDetailDetails.SuspendLayout();
			this.LPDetail.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.PageDetailAuswahlArtikel)).BeginInit();
			this.PageDetailAuswahlArtikel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.DGVDetailArtikelAuswahl)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.PageDetailFreitext)).BeginInit();
			this.PageDetailFreitext.SuspendLayout();
			this.LPText.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.PageDetailEnthaltenIn)).BeginInit();
			this.PageDetailEnthaltenIn.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.PageDetailAuswertung)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.OkDetailButtonBar)).BeginInit();
			this.OkDetailButtonBar.Panel.SuspendLayout();
			this.OkDetailButtonBar.SuspendLayout();
			this.SuspendLayout();
			// 
			// OkSplitContainerMasterDetail
			// 
			// 
			// OkSplitContainerMasterDetail.Panel1
			// 
			this.OkSplitContainerMasterDetail.Panel1.Controls.Add(this.DGVMainArtikel);
			// 
			// OkSplitContainerMasterDetail.Panel2
			// 
			this.OkSplitContainerMasterDetail.Panel2.Controls.Add(this.OkDetailButtonBar);
			this.OkSplitContainerMasterDetail.Panel2.Controls.Add(this.OkNavigatorDetail);
			this.OkSplitContainerMasterDetail.Size = new System.Drawing.Size(903, 545);
			this.OkSplitContainerMasterDetail.SplitterDistance = 127;
			// 
			// OkNavigatorContent
			// 
			this.OkNavigatorContent.Bar.BarFirstItemInset = 5;
			this.OkNavigatorContent.Bar.ItemMinimumSize = new System.Drawing.Size(20, 22);
			this.OkNavigatorContent.Bar.TabBorderStyle = Krypton.Toolkit.TabBorderStyle.RoundedThinTop;
			this.OkNavigatorContent.Bar.TabStyle = Krypton.Toolkit.TabStyle.HighProfile;
			this.OkNavigatorContent.Button.ButtonDisplayLogic = Krypton.Navigator.ButtonDisplayLogic.Context;
			this.OkNavigatorContent.Button.CloseButtonAction = Krypton.Navigator.CloseButtonAction.None;
			this.OkNavigatorContent.Button.CloseButtonDisplay = Krypton.Navigator.ButtonDisplay.Logic;
			this.OkNavigatorContent.Size = new System.Drawing.Size(901, 33);
			this.OkNavigatorContent.StateCommon.Panel.Color1 = System.Drawing.Color.LightGray;
			this.OkNavigatorContent.StateCommon.Panel.Color2 = System.Drawing.Color.LightGray;
			this.OkNavigatorContent.StateNormal.Panel.Color1 = System.Drawing.Color.LightGray;
			this.OkNavigatorContent.StateNormal.Panel.Color2 = System.Drawing.Color.Silver;
			this.OkNavigatorContent.StateNormal.Panel.ColorStyle = Krypton.Toolkit.PaletteColorStyle.LinearDiagonal1;
			// 
			// OkSearchBarMaster
			// 
			this.OkSearchBarMaster.CombinationColumns = new string[0];
			// 
			// OkPreselectBarMaster
			// 
			this.OkPreselectBarMaster.ApplyPreselect += new IxvoTia.Wo5.GUITools.OKCombobox.EditButtonClickHandler(this.OkPreselectBarMaster_ApplyPreselect);
			this.OkPreselectBarMaster.PreselectChanged += new System.EventHandler(this.OkPreselectBarMaster_ApplyPreselect);
			// 
			// BorderSearchPreselectBottom
			// 
			this.BorderSearchPreselectBottom.StateCommon.Color1 = System.Drawing.Color.Silver;
			this.BorderSearchPreselectBottom.StateCommon.ColorStyle = Krypton.Toolkit.PaletteColorStyle.Solid;
			// 
			// OkHeaderGroupMain
			// 
			this.OkHeaderGroupMain.StateCommon.Back.Color1 = System.Drawing.Color.FromArgb(((int)(((byte)(237)))), ((int)(((byte)(237)))), ((int)(((byte)(237)))));
			this.OkHeaderGroupMain.StateCommon.Back.ColorStyle = Krypton.Toolkit.PaletteColorStyle.Solid;
			this.OkHeaderGroupMain.StateCommon.Border.DrawBorders = Krypton.Toolkit.PaletteDrawBorders.None;
			this.OkHeaderGroupMain.StateCommon.Border.Width = 1;
			this.OkHeaderGroupMain.StateCommon.HeaderPrimary.Border.DrawBorders = Krypton.Toolkit.PaletteDrawBorders.None;
			this.OkHeaderGroupMain.StateCommon.HeaderPrimary.Border.Width = 1;
			this.OkHeaderGroupMain.StateCommon.HeaderPrimary.Content.LongText.Color1 = System.Drawing.Color.WhiteSmoke;
			this.OkHeaderGroupMain.StateCommon.HeaderPrimary.Content.LongText.ColorStyle = Krypton.Toolkit.PaletteColorStyle.Solid;
			this.OkHeaderGroupMain.StateCommon.HeaderPrimary.Content.Padding = new System.Windows.Forms.Padding(-1, 7, -1, 5);
			this.OkHeaderGroupMain.StateCommon.HeaderPrimary.Content.ShortText.Color1 = System.Drawing.Color.White;
			this.OkHeaderGroupMain.StateCommon.HeaderPrimary.Content.ShortText.Font = new System.Drawing.Font("Microsoft Sans Serif", 15.75F);
			this.OkHeaderGroupMain.StateNormal.Border.DrawBorders = Krypton.Toolkit.PaletteDrawBorders.None;
			this.OkHeaderGroupMain.StateNormal.HeaderPrimary.Border.DrawBorders = Krypton.Toolkit.PaletteDrawBorders.None;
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
			this.OkPanelButtonBar.Controls.Add(this.BtnGemeinsam);
			this.OkPanelButtonBar.Controls.SetChildIndex(this.OkButtonExport, 0);
			this.OkPanelButtonBar.Controls.SetChildIndex(this.OkButtonSendSplit, 0);
			this.OkPanelButtonBar.Controls.SetChildIndex(this.BtnGemeinsam, 0);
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
			// CmdNew
			// 
			this.CmdNew.ImageSmall = ((System.Drawing.Image)(resources.GetObject("CmdNew.ImageSmall")));
			// 
			// DGVDetailEnthaltenIn
			// 
			this.DGVDetailEnthaltenIn.AllowUserToAddRows = false;
			this.DGVDetailEnthaltenIn.AllowUserToOrderColumns = true;
			this.DGVDetailEnthaltenIn.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.DGVDetailEnthaltenIn.Dock = System.Windows.Forms.DockStyle.Fill;
			this.DGVDetailEnthaltenIn.DrawInfoNoData = false;
			this.DGVDetailEnthaltenIn.Location = new System.Drawing.Point(0, 15);
			this.DGVDetailEnthaltenIn.Name = "DGVDetailEnthaltenIn";
			this.DGVDetailEnthaltenIn.NonSortableMode = false;
			this.DGVDetailEnthaltenIn.RowHeadersWidth = 20;
			this.DGVDetailEnthaltenIn.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.DisableResizing;
			this.DGVDetailEnthaltenIn.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
			this.DGVDetailEnthaltenIn.Size = new System.Drawing.Size(881, 285);
			this.DGVDetailEnthaltenIn.TabIndex = 4;
			// 
			// DGVMainArtikel
			// 
			this.DGVMainArtikel.AllowUserToAddRows = false;
			this.DGVMainArtikel.AllowUserToOrderColumns = true;
			this.DGVMainArtikel.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.DGVMainArtikel.DrawInfoNoData = false;
			this.DGVMainArtikel.Location = new System.Drawing.Point(30, 24);
			this.DGVMainArtikel.Name = "DGVMainArtikel";
			this.DGVMainArtikel.NonSortableMode = false;
			this.DGVMainArtikel.RowHeadersWidth = 20;
			this.DGVMainArtikel.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.DisableResizing;
			this.DGVMainArtikel.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
			this.DGVMainArtikel.Size = new System.Drawing.Size(169, 69);
			sortByColumnInfoProviderSetup1.Provider = this.OkButtonSortSplit;
			this.DGVMainArtikel.SortInfoProviders.Add(sortByColumnInfoProviderSetup1);
			this.DGVMainArtikel.TabIndex = 5;
			// 
			// OkNavigatorDetail
			// 
			this.OkNavigatorDetail.Bar.TabBorderStyle = Krypton.Toolkit.TabBorderStyle.RoundedThinTop;
			this.OkNavigatorDetail.Bar.TabStyle = Krypton.Toolkit.TabStyle.HighProfileSoft;
			this.OkNavigatorDetail.Button.ButtonDisplayLogic = Krypton.Navigator.ButtonDisplayLogic.Context;
			this.OkNavigatorDetail.Button.CloseButtonAction = Krypton.Navigator.CloseButtonAction.None;
			this.OkNavigatorDetail.Button.CloseButtonDisplay = Krypton.Navigator.ButtonDisplay.Logic;
			this.OkNavigatorDetail.Group.GroupBackStyle = Krypton.Toolkit.PaletteBackStyle.GridCustom1;
			this.OkNavigatorDetail.Group.GroupBorderStyle = Krypton.Toolkit.PaletteBorderStyle.GridCustom1;
			this.OkNavigatorDetail.Location = new System.Drawing.Point(10, 0);
			this.OkNavigatorDetail.Name = "OkNavigatorDetail";
			this.OkNavigatorDetail.PageBackStyle = Krypton.Toolkit.PaletteBackStyle.GridCustom1;
			this.OkNavigatorDetail.Pages.AddRange(new Krypton.Navigator.KryptonPage[] {
			this.PageDetailDetails,
			this.PageDetailAuswahlArtikel,
			this.PageDetailFreitext,
			this.PageDetailEnthaltenIn,
			this.PageDetailAuswertung});
			this.OkNavigatorDetail.Size = new System.Drawing.Size(883, 323);
			this.OkNavigatorDetail.TabIndex = 2;
			this.OkNavigatorDetail.Text = "okNavigator1";
			// 
			// PageDetailDetails
			// 
			this.PageDetailDetails.Controls.Add(this.LPDetail);
			this.PageDetailDetails.MinimumSize = new System.Drawing.Size(50, 50);
			this.PageDetailDetails.Name = PageName_DetailDetails;
			this.PageDetailDetails.Padding = new System.Windows.Forms.Padding(0, 15, 0, 0);
			this.PageDetailDetails.Size = new System.Drawing.Size(881, 300);
			this.PageDetailDetails.Text = "Details";
			this.PageDetailDetails.TextDescription = "";
			this.PageDetailDetails.TextTitle = "";
			this.PageDetailDetails.ToolTipTitle = "Page ToolTip";
			this.PageDetailDetails.UniqueName = "42EEE3C54292461542EEE3C542924615";
			this.PageDetailDetails.Visible = false;
			// 
			// LPDetail
			// 
			this.LPDetail.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(237)))), ((int)(((byte)(237)))), ((int)(((byte)(237)))));
			this.LPDetail.ColumnCount = 5;
			this.LPDetail.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 0F));
			this.LPDetail.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.33332F));
			this.LPDetail.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.33334F));
			this.LPDetail.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.33334F));
			this.LPDetail.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 12F));
			this.LPDetail.Controls.Add(this.RtfDetailVerkauf, 2, 3);
			this.LPDetail.Controls.Add(this.RtfDetailBeschreibung, 1, 1);
			this.LPDetail.Controls.Add(this.HDetailBeschreibung, 1, 0);
			this.LPDetail.Controls.Add(this.RtfDetailZusaetze, 3, 1);
			this.LPDetail.Controls.Add(this.HDetailZusaetze, 3, 0);
			this.LPDetail.Controls.Add(this.HDetailVerkauf, 2, 2);
			this.LPDetail.Controls.Add(this.HDetailEinkauf, 1, 2);
			this.LPDetail.Controls.Add(this.RtfDetailEinkauf, 1, 3);
			this.LPDetail.Dock = System.Windows.Forms.DockStyle.Fill;
			this.LPDetail.Location = new System.Drawing.Point(0, 15);
			this.LPDetail.Name = "LPDetail";
			this.LPDetail.RowCount = 4;
			this.LPDetail.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.LPDetail.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 35F));
			this.LPDetail.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.LPDetail.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 65F));
			this.LPDetail.Size = new System.Drawing.Size(881, 285);
			this.LPDetail.TabIndex = 1;
			// 
			// RtfDetailVerkauf
			// 
			this.RtfDetailVerkauf.AcceptsTab = true;
			this.RtfDetailVerkauf.Dock = System.Windows.Forms.DockStyle.Fill;
			this.RtfDetailVerkauf.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
			this.RtfDetailVerkauf.ForeColor = System.Drawing.Color.Black;
			this.RtfDetailVerkauf.InputControlStyle = Krypton.Toolkit.InputControlStyle.Standalone;
			this.RtfDetailVerkauf.Location = new System.Drawing.Point(289, 133);
			this.RtfDetailVerkauf.Margin = new System.Windows.Forms.Padding(0, 0, 0, 15);
			this.RtfDetailVerkauf.Name = "RtfDetailVerkauf";
			this.RtfDetailVerkauf.ReadOnly = true;
			this.RtfDetailVerkauf.ScrollBars = System.Windows.Forms.RichTextBoxScrollBars.Both;
			this.RtfDetailVerkauf.Size = new System.Drawing.Size(289, 137);
			this.RtfDetailVerkauf.StateCommon.Content.Color1 = System.Drawing.Color.Black;
			this.RtfDetailVerkauf.StateCommon.Content.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
			this.RtfDetailVerkauf.StateNormal.Border.DrawBorders = Krypton.Toolkit.PaletteDrawBorders.Top | Krypton.Toolkit.PaletteDrawBorders.Left | Krypton.Toolkit.PaletteDrawBorders.Right;
			this.RtfDetailVerkauf.TabIndex = 16;
			this.RtfDetailVerkauf.Text = "";
			// 
			// RtfDetailBeschreibung
			// 
			this.RtfDetailBeschreibung.AcceptsTab = true;
			this.LPDetail.SetColumnSpan(this.RtfDetailBeschreibung, 2);
			this.RtfDetailBeschreibung.Dock = System.Windows.Forms.DockStyle.Fill;
			this.RtfDetailBeschreibung.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
			this.RtfDetailBeschreibung.ForeColor = System.Drawing.Color.Black;
			this.RtfDetailBeschreibung.InputControlStyle = Krypton.Toolkit.InputControlStyle.Standalone;
			this.RtfDetailBeschreibung.Location = new System.Drawing.Point(15, 26);
			this.RtfDetailBeschreibung.Margin = new System.Windows.Forms.Padding(15, 0, 0, 15);
			this.RtfDetailBeschreibung.Name = "RtfDetailBeschreibung";
			this.RtfDetailBeschreibung.ReadOnly = true;
			this.RtfDetailBeschreibung.ScrollBars = System.Windows.Forms.RichTextBoxScrollBars.Both;
			this.RtfDetailBeschreibung.Size = new System.Drawing.Size(563, 66);
			this.RtfDetailBeschreibung.StateCommon.Content.Color1 = System.Drawing.Color.Black;
			this.RtfDetailBeschreibung.StateCommon.Content.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
			this.RtfDetailBeschreibung.TabIndex = 15;
			this.RtfDetailBeschreibung.Text = "";
			// 
			// HDetailBeschreibung
			// 
			this.LPDetail.SetColumnSpan(this.HDetailBeschreibung, 2);
			this.HDetailBeschreibung.Dock = System.Windows.Forms.DockStyle.Fill;
			this.HDetailBeschreibung.HeaderStyle = Krypton.Toolkit.HeaderStyle.Form;
			this.HDetailBeschreibung.Location = new System.Drawing.Point(15, 0);
			this.HDetailBeschreibung.Margin = new System.Windows.Forms.Padding(15, 0, 0, 0);
			this.HDetailBeschreibung.Name = "HDetailBeschreibung";
			this.HDetailBeschreibung.Size = new System.Drawing.Size(563, 26);
			this.HDetailBeschreibung.TabIndex = 14;
			this.HDetailBeschreibung.Values.Description = "";
			this.HDetailBeschreibung.Values.Heading = "Bezeichnung";
			this.HDetailBeschreibung.Values.Image = null;
			// 
			// RtfDetailZusaetze
			// 
			this.RtfDetailZusaetze.AcceptsTab = true;
			this.RtfDetailZusaetze.Dock = System.Windows.Forms.DockStyle.Fill;
			this.RtfDetailZusaetze.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
			this.RtfDetailZusaetze.ForeColor = System.Drawing.Color.Black;
			this.RtfDetailZusaetze.InputControlStyle = Krypton.Toolkit.InputControlStyle.Standalone;
			this.RtfDetailZusaetze.Location = new System.Drawing.Point(593, 26);
			this.RtfDetailZusaetze.Margin = new System.Windows.Forms.Padding(15, 0, 15, 15);
			this.RtfDetailZusaetze.Name = "RtfDetailZusaetze";
			this.RtfDetailZusaetze.ReadOnly = true;
			this.LPDetail.SetRowSpan(this.RtfDetailZusaetze, 3);
			this.RtfDetailZusaetze.ScrollBars = System.Windows.Forms.RichTextBoxScrollBars.Both;
			this.RtfDetailZusaetze.Size = new System.Drawing.Size(259, 244);
			this.RtfDetailZusaetze.StateCommon.Content.Color1 = System.Drawing.Color.Black;
			this.RtfDetailZusaetze.StateCommon.Content.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
			this.RtfDetailZusaetze.TabIndex = 12;
			this.RtfDetailZusaetze.Text = "";
			// 
			// HDetailZusaetze
			// 
			this.HDetailZusaetze.Dock = System.Windows.Forms.DockStyle.Fill;
			this.HDetailZusaetze.HeaderStyle = Krypton.Toolkit.HeaderStyle.Form;
			this.HDetailZusaetze.Location = new System.Drawing.Point(593, 0);
			this.HDetailZusaetze.Margin = new System.Windows.Forms.Padding(15, 0, 15, 0);
			this.HDetailZusaetze.Name = "HDetailZusaetze";
			this.HDetailZusaetze.Size = new System.Drawing.Size(259, 26);
			this.HDetailZusaetze.TabIndex = 11;
			this.HDetailZusaetze.Values.Description = "";
			this.HDetailZusaetze.Values.Heading = "Zusätze";
			this.HDetailZusaetze.Values.Image = null;
			// 
			// HDetailVerkauf
			// 
			this.HDetailVerkauf.Dock = System.Windows.Forms.DockStyle.Fill;
			this.HDetailVerkauf.HeaderStyle = Krypton.Toolkit.HeaderStyle.Form;
			this.HDetailVerkauf.Location = new System.Drawing.Point(289, 107);
			this.HDetailVerkauf.Margin = new System.Windows.Forms.Padding(0);
			this.HDetailVerkauf.Name = "HDetailVerkauf";
			this.HDetailVerkauf.Size = new System.Drawing.Size(289, 26);
			this.HDetailVerkauf.TabIndex = 10;
			this.HDetailVerkauf.Values.Description = "";
			this.HDetailVerkauf.Values.Heading = "Verkauf";
			this.HDetailVerkauf.Values.Image = null;
			// 
			// HDetailEinkauf
			// 
			this.HDetailEinkauf.Dock = System.Windows.Forms.DockStyle.Fill;
			this.HDetailEinkauf.HeaderStyle = Krypton.Toolkit.HeaderStyle.Form;
			this.HDetailEinkauf.Location = new System.Drawing.Point(15, 107);
			this.HDetailEinkauf.Margin = new System.Windows.Forms.Padding(15, 0, 15, 0);
			this.HDetailEinkauf.Name = "HDetailEinkauf";
			this.HDetailEinkauf.Size = new System.Drawing.Size(259, 26);
			this.HDetailEinkauf.TabIndex = 9;
			this.HDetailEinkauf.Values.Description = "";
			this.HDetailEinkauf.Values.Heading = "Einkauf";
			this.HDetailEinkauf.Values.Image = null;
			// 
			// RtfDetailEinkauf
			// 
			this.RtfDetailEinkauf.AcceptsTab = true;
			this.RtfDetailEinkauf.Dock = System.Windows.Forms.DockStyle.Fill;
			this.RtfDetailEinkauf.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
			this.RtfDetailEinkauf.ForeColor = System.Drawing.Color.Black;
			this.RtfDetailEinkauf.InputControlStyle = Krypton.Toolkit.InputControlStyle.Standalone;
			this.RtfDetailEinkauf.Location = new System.Drawing.Point(15, 133);
			this.RtfDetailEinkauf.Margin = new System.Windows.Forms.Padding(15, 0, 15, 15);
			this.RtfDetailEinkauf.Name = "RtfDetailEinkauf";
			this.RtfDetailEinkauf.ReadOnly = true;
			this.RtfDetailEinkauf.ScrollBars = System.Windows.Forms.RichTextBoxScrollBars.Both;
			this.RtfDetailEinkauf.Size = new System.Drawing.Size(259, 137);
			this.RtfDetailEinkauf.StateCommon.Content.Color1 = System.Drawing.Color.Black;
			this.RtfDetailEinkauf.StateCommon.Content.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
			this.RtfDetailEinkauf.TabIndex = 8;
			this.RtfDetailEinkauf.Text = "";
			// 
			// PageDetailAuswahlArtikel
			// 
			this.PageDetailAuswahlArtikel.Controls.Add(this.DGVDetailArtikelAuswahl);
			this.PageDetailAuswahlArtikel.MinimumSize = new System.Drawing.Size(50, 50);
			this.PageDetailAuswahlArtikel.Name = PageName_DetailAuswahlArtikel;
			this.PageDetailAuswahlArtikel.Padding = new System.Windows.Forms.Padding(0, 15, 0, 0);
			this.PageDetailAuswahlArtikel.Size = new System.Drawing.Size(881, 300);
			this.PageDetailAuswahlArtikel.Text = "Artikel";
			this.PageDetailAuswahlArtikel.TextDescription = "";
			this.PageDetailAuswahlArtikel.TextTitle = "";
			this.PageDetailAuswahlArtikel.ToolTipTitle = "Page ToolTip";
			this.PageDetailAuswahlArtikel.UniqueName = "21C09954D96745B721C09954D96745B7";
			this.PageDetailAuswahlArtikel.Visible = false;
			// 
			// DGVDetailArtikelAuswahl
			// 
			this.DGVDetailArtikelAuswahl.AllowUserToAddRows = false;
			this.DGVDetailArtikelAuswahl.AllowUserToOrderColumns = true;
			this.DGVDetailArtikelAuswahl.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.DGVDetailArtikelAuswahl.Dock = System.Windows.Forms.DockStyle.Fill;
			this.DGVDetailArtikelAuswahl.DrawInfoNoData = false;
			this.DGVDetailArtikelAuswahl.Location = new System.Drawing.Point(0, 15);
			this.DGVDetailArtikelAuswahl.Name = "DGVDetailArtikelAuswahl";
			this.DGVDetailArtikelAuswahl.NonSortableMode = false;
			this.DGVDetailArtikelAuswahl.RowHeadersWidth = 20;
			this.DGVDetailArtikelAuswahl.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.DisableResizing;
			this.DGVDetailArtikelAuswahl.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
			this.DGVDetailArtikelAuswahl.Size = new System.Drawing.Size(881, 285);
			this.DGVDetailArtikelAuswahl.TabIndex = 5;
			// 
			// PageDetailFreitext
			// 
			this.PageDetailFreitext.Controls.Add(this.LPText);
			this.PageDetailFreitext.MinimumSize = new System.Drawing.Size(50, 50);
			this.PageDetailFreitext.Name = PageName_DetailFreitext;
			this.PageDetailFreitext.Padding = new System.Windows.Forms.Padding(0, 15, 0, 0);
			this.PageDetailFreitext.Size = new System.Drawing.Size(881, 300);
			this.PageDetailFreitext.Text = "Details";
			this.PageDetailFreitext.TextDescription = "";
			this.PageDetailFreitext.TextTitle = "";
			this.PageDetailFreitext.ToolTipTitle = "Page ToolTip";
			this.PageDetailFreitext.UniqueName = "DC89EC199FC1421CDC89EC199FC1421C";
			this.PageDetailFreitext.Visible = false;
			// 
			// LPText
			// 
			this.LPText.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(237)))), ((int)(((byte)(237)))), ((int)(((byte)(237)))));
			this.LPText.ColumnCount = 5;
			this.LPText.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 0F));
			this.LPText.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.33332F));
			this.LPText.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.33334F));
			this.LPText.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.33334F));
			this.LPText.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 12F));
			this.LPText.Controls.Add(this.RtfDetailTextZusaetze, 2, 1);
			this.LPText.Controls.Add(this.HDetailTextZusaetze, 2, 0);
			this.LPText.Controls.Add(this.RtfDetailTextBeschreibung, 1, 1);
			this.LPText.Controls.Add(this.HDetailTextBeschreibung, 1, 0);
			this.LPText.Dock = System.Windows.Forms.DockStyle.Fill;
			this.LPText.Location = new System.Drawing.Point(0, 15);
			this.LPText.Name = "LPText";
			this.LPText.RowCount = 2;
			this.LPText.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.LPText.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.LPText.Size = new System.Drawing.Size(881, 285);
			this.LPText.TabIndex = 2;
			// 
			// RtfDetailTextZusaetze
			// 
			this.RtfDetailTextZusaetze.AcceptsTab = true;
			this.RtfDetailTextZusaetze.Dock = System.Windows.Forms.DockStyle.Fill;
			this.RtfDetailTextZusaetze.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
			this.RtfDetailTextZusaetze.ForeColor = System.Drawing.Color.Black;
			this.RtfDetailTextZusaetze.InputControlStyle = Krypton.Toolkit.InputControlStyle.Standalone;
			this.RtfDetailTextZusaetze.Location = new System.Drawing.Point(289, 26);
			this.RtfDetailTextZusaetze.Margin = new System.Windows.Forms.Padding(0, 0, 15, 15);
			this.RtfDetailTextZusaetze.Name = "RtfDetailTextZusaetze";
			this.RtfDetailTextZusaetze.ReadOnly = true;
			this.RtfDetailTextZusaetze.ScrollBars = System.Windows.Forms.RichTextBoxScrollBars.Both;
			this.RtfDetailTextZusaetze.Size = new System.Drawing.Size(274, 244);
			this.RtfDetailTextZusaetze.StateCommon.Content.Color1 = System.Drawing.Color.Black;
			this.RtfDetailTextZusaetze.StateCommon.Content.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
			this.RtfDetailTextZusaetze.TabIndex = 17;
			this.RtfDetailTextZusaetze.Text = "";
			// 
			// HDetailTextZusaetze
			// 
			this.HDetailTextZusaetze.Dock = System.Windows.Forms.DockStyle.Fill;
			this.HDetailTextZusaetze.HeaderStyle = Krypton.Toolkit.HeaderStyle.Form;
			this.HDetailTextZusaetze.Location = new System.Drawing.Point(289, 0);
			this.HDetailTextZusaetze.Margin = new System.Windows.Forms.Padding(0, 0, 15, 0);
			this.HDetailTextZusaetze.Name = "HDetailTextZusaetze";
			this.HDetailTextZusaetze.Size = new System.Drawing.Size(274, 26);
			this.HDetailTextZusaetze.TabIndex = 16;
			this.HDetailTextZusaetze.Values.Description = "";
			this.HDetailTextZusaetze.Values.Heading = "Zusätze";
			this.HDetailTextZusaetze.Values.Image = null;
			// 
			// RtfDetailTextBeschreibung
			// 
			this.RtfDetailTextBeschreibung.AcceptsTab = true;
			this.RtfDetailTextBeschreibung.Dock = System.Windows.Forms.DockStyle.Fill;
			this.RtfDetailTextBeschreibung.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
			this.RtfDetailTextBeschreibung.ForeColor = System.Drawing.Color.Black;
			this.RtfDetailTextBeschreibung.InputControlStyle = Krypton.Toolkit.InputControlStyle.Standalone;
			this.RtfDetailTextBeschreibung.Location = new System.Drawing.Point(15, 26);
			this.RtfDetailTextBeschreibung.Margin = new System.Windows.Forms.Padding(15, 0, 15, 15);
			this.RtfDetailTextBeschreibung.Name = "RtfDetailTextBeschreibung";
			this.RtfDetailTextBeschreibung.ReadOnly = true;
			this.RtfDetailTextBeschreibung.ScrollBars = System.Windows.Forms.RichTextBoxScrollBars.Both;
			this.RtfDetailTextBeschreibung.Size = new System.Drawing.Size(259, 244);
			this.RtfDetailTextBeschreibung.StateCommon.Content.Color1 = System.Drawing.Color.Black;
			this.RtfDetailTextBeschreibung.StateCommon.Content.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
			this.RtfDetailTextBeschreibung.TabIndex = 15;
			this.RtfDetailTextBeschreibung.Text = "";
			// 
			// HDetailTextBeschreibung
			// 
			this.HDetailTextBeschreibung.Dock = System.Windows.Forms.DockStyle.Fill;
			this.HDetailTextBeschreibung.HeaderStyle = Krypton.Toolkit.HeaderStyle.Form;
			this.HDetailTextBeschreibung.Location = new System.Drawing.Point(15, 0);
			this.HDetailTextBeschreibung.Margin = new System.Windows.Forms.Padding(15, 0, 15, 0);
			this.HDetailTextBeschreibung.Name = "HDetailTextBeschreibung";
			this.HDetailTextBeschreibung.Size = new System.Drawing.Size(259, 26);
			this.HDetailTextBeschreibung.TabIndex = 14;
			this.HDetailTextBeschreibung.Values.Description = "";
			this.HDetailTextBeschreibung.Values.Heading = "Freitext";
			this.HDetailTextBeschreibung.Values.Image = null;
			// 
			// PageDetailEnthaltenIn
			// 
			this.PageDetailEnthaltenIn.Controls.Add(this.DGVDetailEnthaltenIn);
			this.PageDetailEnthaltenIn.MinimumSize = new System.Drawing.Size(50, 50);
			this.PageDetailEnthaltenIn.Name = PageName_DetailEnthaltenIn;
			this.PageDetailEnthaltenIn.Padding = new System.Windows.Forms.Padding(0, 15, 0, 0);
			this.PageDetailEnthaltenIn.Size = new System.Drawing.Size(881, 300);
			this.PageDetailEnthaltenIn.Text = "in Vorgängen enthalten";
			this.PageDetailEnthaltenIn.TextDescription = "";
			this.PageDetailEnthaltenIn.TextTitle = "";
			this.PageDetailEnthaltenIn.ToolTipTitle = "Page ToolTip";
			this.PageDetailEnthaltenIn.UniqueName = "9A35C842807D4C659A35C842807D4C65";
			this.PageDetailEnthaltenIn.Visible = false;
			// 
			// PageDetailAuswertung
			// 
			this.PageDetailAuswertung.MinimumSize = new System.Drawing.Size(50, 50);
			this.PageDetailAuswertung.Name = PageName_DetailAuswertung;
			this.PageDetailAuswertung.Size = new System.Drawing.Size(881, 300);
			this.PageDetailAuswertung.Text = "Auswertung";
			this.PageDetailAuswertung.TextDescription = "";
			this.PageDetailAuswertung.TextTitle = "";
			this.PageDetailAuswertung.ToolTipTitle = "Page ToolTip";
			this.PageDetailAuswertung.UniqueName = "EE1CCE80D3734357EE1CCE80D3734357";
			this.PageDetailAuswertung.Visible = false;
			// 
			// CmdPrintDetail
			// 
			this.CmdPrintDetail.ActiveForAutomaticMenuGeneration = true;
			this.CmdPrintDetail.ExtraText = "";
			this.CmdPrintDetail.ImageLarge = null;
			this.CmdPrintDetail.ImageSmall = global::IxvoTia.Wo5.Artikel.Properties.Resources.Print_16;
			this.CmdPrintDetail.ShortcutKeyDisplayString = "";
			this.CmdPrintDetail.ShortcutKeys = System.Windows.Forms.Keys.None;
			this.CmdPrintDetail.Text = "";
			this.CmdPrintDetail.TextLine1 = "";
			this.CmdPrintDetail.TextLine2 = "";
			// 
			// ContextMenuDetail
			// 
			this.ContextMenuDetail.Tag = null;
			// 
			// OkDetailButtonBar
			// 
			this.OkDetailButtonBar.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.OkDetailButtonBar.GroupBorderStyle = Krypton.Toolkit.PaletteBorderStyle.GridCustom1;
			this.OkDetailButtonBar.Location = new System.Drawing.Point(10, 368);
			this.OkDetailButtonBar.Name = "OkDetailButtonBar";
			// 
			// OkDetailButtonBar.Panel
			// 
			this.OkDetailButtonBar.Panel.Controls.Add(this.BtnEditDetail);
			this.OkDetailButtonBar.Panel.Controls.Add(this.BtnDetailsInfo);
			this.OkDetailButtonBar.Panel.Controls.Add(this.BtnPrintDetail);
			this.OkDetailButtonBar.Size = new System.Drawing.Size(883, 33);
			this.OkDetailButtonBar.StateNormal.Back.Color1 = System.Drawing.Color.FromArgb(((int)(((byte)(237)))), ((int)(((byte)(237)))), ((int)(((byte)(237)))));
			this.OkDetailButtonBar.StateNormal.Border.DrawBorders = ((Krypton.Toolkit.PaletteDrawBorders)((Krypton.Toolkit.PaletteDrawBorders.Left | Krypton.Toolkit.PaletteDrawBorders.Right | Krypton.Toolkit.PaletteDrawBorders.Bottom)));
			this.OkDetailButtonBar.TabIndex = 3;
			// 
			// BtnEditDetail
			// 
			this.BtnEditDetail.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.BtnEditDetail.ButtonStyle = Krypton.Toolkit.ButtonStyle.Standalone;
			this.BtnEditDetail.Enabled = false;
			this.BtnEditDetail.KryptonCommand = this.CmdEditDetail;
			this.BtnEditDetail.KryptonContextMenu = this.ContextMenuDetail;
			this.BtnEditDetail.Location = new System.Drawing.Point(823, 4);
			this.BtnEditDetail.Name = "BtnEditDetail";
			this.BtnEditDetail.Size = new System.Drawing.Size(24, 24);
			this.BtnEditDetail.TabIndex = 5;
			this.BtnEditDetail.TabStop = false;
			this.BtnEditDetail.Values.Text = "okButton1";
			// 
			// CmdEditDetail
			// 
			this.CmdEditDetail.ActiveForAutomaticMenuGeneration = true;
			this.CmdEditDetail.Enabled = false;
			this.CmdEditDetail.ExtraText = "";
			this.CmdEditDetail.ImageLarge = null;
			this.CmdEditDetail.ImageSmall = global::IxvoTia.Wo5.Artikel.Properties.Resources.Edit_16;
			this.CmdEditDetail.ShortcutKeyDisplayString = "";
			this.CmdEditDetail.ShortcutKeys = System.Windows.Forms.Keys.None;
			this.CmdEditDetail.Text = "";
			this.CmdEditDetail.TextLine1 = "";
			this.CmdEditDetail.TextLine2 = "";
			// 
			// BtnDetailsInfo
			// 
			this.BtnDetailsInfo.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.BtnDetailsInfo.AutoSize = true;
			this.BtnDetailsInfo.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(237)))), ((int)(((byte)(237)))), ((int)(((byte)(237)))));
			this.BtnDetailsInfo.Location = new System.Drawing.Point(754, 9);
			this.BtnDetailsInfo.Name = "BtnDetailsInfo";
			this.BtnDetailsInfo.Size = new System.Drawing.Size(64, 13);
			this.BtnDetailsInfo.TabIndex = 4;
			this.BtnDetailsInfo.Text = "Detaildaten:";
			this.BtnDetailsInfo.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// BtnPrintDetail
			// 
			this.BtnPrintDetail.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.BtnPrintDetail.ButtonStyle = Krypton.Toolkit.ButtonStyle.Standalone;
			this.BtnPrintDetail.Enabled = false;
			this.BtnPrintDetail.KryptonCommand = this.CmdPrintDetail;
			this.BtnPrintDetail.KryptonContextMenu = this.ContextMenuDetail;
			this.BtnPrintDetail.Location = new System.Drawing.Point(853, 4);
			this.BtnPrintDetail.Name = "BtnPrintDetail";
			this.BtnPrintDetail.Size = new System.Drawing.Size(24, 24);
			this.BtnPrintDetail.TabIndex = 3;
			this.BtnPrintDetail.TabStop = false;
			this.BtnPrintDetail.Values.Text = "okButton1";
			// 
			// BtnGemeinsam
			// 
			this.BtnGemeinsam.Location = new System.Drawing.Point(17, 403);
			this.BtnGemeinsam.Name = "BtnGemeinsam";
			this.BtnGemeinsam.Size = new System.Drawing.Size(80, 28);
			this.BtnGemeinsam.TabIndex = 48;
			this.BtnGemeinsam.Values.Text = "Ändern...";
			// 
			// ArtikelVerwaltung
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
			this.ClientSize = new System.Drawing.Size(1016, 734);

			this.Name = "ArtikelVerwaltung";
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
			((System.ComponentModel.ISupportInitialize)(this.DGVDetailEnthaltenIn)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.DGVMainArtikel)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.OkNavigatorDetail)).EndInit();
			this.OkNavigatorDetail.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.PageDetailDetails)).EndInit();
			this.PageDetailDetails.ResumeLayout(false);
			this.LPDetail.ResumeLayout(false);
			this.LPDetail.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.PageDetailAuswahlArtikel)).EndInit();
			this.PageDetailAuswahlArtikel.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.DGVDetailArtikelAuswahl)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.PageDetailFreitext)).EndInit();
			this.PageDetailFreitext.ResumeLayout(false);
			this.LPText.ResumeLayout(false);
			this.LPText.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.PageDetailEnthaltenIn)).EndInit();
			this.PageDetailEnthaltenIn.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.PageDetailAuswertung)).EndInit();
			this.OkDetailButtonBar.Panel.ResumeLayout(false);
			this.OkDetailButtonBar.Panel.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.OkDetailButtonBar)).EndInit();
			this.OkDetailButtonBar.ResumeLayout(false);
			this.ResumeLayout(false);
		}
	}
}
