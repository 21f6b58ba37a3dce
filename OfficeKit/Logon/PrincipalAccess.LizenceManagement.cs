using System;
using System.Data;
using System.Diagnostics;
using System.Runtime.Remoting;
using System.Threading;
using IxvoTia.OfficeKit.Data;
using IxvoTia.OfficeKit.RemoteLoader;

namespace IxvoTia.OfficeKit.Logon
{
    public abstract partial class PrincipalAccess
    {
        /// <summary>
        /// Counts users and computers against the licence: every logon marks its user
        /// (TLizenzUser) and computer (TLizenzComputer) in the data database with the time of the
        /// logon; marks older than a day no longer count.
        /// </summary>
        public static class LizenceManagement
        {
            private const string LicenseType = "Wo53";
            private const string GetUsers = "SELECT AnmeldeName FROM TLizenzUser WHERE LizenzTyp = @Typ AND ZeitStempel >= @Since";
            private const string GetComputers = "SELECT ComputerUID FROM TLizenzComputer WHERE LizenzTyp = @Typ AND ZeitStempel >= @Since";
            private const string DeleteUser = "DELETE FROM TLizenzUser WHERE LizenzTyp = @Typ AND (ZeitStempel < @Since OR AnmeldeName = @Name)";
            private const string DeleteComputer = "DELETE FROM TLizenzComputer WHERE LizenzTyp = @Typ AND (ZeitStempel < @Since OR ComputerUID = @UID)";

            private static readonly TimeSpan CountedPeriod = TimeSpan.FromDays(1);
            private static readonly TimeSpan WaitInterval = TimeSpan.FromSeconds(5);

            /// <summary>
            /// State of a licence as a plug-in sees it.
            /// </summary>
            public enum LizenceState
            {
                Unknown = 0,
                Valid,
                NoLizence,
                Invalid,
                Expired,
                SecurityDelay,
                Maintenance,
                RevisionMode,
                FreeOrganizationAccount,
            }

            /// <summary>
            /// A window that tells the user to wait for a free licence and can be aborted.
            /// </summary>
            public interface ILizenceFeedback
            {
                void ShowWaiting(string Message);
                bool Aborted { get; }
                void Finish();
            }

            public delegate ObjRef LizenceWaitFormRequest(string PluginCreationId, ParamContainer CtorParams);

            /// <summary>
            /// Asked for the wait window ("#Internal.LizenceFeedback") when no licence is free.
            /// </summary>
            public static event LizenceWaitFormRequest GetLizenceWaitForm;

            private static DateTime _LisenceTimeStamp = DateTime.Now;

            /// <summary>
            /// Time of the logon that is marked in the data database.
            /// </summary>
            public static DateTime LisenceTimeStamp
            {
                get { return _LisenceTimeStamp; }
                set { _LisenceTimeStamp = value; }
            }

            /// <summary>
            /// Marks the signed-on user and computer and checks that the licence covers all users
            /// and computers marked. While it does not, the user may wait for a free licence
            /// (wait window) or give up. False without logon, without licence, when the marks
            /// cannot be counted or when given up.
            /// </summary>
            public static bool TestUsersAndComputers()
            {
                OfficeKitPrincipal principal = Current;
                if (principal == null || principal.MainLicense == null)
                    return false;

                License_53 license = principal.MainLicense;
                int maxUsers = license.UserCount;
                int maxComputers = license.ComputerCount;

                ILizenceFeedback feedback = null;
                try
                {
                    while (true)
                    {
                        int users, computers;
                        try
                        {
                            Mark(principal, out users, out computers);
                        }
                        catch (Exception x)
                        {
                            // Without the count the licence cannot be checked, so it is not granted.
                            Trace.TraceError("Lizenzzählung fehlgeschlagen: {0}: {1}", x.GetType().Name, x.Message);
                            return false;
                        }
                        if (users <= maxUsers && computers <= maxComputers)
                            return true;

                        string message = String.Format("Ihre Lizenz gilt für {0} Benutzer und {1} Computer; angemeldet sind {2} Benutzer an {3} Computern.{4}Bitte warten Sie, bis eine Lizenz frei wird.",
                                                       maxUsers, maxComputers, users, computers, Environment.NewLine);
                        Trace.TraceWarning(message);

                        if (feedback == null)
                        {
                            feedback = RequestFeedback();
                            if (feedback == null)
                                return false;
                        }
                        feedback.ShowWaiting(message);

                        DateTime until = DateTime.Now + WaitInterval;
                        while (DateTime.Now < until)
                        {
                            if (feedback.Aborted)
                                return false;
                            Thread.Sleep(100);
                        }
                    }
                }
                finally
                {
                    if (feedback != null)
                        feedback.Finish();
                }
            }

            private static ILizenceFeedback RequestFeedback()
            {
                LizenceWaitFormRequest request = GetLizenceWaitForm;
                if (request == null)
                    return null;
                ObjRef form = request("#Internal.LizenceFeedback", new ParamContainer());
                return form == null ? null : RemotingServices.Unmarshal(form) as ILizenceFeedback;
            }

            /// <summary>
            /// Renews the marks of this user and computer and counts the marks that count.
            /// </summary>
            private static void Mark(OfficeKitPrincipal principal, out int Users, out int Computers)
            {
                DateTime since = DateTime.Now - CountedPeriod;
                string userName = principal.OfficeKitIdentity.Name;
                byte[] computerUID = principal.OfficeKitIdentity.ComputerUID ?? new byte[0];

                using (IDbAccessHelpers db = DbAccessHelpers.New("LizenceManagement", principal.Connection, principal.DBType))
                {
                    bool wasOpen = db.Open();
                    try
                    {
                        db.ExecuteQueryExt(DeleteUser, db.CreateParameter(LicenseType, "Typ"), db.CreateParameter(since, "Since"), db.CreateParameter(userName, "Name"));
                        db.ExecuteQueryExt(DeleteComputer, db.CreateParameter(LicenseType, "Typ"), db.CreateParameter(since, "Since"), db.CreateParameter(computerUID, "UID"));
                        db.InsertData("TLizenzUser", new string[] { "ZeitStempel", "LizenzTyp", "AnmeldeName" }, new object[] { LisenceTimeStamp, LicenseType, userName });
                        db.InsertData("TLizenzComputer", new string[] { "ZeitStempel", "LizenzTyp", "ComputerUID" }, new object[] { LisenceTimeStamp, LicenseType, computerUID });

                        using (DataTable users = db.DbQueryTable(GetUsers, db.CreateParameter(LicenseType, "Typ"), db.CreateParameter(since, "Since")))
                        {
                            Users = users.Rows.Count;
                        }
                        using (DataTable computers = db.DbQueryTable(GetComputers, db.CreateParameter(LicenseType, "Typ"), db.CreateParameter(since, "Since")))
                        {
                            Computers = computers.Rows.Count;
                        }
                    }
                    finally
                    {
                        db.Close(wasOpen);
                    }
                }
            }
        }
    }
}
