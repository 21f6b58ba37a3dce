/*
 * Keeps a stack of proxies for the application's main windows. Each modal main window opened on
 * top of another takes over that window's placement and hides it, and the window below reappears
 * in the same placement when the top one closes. The first window goes through HandleFirst, which
 * wraps its modal loop between Init (push the base proxy) and Exit (pop it). Later calls to
 * OpenModal push a proxy, link PreviousWindow to the current top and pop the proxy in a finally
 * block, so nested calls must unwind in last-in-first-out order. Each pushed proxy has its shown,
 * closing and maximize, minimize and normalize callbacks wired to this service, and the stack is
 * locked for push, peek and pop.
 */
namespace IxvoTia.OfficeKit.Plugins.Services
{
    using IxvoTia.OfficeKit.ErrorHandling;
    using IxvoTia.OfficeKit.GUIBase;
    using IxvoTia.OfficeKit.GUIBase.RemotingWrappers;
    using IxvoTia.OfficeKit.LifetimeServices;
    using IxvoTia.OfficeKit.Plugin;
    using IxvoTia.OfficeKit.Plugin.HandlingInterfaces;
    using IxvoTia.OfficeKit.RemoteLoader;
    using IxvoTia.OfficeKit.Shared;
    using System.Collections.Generic;
    using System.Windows.Forms;
    using System;
    using System.Diagnostics;
    using System.Runtime.Remoting;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Calss for handling MainWindows
    /// </summary>
    [KitSingletonService]
    internal sealed class MainWindowHandling : KITMarshalByRefObject, IMainWindowHandling, IMainWindowHandlingInit, IKitServiceService
    {
        /// <summary>
        /// Number of steps to use for the fade-in-out effect of the mainwindow.
        /// </summary>
        private const int FadeInSteps = 1;

        /// <summary>
        /// Power to use for the timing of the fade-in-out shape for the mainwindow.
        /// </summary>
        private const double FadeInShapePower = 5.0;

        /// <summary>
        /// Milliseconds to sleep per step of the fade-in-out effect of the mainwindow.
        /// </summary>
        private const int FadeInSleep = 0;

        /// <summary>
        /// stack of all remote maindialozes
        /// </summary>
        private Stack<IWindowParameters> MainWindows = null;

        /// <summary>
        /// Creates a new instance of the MainWindowHandling class.
        /// </summary>
        private MainWindowHandling()
        {
        }

        /// <summary>
        /// Initializes a new instance of the MainWindowHandling class.
        /// </summary>
        /// <param name="ConfigId">Configuration information.</param>
        public MainWindowHandling(string ConfigId) : base()
        {
            // The stack starts empty. An empty stack is what sends the next OpenModal call through
            // HandleFirst, and what lets Init push a base window.
            this.MainWindows = new Stack<IWindowParameters>();
        }

