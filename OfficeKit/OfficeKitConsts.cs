using System;

namespace IxvoTia.OfficeKit
{
    /// <summary>
    /// Constants of the framework build, among them the licensing features this build supports.
    /// </summary>
    public static class OfficeKitConsts
    {
        [Flags]
        public enum SoftwareVersionSwitches
        {
            None = 0,
            /// <summary>A licence code may be left empty to fetch a licence online.</summary>
            OnlineLicensing = 1,
            /// <summary>Changing the licence offers the online licence as an option.</summary>
            OnlineLicence = 2,
            /// <summary>Encrypted (online) licences can be entered in the first start.</summary>
            EncryptedLicenses = 4,
            /// <summary>A workstation may take its licence from the network (client set-up).</summary>
            SharedLicensing = 8,
            /// <summary>Licence information may be handed to further computers in the network.</summary>
            CanShareLicenseInfoViaNetwork = 16,
            /// <summary>A network licence may be fetched and installed online from a workstation.</summary>
            CanChangeLicenseInfoViaNetwork = 32,
            /// <summary>Users and computers are counted against the licence in the data database.</summary>
            NetworkLicenseCount = 64,
        }

        /// <summary>
        /// The switches of this build. The online licensing features are left out: this build
        /// has no licence server to fetch a licence from.
        /// </summary>
        private const SoftwareVersionSwitches BuildSwitches =
            SoftwareVersionSwitches.SharedLicensing
            | SoftwareVersionSwitches.CanShareLicenseInfoViaNetwork
            | SoftwareVersionSwitches.NetworkLicenseCount;

        /// <summary>
        /// True when this build supports every one of the given switches.
        /// </summary>
        public static bool Supports(params SoftwareVersionSwitches[] Switches)
        {
            foreach (SoftwareVersionSwitches s in Switches)
            {
                if ((BuildSwitches & s) != s)
                    return false;
            }
            return true;
        }
    }
}
