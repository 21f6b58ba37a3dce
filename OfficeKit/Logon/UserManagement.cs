#define TRACE

using System;
using System.Collections;
using System.Collections. Generic;
using System.Diagnostics;
using System.Data;
using System.Data. Common;
using System.IO;
using System.Reflection;
using System.Runtime.Remoting;
using System.Runtime.Remoting. Lifetime;
using System.Runtime.Remoting.Services;
using System.Security.Cryptography;
using System.Security. Principal;
using System.Security.AccessControl;
using System.Threading;

using System.Windows.Forms;
using IxvoTia.OfficeKit;
using IxvoTia.OfficeKit.Data;
using IxvoTia.OfficeKit.ErrorHandling;
using IxvoTia.OfficeKit.Helpers;
using IxvoTia.OfficeKit.Logon.NetworkSharing;
using IxvoTia.OfficeKit.Memento;
using IxvoTia.OfficeKit.RemoteLoader;
using IxvoTia.OfficeKit.Remoting;
using IxvoTia.OfficeKit.Security;
using IxvoTia.InstallKeyHandling;
using IxvoTia.Machine;
using Constants = IxvoTia.Wo5.Constants.Wo5Consts;

using SimmoTech.Utils.Serialization;

namespace IxvoTia.OfficeKit.Logon
{
    internal class UserManagement : IMementoOwner, IUserManagementCallback
    {
        /// <summary>
        /// The {0} placeholder is filled by GetUsers with the number of logon names to offer.
        /// Ordering by ID here means TOP keeps the lowest IDs, and GetUsers re-sorts the survivors
        /// by NickName afterwards. Example: a count of 3 lists only the three accounts with the
        /// smallest AuthentifizierungID.
        /// </summary>
        private const string GetAvailableUsers = @"SELECT TOP {0} TAuthentifizierung.AuthentifizierungID, TAuthentifizierung.NickName FROM TAuthentifizierung ORDER BY TAuthentifizierung.AuthentifizierungID";
        /// <summary>
        /// ValidateUser reads row 0 of this result and compares its PWDHash bytes with a hash of
        /// the entered password keyed by the company key.
        /// </summary>
        private const string GetAuthenticationInfo = "SELECT PWDHash FROM TAuthentifizierung WHERE AuthentifizierungID=@ID";
        private const string GetAvailableComputerProfiles = "SELECT TComputerProfil.ComputerProfilID, TComputerProfil.Bezeichnung FROM TComputerComputerProfil, TComputer, TComputerProfil WHERE ( TComputerComputerProfil.ComputerID = TComputer.ComputerID AND TComputerComputerProfil.ComputerProfilID = TComputerProfil.ComputerProfilID) AND ((TComputer.Bezeichnung = @CN) AND (TComputer.IdentityCode = @CI)) ORDER BY TComputerProfil.Bezeichnung";
        /// <summary>
        /// Second lookup, used only when the first yields no rows. A TComputerFirstLoginLog entry
        /// for this name and identity that has CheckedByAdmin set redirects the machine to the
        /// profiles of the computer in ComputerID_redirect. TComputerProfil.* supplies the
        /// ComputerProfilID and Bezeichnung columns the caller reads.
        /// </summary>
        private const string GetComputerProfileRedirect = "SELECT TComputerProfil.* FROM TComputerFirstLoginLog, TComputer, TComputerComputerProfil, TComputerProfil WHERE ( TComputerFirstLoginLog.ComputerID_redirect = TComputer.ComputerID AND TComputerComputerProfil.ComputerID = TComputer.ComputerID AND TComputerComputerProfil.ComputerProfilID = TComputerProfil.ComputerProfilID ) AND (( TComputerFirstLoginLog.CheckedByAdmin = True AND TComputerFirstLoginLog.Bezeichnung = @CN AND TComputerFirstLoginLog.IdentityCode = @CI ))";
        private const string GetUnknownComputerProfiles = "SELECT TComputerProfil.ComputerProfilID, TComputerProfil.Bezeichnung FROM TComputerComputerProfil, TComputer, TComputerProfil WHERE ( TComputerComputerProfil.ComputerID = TComputer.ComputerID AND TComputerComputerProfil.ComputerProfilID = TComputerProfil.ComputerProfilID) AND (( TComputer.ComputerID = @CP )) ORDER BY TComputerProfil.Bezeichnung";
        /// <summary>
        /// Databases the authenticated user may reach through connections of the chosen computer
        /// profile. SelectDb fills {0} with 3 or with the license's MandantenCount. Ordering by ID
        /// decides which rows survive the TOP before SelectDb sorts them by name.
        /// </summary>
        private const string GetAvailableDbs = "SELECT TOP {0} TDataBase.DataBaseID, TDataBase.Bezeichnung FROM TDataBasesForAuthentifizierung, TDataBase, TConnection, TComputerProfilConnections WHERE ( TDataBasesForAuthentifizierung.DataBaseID = TDataBase.DataBaseID AND TConnection.DataBaseID = TDataBase.DataBaseID AND TComputerProfilConnections.ConnectionID = TConnection.ConnectionID ) AND (( TComputerProfilConnections.ComputerProfilID = @CP AND TDataBasesForAuthentifizierung.AuthentifizierungID = @ID )) ORDER BY TDataBase.DataBaseID";
        /// <summary>
        /// Yields Name, Provider and ConnectionString for the chosen profile and database.
        /// SetPrincipal reads only row 0 and parses Provider as a DataBaseTypes name.
        /// </summary>
        private const string GetConnection = "SELECT TDataBase.Bezeichnung AS Name, TDataBase.DbProvider AS Provider, TConnection.ConnectionString FROM (TDataBase INNER JOIN TConnection ON TDataBase.DataBaseID = TConnection.DataBaseID) INNER JOIN TComputerProfilConnections ON TConnection.ConnectionID = TComputerProfilConnections.ConnectionID WHERE (((TComputerProfilConnections.ComputerProfilID)=@CP) AND ((TDataBase.DataBaseID)=@DB));";
        /// <summary>
        /// Joins the login to its person data and skips users flagged Geloescht; SetPrincipal
        /// substitutes a placeholder row when nothing comes back.
        /// </summary>
        private const string GetUserInfo = "SELECT TAuthentifizierung.BenutzerID, TAuthentifizierung.NickName, TBenutzer.VorName, TBenutzer.NachName, TBenutzer.Abteilung, TBenutzer.Email, TBenutzer.Telefon, TBenutzer.Signatur FROM TAuthentifizierung, TBenutzer WHERE ( TAuthentifizierung.BenutzerID = TBenutzer.BenutzerID ) AND (( TAuthentifizierung.AuthentifizierungID = @ID AND TBenutzer.Geloescht = False ))";

        const int minPoolSize = 0;
        const int maxPoolSize = 5;

        /// <summary>
        /// Logon name entry handed to the LogonCallback; its ID is the AuthentifizierungID that
        /// ValidateUser expects.
        /// </summary>
        public sealed class NickName : IdAndName
        {
            public NickName(Int32 ID, String NickName)
                : base(ID, NickName)
            { }
        }

        /// <summary>
        /// Profile entry offered to ComputerProfileSelectCallback; only an instance that the
        /// offered list contains is accepted back.
        /// </summary>
        public sealed class ComputerProfile : IdAndName
        {
            public ComputerProfile(Int32 ID, String ProfileName)
                : base(ID, ProfileName)
            { }
        }

        /// <summary>
        /// Database entry offered to DbSelectCallback; SelectDb accepts the callback's answer only
        /// when the offered list contains it.
        /// </summary>
        public sealed class DataBase : IdAndName
        {
            public DataBase(Int32 ID, String DataBaseName)
                : base(ID, DataBaseName)
            { }
        }

        /// <summary>
        /// Progress of one logon. Each step id stays -1 until its step succeeds, and the flags
        /// below let later steps refuse to run before earlier ones. Example: SelectDb returns false
        /// while activeComputerProfile is still -1.
        /// </summary>
        private sealed class LogonSession
        {
            /// <summary>
            /// User-database access for this logon. SetPrincipal replaces it, through
            /// ValidateLicense, with a freshly loaded Info after the stored license may have
            /// changed.
            /// </summary>
            public UserManagement.Info Db;
            public Int32 AuthenticationId = -1;
            public Int32 activeComputerProfile = -1;
            public Int32 SelectedDataBase = -1;

            /// <summary>
            /// Counts ValidateUser calls, successful or not. PasswordTryAllowed and ValidateUser
            /// throw once it exceeds 3, so four attempts are possible.
            /// </summary>
            public Int32 LogonTries = 0;

            public LogonSession(UserManagement.Info DataBaseAccess)
            {
                this.Db = DataBaseAccess;
            }

            public Boolean Authenticated
            {
                get { return AuthenticationId != -1; }
            }

            public Boolean ComputerProfileChecked
            {
                get { return activeComputerProfile != -1; }
            }

            public Boolean DataBaseSelected
            {
                get { return SelectedDataBase != -1; }
            }

            /// <summary>
            /// Resets all step ids and disposes the database helper. Afterwards Db is null, so the
            /// session cannot be used again, and Logon drops its reference right after calling
            /// this.
            /// </summary>
            internal void Clean()
            {
                AuthenticationId = -1;
                activeComputerProfile = -1;
                SelectedDataBase = -1;
                Db.Db.Dispose();
                Db.Db = null;
                Db = null;
            }

        }

        /// <summary>
        /// Thrown by the step methods when there is no session, when a required earlier step is
        /// missing, or when the retry limit is reached. Logon catches it from the callback and
        /// shows a failed-logon message instead of an error report.
        /// </summary>
        public sealed class LogonFailedException : Exception
        {
            public LogonFailedException() : base("Logon failed!") { }
        }

        const String ALL = "<all>";
        /// <summary>
        /// Receives the logon names from GetUsers and returns whether the logon succeeded; any
        /// exception it throws goes into Logon's failure handling.
        /// </summary>
        public delegate Boolean LogonCallback(List<UserManagement.NickName> Users);
        /// <summary>
        /// Called only when more than one profile is available. Returning null, or an entry that is
        /// not in the list, makes SelectComputerProfile return false.
        /// </summary>
        public delegate ComputerProfile ComputerProfileSelectCallback(List<ComputerProfile> ComputerProfiles);
        /// <summary>
        /// Called only when more than one database is offered. An answer outside the list,
        /// including null, makes SelectDb return false.
        /// </summary>
        public delegate DataBase DbSelectCallback(List<DataBase> DataBases);

        private sealed class RightsDictionary : Dictionary<String, RightsList> { }
        private sealed class RightsList : List<UserAccessRights.RightDb>
        {
            public RightsList()
            { }

            public RightsList(int capacity)
                : base(capacity)
            { }

            public RightsList(RightsList GrantedGlobalScope)
                : base(GrantedGlobalScope)
            { }
        }

        /// <summary>
        /// Memento with the encrypted Users.info contents. Null means nothing is loaded yet, or
        /// that a license or first-start step was cancelled; GetDbAccess treats null as a reason to
        /// stop.
        /// </summary>
        private InitInfo UserInfo = null;
        internal UserManagement() { }

        /// <summary>
        /// Threshold used in SystemIdentityInsecure. With at least this many matching machine-hash
        /// copies the stored data is still returned after a warning; with fewer it is rejected.
        /// </summary>
        const int FrameworkMinimalMatches = 3;

        #region InitInfo serialization
        /// <summary>
        /// Hands out the live InitInfo reference, so SerializeState writes whatever UserInfo holds
        /// at that moment.
        /// </summary>
        public IMemento GetState()
        {
            return UserInfo;
        }

        /// <summary>
        /// Only an InitInfo is accepted; anything else, including null from a failed read, returns
        /// false and leaves UserInfo as it was. The previous memento is detached first, so its
        /// later notifications are not taken for the current one. The level is then reapplied
        /// through SetSecurityLevel, which raises it to at least 4 before the memento clamps it.
        /// Only after that is this object hooked in as the callback.
        /// </summary>
        public Boolean SetState(IMemento State)
        {
            InitInfo II = State as InitInfo;
            if (II == null)
                return false;

            if (UserInfo != null)
                UserInfo.Callback = null;

            UserInfo = II;
            SetSecurityLevel(GetSecurityLevel());
            II.Callback = this;

            return true;
        }

        /// <summary>
        /// Writes the current memento to the given file inside an AllUsersRWFile scope. Any
        /// exception is only traced as a warning, so the previous file stays in place.
        /// </summary>
        public void SerializeState(String Path)
        {
            try
            {
                {   // using block to save AllUsers RWFile-Info
                    // may not affect user settings precedence over machine settings (service machine as User change!)
                    using (new OfficeKitHelpers.AllUsersRWFile(Path))
                    {
                        GetState().SerializeToDisk(Path);
                    }
                }
            }
            catch (Exception x)
            {
                if (Loader.PublicTrace.TraceWarning)
                    Trace.TraceWarning("Anmelde-Informationen können nicht erneuert werden:"
                       + Environment.NewLine + x.Message);
            }
        }

        /// <summary>
        /// Passes whatever the deserializer returns to SetState. A result that is not an InitInfo
        /// yields false and keeps the current state.
        /// </summary>
        public Boolean DeserializeState(String Path)
        {
            return SetState(Memento.Memento.Deserializer.FromDisk(Path, false));
        }

