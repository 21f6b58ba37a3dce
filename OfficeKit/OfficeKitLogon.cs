/*
 * Runs the interactive logon on the splash screen. Authenticate creates a UserManagement, keeps it
 * for Logout, and passes UserManagement.Logon a callback that drives the dialogs. The callback
 * picks a user, asks for the password as long as tries are allowed, lets the user choose a
 * computer profile and a database, and finally sets the principal. Any cancelled step returns
 * false, and the dialogs are cleaned up after each step and again in Authenticate's finally block.
 */
using System.Collections.Generic;
using System.Diagnostics;
using IxvoTia.OfficeKit.Logon;

namespace IxvoTia.OfficeKit
{
    /// <summary>
    /// Logon on the splash screen: user, password, computer profile and data base are asked for in the
    /// splash's logon panels, checked by UserManagement, which then sets the principal.
    /// </summary>
    internal static class OfficeKitLogon
    {
        /// <summary>
        /// Kept so Logout can end the session later; each Authenticate replaces it.
        /// </summary>
        private static UserManagement CurrentUserManagement;

        /// <summary>
        /// False when the logon failed or was aborted.
        /// </summary>
        internal static bool Authenticate(SplashScreenBase Owner)
        {
            UserManagement userManagement = new UserManagement();
            CurrentUserManagement = userManagement;
            try
            {
                return userManagement.Logon(delegate (List<UserManagement.NickName> Users)
                {
                    return DoLogon(Owner, userManagement, Users);
                });
            }
            finally
            {
                // Runs even when Logon throws or the callback stopped midway, so no logon panel is
                // left open.
                Owner.NameAndIdDialog.LogonDialogCleanup();
                Owner.PasswordDialog.LogonDialogCleanup();
            }
        }

        private static bool DoLogon(SplashScreenBase Owner, UserManagement UserManagement, List<UserManagement.NickName> Users)
        {
            // Without users no dialog is shown and the logon fails.
            if (Users == null || Users.Count == 0) return false;

            // One user is taken without asking.
            int index = Users.Count == 1 ? 0 : Owner.NameAndIdDialog.ShowSelectIndexDialog("Benutzer", Users);
            // A negative index means the selection was cancelled.
            if (index < 0) return false;
            UserManagement.NickName user = Users[index];
            Owner.NameAndIdDialog.LogonDialogCleanup();

            int tries = 0;
            bool valid = false;
            // Ends on a valid password or when PasswordTryAllowed refuses another try; tries + 1
            // is the attempt number shown, 1 on the first pass.
            while (!valid && UserManagement.PasswordTryAllowed())
            {
                string password = Owner.PasswordDialog.ShowDialog(user.Name, tries + 1);
                valid = UserManagement.ValidateUser(user.ID, password);
                tries++;
            }
            Owner.PasswordDialog.LogonDialogCleanup();
            if (!valid) return false;

            // A false from the profile selection, for example a cancelled dialog, ends the logon.
            if (!UserManagement.SelectComputerProfile(delegate (List<UserManagement.ComputerProfile> Profiles)
                {
                    return Owner.NameAndIdDialog.ShowSelectObjectDialog("Computerprofil", Profiles);
                }))
            {
                return false;
            }
            Owner.NameAndIdDialog.LogonDialogCleanup();

            if (!UserManagement.SelectDb(delegate (List<UserManagement.DataBase> DataBases)
                {
                    return Owner.NameAndIdDialog.ShowSelectObjectDialog("Datenbank", DataBases);
                }))
            {
                return false;
            }
            Owner.NameAndIdDialog.LogonDialogCleanup();

            // The logon succeeds only if the principal can be set.
            return UserManagement.SetPrincipal();
        }

        /// <summary>
        /// Ends the logon of this session.
        /// </summary>
        internal static void Logout()
        {
            UserManagement userManagement = CurrentUserManagement;
            // The field is cleared first, so a second Logout does nothing.
            CurrentUserManagement = null;
            if (userManagement != null)
            {
                Trace.TraceInformation("Logout");
                userManagement.Logout();
            }
        }
    }
}
