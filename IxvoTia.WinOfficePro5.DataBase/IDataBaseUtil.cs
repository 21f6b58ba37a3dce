/*
 * Declares checks and removals for tables, views, columns, indexes and foreign keys, each run
 * against the IDbAccessHelpers passed as first argument and answering with a bool.
 */
using System.Data.OleDb;
using IxvoTia.OfficeKit.Data;

namespace IxvoTia.WinOfficePro5.DataBase
{
  internal interface IDataBaseUtil
  {
    bool CheckTable(IDbAccessHelpers Db, string TableName);
    bool DeleteTable(IDbAccessHelpers Db, string TableName);

    bool CheckView(IDbAccessHelpers Db, string ViewName, string SQL);
    bool DeleteView(IDbAccessHelpers Db, string ViewName);

    /// <summary>
    /// The three CheckColumn overloads narrow from key, auto-increment and default-value options
    /// down to just name and type.
    /// </summary>
    bool CheckColumn(IDbAccessHelpers Db, string TableName, string ColumnName, string Typ,
      bool IsPrimaryKey, bool IsAutoIncrement, string DefaultValue);
    bool CheckColumn(IDbAccessHelpers Db, string TableName, string ColumnName, string Typ,
      bool IsPrimaryKey, bool IsAutoIncrement);
    bool CheckColumn(IDbAccessHelpers Db, string TableName, string ColumnName, string Typ);
    bool AlterColumn(IDbAccessHelpers Db, string TableName, string ColumnName, string Typ);
    bool DeleteColumn(IDbAccessHelpers Db, string TableName, string ColumnName);

    //*****************************************************************
    bool CheckIndex(IDbAccessHelpers Db, string TableName, string FieldNames,
      string IndexName, bool IsUnique);

    /// <summary>
    /// bNotEqual and FK_NAME are ref, so an implementation can hand values back beside the bool
    /// result, and callers must pass assignable variables.
    /// </summary>
    bool CheckForeignKey(IDbAccessHelpers Db, string MasterTableName, string MasterColumnName,
      string DetailTableName, string DetailColumnName, bool bDeleteCascade,
      bool bUpdateCascade, ref bool bNotEqual, ref string FK_NAME);
  }//Interface

}//NameSpace
