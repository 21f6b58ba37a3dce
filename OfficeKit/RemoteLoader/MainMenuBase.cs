/*
 * Runs the main menu window on the calling thread and reports its lifecycle as a plugin state. On
 * its first call, Start runs a message loop with MainMenuContext. After a short starter delay,
 * that context either exits when the thread has no OfficeKitPrincipal, or shows the form modally
 * in a loop and shows it again after errors the user does not abort. The state left by that loop
 * decides, in the context's ThreadExit handler, whether to exit the application, dispose the form,
 * or first run a cleanup loop. The form raises PluginStateChanged on each actual change of
 * PluginState.
 */
namespace IxvoTia.OfficeKit.RemoteLoader
{
	using System;
	using System.ComponentModel;
	using System.Diagnostics;
	using System.Drawing;
	using System.Windows.Forms;
	using System.Threading;
	using System.Security.Principal;
	using static IxvoTia.OfficeKit.Logon.PrincipalAccess;
	using IxvoTia.OfficeKit.ErrorHandling;
	using IxvoTia.OfficeKit.Plugin.HandlingInterfaces;
	using IxvoTia.OfficeKit.Plugin.PluginInterfaces;
	using IxvoTia.OfficeKit.Krypton.Toolkit;
	using IxvoTia.OfficeKit.Shared.GUIBase.Helpers;
	using IxvoTia.OfficeKit.GUIBase.BaseForms;

	public class MainMenuBase: Wo5MainWindow, IMainMenu {
		
		#region STA-Machinery
		/// <summary>
		/// Application context that owns the form's show loop and decides what happens when its
		/// thread exits.
		/// </summary>
		private sealed class MainMenuContext: ApplicationContext {
			/// <summary>
			/// Running (16) and ReRunning (17) share bit 16, which keeps the show loop in
			/// ShowWindow going; the Exiting values from 33 to 35 are exit reasons.
			/// </summary>
			private enum State {
				None = 0,
				ExitProcess_ReRunMessageLoop = 1,
				Running = 16,
				ReRunning = Running + 1,
				Exiting = 32,
				Exiting_UserClosing = Exiting + 1,
				Exiting_PrincipalMissing = Exiting + 2,
				Exiting_ErrorTerminated = Exiting + 3,
			}

			private const int DelayInMS = 10;
			private State ContextState;
			private IMainMenu MainMenuForm;
			private OfficeKitPrincipal Principal;
			/// <summary>
			/// Starts signaled, so a ThreadExit on the missing-principal path, where ShowWindow
			/// never runs, does not block.
			/// </summary>
			ManualResetEvent ExitCoordination = new ManualResetEvent(true);

			public MainMenuContext(IMainMenu MainMenuForm) {
				this.MainMenuForm = MainMenuForm;
				// Kept so ShowWindow can put the principal back on the thread before each
				// ShowDialog.
				this.Principal = Thread.CurrentPrincipal as OfficeKitPrincipal;

				//Context-Control: wir warten auf das ThreadExit-Event..
				ThreadExit += new EventHandler(this.MainMenuContext_ThreadExit);

				//..wenn kein Principal vorhanden ist: Exit..
				//..sonst: ein kurzes Delay, und danach fortsetzen..
				MainMenuStarter Starter = new MainMenuStarter(DelayInMS);
				// With no principal, the starter's timeout only ends the thread, with
				// Exiting_PrincipalMissing as the exit reason.
				if (this.Principal == null) {
					Starter.Timeout += new MainMenuStarter.TimeoutDelegate(this.ExitOfficeKit);
					Starter.State = State.Exiting_PrincipalMissing;
				} else {
					Starter.Timeout += new MainMenuStarter.TimeoutDelegate(this.ShowWindow);
					Starter.State = null;
				}
				Starter.Show();
			}

			protected override void Dispose(bool disposing) {
				if (disposing) {
					this.ExitCoordination.Close();
				}
				base.Dispose(disposing);
			}
			
