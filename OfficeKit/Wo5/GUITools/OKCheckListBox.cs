/*
 * Binds a Krypton checked list box to a BindingSource and mirrors its check marks into the rows of
 * a second BindingSource, ResultDataSource. Items come from DataSource; a BindingSource whose type
 * is named BusinessClassCollection is wrapped in a DataView behind FilterBindingSource, so that
 * Filter is ANDed with the collection's own filter. Checking an item adds or restores a result row
 * whose CommonMember equals the item's CommonMember value, and unchecking deletes such rows.
 * ApplyResultDataSourceToCheckedStates works the other way, setting each check mark from the
 * result rows, and runs again when the filter, the result source, CommonMember or the shown list
 * change.
 */
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;
using IxvoTia.Wo5.Constants;
using IxvoTia.OfficeKit.Krypton.Toolkit;
namespace IxvoTia.Wo5.GUITools
{
    public partial class OKCheckListBox : KryptonCheckedListBox
    {

        public OKCheckListBox()
            : base()
        {

            InitializeComponent();
        }


        #region DataSourceOperation
        /// <summary>
        /// The collection last attached through DataSource; while it is set, DataSource returns it
        /// and the list shows the FilterBindingSource wrapper instead.
        /// </summary>
        BindingSource BusinessClassCollection;
        /// <summary>
        /// Filter of the data source before Filter is applied; CombineWithBaseFilter ANDs it with
        /// the user filter and the Filter getter strips it off again.
        /// </summary>
        string BaseFilter;

        /// <summary>
        /// Unhooks the wrapper's ListChanged handler and forgets the collection; ListBox.DataSource
        /// is left unchanged.
        /// </summary>
        void RemoveBusinessClassCollection()
        {
            if (null != BusinessClassCollection && null != FilterBindingSource)
            {
                FilterBindingSource.ListChanged -= FilteredBindingSource_ListChanged;

            }
            BusinessClassCollection = null;
        }

        /// <summary>
        /// Attaching the same collection again does nothing. Otherwise the collection's table is
        /// viewed through a new DataView, so the list can be filtered without touching the
        /// collection's own filter.
        /// </summary>
        void AttachBusinessClassCollection(BindingSource value)
        {
            if (value != BusinessClassCollection)
            {
                RemoveBusinessClassCollection();

                BusinessClassCollection = value;

                DataTable table = DataTableInBindingSourceTools.GetAttachedDataTable(value);
                DataView dv = new DataView(table);
                // The collection's filter becomes both the view's row filter and BaseFilter, so a
                // later Filter value narrows within it rather than replacing it.
                BaseFilter = dv.RowFilter = value.Filter;

                FilterBindingSource.DataSource = dv;
                // combined with the collection's own filter, as the Filter setter does
                if (!string.IsNullOrEmpty(_Filter))
                    CombineWithBaseFilter(_Filter);
                // The list is bound to the wrapper, not the collection, and the wrapper's later
                // list changes copy the checked states again.
                ListBox.DataSource = FilterBindingSource;
                FilterBindingSource.ListChanged += FilteredBindingSource_ListChanged;
            }
        }


        BindingSource _FilterBindingSource;
        /// <summary>
        /// Without an attached collection this is the DataSource itself, but only when that is a
        /// BindingSource with an attached DataView; otherwise it is null, and Filter then falls
        /// back to the stored _Filter. With a collection it is the wrapper, created on first use.
        /// </summary>
        BindingSource FilterBindingSource
        {
            get
            {
                if (null == BusinessClassCollection)
                {
                    var b = this.DataSource as BindingSource;
                    if (null == b)
                        return null;

                    var v = DataTableInBindingSourceTools.GetAttachedDataView(b);
                    if (null == v)
                        return null;

                    _FilterBindingSource = b;

                }

                if (null == _FilterBindingSource)
                    _FilterBindingSource = new BindingSource();

                return _FilterBindingSource;
            }
        }




