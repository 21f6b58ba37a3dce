/*
 * Answers every structure step of the maintenance interface with a read-only lookup through
 * DataBaseUtils, so running a structure description against this class reports whether the
 * database already matches it. Check and alter steps succeed when the named table, view, column,
 * index or foreign key exists. Delete steps succeed when it is absent. Only the foreign-key check
 * passes more than names on to DataBaseUtils.
 */
using IxvoTia.OfficeKit.Data;
using IxvoTia.OfficeKit.DataBase.Maintenance;

namespace IxvoTia.WinOfficePro5.DataBase
{
    /// <summary>
    /// Only verifies a database against the structure the checks describe and changes nothing:
    /// each call returns whether the database already is as described.
    /// </summary>
    internal class DbVerifyUtil : IDataBaseUtil
    {
        public bool CheckTable(IDbAccessHelpers Db, string TableName)
        {
            return DataBaseUtils.ExistTable(Db, TableName);
        }

        /// <summary>
        /// A removal step counts as done only when no table of that name remains.
        /// </summary>
        public bool DeleteTable(IDbAccessHelpers Db, string TableName)
        {
            return !DataBaseUtils.ExistTable(Db, TableName);
        }

        public bool CheckView(IDbAccessHelpers Db, string ViewName, string SQL)
        {
            return DataBaseUtils.ExistView(Db, ViewName);
        }

        public bool DeleteView(IDbAccessHelpers Db, string ViewName)
        {
            return !DataBaseUtils.ExistView(Db, ViewName);
        }

        /// <summary>
        /// Each of the three overloads gives the same name test, so the result depends only on
        /// whether the column is found in the table.
        /// </summary>
        public bool CheckColumn(IDbAccessHelpers Db, string TableName, string ColumnName, string Typ,
          bool IsPrimaryKey, bool IsAutoIncrement, string DefaultValue)
        {
            return DataBaseUtils.ExistColumn(Db, TableName, ColumnName);
        }

        public bool CheckColumn(IDbAccessHelpers Db, string TableName, string ColumnName, string Typ,
          bool IsPrimaryKey, bool IsAutoIncrement)
        {
            return DataBaseUtils.ExistColumn(Db, TableName, ColumnName);
        }

        public bool CheckColumn(IDbAccessHelpers Db, string TableName, string ColumnName, string Typ)
        {
            return DataBaseUtils.ExistColumn(Db, TableName, ColumnName);
        }

        public bool AlterColumn(IDbAccessHelpers Db, string TableName, string ColumnName, string Typ)
        {
            return DataBaseUtils.ExistColumn(Db, TableName, ColumnName);
        }

        public bool DeleteColumn(IDbAccessHelpers Db, string TableName, string ColumnName)
        {
            return !DataBaseUtils.ExistColumn(Db, TableName, ColumnName);
        }

        /// <summary>
        /// The index is looked up by table and index name only.
        /// </summary>
        public bool CheckIndex(IDbAccessHelpers Db, string TableName, string FieldNames,
          string IndexName, bool IsUnique)
        {
            return DataBaseUtils.ExistIndex(Db, TableName, IndexName);
        }

        public bool CheckForeignKey(IDbAccessHelpers Db, string MasterTableName, string MasterColumnName,
          string DetailTableName, string DetailColumnName, bool bDeleteCascade,
          bool bUpdateCascade, ref bool bNotEqual, ref string FK_NAME)
        {
            // && calls ExistForeignKey first, so bNotEqual is read after that call may have set it
            // through ref. The step passes only for an existing key with bNotEqual false; an
            // existing key with bNotEqual true gives false. FK_NAME goes back to the caller as the
            // call left it.
            return DataBaseUtils.ExistForeignKey(Db, MasterTableName, MasterColumnName, DetailTableName, DetailColumnName,
                bDeleteCascade, bUpdateCascade, ref bNotEqual, ref FK_NAME) && !bNotEqual;
        }
    }
}
