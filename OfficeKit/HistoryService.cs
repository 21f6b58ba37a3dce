/*
 * Gives the rest of the program the window-history services and keeps callers working when those
 * services cannot be loaded. The two public properties each resolve their service once, from a
 * plugin and a storage folder chosen by a global setting, and cache it in a static field. If
 * resolution throws or yields nothing, they cache the NoService fallback instead. Every read of a
 * property returns a new wrapper that moves writes onto the thread pool, so callers on the UI
 * thread do not wait for storage.
 */
using System.Threading;
using System.Diagnostics;
using System.Security.AccessControl;
using System.Windows.Forms;
using System.Security.Permissions;

using IxvoTia.OfficeKit.Helpers;
using IxvoTia.OfficeKit.LifetimeServices;
using IxvoTia.OfficeKit.Plugin;
using IxvoTia.OfficeKit.Plugin.PluginInterfaces;
using static IxvoTia.OfficeKit.Plugin.SettingsManager;
using IxvoTia.OfficeKit.RemoteLoader;
using IxvoTia.OfficeKit.DataBase.DataTableTyping;

using IxvoTia.OfficeKit.Logon;

using IxvoTia.Wo5.Constants;
using IxvoTia.Wo5.GUITools;
using IxvoTia.Wo5.GUIBase.WindowHistory_Interfaces;
using IxvoTia.Wo5.GUIBase.WindowHistory_Interfaces_and_Classes;

namespace IxvoTia.OfficeKit {
    /// <summary>
    /// Static facade, so the cached services are shared by the whole process and stay cached once
    /// set.
    /// </summary>
    public static class HistoryService {

        /// <summary>
        /// Real service or NoService; it never goes back to null once assigned.
        /// </summary>
        private static IWindowHistoryService _WHS;
        private static IWindowHistoryPushService _WHPS;

        /// <summary>
        /// Fallback whose write methods all return false and whose GetHistory returns an empty
        /// history, so callers need no null checks.
        /// </summary>
        private sealed class NoService : IWindowHistoryService, IWindowHistoryPushService, IKitServiceService {
            
            #region IWindowHistoryService Members

            /// <summary>
            /// Builds a new empty history on each call, so no state is shared between callers.
            /// </summary>
            public WrappedWindowHistory GetHistory() {
                return new WrappedWindowHistory(new WindowHistoryDataSet());
            }

            public bool SetHistory(WrappedWindowHistory History) {
                return false;
            }

            public bool StoreHistory() {
                return false;
            }

            public bool ReadHistory() {
                return false;
            }
            
            #endregion

            #region IWindowHistoryPushService Members

            public bool Push(PluginHostInfo.PluginInitInfo CreationInfo, string ReopenID, object[] CtorParams, string Description) {
                return false;
            }

            public bool RemoveEntry(string ReopenID, DataBase.DataTableTyping.TableKey ID) {
                return false;
            }

            #endregion

        }

        /// <summary>
        /// Wraps the real service. Writes other than SetHistory are queued on the thread pool and their bool means
        /// "queued", not "stored". Reads run synchronously on the caller's thread.
        /// </summary>
        private sealed class BackGroundThreadHistoryService : IWindowHistoryService, IWindowHistoryPushService, IKitServiceService {
            
            /// <summary>
            /// Underlying service; calls are forwarded to it as they are.
            /// </summary>
            IWindowHistoryService Service;

            /// <summary>
            /// Static, so every wrapper instance shares it, including wrappers from separate reads
            /// of WindowHistory. That lets a SetHistory on one wrapper and a queued StoreHistory on
            /// another run one after the other.
            /// </summary>
            private static readonly object HistoryLock = new object();

            public BackGroundThreadHistoryService(IWindowHistoryService Service) {
                this.Service = Service;
            }

            #region IWindowHistoryService Members

            public WrappedWindowHistory GetHistory() {
                return Service.GetHistory();
            }

            public bool SetHistory(WrappedWindowHistory History) {
                // Applied on the caller's thread, so a StoreHistory queued afterwards sees it.
                lock (HistoryLock) {
                    return Service.SetHistory(History);
                }
            }

            public bool StoreHistory() {
                // Returns as soon as the work item is queued; the store's own result is discarded.
                // For example, this returns true even when the later store returns false.
                return ThreadPool.QueueUserWorkItem(delegate { lock (HistoryLock) { Service.StoreHistory(); } });
            }

            public bool ReadHistory() {
                // Runs synchronously and without HistoryLock.
                return Service.ReadHistory();
            }

            #endregion

            #region IWindowHistoryPushService Members

            public bool Push(PluginHostInfo.PluginInitInfo CreationInfo, string ReopenID, object[] CtorParams, string Description) {
                // The cast requires the wrapped history service to also implement
                // IWindowHistoryPushService. Like RemoveEntry, this is fire-and-forget and does
                // not take HistoryLock.
                return ThreadPool.QueueUserWorkItem(delegate { ((IWindowHistoryPushService)Service).Push(CreationInfo, ReopenID, CtorParams, Description); });
            }

            public bool RemoveEntry(string ReopenID, DataBase.DataTableTyping.TableKey ID) {
                return ThreadPool.QueueUserWorkItem(delegate { ((IWindowHistoryPushService)Service).RemoveEntry(ReopenID, ID); });
            }