        /// <summary>
        /// Reads return the attached collection if there is one, else whatever the list is bound
        /// to. Setting null only detaches an attached collection; with none attached it falls
        /// through and clears the list's binding.
        /// </summary>
        [Category("KIT.Data")]
        public object DataSource
        {
            get
            {
                if (null != BusinessClassCollection)
                    return BusinessClassCollection;
                return ListBox.DataSource;
            }
            set
            {
                if (null == value)
                {
                    if (null != BusinessClassCollection)
                    {
                        RemoveBusinessClassCollection();
                        return;
                    }
                }
                // The match is by type name, so only a BindingSource whose runtime type is named
                // BusinessClassCollection takes the wrapping path.
                if (value is BindingSource && value.GetType().Name == "BusinessClassCollection")
                {
                    AttachBusinessClassCollection((BindingSource)value);
                    return;

                }
                ListBox.DataSource = value;


            }
        }



        [Category("KIT.Data")]
        public string DisplayMember
        {
            get
            {
                return ListBox.DisplayMember;
            }
            set
            {
                if (!object.Equals(ListBox.DisplayMember, value))
                {
                    ListBox.DisplayMember = value;
                    // With sorting on, a new non-empty DisplayMember also becomes the Sort of a
                    // sortable BindingSource data source; for example, "Name" sorts the items by
                    // Name. With a collection attached, this sorts the collection itself, because
                    // DataSource returns it.
                    if (_DoSortingByDisplayMember && !string.IsNullOrEmpty(value))
                        if (DataSource is BindingSource && ((BindingSource)DataSource).SupportsSorting)
                            ((BindingSource)DataSource).Sort = value;
                }

            }
        }

        /// <summary>
        /// FiltersChanged
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void FilteredBindingSource_ListChanged(object sender, System.ComponentModel.ListChangedEventArgs e)
        {
            // A change of the filtered list can move items to other indexes, so all check marks
            // are set again from the result rows.
            ApplyResultDataSourceToCheckedStates();
        }

        /// <summary>
        /// The datasource has changed so just copy all checked states.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void ResultDataSource_ListChanged(object sender, System.ComponentModel.ListChangedEventArgs e)
        {
            // Only a Reset of the result list resynchronizes the check marks; added, deleted or
            // changed result rows leave them as they are.
            if (e.ListChangedType == ListChangedType.Reset)
                ApplyResultDataSourceToCheckedStates();
        }








        /// <summary>
        /// Defaults to true; DisplayMember and EnsureDataSource read it before setting a Sort.
        /// </summary>
        private bool _DoSortingByDisplayMember = true;
        /// <summary>
        /// Sorts everything after the DisplayMember
        /// </summary>
        [DefaultValue(true)]
        [Category("KIT.Behavior")]
        public bool DoSortingByDisplayMember
        {
            get { return _DoSortingByDisplayMember; }
            set { _DoSortingByDisplayMember = value; }
        }



        /// <summary>
        /// The filter last assigned; Filter returns it while FilterBindingSource is null.
        /// </summary>
        private string _Filter;
        [Category("KIT.Data")]
        public string Filter
        {
            get
            {

                if (null != FilterBindingSource)
                {
                    var v = FilterBindingSource.Filter;
                    if (null != v)
                    {

                        // This strips the base part added by CombineWithBaseFilter. With
                        // BaseFilter "Active=1", the stored "(Active=1)AND(Name LIKE 'A%')" loses
                        // its "(Active=1)AND(" prefix and final parenthesis and reads back as
                        // "Name LIKE 'A%'". A filter not built that way is returned unchanged.
                        var r = string.Format("({0})AND(", BaseFilter);
                        if (v.StartsWith(r))
                            v = v.Substring(0, v.Length - 1).Substring(r.Length);
                    }
                    return v;

                }
                return _Filter;
            }
            set
            {
                // The comparison is with the unwrapped getter value, so assigning the current
                // filter again neither rebuilds the combined filter nor rescans the check marks.
                if (value != Filter)
                {
                    _Filter = value;
                    if (null != FilterBindingSource)
                    {
                        // Without a collection, the data source's current filter becomes the base,
                        // unless it is already a combined one from an earlier assignment; this
                        // keeps the base from being wrapped twice.
                        if (null == BusinessClassCollection)
                        {
                            var cur = FilterBindingSource.Filter;
                            if (string.IsNullOrEmpty(cur) || !cur.StartsWith(string.Format("({0})AND(", BaseFilter)))
                                BaseFilter = cur;
                        }
                        CombineWithBaseFilter(value);
                    }
                    ApplyResultDataSourceToCheckedStates();
                }


            }
        }

