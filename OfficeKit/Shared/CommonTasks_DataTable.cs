using System;
using System.Data;
using System.Data.Odbc;
using System.Data.OleDb;
using System.Data.SqlClient;
using System.Data.SqlTypes;

namespace IxvoTia.OfficeKit.Shared {
    public static class CommonTasks_DataTable {
        /// <summary>
        /// Applies a touch date to the specified row of the specified data table.
        /// </summary>
        /// <param name="TouchDateColumnName">The name of the touch date column.</param>
        /// <param name="MainTable">The data table to apply the touch date to.</param>
        /// <param name="RowIndex">The index of the row to apply the date to.</param>
        /// <returns>The touch date if successful, DateTime.MinValue otherwise.</returns>
        #region Apply Touch Date
        public static DateTime ApplyTouchDate(string TouchDateColumnName, DataTable MainTable, int RowIndex = 0) {
            // Check the data table.
            try {
                // A negative or out-of-range index, or a null table caught below, touches nothing
                // and returns DateTime.MinValue.
                if (RowIndex >= 0 && MainTable.Rows.Count > RowIndex) {
                    // The chosen row is wrapped in a one-element array so the array overload does
                    // the column lookup and assignment.
                    return ApplyTouchDate(TouchDateColumnName, IxvoTia.OfficeKit.Data.DbAccessHelpers.Db_NOW, new DataRow[] {MainTable.Rows[RowIndex]});
                }
            } catch {
            }
            return DateTime.MinValue;
        }
        /// <summary>
        /// Applies a touch date to the specified rows.
        /// </summary>
        /// <param name="TouchDateColumnName">The name of the touch date column.</param>
        /// <param name="TouchDate">The touch date.</param>
        /// <param name="Rows">The data rows to apply the touch date to.</param>
        /// <returns>The touch date if successful, DateTime.MinValue otherwise.</returns>
        public static DateTime ApplyTouchDate(string TouchDateColumnName, DateTime TouchDate, DataRow[] Rows) {
            // An empty array counts as success and returns the given date without looking up the
            // column.
            if (Rows.Length == 0) {
                return TouchDate;
            }
            try {
                // The column is resolved only against the first row's table, so every row is
                // expected to belong to that same table.
                DataColumn TouchDateColumn = DataColumnParser.FindColumn(TouchDateColumnName, Rows[0].Table);
                // When the column is not found, no row is changed and DateTime.MinValue is
                // returned.
                if (TouchDateColumn != null) {
                for (int i = 0; i < Rows.Length; i++) {
                // If an assignment throws partway, earlier rows keep the new date even though
                // DateTime.MinValue is returned.
                Rows[i][TouchDateColumn] = TouchDate;
                }
                return TouchDate;
                }
            } catch {
            }
            return DateTime.MinValue;
        }
        #endregion // Apply Touch Date
    }
}
