/*
 * An invisible, zero-size, transparent form that raises Timeout once, a set delay after it is
 * shown. OnShown hides it and starts the timer. The first tick stops the timer, closes the form
 * and passes the State field to Timeout.
 */
using System;
using System.Windows.Forms;

namespace IxvoTia.OfficeKit.Shared.GUIBase.Helpers
{
    internal class MainMenuStarter : Form
    {
        internal delegate void TimeoutDelegate(object State);
        internal object State;
        internal event TimeoutDelegate Timeout;

        private System.ComponentModel.IContainer components;
        private Timer timer1;

        internal MainMenuStarter(int TimeoutInMS) : this()
        {
            // Replaces the designer default of 25 ms; this() runs first, so timer1 already exists
            // here.
            timer1.Interval = TimeoutInMS;
        }

        private MainMenuStarter()
        {
            InitializeComponent();
        }

        protected override void OnShown(EventArgs e)
        {
            this.Hide();
            base.OnShown(e);
            timer1.Enabled = true;
        }

        private void timer1_Tick(object sender, EventArgs e)
        {
            // Stopped first so the close and the Timeout event happen only once.
            timer1.Enabled = false;
            this.Close();
            if (Timeout != null)
                Timeout(State);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.timer1 = new Timer(this.components);
            this.SuspendLayout();
            // 
            // timer1
            // 
            this.timer1.Interval = 25;
            this.timer1.Tick += new EventHandler(this.timer1_Tick);
            // 
            // MainMenuStarter
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(0, 0);
            this.FormBorderStyle = FormBorderStyle.None;
            this.Name = "MainMenuStarter";
            this.Opacity = 0D;
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "MainMenuStarter";
            this.TransparencyKey = System.Drawing.Color.White;
            this.ResumeLayout(false);
        }
    }
}
