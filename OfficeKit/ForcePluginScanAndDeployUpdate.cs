using System;
using System.IO;
using IxvoTia.OfficeKit.Helpers;
using IxvoTia.OfficeKit.Logon;
using IxvoTia.Wo5.Constants;

namespace IxvoTia.OfficeKit
{
    /// <summary>
    /// A forced plug-in scan and configuration deployment after an update: an update leaves the marker
    /// file ForcePluginScanAndDeploy.update in the data folder. At logon the marker is compared with
    /// the one last handled on this computer for the data base; when it is newer, the plug-in cache is
    /// dropped (full rescan) and the start runs in forced-deploy mode, which CheckSettings ends.
    /// </summary>
    internal static class ForcePluginScanAndDeployUpdate
    {
        private const string UpdateMarkerName = "ForcePluginScanAndDeploy.update";

        private static string LocalFolder
        {
            get { return OfficeKitHelpers.GetApplicationDataPath(Wo5Consts.PrgSectionBase); }
        }

        private static string LocalMarker(string DataBaseName, string Kind)
        {
            string name = DataBaseName ?? string.Empty;
            foreach (char invalid in Path.GetInvalidFileNameChars())
            {
                name = name.Replace(invalid, '_');
            }
            return Path.Combine(LocalFolder, string.Format("ForceDeploy_{0}.{1}", name, Kind));
        }

        /// <summary>
        /// True when the data folder holds an update marker newer than the last one handled here for
        /// the data base.
        /// </summary>
        internal static bool MustForce(string DataBaseDirectory, string DataBaseName)
        {
            if (string.IsNullOrEmpty(DataBaseDirectory)) return false;
            string updateMarker = Path.Combine(DataBaseDirectory, UpdateMarkerName);
            if (!File.Exists(updateMarker)) return false;
            string done = LocalMarker(DataBaseName, "done");
            return !File.Exists(done) || File.GetLastWriteTimeUtc(done) < File.GetLastWriteTimeUtc(updateMarker);
        }

        /// <summary>
        /// True while the forced deployment of this start is pending for the data base.
        /// </summary>
        internal static bool MustForce(string DataBaseName)
        {
            return File.Exists(LocalMarker(DataBaseName, "pending"));
        }

        /// <summary>
        /// Drops the plug-in cache, so the plug-in folders are scanned again, and marks the forced
        /// deployment as pending (and the update as handled) for the selected data base.
        /// </summary>
        internal static void Do()
        {
            string cache = Path.Combine(LocalFolder, "Plugins.cache");
            if (File.Exists(cache)) File.Delete(cache);
            string dataBase = PrincipalAccess.SelectedDataBase;
            File.WriteAllText(LocalMarker(dataBase, "pending"), DateTime.Now.ToString("o"));
            File.WriteAllText(LocalMarker(dataBase, "done"), DateTime.Now.ToString("o"));
        }

        /// <summary>
        /// Ends the forced-deploy mode for the data base.
        /// </summary>
        internal static void Clean(string DataBaseName)
        {
            string pending = LocalMarker(DataBaseName, "pending");
            if (File.Exists(pending)) File.Delete(pending);
        }
    }
}
