/*
 * Gives each test a fresh user database, because xUnit constructs the class anew for every test.
 * The constructor calls the first-start routines of the tools library by reflection, using a
 * random 20-byte company key. The tests build UserManagement and its nested logon session by
 * reflection, then check password hashing and the retry limit. They fill rights dictionaries from
 * inserted rows and test them against a principal made by a PrincipalAccess subclass, and they
 * probe the licence entry points. Dispose removes the temporary folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Security.Principal;
using System.Text;
using System.Threading;
using IxvoTia.OfficeKit;
using IxvoTia.OfficeKit.Data;
using IxvoTia.OfficeKit.Logon;
using IxvoTia.OfficeKit.Plugin.Communication;
using IxvoTia.OfficeKit.Security;
using Xunit;
using Rights = IxvoTia.OfficeKit.UserAccessRights;

namespace IxvoTia.Tests.Part006
{
    /// <summary>
    /// The logon of 006 behind the licence gate: a user database made as the first start makes it (001), the
    /// logon session of UserManagement on it, the rights and principal the logon sets, and the licence checks.
    /// </summary>
    public class LogonTests : IDisposable
    {
        /// <summary>
        /// This covers every visibility and both static and instance members, so one lookup finds
        /// any method. GetMethod still throws AmbiguousMatchException if the name is overloaded.
        /// </summary>
        const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;
        /// <summary>
        /// Internal logon types are looked up by name in the assembly that holds PrincipalAccess.
        /// </summary>
        static readonly Assembly Framework = typeof(PrincipalAccess).Assembly;
        static readonly string Install = FindInstall(AppDomain.CurrentDomain.BaseDirectory);

        /// <summary>
        /// Same upward walk as Wo5Database.FindInstallDir: the trailing separator is trimmed so
        /// each step really reaches the parent.
        /// </summary>
        static string FindInstall(string Dir)
        {
            while (!File.Exists(Path.Combine(Dir, "IxvoTia.sln")))
                Dir = Path.GetDirectoryName(Dir.TrimEnd(Path.DirectorySeparatorChar));
            return Path.Combine(Dir, "build", "install");
        }

        /// <summary>
        /// Target is null for static methods. The inner exception is rethrown, so tests can match
        /// LogonFailedException and the licence messages directly.
        /// </summary>
        static object Call(Type Owner, object Target, string Method, params object[] Args)
        {
            try
            {
                return Owner.GetMethod(Method, Any).Invoke(Target, Args);
            }
            catch (TargetInvocationException x)
            {
                throw x.InnerException;
            }
        }

        /// <summary>
        /// One GUID-named folder per test instance, deleted in Dispose.
        /// </summary>
        readonly string Dir = Path.Combine(Path.GetTempPath(), "ixvotia_t6_" + Guid.NewGuid().ToString("N"));
        // the company key as FirstStartTools.CreateUserDbAccess makes it
        readonly byte[] CompanyKey = CryptingHelpers.CreateRandomArray(20);
        /// <summary>
        /// Set once in the constructor from CreateNewUserDB's returned connection string.
        /// </summary>
        readonly string UserConnection;

        /// <summary>001's first start: UserRequestHandlers.CreateNewUserDB, then FinishBenutzerDbActions' UpdateStandardDataBase.</summary>
        public LogonTests()
        {
            // Loaded from a fixed path under Tools, not found by searching the install folder.
            Assembly tools = Assembly.LoadFrom(Path.Combine(Install, "Tools", "KIT_DbTools", "IxvoTia.WinOfficePro5.DataBase.dll"));
            Directory.CreateDirectory(Dir);
            UserConnection = (string)Call(tools.GetType("IxvoTia.WinOfficePro5.DataBase.UserRequestHandlers", true), null, "CreateNewUserDB",
                                          null, Path.Combine(Dir, "Wo5_Benutzer.lw"), DataBaseTypes.Access2000, "");
            // The data connection is derived by name: ".../Wo5_Benutzer.lw" becomes
            // ".../Wo5_Daten.lw" in the same folder. The same CompanyKey is used later to hash and
            // validate passwords.
            using (IDbAccessHelpers db = Open())
                Call(tools.GetType("IxvoTia.OfficeKit.DataBase.Maintenance.DataBaseWinOffice5Benutzer", true), null, "UpdateStandardDataBase",
                     db, "Standard", UserConnection.Replace("Wo5_Benutzer", "Wo5_Daten"), "Access2000", CompanyKey, false, false);
        }

        IDbAccessHelpers Open()
        {
            // The caller disposes the returned helper.
            IDbAccessHelpers db = DbAccessHelpers.New("Part006", UserConnection, DataBaseTypes.Access2000);
            db.Open();
            return db;
        }

        public void Dispose()
        {
            // Finalizers run first so database handles let go of the files before the folder is
            // deleted.
            GC.Collect();
            GC.WaitForPendingFinalizers();
            try { Directory.Delete(Dir, true); } catch (IOException) { }
        }

        /// <summary>
        /// Each call reads the database afresh, so a test that changes rows calls it again to see
        /// the change.
        /// </summary>
        object LogonSession()
        {
            return LogonSession(UserConnection, CompanyKey);
        }

        /// <summary>UserManagement with the logon session its Logon opens on the user database.</summary>
        internal static object LogonSession(string UserConnection, byte[] CompanyKey)
        {
            Type um = Framework.GetType("IxvoTia.OfficeKit.Logon.UserManagement", true);
            object manager = Activator.CreateInstance(um, true);
            // The nested Info is built through a non-public constructor: the connection, the
            // database type, the machine name, 20 zero bytes, the company key and three nulls.
            object info = Activator.CreateInstance(um.GetNestedType("Info", Any), Any, null,
                new object[] { UserConnection, DataBaseTypes.Access2000, Environment.MachineName, new byte[20], CompanyKey, null, null }, null);
            ((IDbAccessHelpers)info.GetType().GetField("Db", Any).GetValue(info)).Open();
            um.GetField("Session", Any).SetValue(manager, Activator.CreateInstance(um.GetNestedType("LogonSession", Any), info));
            return manager;
        }

        static bool Validate(object Manager, string Password)
        {
            // Login 1 is the administrator that the first start leaves.
            return Validate(Manager, 1, Password);
        }

        /// <summary>The password check of the logon (OfficeKitLogon.DoLogon) for the login with the ID.</summary>
        internal static bool Validate(object Manager, int Login, string Password)
        {
            // Exceptions from ValidateUser come through Call unwrapped.
            return (bool)Call(Manager.GetType(), Manager, "ValidateUser", Login, Password);
        }

        [Fact]
        public void PasswordIsCheckedAgainstItsHashWithTheCompanyKey()
        {
            object manager = LogonSession();
            // the first start leaves the administrator with the empty password
            Assert.False(Validate(manager, "Geheim"));
            // A null password passes while no password is stored.
            Assert.True(Validate(manager, null));

            // a password stored as the user editing (BenutzerDiskret) stores it
            using (IDbAccessHelpers db = Open())
                db.ExecuteQueryExt("UPDATE TAuthentifizierung SET PWDHash = @H WHERE AuthentifizierungID = 1",
                             db.CreateParameter(CryptingHelpers.CreateSHAHash("Geheim", CompanyKey), "H"));
            manager = LogonSession();
            // Once a hash is stored, the empty password no longer passes.
            Assert.False(Validate(manager, ""));
            Assert.True(Validate(manager, "Geheim"));
            // the same password hashed with another installation's key does not match
            Assert.False(CryptingHelpers.ByteArraysEqual(CryptingHelpers.CreateSHAHash("Geheim", CompanyKey),
                                                         CryptingHelpers.CreateSHAHash("Geheim", CryptingHelpers.CreateRandomArray(20))));
        }

        [Fact]
        public void LogonEndsAfterTheFirstTryAndThreeMore()
        {
            // The loop stops when a try succeeds or when PasswordTryAllowed returns false. Here
            // one of the two calls throws instead, and Record.Exception captures that.
            object manager = LogonSession();
            Type um = manager.GetType();
            int tries = 0;
            bool valid = false;
            // the loop of OfficeKitLogon.DoLogon
            Exception end = Record.Exception(() =>
            {
                while (!valid && (bool)Call(um, manager, "PasswordTryAllowed"))
                {
                    valid = Validate(manager, "falsch");
                    tries++;
                }
            });
            // Matched by type name because the exception type is not referenced at compile time.
            Assert.Equal("LogonFailedException", end.GetType().Name);
            // Four tries: the first one plus three more, each with a wrong password.
            Assert.Equal(4, tries);
            // afterwards even the right password is refused
            Assert.Equal("LogonFailedException", Record.Exception(() => Validate(manager, "")).GetType().Name);
        }

        /// <summary>
        /// Builds a principal through the inherited _CreatePrincipal with a fixed identity for
        /// login 1 and whatever rights dictionary is passed in.
        /// </summary>
        sealed class Gate : PrincipalAccess
        {
            public OfficeKitPrincipal Principal(RightFlagDictionary Rights)
            {
                var user = new OfficeKitIdentity("Administrator", "OfficeKit", new byte[20], 1, "Klaus", "Mustermann", null, null, null, null, 1, null);
                return _CreatePrincipal(user, Rights, "Standard", null, DataBaseTypes.Access2000, null, DataBaseTypes.Access2000, null, null);
            }
        }

        [Fact]
        public void RightsOfTheUserDatabaseGrantPerScopeLessRestrictions()
        {
            RightFlagDictionary admin, clerk;
            using (IDbAccessHelpers db = Open())
            {
                // a clerk (authentication 2) may read and write addresses; on computer profile 1 with database 1 not write
                int scope = Convert.ToInt32(db.InsertData("TAuthentifizierungRightScope", new[] { "AuthentifizierungID", "Scope_ChoiceID" }, new object[] { 2, (int)Rights.StandardScopesDb.Personen }, true));
                db.InsertData("TAuthentifizierungRightScopeDetail", new[] { "AuthentifizierungRightScopeID", "Right_FixedChoiceID" }, scope, (int)Rights.RightDb.Read);
                db.InsertData("TAuthentifizierungRightScopeDetail", new[] { "AuthentifizierungRightScopeID", "Right_FixedChoiceID" }, scope, (int)Rights.RightDb.Write);
                // This restriction targets authentication 2 on profile 1 and database 1, the same
                // IDs passed to FillRightsDictionary for the clerk, so its Write detail takes
                // Write away there.
                int restriction = Convert.ToInt32(db.InsertData("TRestrictions", new[] { "AuthentifizierungID", "ComputerProfilID", "DataBaseID" }, new object[] { 2, 1, 1 }, true));
                int rscope = Convert.ToInt32(db.InsertData("TRestrictionsRightScope", new[] { "RestrictionsID", "Scope_ChoiceID" }, new object[] { restriction, (int)Rights.StandardScopesDb.Personen }, true));
                db.InsertData("TRestrictionsRightScopeDetail", new[] { "RestrictionsRightScopeID", "Right_FixedChoiceID" }, rscope, (int)Rights.RightDb.Write);
                admin = Rights.FillRightsDictionary(db, 1, 1, 1);
                clerk = Rights.FillRightsDictionary(db, 2, 1, 1);
            }

            // The thread's principal is restored in finally so that later tests on this thread
            // keep their own.
            IPrincipal before = Thread.CurrentPrincipal;
            try
            {
                Thread.CurrentPrincipal = new Gate().Principal(admin);
                // the administrator's global "All" holds in every scope
                Assert.True(Rights.HasUserRight(Rights.StandardScopes.Global, Rights.Right.ManageBasics));
                Assert.True(Rights.HasUserRight(Rights.StandardScopes.Personen, Rights.Right.Delete));

                Thread.CurrentPrincipal = new Gate().Principal(clerk);
                Assert.True(Rights.HasUserRight(Rights.StandardScopes.Personen, Rights.Right.Read));
                Assert.False(Rights.HasUserRight(Rights.StandardScopes.Personen, Rights.Right.Write));
                // Read is granted but Delete is not, and the combined flags are refused as a
                // whole.
                Assert.False(Rights.HasUserRight(Rights.StandardScopes.Personen, Rights.Right.Read | Rights.Right.Delete));
                Assert.False(Rights.HasUserRight(Rights.StandardScopes.Artikel, Rights.Right.Read));

                // without a logged-on principal no right is held
                Thread.CurrentPrincipal = new GenericPrincipal(new GenericIdentity("x"), null);
                // Without an OfficeKit principal, even NoAccess tests false.
                Assert.False(Rights.HasUserRight(Rights.StandardScopes.Personen, Rights.Right.NoAccess));
            }
            finally
            {
                Thread.CurrentPrincipal = before;
            }
        }

        [Fact]
        public void LicenceCodeFromTheKeyDialogIsRefused()
        {
            // the channel FirstStartTools hands to the key dialog (KIT.DbAdminTools.EnterLisenceKey)
            Type messages = Framework.GetType("IxvoTia.OfficeKit.Logon.FirstStartLicenseCallbackMessages", true);
            // Created through a non-public constructor with a plain object and null.
            var channel = (ICallbackMessages<byte[]>)Activator.CreateInstance(messages, Any, null, new object[] { new object(), null }, null);
            // The refusal is expected as a NullReferenceException carrying the licence message.
            var refused = Assert.Throws<NullReferenceException>(() => channel.SendMessage(Encoding.ASCII.GetBytes("AB12-CD34-EF56-GH78-JK90")));
            Assert.Equal("Für den angegebenen Lizenzcode liegt keine gültige Lizenz vor!", refused.Message);
            // A refused code leaves the channel unset, with no licence bytes.
            Assert.False((bool)messages.GetProperty("IsSet").GetValue(channel));
            Assert.Null(messages.GetProperty("LicenseBytes").GetValue(channel));
            // no code at all is no client set-up
            Assert.Equal("Nur Client Einrichtung zulassen!", Assert.Throws<Exception>(() => channel.SendMessage(null)).Message);
        }

        [Fact]
        public void TestLicenceIsRefusedToAnAssemblyNotIdentifiedAsTheMakers()
        {
            Type tools = Framework.GetType("IxvoTia.OfficeKit.Logon.FirstStartTools", true);
            // The static CreateTestLicense is bound as a delegate. It returns null here because
            // this test assembly is not identified as the maker's.
            var create = (Func<byte[]>)Delegate.CreateDelegate(typeof(Func<byte[]>), tools.GetMethod("CreateTestLicense", Any));
            Assert.Null(create());

            AssemblyName name;
            Assert.Equal(FrameworkSecurityHelper.PublicKeyIdentity.Unknown,
                         FrameworkSecurityHelper.IdentifyPublicKey(FrameworkSecurityHelper.GetStrongName(GetType().Assembly, out name)));
            // The test assembly fails the strong-name check, while the framework assembly passes
            // it.
            Assert.False(FrameworkSecurityHelper.IsSaveAssembly(GetType().Assembly, out name));
            Assert.True(FrameworkSecurityHelper.IsSaveAssembly(Framework, out name));
        }
    }
}
