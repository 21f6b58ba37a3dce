using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Text;
using IxvoTia.OfficeKit.Data;
using IxvoTia.OfficeKit.Data.Conditions.Objects;
using IxvoTia.OfficeKit.Memento;

namespace IxvoTia.OfficeKit.Plugin
{
    /// <summary>
    /// Base of the config deployment service (KIT.ConfigDeployment.Default): reads the configs of
    /// TConfigData into one table (columns of TConfigData plus AccessString, SecurityLevel and
    /// UserID of the row's access string and level key), compares versions, changes the table in
    /// memory and writes the changes back in one step. Deployed rows are those on level Deploy.
    /// The host creates it as IDisposableModalServicePlugin (its PluginType).
    /// </summary>
    public abstract class ConfigDeploymentManager : KitService, PluginInterfaces.IDisposableModalServicePlugin
    {
        /// <summary>
        /// How a version compares with another (the first with the second: MajorVersionUpGrade
        /// means the second has the higher major version).
        /// </summary>
        public enum VersionCompareResult
        {
            Equal,
            Distinct,
            NotFound,
            MajorVersionUpGrade,
            MajorVersionDownGrade,
            MinorVersionUpGrade,
            MinorVersionDownGrade,
            BuildVersionUpGrade,
            BuildVersionDownGrade
        }

        /// <summary>
        /// Access strings whose configs move to a new major version.
        /// </summary>
        protected sealed class BatchCopyToNewMajorVersionInfo
        {
            internal readonly List<KeyValuePair<string, Version>> Items = new List<KeyValuePair<string, Version>>();

            public void Add(string AccessString, Version Version)
            {
                Items.Add(new KeyValuePair<string, Version>(AccessString, Version));
            }

            public int Count
            {
                get { return Items.Count; }
            }
        }

        /// <summary>
        /// Configs to be added as new deployed configs.
        /// </summary>
        protected sealed class BatchAddNewGlobalConfigInfo
        {
            internal readonly List<KeyValuePair<string, KeyValuePair<byte[], Version>>> Items = new List<KeyValuePair<string, KeyValuePair<byte[], Version>>>();

            public void Add(string AccessString, byte[] Data, Version Version)
            {
                Items.Add(new KeyValuePair<string, KeyValuePair<byte[], Version>>(AccessString, new KeyValuePair<byte[], Version>(Data, Version)));
            }

            public int Count
            {
                get { return Items.Count; }
            }
        }

        private const string SelectConfigRows =
            "SELECT TConfigData.ConfigDataID, TConfigData.ConfigAccessLevelKeysID, TConfigData.ConfigAccessStringID, TConfigData.VersionMajor, "
            + "TConfigData.VersionMinor, TConfigData.VersionRevision, TConfigData.Data, TConfigData.Backup, "
            + "TConfigAccessString.AccessString, TConfigAccessLevelKeys.SecurityLevel, TConfigAccessLevelKeys.UserID "
            + "FROM (TConfigData INNER JOIN TConfigAccessString ON TConfigData.ConfigAccessStringID = TConfigAccessString.ConfigAccessStringID) "
            + "INNER JOIN TConfigAccessLevelKeys ON TConfigData.ConfigAccessLevelKeysID = TConfigAccessLevelKeys.ConfigAccessLevelKeysID";

        protected ConfigDeploymentManager()
        {
        }

        #region Reading

        /// <summary>
        /// The configs of the access strings for a level, in the table "TConfigData": for the user
        /// levels those of the current user on that level, for the other levels all shared configs
        /// (the deployed ones and those stored for all users).
        /// </summary>
        protected DataSet GetConfigsFromDb(LITERAL<string>[] AccessStrings, DbConfigLevel Level, IDbAccessHelpers Db)
        {
            DataSet result = GetGlobalConfigsFromDb(AccessStrings, Db);
            DataTable table = result.Tables[0];
            bool userLevel = ConfigAccess.IsUserLevel(Level);
            object userId = userLevel ? ConfigAccess.GetUserId() : null;
            foreach (DataRow row in table.Select())
            {
                bool keep = userLevel
                    ? ToInt(row["SecurityLevel"]) == (int)Level && !(row["UserID"] is DBNull) && userId != null && ToInt(row["UserID"]) == Convert.ToInt32(userId)
                    : row["UserID"] is DBNull && !ConfigAccess.IsUserLevel((DbConfigLevel)ToInt(row["SecurityLevel"]));
                if (!keep)
                    row.Delete();
            }
            table.AcceptChanges();
            return result;
        }