        /// <summary>
        /// Opens the Aplications modal
        /// </summary>
        /// <param name="Actual"></param>
        /// <returns></returns>
        public KitDialogResult OpenModal(IMainWindowParameters Actual)
        {
            // Trace output is written only when the loader's public trace switch enables info
            // level.
            if (Loader.PublicTrace.TraceInfo)
            {
                System.Diagnostics.Trace
                    .WriteLine("OpenModal", "MainWindowHandling");
            }
            // With no window on the stack this is the application's first main window. It becomes
            // the base of the stack through Init and is popped again by Exit once its modal loop
            // returns.
            if (this.MainWindows.Count == 0)
            {
                return this.HandleFirst(Actual);
            }
            // The window is wrapped in a proxy that carries stored bounds, working area and
            // callbacks. The proxy, not Actual, is what gets pushed and later compared on the way
            // out.
            WindowParametersProxy ActualProxy = new WindowParametersProxy(
                (IWindowParameters)Actual, true);

            lock (this.MainWindows)
            {
                // Peek and Push happen under one lock, so the window recorded as previous is
                // exactly the one directly below the new proxy.
                Actual.PreviousWindow = this.MainWindows.Peek();
                this.MainWindows.Push(ActualProxy);
            }
            ((ISuppressUnFocusRendering)Actual.PreviousWindow).SupressClicks();
            ((ISuppressUnFocusRendering)Actual.PreviousWindow).SupressKeys();
            ((ISuppressUnFocusRendering)Actual.PreviousWindow)
                .SuspendUnfocusRendering((IWin32Window)Actual);
            // While the new window is modal, the window below ignores clicks and keys, and its
            // unfocused rendering is suspended against the new window. The finally block undoes
            // all three in every outcome, including when OpenModal throws.
            try
            {
                // The new window takes over the previous window's state and bounds before it is
                // shown, so it appears in the same place and size.
                this.CopyParameters(Actual.PreviousWindow, ActualProxy);
                // Registering the callbacks lets kitMainWindow_Shown fade this window in and hide
                // the previous one. It also lets kitMainWindow_FormClosing hand this window's
                // placement back when it closes.
                this.RegisterEvents(ActualProxy);
                ((IWindowParameters)Actual).Opacity = 0.01;
                // Opacity was set almost to zero just above so the window does not appear at full
                // strength; kitMainWindow_Shown raises it through FadeIn. This call blocks until
                // the modal window closes.
                return ((IModalDialogUIHandling)Actual).OpenModal();
            }
            finally
            {
                ((ISuppressUnFocusRendering)Actual.PreviousWindow).ResumeUnfocusRendering();
                ((ISuppressUnFocusRendering)Actual.PreviousWindow).AllowClicks();
                ((ISuppressUnFocusRendering)Actual.PreviousWindow).AllowKeys();
                lock (this.MainWindows)
                {
                    // Nested OpenModal calls must finish in reverse order of opening. If another
                    // proxy is on top, nothing is popped and the exception leaves the finally
                    // block, replacing any result or exception from OpenModal.
                    if (this.MainWindows.Peek() == ActualProxy)
                    {
                        this.MainWindows.Pop();
                    }
                    else
                    {
                        throw new Exception("MainWindowStack Violation!");
                    }
                    if (this.MainWindows.Count > 0)
                    {
                        // The window below was hidden by kitMainWindow_Shown, so it is made
                        // visible again now that it is on top.
                        this.MainWindows.Peek().Visible = true;
                    }
                }
                // PreviousWindow is cleared only after the previous window has been re-enabled
                // above, because those calls read it.
                Actual.PreviousWindow = null;
                // Removes the callbacks from the proxy; kitMainWindow_FormClosing may already have
                // removed them for the same proxy.
                this.UnRegisterEvents(ActualProxy);
            }
        }


        /// <summary>
        /// Regiters the events of this application to the gives user interface
        /// </summary>
        /// <param name="ActualProxy"></param>
        private void RegisterEvents(WindowParametersProxy ActualProxy)
        {
            // Each handler is a new delegate to the same method, so UnRegisterEvents can remove it
            // by building an equal delegate. Registering one proxy twice would subscribe each
            // handler twice.
            ActualProxy.AfterShown +=
                new MainWindowCallback(this.kitMainWindow_Shown);
            ActualProxy.BeforeClosing +=
                new MainWindowCallback(this.kitMainWindow_FormClosing);
            ActualProxy.MaximizingView +=
                new MainWindowCallback(this.Handler_MaximizingView);
            ActualProxy.MinimizingView +=
                new MainWindowCallback(this.Handler_MinimizingView);
            ActualProxy.NormalizingView +=
                new MainWindowCallback(this.Handler_NormalizingView);
        }

