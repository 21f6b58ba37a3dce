using System;
using System.Data;
using System.Reflection;
using System.Text;

using IxvoTia.OfficeKit.Data;
using IxvoTia.OfficeKit.DataBase.DataTableTyping;
using IxvoTia.WinOfficePro5.DataBase;

namespace IxvoTia.OfficeKit.DataBase.Maintenance
{
    public partial class DataBaseWinOffice5
    {
        /// <summary>
        /// The version CheckStructure writes into the TVersion row of "KIT".
        /// </summary>
        private const double StructureVersion = 1.95;

        /// <summary>
        /// Creates the empty data database file, as for the user database.
        /// </summary>
        public static void CreateDB(string Wo5DatenFilePath, DataBaseTypes DataBaseType, string Password)
        {
            DataBaseWinOffice5Benutzer.CreateDB(Wo5DatenFilePath, DataBaseType, Password);
        }

        /// <summary>
        /// True when the database has no version row of "KIT" yet or an older one than
        /// CheckStructure writes.
        /// </summary>
        internal static bool MustCheckStructure(IDbAccessHelpers Db)
        {
            if (!DataBaseUtils.ExistTable(Db, "TVersion")) return true;
            DataTable data = new DataTable();
            Db.FillTable(data, "SELECT [Version] FROM [TVersion] WHERE [CompanyId] = @_CompanyId",
                MissingSchemaAction.AddWithKey, Db.CreateParameter("KIT", "_CompanyId"));
            return data.Rows.Count == 0 || data.Rows[0]["Version"] is DBNull
                || Convert.ToDouble(data.Rows[0]["Version"]) < StructureVersion;
        }

        /// <summary>
        /// Number of rows of a list; 0 when the table does not exist. dt and sq are reset first.
        /// </summary>
        internal static int GetCount(IDbAccessHelpers Db, DataTable dt, StringBuilder sq, string TableName, string IdColumnName)
        {
            dt.Reset();
            sq.Length = 0;
            if (!DataBaseUtils.ExistTable(Db, TableName)) return 0;
            sq.Append("SELECT [").Append(IdColumnName).Append("] FROM [").Append(TableName).Append("]");
            Db.FillTable(dt, sq.ToString());
            return dt.Rows.Count;
        }

        /// <summary>
        /// Seed rows: every fixed choice list gets one row per member of its typed table's ID enum
        /// (016) that it does not hold yet, so a new, repaired or migrated database has the keys the
        /// program relies on. Runs at every insert point and inserts nothing twice.
        /// </summary>
        internal static void Inserts(IDbAccessHelpers Db, IDataBaseUtil DbUtil, Insertpoint Point, StringBuilder sErrors = null, params object[] args)
        {
            foreach (Type table in typeof(TPersonTyp_FixedChoice).Assembly.GetTypes())
            {
                Type ids = table.GetNestedType("ID");
                if (table.Namespace != typeof(TPersonTyp_FixedChoice).Namespace || !table.Name.EndsWith("_FixedChoice")
                    || ids == null || !ids.IsEnum || !DataBaseUtils.ExistTable(Db, table.Name))
                    continue;

                string keyColumn = table.Name.Substring(1) + "ID";
                bool hasText = DataBaseUtils.ExistColumn(Db, table.Name, "Bezeichnung");
                bool hasDefaultText = DataBaseUtils.ExistColumn(Db, table.Name, "BezeichnungDefault");
                bool hasTemplate = DataBaseUtils.ExistColumn(Db, table.Name, "IsTemplate");
                bool hasDeleted = DataBaseUtils.ExistColumn(Db, table.Name, "Geloescht");

                foreach (FieldInfo member in ids.GetFields(BindingFlags.Public | BindingFlags.Static))
                {
                    int id = Convert.ToInt32(member.GetValue(null));
                    if (Db.TestExistance(table.Name, new string[] { keyColumn }, new object[] { id }))
                        continue;
                    string text = member.Name.Replace('_', ' ');
                    var columns = new System.Collections.Generic.List<string> { keyColumn };
                    var values = new System.Collections.Generic.List<object> { id };
                    if (hasText) { columns.Add("Bezeichnung"); values.Add(text); }
                    if (hasDefaultText) { columns.Add("BezeichnungDefault"); values.Add(text); }
                    if (hasTemplate) { columns.Add("IsTemplate"); values.Add(member.Name.EndsWith("_Template")); }
                    if (hasDeleted) { columns.Add("Geloescht"); values.Add(false); }
                    Db.InsertData(table.Name, columns.ToArray(), values.ToArray(), false);
                }
            }
        }
    }
}
