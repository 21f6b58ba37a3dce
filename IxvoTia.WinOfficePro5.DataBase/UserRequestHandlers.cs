/*
 * Handles user requests for database work. It creates the user and data database files, runs the
 * two migrations through Import and reports each outcome in a message box. It also turns a local
 * folder into a network share and shows file and folder pickers that can turn a mapped-drive path
 * into a UNC path through WNetGetUniversalName. Both creation methods follow one pattern: create
 * the file, build a connection string only for the Access 2000 types, open a helper, check the
 * structure and close the helper in a finally block. The migration handlers switch off progress
 * feedback before showing their final box.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;
using System.Security.AccessControl;
using IxvoTia.OfficeKit.Data;
using IxvoTia.OfficeKit.Helpers;
using IxvoTia.OfficeKit.DataBase.Maintenance;
using IxvoTia.OfficeKit.DataBase.Migration;
using static IxvoTia.OfficeKit.Helpers.OperationThread;
using System.Runtime.InteropServices;
using System.Reflection;

namespace IxvoTia.WinOfficePro5.DataBase
{
    internal static class UserRequestHandlers
	{
        /// <summary>
        /// In synchronisierten Kontext
        /// </summary>
        internal delegate string CreateDbBackgroundCall(IOperationFeedback Feedback, string DbPath, DataBaseTypes DbType, string Password);

        /// <summary>
        /// In synchronisierten Kontext
        /// </summary>
        internal delegate string MigrateDb4BackgroundCall(IOperationFeedback Feedback, string oldDb, string newDb, string Password, DataBaseTypes DbType, string oldIniFile);

        /// <summary>
        /// In synchronisierten Kontext
        /// </summary>
        internal delegate string MigrateDb5BackgroundCall(IOperationFeedback Feedback, string oldDb, string newDb);

		/// <summary>
		/// Creates the user database file, then opens it and brings its structure up to date.
		/// Returns the connection string, or null for types other than (MS)Access2000.
		/// </summary>
		internal static string CreateNewUserDB(IOperationFeedback Feedback, string BenutzerDbPfad, DataBaseTypes DbType, string Password)
		{
			// The file is created before the connection string is built, because the helper below
			// opens this file.
			DataBaseWinOffice5Benutzer.CreateDB(BenutzerDbPfad, DbType, Password);

			// Only (MS)Access2000 yields a connection string; for the other types connn stays null
			// and is both used for the helper below and returned as null.
			string connn = null;
			switch(DbType)
			{
				case DataBaseTypes.Access2000:
				case DataBaseTypes.MSAccess2000:
					connn = MSAccess.GetConnectionString(BenutzerDbPfad, Password, MSAccess.DbVersions.Access2000, false);
					break;
				case DataBaseTypes.MSAccess2003:
					break;
				case DataBaseTypes.MSAccess2007:
					break;
			}

			using (IDbAccessHelpers dbX = DbAccessHelpers.New("DbMig_cNewUserDb", connn, DbType))
			{
				// The result of Open is passed back to Close in the finally block, so the close
				// happens even when the structure check throws.
				bool wasOpen = dbX.Open();
				try
				{
                    if (Feedback != null)
                    {
                        // The subscription follows Open, so messages raised while opening are not
                        // forwarded to Feedback.
                        dbX.Message += new DbAccessHelpers.DbAccessMessageHandler(Feedback.SendMessageHandler);
                    }
					// The user database gets only a structure check; unlike the data database, no
					// inserts run here.
					DataBaseWinOffice5Benutzer.CheckStructure(dbX, new DbStructureUpdateUtil());
				}
				finally
				{
					dbX.Close(wasOpen);
				}
			}
			return connn;
		}

        /// <summary>
        /// Creates the data database file and brings its structure up to date, then runs the Pre
        /// and Post_WithoutMigration inserts. It returns the connection string, which is null for
        /// types other than (MS)Access2000.
        /// </summary>
        internal static string CreateNewDatenDB(IOperationFeedback Feedback, string DatenDbPfad, DataBaseTypes DbType, string Password)
		{
			DataBaseWinOffice5.CreateDB(DatenDbPfad, DbType, Password);
			string connn = null;
			switch(DbType)
			{
				case DataBaseTypes.Access2000:
				case DataBaseTypes.MSAccess2000:
					connn = MSAccess.GetConnectionString(DatenDbPfad, Password, MSAccess.DbVersions.Access2000, false);
					break;
				case DataBaseTypes.MSAccess2003:
					break;
				case DataBaseTypes.MSAccess2007:
					break;
			}

			using (IDbAccessHelpers dbX = DbAccessHelpers.New("DbMig_cNewDataDb", connn, DbType))
			{
				bool wasOpen = dbX.Open();
				try
				{
                    if (Feedback != null)
                    {
                        dbX.Message += new DbAccessHelpers.DbAccessMessageHandler(Feedback.SendMessageHandler);
                    }

                    IDataBaseUtil xUtil = new DbStructureUpdateUtil();

					// The structure is checked first, so the inserts that follow find their
					// tables. Pre inserts then run before Post_WithoutMigration, all through the
					// same util instance.
					DataBaseWinOffice5.CheckStructure(dbX, xUtil);
                    DataBaseWinOffice5.Inserts(dbX, xUtil, DataBaseWinOffice5.Insertpoint.Pre);
                    DataBaseWinOffice5.Inserts(dbX, xUtil, DataBaseWinOffice5.Insertpoint.Post_WithoutMigration);
				}
				finally
				{
					dbX.Close(wasOpen);
				}
			}
			return connn;
		}

        /// <summary>
        /// Von Wo pro 4 => 5
        /// </summary>
        internal static string Migrate4DataBase(IOperationFeedback Feedback, string oldDb, string newDb, string Password, DataBaseTypes DbType, string oldIniFile)
		{
			string ConnString = null;
            //has to be set before setting valuse to the real status during the migration
            bool LogoNeedsNewInsert = false;

			// Only (MS)Access2000 is migrated; any other type throws before any import work starts.
			switch (DbType)
			{
				case DataBaseTypes.Access2000:
				case DataBaseTypes.MSAccess2000:
					// True also covers a target that already existed. In that case nothing is
					// imported, ConnString stays null and the success box is still shown.
					if (Import.WinOffice4xToMSAccess2000(Feedback, oldDb, newDb, Password, out ConnString, oldIniFile, out LogoNeedsNewInsert))
					{
                        if (Feedback != null)
                        {
                            // Main and sub progress feedback are switched off before the modal
                            // result box; after a failed import they stay on.
                            Feedback.UseMainProcesseFeedback = false;
                            Feedback.UseSubProcesseFeedback = false;
                        }

						// The flag is set by the migration stage and selects the warning box that
						// asks the user to add the logo again.
						if (LogoNeedsNewInsert)
						{
							MessageBox.Show("Die alten Daten wurden importiert." + Environment.NewLine + "Die alten Logo-Dateien konnten leider nicht übernommen werden!" + Environment.NewLine + Environment.NewLine + "Bitte fügen Sie das Logo wieder bei den Eigenen Daten ein.", "Datenübernahme", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
						}
						else
						{
							MessageBox.Show("Die alten Daten wurden importiert.", "Datenübernahme", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
						}
					}
					else
					{
						MessageBox.Show("Es ist ein Fehler bei dem Import der alten Daten aufgetreten", "Fehler", MessageBoxButtons.OK, MessageBoxIcon.Hand);
					}
					break;
				case DataBaseTypes.MSAccess2003:
				case DataBaseTypes.MSAccess2007:
				default:
					throw new NotSupportedException(DbType.ToString());
			}
			return ConnString;
		}

        /// <summary>
        /// Von Wo pro 5 => 5a
        /// </summary>
        internal static string Migrate5DataBase(IOperationFeedback Feedback, string oldDb, string newDb)
		{
			string ConnString = null;
            // A true result also covers an existing target, which leaves ConnString null.
            if (Import.WinOffice5ToWinOffice51(Feedback, oldDb, newDb, out ConnString))
            {
                if (Feedback != null)
                {
                    Feedback.UseMainProcesseFeedback = false;
                    Feedback.UseSubProcesseFeedback = false;
                }

                MessageBox.Show("Die alten Daten wurden importiert.", "Datenübernahme", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
            else
            {
                MessageBox.Show("Es ist ein Fehler bei dem Import der alten Daten aufgetreten", "Fehler", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
			// Null when the target existed beforehand or when the repair failed, and otherwise the
			// repaired copy's connection string.
			return ConnString;
		}

        #region NetworkShare

        /// <summary>
        /// Makes sure a folder on a local drive is reachable as a network share, and rewrites
        /// dirName to \\machine\share when it is. Returns true when the path's root is not one of
        /// the logical drives, for example a UNC path, or when the folder is already shared or has
        /// just been shared. Returns false when the user declines or sharing fails.
        /// </summary>
        public static bool SetDirAs_NetShare(ref string dirName, string shareName, string shareDesc)
        {
            DirectoryInfo dir = new DirectoryInfo(dirName);

            if (dir.Root == null)
            {
                return false;
            }

            List<string> drives = new List<string>(Directory.GetLogicalDrives());
            // Shares on the local machine are listed (null server) before the drive test, even
            // when the result is not needed.
            NetworkHelpers.SHARE_INFO_2[] shares = NetworkHelpers.AdminEnumNetShares(null);

            // Logical drives come as roots like "C:\", so a path is treated as local when its root
            // matches one of them, ignoring case.
            if (drives.Exists(d => string.Equals(d, dir.Root.FullName, StringComparison.OrdinalIgnoreCase)))
            {
                bool isShared = false;
                foreach (NetworkHelpers.SHARE_INFO_2 shi in shares)
                {
                    if (!string.IsNullOrEmpty(shi.shi2_path))
                    {
                        DirectoryInfo _dir = new DirectoryInfo(shi.shi2_path);
                        // Full paths are compared ignoring case and a trailing backslash.
                        if (string.Equals(dir.FullName.TrimEnd('\\'), _dir.FullName.TrimEnd('\\'), StringComparison.OrdinalIgnoreCase))
                        {
                            isShared = true;
                            // Only an exact folder match counts. For example, a folder C:\Data\
                            // matches a share whose path is C:\Data, and dirName becomes
                            // \\<machine>\<share name>; a subfolder of a shared folder does not
                            // match.
                            dirName = string.Format(@"\\{0}\{1}", Environment.MachineName, shi.shi2_netname);
                            break;
                        }
                    }
                }

                if (!isShared)
                {
                    // In the format string, {0} is a line break, {1} the full path and {2} the
                    // proposed share name. No ends the method with false, so the caller can let
                    // the user pick another folder.
                    DialogResult res = MessageBox.Show(string.Format("Das Verzeichnis{0}{1}{0}ist ein lokales Verzeichnis und keine Netzwerkfreigabe!{0}{0}Wollen Sie das Verzeichnis jetzt freigeben?{0}{0}[JA] Freigabe als '{2}'{0}[NEIN] Ein anderes Verzeichnis auswählen", System.Environment.NewLine, dir.FullName, shareName), "Server Installation", MessageBoxButtons.YesNo, MessageBoxIcon.Warning);
                    if (res == DialogResult.Yes)
                    {
                        if (!dir.Exists)
                        {
                            // The folder is created first, because a share needs an existing path.
                            dir.Create();
                        }
                        if (!NetworkHelpers.AddNetShare(dir.FullName, shareName, shareDesc))
                        {
                            MessageBox.Show("Die Freigabe ist fehlgeschlagen!", "Netzwerkfreigabe", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        }
                        else
                        {
                            string shareUNC = string.Format(@"\\{0}\{1}", Environment.MachineName, shareName);
                            //Problem: Wenn Share auf Netlogon erstellt wird, geht die Software erst mal davon aus, dass die Freigabe klappt (Aber beachtet: wer mehr als 2000 Shares hat wird wohl besser jemanden einstellen, der die verwaltet)
                            if (!Directory.Exists(shareUNC))
                            {
                                MessageBox.Show("Die Freigabe ist fehlgeschlagen!", "Netzwerkfreigabe", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            }
                            else
                            {
                                // dirName is changed only after the UNC path has been seen to
                                // exist.
                                dirName = shareUNC;
                                return true;
                            }
                        }
                    }
                    return false;
                }
            }
            // Reached for non-local roots and for folders that were already shared, where dirName
            // has already been rewritten.
            return true;
        }

        /// <summary>
        /// Typsicherer Aufruf von WNetGetUniversalName
        /// http://www.pinvoke.net/default.aspx/mpr.WNetGetUniversalName
        /// 
        /// mpr.dll not existing on Win64 before Vista / Server 2003
        /// </summary>
        /// <param name="lpLocalPath"></param>
        /// <returns></returns>
        [DllImport("mpr.dll")]
        [return: MarshalAs(UnmanagedType.U4)]
        private static extern int WNetGetUniversalName(string lpLocalPath, uint dwInfoLevel, IntPtr lpBuffer, ref UInt32 lpBufferSize);

        /// <summary>
        /// Rückgabetyp von WNetGetUniversalName
        /// </summary>
        [Serializable, StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private class MyUNC
        {
            /// <summary>
            /// PtrToStructure fills these fields in declaration order from the start of the buffer,
            /// so their order must not change; callers read only UniversalName.
            /// </summary>
            [MarshalAs(UnmanagedType.LPStr)]
            public string UniversalName;
            [MarshalAs(UnmanagedType.LPStr)]
            public string ConnectionName;
            [MarshalAs(UnmanagedType.LPStr)]
            public string RemainingPath;
        }


        /// <summary>
        /// Shows a single-file open dialog for an existing file and returns its path, or null on
        /// cancel. With returnUNC it tries to turn the path into a UNC name and keeps the local
        /// path whenever the lookup does not succeed.
        /// </summary>
        internal static string SelectFile(string Header, string Filter, string InitDirectory, bool returnUNC)
        {
            using (OpenFileDialog d = new OpenFileDialog())
            {
                // RestoreDirectory puts the process's current directory back after the dialog, so
                // later relative paths are not affected by browsing.
                d.RestoreDirectory = true;
                d.Multiselect = false;
                if (!string.IsNullOrEmpty(InitDirectory))
                {
                    d.InitialDirectory = InitDirectory;
                }
                d.Title = Header;
                d.Filter = Filter;
                d.CheckFileExists = true;

                if (DialogResult.OK == d.ShowDialog())
                {
                    string filename = d.FileName;

                    if (returnUNC)
                    {
                        // With a debugger attached, execution halts here each time a UNC
                        // conversion is requested.
                        if (System.Diagnostics.Debugger.IsAttached)
                        {
                            System.Diagnostics.Debugger.Break();
                        }
                        //converting a mapped drive path to UNC
                        uint ucchBuff = 2000;
                        // The buffer holds 2000 bytes, and that same count is passed by reference
                        // as its size.
                        IntPtr buffer = Marshal.AllocHGlobal((int)ucchBuff);

                        // Info level 2 asks for a remote-name block; its first field is read here
                        // through MyUNC. Where there is no mpr.dll (Mono) the lookup fails too.
                        int connectedStatus;
                        try
                        {
                            connectedStatus = WNetGetUniversalName(d.FileName, 2, buffer, ref ucchBuff);
                        }
                        catch (DllNotFoundException)
                        {
                            // A missing DLL is turned into a nonzero status, so the local path is
                            // returned instead of an exception.
                            connectedStatus = -1;
                        }
                        // Any nonzero status, such as a path on a local disk that is not a mapped
                        // drive, leaves filename as the dialog's path.
                        if (connectedStatus == 0)
                        {
                            MyUNC _mun = new MyUNC();
                            Marshal.PtrToStructure(buffer, _mun);
                            filename = _mun.UniversalName;
                        }
                        Marshal.FreeHGlobal(buffer);
                    }

                    return filename;
                }
                return null;
            }
        }

        /// <summary>
        /// Used only when selectNetwork is set. The value is cast to Environment.SpecialFolder and
        /// written into the dialog's root folder.
        /// </summary>
        private const int CSIDL_NETWORK = 0x12;

        /// <summary>
        /// Shows a folder dialog and returns the chosen path, or null on cancel. With returnUNC it
        /// tries the same UNC conversion as SelectFile. With selectNetwork it roots the dialog at
        /// the network folder.
        /// </summary>
        internal static string SelectFolder(string description, string selectedPath, bool returnUNC, bool selectNetwork = false)
        {
            using (FolderBrowserDialog d = new FolderBrowserDialog())
            {
                d.ShowNewFolderButton = true;
                d.Description = description;
                d.SelectedPath = selectedPath;

                if (selectNetwork)
                {
                    Type t = d.GetType();
                    // This relies on the dialog class having a private instance field named
                    // rootFolder. If GetField returns null, the SetValue call fails before the
                    // dialog is shown.
                    FieldInfo fi = t.GetField("rootFolder", BindingFlags.NonPublic | BindingFlags.Instance);
                    fi.SetValue(d, (Environment.SpecialFolder)CSIDL_NETWORK);
                }

                if (DialogResult.OK == d.ShowDialog())
                {
                    string filename = d.SelectedPath;

                    // The lookup uses this copy of the selected path; filename changes only on
                    // success.
                    string drive = d.SelectedPath;

                    if (returnUNC)
                    {
                        // The size is 2000 times the marshaled size of Char, and it is passed by
                        // reference as the buffer size.
                        uint dllmaxlen = (uint)(2000 * Marshal.SizeOf(typeof(Char)));
                        IntPtr buffer = Marshal.AllocHGlobal((int)dllmaxlen);

                        try
                        {
                            // Only success replaces the path. The listed error codes and any
                            // unlisted status keep the local path. A missing DLL is not caught
                            // here, so its exception propagates after the buffer is freed.
                            switch ((IxvoTia.OfficeKit.Helpers.NetworkHelpers.NET_API_STATUS)WNetGetUniversalName(drive, 2, buffer, ref dllmaxlen))
                            {
                                case NetworkHelpers.NET_API_STATUS.NERR_Success:
                                    MyUNC _mun = new MyUNC();
                                    Marshal.PtrToStructure(buffer, _mun);
                                    filename = _mun.UniversalName;
                                    break;
                                case NetworkHelpers.NET_API_STATUS.ERROR_MORE_DATA:
                                    break;
                                case NetworkHelpers.NET_API_STATUS.ERROR_NOT_CONNECTED:
                                    break;
                                case NetworkHelpers.NET_API_STATUS.ERROR_NO_NET_OR_BAD_PATH:
                                    break;
                            }
                        }
                        finally
                        {
                            // The finally block frees the unmanaged buffer on every path,
                            // including an exception from the native call.
                            Marshal.FreeHGlobal(buffer);
                        }
                    }

                    return filename;
                }
                return null;
            }
        }

        #endregion NetworkShare
    }
}
