/*
 * Converts older data files into the current format. One method runs a staged import through
 * ImportWinOfficePro4xToMSAccess: preparations, migration, post-inserts, ini settings and
 * post-migration cleanup, in that order, with a bold message before each stage and a confirm
 * message after it. The other method copies a current-format file and repairs the copy. It then
 * checks and reorganizes the copy's structure and opens up its file rights. Both methods return
 * true at once when the target file already exists, leaving the connection string null.
 */
using System;
using System.IO;
using System.Windows.Forms;
using IxvoTia.OfficeKit.DataBase.Maintenance;
using static IxvoTia.OfficeKit.Helpers.OperationThread;
using IxvoTia.OfficeKit.Helpers;
using IxvoTia.OfficeKit.Data;
using IxvoTia.WinOfficePro5.DataBase;
using System.Security.AccessControl;
using System.Text;

namespace IxvoTia.OfficeKit.DataBase.Migration
{
	public class Import
	{
        /// <summary>
        /// WinOffice pro 4x => 5
        /// </summary>
		public static bool WinOffice4xToMSAccess2000(IOperationFeedback Feedback, string Wo4FilePath, string Wo5FilePath, string Password, out string ConnectionString, string Wo4IniFilePath, out bool LogoNeedsNewInsert)
		{
			// Both out values are assigned before the first return, so every exit path, including
			// the early success, hands back defined values.
			ConnectionString = null;
			// The caller decides whether to show the missing-logo notice from this flag, so it
			// must start false.
			LogoNeedsNewInsert = false;
			// An existing target counts as success without any import, so a second run does not
			// overwrite migrated data; the caller then gets a null connection string.
			if (File.Exists(Wo5FilePath))
			{
				return true;
			}
            // The using block disposes the import object on every exit, including the early false
            // returns from a failed stage.
            using (ImportWinOfficePro4xToMSAccess _import = new ImportWinOfficePro4xToMSAccess(Feedback, Wo4FilePath, Wo5FilePath, Wo4IniFilePath))
            {
                Feedback.SendMessage("Vorbereitungen für den Import werden gestartet.", "Import Vorbereitungen", OfficeKit.Helpers.KitMessageType.BoldLabel);
                // *****************************************************************
                // Import - Vorbereitungen
                if (!_import.Preparations(Password))
                {
                    return false;
                }
                Feedback.SendMessage("Die Vorbereitungen für den Import sind abgeschlossen.", "Import Vorbereitungen", OfficeKit.Helpers.KitMessageType.Confirm);
                // *****************************************************************
                // Import - Migration Database
                Feedback.SendMessage("Die bisherigen Daten werden in die neue Datenstruktur überführt.", "Import ", OfficeKit.Helpers.KitMessageType.BoldLabel);
                // Migrate fills the connection string and the logo flag; on false, the method
                // returns whatever this call assigned to them.
                if (!_import.Migrate(DataBaseTypes.MSAccess2000, out ConnectionString, out LogoNeedsNewInsert))
                {
                    return false;
                }
                Feedback.SendMessage("Die bisherigen Daten wurden in die neue Struktur überführt.", "Import", OfficeKit.Helpers.KitMessageType.Confirm);
                // *****************************************************************
                // Import - Postinsert additional Data
                Feedback.SendMessage("Zusätzliche Voreinstellungen werden angelegt.", "Import", OfficeKit.Helpers.KitMessageType.BoldLabel);
                // No result is checked from this and the next two stages, so the method reports
                // success unless one of them throws.
                _import.Postinserts();
                Feedback.SendMessage("Zusätzliche Voreinstellungen wurden angelegt.", "Import", OfficeKit.Helpers.KitMessageType.Confirm);
                // *****************************************************************
                // Import - Settings
                Feedback.SendMessage("Einstellungen aus Inidatei einlesen.", "Import", OfficeKit.Helpers.KitMessageType.BoldLabel);
                // The messages around this call say the settings come from the ini file given to
                // the import object's constructor.
                _import.PostSettings();
                Feedback.SendMessage("Einstellungen aus Inidatei wurden eingelesen.", "Import", OfficeKit.Helpers.KitMessageType.Confirm);
                // *****************************************************************
                // Import - Postmigration Actions
                Feedback.SendMessage("Aufräumarbeiten nach der Migration werden durchgeführt.", "Import", OfficeKit.Helpers.KitMessageType.BoldLabel);
                _import.Postmigration();
                Feedback.SendMessage("Aufräumarbeiten nach der Migration wurden durchgeführt.", "Import", OfficeKit.Helpers.KitMessageType.Confirm);
            }
            // *****************************************************************
            Feedback.SendMessage("Der Importvorgang der bisherigen WinOffice pro Daten ist abgeschlossen.", "Import", OfficeKit.Helpers.KitMessageType.Confirm);
            return true;
		}

