/*
 * Turns arbitrary .NET data objects into a uniform tree of sources, records and name/value items.
 * LlDataSource reduces a DataSet, DataTable, DataView, DataViewManager, IDataReader, IListSource,
 * IList or IEnumerable to a DataView, a data reader or a plain enumerable, and flags which kind it
 * holds. LlDataSourceEnumerator walks that source and yields an LlDataRecord per row;
 * GetCurrentRow can also return the current row as a DataRow, creating a blank one in design mode
 * when there is no data. LlDataRecord reaches related child and parent rows through DataSet
 * relations and returns them as new LlDataSource objects. LlDataRecordEnumerator flattens one
 * record into LlDataItem name/value pairs.
 */
using System;
using System.Data;
using System.Collections;
using System.ComponentModel;
using System.Data.OleDb;
using System.Data.SqlClient;
using System.Globalization;
using IxvoTia.OfficeKit.Printing;

namespace IxvoTia.combit.ListLabel12 {
    #region LlDataSource

    /// <summary>
    /// Encapsulation of a List &amp; Label data source.
    /// </summary>
    internal sealed class LlDataSource : IEnumerable {

        /// <summary>
        /// Set alone for readers, so the enumerator advances with Read() rather than an
        /// IEnumerator.
        /// </summary>
        internal bool _IsDataReader = false;
        /// <summary>
        /// Set together with _IsEnumerable for every table-like source, so those sources are
        /// enumerated as DataRowViews and can also be read back through GetCurrentRow.
        /// </summary>
        internal bool _IsDataView = false;
        internal bool _IsEnumerable = false;
        /// <summary>
        /// Holds the normalized source: a DataView, the reader itself, or the list or enumerable,
        /// depending on which flag is set.
        /// </summary>
        internal object _Source = null;

        #region Constructor

        /// <summary>
        /// Without a member name, a DataSet or DataViewManager source falls back to its first
        /// table.
        /// </summary>
        public LlDataSource(object source) {
            this.Init(source, null);
        }

        public LlDataSource(object source, string member) {
            this.Init(source, member);
        }
        #endregion


        #region IEnumerable

        /// <summary>
        /// Each call builds a fresh enumerator over the same _Source. For a reader that cannot
        /// rewind, a second enumeration continues from the reader's current position.
        /// </summary>
        public IEnumerator GetEnumerator() {
            return new LlDataSourceEnumerator(this);
        }

        /// <summary>
        /// One time initialization.
        /// </summary>
        public void Init(object source, string member) {
            // The order of the checks matters. DataSet and DataTable implement IListSource, and
            // DataView implements IList, so testing them first keeps them on the DataView path
            // instead of the generic list branches.
            if (source is DataSet) {
                this._IsDataView = true;
                this._IsEnumerable = true;
                DataSet ds = (DataSet)source;
                // A member name that matches no table gives null from the string indexer, so the
                // code falls back to the first table. A DataSet with no tables fails on the
                // index-0 lookup.
                if (member != null && ds.Tables[member] != null) {
                    this._Source = ds.Tables[member].DefaultView;
                } else {
                    this._Source = ds.Tables[0].DefaultView;
                }
            } else if (source is DataTable) {
                this._IsDataView = true;
                this._IsEnumerable = true;
                this._Source = ((DataTable)source).DefaultView;
            } else if (source is DataView) {
                this._IsDataView = true;
                this._IsEnumerable = true;
                this._Source = source;
            } else if (source is DataViewManager) {
                this._IsDataView = true;
                this._IsEnumerable = true;
                var dvm = (DataViewManager)source;
                if (member != null && dvm.DataSet.Tables[member] != null) {
                    // CreateDataView applies the manager's per-table view settings, unlike
                    // DefaultView in the DataSet branch.
                    this._Source = dvm.CreateDataView(dvm.DataSet.Tables[member]);
                } else {
                    this._Source = dvm.CreateDataView(dvm.DataSet.Tables[0]);
                }
            } else if (source is IDataReader) {
                // This test comes before the IEnumerable test, so readers that are also enumerable
                // still go through Read() and the reader-specific paths.
                this._IsDataReader = true;
                this._Source = source;
            } else if (source is IListSource) {
                this._IsEnumerable = true;
                this._Source = ((IListSource)source).GetList();
            } else if (source is IList) {
                this._IsEnumerable = true;
                this._Source = source;
            } else if (source is IEnumerable) {
                this._IsEnumerable = true;
                this._Source = source;
            } else {
                // Null and all non-enumerable objects end here, because every type test above is
                // false for null.
                var e = new ArgumentException("No valid DataSource; object must be enumerabable");
                throw e;
            }
        }
        #endregion
    }
    #endregion



