using System;
using System.Data;
using System.IO;
using System.Windows.Forms;
using IxvoTia.OfficeKit.Helpers;
using IxvoTia.OfficeKit.ImportFramework;
using IxvoTia.OfficeKit.Plugin;
using IxvoTia.Wo5.Datenpflege;
using IxvoTia.Wo5.GUITools;
using IxvoTia.Wo5.Vorgang.ArtikelImport;

namespace IxvoTia.Wo5.Vorgang
{
    public sealed partial class VorgangDiskret
    {
        private OKButton ArtikelImportButton;

        /// <summary>
        /// "Artikel importieren...": article lines of a CSV file into the positions (ArtikelImport): the file through
        /// 003's CSV reader, the user's mapping in 015's import dialog; the worker pastes the lines into the article grid.
        /// </summary>
        private void ArtikelImportButton_Click(object sender, EventArgs e)
        {
            if (DetailRelation == null)
                return;
            var session = new ArtikelImportSession(new TargetAccess_VorgangDiskret(AGH), SettingsManager.GetSettings())
                { FirstRowContainsFieldlNames = true, SynchronizationMode = ImportSyncType.AddUnmatchedData };
            // a folder of this process's own, as the Datenpflege menu's imports take (the reader's file names are fixed)
            string readerPath = Path.Combine(Path.GetTempPath(), "Wo5Import_" + System.Diagnostics.Process.GetCurrentProcess().Id);
            Directory.CreateDirectory(readerPath);
            session.LoadImportData(new ImportDataSetReader_CSV(readerPath, CSVFormat.SemiColonDelimited));
            if (session.ImportDataSet == null)
                return;
            using (var dialog = new DatenImportDialog(session) { Text = Text + " - Artikel importieren" })
            {
                if (dialog.ShowDialog(this) != DialogResult.OK)
                    return;
            }
            new ArtikelImportWorker(session).Import(new OperationThread.OperationFeedback(null));
            AttachPastedPositions();
            CalculateTotals();
        }

        /// <summary>
        /// Pasted positions that came without the document's key belong to it.
        /// </summary>
        private void AttachPastedPositions()
        {
            foreach (DataRow position in DetailRelation.ChildTable.Select(null, null, DataViewRowState.Added))
            {
                if (position[DetailRelation.ChildColumns[0]] == DBNull.Value)
                {
                    position.SetParentRow(MainTable.Rows[0], DetailRelation);
                }
            }
        }
    }
}
