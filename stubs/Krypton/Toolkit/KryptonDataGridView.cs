// Stand-in for the Krypton toolkit (IxvoTia.OfficeKit.Krypton.Toolkit): the data grid and its columns and cells
// on the plain WinForms DataGridView. Grid styles are kept as values; back and text colours set in the states
// are taken over into the WinForms cell styles. Under Mono a bound combo box cell neither shows the display
// member of its value nor commits the value member of the chosen entry: the grid gives its plain combo box
// columns a cell that maps both ways, as WinForms does. Where Mono's grid handles the row for new records otherwise
// than WinForms (the column of the current cell, the values of the current new row, the move after its edit, leaving a row, an untouched new row), the grid
// and its cells do as WinForms does. Text cells keep the editing control of their EditType, and the grid keeps the
// dirty state of its current cell (typed text marks it) and stores an edited value before CellValidated, as in WinForms. A bound grid whose columns are set up anew when its binding completes gets its rows, as in WinForms. Text columns offer the drop-down search of the fork's columns (IsDropDownSearch). Text that a text cell cannot parse into its value
// type is reported as a FormatException, and an edit ended to restore its old value is not committed, as in WinForms.
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace IxvoTia.OfficeKit.Krypton.Toolkit
{
    /// <summary>The styles a grid draws with.</summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class DataGridViewStyles
    {
        public DataGridViewStyles()
        {
            StyleBackground = PaletteBackStyle.GridBackgroundList;
        }

        [DefaultValue(DataGridViewStyle.List)]
        public DataGridViewStyle Style { get; set; }

        [DefaultValue(PaletteBackStyle.GridBackgroundList)]
        public PaletteBackStyle StyleBackground { get; set; }

        [DefaultValue(GridStyle.List)]
        public GridStyle StyleColumn { get; set; }

        [DefaultValue(GridStyle.List)]
        public GridStyle StyleRow { get; set; }

        [DefaultValue(GridStyle.List)]
        public GridStyle StyleDataCells { get; set; }
    }

    /// <summary>A state of a grid: background and data cells.</summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class PaletteDataGridViewAll
    {
        private readonly PaletteBack _background = new PaletteBack();
        private readonly PaletteTriple _dataCell = new PaletteTriple();

        public PaletteDataGridViewAll()
        {
            BackStyle = PaletteBackStyle.GridBackgroundList;
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public PaletteBack Background { get { return _background; } }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public PaletteTriple DataCell { get { return _dataCell; } }

        /// <summary>Background style of the common state.</summary>
        [DefaultValue(PaletteBackStyle.GridBackgroundList)]
        public PaletteBackStyle BackStyle { get; set; }
    }

    /// <summary>A data grid.</summary>
    public class KryptonDataGridView : DataGridView, VisualControlBase
    {
        private readonly DataGridViewStyles _gridStyles = new DataGridViewStyles();
        private readonly PaletteDataGridViewAll _stateCommon = new PaletteDataGridViewAll();
        private readonly PaletteDataGridViewAll _stateNormal = new PaletteDataGridViewAll();
        private readonly PaletteDataGridViewAll _stateDisabled = new PaletteDataGridViewAll();
        private readonly PaletteDataGridViewAll _stateSelected = new PaletteDataGridViewAll();
        private readonly PaletteDataGridViewAll _stateTracking = new PaletteDataGridViewAll();
        private readonly PaletteDataGridViewAll _statePressed = new PaletteDataGridViewAll();

        public KryptonDataGridView()
        {
            PaletteMode = PaletteMode.Global;
            BackgroundColor = SystemColors.Window;
            BorderStyle = BorderStyle.FixedSingle;
            HorizontalScrollBar.Scroll += (s, e) => ShowColumnAtOffset(e.NewValue);
            CellValueChanged += (s, e) => _addedItemChanged |= _addedItem != null && e.RowIndex == CurrentCellAddress.Y;
        }

        private static readonly System.Reflection.FieldInfo MonoFirstColumn = typeof(DataGridView).GetField("first_col_index", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);

        /// <summary>Mono's grid finds the first column its horizontal scroll bar's value shows over all columns, hidden
        /// ones too, so it scrolled into hidden columns and showed no move (and never to the last columns); as in
        /// WinForms, the offset runs over the visible columns.</summary>
        private void ShowColumnAtOffset(int offset)
        {
            if (MonoFirstColumn == null) return;
            var columns = ColumnsInDisplayOrder();
            // Mono's grid shows whole columns: the first one starting at the offset or after it, so that at the bar's
            // end the last column is in view
            int left = 0, last = -1;
            for (int i = 0; i < columns.Count; i++)
            {
                if (!columns[i].Visible) continue;
                last = i;
                if (left >= offset) break;
                left += columns[i].Width;
            }
            if (last < 0) return;
            _firstShown = last;
            MonoFirstColumn.SetValue(this, last);
            Invalidate();
        }

        // the first column shown (its place in display order), as last set here
        private int _firstShown;

        private System.Collections.Generic.List<DataGridViewColumn> ColumnsInDisplayOrder()
        {
            var columns = new System.Collections.Generic.List<DataGridViewColumn>(Columns.Count);
            foreach (DataGridViewColumn c in Columns) columns.Add(c);
            columns.Sort((a, b) => a.DisplayIndex.CompareTo(b.DisplayIndex));
            return columns;
        }

        /// <summary>The currency manager of the grid's bound list, or null when the grid is not bound.</summary>
        private CurrencyManager BoundList
        {
            get { return DataSource == null || BindingContext == null ? null : BindingContext[DataSource, DataMember] as CurrencyManager; }
        }

        /// <summary>Mono's grid makes the column of a new current cell the first one shown, also when it was in view
        /// (after a click on the tick of the last column the next row's tick was no longer under the mouse); as in
        /// WinForms, the columns scroll only as far as the current cell needs to be in view.</summary>
        protected override void OnCurrentCellChanged(System.EventArgs e)
        {
            base.OnCurrentCellChanged(e);
            if (MonoFirstColumn == null || CurrentCell == null) return;
            var columns = ColumnsInDisplayOrder();
            int target = columns.IndexOf(CurrentCell.OwningColumn);
            int first = Math.Min(_firstShown, target);
            int room = ClientSize.Width - (RowHeadersVisible ? RowHeadersWidth : 0) - (VerticalScrollBar.Visible ? VerticalScrollBar.Width : 0);
            for (; first < target; first++)
            {
                int width = 0;
                for (int i = first; i <= target; i++)
                    if (columns[i].Visible) width += columns[i].Width;
                if (width <= room) break;
            }
            _firstShown = first;
            MonoFirstColumn.SetValue(this, first);
            int offset = 0;
            for (int i = 0; i < first; i++)
                if (columns[i].Visible) offset += columns[i].Width;
            ScrollBar bar = HorizontalScrollBar;
            if (bar.Visible) bar.Value = Math.Max(bar.Minimum, Math.Min(offset, bar.Maximum - bar.LargeChange + 1));
            Invalidate();
        }

        /// <summary>Mono's grid shows its rows from the offset its vertical scroll bar keeps, which stays when the grid
        /// grows (a bar not needed or switched off is not set back): rows scrolled past while the grid was small stayed
        /// out of view, with room below the last row. As in WinForms, a grid that grows shows the rows above as far as
        /// the last row stays in view.</summary>
        protected override void OnResize(EventArgs e)
        {
            int room = ClientSize.Height - (ColumnHeadersVisible ? ColumnHeadersHeight : 0) - (HorizontalScrollBar.Visible ? HorizontalScrollBar.Height : 0);
            int fit = Rows.GetRowsHeight(DataGridViewElementStates.Visible);    // the offset of the first row from which on all rows fit
            for (int i = Rows.Count - 1; i >= 0 && (!Rows[i].Visible || room >= Rows[i].Height); i--)
                if (Rows[i].Visible) { room -= Rows[i].Height; fit -= Rows[i].Height; }
            if (VerticalScrollBar.Value > fit) VerticalScrollBar.Value = fit;
            base.OnResize(e);
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public DataGridViewStyles GridStyles { get { return _gridStyles; } }

        [DefaultValue(PaletteMode.Global)]
        public PaletteMode PaletteMode { get; set; }

        [DefaultValue(false)]
        public bool HideOuterBorders { get; set; }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public PaletteDataGridViewAll StateCommon { get { return _stateCommon; } }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public PaletteDataGridViewAll StateNormal { get { return _stateNormal; } }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public PaletteDataGridViewAll StateDisabled { get { return _stateDisabled; } }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public PaletteDataGridViewAll StateSelected { get { return _stateSelected; } }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public PaletteDataGridViewAll StateTracking { get { return _stateTracking; } }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public PaletteDataGridViewAll StatePressed { get { return _statePressed; } }

        public IPalette GetResolvedPalette()
        {
            return KryptonManager.Resolve(PaletteMode, null);
        }

        /// <summary>True while the mouse rests on a cell that has a tool tip text.</summary>
        [Browsable(false)]
        public bool ShowingToolTip { get; private set; }

        /// <summary>Keeps the cell tool tip above the grid; the WinForms tool tip is a top-level window already.</summary>
        public void BringToolTipToFront()
        {
        }

        protected override void OnCellMouseEnter(DataGridViewCellEventArgs e)
        {
            base.OnCellMouseEnter(e);
            ShowingToolTip = ShowCellToolTips && e.RowIndex >= 0 && e.ColumnIndex >= 0
                && !string.IsNullOrEmpty(this[e.ColumnIndex, e.RowIndex].ToolTipText);
        }

        protected override void OnCellMouseLeave(DataGridViewCellEventArgs e)
        {
            ShowingToolTip = false;
            base.OnCellMouseLeave(e);
        }

        protected override void OnCreateControl()
        {
            base.OnCreateControl();
            ApplyStates();
        }

        protected override void OnEnabledChanged(System.EventArgs e)
        {
            base.OnEnabledChanged(e);
            ApplyStates();
        }

        protected override void OnColumnAdded(DataGridViewColumnEventArgs e)
        {
            var combo = e.Column as DataGridViewComboBoxColumn;
            if (combo != null && combo.CellTemplate != null && combo.CellTemplate.GetType() == typeof(DataGridViewComboBoxCell))
            {
                var old = (DataGridViewComboBoxCell)combo.CellTemplate;
                combo.CellTemplate = new ValueMemberComboBoxCell { DataSource = old.DataSource, ValueMember = old.ValueMember, DisplayMember = old.DisplayMember };
            }
            base.OnColumnAdded(e);
            // a bound grid gets its rows anew when its first column is added (as in WinForms), but Mono's grid skips that
            // while it binds: a grid that sets up its columns anew when the binding completes (OKGrid) stayed without the
            // rows its list held (stored rows, fixed lines); a list holding rows not yet stored (a template's untouched
            // line) is left as Mono's grid shows it
            var list = BoundList;
            if (Columns.Count == 1 && (bool)MonoBinding.GetValue(this) && !(bool)MonoAutogenerating.GetValue(this) && list != null && list.Count > 0
                && !System.Linq.Enumerable.Any(System.Linq.Enumerable.OfType<System.Data.DataRowView>(list.List), v => v.Row.RowState == System.Data.DataRowState.Added))
                MonoResetRows.Invoke(this, null);
        }

        private static readonly System.Reflection.FieldInfo MonoBinding = typeof(DataGridView).GetField("is_binding", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
        private static readonly System.Reflection.FieldInfo MonoAutogenerating = typeof(DataGridView).GetField("is_autogenerating_columns", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
        private static readonly System.Reflection.MethodInfo MonoResetRows = typeof(DataGridView).GetMethod("ResetRows", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);

        /// <summary>Mono's grid asks its data source for a new item whenever the current cell lands on the row for
        /// new records, also when it moves there by itself: the untouched items of an unfocused grid (binding, a reset
        /// of the list) were committed by the next EndEdit, and while a reset of the list is worked off (the grid's rows
        /// no longer those of the list) the item it asked for threw. Such an item is not asked for. Before it asks, the
        /// item of the row left is committed, as WinForms does on leaving a row (else Mono's grid cancels it as the
        /// untouched new item and loses its current cell). When it swaps the row for new records for the list's new item,
        /// Mono's grid puts the current cell into the first column; WinForms keeps the column that was clicked or moved to.</summary>
        protected override void OnUserAddedRow(DataGridViewRowEventArgs e)
        {
            var list = BoundList;
            if (ContainsFocus && (list == null || list.Count == Rows.Count - 1))
            {
                Point wanted = CurrentCellAddress;
                if (list != null)
                    list.EndCurrentEdit();
                base.OnUserAddedRow(e);
                _addedItem = list != null && list.Position >= 0 && list.Position < list.Count ? list.Current : null;
                _addedItemChanged = false;
                if (wanted.X >= 0 && wanted.X < ColumnCount && Columns[wanted.X].Visible && CurrentCellAddress.Y == wanted.Y && CurrentCellAddress.X != wanted.X)
                    CurrentCell = this[wanted.X, wanted.Y];
            }
        }

        /// <summary>Mono's grid reads the cells of the row for new records as empty (null) also while that row is the
        /// current one and the list's new item stands behind it; WinForms reads the current row from its item (DBNull
        /// for a new data row). Gives the item's value for such a cell.</summary>
        internal static bool TryGetCurrentNewRowValue(DataGridViewCell cell, int rowIndex, out object value)
        {
            value = null;
            DataGridView grid = cell.DataGridView;
            if (grid == null || rowIndex < 0 || rowIndex != grid.NewRowIndex || rowIndex != grid.CurrentCellAddress.Y
                || cell.OwningColumn == null || string.IsNullOrEmpty(cell.OwningColumn.DataPropertyName))
                return false;
            object item = grid.Rows[rowIndex].DataBoundItem;
            if (item == null)
                return false;
            PropertyDescriptor property = TypeDescriptor.GetProperties(item).Find(cell.OwningColumn.DataPropertyName, true);
            if (property == null)
                return false;
            value = property.GetValue(item);
            return true;
        }

        /// <summary>The list's item Mono's grid added for the row for new records while the current cell stays in its row, or null.</summary>
        private object _addedItem;

        /// <summary>Whether a value was stored in a cell of that item's row (CellValueChanged; Mono's OnCellValueChanged
        /// is not virtual): WinForms adds the item only then.</summary>
        private bool _addedItemChanged;

        /// <summary>WinForms commits the current row to its item when the grid is validated (it loses the focus, the
        /// window closes); Mono's grid keeps the row in edit, so a changed row was not among the data set's changes.
        /// The row for new records is left to Mono's own handling of it; the item Mono's grid added for it while no
        /// value was stored in its row is dropped, as WinForms, which has added none, commits nothing. As in WinForms,
        /// the edit of the current cell ends here, and a failed end (a wrong entry) cancels the validation. Mono validates
        /// twice within one click into a text box (the box's focus, then the click's Select): the second is refused as the
        /// first, without a second box, also where the first box's Abbrechen has ended the edit, as in WinForms.</summary>
        protected override void OnValidating(CancelEventArgs e)
        {
            base.OnValidating(e);
            if (!e.Cancel && (_endRefused || (IsCurrentCellInEditMode && !EndEdit(DataGridViewDataErrorContexts.LeaveControl))))
            {
                e.Cancel = true;
                if (!_endRefused)
                {
                    _endRefused = true;
                    BeginInvoke((MethodInvoker)delegate { _endRefused = false; });
                }
            }
            var list = BoundList;
            if (e.Cancel || list == null || CurrentCellAddress.Y < 0 || CurrentCellAddress.Y == NewRowIndex)
                return;
            if (!_addedItemChanged && DropAddedItem())
                return;
            list.EndCurrentEdit();
        }

        /// <summary>Set from a refused end of the edit until the message that validated has been handled.</summary>
        private bool _endRefused;

        /// <summary>Mono's grid ends the edit when it is left, before the validation, which went on whatever the end gave:
        /// a wrong entry left by a click on another control showed its box there and again when validated, and once the
        /// box had closed the clicked control took the focus and the mouse, whose button was up by then, so it got the next
        /// click too. WinForms ends the edit in the validation (OnValidating): the grid is left without ending it.</summary>
        protected override void OnLeave(EventArgs e)
        {
            if (MonoLeaveEvent == null)
            {
                base.OnLeave(e);
                return;
            }
            var leave = Events[MonoLeaveEvent] as EventHandler;
            if (leave != null)
                leave(this, e);
        }

        private static readonly object MonoLeaveEvent = typeof(Control).GetField("LeaveEvent", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static)?.GetValue(null);

        /// <summary>Row of new records whose edit Mono's grid is just ending, or -1.</summary>
        private int _endingNewRowEdit = -1;

        /// <summary>When an edit in the row for new records ends, Mono's grid adds the next row for new records and
        /// moves the current cell down into it (which asks the list for yet another item while the first is still
        /// being added). WinForms keeps the current cell in the edited row: Tab, Return or a click then move on from
        /// there. That move is not made. Mono's grid also takes the cell it moves to before it leaves the current row;
        /// where leaving commits the row's item and the list rebuilds the rows (a book that sorts and adds up its
        /// lines), it enters a cell of a row no longer in the grid. WinForms finds the cell by its address after the
        /// row was left: the edit is ended and the row's item committed before the move.</summary>
        protected override void OnCellEndEdit(DataGridViewCellEventArgs e)
        {
            bool told = _endTold == new Point(e.ColumnIndex, e.RowIndex);
            _endTold = new Point(-1, -1);
            if (told)
                return;
            _endingNewRowEdit = AllowUserToAddRows && e.RowIndex >= 0 && e.RowIndex == NewRowIndex ? e.RowIndex : -1;
            SetCurrentCellDirty(false);
            base.OnCellEndEdit(e);
        }

        private bool _rebuildingRows;

        protected override bool SetCurrentCellAddressCore(int columnIndex, int rowIndex, bool setAnchorCellAddress, bool validateCurrentCell, bool throughMouseClick)
        {
            bool endingNewRowEdit = _endingNewRowEdit >= 0 && rowIndex == _endingNewRowEdit + 1 && rowIndex == NewRowIndex
                && columnIndex == CurrentCellAddress.X && CurrentCellAddress.Y == _endingNewRowEdit;
            _endingNewRowEdit = -1;
            if (endingNewRowEdit)
                return false;
            var list = BoundList;
            // Mono's grid clears its flag for an edited row for new records only when a cell edit or the edit of that
            // row ends while it is the current one; where the list committed its item otherwise (the move that asked
            // for it), the grid kept the flag beside a row for new records without item, so moving there asked for no
            // item and the first edit in it threw (CommitEdit): the flag is cleared while the grid has more rows than items
            if (list != null && MonoNewRowEditing != null && Rows.Count > list.Count && (bool)MonoNewRowEditing.GetValue(this))
                MonoNewRowEditing.SetValue(this, false);
            if (list != null && rowIndex >= 0 && CurrentCellAddress.Y >= 0 && rowIndex != CurrentCellAddress.Y)
            {
                if ((IsCurrentCellInEditMode && !EndEdit()) || rowIndex >= Rows.Count)
                {
                    _addedItem = null;
                    return false;
                }
                // a row added for new records and left before a cell of it took a value is dropped, as in WinForms
                // (a Tab from the last line into it, then a click into another line stored an empty line)
                int left = CurrentCellAddress.Y;
                if (!_addedItemChanged && DropAddedItem() && rowIndex > left)
                    rowIndex--;
                _addedItem = null;
                // (a move the list makes while it tells of a removed item comes before the grid removed its row)
                bool rowsOfList = Rows.Count <= list.Count + (AllowUserToAddRows ? 1 : 0);
                list.EndCurrentEdit();
                // an item committed from the row for new records gets a row of its own in Mono's grid, beside the one
                // that showed it (the grid then had a row without item): the rows are built anew from the list once
                if (!_rebuildingRows && rowsOfList && Rows.Count > list.Count + (AllowUserToAddRows ? 1 : 0))
                {
                    _rebuildingRows = true;
                    try { list.Refresh(); }
                    finally { _rebuildingRows = false; }
                }
                if (columnIndex >= ColumnCount || rowIndex >= Rows.Count)
                    return false;
            }
            _bindingSource = !Focused && !ReferenceEquals(DataSource, _announcedSource);
            try { return base.SetCurrentCellAddressCore(columnIndex, rowIndex, setAnchorCellAddress, validateCurrentCell, throughMouseClick); }
            finally { _bindingSource = false; }
        }

        /// <summary>Mono's grid selects the row whose header was clicked and leaves the current cell in its old row, so
        /// what was typed after Delete went into that row; WinForms makes the clicked row current (in the current column).</summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            HitTestInfo hit = HitTest(e.X, e.Y);
            if (e.Button == MouseButtons.Left && hit.Type == DataGridViewHitTestType.RowHeader && CurrentCell != null && hit.RowIndex != CurrentCellAddress.Y
                && !SetCurrentCellAddressCore(CurrentCellAddress.X, hit.RowIndex, true, true, true))
                return;
            base.OnMouseDown(e);
        }

        /// <summary>Mono's grid moves the current cell off a removed row to the row after it before the removal and keeps
        /// that row's address from before it: after a line was deleted the current cell named a row no longer in the grid.
        /// As in WinForms, the address is that of the current cell's row.</summary>
        protected override void OnRowsRemoved(DataGridViewRowsRemovedEventArgs e)
        {
            if (CurrentCell != null && CurrentCell.RowIndex != CurrentCellAddress.Y)
                MonoCurrentCellAddress.SetValue(this, new Point(CurrentCellAddress.X, CurrentCell.RowIndex));
            base.OnRowsRemoved(e);
        }

        private static readonly System.Reflection.FieldInfo MonoCurrentCellAddress = typeof(DataGridView).GetField("currentCellAddress",
            System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);

        /// <summary>The source the grid has announced (OnDataSourceChanged), and whether the current cell is taken while
        /// a new one is bound.</summary>
        private object _announcedSource;
        private bool _bindingSource;

        /// <summary>Mono's grid drops on a new source only the columns it generated itself, so a grid that puts its own
        /// columns in their place (OKGrid) kept those of every source bound before, empty. As in WinForms, a grid that
        /// generates its columns drops those bound to the old source whose property the new one lacks.</summary>
        protected override void OnDataSourceChanged(EventArgs e)
        {
            var list = BoundList;
            if (AutoGenerateColumns && list != null)
                foreach (DataGridViewColumn c in ColumnsInDisplayOrder())
                    if (c.IsDataBound && list.GetItemProperties().Find(c.DataPropertyName, true) == null)
                        Columns.Remove(c);
            if (_announcedSource is IBindingList)
                ((IBindingList)_announcedSource).ListChanged -= DropRowWithoutItem;
            _announcedSource = DataSource;
            if (DataSource is IBindingList)
                ((IBindingList)DataSource).ListChanged += DropRowWithoutItem;
            base.OnDataSourceChanged(e);
        }

        /// <summary>Mono's grid adds a row for each ItemAdded of its list. A data view tells ItemAdded once more when it
        /// commits its new item (the one added for the row for new records), which has its row already; Mono's EndEdit
        /// commits that item also when the cell's validation was cancelled (a search of the cell still open), where
        /// WinForms keeps the row in edit. The grid then had a row without item, whose next edit threw (CommitEdit). As in
        /// WinForms, one row per item: the row without item is dropped (this handler runs after the grid's).</summary>
        private void DropRowWithoutItem(object sender, ListChangedEventArgs e)
        {
            var list = BoundList;
            if (e.ListChangedType != ListChangedType.ItemAdded || list == null || e.NewIndex < 0 || e.NewIndex >= list.Count)
                return;
            var item = list.List[e.NewIndex] as System.Data.DataRowView;
            if (item != null && item.IsNew)
                _newItemRow = item.Row;
            if (item == null || item.IsNew || item.Row != _newItemRow)
                return;
            _newItemRow = null;
            if (Rows.Count > list.Count + (NewRowIndex >= 0 ? 1 : 0) && !Rows[list.Count].IsNewRow)
                MonoRemoveRow.Invoke(Rows, new object[] { list.Count });
        }

        // the row of the list's new item, until its commit is told
        private System.Data.DataRow _newItemRow;

        private static readonly System.Reflection.MethodInfo MonoRemoveRow = typeof(DataGridViewRowCollection).GetMethod("RemoveAtInternal",
            System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);

        /// <summary>Mono's grid binds a new source before it announces it (OnDataSourceChanged) and there begins the edit
        /// of the current cell it takes (EditOnEnter), which reads the cell's value before the grid's handlers know the
        /// source; WinForms begins that edit only in a focused grid.</summary>
        public override bool BeginEdit(bool selectAll)
        {
            if (_bindingSource)
                return false;
            // Mono's grid asks for the item of the row for new records when the current cell moves there, before the edit
            // begins; where the delete of the last line moved it there (the removed row still in the grid), it was not
            // asked for (OnUserAddedRow) and the line typed there had no item: it is asked for when the edit begins
            if (CurrentCell != null && CurrentCellAddress.Y == NewRowIndex && MonoNewRowEditing != null && !(bool)MonoNewRowEditing.GetValue(this))
                OnUserAddedRow(new DataGridViewRowEventArgs(Rows[NewRowIndex]));
            return base.BeginEdit(selectAll);
        }

        /// <summary>Mono's grid never marks its current cell dirty: NotifyCurrentCellDirty only repaints the cell,
        /// IsCurrentCellDirty stays false and CurrentCellDirtyStateChanged is never raised. The grid keeps the state as
        /// WinForms does: set here, set when the text of the editing control changes during an edit (WinForms' editors
        /// notify the grid; Mono's text box editor does not, and the notice of an own editor lands in Mono's method),
        /// cleared when the edit ends.</summary>
        public new void NotifyCurrentCellDirty(bool dirty)
        {
            SetCurrentCellDirty(dirty);
            base.NotifyCurrentCellDirty(dirty);
        }

        /// <summary>Mono's EndEdit commits the edited text whatever the context; WinForms commits only a dirty cell, so a
        /// DataError handler that clears the dirty state and ends the edit to restore the old value (Cancel on a wrong
        /// input) had the wrong text parsed again, and its box again. Such an edit is ended without commit.</summary>
        public new bool EndEdit(DataGridViewDataErrorContexts context)
        {
            if (context != DataGridViewDataErrorContexts.InitialValueRestoration || !IsCurrentCellInEditMode || IsCurrentCellDirty)
                return base.EndEdit(context);
            Point cell = CurrentCellAddress;
            CancelEdit();
            OnCellEndEdit(new DataGridViewCellEventArgs(cell.X, cell.Y));
            Focus();
            return true;
        }

        private static readonly System.Reflection.FieldInfo _isCurrentCellDirty = typeof(DataGridView).GetField("isCurrentCellDirty",
            System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);

        /// <summary>The edit of the current cell has ended (committed or cancelled): its dirty state ends with it.</summary>
        internal void CurrentCellEditEnded()
        {
            SetCurrentCellDirty(false);
        }

        /// <summary>Mono's CancelEdit ends the edit of the current cell without CellEndEdit; WinForms keeps the cell in
        /// edit and tells CellEndEdit when the edit ends (the cell is left), so the handlers an edit set up (a column
        /// search's) let go of it. The end is told when the editing control is detached, on both ways out; the telling
        /// that Mono's EndEdit adds right after is skipped.</summary>
        internal void TellEditEnded(int column, int row)
        {
            _endTold = new Point(-1, -1);
            OnCellEndEdit(new DataGridViewCellEventArgs(column, row));
            _endTold = new Point(column, row);
        }

        private Point _endTold = new Point(-1, -1);

        private void SetCurrentCellDirty(bool dirty)
        {
            if (_isCurrentCellDirty == null || IsCurrentCellDirty == dirty || (dirty && CurrentCell == null))
                return;
            _isCurrentCellDirty.SetValue(this, dirty);
            OnCurrentCellDirtyStateChanged(System.EventArgs.Empty);
        }

        /// <summary>Mono's grid asks its editing control whether it wants a key the grid handles itself while editing
        /// (Tab, Escape, arrows, page keys) with dataGridViewWantsInputKey false; WinForms tells it true for these, so
        /// an editing control that leaves the grid's keys to the grid (a date box) is left with Tab and Escape.</summary>
        protected override bool ProcessKeyPreview(ref Message m)
        {
            var editing = EditingControl as IDataGridViewEditingControl;
            Keys key = (Keys)(int)m.WParam | ModifierKeys;
            if (m.Msg == 0x100 && editing != null && (key == Keys.Tab || key == Keys.Escape || (key >= Keys.Prior && key <= Keys.Down && key != Keys.End && key != Keys.Home))
                && !editing.EditingControlWantsInputKey(key, true))
                return ProcessDataGridViewKey(new KeyEventArgs(key));
            return base.ProcessKeyPreview(ref m);
        }

        /// <summary>Escape outside a cell edit: WinForms cancels the edit of the current row and drops a row added for
        /// new records that was not left yet. Mono's grid does nothing. Escape in a cell edit of the row of the item Mono's grid
        /// added for new records, while that row is still its row for new records (it added none other): Mono's CancelEdit
        /// cancels the item, removes its row and then reads the current cell, gone with the grid's only row (a document's
        /// first line: NullReferenceException). As where lines stand above, the row for new records is added below it
        /// first: the edit ends, the next Escape drops the item.</summary>
        protected override bool ProcessDataGridViewKey(KeyEventArgs e)
        {
            if (e.KeyData == Keys.Escape && !IsCurrentCellInEditMode && DropAddedItem())
                return true;
            if (e.KeyData == Keys.Escape && IsCurrentCellInEditMode && _addedItem != null && CurrentCellAddress.Y == NewRowIndex && MonoPrepareEditingRow != null)
            {
                MonoNewRowEditing.SetValue(this, false);
                MonoPrepareEditingRow.Invoke(this, new object[] { false, false });
            }
            if (e.KeyCode == Keys.Tab && !e.Control && !e.Alt && TabToNextRow(e.Shift))
                return true;
            if (e.KeyCode == Keys.End && !e.Shift && !e.Alt && CurrentCell != null)
            {
                // Mono's End (Ctrl+End) goes to the last column by display index, hidden ones too (the cash book's):
                // the grid lost its current cell. As in WinForms, it goes to the last visible one.
                var visible = ColumnsInDisplayOrder().FindAll(c => c.Visible);
                CurrentCell = this[visible[visible.Count - 1].Index, e.Control ? Rows.Count - 1 : CurrentCellAddress.Y];
                return true;
            }
            return base.ProcessDataGridViewKey(e);
        }

        /// <summary>Mono's Tab moves by display index over hidden columns too: from the last visible column of a
        /// row followed by hidden ones (the cash book's) it moved to a hidden column and the grid lost its current
        /// cell. As in WinForms, Tab goes on in the first visible column of the next row (Shift+Tab: from the first
        /// visible column to the last one of the row before).</summary>
        private bool TabToNextRow(bool back)
        {
            if (CurrentCell == null || StandardTab)
                return false;
            var visible = ColumnsInDisplayOrder().FindAll(c => c.Visible);
            int row = CurrentCellAddress.Y + (back ? -1 : 1);
            if (visible.IndexOf(CurrentCell.OwningColumn) != (back ? 0 : visible.Count - 1) || row < 0 || row >= Rows.Count)
                return false;
            CurrentCell = this[visible[back ? visible.Count - 1 : 0].Index, row];
            return true;
        }

        /// <summary>Drops the list's item added for the row for new records while the current cell is in its row. Mono's
        /// grid may have committed it already when it added it: that item is deleted (an added data row leaves the table).</summary>
        private bool DropAddedItem()
        {
            var list = BoundList;
            var item = _addedItem as System.Data.DataRowView;
            if (item == null || list == null || CurrentCellAddress.Y < 0 || CurrentCellAddress.Y >= list.Count || CurrentCellAddress.Y == NewRowIndex
                || list.List[CurrentCellAddress.Y] != item || (!item.IsNew && item.Row.RowState != System.Data.DataRowState.Added))
                return false;
            _addedItem = null;
            // the current cell goes to the row above first: Mono's grid has no item for the row for new records
            // when the current cell lands there by the delete
            if (CurrentCellAddress.Y > 0)
                CurrentCell = this[CurrentCellAddress.X, CurrentCellAddress.Y - 1];
            item.Delete();
            if (MonoNewRowEditing != null)
                MonoNewRowEditing.SetValue(this, false);
            return true;
        }

        // Mono's grid asks for a new item only while this is false; it is set back only when a cell edit in the row for
        // new records ends, not when its item is dropped
        private static readonly System.Reflection.FieldInfo MonoNewRowEditing = typeof(DataGridView).GetField("new_row_editing",
            System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
        private static readonly System.Reflection.MethodInfo MonoPrepareEditingRow = typeof(DataGridView).GetMethod("PrepareEditingRow",
            System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);

        protected override void OnEditingControlShowing(DataGridViewEditingControlShowingEventArgs e)
        {
            if (!(e.Control is ComboBox))
            {
                e.Control.TextChanged -= EditingTextChanged;
                e.Control.TextChanged += EditingTextChanged;
            }
            base.OnEditingControlShowing(e);
        }

        private void EditingTextChanged(object sender, System.EventArgs e)
        {
            if (sender == EditingControl && IsCurrentCellInEditMode)
                SetCurrentCellDirty(true);
        }

        /// <summary>Mono's CommitEdit raises CellValidated before it stores the edited value in the cell; WinForms stores
        /// it first, so handlers of CellValidated (totals) read the new value. The value of a changed cell is stored before.</summary>
        protected override void OnCellValidated(DataGridViewCellEventArgs e)
        {
            DataGridViewCell cell = CurrentCell;
            if (cell != null && IsCurrentCellInEditMode && IsCurrentCellDirty && cell.ColumnIndex == e.ColumnIndex && cell.RowIndex == e.RowIndex)
            {
                object value = cell.ParseFormattedValue(cell.EditedFormattedValue, cell.InheritedStyle, null, null);
                if (!Equals(value, cell.Value))
                    cell.Value = value;
            }
            base.OnCellValidated(e);
        }

        /// <summary>Takes the colours set in the states into the WinForms styles.</summary>
        private void ApplyStates()
        {
            var state = Enabled ? _stateNormal : _stateDisabled;
            var bg = PaletteBack.Pick(Color.Empty, state.Background, _stateCommon.Background);
            if (!bg.IsEmpty) BackgroundColor = bg;
            var cellBack = PaletteBack.Pick(Color.Empty, state.DataCell.Back, _stateCommon.DataCell.Back);
            if (!cellBack.IsEmpty) DefaultCellStyle.BackColor = cellBack;
            var cellFore = state.DataCell.Content.TextColor(_stateCommon.DataCell.Content.TextColor(Color.Empty));
            if (!cellFore.IsEmpty) DefaultCellStyle.ForeColor = cellFore;
            var cellFont = state.DataCell.Content.TextFont() ?? _stateCommon.DataCell.Content.TextFont();
            if (cellFont != null) DefaultCellStyle.Font = cellFont;
            var selBack = PaletteBack.Pick(Color.Empty, _stateSelected.DataCell.Back);
            if (!selBack.IsEmpty) DefaultCellStyle.SelectionBackColor = selBack;
            var selFore = _stateSelected.DataCell.Content.TextColor(Color.Empty);
            if (!selFore.IsEmpty) DefaultCellStyle.SelectionForeColor = selFore;
        }
    }

    /// <summary>A combo box cell bound to a list: shows the DisplayMember of the entry whose ValueMember is the
    /// cell's value, and commits the ValueMember of the entry whose DisplayMember was chosen (an entry without a value:
    /// the style's DataSourceNullValue, as in WinForms).</summary>
    internal class ValueMemberComboBoxCell : DataGridViewComboBoxCell
    {
        protected override object GetValue(int rowIndex)
        {
            object value;
            return KryptonDataGridView.TryGetCurrentNewRowValue(this, rowIndex, out value) ? value : base.GetValue(rowIndex);
        }

        private object Find(Func<object, bool> match)
        {
            var list = ListBindingHelper.GetList(DataSource) as IList;
            if (list != null)
                foreach (object entry in list)
                    if (match(entry)) return entry;
            return null;
        }

        private object Member(object entry, string member)
        {
            if (string.IsNullOrEmpty(member)) return entry;
            PropertyDescriptor p = ListBindingHelper.GetListItemProperties(DataSource).Find(member, true);
            return p == null ? entry : p.GetValue(entry);
        }

        public override object ParseFormattedValue(object formattedValue, DataGridViewCellStyle cellStyle, TypeConverter formattedValueTypeConverter, TypeConverter valueTypeConverter)
        {
            object entry = Find(o => Equals(Convert.ToString(Member(o, DisplayMember)), formattedValue));
            if (entry == null) return base.ParseFormattedValue(formattedValue, cellStyle, formattedValueTypeConverter, valueTypeConverter);
            object value = Member(entry, ValueMember);
            return value is DBNull ? cellStyle.DataSourceNullValue : value;
        }

        protected override object GetFormattedValue(object value, int rowIndex, ref DataGridViewCellStyle cellStyle, TypeConverter valueTypeConverter, TypeConverter formattedValueTypeConverter, DataGridViewDataErrorContexts context)
        {
            object entry = value == null || value is DBNull ? null : Find(o => Equals(Member(o, ValueMember), value));
            return entry != null ? Convert.ToString(Member(entry, DisplayMember)) : base.GetFormattedValue(value, rowIndex, ref cellStyle, valueTypeConverter, formattedValueTypeConverter, context);
        }
    }

    /// <summary>A text column; with IsDropDownSearch its cells offer the search of its SearchTrigger.</summary>
    public class KryptonDataGridViewTextBoxColumn : DataGridViewTextBoxColumn, IxvoTia.Wo5.GUITools.IColumnSearchDropDownHandling
    {
        public KryptonDataGridViewTextBoxColumn()
        {
            CellTemplate = new KryptonDataGridViewTextBoxCell();
        }

        [DefaultValue(false)]
        public bool IsDropDownSearch { get; set; }

        [DefaultValue(null)]
        public IxvoTia.Wo5.GUITools.IColumnSearchTrigger SearchTrigger { get; set; }

        public override object Clone()
        {
            var c = (KryptonDataGridViewTextBoxColumn)base.Clone();
            c.IsDropDownSearch = IsDropDownSearch;
            c.SearchTrigger = SearchTrigger;
            return c;
        }
    }

    /// <summary>A text cell. In a column with drop-down search, the cell of the current row shows the search button
    /// at its right edge (a square of at most 20 pixels) and its editor leaves that room.</summary>
    public class KryptonDataGridViewTextBoxCell : DataGridViewTextBoxCell
    {
        protected override object GetValue(int rowIndex)
        {
            object value;
            return KryptonDataGridView.TryGetCurrentNewRowValue(this, rowIndex, out value) ? value : base.GetValue(rowIndex);
        }

        /// <summary>Mono parses the typed text with the converter of the value type, which reports text it cannot read
        /// (letters in a number cell) as an ArgumentException; WinForms parses it with the type's Parse method and
        /// reports the FormatException, which the grid's DataError handlers tell the user as a wrong input.</summary>
        public override object ParseFormattedValue(object formattedValue, DataGridViewCellStyle cellStyle, TypeConverter formattedValueTypeConverter, TypeConverter valueTypeConverter)
        {
            try { return base.ParseFormattedValue(formattedValue, cellStyle, formattedValueTypeConverter, valueTypeConverter); }
            catch (ArgumentException e) when (e.InnerException is FormatException) { throw new FormatException(e.InnerException.Message, e.InnerException); }
        }

        private static int SearchButtonWidth(Rectangle cellBounds)
        {
            return Math.Min(cellBounds.Height, Math.Min(cellBounds.Width, 20));
        }

        private bool ShowsSearchButton(int rowIndex)
        {
            var search = OwningColumn as IxvoTia.Wo5.GUITools.IColumnSearchDropDownHandling;
            return search != null && search.IsDropDownSearch && !ReadOnly && DataGridView != null && rowIndex >= 0
                && rowIndex == DataGridView.CurrentCellAddress.Y;
        }

        protected override void Paint(Graphics graphics, Rectangle clipBounds, Rectangle cellBounds, int rowIndex, DataGridViewElementStates cellState, object value, object formattedValue, string errorText, DataGridViewCellStyle cellStyle, DataGridViewAdvancedBorderStyle advancedBorderStyle, DataGridViewPaintParts paintParts)
        {
            base.Paint(graphics, clipBounds, cellBounds, rowIndex, cellState, value, formattedValue, errorText, cellStyle, advancedBorderStyle, paintParts);
            if (ShowsSearchButton(rowIndex) && (paintParts & DataGridViewPaintParts.ContentForeground) != 0)
            {
                int w = SearchButtonWidth(cellBounds);
                ControlPaint.DrawComboButton(graphics, new Rectangle(cellBounds.Right - w, cellBounds.Top, w, cellBounds.Height - 1), ButtonState.Normal);
            }
        }

        /// <summary>Mono's text cell puts its own plain text box in place of the grid's editing control, also when the
        /// cell's EditType names another one (a date box): WinForms keeps the editing control the grid made for the
        /// EditType, tells it its grid and row first, and gives a text box its text and input length.</summary>
        public override void InitializeEditingControl(int rowIndex, object initialFormattedValue, DataGridViewCellStyle dataGridViewCellStyle)
        {
            Control control = DataGridView == null ? null : DataGridView.EditingControl;
            if (control == null || control is DataGridViewTextBoxEditingControl || EditType == typeof(DataGridViewTextBoxEditingControl))
            {
                base.InitializeEditingControl(rowIndex, initialFormattedValue, dataGridViewCellStyle);
                return;
            }
            var editing = control as IDataGridViewEditingControl;
            if (editing != null)
            {
                editing.EditingControlDataGridView = DataGridView;
                editing.EditingControlRowIndex = rowIndex;
            }
            var textBox = control as TextBoxBase;
            if (textBox != null)
            {
                textBox.MaxLength = MaxInputLength;
                textBox.Text = initialFormattedValue as string ?? string.Empty;
            }
        }

        /// <summary>Mono's CancelEdit (Escape) ends the edit without CellEndEdit, so the grid kept the cancelled edit
        /// dirty; WinForms drops the dirty state of a cancelled edit and tells its end. Mono detaches the editing control on both ways out.
        /// Mono hides an editing control that has the focus and leaves the focus in it, so the next keys were lost;
        /// WinForms gives the focus back to the grid.</summary>
        public override void DetachEditingControl()
        {
            var grid = DataGridView as KryptonDataGridView;
            bool hadFocus = grid != null && grid.EditingControl != null && grid.EditingControl.Focused;
            base.DetachEditingControl();
            if (grid != null)
            {
                grid.CurrentCellEditEnded();
                if (hadFocus)
                    grid.Focus();
                grid.TellEditEnded(ColumnIndex, RowIndex);
            }
        }

        public override void PositionEditingControl(bool setLocation, bool setSize, Rectangle cellBounds, Rectangle cellClip, DataGridViewCellStyle cellStyle, bool singleVerticalBorderAdded, bool singleHorizontalBorderAdded, bool isFirstDisplayedColumn, bool isFirstDisplayedRow)
        {
            if (ShowsSearchButton(RowIndex))
                cellBounds.Width -= SearchButtonWidth(cellBounds);
            base.PositionEditingControl(setLocation, setSize, cellBounds, cellClip, cellStyle, singleVerticalBorderAdded, singleHorizontalBorderAdded, isFirstDisplayedColumn, isFirstDisplayedRow);
        }
    }

    /// <summary>A check box column.</summary>
    public class KryptonDataGridViewCheckBoxColumn : DataGridViewCheckBoxColumn
    {
        public KryptonDataGridViewCheckBoxColumn()
        {
            CellTemplate = new KryptonDataGridViewCheckBoxCell();
        }
    }

    /// <summary>A check box cell.</summary>
    public class KryptonDataGridViewCheckBoxCell : DataGridViewCheckBoxCell
    {
        protected override object GetValue(int rowIndex)
        {
            object value;
            return KryptonDataGridView.TryGetCurrentNewRowValue(this, rowIndex, out value) ? value : base.GetValue(rowIndex);
        }
    }

    /// <summary>A button column.</summary>
    public class KryptonDataGridViewButtonColumn : DataGridViewButtonColumn
    {
    }

    /// <summary>A link column.</summary>
    public class KryptonDataGridViewLinkColumn : DataGridViewLinkColumn
    {
    }
}
