// Stand-in for the Krypton toolkit (IxvoTia.OfficeKit.Krypton.Toolkit): the data grid and its columns and cells
// on the plain WinForms DataGridView. Grid styles are kept as values; back and text colours set in the states
// are taken over into the WinForms cell styles. Under Mono a bound combo box cell neither shows the display
// member of its value nor commits the value member of the chosen entry: the grid gives its plain combo box
// columns a cell that maps both ways, as WinForms does.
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
        }

        /// <summary>Mono's grid asks its data source for a new item whenever the current cell lands on the row for
        /// new records, also when it moves there by itself: the untouched items of an unfocused grid (binding, a reset
        /// of the list) were committed by the next EndEdit, and while a reset of the list is worked off (the grid's rows
        /// no longer those of the list) the item it asked for threw. Such an item is not asked for.</summary>
        protected override void OnUserAddedRow(DataGridViewRowEventArgs e)
        {
            var list = DataSource == null || BindingContext == null ? null : BindingContext[DataSource, DataMember] as CurrencyManager;
            if (ContainsFocus && (list == null || list.Count == Rows.Count - 1))
                base.OnUserAddedRow(e);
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
    /// cell's value, and commits the ValueMember of the entry whose DisplayMember was chosen.</summary>
    internal class ValueMemberComboBoxCell : DataGridViewComboBoxCell
    {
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
            return entry != null ? Member(entry, ValueMember) : base.ParseFormattedValue(formattedValue, cellStyle, formattedValueTypeConverter, valueTypeConverter);
        }

        protected override object GetFormattedValue(object value, int rowIndex, ref DataGridViewCellStyle cellStyle, TypeConverter valueTypeConverter, TypeConverter formattedValueTypeConverter, DataGridViewDataErrorContexts context)
        {
            object entry = value == null || value is DBNull ? null : Find(o => Equals(Member(o, ValueMember), value));
            return entry != null ? Convert.ToString(Member(entry, DisplayMember)) : base.GetFormattedValue(value, rowIndex, ref cellStyle, valueTypeConverter, formattedValueTypeConverter, context);
        }
    }

    /// <summary>A text column.</summary>
    public class KryptonDataGridViewTextBoxColumn : DataGridViewTextBoxColumn
    {
        public KryptonDataGridViewTextBoxColumn()
        {
            CellTemplate = new KryptonDataGridViewTextBoxCell();
        }

        /// <summary>Designer value: plain Krypton columns offer no drop-down search.</summary>
        [DefaultValue(false)]
        public bool IsDropDownSearch { get; set; }

        /// <summary>Designer value: search trigger of the column (none for plain Krypton columns).</summary>
        [DefaultValue(null)]
        public object SearchTrigger { get; set; }
    }

    /// <summary>A text cell.</summary>
    public class KryptonDataGridViewTextBoxCell : DataGridViewTextBoxCell
    {
    }

    /// <summary>A check box column.</summary>
    public class KryptonDataGridViewCheckBoxColumn : DataGridViewCheckBoxColumn
    {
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
