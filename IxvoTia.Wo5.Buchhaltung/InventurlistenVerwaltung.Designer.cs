namespace IxvoTia.Wo5.Buchhaltung
{
	partial class InventurlistenVerwaltung
	{
		private System.ComponentModel.IContainer components = null;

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
			this.PageDetailInventurlisteneinträge = new IxvoTia.Wo5.GUITools.OKPage();
			this.DGVDetailInventurlisteneintraege = new IxvoTia.Wo5.GUITools.OKGrid();
			this.DGVMainInventurliste = new IxvoTia.Wo5.GUITools.OKGrid();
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
			((System.ComponentModel.ISupportInitialize)(this.PageDetailInventurlisteneinträge)).BeginInit();
			this.PageDetailInventurlisteneinträge.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.DGVDetailInventurlisteneintraege)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.DGVMainInventurliste)).BeginInit();
			this.SuspendLayout();
			// 
			// OkSplitContainerMasterDetail
			// 
			this.OkSplitContainerMasterDetail.Location = new System.Drawing.Point(0, 56);
			this.OkSplitContainerMasterDetail.Panel1.Controls.Add(this.DGVMainInventurliste);
			this.OkSplitContainerMasterDetail.Panel2.Controls.Add(this.OkNavigatorDetail);
			this.OkSplitContainerMasterDetail.Size = new System.Drawing.Size(895, 587);
			this.OkSplitContainerMasterDetail.SplitterDistance = 201;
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
			this.OkNavigatorContent.StateCommon.Panel.Color1 = System.Drawing.Color.LightGray;
			this.OkNavigatorContent.StateCommon.Panel.Color2 = System.Drawing.Color.LightGray;
			this.OkNavigatorContent.StateNormal.Panel.Color1 = System.Drawing.Color.LightGray;
			this.OkNavigatorContent.StateNormal.Panel.Color2 = System.Drawing.Color.Silver;
			this.OkNavigatorContent.StateNormal.Panel.ColorStyle = IxvoTia.OfficeKit.Krypton.Toolkit.PaletteColorStyle.Switch90;
			// 
			// OkSearchBarMaster
			// 
			this.OkSearchBarMaster.CombinationColumns = new string[0];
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
			// Schaltflächen
			// 
			this.OkButtonSortSplit.Values.ExtraText = "Sortieren";
			this.OkButtonSortSplit.Values.Text = "";
			this.OkButtonSendSplit.Values.ExtraText = "Senden";
			this.OkButtonSendSplit.Values.Text = "";
			this.OkButtonExport.Values.ExtraText = "Exportieren";
			this.OkButtonExport.Values.Text = "";
			this.OkButtonCancel.Values.ExtraText = "Abbrechen";
			this.OkButtonCancel.Values.Text = "";
			this.OkButtonOK.Values.ExtraText = "OK";
			this.OkButtonOK.Values.Text = "";
			this.OkButtonOKSplit.Values.ExtraText = "OK";
			this.OkButtonOKSplit.Values.Text = "";
			this.OkButtonSettings.Values.ExtraText = "Einstellungen";
			this.OkButtonSettings.Values.Text = "";
			this.OkButtonFilterSplit.Values.ExtraText = "Filtern";
			this.OkButtonFilterSplit.Values.Text = "";
			this.OkButtonPrintSplit.Splitter = false;
			this.OkButtonPrintSplit.Values.ExtraText = "Drucken";
			this.OkButtonPrintSplit.Values.Text = "";
			this.OkButtonNewSplit.Values.ExtraText = "Neu";
			this.OkButtonNewSplit.Values.Text = "";
			this.OkButtonPrint.Values.ExtraText = "Drucken";
			this.OkButtonPrint.Values.Text = "";
			this.OkButtonDelete.Values.ExtraText = "Löschen";
			this.OkButtonDelete.Values.Text = "";
			this.OkButtonEdit.Values.ExtraText = "Bearbeiten";
			this.OkButtonEdit.Values.Text = "";
			this.OkButtonNew.Values.ExtraText = "Neu";
			this.OkButtonNew.Values.Text = "";
			this.OkButtonClose.Values.ExtraText = "Schließen";
			this.OkButtonClose.Values.Text = "";
			// 
			// OkNavigatorDetail
			// 
			this.OkNavigatorDetail.Bar.TabBorderStyle = IxvoTia.OfficeKit.Krypton.Toolkit.TabBorderStyle.RoundedEqualMedium;
			this.OkNavigatorDetail.Bar.TabStyle = IxvoTia.OfficeKit.Krypton.Toolkit.TabStyle.DockAutoHidden;
			this.OkNavigatorDetail.Button.ButtonDisplayLogic = IxvoTia.OfficeKit.Krypton.Navigator.ButtonDisplayLogic.None;
			this.OkNavigatorDetail.Button.CloseButtonAction = IxvoTia.OfficeKit.Krypton.Navigator.CloseButtonAction.None;
			this.OkNavigatorDetail.Button.CloseButtonDisplay = IxvoTia.OfficeKit.Krypton.Navigator.ButtonDisplay.Hide;
			this.OkNavigatorDetail.Dock = System.Windows.Forms.DockStyle.Fill;
			this.OkNavigatorDetail.Group.GroupBackStyle = IxvoTia.OfficeKit.Krypton.Toolkit.PaletteBackStyle.PanelClient;
			this.OkNavigatorDetail.Group.GroupBorderStyle = IxvoTia.OfficeKit.Krypton.Toolkit.PaletteBorderStyle.ControlClient;
			this.OkNavigatorDetail.Location = new System.Drawing.Point(10, 0);
			this.OkNavigatorDetail.Name = "OkNavigatorDetail";
			this.OkNavigatorDetail.PageBackStyle = IxvoTia.OfficeKit.Krypton.Toolkit.PaletteBackStyle.PanelClient;
			this.OkNavigatorDetail.Pages.AddRange(new IxvoTia.OfficeKit.Krypton.Navigator.KryptonPage[] {
			this.PageDetailInventurlisteneinträge});
			this.OkNavigatorDetail.Size = new System.Drawing.Size(875, 369);
			this.OkNavigatorDetail.TabIndex = 3;
			this.OkNavigatorDetail.Text = "okNavigator1";
			// 
			// PageDetailInventurlisteneinträge
			// 
			this.PageDetailInventurlisteneinträge.Controls.Add(this.DGVDetailInventurlisteneintraege);
			this.PageDetailInventurlisteneinträge.MinimumSize = new System.Drawing.Size(50, 50);
			this.PageDetailInventurlisteneinträge.Name = "PageDetailInventurlisteneinträge";
			this.PageDetailInventurlisteneinträge.Padding = new System.Windows.Forms.Padding(0, 15, 0, 0);
			this.PageDetailInventurlisteneinträge.Size = new System.Drawing.Size(873, 343);
			this.PageDetailInventurlisteneinträge.Text = "Inventurlisteneinträge";
			this.PageDetailInventurlisteneinträge.TextDescription = "";
			this.PageDetailInventurlisteneinträge.TextTitle = "";
			this.PageDetailInventurlisteneinträge.ToolTipTitle = "Page ToolTip";
			this.PageDetailInventurlisteneinträge.UniqueName = "42EEE3C54292461542EEE3C542924615";
			this.PageDetailInventurlisteneinträge.Visible = false;
			// 
			// DGVDetailInventurlisteneintraege
			// 
			this.DGVDetailInventurlisteneintraege.AllowUserToAddRows = false;
			this.DGVDetailInventurlisteneintraege.AllowUserToOrderColumns = true;
			this.DGVDetailInventurlisteneintraege.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.DGVDetailInventurlisteneintraege.Dock = System.Windows.Forms.DockStyle.Fill;
			this.DGVDetailInventurlisteneintraege.DrawInfoNoData = false;
			this.DGVDetailInventurlisteneintraege.Location = new System.Drawing.Point(0, 15);
			this.DGVDetailInventurlisteneintraege.Name = "DGVDetailInventurlisteneintraege";
			this.DGVDetailInventurlisteneintraege.NonSortableMode = false;
			this.DGVDetailInventurlisteneintraege.RowHeadersWidth = 20;
			this.DGVDetailInventurlisteneintraege.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.DisableResizing;
			this.DGVDetailInventurlisteneintraege.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
			this.DGVDetailInventurlisteneintraege.Size = new System.Drawing.Size(873, 328);
			this.DGVDetailInventurlisteneintraege.TabIndex = 7;
			// 
			// DGVMainInventurliste
			// 
			this.DGVMainInventurliste.AllowUserToAddRows = false;
			this.DGVMainInventurliste.AllowUserToOrderColumns = true;
			this.DGVMainInventurliste.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.DGVMainInventurliste.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
			this.SperrungPic});
			this.DGVMainInventurliste.DrawInfoNoData = false;
			this.DGVMainInventurliste.Location = new System.Drawing.Point(35, 23);
			this.DGVMainInventurliste.Name = "DGVMainInventurliste";
			this.DGVMainInventurliste.NonSortableMode = false;
			this.DGVMainInventurliste.RowHeadersWidth = 20;
			this.DGVMainInventurliste.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.DisableResizing;
			this.DGVMainInventurliste.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
			this.DGVMainInventurliste.Size = new System.Drawing.Size(269, 72);
			sortByColumnInfoProviderSetup1.Provider = this.OkButtonSortSplit;
			this.DGVMainInventurliste.SortInfoProviders.Add(sortByColumnInfoProviderSetup1);
			this.DGVMainInventurliste.TabIndex = 6;
			this.DGVMainInventurliste.VirtualMode = true;
			this.DGVMainInventurliste.CellValueNeeded += new System.Windows.Forms.DataGridViewCellValueEventHandler(this.DGVMainInventurliste_CellValueNeeded);
			this.DGVMainInventurliste.CellToolTipTextNeeded += new System.Windows.Forms.DataGridViewCellToolTipTextNeededEventHandler(this.DGVMainInventurliste_CellToolTipTextNeeded);
			// 
			// SperrungPic
			// 
			this.SperrungPic.HeaderText = "SperrPic";
			this.SperrungPic.Image = global::IxvoTia.Wo5.Buchhaltung.Properties.Resources._1x1;
			this.SperrungPic.Name = "SperrungPic";
			this.SperrungPic.ReadOnly = true;
			this.SperrungPic.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
			// 
			// InventurlistenVerwaltung
			// 
			this.ClientSize = new System.Drawing.Size(1008, 730);
			this.Location = new System.Drawing.Point(0, 0);
			this.Name = "InventurlistenVerwaltung";
			this.ShowOkNavigatorContent = false;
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
			((System.ComponentModel.ISupportInitialize)(this.PageDetailInventurlisteneinträge)).EndInit();
			this.PageDetailInventurlisteneinträge.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.DGVDetailInventurlisteneintraege)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.DGVMainInventurliste)).EndInit();
			this.ResumeLayout(false);
		}

		#endregion

		private IxvoTia.Wo5.GUITools.OKNavigator OkNavigatorDetail;
		private IxvoTia.Wo5.GUITools.OKGrid DGVDetailInventurlisteneintraege;
		private IxvoTia.Wo5.GUITools.OKGrid DGVMainInventurliste;
		private System.Windows.Forms.DataGridViewImageColumn SperrungPic;
		private IxvoTia.Wo5.GUITools.OKPage PageDetailInventurlisteneinträge;
	}
}
