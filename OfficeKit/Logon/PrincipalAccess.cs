using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Runtime.Serialization;
using System.Security.Principal;
using System.Threading;
using IxvoTia.OfficeKit.Data;
using IxvoTia.OfficeKit.ErrorHandling;
using IxvoTia.OfficeKit.Helpers;

namespace IxvoTia.OfficeKit.Logon
{
    /// <summary>
    /// Access to the signed-on user: the logon (UserManagement) puts an OfficeKitPrincipal on the
    /// thread (Thread.CurrentPrincipal); everything here reads it from there. Without one there
    /// is no user, no database and no licence.
    /// </summary>
    public abstract partial class PrincipalAccess
    {
        private const string GetUserInfo = "SELECT TAuthentifizierung.NickName, TBenutzer.VorName, TBenutzer.NachName, TBenutzer.Abteilung, TBenutzer.Email, TBenutzer.Telefon, TBenutzer.Signatur FROM TAuthentifizierung, TBenutzer WHERE TAuthentifizierung.BenutzerID = TBenutzer.BenutzerID AND TBenutzer.BenutzerID = @ID";

        /// <summary>
        /// The last principal seen in this application domain; CheckPrincipal puts it back on a
        /// thread of this domain that has lost it.
        /// </summary>
        private static OfficeKitPrincipal DomainPrincipal;

        protected PrincipalAccess()
        { }

        /// <summary>
        /// Builds the principal of a logon.
        /// </summary>
        protected OfficeKitPrincipal _CreatePrincipal(GenericIdentity Identity, RightFlagDictionary Rights,
                                                      string DBName, string Connection, DataBaseTypes DBType,
                                                      string UserConnection, DataBaseTypes UserDBType,
                                                      License_53 MainLicense, List<KeyValuePair<string, object>> LicenseInfos)
        {
            OfficeKitIdentity identity = Identity as OfficeKitIdentity;
            if (identity == null)
                throw new ArgumentException("Nur eine OfficeKit-Identität kann angemeldet werden.", "Identity");

            return new OfficeKitPrincipal(identity, Rights ?? new RightFlagDictionary(), DBName, Connection, DBType,
                                          UserConnection, UserDBType, MainLicense,
                                          LicenseInfos ?? new List<KeyValuePair<string, object>>());
        }

        private static OfficeKitPrincipal Current
        {
            get
            {
                OfficeKitPrincipal principal = Thread.CurrentPrincipal as OfficeKitPrincipal;
                if (principal != null)
                    DomainPrincipal = principal;
                return principal;
            }
        }

        /// <summary>
        /// The signed-on user; null without logon.
        /// </summary>
        public static OfficeKitIdentity CurrentIdentity
        {
            get
            {
                OfficeKitPrincipal principal = Current;
                return principal == null ? null : principal.OfficeKitIdentity;
            }
        }

        /// <summary>
        /// Name of the data database (Mandant) chosen at logon; null without logon.
        /// </summary>
        public static string SelectedDataBase
        {
            get
            {
                OfficeKitPrincipal principal = Current;
                return principal == null ? null : principal.DataBaseName;
            }
        }

        /// <summary>
        /// True when there is no signed-on data database to work with (no logon, e.g. in the
        /// designer or before the logon).
        /// </summary>
        public static bool DbInactive
        {
            get
            {
                OfficeKitPrincipal principal = Current;
                return principal == null || String.IsNullOrEmpty(principal.Connection);
            }
        }

        /// <summary>
        /// The provider of the data database.
        /// </summary>
        public static DataBaseTypes GetMainDbType()
        {
            OfficeKitPrincipal principal = Current;
            if (principal == null)
                throw new InvalidOperationException("Es ist kein Benutzer angemeldet.");
            return principal.DBType;
        }

