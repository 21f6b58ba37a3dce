/*
 * Shows one radio button per selection, stacked in the extra panel, and tracks the checked one by
 * its index. Selections, ExtraText and ExtraValues are parallel arrays sharing that index. Each
 * check change swaps the shown description for the selection's first extra text. When the second
 * extra text names a column of the search results grid, the current row's cell in that column
 * becomes the selected current cell; otherwise the grid returns to full-row selection. GetResult
 * reports the index, and a missing or mismatched selection list hides the control.
 */
using System;
using System.Linq;
using System.Windows.Forms;

using static IxvoTia.OfficeKit.Shared.DataBaseSearch;
using IxvoTia.Wo5.GUITools;

using IxvoTia.OfficeKit.Krypton.Toolkit;
using IxvoTia.OfficeKit.Krypton.Navigator;

namespace IxvoTia.Wo5.Tools.Search_Extra_Controls
{
    public partial class ButtonSelect : ExtraControlBase, IResultProvider
    {
        /// <summary>
        /// Kept so RefreshLayout can restore the original description when the selected entry has
        /// no extra text.
        /// </summary>
        private string _Description;
        private DataGridView SearchResults;
        private string[][] ExtraText;
        private int[][] ExtraValues;
        /// <summary>
        /// Stays -1 until a button is found checked.
        /// </summary>
        private int SelectedIndex;

        public ButtonSelect(string Header, string Description, DataGridView SearchResults, string[] Selections, string[][] ExtraText, int[][] ExtraValues)
            : base(Header, Description)
        {
            InitializeComponent();
            this.SuspendLayout();
            try
            {
                this.DrawBorder = true;
                this.ExtraText = ExtraText;
                this.ExtraValues = ExtraValues;
                this.SearchResults = SearchResults;
                _Description = Description;
                CreateSelectButtons(Selections, ExtraText, ExtraValues);
            }
            finally
            {
                this.ResumeLayout();
            }
        }

        private void CreateSelectButtons(string[] Selections, string[][] ExtraText, int[][] ExtraValues)
        {
            if (Selections == null || Selections.Length == 0 || ExtraValues == null || ExtraValues.Length != Selections.Length)
            {
                NotUsedLayout();
                return;
            }
            OKRadioButton[] rbs = new OKRadioButton[Selections.Length];
            SelectedIndex = -1;
            for (int i = 0; i < Selections.Length; i++)
            {
                OKRadioButton rb = new OKRadioButton();
                rb.Left = okPnlExtra.Padding.Left;
                // Rows are spaced by button height plus top and bottom padding. With padding 3 and
                // a height of 25, button 2 sits at 3 + 2 * 31 = 65.
                rb.Top = okPnlExtra.Padding.Top + i * (rb.Height + okPnlExtra.Padding.Top + okPnlExtra.Padding.Bottom);
                rb.Text = Selections[i];
                // Each ExtraValues entry needs at least one element; index 2 with first value 7
                // gives "RadioButton2_7".
                rb.Name = string.Format("RadioButton{0}_{1}", i, ExtraValues[i][0]);
                rb.Tag = i;
                // A nonzero second value marks the initial choice. If several are nonzero,
                // SelectedIndex ends on the last of them. No event fires here because the handler
                // is attached afterwards.
                if (ExtraValues[i].Length > 1)
                {
                    rb.Checked = ExtraValues[i][1] != 0;
                    if (rb.Checked)
                        SelectedIndex = i;
                }
                rb.CheckedChanged += rb_CheckedChanged;
                rbs[i] = rb;
                okPnlExtra.Controls.Add(rb);
            }
            // This default check happens after the handler is attached, so it runs
            // rb_CheckedChanged and RefreshLayout once.
            if (SelectedIndex == -1)
                rbs[0].Checked = true;
        }

        private void rb_CheckedChanged(object sender, EventArgs e)
        {
            OKRadioButton rb = sender as OKRadioButton;
            if (rb == null)
                return;
            // Tag carries the button's position in the parallel arrays.
            SelectedIndex = (int)rb.Tag;
            RefreshLayout();
        }

        private void RefreshLayout()
        {
            this.Description = SelectedExtraText == null ? _Description : SelectedExtraText;
            if (this.SelectedExtraTexts != null && this.SelectedExtraTexts.Length >= 2 && !string.IsNullOrEmpty(this.SelectedExtraTexts[1]))
            {
                string ColumnName = this.SelectedExtraTexts[1];
                if (SearchResults.Columns.Contains(ColumnName))
                {
                    // Y is -1 when the grid has no current cell; the selection is still cleared,
                    // but no cell is chosen.
                    int CurRow = SearchResults.CurrentCellAddress.Y;
                    SearchResults.ClearSelection();
                    if (CurRow >= 0)
                    {
                        // Cell selection mode is set first so that a single cell, not a whole row,
                        // shows as selected.
                        SearchResults.SelectionMode = DataGridViewSelectionMode.CellSelect;
                        SearchResults.CurrentCell = SearchResults[ColumnName, CurRow];
                        SearchResults.CurrentCell.Selected = true;
                    }
                }
                else
                    SearchResults.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            }
            else
                SearchResults.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
        }

        public int[] SelectedValues
        {
            // Element 0 is the selection's value; an optional element 1 was the initial-check
            // flag.
            get { return this.ExtraValues[this.SelectedIndex]; }
        }

        public int SelectedValue
        {
            get { return SelectedValues.Length == 0 ? -1 : SelectedValues[0]; }
        }

        public string SelectedExtraText
        {
            get { return this.SelectedExtraTexts == null || this.SelectedExtraTexts.Length == 0 ? null : this.SelectedExtraTexts[0]; }
        }

        public string[] SelectedExtraTexts
        {
            // Null when no extra texts were given; otherwise element 0 is the description and
            // element 1 a grid column name.
            get { return this.ExtraText == null || this.ExtraText.Length == 0 ? null : this.ExtraText[this.SelectedIndex]; }
        }

        #region Layout

        private void NotUsedLayout()
        {
            // Zero width and hidden, so the control takes no room when it has nothing to offer.
            this.Width = 0;
            this.Visible = false;
        }
        #endregion

        #region IResultProvider Members

        public ExtraControlResult GetResult()
        {
            ExtraControlResult res = new ExtraControlResult();
            // Reports the selected index, not SelectedValue, as the only element of a one-row
            // jagged array.
            res.IntResults = new int[][] { new int[] { SelectedIndex } };
            return res;
        }
        #endregion
    }
}
