using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using IxvoTia.OfficeKit.Plugin.HandlingInterfaces;
using IxvoTia.OfficeKit.Plugin.PluginInterfaces;

namespace IxvoTia.Wo5.GUITools.ArtikelGridHelpers
{
    /// <summary>
    /// Row handling of the article grid helper: the row a found article goes into, the rows of an
    /// article set, the defaults of new rows, deleting rows, and connecting the searches after
    /// initialisation.
    /// </summary>
    public partial class ArtikelGridHelper
    {
        /// <summary>
        /// After the designer set the helper up: the column searches work on the article grid (their
        /// triggers connected to it), and the plugin owned search definitions belong to the owning plugin.
        /// </summary>
        private void ExtraInit()
        {
            if (DGVArtikel != null)
            {
                foreach (OKDataBaseSearch.SearchTrigger_DGVColumn trigger in new OKDataBaseSearch.SearchTrigger_DGVColumn[] {
                    searchTrigger_ArtikelNummer, searchTrigger_ArtikelBezeichnung, searchTrigger_ArtikelPreis,
                    searchTrigger_ArtikelPreisNetto, searchTrigger_ArtikelPreisBrutto, searchTrigger_EinheitLookup, searchTrigger_MWStLookup })
                {
                    if (trigger != null && trigger.ColumnOwner == null)
                        trigger.ColumnOwner = DGVArtikel;
                }
                // the searches belong to the window and connect their triggers to the grid they now have
                foreach (OKDataBaseSearch search in new OKDataBaseSearch[] { DataBaseSearchArtikel, DataBaseSearch_ArtikelPreis, Lookup_MWSt, Lokup_Einheit })
                {
                    if (search == null)
                        continue;
                    if (search.Owner == null)
                        search.Owner = Owner;
                    search.EndInit();
                }
            }

            IProvidePluginInitInfoDelegate initInfo = Owner as IProvidePluginInitInfoDelegate;
            foreach (OKSearchDataSetDefinition_PluginOwned definition in new OKSearchDataSetDefinition_PluginOwned[] {
                SearchDataSetDefinitionArtikelFull, SearchDataSetDefinitionArtikelPreisFull, SearchDataSetDefinition_ArtikelCombiFast,
                SearchDataSetDefinition_ArtikelFast, SearchDataSetDefinition_ArtikelFastDrop })
            {
                if (definition == null)
                    continue;
                if (definition.Owner == null && Owner is IPlugin)
                    definition.Owner = (IPlugin)Owner;
                if (definition.GetInitInfo == null && initInfo != null)
                    definition.GetInitInfo = initInfo.GetDelegate();
            }
        }

        /// <summary>
        /// The row a single found article is written to: the current data row, or a new row when
        /// the search started from the grid's new row or no data row is current.
        /// </summary>
        private DataRow GetArtikelTargetRow(OKDataBaseSearch.SearchTrigger Trigger)
        {
            OKBindingSource source = DGVArtikel.DataSource;
            int rowIndex = ((DataGridView)DGVArtikel).CurrentCellAddress.Y;
            OKDataBaseSearch.SearchTrigger_DGVColumn columnTrigger = Trigger as OKDataBaseSearch.SearchTrigger_DGVColumn;
            bool fromNewRow = columnTrigger != null && columnTrigger.DGV_LeavingCellInNewRow;

            if (!fromNewRow && rowIndex >= 0 && rowIndex < source.Count)
            {
                DataRow current = DataTableInBindingSourceTools.GetDataRow(source, rowIndex);
                if (current != null && current.RowState != DataRowState.Deleted)
                    return current;
            }

            // AddNew copies the defaults into the row (BS_AddingNew).
            DataRowView added = (DataRowView)source.AddNew();
            source.EndEdit();
            return added.Row;
        }

        /// <summary>
        /// New, not yet added rows for the components of an article set, each filled from its
        /// set detail row with the given price group.
        /// </summary>
        private DataRow[] DGVArtikel_CreateDetailGroup(DataRow[] Group, int Preisgruppe, bool Netto)
        {
            List<DataRow> rows = new List<DataRow>(Group.Length);
            foreach (DataRow detail in Group)
            {
                if (detail.RowState == DataRowState.Deleted || detail.RowState == DataRowState.Detached)
                    continue;
                DataRow row = DataTableInBindingSourceTools.CreateNewShownDataRow(DGVArtikel.DataSource);
                DGVArtikel_CopyDefaults(row);
                DGVArtikel_CopySimpleArtikel(row, detail, Preisgruppe);
                rows.Add(row);
            }
            return rows.ToArray();
        }

        /// <summary>
        /// Copies the values of the default row (DGVArtikel_DefaultRows) into a new row; keys,
        /// computed and read-only columns keep their own values.
        /// </summary>
        private void DGVArtikel_CopyDefaults(DataRow Row)
        {
            DataRow[] defaults = DGVArtikel_DefaultRows;
            if (defaults == null || defaults.Length == 0 || defaults[0] == null)
                return;
            DataRow source = defaults[0];
            DataColumn[] key = Row.Table.PrimaryKey;
            foreach (DataColumn column in Row.Table.Columns)
            {
                if (column.ReadOnly || column.AutoIncrement || column.Expression.Length > 0 || Array.IndexOf(key, column) >= 0)
                    continue;
                if (!source.Table.Columns.Contains(column.ColumnName))
                    continue;
                object value = source[column.ColumnName];
                if (value != DBNull.Value)
                    Row[column] = value;
            }
        }

        /// <summary>
        /// Deletes the selected article rows (or the current one) from the data.
        /// </summary>
        private void DGVArtikel_CellDeleteKeyExecuted(object sender, EventArgs e)
        {
            DataGridView grid = DGVArtikel;
            if (grid == null || grid.ReadOnly || !grid.AllowUserToDeleteRows)
                return;
            OKBindingSource source = DGVArtikel.DataSource;
            List<DataRow> toDelete = new List<DataRow>();
            if (grid.SelectedRows.Count > 0)
            {
                foreach (DataGridViewRow selected in grid.SelectedRows)
                {
                    if (!selected.IsNewRow)
                        toDelete.Add(DataTableInBindingSourceTools.GetDataRow(source, selected.Index));
                }
            }
            else if (grid.CurrentRow != null && !grid.CurrentRow.IsNewRow)
            {
                toDelete.Add(DataTableInBindingSourceTools.GetDataRow(source, grid.CurrentRow.Index));
            }
            bool changed = false;
            foreach (DataRow row in toDelete)
            {
                if (row != null && row.RowState != DataRowState.Deleted && row.RowState != DataRowState.Detached)
                {
                    row.Delete();
                    changed = true;
                }
            }
            if (changed)
                SetDirty();
        }
    }
}
