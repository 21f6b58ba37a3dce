using System;
using System.Collections.Generic;

namespace IxvoTia.OfficeKit
{
    /// <summary>
    /// The right flags of a logon per stored scope: the granted flags and the flags a
    /// restriction (computer profile, data database) takes away. It travels with the principal
    /// into the plug-in domains, so it is serializable.
    /// </summary>
    [Serializable]
    public sealed class RightFlagDictionary
    {
        private readonly Dictionary<UserAccessRights.StandardScopesDb, UserAccessRights.Right> Granted = new Dictionary<UserAccessRights.StandardScopesDb, UserAccessRights.Right>();
        private readonly Dictionary<UserAccessRights.StandardScopesDb, UserAccessRights.Right> Restricted = new Dictionary<UserAccessRights.StandardScopesDb, UserAccessRights.Right>();

        /// <summary>
        /// The flags held in Scope: those granted in Scope or in the global scope, less those
        /// restricted in Scope or in the global scope.
        /// </summary>
        public UserAccessRights.Right GetRights(UserAccessRights.StandardScopesDb Scope)
        {
            UserAccessRights.Right granted = Get(Granted, Scope) | Get(Granted, UserAccessRights.StandardScopesDb.Global);
            UserAccessRights.Right restricted = Get(Restricted, Scope) | Get(Restricted, UserAccessRights.StandardScopesDb.Global);
            return granted & ~restricted;
        }

        internal void Grant(UserAccessRights.StandardScopesDb Scope, UserAccessRights.Right Rights)
        {
            Granted[Scope] = Get(Granted, Scope) | Rights;
        }

        internal void Restrict(UserAccessRights.StandardScopesDb Scope, UserAccessRights.Right Rights)
        {
            Restricted[Scope] = Get(Restricted, Scope) | Rights;
        }

        private static UserAccessRights.Right Get(Dictionary<UserAccessRights.StandardScopesDb, UserAccessRights.Right> Flags, UserAccessRights.StandardScopesDb Scope)
        {
            UserAccessRights.Right rights;
            return Flags.TryGetValue(Scope, out rights) ? rights : UserAccessRights.Right.NoAccess;
        }
    }
}