        /// <summary>
        /// removes the delegates
        /// </summary>
        /// <param name="ActualProxy"></param>
        private void UnRegisterEvents(WindowParametersProxy ActualProxy)
        {
            // Mirrors RegisterEvents one for one. It is called from OpenModal,
            // kitMainWindow_FormClosing and Exit.
            ActualProxy.AfterShown -=
                new MainWindowCallback(this.kitMainWindow_Shown);
            ActualProxy.BeforeClosing -=
                new MainWindowCallback(this.kitMainWindow_FormClosing);
            ActualProxy.MaximizingView -=
                new MainWindowCallback(this.Handler_MaximizingView);
            ActualProxy.MinimizingView -=
                new MainWindowCallback(this.Handler_MinimizingView);
            ActualProxy.NormalizingView -=
                new MainWindowCallback(this.Handler_NormalizingView);
        }

        /// <summary>
        /// Handles the change of the state of the window to normal.
        /// </summary>
        /// <param name="sender">Handler.</param>
        /// <param name="window">Actual.</param>
        private void Handler_NormalizingView(
            IWindowParametersCallback sender,
            IWindowParameters window)
        {
            if (Loader.PublicTrace.TraceInfo)
            {
                System.Diagnostics.Trace
                    .WriteLine("Handler_NormalizingView", "MainWindowHandling");
            }
            // The sender is cast to the proxy interface, so a sender that is not a proxy throws
            // InvalidCastException here.
            IWindowParametersProxy Handler =
                (IWindowParametersProxy)sender;
            // Returning to normal puts back the bounds saved on the first minimize or maximize. It
            // then clears the buffer so the next transition saves fresh bounds.
            Handler.RestoreBounds();
            Handler.EmptyBoundsBuffer();
        }

        /// <summary>
        /// Handles the change of the state of the window to minimized.
        /// </summary>
        /// <param name="sender">Handler.</param>
        /// <param name="window">Actual.</param>
        private void Handler_MinimizingView(
            IWindowParametersCallback sender,
            IWindowParameters window)
        {
            if (Loader.PublicTrace.TraceInfo)
            {
                System.Diagnostics.Trace
                    .WriteLine("Handler_MinimizingView", "MainWindowHandling");
            }
            IWindowParametersProxy Handler =
                (IWindowParametersProxy)sender;
            // Bounds are stored only when the buffer is empty. Going from maximized to minimized
            // therefore keeps the normal-state bounds saved when maximizing, instead of
            // overwriting them with the maximized bounds.
            if (Handler.StoredBounds == System.Drawing.Rectangle.Empty)
            {
                Handler.StoreBounds();
                // The working area is saved along with the bounds, but only if none is saved yet.
                if (Handler.StoredWorkingArea == System.Drawing.Rectangle.Empty)
                {
                    Handler.StoreWorkingArea();
                }
            }
        }

        /// <summary>
        /// Handles the change of the state of the window to maximized.
        /// </summary>
        /// <param name="sender">Handler.</param>
        /// <param name="window">Actual.</param>
        private void Handler_MaximizingView(
            IWindowParametersCallback sender,
            IWindowParameters window)
        {
            if (Loader.PublicTrace.TraceInfo)
            {
                System.Diagnostics.Trace
                    .WriteLine("Handler_MaximizingView", "MainWindowHandling");
            }
            IWindowParametersProxy Handler =
                (IWindowParametersProxy)sender;
            // Same guard as in Handler_MinimizingView: only the first transition away from normal
            // records the restore bounds.
            if (Handler.StoredBounds == System.Drawing.Rectangle.Empty)
            {
                Handler.StoreBounds();
                if (Handler.StoredWorkingArea == System.Drawing.Rectangle.Empty)
                {
                    Handler.StoreWorkingArea();
                }
            }
            // The maximized rectangle is set to the proxy's current working area. For example, a
            // working area at (0,0) sized 1920x1040 makes the window maximize to exactly that
            // rectangle.
            Handler.MaximizedBounds = new System.Drawing.Rectangle(
                Handler.WorkingArea.Location, Handler.WorkingArea.Size);
        }