        /// <summary>
        /// WinOffice pro 5 => 5a
        /// </summary>
        public static bool WinOffice5ToWinOffice51(IOperationFeedback Feedback, string Wo5FilePath, string Wo51FilePath, out string ConnectionString)
        {
            // Stays null when the target already exists or the repair fails.
            ConnectionString = null;
            bool res = false;

            // An existing target is taken as already migrated; the copy, repair and structure
            // steps are skipped and ConnectionString stays null.
            if (File.Exists(Wo51FilePath))
            {
                return true;
            }

            Feedback.SendMessage("Kopie der alten Datendatei wird kopiert.", "Import", OfficeKit.Helpers.KitMessageType.Information);
            // File.Copy is called without overwrite, so it relies on the existence check above; a
            // missing source file throws instead of returning false.
            File.Copy(Wo5FilePath, Wo51FilePath);
            Feedback.SendMessage("Die alte Datendatei wurde kopiert.", "Import", OfficeKit.Helpers.KitMessageType.Confirm);

            Feedback.SendMessage("Reparieren der kopierten Datendatei.", "Import", OfficeKit.Helpers.KitMessageType.Information);
            // If the repair fails, the copy is removed, so a later call copies the old file again.
            res = OfficeKitHelpers.RepaireDatabase_With_JetComp(Wo51FilePath);
            if (!res)
            {
                File.Delete(Wo51FilePath);
                // This failure is reported with a modal message box rather than through Feedback,
                // and it comes after the copy has been deleted.
                System.Windows.Forms.MessageBox.Show("Die alte Datendatei konnte nicht repariert werden.", "WinOffice pro 5.3", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            Feedback.SendMessage("Die alte Datendatei wurde repariert.", "Import", OfficeKit.Helpers.KitMessageType.Confirm);

            Feedback.SendMessage("Connection-String bestimmen.", "Import", OfficeKit.Helpers.KitMessageType.Information);
            // The connection string is built after the repair, with an empty password and the
            // Access 2000 version, so it points at the repaired copy.
            ConnectionString = MSAccess.GetConnectionString(Wo51FilePath, "", MSAccess.DbVersions.Access2000, false);
            Feedback.SendMessage("Der Connection-String wurde bestimmt.", "Import", OfficeKit.Helpers.KitMessageType.Confirm);

            Feedback.SendMessage("Struktur der Datendatei überprüfen.", "Import", OfficeKit.Helpers.KitMessageType.Information);
            // Messages raised by the database helper are forwarded to Feedback while the structure
            // work runs.
            using (IDbAccessHelpers _db = DbAccessHelpers.New("DbMig_Wo52Wo51", ConnectionString, DataBaseTypes.MSAccess2000))
            {
                if (Feedback != null)
                {
                    _db.Message += new DbAccessHelpers.DbAccessMessageHandler(Feedback.SendMessageHandler);
                }

                IDataBaseUtil _struk = new DbStructureUpdateUtil();
                // The first check runs before reorganization, which takes the same util instance
                // and collects its text in the StringBuilder.
                DataBaseWinOffice5.CheckStructure(_db, _struk);
                StringBuilder _sb = new StringBuilder();
                if (DataBaseWinOffice5.ReorganizeStructureIndifferences(_db, _struk, _sb))
                {
                    //Wichtig: nach Reorganize doppelte Struktur-Prüfung...
                    DataBaseWinOffice5.CheckStructure(_db, _struk);

                    // Repair inserts run only when reorganization returned true, after the second
                    // structure check.
                    DataBaseWinOffice5.Inserts(_db, _struk, DataBaseWinOffice5.Insertpoint.Repair, _sb);
                }
            }
            Feedback.SendMessage("Die Struktur der Datendatei wurde überprüft..", "Import", OfficeKit.Helpers.KitMessageType.Confirm);

            Feedback.SendMessage("Datei-Rechte für die Datendatei setzen.", "Import", OfficeKit.Helpers.KitMessageType.Information);
            // Attributes are reset first, then full control is added as an allow rule on the new
            // file.
            OfficeKitHelpers.SetFileNormal(Wo51FilePath);
            OfficeKitHelpers.AddFileSecurity(Wo51FilePath, FileSystemRights.FullControl, AccessControlType.Allow);
            Feedback.SendMessage("Die Datei-Rechte für die Datendatei wurden gesetzt.", "Import", OfficeKit.Helpers.KitMessageType.Confirm);

            Feedback.SendMessage("Der Importvorgang der bisherigen WinOffice pro Daten ist abgeschlossen.", "Import", OfficeKit.Helpers.KitMessageType.Confirm);
            return true;
        }
    }
}
