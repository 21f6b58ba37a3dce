/*
 * Static helpers that take the result of a database search event and put it into the UI: a text
 * value from the first result row for a lookup textbox, or values for a DataGridView editing cell
 * and its bound data row. Every method only reads data when the event's Action is ReturnResult,
 * and it then uses the first table of the full result DataSet and its first row. For the grid
 * helpers, the target cell is found from the grid's current column and the editing control's row
 * index. When a grid search cannot deliver a value, the event's action is recorded in
 * TriggerFinishing on DGV event args.
 */
using System;
using System.Windows.Forms;

namespace IxvoTia.Wo5.GUITools
{
    /// <summary>
    /// Helperklasse für OKDataBaseSearch.
    /// </summary>
    /// <remarks>
    /// Die Methoden nehmen Standardparameter nur mit, um Codes wie etwa
    /// <code>
    /// private void con_ek_Lieferant_SearchResultDataAvailable(object sender, OKDataBaseSearch.SearchTrigger.SearchResultDataAvailableEventArgs e)
    /// {
    ///        DBSHelpers.AssignLookup(con_LF, e);
    /// }
    /// </code> 
    /// einfacher zu gestalten.
    /// </remarks>
    public static class DBSHelpers
    {
        #region Suchergebnis Helfer

        /// <summary>
        /// Returns the first result row's value in SearchColName as text, or string.Empty when the
        /// action is not ReturnResult, there is no result set, the DataSet is null, or its first
        /// table is null or has no rows.
        /// </summary>
        public static string GetLookup(string SearchColName, OKDataBaseSearch.SearchTrigger.SearchResultDataAvailableEventArgs e)
        {
            switch (e.Action)
            {
                case OfficeKit.Shared.DataBaseSearch.RequestedAction.ReturnResult:
                    if (e.HasResultSet)
                    {
                        System.Data.DataSet ds = e.GetFullDataSet();
                        if (ds != null)
                        {
                            System.Data.DataTable dt = ds.Tables[0];
                            if (dt != null && dt.Rows.Count != 0)
                            {
                                System.Data.DataColumn col = OfficeKit.Shared.DataColumnParser.FindColumn(SearchColName, dt);
                                return dt.Rows[0][col].ToString();
                            }
                        }
                    }
                    break;
            }
            return string.Empty;
        }

        public static string GetLookup(OKDataBaseSearch.SearchTrigger.SearchResultDataAvailableEventArgs e)
        {
            // Default lookup column "Bezeichnung", so a handler can pass only the event args.
            return GetLookup("Bezeichnung", e);
        }

        /// <summary>
        /// Writes the first result row's value in SearchColName into the textbox. A ReturnResult
        /// without a result set hands focus on to the next control in tab order, while an empty
        /// result table leaves both text and focus unchanged.
        /// </summary>
        public static void AssignLookup(string SearchColName, OKTextboxLight c, OKDataBaseSearch.SearchTrigger.SearchResultDataAvailableEventArgs e)
        {
            switch (e.Action)
            {
                case OfficeKit.Shared.DataBaseSearch.RequestedAction.ReturnResult:
                    if (e.HasResultSet)
                    {
                        System.Data.DataSet ds = e.GetFullDataSet();
                        if (ds != null)
                        {
                            System.Data.DataTable dt = ds.Tables[0];
                            if (dt != null && dt.Rows.Count != 0)
                            {
                                System.Data.DataColumn col = OfficeKit.Shared.DataColumnParser.FindColumn(SearchColName, dt);
                                c.Text = dt.Rows[0][col].ToString();
                            }
                        }
                    }
                    else
                    {
                        // Only reached for ReturnResult with HasResultSet false; other actions do
                        // nothing at all.
                        GUIHelpers.GoToNextControlInTabOrder(c, true);
                    }
                    break;
            }
        }

        public static void AssignLookup(OKTextboxLight c, OKDataBaseSearch.SearchTrigger.SearchResultDataAvailableEventArgs e)
        {
            AssignLookup("Bezeichnung", c, e);
        }

        #endregion

        #region DGV Spaltensuche

