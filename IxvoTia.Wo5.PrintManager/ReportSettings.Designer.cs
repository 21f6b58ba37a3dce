using IxvoTia.OfficeKit.Krypton.Navigator;
using IxvoTia.OfficeKit.Krypton.Toolkit;
using IxvoTia.OfficeKit.GUIBase.BaseForms;

namespace IxvoTia.Wo5.PrintManager
{
   partial class ReportSettings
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

      private void InitializeComponent()
      {
         System.ComponentModel.ComponentResourceManager resources = new IxvoTia.Wo5.GUITools.Properties.PlaceholderComponentResourceManager(typeof(ReportSettings));
         this.SplitContainer1 = new IxvoTia.Wo5.GUITools.OKSplitContainer();
         this.HGpEinstellungenInfo = new IxvoTia.Wo5.GUITools.OKHeaderGroupForMask();
         this.LblInfo1 = new System.Windows.Forms.Label();
         this.BtnSetToActualVersion = new IxvoTia.Wo5.GUITools.OKButton();
         this.CmdSetActualVersion = new IxvoTia.Wo5.GUITools.OKCommand();
         this.BtnFindReplace = new IxvoTia.Wo5.GUITools.OKButton();
         this.CmdFindReplaceInReports = new IxvoTia.Wo5.GUITools.OKCommand();
         this.HGpBriefpapier = new IxvoTia.Wo5.GUITools.OKHeaderGroupForMask();
         this.LblLoadBackupInfo = new System.Windows.Forms.Label();
         this.BtnLoadBackup = new IxvoTia.Wo5.GUITools.OKSplitButton();
         this.LblInfo2 = new System.Windows.Forms.Label();
         this.BtnReset = new IxvoTia.Wo5.GUITools.OKButton();
         this.BtnEdit = new IxvoTia.Wo5.GUITools.OKButton();
         this.CBxBerichtstypen = new IxvoTia.Wo5.GUITools.OKCombobox();
         this.GrpPreview = new IxvoTia.Wo5.GUITools.OKGroup();
         this.okLogoBox1 = new IxvoTia.Wo5.GUITools.OKLogoBox();
         this.LblBriefpapierTypInfo = new System.Windows.Forms.Label();
         this.HGpEinstellungen = new IxvoTia.Wo5.GUITools.OKHeaderGroupForMask();
         this.GrpAbsLogo = new System.Windows.Forms.GroupBox();
         this.opLogoFixedHandling = new IxvoTia.Wo5.GUITools.OKRadioButton();
         this.opLogoDefaultHandling = new IxvoTia.Wo5.GUITools.OKRadioButton();
         this.LogoBreite = new IxvoTia.Wo5.GUITools.OKNumericUpDown();
         this.LblLogoOben = new System.Windows.Forms.Label();
         this.LogoRechts = new IxvoTia.Wo5.GUITools.OKNumericUpDown();
         this.LblLogoBreite = new System.Windows.Forms.Label();
         this.LogoHoehe = new IxvoTia.Wo5.GUITools.OKNumericUpDown();
         this.LblLogoHoehe = new System.Windows.Forms.Label();
         this.LogoOben = new IxvoTia.Wo5.GUITools.OKNumericUpDown();
         this.LblLogoRechts = new System.Windows.Forms.Label();
         this.GrpAbsAdr = new System.Windows.Forms.GroupBox();
         this.AbsBreite = new IxvoTia.Wo5.GUITools.OKNumericUpDown();
         this.LblAbsOben = new System.Windows.Forms.Label();
         this.AbsRechts = new IxvoTia.Wo5.GUITools.OKNumericUpDown();
         this.LblAbsBreite = new System.Windows.Forms.Label();
         this.AbsHoehe = new IxvoTia.Wo5.GUITools.OKNumericUpDown();
         this.LblAbsHoehe = new System.Windows.Forms.Label();
         this.AbsOben = new IxvoTia.Wo5.GUITools.OKNumericUpDown();
         this.LblAbsRechts = new System.Windows.Forms.Label();
         this.GrpEmpfAdr = new System.Windows.Forms.GroupBox();
         this.EmpBreite = new IxvoTia.Wo5.GUITools.OKNumericUpDown();
         this.LblEmpOben = new System.Windows.Forms.Label();
         this.EmpLinks = new IxvoTia.Wo5.GUITools.OKNumericUpDown();
         this.LblEmpBreite = new System.Windows.Forms.Label();
         this.EmpHoehe = new IxvoTia.Wo5.GUITools.OKNumericUpDown();
         this.LblEmpHoehe = new System.Windows.Forms.Label();
         this.EmpOben = new IxvoTia.Wo5.GUITools.OKNumericUpDown();
         this.LblEmpLinks = new System.Windows.Forms.Label();
         this.GrpLochFaltMarkierung = new System.Windows.Forms.GroupBox();
         this.CBxLochFaltMarkierung = new IxvoTia.Wo5.GUITools.OKCheckBox();
         this.GrpLinienstärken = new System.Windows.Forms.GroupBox();
         this.LblLinienstärkeDünn = new System.Windows.Forms.Label();
         this.txtLinienstaerkeDick = new IxvoTia.Wo5.GUITools.OKNumericUpDown();
         this.txtLinienstaerkeDuenn = new IxvoTia.Wo5.GUITools.OKNumericUpDown();
         this.LblLinienstärkeDick = new System.Windows.Forms.Label();
         this.GrpRaender = new System.Windows.Forms.GroupBox();
         this.txtObererRandAbSeite2 = new IxvoTia.Wo5.GUITools.OKNumericUpDown();
         this.LblObererRandAbSeite2 = new System.Windows.Forms.Label();
         this.txtRandUnten = new IxvoTia.Wo5.GUITools.OKNumericUpDown();
         this.LblRandOben = new System.Windows.Forms.Label();
         this.txtRandLinks = new IxvoTia.Wo5.GUITools.OKNumericUpDown();
         this.LblRandUnten = new System.Windows.Forms.Label();
         this.txtRandRechts = new IxvoTia.Wo5.GUITools.OKNumericUpDown();
         this.LblRandRechts = new System.Windows.Forms.Label();
         this.txtRandOben = new IxvoTia.Wo5.GUITools.OKNumericUpDown();
         this.LblRandLinks = new System.Windows.Forms.Label();
         ((System.ComponentModel.ISupportInitialize)(this.OkNavigatorContent)).BeginInit();
         this.OkNavigatorContent.SuspendLayout();
         ((System.ComponentModel.ISupportInitialize)(this.OkPanelContent)).BeginInit();
         this.OkPanelContent.SuspendLayout();
         ((System.ComponentModel.ISupportInitialize)(this.OkHeaderGroupMain)).BeginInit();
         this.OkHeaderGroupMain.Panel.SuspendLayout();
         this.OkHeaderGroupMain.SuspendLayout();
         ((System.ComponentModel.ISupportInitialize)(this.OkPanelButtonBar)).BeginInit();
         this.OkPanelButtonBar.SuspendLayout();
         ((System.ComponentModel.ISupportInitialize)(this.SplitContainer1)).BeginInit();
         this.SplitContainer1.Panel1.SuspendLayout();
         this.SplitContainer1.Panel2.SuspendLayout();
         this.SplitContainer1.SuspendLayout();
         ((System.ComponentModel.ISupportInitialize)(this.HGpEinstellungenInfo)).BeginInit();
         this.HGpEinstellungenInfo.Panel.SuspendLayout();
         this.HGpEinstellungenInfo.SuspendLayout();
         ((System.ComponentModel.ISupportInitialize)(this.HGpBriefpapier)).BeginInit();
         this.HGpBriefpapier.Panel.SuspendLayout();
         this.HGpBriefpapier.SuspendLayout();
         ((System.ComponentModel.ISupportInitialize)(this.GrpPreview)).BeginInit();
         this.GrpPreview.Panel.SuspendLayout();
         this.GrpPreview.SuspendLayout();
         ((System.ComponentModel.ISupportInitialize)(this.okLogoBox1)).BeginInit();
         ((System.ComponentModel.ISupportInitialize)(this.HGpEinstellungen)).BeginInit();
         this.HGpEinstellungen.Panel.SuspendLayout();
         this.HGpEinstellungen.SuspendLayout();
         this.GrpAbsLogo.SuspendLayout();
         this.GrpAbsAdr.SuspendLayout();
         this.GrpEmpfAdr.SuspendLayout();
         this.GrpLochFaltMarkierung.SuspendLayout();
         this.GrpLinienstärken.SuspendLayout();
         this.GrpRaender.SuspendLayout();
         this.SuspendLayout();
         // 
         // OkNavigatorContent
         // 
         this.OkNavigatorContent.Bar.BarFirstItemInset = 5;
         this.OkNavigatorContent.Bar.TabBorderStyle = TabBorderStyle.RoundedEqualMedium;
         this.OkNavigatorContent.Bar.TabStyle = TabStyle.Dock;
         this.OkNavigatorContent.Button.ButtonDisplayLogic = ButtonDisplayLogic.None;
         this.OkNavigatorContent.Button.CloseButtonAction = CloseButtonAction.None;
         this.OkNavigatorContent.Button.CloseButtonDisplay = ButtonDisplay.Hide;
         this.OkNavigatorContent.Group.GroupBackStyle = PaletteBackStyle.PanelClient;
         this.OkNavigatorContent.Group.GroupBorderStyle = PaletteBorderStyle.ControlClient;
         this.OkNavigatorContent.Size = new System.Drawing.Size(895, 643);
         this.OkNavigatorContent.StateCommon.HeaderGroup.Border.DrawBorders = PaletteDrawBorders.Top;
         this.OkNavigatorContent.StateCommon.HeaderGroup.Border.Width = 1;
         this.OkNavigatorContent.StateCommon.Panel.Color1 = System.Drawing.Color.LightGray;
         // 
         // OkNavigatorControllerContent
         // 
         this.OkNavigatorControllerContent.Location = new System.Drawing.Point(0, 647);
         this.OkNavigatorControllerContent.Size = new System.Drawing.Size(903, 0);
         // 
         // OkPanelContent
         // 
         this.OkPanelContent.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
         this.OkPanelContent.Controls.Add(this.SplitContainer1);
         this.OkPanelContent.Location = new System.Drawing.Point(0, 0);
         this.OkPanelContent.PanelBackStyle = PaletteBackStyle.PanelAlternate;
         this.OkPanelContent.Size = new System.Drawing.Size(903, 647);
         // 
         // OkHeaderGroupMain
         // 
         this.OkHeaderGroupMain.Size = new System.Drawing.Size(1016, 686);
         this.OkHeaderGroupMain.StateCommon.Back.Color1 = System.Drawing.Color.FromArgb(((int)(((byte)(237)))), ((int)(((byte)(237)))), ((int)(((byte)(237)))));
         this.OkHeaderGroupMain.StateCommon.Back.ColorStyle = PaletteColorStyle.Solid;
         this.OkHeaderGroupMain.StateCommon.Border.DrawBorders = PaletteDrawBorders.None;
         this.OkHeaderGroupMain.StateCommon.Border.Width = 1;
         this.OkHeaderGroupMain.StateCommon.HeaderPrimary.Border.DrawBorders = PaletteDrawBorders.None;
         this.OkHeaderGroupMain.StateCommon.HeaderPrimary.Border.Width = 1;
         this.OkHeaderGroupMain.StateCommon.HeaderPrimary.Content.LongText.Color1 = System.Drawing.Color.WhiteSmoke;
         this.OkHeaderGroupMain.StateCommon.HeaderPrimary.Content.LongText.ColorStyle = PaletteColorStyle.Solid;
         this.OkHeaderGroupMain.StateCommon.HeaderPrimary.Content.Padding = new System.Windows.Forms.Padding(-1, 7, -1, 5);
         this.OkHeaderGroupMain.StateCommon.HeaderPrimary.Content.ShortText.Color1 = System.Drawing.Color.White;
         this.OkHeaderGroupMain.StateCommon.HeaderPrimary.Content.ShortText.Font = new System.Drawing.Font("Microsoft Sans Serif", 15.75F);
         this.OkHeaderGroupMain.StateNormal.Border.DrawBorders = PaletteDrawBorders.None;
         this.OkHeaderGroupMain.StateNormal.HeaderPrimary.Border.DrawBorders = PaletteDrawBorders.None;
         this.OkHeaderGroupMain.ValuesPrimary.Description = "12.02.2008";
         this.OkHeaderGroupMain.ValuesPrimary.Heading = "... PluginTitle";
         this.OkHeaderGroupMain.ValuesPrimary.Image = null;
         this.OkHeaderGroupMain.ValuesSecondary.Heading = "";
         // 
         // OkBorderEdgeButtonBar
         // 
         this.OkBorderEdgeButtonBar.Location = new System.Drawing.Point(905, 0);
         this.OkBorderEdgeButtonBar.Size = new System.Drawing.Size(1, 647);
         this.OkBorderEdgeButtonBar.StateCommon.Color1 = System.Drawing.Color.Silver;
         // 
         // OkPanelButtonBar
         // 
         this.OkPanelButtonBar.Location = new System.Drawing.Point(906, 0);
         this.OkPanelButtonBar.Size = new System.Drawing.Size(110, 647);
         this.OkPanelButtonBar.TabIndex = 0;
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
         // SplitContainer1
         // 
         this.SplitContainer1.Cursor = System.Windows.Forms.Cursors.Default;
         this.SplitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
         this.SplitContainer1.IsSplitterFixed = true;
         this.SplitContainer1.Location = new System.Drawing.Point(0, 0);
         this.SplitContainer1.Name = "SplitContainer1";
         // 
         // SplitContainer1.Panel1
         // 
         this.SplitContainer1.Panel1.Controls.Add(this.HGpEinstellungenInfo);
         this.SplitContainer1.Panel1.Controls.Add(this.HGpBriefpapier);
         this.SplitContainer1.Panel1.Padding = new System.Windows.Forms.Padding(15, 15, 0, 15);
         this.SplitContainer1.Panel1.PanelBackStyle = PaletteBackStyle.PanelAlternate;
         // 
         // SplitContainer1.Panel2
         // 
         this.SplitContainer1.Panel2.Controls.Add(this.HGpEinstellungen);
         this.SplitContainer1.Panel2.Padding = new System.Windows.Forms.Padding(15);
         this.SplitContainer1.Panel2.PanelBackStyle = PaletteBackStyle.PanelAlternate;
         this.SplitContainer1.Size = new System.Drawing.Size(903, 647);
         this.SplitContainer1.SplitterDistance = 397;
         this.SplitContainer1.SplitterWidth = 0;
         this.SplitContainer1.TabIndex = 0;
         // 
         // HGpEinstellungenInfo
         // 
         this.HGpEinstellungenInfo.HeaderVisibleSecondary = false;
         this.HGpEinstellungenInfo.Location = new System.Drawing.Point(12, 19);
         this.HGpEinstellungenInfo.Name = "HGpEinstellungenInfo";
         // 
         // HGpEinstellungenInfo.Panel
         // 
         this.HGpEinstellungenInfo.Panel.Controls.Add(this.LblInfo1);
         this.HGpEinstellungenInfo.Panel.Controls.Add(this.BtnSetToActualVersion);
         this.HGpEinstellungenInfo.Panel.Controls.Add(this.BtnFindReplace);
         this.HGpEinstellungenInfo.Size = new System.Drawing.Size(381, 270);
         this.HGpEinstellungenInfo.TabIndex = 0;
         this.HGpEinstellungenInfo.ValuesPrimary.Heading = "Informationen zum Briefpapier";
         this.HGpEinstellungenInfo.ValuesPrimary.Image = null;
         // 
         // LblInfo1
         // 
         this.LblInfo1.BackColor = System.Drawing.Color.Transparent;
         this.LblInfo1.Location = new System.Drawing.Point(38, 21);
         this.LblInfo1.Name = "LblInfo1";
         this.LblInfo1.Size = new System.Drawing.Size(322, 178);
         this.LblInfo1.TabIndex = 0;
         this.LblInfo1.Text = resources.GetString("LblInfo1.Text");
         // 
         // BtnSetToActualVersion
         // 
         this.BtnSetToActualVersion.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
         this.BtnSetToActualVersion.KryptonCommand = this.CmdSetActualVersion;
         this.BtnSetToActualVersion.Location = new System.Drawing.Point(36, 208);
         this.BtnSetToActualVersion.Name = "BtnSetToActualVersion";
         this.BtnSetToActualVersion.Size = new System.Drawing.Size(151, 25);
         this.BtnSetToActualVersion.TabIndex = 12;
         this.BtnSetToActualVersion.TabStop = false;
         this.BtnSetToActualVersion.Values.Text = "Aktuelle Version setzen";
         // 
         // CmdSetActualVersion
         // 
         this.CmdSetActualVersion.ActiveForAutomaticMenuGeneration = false;
         this.CmdSetActualVersion.ExtraText = "";
         this.CmdSetActualVersion.ImageLarge = null;
         this.CmdSetActualVersion.ImageSmall = null;
         this.CmdSetActualVersion.ShortcutKeyDisplayString = "";
         this.CmdSetActualVersion.ShortcutKeys = System.Windows.Forms.Keys.None;
         this.CmdSetActualVersion.Text = "Aktuelle Version setzen";
         this.CmdSetActualVersion.TextLine1 = "";
         this.CmdSetActualVersion.TextLine2 = "";
         this.CmdSetActualVersion.Execute += new System.EventHandler(this.CmdSetActualVersion_Execute);
         // 
         // BtnFindReplace
         // 
         this.BtnFindReplace.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
         this.BtnFindReplace.KryptonCommand = this.CmdFindReplaceInReports;
         this.BtnFindReplace.Location = new System.Drawing.Point(193, 208);
         this.BtnFindReplace.Name = "BtnFindReplace";
         this.BtnFindReplace.Size = new System.Drawing.Size(151, 25);
         this.BtnFindReplace.TabIndex = 12;
         this.BtnFindReplace.TabStop = false;
         this.BtnFindReplace.Values.Text = "okButton1";
         // 
         // CmdFindReplaceInReports
         // 
         this.CmdFindReplaceInReports.ActiveForAutomaticMenuGeneration = false;
         this.CmdFindReplaceInReports.ExtraText = "";
         this.CmdFindReplaceInReports.ImageLarge = null;
         this.CmdFindReplaceInReports.ImageSmall = null;
         this.CmdFindReplaceInReports.ShortcutKeyDisplayString = "";
         this.CmdFindReplaceInReports.ShortcutKeys = System.Windows.Forms.Keys.None;
         this.CmdFindReplaceInReports.Text = "Report Find/Replace";
         this.CmdFindReplaceInReports.TextLine1 = "";
         this.CmdFindReplaceInReports.TextLine2 = "";
         this.CmdFindReplaceInReports.Execute += new System.EventHandler(this.CmdFindReplaceInReports_Execute);
         // 
         // HGpBriefpapier
         // 
         this.HGpBriefpapier.HeaderVisibleSecondary = false;
         this.HGpBriefpapier.Location = new System.Drawing.Point(12, 300);
         this.HGpBriefpapier.Name = "HGpBriefpapier";
         // 
         // HGpBriefpapier.Panel
         // 
         this.HGpBriefpapier.Panel.Controls.Add(this.LblLoadBackupInfo);
         this.HGpBriefpapier.Panel.Controls.Add(this.BtnLoadBackup);
         this.HGpBriefpapier.Panel.Controls.Add(this.LblInfo2);
         this.HGpBriefpapier.Panel.Controls.Add(this.BtnReset);
         this.HGpBriefpapier.Panel.Controls.Add(this.BtnEdit);
         this.HGpBriefpapier.Panel.Controls.Add(this.CBxBerichtstypen);
         this.HGpBriefpapier.Panel.Controls.Add(this.GrpPreview);
         this.HGpBriefpapier.Panel.Controls.Add(this.LblBriefpapierTypInfo);
         this.HGpBriefpapier.Size = new System.Drawing.Size(381, 328);
         this.HGpBriefpapier.TabIndex = 1;
         this.HGpBriefpapier.ValuesPrimary.Heading = "Erweiterte Einstellungen";
         this.HGpBriefpapier.ValuesPrimary.Image = null;
         // 
         // LblLoadBackupInfo
         // 
         this.LblLoadBackupInfo.BackColor = System.Drawing.Color.Transparent;
         this.LblLoadBackupInfo.Location = new System.Drawing.Point(33, 182);
         this.LblLoadBackupInfo.Name = "LblLoadBackupInfo";
         this.LblLoadBackupInfo.Size = new System.Drawing.Size(328, 56);
         this.LblLoadBackupInfo.TabIndex = 14;
         this.LblLoadBackupInfo.Text = "Falls nach der Installation Ihres letzen Updates/Servicedatei Ihre Briefpapier Einstellungen verlorengegangen sind, dann können Sie eine von uns erstellte Sicherung Ihrer Einstellungen laden.";
         this.LblLoadBackupInfo.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
         // 
         // BtnLoadBackup
         // 
         this.BtnLoadBackup.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
         this.BtnLoadBackup.Location = new System.Drawing.Point(36, 247);
         this.BtnLoadBackup.Name = "BtnLoadBackup";
         this.BtnLoadBackup.Size = new System.Drawing.Size(229, 39);
         this.BtnLoadBackup.Splitter = false;
         this.BtnLoadBackup.TabIndex = 2;
         this.BtnLoadBackup.Values.Text = "Sicherung laden...";
         // 
         // LblInfo2
         // 
         this.LblInfo2.BackColor = System.Drawing.Color.Transparent;
         this.LblInfo2.Location = new System.Drawing.Point(33, 23);
         this.LblInfo2.Name = "LblInfo2";
         this.LblInfo2.Size = new System.Drawing.Size(328, 79);
         this.LblInfo2.TabIndex = 13;
         this.LblInfo2.Text = "Damit Sie die erweiterten Einstellungen verändern können\r\nmüssen Sie sich mit dem Berichtsdesigner vertraut machen.\r\n\r\nBitte lesen Sie dazu unbedingt das entsprechende Kapitel im Handbuch.\r\n";
         // 
         // BtnReset
         // 
         this.BtnReset.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
         this.BtnReset.Location = new System.Drawing.Point(36, 135);
         this.BtnReset.Name = "BtnReset";
         this.BtnReset.Size = new System.Drawing.Size(229, 28);
         this.BtnReset.TabIndex = 1;
         this.BtnReset.Values.Image = Properties.Resources.Undo_16;
         this.BtnReset.Values.Text = "Auf Grundeinstellung zurücksetzen";
         this.BtnReset.Click += new System.EventHandler(this.BtnReset_Click);
         // 
         // BtnEdit
         // 
         this.BtnEdit.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
         this.BtnEdit.Location = new System.Drawing.Point(36, 102);
         this.BtnEdit.Name = "BtnEdit";
         this.BtnEdit.Size = new System.Drawing.Size(229, 28);
         this.BtnEdit.TabIndex = 0;
         this.BtnEdit.Values.Image = Properties.Resources.FileEdit_16;
         this.BtnEdit.Values.Text = "Bearbeiten";
         this.BtnEdit.Click += new System.EventHandler(this.BtnEdit_Click);
         // 
         // CBxBerichtstypen
         // 
         this.CBxBerichtstypen.AlwaysActive = false;
         this.CBxBerichtstypen.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
         this.CBxBerichtstypen.DropDownWidth = 170;
         this.CBxBerichtstypen.FormattingEnabled = false;
         this.CBxBerichtstypen.Items.AddRange(new object[] {
            "Listentypen",
            "Kartentypen"});
         this.CBxBerichtstypen.Location = new System.Drawing.Point(51, 92);
         this.CBxBerichtstypen.MarkTextOnEnter = true;
         this.CBxBerichtstypen.Name = "CBxBerichtstypen";
         this.CBxBerichtstypen.ProvidedInfo = "";
         this.CBxBerichtstypen.ShowEditButton = false;
         this.CBxBerichtstypen.Size = new System.Drawing.Size(35, 20);
         this.CBxBerichtstypen.TabIndex = 8;
         this.CBxBerichtstypen.TabOnEnterKey = true;
         // 
         // GrpPreview
         // 
         this.GrpPreview.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
         this.GrpPreview.GroupBackStyle = PaletteBackStyle.ControlClient;
         this.GrpPreview.GroupBorderStyle = PaletteBorderStyle.ControlGroupBox;
         this.GrpPreview.Location = new System.Drawing.Point(71, 90);
         this.GrpPreview.Name = "GrpPreview";
         // 
         // GrpPreview.Panel
         // 
         this.GrpPreview.Panel.Controls.Add(this.okLogoBox1);
         this.GrpPreview.Panel.Padding = new System.Windows.Forms.Padding(5, 0, 5, 0);
         this.GrpPreview.Size = new System.Drawing.Size(290, 91);
         this.GrpPreview.StateNormal.Border.DrawBorders = PaletteDrawBorders.All;
         this.GrpPreview.StateNormal.Border.Rounding = 3;
         this.GrpPreview.TabIndex = 2;
         this.GrpPreview.Visible = false;
         // 
         // okLogoBox1
         // 
         this.okLogoBox1.BackColor = System.Drawing.Color.Transparent;
         this.okLogoBox1.Dock = System.Windows.Forms.DockStyle.Fill;
         this.okLogoBox1.ErrorImage = null;
         this.okLogoBox1.InitialImage = null;
         this.okLogoBox1.Location = new System.Drawing.Point(5, 0);
         this.okLogoBox1.Margin = new System.Windows.Forms.Padding(0);
         this.okLogoBox1.Name = "okLogoBox1";
         this.okLogoBox1.Size = new System.Drawing.Size(276, 87);
         this.okLogoBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
         this.okLogoBox1.TabIndex = 9;
         this.okLogoBox1.TabStop = false;
         // 
         // LblBriefpapierTypInfo
         // 
         this.LblBriefpapierTypInfo.AutoSize = true;
         this.LblBriefpapierTypInfo.BackColor = System.Drawing.Color.Transparent;
         this.LblBriefpapierTypInfo.Location = new System.Drawing.Point(75, 83);
         this.LblBriefpapierTypInfo.Name = "LblBriefpapierTypInfo";
         this.LblBriefpapierTypInfo.Size = new System.Drawing.Size(285, 13);
         this.LblBriefpapierTypInfo.TabIndex = 11;
         this.LblBriefpapierTypInfo.Text = "Wählen Sie das Briefpapier aus, das Sie bearbeiten wollen:";
         // 
         // HGpEinstellungen
         // 
         this.HGpEinstellungen.HeaderVisibleSecondary = false;
         this.HGpEinstellungen.Location = new System.Drawing.Point(13, 19);
         this.HGpEinstellungen.Name = "HGpEinstellungen";
         // 
         // HGpEinstellungen.Panel
         // 
         this.HGpEinstellungen.Panel.Controls.Add(this.GrpAbsLogo);
         this.HGpEinstellungen.Panel.Controls.Add(this.GrpAbsAdr);
         this.HGpEinstellungen.Panel.Controls.Add(this.GrpEmpfAdr);
         this.HGpEinstellungen.Panel.Controls.Add(this.GrpLochFaltMarkierung);
         this.HGpEinstellungen.Panel.Controls.Add(this.GrpLinienstärken);
         this.HGpEinstellungen.Panel.Controls.Add(this.GrpRaender);
         this.HGpEinstellungen.Size = new System.Drawing.Size(477, 609);
         this.HGpEinstellungen.TabIndex = 0;
         this.HGpEinstellungen.ValuesPrimary.Heading = "Einstellungen";
         this.HGpEinstellungen.ValuesPrimary.Image = null;
         // 
         // GrpAbsLogo
         // 
         this.GrpAbsLogo.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
         this.GrpAbsLogo.BackColor = System.Drawing.Color.Transparent;
         this.GrpAbsLogo.Controls.Add(this.opLogoFixedHandling);
         this.GrpAbsLogo.Controls.Add(this.opLogoDefaultHandling);
         this.GrpAbsLogo.Controls.Add(this.LogoBreite);
         this.GrpAbsLogo.Controls.Add(this.LblLogoOben);
         this.GrpAbsLogo.Controls.Add(this.LogoRechts);
         this.GrpAbsLogo.Controls.Add(this.LblLogoBreite);
         this.GrpAbsLogo.Controls.Add(this.LogoHoehe);
         this.GrpAbsLogo.Controls.Add(this.LblLogoHoehe);
         this.GrpAbsLogo.Controls.Add(this.LogoOben);
         this.GrpAbsLogo.Controls.Add(this.LblLogoRechts);
         this.GrpAbsLogo.ImeMode = System.Windows.Forms.ImeMode.On;
         this.GrpAbsLogo.Location = new System.Drawing.Point(19, 303);
         this.GrpAbsLogo.Name = "GrpAbsLogo";
         this.GrpAbsLogo.Size = new System.Drawing.Size(438, 148);
         this.GrpAbsLogo.TabIndex = 3;
         this.GrpAbsLogo.TabStop = false;
         this.GrpAbsLogo.Text = "Absender (eigene Daten) - Logo";
         // 
         // opLogoFixedHandling
         // 
         this.opLogoFixedHandling.Location = new System.Drawing.Point(29, 52);
         this.opLogoFixedHandling.Name = "opLogoFixedHandling";
         this.opLogoFixedHandling.Size = new System.Drawing.Size(306, 16);
         this.opLogoFixedHandling.TabIndex = 1;
         this.opLogoFixedHandling.Values.Text = "Feste Logogröße verwenden. Das Logo wird eingepasst.";
         // 
         // opLogoDefaultHandling
         // 
         this.opLogoDefaultHandling.Location = new System.Drawing.Point(29, 27);
         this.opLogoDefaultHandling.Name = "opLogoDefaultHandling";
         this.opLogoDefaultHandling.Size = new System.Drawing.Size(393, 16);
         this.opLogoDefaultHandling.TabIndex = 0;
         this.opLogoDefaultHandling.Values.Text = "Logogröße automatisch aus DPI Einstellung in eigenen Daten bestimmen.";
         // 
         // LogoBreite
         // 
         this.LogoBreite.AlwaysActive = false;
         this.LogoBreite.Location = new System.Drawing.Point(364, 92);
         this.LogoBreite.MarkTextOnEnter = true;
         this.LogoBreite.Maximum = new decimal(new int[] { 200, 0, 0, 0 });
         this.LogoBreite.Minimum = new decimal(new int[] { 20, 0, 0, 0 });
         this.LogoBreite.Name = "LogoBreite";
         this.LogoBreite.ProvidedInfo = "";
         this.LogoBreite.Size = new System.Drawing.Size(54, 19);
         this.LogoBreite.TabIndex = 4;
         this.LogoBreite.TabOnEnterKey = true;
         this.LogoBreite.Value = new decimal(new int[] { 20, 0, 0, 0 });
         // 
         // LblLogoOben
         // 
         this.LblLogoOben.BackColor = System.Drawing.Color.Transparent;
         this.LblLogoOben.Location = new System.Drawing.Point(18, 92);
         this.LblLogoOben.Name = "LblLogoOben";
         this.LblLogoOben.Size = new System.Drawing.Size(129, 19);
         this.LblLogoOben.TabIndex = 0;
         this.LblLogoOben.Text = "Abstand von Oben:";
         this.LblLogoOben.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
         // 
         // LogoRechts
         // 
         this.LogoRechts.AlwaysActive = false;
         this.LogoRechts.Location = new System.Drawing.Point(153, 116);
         this.LogoRechts.MarkTextOnEnter = true;
         this.LogoRechts.Maximum = new decimal(new int[] { 200, 0, 0, 0 });
         this.LogoRechts.Name = "LogoRechts";
         this.LogoRechts.ProvidedInfo = "";
         this.LogoRechts.Size = new System.Drawing.Size(54, 19);
         this.LogoRechts.TabIndex = 3;
         this.LogoRechts.TabOnEnterKey = true;
         // 
         // LblLogoBreite
         // 
         this.LblLogoBreite.BackColor = System.Drawing.Color.Transparent;
         this.LblLogoBreite.Location = new System.Drawing.Point(227, 92);
         this.LblLogoBreite.Name = "LblLogoBreite";
         this.LblLogoBreite.Size = new System.Drawing.Size(131, 19);
         this.LblLogoBreite.TabIndex = 14;
         this.LblLogoBreite.Text = "Breite:";
         this.LblLogoBreite.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
         // 
         // LogoHoehe
         // 
         this.LogoHoehe.AlwaysActive = false;
         this.LogoHoehe.Location = new System.Drawing.Point(364, 116);
         this.LogoHoehe.MarkTextOnEnter = true;
         this.LogoHoehe.Maximum = new decimal(new int[] { 300, 0, 0, 0 });
         this.LogoHoehe.Minimum = new decimal(new int[] { 20, 0, 0, 0 });
         this.LogoHoehe.Name = "LogoHoehe";
         this.LogoHoehe.ProvidedInfo = "";
         this.LogoHoehe.Size = new System.Drawing.Size(54, 19);
         this.LogoHoehe.TabIndex = 5;
         this.LogoHoehe.TabOnEnterKey = true;
         this.LogoHoehe.Value = new decimal(new int[] { 20, 0, 0, 0 });
         // 
         // LblLogoHoehe
         // 
         this.LblLogoHoehe.BackColor = System.Drawing.Color.Transparent;
         this.LblLogoHoehe.Location = new System.Drawing.Point(224, 116);
         this.LblLogoHoehe.Name = "LblLogoHoehe";
         this.LblLogoHoehe.Size = new System.Drawing.Size(134, 19);
         this.LblLogoHoehe.TabIndex = 15;
         this.LblLogoHoehe.Text = "Höhe:";
         this.LblLogoHoehe.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
         // 
         // LogoOben
         // 
         this.LogoOben.AlwaysActive = false;
         this.LogoOben.Location = new System.Drawing.Point(153, 92);
         this.LogoOben.MarkTextOnEnter = true;
         this.LogoOben.Name = "LogoOben";
         this.LogoOben.ProvidedInfo = "";
         this.LogoOben.Size = new System.Drawing.Size(54, 19);
         this.LogoOben.TabIndex = 2;
         this.LogoOben.TabOnEnterKey = true;
         // 
         // LblLogoRechts
         // 
         this.LblLogoRechts.BackColor = System.Drawing.Color.Transparent;
         this.LblLogoRechts.Location = new System.Drawing.Point(21, 116);
         this.LblLogoRechts.Name = "LblLogoRechts";
         this.LblLogoRechts.Size = new System.Drawing.Size(126, 19);
         this.LblLogoRechts.TabIndex = 16;
         this.LblLogoRechts.Text = "Abstand von Rechts:";
         this.LblLogoRechts.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
         // 
         // GrpAbsAdr
         // 
         this.GrpAbsAdr.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
         this.GrpAbsAdr.BackColor = System.Drawing.Color.Transparent;
         this.GrpAbsAdr.Controls.Add(this.AbsBreite);
         this.GrpAbsAdr.Controls.Add(this.LblAbsOben);
         this.GrpAbsAdr.Controls.Add(this.AbsRechts);
         this.GrpAbsAdr.Controls.Add(this.LblAbsBreite);
         this.GrpAbsAdr.Controls.Add(this.AbsHoehe);
         this.GrpAbsAdr.Controls.Add(this.LblAbsHoehe);
         this.GrpAbsAdr.Controls.Add(this.AbsOben);
         this.GrpAbsAdr.Controls.Add(this.LblAbsRechts);
         this.GrpAbsAdr.ImeMode = System.Windows.Forms.ImeMode.On;
         this.GrpAbsAdr.Location = new System.Drawing.Point(19, 219);
         this.GrpAbsAdr.Name = "GrpAbsAdr";
         this.GrpAbsAdr.Size = new System.Drawing.Size(438, 78);
         this.GrpAbsAdr.TabIndex = 2;
         this.GrpAbsAdr.TabStop = false;
         this.GrpAbsAdr.Text = "Absender (eigene Daten) - Adressfeld";
         // 
         // AbsBreite
         // 
         this.AbsBreite.AlwaysActive = false;
         this.AbsBreite.Location = new System.Drawing.Point(364, 21);
         this.AbsBreite.MarkTextOnEnter = true;
         this.AbsBreite.Minimum = new decimal(new int[] { 50, 0, 0, 0 });
         this.AbsBreite.Name = "AbsBreite";
         this.AbsBreite.ProvidedInfo = "";
         this.AbsBreite.Size = new System.Drawing.Size(54, 19);
         this.AbsBreite.TabIndex = 2;
         this.AbsBreite.TabOnEnterKey = true;
         this.AbsBreite.Value = new decimal(new int[] { 50, 0, 0, 0 });
         // 
         // LblAbsOben
         // 
         this.LblAbsOben.BackColor = System.Drawing.Color.Transparent;
         this.LblAbsOben.Location = new System.Drawing.Point(9, 21);
         this.LblAbsOben.Name = "LblAbsOben";
         this.LblAbsOben.Size = new System.Drawing.Size(138, 19);
         this.LblAbsOben.TabIndex = 18;
         this.LblAbsOben.Text = "Abstand von Oben:";
         this.LblAbsOben.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
         // 
         // AbsRechts
         // 
         this.AbsRechts.AlwaysActive = false;
         this.AbsRechts.Location = new System.Drawing.Point(153, 45);
         this.AbsRechts.MarkTextOnEnter = true;
         this.AbsRechts.Maximum = new decimal(new int[] { 200, 0, 0, 0 });
         this.AbsRechts.Name = "AbsRechts";
         this.AbsRechts.ProvidedInfo = "";
         this.AbsRechts.Size = new System.Drawing.Size(54, 19);
         this.AbsRechts.TabIndex = 1;
         this.AbsRechts.TabOnEnterKey = true;
         // 
         // LblAbsBreite
         // 
         this.LblAbsBreite.BackColor = System.Drawing.Color.Transparent;
         this.LblAbsBreite.Location = new System.Drawing.Point(221, 21);
         this.LblAbsBreite.Name = "LblAbsBreite";
         this.LblAbsBreite.Size = new System.Drawing.Size(137, 19);
         this.LblAbsBreite.TabIndex = 22;
         this.LblAbsBreite.Text = "Breite:";
         this.LblAbsBreite.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
         // 
         // AbsHoehe
         // 
         this.AbsHoehe.AlwaysActive = false;
         this.AbsHoehe.Location = new System.Drawing.Point(364, 45);
         this.AbsHoehe.MarkTextOnEnter = true;
         this.AbsHoehe.Minimum = new decimal(new int[] { 50, 0, 0, 0 });
         this.AbsHoehe.Name = "AbsHoehe";
         this.AbsHoehe.ProvidedInfo = "";
         this.AbsHoehe.Size = new System.Drawing.Size(54, 19);
         this.AbsHoehe.TabIndex = 3;
         this.AbsHoehe.TabOnEnterKey = true;
         this.AbsHoehe.Value = new decimal(new int[] { 50, 0, 0, 0 });
         // 
         // LblAbsHoehe
         // 
         this.LblAbsHoehe.BackColor = System.Drawing.Color.Transparent;
         this.LblAbsHoehe.Location = new System.Drawing.Point(213, 45);
         this.LblAbsHoehe.Name = "LblAbsHoehe";
         this.LblAbsHoehe.Size = new System.Drawing.Size(145, 19);
         this.LblAbsHoehe.TabIndex = 23;
         this.LblAbsHoehe.Text = "Höhe:";
         this.LblAbsHoehe.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
         // 
         // AbsOben
         // 
         this.AbsOben.AlwaysActive = false;
         this.AbsOben.Location = new System.Drawing.Point(153, 21);
         this.AbsOben.MarkTextOnEnter = true;
         this.AbsOben.Maximum = new decimal(new int[] { 50, 0, 0, 0 });
         this.AbsOben.Name = "AbsOben";
         this.AbsOben.ProvidedInfo = "";
         this.AbsOben.Size = new System.Drawing.Size(54, 19);
         this.AbsOben.TabIndex = 0;
         this.AbsOben.TabOnEnterKey = true;
         // 
         // LblAbsRechts
         // 
         this.LblAbsRechts.BackColor = System.Drawing.Color.Transparent;
         this.LblAbsRechts.Location = new System.Drawing.Point(6, 45);
         this.LblAbsRechts.Name = "LblAbsRechts";
         this.LblAbsRechts.Size = new System.Drawing.Size(141, 19);
         this.LblAbsRechts.TabIndex = 24;
         this.LblAbsRechts.Text = "Abstand von Rechts:";
         this.LblAbsRechts.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
         // 
         // GrpEmpfAdr
         // 
         this.GrpEmpfAdr.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
         this.GrpEmpfAdr.BackColor = System.Drawing.Color.Transparent;
         this.GrpEmpfAdr.Controls.Add(this.EmpBreite);
         this.GrpEmpfAdr.Controls.Add(this.LblEmpOben);
         this.GrpEmpfAdr.Controls.Add(this.EmpLinks);
         this.GrpEmpfAdr.Controls.Add(this.LblEmpBreite);
         this.GrpEmpfAdr.Controls.Add(this.EmpHoehe);
         this.GrpEmpfAdr.Controls.Add(this.LblEmpHoehe);
         this.GrpEmpfAdr.Controls.Add(this.EmpOben);
         this.GrpEmpfAdr.Controls.Add(this.LblEmpLinks);
         this.GrpEmpfAdr.ImeMode = System.Windows.Forms.ImeMode.On;
         this.GrpEmpfAdr.Location = new System.Drawing.Point(19, 135);
         this.GrpEmpfAdr.Name = "GrpEmpfAdr";
         this.GrpEmpfAdr.Size = new System.Drawing.Size(438, 78);
         this.GrpEmpfAdr.TabIndex = 1;
         this.GrpEmpfAdr.TabStop = false;
         this.GrpEmpfAdr.Text = "Empfänger - Adressfeld";
         // 
         // EmpBreite
         // 
         this.EmpBreite.AlwaysActive = false;
         this.EmpBreite.Location = new System.Drawing.Point(364, 21);
         this.EmpBreite.MarkTextOnEnter = true;
         this.EmpBreite.Maximum = new decimal(new int[] { 90, 0, 0, 0 });
         this.EmpBreite.Minimum = new decimal(new int[] { 70, 0, 0, 0 });
         this.EmpBreite.Name = "EmpBreite";
         this.EmpBreite.ProvidedInfo = "";
         this.EmpBreite.Size = new System.Drawing.Size(54, 19);
         this.EmpBreite.TabIndex = 2;
         this.EmpBreite.TabOnEnterKey = true;
         this.EmpBreite.Value = new decimal(new int[] { 70, 0, 0, 0 });
         // 
         // LblEmpOben
         // 
         this.LblEmpOben.BackColor = System.Drawing.Color.Transparent;
         this.LblEmpOben.Location = new System.Drawing.Point(9, 21);
         this.LblEmpOben.Name = "LblEmpOben";
         this.LblEmpOben.Size = new System.Drawing.Size(138, 19);
         this.LblEmpOben.TabIndex = 0;
         this.LblEmpOben.Text = "Abstand von Oben:";
         this.LblEmpOben.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
         // 
         // EmpLinks
         // 
         this.EmpLinks.AlwaysActive = false;
         this.EmpLinks.Location = new System.Drawing.Point(153, 45);
         this.EmpLinks.MarkTextOnEnter = true;
         this.EmpLinks.Maximum = new decimal(new int[] { 200, 0, 0, 0 });
         this.EmpLinks.Name = "EmpLinks";
         this.EmpLinks.ProvidedInfo = "";
         this.EmpLinks.Size = new System.Drawing.Size(54, 19);
         this.EmpLinks.TabIndex = 1;
         this.EmpLinks.TabOnEnterKey = true;
         this.EmpLinks.Value = new decimal(new int[] { 20, 0, 0, 0 });
         // 
         // LblEmpBreite
         // 
         this.LblEmpBreite.BackColor = System.Drawing.Color.Transparent;
         this.LblEmpBreite.Location = new System.Drawing.Point(221, 21);
         this.LblEmpBreite.Name = "LblEmpBreite";
         this.LblEmpBreite.Size = new System.Drawing.Size(137, 19);
         this.LblEmpBreite.TabIndex = 14;
         this.LblEmpBreite.Text = "Breite:";
         this.LblEmpBreite.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
         // 
         // EmpHoehe
         // 
         this.EmpHoehe.AlwaysActive = false;
         this.EmpHoehe.Location = new System.Drawing.Point(364, 45);
         this.EmpHoehe.MarkTextOnEnter = true;
         this.EmpHoehe.Maximum = new decimal(new int[] { 50, 0, 0, 0 });
         this.EmpHoehe.Minimum = new decimal(new int[] { 30, 0, 0, 0 });
         this.EmpHoehe.Name = "EmpHoehe";
         this.EmpHoehe.ProvidedInfo = "";
         this.EmpHoehe.Size = new System.Drawing.Size(54, 19);
         this.EmpHoehe.TabIndex = 3;
         this.EmpHoehe.TabOnEnterKey = true;
         this.EmpHoehe.Value = new decimal(new int[] { 30, 0, 0, 0 });
         // 
         // LblEmpHoehe
         // 
         this.LblEmpHoehe.BackColor = System.Drawing.Color.Transparent;
         this.LblEmpHoehe.Location = new System.Drawing.Point(213, 45);
         this.LblEmpHoehe.Name = "LblEmpHoehe";
         this.LblEmpHoehe.Size = new System.Drawing.Size(145, 19);
         this.LblEmpHoehe.TabIndex = 15;
         this.LblEmpHoehe.Text = "Höhe:";
         this.LblEmpHoehe.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
         // 
         // EmpOben
         // 
         this.EmpOben.AlwaysActive = false;
         this.EmpOben.Location = new System.Drawing.Point(153, 21);
         this.EmpOben.MarkTextOnEnter = true;
         this.EmpOben.Maximum = new decimal(new int[] { 65, 0, 0, 0 });
         this.EmpOben.Minimum = new decimal(new int[] { 35, 0, 0, 0 });
         this.EmpOben.Name = "EmpOben";
         this.EmpOben.ProvidedInfo = "";
         this.EmpOben.Size = new System.Drawing.Size(54, 19);
         this.EmpOben.TabIndex = 0;
         this.EmpOben.TabOnEnterKey = true;
         this.EmpOben.Value = new decimal(new int[] { 48, 0, 0, 0 });
         // 
         // LblEmpLinks
         // 
         this.LblEmpLinks.BackColor = System.Drawing.Color.Transparent;
         this.LblEmpLinks.Location = new System.Drawing.Point(6, 45);
         this.LblEmpLinks.Name = "LblEmpLinks";
         this.LblEmpLinks.Size = new System.Drawing.Size(141, 19);
         this.LblEmpLinks.TabIndex = 16;
         this.LblEmpLinks.Text = "Abstand von Links:";
         this.LblEmpLinks.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
         // 
         // GrpLochFaltMarkierung
         // 
         this.GrpLochFaltMarkierung.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
         this.GrpLochFaltMarkierung.BackColor = System.Drawing.Color.Transparent;
         this.GrpLochFaltMarkierung.Controls.Add(this.CBxLochFaltMarkierung);
         this.GrpLochFaltMarkierung.ImeMode = System.Windows.Forms.ImeMode.On;
         this.GrpLochFaltMarkierung.Location = new System.Drawing.Point(19, 520);
         this.GrpLochFaltMarkierung.Name = "GrpLochFaltMarkierung";
         this.GrpLochFaltMarkierung.Size = new System.Drawing.Size(438, 47);
         this.GrpLochFaltMarkierung.TabIndex = 5;
         this.GrpLochFaltMarkierung.TabStop = false;
         this.GrpLochFaltMarkierung.Text = "Falt bzw. Lochermarkierungen";
         // 
         // CBxLochFaltMarkierung
         // 
         this.CBxLochFaltMarkierung.Location = new System.Drawing.Point(59, 21);
         this.CBxLochFaltMarkierung.Name = "CBxLochFaltMarkierung";
         this.CBxLochFaltMarkierung.Size = new System.Drawing.Size(290, 16);
         this.CBxLochFaltMarkierung.TabIndex = 0;
         this.CBxLochFaltMarkierung.Values.Text = "Falt, bzw. Lochermarkierung im Ausdruck verwenden";
         // 
         // GrpLinienstärken
         // 
         this.GrpLinienstärken.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
         this.GrpLinienstärken.BackColor = System.Drawing.Color.Transparent;
         this.GrpLinienstärken.Controls.Add(this.LblLinienstärkeDünn);
         this.GrpLinienstärken.Controls.Add(this.txtLinienstaerkeDick);
         this.GrpLinienstärken.Controls.Add(this.txtLinienstaerkeDuenn);
         this.GrpLinienstärken.Controls.Add(this.LblLinienstärkeDick);
         this.GrpLinienstärken.ImeMode = System.Windows.Forms.ImeMode.On;
         this.GrpLinienstärken.Location = new System.Drawing.Point(19, 463);
         this.GrpLinienstärken.Name = "GrpLinienstärken";
         this.GrpLinienstärken.Size = new System.Drawing.Size(438, 52);
         this.GrpLinienstärken.TabIndex = 4;
         this.GrpLinienstärken.TabStop = false;
         this.GrpLinienstärken.Text = "Linienstärken (mm)";
         // 
         // LblLinienstärkeDünn
         // 
         this.LblLinienstärkeDünn.BackColor = System.Drawing.Color.Transparent;
         this.LblLinienstärkeDünn.Location = new System.Drawing.Point(17, 21);
         this.LblLinienstärkeDünn.Name = "LblLinienstärkeDünn";
         this.LblLinienstärkeDünn.Size = new System.Drawing.Size(129, 19);
         this.LblLinienstärkeDünn.TabIndex = 13;
         this.LblLinienstärkeDünn.Text = "Dünn:";
         this.LblLinienstärkeDünn.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
         // 
         // txtLinienstaerkeDick
         // 
         this.txtLinienstaerkeDick.AlwaysActive = false;
         this.txtLinienstaerkeDick.DecimalPlaces = 1;
         this.txtLinienstaerkeDick.Increment = new decimal(new int[] { 1, 0, 0, 65536 });
         this.txtLinienstaerkeDick.Location = new System.Drawing.Point(363, 21);
         this.txtLinienstaerkeDick.MarkTextOnEnter = true;
         this.txtLinienstaerkeDick.Maximum = new decimal(new int[] { 1, 0, 0, 0 });
         this.txtLinienstaerkeDick.Name = "txtLinienstaerkeDick";
         this.txtLinienstaerkeDick.ProvidedInfo = "";
         this.txtLinienstaerkeDick.Size = new System.Drawing.Size(54, 19);
         this.txtLinienstaerkeDick.TabIndex = 1;
         this.txtLinienstaerkeDick.TabOnEnterKey = true;
         // 
         // txtLinienstaerkeDuenn
         // 
         this.txtLinienstaerkeDuenn.AlwaysActive = false;
         this.txtLinienstaerkeDuenn.DecimalPlaces = 1;
         this.txtLinienstaerkeDuenn.Increment = new decimal(new int[] { 1, 0, 0, 65536 });
         this.txtLinienstaerkeDuenn.Location = new System.Drawing.Point(152, 21);
         this.txtLinienstaerkeDuenn.MarkTextOnEnter = true;
         this.txtLinienstaerkeDuenn.Maximum = new decimal(new int[] { 1, 0, 0, 0 });
         this.txtLinienstaerkeDuenn.Name = "txtLinienstaerkeDuenn";
         this.txtLinienstaerkeDuenn.ProvidedInfo = "";
         this.txtLinienstaerkeDuenn.Size = new System.Drawing.Size(54, 19);
         this.txtLinienstaerkeDuenn.TabIndex = 0;
         this.txtLinienstaerkeDuenn.TabOnEnterKey = true;
         // 
         // LblLinienstärkeDick
         // 
         this.LblLinienstärkeDick.BackColor = System.Drawing.Color.Transparent;
         this.LblLinienstärkeDick.Location = new System.Drawing.Point(229, 21);
         this.LblLinienstärkeDick.Name = "LblLinienstärkeDick";
         this.LblLinienstärkeDick.Size = new System.Drawing.Size(128, 19);
         this.LblLinienstärkeDick.TabIndex = 16;
         this.LblLinienstärkeDick.Text = "Dick:";
         this.LblLinienstärkeDick.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
         // 
         // GrpRaender
         // 
         this.GrpRaender.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
         this.GrpRaender.BackColor = System.Drawing.Color.Transparent;
         this.GrpRaender.Controls.Add(this.txtObererRandAbSeite2);
         this.GrpRaender.Controls.Add(this.LblObererRandAbSeite2);
         this.GrpRaender.Controls.Add(this.txtRandUnten);
         this.GrpRaender.Controls.Add(this.LblRandOben);
         this.GrpRaender.Controls.Add(this.txtRandLinks);
         this.GrpRaender.Controls.Add(this.LblRandUnten);
         this.GrpRaender.Controls.Add(this.txtRandRechts);
         this.GrpRaender.Controls.Add(this.LblRandRechts);
         this.GrpRaender.Controls.Add(this.txtRandOben);
         this.GrpRaender.Controls.Add(this.LblRandLinks);
         this.GrpRaender.ImeMode = System.Windows.Forms.ImeMode.On;
         this.GrpRaender.Location = new System.Drawing.Point(19, 17);
         this.GrpRaender.Name = "GrpRaender";
         this.GrpRaender.Size = new System.Drawing.Size(438, 112);
         this.GrpRaender.TabIndex = 0;
         this.GrpRaender.TabStop = false;
         this.GrpRaender.Text = "Äussere Ränder (mm)";
         // 
         // txtObererRandAbSeite2
         // 
         this.txtObererRandAbSeite2.AlwaysActive = false;
         this.txtObererRandAbSeite2.Location = new System.Drawing.Point(363, 78);
         this.txtObererRandAbSeite2.MarkTextOnEnter = true;
         this.txtObererRandAbSeite2.Name = "txtObererRandAbSeite2";
         this.txtObererRandAbSeite2.ProvidedInfo = "";
         this.txtObererRandAbSeite2.Size = new System.Drawing.Size(54, 19);
         this.txtObererRandAbSeite2.TabIndex = 4;
         this.txtObererRandAbSeite2.TabOnEnterKey = true;
         // 
         // LblObererRandAbSeite2
         // 
         this.LblObererRandAbSeite2.BackColor = System.Drawing.Color.Transparent;
         this.LblObererRandAbSeite2.Location = new System.Drawing.Point(133, 78);
         this.LblObererRandAbSeite2.Name = "LblObererRandAbSeite2";
         this.LblObererRandAbSeite2.Size = new System.Drawing.Size(224, 19);
         this.LblObererRandAbSeite2.TabIndex = 18;
         this.LblObererRandAbSeite2.Text = "Oberer zusätzlicher Rand ab Druckseite 2:";
         this.LblObererRandAbSeite2.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
         // 
         // txtRandUnten
         // 
         this.txtRandUnten.AlwaysActive = false;
         this.txtRandUnten.Location = new System.Drawing.Point(363, 21);
         this.txtRandUnten.MarkTextOnEnter = true;
         this.txtRandUnten.Maximum = new decimal(new int[] { 50, 0, 0, 0 });
         this.txtRandUnten.Name = "txtRandUnten";
         this.txtRandUnten.ProvidedInfo = "";
         this.txtRandUnten.Size = new System.Drawing.Size(54, 19);
         this.txtRandUnten.TabIndex = 2;
         this.txtRandUnten.TabOnEnterKey = true;
         // 
         // LblRandOben
         // 
         this.LblRandOben.BackColor = System.Drawing.Color.Transparent;
         this.LblRandOben.Location = new System.Drawing.Point(11, 21);
         this.LblRandOben.Name = "LblRandOben";
         this.LblRandOben.Size = new System.Drawing.Size(135, 19);
         this.LblRandOben.TabIndex = 0;
         this.LblRandOben.Text = "Oben:";
         this.LblRandOben.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
         // 
         // txtRandLinks
         // 
         this.txtRandLinks.AlwaysActive = false;
         this.txtRandLinks.Location = new System.Drawing.Point(152, 45);
         this.txtRandLinks.MarkTextOnEnter = true;
         this.txtRandLinks.Maximum = new decimal(new int[] { 50, 0, 0, 0 });
         this.txtRandLinks.Name = "txtRandLinks";
         this.txtRandLinks.ProvidedInfo = "";
         this.txtRandLinks.Size = new System.Drawing.Size(54, 19);
         this.txtRandLinks.TabIndex = 1;
         this.txtRandLinks.TabOnEnterKey = true;
         // 
         // LblRandUnten
         // 
         this.LblRandUnten.BackColor = System.Drawing.Color.Transparent;
         this.LblRandUnten.Location = new System.Drawing.Point(223, 21);
         this.LblRandUnten.Name = "LblRandUnten";
         this.LblRandUnten.Size = new System.Drawing.Size(134, 19);
         this.LblRandUnten.TabIndex = 14;
         this.LblRandUnten.Text = "Unten:";
         this.LblRandUnten.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
         // 
         // txtRandRechts
         // 
         this.txtRandRechts.AlwaysActive = false;
         this.txtRandRechts.Location = new System.Drawing.Point(363, 45);
         this.txtRandRechts.MarkTextOnEnter = true;
         this.txtRandRechts.Maximum = new decimal(new int[] { 50, 0, 0, 0 });
         this.txtRandRechts.Name = "txtRandRechts";
         this.txtRandRechts.ProvidedInfo = "";
         this.txtRandRechts.Size = new System.Drawing.Size(54, 19);
         this.txtRandRechts.TabIndex = 3;
         this.txtRandRechts.TabOnEnterKey = true;
         // 
         // LblRandRechts
         // 
         this.LblRandRechts.BackColor = System.Drawing.Color.Transparent;
         this.LblRandRechts.Location = new System.Drawing.Point(226, 45);
         this.LblRandRechts.Name = "LblRandRechts";
         this.LblRandRechts.Size = new System.Drawing.Size(131, 19);
         this.LblRandRechts.TabIndex = 15;
         this.LblRandRechts.Text = "Rechts:";
         this.LblRandRechts.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
         // 
         // txtRandOben
         // 
         this.txtRandOben.AlwaysActive = false;
         this.txtRandOben.Location = new System.Drawing.Point(152, 21);
         this.txtRandOben.MarkTextOnEnter = true;
         this.txtRandOben.Maximum = new decimal(new int[] { 80, 0, 0, 0 });
         this.txtRandOben.Name = "txtRandOben";
         this.txtRandOben.ProvidedInfo = "";
         this.txtRandOben.Size = new System.Drawing.Size(54, 19);
         this.txtRandOben.TabIndex = 0;
         this.txtRandOben.TabOnEnterKey = true;
         // 
         // LblRandLinks
         // 
         this.LblRandLinks.BackColor = System.Drawing.Color.Transparent;
         this.LblRandLinks.Location = new System.Drawing.Point(14, 45);
         this.LblRandLinks.Name = "LblRandLinks";
         this.LblRandLinks.Size = new System.Drawing.Size(132, 19);
         this.LblRandLinks.TabIndex = 16;
         this.LblRandLinks.Text = "Links:";
         this.LblRandLinks.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
         // 
         // ReportSettings
         // 
         this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
         this.ClientSize = new System.Drawing.Size(1016, 734);
         this.CreateTabPagesMenu = false;
         this.MaskViewMode = Wo5MaskOnlyInputWindow.ViewMode.Panel;
         this.Name = "ReportSettings";
         this.Text = "WinOffice pro 5.1  -  Mandant: ";
         ((System.ComponentModel.ISupportInitialize)(this.OkNavigatorContent)).EndInit();
         this.OkNavigatorContent.ResumeLayout(false);
         ((System.ComponentModel.ISupportInitialize)(this.OkPanelContent)).EndInit();
         this.OkPanelContent.ResumeLayout(false);
         this.OkHeaderGroupMain.Panel.ResumeLayout(false);
         this.OkHeaderGroupMain.Panel.PerformLayout();
         ((System.ComponentModel.ISupportInitialize)(this.OkHeaderGroupMain)).EndInit();
         this.OkHeaderGroupMain.ResumeLayout(false);
         ((System.ComponentModel.ISupportInitialize)(this.OkPanelButtonBar)).EndInit();
         this.OkPanelButtonBar.ResumeLayout(false);
         this.SplitContainer1.Panel1.ResumeLayout(false);
         this.SplitContainer1.Panel2.ResumeLayout(false);
         ((System.ComponentModel.ISupportInitialize)(this.SplitContainer1)).EndInit();
         this.SplitContainer1.ResumeLayout(false);
         this.HGpEinstellungenInfo.Panel.ResumeLayout(false);
         ((System.ComponentModel.ISupportInitialize)(this.HGpEinstellungenInfo)).EndInit();
         this.HGpEinstellungenInfo.ResumeLayout(false);
         this.HGpBriefpapier.Panel.ResumeLayout(false);
         this.HGpBriefpapier.Panel.PerformLayout();
         ((System.ComponentModel.ISupportInitialize)(this.HGpBriefpapier)).EndInit();
         this.HGpBriefpapier.ResumeLayout(false);
         this.GrpPreview.Panel.ResumeLayout(false);
         ((System.ComponentModel.ISupportInitialize)(this.GrpPreview)).EndInit();
         this.GrpPreview.ResumeLayout(false);
         ((System.ComponentModel.ISupportInitialize)(this.okLogoBox1)).EndInit();
         this.HGpEinstellungen.Panel.ResumeLayout(false);
         ((System.ComponentModel.ISupportInitialize)(this.HGpEinstellungen)).EndInit();
         this.HGpEinstellungen.ResumeLayout(false);
         this.GrpAbsLogo.ResumeLayout(false);
         this.GrpAbsLogo.PerformLayout();
         this.GrpAbsAdr.ResumeLayout(false);
         this.GrpEmpfAdr.ResumeLayout(false);
         this.GrpLochFaltMarkierung.ResumeLayout(false);
         this.GrpLochFaltMarkierung.PerformLayout();
         this.GrpLinienstärken.ResumeLayout(false);
         this.GrpRaender.ResumeLayout(false);
         this.ResumeLayout(false);
      }