        /// <summary>
        /// Writes "(base)AND(value)" to FilterBindingSource. An empty value or base is replaced by
        /// bool.TrueString, so clearing the filter over the base "Active=1" gives
        /// "(Active=1)AND(True)", and an empty BaseFilter keeps the value "True" afterwards.
        /// </summary>
        void CombineWithBaseFilter(string value)
        {
            if (string.IsNullOrEmpty(value))
                value = bool.TrueString;
            if (string.IsNullOrEmpty(BaseFilter))
                BaseFilter = bool.TrueString;
            FilterBindingSource.Filter = string.Format("({0})AND({1})", BaseFilter, value);
        }







        /// <summary>
        /// Must be null or a BindingSource over the result table; a new source at once drives the
        /// check marks and is watched for Reset.
        /// </summary>
        object _ResultDataSource;
        [Category("KIT.Data")]
        [Description("BindingSource for the DataTable to hold only Rows for Checked Values. Rows are created by trying to match the Filters of BindingSource and DataView and then copying the CommonMember.")]
        public object ResultDataSource
        {
            get { return _ResultDataSource; }
            set
            {
                if (value != ResultDataSource)
                {
                    if (null != value && !(value is BindingSource))
                        throw new System.ArgumentException("Needs to be a BindingSource!");
                    // The previous source is unhooked before it is replaced, so its resets no
                    // longer touch these check marks.
                    if (ResultDataSource is BindingSource)
                        ((BindingSource)ResultDataSource).ListChanged -= ResultDataSource_ListChanged;
                    _ResultDataSource = value;
                    // EnsureDataSource may have to bind the list before the check marks can be
                    // read from the new rows.
                    EnsureDataSource();
                    //Check all the new values
                    ApplyResultDataSourceToCheckedStates();
                    if (value is BindingSource)
                        ((BindingSource)value).ListChanged += ResultDataSource_ListChanged;

                }
            }
        }


        /// <summary>
        /// Column name that must exist in both tables; its value ties a result row to the item it
        /// stands for.
        /// </summary>
        string _CommonMember;
        [Category("KIT.Data")]
        [Description("Member to be copied from DataSource-Row to ResultDataSource to indicate the checked state.")]
        public string CommonMember
        {
            get { return _CommonMember; }
            set
            {
                if (value != CommonMember)
                {
                    _CommonMember = value;
                    EnsureDataSource();
                    ApplyResultDataSourceToCheckedStates();
                }

            }
        }

