/*
 * A DataGridView combo box cell whose editing control is an OKChoiceDropDownEditingControl.
 * InitializeEditingControl copies the cell's source, members, items, sorting and autocomplete onto
 * that control and keeps a reference to it; SetValue, the edit button, a click and the drop-down
 * width fitting use that reference until DetachEditingControl unhooks and clears it. Values and
 * text are translated through the cell's BindingSource: ParseFormattedValue maps display text to
 * the ValueMember key, and GetFormattedValue maps keys back to DisplayMember text with
 * DataTable.Select. Several steps even out differences with Mono, which is detected once through
 * the Mono.Runtime type.
 */
using System;
using System.Windows.Forms;
using System.Data;
using System.Drawing;
using System.ComponentModel;

namespace IxvoTia.Wo5.GUITools
{
    public sealed class OKChoiceDropDownCell : DataGridViewComboBoxCell
    {
        /// <summary>
        /// On a writable column, a click on the current cell that is not yet editing starts
        /// editing; in any other case the grid's current editing control is picked up. Either way,
        /// if a control is found, it gets the focus and its list is opened.
        /// </summary>
        protected override void OnClick(DataGridViewCellEventArgs e)
        {
            base.OnClick(e);

            if (!this.OwningColumn.ReadOnly)
            {
                if (this.EditingComboBox == null)
                {
                    if ((object.ReferenceEquals(this.DataGridView.CurrentCell, this)) && (!this.IsInEditMode))
                    {
                        // BeginEdit brings the editing control up through InitializeEditingControl
                        // below, which stores EditingComboBox, so the check further down can open
                        // the list in the same click.
                        this.DataGridView.BeginEdit(false);
                    }
                    else
                    {
                        // The "as" cast gives null when there is no editing control or it is of
                        // another type.
                        this.EditingComboBox = DataGridView.EditingControl as OKChoiceDropDownEditingControl;
                    }
                }
                if (this.EditingComboBox != null)
                {
                    // the open list takes the keys: the editing control gets the focus, as in WinForms (Mono's grid keeps it,
                    // hands each key on to the editing control and then handles it itself: Down also moved to the next line)
                    this.EditingComboBox.Focus();
                    this.EditingComboBox.DroppedDown = true;
                }
            }
        }

        /// <summary>
        /// Copied to the combo box at each initialization and carried over by Clone.
        /// </summary>
        private bool _ShowEditButton = false;
        public bool ShowEditButton { get { return _ShowEditButton; } set { _ShowEditButton = value; } }

        /// <summary>
        /// Set in InitializeEditingControl or OnClick and cleared in DetachEditingControl.
        /// </summary>
        OKChoiceDropDownEditingControl EditingComboBox;
        /// <summary>
        /// Evaluated once for the whole process.
        /// </summary>
        private static readonly bool IsMono = Type.GetType("Mono.Runtime") != null;

        public OKChoiceDropDownCell()
            : base()
        {
            // With no drop-down button drawn, the cell looks like text when not editing; Paint
            // sets this again each time.
            this.DisplayStyle = DataGridViewComboBoxDisplayStyle.Nothing;
        }

        public override Type EditType
        {
            get
            {
                // Return the type of the editing contol that OKChoiceDropDownCell uses.
                return typeof(OKChoiceDropDownEditingControl);
            }
        }

        /// <summary>
        /// True for columns of other types; otherwise the setting comes from the
        /// OKChoiceDropDownColumn. It is passed to the combo box at initialization.
        /// </summary>
        public bool PersistedValueHandling
        {
            get
            {
                if (!(this.OwningColumn is OKChoiceDropDownColumn)) return true;
                return ((OKChoiceDropDownColumn)this.OwningColumn).PersistedValueHandling;
            }
        }

        public override object Clone()
        {
            // ShowEditButton is carried over by hand onto the copy that base.Clone creates.
            OKChoiceDropDownCell c = base.Clone() as OKChoiceDropDownCell;
            if (c != null)
            {
                c.ShowEditButton = this.ShowEditButton;
            }
            return c;
        }

        protected override bool SetValue(int rowIndex, object value)
        {
            // While editing, a null value is replaced by the combo box's SelectedValue.
            if (value == null && this.EditingComboBox != null)
                value = this.EditingComboBox.SelectedValue;
            return base.SetValue(rowIndex, value);
        }

