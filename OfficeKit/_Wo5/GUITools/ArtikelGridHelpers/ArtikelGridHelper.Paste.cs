using System;
using System.Data;
using IxvoTia.OfficeKit.Shared;

namespace IxvoTia.Wo5.GUITools.ArtikelGridHelpers
{
    public partial class ArtikelGridHelper
    {
        /// <summary>
        /// Appends copies of the given rows (positions from another document or from an import) to
        /// the article grid: each new row starts with the defaults of a new row and takes the
        /// values of the columns of the same name (without the grid's prefixes: "_vew_Artikel Nr" takes "Artikel Nr",
        /// "_vw_Typ_FixedChoiceID" "TypID"); keys, computed and read-only columns keep their
        /// own values, as does the key of the document the rows go to.
        /// </summary>
        public void PasteCopiedRows(DataRow[] Rows)
        {
            if (Rows == null || DGVArtikel == null)
                return;
            foreach (DataRow source in Rows)
            {
                if (source.RowState == DataRowState.Deleted || source.RowState == DataRowState.Detached)
                    continue;
                DataRow row = DataTableInBindingSourceTools.CreateNewShownDataRow(DGVArtikel.DataSource);
                if (row == null)
                    return;
                DGVArtikel_CopyDefaults(row);
                DataColumn[] key = row.Table.PrimaryKey;
                foreach (DataColumn column in row.Table.Columns)
                {
                    if (column.ReadOnly || column.AutoIncrement || column.Expression.Length > 0 || Array.IndexOf(key, column) >= 0 || IsParentKey(column))
                        continue;
                    DataColumn from = DataColumnParser.FindColumn(new DataColumnParser.DataColumnParseResult(column.ColumnName).ExtDataColumnName, source.Table);
                    if (from == null)
                        continue;
                    object value = source[from];
                    if (value != DBNull.Value)
                        row[column] = value;
                }
                row.Table.Rows.Add(row);
            }
        }

        // the key of the document the row belongs to stays the target's
        private static bool IsParentKey(DataColumn Column)
        {
            foreach (DataRelation relation in Column.Table.ParentRelations)
                if (Array.IndexOf(relation.ChildColumns, Column) >= 0)
                    return true;
            return false;
        }
    }
}