        /// <summary>
        /// When no DataSource is set but ResultDataSource and CommonMember are, this binds the list
        /// to the parent table of a relation on the result table. The relation's first child column
        /// must be the CommonMember column, and its first parent column must have the same name;
        /// the new source is sorted by DisplayMember when sorting is on. A missing piece, or no
        /// such relation, leaves the list unbound.
        /// </summary>
        private void EnsureDataSource()
        {

            if (null != DataSource)
                return;
            if (null == _ResultDataSource)
                return;
            if (null == _CommonMember)
                return;
            var rdt = DataTableInBindingSourceTools.GetAttachedDataTable((BindingSource)_ResultDataSource);
            var dc = rdt.Columns[CommonMember];
            if (null == dc)
                return;


            foreach (DataRelation dr in rdt.ParentRelations)
            {
                // Only the first column pair of each relation is compared, and the first matching
                // relation wins.
                if (dr.ChildColumns[0] == dc && CommonMember == dr.ParentColumns[0].ColumnName)
                {
                    var bs = new BindingSource(dr.ParentTable, null);
                    if (!string.IsNullOrEmpty(DisplayMember) && _DoSortingByDisplayMember)
                        bs.Sort = DisplayMember;
                    ListBox.DataSource = bs;
                    // as for an attached collection: a change of the list (a group added) copies the checked states again
                    bs.ListChanged += FilteredBindingSource_ListChanged;
                    break;
                }
            }

        }
        #region Checking and Copy



        /// <summary>
        /// The base handler runs first; then the result table is updated with e.NewValue, the state
        /// the item is about to take.
        /// </summary>
        protected override void OnItemCheck(ItemCheckEventArgs e)
        {
            base.OnItemCheck(e);


            ApplyToResultDataSource(e);
        }



        /// <summary>
        /// Returns false without changing anything unless both sources are BindingSources,
        /// CommonMember is set and that column exists in both tables. Filters receives the result
        /// source's filter parts, so that lookups match only rows inside them and new rows are
        /// filled from them.
        /// </summary>
        private bool ApplyToResultDataSource(ItemCheckEventArgs e)
        {
            #region Cancel out Tests
            if (!(DataSource is BindingSource))
                return false;
            if (!(ResultDataSource is BindingSource))
                return false;
            if (string.IsNullOrEmpty(CommonMember))
                return false;
            var dt = DataTableInBindingSourceTools.GetAttachedDataTable((BindingSource)DataSource);
            // None of the DataSources contains a Columbn with an "CommonMember" - Name. So get out here.
            if (!dt.Columns.Contains(CommonMember))
                return false;
            string[] Filters;
            var rdt = DataTableInBindingSourceTools.GetAttachedDataTable((BindingSource)ResultDataSource, out Filters);
            if (!rdt.Columns.Contains(CommonMember))
                return false;
            #endregion
            // The row is read from the bound list by index, so the key is the CommonMember value
            // of the row shown at e.Index.
            var dr = DataTableInBindingSourceTools.GetDataRow((BindingSource)ListBox.DataSource, e.Index);
            var key = dr[CommonMember];

            var sel = CreateResultSelect(Filters, CommonMember, key);


            // A check first looks for a deleted result row with the key and undoes its delete with
            // RejectChanges, instead of adding a second row. Only when no row is deleted and none
            // is current is a new row added; a row that is already current is left alone, so
            // checking twice adds nothing.
            if (e.NewValue == CheckState.Checked)
            {
                //First try to hanlde it with just reverting an delete-change
                var rows = rdt.Select(sel, null, DataViewRowState.Deleted);
                if (rows.Length == 0)
                {
                    rows = rdt.Select(sel, null, DataViewRowState.CurrentRows);
                    if (rows.Length == 0)
                    {
                        //None exists with filters applied. So generate one with filters applied
                        var rdr = rdt.NewRow();
                        DataTableInBindingSourceTools.ApplyFiltersToRow(rdr, Filters);
                        rdr[CommonMember] = key;
                        rdt.Rows.Add(rdr);
                    }
                }
                else
                {
                    foreach (var r in rows)
                        r.RejectChanges();



                }

            }

            else
            {
                // Unchecking deletes every current row with the key inside the filters. A newly
                // added row disappears outright, while an existing one stays as a deleted row that
                // a later check can restore.
                var rows = rdt.Select(sel, null, DataViewRowState.CurrentRows);
                foreach (var r in rows)
                    r.Delete();

            }

            return true;

        }

