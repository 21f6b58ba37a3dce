/*
 * Shows, in a grid column, a value taken from a row of a separate DataTable that is found by the
 * grid row's key, and writes edits back into that row. The column stores none of this itself: its
 * ValueColumnName, Expression, SourceTable and ReadOnly properties read and write the cell
 * template, and Clone carries those fields from one cell to another. The second constructor binds
 * the column to the key's property and builds a filter with a {0} slot. Each cell's GetValue and
 * SetValue fill that slot with the row's key, run DataTable.Select and use the value column of the
 * first matching row.
 */
namespace IxvoTia.Wo5.GUITools {
    using System;
    using System.ComponentModel;
    using System.Data;
    using System.Text;
    using System.Windows.Forms;
    using IxvoTia.OfficeKit.Krypton.Toolkit;

    public sealed class OKIntegratedDetailColumn : DataGridViewColumn {
        /// <summary>
        /// Initializes a new instance of the OKIntegratedDetailColumn class.
        /// </summary>
        public OKIntegratedDetailColumn()
            : base(new OKIntegratedDetailCell()) {
            this.SortMode = DataGridViewColumnSortMode.NotSortable;
            // TextBoxCellTemplate casts the template passed to the base constructor, so this style
            // is set on the cell that later cells are copied from.
            this.TextBoxCellTemplate.Style.Alignment = DataGridViewContentAlignment.MiddleRight;
        }

        /// <summary>
        /// Initializes a new instance of the OKIntegratedDetailColumn class.
        /// </summary>
        public OKIntegratedDetailColumn(string HeaderText, DataGridViewColumn KeyColumn, DataColumn FilterColumn, int FilterKey, DataColumn DisplayDataColumn, DataRelation KeyDisplayRelation)
            : this() {
            this.HeaderText = HeaderText;
            // The cell's underlying bound value is therefore the key, not the displayed detail
            // value; GetValue and SetValue read it through base.GetValue to find the detail row.
            this.DataPropertyName = KeyColumn.DataPropertyName;
            this.SourceTable = DisplayDataColumn.Table;
            this.ValueColumnName = DisplayDataColumn.ColumnName;
            // The "{0}" argument is inserted as literal text, leaving a placeholder for the key.
            // Example: key property ArticleId, filter column LangId and FilterKey 2 give
            // "[ArticleId]={0} AND [LangId]=2", which becomes "[ArticleId]=17 AND [LangId]=2" for
            // a row whose key is 17.
            this.Expression = string.Format("[{0}]={1} AND [{2}]={3}", KeyColumn.DataPropertyName, "{0}", FilterColumn.ColumnName, FilterKey);
        }

        public override string ToString() {
            StringBuilder sb;
            sb = new StringBuilder(64);
            sb.Append("OKIntegratedDetailColumn { Name=");
            sb.Append(Name);
            sb.Append(", Index=");
            sb.Append(Index.ToString(System.Globalization.CultureInfo.CurrentCulture));
            sb.Append(" }");
            return sb.ToString();
        }

        // Column attributes and behaviour

        [DefaultValue(DataGridViewColumnSortMode.NotSortable)]
        public new DataGridViewColumnSortMode SortMode {
            get { return base.SortMode; }

            set { base.SortMode = value; }
        }

        // Template maintenance

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override DataGridViewCell CellTemplate {
            get { return base.CellTemplate; }

            set {
                // Null is let through to clear the template; any other type is rejected, which
                // keeps the cast in TextBoxCellTemplate from failing.
                if (value != null && !(value is OKIntegratedDetailCell)) {
                    throw new InvalidCastException("Can only assign a object of type OKIntegratedDetailCell");
                }

                base.CellTemplate = value;
            }
        }

        [Category("Behavior")]
        public string ValueColumnName {
            get {
                if (this.TextBoxCellTemplate == null)
                    throw new InvalidOperationException("DataGridViewTextBoxColumn cell template required");

                return this.TextBoxCellTemplate.ValueColumnName; 
            }
            set {
                // The comparison goes through the getter, so assigning while no template is set
                // throws the same InvalidOperationException as reading.
                if (this.ValueColumnName != value) {
                    this.TextBoxCellTemplate.ValueColumnName = value;
                }
            }
        }

        [Category("Behavior")]
        public string Expression {
            get {
                if (this.TextBoxCellTemplate == null)
                    throw new InvalidOperationException("DataGridViewTextBoxColumn cell template required");

                return this.TextBoxCellTemplate.Expression;
            }
            set {
                if (this.Expression != value) {
                    this.TextBoxCellTemplate.Expression = value;
                }
            }
        }

        [Category("Behavior"), DefaultValue(null)]
        public DataTable SourceTable {
            get {
                if (this.TextBoxCellTemplate == null)
                    throw new InvalidOperationException("DataGridViewTextBoxColumn cell template required");

                return this.TextBoxCellTemplate.SourceTable;
            }
            set {
                if (this.SourceTable != value) {
                    this.TextBoxCellTemplate.SourceTable = value;
                }
            }
        }

        /// <summary>
        /// The value read here already includes the detail column's own ReadOnly flag, because the
        /// cell's ReadOnly combines both.
        /// </summary>
        public override bool ReadOnly {
            get {
                if (this.TextBoxCellTemplate == null)
                    throw new InvalidOperationException("DataGridViewTextBoxColumn cell template required");

                return this.TextBoxCellTemplate.ReadOnly;
            }

            set {
                if (this.ReadOnly != value) {
                    this.TextBoxCellTemplate.ReadOnly = value;
                }
            }
        }

