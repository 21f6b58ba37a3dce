/*
 * Lets a combo box act as the editor of a DataGridView cell. The grid hands it the grid and row
 * index, applies the cell style and calls PrepareEditingControlForEdit. While the user edits, a
 * selection or a focused text change sets valueChanged and marks the grid's current cell dirty.
 * The grid then reads the result back as the control's Text.
 */
using System;
using System.Windows.Forms;

namespace IxvoTia.Wo5.GUITools
{
    /// <summary>
    /// The OKCombobox that edits an OKChoiceDropDownCell; the cell sets its source and items in
    /// InitializeEditingControl, the grid reads the selected value back.
    /// </summary>
    public class OKChoiceDropDownEditingControl : OKCombobox, IDataGridViewEditingControl
    {
        /// <summary>
        /// Set by the grid through EditingControlDataGridView; NotifyDataGridViewOfValueChange
        /// checks it for null before use.
        /// </summary>
        private DataGridView dataGridView;
        /// <summary>
        /// Set by user changes; the grid reads and resets it through EditingControlValueChanged.
        /// </summary>
        private bool valueChanged;
        private int rowIndex;

        public OKChoiceDropDownEditingControl()
            : base()
        {
            // The control is not a tab stop of its own, so moving between cells stays with the
            // grid.
            this.TabStop = false;
        }

        #region IDataGridViewEditingControl Members

        public object EditingControlFormattedValue
        {
            get { return GetEditingControlFormattedValue(DataGridViewDataErrorContexts.Formatting); }
            set
            {
                string text = value as string;
                // Null and non-string values are ignored, and the current text stays.
                if (text == null)
                    return;
                this.Text = text;
                // If the combo box did not keep the text as given (compared ignoring case), the
                // selection is cleared so no item that doesn't match stays selected.
                if (string.Compare(text, this.Text, true) != 0)
                    this.SelectedIndex = -1;
            }
        }

        public object GetEditingControlFormattedValue(DataGridViewDataErrorContexts context)
        {
            // The context is ignored; the text is returned for every context.
            return this.Text;
        }

        public void ApplyCellStyleToEditingControl(DataGridViewCellStyle dataGridViewCellStyle)
        {
            this.Font = dataGridViewCellStyle.Font;
            if (dataGridViewCellStyle.BackColor.A < 255)
            {
                // A transparent back colour can't be shown by the combo box; the grid's back colour
                // shows through the editing panel instead.
                this.BackColor = System.Drawing.Color.FromArgb(255, dataGridViewCellStyle.BackColor);
                this.dataGridView.EditingPanel.BackColor = this.BackColor;
            }
            else
            {
                this.BackColor = dataGridViewCellStyle.BackColor;
            }
            this.ForeColor = dataGridViewCellStyle.ForeColor;
        }

        public int EditingControlRowIndex
        {
            get { return this.rowIndex; }
            set { this.rowIndex = value; }
        }

        public bool EditingControlWantsInputKey(Keys keyData, bool dataGridViewWantsInputKey)
        {
            // The list keys stay with the combo box while it is dropped down, or with Alt.
            if ((keyData & Keys.KeyCode) == Keys.Down || (keyData & Keys.KeyCode) == Keys.Up
                || (keyData & Keys.KeyCode) == Keys.PageDown || (keyData & Keys.KeyCode) == Keys.PageUp)
            {
                // For example, Down with the list closed and no Alt returns false, so the grid
                // moves to the next row; Alt+Down stays here and opens the list.
                return this.DroppedDown || (keyData & Keys.Alt) == Keys.Alt;
            }
            // F4 always stays with the combo box.
            if ((keyData & Keys.KeyCode) == Keys.F4)
                return true;
            // While the list is open, Enter and Escape close it; otherwise the grid gets them to
            // end the edit.
            if ((keyData & Keys.KeyCode) == Keys.Enter || (keyData & Keys.KeyCode) == Keys.Escape)
                return this.DroppedDown;
            // Any other key is taken when the grid does not want it.
            return !dataGridViewWantsInputKey;
        }

        public void PrepareEditingControlForEdit(bool selectAll)
        {
            // A DropDownList has no editable text to select.
            if (selectAll && this.DropDownStyle != ComboBoxStyle.DropDownList)
                this.SelectAll();
        }

        public bool RepositionEditingControlOnValueChange
        {
            // A change of value never changes the control's bounds.
            get { return false; }
        }

        public DataGridView EditingControlDataGridView
        {
            get { return this.dataGridView; }
            set { this.dataGridView = value; }
        }

        public bool EditingControlValueChanged
        {
            get { return this.valueChanged; }
            set { this.valueChanged = value; }
        }

        public Cursor EditingPanelCursor
        {
            get { return Cursors.Default; }
        }

        #endregion

        private void NotifyDataGridViewOfValueChange()
        {
            this.valueChanged = true;
            // Marking the current cell dirty tells the grid that it holds an uncommitted change.
            if (this.dataGridView != null)
                this.dataGridView.NotifyCurrentCellDirty(true);
        }

        protected override void OnSelectedIndexChanged(EventArgs e)
        {
            base.OnSelectedIndexChanged(e);
            // A cleared selection (-1), for example from the formatted-value setter, doesn't mark
            // the cell dirty.
            if (this.SelectedIndex != -1)
                NotifyDataGridViewOfValueChange();
        }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            // Only typed text counts; text set while the control has no focus, such as during
            // initialization, leaves the cell clean.
            if (this.Focused)
                NotifyDataGridViewOfValueChange();
        }
    }
}
