using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace IxvoTia.OfficeKit.Remoting.Data
{
    /// <summary>
    /// Helpers for data sets, tables and views that are handed around between windows and domains.
    /// </summary>
    public static class DataSetHelpers
    {
        /// <summary>
        /// Releases a data set that is no longer used: its rows, relations and tables are removed
        /// before it is disposed, so nothing bound to it keeps the data alive.
        /// </summary>
        public static void CleanDS(DataSet DataSet)
        {
            if (DataSet == null) return;
            DataSet.EnforceConstraints = false;
            DataSet.Clear();
            DataSet.Relations.Clear();
            // Mono keeps a relation's foreign key after Relations.Clear: the foreign keys go first,
            // else the unique constraints they refer to cannot be removed.
            foreach (DataTable table in DataSet.Tables)
            {
                foreach (Constraint constraint in new List<Constraint>(table.Constraints.Cast<Constraint>()))
                {
                    if (constraint is ForeignKeyConstraint)
                        table.Constraints.Remove(constraint);
                }
            }
            foreach (DataTable table in DataSet.Tables)
            {
                table.Constraints.Clear();
            }
            DataSet.Tables.Clear();
            DataSet.Dispose();
        }

        /// <summary>
        /// Releases a data view that is no longer bound: filter and sort are dropped before it is disposed.
        /// </summary>
        public static void CleanDV(DataView View)
        {
            if (View == null) return;
            View.RowFilter = string.Empty;
            View.Sort = string.Empty;
            View.Dispose();
        }

        /// <summary>
        /// An empty table with the structure and extended properties of the given one, in no data set.
        /// </summary>
        public static DataTable Clone(DataTable Table)
        {
            if (!Table.Columns.Cast<DataColumn>().Any(c => c.Expression.Length > 0))
                return Table.Clone();
            // a computed column may name a relation of the table's data set, which binds in no other table:
            // computed columns become plain columns of their type (rows imported bring their computed values)
            DataTable clone = new DataTable(Table.TableName, Table.Namespace) { Locale = Table.Locale, CaseSensitive = Table.CaseSensitive };
            foreach (System.Collections.DictionaryEntry p in Table.ExtendedProperties)
                clone.ExtendedProperties[p.Key] = p.Value;
            foreach (DataColumn c in Table.Columns)
            {
                DataColumn n = clone.Columns.Add(c.ColumnName, c.DataType);
                n.Caption = c.Caption;
                n.AllowDBNull = c.AllowDBNull;
                n.MaxLength = c.MaxLength;
                if (c.Expression.Length == 0)
                {
                    n.DefaultValue = c.DefaultValue;
                    n.ReadOnly = c.ReadOnly;
                }
                foreach (System.Collections.DictionaryEntry p in c.ExtendedProperties)
                    n.ExtendedProperties[p.Key] = p.Value;
            }
            clone.PrimaryKey = Array.ConvertAll(Table.PrimaryKey, c => clone.Columns[c.ColumnName]);
            return clone;
        }

        /// <summary>
        /// A table with the structure of Source holding copies of the given rows, in their order.
        /// </summary>
        public static DataTable CloneAndCopy(DataTable Source, IEnumerable<DataRow> Rows)
        {
            DataTable target = Source.Clone();
            target.BeginLoadData();
            foreach (DataRow row in Rows)
            {
                target.ImportRow(row);
            }
            target.EndLoadData();
            return target;
        }

        /// <summary>
        /// Takes a table out of its data set together with the relations it takes part in, so it can
        /// be added to another data set.
        /// </summary>
        public static void ExtractFromDataSet(DataTable Table)
        {
            DataSet owner = Table.DataSet;
            if (owner == null) return;
            List<DataRelation> relations = new List<DataRelation>();
            foreach (DataRelation relation in owner.Relations)
            {
                if (relation.ParentTable == Table || relation.ChildTable == Table) relations.Add(relation);
            }
            foreach (DataRelation relation in relations)
            {
                owner.Relations.Remove(relation);
            }
            // the foreign keys between the table and the others, also those a data set read back from its schema
            // holds without their relation
            foreach (DataTable other in owner.Tables)
            {
                foreach (ForeignKeyConstraint key in other.Constraints.OfType<ForeignKeyConstraint>().Where(k => k.Table == Table || k.RelatedTable == Table).ToList())
                {
                    other.Constraints.Remove(key);
                }
            }
            owner.Tables.Remove(Table);
        }

        /// <summary>
        /// Replaces the data of Target with the data (and missing structure) of Source.
        /// </summary>
        public static void ReplaceDataInDataSet(DataSet Target, DataSet Source)
        {
            if (Target == null || Source == null || object.ReferenceEquals(Target, Source)) return;
            bool enforce = Target.EnforceConstraints;
            Target.EnforceConstraints = false;
            try
            {
                Target.Clear();
                Target.Merge(Source, false, MissingSchemaAction.Add);
            }
            finally
            {
                Target.EnforceConstraints = enforce;
            }
        }

        /// <summary>
        /// Changes made to a row inside the using block do not change its row state: a row that was
        /// unchanged stays unchanged.
        /// </summary>
        public sealed class KeepRowState : IDisposable
        {
            private readonly DataRow Row;
            private readonly DataRowState State;

            public KeepRowState(DataRow Row)
            {
                this.Row = Row;
                State = Row.RowState;
            }

            public void Dispose()
            {
                if (State == DataRowState.Unchanged && Row.RowState == DataRowState.Modified)
                {
                    Row.AcceptChanges();
                }
            }
        }
    }
}