    #region LlDataSourceEnumerator

    /// <summary>
    /// Implementation of an enumerator class for a List &amp; Label data source.
    /// </summary>
    internal sealed class LlDataSourceEnumerator : IEnumerator {

        // Temporary objects
        private IDataReader _DataReader = null;
        /// <summary>
        /// _dr is one reusable row shaped like the reader's schema; GetCurrentRow overwrites it for
        /// each record. _dv is set only for DataView sources.
        /// </summary>
        private DataRow _dr = null;
        private DataView _dv = null;
        private IEnumerator _Enumerator = null;
        private object _Source = null;

        #region Constructor

        public LlDataSourceEnumerator(LlDataSource parent) {
            this._Source = parent._Source;
            if (parent._IsEnumerable) {
                // This runs for DataView sources too, so in that case both _Enumerator and _dv are
                // set.
                this._Enumerator = ((IEnumerable)this._Source).GetEnumerator();
            }
            if (parent._IsDataReader) {
                this._DataReader = this._Source as IDataReader;
                // Each schema row supplies a column name and CLR type, building an empty table
                // with one column per reader field. If no schema is returned, _dr stays null and
                // GetCurrentRow returns null for this source.
                DataTable tbl = this._DataReader.GetSchemaTable();
                var drTbl = new DataTable();
                if (tbl != null) {
                    foreach (DataRow r in tbl.Rows) {
                        string colName = (string)r["ColumnName"];
                        // A repeated column name is replaced by null so that the table assigns its
                        // own default name. This keeps column i of the row matched to reader field
                        // i instead of failing on Add.
                        var dc = new DataColumn(drTbl.Columns.Contains(colName) ? null : colName, (Type)r["DataType"]);
                        drTbl.Columns.Add(dc);
                    }
                    this._dr = drTbl.NewRow();
                }
            } else if (parent._IsDataView) {
                this._dv = this._Source as DataView;
            }
        }
        #endregion


        /// <summary>
        /// For readers, the same DataRow instance is returned on every call and refilled from the
        /// current record, so a caller that keeps it must copy it. In design mode, an OleDb or Sql
        /// reader with no rows skips GetValue and returns the row with its untouched default
        /// values. Plain enumerable sources return null.
        /// </summary>
        public DataRow GetCurrentRow(bool isDesignMode) {
            DataRow result = null;
            if (this._DataReader != null && this._dr != null) {
                result = this._dr;
                bool isEmptyReader = false;
                if (isDesignMode) {
                    if (this._Source is OleDbDataReader && !(this._Source as OleDbDataReader).HasRows) {
                        isEmptyReader = true;
                    }
                    if (this._Source is SqlDataReader && !(this._Source as SqlDataReader).HasRows) {
                        isEmptyReader = true;
                    }
                }
                if (!isEmptyReader || !isDesignMode) {
                    for (int i = 0; i < this._DataReader.FieldCount; i++) {
                        result[i] = this._DataReader.GetValue(i);
                    }
                }
                return result;
            }

            // DataView
            if (this._dv != null) {
                // An empty view in design mode gives a detached NewRow that is never added, so the
                // table is unchanged. Otherwise the row comes from the enumerator's current
                // DataRowView, which requires a prior successful MoveNext.
                if (this._dv.Count == 0 && isDesignMode) {
                    result = this._dv.Table.NewRow();
                } else {
                    result = ((DataRowView)this._Enumerator.Current).Row;
                }
            }
            return result;
        }


        #region IEnumerator

        /// <summary>
        /// Enumerable sources take precedence. Readers advance the reader itself, and a source with
        /// neither gives false at once.
        /// </summary>
        public bool MoveNext() {
            if (this._Enumerator != null) {
                return this._Enumerator.MoveNext();
            } else {
                if (this._DataReader != null) {
                    return this._DataReader.Read();
                } else {
                    return false;
                }
            }
        }

        /// <summary>
        /// Enumeration is one-shot, because a reader source cannot be rewound.
        /// </summary>
        public void Reset() {
            throw new NotSupportedException("Reset ist not supported...");
        }

        /// <summary>
        /// A new LlDataRecord is built on every access. For readers it wraps the live reader, so
        /// its values follow later Read calls.
        /// </summary>
        public object Current {
            get {
                if (this._Enumerator != null) {
                    return new LlDataRecord(this._Enumerator.Current);
                } else {
                    if (this._DataReader != null) {
                        return new LlDataRecord(this._DataReader);
                    } else {
                        return null;
                    }
                }
            }
        }
        #endregion
    }
    #endregion



    #region LlDataRecord
    
    /// <summary>
    /// Encapsulation of a List &amp; Label data source record.
    /// </summary>
    internal sealed class LlDataRecord : IEnumerable {

