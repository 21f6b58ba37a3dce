/*
 * A base form that reports its window events to callers through the IWindowParametersCallback
 * events and exposes its geometry and focus through IWindowParameters. WndProc inspects each
 * proposed position change, raises the minimizing, maximizing or normalizing callbacks, and may
 * rewrite the proposed geometry before Windows applies it. The flag
 * DoWindowParameterCallbackLocationAndSize is shared by WndProc, OnSizeChanged and
 * OnLocationChanged so that callbacks which move or resize the window do not call themselves
 * again. Counted suspend and resume pairs control unfocus painting and the click and key message
 * filters; a filter stays installed until its count drops back to zero.
 */
namespace IxvoTia.OfficeKit.GUIBase.BaseForms {
	using IxvoTia.OfficeKit.ErrorHandling;
	using IxvoTia.OfficeKit.Logon;
	using System;
	using System.Drawing;
	using System.Runtime.InteropServices;
	using System.Threading;
	using System.Windows.Forms;
	using System.ComponentModel;
	using System.Diagnostics;
	using System.Security.Principal;
	using IxvoTia.OfficeKit.Shared;

	public class KitWindow:KitPluginForm, IWindowParameters, IWindowParametersCallback, IWindowNotify, IxvoTia.OfficeKit.Plugin.HandlingInterfaces.IPluginEqualityHandling, ISuppressUnFocusRendering {
		/// <summary>
		/// Activation states found in the low word of the WM_ACTIVATE WParam; WndProc compares that
		/// word against WA_INACTIVE.
		/// </summary>
		private const int WA_INACTIVE = 0;
		private const int WA_ACTIVE = 1;
		private const int WA_CLICKACTIVE = 2;

		/// <summary>
		/// Writes one trace line for every SWP member, showing whether all of that member's bits
		/// are set in Flags, plus the current bounds and state; it writes nothing unless verbose
		/// tracing is on.
		/// </summary>
		private void AnalyseSWP_Flag(SWP Flags) {
			if (RemoteLoader.Loader.PublicTrace.TraceVerbose) {
				Trace.WriteLine("AnalyseSWP_Flag:", "KitWindow");
				Trace.Indent();
				Trace.WriteLine(string.Concat("-> Bounds:  ", Bounds), "KitWindow");
				Trace.WriteLine(string.Concat("-> State: ", WindowState), "KitWindow");
				foreach (SWP TestFlagValue in Enum.GetValues(typeof(IxvoTia.OfficeKit.GUIBase.BaseForms.SWP))) {
					Trace.WriteLine("-> " + TestFlagValue.ToString() + ": " + ((Flags & TestFlagValue) == TestFlagValue).ToString(), "KitWindow");
				}
				Trace.Unindent();
			}
		}

