/*
 * Saves and restores per-page view state for a master-detail form whose navigator pages show
 * filtered data sets. Each page has a PageMemento holding, per data set key and table name, the
 * filter, the search column and text, and the grid selection, plus the states of the page's other
 * parts, keyed by type. ShowPage switches pages in a fixed order: it suspends grid painting, saves
 * the leaving page's selections and settings, swaps the page's controls and the manager's page,
 * restores the new page's filters, then refreshes and restores selections. Closing the form
 * updates every data set, collects all failures into one exception, then saves the manager's and
 * the form's state and disposes loader helpers.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.ComponentModel;
using System.Threading;
using System.Diagnostics;
using System.Reflection;
using System.Drawing.Design;

using IxvoTia.OfficeKit.RemoteLoader;
using IxvoTia.OfficeKit.Data;
using IxvoTia.OfficeKit.ErrorHandling;
using IxvoTia.OfficeKit.Krypton.Navigator;
using IxvoTia.OfficeKit.Krypton.Toolkit;
using IxvoTia.Wo5.GUITools;
using IxvoTia.Wo5.GUIBase.Helpers;
using IxvoTia.OfficeKit.Memento;
using static IxvoTia.OfficeKit.Memento.ConfigAccess;

namespace IxvoTia.OfficeKit.GUIBase.BaseForms
{
    public partial class Wo5MasterDetailFiltered : Wo5MasterDetailWindow, IMementoOwner
    {
        /// <summary>
        /// Setzt die Eigenschaften einer Seite auf die gespeicherten Werte.
        /// </summary>
        /// <param name="PageToRestore">Die Seite, für die die gespeicherten Eigenschaften zurückgelesen werden sollen.</param>
        protected virtual void RestorePageSettings(KryptonPage PageToRestore)
        {
            // Filters and search bars are restored first; page parts are restored last, after
            // every data set key has been handled.
            PageMemento PageInfos = GetInfosFromPage(PageToRestore);
            // Without a memento nothing is restored, page parts included.
            if(PageInfos==null) return;
            foreach(KeyValuePair<string, Dictionary<string, FilteredTableOnPageMemento>> InfoForDataSet in PageInfos.TableInfos)
            {
                // GetDataSet returns null while the form is disposing; such keys are skipped, but
                // their page parts are still restored below.
                DataSet infoSet = GetDataSet(InfoForDataSet.Key);
                Dictionary<string, BindingSourceToDataGridMapping> BindingSource2DataGrid;
                DataSetKey2BindingSourceToDataGridMappings.TryGetValue(InfoForDataSet.Key, out BindingSource2DataGrid); 
                if(infoSet != null)
                {
                    Dictionary<string, FilteredTableOnPageMemento> InfosForTable = InfoForDataSet.Value;
                    // An empty table dictionary means no settings were ever stored for this data
                    // set, so every filtered table is reset to show all rows with an empty search.
                    if(InfosForTable.Count == 0)
                    {
                        // Keine gespeicherten Tabelleninfos => alles auf Standardwerte zurücksetzen
                        for(int i = 0; i < infoSet.Tables.Count; i++)
                        {
                            DataTable aTable = infoSet.Tables[i];
                            // The manager indexer yields info only for tables it manages; other
                            // tables are left alone.
                            FilteredDataSetManager.DataTableFilterInfo aTableFilterInfo = filteredDataSetManager[aTable];
                            if(aTableFilterInfo != null)
                            {
                                if(aTableFilterInfo.FilterService != null) aTableFilterInfo.FilterService.ApplyFilter("_ShowAll_");
                                ISearchFilter SearchControl = aTableFilterInfo.SearchBar;
                                if(SearchControl != null)
                                {
                                    // Value changes stay suspended while the text is set, and the
                                    // finally block resumes them even if the setter throws;
                                    // ShowSearchFilter is called only after resuming.
                                    SearchControl.SuspendValueChanges();
                                    try
                                    {
                                        SearchControl.SearchText = string.Empty;
                                    }
                                    finally
                                    {
                                        SearchControl.ResumeValueChanges();
                                    }
                                    SearchControl.ShowSearchFilter();
                                }
                            }
                        }
                        // Skips the saved-settings loop below for this data set.
                        continue;
                    }
                    // es gibt gespeicherte Tabelleninfos
                    for(int i = 0; i < infoSet.Tables.Count; i++)
                    {
                        DataTable aTable = infoSet.Tables[i];
                        FilteredDataSetManager.DataTableFilterInfo aTableFilterInfo = filteredDataSetManager[aTable];
                        // Tables with no saved entry keep their current filter and search, unlike
                        // the reset branch above.
                        if(aTableFilterInfo != null && InfosForTable.TryGetValue(aTable.TableName, out FilteredTableOnPageMemento TableInfo))
                        {
                            if(aTableFilterInfo.FilterService != null) aTableFilterInfo.FilterService.ApplyFilter(TableInfo.Filter);
                            ISearchFilter SearchControl = aTableFilterInfo.SearchBar;
                            if(SearchControl != null)
                            {
                                SearchControl.SuspendValueChanges();
                                try
                                {
                                    string SearchColumn = TableInfo.SearchColumn;
                                    // An empty saved column keeps the combobox's current column;
                                    // the column is set before the text so the text applies to the
                                    // restored column.
                                    if(!string.IsNullOrEmpty(SearchColumn)) SearchControl.ComboboxSearchColumn= SearchColumn;
                                    SearchControl.SearchText = TableInfo.SearchText;
                                }
                                finally
                                {
                                    SearchControl.ResumeValueChanges();
                                }
                                SearchControl.ShowSearchFilter();
                            }
                        }
                    }
                }
            }
            // Page parts are restored even when the table dictionaries are empty or the data sets
            // are null.
            RestorePageParts(PageToRestore, PageInfos);
        }
        /// <summary>
        /// Stellt die Konfiguration über GUITools.PropertyEditorForm dar.
        /// </summary>
        private void CmdPageConfig_Execute(object sender, EventArgs e)
        {
            // Configures the currently selected page; its memento is handed to the property
            // editor.
            KryptonPage Page = OkNavigatorContent.SelectedPage;
            PageMemento PageInfos = GetInfosFromPage(Page);
            using(PropertyEditorForm form = new PropertyEditorForm(PageInfos))
            {
                // Apply pushes the editor's current object onto the page while the dialog stays
                // open; a selected object that is not a PageMemento arrives as null.
                EventHandler ApplyChanges = (object s, EventArgs args) => {
                    RestorePageParts(Page, form.SelectedObject as PageMemento);
                };
                form.Text = $"Einstellungen für {Page.Name}";
                form.ApplyChanges += ApplyChanges;
                DialogResult Result = form.ShowDialog();
                // Cancel and Abort skip the final restore; any other result, for example OK,
                // reapplies PageInfos, the object given to the editor.
                if(Result != DialogResult.Cancel && Result != DialogResult.Abort) RestorePageParts(Page, PageInfos);
                // The handler is detached before the form is disposed at the end of the using
                // block.
                form.ApplyChanges -= ApplyChanges;
            }
        }
        /// <summary>
        /// Liest die Eigenschaften einer Seite aus und speichert sie.
        /// </summary>
        /// <param name="PageToStore">Die Seite, für die die Eigenschaften gespeichert werden sollen.</param>
        protected virtual void StorePageSettings(KryptonPage PageToStore)
        {
            // Mirrors RestorePageSettings: reads filter and search state from the controls into
            // the memento, then stores page parts.
            PageMemento PageInfos = GetInfosFromPage(PageToStore);
            if(PageInfos==null) return;
            foreach(KeyValuePair<string, Dictionary<string, FilteredTableOnPageMemento>> InfoForDataSet in PageInfos.TableInfos)
            {
                DataSet infoSet = GetDataSet(InfoForDataSet.Key);
                DataSetKey2BindingSourceToDataGridMappings.TryGetValue(InfoForDataSet.Key, out Dictionary<string, BindingSourceToDataGridMapping> BindingSource2DataGrid);
                var DataGridsForDataSet = BindingSource2DataGrid == null ? null : new List<BindingSourceToDataGridMapping>(BindingSource2DataGrid.Values);
                if(infoSet != null)
                {
                    for(int i = 0; i < infoSet.Tables.Count; i++)
                    {
                        DataTable aTable = infoSet.Tables[i];
                        FilteredDataSetManager.DataTableFilterInfo aTableFilterInfo = filteredDataSetManager[aTable];
                        if(aTableFilterInfo != null)
                        {
                            // Tables with no entry yet get a fresh memento; the assignment at the
                            // end of this block adds it.
                            if(!InfoForDataSet.Value.TryGetValue(aTable.TableName, out FilteredTableOnPageMemento TableInfo)) TableInfo=GetNewFilteredTableOnPageMemento() ;
                            // Only parts whose control exists are overwritten; the rest keep their
                            // earlier values.
                            if(aTableFilterInfo.FilterService != null) TableInfo.Filter=aTableFilterInfo.FilterService.SelectedFilter;
                            if(aTableFilterInfo.SearchBar != null)
                            {
                                TableInfo.SearchColumn = aTableFilterInfo.SearchBar.ComboboxSearchColumn;
                                TableInfo.SearchText = aTableFilterInfo.SearchBar.SearchText;
                            }
                            // Adds or replaces the entry. After the first store the dictionary is
                            // non-empty, so later restores take the saved-settings branch instead
                            // of the reset.
                            InfoForDataSet.Value[aTable.TableName] = TableInfo;
                        }
                    }
                }
            }
            StorePageParts(PageToStore, PageInfos);
        }
        private void RestorePageParts(KryptonPage PageToRestore, PageMemento PageInfos)
        {
            // Each type-keyed group of part states is handed to the typed overload, which an
            // override can extend to handle more types.
            foreach(KeyValuePair<Type, Dictionary<string, IMemento>> kvp in PageInfos.PagePartStates)
            {
                RestoreTypedPageParts(PageToRestore, kvp.Key, kvp.Value);
            }
        }
        private void StorePageParts(KryptonPage PageToStore, PageMemento PageInfos)
        {
            foreach(KeyValuePair<Type, Dictionary<string, IMemento>> kvp in PageInfos.PagePartStates)
            {
                StoreTypedPageParts(PageToStore, kvp.Key, kvp.Value);
            }
        }
        protected virtual bool RestoreTypedPageParts(KryptonPage PageToRestore, Type type, Dictionary<string, IMemento> dictionary)
        {
            // Only the Control group is handled here; returning false tells an override that the
            // type is still unhandled.
            if(type == typeof(Control))
            {
                // Keys are collected and removed after the loop because a Dictionary cannot be
                // changed while it is being enumerated.
                Stack<string> RemoveKeys = new Stack<string>();
                foreach(KeyValuePair<string, IMemento> kvp in dictionary)
                {
                    // Keys whose control is not found, or is not an IMementoOwner, are dropped
                    // from the memento so later stores and restores skip them.
                    if(!(GetControl(kvp.Key) is IMementoOwner ControlFromDictionary)) RemoveKeys.Push(kvp.Key);
                    else ControlFromDictionary.SetState(kvp.Value);
                }
                while(RemoveKeys.Count > 0) dictionary.Remove(RemoveKeys.Pop());
                return true;
            }
            return false;
        }
        protected virtual bool StoreTypedPageParts(object PageToRestore, Type type, Dictionary<string, IMemento> dictionary)
        {
            if(type == typeof(Control))
            {
                // The keys are copied first so values can be reassigned without enumerating the
                // dictionary being changed.
                Queue<string> TempKeys = new Queue<string>(dictionary.Keys);
                // Keys whose control is missing keep their previous state here; only the restore
                // path removes them.
                foreach(string Key in TempKeys) 
                    if(GetControl(Key) is IMementoOwner ControlFromDictionary) dictionary[Key] = ControlFromDictionary.GetState();
                return true;
            }
            return false;
        }
        protected virtual FilteredDataSetManager.FilterDisplayMode GetPageDisplayMode(string PageKey)
        {
            // By default every page gets a search bar, a filter service and tab filtering;
            // overrides can choose per page key.
            return FilteredDataSetManager.FilterDisplayMode.SearchBar | FilteredDataSetManager.FilterDisplayMode.FilterService | FilteredDataSetManager.FilterDisplayMode.TabFiltering;
        }
        /// <summary>
        /// Macht eine Seite sichtbar.
        /// </summary>
        /// <param name="PageToShow">Die Seite, die angezeigt werden soll.</param>
        protected virtual void ShowPage(KryptonPage PageToShow)
        {
            #region Maximale Anzeigegeschwindigkeit
            // Wait cursor, suspended layout and suspended grid painting hide the intermediate
            // states; each is undone in a finally block in reverse order.
            Cursor.Current = Cursors.WaitCursor;
            SuspendLayout();
            try
            {
                // Runs before StoreSelections and collects the target page's saved selections and
                // grids; grids without saved settings are deselected right away.
                List<GridSelectionRestoreInfos> GridsToPaint = GridSelectionRestore_SuspendPaint(PageToShow);
                try
                {
                    #endregion
                    // Saves the selections of the page being left before its filters change.
                    StoreSelections(ActualPage);
                    string PageToShowKey = PageToShow.Name;
                    // By default this stores the leaving page's filter and search state unless it
                    // is the page being shown.
                    CleanupPageContents_PostStoreSelections(ActualPage, PageToShow);
                    try
                    {
                        // Hides only the leaving page's controls that the new page does not need;
                        // with old controls A, B and new controls B, C only A is hidden.
                        SetPageControlStates(ActualPage, PageToShow, false);
                        // Refreshes stay suspended while the page is switched and its filters
                        // restored, so they do not refresh one by one; ResumeRefreshes(false)
                        // defers to the single Refresh in AdjustPageContents_PostShown.
                        filteredDataSetManager.SuspendRefreshes();
                        try
                        {
                            filteredDataSetManager.SetPage(PageToShowKey, GetPageDisplayMode(PageToShowKey));
                            RestorePageSettings(PageToShow);
                        }
                        finally
                        {
                            filteredDataSetManager.ResumeRefreshes(false);
                        }
                        // Shows and enables all of the new page's controls, including those shared
                        // with the old page.
                        SetPageControlStates(PageToShow, true);
                    }
                    finally
                    {
                        // Runs even if switching throws, so the data is refreshed and the
                        // selections collected above are applied.
                        AdjustPageContents_PostShown(PageToShow, GridsToPaint);
                    }
                    #region Maximale Anzeigegeschwindigkeit
                }
                finally
                {
                    // Painting resumes only after the selections are restored, so intermediate
                    // selections are never drawn.
                    GridSelectionRestore_ResumePaint(GridsToPaint);
                }
            }
            finally
            {
                ResumeLayout();
                Cursor.Current = Cursors.Default;
            }
            #endregion
        }
        protected void ShowRefreshPage(KryptonPage InitPage)
        {
            // Assigning a different page lets the navigator raise SelectedPageChanged, which
            // presumably shows that page.
            if(OkNavigatorContent.SelectedPage != InitPage)
            {
                OkNavigatorContent.SelectedPage = InitPage;
            }
            else // wird nicht von selbst gehandhabt.
            {
                // Assigning the already selected page raises no change event, so the handler is
                // called directly to redisplay the page.
                OkNavigatorContent_SelectedPageChanged(OkNavigatorContent, EventArgs.Empty);
            }
        }
        protected virtual void CleanupPageContents_PostStoreSelections(KryptonPage ActualPage, KryptonPage PageToShow)
        {
            // Compares the form's ActualPage field, not the parameter of the same name.
            if(this.ActualPage != PageToShow)
            {
                StorePageSettings(this.ActualPage);
            }
        }
        protected virtual void AdjustPageContents_PostShown(KryptonPage PageToShow, List<GridSelectionRestoreInfos> GridsToPaint)
        {
            // The refresh comes first so the grids hold the newly filtered rows before the saved
            // selections are applied to them.
            filteredDataSetManager.Refresh();
            RestoreSelections(GridsToPaint);
        }
        /// <summary>
        /// DataGrid restore
        /// </summary>
        private List<GridSelectionRestoreInfos> GridSelectionRestore_SuspendPaint(KryptonPage PageToShow)
        {
            // Returns null without a memento; ResumePaint and RestoreSelections both accept null.
            PageMemento PageInfos = GetInfosFromPage(PageToShow);
            if(PageInfos == null) return null;
            List<GridSelectionRestoreInfos> GridRestoreInfos = new List<GridSelectionRestoreInfos>();
            foreach(KeyValuePair<string, Dictionary<string, FilteredTableOnPageMemento>> kvp in PageInfos.TableInfos)
            {
                DataSet infoSet = GetDataSet(kvp.Key);
                DataSetKey2BindingSourceToDataGridMappings.TryGetValue(kvp.Key, out Dictionary<string, BindingSourceToDataGridMapping> BindingSource2DataGrid);
                List<BindingSourceToDataGridMapping> DataGridsForDataSet = BindingSource2DataGrid == null ? null : new List<BindingSourceToDataGridMapping>(BindingSource2DataGrid.Values);
                // When the data set is unavailable, its mapped grids are still suspended and
                // queued with no selection, so after showing they are deselected if they have a
                // DataSource.
                if(infoSet == null)
                {
                    foreach(BindingSourceToDataGridMapping grid in DataGridsForDataSet ?? Enumerable.Empty<BindingSourceToDataGridMapping>())
                    {
                        if(grid.Grid is OKGridBase)
                        { // SuspendPaint
                            ((OKGridBase)grid.Grid).SuspendPaint();
                            GridRestoreInfos.Add(new GridSelectionRestoreInfos(null, grid.Grid));
                        }
                    }
                    continue;
                }
                Dictionary<string, FilteredTableOnPageMemento> InfosForTable = kvp.Value;
                for(int i = 0; i < infoSet.Tables.Count; i++)
                {
                    DataTable aTable = infoSet.Tables[i];
                    FilteredDataSetManager.DataTableFilterInfo aTableFilterInfo = filteredDataSetManager[aTable];
                    if(aTableFilterInfo == null) continue;
                    if(InfosForTable.TryGetValue(aTable.TableName, out FilteredTableOnPageMemento TableInfo))
                    { // existente Spalteneinstellungen wurden gespeichert
                        if(BindingSource2DataGrid != null)
                        {
                            // The grid is found through the binding source the manager holds for
                            // this table.
                            DataGridView grid = BindingSourceToDataGridMapping.GetDataGridForBindingSource(DataGridsForDataSet, aTableFilterInfo.BindingSource);
                            if(grid is OKGridBase)
                            { // SuspendPaint
                                ((OKGridBase)grid).SuspendPaint();
                                // Grids that are not OKGridBase cannot suspend painting but are
                                // still queued so their saved selection gets restored.
                                GridRestoreInfos.Add(new GridSelectionRestoreInfos(TableInfo.GridSelection , grid));
                            }
                            else if(grid != null) GridRestoreInfos.Add(new GridSelectionRestoreInfos(TableInfo.GridSelection , grid));
                        }
                    }
                    else if(BindingSource2DataGrid != null)
                    { // keine Einstellung gespeichert => Selektion zurücksetzen
                        // With no saved entry, the grid is deselected now, and again after the
                        // refresh if it was queued; only OKGridBase grids are queued on this path.
                        DataGridView grid = BindingSourceToDataGridMapping.GetDataGridForBindingSource(DataGridsForDataSet, aTableFilterInfo.BindingSource);
                        if(grid is OKGridBase)
                        { // SuspendPaint
                            ((OKGridBase)grid).SuspendPaint();
                            GridRestoreInfos.Add(new GridSelectionRestoreInfos(null , grid));
                        }
                        if(grid != null) GridSelectionSettings.DeselectAllExceptStandardCurrentRow(grid);
                    }
                }
            }
            return GridRestoreInfos;
        }
        private void GridSelectionRestore_ResumePaint(List<GridSelectionRestoreInfos> Infos)
        {
            if(Infos == null) return;
            foreach(GridSelectionRestoreInfos item in Infos)
            { //Resume Paint
                // ResumePaint(false) is called only for OKGridBase grids, the only ones that were
                // suspended.
                if(item.Grid is OKGridBase) ((OKGridBase)item.Grid).ResumePaint(false);
            }
        }


        /// <summary>
        /// DataGrid speichern
        /// </summary>
        private void StoreSelections(KryptonPage PageToStore)
        {
            // Nothing is stored while IsFininshingInit is set.
            if(IsFininshingInit) return;
            PageMemento PageInfos = GetInfosFromPage(PageToStore);
            if(PageInfos==null) return;
            foreach(KeyValuePair<string, Dictionary<string, FilteredTableOnPageMemento>> InfoForDataSet in PageInfos.TableInfos)
            {
                DataSet infoSet = GetDataSet(InfoForDataSet.Key);
                DataSetKey2BindingSourceToDataGridMappings.TryGetValue(InfoForDataSet.Key, out Dictionary<string, BindingSourceToDataGridMapping> BindingSource2DataGrid);
                List<BindingSourceToDataGridMapping> DataGridsForDataSet = BindingSource2DataGrid == null ? null : new List<BindingSourceToDataGridMapping>(BindingSource2DataGrid.Values);
                if(infoSet != null)
                {
                    for(int i = 0; i < infoSet.Tables.Count; i++)
                    {
                        DataTable aTable = infoSet.Tables[i];
                        FilteredDataSetManager.DataTableFilterInfo aTableFilterInfo = filteredDataSetManager[aTable];
                        if(aTableFilterInfo != null)
                        {
                            // Tables without an entry get a fresh memento so their selection can
                            // be kept.
                            if(!InfoForDataSet.Value.TryGetValue(aTable.TableName, out FilteredTableOnPageMemento TableInfo)) TableInfo=GetNewFilteredTableOnPageMemento() ;
                            if(BindingSource2DataGrid != null)
                            {
                                DataGridView grid = BindingSourceToDataGridMapping.GetDataGridForBindingSource(DataGridsForDataSet, aTableFilterInfo.BindingSource);
                                if(grid != null)
                                {
                                    // Takes a new snapshot of the grid's selection against its
                                    // table; a table with no grid keeps its earlier snapshot.
                                    TableInfo.GridSelection = GridSelectionSettings.CreateInstance(grid, aTable);
                                }
                            }
                            // Writes the entry back so newly created mementos are added to the
                            // page's dictionary.
                            InfoForDataSet.Value[aTable.TableName] = TableInfo;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// DataGrid restore
        /// </summary>
        private void RestoreSelections(KryptonPage PageToRestore)
        {
            // Applies stored selections straight from the page memento; data sets with an empty
            // table dictionary are skipped, so their grids keep their current selection.
            PageMemento PageInfos = GetInfosFromPage(PageToRestore);
            if(PageInfos == null) return;
            foreach(KeyValuePair<string, Dictionary<string, FilteredTableOnPageMemento>> kvp in PageInfos.TableInfos)
            {
                DataSet infoSet = GetDataSet(kvp.Key);
                DataSetKey2BindingSourceToDataGridMappings.TryGetValue(kvp.Key, out Dictionary<string, BindingSourceToDataGridMapping> BindingSource2DataGrid);
                List<BindingSourceToDataGridMapping> DataGridsForDataSet = BindingSource2DataGrid == null ? null : new List<BindingSourceToDataGridMapping>(BindingSource2DataGrid.Values);
                if(infoSet == null) continue;
                Dictionary<string, FilteredTableOnPageMemento> InfosForTable = kvp.Value;
                if(InfosForTable.Count == 0)
                {
                    continue;
                }
                for(int i = 0; i < infoSet.Tables.Count; i++)
                {
                    DataTable aTable = infoSet.Tables[i];
                    FilteredDataSetManager.DataTableFilterInfo aTableFilterInfo = filteredDataSetManager[aTable];
                    if(aTableFilterInfo == null) continue;
                    if(InfosForTable.TryGetValue(aTable.TableName, out FilteredTableOnPageMemento TableInfo))
                    {
                        if(BindingSource2DataGrid != null)
                        {
                            DataGridView grid = BindingSourceToDataGridMapping.GetDataGridForBindingSource(DataGridsForDataSet, aTableFilterInfo.BindingSource);
                            if(grid != null)
                            {
                                if(TableInfo.GridSelection != null) TableInfo.GridSelection.Restore(grid);
                            }
                        }
                    }
                    else
                    {
                        // Tables with no saved entry lose all selection except the standard
                        // current row.
                        DataGridView grid = BindingSourceToDataGridMapping.GetDataGridForBindingSource(DataGridsForDataSet, aTableFilterInfo.BindingSource);
                        if(grid != null)
                            GridSelectionSettings.DeselectAllExceptStandardCurrentRow(grid);
                    }
                }
            }
        }
        private void RestoreSelections(List<GridSelectionRestoreInfos> GridRestoreInfos)
        {
            if (GridRestoreInfos == null) return;
            foreach (GridSelectionRestoreInfos item in GridRestoreInfos)
            {
                // Grids without a DataSource are skipped, for example grids whose data set was
                // unavailable.
                if (item.Grid.DataSource!=null)
                {
                    // A null selection marks a grid with no saved settings, which is reset
                    // instead.
                    if (item.Selection != null) item.Selection.Restore(item.Grid);
                    else GridSelectionSettings.DeselectAllExceptStandardCurrentRow(item.Grid);
                    FilteredDataSetManager.DataTableFilterInfo TableInfo = filteredDataSetManager[item.Grid];
                    // After the grid is rebound, the search bar takes its display names from the
                    // grid's current columns.
                    if(TableInfo != null && TableInfo.SearchBar != null) TableInfo.SearchBar.SetActualDisplayNames(item.Grid.Columns);
                }
            }
        }
        private bool SetPageControlStates(KryptonPage Page, bool State)
        {
            // Returns false when the page is null or has no control list in PageToControls.
            if(Page != null && PageToControls.TryGetValue(Page.Name, out IComponent[] ReqControls) && ReqControls!=null)
            {
                foreach(IComponent RequireControl in ReqControls) SetControlState(RequireControl, State);
                return true;
            }
            return false;
        }
        private bool SetPageControlStates(KryptonPage Page, KryptonPage nextPage, bool State)
        {
            if(Page != null && PageToControls.TryGetValue(Page.Name, out IComponent[] ReqControls) && ReqControls != null)
            {
                if(nextPage != null && PageToControls.TryGetValue(nextPage.Name, out IComponent[] NextReqControls) && NextReqControls != null)
                {
                    // Controls that the next page also needs are left untouched, so they do not
                    // flicker when hidden and shown again.
                    List<IComponent> NextRequiredControls = new List<IComponent>(NextReqControls);
                    foreach (IComponent RequireControl in ReqControls)
                    {
                        if (!NextRequiredControls.Contains(RequireControl))
                        {
                            SetControlState(RequireControl, State);
                        }
                    }
                    return true;
                }
                else
                {
                    // Every entry on this path is switched; like the other path it accepts
                    // any IComponent.
                    foreach (IComponent RequireControl in ReqControls)
                    {
                        SetControlState(RequireControl, State);
                    }
                    return true;
                }
            }
            return false;
        }
        private void SetControlState(IComponent PageControl, bool active)
        {
            // Activating enables and shows; deactivating only hides and leaves Enabled as it was.
            if (PageControl is KryptonPage)
            {
                KryptonPage ChildPage = (KryptonPage)PageControl;
                if (active) ChildPage.Enabled = true;
                ChildPage.Visible = active;
            }
            else if(PageControl is Control)
            {
                Control Control = (Control)PageControl;
                if (active) Control.Enabled = true;
                Control.Visible = active;
            }
            else
            {
                // Other components are switched through TypeDescriptor by their Enabled and
                // Visible properties; a missing property is ignored.
                PropertyDescriptorCollection Props = TypeDescriptor.GetProperties(PageControl);
                PropertyDescriptor Prop;
                if (active && (Prop = Props["Enabled"]) != null) Prop.SetValue(PageControl, true);
                if ((Prop = Props["Visible"]) != null) Prop.SetValue(PageControl, active);
            }
        }

        protected virtual DataSet GetDataSet(string DataSetKey)
        {
            // Returns null while the form is disposing or disposed; every caller in this class
            // skips a null data set.
            if(Disposing || IsDisposed) return null;
            return filteredDataSetManager.GetDataSet(DataSetKey);
        }
        protected virtual DataSet GetDataSetOnDemand(string DataSetKey)
        {
            // Passes no callback to run before the first access.
            return filteredDataSetManager.GetDataSetOnDemand(DataSetKey, null);
        }
        protected virtual DataSet GetDataSetOnDemand(string DataSetKey, ThreadStart BeforeFirstAccessCallback)
        {
            return filteredDataSetManager.GetDataSetOnDemand(DataSetKey, BeforeFirstAccessCallback);
        }

        protected override void OnSaveOnExit(FormClosingEventArgs e)
        {
            // The refresh type is None while the base save and the data set updates run, and the
            // finally block below restores the original value.
            RefreshType OriginalRefreshType = ActualRefreshType;
            ActualRefreshType = RefreshType.None;
            base.OnSaveOnExit(e);
            try
            {
                // SaveAllDataSets only ever returns true, so failures reach this code as
                // exceptions.
                e.Cancel = !SaveAllDataSets();
            }
            catch(Exception ex)
            {
                // Yes closes without saving (Cancel false); No keeps the form open.
                e.Cancel = (DialogResult.No == MessageBox.Show($"Fehler beim Speichern der Daten:{Environment.NewLine}" +
                                                               $"{ex.Message}{Environment.NewLine}" +
                                                               $"Wollen Sie den Vorgang beenden ohne die Daten zu speichern?" , "Datenspeicherung beim Schließen"
                                                             , MessageBoxButtons.YesNo, MessageBoxIcon.Error));
            }
            finally
            {
                ActualRefreshType = OriginalRefreshType;
            }
            if(e.Cancel == false)
            {
                // Each save step has its own try block, so a failure in the manager's save does
                // not stop the form's state from being serialized.
                using(ConfigAccessSession MementoAccessSession = new ConfigAccessSession())
                {
                    try
                    {
                        // The manager receives the closing arguments and can set Cancel, which is
                        // checked again before the helpers are disposed.
                        filteredDataSetManager.SaveOnExit(this, e);
                    }
                    catch { }
                    try
                    {
                        SerializeStateOnExit(SettingsConfigPath, ResetConfigToDefault);
                    }
                    catch { }
                }
                if(e.Cancel == false)
                {
                    DisposeLoaderHelperRefreshServices();
                }
            }
        }
        /// <summary>
        /// Disposes every loader helper, then empties the dictionary, so the helpers are not used
        /// after the form closes.
        /// </summary>
        protected void DisposeLoaderHelperRefreshServices()
        {
            // Senden der Abmeldemitteilungen an die Server der BLs
            foreach(KeyValuePair<string, object> kvp in DataSetKey2LoaderHelpers)
            {
                // Refresh services are checked first; a RemotingException on Dispose is traced,
                // not rethrown, and continue keeps the service from being disposed a second time
                // below.
                if(kvp.Value is IRefreshService)
                {
                    try
                    {
                        ((IRefreshService)kvp.Value).Dispose();
                    }
                    catch(System.Runtime.Remoting.RemotingException)
                    {
                        if(Loader.PublicTrace.TraceError) Trace.WriteLine(
                            $"RefreshService von DataSet {kvp.Key} wurde getrennt! Zeitüberschreitung?");
                    }
                    continue;
                }
                if(kvp.Value is IDisposable)
                {
                    ((IDisposable)kvp.Value).Dispose();
                    continue;
                }
            }
            // Helpers that are not disposable are dropped from the dictionary without any call.
            DataSetKey2LoaderHelpers.Clear();
        }

        protected bool SaveAllDataSets()
        {
            // Before initialization has finished there is nothing to save, so this counts as
            // success.
            if(!InitFinished) return true;
            List<Exception> ex = new List<Exception>();
            // Every data set key is tried; a failure is recorded and the loop goes on with the
            // next key.
            foreach (string DataSetKey in DataSetKey2BindingSourceToDataGridMappings.Keys)
            {
                try
                {
                    // A false result is turned into an exception so it is collected like any other
                    // failure.
                    if(!UpdateDataSet(DataSetKey))
                    {
                        throw new DataSetUpdateFailedException(
                                          string.Format("Update für DataSet {1} fehlgeschlagen!", Environment.NewLine, DataSetKey));
                    }
                }
                catch(DataSetUpdateFailedException exWrapper)
                {
                    // Its Context is empty because its message already names the data set.
                    exWrapper.Data.Add("Context",string.Empty);
                    exWrapper.Data.Add("DataSetKey",DataSetKey);
                    ex.Add(exWrapper);
                }
                catch(TargetInvocationException ex1)
                {
                    // Exceptions from a reflective call are unwrapped so the message shows the
                    // real cause.
                    Exception innerEx = ex1;
                    if(ex1.InnerException != null) innerEx = ex1.InnerException;
                    innerEx.Data.Add("Context",$"Update für DataSet {DataSetKey}{Environment.NewLine}:");
                    innerEx.Data.Add("DataSetKey",DataSetKey);
                    ex.Add(innerEx);
                }
                catch(Exception ex1)
                {
                    ex1.Data.Add("Context", $"Update für DataSet {DataSetKey}{Environment.NewLine}:");
                    ex1.Data.Add("DataSetKey", DataSetKey);
                    ex.Add(ex1);
                }
            }
            if(ex.Count > 0)
            {
                StringBuilder ErrorMessage = new StringBuilder();
                // With two failures the text starts "2 Fehler bei DataSetUpdate:" and numbers the
                // entries (0) and (1).
                ErrorMessage.AppendFormat("{1} Fehler bei DataSetUpdate:{0}{0}", Environment.NewLine, ex.Count);
                for(int i = 0; i < ex.Count; i++)
                {
                    Exception exInner = ex[i];
                    ErrorMessage.AppendFormat("({1}) {2}{3}{0}", Environment.NewLine, i
                                                               , exInner.Data["Context"]
                                                               , exInner.Message);
                }
                // All collected exceptions are thrown together; OnSaveOnExit catches this and asks
                // whether to close anyway.
                throw new ExceptionsException(ErrorMessage.ToString(), ex.ToArray());
            }
            return true;
        }
    }
}
