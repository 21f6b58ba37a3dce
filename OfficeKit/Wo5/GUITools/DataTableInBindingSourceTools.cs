/*
 * Helpers that walk a BindingSource chain down to the DataView and DataTable it finally shows, and
 * collect every filter string found on the way. AddingNewHandler and CreateNewShownDataRow pass
 * those filters to ApplyFiltersToRow, which presets column values on a new row so that it passes
 * the same filters and stays visible. The row lookup helpers find the index of a DataRow or key in
 * a BindingSource in one of three ways: by primary key, by the DataView sort, or by a linear scan.
 * CurrentRowSelector uses the key lookup to move an OKGrid's current cell.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Data;
using IxvoTia.OfficeKit.DataBase.DataTableTyping;
using IxvoTia.OfficeKit.Plugin;
using IxvoTia.OfficeKit.Shared;
using System.Text.RegularExpressions;
using System.ComponentModel;

namespace IxvoTia.Wo5.GUITools
{
    /// <summary>
    /// All members are static; the ones whose first parameter is "this BindingSource" or "this
    /// OKGrid" are extension methods.
    /// </summary>
    public static class DataTableInBindingSourceTools
    {
        /// <summary>
        /// Contructs a new DataRow attached to the DataTable which is attached to the BindingSource <paramref name="sender"/>.
        /// The new DataRow will be seen if a new equal Filtered DataView will be created.
        /// It will not be anonymous.
        /// </summary>
        /// <param name="sender">The BindingSource</param>
        /// <param name="e"></param>
        public static void AddingNewHandler(object sender, AddingNewEventArgs e)
        {
            //must be a new Event Handler!
            DataRowView drv = e.NewObject as DataRowView;
            DataRow dataRow = null;

            // The cast throws InvalidCastException when the handler is attached to anything other
            // than a BindingSource.
            BindingSource bindingSource = (BindingSource)sender;

            DataView dataView = GetAttachedDataView(bindingSource); 
            // When the chain ends in no DataView, e.NewObject keeps whatever the caller put there.
            if (dataView == null) return;

            // The DataView's own AddNew is tried first, and its row view becomes the new object.
            e.NewObject = drv = dataView.AddNew();
            if (drv == null)
            {
                // Fallback when AddNew yields null: a new row is built with the filter values
                // already applied.
                dataRow = CreateNewShownDataRow(bindingSource);

                int index = GetRowsIndexInBindingSource(bindingSource, dataRow);
                // A row that cannot be located in the binding source is handed back as the bare
                // DataRow rather than as a row view.
                if (index < 0)
                {
                    e.NewObject = dataRow;
                    return;
                }
                else e.NewObject = bindingSource[index];
            }
            else
            {
                dataRow = drv.Row;
                // In the AddNew path the filter values are written onto the new row, so a view
                // with the same filters will show it.
                ApplyFiltersToRow(dataRow, GetFilters(bindingSource));
            }
        }

        /// <summary>
        /// Gets the filters collected by the same chain walk as GetAttachedDataView; the result is
        /// null when that walk reaches no DataView.
        /// </summary>
        private static string[] GetFilters(BindingSource BS)
        {
            string[] filters;
            GetAttachedDataTable(BS, out filters);
            return filters;
        }

        /// <summary>
        /// Shared parser; the code reads the groups Field, Index and Bool from each match.
        /// </summary>
        private readonly static Regex FilterParser = new IxvoTia.RegularExpression.FilterParser_BindingSource();
        /// <summary>
        /// Scans each filter match by match, and writes the parsed value of every matched int or
        /// bool column into dataRow. The dictionary remembers each written value, so a later match
        /// on the same column must agree with it.
        /// </summary>
        public static void ApplyFiltersToRow(DataRow dataRow, string[] Filters)
        {
            Dictionary<DataColumn, object> dict = new Dictionary<DataColumn, object>();
            foreach (string filter in Filters)
            {
                // Null or empty entries, such as unset filters, are skipped.
                if (string.IsNullOrEmpty(filter)) continue;
                Match m = FilterParser.Match(filter, 0);

                while (m.Success)
                {
                    DataColumn column = dataRow.Table.Columns[m.Groups["Field"].Captures[0].Value];
                    object value = null;
                    // Only int and bool columns get a value; for any other type value stays null
                    // and the column is neither written nor recorded.
                    if (column.DataType == typeof(int))
                        value = int.Parse(m.Groups["Index"].Captures[0].Value);
                    else if (column.DataType == typeof(bool))
                        value = bool.Parse(m.Groups["Bool"].Captures[0].Value);

                    object existing_value;
                    // Example: two matches on the same int column giving 2 and 3 throw, while the
                    // same value seen twice passes without a second write.
                    if (dict.TryGetValue(column, out existing_value))
                    {
                        if (!object.Equals(existing_value, value))
                            throw new Exception("DataView und BindingSource verwenden sich widersprechende Filter!");
                    }
                    else if (value != null)
                    {
                        dataRow[column] = value;
                        dict.Add(column, value);
                    }
                    // The next search starts right after the current match, so each part of the
                    // filter is read once.
                    m = FilterParser.Match(filter, m.Index + m.Length);
                }
            }
        }

        /// <summary>
        /// True only for a non-null source with at least one item.
        /// </summary>
        public static bool DataAvailable(this BindingSource bs)
        {
            return (!(bs == null) && bs.Count > 0);
        }

        public static DataRowView GetDataRowView(this BindingSource bindingSource, int Index)
        {
            // An index out of range returns null instead of throwing, as does an item that isn't a
            // DataRowView.
            if (Index < 0) return null;
            if (Index >= bindingSource.Count) return null;

            return bindingSource[Index] as DataRowView;
        }
        public static DataRow GetDataRow(this BindingSource bindingSource, int Index)
        {
            if (Index < 0) return null;
            if (Index >= bindingSource.Count) return null;

            DataRowView item = bindingSource[Index] as DataRowView;
            if (item == null)
                return null;
            return item.Row;
        }

        /// <summary>
        /// Returns the int held in the first child column of the current row, for the first parent
        /// relation whose parent table's Namespace equals the full name of TableType. Returns -1
        /// when there is no source, no table, no such relation, no current item, or when that value
        /// is DBNull.
        /// </summary>
        public static int GetGenericTyp_FixedChoiceID<TableType>(this OKGrid DGV) where TableType : AnyTable, new()
        {
            BindingSource bindingSource = DGV.DataSource;
            if (bindingSource == null) return -1;

            DataTable table = DataTableInBindingSourceTools.GetAttachedDataTable(bindingSource);
            if (table == null) return -1;

            foreach (DataRelation rel in table.ParentRelations)
                if (rel.ParentTable.Namespace == typeof(TableType).FullName)
                {
                    if (bindingSource.Current == null) return -1;
                    // Assumes the current item is a DataRowView; any other item type makes this
                    // cast throw.
                    DataRow currentRow = ((DataRowView)bindingSource.Current).Row;
                    if (currentRow.IsNull(rel.ChildColumns[0])) return -1;
                    return (int)currentRow[rel.ChildColumns[0]];
                }

            return -1;
        }

        /// <summary>
        /// Finds the index of the DataRow/RowView in the BindingSource.
        /// </summary>
        /// <param name="bindingSource">The BindingSource</param>
        /// <param name="dataRow">The DataRow</param>
        /// <returns>Index of row or -1 if not found.</returns>
        public static int GetRowsIndexInBindingSource(this BindingSource bindingSource, DataRow dataRow)
        {
            // With key columns, only the first key column is searched, so with a composite key the
            // first row sharing that value is returned. BindingSource.Find gives -1 when nothing
            // matches.
            DataColumn[] pks = DbManager.EnsurePrimaryKey(dataRow.Table);
            if (pks != null && pks.Length > 0)
            {
                DataColumn pkCol = pks[0];
                object pkValue = dataRow[pkCol];
                return bindingSource.Find(pkCol.ColumnName, pkValue);
            }
            else
            {
                // Without a key, a sorted DataView is searched with the row's values for each sort
                // column. Example: Sort "Name ASC, Nr DESC" is split and trimmed into the column
                // names Name and Nr, whose values are taken from dataRow. DataView.Find returns -1
                // when nothing matches.
                if (bindingSource.List is DataView)
                {
                    DataView dv = (DataView)bindingSource.List;
                    if (!string.IsNullOrEmpty(dv.Sort))
                    {
                        string[] sorts = dv.Sort.Split(new char[] { ',' });
                        object[] sortValues = new object[sorts.Length];

                        for (int i = 0; i < sorts.Length; i++)
                        {
                            string[] split = sorts[i].Trim().Split(new char[] { ' ' });
                            string colName = split[0];
                            DataColumn column = dataRow.Table.Columns[colName];
                            sortValues[i] = dataRow[column];
                        }
                        return dv.Find(sortValues);
                    }
                }
                //Can not find a Primary Key in the table thus the only way is to iterate and find it:
                for (int i = 0; i < bindingSource.Count; i++)
                {
                    DataRowView row = (DataRowView)bindingSource[i];
                    if (row.Row == dataRow) return i;
                }
                return -1;
            }
        }

        /// <summary>
        /// Gets the Attached <see cref="System.Data.DataTable"/> of the <paramref name="bindingSource"/>.
        /// </summary>
        /// <param name="bindingSource">The <see cref="System.Windows.Forms.BindingSource"/></param>
        /// <returns></returns>
        public static DataTable GetAttachedDataTable(BindingSource bindingSource, out string[] Filters)
        {
            // Returns the table together with the collected filters; both come back null when the
            // chain has no DataView.
            DataView dv = GetAttachedDataView(bindingSource, out Filters);
            if (dv != null) return dv.Table;
            return null;
        }
        /// <summary>
        /// First tries the direct chain. If that fails and DataSource is another BindingSource, the
        /// table behind that source is resolved, and DataMember is looked up as a relation name in
        /// its DataSet. The other end of that relation is returned.
        /// </summary>
        public static DataTable GetAttachedDataTable(this BindingSource bindingSource)
        {
            //Wenn das BS direkt auf ein DataTable zugreift:
            string[] dummy;
            DataTable table = GetAttachedDataTable(bindingSource, out dummy);
            if (table != null) return table;

            //Wenn das BS auf ein anderes BS zugreift:
            for (BindingSource subBS = bindingSource.DataSource as BindingSource; subBS != null; subBS = null)
            {
                table = GetAttachedDataTable(subBS);

                // Requires the resolved table to belong to a DataSet, since Relations is read from
                // it.
                if (table != null && table.DataSet.Relations.Contains(bindingSource.DataMember))
                {
                    DataRelation rel = table.DataSet.Relations[bindingSource.DataMember];
                    // Example: a parent source on an Orders table and DataMember "Orders_Items"
                    // return the relation's child table, because Orders is its parent.
                    if (ReferenceEquals(rel.ChildTable, table))
                        return rel.ParentTable;
                    else return rel.ChildTable;
                }
            }
            return null;
        }


        public static DataView GetAttachedDataView(this BindingSource bindingSource)
        {
            string[] dummy;
            return GetAttachedDataView(bindingSource, out dummy);
        }

        /// <summary>
        /// Follows List, not DataSource, for as long as it is another BindingSource, and adds each
        /// non-empty Filter from the outermost source inward. The DataView's RowFilter is added
        /// last. Example: outer Filter "A=1", inner Filter empty, RowFilter "B=2" gives
        /// {"A=1","B=2"}.
        /// </summary>
        public static DataView GetAttachedDataView(BindingSource bindingSource, out string[] Filters)
        {
            List<string> filters = new List<string>();
            if (!string.IsNullOrEmpty(bindingSource.Filter)) filters.Add(bindingSource.Filter);

            object list = bindingSource.List;
            DataView dataView = list as DataView;
            // The parameter is reused as the cursor of the walk.
            bindingSource = list as BindingSource;

            while (bindingSource != null)
            {
                if (!string.IsNullOrEmpty(bindingSource.Filter)) filters.Add(bindingSource.Filter);
                list = bindingSource.List;
                dataView = list as DataView;
                bindingSource = list as BindingSource;
            }

            if (dataView != null)
            {
                if (!string.IsNullOrEmpty(dataView.RowFilter)) filters.Add(dataView.RowFilter);
                Filters = filters.ToArray();

                return dataView;
            }

            // Filters is null here, not an empty array, so callers that loop over it need a
            // DataView to have been found.
            Filters = null;
            return null;
        }

        /// <summary>
        /// Requires the source's own List to be a DataView. The row comes from NewRow and is not
        /// added to table.Rows here, so it stays detached.
        /// </summary>
        public static DataRow CreateNewShownDataRow(this BindingSource bindingSource)
        {
            DataView dv = bindingSource.List as DataView;
            if (dv == null) return null;

            string[] filters;
            DataTable table = GetAttachedDataTable(bindingSource, out filters);
            if (table == null) return null;

            DataRow dataRow = table.NewRow();
            ApplyFiltersToRow(dataRow, filters);

            return dataRow;
        }

        /// <summary>
        /// Ties a grid to a key column name, finds rows by key and moves the grid's current cell to
        /// them.
        /// </summary>
        public sealed class CurrentRowSelector
        {
            private string PrimaryKeyColumnName;
            private OKGrid DGV;

            public CurrentRowSelector(OKGrid DGV, string PrimaryKeyColumnName)
            {
                this.DGV = DGV;
                this.PrimaryKeyColumnName = PrimaryKeyColumnName;
            }

            /// <summary>
            /// Sets the DGV.CurrentCell of the DGV to the row which the key <paramref name="PrimaryKey"/> belongs to.
            /// </summary>
            /// <param name="PrimaryKey"></param>
            public bool SelectCurrentRowByKey(object PrimaryKey)
            {
                int rowIndex;
                // Selection is tried only when the key was found, because && stops at the first
                // false.
                return (TryGetDGVRowIndexByKey(PrimaryKey, out rowIndex) && SelectCurrentRowByDGVIndex(rowIndex));
            }

            /// <summary>
            /// Selects by the table's first primary key column, not by PrimaryKeyColumnName, with a
            /// Select expression built by string.Format. Returns null unless exactly one row
            /// matches, and also when the source is null or empty.
            /// </summary>
            public DataRow GetRowByKey(object PrimaryKey)
            {
                BindingSource dgvBindingSource = DGV.DataSource;
                if (dgvBindingSource != null && dgvBindingSource.Count > 0)
                {
                    //SELECT Expression: z.B. "[ID]=2"
                    DataTable dgvDataTable = DataTableInBindingSourceTools.GetAttachedDataTable(dgvBindingSource);
                    DataRow[] foundRows = dgvDataTable.Select(string.Format("[{0}]={1}", DbManager.EnsurePrimaryKey(dgvDataTable)[0].ColumnName, PrimaryKey));
                    if (foundRows == null || foundRows.Length != 1) return null;
                    return foundRows[0];
                }
                return null;
            }

            public bool TryGetDGVRowIndexByKey(object PrimaryKey, out int RowIndex)
            {
                RowIndex = -1;
                BindingSource dgvBindingSource = DGV.DataSource;
                if (dgvBindingSource != null && dgvBindingSource.Count > 0)
                {
                    // The property is first looked up by the exact name. If that fails,
                    // DataColumnParser.FindColumn resolves the name against the table, and the
                    // column's real ColumnName is used instead.
                    PropertyDescriptor pd = DGV.DataSource.GetItemProperties(null)[this.PrimaryKeyColumnName];
                    if (pd == null)
                    {
                        DataTable dgvAttachedTable = GetAttachedDataTable(dgvBindingSource);
                        DataColumn column = DataColumnParser.FindColumn(PrimaryKeyColumnName, dgvAttachedTable);
                        if (column == null) return false;
                        pd = DGV.DataSource.GetItemProperties(null)[column.ColumnName];
                    }

                    // BindingSource.Find gives the item index, or -1 when nothing matches.
                    RowIndex = DGV.DataSource.Find(pd, PrimaryKey);

                    if (RowIndex >= 0) return true;
                }
                return false;
            }

            /// <summary>
            /// Sets the DGV.CurrentCell of the DGV to the row of the DGV Index <paramref name="RowIndex"/>.
            /// </summary>
            /// <param name="RowIndex"></param>
            public bool SelectCurrentRowByDGVIndex(int RowIndex)
            {
                // -1, the "not found" index of the lookups above, returns false; any other index
                // is assumed to be a valid grid row.
                if (RowIndex != -1)
                {
                    // When the grid's row count differs from the source's count,
                    // ResetBindings(false) makes the grid reread the items before RowIndex is used
                    // on it.
                    if (DGV.RowCount != DGV.DataSource.Count)
                        DGV.DataSource.ResetBindings(false);

                    // If the row is already current, nothing moves but the call still returns
                    // true.
                    if (RowIndex != DGV.CurrentCellAddress.Y)
                    {
                        // The current column is kept; without one (X < 0) the first visible column
                        // is used, and without any visible column the call fails.
                        int cellColumnIndex = DGV.CurrentCellAddress.X;
                        if (cellColumnIndex < 0)
                        {
                            DataGridViewColumn firstColumn = DGV.Columns.GetFirstColumn(DataGridViewElementStates.Visible);
                            if (firstColumn == null) return false;
                            cellColumnIndex = firstColumn.Index;
                        }

                        DGV.CurrentCell = DGV[cellColumnIndex, RowIndex];
                    }

                    return true;
                }
                return false;
            }
        }
    }
}