        /// <summary>
        /// Location of Users.info in the application data folder. An administrator, or any account
        /// once the file exists, gets the full path. Full-control rights are added on the folder
        /// when EnsureDirectoryExists succeeds or when the file is still missing. A
        /// non-administrator without an existing file triggers EnsureAdminForFirstStart and gets
        /// null, which File.Exists reports as a missing file.
        /// </summary>
        internal static String path
        {
            get
            {
                String p = OfficeKitHelpers.GetApplicationDataPath(Constants.PrgSectionBase);
                String f = Path.Combine(p, "Users.info");

                if (FrameworkSecurityHelper.IsWindowsAdministrator()
                  ||
                    File.Exists(f)
                    )
                {   // wir haben Verantwortung für das Verzeichnis, ergo erzeugen wir es als Admin!
                    // will auch den Verschlüsselungsschlüssel dort ablegen!
                    if (OfficeKitHelpers.EnsureDirectoryExists(p))
                    {   // also ist GRUNDSÄTZLICH jeder änderbar dort - so muß es auch sein
                        // denn es muß immer die neue Version der User-Info-Files ankommen!
                        OfficeKitHelpers.AddDirectorySecurity(p,
                            FileSystemRights.FullControl,
                            AccessControlType.Allow);
                    }
                    else if (!File.Exists(f))
                    {
                        OfficeKitHelpers.AddDirectorySecurity(p,
                            FileSystemRights.FullControl,
                            AccessControlType.Allow);
                    }
                    return f;
                }
                else
                {
                    FirstStartTools.EnsureAdminForFirstStart();
                    return null;
                }
            }
        }

        private void SerializeState()
        {
            SerializeState(path);
        }

        private Boolean DeserializeState()
        {
            return DeserializeState(path);
        }

        #endregion

        /// <summary>
        /// Set once this process has created fresh user-management info through the first-start
        /// dialog. With no license present, it widens the user and database lists to 3 entries. It
        /// also blocks the later local license write in the InitInfo overload and skips the
        /// post-logout backup check.
        /// </summary>
        Boolean SetUserManagementDataBaseDONE = false;
        UserManagement.LogonSession Session;
        /// <summary>
        /// When set, SetPrincipal offers to distribute or store LicenseBlob, or to fetch an online
        /// license, after logon. It is set by a first start or license change that produced a new
        /// blob, and by the SHAREINSTALLERNET and CHANGELICENSEINFONET start modes.
        /// </summary>
        Boolean DoAdminNetworkShare;
        /// <summary>
        /// License bytes obtained during this run and waiting for SetPrincipal; a non-null value
        /// also makes GetDbAccess demand a valid license.
        /// </summary>
        Byte[] LicenseBlob;

        /// <summary>
        /// Default call: full first-start creation of the user-management info, not a license-only
        /// change.
        /// </summary>
        private void SetUserManagementDataBase()
        {
            SetUserManagementDataBase(false, false, false);
        }

        /// <summary>
        /// Fetches an online license only under three conditions: the version supports it, the user
        /// holds the global ManageBasics right, and IsAdminTestWithRestartOption (which asks about
        /// restarting as administrator) returns true. The downloaded bytes are wrapped in a
        /// LicenseInfo without extra info and passed on in serialized form.
        /// </summary>
        private void ChangeLicenseInfoNET(RightFlagDictionary Rights)
        {
            if (OfficeKitConsts.Supports(OfficeKitConsts.SoftwareVersionSwitches.CanChangeLicenseInfoViaNetwork)
                && UserAccessRights.HasUserRight(Rights,
                    UserAccessRights.StandardScopes.Global,
                    UserAccessRights.Right.ManageBasics)
                && FirstStartTools.IsAdminTestWithRestartOption(
                    "Online Lizenzen sollen installiert werden. \r\nHierfür wird ein Start durch einen Windows-Administrator benötigt.\r\n\r\nJetzt als Administrator neu starten?",
                    "Online Lizenz abholen und installieren."))
            {
                Byte[] License;
                if (FirstStartTools.GetOnlineLicense(out License))
                    ChangeLicenseInfoNET(new LicenseInfo(License, null).SerializeToBuffer());
            }
        }

