/*
 * Restores the compressed data database file, re-registers data-access DLLs and stores
 * backup-reminder settings for a database maintenance dialog. GetDefaultBackupPath reads the data
 * file's connection string from the user database and fills ConStr_DBDaten and DBDaten_Path.
 * BtnDB_RestoreBackup_Click uses that path: it checks for a lock file, compresses a safety copy of
 * the current data through CreateBackup, and only then lets RestoreBackup decompress an archive
 * from the configured backup folder over the data file. The search handler restores a user-picked
 * archive through RestoreBackup directly. Every handler reports its outcome as RTF built with IDH
 * in the dialog's result boxes.
 */
using System;
using System.Data.Common;
using System.Diagnostics;
using System.Drawing;
using System.Data;
using System.Data.OleDb;
using System.IO;
using System.IO.Compression;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Text;
using System.Windows.Forms;
using ADOX;
using IxvoTia.OfficeKit.Data;
using IxvoTia.OfficeKit.GUIBase.BaseForms;
using IxvoTia.OfficeKit.Helpers;
using IxvoTia.OfficeKit.Krypton.Toolkit;
using IxvoTia.OfficeKit.LifetimeServices;
using IxvoTia.OfficeKit.Plugin;
using IxvoTia.OfficeKit.Plugin.HandlingInterfaces;
using IxvoTia.OfficeKit.Plugin.PluginInterfaces;
using IxvoTia.OfficeKit.Remoting;
using static IxvoTia.OfficeKit.UserAccessRights;
using IxvoTia.Wo5.Constants;
using IxvoTia.Wo5.GUIBase;
using IxvoTia.Wo5.GUITools;

namespace IxvoTia.WinOfficePro5.DataBase
{
    public partial class DbTools : KitWindow, IModalUIPlugin
    {
        #region Local Variables und Methoden
        /// <summary>
        /// Looks up the one connection row whose database name equals IniSection_DBName and stores
        /// its connection string in ConStr_DBDaten and its file path in DBDaten_Path. It returns
        /// the Backup folder beside that file. On zero or several matching rows it warns the user
        /// and returns an empty string, and both fields keep their previous values.
        /// </summary>
        private string GetDefaultBackupPath()
        {
            // Single quotes in the name are doubled so the value stays one SQL literal, e.g.
            // Kunde's is sent as 'Kunde''s'. A null name becomes an empty string.
            string strSql = "SELECT TConnection.ConnectionString, TDataBase.Bezeichnung FROM TConnection INNER JOIN TDataBase ON TConnection.DataBaseID = TDataBase.DataBaseID "
                            + "WHERE (((TDataBase.Bezeichnung)='" + (IniSection_DBName ?? string.Empty).Replace("'", "''") + "')) ORDER BY TConnection.ConnectionID;";
            DataTable dtConnections = new DataTable("dtConnections");

            using (IDbAccessHelpers cDbAccess = DbAccessHelpers.New("GetDbBckupPath", this.ConStr_DBBenutzer, DataBaseTypes.CommonXmlDb))
            {
                cDbAccess.FillTable(dtConnections, strSql);

                // Exactly one row is accepted. Two connections for the same database name are
                // treated like no match, since the file path would be ambiguous.
                if (dtConnections != null && dtConnections.Rows.Count == 1)
                {
                    DbConnectionStringBuilder cStrBuilder = new DbConnectionStringBuilder();
                    cStrBuilder.Clear();
                    DBDaten_Path = string.Empty;

                    // The builder splits the stored string into key/value pairs so that the file
                    // path can be read by its key.
                    cStrBuilder.ConnectionString = dtConnections.Rows[0]["ConnectionString"].ToString();

                    // ConStr_DBDaten receives the string as the builder renders it, not the raw
                    // column text.
                    this.ConStr_DBDaten = cStrBuilder.ConnectionString;

                    DBDaten_Path = cStrBuilder["Data Source"].ToString();

                    // Example: a Data Source of C:\Daten\Wo5_Daten.lw gives DBDaten_Path
                    // C:\Daten\Wo5_Daten.lw and the return value C:\Daten\Backup. The folder is
                    // only computed here, not created.
                    return Path.Combine(Path.GetDirectoryName(this.DBDaten_Path), "Backup");
                }
                else
                {
                    MessageBox.Show("Die benötigte Datenbank Datei konnte nicht ausfindig gemacht werden. (Der Connection String konnte nicht ermittelt werden!)", "WinOffice pro 5.3", MessageBoxButtons.OK, MessageBoxIcon.Warning);

                    return string.Empty;
                }
            }
        }

