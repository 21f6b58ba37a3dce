/*
 * Describes one table an import writes into. It holds the DataTable, optional extra-ID and
 * prefix/postfix settings, a strategy for reaching a main row's detail rows, and per-column
 * mapping flags. The access classes reach detail rows in two ways: in memory, through a
 * DataRelation looked up by name in whichever DataSet holds the main row, or as a SQL JOIN clause
 * rendered from condition objects. The constructor computes the column flags once through a
 * ColumnPropsDef, which reads the target table and the access strategy from this instance.
 */
using System;
using System.Collections.Generic;
using IxvoTia.OfficeKit.Data;
using IxvoTia.OfficeKit.Data.Conditions;
using IxvoTia.OfficeKit.Data.Conditions.Logic;
using IxvoTia.OfficeKit.Data.Conditions.Compare;
using IxvoTia.OfficeKit.Data.Conditions.Objects;
using System.Data;
using IxvoTia.OfficeKit.Shared;
using System.Text;

namespace IxvoTia.OfficeKit.ImportFramework
{
    public sealed class TargetTableInfo
    {
        #region STATIC

        /// <summary>
        /// Lets a TargetTableInfo stand wherever a DataTable is expected; a null instance throws
        /// NullReferenceException.
        /// </summary>
        public static implicit operator DataTable(TargetTableInfo TTInfo)
        {
            return TTInfo.TargetTable;
        }

        #endregion
        #region Helper Classes		

        /// <summary>
        /// Reaches a main row's detail rows in memory or as a JOIN clause. It also marks relation
        /// key columns, which StdColPropsDef gives no flags.
        /// </summary>
        public abstract class RelatedRowAccess
        {
            public abstract DataRow[] GetRows4MainRow(DataRow MainRow);
            /// <param name="sb">"A StringBuilder containing the JOIN statement</param>
            /// <returns>"A StringBuilder containing the JOIN statement</returns>
            public abstract StringBuilder GetSQLJOIN2MainRow(DataBaseTypes DbType, StringBuilder sb);
            /// <summary>
            /// Renders into a fresh StringBuilder and returns its text.
            /// </summary>
            public string GetSQLJOIN2MainRow(DataBaseTypes DbType) { return GetSQLJOIN2MainRow(DbType, new StringBuilder()).ToString(); }
            public abstract bool IsAccessRelationKey(DataColumn IDColumn);
        }

        public abstract class SimpleJOINRelatedRowAccess : RelatedRowAccess
        {
            public SimpleJOINRelatedRowAccess(DBTABLE DbChildTable, SqlConditionObject<bool> JoinCondition, string JoinString)
                : base()
            {
                this.DbChildTable = DbChildTable;
                this.JoinCondition = JoinCondition;
                this.JoinString = JoinString;
            }
            protected DBTABLE DbChildTable { get; private set; }
            protected SqlConditionObject<bool> JoinCondition { get; private set; }
            protected string JoinString { get; private set; }
            /// <summary>
            /// Appends " JoinString table ON condition" to sb and returns the same builder, so
            /// calls can chain; JoinString "LEFT JOIN" gives " LEFT JOIN &lt;table&gt; ON
            /// &lt;condition&gt;".
            /// </summary>
            public override StringBuilder GetSQLJOIN2MainRow(DataBaseTypes DbType, StringBuilder sb)
            {
                List<object> parameters = new List<object>();
                sb.Append(' ').Append(JoinString).Append(' ');
                DbAccessHelpers.RenderSqlConditionObject(DbType, sb, DbChildTable).Append(" ON ");
                DbAccessHelpers.RenderSqlCondition(DbType, sb, JoinCondition, parameters);
                return sb;
            }
        }

        public sealed class DirectDetailsAccess : SimpleJOINRelatedRowAccess
        {
            /// <summary>
            /// The join condition equates the parent and child ID fields. The given relation also
            /// seeds the cache for its own DataSet.
            /// </summary>
            public DirectDetailsAccess(DataRelation ChildRelation, string JoinString, DBTABLE DbChildTable, FULLYQUALIFIEDFIELD<int> DbParentIDField, FULLYQUALIFIEDFIELD<int> DbChildIDField)
                : base(DbChildTable, new EQUAL<int>(DbParentIDField, DbChildIDField), JoinString)
            {
                this.ChildRelation = ChildRelation;
                this.ChildRelations[ChildRelation.DataSet] = ChildRelation;
            }