            #endregion

        }

        /// <summary>
        /// Push-only counterpart used by WindowHistoryPusher; it has no lock and only queues work.
        /// </summary>
        private sealed class BackGroundThreadPushService : IWindowHistoryPushService, IKitServiceService {

            IWindowHistoryPushService Service;

            public BackGroundThreadPushService(IWindowHistoryPushService Service) {
                this.Service = Service;
            }

            #region IWindowHistoryPushService Members

            public bool Push(PluginHostInfo.PluginInitInfo CreationInfo, string ReopenID, object[] CtorParams, string Description) {
                return ThreadPool.QueueUserWorkItem(delegate { Service.Push(CreationInfo, ReopenID, CtorParams, Description); });
            }

            public bool RemoveEntry(string ReopenID, DataBase.DataTableTyping.TableKey ID) {
                return ThreadPool.QueueUserWorkItem(delegate { Service.RemoveEntry(ReopenID, ID); });
            }

            #endregion

        }

     
        /// <summary>
        /// Lazily resolves the history service on first read; later reads reuse the cached service.
        /// </summary>
        static public IWindowHistoryService WindowHistory {
            get {
                if (_WHS == null) {
                    try {
                        // Global mode stores history in the shared folder, otherwise in the
                        // per-application data folder.
                        string path =
                            (UseGlobalStorage
                            ? PrincipalAccess.SharedFileFolderPath
                            : OfficeKitHelpers.GetApplicationDataPath(Wo5Consts.PrgSectionBase));

                        // Read/write access to data and attributes, plus read access to
                        // permissions, is granted only when the directory helper reports success.
                        // Delete and change-permission rights are not in the list.
                        if (OfficeKitHelpers.EnsureDirectoryExists(path, true)) {
                            OfficeKitHelpers.AddDirectorySecurity(path, FileSystemRights.ReadData | FileSystemRights.WriteData | FileSystemRights.AppendData | FileSystemRights.ReadExtendedAttributes
                                      | FileSystemRights.WriteExtendedAttributes | FileSystemRights.ReadAttributes | FileSystemRights.WriteAttributes | FileSystemRights.ReadPermissions, AccessControlType.Allow);
                        }

                        // The as-cast yields null if the created instance is not a KitService.
                        KitService plugin = Loader.GetLocalLoader().CreatePluginInstance("KIT.Tools.Services") as KitService;


                        // The service is created for both the folder and the selected database.
                        _WHS = KitService.GetService<IWindowHistoryService>(plugin, path, PrincipalAccess.SelectedDataBase);


                    } catch { }

                    // Reached with null both after a swallowed exception and when GetService
                    // returns nothing.
                    if (_WHS == null) {
                        _WHS = new NoService();
                    }
                }

                // Wrapper is new on each read; the lock it uses is static, so it is still shared
                // across wrappers.
                return new BackGroundThreadHistoryService(_WHS);
            }
        }

        /// <summary>
        /// Separate cache from WindowHistory, so the services plugin is created again here the
        /// first time this is read.
        /// </summary>
        static public IWindowHistoryPushService WindowHistoryPusher {
            get {
                if (_WHPS == null) {
                    try {
                        string path =
                            (UseGlobalStorage
                            ? PrincipalAccess.SharedFileFolderPath
                            : OfficeKitHelpers.GetApplicationDataPath(Wo5Consts.PrgSectionBase));

                        if (OfficeKitHelpers.EnsureDirectoryExists(path, true)) {
                            OfficeKitHelpers.AddDirectorySecurity(path, FileSystemRights.ReadData | FileSystemRights.WriteData | FileSystemRights.AppendData | FileSystemRights.ReadExtendedAttributes
                                        | FileSystemRights.WriteExtendedAttributes | FileSystemRights.ReadAttributes | FileSystemRights.WriteAttributes | FileSystemRights.ReadPermissions, AccessControlType.Allow);
                        }

                        KitService plugin = Loader.GetLocalLoader().CreatePluginInstance("KIT.Tools.Services") as KitService;

                        _WHPS = KitService.GetService<IWindowHistoryPushService>(plugin, path, PrincipalAccess.SelectedDataBase);

                    } catch { }

                    if (_WHPS == null) {
                        _WHPS = new NoService();
                    }
                }

                return new BackGroundThreadPushService(_WHPS);
            }
        }

        /// <summary>
        /// Not cached: the settings plugin is created and the setting is read on every access, so
        /// WindowHistory and WindowHistoryPusher each read it during their own first resolution.
        /// </summary>
        static public bool UseGlobalStorage {
            get {
                ISettingsManager sett = (ISettingsManager)Loader.GetLocalLoader().CreatePluginInstance("KIT.SettingsManager.Default");

                // A missing settings manager is traced and treated as local storage.
                if (sett == null) {
                    Trace.TraceError("SettingsManager.GlobalSetting.WindowHistoryModeGlobal konnte nicht ausgelesen werden - SettingsManager nicht verfügbar.");
                    return false;
                } else {
                    // Unboxing cast; the stored setting must be a bool.
                    return (bool)sett.Settings[GlobalSetting.WindowHistoryModeGlobal];
                }
            }
        }
    }
}
