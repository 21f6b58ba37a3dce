using System;
using System.Diagnostics;
using IxvoTia.OfficeKit.Plugin.PluginInterfaces;

namespace IxvoTia.OfficeKit.Logon
{
    /// <summary>
    /// Online activation of the main licence and of plug-in licences at the maker's licence
    /// server. The server cannot be reached from this build: its stand-in (LicenseServer) refuses
    /// every request, so no activation succeeds.
    /// </summary>
    public static class OnlineLicense
    {
        /// <summary>
        /// Creates the dialogs of the activation (e.g. "KIT.DbAdminTools.HandleOnlineLicense").
        /// </summary>
        public delegate IModalUIPlugin PluginFactory(string CreationID, params object[] Parameters);

        private const string TestUIDSuffix = ".Test";

        /// <summary>
        /// Fetches the main licence of the product. True with the licence bytes (a serialized
        /// LicenseInfo) when the server grants one.
        /// </summary>
        public static bool ActivateMainLicense(string ProductID, string WorkingAreaID, PluginFactory Factory, out byte[] LicenseBytes)
        {
            LicenseBytes = LicenseServer.RequestMainLicense(ProductID, WorkingAreaID);
            return LicenseBytes != null;
        }

        /// <summary>
        /// Fetches the licences with the given UIDs. True with the licences the server grants.
        /// </summary>
        public static bool ActivatePluginLicense(string ProductID, string WorkingAreaID, string[] LicenseUIDs, PluginFactory Factory, out License[] AvailableLicenses)
        {
            AvailableLicenses = LicenseServer.RequestPluginLicenses(ProductID, WorkingAreaID, LicenseUIDs);
            return AvailableLicenses != null && AvailableLicenses.Length > 0;
        }

        /// <summary>
        /// The licence with the given UID out of the available ones.
        /// </summary>
        public static bool GetPluginLicenseWithUID(string LicenseUID, License[] AvailableLicenses, out License PluginLicense)
        {
            PluginLicense = null;
            if (AvailableLicenses == null || String.IsNullOrEmpty(LicenseUID))
                return false;
            foreach (License license in AvailableLicenses)
            {
                if (license != null && String.Equals(license.LicenseUID, LicenseUID, StringComparison.Ordinal))
                {
                    PluginLicense = license;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// The UID of the test variant of a licence.
        /// </summary>
        public static string GetLicenseTestUID(string LicenseUID)
        {
            return LicenseUID + TestUIDSuffix;
        }

        /// <summary>
        /// Stand-in for the maker's licence server, which cannot be reached from this build: it
        /// refuses every request.
        /// </summary>
        private static class LicenseServer
        {
            private const string Refusal = "Der Lizenzserver ist nicht erreichbar; es wird keine Online-Lizenz vergeben.";

            internal static byte[] RequestMainLicense(string ProductID, string WorkingAreaID)
            {
                Trace.TraceWarning("{0} ({1}/{2})", Refusal, ProductID, WorkingAreaID);
                return null;
            }

            internal static License[] RequestPluginLicenses(string ProductID, string WorkingAreaID, string[] LicenseUIDs)
            {
                Trace.TraceWarning("{0} ({1}/{2}: {3})", Refusal, ProductID, WorkingAreaID,
                                   LicenseUIDs == null ? String.Empty : String.Join(", ", LicenseUIDs));
                return null;
            }
        }
    }

    /// <summary>
    /// A licence offered for online activation: its key, its description and whether it is
    /// chosen.
    /// </summary>
    public sealed class OnlineLicenseInfo
    {
        public OnlineLicenseInfo(string Key, string Description, bool Selected)
        {
            this.Key = Key;
            this.Description = Description;
            this.Selected = Selected;
        }

        public string Key { get; private set; }
        public string Description { get; private set; }
        public bool Selected { get; set; }
    }
}
