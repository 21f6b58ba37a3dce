using System.Collections.Generic;
using System.Windows.Forms;
using IxvoTia.OfficeKit.GUIBase.BaseForms;
using IxvoTia.OfficeKit.Krypton.Toolkit;
using IxvoTia.OfficeKit.LifetimeServices;
using IxvoTia.OfficeKit.Plugin;
using IxvoTia.OfficeKit.Plugin.HandlingInterfaces;
using IxvoTia.OfficeKit.Plugin.PluginInterfaces;
using static IxvoTia.OfficeKit.UserAccessRights;
using IxvoTia.Wo5.Constants;
using IxvoTia.Wo5.GUITools;

namespace IxvoTia.WinOfficePro5.DataBase
{
	[ServicePlugin("KIT", "DbTools", "DB_Backup")]
	[ServicePlugin("KIT", "DbTools", "DB_Reorganize")]
	[ServicePlugin("KIT", "DbTools", "DB_BackupAutomatic")]
	[ServicePlugin("KIT", "DbTools", "DB_BackupAutomaticCheck")]
	[ServicePlugin("KIT", "DbTools", "DB_RestoreBackup")]
	[ServicePlugin("KIT", "DbTools", "DB_MdacMsjetRepair")]
	[MenuListedPluginExt("#Internal", "DbAdminTools", "DB_Backup", "", "", "", "#628368", MenuCategorys.Datenpflege, "Datensicherung erzeugen...", "KIT0.0000", StandardScopes.Administration, (Right)7, "")]
	public partial class DbTools : KitWindow, IModalUIPlugin, IPlugin, IPluginEqualityHandling, IKitLifetimeHandling, IModalDialogUIHandling
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		private OKSplitContainer SplitContainer0;
		private OKButton BtnOK;
		protected OKNavigator OkNavigatorContent;
		private OKButton BtnAbbrechen;
		private OKButton BtnDB_Reorganize;
		private OKButton BtnDB_MdacMsjetRepair;
		private OKRichTextBox RtfMdacMsjet_After;
		private OKRichTextBox RtfMdacMsjet_Before;
		private OKRichTextBox RtfDbReorganize_After;
		private OKRichTextBox RtfDbReorganize_Before;
		private OKButton BtnDB_Backup;
		private Label LblStartInfo;
		private OKRichTextBox RtfBackup_Before;
		private OKRichTextBox RtfBackup_After;
		private KryptonButton ChooseDbBackupDir;
		private OKTextboxLight InfoDirBackup;
		private OKRichTextBox RtfAlternateInfo;
		private GroupBox GrpSicherungsverzeichnis;
		private GroupBox GrpBackupStrategie;
		private KryptonButton SetDefaultBackupDir;
		private OKRichTextBox RtfRestoreBackup_After;
		private OKButton BtnDB_RestoreBackup;
		private OKRadioButton OptionAktuell;
		private OKRadioButton OptionLetzte;
		private GroupBox GrpRestoreBackupStrategie;
		private OKRichTextBox RtfRestoreBackupInfo;
		private OKRichTextBox RtfRestoreBackup_Before;
		private OKRichTextBox okRichTextBox1;
		private GroupBox groupBox1;
		private KryptonButton kryptonButton1;
		private OKTextboxLight okTextboxLight1;
		private KryptonButton kryptonButton2;
		private GroupBox groupBox2;
		private OKRichTextBox okRichTextBox2;
		private OKRadioButton okRadioButton1;
		private OKRichTextBox okRichTextBox3;
		private OKRadioButton okRadioButton2;
		private OKRichTextBox okRichTextBox4;
		private OKButton okButton1;
		private GroupBox GrpRestoreBackupDB;
		private OKNumericUpDown BackupNachXTagen;
		private OKCheckBox BackupBenachrichtigung;
		private OKLabel LblBackupNachXTagen;
		private OKPage PageDB_Reorganize;
		private OKPage PageDB_MdacMsjetRepair;
		private OKPage PageDB_Backup;
		private OKPage PageDB_RestoreBackup;
		private OKButton BtnDB_SearchForBackupAndRestoreBackup;
		private IniFile Backup_Info;
		private Dictionary<string, string> CtorPresets;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
	}
}
