/*
 * Builds the logged-on principal and, on the way, a list of German-labelled license details.
 * CreatePrincipal turns the optional installation key info and the main license into label/value
 * pairs, skipping empty strings and dates equal to DateTime.MinValue. It then passes everything,
 * including these pairs, to the inherited _CreatePrincipal. Either info object may be null, which
 * only leaves its entries out, and with both null the list stays empty.
 */
using System;
using System.Collections.Generic;
using IxvoTia.OfficeKit;
using System.Security.Principal;
using IxvoTia.InstallKeyHandling;
using IxvoTia.OfficeKit.Data;
using static IxvoTia.OfficeKit.Remoting.FrameworkSecurity;

namespace IxvoTia.OfficeKit.Logon
{
    internal sealed class PrincipalFactory : PrincipalAccess
    {
        internal PrincipalFactory()
        {
        }

        internal PrincipalAccess.OfficeKitPrincipal CreatePrincipal(
                          GenericIdentity Identity, 
                          RightFlagDictionary Rights, String DBName, 
                          String Connection, DataBaseTypes DBType, 
                          String UserConnection, DataBaseTypes UserDBType, 
                          License_53 MainLicense, 
                          InstallKeyHandling.InstallKeyHandling.ExtraInfo LicenseInfo)
        {
            // Entries appear in the order they are added: installation key details first, then
            // license type, validity, extra info and reference.
            List<KeyValuePair<String, Object>> LicInfos = new List<KeyValuePair<String, Object>>();
            if (LicenseInfo != null)
            {
                if (!String.IsNullOrEmpty(LicenseInfo.User))
                    LicInfos.Add(new KeyValuePair<string, object>("Ausgestellt für", LicenseInfo.User));
                if (!String.IsNullOrEmpty(LicenseInfo.UserNumber))
                    LicInfos.Add(new KeyValuePair<String, Object>("Personen Referenz", LicenseInfo.UserNumber));
                if (!String.IsNullOrEmpty(LicenseInfo.Remarks))
                    LicInfos.Add(new KeyValuePair<string, object>("Anmerkungen", LicenseInfo.Remarks));

                // Dates equal to DateTime.MinValue are treated as unset and left out, and set
                // dates are shown in the short date format of the current culture.
                if (!DateTime.Equals(LicenseInfo.CreationDate, DateTime.MinValue))
                    LicInfos.Add(new KeyValuePair<string, object>("Erstellt am", LicenseInfo.CreationDate.ToShortDateString()));

                if (!DateTime.Equals(LicenseInfo.ValidUntill, DateTime.MinValue))
                    LicInfos.Add(new KeyValuePair<string, object>("Neuinstallationen möglich bis", LicenseInfo.ValidUntill.ToShortDateString()));
            }

            if (MainLicense != null)
            {
                // Four cases choose the Lizenz and Gültigkeit texts: full with a fixed end date,
                // full unlimited, trial with a fixed end date split by TestPeriod, and trial
                // without an end date. Each case adds exactly two entries.
                if (MainLicense.IsFullLizence)
                {
                    if (MainLicense.IsFixedEndDateLizence)
                    {
                        // For 5 users, 3 computers and 2 Mandanten this reads "Zeit-Lizenz für 5
                        // Benutzer, 3 Computer und 2 Mandanten".
                        LicInfos.Add(new KeyValuePair<String, Object>("Lizenz", String.Format("Zeit-Lizenz für {0} Benutzer, {1} Computer und {2} Mandanten", MainLicense.UserCount, MainLicense.ComputerCount, MainLicense.MandantenCount)));
                        LicInfos.Add(new KeyValuePair<String, Object>("Gültigkeit", String.Format("Befristet bis {0}", MainLicense.StartDate.ToShortDateString())));
                    }
                    else
                    {
                        LicInfos.Add(new KeyValuePair<String, Object>("Lizenz", String.Format("Lizenz für {0} Benutzer, {1} Computer und {2} Mandanten", MainLicense.UserCount, MainLicense.ComputerCount, MainLicense.MandantenCount)));
                        LicInfos.Add(new KeyValuePair<String, Object>("Gültigkeit", "Unbefristet"));
                    }
                }
                else
                {
                    if (MainLicense.IsFixedEndDateLizence)
                    {
                        // A positive TestPeriod.Days gives the trial text with GraceDays
                        // remaining. Zero or a negative value gives the time-license text, which
                        // lists only users and computers, along with StartDate and the remaining
                        // GraceDays.
                        if (MainLicense.TestPeriod.Days > 0)
                        {
                            LicInfos.Add(new KeyValuePair<String, Object>("Lizenz", String.Format("Test-Lizenz für {0} Benutzer, {1} Computer und {2} Mandanten", MainLicense.UserCount, MainLicense.ComputerCount, MainLicense.MandantenCount)));
                            LicInfos.Add(new KeyValuePair<String, Object>("Gültigkeit", String.Format("{0} Tage verbleibend", MainLicense.GraceDays)));
                        }
                        else
                        {
                            LicInfos.Add(new KeyValuePair<String, Object>("Lizenz", String.Format("Zeit-Lizenz für {0} Benutzer und {1} Computer", MainLicense.UserCount, MainLicense.ComputerCount)));
                            LicInfos.Add(new KeyValuePair<String, Object>("Gültigkeit", String.Format("Abgelaufen seit {0}, {1} Tage als Test-Lizenz verbleibend", MainLicense.StartDate.ToShortDateString(), MainLicense.GraceDays)));
                        }
                    }
                    else
                    {
                        LicInfos.Add(new KeyValuePair<String, Object>("Lizenz", String.Format("Test-Lizenz für {0} Benutzer, {1} Computer und {2} Mandanten", MainLicense.UserCount, MainLicense.ComputerCount, MainLicense.MandantenCount)));
                        LicInfos.Add(new KeyValuePair<String, Object>("Gültigkeit", String.Format("{0} Tage verbleibend", MainLicense.GraceDays)));
                    }
                }
                if (!String.IsNullOrEmpty(MainLicense.ExtraLicenseInfo))
                {
                    LicInfos.Add(new KeyValuePair<String, Object>("Info", MainLicense.ExtraLicenseInfo));
                }
                // The test uses the value after RemoveLeadingZeros, but the entry stores the
                // unmodified LicenseCodeChallange.
                if (!String.IsNullOrEmpty(SecurityCodeNumbers.RemoveLeadingZeros(MainLicense.LicenseCodeChallange)))
                {
                    LicInfos.Add(new KeyValuePair<String, Object>("Lizenz Referenz", MainLicense.LicenseCodeChallange));
                }
            }

            // The license object is passed along together with the entries derived from it, and
            // the inherited _CreatePrincipal produces the principal that is returned.
            return this._CreatePrincipal(Identity, 
                                         Rights, 
                                         DBName, 
                                         Connection, 
                                         DBType, 
                                         UserConnection, 
                                         UserDBType, 
                                         MainLicense, 
                                         LicInfos);

        }
    }

}