        /// <summary>
        /// Does nothing for null. Where sharing is supported and the user database is
        /// network-based, the user may push the license to other machines through that database.
        /// The bytes are then written into the local Users.info in every case, but the InitInfo
        /// overload skips that write when this run already did a first start.
        /// </summary>
        private void ChangeLicenseInfoNET(Byte[] LicenseBytes)
        {
            if (LicenseBytes != null)
            {
                if (OfficeKitConsts.Supports(OfficeKitConsts.SoftwareVersionSwitches.CanShareLicenseInfoViaNetwork))
                {   // user code!
                    Info info = UserInfo.GetDbAccess(true);
                    if (info.Db.IsNetworkBased())
                    {
                        DialogResult result = MessageBox.Show(
                            "Soll die Lizenzinformation an weitere Netzwerkrechner verteilt werden?",
                            "Lizenzverteilung", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                        if (result == DialogResult.Yes)
                        {
                            NetworkSharingTools.ShareWithNetwork(
                                                info.Db,
                                                info.ComputerIdentity,
                                                LicenseBytes,
                                                info.TempPath,
                                                NetworkSharingTools.NetworkShareType.License);
                        }
                    }
                }
                SetUserManagementDataBase(UserInfo, LicenseBytes);
            }
        }

        /// <summary>
        /// Looks for license data that another machine shared through a network-based user
        /// database; only users with the global ManageBasics right do this. The delegate keeps the
        /// data only when its type is License. Only then is it written locally with the network
        /// flag, which bypasses the first-start guard. A true result makes SetPrincipal stop the
        /// program with a request to restart.
        /// </summary>
        private Boolean TryGetSharedNetworkLicense(RightFlagDictionary Rights)
        {
            Info info = UserInfo.GetDbAccess(false);
            if (info.Db.IsNetworkBased() 
                && UserAccessRights.HasUserRight(Rights,
                        UserAccessRights.StandardScopes.Global,
                        UserAccessRights.Right.ManageBasics))
            {
                Byte[] license = null;
                Boolean success = false;
                if (NetworkSharingTools.HandleShareWithNetworkData(
                            info.Db,
                            info.ComputerIdentity,
                            delegate(Byte[] data, NetworkSharingTools.NetworkShareType type)
                                    {
                                        success = type == NetworkSharingTools.NetworkShareType.License;
                                        if (success) license = data;
                                    },
                            info.TempPath))
                {
                    if (success)
                    {
                        SetUserManagementDataBase(UserInfo, license, true);
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Two modes. With OnlyLicense and existing info, ChangeLicenseInfo asks for or restores a
        /// license, asking explicitly when called from the menu; a returned blob is kept for
        /// SetPrincipal and clears the requirement. If nothing was obtained, the license is
        /// required and the process is an administrator, a test license is generated before a fixed
        /// cutoff date. If the requirement remains, UserInfo becomes null so GetDbAccess aborts.
        /// Otherwise CreateUserDbAccess runs the full first-start setup.
        /// </summary>
        [DebuggerStepThrough]
        private void SetUserManagementDataBase(Boolean OnlyLicense, Boolean CalledFromMenu, Boolean LicenseRequired)
        {
            if (UserInfo != null
                && OnlyLicense)
            {
                Byte[] licenseBlob;
                if (FirstStartTools.ChangeLicenseInfo(
                        LicenseRequired,
                        CalledFromMenu,
                        CalledFromMenu? FirstStartTools.ChangeLicenseInfoMode.Ask : FirstStartTools.ChangeLicenseInfoMode.Default,
                        out licenseBlob))
                {
                    if (licenseBlob != null)
                    {
                        DoAdminNetworkShare = true;
                        LicenseBlob = licenseBlob;
                        LicenseRequired = false;
                    }
                }
                else if (LicenseRequired
                    && FrameworkSecurityHelper.IsWindowsAdministrator()
                    && DateTime.Compare(DateTime.Now, new DateTime(2010, 2, 1)) < 0  // only 2 month: like in FirstStartTools::indicateDemo()
                    )
                {
                    licenseBlob = FirstStartTools.CreateTestLicense();
                    if (DateTime.Compare(DateTime.Now, new DateTime(2010, 2, 1)) < 0)
                    {
                        SetUserManagementDataBase(UserInfo, licenseBlob);
                        LicenseRequired = false;
                        MessageBox.Show(
                            "Die Lizenz-Wiederherstellung wurde abgebrochen." + Environment.NewLine +
                            Environment.NewLine +
                            "Es wurde eine frische TestLizenz erzeugt," + Environment.NewLine +
                            "die Ihnen das Weiterarbeiten ermöglicht.",
                            "Lizenz-Wiederherstellung", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    }
                }

                if (LicenseRequired)
                {
                    UserInfo = null;
                }
            }
            else
            {
                DataBaseTypes dbType; String connectionString; String computerName;
                Byte[] computerIdentity; Byte[] companyKey; Byte[] license; Int32 securityLevel;

                if (FirstStartTools.CreateUserDbAccess(
                        out dbType, out connectionString, out computerName,
                        out computerIdentity, out companyKey, out license, out securityLevel))
                {
                    if (UserInfo != null)
                    {   // we want to ignore/replace the ComputerIdentity
                        computerIdentity = UserInfo.GetDbAccess(true).ComputerIdentity;
                    }
                    else
                    {   // we still want to delete outdated info
                        // No info is loaded but a file exists, so the file is copied to a free
                        // backup name before being overwritten. Substring(0, n) strips the
                        // previous attempt's suffix each round, so names go Users.info.bkp(<short
                        // date>_001), then _002 and so on, until one does not exist.
                        String otp = path;
                        if (File.Exists(otp))
                        {
                            Int32 n = otp.Length;
                            Int32 i = 1;
                            do
                            {
                                otp = otp.Substring(0, n) + ".bkp(" + DateTime.Today.ToShortDateString() + "_" + (i++).ToString("000") + ")";
                            }
                            while (File.Exists(otp));
                            File.Copy(path, otp);
                        }
                    }
                    // Stores the new info, which writes the file and creates the shortcuts when no
                    // info existed before. The license is remembered for SetPrincipal to share,
                    // and the flag marks this run as a first start.
                    SetUserManagementDataBase(dbType, connectionString, computerName, computerIdentity, companyKey, license, securityLevel);
                    LicenseBlob = license;
                    DoAdminNetworkShare = (license != null);
                    SetUserManagementDataBaseDONE = true;

                    // to mark as repaired:
                    Managers.RequiredComponents.Registry_NewLicenseAvailable = 0;
                    Managers.RequiredComponents.Registry_NewInstallation = 2;
                }
            }
        }

        /// <summary>
        /// Replaces only the license inside the given info and persists it. This happens only for
        /// network-shared data or when this run did not just create the info, since a first start
        /// already stored its license. The level is read before SetState and applied again
        /// afterwards, and SerializeState then writes Users.info.
        /// </summary>
        [DebuggerStepThrough]
        private void SetUserManagementDataBase(InitInfo II, Byte[] LicenseBytes, Boolean isNetworkShare = false)
        {
            if (isNetworkShare || !SetUserManagementDataBaseDONE)
            {
                II.SetLicense(LicenseBytes);
                Int32 s = II.SecurityLevel;
                SetState(II);
                SetSecurityLevel(s);
                SerializeState();
            }
        }

        /// <summary>
        /// Builds a new InitInfo from the first-start results, which encrypts it on construction,
        /// then makes it current, applies the level and writes the file. The maintenance shortcuts
        /// are forced only when no info existed before.
        /// </summary>
        [DebuggerStepThrough]
        private void SetUserManagementDataBase(
                 DataBaseTypes DbType, String ConnectionString, String ComputerName,
                 Byte[] ComputerIdentity, Byte[] CompanyKey, Byte[] LicenseBytes, Int32 SecurityLevel

            )
        {
            Boolean FirstTime = UserInfo == null;
            InitInfo II = new InitInfo(DbType, ConnectionString, ComputerName, ComputerIdentity, CompanyKey, LicenseBytes);
            SetState(II);
            SetSecurityLevel(SecurityLevel);
            SerializeState();

            if (FirstTime)
                CreateRefreshShortCuts(DbType, ComputerIdentity, true);
        }

        /// <summary>
        /// Maps the per-user Start menu programs folder to the all-users one by swapping the
        /// profile part of the path. On Windows versions up to major 5 this uses the USERPROFILE
        /// and ALLUSERSPROFILE variables; later versions use the ApplicationData and
        /// CommonApplicationData folders. If the profile part is not found, the path stays
        /// per-user. The product folder and its Pflege subfolder are then appended and created.
        /// </summary>
        private String GetShortCutPath()
        {
            IDictionary envTable = Environment.GetEnvironmentVariables(EnvironmentVariableTarget.Process);
            String DbShortCutPath = Environment.GetFolderPath(Environment.SpecialFolder.Programs);

            if (Environment.OSVersion.Version.Major <= 5)
            {
                String userProfile = (String)envTable["USERPROFILE"];
                String allUserProfiles = (String)envTable["ALLUSERSPROFILE"];

                DbShortCutPath = DbShortCutPath.Replace(userProfile, allUserProfiles);
            }
            else
            {
                String allUserProfiles = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
                String userProfile = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
                DbShortCutPath = DbShortCutPath.Replace(userProfile, allUserProfiles);
            }

            String DbProgramDir = Path.Combine(DbShortCutPath, "WinOffice pro 5.3");
            DbProgramDir = Path.Combine(DbProgramDir, "Pflege");
            OfficeKitHelpers.EnsureDirectoryExists(DbProgramDir, true);
            return DbProgramDir;
        }

        /// <summary>
        /// Runs for administrators only. The Jet repair link is written only for Jet40, and only
        /// when forced or when one of the three links is missing. The reorganize link and the
        /// user-database folder link are rewritten on every call.
        /// </summary>
        private void CreateRefreshShortCuts(DataBaseTypes DbType, Byte[] ComputerIdentity, Boolean force)
        {
            if (!FrameworkSecurityHelper.IsWindowsAdministrator()) return;

            String DbProgramDir = GetShortCutPath();
            OfficeKitHelpers.EnsureDirectoryExists(DbProgramDir, true);

            String RepairLnk = Path.Combine(DbProgramDir, "MDAC und MS Jet reparieren.lnk");
            String ReorganizeLnk = Path.Combine(DbProgramDir, "WinOffice pro 5.3 Datenbanken reorganisieren und komprimieren.lnk");
            String AutoBackupDbLnk = Path.Combine(DbProgramDir, "WinOffice pro 5.3 Anmelde-Datenverzeichnis.lnk");

            if (force
                || !File.Exists(RepairLnk)
                || !File.Exists(ReorganizeLnk)
                || !File.Exists(AutoBackupDbLnk)
                )
            {
                if (DbType == DataBaseTypes.Jet40)
                {   // shortcut for ms jet repair
                    using (vbAccelerator.Components.Shell.ShellLink link = new vbAccelerator.Components.Shell.ShellLink())
                    {
                        link.Description = String.Format("{0}-Access Datenbank Reparatur starten",
                            "WinOffice pro 5.3"
                            );
                        // Argument layout: mode, then the identity code that GetDbAccess compares,
                        // then the tool name. The empty string and 1 follow, which
                        // CallDataBaseAdministrationTools reads as the user value and the
                        // return-machine value.
                        link.Arguments = String.Format("{0} {1} {2} \"{3}\" {4}",
                            "DBADMINISTRATION",
                            FrameworkSecurity.SecurityCodeNumbers.ToString(ComputerIdentity),
                            "DB_MdacMsjetRepair",
                            "",
                            "1");
                        link.DisplayMode = vbAccelerator.Components.Shell.ShellLink.LinkDisplayMode.esdmNormal;

                        // Target and icon are both argument 0 of the command line, the running
                        // executable; icon index 1 sets the repair link apart from the others.
                        link.IconPath = link.Target = Environment.GetCommandLineArgs()[0];
                        link.IconIndex = 1;

                        link.Save(RepairLnk);
                    }
                    // no such thing for SQL-Server
                }
            }

            using (vbAccelerator.Components.Shell.ShellLink link = new vbAccelerator.Components.Shell.ShellLink())
            {   // shortcut for database tools: reorganize
                link.Description = String.Format("{0}-Datenbank reorganisieren"
                    ,"WinOffice pro 5.3"
                    );
                link.Arguments = String.Format("{0} {1} {2} \"{3}\" {4}",
                    "DBADMINISTRATION",
                    FrameworkSecurity.SecurityCodeNumbers.ToString(ComputerIdentity),
                    "DB_Reorganize",
                    "",
                    "1");
                link.DisplayMode = vbAccelerator.Components.Shell.ShellLink.LinkDisplayMode.esdmNormal;

                link.IconPath = link.Target = Environment.GetCommandLineArgs()[0];
                link.IconIndex = 0;

                link.Save(ReorganizeLnk);
            }

            {   // shortcut for location of database for user management
                // Only file-based connections yield a folder. For a bare server name
                // GetDirectoryName returns an empty string, and no link is made.
                String _userDbPath = GetUserDbPath();
                if (!String.IsNullOrEmpty(_userDbPath))
                {
                    using (vbAccelerator.Components.Shell.ShellLink link = new vbAccelerator.Components.Shell.ShellLink())
                    {   // shortcut for userdb-path
                        link.Description = String.Format("Ort der {0} Anmelde-Datenbank öffnen"
                            ,"WinOffice pro 5.3"
                            );
                        link.DisplayMode = vbAccelerator.Components.Shell.ShellLink.LinkDisplayMode.esdmNormal;
                        link.IconPath = Environment.GetCommandLineArgs()[0];

                        link.Target = _userDbPath;
                        if (!link.Target.EndsWith("\\")) link.Target += "\\";

                        link.IconIndex = 0;
                        link.Save(AutoBackupDbLnk);
                    }
                }
            }
        }

        private String GetUserDbPath()
        {
            try
            {
                String connectionString = UserInfo.GetDbAccess(false).Con;
                DbConnectionStringBuilder db = new DbConnectionStringBuilder() { ConnectionString = connectionString };
                Object source;
                if (db.TryGetValue("data source", out source)
                    && (source is String)
                    )
                    return Path.GetDirectoryName((String)source);
            }
            catch
            { }
            return null;
        }

        /// <summary>
        /// Runs for administrators only. Unlike CreateRefreshShortCuts, each of these two folder
        /// links is written only when missing. Forward slashes become backslashes and a trailing
        /// backslash is added to each target.
        /// </summary>
        private void CreateRefreshPathShortCuts()
        {
            if (!FrameworkSecurityHelper.IsWindowsAdministrator()) return;

            String DbProgramDir = GetShortCutPath();

            String path = Path.Combine(DbProgramDir, "Programm-Daten Ordner öffnen (nur mit Support!).lnk");        // machine data, writeable
            String root = Path.Combine(DbProgramDir, "Programm Ordner öffnen (nur mit Support!).lnk");           // machine data, read-only

            if (!File.Exists(path))
            {   // shortcut for winofficedata-path
                using (vbAccelerator.Components.Shell.ShellLink link = new vbAccelerator.Components.Shell.ShellLink())
                {
                    link.Description = String.Format("{0} Programm-Daten Ordner: Nur mit Anleitung durch Support!"
                        ,"WinOffice pro 5.3"
                        );
                    link.DisplayMode = vbAccelerator.Components.Shell.ShellLink.LinkDisplayMode.esdmNormal;

                    link.IconPath = Environment.GetCommandLineArgs()[0];

                    String OKPath = OfficeKitHelpers.GetApplicationDataPath(Constants.PrgSectionBase);
                    OKPath = OKPath.Replace("/", "\\");
                    if (!OKPath.EndsWith("\\")) OKPath += "\\";

                    link.Target = OKPath;
                    link.IconIndex = 0;
                    link.Save(path);
                }
            }

            if (!File.Exists(root))
            {   // shortcut for winofficepath
                using (vbAccelerator.Components.Shell.ShellLink link = new vbAccelerator.Components.Shell.ShellLink())
                {
                    link.Description = String.Format("{0} Programm Ordner: Nur mit Anleitung durch Support!"
                        ,"WinOffice pro 5.3"
                        );
                    link.DisplayMode = vbAccelerator.Components.Shell.ShellLink.LinkDisplayMode.esdmNormal;

                    link.IconPath = Environment.GetCommandLineArgs()[0];

                    String path2 = OfficeKitHelpers.GetInstallationBasePath();
                    path2 = path2.Replace("/", "\\");
                    if (!path2.EndsWith("\\")) path2 += "\\";

                    link.Target = path2;
                    link.IconIndex = 0;
                    link.Save(root);
                }
            }
        }

        #region Logon

        /// <summary>
        /// Prepares License.Kit, loads or creates the user-management info, rejects incompatible
        /// user databases, then opens a session and lets DoLogon run against it. Exceptions from
        /// the callback are kept and evaluated only after the connection is closed and the session
        /// cleaned. A successful logon also needs the main data database to be reachable.
        /// License-expiry notices and a forced plugin scan may follow. Returns false on any abort.
        /// </summary>
        [DebuggerStepThrough]
        public Boolean Logon(LogonCallback DoLogon)
        {
            Trace.TraceInformation("-> Logon");

            Boolean success = false;
            Exception failure = null;


            #region set ReadOnly Flag to license file for protection

            AssemblyInfo.CacheCallingAssembly();
            Trace.TraceInformation("-> Schreibschutz");
            String basepath = OfficeKitHelpers.GetInstallationBasePath();
            String path = Path.Combine(basepath, "License.Kit");
            // License.Kit in the installation folder goes through SetFileNormal only when it
            // exists, HasFileNormal reports false, and the process runs as an administrator.
            if (File.Exists(path) &&
                !OfficeKitHelpers.HasFileNormal(path) &&
                FrameworkSecurityHelper.IsWindowsAdministrator())
            {
                OfficeKitHelpers.SetFileNormal(path);
            }
            Trace.TraceInformation("<- Schreibschutz");
            #endregion
            #region Get db-path

            // get DB-access
            Trace.TraceInformation("-> DbAccess");
            Info dataAccess = null;
            try
            {
                // Depending on the command line, this may run first-start, license or admin-tool
                // handling. A SystemInfoException is shown to the user and any other exception is
                // swallowed; both then end the logon through the null check below.
                dataAccess = GetDbAccess();
            }
            catch (SystemInfo.SystemInfoException x)
            {
                Trace.TraceInformation("## {0}: {1}", x.GetType(), x.Message);
                MessageBox.Show(x.Message, "Initialisierungsfehler!", MessageBoxButtons.OK, MessageBoxIcon.Stop);           
            }
            catch (Exception) { }

            if (dataAccess == null) return false;
            Trace.TraceInformation("<- DbAccess");

            #endregion

            #region test Derivat-Compatibility

            // now examinate database
            Trace.TraceInformation("-> Db Derivat");
            // A conversion notice, or any result outside the listed incompatible values, lets
            // logon continue; Vielleicht, Nein and BreakOutByConfusion stop it.
            switch (dataAccess.Db.WorksWithCurrentSoftware("WinOffice"))
            {
                case VersionDerivatCompatibility.NeedToBeConvertedToCurrentVersion:
                    MessageBox.Show("Die als BenutzerDb angebundene Datenbank entspricht nicht der aktuellen Programmversion." + Environment.NewLine
                        + "Sie wird für Ihre aktuelle Programmversion konvertiert.",
                        "Datenbankversion", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    break;
                case VersionDerivatCompatibility.Vielleicht:
                case VersionDerivatCompatibility.Nein:
                case VersionDerivatCompatibility.BreakOutByConfusion:
                    MessageBox.Show("Die als BenutzerDb angebundene Datenbank ist nicht kompatibel." + Environment.NewLine
                        + "Nutzen Sie nur durch das Programm selbst erzeugte BenutzerDb Datenbanken.",
                        "Initialisierungsfehler!", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                    return false;
                default:
                    break;
            }
            Trace.TraceInformation("<- Db Derivat");
            #endregion

            // Session for Logon
            Session = new UserManagement.LogonSession(dataAccess);

            // Stays null for a full license; any other main license is kept for the expiry notice
            // after logon.
            License_53 availableMainLicense = null;
            // our connection for user management
            using (IDbAccessHelpers Db = Session.Db.Db)
            {
                Boolean dbOpen = false;

                // now try logon over prepared service db
                dbOpen = Db.Open();
                try
                {
                    // GetUsers runs before DoLogon, so the license-based TOP count is already
                    // applied to the list the callback sees. Any exception, such as
                    // LogonFailedException from the step methods, is kept in failure instead of
                    // propagating.
                    success = DoLogon(GetUsers());
                }
                catch (Exception x)
                {
                    success = false;
                    failure = x;
                    Db.Close(dbOpen);
                }
                finally
                {
                    Db.Close(dbOpen);
                    Db.Dispose();
                }

                if (failure == null)
                {
                    if (!Session.Db.MainLicense.IsFullLizence)
                        availableMainLicense = Session.Db.MainLicense;

                    if (success)
                    {   // can it be auto-serviced?
                        // Even after a successful logon, the main data database must be reachable.
                        // The delegate lets TrySolveInavailableDataDbPath try to resolve a missing
                        // path using the user-database connection and the license counts. If the
                        // database stays unreachable, Logon returns false.
                        if (!PrincipalAccess.IsMainDbAvailable(delegate(String DataDbName)
                            {   // there is NO PrincipalAccess available while logon!
                                return FirstStartTools.TrySolveInavailableDataDbPath(DataDbName,
                                        Session.Db.DbType,
                                        Session.Db.Con,
                                        Session.Db.MainLicense.UserCount,
                                        ((License_52)Session.Db.MainLicense).MandantenCount);
                            }))
                        {
                            return false;
                        }
                    }
                }

                // Cleaning disposes the session's database helper and the session is dropped, so
                // step methods called later throw LogonFailedException.
                Session.Clean();
                Session = null;
            }

            // Failure mapping: LogonFailedException shows a failed-logon warning,
            // LogonAbortException ends silently, and ForceShutDownException shows its own message.
            // Anything else is reported through ErrorHandler.ShowError. Only if that reporting
            // throws does Logon return here; otherwise it continues with success still false.
            if (failure != null)
            {
                if (failure is UserManagement.LogonFailedException)
                {
                    MessageBox.Show("Die Anmeldung ist fehlgeschlagen!", "Anmeldung",
                                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return false;
                }

                if (failure is LogonAbortException)
                    return false;

                if (failure is ErrorHandler.ForceShutDownException)
                {
                    MessageBox.Show(failure.Message, "Anmeldung",
                                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return false;
                }

                try
                {
                    ErrorHandler.ShowError(failure, "Benutzer Anmeldung", "Schwerer Fehler:");
                }
                catch
                {
                    return false;
                }
            }

            String msg = String.Empty;

            // The notice text depends on the non-full license. With TestDays 0, GraceDays above 1
            // names the remaining days (GraceDays 5 gives 5 days), exactly 1 says tomorrow, and 0
            // or less says expired; the {2} slot adds the time-limited wording for fixed-end-date
            // licenses. With test days left, only a fixed-end-date license whose TestPeriod is 0
            // days or less gets a notice.
            if (availableMainLicense != null)
            {
                if (availableMainLicense.TestDays == 0)
                {
                    if (availableMainLicense.GraceDays > 1)
                    {
                        msg = String.Format(
                           "Ihre {2}Lizenz läuft in {1} Tagen ab.{0}Bitte schalten Sie Ihre Lizenz frei!{0}{0}Nach Ablauf der Testzeit bleibt WinOffice funktionsfähig, jedoch mit erheblich gedrosselter Geschwindigkeit."
                              , Environment.NewLine
                              , availableMainLicense.GraceDays
                              , availableMainLicense.IsFixedEndDateLizence? "Zeit-Lizenz ist abgelaufen. Für eine Kulanzzeit können Sie unter einer Test-Lizenz weiterarbeiten. Diese " : "Test-"
                         );
                    }
                    else if (availableMainLicense.GraceDays == 1)
                    {
                        msg = String.Format(
                           "Ihre {2}Lizenz läuft morgen ab.{0}Bitte schalten Sie Ihre Lizenz frei!{0}{0}Nach Ablauf der Testzeit bleibt WinOffice funktionsfähig, jedoch mit erheblich gedrosselter Geschwindigkeit."
                              , Environment.NewLine
                              , availableMainLicense.GraceDays
                              , availableMainLicense.IsFixedEndDateLizence ? "Zeit-Lizenz ist abgelaufen. Für eine Kulanzzeit können Sie unter einer Test-Lizenz weiterarbeiten. Diese " : "Test-"
                         );
                    }
                    else
                    {
                        msg = String.Format(
                           "Ihre {2}Lizenz ist abgelaufen.{0}Bitte schalten Sie Ihre Lizenz frei!{0}{0}WinOffice pro 5.3 bleibt funktionsfähig, jedoch mit erheblich gedrosselter Geschwindigkeit."
                              , Environment.NewLine
                              , availableMainLicense.GraceDays
                              , availableMainLicense.IsFixedEndDateLizence ? "Zeit-" : "Test-"
                         );
                    }
                }
                else if (availableMainLicense.IsFixedEndDateLizence)
                {   // Time-Limited Lizenz
                    if (availableMainLicense.TestPeriod.Days <= 0)
                    {
                        msg = String.Format(
                                "Ihre Zeit-Lizenz ist abgelaufen.{0}Für eine Kulanzzeit von {1} Tagen können Sie unter einer Test-Lizenz weiterarbeiten.{0}Bitte schalten Sie Ihre Lizenz frei!{0}{0}Nach Ablauf der Testzeit bleibt WinOffice funktionsfähig, jedoch mit erheblich gedrosselter Geschwindigkeit."
                          , Environment.NewLine
                          , availableMainLicense.GraceDays
                          , availableMainLicense.IsFixedEndDateLizence ? "Die Zeit-Lizenz ist abgelaufen. Für eine Kulanzzeit können Sie unter einer Test-Lizenz weiterarbeiten. Diese " : "Test-"
                         );
                    }
                }
            }

            // Any notice is shown in the modal WarningAndOrder dialog before logon returns.
            if (msg != String.Empty)
            {
                using (WarningAndOrder vomOrderFormular = new WarningAndOrder())
                {
                    vomOrderFormular.txtHinweis.Text = msg;
                    vomOrderFormular.ShowDialog();
                }
            }

            #region PluginScan forcieren

            // After success, the data directory from the user-database connection string and the
            // selected database decide whether the plugin scan and update deployment must be
            // forced.
            if (success)
            {

                string dbdir = OfficeKitHelpers.GetDbDirFromConnString(dataAccess.Con.ToString());
                if (ForcePluginScanAndDeployUpdate.MustForce(dbdir, PrincipalAccess.SelectedDataBase))
                {
                    ForcePluginScanAndDeployUpdate.Do();
                }

            }

            #endregion

            return success;
        }

        internal void Logout()
        {

        }

        /// <summary>
        /// Lets the logon UI check before a password attempt. It throws instead of returning false,
        /// both without a session and after more than 3 tries.
        /// </summary>
        [DebuggerStepThrough]
        public Boolean PasswordTryAllowed()
        {
            if (Session == null) throw new LogonFailedException();
            if (Session.LogonTries > 3) throw new LogonFailedException();
            return true;
        }

        /// <summary>
        /// The password, with null treated as empty, is hashed with the company key and compared
        /// byte for byte with the stored PWDHash of the chosen login. A wrong password resets
        /// AuthenticationId and waits one second per earlier attempt before counting this one. The
        /// first failure waits 0 s, the second 1 s, the third 2 s, the fourth 3 s, and a fifth call
        /// throws. Returns whether the session is now authenticated.
        /// </summary>
        [DebuggerStepThrough]
        public Boolean ValidateUser(Int32 ID, String Password)
        {
            if (Session == null) throw new LogonFailedException();
            if (Session.LogonTries > 3) throw new LogonFailedException();

            Byte[] hash = CryptingHelpers.CreateSHAHash((String.IsNullOrEmpty(Password)? String.Empty : Password) , Session.Db.CompanyKey);
            DbParameter idPara = Session.Db.Db.CreateParameter(ID, "ID");
            // Row 0 is read directly, so the ID must be an existing AuthentifizierungID, such as
            // those GetUsers offers.
            DataTable table = Session.Db.Db.DbQueryTable(GetAuthenticationInfo, idPara);
            if (CryptingHelpers.ByteArraysEqual(table.Rows[0]["PWDHash"] as Byte[], hash))
            {
                Session.AuthenticationId = ID;
            }
            else
            {
                Session.AuthenticationId = -1;

                if (Session.LogonTries > 0)
                    System.Threading.Thread.Sleep(1000 * Session.LogonTries);
            }
            Session.LogonTries++;
            return Session.Authenticated;
        }

        /// <summary>
        /// Needs a session (otherwise it throws) and authentication (otherwise it returns false).
        /// The three profile queries are tried in order until one returns rows. On the final
        /// fallback, this machine's name and identity are recorded once in TComputerFirstLoginLog,
        /// unchecked and with the current authentication id, for an administrator to approve a
        /// redirect later. A single profile is taken without asking; otherwise the callback
        /// chooses, and the choice counts only if the offered list contains it.
        /// </summary>
        [DebuggerStepThrough]
        public Boolean SelectComputerProfile(ComputerProfileSelectCallback DoComputerProfileSelect)
        {
            if (Session == null) throw new LogonFailedException();
            if (!Session.Authenticated) return false;

            DbParameter cn = Session.Db.Db.CreateParameter(Session.Db.ComputerName, "CN");
            DbParameter ci = Session.Db.Db.CreateParameter(Session.Db.ComputerIdentity, "CI");
            // Fixed computer id 1 for the last fallback query.
            DbParameter cp = Session.Db.Db.CreateParameter(1, "CP");

            DataTable table =
                Session.Db.Db.DbQueryTable(GetAvailableComputerProfiles, cn, ci);
            if (table.Rows.Count == 0)
            {
                table.Clear(); table = null;
                table =
                    Session.Db.Db.DbQueryTable(GetComputerProfileRedirect, cn, ci);
            }

            if (table.Rows.Count == 0)
            {
                table.Clear(); table = null;
                table = Session.Db.Db.DbQueryTable(GetUnknownComputerProfiles, cp);
                if (!Session.Db.Db.TestExistance("TComputerFirstLoginLog",
                     new String[] { "Bezeichnung", "IdentityCode" },
                     new Object[] { Session.Db.ComputerName, Session.Db.ComputerIdentity }))
                {
                    Session.Db.Db.InsertData("TComputerFirstLoginLog",
                        new String[] { "Bezeichnung", "IdentityCode", "AuthentifizierungID", "CheckedByAdmin" },
                        new Object[] { Session.Db.ComputerName, Session.Db.ComputerIdentity, Session.AuthenticationId, false });
                }
            }

            List<ComputerProfile> nameList = new List<ComputerProfile>();
            foreach (DataRow row in table.Rows)
                nameList.Add(new ComputerProfile((Int32)row["ComputerProfilID"], (String)row["Bezeichnung"]));

            // No profile at all, not even from computer 1, ends the step with false.
            if (nameList.Count == 0) return false;

            ComputerProfile profile =
              (nameList.Count == 1) ? nameList[0]
                   : profile = DoComputerProfileSelect(nameList);

            if (nameList.Contains(profile))
            {
                Session.activeComputerProfile = profile.ID;
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Requires a session and authentication (both throw) and a chosen profile (returns false
        /// otherwise). The TOP limit is 3 on a first start with no license yet or with a test
        /// license, and the license's MandantenCount otherwise; for example, MandantenCount 2
        /// offers at most two databases. Rows are re-sorted by name, a single one is taken
        /// directly, and a callback answer must be one of the offered entries.
        /// </summary>
        [DebuggerStepThrough]
        public Boolean SelectDb(DbSelectCallback DoDataBaseSelect)
        {
            if (Session == null) throw new LogonFailedException();
            if (!Session.Authenticated) throw new LogonFailedException();
            if (!Session.ComputerProfileChecked) return false;

            System.Data.Common.DbParameter id = Session.Db.Db.CreateParameter(Session.AuthenticationId, "ID");
            System.Data.Common.DbParameter cp = Session.Db.Db.CreateParameter(Session.activeComputerProfile, "CP");

            License_53 Lic = Session.Db.MainLicense;
            String command = String.Format(UserManagement.GetAvailableDbs,
                (
                    (SetUserManagementDataBaseDONE && Lic == null)  // very first start so far
                        || (FirstStartTools.IsTestLicense(Lic))     // everything is test-stuff
                ) ? 3 : ((License_52)Session.Db.MainLicense).MandantenCount       // we are somewhere in the middle
                );

            System.Data.DataTable table = Session.Db.Db.DbQueryTable(command, cp, id);
            List<DataBase> nameList = new List<DataBase>();
            foreach (System.Data.DataRow row in table.Select(null, "Bezeichnung"))
            {
                nameList.Add(new DataBase((Int32)row["DataBaseID"], (String)row["Bezeichnung"]));
            }

            if (nameList.Count == 0) return false;

            DataBase selected = nameList.Count == 1 ? nameList[0]
                : DoDataBaseSelect(nameList);

            if (nameList.Contains(selected))
            {
                Session.SelectedDataBase = selected.ID;
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// Final step; every earlier step must have succeeded, or LogonFailedException is thrown.
        /// It loads rights for user, profile and database, reads and prepares the target
        /// connection, and resolves the user's person data. It then handles pending license
        /// sharing, reloads Users.info and installs the resulting principal on the current thread.
        /// Finally it refuses read-only databases and single-computer licenses used over a network.
        /// </summary>
        [DebuggerStepThrough]
        public Boolean SetPrincipal()
        {
            if (Session == null) throw new LogonFailedException();
            if (!Session.Authenticated) throw new UserManagement.LogonFailedException();
            if (!Session.ComputerProfileChecked) throw new UserManagement.LogonFailedException();
            if (!Session.DataBaseSelected) throw new UserManagement.LogonFailedException();

            System.Data.Common.DbParameter id = Session.Db.Db.CreateParameter(Session.AuthenticationId, "ID");
            DbParameter cp = Session.Db.Db.CreateParameter(Session.activeComputerProfile, "CP");
            DbParameter db = Session.Db.Db.CreateParameter(Session.SelectedDataBase, "DB");

            RightFlagDictionary Rights
                    = UserAccessRights.FillRightsDictionary(Session.Db.Db,
                            Session.AuthenticationId, Session.activeComputerProfile, Session.SelectedDataBase);

            using (DataTable table = Session.Db.Db.DbQueryTable(UserManagement.GetConnection, cp, db))
            {
                DataRow row = table.Rows[0];

                #region Prepare Connection String "ole db services = -2"
                // SQL-Connections must add this setting: ole db services = -2
                // so that connection pooling is disabled
                // so that transactions work realiable over multiple calls
                //
                String Connection = FixConnectionPooling(row["ConnectionString"] as String);
                #endregion

                // Enum.Parse needs Provider to hold a DataBaseTypes name and throws for anything
                // else; Logon then reports that as a failure.
                DataBaseTypes dbProvider =
                    (DataBaseTypes)Enum.Parse(typeof(DataBaseTypes),
                    row["Provider"] as String);

                String databaseName = row["Name"] as String;

                // now determine computer profile information
                using (DataTable ComputerProfile =
                    Session.Db.Db.DbQueryTable(GetUserInfo, id))
                {

                    // A user without person data, whether missing or flagged deleted, gets a
                    // placeholder row: BenutzerID -1 and NN for every text, matching the eight
                    // selected columns.
                    if (ComputerProfile.Rows.Count == 0)
                        ComputerProfile.Rows.Add(new Object[] { -1, "NN", "NN", "NN", "NN", "NN", "NN", "NN" });

                    DataRow user = ComputerProfile.Rows[0];

                    #region Update User Management Information (only once)

                    // we have a license and we have apparently the right to write it

                    Boolean x = false;
                    // With a pending share, the CHANGELICENSEINFONET start mode without a blob
                    // fetches an online license first; otherwise the stored blob is shared or
                    // stored. Without a pending share, a license shared by another machine may be
                    // picked up, and that result is checked after the reload below.
                    if (DoAdminNetworkShare)
                    {
                        String[] args = System.Environment.GetCommandLineArgs();
                        String mode = (args.Length > 1) ? args[1].ToUpper() : null;
                        if (mode == "CHANGELICENSEINFONET" && LicenseBlob == null)
                            ChangeLicenseInfoNET(Rights);
                        else
                            ChangeLicenseInfoNET(LicenseBlob);
                    }
                    else x = TryGetSharedNetworkLicense(Rights);

                    #endregion

                    // Re-reads Users.info, because the steps above may have written a new license.
                    // ValidateLicense then replaces Session.Db with access data built from it and
                    // stops the program when no main license exists. A license taken from the
                    // network forces a restart right after.
                    DeserializeState(path);
                    ValidateLicense(UserInfo, Session);
                    if (x) throw new ErrorHandler.ForceShutDownException("Daten aus dem Netzwerk wurden übernommen. Bitte Starten sie jetzt erneut!");

                    // create single user identity with the information to validate user access against machine
                    PrincipalAccess.OfficeKitIdentity Identity
                        = new PrincipalAccess.OfficeKitIdentity(
                              user["NickName"] as String,
                              "OfficeKit UserDB Logon",
                              Session.Db.ComputerIdentity,
                              (Int32)user["BenutzerID"],
                              user["VorName"] as String,
                              user["NachName"] as String,
                              user["Abteilung"] as String,
                              user["Email"] as String,
                              user["Telefon"] as String,
                              user["Signatur"] as String,
                              Session.activeComputerProfile,
                              Session.Db.CompanyKey
                            );


                    License_53 Lizenz = Session.Db.MainLicense;
                    // The principal combines identity, rights, the target connection, the
                    // user-database connection and the freshly loaded license. Assigning
                    // Thread.CurrentPrincipal makes it the identity of the current thread only.
                    PrincipalAccess.OfficeKitPrincipal Principal = new PrincipalFactory().CreatePrincipal(Identity, Rights,
                                                                               databaseName, Connection,
                                                                               dbProvider,
                                                                               Session.Db.Con, Session.Db.DbType,
                                                                               Lizenz,
                                                                               Session.Db.LicenseInfo);
                    System.Threading.Thread.CurrentPrincipal = Principal;

                    #region Overthink: LicenseCheck!

                    #region Check: ReadOnly-Verzeichnis = true im Fehlerfall
                    // The writability test runs only when the database can be reached at all; an
                    // unreachable database passes this check.
                    if (DbAccessHelpers.IsDbAvailable(dbProvider, Connection))
                    {   // wenn die aktuelle Datenbank schreibgesch[ützt ist, dann bricht WinOffice den Anmeldevorgang ab
                        if (!DbAccessHelpers.IsDbWritable(dbProvider, Connection))
                        {
                            throw new ErrorHandler.ForceShutDownException(
                                "Die aktuelle DatenBank ist schreibgeschützt! Bitte entfernen Sie den Schreibschutz.", true);
                        }
                    }
                    #endregion

                    // A license for at most one computer, test licenses excepted, may only use a
                    // Jet40 database file on a drive that DriveInfo lists as neither network nor
                    // removable. A file on a mapped network drive or a USB stick fails, as does
                    // any other provider, because only Jet40 is examined. A file on a local fixed
                    // disk passes.
                    if (Lizenz.ComputerCount <= 1 && !FirstStartTools.IsTestLicense(Lizenz))
                    {
                        Boolean fail = true;
                        if (dbProvider == DataBaseTypes.Jet40)
                        {   // lets evaluate if they run internal or external database
                            String dataDb = (String)new DbConnectionStringBuilder{ ConnectionString = Connection}["Data Source"];
                            Boolean HasPath = !String.IsNullOrEmpty(dataDb) && File.Exists(dataDb);
                            if (HasPath)
                            {   // evaluate if its on network
                                // test alone of path is not enough: test for network-mounted drive
                                DirectoryInfo DI = new DirectoryInfo(Path.GetDirectoryName(dataDb));
                                // The drive is matched by root name: a path under D:\ is compared
                                // with the drive named D:\. A UNC path matches no listed drive, so
                                // drive stays null and the check fails.
                                if (DI.Root != null)
                                {
                                    DriveInfo[] drives = DriveInfo.GetDrives();
                                    DriveInfo drive = Array.Find<DriveInfo>(drives, 
                                                    d=> d.Name.Equals(DI.Root.Name));
                                    fail = drive == null
                                        || (drive.DriveType == DriveType.Network)
                                        || (drive.DriveType == DriveType.Removable);
                                }
                            }
                        }
                        // network is network
                        if (fail)
                        {
                            String msg = "Sie benötigen eine Netzwerklizenz um mit der gewählten Datenbank arbeiten zu können!" + Environment.NewLine
                                + Environment.NewLine + "Bitte wenden Sie sich an unseren Versandpartner Beispielversand GmbH 'www.versandpartner.example' um die Lizenz zu erwerben.";
                            throw new ErrorHandler.ForceShutDownException(msg, true);
                        }
                    }
                    #endregion

                    return true;
                }
            }
        }

        /// <summary>
        /// Swaps the session's access data for the one built from the given info without enforcing
        /// a license. The program is shut down with a no-license message when either the access
        /// data or its main license is missing.
        /// </summary>
        private void ValidateLicense(InitInfo UserInfo, LogonSession logonSession)
        {
            logonSession.Db = UserInfo.GetDbAccess(false);
            if (logonSession.Db == null || logonSession.Db.MainLicense == null)
            {
                throw new ErrorHandler.ForceShutDownException("Keine Lizenz vorhanden!");
            }
        }

        /// <summary>
        /// Forces OLE DB services to -2 in the connection string, whether the key was present or
        /// not; null or empty input is returned unchanged. Example: Provider=X;Data Source=Y gains
        /// ole db services=-2, and an existing value such as -4 is overwritten with -2.
        /// </summary>
        private String FixConnectionPooling(String con)
        {
            if (String.IsNullOrEmpty(con)) return con;

            DbConnectionStringBuilder db = new DbConnectionStringBuilder();
            db.ConnectionString = con;

            Boolean fnd = false;
            foreach (String key in db.Keys)
            {
                switch (key.ToLower())
                {
                    case "ole db services":
                        fnd = true;
                        db["ole db services"] = -2;
                        break;
                    default:
                        break;
                }
                if (fnd) break;
            }
            if (!fnd)
            {
                db["ole db services"] = -2;
            }

            return db.ToString();
        }

        /// <summary>
        /// The TOP count is 3 on a first start without a license or with a test license, and
        /// GetLogonUserCount of the main license otherwise. The rows are then sorted by NickName
        /// for display.
        /// </summary>
        [DebuggerStepThrough]
        private List<NickName> GetUsers()
        {
            License_53 Lic = Session.Db.MainLicense;
            String command = String.Format(UserManagement.GetAvailableUsers,
                (   // logon enabled for all users
                        (SetUserManagementDataBaseDONE && Lic == null)  // very first start so far
                        || (FirstStartTools.IsTestLicense(Lic))     // everything is test-stuff
                ) ? 3 : Session.Db.MainLicense.GetLogonUserCount()
                // we are somewhere in the middle
                );

            DataTable result = Session.Db.Db.DbQueryTable(command);
            List<NickName> nameList = new List<NickName>();
            foreach (DataRow row in result.Select(null, "NickName"))
                nameList.Add(new NickName((Int32)row["AuthentifizierungID"], (String)row["NickName"]));

            return nameList;
        }


        /// <summary>
        /// Resolves the user-database access for Logon. It first refreshes the folder links and
        /// loads Users.info if needed; a failed read counts as no info. Registry markers from
        /// earlier runs are handled next. The loop then applies first-start creation, command-line
        /// modes or a pending license change, and retries until access data exists. An unreachable
        /// user database triggers one forced re-setup; any abort returns null.
        /// </summary>
        private Info GetDbAccess()
        {
            CreateRefreshPathShortCuts();

            try
            {
                if (UserInfo == null) DeserializeState(path);
            }
            catch
            {
                UserInfo = null;
            }

            Int32 newInstallation = RequiredComponentsManager.GetInstance().Registry_NewInstallation;
            // NewInstallation above 1: Abort or Cancel stops the program. Retry discards the
            // loaded info and, after the user confirms the data folder was cleaned, sets the
            // marker to 1 so the loop runs first start. Ignore clears the marker to 0.
            if (newInstallation > 1)
            {
                switch (MessageBox.Show(
                    String.Format("Wenn Sie vor diesem Start eine Ersteinrichtung durchgeführt hatten,"
                    + "{0}so ist der erste Start vermutlich nicht komplett ausgeführt worden"
                    + "{0}{0}Bitte lesen Sie in der WinOffice FAQ im Internet (www.produkt-faq.example), "
                    + "was in diesem Fall zu tun ist."
                    + "{0}{0}Sollte dieser Dialog ohne eine vorhergehende Ersteinrichtung angezeigt werden,"
                    + "{0}können Sie mit einem Klick auf 'Ignorieren' dennoch starten."

                    , Environment.NewLine)
                    , "Abgebrochener erster Start?"
                    , MessageBoxButtons.AbortRetryIgnore, MessageBoxIcon.Warning))
                {
                    case DialogResult.Abort:
                    case DialogResult.Cancel:
                        throw new ErrorHandler.ForceShutDownException("Abbruch in 'Abgebrochener Erst-Start Dialog'");
                    case DialogResult.Retry:
                        {
                            UserInfo = null;
                            // Ansammeln von mǘll dateien soll nicht gehen!!!
                            if (DialogResult.Cancel == MessageBox.Show("Fahren Sie erst fort, wenn Sie das Daten-Verzeichnis gesichert und gesäubert haben!", "Erneute Erst-Einrichtung", MessageBoxButtons.OKCancel))
                            {
                                throw new ErrorHandler.ForceShutDownException("Abbruch in 'Abgebrochener Erst-Start Dialog'");
                            }
                            Managers.RequiredComponents.Registry_NewInstallation = 1;
                        }
                        break;
                    case DialogResult.Ignore:
                        Managers.RequiredComponents.Registry_NewInstallation = 0;
                        break;
                    default:    // nur noch in der Schleife testen (nicht kritisch)
                        break;
                }
            }
            else if (newInstallation == 1)
            {   // plugin cache was dropped
                String cachePath = Path.Combine(OfficeKitHelpers.GetApplicationDataPath(Constants.PrgSectionBase),
                                                                "Plugins.cache");
                if (File.Exists(cachePath))
                    File.Delete(cachePath);
            }

            // Read once; a non-zero value triggers the license-only pass in the loop when no
            // start-mode argument is given.
            Int32 forceNewLicense = Managers.RequiredComponents.Registry_NewLicenseAvailable;

            String[] callargs = System.Environment.GetCommandLineArgs();
            Info DbAccess
                = null;
            // Set when a start mode has already re-run setup, so an unreachable user database
            // afterwards is accepted instead of forcing another CHANGEINFO round.
            Boolean alreadyForced = false;

            while (DbAccess == null)
            {
                Boolean fileExists = File.Exists(UserManagement.path);
                // Without loaded info, first-start creation runs; if it is cancelled, UserInfo
                // stays null and the method returns null.
                if (UserInfo == null)
                {
                    if (Loader.PublicTrace.TraceVerbose)
                        Trace.WriteLine("(Re-)Create users.info: (available: " + fileExists.ToString() + ") ", "First Start");
                    SetUserManagementDataBase();
                    if (UserInfo == null) return null;
                }
                else if (callargs.Length > 1)
                {
                    String mode = callargs[1].ToUpper();
                    switch (mode)
                    {
                        case "FIRSTSTART":
                            UserInfo = null;
                            if (Loader.PublicTrace.TraceVerbose)
                                Trace.WriteLine("Force (Re-)Create users.info ", "First Start");
                            SetUserManagementDataBase();
                            alreadyForced = true;
                            break;
                        case "CHANGELICENSEINFO":
                        case "CHANGEINFO":
                            {   // license protection https version 1.3:
                                // called only by FirstStartTools if right to delete/write user management information fits
                                // so that we can delete...
                                if (callargs.Length == 3)
                                {
                                    if (Loader.PublicTrace.TraceVerbose)
                                        Trace.WriteLine("check for Change(License)Info", "First Start");
                                    Info di = UserInfo.GetDbAccess(true);
                                    if (callargs[2].Equals(FrameworkSecurity.SecurityCodeNumbers.ToString(di.ComputerIdentity)))
                                    {
                                        if (Loader.PublicTrace.TraceVerbose)
                                            Trace.WriteLine(mode, "First Start");
                                        SetUserManagementDataBase(mode != "CHANGEINFO", true, false);
                                    }
                                    else
                                    {
                                        UserInfo = null;
                                    }
                                    alreadyForced = true;
                                }
                            }
                            break;
                        case "DBADMINISTRATION":
                            {   // database maintenance tools
                                // their call signature: DBADMINISTRATION {identity} {tool} {returnToCallingMachine}
                                // called only by FirstStartTools if right to delete/write user management information fits
                                // so that we can delete...
                                if (callargs.Length >= 3)
                                {
                                    if (Loader.PublicTrace.TraceVerbose)
                                        Trace.WriteLine("check for DbAdministration", "DbAdmin");
                                    Info di = UserInfo.GetDbAccess(true);
                                    if (callargs[2].Equals(FrameworkSecurity.SecurityCodeNumbers.ToString(di.ComputerIdentity)))
                                    {
                                        if (callargs.Length > 3)
                                        {   // now call restricted
                                            String[] args = new String[callargs.Length - 3];
                                            for (Int32 i3 = 3; i3 < callargs.Length; i3++)
                                            {
                                                args[i3 - 3] = callargs[i3];
                                            }
                                            if (!CallDataBaseAdministrationTools(di, args)) return null;
                                        }
                                        else
                                        {   // .. plain call
                                            if (Loader.PublicTrace.TraceVerbose)
                                                Trace.WriteLine(mode, "DbAdmin");
                                            CallDataBaseAdministrationTools(di);
                                        }
                                    }
                                }
                            }
                            break;
                        // These modes only flag the pending network share that SetPrincipal
                        // handles.
                        case "SHAREINSTALLERNET":
                        case "CHANGELICENSEINFONET":       // from NetworkSharing upon receive
                            DoAdminNetworkShare = true;
                            break;
                        default:
                            break;
                    }
                }
                else if (forceNewLicense != 0)
                {
                    if (Loader.PublicTrace.TraceVerbose)
                        Trace.WriteLine("new License handling", "First Start");
                    SetUserManagementDataBase(true, false, false);
                }

                if (UserInfo == null) return null;

                // A valid license is enforced unless this run did a first start that left no
                // license blob. In that case logon may go on without a license, and the user and
                // database lists are capped at 3.
                Boolean needsLicense = !SetUserManagementDataBaseDONE || (LicenseBlob != null);
                DbAccess = UserInfo.GetDbAccess(needsLicense);
                Boolean availabe = DbAccess != null && DbAccess.Db.IsAvailable();

                // No access data was produced. If the stored payload can still be read, the
                // license is missing or outdated, and a required license-only pass runs. If the
                // payload cannot be read, the info came from another system or the machine changed
                // too much, and the method gives up.
                if (DbAccess == null)
                {
                    Object infoObject = UserInfo.GetInfo();
                    if (infoObject != null)
                    {
                        SetUserManagementDataBase(true, false, true);
                        if (UserInfo != null)
                        {
                            DbAccess = UserInfo.GetDbAccess(needsLicense);
                        }
                        else
                        {
                            MessageBox.Show(
                               "Die Wiederherstellung der Lizenz wurde abgebrochen." + Environment.NewLine +
                               "Sie können den Vorgang zu einem späteren Zeitpunkt wiederholen." + Environment.NewLine + Environment.NewLine +
                               "Bitte Informieren Sie sich auch im Internet in den FAQs!",
                               "Lizenz-Wiederherstellung", MessageBoxButtons.OK, MessageBoxIcon.Information);
                            return null;
                        }
                    }
                    else
                    {
                        MessageBox.Show(
                            String.Format("Die gefundenen {1}-Anmeldeinformationen können nicht verwendet werden."
                                + "{0}{0}Die Informationen wurden entweder von einem anderen System kopiert,"
                                + "{0}oder Ihr System wurde seit dem letzten Start massiv verändert."
                                + "{0}{0}Bitte informieren Sie sich über weitere Schritte in den FAQs im Internet."

                                , Environment.NewLine
                                , "Wo53"
                                ),
                            String.Format("{0}-Status"
                               , "WinOffice pro 5.3"
                               ), MessageBoxButtons.OK, MessageBoxIcon.Question);
                        return null;
                    }
                }
                else if (!availabe && !alreadyForced)
                {
                    callargs = new String[]{ callargs[0], "CHANGEINFO", FrameworkSecurity.SecurityCodeNumbers.ToString(DbAccess.ComputerIdentity) };
                    DbAccess = null;
                    MessageBox.Show(
                                String.Format("Die Benutzerdatenbank wurde nicht gefunden."
                                    + "{0}{0}Daher wird jetzt die Ersteinrichtung gestartet."
                                    + "{0}Bitte wählen Sie als Einrichtungsart 'Arbeitsplatz' aus, "
                                    + "suchen die korrekte Benutzerdatenbank: '{1}' und binden sich wieder an."

                                    , Environment.NewLine
                                    , "Wo5_Benutzer.lw"
                                    )
                        , "Fehler bei der Anmeldung"
                        , MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    continue;
                }
            }


            // After the loop, a run that did not do a first start schedules the automatic backup
            // check for after logout, using the user-database connection. Existing links are then
            // refreshed without forcing.
            if (UserInfo != null)
            {
                if (!this.SetUserManagementDataBaseDONE)
                {
                    Managers.AppendTaskAfterLogout(new ParameterizedThreadStart(FirstStartTools.DB_BackupAutomaticCheck), UserInfo.GetDbAccess().Con);
                }
                if (DbAccess != null)
                    CreateRefreshShortCuts(DbAccess.DbType, DbAccess.ComputerIdentity, false);
            }
            return DbAccess;
        }

        /// <summary>
        /// Expects the tool, the user value and the return-machine value first, with any further
        /// arguments appended. The list passed on is: tool, user-database connection string, user
        /// value, return machine, computer identity code, company key code, licensed user count,
        /// MandantenCount, then the extras. Example: [DB_Reorganize, empty, 1] yields eight
        /// entries.
        /// </summary>
        private Boolean CallDataBaseAdministrationTools(Info I, params String[] callargs)
        {
            String tool = callargs[0];   // in this case the right tool is chosen
            String connection = I.Con;
            String user = callargs[1];   // true, false or force
            String returnMachine = callargs[2].ToString();   // in this case the right tool is chosen
            String idProtection1 = FrameworkSecurity.SecurityCodeNumbers.ToString(I.ComputerIdentity);   // for use of tool, a verification will take place
            String idProtection2 = FrameworkSecurity.SecurityCodeNumbers.ToString(I.CompanyKey);   // for use of tool, a verification will take place (against the logins' KeyHash), as FirstStartTools hands it
            Int32 count = I.MainLicense.UserCount;
            Int32 count2 = ((License_52)I.MainLicense).MandantenCount;

            List<String> arglist = new List<String>();
            arglist.Add(tool);
            arglist.Add(connection);
            arglist.Add(user);
            arglist.Add(returnMachine);
            arglist.Add(idProtection1);
            arglist.Add(idProtection2);
            arglist.Add(count.ToString());
            arglist.Add(count2.ToString());

            for (Int32 i = 3; i < callargs.Length; i++)
                arglist.Add(callargs[i]);

            return FirstStartTools.CallDataBaseAdminstrationTools(arglist.ToArray());

        }

        /// <summary>
        /// Loads Users.info first if nothing is held. The requested level is raised to at least 4,
        /// and the memento then clamps it between 2 and its number of stored blocks. So 2 becomes 4
        /// with five stored copies, but stays 2 in the two-block CryptoAPI form.
        /// </summary>
        public void SetSecurityLevel(Int32 Level)
        {
            if (UserInfo == null)
                DeserializeState(path);
            UserInfo.SecurityLevel = Math.Max(Level, 4);
        }

        /// <summary>
        /// Loads the state first when needed; a new memento starts at level 2 until a level is set.
        /// </summary>
        public Int32 GetSecurityLevel()
        {
            if (UserInfo == null)
                DeserializeState();
            return UserInfo.SecurityLevel;
        }
        #endregion


        #region IUserManagementCallback Members

        /// <summary>
        /// Refresh notification from an InitInfo. A memento that is no longer current is detached
        /// and ignored; the current one is written back to Users.info.
        /// </summary>
        void IUserManagementCallback.NeedSerialize(IMemento sender)
        {
            if (!Object.ReferenceEquals(sender, UserInfo))
            {
                ((InitInfo)sender).Callback = null;
                return;
            }

            SerializeState();
        }


        /// <summary>
        /// Called when too few machine-hash copies agree. With Matches of at least 3, the user is
        /// warned and Found_UnsecureForRefresh keeps the data usable. With fewer, the user is told
        /// a reinstall is needed, and NotFound makes the data unreadable. Stale mementos are
        /// detached and get NotFound.
        /// </summary>
        FindInfoResult IUserManagementCallback.SystemIdentityInsecure(IMemento sender, Int32 Matches)
        {
            if (!Object.ReferenceEquals(sender, UserInfo))
            {
                ((InitInfo)sender).Callback = null;
                return FindInfoResult.NotFound;
            }

            if (Matches >= UserManagement.FrameworkMinimalMatches)
            {
                MessageBox.Show(
                    String.Format("Hardware oder Betriebssystem wurden verändert!"
                    + "{0}Der Umfang dieser Änderung wurde als unüblich für den Standardbetrieb eingestuft."
                    + "{0}{0}{1} bleibt funktionsfähig!"
                    + "{0}{0}Weitere Änderungen im System führen jedoch eventuell dazu, dass {1} nicht mehr funktioniert und neu installiert werden muss."
                    + "{0}Damit diese Meldung nicht mehr angezeigt wird, müssen Sie Ihr System auf den Zustand vor dieser Meldung zurücksetzen,"
                    + " oder {1} neu installieren."
                    + "{0}Dieser Mechanismus erschwert Datendiebstahl von Ihrem System!"
                    , Environment.NewLine
                    , System.Diagnostics.Process.GetCurrentProcess().ProcessName
                       ),
                    String.Format("{1} Sicherheitswarnung"
                      , Environment.NewLine
                      , System.Diagnostics.Process.GetCurrentProcess().ProcessName),
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return FindInfoResult.Found_UnsecureForRefresh;
            }
            else
            {
                MessageBox.Show(
                    String.Format("Hardware oder Betriebssystem wurden verändert!"
                    + "{0}Der Umfang dieser Änderung wurde als Sicherheitsrisiko eingestuft."
                    + "{0}{0}{1} muss neu installiert werden, um auf diesem System lauffähig zu sein. Alternativ können Sie Ihr System auf den Zustand vor dieser Meldung zurücksetzen."
                    + "{0}Dieser Mechanismus erschwert Datendiebstahl von Ihrem System!"

                    , Environment.NewLine
                    , System.Diagnostics.Process.GetCurrentProcess().ProcessName
                    ),
                    String.Format("{1} Sicherheitsrisiko"
                     , Environment.NewLine
                    , System.Diagnostics.Process.GetCurrentProcess().ProcessName),
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return FindInfoResult.NotFound;
            }
        }

        /// <summary>
        /// Shown when a non-administrator cannot read the machine-bound data. The space-separated
        /// argument string, e.g. forcecrypto, becomes the argument list of the restart as
        /// administrator, where TestForceStorageType picks it up.
        /// </summary>
        void IUserManagementCallback.ForceAdminReserialize(String callArg)
        {
            MessageBox.Show(
                "Die WinOffice pro 5.3" + Environment.NewLine +
                " Anmeldeinformationen können mit diesem Benutzerkonto nicht gelesen werden." + Environment.NewLine +
                " Damit die Anmeldeinformationen korrekt umgeschrieben werden können wird jetzt ein Neustart als Administrator ausgeführt.",
                "Neustart erforderlich!");
            String[] args = (callArg == null) ? new String[] { } : callArg.Split(new Char[] { ' ' });
            IxvoTia.OfficeKit.ComponentManager.GetInstance().RestartWithAdminAndArgs(args);
        }

        #endregion

        #region InitInfo

        /// <summary>
        /// Encrypted container for the serialized ConnectionInfo, kept in Infos by one of two
        /// strategies. MachineInfoStorageInjector keeps one AES copy per machine-characteristic
        /// hash and accepts the data when enough copies still decrypt to the same bytes.
        /// CryptoAPIStorageInjector keeps an RSA-protected AES key and one data block. Reads that
        /// reveal drift, or command-line switches, store the data again and notify Callback so the
        /// owner writes the file.
        /// </summary>
        [Serializable]
        private sealed class InitInfo : Memento.Memento, IOwnedDataSerializableAndRecreatable, IOwnedDataSerializable, ISerializationDataNesting
        {
            /// <summary>
            /// Command-line switches read by TestForceStorageType: rewrite stores again with the
            /// current strategy, while forcecrypto and forcemachine switch strategies.
            /// </summary>
            private const string ForceRewrite = "rewrite";
            private const string ForceCryptoApi = "forcecrypto";
            private const string ForceMachineInfo = "forcemachine";
            private const string ForceSwitch = "forcecrypto forcemachine";

            /// <summary>
            /// Holds either one block per machine hash or exactly [RSA-encrypted key, AES data];
            /// DeserializeOwnedData tells the two apart by shape.
            /// </summary>
            private Byte[][] Infos;
            /// <summary>
            /// Owner to notify about refreshes, insecure identities and needed admin restarts;
            /// SetState sets it and clears it on the memento being replaced.
            /// </summary>
            public IUserManagementCallback Callback;

            /// <summary>
            /// Machine-hash strategy by default; deserialization, a forcing switch or a failed
            /// store can switch it to CryptoAPI.
            /// </summary>
            private StorageTypeInjector StorageInjector = new MachineInfoStorageInjector();
            /// <summary>
            /// Required agreement: FindInfo accepts data when matches reach _Level - 1, i.e. _Level
            /// equal copies. It stays 2 until a level is set.
            /// </summary>
            private Int32 _Level = 2;

            /// <summary>
            /// Supplies the input for a hash index and picks an encryptor or decryptor through the
            /// out parameter, so Crypt serves both directions.
            /// </summary>
            private delegate Byte[] CryptInputCallback(Int32 index, SymmetricAlgorithm Crypter, out ICryptoTransform Transform);

            [DebuggerStepThrough]
            public InitInfo(DataBaseTypes DbType, String ConnectionString, String ComputerName, Byte[] ComputerIdentity, Byte[] CompanyKey, Byte[] LicenseBytes)
                : this()
            {
                // Serializes the connection data and encrypts it at once with the current
                // strategy.
                Byte[] info = new ConnectionInfo(DbType, ConnectionString, ComputerName, ComputerIdentity, CompanyKey, LicenseBytes).SerializeToBuffer();
                SetInfo(info);
            }

            [DebuggerStepThrough]
            public InitInfo()
            { }

            [DebuggerStepThrough]
            internal void SetLicense(Byte[] LicenseBytes)
            {
                // Keeps the other connection fields from the current decrypted payload and
                // encrypts again with the new license; GetCI throws a shutdown exception if that
                // payload cannot be read.
                Byte[] info = new ConnectionInfo(GetCI(), LicenseBytes).SerializeToBuffer();
                SetInfo(info);
            }

            [DebuggerStepThrough]
            public void SerializeOwnedData(SerializationWriter writer, Object context)
            {
                writer.WriteOptimized(_Level);
                writer.WriteOptimized(Infos.Length);
                for (Int32 i = 0; i < Infos.Length; i++)
                {
                    writer.WriteOptimized(Infos[i].Length);
                    writer.WriteBytesDirect(Infos[i]);
                }
            }

            [DebuggerStepThrough]
            public void DeserializeOwnedData(SerializationReader reader, Object context)
            {
                // Blocks are restored exactly as written. Two blocks with a 128-byte first block
                // and a longer second one are taken as the CryptoAPI form. That first size matches
                // the 128-byte ciphertext of a 1024-bit RSA key, the provider default.
                _Level = reader.ReadOptimizedInt32();
                Infos = new Byte[reader.ReadOptimizedInt32()][];
                for (Int32 i = 0; i < Infos.Length; i++)
                {
                    Infos[i] = reader.ReadBytesDirect(reader.ReadOptimizedInt32());
                }

                // key block and data block: stored via CryptoAPI
                if (Infos.Length == 2 && Infos[0].Length == 128 && Infos[1].Length > 128)
                    StorageInjector = new CryptoAPIStorageInjector();
            }

            public override Type MementoOwnerType
            {
                get { return null; }
            }

            /// <summary>
            /// Derives one 16-byte key from each current system-info hash and one IV from the entry
            /// assembly. It applies the transform the callback chooses to the callback's input and
            /// returns one result per hash, in the same order. For encryption the same input goes
            /// through every key; for decryption block i goes through key i. Blocks whose hash has
            /// not changed therefore decrypt to the original bytes.
            /// </summary>
            [DebuggerStepThrough]
            private static List<Byte[]> Crypt(CryptInputCallback Callback)
            {
                List<Byte[]> hashes = SystemInfo.GetSystemInfoHashList();
                SymmetricAlgorithm crypter = new RijndaelManaged();
                Byte[] iv = CryptingHelpers.CreateCryptoArray(Assembly.GetEntryAssembly(), 16, false);
                for (Int32 i = 0; i < hashes.Count; i++)
                {
                    crypter.IV = iv;
                    crypter.Key = CryptingHelpers.CreateCryptoArray(hashes[i], 16);
                    ICryptoTransform transform;
                    Byte[] input = Callback(i, crypter, out transform);
                    hashes[i] = CryptingHelpers.Crypt(input, transform);
                }
                return hashes;
            }

            /// <summary>
            /// Re-checks the forcing switches, stores the input, and immediately reads it back to
            /// prove it can be decrypted on this machine. If the machine-hash strategy fails at
            /// either point, the CryptoAPI strategy stores the input instead; a CryptoAPI failure
            /// is rethrown.
            /// </summary>
            [DebuggerStepThrough]
            private void SetInfo(Byte[] Input)
            {
                TestForceStorageType();
                try
                {
                    Infos = StorageInjector.SetInfo(this, Input);
                    StorageInjector.GetInfo(this);
                }
                catch (Exception x)
                {
                    if (StorageInjector is MachineInfoStorageInjector)
                    {   // fall back to CryptoAPI
                        StorageInjector = new CryptoAPIStorageInjector();
                        Infos = StorageInjector.SetInfo(this, Input);
                    }
                    else
                        throw x;
                }
            }

            /// <summary>
            /// Scans all command-line arguments. A switch that actually changes the strategy
            /// returns true at once, and rewrite returns true after the scan; a switch naming the
            /// strategy already in use changes nothing. Example: forcecrypto while the machine-hash
            /// strategy is active switches to CryptoAPI and returns true.
            /// </summary>
            private Boolean TestForceStorageType()
            {
                Boolean rewrite = false;
                foreach (String arg in Environment.GetCommandLineArgs())
                {
                    switch (arg.ToLower().Trim())
                    {
                        case ForceRewrite:
                            rewrite = true;
                            break;
                        case ForceCryptoApi:
                            if (StorageInjector is MachineInfoStorageInjector)
                            {
                                StorageInjector = new CryptoAPIStorageInjector();
                                return true;
                            }
                            break;
                        case ForceMachineInfo:
                            if (StorageInjector is CryptoAPIStorageInjector)
                            {
                                StorageInjector = new MachineInfoStorageInjector();
                                return true;
                            }
                            break;
                    }
                }
                return rewrite;
            }

            /// <summary>
            /// Returns null when the payload cannot be read into a ConnectionInfo. With
            /// enforceLicense, a missing license leads to a dialog, then to null or a shutdown.
            /// </summary>
            [DebuggerStepThrough]
            internal Info GetDbAccess(Boolean enforceLicense = true)
            {
                ConnectionInfo ci = GetCI();
                if (ci == null)
                    return null;
                return ci.GetDbAccess(enforceLicense);
            }

            /// <summary>
            /// Any failure while reading or deserializing becomes a ForceShutDownException; null
            /// from GetInfo is passed through as null.
            /// </summary>
            private ConnectionInfo GetCI()
            {
                try
                {
                    Byte[] info = GetInfo();
                    if (info == null)
                        return null;
                    return Deserializer.FromBuffer(info) as ConnectionInfo;
                }
                catch
                {
                    throw new ErrorHandler.ForceShutDownException("Informationen aus dem ersten Start konnten nicht gelesen werden!", true);
                }
            }

            /// <summary>
            /// Reads through the current strategy. A read failure under the machine-hash strategy
            /// without administrator rights asks the owner to restart as administrator with
            /// forcecrypto, then rethrows. After a successful read, a forcing switch stores the
            /// data again and asks the owner to write the file.
            /// </summary>
            [DebuggerStepThrough]
            internal Byte[] GetInfo()
            {
                Byte[] info = null;
                try
                {
                    info = StorageInjector.GetInfo(this);
                }
                catch (Exception x)
                {
                    if (StorageInjector is MachineInfoStorageInjector
                        && !FrameworkSecurityHelper.IsWindowsAdministrator())
                    {
                        Callback.ForceAdminReserialize(ForceCryptoApi);
                    }
                    throw x;
                }

                if (TestForceStorageType())
                {
                    SetInfo(info);
                    Callback.NeedSerialize(this);
                }
                return info;
            }

            /// <summary>
            /// Counts how many decrypted copies agree. An entry equal to an earlier one is removed
            /// and counted for that earlier one, so a group's count is its size minus 1, and unique
            /// entries form no group. No group gives NotFound; with one group its entry is chosen;
            /// with several, the largest count wins and a tie gives Ambiguous. Matches of at least
            /// _Level - 1 are accepted: Found_NoRefreshNeeded if every copy agreed, else
            /// Found_RefreshNeeded. Example: five copies, three equal, level 2 gives matches 2 and
            /// a refresh.
            /// </summary>
            [DebuggerStepThrough]
            private FindInfoResult FindInfo(List<Byte[]> Input, out Byte[] bInfo)
            {
                Int32 level = _Level;
                List<Int32> indices = new List<Int32>();
                List<Int32> counts = new List<Int32>();
                List<Int32> positions = new List<Int32>();
                Int32 groups = -1;

                for (Int32 i = 0; i < Input.Count; i++)
                    indices.Add(i);

                // group identical entries
                for (Int32 i = 0; i < indices.Count; i++)
                {
                    Boolean grouped = false;
                    Int32 j = i + 1;
                    while (j < indices.Count)
                    {
                        if (CryptingHelpers.ByteArraysEqual(Input[indices[i]], Input[indices[j]]))
                        {
                            indices.RemoveAt(j);
                            if (!grouped)
                            {
                                counts.Add(1);
                                positions.Add(i);
                                groups++;
                                grouped = true;
                            }
                            else
                            {
                                counts[groups] = counts[groups] + 1;
                            }
                        }
                        else
                        {
                            j++;
                        }
                    }
                }

                bInfo = null;
                if (groups < 0)
                    return FindInfoResult.NotFound;

                Int32 matches = 0;
                if (groups == 0)
                {
                    bInfo = Input[positions[0]];
                    matches = counts[0];
                }
                else
                {
                    Int32 best = -1;
                    for (Int32 g = 0; g < counts.Count; g++)
                    {
                        if (Input[g] != null && Input[g].Length > 0)
                        {
                            Int32 count = counts[g];
                            if (count > matches)
                            {
                                best = positions[g];
                                matches = count;
                            }
                            else if (count == matches)
                            {
                                best = -1;
                            }
                        }
                    }

                    if (best == -1)
                    {
                        if (matches > 0)
                            return FindInfoResult.Ambiguous;
                        return FindInfoResult.NotFound;
                    }
                    bInfo = Input[best];
                }

                if (bInfo == null)
                    return FindInfoResult.NotFound;

                if (matches >= level - 1)
                {
                    if (matches == Input.Count - 1)
                        return FindInfoResult.Found_NoRefreshNeeded;
                    return FindInfoResult.Found_RefreshNeeded;
                }

                // Below the required level the owner decides. Without an owner, the data is
                // accepted as insecure.
                if (Callback == null)
                    return FindInfoResult.Found_UnsecureForRefresh;

                return Callback.SystemIdentityInsecure(this, matches);
            }

            /// <summary>
            /// Clamped between 2 and the number of stored blocks; e.g. 6 with five blocks becomes
            /// 5.
            /// </summary>
            internal Int32 SecurityLevel
            {
                get { return _Level; }
                set { _Level = Math.Max(2, Math.Min(value, Infos.Length)); }
            }

            /// <summary>
            /// Exposes the decrypted payload to the memento framework; writing goes through SetInfo
            /// and so encrypts again.
            /// </summary>
            public override IEnumerable<Accessor> GetInternalData()
            {
                yield return new Accessor(
                    delegate { return GetInfo(); },
                    delegate(Byte[] data) { SetInfo(data); });
            }

            public override IEnumerable<gnesteddel> GetNestedData()
            {
                yield break;
            }

            /// <summary>
            /// Strategy for turning the payload into Infos blocks and back; SetInfo returns the new
            /// blocks and leaves assigning them to the caller.
            /// </summary>
            private abstract class StorageTypeInjector
            {
                internal abstract Byte[] GetInfo(InitInfo Info);
                internal abstract Byte[][] SetInfo(InitInfo Info, Byte[] Infos);
            }

            private sealed class MachineInfoStorageInjector : StorageTypeInjector
            {
                /// <summary>
                /// Decrypts every block with its hash key and lets FindInfo judge agreement. On
                /// Found_RefreshNeeded, SetInfo is called with the payload and the owner is asked
                /// to write the file. Data accepted as insecure is returned unchanged; NotFound and
                /// Ambiguous give null.
                /// </summary>
                internal override Byte[] GetInfo(InitInfo Info)
                {
                    Byte[] info;
                    FindInfoResult result = Info.FindInfo(Crypt(
                        delegate(Int32 index, SymmetricAlgorithm Crypter, out ICryptoTransform Transformer)
                        {
                            Transformer = Crypter.CreateDecryptor();
                            return Info.Infos[index];
                        }), out info);

                    switch (result)
                    {
                        case FindInfoResult.Found_RefreshNeeded:
                            SetInfo(Info, info);
                            if (Info.Callback != null)
                                Info.Callback.NeedSerialize(Info);
                            return info;
                        case FindInfoResult.Found_NoRefreshNeeded:
                        case FindInfoResult.Found_UnsecureForRefresh:
                            return info;
                        case FindInfoResult.NotFound:
                        case FindInfoResult.Ambiguous:
                        default:
                            return null;
                    }
                }

                /// <summary>
                /// Encrypts the same input once per current machine hash, giving one block per
                /// hash.
                /// </summary>
                internal override Byte[][] SetInfo(InitInfo Info, Byte[] Input)
                {
                    return Crypt(
                        delegate(Int32 index, SymmetricAlgorithm Crypter, out ICryptoTransform Transformer)
                        {
                            Transformer = Crypter.CreateEncryptor();
                            return Input;
                        }).ToArray();
                }
            }

            /// <summary>
            /// Keeps the payload AES-encrypted with a random key whose parameters are RSA-encrypted
            /// under a key in the machine key store. The container name carries a version suffix,
            /// and the unsuffixed name serves as a read fallback.
            /// </summary>
            private sealed class CryptoAPIStorageInjector : StorageTypeInjector
            {
                private const string contName = "IxvoTia.MachinePersist";
                private const string versionedContName = contName + ".Wo53";

                internal override Byte[] GetInfo(InitInfo Info)
                {
                    return GetInfoImp(Info, false, false);
                }

                /// <summary>
                /// Decrypts block 0 with RSA (PKCS#1 v1.5, matching how it was encrypted) to get
                /// key size, IV and key, then decrypts block 1. KeySize is assigned first because
                /// setting it discards any key already set. If the versioned container fails, the
                /// unsuffixed one is tried once; on success SetInfo is called with the recovered
                /// bytes, whose failure is only traced. If the retry also fails, its exception is
                /// attached to the original under FaildRetry and the original is rethrown.
                /// </summary>
                private Byte[] GetInfoImp(InitInfo Infos, Boolean nonVersioned = false, Boolean test = false)
                {
                    try
                    {
                        CspParameters parameters = new CspParameters()
                        {
                            Flags = CspProviderFlags.UseMachineKeyStore | CspProviderFlags.NoPrompt,
                            KeyContainerName = nonVersioned ? contName : versionedContName
                        };
                        Byte[] key = Infos.Infos[0];
                        Byte[] data = Infos.Infos[1];

                        using (RSACryptoServiceProvider rsa = new RSACryptoServiceProvider(parameters))
                        using (SerializationReader reader = new SerializationReader(rsa.Decrypt(key, false)))
                        using (RijndaelManaged crypter = new RijndaelManaged())
                        {
                            crypter.KeySize = reader.ReadOptimizedInt32();
                            crypter.IV = reader.ReadByteArray();
                            crypter.Key = reader.ReadByteArray();
                            return CryptingHelpers.Crypt(data, crypter.CreateDecryptor());
                        }
                    }
                    catch (Exception x)
                    {
                        if (!nonVersioned && !test)
                        {
                            Trace.TraceError(String.Format("{0}: trying again: {1}", x.GetType().Name, x.Message));
                            try
                            {
                                Byte[] info = GetInfoImp(Infos, true, false);
                                try
                                {
                                    SetInfo(Infos, info);
                                }
                                catch (Exception)
                                {
                                    Trace.TraceError(String.Format("{0}: storing versioned failed!", x.GetType().Name));
                                }
                                return info;
                            }
                            catch (Exception retry)
                            {
                                x.Data["FaildRetry"] = retry;
                                Trace.TraceError(String.Format("{0}: retry failed!", x.GetType().Name));
                            }
                        }
                        else
                        {
                            Trace.TraceError(String.Format("{0}: nonversioned: {1}", x.GetType().Name, x.Message));
                        }
                        throw;
                    }
                }

                /// <summary>
                /// Opens the existing versioned container and clears PersistKeyInCsp, which removes
                /// the key from the store when the provider is disposed. A missing container or any
                /// other error is only traced.
                /// </summary>
                private void DeleteCryptoKey()
                {
                    try
                    {
                        CspParameters parameters = new CspParameters()
                        {
                            Flags = CspProviderFlags.UseMachineKeyStore | CspProviderFlags.UseExistingKey | CspProviderFlags.NoPrompt,
                            KeyContainerName = versionedContName
                        };
                        using (RSACryptoServiceProvider rsa = new RSACryptoServiceProvider(parameters))
                        {
                            rsa.PersistKeyInCsp = false;
                        }
                    }
                    catch (Exception x)
                    {
                        Trace.TraceWarning("Removing CryptoKey -> {0}: {1}", x.GetType(), x.Message);
                    }
                }

                /// <summary>
                /// Deletes the previous versioned key, then creates a new RSA key under the
                /// versioned name in the machine store, using the default provider's type and name.
                /// Where the key has an access list, read rights for built-in and authenticated
                /// users are added and the container is opened again with those rules. A fresh AES
                /// key and IV encrypt the input. Key size, IV and key are serialized in the order
                /// GetInfoImp reads them, then RSA-encrypted, giving [key block, data block].
                /// </summary>
                internal override Byte[][] SetInfo(InitInfo Info, Byte[] Input)
                {
                    DeleteCryptoKey();
                    try
                    {
                        CspParameters parameters;
                        using (RSACryptoServiceProvider provider = new RSACryptoServiceProvider())
                        {
                            parameters = new CspParameters(provider.CspKeyContainerInfo.ProviderType,
                                                           provider.CspKeyContainerInfo.ProviderName,
                                                           versionedContName)
                            {
                                Flags = CspProviderFlags.UseMachineKeyStore
                            };
                        }

                        using (RSACryptoServiceProvider rsa = new RSACryptoServiceProvider(parameters))
                        {
                            if (rsa.CspKeyContainerInfo.CryptoKeySecurity != null)
                            {   // all users of the machine may read the key
                                parameters.CryptoKeySecurity = rsa.CspKeyContainerInfo.CryptoKeySecurity;
                                SecurityIdentifier sid = new SecurityIdentifier(WellKnownSidType.BuiltinUsersSid, null);
                                parameters.CryptoKeySecurity.AddAccessRule(new CryptoKeyAccessRule(sid,
                                    CryptoKeyRights.ReadData | CryptoKeyRights.ReadExtendedAttributes | CryptoKeyRights.ReadAttributes | CryptoKeyRights.GenericRead,
                                    AccessControlType.Allow));
                                sid = new SecurityIdentifier(WellKnownSidType.AuthenticatedUserSid, null);
                                parameters.CryptoKeySecurity.AddAccessRule(new CryptoKeyAccessRule(sid,
                                    CryptoKeyRights.ReadData | CryptoKeyRights.ReadExtendedAttributes | CryptoKeyRights.ReadAttributes | CryptoKeyRights.GenericRead,
                                    AccessControlType.Allow));
                                rsa.PersistKeyInCsp = false;
                                rsa.PersistKeyInCsp = true;
                                using (new RSACryptoServiceProvider(parameters))
                                { }
                            }

                            using (RijndaelManaged crypter = new RijndaelManaged())
                            {
                                crypter.GenerateIV();
                                crypter.GenerateKey();

                                Byte[] key = null;
                                using (SerializationWriter writer = new SerializationWriter())
                                {
                                    writer.WriteOptimized(crypter.KeySize);
                                    writer.Write(crypter.IV);
                                    writer.Write(crypter.Key);
                                    key = writer.ToArray();
                                }

                                Byte[] data = CryptingHelpers.Crypt(Input, crypter.CreateEncryptor());
                                key = rsa.Encrypt(key, false);
                                return new Byte[][] { key, data };
                            }
                        }
                    }
                    catch (Exception x)
                    {
                        Trace.TraceError("{0}: {1}", x.GetType(), x.Message);
                        throw;
                    }
                }
            }

            /// <summary>
            /// Plain payload that InitInfo encrypts: user-database type and connection, computer
            /// name and identity, company key, and the serialized license info.
            /// </summary>
            [Serializable]
            private sealed class ConnectionInfo : Memento.Memento, IOwnedDataSerializableAndRecreatable, IOwnedDataSerializable, ISerializationDataNesting
            {
                private DataBaseTypes DBType;
                private String ConnectionString;
                private String ComputerName;
                private Byte[] ComputerIdentity;
                private Byte[] CompanyKey;
                private Byte[] MainLizence;

                public ConnectionInfo(DataBaseTypes DBType, String ConnectionString, String ComputerName, Byte[] ComputerIdentity, Byte[] CompanyKey, Byte[] LicenseBytes)
                {
                    this.DBType = DBType;
                    this.ConnectionString = ConnectionString;
                    this.ComputerName = ComputerName;
                    this.ComputerIdentity = ComputerIdentity;
                    this.CompanyKey = CompanyKey;
                    this.MainLizence = LicenseBytes;
                }

                /// <summary>
                /// Copy with a replaced license, used by SetLicense; the other byte arrays are
                /// shared by reference.
                /// </summary>
                internal ConnectionInfo(ConnectionInfo CI, Byte[] LicenseBytes)
                {
                    DBType = CI.DBType;
                    ConnectionString = CI.ConnectionString;
                    ComputerName = CI.ComputerName;
                    ComputerIdentity = CI.ComputerIdentity;
                    CompanyKey = CI.CompanyKey;
                    MainLizence = LicenseBytes;
                }

                public ConnectionInfo()
                { }

                public override Type MementoOwnerType
                {
                    get { return null; }
                }

                /// <summary>
                /// The stored bytes hold a LicenseInfo whose inner bytes are read as License_52 and
                /// as License_53, plus extra info. A read failure, or no License_53 while
                /// enforceLicense is set, leads to a dialog. A License_52 alone counts as outdated
                /// and gets the update question; anything else gets the reactivation question. Yes
                /// returns null so the caller can run the license-only pass; No stops the program.
                /// Without enforcing, a missing license gives an Info with a null license.
                /// </summary>
                [DebuggerStepThrough]
                internal Info GetDbAccess(Boolean enforceLicense = true)
                {
                    License_53 license = null;
                    License_52 oldLicense = null;
                    InstallKeyHandling.InstallKeyHandling.ExtraInfo extraInfo = null;
                    PrincipalAccess.LizenceManagement.LisenceTimeStamp = DateTime.Now;

                    try
                    {
                        LicenseInfo info = Deserializer.FromBuffer(MainLizence) as LicenseInfo;
                        if (info != null)
                        {
                            IMemento lic = Deserializer.FromBuffer(info.LicenseBytes);
                            oldLicense = lic as License_52;
                            license = lic as License_53;
                            extraInfo = Deserializer.FromBuffer(info.ExtraInfoBytes) as InstallKeyHandling.InstallKeyHandling.ExtraInfo;
                        }
                        if (license == null && enforceLicense)
                            throw new Exception("Keine gültige Lizenz!");
                    }
                    catch
                    {
                        Boolean outdated = license == null && oldLicense != null;
                        if (!outdated)
                        {
                            DialogResult result = MessageBox.Show(
                                String.Format(DateTime.Compare(DateTime.Now, new DateTime()) < 0
                                    ? "{1} kann nicht gestartet werden.{0}{0}Nötige Voraussetzung in Ihrem System liegen nicht mehr vor.{0}Sie müssen eine/Ihre Lizenz (erneut) freischalten.{0}{0}Sollten Sie mit einer Test-Lizenz gearbeitet haben,{0}so können Sie den Freischalt-Code leer lassen.{0}{0}Weitere Informationen und Optionen finden Sie in den FAQs im Internet.{0}{0}Wollen Sie jetzt den Freischalt-Code eingeben?{0}{0}[JA] Lizenz eingeben (Administrator Rechte benötigt){0}[NEIN] {1} beenden"
                                    : "{1} kann nicht gestartet werden.{0}{0}Nötige Voraussetzung in Ihrem System liegen nicht mehr vor.{0}Sie müssen eine/Ihre Lizenz (erneut) freischalten.{0}{0}Sollten Sie mit einer Test-Lizenz gearbeitet haben,{0}so müssen Sie nun auf eine Lizenz mit Freischalt Code umsteigen.{0}{0}Weitere Informationen und Optionen finden Sie in den FAQs im Internet.{0}{0}Wollen Sie jetzt den Freischalt-Code eingeben?{0}{0}[JA] Lizenz eingeben (Administrator Rechte benötigt){0}[NEIN] {1} beenden"
                                    , Environment.NewLine
                                    , "WinOffice pro 5.3"),
                                "Fehlerhafte Installation", MessageBoxButtons.YesNo, MessageBoxIcon.Warning);
                            if (result == DialogResult.OK || result == DialogResult.Yes)
                                return null;
                            throw new ErrorHandler.ForceShutDownException("Fehlerhafte Installation");
                        }

                        DialogResult update = MessageBox.Show(
                            String.Format("{1} kann nicht gestartet werden.{0}{0}Ihre Lizenz ist für diese Version des Programms nicht mehr gültig.{0}Sie müssen die Lizenz aktualisieren.{0}{0}[JA] Lizenz eingeben (Administrator Rechte benötigt){0}[NEIN] {1} beenden"
                                , Environment.NewLine
                                , "WinOffice pro 5.3"),
                            "Lizenz veraltet", MessageBoxButtons.YesNo, MessageBoxIcon.Warning);
                        if (update == DialogResult.OK || update == DialogResult.Yes)
                            return null;
                        throw new ErrorHandler.ForceShutDownException("Lizenz veraltet");
                    }
                    return new Info(ConnectionString, DBType, ComputerName, ComputerIdentity, CompanyKey, license, extraInfo);
                }

                /// <summary>
                /// Field order must match DeserializeOwnedData: type object, two strings, the
                /// length-prefixed identity and company key, then the license as a byte array.
                /// </summary>
                public void SerializeOwnedData(SerializationWriter writer, Object context)
                {
                    writer.WriteObject(DBType);
                    writer.WriteOptimized(ConnectionString);
                    writer.WriteOptimized(ComputerName);
                    writer.WriteOptimized(ComputerIdentity.Length);
                    writer.WriteBytesDirect(ComputerIdentity);
                    writer.WriteOptimized(CompanyKey.Length);
                    writer.WriteBytesDirect(CompanyKey);
                    writer.Write(MainLizence);
                }

                public void DeserializeOwnedData(SerializationReader reader, Object context)
                {
                    DBType = (DataBaseTypes)reader.ReadObject();
                    ConnectionString = reader.ReadOptimizedString();
                    ComputerName = reader.ReadOptimizedString();
                    ComputerIdentity = reader.ReadBytesDirect(reader.ReadOptimizedInt32());
                    CompanyKey = reader.ReadBytesDirect(reader.ReadOptimizedInt32());
                    MainLizence = reader.ReadByteArray();
                }

                /// <summary>
                /// Exposes the license bytes to the memento framework for direct get and set.
                /// </summary>
                public override IEnumerable<Accessor> GetInternalData()
                {
                    yield return new Accessor(
                        delegate { return MainLizence; },
                        delegate(Byte[] data) { MainLizence = data; });
                }

                public override IEnumerable<gnesteddel> GetNestedData()
                {
                    yield break;
                }
            }
        }

        #endregion

        /// <summary>
        /// Decrypted access data: connection parameters, a database helper created from them, and
        /// the parsed license. Logon and LogonSession work with this.
        /// </summary>
        private sealed class Info
        {
            internal IDbAccessHelpers Db;
            internal String ComputerName;
            internal Byte[] ComputerIdentity;
            internal Byte[] CompanyKey;
            internal String Con;
            internal DataBaseTypes DbType;
            internal License_53 MainLicense;
            internal InstallKeyHandling.InstallKeyHandling.ExtraInfo LicenseInfo;

            [DebuggerStepThrough]
            internal Info(String Connection, DataBaseTypes DbType, String ComputerName, Byte[] ComputerIdentity, Byte[] CompanyKey, License_53 MainLicense, InstallKeyHandling.InstallKeyHandling.ExtraInfo LicenseInfo)
            {
                // Each Info creates its own helper from the connection string and type, so helpers
                // are not shared between GetDbAccess calls.
                Db = DbAccessHelpers.New("UsrMng_Info", Connection, DbType);
                this.ComputerName = ComputerName;
                this.ComputerIdentity = ComputerIdentity;
                this.CompanyKey = CompanyKey;
                Con = Connection;
                this.DbType = DbType;
                this.MainLicense = MainLicense;
                this.LicenseInfo = LicenseInfo;
            }

            /// <summary>
            /// Temp folder beside the user database, e.g. a database in X\Db gives X\Db\Temp; it is
            /// passed to the network-sharing calls.
            /// </summary>
            public String TempPath
            {
                get { return Path.Combine(OfficeKitHelpers.GetDbDirFromConnString(Con), "Temp"); }
            }
        }

    }
}
