using System;
using System.Data;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace IxvoTia.Wo5.GUITools.Design
{
	/// <summary>
	/// Drop-down list of the ComponentSelectionEditor: shows the rows (Name, Type) of its
	/// DataSource; a click or Enter picks the row's Name as Selection and closes the drop-down,
	/// Escape closes it without a selection.
	/// </summary>
	internal sealed class ComponentSelectionDropDown : UserControl
	{
		private readonly IWindowsFormsEditorService EditorService;
		private readonly DataGridView Grid;
		private string _Selection;

		public ComponentSelectionDropDown(IWindowsFormsEditorService EditorService)
		{
			this.EditorService = EditorService;
			Grid = new DataGridView();
			Grid.Dock = DockStyle.Fill;
			Grid.ReadOnly = true;
			Grid.AllowUserToAddRows = false;
			Grid.AllowUserToDeleteRows = false;
			Grid.RowHeadersVisible = false;
			Grid.MultiSelect = false;
			Grid.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
			Grid.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
			Grid.CellClick += Grid_CellClick;
			Grid.KeyDown += Grid_KeyDown;
			this.Controls.Add(Grid);
			this.Size = new System.Drawing.Size(300, 200);
		}

		public BindingSource DataSource
		{
			get { return Grid.DataSource as BindingSource; }
			set { Grid.DataSource = value; }
		}

		/// <summary>
		/// The Name of the picked row, or null when nothing was picked.
		/// </summary>
		public string Selection
		{
			get { return _Selection; }
		}

		/// <summary>
		/// Makes the first row matching the filter expression the current row.
		/// </summary>
		public void SetSelection(string Filter)
		{
			BindingSource BS = DataSource;
			if (BS == null)
				return;
			DataTable Table = DataTableInBindingSourceTools.GetAttachedDataTable(BS);
			if (Table == null)
				return;
			DataRow[] Found = Table.Select(Filter);
			if (Found.Length == 0)
				return;
			for (int i = 0; i < BS.Count; i++)
			{
				DataRowView Item = BS[i] as DataRowView;
				if (Item != null && Item.Row == Found[0])
				{
					BS.Position = i;
					break;
				}
			}
		}

		private void Pick(int RowIndex)
		{
			BindingSource BS = DataSource;
			if (BS == null || RowIndex < 0 || RowIndex >= BS.Count)
				return;
			DataRowView Item = BS[RowIndex] as DataRowView;
			if (Item == null)
				return;
			_Selection = Item["Name"] as string;
			if (EditorService != null)
				EditorService.CloseDropDown();
		}

		private void Grid_CellClick(object sender, DataGridViewCellEventArgs e)
		{
			Pick(e.RowIndex);
		}

		private void Grid_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Enter)
			{
				e.Handled = true;
				Pick(Grid.CurrentCell != null ? Grid.CurrentCell.RowIndex : -1);
			}
			else if (e.KeyCode == Keys.Escape)
			{
				e.Handled = true;
				_Selection = null;
				if (EditorService != null)
					EditorService.CloseDropDown();
			}
		}
	}
}