        /// <summary>
        /// The configs of the access strings on all levels and of all users, in the table
        /// "TConfigData". Db may be null.
        /// </summary>
        protected DataSet GetGlobalConfigsFromDb(LITERAL<string>[] AccessStrings, IDbAccessHelpers Db)
        {
            DataSet result = new DataSet();
            DataTable table = null;
            Run(Db, delegate(IDbAccessHelpers Access)
            {
                StringBuilder sql = new StringBuilder(SelectConfigRows);
                List<DbParameter> parameters = new List<DbParameter>();
                if (AccessStrings == null || AccessStrings.Length == 0)
                    sql.Append(" WHERE 1 = 0");
                else
                {
                    sql.Append(" WHERE TConfigAccessString.AccessString IN (");
                    for (int i = 0; i < AccessStrings.Length; i++)
                    {
                        sql.Append(i == 0 ? "@AS" : ", @AS").Append(i);
                        parameters.Add(Access.CreateParameter(AccessStrings[i].Value, "AS" + i));
                    }
                    sql.Append(")");
                }
                table = Access.DbQueryTable(sql.ToString(), parameters.ToArray());
            });
            table.TableName = "TConfigData";
            if (table.Columns.Contains("ConfigDataID"))
                table.PrimaryKey = new DataColumn[] { table.Columns["ConfigDataID"] };
            result.Tables.Add(table);
            return result;
        }

        /// <summary>
        /// The data and version of the newest config of the access string in ds (of equal versions
        /// the one not deployed); null and 0.0.0 if there is none.
        /// </summary>
        protected void GetInfos(DataSet ds, string AccessString, out byte[] Buffer, out Version Version)
        {
            Buffer = null;
            Version = new Version(0, 0, 0);
            DataRow newest = null;
            foreach (DataRow row in GetRows(ds.Tables[0], AccessString))
            {
                int compare = newest == null ? 1 : GetVersion(row).CompareTo(GetVersion(newest));
                if (compare > 0 || (compare == 0 && IsDeployedVersion(newest) && !IsDeployedVersion(row)))
                    newest = row;
            }
            if (newest == null)
                return;
            Buffer = newest["Data"] as byte[];
            Version = GetVersion(newest);
        }

        #endregion

        #region Versions

        protected static Version GetVersion(DataRow ConfigRow)
        {
            return new Version(ToInt(ConfigRow["VersionMajor"]), ToInt(ConfigRow["VersionMinor"]), ToInt(ConfigRow["VersionRevision"]));
        }

        /// <summary>
        /// A deployed config was written by the deployment (level Deploy), not by a user.
        /// </summary>
        protected static bool IsDeployedVersion(DataRow ConfigRow)
        {
            return ToInt(ConfigRow["SecurityLevel"]) == (int)DbConfigLevel.Deploy;
        }

        /// <summary>
        /// Compares version From with version To on major, minor and build.
        /// </summary>
        protected VersionCompareResult CompareConfigVersion(Version From, Version To)
        {
            if (From == null || To == null)
                return VersionCompareResult.Distinct;
            if (To.Major != From.Major)
                return To.Major > From.Major ? VersionCompareResult.MajorVersionUpGrade : VersionCompareResult.MajorVersionDownGrade;
            if (To.Minor != From.Minor)
                return To.Minor > From.Minor ? VersionCompareResult.MinorVersionUpGrade : VersionCompareResult.MinorVersionDownGrade;
            int fromBuild = Math.Max(From.Build, 0);
            int toBuild = Math.Max(To.Build, 0);
            if (toBuild != fromBuild)
                return toBuild > fromBuild ? VersionCompareResult.BuildVersionUpGrade : VersionCompareResult.BuildVersionDownGrade;
            return VersionCompareResult.Equal;
        }

        /// <summary>
        /// Compares the newest deployed config of the access string (the newest config if none is
        /// deployed) with Version. ConfigVersions receives all configs of the access string, the
        /// deployed ones first, each group newest first; NotFound if there are none.
        /// </summary>
        protected VersionCompareResult CompareConfigVersion(DataSet ConfigData, string AccessString, Version Version, out DataRow[] ConfigVersions)
        {
            ConfigVersions = GetRows(ConfigData.Tables[0], AccessString);
            if (ConfigVersions.Length == 0)
                return VersionCompareResult.NotFound;
            return CompareConfigVersion(GetVersion(ConfigVersions[0]), Version);
        }

