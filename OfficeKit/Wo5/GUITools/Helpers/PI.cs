using System;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace IxvoTia.Wo5.GUITools.Helpers
{
    /// <summary>
    /// Window messages sent straight to a control's window. Where user32 is not available (Mono
    /// on Linux) WM_PRINT is carried out by drawing the control into the given device context.
    /// </summary>
    internal static class PI
    {
        private const int WM_PRINT = 0x0317;

        [DllImport("user32.dll", EntryPoint = "SendMessage")]
        private static extern IntPtr SendMessageNative(HandleRef hWnd, int msg, IntPtr wParam, IntPtr lParam);

        private static bool IsWindows
        {
            get { return Path.DirectorySeparatorChar == '\\'; }
        }

        public static IntPtr SendMessage(HandleRef hWnd, int msg, IntPtr wParam, IntPtr lParam)
        {
            if (IsWindows)
                return SendMessageNative(hWnd, msg, wParam, lParam);

            Control control = hWnd.Wrapper as Control ?? Control.FromHandle(hWnd.Handle);
            if (msg == WM_PRINT && control != null && control.Width > 0 && control.Height > 0)
            {
                using (Bitmap image = new Bitmap(control.Width, control.Height))
                {
                    control.DrawToBitmap(image, new Rectangle(0, 0, control.Width, control.Height));
                    using (Graphics target = Graphics.FromHdc(wParam))
                        target.DrawImage(image, 0, 0);
                }
            }
            return IntPtr.Zero;
        }
    }
}
