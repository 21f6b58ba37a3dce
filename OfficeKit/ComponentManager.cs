/*
 * Finds plug-in libraries, registers their entry points by creation id, and creates plug-in
 * instances inside separate AppDomains or on remote servers, handing them back as remoting
 * references. At startup each subfolder of the Plugins directory is scanned in a temporary domain,
 * or the compressed cache of an earlier scan is read, and AddPluginsToFramework fills the
 * id-to-host-info map that CreatePlugin later reads. CreatePlugin maps each host info to a domain
 * key, usually its folder, creates the domain and its remote loader on first use, and asks that
 * loader for the instance. Ids starting with '#' are framework commands rather than plug-ins, such
 * as the error box, restarts with admin arguments, domain cleanup and connection blocking, and the
 * same handler dispatches them. A ReaderWriterLock guards the folder-to-domain map: plug-in
 * creation and snapshots take the reader lock, while adding and unloading domains take the writer
 * lock.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Remoting;
using System.IO;
using IxvoTia.OfficeKit.RemoteLoader;
using System.Diagnostics;
using IxvoTia.OfficeKit.ManagementPages;
using System.Windows.Forms;
using System.Runtime.Remoting.Lifetime;
using System.Text;
using IxvoTia.OfficeKit.ErrorHandling;
using IxvoTia.OfficeKit.Logon;
using IxvoTia.OfficeKit.Helpers;
using System.Threading;
using System.IO.Compression;
using IxvoTia.OfficeKit.Plugin;
using IxvoTia.OfficeKit.Remoting;
using SimmoTech.Utils.Serialization;
using System.Reflection;
using System.Security.Policy;
using IxvoTia.Wo5.GUITools;
using IxvoTia.Wo5.Constants;
using IxvoTia.OfficeKit.Management;
using static IxvoTia.OfficeKit.UserAccessRights;
using IxvoTia.OfficeKit.Data;
using IxvoTia.OfficeKit.Security;
using IxvoTia.OfficeKit.Memento;

namespace IxvoTia.OfficeKit
{
    internal sealed class ComponentManager : Manager
    {
        /// <summary>
        /// Guards PluginFolderToAppDomain. Plug-in creation, snapshots and broadcasts take the
        /// reader lock. Adding a domain info (its constructor registers itself in the map) and
        /// unloading domains take the writer lock. ReaderWriterLock throws ApplicationException
        /// when a timeout expires, and some callers catch that.
        /// </summary>
        private ReaderWriterLock DomainAccessLock = new ReaderWriterLock();

        /// <summary>
        /// Management window whose visibility "#Internal.ShowFrameworkManagement" toggles; while it
        /// is null that command does nothing.
        /// </summary>
        internal OfficeKitManagement Owner;
        /// <summary>
        /// Relative to the application base. Libraries signed with the save key that lie here, or
        /// that are scanned with TryAsRequiredComponent, are placed in the one shared domain keyed
        /// by this folder.
        /// </summary>
        private const string RequiredComponentsFolder = @"Plugins\KIT_Required";
        private const AppDomainMode UsedAppDomainMode = AppDomainMode.DomainByPathes;

        /// <summary>
        /// Maps a domain key (a folder path, or a "server:"-prefixed folder for remote servers) to
        /// the domain info serving it. Entries are added by the AppDomainInfo constructor and
        /// removed by its Dispose.
        /// </summary>
        private Dictionary<string, AppDomainInfo> PluginFolderToAppDomain;
        /// <summary>
        /// Maps a creation id to its host info and is filled by AddPluginsToFramework. Every access
        /// locks the dictionary itself, independently of DomainAccessLock.
        /// </summary>
        private Dictionary<string, PluginHostInfo> PluginCreationIdToPluginHostInfo;

        /// <summary>
        /// Put in front of a domain key when the plug-in may run on a remote server and one is
        /// available, so a remote entry never shares a key with a local domain of the same folder.
        /// </summary>
        private const string KeyServerPrefix = "server:";

        /// <summary>
        /// Creates the single instance on first use and stores it in Managers.Components; later
        /// calls return the stored instance. The private constructor runs only from here.
        /// </summary>
        internal static ComponentManager GetInstance()
        {
            if (Managers.Components == null)
            {
                Managers.Components = new ComponentManager();
            }
            return Managers.Components;
        }

        /// <summary>
        /// Hooks RemoteLoader_PluginCreationRequested up to error-handler calls and to licence
        /// wait-form requests, so those requests go through the same dispatcher as plug-in
        /// creation.
        /// </summary>
        private ComponentManager()
        {
            PluginFolderToAppDomain = new Dictionary<string, AppDomainInfo>();
            PluginCreationIdToPluginHostInfo = new Dictionary<string, PluginHostInfo>();
            ErrorHandler.CallToLocalErrorHandler += RemoteLoader_PluginCreationRequested;
            ErrorHandler.ConfigErrorCallback = ApplicationErrorHandling.HandleWindowsConfigSystemError;
            PrincipalAccess.LizenceManagement.GetLizenceWaitForm += RemoteLoader_PluginCreationRequested;
        }

        /// <summary>
        /// Scans one folder in a throwaway domain, where the libraries are loaded only for
        /// inspection. The finally block unregisters the loader and unloads the domain even when
        /// the scan throws, so none of the inspected libraries stays loaded in the process.
        /// </summary>
        internal List<AssemblyInfo> CheckFolderForPlugins(string PluginFolderPath)
        {
            AppDomain domain = CreatePluginDomain("IndividualPluginSearch");
            IRemoteLoader rl = Loader.GetRemoteLoader(domain, ServerDbHelpers.SetDbServerAccess);
            List<AssemblyInfo> AIlist = null;
            try {
                AIlist = CheckFolderForPlugins(PluginFolderPath, rl);
            }
            finally {
                Loader.UnregisterRemoteLoader(domain);
                AppDomain.Unload(domain);
            }
            return AIlist;
        }

        /// <summary>
        /// Loads each *.dll directly in the folder through the given loader and collects the
        /// returned infos; subfolders are not searched. The result follows the order of
        /// Directory.GetFiles, and an empty folder yields an empty list. A failing library is
        /// reported to the user, who decides whether the scan goes on.
        /// </summary>
        internal List<AssemblyInfo> CheckFolderForPlugins(string PluginFolderPath, IRemoteLoader RemoteLoader)
        {
            if (RemoteLoader == null) throw new ArgumentNullException("RemoteLoader");

            String[] PluginPaths = Directory.GetFiles(PluginFolderPath, "*.dll", SearchOption.TopDirectoryOnly);
            List<AssemblyInfo> AIlist = new List<AssemblyInfo>();
            AssemblyInfo AI;

            foreach (string path in PluginPaths)
            {
                try
                {
                    AI = RemoteLoader.Load(path);
                    AIlist.Add( AI );
                }
                catch (Exception syex)
                {
                    Trace.TraceError(ErrorHandler.GetDebugInfo(syex));
                    ErrorHandler.ErrorHandlingResults result = ErrorHandler.ShowError(
                         "Plugins in" + Environment.NewLine + path +
                        Environment.NewLine + "sind Aufgrund des folgenden Fehlers nicht verfügbar:"
                        + Environment.NewLine + syex.Message + Environment.NewLine +
                        "Es wird versucht mit den verbleibenden Komponenten zu starten.", "WO5 PluginScanner Fehler");
                    // Any answer other than Continue ends the scan with a fatal plugin error;
                    // Continue skips this library and carries on with the next one.
                    if (result != ErrorHandler.ErrorHandlingResults.Continue)
                    {
                        throw new ErrorHandler.FatalPluginErrorException(syex);
                    }
                }
            }
            return AIlist;
        }

        /// <summary>
        /// Registers every host info of one scanned assembly under its creation id. When the
        /// assembly is scanned as a required component, or lies in the required-components folder,
        /// each entry must be signed with the save key and is then marked PutInRequiredComponents.
        /// The first unsigned entry ends the method: it and all later entries stay unregistered,
        /// while earlier entries remain registered.
        /// </summary>
        internal void AddPluginsToFramework(AssemblyInfo AI, bool TryAsRequiredComponent)
        {
            if (AI.PluginInfo != null && AI.PluginInfo.Count > 0)
            {
                StringBuilder text = new StringBuilder();

                // The folder is taken from the first entry and reused for the required-folder
                // check of every later entry.
                string PluginFolder = null;
                foreach (PluginHostInfo PHI in AI.PluginInfo)
                {
                    if (PluginFolder == null)
                    {
                        PluginFolder = Path.GetDirectoryName(PHI.AssemblyPath);
                    }

                    if (TryAsRequiredComponent || IsRequiredComponentsFolder(PluginFolder))
                    {
                        if (PHI.IsSignedWithSaveKey)
                        {
                            PHI.PutInRequiredComponents = true;
                        }
                        else
                        {
                            // Shows the exclusion and waits one second before leaving the whole
                            // method.
                            OnInitMessage(String.Format("Plugins ausgeschlossen: {1}", Environment.NewLine, PHI.AssemblyPath));
                            Thread.Sleep(1000);
                            return;
                        }
                    }

                    String PluginCreationId = PHI.InitInfo.PluginCreationId;
                    text.AppendFormat("Plugin: {2}.", Environment.NewLine, PHI.AssemblyPath, PluginCreationId);

                    OnInitMessage(text.ToString());
                    text.Length = 0;

                    // Dictionary.Add throws ArgumentException when a creation id is already
                    // registered, so a duplicate id stops registration of the entries that follow.
                    lock (PluginCreationIdToPluginHostInfo)
                    {
                        PluginCreationIdToPluginHostInfo.Add(PluginCreationId, PHI);
                    }
                }
            }
            else
            {
                OnInitMessage(String.Format("Keine Plugins in {0}.", AI.AssemblyName));
            }
        }

        /// <summary>
        /// Strips a leading "file:\" and compares what remains with
        /// &lt;base&gt;\Plugins\KIT_Required. For example, "file:\C:\App\Plugins\KIT_Required\"
        /// becomes "C:\App\Plugins\KIT_Required\", which matches once both sides lose the trailing
        /// separator.
        /// </summary>
        private bool IsRequiredComponentsFolder(string path)
        {
            if (path.StartsWith("file"))
            {
                path = path.Substring("file:\\".Length);
            }
            DirectoryInfo di1 = new DirectoryInfo(path);
            DirectoryInfo di2 = new DirectoryInfo(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, RequiredComponentsFolder));
            // The folders are compared by their full paths, ignoring case and a trailing
            // separator.
            return String.Equals(di2.FullName.TrimEnd(Path.DirectorySeparatorChar), di1.FullName.TrimEnd(Path.DirectorySeparatorChar), StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Returns the cached scan when it is valid. Otherwise it scans every immediate subfolder
        /// of &lt;installation&gt;\Plugins with one loader in one temporary domain and writes the
        /// result to the cache. If the Plugins folder is missing or a scan aborts, the exception
        /// propagates after the domain has been unloaded, and no cache is written.
        /// </summary>
        internal List<AssemblyInfo> CheckAllFrameworkFoldersForPlugins()
        {
            List<AssemblyInfo> AIlist = new List<AssemblyInfo>();
            if (!HasCachedAssemblyInfos(AIlist))
            {
                AppDomain domain = CreatePluginDomain("FrameworkPluginSearch");
                IRemoteLoader rl = Loader.GetRemoteLoader(domain, ServerDbHelpers.SetDbServerAccess);
                try
                {
                    string Plugindirectory = Path.Combine(OfficeKitHelpers.GetInstallationBasePath(), "Plugins");
                    // A missing Plugins folder ends the scan; the finally block still unloads the
                    // temporary domain.
                    if (!Directory.Exists(Plugindirectory)) throw new DirectoryNotFoundException(String.Format("Ungültige Dateistruktur.{0}Verzeichnis nicht vorhanden:{0}{1}", Environment.NewLine, Plugindirectory));
                    string[] folders = Directory.GetDirectories(Plugindirectory);

                    foreach (string folder in folders)
                    {
                        List<AssemblyInfo> aiListSubfolder = CheckFolderForPlugins(folder, rl);
                        AIlist.AddRange(aiListSubfolder);
                    }
                }
                finally
                {
                    Loader.UnregisterRemoteLoader(domain);
                    AppDomain.Unload(domain);
                }
                // An empty result is stored too, but HasCachedAssemblyInfos treats an empty cached
                // list as a miss, so the next start scans again.
                StoreAssemblyInfosToCache(AIlist);
            }
            return AIlist;
        }

        /// <summary>
        /// Cache file in the application data folder for Wo5Consts.PrgSectionBase. It holds the
        /// compressed installation path followed by the serialized list.
        /// </summary>
        private string PluginsCachePath
        {
            get { return Path.Combine(OfficeKitHelpers.GetApplicationDataPath(Wo5Consts.PrgSectionBase), "Plugins.cache"); }
        }

        /// <summary>
        /// Holding any modifier key (Shift, Ctrl or Alt) skips the cache and forces a rescan. The
        /// cache is used only when the stored installation path matches the current one exactly
        /// (ordinal, case-sensitive) and the list holds at least one entry. A missing file, a
        /// different path or any read error returns false.
        /// </summary>
        private bool HasCachedAssemblyInfos(List<AssemblyInfo> AssemblyInfos)
        {
            if (Control.ModifierKeys == Keys.None)
            {
                string cachePath = PluginsCachePath;
                if (File.Exists(cachePath))
                {
                    try
                    {
                        byte[] cachedData = File.ReadAllBytes(cachePath);
                        using (SerializationReader sr = new SerializationReader(OfficeKitHelpers.TempDecompress(cachedData)))
                        {
                            string instPath = sr.ReadOptimizedString();
                            if (String.Equals(OfficeKitHelpers.GetInstallationBasePath(), instPath))
                            {
                                AssemblyInfos.AddRange(sr.ReadList<AssemblyInfo>());
                                if (AssemblyInfos.Count > 0) return true;
                            }
                        }
                    }
                    catch { AssemblyInfos.Clear(); }
                }
            }
            return false;
        }

        /// <summary>
        /// Writes in the order HasCachedAssemblyInfos reads: the installation path as an optimized
        /// string first, then the list. The bytes are compressed and then written to the file that
        /// the guard provides.
        /// </summary>
        private void StoreAssemblyInfosToCache(List<AssemblyInfo> AssemblyInfos)
        {
            using (OfficeKitHelpers.AllUsersFullFile fileGuard = new OfficeKitHelpers.AllUsersFullFile(PluginsCachePath, true, true))
            {
                try
                {
                    using (SerializationWriter w = new SerializationWriter())
                    {
                        w.WriteOptimized(OfficeKitHelpers.GetInstallationBasePath());
                        w.Write(AssemblyInfos);
                        File.WriteAllBytes(fileGuard.File, OfficeKitHelpers.TempCompress(w.ToArray()));
                    }
                }
                catch (Exception) { throw; }
            }
        }

        /// <summary>
        /// Central dispatcher for requests from plug-in domains and from the error and licence
        /// hooks. Ids without a leading '#' are plug-in creation ids and go to CreatePlugin. '#'
        /// ids are framework commands; they mostly return null and report outcomes through
        /// exceptions (AbortException, TryToHandleException) or by restarting the process. An
        /// unknown '#' id returns null.
        /// </summary>
        [DebuggerStepThrough]
        internal ObjRef RemoteLoader_PluginCreationRequested(string PluginCreationId, ParamContainer CtorParams)
        {
            if (!PluginCreationId.StartsWith("#"))
            {
                return CreatePlugin(PluginCreationId, CtorParams);
            }
            else
            {
                // The host's boxes below (error box, questions of the main menu's Datei commands) are windows of its
                // domain: their loops serve the plug-ins' windows (the menu's drop-down, which kept the mouse till served),
                // and the host is served after they close (see DomainPumps); the others take no input while they run.
                Loader.StartHostPump();
                switch (PluginCreationId)
                {
                    case "#Internal.ShowError":
                        DialogResult result;
                        try
                        {
                            // ErrorForm(Exception ex, string DebugInfo, string ErrorMessage, string Title, Type ExceptionType, bool MayTryToHandle)
                            List<object> list = new List<object>((object[])CtorParams);
                            // When the last constructor argument is a bool, it is replaced by a
                            // string: true becomes the GC log text, attached as extra debug
                            // information, and false becomes an empty string.
                            if (list[list.Count - 1] is bool) // MayTryToHandle)
                            {
                                if ((bool)list[list.Count - 1])
                                {
                                    StringBuilder sb = new StringBuilder();
                                    sb.AppendLine().AppendLine().AppendLine("GC Log:");
                                    string[] logLines;
                                    // The log is copied while it is locked, and the text is then
                                    // built from the copy outside the lock.
                                    lock (PluginGarbageCollection.GCLog)
                                    {
                                        logLines = PluginGarbageCollection.GCLog.ToArray();
                                    }
                                    foreach (string line in logLines)
                                    {
                                        sb.AppendLine(line);
                                    }
                                    list[list.Count - 1] = sb.ToString();
                                }
                                else
                                {
                                    list[list.Count - 1] = string.Empty;
                                }
                            }

                            // Activator picks the ErrorForm constructor that matches the argument
                            // list. If creating or showing the form fails, the command returns
                            // null instead of a decision.
                            ErrorForm errorForm = (ErrorForm)Activator.CreateInstance(typeof(ErrorForm), list.ToArray());
                            result = errorForm.ShowDialog();
                        }
                        catch { return null; }

                        //Anderer Deklarationskontext damit list.ToArray() + Activator.CreateInstance beim Throw keine FileNotFoundException wirft.
                        switch (result)
                        {
                            // The user's choice reaches the caller as an exception. OK, Retry,
                            // Ignore and Yes mean the caller should try to handle the error; every
                            // other result aborts.
                            case DialogResult.OK:
                            case DialogResult.Retry:
                            case DialogResult.Ignore:
                            case DialogResult.Yes:
                                throw new ErrorHandler.TryToHandleException();
                            case DialogResult.None:
                            case DialogResult.Cancel:
                            case DialogResult.No:
                            case DialogResult.Abort:
                            default:
                                throw new ErrorHandler.AbortException();
                        }
                    case "#Internal.LizenceFeedback":
                        // The wait form is handed out as a remoting reference typed
                        // ILizenceFeedback, and the caller works with it through that interface.
                        WaitAbortForm waitForm = new WaitAbortForm();
                        return RemotingServices.Marshal(waitForm, null, typeof(PrincipalAccess.LizenceManagement.ILizenceFeedback));
                    case "#Internal.OperationFeedback":
                        {
                            // For example, {"Saving", TimeSpan.FromSeconds(5)} uses the
                            // two-argument constructor. A wrong type in any slot makes the cast
                            // throw InvalidCastException.
                            object[] prms = (object[])CtorParams;
                            // Two parameters are (text, timeout); three are (text, text, timeout);
                            // any other count is rejected. Marshalled as the form: the local loader
                            // hands out an IPlugin, which a proxy typed IOperationFeedback is not.
                            if (prms.Length == 2)
                            {
                                OperationFeedbackForm opFB = new OperationFeedbackForm((string)prms[0], (TimeSpan)prms[1]);
                                return RemotingServices.Marshal(
                                    opFB,
                                    null, typeof(OperationFeedbackForm));
                            }
                            if (prms.Length == 3)
                            {
                                OperationFeedbackForm opFB = new OperationFeedbackForm((string)prms[0],(string)prms[1],(TimeSpan)prms[2]);
                                return RemotingServices.Marshal(
                                    opFB, 
                                    null, typeof(OperationFeedbackForm));
                            }
                            else throw new NotSupportedException("Kein Ctor für die Anzahl der Parameter unterstützt!");
                        }
                    // Unloads only domains that currently serve no remoted plug-in; busy domains
                    // stay loaded.
                    case "#Internal.DoFullGarbageCollection":
                        TryUnloadAllDomains();
                        return null;
                    case "#Internal.CleanMementoCache":
                        // The first parameter is the path passed to the memento cache cleanup in
                        // every domain.
                        CleanMementoCachesInAllDomains((string)((object[])CtorParams)[0]);
                        return null;
                    case "#Internal.ShowFrameworkManagement":
                        if (Owner != null)
                        {
                            // Invoke runs the toggle on the window's own thread and blocks until
                            // it has finished.
                            Owner.Invoke(new ThreadStart(delegate
                                {
                                    Owner.Visible = !Owner.Visible;
                                }));
                        }
                        return null;
                    case "#Internal.Lizence.Test":
                        // A failed check of users and computers aborts the caller.
                        if (!PrincipalAccess.LizenceManagement.TestUsersAndComputers()) throw new ErrorHandler.AbortException();
                        return null;
                    case "#Internal.BlockConnections":
                        if (Debugger.IsAttached) Debugger.Break();

                        // The assembly that declares the method this many frames up the stack must
                        // pass FrameworkSecurityHelper.IsSaveAssembly. Otherwise the call is
                        // traced and refused with AccessViolationException.
                        int lvl = 3;
                        StackTrace stackTrace = new StackTrace();
                        Assembly assemb = stackTrace.GetFrame(lvl).GetMethod().DeclaringType.Assembly;
                        AssemblyName asmbName;
                        if (!FrameworkSecurityHelper.IsSaveAssembly(assemb, out asmbName))
                        {
                            Trace.TraceError("##Illegal call to BlockConnections by Assembly " + asmbName.FullName);
                            throw new AccessViolationException("Connections can only be blocked from Assemblies considered as save by Framework!");
                        }

                        // Exactly one bool parameter is accepted: true blocks new connections in
                        // every domain, and false allows them again.
                        if (((object[])CtorParams).Length != 1 || !(((object[])CtorParams)[0] is bool)) throw new ArgumentException("Method requires only one bool Parameter!");
                        bool block = (bool)((object[])CtorParams)[0];
                        // GetAllAppDomains takes the reader lock again, which works because
                        // ReaderWriterLock lets a thread hold its reader lock recursively. Errors
                        // from single domains are ignored, so one failing domain does not stop the
                        // others from being switched.
                        DomainAccessLock.AcquireReaderLock(TimeSpan.FromSeconds(30));
                        try
                        {
                            List<AppDomainInfo> domains = new List<AppDomainInfo>(GetAllAppDomains());
                            foreach (AppDomainInfo domainInfo in domains)
                            {
                                try { domainInfo.BlockConnections(block); }
                                catch { }
                            }
                        }
                        finally { DomainAccessLock.ReleaseReaderLock(); }
                        return null;
                    case "#Internal.CallFirstStartHandling":
                        // Requires the Admin right on the Office scope and a Yes to the question.
                        // The restart passes FIRSTSTART as its only argument.
                        if (GUIHelpers.HasUserRight(StandardScopes.Office, Right.Admin, true))
                        {
                            if (DialogResult.Yes == MessageBox.Show("Programm beenden und neu Einrichten (Erster Start)?", "Sicherheits-Rückfrage", MessageBoxButtons.YesNo, MessageBoxIcon.Question))
                            {
                                RestartWithAdminAndArgs(new string[] { "FIRSTSTART" });
                            }
                        }
                        return null;
                    case "#Internal.CallChangeInfoHandling":
                        if (GUIHelpers.HasUserRight(StandardScopes.Office, Right.Admin, true))
                        {
                            if (DialogResult.Yes == MessageBox.Show("Programm beenden und neu Einrichten (Erster Start)?", "Sicherheits-Rückfrage", MessageBoxButtons.YesNo, MessageBoxIcon.Question))
                            {
                                // The restart passes CHANGEINFO followed by the computer UID,
                                // formatted by SecurityCodeNumbers.
                                RestartWithAdminAndArgs(new string[] { "CHANGEINFO", FrameworkSecurity.SecurityCodeNumbers.ToString(PrincipalAccess.CurrentIdentity.ComputerUID) });
                            }
                        }
                        return null;
                    case "#Internal.CallChangeLisenceInfoHandling":
                        // Only the user's Yes is needed here before restarting with
                        // CHANGELICENSEINFO and the formatted computer UID.
                        if (DialogResult.Yes == MessageBox.Show("Um diese Aufgaben ausführen zu können muß neu gestartet werden. Soll jetzt neu gestartet werden?", "Sicherheits-Rückfrage", MessageBoxButtons.YesNo, MessageBoxIcon.Question))
                        {
                            RestartWithAdminAndArgs(new string[] { "CHANGELICENSEINFO", FrameworkSecurity.SecurityCodeNumbers.ToString(PrincipalAccess.CurrentIdentity.ComputerUID) });
                        }
                        return null;
                    case "#Internal.DbAdminTools.DB_Backup":
                        // Replaces the parameters with {"DB_Backup"} and continues in the general
                        // case, so a backup request goes through the same checks and the same
                        // restart.
                        CtorParams = new ParamContainer(new object[] { "DB_Backup" });
                        goto case "#Internal.DbAdminTools";
                    case "#Internal.DbAdminTools":
                        {
                            object[] prms = (object[])CtorParams;

                            // The first parameter names the task and decides which right is needed
                            // on the ServerEngine scope. Restoring a backup needs Admin; backup,
                            // reorganize, repair and the two automatic backup tasks need
                            // Reorganize; anything else needs User.
                            Right rightNeeded;
                            switch (prms[0].ToString())
                            {
                                case "DB_RestoreBackup":
                                    rightNeeded = Right.Admin;
                                    break;
                                case "DB_Backup":
                                case "DB_Reorganize":
                                case "DB_MdacMsjetRepair":
                                case "DB_BackupAutomatic":
                                case "DB_BackupAutomaticCheck":
                                    rightNeeded = Right.Reorganize;
                                    break;
                                default:
                                    rightNeeded = Right.User;
                                    break;
                            }

                            // The two automatic backup tasks check the right with the last
                            // argument false; every other task checks with true.
                            if (prms[0].ToString() == "DB_BackupAutomatic" ||
                                prms[0].ToString() == "DB_BackupAutomaticCheck")
                            {
                                if (!GUIHelpers.HasUserRight(StandardScopes.ServerEngine, rightNeeded, false)) return null;
                            }
                            else if (!GUIHelpers.HasUserRight(StandardScopes.ServerEngine, rightNeeded, true)) return null;

                            // A second parameter "WithoutQuery" skips the restart question.
                            // Otherwise a No ends the command without restarting.
                            bool WithoutQuery = false;
                            if (prms.Length > 1 && prms[1].ToString() == "WithoutQuery") WithoutQuery = true;

                            if (!WithoutQuery && DialogResult.Yes != MessageBox.Show("Um diese Aufgaben ausführen zu können muß neu gestartet werden. Soll jetzt neu gestartet werden?", "Sicherheits-Rückfrage", MessageBoxButtons.YesNo, MessageBoxIcon.Question))
                            {
                                return null;
                            }

                            // For example, prms {"DB_Backup"} yields five arguments:
                            // DBADMINISTRATION, the computer code, DB_Backup, the database name in
                            // quotes, and the user id. The name is quoted because
                            // RestartWithAdminAndArgs joins the arguments with spaces.
                            string[] args = new string[prms.Length + 4];
                            args[0] = "DBADMINISTRATION";
                            args[1] = FrameworkSecurity.SecurityCodeNumbers.ToString(PrincipalAccess.CurrentIdentity.ComputerUID);
                            args[2] = prms[0].ToString();
                            args[3] = "\"" + PrincipalAccess.SelectedDataBase + "\"";
                            args[4] = PrincipalAccess.CurrentIdentity.BenutzerID.ToString();
                            RestartWithAdminAndArgs(args);
                        }
                        return null;

                    // Requires Reorganize on the Organisation scope. Because of the &&, the
                    // question appears only when the right is held. The task argument is
                    // "KIT.BenutzerVerwaltung.Allgemein+Benutzer" in quotes.
                    case "#Internal.UserManagement.Allgemein+Benutzer":
                        if (GUIHelpers.HasUserRight(StandardScopes.Organisation, Right.Reorganize, true) &&
                            DialogResult.Yes == MessageBox.Show("Um diese Aufgaben ausführen zu können muß neu gestartet werden. Soll jetzt neu gestartet werden?", "Sicherheits-Rückfrage", MessageBoxButtons.YesNo, MessageBoxIcon.Question))
                        {
                            RestartWithAdminAndArgs(new string[]{"DBADMINISTRATION",
                            FrameworkSecurity.SecurityCodeNumbers.ToString(PrincipalAccess.CurrentIdentity.ComputerUID),
                            String.Format("\"{0}.{1}.{2}\"", "KIT", "BenutzerVerwaltung", "Allgemein+Benutzer"),
                            String.Format("\"{0}\"",PrincipalAccess.SelectedDataBase),
                            PrincipalAccess.CurrentIdentity.BenutzerID.ToString()});
                        }
                        return null;
                    // Works like the user management case, but checks Reorganize on the
                    // ServerEngine scope and names the
                    // "KIT.MandantenVerwaltung.Allgemein+Mandanten" task.
                    case "#Internal.MandantenManagement.Allgemein+Mandanten":
                        if (GUIHelpers.HasUserRight(StandardScopes.ServerEngine, Right.Reorganize, true) &&
                            DialogResult.Yes == MessageBox.Show("Um diese Aufgaben ausführen zu können muß neu gestartet werden. Soll jetzt neu gestartet werden?", "Sicherheits-Rückfrage", MessageBoxButtons.YesNo, MessageBoxIcon.Question))
                        {
                            RestartWithAdminAndArgs(new string[]{"DBADMINISTRATION",
                            FrameworkSecurity.SecurityCodeNumbers.ToString(PrincipalAccess.CurrentIdentity.ComputerUID),
                            String.Format("\"{0}.{1}.{2}\"", "KIT", "MandantenVerwaltung", "Allgemein+Mandanten"),
                            String.Format("\"{0}\"",PrincipalAccess.SelectedDataBase),
                            PrincipalAccess.CurrentIdentity.BenutzerID.ToString() });
                        }
                        return null;
                    default:
                        return null;
                }
            }
        }

        /// <summary>
        /// Starts the same executable again, elevated through the "runas" verb when the current
        /// user is not a Windows administrator. When a process was started, it throws
        /// ForceShutDownException so that the current instance shuts down. When Process.Start
        /// returns null, the method returns normally and the current instance keeps running.
        /// </summary>
        internal void RestartWithAdminAndArgs(string[] Args)
        {
            ProcessStartInfo startInfo = new ProcessStartInfo(Application.ExecutablePath);
            if (!FrameworkSecurityHelper.IsWindowsAdministrator())
            {
                startInfo.Verb = "runas";
            }
            if (Args != null && Args.Length > 0)
            {
                // Arguments are joined by single spaces, so an argument that contains spaces must
                // already be quoted. For example, {"CHANGEINFO", "123"} becomes "CHANGEINFO 123".
                StringBuilder sb = new StringBuilder();
                sb.Append(Args[0]);
                for (int i = 1; i < Args.Length; i++)
                {
                    sb.Append(' ').Append(Args[i]);
                }
                startInfo.Arguments = sb.ToString();
            }

            Process p = Process.Start(startInfo);
            if (p == null)
            {
                return;
            }
            throw new ErrorHandler.ForceShutDownException("RestartWithAdminAndArgs");
        }

        /// <summary>
        /// Convenience overload that passes no server access object.
        /// </summary>
        internal PluginInterfaceType CreatePlugin<PluginInterfaceType>(String PluginCreationId, params object[] CtorParams) where PluginInterfaceType : class
        {
            return CreatePlugin<PluginInterfaceType>(PluginCreationId, CtorParams, null);
        }

        /// <summary>
        /// Turns the remoting reference into a proxy. The `as` cast yields null when the plug-in
        /// does not implement the requested interface, and a failed creation also yields null.
        /// </summary>
        internal PluginInterfaceType CreatePlugin<PluginInterfaceType>(String PluginCreationId, object[] CtorParams, ServerObjectAccess ServerAccess) where PluginInterfaceType : class
        {
            // The object array is converted to a ParamContainer, the form the loader-based
            // overload takes.
            ObjRef plugin = CreatePlugin(PluginCreationId, (ParamContainer)CtorParams, ServerAccess);
            if (plugin == null) return default(PluginInterfaceType);
            else
            return RemotingServices.Unmarshal(plugin, false) as PluginInterfaceType;
        }

        /// <summary>
        /// Creates the plug-in with no constructor arguments.
        /// </summary>
        internal PluginInterfaceType CreatePlugin<PluginInterfaceType>(String PluginCreationId) where PluginInterfaceType : class
        {
            return CreatePlugin<PluginInterfaceType>(PluginCreationId, new object[0]);
        }

        internal ObjRef CreatePlugin(String PluginCreationId, ParamContainer CtorParams)
        {
            return CreatePlugin(PluginCreationId, CtorParams, null);
        }

        /// <summary>
        /// Looks up the host info by creation id, gets or creates its domain, and asks that
        /// domain's loader for the instance, all under the reader lock. A 20-second timeout on that
        /// lock throws ApplicationException. Creating a domain upgrades the lock to a writer lock
        /// inside CreatePluginDomainInfo. A missing registration, a missing domain or a failed
        /// creation is traced and returns null.
        /// </summary>
        internal ObjRef CreatePlugin(String PluginCreationId, ParamContainer CtorParams, ServerObjectAccess ServerAccess)
        {
            DomainAccessLock.AcquireReaderLock(20000);
            
            try//DomainAccessLock
            {
                PluginHostInfo PHI;
                lock (PluginCreationIdToPluginHostInfo)
                {
                    if (!PluginCreationIdToPluginHostInfo.TryGetValue(PluginCreationId, out PHI))
                    {
                        Trace.TraceError("##Creating Plugin " + PluginCreationId + " failed: Plugin not registered!");
                        return null;
                    }
                }

                // May create a domain and start a server in it. Returns null when the domain or
                // its loader could not be created.
                AppDomainInfo ADI = GetAppDomainInfoForPlugin(PHI);
                if (ADI == null)
                {
                    Trace.TraceError("##Creating Plugin " + PluginCreationId + " failed: DomainInfo not found!");
                    return null;
                }
                else if (ADI is AppDomainInfoReal && (ADI.isExternal || PHI.PutInRequiredComponents))
                {
                    ADI.RemoteLoader.Load(PHI.AssemblyPath);
                }

                ObjRef op = null;
                try
                {
                    op = ADI.RemoteLoader.GetPlugin(new CreationParams(PHI, CtorParams));
                    if (op == null)
                    {
                        Trace.TraceError("##Creating Plugin " + PluginCreationId + " failed: " + PluginFailReasonMessage.RemovePluginFailReason().ToString());
                    }
                }
                catch (TargetInvocationException tiex)
                {
                    // The loader's reflection call wraps the real error, so the innermost
                    // exception is used. A VersionDerivatCompatibilityException is rethrown to the
                    // caller; any other failure is only traced and leaves op null.
                    Exception ex = tiex;
                    while (ex.InnerException != null) ex = ex.InnerException;
                    if (ex is Data.VersionDerivatCompatibilityException) throw ex;
                    Trace.TraceError("##Creating Plugin " + PluginCreationId + " failed: " + ex.Message);
                }

                // The server access object is connected to the domain's server plug-in access even
                // when creation failed.
                if (ServerAccess != null)
                {
                    ServerAccess.SetAccess(ADI.RemoteLoader.ServerPluginAccess);
                }
                return op;
            }
            finally { DomainAccessLock.ReleaseReaderLock(); }
        }

        /// <summary>
        /// Gets or creates the domain info for the plug-in's key. It is a remote server entry when
        /// the plug-in allows a remote server and one is available, and a local domain otherwise. A
        /// local domain also starts hosting a server, at most once per domain, when the plug-in
        /// should be a server.
        /// </summary>
        private AppDomainInfo GetAppDomainInfoForPlugin(PluginHostInfo PHI)
        {
            string key = GetAppDomainKey(PHI);

            AppDomainInfo appDomainInfo;
            if (!PluginFolderToAppDomain.TryGetValue(key, out appDomainInfo))
            {
                if (PHI.AllowsRemoteServer && PHI.RemoteServerAvailable)
                {
                    appDomainInfo = CreatePluginDomainInfo(key, PHI);
                }
                else
                {
                    appDomainInfo = CreatePluginDomainInfo(key);
                }
            }
            
            if (PHI.AllowsRemoteServer && PHI.ShouldBeServer && appDomainInfo is AppDomainInfoReal)
                    ((AppDomainInfoReal)appDomainInfo).TryStartServer(PHI);
            
            return appDomainInfo;
        }

        /// <summary>
        /// For example, AssemblyPath "C:\App\Plugins\Foo\Foo.dll" gives the key
        /// "C:\App\Plugins\Foo", or "server:C:\App\Plugins\Foo" when a remote server is allowed and
        /// available. A required component gets &lt;base&gt;\Plugins\KIT_Required whatever its own
        /// folder, unless AllowRequiredKey is false. Any "file:\" text is removed before the prefix
        /// is added.
        /// </summary>
        private string GetAppDomainKey(PluginHostInfo PHI, bool AllowRequiredKey=true)
        {
            string key;

            bool isServerKey = false;
            if (PHI.AllowsRemoteServer && PHI.RemoteServerAvailable)
            {
                isServerKey = true;
            }

            if ( AllowRequiredKey && PHI.PutInRequiredComponents)
            {
                key = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, RequiredComponentsFolder);
            }
            else
            {
                key = Path.GetDirectoryName(PHI.AssemblyPath);
            }

            key = key.Replace(@"file:\", String.Empty);

            if (isServerKey)
            {
                key = KeyServerPrefix + key;
            }

            return key;
        }

        /// <summary>
        /// Variant that returns the plug-in through Plugin and returns a handle for its domain. If
        /// this call created the domain, the handle is the domain info itself, so disposing it
        /// unloads that domain again. If the domain already existed, the handle is a DisposableNull
        /// whose Dispose does nothing. Returns null, with Plugin null, when no domain could be
        /// created.
        /// </summary>
        internal IDisposable CreatePlugin<PluginType>(out PluginType Plugin, PluginHostInfo PHI, object[] CtorParams) where PluginType : class
        {
            Plugin = default(PluginType);

            DomainAccessLock.AcquireReaderLock(20000);
            try//DomainAccessLock
            {
                string key = GetAppDomainKey(PHI);

                AppDomainInfo appDomainInfo;
                bool AppDomainCreated = false;
                if (!PluginFolderToAppDomain.TryGetValue(key, out appDomainInfo))
                {
                    if (PHI.AllowsRemoteServer && PHI.RemoteServerAvailable)
                    {
                        appDomainInfo = CreatePluginDomainInfo(key, PHI);
                    }
                    else
                    {
                        appDomainInfo = CreatePluginDomainInfo(key);
                    }
                    AppDomainCreated = true;
                }
                if (appDomainInfo == null) return null;
                
                if (PHI.AllowsRemoteServer && PHI.ShouldBeServer && appDomainInfo is AppDomainInfoReal)
                    ((AppDomainInfoReal)appDomainInfo).TryStartServer(PHI);
                
                // Here only external domains get the explicit load; placement among the required
                // components alone does not trigger it.
                if (appDomainInfo.isExternal) appDomainInfo.RemoteLoader.Load(PHI.AssemblyPath);
                
                ObjRef op = null;
                // A TargetInvocationException from creation is ignored and leaves Plugin null.
                try { op = appDomainInfo.RemoteLoader.GetPlugin(new CreationParams(PHI, CtorParams)); }
                catch (TargetInvocationException) { }

                // A proxy that does not implement PluginType also yields null.
                Plugin = op != null ? RemotingServices.Unmarshal(op, false) as PluginType : null;

                return !AppDomainCreated ? (IDisposable)new DisposableNull() : (IDisposable)appDomainInfo;
            }
            finally { DomainAccessLock.ReleaseReaderLock(); }
        }

        /// <summary>
        /// Returned when there is nothing to dispose, so callers can always call Dispose on the
        /// result. Equals reports true only when the other object is null.
        /// </summary>
        private sealed class DisposableNull : IDisposable
        {
            #region IDisposable Members

            public void Dispose()
            {
            }

            #endregion

            public override bool Equals(object obj)
            {
                return obj == null;
            }

            public override int GetHashCode()
            {
                throw new NullReferenceException();
            }
        }

        /// <summary>
        /// Converts the visible menu entries into their menu entry infos. The array index matches
        /// the index that GetPluginInfoFromMenuIndex expects.
        /// </summary>
        internal PluginHostInfo.MenuEntryInfo[] GetMenuEntries()
        {
            List<PluginHostInfo> menuEntries = GetMenuEntriesImpl();

            int numOfEntries = menuEntries.Count;

            PluginHostInfo.MenuEntryInfo[] peis = new PluginHostInfo.MenuEntryInfo[numOfEntries];
            for (int i = 0; i < numOfEntries; i++)
            {
                peis[i] = (PluginHostInfo.MenuEntryInfo)(menuEntries[i]).InitInfo.GuiInfo;
            }
            return peis;
        }

        /// <summary>
        /// Collects the host infos whose GuiInfo is a menu entry and that the current user may see.
        /// An entry is visible when its minimal right is NoAccess, or when the user holds that
        /// right in the entry's scope. The order follows the dictionary's enumeration.
        /// </summary>
        private List<PluginHostInfo> GetMenuEntriesImpl()
        {
            List<PluginHostInfo> menuEntries = new List<PluginHostInfo>();
            lock (PluginCreationIdToPluginHostInfo)
            {
                foreach (PluginHostInfo phi in PluginCreationIdToPluginHostInfo.Values)
                {
                    PluginHostInfo.MenuEntryInfo mei = phi.InitInfo.GuiInfo as PluginHostInfo.MenuEntryInfo;
                    if (mei != null)
                    {
                        if (mei.MinimalRight == Right.NoAccess) menuEntries.Add(phi);
                        else if (UserAccessRights.HasUserRight(mei.Scope, mei.MinimalRight))
                        {
                            menuEntries.Add(phi);
                        }
                    }
                }
            }
            return menuEntries;
        }

        /// <summary>
        /// Rebuilds the same filtered list and indexes into it. An index from GetMenuEntries
        /// therefore maps to the same plug-in only while registrations and the user's rights stay
        /// unchanged. An out-of-range index throws ArgumentOutOfRangeException.
        /// </summary>
        internal PluginHostInfo GetPluginInfoFromMenuIndex(int MenuIndex)
        {
            List<PluginHostInfo> menuEntries = GetMenuEntriesImpl();
            return menuEntries[MenuIndex];
        }
        
        /// <summary>
        /// New domains use &lt;base&gt;\Plugins as application base, read plugin.config from the
        /// subfolder named after the domain, and copy the current domain's evidence. For example,
        /// "Foo" reads &lt;base&gt;\Plugins\Foo\plugin.config. For a rooted name Path.Combine keeps
        /// only that name, so the config comes from that folder.
        /// </summary>
        private AppDomain CreatePluginDomain(string DomainName)
        {
            AppDomainSetup appDomainSetup = new AppDomainSetup();
            appDomainSetup.ApplicationBase = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Plugins");
            appDomainSetup.ConfigurationFile = Path.Combine(Path.Combine(appDomainSetup.ApplicationBase, DomainName), "plugin.config");
            Evidence evidence = new Evidence(AppDomain.CurrentDomain.Evidence);

            OnInitMessage(String.Format("Neue PluginDomain <{0}>.", DomainName));

            return AppDomain.CreateDomain(DomainName, evidence, appDomainSetup);
        }
        
        /// <summary>
        /// Returns the existing entry for the folder, or creates a domain and its remote loader and
        /// registers them. A folder under &lt;base&gt;\Plugins gets the relative rest as its domain
        /// name and private probing path, and counts as internal. Any other folder uses its full
        /// path as the name and counts as external. Returns null if the domain or the loader cannot
        /// be created.
        /// </summary>
        private AppDomainInfo CreatePluginDomainInfo(string PluginFolderPath)
        {
            string folderPath;
            if (PluginFolderPath.StartsWith("file:"))
            {
                folderPath = PluginFolderPath.Substring("file:\\".Length);
            }
            else
            {
                folderPath = PluginFolderPath;
            }

            AppDomainInfo appDomainInfo = null;
            if (GetInstance().PluginFolderToAppDomain.TryGetValue(folderPath, out appDomainInfo))
            {
                return appDomainInfo;
            }

            string DomainName = folderPath;
            string backPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Plugins");
            if (folderPath.StartsWith(backPath))
            {
                // For example, "C:\App\Plugins\Foo" with base path "C:\App\Plugins" gives "Foo";
                // the +1 skips the separator.
                DomainName = folderPath.Substring(backPath.Length + 1);
            }
            AppDomain appDomain = CreatePluginDomain(DomainName);
            if (appDomain == null)
            {
                return null;
            }
            bool isExternalPluginDomain = true;
            if (DomainName != folderPath)
            {
                //Dieser Teilpfad wird wird unter "Plugins" suchen neu hinzugefügt.
                appDomain.AppendPrivatePath(DomainName);
                isExternalPluginDomain = false;
            }

            IRemoteLoader remoteLoader = Loader.GetRemoteLoader(appDomain, ServerDbHelpers.SetDbServerAccess);
            
            if (remoteLoader == null)
            {
                return null;
            }
            
            // New loaders get the current global object bag; ProvideRemoteLoadersWithNewObjectBag
            // replaces it later in existing domains.
            remoteLoader.ObjectBag = RequiredComponentsManager.GetInstance().ObjectBag;

            // Requests from plug-ins in this domain are routed back to
            // RemoteLoader_PluginCreationRequested.
            Loader.ConnectPluginRequestHandler(remoteLoader, RemoteLoader_PluginCreationRequested);
            
            // The AppDomainInfo constructor adds itself to PluginFolderToAppDomain, which needs
            // the writer lock. A thread that already holds the reader lock must upgrade, because
            // asking for the writer lock while holding a reader lock would wait on itself until
            // the timeout. The cookie restores the reader lock afterwards.
            if (DomainAccessLock.IsReaderLockHeld)
            {
                LockCookie cookie = DomainAccessLock.UpgradeToWriterLock(40000);
                try
                {
                    appDomainInfo = new AppDomainInfoReal(folderPath, appDomain, remoteLoader, isExternalPluginDomain);
                }
                finally
                {
                    DomainAccessLock.DowngradeFromWriterLock(ref cookie);
                }
            }
            else
            {
                DomainAccessLock.AcquireWriterLock(40000);
                try
                {
                    appDomainInfo = new AppDomainInfoReal(folderPath, appDomain, remoteLoader, isExternalPluginDomain);
                }
                finally
                {
                    DomainAccessLock.ReleaseWriterLock();
                }
            }

            return appDomainInfo;
        }

        /// <summary>
        /// Remote-server counterpart: registers a RemoteServerInfo under the server-prefixed key
        /// without creating a local domain. Locking works the same way as for local domains.
        /// </summary>
        private AppDomainInfo CreatePluginDomainInfo(string PluginFolderPath, PluginHostInfo PHI)
        {
            string folderPath;
            if (PluginFolderPath.StartsWith("file:"))
            {
                folderPath = PluginFolderPath.Substring("file:\\".Length);
            }
            else
            {
                folderPath = PluginFolderPath;
            }

            AppDomainInfo appDomainInfo = null;
            if (GetInstance().PluginFolderToAppDomain.TryGetValue(folderPath, out appDomainInfo))
            {
                return appDomainInfo;
            }

            if (DomainAccessLock.IsReaderLockHeld)
            {
                LockCookie cookie = DomainAccessLock.UpgradeToWriterLock(40000);
                try
                {
                    // The assembly name becomes the display name, and PHI.key is passed as the
                    // server name used to look up the remote loader.
                    appDomainInfo = new RemoteServerInfo(folderPath, PHI.AssemblyName, PHI.key, PHI.RemoteServerUri);
                }
                finally
                {
                    DomainAccessLock.DowngradeFromWriterLock(ref cookie);
                }
            }
            else
            {
                DomainAccessLock.AcquireWriterLock(40000);
                try
                {
                    appDomainInfo = new RemoteServerInfo(folderPath, PHI.AssemblyName, PHI.key, PHI.RemoteServerUri);
                }
                finally
                {
                    DomainAccessLock.ReleaseWriterLock();
                }
            }
            return appDomainInfo;
        }

        /// <summary>
        /// Takes a snapshot first, because disposing an entry removes it from the map, and then
        /// works through the snapshot under the writer lock. A forced unload disposes every entry;
        /// otherwise only domains with no remoted plug-ins are unloaded. Failures of single domains
        /// are ignored.
        /// </summary>
        private void UnloadAllDomains(bool forceUnload)
        {
            AppDomainInfo[] domains = GetAllAppDomains();
            DomainAccessLock.AcquireWriterLock(40000);
            try
            {
                foreach (AppDomainInfo domainInf in domains)
                {
                    try
                    {
                        if (forceUnload)
                        {
                            domainInf.Dispose();
                        }
                        else
                        {
                            domainInf.TryUnloadDomain();
                        }
                    }
                    catch (Exception) { }
                }
            }
            finally
            {
                DomainAccessLock.ReleaseWriterLock();
            }
        }

        internal void UnloadAllDomains()
        {
            UnloadAllDomains(true);
        }

        internal void TryUnloadAllDomains()
        {
            UnloadAllDomains(false);
        }

        /// <summary>
        /// Returns the folders of domains that currently serve no remoted plug-in.
        /// </summary>
        internal List<string> GetUnusedDomainFolderPaths()
        {
            DomainAccessLock.AcquireReaderLock(30000);
            try
            {
                AppDomainInfo[] plugInDomains = new List<AppDomainInfo>(GetAllAppDomains()).ToArray();
                List<String> folderPaths = new List<string>();
                foreach (AppDomainInfo info in plugInDomains)
                {
                    if (info.RemoteLoader.GetNumOfRemotedPlugins() < 1)
                    {
                        folderPaths.Add(info.PluginFolder);
                    }
                }
                return folderPaths;
            }
            finally
            {
                DomainAccessLock.ReleaseReaderLock();
            }
        }

        /// <summary>
        /// Returns the folders of idle domains that no scheduled cleanup keyed after their unused
        /// time covers yet. For an idle domain, every cleanup keyed at or before its unused time
        /// drops the folder. For example, with cleanups at 10:00 and 10:05 and a domain unused
        /// since 10:03, the 10:00 cleanup drops the folder, the 10:05 one keeps it, and the folder
        /// is not returned. A busy domain is removed from every cleanup.
        /// </summary>
        internal List<string> GetUnusedDomainFolderPathsForScedule(SortedList<DateTime, PluginGarbageCollection.SceduledCleanup> Scedule)
        {
            DomainAccessLock.AcquireReaderLock(30000);
            try
            {
                AppDomainInfo[] plugInDomains = new List<AppDomainInfo>(GetAllAppDomains()).ToArray();
                List<String> folderPaths = new List<string>();
                foreach (AppDomainInfo info in plugInDomains)
                {
                    if (info.RemoteLoader.GetNumOfRemotedPlugins() < 1)
                    {
                        DateTime timeStamp = info.RemoteLoader.GetLastTimeUnusedTime();

                        //Cleanup Unschedule
                        bool TimeWasChecked = true;
                        foreach (KeyValuePair<DateTime,PluginGarbageCollection.SceduledCleanup> cleanup in Scedule)
                        {
                            if (DateTime.Compare(timeStamp, cleanup.Key) < 0)
                            {
                                TimeWasChecked = false;
                            }
                            else
                            {
                                cleanup.Value.RemovePaths(info.PluginFolder);
                            }
                        }
                        // True only when no cleanup is keyed after the unused time, which includes
                        // an empty schedule.
                        if (TimeWasChecked)
                        {
                            PluginGarbageCollection.WriteLogEntry("... Schedule for Cleanup: " + info.FriendlyName + " (unused since " + timeStamp + ")");
                            folderPaths.Add(info.PluginFolder);
                        }
                    }
                    else
                    {
                        DateTime timeStamp = info.RemoteLoader.GetLastTimeUnusedTime();
                        foreach (KeyValuePair<DateTime, PluginGarbageCollection.SceduledCleanup> cleanup in Scedule)
                        {
                            cleanup.Value.RemovePaths(info.PluginFolder); 
                        }
                    }
                }
                return folderPaths;
            }
            finally
            {
                DomainAccessLock.ReleaseReaderLock();
            }
        }

        /// <summary>
        /// Copies the map's values under the reader lock, so callers can iterate the copy while
        /// entries are added or removed.
        /// </summary>
        private AppDomainInfo[] GetAllAppDomains()
        {
            DomainAccessLock.AcquireReaderLock(20000);
            try
            {
                AppDomainInfo[] a = new AppDomainInfo[PluginFolderToAppDomain.Count];
                PluginFolderToAppDomain.Values.CopyTo(a, 0);
                return a;
            }
            finally { DomainAccessLock.ReleaseReaderLock(); }
        }

        /// <summary>
        /// Uses the assembly's directory as the key and unloads that domain only if it serves no
        /// remoted plug-in. A writer-lock timeout (ApplicationException) is ignored.
        /// </summary>
        internal void TryUnloadDomainFor(PluginHostInfo PHI)
        {
            String path = Path.GetDirectoryName(PHI.AssemblyPath);

            try
            {
                DomainAccessLock.AcquireWriterLock(30000);
                try
                {
                    if (PluginFolderToAppDomain.ContainsKey(path))
                    {
                        AppDomainInfo DI = PluginFolderToAppDomain[path];
                        DI.TryUnloadDomain();
                    }
                }
                finally
                {
                    DomainAccessLock.ReleaseWriterLock();
                }
            }
            catch (ApplicationException) { }
        }

        /// <summary>
        /// Unloads the folder's domain only if its loader reports it unused since the given time
        /// and it still has no remoted plug-ins. The map lookup happens before the lock is taken.
        /// Errors during the check or the unload break into an attached debugger and are otherwise
        /// ignored, and so is a lock timeout.
        /// </summary>
        internal void TryUnloadDomainFor(string AppDomainFolder, DateTime TimeStamp)
        {
            AppDomainInfo appDomainInfo;
            if (PluginFolderToAppDomain.TryGetValue(AppDomainFolder, out appDomainInfo))
            {
                try
                {
                    DomainAccessLock.AcquireWriterLock(30000);
                    try
                    {
                        try
                        {
                            if (appDomainInfo.RemoteLoader.DomainUnusedSince(TimeStamp))
                            {
                                appDomainInfo.TryUnloadDomain();
                            }
                        }
                        catch
                        {
                            if (Debugger.IsAttached) Debugger.Break();
                        }
                    }
                    finally
                    {
                        DomainAccessLock.ReleaseWriterLock();
                    }
                }
                catch (ApplicationException)
                {
                    if (Debugger.IsAttached) Debugger.Break();
                }
            }
        }

        /// <summary>
        /// Builds one status record per domain from a snapshot taken under the reader lock.
        /// </summary>
        internal List<DomainInfo> GetDomainInfos()
        {
            List<DomainInfo> infos = new List<DomainInfo>();
            DomainAccessLock.AcquireReaderLock(20000);
            try
            {
                AppDomainInfo[] appDomainInfo = new AppDomainInfo[PluginFolderToAppDomain.Count];
                PluginFolderToAppDomain.Values.CopyTo(appDomainInfo, 0);
                foreach (AppDomainInfo info in appDomainInfo)
                {
                    infos.Add(info.GetInfos());
                }
                return infos;
            }
            finally { DomainAccessLock.ReleaseReaderLock(); }
        }

        /// <summary>
        /// Runs the memento cache cleanup for the path in every domain: local domains through
        /// DoCallBack, remote servers through their loader.
        /// </summary>
        private void CleanMementoCachesInAllDomains(string Path)
        {
            AppDomainInfo[] infos = GetAllAppDomains();
            foreach (AppDomainInfo info in infos)
            {
                info.Execute(new Memento.Memento.CleanCachesCrossDomainCall(Path).CleanCache);
            }
        }

        /// <summary>
        /// Real domains receive the new global object bag; remote server entries are skipped.
        /// </summary>
        internal void ProvideRemoteLoadersWithNewObjectBag(FrameworksGlobalObjects frameworksGlobalObjects)
        {
            DomainAccessLock.AcquireReaderLock(20000);
            try
            {
                AppDomainInfo[] appDomainInfo = new AppDomainInfo[PluginFolderToAppDomain.Count];
                PluginFolderToAppDomain.Values.CopyTo(appDomainInfo, 0);
                
                foreach (AppDomainInfo adInfo in appDomainInfo)
                {
                    if (!(adInfo is RemoteServerInfo))
                    {
                        adInfo.RemoteLoader.ObjectBag = frameworksGlobalObjects;
                    }
                }
            }
            finally
            {
                DomainAccessLock.ReleaseReaderLock();
            }
        }

        /// <summary>
        /// Returns the loader registered under the key, or null if there is none; the lookup takes
        /// no lock.
        /// </summary>
        private IRemoteLoader Client_RemoteLoaderRequested(string AppDomainKey)
        {
            AppDomainInfo info;
            if (!PluginFolderToAppDomain.TryGetValue(AppDomainKey, out info))
            {
                return null;
            }
            return info.RemoteLoader;
        }



        /// <summary>
        /// UsedAppDomainMode selects DomainByPathes, which matches the per-folder domain keys.
        /// </summary>
        private enum AppDomainMode
        {
            DomainByPathes,
            AllInOne,
            AllSecureInOne,
        }

        /// <summary>
        /// Base for one key in the domain map: either a local AppDomain with its loader, or a
        /// remote server reached only through its loader, with the domain left null. Constructing
        /// one registers it in the map; disposing it removes it again and unloads the domain.
        /// </summary>
        private abstract class AppDomainInfo : IDisposable
        {
            private bool _isExternal;
            internal abstract string FriendlyName { get; }
            private string _PluginFolder;
            private AppDomain _ApplicationDomain;
            private IRemoteLoader _RemoteLoader;

            public AppDomainInfo(string PluginFolder, AppDomain ApplicationDomain, IRemoteLoader RemoteLoader, bool isExternalPluginDomain)
            {
                this._PluginFolder = PluginFolder;
                this._ApplicationDomain = ApplicationDomain;
                this._RemoteLoader = RemoteLoader;
                this._isExternal = isExternalPluginDomain;
                
                // Dictionary.Add throws ArgumentException for a key already present, so the
                // creating methods check the map before constructing.
                GetInstance().PluginFolderToAppDomain.Add(PluginFolder, this);

                // Remote server entries have no local domain, so the global error handler is
                // installed only in local ones.
                if (ApplicationDomain != null)
                {
                    _ApplicationDomain.DoCallBack(ApplicationErrorHandling.AddGlobalErrorHandler);
                }
            }

            public bool isExternal
            {
                get { return _isExternal; }
            }

            /// <summary>
            /// Disposes this entry when the domain reports its unload.
            /// </summary>
            private void AppDomainInfo_DomainUnload(MarshalByRefObject sender, IEventArgsWrapped e)
            {
                Dispose();
            }

            private void AppDomainInfo_AssemblyLoad(MarshalByRefObject sender, IEventArgsWrapped e)
            {
            }

            public string PluginFolder
            {
                get { return _PluginFolder; }
            }

            protected AppDomain ApplicationDomain
            {
                get { return this._ApplicationDomain; }
            }


            /// <summary>
            /// Every access first makes sure error handling is set up for the calling thread; for
            /// local domains that costs a cross-domain call each time.
            /// </summary>
            public IRemoteLoader RemoteLoader
            {
                get
                {
                    EnsureThreadErrorHandling();
                    return this._RemoteLoader;
                }
            }
            protected abstract void EnsureThreadErrorHandling();

            internal abstract void Execute(CrossAppDomainDelegate Callback);

            /// <summary>
            /// Entlädt die AppDomain!
            /// </summary>
            public void UnloadDomain()
            {
                Dispose();
            }

            private bool disposed = false;
            /// <summary>
            /// A second call does nothing because the flag is already set.
            /// </summary>
            public void Dispose()
            {
                Dispose(true);
                GC.SuppressFinalize(this);
            }
            /// <summary>
            /// With disposing true, the entry leaves the map and its loader is unregistered; from
            /// the finalizer only the domain unload is attempted. Unload errors break into an
            /// attached debugger and are otherwise ignored. The fields are cleared last, only on
            /// the disposing path.
            /// </summary>
            protected virtual void Dispose(bool disposing)
            {
                if (!disposed)
                {
                    disposed = true;
                    if (disposing)
                    {
                        GetInstance().PluginFolderToAppDomain.Remove(PluginFolder);

                        Loader.UnregisterRemoteLoader(ApplicationDomain);
                    }

                    try
                    {
                        if (ApplicationDomain != null)
                        {
                            AppDomain.Unload(ApplicationDomain);
                        }
                    }
                    catch (Exception)
                    {
                        if (Debugger.IsAttached) Debugger.Break();
                    }
                    if (disposing)
                    {
                        _ApplicationDomain = null;
                        _PluginFolder = null;
                        _RemoteLoader = null;
                    }
                }
            }

            ~AppDomainInfo()
            {
                Dispose(false);
            }

            internal virtual DomainInfo GetInfos()
            {
                DomainInfo DI = new DomainInfo();
                DI.BaseDirectory = ApplicationDomain.BaseDirectory;
                DI.DomainSource = ApplicationDomain.FriendlyName;
                DI.PrivateBinPaths = ApplicationDomain.RelativeSearchPath;
                DI.LoadedAssemblies = new List<AssemblyInfo>(RemoteLoader.GetAssemblyInfos());
                DI.NrOfLoadedAssemblies = DI.LoadedAssemblies.Count;
                DI.NrOfActivePlugins = RemoteLoader.GetNumOfRemotedPlugins();
                DI.LastTimeOfBeeingUnused = RemoteLoader.GetLastTimeUnusedTime();
                return DI;
            }

            /// <summary>
            /// The name is read before unloading because unloading clears the domain reference that
            /// local domains take their name from.
            /// </summary>
            internal virtual void TryUnloadDomain()
            {
                if (RemoteLoader.GetNumOfRemotedPlugins() < 1)
                {
                    string FriendlyName = this.FriendlyName;
                    UnloadDomain();
                    PluginGarbageCollection.WriteLogEntry("... unloaded unused AppDomain: " + FriendlyName);
                }
            }

            internal virtual void BlockConnections(bool block)
            {
                RemoteLoader.BlockAllNewConnections(block);
            }
        }

        /// <summary>
        /// Local domain entry, which can also host a server for its plug-ins.
        /// </summary>
        private sealed class AppDomainInfoReal : AppDomainInfo
        {
            private bool ServerStarted = false;

            public AppDomainInfoReal(string PluginFolder, AppDomain ApplicationDomain, IRemoteLoader RemoteLoader, bool isExternalPluginDomain)
                : base(PluginFolder, ApplicationDomain, RemoteLoader, isExternalPluginDomain) { }

            internal override string FriendlyName
            {
                get { return ApplicationDomain.FriendlyName; }
            }

            protected override void EnsureThreadErrorHandling()
            {
                ApplicationDomain.DoCallBack(ApplicationErrorHandling.AddThreadErrorHandler);
            }

            internal override void Execute(CrossAppDomainDelegate Callback)
            {
                ApplicationDomain.DoCallBack(Callback);
            }

            /// <summary>
            /// Starts the server at most once per domain. The flag is set only after
            /// TryCreateServer returns, so if that call throws, a later call tries again.
            /// </summary>
            internal void TryStartServer(PluginHostInfo PHI)
            {
                if (ServerStarted) return;

                ServerPluginAccess.TryCreateServer(PHI, ApplicationDomain, RemoteLoader);

                ServerStarted = true;
            }
        }

        /// <summary>
        /// Entry for plug-ins running on a remote server: there is no local domain, the entry
        /// always counts as external, and its loader comes from ServerPluginAccess before the base
        /// constructor registers the entry.
        /// </summary>
        private sealed class RemoteServerInfo : AppDomainInfo
        {
            internal override string FriendlyName
            {
                get { return _FriendlyName; }
            }
            private string _FriendlyName { get; set; }

            public RemoteServerInfo(string AppDomainKey, string FriendlyName, string ServerName, string RemoteLoaderUri)
                :base(AppDomainKey, null, GetLoader(ServerName, RemoteLoaderUri), true)
            {
                this._FriendlyName = FriendlyName;
            }

            /// <summary>
            /// Static because it runs inside the base-constructor call, before this object exists.
            /// </summary>
            private static IRemoteLoader GetLoader(string ServerName, string RemoteLoaderUri)
            {
                IRemoteLoader loader;
                loader = ServerPluginAccess.GetRemoteLoader(ServerName, RemoteLoaderUri);
                return loader;
            }

            protected override void EnsureThreadErrorHandling()
            {
                //No work!
            }

            /// <summary>
            /// There is no local domain to call into, so the callback is forwarded through the
            /// remote loader.
            /// </summary>
            internal override void Execute(CrossAppDomainDelegate Callback)
            {
                RemoteLoader.CallExecute(Callback);
            }

            /// <summary>
            /// Gives the same figures as the base version, with fixed "RemoteServer" texts where a
            /// local domain would supply its directories.
            /// </summary>
            internal override DomainInfo GetInfos()
            {
                DomainInfo DI = new DomainInfo();
                DI.BaseDirectory = "RemoteServer";
                DI.DomainSource = FriendlyName;
                DI.PrivateBinPaths = "RemoteServer";
                DI.LoadedAssemblies = new List<AssemblyInfo>(RemoteLoader.GetAssemblyInfos());
                DI.NrOfLoadedAssemblies = DI.LoadedAssemblies.Count;
                DI.NrOfActivePlugins = RemoteLoader.GetNumOfRemotedPlugins();
                DI.LastTimeOfBeeingUnused = RemoteLoader.GetLastTimeUnusedTime();
                return DI;
            }
        }
    }
}
