/*
 * Holds the window history as a typed DataSet with one table and one row per opened window. The
 * table overrides the row factory, so every row made by NewRow is a TWindowHistoryEntriesRow,
 * which the indexer and the add method cast to. The add method writes plain values through
 * ItemArray and then runs the row's _CtorParams setter, which turns the parameter array into
 * BinaryFormatter bytes. The getter reverses that when the row is read.
 */
using System;
using System.Data;
using System.Drawing;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

namespace IxvoTia.Wo5.GUIBase.WindowHistory_Interfaces_and_Classes
{
    /// <summary>
    /// Typed data set of the window history: one row per window opened, with the data needed to
    /// open it again.
    /// </summary>
    [Serializable]
    public class WindowHistoryDataSet : DataSet
    {
        private TWindowHistoryEntriesDataTable tableTWindowHistoryEntries;

        public WindowHistoryDataSet()
        {
            this.DataSetName = "WindowHistoryDataSet";
            this.tableTWindowHistoryEntries = new TWindowHistoryEntriesDataTable();
            // Creating and adding the table in the constructor means each instance starts with
            // exactly this one table, reachable through the TWindowHistoryEntries property.
            this.Tables.Add(this.tableTWindowHistoryEntries);
        }

        public TWindowHistoryEntriesDataTable TWindowHistoryEntries
        {
            get { return this.tableTWindowHistoryEntries; }
        }

        /// <summary>
        /// The history entries; the newest entries are the ones kept when the history is cut.
        /// The constructor parameters are kept binary-serialized and the colour as its ARGB value,
        /// so the table stores only plain column types.
        /// </summary>
        [Serializable]
        public class TWindowHistoryEntriesDataTable : DataTable
        {
            public TWindowHistoryEntriesDataTable()
                : base("TWindowHistoryEntries")
            {
                this.Columns.Add("_Date", typeof(DateTime));
                this.Columns.Add("_Title", typeof(string));
                this.Columns.Add("_Description", typeof(string));
                this.Columns.Add("_ReopenID", typeof(string));
                this.Columns.Add("_CtorParams", typeof(byte[]));
                this.Columns.Add("_CompanyId", typeof(string));
                this.Columns.Add("_PluginId", typeof(string));
                this.Columns.Add("_ConfigurationId", typeof(string));
                this.Columns.Add("_Color", typeof(int));
            }

            public TWindowHistoryEntriesRow this[int index]
            {
                // The cast holds for rows created through NewRow, since NewRowFromBuilder builds
                // the typed row.
                get { return (TWindowHistoryEntriesRow)this.Rows[index]; }
            }

            public TWindowHistoryEntriesRow AddTWindowHistoryEntriesRow(DateTime _Date, string _Title, string _Description, string _ReopenID, object[] _CtorParams,
                string _CompanyId, string _PluginId, string _ConfigurationId, Color _Color)
            {
                TWindowHistoryEntriesRow Row = (TWindowHistoryEntriesRow)this.NewRow();
                // Values follow the column order set in the constructor. The parameter slot is
                // left null here and filled by the setter on the next line, and the colour is
                // stored as its ARGB integer, so Color.Red becomes -65536.
                Row.ItemArray = new object[] { _Date, _Title, _Description, _ReopenID, null, _CompanyId, _PluginId, _ConfigurationId, _Color.ToArgb() };
                Row._CtorParams = _CtorParams;
                this.Rows.Add(Row);
                return Row;
            }

            protected override Type GetRowType()
            {
                return typeof(TWindowHistoryEntriesRow);
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new TWindowHistoryEntriesRow(builder);
            }

            protected override DataTable CreateInstance()
            {
                // DataTable.Clone and Copy create their new table through this method, so copies
                // stay typed.
                return new TWindowHistoryEntriesDataTable();
            }
        }

        public class TWindowHistoryEntriesRow : DataRow
        {
            internal TWindowHistoryEntriesRow(DataRowBuilder rb)
                : base(rb)
            {
            }

            /// <summary>
            /// The constructor parameters the window was opened with; an empty array when none
            /// were stored.
            /// </summary>
            public object[] _CtorParams
            {
                get
                {
                    // A row whose parameters were set to null stores DBNull and reads back as an
                    // empty array, not as null.
                    if (this.IsNull("_CtorParams"))
                    {
                        return new object[0];
                    }
                    using (MemoryStream Stream = new MemoryStream((byte[])this["_CtorParams"]))
                    {
                        // The cast expects the bytes to hold an object array, which is what the
                        // setter serializes.
                        return (object[])new BinaryFormatter().Deserialize(Stream);
                    }
                }
                set
                {
                    if (value == null)
                    {
                        this["_CtorParams"] = DBNull.Value;
                        return;
                    }
                    using (MemoryStream Stream = new MemoryStream())
                    {
                        new BinaryFormatter().Serialize(Stream, value);
                        // ToArray copies only the bytes that were written, not the stream's whole
                        // buffer.
                        this["_CtorParams"] = Stream.ToArray();
                    }
                }
            }
        }
    }
}