		protected override void WndProc(ref Message m) {
			try {
				// Runs before any message is handled. If it or a handler below throws
				// FatalPluginErrorException, the form closes; a ForceShutDownException is thrown
				// again once the form is disposed.
				PrincipalAccess.CheckPrincipal();
				switch ((WindowsMessages) m.Msg) {
					case WindowsMessages.WM_POSCHANGING:
						// The WINDOWPOS is copied out of LParam; edits reach Windows only when
						// StructureToPtr writes it back.
						WINDOWPOS WindowPos = (WINDOWPOS) Marshal.PtrToStructure(m.LParam, typeof(WINDOWPOS));
						if (DoWindowParameterCallbackLocationAndSize) {
							//*** Dont call EventHandler infinitively:
							bool PreviouseDoWindowParameterCallbackLocationAndSize = DoWindowParameterCallbackLocationAndSize;
							// While the flag is false, OnSizeChanged and OnLocationChanged skip
							// their callbacks, so view handlers that resize the window cannot
							// re-enter; the saved value is restored at the end of this branch.
							DoWindowParameterCallbackLocationAndSize = false;
							//*** Normalize Minimized Windows:
							FormWindowState CurrentState = GetWindowStateFromWPx(WindowPos.x);
							switch (CurrentState) {
								case FormWindowState.Minimized:
									if (RemoteLoader.Loader.PublicTrace.TraceVerbose) {
										Trace.WriteLine(string.Format("WndProc: -> {0}({1}) minimizing!", GetType().Name, Text), "KitWindow");
										AnalyseSWP_Flag(WindowPos.flags);
										Trace.Indent();
									}
									OnMinimizingView();
									// After MinimizingView, the proposed position and size are
									// replaced by the current bounds, so the minimized x position
									// is not written back as proposed.
									WindowPos.x = Left;
									WindowPos.y = Top;
									WindowPos.cx = Width;
									WindowPos.cy = Height;
									Marshal.StructureToPtr(WindowPos, m.LParam, true);
									break;
								case FormWindowState.Maximized:
									// A maximize is handled only when SWP_FRAMECHANGED is among
									// the flags; other maximized-position messages pass through
									// unchanged.
									if ((WindowPos.flags & SWP.SWP_FRAMECHANGED) == SWP.SWP_FRAMECHANGED) {
										if (RemoteLoader.Loader.PublicTrace.TraceVerbose) {
											Trace.WriteLine(string.Format("WndProc: -> {0}({1}) maximizing!", GetType().Name, Text), "KitWindow");
											AnalyseSWP_Flag(WindowPos.flags);
											Trace.Indent();
										}
										Rectangle PreviouseMaximizedBounds = MaximizedBounds;
										// MaximizedBounds is set to the origin plus MaximumSize
										// for the duration of MaximizingView, so handlers can read
										// or replace it. Example: MaximumSize 1024x768 with no
										// handler change places the window at 0,0 with size
										// 1024x768. A zero MaximumSize gives Rectangle.Empty, and
										// then the proposed geometry is left as it is.
										MaximizedBounds = new Rectangle(new Point(0, 0), MaximumSize);
										OnMaximizingView();
										if (MaximizedBounds != Rectangle.Empty) {
											WindowPos.x = MaximizedBounds.Left;
											WindowPos.y = MaximizedBounds.Top;
											WindowPos.cx = MaximizedBounds.Width;
											WindowPos.cy = MaximizedBounds.Height;
										}
										// The form's own MaximizedBounds is restored, so the
										// temporary value applies only to this one message.
										MaximizedBounds = PreviouseMaximizedBounds;
										Marshal.StructureToPtr(WindowPos, m.LParam, true);
									}
									break;
							}
							// True when the message neither moves nor sizes the window, for
							// example a pure z-order or activation change.
							bool MaximizeRestiction = ((WindowPos.flags & SWP.SWP_NOMOVE) == SWP.SWP_NOMOVE && (WindowPos.flags & SWP.SWP_NOSIZE) == SWP.SWP_NOSIZE);
							// WindowState here is still the state before the change. A window that
							// was maximized and is now being moved or sized, or one that was
							// minimized and gets a no-move, no-size message, counts as
							// normalizing. For one message, this can raise NormalizingView after
							// MinimizingView.
							bool IsMaximized = WindowState == FormWindowState.Maximized && !MaximizeRestiction;
							bool HmmCorner = ((WindowState == FormWindowState.Minimized) && MaximizeRestiction);
							if (IsMaximized || HmmCorner) {
								if (RemoteLoader.Loader.PublicTrace.TraceVerbose) {
									Trace.WriteLine(string.Format("WndProc: -> {0}({1}) normalizing!", GetType().Name, Text), "KitWindow");
									AnalyseSWP_Flag(WindowPos.flags);
									Trace.Indent();
								}
								OnNormalizingView();
								WindowPos.x = Left;
								WindowPos.y = Top;
								WindowPos.cx = Width;
								WindowPos.cy = Height;
								Marshal.StructureToPtr(WindowPos, m.LParam, true);
							} else {
								if (RemoteLoader.Loader.PublicTrace.TraceVerbose) {
									Trace.WriteLine(string.Format("WndProc: -> {0}({1}) normal resizeing!", GetType().Name, Text), "KitWindow");
									AnalyseSWP_Flag(WindowPos.flags);
									Trace.Indent();
								}
							}
							Trace.Unindent();
							//*** Restore callback event
							DoWindowParameterCallbackLocationAndSize = PreviouseDoWindowParameterCallbackLocationAndSize;
						}
						break;
					case WindowsMessages.WM_ACTIVATE:
						if (SuspendCount_UnfocusRendering > 0) {
							// The value is cast through long so that a 64-bit WParam is truncated
							// instead of failing the int conversion; only the low word holds the
							// activation state.
							int fActive = unchecked((int) (long) m.WParam) & 0xFFFF;
							if (fActive == WA_INACTIVE) {
								try {
									// When an owner was given, only a message whose LParam is that
									// owner's handle is handled silently; any other message breaks
									// out to normal processing. If reading the handle throws a
									// remoting or disposed error, the check is skipped and the
									// silent path is taken.
									if (SuspendOwner_UnfocusRendering != null && SuspendOwner_UnfocusRendering.Handle != IntPtr.Zero) {
										if (m.LParam != SuspendOwner_UnfocusRendering.Handle) {
											break;
										}
									}
								} catch (System.Runtime.Remoting.RemotingException) {
#pragma warning disable 168
								} catch (ObjectDisposedException) {
#pragma warning restore
								}
								// The default deactivation handling runs between SuspendPaint and
								// ResumePaint, and the finally ensures painting resumes even if
								// that handling throws.
								SuspendPaint();
								try {
									base.WndProc(ref m);
								} finally {
									ResumePaint();
								}
								// Returns so that the message is not passed to base.WndProc a
								// second time below.
								return;
							}
						}
						break;
					case WindowsMessages.WM_NCACTIVATE:
						if (SuspendCount_UnfocusRendering > 0) {
							bool fActive;
							try {
								if (SuspendOwner_UnfocusRendering != null && SuspendOwner_UnfocusRendering.Handle != IntPtr.Zero) {
									if (m.LParam != SuspendOwner_UnfocusRendering.Handle) {
										break;
									}
								}
							} catch (System.Runtime.Remoting.RemotingException) {
#pragma warning disable 168
							} catch (ObjectDisposedException) {
#pragma warning restore
							}
							// A nonzero WParam means active; only the inactive case takes the
							// suspended-paint path.
							fActive = ((int) (long) m.WParam) != 0;
							if (!fActive) {
								SuspendPaint();
								try {
									base.WndProc(ref m);
								} finally {
									ResumePaint();
								}
								return;
							}
						}
						break;
					default:
						// When a key filter exists, it alone decides; the click filter is asked
						// only when there is no key filter. Example: with both filters installed,
						// a mouse click goes to the key filter, which returns false, so the click
						// reaches base.WndProc.
						if (KeyFilter != null) {
							if (!KeyFilter.PreFilterMessage(ref m)) {
								break;
							}
						} else if (ClickFilter == null || !ClickFilter.PreFilterMessage(ref m)) {
							break;
						}
						// A message claimed by a filter gets a zero result and never reaches the
						// default handling.
						m.Result = IntPtr.Zero;
						return;
				}
				base.WndProc(ref m);
			} catch (ErrorHandler.FatalPluginErrorException) {
				Close();
			} catch (ErrorHandler.ForceShutDownException ex) {
				// The handler removes itself before throwing, so the exception is raised at most
				// once, after Close has led to disposal.
				EventHandler OnceEventHandler = null;
				OnceEventHandler = (sender, args) => {
					this.Disposed -= OnceEventHandler;
					throw new ErrorHandler.ForceShutDownException(ex.Message);
				};
				Disposed += OnceEventHandler;
				this.Close();
			}
		}

