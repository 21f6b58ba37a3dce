/*
 * Shows a progress window for a long-running operation, with optional panels for the current
 * action, a log, a main and a sub progress bar, and an abort button. The window height is rebuilt
 * from whichever panels are switched on. The constructor chooses how the window appears: on the
 * current thread, at once, after a timer delay, or minimized after a delay. Calls from other
 * threads are marshaled to the window's thread under one shared lock. Messages that arrive before
 * the window handle exists are buffered and written out with the next message. Finished closes the
 * window, and Idle performs a deferred show or pumps pending messages.
 */
#region Imports

using System;
using System.ComponentModel;
using System.Threading;
using System.Text;

using System.Windows.Forms;
using OperationThread = IxvoTia.OfficeKit.Helpers.OperationThread;
using System.Drawing;
using System.Collections.Generic;

#endregion

namespace IxvoTia.OfficeKit.Helpers {

    #region OperationFeedbackForm

    /// <summary>
    /// Acts as the feedback sink for an operation: progress values, messages and the abort request
    /// all pass through this one window.
    /// </summary>
    public class OperationFeedbackForm : GUIBase.BaseForms.KitWindow, OperationThread.IOperationFeedback, Plugin.PluginInterfaces.IPlugin, Plugin.HandlingInterfaces.IPluginEqualityHandling, LifetimeServices.IKitLifetimeHandling {
        #region MyAttributs

        /// <summary>
        /// Owns the delay timer, so disposing this container also releases the timer.
        /// </summary>
        private IContainer components;
        private ProgressBar SubProgressBar;
        private ProgressBar MainprogressBar;
        private Krypton.Toolkit.KryptonPanel DoingPanel;
        private Krypton.Toolkit.KryptonPanel LogingPanel;
        private Krypton.Toolkit.KryptonPanel ProgressPanel;
        private Krypton.Toolkit.KryptonTextBox DoingTextBox;
        private Krypton.Toolkit.KryptonTextBox LogingTextBox;
        private Krypton.Toolkit.KryptonPanel SubProgressPanel;
        private Krypton.Toolkit.KryptonPanel AbortPanel;
        private Krypton.Toolkit.KryptonButton AbortOperationButton;
        /// <summary>
        /// Created inside components with a 500 ms default interval, which the constructor
        /// overwrites for delayed shows.
        /// </summary>
        private System.Windows.Forms.Timer DelayShowTimer;
        private Label BereitsAusgefuertLbl;
        private Label FortschrittLbl;
        private Label TeilaufgabeLbl;
        private Label AkutellAusgefuertLbl;

        /// <summary>
        /// Decides whether the next delay timer tick shows the window or is skipped.
        /// </summary>
        private bool ShowNow = true;

        #endregion

        #region Dispose

        /// <summary>
        /// The container holds the delay timer, so disposing it here releases the timer if the tick
        /// or OnShown has not already disposed it.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region DesigneModule

