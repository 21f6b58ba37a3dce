using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;
using System.Collections.Generic;
using IxvoTia.RegularExpression;
using System.Text.RegularExpressions;
using System.Text;
using System.Drawing;
using IxvoTia.OfficeKit.ErrorHandling;
using System.Diagnostics;
using IxvoTia.OfficeKit.Remoting.Helpers;
using System.Collections.Specialized;
using System.Threading;

namespace IxvoTia.Wo5.GUITools
{
	/// <summary>
	/// Extender that adds a Row-Sorting-Ability to an OKGrid
	/// </summary>
	[ToolboxItem(true)]
	[ToolboxBitmap(typeof(OKGridRowSorting), "ToolboxBitmaps.Sort.bmp")]
	public sealed class OKGridRowSorting : Component, ISupportInitialize
	{
		#region variables, properties & events

		private IContainer components;

		public OKGridRowSorting()
		{
			InitializeComponent();
		}

		private OKGrid _Owner;
		/// <summary>
		/// The OKGrid that will get a Row Sorting Capability
		/// </summary>
		[Category("KIT.Data")]
		[Description("The OKGrid that will get a Row Sorting Capability")]
		[DefaultValue(null)]
		public OKGrid Owner
		{
			get { return _Owner; }
			set
			{
				// Property setters unhook from the old owner and commands before swapping and hook
				// up again afterwards, so handlers never stay attached to a replaced object.
				if (Owner != value)
				{
					Exit();
					_Owner = value;
					Init();
				}
			}
		}

		private const string SortingColumnNameDefault = "_Sorting";
		private string _SortingColumnName = SortingColumnNameDefault;
		/// <summary>
		/// Name of the Column that Contains the costum Sorting strings. 
		/// This column will be added to the Table if it is not already present.
		/// </summary>
		[Category("KIT.Data")]
		[Description("Name of the Column that Contains the costum Sorting strings. This column will be added to the Table if it is not already present.")]
		[DefaultValue(SortingColumnNameDefault)]
		public string SortingColumnName
		{
			get { return _SortingColumnName; }
			set
			{
				if (SortingColumnName != value)
				{
					Exit();
					_SortingColumnName = value;
					Init();
				}
			}
		}

		private bool _Activated = false;
		/// <summary>
		/// Sets Sorting Capability activated.
		/// </summary>
		[Category("KIT.Behavior")]
		[Description("Sets Sorting Capability activated.")]
		[DefaultValue(false)]
		public bool Activated
		{
			get { return _Activated; }
			set
			{
				if (Activated != value)
				{
					Exit();
					_Activated = value;
					Init();
				}
			}
		}

		private OKCommand _CmdRowUp;
		/// <summary>
		/// Command that triggers the current Row to move up.
		/// </summary>
		[Category("KIT.Behavior")]
		[Description("Command that triggers the current Row to move up.")]
		[DefaultValue(null)]
		public OKCommand CmdRowUp
		{
			get { return _CmdRowUp; }
			set
			{
				if (CmdRowUp != value)
				{
					Exit();
					_CmdRowUp = value;
					Init();
				}
			}
		}

		private OKCommand _CmdRowDown;
		/// <summary>
		/// Command that triggers the current Row to move down.
		/// </summary>
		[Category("KIT.Behavior")]
		[Description("Command that triggers the current Row to move up.")]
		[DefaultValue(null)]
		public OKCommand CmdRowDown
		{
			get { return _CmdRowDown; }
			set
			{
				if (CmdRowDown != value)
				{
					Exit();
					_CmdRowDown = value;
					Init();
				}
			}
		}

		private OKCommand _CmdRowDelete;
		/// <summary>
		/// Command that triggers the current Row to be deleted.
		/// </summary>
		[Category("KIT.Behavior")]
		[Description("Command that triggers the current Row to be deleted.")]
		[DefaultValue(null)]
		public OKCommand CmdRowDelete
		{
			get { return _CmdRowDelete; }
			set
			{
				if (CmdRowDelete != value)
				{
					Exit();
					_CmdRowDelete = value;
					Init();
				}
			}
		}


		private int _ConditionValue = -1;
		/// <summary>
		/// PrimaryKey Value of the Row for which the Owner-OKGrid contains the Details.
		/// '-1' means unfiltered!
		/// </summary>
		[Category("KIT.Data")]
		[Description("PrimaryKey Value of the Row for which the Owner-OKGrid contains the Details. '-1' means unfiltered!")]
		[DefaultValue(-1)]
		public int ConditionValue
		{
			get { return _ConditionValue; }
			set
			{
				_ConditionValue = value;
			}
		}

		private string _ConditionColumn;
		/// <summary>
		/// RefColumn-Name to the PrimaryKey of the Parent Table.
		/// Null or Empty, if there is not Parent
		/// </summary>
		[Category("KIT.Data")]
		[Description("RefColumn-Name to the PrimaryKey of the Parent Table. Null or Empty, if there is not Parent")]
		[DefaultValue(null)]
		public string ConditionColumn
		{
			get { return _ConditionColumn; }
			set
			{
				_ConditionColumn = value;
			}
		}

		[Browsable(false)]
		public bool IsActive
		{
			get
			{
				// Needs a sorting column name, the Activated flag and an owner grid. Every move
				// and delete checks this first.
				return (!string.IsNullOrEmpty(SortingColumnName)) && Activated && (Owner != null);
			}
		}
		[Browsable(false)]
		public bool CurrentCanMoveUp
		{
			get
			{
				return CanMoveUp(Owner.CurrentCellAddress.Y);
			}
		}
		[Browsable(false)]
		public bool CurrentCanMoveDown
		{
			get
			{
				return CanMoveDown(Owner.CurrentCellAddress.Y);
			}
		}
		[Browsable(false)]
		public bool CurrentCanDelete
		{
			get { return CanDelete(Owner.CurrentCellAddress.Y); }
		}

		[Browsable(false)]
		public string Condition
		{
			get
			{
				// Any negative value means unfiltered and produces no condition.
				if (_ConditionValue < 0) { return null; }

				// The filter is used only when the column also exists in the bound list. Otherwise
				// every row is treated as belonging to the same parent.
				if (string.IsNullOrEmpty(_ConditionColumn) || Owner.DataSource.GetItemProperties(null)[_ConditionColumn] == null)
				{
					return null;
				}
				else
				{
					// Produces a DataTable filter expression such as "[ParentId]=12", which is
					// inserted into the Select expressions below.
					return string.Format("[{0}]={1}", ConditionColumn, ConditionValue);
				}
			}
		}

		private object CurrentCellChangeTicket = null;

		private bool OptimizeSortingDone;

		private delegate bool MoveToInvoker(int SrcRIdx, int TgtRIdx);

		#endregion

		#region Behavior

		#region Events

		private void Owner_CurrentCellChanged(object sender, EventArgs e)
		{
			// The ticket is null when idle, a fresh InvokeTicket while a call is queued, and false
			// while CurrentCellChange runs. Cell changes raised by that method itself, for example
			// through ClearSelection, are ignored so it does not re-queue itself.
			if (object.Equals(CurrentCellChangeTicket, false)) return;
			// Deferred through BeginInvoke so the grid finishes its own current-cell bookkeeping
			// first. Storing a new ticket makes any earlier queued call a no-op, so a burst of
			// changes is handled only once.
			_Owner.BeginInvoke(new ParameterizedThreadStart(CurrentCellChange), new object[] { CurrentCellChangeTicket = new InvokeTicket() });
		}

