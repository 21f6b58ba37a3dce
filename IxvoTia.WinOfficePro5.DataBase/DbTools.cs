/*
 * Builds a fixed-size 630x630 dialog with four tabbed pages (reorganize, repair, backup, restore),
 * each wiring an action button to a click handler, plus a bottom Starten/Abbrechen bar.
 */
using System.Windows.Forms;
using IxvoTia.OfficeKit.GUIBase.BaseForms;
using IxvoTia.OfficeKit.Krypton.Navigator;
using IxvoTia.OfficeKit.Krypton.Toolkit;
using IxvoTia.OfficeKit.LifetimeServices;
using IxvoTia.OfficeKit.Plugin.HandlingInterfaces;
using IxvoTia.OfficeKit.Plugin.PluginInterfaces;

namespace IxvoTia.WinOfficePro5.DataBase
{
	/// <summary>
	/// Administrator Funktionen: Datensicherung, Datenbank optimieren etc.
	/// </summary>
	public partial class DbTools : KitWindow, IModalUIPlugin, IPlugin, IPluginEqualityHandling, IKitLifetimeHandling, IModalDialogUIHandling
	{
		/// <summary>
		/// Layout is suspended on every container before any property is set and resumed only at
		/// the end, so controls are arranged once instead of after each change.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new Properties.PlaceholderResources(typeof(DbTools));
			this.SplitContainer0 = new IxvoTia.Wo5.GUITools.OKSplitContainer();
			this.OkNavigatorContent = new IxvoTia.Wo5.GUITools.OKNavigator();
			this.PageDB_Reorganize = new IxvoTia.Wo5.GUITools.OKPage();
			this.RtfDbReorganize_After = new IxvoTia.Wo5.GUITools.OKRichTextBox();
			this.RtfDbReorganize_Before = new IxvoTia.Wo5.GUITools.OKRichTextBox();
			this.BtnDB_Reorganize = new IxvoTia.Wo5.GUITools.OKButton();
			this.PageDB_MdacMsjetRepair = new IxvoTia.Wo5.GUITools.OKPage();
			this.RtfMdacMsjet_Before = new IxvoTia.Wo5.GUITools.OKRichTextBox();
			this.RtfMdacMsjet_After = new IxvoTia.Wo5.GUITools.OKRichTextBox();
			this.BtnDB_MdacMsjetRepair = new IxvoTia.Wo5.GUITools.OKButton();
			this.PageDB_Backup = new IxvoTia.Wo5.GUITools.OKPage();
			this.LblBackupNachXTagen = new IxvoTia.Wo5.GUITools.OKLabel();
			this.BackupNachXTagen = new IxvoTia.Wo5.GUITools.OKNumericUpDown();
			this.BackupBenachrichtigung = new IxvoTia.Wo5.GUITools.OKCheckBox();
			this.GrpSicherungsverzeichnis = new System.Windows.Forms.GroupBox();
			this.SetDefaultBackupDir = new IxvoTia.OfficeKit.Krypton.Toolkit.KryptonButton();
			this.InfoDirBackup = new IxvoTia.Wo5.GUITools.OKTextboxLight();
			this.ChooseDbBackupDir = new IxvoTia.OfficeKit.Krypton.Toolkit.KryptonButton();
			this.GrpBackupStrategie = new System.Windows.Forms.GroupBox();
			this.RtfAlternateInfo = new IxvoTia.Wo5.GUITools.OKRichTextBox();
			this.RtfBackup_After = new IxvoTia.Wo5.GUITools.OKRichTextBox();
			this.RtfBackup_Before = new IxvoTia.Wo5.GUITools.OKRichTextBox();
			this.BtnDB_Backup = new IxvoTia.Wo5.GUITools.OKButton();
			this.PageDB_RestoreBackup = new IxvoTia.Wo5.GUITools.OKPage();
			this.BtnDB_SearchForBackupAndRestoreBackup = new IxvoTia.Wo5.GUITools.OKButton();
			this.GrpRestoreBackupDB = new System.Windows.Forms.GroupBox();
			this.OptionAktuell = new IxvoTia.Wo5.GUITools.OKRadioButton();
			this.OptionLetzte = new IxvoTia.Wo5.GUITools.OKRadioButton();
			this.RtfRestoreBackup_After = new IxvoTia.Wo5.GUITools.OKRichTextBox();
			this.BtnDB_RestoreBackup = new IxvoTia.Wo5.GUITools.OKButton();
			this.GrpRestoreBackupStrategie = new System.Windows.Forms.GroupBox();
			this.RtfRestoreBackupInfo = new IxvoTia.Wo5.GUITools.OKRichTextBox();
			this.RtfRestoreBackup_Before = new IxvoTia.Wo5.GUITools.OKRichTextBox();
			this.LblStartInfo = new System.Windows.Forms.Label();
			this.BtnAbbrechen = new IxvoTia.Wo5.GUITools.OKButton();
			this.BtnOK = new IxvoTia.Wo5.GUITools.OKButton();
			this.okRichTextBox1 = new IxvoTia.Wo5.GUITools.OKRichTextBox();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.kryptonButton1 = new IxvoTia.OfficeKit.Krypton.Toolkit.KryptonButton();
			this.okTextboxLight1 = new IxvoTia.Wo5.GUITools.OKTextboxLight();
			this.kryptonButton2 = new IxvoTia.OfficeKit.Krypton.Toolkit.KryptonButton();
			this.groupBox2 = new System.Windows.Forms.GroupBox();
			this.okRichTextBox2 = new IxvoTia.Wo5.GUITools.OKRichTextBox();
			this.okRadioButton1 = new IxvoTia.Wo5.GUITools.OKRadioButton();
			this.okRichTextBox3 = new IxvoTia.Wo5.GUITools.OKRichTextBox();
			this.okRadioButton2 = new IxvoTia.Wo5.GUITools.OKRadioButton();
			this.okRichTextBox4 = new IxvoTia.Wo5.GUITools.OKRichTextBox();
			this.okButton1 = new IxvoTia.Wo5.GUITools.OKButton();
			((System.ComponentModel.ISupportInitialize)(this.SplitContainer0)).BeginInit();
			this.SplitContainer0.Panel1.SuspendLayout();
			this.SplitContainer0.Panel2.SuspendLayout();
			this.SplitContainer0.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.OkNavigatorContent)).BeginInit();
			this.OkNavigatorContent.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.PageDB_Reorganize)).BeginInit();
			this.PageDB_Reorganize.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.PageDB_MdacMsjetRepair)).BeginInit();
			this.PageDB_MdacMsjetRepair.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.PageDB_Backup)).BeginInit();
			this.PageDB_Backup.SuspendLayout();
			this.GrpSicherungsverzeichnis.SuspendLayout();
			this.GrpBackupStrategie.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.PageDB_RestoreBackup)).BeginInit();
			this.PageDB_RestoreBackup.SuspendLayout();
			this.GrpRestoreBackupDB.SuspendLayout();
			this.GrpRestoreBackupStrategie.SuspendLayout();
			this.groupBox1.SuspendLayout();
			this.groupBox2.SuspendLayout();
			this.SuspendLayout();
			// 
			// SplitContainer0
			// 
			this.SplitContainer0.Cursor = System.Windows.Forms.Cursors.Default;
			this.SplitContainer0.Dock = System.Windows.Forms.DockStyle.Fill;
			this.SplitContainer0.IsSplitterFixed = true;
			this.SplitContainer0.Location = new System.Drawing.Point(0, 0);
			this.SplitContainer0.Name = "SplitContainer0";
			this.SplitContainer0.Orientation = System.Windows.Forms.Orientation.Horizontal;
			this.SplitContainer0.PaletteMode = PaletteMode.ProfessionalSystem;
			this.SplitContainer0.Panel1.Controls.Add(this.OkNavigatorContent);
			this.SplitContainer0.Panel2.Controls.Add(this.LblStartInfo);
			this.SplitContainer0.Panel2.Controls.Add(this.BtnAbbrechen);
			this.SplitContainer0.Panel2.Controls.Add(this.BtnOK);
			this.SplitContainer0.Panel2.StateCommon.Color1 = System.Drawing.Color.Gainsboro;
			this.SplitContainer0.Panel2.StateCommon.Color2 = System.Drawing.Color.Silver;
			this.SplitContainer0.Panel2.StateCommon.ColorStyle = PaletteColorStyle.Switch50;
			this.SplitContainer0.Size = new System.Drawing.Size(622, 596);
			this.SplitContainer0.SplitterDistance = 539;
			this.SplitContainer0.SplitterWidth = 0;
			this.SplitContainer0.TabIndex = 0;
			// 
			// OkNavigatorContent
			// 
			this.OkNavigatorContent.Bar.BarFirstItemInset = 5;
			this.OkNavigatorContent.Bar.BarMinimumHeight = 30;
			this.OkNavigatorContent.Bar.ItemMinimumSize = new System.Drawing.Size(20, 25);
			this.OkNavigatorContent.Bar.TabBorderStyle = TabBorderStyle.RoundedEqualMedium;
			this.OkNavigatorContent.Bar.TabStyle = TabStyle.StandardProfile;
			this.OkNavigatorContent.Button.ButtonDisplayLogic = ButtonDisplayLogic.None;
			this.OkNavigatorContent.Button.CloseButtonAction = CloseButtonAction.None;
			this.OkNavigatorContent.Button.CloseButtonDisplay = ButtonDisplay.Hide;
			this.OkNavigatorContent.Dock = System.Windows.Forms.DockStyle.Fill;
			this.OkNavigatorContent.Group.GroupBackStyle = PaletteBackStyle.ControlAlternate;
			this.OkNavigatorContent.Group.GroupBorderStyle = PaletteBorderStyle.ControlAlternate;
			this.OkNavigatorContent.Location = new System.Drawing.Point(0, 0);
			this.OkNavigatorContent.Name = "OkNavigatorContent";
			this.OkNavigatorContent.PageBackStyle = PaletteBackStyle.PanelClient;
			this.OkNavigatorContent.Pages.AddRange(new KryptonPage[] {
			this.PageDB_Reorganize,
			this.PageDB_MdacMsjetRepair,
			this.PageDB_Backup,
			this.PageDB_RestoreBackup});
			this.OkNavigatorContent.PaletteMode = PaletteMode.ProfessionalSystem;
			this.OkNavigatorContent.Size = new System.Drawing.Size(622, 539);
			this.OkNavigatorContent.StateCommon.HeaderGroup.Border.DrawBorders = PaletteDrawBorders.Top;
			this.OkNavigatorContent.StateCommon.HeaderGroup.Border.Width = 1;
			this.OkNavigatorContent.StateNormal.Page.Color1 = System.Drawing.Color.FromArgb(237, 237, 237);
			this.OkNavigatorContent.StateNormal.Tab.Back.Color1 = System.Drawing.Color.FromArgb(237, 237, 237);
			this.OkNavigatorContent.StateSelected.Tab.Back.Color1 = System.Drawing.Color.FromArgb(237, 237, 237);
			this.OkNavigatorContent.TabIndex = 15;
			this.OkNavigatorContent.Text = "okNavigator1";
			// 
			// PageDB_Reorganize
			// 
			this.PageDB_Reorganize.Controls.Add(this.RtfDbReorganize_After);
			this.PageDB_Reorganize.Controls.Add(this.RtfDbReorganize_Before);
			this.PageDB_Reorganize.Controls.Add(this.BtnDB_Reorganize);
			this.PageDB_Reorganize.ImeMode = System.Windows.Forms.ImeMode.On;
			this.PageDB_Reorganize.MinimumSize = new System.Drawing.Size(50, 50);
			this.PageDB_Reorganize.Name = "PageDB_Reorganize";
			this.PageDB_Reorganize.Size = new System.Drawing.Size(622, 508);
			this.PageDB_Reorganize.StateCommon.Page.Color1 = System.Drawing.Color.WhiteSmoke;
			this.PageDB_Reorganize.StateSelected.Tab.Content.ShortText.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
			this.PageDB_Reorganize.Text = "Datenbanken reorganisieren";
			this.PageDB_Reorganize.TextDescription = "";
			this.PageDB_Reorganize.TextTitle = "";
			this.PageDB_Reorganize.ToolTipTitle = "Page ToolTip";
			this.PageDB_Reorganize.UniqueName = "5B87B76CA3C142A35B87B76CA3C142A3";
			// 
			// RtfDbReorganize_After
			// 
			this.RtfDbReorganize_After.BackColor = System.Drawing.Color.FromArgb(237, 237, 237);
			this.RtfDbReorganize_After.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.RtfDbReorganize_After.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
			this.RtfDbReorganize_After.ForeColor = System.Drawing.Color.Black;
			this.RtfDbReorganize_After.Location = new System.Drawing.Point(0, 308);
			this.RtfDbReorganize_After.Name = "RtfDbReorganize_After";
			this.RtfDbReorganize_After.ReadOnly = true;
			this.RtfDbReorganize_After.ScrollBars = System.Windows.Forms.RichTextBoxScrollBars.Both;
			this.RtfDbReorganize_After.Size = new System.Drawing.Size(622, 200);
			this.RtfDbReorganize_After.StateCommon.Content.Color1 = System.Drawing.Color.Black;
			this.RtfDbReorganize_After.StateCommon.Content.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
			this.RtfDbReorganize_After.TabIndex = 5;
			this.RtfDbReorganize_After.Text = "";
			// 
			// RtfDbReorganize_Before
			// 
			this.RtfDbReorganize_Before.BackColor = System.Drawing.Color.FromArgb(237, 237, 237);
			this.RtfDbReorganize_Before.Dock = System.Windows.Forms.DockStyle.Top;
			this.RtfDbReorganize_Before.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.RtfDbReorganize_Before.ForeColor = System.Drawing.Color.Black;
			this.RtfDbReorganize_Before.Location = new System.Drawing.Point(0, 0);
			this.RtfDbReorganize_Before.Name = "RtfDbReorganize_Before";
			this.RtfDbReorganize_Before.ReadOnly = true;
			this.RtfDbReorganize_Before.ScrollBars = System.Windows.Forms.RichTextBoxScrollBars.Both;
			this.RtfDbReorganize_Before.Size = new System.Drawing.Size(622, 200);
			this.RtfDbReorganize_Before.StateCommon.Content.Color1 = System.Drawing.Color.Black;
			this.RtfDbReorganize_Before.StateCommon.Content.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.RtfDbReorganize_Before.TabIndex = 4;
			this.RtfDbReorganize_Before.TabStop = false;
			this.RtfDbReorganize_Before.Text = "";
			// 
			// BtnDB_Reorganize
			// 
			this.BtnDB_Reorganize.Location = new System.Drawing.Point(220, 235);
			this.BtnDB_Reorganize.Name = "BtnDB_Reorganize";
			this.BtnDB_Reorganize.Size = new System.Drawing.Size(180, 40);
			this.BtnDB_Reorganize.TabIndex = 0;
			this.BtnDB_Reorganize.Values.Image = Properties.Resources.DBReorganize_16;
			this.BtnDB_Reorganize.Values.Text = "Reorganisation starten";
			this.BtnDB_Reorganize.Click += new System.EventHandler(this.BtnDB_Reorganize_Click);
			// 
			// PageDB_MdacMsjetRepair
			// 
			this.PageDB_MdacMsjetRepair.Controls.Add(this.RtfMdacMsjet_Before);
			this.PageDB_MdacMsjetRepair.Controls.Add(this.RtfMdacMsjet_After);
			this.PageDB_MdacMsjetRepair.Controls.Add(this.BtnDB_MdacMsjetRepair);
			this.PageDB_MdacMsjetRepair.MinimumSize = new System.Drawing.Size(50, 50);
			this.PageDB_MdacMsjetRepair.Name = "PageDB_MdacMsjetRepair";
			this.PageDB_MdacMsjetRepair.Size = new System.Drawing.Size(622, 508);
			this.PageDB_MdacMsjetRepair.StateCommon.Page.Color1 = System.Drawing.Color.WhiteSmoke;
			this.PageDB_MdacMsjetRepair.StateSelected.Tab.Content.ShortText.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.PageDB_MdacMsjetRepair.Text = "MDAC und MSJet reparieren";
			this.PageDB_MdacMsjetRepair.ToolTipTitle = "Page ToolTip";
			this.PageDB_MdacMsjetRepair.UniqueName = "AD7673471A7D485CAD7673471A7D485C";
			// 
			// RtfMdacMsjet_Before
			// 
			this.RtfMdacMsjet_Before.BackColor = System.Drawing.Color.FromArgb(237, 237, 237);
			this.RtfMdacMsjet_Before.Dock = System.Windows.Forms.DockStyle.Top;
			this.RtfMdacMsjet_Before.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
			this.RtfMdacMsjet_Before.ForeColor = System.Drawing.Color.Black;
			this.RtfMdacMsjet_Before.Location = new System.Drawing.Point(0, 0);
			this.RtfMdacMsjet_Before.Name = "RtfMdacMsjet_Before";
			this.RtfMdacMsjet_Before.ReadOnly = true;
			this.RtfMdacMsjet_Before.ScrollBars = System.Windows.Forms.RichTextBoxScrollBars.Both;
			this.RtfMdacMsjet_Before.Size = new System.Drawing.Size(622, 220);
			this.RtfMdacMsjet_Before.StateCommon.Content.Color1 = System.Drawing.Color.Black;
			this.RtfMdacMsjet_Before.StateCommon.Content.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
			this.RtfMdacMsjet_Before.TabIndex = 3;
			this.RtfMdacMsjet_Before.TabStop = false;
			this.RtfMdacMsjet_Before.Text = "";
			// 
			// RtfMdacMsjet_After
			// 
			this.RtfMdacMsjet_After.BackColor = System.Drawing.Color.FromArgb(237, 237, 237);
			this.RtfMdacMsjet_After.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.RtfMdacMsjet_After.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
			this.RtfMdacMsjet_After.ForeColor = System.Drawing.Color.Black;
			this.RtfMdacMsjet_After.Location = new System.Drawing.Point(0, 298);
			this.RtfMdacMsjet_After.Name = "RtfMdacMsjet_After";
			this.RtfMdacMsjet_After.ReadOnly = true;
			this.RtfMdacMsjet_After.ScrollBars = System.Windows.Forms.RichTextBoxScrollBars.Both;
			this.RtfMdacMsjet_After.Size = new System.Drawing.Size(622, 210);
			this.RtfMdacMsjet_After.StateCommon.Content.Color1 = System.Drawing.Color.Black;
			this.RtfMdacMsjet_After.StateCommon.Content.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
			this.RtfMdacMsjet_After.TabIndex = 2;
			this.RtfMdacMsjet_After.TabStop = false;
			this.RtfMdacMsjet_After.Text = "";
			// 
			// BtnDB_MdacMsjetRepair
			// 
			this.BtnDB_MdacMsjetRepair.Location = new System.Drawing.Point(220, 239);
			this.BtnDB_MdacMsjetRepair.Name = "BtnDB_MdacMsjetRepair";
			this.BtnDB_MdacMsjetRepair.Size = new System.Drawing.Size(180, 40);
			this.BtnDB_MdacMsjetRepair.TabIndex = 1;
			this.BtnDB_MdacMsjetRepair.Values.Text = "Reparatur starten";
			this.BtnDB_MdacMsjetRepair.Click += new System.EventHandler(this.BtnDB_MdacMsjetRepair_Click);
			// 
			// PageDB_Backup
			// 
			this.PageDB_Backup.Controls.Add(this.LblBackupNachXTagen);
			this.PageDB_Backup.Controls.Add(this.BackupNachXTagen);
			this.PageDB_Backup.Controls.Add(this.BackupBenachrichtigung);
			this.PageDB_Backup.Controls.Add(this.GrpSicherungsverzeichnis);
			this.PageDB_Backup.Controls.Add(this.GrpBackupStrategie);
			this.PageDB_Backup.Controls.Add(this.RtfBackup_After);
			this.PageDB_Backup.Controls.Add(this.RtfBackup_Before);
			this.PageDB_Backup.Controls.Add(this.BtnDB_Backup);
			this.PageDB_Backup.MinimumSize = new System.Drawing.Size(50, 50);
			this.PageDB_Backup.Name = "PageDB_Backup";
			this.PageDB_Backup.Size = new System.Drawing.Size(622, 508);
			this.PageDB_Backup.StateCommon.Page.Color1 = System.Drawing.Color.WhiteSmoke;
			this.PageDB_Backup.StateSelected.Tab.Content.ShortText.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.PageDB_Backup.Text = "Daten sichern";
			this.PageDB_Backup.ToolTipTitle = "Page ToolTip";
			this.PageDB_Backup.UniqueName = "A33721EB79134A87A33721EB79134A87";
			// 
			// LblBackupNachXTagen
			// 
			this.LblBackupNachXTagen.AutoSize = false;
			this.LblBackupNachXTagen.Location = new System.Drawing.Point(127, 401);
			this.LblBackupNachXTagen.Name = "LblBackupNachXTagen";
			this.LblBackupNachXTagen.Size = new System.Drawing.Size(312, 20);
			this.LblBackupNachXTagen.TabIndex = 8;
			this.LblBackupNachXTagen.TabStop = false;
			this.LblBackupNachXTagen.Values.Text = "Tage an die nächste Datensicherung erinnern.";
			// 
			// BackupNachXTagen
			// 
			this.BackupNachXTagen.AlwaysActive = false;
			this.BackupNachXTagen.Location = new System.Drawing.Point(74, 401);
			this.BackupNachXTagen.MarkTextOnEnter = true;
			this.BackupNachXTagen.Maximum = new decimal(new int[] {
			14,
			0,
			0,
			0});
			this.BackupNachXTagen.Minimum = new decimal(new int[] {
			1,
			0,
			0,
			0});
			this.BackupNachXTagen.MinimumSize = new System.Drawing.Size(20, 20);
			this.BackupNachXTagen.Name = "BackupNachXTagen";
			this.BackupNachXTagen.ProvidedInfo = "";
			this.BackupNachXTagen.Size = new System.Drawing.Size(47, 20);
			this.BackupNachXTagen.TabIndex = 4;
			this.BackupNachXTagen.TabOnEnterKey = true;
			this.BackupNachXTagen.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			this.BackupNachXTagen.Value = new decimal(new int[] {
			1,
			0,
			0,
			0});
			// 
			// BackupBenachrichtigung
			// 
			this.BackupBenachrichtigung.AutoSize = false;
			this.BackupBenachrichtigung.Location = new System.Drawing.Point(22, 401);
			this.BackupBenachrichtigung.Name = "BackupBenachrichtigung";
			this.BackupBenachrichtigung.Size = new System.Drawing.Size(46, 20);
			this.BackupBenachrichtigung.StateCommon.ShortText.TextH = PaletteRelativeAlign.Far;
			this.BackupBenachrichtigung.TabIndex = 3;
			this.BackupBenachrichtigung.Values.Text = "Alle";
			// 
			// GrpSicherungsverzeichnis
			// 
			this.GrpSicherungsverzeichnis.BackColor = System.Drawing.Color.Transparent;
			this.GrpSicherungsverzeichnis.Controls.Add(this.SetDefaultBackupDir);
			this.GrpSicherungsverzeichnis.Controls.Add(this.InfoDirBackup);
			this.GrpSicherungsverzeichnis.Controls.Add(this.ChooseDbBackupDir);
			this.GrpSicherungsverzeichnis.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F);
			this.GrpSicherungsverzeichnis.Location = new System.Drawing.Point(16, 109);
			this.GrpSicherungsverzeichnis.Name = "GrpSicherungsverzeichnis";
			this.GrpSicherungsverzeichnis.Size = new System.Drawing.Size(591, 61);
			this.GrpSicherungsverzeichnis.TabIndex = 1;
			this.GrpSicherungsverzeichnis.TabStop = false;
			this.GrpSicherungsverzeichnis.Text = "Hauptsicherungsverzeichnis wählen";
			// 
			// SetDefaultBackupDir
			// 
			this.SetDefaultBackupDir.ButtonStyle = ButtonStyle.InputControl;
			this.SetDefaultBackupDir.Location = new System.Drawing.Point(476, 28);
			this.SetDefaultBackupDir.Name = "SetDefaultBackupDir";
			this.SetDefaultBackupDir.OverrideFocus.Back.Color1 = System.Drawing.Color.LightGray;
			this.SetDefaultBackupDir.OverrideFocus.Border.Color1 = System.Drawing.Color.FromArgb(64, 64, 64);
			this.SetDefaultBackupDir.OverrideFocus.Border.Color2 = System.Drawing.Color.FromArgb(64, 64, 64);
			this.SetDefaultBackupDir.OverrideFocus.Border.DrawBorders = PaletteDrawBorders.All;
			this.SetDefaultBackupDir.OverrideFocus.Content.ShortText.Color1 = System.Drawing.Color.Navy;
			this.SetDefaultBackupDir.Size = new System.Drawing.Size(109, 24);
			this.SetDefaultBackupDir.TabIndex = 84;
			this.SetDefaultBackupDir.TabStop = false;
			this.SetDefaultBackupDir.Values.Text = "Voreinstellung";
			this.SetDefaultBackupDir.Click += new System.EventHandler(this.SetDefaultBackupDir_Click);
			// 
			// InfoDirBackup
			// 
			this.InfoDirBackup.Chars_Allowed = "";
			this.InfoDirBackup.Location = new System.Drawing.Point(52, 29);
			this.InfoDirBackup.MarkTextOnEnter = true;
			this.InfoDirBackup.Name = "InfoDirBackup";
			this.InfoDirBackup.ProvidedInfo = "";
			this.InfoDirBackup.ReadOnly = true;
			this.InfoDirBackup.Size = new System.Drawing.Size(418, 20);
			this.InfoDirBackup.StateCommon.Back.Color1 = System.Drawing.Color.WhiteSmoke;
			this.InfoDirBackup.StateCommon.Content.Color1 = System.Drawing.Color.FromArgb(64, 64, 64);
			this.InfoDirBackup.TabIndex = 83;
			this.InfoDirBackup.TabOnEnterKey = true;
			// 
			// ChooseDbBackupDir
			// 
			this.ChooseDbBackupDir.ButtonStyle = ButtonStyle.InputControl;
			this.ChooseDbBackupDir.Location = new System.Drawing.Point(21, 25);
			this.ChooseDbBackupDir.Name = "ChooseDbBackupDir";
			this.ChooseDbBackupDir.OverrideFocus.Back.Color1 = System.Drawing.Color.LightGray;
			this.ChooseDbBackupDir.OverrideFocus.Border.Color1 = System.Drawing.Color.FromArgb(64, 64, 64);
			this.ChooseDbBackupDir.OverrideFocus.Border.Color2 = System.Drawing.Color.FromArgb(64, 64, 64);
			this.ChooseDbBackupDir.OverrideFocus.Border.DrawBorders = PaletteDrawBorders.All;
			this.ChooseDbBackupDir.OverrideFocus.Content.ShortText.Color1 = System.Drawing.Color.Navy;
			this.ChooseDbBackupDir.Size = new System.Drawing.Size(25, 24);
			this.ChooseDbBackupDir.TabIndex = 82;
			this.ChooseDbBackupDir.TabStop = false;
			this.ChooseDbBackupDir.Values.Text = "...";
			this.ChooseDbBackupDir.Click += new System.EventHandler(this.SelectBackupHauptverzeichnis);
			// 
			// GrpBackupStrategie
			// 
			this.GrpBackupStrategie.BackColor = System.Drawing.Color.Transparent;
			this.GrpBackupStrategie.Controls.Add(this.RtfAlternateInfo);
			this.GrpBackupStrategie.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F);
			this.GrpBackupStrategie.Location = new System.Drawing.Point(16, 182);
			this.GrpBackupStrategie.Name = "GrpBackupStrategie";
			this.GrpBackupStrategie.Size = new System.Drawing.Size(591, 197);
			this.GrpBackupStrategie.TabIndex = 2;
			this.GrpBackupStrategie.TabStop = false;
			this.GrpBackupStrategie.Text = "Sicherungsvorgehen";
			// 
			// RtfAlternateInfo
			// 
			this.RtfAlternateInfo.BackColor = System.Drawing.Color.FromArgb(237, 237, 237);
			this.RtfAlternateInfo.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F);
			this.RtfAlternateInfo.ForeColor = System.Drawing.Color.Black;
			this.RtfAlternateInfo.Location = new System.Drawing.Point(6, 21);
			this.RtfAlternateInfo.Name = "RtfAlternateInfo";
			this.RtfAlternateInfo.ReadOnly = true;
			this.RtfAlternateInfo.ScrollBars = System.Windows.Forms.RichTextBoxScrollBars.Both;
			this.RtfAlternateInfo.Size = new System.Drawing.Size(579, 170);
			this.RtfAlternateInfo.StateCommon.Content.Color1 = System.Drawing.Color.Black;
			this.RtfAlternateInfo.StateCommon.Content.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F);
			this.RtfAlternateInfo.TabIndex = 65;
			this.RtfAlternateInfo.Text = "";
			// 
			// RtfBackup_After
			// 
			this.RtfBackup_After.BackColor = System.Drawing.Color.FromArgb(237, 237, 237);
			this.RtfBackup_After.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.RtfBackup_After.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
			this.RtfBackup_After.ForeColor = System.Drawing.Color.Black;
			this.RtfBackup_After.Location = new System.Drawing.Point(0, 438);
			this.RtfBackup_After.Name = "RtfBackup_After";
			this.RtfBackup_After.ReadOnly = true;
			this.RtfBackup_After.ScrollBars = System.Windows.Forms.RichTextBoxScrollBars.Both;
			this.RtfBackup_After.Size = new System.Drawing.Size(622, 70);
			this.RtfBackup_After.StateCommon.Content.Color1 = System.Drawing.Color.Black;
			this.RtfBackup_After.StateCommon.Content.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
			this.RtfBackup_After.TabIndex = 5;
			this.RtfBackup_After.TabStop = false;
			this.RtfBackup_After.Text = "";
			// 
			// RtfBackup_Before
			// 
			this.RtfBackup_Before.BackColor = System.Drawing.Color.FromArgb(237, 237, 237);
			this.RtfBackup_Before.Dock = System.Windows.Forms.DockStyle.Top;
			this.RtfBackup_Before.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
			this.RtfBackup_Before.ForeColor = System.Drawing.Color.Black;
			this.RtfBackup_Before.Location = new System.Drawing.Point(0, 0);
			this.RtfBackup_Before.Name = "RtfBackup_Before";
			this.RtfBackup_Before.ReadOnly = true;
			this.RtfBackup_Before.ScrollBars = System.Windows.Forms.RichTextBoxScrollBars.Both;
			this.RtfBackup_Before.Size = new System.Drawing.Size(622, 100);
			this.RtfBackup_Before.StateCommon.Content.Color1 = System.Drawing.Color.Black;
			this.RtfBackup_Before.StateCommon.Content.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
			this.RtfBackup_Before.TabIndex = 0;
			this.RtfBackup_Before.TabStop = false;
			this.RtfBackup_Before.Text = "";
			// 
			// BtnDB_Backup
			// 
			this.BtnDB_Backup.Location = new System.Drawing.Point(445, 391);
			this.BtnDB_Backup.Name = "BtnDB_Backup";
			this.BtnDB_Backup.Size = new System.Drawing.Size(162, 30);
			this.BtnDB_Backup.TabIndex = 3;
			this.BtnDB_Backup.Values.Image = Properties.Resources.DBBackup_16;
			this.BtnDB_Backup.Values.Text = "Daten sichern";
			this.BtnDB_Backup.Click += new System.EventHandler(this.BtnDB_Backup_Click);
			// 
			// PageDB_RestoreBackup
			// 
			this.PageDB_RestoreBackup.Controls.Add(this.BtnDB_SearchForBackupAndRestoreBackup);
			this.PageDB_RestoreBackup.Controls.Add(this.GrpRestoreBackupDB);
			this.PageDB_RestoreBackup.Controls.Add(this.RtfRestoreBackup_After);
			this.PageDB_RestoreBackup.Controls.Add(this.BtnDB_RestoreBackup);
			this.PageDB_RestoreBackup.Controls.Add(this.GrpRestoreBackupStrategie);
			this.PageDB_RestoreBackup.Controls.Add(this.RtfRestoreBackup_Before);
			this.PageDB_RestoreBackup.MinimumSize = new System.Drawing.Size(50, 50);
			this.PageDB_RestoreBackup.Name = "PageDB_RestoreBackup";
			this.PageDB_RestoreBackup.Size = new System.Drawing.Size(622, 508);
			this.PageDB_RestoreBackup.StateCommon.Page.Color1 = System.Drawing.Color.WhiteSmoke;
			this.PageDB_RestoreBackup.StateSelected.Tab.Content.ShortText.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F);
			this.PageDB_RestoreBackup.Text = "Datensicherung einlesen";
			this.PageDB_RestoreBackup.ToolTipTitle = "Page ToolTip";
			this.PageDB_RestoreBackup.UniqueName = "BBEDFE02F9384CA6BBEDFE02F9384CA6";
			// 
			// BtnDB_SearchForBackupAndRestoreBackup
			// 
			this.BtnDB_SearchForBackupAndRestoreBackup.Location = new System.Drawing.Point(241, 319);
			this.BtnDB_SearchForBackupAndRestoreBackup.Name = "BtnDB_SearchForBackupAndRestoreBackup";
			this.BtnDB_SearchForBackupAndRestoreBackup.Size = new System.Drawing.Size(366, 30);
			this.BtnDB_SearchForBackupAndRestoreBackup.TabIndex = 3;
			this.BtnDB_SearchForBackupAndRestoreBackup.Values.Text = "Bestehende Datensicherung suchen und einlesen...";
			this.BtnDB_SearchForBackupAndRestoreBackup.Click += new System.EventHandler(this.BtnDB_SearchForBackupAndRestoreBackup_Click);
			// 
			// GrpRestoreBackupDB
			// 
			this.GrpRestoreBackupDB.BackColor = System.Drawing.Color.Transparent;
			this.GrpRestoreBackupDB.Controls.Add(this.OptionAktuell);
			this.GrpRestoreBackupDB.Controls.Add(this.OptionLetzte);
			this.GrpRestoreBackupDB.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F);
			this.GrpRestoreBackupDB.Location = new System.Drawing.Point(16, 319);
			this.GrpRestoreBackupDB.Name = "GrpRestoreBackupDB";
			this.GrpRestoreBackupDB.Size = new System.Drawing.Size(365, 101);
			this.GrpRestoreBackupDB.TabIndex = 1;
			this.GrpRestoreBackupDB.TabStop = false;
			this.GrpRestoreBackupDB.Text = "Datensicherung auswählen";
			// 
			// OptionAktuell
			// 
			this.OptionAktuell.Location = new System.Drawing.Point(32, 31);
			this.OptionAktuell.Name = "OptionAktuell";
			this.OptionAktuell.Size = new System.Drawing.Size(63, 19);
			this.OptionAktuell.StateCommon.ShortText.Color1 = System.Drawing.Color.Black;
			this.OptionAktuell.StateCommon.ShortText.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F);
			this.OptionAktuell.TabIndex = 0;
			this.OptionAktuell.Values.Text = "Aktuell";
			// 
			// OptionLetzte
			// 
			this.OptionLetzte.Location = new System.Drawing.Point(32, 60);
			this.OptionLetzte.Name = "OptionLetzte";
			this.OptionLetzte.Size = new System.Drawing.Size(59, 19);
			this.OptionLetzte.StateCommon.ShortText.Color1 = System.Drawing.Color.Black;
			this.OptionLetzte.StateCommon.ShortText.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F);
			this.OptionLetzte.TabIndex = 1;
			this.OptionLetzte.Values.Text = "Letzte";
			// 
			// RtfRestoreBackup_After
			// 
			this.RtfRestoreBackup_After.BackColor = System.Drawing.Color.FromArgb(237, 237, 237);
			this.RtfRestoreBackup_After.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.RtfRestoreBackup_After.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
			this.RtfRestoreBackup_After.ForeColor = System.Drawing.Color.Black;
			this.RtfRestoreBackup_After.Location = new System.Drawing.Point(0, 438);
			this.RtfRestoreBackup_After.Name = "RtfRestoreBackup_After";
			this.RtfRestoreBackup_After.ReadOnly = true;
			this.RtfRestoreBackup_After.ScrollBars = System.Windows.Forms.RichTextBoxScrollBars.Both;
			this.RtfRestoreBackup_After.Size = new System.Drawing.Size(622, 70);
			this.RtfRestoreBackup_After.StateCommon.Content.Color1 = System.Drawing.Color.Black;
			this.RtfRestoreBackup_After.StateCommon.Content.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
			this.RtfRestoreBackup_After.TabIndex = 3;
			this.RtfRestoreBackup_After.TabStop = false;
			this.RtfRestoreBackup_After.Text = "";
			// 
			// BtnDB_RestoreBackup
			// 
			this.BtnDB_RestoreBackup.Location = new System.Drawing.Point(387, 390);
			this.BtnDB_RestoreBackup.Name = "BtnDB_RestoreBackup";
			this.BtnDB_RestoreBackup.Size = new System.Drawing.Size(220, 30);
			this.BtnDB_RestoreBackup.TabIndex = 2;
			this.BtnDB_RestoreBackup.Values.Text = "Datensicherung einlesen";
			this.BtnDB_RestoreBackup.Click += new System.EventHandler(this.BtnDB_RestoreBackup_Click);
			// 
			// GrpRestoreBackupStrategie
			// 
			this.GrpRestoreBackupStrategie.BackColor = System.Drawing.Color.Transparent;
			this.GrpRestoreBackupStrategie.Controls.Add(this.RtfRestoreBackupInfo);
			this.GrpRestoreBackupStrategie.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F);
			this.GrpRestoreBackupStrategie.Location = new System.Drawing.Point(16, 110);
			this.GrpRestoreBackupStrategie.Name = "GrpRestoreBackupStrategie";
			this.GrpRestoreBackupStrategie.Size = new System.Drawing.Size(591, 197);
			this.GrpRestoreBackupStrategie.TabIndex = 3;
			this.GrpRestoreBackupStrategie.TabStop = false;
			this.GrpRestoreBackupStrategie.Text = "Bitte lesen!";
			// 
			// RtfRestoreBackupInfo
			// 
			this.RtfRestoreBackupInfo.BackColor = System.Drawing.Color.FromArgb(237, 237, 237);
			this.RtfRestoreBackupInfo.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F);
			this.RtfRestoreBackupInfo.ForeColor = System.Drawing.Color.Black;
			this.RtfRestoreBackupInfo.Location = new System.Drawing.Point(6, 21);
			this.RtfRestoreBackupInfo.Name = "RtfRestoreBackupInfo";
			this.RtfRestoreBackupInfo.ReadOnly = true;
			this.RtfRestoreBackupInfo.ScrollBars = System.Windows.Forms.RichTextBoxScrollBars.Both;
			this.RtfRestoreBackupInfo.Size = new System.Drawing.Size(579, 170);
			this.RtfRestoreBackupInfo.StateCommon.Content.Color1 = System.Drawing.Color.Black;
			this.RtfRestoreBackupInfo.StateCommon.Content.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F);
			this.RtfRestoreBackupInfo.TabIndex = 0;
			this.RtfRestoreBackupInfo.Text = "";
			// 
			// RtfRestoreBackup_Before
			// 
			this.RtfRestoreBackup_Before.BackColor = System.Drawing.Color.FromArgb(237, 237, 237);
			this.RtfRestoreBackup_Before.Dock = System.Windows.Forms.DockStyle.Top;
			this.RtfRestoreBackup_Before.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
			this.RtfRestoreBackup_Before.ForeColor = System.Drawing.Color.Black;
			this.RtfRestoreBackup_Before.Location = new System.Drawing.Point(0, 0);
			this.RtfRestoreBackup_Before.Name = "RtfRestoreBackup_Before";
			this.RtfRestoreBackup_Before.ReadOnly = true;
			this.RtfRestoreBackup_Before.ScrollBars = System.Windows.Forms.RichTextBoxScrollBars.Both;
			this.RtfRestoreBackup_Before.Size = new System.Drawing.Size(622, 100);
			this.RtfRestoreBackup_Before.StateCommon.Content.Color1 = System.Drawing.Color.Black;
			this.RtfRestoreBackup_Before.StateCommon.Content.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
			this.RtfRestoreBackup_Before.TabIndex = 0;
			this.RtfRestoreBackup_Before.TabStop = false;
			this.RtfRestoreBackup_Before.Text = "";
			// 
			// LblStartInfo
			// 
			this.LblStartInfo.BackColor = System.Drawing.Color.Transparent;
			this.LblStartInfo.Location = new System.Drawing.Point(12, 17);
			this.LblStartInfo.Name = "LblStartInfo";
			this.LblStartInfo.Size = new System.Drawing.Size(323, 26);
			this.LblStartInfo.TabIndex = 5;
			this.LblStartInfo.Text = "Programm";
			this.LblStartInfo.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// BtnAbbrechen
			// 
			this.BtnAbbrechen.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.BtnAbbrechen.Location = new System.Drawing.Point(445, 16);
			this.BtnAbbrechen.Name = "BtnAbbrechen";
			this.BtnAbbrechen.Size = new System.Drawing.Size(162, 28);
			this.BtnAbbrechen.TabIndex = 4;
			this.BtnAbbrechen.Values.Text = "Abbrechen und Beenden";
			// 
			// BtnOK
			// 
			this.BtnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.BtnOK.Location = new System.Drawing.Point(341, 16);
			this.BtnOK.Name = "BtnOK";
			this.BtnOK.Size = new System.Drawing.Size(98, 28);
			this.BtnOK.TabIndex = 3;
			this.BtnOK.Values.Text = "Starten";
			// 
			// okRichTextBox1
			// 
			this.okRichTextBox1.BackColor = System.Drawing.Color.FromArgb(237, 237, 237);
			this.okRichTextBox1.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F);
			this.okRichTextBox1.ForeColor = System.Drawing.Color.Black;
			this.okRichTextBox1.Location = new System.Drawing.Point(213, 406);
			this.okRichTextBox1.Name = "okRichTextBox1";
			this.okRichTextBox1.ReadOnly = true;
			this.okRichTextBox1.ScrollBars = System.Windows.Forms.RichTextBoxScrollBars.Both;
			this.okRichTextBox1.Size = new System.Drawing.Size(107, 19);
			this.okRichTextBox1.StateCommon.Content.Color1 = System.Drawing.Color.Black;
			this.okRichTextBox1.StateCommon.Content.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F);
			this.okRichTextBox1.TabIndex = 65;
			this.okRichTextBox1.Text = "";
			this.okRichTextBox1.Visible = false;
			// 
			// groupBox1
			// 
			this.groupBox1.BackColor = System.Drawing.Color.Transparent;
			this.groupBox1.Controls.Add(this.kryptonButton1);
			this.groupBox1.Controls.Add(this.okTextboxLight1);
			this.groupBox1.Controls.Add(this.kryptonButton2);
			this.groupBox1.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F);
			this.groupBox1.Location = new System.Drawing.Point(16, 117);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(591, 61);
			this.groupBox1.TabIndex = 1;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "Hauptsicherungsverzeichnis wählen";
			// 
			// kryptonButton1
			// 
			this.kryptonButton1.ButtonStyle = ButtonStyle.InputControl;
			this.kryptonButton1.Location = new System.Drawing.Point(476, 21);
			this.kryptonButton1.Name = "kryptonButton1";
			this.kryptonButton1.OverrideFocus.Back.Color1 = System.Drawing.Color.LightGray;
			this.kryptonButton1.OverrideFocus.Border.Color1 = System.Drawing.Color.FromArgb(64, 64, 64);
			this.kryptonButton1.OverrideFocus.Border.Color2 = System.Drawing.Color.FromArgb(64, 64, 64);
			this.kryptonButton1.OverrideFocus.Border.DrawBorders = PaletteDrawBorders.All;
			this.kryptonButton1.OverrideFocus.Content.ShortText.Color1 = System.Drawing.Color.Navy;
			this.kryptonButton1.Size = new System.Drawing.Size(109, 24);
			this.kryptonButton1.TabIndex = 84;
			this.kryptonButton1.TabStop = false;
			this.kryptonButton1.Values.Text = "Voreinstellung";
			// 
			// okTextboxLight1
			// 
			this.okTextboxLight1.Chars_Allowed = "";
			this.okTextboxLight1.Location = new System.Drawing.Point(52, 25);
			this.okTextboxLight1.MarkTextOnEnter = true;
			this.okTextboxLight1.Name = "okTextboxLight1";
			this.okTextboxLight1.ProvidedInfo = "";
			this.okTextboxLight1.ReadOnly = true;
			this.okTextboxLight1.Size = new System.Drawing.Size(418, 20);
			this.okTextboxLight1.StateCommon.Back.Color1 = System.Drawing.Color.WhiteSmoke;
			this.okTextboxLight1.StateCommon.Content.Color1 = System.Drawing.Color.FromArgb(64, 64, 64);
			this.okTextboxLight1.TabIndex = 83;
			this.okTextboxLight1.TabOnEnterKey = true;
			// 
			// kryptonButton2
			// 
			this.kryptonButton2.ButtonStyle = ButtonStyle.InputControl;
			this.kryptonButton2.Location = new System.Drawing.Point(21, 25);
			this.kryptonButton2.Name = "kryptonButton2";
			this.kryptonButton2.OverrideFocus.Back.Color1 = System.Drawing.Color.LightGray;
			this.kryptonButton2.OverrideFocus.Border.Color1 = System.Drawing.Color.FromArgb(64, 64, 64);
			this.kryptonButton2.OverrideFocus.Border.Color2 = System.Drawing.Color.FromArgb(64, 64, 64);
			this.kryptonButton2.OverrideFocus.Border.DrawBorders = PaletteDrawBorders.All;
			this.kryptonButton2.OverrideFocus.Content.ShortText.Color1 = System.Drawing.Color.Navy;
			this.kryptonButton2.Size = new System.Drawing.Size(25, 20);
			this.kryptonButton2.TabIndex = 82;
			this.kryptonButton2.TabStop = false;
			this.kryptonButton2.Values.Text = "...";
			// 
			// groupBox2
			// 
			this.groupBox2.BackColor = System.Drawing.Color.Transparent;
			this.groupBox2.Controls.Add(this.okRichTextBox2);
			this.groupBox2.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F);
			this.groupBox2.Location = new System.Drawing.Point(16, 189);
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.Size = new System.Drawing.Size(591, 197);
			this.groupBox2.TabIndex = 2;
			this.groupBox2.TabStop = false;
			this.groupBox2.Text = "Sicherungsvorgehen";
			// 
			// okRichTextBox2
			// 
			this.okRichTextBox2.BackColor = System.Drawing.Color.FromArgb(237, 237, 237);
			this.okRichTextBox2.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F);
			this.okRichTextBox2.ForeColor = System.Drawing.Color.Black;
			this.okRichTextBox2.Location = new System.Drawing.Point(6, 21);
			this.okRichTextBox2.Name = "okRichTextBox2";
			this.okRichTextBox2.ReadOnly = true;
			this.okRichTextBox2.ScrollBars = System.Windows.Forms.RichTextBoxScrollBars.Both;
			this.okRichTextBox2.Size = new System.Drawing.Size(579, 170);
			this.okRichTextBox2.StateCommon.Content.Color1 = System.Drawing.Color.Black;
			this.okRichTextBox2.StateCommon.Content.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F);
			this.okRichTextBox2.TabIndex = 65;
			this.okRichTextBox2.Text = "";
			// 
			// okRadioButton1
			// 
			this.okRadioButton1.CheckPosition = VisualOrientation.Right;
			this.okRadioButton1.Location = new System.Drawing.Point(140, 406);
			this.okRadioButton1.Name = "okRadioButton1";
			this.okRadioButton1.Size = new System.Drawing.Size(67, 19);
			this.okRadioButton1.StateCommon.ShortText.Color1 = System.Drawing.Color.Black;
			this.okRadioButton1.StateCommon.ShortText.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F);
			this.okRadioButton1.StateCommon.ShortText.TextH = PaletteRelativeAlign.Far;
			this.okRadioButton1.TabIndex = 1;
			this.okRadioButton1.Values.Text = "Einzeln";
			this.okRadioButton1.Visible = false;
			// 
			// okRichTextBox3
			// 
			this.okRichTextBox3.BackColor = System.Drawing.Color.FromArgb(237, 237, 237);
			this.okRichTextBox3.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.okRichTextBox3.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
			this.okRichTextBox3.ForeColor = System.Drawing.Color.Black;
			this.okRichTextBox3.Location = new System.Drawing.Point(0, 439);
			this.okRichTextBox3.Name = "okRichTextBox3";
			this.okRichTextBox3.ReadOnly = true;
			this.okRichTextBox3.ScrollBars = System.Windows.Forms.RichTextBoxScrollBars.Both;
			this.okRichTextBox3.Size = new System.Drawing.Size(622, 70);
			this.okRichTextBox3.StateCommon.Content.Color1 = System.Drawing.Color.Black;
			this.okRichTextBox3.StateCommon.Content.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
			this.okRichTextBox3.TabIndex = 5;
			this.okRichTextBox3.TabStop = false;
			this.okRichTextBox3.Text = "";
			// 
			// okRadioButton2
			// 
			this.okRadioButton2.CheckPosition = VisualOrientation.Right;
			this.okRadioButton2.Location = new System.Drawing.Point(31, 406);
			this.okRadioButton2.Name = "okRadioButton2";
			this.okRadioButton2.Size = new System.Drawing.Size(103, 19);
			this.okRadioButton2.StateCommon.ShortText.Color1 = System.Drawing.Color.Black;
			this.okRadioButton2.StateCommon.ShortText.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F);
			this.okRadioButton2.StateCommon.ShortText.TextH = PaletteRelativeAlign.Far;
			this.okRadioButton2.TabIndex = 0;
			this.okRadioButton2.Values.Text = "Abwechselnd";
			this.okRadioButton2.Visible = false;
			// 
			// okRichTextBox4
			// 
			this.okRichTextBox4.BackColor = System.Drawing.Color.FromArgb(237, 237, 237);
			this.okRichTextBox4.Dock = System.Windows.Forms.DockStyle.Top;
			this.okRichTextBox4.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
			this.okRichTextBox4.ForeColor = System.Drawing.Color.Black;
			this.okRichTextBox4.Location = new System.Drawing.Point(0, 0);
			this.okRichTextBox4.Name = "okRichTextBox4";
			this.okRichTextBox4.ReadOnly = true;
			this.okRichTextBox4.ScrollBars = System.Windows.Forms.RichTextBoxScrollBars.Both;
			this.okRichTextBox4.Size = new System.Drawing.Size(622, 100);
			this.okRichTextBox4.StateCommon.Content.Color1 = System.Drawing.Color.Black;
			this.okRichTextBox4.StateCommon.Content.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
			this.okRichTextBox4.TabIndex = 0;
			this.okRichTextBox4.TabStop = false;
			this.okRichTextBox4.Text = "";
			// 
			// okButton1
			// 
			this.okButton1.Location = new System.Drawing.Point(445, 398);
			this.okButton1.Name = "okButton1";
			this.okButton1.Size = new System.Drawing.Size(162, 30);
			this.okButton1.TabIndex = 3;
			this.okButton1.Values.Image = Properties.Resources.DBBackup_16;
			this.okButton1.Values.Text = "Daten sichern";
			// 
			// DbTools
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
			this.ClientSize = new System.Drawing.Size(622, 596);
			this.Controls.Add(this.SplitContainer0);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MaximumSize = new System.Drawing.Size(630, 630);
			this.MinimizeBox = false;
			this.MinimumSize = new System.Drawing.Size(630, 630);
			this.Name = "DbTools";
			this.PaletteMode = PaletteMode.ProfessionalSystem;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "DbTools";
			this.SplitContainer0.Panel1.ResumeLayout(false);
			this.SplitContainer0.Panel2.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.SplitContainer0)).EndInit();
			this.SplitContainer0.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.OkNavigatorContent)).EndInit();
			this.OkNavigatorContent.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.PageDB_Reorganize)).EndInit();
			this.PageDB_Reorganize.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.PageDB_MdacMsjetRepair)).EndInit();
			this.PageDB_MdacMsjetRepair.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.PageDB_Backup)).EndInit();
			this.PageDB_Backup.ResumeLayout(false);
			this.GrpSicherungsverzeichnis.ResumeLayout(false);
			this.GrpSicherungsverzeichnis.PerformLayout();
			this.GrpBackupStrategie.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.PageDB_RestoreBackup)).EndInit();
			this.PageDB_RestoreBackup.ResumeLayout(false);
			this.GrpRestoreBackupDB.ResumeLayout(false);
			this.GrpRestoreBackupDB.PerformLayout();
			this.GrpRestoreBackupStrategie.ResumeLayout(false);
			this.groupBox1.ResumeLayout(false);
			this.groupBox1.PerformLayout();
			this.groupBox2.ResumeLayout(false);
			this.ResumeLayout(false);
		}
	}
}