            public override DataRow[] GetRows4MainRow(DataRow MainRow)
            {
                // Resolving the relation per DataSet lets one access object serve copies of the
                // DataSet that use the same relation names.
                DataRelation ChildRelation = this.GetChildRelationsForDataSet(MainRow.Table.DataSet);
                return MainRow.GetChildRows(ChildRelation);
            }
            /// <summary>
            /// Looks the relation up by name on first use for a DataSet and caches it; DataSet keys
            /// compare by reference.
            /// </summary>
            private DataRelation GetChildRelationsForDataSet(DataSet DS)
            {
                DataRelation ChildRelation;
                if (!this.ChildRelations.TryGetValue(DS, out ChildRelation))
                {
                    ChildRelation = DS.Relations[this.ChildRelation.RelationName];
                    this.ChildRelations.Add(DS, ChildRelation);
                }
                return ChildRelation;
            }
            public override bool IsAccessRelationKey(DataColumn IDColumn)
            {
                // Only the first child column counts. It is compared with the column object of the
                // constructor's relation, not with columns of the same name elsewhere.
                return this.ChildRelation.ChildColumns[0].Equals(IDColumn);
            }
            private Dictionary<DataSet, DataRelation> ChildRelations = new Dictionary<DataSet, DataRelation>();
            private DataRelation ChildRelation;
            
            private DBTABLE DbChildTable;
            private EQUAL<int> JoinCondition;
            private string JoinString;
        }

        /// <summary>
        /// Like DirectDetailsAccess, but detail rows must also hold a fixed value in an extra ID
        /// column, both in the JOIN and in the in-memory filter.
        /// </summary>
        public sealed class DirectDetailsWithExtraIDAccess : SimpleJOINRelatedRowAccess
        {
            private Dictionary<DataSet, DataRelation> ChildRelations = new Dictionary<DataSet, DataRelation>();
            private DataRelation ChildRelation;

            private AND JoinCondition;
            private string JoinString = "JOIN";
            private DBTABLE DbChildTable;

            DataColumn ExtraIDColumn;
            int ExtraIDValue;
            string _Select;

            /// <summary>
            /// The base receives "parent = child AND extra field = literal ExtraIDValue" as its
            /// join condition.
            /// </summary>
            public DirectDetailsWithExtraIDAccess(DataRelation ChildRelation,
                DataColumn ExtraIDColumn, int ExtraIDValue,
                string JoinString, DBTABLE DbChildTable,
                FULLYQUALIFIEDFIELD<int> DbParentIDField,
                FULLYQUALIFIEDFIELD<int> DbChildIDField,
                FULLYQUALIFIEDFIELD<int> DbExtraIDField)
                : base(DbChildTable, new AND(new EQUAL<int>(DbParentIDField, DbChildIDField), new EQUAL<int>(DbExtraIDField, new LITERAL<int>(ExtraIDValue))), JoinString)
            {
                this.ExtraIDColumn = ExtraIDColumn;
                this.ExtraIDValue = ExtraIDValue;
                this.ChildRelation = ChildRelation;
                this.ChildRelations[ChildRelation.DataSet] = ChildRelation;
            }
            public override DataRow[] GetRows4MainRow(DataRow MainRow)
            {
                DataRelation ChildRelation = this.GetChildRelationsForDataSet(MainRow.Table.DataSet);
                DataTable ChildTable = ChildRelation.ChildTable;
                // Uses a filter instead of GetChildRows so that the extra ID can be tested too.
                // The main row's first parent column fills the placeholder: template
                // "[ParentID]={0} AND [Kind]=3" with parent value 42 gives "[ParentID]=42 AND
                // [Kind]=3".
                string sSelect = string.Format(Select, MainRow[ChildRelation.ParentColumns[0]]);
                return ChildTable.Select(sSelect);
            }
            private DataRelation GetChildRelationsForDataSet(DataSet DS)
            {
                DataRelation ChildRelation;
                if (!this.ChildRelations.TryGetValue(DS, out ChildRelation))
                {
                    ChildRelation = DS.Relations[this.ChildRelation.RelationName];
                    this.ChildRelations.Add(DS, ChildRelation);
                }
                return ChildRelation;
            }
            public override bool IsAccessRelationKey(DataColumn IDColumn)
            {
                // A column is a relation key if it is the relation's first child column or the
                // extra ID column.
                return this.ChildRelation.ChildColumns[0].Equals(IDColumn) || this.ExtraIDColumn.Equals(IDColumn);
            }