		private void CurrentCellChange(object Ticket)
		{
			// Only the most recently queued ticket does any work.
			if (!object.ReferenceEquals(CurrentCellChangeTicket, Ticket)) return;
			CurrentCellChangeTicket = false;
			CurrentCellChange();
			CurrentCellChangeTicket = null;
		}

		private int LastCurrentRow = -1;
		private int Last_OwnerLostFocusInNewRow = -1;
		private DateTime Last_OwnerLostFocusInNewRowTimeStamp = DateTime.MinValue;
		private void CurrentCellChange()
		{
			if (LastCurrentRow == Owner.CurrentCellAddress.Y)
			{
				// no change of current row => no need to update 
				return;
			}

			// Notes when the grid lost focus while the new-row placeholder was current and the
			// current cell moved to the row above it.
			if (!_Owner.Focused && LastCurrentRow == Owner.NewRowIndex)
			{
				// OWner current row was the AddingNewRow, but the Owner has lost focus just now.
				// It's possible that this is due to a attempt to Btn_CmdRowUp the row currently inserted...
				Point currentCell = Owner.CurrentCellAddress;

				if (currentCell.Y == LastCurrentRow - 1)
				{
					// the current Row stays the new-Row, but the current cell has changed...
					Last_OwnerLostFocusInNewRowTimeStamp = DateTime.Now;
					Last_OwnerLostFocusInNewRow = LastCurrentRow;
				}
			}
			LastCurrentRow = Owner.CurrentCellAddress.Y;

			// The commands are enabled only for moves and deletes the sort strings allow at the
			// current row.
			bool CanSort = IsActive;

			if (_CmdRowDown != null)
				_CmdRowDown.Enabled = (CanSort) && CurrentCanMoveDown;
			if (_CmdRowUp != null)
				_CmdRowUp.Enabled = (CanSort) && CurrentCanMoveUp;
			if (_CmdRowDelete != null)
				_CmdRowDelete.Enabled = (CanSort) && (Owner != null) && (Owner.AllowUserToDeleteRows) && CurrentCanDelete;

			DataRow[] Rows = GetDataRowSources(Owner.CurrentCellAddress.Y);
			// A row with child rows (its sort string is a prefix of theirs) is selected together
			// with those children, located in the view by the first primary-key column.
			if (Rows.Length > 1)
			{
				Owner.ClearSelection();
				DataColumn PrimKey = Rows[0].Table.PrimaryKey[0];
				foreach (DataRow Row in Rows)
				{
					int Idx = _Owner.DataSource.Find(PrimKey.ColumnName, Row[PrimKey]);
					if (Idx >= 0 && Idx < Owner.RowCount)
					{
						Owner.Rows[Idx].Selected = true;
					}
				}
			}
		}


		#endregion

		#region Utilities

		/// <summary>
		/// Switchs the current Row one up.
		/// </summary>
		public void MoveUp(object sender, EventArgs e)
		{
			int RowIndex = Owner.CurrentCellAddress.Y;
			MoveUp(RowIndex);

			// need to focus again because the Buttons (usually of the Main-PopUp-Menu) have set the focus elsewhere.
			if (!Owner.Focused) Owner.Focus();

			if (Owner.RowHeightMode == OKGrid.RowHeightEnum.Optimal)
				Owner.AutoResizeRows(DataGridViewAutoSizeRowsMode.DisplayedCells);
		}
		/// <summary>
		/// Switches Row[<paramref name="RowIndex"/>] with Row[<paramref name="RowIndex"/> - 1]
		/// </summary>
		/// <param name="RowIndex"></param>
		/// <returns></returns>
		public bool MoveUp(int RowIndex)
		{
			return MoveTo(RowIndex, RowIndex - 1);
		}
		/// <summary>
		/// Switchs the current Row one down.
		/// </summary>
		public void MoveDown(object sender, EventArgs e)
		{
			MoveDown(Owner.CurrentCellAddress.Y);

			if (!Owner.Focused) Owner.Focus();

			if (Owner.RowHeightMode == OKGrid.RowHeightEnum.Optimal)
				Owner.AutoResizeRows(DataGridViewAutoSizeRowsMode.DisplayedCells);
		}
		/// <summary>
		/// Switches Row[<paramref name="RowIndex"/>] with Row[<paramref name="RowIndex"/> + 1]
		/// </summary>
		/// <param name="RowIndex"></param>
		/// <returns></returns>
		public bool MoveDown(int RowIndex)
		{
			return MoveTo(RowIndex, RowIndex + 1);
		}
		/// <summary>
		/// Moves the Given Row to given Target Row.
		/// </summary>
		/// <param name="SourceRowIndex">The Row that gets Moved.</param>
		/// <param name="TargetRowIndex">A Row in the Group where <paramref name="SourceRowIndex"/> should get into.</param>
		/// <returns>
		/// True, if moved was successfull
		/// False, if SourceRowIndex is not moveable, SourceRowIndex = TargetRowIndex or TargetRowIndex is not in the same Group
		/// </returns>
		public bool MoveTo(int SourceRowIndex, int TargetRowIndex)
		{
			try
			{
				// Sort strings are renumbered once before the first move after (re)initialisation,
				// so the string comparisons below work on contiguous indices.
				if (!OptimizeSortingDone) OptimizeSorting();

				if (!CanMoveTo(SourceRowIndex, TargetRowIndex))
				{
					return false;
				}

				// make shure there is no pendig data. 'Else pending data will be lost' 
				if (SourceRowIndex == Owner.NewRowIndex)
				{
					if (SourceRowIndex == Owner.CurrentCellAddress.Y)
					{
						Owner.NotifyCurrentCellDirty(true);
						DataRowView RowView = _Owner.DataSource[SourceRowIndex] as DataRowView;
						RowView.EndEdit();
					}
					else
					{
						// The new-row placeholder is movable only while it is the current row.
						return false; // should never happen, but it's to dangerous to go on.
					}
				}
				// make shure there is no pendig data. 'Else pending data will be lost' 
				if (TargetRowIndex == Owner.NewRowIndex)
				{
					if (TargetRowIndex == Owner.CurrentCellAddress.Y)
					{
						Owner.NotifyCurrentCellDirty(true);
						DataRowView RowView = _Owner.DataSource[TargetRowIndex] as DataRowView;
						RowView.EndEdit();
						return false;
					}
					else
					{
						return false; // should never happen, but it's to dangerous to go on.
					}
				}


				int ColIdx = Owner.CurrentCellAddress.X;
				DataRow[] SourceRows = GetDataRowSources(SourceRowIndex);

				DataRow[] MovingRows = GetDataRowsMoving(SourceRowIndex, TargetRowIndex);

				// Only a single row with no child rows can be moved this way.
				if (SourceRows.Length > 1)
					throw new NotSupportedException("Moving Groups is not yet supported!");
				else if (SourceRows.Length == 0)
					throw new InvalidOperationException("DataRow State seems to be invalid for moving... Edit on Sort not ended?");

				DataRow SourceRow = SourceRows[0];

				// Make the movement... including notification..
				Owner.DataSource.SuspendListChangedEvents();
				try
				{
					/*
					 * Den übergebenen Wert so lange den Zeilen(abschnitt) um den TargetRow weiterschieben, bis die Quelle erreicht ist.
					 */

					// Wert des SortierStrings 
					object SourceValue = SourceRow[SortingColumnName];

					// Die Weiterzugebenden Reihen, von Target bis Quelle
					for (int i = MovingRows.Length - 1; i >= 0; i--)
					{
						DataRow MovingRow = MovingRows[i];
						// speichern des eigenen Wert, für die jeweils andere Zeile
						object bb = SourceValue;
						SourceValue = MovingRow[SortingColumnName];
						MovingRow[SortingColumnName] = bb;
						MovingRow.EndEdit();
					}


					// die Zielsource zu den anderen Zeilen bringen...
					SourceRow[SortingColumnName] = SourceValue;
					SourceRow.EndEdit();
				}
				finally
				{
					Owner.DataSource.ResumeListChangedEvents();
				}

				// Always, so that the Child-SortStrings will be shown correct (expduially in OPtimal-Mode for the Main-Grid)
				if (Owner.RowHeightMode != OKGrid.RowHeightEnum.Optimal)
					_Owner.DataSource.ResetBindings(false);


				// Reset CUrrentCell / Focus
				Owner.CurrentCell = Owner[ColIdx, (Owner.CurrentCellAddress.Y == SourceRowIndex) ? TargetRowIndex : SourceRowIndex]; // again the right cell...

				Refresh();

				return true;
			}
			catch (Exception Exp)
			{
				Trace.TraceError("#ERROR# RowSorting.MoveTo({1},{2}, newIdx: {3}): {0}",
					ErrorHandler.GetErrorDescription(Exp), SourceRowIndex, TargetRowIndex, _Owner.NewRowIndex);
				throw Exp;
			}
		}

