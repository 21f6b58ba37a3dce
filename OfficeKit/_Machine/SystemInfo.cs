using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Text;
using IxvoTia.OfficeKit.Security;

namespace IxvoTia.Machine
{
    /// <summary>
    /// Features of this machine, each as its own hash. The logon information is encrypted once
    /// with every hash; as long as enough features stay the same, it can be read again, while
    /// the information copied to another machine cannot.
    /// </summary>
    public static class SystemInfo
    {
        /// <summary>
        /// The machine features could not be read.
        /// </summary>
        [Serializable]
        public sealed class SystemInfoException : Exception
        {
            public SystemInfoException(string Message, Exception Inner)
                : base(Message, Inner)
            { }

            private SystemInfoException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
                : base(info, context)
            { }
        }

        private static readonly object Sync = new object();
        private static List<byte[]> Prepared;

        /// <summary>
        /// Reads the machine features now, so the logon does not wait for them later.
        /// </summary>
        public static void PrepareSystemInfoHashList()
        {
            lock (Sync)
            {
                if (Prepared == null)
                    Prepared = ReadHashes();
            }
        }

        /// <summary>
        /// One hash per machine feature, always in the same order; a fresh list each call.
        /// </summary>
        public static List<byte[]> GetSystemInfoHashList()
        {
            PrepareSystemInfoHashList();
            lock (Sync)
            {
                return Prepared.Select(h => (byte[])h.Clone()).ToList();
            }
        }

        private static List<byte[]> ReadHashes()
        {
            try
            {
                List<string> features = new List<string>();
                features.Add("MachineName:" + Environment.MachineName);
                features.Add("Processors:" + Environment.ProcessorCount.ToString());
                features.Add("OS:" + Environment.OSVersion.Platform.ToString() + " " + Environment.OSVersion.Version.Major.ToString());
                features.Add("SystemDirectory:" + Environment.SystemDirectory);
                features.Add("Network:" + ReadNetworkAddresses());
                features.Add("Drives:" + ReadFixedDrives());

                List<byte[]> hashes = new List<byte[]>(features.Count);
                foreach (string feature in features)
                    hashes.Add(CryptingHelpers.CreateSHAHash(feature, null));
                return hashes;
            }
            catch (Exception x)
            {
                throw new SystemInfoException("Die Merkmale dieses Rechners können nicht gelesen werden: " + x.Message, x);
            }
        }

        private static string ReadNetworkAddresses()
        {
            try
            {
                IEnumerable<string> addresses = NetworkInterface.GetAllNetworkInterfaces()
                    .Where(n => n.NetworkInterfaceType != NetworkInterfaceType.Loopback)
                    .Select(n => n.GetPhysicalAddress().ToString())
                    .Where(a => !String.IsNullOrEmpty(a) && a.Trim('0').Length > 0)
                    .OrderBy(a => a, StringComparer.Ordinal);
                return String.Join(",", addresses.ToArray());
            }
            catch (NetworkInformationException)
            {
                return String.Empty;
            }
        }

        private static string ReadFixedDrives()
        {
            IEnumerable<string> drives = DriveInfo.GetDrives()
                .Where(d => d.DriveType == DriveType.Fixed)
                .Select(d => d.Name)
                .OrderBy(n => n, StringComparer.Ordinal);
            return String.Join(",", drives.ToArray());
        }
    }
}