		/// <summary>
		/// Maps a proposed x to a state: -32000 gives Minimized, an x equal to minus
		/// RealWindowBorders.Left gives Maximized, and any other x gives Normal. Example: with a
		/// left border of 8, x = -8 gives Maximized and x = 100 gives Normal.
		/// </summary>
		private FormWindowState GetWindowStateFromWPx(int WPx) {
			int XPosition = WPx;
			if (XPosition == -32000) {
				return FormWindowState.Minimized;
			}
			if (RealWindowBorders.Left != -WPx) {
				return FormWindowState.Normal;
			}
			return FormWindowState.Maximized;
		}

		protected override void OnShown(EventArgs e) {
			// AfterShown is raised before base.OnShown, so it runs ahead of the ordinary Shown
			// subscribers.
			if (_AfterShown != null) {
				_AfterShown(this, this);
			}
			base.OnShown(e);
		}

		[Description("If true, the IWindowParametersCallback.BeforeClosing Event is raised only if FormClosing-Event is not Cancled. If false, it is also raised after a cancled FormClosing-Event")]
		[Category("Kit.WindowServices")]
		public bool EndDockingOnClosedOnly {
			get {
				return _EndDockingOnClosedOnly;
			}
			set {
				_EndDockingOnClosedOnly = value;
			}
		}
		//Default is true!, because this behavior is been like this for a while.
		//We don't want to break the software... but the other behaviour is more correct.
		private bool _EndDockingOnClosedOnly = true;