			//Dieser Event-Handler kontrolliert die zeitliche Koordination des Threads.
			private void MainMenuContext_ThreadExit(object sender, EventArgs e) {
				// Waits until ShowWindow's finally sets the event, so the state read below is the
				// final one from the loop.
				this.ExitCoordination.WaitOne();
				// Example: after an Abort answer to an error, the state is
				// Exiting_ErrorTerminated, so a cleanup loop runs first and the form is then
				// disposed as for a user close.
				switch (this.ContextState) { 
				case State.None:
					Application.Exit();
					break;
				case State.ExitProcess_ReRunMessageLoop:
					//Ran combined with CleanupReRun!
					break;
				case State.Running:
					Application.Exit();
					break;
				case State.ReRunning:
					Application.Exit();
					break;
				case State.Exiting_UserClosing:
					this.MainMenuForm.Dispose();
					break;
				case State.Exiting_PrincipalMissing:
					this.MainMenuForm.Dispose();
					break;
				case State.Exiting_ErrorTerminated:
					this.CleanupReRun();
					goto case State.Exiting_UserClosing;
				default:
					Application.Exit();
					break;
				} 
			}

			// Auf Grund von eventuell noch nicht geschlossenen Dialogen, muß der Dialog nochmals innerhalb eines MessageLoops zum Schließen aufgefordert werden.
			private void CleanupReRun() {
				// While the nested loop runs, a ThreadExit handled here falls into the empty case;
				// the old state is restored afterwards whatever happens.
				State oldState = this.ContextState;
				try {
					this.ContextState = State.ExitProcess_ReRunMessageLoop;
					((MainMenuBase) this.MainMenuForm).CleanupReRun = true;
					Application.Run(((Form) this.MainMenuForm));
				} catch { 
				} finally {
					this.ContextState = oldState;
				}
			}
			
			//Dieser Event-Handler zeigt das Fenster an..
			private void ShowWindow(object dummy) {
				if (this.t != null) {
					this.t.Dispose();
					this.t = null;
				}

				Form MainMenuFormAsForm = ((Form) this.MainMenuForm);

				// Blocks the ThreadExit handler until the loop below has finished.
				this.ExitCoordination.Reset();
				this.ContextState = State.Running;
				try {
					// Bit test: 16 & 16 and 17 & 16 both give 16 and keep looping, while 33 & 16
					// is 0 and stops the loop.
					while ((this.ContextState & State.Running) == State.Running) {
						try { 
							Trace.WriteLineIf(Loader.PublicTrace.TraceVerbose, "Ensure OfficeKitPrincipal", "MainMenuContext");
							// Restores the captured principal if it was replaced on this thread
							// since the last pass.
							if (!(Thread.CurrentPrincipal is OfficeKitPrincipal)) {
								Thread.CurrentPrincipal = this.Principal;
							}
							
							Trace.WriteLineIf(Loader.PublicTrace.TraceVerbose, "MainMenuForm.ShowDialog()", "MainMenuContext");
							((MainMenuBase) this.MainMenuForm).ShowDialog();
							
							// A normal return from ShowDialog ends the loop as a user close.
							this.ContextState = State.Exiting_UserClosing;
						} catch (ErrorHandler.FatalAppDomainErrorException) {
							this.ContextState = State.Exiting_ErrorTerminated;
						} catch (ErrorHandler.FatalPluginErrorException) {
							this.ContextState = State.Exiting_ErrorTerminated;
						} catch (ErrorHandler.ForceShutDownException) {
							// Tries three ever harsher teardown steps, each only while the form is
							// still undisposed and each ignoring its exceptions, then treats the
							// result like a user close.
							if (!((MainMenuBase) this.MainMenuForm).IsDisposed) {
								try {
									((MainMenuBase)this.MainMenuForm).OnFormClosing(new FormClosingEventArgs(CloseReason.TaskManagerClosing, false));
									((MainMenuBase) this.MainMenuForm).End();
								} catch {
								}
							}
							if (!((MainMenuBase) this.MainMenuForm).IsDisposed) {
								try {
									((MainMenuBase) this.MainMenuForm).Dispose();
								} catch {
								}
							}
							if (!((MainMenuBase) this.MainMenuForm).IsDisposed) {
								try {
									((MainMenuBase) this.MainMenuForm).FatalPluginErrorDispose();
								} catch {
								}
							}
							this.ContextState = State.Exiting_UserClosing;
						} catch (Exception ex) {
							// Abort ends the loop; any other answer sets ReRunning, so the dialog
							// is shown again.
							if (ErrorHandler.ShowError(ex, "MainMenu-Context") == ErrorHandler.ErrorHandlingResults.Abort) {
								this.ContextState = State.Exiting_ErrorTerminated;
							} else {
								this.ContextState = State.ReRunning;
							}
						} finally {
							Trace.WriteLineIf(Loader.PublicTrace.TraceVerbose, "Exit-MainMenuForm.ShowDialog()->" + this.ContextState, "MainMenuContext");
						}
					}
				} catch {
					// Anything escaping the inner handlers counts as an error exit.
					this.ContextState = State.Exiting_ErrorTerminated;
				} finally {
					// Set before ExitThread, so the ThreadExit handler that waits on this event
					// can read the final state.
					this.ExitCoordination.Set();
					ExitThread();
				}
			}