        /// <summary>
        /// Both bars use a 0..1000 scale for per mille values and start as marquee, matching the -2
        /// start mode. By their locations, the four top-docked panels stack as doing (0), log
        /// (180), progress (393) and abort (514). The form has no control box, so there is no close
        /// button and the window closes through Finished.
        /// </summary>
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            this.SubProgressBar = new System.Windows.Forms.ProgressBar();
            this.MainprogressBar = new System.Windows.Forms.ProgressBar();
            this.DoingPanel = new Krypton.Toolkit.KryptonPanel();
            this.AkutellAusgefuertLbl = new System.Windows.Forms.Label();
            this.DoingTextBox = new Krypton.Toolkit.KryptonTextBox();
            this.LogingPanel = new Krypton.Toolkit.KryptonPanel();
            this.BereitsAusgefuertLbl = new System.Windows.Forms.Label();
            this.LogingTextBox = new Krypton.Toolkit.KryptonTextBox();
            this.ProgressPanel = new Krypton.Toolkit.KryptonPanel();
            this.FortschrittLbl = new System.Windows.Forms.Label();
            this.SubProgressPanel = new Krypton.Toolkit.KryptonPanel();
            this.TeilaufgabeLbl = new System.Windows.Forms.Label();
            this.AbortPanel = new Krypton.Toolkit.KryptonPanel();
            this.AbortOperationButton = new Krypton.Toolkit.KryptonButton();
            this.DelayShowTimer = new System.Windows.Forms.Timer(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.DoingPanel)).BeginInit();
            this.DoingPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.LogingPanel)).BeginInit();
            this.LogingPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ProgressPanel)).BeginInit();
            this.ProgressPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.SubProgressPanel)).BeginInit();
            this.SubProgressPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.AbortPanel)).BeginInit();
            this.AbortPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // SubProgressBar
            // 
            this.SubProgressBar.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.SubProgressBar.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(192)))));
            this.SubProgressBar.Location = new System.Drawing.Point(77, 25);
            this.SubProgressBar.Maximum = 1000;
            this.SubProgressBar.Name = "SubProgressBar";
            this.SubProgressBar.Size = new System.Drawing.Size(323, 23);
            this.SubProgressBar.Style = System.Windows.Forms.ProgressBarStyle.Marquee;
            this.SubProgressBar.TabIndex = 0;
            this.SubProgressBar.UseWaitCursor = true;
            // 
            // MainprogressBar
            // 
            this.MainprogressBar.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.MainprogressBar.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(192)))));
            this.MainprogressBar.Location = new System.Drawing.Point(77, 28);
            this.MainprogressBar.Maximum = 1000;
            this.MainprogressBar.Name = "MainprogressBar";
            this.MainprogressBar.Size = new System.Drawing.Size(323, 23);
            this.MainprogressBar.Style = System.Windows.Forms.ProgressBarStyle.Marquee;
            this.MainprogressBar.TabIndex = 0;
            this.MainprogressBar.UseWaitCursor = true;
            // 
            // DoingPanel
            // 
            this.DoingPanel.Controls.Add(this.AkutellAusgefuertLbl);
            this.DoingPanel.Controls.Add(this.DoingTextBox);
            this.DoingPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.DoingPanel.Location = new System.Drawing.Point(0, 0);
            this.DoingPanel.Name = "DoingPanel";
            this.DoingPanel.PaletteMode = Krypton.Toolkit.PaletteMode.ProfessionalSystem;
            this.DoingPanel.Size = new System.Drawing.Size(431, 180);
            this.DoingPanel.TabIndex = 2;
            this.DoingPanel.UseWaitCursor = true;
            // 
            // AkutellAusgefuertLbl
            // 
            this.AkutellAusgefuertLbl.AutoSize = true;
            this.AkutellAusgefuertLbl.BackColor = System.Drawing.Color.Transparent;
            this.AkutellAusgefuertLbl.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.AkutellAusgefuertLbl.ForeColor = System.Drawing.Color.Black;
            this.AkutellAusgefuertLbl.Location = new System.Drawing.Point(9, 9);
            this.AkutellAusgefuertLbl.Name = "AkutellAusgefuertLbl";
            this.AkutellAusgefuertLbl.Size = new System.Drawing.Size(254, 13);
            this.AkutellAusgefuertLbl.TabIndex = 3;
            this.AkutellAusgefuertLbl.Text = "aktuell wird die folgende Aktion ausgeführt:";
            this.AkutellAusgefuertLbl.UseWaitCursor = true;
            // 
            // DoingTextBox
            // 
            this.DoingTextBox.AcceptsReturn = true;
            this.DoingTextBox.AcceptsTab = true;
            this.DoingTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.DoingTextBox.Location = new System.Drawing.Point(12, 27);
            this.DoingTextBox.Multiline = true;
            this.DoingTextBox.Name = "DoingTextBox";
            this.DoingTextBox.ReadOnly = true;
            this.DoingTextBox.Size = new System.Drawing.Size(407, 141);
            this.DoingTextBox.StateCommon.Content.Color1 = System.Drawing.Color.MediumBlue;
            this.DoingTextBox.StateCommon.Content.Padding = new System.Windows.Forms.Padding(10, 5, 5, 5);
            this.DoingTextBox.TabIndex = 1;
            this.DoingTextBox.UseWaitCursor = true;
            // 
            // LogingPanel
            // 
            this.LogingPanel.Controls.Add(this.BereitsAusgefuertLbl);
            this.LogingPanel.Controls.Add(this.LogingTextBox);
            this.LogingPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.LogingPanel.Location = new System.Drawing.Point(0, 180);
            this.LogingPanel.Name = "LogingPanel";
            this.LogingPanel.PaletteMode = Krypton.Toolkit.PaletteMode.ProfessionalSystem;
            this.LogingPanel.Size = new System.Drawing.Size(431, 213);
            this.LogingPanel.TabIndex = 3;
            this.LogingPanel.UseWaitCursor = true;
            // 
            // BereitsAusgefuertLbl
            // 
            this.BereitsAusgefuertLbl.AutoSize = true;
            this.BereitsAusgefuertLbl.BackColor = System.Drawing.Color.Transparent;
            this.BereitsAusgefuertLbl.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.BereitsAusgefuertLbl.ForeColor = System.Drawing.Color.Black;
            this.BereitsAusgefuertLbl.Location = new System.Drawing.Point(9, 6);
            this.BereitsAusgefuertLbl.Name = "BereitsAusgefuertLbl";
            this.BereitsAusgefuertLbl.Size = new System.Drawing.Size(174, 13);
            this.BereitsAusgefuertLbl.TabIndex = 2;
            this.BereitsAusgefuertLbl.Text = "bereits ausgeführte Aktionen:";
            this.BereitsAusgefuertLbl.UseWaitCursor = true;
            // 
            // LogingTextBox
            // 
            this.LogingTextBox.AcceptsReturn = true;
            this.LogingTextBox.AcceptsTab = true;
            this.LogingTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.LogingTextBox.Location = new System.Drawing.Point(12, 24);
            this.LogingTextBox.Multiline = true;
            this.LogingTextBox.Name = "LogingTextBox";
            this.LogingTextBox.ReadOnly = true;
            this.LogingTextBox.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.LogingTextBox.Size = new System.Drawing.Size(407, 174);
            this.LogingTextBox.StateCommon.Content.Padding = new System.Windows.Forms.Padding(10, 5, 5, 5);
            this.LogingTextBox.TabIndex = 1;
            this.LogingTextBox.UseWaitCursor = true;
            // 
            // ProgressPanel
            // 
            this.ProgressPanel.Controls.Add(this.FortschrittLbl);
            this.ProgressPanel.Controls.Add(this.SubProgressPanel);
            this.ProgressPanel.Controls.Add(this.MainprogressBar);
            this.ProgressPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.ProgressPanel.Location = new System.Drawing.Point(0, 393);
            this.ProgressPanel.MaximumSize = new System.Drawing.Size(439, 121);
            this.ProgressPanel.Name = "ProgressPanel";
            this.ProgressPanel.Size = new System.Drawing.Size(431, 121);
            this.ProgressPanel.StateCommon.Color1 = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(192)))));
            this.ProgressPanel.TabIndex = 4;
            this.ProgressPanel.UseWaitCursor = true;
            // 
            // FortschrittLbl
            // 
            this.FortschrittLbl.AutoSize = true;
            this.FortschrittLbl.BackColor = System.Drawing.Color.Transparent;
            this.FortschrittLbl.ForeColor = System.Drawing.Color.Black;
            this.FortschrittLbl.Location = new System.Drawing.Point(9, 12);
            this.FortschrittLbl.Name = "FortschrittLbl";
            this.FortschrittLbl.Size = new System.Drawing.Size(56, 13);
            this.FortschrittLbl.TabIndex = 3;
            this.FortschrittLbl.Text = "Fortschritt:";
            this.FortschrittLbl.UseWaitCursor = true;
            // 
            // SubProgressPanel
            // 
            this.SubProgressPanel.Controls.Add(this.TeilaufgabeLbl);
            this.SubProgressPanel.Controls.Add(this.SubProgressBar);
            this.SubProgressPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.SubProgressPanel.Location = new System.Drawing.Point(0, 62);
            this.SubProgressPanel.Name = "SubProgressPanel";
            this.SubProgressPanel.Size = new System.Drawing.Size(431, 59);
            this.SubProgressPanel.StateCommon.Color1 = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(192)))));
            this.SubProgressPanel.TabIndex = 1;
            this.SubProgressPanel.UseWaitCursor = true;
            // 
            // TeilaufgabeLbl
            // 
            this.TeilaufgabeLbl.AutoSize = true;
            this.TeilaufgabeLbl.BackColor = System.Drawing.Color.Transparent;
            this.TeilaufgabeLbl.ForeColor = System.Drawing.Color.Black;
            this.TeilaufgabeLbl.Location = new System.Drawing.Point(9, 9);
            this.TeilaufgabeLbl.Name = "TeilaufgabeLbl";
            this.TeilaufgabeLbl.Size = new System.Drawing.Size(66, 13);
            this.TeilaufgabeLbl.TabIndex = 4;
            this.TeilaufgabeLbl.Text = "Teilaufgabe:";
            this.TeilaufgabeLbl.UseWaitCursor = true;
            // 
            // AbortPanel
            // 
            this.AbortPanel.Controls.Add(this.AbortOperationButton);
            this.AbortPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.AbortPanel.Location = new System.Drawing.Point(0, 514);
            this.AbortPanel.Name = "AbortPanel";
            this.AbortPanel.PaletteMode = Krypton.Toolkit.PaletteMode.ProfessionalSystem;
            this.AbortPanel.Size = new System.Drawing.Size(431, 50);
            this.AbortPanel.TabIndex = 5;
            this.AbortPanel.UseWaitCursor = true;
            // 
            // AbortOperationButton
            // 
            this.AbortOperationButton.Location = new System.Drawing.Point(170, 12);
            this.AbortOperationButton.Name = "AbortOperationButton";
            this.AbortOperationButton.PaletteMode = Krypton.Toolkit.PaletteMode.ProfessionalSystem;
            this.AbortOperationButton.Size = new System.Drawing.Size(106, 28);
            this.AbortOperationButton.TabIndex = 0;
            this.AbortOperationButton.UseWaitCursor = true;
            this.AbortOperationButton.Values.Text = "Abbrechen";
            this.AbortOperationButton.Click += new System.EventHandler(this.AbortOperationButton_Click);
            // 
            // DelayShowTimer
            // 
            this.DelayShowTimer.Interval = 500;
            this.DelayShowTimer.Tick += new System.EventHandler(this.DelayShowTimer_Tick);
            // 
            // OperationFeedbackForm
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.ClientSize = new System.Drawing.Size(431, 562);
            this.ControlBox = false;
            this.Controls.Add(this.AbortPanel);
            this.Controls.Add(this.ProgressPanel);
            this.Controls.Add(this.LogingPanel);
            this.Controls.Add(this.DoingPanel);
            this.MaximizeBox = false;
            this.MaximumSize = new System.Drawing.Size(447, 600);
            this.Name = "OperationFeedbackForm";
            this.PaletteMode = Krypton.Toolkit.PaletteMode.ProfessionalSystem;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Hintergrund Operation";
            this.UseWaitCursor = true;
            ((System.ComponentModel.ISupportInitialize)(this.DoingPanel)).EndInit();
            this.DoingPanel.ResumeLayout(false);
            this.DoingPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.LogingPanel)).EndInit();
            this.LogingPanel.ResumeLayout(false);
            this.LogingPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ProgressPanel)).EndInit();
            this.ProgressPanel.ResumeLayout(false);
            this.ProgressPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.SubProgressPanel)).EndInit();
            this.SubProgressPanel.ResumeLayout(false);
            this.SubProgressPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.AbortPanel)).EndInit();
            this.AbortPanel.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        #region Attributs

        /// <summary>
        /// Holds the thread that shows the window: either the constructing thread, or a new thread
        /// that runs Application.Run for this form.
        /// </summary>
        private Thread thread;
        /// <summary>
        /// Set once OnShown has run. After that, RefreshLayout(true) only makes the window visible
        /// and no longer asks ShowInvoke to show it.
        /// </summary>
        private bool IsShown;

        /// <summary>
        /// Set when a show was requested before the handle existed. Idle acts on it and Finished
        /// clears it.
        /// </summary>
        private bool ShowOnIdle;
        /// <summary>
        /// Guards RefreshLayout(bool) against re-entry through property setters it calls itself.
        /// </summary>
        private bool InsideRefreshLayout;
        /// <summary>
        /// Backing delegate of the AbortRequest event. The abort button invokes it, and the event
        /// accessors update it with compare-and-swap.
        /// </summary>
        private OperationThread.AbortRequestHandler br;
        /// <summary>
        /// Controls whether the abort panel and its 50 px are part of the layout.
        /// </summary>
        private bool isAbortable;
        /// <summary>
        /// Only the main progress bar is shown by default.
        /// </summary>
        private bool useMainProcesseFeedback = true;
        private bool useSubProcesseFeedback;
        private bool useDoingMessageFeedback;
        private bool useDoneMessageFeedback;
        private bool useUserMessageFeedback;
        private bool useErrorMessageFeedback;
        private bool useMessageFeedback;
        /// <summary>
        /// Shared by ShowInvoke, OnShown, RefreshLayout, PromilleSet, Trigger, SendMessageHandler
        /// and Idle. Monitor locks are re-entrant, so a setter called while a method already holds
        /// the lock on the same thread does not block itself.
        /// </summary>
        private object SyncLock = new object();
        /// <summary>
        /// Default context for SendMessage calls that pass no context of their own.
        /// </summary>
        private string OwnContext;
        /// <summary>
        /// -2 means plain marquee and -1 means stepped animation. Both bars start in plain marquee.
        /// </summary>
        private int MainProgressMode = -2;
        /// <summary>
        /// Same encoding as MainProgressMode, applied to the sub-task bar.
        /// </summary>
        private int SubProgressMode = -2;

        /// <summary>
        /// Collects log text while no handle exists. After the first flush it is null, and later
        /// text goes directly to the text box.
        /// </summary>
        private StringBuilder Logging = new StringBuilder();
        /// <summary>
        /// Holds only the latest buffered doing text, because each new doing message overwrites it.
        /// </summary>
        private string Doing;

        #endregion

        #region Construktors

        /// <summary>
        /// The designer sets inherited scaling. Scaling is switched to DPI at 96 dpi afterwards,
        /// and the first layout runs hidden.
        /// </summary>
        private OperationFeedbackForm() {
            // Layout is suspended while the designer code and the DPI settings are applied, so
            // they produce one layout pass.
            this.SuspendLayout();
            this.InitializeComponent();
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ResumeLayout(false);
            // With the default flags only the main bar counts, so the height becomes the
            // non-client height plus 62.
            RefreshLayout(false);

        } // OperationFeedbackForm

        /// <summary>
        /// The context also serves as the window title.
        /// </summary>
        public OperationFeedbackForm(string MessageContext, TimeSpan WaitBeforeShow)
            : this(MessageContext, MessageContext, WaitBeforeShow) {
        }

        /// <summary>
        /// TimeSpan.MinValue shows the window on the current thread, or on a new thread if that
        /// thread has no message loop. Zero shows it at once. A positive span shows it after that
        /// delay. Any other negative span waits its absolute value and starts minimized, so -2 s
        /// gives a 2000 ms timer and a minimized window.
        /// </summary>
        public OperationFeedbackForm(string Title, string MessageContext, TimeSpan WaitBeforeShow)
            : this() {

            OwnContext = MessageContext;
            Text = Title;

            // Each branch below matches exactly one case of the WaitBeforeShow encoding described
            // above.
            if (WaitBeforeShow.Equals(TimeSpan.MinValue)) {
                // Recorded first, but PrepareShowInvoke replaces it with a new thread when the
                // current thread has no message loop.
                thread = Thread.CurrentThread;
                PrepareShowInvoke(Thread.CurrentThread);
            } else if (WaitBeforeShow.Equals(TimeSpan.Zero)) {
                #region show the form only now.

                // If the handle does not exist yet, this call only sets ShowOnIdle, and the window
                // appears on the next Idle call.
                ShowInvoke();

                #endregion

            } else if (TimeSpan.Compare(WaitBeforeShow, TimeSpan.Zero) > 0) {
                #region Delayed display.

                // The interval is whole milliseconds, so 1.5 s becomes 1500. Spans beyond int
                // range do not fit this cast.
                DelayShowTimer.Interval = (int)WaitBeforeShow.TotalMilliseconds;
                // A WinForms timer ticks only while a message loop runs on the thread that created
                // it.
                DelayShowTimer.Enabled = true;

                #endregion

            } else {
                #region Delayed display and first minimized.

                // Negate turns the negative span into a positive interval, so -0.75 s becomes 750
                // ms.
                DelayShowTimer.Interval = (int)WaitBeforeShow.Negate().TotalMilliseconds;
                // Set before the timer starts, so the delayed Show opens the window minimized.
                this.WindowState = FormWindowState.Minimized;
                DelayShowTimer.Enabled = true;

                #endregion

            }

        } // OperationFeedbackForm

        /// <summary>
        /// Application.MessageLoop reports on the calling thread, so the same form can end up on
        /// either thread depending on who constructs it.
        /// </summary>
        private void PrepareShowInvoke(Thread thread) {
            if (!Application.MessageLoop) {
                // Without a message loop on the calling thread, the window gets its own thread
                // running Application.Run, which then owns the form and its handle.
                this.thread = new Thread(new ParameterizedThreadStart(a => Application.Run(this)));
                this.thread.Start();
            } else if (!IsHandleCreated) {
                this.thread = thread;
                ShowInvoke();
            }

        }

        /// <summary>
        /// ShowNow starts true, so the first tick shows the window. When ShowNow is false, one tick
        /// is skipped and the next one shows.
        /// </summary>
        private void DelayShowTimer_Tick(object sender, EventArgs e) {

            if (ShowNow) {

                DelayShowTimer.Enabled = false;
                // The timer is disposed so the tick cannot show the window a second time.
                DelayShowTimer.Dispose();

                // The form may already have been closed through Finished before the delay ran out.
                if (!IsDisposed) {
                    Show();
                }

            } else {
                ShowNow = true;
            }
        }

        /// <summary>
        /// A ref parameter passed through BeginInvoke writes back only into the argument array, not
        /// into the field. For that reason PromilleSet updates Mode before it marshals the call.
        /// </summary>
        private delegate void PromilleSetInvoker(int value, ProgressBar PB, ref int Mode);
        /// <summary>
        /// A second call while the handle is still missing and ShowOnIdle is already set falls
        /// through. InvokeRequired is then false, so Show creates the handle on the calling thread.
        /// </summary>
        private void ShowInvoke() {

            lock (SyncLock) {

                // Before the handle exists, showing is deferred: ShowOnIdle is set and the first
                // Idle call performs Show.
                if (!IsHandleCreated && !ShowOnIdle) {
                    ShowOnIdle = true;
                    return;
                }

                if (InvokeRequired) {

                    // Invoke blocks until the window's thread has run ShowInvoke, and SyncLock
                    // stays held during that wait.
                    Invoke(new ThreadStart(ShowInvoke));

                } else {

                    Show();
                    // Pumps pending messages so the window paints at once, even when the caller
                    // keeps the thread busy afterwards.
                    System.Windows.Forms.Application.DoEvents();

                }

            }
        }

        #endregion

        #region Layout Methods

        /// <summary>
        /// When the window appears by another path, such as ShowInvoke or Idle, the pending delay
        /// timer is dropped so it cannot show the window again.
        /// </summary>
        protected override void OnShown(EventArgs e) {
            lock (SyncLock) {
                if (!IsShown) {
                    DelayShowTimer.Dispose();
                }

                IsShown = true;
                // The handle exists at this point, so the layout runs and applies any flag changes
                // made before the window appeared.
                RefreshLayout();
                base.OnShown(e);
            }
        }

        /// <summary>
        /// Without a handle this does nothing. Flags changed before the window exists take effect
        /// when OnShown lays it out.
        /// </summary>
        private void RefreshLayout() {
            lock (SyncLock) {
                if (!IsHandleCreated) {
                    return;
                }

                if (InvokeRequired) {
                    // Queued asynchronously, so a worker thread changing a flag does not wait for
                    // the window's thread.
                    BeginInvoke(new ThreadStart(RefreshLayout));
                } else {
                    RefreshLayout(true);
                    Refresh();
                }
            }
        }

        private void RefreshLayout(bool visible) {
            // Setters called during layout re-enter here, for example PromilleMainProcess setting
            // UseMainProcesseFeedback. The flag stops that recursion, and the finally block clears
            // it even if layout throws.
            if (InsideRefreshLayout) {
                return;
            }

            InsideRefreshLayout = true;

            try {

                SuspendLayout();
                // The window height starts from the non-client part (title bar and borders) and
                // adds only the visible panels. With 38 px of chrome, the abort panel (50) and the
                // doing panel (180), the total is 268.
                int Height = this.Height - ClientSize.Height;

                if (IsAbortable) {
                    Height += AbortPanel.Height;
                }

                AbortPanel.Visible = IsAbortable;

                if (UseDoingMessageFeedback) {
                    Height += DoingPanel.Height;
                }

                DoingPanel.Visible = UseDoingMessageFeedback;

                if (UseDoneMessageFeedback || UseErrorMessageFeedback) {
                    Height += LogingPanel.Height;
                }

                LogingPanel.Visible = (UseDoneMessageFeedback || UseErrorMessageFeedback);

                // Worked example: with the sub bar on, 38 px of chrome plus 121 for progress gives
                // 159, and adding the abort panel makes 209.
                if (UseMainProcesseFeedback || UseSubProcesseFeedback) {
                    Height += GetProgressFeedbackHeight();
                }

                // Runs after the height is summed. The only flag it can change is the main bar
                // flag, and that happens only when the sub bar is on, where the progress height is
                // 121 either way.
                SetProgressFeedbackLayout();

                // Height is the outer window height, which is why the sum above starts from the
                // non-client difference.
                this.Height = Height;

                ResumeLayout();
                // The private constructor passes false, so building the form never shows it.
                if (visible) {
                    if (!IsShown) {
                        ShowInvoke();
                    }
                    Visible = true;
                }
            } finally {
                InsideRefreshLayout = false;
            }

        }

        /// <summary>
        /// With the sub-task bar the whole progress panel is used (121). With only the main bar,
        /// the sub panel's 59 is dropped, giving 62. With neither bar the height is 0.
        /// </summary>
        private int GetProgressFeedbackHeight() {
            if (UseSubProcesseFeedback) {
                return ProgressPanel.MaximumSize.Height;
            } else if (UseMainProcesseFeedback) {
                return ProgressPanel.MaximumSize.Height - SubProgressPanel.Height;
            } else {
                return 0;
            }
        }

        private void SetProgressFeedbackLayout() {
            // FBV is true when any bar is shown. AbsFBV is true when only the sub bar was
            // requested.
            bool FBV = (UseMainProcesseFeedback || UseSubProcesseFeedback);
            bool AbsFBV = (!UseMainProcesseFeedback && UseSubProcesseFeedback);

            // The sub panel is docked at the bottom, so shrinking the panel to 62 leaves only the
            // main bar area in view.
            ProgressPanel.Height = GetProgressFeedbackHeight();

            // With only the sub bar requested, the main bar is put into plain marquee (-2). That
            // setter also turns UseMainProcesseFeedback on, and the re-entry guard keeps the
            // layout from recursing.
            if (AbsFBV) {
                PromilleMainProcess = -2;
            }

            SubProgressPanel.Visible = UseSubProcesseFeedback;
            ProgressPanel.Visible = FBV;
        }
        #endregion

        #region Properties

        /// <summary>
        /// Handlers are added and removed with a compare-and-swap loop, so concurrent subscribers
        /// from other threads are never lost. The loop retries whenever br changed in between.
        /// </summary>
        public event OperationThread.AbortRequestHandler AbortRequest {
            add {
                OperationThread.AbortRequestHandler Old;
                OperationThread.AbortRequestHandler New;
                do {
                    Old = br;
                    // Delegate.Combine with a null Old returns just the new handler.
                    New = (OperationThread.AbortRequestHandler)Delegate.Combine(Old, value);
                } while (Old != Interlocked.CompareExchange(ref br, New, Old));
            }

            remove {
                OperationThread.AbortRequestHandler Old;
                OperationThread.AbortRequestHandler New;
                do {
                    Old = br;
                    // Removing a handler that is not subscribed leaves the list unchanged.
                    // Removing the last one leaves br null.
                    New = (OperationThread.AbortRequestHandler)Delegate.Remove(Old, value);
                } while (Old != Interlocked.CompareExchange(ref br, New, Old));
            }
        }

        public bool IsAbortable {
            get {
                return isAbortable;
            }

            set {
                // Only an actual change triggers a relayout, so setting the same value again costs
                // nothing. Each Use... setter below follows the same pattern.
                if (value != isAbortable) {
                    isAbortable = value;
                    RefreshLayout();
                }
            }
        }

        public bool UseMainProcesseFeedback {
            get {
                return useMainProcesseFeedback;
            }

            set {
                if (value != useMainProcesseFeedback) {
                    useMainProcesseFeedback = value;
                    RefreshLayout();
                }
            }
        }

        public bool UseSubProcesseFeedback {
            get {
                return useSubProcesseFeedback;
            }

            set {
                if (value != useSubProcesseFeedback) {
                    useSubProcesseFeedback = value;
                    RefreshLayout();
                }
            }
        }

        public bool UseDoingMessageFeedback {
            get {
                return useDoingMessageFeedback;
            }

            set {
                if (value != useDoingMessageFeedback) {
                    useDoingMessageFeedback = value;
                    RefreshLayout();
                }
            }
        }

        public bool UseDoneMessageFeedback {
            get {
                return useDoneMessageFeedback;
            }

            set {
                if (value != useDoneMessageFeedback) {
                    useDoneMessageFeedback = value;
                    RefreshLayout();
                }
            }
        }

        public bool UseUserMessageFeedback {
            get {
                return useUserMessageFeedback;
            }

            set {
                if (value != useUserMessageFeedback) {
                    useUserMessageFeedback = value;
                    RefreshLayout();
                }
            }
        }

        public bool UseErrorMessageFeedback {
            get {
                return useErrorMessageFeedback;
            }

            set {
                if (value != useErrorMessageFeedback) {
                    useErrorMessageFeedback = value;
                    RefreshLayout();
                }
            }
        }

        public bool UseMessageFeedback {
            get {
                return useMessageFeedback;

            }

            set {
                if (value != useMessageFeedback) {
                    useMessageFeedback = value;
                    RefreshLayout();
                }
            }
        }

        /// <summary>
        /// While in marquee this returns the mode (-1 animated, -2 plain). Otherwise it returns the
        /// bar value in per mille, from 0 to 1000.
        /// </summary>
        public int PromilleMainProcess {
            get {
                // The mode field is read only while the bar is in marquee style. A continuous bar
                // reports its actual value.
                if (MainprogressBar.Style == ProgressBarStyle.Marquee) {
                    return MainProgressMode;
                } else {
                    return MainprogressBar.Value;
                }
            }

            // Setting a value always switches the main bar feedback on.
            set {
                // The flag is set before the value, so the layout is updated before the bar
                // changes.
                UseMainProcesseFeedback = true;
                PromilleSet(value, MainprogressBar, ref MainProgressMode);

            }
        }

        public int PromilleSubProcess {
            get {
                if (SubProgressBar.Style == ProgressBarStyle.Marquee) {
                    return SubProgressMode;
                } else {
                    return SubProgressBar.Value;
                }
            }
            set {
                // Like the main bar, setting a sub value turns the sub bar panel on.
                UseSubProcesseFeedback = true;
                PromilleSet(value, SubProgressBar, ref SubProgressMode);
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// -1 makes the bar step on every Trigger, and -2 is a plain marquee. Any other value
        /// switches to a continuous bar. The value must lie within 0..Maximum (1000), because
        /// ProgressBar rejects values outside its range; 250 shows a quarter.
        /// </summary>
        private void PromilleSet(int value, ProgressBar PB, ref int Mode) {
            lock (SyncLock) {
                // From another thread the call is re-queued with the current Mode value and
                // executed on the window's thread.
                if (InvokeRequired) {

                    // Only -1 and -2 are mode values. Other values leave Mode unchanged.
                    if (value == -1 || value == -2) {
                        Mode = value;
                    }
                    BeginInvoke(new PromilleSetInvoker(PromilleSet), value, PB, Mode);

                } else {

                    switch (value) {

                        case -1:
                            if (PB.Style != ProgressBarStyle.Marquee) {
                                PB.Style = ProgressBarStyle.Marquee;
                            }
                            Mode = -1;
                            break;

                        case -2:
                            if (PB.Style != ProgressBarStyle.Marquee) {
                                PB.Style = ProgressBarStyle.Marquee;
                            }
                            Mode = -2;
                            break;

                        default:

                            // Switching style happens only on a change, so repeated values keep
                            // the current step direction.
                            if (PB.Style != ProgressBarStyle.Continuous) {
                                PB.Style = ProgressBarStyle.Continuous;
                                // Leaving marquee resets the step to a positive size and the
                                // layout to left-to-right, so the bar again fills forward.
                                PB.Step = Math.Abs(SubProgressBar.Step);
                                PB.RightToLeftLayout = false;
                            }
                            PB.Value = value;
                            break;
                    }

                    // Each update also advances any bar that is in mode -1.
                    Trigger();

                } // end if
            }  // end lock
        }

        /// <summary>
        /// In mode -1 the bar walks by Step. On reaching Maximum or Minimum, the step sign and
        /// RightToLeftLayout are flipped, so the bar runs back and forth.
        /// </summary>
        public void Trigger() {
            lock (SyncLock) {
                if (InvokeRequired) {

                    BeginInvoke(new ThreadStart(Trigger));

                } else {
                    // Each bar steps only when its own mode is -1. Both checks run on every call.
                    if (MainProgressMode == -1) {
                        // With the default Step of 10, the bar reaches 1000 after 100 calls, then
                        // Step becomes -10 and another 100 calls bring it back to 0.
                        MainprogressBar.PerformStep();

                        if (MainprogressBar.Value >= MainprogressBar.Maximum || MainprogressBar.Value <= MainprogressBar.Minimum) {
                            MainprogressBar.RightToLeftLayout = !MainprogressBar.RightToLeftLayout;
                            MainprogressBar.Step = -MainprogressBar.Step;
                        }
                    }
                    if (SubProgressMode == -1) {
                        SubProgressBar.PerformStep();

                        if (SubProgressBar.Value >= SubProgressBar.Maximum || SubProgressBar.Value <= SubProgressBar.Minimum) {
                            SubProgressBar.RightToLeftLayout = !SubProgressBar.RightToLeftLayout;
                            SubProgressBar.Step = -SubProgressBar.Step;
                        }
                    }
                }

            }
        }

        /// <summary>
        /// Convenience overload that wraps the parts in a KitMessage with an explicit context.
        /// </summary>
        public void SendMessage(string Message, string Context, KitMessageType MessageType) {
            SendMessage(new KitMessage(Message, Context, MessageType));
        }

        public void SendMessage(KitMessage Message) {
            // The form's hash code is passed as the handler ID.
            SendMessageHandler(this.GetHashCode(), Message);
        }

        /// <summary>
        /// Uses the context given at construction.
        /// </summary>
        public void SendMessage(string Message, KitMessageType MessageType) {
            SendMessage(new KitMessage(Message, OwnContext, MessageType));
        }

        /// <summary>
        /// Every SendMessage overload ends here. This is also the signature marshaled through
        /// KitMessageHandler.
        /// </summary>
        public void SendMessageHandler(int ID, KitMessage Message) {
            lock (SyncLock) {
                if (InvokeRequired) {
                    // The message is handled later on the window's thread, and the caller returns
                    // at once.
                    BeginInvoke(new KitMessageHandler(SendMessageHandler), ID, Message);

                } else {
                    // Until the handle exists, doing text is kept in Doing and log text in
                    // Logging. The first message after handle creation writes both into the text
                    // boxes. Logging is then set to null so the buffer is flushed only once.
                    bool Buffered = !IsHandleCreated;
                    if (!Buffered) {

                        if (Doing != null) {

                            UseDoingMessageFeedback = true;
                            DoingTextBox.Text = Doing;
                            Doing = null;
                        }

                        if (Logging != null) {

                            // Buffered text can mix done and error entries, so both log kinds are
                            // switched on.
                            UseErrorMessageFeedback = true;
                            UseDoneMessageFeedback = true;
                            if (Logging != null) {
                                LogingTextBox.AppendText(Logging.ToString());
                            }
                            Logging = null;

                        }
                    }

                    // Data keeps the formatted text for the trace output. It stays null for a
                    // message of no known kind.
                    string Data = null;
                    // The kinds are checked in the order doing, done, error, user, so a message is
                    // handled only by the first kind that matches.
                    if (Message.IsDoingMessage) {
                        if (Buffered) {
                            // Buffered doing text replaces earlier buffered doing text, so only
                            // the last one survives until the flush.
                            Doing =
                                Data =
                                FormatDoingMessage(Message);

                        } else {
                            UseDoingMessageFeedback = true;
                            // Doing text replaces the box contents, while done, error and user
                            // text is appended to the log.
                            DoingTextBox.Text =
                                Data =
                                FormatDoingMessage(Message);
                        }

                    } else if (Message.IsDoneMessage) {
                        if (Buffered) {
                            Logging.Append(Data =
                                FormatDoneMessage(Message));

                        } else {
                            UseDoneMessageFeedback = true;
                            LogingTextBox.AppendText(Data =
                                FormatDoneMessage(Message));
                        }

                    } else if (Message.IsErrorMessage) {
                        if (Buffered) {
                            Logging.Append(Data =
                                FormatErrorMessage(Message));

                        } else {
                            UseErrorMessageFeedback = true;
                            LogingTextBox.AppendText(Data =
                                FormatErrorMessage(Message));
                        }
                    } else if (Message.IsUserMessage) {
                        // User messages switch no panel on. They are visible only when the log
                        // panel is already shown for done or error entries.
                        if (Buffered) {
                            Logging.Append(Data =
                                FormatUserMessage(Message));
                        } else {
                            LogingTextBox.AppendText(Data =
                                FormatUserMessage(Message));
                        }
                    }

                    // Written only when verbose tracing is on.
                    System.Diagnostics.Trace.WriteIf(
                        RemoteLoader.Loader.PublicTrace.TraceVerbose,
                        Data, "OperationFeedbackForm.SendMessage");

                    // Each message advances any bar in mode -1, so the animation also moves with
                    // message traffic.
                    Trigger();

                }
            }
        }

        /// <summary>
        /// Produces a header line with the time and context tagged INFO, then the message, each
        /// line ended by Environment.NewLine.
        /// </summary>
        private string FormatUserMessage(KitMessage Message) {
            return string.Format(
                "##<{1}>#{2}## INFO{0}{3}{0}",
                Environment.NewLine,
                DateTime.Now.ToShortTimeString(),
                Message.Context,
                Message.Message);
        }

        /// <summary>
        /// Frames the time, context, message and debug info between an error header and an error
        /// end line, so entries stand out in the shared log.
        /// </summary>
        private string FormatErrorMessage(KitMessage Message) {
            return (String.Format(
                "######## FEHLER ########{0}##<{1}>#{2}##{0}{3}{0}  ##### DEBUG INFO ####{0}{4}{0}######## FEHLER ENDE ##{0}",
                Environment.NewLine,
                DateTime.Now.ToShortTimeString(),
                Message.Context,
                Message.Message,
                Message.DebugInfo));
        }

        /// <summary>
        /// Produces "context (time)", then the message, then a blank line that separates entries in
        /// the log.
        /// </summary>
        private string FormatDoneMessage(KitMessage Message) {
            return (String.Format(
                "{2} ({1}){0}{3}{0}{0}",
                Environment.NewLine,
                DateTime.Now.ToShortTimeString(),
                Message.Context,
                Message.Message));

        }

        /// <summary>
        /// Has no trailing newline, because this text replaces the doing box rather than being
        /// appended to it.
        /// </summary>
        private string FormatDoingMessage(KitMessage Message) {
            return (String.Format(
                "Kontext: {1}{0}{0}Operation:{0}{2}",
                System.Environment.NewLine,
                Message.Context,
                Message.Message));
        }

        /// <summary>
        /// With no subscriber, a click does nothing.
        /// </summary>
        private void AbortOperationButton_Click(object sender, EventArgs e) {
            // Invokes every subscribed handler in subscription order on the window's thread.
            if (br != null) {
                br();
            }
        }

        #endregion

        #region Interface IOperationProgress

        /// <summary>
        /// ShowOnIdle is cleared so that a later Idle call does not show a window that is being
        /// closed.
        /// </summary>
        public void Finished() {
            if (InvokeRequired) {
                // Queued to the window's thread. When the form runs under its own Application.Run,
                // closing it also ends that message loop.
                BeginInvoke(new ThreadStart(Finished));

            } else {
                ShowOnIdle = false;
                Close();
            }
        }

        /// <summary>
        /// A deferred show happens here once the handle is still missing. Otherwise pending
        /// messages are pumped, but only on the window's own thread with a live handle.
        /// </summary>
        public void Idle() {
            // Meant to be called repeatedly by the operation. Depending on state, it either
            // creates the window or lets it process input.
            lock (SyncLock) {
                if (!IsHandleCreated && ShowOnIdle) {

                    ShowOnIdle = false;
                    // Show runs on the calling thread, so that thread creates the handle and owns
                    // the window.
                    Show();

                } else if (!IsHandleCreated || InvokeRequired) {
                    return;

                } else {
                    // Keeps the window responsive when the operation runs on the window's own
                    // thread and would otherwise block painting and the abort button.
                    Application.DoEvents();
                }
            }
        }

        #endregion

    }

    #endregion

} // end namespace
