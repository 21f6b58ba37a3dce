/*
 * Collects the correspondence mask's attachment bytes from the rows of AttachmentSource, taking
 * inline content or reading files from an "Email" subfolder of the shared file folder, and asks
 * the user before going on when any are missing. New attachments are written into that folder
 * under timestamped, length-limited, numbered names, and GetAttachment later resolves the returned
 * file name back to a full path. The rest of the class part writes a TTagesDruckliste row for the
 * external person, clears that person together with related rows, switches search controls and
 * email/fax styling on whether a customer is chosen, and disposes the editor and components.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Threading;

using IxvoTia.OfficeKit.Data;
using IxvoTia.OfficeKit.DataBase.DataTableTyping;
using IxvoTia.OfficeKit.ErrorHandling;
using IxvoTia.OfficeKit.GUIBase.BaseForms;
using IxvoTia.OfficeKit.Helpers;
using IxvoTia.OfficeKit.Logon;
using IxvoTia.OfficeKit.Plugin;
using IxvoTia.OfficeKit.Shared;
using IxvoTia.Wo5.Constants;
using IxvoTia.Wo5.GUITools;

namespace IxvoTia.Wo5.Korrespondenz
{
    public sealed partial class KorrespondenzDiskret : Wo5MaskOnlyInputWindow
    {
        #region Special Properties

        #region StoreAttachments
        /// <summary>
        /// retrieves the attachments
        /// </summary>
        Dictionary<string, byte[]> GetAttachmentDictionary()
        {
            // Keyed by the description column, so two rows with the same description make Add
            // throw ArgumentException, and a null description throws ArgumentNullException.
            Dictionary<string, byte[]> AttachmentDictionary = new Dictionary<string, byte[]>();

            // Without a source the empty dictionary is returned and no message is shown.
            if (AttachmentSource != null)
            {
                DataTable AttachmentTable = DataTableInBindingSourceTools.GetAttachedDataTable(AttachmentSource);

                DataColumn Column_Name = DataColumnParser.FindColumn("Beschreibung", AttachmentTable);
                DataColumn Column_Data = DataColumnParser.FindColumn("Content", AttachmentTable);

                List<string> FilesWithoutContent = new List<string>();

                // Items that are not DataRowView are skipped silently.
                foreach (object O in AttachmentSource)
                {
                    DataRowView ThisRowView = O as DataRowView;

                    if (ThisRowView != null)
                    {
                        string AttachmentDescription = ThisRowView.Row[Column_Name] as string;
                        // The as cast yields null for DBNull, so a row with no inline content
                        // falls through to its storage location.
                        byte[] Content = ThisRowView.Row[Column_Data] as byte[];

                        if (Content != null)
                        {
                            AttachmentDictionary.Add(AttachmentDescription, Content);
                        }
                        else
                        {
                            DataColumn Column_StorageLocation = DataColumnParser.FindColumn("StorageLocation", AttachmentTable);

                            // A DBNull location becomes an empty string here, which GetAttachment
                            // cannot find as a file, so the row ends up in the missing list.
                            Content = GetAttachment(ThisRowView.Row[Column_StorageLocation].ToString());

                            if (Content != null)
                            {
                                AttachmentDictionary.Add(AttachmentDescription, Content);
                            }
                            else
                            {
                                FilesWithoutContent.Add(AttachmentDescription);
                            }
                        }
                    }
                }

                // For two missing files the text reads "2 Email-Anhänge …" followed by "1) name"
                // and "2) name". OK returns the attachments that were found; Cancel throws
                // AbortException and stops the caller.
                if (FilesWithoutContent.Count > 0)
                {
                    StringBuilder sb = new StringBuilder();
                    sb.Append(FilesWithoutContent.Count);
                    sb.AppendLine(FilesWithoutContent.Count > 1 ? " Email-Anhänge können nicht verarbeitet werden, da keine Daten gefunden wurden:" : " Email-Anhang kann nicht verarbeitet werden, da keine Daten gefunden wurden:");

                    for (int i = 0; i < FilesWithoutContent.Count; i++)
                    {
                        sb.Append(i + 1).Append(") ").AppendLine(FilesWithoutContent[i]);
                    }

                    DialogResult dr = MessageBox.Show(this, sb.ToString(), "Email Anhänge", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);

                    if (dr != DialogResult.OK)
                    {
                        throw new ErrorHandler.AbortException();
                    }
                }
            }

            return AttachmentDictionary;
        }

        /// <summary>
        /// Returns a full path that did not exist when checked, shaped like
        /// folder\yyMMdd-HHmm_name00.ext, with the name cut so the path stays within 255
        /// characters.
        /// </summary>
        private string CreateNewAttachmentStoragePath(string AttachmentName, DateTime AttachTimeStamp)
        {
            string FirstPath = Path.GetFileNameWithoutExtension(AttachmentName);
            string Extension = Path.GetExtension(AttachmentName);
            // The literal "{0}" and "{1:00}" are passed as arguments, so they stay in the result
            // as placeholders for the name and a two-digit counter, e.g.
            // "yyMMdd-HHmm_{0}{1:00}.pdf".
            string StorageName = string.Format("{0:yyMMdd-HHmm}_{1}{2}{3}", AttachTimeStamp, "{0}", "{1:00}", Extension);
            // The combined path, placeholders included, becomes the composite format string used
            // in the loop below.
            string FullfilePath = GetAttachmentDataPath(StorageName);
            if (FullfilePath == null)
            {
                throw new DirectoryNotFoundException("Der Ordner zur Speicherung von Email Anhängen ist nicht verfügbar!");
            }
            // The placeholders are counted as 7 characters here but are replaced by the name and
            // two digits, so their length minus the two digits is subtracted to get the path
            // length without the name.
            int AdditionalLength = "{0}".Length + "{1:00}".Length - 2;
            // Example: a 60-character FullfilePath gives 60 - 7 = 53 characters without the name,
            // so MaxLength = 255 - 53 = 202.
            int MaxLength = 255 - (FullfilePath.Length - AdditionalLength);

            // With fewer than 3 characters left for the name the folder path is treated as too
            // long.
            if (MaxLength < 3)
            {
                throw new PathTooLongException(string.Format("Der Pfad zum Ordner zur Speicherung von Email Anhängen ist zu lang. Der Pfad darf maximal {0} Zeichen lang sein!", 255 - (StorageName.Length - 3)));
            }

            // Only the part without extension is truncated; the extension and counter are already
            // counted in FullfilePath.
            FirstPath = FirstPath.Substring(0, Math.Min(MaxLength, FirstPath.Length));

            string DestinationFilename;
            int i = 0;

            // Tries counters 00 through 99 in order and keeps the first name that does not exist;
            // if 99 also exists, it throws, so at most 100 files share one name and minute.
            while (File.Exists(
                DestinationFilename = string.Format(FullfilePath, FirstPath, i)))
            {
                if (i == 99)
                {
                    throw new Exception("Zu viele Attachments mit identischem Namen und Zeitstempel!");
                }
                i++;
            }

            return DestinationFilename;
        }

        private string StoreNewAttachment(string AttachmentName, DateTime AttachTimeStamp, byte[] Data)
        {
            string DestinationFilename = CreateNewAttachmentStoragePath(AttachmentName, AttachTimeStamp);

            // If the chosen file exists by the time of this check, it waits 25 ms and computes a
            // new name until a free one is found.
            while (File.Exists(DestinationFilename))
            {
                Thread.Sleep(25);
                DestinationFilename = CreateNewAttachmentStoragePath(AttachmentName, AttachTimeStamp);
            }

            File.WriteAllBytes(DestinationFilename, Data);

            // Only the file name is returned, relative to the Email folder, which is the form
            // GetAttachment takes.
            return Path.GetFileName(DestinationFilename);
        }

        /// <summary>
        /// Returns null when the shared folder setting is empty or the folder is missing; otherwise
        /// it builds the path under its "Email" subfolder.
        /// </summary>
        private string GetAttachmentDataPath(string RelativePath)
        {
            string FilesPath = PrincipalAccess.SharedFileFolderPath;

            if (string.IsNullOrEmpty(FilesPath))
            {
                return null;
            }

            if (!Directory.Exists(FilesPath))
            {
                return null;
            }

            FilesPath = Path.Combine(FilesPath, "Email");


            // ensureFolder exists
            if (OfficeKitHelpers.EnsureDirectoryExists(FilesPath, true))
            {
                // Access rights are added only when EnsureDirectoryExists returns true.
                OfficeKitHelpers.AddDirectorySecurity(
                    FilesPath,
                    System.Security.AccessControl.FileSystemRights.ReadData
                    | System.Security.AccessControl.FileSystemRights.WriteData
                    | System.Security.AccessControl.FileSystemRights.ReadExtendedAttributes
                    | System.Security.AccessControl.FileSystemRights.ReadAttributes
                    | System.Security.AccessControl.FileSystemRights.ReadPermissions,
                    System.Security.AccessControl.AccessControlType.Allow);
            }

            return Path.Combine(FilesPath, RelativePath);
        }

        private byte[] GetAttachment(string RelativePath)
        {
            // A null path from GetAttachmentDataPath makes File.Exists return false, so this
            // method then returns null instead of throwing.
            string FullPath = GetAttachmentDataPath(RelativePath);

            if (!File.Exists(FullPath))
            {
                return null;
            }

            return File.ReadAllBytes(FullPath);
        }
        #endregion

        public Dictionary<string, byte[]> ChangedSerialEmailAttachments { get; set; }
        #endregion

        /// <summary>
        /// Uses only the first TKorrespondenz row and expects its own-person value to be an int,
        /// since the cast throws otherwise.
        /// </summary>
        private void writeTagesdruckEntriesIfNeeded()
        {
            DataTable info = WorkingDataSet.Tables["TKorrespondenz"];

            if (info != null && info.Rows.Count > 0)
            {
                DataColumnParser.ColumnMappingDictionary Mapping = DataColumnParser.GetMappingDictionary(info);
                DataColumn PersonEigen_Column = Mapping["Person(Eigen)"];
                DataColumn PersonFremd_Column = Mapping["Person(Fremd)"];

                DataRow InfoRow = info.Rows[0];
                int PersonID_Eigen = (int)InfoRow[PersonEigen_Column];
                object PersonID_Fremd = InfoRow[PersonFremd_Column];

                // One connection serves every pass of the loop and is disposed when it ends.
                using (IDbAccessHelpers MainData = DbManager.CreateMainDbAccess("KrrD_wTDE"))
                {
                    bool Finished = false;

                    while (!Finished)
                    {
                        // Only an int id is inserted; DBNull or null sends the user to the prompt.
                        if (PersonID_Fremd is int)
                        {
                            // Inserts the Adresse type, both person ids and today's date as a
                            // short date string.
                            MainData.InsertData("TTagesDruckliste",
                                new string[] { "TagesDrucklisteTyp_FixedChoiceID", FieldName_PersonID_Eigen, FieldName_PersonID_Fremd, FieldName_Datum },
                                new object[] { TTagesDrucklisteTyp_FixedChoiceID.ID.Adresse, PersonID_Eigen, PersonID_Fremd, DateTime.Now.ToShortDateString() });

                            Finished = true;
                        }
                        else
                        {
                            // Yes opens a new customer and rereads its id; if that id is still not
                            // positive the question repeats, and No ends the loop without
                            // inserting.
                            DialogResult dr = MessageBox.Show(this, "Eintrag in Tagesadressdruckliste kann nicht geschrieben werden, da der Kunde nicht in der Datenbank abgelegt wurde. Soll der Kunde jetzt angelegt werden?", "Tagesadressdruckliste", MessageBoxButtons.YesNo);

                            if (dr == DialogResult.OK || dr == DialogResult.Yes)
                            {
                                Kunde.AsNew.PerformClick();
                                PersonID_Fremd = Kunde.PersonID > 0 ? (object)Kunde.PersonID : null;
                            }
                            else
                            {
                                Finished = true;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Detaches the external person: finds relations tied to the Person(Fremd) column, removes
        /// the related rows, clears the customer control and nulls the column in the first row.
        /// </summary>
        private void CmdClearPerson_Execute(object sender, EventArgs e)
        {
            DataTable DataSetTable = WorkingDataSet.Tables[0];

            DataColumn PersonFremd_Column = DataColumnParser.FindColumn("Person(Fremd)", DataSetTable);

            List<DataRelation> ChildColumns = new List<DataRelation>();

            foreach (DataRelation Relation in DataSetTable.ChildRelations)
            {
                // Only the first column of each relation is compared, by reference to the found
                // column.
                if (ReferenceEquals(Relation.ParentColumns[0], PersonFremd_Column))
                {
                    ChildColumns.Add(Relation);
                }
            }

            List<DataRelation> ParentColumns = new List<DataRelation>();

            foreach (DataRelation Relation in DataSetTable.ParentRelations)
            {
                if (ReferenceEquals(Relation.ChildColumns[0], PersonFremd_Column))
                {
                    ParentColumns.Add(Relation);
                }
            }

            Stack<DataRow> AllRowsToDelete = new Stack<DataRow>();

            foreach (DataRelation Relation in ChildColumns)
            {
                // Child rows are always taken from the first row of the table.
                DataRow[] ChildRows = DataSetTable.Rows[0].GetChildRows(Relation);

                foreach (DataRow Row in ChildRows)
                {
                    AllRowsToDelete.Push(Row);
                }
            }

            foreach (DataRelation Relation in ParentColumns)
            {
                // Of the parent relations, only rows from TPersonFremdZusaetze are removed.
                switch (Relation.ParentTable.TableName)
                {
                    case "TPersonFremdZusaetze":
                        {
                            DataRow ParentRow = DataSetTable.Rows[0].GetParentRow(Relation);

                            if (ParentRow != null)
                            {
                                AllRowsToDelete.Push(ParentRow);
                            }
                        }
                        break;
                }
            }
            // The customer control is cleared before any row is removed.
            Kunde.Clear();

            // The stack pops parent rows first, then child rows in reverse order of pushing.
            while (AllRowsToDelete.Count > 0)
            {
                DataRow RowToDelete = AllRowsToDelete.Pop();

                // Rows.Remove takes the row out of its table entirely rather than marking it
                // Deleted.
                RowToDelete.Table.Rows.Remove(RowToDelete);
            }

            DataSetTable.Rows[0][PersonFremd_Column] = DBNull.Value;
        }

        /// <summary>
        /// Sets the sub-subtitle from EigPersonInfo and then refreshes the plugin title values.
        /// </summary>
        private void CustomPluginTitle(object sender, EventArgs e)
        {
            if (EigPersonInfo != string.Empty)
            {
                PluginSubSubTitle = EigPersonInfo;
            }
            else
            {
                PluginSubSubTitle = string.Empty;
            }

            UpdatePluginTitelValues();
        }

        void EnableDisable_EMailFax_Controls()
        {
            // Without a customer id of at least 1, the letter-search and recipient controls are
            // disabled.
            if (Kunde.PersonID < 1)
            {
                StandardbriefSuchen.Enabled = false;
                AlleBriefeSuchen.Enabled = false;
                LetzterInhalt.Enabled = false;
                AnEmpfaenger.Enabled = false;
                LetzterAnEmpfaenger.Enabled = false;
            }
            else
            {
                StandardbriefSuchen.Enabled = true;
                AlleBriefeSuchen.Enabled = true;
                LetzterInhalt.Enabled = true;
                AnEmpfaenger.Enabled = true;
                LetzterAnEmpfaenger.Enabled = true;
            }

            // Styling and focus are handled only for the EMail and Fax configurations.
            if (ConfigIdF == "EMail" || ConfigIdF == "Fax")
            {
                if (Kunde.PersonID < 1)
                {
                    // Both fields get the info colours, whichever of the two configurations is
                    // active.
                    GUIHelpers.SetInputControlInfoStyle(Kunde._Fax, Wo5Colors.InfoBackColor, Wo5Colors.InfoForeColor, true);
                    GUIHelpers.SetInputControlInfoStyle(Kunde._EMail, Wo5Colors.InfoBackColor, Wo5Colors.InfoForeColor, true);
                }
                else
                {
                    GUIHelpers.SetInputControlInfoStyle(Kunde._Fax, Backcolor1, ContentShortTextColor1, false);
                    GUIHelpers.SetInputControlInfoStyle(Kunde._EMail, Backcolor1, ContentShortTextColor1, false);

                    Control focus = null;
                    // The focus moves only to the field of the active configuration, and only when
                    // that field is empty and can take focus.
                    if (ConfigIdF == "Fax")
                    {
                        if (string.IsNullOrEmpty(Kunde.Fax) && Kunde._Fax.CanFocus)
                        {
                            focus = GUIHelpers.TabControlTranslator(Kunde._Fax);
                        }
                    }
                    else
                    {
                        if (string.IsNullOrEmpty(Kunde.EMail) && Kunde._EMail.CanFocus)
                        {
                            focus = GUIHelpers.TabControlTranslator(Kunde._EMail);
                        }
                    }

                    if (focus != null)
                    {
                        focus.Focus();
                    }
                }
            }
        }

        /// <summary>
        /// After a customer search it rebuilds the salutation, focuses the subject when possible,
        /// updates the email/fax controls and clears the PersonFremd of PersonEigenFremd.
        /// </summary>
        private void Kunde_SearchSuccessful(object sender, EventArgs e)
        {
            CreateAnrede_Click(sender, EventArgs.Empty);

            if (Betreff.CanFocus)
            {
                Betreff.Focus();
            }

            EnableDisable_EMailFax_Controls();

            if (PersonEigenFremd.PersonFremd != null)
            {
                PersonEigenFremd.PersonFremd.Clear();
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Open attachment processes are cleaned before the editor is disposed.
                CleanOpenAttachmentProcesses();

                Editor.Dispose();

                if (components != null)
                {
                    components.Dispose();
                }
            }
            
            // The base class is disposed in both the disposing and finalizer paths.
            base.Dispose(disposing);
        }
    }
}