        /// <summary>
        /// Folder for files all users of the data database share, beside the data database (made when missing).
        /// </summary>
        public static string SharedFileFolderPath
        {
            get
            {
                OfficeKitPrincipal principal = Current;
                if (principal == null)
                    throw new InvalidOperationException("Es ist kein Benutzer angemeldet.");
                string path = Path.Combine(OfficeKitHelpers.GetDbDirFromConnString(principal.Connection), "SharedFiles");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        /// <summary>
        /// True with a full licence.
        /// </summary>
        public static bool IsValidLicense
        {
            get
            {
                License_53 license = CurrentLicense;
                return license != null && license.IsFullLizence;
            }
        }

        /// <summary>
        /// True while working under a test licence (or a timed licence run out into its test
        /// days); also without any licence.
        /// </summary>
        public static bool IsTestLicense
        {
            get { return !IsValidLicense; }
        }

        public static bool IsProfessionalLicense
        {
            get { return IsValidLicense && CurrentLicense.Edition == License_53.LicenseEdition.Professional; }
        }

        public static bool IsPremiumLicense
        {
            get { return IsValidLicense && CurrentLicense.Edition == License_53.LicenseEdition.Premium; }
        }

        private static License_53 CurrentLicense
        {
            get
            {
                OfficeKitPrincipal principal = Current;
                return principal == null ? null : principal.MainLicense;
            }
        }

        /// <summary>
        /// True when the data database of the logon can be reached. Otherwise TrySolve gets the
        /// name of the data database and decides (e.g. after the user found it again).
        /// </summary>
        public static bool IsMainDbAvailable(Predicate<string> TrySolve)
        {
            OfficeKitPrincipal principal = Current;
            if (principal == null)
                return false;
            if (DbAccessHelpers.IsDbAvailable(principal.DBType, principal.Connection))
                return true;
            return TrySolve != null && TrySolve(principal.DataBaseName);
        }

        /// <summary>
        /// The user with the given BenutzerID, read from the user database; null when unknown.
        /// </summary>
        public static OfficeKitIdentity QueryUserInfoFor(int BenutzerID)
        {
            OfficeKitPrincipal principal = Current;
            if (principal == null)
                return null;

            using (IDbAccessHelpers db = DbAccessHelpers.New("PrincipalAccess_UserInfo", principal.UserConnection, principal.UserDBType))
            {
                bool wasOpen = db.Open();
                try
                {
                    using (DataTable table = db.DbQueryTable(GetUserInfo, db.CreateParameter(BenutzerID, "ID")))
                    {
                        if (table.Rows.Count == 0)
                            return null;
                        DataRow user = table.Rows[0];
                        return new OfficeKitIdentity(user["NickName"] as string, "OfficeKit UserDB Query", null, BenutzerID,
                                                     user["VorName"] as string, user["NachName"] as string,
                                                     user["Abteilung"] as string, user["Email"] as string,
                                                     user["Telefon"] as string, user["Signatur"] as string,
                                                     -1, null);
                    }
                }
                finally
                {
                    db.Close(wasOpen);
                }
            }
        }

        /// <summary>
        /// Makes sure the current thread carries the principal of the logon: a thread of this
        /// domain that lost it gets back the one last seen here. Before the logon (first start,
        /// licence dialogs) there is none, which is fine; a foreign signed-on principal in its
        /// place ends the plug-in.
        /// </summary>
        public static void CheckPrincipal()
        {
            if (Current != null)
                return;
            OfficeKitPrincipal principal = DomainPrincipal;
            if (principal != null)
            {
                Thread.CurrentPrincipal = principal;
                return;
            }
            IPrincipal foreign = Thread.CurrentPrincipal;
            if (foreign != null && foreign.Identity != null && foreign.Identity.IsAuthenticated)
                throw new ErrorHandler.FatalPluginErrorException(null);
        }

        /// <summary>
        /// The signed-on user with the data the framework needs: user id, computer identity,
        /// computer profile and the company key.
        /// </summary>
        [Serializable]
        public sealed class OfficeKitIdentity : GenericIdentity
        {
            public OfficeKitIdentity(string Name, string AuthenticationType, byte[] ComputerUID, int BenutzerID,
                                     string VorName, string NachName, string Abteilung, string Email,
                                     string Telefon, string Signatur, int ComputerProfile, byte[] CompanyKey)
                : base(Name ?? String.Empty, AuthenticationType ?? String.Empty)
            {
                this.ComputerUID = ComputerUID;
                this.BenutzerID = BenutzerID;
                this.VorName = VorName;
                this.NachName = NachName;
                this.Abteilung = Abteilung;
                this.Email = Email;
                this.Telefon = Telefon;
                this.Signatur = Signatur;
                this.ComputerProfile = ComputerProfile;
                this.CompanyKey = CompanyKey;
            }

            private OfficeKitIdentity(SerializationInfo info, StreamingContext context)
                : this(info.GetString("OK.Name"), info.GetString("OK.AuthenticationType"),
                       (byte[])info.GetValue("OK.ComputerUID", typeof(byte[])), info.GetInt32("OK.BenutzerID"),
                       info.GetString("OK.VorName"), info.GetString("OK.NachName"), info.GetString("OK.Abteilung"),
                       info.GetString("OK.Email"), info.GetString("OK.Telefon"), info.GetString("OK.Signatur"),
                       info.GetInt32("OK.ComputerProfile"), (byte[])info.GetValue("OK.CompanyKey", typeof(byte[])))
            { }

            protected override void GetObjectData(SerializationInfo info, StreamingContext context)
            {
                info.AddValue("OK.Name", Name);
                info.AddValue("OK.AuthenticationType", AuthenticationType);
                info.AddValue("OK.ComputerUID", ComputerUID, typeof(byte[]));
                info.AddValue("OK.BenutzerID", BenutzerID);
                info.AddValue("OK.VorName", VorName);
                info.AddValue("OK.NachName", NachName);
                info.AddValue("OK.Abteilung", Abteilung);
                info.AddValue("OK.Email", Email);
                info.AddValue("OK.Telefon", Telefon);
                info.AddValue("OK.Signatur", Signatur);
                info.AddValue("OK.ComputerProfile", ComputerProfile);
                info.AddValue("OK.CompanyKey", CompanyKey, typeof(byte[]));
            }

            public byte[] ComputerUID { get; private set; }
            public int BenutzerID { get; private set; }
            public string VorName { get; private set; }
            public string NachName { get; private set; }
            public string Abteilung { get; private set; }
            public string Email { get; private set; }
            public string Telefon { get; private set; }
            public string Signatur { get; private set; }
            public int ComputerProfile { get; private set; }
            public byte[] CompanyKey { get; private set; }
        }

        /// <summary>
        /// The principal of a logon: the user, the rights and the databases chosen, and the
        /// licence the logon found.
        /// </summary>
        [Serializable]
        public sealed class OfficeKitPrincipal : IPrincipal
        {
            internal OfficeKitPrincipal(OfficeKitIdentity Identity, RightFlagDictionary Rights,
                                        string DataBaseName, string Connection, DataBaseTypes DBType,
                                        string UserConnection, DataBaseTypes UserDBType,
                                        License_53 MainLicense, List<KeyValuePair<string, object>> LicenseInfos)
            {
                this.OfficeKitIdentity = Identity;
                this.Rights = Rights;
                this.DataBaseName = DataBaseName;
                this.Connection = Connection;
                this.DBType = DBType;
                this.UserConnection = UserConnection;
                this.UserDBType = UserDBType;
                this._MainLicense = MainLicense;
                this.MainLicenseBytes = MainLicense == null ? null : MainLicense.SerializeToBuffer();
                this.LicenseInfos = LicenseInfos;
            }

            // The licence travels into the plug-in domains in its own serialized form (licence
            // classes need not be marked serializable) and is read again on first use there.
            private readonly byte[] MainLicenseBytes;
            [NonSerialized]
            private License_53 _MainLicense;

            public OfficeKitIdentity OfficeKitIdentity { get; private set; }
            public RightFlagDictionary Rights { get; private set; }
            public string DataBaseName { get; private set; }
            public string Connection { get; private set; }
            public DataBaseTypes DBType { get; private set; }
            public string UserConnection { get; private set; }
            public DataBaseTypes UserDBType { get; private set; }
            public License_53 MainLicense
            {
                get
                {
                    if (_MainLicense == null && MainLicenseBytes != null)
                        _MainLicense = Memento.Memento.Deserializer.FromBuffer(MainLicenseBytes) as License_53;
                    return _MainLicense;
                }
            }

            /// <summary>
            /// Readable licence entries (label, text) for the info pages.
            /// </summary>
            public List<KeyValuePair<string, object>> LicenseInfos { get; private set; }

            public IIdentity Identity
            {
                get { return OfficeKitIdentity; }
            }

            /// <summary>
            /// A role is a scope name (UserAccessRights.StandardScopes); the user is in it when
            /// holding any right there.
            /// </summary>
            public bool IsInRole(string role)
            {
                UserAccessRights.StandardScopes scope;
                if (!Enum.TryParse(role, out scope))
                    return false;
                return Rights.GetRights((UserAccessRights.StandardScopesDb)(int)scope) != UserAccessRights.Right.NoAccess;
            }
        }
    }
}