		protected override void OnFormClosing(FormClosingEventArgs e) {
			try {
				// Validation runs first; if it cancels, neither saving nor BeforeClosing takes
				// place, whatever EndDockingOnClosedOnly holds. Otherwise the Closing handlers
				// run, then saving, and then BeforeClosing unless the close was cancelled and
				// EndDockingOnClosedOnly is true.
				OnValidateOnExit(e);
				if (!e.Cancel) {
					base.OnFormClosing(e);
					OnSaveOnExit(e);
					if (!e.Cancel || (!EndDockingOnClosedOnly)) {
						if (_BeforeClosing != null) {
							_BeforeClosing(this, this);
						}
					}
				}
			} catch (Exception ex) {
				// Mono keeps a form whose closing handler threw marked as closing and ignores every
				// later close: the close is cancelled and the exception goes to the thread's
				// exception handler, as one of the message loop does.
				e.Cancel = true;
				Application.OnThreadException(ex);
			}
		}

		/// <summary>
		/// Windows activates the owner of an active owned window that closes (a count protocol over its cash book),
		/// and the owner's active control takes the focus again. Mono does neither (without a window manager its
		/// Activate changes nothing), so the owner took no keys and a click into it focused nothing.
		/// </summary>
		protected override void OnFormClosed(FormClosedEventArgs e) {
			// Focus is read before base.OnFormClosed runs the Closed handlers.
			bool wasActive = ContainsFocus;
			base.OnFormClosed(e);
			Form owner = Owner;
			if (wasActive && owner != null && owner.Visible) {
				owner.Activate();
				if (owner.ActiveControl != null) {
					owner.ActiveControl.Focus();
				}
			}
		}

		/// <summary>
		/// Set when the form is disabled while it holds the focus, and cleared the next time it is
		/// enabled.
		/// </summary>
		private bool FocusedWhenDisabled;

		/// <summary>
		/// Windows makes the window that is active when a modal dialog opens (a message box, a record window) the dialog's
		/// owner and activates it again when the dialog closes, so that its focused control takes keys again. Mono (without
		/// a window manager) finds no active window, and after the dialog the focus was in no window: the window took no
		/// keys and a click into it focused nothing (the count grid after the count protocol's "Kasse ausgleichen" box; a
		/// list's Neu menu, built when its button takes the focus, after a record window). A window that had the focus when
		/// a dialog disabled it takes it back when the dialog enables it again: the control that had it (inside split
		/// containers the innermost active one, a grid's editing control), not an outer container, whose focus would make
		/// the grid leave and end its edit, which checks a wrong text again and opens the next box inside the closing one.
		/// </summary>
		protected override void OnEnabledChanged(EventArgs e) {
			if (!Enabled) {
				FocusedWhenDisabled = ContainsFocus;
			}
			base.OnEnabledChanged(e);
			if (Enabled && FocusedWhenDisabled) {
				FocusedWhenDisabled = false;
				if (Visible && ActiveControl != null) {
					Activate();
					Control active = ActiveControl;
					// Descends through the ActiveControl chain of nested containers, for example
					// form to SplitContainer to grid, until it reaches a control with no active
					// child.
					while (active is ContainerControl && ((ContainerControl)active).ActiveControl != null) {
						active = ((ContainerControl)active).ActiveControl;
					}
					// A control that already has the focus is left alone, so it gets no extra
					// Leave or Enter.
					if (!active.Focused) {
						active.Focus();
					}
				}
			}
		}

		/// <summary>
		/// Empty hook that runs after the Closing handlers and only if validation did not cancel;
		/// it may still set e.Cancel.
		/// </summary>
		protected virtual void OnSaveOnExit(FormClosingEventArgs e) {
		}

		/// <summary>
		/// Empty hook that runs first when closing; setting e.Cancel stops the close, the save and
		/// BeforeClosing.
		/// </summary>
		protected virtual void OnValidateOnExit(FormClosingEventArgs e) {
		}

		/// <summary>
		/// Cleared while a size or location callback runs, or while WndProc handles a position
		/// change, to stop callbacks re-entering.
		/// </summary>
		private bool DoWindowParameterCallbackLocationAndSize = true;