        /// <summary>
        /// Builds a DataTable.Select expression for the key followed by each filter. With Field
        /// "Id", key 5 and filters {"Kind=2"}, it returns "([Id]=5) AND (Kind=2)"; with no filters,
        /// only the key part remains.
        /// </summary>
        private string CreateResultSelect(string[] Filters, string Field, object Key)
        {
            var sb = new System.Text.StringBuilder();
            // String keys are quoted with single quotes doubled, so O'Brien becomes
            // ([Name]='O''Brien'); null keys use IS NULL, dates use #...# and other keys use
            // their invariant-culture text.
            if (null == Key || Key is System.DBNull)
                sb.Append("([").Append(Field).Append("] IS NULL)");
            else if (Key is string)
                sb.Append("([").Append(Field).Append("]='").Append(((string)Key).Replace("'", "''")).Append("')");
            else if (Key is System.DateTime)
                sb.Append("([").Append(Field).Append("]=#").Append(((System.DateTime)Key).ToString(System.Globalization.CultureInfo.InvariantCulture)).Append("#)");
            else
                sb.Append("([").Append(Field).Append("]=").Append(System.Convert.ToString(Key, System.Globalization.CultureInfo.InvariantCulture)).Append(')');
            foreach (var r in Filters)
                sb.Append(" AND (").Append(r).Append(')');
            return sb.ToString();

        }


        /// <summary>
        /// Sets each shown item's check mark according to whether a current result row inside the
        /// filters has its key. It returns false under the same conditions as
        /// ApplyToResultDataSource.
        /// </summary>
        private bool ApplyResultDataSourceToCheckedStates()
        {
            #region Check for an abort
            if (!(DataSource is BindingSource))
                return false;
            if (!(ResultDataSource is BindingSource))
                return false;
            if (string.IsNullOrEmpty(CommonMember))
                return false;
            var dt = DataTableInBindingSourceTools.GetAttachedDataTable((BindingSource)DataSource);
            // None of the DataSources contains a Columbn with an "CommonMember" - Name. So get out here.
            if (!dt.Columns.Contains(CommonMember))
                return false;
            string[] Filters;
            var rdt = DataTableInBindingSourceTools.GetAttachedDataTable((BindingSource)ResultDataSource, out Filters);
            if (!rdt.Columns.Contains(CommonMember))
                return false;
            #endregion


            for (int i = 0; i < ((BindingSource)ListBox.DataSource).Count; i++)
            {
                var dr = DataTableInBindingSourceTools.GetDataRow((BindingSource)ListBox.DataSource, i);
                // Stops at the first index that has no row, leaving the later items untouched.
                if (null == dr)
                    break;
                var key = dr[CommonMember];
                // Items with a null or DBNull key keep their check mark as it is.
                if (!(key is System.DBNull) && null != key)
                {
                    var sel = CreateResultSelect(Filters, CommonMember, key);

                    var rows = rdt.Select(sel, null, DataViewRowState.CurrentRows);
                    SetItemChecked(i, rows.Length > 0);

                }
            }



            return true;
        }
        #endregion
        #endregion

        /// <summary>
        /// Entering paints the active background: the info color when the control is disabled, the
        /// input color when it is enabled.
        /// </summary>
        protected override void OnEnter(System.EventArgs e)
        {
            if (!Enabled)
                StateActive.Back.Color1 = Wo5Colors.InfoBackColor;
            else
                StateActive.Back.Color1 = Wo5Colors.InputControlActiveBack;
            base.OnEnter(e);
        }

        /// <summary>
        /// Leaving restores the common background when enabled and keeps the info color when
        /// disabled, the same color OnEnter uses in that case.
        /// </summary>
        protected override void OnLeave(System.EventArgs e)
        {
            if (Enabled)
                StateActive.Back.Color1 = StateCommon.Back.Color1;
            else
                StateActive.Back.Color1 = Wo5Colors.InfoBackColor;
            base.OnLeave(e);
        }
    }

}
