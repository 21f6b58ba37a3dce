/*
 * Models one row of a grid-based filter editor: a field to search, a comparison operation, a value
 * to compare with, and an optional detail relation. The static constructor fills two shared lookup
 * tables. TypeOperations maps a field category to operation labels and condition types, and
 * DtlTypes lists the match modes for detail rows. The static grid handlers narrow a combo cell's
 * binding source to the current row while it is edited, restore the full list afterwards, and
 * paint the detail-mode cell. ValidateForField snaps the operation to a table entry and drops
 * values that no longer fit. GetOperation turns the finished row into a condition object.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using IxvoTia.OfficeKit.Data.Conditions;
using IxvoTia.OfficeKit.Data.Conditions.Objects;
using IxvoTia.OfficeKit.Data.Conditions.Compare;

using System.Windows.Forms;
using IxvoTia.OfficeKit;

namespace IxvoTia.Wo5.GUITools {
    public sealed class FilterPart {

        /// <summary>
        /// Runs once per type, so every grid and every instance shares the same two tables; the
        /// finally blocks end load mode even if adding a row throws.
        /// </summary>
        static FilterPart() {
            FilterPart.TypeOperations = new DataTable();
            FilterPart.DtlTypes = new System.Data.DataTable();

            TypeOperations.BeginLoadData();

            try {
                TypeOperations.Columns.AddRange(new DataColumn[] {
                    new DataColumn(TO_TypeName, typeof(string)),
                    new DataColumn(TO_Operation, typeof(string)),
                    new DataColumn(TO_ConditionType, typeof(Type))
                });

                // The row with an empty type name is the only one matched when a part has no
                // usable field type. ALL rows are offered for every typed field, and the "
                // "/DBNull pair stands for no operation. Date rows hold closed types such as
                // EQUAL<DateTime>, the other rows open definitions; ValidateForField handles both
                // forms.
                object[][] NewRows = new object[][] {
                    new object[3] { string.Empty, " ", typeof(DBNull) },
                    new object[3] { ALL, " ", typeof(DBNull) },
                    new object[3] { ALL, "ist leer", typeof(ISNULL<>) },
                    new object[3] { ALL, "ist nicht leer", typeof(NOTNULL<>) },
                    new object[3] { TEXT, "gleich", typeof(EQUAL<>) },
                    new object[3] { TEXT, "nicht gleich", typeof(NOTEQUAL<>) },
                    new object[3] { TEXT, "größer", typeof(MORE<>) },
                    new object[3] { TEXT, "größer oder gleich", typeof(MOREOREQUAL<>) },
                    new object[3] { TEXT, "kleiner", typeof(LESS<>) },
                    new object[3] { TEXT, "kleiner oder gleich", typeof(LESSOREQUAL<>) },
                    new object[3] { TEXT, "enthält", typeof(LIKE) },

                    new object[3] { NUMBER, "gleich", typeof(EQUAL<>) },
                    new object[3] { NUMBER, "ungleich", typeof(NOTEQUAL<>) },
                    new object[3] { NUMBER, "größer", typeof(MORE<>) },
                    new object[3] { NUMBER, "größer oder gleich", typeof(MOREOREQUAL<>) },
                    new object[3] { NUMBER, "kleiner", typeof(LESS<>) },
                    new object[3] { NUMBER, "kleiner oder gleich", typeof(LESSOREQUAL<>) },

                    new object[3] { DATE, "genau am", typeof(EQUAL<DateTime>) },
                    new object[3] { DATE, "nicht am", typeof(NOTEQUAL<DateTime>) },
                    new object[3] { DATE, "nach dem", typeof(MORE<DateTime>) },
                    new object[3] { DATE, "genau oder nach dem", typeof(MOREOREQUAL<DateTime>) },
                    new object[3] { DATE, "vor dem", typeof(LESS<DateTime>) },
                    new object[3] { DATE, "genau oder vor dem", typeof(LESSOREQUAL<DateTime>) }
                };

                for (int i = 0; i < NewRows.Length; i++) {
                    TypeOperations.Rows.Add(NewRows[i]);
                }
            }
            finally {
                TypeOperations.EndLoadData();
            }

            DtlTypes.BeginLoadData();
            try {
                DtlTypes.Columns.AddRange(
                    new DataColumn[] {
                        new DataColumn(FilterPart.DT_Display, typeof(string)),
                        new DataColumn(FilterPart.DT_ConditionType, typeof(Type)),
                        new DataColumn(FilterPart.DT_Filter, typeof(bool))
                });

                // The Flt column lets GetDtlTypesFilterForPart show the placeholder to non-detail
                // rows and the two modes to detail rows.
                object[][] newRows = new object[][] {
                    new object[3] { " ", typeof(DBNull), false },
                    new object[3] { "ein(ige)", typeof(DtlCONTAINS<>), true },
                    new object[3] { "alle", typeof(DtlALL<>), true },
                };

                foreach (object[] row in newRows) {
                    DtlTypes.Rows.Add(row);
                }
            }
            finally {
                DtlTypes.EndLoadData();
            }

        }

        /// <summary>
        /// Clears the row-specific filter again after editing, so that combo cells in the other
        /// rows, whose values may fall outside this row's filter, still find their entries in the
        /// shared list.
        /// </summary>
        public static void FilterEditorDataGridView_CellEndEdit(object sender, DataGridViewCellEventArgs e) {



            DataGridView eventSender = (DataGridView)sender;
            DataGridViewComboBoxCell olbComboCell = eventSender[e.ColumnIndex, e.RowIndex] as DataGridViewComboBoxCell;
            if (olbComboCell == null)
                return;
            BindingSource dataSource = olbComboCell.DataSource as BindingSource;
            if (dataSource == null)
                return;

            if (dataSource.DataSource.Equals(FilterPart.TypeOperations) || dataSource.DataSource.Equals(FilterPart.DtlTypes))
                dataSource.RemoveFilter();

            // Repainting the row lets CellPainting re-evaluate the detail-mode cell after the
            // field or operation has changed.
            eventSender.InvalidateRow(e.RowIndex);

            eventSender.ShowCellToolTips = (eventSender.EditingControl == null);
        }

        /// <summary>
        /// Assumes the grid is bound to a BindingList&lt;FilterPart&gt; in which the row index
        /// addresses the edited part.
        /// </summary>
        public static void FilterEditorDataGridView_CellBeginEdit(object sender, DataGridViewCellCancelEventArgs e) {

            DataGridView eventSender = (DataGridView)sender;
            DataGridViewComboBoxCell olbComboCell = eventSender[e.ColumnIndex, e.RowIndex] as DataGridViewComboBoxCell;
            if (olbComboCell == null)
                return;
            BindingSource dataSource = olbComboCell.DataSource as BindingSource;
            if (dataSource == null)
                return;

            if (dataSource.DataSource.Equals(FilterPart.TypeOperations)) {
                FilterPart part = ((BindingList<FilterPart>)eventSender.DataSource)[e.RowIndex];

                // Restricts the operation list to the part's category plus the ALL rows; see the
                // examples at GetTypeOperationsFilterForPart.
                dataSource.Filter = FilterPart.GetTypeOperationsFilterForPart(part);
            }
            else if (dataSource.DataSource.Equals(FilterPart.DtlTypes)) {
                // Narrows the detail-match list to the entries this row's field may choose; a row
                // whose field is no detail field has nothing to choose, its edit is cancelled.
                FilterPart part = ((BindingList<FilterPart>)eventSender.DataSource)[e.RowIndex];
                if (part.IsDtlField)
                    dataSource.Filter = FilterPart.GetDtlTypesFilterForPart(part);
                else
                    e.Cancel = true;
            }

            // Tooltips are hidden while an edit is running and restored in CellEndEdit.
            if (!e.Cancel)
                eventSender.ShowCellToolTips = false;
         }

        public static void FilterEditorDataGridView_CellPainting(object sender, DataGridViewCellPaintingEventArgs e) {
            // Default painting stays in effect unless one of the branches below sets Handled.
            e.Handled = false;
            
            // Header cells have negative indices and have no FilterPart behind them.
            if (e.RowIndex < 0 || e.ColumnIndex<0) {
                return;
            }

            DataGridView eventSender = (DataGridView) sender;
            DataGridViewComboBoxCell olbComboCell = eventSender[e.ColumnIndex, e.RowIndex] as DataGridViewComboBoxCell;
            if (olbComboCell == null)
                return;
            BindingSource dataSource = olbComboCell.DataSource as BindingSource;
            if (dataSource == null)
                return;
            if (dataSource.DataSource.Equals(FilterPart.DtlTypes)) {
                FilterPart part = ((BindingList<FilterPart>)eventSender.DataSource)[e.RowIndex];

                // For a row without a detail relation only the background and border are drawn, so
                // the mode cell looks empty, and the tooltip explains why.
                if (!part.IsDtlField) {
                    using (Brush gridBrush = new SolidBrush(e.CellStyle.BackColor))
                        e.Graphics.FillRectangle(gridBrush, e.CellBounds);

                    e.Paint(e.CellBounds, DataGridViewPaintParts.Border);
                    e.Handled = true;
                    olbComboCell.ToolTipText = "für diesen Vergleich nicht verfügbar";
                    return;
                } else if (!olbComboCell.IsInEditMode) {
                    using (Brush gridBrush = new SolidBrush(e.CellStyle.BackColor))
                        e.Graphics.FillRectangle(gridBrush, e.CellBounds);

                    e.Paint(e.CellBounds, DataGridViewPaintParts.Border);

                    // The text area is the cell bounds minus the padding; for example X=10, width
                    // 100, left padding 2 and right padding 3 give X=12 and width 95.
                    Rectangle paintArea =
                        new Rectangle(e.CellBounds.X + e.CellStyle.Padding.Left,
                            e.CellBounds.Y + e.CellStyle.Padding.Top,
                           e.CellBounds.Width - (e.CellStyle.Padding.Left + e.CellStyle.Padding.Right),
                           e.CellBounds.Height - (e.CellStyle.Padding.Top + e.CellStyle.Padding.Bottom));

                    using (Brush fontBrush = new SolidBrush(e.CellStyle.ForeColor)) {
                        e.Graphics.DrawString((string)e.FormattedValue, e.CellStyle.Font, fontBrush, paintArea);
                    }
                    e.Handled = true;
                    olbComboCell.ToolTipText = "Die Bedingung dieser Zeile wird in Details angewendet. Sie muss zutreffen sein für " + e.FormattedValue + (" Details.");
                }
                else {
                    olbComboCell.ToolTipText = "";
                }
            }
        }

        /// <summary>
        /// Produces "Flt=True" for a detail row and "Flt=False" otherwise, which the DataTable
        /// expression parser reads as boolean literals.
        /// </summary>
        private static string GetDtlTypesFilterForPart(FilterPart FilterPart) {
            return string.Format("{0}={1}", FilterPart.DT_Filter, FilterPart.IsDtlField);
        }

        /// <summary>
        /// A part counts as a detail field only while it holds a relation name.
        /// </summary>
        private bool IsDtlField {
            get {
                return (_dtlRel != null);
            }
        }

        /// <summary>
        /// For a string field this gives "(TypeName='Text') OR (TypeName='ALL')". With no field
        /// type both sides become '', so only the blank placeholder row matches.
        /// </summary>
        internal static string GetTypeOperationsFilterForPart(FilterPart FilterPart) {
            return string.Format("({0}='{1}') OR ({0}='{2}')",
                FilterPart.TO_TypeName, FilterPart.FunctionType,
                string.IsNullOrEmpty(FilterPart.FunctionType) ? string.Empty : ALL);
        }

        /// <summary>
        /// Relation name of a detail field; set by the constructor or by ValidateForField, and
        /// cleared for non-detail parts.
        /// </summary>
        private string _dtlRel = null;

        #region Constants
        public const string DT_Display = "Dsp";//keep short or words will be cut
        public const string DT_ConditionType = "CdT";//keep short or words will be cut
        public const string DT_Filter = "Flt";

        
        private const string TEXT = "Text";
        private const string NUMBER = "Zahl";
        private const string DATE = "Datum";
        private const string UNSORTABLE = "Unsortable";
        private const string ALL = "ALL";
        private const string TO_TypeName = "TypeName";
        public const string TO_Operation = "Funktion";
        public const string TO_ConditionType = "FncType";
        #endregion
        #region Properties
        /// <summary>
        /// Shared by all instances and grids; the handlers compare binding sources against these
        /// references to see which column is being edited.
        /// </summary>
        internal static DataTable TypeOperations;

        internal static DataTable DtlTypes;

        /// <summary>
        /// Null means "not chosen yet"; the DtlVglType getter then fills in a default.
        /// </summary>
        private Type _DtlVglType = null;

        private SqlConditionObject _FilterField;
        
        public FilterPart() { 
        }

        /// <summary>
        /// LIKE values are stored without '*' and GetOperation adds the wildcards back. The detail
        /// mode is kept as the open definition of DtlSql's type. Validation runs as a child field
        /// exactly when DtlSql is given, and because no Relation is passed, the relation name from
        /// DtlSql is kept.
        /// </summary>
        public FilterPart(SqlConditionObject FilterField, Type OperationGenericTypeDefinition, object Value, IDtlSqlCondition DtlSql = null)
            :this() {
            this._Value = (OperationGenericTypeDefinition == typeof(LIKE)) ? ((string)Value).Replace("*", "") : Value;
            this.Operation = OperationGenericTypeDefinition;
            this.FilterField = FilterField;
            this._DtlVglType = (DtlSql != null) ? DtlSql.GetType().GetGenericTypeDefinition() : null;
            this._dtlRel = (DtlSql != null) ? DtlSql.DetailRelationName : null;
            ValidateForField(DtlSql != null);
        }

        public Type DtlVglType {
            get {
                // The default is computed on first read: DtlCONTAINS<> for detail rows and DBNull
                // otherwise. Setting null makes the next read choose the default again.
                if (_DtlVglType == null) {
                    _DtlVglType = (IsDtlField) ? typeof(DtlCONTAINS<>) : typeof(DBNull);
                }
                return _DtlVglType;
            }
            set {
                _DtlVglType = value;
            }
        }

        internal void ValidateForField(bool isChildRelationField = false, DataRelation Relation = null) {
            // Picks the rows allowed for this part's category in label order; matching[0] is the
            // fallback if no row equals the current operation.
            DataRow[] matching = TypeOperations.Select(FilterPart.GetTypeOperationsFilterForPart(this), TO_Operation);

            Type CandidateOperation = matching[0][TO_ConditionType] as Type;

            if (Operation != null) {

                // For an open Operation, rows holding open definitions or DBNull are compared
                // directly. For a closed row such as EQUAL<DateTime>, the operation is first
                // closed over FieldType. If closing fails for a DateTime field it is retried with
                // DateOffsetExtra; any other failure is rethrown.
                if (Operation.IsGenericTypeDefinition) {
                    foreach (DataRow matchRow in matching) {
                        Type Candidate = matchRow[TO_ConditionType] as Type;

                        if (Candidate == null || Candidate == typeof(DBNull) || Candidate.IsGenericTypeDefinition) {
                            if (object.Equals(Candidate, Operation)) {
                                CandidateOperation = Candidate;
                                break;
                            }

                        }
                        else {
                            Type comparePart;
                            try {
                                comparePart = Operation.MakeGenericType(FieldType);
                            }
                            catch (Exception) {
                                if (FieldType == typeof(DateTime)) {
                                    comparePart = Operation.MakeGenericType(typeof(DateOffsetExtra));
                                }
                                else
                                    throw;
                            }

                            if (Candidate.Equals(comparePart)) {
                                CandidateOperation = Candidate;
                                break;
                            }
                        }
                    }
                }
                else {
                    // For a closed or non-generic Operation, LIKE, DBNull and the closed date rows
                    // compare directly. Open rows compare with the operation's generic definition,
                    // so EQUAL<int> on a number field matches the EQUAL<> row.
                    foreach (DataRow matchRow in matching) {
                        Type Candidate = matchRow[TO_ConditionType] as Type;
                        if (Candidate == null || !Candidate.IsGenericTypeDefinition) {
                            if (object.Equals(Candidate, Operation)) {
                                CandidateOperation = Candidate;
                                break;
                            }
                        }
                        else {
                            Type comparePart = (Operation.IsGenericType) ? Operation.GetGenericTypeDefinition() : Operation;

                            if (Candidate.Equals(comparePart)) {
                                CandidateOperation = Candidate;
                                break;
                            }
                        }
                    }
                }
            }

            // If nothing matched, the part falls back to the first allowed row.
            this.Operation = CandidateOperation;

            // A stored value is dropped when no operation is left, or when its runtime type no
            // longer equals ValueType, for example after switching from a number to a text field.
            if (_Value != null)
                if (Operation == null || Operation == typeof(DBNull) || _Value.GetType() != ValueType) {
                    this.Value = null;
                }

            #region detail
            // A non-detail part loses its relation and its mode returns to the lazy default. A
            // child field given a Relation takes that relation's name, and a DBNull mode is
            // cleared so the getter later yields DtlCONTAINS<>. A child field without a Relation
            // keeps its current detail settings.
            if (!isChildRelationField) {
                this._dtlRel = null;
                this.DtlVglType = null;
            }
            else if (Relation != null) {
                this._dtlRel = Relation.RelationName;
                if (this._DtlVglType == typeof(DBNull)) {
                    this._DtlVglType = null;
                    
                }
            }
            #endregion
        }
        /// <summary>
        /// Type of field that is about to be searched for, NOT the value type for grid compare-field
        /// </summary>
        public SqlConditionObject FilterField {
            get { return _FilterField; }
            set {
                // The setter only stores the reference; it does not re-validate the operation or
                // value, so ValidateForField has to be called after a field change.
                if (_FilterField != value) {
                    _FilterField = value;
                }
            }
        }


        /// <summary>
        /// Returns the first generic argument of the field's runtime type, so a field of type
        /// DBFIELD&lt;int&gt; yields int. It returns null when there is no field or the field type
        /// is not generic.
        /// </summary>
        private System.Type FieldType {
            get {
                if (this._FilterField == null) {
                    return null;
                }

                Type t = _FilterField.GetType();
                if (!t.IsGenericType)
                    return null;

                return t.GetGenericArguments()[0];
            }
        }

        /// <summary>
        /// Uses the two types reported by SqlConditionAnalysis. If they are equal, the field type
        /// is used, provided the reported type is null or accepts it; otherwise an exception is
        /// thrown. If they differ, the detail type wins when present, else the plain type. It
        /// returns null without an operation or when the analysis fails.
        /// </summary>
        public System.Type ValueType {
            get {
                if (this.Operation == null) {
                    return null;
                }

                Type vglType = null;
                Type dtlvglType = null;
                if (SqlConditionAnalysis.GetSqlConditionTypes(this.Operation, out vglType, out dtlvglType)) {
                    if (dtlvglType == vglType) {
                        //equal
                        if (vglType == null || vglType.IsAssignableFrom(FieldType))
                            return FieldType;
                        else
                            throw new InvalidOperationException("Operationstyp ist für das gegebene Feld nicht gültig!");
                    }
                    else if (dtlvglType != null) {
                        return dtlvglType;
                    }
                    else {
                        return vglType;
                    }
                }
                else
                    return null;
            }
        }

        private string FunctionType {
            get {
                Type FieldType = this.FieldType;

                if (FieldType == null) {
                    return string.Empty;
                }
                
                // Matches on Type.Name only. Boolean maps to "Unsortable", which has no rows of
                // its own, so it gets only the ALL operations; any unlisted type gets just the
                // blank placeholder.
                switch (FieldType.Name) {
                    case "String":
                        return TEXT;
                    case "Byte":
                    case "Int32":
                    case "Int64":
                    case "Int16":
                    case "UInt32":
                    case "UInt64":
                    case "UInt16":
                    case "Integer":
                    case "Double":
                    case "Single":
                    case "Decimal":
                        return NUMBER;
                    case "DateTime":
                        return DATE;
                    case "Boolean":
                        return UNSORTABLE;
                    default:
                        return string.Empty;
                }
            }
        }

        /// <summary>
        /// DBNull, not null, marks "no operation chosen", the same value the placeholder rows
        /// carry.
        /// </summary>
        private System.Type _OperationType = typeof(DBNull);

        public System.Type Operation {
            get {
                return _OperationType;
            }
            set {
                _OperationType = value;
            }
        }

        object _Value = null;
        /// <summary>
        /// Dates are shown as short dates in the current culture. Setting null clears the value.
        /// When ValueType is null the assignment is ignored, and an empty string clears the value
        /// for any non-string type. Other text is parsed into ValueType, so "12" becomes the int 12
        /// for a number field.
        /// </summary>
        public string Value {
            get {
                if (_Value == null)
                    return string.Empty;

                if (_Value is DateTime) {
                    return ((DateTime)_Value).ToShortDateString();
                }

                return _Value.ToString();
            }
            set {
                if (value == null) {
                    _Value = null;
                }
                else {
                    Type ValueType = this.ValueType;
                    if (ValueType != null) {
                        if (value == string.Empty && ValueType != typeof(string)) {
                            _Value = null;
                            return;
                        }

                        if (ValueType == typeof(DateOffset)) {
                            _Value = DateOffset.Parse(value);
                        }
                        else if (ValueType == typeof(DateOffsetExtra)) {
                            _Value = DateOffsetExtra.Parse(value);
                        }
                        else
                            _Value = Convert.ChangeType(value, ValueType);
                    }

                }

            }

        }
        #endregion
        #region Public Methods
        /// <summary>
        /// Throws if no field, no operation, or a missing value where one is needed. An open
        /// operation is closed over the field type, and a detail field compares its AsDBFIELD form.
        /// A detail row is then wrapped in its mode type, joined through the relation on a helper
        /// column.
        /// </summary>
        public SqlConditionObject<bool> GetOperation(string SessionID, ref int HelperCount)     
        {
            if (this.FieldType == null) {
                throw new NullReferenceException("Kein Feld ausgewählt!");
            }

            if (this.Operation == null || Operation == typeof(DBNull)) {
                throw new NullReferenceException("Keine Funktion ausgewählt!");
            }


            bool IsFieldTest = this.IsFieldTest(Operation);
            if (_Value == null && !IsFieldTest) {
                throw new NullReferenceException("Vergleichswert wurde nicht gesetzt!");
            }

            Type CompareType = Operation;

            if (CompareType.IsGenericTypeDefinition) {
                // Closes an open definition such as EQUAL<> over the field type, giving EQUAL<int>
                // for an int field; closed types such as LIKE or EQUAL<DateTime> are used as they
                // are.
                CompareType = Operation.MakeGenericType(FieldType);
            }

            SqlConditionObject<bool> compareObject;

            SqlConditionObject SearchField = FilterField;

            if (IsDtlField) {
                SearchField = ((IRELATEDFIELD)FilterField).AsDBFIELD; 
            }

            if (!IsFieldTest) {
                Type literalOpGenericType = typeof(LITERAL<>);
                Type literalIdentType = literalOpGenericType.MakeGenericType(ValueType);

                object search_value = this._Value;
                //attach wildcards if applicable
                if (CompareType == typeof(LIKE)) {
                    // For example, "a*b" is stored as "ab" and searched as "*ab*".
                    search_value = "*" + ((string)search_value).Replace("*", "") + "*"; //do NOT USE lower case as sql server is not case sensitive by default and therefor % in like enough for ignoring the case
                }

                object value = Activator.CreateInstance(literalIdentType,
                    search_value);
                 compareObject = (SqlConditionObject<bool>)Activator.CreateInstance(CompareType,
                        SearchField,
                        value);
            }
            else {
                // ISNULL and NOTNULL are built from the field alone, without a literal.
                compareObject = (SqlConditionObject<bool>)Activator.CreateInstance(CompareType, SearchField);
            }

            if (IsDtlField) {
                string helperIdentPattern = "__FS{0}{1}";
                // The helper name joins "__FS", the session ID and the counter, and then the
                // counter is incremented. With session "A1" and count 3 the name is "__FSA13" and
                // the count becomes 4, so each call in one session gets a distinct name.
                string helperIdent = string.Format(helperIdentPattern, SessionID, HelperCount++);
                RELATEDFIELD<int> relatedIdentPart = new RELATEDFIELD<int>(((IRELATEDFIELD)FilterField).Relation, new DBFIELD<int>(helperIdent));

                // Assumes DtlVglType holds an open generic definition such as DtlALL<>.
                var DtlType = DtlVglType.MakeGenericType(FieldType);

                compareObject = (SqlConditionObject<bool>)Activator.CreateInstance(DtlType, relatedIdentPart, compareObject);
            }

            return compareObject;
        }

        private bool IsFieldTest(Type type) {
            // Only the open ISNULL<> and NOTNULL<> definitions count as tests that need no
            // comparison value.
            if (type == typeof(ISNULL<>) || type == typeof(NOTNULL<>)) {
                return true;
            }
            else {
                return false;
            }
        }


        #endregion
    }
}