		/// <summary>
		/// Determines wether or not the Given Row can be moved up or down (i.e. it is Valid and not a Header...)
		/// </summary>
		/// <param name="RowIndex"></param>
		/// <returns></returns>
		/// <remarks>
		/// The Row has to be in the same Group as the rows around!
		/// </remarks>
		public bool CanMove(int RowIndex)
		{
			return CanMoveUp(RowIndex) && CanMoveDown(RowIndex);
		}
		/// <summary>
		/// Determines wether or not the Given Row can be moved up (i.e. it is Valid and not the first of its group...)
		/// </summary>
		/// <param name="RowIndex"></param>
		/// <returns></returns>
		/// <remarks>
		/// The Row has to be in the same Group as the row directly Above it!
		/// </remarks>
		public bool CanMoveUp(int RowIndex)
		{
			return CanMoveTo(RowIndex, RowIndex - 1);
		}
		/// <summary>
		/// Determines wether or not the Given Row can be moved down (i.e. it is Valid and not the last of its group...)
		/// </summary>
		/// <param name="RowIndex"></param>
		/// <returns></returns>
		/// <remarks>
		/// The Row has to be in the same Group as the row directly under it!
		/// </remarks>
		public bool CanMoveDown(int RowIndex)
		{
			return CanMoveTo(RowIndex, RowIndex + 1);
		}
		/// <summary>
		/// Determines wether or not Row[<paramref name="SourceRowIndex"/>] can be moved to Row[<paramref name="TargetRowIndex"/>]
		/// </summary>
		/// <param name="SourceRowIndex"></param>
		/// <param name="TargetRowIndex"></param>
		/// <returns></returns>
		/// <remarks>
		/// Source and Target must be Indexes into the Grid (support '-1' as Target), 
		/// Source has to be in the same Group as Target!
		/// </remarks>
		public bool CanMoveTo(int SourceRowIndex, int TargetRowIndex)
		{
			try
			{
				if (!IsActive)
					return false;
				int RowCount = _Owner.DataSource.Count;
				// Indices are positions in the bound list. The new-row placeholder can never be
				// the source.
				if (SourceRowIndex < 0 || TargetRowIndex < 0 || SourceRowIndex >= RowCount || TargetRowIndex >= RowCount || SourceRowIndex == _Owner.NewRowIndex)
				{
					return false;
				}

				SortInfo SourceSortInfo = GetRowsSortInfo(SourceRowIndex);
				SortInfo TargetSortInfo = GetRowsSortInfo(TargetRowIndex);

				// compare the Bound...
				SortInfo SourceBind = SourceSortInfo.GetBoundToGroupSortInfo();
				SortInfo TargetBind = TargetSortInfo.GetBoundToGroupSortInfo();

				// if all is the same the movement is possible...
				if (object.Equals(SourceBind, TargetBind))
					return true;
			}
			catch { }
			return false;
		}

		private bool CanDelete(int RowIndex)
		{
			try
			{
				if (!IsActive || RowIndex < 0 || RowIndex >= _Owner.RowCount)
					return false;
				// Rows that are bound to an open group cannot be deleted on their own.
				if ((RowIndex == _Owner.NewRowIndex) || (!GetRowsSortInfo(RowIndex).IsFreeToMove))
				{
					return false;
				}
				return true;
			}
			catch { }
			return false;
		}

		/// <summary>
		/// Gets all Rows that have to be shifted to get from SourceRow to TargetRow.
		/// </summary>
		/// <param name="SourceRowIndex">Index of the Row the User wants to move.</param>
		/// <param name="TargetRowIndex">Index of the Row, the Row the user wants to move the Row at <paramref name="SourceRowIndex"/> to</param>
		/// <returns></returns>
		private DataRow[] GetDataRowsMoving(int SourceRowIndex, int TargetRowIndex)
		{
			DataTable RowsOfInterest = DataTableInBindingSourceTools.GetAttachedDataTable(_Owner.DataSource);

			string SourceStr, TargetStr;
			// Indices outside the list are replaced by bounding strings, "0" below and "99999"
			// above, so the range covers everything to that end. InsertAt relies on this to select
			// all rows from the insert index onward.
			if (SourceRowIndex < 0) SourceStr = "0";
			else if (SourceRowIndex >= _Owner.DataSource.Count) SourceStr = "99999";
			else
			{
				DataRowView RowView = _Owner.DataSource[SourceRowIndex] as DataRowView;
				SourceStr = (RowView.Row[_SortingColumnName]) as string;
			}
			if (TargetRowIndex < 0) TargetStr = "0";
			else if (TargetRowIndex >= _Owner.DataSource.Count) TargetStr = "99999";
			else
			{
				DataRowView RowView = _Owner.DataSource[TargetRowIndex] as DataRowView;
				TargetStr = (RowView.Row[_SortingColumnName]) as string;
			}

			// Moving up selects rows in [target, source). Moving down selects rows in (source,
			// target], and NOT LIKE leaves out the source's own child rows, whose strings start
			// with the source string. For example, moving "0002" to "0004" selects "0003" and
			// "0004" but not "0002.0001".
			string SelectString = string.IsNullOrEmpty(Condition) ?
				string.Format((SourceRowIndex > TargetRowIndex) ?
					"([{1}] < '{2}') AND ([{1}] >= '{3}')" :
					"([{1}] > '{2}') AND ([{1}] NOT LIKE '{2}*') AND ([{1}] <= '{3}')",
					Condition, _SortingColumnName, SourceStr, TargetStr) :
					string.Format((SourceRowIndex > TargetRowIndex) ?
					"({0}) AND ([{1}] < '{2}') AND ([{1}] >= '{3}')" :
					"({0}) AND ([{1}] > '{2}') AND ([{1}] NOT LIKE '{2}*') AND ([{1}] <= '{3}')",
					Condition, _SortingColumnName, SourceStr, TargetStr);

			// The rows come back in ascending string order, so fixed four-digit indices compare
			// correctly as plain text.
			DataRow[] Rows = RowsOfInterest.Select(SelectString,
				string.Format("[{0}]", _SortingColumnName), DataViewRowState.CurrentRows);

			return Rows;
		}
		/// <summary>
		/// Gets the Rows that are the Source of the given Row in the View
		/// </summary>
		/// <param name="SourceRowIndex"></param>
		/// <returns></returns>
		private DataRow[] GetDataRowSources(int SourceRowIndex)
		{
			if (SourceRowIndex < 0) return new DataRow[0];

			string FilterString;
			DataRowView RowView = _Owner.DataSource[SourceRowIndex] as DataRowView;

			// LIKE with a trailing wildcard returns the row itself plus every descendant whose
			// sort string extends it.
			FilterString = string.IsNullOrEmpty(Condition) ?
				string.Format("([{1}] LIKE '{2}*')", Condition, _SortingColumnName, RowView.Row[_SortingColumnName]) :
				string.Format("({0}) AND ([{1}] LIKE '{2}*')", Condition, _SortingColumnName, RowView.Row[_SortingColumnName]);

			DataRow[] Rows = RowView.Row.Table.Select(FilterString,
				string.Format("[{0}]", _SortingColumnName), DataViewRowState.CurrentRows); // ist korrekt so! muss gesettet weden um zu sortieren!!!

			// A row still being added is not among CurrentRows, so it is put first by hand.
			if (RowView.IsNew && RowView.IsEdit)
			{
				DataRow[] AllRows = new DataRow[Rows.Length + 1];
				for (int i = 0; i < Rows.Length - 0; i++)
				{
					AllRows[i + 1] = Rows[i];
				}
				AllRows[0] = RowView.Row;
				return AllRows;
			}
			return Rows;
		}

