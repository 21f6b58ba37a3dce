using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;

namespace IxvoTia.OfficeKit.RemoteLoader
{
    /// <summary>
    /// Mono keeps one message queue (and X connection) per AppDomain, where Windows has one per thread: a
    /// message loop of one plug-in domain (a modal window, a drop-down search's DoEvents loop) serves only
    /// that domain's windows, and the windows of the other domains on the same thread neither draw nor take
    /// input. Each domain with windows keeps a timer in its loops that lets the other domains handle their
    /// pending messages, as the one loop of a thread does under Windows.
    /// </summary>
    public sealed class DomainPumps : MarshalByRefObject
    {
        private readonly List<Entry> Pumps = new List<Entry>();

        /// <summary>A registered pump; a call into it and its removal hold the entry's lock.</summary>
        private sealed class Entry
        {
            internal DomainPump Pump;
        }

        public override object InitializeLifetimeService()
        {
            // Lives as long as the host.
            return null;
        }

        public void Add(DomainPump Pump)
        {
            lock (Pumps)
            {
                Pumps.Add(new Entry { Pump = Pump });
            }
        }

        /// <summary>
        /// Drops the pump of an unloaded domain, by reference: comparing by Equals asks the gone domain and threw,
        /// so the pumps after it were never served again. A domain whose unload begins drops its own pump, after a
        /// call into it has returned: Mono crashed the process (SIGSEGV in the call, its unload aborted) when the
        /// next call came while it freed the domain. Mono's X driver of each domain installs its own Xlib error handler,
        /// one for the whole process: the host's takes over again, else the next X error called into the freed domain.
        /// </summary>
        public void Remove(DomainPump Pump)
        {
            Type x11 = typeof(Control).Assembly.GetType("System.Windows.Forms.XplatUIX11");
            object handler = x11 == null ? null : x11.GetField("ErrorHandler", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
            if (handler != null) x11.GetMethod("XSetErrorHandler", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, new object[] { handler });
            Entry[] entries;
            lock (Pumps) entries = Pumps.FindAll(delegate (Entry Known) { return object.ReferenceEquals(Known.Pump, Pump); }).ToArray();
            foreach (Entry entry in entries)
                lock (entry) entry.Pump = null;
            lock (Pumps) Pumps.RemoveAll(delegate (Entry Known) { return Known.Pump == null; });
        }

        /// <summary>Lets every domain but the caller's handle its pending messages (without their input: see DomainPump).</summary>
        public void PumpOthers(DomainPump Caller, bool WithoutInput)
        {
            Entry[] pumps;
            lock (Pumps)
            {
                pumps = Pumps.ToArray();
            }
            foreach (Entry entry in pumps)
            {
                lock (entry)
                {
                    DomainPump pump = entry.Pump;
                    if (pump == null || object.ReferenceEquals(pump, Caller)) continue;
                    try
                    {
                        pump.Pump(WithoutInput);
                    }
                    catch (AppDomainUnloadedException)
                    {
                        Remove(pump);
                    }
                    catch (System.Runtime.Remoting.RemotingException)
                    {
                        Remove(pump);
                    }
                }
            }
        }
    }

    /// <summary>
    /// The pump of one domain (see DomainPumps).
    /// </summary>
    public sealed class DomainPump : MarshalByRefObject, IMessageFilter
    {
        private readonly DomainPumps Registry;
        private Timer PumpTimer;
        private bool Pumping;

        /// <summary>
        /// The host's boxes (questions of the main menu's Datei commands, error box) are modal to the whole program, as
        /// Windows disables the thread's windows: while one runs, the other domains' windows (the menu, which opened its
        /// entry on Return) get no keys or clicks. Plug-ins' modal windows keep them, the host's progress/abort windows
        /// they open must take clicks.
        /// </summary>
        internal bool ModalForAll;

        internal DomainPump(DomainPumps Registry)
        {
            this.Registry = Registry;
            Registry.Add(this);
            AppDomain.CurrentDomain.DomainUnload += delegate { Registry.Remove(this); };
        }

        public override object InitializeLifetimeService()
        {
            // Lives as long as its domain.
            return null;
        }

        /// <summary>
        /// Starts the timer on the calling (window) thread, once.
        /// </summary>
        internal void Start()
        {
            if (PumpTimer != null || System.Threading.Thread.CurrentThread.GetApartmentState() != System.Threading.ApartmentState.STA) return;
            PumpTimer = new Timer();
            PumpTimer.Interval = 50;
            PumpTimer.Tick += new EventHandler(PumpTimer_Tick);
            PumpTimer.Start();
        }

        private void PumpTimer_Tick(object sender, EventArgs e)
        {
            if (Pumping) return;
            Pumping = true;
            try
            {
                bool modal = false;
                if (ModalForAll) foreach (Form form in Application.OpenForms) modal |= form.Modal;
                Registry.PumpOthers(this, modal);
            }
            catch (AppDomainUnloadedException) { }
            catch (System.Runtime.Remoting.RemotingException) { }
            finally
            {
                Pumping = false;
            }
        }

        /// <summary>
        /// Handles this domain's pending messages, unless it is already doing so further up; also once its last
        /// window has closed, whose unmapping and destruction Mono's X driver sends only when the queue is read.
        /// </summary>
        public void Pump(bool WithoutInput)
        {
            if (Pumping) return;
            Pumping = true;
            if (WithoutInput) Application.AddMessageFilter(this);
            try
            {
                Application.DoEvents();
            }
            finally
            {
                Pumping = false;
                if (WithoutInput) Application.RemoveMessageFilter(this);
            }
        }

        /// <summary>Drops keys (WM_KEYDOWN..WM_SYSDEADCHAR) and mouse buttons (WM_LBUTTONDOWN..WM_MOUSEHWHEEL).</summary>
        public bool PreFilterMessage(ref Message m)
        {
            return (m.Msg >= 0x100 && m.Msg <= 0x109) || (m.Msg >= 0x201 && m.Msg <= 0x20E);
        }
    }
}
