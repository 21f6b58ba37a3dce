/*
 * Defines a grid column whose cells hold DateTime values, show them as text through a per-cell
 * composite format, and are edited with OKDateEditingControl. OKDateColumn owns the OKDateCell
 * template and a ReferenceDate. When the grid begins an edit, OKDateCell.InitializeEditingControl
 * hands that ReferenceDate to the editing control and hooks the control's validation onto the
 * grid. DetachEditingControl unhooks it again. On the way back, empty text becomes DBNull and any
 * other text goes through the base cell's parsing.
 */
using System;
using System.Text;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Design;
using System.ComponentModel;
using System.Globalization;
using IxvoTia.OfficeKit.Krypton.Toolkit;

namespace IxvoTia.Wo5.GUITools
{
    /// <summary>
    ///Beinhaltet Zellen wie Currency mit parsen / formatierung von Datums-
    ///angaben
    ///</summary>
    [ToolboxBitmap(typeof(OKDateColumn), "ToolboxBitmaps.KryptonTextBox.bmp")]
    public sealed class OKDateColumn : DataGridViewColumn
    {

        DateTime _ReferenceDate = DateTime.MinValue;

        public OKDateColumn()
            : base(new OKDateCell())
        {
            this.SortMode = DataGridViewColumnSortMode.Automatic;
            // New cells are cloned from this template, so they take the centered alignment.
            this.TextBoxCellTemplate.Style.Alignment = DataGridViewContentAlignment.MiddleCenter;
        }

        /// <summary>
        /// Produces text such as OKDateColumn { Name=Start, Index=2 }, with the index written in
        /// the current culture.
        /// </summary>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder(64);
            sb.Append("OKDateColumn { Name=");
            sb.Append(this.Name);
            sb.Append(", Index=");
            sb.Append(this.Index.ToString(CultureInfo.CurrentCulture));
            sb.Append(" }");
            return sb.ToString();
        }