		protected override void OnSizeChanged(EventArgs e) {
			// The callback is skipped while the flag is false, but base.OnSizeChanged runs in
			// every case, so the SizeChanged event still fires.
			if (_SizeChange != null && DoWindowParameterCallbackLocationAndSize) {
				//*** Dont call EventHandler infinitively:
				DoWindowParameterCallbackLocationAndSize = false;
				_SizeChange(this, this);
				DoWindowParameterCallbackLocationAndSize = true;
			}
			base.OnSizeChanged(e);
		}

		protected override void OnLocationChanged(EventArgs e) {
			if (_LocationChange != null && DoWindowParameterCallbackLocationAndSize) {
				//*** Dont call EventHandler infinitively:
				DoWindowParameterCallbackLocationAndSize = false;
				_LocationChange(this, this);
				DoWindowParameterCallbackLocationAndSize = true;
			}
			base.OnLocationChanged(e);
		}

		protected override void OnVisibleChanged(EventArgs e) {
			// VisibleChange is raised before base.OnVisibleChanged, ahead of the VisibleChanged
			// subscribers.
			if (_VisibleChange != null) {
				_VisibleChange(this, this);
			}
			base.OnVisibleChanged(e);
		}

		protected virtual void OnMaximizingView() {
			if (_MaximizingView != null) {
				_MaximizingView(this, this);
			}
		}

		protected virtual void OnMinimizingView() {
			if (_MinimizingView != null) {
				_MinimizingView(this, this);
			}
		}

		protected virtual void OnNormalizingView() {
			if (_NormalizingView != null) {
				_NormalizingView(this, this);
			}
		}

		#region IWindowParametersCallback Implementations
		public event MainWindowCallback AfterShown {
			add {
				// Removing before adding keeps each delegate registered only once, however often
				// it is added; all eight public events follow this pattern.
				_AfterShown -= value;
				_AfterShown += value;
			}
			remove {
				_AfterShown -= value;
			}
		}

		public event MainWindowCallback BeforeClosing {
			add {
				_BeforeClosing -= value;
				_BeforeClosing += value;
			}
			remove {
				_BeforeClosing -= value;
			}
		}

		public event MainWindowCallback SizeChange {
			add {
				_SizeChange -= value;
				_SizeChange += value;
			}
			remove {
				_SizeChange -= value;
			}
		}

		public event MainWindowCallback LocationChange {
			add {
				_LocationChange -= value;
				_LocationChange += value;
			}
			remove {
				_LocationChange -= value;
			}
		}

		public event MainWindowCallback VisibleChange {
			add {
				_VisibleChange -= value;
				_VisibleChange += value;
			}
			remove {
				_VisibleChange -= value;
			}
		}

		public event MainWindowCallback MaximizingView {
			add {
				_MaximizingView -= value;
				_MaximizingView += value;
			}
			remove {
				_MaximizingView -= value;
			}
		}

		public event MainWindowCallback MinimizingView {
			add {
				_MinimizingView -= value;
				_MinimizingView += value;
			}
			remove {
				_MinimizingView -= value;
			}
		}

		public event MainWindowCallback NormalizingView {
			add {
				_NormalizingView -= value;
				_NormalizingView += value;
			}
			remove {
				_NormalizingView -= value;
			}
		}
		#endregion

		#region Callback Event Storage
		private event MainWindowCallback _AfterShown;
		private event MainWindowCallback _BeforeClosing;
		private event MainWindowCallback _SizeChange;
		private event MainWindowCallback _LocationChange;
		private event MainWindowCallback _VisibleChange;
		private event MainWindowCallback _MaximizingView;
		private event MainWindowCallback _MinimizingView;
		private event MainWindowCallback _NormalizingView;
		#endregion

		#region IWindowParameters Implementations
		Rectangle IWindowParameters.MaximizedBounds {
			get {
				return base.MaximizedBounds;
			}
			set {
				base.MaximizedBounds = value;
			}
		}

		Rectangle IWindowParameters.WorkingArea {
			get {
				// The screen that Screen.FromControl picks for this form, which is the one holding
				// its largest part.
				return Screen.FromControl(this).WorkingArea;
			}
		}

		string IWindowParameters.DisplayDevice {
			get {
				return Screen.FromControl(this).DeviceName;
			}
		}

		bool IWindowParameters.Focus() {
			// Pumps pending messages, queues a second Focus behind them, pumps again so that the
			// queued Focus can run, and then focuses synchronously, returning that result.
			Application.DoEvents();
			BeginInvoke(new BoolInvoker(Focus));
			Application.DoEvents();
			return Focus();
		}

