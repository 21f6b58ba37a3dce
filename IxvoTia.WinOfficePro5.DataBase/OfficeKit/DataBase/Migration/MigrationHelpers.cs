using System;
using System.Collections.Generic;
using System.Data;

using IxvoTia.OfficeKit.Data;
using IxvoTia.OfficeKit.DataBase.Maintenance;

namespace IxvoTia.OfficeKit.DataBase.Migration
{
    /// <summary>
    /// Clean-up after a migration: the helper objects the import leaves in the new data database
    /// are dropped once the data has been taken over.
    /// </summary>
    internal static class MigrationHelpers
    {
        /// <summary>
        /// Prefix of the helper objects of a migration, e.g. the reference table
        /// A_PersonEigen_References that maps old to new record numbers.
        /// </summary>
        internal const string PrefixHelperObjects = "A_";

        /// <summary>
        /// Drops the helper views and reference tables (names starting with "A_") of a migration.
        /// Views go first, since they may read the reference tables.
        /// </summary>
        internal static void DeleteReferenceTablesAndViews(IDbAccessHelpers Db)
        {
            foreach (string view in GetNames(Db.GetViews(), PrefixHelperObjects))
            {
                DataBaseUtils.DeleteView(Db, "[" + view + "]");
            }
            foreach (string table in GetNames(Db.GetTables(), PrefixHelperObjects))
            {
                if (!DataBaseUtils.ExistView(Db, table))
                {
                    DataBaseUtils.DeleteTable(Db, "[" + table + "]");
                }
            }
        }

        /// <summary>
        /// Drops the copies of the old WinOffice pro 4 tables, i.e. every table whose name starts
        /// with Prefix ("Wo4_").
        /// </summary>
        internal static void DeleteWo4Structure(IDbAccessHelpers Db, string Prefix)
        {
            foreach (string table in GetNames(Db.GetTables(), Prefix))
            {
                if (!DataBaseUtils.ExistView(Db, table))
                {
                    DataBaseUtils.DeleteTable(Db, "[" + table + "]");
                }
            }
        }

        /// <summary>
        /// The TABLE_NAME values of a schema table that start with Prefix (case-insensitive).
        /// </summary>
        private static List<string> GetNames(DataTable Schema, string Prefix)
        {
            List<string> names = new List<string>();
            if (Schema == null)
                return names;
            foreach (DataRow row in Schema.Rows)
            {
                string name = row["TABLE_NAME"].ToString();
                if (name.StartsWith(Prefix, StringComparison.OrdinalIgnoreCase) && !names.Contains(name))
                {
                    names.Add(name);
                }
            }
            return names;
        }
    }
}