        #endregion

        #region Changing (in memory)

        /// <summary>
        /// Gives the config new data and the new minor and build version.
        /// </summary>
        protected void UpdateToNewVersion(DataRow ConfigRow, byte[] Data, int Minor, int Build)
        {
            ConfigRow["Data"] = (object)Data ?? DBNull.Value;
            UpdateToNewVersion(new DataRow[] { ConfigRow }, Minor, Build);
        }

        /// <summary>
        /// Gives the configs the new minor and build version; their data stay.
        /// </summary>
        protected void UpdateToNewVersion(DataRow[] ConfigRows, int Minor, int Build)
        {
            if (ConfigRows == null)
                return;
            foreach (DataRow row in ConfigRows)
            {
                row["VersionMinor"] = Minor;
                row["VersionRevision"] = Build;
            }
        }

        /// <summary>
        /// Adds a copy of the config with the new version and the given data.
        /// </summary>
        protected DataRow CopyToNewVersion(DataRow ConfigRow, byte[] Data, Version Version)
        {
            DataRow copy = ConfigRow.Table.NewRow();
            foreach (DataColumn column in ConfigRow.Table.Columns)
                if (column.ColumnName != "ConfigDataID")
                    copy[column] = ConfigRow[column];
            copy["ConfigDataID"] = NextTemporaryId(ConfigRow.Table);
            copy["Data"] = (object)Data ?? DBNull.Value;
            copy["VersionMajor"] = Version.Major;
            copy["VersionMinor"] = Version.Minor;
            copy["VersionRevision"] = IsDeployedVersion(ConfigRow) ? Math.Max(Version.Build, 0) : 0;
            ConfigRow.Table.Rows.Add(copy);
            return copy;
        }

        /// <summary>
        /// Adds copies of the configs, with their data, in the new version.
        /// </summary>
        protected void CopyToNewVersion(DataRow[] ConfigRows, Version Version)
        {
            if (ConfigRows == null)
                return;
            foreach (DataRow row in ConfigRows)
                CopyToNewVersion(row, row["Data"] as byte[], Version);
        }

        /// <summary>
        /// Brings the configs of each registered access string to the new major version: every
        /// level key that has no config of that major version yet gets a copy of its newest older
        /// config.
        /// </summary>
        protected void BatchCopyToNewMajorVersion(DataTable ConfigTable, BatchCopyToNewMajorVersionInfo Info)
        {
            foreach (KeyValuePair<string, Version> item in Info.Items)
            {
                Dictionary<string, DataRow> newestPerKey = new Dictionary<string, DataRow>();
                HashSet<string> upToDate = new HashSet<string>();
                foreach (DataRow row in GetRows(ConfigTable, item.Key))
                {
                    string key = Convert.ToString(row["ConfigAccessLevelKeysID"]);
                    int major = ToInt(row["VersionMajor"]);
                    if (major >= item.Value.Major)
                        upToDate.Add(key);
                    else if (!newestPerKey.ContainsKey(key))
                        newestPerKey[key] = row;
                }
                foreach (KeyValuePair<string, DataRow> pair in newestPerKey)
                    if (!upToDate.Contains(pair.Key))
                        CopyToNewVersion(pair.Value, pair.Value["Data"] as byte[], item.Value);
            }
        }

        /// <summary>
        /// Adds the registered configs as deployed configs.
        /// </summary>
        protected void BatchAddNewGlobalConfig(DataSet ConfigData, BatchAddNewGlobalConfigInfo Info)
        {
            DataTable table = ConfigData.Tables[0];
            foreach (KeyValuePair<string, KeyValuePair<byte[], Version>> item in Info.Items)
            {
                DataRow row = table.NewRow();
                row["ConfigDataID"] = NextTemporaryId(table);
                row["AccessString"] = item.Key;
                row["SecurityLevel"] = (int)DbConfigLevel.Deploy;
                row["Data"] = (object)item.Value.Key ?? DBNull.Value;
                row["VersionMajor"] = item.Value.Value.Major;
                row["VersionMinor"] = item.Value.Value.Minor;
                row["VersionRevision"] = Math.Max(item.Value.Value.Build, 0);
                row["Backup"] = 0;
                table.Rows.Add(row);
            }
        }

