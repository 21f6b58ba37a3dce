/*
 * Reads and changes a database schema through an IDbAccessHelpers connection. The Exist methods
 * fetch a schema table with GetTables, GetColumns, GetIndexes, GetForeignKeys, GetViews or
 * GetProcedures, then scan its rows for a matching name. The Create, Alter and Delete methods
 * build DDL text and run it with ExecuteQueryExt. The Check methods join the two: each first runs
 * the matching Exist test and issues the Create only when the object is missing, so repeated calls
 * leave existing objects alone. Foreign keys created here are named FK_<master>_<detail>, and
 * DeleteForeignKey falls back to that name when it is given an empty one.
 */
#region Using Directives

using System;
using System.Data;

using IxvoTia.OfficeKit.Data;

#endregion

namespace IxvoTia.OfficeKit.DataBase.Maintenance
{
    public static class DataBaseUtils
    {
        #region Public Methods
        /// <summary>
        /// Scans the GetTables result for a TABLE_NAME equal to TableName. The comparison is
        /// case-sensitive, unlike the one in ExistColumn, so "orders" does not match "Orders".
        /// </summary>
        public static bool ExistTable(IDbAccessHelpers Db, String TableName)
        {
            DataTable dt = Db.GetTables();
            foreach (DataRow dr in dt.Rows)
            {
                if (string.Compare(dr["TABLE_NAME"].ToString(), TableName) == 0)
                {
                    return true;
                }
            }
            return false;
        }

