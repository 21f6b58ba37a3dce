/*
 * Sorts the rows shown by a binding source by writing their order into a helper table inside the
 * same DataSet. The helper table's auto-increment ID records the order in which its rows are
 * added, and its SortRef column holds the key of one sorted row. A relation makes the helper table
 * the parent of the sorted table. An expression column on the sorted table then reads the parent's
 * ID as that row's rank, and the binding source sorts on that column. Reading SortResultColumn
 * builds or removes this setup on demand. CalculateSorting fills the helper table using the
 * overridable SortMethod, so BindingSourceToSort (and SortColumns, while UsesSortColumns is true)
 * must be set before it is called.
 */
using System;
using System.Data;
using System.Collections;
using System.Windows.Forms;
using System.Collections.Generic;
using IxvoTia.OfficeKit.Plugin;

namespace IxvoTia.Wo5.GUITools.Helpers
{
    /// <summary>
    /// Provides a comparison-oriented frame work for sorting a certain table 
    /// with a DataBindingSource attached
    /// 
    /// Currently no DataGridView is supported. 
    /// </summary>
    public class TableSortingWithHelperTable
    {
        /// <summary>
        /// When false, sort columns are not needed for the setup to count as valid; this class only
        /// checks and clears them, so an overriding SortMethod is what would read them.
        /// </summary>
        protected bool UsesSortColumns = true;

        #region Constants

        /// <summary>
        /// Prefix for the helper table's name; the sorted table's name is appended, so a table
        /// "Orders" gets a helper table "_SortHelperOrders" in the same DataSet.
        /// </summary>
        private const string SortTableHelperName = "_SortHelper";
        private const string SortTableHelper_ID  = "ID";
        private const string SortTableHelper_SortRef = "SortRef";

        /// <summary>
        /// Prefix for the relation's name, built the same way, e.g. "_SortHelperRelOrders".
        /// </summary>
        private const string SortHelperRelationName  = "_SortHelperRel";
        /// <summary>
        /// Name of the expression column added to the sorted table; an existing column with this
        /// name is reused.
        /// </summary>
        private const string  SortResultColumnName = "_Sorting";
        #endregion

        #region private/protected fields

        private DataColumn[]     _SortColumns;
        private DataTable        _SortHelperTable;
        private DataRelation     _SortHelperRelation;
        private OKBindingSource  _BindingSourceToSort;
        private DataTable        _TableToSort;

        /// <summary>
        /// Expression column on the sorted table that holds each row's rank; it is non-null only
        /// while the setup is built.
        /// </summary>
        protected DataColumn     _SortResultColumn;
        private  DataColumn      Col_ID;
        private  DataColumn      Col_SortRef;

        #endregion

        #region properties
        public DataColumn[] SortColumns
        {
            get { return _SortColumns; }
            set { _SortColumns = value; }
        }

        public DataTable SortHelperTable
        {
            get { return _SortHelperTable; }
        }

        public DataRelation SortHelperRelation
        {
            get { return _SortHelperRelation; }
        }

        public OKBindingSource BindingSourceToSort
        {
            get { return _BindingSourceToSort; }
            set { _BindingSourceToSort = value; }
        }

        public DataTable TableToSort
        {
            // Resolves the table from the binding source once and caches it; assigning a different
            // binding source does not clear the cache, only a null binding source or
            // RemoveSortInfrastructure does.
            get
            {
                if (_BindingSourceToSort == null)
                {
                    _TableToSort = null;
                }
                else if (_TableToSort == null)
                {
                    _TableToSort = DataTableInBindingSourceTools.GetAttachedDataTable(_BindingSourceToSort);
                }
                return _TableToSort;
            }
        }

        public DataColumn SortResultColumn
        {
            // On first valid use this builds the helper table, relation and result column; on
            // invalid configuration it tears everything down, which also clears
            // BindingSourceToSort and SortColumns, so both must be set again afterwards.
            get 
            {
                if (!ValidSortInfrastructure)
                {
                    RemoveSortInfrastructure();
                }
                else if (!HasInitializedSortInfrastructure)
                {
                    CreateSortInfrastructure();
                }

                return _SortResultColumn; 
            }
        }
        #endregion

        #region other properties

        public bool ValidSortInfrastructure
        {
            get
            {
                // Valid when sort columns are either not required or present and all from one
                // table, and the sorted table sits in a DataSet, which the helper table and
                // relation need.
                return ((!UsesSortColumns)
                        ||
                        (SortColumns != null && SortColumns.Length > 0 && SortColumnsBelongToSameTable))
                       && (TableToSort != null && TableToSort.DataSet != null);
            }
        }

