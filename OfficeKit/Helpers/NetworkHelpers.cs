/*
 * Lists and creates Windows network shares through Netapi32. On other systems, detected by the
 * directory separator, it returns an empty list or false without touching the API.
 * AdminEnumNetShares has NetShareEnum fill one unmanaged buffer with every level 2 entry, copies
 * each SHARE_INFO_2 out of it, then frees the buffer. AddNetShare fills one SHARE_INFO_2 for a
 * folder on this machine. Exceptions are traced as warnings and become an empty result or false.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;

namespace IxvoTia.OfficeKit.Helpers
{
    /// <summary>
    /// Network shares of this machine (server installation). On Windows the net API is used;
    /// elsewhere no shares are known and none can be created.
    /// </summary>
    public static class NetworkHelpers
    {
        /// <summary>
        /// Results of the Windows network calls.
        /// </summary>
        public enum NET_API_STATUS : uint
        {
            /// <summary>
            /// Win32 status codes returned by the imported calls; only NERR_Success and
            /// NERR_DuplicateShare are compared below.
            /// </summary>
            NERR_Success = 0,
            ERROR_ACCESS_DENIED = 5,
            ERROR_NOT_ENOUGH_MEMORY = 8,
            ERROR_INVALID_PARAMETER = 87,
            ERROR_MORE_DATA = 234,
            ERROR_NO_NET_OR_BAD_PATH = 1222,
            ERROR_NOT_CONNECTED = 2250,
            NERR_DuplicateShare = 2118,
        }

        /// <summary>
        /// One share as level 2 of NetShareEnum gives it.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct SHARE_INFO_2
        {
            public string shi2_netname;
            public uint shi2_type;
            public string shi2_remark;
            public uint shi2_permissions;
            public uint shi2_max_uses;
            public uint shi2_current_uses;
            public string shi2_path;
            public string shi2_passwd;
        }

        /// <summary>
        /// Lets NetShareEnum allocate whatever it needs, so a single call returns all entries and
        /// the resume handle is not passed again.
        /// </summary>
        private const uint MAX_PREFERRED_LENGTH = 0xFFFFFFFF;
        private const uint STYPE_DISKTREE = 0;
        private const uint ACCESS_ALL = 0x8000 | 0x1 | 0x2 | 0x4 | 0x8 | 0x10 | 0x20 | 0x40;

        [DllImport("Netapi32.dll", CharSet = CharSet.Unicode)]
        private static extern NET_API_STATUS NetShareEnum(string serverName, int level, out IntPtr bufPtr, uint prefMaxLen, out int entriesRead, out int totalEntries, ref int resumeHandle);

        [DllImport("Netapi32.dll", CharSet = CharSet.Unicode)]
        private static extern NET_API_STATUS NetShareAdd(string serverName, int level, ref SHARE_INFO_2 buf, out uint parmErr);

        [DllImport("Netapi32.dll")]
        private static extern int NetApiBufferFree(IntPtr buffer);

        private static bool IsWindows
        {
            // A backslash separator identifies Windows; on Linux it is '/', so the Netapi32
            // imports are never called there.
            get { return Path.DirectorySeparatorChar == '\\'; }
        }

        /// <summary>
        /// The shares of the given server (null: this machine); empty when they can't be read.
        /// </summary>
        public static SHARE_INFO_2[] AdminEnumNetShares(string Server)
        {
            if (!IsWindows)
                return new SHARE_INFO_2[0];
            List<SHARE_INFO_2> shares = new List<SHARE_INFO_2>();
            IntPtr buffer = IntPtr.Zero;
            try
            {
                int read, total, resume = 0;
                // Any status other than success, including ERROR_MORE_DATA, leaves the list empty.
                if (NetShareEnum(Server, 2, out buffer, MAX_PREFERRED_LENGTH, out read, out total, ref resume) == NET_API_STATUS.NERR_Success)
                {
                    int size = Marshal.SizeOf(typeof(SHARE_INFO_2));
                    // Entries lie back to back, so entry i starts i * size bytes into the buffer;
                    // the long arithmetic keeps 64-bit addresses intact.
                    for (int i = 0; i < read; i++)
                        shares.Add((SHARE_INFO_2)Marshal.PtrToStructure(new IntPtr(buffer.ToInt64() + (long)i * size), typeof(SHARE_INFO_2)));
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.TraceWarning("AdminEnumNetShares: {0}", ex.Message);
            }
            finally
            {
                // Runs in finally so the native buffer is released even when copying an entry
                // throws.
                if (buffer != IntPtr.Zero)
                    NetApiBufferFree(buffer);
            }
            return shares.ToArray();
        }

        /// <summary>
        /// Shares the folder under the given name for everybody; true when the share exists now.
        /// </summary>
        public static bool AddNetShare(string Path, string ShareName, string Description)
        {
            if (!IsWindows)
                return false;
            try
            {
                // STYPE_DISKTREE marks a disk folder share, and uint.MaxValue for max uses sets no
                // limit on connections.
                SHARE_INFO_2 info = new SHARE_INFO_2
                {
                    shi2_netname = ShareName,
                    shi2_type = STYPE_DISKTREE,
                    shi2_remark = Description,
                    shi2_permissions = ACCESS_ALL,
                    shi2_max_uses = uint.MaxValue,
                    shi2_path = Path,
                };
                uint parmErr;
                // A null server name adds the share on the local machine; parmErr is not
                // evaluated.
                NET_API_STATUS status = NetShareAdd(null, 2, ref info, out parmErr);
                // An existing share of that name counts as success, whatever folder it points to,
                // so repeated calls return true.
                return status == NET_API_STATUS.NERR_Success || status == NET_API_STATUS.NERR_DuplicateShare;
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.TraceWarning("AddNetShare: {0}", ex.Message);
                return false;
            }
        }
    }
}
