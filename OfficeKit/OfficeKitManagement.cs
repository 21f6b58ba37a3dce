using System;
using System.Threading;
using System.Windows.Forms;
using IxvoTia.OfficeKit.ManagementPages;

namespace IxvoTia.OfficeKit
{
    /// <summary>
    /// The framework management window. It is created hidden once the splash has prepared the
    /// framework, starts the session (main menu) on the framework thread, passes the session's
    /// messages back to the splash, and is closed when the session ends. "#Internal.ShowFrameworkManagement"
    /// shows and hides it; its pages show the plug-in domains and the print manager.
    /// </summary>
    internal sealed class OfficeKitManagement : Form
    {
        private readonly ParameterizedThreadStart Callback;
        private TabControl Pages;
        private bool SessionStarted;
        private bool PagesCreated;
        private bool ShuttingDown;

        internal Startup.FrameworkThread FrameworkThread;

        /// <summary>True while the session is closing its plug-ins.</summary>
        internal bool FrameworkDisposing;

        internal OfficeKitManagement(ParameterizedThreadStart Callback)
        {
            this.Callback = Callback;
            InitializeComponent();
            ComponentManager.GetInstance().Owner = this;
        }

        /// <summary>
        /// Passes a message of the session (null, a text, or an exception) to the splash screen.
        /// </summary>
        internal void SplashCallback(object Message)
        {
            if (Callback != null)
            {
                Callback(Message);
            }
        }

        /// <summary>
        /// Ends the framework once the session is over: closes this window on its own thread.
        /// </summary>
        internal void ShutDown()
        {
            ShuttingDown = true;
            if (IsDisposed) return;
            if (InvokeRequired)
            {
                BeginInvoke(new MethodInvoker(Close));
            }
            else
            {
                Close();
            }
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            if (SessionStarted) return;
            SessionStarted = true;
            Visible = false;

            OfficeKitSession session = new OfficeKitSession(ExecutionContext.Capture(), this, FrameworkThread.GetThread());
            FrameworkThread.AddMainTask(OfficeKitSession.OfficeKitRun, session.Finished, session);
        }

        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);
            if (Visible && SessionStarted && !PagesCreated)
            {
                PagesCreated = true;
                AddPage(new DomainInfoPage());
                AddPage(new PrintManagerInfoPage());
            }
        }

        private void AddPage(ManagementPageBase Page)
        {
            TabPage tab = new TabPage(Page.PageName);
            Page.Dock = DockStyle.Fill;
            tab.Controls.Add(Page);
            Pages.TabPages.Add(tab);
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            // Closing by the user only hides the window; the session decides when it ends.
            if (e.CloseReason == CloseReason.UserClosing && !ShuttingDown)
            {
                e.Cancel = true;
                Visible = false;
                return;
            }
            FrameworkDisposing = true;
            base.OnFormClosing(e);
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            try
            {
                ComponentManager.GetInstance().UnloadAllDomains();
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.TraceError("UnloadAllDomains: " + ex.Message);
            }
            base.OnFormClosed(e);
        }

        private void InitializeComponent()
        {
            this.Pages = new TabControl();
            this.SuspendLayout();
            // 
            // Pages
            // 
            this.Pages.Dock = DockStyle.Fill;
            this.Pages.Name = "Pages";
            // 
            // OfficeKitManagement
            // 
            this.ClientSize = new System.Drawing.Size(800, 500);
            this.Controls.Add(this.Pages);
            this.Name = "OfficeKitManagement";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "OfficeKit Verwaltung";
            this.ResumeLayout(false);
        }
    }
}