		/// <summary>
		/// Gets the Last SortInfo in the Table, regardless of the filter condition!
		/// </summary>
		/// <returns></returns>
		private SortInfo GetLastRowsSortInfo_Unfiltered()
		{
			Owner.DataSource.SuspendListChangedEvents();
			try
			{
				// Resetting the view sort keeps the bound list ordered by the sort string, so list
				// indices match the string order.
				Owner.DataSource.RemoveSort();
				Owner.DataSource.Sort = SortingColumnName;
			}
			finally
			{
				Owner.DataSource.ResumeListChangedEvents();
			}
			DataTable MyTable = DataTableInBindingSourceTools.GetAttachedDataTable(Owner.DataSource);
			DataRow[] Rows = MyTable.Select(null, Owner.DataSource.Sort);

			if (Rows.Length == 0)
			{
				return null;
			}
			string SortString = Rows[Rows.Length - 1][SortingColumnName] as string;
			// An empty string, or "9999" while fewer than 9999 rows exist, is a placeholder left
			// by GetRowsSortInfo or Parse. It is rebuilt from the preceding row, or "0000" is used
			// when no preceding row exists.
			if (string.IsNullOrEmpty(SortString) ||
				(string.Equals(SortString, "9999") && Rows.Length < 9999))
			{
				if (TryRecursiveFixSorting(Rows, Rows.Length - 1))
				{
					SortString = Rows[Rows.Length - 1][SortingColumnName] as string;
				}
				else
				{
					SortString = "0000";
					Rows[Rows.Length - 1][SortingColumnName] = SortString;
				}
			}
			return SortInfo.Parse(SortString);
		}

		/// <summary>
		/// Gives Rows[IndexToFix] the main index following its predecessor, with children dropped,
		/// repairing placeholder predecessors first. For example, a predecessor "0004.0002" gives
		/// "0005". It returns false only for the first row.
		/// </summary>
		private bool TryRecursiveFixSorting(DataRow[] Rows, int IndexToFix)
		{
			int PreIdx = IndexToFix - 1;
			if (PreIdx < 0)
				return false;
			string SortString = Rows[PreIdx][SortingColumnName] as string;
			// recursiv
			if (string.IsNullOrEmpty(SortString) || string.Equals(SortString, "9999"))
			{
				if (TryRecursiveFixSorting(Rows, PreIdx))
				{
					SortString = Rows[PreIdx][SortingColumnName] as string;
				}
				else
				{
					SortString = "0000";
				}
			}
			SortInfo PreInfo = SortInfo.Parse(SortString);

			// this rows SortInfo is exactly this...
			PreInfo.ChildGroupInfo = null;
			PreInfo.SortGroupIndex++;
			Rows[IndexToFix][SortingColumnName] = PreInfo.ToString();

			return true;
		}

		/// <summary>
		/// Get The Sorting-Information of Row[<paramref name="SourceRowIndex"/>]
		/// </summary>
		/// <param name="SourceRowIndex"></param>
		/// <returns></returns>
		private SortInfo GetRowsSortInfo(int SourceRowIndex)
		{
			Owner.DataSource.SuspendListChangedEvents();
			try
			{
				Owner.DataSource.RemoveSort();
				Owner.DataSource.Sort = SortingColumnName;
			}
			finally
			{
				Owner.DataSource.ResumeListChangedEvents();
			}
			DataRowView RowView = _Owner.DataSource[SourceRowIndex] as DataRowView;

			string SortString = RowView.Row[SortingColumnName] as string;
			if (SortString == null)
			{
				// A missing sort string is stored as "9999" so it sorts last and is recognised as
				// a placeholder later.
				SortString = "9999";
				RowView.Row[SortingColumnName] = SortString;
			}

			return SortInfo.Parse(SortString);
		}

		#endregion



		#region SortInfo

		/// <summary>
		/// Parsed form of one sort string. Each level is a four-digit index, and a child level
		/// follows its parent after "." when it is open or ":" when it is closed. For example, main
		/// 3 with an open child 1 is written "0003.0001".
		/// </summary>
		sealed class SortInfo : IComparable<SortInfo>
		{
			static Regex SortInfoParser = new SortStringParser();

			public enum Difference
			{
				None,
				OpenSortGroup,
				SortGroupIndex,
				ChildGroups
			}

			public int SortGroupIndex;
			public bool IsOpenSortGroup;

			/// <summary>
			/// SortInfo that is one of the Fields within that is in the SortGroup specified by this.
			/// Actually the Info carried by this SortInfo speaks about the SortGroup, the rest is
			/// Child of it...
			/// </summary>
			public SortInfo ChildGroupInfo;
			public SortInfo ParentGroupInfo;

			public SortInfo(int SortGroupIndex, bool IsOpenSortGroup)
			{
				this.IsOpenSortGroup = IsOpenSortGroup;
				this.SortGroupIndex = SortGroupIndex;
			}

			public bool IsMainSortGroup { get { return (ParentGroupInfo == null); } }

			public bool HasChildSortGroups { get { return ChildGroupInfo != null; } }

			/// <summary>
			/// Returns 'true' if the SortInfo is not bound to any open Group..
			/// </summary>
			public bool IsFreeToMove { get { return GetBoundToGroupSortInfo() == null; } }

			/// <summary>
			/// String representation of the Outer-most Open Sorting Group.
			/// Or 'null' if the SortInfo is not bound to any open Group.
			/// </summary>
			public string BoundToGroup
			{
				get
				{
					StringBuilder sb = new StringBuilder();
					return MainGroupInfo.GetBoundToGroupSortInfo().ToString();
				}
			}

