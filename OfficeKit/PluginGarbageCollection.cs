using System;
using System.Collections.Generic;
using System.Threading;

namespace IxvoTia.OfficeKit
{
    /// <summary>
    /// Unloads plug-in domains that stayed unused: after a plug-in has ended, the unused domains are
    /// noted and unloaded after a delay if they are still unused then.
    /// </summary>
    internal sealed class PluginGarbageCollection
    {
        private static readonly TimeSpan CleanupDelay = TimeSpan.FromMinutes(2);
        private const int MaxLogLines = 200;

        /// <summary>The last entries of the cleanup log (shown with errors).</summary>
        internal static readonly List<string> GCLog = new List<string>();

        private readonly SortedList<DateTime, SceduledCleanup> Scedule = new SortedList<DateTime, SceduledCleanup>();

        internal static void WriteLogEntry(string Entry)
        {
            lock (GCLog)
            {
                GCLog.Add(string.Format("{0:HH:mm:ss} {1}", DateTime.Now, Entry));
                if (GCLog.Count > MaxLogLines) GCLog.RemoveAt(0);
            }
        }

        /// <summary>
        /// Notes the domains unused now; they are unloaded at the scheduled time if still unused.
        /// </summary>
        internal void SceduleCleanUp()
        {
            List<string> folders;
            lock (Scedule)
            {
                folders = ComponentManager.GetInstance().GetUnusedDomainFolderPathsForScedule(Scedule);
                if (folders.Count == 0) return;
                // Taken after the count, which notes a domain's unused time when it first finds it unused: taken
                // before, that time was later, and the domain of the window closed last was never unloaded.
                DateTime now = DateTime.Now;
                while (Scedule.ContainsKey(now)) now = now.AddTicks(1);
                SceduledCleanup cleanup = new SceduledCleanup(this, now, folders);
                Scedule.Add(now, cleanup);
            }
        }

        private void Execute(SceduledCleanup Cleanup)
        {
            lock (Scedule)
            {
                Scedule.Remove(Cleanup.TimeStamp);
            }
            foreach (string folder in Cleanup.Paths)
            {
                try
                {
                    ComponentManager.GetInstance().TryUnloadDomainFor(folder, Cleanup.TimeStamp);
                }
                catch (Exception ex)
                {
                    WriteLogEntry("... cleanup failed for " + folder + ": " + ex.Message);
                }
            }
            Cleanup.Dispose();
        }

        /// <summary>
        /// One scheduled cleanup: the domain folders unused at TimeStamp.
        /// </summary>
        internal sealed class SceduledCleanup : IDisposable
        {
            private readonly List<string> _Paths;
            private readonly DateTime _TimeStamp;
            private Timer CleanupTimer;

            internal SceduledCleanup(PluginGarbageCollection Owner, DateTime TimeStamp, List<string> Paths)
            {
                _TimeStamp = TimeStamp;
                _Paths = Paths;
                CleanupTimer = new Timer(delegate (object state) { Owner.Execute(this); }, null, CleanupDelay, TimeSpan.FromMilliseconds(-1));
            }

            internal DateTime TimeStamp
            {
                get { return _TimeStamp; }
            }

            internal string[] Paths
            {
                get
                {
                    lock (_Paths)
                    {
                        return _Paths.ToArray();
                    }
                }
            }

            /// <summary>Takes a folder out of this cleanup (it is used again or cleaned up earlier).</summary>
            internal void RemovePaths(string Path)
            {
                lock (_Paths)
                {
                    _Paths.RemoveAll(delegate (string p) { return string.Equals(p, Path, StringComparison.OrdinalIgnoreCase); });
                }
            }

            public void Dispose()
            {
                Timer timer = CleanupTimer;
                CleanupTimer = null;
                if (timer != null) timer.Dispose();
            }
        }
    }
}
