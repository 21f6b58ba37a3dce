/*
 * Provides a grid column whose cells hold a double fraction and whose edited text is read as a
 * percentage. OKPercentCell strips the percent sign and any spaces after a leading sign, lets the
 * base parser convert the rest, and divides a double result by 100. OKPercentColumn routes
 * MaxInputLength through its cell template and into existing cells. It also carries the drop-down
 * search settings of IColumnSearchDropDownHandling, which Clone copies to the new column.
 */
namespace IxvoTia.Wo5.GUITools {
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Globalization;
    using System.Text;
    using System.Windows.Forms;
    using IxvoTia.OfficeKit.Krypton.Toolkit;
    using IxvoTia.Wo5.Constants;
    
    [ToolboxBitmap(typeof(OKPercentColumn), "ToolboxBitmaps.KryptonTextBox.bmp")]
    public sealed class OKPercentColumn : DataGridViewColumn, IColumnSearchDropDownHandling {
        /// <summary>
        /// Initializes a new instance of the OKPercentColumn class.
        /// </summary>
        public OKPercentColumn()
            : base(new OKPercentCell()) {
            this.SortMode = DataGridViewColumnSortMode.Automatic;
            this.TextBoxCellTemplate.Style.Alignment = DataGridViewContentAlignment.MiddleRight;
        }

        public override string ToString() {
            StringBuilder sb;
            sb = new StringBuilder(64);
            sb.Append("KryptonDataGridViewTextBoxColumn { Name=");
            sb.Append(Name);
            sb.Append(", Index=");
            sb.Append(Index.ToString(CultureInfo.CurrentCulture));
            sb.Append(" }");
            return sb.ToString();
        }

        // Column attributes and behaviour

        [DefaultValue(typeof(int), "32767")]
        [Category("Behavior")]
        public int MaxInputLength {
            get {
                if (this.TextBoxCellTemplate == null)
                    throw new InvalidOperationException("KryptonDataGridViewTextBoxColumn cell template required");

                return this.TextBoxCellTemplate.MaxInputLength; 
            }

            set {
                // The template is updated so new rows get the length. The loop then updates cells
                // already in the grid, going through SharedRow so the rows stay shared rather than
                // being unshared.
                if (this.MaxInputLength != value) {
                    this.TextBoxCellTemplate.MaxInputLength = value;

                    if (this.DataGridView != null) {
                        // Update all the existing KryptonDataGridViewTextBoxCell cells 
                        // within the column setting the MaxInputLength property.
                        DataGridViewRowCollection rows = this.DataGridView.Rows;
                        int rowCount = rows.Count;
                        for (int r = 0; r < rowCount; r++) {
                            // Cells that are not text box cells come back null from the "as" cast
                            // and are skipped.
                            DataGridViewTextBoxCell dataGridViewCell = rows.SharedRow(r).Cells[Index] as DataGridViewTextBoxCell;
                            
                            if (dataGridViewCell != null) {
                                dataGridViewCell.MaxInputLength = value;
                            }
                        }
                    }
                }
            }
        }

        [DefaultValue(typeof(System.Windows.Forms.DataGridViewColumnSortMode), "Automatic")]
        public new DataGridViewColumnSortMode SortMode {
            get { return base.SortMode; }
            set { base.SortMode = value; }
        }
        
        // Template maintenance

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override DataGridViewCell CellTemplate {
            get { return base.CellTemplate; }
            set {
                if (value != null && !(value is OKPercentCell)) {
                    throw new InvalidCastException("Can only assign a object of type OKPercentCell");
                }

                base.CellTemplate = value;
            }
        }

        private OKPercentCell TextBoxCellTemplate {
            get {
                return (OKPercentCell)CellTemplate;
            }
        }

        #region IColumnSearchDropDownHandling Members

        public bool IsDropDownSearch {
            get { return isDropDownSearch; }
            set { isDropDownSearch = value; }
        }
        /// <summary>
        /// Search is off by default with no trigger; both fields are copied in Clone because the
        /// base clone does not know them.
        /// </summary>
        private bool isDropDownSearch = false;

        public IColumnSearchTrigger SearchTrigger {
            get { return searchTrigger; }
            set { searchTrigger = value; }
        }
        private IColumnSearchTrigger searchTrigger = null;

        #endregion

        public override object Clone() {
            // Get the base clone implementation result.
            object t = base.Clone();

            // Object type?
            if (t is OKPercentColumn) {
                ((OKPercentColumn)t).isDropDownSearch = this.isDropDownSearch;
                ((OKPercentColumn)t).searchTrigger = this.searchTrigger;
            }
            return t;
        }
    }

    public class OKPercentCell : KryptonDataGridViewTextBoxCell {
        /// <summary>
        /// Initializes a new instance of the OKPercentCell class.
        /// </summary>
        public OKPercentCell() { }

        // General appearance properties

        public override Type ValueType { get { return typeof(double); } }

        public override object Clone() {
            // Use base implementation to clone the base properties.
            return base.Clone() as OKPercentCell;
        }

        public override Type FormattedValueType { get { return typeof(string); } }
        
        #region Base Class Members

        protected override object GetFormattedValue(object value, int rowIndex, ref DataGridViewCellStyle cellStyle, TypeConverter valueTypeConverter, TypeConverter formattedValueTypeConverter, DataGridViewDataErrorContexts context) {
            // Only passes through, so display follows the cell style's format; the stored fraction
            // is not multiplied back by 100 here.
            return base.GetFormattedValue(value, rowIndex, ref cellStyle, valueTypeConverter, formattedValueTypeConverter, context);
        }

        public override object ParseFormattedValue(object formattedValue, DataGridViewCellStyle cellStyle, TypeConverter formattedValueTypeConverter, TypeConverter valueTypeConverter) {
            if (formattedValue is string)
                formattedValue = System.Text.RegularExpressions.Regex.Replace((string)formattedValue, @"(\s*%)|((?<=(-|\+))\s*)", string.Empty).Trim();

            // Parse errors are passed on to the grid, so text that does not parse is reported as a data error;
            // an emptied cell stays 0.
            object result = 0.0;

            // Example: "12.5 %" parses to 12.5 under a culture using "." as decimal separator and
            // is returned as 0.125. Empty text makes the catch keep 0.0, which stays 0.
            try {
                result = base.ParseFormattedValue(formattedValue, cellStyle, formattedValueTypeConverter, valueTypeConverter);
            }
            catch { if (!string.Empty.Equals(formattedValue)) throw; }

            if (result is double) {
                double percentResult = (double)result;
                percentResult /= 100.0;

                return percentResult;
            }
            else
                return result;
        }

        #endregion
    }
}
