using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.IO.Compression;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Text;

namespace IxvoTia.OfficeKit.Helpers
{
    /// <summary>
    /// Paths of the installation and of the shared data folder, file rights for all users of the
    /// machine, data set addresses and small string helpers.
    /// </summary>
    public static class OfficeKitHelpers
    {
        #region Ids

        /// <summary>
        /// Company id of the framework's own plugins and of the version rows it writes.
        /// </summary>
        public const string CompanyID = "KIT";

        /// <summary>
        /// Software package written next to the version rows of the user database.
        /// </summary>
        public const string SoftwarePackageID = "WinOffice";

        #endregion

        #region Paths

        private static bool IsWindows
        {
            get { return Path.DirectorySeparatorChar == '\\'; }
        }

        /// <summary>
        /// Turns the backslash separated paths of the callers into paths of this system.
        /// </summary>
        private static string NormalizePath(string path)
        {
            if (path == null || IsWindows)
                return path;
            return path.Replace('\\', Path.DirectorySeparatorChar);
        }

        /// <summary>
        /// The folder the framework is installed in; the plugins lie in its "Plugins" folder.
        /// </summary>
        public static string GetInstallationBasePath()
        {
            string location = typeof(OfficeKitHelpers).Assembly.Location;
            if (!string.IsNullOrEmpty(location))
                return Path.GetDirectoryName(location);
            return AppDomain.CurrentDomain.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar);
        }

        /// <summary>
        /// The data folder shared by all users of the machine, combined with the given section
        /// (e.g. Wo5Consts.PrgSectionBase). Where the common folder can't be written (as on
        /// Linux), the user's local application data folder is used.
        /// </summary>
        public static string GetApplicationDataPath(string Section)
        {
            string root = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            if (!IsWindows || string.IsNullOrEmpty(root))
                root = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
            return string.IsNullOrEmpty(Section) ? root : Path.Combine(root, NormalizePath(Section));
        }

        /// <summary>
        /// The folder of an assembly relative to the installation folder, e.g. "Plugins\KIT_Artikel";
        /// an assembly outside the installation gives its full folder.
        /// </summary>
        public static string GetAssemblyStorageFolder(Assembly Assembly)
        {
            string folder = Path.GetDirectoryName(Assembly.Location);
            string basePath = GetInstallationBasePath();
            if (string.Equals(folder, basePath, StringComparison.OrdinalIgnoreCase))
                return string.Empty;
            string prefix = basePath.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
            if (folder.StartsWith(prefix, StringComparison.OrdinalIgnoreCase))
                return folder.Substring(prefix.Length);
            return folder;
        }

        /// <summary>
        /// The storage folder of the assembly that calls this method.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetCallerAssemblyFolder()
        {
            return GetAssemblyStorageFolder(Assembly.GetCallingAssembly());
        }

        /// <summary>
        /// The folder, relative to the installation, of the definitions shared by all plugins.
        /// </summary>
        public static string GetSharedAssemblyStorageFolder()
        {
            return Path.Combine("Plugins", "KIT_Shared");
        }

        /// <summary>
        /// The folder of the database named by the "Data Source" of a connection string.
        /// </summary>
        public static string GetDbDirFromConnString(string ConnectionString)
        {
            if (string.IsNullOrEmpty(ConnectionString))
                return string.Empty;
            foreach (string part in ConnectionString.Split(';'))
            {
                int eq = part.IndexOf('=');
                if (eq < 0)
                    continue;
                string key = part.Substring(0, eq).Trim();
                if (string.Equals(key, "Data Source", StringComparison.OrdinalIgnoreCase)
                    || string.Equals(key, "DataSource", StringComparison.OrdinalIgnoreCase)
                    || string.Equals(key, "Dbq", StringComparison.OrdinalIgnoreCase))
                {
                    string file = NormalizePath(part.Substring(eq + 1).Trim().Trim('"', '\''));
                    return Path.GetDirectoryName(Path.GetFullPath(file));
                }
            }
            return string.Empty;
        }