			private void ExitOfficeKit(object State) {
				if (this.t != null) {
					this.t.Dispose();
					this.t = null;
				}
				Form MainMenuFormAsForm = ((Form) this.MainMenuForm);
				// Called off the form's thread, it re-posts itself to that thread with the same
				// state and returns.
				if (MainMenuFormAsForm.InvokeRequired) {
					MainMenuFormAsForm.BeginInvoke(new System.Threading.TimerCallback(this.ExitOfficeKit), new object[] { State });
				} else {
					// The boxed argument must be a State value set by the starter.
					this.ContextState = (State) State;
					ExitThread();
				}
			}

			private System.Threading.Timer t;
		}
#endregion
		
		private IContainer components;
		
		private MenuPluginClickHandler _MenuPluginClick;
		protected PluginHostInfo.MenuEntryInfo[] CtorMenuEntries;
		
		/// <summary>
		/// Set only by the context's cleanup loop; it makes OnVisibleChanged close the form instead
		/// of doing normal visibility handling.
		/// </summary>
		protected bool CleanupReRun;
		/// <summary>
		/// Cleared by Menu_Init on the first OnShown; until then, Start runs the full message loop.
		/// </summary>
		protected bool firstStart = true;

		protected override void Dispose(bool disposing) {
			if (disposing && (this.components != null)) {
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}
		

		/// <summary>
		/// Styles the header group's colors, borders, padding and fonts, blanks all bar button
		/// texts and sets the client size, inside init and layout brackets so everything lands in
		/// one layout pass.
		/// </summary>
		private void InitializeComponent() {
			((ISupportInitialize) (this.OkHeaderGroupMain)).BeginInit();
			((ISupportInitialize) (this.OkHeaderGroupMain.Panel)).BeginInit();
			this.OkHeaderGroupMain.Panel.SuspendLayout();
			this.OkHeaderGroupMain.SuspendLayout();
			((ISupportInitialize) (this.OkPanelButtonBar)).BeginInit();
			this.OkPanelButtonBar.SuspendLayout();
			base.SuspendLayout();
			((IxvoTia.OfficeKit.Krypton.Toolkit.PaletteDoubleRedirect) (this.OkHeaderGroupMain.StateCommon)).Back.Color1 = Color.FromArgb(0xed, 0xed, 0xed);
			((IxvoTia.OfficeKit.Krypton.Toolkit.PaletteDoubleRedirect) (this.OkHeaderGroupMain.StateCommon)).Back.ColorStyle = PaletteColorStyle.Solid;
			((IxvoTia.OfficeKit.Krypton.Toolkit.PaletteDoubleRedirect) (this.OkHeaderGroupMain.StateCommon)).Back.ImageStyle = PaletteImageStyle.Normal;
			((IxvoTia.OfficeKit.Krypton.Toolkit.PaletteDoubleRedirect) (this.OkHeaderGroupMain.StateCommon)).Border.DrawBorders = PaletteDrawBorders.None;
			((IxvoTia.OfficeKit.Krypton.Toolkit.PaletteDoubleRedirect) (this.OkHeaderGroupMain.StateCommon)).Border.ImageStyle = PaletteImageStyle.Normal;
			((IxvoTia.OfficeKit.Krypton.Toolkit.PaletteDoubleRedirect) (this.OkHeaderGroupMain.StateCommon)).Border.Width = 1;
			((IxvoTia.OfficeKit.Krypton.Toolkit.PaletteTripleRedirect) (this.OkHeaderGroupMain.StateCommon.HeaderPrimary)).Border.DrawBorders = PaletteDrawBorders.None;
			((IxvoTia.OfficeKit.Krypton.Toolkit.PaletteTripleRedirect) (this.OkHeaderGroupMain.StateCommon.HeaderPrimary)).Border.ImageStyle = PaletteImageStyle.Normal;
			((IxvoTia.OfficeKit.Krypton.Toolkit.PaletteTripleRedirect) (this.OkHeaderGroupMain.StateCommon.HeaderPrimary)).Border.Width = 1;
			((IxvoTia.OfficeKit.Krypton.Toolkit.PaletteTripleRedirect) (this.OkHeaderGroupMain.StateCommon.HeaderPrimary)).Content.LongText.Color1 = Color.WhiteSmoke;
			((IxvoTia.OfficeKit.Krypton.Toolkit.PaletteTripleRedirect) (this.OkHeaderGroupMain.StateCommon.HeaderPrimary)).Content.LongText.ColorStyle = PaletteColorStyle.Solid;
			((IxvoTia.OfficeKit.Krypton.Toolkit.PaletteTripleRedirect) (this.OkHeaderGroupMain.StateCommon.HeaderPrimary)).Content.LongText.ImageStyle = PaletteImageStyle.Normal;
			((IxvoTia.OfficeKit.Krypton.Toolkit.PaletteTripleRedirect) (this.OkHeaderGroupMain.StateCommon.HeaderPrimary)).Content.LongText.Trim = PaletteTextTrim.NoTextTrim;
			((IxvoTia.OfficeKit.Krypton.Toolkit.PaletteTripleRedirect) (this.OkHeaderGroupMain.StateCommon.HeaderPrimary)).Content.Padding = new System.Windows.Forms.Padding(-1, 7, -1, 5);
			((IxvoTia.OfficeKit.Krypton.Toolkit.PaletteTripleRedirect) (this.OkHeaderGroupMain.StateCommon.HeaderPrimary)).Content.ShortText.Color1 = Color.White;
			((IxvoTia.OfficeKit.Krypton.Toolkit.PaletteTripleRedirect) (this.OkHeaderGroupMain.StateCommon.HeaderPrimary)).Content.ShortText.Font = new Font("Microsoft Sans Serif", 15.75F);
			((IxvoTia.OfficeKit.Krypton.Toolkit.PaletteTripleRedirect) (this.OkHeaderGroupMain.StateCommon.HeaderPrimary)).Content.ShortText.ImageStyle = PaletteImageStyle.Normal;
			((IxvoTia.OfficeKit.Krypton.Toolkit.PaletteTripleRedirect) (this.OkHeaderGroupMain.StateCommon.HeaderPrimary)).Content.ShortText.Trim = PaletteTextTrim.NoTextTrim;
			((IxvoTia.OfficeKit.Krypton.Toolkit.PaletteDouble) (this.OkHeaderGroupMain.StateNormal)).Border.DrawBorders = PaletteDrawBorders.None;
			((IxvoTia.OfficeKit.Krypton.Toolkit.PaletteDouble) (this.OkHeaderGroupMain.StateNormal)).Border.ImageStyle = PaletteImageStyle.Normal;
			((IxvoTia.OfficeKit.Krypton.Toolkit.PaletteTriple) (this.OkHeaderGroupMain.StateNormal.HeaderPrimary)).Border.DrawBorders = PaletteDrawBorders.None;
			((IxvoTia.OfficeKit.Krypton.Toolkit.PaletteTriple) (this.OkHeaderGroupMain.StateNormal.HeaderPrimary)).Border.ImageStyle = PaletteImageStyle.Normal;
			((HeaderValuesBase) (this.OkHeaderGroupMain.ValuesPrimary)).Description = "12.02.2008";
			((HeaderValuesBase) (this.OkHeaderGroupMain.ValuesPrimary)).Heading = "... PluginTitle";
			((HeaderValuesBase) (this.OkHeaderGroupMain.ValuesPrimary)).Image = null;
			((HeaderValuesBase) (this.OkHeaderGroupMain.ValuesSecondary)).Heading = "";
			this.OkButtonSortSplit.Values.Text = "";
			this.OkButtonCancel.Values.Text = "";
			this.OkButtonOK.Values.Text = "";
			this.OkButtonOKSplit.Values.Text = "";
			this.OkButtonSettings.Values.Text = "";
			this.OkButtonFilterSplit.Values.Text = "";
			this.OkButtonPrintSplit.Values.Text = "";
			this.OkButtonNewSplit.Values.Text = "";
			this.OkButtonPrint.Values.Text = "";
			this.OkButtonDelete.Values.Text = "";
			this.OkButtonEdit.Values.Text = "";
			this.OkButtonNew.Values.Text = "";
			this.OkButtonClose.Values.Text = "";
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
			this.ClientSize = new System.Drawing.Size(1014, 729);
			base.Name = "MainMenuBase";
			((ISupportInitialize) (this.OkHeaderGroupMain.Panel)).EndInit();
			this.OkHeaderGroupMain.Panel.ResumeLayout(false);
			this.OkHeaderGroupMain.Panel.PerformLayout();
			((ISupportInitialize) (this.OkHeaderGroupMain)).EndInit();
			this.OkHeaderGroupMain.ResumeLayout(false);
			((ISupportInitialize) (this.OkPanelButtonBar)).EndInit();
			this.OkPanelButtonBar.ResumeLayout(false);
			base.ResumeLayout(false);
		}

		#region ctor_Start
		private State _PluginState = State.NotAvailable;

		protected MainMenuBase(): base() {
			this.InitializeComponent();
			// Closing moves the state to Off and disposal to NotAvailable.
			this.FormClosed += new FormClosedEventHandler(this.Menu_FormClosed);
			this.Disposed += new EventHandler(this.Menu_Disposed);
		}
		
		/// <summary>
		/// The entries are kept until Initialize passes them to BuildPluginMenu.
		/// </summary>
		public MainMenuBase(PluginHostInfo.MenuEntryInfo[] MenuEntries): this() {
			this.CtorMenuEntries = MenuEntries;
		}

		private void Menu_Disposed(object sender, EventArgs e) {
			this.PluginState = State.NotAvailable;
		}

		private void Menu_FormClosed(object sender, FormClosedEventArgs e) {
			this.PluginState = State.Off;
		}

#region OnVisibleChanged..

		/// <summary>
		/// Derived classes override OnVisibleChanged_Overrides, so this cleanup bypass stays in
		/// effect; in cleanup mode, the base handler and the VisibleChanged event are skipped.
		/// </summary>
		protected override void OnVisibleChanged(EventArgs e) {
			if (this.CleanupReRun) {
				this.End();
			} else {
				this.OnVisibleChanged_Overrides(e);
			}
		}

		protected virtual void OnVisibleChanged_Overrides(EventArgs e) {
			base.OnVisibleChanged(e);
		}
#endregion OnVisibleChanged..
		
#region BuildPluginMenu..

		protected virtual void BuildPluginMenu(PluginHostInfo.MenuEntryInfo[] MenuEntries) { 
		}
		
		protected virtual void OnPluginRequest(int PluginId) {
			// Blocks re-entry while a click handler is still running, for example a second menu
			// click.
			if (this.ModalPluginOpened) {
				return;
			}
			
			this.ModalPluginOpened = true;
			try {
				if (this._MenuPluginClick != null) {
					this._MenuPluginClick(this, new PluginIdEventArgs(PluginId));
				}
			} finally {
				this.ModalPluginOpened = false;
				// Makes the menu visible again if the handler left it hidden and the form is still
				// alive.
				if (!this.IsDisposed && !this.Disposing && !this.Visible) {
					this.Visible = true;
				}
			}
		}
#endregion BuildPluginMenu..

#region IMainMenu-Implementation	
		public event MenuPluginClickHandler MenuPluginClick {
			add { this._MenuPluginClick += value; }
			remove { this._MenuPluginClick -= value; }
		}
		#endregion IMainMenu-Implementation
		


#region IPlugin
		Type IPlugin.PluginType {
			get {return typeof(IMainMenu);}
		}

		protected override void Initialize() {
			base.Initialize();
			// Only a first initialization, from NotAvailable, ends in Starting; otherwise the
			// state goes to Starting and back, for example Off, then Starting, then Off, with two
			// change events.
			State oldState=this.PluginState;
			this.PluginState = State.Starting;
			if (oldState!=State.NotAvailable) this.PluginState = oldState;
			this.BuildPluginMenu(this.CtorMenuEntries);
		}

		public void Start() {
			if (this.firstStart) {
				// Stops main window handling when the form closes; Menu_Exit then unsubscribes
				// itself.
				this.FormClosed += new FormClosedEventHandler(this.Menu_Exit);
				Trace.WriteLineIf(Loader.PublicTrace.TraceVerbose, "Start OfficeKit-Application within Manager", "MainMenuBase");
				Exception eE = null;
				try {
					// Blocks until the context's thread exits; an exception is logged in finally
					// and rethrown.
					Application.Run(new MainMenuContext(this));
				} catch (Exception e) {
					eE = e;
					throw;
				} finally {
					// Format slots are {0} newline, {1} type name, {3} target site and {2}
					// message.
					Trace.WriteLineIf(Loader.PublicTrace.TraceVerbose, (eE == null) ? "OfficeKit-Application ended!" : string.Format("OfficeKit-Application ended with Exception:{0}{1} at {3}{0}{2}", Environment.NewLine, eE.GetType().Name, eE.Message, eE.TargetSite), "MainMenuBase");
				}
			} else {
				// Later calls only show the existing form again.
				this.Visible = true;
				this.PluginState = State.Running;
			}
		}

		protected override void OnShown(EventArgs e) {
			if (this.DesignMode) {
				base.OnShown(e);
				return;
			}
			// Starts main window handling on the first showing only.
			this.Menu_Init(this, EventArgs.Empty);
			base.OnShown(e);
			// When a derived class returns true, OnShown leaves PluginState unchanged.
			if (!this.UsesLateActivation) {
				this.PluginState = State.Running;
			}
		}

		[Browsable(false)]
		protected virtual bool UsesLateActivation {
			get { return false; }
		}		

		private void Menu_Exit(object sender, FormClosedEventArgs e) {
			this.MainWindowHandling(KitMainWindow.MainWindowHandlingCommand.Stop);
			this.FormClosed -= new FormClosedEventHandler(this.Menu_Exit);
		}

		private void Menu_Init(object sender, EventArgs e) {
			if (this.firstStart) {
				this.MainWindowHandling(KitMainWindow.MainWindowHandlingCommand.Start);
			}
			this.firstStart = false;
		}

		public void Pause() {
			// Hiding keeps the form alive; only the state moves to Closing.
			this.Hide();
			this.PluginState = State.Closing;
		}

		public void End() {
			// Close already sets Off through Menu_FormClosed, so this second assignment raises no
			// event unless the close was cancelled.
			this.Close();
			this.PluginState = State.Off;
		}

		public State PluginState {
			get { return this._PluginState; }
			private set {
				// Assigning the current value again raises no event.
				if (value != this._PluginState) {
					State oldState=this._PluginState;
					this._PluginState=value;
					this.OnPluginStateChanged(oldState, value);
				}
			}
		}

		private void OnPluginStateChanged(State oldState, State newState) {
			if (this._PluginStateChanged != null) this._PluginStateChanged(this, new PluginStateChangedEventArgs(oldState, newState));
		}

		private PluginStateChangedHandler _PluginStateChanged;
		public event PluginStateChangedHandler PluginStateChanged {
			add {this._PluginStateChanged += value;}
			remove {this._PluginStateChanged -= value;}
		}

		public RemoteEventHandler AddStateChangedEventHandler() {
			return AddRemoteEventHandler("PluginStateChanged");
		}
		
		public bool RemoveStateChangedEventHandler(RemoteEventHandler Handler) {
			return this.RemoveRemoteEventHandler("PluginStateChanged", Handler);
		}
				
		public bool TrySetDisposeOnEnd(bool DisposePlugin) {
			// Dispose-on-end is fixed: requests to change it always fail and DisposePluginOnEnd
			// always returns true.
			return false;
		}

		public bool DisposePluginOnEnd {
			get {return true;}
		}

		public RemoteEventHandler GetRemoteEventHandler() {
			return new RemoteEventHandler();
		}
		
		public RemoteEventHandler AddRemoteEventHandler(string EventName) {
			// Event subscription is by event name, as AddStateChangedEventHandler does for
			// PluginStateChanged.
			return RemoteEventHandler.AddHandler(this, EventName);
		}
		
		public bool RemoveRemoteEventHandler(string EventName, RemoteEventHandler Handler) {
			return RemoteEventHandler.RemoveHandler(this, EventName, Handler);
		}
#endregion IPlugin

#endregion ctor_Start

	}
}
