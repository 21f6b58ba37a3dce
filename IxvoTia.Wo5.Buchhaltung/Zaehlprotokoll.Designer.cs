using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using IxvoTia.OfficeKit.Data;
using IxvoTia.OfficeKit.Krypton.Toolkit;

using IxvoTia.Wo5.Constants;
using IxvoTia.Wo5.GUITools;
using IxvoTia.Wo5.GUITools.Controls;

namespace IxvoTia.Wo5.Buchhaltung
{
// =====================================================================================================================
	public partial class Zaehlprotokoll : IxvoTia.OfficeKit.GUIBase.BaseForms.KitModelessWindow
// =====================================================================================================================
	{
// ---------------------------------------------------------------------------------------------------------------------
		private void InitializeComponent ()
// ---------------------------------------------------------------------------------------------------------------------
		{
			// Created first because the format boxes below take this same instance through their
			// PersistedGlobalSettings property.
			this.PersistedGlobalSettings = new IxvoTia.Wo5.GUITools.Controls.OKPersistedGlobalSettings();
			this.fbSumme = new IxvoTia.Wo5.GUITools.OKFormatBox();
			this.btClose = new IxvoTia.Wo5.GUITools.OKButton();
			this.OKNavigatorContent = new IxvoTia.Wo5.GUITools.OKNavigator();
			this.PageKassenbuchInformationen = new IxvoTia.OfficeKit.Krypton.Navigator.KryptonPage();
			this.dtInit = new IxvoTia.Wo5.GUITools.OKDateBox();
			this.PageZaehlprotokoll = new IxvoTia.OfficeKit.Krypton.Navigator.KryptonPage();
			this.RtfZaehlprotokoll = new IxvoTia.Wo5.GUITools.OKRichTextBox();
			this.GroupZaehlprotokoll = new IxvoTia.Wo5.GUITools.OKGroup();
			this.DGVZaehlprotokoll = new IxvoTia.Wo5.GUITools.OKGrid();
			this.OkButtonPrintZaehlprotokollSplit = new IxvoTia.Wo5.GUITools.OKSplitButton();
			this.fbKassendifferenz = new IxvoTia.Wo5.GUITools.OKFormatBox();
			this.fbKassenbuchSoll = new IxvoTia.Wo5.GUITools.OKFormatBox();
			this.PageTagesabschluss = new IxvoTia.OfficeKit.Krypton.Navigator.KryptonPage();
			this.RtfTagesabschlussUnten = new IxvoTia.Wo5.GUITools.OKRichTextBox();
			this.RtfTagesabschlussOben = new IxvoTia.Wo5.GUITools.OKRichTextBox();
			this.GroupAusgaben = new IxvoTia.Wo5.GUITools.OKGroup();
			this.DGVAusgabenBetrieblich = new IxvoTia.Wo5.GUITools.OKGrid();
			this.OkButtonPrintTagesberichtSplit = new IxvoTia.Wo5.GUITools.OKSplitButton();
			this.fbBar2Kasse = new IxvoTia.Wo5.GUITools.OKFormatBox();
			this.fbPrivat2Kasse = new IxvoTia.Wo5.GUITools.OKFormatBox();
			this.fbKasse2Bar = new IxvoTia.Wo5.GUITools.OKFormatBox();
			this.fbBank2Kasse = new IxvoTia.Wo5.GUITools.OKFormatBox();
			this.fbKasse2Privat = new IxvoTia.Wo5.GUITools.OKFormatBox();
			this.fbKasse2Bank = new IxvoTia.Wo5.GUITools.OKFormatBox();
			this.fbSumBetrieblAusgaben = new IxvoTia.Wo5.GUITools.OKFormatBox();
			this.fbBarEinnahmen = new IxvoTia.Wo5.GUITools.OKFormatBox();
			this.fbTagesdifferenz = new IxvoTia.Wo5.GUITools.OKFormatBox();
			this.fbKassenanfangsbestand = new IxvoTia.Wo5.GUITools.OKFormatBox();
			this.fbKassenbestandKassenbuch = new IxvoTia.Wo5.GUITools.OKFormatBox();
			this.fbKassenendbestand = new IxvoTia.Wo5.GUITools.OKFormatBox();
			this.cmdPrint = new IxvoTia.Wo5.GUITools.OKCommand();
			this.txtAbschlussNummer = new IxvoTia.Wo5.GUITools.OKFormatBox();
			this.dtVom = new IxvoTia.Wo5.GUITools.OKDateBox();
			this.dtGesperrt = new IxvoTia.Wo5.GUITools.OKDateBox();
			this.lblGesperrt = new IxvoTia.Wo5.GUITools.OKLabel();
			this.lblVom = new IxvoTia.Wo5.GUITools.OKLabel();
			this.lblAbschlussNummer = new IxvoTia.Wo5.GUITools.OKLabel();
			this.GroupHeader = new IxvoTia.Wo5.GUITools.OKGroup();
			this.BtnLockPrevious = new IxvoTia.Wo5.GUITools.OKButton();
			this.RtfInfo = new IxvoTia.Wo5.GUITools.OKRichTextBox();
			this.SplitContainerContent = new IxvoTia.Wo5.GUITools.OKSplitContainer();
			this.OKNavigatorInfos = new IxvoTia.Wo5.GUITools.OKNavigator();
			this.PageKassenbuchInfos = new IxvoTia.OfficeKit.Krypton.Navigator.KryptonPage();
			this.RtfKassenbuchInformationen = new IxvoTia.Wo5.GUITools.OKRichTextBox();
			this.BtnForewardOK = new IxvoTia.Wo5.GUITools.OKButton();
			this.GroupContent = new IxvoTia.Wo5.GUITools.OKGroup();
			((System.ComponentModel.ISupportInitialize)(this.OKNavigatorContent)).BeginInit();
			this.OKNavigatorContent.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.PageKassenbuchInformationen)).BeginInit();
			this.PageKassenbuchInformationen.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.PageZaehlprotokoll)).BeginInit();
			this.PageZaehlprotokoll.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.GroupZaehlprotokoll)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.GroupZaehlprotokoll.Panel)).BeginInit();
			this.GroupZaehlprotokoll.Panel.SuspendLayout();
			this.GroupZaehlprotokoll.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.DGVZaehlprotokoll)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.PageTagesabschluss)).BeginInit();
			this.PageTagesabschluss.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.GroupAusgaben)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.GroupAusgaben.Panel)).BeginInit();
			this.GroupAusgaben.Panel.SuspendLayout();
			this.GroupAusgaben.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.DGVAusgabenBetrieblich)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.GroupHeader)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.GroupHeader.Panel)).BeginInit();
			this.GroupHeader.Panel.SuspendLayout();
			this.GroupHeader.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.SplitContainerContent)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.SplitContainerContent.Panel1)).BeginInit();
			this.SplitContainerContent.Panel1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.SplitContainerContent.Panel2)).BeginInit();
			this.SplitContainerContent.Panel2.SuspendLayout();
			this.SplitContainerContent.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.OKNavigatorInfos)).BeginInit();
			this.OKNavigatorInfos.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.PageKassenbuchInfos)).BeginInit();
			this.PageKassenbuchInfos.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.GroupContent)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.GroupContent.Panel)).BeginInit();
			this.GroupContent.Panel.SuspendLayout();
			this.GroupContent.SuspendLayout();
			// The form's own layout is suspended last and resumed last, so children settle before
			// the form lays them out.
			this.SuspendLayout();
			// 
			// fbSumme
			// 
			this.fbSumme.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			// This box is read-only and hidden, so it never needs to raise validation when focus
			// leaves.
			this.fbSumme.CausesValidation = false;
			this.fbSumme.Chars_Allowed = "";
			// Currency format. The Text "0,00 €" below is the formatted form of ValueText 0, so
			// both should be changed together.
			this.fbSumme.Format = IxvoTia.Wo5.GUITools.FormatTyp.Currency;
			this.fbSumme.Location = new System.Drawing.Point(137, 406);
			this.fbSumme.MarkTextOnEnter = true;
			this.fbSumme.Name = "fbSumme";
			this.fbSumme.PersistedGlobalSettings = this.PersistedGlobalSettings;
			this.fbSumme.ProvidedInfo = "";
			this.fbSumme.ReadOnly = true;
			this.fbSumme.Size = new System.Drawing.Size(56, 20);
			this.fbSumme.TabIndex = 3;
			this.fbSumme.TabOnEnterKey = true;
			this.fbSumme.Text = "0,00 €";
			this.fbSumme.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			// This box seeds ValueText with a decimal literal; the other format boxes use a double
			// literal.
			this.fbSumme.ValueText = 0M;
			// Hidden, like the other currency boxes on the pages. These boxes hold the day's
			// figures as values, while the rich text boxes carry what the user sees.
			this.fbSumme.Visible = false;
			// 
			// btClose
			// 
			this.btClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			// Because this button returns OK and is the form's AcceptButton, Enter closes the
			// window with OK. Format boxes set TabOnEnterKey, which moves focus on Enter instead.
			this.btClose.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btClose.Location = new System.Drawing.Point(903, 15);
			this.btClose.Name = "btClose";
			this.btClose.Size = new System.Drawing.Size(97, 30);
			this.btClose.TabIndex = 6;
			this.btClose.Values.Text = "Schließen";
			this.btClose.Click += new System.EventHandler(this.btClose_Click);
			// 
			// OKNavigatorContent
			// 
			this.OKNavigatorContent.Bar.BarFirstItemInset = 5;
			this.OKNavigatorContent.Bar.TabBorderStyle = IxvoTia.OfficeKit.Krypton.Toolkit.TabBorderStyle.RoundedOutsizeMinimum;
			this.OKNavigatorContent.Bar.TabStyle = IxvoTia.OfficeKit.Krypton.Toolkit.TabStyle.ButtonSpec;
			this.OKNavigatorContent.Button.ButtonDisplayLogic = IxvoTia.OfficeKit.Krypton.Navigator.ButtonDisplayLogic.None;
			this.OKNavigatorContent.Button.CloseButtonAction = IxvoTia.OfficeKit.Krypton.Navigator.CloseButtonAction.None;
			this.OKNavigatorContent.Button.CloseButtonDisplay = IxvoTia.OfficeKit.Krypton.Navigator.ButtonDisplay.Hide;
			// Docked right while OKNavigatorInfos docks left in the same panel. Controls added
			// later dock first, so Infos (added first) takes the leftover space after this
			// navigator.
			this.OKNavigatorContent.Dock = System.Windows.Forms.DockStyle.Right;
			this.OKNavigatorContent.Group.GroupBackStyle = IxvoTia.OfficeKit.Krypton.Toolkit.PaletteBackStyle.GroupClient;
			this.OKNavigatorContent.Group.GroupBorderStyle = IxvoTia.OfficeKit.Krypton.Toolkit.PaletteBorderStyle.GroupClient;
			this.OKNavigatorContent.Location = new System.Drawing.Point(322, 5);
			this.OKNavigatorContent.Name = "OKNavigatorContent";
			this.OKNavigatorContent.PageBackStyle = IxvoTia.OfficeKit.Krypton.Toolkit.PaletteBackStyle.FormBold;
			// Page order sets the tab order shown in the navigator.
			this.OKNavigatorContent.Pages.AddRange(new IxvoTia.OfficeKit.Krypton.Navigator.KryptonPage[] {
            this.PageKassenbuchInformationen,
            this.PageZaehlprotokoll,
            this.PageTagesabschluss});
			this.OKNavigatorContent.Size = new System.Drawing.Size(535, 465);
			this.OKNavigatorContent.StateCommon.HeaderGroup.Border.DrawBorders = ((IxvoTia.OfficeKit.Krypton.Toolkit.PaletteDrawBorders)((((IxvoTia.OfficeKit.Krypton.Toolkit.PaletteDrawBorders.Top | IxvoTia.OfficeKit.Krypton.Toolkit.PaletteDrawBorders.Bottom) 
            | IxvoTia.OfficeKit.Krypton.Toolkit.PaletteDrawBorders.Right) 
            | IxvoTia.OfficeKit.Krypton.Toolkit.PaletteDrawBorders.Left)));
			this.OKNavigatorContent.StateCommon.HeaderGroup.Border.Width = 1;
			this.OKNavigatorContent.TabIndex = 0;
			this.OKNavigatorContent.Text = "OKNavigatorContent";
			// 
			// PageKassenbuchInformationen
			// 
			this.PageKassenbuchInformationen.Controls.Add(this.dtInit);
			this.PageKassenbuchInformationen.MinimumSize = new System.Drawing.Size(50, 50);
			this.PageKassenbuchInformationen.Name = "PageKassenbuchInformationen";
			this.PageKassenbuchInformationen.Size = new System.Drawing.Size(533, 439);
			this.PageKassenbuchInformationen.Text = "Kassenbuch Tages-Infos";
			this.PageKassenbuchInformationen.ToolTipTitle = "Page ToolTip";
			this.PageKassenbuchInformationen.UniqueName = "0F02CE053E1647EA0F02CE053E1647EA";
			// 
			// dtInit
			// 
			this.dtInit.Chars_Allowed = "";
			this.dtInit.Date = ((System.DateTime?)(null));
			this.dtInit.Location = new System.Drawing.Point(648, 409);
			this.dtInit.MarkTextOnEnter = true;
			this.dtInit.Name = "dtInit";
			this.dtInit.ProvidedInfo = "";
			this.dtInit.ReadOnly = true;
			this.dtInit.Size = new System.Drawing.Size(100, 20);
			this.dtInit.TabIndex = 11;
			this.dtInit.TabOnEnterKey = true;
			// 
			// PageZaehlprotokoll
			// 
			this.PageZaehlprotokoll.Controls.Add(this.RtfZaehlprotokoll);
			this.PageZaehlprotokoll.Controls.Add(this.GroupZaehlprotokoll);
			this.PageZaehlprotokoll.Controls.Add(this.OkButtonPrintZaehlprotokollSplit);
			this.PageZaehlprotokoll.Controls.Add(this.fbSumme);
			this.PageZaehlprotokoll.Controls.Add(this.fbKassendifferenz);
			this.PageZaehlprotokoll.Controls.Add(this.fbKassenbuchSoll);
			this.PageZaehlprotokoll.MinimumSize = new System.Drawing.Size(50, 50);
			this.PageZaehlprotokoll.Name = "PageZaehlprotokoll";
			this.PageZaehlprotokoll.Padding = new System.Windows.Forms.Padding(10);
			this.PageZaehlprotokoll.Size = new System.Drawing.Size(533, 439);
			this.PageZaehlprotokoll.Text = "Zählprotokoll";
			this.PageZaehlprotokoll.ToolTipTitle = "Page ToolTip";
			this.PageZaehlprotokoll.UniqueName = "04976EAA688B443F04976EAA688B443F";
			// 
			// RtfZaehlprotokoll
			// 
			this.RtfZaehlprotokoll.Dock = System.Windows.Forms.DockStyle.Left;
			this.RtfZaehlprotokoll.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
			this.RtfZaehlprotokoll.ForeColor = System.Drawing.Color.Black;
			this.RtfZaehlprotokoll.InputControlStyle = IxvoTia.OfficeKit.Krypton.Toolkit.InputControlStyle.Standalone;
			this.RtfZaehlprotokoll.Location = new System.Drawing.Point(10, 10);
			this.RtfZaehlprotokoll.Name = "RtfZaehlprotokoll";
			this.RtfZaehlprotokoll.ReadOnly = true;
			this.RtfZaehlprotokoll.ScrollBars = System.Windows.Forms.RichTextBoxScrollBars.Both;
			this.RtfZaehlprotokoll.Size = new System.Drawing.Size(226, 419);
			this.RtfZaehlprotokoll.StateCommon.Back.Color1 = System.Drawing.Color.FromArgb(((int)(((byte)(237)))), ((int)(((byte)(237)))), ((int)(((byte)(237)))));
			this.RtfZaehlprotokoll.StateCommon.Border.Draw = IxvoTia.OfficeKit.Krypton.Toolkit.InheritBool.True;
			this.RtfZaehlprotokoll.StateCommon.Border.DrawBorders = IxvoTia.OfficeKit.Krypton.Toolkit.PaletteDrawBorders.None;
			this.RtfZaehlprotokoll.StateCommon.Content.Color1 = System.Drawing.Color.Black;
			this.RtfZaehlprotokoll.StateCommon.Content.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
			this.RtfZaehlprotokoll.TabIndex = 14;
			this.RtfZaehlprotokoll.TabStop = false;
			this.RtfZaehlprotokoll.Text = "";
			// 
			// GroupZaehlprotokoll
			// 
			this.GroupZaehlprotokoll.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.GroupZaehlprotokoll.GroupBackStyle = IxvoTia.OfficeKit.Krypton.Toolkit.PaletteBackStyle.PanelCustom1;
			this.GroupZaehlprotokoll.GroupBorderStyle = IxvoTia.OfficeKit.Krypton.Toolkit.PaletteBorderStyle.GroupClient;
			this.GroupZaehlprotokoll.Location = new System.Drawing.Point(249, 13);
			this.GroupZaehlprotokoll.Name = "GroupZaehlprotokoll";
			// 
			// GroupZaehlprotokoll.Panel
			// 
			this.GroupZaehlprotokoll.Panel.Controls.Add(this.DGVZaehlprotokoll);
			// The grid inside fills the panel at 267 x 373, which is 2 px smaller in each
			// direction than this group (269 x 375) because of the group border.
			this.GroupZaehlprotokoll.Size = new System.Drawing.Size(269, 375);
			this.GroupZaehlprotokoll.TabIndex = 10;
			// 
			// DGVZaehlprotokoll
			// 
			this.DGVZaehlprotokoll.AllowUserToAddRows = false;
			this.DGVZaehlprotokoll.AllowUserToDeleteRows = false;
			// Column order can be changed by the user, so code that reads cells should address
			// columns by name, not by index.
			this.DGVZaehlprotokoll.AllowUserToOrderColumns = true;
			this.DGVZaehlprotokoll.AllowUserToResizeRows = false;
			this.DGVZaehlprotokoll.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
			this.DGVZaehlprotokoll.Dock = System.Windows.Forms.DockStyle.Fill;
			this.DGVZaehlprotokoll.DrawInfoNoData = false;
			this.DGVZaehlprotokoll.Location = new System.Drawing.Point(0, 0);
			this.DGVZaehlprotokoll.Name = "DGVZaehlprotokoll";
			this.DGVZaehlprotokoll.NonSortableMode = false;
			this.DGVZaehlprotokoll.RowHeadersWidth = 20;
			this.DGVZaehlprotokoll.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.DisableResizing;
			this.DGVZaehlprotokoll.Size = new System.Drawing.Size(267, 373);
			this.DGVZaehlprotokoll.TabIndex = 5;
			// 
			// OkButtonPrintZaehlprotokollSplit
			// 
			this.OkButtonPrintZaehlprotokollSplit.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.OkButtonPrintZaehlprotokollSplit.ButtonStyle = IxvoTia.OfficeKit.Krypton.Toolkit.ButtonStyle.Ribbon;
			// Anchored bottom-right at the same spot as the print button on PageTagesabschluss.
			// The two never overlap because they sit on different pages.
			this.OkButtonPrintZaehlprotokollSplit.Location = new System.Drawing.Point(408, 398);
			this.OkButtonPrintZaehlprotokollSplit.Name = "OkButtonPrintZaehlprotokollSplit";
			this.OkButtonPrintZaehlprotokollSplit.Size = new System.Drawing.Size(110, 30);
			this.OkButtonPrintZaehlprotokollSplit.Splitter = false;
			this.OkButtonPrintZaehlprotokollSplit.TabIndex = 8;
			this.OkButtonPrintZaehlprotokollSplit.Values.Text = "Drucken";
			// 
			// fbKassendifferenz
			// 
			this.fbKassendifferenz.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.fbKassendifferenz.Chars_Allowed = "";
			this.fbKassendifferenz.Format = IxvoTia.Wo5.GUITools.FormatTyp.Currency;
			this.fbKassendifferenz.Location = new System.Drawing.Point(75, 406);
			this.fbKassendifferenz.MarkTextOnEnter = true;
			this.fbKassendifferenz.Name = "fbKassendifferenz";
			this.fbKassendifferenz.ProvidedInfo = "";
			this.fbKassendifferenz.ReadOnly = true;
			this.fbKassendifferenz.Size = new System.Drawing.Size(56, 20);
			this.fbKassendifferenz.TabIndex = 5;
			this.fbKassendifferenz.TabOnEnterKey = true;
			this.fbKassendifferenz.Text = "0,00 €";
			this.fbKassendifferenz.ValueText = 0D;
			this.fbKassendifferenz.Visible = false;
			// 
			// fbKassenbuchSoll
			// 
			this.fbKassenbuchSoll.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.fbKassenbuchSoll.Chars_Allowed = "";
			this.fbKassenbuchSoll.Format = IxvoTia.Wo5.GUITools.FormatTyp.Currency;
			this.fbKassenbuchSoll.Location = new System.Drawing.Point(13, 406);
			this.fbKassenbuchSoll.MarkTextOnEnter = true;
			this.fbKassenbuchSoll.Name = "fbKassenbuchSoll";
			this.fbKassenbuchSoll.PersistedGlobalSettings = this.PersistedGlobalSettings;
			this.fbKassenbuchSoll.ProvidedInfo = "";
			this.fbKassenbuchSoll.ReadOnly = true;
			this.fbKassenbuchSoll.Size = new System.Drawing.Size(56, 20);
			this.fbKassenbuchSoll.TabIndex = 5;
			this.fbKassenbuchSoll.TabOnEnterKey = true;
			this.fbKassenbuchSoll.Text = "0,00 €";
			this.fbKassenbuchSoll.ValueText = 0D;
			this.fbKassenbuchSoll.Visible = false;
			// 
			// PageTagesabschluss
			// 
			this.PageTagesabschluss.Controls.Add(this.RtfTagesabschlussUnten);
			this.PageTagesabschluss.Controls.Add(this.RtfTagesabschlussOben);
			this.PageTagesabschluss.Controls.Add(this.GroupAusgaben);
			this.PageTagesabschluss.Controls.Add(this.OkButtonPrintTagesberichtSplit);
			this.PageTagesabschluss.Controls.Add(this.fbBar2Kasse);
			this.PageTagesabschluss.Controls.Add(this.fbPrivat2Kasse);
			this.PageTagesabschluss.Controls.Add(this.fbKasse2Bar);
			this.PageTagesabschluss.Controls.Add(this.fbBank2Kasse);
			this.PageTagesabschluss.Controls.Add(this.fbKasse2Privat);
			this.PageTagesabschluss.Controls.Add(this.fbKasse2Bank);
			this.PageTagesabschluss.Controls.Add(this.fbSumBetrieblAusgaben);
			this.PageTagesabschluss.Controls.Add(this.fbBarEinnahmen);
			this.PageTagesabschluss.Controls.Add(this.fbTagesdifferenz);
			this.PageTagesabschluss.Controls.Add(this.fbKassenanfangsbestand);
			this.PageTagesabschluss.Controls.Add(this.fbKassenbestandKassenbuch);
			this.PageTagesabschluss.Controls.Add(this.fbKassenendbestand);
			this.PageTagesabschluss.MinimumSize = new System.Drawing.Size(50, 50);
			this.PageTagesabschluss.Name = "PageTagesabschluss";
			this.PageTagesabschluss.Padding = new System.Windows.Forms.Padding(10);
			this.PageTagesabschluss.Size = new System.Drawing.Size(533, 439);
			this.PageTagesabschluss.Text = "Tagesabschluss";
			this.PageTagesabschluss.ToolTipTitle = "Page ToolTip";
			this.PageTagesabschluss.UniqueName = "B2BDE29072D14DB3B2BDE29072D14DB3";
			// 
			// RtfTagesabschlussUnten
			// 
			this.RtfTagesabschlussUnten.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
			this.RtfTagesabschlussUnten.ForeColor = System.Drawing.Color.Black;
			this.RtfTagesabschlussUnten.InputControlStyle = IxvoTia.OfficeKit.Krypton.Toolkit.InputControlStyle.Standalone;
			this.RtfTagesabschlussUnten.Location = new System.Drawing.Point(10, 333);
			this.RtfTagesabschlussUnten.Name = "RtfTagesabschlussUnten";
			this.RtfTagesabschlussUnten.ReadOnly = true;
			this.RtfTagesabschlussUnten.ScrollBars = System.Windows.Forms.RichTextBoxScrollBars.Both;
			this.RtfTagesabschlussUnten.Size = new System.Drawing.Size(283, 90);
			this.RtfTagesabschlussUnten.StateCommon.Back.Color1 = System.Drawing.Color.FromArgb(((int)(((byte)(237)))), ((int)(((byte)(237)))), ((int)(((byte)(237)))));
			this.RtfTagesabschlussUnten.StateCommon.Border.Draw = IxvoTia.OfficeKit.Krypton.Toolkit.InheritBool.True;
			this.RtfTagesabschlussUnten.StateCommon.Border.DrawBorders = IxvoTia.OfficeKit.Krypton.Toolkit.PaletteDrawBorders.None;
			this.RtfTagesabschlussUnten.StateCommon.Content.Color1 = System.Drawing.Color.Black;
			this.RtfTagesabschlussUnten.StateCommon.Content.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
			this.RtfTagesabschlussUnten.TabIndex = 16;
			this.RtfTagesabschlussUnten.TabStop = false;
			this.RtfTagesabschlussUnten.Text = "";
			// 
			// RtfTagesabschlussOben
			// 
			this.RtfTagesabschlussOben.Dock = System.Windows.Forms.DockStyle.Top;
			this.RtfTagesabschlussOben.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
			this.RtfTagesabschlussOben.ForeColor = System.Drawing.Color.Black;
			this.RtfTagesabschlussOben.InputControlStyle = IxvoTia.OfficeKit.Krypton.Toolkit.InputControlStyle.Standalone;
			this.RtfTagesabschlussOben.Location = new System.Drawing.Point(10, 10);
			this.RtfTagesabschlussOben.Name = "RtfTagesabschlussOben";
			this.RtfTagesabschlussOben.ReadOnly = true;
			this.RtfTagesabschlussOben.ScrollBars = System.Windows.Forms.RichTextBoxScrollBars.Both;
			this.RtfTagesabschlussOben.Size = new System.Drawing.Size(513, 110);
			this.RtfTagesabschlussOben.StateCommon.Back.Color1 = System.Drawing.Color.FromArgb(((int)(((byte)(237)))), ((int)(((byte)(237)))), ((int)(((byte)(237)))));
			this.RtfTagesabschlussOben.StateCommon.Border.Draw = IxvoTia.OfficeKit.Krypton.Toolkit.InheritBool.True;
			this.RtfTagesabschlussOben.StateCommon.Border.DrawBorders = IxvoTia.OfficeKit.Krypton.Toolkit.PaletteDrawBorders.None;
			this.RtfTagesabschlussOben.StateCommon.Content.Color1 = System.Drawing.Color.Black;
			this.RtfTagesabschlussOben.StateCommon.Content.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
			this.RtfTagesabschlussOben.TabIndex = 15;
			this.RtfTagesabschlussOben.TabStop = false;
			this.RtfTagesabschlussOben.Text = "";
			// 
			// GroupAusgaben
			// 
			this.GroupAusgaben.GroupBackStyle = IxvoTia.OfficeKit.Krypton.Toolkit.PaletteBackStyle.PanelCustom1;
			this.GroupAusgaben.GroupBorderStyle = IxvoTia.OfficeKit.Krypton.Toolkit.PaletteBorderStyle.GroupClient;
			this.GroupAusgaben.Location = new System.Drawing.Point(10, 126);
			this.GroupAusgaben.Name = "GroupAusgaben";
			// 
			// GroupAusgaben.Panel
			// 
			this.GroupAusgaben.Panel.Controls.Add(this.DGVAusgabenBetrieblich);
			// As with the counting grid, DGVAusgabenBetrieblich fills this group at 511 x 201, 2
			// px short of the group size.
			this.GroupAusgaben.Size = new System.Drawing.Size(513, 203);
			this.GroupAusgaben.TabIndex = 12;
			// 
			// DGVAusgabenBetrieblich
			// 
			this.DGVAusgabenBetrieblich.AllowUserToAddRows = false;
			this.DGVAusgabenBetrieblich.AllowUserToDeleteRows = false;
			this.DGVAusgabenBetrieblich.AllowUserToOrderColumns = true;
			this.DGVAusgabenBetrieblich.AllowUserToResizeRows = false;
			this.DGVAusgabenBetrieblich.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
			this.DGVAusgabenBetrieblich.Dock = System.Windows.Forms.DockStyle.Fill;
			this.DGVAusgabenBetrieblich.DrawInfoNoData = false;
			this.DGVAusgabenBetrieblich.Location = new System.Drawing.Point(0, 0);
			this.DGVAusgabenBetrieblich.Name = "DGVAusgabenBetrieblich";
			this.DGVAusgabenBetrieblich.NonSortableMode = false;
			// This grid is read-only, while DGVZaehlprotokoll above does not set ReadOnly here.
			this.DGVAusgabenBetrieblich.ReadOnly = true;
			this.DGVAusgabenBetrieblich.RowHeadersWidth = 20;
			this.DGVAusgabenBetrieblich.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.DisableResizing;
			this.DGVAusgabenBetrieblich.Size = new System.Drawing.Size(511, 201);
			this.DGVAusgabenBetrieblich.TabIndex = 10;
			// 
			// OkButtonPrintTagesberichtSplit
			// 
			this.OkButtonPrintTagesberichtSplit.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.OkButtonPrintTagesberichtSplit.ButtonStyle = IxvoTia.OfficeKit.Krypton.Toolkit.ButtonStyle.Ribbon;
			this.OkButtonPrintTagesberichtSplit.Location = new System.Drawing.Point(408, 398);
			this.OkButtonPrintTagesberichtSplit.Name = "OkButtonPrintTagesberichtSplit";
			this.OkButtonPrintTagesberichtSplit.Size = new System.Drawing.Size(110, 30);
			this.OkButtonPrintTagesberichtSplit.Splitter = false;
			this.OkButtonPrintTagesberichtSplit.TabIndex = 11;
			this.OkButtonPrintTagesberichtSplit.Values.Text = "Drucken";
			// 
			// fbBar2Kasse
			// 
			this.fbBar2Kasse.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.fbBar2Kasse.Chars_Allowed = "";
			this.fbBar2Kasse.Format = IxvoTia.Wo5.GUITools.FormatTyp.Currency;
			this.fbBar2Kasse.Location = new System.Drawing.Point(137, 370);
			this.fbBar2Kasse.MarkTextOnEnter = true;
			this.fbBar2Kasse.Name = "fbBar2Kasse";
			this.fbBar2Kasse.PersistedGlobalSettings = this.PersistedGlobalSettings;
			this.fbBar2Kasse.ProvidedInfo = "";
			// These currency boxes are not read-only but are hidden, so they are never edited
			// through the UI.
			this.fbBar2Kasse.Size = new System.Drawing.Size(55, 20);
			this.fbBar2Kasse.TabIndex = 7;
			this.fbBar2Kasse.TabOnEnterKey = true;
			this.fbBar2Kasse.Text = "0,00 €";
			this.fbBar2Kasse.ValueText = 0D;
			this.fbBar2Kasse.Visible = false;
			// 
			// fbPrivat2Kasse
			// 
			this.fbPrivat2Kasse.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.fbPrivat2Kasse.Chars_Allowed = "";
			this.fbPrivat2Kasse.Format = IxvoTia.Wo5.GUITools.FormatTyp.Currency;
			this.fbPrivat2Kasse.Location = new System.Drawing.Point(137, 318);
			this.fbPrivat2Kasse.MarkTextOnEnter = true;
			this.fbPrivat2Kasse.Name = "fbPrivat2Kasse";
			this.fbPrivat2Kasse.PersistedGlobalSettings = this.PersistedGlobalSettings;
			this.fbPrivat2Kasse.ProvidedInfo = "";
			this.fbPrivat2Kasse.Size = new System.Drawing.Size(55, 20);
			this.fbPrivat2Kasse.TabIndex = 7;
			this.fbPrivat2Kasse.TabOnEnterKey = true;
			this.fbPrivat2Kasse.Text = "0,00 €";
			this.fbPrivat2Kasse.ValueText = 0D;
			this.fbPrivat2Kasse.Visible = false;
			// 
			// fbKasse2Bar
			// 
			this.fbKasse2Bar.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.fbKasse2Bar.Chars_Allowed = "";
			this.fbKasse2Bar.Format = IxvoTia.Wo5.GUITools.FormatTyp.Currency;
			this.fbKasse2Bar.Location = new System.Drawing.Point(137, 344);
			this.fbKasse2Bar.MarkTextOnEnter = true;
			this.fbKasse2Bar.Name = "fbKasse2Bar";
			this.fbKasse2Bar.PersistedGlobalSettings = this.PersistedGlobalSettings;
			this.fbKasse2Bar.ProvidedInfo = "";
			this.fbKasse2Bar.Size = new System.Drawing.Size(55, 20);
			this.fbKasse2Bar.TabIndex = 7;
			this.fbKasse2Bar.TabOnEnterKey = true;
			this.fbKasse2Bar.Text = "0,00 €";
			this.fbKasse2Bar.ValueText = 0D;
			this.fbKasse2Bar.Visible = false;
			// 
			// fbBank2Kasse
			// 
			this.fbBank2Kasse.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.fbBank2Kasse.Chars_Allowed = "";
			this.fbBank2Kasse.Format = IxvoTia.Wo5.GUITools.FormatTyp.Currency;
			this.fbBank2Kasse.Location = new System.Drawing.Point(137, 266);
			this.fbBank2Kasse.MarkTextOnEnter = true;
			this.fbBank2Kasse.Name = "fbBank2Kasse";
			this.fbBank2Kasse.PersistedGlobalSettings = this.PersistedGlobalSettings;
			this.fbBank2Kasse.ProvidedInfo = "";
			this.fbBank2Kasse.Size = new System.Drawing.Size(55, 20);
			this.fbBank2Kasse.TabIndex = 7;
			this.fbBank2Kasse.TabOnEnterKey = true;
			this.fbBank2Kasse.Text = "0,00 €";
			this.fbBank2Kasse.ValueText = 0D;
			this.fbBank2Kasse.Visible = false;
			// 
			// fbKasse2Privat
			// 
			this.fbKasse2Privat.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.fbKasse2Privat.Chars_Allowed = "";
			this.fbKasse2Privat.Format = IxvoTia.Wo5.GUITools.FormatTyp.Currency;
			this.fbKasse2Privat.Location = new System.Drawing.Point(137, 292);
			this.fbKasse2Privat.MarkTextOnEnter = true;
			this.fbKasse2Privat.Name = "fbKasse2Privat";
			this.fbKasse2Privat.PersistedGlobalSettings = this.PersistedGlobalSettings;
			this.fbKasse2Privat.ProvidedInfo = "";
			this.fbKasse2Privat.Size = new System.Drawing.Size(55, 20);
			this.fbKasse2Privat.TabIndex = 7;
			this.fbKasse2Privat.TabOnEnterKey = true;
			this.fbKasse2Privat.Text = "0,00 €";
			this.fbKasse2Privat.ValueText = 0D;
			this.fbKasse2Privat.Visible = false;
			// 
			// fbKasse2Bank
			// 
			this.fbKasse2Bank.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.fbKasse2Bank.Chars_Allowed = "";
			this.fbKasse2Bank.Format = IxvoTia.Wo5.GUITools.FormatTyp.Currency;
			this.fbKasse2Bank.Location = new System.Drawing.Point(137, 240);
			this.fbKasse2Bank.MarkTextOnEnter = true;
			this.fbKasse2Bank.Name = "fbKasse2Bank";
			this.fbKasse2Bank.PersistedGlobalSettings = this.PersistedGlobalSettings;
			this.fbKasse2Bank.ProvidedInfo = "";
			this.fbKasse2Bank.Size = new System.Drawing.Size(55, 20);
			this.fbKasse2Bank.TabIndex = 7;
			this.fbKasse2Bank.TabOnEnterKey = true;
			this.fbKasse2Bank.Text = "0,00 €";
			this.fbKasse2Bank.ValueText = 0D;
			this.fbKasse2Bank.Visible = false;
			// 
			// fbSumBetrieblAusgaben
			// 
			this.fbSumBetrieblAusgaben.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.fbSumBetrieblAusgaben.Chars_Allowed = "";
			this.fbSumBetrieblAusgaben.Format = IxvoTia.Wo5.GUITools.FormatTyp.Currency;
			this.fbSumBetrieblAusgaben.Location = new System.Drawing.Point(137, 214);
			this.fbSumBetrieblAusgaben.MarkTextOnEnter = true;
			this.fbSumBetrieblAusgaben.Name = "fbSumBetrieblAusgaben";
			this.fbSumBetrieblAusgaben.PersistedGlobalSettings = this.PersistedGlobalSettings;
			this.fbSumBetrieblAusgaben.ProvidedInfo = "";
			this.fbSumBetrieblAusgaben.Size = new System.Drawing.Size(55, 20);
			this.fbSumBetrieblAusgaben.TabIndex = 7;
			this.fbSumBetrieblAusgaben.TabOnEnterKey = true;
			this.fbSumBetrieblAusgaben.Text = "0,00 €";
			this.fbSumBetrieblAusgaben.ValueText = 0D;
			this.fbSumBetrieblAusgaben.Visible = false;
			// 
			// fbBarEinnahmen
			// 
			this.fbBarEinnahmen.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.fbBarEinnahmen.Chars_Allowed = "";
			this.fbBarEinnahmen.Format = IxvoTia.Wo5.GUITools.FormatTyp.Currency;
			this.fbBarEinnahmen.Location = new System.Drawing.Point(137, 401);
			this.fbBarEinnahmen.MarkTextOnEnter = true;
			this.fbBarEinnahmen.Name = "fbBarEinnahmen";
			this.fbBarEinnahmen.PersistedGlobalSettings = this.PersistedGlobalSettings;
			this.fbBarEinnahmen.ProvidedInfo = "";
			this.fbBarEinnahmen.Size = new System.Drawing.Size(55, 20);
			this.fbBarEinnahmen.TabIndex = 7;
			this.fbBarEinnahmen.TabOnEnterKey = true;
			this.fbBarEinnahmen.Text = "0,00 €";
			this.fbBarEinnahmen.ValueText = 0D;
			this.fbBarEinnahmen.Visible = false;
			// 
			// fbTagesdifferenz
			// 
			this.fbTagesdifferenz.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.fbTagesdifferenz.Chars_Allowed = "";
			this.fbTagesdifferenz.Format = IxvoTia.Wo5.GUITools.FormatTyp.Currency;
			this.fbTagesdifferenz.Location = new System.Drawing.Point(137, 78);
			this.fbTagesdifferenz.MarkTextOnEnter = true;
			this.fbTagesdifferenz.Name = "fbTagesdifferenz";
			this.fbTagesdifferenz.PersistedGlobalSettings = this.PersistedGlobalSettings;
			this.fbTagesdifferenz.ProvidedInfo = "";
			this.fbTagesdifferenz.Size = new System.Drawing.Size(55, 20);
			this.fbTagesdifferenz.TabIndex = 7;
			this.fbTagesdifferenz.TabOnEnterKey = true;
			this.fbTagesdifferenz.Text = "0,00 €";
			this.fbTagesdifferenz.ValueText = 0D;
			this.fbTagesdifferenz.Visible = false;
			// 
			// fbKassenanfangsbestand
			// 
			this.fbKassenanfangsbestand.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.fbKassenanfangsbestand.Chars_Allowed = "";
			this.fbKassenanfangsbestand.Format = IxvoTia.Wo5.GUITools.FormatTyp.Currency;
			this.fbKassenanfangsbestand.Location = new System.Drawing.Point(137, 52);
			this.fbKassenanfangsbestand.MarkTextOnEnter = true;
			this.fbKassenanfangsbestand.Name = "fbKassenanfangsbestand";
			this.fbKassenanfangsbestand.PersistedGlobalSettings = this.PersistedGlobalSettings;
			this.fbKassenanfangsbestand.ProvidedInfo = "";
			this.fbKassenanfangsbestand.Size = new System.Drawing.Size(55, 20);
			this.fbKassenanfangsbestand.TabIndex = 7;
			this.fbKassenanfangsbestand.TabOnEnterKey = true;
			this.fbKassenanfangsbestand.Text = "0,00 €";
			this.fbKassenanfangsbestand.ValueText = 0D;
			this.fbKassenanfangsbestand.Visible = false;
			// 
			// fbKassenbestandKassenbuch
			// 
			this.fbKassenbestandKassenbuch.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.fbKassenbestandKassenbuch.Chars_Allowed = "";
			this.fbKassenbestandKassenbuch.Format = IxvoTia.Wo5.GUITools.FormatTyp.Currency;
			this.fbKassenbestandKassenbuch.Location = new System.Drawing.Point(198, 26);
			this.fbKassenbestandKassenbuch.MarkTextOnEnter = true;
			this.fbKassenbestandKassenbuch.Name = "fbKassenbestandKassenbuch";
			this.fbKassenbestandKassenbuch.PersistedGlobalSettings = this.PersistedGlobalSettings;
			this.fbKassenbestandKassenbuch.ProvidedInfo = "";
			this.fbKassenbestandKassenbuch.Size = new System.Drawing.Size(55, 20);
			this.fbKassenbestandKassenbuch.TabIndex = 7;
			this.fbKassenbestandKassenbuch.TabOnEnterKey = true;
			this.fbKassenbestandKassenbuch.Text = "0,00 €";
			this.fbKassenbestandKassenbuch.ValueText = 0D;
			this.fbKassenbestandKassenbuch.Visible = false;
			// 
			// fbKassenendbestand
			// 
			this.fbKassenendbestand.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.fbKassenendbestand.Chars_Allowed = "";
			this.fbKassenendbestand.Format = IxvoTia.Wo5.GUITools.FormatTyp.Currency;
			this.fbKassenendbestand.Location = new System.Drawing.Point(137, 26);
			this.fbKassenendbestand.MarkTextOnEnter = true;
			this.fbKassenendbestand.Name = "fbKassenendbestand";
			this.fbKassenendbestand.PersistedGlobalSettings = this.PersistedGlobalSettings;
			this.fbKassenendbestand.ProvidedInfo = "";
			this.fbKassenendbestand.Size = new System.Drawing.Size(55, 20);
			this.fbKassenendbestand.TabIndex = 7;
			this.fbKassenendbestand.TabOnEnterKey = true;
			this.fbKassenendbestand.Text = "0,00 €";
			this.fbKassenendbestand.ValueText = 0D;
			this.fbKassenendbestand.Visible = false;
			// 
			// cmdPrint
			// 
			this.cmdPrint.ActiveForAutomaticMenuGeneration = true;
			this.cmdPrint.ExtraText = "";
			this.cmdPrint.ImageLarge = null;
			this.cmdPrint.ImageSmall = null;
			this.cmdPrint.ShortcutKeyDisplayString = "";
			this.cmdPrint.ShortcutKeys = System.Windows.Forms.Keys.None;
			this.cmdPrint.Text = "Drucken";
			this.cmdPrint.TextLine1 = "";
			this.cmdPrint.TextLine2 = "";
			this.cmdPrint.Execute += new System.EventHandler(this.cmdPrint_Execute);
			// 
			// txtAbschlussNummer
			// 
			this.txtAbschlussNummer.Chars_Allowed = "";
			this.txtAbschlussNummer.Location = new System.Drawing.Point(86, 17);
			this.txtAbschlussNummer.MarkTextOnEnter = true;
			this.txtAbschlussNummer.Name = "txtAbschlussNummer";
			this.txtAbschlussNummer.ProvidedInfo = "";
			this.txtAbschlussNummer.ReadOnly = true;
			this.txtAbschlussNummer.Size = new System.Drawing.Size(100, 20);
			this.txtAbschlussNummer.TabIndex = 9;
			this.txtAbschlussNummer.TabOnEnterKey = true;
			// 
			// dtVom
			// 
			this.dtVom.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.dtVom.Chars_Allowed = "";
			this.dtVom.Date = ((System.DateTime?)(null));
			this.dtVom.Location = new System.Drawing.Point(531, 17);
			this.dtVom.MarkTextOnEnter = true;
			this.dtVom.Name = "dtVom";
			this.dtVom.ProvidedInfo = "";
			this.dtVom.ReadOnly = true;
			this.dtVom.Size = new System.Drawing.Size(100, 20);
			this.dtVom.TabIndex = 10;
			this.dtVom.TabOnEnterKey = true;
			// 
			// dtGesperrt
			// 
			this.dtGesperrt.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.dtGesperrt.Chars_Allowed = "";
			this.dtGesperrt.Date = ((System.DateTime?)(null));
			this.dtGesperrt.Location = new System.Drawing.Point(749, 17);
			this.dtGesperrt.MarkTextOnEnter = true;
			this.dtGesperrt.Name = "dtGesperrt";
			this.dtGesperrt.ProvidedInfo = "";
			this.dtGesperrt.ReadOnly = true;
			this.dtGesperrt.Size = new System.Drawing.Size(100, 20);
			this.dtGesperrt.TabIndex = 11;
			this.dtGesperrt.TabOnEnterKey = true;
			// 
			// lblGesperrt
			// 
			this.lblGesperrt.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.lblGesperrt.AutoSize = false;
			this.lblGesperrt.Location = new System.Drawing.Point(653, 17);
			this.lblGesperrt.Name = "lblGesperrt";
			this.lblGesperrt.Size = new System.Drawing.Size(90, 20);
			this.lblGesperrt.StateCommon.ShortText.TextH = IxvoTia.OfficeKit.Krypton.Toolkit.PaletteRelativeAlign.Far;
			this.lblGesperrt.TabIndex = 12;
			this.lblGesperrt.TabStop = false;
			this.lblGesperrt.Values.Text = "gesperrt am:";
			// 
			// lblVom
			// 
			this.lblVom.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.lblVom.AutoSize = false;
			this.lblVom.Location = new System.Drawing.Point(479, 17);
			this.lblVom.Name = "lblVom";
			this.lblVom.Size = new System.Drawing.Size(46, 20);
			this.lblVom.StateCommon.ShortText.TextH = IxvoTia.OfficeKit.Krypton.Toolkit.PaletteRelativeAlign.Far;
			this.lblVom.TabIndex = 12;
			this.lblVom.TabStop = false;
			this.lblVom.Values.Text = "vom:";
			// 
			// lblAbschlussNummer
			// 
			this.lblAbschlussNummer.AutoSize = false;
			this.lblAbschlussNummer.Location = new System.Drawing.Point(10, 17);
			this.lblAbschlussNummer.Name = "lblAbschlussNummer";
			this.lblAbschlussNummer.Size = new System.Drawing.Size(70, 20);
			// GdiCharSet 0 is the ANSI character set. The bold 9.75 pt font sets the report label
			// apart from the 8.25 pt text used elsewhere.
			this.lblAbschlussNummer.StateCommon.ShortText.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.lblAbschlussNummer.StateCommon.ShortText.TextH = IxvoTia.OfficeKit.Krypton.Toolkit.PaletteRelativeAlign.Near;
			this.lblAbschlussNummer.TabIndex = 12;
			this.lblAbschlussNummer.TabStop = false;
			this.lblAbschlussNummer.Values.Text = "Bericht:";
			// 
			// GroupHeader
			// 
			this.GroupHeader.GroupBackStyle = IxvoTia.OfficeKit.Krypton.Toolkit.PaletteBackStyle.PanelCustom1;
			this.GroupHeader.GroupBorderStyle = IxvoTia.OfficeKit.Krypton.Toolkit.PaletteBorderStyle.GroupClient;
			this.GroupHeader.Location = new System.Drawing.Point(22, 15);
			this.GroupHeader.Name = "GroupHeader";
			// 
			// GroupHeader.Panel
			// 
			this.GroupHeader.Panel.Controls.Add(this.BtnLockPrevious);
			this.GroupHeader.Panel.Controls.Add(this.RtfInfo);
			this.GroupHeader.Panel.Controls.Add(this.dtGesperrt);
			this.GroupHeader.Panel.Controls.Add(this.txtAbschlussNummer);
			this.GroupHeader.Panel.Controls.Add(this.lblGesperrt);
			this.GroupHeader.Panel.Controls.Add(this.lblAbschlussNummer);
			this.GroupHeader.Panel.Controls.Add(this.lblVom);
			this.GroupHeader.Panel.Controls.Add(this.dtVom);
			// RtfInfo docks bottom inside this padding. The 101 px group leaves the header fields
			// at y 17 above the 51 px info box.
			this.GroupHeader.Panel.Padding = new System.Windows.Forms.Padding(15, 0, 15, 5);
			this.GroupHeader.Size = new System.Drawing.Size(869, 101);
			this.GroupHeader.StateCommon.Back.Color1 = System.Drawing.Color.WhiteSmoke;
			this.GroupHeader.TabIndex = 15;
			// 
			// BtnLockPrevious
			// 
			this.BtnLockPrevious.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.BtnLockPrevious.ButtonStyle = IxvoTia.OfficeKit.Krypton.Toolkit.ButtonStyle.Ribbon;
			this.BtnLockPrevious.Location = new System.Drawing.Point(681, 59);
			this.BtnLockPrevious.Name = "BtnLockPrevious";
			this.BtnLockPrevious.Size = new System.Drawing.Size(168, 30);
			this.BtnLockPrevious.TabIndex = 14;
			this.BtnLockPrevious.TabStop = false;
			this.BtnLockPrevious.Values.Text = "jetzt sperren...";
			// 
			// RtfInfo
			// 
			this.RtfInfo.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.RtfInfo.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
			this.RtfInfo.ForeColor = System.Drawing.Color.Black;
			this.RtfInfo.InputControlStyle = IxvoTia.OfficeKit.Krypton.Toolkit.InputControlStyle.Standalone;
			this.RtfInfo.Location = new System.Drawing.Point(15, 43);
			this.RtfInfo.Name = "RtfInfo";
			this.RtfInfo.ReadOnly = true;
			this.RtfInfo.ScrollBars = System.Windows.Forms.RichTextBoxScrollBars.Vertical;
			this.RtfInfo.Size = new System.Drawing.Size(837, 51);
			this.RtfInfo.StateCommon.Back.Color1 = System.Drawing.Color.WhiteSmoke;
			this.RtfInfo.StateCommon.Border.Draw = IxvoTia.OfficeKit.Krypton.Toolkit.InheritBool.True;
			this.RtfInfo.StateCommon.Border.DrawBorders = IxvoTia.OfficeKit.Krypton.Toolkit.PaletteDrawBorders.None;
			this.RtfInfo.StateCommon.Content.Color1 = System.Drawing.Color.Black;
			this.RtfInfo.StateCommon.Content.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
			this.RtfInfo.TabIndex = 13;
			this.RtfInfo.TabStop = false;
			this.RtfInfo.Text = "";
			// 
			// SplitContainerContent
			// 
			this.SplitContainerContent.Cursor = System.Windows.Forms.Cursors.Default;
			this.SplitContainerContent.Dock = System.Windows.Forms.DockStyle.Fill;
			// The splitter is fixed. 522 total height minus a distance of 480 and a width of 1
			// leaves 41 px for Panel2, which is exactly the height of BtnForewardOK.
			this.SplitContainerContent.IsSplitterFixed = true;
			this.SplitContainerContent.Location = new System.Drawing.Point(0, 0);
			this.SplitContainerContent.Name = "SplitContainerContent";
			this.SplitContainerContent.Orientation = System.Windows.Forms.Orientation.Horizontal;
			// 
			// SplitContainerContent.Panel1
			// 
			this.SplitContainerContent.Panel1.Controls.Add(this.OKNavigatorInfos);
			this.SplitContainerContent.Panel1.Controls.Add(this.OKNavigatorContent);
			this.SplitContainerContent.Panel1.Padding = new System.Windows.Forms.Padding(10, 5, 10, 10);
			// 
			// SplitContainerContent.Panel2
			// 
			this.SplitContainerContent.Panel2.Controls.Add(this.BtnForewardOK);
			this.SplitContainerContent.Size = new System.Drawing.Size(867, 522);
			this.SplitContainerContent.SplitterDistance = 480;
			this.SplitContainerContent.SplitterWidth = 1;
			this.SplitContainerContent.TabIndex = 16;
			// 
			// OKNavigatorInfos
			// 
			this.OKNavigatorInfos.Bar.TabBorderStyle = IxvoTia.OfficeKit.Krypton.Toolkit.TabBorderStyle.RoundedOutsizeMinimum;
			this.OKNavigatorInfos.Bar.TabStyle = IxvoTia.OfficeKit.Krypton.Toolkit.TabStyle.ButtonSpec;
			this.OKNavigatorInfos.Button.ButtonDisplayLogic = IxvoTia.OfficeKit.Krypton.Navigator.ButtonDisplayLogic.None;
			this.OKNavigatorInfos.Button.CloseButtonAction = IxvoTia.OfficeKit.Krypton.Navigator.CloseButtonAction.None;
			this.OKNavigatorInfos.Button.CloseButtonDisplay = IxvoTia.OfficeKit.Krypton.Navigator.ButtonDisplay.Hide;
			this.OKNavigatorInfos.Dock = System.Windows.Forms.DockStyle.Left;
			this.OKNavigatorInfos.Group.GroupBackStyle = IxvoTia.OfficeKit.Krypton.Toolkit.PaletteBackStyle.GroupClient;
			this.OKNavigatorInfos.Group.GroupBorderStyle = IxvoTia.OfficeKit.Krypton.Toolkit.PaletteBorderStyle.GroupClient;
			this.OKNavigatorInfos.Location = new System.Drawing.Point(10, 5);
			this.OKNavigatorInfos.Name = "OKNavigatorInfos";
			this.OKNavigatorInfos.PageBackStyle = IxvoTia.OfficeKit.Krypton.Toolkit.PaletteBackStyle.FormBold;
			this.OKNavigatorInfos.Pages.AddRange(new IxvoTia.OfficeKit.Krypton.Navigator.KryptonPage[] {
            this.PageKassenbuchInfos});
			this.OKNavigatorInfos.Size = new System.Drawing.Size(296, 465);
			this.OKNavigatorInfos.StateCommon.HeaderGroup.Border.DrawBorders = ((IxvoTia.OfficeKit.Krypton.Toolkit.PaletteDrawBorders)((((IxvoTia.OfficeKit.Krypton.Toolkit.PaletteDrawBorders.Top | IxvoTia.OfficeKit.Krypton.Toolkit.PaletteDrawBorders.Bottom) 
            | IxvoTia.OfficeKit.Krypton.Toolkit.PaletteDrawBorders.Right) 
            | IxvoTia.OfficeKit.Krypton.Toolkit.PaletteDrawBorders.Left)));
			this.OKNavigatorInfos.StateCommon.HeaderGroup.Border.Width = 1;
			this.OKNavigatorInfos.TabIndex = 2;
			this.OKNavigatorInfos.Text = "OKNavigatorInfos";
			// 
			// PageKassenbuchInfos
			// 
			this.PageKassenbuchInfos.Controls.Add(this.RtfKassenbuchInformationen);
			this.PageKassenbuchInfos.MinimumSize = new System.Drawing.Size(50, 50);
			this.PageKassenbuchInfos.Name = "PageKassenbuchInfos";
			this.PageKassenbuchInfos.Padding = new System.Windows.Forms.Padding(5, 10, 5, 5);
			this.PageKassenbuchInfos.Size = new System.Drawing.Size(294, 439);
			this.PageKassenbuchInfos.Text = "Kassenbuch - Tagesinfos";
			this.PageKassenbuchInfos.ToolTipTitle = "Page ToolTip";
			this.PageKassenbuchInfos.UniqueName = "5E3EEDA799FE43D75E3EEDA799FE43D7";
			// 
			// RtfKassenbuchInformationen
			// 
			this.RtfKassenbuchInformationen.AcceptsTab = true;
			this.RtfKassenbuchInformationen.Dock = System.Windows.Forms.DockStyle.Fill;
			this.RtfKassenbuchInformationen.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
			this.RtfKassenbuchInformationen.ForeColor = System.Drawing.Color.Black;
			this.RtfKassenbuchInformationen.InputControlStyle = IxvoTia.OfficeKit.Krypton.Toolkit.InputControlStyle.Standalone;
			this.RtfKassenbuchInformationen.Location = new System.Drawing.Point(5, 10);
			this.RtfKassenbuchInformationen.Name = "RtfKassenbuchInformationen";
			this.RtfKassenbuchInformationen.ReadOnly = true;
			this.RtfKassenbuchInformationen.ScrollBars = System.Windows.Forms.RichTextBoxScrollBars.Both;
			this.RtfKassenbuchInformationen.Size = new System.Drawing.Size(284, 424);
			this.RtfKassenbuchInformationen.StateCommon.Back.Color1 = System.Drawing.Color.FromArgb(((int)(((byte)(237)))), ((int)(((byte)(237)))), ((int)(((byte)(237)))));
			this.RtfKassenbuchInformationen.StateCommon.Border.Draw = IxvoTia.OfficeKit.Krypton.Toolkit.InheritBool.True;
			this.RtfKassenbuchInformationen.StateCommon.Border.DrawBorders = IxvoTia.OfficeKit.Krypton.Toolkit.PaletteDrawBorders.None;
			this.RtfKassenbuchInformationen.StateCommon.Content.Color1 = System.Drawing.Color.Black;
			this.RtfKassenbuchInformationen.StateCommon.Content.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
			this.RtfKassenbuchInformationen.TabIndex = 4;
			this.RtfKassenbuchInformationen.TabStop = false;
			this.RtfKassenbuchInformationen.Text = "";
			// 
			// BtnForewardOK
			// 
			this.BtnForewardOK.ButtonStyle = IxvoTia.OfficeKit.Krypton.Toolkit.ButtonStyle.Form;
			this.BtnForewardOK.Dock = System.Windows.Forms.DockStyle.Right;
			this.BtnForewardOK.Location = new System.Drawing.Point(752, 0);
			this.BtnForewardOK.Name = "BtnForewardOK";
			this.BtnForewardOK.Size = new System.Drawing.Size(115, 41);
			this.BtnForewardOK.TabIndex = 3;
			this.BtnForewardOK.Values.Text = "Weiter >";
			// 
			// GroupContent
			// 
			this.GroupContent.GroupBorderStyle = IxvoTia.OfficeKit.Krypton.Toolkit.PaletteBorderStyle.GroupClient;
			this.GroupContent.Location = new System.Drawing.Point(22, 114);
			this.GroupContent.Name = "GroupContent";
			// 
			// GroupContent.Panel
			// 
			this.GroupContent.Panel.Controls.Add(this.SplitContainerContent);
			this.GroupContent.Size = new System.Drawing.Size(869, 524);
			this.GroupContent.TabIndex = 17;
			// 
			// Zaehlprotokoll
			// 
			this.AcceptButton = this.btClose;
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
			this.BackColor = System.Drawing.SystemColors.ControlLight;
			this.ClientSize = new System.Drawing.Size(1008, 656);
			// With no control box, btClose is the only close path offered in the UI.
			this.ControlBox = false;
			// Add order sets the z-order: btClose, added last, is on top of the two groups.
			this.Controls.Add(this.GroupContent);
			this.Controls.Add(this.GroupHeader);
			this.Controls.Add(this.btClose);
			// The window is sizable in style, but MinimumSize equals MaximumSize (1024 x 690), so
			// its size is fixed. Client 1008 x 656 leaves 16 px width and 34 px height for the
			// tool-window frame.
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
			this.MaximizeBox = false;
			this.MaximumSize = new System.Drawing.Size(1024, 690);
			this.MinimizeBox = false;
			this.MinimumSize = new System.Drawing.Size(1024, 690);
			this.Name = "Zaehlprotokoll";
			// CenterParent applies only when the window is shown with an owner.
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Zählprotokoll / Tagesabschluss";
			((System.ComponentModel.ISupportInitialize)(this.OKNavigatorContent)).EndInit();
			this.OKNavigatorContent.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.PageKassenbuchInformationen)).EndInit();
			this.PageKassenbuchInformationen.ResumeLayout(false);
			// PerformLayout is called only for containers whose children use absolute positions or
			// anchors, so those children are placed once the layout resumes.
			this.PageKassenbuchInformationen.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.PageZaehlprotokoll)).EndInit();
			this.PageZaehlprotokoll.ResumeLayout(false);
			this.PageZaehlprotokoll.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.GroupZaehlprotokoll.Panel)).EndInit();
			this.GroupZaehlprotokoll.Panel.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.GroupZaehlprotokoll)).EndInit();
			this.GroupZaehlprotokoll.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.DGVZaehlprotokoll)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.PageTagesabschluss)).EndInit();
			this.PageTagesabschluss.ResumeLayout(false);
			this.PageTagesabschluss.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.GroupAusgaben.Panel)).EndInit();
			this.GroupAusgaben.Panel.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.GroupAusgaben)).EndInit();
			this.GroupAusgaben.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.DGVAusgabenBetrieblich)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.GroupHeader.Panel)).EndInit();
			this.GroupHeader.Panel.ResumeLayout(false);
			this.GroupHeader.Panel.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.GroupHeader)).EndInit();
			this.GroupHeader.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.SplitContainerContent.Panel1)).EndInit();
			this.SplitContainerContent.Panel1.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.SplitContainerContent.Panel2)).EndInit();
			this.SplitContainerContent.Panel2.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.SplitContainerContent)).EndInit();
			this.SplitContainerContent.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.OKNavigatorInfos)).EndInit();
			this.OKNavigatorInfos.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.PageKassenbuchInfos)).EndInit();
			this.PageKassenbuchInfos.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.GroupContent.Panel)).EndInit();
			this.GroupContent.Panel.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.GroupContent)).EndInit();
			this.GroupContent.ResumeLayout(false);
			this.ResumeLayout(false);
		}
	}
}