        public static bool EnsureDirectoryExists(string Path)
        {
            return EnsureDirectoryExists(Path, false);
        }

        /// <summary>
        /// Creates the folder if it is missing; true when it exists afterwards.
        /// </summary>
        /// <param name="ThrowOnError">True lets a failure to create the folder throw.</param>
        public static bool EnsureDirectoryExists(string Path, bool ThrowOnError)
        {
            try
            {
                Path = NormalizePath(Path);
                if (!Directory.Exists(Path))
                    Directory.CreateDirectory(Path);
                return Directory.Exists(Path);
            }
            catch (Exception)
            {
                if (ThrowOnError)
                    throw;
                return false;
            }
        }

        #endregion

        #region File security

        private static SecurityIdentifier AllUsers
        {
            get { return new SecurityIdentifier(WellKnownSidType.BuiltinUsersSid, null); }
        }

        /// <summary>
        /// Grants the rights to all users of the machine on a folder and everything in it. Where
        /// the system has no access control lists the folder is left as it is.
        /// </summary>
        public static void AddDirectorySecurity(string Path, FileSystemRights Rights, AccessControlType ControlType)
        {
            if (!IsWindows)
                return;
            try
            {
                DirectoryInfo di = new DirectoryInfo(Path);
                DirectorySecurity ds = di.GetAccessControl();
                ds.AddAccessRule(new FileSystemAccessRule(AllUsers, Rights,
                    InheritanceFlags.ContainerInherit | InheritanceFlags.ObjectInherit, PropagationFlags.None, ControlType));
                di.SetAccessControl(ds);
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.TraceWarning("AddDirectorySecurity {0}: {1}", Path, ex.Message);
            }
        }

        /// <summary>
        /// Grants the rights to all users of the machine on a file.
        /// </summary>
        public static void AddFileSecurity(string Path, FileSystemRights Rights, AccessControlType ControlType)
        {
            if (!IsWindows)
                return;
            try
            {
                FileSecurity fs = File.GetAccessControl(Path);
                fs.AddAccessRule(new FileSystemAccessRule(AllUsers, Rights, ControlType));
                File.SetAccessControl(Path, fs);
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.TraceWarning("AddFileSecurity {0}: {1}", Path, ex.Message);
            }
        }

        /// <summary>
        /// Clears read-only, hidden and system attributes of a file.
        /// </summary>
        public static void SetFileNormal(string Path)
        {
            Path = NormalizePath(Path);
            if (File.Exists(Path))
                File.SetAttributes(Path, FileAttributes.Normal);
        }

        public static bool HasFileNormal(string Path)
        {
            Path = NormalizePath(Path);
            if (!File.Exists(Path))
                return false;
            FileAttributes attributes = File.GetAttributes(Path);
            return (attributes & (FileAttributes.ReadOnly | FileAttributes.Hidden | FileAttributes.System)) == 0;
        }

        /// <summary>
        /// Guards a file that all users of the machine must be able to use with the given rights:
        /// the folder is created on construction, the rights are set on the file when it exists,
        /// at the latest when the guard is disposed.
        /// </summary>
        public class AllUsersFileGuard : IDisposable
        {
            private readonly FileSystemRights Rights;
            private bool Disposed;

            public string File { get; private set; }

            /// <param name="File">The guarded file.</param>
            /// <param name="EnsureDirectory">Create the folder of the file.</param>
            /// <param name="SetRightsNow">Set the rights of an existing file now, not only on dispose.</param>
            protected AllUsersFileGuard(string File, FileSystemRights Rights, bool EnsureDirectory, bool SetRightsNow)
            {
                this.File = NormalizePath(File);
                this.Rights = Rights;
                if (EnsureDirectory)
                {
                    string dir = Path.GetDirectoryName(this.File);
                    if (!string.IsNullOrEmpty(dir) && EnsureDirectoryExists(dir))
                        AddDirectorySecurity(dir, Rights, AccessControlType.Allow);
                }
                if (SetRightsNow)
                    SetNeededRights();
            }

