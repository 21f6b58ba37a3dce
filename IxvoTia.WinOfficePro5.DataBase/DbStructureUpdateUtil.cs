/*
 * Implements IDataBaseUtil by guarding each DataBaseUtils call with an existence test, so the same
 * checks can run again on an already updated database without creating an object twice or dropping
 * a missing one. Each method passes the IDbAccessHelpers connection on unchanged, and the class
 * keeps no state between calls. Most methods return true whatever the create or drop call did;
 * AlterColumn and DeleteColumn return the helper's result instead.
 */
using IxvoTia.OfficeKit.Data;
using IxvoTia.OfficeKit.DataBase.Maintenance;

namespace IxvoTia.WinOfficePro5.DataBase
{
    /// <summary>
    /// Brings a database to the structure the checks describe: each missing object is created,
    /// each object to delete is dropped when present.
    /// </summary>
    internal class DbStructureUpdateUtil : IDataBaseUtil
    {
        /// <summary>
        /// Only the table name is tested, so an existing table is left as it is; its columns are
        /// brought up to date by CheckColumn.
        /// </summary>
        public bool CheckTable(IDbAccessHelpers Db, string TableName)
        {
            if (!DataBaseUtils.ExistTable(Db, TableName))
                DataBaseUtils.CreateTable(Db, TableName);
            return true;
        }

        public bool DeleteTable(IDbAccessHelpers Db, string TableName)
        {
            if (DataBaseUtils.ExistTable(Db, TableName))
                DataBaseUtils.DeleteTable(Db, TableName);
            return true;
        }

        /// <summary>
        /// An existing view is recreated, so it always has the given SQL.
        /// </summary>
        public bool CheckView(IDbAccessHelpers Db, string ViewName, string SQL)
        {
            if (DataBaseUtils.ExistView(Db, ViewName))
                DataBaseUtils.DeleteView(Db, ViewName);
            DataBaseUtils.CreateView(Db, ViewName, SQL);
            return true;
        }

        public bool DeleteView(IDbAccessHelpers Db, string ViewName)
        {
            if (DataBaseUtils.ExistView(Db, ViewName))
                DataBaseUtils.DeleteView(Db, ViewName);
            return true;
        }

        public bool CheckColumn(IDbAccessHelpers Db, string TableName, string ColumnName, string Typ,
          bool IsPrimaryKey, bool IsAutoIncrement, string DefaultValue)
        {
            // A column is matched by name only, so an existing column with another type, key flag
            // or default stays unchanged; type changes go through AlterColumn.
            if (!DataBaseUtils.ExistColumn(Db, TableName, ColumnName))
                DataBaseUtils.CreateColumn(Db, TableName, ColumnName, Typ, IsPrimaryKey, IsAutoIncrement, DefaultValue);
            return true;
        }

        public bool CheckColumn(IDbAccessHelpers Db, string TableName, string ColumnName, string Typ,
          bool IsPrimaryKey, bool IsAutoIncrement)
        {
            // The shorter overloads pass no primary key, no auto increment and an empty default
            // string to the full overload.
            return CheckColumn(Db, TableName, ColumnName, Typ, IsPrimaryKey, IsAutoIncrement, string.Empty);
        }

        public bool CheckColumn(IDbAccessHelpers Db, string TableName, string ColumnName, string Typ)
        {
            return CheckColumn(Db, TableName, ColumnName, Typ, false, false, string.Empty);
        }

        public bool AlterColumn(IDbAccessHelpers Db, string TableName, string ColumnName, string Typ)
        {
            // The && short-circuits, so for a missing column the result is false and the alter
            // call never runs.
            return DataBaseUtils.ExistColumn(Db, TableName, ColumnName) && DataBaseUtils.AlterColumn(Db, TableName, ColumnName, Typ);
        }

        public bool DeleteColumn(IDbAccessHelpers Db, string TableName, string ColumnName)
        {
            // No existence test is made here, so the helper's own result is returned as it is.
            return DataBaseUtils.DeleteColumn(Db, TableName, ColumnName);
        }

        public bool CheckIndex(IDbAccessHelpers Db, string TableName, string FieldNames,
          string IndexName, bool IsUnique)
        {
            // The index is found by name, so FieldNames and IsUnique are not compared against an
            // existing index.
            if (!DataBaseUtils.ExistIndex(Db, TableName, IndexName))
                DataBaseUtils.CreateIndex(Db, TableName, FieldNames, IndexName, IsUnique);
            return true;
        }

        /// <summary>
        /// Creates the key only when absent; a key with other cascade rules stays and is reported
        /// through bNotEqual.
        /// </summary>
        public bool CheckForeignKey(IDbAccessHelpers Db, string MasterTableName, string MasterColumnName,
          string DetailTableName, string DetailColumnName, bool bDeleteCascade,
          bool bUpdateCascade, ref bool bNotEqual, ref string FK_NAME)
        {
            // ExistForeignKey sets bNotEqual and FK_NAME through the ref parameters, so the caller
            // reads them after this method returns.
            if (!DataBaseUtils.ExistForeignKey(Db, MasterTableName, MasterColumnName, DetailTableName, DetailColumnName,
                bDeleteCascade, bUpdateCascade, ref bNotEqual, ref FK_NAME))
                DataBaseUtils.CreateForeignKey(Db, MasterTableName, MasterColumnName, DetailTableName, DetailColumnName, bDeleteCascade, bUpdateCascade);
            return true;
        }
    }
}