		void IWindowParameters.Activate() {
			Application.DoEvents();
			// Uses the same pump, queue and direct-call sequence as Focus, applied to
			// Form.Activate.
			this.BeginInvoke(new ThreadStart(base.Activate));
			Application.DoEvents();
			base.Activate();
		}

		bool IWindowParameters.Visible {
			get {
				return base.Visible;
			}
			set {
				base.Visible = value;
			}
		}

		int IWindowParameters.Top {
			get {
				return base.Top;
			}
			set {
				base.Top = value;
			}
		}

		int IWindowParameters.Left {
			get {
				return base.Left;
			}
			set {
				base.Left = value;
			}
		}

		int IWindowParameters.Width {
			get {
				return base.Width;
			}
			set {
				base.Width = value;
			}
		}

		int IWindowParameters.Height {
			get {
				return base.Height;
			}
			set {
				base.Height = value;
			}
		}

		Point IWindowParameters.Location {
			get {
				return base.Location;
			}
			set {
				base.Location = value;
			}
		}

		Size IWindowParameters.Size {
			get {
				return base.Size;
			}
			set {
				base.Size = value;
			}
		}

		Rectangle IWindowParameters.Bounds {
			get { return base.Bounds; }
			set { base.Bounds = value; }
		}

		FormWindowState IWindowParameters.WindowState {
			get {
				return base.WindowState;
			}
			set {
				base.WindowState = value;
			}
		}

		FormStartPosition IWindowParameters.StartPosition {
			get {
				return base.StartPosition;
			}
			set {
				base.StartPosition = value;
			}
		}

		double IWindowParameters.Opacity {
			get {
				return base.Opacity;
			}
			set {
				base.Opacity = value;
			}
		}


		void IWindowParameters.SuspendLayout() {
			base.SuspendLayout();
		}

		void IWindowParameters.ResumeLayout() {
			base.ResumeLayout();
		}

		void IWindowParameters.BringToFront() {
			base.BringToFront();
		}

		void IWindowParameters.SendToBack() {
			base.SendToBack();
		}

		/// <summary>
		/// Gives Focus a delegate type so that it can be passed to BeginInvoke.
		/// </summary>
		private delegate bool BoolInvoker();

		#endregion

		#region IWindowNotify Member

		/// <summary>
		/// Reports that the message was not handled; derived windows can override this.
		/// </summary>
		public virtual bool NotifyWindow(string MessageId) {
			return false;
		}

		public virtual bool NotifyWindow(string MessageId, params object[] Params) {
			switch (MessageId) {
				case "DockingNotify":
					// DockingNotify needs exactly three values: a bool drag state, an int dock
					// style and a bool highlight. A wrong count or type returns false and plays
					// nothing.
					if (Params.Length != 3) {
						return false;
					}
					if (!(Params[0] is bool)) {
						return false;
					}
					if (!(Params[1] is int)) {
						return false;
					}
					if (!(Params[2] is bool)) {
						return false;
					}
					bool DragState = (bool) Params[0];
					KitDockStyle Dock = (KitDockStyle) Params[1];
					bool Highlight = (bool) Params[2];
					if (DragState) {
						// Beeps only while a drag is in progress and the target is highlighted;
						// the call still returns true otherwise.
						if (Highlight) {
							System.Media.SystemSounds.Beep.Play();
						}
					}
					return true;
			}
			return false;
		}

		#endregion

		#region Designer Generated Code
		private void InitializeComponent() {
			this.SuspendLayout();
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
			this.ClientSize = new System.Drawing.Size(292, 266);
			this.Name = "KitWindow";
			this.ShowInTaskbar = false;
			this.ResumeLayout(false);
		}
		#endregion

		#region Control Rendering
		/// <summary>
		/// Nesting depth of SuspendUnfocusRendering calls; WndProc uses the silent path only while
		/// this count is above zero.
		/// </summary>
		int SuspendCount_UnfocusRendering;
		IWin32Window SuspendOwner_UnfocusRendering = null;

		void ISuppressUnFocusRendering.SuspendUnfocusRendering() {
			((ISuppressUnFocusRendering) this).SuspendUnfocusRendering(null);
		}