        protected override object GetValue(int rowIndex)
        {
            return base.GetValue(rowIndex);
        }

        // the key of the entry whose display text is given, as .NET's combo box cell parses it (Mono's parses the text as the key)
        public override object ParseFormattedValue(object formattedValue, DataGridViewCellStyle cellStyle, TypeConverter formattedValueTypeConverter, TypeConverter valueTypeConverter)
        {
            // Linear scan comparing each entry's DisplayMember text to formattedValue, where each
            // entry must be a DataRowView. The first match wins, so duplicate display texts map to
            // the first key; with no match, no BindingSource or no DisplayMember, the base parses
            // the value.
            if (this.DataSource is BindingSource && !string.IsNullOrEmpty(this.DisplayMember))
                foreach (DataRowView entry in (BindingSource)this.DataSource)
                    if (Equals(Convert.ToString(entry[this.DisplayMember]), formattedValue)) return entry[this.ValueMember];
            return base.ParseFormattedValue(formattedValue, cellStyle, formattedValueTypeConverter, valueTypeConverter);
        }

        /// <summary>
        /// -1 means "not measured yet"; each initialization resets it, so the items are measured
        /// once per editing session.
        /// </summary>
        private int cachedDropDownWidth = -1;
        public override void InitializeEditingControl(int rowIndex, object initialFormattedValue, DataGridViewCellStyle dataGridViewCellStyle)
        {
            base.InitializeEditingControl(rowIndex, initialFormattedValue, dataGridViewCellStyle);
            OKCombobox comboBox = DataGridView.EditingControl as OKCombobox;
            if (comboBox != null)
            {
                // (Mono's grid has no editing panel: its EditingPanel throws NotImplementedException)
                if ((base.GetInheritedState(rowIndex) & DataGridViewElementStates.Selected) == DataGridViewElementStates.Selected && !IsMono)
                { this.DataGridView.EditingPanel.BackColor = dataGridViewCellStyle.SelectionBackColor; }

                // Reading Handle creates the native windows of the parent and the box if they
                // don't exist yet, before the properties below are set.
                if (comboBox.Parent != null) { IntPtr handle = comboBox.Parent.Handle; }
                IntPtr dummy2 = comboBox.Handle;

                comboBox.DropDownStyle = ComboBoxStyle.DropDownList;
                comboBox.FormattingEnabled = true;

                comboBox.MaxDropDownItems = this.MaxDropDownItems;
                comboBox.DropDownWidth = this.DropDownWidth;

                // The grid reuses its editing control from cell to cell, so the previous cell's
                // binding and items are cleared before the new ones are set.
                comboBox.DataSource = null;
                comboBox.ValueMember = null;
                comboBox.Items.Clear();

                // Set before DataSource, so the box has the setting by the time it binds.
                comboBox.PersistedValueHandling = this.PersistedValueHandling;

                comboBox.DataSource = this.DataSource;
                comboBox.DisplayMember = this.DisplayMember;
                comboBox.ValueMember = this.ValueMember;

                // ShowEditButton is always copied, but the handler is attached only when it is
                // true. Removing before adding keeps exactly one subscription of this cell's
                // handler.
                if (((comboBox.ShowEditButton = this.ShowEditButton) == true))
                {
                    comboBox.EditButtonClick -= new OKCombobox.EditButtonClickHandler(this.EditButtonClickHandler);
                    comboBox.EditButtonClick += new OKCombobox.EditButtonClickHandler(this.EditButtonClickHandler);
                }

                // Items are copied only when the cell has no DataSource, since a bound box takes
                // its entries from the source.
                if (this.Items != null && this.DataSource == null && this.Items.Count > 0)
                {
                    foreach (object item in this.Items) comboBox.Items.Add(item);
                }

                comboBox.Sorted = this.Sorted;
                
                // With AutoComplete on, the box completes from its own list items and appends the
                // rest of the matching text.
                if (this.AutoComplete == true)
                {
                    comboBox.AutoCompleteSource = AutoCompleteSource.ListItems;
                    comboBox.AutoCompleteMode = AutoCompleteMode.Append;
                }
                else
                {
                    comboBox.AutoCompleteMode = AutoCompleteMode.None;
                    comboBox.AutoCompleteSource = AutoCompleteSource.None;
                }

                string sValue = initialFormattedValue as string;
                // A non-string initial formatted value shows as empty text.
                if (sValue == null) sValue = string.Empty;
                comboBox.Text = sValue;

                // The same remove-then-add keeps one DropDown subscription per cell.
                comboBox.DropDown -= new EventHandler(ComboBox_DropDown);
                comboBox.DropDown += new EventHandler(ComboBox_DropDown);
                // The items may differ from the previous session, so the width is measured again
                // on the next drop-down.
                cachedDropDownWidth = -1;

                // Null when the editing control is not an OKChoiceDropDownEditingControl.
                this.EditingComboBox = this.DataGridView.EditingControl as OKChoiceDropDownEditingControl;

                // For a row taller than 0x15, the cell area below that offset is invalidated so
                // that it is repainted.
                if ((base.RowIndex >= 0) && (this.DataGridView.Rows[base.RowIndex].Height > 0x15))
                {
                    Rectangle bounds = this.DataGridView.GetCellDisplayRectangle(base.ColumnIndex, rowIndex, true);
                    bounds.Y += 0x15;
                    bounds.Height -= 0x15;
                    this.DataGridView.Invalidate(bounds);
                }

            }
        }