        public static bool ExistColumn(IDbAccessHelpers Db, String TableName, String ColumnName)
        {
            DataTable dt = Db.GetColumns(TableName);
            foreach (DataRow dr in dt.Rows)
            {
                // The match ignores case, so a ColumnName of "id" finds an existing "ID" column
                // and CheckColumn will not add it again.
                if (string.Compare(dr["COLUMN_NAME"].ToString(), ColumnName, true) == 0)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// True only when a single row of the GetIndexes result has both INDEX_NAME equal to
        /// IndexName and its column entry equal to ColumnName. Both comparisons are case-sensitive.
        /// </summary>
        public static bool ExistIndex(IDbAccessHelpers Db, String TableName, String IndexName, String ColumnName)
        {
            DataTable dt = Db.GetIndexes(TableName);
            foreach (DataRow dr in dt.Rows)
            {
                if (string.Compare(dr["INDEX_NAME"].ToString(), IndexName) == 0 &&
                    string.Compare(dr["Column_NAME"].ToString(), ColumnName) == 0)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Matches on the name alone and is the test CheckIndex uses, so an index with that name
        /// counts as present whatever columns it covers.
        /// </summary>
        public static bool ExistIndex(IDbAccessHelpers Db, String TableName, String IndexName)
        {
            DataTable dt = Db.GetIndexes(TableName);
            foreach (DataRow dr in dt.Rows)
            {
                if (string.Compare(dr["INDEX_NAME"].ToString(), IndexName) == 0)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Reports whether the foreign key exists and sets bNotEqual when its DELETE_RULE or
        /// UPDATE_RULE differs from the requested cascade flags. A non-empty FK_NAME selects the
        /// key by name alone. An empty FK_NAME matches on all four table and column names and
        /// writes the found key's name back into FK_NAME. FK_NAME must not be null, because its
        /// Length is read before any search.
        /// </summary>
        public static bool ExistForeignKey(IDbAccessHelpers Db, String MasterTableName, String MasterColumnName,
            String DetailTableName, String DetailColumnName, bool bDeleteCascade, bool bUpdateCascade, ref bool bNotEqual, ref String FK_NAME)
        {
            DataTable dt = Db.GetForeignKeys(MasterTableName);
            // Starts false, so only a rule mismatch or a missing key sets it.
            bNotEqual = false;
            if (FK_NAME.Length > 0)
            {
                foreach (DataRow dr in dt.Rows)
                {
                    if (string.Compare(dr["FK_NAME"].ToString(), FK_NAME) == 0)
                    {
                        // For example, bDeleteCascade true with DELETE_RULE "NO ACTION" sets
                        // bNotEqual, and bDeleteCascade false with DELETE_RULE "CASCADE" sets it
                        // too. The rule text must equal "CASCADE" exactly.
                        if (bDeleteCascade)
                        {
                            if (dr["DELETE_RULE"].ToString() != "CASCADE")
                            {
                                bNotEqual = true;
                            }
                        }
                        else if (dr["DELETE_RULE"].ToString() == "CASCADE")
                        {
                            bNotEqual = true;
                        }

                        if (bUpdateCascade)
                        {
                            if (dr["UPDATE_RULE"].ToString() != "CASCADE")
                            {
                                bNotEqual = true;
                            }
                        }
                        else if (dr["UPDATE_RULE"].ToString() == "CASCADE")
                        {
                            bNotEqual = true;
                        }
                        return true;
                    }
                }
            }
            else
            {
                foreach (DataRow dr in dt.Rows)
                {
                    if (string.Compare(dr["PK_TABLE_NAME"].ToString(), MasterTableName) == 0 &&
                        string.Compare(dr["PK_COLUMN_NAME"].ToString(), MasterColumnName) == 0 &&
                        string.Compare(dr["FK_TABLE_NAME"].ToString(), DetailTableName) == 0 &&
                        string.Compare(dr["FK_COLUMN_NAME"].ToString(), DetailColumnName) == 0)
                    {
                        if (bDeleteCascade)
                        {
                            if (dr["DELETE_RULE"].ToString() != "CASCADE")
                            {
                                bNotEqual = true;
                            }
                        }
                        else if (dr["DELETE_RULE"].ToString() == "CASCADE")
                        {
                            bNotEqual = true;
                        }

                        if (bUpdateCascade)
                        {
                            if (dr["UPDATE_RULE"].ToString() != "CASCADE")
                            {
                                bNotEqual = true;
                            }
                        }
                        else if (dr["UPDATE_RULE"].ToString() == "CASCADE")
                        {
                            bNotEqual = true;
                        }

                        // Hands the found constraint name back so that DeleteForeignKey can later
                        // drop it by name.
                        FK_NAME = dr["FK_NAME"].ToString();
                        return true;
                    }
                }
            }
            // A missing key is also marked not equal, so bNotEqual alone cannot tell a mismatch
            // from absence; only the return value can.
            bNotEqual = true;
            return false;
        }

        /// <summary>
        /// Checks table names first and then procedure names, returning true on the first match in
        /// either list. Takes the concrete DbAccessHelpers rather than the interface.
        /// </summary>
        public static bool ExistDBObject(DbAccessHelpers Db, String Value)
        {
            DataTable dt = Db.GetTables();
            foreach (DataRow dr in dt.Rows)
            {
                if (string.Compare(dr["TABLE_NAME"].ToString(), Value) == 0)
                {
                    return true;
                }
            }

            dt = Db.GetProcedures();
            foreach (DataRow dr in dt.Rows)
            {
                if (string.Compare(dr["PROCEDURE_NAME"].ToString(), Value) == 0)
                {
                    return true;
                }
            }
            return false;
        }

        public static bool ExistView(IDbAccessHelpers Db, String ViewName)
        {
            DataTable dt = Db.GetViews();
            foreach (DataRow dr in dt.Rows)
            {
                if (string.Compare(dr["TABLE_NAME"].ToString(), ViewName) == 0)
                {
                    return true;
                }
            }
            return false;
        }

        public static void CreateTable(IDbAccessHelpers Db, String TableName)
        {
            string SQLCreateTable;
            // The name is inserted as given, without brackets, and no column list is added.
            SQLCreateTable = "CREATE TABLE " + TableName + ";";
            Db.ExecuteQueryExt(SQLCreateTable);
        }

        public static void CreateView(IDbAccessHelpers Db, String ViewName, String SqlSelect)
        {
            string SQLCreateView;
            SQLCreateView = "CREATE VIEW " + ViewName + " AS " + SqlSelect + ";";
            Db.ExecuteQueryExt(SQLCreateView);
        }

        /// <summary>
        /// Builds one ALTER TABLE statement. For example, TableName "Orders", ColumnName "Id", Typ
        /// "INT", both flags set and an empty default give ALTER TABLE [Orders] ADD COLUMN [Id] INT
        /// IDENTITY (1,1) NULL CONSTRAINT [PK_Orders] PRIMARY KEY; apart from extra spaces.
        /// </summary>
        public static void CreateColumn(IDbAccessHelpers Db, String TableName, String ColumnName, String Typ, Boolean IsPrimaryKey, Boolean IsAutoIncrement, string DefaultValue)
        {
            string SQLCreateColumn;
            string Default = string.Empty;
            string AutoIncrement = string.Empty;
            string PrimaryKey = string.Empty;

            // DefaultValue is placed unquoted, so a text default must carry its own quotes. It
            // must not be null, because its Length is read here.
            if (DefaultValue.Length != 0)
            {
                Default = " DEFAULT " + DefaultValue;
            }
            if (IsAutoIncrement)
            {
                AutoIncrement = " IDENTITY (1,1) ";
            }
            if (IsPrimaryKey)
            {
                // The constraint name depends only on the table, giving PK_<TableName>.
                PrimaryKey = " CONSTRAINT [PK_" + TableName + "] PRIMARY KEY";
            }

            // NULL is written whatever the flags are, including for the primary key column.
            SQLCreateColumn = "ALTER TABLE [" + TableName + "] ADD COLUMN [" + ColumnName + "] " + Typ + " " +
                Default + " " + AutoIncrement + " NULL " + PrimaryKey + ";";
            Db.ExecuteQueryExt(SQLCreateColumn);
        }

        public static void CreateColumn(IDbAccessHelpers Db, String TableName, String ColumnName, String Typ, string DefaultValue)
        {
            DataBaseUtils.CreateColumn(Db, TableName, ColumnName, Typ, false, false, DefaultValue);
        }

        public static void CreateColumn(IDbAccessHelpers Db, String TableName, String ColumnName, String Typ, Boolean IsPrimaryKey, Boolean IsAutoIncrement)
        {
            DataBaseUtils.CreateColumn(Db, TableName, ColumnName, Typ, IsPrimaryKey, IsAutoIncrement, string.Empty);
        }

        public static bool AlterColumn(IDbAccessHelpers Db, String TableName, String ColumnName, String Typ)
        {
            string SQLCreateColumn;
            SQLCreateColumn = "ALTER TABLE [" + TableName + "] ALTER COLUMN [" + ColumnName + "] " + Typ + ";";
            // Returns whether ExecuteQueryExt reported a result greater than zero.
            return Db.ExecuteQueryExt(SQLCreateColumn) > 0;
        }

        public static void CreateIndex(IDbAccessHelpers Db, String TableName, String FieldNames, String IndexName, Boolean IsUnique)
        {
            string SQLCreateIndex;
            string Unique = string.Empty;
            if (IsUnique)
            {
                // Without IsUnique the keyword stays empty and the statement reads CREATE, then a
                // double space, then INDEX.
                Unique = "UNIQUE";
            }
            // FieldNames goes between the parentheses unchanged, so a list such as "Name, City"
            // creates a composite index.
            SQLCreateIndex = "CREATE " + Unique + " INDEX [" + IndexName + "] ON [" + TableName + "] (" + FieldNames + ");";
            Db.ExecuteQueryExt(SQLCreateIndex);
        }

        public static void DeleteForeignKey(IDbAccessHelpers Db, String MasterTableName, String DetailTableName, String FK_NAME)
        {
            string SQLDeleteForeignKey;
            // An empty FK_NAME falls back to FK_<master>_<detail>, the name CreateForeignKey
            // assigns.
            if (FK_NAME.Length == 0)
            {
                SQLDeleteForeignKey = "ALTER TABLE [" + DetailTableName + "] DROP CONSTRAINT [FK_" + MasterTableName + "_" + DetailTableName + "];";
            }
            else
            {
                SQLDeleteForeignKey = "ALTER TABLE [" + DetailTableName + "] DROP CONSTRAINT [" + FK_NAME + "];";
            }
            Db.ExecuteQueryExt(SQLDeleteForeignKey);
        }

        public static void CreateForeignKey(IDbAccessHelpers Db, String MasterTableName, String MasterColumnName,
            String DetailTableName, String DetailColumnName, bool bDeleteCascade, bool bUpdateCascade)
        {
            string SQLCreateForeignKey;
            string CascadeDelete = string.Empty;
            string CascadeUpdate = string.Empty;

            // Both rules are always written out explicitly, as either CASCADE or NO ACTION.
            if (bDeleteCascade)
            {
                CascadeDelete = "ON DELETE CASCADE";
            }
            else
            {
                CascadeDelete = "ON DELETE NO ACTION";
            }
            if (bUpdateCascade)
            {
                CascadeUpdate = "ON UPDATE CASCADE";
            }
            else
            {
                CascadeUpdate = "ON UPDATE NO ACTION";
            }

            // For example, master "Customers" and detail "Orders" give the constraint
            // [FK_Customers_Orders]. The name uses only the two table names.
            SQLCreateForeignKey = "ALTER TABLE [" + DetailTableName + "] ADD CONSTRAINT [FK_" + MasterTableName + "_" +
                DetailTableName + "] FOREIGN KEY ([" + DetailColumnName + "]) REFERENCES [" +
                MasterTableName + "] ([" + MasterColumnName + "]) " + CascadeDelete + " " + CascadeUpdate + ";";

            Db.ExecuteQueryExt(SQLCreateForeignKey);
        }

        public static bool DeleteColumn(IDbAccessHelpers Db, String TableName, String ColumnName)
        {
            // Drops the column only when ExistColumn finds it. The result is true either way.
            if (ExistColumn(Db, TableName, ColumnName))
            {
                string SQLDeleteColumn = "ALTER TABLE [" + TableName + "] DROP COLUMN [" + ColumnName + "];";
                Db.ExecuteQueryExt(SQLDeleteColumn);
            }
            return true;
        }

        public static void DeleteTable(IDbAccessHelpers Db, String TableName)
        {
            // As in CreateTable, the table name is inserted without brackets.
            string SQLDeleteTable = "DROP TABLE " + TableName + ";";
            Db.ExecuteQueryExt(SQLDeleteTable);
        }

        public static void DeleteView(IDbAccessHelpers Db, String ViewName)
        {
            string SQLDeleteView;

            SQLDeleteView = "DROP VIEW " + ViewName + ";";
            Db.ExecuteQueryExt(SQLDeleteView);
        }

        public static void CheckTable(DbAccessHelpers Db, String TableName)
        {
            if (!ExistTable(Db, TableName))
            {
                DataBaseUtils.CreateTable(Db, TableName);
            }
        }

        public static void CheckColumn(DbAccessHelpers Db, String TableName, String ColumnName, String Typ, Boolean IsPrimaryKey, Boolean IsAutoIncrement, string DefaultValue)
        {
            if (!ExistColumn(Db, TableName, ColumnName))
            {
                DataBaseUtils.CreateColumn(Db, TableName, ColumnName, Typ, IsPrimaryKey, IsAutoIncrement, DefaultValue);
            }
        }

        public static void CheckColumn(DbAccessHelpers Db, String TableName, String ColumnName, String Typ, Boolean IsPrimaryKey, Boolean IsAutoIncrement)
        {
            if (!ExistColumn(Db, TableName, ColumnName))
            {
                DataBaseUtils.CreateColumn(Db, TableName, ColumnName, Typ, IsPrimaryKey, IsAutoIncrement);
            }
        }

        public static void CheckColumn(DbAccessHelpers Db, String TableName, String ColumnName, String Typ)
        {
            if (!ExistColumn(Db, TableName, ColumnName))
            {
                DataBaseUtils.CreateColumn(Db, TableName, ColumnName, Typ, false, false);
            }
        }

        /// <summary>
        /// Only the index name is checked, so FieldNames and IsUnique take effect only when the
        /// index is missing.
        /// </summary>
        public static void CheckIndex(DbAccessHelpers Db, String TableName, String FieldNames, String IndexName, Boolean IsUnique)
        {
            if (!DataBaseUtils.ExistIndex(Db, TableName, IndexName))
            {
                DataBaseUtils.CreateIndex(Db, TableName, FieldNames, IndexName, IsUnique);
            }
        }

        public static void CheckForeignKey(DbAccessHelpers Db, String MasterTableName, String MasterColumnName,
            String DetailTableName, String DetailColumnName, bool bDeleteCascade, bool bUpdateCascade, ref bool bNotEqual, ref String FK_NAME)
        {
            // When the key exists but its rules differ, only bNotEqual and FK_NAME report it. No
            // key is changed or recreated here.
            if (!ExistForeignKey(Db, MasterTableName, MasterColumnName, DetailTableName, DetailColumnName, bDeleteCascade, bUpdateCascade, ref bNotEqual, ref FK_NAME))
            {
                DataBaseUtils.CreateForeignKey(Db, MasterTableName, MasterColumnName, DetailTableName, DetailColumnName, bDeleteCascade, bUpdateCascade);
            }
        }
        #endregion Public Methods
    }
}
