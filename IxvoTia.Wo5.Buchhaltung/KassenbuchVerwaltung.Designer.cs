namespace IxvoTia.Wo5.Buchhaltung
{
    partial class KassenbuchVerwaltung
    {
        /// <summary>
        /// Erforderliche Designervariable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Verwendete Ressourcen bereinigen.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Vom Windows Form-Designer generierter Code

        private void InitializeComponent()
        {
            IxvoTia.Wo5.GUITools.OKGridBase.SortByColumnInfoProviderSetup sortByColumnInfoProviderSetup1 = new IxvoTia.Wo5.GUITools.OKGridBase.SortByColumnInfoProviderSetup();
            this.OkNavigatorDetail = new IxvoTia.Wo5.GUITools.OKNavigator();
            this.PageDetailKassenbucheintraege = new IxvoTia.Wo5.GUITools.OKPage();
            this.DGVDetailKassenbucheintraege = new IxvoTia.Wo5.GUITools.OKGrid();
            this.DGVMainKassenbuch = new IxvoTia.Wo5.GUITools.OKGrid();
            this.SperrungPic = new System.Windows.Forms.DataGridViewImageColumn();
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
            ((System.ComponentModel.ISupportInitialize)(this.OkNavigatorDetail)).BeginInit();
            this.OkNavigatorDetail.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.PageDetailKassenbucheintraege)).BeginInit();
            this.PageDetailKassenbucheintraege.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.DGVDetailKassenbucheintraege)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.DGVMainKassenbuch)).BeginInit();
            this.SuspendLayout();
            // 
            // OkSplitContainerMasterDetail
            // 
            this.OkSplitContainerMasterDetail.Location = new System.Drawing.Point(0, 90);
            // 
            // OkSplitContainerMasterDetail.Panel1
            // 
            this.OkSplitContainerMasterDetail.Panel1.Controls.Add(this.DGVMainKassenbuch);
            // 
            // OkSplitContainerMasterDetail.Panel2
            // 
            this.OkSplitContainerMasterDetail.Panel2.Controls.Add(this.OkNavigatorDetail);
            this.OkSplitContainerMasterDetail.Size = new System.Drawing.Size(895, 553);
            this.OkSplitContainerMasterDetail.SplitterDistance = 189;
            // 
            // OkNavigatorContent
            // 
            this.OkNavigatorContent.Bar.BarFirstItemInset = 5;
            this.OkNavigatorContent.Bar.BarMapExtraText = IxvoTia.OfficeKit.Krypton.Navigator.MapKryptonPageText.None;
            this.OkNavigatorContent.Bar.BarMapImage = IxvoTia.OfficeKit.Krypton.Navigator.MapKryptonPageImage.Small;
            this.OkNavigatorContent.Bar.BarMapText = IxvoTia.OfficeKit.Krypton.Navigator.MapKryptonPageText.TextTitle;
            this.OkNavigatorContent.Bar.CheckButtonStyle = IxvoTia.OfficeKit.Krypton.Toolkit.ButtonStyle.Standalone;
            this.OkNavigatorContent.Bar.ItemMinimumSize = new System.Drawing.Size(20, 22);
            this.OkNavigatorContent.Bar.ItemSizing = IxvoTia.OfficeKit.Krypton.Navigator.BarItemSizing.SameHeight;
            this.OkNavigatorContent.Bar.TabBorderStyle = IxvoTia.OfficeKit.Krypton.Toolkit.TabBorderStyle.RoundedEqualMedium;
            this.OkNavigatorContent.Bar.TabStyle = IxvoTia.OfficeKit.Krypton.Toolkit.TabStyle.Dock;
            this.OkNavigatorContent.Button.ButtonDisplayLogic = IxvoTia.OfficeKit.Krypton.Navigator.ButtonDisplayLogic.None;
            this.OkNavigatorContent.Button.CloseButtonAction = IxvoTia.OfficeKit.Krypton.Navigator.CloseButtonAction.None;
            this.OkNavigatorContent.Button.CloseButtonDisplay = IxvoTia.OfficeKit.Krypton.Navigator.ButtonDisplay.Hide;
            this.OkNavigatorContent.Button.ContextButtonAction = IxvoTia.OfficeKit.Krypton.Navigator.ContextButtonAction.SelectPage;
            this.OkNavigatorContent.Button.ContextButtonDisplay = IxvoTia.OfficeKit.Krypton.Navigator.ButtonDisplay.Logic;
            this.OkNavigatorContent.Button.ContextMenuMapImage = IxvoTia.OfficeKit.Krypton.Navigator.MapKryptonPageImage.Small;
            this.OkNavigatorContent.Button.ContextMenuMapText = IxvoTia.OfficeKit.Krypton.Navigator.MapKryptonPageText.TextTitle;
            this.OkNavigatorContent.Button.NextButtonAction = IxvoTia.OfficeKit.Krypton.Navigator.DirectionButtonAction.ModeAppropriateAction;
            this.OkNavigatorContent.Button.NextButtonDisplay = IxvoTia.OfficeKit.Krypton.Navigator.ButtonDisplay.Logic;
            this.OkNavigatorContent.Button.PreviousButtonAction = IxvoTia.OfficeKit.Krypton.Navigator.DirectionButtonAction.ModeAppropriateAction;
            this.OkNavigatorContent.Button.PreviousButtonDisplay = IxvoTia.OfficeKit.Krypton.Navigator.ButtonDisplay.Logic;
            this.OkNavigatorContent.Group.GroupBackStyle = IxvoTia.OfficeKit.Krypton.Toolkit.PaletteBackStyle.ButtonCustom2;
            this.OkNavigatorContent.Group.GroupBorderStyle = IxvoTia.OfficeKit.Krypton.Toolkit.PaletteBorderStyle.ButtonCustom2;
            this.OkNavigatorContent.Header.HeaderStyleBar = IxvoTia.OfficeKit.Krypton.Toolkit.HeaderStyle.Secondary;
            this.OkNavigatorContent.Header.HeaderStylePrimary = IxvoTia.OfficeKit.Krypton.Toolkit.HeaderStyle.Primary;
            this.OkNavigatorContent.Header.HeaderStyleSecondary = IxvoTia.OfficeKit.Krypton.Toolkit.HeaderStyle.Secondary;
            this.OkNavigatorContent.Panel.PanelBackStyle = IxvoTia.OfficeKit.Krypton.Toolkit.PaletteBackStyle.PanelClient;
            this.OkNavigatorContent.Size = new System.Drawing.Size(895, 34);
            this.OkNavigatorContent.StateCommon.Panel.Color1 = System.Drawing.Color.LightGray;
            this.OkNavigatorContent.StateCommon.Panel.Color2 = System.Drawing.Color.LightGray;
            this.OkNavigatorContent.StateCommon.Panel.ImageStyle = IxvoTia.OfficeKit.Krypton.Toolkit.PaletteImageStyle.Inherit;
            this.OkNavigatorContent.StateNormal.Panel.Color1 = System.Drawing.Color.LightGray;
            this.OkNavigatorContent.StateNormal.Panel.Color2 = System.Drawing.Color.Silver;
            this.OkNavigatorContent.StateNormal.Panel.ColorStyle = IxvoTia.OfficeKit.Krypton.Toolkit.PaletteColorStyle.Linear;
            this.OkNavigatorContent.StateNormal.Panel.ImageStyle = IxvoTia.OfficeKit.Krypton.Toolkit.PaletteImageStyle.Inherit;
            // 
            // OkSearchBarMaster
            // 
            this.OkSearchBarMaster.CombinationColumns = new string[0];
            // 
            // OkPreselectBarMaster
            // 
            this.OkPreselectBarMaster.Location = new System.Drawing.Point(546, 34);
            this.OkPreselectBarMaster.PreselectChanged += new System.EventHandler(this.OkPreselectBarMaster_ApplyPreselect);
            this.OkPreselectBarMaster.ApplyPreselect += new IxvoTia.Wo5.GUITools.OKCombobox.EditButtonClickHandler(this.OkPreselectBarMaster_ApplyPreselect);
            // 
            // BorderSearchPreselectBottom
            // 
            this.BorderSearchPreselectBottom.Location = new System.Drawing.Point(0, 89);
            this.BorderSearchPreselectBottom.StateCommon.Color1 = System.Drawing.Color.Silver;
            this.BorderSearchPreselectBottom.StateCommon.ColorStyle = IxvoTia.OfficeKit.Krypton.Toolkit.PaletteColorStyle.Solid;
            this.BorderSearchPreselectBottom.StateCommon.ImageStyle = IxvoTia.OfficeKit.Krypton.Toolkit.PaletteImageStyle.Inherit;
            // 
            // OkHeaderGroupMain
            // 
            this.OkHeaderGroupMain.StateCommon.Back.Color1 = System.Drawing.Color.FromArgb(((int)(((byte)(237)))), ((int)(((byte)(237)))), ((int)(((byte)(237)))));
            this.OkHeaderGroupMain.StateCommon.Back.ColorStyle = IxvoTia.OfficeKit.Krypton.Toolkit.PaletteColorStyle.Solid;
            this.OkHeaderGroupMain.StateCommon.Back.ImageStyle = IxvoTia.OfficeKit.Krypton.Toolkit.PaletteImageStyle.Inherit;
            this.OkHeaderGroupMain.StateCommon.Border.DrawBorders = IxvoTia.OfficeKit.Krypton.Toolkit.PaletteDrawBorders.None;
            this.OkHeaderGroupMain.StateCommon.Border.ImageStyle = IxvoTia.OfficeKit.Krypton.Toolkit.PaletteImageStyle.Inherit;
            this.OkHeaderGroupMain.StateCommon.Border.Width = 1;
            this.OkHeaderGroupMain.StateCommon.HeaderPrimary.Border.DrawBorders = IxvoTia.OfficeKit.Krypton.Toolkit.PaletteDrawBorders.None;
            this.OkHeaderGroupMain.StateCommon.HeaderPrimary.Border.ImageStyle = IxvoTia.OfficeKit.Krypton.Toolkit.PaletteImageStyle.Inherit;
            this.OkHeaderGroupMain.StateCommon.HeaderPrimary.Border.Width = 1;
            this.OkHeaderGroupMain.StateCommon.HeaderPrimary.Content.LongText.Color1 = System.Drawing.Color.WhiteSmoke;
            this.OkHeaderGroupMain.StateCommon.HeaderPrimary.Content.LongText.ColorStyle = IxvoTia.OfficeKit.Krypton.Toolkit.PaletteColorStyle.Solid;
            this.OkHeaderGroupMain.StateCommon.HeaderPrimary.Content.LongText.ImageStyle = IxvoTia.OfficeKit.Krypton.Toolkit.PaletteImageStyle.Inherit;
            this.OkHeaderGroupMain.StateCommon.HeaderPrimary.Content.LongText.Trim = IxvoTia.OfficeKit.Krypton.Toolkit.PaletteTextTrim.Inherit;
            this.OkHeaderGroupMain.StateCommon.HeaderPrimary.Content.Padding = new System.Windows.Forms.Padding(-1, 7, -1, 5);
            this.OkHeaderGroupMain.StateCommon.HeaderPrimary.Content.ShortText.Color1 = System.Drawing.Color.White;
            this.OkHeaderGroupMain.StateCommon.HeaderPrimary.Content.ShortText.Font = new System.Drawing.Font("Microsoft Sans Serif", 15.75F);
            this.OkHeaderGroupMain.StateCommon.HeaderPrimary.Content.ShortText.ImageStyle = IxvoTia.OfficeKit.Krypton.Toolkit.PaletteImageStyle.Inherit;
            this.OkHeaderGroupMain.StateCommon.HeaderPrimary.Content.ShortText.Trim = IxvoTia.OfficeKit.Krypton.Toolkit.PaletteTextTrim.Inherit;
            this.OkHeaderGroupMain.StateNormal.Border.DrawBorders = IxvoTia.OfficeKit.Krypton.Toolkit.PaletteDrawBorders.None;
            this.OkHeaderGroupMain.StateNormal.Border.ImageStyle = IxvoTia.OfficeKit.Krypton.Toolkit.PaletteImageStyle.Inherit;
            this.OkHeaderGroupMain.StateNormal.HeaderPrimary.Border.DrawBorders = IxvoTia.OfficeKit.Krypton.Toolkit.PaletteDrawBorders.None;
            this.OkHeaderGroupMain.StateNormal.HeaderPrimary.Border.ImageStyle = IxvoTia.OfficeKit.Krypton.Toolkit.PaletteImageStyle.Inherit;
            this.OkHeaderGroupMain.ValuesPrimary.Description = "12.02.2008";
            this.OkHeaderGroupMain.ValuesPrimary.Heading = "... PluginTitle";
            this.OkHeaderGroupMain.ValuesPrimary.Image = null;
            this.OkHeaderGroupMain.ValuesSecondary.Heading = "";
            // 
            // OkBorderEdgeButtonBar
            // 
            this.OkBorderEdgeButtonBar.StateCommon.Color1 = System.Drawing.Color.Silver;
            this.OkBorderEdgeButtonBar.StateCommon.ImageStyle = IxvoTia.OfficeKit.Krypton.Toolkit.PaletteImageStyle.Inherit;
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
            // OkNavigatorDetail
            // 
            this.OkNavigatorDetail.Bar.BarMapExtraText = IxvoTia.OfficeKit.Krypton.Navigator.MapKryptonPageText.None;
            this.OkNavigatorDetail.Bar.BarMapImage = IxvoTia.OfficeKit.Krypton.Navigator.MapKryptonPageImage.Small;
            this.OkNavigatorDetail.Bar.BarMapText = IxvoTia.OfficeKit.Krypton.Navigator.MapKryptonPageText.TextTitle;
            this.OkNavigatorDetail.Bar.CheckButtonStyle = IxvoTia.OfficeKit.Krypton.Toolkit.ButtonStyle.Standalone;
            this.OkNavigatorDetail.Bar.ItemSizing = IxvoTia.OfficeKit.Krypton.Navigator.BarItemSizing.SameHeight;
            this.OkNavigatorDetail.Bar.TabBorderStyle = IxvoTia.OfficeKit.Krypton.Toolkit.TabBorderStyle.RoundedEqualMedium;
            this.OkNavigatorDetail.Bar.TabStyle = IxvoTia.OfficeKit.Krypton.Toolkit.TabStyle.DockAutoHidden;
            this.OkNavigatorDetail.Button.ButtonDisplayLogic = IxvoTia.OfficeKit.Krypton.Navigator.ButtonDisplayLogic.None;
            this.OkNavigatorDetail.Button.CloseButtonAction = IxvoTia.OfficeKit.Krypton.Navigator.CloseButtonAction.None;
            this.OkNavigatorDetail.Button.CloseButtonDisplay = IxvoTia.OfficeKit.Krypton.Navigator.ButtonDisplay.Hide;
            this.OkNavigatorDetail.Button.ContextButtonAction = IxvoTia.OfficeKit.Krypton.Navigator.ContextButtonAction.SelectPage;
            this.OkNavigatorDetail.Button.ContextButtonDisplay = IxvoTia.OfficeKit.Krypton.Navigator.ButtonDisplay.Logic;
            this.OkNavigatorDetail.Button.ContextMenuMapImage = IxvoTia.OfficeKit.Krypton.Navigator.MapKryptonPageImage.Small;
            this.OkNavigatorDetail.Button.ContextMenuMapText = IxvoTia.OfficeKit.Krypton.Navigator.MapKryptonPageText.TextTitle;
            this.OkNavigatorDetail.Button.NextButtonAction = IxvoTia.OfficeKit.Krypton.Navigator.DirectionButtonAction.ModeAppropriateAction;
            this.OkNavigatorDetail.Button.NextButtonDisplay = IxvoTia.OfficeKit.Krypton.Navigator.ButtonDisplay.Logic;
            this.OkNavigatorDetail.Button.PreviousButtonAction = IxvoTia.OfficeKit.Krypton.Navigator.DirectionButtonAction.ModeAppropriateAction;
            this.OkNavigatorDetail.Button.PreviousButtonDisplay = IxvoTia.OfficeKit.Krypton.Navigator.ButtonDisplay.Logic;
            this.OkNavigatorDetail.Dock = System.Windows.Forms.DockStyle.Fill;
            this.OkNavigatorDetail.Group.GroupBackStyle = IxvoTia.OfficeKit.Krypton.Toolkit.PaletteBackStyle.ControlClient;
            this.OkNavigatorDetail.Group.GroupBorderStyle = IxvoTia.OfficeKit.Krypton.Toolkit.PaletteBorderStyle.ControlClient;
            this.OkNavigatorDetail.Header.HeaderStyleBar = IxvoTia.OfficeKit.Krypton.Toolkit.HeaderStyle.Secondary;
            this.OkNavigatorDetail.Header.HeaderStylePrimary = IxvoTia.OfficeKit.Krypton.Toolkit.HeaderStyle.Primary;
            this.OkNavigatorDetail.Header.HeaderStyleSecondary = IxvoTia.OfficeKit.Krypton.Toolkit.HeaderStyle.Secondary;
            this.OkNavigatorDetail.Location = new System.Drawing.Point(10, 0);
            this.OkNavigatorDetail.Name = "OkNavigatorDetail";
            this.OkNavigatorDetail.NavigatorMode = IxvoTia.OfficeKit.Krypton.Navigator.NavigatorMode.BarTabGroup;
            this.OkNavigatorDetail.PageBackStyle = IxvoTia.OfficeKit.Krypton.Toolkit.PaletteBackStyle.ControlClient;
            this.OkNavigatorDetail.Pages.AddRange(new IxvoTia.OfficeKit.Krypton.Navigator.KryptonPage[] {
            this.PageDetailKassenbucheintraege});
            this.OkNavigatorDetail.PaletteMode = IxvoTia.OfficeKit.Krypton.Toolkit.PaletteMode.Global;
            this.OkNavigatorDetail.Panel.PanelBackStyle = IxvoTia.OfficeKit.Krypton.Toolkit.PaletteBackStyle.PanelClient;
            this.OkNavigatorDetail.Size = new System.Drawing.Size(875, 347);
            this.OkNavigatorDetail.TabIndex = 2;
            this.OkNavigatorDetail.Text = "okNavigator1";
            // 
            // PageDetailKassenbucheintraege
            // 
            this.PageDetailKassenbucheintraege.Controls.Add(this.DGVDetailKassenbucheintraege);
            this.PageDetailKassenbucheintraege.MinimumSize = new System.Drawing.Size(50, 50);
            this.PageDetailKassenbucheintraege.Name = "PageDetailKassenbucheintraege";
            this.PageDetailKassenbucheintraege.Padding = new System.Windows.Forms.Padding(0, 15, 0, 0);
            this.PageDetailKassenbucheintraege.Size = new System.Drawing.Size(873, 321);
            this.PageDetailKassenbucheintraege.Text = "Kassenbucheinträge";
            this.PageDetailKassenbucheintraege.TextDescription = "";
            this.PageDetailKassenbucheintraege.TextTitle = "";
            this.PageDetailKassenbucheintraege.ToolTipStyle = IxvoTia.OfficeKit.Krypton.Toolkit.LabelStyle.ToolTip;
            this.PageDetailKassenbucheintraege.ToolTipTitle = "Page ToolTip";
            this.PageDetailKassenbucheintraege.UniqueName = "42EEE3C54292461542EEE3C542924615";
            this.PageDetailKassenbucheintraege.Visible = false;
            // 
            // DGVDetailKassenbucheintraege
            // 
            this.DGVDetailKassenbucheintraege.AllowUserToAddRows = false;
            this.DGVDetailKassenbucheintraege.AllowUserToOrderColumns = true;
            this.DGVDetailKassenbucheintraege.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.DGVDetailKassenbucheintraege.Dock = System.Windows.Forms.DockStyle.Fill;
            this.DGVDetailKassenbucheintraege.DrawInfoNoData = false;
            this.DGVDetailKassenbucheintraege.GridStyles.Style = IxvoTia.OfficeKit.Krypton.Toolkit.DataGridViewStyle.List;
            this.DGVDetailKassenbucheintraege.GridStyles.StyleBackground = IxvoTia.OfficeKit.Krypton.Toolkit.PaletteBackStyle.GridBackgroundList;
            this.DGVDetailKassenbucheintraege.GridStyles.StyleColumn = IxvoTia.OfficeKit.Krypton.Toolkit.GridStyle.List;
            this.DGVDetailKassenbucheintraege.GridStyles.StyleDataCells = IxvoTia.OfficeKit.Krypton.Toolkit.GridStyle.List;
            this.DGVDetailKassenbucheintraege.GridStyles.StyleRow = IxvoTia.OfficeKit.Krypton.Toolkit.GridStyle.List;
            this.DGVDetailKassenbucheintraege.Location = new System.Drawing.Point(0, 15);
            this.DGVDetailKassenbucheintraege.Name = "DGVDetailKassenbucheintraege";
            this.DGVDetailKassenbucheintraege.NonSortableMode = false;
            this.DGVDetailKassenbucheintraege.PaletteMode = IxvoTia.OfficeKit.Krypton.Toolkit.PaletteMode.Global;
            this.DGVDetailKassenbucheintraege.RowHeadersWidth = 20;
            this.DGVDetailKassenbucheintraege.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            this.DGVDetailKassenbucheintraege.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.DGVDetailKassenbucheintraege.Size = new System.Drawing.Size(873, 306);
            this.DGVDetailKassenbucheintraege.TabIndex = 7;
            this.DGVDetailKassenbucheintraege.SortRequest += new IxvoTia.Wo5.GUITools.OKGrid.SortRequestHandler(this.DGVDetailKassenbucheintraege_SortRequest);
            // 
            // DGVMainKassenbuch
            // 
            this.DGVMainKassenbuch.AllowUserToAddRows = false;
            this.DGVMainKassenbuch.AllowUserToOrderColumns = true;
            this.DGVMainKassenbuch.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.DGVMainKassenbuch.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.SperrungPic});
            this.DGVMainKassenbuch.DrawInfoNoData = false;
            this.DGVMainKassenbuch.GridStyles.Style = IxvoTia.OfficeKit.Krypton.Toolkit.DataGridViewStyle.List;
            this.DGVMainKassenbuch.GridStyles.StyleBackground = IxvoTia.OfficeKit.Krypton.Toolkit.PaletteBackStyle.GridBackgroundList;
            this.DGVMainKassenbuch.GridStyles.StyleColumn = IxvoTia.OfficeKit.Krypton.Toolkit.GridStyle.List;
            this.DGVMainKassenbuch.GridStyles.StyleDataCells = IxvoTia.OfficeKit.Krypton.Toolkit.GridStyle.List;
            this.DGVMainKassenbuch.GridStyles.StyleRow = IxvoTia.OfficeKit.Krypton.Toolkit.GridStyle.List;
            this.DGVMainKassenbuch.Location = new System.Drawing.Point(21, 23);
            this.DGVMainKassenbuch.Name = "DGVMainKassenbuch";
            this.DGVMainKassenbuch.NonSortableMode = false;
            this.DGVMainKassenbuch.PaletteMode = IxvoTia.OfficeKit.Krypton.Toolkit.PaletteMode.Global;
            this.DGVMainKassenbuch.RowHeadersWidth = 20;
            this.DGVMainKassenbuch.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            this.DGVMainKassenbuch.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.DGVMainKassenbuch.Size = new System.Drawing.Size(269, 72);
            sortByColumnInfoProviderSetup1.Provider = this.OkButtonSortSplit;
            this.DGVMainKassenbuch.SortInfoProviders.Add(sortByColumnInfoProviderSetup1);
            this.DGVMainKassenbuch.TabIndex = 5;
            this.DGVMainKassenbuch.VirtualMode = true;
            this.DGVMainKassenbuch.CellValueNeeded += new System.Windows.Forms.DataGridViewCellValueEventHandler(this.DGVMainKassenbuch_CellValueNeeded);
            this.DGVMainKassenbuch.CellToolTipTextNeeded += new System.Windows.Forms.DataGridViewCellToolTipTextNeededEventHandler(this.DGVMainKassenbuch_CellToolTipTextNeeded);
            // 
            // SperrungPic
            // 
            this.SperrungPic.HeaderText = "SperrPic";
            this.SperrungPic.Image = global::IxvoTia.Wo5.Buchhaltung.Properties.Resources._1x1;
            this.SperrungPic.Name = "SperrungPic";
            this.SperrungPic.ReadOnly = true;
            this.SperrungPic.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            // 
            // KassenbuchVerwaltung
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.ClientSize = new System.Drawing.Size(1008, 730);
            this.Location = new System.Drawing.Point(0, 0);
            this.Name = "KassenbuchVerwaltung";
            this.ShowOkSearchBarMaster = false;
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
            ((System.ComponentModel.ISupportInitialize)(this.OkNavigatorDetail)).EndInit();
            this.OkNavigatorDetail.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.PageDetailKassenbucheintraege)).EndInit();
            this.PageDetailKassenbucheintraege.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.DGVDetailKassenbucheintraege)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.DGVMainKassenbuch)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private IxvoTia.Wo5.GUITools.OKNavigator OkNavigatorDetail;
        private IxvoTia.Wo5.GUITools.OKGrid DGVDetailKassenbucheintraege;
        private IxvoTia.Wo5.GUITools.OKGrid DGVMainKassenbuch;
        private System.Windows.Forms.DataGridViewImageColumn SperrungPic;
        private IxvoTia.Wo5.GUITools.OKPage PageDetailKassenbucheintraege;
    }
}