        public bool HasInitializedSortInfrastructure
        {
            get
            {
                // Besides validity, checks that the cached ID and SortRef columns still belong to
                // the cached helper table, so a helper table replaced elsewhere leads to a
                // rebuild.
                return ValidSortInfrastructure
                       && _SortResultColumn != null
                       && _SortHelperTable != null
                       && _SortHelperRelation != null
                       && Col_ID != null && ReferenceEquals(Col_ID.Table, _SortHelperTable)
                       && Col_SortRef != null && ReferenceEquals(Col_SortRef.Table, _SortHelperTable);
            }
        }

        public bool SortColumnsBelongToSameTable
        {
            get
            {
                // The attached table is the reference; without one, the first sort column's table
                // becomes it. An empty array yields true; a null array would throw here, which
                // ValidSortInfrastructure avoids by testing null first.
                DataTable t = TableToSort;
                foreach (var col in SortColumns)
                {
                    if(t == null)
                        t = col.Table;
                    if (t == null || !ReferenceEquals(t, col.Table))
                    {
                        return false;
                    }
                }
                return true;
            }
        }
#endregion

        /// <summary>
        /// Builds or picks up the helper table, relation and result column for TableToSort; it
        /// needs the table to be in a DataSet, which the validity check guarantees on the
        /// SortResultColumn path.
        /// </summary>
        private void CreateSortInfrastructure()
        {
            DataTable tableToSort = TableToSort;
            if (tableToSort == null)
            {
                throw new NullReferenceException(
                    "TableSorting ist nicht vollständig initialisiert! SortColumns fehlen");
            }

            // Each sorted table gets its own helper table and relation; if they already exist in
            // the DataSet they are reused together with their columns.
            string helperName = SortTableHelperName + tableToSort.TableName;
            string relationName = SortHelperRelationName + tableToSort.TableName;
            if (!tableToSort.DataSet.Tables.Contains(helperName))
            {
                _SortHelperTable = tableToSort.DataSet.Tables.Add(helperName);
                Col_ID = new DataColumn(SortTableHelper_ID, typeof(Int32));
                Col_SortRef = new DataColumn(SortTableHelper_SortRef, typeof(Int32));
                _SortHelperTable.Columns.AddRange(new DataColumn[] { Col_ID, Col_SortRef });
                // The auto-increment ID records insertion order; ascending sorting only needs IDs
                // to grow in the order helper rows are added.
                Col_ID.AutoIncrement = true;
                _SortHelperTable.PrimaryKey = new DataColumn[] { Col_ID };
                // The helper table is the parent, SortRef matching the sorted table's first key
                // column; false creates no constraints, so sorted rows without a helper row stay
                // allowed.
                _SortHelperRelation = tableToSort.ParentRelations.Add(
                    relationName, 
                    Col_SortRef, 
                    DbManager.EnsurePrimaryKey(tableToSort)[0], 
                    false);
            }
            else
            {
                // Reuses the existing helper table, looking up its columns and the relation by the
                // same names used when creating them.
                _SortHelperTable = tableToSort.DataSet.Tables[helperName];
                Col_ID = _SortHelperTable.Columns[SortTableHelper_ID];
                Col_SortRef = _SortHelperTable.Columns[SortTableHelper_SortRef];
                _SortHelperRelation = tableToSort.ParentRelations[relationName];
            }

            _SortResultColumn = tableToSort.Columns[SortResultColumnName];
            if (_SortResultColumn == null)
            {
                _SortResultColumn = tableToSort.Columns.Add(SortResultColumnName, typeof(Int32));
            }

            // A row whose helper row has ID 3 gets 3; a row without a helper row, such as one
            // filtered out of the binding source, gets int.MaxValue (2147483647) and so sorts
            // after all ranked rows when ascending.
            _SortResultColumn.Expression = string.Format("IIF(parent({0}).ID IS NULL, {1}, parent({0}).ID)", 
                    _SortHelperRelation.RelationName, int.MaxValue);            
        }

        public void RemoveSortInfrastructure()
        {
            // Without an attached table, falls back on the relation's child table, then the result
            // column's table, then the first sort column's table.
            DataTable t = TableToSort;
            if (t == null)
            {
                if (_SortHelperRelation != null)
                {
                    t = _SortHelperRelation.ChildTable;
                }
                else if (_SortResultColumn != null && _SortResultColumn.Table != null)
                {
                    t = _SortResultColumn.Table;
                }
                else if (_SortColumns != null && _SortColumns.Length > 0)
                {
                    t = _SortColumns[0].Table;
                }
            }

            if (t != null)
            {
                // The result column goes first, since its expression refers to the relation
                // removed next; each is removed only from the table and DataSet it belongs to.
                if (_SortResultColumn != null && ReferenceEquals(_SortResultColumn.Table, t))
                {
                    t.Columns.Remove(_SortResultColumn);
                }

                if (_SortHelperRelation != null 
                    && t.DataSet != null 
                    && ReferenceEquals(_SortHelperRelation.DataSet, t.DataSet))
                {
                    t.DataSet.Relations.Remove(_SortHelperRelation);
                }
            }

            // All configuration is cleared too, so BindingSourceToSort and SortColumns must be set
            // again before the next sort.
            _SortColumns = null;
            _BindingSourceToSort = null;
            _SortHelperRelation = null;
            _SortResultColumn = null;
            _TableToSort = null;
            Col_ID = null;
            Col_SortRef = null;
            SortString = null;

            // The helper table is removed only after its relation, as a DataSet will not remove a
            // table that still takes part in a relation.
            if (_SortHelperTable != null && _SortHelperTable.DataSet != null)
            {
                _SortHelperTable.DataSet.Tables.Remove(_SortHelperTable);
            }
            _SortHelperTable = null;
        }

