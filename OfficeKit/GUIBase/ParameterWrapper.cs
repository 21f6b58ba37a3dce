/*
 * Wraps a window that may live across a remoting boundary, so callers use one local object whose
 * state and behaviour stay with the owner held by the base proxy. Properties, layout calls,
 * equality checks, messages and input suppression all reach that owner through casts to the
 * interface each group needs. The base raises window callbacks, and the overrides here re-raise
 * them with the wrapper in place of the remote window. NotifyWindow with arguments checks each
 * argument's type before a remote call, using a lazily built static list of allowed types.
 * MainWindowParameters adds a previous-window link and modal opening on top.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Reflection;

using System.Runtime.Remoting;
using System.Runtime.Remoting.Lifetime;

using System.Collections.Generic;
using System.Xml.Schema;
using System.Security.Permissions;

using IPluginEqualityHandling = IxvoTia.OfficeKit.Plugin.HandlingInterfaces.IPluginEqualityHandling;
using IxvoTia.OfficeKit.Plugin.HandlingInterfaces;

namespace IxvoTia.OfficeKit.GUIBase
{
	#region WindowParameters ---------

	/// <summary>
	/// Forwards every property, layout call, message and event to Owner, which may be a remoting
	/// proxy.
	/// </summary>
	[OfficeKit.LifetimeServices.KitDisposableService]
	public class WindowParameters : WindowsParameterCallBackProxy, IWindowParameters, Shared.ISuppressUnFocusRendering, IWin32Window
    {
        /// <summary>
        /// Both constructors set this to the wrapper itself. The callback overrides pass it on as
        /// the window, and Dispose compares it with Owner, so a derived class that points it at
        /// Owner changes both.
        /// </summary>
        protected IWindowParameters window;

        /// <summary>
        /// Lazily filled, shared by all instances and not locked, so two threads may both build it.
        /// </summary>
        private static List<Type> Types;

        /// <summary>
        /// Does not bind its lifetime to the owner, unlike the base default.
        /// </summary>
        public WindowParameters(IWindowParameters Owner)
            : base(Owner, false)
        { window = this; }

        /// <summary>
        /// Lets the caller choose the lifetime flag that the one-argument constructor fixes to
        /// false; the base interprets it.
        /// </summary>
        public WindowParameters(IWindowParameters Owner, bool LiveWithOwner)
            : base(Owner, LiveWithOwner)
        { window = this; }

        #region IWindowParameters Members
        /// <summary>
        /// No value is cached in the wrapper, so every read and write here and in the properties
        /// below goes to Owner, and becomes a remote call when Owner is a proxy.
        /// </summary>
        public bool Visible
        {
            get
            {
                return Owner.Visible;
            }
            set
            {
                Owner.Visible = value;
            }
        }
        public int Top
        {
            get
            {
                return Owner.Top;
            }
            set
            {
                Owner.Top = value;
            }
        }
        public int Left
        {
            get
            {
                return Owner.Left;
            }
            set
            {
                Owner.Left = value;
            }
        }
        public int Width
        {
            get
            {
                return Owner.Width;
            }
            set
            {
                Owner.Width = value;
            }
        }
        public int Height
        {
            get
            {
                return Owner.Height;
            }
            set
            {
                Owner.Height = value;
            }
        }
        public Point Location
        {
            get
            {
                return Owner.Location;
            }
            set
            {
                Owner.Location = value;
            }
        }
        public Size Size
        {
            get
            {
                return Owner.Size;
            }
            set
            {
                Owner.Size = value;
            }
        }
        public FormWindowState WindowState
        {
            get
            {
                return Owner.WindowState;
            }
            set
            {
                Owner.WindowState = value;
            }
        }
        public string Text
        {
            get
            {
                return Owner.Text;
            }
            set
            {
                Owner.Text = value;
            }
        }
        public FormStartPosition StartPosition
        {
            get
            {
                return Owner.StartPosition;
            }
            set
            {
                Owner.StartPosition = value;
            }
        }
        public Rectangle Bounds
        {
            get
            {
                return Owner.Bounds;
            }
            set
            {
                Owner.Bounds = value;
            }
        }
        public Rectangle MaximizedBounds
        {
            get
            {
                return Owner.MaximizedBounds;
            }
            set
            {
                Owner.MaximizedBounds = value;
            }
        }
        /// <summary>
        /// WorkingArea and DisplayDevice have only getters, so they can be read through the wrapper
        /// but not set.
        /// </summary>
        public Rectangle WorkingArea
        {
            get
            {
                return Owner.WorkingArea;
            }
        }
        public string DisplayDevice
        {
            get
            {
                return Owner.DisplayDevice;
            }
        }
        public void Dispose()
        {
            // Disposes the wrapped window only when window was replaced by Owner; the constructors
            // set it to this, which is never disposed here.
            if (object.ReferenceEquals(window, this.Owner))
                ((IDisposable)this.window).Dispose();
            
            // Subscribers see this wrapper as both sender and window.
            if (Disposing!=null)
                Disposing(this, this);

            // The lifetime service is called after the Disposing event, so handlers run before the
            // wrapper is handed over.
            OfficeKit.LifetimeServices.KITLifetimeService.Dispose(this);
        }
        /// <summary>
        /// Raised once for each Dispose call; nothing records an earlier call, so a second Dispose
        /// raises it again.
        /// </summary>
        public event MainWindowCallback Disposing;

        #region WindowsParameterCallBackProxy Members

        /// <summary>
        /// Overrides pass this.window, not the owner's argument, so subscribers see the wrapper
        /// rather than the remote window.
        /// </summary>
        internal protected override void OnAfterShown(IWindowParametersCallback sender, IWindowParameters window)
        {
            base.OnAfterShown(this, this.window);
        }
        internal protected override void OnBeforeClosing(IWindowParametersCallback sender, IWindowParameters window)
        {
            base.OnBeforeClosing(this, this.window);
        }
        internal protected override void OnLocationChange(IWindowParametersCallback sender, IWindowParameters window)
        {
            base.OnLocationChange(this, this.window);
        }
        internal protected override void OnSizeChange(IWindowParametersCallback sender, IWindowParameters window)
        {
            base.OnSizeChange(this, this.window);
        }
        internal protected override void OnVisibleChange(IWindowParametersCallback sender, IWindowParameters window)
        {
            base.OnVisibleChange(this, this.window);
        }
        internal protected override void OnMaximizingView(IWindowParametersCallback sender, IWindowParameters window)
        {
            base.OnMaximizingView(this, this.window);
        }
        internal protected override void OnMinimizingView(IWindowParametersCallback sender, IWindowParameters window)
        {
            base.OnMinimizingView(this, this.window);
        }
        internal protected override void OnNormalizingView(IWindowParametersCallback sender, IWindowParameters window)
        {
            base.OnNormalizingView(this, this.window);
        }
        #endregion

        #endregion
        #region IPluginEqualityHandling Members

        /// <summary>
        /// All three equality checks hand the unchanged Testee to Owner, so the result depends only
        /// on Owner's implementation. An Owner without IPluginEqualityHandling makes the cast throw
        /// InvalidCastException.
        /// </summary>
        public bool IsEqual(IPluginEqualityHandling Testee)
        {
            return ((IPluginEqualityHandling)Owner).IsEqual(Testee);
        }
        public bool IsEqualInstance(IPluginEqualityHandling Testee)
        {
            return ((IPluginEqualityHandling)Owner).IsEqualInstance(Testee);
        }

        public bool IsEqualType(IPluginEqualityHandling Testee)
        {
            return ((IPluginEqualityHandling)Owner).IsEqualType(Testee);
        }

        #endregion
        #region IWindowNotify Members

        public bool NotifyWindow(string MessageId)
        {
            // Owner must also implement IWindowNotify or the cast throws InvalidCastException.
            return ((IWindowNotify)Owner).NotifyWindow(MessageId);
        }
        public bool NotifyWindow(string MessageId, params object[] Params)
        {
            // Arguments are checked only across a remoting boundary, where non-primitive types
            // must be known to both sides.
            if (RemotingServices.IsTransparentProxy(this.Owner) && Params.Length > 0)
                foreach (var item in Params)
                {
                    // A null element carries no type to check and is passed on as is.
                    if (item == null)
                        continue;
                    // For example, an int passes at once because it is primitive. A DateTime or
                    // decimal is not primitive and is defined in the core library, so it is
                    // rejected.
                    var item_type=item.GetType();

                    // Strings and enums are not primitive, so they pass only if exported from the
                    // two scanned assemblies.
                    if (!item_type.IsPrimitive)
                    {
                        // Built on the first non-primitive argument sent to a proxy and reused
                        // after that; the list is never refreshed.
                        if (WindowParameters.Types == null)
                		{
                            // Exported types of this assembly and the plugin interface assembly
                            // form the allowed set.
                            var types = new List<Type>(typeof(WindowParameters).Assembly.GetExportedTypes());
                            types.AddRange(typeof(Plugin.PluginInterfaces.IPlugin).Assembly.GetExportedTypes());
                            // The list is filled before it is assigned to the static field, so
                            // another thread reads either null or a complete list, never a
                            // half-filled one.
                            WindowParameters.Types = types;
                    	}
					
						// Contains compares Type objects, so a type with the same name loaded from
						// a different assembly does not match.
						if (!WindowParameters.Types.Contains(item_type))
						{
                            // Fails before the remote call so no partly sent message reaches the
                            // owner.
                            throw new Exception("Type " + item_type.FullName + " cannot be used in NotifyWindow calls. The Type has to be primitive or defined in this Assembly: " + typeof(WindowParameters).Assembly.FullName);
                    	}
                    }
                }
            // With a local Owner all checks are skipped and Params reaches it as passed.
            return ((IWindowNotify)Owner).NotifyWindow(MessageId, Params);
        }
        #endregion

        #region FormProxy
        /// <summary>
        /// The wrapper keeps no layout count of its own, so every SuspendLayout must be matched by
        /// a ResumeLayout on the same Owner.
        /// </summary>
        public void SuspendLayout()
        {
            Owner.SuspendLayout();
        }
        public void ResumeLayout()
        {
            Owner.ResumeLayout();
        }
        public void BringToFront()
        {
            Owner.BringToFront();
        }
        public void SendToBack()
        {
            Owner.SendToBack();
        }
        /// <summary>
        /// Returns Owner's own result, so false means Owner could not take focus.
        /// </summary>
        public bool Focus()
        {
            return Owner.Focus();
        }
        public void Activate()
        {
            Owner.Activate();
        }
        public IntPtr Handle
        {
            [System.Diagnostics.DebuggerStepThrough]
            get
            {
                // Only a RemotingException maps to IntPtr.Zero; any other exception from Owner
                // still propagates. Code that uses this wrapper as an IWin32Window must treat a
                // zero handle as no window.
                try
                {
                    return Owner.Handle;
                }
                catch (RemotingException)
                { return IntPtr.Zero; /*avoid errors if form has not been initialized*/}
            }
        }
        public double Opacity
        {
            [System.Diagnostics.DebuggerStepThrough]
            get { return Owner.Opacity; }
            [System.Diagnostics.DebuggerStepThrough]
            set { Owner.Opacity = value; }
        }
        #endregion

        #region ISuppressUnFocusRendering Members


        /// <summary>
        /// Owner must implement Shared.ISuppressUnFocusRendering; every method of this group casts
        /// without checking.
        /// </summary>
        public void SuspendUnfocusRendering()
        {
            ((Shared.ISuppressUnFocusRendering)Owner).SuspendUnfocusRendering();
        }

        /// <summary>
        /// The HWndOwner overloads pass the given window on to Owner untouched.
        /// </summary>
        public void SuspendUnfocusRendering(IWin32Window HWndOwner)
        {
            ((Shared.ISuppressUnFocusRendering)Owner).SuspendUnfocusRendering(HWndOwner);
        }
        public void ResumeUnfocusRendering()
        {
            ((Shared.ISuppressUnFocusRendering)Owner).ResumeUnfocusRendering();
        }
        /// <summary>
        /// Owner does the suppressing and the wrapper tracks nothing, so pairing each Supress call
        /// with its Allow call is up to the caller.
        /// </summary>
        public void SupressClicks()
        {
            ((Shared.ISuppressUnFocusRendering)Owner).SupressClicks();
        }

        public void SupressClicks(IWin32Window HWndOwner)
        {
            ((Shared.ISuppressUnFocusRendering)Owner).SupressClicks(HWndOwner);
        }

        public void AllowClicks()
        {
            ((Shared.ISuppressUnFocusRendering)Owner).AllowClicks();
        }

        public void SupressKeys()
        {
            ((Shared.ISuppressUnFocusRendering)Owner).SupressKeys();
        }

        public void SupressKeys(IWin32Window HWndOwner)
        {
            ((Shared.ISuppressUnFocusRendering)Owner).SupressKeys(HWndOwner);
        }

        public void AllowKeys()
        {
            ((Shared.ISuppressUnFocusRendering)Owner).AllowKeys();
        }

        #endregion
    }
    #endregion

    #region MainWindowParameters ---------
    /// <summary>
    /// Adds main window members; Owner must implement IMainWindowParameters and
    /// IModalDialogUIHandling.
    /// </summary>
    [OfficeKit.LifetimeServices.KitDisposableService]
    sealed class MainWindowParameters : WindowParameters, IMainWindowParameters
	{
		/// <summary>
		/// Passes false for LiveWithOwner, as the one-argument WindowParameters constructor does.
		/// Owner is stored as IWindowParameters, and the members below cast it back to
		/// IMainWindowParameters.
		/// </summary>
		public MainWindowParameters(IMainWindowParameters Owner)
            : base((IWindowParameters)Owner, false)
        {
        }
        
        #region IMainWindowParameters Members

        /// <summary>
        /// Stored on Owner, so every wrapper around the same Owner reads and writes the same
        /// previous window.
        /// </summary>
        public IWindowParameters PreviousWindow
        {
            get
            {
                return ((IMainWindowParameters)this.Owner).PreviousWindow;
            }
            set
            {
                ((IMainWindowParameters)this.Owner).PreviousWindow = value;
            }
        }

        /// <summary>
        /// Returns whatever ModalDialogUIHandling returns. The debugger steps over this method, so
        /// set a breakpoint inside OpenModal to trace a modal run.
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough]
        public KitDialogResult OpenModal()
        {
            // The modal open runs against Owner, not this wrapper; a failed cast throws
            // InvalidCastException.
            return OfficeKit.WinForms.ModalDialogUIHandling.OpenModal((IModalDialogUIHandling)(IMainWindowParameters)this.Owner);
        }

        #endregion
    }
    #endregion
}
