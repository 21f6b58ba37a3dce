/*
 * Reads, writes and deletes serialized configuration data kept in three joined tables: an access
 * string row, a level key row (level, plus the user for user levels) and one data row per major
 * version. Each operation first builds the access string, then does its database work through Run,
 * which reuses the access opened by a ConfigAccessSession on the current thread or opens and
 * closes one of its own. Reading loads all rows of the access string in one query and picks the
 * newest minor and revision in memory, falling back to the Deploy level. Writing creates missing
 * key rows on demand, then updates or inserts the row of the assembly's major version.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Reflection;
using IxvoTia.OfficeKit.Data;
using IxvoTia.OfficeKit.Logon;
using IxvoTia.OfficeKit.Plugin;

namespace IxvoTia.OfficeKit.Memento
{
    /// <summary>
    /// Access to the configuration mementos in the database: TConfigData holds the data of one
    /// access string (TConfigAccessString) on one level key (TConfigAccessLevelKeys: security level
    /// and, for the user levels, the user) and one version. A stored config carries the major and
    /// minor version of its assembly and revision 0; deployed configs (level Deploy) are the
    /// defaults used where nothing is stored on the requested level.
    /// </summary>
    public static class ConfigAccess
    {
        /// <summary>
        /// Keeps one database access open for all config reads and writes of the current thread
        /// until it is disposed. Sessions may be nested; the outermost one closes the access.
        /// </summary>
        public sealed class ConfigAccessSession : IDisposable
        {
            /// <summary>
            /// ThreadStatic gives each thread its own chain of sessions, so a session opened on one
            /// thread never serves config calls made on another; this field holds the innermost
            /// session of the thread.
            /// </summary>
            [ThreadStatic]
            private static ConfigAccessSession Current;

            /// <summary>
            /// The session that was current when this one was created; Dispose restores it, so
            /// nested sessions have to be disposed in reverse order of creation.
            /// </summary>
            private readonly ConfigAccessSession Outer;
            private IDbAccessHelpers Db;
            private bool Opened;

            public ConfigAccessSession()
            {
                Outer = Current;
                // Only the outermost session creates and opens a database access; nested sessions
                // leave Db null and borrow the outer one through CurrentDb. The result of Open is
                // kept so it can be handed back to Close.
                if (Outer == null)
                {
                    Db = DbManager.CreateMainDbAccess("ConfigAccessSession");
                    Opened = Db.Open();
                }
                Current = this;
            }

            internal static IDbAccessHelpers CurrentDb
            {
                get
                {
                    ConfigAccessSession session = Current;
                    // Walks outward from the innermost session to the first one that holds an
                    // access; null when no session is active on this thread.
                    while (session != null && session.Db == null)
                        session = session.Outer;
                    return session == null ? null : session.Db;
                }
            }

            public void Dispose()
            {
                // A session that is not the innermost one is ignored, so a second Dispose, or
                // disposing an outer session while an inner one is still current, does nothing.
                if (Current != this)
                    return;
                Current = Outer;
                if (Db != null)
                {
                    // Close receives the flag returned by Open; the access is then disposed and
                    // cleared.
                    Db.Close(Opened);
                    Db.Dispose();
                    Db = null;
                }
            }
        }

        /// <summary>
        /// Returns every stored row of one access string across all levels, users and versions,
        /// together with the level and user of its key row, so ReadConfig can choose among them
        /// without further queries.
        /// </summary>
        private const string SelectConfigs =
            "SELECT TConfigData.ConfigDataID, TConfigData.Data, TConfigData.VersionMajor, TConfigData.VersionMinor, TConfigData.VersionRevision, "
            + "TConfigAccessLevelKeys.SecurityLevel, TConfigAccessLevelKeys.UserID "
            + "FROM (TConfigData INNER JOIN TConfigAccessString ON TConfigData.ConfigAccessStringID = TConfigAccessString.ConfigAccessStringID) "
            + "INNER JOIN TConfigAccessLevelKeys ON TConfigData.ConfigAccessLevelKeysID = TConfigAccessLevelKeys.ConfigAccessLevelKeysID "
            + "WHERE TConfigAccessString.AccessString = @AccessString";

        /// <summary>
        /// Deletes the config stored under ConfigName on the level (for the user levels: of the
        /// current user), so the deployed default applies again.
        /// </summary>
        public static void ResetConfig(string PluginPath, string ConfigName, DbConfigLevel Level, AssemblyName Assembly)
        {
            string accessString = GetAccessString(PluginPath, ConfigName);
            Run(delegate(IDbAccessHelpers Db)
            {
                // The lookups create nothing; if either key row is missing there is no data to
                // delete.
                object accessStringId = GetAccessStringId(Db, accessString, false);
                object levelKeyId = GetLevelKeyId(Db, Level, false);
                if (accessStringId == null || levelKeyId == null)
                    return;
                // Deletes all rows of the assembly's major version for this key, whatever their
                // minor version.
                Db.ExecuteQueryExt("DELETE FROM TConfigData WHERE ConfigAccessStringID = @AccessStringID AND ConfigAccessLevelKeysID = @LevelKeyID AND VersionMajor = @VersionMajor",
                    Db.CreateParameter(accessStringId, "AccessStringID"),
                    Db.CreateParameter(levelKeyId, "LevelKeyID"),
                    Db.CreateParameter(GetVersion(Assembly).Major, "VersionMajor"));
            });
        }

        /// <summary>
        /// The stored data for the level (the highest version with the assembly's major version),
        /// else the highest deployed version; null if neither exists.
        /// </summary>
        internal static byte[] ReadConfig(string PluginPath, string ConfigName, DbConfigLevel Level, AssemblyName Assembly)
        {
            string accessString = GetAccessString(PluginPath, ConfigName);
            int major = GetVersion(Assembly).Major;
            // Resolved once before the query; for shared levels, or with no one logged on, it
            // stays null and FindNewest then only matches rows whose UserID is DBNull.
            object userId = IsUserLevel(Level) ? GetUserId() : null;
            byte[] result = null;
            Run(delegate(IDbAccessHelpers Db)
            {
                using (DataTable configs = Db.DbQueryTable(SelectConfigs, Db.CreateParameter(accessString, "AccessString")))
                {
                    // Only rows of the assembly's major version are ever returned. Example: level
                    // User, major 2, no row for the user, Deploy rows 2.1 and 2.4 give the 2.4
                    // data; a Deploy row 1.9 would be ignored.
                    DataRow stored = FindNewest(configs, (int)Level, userId, major);
                    // The Deploy fallback is looked up without a user; a request for Deploy itself
                    // has no further fallback.
                    if (stored == null && Level != DbConfigLevel.Deploy)
                        stored = FindNewest(configs, (int)DbConfigLevel.Deploy, null, major);
                    if (stored != null)
                        result = stored["Data"] as byte[];
                }
            });
            return result;
        }

        /// <summary>
        /// Stores Data for the level with the assembly's major and minor version and revision 0,
        /// replacing the row of the same major version.
        /// </summary>
        internal static void WriteConfig(string PluginPath, string ConfigName, DbConfigLevel Level, AssemblyName Assembly, byte[] Data, bool SkipIfUnchanged)
        {
            string accessString = GetAccessString(PluginPath, ConfigName);
            Version version = GetVersion(Assembly);
            Run(delegate(IDbAccessHelpers Db)
            {
                // Missing access string and level key rows are created here, so the first write of
                // a new config name succeeds.
                object accessStringId = GetAccessStringId(Db, accessString, true);
                object levelKeyId = GetLevelKeyId(Db, Level, true);
                using (DataTable existing = Db.DbQueryTable(
                    "SELECT ConfigDataID, Data FROM TConfigData WHERE ConfigAccessStringID = @AccessStringID AND ConfigAccessLevelKeysID = @LevelKeyID AND VersionMajor = @VersionMajor",
                    Db.CreateParameter(accessStringId, "AccessStringID"),
                    Db.CreateParameter(levelKeyId, "LevelKeyID"),
                    Db.CreateParameter(version.Major, "VersionMajor")))
                {
                    // No row for this major version yet: a new one is inserted with revision 0 and
                    // Backup 0.
                    if (existing.Rows.Count == 0)
                    {
                        Db.InsertData("TConfigData",
                            new string[] { "ConfigAccessLevelKeysID", "ConfigAccessStringID", "VersionMajor", "VersionMinor", "VersionRevision", "Data", "Backup" },
                            new object[] { levelKeyId, accessStringId, version.Major, version.Minor, 0, Data, 0 });
                        return;
                    }
                    // Only the first matching row is compared and updated. With SkipIfUnchanged,
                    // byte-equal data skip the update entirely, so the stored minor version is not
                    // raised either.
                    if (SkipIfUnchanged && BuffersEqual(existing.Rows[0]["Data"] as byte[], Data))
                        return;
                    // The stored minor version is set to the assembly's current one and the
                    // revision reset to 0.
                    Db.ExecuteQueryExt("UPDATE TConfigData SET Data = @Data, VersionMinor = @VersionMinor, VersionRevision = 0 WHERE ConfigDataID = @ConfigDataID",
                        Db.CreateParameter(Data, "Data"),
                        Db.CreateParameter(version.Minor, "VersionMinor"),
                        Db.CreateParameter(existing.Rows[0]["ConfigDataID"], "ConfigDataID"));
                }
            });
        }

        /// <summary>
        /// The access string of a config: the config name, prefixed with the plug-in path if one is
        /// given.
        /// </summary>
        internal static string GetAccessString(string PluginPath, string ConfigName)
        {
            // Example: PluginPath "Reports" and ConfigName "Layout" give "Reports.Layout"; a null
            // or empty path gives "Layout" alone.
            if (string.IsNullOrEmpty(PluginPath))
                return ConfigName;
            return PluginPath + "." + ConfigName;
        }

        internal static bool IsUserLevel(DbConfigLevel Level)
        {
            return Level == DbConfigLevel.User || Level == DbConfigLevel.UserConnected || Level == DbConfigLevel.Usage;
        }

        /// <summary>
        /// Runs Work on the session's database access, or on a new one.
        /// </summary>
        internal static void Run(Action<IDbAccessHelpers> Work)
        {
            // A session's access is used as it is, without opening or closing it, because the
            // session owns its lifetime.
            IDbAccessHelpers sessionDb = ConfigAccessSession.CurrentDb;
            if (sessionDb != null)
            {
                Work(sessionDb);
                return;
            }
            using (IDbAccessHelpers Db = DbManager.CreateMainDbAccess("ConfigAccess"))
            {
                bool opened = Db.Open();
                // The own access is closed even when Work throws.
                try
                {
                    Work(Db);
                }
                finally
                {
                    Db.Close(opened);
                }
            }
        }

        internal static object GetAccessStringId(IDbAccessHelpers Db, string AccessString, bool Create)
        {
            const string select = "SELECT ConfigAccessStringID FROM TConfigAccessString WHERE AccessString = @AccessString";
            object id = Db.ExecuteScalarExt(select, Db.CreateParameter(AccessString, "AccessString"));
            // InsertData's result is not used; the new id is read back with the same select.
            // DBNull is turned into null below so callers only test for null.
            if ((id == null || id is DBNull) && Create)
            {
                Db.InsertData("TConfigAccessString", new string[] { "AccessString" }, new object[] { AccessString });
                id = Db.ExecuteScalarExt(select, Db.CreateParameter(AccessString, "AccessString"));
            }
            return id is DBNull ? null : id;
        }

        /// <summary>
        /// The TConfigAccessLevelKeys row of the level: per user for the user levels, shared
        /// otherwise.
        /// </summary>
        internal static object GetLevelKeyId(IDbAccessHelpers Db, DbConfigLevel Level, bool Create)
        {
            object userId = IsUserLevel(Level) ? GetUserId() : null;
            // SQL's "= NULL" never matches, so rows of shared levels are selected with "UserID IS
            // NULL"; the parameter array matches whichever form of the select was built.
            string select = "SELECT ConfigAccessLevelKeysID FROM TConfigAccessLevelKeys WHERE SecurityLevel = @SecurityLevel AND "
                + (userId == null ? "UserID IS NULL" : "UserID = @UserID");
            DbParameter[] parameters = userId == null
                ? new DbParameter[] { Db.CreateParameter((int)Level, "SecurityLevel") }
                : new DbParameter[] { Db.CreateParameter((int)Level, "SecurityLevel"), Db.CreateParameter(userId, "UserID") };
            object id = Db.ExecuteScalarExt(select, parameters);
            if ((id == null || id is DBNull) && Create)
            {
                // A shared level key is inserted with DBNull as user, so the IS NULL select finds
                // it when it is run again.
                Db.InsertData("TConfigAccessLevelKeys", new string[] { "SecurityLevel", "UserID" }, new object[] { (int)Level, userId ?? (object)DBNull.Value });
                id = Db.ExecuteScalarExt(select, parameters);
            }
            return id is DBNull ? null : id;
        }

        internal static object GetUserId()
        {
            // Null when no one is logged on, which makes user levels fall back to the shared key
            // row.
            if (PrincipalAccess.CurrentIdentity == null)
                return null;
            return PrincipalAccess.CurrentIdentity.BenutzerID;
        }

        private static Version GetVersion(AssemblyName Assembly)
        {
            // A missing assembly or version gives 0.0, so such configs are stored and read under
            // major version 0.
            if (Assembly == null || Assembly.Version == null)
                return new Version(0, 0);
            return Assembly.Version;
        }

        private static DataRow FindNewest(DataTable Configs, int SecurityLevel, object UserId, int Major)
        {
            DataRow result = null;
            foreach (DataRow row in Configs.Rows)
            {
                if (Convert.ToInt32(row["SecurityLevel"]) != SecurityLevel || Convert.ToInt32(row["VersionMajor"]) != Major)
                    continue;
                // A null UserId matches only rows without a user; otherwise both sides are
                // compared as ints, with a DBNull column mapped to -1 first.
                if (UserId == null ? !(row["UserID"] is DBNull) : !Equals(Convert.ToInt32(row["UserID"] is DBNull ? -1 : row["UserID"]), Convert.ToInt32(UserId)))
                    continue;
                // The highest minor wins and the revision breaks ties; on a full tie the row read
                // first is kept. Example: 3.0, 1.0 and 3.2 give 3.2.
                if (result == null
                    || Convert.ToInt32(row["VersionMinor"]) > Convert.ToInt32(result["VersionMinor"])
                    || (Convert.ToInt32(row["VersionMinor"]) == Convert.ToInt32(result["VersionMinor"])
                        && Convert.ToInt32(row["VersionRevision"]) > Convert.ToInt32(result["VersionRevision"])))
                    result = row;
            }
            return result;
        }

        private static bool BuffersEqual(byte[] Left, byte[] Right)
        {
            // Two nulls count as equal, one null against a buffer as unequal.
            if (Left == null || Right == null)
                return Left == Right;
            if (Left.Length != Right.Length)
                return false;
            for (int i = 0; i < Left.Length; i++)
                if (Left[i] != Right[i])
                    return false;
            return true;
        }
    }
}