        /// <summary>
        /// Handles the event of the window clothing.
        /// </summary>
        /// <param name="Handler">Parameters of the window closing.</param>
        /// <param name="Actual">Actual window data.</param>
        private void kitMainWindow_FormClosing(
            IWindowParametersCallback Handler,
            IWindowParameters Actual)
        {
            if (Loader.PublicTrace.TraceInfo)
            {
                Trace.WriteLine("kitMainWindow_FormClosing",
                    "MainWindowHandling");
            }
            try
            {
                // A base window has no previous window, so nothing is handed back when it closes.
                // Only nested main windows pass their placement down.
                if (((IMainWindowParameters)Actual).PreviousWindow != null)
                {
                    // During the hand-back the closing window blocks keys and clicks and suspends
                    // its unfocused rendering against the target, until its finally block restores
                    // them.
                    IWindowParameters target = ((IMainWindowParameters)Actual)
                        .PreviousWindow;
                    ((ISuppressUnFocusRendering)Actual)
                        .SuspendUnfocusRendering((IWin32Window)target);
                    ((ISuppressUnFocusRendering)Actual).SupressKeys();
                    ((ISuppressUnFocusRendering)Actual).SupressClicks();
                    try
                    {
                        // Handler is the closing window's proxy, so its current state and bounds,
                        // including stored restore bounds, go to the window that will reappear.
                        // That window is then faded in.
                        this.CopyParameters((IWindowParameters)Handler, target);
                        this.FadeIn(target);
                    }
                    finally
                    {
                        ((ISuppressUnFocusRendering)Actual)
                            .ResumeUnfocusRendering();
                        ((ISuppressUnFocusRendering)Actual).AllowKeys();
                        ((ISuppressUnFocusRendering)Actual).AllowClicks();
                    }
                }
            }
            catch (RemotingException) {}
            // A RemotingException during the hand-back is swallowed, so the handlers are still
            // removed here. No further callbacks then reach the closing window.
            this.UnRegisterEvents((WindowParametersProxy)Handler);
        }

        /// <summary>
        /// Handles the event of the window being shown.
        /// </summary>
        /// <param name="Handler">Parameters of the shown window.</param>
        /// <param name="Actual">Actual window data.</param>
        private void kitMainWindow_Shown(
            IWindowParametersCallback Handler,
            IWindowParameters Actual)
        {
            if (Loader.PublicTrace.TraceInfo)
            {
                System.Diagnostics.Trace
                    .WriteLine("kitMainWindow_Shown", "MainWindowHandling");
            }
            // PreviousWindow is set by OpenModal for nested windows and is null for the base
            // window pushed by Init.
            IWindowParameters target = ((IMainWindowParameters)Actual)
                .PreviousWindow;
            if (target != null)
            {
                // Mouse capture is released before the new window fades in. Then the window below
                // is hidden; OpenModal shows it again when this window is popped.
                ReleaseCapture();
                this.FadeIn(Actual);
                target.Visible = false;
            }
            else
            {
                this.FadeIn(Actual);
            }
            // AfterShown is unsubscribed from the sender, so the fade-in and hiding happen on the
            // first show only.
            Handler.AfterShown -= new MainWindowCallback(this.kitMainWindow_Shown);
        }

