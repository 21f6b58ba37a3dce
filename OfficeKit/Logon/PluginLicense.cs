using System;
using System.Diagnostics;
using IxvoTia.OfficeKit.Memento;
using LizenceState = IxvoTia.OfficeKit.Logon.PrincipalAccess.LizenceManagement.LizenceState;

namespace IxvoTia.OfficeKit.Logon
{
    /// <summary>
    /// Licences of single plug-ins, kept in the data database (global configuration entry
    /// "PluginLicense.&lt;UID&gt;"), and the URL-safe Base64 form of licence codes.
    /// </summary>
    public static class PluginLicense
    {
        private const string ConfigNameFormat = "PluginLicense.{0}";

        /// <summary>
        /// The stored licence of a plug-in; null when none is stored or nobody is signed on.
        /// </summary>
        public static License GetLicenseInfoFromDb(string LicenseUID)
        {
            if (String.IsNullOrEmpty(LicenseUID) || PrincipalAccess.DbInactive)
                return null;
            try
            {
                return Memento.Memento.Deserializer.FromDbConfigs(null, String.Format(ConfigNameFormat, LicenseUID),
                                                                  DbConfigLevel.Global, typeof(License).Assembly.GetName()) as License;
            }
            catch (Exception x)
            {
                Trace.TraceWarning("Plugin-Lizenz {0} kann nicht gelesen werden: {1}", LicenseUID, x.Message);
                return null;
            }
        }

        /// <summary>
        /// Checks the licence of a plug-in: the stored one, or the one HandleMissing brings (which
        /// is then stored). IsValid decides, HandleState learns the outcome. True only for a valid
        /// licence; otherwise LicError tells why.
        /// </summary>
        public static bool GetLicenseFromDb(string LicenseUID, Func<string, License> HandleMissing,
                                            Func<License, bool> IsValid, Action<LizenceState> HandleState,
                                            out string LicError)
        {
            License license = GetLicenseInfoFromDb(LicenseUID);
            if (license == null && HandleMissing != null)
            {
                license = HandleMissing(LicenseUID);
                if (license != null && !PrincipalAccess.DbInactive)
                {
                    license.SerializeToDbConfig(String.Format(ConfigNameFormat, LicenseUID), DbConfigLevel.Global,
                                                typeof(License).Assembly.GetName(), false);
                }
            }

            LizenceState state;
            if (license == null)
            {
                state = LizenceState.NoLizence;
                LicError = String.Format("Für '{0}' liegt keine Lizenz vor.", LicenseUID);
            }
            else if (IsValid != null ? IsValid(license) : license.IsValid)
            {
                state = LizenceState.Valid;
                LicError = null;
            }
            else if (license.GraceDays == 0 && !license.IsFullLizence)
            {
                state = LizenceState.Expired;
                LicError = String.Format("Die Lizenz für '{0}' ist abgelaufen.", LicenseUID);
            }
            else
            {
                state = LizenceState.Invalid;
                LicError = String.Format("Die Lizenz für '{0}' ist ungültig.", LicenseUID);
            }

            if (HandleState != null)
                HandleState(state);
            return state == LizenceState.Valid;
        }

        /// <summary>
        /// A character of URL-safe Base64 (A-Z, a-z, 0-9, '-' and '_').
        /// </summary>
        public static bool IsValidUrlSaveBase64Char(char c)
        {
            return (c >= 'A' && c <= 'Z') || (c >= 'a' && c <= 'z') || (c >= '0' && c <= '9') || c == '-' || c == '_';
        }

        /// <summary>
        /// URL-safe Base64: '+' as '-', '/' as '_', without the '=' padding.
        /// </summary>
        public static string ToBase64StringUrlSave(byte[] Data)
        {
            if (Data == null)
                return String.Empty;
            return Convert.ToBase64String(Data).TrimEnd('=').Replace('+', '-').Replace('/', '_');
        }

        /// <summary>
        /// The bytes of a URL-safe Base64 string (see ToBase64StringUrlSave).
        /// </summary>
        public static byte[] FromBase64StringUrlSave(string Text)
        {
            if (String.IsNullOrEmpty(Text))
                return new byte[0];
            string s = Text.Replace('-', '+').Replace('_', '/');
            switch (s.Length % 4)
            {
                case 2: s += "=="; break;
                case 3: s += "="; break;
            }
            return Convert.FromBase64String(s);
        }
    }
}
