using System;
using System.Data;
using IxvoTia.OfficeKit.DataBase.DataTableTyping;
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
                DataColumn typ = DataColumnParser.FindColumn("Typ", row.Table);
                object newRowTyp = typ == null ? null : row[typ];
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
                // a line of another kind than a new line's leaves empty what its kind does not take, as the grid's
                // change of the kind does (DGVArtikel_CellValidated): a Freitext line has no quantity, price or group
                if (typ != null && row[typ] is int && !Equals(row[typ], newRowTyp))
                    foreach (string name in DGVArtikel_GetExtraReadOnlyColumns((TVorgangDetailTyp_FixedChoice.ID)row[typ]))
                    {
                        DataColumn empty = DataColumnParser.FindColumn(name, row.Table);
                        if (empty != null && !empty.ReadOnly && empty.Expression.Length == 0)
                            row[empty] = DBNull.Value;
                    }
                row.Table.Rows.Add(row);
            }
        }

        // the key of the document the row belongs to stays the target's; a choice (the line's Typ, Gruppe), whose list is
        // a parent table of the data set as well, is a value of the line
        private static bool IsParentKey(DataColumn Column)
        {
            if (new DataColumnParser.DataColumnParseResult(Column.ColumnName).IDType != DataColumnParser.IDTypes.Standard)
                return false;
            foreach (DataRelation relation in Column.Table.ParentRelations)
                if (Array.IndexOf(relation.ChildColumns, Column) >= 0)
                    return true;
            return false;
        }
    }
}
