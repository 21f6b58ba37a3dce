using System;
using System.Data;
using System.Data.Common;
using System.Threading;
using IxvoTia.OfficeKit.Data;
using IxvoTia.OfficeKit.Logon;

namespace IxvoTia.OfficeKit
{
    /// <summary>
    /// Rights of the signed-on user: a scope (Anwendungsbereich) and the rights granted in it.
    /// The user database grants rights per scope (TAuthentifizierungRightScope with its details);
    /// restrictions for a computer profile and data database (TRestrictions...) take rights away
    /// again. The global scope grants its rights in every scope.
    /// </summary>
    public static partial class UserAccessRights
    {
        private const string GetGrantedRights = "SELECT TAuthentifizierungRightScope.Scope_ChoiceID, TAuthentifizierungRightScopeDetail.Right_FixedChoiceID FROM TAuthentifizierungRightScope INNER JOIN TAuthentifizierungRightScopeDetail ON TAuthentifizierungRightScope.AuthentifizierungRightScopeID = TAuthentifizierungRightScopeDetail.AuthentifizierungRightScopeID WHERE TAuthentifizierungRightScope.AuthentifizierungID = @ID";
        private const string GetRestrictedRights = "SELECT TRestrictionsRightScope.Scope_ChoiceID, TRestrictionsRightScopeDetail.Right_FixedChoiceID FROM (TRestrictions INNER JOIN TRestrictionsRightScope ON TRestrictions.RestrictionsID = TRestrictionsRightScope.RestrictionsID) INNER JOIN TRestrictionsRightScopeDetail ON TRestrictionsRightScope.RestrictionsRightScopeID = TRestrictionsRightScopeDetail.RestrictionsRightScopeID WHERE TRestrictions.AuthentifizierungID = @ID AND TRestrictions.ComputerProfilID = @CP AND TRestrictions.DataBaseID = @DB";

        /// <summary>
        /// True when the principal of the current thread holds every flag of Right in Scope.
        /// Without a signed-on principal no right is held.
        /// </summary>
        public static bool HasUserRight(StandardScopes Scope, Right Right)
        {
            PrincipalAccess.OfficeKitPrincipal principal = Thread.CurrentPrincipal as PrincipalAccess.OfficeKitPrincipal;
            if (principal == null)
                return false;
            return HasUserRight(principal.Rights, Scope, Right);
        }

        /// <summary>
        /// True when Rights hold every flag of Right in Scope (see RightFlagDictionary.GetRights).
        /// NoAccess (no flag) is held by everybody with rights.
        /// </summary>
        public static bool HasUserRight(RightFlagDictionary Rights, StandardScopes Scope, Right Right)
        {
            if (Rights == null)
                return false;
            return (Rights.GetRights((StandardScopesDb)(int)Scope) & Right) == Right;
        }

        /// <summary>
        /// Reads the rights of a logon from the user database: the granted rights of the
        /// authentication, less the restrictions set for the computer profile and data database.
        /// </summary>
        public static RightFlagDictionary FillRightsDictionary(IDbAccessHelpers Db, int AuthenticationId, int ComputerProfile, int DataBase)
        {
            RightFlagDictionary rights = new RightFlagDictionary();

            using (DataTable granted = Db.DbQueryTable(GetGrantedRights, Db.CreateParameter(AuthenticationId, "ID")))
            {
                foreach (DataRow row in granted.Rows)
                {
                    rights.Grant((StandardScopesDb)Convert.ToInt32(row[0]), ToRight((RightDb)Convert.ToInt32(row[1])));
                }
            }

            using (DataTable restricted = Db.DbQueryTable(GetRestrictedRights,
                        Db.CreateParameter(AuthenticationId, "ID"),
                        Db.CreateParameter(ComputerProfile, "CP"),
                        Db.CreateParameter(DataBase, "DB")))
            {
                foreach (DataRow row in restricted.Rows)
                {
                    rights.Restrict((StandardScopesDb)Convert.ToInt32(row[0]), ToRight((RightDb)Convert.ToInt32(row[1])));
                }
            }

            return rights;
        }

        /// <summary>
        /// The right flags a right row of the user database stands for: All stands for every
        /// flag, each other right (in TRight_FixedChoice order from 2 on) for one flag.
        /// </summary>
        public static Right ToRight(RightDb DbRight)
        {
            if (DbRight == RightDb.All)
                return Right.All;
            if (DbRight < RightDb.Read || DbRight > RightDb.Special)
                return Right.NoAccess;
            return (Right)(1 << ((int)DbRight - (int)RightDb.Read));
        }
    }
}