        /// <summary>
        /// Saves the reminder setting only when the dialog was opened with ConfigId "DB_Backup";
        /// for any other configuration this handler writes nothing. Values go into the INI section
        /// named by IniSection_DBName.
        /// </summary>
        private void BtnOK_Click(object sender, System.EventArgs e)
        {
			if (this.ConfigId == "DB_Backup")
			{
				// Before the first backup no INI exists yet; it is created here as the backup creates it.
				if (this.Backup_Info == null)
					this.Backup_Info = new IniFile(this.Backup_Info_Path);
				// With reminders on, the interval in days and the flag "-1" are written. With
				// reminders off, only the flag becomes "0", and the previously stored interval
				// stays in the file.
				if(this.BackupBenachrichtigung.Checked)
				{
                    this.Backup_Info.IniWriteValue(this.IniSection_DBName, "BackupErinnernAlleXTage", this.BackupNachXTagen.Value.ToString());
                    this.Backup_Info.IniWriteValue(this.IniSection_DBName, "BackupErinnern", "-1");
                }
				else
				{
                    this.Backup_Info.IniWriteValue(this.IniSection_DBName, "BackupErinnern", "0");
				}
			}
        }

        /// <summary>
        /// Restores the data file from the Aktuell or Letzte subfolder of the backup root. The
        /// steps run in a fixed order: lock-file check, safety copy, then overwrite. Each step runs
        /// only if the one before left blo_OK true. Backup_Info and DBDaten_Path must already be
        /// set before this handler runs.
        /// </summary>
        private void BtnDB_RestoreBackup_Click(object sender, System.EventArgs e)
        {
            string OptionString = string.Empty;

            if (this.OptionAktuell.Checked)
            {
                OptionString = "Aktuell";
            }
            else
            {
                OptionString = "Letzte";
            }

            // Any answer other than Yes leaves the data untouched.
            if (MessageBox.Show("Wollen Sie wirklich Ihre bestehenden Daten mit den Daten aus der Datensicherung -" + OptionString + "- überschreiben?", "Sicherheitsrückfrage", MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
            {
                return;
            }

            try
            {
                Cursor.Current = Cursors.WaitCursor;
                StringBuilder sB = new StringBuilder();
                sB.Length = 0;

                IDH.StartDoc(sB, _Size.Na, RtfRestoreBackup_After.Font.Name.ToString());
                IDH.AddParagraph(sB, "Ergebnis des Einlesevorganges:", FontStyle.Bold, EmptyRendering.EmptyLine);

                // The backup root is read from the BackupDir key of this database's INI section.
                this.BackupDir_Main = Backup_Info.ReadString(this.IniSection_DBName, "BackupDir");

                string Restore_PathDir = Path.Combine(this.BackupDir_Main, "Restore");

                // The base name "Wo5_Daten" comes from a fixed file name, not from DBDaten_Path.
                // The lock file, archive and safety copy names are all built from it.
                this.FileName_DBDaten_WithoutExt = Path.GetFileNameWithoutExtension("Wo5_Daten.lw");

                bool blo_OK = true;

                string DBDaten_Dir = Path.GetDirectoryName(DBDaten_Path);

                // A Wo5_Daten.ldb beside the data file is the Jet lock file that exists while the
                // database is open. In that case both the copy and the restore are skipped, and
                // the failure message asks the user to close all programs.
                if (File.Exists(Path.Combine(DBDaten_Dir, this.FileName_DBDaten_WithoutExt + ".ldb")))
                {
                    blo_OK = false;
                }

                if (blo_OK == true)
                {
                    // Directory rights are added only when EnsureDirectoryExists reports true.
                    if (OfficeKitHelpers.EnsureDirectoryExists(Restore_PathDir, true) == true)
                    {
                        OfficeKitHelpers.AddDirectorySecurity(Restore_PathDir, FileSystemRights.FullControl, AccessControlType.Allow);
                    }

                    // GetTempFileName creates an empty temporary file, which File.Copy then
                    // overwrites because its overwrite flag is set. The safety copy is compressed
                    // from this temporary copy rather than from the data file itself.
                    this.TempFile_DBDaten = Path.GetTempFileName();

                    this.FileName_DBDaten_Backup = FileName_DBDaten_WithoutExt + ".lw.gz";
                    // The safety copy name has the current date appended as day.month.year, which
                    // holds no path separator in any culture. For example, "Wo5_Daten.lw.gz.14.12.2026".
                    // Several restores on the same day overwrite the same safety copy.
                    string AFileName_DBDaten_BackupWithDate = FileName_DBDaten_WithoutExt + ".lw.gz." + DateTime.Today.ToString("dd.MM.yyyy");

                    try
                    {
                        if (File.Exists(this.DBDaten_Path))
                        {
                            File.Copy(this.DBDaten_Path, this.TempFile_DBDaten, true);
                        }
                        else
                        {
                            // No catch follows, so this exception leaves the handler after the
                            // finally blocks delete the temp files and reset the cursor. No result
                            // text is shown.
                            throw new Exception("Die Daten-Datenbank wurde nicht gefunden.");
                        }

                        // This safety copy of the current data is written to the Restore folder
                        // before the chosen backup replaces the data file. It is the only way back
                        // if the restored backup is the wrong one, so without it the data file is
                        // not overwritten.
                        blo_OK = this.CreateBackup(this.TempFile_DBDaten, Path.Combine(Restore_PathDir, AFileName_DBDaten_BackupWithDate));
                    }
                    finally
                    {
                        // The temp files are removed whether compression succeeded or threw.
                        if (File.Exists(this.TempFile_DBBenutzer))
                        {
                            File.Delete(this.TempFile_DBBenutzer);
                        }

                        if (File.Exists(this.TempFile_DBDaten))
                        {
                            File.Delete(this.TempFile_DBDaten);
                        }
                    }

                    string BackupFileDir_Zero = string.Empty;

                    // The same option named in the confirmation text selects the source folder.
                    // For example, BackupDir D:\Sicherung with Aktuell gives
                    // D:\Sicherung\Aktuell\Wo5_Daten.lw.gz.
                    if (this.OptionAktuell.Checked)
                    {
                        BackupFileDir_Zero = Path.Combine(this.BackupDir_Main, "Aktuell");
                    }
                    else
                    {
                        BackupFileDir_Zero = Path.Combine(this.BackupDir_Main, "Letzte");
                    }

                    if (blo_OK == true)
                        blo_OK = RestoreBackup(Path.Combine(BackupFileDir_Zero, this.FileName_DBDaten_Backup), this.DBDaten_Path);
                }

                // blo_OK is false here if the lock file existed, the safety copy failed or
                // RestoreBackup failed. All three cases end in the same red result and message.
                if (blo_OK == true)
                {
                    // Only after a successful overwrite do these helpers remove the done files and
                    // the Plugins.cache file under the program section base.
                    OfficeKitHelpers.DeleteDoneFiles(Wo5Consts.PrgSectionBase);

					OfficeKitHelpers.DeletePluginsDotCacheFile(Wo5Consts.PrgSectionBase, "Plugins", "Plugins.cache");

                    IDH.AddParagraph(sB, EmptyRendering.EmptyLine);
                    IDH.AddSingleText(sB, "+ ", FontStyle.Bold, _Color.Green);
                    IDH.AddParagraph(sB, "Gesicherte Daten wurden eingelesen.", FontStyle.Regular, _Color.Green, EmptyRendering.NoEmptyLine);
                    IDH.EndDoc(sB);

                    this.RtfRestoreBackup_After.Rtf = sB.ToString();

                    this.RtfRestoreBackup_Before.Rtf = string.Empty;

                    MessageBox.Show("Das Einlesen der Daten aus der Sicherung ist abgeschlossen!", "WinOffice pro 5.3", MessageBoxButtons.OK, MessageBoxIcon.Information);

                    // The restore button and group are disabled after success, so the same dialog
                    // cannot start a second restore. The failure branch leaves them enabled for a
                    // retry.
                    this.BtnDB_RestoreBackup.Enabled = false;
                    this.GrpRestoreBackupDB.Enabled = false;
                }
                else
                {
                    IDH.AddParagraph(sB, EmptyRendering.EmptyLine);
                    IDH.AddSingleText(sB, "- ", FontStyle.Bold, _Color.Red);
                    IDH.AddParagraph(sB, "Gesicherte Daten konnten nicht eingelesen werden.", FontStyle.Regular, _Color.Red, EmptyRendering.NoEmptyLine);
                    IDH.EndDoc(sB);

                    this.RtfRestoreBackup_After.Rtf = sB.ToString();

                    this.RtfRestoreBackup_Before.Rtf = string.Empty;

                    MessageBox.Show("Das Einlesen der Datensicherung konnte nicht ausgeführt werden!" + Environment.NewLine
                                    + "Bitte prüfen Sie, ob alle WinOffice pro 5.3 Programme beendet sind!", "WinOffice pro 5.3", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
            }
            finally
            {
                Cursor.Current = Cursors.Default;
            }
        }

        /// <summary>
        /// Restores a Wo5_Daten.lw.gz archive that the user picks, writing it over Wo5_Daten.lw in
        /// the folder that holds the default Backup folder. Unlike BtnDB_RestoreBackup_Click, this
        /// path checks for no lock file and writes no safety copy before RestoreBackup overwrites
        /// the data file.
        /// </summary>
        private void BtnDB_SearchForBackupAndRestoreBackup_Click(object sender, System.EventArgs e)
        {
            string DefaultBackupPath = GetDefaultBackupPath();

            // Removing the six characters of "Backup" keeps the trailing separator. Example:
            // C:\Daten\Backup has 15 characters, 15 - 6 = 9, so LeftString is asked for 9
            // characters, giving C:\Daten\, to which Wo5_Daten.lw is appended below.
            int length = DefaultBackupPath.Length - "Backup".Length;

            string DataDir = OfficeKitHelpers.LeftString(DefaultBackupPath, length);

            // The file dialog opens in the default Backup folder and filters on *.lw.gz.
            string filePath = UserRequestHandlers.SelectFile("WinOffice pro 5.3 Datensicherung suchen.", "Wo5_Daten.lw.gz |*.lw.gz", DefaultBackupPath, true);

            string AFileName_Daten = "Wo5_Daten.lw.gz";

            bool blo_OK = true;

            // The chosen file must exist and be named exactly Wo5_Daten.lw.gz, compared
            // case-sensitively. A dated safety copy such as Wo5_Daten.lw.gz.14.12.2026 therefore
            // ends in the "no correct backup file" message.
            if (File.Exists(filePath) == true && Path.GetFileName(filePath).Equals(AFileName_Daten))
            {
                string FileName_DBMain = Path.Combine(DataDir, "Wo5_Daten.lw");

                // Only OK proceeds; Cancel returns without any message.
                if (MessageBox.Show("Vorsicht die von Ihnen ausgewählte Datei:" + Environment.NewLine + filePath + Environment.NewLine + Environment.NewLine + " wird Ihre aktuellen Daten:" + Environment.NewLine + FileName_DBMain + Environment.NewLine + "überschreiben!",
                                    "Datenrücksicherung", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning) == DialogResult.OK)
                {
                    StringBuilder sB = new StringBuilder();
                    sB.Length = 0;

                    IDH.StartDoc(sB, _Size.Na, RtfRestoreBackup_After.Font.Name.ToString());
                    IDH.AddParagraph(sB, "Ergebnis des Einlesevorganges:", FontStyle.Bold, EmptyRendering.EmptyLine);

                    try
                    {
                        Cursor.Current = Cursors.WaitCursor;
                        blo_OK = RestoreBackup(filePath, FileName_DBMain);

                        if (blo_OK == true)
                        {
                            // This is the same cleanup as in the folder restore and is done only
                            // on success. The buttons stay enabled in this handler.
                            OfficeKitHelpers.DeleteDoneFiles(Wo5Consts.PrgSectionBase);

							OfficeKitHelpers.DeletePluginsDotCacheFile(Wo5Consts.PrgSectionBase, "Plugins", "Plugins.cache");

                            IDH.AddParagraph(sB, EmptyRendering.EmptyLine);
                            IDH.AddSingleText(sB, "+ ", FontStyle.Bold, _Color.Green);
                            IDH.AddParagraph(sB, "Gesicherte Daten wurden eingelesen.", FontStyle.Regular, _Color.Green, EmptyRendering.NoEmptyLine);
                            IDH.EndDoc(sB);

                            this.RtfRestoreBackup_After.Rtf = sB.ToString();

                            this.RtfRestoreBackup_Before.Rtf = string.Empty;

                            MessageBox.Show("Das Einlesen der Daten aus der Sicherung ist abgeschlossen!", "WinOffice pro 5.3", MessageBoxButtons.OK, MessageBoxIcon.Information);
                        }
                        else
                        {
                            IDH.AddParagraph(sB, EmptyRendering.EmptyLine);
                            IDH.AddSingleText(sB, "- ", FontStyle.Bold, _Color.Red);
                            IDH.AddParagraph(sB, "Gesicherte Daten konnten nicht eingelesen werden.", FontStyle.Regular, _Color.Red, EmptyRendering.NoEmptyLine);
                            IDH.EndDoc(sB);

                            this.RtfRestoreBackup_After.Rtf = sB.ToString();

                            this.RtfRestoreBackup_Before.Rtf = string.Empty;

                            MessageBox.Show("Das Einlesen der Datensicherung konnte nicht ausgeführt werden!" + Environment.NewLine + "Bitte prüfen Sie, ob alle WinOffice pro 5.3 Programme beendet sind!",
                                            "WinOffice pro 5.3", MessageBoxButtons.OK, MessageBoxIcon.Information);
                        }
                    }
                    finally
                    {
                        Cursor.Current = Cursors.Default;
                    }
                }
            }
            else
            {
                MessageBox.Show("Sie haben keine korrekte Datensicherungsdatei ausgewählt.", "WinOffice pro 5.3", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }

        private delegate KitDialogResult OpenModalDelegate();

        /// <summary>
        /// Registers one COM DLL through regsvr32 using the shared Process and appends a green or
        /// red line to sB. A file that does not exist is skipped without a report line, so the
        /// result lists only DLLs found on this machine.
        /// </summary>
        private void registerDLL(StringBuilder sB, Process p, string firstPathPart, string sDLL)
        {
            string strFileName = Path.Combine(firstPathPart, sDLL);
            // Only the text shown in the report uses forward slashes; regsvr32 receives the path
            // with backslashes.
            string strFileForView = strFileName.Replace(@"\", @"/");

            if (File.Exists(strFileName) == true)
            {
                p.StartInfo.FileName = "REGSVR32";
                // UseShellExecute must be false for CreateNoWindow to take effect, so no console
                // window appears.
                p.StartInfo.UseShellExecute = false;
                // /s suppresses regsvr32's own message boxes. The quotes keep a path with spaces,
                // such as one under the ole db folder, as a single argument.
                p.StartInfo.Arguments = " /s " + "\"" + strFileName + "\"";
                p.StartInfo.CreateNoWindow = true;

                try
                {
                    // Waiting for exit keeps the registrations one after another. The green line
                    // is written once regsvr32 exits, whatever its exit code; only an exception
                    // from Start or WaitForExit yields the red line.
                    p.Start();
                    p.WaitForExit();

                    IDH.AddParagraph(sB, strFileForView + " wurde registriert.", FontStyle.Regular, _Color.Green, EmptyRendering.NoEmptyLine);
                }
                catch (System.Exception)
                {
                    IDH.AddParagraph(sB, strFileForView + " konnte nicht registriert werden.", FontStyle.Regular, _Color.Red, EmptyRendering.NoEmptyLine);
                }
            }
        }

        /// <summary>
        /// Re-registers a fixed list of ADO, OLE DB, DAO and Jet DLLs and reports one line per DLL
        /// found. Paths under system\ado, system\ole db, system\msadc and Microsoft Shared\DAO are
        /// relative to the Common Program Files folder. The Jet 4.0 DLLs are relative to the System
        /// folder.
        /// </summary>
        private void BtnDB_MdacMsjetRepair_Click(object sender, System.EventArgs e)
        {
            string CommonProgramFiles = System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonProgramFiles);
            string SystemFolder = System.Environment.GetFolderPath(System.Environment.SpecialFolder.System);

            StringBuilder sB = new StringBuilder();
            sB.Length = 0;

            IDH.StartDoc(sB, _Size.So, RtfMdacMsjet_After.Font.Name.ToString());
            IDH.AddParagraph(sB, "Ergebnis der Reparatur:", FontStyle.Bold, EmptyRendering.EmptyLine);
            IDH.AddParagraph(sB, EmptyRendering.EmptyLine);

            try
            {
                // One Process instance serves every call, and each registerDLL call overwrites its
                // StartInfo before starting it.
                using (Process p = new Process())
                {
                    this.registerDLL(sB, p, CommonProgramFiles, @"system\ado\msader10.dll");
                    this.registerDLL(sB, p, CommonProgramFiles, @"system\ado\msado10.dll");
                    this.registerDLL(sB, p, CommonProgramFiles, @"system\ado\msado15.dll");
                    this.registerDLL(sB, p, CommonProgramFiles, @"system\ado\msader15.dll");
                    this.registerDLL(sB, p, CommonProgramFiles, @"system\ado\msadomd.dll");
                    this.registerDLL(sB, p, CommonProgramFiles, @"system\ado\msador15.dll");
                    this.registerDLL(sB, p, CommonProgramFiles, @"system\ado\msadox.dll");
                    this.registerDLL(sB, p, CommonProgramFiles, @"system\ado\msadrh15.dll");
                    this.registerDLL(sB, p, CommonProgramFiles, @"system\ado\msjro.dll");
                    this.registerDLL(sB, p, CommonProgramFiles, @"system\ole db\msdadc.dll");
                    this.registerDLL(sB, p, CommonProgramFiles, @"system\ole db\msdaenum.dll");
                    this.registerDLL(sB, p, CommonProgramFiles, @"system\ole db\msdaer.dll");
                    this.registerDLL(sB, p, CommonProgramFiles, @"system\ole db\msdaipp.dll");
                    this.registerDLL(sB, p, CommonProgramFiles, @"system\ole db\msdaora.dll");
                    this.registerDLL(sB, p, CommonProgramFiles, @"system\ole db\msdaosp.dll");
                    this.registerDLL(sB, p, CommonProgramFiles, @"system\ole db\msdaps.dll");
                    this.registerDLL(sB, p, CommonProgramFiles, @"system\ole db\msdasc.dll");
                    this.registerDLL(sB, p, CommonProgramFiles, @"system\ole db\msdasql.dll");
                    this.registerDLL(sB, p, CommonProgramFiles, @"system\ole db\msdatt.dll");
                    this.registerDLL(sB, p, CommonProgramFiles, @"system\ole db\msdaurl.dll");
                    this.registerDLL(sB, p, CommonProgramFiles, @"system\ole db\msmdcb80.dll");
                    this.registerDLL(sB, p, CommonProgramFiles, @"system\ole db\msmdcube.dll");
                    this.registerDLL(sB, p, CommonProgramFiles, @"system\ole db\msmdgdrv.dll");
                    this.registerDLL(sB, p, CommonProgramFiles, @"system\ole db\msmdint.dll");
                    this.registerDLL(sB, p, CommonProgramFiles, @"system\ole db\msolap80.dll");
                    this.registerDLL(sB, p, CommonProgramFiles, @"system\ole db\msolap.dll");
                    this.registerDLL(sB, p, CommonProgramFiles, @"system\ole db\msolapsl.dll");
                    this.registerDLL(sB, p, CommonProgramFiles, @"system\ole db\msolapui.dll");
                    this.registerDLL(sB, p, CommonProgramFiles, @"system\ole db\msolui80.dll");
                    this.registerDLL(sB, p, CommonProgramFiles, @"system\ole db\msxactps.dll");
                    this.registerDLL(sB, p, CommonProgramFiles, @"system\ole db\oledb32.dll");
                    this.registerDLL(sB, p, CommonProgramFiles, @"system\ole db\oledb32r.dll");
                    this.registerDLL(sB, p, CommonProgramFiles, @"system\ole db\oledb32x.dll");
                    this.registerDLL(sB, p, CommonProgramFiles, @"system\ole db\sqloledb.dll");
                    this.registerDLL(sB, p, CommonProgramFiles, @"system\ole db\sqlxmlx.dll");
                    this.registerDLL(sB, p, CommonProgramFiles, @"system\msadc\msadce.dll");
                    this.registerDLL(sB, p, CommonProgramFiles, @"system\msadc\msadcer.dll");
                    this.registerDLL(sB, p, CommonProgramFiles, @"system\msadc\msadcf.dll");
                    this.registerDLL(sB, p, CommonProgramFiles, @"system\msadc\msadcfr.dll");
                    this.registerDLL(sB, p, CommonProgramFiles, @"system\msadc\msadco.dll");
                    this.registerDLL(sB, p, CommonProgramFiles, @"system\msadc\msadcor.dll");
                    this.registerDLL(sB, p, CommonProgramFiles, @"system\msadc\msadcs.dll");
                    this.registerDLL(sB, p, CommonProgramFiles, @"system\msadc\msadds.dll");
                    this.registerDLL(sB, p, CommonProgramFiles, @"system\msadc\msaddsr.dll");
                    this.registerDLL(sB, p, CommonProgramFiles, @"system\msadc\msdaprst.dll");
                    this.registerDLL(sB, p, CommonProgramFiles, @"system\msadc\msdarem.dll");
                    this.registerDLL(sB, p, CommonProgramFiles, @"system\msadc\msdfmap.dll");
                    this.registerDLL(sB, p, CommonProgramFiles, @"Microsoft Shared\DAO\dao360.dll");

                    this.registerDLL(sB, p, SystemFolder, @"msjetoledb40.dll");
                    this.registerDLL(sB, p, SystemFolder, @"Msjet40.dll");
                    this.registerDLL(sB, p, SystemFolder, @"Msjint40.dll");
                    this.registerDLL(sB, p, SystemFolder, @"Msjter40.dll");
                    this.registerDLL(sB, p, SystemFolder, @"Msjtes40.dll");
                    this.registerDLL(sB, p, SystemFolder, @"msjt4jlt.dll");

                    p.Close();
                }
            }
            finally
            {
                // The finally block shows the report and message even when an exception escapes
                // the try. It also disables the repair button, so the repair runs once per dialog
                // session.
                Cursor.Current = Cursors.Default;
                IDH.EndDoc(sB);

                this.RtfMdacMsjet_After.Rtf = sB.ToString();

                MessageBox.Show("Die MDAC,- und MSJET Reparatur ist abgeschlossen!", "WinOffice pro 5.3", MessageBoxButtons.OK, MessageBoxIcon.Information);

                this.BtnDB_MdacMsjetRepair.Enabled = false;
            }
        }

        /// <summary>
        /// Gzip-compresses SourceFile into DestinationFile in 1024-byte chunks, replacing any
        /// existing destination. On any exception it shows the error text and returns false.
        /// Example: a 2500-byte source is read as 1024, 1024 and 452 bytes, and the following read
        /// of 0 bytes ends the loop.
        /// </summary>
        private bool CreateBackup(string SourceFile, string DestinationFile)
        {
            #region Local Variables
            int CurByte;
            #endregion

            try
            {
                // The source is opened with read and write access, so a read-only or locked source
                // makes the backup fail with the error message.
                using (FileStream SourceStream = new FileStream(SourceFile, FileMode.Open, FileAccess.ReadWrite))
                {
                    if (File.Exists(DestinationFile))
                        File.Delete(DestinationFile);

                    using (FileStream DestinationStream = new FileStream(DestinationFile, FileMode.Create, FileAccess.Write))
                    {
                        // The GZipStream is nested inside the file stream, so it is disposed
                        // first. That disposal writes the remaining compressed data and the gzip
                        // trailer into the file before the file closes.
                        using (GZipStream CompressionStream = new GZipStream(DestinationStream, CompressionMode.Compress))
                        {
                            byte[] Data = new byte[1024];

                            while ((CurByte = SourceStream.Read(Data, 0, Data.Length)) > 0)
                            {
                                CompressionStream.Write(Data, 0, CurByte);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Es ist ein Fehler: " + Environment.NewLine + ex.Message + " aufgetreten.");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Decompresses the gzip archive SourceFile into DestinationFile, replacing it, and returns
        /// false after showing the error text on any exception. The finally block runs on success
        /// and on failure alike: it sets the destination's attributes to normal and grants full
        /// control, so no read-only attribute remains on the data file.
        /// </summary>
        private bool RestoreBackup(string SourceFile, string DestinationFile)
        {
            #region Local Variables
            int CurByte;
            #endregion

            try
            {
                // The archive and the decompression stream are opened before the destination is
                // deleted. A missing or locked archive therefore throws while the existing data
                // file is still in place.
                using (FileStream SourceStream = new FileStream(SourceFile, FileMode.Open, FileAccess.ReadWrite))
                {
                    using (GZipStream DecompressionStream = new GZipStream(SourceStream, CompressionMode.Decompress))
                    {
                        if (File.Exists(DestinationFile))
                            File.Delete(DestinationFile);

                        using (FileStream Tempfile_4Destination = new FileStream(DestinationFile, FileMode.Create, FileAccess.Write))
                        {
                            byte[] Data = new byte[1024];

                            // Decompressed bytes are copied in chunks of up to 1024 until Read
                            // returns 0 at the end of the archive.
                            while ((CurByte = DecompressionStream.Read(Data, 0, Data.Length)) > 0)
                            {
                                Tempfile_4Destination.Write(Data, 0, CurByte);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Es ist ein Fehler: " + Environment.NewLine + ex.Message + " aufgetreten.");
                return false;
            }
            finally
            {
                OfficeKitHelpers.SetFileNormal(DestinationFile);
                OfficeKitHelpers.AddFileSecurity(DestinationFile, FileSystemRights.FullControl, AccessControlType.Allow);
            }

            return true;
        }
        #endregion
    }
}
