/*
 * Handles the DataGridView virtual-mode cell value events for a grid column whose content lives in
 * a parent table. The row's key column leads to that table through a DataRelation.
 * CellValueNeededBinding reads the parent row's display column into the event's Value, and
 * CellValuePushedBinding writes Value back into it. Each instance caches the binding source,
 * relation and display column across calls. It re-resolves them when the key column name changes,
 * when no source is cached yet, or when the current row is a DetailBindingCombinationObject.
 * Success returns Equal and every failed lookup returns FailJump.
 */
using System;
using System.Data;
using System.Windows.Forms;
using IxvoTia.Wo5.GUITools;
using IxvoTia.OfficeKit.Business.Logic;
using IxvoTia.OfficeKit.Business.TypeDescription.AccessObjects;
using IxvoTia.OfficeKit.Shared;
using IxvoTia.OfficeKit.Business.BusinessGUI;

namespace OfficeKit.IxvoTia.GlobalTasks
{
	/// <summary>
	/// Binding of Parent Relation to a DataGridView.
	/// </summary>
	[TaskDescription("Provides Values for a virtual mode DGV-Column based on a ParentRelation of another DataBound-Column in the Row")]
	[TaskParameter((int)Parameters.ParentKeyColumn, typeof(string), false, true, false, "DataBound-Column Name with key and Relation to ParentTable")]
	[TaskParameter((int)Parameters.DisplayColumn, typeof(string), false, true, false, "Display DataColumn from ParentTable")]
	[TaskParameter((int)Parameters.GridColumnName, typeof(string), false, true, true, "GridColumnName to handle")]
	[TaskEvent(typeof(DataGridViewCellValueEventArgs), typeof(DataGridView), null, EventAccessCategory.NoEvent, "DataGridView und ValueEventArgs to be bound to.")]
	[TaskFlowDescision(FlowDescision.Equal, "success")]
	[TaskFlowDescision(FlowDescision.FailJump, "failure")]
	public sealed class CellValueNeededBinding : OfficeKit_GlobalTasks_Task
	{
		internal enum Parameters
		{
			ParentKeyColumn = 0,
			DisplayColumn = 1,
			GridColumnName = 2
		}

		/// <summary>
		/// Cache shared across Invoke calls: ColName is the key column for which BS and DR were
		/// resolved, and DispColName is the name DispCol was found under.
		/// </summary>
		private string ColName;
		private BindingSource BS;
		private DataRelation DR;
		private string DispColName;
		private DataColumn DispCol;

