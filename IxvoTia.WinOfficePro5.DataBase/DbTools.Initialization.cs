/*
 * Initialize prepares the database maintenance window for the one task named by ConfigId:
 * reorganizing the databases, making a backup (manual, automatic, or a reminder check), restoring
 * a backup, or repairing the data access components. It first reads the constructor presets. From
 * them it gets the user database path, which gives the data folder and the Backup_Info.ini path,
 * and the INI section name that every backup setting is stored under. Each task then removes the
 * navigator pages of the other tasks, styles its rich-text panels and fills them with text built
 * through IDH in one shared StringBuilder. The backup and restore tasks load dates, the backup
 * directory and reminder settings from the INI file. The reminder check can leave the method early
 * by throwing, and base.Initialize runs last.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Data.OleDb;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Text;
using System.Windows.Forms;

using ADOX;

using IxvoTia.OfficeKit.GUIBase.BaseForms;
using IxvoTia.OfficeKit.Helpers;
using IxvoTia.OfficeKit.Krypton.Toolkit;
using IxvoTia.OfficeKit.Plugin.PluginInterfaces;
using static IxvoTia.OfficeKit.UserAccessRights;
using IxvoTia.Wo5.Constants;
using IxvoTia.Wo5.GUITools;

namespace IxvoTia.WinOfficePro5.DataBase
{
	public partial class DbTools : KitWindow, IModalUIPlugin
	{
		#region Overriden Methods
		
		#region Initialize
		protected override void Initialize()
		{
			#region Preset1
			// Presets are optional. Keys other than the three handled below are ignored, and
			// "BenutzerID" is accepted but nothing is done with it. If no "ConStr_DBBenutzer"
			// preset arrives, DBBenutzer_Path, DBBenutzer_Dir and Backup_Info_Path keep whatever
			// values they had, and the backup cases below rely on Backup_Info_Path.
			if (this.CtorPresets != null)
			{
				foreach (var pre in this.CtorPresets)
				{
					switch (pre.Key)
					{
						#region BenutzerID
						case "BenutzerID":
							break;
						#endregion BenutzerID
						
						#region ConStr_DBBenutzer
						// The connection string is kept as given, and only its "Data Source" entry
						// is used to locate files. For example, a Data Source of
						// C:\Daten\Wo5_Benutzer.mdb gives DBBenutzer_Dir C:\Daten and
						// Backup_Info_Path C:\Daten\Backup_Info.ini, so the backup INI always sits
						// next to the user database.
						case "ConStr_DBBenutzer":
							this.ConStr_DBBenutzer = pre.Value;
							System.Data.Common.DbConnectionStringBuilder conBuilder = new DbConnectionStringBuilder();
							conBuilder.ConnectionString = ConStr_DBBenutzer;
							DBBenutzer_Path = conBuilder["Data Source"].ToString();
							
							DBBenutzer_Dir = Path.GetDirectoryName(DBBenutzer_Path);
							Backup_Info_Path = Path.Combine(DBBenutzer_Dir, "Backup_Info.ini");
							
							break;
						#endregion ConStr_DBBenutzer
						
						#region DBName_DBDaten
						// The value becomes the INI section name. Every read and write on
						// Backup_Info below uses this section, so several data databases can keep
						// separate backup settings in the same Backup_Info.ini.
						case "DBName_DBDaten":
							IniSection_DBName = pre.Value;
							break;
						#endregion DBName_DBDaten
					}
				}
			}
			#endregion Preset1
			
			// This single builder is reused for every RTF document in this method. Each block
			// clears it with sb.Length = 0 before StartDoc, so text from an earlier document never
			// leaks into the next one.
			StringBuilder sb = new StringBuilder();

			#region switch (ConfigId)
			// Each case keeps exactly one of the four task pages (reorganize, backup, restore,
			// repair) in OkNavigatorContent and removes the other three. A ConfigId matching no
			// case removes nothing and goes straight to base.Initialize.
			switch (ConfigId)
			{

				#region case "DB_Reorganize"
				case "DB_Reorganize":
					#region Set win title
					this.Text = "WinOffice pro 5.3 - Datenbankpflege";
					#endregion Set win title
					
					#region Remove secondary pages
					
					#region Remove PageD_Backup
					// The IndexOf check makes each removal run only when the page is still in the
					// collection, so running the code a second time, or meeting a page that is
					// already gone, does nothing.
					if(OkNavigatorContent.Pages.IndexOf(PageDB_Backup) > -1)
						OkNavigatorContent.Pages.Remove(PageDB_Backup);
					#endregion Remove PageD_Backup

					#region Remove PageDB_RestoreBackup
					if(OkNavigatorContent.Pages.IndexOf(PageDB_RestoreBackup) > -1)
						OkNavigatorContent.Pages.Remove(PageDB_RestoreBackup);
					#endregion Remove PageDB_RestoreBackup
					
					#region Remove PageDB_MdacMsjetRepair
					if(OkNavigatorContent.Pages.IndexOf(PageDB_MdacMsjetRepair) > -1)
						OkNavigatorContent.Pages.Remove(PageDB_MdacMsjetRepair);
					#endregion Remove PageDB_MdacMsjetRepair

					#endregion Remove secondary pages

					#region PageDB_Reorganize Prepare RTFs
					// The "Before" panel gets a bottom border and the "After" panel a top border,
					// so together they frame the page content between two silver lines on the
					// section background colour.
					this.RtfDbReorganize_Before.StateCommon.Back.Color1 = cSectionColor;
					this.RtfDbReorganize_Before.StateCommon.Border.Color1 = cSectionColor;
					this.RtfDbReorganize_Before.StateCommon.Border.DrawBorders = PaletteDrawBorders.Bottom;
					this.RtfDbReorganize_Before.StateCommon.Border.Color1 = Color.Silver;
					this.RtfDbReorganize_Before.StateCommon.Content.Padding = new Padding(25);

					this.RtfDbReorganize_After.StateCommon.Back.Color1 = cSectionColor;
					this.RtfDbReorganize_After.StateCommon.Border.Color1 = cSectionColor;
					this.RtfDbReorganize_After.StateCommon.Border.DrawBorders = PaletteDrawBorders.Top;
					this.RtfDbReorganize_After.StateCommon.Border.Color1 = Color.Silver;
					this.RtfDbReorganize_After.StateCommon.Content.Padding = new Padding(25);

					sb.Length = 0;

					#region Rtf Difinition
					// These two IDH flags are set before StartDoc and stay in effect for all the
					// paragraphs added until EndDoc.
					IDH.ShowBoldTabsInRtf = true;
          IDH.HideUnderscoresFromAutoTabbing = true;

					// The document uses the font of the target control, so the generated RTF
					// matches the control's own font.
					IDH.StartDoc(sb, _Size.Size10, this.RtfDbReorganize_Before.Font.Name.ToString());

          IDH.AddParagraph(sb, "Aufgaben:", FontStyle.Bold);
          IDH.AddParagraph(sb);
          IDH.AddParagraph(sb, "Reorganisation der Datenbanken");
          IDH.AddParagraph(sb, "- Benutzer-Datenbank", FontStyle.Bold);
          IDH.AddParagraph(sb, "- Daten-Datenbank", FontStyle.Bold);
          IDH.AddParagraph(sb);
          IDH.AddParagraph(sb, "Reorganisation bedeutet reparieren und komprimieren der Datenbanken.", EmptyRendering.FtfMinimum);
          IDH.AddParagraph(sb, "Gelöschte Daten werden jetzt erst endgültig aus der Datenbank entfernt.", EmptyRendering.FtfMinimum);

					IDH.EndDoc(sb);

					this.RtfDbReorganize_Before.Rtf = sb.ToString();
					#endregion Rtf Difinition

					#endregion Prepare RTFs
					
					break;
				#endregion case "DB_Reorganize"

				#region case "DB_Backup"
				// Three configurations share this case: a manual backup, an automatic backup, and
				// a reminder check. The check branch below returns by throwing unless the user
				// confirms a backup in the dialog. If the user confirms, the check falls through
				// to the same backup page setup as a manual backup.
				case "DB_Backup":
				case "DB_BackupAutomatic":
				case "DB_BackupAutomaticCheck":
					
					DateTime now = DateTime.Now;
					DateTime nowMinus7 = now.AddDays(-8);

					#region Backup_Info anlegen
					// Backup_Info stays as it was (null unless it was set earlier) when the INI
					// file does not exist yet. Later code treats null as "no backup has been made
					// so far".
					if (File.Exists(Backup_Info_Path))
						Backup_Info = new IniFile(Backup_Info_Path);
					#endregion Backup_Info anlegen

					#region Microsodt XP & Vista Win*2000MD

					// delete Backup_Info_User.ini
					if (OfficeKitHelpers.IsOperatingSystemNewerThanVISTA())
					{
						// Declared before the try block so the catch block can name the path in
						// its warning, even if building the path fails partway.
						string pathToBackinfoUserFile = string.Empty;
						
						#region Backup_Info_User.ini löschen
						try
						{
							/*		WIN VISTA / WIN 7 	
							 * 		C:\Users\<USER_NAME>   \AppData\Local\VirtualStore\ProgramData\IxvoTia\Wo53\Daten\Backup_Info.ini
							* 
							* 		WIN XP User
							* 		C:\Dokumente und Einstellungen\  <USER_NAME>  \Lokale Einstellungen\
							* 		Anwendungsdaten\VirtualStore\ProgramData\IxvoTia\    Wo53    \Daten\Backup_Info.ini	
							
							*/

							string localSpecialFolder = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);

							// C:\Users\<USER_NAME>\AppData\Local\VirtualStore
							// C:\Documents and Settings\<USER_NAME>\Local Settings\Anwendungsdaten\VirtualStore

							string progToken = Path.GetFileName(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData));

							//C:\ProgramData																													
							  
							pathToBackinfoUserFile = Path.Combine(localSpecialFolder, "VirtualStore");
							pathToBackinfoUserFile = Path.Combine(pathToBackinfoUserFile, progToken);
							pathToBackinfoUserFile = Path.Combine(pathToBackinfoUserFile, "IxvoTia");
							pathToBackinfoUserFile = Path.Combine(pathToBackinfoUserFile , "Wo53");
							pathToBackinfoUserFile = Path.Combine(pathToBackinfoUserFile , "Daten");
							pathToBackinfoUserFile = Path.Combine(pathToBackinfoUserFile, "Backup_Info.ini");

							// A failure in any step, whether building the path or deleting the
							// file, only shows a warning. Initialization then continues with the
							// backup setup.
							if (File.Exists(pathToBackinfoUserFile))
								File.Delete(pathToBackinfoUserFile);
						}
						catch (Exception) { MessageBox.Show("Die Backup_Info Datei " + pathToBackinfoUserFile + " konnte nicht gelöscht werden!", "WinOffice pro 5.3", MessageBoxButtons.OK, MessageBoxIcon.Warning); }
						#endregion Backup_Info_User.ini löschen
					}
					#endregion Microsodt XP & Vista Win*2000MD

					#region Backup_Info = null
					// When the INI exists, its attributes are reset and a FullControl allow rule
					// is added before any of the IniWriteValue calls below touch it.
					if (File.Exists(Backup_Info_Path))
					{
						// set db folders to normal
						OfficeKitHelpers.SetFileNormal(Backup_Info_Path);
						OfficeKitHelpers.AddFileSecurity(Backup_Info_Path, FileSystemRights.FullControl, AccessControlType.Allow);
					}
					#endregion Backup_Info = null
					
					#region Check: Alternative Backup?
					// The reminder check never shows the backup page in most cases: every path
					// through this block throws, except the one where the reminder dialog returns
					// OK.
					if (this.ConfigId == "DB_BackupAutomaticCheck")
					{
						#region Backup_Info = null
						// Null here means no INI existed at step 148. On this first run the code
						// only seeds the defaults: remind every 7 days, reminders on (-1), and a
						// start date of today. It then leaves without prompting, so the first
						// prompt can come 7 days later at the earliest.
						if (Backup_Info == null)
						{
							Backup_Info = new IniFile(Backup_Info_Path);

							#region File.Exists(Backup_Info_Path)
							if (File.Exists(Backup_Info_Path))
							{
								// set db folders to normal
								OfficeKitHelpers.SetFileNormal(Backup_Info_Path);
								OfficeKitHelpers.AddFileSecurity(Backup_Info_Path, FileSystemRights.FullControl, AccessControlType.Allow);
							}
							#endregion File.Exists(Backup_Info_Path)

							Backup_Info.IniWriteValue(IniSection_DBName, "BackupErinnernAlleXTage", "7");
							Backup_Info.IniWriteValue(IniSection_DBName, "BackupErinnern", "-1");
							Backup_Info.IniWriteValue(IniSection_DBName, "BackupErinnernStartDate", DateTime.Now.ToShortDateString());
							
							if (this.IsHandleCreated == false)
								this.CreateHandle();

							// The exception message is the ConfigId itself. Throwing skips
							// everything below, including base.Initialize.
							throw new Exception("DB_BackupAutomaticCheck");
						}
						#endregion Backup_Info = null

						#region Backup_Info


						int backupErinnernIn;
						// In the section, "BackupErinnern" set to -1 means reminders are on, and 0
						// means the user turned them off. The backup page reads it the same way at
						// step 440. Any value other than -1 skips the date logic and throws at the
						// else branch.
						if (Backup_Info.ReadInteger(IniSection_DBName, "BackupErinnern") == -1)
						{
							backupErinnernIn = Backup_Info.ReadInteger(IniSection_DBName, "BackupErinnernAlleXTage");

							// The start date is written with ToShortDateString and read back with
							// Convert.ToDateTime. Both use the current culture, so the round trip
							// works as long as the culture stays the same between runs.
							string uiBackupErinnernStartDate = Backup_Info.ReadString(IniSection_DBName, "BackupErinnernStartDate");

							if (uiBackupErinnernStartDate.Length > 0)
							{
								DateTime backupErinnerDate = System.Convert.ToDateTime(uiBackupErinnernStartDate);

								// A backup is due only once the start date plus the interval lies
								// before today. For example, with a start on day 1 and an interval
								// of 7, the deadline is day 8. On day 8 Compare returns 0, so
								// there is no prompt yet. From day 9 on, the dialog is shown.
								if (DateTime.Compare(backupErinnerDate.AddDays(backupErinnernIn), DateTime.Today) >= 0)
								{
									if (this.IsHandleCreated == false)
										this.CreateHandle();

									throw new Exception("DB_BackupAutomaticCheck");
								}
								else
								{
									using (var askForBackup = new AskForBackup())
									{
										// Math.Max keeps the dialog's interval at least 1. For
										// example, a stored 0 or a negative value opens the dialog
										// showing 1.
										askForBackup.BackupNachXTagen.Value = Math.Max(1, Backup_Info.ReadInteger(IniSection_DBName, "BackupErinnernAlleXTage"));

										askForBackup.OptionErinnernIn.Checked = true;

										// Any result other than OK means "not now". A dialog
										// result of OK skips this block and falls through to the
										// normal backup page setup.
										if (askForBackup.ShowDialog(this) != DialogResult.OK)
										{
											// Choosing "no more reminders" writes 0, which blocks
											// future prompts at step 236 and later clears the
											// notification checkbox at step 440. The stored
											// interval and start date are left untouched.
											if (askForBackup.OptionNichtMehrErinnern.Checked)
												Backup_Info.IniWriteValue(IniSection_DBName, "BackupErinnern", "0");
											else
											{
												Backup_Info.IniWriteValue(IniSection_DBName, "BackupErinnernAlleXTage", askForBackup.BackupNachXTagen.Value.ToString());
												Backup_Info.IniWriteValue(IniSection_DBName, "BackupErinnern", "-1");
												// The new start date is today, so the next prompt
												// comes after the chosen number of days.
												Backup_Info.IniWriteValue(IniSection_DBName, "BackupErinnernStartDate", now.ToShortDateString());
											}

											if (this.IsHandleCreated == false)
												this.CreateHandle();

											throw new Exception("DB_BackupAutomaticCheck");
										}
									}
								}
							}
							else
							{
								// An empty start date is repaired with the same defaults as a
								// first run, and no prompt is shown this time.
								Backup_Info.IniWriteValue(IniSection_DBName, "BackupErinnernAlleXTage", "7");
								Backup_Info.IniWriteValue(IniSection_DBName, "BackupErinnern", "-1");
								Backup_Info.IniWriteValue(IniSection_DBName, "BackupErinnernStartDate", DateTime.Now.ToShortDateString());

								if (this.IsHandleCreated == false)
									this.CreateHandle();

								throw new Exception("DB_BackupAutomaticCheck");
							}
						}
						else
						{
							if (this.IsHandleCreated == false)
								this.CreateHandle();

							throw new Exception("DB_BackupAutomaticCheck");
						}
						#endregion Backup_Info
					}
					#endregion Check: Alternative Backup?

					#region  Check: Automatisches Backup?
					// In automatic mode the OK button is hidden, and the label tells the user that
					// the program will exit after a successful backup.
					if (this.ConfigId == "DB_BackupAutomatic")
					{
						this.BtnOK.Visible = false;

						this.LblStartInfo.TextAlign = ContentAlignment.MiddleLeft;
						this.LblStartInfo.Text = "Nach erfolgreicher Sicherung wird WinOffice pro 5.3 beendet!";
					}
					#endregion Check: Automatisches Backup?
					
					#region Set win title
					this.Text = "WinOffice pro 5.3 - Datenbankpflege";
					#endregion Set win title
					
					#region Remove secondary pages
					
					#region Remove PageD_Reine
					if(OkNavigatorContent.Pages.IndexOf(PageDB_Reorganize) > -1)
						OkNavigatorContent.Pages.Remove(PageDB_Reorganize);
					#endregion Remove PageD_Reine

					#region Remove PageDB_RestoreBackup
					if(OkNavigatorContent.Pages.IndexOf(PageDB_RestoreBackup) > -1)
						OkNavigatorContent.Pages.Remove(PageDB_RestoreBackup);
					#endregion Remove PageDB_RestoreBackup
					
					#region Remove PageDB_MdacMsjetRepair
					if(OkNavigatorContent.Pages.IndexOf(PageDB_MdacMsjetRepair) > -1)
						OkNavigatorContent.Pages.Remove(PageDB_MdacMsjetRepair);
					#endregion Remove PageDB_MdacMsjetRepair

					#endregion Remove secondary pages

					#region PageD_Backup Prepare RTFs
					this.RtfBackup_Before.StateCommon.Back.Color1 = cSectionColor;
					this.RtfBackup_Before.StateCommon.Border.Color1 = cSectionColor;
					this.RtfBackup_Before.StateCommon.Border.DrawBorders = PaletteDrawBorders.Bottom;
					this.RtfBackup_Before.StateCommon.Border.Color1 = Color.Silver;
					this.RtfBackup_Before.StateCommon.Content.Padding = new Padding(25, 7, 25, 0);

					this.RtfBackup_After.StateCommon.Back.Color1 = cSectionColor;
					this.RtfBackup_After.StateCommon.Border.Color1 = cSectionColor;
					this.RtfBackup_After.StateCommon.Border.DrawBorders = PaletteDrawBorders.Top;
					this.RtfBackup_After.StateCommon.Border.Color1 = Color.Silver;
					this.RtfBackup_After.StateCommon.Content.Padding = new Padding(25, 7, 25, 0);

					this.RtfAlternateInfo.StateCommon.Back.Color1 = Color.WhiteSmoke;
					this.RtfAlternateInfo.StateCommon.Border.DrawBorders = PaletteDrawBorders.None;
					this.RtfAlternateInfo.StateCommon.Content.Padding = new Padding(7, 5, 7, -1);

					// upperSectionLastDate is not used in this case; the restore case fills it.
					// upperSectionOpenDate holds the date of the backup in the Aktuell folder.
					string upperSectionLastDate = string.Empty;;
					string upperSectionOpenDate = string.Empty;

					sb.Length = 0;

					#region Rtf Difinition
					IDH.ShowBoldTabsInRtf = true;
					IDH.HideUnderscoresFromAutoTabbing = true;

					IDH.StartDoc(sb, _Size.Size2, this.RtfBackup_Before.Font.Name.ToString());

					IDH.AddParagraph(sb, "Vorhandene Sicherungen:", FontStyle.Bold);
					IDH.AddParagraph(sb, "(in den folgenden Unterverzeichnissen des Hauptsicherungsverzeichnisses)", FontStyle.Regular);

					// Null Backup_Info means no INI file was found, which is shown in red as "no
					// backup made yet". Otherwise each of the two dates is listed only if its INI
					// entry is non-empty.
					if (Backup_Info == null)
						IDH.AddParagraph(sb, "Es wurde noch keine Sicherung erzeugt.", FontStyle.Regular, _Color.Red);
					else
					{
						IDH.AddParagraph(sb);
						upperSectionOpenDate = Backup_Info.ReadString(IniSection_DBName, "AktBackupDate");

						if (upperSectionOpenDate.Length > 0)
						{
							IDH.AddSingleText(sb, "in Aktuell am: ", FontStyle.Bold);
							IDH.Tab(sb);
							IDH.AddParagraph(sb, upperSectionOpenDate, FontStyle.Regular, _Color.Blue);
						}

						// LastDate is a field, not a local, so the value read here stays on the
						// form after Initialize.
						LastDate = Backup_Info.ReadString(IniSection_DBName, "LastBackupDate");

						if (LastDate.Length > 0)
						{
							IDH.AddSingleText(sb, "in Letzte am: ", FontStyle.Bold);
							IDH.Tab(sb);
							IDH.AddParagraph(sb, LastDate, FontStyle.Regular, _Color.Blue);
						}
					}
					IDH.EndDoc(sb);

					this.RtfBackup_Before.Rtf = sb.ToString();
					#endregion Rtf Generation


					#region Alternative Info Difinition
					sb.Length = 0;

					// The text explains the two-folder rotation: a new backup goes into Aktuell,
					// and the previous one moves into Letzte, so daily backups always keep the
					// last two days.
					IDH.StartDoc(sb, _Size.Size2, this.RtfAlternateInfo.Font.Name.ToString());
					IDH.AddSingleText(sb, "In dem Hauptsicherungsverzeichnis werden zwei Unterordner", FontStyle.Regular, _Color.Black);
					IDH.AddSingleText(sb, "Aktuell", FontStyle.Bold, _Color.Black);
					IDH.AddSingleText(sb, "und", FontStyle.Regular, _Color.Black);
					IDH.AddSingleText(sb, "Letzte", FontStyle.Bold, _Color.Black);
					IDH.AddParagraph(sb, "angelegt.", FontStyle.Regular);
					IDH.AddSingleText(sb, "Die Sicherung erfolgt immer im Unterverzeichnis", FontStyle.Regular, _Color.Black);
					IDH.AddSingleText(sb, "Aktuell", FontStyle.Bold, _Color.Black);
					IDH.AddParagraph(sb, ".", FontStyle.Regular);
					IDH.AddParagraph(sb);
					IDH.AddSingleText(sb, "Falls in dem Unterverzeichnis", FontStyle.Regular, _Color.Black);
					IDH.AddSingleText(sb, "Aktuell", FontStyle.Bold, _Color.Black);
					IDH.AddSingleText(sb, "schon eine Sicherung gespeichert war wird diese in das Unterverzeichnis", FontStyle.Regular, _Color.Black);
					IDH.AddSingleText(sb, "Letzte", FontStyle.Bold, _Color.Black);
					IDH.AddParagraph(sb, "verschoben und durch die neue Sicherungsdatei ersetzt.");
					IDH.AddParagraph(sb);
					IDH.AddParagraph(sb, "Mit diesem Vorgehen haben Sie bei einer täglichen Sicherung immer die Daten der letzten beiden Tage zur verfügung.");
					IDH.AddParagraph(sb, "Wir empfehlen trotzdem in regelmäßigen Abständen zusätzliche Sicherungen des Sicherungsverzeichnisses an einem sicheren Ort zu speichern.");
					IDH.EndDoc(sb);

					this.RtfAlternateInfo.Rtf = sb.ToString();
					#endregion Alternative Info Difinition

					#endregion PageD_Backup Prepare RTFs

					#region Define BackupDir, Automatic-Upload and Messages

					// With an INI present, an empty "BackupDir" entry falls back to
					// GetDefaultBackupPath. A stored interval below 1, such as 0, shows as 7. The
					// notification box is cleared only for a stored 0 and is checked for every
					// other value. Without an INI, all three controls get these same defaults.
					if (Backup_Info != null)
					{
						InfoDirBackup.Text = Backup_Info.ReadString(IniSection_DBName, "BackupDir");
						string defaultBackupPath = GetDefaultBackupPath();
						if (InfoDirBackup.Text.Length == 0)
							InfoDirBackup.Text = defaultBackupPath;

						if (Backup_Info.ReadInteger(IniSection_DBName, "BackupErinnernAlleXTage") < 1)
							this.BackupNachXTagen.Value = 7;
						else
							this.BackupNachXTagen.Value = Backup_Info.ReadInteger(IniSection_DBName, "BackupErinnernAlleXTage");

						if (Backup_Info.ReadInteger(IniSection_DBName, "BackupErinnern") == 0)
							this.BackupBenachrichtigung.Checked = false;
						else
							this.BackupBenachrichtigung.Checked = true;

					}
					else
					{
						InfoDirBackup.Text = GetDefaultBackupPath();
						this.BackupNachXTagen.Value = 7;
						this.BackupBenachrichtigung.Checked = true;
					}
					#endregion Define BackupDir, Automatic-Upload and Messages

					break;
				#endregion case "DB_Backup"

				#region case "DB_RestoreBackup"
				// Restore decides whether a standard backup exists, and backupExists then drives
				// all the text and control visibility below. It counts as existing only when the
				// INI exists and the Aktuell subfolder of its "BackupDir" holds the compressed
				// data file.
				case "DB_RestoreBackup":

					#region Set win title
					this.Text = "WinOffice pro 5.3 - Datenbankpflege";
					#endregion Set win title
					
					#region Remove secondary pages
					
					#region Remove PageD_Reine
					if(OkNavigatorContent.Pages.IndexOf(PageDB_Reorganize) > -1)
						OkNavigatorContent.Pages.Remove(PageDB_Reorganize);
					#endregion Remove PageD_Reine

					#region Remove PageD_Backup
					if(OkNavigatorContent.Pages.IndexOf(PageDB_Backup) > -1)
						OkNavigatorContent.Pages.Remove(PageDB_Backup);
					#endregion Remove PageD_Backup
					
					#region Remove PageDB_MdacMsjetRepair
					if(OkNavigatorContent.Pages.IndexOf(PageDB_MdacMsjetRepair) > -1)
						OkNavigatorContent.Pages.Remove(PageDB_MdacMsjetRepair);
					#endregion Remove PageDB_MdacMsjetRepair

					#endregion Remove secondary pages
					
					#region PageD_RestoreBackup Prepare RTFs

					this.RtfRestoreBackup_Before.StateCommon.Back.Color1 = cSectionColor;
					this.RtfRestoreBackup_Before.StateCommon.Border.Color1 = cSectionColor;
					this.RtfRestoreBackup_Before.StateCommon.Border.DrawBorders = PaletteDrawBorders.Bottom;
					this.RtfRestoreBackup_Before.StateCommon.Border.Color1 = Color.Silver;
					this.RtfRestoreBackup_Before.StateCommon.Content.Padding = new Padding(25, 7, 25, 0);

					this.RtfRestoreBackup_After.StateCommon.Back.Color1 = cSectionColor;
					this.RtfRestoreBackup_After.StateCommon.Border.Color1 = cSectionColor;
					this.RtfRestoreBackup_After.StateCommon.Border.DrawBorders = PaletteDrawBorders.Top;
					this.RtfRestoreBackup_After.StateCommon.Border.Color1 = Color.Silver;
					this.RtfRestoreBackup_After.StateCommon.Content.Padding = new Padding(25, 7, 25, 0);

					this.RtfRestoreBackupInfo.StateCommon.Back.Color1 = Color.WhiteSmoke;
					this.RtfRestoreBackupInfo.StateCommon.Border.DrawBorders = PaletteDrawBorders.None;
					this.RtfRestoreBackupInfo.StateCommon.Content.Padding = new Padding(7, 5, 7, -1);

					bool backupExists = true;

					// The INI is read from disk here, because the backup case's earlier load at
					// step 148 does not run for this configuration.
					if (File.Exists(Backup_Info_Path))
						Backup_Info = new IniFile(Backup_Info_Path);

					sb.Length = 0;

					#region Rtf Before Difinition
					IDH.ShowBoldTabsInRtf = true;
					IDH.HideUnderscoresFromAutoTabbing = true;

					IDH.StartDoc(sb, _Size.Size2, this.RtfRestoreBackup_Before.Font.Name.ToString());

					IDH.AddParagraph(sb, "Vorhandene Sicherungen:", FontStyle.Bold);
					IDH.AddParagraph(sb, "(in den folgenden Unterverzeichnissen des Hauptsicherungsverzeichnisses)", FontStyle.Regular);

					if (Backup_Info == null)
					{
						backupExists = false;
						IDH.AddParagraph(sb, "Es wurde keine Sicherung in dem Standard-Datensicherungsverzeichnis gefunden!", FontStyle.Regular, _Color.Red);
					}
					else
					{
						BackupDir_Main = Backup_Info.ReadString(IniSection_DBName, "BackupDir");
						
						#region Dir_Aktuell
						string Dir_Aktuell = Path.Combine(BackupDir_Main, "Aktuell");

						// GetFileNameWithoutExtension removes only the last extension, so
						// "Wo5_Daten.lw" becomes "Wo5_Daten" and the backup name becomes
						// "Wo5_Daten.lw.gz". The whole check therefore looks for
						// <BackupDir>\Aktuell\Wo5_Daten.lw.gz.
						FileName_DBDaten_WithoutExt = Path.GetFileNameWithoutExtension("Wo5_Daten.lw");
						FileName_DBDaten_Backup = FileName_DBDaten_WithoutExt + ".lw.gz";

							if (!File.Exists(Path.Combine(Dir_Aktuell, FileName_DBDaten_Backup)))
						{
							backupExists = false;
							IDH.AddParagraph(sb, "Es wurde keine Sicherung in dem Standard-Datensicherungsverzeichnis gefunden!", FontStyle.Regular, _Color.Red);
						}
						else
						{
							IDH.AddParagraph(sb);
							upperSectionLastDate = Backup_Info.ReadString(IniSection_DBName, "AktBackupDate");

							if (upperSectionLastDate.Length > 0)
							{
								IDH.AddSingleText(sb, "in Aktuell vom: ", FontStyle.Bold);
								IDH.Tab(sb);
								IDH.AddParagraph(sb, upperSectionLastDate, FontStyle.Regular, _Color.Blue);
								// The radio button captions get their dates here, and only when
								// the INI has an entry for that date. Otherwise each caption keeps
								// its designer text.
								this.OptionAktuell.Values.Text = "Aktuell (vom: " + upperSectionLastDate + ")";

							}

							LastDate = Backup_Info.ReadString(IniSection_DBName, "LastBackupDate");

							if (LastDate.Length > 0)
							{
								IDH.AddSingleText(sb, "in Letzte vom: ", FontStyle.Bold);
								IDH.Tab(sb);
								IDH.AddParagraph(sb, LastDate, FontStyle.Regular, _Color.Blue);
								this.OptionLetzte.Values.Text = "Letzte (vom: " + LastDate + ")";
							}
						}
						#endregion Dir_Aktuell
					}

					IDH.EndDoc(sb);

					RtfRestoreBackup_Before.Rtf = sb.ToString();
					#endregion Rtf Before Difinition


					#region Rtf Info Difinition
					sb.Length = 0;

					IDH.StartDoc(sb, _Size.Size2, this.RtfRestoreBackupInfo.Font.Name.ToString());
					// When backupExists is true, Backup_Info is not null, because a null INI sets
					// backupExists to false at step 519. That makes the reads here safe from null.
					if (backupExists)
					{
						LastDate = Backup_Info.ReadString(IniSection_DBName, "LastBackupDate");
						BackupDir_Main = Backup_Info.ReadString(IniSection_DBName, "BackupDir");

						IDH.AddSingleText(sb, "In dem Hauptsicherungsverzeichnis gibt es zwei Unterordner", FontStyle.Regular, _Color.Black);
						IDH.AddSingleText(sb, "Aktuell", FontStyle.Bold, _Color.Black);
						IDH.AddSingleText(sb, "und", FontStyle.Regular, _Color.Black);
						IDH.AddSingleText(sb, "Letzte", FontStyle.Bold, _Color.Black);
						IDH.AddParagraph(sb, ".", FontStyle.Regular);
						IDH.AddParagraph(sb, "Diese Unterordner enthalten die letzten beiden Sicherungen.", FontStyle.Regular);
						IDH.AddParagraph(sb);
						IDH.AddParagraph(sb, "Wählen Sie eine dieser Sicherungen aus um deren Daten einzulesen.");
						IDH.AddParagraph(sb);
						IDH.AddParagraph(sb, "Ihre im Moment aktuellen Daten werden in dem Hauptsicherungsverzeichnis-Unterordner:", FontStyle.Regular);
						IDH.AddSingleText(sb, "Restore", FontStyle.Bold, _Color.Black);
						IDH.AddParagraph(sb, "gesichert.");
						IDH.AddParagraph(sb);
						IDH.AddParagraph(sb, "Bitte verwenden Sie das Datensicherungs-Einlesen nur im Notfall!", FontStyle.Bold, _Color.Red);
					}
					else
					{
						IDH.AddParagraph(sb, "Es gibt noch keine Standard-Datensicherungen!", FontStyle.Regular, _Color.Red);
						IDH.AddParagraph(sb);

						// Without a standard backup, the text points the user to the search
						// button. Step 612 makes that button visible only in this case.
						IDH.AddParagraph(sb, "Sie können mit Hilfe der 'Bestehende Datensicherung suchen und einlesen...' nach einer anderen Datensicherung suchen und die Daten aus dieser Sicherung einlesen.", FontStyle.Regular, _Color.Blue);
					}
					IDH.EndDoc(sb);

					this.RtfRestoreBackupInfo.Rtf = sb.ToString();
					#endregion Rtf Info Difinition

					#endregion PageD_RestoreBackup Prepare RTFs

					// The restore button, the selection group and the preselected Aktuell option
					// appear only when a standard backup exists. The search button is shown in
					// exactly the opposite case.
					this.OptionAktuell.Checked = backupExists;
					this.BtnDB_RestoreBackup.Visible = backupExists;

					this.GrpRestoreBackupDB.Visible = backupExists;
					this.BtnDB_SearchForBackupAndRestoreBackup.Visible = !backupExists;

					// An empty last-backup date disables the Letzte option and greys its caption,
					// since there is no second backup to choose.
					if (LastDate.Length <= 0)
					{
						this.OptionLetzte.Enabled = false;
						this.OptionLetzte.StateCommon.ShortText.Color1 = Wo5Colors.DescriptionLableForeColor;
					}

					// Without a standard backup, both option captions are greyed in the
					// description label colour.
					if (backupExists == false)
					{
						this.OptionAktuell.StateCommon.ShortText.Color1 = Wo5Colors.DescriptionLableForeColor;
						this.OptionLetzte.StateCommon.ShortText.Color1 = Wo5Colors.DescriptionLableForeColor;
						
					}
					else
						GetDefaultBackupPath();

					break;
				#endregion case "DB_RestoreBackup"

				#region case "DB_MdacMsjetRepair"
				// The repair task only sets up its page and explanatory text here. Nothing in this
				// method changes files or settings for this task.
				case "DB_MdacMsjetRepair":
					
					#region Set win title
					this.Text = "WinOffice pro 5.3 - Datenbankpflege";
					#endregion Set win title
					
					#region Remove secondary pages
					
					#region Remove PageD_Reine
					if(OkNavigatorContent.Pages.IndexOf(PageDB_Reorganize) > -1)
						OkNavigatorContent.Pages.Remove(PageDB_Reorganize);
					#endregion Remove PageD_Reine

					#region Remove PageD_Backup
					if(OkNavigatorContent.Pages.IndexOf(PageDB_Backup) > -1)
						OkNavigatorContent.Pages.Remove(PageDB_Backup);
					#endregion Remove PageD_Backup

					#region Remove PageDB_RestoreBackup
					if(OkNavigatorContent.Pages.IndexOf(PageDB_RestoreBackup) > -1)
						OkNavigatorContent.Pages.Remove(PageDB_RestoreBackup);
					#endregion Remove PageDB_RestoreBackup
					
					#endregion Remove secondary pages
					
					#region PageDB_MdacMsjetRepair Prepare RTFs
					this.RtfMdacMsjet_Before.StateCommon.Back.Color1 = cSectionColor;
					this.RtfMdacMsjet_Before.StateCommon.Border.Color1 = cSectionColor;
					this.RtfMdacMsjet_Before.StateCommon.Border.DrawBorders = PaletteDrawBorders.Bottom;
					this.RtfMdacMsjet_Before.StateCommon.Border.Color1 = Color.Silver;
					// These panels get 10-pixel top and bottom padding, where the backup and
					// restore panels use 7 at the top and 0 at the bottom.
					this.RtfMdacMsjet_Before.StateCommon.Content.Padding = new Padding(25, 10, 25, 10);

					this.RtfMdacMsjet_After.StateCommon.Back.Color1 = cSectionColor;
					this.RtfMdacMsjet_After.StateCommon.Border.Color1 = cSectionColor;
					this.RtfMdacMsjet_After.StateCommon.Border.DrawBorders = PaletteDrawBorders.Top;
					this.RtfMdacMsjet_After.StateCommon.Border.Color1 = Color.Silver;
					this.RtfMdacMsjet_After.StateCommon.Content.Padding = new Padding(25, 10, 25, 10);

					sb.Length = 0;

					#region Rtf Difinition
					IDH.ShowBoldTabsInRtf = true;
					IDH.HideUnderscoresFromAutoTabbing = true;

					IDH.StartDoc(sb, _Size.Size10, this.RtfDbReorganize_Before.Font.Name.ToString());

					IDH.AddParagraph(sb, "Anwendungsfall:", FontStyle.Bold);
					IDH.AddParagraph(sb);
					IDH.AddParagraph(sb, "Eventuell funktioniert WinOffice pro 5.3 bei einer nicht korrrekten MDAC Installation nicht korrekt.");
					IDH.AddParagraph(sb, "MDAC (Microsoft Data Access Components) ist eine Sammlung von Komponenten, die Datenbankverbindungs-Funktionen auf Windows-Plattformen zur Verfügung stellt.");
					IDH.AddParagraph(sb);
					IDH.AddParagraph(sb, "Sollten bei dem Betrieb von WinOffice pro 5.3 Probleme wie:", FontStyle.Regular);
					IDH.AddParagraph(sb, "- „Provider nicht gefunden...“", FontStyle.Bold);
					IDH.AddParagraph(sb, "- „Prozedureinsprungspunkt nicht gefunden...“", FontStyle.Bold);
					IDH.AddParagraph(sb, "auftreten könnte diese Reparatur Abhilfe schaffen.", EmptyRendering.FtfMinimum);
					IDH.EndDoc(sb);

					this.RtfMdacMsjet_Before.Rtf = sb.ToString();
					#endregion Rtf Difinition

					#endregion PageDB_MdacMsjetRepair Prepare RTFs
					break;
				#endregion case "DB_MdacMsjetRepair"
			}
			#endregion switch (ConfigId)

			// base.Initialize runs only after the task-specific setup. Any path that throws in the
			// reminder check never reaches it.
			this.ShowIcon = true;
			base.Initialize();
		}
		#endregion Initialize
		#endregion Overriden Methods
	}
}
