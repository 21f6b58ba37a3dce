/*
 * Defines a read-only DataGridView column whose cells are OKCombinedViewCell instances, and keeps
 * those cells refreshed when other data in the grid changes. When the column is attached to a
 * grid, it subscribes to the grid's CellValueChanged and DataBindingComplete events. From those
 * events it asks the affected cell, or every cell of the column, to refresh through
 * RequestRefresh. MaxInputLength, CombiningFormat and SourceTable read and write the cell
 * template, so the template must be an OKCombinedViewCell, which the CellTemplate setter enforces.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.Text;
using System.Windows.Forms;


using IxvoTia.OfficeKit.Krypton.Toolkit;

namespace IxvoTia.Wo5.GUITools
{
    public sealed class OKCombinedViewColumn : DataGridViewColumn
    {
        /// <summary>
        /// The grid the handlers are currently attached to, kept apart from DataGridView so the
        /// previous grid can still be unsubscribed after the column has moved or been removed.
        /// </summary>
        private DataGridView actualDataGridView = null;

        /// <summary>
        /// The cell passed to base becomes the template for cells of this column, which the casts
        /// in TextBoxCellTemplate and RefreshRow rely on.
        /// </summary>
        public OKCombinedViewColumn()
            : base(new OKCombinedViewCell())
        {
            this.SortMode = DataGridViewColumnSortMode.Automatic;
            // Alignment is set on the template's style, so cells created from it start
            // right-aligned.
            TextBoxCellTemplate.Style.Alignment = DataGridViewContentAlignment.MiddleRight;
        }

        public OKCombinedViewColumn(String HeaderText, String CombiningFormat)
            : this()
        {
            this.HeaderText = HeaderText;
            // A null or empty format keeps the template's current CombiningFormat instead of
            // overwriting it.
            if (!String.IsNullOrEmpty(CombiningFormat))
            {
                this.CombiningFormat = CombiningFormat;
            }
        }

        protected override void OnDataGridViewChanged()
        {
            // Handlers on the previous grid are removed first; otherwise that grid would keep
            // calling into this column after it left.
            if (actualDataGridView != null)
            {
                actualDataGridView.CellValueChanged -= new DataGridViewCellEventHandler(actualDataGridView_CellValueChanged);
                actualDataGridView.DataBindingComplete -= new DataGridViewBindingCompleteEventHandler(actualDataGridView_DataBindingComplete);
            }

            // The field takes the new grid before base.OnDataGridViewChanged runs, so
            // RefreshAllRows and the subscriptions below work on the new grid, or are skipped when
            // the column was removed.
            actualDataGridView = this.DataGridView;
            base.OnDataGridViewChanged();

            if (actualDataGridView != null)
            {
                // Rows already present when the column is attached get one refresh pass.
                RefreshAllRows(true);

                // Removing before adding keeps exactly one subscription even if this method runs
                // again for the same grid.
                actualDataGridView.CellValueChanged -= new DataGridViewCellEventHandler(actualDataGridView_CellValueChanged);
                actualDataGridView.CellValueChanged += new DataGridViewCellEventHandler(actualDataGridView_CellValueChanged);

                actualDataGridView.DataBindingComplete -= new DataGridViewBindingCompleteEventHandler(actualDataGridView_DataBindingComplete);
                actualDataGridView.DataBindingComplete += new DataGridViewBindingCompleteEventHandler(actualDataGridView_DataBindingComplete);            }
        }

        #region Event handler
        
        /// <summary>
        /// Refresh data in gridview - neccesary with VirtualModel
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void actualDataGridView_DataBindingComplete(object sender, DataGridViewBindingCompleteEventArgs e)
        {
            // An added or changed item refreshes only the grid's CurrentRow, and nothing when
            // there is none; schema changes, deletions and moves refresh every row; other change
            // types such as Reset do nothing here.
            switch (e.ListChangedType)
            {
                case ListChangedType.ItemAdded:
                case ListChangedType.ItemChanged:
                    if (actualDataGridView.CurrentRow != null)
                    {
                        RefreshRow(actualDataGridView.CurrentRow, true);
                    }
                    break;
                case ListChangedType.PropertyDescriptorAdded:
                case ListChangedType.PropertyDescriptorDeleted:
                case ListChangedType.PropertyDescriptorChanged:
                case ListChangedType.ItemDeleted:
                case ListChangedType.ItemMoved:
                    RefreshAllRows(true); // indices of all rows are changed too
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Refresh data in gridview - neccesary with unbound model
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void actualDataGridView_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            // Negative row indices come from header cells, which have no cell of this column to
            // refresh.
            if (e.RowIndex < 0)
            {
                return;
            }

            if (e.ColumnIndex == Index)
            {
                return; // do not refresh now - next method is called after unformatting
            }

            RefreshRow(actualDataGridView.Rows[e.RowIndex], true);
        }

        /// <summary>
        /// Refreshes only when IsDataBound differs from GridSource. Every caller passes true, so
        /// with IsDataBound false the values differ and the cell refreshes, while a column bound to
        /// a data property is left alone.
        /// </summary>
        private void RefreshRow(DataGridViewRow Row, Boolean GridSource)
        {
            if (IsDataBound == GridSource)
            {
                return;
            }

            RefreshRow(Row);
        }

        /// <summary>
        /// Casts the row's cell at this column's Index, which throws InvalidCastException if that
        /// cell is not an OKCombinedViewCell.
        /// </summary>
        private void RefreshRow(DataGridViewRow Row)
        {
            ((OKCombinedViewCell)Row.Cells[Index]).RequestRefresh();
        }

        /// <summary>
        /// Applies the same IsDataBound test as RefreshRow(Row, GridSource), then refreshes the
        /// cell of every row in the grid in collection order.
        /// </summary>
        private void RefreshAllRows(Boolean GridSource)
        {
            if (IsDataBound == GridSource)
            {
                return;
            }

            foreach (DataGridViewRow Row in actualDataGridView.Rows)
            {
                RefreshRow(Row);
            }
        }

        #endregion Event handler
        #region Overridden methods
        
        /// <summary>
        /// Produces text such as OKCombinedViewColumn { Name=Total, Index=2 }, with the index
        /// formatted in the current culture.
        /// </summary>
        public override string ToString()
        {
            StringBuilder Builder = new StringBuilder(64);
            Builder.Append("OKCombinedViewColumn { Name=");
            Builder.Append(Name);
            Builder.Append(", Index=");
            Builder.Append(Index.ToString(CultureInfo.CurrentCulture));
            Builder.Append(" }");
            return Builder.ToString();
        }

        #endregion Overridden methods
        #region public properties
        
        /// <summary>
        /// Reading throws InvalidOperationException when no template is set; because the setter
        /// compares against the getter first, setting throws in that case too.
        /// </summary>
        [DefaultValue(typeof(Int32), "32767")]
        [Category("Behavior")]
        public Int32 MaxInputLength
        {
            get
            {
                if (TextBoxCellTemplate == null)
                {
                    throw new InvalidOperationException("KryptonDataGridViewTextBoxColumn cell template required");
                }
                return TextBoxCellTemplate.MaxInputLength;
            }
            set
            {
                // An equal value is ignored, so existing rows are walked only when the limit
                // really changes.
                if (MaxInputLength != value)
                {
                    TextBoxCellTemplate.MaxInputLength = value;

                    if (this.DataGridView != null)
                    {
                        DataGridViewRowCollection Rows = this.DataGridView.Rows;
                        Int32 Count = Rows.Count;
                        for (Int32 i = 0; i < Count; i++)
                        {
                            // SharedRow reads the row without unsharing it; a cell that is not a
                            // DataGridViewTextBoxCell gives null from the as-cast and is skipped.
                            DataGridViewTextBoxCell Cell = Rows.SharedRow(i).Cells[this.Index] as DataGridViewTextBoxCell;
                            if (Cell != null)
                            {
                                Cell.MaxInputLength = value;
                            }
                        }
                    }
                }
            }
        }

        

        /// <summary>
        /// Redeclared to carry DefaultValue Automatic, matching what the constructor sets; both
        /// accessors pass straight through to the base property.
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

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override DataGridViewCell CellTemplate
        {
            get
            {
                return base.CellTemplate;
            }
            set
            {
                // Null is accepted, but afterwards the template-backed properties throw
                // InvalidOperationException until an OKCombinedViewCell template is assigned
                // again.
                if ((value != null) && !(value is OKCombinedViewCell))
                {
                    throw new InvalidCastException("Can only assign a object of type OKCombinedViewCell");
                }
                base.CellTemplate = value;
            }
        }

        #endregion public properties
        #region Column Properties

        [DefaultValue(typeof(String), "{ALL, }")]
        [Category("Behavior")]
        public String CombiningFormat
        {
            get
            {
                if (TextBoxCellTemplate == null)
                {
                    throw new InvalidOperationException("DataGridViewTextBoxColumn cell template required");
                }
                return TextBoxCellTemplate.CombiningFormat;
            }
            set
            {
                // Only the template is written; cells already in existing rows are not updated
                // here, unlike with MaxInputLength.
                if (CombiningFormat != value)
                {
                    TextBoxCellTemplate.CombiningFormat = value;
                }
            }
        }

        #endregion Column Properties
        #region Read only properties
        
        [Category("Behavior")]
        [DefaultValue(typeof(DataTable), (String)null)]
        public DataTable SourceTable
        {
            get
            {
                if (TextBoxCellTemplate == null)
                {
                    throw new InvalidOperationException("DataGridViewTextBoxColumn cell template required");
                }
                return TextBoxCellTemplate.SourceTable;
            }
            set
            {
                // As with CombiningFormat, only the template's SourceTable changes, and an
                // unchanged reference is ignored.
                if (SourceTable != value)
                {
                    TextBoxCellTemplate.SourceTable = value;
                }
            }
        }

        #endregion Read only properties
        #region Inherited properties
        
        /// <summary>
        /// The column is always read-only: the getter ignores the base value and the setter stores
        /// true whatever is passed.
        /// </summary>
        public override Boolean ReadOnly
        {
            get
            {
                return true;
            }
            set
            {
                base.ReadOnly = true;
            }
        }

        #endregion Inherited properties
        #region Helper properties
        
        /// <summary>
        /// Yields null when no template is set, which the property getters above check before use.
        /// </summary>
        private OKCombinedViewCell TextBoxCellTemplate
        {
            get
            {
                return (OKCombinedViewCell)CellTemplate;
            }
        }

        #endregion Helper properties
    }
}
