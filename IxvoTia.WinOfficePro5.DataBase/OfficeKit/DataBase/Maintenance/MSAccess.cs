using System;
using System.IO;
using ADOX;

using static IxvoTia.OfficeKit.Helpers.OfficeKitHelpers;

namespace IxvoTia.OfficeKit.DataBase.Maintenance
    {
    /// <summary>
    /// Creates empty Jet (Access) database files through ADOX and builds the matching OLE DB
    /// connection strings.
    /// </summary>
    public class MSAccess
        {

        /// <summary>
        /// Each value is written as the number after "Jet OLEDB:Engine Type", so the numbers must
        /// stay as they are.
        /// </summary>
        public enum DbVersions
            {
            /// <summary>
            /// Die Datenbank ist eine Access 2.0 - Datenbank
            /// </summary>
            Access2 = 3,
            /// <summary>
            /// Die Datenbank ist eine Access 97 - Datenbank
            /// </summary>
            Access97 = 4,
            /// <summary>
            /// Die Datenbank ist eine Access 2000 - Datenbank
            /// </summary>
            Access2000 = 5
            }

        public static void CreateEmptyDatabase(string FilePath, string PassWord, DbVersions DbVersion)
            {

            // The file wrapper stays open while ADOX creates the database; what the two true flags
            // do is defined by AllUsersRWFile.
            using (AllUsersRWFile allUsersFile = new AllUsersRWFile(FilePath, true, true))
                {

                string conn = GetConnectionString(FilePath, PassWord, DbVersion, false);
                AdoxCreateClass(conn);

                }

            }

        /// <summary>
        /// Creates the database described by the connection string. A COM catalog is released at
        /// once, so the Jet file lock does not wait for finalization.
        /// </summary>
        private static void AdoxCreateClass(string ConnectionString)
            {

            ADOX.Catalog Db = new ADOX.Catalog();
            Db.Create(ConnectionString);

            if (System.Runtime.InteropServices.Marshal.IsComObject(Db)) System.Runtime.InteropServices.Marshal.ReleaseComObject(Db);

            Db = null;
            GC.Collect();
            Db = null;
            }

        /// <summary>
        /// PassWord must not be null, because its Length is read. An empty password adds no
        /// password part, and the file is then created without one.
        /// </summary>
        public static string GetConnectionString(string FilePath, string PassWord, DbVersions DbVersion, bool OpenExclusiv)
            {
            string conn = String.Empty;
            string passwordPart = String.Empty;
            string exclusivPart = String.Empty;

            if (PassWord.Length > 0)
                {
                // Jet database password
                passwordPart = String.Format("Jet OLEDB:Database Password={0};", PassWord);
                }

            if (OpenExclusiv)
                {
                // Mode=12 is the OLE DB share mode that denies other readers and writers, which
                // opens the file exclusively.
                exclusivPart = String.Format("Mode=12;");
                }

            // Example: Access2000 with password "x" gives "...Engine Type=5;Jet OLEDB:Database
            // Password=x;". The password is inserted without quoting, so a ';' in it would split
            // the string.
            conn = String.Format(@"Provider=Microsoft.Jet.OLEDB.4.0;Data Source={0};Jet OLEDB:Engine Type={1};{2}{3}", FilePath, (int)DbVersion, passwordPart, exclusivPart);
            return conn;
            }

        }
    }