        /// <summary>
        /// Meant as an event handler: sender must be a SearchTrigger_DGVColumn, or the cast throws.
        /// The drop-down width becomes the larger of minWidth and the width of the cell being
        /// edited, e.g. minWidth 200 with a 150 wide cell gives 200 and with a 320 wide cell gives
        /// 320.
        /// </summary>
        public static void SetOptimalDropDownWidth(object sender, int minWidth)
        {
            OKDataBaseSearch.SearchTrigger_DGVColumn t = (OKDataBaseSearch.SearchTrigger_DGVColumn)sender;
            IDataGridViewEditingControl EditingControl = t.EditingControl;
            // Stays 0 when no cell is being edited, so minWidth is used.
            int CellWidth = 0;
            if (EditingControl != null)
            {
                DataGridView dgv = EditingControl.EditingControlDataGridView;
                DataGridViewCell cell = dgv[dgv.CurrentCellAddress.X, EditingControl.EditingControlRowIndex];
                CellWidth = cell.Size.Width;
            }
            t.DropDown_MaxWidth = Math.Max(minWidth, CellWidth);
        }

        /// <summary>
        /// Puts the first result row's value in valueColName into the grid's editing control as
        /// formatted text. The bound cell value itself is not changed here.
        /// </summary>
        public static void AssignColumnSearchResult(OKDataBaseSearch.SearchTrigger.SearchResultDataAvailableEventArgs e, OKDataBaseSearch.SearchTrigger_DGVColumn trigger, string valueColName)
        {
            switch (e.Action)
            {
                case OfficeKit.Shared.DataBaseSearch.RequestedAction.ReturnResult:
                    System.Data.DataSet ds = e.GetFullDataSet();
                    if (ds != null)
                    {
                        System.Data.DataTable dt = ds.Tables[0];
                        if (dt != null && dt.Rows.Count != 0)
                        {
                            System.Data.DataColumn col = OfficeKit.Shared.DataColumnParser.FindColumn(valueColName, dt);
                            DataGridViewTextBoxEditingControl EditingControl = (DataGridViewTextBoxEditingControl)trigger.EditingControl;
                            if (EditingControl != null)
                            {
                                DataGridView dgv = EditingControl.EditingControlDataGridView;
                                DataGridViewCell cell = dgv[dgv.CurrentCellAddress.X, EditingControl.EditingControlRowIndex];
                                // The raw value is placed in the cell only to obtain the column's
                                // FormattedValue and is then put back, so the underlying cell
                                // value is unchanged.
                                object before = cell.Value;
                                cell.Value = dt.Rows[0][col];
                                // A formatted value that is not a string yields null via "as".
                                string formattedValue = cell.FormattedValue as string;
                                cell.Value = before;
                                EditingControl.Text = formattedValue;
                                return;
                            }
                        }
                    }
                    // Missing DataSet, rows or editing control fall through to default, which
                    // stores ReturnResult in TriggerFinishing.
                    goto default;
                // These actions need no grid update and are ignored.
                case OfficeKit.Shared.DataBaseSearch.RequestedAction.NoResult:
                case OfficeKit.Shared.DataBaseSearch.RequestedAction.ReturnBoolean:
                case OfficeKit.Shared.DataBaseSearch.RequestedAction.ReturnDBValue:
                case OfficeKit.Shared.DataBaseSearch.RequestedAction.ReturnList:
                    break;
                case OfficeKit.Shared.DataBaseSearch.RequestedAction.ExecutedByTrigger:
                default:
                    // Only the DGV event args carry TriggerFinishing; for other args nothing
                    // happens.
                    if (e is OKDataBaseSearch.SearchTrigger_DGVColumn.DGVSearchResultDataAvailableEventArgs)
                    {
                        OKDataBaseSearch.SearchTrigger_DGVColumn.DGVSearchResultDataAvailableEventArgs cBase = (OKDataBaseSearch.SearchTrigger_DGVColumn.DGVSearchResultDataAvailableEventArgs)e;
                        cBase.TriggerFinishing = e.Action;
                        break;
                    }
                    break;
            }
        }