        /// <summary>
        /// Raised at the end of every CalculateSorting call, also when nothing was sorted because
        /// the configuration was invalid.
        /// </summary>
        public event EventHandler Resorted;

        /// <summary>
        /// Calculates the sorting with the previous sortstring information
        /// </summary>
        public void CalculateSorting()
        {
            // Reuses the direction stored by the last call; after RemoveSortInfrastructure it is
            // null.
            CalculateSorting(SortString);
        }

        protected string SortString { get; private set; }

        /// <summary>
        /// Calculates the sorting with the given sortstring information
        /// </summary>
        /// <param name="SortString"></param>
        public void CalculateSorting(string SortString)
        {
            // Stored first so the parameterless overload and CreateSortValue4BindingSource see the
            // same value; the parameter hides the property, hence this.
            this.SortString = SortString;
            // Reading SortResultColumn builds the setup on demand; null means the configuration
            // was invalid and nothing is sorted.
            if (SortResultColumn != null)
            {
                DataTable h = _SortHelperTable;
                DataTable t = TableToSort;

                // Constraint checking is off while the helper table is refilled and is restored in
                // the finally block even if SortMethod throws.
                bool EnforceConstraints = t.DataSet.EnforceConstraints;
                t.DataSet.EnforceConstraints = false;
                try
                {
                    // Old ranks are dropped; BeginLoadData suspends notifications and index upkeep
                    // until EndLoadData in the finally below.
                    h.Rows.Clear();
                    h.BeginLoadData();
                    try
                    {
                        //translate all DataRowViews into DataRows
                        DataRow[] Rows = new DataRow[_BindingSourceToSort.Count];
                        // Rows are taken in the binding source's current view order, so only rows
                        // passing its filter get a rank; each item must be a DataRowView or the
                        // cast throws.
                        int j = 0;
                        foreach (object o in _BindingSourceToSort)
                        {
                            DataRowView drw = (DataRowView)o;
                            Rows[j++] = drw.Row;
                        }

                        // Runs after the rows are collected and just before the comparison sort,
                        // so overrides can prepare data that SortMethod needs.
                        OnBeforeSort();
                        
                        // Array.Sort is not stable, so rows SortMethod reports as equal may end up
                        // in any relative order.
                        Array.Sort<DataRow>(Rows, SortMethod);

                        // Adding helper rows in sorted order gives the first sorted row the lowest
                        // ID; only the first key column is stored.
                        DataColumn Key = DbManager.EnsurePrimaryKey(t)[0];
                        foreach(var dr in Rows)
                        {
                            DataRow newRow = h.NewRow();
                            newRow[Col_SortRef] = dr[Key];
                            h.Rows.Add(newRow);
                        }
                    }
                    finally
                    {
                        h.EndLoadData();
                    }

                    // Marks the new helper rows unchanged so they don't show up as pending
                    // changes.
                    h.AcceptChanges();
                }
                finally
                {
                    t.DataSet.EnforceConstraints = EnforceConstraints;
                }

                // For SortString "DESC" the binding source gets "_Sorting DESC" and orders its
                // view by the ranks.
                _BindingSourceToSort.Sort = CreateSortValue4BindingSource(SortString);
            }

            if (Resorted != null)
            {
                Resorted(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Overridable Event on before performing the sorting
        /// </summary>
        protected virtual void OnBeforeSort()
        {
        }

        protected virtual string CreateSortValue4BindingSource(string SortDirection)
        {
            // Uses the SortString property, not the parameter; both hold the same value when
            // called from CalculateSorting. No brackets: Mono's BindingSource takes the name as written.
            return string.Format("{0} {1}", _SortResultColumn.ColumnName, SortString);
        }

        /// <summary>
        /// sorts two datarows
        /// </summary>
        /// <param name="left"></param>
        /// <param name="right"></param>
        /// <returns></returns>
        protected virtual int SortMethod(DataRow left, DataRow right)
        {
            // Default order compares the first primary key values with Comparer<object>.Default,
            // which needs them to be IComparable; keys 3 and 7 give a negative result, so 3 comes
            // first.
            return Comparer<object>.Default.Compare(left[left.Table.PrimaryKey[0]], right[right.Table.PrimaryKey[0]]);         
        }
    }
}