		void ISuppressUnFocusRendering.SuspendUnfocusRendering(IWin32Window HWndOwner) {
			SuspendCount_UnfocusRendering++;
			// Each call replaces the owner, so with nested calls the most recent owner applies.
			SuspendOwner_UnfocusRendering = HWndOwner;
		}

		void ISuppressUnFocusRendering.ResumeUnfocusRendering() {
			SuspendCount_UnfocusRendering--;
			// The owner is cleared once the count falls back to zero or below.
			if (SuspendCount_UnfocusRendering <= 0) {//*** should be always true ;)
				SuspendOwner_UnfocusRendering = null;
			}
		}
		#endregion

		#region Showmodal with Message Filter
		/// <summary>
		/// Application-wide filter that swallows mouse messages sent to the target window, or to
		/// any control whose form is the target. The handle is read on the first mouse message; if
		/// reading it throws, Handle stays zero and the read is retried on the next message.
		/// Filters are equal when they share a target reference.
		/// </summary>
		public sealed class ClickMessageFilter:IMessageFilter {
			private IWin32Window HandleOwner;
			private IntPtr Handle = IntPtr.Zero;
			private Control Ctrl;
			public ClickMessageFilter(IWin32Window TargetWindow) {
				HandleOwner = TargetWindow;
			}
			public bool PreFilterMessage(ref Message m) {
				WindowsMessages MessageType = (WindowsMessages) m.Msg;
				if (MessageType == WindowsMessages.WM_MOUSEACTIVATE || MessageType == WindowsMessages.WM_NCMOUSEMOVE || MessageType == WindowsMessages.WM_NCLBUTTONDOWN || MessageType == WindowsMessages.WM_NCLBUTTONUP || MessageType == WindowsMessages.WM_NCLBUTTONDBLCLK || MessageType == WindowsMessages.WM_NCRBUTTONDOWN || MessageType == WindowsMessages.WM_NCRBUTTONUP || MessageType == WindowsMessages.WM_NCRBUTTONDBLCLK || MessageType == WindowsMessages.WM_NCMBUTTONDOWN || MessageType == WindowsMessages.WM_NCMBUTTONUP || MessageType == WindowsMessages.WM_NCMBUTTONDBLCLK || MessageType == WindowsMessages.WM_MOUSEFIRST || MessageType == WindowsMessages.WM_LBUTTONDOWN || MessageType == WindowsMessages.WM_LBUTTONUP || MessageType == WindowsMessages.WM_LBUTTONDBLCLK || MessageType == WindowsMessages.WM_RBUTTONDOWN || MessageType == WindowsMessages.WM_RBUTTONUP || MessageType == WindowsMessages.WM_RBUTTONDBLCLK || MessageType == WindowsMessages.WM_MBUTTONDOWN || MessageType == WindowsMessages.WM_MBUTTONUP || MessageType == WindowsMessages.WM_MBUTTONDBLCLK || MessageType == WindowsMessages.WM_MOUSELAST || MessageType == WindowsMessages.WM_XBUTTONDOWN || MessageType == WindowsMessages.WM_XBUTTONUP || MessageType == WindowsMessages.WM_XBUTTONDBLCLK || MessageType == WindowsMessages.WM_NCMOUSEHOVER || MessageType == WindowsMessages.WM_MOUSEHOVER || MessageType == WindowsMessages.WM_NCMOUSELEAVE || MessageType == WindowsMessages.WM_MOUSELEAVE) {
					if (Handle == IntPtr.Zero) {
						try {
							Handle = HandleOwner.Handle;
							Ctrl = Control.FromHandle(Handle);
						} catch {
							Ctrl = null;
						}
					}
					if (m.HWnd == Handle) {
						return true;
					}
					if (Ctrl != null) {
						Control ForeignCtrl = Control.FromHandle(m.HWnd);
						if (ForeignCtrl != null) {
							if (Ctrl.Equals(ForeignCtrl.FindForm())) {
								return true;
							}
						}
					}
				}
				return false;
			}
			public override bool Equals(object obj) {
				ClickMessageFilter Cmp = obj as ClickMessageFilter;
				if (Cmp == null) {
					return false;
				}
				return HandleOwner == Cmp.HandleOwner && GetType() == Cmp.GetType();
			}
			public override int GetHashCode() {
				return HandleOwner.GetHashCode() ^ GetType().GetHashCode();
			}
		}
		/// <summary>
		/// Swallows key-down, key-up and WM_KEYLAST messages, but only those addressed exactly to
		/// the target window's handle; messages to its child controls pass through.
		/// </summary>
		public sealed class KeyMessageFilter:IMessageFilter {
			IWin32Window HandleOwner;
			IntPtr Handle = IntPtr.Zero;
			public KeyMessageFilter(IWin32Window TargetWindow) {
				HandleOwner = TargetWindow;
			}
			public bool PreFilterMessage(ref Message m) {
				WindowsMessages MessageType = (WindowsMessages) m.Msg;
				if (MessageType == WindowsMessages.WM_KEYDOWN || MessageType == WindowsMessages.WM_KEYUP || MessageType == WindowsMessages.WM_KEYLAST) {
					if (Handle == IntPtr.Zero) {
						try {
							Handle = HandleOwner.Handle;
						} catch {
						}
					}
					if (m.HWnd == Handle) {
						return true;
					}
				}
				return false;
			}
			public override bool Equals(object obj) {
				KeyMessageFilter Cmp = obj as KeyMessageFilter;
				if (Cmp == null) {
					return false;
				}
				return HandleOwner == Cmp.HandleOwner && GetType() == Cmp.GetType();
			}
			public override int GetHashCode() {
				return HandleOwner.GetHashCode() ^ GetType().GetHashCode();
			}
		}
		int SuspendCount_Clicks;
		IWin32Window SuspendOwner_Clicks;
		ClickMessageFilter ClickFilter;
		int SuspendCount_Keys;
		IWin32Window SuspendOwner_Keys;
		KeyMessageFilter KeyFilter;


