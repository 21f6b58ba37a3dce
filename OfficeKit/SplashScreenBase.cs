/*
 * Borderless splash form that drives application startup once it is shown. It scans pre-logon
 * plugins, runs the optional logon callback and checks the database release, then scans standard
 * plugins on a thread-pool thread while the UI thread may let a developer pick extra plugin
 * folders. Two manual-reset events coordinate the threads: ExternalPluginsReady gates the
 * required-components check, and RequiredComponentsLoaded, set by SignalClose, ends a UI-thread
 * wait loop that shows countdown text and then fades the form out. SignalClose raises
 * FrameworkPreparationsDone once and is handed on as the callback that later completes startup.
 * Progress messages from any thread are marshalled to the status label, and their timestamps
 * extend the startup timeout.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;
using IxvoTia.OfficeKit.RemoteLoader;
using IxvoTia.OfficeKit.Logon;
using IxvoTia.OfficeKit.ErrorHandling;
using System.Threading;
using IxvoTia.OfficeKit.Helpers;
using IxvoTia.OfficeKit.GUI;
using IxvoTia.OfficeKit.Properties;
using System.IO;
using static IxvoTia.OfficeKit.Startup;
using IxvoTia.Machine;

namespace IxvoTia.OfficeKit {
    public class SplashScreenBase
        : Form {

        #region Underwork
        /// <summary>
        /// Reset before plugin scanning starts and set once the external-plugin selection has
        /// finished; FrameworkInitDone and GetRequiredComponents poll it every 25 ms before they
        /// continue.
        /// </summary>
        ManualResetEvent ExternalPluginsReady = new ManualResetEvent(false);
        /// <summary>
        /// Set only by SignalClose; the UI-thread wait loop in FrameworkInitDone ends when it is
        /// set and then closes the splash.
        /// </summary>
        ManualResetEvent RequiredComponentsLoaded = new ManualResetEvent(false);
        /// <summary>
        /// MinValue makes the first timeout check find no recent message, so the countdown starts
        /// at its full length until some message arrives.
        /// </summary>
        DateTime LastMessageTimeStamp = DateTime.MinValue;
        /// <summary>
        /// Require after Instance creation and before modal opening
        /// </summary>
        internal LogonCallback Logon;
        /// <summary>
        /// Backing field for OfficeKitInfoShows; write through the property so that closing the
        /// info dialog can resume a deferred startup.
        /// </summary>
        bool _OfficeKitInfoShows;
        /// <summary>
        /// Set when FrameworkInitDone found the info dialog open and skipped its wait loop; the
        /// OfficeKitInfoShows setter then calls FrameworkInitDone again when the dialog closes.
        /// </summary>
        bool CloseWithInfoWindow;
        /// <summary>
        /// Set just before the fade-out so that clicks on the info label no longer open a dialog.
        /// </summary>
        bool closing;
        /// <summary>
        /// After the first successful SignalClose raises FrameworkPreparationsDone, this flag makes
        /// later signals count as messages or as the final completion.
        /// </summary>
        bool MainMenuShown = false;
        internal FrameworkThread FrameworkThread; //Require before modal opening
        /// <summary>
        /// Require after Modal Opening
        /// </summary>
        PrincipalAccess.OfficeKitPrincipal principal;

        /// <summary>
        /// A callback that returns false makes Framework_Initialize abort the dialog, close it and
        /// stop startup.
        /// </summary>
        internal delegate bool LogonCallback(SplashScreenBase Owner);
        /// <summary>
        /// Require before modal opening
        /// </summary>
        internal bool UsePluginSelector;
        #endregion

        #region FreeComponentDesigner

        /// <summary>
        /// Closes both wait handles and nulls them before the designer components are disposed.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing) {
                if (ExternalPluginsReady != null) {
                    ExternalPluginsReady.Close();
                    ExternalPluginsReady = null;
                }
                if (RequiredComponentsLoaded != null) {
                    RequiredComponentsLoaded.Close();
                    RequiredComponentsLoaded = null;
                }
            }
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the layout: panel1 fills the form inside its 7-pixel padding, the picture box
        /// fills the panel, both logon controls sit hidden at the same spot, and the labels are
        /// anchored to the bottom edge.
        /// </summary>
        private void InitializeComponent() {
            this.InitializingLabel = new System.Windows.Forms.Label();
            this.MadeWithOfficeKitLabel = new System.Windows.Forms.Label();
            this.panel1 = new System.Windows.Forms.Panel();
            this.NameAndIDControl = new Logon.SelectNameAndIDControl();
            this.enterPasswordControl = new Logon.EnterPasswordControl();
            this.SplashPicBox = new System.Windows.Forms.PictureBox();
            this.SubVersionInfo = new System.Windows.Forms.Label();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.SplashPicBox)).BeginInit();
            this.SuspendLayout();
            // 
            // InitializingLabel
            // 
            this.InitializingLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.InitializingLabel.BackColor = System.Drawing.Color.Transparent;
            this.InitializingLabel.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.InitializingLabel.ForeColor = System.Drawing.Color.Silver;
            this.InitializingLabel.Location = new System.Drawing.Point(7, 317);
            this.InitializingLabel.Name = "InitializingLabel";
            this.InitializingLabel.Size = new System.Drawing.Size(319, 13);
            this.InitializingLabel.TabIndex = 8;
            this.InitializingLabel.Text = "Initialisierung...";
            this.InitializingLabel.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            this.InitializingLabel.UseWaitCursor = true;
            // 
            // MadeWithOfficeKitLabel
            // 
            this.MadeWithOfficeKitLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.MadeWithOfficeKitLabel.BackColor = System.Drawing.Color.Transparent;
            this.MadeWithOfficeKitLabel.Cursor = System.Windows.Forms.Cursors.WaitCursor;
            this.MadeWithOfficeKitLabel.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.MadeWithOfficeKitLabel.ForeColor = System.Drawing.Color.SteelBlue;
            this.MadeWithOfficeKitLabel.Location = new System.Drawing.Point(329, 317);
            this.MadeWithOfficeKitLabel.Name = "MadeWithOfficeKitLabel";
            this.MadeWithOfficeKitLabel.Size = new System.Drawing.Size(150, 13);
            this.MadeWithOfficeKitLabel.TabIndex = 7;
            this.MadeWithOfficeKitLabel.Text = "erstellt mit OfficeKit";
            this.MadeWithOfficeKitLabel.TextAlign = System.Drawing.ContentAlignment.BottomRight;
            this.MadeWithOfficeKitLabel.UseWaitCursor = true;
            this.MadeWithOfficeKitLabel.Click += new System.EventHandler(this.MadeWithOfficeKitLabel_Click);
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.NameAndIDControl);
            this.panel1.Controls.Add(this.enterPasswordControl);
            this.panel1.Controls.Add(this.InitializingLabel);
            this.panel1.Controls.Add(this.MadeWithOfficeKitLabel);
            this.panel1.Controls.Add(this.SplashPicBox);
            this.panel1.Controls.Add(this.SubVersionInfo);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(7, 7);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(486, 336);
            this.panel1.TabIndex = 9;
            this.panel1.UseWaitCursor = true;
            // 
            // NameAndIDControl
            // 
            this.NameAndIDControl.BackColor = System.Drawing.SystemColors.Control;
            this.NameAndIDControl.Cursor = System.Windows.Forms.Cursors.WaitCursor;
            this.NameAndIDControl.Location = new System.Drawing.Point(50, 72);
            this.NameAndIDControl.MaximumSize = new System.Drawing.Size(486, 310);
            this.NameAndIDControl.MinimumSize = new System.Drawing.Size(292, 100);
            this.NameAndIDControl.Name = "NameAndIDControl";
            this.NameAndIDControl.Size = new System.Drawing.Size(400, 200);
            this.NameAndIDControl.TabIndex = 12;
            this.NameAndIDControl.UseWaitCursor = true;
            this.NameAndIDControl.Visible = false;
            // 
            // enterPasswordControl
            // 
            this.enterPasswordControl.BackColor = System.Drawing.Color.DarkRed;
            this.enterPasswordControl.Cursor = System.Windows.Forms.Cursors.WaitCursor;
            this.enterPasswordControl.Location = new System.Drawing.Point(50, 72);
            this.enterPasswordControl.MaximumSize = new System.Drawing.Size(486, 310);
            this.enterPasswordControl.MinimumSize = new System.Drawing.Size(292, 100);
            this.enterPasswordControl.Name = "enterPasswordControl";
            this.enterPasswordControl.Size = new System.Drawing.Size(400, 200);
            this.enterPasswordControl.TabIndex = 10;
            this.enterPasswordControl.UseWaitCursor = true;
            this.enterPasswordControl.Visible = false;
            // 
            // SplashPicBox
            // 
            this.SplashPicBox.BackColor = System.Drawing.Color.LightGray;
            this.SplashPicBox.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.SplashPicBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.SplashPicBox.Location = new System.Drawing.Point(0, 0);
            this.SplashPicBox.Name = "SplashPicBox";
            this.SplashPicBox.Size = new System.Drawing.Size(486, 336);
            this.SplashPicBox.TabIndex = 4;
            this.SplashPicBox.TabStop = false;
            this.SplashPicBox.UseWaitCursor = true;
            // 
            // SubVersionInfo
            // 
            this.SubVersionInfo.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.SubVersionInfo.BackColor = System.Drawing.Color.Transparent;
            this.SubVersionInfo.Cursor = System.Windows.Forms.Cursors.WaitCursor;
            this.SubVersionInfo.Font = new System.Drawing.Font("Verdana", 14.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.SubVersionInfo.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(46)))), ((int)(((byte)(65)))), ((int)(((byte)(111)))));
            this.SubVersionInfo.Location = new System.Drawing.Point(6, 240);
            this.SubVersionInfo.Name = "SubVersionInfo";
            this.SubVersionInfo.Size = new System.Drawing.Size(400, 30);
            this.SubVersionInfo.TabIndex = 13;
            this.SubVersionInfo.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.SubVersionInfo.UseWaitCursor = true;
            // 
            // SplashScreenBase
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.Color.AntiqueWhite;
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.ClientSize = new System.Drawing.Size(500, 350);
            this.Controls.Add(this.panel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "SplashScreenBase";
            this.Padding = new System.Windows.Forms.Padding(7);
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "SplashScreenBase";
            this.UseWaitCursor = true;
            this.panel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.SplashPicBox)).EndInit();
            this.ResumeLayout(false);
        }
        private System.ComponentModel.IContainer components;
        Label InitializingLabel;
        Label MadeWithOfficeKitLabel;
        Panel panel1;
        PictureBox SplashPicBox;
        EnterPasswordControl enterPasswordControl;
        SelectNameAndIDControl NameAndIDControl;
        /// <summary>
        /// Protected so that derived splash screens can write the edition text; the base class
        /// never sets it.
        /// </summary>
        protected Label SubVersionInfo;

        #endregion

        #region Events
        /// <summary>
        /// Raised once from SignalClose with SignalClose itself as the callback; the handler must
        /// later call it with a non-string, non-exception value to let the splash close, or with a
        /// string to show progress text.
        /// </summary>
        internal event FrameworkPreparationsDoneHandler FrameworkPreparationsDone;
        /// <summary>
        /// Init this instance
        /// </summary>
        public SplashScreenBase() {
            InitializeComponent();
            // Sets a static name on every construction, before any plugin access takes place.
            ServerPluginAccess.ProgShortName = "Wo53";
        }

        /// <summary>
        /// Only a change from true to false while a close is pending resumes startup; the new value
        /// is stored first so that FrameworkInitDone sees the dialog as closed and enters its wait
        /// loop.
        /// </summary>
        bool OfficeKitInfoShows {
            get { return _OfficeKitInfoShows; }
            set {
                if (CloseWithInfoWindow && !value && _OfficeKitInfoShows) {
                    _OfficeKitInfoShows = value;
                    FrameworkInitDone();
                }
                else {
                    _OfficeKitInfoShows = value;
                }
            }
        }
        /// <summary>
        /// Opens the info dialog modally and keeps the flag raised while it is open, so a startup
        /// that finishes meanwhile waits for it to close.
        /// </summary>
        private void MadeWithOfficeKitLabel_Click(object sender, EventArgs e) {
            if (closing)
                return;
            OfficeKitInfo DlgOfficeKitInfo = new OfficeKitInfo();
            OfficeKitInfoShows = true;
            try {
                DlgOfficeKitInfo.ShowDialog();
            }
            finally {
                DlgOfficeKitInfo.Dispose();
                OfficeKitInfoShows = false;
            }
        }

        /// <summary>
        /// Off the UI thread it polls until the external plugins are ready and then re-posts itself
        /// to the UI thread. On the UI thread it queues the required-components check on
        /// FrameworkThread and waits for SignalClose, unless the info dialog is open, in which case
        /// the close is deferred.
        /// </summary>
        private void FrameworkInitDone() {
            if (this.InvokeRequired) {
                while (!ExternalPluginsReady.WaitOne(25, false)) {
                    Application.DoEvents();
                }
                this.BeginInvoke(new Invoker(FrameworkInitDone));
                return;
            }
            else {
                FrameworkThread.AddTask(GetRequiredComponents, SignalClose, null);
                if (!OfficeKitInfoShows) {
                    // Each pass waits about 25 ms, so 40 passes make roughly one second and 2800
                    // allow about 70 seconds when no message ever arrives.
                    int counter = 2800;
                    while (!RequiredComponentsLoaded.WaitOne(25, false)) {
                        Application.DoEvents();
                        // While a message is less than 10 s old the counter is held near 1200. For
                        // example 2800 becomes 1200 + 0, is decremented to 1199, then becomes 1199
                        // + 39 = 1238, and sinks back to 1200, so the countdown only runs after
                        // messages stop.
                        if (DateTime.Now.Subtract(LastMessageTimeStamp) < TimeSpan.FromSeconds(10)) {
                            counter = Math.Min(1200, counter) + counter % 40;
                        }
                        if (counter < 0) {
                            throw new ErrorHandler.FatalPluginErrorException(
                                new Exception("Unübliche Verzögerung beim Start! Bitte erneut versuchen! Netzwerk prüfen! Installation prüfen!"));
                        }
                        // Updates the label once per second (every 40 passes), and only in the
                        // last 30 seconds; below 400 (10 s) the text warns of an abort.
                        if (counter % 40 == 0 && counter < 1200) {
                            if (counter < 400) {
                                InitializingLabel.Text = string.Format("Unübliche Verzögerung! Abbruch in {0} Sekunden.", (counter / 40));
                            }
                            else {
                                InitializingLabel.Text = string.Format("Zusätzliche Initialisierungen! {0} Sekunden.", (counter / 40));
                            }
                        }
                        counter--;
                    }
                    closing = true;
                    // Fade and close happen on the UI thread only after RequiredComponentsLoaded
                    // was set.
                    FadeOut();
                    Close();
                }
                else {
                    // Startup resumes from the OfficeKitInfoShows setter when the dialog closes.
                    CloseWithInfoWindow = true;
                }
            }
        }

        /// <summary>
        /// Fades away this instance
        /// </summary>
        private void FadeOut() {
            // Opacity follows 1 - (i/100)^5, so it stays near 1 for most of the loop and drops
            // late: i = 50 gives about 0.97, i = 90 about 0.41 and i = 99 about 0.05; 100 passes
            // with 10 ms sleeps take at least one second.
            for (int i = 0; i < 100; i++) {
                double d = (i / 100.0);
                Opacity = 1.0 - Math.Pow(d, 5.0);
                Application.DoEvents();
                System.Threading.Thread.Sleep(10);
            }
        }

        /// <summary>
        /// Runs as the completion callback of the FrameworkThread task and of the
        /// FrameworkPreparationsDone handler, and always re-posts itself to the UI thread.
        /// Exceptions, a missing handler, or a non-string signal after the main menu was shown all
        /// end up setting RequiredComponentsLoaded.
        /// </summary>
        private void SignalClose(object dummy) {
            Trace.WriteLineIf(Loader.PublicTrace.TraceVerbose, ((dummy == null) ? "<null>" : dummy.ToString()), "SplashScreen-Signal");
            if (InvokeRequired) {
                this.BeginInvoke(new ParameterizedThreadStart(SignalClose), new object[] { dummy });
                return;
            }
            if (dummy is Exception) {
                DialogResult = DialogResult.Abort;
                // These five exception types are not shown here; the dialog is still aborted.
                if (
                    !(dummy is ErrorHandler.ForceShutDownException) &&
                    !(dummy is ErrorHandler.FatalPluginErrorException) &&
                    !(dummy is ErrorHandler.FatalAppDomainErrorException) &&
                    !(dummy is ErrorHandler.AbortException) &&
                    !(dummy is ErrorHandler.TryToHandleException)) {
                    ErrorHandler.ShowError((Exception)dummy, "Initfehler");
                }
            }
            else if (FrameworkPreparationsDone == null) {
                DialogResult = DialogResult.Abort;
                MessageBox.Show("Startroutine der Schaltzentrale fehlt!", "Initialisierungs-Fehler", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            else {
                if (!MainMenuShown) {
                    // Returns without setting the event, so the splash stays open until the
                    // handler calls SignalClose back.
                    FrameworkPreparationsDone(this, SignalClose);
                    MainMenuShown = true;
                    return;
                }
                else if (dummy is string) {
                    // Strings arriving after the handler was raised only update the status label
                    // and keep the splash waiting.
                    Managers_InitializationMessage(null, new InitializationMessageEventArgs((string)dummy));
                    return;
                }
            }
            RequiredComponentsLoaded.Set();
        }

        private void Splash_Minimize(object sender, EventArgs e) {
            this.WindowState = FormWindowState.Minimized;
        }
        #endregion
        #region OfficeKitAppearance
        [System.ComponentModel.Category("KIT.Design")]
        [System.ComponentModel.Description("Image for SplashScreen")]
        public System.Drawing.Image SplashImage {
            get {
                return SplashPicBox.BackgroundImage;
            }
            // The same image goes to both the panel and the picture box, both zoomed; the getter
            // reads the picture box copy.
            set {
                panel1.BackgroundImage = value;
                panel1.BackgroundImageLayout = SplashPicBox.BackgroundImageLayout = ImageLayout.Zoom;
                SplashPicBox.BackgroundImage = value;
            }
        }

        [System.ComponentModel.Category("KIT.Design")]
        [System.ComponentModel.Description("BackgroundColor of inner region of SplashScreen")]
        public System.Drawing.Color SplashBackgroundColor {
            get {
                return SplashPicBox.BackColor;
            }
            set {
                SplashPicBox.BackColor = value;
            }
        }

        [System.ComponentModel.Category("KIT.Design")]
        [System.ComponentModel.Description("TextColor of inner region of Made with OfficeKit")]
        public System.Drawing.Color MadeWithOfficeKitColor {
            get {
                return MadeWithOfficeKitLabel.ForeColor;
            }
            set {
                MadeWithOfficeKitLabel.ForeColor = value;
            }
        }

        [System.ComponentModel.Category("KIT.Design")]
        [System.ComponentModel.Description("TextColor of inner region of Info Texts")]
        public System.Drawing.Color InfoTextColor {
            get {
                return InitializingLabel.ForeColor;
            }
            set {
                InitializingLabel.ForeColor = value;
            }
        }

        /// <summary>
        /// Border around inner region of Splashscreen
        /// </summary>
        [System.ComponentModel.Category("KIT.Design")]
        [System.ComponentModel.Description("Border around inner region of Splashscreen")]
        public Padding InnerRegionMargin {
            get {
                return this.Padding;
            }
            // The panel is docked to fill the form, so this padding is the visible frame in the
            // form's BackColor; the designer default is 7 pixels.
            set {
                this.Padding = value;
            }
        }
        #endregion

        /// <summary>
        /// The base Shown event is raised only when initialization left DialogResult at OK at this
        /// point.
        /// </summary>
        protected override void OnShown(EventArgs e) {
            Trace.TraceInformation("-> Splash.OnShown");
            Refresh();
            Framework_Initialize(e);
            if (this.DialogResult == DialogResult.OK) {
                base.OnShown(e);
            }
            Trace.TraceInformation("<- Splash.OnShown");
        }
        #region Stuff used for Init
        internal PrincipalAccess.OfficeKitPrincipal Principal {
            get { return principal; }
            private set { principal = value; }
        }

        /// <summary>
        /// Runs the whole startup chain on the UI thread. Pre-logon plugins and components must be
        /// complete, logon must succeed and the database release must pass; each failure throws or
        /// aborts before plugin scanning begins.
        /// </summary>
        void Framework_Initialize(EventArgs e) {
            Trace.TraceInformation("-> Framework_Initialize");
            Trace.TraceInformation("-> Prepare");
            try {
                // Any error while reading Site is ignored, and startup continues as if not in
                // design mode.
                if (this.Site != null && this.Site.DesignMode)
                    return;
            }
            catch { }
            MadeWithOfficeKitLabel.BringToFront();

            Trace.TraceInformation("<- Prepare");
            Trace.TraceInformation("-> Pre Logon Components/Plugins");
            DoPreLogonInitJob();
            RequiredComponentsManager.GetInstance().InitializationMessage += Managers_InitializationMessage;
            try {
                // Prepared only when the user file is missing or larger than 15 KiB.
                if (NeedPrepareSystemInfo)
                    SystemInfo.PrepareSystemInfoHashList();
                if (!RequiredComponentsManager.GetInstance().isComplete(false))
                    throw new ErrorHandler.ForceShutDownException("Componenten, die vor Anmeldung benötigt werden konnten nicht gefunden werden!", true);
            }
            finally {
                RequiredComponentsManager.GetInstance().InitializationMessage -= Managers_InitializationMessage;
            }
            Trace.TraceInformation("<- Pre Logon Components/Plugins");
            Trace.TraceInformation("-> Modal Logon");
            if (this.Logon != null) {
                Managers_InitializationMessage(null, new InitializationMessageEventArgs("Anmeldung... "));
                // A refused logon aborts and closes the dialog, then blocks the UI thread for 5
                // seconds before returning.
                if (this.Logon(this) == false) {
                    DialogResult = DialogResult.Abort;
                    Close();
                    Thread.Sleep(5000);
                    return;
                }
                // Holding Ctrl when logon completes turns on the plugin-folder selector; without a
                // Logon callback the field keeps the value the caller set.
                UsePluginSelector = ((ModifierKeys & Keys.Control) == Keys.Control);
            }
            Trace.TraceInformation("<- Modal Logon");
            // Captured on the UI thread so GetRequiredComponents can run its checks on another
            // thread under the same principal.
            Principal = System.Threading.Thread.CurrentPrincipal as PrincipalAccess.OfficeKitPrincipal;
            SetSubVersionInfo();
            Managers_InitializationMessage(null, new InitializationMessageEventArgs("Datenbank freigeben... "));
            if (!PrincipalAccess.LizenceManagement.TestUsersAndComputers()) {
                throw new ErrorHandler.ForceShutDownException("Keine Datenbank Freigabe!");
            }
            //Load other plugins
            ExternalPluginsReady.Reset();
            // If queuing fails, the folder selection and the standard scan run one after the other
            // on this thread; otherwise the UI thread shows the selection while the pool thread
            // scans, and FrameworkInitDone waits for the event before going on.
            try {
                if (!ThreadPool.QueueUserWorkItem(DoInitJob, this)) {
                    SelectExternalPlugins(UsePluginSelector);
                    DoInitJob(this);
                }
                else {
                    SelectExternalPlugins(UsePluginSelector);
                }
            }
            finally {
                // Also released on exceptions, so threads waiting on it do not keep polling.
                ExternalPluginsReady.Set();
            }
            Trace.TraceInformation("<- Framework_Initialize");
        }
        /// <summary>
        /// Scans each subfolder of the installation's Tools folder; a folder whose name contains
        /// "preinitrequired" in any letter case is scanned with the last flag set to true.
        /// </summary>
        void DoPreLogonInitJob() {
            var PreinitFolder = Path.Combine(OfficeKitHelpers.GetInstallationBasePath(), "Tools");
            if (!Directory.Exists(PreinitFolder)) {
                return;
            }
            foreach (var pluginFolder in Directory.GetDirectories(PreinitFolder)) {
                var AsyncRequired = Path.GetFileName(pluginFolder).ToLower().Contains("preinitrequired");
                PluginScanner.ScanAndAddFolderPlugins(Managers_InitializationMessage, pluginFolder, AsyncRequired);
            }
        }
        /// <summary>
        /// Entry point for the thread-pool thread: installs the thread error handler, scans the
        /// standard plugins with messages routed to the splash, then continues with
        /// FrameworkInitDone.
        /// </summary>
        void DoInitJob(object me_Object) {
            ErrorHandling.ApplicationErrorHandling.AddThreadErrorHandler();
            var Me = (SplashScreenBase)me_Object;
            PluginScanner.ScanAndAddStandardPlugins(Me.Managers_InitializationMessage);
            FrameworkInitDone();
        }

        /// <summary>
        /// Runs as a FrameworkThread task after the external plugins are ready; the result is
        /// written to DialogResult, OK when all required components are present, otherwise Abort
        /// after a one-second failure message.
        /// </summary>
        void GetRequiredComponents(object dummy) {
            while (!ExternalPluginsReady.WaitOne(25, false)) {
                Application.DoEvents();
            }
            var RequiredComponents = RequiredComponentsManager.GetInstance();
            RequiredComponents.InitializationMessage += Managers_InitializationMessage;
            try {
                System.Threading.Thread.CurrentPrincipal = Principal;
                if (RequiredComponents.isComplete()) {
                    this.DialogResult = DialogResult.OK;

                }
                else {
                    Managers_InitializationMessage(null, new InitializationMessageEventArgs("Initialisierung... fehlgeschlagen!"));
                    Thread.Sleep(1000); //display some time
                    this.DialogResult = DialogResult.Abort;
                }
            }
            finally {
                RequiredComponents.InitializationMessage -= Managers_InitializationMessage;
            }
        }
        protected enum SubVersion {
            Unknown = 0,
            Test,
            Standard,
            Professional,
            Premium
        }
        protected delegate SubVersion SetSubVersionInfoInvoker();

        /// <summary>
        /// Off the UI thread it posts itself and returns Unknown, discarding the later result. On
        /// the UI thread a valid license maps to Premium, then Professional, then Standard in that
        /// order of checks, and an invalid one to Test.
        /// </summary>
        protected virtual SubVersion SetSubVersionInfo() {
            if (this.InvokeRequired) {
                this.BeginInvoke(new SetSubVersionInfoInvoker(SetSubVersionInfo));
                return SubVersion.Unknown;
            }
            else {
                if (PrincipalAccess.IsValidLicense) {
                    if (PrincipalAccess.IsPremiumLicense) {
                        return SubVersion.Premium;
                    }
                    else if (PrincipalAccess.IsProfessionalLicense) {
                        return SubVersion.Professional;
                    }
                    else {
                        return SubVersion.Standard;
                    }
                }
                else {
                    return SubVersion.Test;
                }
            }
        }

        bool NeedPrepareSystemInfo {
            get {
                var source = UserManagement.path;
                var fileInfo = new FileInfo(source);
                // 15 * 1024 = 15360 bytes; a file at or below that size skips the preparation.
                return !fileInfo.Exists || fileInfo.Length > 15 * 1024;
            }
        }
        /// <summary>
        /// Returns at once for users without full developer rights, and the finally block sets
        /// ExternalPluginsReady on every path, including that early return.
        /// </summary>
        void SelectExternalPlugins(bool LoadExternals) {
            try {
                if (!UserAccessRights.HasUserRight(UserAccessRights.StandardScopes.Developer, UserAccessRights.Right.All)) {
                    return;
                }
                if (LoadExternals) {
                    Refresh();
                    try {
                        using (var FolderDialog = new FolderBrowserDialog()) {
                            FolderDialog.Description = "1.Externe-Plugins-Ordner wählen...";
                            int Count = 1;
                            if (!String.IsNullOrEmpty(Settings.Default.ExternalPluginPath)) {
                                FolderDialog.SelectedPath = Settings.Default.ExternalPluginPath;
                            }
                            // The dialog repeats only while Ctrl is held at the moment a folder is
                            // accepted; cancelling ends the loop. Each accepted folder is scanned
                            // and the numbered prompt goes up, for example from 1 to 2.
                            while (UsePluginSelector) {
                                if (FolderDialog.ShowDialog() == DialogResult.OK) {
                                    Refresh();
                                    UsePluginSelector = (ModifierKeys & Keys.Control) != 0;
                                    Managers_InitializationMessage(null, new InitializationMessageEventArgs("Externer-Plugin-Ordner: " + FolderDialog.SelectedPath));
                                    PluginScanner.ScanAndAddFolderPlugins(Managers_InitializationMessage, FolderDialog.SelectedPath, false);
                                    Managers_InitializationMessage(null, new InitializationMessageEventArgs("Externer-Plugin-Ordner fertig!"));

                                    Count++;
                                    FolderDialog.Description = Count.ToString() + ".Externe-Plugins-Ordner wählen...";
                                }
                                else {
                                    UsePluginSelector = false;
                                    Refresh();
                                }
                            }
                            // The last path shown in the dialog is saved and offered first next
                            // time.
                            if (FolderDialog.SelectedPath != Settings.Default.ExternalPluginPath) {
                                Settings.Default.ExternalPluginPath = FolderDialog.SelectedPath;
                                Settings.Default.Save();
                            }
                        }
                    }
                    finally {
                        Refresh();
                    }
                }
            }
            finally {
                ExternalPluginsReady.Set();
            }
        }
        #endregion

        #region Helpers for Plugin Access

        /// <summary>
        /// Immutable carrier for one status text, which is what the splash label shows.
        /// </summary>
        internal sealed class InitializationMessageEventArgs
            : EventArgs {
            string _Message;

            public InitializationMessageEventArgs(string Message) {
                _Message = Message;
            }

            public string Message {
                get { return _Message; }
            }
        }

        private delegate void Invoker();

        internal delegate void InitializationMessageHandler(Manager sender, InitializationMessageEventArgs e);
        /// <summary>
        /// From other threads it posts itself to the UI thread, and holding Shift slows the caller
        /// by one second per message so the text can be read. On the UI thread it shows the text
        /// and records the time the timeout loop in FrameworkInitDone checks.
        /// </summary>
        internal void Managers_InitializationMessage(Manager sender, InitializationMessageEventArgs e) {
            Trace.WriteLineIf(Loader.PublicTrace.TraceVerbose, e.Message, "SplashScreen-Feedback");
            if (InvokeRequired) {
                this.BeginInvoke(new InitializationMessageHandler(Managers_InitializationMessage), new object[] { sender, e });
                if ((ModifierKeys & Keys.Shift) != 0)
                    System.Threading.Thread.Sleep(1000);
                return;
            }
            else {
                InitializingLabel.Text = e.Message;
                if ((ModifierKeys & Keys.Shift) != 0)
                    this.Refresh();

                LastMessageTimeStamp = DateTime.Now;
            }
        }

        /// <summary>
        /// Both logon controls start hidden and share the same position and size within the splash.
        /// </summary>
        internal EnterPasswordControl PasswordDialog {
            get { return enterPasswordControl; }
        }

        internal SelectNameAndIDControl NameAndIdDialog {
            get { return NameAndIDControl; }
        }


        /// <summary>
        /// Callback is the splash's SignalClose; calling it finishes or updates the splash as
        /// described there.
        /// </summary>
        internal delegate void FrameworkPreparationsDoneHandler(object sender, ParameterizedThreadStart Callback);
        #endregion
    }
}