        /// <summary>
        /// Writes one config's data into the backup file Path (one file per config row).
        /// </summary>
        protected void SaveBackup(string AccessString, string Path, DataRow ConfigRow)
        {
            byte[] data = ConfigRow["Data"] as byte[];
            if (data == null)
                return;
            string folder = System.IO.Path.GetDirectoryName(Path);
            if (!string.IsNullOrEmpty(folder) && !Directory.Exists(folder))
                Directory.CreateDirectory(folder);
            string file = string.Format("{0}.{1}.{2}.{3}", Path, ToInt(ConfigRow["SecurityLevel"]), Convert.ToString(ConfigRow["UserID"]), GetVersion(ConfigRow));
            File.WriteAllBytes(file, data);
        }

        #endregion

        #region Writing

        /// <summary>
        /// Writes the added and changed configs of the table back to TConfigData.
        /// </summary>
        protected void WriteUpdatesToDb(DataSet ConfigData)
        {
            DataTable table = ConfigData.Tables[0];
            Run(null, delegate(IDbAccessHelpers Db)
            {
                foreach (DataRow row in table.Rows)
                {
                    if (row.RowState == DataRowState.Added)
                    {
                        DbConfigLevel level = (DbConfigLevel)ToInt(row["SecurityLevel"]);
                        object accessStringId = ConfigAccess.GetAccessStringId(Db, (string)row["AccessString"], true);
                        object levelKeyId = row["ConfigAccessLevelKeysID"];
                        if (levelKeyId is DBNull)
                            levelKeyId = ConfigAccess.GetLevelKeyId(Db, level, true);
                        Db.InsertData("TConfigData",
                            new string[] { "ConfigAccessLevelKeysID", "ConfigAccessStringID", "VersionMajor", "VersionMinor", "VersionRevision", "Data", "Backup" },
                            new object[] { levelKeyId, accessStringId, row["VersionMajor"], row["VersionMinor"], row["VersionRevision"], row["Data"], row["Backup"] is DBNull ? (object)0 : row["Backup"] });
                    }
                    else if (row.RowState == DataRowState.Modified)
                    {
                        Db.ExecuteQueryExt("UPDATE TConfigData SET Data = @Data, VersionMajor = @VersionMajor, VersionMinor = @VersionMinor, VersionRevision = @VersionRevision WHERE ConfigDataID = @ConfigDataID",
                            Db.CreateParameter(row["Data"], "Data"),
                            Db.CreateParameter(row["VersionMajor"], "VersionMajor"),
                            Db.CreateParameter(row["VersionMinor"], "VersionMinor"),
                            Db.CreateParameter(row["VersionRevision"], "VersionRevision"),
                            Db.CreateParameter(row["ConfigDataID"], "ConfigDataID"));
                    }
                }
            });
            table.AcceptChanges();
        }

        #endregion

        #region Helpers

        private static void Run(IDbAccessHelpers Db, Action<IDbAccessHelpers> Work)
        {
            if (Db != null)
                Work(Db);
            else
                ConfigAccess.Run(Work);
        }

        /// <summary>
        /// The configs of the access string: the deployed ones first, each group newest version
        /// first.
        /// </summary>
        private static DataRow[] GetRows(DataTable Table, string AccessString)
        {
            List<DataRow> rows = new List<DataRow>();
            foreach (DataRow row in Table.Rows)
                if (row.RowState != DataRowState.Deleted && string.Equals(row["AccessString"] as string, AccessString, StringComparison.OrdinalIgnoreCase))
                    rows.Add(row);
            rows.Sort(delegate(DataRow left, DataRow right)
            {
                int deployed = IsDeployedVersion(right).CompareTo(IsDeployedVersion(left));
                return deployed != 0 ? deployed : GetVersion(right).CompareTo(GetVersion(left));
            });
            return rows.ToArray();
        }

        /// <summary>
        /// Negative ids mark rows not yet written.
        /// </summary>
        private static int NextTemporaryId(DataTable Table)
        {
            int id = 0;
            foreach (DataRow row in Table.Rows)
                if (row.RowState != DataRowState.Deleted && !(row["ConfigDataID"] is DBNull))
                    id = Math.Min(id, ToInt(row["ConfigDataID"]));
            return id - 1;
        }

        private static int ToInt(object Value)
        {
            return Value == null || Value is DBNull ? 0 : Convert.ToInt32(Value);
        }

        #endregion
    }
}
