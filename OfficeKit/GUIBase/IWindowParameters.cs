using System;
using System.Drawing;
using System.Windows.Forms;

namespace IxvoTia.OfficeKit.GUIBase
{
    /// <summary>
    /// Raised by a window (or its proxy) for show, close, move, size and view changes; sender is
    /// the object that raised it, window the window it is about.
    /// </summary>
    public delegate void MainWindowCallback(IWindowParametersCallback sender, IWindowParameters window);

    /// <summary>
    /// The window events that can be subscribed across an AppDomain boundary.
    /// </summary>
    public interface IWindowParametersCallback
    {
        event MainWindowCallback AfterShown;
        event MainWindowCallback BeforeClosing;
        event MainWindowCallback VisibleChange;
        event MainWindowCallback LocationChange;
        event MainWindowCallback SizeChange;
        event MainWindowCallback MaximizingView;
        event MainWindowCallback MinimizingView;
        event MainWindowCallback NormalizingView;
    }

    /// <summary>
    /// Position, size and state of a window, readable and settable from another AppDomain.
    /// </summary>
    public interface IWindowParameters : IWindowParametersCallback, IDisposable
    {
        bool Visible { get; set; }
        int Top { get; set; }
        int Left { get; set; }
        int Width { get; set; }
        int Height { get; set; }
        Point Location { get; set; }
        Size Size { get; set; }
        FormWindowState WindowState { get; set; }
        string Text { get; set; }
        FormStartPosition StartPosition { get; set; }
        Rectangle Bounds { get; set; }
        Rectangle MaximizedBounds { get; set; }
        Rectangle WorkingArea { get; }
        string DisplayDevice { get; }
        IntPtr Handle { get; }
        double Opacity { get; set; }

        void SuspendLayout();
        void ResumeLayout();
        void BringToFront();
        void SendToBack();
        bool Focus();
        void Activate();
    }

    /// <summary>
    /// Lets a caller send a named message, with optional arguments, to a window.
    /// </summary>
    public interface IWindowNotify
    {
        bool NotifyWindow(string MessageId);
        bool NotifyWindow(string MessageId, params object[] Params);
    }

    /// <summary>
    /// Side of a docking host a client window is docked to.
    /// </summary>
    public enum KitDockStyle
    {
        None = 0,
        Top = 1,
        Bottom = 2,
        Left = 3,
        Right = 4,
        Fill = 5
    }

    /// <summary>
    /// A service window (such as the context help) that docks itself to a host window.
    /// </summary>
    public interface IRemoteDockableClient : IxvoTia.OfficeKit.Plugin.IKitServiceService
    {
        void DockToHost(IWindowParameters Host);
    }
}