		public void SupressClicks() {
			// With no argument, clicks sent to this window itself are suppressed.
			SupressClicks(this);
		}
		public void SupressClicks(IWin32Window HWndOwner) {
			SuspendCount_Clicks++;
			// A new filter is built only when the owner is null, or its handle differs from the
			// current one; repeating the same owner only raises the count. Example: Supress(a)
			// twice gives one filter and a count of 2, and it takes two AllowClicks calls to
			// remove the filter. Calling Supress(b) after Supress(a) replaces a's filter with one
			// for b.
			if (HWndOwner == null || SuspendOwner_Clicks == null || HWndOwner.Handle != SuspendOwner_Clicks.Handle) {
				SuspendOwner_Clicks = HWndOwner;
				if (ClickFilter != null) {
					Application.RemoveMessageFilter(ClickFilter);
					ClickFilter = null;
				}
				if (HWndOwner != null) {
					// If creating or adding the filter throws, ClickFilter stays null while the
					// count is still raised, so the matching AllowClicks is still needed.
					try {
						ClickFilter = new ClickMessageFilter(HWndOwner);
						Application.AddMessageFilter(ClickFilter);
					} catch {
					}
				}
			}
		}

		public void AllowClicks() {
			// Removes the filter and the owner only when the count reaches zero; earlier calls
			// just lower the count.
			SuspendCount_Clicks--;
			if (SuspendCount_Clicks <= 0) {
				SuspendOwner_Clicks = null;
				if (ClickFilter != null) {
					Application.RemoveMessageFilter(ClickFilter);
					ClickFilter = null;
				}
			}
		}
		public void SupressKeys() {
			SupressKeys(this);
		}
		public void SupressKeys(IWin32Window HWndOwner) {
			SuspendCount_Keys++;
			// Follows the same rules as SupressClicks: the filter is rebuilt only for a different
			// or null owner, and every call raises the count.
			if (HWndOwner == null || SuspendOwner_Keys == null || HWndOwner.Handle != SuspendOwner_Keys.Handle) {
				SuspendOwner_Keys = HWndOwner;
				if (KeyFilter != null) {
					Application.RemoveMessageFilter(KeyFilter);
					KeyFilter = null;
				}
				if (HWndOwner != null) {
					try {
						KeyFilter = new KeyMessageFilter(HWndOwner);
						Application.AddMessageFilter(KeyFilter);
					} catch {
					}
				}
			}
		}
		public void AllowKeys() {
			// Removes the key filter once the count reaches zero, the same way AllowClicks does.
			SuspendCount_Keys--;
			if (SuspendCount_Keys <= 0) {
				SuspendOwner_Keys = null;
				if (KeyFilter != null) {
					Application.RemoveMessageFilter(KeyFilter);
					KeyFilter = null;
				}
			}
		}


		#endregion
	}
}
