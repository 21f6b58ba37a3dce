using IxvoTia.OfficeKit;
using static IxvoTia.OfficeKit.UserAccessRights;

namespace IxvoTia.WinOfficePro5.DataBase
{
    /// <summary>
    /// Owner of the user detail dialog <see cref="BenutzerDiskret"/>: the dialog asks it which
    /// parts of a login the logged-on user may edit.
    /// </summary>
    internal sealed class BenutzerVerwaltung
    {
        /// <summary>
        /// True when the logged-on user holds the right in the scope; a user right is one of the
        /// framework rights under a name for its use here.
        /// </summary>
        internal bool CheckUserRight(StandardScopes Scope, UserRights Right)
        {
            return UserAccessRights.HasUserRight(Scope, (Right)Right);
        }
    }
}
