/*
 * Manages the attachments of a correspondence form, held as rows of the DataTable behind
 * AttachmentSource with a name (Beschreibung), the file bytes (Content) and a relative storage
 * path (StorageLocation). The add button reads a file and AddAttachment appends a row under a
 * unique name. RefreshAttachmentsGUI then rebuilds one split button per row, loading missing bytes
 * from storage. Its menu entries run AttachmentMenuClick to delete, save or open the attachment.
 * CleanupAttachmentTempData writes new bytes to storage before saving and collects files of
 * deleted rows, while DeleteAlreadyStoredNewAttachments removes stored files of rows still marked
 * Added. Opened attachments are tracked in OpenAttachementProcesses so
 * CleanOpenAttachmentProcesses can end them and remove their temp files.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using IxvoTia.OfficeKit.GUIBase.BaseForms;
using IxvoTia.OfficeKit.Shared;
using System.Data;
using IxvoTia.Wo5.GUITools;
using System.IO;
using IxvoTia.OfficeKit.Helpers;
using IxvoTia.OfficeKit.Krypton.Toolkit;
using IxvoTia.Wo5.Constants;
using System.Security.AccessControl;
using System.Diagnostics;

namespace IxvoTia.Wo5.Korrespondenz
{
    public sealed partial class KorrespondenzDiskret : Wo5MaskOnlyInputWindow
    {
        /// <summary>
        /// Appends one attachment row and redraws the buttons. It does nothing when Data is null or
        /// no source is bound, and it refuses a fourth attachment with a message. A name already in
        /// the table gets a counter put before the extension: with "bericht.pdf" present,
        /// "bericht1.pdf" is tried, then "bericht2.pdf", until a free name is found.
        /// </summary>
        private void AddAttachment(string Name, Byte[] Data)
        {
            if (Data == null)
            {
                return;
            }
            if (AttachmentSource == null)
            {
                return;
            }
            DataTable T = AttachmentSource.GetAttachedDataTable();
            // At most three rows; rows marked Deleted that are still in the table are not
            // counted.
            if (T.Select(null, null, DataViewRowState.CurrentRows).Length >= 3)
            {
                MessageBox.Show("Es können nur maximal 3 Anhänge hinzugefügt werden!", "WinOffice pro 5.3", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }
            DataColumn Cname = DataColumnParser.FindColumn("Beschreibung", T);
            DataColumn Cdata = DataColumnParser.FindColumn("Content", T);
            if (Cdata == null)
            {
                // The Content column is added when the table lacks it, so the bytes have a place
                // even in a table loaded without them; the other attachment methods do the same
                // before using the column.
                Cdata = T.Columns.Add("Content", typeof(Byte[]));
            }
            DataColumn Cpath = DataColumnParser.FindColumn("StorageLocation", T);

            // The equality condition is built with the OfficeKit condition objects and rendered to
            // a filter string that DataTable.Select accepts, rather than concatenating the name
            // into the filter by hand.
            var CondName = new OfficeKit.Data.Conditions.Objects.DBFIELD<String>(Cname.ColumnName);
            var Cond = new OfficeKit.Data.Conditions.Compare.EQUAL<String>(CondName, new OfficeKit.Data.Conditions.Objects.LITERAL<String>(Name));
            var DRs = T.Select(Cond.Render<OfficeKit.Data.Conditions.EXPRESSION_RenderingAttribute>(new StringBuilder(), null, null).ToString());

            int N = 0;
            string neuerName = Name;
            string Ext = Path.GetExtension(Name);
            string FName = Path.GetFileNameWithoutExtension(Name);
            while (DRs.Length > 0)
            {
                // N is incremented before use, so the first candidate gets 1; Ext keeps its
                // leading dot, and for a name without extension it is empty, giving e.g. "notiz1".
                neuerName = string.Format("{0}{1}{2}", FName, ++N, Ext);
                Cond = new OfficeKit.Data.Conditions.Compare.EQUAL<String>(CondName, new OfficeKit.Data.Conditions.Objects.LITERAL<String>(neuerName));
                DRs = T.Select(Cond.Render<OfficeKit.Data.Conditions.EXPRESSION_RenderingAttribute>(new StringBuilder(), null, null).ToString());
            }

            // If the source cannot create a row, nothing is added. StorageLocation stays empty,
            // which CleanupAttachmentTempData later reads as bytes that still have to be written
            // to storage.
            var D = AttachmentSource.CreateNewShownDataRow();
            if (D == null)
            {
                return;
            }
            D[Cname] = neuerName;
            D[Cdata] = Data;
            T.Rows.Add(D);

            RefreshAttachmentsGUI();
        }

        private void RefreshAttachmentsGUI()
        {
            if (AttachmentSource == null)
            {
                return;
            }
            // Runs backwards because disposing a control removes it from the panel's Controls
            // collection, which would shift the indices of a forward loop.
            for (int i = Anhaenge.Controls.Count - 1; i >= 0; i--)
            {
                // The designer's button template is only taken out, as the new buttons copy it.
                if (Anhaenge.Controls[i] != AttachmentButtonTemplate)
                {
                    Anhaenge.Controls[i].Dispose();
                }
            }
            // Clear also detaches the template button, so only the generated buttons remain in the
            // panel.
            Anhaenge.Controls.Clear();
            DataTable T = AttachmentSource.GetAttachedDataTable();
            DataColumn Cname = DataColumnParser.FindColumn("Beschreibung", T);
            DataColumn Cdata = DataColumnParser.FindColumn("Content", T);
            if (Cdata == null)
            {
                Cdata = T.Columns.Add("Content", typeof(Byte[]));
            }
            DataColumn Cpath = DataColumnParser.FindColumn("StorageLocation", T);

            // Enumerates the rows as seen through the binding source, so a button exists only for
            // rows the source currently shows.
            foreach (var Row in AttachmentSource)
            {
                var DRV = Row as DataRowView;
                if (DRV != null)
                {
                    var DR = DRV.Row;
                    Byte[] Contend = DR[Cdata] as Byte[];
                    // Content is loaded lazily from the storage path when the row has no bytes,
                    // e.g. for attachments read from the database.
                    if (Contend == null)
                    {
                        Contend = GetAttachment(DR[Cpath].ToString());
                        if (Contend != null)
                        {
                            // For an Unchanged row, AcceptChanges keeps the loaded bytes from
                            // marking it Modified, a state CleanupAttachmentTempData rejects with
                            // an exception. An Added row stays Added. Any other state throws.
                            if (DR.RowState == DataRowState.Unchanged)
                            {
                                DR[Cdata] = Contend;
                                DR.AcceptChanges();
                            }
                            else if (DR.RowState == DataRowState.Added)
                            {
                                DR[Cdata] = Contend;
                            }
                            else
                            {
                                throw new InvalidOperationException("Attachments dürfen nur neu hinzugefügt oder unverändert aus der Datenbank sein!");
                            }
                        }
                    }
                    OKSplitButton B = new OKSplitButton();
                    B.KryptonCommand = AttachmentButtonTemplate.KryptonCommand;
                    B.ButtonStyle = AttachmentButtonTemplate.ButtonStyle;
                    B.Splitter = AttachmentButtonTemplate.Splitter;
                    B.PaletteMode = AttachmentButtonTemplate.PaletteMode;
                    B.Height = AttachmentButtonTemplate.Height;
                    B.Width = AttachmentButtonTemplate.Width;
                    B.Text = B.Name = DR[Cname].ToString();
                    // The size text shown in the menu heading; it stays as the "not available"
                    // notice when no bytes could be obtained.
                    string Groesse = "Anhang nicht verfügbar!";
                    if (Contend != null)
                    {
                        int Len = Contend.Length;
                        // Thresholds use integer division, the shown value floating point. For
                        // example, 1,572,864 bytes gives 1 MB and shows "1.5 MByte", 2,048 bytes
                        // shows "2 KByte", and 500 bytes shows "500Byte".
                        if (Len / 1024 / 1024 >= 1)
                        {
                            Groesse = string.Format("{0:0.##} MByte", (Len / (1024.0 * 1024.0)));
                        }
                        else if (Len / 1024 >= 1)
                        {
                            Groesse = string.Format("{0:0.##} KByte", (Len / (1024.0 * 1.0)));
                        }
                        else
                        {
                            Groesse = string.Format("{0}Byte", Len);
                        }
                    }

                    // The heading with name and size is always the first menu entry.
                    B.KitContextMenuItems.Items.Add(CMCHelper.CreateMenuHeading(B.Text, Groesse, null, null));

                    if (Contend != null)
                    {
                        // The entries copy the texts of the template's menu. AttachmentMenuClick
                        // later identifies the action by comparing these texts and finds the row
                        // through the item's Tag (the button) and the button's Tag (the row).
                        foreach (KryptonContextMenuItem I in AttachmentButtonTemplate.KitContextMenuItems.Items)
                        {
                            B.KitContextMenuItems.Items.Add(CMCHelper.CreateItem(I.Text, B, AttachmentMenuClick));
                        }
                    }
                    else
                    {
                        // Without bytes, the name is drawn in dark red in every state, and the
                        // only action offered is delete.
                        B.StateNormal.Content.ShortText.Color1 = System.Drawing.Color.DarkRed;
                        B.StatePressed.Content.ShortText.Color1 = System.Drawing.Color.DarkRed;
                        B.StateTracking.Content.ShortText.Color1 = System.Drawing.Color.DarkRed;
                        B.KitContextMenuItems.Items.Add(CMCHelper.CreateItem(AttachmentItemDelete.Text, B, AttachmentMenuClick));
                    }
                    // Links the button to its DataRow; AttachmentMenuClick depends on this link.
                    B.Tag = DR;
                    Anhaenge.Controls.Add(B);
                    B.Parent = Anhaenge;
                }
            }
        }

        /// <summary>
        /// Prepares the rows for saving and returns the full paths of stored files that belong to
        /// deleted rows, or null when no source is bound. The Content bytes are cleared in every
        /// handled state, so only the path remains in the row.
        /// </summary>
        private string[] CleanupAttachmentTempData(DateTime TimeStamp)
        {
            if (AttachmentSource == null)
            {
                return null;
            }
            DataTable T = AttachmentSource.GetAttachedDataTable();
            DataColumn Cname = DataColumnParser.FindColumn("Beschreibung", T);
            DataColumn Cdata = DataColumnParser.FindColumn("Content", T);
            if (Cdata == null)
            {
                Cdata = T.Columns.Add("Content", typeof(Byte[]));
            }
            DataColumn Cpath = DataColumnParser.FindColumn("StorageLocation", T);

            List<String> FilesToBeDeleted = new List<string>();
            // Called with an empty name to get the base folder, which is combined with each
            // deleted row's relative path.
            var AttachmentDataPath = GetAttachmentDataPath(string.Empty);

            foreach (DataRow DR in T.Rows)
            {
                switch (DR.RowState)
                {
                    case DataRowState.Added:
                        // An Added row without a path has not been written yet. StoreNewAttachment
                        // receives name, timestamp and bytes and must return the new path. An
                        // empty result aborts the preparation with an exception.
                        if (string.IsNullOrEmpty(DR[Cpath].ToString()))
                        {
                            String NewPath = StoreNewAttachment(DR[Cname].ToString(), TimeStamp, DR[Cdata] as Byte[]);
                            if (string.IsNullOrEmpty(NewPath))
                            {
                                throw new InvalidOperationException("Neuer Anhang konnte nicht im Datei-System abgelegt werden!");
                            }
                            DR[Cpath] = NewPath;
                        }
                        DR[Cdata] = System.DBNull.Value;
                        break;
                    case DataRowState.Modified:
                        throw new InvalidOperationException("Anhänge dürfen nicht modifiziert werden!");
                    // AcceptChanges keeps the clearing of the bytes from turning the row into
                    // Modified.
                    case DataRowState.Unchanged:
                        if (!string.IsNullOrEmpty(DR[Cpath].ToString()))
                        {
                            DR[Cdata] = System.DBNull.Value;
                            DR.AcceptChanges();
                        }
                        break;
                    case DataRowState.Deleted:
                        // A deleted row's current values cannot be read. RejectChanges restores
                        // them so the path can be taken; after clearing and accepting, Delete
                        // marks the row as deleted again.
                        DR.RejectChanges();
                        var oldPath = DR[Cpath].ToString();
                        if (!string.IsNullOrEmpty(oldPath))
                        {
                            DR[Cdata] = System.DBNull.Value;
                            DR.AcceptChanges();
                            oldPath = Path.Combine(AttachmentDataPath, oldPath);
                            if (File.Exists(oldPath))
                            {
                                // Only files that still exist are returned; the row is deleted
                                // either way.
                                FilesToBeDeleted.Add(oldPath);
                            }
                        }
                        DR.Delete();
                        break;
                    default:
                        break;
                }
            }

            return FilesToBeDeleted.ToArray();
        }

        /// <summary>
        /// Removes the stored files of rows still in the Added state that already have a path, i.e.
        /// attachments written by CleanupAttachmentTempData whose rows were not accepted
        /// afterwards. The rows themselves are left untouched.
        /// </summary>
        private void DeleteAlreadyStoredNewAttachments()
        {
            if (AttachmentSource == null)
            {
                return;
            }
            DataTable T = AttachmentSource.GetAttachedDataTable();
            DataColumn Cname = DataColumnParser.FindColumn("Beschreibung", T);
            DataColumn Cdata = DataColumnParser.FindColumn("Content", T);
            if (Cdata == null)
            {
                Cdata = T.Columns.Add("Content", typeof(Byte[]));
            }
            DataColumn Cpath = DataColumnParser.FindColumn("StorageLocation", T);

            foreach (DataRow DR in T.Rows)
            {
                switch (DR.RowState)
                {
                    case DataRowState.Added:
                        if (!string.IsNullOrEmpty(DR[Cpath].ToString()))
                        {
                            String P = GetAttachmentDataPath(DR[Cpath].ToString());
                            if (File.Exists(P))
                            {
                                File.Delete(P);
                            }
                        }
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Handles the attachment button menus. The action is chosen by comparing the clicked text
        /// with the designer items for delete, save as and open. The row comes from the button
        /// referenced by the item's Tag, and nothing happens if the button holds no row.
        /// </summary>
        private void AttachmentMenuClick(object sender, EventArgs args)
        {
            var MI = (KryptonContextMenuItem)sender;
            Control C = MI.Tag as Control;
            DataRow DR = C.Tag as DataRow;

            if (DR == null)
            {
                return;
            }
            if (string.Equals(MI.Text, AttachmentItemDelete.Text))
            {
                // Only a newly added row can already have its own stored file, which is removed at
                // once. For rows from the database the file is only collected by
                // CleanupAttachmentTempData once the deletion is prepared for saving.
                if (DR.RowState == DataRowState.Added)
                {
                    var Cpath = DataColumnParser.FindColumn("StorageLocation", DR.Table);
                    String path = DR[Cpath].ToString();
                    if (!string.IsNullOrEmpty(path))
                    {
                        path = GetAttachmentDataPath(path);
                        if (File.Exists(path))
                        {
                            try
                            {
                                File.Delete(path);
                            }
                            catch (Exception Ex)
                            {
                                // If the stored file cannot be deleted, the user decides: No keeps
                                // the attachment, Yes removes the row anyway and leaves the file
                                // in place.
                                if (DialogResult.No == MessageBox.Show(this, string.Format("Der Anhang wurde bereits im Datei-System abgelegt.{0}Von dort konnte nicht gelöscht werden:{0}{0}{1}{0}{0}Wollen Sie den Anhang trotzdem von der Email entfernen?", Environment.NewLine, Ex.Message), "Anhang löschen", MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk))
                                {
                                    return;
                                }
                            }
                        }
                    }
                }
                DR.Delete();
                RefreshAttachmentsGUI();
            }
            else if (string.Equals(MI.Text, AttachmentItemSaveAs.Text))
            {
                // The bytes are read from Content, which RefreshAttachmentsGUI filled from
                // storage; the save and open entries are only offered when bytes were available.
                Byte[] Contend = (Byte[])DR[DataColumnParser.FindColumn("Content", DR.Table)];
                using (SaveFileDialog Dlg = new SaveFileDialog())
                {
                    Dlg.FileName = C.Text;
                    var userChoice = Dlg.ShowDialog(this);
                    if (userChoice == DialogResult.OK || userChoice == DialogResult.Yes)
                    {
                        File.WriteAllBytes(Dlg.FileName, Contend);
                    }
                }
            }
            else if (string.Equals(MI.Text, AttachmentItemOpen.Text))
            {
                // The temp location is an assembly-specific folder under the application data
                // path. Extra rights are granted when EnsureDirectoryExists reports the folder as
                // present. The file goes into its "Temp" subfolder under the button's text.
                var Temp = Path.Combine(OfficeKitHelpers.GetApplicationDataPath(Wo5Consts.PrgSectionBase),
                    OfficeKitHelpers.GetAssemblyStorageFolder(GetType().Assembly));
                if (OfficeKitHelpers.EnsureDirectoryExists(Temp))
                {
                    OfficeKitHelpers.AddDirectorySecurity(Temp, FileSystemRights.ReadData | FileSystemRights.WriteData
                                                                | FileSystemRights.AppendData | FileSystemRights.ReadExtendedAttributes
                                                                | FileSystemRights.WriteExtendedAttributes | FileSystemRights.ReadAttributes
                                                                | FileSystemRights.WriteAttributes | FileSystemRights.ReadPermissions, AccessControlType.Allow);
                }
                Temp = Path.Combine(Temp, "Temp");
                String tempfile = Path.Combine(Temp, C.Text);
                Byte[] Contend = (Byte[])DR[DataColumnParser.FindColumn("Content", DR.Table)];
                using (OfficeKitHelpers.AllUsersFullFile file = new OfficeKitHelpers.AllUsersFullFile(tempfile, true, true))
                {
                    File.WriteAllBytes(file.File, Contend);

                    if (File.Exists(file.File))
                    {
                        try
                        {
                            // UseShellExecute opens the file with the program associated with its
                            // type. Exited is enabled so the temp file is deleted and the process
                            // leaves the dictionary when that program closes.
                            ProcessStartInfo PStart = new ProcessStartInfo(file.File);
                            PStart.UseShellExecute = true;
                            Process P = new Process();
                            P.StartInfo = PStart;
                            P.EnableRaisingEvents = true;
                            P.Exited += (object Sender, EventArgs e) =>
                            {
                                if (File.Exists(tempfile))
                                {
                                    File.Delete(tempfile);
                                }
                                // The field is null once CleanOpenAttachmentProcesses has taken
                                // over the dictionary; the check keeps a late Exited event from
                                // failing.
                                if (OpenAttachementProcesses != null)
                                {
                                    OpenAttachementProcesses.Remove(P);
                                }
                            };
                            P.Start();
                            // The dictionary maps each started process to its temp file so both
                            // can be cleaned up together.
                            OpenAttachementProcesses.Add(P, tempfile);
                        }
                        catch (Exception Ex)
                        {
                            // The caption's format string uses only argument 1, so it shows the
                            // menu text.
                            MessageBox.Show(string.Format("Anhang konnte nicht geöffnet werden:{0}{1}", Environment.NewLine, Ex.Message), string.Format("Anhang: {1}", Environment.NewLine, MI.Text));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Ends all tracked viewer processes, deletes their temp files and the whole Temp folder,
        /// and ignores errors while doing so. A second call does nothing unless the dictionary is
        /// set again.
        /// </summary>
        private void CleanOpenAttachmentProcesses()
        {
            if (OpenAttachementProcesses != null)
            {
                // The field is cleared before iterating, so Exited handlers running during the
                // loop skip their Remove and do not change the collection being enumerated.
                var processes = OpenAttachementProcesses;
                OpenAttachementProcesses = null;

                foreach (var process in processes)
                {
                    try
                    {
                        if (!process.Key.HasExited)
                        {
                            process.Key.Kill();
                        }
                    }
                    catch (InvalidOperationException)
                    {
                    }
                    process.Key.Dispose();
                    if (File.Exists(process.Value))
                    {
                        try
                        {
                            File.Delete(process.Value);
                        }
                        catch
                        {
                        }
                    }
                }
                var Temp = Path.Combine(OfficeKitHelpers.GetApplicationDataPath(Wo5Consts.PrgSectionBase),
                    OfficeKitHelpers.GetAssemblyStorageFolder(GetType().Assembly));
                Temp = Path.Combine(Temp, "Temp");
                if (Directory.Exists(Temp))
                {
                    try
                    {
                        Directory.Delete(Temp, true);
                    }
                    catch
                    {
                    }
                }
            }
        }

        /// <summary>
        /// Lets the user pick a file, reads it completely into memory and passes only the file name
        /// without folder to AddAttachment. The form is marked dirty after the attempt, also when
        /// the attachment limit rejected it.
        /// </summary>
        private void BtnAnhangHinzufügen_Click(object sender, EventArgs e)
        {
            using (OpenFileDialog Dlg = new OpenFileDialog())
            {
                Dlg.Title = "Email-Anhang auswählen";
                var userChoice = Dlg.ShowDialog(this);
                if (userChoice == DialogResult.OK || userChoice == DialogResult.Yes)
                {
                    Byte[] Content = File.ReadAllBytes(Dlg.FileName);
                    AddAttachment(Path.GetFileName(Dlg.FileName), Content);
                    IsDirty = true;
                }
            }
        }

    }
}
