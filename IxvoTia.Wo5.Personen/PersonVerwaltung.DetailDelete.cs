/*
 * Handles deletions from the detail pages of the person management form and prepares print jobs
 * for its main and detail grids. CmdDeleteDetail_Execute branches on the selected detail page.
 * Vorgang and Korrespondenz rows are removed through AnyTable.DeleteRows while InsideDbUpdateLock
 * is held and InsideDbUpdate names the affected data set; linked files are deleted straight from
 * disk. After a row deletion, RemoveWindowHistoryEntries drops the window history entries that
 * point at the deleted keys. Prepare_PrintJob uses MainCall to choose between main and detail
 * grids, checks that the grid has data, maps the print mode to a job category, display name and
 * output target, and calls PrintList under PrintLock.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;
using IxvoTia.OfficeKit.DataBase.DataTableTyping;
using IxvoTia.OfficeKit.GUIBase.BaseForms;
using static IxvoTia.OfficeKit.HistoryService;
using IxvoTia.OfficeKit.Krypton.Toolkit;
using IxvoTia.OfficeKit.Plugin;
using IxvoTia.OfficeKit.Plugin.PluginInterfaces;
using IxvoTia.OfficeKit.Printing;
using IxvoTia.OfficeKit.Shared;
using IxvoTia.OfficeKit;
using static IxvoTia.OfficeKit.UserAccessRights;
using IxvoTia.Wo5.Constants;
using IxvoTia.Wo5.GUITools;

namespace IxvoTia.Wo5.Personen
{
    public sealed partial class PersonVerwaltung : Wo5MasterDetailFiltered
    {
        /// <summary>
        /// Deletes the selection on the active detail page; only one branch runs per call, and each
        /// needs the user right, available data and a confirmation before anything is removed.
        /// </summary>
        private void CmdDeleteDetail_Execute(object sender, EventArgs e)
        {
            // Stays false when no branch deletes anything; it is passed to InformDeletionResult so
            // the user learns whether the delete succeeded.
            var deleted = false;

            //Vorgänge -------------------------------------------------------------------------------------------
            if (OkNavigatorDetail.SelectedPage.Name == PageName_PageDetailVorgaenge)
            {
                // The && chain short-circuits, so the confirmation dialog appears only after the
                // data and rights checks pass.
                if (((BindingSource)DGVDetailVorgaenge.DataSource).DataAvailable() && GUIHelpers.HasUserRight(StandardScopes.VorgangArtikel, UserAccessRights.Right.Verwalten, true) && ConfirmDeletion(DGVDetailVorgaenge, false))
                {
                    // The lock and the InsideDbUpdate marker cover the whole delete, so other code
                    // guarded by the same lock cannot run in between.
                    lock (InsideDbUpdateLock)
                    {
                        // Marks the Vorgaenge data set as being updated; the outer finally sets it
                        // back to null even if the deletion throws.
                        InsideDbUpdate = DataSetKey_Vorgaenge;
                        try
                        {
                            //temporary storage of the deleted rows
                            var deletionSelectedRows = GetDataRowsToProceed(DGVDetailVorgaenge, false);

                            //which rows to delete
                            if (GUIHelpers.shouldDeletePurifiedVorgangRows("_ve_fs_Vorgangsnummer", "_v_fs_VorgangTyp_FixedChoiceID", ref deletionSelectedRows, false))
                            {
                                // The wait cursor is set only after
                                // shouldDeletePurifiedVorgangRows has accepted the rows, so it
                                // does not appear when the user backs out there.
                                Cursor.Current = Cursors.WaitCursor;
                                // Painting stays suspended while rows disappear from the bound
                                // data, and the finally below always resumes it.
                                DGVDetailVorgaenge.SuspendPaint();
                                try
                                {
                                    // DeleteRows fills this map with the removed rows grouped by
                                    // table type name, and RemoveWindowHistoryEntries reads it in
                                    // that form.
                                    var deletedRows = new Dictionary<string, List<DataRow>>();
                                    // A null first argument is passed as shown; the returned
                                    // clearHandler is a cleanup callback that must be invoked once
                                    // the result has been reported.
                                    deleted = AnyTable.DeleteRows(null, deletionSelectedRows, false, deletedRows, out AnyTable.CleanUpUsedDataSetHandler clearHandler);

                                    if (deleted)
                                    {
                                        // Clearing the selection keeps the grid from pointing at
                                        // rows that no longer exist.
                                        DGVDetailVorgaenge.ClearSelection();

                                        // History entries are removed right after a successful
                                        // delete, as explained on RemoveWindowHistoryEntries.
                                        RemoveWindowHistoryEntries(deletedRows);
                                    }

                                    // The cursor is reset before the result message so the dialog
                                    // is not shown with the wait cursor.
                                    Cursor.Current = Cursors.Default;
                                    InformDeletionResult(deleted);
                                    // Cleanup runs after the message, and only on the normal path;
                                    // an exception skips it and goes straight to the finally.
                                    clearHandler();
                                }
                                finally
                                {
                                    // The cursor is reset again here because an exception would
                                    // skip the reset above.
                                    Cursor.Current = Cursors.Default;
                                    DGVDetailVorgaenge.ResumePaint();
                                    // Reloads the current detail page in every case, including a
                                    // refused or failed delete, so the grid matches the data
                                    // source.
                                    UpdateOnDemandDetailDataHandler(TriggerTyp.ActualDetailPage, RefreshData.Always, OkNavigatorDetail.SelectedPage.Name);
                                }

                            }
                        }
                        finally
                        {
                            // Clears the marker only after the refresh in the inner finally has
                            // run, so that refresh still sees the Vorgaenge key.
                            InsideDbUpdate = null;
                        }
                    }
                }
            }
            //Verknüpfte Dateien -------------------------------------------------------------------------------------------
            else if (OkNavigatorDetail.SelectedPage.Name == PageName_PageDetailVerknuepfteDateien)
            {
                // Needs a current row because the file path is read from it; the dialog defaults
                // to Cancel (Button2), so pressing Enter does not delete.
                if (GUIHelpers.HasUserRight(StandardScopes.Anlage, UserAccessRights.Right.Verwalten, true) && DGVDetailVerknuepfteDateien.Rows.Count > 0 && DGVDetailVerknuepfteDateien.CurrentRow != null && MessageBox.Show("Soll die ausgewählte Datei wirklich gelöscht werden?", "Verknüpfte Dateien", MessageBoxButtons.OKCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.OK)
                {
                    // The full path of the linked file is read from the colDateiPath cell of the
                    // current row.
                    var location = DGVDetailVerknuepfteDateien.CurrentRow.Cells["colDateiPath"].Value.ToString();

                    if (location != null)
                    {
                        // The file is removed from disk at once; there is no database delete and
                        // no lock in this branch.
                        File.Delete(location);
                        // The page is refreshed before the folder check, so the deleted file drops
                        // out of the grid even if the folder step throws.
                        UpdateOnDemandDetailDataHandler(TriggerTyp.ActualDetailPage, RefreshData.Always, OkNavigatorDetail.SelectedPage.Name);
                        // Removes the containing folder when it is now empty; for example,
                        // deleting the only file in a folder also deletes that folder, while a
                        // folder with any other entry is kept.
                        if (Directory.GetFileSystemEntries(Path.GetDirectoryName(location)).Length == 0)
                        {
                            Directory.Delete((Path.GetDirectoryName(location)));
                        }
                    }

                }
            }


            //Korrespondenz -------------------------------------------------------------------------------------------
            else if (((BindingSource)DGVDetailKorrespondenz.DataSource).DataAvailable() && GUIHelpers.HasUserRight(StandardScopes.Anlage, UserAccessRights.Right.Verwalten, true) && ConfirmDeletion(DGVDetailKorrespondenz, false))
            {
                // This else-if does not test the page name, so it is reached for every selected
                // page other than Vorgaenge and Verknuepfte Dateien, once its data, right and
                // confirmation checks pass.
                lock (InsideDbUpdateLock)
                {
                    InsideDbUpdate = DataSetKey_Korrespondenz;
                    // Painting is suspended before the try, and the finally resumes it even if the
                    // deletion throws.
                    DGVDetailKorrespondenz.SuspendPaint();
                    try
                    {
                        Cursor.Current = Cursors.WaitCursor;

                        var deletedRows = new Dictionary<string, List<DataRow>>();
                        // The rows to delete come straight from the grid selection; unlike the
                        // Vorgaenge branch, no purification step filters them first.
                        deleted = AnyTable.DeleteRows(null, GetDataRowsToProceed(DGVDetailKorrespondenz, false), false, deletedRows, out AnyTable.CleanUpUsedDataSetHandler cleanUpHandler);

                        if (deleted)
                        {
                            DGVDetailKorrespondenz.ClearSelection();
                            // Deleted Korrespondenz rows, and any other types that DeleteRows
                            // reports, are removed from the window history.
                            RemoveWindowHistoryEntries(deletedRows);
                        }

                        Cursor.Current = Cursors.Default;
                        InformDeletionResult(deleted);
                        // Cleanup runs after the result message, only on the normal path.
                        cleanUpHandler();
                    }
                    finally
                    {
                        DGVDetailKorrespondenz.ResumePaint();
                        // Here the marker is cleared before the refresh, while in the Vorgaenge
                        // branch the refresh runs while the marker is still set.
                        InsideDbUpdate = null;
                        UpdateOnDemandDetailDataHandler(TriggerTyp.ActualDetailPage, RefreshData.Always, OkNavigatorDetail.SelectedPage.Name);
                    }
                }
            }
        }

        /// <summary>
        /// Empirische  Antwort   Ja nach ausgiger forschung ist dieser Teil sofort nötig bei Löschung
        /// andernfalls wirft beim Öffnen eines Fensters mit einem vorgelöschen Datensatz diesen als latetntoffen aus
        /// </summary>
        private void RemoveWindowHistoryEntries(Dictionary<string, List<DataRow>> DeletedRows)
        {
            // The key prefix is replaced for each table type below, so each type's entries are
            // removed under its own prefix.
            var key = string.Empty;

            // Each of the three table types is looked up on its own; a type that DeleteRows did
            // not report is skipped, and an empty map removes nothing.
            if (DeletedRows.TryGetValue(typeof(TVorgang).FullName, out List<DataRow> deletedVorgangRows))
            {
                // History entries are addressed by this prefix together with the row's key.
                key = "KIT.VorgangDiskret.Bearbeiten+";
                foreach (var row in deletedVorgangRows)
                {
                    // Only the first primary key column is used, so with a composite key the
                    // TableKey holds just its first value.
                    var deletedVorgangKey = new TableKey(row[row.Table.EnsurePrimaryKey()[0]]);
                    // Removes the history entry for this prefix and key, so reopening the window
                    // later does not find the deleted record.
                    WindowHistoryPusher.RemoveEntry(key, deletedVorgangKey);
                }
            }

            // Person rows can show up here when DeleteRows reports them among the removed rows.
            if (DeletedRows.TryGetValue(typeof(TPerson).FullName, out List<DataRow> deletedPersonRows))
            {
                key = "KIT.PersonDiskret.Bearbeiten+";
                foreach (var row in deletedPersonRows)
                {
                    // The key is built the same way as for Vorgang rows: the value of the first
                    // primary key column.
                    var deletedTableKey = new TableKey(row[row.Table.EnsurePrimaryKey()[0]]);
                    WindowHistoryPusher.RemoveEntry(key, deletedTableKey);
                }
            }

            // Korrespondenz rows are handled last, with the same key scheme.
            if (DeletedRows.TryGetValue(typeof(TKorrespondenz).FullName, out List<DataRow> deletedKorrespondenzRows))
            {
                key = "KIT.KorrespondenzDiskret.Bearbeiten+";
                foreach (var row in deletedKorrespondenzRows)
                {
                    // The first primary key value identifies the entry to remove.
                    var deletedTableKey = new TableKey(row[row.Table.EnsurePrimaryKey()[0]]);
                    WindowHistoryPusher.RemoveEntry(key, deletedTableKey);
                }
            }
        }

        /// <summary>
        ///flag für Print and Email
        /// </summary>
        private bool MainCall
        {
            // A plain wrapper over _MainCall; setting it has no side effect, so callers must set
            // it before Prepare_PrintJob runs.
            get => _MainCall;
            set
            {
                _MainCall = value;
            }
        }

        /// <summary>
        /// Returns false only when the grid that would be printed has no data; it returns true in
        /// every other case, even when a modal plugin is open and nothing is printed.
        /// </summary>
        private bool Prepare_PrintJob(object sender, EventArgs e)
        {
            // While a modal plugin is open the method skips all work and still returns true.
            if (!ModalPluginOpened)
            {
                // Print_Main_List is the default when neither the Eigen page nor a menu item's Tag
                // chooses a mode.
                var printMode = Local_CallType_PrintSend.Print_Main_List;
                if (MainCall)
                {
                    // Every main page other than Eigen prints from the Fremd grid.
                    if (ActualPageName != PageName_Eigen)
                    {
                        if (!((BindingSource)DGVMainPersonenFremd.DataSource).DataAvailable())
                        {
                            return false;
                        }
                    }
                    else if (!((BindingSource)DGVMainPersonenEigen.DataSource).DataAvailable())
                    {
                        return false;
                    }
                }
                else
                {
                    // Detail pages not listed here pass the data check and go on to the category
                    // switch below.
                    switch (OkNavigatorDetail.SelectedPage.Name)
                    {
                        case PageName_PageDetailVorgaenge:
                            if (!((BindingSource)DGVDetailVorgaenge.DataSource).DataAvailable())
                            {
                                return false;
                            }
                            break;
                        case PageName_PageDetailKorrespondenz:
                            if (!((BindingSource)DGVDetailKorrespondenz.DataSource).DataAvailable())
                            {
                                return false;
                            }
                            break;
                        case PageName_PageDetailUmsaetze:
                            if (!((BindingSource)DGVDetailUmsaetze.DataSource).DataAvailable())
                            {
                                return false;
                            }
                            break;
                        case PageName_PageDetailOffenePosten:
                            if (!((BindingSource)DGVDetailOffenePosten.DataSource).DataAvailable())
                            {
                                return false;
                            }
                            break;
                        case PageName_PageDetailArtikel0:
                            if (!((BindingSource)DGVDetailArtikel0.DataSource).DataAvailable())
                            {
                                return false;
                            }
                            break;
                        case PageName_PageDetailArtikel:
                            // The Artikel detail page is backed by DGVDetailArtikel on the Kunden
                            // page and by DGVDetailArtikel1 on any other page.
                            if (ActualPageName == PageName_Kunden)
                            {
                                if (!((BindingSource)DGVDetailArtikel.DataSource).DataAvailable())
                                {
                                    return false;
                                }
                            }
                            else if (!((BindingSource)DGVDetailArtikel1.DataSource).DataAvailable())
                            {
                                return false;
                            }
                            break;
                        case PageName_PageDetailKundenVonV:
                            if (!((BindingSource)DGVDetailKundenVonV.DataSource).DataAvailable())
                            {
                                return false;
                            }
                            break;
                    }
                }
                // On the Eigen page the mode is forced to Visitenkarten, whatever the sender is.
                if (OkNavigatorContent.SelectedPage.Name == PageName_Eigen)
                {
                    printMode = Local_CallType_PrintSend.Print_Main_Visitenkarten;
                }
                else if (sender is KryptonContextMenuItem item)
                {
                    // The menu item's Tag must hold a boxed int; the double cast turns that number
                    // into the print mode.
                    printMode = (Local_CallType_PrintSend)(int)item.Tag;
                }

                var printJobCategory = string.Empty;
                var displayName = string.Empty;

                // For main calls the category depends only on the print mode; list, PDF and Excel
                // variants share one category.
                if (MainCall)
                {
                    switch (printMode)
                    {
                        case Local_CallType_PrintSend.Print_Main_Visitenkarten:
                            printJobCategory = PrintCategory_VKarten;
                            displayName = PrintDisplay_VKarten;
                            break;
                        case Local_CallType_PrintSend.Print_Main_List:
                        case Local_CallType_PrintSend.Print_Main_ListAsPDF:
                        case Local_CallType_PrintSend.Print_Main_ListAsEXCEL:
                            printJobCategory = "Adressen";
                            displayName = "Adressen";
                            break;
                        case Local_CallType_PrintSend.Print_Main_Stammdaten:
                        case Local_CallType_PrintSend.Print_Main_StammdatenAsPDF:
                        case Local_CallType_PrintSend.Print_Main_StammdatenAsEXCEL:
                            printJobCategory = PrintCategory_Stammdaten;
                            displayName = PrintDisplay_Stammdaten;
                            break;
                        case Local_CallType_PrintSend.Print_Main_Stammdaten_JedesAufSeite:
                        case Local_CallType_PrintSend.Print_Main_StammdatenAsPDF_JedesAufSeite:
                        case Local_CallType_PrintSend.Print_Main_StammdatenAsEXCEL_JedesAufSeite:
                            printJobCategory = PrintCategory_Stammdaten_JedesAufSeite;
                            displayName = PrintDisplay_Stammdaten_JedesAufSeite;
                            break;
                        case Local_CallType_PrintSend.Print_Main_Eti70x50_8_MitStammdaten:
                            printJobCategory = PrintCategory_Eti70x50_8_MitStammdaten;
                            displayName = PrintDisplay_Eti70x50_8_MitStammdaten;
                            break;
                        case Local_CallType_PrintSend.Print_Main_Eti70x50_8_MitLieferdaten:
                            printJobCategory = PrintCategory_Eti70x50_8_MitLieferdaten;
                            displayName = PrintDisplay_Eti70x50_8_MitLieferdaten;
                            break;
                        case Local_CallType_PrintSend.Print_Main_Eti70x42_2_MitStammdaten:
                            printJobCategory = PrintCategory_Eti70x42_2_MitStammdaten;
                            displayName = PrintDisplay_Eti70x42_2_MitStammdaten;
                            break;
                        case Local_CallType_PrintSend.Print_Main_Eti70x42_2_MitLieferdaten:
                            printJobCategory = PrintCategory_Eti70x42_2_MitLieferdaten;
                            displayName = PrintDisplay_Eti70x42_2_MitLieferdaten;
                            break;
                        case Local_CallType_PrintSend.Print_Main_Eti148x105_MitStammdaten:
                            printJobCategory = PrintCategory_Eti148x105_MitStammdaten;
                            displayName = PrintDisplay_Eti148x105_MitStammdaten;
                            break;
                        case Local_CallType_PrintSend.Print_Main_Eti148x105_MitLieferdaten:
                            printJobCategory = PrintCategory_Eti148x105_MitLieferdaten;
                            displayName = PrintDisplay_Eti148x105_MitLieferdaten;
                            break;
                        default:
                            // A mode with no category, such as a detail mode reaching the main
                            // path, throws before any job is built.
                            throw new NotImplementedException("Dieser Vorgangstyp wird nicht unterstützt.");
                    }
                }
                else
                {
                    // For detail calls the category depends on the page; the print mode matters
                    // only on the supplier Artikel page.
                    switch (OkNavigatorDetail.SelectedPage.Name)
                    {
                        case PageName_PageDetailVorgaenge:
                            printJobCategory = PrintCategory_Vorgaenge;
                            displayName = PrintDisplay_Vorgaenge;
                            break;
                        case PageName_PageDetailKorrespondenz:
                            printJobCategory = "Schriftverkehr";
                            displayName = "Schriftverkehr";
                            break;
                        case PageName_PageDetailUmsaetze:
                            printJobCategory = PrintCategory_Umsaetze;
                            displayName = "Umsätze";
                            break;
                        case PageName_PageDetailArtikel0:
                            printJobCategory = PrintCategory_ArtikelBezug_Kunde;
                            displayName = PrintDisplay_ArtikelAngeboten_Kunde;
                            break;
                        case PageName_PageDetailArtikel:
                            // This check uses ActualPage.Name, while the data check above used
                            // ActualPageName.
                            if (ActualPage.Name == PageName_Kunden)
                            {
                                printJobCategory = PrintCategory_ArtikelBezug_Kunde;
                                displayName = PrintDisplay_ArtikelBezug_Kunde;
                            }
                            else //lieferant
                            {
                                // The three AllePreise modes pick the all-prices category; every
                                // other mode falls back to the plain supplier article category.
                                switch (printMode)
                                {
                                    case Local_CallType_PrintSend.Print_Detail_ArtikelAllePreise_List:
                                    case Local_CallType_PrintSend.Print_Detail_ArtikelAllePreise_ListAsPDF:
                                    case Local_CallType_PrintSend.Print_Detail_ArtikelAllePreise_ListAsExcel:
                                        printJobCategory = PrintCategory_ArtikelMitAllenPreisenVon_Lieferant;
                                        displayName = PrintDisplay_ArtikelMitAllenPreiseVon_Lieferant;
                                        break;
                                    default:
                                        printJobCategory = PrintCategory_ArtikelVon_Lieferant;
                                        displayName = PrintDisplay_ArtikelVon_Lieferant;
                                        break;

                                }
                            }
                            break;
                        case PageName_PageDetailKundenVonV:
                            printJobCategory = "KundenVonV";
                            displayName = PrintDisplay_KundenVon_Vertreter;
                            break;
                        case PageName_PageDetailOffenePosten:
                            printJobCategory = PrintCategory_OffenePosten;
                            displayName = PrintDisplay_OffenePosten;
                            break;
                        default:
                            // A detail page without a mapping throws, so every printable detail
                            // page needs a case here.
                            throw new NotImplementedException("Von dieser Detailseite aus kann nicht gedruckt werden.");
                    }
                }


                // The job name joins company id, plugin id and category with dots, giving for
                // example CompanyId.PluginId.Adressen for the address list.
                var printJobName = $"{PluginInit.CompanyId}.{PluginInit.PluginId}.{printJobCategory}";

                // Starts at zero, meaning no target; each case of the switch either sets a target
                // or throws.
                PrintJob.Targets outputTarget = 0;
                switch (printMode)
                {
                    case Local_CallType_PrintSend.Print_Main_List:
                    case Local_CallType_PrintSend.Print_Detail_List:
                    case Local_CallType_PrintSend.Print_Main_Stammdaten:
                    case Local_CallType_PrintSend.Print_Main_Eti70x50_8_MitStammdaten:
                    case Local_CallType_PrintSend.Print_Main_Eti70x42_2_MitStammdaten:
                    case Local_CallType_PrintSend.Print_Main_Eti148x105_MitStammdaten:
                    case Local_CallType_PrintSend.Print_Main_Visitenkarten:
                    case Local_CallType_PrintSend.Print_Main_Stammdaten_JedesAufSeite:
                    case Local_CallType_PrintSend.Print_Main_Eti70x50_8_MitLieferdaten:
                    case Local_CallType_PrintSend.Print_Main_Eti70x42_2_MitLieferdaten:
                    case Local_CallType_PrintSend.Print_Main_Eti148x105_MitLieferdaten:
                    case Local_CallType_PrintSend.Print_Detail_ArtikelAllePreise_List:
                        outputTarget = PrintJob.Targets.Printer;
                        break;
                    case Local_CallType_PrintSend.Print_Main_ListAsPDF:
                    case Local_CallType_PrintSend.Print_Detail_ListAsPDF:
                    case Local_CallType_PrintSend.Print_Main_StammdatenAsPDF:
                    case Local_CallType_PrintSend.Print_Main_StammdatenAsPDF_JedesAufSeite:
                    case Local_CallType_PrintSend.Print_Detail_ArtikelAllePreise_ListAsPDF:
                        outputTarget = PrintJob.Targets.PdfFile;
                        break;
                    case Local_CallType_PrintSend.Print_Main_ListAsEXCEL:
                    case Local_CallType_PrintSend.Print_Detail_ListAsEXCEL:
                    case Local_CallType_PrintSend.Print_Main_StammdatenAsEXCEL:
                    case Local_CallType_PrintSend.Print_Main_StammdatenAsEXCEL_JedesAufSeite:
                    case Local_CallType_PrintSend.Print_Detail_ArtikelAllePreise_ListAsExcel:
                        // Excel output sets both the PdfFile and OpenXlsFile flags.
                        outputTarget = PrintJob.Targets.PdfFile | PrintJob.Targets.OpenXlsFile;
                        break;
                    default:
                        throw new NotImplementedException("Diese Druck-Ausgabe wird nicht unterstützt.");
                }

                if (outputTarget != 0)
                {
                    // PrintContext is set and PrintList is called under one lock, so another print
                    // cannot change the context between the two.
                    lock (PrintLock)
                    {
                        PrintContext = printMode;
                        // Labels and business cards use the label layout type; every other mode
                        // uses the custom layout.
                        if (printMode == Local_CallType_PrintSend.Print_Main_Eti70x50_8_MitStammdaten || printMode == Local_CallType_PrintSend.Print_Main_Eti70x42_2_MitStammdaten || printMode == Local_CallType_PrintSend.Print_Main_Eti148x105_MitStammdaten || printMode == Local_CallType_PrintSend.Print_Main_Eti70x50_8_MitLieferdaten || printMode == Local_CallType_PrintSend.Print_Main_Eti70x42_2_MitLieferdaten || printMode == Local_CallType_PrintSend.Print_Main_Eti148x105_MitLieferdaten || printMode == Local_CallType_PrintSend.Print_Main_Visitenkarten)
                        {
                            PrintList(printJobName, displayName, outputTarget, PrintJob.Types.ByLabelLayout, null);
                        }
                        else
                        {
                            PrintList(printJobName, displayName, outputTarget, PrintJob.Types.CustomLayout, null);
                        }
                    }
                }
            }
            // Reached after a job has been started, and also when a modal plugin was open.
            return true;
        }
    }
}