		public override FlowDescision Invoke(IEventAccess EventArgs)
		{
			IPropertyAccessGetValue columnNameP = (IPropertyAccessGetValue)this[(int)Parameters.ParentKeyColumn];
			IPropertyAccessGetValue displayColumnNameP = (IPropertyAccessGetValue)this[(int)Parameters.DisplayColumn];
			IPropertyAccessGetValue gridColumnNameP = (IPropertyAccessGetValue)this[(int)Parameters.GridColumnName];

			DataGridView dgv = EventArgs.sender as DataGridView;
			if (dgv == null)
			{
				return FlowDescision.FailJump;
			}

			DataGridViewCellValueEventArgs cvea = EventArgs.EventArgs as DataGridViewCellValueEventArgs;
			if(cvea == null)
			{
				return FlowDescision.FailJump;
			}

			// Events for every other grid column end here, so one task instance serves only its
			// named column.
			if(!Object.Equals(dgv.Columns[cvea.ColumnIndex].Name, gridColumnNameP.Value))
			{
				return FlowDescision.FailJump;
			}

			string columnName = (string) columnNameP.Value;
			string displayColumnName = (string) displayColumnNameP.Value;
			BindingSource bs = null;
			// Re-resolution trigger. For example, when the key column is unchanged, BS is cached
			// and row 5 is an ordinary row, the cached source is reused. A row index at or beyond
			// BS.Count skips the combination check.
			if(!Object.Equals(columnName, this.ColName) || BS == null || (cvea.RowIndex < BS.Count && BS[cvea.RowIndex] is DetailBindingCombinationObject))
			{
				// ColName is cleared before resolving, so any early return below leaves the cache
				// marked invalid and the next call resolves again.
				this.ColName = null;

				bs = dgv.DataSource as BindingSource;
				if(bs == null)
				{
					return FlowDescision.FailJump;
				}
                
                // For a detail combination row, the owner's filtered source is used but never
                // stored in BS. Later calls for such rows therefore resolve again each time.
                if (bs[cvea.RowIndex] is DetailBindingCombinationObject)
                {
                    bs = (bs[cvea.RowIndex] as DetailBindingCombinationObject).Owner.FilteredSource;
                    if (bs == null) return FlowDescision.FailJump;
                }
                else
                {
                    this.BS = bs;
                }

				DataTable dt = bs.GetAttachedDataTable();
				if(dt == null)
				{
					return FlowDescision.FailJump;
				}

				DataColumn sourceColumn = DataColumnParser.FindColumn(columnName, dt);
				if(sourceColumn == null)
				{
					return FlowDescision.FailJump;
				}

				// Takes the first parent relation whose first child column is the key column; only
				// that first column is compared.
				foreach(DataRelation currentRel in dt.ParentRelations)
				{
					if(currentRel.ChildColumns[0] == sourceColumn)
					{
						this.DR = currentRel;
						break;
					}
				}

				if(this.DR == null)
				{
					return FlowDescision.FailJump;
				}

				this.ColName = columnName;
			}
			else
			{
				bs = this.BS;
			}
			
			// The display column is looked up again in the relation's parent table when none is
			// cached or its configured name has changed.
			if(this.DispCol == null || !Object.Equals(DispColName, displayColumnName))
			{
				this.DispColName = null;

				this.DispCol = DataColumnParser.FindColumn(displayColumnName, DR.ParentTable);

				if (this.DispCol == null)
				{
					return FlowDescision.FailJump;
				}
				this.DispColName = displayColumnName;
			}

			DataRow currentRow;
			// When bs is the grid's own source, the grid row index addresses the data row
			// directly. Otherwise bs is a filtered detail source, whose single row is used when it
			// holds exactly one.
			if(dgv.DataSource == bs)
			{
				currentRow = bs.GetDataRow(cvea.RowIndex);
			}
			else
			{	
				if(bs.Count == 1)
				{
					currentRow = bs.GetDataRow(0);
				}
				else
				{
					// With several rows in the filtered source, the row returned by
					// CreateNewShownDataRow supplies the child key. The parent is then found by
					// scanning every parent row for an equal first parent column, and the first
					// match is used.
					currentRow = bs.CreateNewShownDataRow();
					object childKey = currentRow[DR.ChildColumns[0]];
					DataRow[] ParentRows = Array.FindAll(DR.ParentTable.Select(), r => Object.Equals(r[DR.ParentColumns[0]], childKey));
					if(ParentRows.Length == 0)
					{
						return FlowDescision.FailJump;
					}
					cvea.Value = ParentRows[0][DispCol];
					return FlowDescision.Equal;
				}
			}

			if(currentRow == null)
			{
				return FlowDescision.FailJump;	
			}

			// GetParentRow follows the cached relation and returns null when no parent row matches
			// the child key, which ends the task with FailJump.
			DataRow parentRow = currentRow.GetParentRow(DR);
			if (parentRow == null)
			{
				return FlowDescision.FailJump;
			}
			
			cvea.Value = parentRow[DispCol];
			return FlowDescision.Equal;
		}
	}


	/// <summary>
	/// Same checks, caching and row lookup as CellValueNeededBinding, but the value the grid pushes
	/// is written into the parent row's display column instead of being read from it.
	/// </summary>
	[TaskDescription("Provides Values for a virtual mode DGV-Column based on a ParentRelation of another DataBound-Column in the Row")]
	[TaskParameter((int)Parameters.ParentKeyColumn, typeof(string), false, true, false, "DataBound-Column Name with key and Relation to ParentTable")]
	[TaskParameter((int)Parameters.DisplayColumn, typeof(string), false, true, false, "Display DataColumn from ParentTable")]
	[TaskParameter((int)Parameters.GridColumnName, typeof(string), false, true, true, "GridColumnName to handle")]
	[TaskEvent(typeof(DataGridViewCellValueEventArgs), typeof(DataGridView), null, EventAccessCategory.NoEvent, "DataGridView und ValueEventArgs to be bound to.")]
	[TaskFlowDescision(FlowDescision.Equal, "success")]
	[TaskFlowDescision(FlowDescision.FailJump, "failure")]
	public sealed class CellValuePushedBinding : OfficeKit_GlobalTasks_Task
	{
		internal enum Parameters
		{
			ParentKeyColumn = 0,
			DisplayColumn = 1,
			GridColumnName = 2
		}

