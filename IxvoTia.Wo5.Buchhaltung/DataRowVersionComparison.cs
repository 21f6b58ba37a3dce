using System;
using System.Collections.Generic;
using System.Data;

namespace IxvoTia.Wo5.Buchhaltung
{
    /// <summary>
    /// Compares two versions of a data row column by column (Zaehlprotokoll.LockAndSaveSession:
    /// which columns of a changed cash book entry differ between Original and Current).
    /// </summary>
    internal static class DataRowVersionComparison
    {
        internal static RowVersionComparison CompareRowVersions(this DataRow Row, DataRowVersion Version1, DataRowVersion Version2)
        {
            return new RowVersionComparison(Row, Version1, Version2);
        }
    }

    internal sealed class RowVersionComparison
    {
        private readonly DataRow Row;
        private readonly DataRowVersion Version1, Version2;

        internal RowVersionComparison(DataRow Row, DataRowVersion Version1, DataRowVersion Version2)
        {
            this.Row = Row;
            this.Version1 = Version1;
            this.Version2 = Version2;
        }

        /// <summary>
        /// The columns whose values differ between the two versions; computed columns are left out.
        /// A version the row does not have counts as all values differing.
        /// </summary>
        internal IEnumerable<ColumnCompareInfo> FindDifferences()
        {
            bool hasBoth = Row.HasVersion(Version1) && Row.HasVersion(Version2);
            foreach (DataColumn col in Row.Table.Columns)
            {
                if (!string.IsNullOrEmpty(col.Expression))
                    continue;
                if (!hasBoth || !object.Equals(Row[col, Version1], Row[col, Version2]))
                    yield return new ColumnCompareInfo(col.ColumnName);
            }
        }
    }

    internal sealed class ColumnCompareInfo
    {
        internal ColumnCompareInfo(string ColumnName)
        {
            this.ColumnName = ColumnName;
        }

        internal string ColumnName { get; private set; }
    }
}