			/// <summary>
			/// Returns the SortInfo of either 
			/// (1) the Last Parent that is the current last in the group (ChildGroupInfo == null) or
			/// (2) the Last Parent that is not Part of an Open-Group
			/// </summary>
			/// <returns>
			/// Returns 'null' if the SortInfo is not bound to any open Group..
			/// </returns>
			public SortInfo GetBoundToGroupSortInfo()
			{
				if (!HasChildSortGroups)
				{
					// last one, not part of other groups.
					if (!IsOpenSortGroup && !IsMainSortGroup)
					{
						return new SortInfo(ParentGroupInfo.SortGroupIndex, ParentGroupInfo.IsOpenSortGroup);
					}
					return null;
				}


				SortInfo Child = ChildGroupInfo.GetBoundToGroupSortInfo();
				if (!IsMainSortGroup && Child == null && !IsOpenSortGroup)
				{
					// the last of this group...
					return new SortInfo(ParentGroupInfo.SortGroupIndex, ParentGroupInfo.IsOpenSortGroup) { };
				}
				else if (!IsMainSortGroup && Child != null)
				{
					// one of the group is bound to a group, but target is not
					SortInfo MyCopy = new SortInfo(ParentGroupInfo.SortGroupIndex, ParentGroupInfo.IsOpenSortGroup);
					// The copy is relinked as the child's parent, which changes the parent link of
					// this instance's child.
					MyCopy.ChildGroupInfo = ChildGroupInfo;
					ChildGroupInfo.ParentGroupInfo = MyCopy;
					return MyCopy;
				}
				else
				{
					return ChildGroupInfo;
				}
			}

			public SortInfo MainGroupInfo
			{
				get
				{
					SortInfo ret;
					for (ret = this; !ret.IsMainSortGroup; ret = ret.ParentGroupInfo) { }
					return ret;
				}
			}

			public override string ToString()
			{
				StringBuilder sb = new StringBuilder();
				return ToString(sb).ToString();
			}

			public StringBuilder ToString(StringBuilder sb)
			{
				// The first level has no separator. Deeper levels are prefixed with "." when open
				// and ":" when closed, and each index is padded to four digits.
				sb.AppendFormat("{0}{1:0000}", (sb.Length == 0) ? string.Empty : IsOpenSortGroup ? "." : ":", SortGroupIndex);
				if (HasChildSortGroups)
				{
					ChildGroupInfo.ToString(sb);
				}
				return sb;
			}

			public static SortInfo Parse(string SortString)
			{
				SortInfo Ret;
				if (!TryParse(SortString, out Ret))
					Ret = new SortInfo(9999, false);
				return Ret;
			}

			public static bool TryParse(string SortString, out SortInfo Result)
			{
				Result = null;
				if (SortString == null) return false;

				Match SortMatch = SortInfoParser.Match(SortString);
				if (!SortMatch.Success)
				{
					return false;
				}

				// set main
				Result = new SortInfo(int.Parse(SortMatch.Groups["Main"].Value), false);
				Group Seperators = SortMatch.Groups["Seperator"];
				Group SubGroups = SortMatch.Groups["Sub"];

				SortInfo This = Result;
				for (int i = 0; i < SubGroups.Captures.Count; i++)
				{
					// The i-th separator belongs to the i-th sub index.
					This.ChildGroupInfo = new SortInfo(int.Parse(SubGroups.Captures[i].Value), (Seperators.Captures[i].Value == "."));
					This.ChildGroupInfo.ParentGroupInfo = This;

					This = This.ChildGroupInfo;
				}
				return true;
			}


			public int CompareTo(SortInfo other)
			{
				Difference Reason;
				int Ret = ComparePart(other, out Reason);
				if (Ret == 0)
				{
					if (!HasChildSortGroups)
						return 0;
					return ChildGroupInfo.CompareTo(other.ChildGroupInfo);
				}
				return Ret;
			}

			public int ComparePart(SortInfo other, out Difference Reason)
			{
				// At the same level, open groups sort before closed entries. Then the index
				// decides. Then an entry without children sorts before one with children.
				if (IsOpenSortGroup)
				{
					if (!other.IsOpenSortGroup)
					{
						Reason = Difference.OpenSortGroup;
						return -1;
					}
				}
				else if (other.IsOpenSortGroup)
				{
					Reason = Difference.OpenSortGroup;
					return 1;
				}

				int DiffIdx;
				if ((DiffIdx = Math.Sign(SortGroupIndex - other.SortGroupIndex)) != 0)
				{
					Reason = Difference.SortGroupIndex;
					return DiffIdx;
				}

				if (HasChildSortGroups)
				{
					if (!other.HasChildSortGroups)
					{
						Reason = Difference.ChildGroups;
						return 1;
					}
				}
				else if (other.HasChildSortGroups)
				{
					Reason = Difference.ChildGroups;
					return -1;
				}
				Reason = Difference.None;
				return 0;
			}

			/// <summary>
			/// Equality means CompareTo returns 0. It compares this level and its children, not its
			/// parents.
			/// </summary>
			public override bool Equals(object obj)
			{
				SortInfo other = obj as SortInfo;
				if (other == null)
					return false;
				return this.CompareTo(other) == 0;
			}

			public override int GetHashCode()
			{
				return GetChildHash() ^ Reverse(GetParentHash()) ^ GetParentHash();
			}

			/// <summary>
			/// Reverses the bit order of p, so that XOR with the unreversed value does not cancel
			/// it out.
			/// </summary>
			private static int Reverse(int p)
			{
				BitVector32 pBits = new BitVector32(p);
				BitVector32 retBits = new BitVector32();
				for (int i = 0; i < 32; i++)
				{
					retBits[1 << (32 - i - 1)] = pBits[1 << i];
				}
				return retBits.Data;
			}

			private int GetPartHash()
			{
				return SortGroupIndex.GetHashCode() ^ IsOpenSortGroup.GetHashCode();
			}

			private int GetParentHash() { return IsMainSortGroup ? 0 : (ParentGroupInfo.GetPartHash() ^ ParentGroupInfo.GetChildHash()); }

			private int GetChildHash() { return HasChildSortGroups ? (ChildGroupInfo.GetPartHash() ^ ChildGroupInfo.GetChildHash()) : 0; }

			/// <summary>
			/// Descends both chains level by level until they differ or the first one ends. The out
			/// parts are the levels where it stopped.
			/// </summary>
			internal static int FindDifference(SortInfo first, SortInfo second, out SortInfo firstPart, out SortInfo secondPart, out Difference Reason)
			{
				firstPart = first;
				secondPart = second;
				while (true)
				{
					int ret;
					if ((ret = firstPart.ComparePart(secondPart, out Reason)) != 0)
					{
						return ret;
					}
					else
					{
						if (!firstPart.HasChildSortGroups)
							return ret; //the same...

						firstPart = firstPart.ChildGroupInfo;
						secondPart = secondPart.ChildGroupInfo;
					}
				}
			}
		}


		#endregion

