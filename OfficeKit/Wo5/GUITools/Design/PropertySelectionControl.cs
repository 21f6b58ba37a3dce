/*
 * Drop-down grid used by a type editor to pick one row, where rows whose Category cell holds text
 * act as headers. Rows are styled as they are added, and the first batch also hides the
 * Description column, caches the category column index and hooks up selection tracking. Clicking a
 * non-category row or pressing Return stores its index in Selection and closes the drop-down
 * through the editor service. A label docked above the grid shows the description or category of
 * the current row, and an optional starting row is made current once enough rows exist.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Drawing;

namespace IxvoTia.Wo5.GUITools.Design
{
	[System.ComponentModel.ToolboxItem(false)]
	internal sealed class PropertySelectionControl : DataGridView
	{
		private PropertySelectionControl()
			: base()
		{// nobody should use this Constructor
		}

		private Label label1;
		/// <summary>
		/// Set on the first RowsAdded; isCategoryRow depends on it.
		/// </summary>
		private int CategoryIndex;	// for speed optimization
		private System.Windows.Forms.Design.IWindowsFormsEditorService CloseService;
		/// <summary>
		/// Row to make current once enough rows exist; -1 means none pending.
		/// </summary>
		private int initCurrRow = -1;
		private System.Drawing.Font categoryFont;

		protected override void Dispose(bool disposing)
		{
			if (disposing && categoryFont != null)
				categoryFont.Dispose();
			base.Dispose(disposing);
		}

		public PropertySelectionControl(System.Windows.Forms.Design.IWindowsFormsEditorService CloseService)
			: this()
		{
			this.AutoSizeColumnsMode =
	DataGridViewAutoSizeColumnsMode.Fill;
			this.SelectionMode =
	DataGridViewSelectionMode.FullRowSelect;
			this.RowHeadersVisible = false;
			this.Dock = DockStyle.Top;
			this.CloseService = CloseService;

			this.CellClick += new DataGridViewCellEventHandler(PropertyDescriptorListBox_CellClick);
			this.KeyDown += new KeyEventHandler(PropertyDescriptorListBox_KeyDown);
			this.RowsAdded += new DataGridViewRowsAddedEventHandler(PropertySelectionControl_RowsAddedOnce);
			this.label1 = new Label();
			// The label follows the grid's parent so it docks in the same container.
			label1.Parent = this.Parent;
			this.ParentChanged += (s, e) => label1.Parent = this.Parent;
			label1.Dock = DockStyle.Top;
		}

		/// <summary>
		/// Selection keeps the constructor's row, or -1, unless a non-category row is accepted.
		/// </summary>
		public int _Selection = -1;
		public int Selection { get { return _Selection; } }

		public PropertySelectionControl(int CurrentRow, System.Windows.Forms.Design.IWindowsFormsEditorService CloseService)
			: this(CloseService)
		{
			this.initCurrRow = CurrentRow;
			_Selection = CurrentRow;
			this.RowsAdded += PropertyDescriptorListBox_RowsAdded;
			this.CurrentCellChanged += PropertyDescriptorListBox_CurrentCellChanged;
		}


		/// <summary>
		/// Runs only for the first RowsAdded and then swaps itself for the standard styling
		/// handler; the grid must have columns named "Description" and "Category" by then. Each -=
		/// before += prevents a double subscription.
		/// </summary>
		void PropertySelectionControl_RowsAddedOnce(object sender, DataGridViewRowsAddedEventArgs e)
		{
			this.RowsAdded -= new DataGridViewRowsAddedEventHandler(PropertySelectionControl_RowsAddedOnce);
			this.RowsAdded -= new DataGridViewRowsAddedEventHandler(PropertySelectionControl_RowsAdded_standard);
			this.RowsAdded += new DataGridViewRowsAddedEventHandler(PropertySelectionControl_RowsAdded_standard);
			this.SelectionChanged -= new EventHandler(PropertySelectionControl_SelectionChanged);
			this.SelectionChanged += new EventHandler(PropertySelectionControl_SelectionChanged);
			this.Columns["Description"].Visible = false;
			CategoryIndex = this.Columns["Category"].Index;

			PropertySelectionControl_RowsAdded_standard(sender, e);
		}

		void PropertySelectionControl_RowsAdded_standard(object sender, DataGridViewRowsAddedEventArgs e)
		{
			// Styles only the added range, for example RowIndex 3 with RowCount 2 styles rows 3
			// and 4.
			for (int i = e.RowIndex + e.RowCount, r = e.RowIndex; r < i; r++)
			{
				var Row = this.Rows[r];
				if (isCategoryRow(Row))
				{
					// The category font is created once and reused, and is disposed in Dispose.
					// For example, a 9 pt grid font gives 9 / 1.2 = 7.5, truncated to 7 pt bold.
					var f = categoryFont ?? (categoryFont = new System.Drawing.Font(this.Font.FontFamily, (int)((float)this.Font.SizeInPoints / 1.2f), FontStyle.Bold));

					foreach (DataGridViewCell c in Row.Cells)
					{
						c.Style.BackColor = Color.Aqua;
						c.Style.Font = f;
					}
					Row.Height = f.Height + 4;
				}
				else
				{
					foreach (DataGridViewCell c in Row.Cells)
					{
						c.Style.BackColor = Color.White;
						c.Style.Font = this.Font;
					}
					Row.Height = this.Font.Height + 4;
				}
			}
		}

		void PropertyDescriptorListBox_RowsAdded(object sender, DataGridViewRowsAddedEventArgs e)
		{
			// Waits until the rows reach the starting index, for example initCurrRow 5 waits until
			// RowCount is at least 6, then makes the first visible column of that row current.
			if (initCurrRow > -1 && initCurrRow < this.RowCount)
			{
				this.CurrentCell = this[this.Columns.GetFirstColumn(DataGridViewElementStates.Visible).Index, initCurrRow];
				initCurrRow = -1;
			}
		}

		void PropertyDescriptorListBox_CurrentCellChanged(object sender, EventArgs e)
		{
			// As soon as the current cell changes while the rows cover initCurrRow, both
			// starting-row handlers are removed, so later RowsAdded events no longer move the
			// current cell.
			if (this.RowCount > initCurrRow)
			{
				initCurrRow = -1;
				this.RowsAdded -= PropertyDescriptorListBox_RowsAdded;
				this.CurrentCellChanged -= PropertyDescriptorListBox_CurrentCellChanged;
			}
		}

		/// <summary>
		/// When called, treats the SelectedRow as selection
		/// </summary>
		private void AcceptSelectAndExit()
		{
			// Category rows are never accepted, so Selection keeps its previous value in that
			// case.
			if (SelectedRows.Count > 0 && !isCategoryRow(SelectedRows[0]))
				_Selection = SelectedRows[0].Index;
			Exit();
		}

		/// <summary>
		/// When called, DOESNT treat the SelectedRow as selection
		/// </summary>
		/// <remarks>Selection holds the same value as when constructing.</remarks>
		private void CancelAndExit()
		{
			Exit();
		}

		/// <summary>
		/// Exit the selection area, called by AcceptSelectAndExit and CancelAndExit. 
		/// </summary>
		private void Exit()
		{
			// non modal, so removing these events is Security anyway
			this.RowsAdded -= PropertySelectionControl_RowsAdded_standard;
			this.SelectionChanged -= PropertySelectionControl_SelectionChanged;

			// Closing the drop-down returns control to the editor, which can then read Selection.
			CloseService.CloseDropDown();
		}

		void PropertyDescriptorListBox_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Return)
			{
				// SuppressKeyPress stops the grid from also handling Return by moving to the next
				// row.
				e.SuppressKeyPress = true;
				AcceptSelectAndExit();
			}
		}

		void PropertyDescriptorListBox_CellClick(object sender, DataGridViewCellEventArgs e)
		{
			// Header cells report RowIndex -1.
			if (e.RowIndex < 0) return;

			if (!isCategoryRow(Rows[e.RowIndex]))
				AcceptSelectAndExit();
		}

		void PropertySelectionControl_SelectionChanged(object sender, EventArgs e)
		{
			if (CurrentRow == null)
				return;

			// A category row cannot stay selected; the label shows its category text instead.
			if (isCategoryRow(CurrentRow))
			{
				CurrentRow.Selected = false;
				label1.Text = CurrentRow.Cells[CategoryIndex].Value.ToString();
			}
			else
			{
				var rDR = this.GetRowDisplayRectangle(CurrentRow.Index, false);
				label1.Text = CurrentRow.Cells["Description"].Value.ToString();
				label1.Show();
			}
		}

		private bool isCategoryRow(DataGridViewRow Row)
		{
			// Only a non-empty string counts as a category; null or any non-string value marks an
			// ordinary row.
			var c = Row.Cells[CategoryIndex];
			if (c.Value == null) return false;
			return !String.IsNullOrEmpty(c.Value as string);
		}
	}
}
