/*
 * Builds a throwaway data database for tests by calling, through reflection, a plug-in assembly
 * found under the install folder. The constructor creates the file, derives its connection string
 * and runs the structure check. It then stores a finished copy under a name unique to this
 * process, so later instances in the same run copy that file instead of rebuilding it. Open hands
 * out an opened helper on the connection, and Dispose releases lingering handles before it removes
 * the folder.
 */
using System;
using System.IO;
using System.Reflection;
using IxvoTia.OfficeKit.Data;

namespace IxvoTia.Tests.Part005
{
    /// <summary>
    /// A data database made as the first start makes it: 001's DataBaseWinOffice5.CreateDB, then its
    /// CheckStructure through DbStructureUpdateUtil. 001 is a plug-in assembly, loaded from the install
    /// folder as the loader loads it. The first one of a test run is kept and copied for the later ones (the schema
    /// code takes 5-15 s a database).
    /// </summary>
    public sealed class Wo5Database : IDisposable
    {
        /// <summary>
        /// Computed once, when the type is first used, starting from the test's base directory.
        /// </summary>
        public static readonly string InstallDir = FindInstallDir(AppDomain.CurrentDomain.BaseDirectory);

        static string FindInstallDir(string Dir)
        {
            // Walks up one parent at a time until a folder holding the solution file is found. If
            // no ancestor holds it, the walk reaches null and Path.Combine throws.
            while (!File.Exists(Path.Combine(Dir, "IxvoTia.sln")))
                Dir = Path.GetDirectoryName(Dir.TrimEnd(Path.DirectorySeparatorChar));
            return Path.Combine(Dir, "build", "install");
        }

        /// <summary>
        /// A GUID in "N" format (32 hex digits) gives each instance its own folder.
        /// </summary>
        public readonly string Dir = Path.Combine(Path.GetTempPath(), "ixvotia_t5_" + Guid.NewGuid().ToString("N"));
        public readonly string Connection;
        /// <summary>
        /// Takes the first match anywhere below the install folder. It throws
        /// IndexOutOfRangeException if the library is not there.
        /// </summary>
        public readonly Assembly Part001 = Assembly.LoadFrom(Directory.GetFiles(InstallDir, "IxvoTia.WinOfficePro5.DataBase.dll", SearchOption.AllDirectories)[0]);

        public Wo5Database()
        {
            string file = Path.Combine(Dir, "Wo5_Daten.lw");
            Type wo5 = Type("IxvoTia.OfficeKit.DataBase.Maintenance.DataBaseWinOffice5");
            Type access = Type("IxvoTia.OfficeKit.DataBase.Maintenance.MSAccess");
            // Process ID plus start time ties the cached copy to this test process, so a later run
            // that reuses the same ID does not pick up a stale file.
            string made = Path.Combine(Path.GetTempPath(), "ixvotia_t5_made_" + System.Diagnostics.Process.GetCurrentProcess().Id + "_" + System.Diagnostics.Process.GetCurrentProcess().StartTime.Ticks + ".lw");
            Directory.CreateDirectory(Dir);
            if (File.Exists(made)) File.Copy(made, file);
            else wo5.GetMethod("CreateDB").Invoke(null, new object[] { file, DataBaseTypes.Access2000, "" });
            // Needed in both branches, since it depends only on the file path.
            Connection = (string)access.GetMethod("GetConnectionString").Invoke(null,
                new object[] { file, "", Enum.Parse(access.GetNestedType("DbVersions"), "Access2000"), false });
            // A copied file already has its structure, so the check is skipped.
            if (File.Exists(made)) return;
            using (IDbAccessHelpers db = Open())
                Static(wo5, "CheckStructure", db, Activator.CreateInstance(Type("IxvoTia.WinOfficePro5.DataBase.DbStructureUpdateUtil"), true), new object[0]);
            // Writing to ".part" and then moving means the finished name only ever refers to a
            // complete copy.
            File.Copy(file, made + ".part", true);
            File.Move(made + ".part", made);
        }

        public Type Type(string Name)
        {
            // With throwOnError true, a wrong name throws instead of returning null.
            return Part001.GetType(Name, true);
        }

        /// <summary>Calls an internal static method of 001, unwrapping its exception.</summary>
        public static object Static(Type Owner, string Method, params object[] Args)
        {
            try
            {
                return Owner.GetMethod(Method, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).Invoke(null, Args);
            }
            catch (TargetInvocationException ex)
            {
                // Callers, and Assert.Throws in particular, see the invoked method's own exception
                // rather than the reflection wrapper.
                throw ex.InnerException;
            }
        }

        public IDbAccessHelpers Open()
        {
            // The caller owns the returned helper and must dispose it.
            IDbAccessHelpers db = DbAccessHelpers.New("Part005", Connection, DataBaseTypes.Access2000);
            db.Open();
            return db;
        }

        public void Dispose()
        {
            // Collecting and running finalizers first releases file handles of unreferenced
            // database objects before the delete. An IOException from a still-locked file is
            // ignored, and the cached copy in the temp folder is left in place.
            GC.Collect();
            GC.WaitForPendingFinalizers();
            try { Directory.Delete(Dir, true); } catch (IOException) { }
        }
    }
}
