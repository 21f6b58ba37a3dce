/*
 * Handles the edit, new and delete actions of the person management form and builds the context
 * menu for its detail pages. Context-menu handlers read a PluginCall from the clicked item's Tag
 * and hand its creation ID and mode, and in most handlers its grid and ID column, to NewEdit. The
 * Edit handlers instead build a creation ID with string.Format and open a fixed detail grid in
 * Edit_NoResult mode. Most handlers first check a user right and, for edits, that the grid has
 * data. Deletion branches on the selected content page, is guarded by InsideDbUpdateLock and
 * InsideDbUpdate, and refreshes the detail pages in a finally block.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;

using IxvoTia.OfficeKit.DataBase;
using IxvoTia.OfficeKit.DataBase.DataTableTyping;
using DataTableTyping = IxvoTia.OfficeKit.DataBase.DataTableTyping;
using IxvoTia.OfficeKit.Plugin;
using IxvoTia.OfficeKit.Plugin.PluginInterfaces;

using IxvoTia.OfficeKit.GUIBase.BaseForms;
using IxvoTia.OfficeKit.Krypton.Toolkit;
using static IxvoTia.OfficeKit.UserAccessRights;
using UserAccessRights = IxvoTia.OfficeKit.UserAccessRights;
using IxvoTia.Wo5.Constants;
using IxvoTia.Wo5.GUITools;

namespace IxvoTia.Wo5.Personen
{
    public sealed partial class PersonVerwaltung : Wo5MasterDetailFiltered
    {
        #region CONTEXTMENU

        private void CreateCMI_DetailEdit(string detailPageName)
        {
            // Items are cleared first so that repeated right-clicks do not pile up old entries;
            // Kcmis collects the page-specific entries as one group.
            ContextMenuDetail.Items.Clear();
            KryptonContextMenuItems Kcmis = new KryptonContextMenuItems();

            // Only the linked-files detail page gets entries. For any other page name the group
            // stays empty, yet it is still added and the menu is still shown.
            switch (detailPageName)
            {
                case PageName_PageDetailVerknuepfteDateien:
                    Kcmis.Items.Add(CMCHelper.CreateItem("Name ändern...", null, ChangeNameVerknuepfteDatei));
                    Kcmis.Items.Add(CMCHelper.CreateItem("Datei anzeigen...", null, ShowVerknuepfteDatei));
                    break;
            }

            #region FINAL

            ContextMenuDetail.Items.Add(Kcmis);

            ContextMenuDetail.Show();

            #endregion FINAL
        }

        #endregion CONTEXTMENU

        #region BUTTONS (EDIT & NEW)

        private void NewPerson<TableType>(object sender, EventArgs e) where TableType : AnyTable, new()
        {
            // The cast assumes the event came from a KryptonContextMenuItem whose Tag holds a
            // PluginCall or null. Any other sender or Tag type throws InvalidCastException, while
            // a null Tag just skips the NewEdit call.
            PluginCall pluginCall = ((PluginCall)((KryptonContextMenuItem)sender).Tag);

            if (pluginCall != null)
            {
                // Grid, ID column, creation ID and mode all come from the PluginCall, so one
                // generic handler serves every person table type. The last argument is true here,
                // while the Vorgang and Korrespondenz handlers pass false.
                NewEdit<TableType>(pluginCall.DGV, pluginCall.ColId_ColumnName, pluginCall.CreationId, pluginCall.Mode, true);
            }
            // Runs even when no PluginCall was found, so the main buttons are refreshed for the
            // selected content page in every case.
            SetAdditionalMainButtons(OkNavigatorContent.SelectedPage.Name);
        }

        private void EditVorgang(object sender, EventArgs e)
        {
            // The edit opens only when the user may view the Verwaltung scope and the Vorgaenge
            // detail grid's binding source has data; otherwise the click does nothing.
            if (UserAccessRights.HasUserRight(StandardScopes.Verwaltung, UserAccessRights.Right.Ansehen) && DataTableInBindingSourceTools.DataAvailable(DGVDetailVorgaenge.DataSource))
            {
                // The last part of the creation ID depends on the current row: its fixed-choice
                // Vorgang type ID is turned into a configuration fragment, so rows of different
                // types open different edit configurations.
                string theID = string.Format(CreationIdFormat, CompanyID_PluginID_Vorgang, "Bearbeiten", "+", PCHelpers.GetConfigIdFragment_VorgangTyp(DataTableInBindingSourceTools.GetGenericTyp_FixedChoiceID<TVorgangTyp_FixedChoice>(DGVDetailVorgaenge)));

                // Edit_NoResult opens the current row, found through the VorgangID column, for
                // editing.
                NewEdit<TVorgang>(DGVDetailVorgaenge, Col_ColumnName_VorgangID, theID, Wo5MainWindow.CallMode.Edit_NoResult, false);
            }
        }

        private void NewVorgang(object sender, EventArgs e)
        {
            if (GUIHelpers.HasUserRight(StandardScopes.VerkaufRechnung, UserAccessRights.Right.ObjektNeu, true))
            {
                PluginCall pluginCall = ((PluginCall)((KryptonContextMenuItem)sender).Tag);

                if (pluginCall != null)
                {
                    // New Vorgang records always target DGVDetailVorgaenge and its VorgangID
                    // column; only the creation ID and mode come from the PluginCall.
                    NewEdit<TVorgang>(DGVDetailVorgaenge, Col_ColumnName_VorgangID, pluginCall.CreationId, pluginCall.Mode, false);
                }
            }
        }

        private void NewVorgangWithID(object sender, EventArgs e)
        {
            if (GUIHelpers.HasUserRight(StandardScopes.VerkaufRechnung, UserAccessRights.Right.ObjektNeu, true))
            {
                PluginCall pluginCall = ((PluginCall)((KryptonContextMenuItem)sender).Tag);

                if (pluginCall != null)
                {
                    // Unlike NewVorgang, this overload also passes the primary key of the current
                    // row in DGVMainPersonenFremd, so the new record is created for the selected
                    // foreign person.
                    NewEdit<TVorgang>(pluginCall.DGV, pluginCall.ColId_ColumnName, pluginCall.CreationId, pluginCall.Mode, Wo5MainWindow.GetPrimaryKeyOfCurrentRow<TPerson>(DGVMainPersonenFremd), false);
                }
            }
        }

        private void EditKorrespondenz(object sender, EventArgs e)
        {
            if (GUIHelpers.HasUserRight(StandardScopes.Verwaltung, UserAccessRights.Right.ObjektNeu, true) && DataTableInBindingSourceTools.DataAvailable(DGVDetailKorrespondenz.DataSource))
            {
                // Same scheme as EditVorgang: the current row's Korrespondenz type decides the
                // configuration fragment of the creation ID.
                string theID = string.Format(CreationIdFormat, CompanyID_PluginID_Korrespondenz, "Bearbeiten", "+", PCHelpers.GetConfigIdFragment_KorrespondenzTyp(DataTableInBindingSourceTools.GetGenericTyp_FixedChoiceID<TKorrespondenzTyp_FixedChoice>(DGVDetailKorrespondenz)));

                NewEdit<TKorrespondenz>(DGVDetailKorrespondenz, Col_ColumnName_KorrespondenzID, theID, Wo5MainWindow.CallMode.Edit_NoResult, false);
            }
        }

        private void NewKorrespondenz(object sender, EventArgs e)
        {
            if (GUIHelpers.HasUserRight(StandardScopes.Verwaltung, UserAccessRights.Right.ObjektNeu, true))
            {
                PluginCall pluginCall = ((PluginCall)((KryptonContextMenuItem)sender).Tag);

                if (pluginCall != null)
                {
                    NewEdit<TKorrespondenz>(pluginCall.DGV, pluginCall.ColId_ColumnName, pluginCall.CreationId, pluginCall.Mode, false);
                }
            }
        }

        private void NewKorrespondenzWithID(object sender, EventArgs e)
        {
            if (GUIHelpers.HasUserRight(StandardScopes.Verwaltung, UserAccessRights.Right.ObjektNeu, true))
            {
                PluginCall pluginCall = ((PluginCall)((KryptonContextMenuItem)sender).Tag);

                if (pluginCall != null)
                {
                    // Passes the current foreign person's primary key so that the new
                    // Korrespondenz is created for that person.
                    NewEdit<TKorrespondenz>(pluginCall.DGV, pluginCall.ColId_ColumnName, pluginCall.CreationId, pluginCall.Mode, Wo5MainWindow.GetPrimaryKeyOfCurrentRow<TPerson>(DGVMainPersonenFremd), false);
                }
            }
        }

        private void EditKunden(object sender, EventArgs e)
        {
            if (GUIHelpers.HasUserRight(StandardScopes.Verwaltung, UserAccessRights.Right.ObjektNeu, true) && DataTableInBindingSourceTools.DataAvailable(DGVDetailKundenVonV.DataSource))
            {
                // The fragment here is the Kunden page name rather than a row type, so every row
                // of DGVDetailKundenVonV opens with the same configuration.
                string theID = string.Format(CreationIdFormat, CompanyID_PluginID_PersonDiskret, "Bearbeiten", "+", PageName_Kunden);

                NewEdit<TPerson>(DGVDetailKundenVonV, Col_ColumnName_PersonID, theID, Wo5MainWindow.CallMode.Edit_NoResult, false);
            }
        }

        private void EditOffenenPosten(object sender, EventArgs e)
        {
            if (GUIHelpers.HasUserRight(StandardScopes.Finanzen, UserAccessRights.Right.ObjektNeu, true) && DataTableInBindingSourceTools.DataAvailable(DGVDetailOffenePosten.DataSource))
            {
                // Uses the fixed fragment "Gefiltert"; rows are opened as TVorgang records through
                // the VorgangID column.
                string theID = string.Format(CreationIdFormat, CompanyID_PluginID_OffenePostenVerwaltung, "Bearbeiten", "+", "Gefiltert");

                NewEdit<TVorgang>(DGVDetailOffenePosten, Col_ColumnName_VorgangID, theID, Wo5MainWindow.CallMode.Edit_NoResult, false);
            }
        }

        private void DGVMainXXX_KeyDown(object sender, KeyEventArgs e)
        {
            // Only the Delete key reacts. Passing null sender and arguments works because
            // CmdDelete_Execute reads neither.
            if (e.KeyCode == Keys.Delete)
            {
                CmdDelete_Execute(null, null);
            }
        }

        protected override void CmdDelete_Execute(object sender, EventArgs e)
        {
            bool deleted = false;

            // Own records and foreign records are handled separately. Own records need only the
            // simple delete right and have a last-record guard, while foreign records get a
            // stronger warning.
            if (OkNavigatorContent.SelectedPage.Name == PageName_Eigen)
            {
                if (GUIHelpers.HasUserRight(StandardScopes.Verwaltung, UserAccessRights.Right.ObjektLoeschenEinfach, true)
                    && DataTableInBindingSourceTools.DataAvailable(DGVMainPersonenEigen.DataSource))
                {
                    // When the grid holds exactly one row, the deletion is refused with a warning
                    // and the method returns, so at least one own record remains.
                    if (DGVMainPersonenEigen.Rows.Count == 1)
                    {
                        MessageBox.Show("Der letzte eigene Datensatz kann nicht gelöscht werden!", "WinOffice pro 5.3", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        return;
                    }

                    string hint = "Soll der ausgewählte 'eigene Datensatz' gelöscht werden.";
                    // The default button is Button2 (No), so pressing Enter does not delete.
                    if ((MessageBox.Show(hint, "Bestätigung", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.Yes))
                    {
                        // Both start at -1; selected gets its real value only after the try block
                        // has run through.
                        int oldSelected = -1, selected = -1;

                        // The lock serialises database updates, and InsideDbUpdate names the data
                        // set being changed while the delete runs. Painting is suspended so the
                        // grid does not redraw during the removal.
                        lock (InsideDbUpdateLock)
                        {
                            InsideDbUpdate = DataSetKey_PersonenEigen;
                            DGVMainPersonenEigen.SuspendPaint();

                            try
                            {
                                // The key of the row that was current before the delete, cast to
                                // int, is kept so it can be compared with the standard own-entity
                                // setting afterwards.
                                oldSelected = (int)GetPrimaryKeyOfCurrentRow<TPerson>(DGVMainPersonenEigen).Key;

                                Cursor.Current = Cursors.WaitCursor;
                                Dictionary<string, List<DataRow>> records = new Dictionary<string, List<DataRow>>();

                                // DeleteRows fills records with the removed rows per key, returns
                                // a cleanup delegate through the out parameter, and reports
                                // success in deleted. The delegate is invoked below, after the
                                // result is reported.
                                deleted = DataTableTyping.AnyTable.DeleteRows(DataSetKeyToLoaderHelper[DataSetKey_PersonenEigen] as IDataBaseManager, GetDataRowsToProceed(DGVMainPersonenEigen, false), false, records, out DataTableTyping.AnyTable.CleanUpUsedDataSetHandler cleanUpUsedDataSets);
                                if (deleted)
                                {
                                    DGVMainPersonenEigen.ClearSelection();
                                    // Only on success are the selection cleared and the
                                    // window-history entries for the removed records dropped, so
                                    // the history does not point at deleted rows.
                                    RemoveWindowHistoryEntries(records);
                                }
                                // The wait cursor ends before InformDeletionResult runs.
                                Cursor.Current = Cursors.Default;
                                InformDeletionResult(deleted);
                                cleanUpUsedDataSets();

                                // Reads the standard own-entity ID after the delete. Example: if
                                // the deleted row had key 3 and the setting still reads 3, the
                                // check in the finally block matches.
                                selected = (int)SettingsManager.GetSetting(SettingsManager.GlobalSetting.EigeneEntityID);
                            }
                            finally
                            {
                                // Painting is restored and InsideDbUpdate is cleared even when
                                // DeleteRows throws. After that, the currently selected detail
                                // page is refreshed.
                                DGVMainPersonenEigen.ResumePaint(true);
                                InsideDbUpdate = null;

                                UpdateOnDemandDetailDataHandler(TriggerTyp.CurrentItemChanged, RefreshData.IfNeeded, OkNavigatorDetail.SelectedPage.Name);
                                // When the standard own-entity ID equals the key that was current
                                // before the delete, CmdSetEigenAsStandard_Execute is run.
                                if (selected == oldSelected)
                                {
                                    CmdSetEigenAsStandard_Execute(null, null);
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                // UserAccessRights.Right.ObjektEditierenLoeschen | UserAccessRights.Right.Ansehen combines both flags into a single
                // rights check.
                if (GUIHelpers.HasUserRight(StandardScopes.Verwaltung, UserAccessRights.Right.ObjektEditierenLoeschen | UserAccessRights.Right.Ansehen, true) && DataTableInBindingSourceTools.DataAvailable(DGVMainPersonenFremd.DataSource))
                {
                    // The warning names the kind of record according to the selected page; on any
                    // other page no kind word is added.
                    string hint = string.Empty;

                    hint = "================ VORSICHT ================";
                    hint += Environment.NewLine + Environment.NewLine;
                    hint += "Wollen Sie wirklich den ausgewählten ";
                    switch (OkNavigatorContent.SelectedPage.Name)
                    {
                        case PageName_Kunden:
                            hint += "Kunden ";
                            break;

                        case PageName_Lieferanten:
                            hint += "Lieferanten ";
                            break;

                        case PageName_Vertreter:
                            hint += "Vertreter ";
                            break;
                    }

                    hint += "inklusive aller zugehöriger Daten löschen?";
                    hint += Environment.NewLine + Environment.NewLine;
                    hint += "================ VORSICHT ================";

                    // Only the three foreign pages delete anything. On any other page name the
                    // switch does nothing and no row is removed.
                    switch (OkNavigatorContent.SelectedPage.Name)
                    {
                        case PageName_Kunden:
                        case PageName_Lieferanten:
                        case PageName_Vertreter:
                            // Deletion proceeds only when ConfirmDeletion returns true for the
                            // selected rows and the built warning.
                            if (ConfirmDeletion(DGVMainPersonenFremd, hint, false))
                            {
                                lock (InsideDbUpdateLock)
                                {
                                    InsideDbUpdate = DataSetKey_PersonenFremd;
                                    DGVMainPersonenFremd.SuspendPaint();

                                    try
                                    {
                                        Cursor.Current = Cursors.WaitCursor;
                                        Dictionary<string, List<DataRow>> records = new Dictionary<string, List<DataRow>>();

                                        // Same sequence as for own records, but against the
                                        // foreign data set, without the last-record guard and
                                        // without the standard-entity check.
                                        deleted = DataTableTyping.AnyTable.DeleteRows(DataSetKeyToLoaderHelper[DataSetKey_PersonenFremd] as IDataBaseManager, GetDataRowsToProceed(DGVMainPersonenFremd, false), false, records, out DataTableTyping.AnyTable.CleanUpUsedDataSetHandler cleanUpUsedDataSets);
                                        if (deleted)
                                        {
                                            DGVMainPersonenFremd.ClearSelection();
                                            RemoveWindowHistoryEntries(records);
                                        }
                                        Cursor.Current = Cursors.Default;
                                        InformDeletionResult(deleted);
                                        cleanUpUsedDataSets();
                                    }
                                    finally
                                    {
                                        DGVMainPersonenFremd.ResumePaint(true);
                                        InsideDbUpdate = null;

                                        UpdateOnDemandDetailDataHandler(TriggerTyp.CurrentItemChanged, RefreshData.IfNeeded, OkNavigatorDetail.SelectedPage.Name);
                                    }
                                }
                            }
                            break;
                    }
                }
            }
        }

        private void DGVDetailXXX_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Delete)
            {
                // The Delete key in a detail grid calls the detail delete command, not the
                // main-grid delete.
                CmdDeleteDetail_Execute(null, null);
            }
        }

        #endregion BUTTONS (EDIT & NEW)
    }
}