		#region SortStringAccess
		/// <summary>
		/// Walks the rows in their current sort order and rewrites each sort string relative to the
		/// one before it. This closes gaps, gives open and closed groups their flags, and keeps the
		/// last member of a group closed.
		/// </summary>
		public abstract class SortStringAccess
		{
			public static void OptimizeSorting(SortStringAccess SortJob)
			{
				SortInfo LastInfo = new SortInfo(0, false);
				for (int i = 0; i < SortJob.Count; i++)
				{
					string SortString = SortJob[i];
					SortInfo Info = SortInfo.Parse(SortString);
					SortInfo firstPart, secondPart;
					SortInfo.Difference Reason;
					// Compares the row against the expected next position, which is one past the
					// previous row's position. Zero means the string already sits where it should.
					int Diff = SortInfo.FindDifference(Info, LastInfo.MainGroupInfo, out firstPart, out secondPart, out Reason);
					if (Diff == 0)
					{
						// The row is already in place, so the expected position just moves on by
						// one.
						LastInfo.SortGroupIndex++;
						SortJob[i] = Info.ToString();
						continue;
					}
					// Each pass copies the row's shape at the first differing level onto the
					// expected position, then searches again. It stops once the two agree or no
					// rule applies, and the row is then written from that adjusted state.
					bool HasWork = true;
					while (HasWork)
					{
						if (Diff < 0)
						{
							switch (Reason)
							{
							case SortInfo.Difference.OpenSortGroup:
								secondPart.IsOpenSortGroup = firstPart.IsOpenSortGroup;
								Diff = SortInfo.FindDifference(firstPart, secondPart, out firstPart, out secondPart, out Reason);
								break;
							case SortInfo.Difference.SortGroupIndex:
								// If the row has children but the expected position does not, the
								// expected position steps back one and opens a child level at 0,
								// so the row becomes the first child.
								if (firstPart.HasChildSortGroups && !secondPart.HasChildSortGroups)
								{
									// insert a _hierachigal_ Sort-Index before
									secondPart.SortGroupIndex--;
									secondPart.ChildGroupInfo = new SortInfo(0, firstPart.ChildGroupInfo.IsOpenSortGroup);
									firstPart.ChildGroupInfo.SortGroupIndex = 0;
								}
								else
								{
									firstPart.SortGroupIndex = secondPart.SortGroupIndex;
								}
								Diff = SortInfo.FindDifference(firstPart, secondPart, out firstPart, out secondPart, out Reason);
								break;
							// Ensures the last element remains the last of its group but is
							// closed: its children are dropped and the index moves one past the
							// expected one.
							case SortInfo.Difference.ChildGroups:
								// make shure that the last element remains the last but is not open
								secondPart.ChildGroupInfo = null;
								secondPart.SortGroupIndex++;
								firstPart.SortGroupIndex = secondPart.SortGroupIndex;
								HasWork = false;
								break;
							case SortInfo.Difference.None:
							default:
								HasWork = false;
								break;
							}
							continue;
						}
						else if (Diff > 0)
						{
							switch (Reason)
							{
							case SortInfo.Difference.OpenSortGroup:
								secondPart.IsOpenSortGroup = firstPart.IsOpenSortGroup;
								Diff = SortInfo.FindDifference(firstPart, secondPart, out firstPart, out secondPart, out Reason);
								break;
							case SortInfo.Difference.SortGroupIndex:
								if (!firstPart.HasChildSortGroups && secondPart.HasChildSortGroups)
								{
									secondPart.ChildGroupInfo = null;
									secondPart.SortGroupIndex++;
								}
								firstPart.SortGroupIndex = secondPart.SortGroupIndex;
								Diff = SortInfo.FindDifference(firstPart, secondPart, out firstPart, out secondPart, out Reason);
								break;
							case SortInfo.Difference.ChildGroups:
								secondPart.ChildGroupInfo = new SortInfo(0, firstPart.IsOpenSortGroup);
								firstPart.ChildGroupInfo.SortGroupIndex = 0;
								Diff = SortInfo.FindDifference(firstPart, secondPart, out firstPart, out secondPart, out Reason);
								break;// so bleibt er der letzte
							case SortInfo.Difference.None:
							default:
								HasWork = false;
								break;
							}
							continue;
						}
						else
							break;
					}// while(HasWork)

					SortJob[i] = Info.ToString();
					// The adjusted expected position, plus one, becomes the reference for the next
					// row. That is why the rows must be supplied already sorted by the sorting
					// column.
					LastInfo = secondPart;
					LastInfo.SortGroupIndex++;


				}
			}
			protected SortStringAccess() { }

			public abstract string this[int index] { get; set; }

			public abstract int Count { get; }
		}

		private sealed class RowSortStringAccess : SortStringAccess
		{
			DataRow[] Rows;
			DataColumn SortCol;

			public RowSortStringAccess(DataRow[] ValidRows, DataColumn SortCol)
			{
				this.Rows = ValidRows;
				this.SortCol = SortCol;
			}
			public override string this[int index]
			{
				get { return (Rows[index][SortCol] as string); }
				set { Rows[index][SortCol] = value; }
			}

			public override int Count { get { return Rows.Length; } }
		}
		#endregion

		#region Queries

		public void OptimizeSorting()
		{
			if (_Owner != null)
			{
				_Owner.DataSource.SuspendListChangedEvents();
			}
			try
			{
				// attend the backbinding to the datasource!
				DataTable Table = GetTable();
				// Filtered to the current parent and sorted by sort string, because
				// SortStringAccess.OptimizeSorting depends on that order.
				DataRow[] Rows = Table.Select(Condition, SortingColumnName, DataViewRowState.CurrentRows);


				if (Rows.Length > 0)
				{
					// Loading mode is used for the bulk rewrite of sort strings.
					Table.BeginLoadData();
					Table.BeginInit();
					try
					{
						DataColumn SortCol = Table.Columns[SortingColumnName];

						OptimizeSorting(Rows, SortCol);
					}
					finally
					{
						Table.EndInit();
						Table.EndLoadData();
					}
				}
				OptimizeSortingDone = true;
			}
			finally
			{
				if (_Owner != null)
				{
					_Owner.DataSource.ResumeListChangedEvents();
				}
			}

		}


		public void ApplySorting(DataRow[] RowsToSort)
		{
			if (RowsToSort.Length == 0) return;

			DataColumn SortCol = RowsToSort[0].Table.Columns[SortingColumnName];

			OptimizeSorting(RowsToSort, SortCol);
		}

		public void CheckSorting(DataRow[] RowsToSort, out bool hasEmptySorting, out bool hasSetSorting)
		{
			hasEmptySorting = false;
			hasSetSorting = false;

			if (RowsToSort.Length == 0) return;

			DataColumn SortCol = RowsToSort[0].Table.Columns[SortingColumnName];

			SortStringAccess SortJob = new RowSortStringAccess(RowsToSort, SortCol);
			for (int i = 0; i < RowsToSort.Length; i++)
			{
				string SortString = SortJob[i];
				if (string.IsNullOrEmpty(SortString))
					hasEmptySorting = true;
				else
				{
					// Detect Bool
					SortInfo info;
					if (!hasSetSorting && SortInfo.TryParse(SortString, out info))
						hasSetSorting = true;
				}
			}
		}

		private void OptimizeSorting(DataRow[] ValidRows, DataColumn SortCol)
		{
			SortStringAccess SortJob = new RowSortStringAccess(ValidRows, SortCol);
			SortStringAccess.OptimizeSorting(SortJob);
		}
		#endregion

		#region private Methodes