        private OKIntegratedDetailCell TextBoxCellTemplate {
            get {
                return (OKIntegratedDetailCell)CellTemplate;
            }
        }
    }

    public class OKIntegratedDetailCell : KryptonDataGridViewTextBoxCell {
        private string _ValueColumnName;
        private DataColumn _ValueColumn;
        private DataTable _SourceTable;
        private string _Expression;

        public OKIntegratedDetailCell()
            : base() {
        }

        public override object Clone() {
            // Use base implementation to clone the base properties.
            OKIntegratedDetailCell cell = base.Clone() as OKIntegratedDetailCell;

            if (cell != null) {
                cell._ValueColumnName = this._ValueColumnName;
                // Copies the cached column, if any; otherwise the clone resolves it on first use.
                cell._ValueColumn = this._ValueColumn;
                cell._SourceTable = this._SourceTable;
                cell._Expression = this._Expression;
            }

            return cell;
        }

        // General appearance properties

        public override Type ValueType { get { return this.ValueColumn != null ? this.ValueColumn.DataType : base.ValueType; } }
        public override Type FormattedValueType { get { return typeof(string); } }
        public override bool ReadOnly {
            // A cell counts as read-only when either its own flag or the looked-up DataColumn is
            // read-only.
            get { return base.ReadOnly || (this.ValueColumn != null && this.ValueColumn.ReadOnly); }
            // The combined value is what gets stored, so once the detail column reports read-only,
            // base.ReadOnly stays true even if SourceTable or ValueColumnName later changes.
            set { base.ReadOnly = value || (this.ValueColumn != null && this.ValueColumn.ReadOnly); }
        }

        internal string ValueColumnName {
            get { return this._ValueColumnName; }
            set {
                // A new name drops the cached column so it is resolved again. Setting SourceTable
                // clears the cache as well.
                if (this._ValueColumnName != value) {
                    this._ValueColumnName = value;
                    this._ValueColumn = null;
                }
            }
        }

        private DataColumn ValueColumn {
            get {
                // Resolved on first use. Stays null if there is no SourceTable or it has no column
                // of that name.
                if (this._ValueColumn == null && this.SourceTable != null) {
                    // DataColumnCollection returns null for a name it does not contain, so the
                    // lookup is retried on each access until a matching column is found.
                    this._ValueColumn = this.SourceTable.Columns[this.ValueColumnName];
                }
                return this._ValueColumn;
            }
        }

        public DataTable SourceTable {
            get {
                return this._SourceTable;
            }
            set {
                if (this._SourceTable != value) {
                    this._SourceTable = value;
                    // Clearing the cache makes the next ValueColumn access look the column up by
                    // name in the new table.
                    this._ValueColumn = null;
                }
            }
        }

        public string Expression {
            get {
                return this._Expression;
            }
            set {
                this._Expression = value;
            }
        }

        /// <summary>
        /// Returns the detail value rather than the bound key. A missing table or a null or DBNull
        /// key gives an empty string, as does a key with no matching row. Otherwise the key
        /// replaces {0} in Expression and only the first selected row is read.
        /// </summary>
        protected override object GetValue(int rowIndex) {
            object nValue = base.GetValue(rowIndex);
            if (this.SourceTable == null || nValue == null || nValue == DBNull.Value) {
                return string.Empty;
            }
            DataRow[] rows = this.SourceTable.Select(string.Format(this.Expression, nValue));
            if (rows.Length == 0) {
                return string.Empty;
            }

            return rows[0][this.ValueColumn];
        }

        public override object ParseFormattedValue(object formattedValue, DataGridViewCellStyle cellStyle, TypeConverter formattedValueTypeConverter, TypeConverter valueTypeConverter) {
            // The passed converters are replaced by those for string and for the detail column's
            // type, so edited text is parsed into the looked-up column's type rather than the
            // key's.
            formattedValueTypeConverter = TypeDescriptor.GetConverter(this.FormattedValueType);
            valueTypeConverter = TypeDescriptor.GetConverter(this.ValueType);
            return base.ParseFormattedValue(formattedValue, cellStyle, formattedValueTypeConverter, valueTypeConverter);
        }

        /// <summary>
        /// Writes into the detail table, not the grid's data source, and returns false when nothing
        /// was stored. That happens when there is no key, when the cell is read-only, when there is
        /// no SourceTable, or when no row matches.
        /// </summary>
        protected override bool SetValue(int rowIndex, object value) {
            object nValue = base.GetValue(rowIndex);
            if (nValue == null || nValue == DBNull.Value) {
                return false;
            }
            if (this.ReadOnly) {
                return false;
            }
            if (this.SourceTable == null) {
                return false;
            }

            DataRow[] rows = this.SourceTable.Select(string.Format(this.Expression, nValue));
            if (rows.Length == 0) {
                return false;
            }

            // Only the first row matching the filter is changed, the same row GetValue displays.
            rows[0][this.ValueColumn] = value;
            return true;
        }

        public override Type EditType {
            get {
                return base.EditType;
            }
        }

        public override void InitializeEditingControl(int rowIndex, object initialFormattedValue, DataGridViewCellStyle dataGridViewCellStyle) {
            // Set the value of the editing control to the current cell value.
            base.InitializeEditingControl(rowIndex, initialFormattedValue, dataGridViewCellStyle);
        }
    }
}