            /// <summary>
            /// Sets the rights on the file now, e.g. after it was created anew.
            /// </summary>
            public void SetNeededRights()
            {
                if (System.IO.File.Exists(File))
                {
                    if (!HasFileNormal(File))
                        SetFileNormal(File);
                    AddFileSecurity(File, Rights, AccessControlType.Allow);
                }
            }

            public void Dispose()
            {
                if (Disposed)
                    return;
                Disposed = true;
                SetNeededRights();
            }
        }

        /// <summary>
        /// A file all users may read and write.
        /// </summary>
        public sealed class AllUsersRWFile : AllUsersFileGuard
        {
            private const FileSystemRights RW = FileSystemRights.Read | FileSystemRights.Write | FileSystemRights.Modify | FileSystemRights.Synchronize;

            public AllUsersRWFile(string File) : this(File, false, false) { }
            public AllUsersRWFile(string File, bool EnsureDirectory) : this(File, EnsureDirectory, false) { }
            public AllUsersRWFile(string File, bool EnsureDirectory, bool SetRightsNow)
                : base(File, RW, EnsureDirectory, SetRightsNow) { }
        }

        /// <summary>
        /// A file all users have full control of.
        /// </summary>
        public sealed class AllUsersFullFile : AllUsersFileGuard
        {
            public AllUsersFullFile(string File) : this(File, false, false) { }
            public AllUsersFullFile(string File, bool EnsureDirectory) : this(File, EnsureDirectory, false) { }
            public AllUsersFullFile(string File, bool EnsureDirectory, bool SetRightsNow)
                : base(File, FileSystemRights.FullControl, EnsureDirectory, SetRightsNow) { }
        }

        #endregion

        #region Files

        /// <summary>
        /// Deletes the cached plugin scan of the given program section, so the next start scans
        /// the plugin folder again.
        /// </summary>
        public static void DeletePluginsDotCacheFile(string Section, string PluginFolder, string CacheFileName)
        {
            string appData = GetApplicationDataPath(Section);
            foreach (string candidate in new string[] { Path.Combine(appData, CacheFileName), Path.Combine(Path.Combine(appData, PluginFolder), CacheFileName) })
            {
                if (File.Exists(candidate))
                {
                    SetFileNormal(candidate);
                    File.Delete(candidate);
                }
            }
        }

        /// <summary>
        /// Deletes the ".done" marks of deployed configurations in the given program section, so
        /// they are deployed again.
        /// </summary>
        public static void DeleteDoneFiles(string Section)
        {
            string appData = GetApplicationDataPath(Section);
            if (!Directory.Exists(appData))
                return;
            foreach (string file in Directory.GetFiles(appData, "*.done", SearchOption.AllDirectories))
            {
                SetFileNormal(file);
                File.Delete(file);
            }
        }

        public static void Rename(string Source, string Destination, bool Overwrite)
        {
            Source = NormalizePath(Source);
            Destination = NormalizePath(Destination);
            if (string.Equals(Source, Destination, StringComparison.Ordinal))
                return;
            if (Overwrite && File.Exists(Destination))
            {
                SetFileNormal(Destination);
                File.Delete(Destination);
            }
            File.Move(Source, Destination);
        }