        /// <summary>
        /// Fades in the window
        /// </summary>
        /// <param name="Actual"></param>
        private void FadeIn(IWindowParameters Actual)
        {
            try
            {
                // The window becomes visible while nearly transparent. When visual styles are not
                // rendered, DoEvents processes pending messages before the fade starts.
                Actual.Opacity = 0.01;
                Actual.Visible = true;
                if (!System.Windows.Forms.Application.RenderWithVisualStyles)
                {
                    System.Windows.Forms.Application.DoEvents();
                }
                ((ISuppressUnFocusRendering)Actual).SupressClicks();
                ((ISuppressUnFocusRendering)Actual).SupressKeys();
                // Clicks and keys are blocked during the fade. The finally block allows them
                // again, even after the early return inside the loop.
                try
                {
                    Actual.BringToFront();
                    for (int Step = 1; Step <= FadeInSteps; Step++)
                    {
                        try
                        {
                            // Opacity follows (Step / FadeInSteps) raised to FadeInShapePower.
                            // With one step and power 5.0, the single step gives 1^5 = 1, so the
                            // window goes straight from 0.01 to fully opaque. With 4 steps it
                            // would rise 0.001, 0.031, 0.237, 1. Any failure here stops the fade
                            // at once.
                            Actual.Opacity =
                                Math.Pow((double)Step / (double)FadeInSteps,
                                    FadeInShapePower);
                        }
                        catch { return; }
                        System.Windows.Forms.Application.DoEvents();
                    }
                    System.Windows.Forms.Application.DoEvents();
                }
                finally
                {
                    ((ISuppressUnFocusRendering)Actual).AllowClicks();
                    ((ISuppressUnFocusRendering)Actual).AllowKeys();
                }
            }
            catch (RemotingException) { }
            catch (Exception exp)
            {
                // Other failures are traced and opacity is forced to 1, so the window is not left
                // nearly transparent. A RemotingException is ignored without changing opacity.
                Trace.WriteLine("Window-FadeIn: #Error#: " + ErrorHandler.GetDebugInfo(exp));
                Actual.Opacity = 1;
            }
        }

        /// <summary>
        /// Fades out the window
        /// </summary>
        /// <param name="Actual"></param>
        private void FadeOut(IWindowParameters Actual)
        {
            // Runs the same curve in reverse, 1 − (Step / FadeInSteps)^5. With one step, opacity
            // goes straight to 0 and the window stays visible at zero opacity.
            Actual.Visible = true;
            if (!System.Windows.Forms.Application.RenderWithVisualStyles)
            {
                System.Windows.Forms.Application.DoEvents();
            }
            for (int Step = 1; Step <= FadeInSteps; Step++)
            {
                try
                {
                    Actual.Opacity = 1 -
                        Math.Pow((double)Step / (double)FadeInSteps,
                            FadeInShapePower);
                }
                catch (RemotingException) { break; }
                catch (Exception)
                {
                    // A failure other than a RemotingException forces the window transparent and
                    // hidden, and the loop goes on. A RemotingException ends the loop.
                    Actual.Opacity = 0;
                    Actual.Visible = false;
                }
                System.Windows.Forms.Application.DoEvents();
            }
        }

        /// <summary>
        /// Copies ebviroment Specific Parameters from one window to another
        /// </summary>
        /// <param name="Source"></param>
        /// <param name="Destination"></param>
        private void CopyParameters(IWindowParameters Source, IWindowParameters Destination)
        {
            // Without handleVisible, the destination's visibility is left as it is.
            CopyParameters(Source, Destination, false);
        }