        /// <summary>
        /// Cached by Prefix on first access; null means not yet computed.
        /// </summary>
        internal string _Prefix = null;
        internal object _Record = null;

        #region Constructor
        public LlDataRecord(object record) {
            this._Record = record;
        }
        #endregion


        /// <summary>
        /// For a DataRow or DataRowView, child rows of every child relation are merged into one
        /// list. A relation with no child rows adds a DataView instead, filtered on the relation's
        /// first child column equal to the parent's first key value. The result therefore mixes
        /// DataRow and DataView items. Example: parent Id 7 with no orders gives a view filtered
        /// "[CustomerId]=7". Records that are not rows, and tables without child relations, give
        /// null.
        /// </summary>
        public LlDataSource GetChildRows() {
            DataRowView drv = null;
            DataRow dr = null;
            if (this._Record is DataRowView || this._Record is DataRow) {
                var arResult = new ArrayList();
                if (this._Record is DataRowView) {
                    drv = (DataRowView)this._Record;
                    dr = drv.Row;
                } else {
                    dr = (DataRow)this._Record;
                }
                if (dr.Table.ChildRelations.Count > 0) {
                    foreach (DataRelation rel in dr.Table.ChildRelations) {
                        DataRow[] arRowResult = dr.GetChildRows(rel);
                        if (arRowResult.Length == 0) {
                            object parentValue = dr[rel.ParentColumns[0]];
                            var dv = new DataView(rel.ChildTable,
                                BuildRowFilter(rel.ChildColumns[0].ColumnName, parentValue), null, DataViewRowState.CurrentRows);
                            arResult.Add(dv);
                        } else {
                            arResult.AddRange(arRowResult);
                        }
                    }
                    return new LlDataSource(arResult);
                }
            }
            return null;
        }

        /// <summary>
        /// Same as the parameterless overload, except that the filtered placeholder view is added
        /// only in design mode. Outside design mode, a relation without children adds nothing,
        /// since AddRange receives an empty array.
        /// </summary>
        public LlDataSource GetChildRows(bool IsDesignMode) {
            DataRowView drv = null;
            DataRow dr = null;
            if (this._Record is DataRowView || this._Record is DataRow) {
                var arResult = new ArrayList();
                if (this._Record is DataRowView) {
                    drv = (DataRowView)this._Record;
                    dr = drv.Row;
                } else {
                    dr = (DataRow)this._Record;
                }
                if (dr.Table.ChildRelations.Count > 0) {
                    foreach (DataRelation rel in dr.Table.ChildRelations) {
                        DataRow[] arRowResult = dr.GetChildRows(rel);
                        if (IsDesignMode && arRowResult.Length == 0) {
                            object parentValue = dr[rel.ParentColumns[0]];
                            var dv = new DataView(rel.ChildTable,
                                BuildRowFilter(rel.ChildColumns[0].ColumnName, parentValue), null, DataViewRowState.CurrentRows);
                            arResult.Add(dv);
                        } else {
                            arResult.AddRange(arRowResult);
                        }
                    }
                    return new LlDataSource(arResult);
                }
            }
            return null;
        }

        /// <summary>
        /// Column names are bracketed. Null and DBNull become IS NULL; strings are quoted with
        /// embedded quotes doubled ("O'Neil" gives 'O''Neil'); DateTime is written between # signs
        /// in a fixed invariant pattern. Other values use invariant formatting, so 3.5 stays "3.5"
        /// under any culture.
        /// </summary>
        private static string BuildRowFilter(string column, object value) {
            if (value == null || value is DBNull) {
                return string.Format("[{0}] IS NULL", column);
            }
            if (value is string) {
                return string.Format("[{0}]='{1}'", column, ((string)value).Replace("'", "''"));
            }
            if (value is DateTime) {
                return string.Format(CultureInfo.InvariantCulture, "[{0}]=#{1:MM/dd/yyyy HH:mm:ss.fff}#", column, value);
            }
            return string.Format(CultureInfo.InvariantCulture, "[{0}]={1}", column, value);
        }

        #region IEnumerable

        /// <summary>
        /// The new enumerator copies all values when it is built, so later changes to the row are
        /// not seen by it.
        /// </summary>
        public IEnumerator GetEnumerator() {
            return new LlDataRecordEnumerator(this);
        }
        #endregion