            /// <summary>
            /// Built once, on first use. "{0}" is passed as an argument so that the first Format
            /// keeps a placeholder for the parent value. Column names come from the constructor's
            /// relation, so other DataSets must use the same names.
            /// </summary>
            private string Select
            {
                get
                {
                    if (this._Select == null)
                        this._Select = string.Format("[{0}]={1} AND [{2}]={3}"
                            , ChildRelation.ChildColumns[0].ColumnName, "{0}"
                            , this.ExtraIDColumn.ColumnName, this.ExtraIDValue
                            );
                    return this._Select;
                }
            }
            
        }

        #endregion
        #region ColumnProps

        /// <summary>
        /// Returns one flag value per column of the owner's target table, in column order.
        /// </summary>
        public abstract class ColumnPropsDef
        {
            public abstract MappingColumnProps[] CreatePropsArray(TargetTableInfo Owner);
        }

        public sealed class StdColPropsDef : ColumnPropsDef
        {
            /// <summary>
            /// A null ShouldSync or SyncEditable grants that flag to every column, while a list
            /// grants it only to listed names. A NoMapping list denies mapping to listed names and
            /// allows it for the rest; a null NoMapping allows mapping for no column.
            /// </summary>
            private string[] ShouldSync;
            private string[] SyncEditable;
            private string[] NoMapping;

            /// <summary>
            /// By default every column may be synced, none is synced by default, and every column
            /// may be mapped.
            /// </summary>
            public StdColPropsDef()
            {
                this.SyncEditable = null;
                this.ShouldSync = new string[] { };
                this.NoMapping = new string[] { };
            }
            public StdColPropsDef(string[] ShouldSync, string[] SyncEditable, string[] NoMapping)
            {
                this.ShouldSync = ShouldSync;
                this.NoMapping = NoMapping;
                this.SyncEditable = SyncEditable;
            }
            public override MappingColumnProps[] CreatePropsArray(TargetTableInfo Owner)
            {
                int cnt = Owner.TargetTable.Columns.Count;
                MappingColumnProps[] ret = new MappingColumnProps[cnt];
                // Works on copies because matched names are removed. Each listed name therefore
                // applies only to the first column that parses to it, and later columns with that
                // name count as unlisted.
                List<string> ShouldSyncSet = this.ShouldSync == null ? null : new List<string>(this.ShouldSync);
                List<string> SyncEditableSet = this.SyncEditable == null ? null : new List<string>(this.SyncEditable);
                List<string> NoMappingSet = this.NoMapping == null ? null : new List<string>(this.NoMapping);
                for (int i = 0; i < cnt; i++)
                {
                    DataColumn col = Owner.TargetTable.Columns[i];
                    // The first primary key column and any relation key column get None. The table
                    // needs a primary key, or PrimaryKey[0] throws IndexOutOfRangeException.
                    if (Owner.TargetTable.PrimaryKey[0].Equals(col) || (Owner.DataAccess != null && Owner.DataAccess.IsAccessRelationKey(col)))
                    {
                        ret[i] = MappingColumnProps.None;
                        continue;
                    }
                    // The lists are matched against the parsed ExtDataColumnName, not against the
                    // raw column name.
                    DataColumnParser.DataColumnParseResult ucName = new DataColumnParser.DataColumnParseResult(col.ColumnName);
                    MappingColumnProps propsFlags = MappingColumnProps.None;
                    if (ShouldSyncSet == null)
                        propsFlags |= MappingColumnProps.flag_Default4Sync;
                    else if (ShouldSyncSet.Contains(ucName.ExtDataColumnName))
                    {
                        propsFlags |= MappingColumnProps.flag_Default4Sync;
                        ShouldSyncSet.Remove(ucName.ExtDataColumnName);
                    }
                    if (SyncEditableSet == null)
                        propsFlags |= MappingColumnProps.flag_Allowed4Sync;
                    else if (SyncEditableSet.Contains(ucName.ExtDataColumnName))
                    {
                        propsFlags |= MappingColumnProps.flag_Allowed4Sync;
                        SyncEditableSet.Remove(ucName.ExtDataColumnName);
                    }
                    // Example: ShouldSync {A}, SyncEditable null and NoMapping {B}. A non-key
                    // column parsing to A gets Default4Sync, Allowed4Sync and Allowed4Mapping; one
                    // parsing to B gets Allowed4Sync only.
                    if (NoMappingSet != null)
                    {
                        if (NoMappingSet.Contains(ucName.ExtDataColumnName))
                            NoMappingSet.Remove(ucName.ExtDataColumnName);
                        else propsFlags |= MappingColumnProps.flag_Allowed4Mapping;
                    }
                    ret[i] = propsFlags;
                }
                return ret;
            }
        }
        #endregion