		private string ColName;
		private BindingSource BS;
		private DataRelation DR;
		private string DispColName;
		private DataColumn DispCol;

		public override FlowDescision Invoke(IEventAccess EventArgs)
		{
			IPropertyAccessGetValue columnNameP = (IPropertyAccessGetValue)this[(int)Parameters.ParentKeyColumn];
			IPropertyAccessGetValue displayColumnNameP = (IPropertyAccessGetValue)this[(int)Parameters.DisplayColumn];
			IPropertyAccessGetValue gridColumnNameP = (IPropertyAccessGetValue)this[(int)Parameters.GridColumnName];

			DataGridView dgv = EventArgs.sender as DataGridView;
			if (dgv == null)
			{
				return FlowDescision.FailJump;
			}

			DataGridViewCellValueEventArgs cvea = EventArgs.EventArgs as DataGridViewCellValueEventArgs;
			if(cvea == null)
			{
				return FlowDescision.FailJump;
			}

			if(!Object.Equals(dgv.Columns[cvea.ColumnIndex].Name, gridColumnNameP.Value))
			{
				return FlowDescision.FailJump;
			}

			string columnName = (string) columnNameP.Value;
			string displayColumnName = (string) displayColumnNameP.Value;
			BindingSource bs = null;
			if(!Object.Equals(columnName, this.ColName) || BS == null || (cvea.RowIndex < BS.Count && BS[cvea.RowIndex] is DetailBindingCombinationObject))
			{
				this.ColName = null;

				bs = dgv.DataSource as BindingSource;
				if(bs == null)
				{
					return FlowDescision.FailJump;
				}
                
                if (bs[cvea.RowIndex] is DetailBindingCombinationObject)
                {
                    bs = (bs[cvea.RowIndex] as DetailBindingCombinationObject).Owner.FilteredSource;
                    if (bs == null) return FlowDescision.FailJump;
                }
                else
                {
                    this.BS = bs;
                }

				DataTable dt = bs.GetAttachedDataTable();
				if(dt == null)
				{
					return FlowDescision.FailJump;
				}

				DataColumn sourceColumn = DataColumnParser.FindColumn(columnName, dt);
				if(sourceColumn == null)
				{
					return FlowDescision.FailJump;
				}

				foreach(DataRelation currentRel in dt.ParentRelations)
				{
					if(currentRel.ChildColumns[0] == sourceColumn)
					{
						this.DR = currentRel;
						break;
					}
				}

				if(this.DR == null)
				{
					return FlowDescision.FailJump;
				}

				this.ColName = columnName;
			}
			else
			{
				bs = this.BS;
			}
			
			if(this.DispCol == null || !Object.Equals(DispColName, displayColumnName))
			{
				this.DispColName = null;

				this.DispCol = DataColumnParser.FindColumn(displayColumnName, DR.ParentTable);

				if (this.DispCol == null)
				{
					return FlowDescision.FailJump;
				}
				this.DispColName = displayColumnName;
			}

			DataRow currentRow;
			if(dgv.DataSource == bs)
			{
				currentRow = bs.GetDataRow(cvea.RowIndex);
			}
			else
			{	
				if(bs.Count == 1)
				{
					currentRow = bs.GetDataRow(0);
				}
				else
				{
					currentRow = bs.CreateNewShownDataRow();
					object childKey = currentRow[DR.ChildColumns[0]];
					DataRow[] ParentRows = Array.FindAll(DR.ParentTable.Select(), r => Object.Equals(r[DR.ParentColumns[0]], childKey));
					if(ParentRows.Length == 0)
					{
						return FlowDescision.FailJump;
					}
					// The write goes to the parent row, so every child row that refers to this
					// parent shows the new value.
					ParentRows[0][DispCol] = cvea.Value;
					return FlowDescision.Equal;
				}
			}

			if(currentRow == null)
			{
				return FlowDescision.FailJump;	
			}

			DataRow parentRow = currentRow.GetParentRow(DR);
			if (parentRow == null)
			{
				return FlowDescision.FailJump;
			}
			
			// As above, the edit changes the shared parent row, not the grid's own row.
			parentRow[DispCol] = cvea.Value;
			return FlowDescision.Equal;
		}
	}
}
