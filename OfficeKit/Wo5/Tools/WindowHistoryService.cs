/*
 * Keeps a list of recently opened windows as a GZip-wrapped serialized DataSet file per
 * configuration, shared across processes through a sibling ".lock" file. Inside a process every
 * access holds a monitor on NetworkFileLock.FileLocks, and NetworkFileLock adds a
 * reference-counted cross-process lock per history path. Push, RemoveEntry and SetHistory put the
 * DataSet into the static Histories cache, change it, and call StoreHistory to trim it to the
 * newest MaxHistory rows and write the file. They then clear the cache so the next read reloads
 * from disk. A file that fails to load is renamed with ".ERR" and replaced by an empty history.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.IO.Compression;
using System.Text;
using IxvoTia.OfficeKit.DataBase.DataTableTyping;
using IxvoTia.OfficeKit.ErrorHandling;
using IxvoTia.OfficeKit.Helpers;
using IxvoTia.OfficeKit.LifetimeServices;
using IxvoTia.OfficeKit.Logon;
using IxvoTia.OfficeKit.Memento;
using IxvoTia.OfficeKit.Plugin;
using IxvoTia.OfficeKit.RemoteLoader;
using static IxvoTia.OfficeKit.RemoteLoader.PluginHostInfo;
using IxvoTia.Wo5.GUIBase.WindowHistory_Interfaces;
using IxvoTia.Wo5.GUIBase.WindowHistory_Interfaces_and_Classes;
using System.Drawing.Design;

namespace IxvoTia.Wo5.Tools
{
    [KitSingletonService]
    internal class WindowHistoryService : KITMarshalByRefObject, IWindowHistoryService, IWindowHistoryPushService
    {
        #region NetworkFileLock
        /// <summary>
        /// A cross-process lock represented by "&lt;path&gt;.lock". Within a process one instance
        /// per path is shared through FileLocks and reference counted, and only the release of the
        /// last reference deletes the lock file.
        /// </summary>
        private class NetworkFileLock : IDisposable
        {
            internal static Dictionary<string, NetworkFileLock> FileLocks = new Dictionary<string, NetworkFileLock>();
            /// <summary>
            /// A foreign lock file is polled every 400 ms, at most 20 times (about 8 s), before it
            /// is treated as stale.
            /// </summary>
            private const int FileCheckIntervall = 400;
            private const int IntervallsBeforeTimeout = 20;

            private int RefCount;
            private string LockFilePath;
            private DateTime CreationTime;
            private string Key;

            /// <summary>
            /// A second GetLock for the same path, as when StoreHistory runs inside Push, returns
            /// the existing instance with a higher count instead of waiting on its own lock file.
            /// </summary>
            public static NetworkFileLock GetLock(string FilePath)
            {
                lock (FileLocks)
                {
                    NetworkFileLock Lock;
                    if (!FileLocks.TryGetValue(FilePath, out Lock))
                        FileLocks[FilePath] = Lock = new NetworkFileLock(FilePath);
                    else
                        Lock.RefCount++;

                    return Lock;
                }
            }
            /// <summary>
            /// The constructor blocks until this process has created the lock file itself, waiting
            /// on, or taking over, any file another holder left.
            /// </summary>
            public NetworkFileLock(string FilePath)
            {
                LockFilePath = FilePath + ".lock";
                this.Key = FilePath;
                DateTime LastCreationTime = DateTime.MinValue;
                DateTime NewCreationTime = DateTime.MinValue;

                while(true)
                {
                    //prüfen ob ein anderer Lock die Datei rausgeschrieben hat...
                    if (File.Exists(LockFilePath))
                    {
                        DateTime NewNewCreationTime = NewCreationTime = File.GetCreationTime(LockFilePath);
                        // LastCreationTime starts at MinValue, so any existing lock file is waited
                        // on at least once. Only a file whose creation time is still unchanged
                        // after a full wait falls through to be deleted as stale.
                        if (!NewNewCreationTime.Equals(LastCreationTime))
                        {
                            //Datei hat sich geaendert, nochmals warten...
                            LastCreationTime = NewCreationTime;

                            //So lange warten bis der andere Lock draussen ist... IntervallsBeforeTimeout Intervalle maximal.
                            for (int i = 0; i < IntervallsBeforeTimeout && File.Exists(LockFilePath); i++)
                                System.Threading.Thread.Sleep(FileCheckIntervall);
                            continue;
                        }
                    }

                    //nun Lock-Datei wegraeumen...
                    for (int i = 0; File.Exists(LockFilePath) && File.GetCreationTime(LockFilePath).Equals(LastCreationTime) && i < 5; i++)
                    {
                        try
                        {
                            File.Delete(LockFilePath);
                        }
                        catch(Exception)
                        {
                            //datei war wohl schon gesperrt...
                            if (i == 4)
                                throw;
                            else
                                System.Threading.Thread.Sleep(FileCheckIntervall);
                        }
                    }

                    try
                    {
                        // CreateNew fails when the file already exists, which makes creating the
                        // file the claiming step.
                        using (new OfficeKitHelpers.AllUsersFullFile(LockFilePath, true, true))
                            new FileStream(LockFilePath, FileMode.CreateNew, FileAccess.Write).Close();
                    }
                    catch (IOException)
                    {
                        //ein anderer Prozess hat die Lock-Datei inzwischen angelegt...
                        if (!File.Exists(LockFilePath))
                            throw;
                        // Another process created the file first, so the loop starts over and
                        // waits on that lock; an IOException with no file present is rethrown.
                        continue;
                    }

                    // The creation time identifies this lock's own file, so Dispose does not
                    // delete a file that someone else created later.
                    this.CreationTime = File.GetCreationTime(LockFilePath);
                    break;
                }
            }
            public void Dispose()
            {
                if(this.Dispose(true))
                    GC.SuppressFinalize(this);
            }
            /// <summary>
            /// Returns true when this call released the last reference or the lock was already
            /// released; only then does Dispose() suppress finalization. The finalizer path
            /// (disposing false) does nothing.
            /// </summary>
            public bool Dispose(bool disposing)
            {
                if (disposing)
                {
                    if (LockFilePath == null)
                        return true;

                    lock (FileLocks)
                        if (RefCount-- == 0)
                        {
                            FileLocks.Remove(Key);
                                                  
                            if (File.Exists(LockFilePath) && CreationTime.Equals(File.GetCreationTime(LockFilePath)))
                                File.Delete(LockFilePath);

                            LockFilePath = null;
                            return true;
                        }
                }
                return false;
            }
            ~NetworkFileLock()
            {
                this.Dispose(false);
            }
        }
        #endregion
        
        /// <summary>
        /// Upper bound on rows kept when storing, newest first by _Date.
        /// </summary>
        const int MaxHistory = 100;
        string HistoryPath;
        /// <summary>
        /// Process-wide cache keyed by history file path and shared by every service instance; a
        /// missing key or a null value means the file is read again.
        /// </summary>
        static Dictionary<string, WindowHistoryDataSet> Histories = new Dictionary<string, WindowHistoryDataSet>();

        /// <summary>
        /// Mandant is appended directly to ConfigID, null counting as empty, e.g. ConfigID "A" and
        /// Mandant "1" give "A1.WinHist" under HistoryPath.
        /// </summary>
        public WindowHistoryService(string ConfigID, string Interface, string HistoryPath, string Mandant)
        {
            if (Mandant == null)
                Mandant = "";

            this.HistoryPath = System.IO.Path.Combine(HistoryPath, ConfigID + Mandant + ".WinHist");
        }
        public WindowHistoryService(string ConfigID, string Interface, string HistoryPath)
        {
            this.HistoryPath = System.IO.Path.Combine(HistoryPath, ConfigID + ".WinHist");
        }

        public WindowHistoryDataSet History
        {
            // Returns the cached DataSet, or else a freshly read one that is not cached. Callers
            // that modify and then store must assign it back first.
            get
            {
                lock (NetworkFileLock.FileLocks)
                {
                    WindowHistoryDataSet Result = null;
                    if (!Histories.TryGetValue(this.HistoryPath, out Result))
                        return ReadHistory(this.HistoryPath);
                    else if (Result == null)
                        return ReadHistory(this.HistoryPath);
                    else
                        return Result;
                }
            }
            set { lock (NetworkFileLock.FileLocks) Histories[this.HistoryPath] = value; }
        }

        #region IWindowHistoryService Members

        public WrappedWindowHistory GetHistory()
        {
            return new WrappedWindowHistory(this.History);
        }

        /// <summary>
        /// A null argument stores an empty history. The cache is cleared in finally even when
        /// storing throws, so later reads come from the file.
        /// </summary>
        public bool SetHistory(WrappedWindowHistory History)
        {
            lock(NetworkFileLock.FileLocks)
                using (NetworkFileLock Lock = NetworkFileLock.GetLock(this.HistoryPath))
                    try
                    {
                        if (History != null)
                            this.History = History.WindowHistory;
                        else
                            this.History = new WindowHistoryDataSet();

                        this.StoreHistory();
                    }
                    finally
                    {
                        this.History = null;
                    }
            return true;
        }

        /// <summary>
        /// StoreHistory reads this.History again, so changes made by a caller reach the file only
        /// if that caller put its DataSet into the cache first.
        /// </summary>
        public bool StoreHistory()
        {
            lock(NetworkFileLock.FileLocks)
                using(NetworkFileLock Lock = NetworkFileLock.GetLock(this.HistoryPath))
                {
                    WindowHistoryDataSet Dataset = this.History;

                    //sicher stellen dass wir nicht mehr als MaxHistory Eintrage speichern
                    DataRow[] Rows = Dataset.TWindowHistoryEntries.Select(null, "[_Date] DESC");
                    for (int i = Math.Min(MaxHistory, Rows.Length); i < Rows.Length; i++)
                        Rows[i].Delete();
                    ((System.Data.DataTable)Dataset.TWindowHistoryEntries).AcceptChanges();

                    // The serialized bytes are written through a GZip stream onto a truncated
                    // file; ReadHistory unzips them before handing them to the matching
                    // deserializer.
                    byte[] data = SimmoTech.Utils.Data.AdoNetHelper.SerializeTypedDataSetCompressed(Dataset);
                    using (new OfficeKitHelpers.AllUsersFullFile(this.HistoryPath, true, true))
                        using (FileStream Stream = new FileStream(this.HistoryPath, FileMode.Create, FileAccess.Write))
                            using (GZipStream Compressor = new GZipStream(Stream, CompressionMode.Compress))
                            {
                                Compressor.Write(data, 0, data.Length);
                                Compressor.Flush();
                            }
                }
            return true;
        }

        /// <summary>
        /// Only clears the cache so the next History access reloads from disk; the result merely
        /// tells whether the file exists.
        /// </summary>
        public bool ReadHistory()
        {
            this.History = null;
            return File.Exists(this.HistoryPath);
        }

        /// <summary>
        /// A missing file or any read failure yields an empty DataSet, never null.
        /// </summary>
        private static WindowHistoryDataSet ReadHistory(string HistoryPath)
        {
            lock (NetworkFileLock.FileLocks)
            {
                WindowHistoryDataSet DBDataSet = null;

                if (File.Exists(HistoryPath))
                    using (NetworkFileLock Lock = NetworkFileLock.GetLock(HistoryPath))
                    try
                    {
                        // The buffer doubles as a 1024-byte read chunk and is then replaced by the
                        // full unzipped content.
                        byte[] File = new byte[1024];
                        using (MemoryStream Memory = new MemoryStream())
                        {
                            using (FileStream Stream = new FileStream(HistoryPath, FileMode.Open, FileAccess.Read))
                            using (GZipStream Compressor = new GZipStream(Stream, CompressionMode.Decompress))
                            {
                                int size = Compressor.Read(File, 0, 1024);
                                while (size > 0)
                                {
                                    Memory.Write(File, 0, size);
                                    size = Compressor.Read(File, 0, 1024);
                                }
                            }
                            File = Memory.ToArray();
                        }
                        DBDataSet = (WindowHistoryDataSet)SimmoTech.Utils.Data.AdoNetHelper.DeserializeTypedCompressedDataSet(typeof(WindowHistoryDataSet), File);
                    }
                    catch (Exception Ex)
                    {
                        // The unreadable file is moved to "<path>.ERR", replacing an older one, so
                        // the next load starts empty instead of failing again.
                        Trace.WriteIf(Loader.PublicTrace.TraceError, "#ERROR# History konnte nicht geladen werden." + Environment.NewLine + ErrorHandler.GetErrorDescription(Ex), "HistoryService.ReadHistory");
                        if (System.IO.File.Exists(HistoryPath + ".ERR"))
                            System.IO.File.Delete(HistoryPath + ".ERR");
                        System.IO.File.Move(HistoryPath, HistoryPath + ".ERR");
                    }

                return DBDataSet == null ? new WindowHistoryDataSet() : DBDataSet;
            }
        }
        #region IWindowHistoryPushService Members

        /// <summary>
        /// Removes older entries of the same window and then adds a new row stamped with the
        /// current time. The title falls back to PluginId when GuiInfo is null, and with
        /// CreationInfo null only the description, reopen ID and parameters are stored.
        /// </summary>
        public bool Push(PluginInitInfo CreationInfo, string ReopenID, object[] CtorParams, string Description)
        {
            lock(NetworkFileLock.FileLocks)
                using(NetworkFileLock Lock = NetworkFileLock.GetLock(this.HistoryPath))
                {
                    WindowHistoryDataSet.TWindowHistoryEntriesDataTable Table;
                    try
                    {
                        // Assigning the getter's result back caches it, so the StoreHistory call
                        // below serializes this same, changed DataSet.
                        Table = (this.History = this.History).TWindowHistoryEntries;

                        this.DeleteOutdatedHistoryRows(Table, ReopenID, CtorParams);
                        if(CreationInfo != null)
                            Table.AddTWindowHistoryEntriesRow(DateTime.Now, CreationInfo.GuiInfo != null ? CreationInfo.GuiInfo.PluginTitle : CreationInfo.PluginId, Description, ReopenID, CtorParams,
                                CreationInfo.CompanyId, CreationInfo.PluginId, CreationInfo.ConfigurationId, 
                                CreationInfo.GuiInfo != null ? CreationInfo.GuiInfo.Color : Color.Empty);
                        else
                            Table.AddTWindowHistoryEntriesRow(DateTime.Now, null, Description, ReopenID, CtorParams, null, null, null, Color.Empty);

                        this.StoreHistory();
                    }
                    finally 
                    {
                        this.History = null;                        
                    }
                }

            return true;
        }

        /// <summary>
        /// Makes a value literal inside a DataTable.Select LIKE pattern: '*', '%', '[' and ']' are
        /// wrapped in brackets and quotes are doubled, e.g. "a*b'c" becomes "a[*]b''c".
        /// </summary>
        private static string EscapeLikeValue(string Value)
        {
            if (Value == null)
                return null;
            StringBuilder Escaped = new StringBuilder(Value.Length);
            foreach (char C in Value)
                if (C == '*' || C == '%' || C == '[' || C == ']')
                    Escaped.Append('[').Append(C).Append(']');
                else if (C == '\'')
                    Escaped.Append("''");
                else
                    Escaped.Append(C);
            return Escaped.ToString();
        }

        private void DeleteOutdatedHistoryRows(DataTable t, string ReopenID, object[] CtorParams)
        {
            // A prefix match on _ReopenID; a null ReopenID formats as empty, leaving the pattern
            // '%'.
            DataRow[] Rows = t.Select(string.Format("[_ReopenID] LIKE '{0}%'", EscapeLikeValue(ReopenID)));
            if (Rows.Length > 0)
            {
                //Loesche alle Einträge mit dem gleichen "MainTableID"... z.B.: alle Einträge mit dem gleichen Termin...
                TableKey MainTableKey = null;
                // If several TableKeys are passed, the last one wins; with none, nothing at all is
                // deleted.
                foreach (object O in CtorParams)
                    if (O is TableKey)
                        MainTableKey = (TableKey)O;
                if (MainTableKey != null) 
                {
                    Stack<DataRow> DeleteRows = new Stack<DataRow>();
                    foreach (WindowHistoryDataSet.TWindowHistoryEntriesRow Row in Rows)
                    {
                        object[] WorkCtorParams = Row._CtorParams;

                        //ermittle den Key
                        TableKey WorkTableKey = null;
                        // Only the first TableKey of a stored row counts, and a row without any
                        // key is deleted as well.
                        foreach (object O in WorkCtorParams)
                            if (O is TableKey)
                            {
                                WorkTableKey = (TableKey)O;
                                break;
                            }
                        if (WorkTableKey == null || Object.Equals(MainTableKey.Key, WorkTableKey.Key))
                            DeleteRows.Push(Row);
                    }
                    // Rows are collected first and then removed outright, not just marked deleted,
                    // so StoreHistory's trim no longer sees them.
                    while (DeleteRows.Count > 0)
                        t.Rows.Remove(DeleteRows.Pop());
                }
            }
        }

        /// <summary>
        /// Reuses the outdated-row filter with ID as the only parameter. It removes rows matching
        /// the ReopenID prefix whose key equals ID.Key or that carry no key; a null ID removes
        /// nothing.
        /// </summary>
        public bool RemoveEntry(string ReopenID, TableKey ID)
        {
            lock(NetworkFileLock.FileLocks)
                using(NetworkFileLock Lock = NetworkFileLock.GetLock(this.HistoryPath))
                {
                    WindowHistoryDataSet.TWindowHistoryEntriesDataTable Table;
                    try
                    {
                        Table = (this.History = this.History).TWindowHistoryEntries;

                        this.DeleteOutdatedHistoryRows(Table, ReopenID, new object[] { ID });
                        this.StoreHistory();
                    }
                    finally 
                    {
                        this.History = null;                        
                    }
                }
            return true;
        }
        #endregion
        #endregion
    }
}