        /// <summary>
        /// Copies several columns of the first result row into the grid row being edited. Each
        /// ColumnMap entry names the result column first and the target column last, e.g. {"Preis",
        /// "EK"} reads Preis and writes EK, and a one-element entry uses the same name for both.
        /// The grid's DataSource must be a BindingSource, because it is cast to one.
        /// </summary>
        public static void AssignColumnSearchResults(OKDataBaseSearch.SearchTrigger.SearchResultDataAvailableEventArgs e, OKDataBaseSearch.SearchTrigger_DGVColumnAlwaysLookup trigger, string[][] ColumnMap)
        {
            switch (e.Action)
            {
                case OfficeKit.Shared.DataBaseSearch.RequestedAction.ReturnResult:
                    System.Data.DataSet ds = e.GetFullDataSet();
                    if (ds != null)
                    {
                        System.Data.DataTable resultTable = ds.Tables[0];
                        if (resultTable != null && resultTable.Rows.Count != 0)
                        {
                            DataGridViewTextBoxEditingControl EditingControl = (DataGridViewTextBoxEditingControl)trigger.EditingControl;
                            if (EditingControl != null)
                            {
                                DataGridView dgv = EditingControl.EditingControlDataGridView;
                                DataGridViewCell cell = dgv[dgv.CurrentCellAddress.X, EditingControl.EditingControlRowIndex];
                                // Name of the data column bound to the current grid column, parsed
                                // from its DataPropertyName; a mapping whose target equals this
                                // goes to the editing control instead of the data row.
                                string bindColName = new OfficeKit.Shared.DataColumnParser.DataColumnParseResult(dgv.Columns[dgv.CurrentCellAddress.X].DataPropertyName).ExtDataColumnName;
                                System.Data.DataTable dataTable = DataTableInBindingSourceTools.GetAttachedDataTable((BindingSource)dgv.DataSource);
                                // Set when the bound row was written, so the grid row is repainted
                                // afterwards.
                                bool possiblyChanged = false;
                                foreach (string[] map in ColumnMap)
                                {
                                    string colName = map[0];
                                    System.Data.DataColumn dtColumn = OfficeKit.Shared.DataColumnParser.FindColumn(colName, resultTable);
                                    // Result columns not found are skipped, so a map may list
                                    // columns the search does not return.
                                    if (dtColumn != null)
                                    {
                                        string name = map[map.Length - 1];
                                        if (bindColName.Equals(name))
                                        {
                                            // Same format round trip as in
                                            // AssignColumnSearchResult: the editing control gets
                                            // the formatted text and the cell keeps its value.
                                            object before = cell.Value;
                                            cell.Value = resultTable.Rows[0][dtColumn];
                                            string formattedValue = cell.FormattedValue as string;
                                            cell.Value = before;
                                            EditingControl.Text = formattedValue;
                                        }
                                        else
                                        {
                                            System.Data.DataColumn dataColumn = OfficeKit.Shared.DataColumnParser.FindColumn(name, dataTable);
                                            if (dataColumn != null)
                                            {
                                                object value = resultTable.Rows[0][dtColumn];
                                                // Null and empty strings are not written, so the
                                                // row's current value is kept. For example a string
                                                // "12" written to an Int32 column becomes 12 via
                                                // Convert.ChangeType, and a value that cannot be
                                                // converted throws.
                                                if (value != null && (!(value is DBNull) && (!(value is string) || !string.Empty.Equals(value))))
                                                {
                                                    System.Data.DataRowView drv = DataTableInBindingSourceTools.GetDataRowView((BindingSource)dgv.DataSource, EditingControl.EditingControlRowIndex);
                                                    drv.Row[dataColumn] = Convert.ChangeType(value, dataColumn.DataType);
                                                    possiblyChanged = true;
                                                }
                                                else if ((value is DBNull) && dataColumn.AllowDBNull)
                                                {
                                                    System.Data.DataRowView drv = DataTableInBindingSourceTools.GetDataRowView((BindingSource)dgv.DataSource, EditingControl.EditingControlRowIndex);
                                                    drv.Row[dataColumn] = DBNull.Value;
                                                    possiblyChanged = true;
                                                }
                                            }
                                        }
                                    }
                                }
                                if (possiblyChanged)
                                {
                                    // The row was changed in the data source, not via the cells,
                                    // so it is invalidated to show the new values.
                                    dgv.InvalidateRow(EditingControl.EditingControlRowIndex);
                                }
                                return;
                            }
                        }
                    }
                    // Falls into default just like AssignColumnSearchResult when no value could be
                    // delivered.
                    goto default;
                case OfficeKit.Shared.DataBaseSearch.RequestedAction.NoResult:
                case OfficeKit.Shared.DataBaseSearch.RequestedAction.ReturnBoolean:
                case OfficeKit.Shared.DataBaseSearch.RequestedAction.ReturnDBValue:
                case OfficeKit.Shared.DataBaseSearch.RequestedAction.ReturnList:
                    break;
                default:
                    if (e is OKDataBaseSearch.SearchTrigger_DGVColumn.DGVSearchResultDataAvailableEventArgs)
                    {
                        ((OKDataBaseSearch.SearchTrigger_DGVColumn.DGVSearchResultDataAvailableEventArgs)e).TriggerFinishing = e.Action;
                    }
                    break;
            }
        }
        #endregion
    }
}
