using System.Windows.Forms;

namespace IxvoTia.OfficeKit.WinForms
{
    /// <summary>
    /// The column queries of DataGridViewColumnCollection (GetColumnCount, GetColumnsWidth, GetFirstColumn,
    /// GetLastColumn, GetNextColumn, GetPreviousColumn) as .NET answers them: columns whose state holds every
    /// flag of the include filter and none of the exclude filter, in display order. Mono's collection answers
    /// every one of them with 0 or null.
    /// </summary>
    public static class DataGridViewColumnQueries
    {
        private static bool Matches(DataGridViewColumn Column, DataGridViewElementStates Include, DataGridViewElementStates Exclude)
        {
            return (Column.State & Include) == Include && (Column.State & Exclude) == 0;
        }

        public static int ColumnCount(this DataGridViewColumnCollection Columns, DataGridViewElementStates Include)
        {
            int count = 0;
            foreach (DataGridViewColumn column in Columns)
                if (Matches(column, Include, DataGridViewElementStates.None)) count++;
            return count;
        }

        public static int ColumnsWidth(this DataGridViewColumnCollection Columns, DataGridViewElementStates Include)
        {
            int width = 0;
            foreach (DataGridViewColumn column in Columns)
                if (Matches(column, Include, DataGridViewElementStates.None)) width += column.Width;
            return width;
        }

        public static DataGridViewColumn FirstColumn(this DataGridViewColumnCollection Columns, DataGridViewElementStates Include, DataGridViewElementStates Exclude = DataGridViewElementStates.None)
        {
            return NextColumn(Columns, null, Include, Exclude);
        }

        public static DataGridViewColumn LastColumn(this DataGridViewColumnCollection Columns, DataGridViewElementStates Include, DataGridViewElementStates Exclude)
        {
            return PreviousColumn(Columns, null, Include, Exclude);
        }

        /// <summary>The matching column next after Start in display order (the first one without Start).</summary>
        public static DataGridViewColumn NextColumn(this DataGridViewColumnCollection Columns, DataGridViewColumn Start, DataGridViewElementStates Include, DataGridViewElementStates Exclude)
        {
            DataGridViewColumn found = null;
            foreach (DataGridViewColumn column in Columns)
                if (Matches(column, Include, Exclude) && (Start == null || column.DisplayIndex > Start.DisplayIndex)
                    && (found == null || column.DisplayIndex < found.DisplayIndex))
                    found = column;
            return found;
        }

        /// <summary>The matching column next before Start in display order (the last one without Start).</summary>
        public static DataGridViewColumn PreviousColumn(this DataGridViewColumnCollection Columns, DataGridViewColumn Start, DataGridViewElementStates Include, DataGridViewElementStates Exclude)
        {
            DataGridViewColumn found = null;
            foreach (DataGridViewColumn column in Columns)
                if (Matches(column, Include, Exclude) && (Start == null || column.DisplayIndex < Start.DisplayIndex)
                    && (found == null || column.DisplayIndex > found.DisplayIndex))
                    found = column;
            return found;
        }
    }
}