      private IxvoTia.Wo5.GUITools.OKSplitContainer SplitContainer1;
      private IxvoTia.Wo5.GUITools.OKHeaderGroupForMask HGpEinstellungen;
      private System.Windows.Forms.Label LblRandUnten;
      private System.Windows.Forms.Label LblRandOben;
      private System.Windows.Forms.Label LblRandLinks;
      private System.Windows.Forms.Label LblRandRechts;
      private IxvoTia.Wo5.GUITools.OKNumericUpDown txtRandUnten;
      private IxvoTia.Wo5.GUITools.OKNumericUpDown txtRandLinks;
      private IxvoTia.Wo5.GUITools.OKNumericUpDown txtRandRechts;
      private IxvoTia.Wo5.GUITools.OKNumericUpDown txtRandOben;
      private System.Windows.Forms.GroupBox GrpRaender;
      private IxvoTia.Wo5.GUITools.OKCommand CmdFindReplaceInReports;
      private System.Windows.Forms.GroupBox GrpLinienstärken;
      private System.Windows.Forms.Label LblLinienstärkeDünn;
      private IxvoTia.Wo5.GUITools.OKNumericUpDown txtLinienstaerkeDick;
      private IxvoTia.Wo5.GUITools.OKNumericUpDown txtLinienstaerkeDuenn;
      private System.Windows.Forms.Label LblLinienstärkeDick;
      private IxvoTia.Wo5.GUITools.OKNumericUpDown txtObererRandAbSeite2;
      private System.Windows.Forms.Label LblObererRandAbSeite2;
      private IxvoTia.Wo5.GUITools.OKHeaderGroupForMask HGpBriefpapier;
      private IxvoTia.Wo5.GUITools.OKButton BtnFindReplace;
      private IxvoTia.Wo5.GUITools.OKButton BtnReset;
      private IxvoTia.Wo5.GUITools.OKButton BtnEdit;
      private IxvoTia.Wo5.GUITools.OKCombobox CBxBerichtstypen;
      private IxvoTia.Wo5.GUITools.OKGroup GrpPreview;
      private IxvoTia.Wo5.GUITools.OKLogoBox okLogoBox1;
      private System.Windows.Forms.Label LblBriefpapierTypInfo;
      private IxvoTia.Wo5.GUITools.OKHeaderGroupForMask HGpEinstellungenInfo;
      private System.Windows.Forms.Label LblInfo1;
      private System.Windows.Forms.GroupBox GrpLochFaltMarkierung;
      private IxvoTia.Wo5.GUITools.OKCheckBox CBxLochFaltMarkierung;
      private System.Windows.Forms.Label LblInfo2;
      private System.Windows.Forms.GroupBox GrpEmpfAdr;
      private IxvoTia.Wo5.GUITools.OKNumericUpDown EmpBreite;
      private System.Windows.Forms.Label LblEmpOben;
      private IxvoTia.Wo5.GUITools.OKNumericUpDown EmpLinks;
      private System.Windows.Forms.Label LblEmpBreite;
      private IxvoTia.Wo5.GUITools.OKNumericUpDown EmpHoehe;
      private System.Windows.Forms.Label LblEmpHoehe;
      private IxvoTia.Wo5.GUITools.OKNumericUpDown EmpOben;
      private System.Windows.Forms.Label LblEmpLinks;
      private System.Windows.Forms.GroupBox GrpAbsLogo;
      private IxvoTia.Wo5.GUITools.OKNumericUpDown LogoBreite;
      private System.Windows.Forms.Label LblLogoOben;
      private IxvoTia.Wo5.GUITools.OKNumericUpDown LogoRechts;
      private System.Windows.Forms.Label LblLogoBreite;
      private IxvoTia.Wo5.GUITools.OKNumericUpDown LogoHoehe;
      private System.Windows.Forms.Label LblLogoHoehe;
      private IxvoTia.Wo5.GUITools.OKNumericUpDown LogoOben;
      private System.Windows.Forms.Label LblLogoRechts;
      private System.Windows.Forms.GroupBox GrpAbsAdr;
      private IxvoTia.Wo5.GUITools.OKRadioButton opLogoDefaultHandling;
      private IxvoTia.Wo5.GUITools.OKNumericUpDown AbsBreite;
      private System.Windows.Forms.Label LblAbsOben;
      private IxvoTia.Wo5.GUITools.OKNumericUpDown AbsRechts;
      private System.Windows.Forms.Label LblAbsBreite;
      private IxvoTia.Wo5.GUITools.OKNumericUpDown AbsHoehe;
      private System.Windows.Forms.Label LblAbsHoehe;
      private IxvoTia.Wo5.GUITools.OKNumericUpDown AbsOben;
      private System.Windows.Forms.Label LblAbsRechts;
      private IxvoTia.Wo5.GUITools.OKRadioButton opLogoFixedHandling;
      private IxvoTia.Wo5.GUITools.OKButton BtnSetToActualVersion;
      private IxvoTia.Wo5.GUITools.OKCommand CmdSetActualVersion;
      private IxvoTia.Wo5.GUITools.OKSplitButton BtnLoadBackup;
      private System.Windows.Forms.Label LblLoadBackupInfo;
   }
}
