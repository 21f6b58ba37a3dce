/*
 * Shows a read-only grid in a designer drop-down. Rows whose Category cell holds text act as
 * non-selectable headings, and the hidden Description column of the current row is shown in the
 * text box below. The first RowsAdded event does one-time setup, and later batches are styled as
 * they arrive. A double-click or Enter on a normal row stores its index in _Selection and closes
 * the drop-down. The second constructor also preselects and scrolls to a starting row once the
 * grid holds it.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace IxvoTia.Wo5.GUITools.Design
{
    using System.Windows.Forms.Design;
    using System.ComponentModel;
    using System.Drawing;

    /// <summary>
    /// User Control containing a Grid with the Properties
    /// </summary>
    internal partial class GridDropDown : UserControl
    {
        /// <summary>
        /// Row to preselect once the grid holds it; -1 means none is pending or it was already
        /// applied.
        /// </summary>
        private int initCurrRow = -1;
        /// <summary>
        /// Cached on the first RowsAdded; it stays 0 until then, so isCategoryRow reads column 0
        /// before setup.
        /// </summary>
        private int CategoryIndex;


        private IWindowsFormsEditorService CloseService;
        /// <summary>
        /// Returns the index of the selected Row or -1 if no selection was made
        /// </summary>
        public int _Selection = -1;
        /// <summary>
        /// Cretor with Editor instance to make a close after selection possible
        /// </summary>
        /// <param name="CloseService"></param>
        public GridDropDown(System.Windows.Forms.Design.IWindowsFormsEditorService CloseService)
        {
            InitializeComponent();

            //Auto Sizing columns to maximum size
            dataGridView1.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            //Select only whole row
            dataGridView1.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            this.Dock = DockStyle.Fill;
            this.CloseService = CloseService;

            // Double-click, not a single click, accepts a row, so a single click only moves the
            // selection and updates the description.
            dataGridView1.CellDoubleClick += new DataGridViewCellEventHandler(PropertyDescriptorListBox_CellClick);
            dataGridView1.KeyDown += new KeyEventHandler(PropertyDescriptorListBox_KeyDown);
            // Subscribed before the second constructor adds its handler, so setup and styling run
            // before preselection on the same event.
            dataGridView1.RowsAdded += new DataGridViewRowsAddedEventHandler(PropertySelectionControl_RowsAddedOnce);
        }

        /// <summary>
        /// Creator with selected row
        /// </summary>
        /// <param name="CurrentRow"></param>
        /// <param name="CloseService"></param>
        public GridDropDown(int CurrentRow, System.Windows.Forms.Design.IWindowsFormsEditorService CloseService)
            : this(CloseService)
        {
            initCurrRow = CurrentRow;
            // Seeding _Selection makes Selection report the starting row when the drop-down closes
            // without an accepted choice.
            _Selection = CurrentRow;
            dataGridView1.RowsAdded += new DataGridViewRowsAddedEventHandler(PropertyDescriptorListBox_RowsAdded);
            dataGridView1.CurrentCellChanged += new EventHandler(PropertyDescriptorListBox_CurrentCellChanged);
        }

        void PropertySelectionControl_RowsAddedOnce(object sender, DataGridViewRowsAddedEventArgs e)
        {
            // Detaching itself makes this setup run once; removing before adding keeps exactly one
            // subscription of each handler.
            dataGridView1.RowsAdded -= new DataGridViewRowsAddedEventHandler(PropertySelectionControl_RowsAddedOnce);
            dataGridView1.RowsAdded -= new DataGridViewRowsAddedEventHandler(PropertySelectionControl_RowsAdded_standard);
            dataGridView1.RowsAdded += new DataGridViewRowsAddedEventHandler(PropertySelectionControl_RowsAdded_standard);

            dataGridView1.SelectionChanged -= new EventHandler(PropertySelectionControl_SelectionChanged);
            dataGridView1.SelectionChanged += new EventHandler(PropertySelectionControl_SelectionChanged);
            // The bound data must provide Description and Category columns, or these lookups
            // return null and throw.
            dataGridView1.Columns["Description"].Visible = false;
            CategoryIndex = dataGridView1.Columns["Category"].Index;

            // The standard handler was added during this event, so it is not invoked for the
            // current batch; call it directly to style these rows.
            PropertySelectionControl_RowsAdded_standard(sender, e);
        }

        void PropertySelectionControl_RowsAdded_standard(object sender, DataGridViewRowsAddedEventArgs e)
        {
            // Covers RowIndex through RowIndex+RowCount-1, e.g. RowIndex 3 and RowCount 2 styles
            // rows 3 and 4.
            for (int iRow = e.RowIndex + e.RowCount, i = e.RowIndex; i < iRow; i++)
            {
                DataGridViewRow Row = dataGridView1.Rows[i];
                if (isCategoryRow(Row))
                {
                    // Heading font is bold and smaller: 8.25 pt / 1.2 = 6.875, truncated to 6 pt.
                    Font CategoryFont = new Font(dataGridView1.Font.FontFamily, (int)(dataGridView1.Font.SizeInPoints / 1.2F), FontStyle.Bold);
                    foreach (DataGridViewCell Cell in Row.Cells)
                    {
                        Cell.Style.BackColor = Color.Aqua;
                        Cell.Style.Font = CategoryFont;
                    }
                    Row.Height = CategoryFont.Height + 4;
                }
                else
                {
                    foreach (DataGridViewCell Cell in Row.Cells)
                    {
                        Cell.Style.BackColor = Color.White;
                        Cell.Style.Font = dataGridView1.Font;
                    }
                    Row.Height = this.Font.Height + 4;
                }
            }
        }
        void PropertyDescriptorListBox_RowsAdded(object sender, DataGridViewRowsAddedEventArgs e)
        {
            // Rows may arrive in several batches, so preselection waits until the target index
            // exists.
            if (initCurrRow > -1 && initCurrRow < dataGridView1.RowCount)
            {
                // Uses the first visible column because the hidden Description column cannot hold
                // the current cell.
                int firstCol = dataGridView1.Columns.GetFirstColumn(DataGridViewElementStates.Visible).Index;
                dataGridView1.CurrentCell = dataGridView1[firstCol, initCurrRow];
                dataGridView1.FirstDisplayedCell = dataGridView1.CurrentCell;
                initCurrRow = -1;
            }
        }

        void PropertyDescriptorListBox_CurrentCellChanged(object sender, EventArgs e)
        {
            // Once initCurrRow is -1 this always holds, so both preselection handlers detach after
            // the first current-cell change with enough rows, including the one preselection
            // causes.
            if (dataGridView1.RowCount > initCurrRow)
            {
                initCurrRow = -1;
                dataGridView1.RowsAdded -= new DataGridViewRowsAddedEventHandler(PropertyDescriptorListBox_RowsAdded);
                dataGridView1.CurrentCellChanged -= new EventHandler(PropertyDescriptorListBox_CurrentCellChanged);
            }
        }

        /// <summary>
        /// Returns the selected Row index or -1 if no row was selected
        /// </summary>
        public int Selection { get { return _Selection; } }

        /// <summary>
        /// Accepts the selection and exits the Collectioneditor
        /// </summary>
        void AcceptSelectAndExit()
        {
            // A heading row is never accepted; the previous _Selection (starting row or -1) is
            // kept and the drop-down still closes.
            if (dataGridView1.SelectedRows.Count > 0 && !isCategoryRow(dataGridView1.SelectedRows[0]))
            {
                _Selection = dataGridView1.SelectedRows[0].Index;
            }
            Exit();
        }
        /// <summary>
        /// Cancels the selection and exits the Collectioneditor
        /// </summary>
        void CancelAndExit()
        {
            Exit();
        }
        /// <summary>
        /// Sets last Properties and exits DropDown
        /// </summary>
        void Exit()
        {
            dataGridView1.RowsAdded -= new DataGridViewRowsAddedEventHandler(PropertySelectionControl_RowsAdded_standard);
            dataGridView1.SelectionChanged -= new EventHandler(PropertySelectionControl_SelectionChanged);
            CloseService.CloseDropDown();
        }

        void PropertyDescriptorListBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                if (!isCategoryRow(dataGridView1.CurrentRow))
                {
                    // Suppressing the key stops the grid from also moving to the next row on
                    // Enter.
                    e.SuppressKeyPress = true;
                    AcceptSelectAndExit();
                }
            }
        }

        void PropertyDescriptorListBox_CellClick(object sender, DataGridViewCellEventArgs e)
        {//check whether click on Category
            // RowIndex is -1 for a column-header double-click, which is ignored like heading rows.
            if (e.RowIndex >= 0 && !isCategoryRow(dataGridView1.Rows[e.RowIndex]))
            {
                AcceptSelectAndExit();
            }
        }

        void PropertySelectionControl_SelectionChanged(object sender, EventArgs e)
        {
            if (dataGridView1.CurrentRow == null)
                return;

            if (isCategoryRow(dataGridView1.CurrentRow))
            {//Jump over Category Lines
                // Heading rows are deselected at once and show their category text instead of a
                // description.
                dataGridView1.CurrentRow.Selected = false;
                textBox1.Text = dataGridView1.CurrentRow.Cells[CategoryIndex].Value.ToString();
            }
            else
            {//Show Information in Group Box
                DataGridViewCell DescriptionCell = dataGridView1.CurrentRow.Cells["Description"];
                string Text = DescriptionCell.Value != null ? DescriptionCell.Value.ToString() : "<not available>";
                textBox1.Text = Text;
            }
        }

        bool isCategoryRow(DataGridViewRow Row)
        {
            // A row is a heading only when its Category cell holds a non-empty string; null, empty
            // or non-string values mean a normal row.
            DataGridViewCell CategoryCell = Row.Cells[CategoryIndex];
            if (CategoryCell.Value == null)
                return false;
            else
                return !String.IsNullOrEmpty(CategoryCell.Value as string);
        }


        /// <summary>
        /// Form's DataSource wrapper
        /// </summary>
        public List<NameNType> DataSource
        {
            get
            {
                // Returns null when the grid is bound to anything other than a List<NameNType>.
                return dataGridView1.DataSource as List<NameNType>;
            }
            set
            {
                dataGridView1.DataSource = value;
            }
        }


        protected override void OnCreateControl()
        {
            base.OnCreateControl();

            // Scrolls again once the control exists, so a current cell set by preselection is
            // visible when the drop-down opens.
            dataGridView1.FirstDisplayedCell = dataGridView1.CurrentCell;
        }
    }
}
