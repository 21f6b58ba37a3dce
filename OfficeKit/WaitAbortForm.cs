/*
 * Shows a topmost licence-wait window on its own STA thread, so a caller that blocks without
 * pumping messages still gets a responsive dialog. The first ShowWaiting starts that thread and
 * blocks until the window is shown; later calls marshal text updates through Invoke, and Finish
 * marshals Close. The abort button only sets a flag, which the waiting side polls through Aborted.
 */
using System;
using System.Threading;
using System.Windows.Forms;
using IxvoTia.OfficeKit.Logon;

namespace IxvoTia.OfficeKit
{
    /// <summary>
    /// Tells the user to wait for a free licence; the user can abort the waiting. The caller waits
    /// without pumping messages, so the window runs its own UI thread; every call is passed to it.
    /// </summary>
    internal sealed class WaitAbortForm : Form, PrincipalAccess.LizenceManagement.ILizenceFeedback
    {
        private Label MessageLabel;
        private Button AbortButton;
        /// <summary>
        /// Volatile because the UI thread writes it and the caller's thread reads it.
        /// </summary>
        private volatile bool _Aborted;
        private Thread UIThread;
        private readonly ManualResetEvent WindowShown = new ManualResetEvent(false);

        public WaitAbortForm()
        {
            InitializeComponent();
        }

        public bool Aborted
        {
            get { return _Aborted; }
        }

        public void ShowWaiting(string Message)
        {
            if (UIThread == null)
            {
                MessageLabel.Text = Message;
                UIThread = new Thread(delegate () { Application.Run(this); });
                UIThread.SetApartmentState(ApartmentState.STA);
                // As a background thread it does not keep the process alive if Finish is never
                // called.
                UIThread.IsBackground = true;
                UIThread.Name = "Lizenz-Warten";
                UIThread.Start();
                // Blocks until OnShown has run, so the handle exists before any later Invoke from
                // ShowWaiting or Finish.
                WindowShown.WaitOne();
                return;
            }
            if (IsDisposed) return;
            Invoke(new Action<string>(delegate (string Text) { MessageLabel.Text = Text; }), Message);
        }

        public void Finish()
        {
            if (UIThread == null || IsDisposed) return;
            Invoke(new MethodInvoker(Close));
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            WindowShown.Set();
        }

        public override object InitializeLifetimeService()
        {
            // The window is referenced from the licence check until Finish.
            return null;
        }

        private void AbortButton_Click(object sender, EventArgs e)
        {
            _Aborted = true;
            AbortButton.Enabled = false;
        }

        private void InitializeComponent()
        {
            this.MessageLabel = new Label();
            this.AbortButton = new Button();
            this.SuspendLayout();
            // 
            // MessageLabel
            // 
            this.MessageLabel.Location = new System.Drawing.Point(12, 12);
            this.MessageLabel.Size = new System.Drawing.Size(360, 60);
            this.MessageLabel.Text = "Bitte warten...";
            // 
            // AbortButton
            // 
            this.AbortButton.Location = new System.Drawing.Point(297, 80);
            this.AbortButton.Size = new System.Drawing.Size(75, 23);
            this.AbortButton.Text = "Abbrechen";
            this.AbortButton.Click += new EventHandler(this.AbortButton_Click);
            // 
            // WaitAbortForm
            // 
            this.ClientSize = new System.Drawing.Size(384, 115);
            this.ControlBox = false;
            this.Controls.Add(this.MessageLabel);
            this.Controls.Add(this.AbortButton);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Lizenz";
            this.TopMost = true;
            this.ResumeLayout(false);
        }
    }
}