		private DataTable GetTable()
		{
			// The binding source can point at a table, at a table inside a DataSet, or at a
			// relation. For a relation, the DataMember names the relation and its child table
			// holds the rows.
			object TableOrSet = _Owner.DataSource.DataSource;
			DataTable RowsOfInterest;
			if (TableOrSet is DataSet)
			{
				string TblGlobalName = _Owner.DataSource.DataMember;
				RowsOfInterest = (TableOrSet as DataSet).Tables[TblGlobalName];
				if (RowsOfInterest == null)
				{
					RowsOfInterest = (TableOrSet as DataSet).Relations[TblGlobalName].ChildTable;
				}
			}
			else
			{
				RowsOfInterest = (DataTable)TableOrSet;
			}
			return RowsOfInterest;
		}

		#endregion

		#endregion

		#region Initialize & Dispose

		private void Owner_DataSourceChanged(object sender, EventArgs e)
		{
			Exit();
			Init();
		}

		public void Refresh()
		{
			// make certain to change state
			LastCurrentRow = -2;
			CurrentCellChange();
		}

		#region ISupportInitialize Members

		private bool Initializing { get { return InitializingCnt > 0; } }
		private int InitializingCnt = 0;

		public void BeginInit()
		{
			InitializingCnt++;
		}

		/// <summary>
		/// Changes made while initialising are not hooked up, so everything is wired once here
		/// after the designer has set all properties.
		/// </summary>
		public void EndInit()
		{
			InitializingCnt--;
			// so that properties my be set if the controls are not test-Owner in the desinger.
			Exit();
			Init();
		}

		#endregion

		private void Init()
		{
			if (!Initializing)
			{
				if (_Owner != null)
				{
					_Owner.CurrentCellChanged += new EventHandler(Owner_CurrentCellChanged);
					_Owner.DataSourceChanged += new EventHandler(Owner_DataSourceChanged);
					_Owner.KeyDown += new KeyEventHandler(_Owner_KeyDown);

					// Column-header sorting is switched off because row order comes only from the
					// sort column.
					_Owner.NonSortableMode = true;

					if (!string.IsNullOrEmpty(_SortingColumnName) && _Owner.DataSource != null)
					{
						_Owner.DataSource.DataSourceChanged += new EventHandler(Owner_DataSourceChanged);

						// do shit only when owner is set.	
						_Owner.DataSource.AddingNew += DataSource_AddingNew;

						if (_Owner.DataSource.DataSource != null)
						{
							// Ensure that there is Sike in Table..
							DataTable Table = GetTable();
							// The sort column is created as a string column if missing. An
							// existing column of another type is rejected, because all ordering
							// here is string based.
							if (!Table.Columns.Contains(_SortingColumnName))
							{
								Table.Columns.Add(_SortingColumnName, typeof(string));
							}
							else
							{
								if (Table.Columns[_SortingColumnName].DataType != typeof(string))
								{
									throw new DataException(string.Format("Column {1} muss den DatenTyp string besitzen!",
										Environment.NewLine, _SortingColumnName));
								}
							}
							// The view is sorted by the sort string, so list indices follow the
							// custom order.
							_Owner.DataSource.Sort = _SortingColumnName;
						}
					}
					if (_Owner.CurrentRow == null)
					{
						_Owner.ClearSelection();
					}
				}

				if (_CmdRowDown != null)
				{
					_CmdRowDown.Execute += MoveDown;
				}
				if (_CmdRowUp != null)
				{
					_CmdRowUp.Execute += MoveUp;
				}
				if (_CmdRowDelete != null)
				{
					_CmdRowDelete.Execute += DeleteCurrent;
				}
			}
			OptimizeSortingDone = false;
		}



		void _Owner_KeyDown(object sender, KeyEventArgs e)
		{
			OKCommand KeyCommand = null;

			// Shortcut keys work only while the matching command is enabled, and at most one
			// command runs per key press.
			if (CmdRowUp != null && CmdRowUp.Enabled && e.KeyData == CmdRowUp.ShortcutKeys)
			{
				KeyCommand = CmdRowUp;
			}
			else if (CmdRowDown != null && CmdRowDown.Enabled && e.KeyData == CmdRowDown.ShortcutKeys)
			{
				KeyCommand = CmdRowDown;
			}
			else if (CmdRowDelete != null && CmdRowDelete.Enabled && e.KeyData == CmdRowDelete.ShortcutKeys)
			{
				KeyCommand = CmdRowDelete;
			}

			if (KeyCommand != null)
			{
				KeyCommand.PerformExecute();
				e.Handled = true;
				e.SuppressKeyPress = true;
			}
		}



		private void DataSource_AddingNew(object sender, AddingNewEventArgs e)
		{
			OKBindingSource BS = sender as OKBindingSource;
			if (BS != null)
				BS.SuspendListChangedEvents();
			try
			{
				// The table is renumbered first so the new row can be appended directly after the
				// current last main entry.
				OptimizeSorting();
				SortInfo LastRowInSort = GetLastRowsSortInfo_Unfiltered();

				if (e.NewObject == null) // wir wollen das Event ist nicht schon handled wurde...
					DataTableInBindingSourceTools.AddingNewHandler(sender, e);

				bool ApplySortToNewObject = !(e.NewObject is DataRowView);
				DataRow NewRow = ApplySortToNewObject ?
					(e.NewObject as DataRow) : ((DataRowView)e.NewObject).Row;


				if (NewRow != null)
				{
					if (LastRowInSort != null)
					{
						// Indices are four digits wide, so a last main index of 9999 leaves no
						// room for another. Below 9999 rows this points to a placeholder rather
						// than a full table.
						if (LastRowInSort.SortGroupIndex >= 9999)
						{
							if (Owner.DataSource.Count < 9999)
							{
								throw new InvalidOperationException("Während der Sortierung sind Fehler entstanden! Bitte beenden Sie diesen Vorgang (ohne Speichern!) und versuchen Sie es erneut!");
							}
							else
							{
								throw new OverflowException("Die Anzahl der Artikel in der Hauptebene übersteigt die zulässige Grenze in der Sortierung");
							}
						}

						// A new row is appended at main level: children are dropped and the index
						// goes up by one. For example, a last entry "0007:0003" gives "0008".
						LastRowInSort.ChildGroupInfo = null;
						LastRowInSort.SortGroupIndex++;
					}
					else
					{
						LastRowInSort = new SortInfo(0, false);
					}

					NewRow[_SortingColumnName] = LastRowInSort.ToString();
				}

				// If a plain DataRow was supplied, the row view that the grid expects is found by
				// its primary key.
				if (ApplySortToNewObject) // set the new Row Correctly after DataSource Binding.
				{
					DataView List = (DataView)((BindingSource)sender).List; // should not be null, since the item IS added and IS NOT NULL!
					object PId = NewRow[NewRow.Table.PrimaryKey[0]];
					int Idx = List.Find(PId);
					if (Idx >= 0)
					{
						e.NewObject = List[Idx];
					}
				}
			}
			finally
			{
				if (BS != null)
					BS.ResumeListChangedEvents();
			}
		}



		/// <summary>
		/// Frees the Change Notification for the Currency-Manager
		/// </summary>
		private void Exit()
		{
			if (!Initializing)
			{
				if (_Owner != null)
				{
					_Owner.CurrentCellChanged -= new EventHandler(Owner_CurrentCellChanged);
					_Owner.DataSourceChanged -= new EventHandler(Owner_DataSourceChanged);
					_Owner.KeyDown -= new KeyEventHandler(_Owner_KeyDown);

					if (_Owner.DataSource != null)
					{
						_Owner.DataSource.DataSourceChanged -= new EventHandler(Owner_DataSourceChanged);

						_Owner.DataSource.AddingNew -= DataSource_AddingNew;
					}
				}

				if (_CmdRowDown != null)
				{
					_CmdRowDown.Execute -= MoveDown;
				}
				if (_CmdRowUp != null)
				{
					_CmdRowUp.Execute -= MoveUp;
				}
				if (_CmdRowDelete != null)
				{
					_CmdRowDelete.Execute -= DeleteCurrent;
				}
			}
			OptimizeSortingDone = false;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			components = new Container();
		}

