using System;
using System.Data;

namespace IxvoTia.OfficeKit.Shared
{
    /// <summary>
    /// Call forms the article and calculation code uses on amounts and tables.
    /// </summary>
    public static class DataExtensions
    {
        /// <summary>
        /// Commercial rounding: a half rounds away from zero (2.345 to 2 places gives 2.35).
        /// </summary>
        public static decimal Round(this decimal Value, int Decimals)
        {
            return Math.Round(Value, Decimals, MidpointRounding.AwayFromZero);
        }

        /// <summary>
        /// The column of the table named Name (without its prefixes), or null.
        /// </summary>
        public static DataColumn FindColumn(this DataTable Table, string Name)
        {
            return DataColumnParser.FindColumn(Name, Table);
        }

        /// <summary>
        /// The primary key of the table, set up from its ID column when it has none yet.
        /// </summary>
        public static DataColumn[] EnsurePrimaryKey(this DataTable Table)
        {
            return Plugin.DbManager.EnsurePrimaryKey(Table);
        }
    }
}
