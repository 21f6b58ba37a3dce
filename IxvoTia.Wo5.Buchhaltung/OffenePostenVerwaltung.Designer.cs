using System.Windows.Forms;
using IxvoTia.OfficeKit.Krypton.Navigator;
using IxvoTia.OfficeKit.Krypton.Toolkit;
using IxvoTia.OfficeKit.Plugin;
using IxvoTia.Wo5.Constants;
using IxvoTia.Wo5.GUITools;
using IxvoTia.OfficeKit.Business;
using static IxvoTia.OfficeKit.UserAccessRights;


namespace IxvoTia.Wo5.Buchhaltung
{
    public sealed partial class OffenePostenVerwaltung
    {
        private void InitializeComponent()
        {
            IxvoTia.Wo5.GUITools.OKGridBase.SortByColumnInfoProviderSetup sortByColumnInfoProviderSetup1 = new IxvoTia.Wo5.GUITools.OKGridBase.SortByColumnInfoProviderSetup();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            this.DGVMainOffenePosten = new IxvoTia.Wo5.GUITools.OKGrid();
            this.GebuchtColumn = new IxvoTia.OfficeKit.Krypton.Toolkit.KryptonDataGridViewCheckBoxColumn();
            this.GebuchtDatumColumn = new IxvoTia.Wo5.GUITools.OKDateColumn();
            this.OkNavigatorDetail = new IxvoTia.Wo5.GUITools.OKNavigator();
            this.PageDetailOffenePosten = new IxvoTia.Wo5.GUITools.OKPage();
            this.LPDetailDetailinformationen = new System.Windows.Forms.TableLayoutPanel();
            this.TxtDetailDetailBemKunde = new IxvoTia.Wo5.GUITools.OKTextbox();
            this.HDetailDetailBemKunde = new IxvoTia.Wo5.GUITools.OKHeader();
            this.HDetailDetailBemAuftrag = new IxvoTia.Wo5.GUITools.OKHeader();
            this.TxtDetailDetailBemAuftrag = new IxvoTia.Wo5.GUITools.OKTextbox();
            this.Bewertung = new IxvoTia.Wo5.GUITools.OKCombobox();
            this.GPDetailMahnungsverlauf = new IxvoTia.Wo5.GUITools.OKGroup();
            this.OkDetailButtonBar = new IxvoTia.Wo5.GUITools.OKGroup();
            this.BtnPrintDetail = new IxvoTia.Wo5.GUITools.OKButton();
            this.CmdPrintDetail = new IxvoTia.Wo5.GUITools.OKCommand();
            this.BtnNewDetail = new IxvoTia.Wo5.GUITools.OKButton();
            this.CmdNewDetail = new IxvoTia.Wo5.GUITools.OKCommand();
            this.BtnDetailsInfo = new System.Windows.Forms.Label();
            this.BtnDeleteDetail = new IxvoTia.Wo5.GUITools.OKButton();
            this.CmdDeleteDetail = new IxvoTia.Wo5.GUITools.OKCommand();
            this.DGVDetailMahnungsverlauf = new IxvoTia.Wo5.GUITools.OKGrid();
            this.CmdPdfDetail = new IxvoTia.Wo5.GUITools.OKCommand();
            this.RtfDetailKorrespondenz = new IxvoTia.Wo5.GUITools.OKRichTextBox();
            this.HDetailKorrespondenz = new IxvoTia.Wo5.GUITools.OKHeader();
            this.PanelFuss = new IxvoTia.Wo5.GUITools.OKPanel();
            this.LblSumGesamtbetraege = new System.Windows.Forms.Label();
            this.SumGesamtbetraege = new IxvoTia.Wo5.GUITools.OKTextboxLight();
            this.LblDatumKontoauszug = new System.Windows.Forms.Label();
            this.DatumBuchung = new IxvoTia.Wo5.GUITools.OKDateBox();
            this.LblSumZahlungsbetraege = new System.Windows.Forms.Label();
            this.SumZahlungsbetraege = new IxvoTia.Wo5.GUITools.OKTextboxLight();
            this.OkButtonMahnenSplit = new IxvoTia.Wo5.GUITools.OKSplitButton();
            this.cmdMahnenSplit = new IxvoTia.Wo5.GUITools.OKCommand();
            this.ContextMenuDetail = new IxvoTia.Wo5.GUITools.OKContextMenu();
            ((System.ComponentModel.ISupportInitialize)(this.OkSplitContainerMasterDetail)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.OkSplitContainerMasterDetail.Panel1)).BeginInit();
            this.OkSplitContainerMasterDetail.Panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.OkSplitContainerMasterDetail.Panel2)).BeginInit();
            this.OkSplitContainerMasterDetail.Panel2.SuspendLayout();
            this.OkSplitContainerMasterDetail.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.OkNavigatorContent)).BeginInit();
            this.OkNavigatorContent.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.OkHeaderGroupMain)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.OkHeaderGroupMain.Panel)).BeginInit();
            this.OkHeaderGroupMain.Panel.SuspendLayout();
            this.OkHeaderGroupMain.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.OkPanelButtonBar)).BeginInit();
            this.OkPanelButtonBar.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.DGVMainOffenePosten)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.OkNavigatorDetail)).BeginInit();
            this.OkNavigatorDetail.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.PageDetailOffenePosten)).BeginInit();
            this.PageDetailOffenePosten.SuspendLayout();
            this.LPDetailDetailinformationen.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.GPDetailMahnungsverlauf)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.GPDetailMahnungsverlauf.Panel)).BeginInit();
            this.GPDetailMahnungsverlauf.Panel.SuspendLayout();
            this.GPDetailMahnungsverlauf.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.OkDetailButtonBar)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.OkDetailButtonBar.Panel)).BeginInit();
            this.OkDetailButtonBar.Panel.SuspendLayout();
            this.OkDetailButtonBar.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.DGVDetailMahnungsverlauf)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.PanelFuss)).BeginInit();
            this.PanelFuss.SuspendLayout();
            this.SuspendLayout();
            // 
            // OkSplitContainerMasterDetail
            // 
            this.OkSplitContainerMasterDetail.Location = new System.Drawing.Point(0, 56);
            // 
            // OkSplitContainerMasterDetail.Panel1
            // 
            this.OkSplitContainerMasterDetail.Panel1.Controls.Add(this.PanelFuss);
            this.OkSplitContainerMasterDetail.Panel1.Controls.Add(this.DGVMainOffenePosten);
            // 
            // OkSplitContainerMasterDetail.Panel2
            // 
            this.OkSplitContainerMasterDetail.Panel2.Controls.Add(this.OkNavigatorDetail);
            this.OkSplitContainerMasterDetail.Size = new System.Drawing.Size(895, 587);
            this.OkSplitContainerMasterDetail.SplitterDistance = 277;
            // 
            // OkNavigatorContent
            // 
            this.OkNavigatorContent.Bar.BarFirstItemInset = 5;
            this.OkNavigatorContent.Bar.ItemMinimumSize = new System.Drawing.Size(20, 22);
            this.OkNavigatorContent.Bar.TabBorderStyle = IxvoTia.OfficeKit.Krypton.Toolkit.TabBorderStyle.RoundedEqualMedium;
            this.OkNavigatorContent.Bar.TabStyle = IxvoTia.OfficeKit.Krypton.Toolkit.TabStyle.Dock;
            this.OkNavigatorContent.Button.ButtonDisplayLogic = IxvoTia.OfficeKit.Krypton.Navigator.ButtonDisplayLogic.None;
            this.OkNavigatorContent.Button.CloseButtonAction = IxvoTia.OfficeKit.Krypton.Navigator.CloseButtonAction.None;
            this.OkNavigatorContent.Button.CloseButtonDisplay = IxvoTia.OfficeKit.Krypton.Navigator.ButtonDisplay.Hide;
            this.OkNavigatorContent.Size = new System.Drawing.Size(901, 33);
            this.OkNavigatorContent.StateCommon.Panel.Color1 = System.Drawing.Color.LightGray;
            this.OkNavigatorContent.StateCommon.Panel.Color2 = System.Drawing.Color.LightGray;
            this.OkNavigatorContent.StateNormal.Panel.Color1 = System.Drawing.Color.LightGray;
            this.OkNavigatorContent.StateNormal.Panel.Color2 = System.Drawing.Color.Silver;
            this.OkNavigatorContent.StateNormal.Panel.ColorStyle = IxvoTia.OfficeKit.Krypton.Toolkit.PaletteColorStyle.Linear;
            // 
            // OkSearchBarMaster
            // 
            this.OkSearchBarMaster.CombinationColumns = new string[]{
        "Nachname,PLZ",
        "PLZ,Nachname",
        "Firma,Nachname",
        "Nachname,Firma",
        "Vorname,Nachname,PLZ",
        "PLZ,Nachname,Vorname"};
            this.OkSearchBarMaster.Location = new System.Drawing.Point(0, 0);
            // 
            // OkPreselectBarMaster
            // 
            this.OkPreselectBarMaster.Location = new System.Drawing.Point(546, 0);
            this.OkPreselectBarMaster.PreselectChanged += new System.EventHandler(this.OkPreselectBarMaster_ApplyPreselect);
            this.OkPreselectBarMaster.ApplyPreselect += new IxvoTia.Wo5.GUITools.OKCombobox.EditButtonClickHandler(this.OkPreselectBarMaster_ApplyPreselect);
            // 
            // BorderSearchPreselectBottom
            // 
            this.BorderSearchPreselectBottom.Location = new System.Drawing.Point(0, 55);
            this.BorderSearchPreselectBottom.StateCommon.Color1 = System.Drawing.Color.Silver;
            this.BorderSearchPreselectBottom.StateCommon.ColorStyle = IxvoTia.OfficeKit.Krypton.Toolkit.PaletteColorStyle.Solid;
            // 
            // OkHeaderGroupMain
            // 
            this.OkHeaderGroupMain.StateCommon.Back.Color1 = System.Drawing.Color.FromArgb(((int)(((byte)(237)))), ((int)(((byte)(237)))), ((int)(((byte)(237)))));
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
            this.OkBorderEdgeButtonBar.StateCommon.Color1 = System.Drawing.Color.Silver;
            // 
            // OkPanelButtonBar
            // 
            this.OkPanelButtonBar.Controls.Add(this.OkButtonMahnenSplit);
            this.OkPanelButtonBar.Controls.SetChildIndex(this.OkButtonExport, 0);
            this.OkPanelButtonBar.Controls.SetChildIndex(this.OkButtonSendSplit, 0);
            this.OkPanelButtonBar.Controls.SetChildIndex(this.OkButtonMahnenSplit, 0);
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
            // DGVMainOffenePosten
            // 
            this.DGVMainOffenePosten.AllowUserToAddRows = false;
            this.DGVMainOffenePosten.AllowUserToOrderColumns = true;
            this.DGVMainOffenePosten.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.DGVMainOffenePosten.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.GebuchtColumn,
            this.GebuchtDatumColumn});
            this.DGVMainOffenePosten.DrawInfoNoData = false;
            this.DGVMainOffenePosten.Location = new System.Drawing.Point(35, 23);
            this.DGVMainOffenePosten.Name = "DGVMainOffenePosten";
            this.DGVMainOffenePosten.NonSortableMode = false;
            this.DGVMainOffenePosten.RowHeadersWidth = 20;
            this.DGVMainOffenePosten.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            this.DGVMainOffenePosten.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.DGVMainOffenePosten.Size = new System.Drawing.Size(216, 72);
            sortByColumnInfoProviderSetup1.Provider = this.OkButtonSortSplit;
            this.DGVMainOffenePosten.SortInfoProviders.Add(sortByColumnInfoProviderSetup1);
            this.DGVMainOffenePosten.TabIndex = 6;
            this.DGVMainOffenePosten.VirtualMode = true;
            this.DGVMainOffenePosten.CellValueNeeded += new System.Windows.Forms.DataGridViewCellValueEventHandler(this.DGVMainOffenePosten_CellValueNeeded);
            this.DGVMainOffenePosten.CellValuePushed += new System.Windows.Forms.DataGridViewCellValueEventHandler(this.DGVMainOffenePosten_CellValuePushed);
            // 
            // GebuchtColumn
            // 
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle1.NullValue = false;
            this.GebuchtColumn.DefaultCellStyle = dataGridViewCellStyle1;
            this.GebuchtColumn.FalseValue = null;
            this.GebuchtColumn.HeaderText = "Gebucht";
            this.GebuchtColumn.IndeterminateValue = null;
            this.GebuchtColumn.Name = "GebuchtColumn";
            this.GebuchtColumn.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.GebuchtColumn.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            this.GebuchtColumn.TrueValue = null;
            this.GebuchtColumn.Width = 50;
            // 
            // GebuchtDatumColumn
            // 
            this.GebuchtDatumColumn.HeaderText = "Datum Buchung";
            this.GebuchtDatumColumn.Name = "GebuchtDatumColumn";
            this.GebuchtDatumColumn.ReferenceDate = new System.DateTime(((long)(0)));
            // 
            // OkNavigatorDetail
            // 
            this.OkNavigatorDetail.Bar.TabBorderStyle = IxvoTia.OfficeKit.Krypton.Toolkit.TabBorderStyle.RoundedEqualMedium;
            this.OkNavigatorDetail.Bar.TabStyle = IxvoTia.OfficeKit.Krypton.Toolkit.TabStyle.DockAutoHidden;
            this.OkNavigatorDetail.Button.ButtonDisplayLogic = IxvoTia.OfficeKit.Krypton.Navigator.ButtonDisplayLogic.None;
            this.OkNavigatorDetail.Button.CloseButtonAction = IxvoTia.OfficeKit.Krypton.Navigator.CloseButtonAction.None;
            this.OkNavigatorDetail.Button.CloseButtonDisplay = IxvoTia.OfficeKit.Krypton.Navigator.ButtonDisplay.Hide;
            this.OkNavigatorDetail.Dock = System.Windows.Forms.DockStyle.Fill;
            this.OkNavigatorDetail.Group.GroupBackStyle = IxvoTia.OfficeKit.Krypton.Toolkit.PaletteBackStyle.RibbonGroupDialogBack;
            this.OkNavigatorDetail.Group.GroupBorderStyle = IxvoTia.OfficeKit.Krypton.Toolkit.PaletteBorderStyle.ControlGroupBox;
            this.OkNavigatorDetail.Location = new System.Drawing.Point(10, 0);
            this.OkNavigatorDetail.Name = "OkNavigatorDetail";
            this.OkNavigatorDetail.PageBackStyle = IxvoTia.OfficeKit.Krypton.Toolkit.PaletteBackStyle.RibbonGroupDialogBack;
            this.OkNavigatorDetail.Pages.AddRange(new IxvoTia.OfficeKit.Krypton.Navigator.KryptonPage[] {
            this.PageDetailOffenePosten});
            this.OkNavigatorDetail.Size = new System.Drawing.Size(875, 293);
            this.OkNavigatorDetail.TabIndex = 3;
            this.OkNavigatorDetail.Text = "okNavigator1";
            // 
            // PageDetailOffenePosten
            // 
            this.PageDetailOffenePosten.Controls.Add(this.LPDetailDetailinformationen);
            this.PageDetailOffenePosten.MinimumSize = new System.Drawing.Size(50, 50);
            this.PageDetailOffenePosten.Name = PageDetailOffenePosten_Name;
            this.PageDetailOffenePosten.Padding = new System.Windows.Forms.Padding(0, 15, 0, 0);
            this.PageDetailOffenePosten.Size = new System.Drawing.Size(873, 267);
            this.PageDetailOffenePosten.Text = "Detailinformationen";
            this.PageDetailOffenePosten.TextDescription = "";
            this.PageDetailOffenePosten.TextTitle = "";
            this.PageDetailOffenePosten.ToolTipTitle = "Page ToolTip";
            this.PageDetailOffenePosten.UniqueName = "42EEE3C54292461542EEE3C542924615";
            this.PageDetailOffenePosten.Visible = false;
            // 
            // LPDetailDetailinformationen
            // 
            this.LPDetailDetailinformationen.BackColor = System.Drawing.Color.WhiteSmoke;
            this.LPDetailDetailinformationen.ColumnCount = 2;
            this.LPDetailDetailinformationen.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 60F));
            this.LPDetailDetailinformationen.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 40F));
            this.LPDetailDetailinformationen.Controls.Add(this.TxtDetailDetailBemKunde, 1, 3);
            this.LPDetailDetailinformationen.Controls.Add(this.HDetailDetailBemKunde, 1, 2);
            this.LPDetailDetailinformationen.Controls.Add(this.HDetailDetailBemAuftrag, 1, 0);
            this.LPDetailDetailinformationen.Controls.Add(this.TxtDetailDetailBemAuftrag, 1, 1);
            this.LPDetailDetailinformationen.Controls.Add(this.Bewertung, 1, 4);
            this.LPDetailDetailinformationen.Controls.Add(this.GPDetailMahnungsverlauf, 0, 0);
            this.LPDetailDetailinformationen.Dock = System.Windows.Forms.DockStyle.Fill;
            this.LPDetailDetailinformationen.Location = new System.Drawing.Point(0, 15);
            this.LPDetailDetailinformationen.Name = "LPDetailDetailinformationen";
            this.LPDetailDetailinformationen.RowCount = 5;
            this.LPDetailDetailinformationen.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.LPDetailDetailinformationen.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.LPDetailDetailinformationen.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.LPDetailDetailinformationen.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.LPDetailDetailinformationen.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.LPDetailDetailinformationen.Size = new System.Drawing.Size(873, 252);
            this.LPDetailDetailinformationen.TabIndex = 1;
            // 
            // TxtDetailDetailBemKunde
            // 
            this.TxtDetailDetailBemKunde.AcceptsTab = true;
            this.TxtDetailDetailBemKunde.Chars_Allowed = "";
            this.TxtDetailDetailBemKunde.Dock = System.Windows.Forms.DockStyle.Fill;
            this.TxtDetailDetailBemKunde.Location = new System.Drawing.Point(538, 142);
            this.TxtDetailDetailBemKunde.Margin = new System.Windows.Forms.Padding(15, 0, 15, 5);
            this.TxtDetailDetailBemKunde.MarkTextOnEnter = true;
            this.TxtDetailDetailBemKunde.Multiline = true;
            this.TxtDetailDetailBemKunde.Name = "TxtDetailDetailBemKunde";
            this.TxtDetailDetailBemKunde.ProvidedInfo = "";
            this.TxtDetailDetailBemKunde.Size = new System.Drawing.Size(320, 75);
            this.TxtDetailDetailBemKunde.TabIndex = 11;
            this.TxtDetailDetailBemKunde.TabOnEnterKey = true;
            // 
            // HDetailDetailBemKunde
            // 
            this.HDetailDetailBemKunde.Dock = System.Windows.Forms.DockStyle.Fill;
            this.HDetailDetailBemKunde.HeaderStyle = IxvoTia.OfficeKit.Krypton.Toolkit.HeaderStyle.Form;
            this.HDetailDetailBemKunde.Location = new System.Drawing.Point(538, 111);
            this.HDetailDetailBemKunde.Margin = new System.Windows.Forms.Padding(15, 0, 15, 0);
            this.HDetailDetailBemKunde.Name = "HDetailDetailBemKunde";
            this.HDetailDetailBemKunde.Size = new System.Drawing.Size(320, 31);
            this.HDetailDetailBemKunde.TabIndex = 10;
            this.HDetailDetailBemKunde.Values.Description = "";
            this.HDetailDetailBemKunde.Values.Heading = "Kunde (Bemerkung, Bewertung)";
            this.HDetailDetailBemKunde.Values.Image = null;
            // 
            // HDetailDetailBemAuftrag
            // 
            this.HDetailDetailBemAuftrag.Dock = System.Windows.Forms.DockStyle.Fill;
            this.HDetailDetailBemAuftrag.HeaderStyle = IxvoTia.OfficeKit.Krypton.Toolkit.HeaderStyle.Form;
            this.HDetailDetailBemAuftrag.Location = new System.Drawing.Point(538, 0);
            this.HDetailDetailBemAuftrag.Margin = new System.Windows.Forms.Padding(15, 0, 15, 0);
            this.HDetailDetailBemAuftrag.Name = "HDetailDetailBemAuftrag";
            this.HDetailDetailBemAuftrag.Size = new System.Drawing.Size(320, 31);
            this.HDetailDetailBemAuftrag.TabIndex = 9;
            this.HDetailDetailBemAuftrag.Values.Description = "";
            this.HDetailDetailBemAuftrag.Values.Heading = "Auftrag (Bemerkung)";
            this.HDetailDetailBemAuftrag.Values.Image = null;
            // 
            // TxtDetailDetailBemAuftrag
            // 
            this.TxtDetailDetailBemAuftrag.AcceptsTab = true;
            this.TxtDetailDetailBemAuftrag.Chars_Allowed = "";
            this.TxtDetailDetailBemAuftrag.Dock = System.Windows.Forms.DockStyle.Fill;
            this.TxtDetailDetailBemAuftrag.Location = new System.Drawing.Point(538, 31);
            this.TxtDetailDetailBemAuftrag.Margin = new System.Windows.Forms.Padding(15, 0, 15, 15);
            this.TxtDetailDetailBemAuftrag.MarkTextOnEnter = true;
            this.TxtDetailDetailBemAuftrag.Multiline = true;
            this.TxtDetailDetailBemAuftrag.Name = "TxtDetailDetailBemAuftrag";
            this.TxtDetailDetailBemAuftrag.ProvidedInfo = "";
            this.TxtDetailDetailBemAuftrag.Size = new System.Drawing.Size(320, 65);
            this.TxtDetailDetailBemAuftrag.TabIndex = 8;
            this.TxtDetailDetailBemAuftrag.TabOnEnterKey = true;
            // 
            // Bewertung
            // 
            this.Bewertung.AlwaysActive = false;
            this.Bewertung.Dock = System.Windows.Forms.DockStyle.Left;
            this.Bewertung.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.Bewertung.DropDownWidth = 145;
            this.Bewertung.FormattingEnabled = false;
            this.Bewertung.Location = new System.Drawing.Point(538, 222);
            this.Bewertung.Margin = new System.Windows.Forms.Padding(15, 0, 15, 15);
            this.Bewertung.MarkTextOnEnter = true;
            this.Bewertung.Name = "Bewertung";
            this.Bewertung.ProvidedInfo = "";
            this.Bewertung.ShowEditButton = false;
            this.Bewertung.Size = new System.Drawing.Size(146, 21);
            this.Bewertung.TabIndex = 12;
            this.Bewertung.TabOnEnterKey = true;
            // 
            // GPDetailMahnungsverlauf
            // 
            this.GPDetailMahnungsverlauf.Dock = System.Windows.Forms.DockStyle.Fill;
            this.GPDetailMahnungsverlauf.GroupBackStyle = IxvoTia.OfficeKit.Krypton.Toolkit.PaletteBackStyle.ButtonSpecGroupPopup;
            this.GPDetailMahnungsverlauf.GroupBorderStyle = IxvoTia.OfficeKit.Krypton.Toolkit.PaletteBorderStyle.ButtonSpecGroupPopup;
            this.GPDetailMahnungsverlauf.Location = new System.Drawing.Point(0, 0);
            this.GPDetailMahnungsverlauf.Margin = new System.Windows.Forms.Padding(0, 0, 0, 11);
            this.GPDetailMahnungsverlauf.Name = "GPDetailMahnungsverlauf";
            this.GPDetailMahnungsverlauf.Panel.Controls.Add(this.OkDetailButtonBar);
            this.GPDetailMahnungsverlauf.Panel.Controls.Add(this.DGVDetailMahnungsverlauf);
            this.LPDetailDetailinformationen.SetRowSpan(this.GPDetailMahnungsverlauf, 5);
            this.GPDetailMahnungsverlauf.Size = new System.Drawing.Size(523, 241);
            this.GPDetailMahnungsverlauf.StateNormal.Border.DrawBorders = IxvoTia.OfficeKit.Krypton.Toolkit.PaletteDrawBorders.TopBottomRight;
            this.GPDetailMahnungsverlauf.TabIndex = 13;
            // 
            // OkDetailButtonBar
            // 
            this.OkDetailButtonBar.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.OkDetailButtonBar.GroupBorderStyle = IxvoTia.OfficeKit.Krypton.Toolkit.PaletteBorderStyle.ControlGroupBox;
            this.OkDetailButtonBar.Location = new System.Drawing.Point(0, 206);
            this.OkDetailButtonBar.Name = "OkDetailButtonBar";
            this.OkDetailButtonBar.Panel.Controls.Add(this.BtnPrintDetail);
            this.OkDetailButtonBar.Panel.Controls.Add(this.BtnNewDetail);
            this.OkDetailButtonBar.Panel.Controls.Add(this.BtnDetailsInfo);
            this.OkDetailButtonBar.Panel.Controls.Add(this.BtnDeleteDetail);
            this.OkDetailButtonBar.Size = new System.Drawing.Size(522, 33);
            this.OkDetailButtonBar.StateNormal.Back.Color1 = System.Drawing.Color.FromArgb(((int)(((byte)(237)))), ((int)(((byte)(237)))), ((int)(((byte)(237)))));
            this.OkDetailButtonBar.StateNormal.Border.DrawBorders = IxvoTia.OfficeKit.Krypton.Toolkit.PaletteDrawBorders.Top;
            this.OkDetailButtonBar.TabIndex = 7;
            // 
            // BtnPrintDetail
            // 
            this.BtnPrintDetail.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.BtnPrintDetail.ButtonStyle = IxvoTia.OfficeKit.Krypton.Toolkit.ButtonStyle.Form;
            this.BtnPrintDetail.Enabled = false;
            this.BtnPrintDetail.KryptonCommand = this.CmdPrintDetail;
            this.BtnPrintDetail.Location = new System.Drawing.Point(433, 4);
            this.BtnPrintDetail.Name = "BtnPrintDetail";
            this.BtnPrintDetail.Size = new System.Drawing.Size(24, 24);
            this.BtnPrintDetail.TabIndex = 5;
            this.BtnPrintDetail.TabStop = false;
            this.BtnPrintDetail.Values.Text = "okButton1";
            // 
            // CmdPrintDetail
            // 
            this.CmdPrintDetail.ActiveForAutomaticMenuGeneration = true;
            this.CmdPrintDetail.ExtraText = "";
            this.CmdPrintDetail.ImageLarge = null;
            this.CmdPrintDetail.ImageSmall = global::IxvoTia.Wo5.Buchhaltung.Properties.Resources.Print_16;
            this.CmdPrintDetail.ShortcutKeyDisplayString = "";
            this.CmdPrintDetail.ShortcutKeys = System.Windows.Forms.Keys.None;
            this.CmdPrintDetail.Text = "okCommand1";
            this.CmdPrintDetail.TextLine1 = "";
            this.CmdPrintDetail.TextLine2 = "";
            // 
            // BtnNewDetail
            // 
            this.BtnNewDetail.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.BtnNewDetail.ButtonStyle = IxvoTia.OfficeKit.Krypton.Toolkit.ButtonStyle.Form;
            this.BtnNewDetail.Enabled = false;
            this.BtnNewDetail.KryptonCommand = this.CmdNewDetail;
            this.BtnNewDetail.Location = new System.Drawing.Point(464, 4);
            this.BtnNewDetail.Name = "BtnNewDetail";
            this.BtnNewDetail.Size = new System.Drawing.Size(24, 24);
            this.BtnNewDetail.TabIndex = 5;
            this.BtnNewDetail.TabStop = false;
            this.BtnNewDetail.Values.Text = "okButton1";
            // 
            // CmdNewDetail
            // 
            this.CmdNewDetail.ActiveForAutomaticMenuGeneration = true;
            this.CmdNewDetail.ExtraText = "";
            this.CmdNewDetail.ImageLarge = null;
            this.CmdNewDetail.ImageSmall = global::IxvoTia.Wo5.Buchhaltung.Properties.Resources.Add_16;
            this.CmdNewDetail.ShortcutKeyDisplayString = "";
            this.CmdNewDetail.ShortcutKeys = System.Windows.Forms.Keys.None;
            this.CmdNewDetail.Text = "";
            this.CmdNewDetail.TextLine1 = "";
            this.CmdNewDetail.TextLine2 = "";
            // 
            // BtnDetailsInfo
            // 
            this.BtnDetailsInfo.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.BtnDetailsInfo.AutoSize = true;
            this.BtnDetailsInfo.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(237)))), ((int)(((byte)(237)))), ((int)(((byte)(237)))));
            this.BtnDetailsInfo.Location = new System.Drawing.Point(322, 11);
            this.BtnDetailsInfo.Name = "BtnDetailsInfo";
            this.BtnDetailsInfo.Size = new System.Drawing.Size(99, 13);
            this.BtnDetailsInfo.TabIndex = 4;
            this.BtnDetailsInfo.Text = "Mahnungsvorgang:";
            this.BtnDetailsInfo.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // BtnDeleteDetail
            // 
            this.BtnDeleteDetail.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.BtnDeleteDetail.ButtonStyle = IxvoTia.OfficeKit.Krypton.Toolkit.ButtonStyle.Form;
            this.BtnDeleteDetail.KryptonCommand = this.CmdDeleteDetail;
            this.BtnDeleteDetail.Location = new System.Drawing.Point(494, 4);
            this.BtnDeleteDetail.Name = "BtnDeleteDetail";
            this.BtnDeleteDetail.Size = new System.Drawing.Size(24, 24);
            this.BtnDeleteDetail.TabIndex = 2;
            this.BtnDeleteDetail.TabStop = false;
            this.BtnDeleteDetail.Values.Text = "okButton1";
            // 
            // CmdDeleteDetail
            // 
            this.CmdDeleteDetail.ActiveForAutomaticMenuGeneration = true;
            this.CmdDeleteDetail.ExtraText = "";
            this.CmdDeleteDetail.ImageLarge = null;
            this.CmdDeleteDetail.ImageSmall = global::IxvoTia.Wo5.Buchhaltung.Properties.Resources.Delete_16;
            this.CmdDeleteDetail.ShortcutKeyDisplayString = "";
            this.CmdDeleteDetail.ShortcutKeys = System.Windows.Forms.Keys.None;
            this.CmdDeleteDetail.Text = "";
            this.CmdDeleteDetail.TextLine1 = "";
            this.CmdDeleteDetail.TextLine2 = "";
            // 
            // DGVDetailMahnungsverlauf
            // 
            this.DGVDetailMahnungsverlauf.AllowUserToAddRows = false;
            this.DGVDetailMahnungsverlauf.AllowUserToOrderColumns = true;
            this.DGVDetailMahnungsverlauf.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.DGVDetailMahnungsverlauf.Dock = System.Windows.Forms.DockStyle.Top;
            this.DGVDetailMahnungsverlauf.DrawInfoNoData = false;
            this.DGVDetailMahnungsverlauf.Location = new System.Drawing.Point(0, 0);
            this.DGVDetailMahnungsverlauf.Margin = new System.Windows.Forms.Padding(0);
            this.DGVDetailMahnungsverlauf.Name = "DGVDetailMahnungsverlauf";
            this.DGVDetailMahnungsverlauf.NonSortableMode = false;
            this.DGVDetailMahnungsverlauf.RowHeadersWidth = 20;
            this.DGVDetailMahnungsverlauf.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            this.DGVDetailMahnungsverlauf.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.DGVDetailMahnungsverlauf.Size = new System.Drawing.Size(522, 151);
            this.DGVDetailMahnungsverlauf.TabIndex = 6;
            // 
            // CmdPdfDetail
            // 
            this.CmdPdfDetail.ActiveForAutomaticMenuGeneration = true;
            this.CmdPdfDetail.ExtraText = "";
            this.CmdPdfDetail.ImageLarge = null;
            this.CmdPdfDetail.ImageSmall = global::IxvoTia.Wo5.Buchhaltung.Properties.Resources.Pdf_16;
            this.CmdPdfDetail.ShortcutKeyDisplayString = "";
            this.CmdPdfDetail.ShortcutKeys = System.Windows.Forms.Keys.None;
            this.CmdPdfDetail.Text = "okCommand1";
            this.CmdPdfDetail.TextLine1 = "";
            this.CmdPdfDetail.TextLine2 = "";
            // 
            // RtfDetailKorrespondenz
            // 
            this.RtfDetailKorrespondenz.AcceptsTab = true;
            this.RtfDetailKorrespondenz.Dock = System.Windows.Forms.DockStyle.Fill;
            this.RtfDetailKorrespondenz.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.RtfDetailKorrespondenz.ForeColor = System.Drawing.Color.Black;
            this.RtfDetailKorrespondenz.InputControlStyle = IxvoTia.OfficeKit.Krypton.Toolkit.InputControlStyle.Custom1;
            this.RtfDetailKorrespondenz.Location = new System.Drawing.Point(15, 20);
            this.RtfDetailKorrespondenz.Margin = new System.Windows.Forms.Padding(15, 0, 15, 15);
            this.RtfDetailKorrespondenz.Name = "RtfDetailKorrespondenz";
            this.RtfDetailKorrespondenz.ReadOnly = true;
            this.RtfDetailKorrespondenz.ScrollBars = System.Windows.Forms.RichTextBoxScrollBars.Both;
            this.RtfDetailKorrespondenz.Size = new System.Drawing.Size(170, 65);
            this.RtfDetailKorrespondenz.StateCommon.Content.Color1 = System.Drawing.Color.Black;
            this.RtfDetailKorrespondenz.StateCommon.Content.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.RtfDetailKorrespondenz.TabIndex = 11;
            this.RtfDetailKorrespondenz.Text = "";
            // 
            // HDetailKorrespondenz
            // 
            this.HDetailKorrespondenz.Dock = System.Windows.Forms.DockStyle.Fill;
            this.HDetailKorrespondenz.HeaderStyle = IxvoTia.OfficeKit.Krypton.Toolkit.HeaderStyle.Form;
            this.HDetailKorrespondenz.Location = new System.Drawing.Point(15, 0);
            this.HDetailKorrespondenz.Margin = new System.Windows.Forms.Padding(15, 0, 15, 0);
            this.HDetailKorrespondenz.Name = "HDetailKorrespondenz";
            this.HDetailKorrespondenz.Size = new System.Drawing.Size(855, 26);
            this.HDetailKorrespondenz.TabIndex = 10;
            this.HDetailKorrespondenz.Values.Description = "";
            this.HDetailKorrespondenz.Values.Heading = "Text";
            this.HDetailKorrespondenz.Values.Image = null;
            // 
            // PanelFuss
            // 
            this.PanelFuss.Controls.Add(this.LblSumGesamtbetraege);
            this.PanelFuss.Controls.Add(this.SumGesamtbetraege);
            this.PanelFuss.Controls.Add(this.LblDatumKontoauszug);
            this.PanelFuss.Controls.Add(this.DatumBuchung);
            this.PanelFuss.Controls.Add(this.LblSumZahlungsbetraege);
            this.PanelFuss.Controls.Add(this.SumZahlungsbetraege);
            this.PanelFuss.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.PanelFuss.Location = new System.Drawing.Point(0, 236);
            this.PanelFuss.Name = "PanelFuss";
            this.PanelFuss.Size = new System.Drawing.Size(895, 41);
            this.PanelFuss.StateNormal.Color1 = System.Drawing.Color.Gainsboro;
            this.PanelFuss.StateNormal.Color2 = System.Drawing.Color.Silver;
            this.PanelFuss.StateNormal.ColorStyle = IxvoTia.OfficeKit.Krypton.Toolkit.PaletteColorStyle.Switch90;
            this.PanelFuss.TabIndex = 7;
            // 
            // LblSumGesamtbetraege
            // 
            this.LblSumGesamtbetraege.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.LblSumGesamtbetraege.BackColor = System.Drawing.Color.Transparent;
            this.LblSumGesamtbetraege.Size = new System.Drawing.Size(156, 19);
            this.LblSumGesamtbetraege.Location = new System.Drawing.Point(253, 12);
            this.LblSumGesamtbetraege.Name = "LblSumGesamtbetraege";
            this.LblSumGesamtbetraege.TabIndex = 137;
            this.LblSumGesamtbetraege.Text = "Summe Gesamtbeträge:";
            this.LblSumGesamtbetraege.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // SumGesamtbetraege
            // 
            this.SumGesamtbetraege.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.SumGesamtbetraege.TabOnEnterKey = true;
            this.SumGesamtbetraege.Chars_Allowed = "";
            this.SumGesamtbetraege.Location = new System.Drawing.Point(415, 11);
            this.SumGesamtbetraege.MarkTextOnEnter = true;
            this.SumGesamtbetraege.Name = "SumGesamtbetraege";
            this.SumGesamtbetraege.ProvidedInfo = "";
            this.SumGesamtbetraege.Size = new System.Drawing.Size(156, 20);
            this.SumGesamtbetraege.TabIndex = 136;
            this.SumGesamtbetraege.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // LblDatumKontoauszug
            // 
            this.LblDatumKontoauszug.BackColor = System.Drawing.Color.Transparent;
            this.LblDatumKontoauszug.Size = new System.Drawing.Size(117, 19);
            this.LblDatumKontoauszug.Location = new System.Drawing.Point(12, 11);
            this.LblDatumKontoauszug.Name = "LblDatumKontoauszug";
            this.LblDatumKontoauszug.TabIndex = 135;
            this.LblDatumKontoauszug.Text = "Datum Kontoauszug:";
            this.LblDatumKontoauszug.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // DatumBuchung
            // 
            this.DatumBuchung.Chars_Allowed = "";
            this.DatumBuchung.Date = null;
            this.DatumBuchung.Location = new System.Drawing.Point(135, 11);
            this.DatumBuchung.MarkTextOnEnter = true;
            this.DatumBuchung.Name = "DatumBuchung";
            this.DatumBuchung.ProvidedInfo = "";
            this.DatumBuchung.Size = new System.Drawing.Size(100, 20);
            this.DatumBuchung.TabIndex = 134;
            this.DatumBuchung.TabOnEnterKey = true;
            // 
            // LblSumZahlungsbetraege
            // 
            this.LblSumZahlungsbetraege.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.LblSumZahlungsbetraege.BackColor = System.Drawing.Color.Transparent;
            this.LblSumZahlungsbetraege.Size = new System.Drawing.Size(156, 19);
            this.LblSumZahlungsbetraege.Location = new System.Drawing.Point(567, 12);
            this.LblSumZahlungsbetraege.Name = "LblSumZahlungsbetraege";
            this.LblSumZahlungsbetraege.TabIndex = 133;
            this.LblSumZahlungsbetraege.Text = "Summe Zahlungsbeträge:";
            this.LblSumZahlungsbetraege.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // SumZahlungsbetraege
            // 
            this.SumZahlungsbetraege.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.SumZahlungsbetraege.TabOnEnterKey = true;
            this.SumZahlungsbetraege.Chars_Allowed = "";
            this.SumZahlungsbetraege.Location = new System.Drawing.Point(729, 11);
            this.SumZahlungsbetraege.MarkTextOnEnter = true;
            this.SumZahlungsbetraege.Name = "SumZahlungsbetraege";
            this.SumZahlungsbetraege.ProvidedInfo = "";
            this.SumZahlungsbetraege.Size = new System.Drawing.Size(156, 20);
            this.SumZahlungsbetraege.TabIndex = 132;
            this.SumZahlungsbetraege.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // OkButtonMahnenSplit
            // 
            this.OkButtonMahnenSplit.KryptonCommand = this.cmdMahnenSplit;
            this.OkButtonMahnenSplit.Location = new System.Drawing.Point(13, 384);
            this.OkButtonMahnenSplit.Name = "OkButtonMahnenSplit";
            this.OkButtonMahnenSplit.Size = new System.Drawing.Size(85, 25);
            this.OkButtonMahnenSplit.TabIndex = 48;
            this.OkButtonMahnenSplit.Values.Text = "okSplitButton1";
            // 
            // cmdMahnenSplit
            // 
            this.cmdMahnenSplit.ActiveForAutomaticMenuGeneration = true;
            this.cmdMahnenSplit.ExtraText = "";
            this.cmdMahnenSplit.ImageLarge = null;
            this.cmdMahnenSplit.ImageSmall = null;
            this.cmdMahnenSplit.ShortcutKeyDisplayString = "";
            this.cmdMahnenSplit.ShortcutKeys = System.Windows.Forms.Keys.None;
            this.cmdMahnenSplit.Text = DataSetKey_Mahnen;
            this.cmdMahnenSplit.TextLine1 = "";
            this.cmdMahnenSplit.TextLine2 = "";
            this.cmdMahnenSplit.Visible = false;
            // 
            // ContextMenuDetail
            // 
            this.ContextMenuDetail.Tag = null;
            // 
            // OffenePostenVerwaltung
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.ClientSize = new System.Drawing.Size(1008, 730);
            this.Location = new System.Drawing.Point(0, 0);
            this.Name = "OffenePostenVerwaltung";
            this.ShowOkNavigatorContent = false;
            this.Text = "WinOffice pro 5.3  -  Mandant: ";
            ((System.ComponentModel.ISupportInitialize)(this.OkSplitContainerMasterDetail.Panel1)).EndInit();
            this.OkSplitContainerMasterDetail.Panel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.OkSplitContainerMasterDetail.Panel2)).EndInit();
            this.OkSplitContainerMasterDetail.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.OkSplitContainerMasterDetail)).EndInit();
            this.OkSplitContainerMasterDetail.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.OkNavigatorContent)).EndInit();
            this.OkNavigatorContent.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.OkHeaderGroupMain.Panel)).EndInit();
            this.OkHeaderGroupMain.Panel.ResumeLayout(false);
            this.OkHeaderGroupMain.Panel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.OkHeaderGroupMain)).EndInit();
            this.OkHeaderGroupMain.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.OkPanelButtonBar)).EndInit();
            this.OkPanelButtonBar.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.DGVMainOffenePosten)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.OkNavigatorDetail)).EndInit();
            this.OkNavigatorDetail.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.PageDetailOffenePosten)).EndInit();
            this.PageDetailOffenePosten.ResumeLayout(false);
            this.LPDetailDetailinformationen.ResumeLayout(false);
            this.LPDetailDetailinformationen.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.GPDetailMahnungsverlauf.Panel)).EndInit();
            this.GPDetailMahnungsverlauf.Panel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.GPDetailMahnungsverlauf)).EndInit();
            this.GPDetailMahnungsverlauf.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.OkDetailButtonBar.Panel)).EndInit();
            this.OkDetailButtonBar.Panel.ResumeLayout(false);
            this.OkDetailButtonBar.Panel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.OkDetailButtonBar)).EndInit();
            this.OkDetailButtonBar.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.DGVDetailMahnungsverlauf)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.PanelFuss)).EndInit();
            this.PanelFuss.ResumeLayout(false);
            this.PanelFuss.PerformLayout();
            this.ResumeLayout(false);

        }
    }
}