        [DefaultValue(typeof(int), "32767")]
        [Category("Behavior")]
        public int MaxInputLength
        {
            get
            {
                // The getter throws when no template is set, and the setter calls the getter
                // first, so both need a template.
                if (this.TextBoxCellTemplate == null)
                {
                    throw new InvalidOperationException("OKDateTimeColumn cell template required");
                }
                return this.TextBoxCellTemplate.MaxInputLength;
            }
            set
            {
                if (this.MaxInputLength != value)
                {
                    this.TextBoxCellTemplate.MaxInputLength = value;
                    if (this.DataGridView != null)
                    {
                        // Update each of the cells' MaxInputLength properties 
                        DataGridViewRowCollection dataGridViewRows = this.DataGridView.Rows;
                        int rowCount = dataGridViewRows.Count;
                        for (int rowIndex = 0; rowIndex < rowCount; rowIndex++)
                        {
                            // SharedRow reads rows without unsharing them; cells in this column
                            // that are not text-box cells are skipped.
                            DataGridViewRow dataGridViewRow = dataGridViewRows.SharedRow(rowIndex);
                            DataGridViewTextBoxCell dataGridViewCell = dataGridViewRow.Cells[this.Index] as DataGridViewTextBoxCell;
                            if (dataGridViewCell != null)
                            {
                                dataGridViewCell.MaxInputLength = value;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Re-declared only to attach the Automatic default, which matches what the constructor
        /// sets, so the designer does not write it out.
        /// </summary>
        [DefaultValue(typeof(DataGridViewColumnSortMode), "Automatic")]
        public new DataGridViewColumnSortMode SortMode
        {
            get
            {
                return base.SortMode;
            }
            set
            {
                base.SortMode = value;
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public override DataGridViewCell CellTemplate
        {
            get
            {
                return base.CellTemplate;
            }
            set
            {
                // Null is accepted and any other cell type throws, which keeps the cast in
                // TextBoxCellTemplate from failing.
                if (value != null && !(value is OKDateCell))
                {
                    throw new InvalidCastException("Can only assign a object of type OKDateTimeCell");
                }
                base.CellTemplate = value;
            }
        }

        private OKDateCell TextBoxCellTemplate
        {
            get
            {
                // Returns null when CellTemplate is null.
                return (OKDateCell)this.CellTemplate;
            }
        }


        public override object Clone()
        {
            // ReferenceDate is copied explicitly because it is declared in this class.
            object result = base.Clone();
            if (result is OKDateColumn)
            {
                ((OKDateColumn)result)._ReferenceDate = this._ReferenceDate;
            }
            return result;
        }


        public DateTime ReferenceDate
        {
            get { return this._ReferenceDate; }
            set { this._ReferenceDate = value; }
        }
    }


    public class OKDateCell : KryptonDataGridViewTextBoxCell
    {
        /// <summary>
        /// Composite format applied by GetFormattedValue, where {0:d} gives the current culture's
        /// short date pattern. A text without {0} would show that same text for every date, and
        /// unbalanced braces make string.Format throw FormatException.
        /// </summary>
        private string _DateFormat = "{0:d}";

        public OKDateCell()
            : base()
        {

        }


        public override Type ValueType
        {
            get { return typeof(DateTime); }
        }


        public override Type FormattedValueType
        {
            get { return typeof(string); }
        }


        protected override object GetFormattedValue(object value, int rowIndex, ref DataGridViewCellStyle cellStyle, TypeConverter valueTypeConverter, TypeConverter formattedValueTypeConverter, DataGridViewDataErrorContexts context)
        {
            if (value is DateTime)
            {
                // Only DateTime values are turned into text here; null, DBNull and other values
                // reach the base formatting unchanged.
                value = string.Format(CultureInfo.CurrentCulture, this.DateFormat, value);
            }
            return base.GetFormattedValue(value, rowIndex, ref cellStyle, valueTypeConverter, formattedValueTypeConverter, context);
        }


        public override object ParseFormattedValue(object formattedValue, DataGridViewCellStyle cellStyle, TypeConverter formattedValueTypeConverter, TypeConverter valueTypeConverter)
        {
            // A cleared cell stores DBNull rather than a DateTime. This path also receives the
            // null that OKDateEditingControl reports for unparsable text.
            if (formattedValue == null || string.IsNullOrEmpty(formattedValue.ToString()))
            {
                return DBNull.Value;
            }
            return base.ParseFormattedValue(formattedValue, cellStyle, formattedValueTypeConverter, valueTypeConverter);
        }


        public string DateFormat
        {
            get
            {
                return this._DateFormat;
            }
            set
            {
                this._DateFormat = value;
            }
        }


        public override Type EditType
        {
            get
            {
                return typeof(OKDateEditingControl);
            }
        }

        public override void InitializeEditingControl(int rowIndex, object initialFormattedValue, DataGridViewCellStyle dataGridViewCellStyle)
        {
            base.InitializeEditingControl(rowIndex, initialFormattedValue, dataGridViewCellStyle);
            if (DataGridView != null && DataGridView.EditingControl != null)
            {
                // The casts below require the editing control to be an OKDateEditingControl, as
                // EditType declares, and the owning column to be an OKDateColumn; a cell in any
                // other column type throws InvalidCastException.
                DataGridView.EditingControl.Text = initialFormattedValue as string;

                OKDateBox ctl = (OKDateBox)DataGridView.EditingControl;
                ctl.DateReference = ((OKDateColumn)OwningColumn).ReferenceDate;

                // OKGridBase grids get the handler on CellPreValidating and other grids on
                // CellValidating. DetachEditingControl repeats this test, so it removes the
                // handler from the same event.
                if (DataGridView is OKGridBase)
                {
                    ((OKGridBase)DataGridView).CellPreValidating += new DataGridViewCellValidatingEventHandler(((OKDateEditingControl)DataGridView.EditingControl).DGVCell_Validating);
                }
                else
                {
                    DataGridView.CellValidating += new DataGridViewCellValidatingEventHandler(((OKDateEditingControl)DataGridView.EditingControl).DGVCell_Validating);
                }
                // Focus goes to the inner text box so that typing starts there.
                if (!DataGridView.EditingControl.Focused)
                {
                    ((OKDateEditingControl)DataGridView.EditingControl).TextBox.Focus();
                }
            }
        }


        public override void DetachEditingControl()
        {
            // A freshly created delegate still removes the earlier one, because delegates compare
            // by target and method.
            if (DataGridView is OKGridBase)
            {
                ((OKGridBase)DataGridView).CellPreValidating -= new DataGridViewCellValidatingEventHandler(((OKDateEditingControl)DataGridView.EditingControl).DGVCell_Validating);
            }
            else
            {
                DataGridView.CellValidating -= new DataGridViewCellValidatingEventHandler(((OKDateEditingControl)DataGridView.EditingControl).DGVCell_Validating);
            }
            base.DetachEditingControl();
        }
    }
}
