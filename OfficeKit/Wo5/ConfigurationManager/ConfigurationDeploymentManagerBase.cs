/*
 * Builds configuration deployment packs from assemblies and applies the packs found on disk to the
 * global configuration in the database. GetDeploymentPackFromAssembly reads UsedConfigAttribute
 * entries from each DLL in a folder. It pairs each required access string with its current
 * deploy-level data and creates one versioned pack per assembly. RefreshDefaultConfig walks the
 * installation folder tree through GetConfigDeploymentPacks, which skips packs already marked for
 * the selected database. It compares each pack version with the stored rows, then upgrades,
 * copies, adds or backs up rows, writes the changes back and marks every applied pack as treated
 * in a ".done" file. The instance flag ConfigMementoRefreshNeeded is set while the folders are
 * scanned and read at the end of RefreshDefaultConfig to decide whether all stored mementos are
 * re-serialized.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Permissions;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using SimmoTech.Utils;
using SimmoTech.Utils.Serialization;
using IxvoTia.OfficeKit.Config;
using IxvoTia.OfficeKit.Data;
using IxvoTia.OfficeKit.Data.Conditions.Objects;
using IxvoTia.OfficeKit.ErrorHandling;
using IxvoTia.OfficeKit.Helpers;
using IxvoTia.OfficeKit.Logon;
using IxvoTia.OfficeKit.Memento;
using IxvoTia.OfficeKit.Plugin;
using IxvoTia.OfficeKit.Plugin.Communication;
using IxvoTia.OfficeKit.Plugin.PluginInterfaces;
using IxvoTia.OfficeKit.RemoteLoader;
using IxvoTia.OfficeKit.Security;
using IxvoTia.Wo5.Constants;
using System.Threading;
using RegularExpression = IxvoTia.RegularExpression;

namespace IxvoTia.Wo5.ConfigurationManager
{
    /// <summary>
    /// Abstract base for deployment managers. It calls inherited helpers such as GetConfigsFromDb,
    /// CompareConfigVersion, UpdateToNewVersion and WriteUpdatesToDb for database access and
    /// version handling, and keeps the pack scanning and bookkeeping logic here.
    /// </summary>
    public abstract class ConfigurationDeploymentManagerBase : IxvoTia.OfficeKit.Plugin.ConfigDeploymentManager
    {
        private const DbConfigLevel ConfigDeployLevel = DbConfigLevel.Deploy;
        /// <summary>
        /// With int.MaxValue as the limit, the depth check in GetConfigDeploymentPacks never stops
        /// the recursion in practice, so the whole subdirectory tree below the search path is
        /// visited.
        /// </summary>
        private const int MaxSearchDepth = int.MaxValue;

        protected ConfigurationDeploymentManagerBase() { }

        /// <summary>
        /// Scans only the top level of path, because Directory.GetFiles is called without a
        /// recursive search option. For each DLL that declares at least one required or optional
        /// access string, it appends one pack to DeploymentPacks. Returns the number of packs
        /// appended by this call, not the total size of the list.
        /// </summary>
        protected int GetDeploymentPackFromAssembly(string path, List<ConfigDefaultDeploymentPack> DeploymentPacks)
        {
            int count = 0;
            List<string> AccessStrings;
            List<string> OptionalAccessStrings;
            // Kept parallel to AccessStrings: every required string is added to both lists
            // together, so the two lists always have the same count.
            List<LITERAL<string>> AccessStringLiterals;
            Assembly assembly;
            Version assemblyVersion;

            foreach (string assemblyStr in Directory.GetFiles(path, "*.dll"))
            {
                // The three lists are recreated for every DLL so that each pack holds only the
                // access strings of its own assembly.
                AccessStrings = new List<string>();
                OptionalAccessStrings = new List<string>();
                AccessStringLiterals = new List<LITERAL<string>>();
                assembly = null;
                assemblyVersion = null;
                try
                {
                    assembly = AssemblyInfo.LoadAssembly(assemblyStr);
                    assemblyVersion = assembly.GetName().Version;
                    // Passing true for inherit also returns attributes of derived types.
                    // OptionalConfigAttribute is told apart from plain UsedConfigAttribute below
                    // through an "is" check.
                    object[] cAttr = assembly.GetCustomAttributes(typeof(UsedConfigAttribute), true);
                    for (int i = 0; i < cAttr.Length; i++)
                    {
                        var attr = (UsedConfigAttribute)cAttr[i];
                        string accessString = attr.AccessString;
                        // Wildcard patterns are turned into SQL LIKE syntax. Literal % and _ are
                        // escaped first, and only then are * and ? mapped, so the newly inserted %
                        // and _ are not escaped again. Example: "App_Main.*" becomes
                        // "App[_]Main.%".
                        if (HasWildCards.IsMatch(accessString))
                        {
                            accessString = accessString.Replace("%", "[%]").Replace("_", "[_]").Replace('*', '%').Replace('?', '_');
                            if (attr is OptionalConfigAttribute)
                            {
                                // Optional patterns are not resolved now. They are stored wrapped
                                // in angle brackets, and RefreshDefaultConfig later strips the
                                // brackets and resolves them against the access strings present at
                                // that time.
                                OptionalAccessStrings.Add("<" + accessString + ">");
                            }
                            else
                            {
                                // Required patterns are expanded immediately into the concrete
                                // access strings that currently match in the database. Each match
                                // is then treated exactly like a plain required string, and a
                                // pattern with no matches adds nothing.
                                string[] ConfigAccessStrings = GetPresentStringsForPattern(accessString);
                                foreach (string configAccessString in ConfigAccessStrings)
                                {
                                    AccessStrings.Add(configAccessString);
                                    AccessStringLiterals.Add(new LITERAL<string>(configAccessString));
                                }
                            }
                        }
                        else
                        {
                            if (attr is OptionalConfigAttribute)
                            {
                                OptionalAccessStrings.Add(accessString);
                            }
                            else
                            {
                                AccessStrings.Add(accessString);
                                AccessStringLiterals.Add(new LITERAL<string>(accessString));
                            }
                        }
                    }
                }
                catch
                {
                    // A failure is swallowed only while nothing has been collected yet, for
                    // example a DLL that cannot be loaded. That DLL is then skipped, because the
                    // check below finds empty lists. If a failure happens after some strings were
                    // collected, the exception is rethrown.
                    if (AccessStrings.Count != 0 || OptionalAccessStrings.Count != 0) throw;
                }

                // AccessStringLiterals has the same count as AccessStrings, so this creates a pack
                // when the assembly declared any required or optional access string.
                if (AccessStringLiterals.Count != 0 || OptionalAccessStrings.Count != 0)
                {
                    // Starts at 0.0.0, so with only optional strings the maximum stays 0.0.0 and
                    // the pack build number becomes 0.
                    Version maxConfigVersion = new Version(0, 0, 0);
                    // Only the required strings are queried at deploy level, so optional strings
                    // carry no data in the pack.
                    DataSet ds = GetConfigsFromDb(AccessStringLiterals.ToArray(), DbConfigLevel.Deploy, null);

                    List<Byte[]> ConfigDataArray = new List<byte[]>();
                    // ConfigDataArray is filled in the order of AccessStrings. Pack.DataArrays[i]
                    // therefore belongs to ConfigAccessStrings[i], and RefreshDefaultConfig relies
                    // on that index pairing.
                    for (int i = 0; i < AccessStrings.Count; i++)
                    {
                        byte[] buffer = null;
                        Version version;
                        GetInfos(ds, AccessStrings[i], out buffer, out version);
                        if (version > maxConfigVersion)
                        {
                            maxConfigVersion = version;
                        }

                        ConfigDataArray.Add(buffer);
                    }

                    // Compares the newest stored configuration version with the assembly version.
                    // A downgrade throws, so no pack is created. A minor or major upgrade asks the
                    // user through an OK/Cancel box, and Cancel throws. Build-level differences
                    // and equality pass unchanged.
                    switch (CompareConfigVersion(maxConfigVersion, assemblyVersion))
                    {
                        case ConfigDeploymentManager.VersionCompareResult.MajorVersionDownGrade: // should NOT Happen
                        case ConfigDeploymentManager.VersionCompareResult.MinorVersionDownGrade: // should NOT Happen
                            throw new Exception("Es können keine neuen Packs erzeugt werden. Daten stammen von neuerer Assembly als der benutzen.");
                        case VersionCompareResult.MinorVersionUpGrade:
                            if (System.Windows.Forms.MessageBox.Show(String.Format("Die Assembly {1} hat eine höhere Minor-Versionsnummer als die neueste zu verpackende Konfiguration.{0}Soll trotzdem verpackt werden?", Environment.NewLine, assembly.FullName),
                                "Minor Version Upgrade!", MessageBoxButtons.OKCancel) != DialogResult.OK)
                            {
                                throw new Exception("Unwanted Version Minor Upgrade!");
                            }
                            // After a confirmed minor upgrade the build is reset to 0. Example:
                            // stored 2.3.7 with an assembly at minor 4 gives a pack version of
                            // 2.4.0 below.
                            maxConfigVersion = new Version(maxConfigVersion.Major, maxConfigVersion.Minor, 0);
                            break;
                        case VersionCompareResult.BuildVersionDownGrade:
                        case VersionCompareResult.Equal:
                        case VersionCompareResult.BuildVersionUpGrade:
                            break;
                        case VersionCompareResult.MajorVersionUpGrade:
                            if (System.Windows.Forms.MessageBox.Show(String.Format("Die Assembly {1} hat eine höhere Major-Versionsnummer als die neueste zu verpackende Konfiguration.{0}Soll trotzdem verpackt werden?", Environment.NewLine, assembly.FullName),
                                "Major Version Upgrade!", MessageBoxButtons.OKCancel) != DialogResult.OK)
                            {
                                throw new Exception("Unwanted Version Major Upgrade!");
                            }
                            // Same build reset as for a minor upgrade. Example: stored 2.3.7 with
                            // an assembly at 3.0.x gives a pack version of 3.0.0.
                            maxConfigVersion = new Version(maxConfigVersion.Major, maxConfigVersion.Minor, 0);
                            break;
                        default:
                            throw new Exception("Unbekannter Fehler beim Vergleichen von ConfigVersionen");
                    }

                    Version deploymentPackVersion = new Version(assemblyVersion.Major, assemblyVersion.Minor, maxConfigVersion.Build);

                    ConfigDefaultDeploymentPack Pack =
                        new ConfigDefaultDeploymentPack(deploymentPackVersion, AccessStrings.ToArray(), OptionalAccessStrings.ToArray(), ConfigDataArray.ToArray());

                    string assemblyRootPath = OfficeKitHelpers.GetAssemblyStorageFolder(assembly);
                    string assemblyFileName = Path.GetFileName(assemblyStr);

                    // Stores the assembly location as the storage folder joined with the DLL file
                    // name. GetPath and GetConfigDeploymentPacks later resolve this value against
                    // the installation base path.
                    Pack.AssotiatedAssembly = Path.Combine(assemblyRootPath, assemblyFileName);
                    DeploymentPacks.Add(Pack);
                    count++;
                }
            }
            return count;
        }

        /// <summary>
        /// Returns every AccessString in TConfigAccessString that matches the given pattern with
        /// LIKE. The pattern must already be in LIKE syntax (%, _ and bracket escapes), as produced
        /// in GetDeploymentPackFromAssembly. A new database manager plugin is created for the
        /// selected database on each call.
        /// </summary>
        private String[] GetPresentStringsForPattern(string AccessString)
        {
            IDataBaseManager l_DbManager
                = Loader.GetLocalLoader().CreatePluginInstance("KIT.DataBaseManager.Default",
                PrincipalAccess.SelectedDataBase) as IDataBaseManager;
            return l_DbManager.LookUpString("AccessString", "TConfigAccessString", "[AccessString] LIKE @param0", null, AccessString);
        }

        /// <summary>
        /// Appends one literal per string to the shared list, so the list accumulates across calls.
        /// A null array adds nothing.
        /// </summary>
        private void GetAccessStringLiterals(string[] AccessStrings, List<LITERAL<string>> AccessStringLiterals)
        {
            if (AccessStrings == null) return;
            foreach (var AccessString in AccessStrings)
            {
                AccessStringLiterals.Add(new LITERAL<string>(AccessString));
            }
        }

        /// <summary>
        /// Applies all untreated packs under the installation base path to the global
        /// configuration. It returns true both when nothing was found and after a full run.
        /// Failures surface as exceptions rather than as a false result.
        /// </summary>
        protected bool RefreshDefaultConfig(ICallbackMessages InitMessages)
        {
            string basePath = OfficeKitHelpers.GetInstallationBasePath();

            // Asserts full file access on the base path before the folder walk and the writing of
            // ".done" and backup files. A failure is traced and rethrown, so nothing else runs.
            FileIOPermission f1 = new FileIOPermission(FileIOPermissionAccess.AllAccess, basePath);
            try
            {
                if (Loader.PublicTrace.TraceVerbose)    
                {
                    Trace.WriteLine("RefreshDefaultConfig: -> check file access rights", "ConfigManager");
                }
                f1.Assert();
            }
            catch (Exception e)
            {
                if (Loader.PublicTrace.TraceError)
                {
                    Trace.WriteLine("RefreshDefaultConfig: #Error# checking file access rights: " + e.Message, "ConfigManager");
                }
                throw;
            }

            if (Loader.PublicTrace.TraceVerbose)    
            {
                Trace.WriteLine("RefreshDefaultConfig: -> Checking Folders for ConfigDeployments:", "ConfigManager");
            }

            List<ConfigDefaultDeploymentPack> ConfigDeploymentPacks = new List<ConfigDefaultDeploymentPack>();
            // Starts the recursive search at depth 0 with the done check on, so only packs not yet
            // marked for the selected database are collected.
            GetConfigDeploymentPacks(basePath, ConfigDeploymentPacks, 0);

            // With no untreated packs the method returns before any database work. The memento
            // refresh at the end is also not reached in this case.
            if (ConfigDeploymentPacks.Count == 0)
            {
                if (Loader.PublicTrace.TraceVerbose)    
                {
                    Trace.WriteLine("RefreshDefaultConfig: -> No ConfigDeployment Jobs found -> exit", "ConfigManager");
                }
                return true;
            }

            if (Loader.PublicTrace.TraceVerbose)    
            {
                Trace.WriteLine("RefreshDefaultConfig: -> " + ConfigDeploymentPacks.Count.ToString() + " ConfigDeployments found", "ConfigManager");
            }

            List<LITERAL<string>> AccessStringLiterals = new List<LITERAL<string>>();

            // Collects the literals for all required and optional strings of every pack, so one
            // query below can load all affected rows.
            foreach (ConfigDefaultDeploymentPack Pack in ConfigDeploymentPacks)
            {
                GetAccessStringLiterals(Pack.ConfigAccessStrings, AccessStringLiterals);
                if (Pack.OptionalConfigAccessStrings != null)
                {
                    List<string> optionalAccessStrings = new List<string>();
                    foreach (string optionalAccessString in Pack.OptionalConfigAccessStrings)
                    {
                        // Angle-bracketed entries are patterns stored by
                        // GetDeploymentPackFromAssembly. They are expanded to the strings present
                        // now, and Pack.OptionalConfigAccessStrings is replaced with the expanded
                        // list so the later loop only sees concrete strings. Each entry is assumed
                        // to be non-empty, because its first character is read.
                        if (optionalAccessString[0] == '<' && optionalAccessString[optionalAccessString.Length - 1] == '>')
                        {
                            optionalAccessStrings.AddRange(GetPresentStringsForPattern(optionalAccessString.Substring(1, optionalAccessString.Length - 2)));
                        }
                        else
                        {
                            optionalAccessStrings.Add(optionalAccessString);
                        }
                    }
                    GetAccessStringLiterals(optionalAccessStrings.ToArray(), AccessStringLiterals);
                    Pack.OptionalConfigAccessStrings = optionalAccessStrings.ToArray();
                }
            }

            // Orders the packs by associated assembly path (ordinal), then by major, minor and
            // build. For one assembly, older packs are therefore applied before newer ones.
            ConfigDeploymentPacks.Sort(SortConfigDeploymentPacks);

            // BeginLoadData suspends notifications, index maintenance and constraints on each
            // table while the rows are changed. The finally block below calls EndLoadData again
            // even if processing throws.
            DataSet currentConfigData = GetGlobalConfigsFromDb(AccessStringLiterals.ToArray(), null);
            foreach (DataTable table in currentConfigData.Tables)
            {
                table.BeginLoadData();
            }

            try
            {
                // Major-version copies and new rows are only collected during the loop. They are
                // applied in bulk after all packs have been processed.
                BatchCopyToNewMajorVersionInfo batchCopyToNewMajorVersion = new BatchCopyToNewMajorVersionInfo();

                BatchAddNewGlobalConfigInfo batchAddNewGlobalConfig = new BatchAddNewGlobalConfigInfo();

                foreach (ConfigDefaultDeploymentPack Pack in ConfigDeploymentPacks)
                {
                    for (int i = 0; i < Pack.ConfigAccessStrings.Length; i++)
                    {
                        string AccessString = Pack.ConfigAccessStrings[i];
                        Version version = new Version(Pack.VersionMajor, Pack.VersionMinor, Pack.VersionBuild);

                        DataRow[] ConfigVersions;
                        // Besides the comparison result, CompareConfigVersion returns the existing
                        // rows for this access string in ConfigVersions, and the upgrade branches
                        // modify these rows.
                        switch (CompareConfigVersion(currentConfigData, AccessString, version, out ConfigVersions))
                        {
                            // Stored data that is newer than the pack, at any level, is left
                            // untouched and only traced.
                            case VersionCompareResult.MajorVersionDownGrade:
                                if (Loader.PublicTrace.TraceVerbose)
                                {
                                    Trace.WriteLine(String.Format("RefreshDefaultConfig: -> ignore: MajorVersionDownGrade for {0}", AccessString), "ConfigManager");
                                }
                                break;
                            case VersionCompareResult.MinorVersionDownGrade:
                                if (Loader.PublicTrace.TraceVerbose)
                                {
                                    Trace.WriteLine(String.Format("RefreshDefaultConfig: -> ignore: MinorVersionDownGrade for {0}", AccessString), "ConfigManager");
                                }
                                break;
                            case VersionCompareResult.BuildVersionDownGrade:
                                if (Loader.PublicTrace.TraceVerbose)
                                {
                                    Trace.WriteLine(String.Format("RefreshDefaultConfig: -> ignore: BuildVersionDownGrade for {0}", AccessString), "ConfigManager");
                                }
                                break;
                            case VersionCompareResult.BuildVersionUpGrade:
                                if (Loader.PublicTrace.TraceVerbose)
                                {
                                    Trace.WriteLine(String.Format("RefreshDefaultConfig: -> BuildVersionUpGrade for {0}", AccessString), "ConfigManager");
                                }
                                InitMessages.SendMessage(String.Format("Build Upgrade: {0}", AccessString));

                                // When the existing versions fail the consistency rule, all rows
                                // for this access string are backed up before any deployed row is
                                // overwritten.
                                bool IsConfigDataConsistent = this.IsConfigDataConsistent(AccessString, ConfigVersions);
                                if (!IsConfigDataConsistent)
                                {
                                    // create backups
                                    BackupConfigVersions(AccessString, Pack, ConfigVersions, InitMessages);
                                }

                                // A build upgrade replaces data and version only on deployed rows.
                                // Rows for which IsDeployedVersion is false keep both their data
                                // and their version.
                                foreach (DataRow ConfigRow in ConfigVersions)
                                {
                                    if (IsDeployedVersion(ConfigRow))
                                    {
                                        UpdateToNewVersion(ConfigRow,
                                            Pack.DataArrays[i],
                                            version.Minor,
                                            version.Build);
                                    }
                                }
                                break;
                            // A minor upgrade gives deployed rows the new pack data and version.
                            // Other rows keep their data but are moved to the new minor and build
                            // numbers.
                            case VersionCompareResult.MinorVersionUpGrade:
                                if (Loader.PublicTrace.TraceVerbose)
                                {
                                    Trace.WriteLine(String.Format("RefreshDefaultConfig: -> MinorVersionUpGrade for {0}", AccessString), "ConfigManager");
                                }
                                InitMessages.SendMessage(String.Format("Minor Upgrade: {0}", AccessString));
                                foreach (DataRow ConfigRow in ConfigVersions)
                                {
                                    if (IsDeployedVersion(ConfigRow))
                                    {
                                        UpdateToNewVersion(ConfigRow, Pack.DataArrays[i], version.Minor, version.Build);
                                    }
                                    else
                                    {
                                        UpdateToNewVersion(new DataRow[] { ConfigRow }, version.Minor, version.Build);
                                    }
                                }
                                break;
                            case VersionCompareResult.MajorVersionUpGrade:
                                if (Loader.PublicTrace.TraceVerbose)
                                {
                                    Trace.WriteLine(String.Format("RefreshDefaultConfig: -> MajorVersionUpGrade for {0}", AccessString), "ConfigManager");
                                }
                                InitMessages.SendMessage(String.Format("Major Upgrade: {0}", AccessString));
                                // The access string is registered for the bulk copy, and the pack
                                // data is copied into a new version based on the first existing
                                // row. At least one row is therefore expected in ConfigVersions
                                // here.
                                batchCopyToNewMajorVersion.Add(AccessString, version);
                                CopyToNewVersion(ConfigVersions[0], Pack.DataArrays[i], version);
                                break;
                            case VersionCompareResult.NotFound:
                                if (Loader.PublicTrace.TraceVerbose)
                                {
                                    Trace.WriteLine(String.Format("RefreshDefaultConfig: -> ADD for {0}", AccessString), "ConfigManager");
                                }
                                InitMessages.SendMessage(String.Format("Registrieren für Hinzufügen: {0}", AccessString));
                                // Strings with no stored row are queued with their pack data and
                                // added in one batch after the loop.
                                batchAddNewGlobalConfig.Add(AccessString, Pack.DataArrays[i], version);
                                break;
                            case VersionCompareResult.Equal:
                                break;
                            case VersionCompareResult.Distinct:
                                break;
                        }
                    }

                    // Optional strings have no entry in Pack.DataArrays, so no pack data is ever
                    // written for them. Upgrades only move the versions of the existing rows.
                    if (Pack.OptionalConfigAccessStrings != null)
                    {
                        for (int i = 0; i < Pack.OptionalConfigAccessStrings.Length; i++)
                        {
                            string AccessString = Pack.OptionalConfigAccessStrings[i];
                            Version version = new Version(Pack.VersionMajor, Pack.VersionMinor, Pack.VersionBuild);

                            DataRow[] ConfigVersions;
                            switch (CompareConfigVersion(currentConfigData, AccessString, version, out ConfigVersions))
                            {
                                case VersionCompareResult.MajorVersionDownGrade:
                                    if (Loader.PublicTrace.TraceVerbose)
                                    {
                                        Trace.WriteLine(String.Format("RefreshOptionalConfig: -> ignore: MajorVersionDownGrade for {0}", AccessString), "ConfigManager");
                                    }
                                    break;
                                case VersionCompareResult.MinorVersionDownGrade:
                                    if (Loader.PublicTrace.TraceVerbose)
                                    {
                                        Trace.WriteLine(String.Format("RefreshOptionalConfig: -> ignore: MinorVersionDownGrade for {0}", AccessString), "ConfigManager");
                                    }
                                    break;
                                case VersionCompareResult.BuildVersionDownGrade:
                                    if (Loader.PublicTrace.TraceVerbose)
                                    {
                                        Trace.WriteLine(String.Format("RefreshOptionalConfig: -> ignore: BuildVersionDownGrade for {0}", AccessString), "ConfigManager");
                                    }
                                    break;
                                case VersionCompareResult.BuildVersionUpGrade:
                                    if (Loader.PublicTrace.TraceVerbose)
                                    {
                                        Trace.WriteLine(String.Format("RefreshOptionalConfig: -> BuildVersionUpGrade for {0}", AccessString), "ConfigManager");
                                    }
                                    InitMessages.SendMessage(String.Format("Build Upgrage: {0}", AccessString));
                                    UpdateToNewVersion(ConfigVersions, version.Minor, version.Build);
                                    break;
                                case VersionCompareResult.MinorVersionUpGrade:
                                    if (Loader.PublicTrace.TraceVerbose)
                                    {
                                        Trace.WriteLine(String.Format("RefreshOptionalConfig: -> MinorVersionUpGrade for {0}", AccessString), "ConfigManager");
                                    }
                                    InitMessages.SendMessage(String.Format("Minor Upgrage: {0}", AccessString));
                                    UpdateToNewVersion(ConfigVersions, version.Minor, version.Build);
                                    break;
                                case VersionCompareResult.MajorVersionUpGrade:
                                    if (Loader.PublicTrace.TraceVerbose)
                                    {
                                        Trace.WriteLine(String.Format("RefreshOptionalConfig: -> MajorVersionUpGrade for {0}", AccessString), "ConfigManager");
                                    }
                                    InitMessages.SendMessage(String.Format("Major Upgrage: {0}", AccessString));
                                    batchCopyToNewMajorVersion.Add(AccessString, version);
                                    // Uses the overload that takes every existing row and no pack
                                    // data, unlike the required-string branch, which copies from
                                    // the first row with pack data.
                                    CopyToNewVersion(ConfigVersions, version);
                                    break;
                                // For optional strings, missing, equal and distinct results are
                                // all queued for the bulk major-version copy as well.
                                case VersionCompareResult.NotFound:
                                    batchCopyToNewMajorVersion.Add(AccessString, version);
                                    break;
                                case VersionCompareResult.Equal:
                                case VersionCompareResult.Distinct:
                                    batchCopyToNewMajorVersion.Add(AccessString, version);
                                    break;
                            }
                        }
                    }
                }

                if (Loader.PublicTrace.TraceVerbose)
                {
                    Trace.WriteLine("RefreshDefaultConfig: -> Konfigurations-Prüfung fertigstellen...", "ConfigManager");
                }
                InitMessages.SendMessage("{0} Konfigurations-Prüfung fertigstellen...");

                // The bulk copy works only on the first table of the loaded data set, while the
                // bulk add receives the whole data set.
                if (batchCopyToNewMajorVersion.Count > 0)
                {
                    BatchCopyToNewMajorVersion(currentConfigData.Tables[0], batchCopyToNewMajorVersion);
                }

                if (batchAddNewGlobalConfig.Count > 0)
                {
                    BatchAddNewGlobalConfig(currentConfigData, batchAddNewGlobalConfig);
                }
            }
            finally
            {
                foreach (DataTable table in currentConfigData.Tables)
                {
                    table.EndLoadData();
                }
            }

            if (Loader.PublicTrace.TraceVerbose)
            {
                Trace.WriteLine("RefreshDefaultConfig: -> Neue und geänderte Konfigurations-Daten schreiben...", "ConfigManager");
            }
            // The collected row changes are written after EndLoadData has re-enabled the table
            // constraints.
            WriteUpdatesToDb(currentConfigData);

            if (Loader.PublicTrace.TraceVerbose)
            {
                Trace.WriteLine("RefreshDefaultConfig: -> Aufräumen... (Aufgaben als erledigt kennzeichnen)", "ConfigManager");
            }
            InitMessages.SendMessage("{0} Aufräumen...");


            // Packs are marked for the selected database only after the write succeeded. If
            // WriteUpdatesToDb throws, no pack is marked, and all of them are found again on the
            // next run.
            foreach (ConfigDefaultDeploymentPack Pack in ConfigDeploymentPacks)
            {
                MarkConfigDeploymentPacksAsTreated(Pack);
            }

            // The flag was set during the folder scan whenever an untreated pack was seen. The
            // refresh then starts after a fixed ten-second pause.
            if (ConfigMementoRefreshNeeded)
            {
                Thread.Sleep(10000);
                RefreshConfigMementos();
            }

            return true;
        }

        /// <summary>
        /// Loads every row of TConfigData, deserializes each Data blob as a memento, lets
        /// Memento.UpdateInternalData update it and serializes it again. A row is written back only
        /// when the bytes changed. Errors on a single row are traced and that row is skipped.
        /// Errors outside the row loop are traced and swallowed, so this method does not throw.
        /// </summary>
        private void RefreshConfigMementos()
        {
            try
            {
                using (IDbAccessHelpers KITDbAccessPlugin = DbManager.CreateMainDbAccess("DbConfigMemento Refresh"))
                {
                    // The result of Open is handed to Close at the end, so the connection is
                    // closed only if this call was the one that opened it.
                    bool isOpen = KITDbAccessPlugin.Open();
                    DataTable dt = KITDbAccessPlugin.DbQueryTable("SELECT * FROM TConfigData");

                    DataColumn VerMaj = dt.Columns["VersionMajor"];
                    DataColumn VerMin = dt.Columns["VersionMinor"];
                    DataColumn VerRev = dt.Columns["VersionRevision"];
                    DataColumn DataCol = dt.Columns["Data"];
                    // Only the first primary key column is used to build the WHERE clause for the
                    // row update.
                    DataColumn primaryKey = dt.PrimaryKey[0];
                    using (new ResolveAllAssemblies(AppDomain.CurrentDomain.BaseDirectory))
                    {
                        // Select() returns a snapshot array of the rows for the loop.
                        foreach (DataRow dr in dt.Select())
                        {
                            byte[] data = dr[DataCol] as byte[];
                            object verMaj = dr[VerMaj];
                            object verMin = dr[VerMin];
                            object verRev = dr[VerRev];
                            if (data != null)
                            {
                                try
                                {
                                    IMemento momento = Memento.Deserializer.FromBuffer(data);
                                    if (momento != null)
                                    {
                                        Memento.UpdateInternalData((ISerializationDataNesting)momento);
                                        byte[] data2 = momento.SerializeToBuffer();
                                        // Rows whose re-serialized bytes equal the stored bytes
                                        // are skipped, so unchanged rows cause no database write.
                                        if (!CryptingHelpers.ByteArraysEqual(data, data2))
                                        {
                                            // The version columns are written back with the values
                                            // read from the same row, so only the Data column
                                            // changes in content.
                                            KITDbAccessPlugin.UpdateData("TConfigData", "WHERE [" + dt.PrimaryKey[0].ColumnName + "]=" + dr[primaryKey].ToString(),
                                                new string[] { DataCol.ColumnName, VerMaj.ColumnName, VerMin.ColumnName, VerRev.ColumnName },
                                                new object[] { data2, verMaj, verMin, verRev }, null);
                                        }
                                    }
                                }
                                catch (Exception e)
                                {
                                    Trace.TraceError(ErrorHandler.GetDebugInfo(e));
                                }
                            }
                        }
                    }
                    KITDbAccessPlugin.Close(isOpen);
                }
            }
            catch (Exception e)
            {
                Trace.TraceError(ErrorHandler.GetDebugInfo(e));
            }
        }

        /// <summary>
        /// Saves every existing row of one access string next to the pack's ".done" file, with
        /// ".backup" appended to that path. Any error is traced and swallowed, so the upgrade that
        /// follows still runs.
        /// </summary>
        private void BackupConfigVersions(string ConfigAccessString, ConfigDefaultDeploymentPack Pack, DataRow[] ConfigVersions, ICallbackMessages InitMessages)
        {
            try
            {
                string path = GetDoneFilePath(Pack.GetPath()) + ".backup";
                // The message is prefixed with #Error# and carries the access string and the
                // backup path separated by '|'. Example:
                // "Cfg.A|C:\data\Foo.1_0_2.ConfigPack.done.backup".
                InitMessages.SendMessage("#Error#" + String.Format("{1}{0}{2}", '|', ConfigAccessString, path));
                foreach (var ConfigVersion in ConfigVersions)
                {
                    SaveBackup(ConfigAccessString, path, ConfigVersion);
                }
            }
            catch (Exception e)
            {
                Trace.TraceError(ErrorHandler.GetErrorDescription(e));
            }
        }

        /// <summary>
        /// Returns true only when every non-deployed row has build 0 and the highest deployed
        /// version equals the highest version overall. Example: deployed 2.1.3 with non-deployed
        /// 2.1.0 is consistent. A non-deployed 2.1.4 is not, because its build is not 0 and it
        /// exceeds 2.1.3. An empty array gives true.
        /// </summary>
        private bool IsConfigDataConsistent(string AccessString, DataRow[] ConfigVersions)
        {
            bool result = true;
            Version maxVersion = new Version(0, 0, 0);
            Version maxDeployedVersion = new Version(0, 0, 0);
            Version version;
            foreach (DataRow dr in ConfigVersions)
            {
                version = GetVersion(dr);
                if (version > maxVersion)
                {
                    maxVersion = version;
                }

                if (!IsDeployedVersion(dr))
                {
                    result = result && (version.Build == 0);
                    continue;
                }
                if (version > maxDeployedVersion)
                    maxDeployedVersion = version;
            }
            result = result && (maxDeployedVersion == maxVersion);
            return result;
        }

        /// <summary>
        /// Comparison for List.Sort. It uses the ordinal assembly path first, then major, minor and
        /// build in ascending order. With String.CompareOrdinal, a null path sorts before any
        /// non-null path.
        /// </summary>
        private static int SortConfigDeploymentPacks(ConfigDefaultDeploymentPack left, ConfigDefaultDeploymentPack right)
        {
            int result;

            result = String.CompareOrdinal(left.AssotiatedAssembly, right.AssotiatedAssembly);
            if (result == 0)
            {
                result = Comparer<int>.Default.Compare(left.VersionMajor, right.VersionMajor);
                if (result == 0)
                {
                    result = Comparer<int>.Default.Compare(left.VersionMinor, right.VersionMinor);
                    if (result == 0)
                    {
                        result = Comparer<int>.Default.Compare(left.VersionBuild, right.VersionBuild);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Shared, static regex used to decide whether an access string from an attribute contains
        /// wildcards and needs translating into LIKE syntax.
        /// </summary>
        private static Regex HasWildCards = new RegularExpression.HasWildcardsParser_Standard();

        /// <summary>
        /// Recursively collects the valid packs below SearchPath. Any pack file that cannot be
        /// deserialized, whose file name version disagrees with its contents, whose assembly is
        /// missing, or whose file name does not start with the assembly name is marked as treated,
        /// so it is not examined again. With checkDoneFlag set to false, packs already marked for
        /// this database are included too.
        /// </summary>
        protected void GetConfigDeploymentPacks(string SearchPath,
            List<ConfigDefaultDeploymentPack> ConfigDeploymentPacks, int ActualSearchDepth, Boolean checkDoneFlag = true)
        {
            if (Loader.PublicTrace.TraceVerbose)
            {
                Trace.WriteLine("GetConfigDeploymentPacks: -> " + SearchPath, "ConfigManager");
            }

            // The file pattern is a first filter. The DeploymentPackFileVersion regex must also
            // match, and it supplies the major, minor and revision groups that are checked below.
            foreach (string fileName in Directory.GetFiles(SearchPath, ConfigDefaultDeploymentPack.FileSearchPattern))
            {
                Match m = ConfigDefaultDeploymentPack.DeploymentPackFileVersion.Match(fileName);
                if (m.Success)
                {
                    // Besides the check, IsConfigDeploymentPackTreated sets
                    // ConfigMementoRefreshNeeded. It is not called when checkDoneFlag is false.
                    if (checkDoneFlag && IsConfigDeploymentPackTreated(fileName)) continue;
                    ConfigDefaultDeploymentPack pack =
                        Memento.Deserializer.FromDisk(fileName, false) as ConfigDefaultDeploymentPack;
                    if (pack == null)
                    {
                        MarkConfigDeploymentPacksAsTreated(fileName);
                        continue;
                    }
                    // The version encoded in the file name must match the version stored in the
                    // pack. Example: "Foo.2_3_4.ConfigPack" is accepted only for a pack holding
                    // 2.3.4, which is the name that GetPath produces for that version.
                    if (pack.VersionMajor != Int32.Parse(m.Groups["major"].Value))
                    {
                        MarkConfigDeploymentPacksAsTreated(fileName);
                        continue;
                    }
                    if (pack.VersionMinor != Int32.Parse(m.Groups["minor"].Value))
                    {
                        MarkConfigDeploymentPacksAsTreated(fileName);
                        continue;
                    }
                    if (pack.VersionBuild != Int32.Parse(m.Groups["revision"].Value))
                    {
                        MarkConfigDeploymentPacksAsTreated(fileName);
                        continue;
                    }


                    // A rooted assembly path is checked as it is. A relative path, whether or not
                    // it lies in the shared storage folder, is checked relative to the
                    // installation base path.
                    if (Path.IsPathRooted(pack.AssotiatedAssembly))
                    {
                        if (!File.Exists(pack.AssotiatedAssembly))
                        {
                            MarkConfigDeploymentPacksAsTreated(fileName);
                            continue;
                        }
                    }
                    else if (String.Equals(Path.GetDirectoryName(pack.AssotiatedAssembly), OfficeKitHelpers.GetSharedAssemblyStorageFolder()))
                    {
                        string AssotiatedAssembly = Path.Combine(OfficeKitHelpers.GetInstallationBasePath(), pack.AssotiatedAssembly);
                        if (!File.Exists(AssotiatedAssembly))
                        {
                            MarkConfigDeploymentPacksAsTreated(fileName);
                            continue;
                        }
                    }
                    else
                    {
                        string AssotiatedAssembly = Path.Combine(OfficeKitHelpers.GetInstallationBasePath(), pack.AssotiatedAssembly);
                        if (!File.Exists(AssotiatedAssembly))
                        {
                            MarkConfigDeploymentPacksAsTreated(fileName);
                            continue;
                        }
                    }

                    // The pack file name must start with the assembly name without its extension.
                    // Example: assembly "Shared\Foo.dll" accepts "Foo.2_3_4.ConfigPack".
                    if (!Path.GetFileName(fileName).StartsWith(
                        Path.GetFileNameWithoutExtension(pack.AssotiatedAssembly)))
                    {
                        MarkConfigDeploymentPacksAsTreated(fileName);
                        continue;
                    }

                    if (Loader.PublicTrace.TraceVerbose)
                    {
                        Trace.WriteLine(String.Format("GetConfigDeploymentPacks: -> + {0}", Path.GetFileName(fileName)), "ConfigManager");
                    }
                    ConfigDeploymentPacks.Add(pack);
                }
            }

            // Recurses into every subdirectory with the same done-check setting.
            if (ActualSearchDepth < MaxSearchDepth)
            {
                int NextSearchDepth = ActualSearchDepth + 1;
                foreach (string Dir in Directory.GetDirectories(SearchPath))
                {
                    GetConfigDeploymentPacks(Dir, ConfigDeploymentPacks, NextSearchDepth, checkDoneFlag);
                }
            }
        }

        /// <summary>
        /// A pack below the installation base path gets its ".done" file under the application data
        /// path for PrgSectionBase, with the base-path part replaced. Example:
        /// "&lt;base&gt;\Mod\Foo.1_0_2.ConfigPack" maps to the same relative path under the
        /// application data folder plus ".done". Any other path just gets ".done" appended.
        /// </summary>
        private string GetDoneFilePath(string DeploymentPack)
        {
            string basePath = OfficeKitHelpers.GetInstallationBasePath();
            if (DeploymentPack.StartsWith(basePath))
            {
                // String.Replace replaces every occurrence of basePath in the path, not only the
                // leading one.
                return DeploymentPack.Replace(basePath, OfficeKitHelpers.GetApplicationDataPath(Wo5Consts.PrgSectionBase)) + ".done";
            }
            return DeploymentPack + ".done";
        }

        /// <summary>
        /// Cache for the bracketed name of the selected database, written to and searched for in
        /// ".done" files.
        /// </summary>
        private static string _DbName;

        private static string DbName
        {
            get
            {
                // Built on first use and kept for the lifetime of the process. A later change of
                // PrincipalAccess.SelectedDataBase is not reflected here.
                if (_DbName == null)
                {
                    _DbName = "[" + PrincipalAccess.SelectedDataBase + "]";
                }
                return _DbName;
            }
        }

        /// <summary>
        /// Set by IsConfigDeploymentPackTreated while folders are scanned and read at the end of
        /// RefreshDefaultConfig. It is never reset in this class.
        /// </summary>
        private bool ConfigMementoRefreshNeeded;

        /// <summary>
        /// A pack counts as treated when its ".done" file exists and contains the bracketed name of
        /// the selected database. One file can therefore record several databases, and a pack is
        /// applied once per database. Each untreated result sets the refresh flag.
        /// </summary>
        private bool IsConfigDeploymentPackTreated(string DeploymentPack)
        {
            string path = GetDoneFilePath(DeploymentPack);
            if (!File.Exists(path))
            {
                ConfigMementoRefreshNeeded = true;
                return false;
            }
            string doneFileCont = File.ReadAllText(path);
            bool result = doneFileCont.Contains(DbName);
            ConfigMementoRefreshNeeded |= !result;
            return result;
        }

        /// <summary>
        /// Appends the bracketed database name to the pack's ".done" file, and AppendText creates
        /// the file if it does not exist. Marking a pack twice appends the name twice, which the
        /// Contains check treats the same as once.
        /// </summary>
        private void MarkConfigDeploymentPacksAsTreated(string DeploymentPack)
        {
            string path = GetDoneFilePath(DeploymentPack);
            // The AllUsersRWFile scope wraps the write to the ".done" file.
            using (new OfficeKitHelpers.AllUsersRWFile(path, true))
            {
                using (StreamWriter sw = File.AppendText(path))
                {
                    sw.Write(DbName);
                }
            }
        }

        /// <summary>
        /// Resolves the pack file path through GetPath, which is rebuilt from AssotiatedAssembly
        /// and the version rather than taken from the file the pack was read from.
        /// </summary>
        private void MarkConfigDeploymentPacksAsTreated(ConfigDefaultDeploymentPack DeploymentPack)
        {
            string path = DeploymentPack.GetPath();
            MarkConfigDeploymentPacksAsTreated(path);
        }

        /// <summary>
        /// Memento stored on disk as a ".ConfigPack" file. It holds a version, the required and
        /// optional access strings and one data buffer per required string, and is written with a
        /// custom owned-data binary format.
        /// </summary>
        [Serializable]
        protected class ConfigDefaultDeploymentPack :
            Memento,
            IOwnedDataSerializableAndRecreatable
        {
            #region AssotiatedAssembly {get;set;}
            private string _AssotiatedAssembly;
            public string AssotiatedAssembly
            {
                // An empty stored value is reported as null, so callers only ever see null or a
                // non-empty path.
                get
                {
                    if (String.IsNullOrEmpty(_AssotiatedAssembly))
                        return null;
                    return _AssotiatedAssembly;
                }
                internal set
                {
                    _AssotiatedAssembly = value;
                }
            }
            #endregion

            public override Type MementoOwnerType
            {
                get { return typeof(ConfigurationDeploymentManagerBase); }
            }

            internal int VersionMajor;
            internal int VersionMinor;
            internal int VersionBuild;

            internal string[] ConfigAccessStrings;
            internal string[] OptionalConfigAccessStrings;

            /// <summary>
            /// Copies references only: the copy and the source share the same access-string and
            /// data arrays.
            /// </summary>
            protected ConfigDefaultDeploymentPack(ConfigDefaultDeploymentPack Pack)
            {
                _AssotiatedAssembly = Pack._AssotiatedAssembly;
                ConfigAccessStrings = Pack.ConfigAccessStrings;
                OptionalConfigAccessStrings = Pack.OptionalConfigAccessStrings;
                DataArrays = Pack.DataArrays;
                VersionMajor = Pack.VersionMajor;
                VersionMinor = Pack.VersionMinor;
                VersionBuild = Pack.VersionBuild;
            }

            protected Version ConfigPackVersion
            {
                get
                {
                    return new Version(VersionMajor, VersionMinor, VersionBuild);
                }
                // The setter only raises the version: it assigns the value only when it is greater
                // than the current one. Example: a fresh pack at 0.0.0 set to 2.1.3 takes 2.1.3,
                // and a later assignment of 2.0.9 is ignored. Only major, minor and build are
                // kept.
                set
                {
                    if (ConfigPackVersion.CompareTo(value) < 0)
                    {
                        VersionMajor = value.Major;
                        VersionMinor = value.Minor;
                        VersionBuild = value.Build;
                    }
                }
            }

            /// <summary>
            /// Returns a new list built from a clone, so changes to the list do not touch the
            /// stored array.
            /// </summary>
            protected List<String> AccessStrings
            {
                get
                {
                    return new List<string>((string[])ConfigAccessStrings.Clone());
                }
            }

            protected List<String> OptionalAccessStrings
            {
                get
                {
                    // A null optional array yields an empty list rather than null.
                    if (OptionalConfigAccessStrings != null)
                    {
                        return new List<string>((string[])OptionalConfigAccessStrings.Clone());
                    }
                    return new List<string>();
                }
            }

            /// <summary>
            /// Parallel to ConfigAccessStrings: entry i holds the data for ConfigAccessStrings[i],
            /// and an entry may be null.
            /// </summary>
            internal byte[][] DataArrays;

            #region SerializationSupport

            #region Constructors

            /// <summary>
            /// Parameterless constructor, which leaves every field at its default value.
            /// </summary>
            public ConfigDefaultDeploymentPack() { }

            /// <summary>
            /// Creates a pack without optional strings by passing an empty array.
            /// </summary>
            internal ConfigDefaultDeploymentPack(Version Version, string[] ConfigAccessStrings, byte[][] DataArrays)
                : this(Version, ConfigAccessStrings, new string[0], DataArrays) { }

            internal ConfigDefaultDeploymentPack(Version Version, string[] ConfigAccessStrings, string[] OptionalConfigAccessStrings, byte[][] DataArrays)
            {
                // Relies on the version fields still being 0, so the only-raise setter accepts any
                // non-zero version given here.
                this.ConfigPackVersion = Version;
                this.ConfigAccessStrings = ConfigAccessStrings;
                this.OptionalConfigAccessStrings = OptionalConfigAccessStrings;
                this.DataArrays = DataArrays;
                return;
            }

            #endregion

            #region ISerializable Implementations

            /// <summary>
            /// Version parts equal to 0 and an empty or null optional array are flagged as absent
            /// and not written. On reading, the absent fields are left untouched, so a fresh
            /// instance reads them back as 0 and null.
            /// </summary>
            private BitVector32 GetSerializationState()
            {
                BitVector32 st = new BitVector32();
                st[HasVersionMajor] = VersionMajor > 0;
                st[HasVersionMinor] = VersionMinor > 0;
                st[HasVersionBuild] = VersionBuild > 0;
                st[HasAssotiatedAssembly] = !String.IsNullOrEmpty(_AssotiatedAssembly);
                st[HasOptionalAccessStrings] = OptionalConfigAccessStrings != null && OptionalConfigAccessStrings.Length > 0;
                return st;
            }

            /// <summary>
            /// Writes the state bits, the required strings, the count and contents of the data
            /// buffers, then the flagged fields in a fixed order. DeserializeOwnedData reads in
            /// exactly this order. DataArrays must not be null here.
            /// </summary>
            public void SerializeOwnedData(SerializationWriter writer, object context)
            {
                BitVector32 state = GetSerializationState();
                writer.WriteOptimized(state);
                writer.WriteTypedArray(ConfigAccessStrings);
                writer.WriteOptimized(DataArrays.Length);
                for (int i = 0; i < DataArrays.Length; i++)
                {
                    byte[] arr = DataArrays[i];
                    writer.Write(arr);
                }
                if (state[HasVersionMajor])
                    writer.WriteOptimized(VersionMajor);
                if (state[HasVersionMinor])
                    writer.WriteOptimized(VersionMinor);
                if (state[HasVersionBuild])
                    writer.WriteOptimized(VersionBuild);
                if (state[HasAssotiatedAssembly])
                    writer.WriteOptimized(_AssotiatedAssembly);
                if (state[HasOptionalAccessStrings])
                    writer.WriteTypedArray(OptionalConfigAccessStrings);
            }

            /// <summary>
            /// Mirrors SerializeOwnedData step by step. Any change to the write order or the flags
            /// must be repeated here, or existing pack files will be read wrongly.
            /// </summary>
            public void DeserializeOwnedData(SerializationReader reader, object context)
            {
                BitVector32 state = reader.ReadOptimizedBitVector32();
                ConfigAccessStrings = (string[])reader.ReadTypedArray();
                int NumDataArrays = reader.ReadOptimizedInt32();
                DataArrays = new byte[NumDataArrays][];
                for (int i = 0; i < NumDataArrays; i++)
                {
                    DataArrays[i] = reader.ReadByteArray();
                }
                if (state[HasVersionMajor])
                    VersionMajor = reader.ReadOptimizedInt32();
                if (state[HasVersionMinor])
                    VersionMinor = reader.ReadOptimizedInt32();
                if (state[HasVersionBuild])
                    VersionBuild = reader.ReadOptimizedInt32();
                if (state[HasAssotiatedAssembly])
                    _AssotiatedAssembly = reader.ReadOptimizedString();
                if (state[HasOptionalAccessStrings])
                    OptionalConfigAccessStrings = (string[])reader.ReadTypedArray();
            }
            /// <summary>
            /// Bit masks used with the BitVector32 indexer. Each must be a distinct single bit,
            /// because each one marks a separate optional field.
            /// </summary>
            private const int HasVersionMajor = 1;
            private const int HasVersionMinor = 2;
            private const int HasVersionBuild = 4;
            private const int HasAssotiatedAssembly = 16;
            private const int HasOptionalAccessStrings = 32;

            /// <summary>
            /// Parses the named groups major, minor and revision out of a pack file name for the
            /// checks in GetConfigDeploymentPacks.
            /// </summary>
            internal static Regex DeploymentPackFileVersion = new RegularExpression.ConfigPackParser_Version();
            internal const string FileSearchPattern = "*.*_*_*.ConfigPack";

            /// <summary>
            /// Same suffix as the literal that GetDoneFilePath appends.
            /// </summary>
            internal const string DoneMark = ".done";

            #endregion

            #region Serialisation

            /// <summary>
            /// Writes this pack to the location computed by GetPath.
            /// </summary>
            private void SerializeToDisk()
            {
                string filePath = GetPath();
                SerializeToDisk(filePath);

            }

            /// <summary>
            /// Creates a plain ConfigDefaultDeploymentPack through the copy constructor, so only
            /// the fields copied there are saved, even for a derived instance. Returns the path
            /// that was written.
            /// </summary>
            protected string ConvertToConfigDefaultDeploymentPackAndWrite()
            {
                ConfigDefaultDeploymentPack Pack = new ConfigDefaultDeploymentPack(this);
                Pack.SerializeToDisk();
                return Pack.GetPath();
            }

            /// <summary>
            /// Same conversion as above, but written to the path the caller supplies.
            /// </summary>
            protected void ConvertToConfigDefaultDeploymentPackAndSaveAs(string path)
            {
                ConfigDefaultDeploymentPack Pack = new ConfigDefaultDeploymentPack(this);
                Pack.SerializeToDisk(path);
            }

            /// <summary>
            /// Builds "&lt;base&gt;\&lt;assembly dir&gt;\&lt;assembly
            /// name&gt;.&lt;major&gt;_&lt;minor&gt;_&lt;build&gt;.ConfigPack". Example:
            /// "Shared\Foo.dll" at 2.3.4 gives "&lt;base&gt;\Shared\Foo.2_3_4.ConfigPack".
            /// Path.Combine returns a rooted second argument unchanged, so a rooted assembly path
            /// places the pack beside the assembly.
            /// </summary>
            internal string GetPath()
            {
                return Path.Combine(OfficeKitHelpers.GetInstallationBasePath(), Path.Combine(Path.GetDirectoryName(AssotiatedAssembly),
                    String.Format("{0}.{1}_{2}_{3}.ConfigPack",
                    Path.GetFileNameWithoutExtension(_AssotiatedAssembly),
                    VersionMajor, VersionMinor, VersionBuild)));
            }

            #endregion

            /// <summary>
            /// True when the buffer at index is present. The index must be within DataArrays.
            /// </summary>
            protected bool CheckHasDataImp(int index)
            {
                return (DataArrays[index] != null);
            }

            #endregion

            #region Memento Implementation

            /// <summary>
            /// Yields one getter/setter pair per data buffer, through which the memento code can
            /// read and replace each buffer in place. Nothing is yielded when DataArrays is null.
            /// </summary>
            public override IEnumerable<Accessor> GetInternalData()
            {
                if (DataArrays != null)
                {
                    for (int i = 0; i < DataArrays.Length; i++)
                    {
                        // A for-loop variable is shared by all closures in C#, so each accessor
                        // captures its own copy of the index to address its own slot.
                        int __localIndex = i;
                        yield return new Accessor(delegate
                        {
                            return DataArrays[__localIndex];
                        }, delegate(byte[] data)
                        {
                            DataArrays[__localIndex] = data;
                        }
                            );
                    }
                }
            }

            /// <summary>
            /// The pack exposes no nested mementos, only the raw data buffers above.
            /// </summary>
            public override IEnumerable<gnesteddel> GetNestedData()
            {
                yield break;
            }

            #endregion
        }
    }
}
