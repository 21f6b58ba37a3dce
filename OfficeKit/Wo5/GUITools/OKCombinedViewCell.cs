/*
 * Gives a grid cell a value computed from its row rather than stored in it. GetValue finds the row
 * through GetSourceRow, first the bound DataRowView and then the SourceTable row at the same
 * index. Combine replaces each placeholder of CombiningFormat through the Regex. SetValue discards
 * writes, and a cell without a row falls back to the base value.
 */
using System;
using System.Data;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace IxvoTia.Wo5.GUITools
{
    /// <summary>
    /// Read-only cell showing several fields of its row combined by CombiningFormat:
    /// "{Field}" is replaced by the value of the field, "{ALL&lt;separator&gt;}" by all non-empty
    /// fields of the row (except those starting with "_") joined by the separator. The row is the
    /// bound data row, or the row of SourceTable with the same index.
    /// </summary>
    public class OKCombinedViewCell : DataGridViewTextBoxCell
    {
        /// <summary>
        /// Joins all fields with ", "; for example, a row with Vorname "Anna", Nachname "Berg" and
        /// an empty Firma shows "Anna, Berg".
        /// </summary>
        public const string DefaultCombiningFormat = "{ALL, }";

        /// <summary>
        /// Name captures the text between one pair of braces; text containing a brace is not taken
        /// as a placeholder.
        /// </summary>
        private static readonly Regex Placeholder = new Regex(@"\{(?<Name>[^{}]*)\}", RegexOptions.Compiled);

        private string _CombiningFormat = DefaultCombiningFormat;

        public OKCombinedViewCell()
            : base()
        {
        }

        public string CombiningFormat
        {
            get { return _CombiningFormat; }
            // Null or empty text resets the format to the default.
            set { _CombiningFormat = string.IsNullOrEmpty(value) ? DefaultCombiningFormat : value; }
        }

        public DataTable SourceTable { get; set; }

        public override object Clone()
        {
            OKCombinedViewCell c = (OKCombinedViewCell)base.Clone();
            // The format and table are copied so that clones of a template keep them; the clone
            // shares the same SourceTable object.
            c._CombiningFormat = this._CombiningFormat;
            c.SourceTable = this.SourceTable;
            return c;
        }

        /// <summary>
        /// Redraws the cell with the current values of its row.
        /// </summary>
        public void RequestRefresh()
        {
            // A cell that is not yet placed in a grid has a negative index and is not redrawn.
            if (this.DataGridView != null && this.RowIndex >= 0 && this.ColumnIndex >= 0)
                this.DataGridView.InvalidateCell(this.ColumnIndex, this.RowIndex);
        }

        protected override object GetValue(int rowIndex)
        {
            DataRow row = GetSourceRow(rowIndex);
            return row == null ? base.GetValue(rowIndex) : Combine(row);
        }

        /// <summary>
        /// Returns success without storing anything, so edits are accepted but dropped.
        /// </summary>
        protected override bool SetValue(int rowIndex, object value)
        {
            // The shown value is always computed from the row.
            return true;
        }

        private DataRow GetSourceRow(int rowIndex)
        {
            if (rowIndex < 0 || this.DataGridView == null || rowIndex >= this.DataGridView.Rows.Count)
                return null;
            // SharedRow reads the row without unsharing it.
            DataRowView view = this.DataGridView.Rows.SharedRow(rowIndex).DataBoundItem as DataRowView;
            if (view != null)
                return view.Row;
            // Indexes past the end of SourceTable give null, and the base value is shown.
            if (SourceTable != null && rowIndex < SourceTable.Rows.Count)
                return SourceTable.Rows[rowIndex];
            return null;
        }

        private string Combine(DataRow Row)
        {
            // The current values of a deleted row can't be read, so it shows as empty.
            if (Row.RowState == DataRowState.Deleted || Row.RowState == DataRowState.Detached && Row.Table == null)
                return string.Empty;
            return Placeholder.Replace(CombiningFormat, m =>
            {
                string name = m.Groups["Name"].Value;
                // Any name starting with ALL is a join, and the rest is the separator: "{ALL; }"
                // joins with "; ".
                if (name.StartsWith("ALL", StringComparison.Ordinal))
                    return JoinAll(Row, name.Substring(3));
                // An unknown field name gives empty text instead of throwing.
                if (!Row.Table.Columns.Contains(name))
                    return string.Empty;
                return FormatValue(Row[name]);
            });
        }

        private static string JoinAll(DataRow Row, string Separator)
        {
            StringBuilder sb = new StringBuilder();
            foreach (DataColumn col in Row.Table.Columns)
            {
                // Columns whose name starts with "_" are never joined.
                if (col.ColumnName.StartsWith("_", StringComparison.Ordinal))
                    continue;
                string text = FormatValue(Row[col]);
                // Empty values are skipped, so no separator is doubled: "Anna", "" and "Berg" give
                // "Anna, Berg".
                if (text.Length == 0)
                    continue;
                if (sb.Length > 0)
                    sb.Append(Separator);
                sb.Append(text);
            }
            return sb.ToString();
        }

        private static string FormatValue(object Value)
        {
            // Null, DBNull and binary values give empty text; all other values are trimmed.
            if (Value == null || Value == DBNull.Value || Value is byte[])
                return string.Empty;
            return Convert.ToString(Value).Trim();
        }
    }
}
