/*
 * Declares the Win32 message numbers, the SetWindowPos flags and the WINDOWPOS layout that window
 * code needs in order to read native messages.
 */
using System;
using System.Runtime.InteropServices;

namespace IxvoTia.OfficeKit.GUIBase.BaseForms
{
    /// <summary>
    /// The Win32 window messages KitWindow looks at in its WndProc.
    /// </summary>
    public enum WindowsMessages : int
    {
        WM_ACTIVATE = 0x0006,
        WM_MOUSEACTIVATE = 0x0021,
        WM_POSCHANGING = 0x0046,
        WM_NCACTIVATE = 0x0086,
        WM_NCMOUSEMOVE = 0x00A0,
        WM_NCLBUTTONDOWN = 0x00A1,
        WM_NCLBUTTONUP = 0x00A2,
        WM_NCLBUTTONDBLCLK = 0x00A3,
        WM_NCRBUTTONDOWN = 0x00A4,
        WM_NCRBUTTONUP = 0x00A5,
        WM_NCRBUTTONDBLCLK = 0x00A6,
        WM_NCMBUTTONDOWN = 0x00A7,
        WM_NCMBUTTONUP = 0x00A8,
        WM_NCMBUTTONDBLCLK = 0x00A9,
        WM_KEYDOWN = 0x0100,
        WM_KEYUP = 0x0101,
        /// <summary>
        /// WM_KEYLAST, WM_MOUSEFIRST and WM_MOUSELAST bound ranges rather than naming single
        /// messages; mouse messages run from 0x0200 to 0x020E.
        /// </summary>
        WM_KEYLAST = 0x0108,
        WM_MOUSEFIRST = 0x0200,
        WM_LBUTTONDOWN = 0x0201,
        WM_LBUTTONUP = 0x0202,
        WM_LBUTTONDBLCLK = 0x0203,
        WM_RBUTTONDOWN = 0x0204,
        WM_RBUTTONUP = 0x0205,
        WM_RBUTTONDBLCLK = 0x0206,
        WM_MBUTTONDOWN = 0x0207,
        WM_MBUTTONUP = 0x0208,
        WM_MBUTTONDBLCLK = 0x0209,
        WM_XBUTTONDOWN = 0x020B,
        WM_XBUTTONUP = 0x020C,
        WM_XBUTTONDBLCLK = 0x020D,
        WM_MOUSELAST = 0x020E,
        WM_NCMOUSEHOVER = 0x02A0,
        WM_MOUSEHOVER = 0x02A1,
        WM_NCMOUSELEAVE = 0x02A2,
        WM_MOUSELEAVE = 0x02A3
    }

    /// <summary>
    /// The flags of a WINDOWPOS structure.
    /// </summary>
    [Flags]
    public enum SWP : int
    {
        /// <summary>
        /// Each flag is a single bit, so several can be combined with bitwise OR and tested with a
        /// mask.
        /// </summary>
        SWP_NOSIZE = 0x0001,
        SWP_NOMOVE = 0x0002,
        SWP_NOZORDER = 0x0004,
        SWP_NOREDRAW = 0x0008,
        SWP_NOACTIVATE = 0x0010,
        SWP_FRAMECHANGED = 0x0020,
        SWP_SHOWWINDOW = 0x0040,
        SWP_HIDEWINDOW = 0x0080,
        SWP_NOCOPYBITS = 0x0100,
        SWP_NOOWNERZORDER = 0x0200,
        SWP_NOSENDCHANGING = 0x0400,
        SWP_DEFERERASE = 0x2000,
        SWP_ASYNCWINDOWPOS = 0x4000
    }

    /// <summary>
    /// The position a window is about to take, as passed with WM_WINDOWPOSCHANGING.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct WINDOWPOS
    {
        /// <summary>
        /// Sequential layout keeps the field order of the native structure, so a pointer taken from
        /// a message's lParam can be read into it with Marshal.PtrToStructure.
        /// </summary>
        public IntPtr hwnd;
        public IntPtr hwndInsertAfter;
        public int x;
        public int y;
        /// <summary>
        /// cx and cy are the width and height and only count when SWP_NOSIZE is not set; x and y
        /// likewise only count without SWP_NOMOVE.
        /// </summary>
        public int cx;
        public int cy;
        public SWP flags;
    }
}