        // Method invoked when the cell’s editing control button gets clicked.
        private void EditButtonClickHandler(object sender, EventArgs e)
        {
            if (this.DataGridView is OKGridBase)
            {
                ((OKGridBase)this.DataGridView).OnCellEditingButtonClick(this, this.EditingComboBox);
            }
        }

        public override void DetachEditingControl()
        {
            // Close the drop-down, before the base detaches the control (Mono's disposes it there)
            if (this.EditingComboBox != null) this.EditingComboBox.DroppedDown = false;
            // Read before the base call, which can take the control away, as the line above notes.
            bool hadFocus = this.EditingComboBox != null && this.EditingComboBox.Focused;

            base.DetachEditingControl();
            // the focus goes back to the grid, as in WinForms (Mono leaves it in the hidden box, where the next keys were lost)
            if (hadFocus) this.DataGridView.Focus();

            // Without an editing control there is nothing to unhook.
            if (this.EditingComboBox == null) return;

            // Disconnect the EditButtonClick event handler so that it
            // does not function after the control is detached from the cell.
            this.EditingComboBox.EditButtonClick -= new OKCombobox.EditButtonClickHandler(this.EditButtonClickHandler);
            this.EditingComboBox.DropDown -= new EventHandler(ComboBox_DropDown);
            // Clearing the reference ends the session for SetValue, OnClick and the width fitting.
            this.EditingComboBox = null;
        }

        // Mono raises DropDown after it laid out the list: the width is fitted once the box has its bounds
        public override void PositionEditingControl(bool setLocation, bool setSize, Rectangle cellBounds, Rectangle cellClip, DataGridViewCellStyle cellStyle, bool singleVerticalBorderAdded, bool singleHorizontalBorderAdded, bool isFirstDisplayedColumn, bool isFirstDisplayedRow)
        {
            base.PositionEditingControl(setLocation, setSize, cellBounds, cellClip, cellStyle, singleVerticalBorderAdded, singleHorizontalBorderAdded, isFirstDisplayedColumn, isFirstDisplayedRow);
            // On Mono the width fitting runs directly after positioning, when Width already holds
            // the box's final size.
            if (this.EditingComboBox != null && IsMono) ComboBox_DropDown(this.EditingComboBox, EventArgs.Empty);
        }

