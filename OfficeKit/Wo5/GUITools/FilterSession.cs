/*
 * Turns a boolean SQL condition tree into a flat list of FilterPart rows for a grid editor, and
 * builds a condition back from those rows. The constructor builds the selectable-field table from
 * a column collection. SetFilter walks the tree and accepts only one level of ALL or ANY grouping,
 * optionally negated, over simple column comparisons. The grid event handlers narrow the field
 * combo list while a cell is edited and revalidate a row once its field is chosen. GetFilter then
 * combines the rows' operations under the returned mode.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using System.ComponentModel;
using IxvoTia.OfficeKit.Shared;
using IxvoTia.OfficeKit.Data.Conditions;
using IxvoTia.OfficeKit.Data.Conditions.Logic;

namespace IxvoTia.Wo5.GUITools
{
    public sealed class FilterSession
    {

        /// <summary>
        /// Built once in the constructor; the grid handlers use Equals against it to recognise the
        /// combo cells whose list is this field table.
        /// </summary>
        public DataTable FilterFields { get { return _FilterFields; } }
        private DataTable _FilterFields;
        public DataTable TypeOperations { get { return FilterPart.TypeOperations; } }
        public DataTable DtlTypes { get { return FilterPart.DtlTypes; } }
        internal String SessionOwnerTable = String.Empty;
        /// <summary>
        /// Set as the combo BindingSource filter only between CellBeginEdit and CellEndEdit, so the
        /// open drop-down is narrowed while the source lists all rows outside an edit.
        /// </summary>
        public String Filter = String.Format("(([{0}]<>{1}) OR ([{0}] IS NULL)) AND ([{2}]={3})",

            "ID",
            1, 
            "V",
            Boolean.TrueString);
        /// <summary>
        /// May be null. Keys are whole column expressions, and values are matched against the Disp
        /// column of the field table.
        /// </summary>
        private Dictionary<String, String> NameMapping;

        /// <summary>
        /// Stays null until SetFilter runs, and the parameterless GetFilter enumerates it, so
        /// SetFilter (or an assignment) must come first.
        /// </summary>
        public BindingList<FilterPart> FilterParts;


        public FilterSession(DataColumnCollection Columns) : this(Columns, null) { }

        public FilterSession(DataColumnCollection Columns, Dictionary<String, String> NameMapping)
        {
            this._FilterFields = FilterableColumnsSource.CreateSource(Columns,
                true,
                true,
                FilterableColumnsSource.VisibilityType.Filter,
                NameMapping);
            // With no columns the owner table stays empty; that value is passed to every part's
            // GetOperation in GetFilter.
            if (Columns.Count > 0)
                SessionOwnerTable = Columns[0].Table.TableName;
            this.NameMapping = NameMapping;
        }
        /// <summary>
        /// Undoes the filter set in CellBeginEdit, but only for combo cells whose BindingSource
        /// wraps the field table; other combo cells and unbound cells are left alone.
        /// </summary>
        public void FilterEditorDataGridView_CellEndEdit(object sender,
            DataGridViewCellEventArgs e)
        {
            if ((sender as DataGridView)[e.ColumnIndex, e.RowIndex] is DataGridViewComboBoxCell)
            {
                BindingSource BS = ((sender as DataGridView)[e.ColumnIndex, e.RowIndex] as DataGridViewComboBoxCell).DataSource as BindingSource;
                if (BS == null)
                    return;
                if (BS.DataSource.Equals(_FilterFields))
                    BS.RemoveFilter();
            }
        }
        /// <summary>
        /// Cells with no BindingSource, or one over another table, return without change.
        /// </summary>
        public void FilterEditorDataGridView_CellBeginEdit(object sender,
            DataGridViewCellCancelEventArgs e)
        {
            if ((sender as DataGridView)[e.ColumnIndex, e.RowIndex] is DataGridViewComboBoxCell)
            {
                BindingSource BS = ((sender as DataGridView)[e.ColumnIndex, e.RowIndex] as DataGridViewComboBoxCell).DataSource as BindingSource;
                if (BS == null)
                    return;
                if (BS.DataSource.Equals(_FilterFields))
                {
                    BS.Filter = Filter;
                }
            }
        }
        public void FilterEditorDataGridView_CellValidated(object sender, DataGridViewCellEventArgs e)
        {
            if ((sender as DataGridView)[e.ColumnIndex, e.RowIndex] is DataGridViewComboBoxCell)
            {
                BindingSource BS = ((sender as DataGridView)[e.ColumnIndex, e.RowIndex] as DataGridViewComboBoxCell).DataSource as BindingSource;
                if (BS == null)
                    return;
                if (BS.DataSource.Equals(_FilterFields))
                {
                    // The grid's data source must be a BindingList of FilterPart whose index
                    // matches the row index.
                    FilterPart fp = ((sender as DataGridView).DataSource as BindingList<FilterPart>)[e.RowIndex];
                    DataRowView drv = BS.Current as DataRowView;
                    // Both sides are cast to Object, so this compares references. When Current is
                    // a different row, Find looks up the row whose DBF equals the part's field.
                    if (drv["DBF"] != (Object)fp.FilterField)
                    {
                        Int32 Index = BS.Find("DBF", fp.FilterField);
                        // Find returns -1 when no row matches; drv then becomes null and the part
                        // is validated without a relation.
                        drv = Index > -1 ? BS[Index] as DataRowView : null;
                    }
                    // Only a Cld value that is a boolean true passes the CR relation. DBNull or
                    // false fall through to the relation-less branch.
                    if (drv != null && drv["Cld"] is Boolean && (Boolean)drv["Cld"])
                        fp.ValidateForField(true, drv["CR"] as DataRelation);
                    else
                        fp.ValidateForField(false, null);
                    (sender as DataGridView).Refresh();
                }
            }
        }
        public ConditionObjects SetFilter(SqlConditionObject<Boolean> Filter)
        {
            // Reuses an existing list by clearing it, so controls bound to that BindingList see
            // the new rows.
            if (FilterParts == null)
                FilterParts = new BindingList<FilterPart>();
            else
                FilterParts.Clear();
            return SetFilterImp(Filter, FilterParts);
            
        }
        private ConditionObjects SetFilterImp(SqlConditionObject<Boolean> Filter, IList<FilterPart> FilterParts)
        {
            // Returns the combination mode of the subtree. NONE means a single row, and a negated
            // mode comes back as the negative of its value. Rows are appended to FilterParts in
            // tree order as leaves are reached.
            switch (Filter.GetCorrespondingEnum())
            {
                case ConditionObjects.NOT:
                    // A negated single row is treated as a negated ALL holding that one row.
                    ConditionObjects Inner = SetFilterImp((SqlConditionObject<Boolean>)Filter.GetObjectTreeLeftSide(),
                        FilterParts);
                    // A negated single row counts as a negated ALL. For example, NOT(ANY(a, b))
                    // yields -ANY, and NOT(NOT(x)) on a plain row yields -(-ALL) = ALL.
                    return (ConditionObjects)(-(Int32)(Inner == ConditionObjects.NONE ? ConditionObjects.ALL : Inner));
                case ConditionObjects.ALL:
                    // The left side's rows are already added before the right side is checked, so
                    // on a throw they stay in the list.
                    if (FitsUnder(SetFilterImp((SqlConditionObject<Boolean>)Filter.GetObjectTreeLeftSide(),
                        FilterParts), ConditionObjects.ALL) &&
                        FitsUnder(SetFilterImp((SqlConditionObject<Boolean>)Filter.GetObjectTreeRightSide(),
                        FilterParts), ConditionObjects.ALL))
                        return ConditionObjects.ALL;
                    throw this.FilterToComplexForEditor();
                case ConditionObjects.ALL_OF:
                    // The array-based forms carry their operands as an array on the left side.
                    // Anything else is a malformed tree rather than a merely complex one.
                    if (!(Filter.GetObjectTreeLeftSide() is SqlConditionObjectArray<Boolean>))
                        throw new ArgumentException("Filter Struktur ist fehlerhaft!");
                    foreach (SqlConditionObject<Boolean> SubFilter in (Filter.GetObjectTreeLeftSide() as SqlConditionObjectArray<Boolean>))
                        if (SubFilter != null &&
                            !FitsUnder(SetFilterImp(SubFilter, FilterParts), ConditionObjects.ALL))
                            throw this.FilterToComplexForEditor();
                    return ConditionObjects.ALL;
                case ConditionObjects.ANY:
                    if (FitsUnder(SetFilterImp((SqlConditionObject<Boolean>)Filter.GetObjectTreeLeftSide(),
                        FilterParts), ConditionObjects.ANY) &&
                        FitsUnder(SetFilterImp((SqlConditionObject<Boolean>)Filter.GetObjectTreeRightSide(),
                        FilterParts), ConditionObjects.ANY))
                        return ConditionObjects.ANY;
                    throw this.FilterToComplexForEditor();
                case ConditionObjects.ANY_OF:
                    if (!(Filter.GetObjectTreeLeftSide() is SqlConditionObjectArray<Boolean>))
                        throw new ArgumentException("Filter Struktur ist fehlerhaft!");
                    foreach (SqlConditionObject<Boolean> SubFilter in (Filter.GetObjectTreeLeftSide() as SqlConditionObjectArray<Boolean>))
                        if (SubFilter != null &&
                            !FitsUnder(SetFilterImp(SubFilter, FilterParts), ConditionObjects.ANY))
                            throw this.FilterToComplexForEditor();
                    return ConditionObjects.ANY;
                default:
                    // Any leaf that is not a supported comparison, or whose operands have the
                    // wrong shape, stops the whole conversion.
                    if (!this.SetFilterRow(Filter, FilterParts))
                        throw this.FilterTypeNotSupportedByEditor();
                    return ConditionObjects.NONE;
            }
        }
        private static Boolean FitsUnder(ConditionObjects Mode, ConditionObjects Group)
        {
            // Only a plain row or an unnegated group of the same mode can be flattened into Group.
            return Mode == ConditionObjects.NONE || Mode == Group;
        }
        private Exception FilterToComplexForEditor()
        {
            return new Exception("Dieser Filter kann nicht bearbeitet werden! Er ist zu komplex für den Editor!");
        }
        private Exception FilterTypeNotSupportedByEditor()
        {
            return new Exception(String.Format("Dieser FilterTyp wird nicht unterstützt."));
        }
        /// <summary>
        /// The result tells whether the condition kind is editable as one row. The out flag is true
        /// only for the two-operand comparisons, and false for IS_NULL and IS_NOT_NULL.
        /// </summary>
        private Boolean TestFilterType(SqlConditionObject<Boolean> Filter, out Boolean IsDualCondition)
        {
            IsDualCondition = false;
            switch (Filter.GetCorrespondingEnum())
            {
                case ConditionObjects.EQUAL:
                case ConditionObjects.GREATER_THAN:
                case ConditionObjects.GREATER_THAN_OR_EQUAL:
                case ConditionObjects.LESSER_THAN:
                case ConditionObjects.LESSER_THAN_OR_EQUAL:
                case ConditionObjects.LIKE:
                case ConditionObjects.DTL_SC_EQUAL:
                case ConditionObjects.DTL_SC_GREATER:
                case ConditionObjects.DTL_SC_GREATER_EQUAL:
                case ConditionObjects.DTL_SC_LESS:
                case ConditionObjects.DTL_SC_LESS_EQUAL:
                case ConditionObjects.DTL_SC_NOT_EQUAL:
                case ConditionObjects.DTL_SC_LIKE:
                    IsDualCondition = true;
                    // Jumps to the shared true return after setting the flag.
                    goto case ConditionObjects.IS_NULL;
                case ConditionObjects.DTL_SC_COUNT:
                case ConditionObjects.DTL_SC_COUNT_DISTINCT:
                    // Count conditions are judged by their inner condition, so their flag is
                    // whatever that inner comparison sets.
                    return TestFilterType((Filter as OfficeKit.Data.Conditions.IDtlSqlCondition).SubCondtion, out IsDualCondition);
                case ConditionObjects.IS_NOT_NULL:
                case ConditionObjects.IS_NULL:
                    return true ;
                default:
                    return false;
            }
        }
        private Boolean SetFilterRow(SqlConditionObject<Boolean> Filter,
            IList<FilterPart> FilterParts)
        {
            Boolean IsNullTest;
            if (!TestFilterType(Filter, out IsNullTest))
                return false;
            // A detail condition is replaced by its inner condition for parsing, but the wrapper
            // is still handed to FilterPart.
            IDtlSqlCondition Dtl = Filter as IDtlSqlCondition;
            if (Dtl != null)
                Filter = Dtl.SubCondtion;
            SqlConditionObject LS = Filter.GetObjectTreeLeftSide();
            if (LS.GetCorrespondingEnum() != ConditionObjects.SQL_COLUMN)
                return false;
            Object RVO = null;
            // When the flag is set, the right side must be a constant literal, and its value
            // becomes the part's comparison value. Otherwise the value stays null.
            if (IsNullTest)
            {
                SqlConditionObject RS = Filter.GetObjectTreeRightSide();
                if (RS.GetCorrespondingEnum() != ConditionObjects.CONST_LITERAL)
                    return false;
                RVO = RS.GetValueObject();
            }
            SqlConditionObject FilterField = FindDbField(LS, Dtl);
            Type FilterType = Filter.GetType();
            // Generic condition types are stored by their open definition, so parts keep the
            // operation kind without its type argument.
            FilterParts.Add(new FilterPart(FilterField, FilterType.IsGenericType ? FilterType.GetGenericTypeDefinition() : FilterType, RVO, Dtl));
            return true;
        }
        /// <summary>
        /// Looks first for a row whose Conf equals the parsed column name. Only if none exists is
        /// the mapping consulted with the whole expression.
        /// </summary>
        private SqlConditionObject FindDbField(SqlConditionObject LS, OfficeKit.Data.Conditions.IDtlSqlCondition DtlSql)
        {
            String ColumnExpression = (String)LS.GetValueObject();
            String FnValue;
            String MappedName;
            String TableExpression;
            OfficeKit.Shared.DataColumnParser.GetDataColumnFlags(ColumnExpression, out FnValue, out TableExpression);
            // The parsed table part is not used in this lookup.
            DataRow[] SelectResult =
                FilterFields.Select(String.Format("{0} = '{1}'", "Conf", EscapeLiteral(FnValue)));
            // A found mapping replaces FnValue, so the error message below shows the mapped name
            // when the mapping had an entry but found no field.
            if (SelectResult.Length == 0 && NameMapping != null && NameMapping.TryGetValue(ColumnExpression, out MappedName))
            {
                FnValue = MappedName;
                SelectResult =
                    FilterFields.Select(DtlSql == null ?
                    String.Format("{0}='{1}'", "Disp", EscapeLiteral(FnValue)) :
                    String.Format("{0}='{1}' AND {2}='{3}'", "Disp", EscapeLiteral(FnValue), "CRN", EscapeLiteral(DtlSql.DetailRelationName)));
            }
            if (SelectResult.Length == 0)
                throw new ArgumentException(String.Format("Das Filter DbField {1} ist im augenblicklichen Kontext nicht verfügbar!",
                    Environment.NewLine, FnValue));
            // The first match wins when several rows qualify.
            return (SqlConditionObject)SelectResult[0]["DBF"];
        }
        /// <summary>
        /// Doubles single quotes so the value can sit inside a DataTable.Select string literal; for
        /// example, a'b becomes a''b. Null passes through unchanged.
        /// </summary>
        private static String EscapeLiteral(String Value)
        {
            return Value == null ? Value : Value.Replace("'", "''");
        }
        /// <summary>
        /// Does the same walk as SetFilter but appends to the caller's list without clearing it.
        /// </summary>
        public ConditionObjects GetFilterParts(SqlConditionObject<Boolean> Filter, IList<FilterPart> FilterParts)
        {
            return SetFilterImp(Filter, FilterParts);
        }
        public SqlConditionObject<Boolean> GetFilter(ConditionObjects CombinationMode)
        {
            return GetFilter(CombinationMode, FilterParts);
        }
        public SqlConditionObject<Boolean> GetFilter(ConditionObjects CombinationMode, IEnumerable<FilterPart> FilterParts)
        {
            // A negative mode is undone by negating it back. For example, -ANY builds ANY(...)
            // wrapped in NOT.
            if (CombinationMode < ConditionObjects.NONE)
                return new NOT(GetFilter((ConditionObjects)(-(Int32)CombinationMode), FilterParts));
            List<SqlConditionObject<Boolean>> SQLFilterParts = new List<SqlConditionObject<Boolean>>();
            // Passed by reference through every part in order, so each GetOperation can advance
            // one shared counter.
            Int32 ColumnIndex = 0;
            foreach (FilterPart FP in FilterParts)
            {
                try
                {
                    SqlConditionObject<Boolean> part = FP.GetOperation(SessionOwnerTable, ref ColumnIndex);
                    // A part that yields the shared TRUE_BOOL instance (by reference) is left out
                    // of the group.
                    if ((Object)part != (Object)OfficeKit.Data.Conditions.Objects.CONST_LITERAL.TRUE_BOOL)
                        SQLFilterParts.Add(part);
                }
                catch (Exception) { continue; }
            }
            // With no usable parts, ALL or ANY is still built over an empty array.
            switch (CombinationMode)
            {
                case ConditionObjects.ALL:
                    return new ALL(new SqlConditionObjectArray<Boolean>(SQLFilterParts.ToArray()));
                case ConditionObjects.ANY:
                    return new ANY(new SqlConditionObjectArray<Boolean>(SQLFilterParts.ToArray()));
                // NONE is rejected here, so a single-row mode from SetFilter must be turned into
                // ALL or ANY before it is passed in.
                default:
                    throw new ArgumentException("Unbekannter Modus zur Filterkombination!");
            }
        }
    }
}