        /// <summary>
        /// Parent rows from every parent relation are collected into one source. Null is returned
        /// for non-row records or tables without parent relations.
        /// </summary>
        public LlDataSource GetParentRows() {
            if (this._Record is DataRowView || this._Record is DataRow) {
                DataRowView drv = null;
                DataRow dr = null;
                var arResult = new ArrayList();
                if (this._Record is DataRowView) {
                    drv = (DataRowView)this._Record;
                    dr = drv.Row;
                } else {
                    dr = (DataRow)this._Record;
                }
                if (dr.Table.ParentRelations.Count > 0) {
                    foreach (DataRelation rel in dr.Table.ParentRelations) {
                        arResult.AddRange(dr.GetParentRows(rel));
                    }
                    return new LlDataSource(arResult);
                }
            }
            return null;
        }
        /// <summary>
        /// A row from table "Customers" gives "Customers."; any other record gives an empty string.
        /// The value is computed once and cached.
        /// </summary>
        public string Prefix {
            get {
                if (this._Prefix == null) {
                    DataRow dr = this._Record as DataRow;
                    if (dr == null && this._Record is DataRowView) {
                        dr = (this._Record as DataRowView).Row;
                    }
                    if (dr != null) {
                        this._Prefix = dr.Table.TableName + ".";
                    } else {
                        this._Prefix = string.Empty;
                    }
                }
                return this._Prefix;
            }
        }
    }
    #endregion



    #region LlDataRecordEnumerator
    
    /// <summary>
    /// Implementation of an enumerator class for a List &amp; Label data source record.
    /// </summary>
    internal sealed class LlDataRecordEnumerator : IEnumerator {

        // Temporary objects
        private IEnumerator _Enumerator = null;
        /// <summary>
        /// Keyed by column, property or field name. A duplicate name makes Add throw, and Hashtable
        /// order is unspecified, so items do not come out in column order.
        /// </summary>
        private Hashtable _Items = new Hashtable();

        #region Constructor
        public LlDataRecordEnumerator(LlDataRecord parent) {
            object record = parent._Record;

            // For rows, only values of columns that allow DBNull are passed through
            // StaticHelper.GetNullable with the column's CLR type; other values are stored raw.
            if (record is DataRow) {
                DataRow dr = (DataRow)record;
                foreach (DataColumn dc in dr.Table.Columns) {
                    object value = dr[dc];
                    if (dc.AllowDBNull) {
                        value = StaticHelper.GetNullable(dc.DataType, dr[dc]);
                    }
                    this._Items.Add(dc.ColumnName, value);
                }
            } else if (record is DataRowView) {
                DataRowView drv = (DataRowView)record;
                DataRow dr = drv.Row;
                foreach (DataColumn dc in dr.Table.Columns) {
                    object value = dr[dc];
                    if (dc.AllowDBNull) {
                        value = StaticHelper.GetNullable(dc.DataType, dr[dc]);
                    }
                    this._Items.Add(dc.ColumnName, value);
                }
            } else if (record is IDataReader) { //OLEDB oder SQL
                IDataReader dataReader = (IDataReader)record;
                for (int i = 0; i < dataReader.FieldCount; i++) {
                    // For readers, the database type name string is passed to GetNullable rather
                    // than a CLR Type, and values are read from the reader's current record.
                    this._Items.Add(dataReader.GetName(i),
                        StaticHelper.GetNullable(dataReader.GetDataTypeName(i), dataReader.GetValue(i)));
                }
            } else {
                // Any other record contributes its public readable, non-indexed properties and
                // then its public fields. A field and a property with the same name collide in
                // _Items, and a null record fails at GetType.
                var type = record.GetType();
                foreach (var propInfo in type.GetProperties()) {
                    if (propInfo.CanRead && propInfo.GetIndexParameters().Length == 0) {
                        this._Items.Add(propInfo.Name,
                            StaticHelper.GetNullable(propInfo.PropertyType, propInfo.GetValue(record, null)));
                    }
                }
                foreach (var fieldInfo in type.GetFields()) {
                    this._Items.Add(fieldInfo.Name,
                        StaticHelper.GetNullable(fieldInfo.FieldType, fieldInfo.GetValue(record)));
                }
            }
            // The enumerator runs over the snapshot taken above, not over the live record.
            this._Enumerator = this._Items.GetEnumerator();
        }

        #endregion


        #region IEnumerator

        public bool MoveNext() {
            return this._Enumerator.MoveNext();
        }

        /// <summary>
        /// Unlike the source enumerator, this one can be rewound, because it only walks the stored
        /// snapshot.
        /// </summary>
        public void Reset() {
            this._Enumerator.Reset();
        }

        /// <summary>
        /// A new LlDataItem wrapping the current name/value entry is created on each access.
        /// </summary>
        public object Current {
            get {
                // Returns LlDataItem
                return new LlDataItem((DictionaryEntry)this._Enumerator.Current);
            }
        }
        #endregion
    }
    #endregion
}