        /// <summary>
        /// Copies ebviroment Specific Parameters from one window to another
        /// </summary>
        /// <param name="Source"></param>
        /// <param name="Destination"></param>
        /// <param name="handleVisible"></param>
        private void CopyParameters(IWindowParameters Source, IWindowParameters Destination, bool handleVisible)
        {
            try
            {
                // Layout is suspended while state and bounds change, and resumed in the finally
                // block after the switch finishes or returns. A RemotingException anywhere leaves
                // the copy partly done and is ignored.
                Destination.SuspendLayout();
                try
                {
                    // Source is read through the proxy interface, and Destination must be a
                    // WindowParametersProxy. Any other object throws InvalidCastException, which
                    // is not caught here.
                    IWindowParametersProxy src = (IWindowParametersProxy)(object)Source;
                    WindowParametersProxy dest = (WindowParametersProxy)(object)Destination;
                    switch (Source.WindowState)
                    {
                        // A maximized or minimized source passes on its stored restore bounds and
                        // working area rather than its current bounds, then sets the same state on
                        // the destination.
                        case FormWindowState.Maximized:
                            dest.StoredBounds = src.StoredBounds;
                            dest.StoredWorkingArea = src.StoredWorkingArea;
                            if (handleVisible)
                            {
                                Destination.Visible = true;
                            }
                            Destination.WindowState = FormWindowState.Maximized;
                            break;
                        case FormWindowState.Minimized:
                            dest.StoredBounds = src.StoredBounds;
                            dest.StoredWorkingArea = src.StoredWorkingArea;
                            if (handleVisible)
                            {
                                Destination.Visible = true;
                            }
                            Destination.WindowState = FormWindowState.Minimized;
                            break;
                        case FormWindowState.Normal:
                        default:
                            // A normal source places the destination manually, so start-position
                            // rules do not move it.
                            Destination.StartPosition = FormStartPosition.Manual;
                            switch (Destination.WindowState)
                            {

                                // A destination that is still maximized or minimized takes the
                                // source's current bounds as its stored restore bounds and is then
                                // set to normal. The early return skips the direct bounds copy
                                // below.
                                case FormWindowState.Maximized:
                                case FormWindowState.Minimized:
                                    dest.StoredBounds = src.Bounds;
                                    dest.StoredWorkingArea = src.WorkingArea;
                                    if (handleVisible)
                                    {
                                        Destination.Visible = true;
                                    }
                                    Destination.WindowState = FormWindowState.Normal;
                                    return;
                            }
                            ((WindowParametersProxy)Destination).EmptyBoundsBuffer();
                            // Otherwise any stored restore bounds are cleared and the source's
                            // bounds are copied directly. For example, a source at (100,50) sized
                            // 800x600 puts the destination on the same rectangle.
                            Destination.Bounds = Source.Bounds;
                            if (handleVisible)
                            {
                                Destination.Visible = true;
                            }
                            break;
                    }
                }
                finally
                {
                    Destination.ResumeLayout();
                }
            }
            catch (RemotingException) { }
        }

        /// <summary>
        /// Handles the application of the first window in the startup procedure.
        /// </summary>
        /// <param name="Actual">First window of application.</param>
        /// <returns>Returns the value generated by the OpenModal method of the 
        /// first window.</returns>
        private KitDialogResult HandleFirst(IMainWindowParameters Actual)
        {
            // Init pushes this window as the stack base, and Exit pops it after OpenModal returns
            // or throws. Exit throws if nested windows are still on the stack.
            this.Init(Actual);
            try
            {
                return ((IModalDialogUIHandling)Actual).OpenModal();
            }
            finally
            {
                this.Exit();
            }
        }

        /// <summary>
        /// Initializes a new instance of the MainWindowHandling class.
        /// </summary>
        /// <param name="Actual">Parameters of the mainwindow of the application (Start-Up-Form).</param>
        public void Init(IMainWindowParameters Actual)
        {
            // Does nothing if any window is already on the stack, so only the first call registers
            // a base window.
            if (this.MainWindows.Count != 0)
            {
                return;
            }
            WindowParametersProxy ActualProxy = new WindowParametersProxy(
                (IWindowParameters)Actual, true);

            lock (this.MainWindows)
            {
                this.MainWindows.Push(ActualProxy);
            }
            this.RegisterEvents(ActualProxy);
        }

        /// <summary>
        /// Exits the current handling engine
        /// </summary>
        /// <returns>Parameters of the mainwindow of the application (Start-Up-Form).</returns>
        public IWindowParameters Exit()
        {
            // Exactly the base window must be left. With no window (Init never called) or with
            // nested windows still open, Exit throws.
            if (this.MainWindows.Count != 1)
            {
                throw new Exception("MainWindowHandlingExit can only be performed once and before you end windowing! " +
                    "Init must have been called at start.");
            }

            WindowParametersProxy ret;
            lock (this.MainWindows)
            {
                // The returned proxy no longer receives this service's callbacks.
                ret = (WindowParametersProxy)this.MainWindows.Pop();
            }
            this.UnRegisterEvents(ret);
            return ret;
        }

        /// <summary>
        /// Releases the mouse capture of the active window through WinForms (Mono has no user32).
        /// </summary>
        private static bool ReleaseCapture()
        {
            // With no active form nothing is released. The method returns true in every case.
            Form Active = Form.ActiveForm;
            if (Active != null)
                Active.Capture = false;
            return true;
        }
    }
}