        public TargetTableInfo(
            DataTable TargetTable
            , object ExtraIDValue, DataColumn ExtraIDColumn
            , string MappingPrefix, string MappingPostfix
            , RelatedRowAccess DataAccess
            , ColumnPropsDef ColumnPropertyDefinitions)
        {
            // TargetTable and DataAccess must be assigned before CreatePropsArray runs, since it
            // reads both from this instance. A null ColumnPropsDef falls back to the
            // StdColPropsDef defaults.
            this.TargetTable = TargetTable;
            this.ExtraIDValue = ExtraIDValue;
            this.ExtraIDColumn = ExtraIDColumn;
            this.MappingPrefix = MappingPrefix;
            this.MappingPostfix = MappingPostfix;
            this.DataAccess = DataAccess;
            if (ColumnPropertyDefinitions == null)
                ColumnPropertyDefinitions = new StdColPropsDef();
            ColumnProperties = ColumnPropertyDefinitions.CreatePropsArray(this);
        }
        public TargetTableInfo(
            DataTable TargetTable
            , object ExtraIDValue, DataColumn ExtraIDColumn
            , string MappingPrefix, string MappingPostfix
            , RelatedRowAccess DataAccess)
            : this(TargetTable, ExtraIDValue, ExtraIDColumn, MappingPrefix, MappingPostfix, DataAccess, null) { }

        /// <summary>
        /// The shorter overloads pass null for the extra ID, access strategy and column
        /// definitions, and empty strings for any prefix or postfix they don't take.
        /// </summary>
        public TargetTableInfo(DataTable TargetTable)
            : this(TargetTable, null, null, string.Empty, string.Empty, null, null) { }
        public TargetTableInfo(DataTable TargetTable, string MappingPrefix, RelatedRowAccess DataAccess)
            : this(TargetTable, null, null, MappingPrefix, string.Empty, DataAccess, null) { }
        public TargetTableInfo(DataTable TargetTable, ColumnPropsDef ColumnPropertyDefinitions)
            : this(TargetTable, null, null, string.Empty, string.Empty, null, ColumnPropertyDefinitions) { }

        public TargetTableInfo(DataTable TargetTable, string MappingPrefix, RelatedRowAccess DataAccess, ColumnPropsDef ColumnPropertyDefinitions)
            : this(TargetTable, null, null, MappingPrefix, string.Empty, DataAccess, ColumnPropertyDefinitions) { }

        public DataTable TargetTable { get; private set; }
        public object ExtraIDValue { get; private set; }
        public DataColumn ExtraIDColumn { get; private set; }

        public string MappingPrefix { get; private set; }
        public string MappingPostfix { get; private set; }

        public RelatedRowAccess DataAccess { get; private set; }
        /// <summary>
        /// Indexed like TargetTable.Columns and fixed at construction, so columns added later have
        /// no entry.
        /// </summary>
        public MappingColumnProps[] ColumnProperties { get; private set; }
    }
}