		#endregion

		#region Deletion

		public void DeleteCurrent(object sender, EventArgs e)
		{
			DeleteCurrent();

			if (!Owner.Focused) Owner.Focus();
		}

		public bool DeleteCurrent()
		{
			if (IsActive)
				return DeleteRow(_Owner.CurrentCellAddress.Y);
			return false;
		}

		public bool DeleteRow(int RowIndex)
		{
			if (!OptimizeSortingDone) OptimizeSorting();

			// Optimal row-height mode is switched off before deleting, and the user is told.
			HandleOwnerOptimalMode();

			Cursor.Current = Cursors.WaitCursor;
			try
			{
				if (!CanDelete(RowIndex))
					return false;

				Point CurCell = Owner.CurrentCellAddress;

				int CurColIdx = CurCell.X;
				DataRow[] Rows;

				Rows = GetDataRowSources(RowIndex);
				// Get All Group-Rows...
				_Owner.DataSource.SuspendListChangedEvents();
				try
				{
					// Deleting a row also deletes all of its child rows, then the rest are
					// renumbered.
					foreach (DataRow Row in Rows)
					{
						// Delete the Row);
						Row.Delete();
					}
					OptimizeSorting();
				}
				finally
				{
					_Owner.DataSource.ResumeListChangedEvents();
				}

				// make shure that the Filters are also updated by the new Values, so that 
				//lookups performed in this process get valid.
				_Owner.DataSource.ResetBindings(false);

				if (CurColIdx >= 0 && Owner.CurrentCellAddress.Y >= 0 && Owner.CurrentCellAddress.X != CurColIdx)
				{
					Owner.CurrentCell = Owner[CurColIdx, Owner.CurrentCellAddress.Y];
				}
				else
				{
					_Owner.Refresh();
				}
				Refresh();

				return true;
			}
			finally
			{
				Cursor.Current = Cursors.Default;
			}
		}

		public bool DeleteRows(int[] RowIndexes)
		{
			if (!OptimizeSortingDone) OptimizeSorting();

			HandleOwnerOptimalMode();

			Cursor.Current = Cursors.WaitCursor;
			try
			{
				Point CurCell = Owner.CurrentCellAddress;
				int CurColIdx = CurCell.X;
				List<DataRow> Rows = new List<DataRow>();

				// Rows that cannot be deleted are skipped silently, and the method still returns
				// true.
				foreach (int RowId in RowIndexes)
				{
					if (CanDelete(RowId))
					{
						Rows.AddRange(GetDataRowSources(RowId));
					}
				}
				// Get All Group-Rows...
				_Owner.DataSource.SuspendListChangedEvents();
				try
				{
					foreach (DataRow Row in Rows)
					{
						// Delete the Row);
						Row.Delete();
					}
					OptimizeSorting();
				}
				finally
				{
					_Owner.DataSource.ResumeListChangedEvents();
				}

				// make shure that the Filters are also updated by the new Values, so that 
				//lookups performed in this process get valid.
				_Owner.DataSource.ResetBindings(false);

				if (CurColIdx >= 0 && Owner.CurrentCellAddress.Y >= 0 && Owner.CurrentCellAddress.X != CurColIdx)
				{
					Owner.CurrentCell = Owner[CurColIdx, Owner.CurrentCellAddress.Y];
				}
				_Owner.Refresh();
				Refresh();
				return true;
			}
			finally
			{
				Cursor.Current = Cursors.Default;
			}
		}

		private void HandleOwnerOptimalMode()
		{
			if (Owner != null && Owner.RowHeightMode == OKGrid.RowHeightEnum.Optimal)
			{
				MessageBox.Show(
					"Die Optimierung der Zeilenhöhe wird für das Löschen abgeschaltet!" + Environment.NewLine +
					"Der Modus kann von Hand neu gesetzt werden.",
					"Optimale Zeilenhöhe",
					MessageBoxButtons.OK,
					MessageBoxIcon.Information);
				Owner.RowHeightMode = OKGrid.RowHeightEnum.Normal;
			}
		}

		#endregion

		#region Insert

		public bool InsertBeforeCurrent(DataRow[] Rows, bool AsGroup)
		{
			// Inserting uses the same rule as deleting: the current row must not be bound to an
			// open group.
			if (!CurrentCanDelete)
				return false;

			return InsertAt(Owner.CurrentCellAddress.Y, Rows, AsGroup);
		}

		/// <summary>
		/// Inserts the given Rows at the given Index.
		/// </summary>
		/// <param name="InsertIndex">0 to insert before first, count to insert at end</param>
		/// <param name="Rows">Rows to insert</param>
		/// <param name="AsGroup">Grouping</param>
		/// <param name="DoSorting">Sorts the Rows by their sort strings before inserting</param>
		public bool InsertAt(int InsertIndex, DataRow[] Rows, bool AsGroup, bool DoSorting = true)
		{
			OptimizeSorting();
			// Selects every row from InsertIndex to the end. Each of these is moved down by the
			// number of inserted rows so the new rows fit into the gap.
			DataRow[] OldRows = GetDataRowsMoving(_Owner.RowCount, InsertIndex); // Rows to move...
			// With nothing after the insert point, the new rows start at the row count, that is,
			// they are appended.
			SortInfo LastSortInfo = (OldRows.Length == 0) ? new SortInfo(_Owner.DataSource.Count, false) :
				SortInfo.Parse(OldRows[0][_SortingColumnName] as string);
			// update the Old Rows
			int Cnt = Rows.Length;
			foreach (DataRow OldRow in OldRows)
			{
				SortInfo Info = SortInfo.Parse(OldRow[_SortingColumnName] as string);
				Info.SortGroupIndex += Cnt;
				OldRow[_SortingColumnName] = Info.ToString();
			}

			if (DoSorting)
			{
				Sort(Rows);
			}

			foreach (DataRow NewRow in Rows)
			{
				// When AsGroup is set, every inserted row shares one main index and its own
				// previous sort string becomes its child part. Without it, each row takes the next
				// main index.
				if (AsGroup)
				{
					string SortString = NewRow[_SortingColumnName] as string;
					if (!string.IsNullOrEmpty(SortString))
					{
						LastSortInfo.ChildGroupInfo = SortInfo.Parse(SortString);
						LastSortInfo.ChildGroupInfo.ParentGroupInfo = LastSortInfo;
					}
				}
				NewRow[_SortingColumnName] = LastSortInfo.ToString();
				if (!AsGroup) LastSortInfo.SortGroupIndex++;
			}
			return true;
		}

		public void Sort(DataRow[] Rows)
		{
			Array.Sort(Rows, RowSortingComparison);
		}

		/// <summary>
		/// An ordinal-style string comparison of sort strings. A null string sorts before any
		/// value.
		/// </summary>
		private int RowSortingComparison(DataRow first, DataRow second)
		{
			return string.Compare(first[_SortingColumnName] as string, second[_SortingColumnName] as string);
		}

		#endregion
	}
}