        /// <summary>
        /// Works only for cells of an OKChoiceDropDownColumn whose DropDownWidth is 1. It measures
        /// the widest item text and adds 2 plus the vertical scroll bar width. Example: widest text
        /// 120, scroll bar 17 gives 139; in a box 150 wide the list gets 150.
        /// </summary>
        private void ComboBox_DropDown(object sender, EventArgs e)
        {
            OKCombobox editingControl = this.EditingComboBox;

            OKChoiceDropDownColumn column = this.OwningColumn as OKChoiceDropDownColumn;
            if (column != null)
            {
                DataGridViewAutoSizeColumnMode mode = column.GetInheritedAutoSizeMode(this.DataGridView);

                if (editingControl == null) return;

                if (EditingComboBox == null) return;

                // 1 is the default DropDownWidth of a combo box cell, so only cells left at the
                // default are fitted.
                if (this.DropDownWidth == 1)
                {
                    if (cachedDropDownWidth == -1)
                    {
                        int max, textWidth;
                        max = -1;
                        // With no items max stays -1, and the width reduces to 1 plus the scroll
                        // bar, so the box's own width wins.
                        if (editingControl.Items.Count > 0)
                        {
                            foreach (object item in editingControl.Items)
                            {
                                textWidth = TextRenderer.MeasureText(editingControl.GetItemText(item), editingControl.Font).Width;
                                if (textWidth > max) max = textWidth;
                            }
                        }
                        cachedDropDownWidth = max + 2 + SystemInformation.VerticalScrollBarWidth;
                    }
                    // at least the box's width, as Windows makes the drop-down (Mono takes the value as it stands)
                    this.EditingComboBox.DropDownWidth = Math.Max(cachedDropDownWidth, editingControl.Width);
                }
            }
        }

        protected override void Paint(Graphics graphics,
                                     Rectangle clipBounds,
                                     Rectangle cellBounds,
                                     int rowIndex,
                                     DataGridViewElementStates elementState,
                                     object value,
                                     object formattedValue,
                                     string errorText,
                                     DataGridViewCellStyle cellStyle,
                                     DataGridViewAdvancedBorderStyle advancedBorderStyle,
                                     DataGridViewPaintParts paintParts)
        {
            // Set again before every paint, so any change made elsewhere never shows.
            this.DisplayStyle = DataGridViewComboBoxDisplayStyle.Nothing;
            base.Paint(graphics, clipBounds, cellBounds,
                   rowIndex, elementState, value,
                   formattedValue, errorText, cellStyle,
                   advancedBorderStyle, paintParts);
        }

        protected override object GetFormattedValue(object value,
                                                   int rowIndex,
                                                   ref DataGridViewCellStyle cellStyle,
                                                   TypeConverter valueTypeConverter,
                                                   TypeConverter formattedValueTypeConverter,
                                                   DataGridViewDataErrorContexts context)
        {
            try
            {
                // This branch handles rows other than the current one while the grid has an
                // editing control and the cell is not editing. Example: ValueMember "ID" and value
                // 4 build "[ID]=4", and a single matching row gives its DisplayMember text.
                if (this.RowIndex != -1 && this.DataGridView.CurrentCellAddress.Y != rowIndex && !IsInEditMode && this.DataGridView.EditingControl != null && this.DataSource is BindingSource)
                {
                    DataTable dt = DataTableInBindingSourceTools.GetAttachedDataTable((BindingSource)this.DataSource);
                    // A null or DBNull value is looked up as key 1. Without an attached table no
                    // row is matched.
                    DataRow[] rows = dt == null ? new DataRow[0] : dt.Select(string.Format("[{0}]={1}", this.ValueMember, value == null || value is DBNull ? 1 : value));

                    if (rows.Length == 1)
                        return rows[0][this.DisplayMember].ToString();
                    else
                    {
                        // With no single match, the value is formatted the standard way.
                        return base.GetFormattedValue(value, rowIndex,
                                 ref cellStyle,
                                 valueTypeConverter,
                                 formattedValueTypeConverter, context);
                    }

                }
                // the display text of the stored key, as .NET's combo box cell gives it (Mono's shows the key)
                if (value is int && this.DataSource is BindingSource && !string.IsNullOrEmpty(this.DisplayMember))
                {
                    DataTable dt = DataTableInBindingSourceTools.GetAttachedDataTable((BindingSource)this.DataSource);
                    DataRow[] rows = dt == null ? new DataRow[0] : dt.Select(string.Format("[{0}]={1}", this.ValueMember, value));
                    if (rows.Length == 1)
                        return rows[0][this.DisplayMember].ToString();
                }

                return base.GetFormattedValue(value, rowIndex,
                         ref cellStyle,
                         valueTypeConverter,
                         formattedValueTypeConverter, context);
            }
            catch { throw; }
        }
    }
}