        /// <summary>
        /// True when no other process holds the database file open.
        /// </summary>
        public static bool CanOpenDatabase_Exclusive(string Path)
        {
            try
            {
                using (new FileStream(NormalizePath(Path), FileMode.Open, FileAccess.ReadWrite, FileShare.None))
                    return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Compacts and repairs the database file (JetComp in the original; on the SQLite based
        /// engine a VACUUM after an integrity check). True when the file is sound afterwards.
        /// </summary>
        public static bool RepaireDatabase_With_JetComp(string Path)
        {
            Path = NormalizePath(Path);
            if (!File.Exists(Path) || !CanOpenDatabase_Exclusive(Path))
                return false;
            try
            {
                using (var con = new Mono.Data.Sqlite.SqliteConnection("Data Source=" + Path))
                {
                    con.Open();
                    using (var cmd = con.CreateCommand())
                    {
                        cmd.CommandText = "PRAGMA integrity_check";
                        if (!string.Equals(Convert.ToString(cmd.ExecuteScalar()), "ok", StringComparison.OrdinalIgnoreCase))
                            return false;
                        cmd.CommandText = "VACUUM";
                        cmd.ExecuteNonQuery();
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.TraceError("RepaireDatabase {0}: {1}", Path, ex.Message);
                return false;
            }
        }

        public static bool IsOperatingSystemNewerThanVISTA()
        {
            OperatingSystem os = Environment.OSVersion;
            return os.Platform == PlatformID.Win32NT && os.Version > new Version(6, 0);
        }

        #endregion

        #region Names

        /// <summary>
        /// Replaces characters not allowed in a file name (FileNameOnly) or in a path by "_".
        /// </summary>
        public static string ReplaceInvalidPathCharacters(string Name, bool FileNameOnly)
        {
            if (string.IsNullOrEmpty(Name))
                return Name;
            List<char> invalid = new List<char>(Path.GetInvalidPathChars());
            if (FileNameOnly)
                invalid.AddRange(Path.GetInvalidFileNameChars());
            invalid.AddRange(new char[] { '"', '<', '>', '|', '*', '?' });
            if (FileNameOnly)
                invalid.AddRange(new char[] { ':', '/', '\\' });
            StringBuilder sb = new StringBuilder(Name.Length);
            foreach (char c in Name)
                sb.Append(invalid.Contains(c) ? '_' : c);
            return sb.ToString();
        }

        /// <summary>
        /// Drops the characters not allowed in a file name.
        /// </summary>
        public static string CleanFileName(string FileName)
        {
            if (string.IsNullOrEmpty(FileName))
                return FileName;
            return ReplaceInvalidPathCharacters(FileName, true).Replace("_", string.Empty).Length == FileName.Length
                ? FileName
                : RemoveChars(FileName, true);
        }

        private static string RemoveChars(string Name, bool FileNameOnly)
        {
            string replaced = ReplaceInvalidPathCharacters(Name, FileNameOnly);
            StringBuilder sb = new StringBuilder(Name.Length);
            for (int i = 0; i < Name.Length; i++)
            {
                if (replaced[i] == Name[i])
                    sb.Append(Name[i]);
            }
            return sb.ToString();
        }

        /// <summary>
        /// Replaces the characters not allowed in a folder name by the given one.
        /// </summary>
        public static string CleanPathName(string PathName, char Replacement)
        {
            if (string.IsNullOrEmpty(PathName))
                return PathName;
            string replaced = ReplaceInvalidPathCharacters(PathName, true);
            StringBuilder sb = new StringBuilder(PathName.Length);
            for (int i = 0; i < PathName.Length; i++)
                sb.Append(replaced[i] == PathName[i] ? PathName[i] : Replacement);
            return sb.ToString().Trim();
        }

        public static string LeftString(string Text, int Length)
        {
            if (Text == null)
                return null;
            return Text.Length <= Length ? Text : Text.Substring(0, Math.Max(0, Length));
        }

        /// <summary>
        /// Joins the parts that are not empty.
        /// </summary>
        public static string ConcatStrings(string[] Parts, string Separator)
        {
            List<string> used = new List<string>();
            foreach (string part in Parts)
            {
                if (!string.IsNullOrEmpty(part) && part.Trim().Length > 0)
                    used.Add(part.Trim());
            }
            return string.Join(Separator, used.ToArray());
        }

        /// <summary>
        /// The salutation of a letter: "Sehr geehrter Herr Dr. Meier", "Sehr geehrte Frau Meier",
        /// else "Sehr geehrte Damen und Herren".
        /// </summary>
        public static string CreateBriefAnrede(string Anrede, string Titel, string Nachname, bool WithComma)
        {
            string anrede = (Anrede ?? string.Empty).Trim();
            string name = ConcatStrings(new string[] { Titel, Nachname }, " ");
            string text;
            if (name.Length > 0 && anrede.StartsWith("Herr", StringComparison.OrdinalIgnoreCase))
                text = "Sehr geehrter Herr " + name;
            else if (name.Length > 0 && anrede.StartsWith("Frau", StringComparison.OrdinalIgnoreCase))
                text = "Sehr geehrte Frau " + name;
            else
                text = "Sehr geehrte Damen und Herren";
            return WithComma ? text + "," : text;
        }

        #endregion

        #region Data

        /// <summary>
        /// Where a data set definition is kept. BOOutputDataSetTarget addresses business object
        /// definitions ("bo://"), the mask targets single-record views ("view://"), all others
        /// grids ("grid://").
        /// </summary>
        public enum DataSetTarget
        {
            URI,
            Plugin,
            LoaderFile,
            ShareAssemblies,
            BinFolder,
            DataSetFile,
            Template,
            WorkingMask,
            BOOutputDataSetTarget,
            DefaultServer,
            Local,
            Remote,
            Client,
            WebService,
            DBMS,
            HostInMemory,
            UserDocuments,
            MainConnString,
            DynamicData,
            Database,
        }

        private static string GetScheme(DataSetTarget Target)
        {
            switch (Target)
            {
                case DataSetTarget.BOOutputDataSetTarget:
                    return "bo";
                case DataSetTarget.Plugin:
                case DataSetTarget.WorkingMask:
                case DataSetTarget.Template:
                    return "view";
                default:
                    return "grid";
            }
        }

        /// <summary>
        /// Address of the data set definition file, "scheme://localhost/folder/Company.Plugin.Config";
        /// the path names the folder (relative to the installation) and the definition id.
        /// </summary>
        public static string GetDataSetURI(DataSetTarget Target, string DefinitionPath)
        {
            string folder = Path.GetDirectoryName(DefinitionPath) ?? string.Empty;
            string id = Path.GetFileName(DefinitionPath);
            return MakeURI(Target, folder, id);
        }

        /// <summary>
        /// Address of the definition "Name" kept in the plugin's folder.
        /// </summary>
        public static string GetDataSetURI(DataSetTarget Target, Plugin.HandlingInterfaces.PluginInfo Info, string Name)
        {
            return MakeURI(Target, GetPluginFolder(Info), Name);
        }

        /// <summary>
        /// Address of the definition "Name.ConfigId" kept in the plugin's folder.
        /// </summary>
        public static string GetDataSetURI(DataSetTarget Target, Plugin.HandlingInterfaces.PluginInfo Info, string Name, string ConfigId)
        {
            return GetDataSetURI(Target, Info, string.IsNullOrEmpty(ConfigId) ? Name : Name + "." + ConfigId);
        }

        private static string GetPluginFolder(Plugin.HandlingInterfaces.PluginInfo Info)
        {
            return Info == null || string.IsNullOrEmpty(Info.PluginPath) ? GetSharedAssemblyStorageFolder() : Info.PluginPath;
        }

        /// <summary>
        /// Definition ids have three parts, "Company.Plugin.Config": missing parts become
        /// "Default", surplus middle parts are joined with "_" ("A.B.C.D" gives "A.B_C.D").
        /// </summary>
        private static string NormalizeId(string Id)
        {
            List<string> parts = new List<string>((Id ?? string.Empty).Split(new char[] { '.' }, StringSplitOptions.RemoveEmptyEntries));
            while (parts.Count < 3)
                parts.Add("Default");
            if (parts.Count > 3)
                parts = new List<string> { parts[0], string.Join("_", parts.GetRange(1, parts.Count - 2).ToArray()), parts[parts.Count - 1] };
            return string.Join(".", parts.ToArray());
        }

        private static string MakeURI(DataSetTarget Target, string Folder, string Id)
        {
            Id = NormalizeId(Id);
            Folder = Folder ?? string.Empty;
            string basePath = GetInstallationBasePath();
            if (basePath.Length > 0 && Folder.StartsWith(basePath, StringComparison.OrdinalIgnoreCase))
                Folder = Folder.Substring(basePath.Length);
            Folder = Folder.Replace('\\', '/').Trim('/');
            if (Folder.Length == 0)
                Folder = GetSharedAssemblyStorageFolder().Replace('\\', '/');
            return string.Format("{0}://localhost/{1}/{2}", GetScheme(Target), Folder, Id);
        }

        /// <summary>
        /// Cuts the OLE object header that Access puts before the data of a picture field. Data without
        /// the header (its signature 0x15 0x1C), as the program stores a picture itself, stays as it is.
        /// </summary>
        public static byte[] GetOLEFieldWithoutHeader(byte[] Data, int HeaderLength)
        {
            if (Data != null && Data.Length > 1 && (Data[0] != 0x15 || Data[1] != 0x1C))
                return Data;
            if (Data == null || Data.Length <= HeaderLength)
                return null;
            if (HeaderLength <= 0)
                return Data;
            byte[] result = new byte[Data.Length - HeaderLength];
            Array.Copy(Data, HeaderLength, result, 0, result.Length);
            return result;
        }

        /// <summary>
        /// Brings an unchanged or modified row back into the given state.
        /// </summary>
        public static void EnsureRowState(this DataRow Row, DataRowState State)
        {
            if (Row.RowState == State)
                return;
            switch (State)
            {
                case DataRowState.Unchanged:
                    Row.AcceptChanges();
                    break;
                case DataRowState.Added:
                    if (Row.RowState != DataRowState.Unchanged)
                        Row.AcceptChanges();
                    Row.SetAdded();
                    break;
                case DataRowState.Modified:
                    if (Row.RowState != DataRowState.Unchanged)
                        Row.AcceptChanges();
                    Row.SetModified();
                    break;
                case DataRowState.Deleted:
                    Row.Delete();
                    break;
            }
        }

        public delegate bool ContentEqual<T>(T First, T Second);

        /// <summary>
        /// True when both dictionaries hold the same keys with equal values.
        /// </summary>
        public static bool DicEquals<TKey, TValue>(IDictionary<TKey, TValue> First, IDictionary<TKey, TValue> Second, ContentEqual<TValue> Equal)
        {
            if (object.ReferenceEquals(First, Second))
                return true;
            if (First == null || Second == null || First.Count != Second.Count)
                return false;
            foreach (KeyValuePair<TKey, TValue> pair in First)
            {
                TValue other;
                if (!Second.TryGetValue(pair.Key, out other) || !Equal(pair.Value, other))
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Deflates a block of data for a temporary file.
        /// </summary>
        public static byte[] TempCompress(byte[] Data)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                using (DeflateStream ds = new DeflateStream(ms, CompressionMode.Compress, true))
                    ds.Write(Data, 0, Data.Length);
                return ms.ToArray();
            }
        }

        public static byte[] TempDecompress(byte[] Data)
        {
            using (MemoryStream source = new MemoryStream(Data))
            using (DeflateStream ds = new DeflateStream(source, CompressionMode.Decompress))
            using (MemoryStream ms = new MemoryStream())
            {
                ds.CopyTo(ms);
                return ms.ToArray();
            }
        }

        #endregion
    }
}
