/*
 * Implements a status control that gathers progress values and messages from many threads, tracks
 * each thread as its own Session, and draws only the most recently active one. Each feedback
 * property, Trigger and SendMessageHandler first call EnterLock, which finds or creates the
 * calling thread's Session and moves it to the end of ActiveSessions. They then update that
 * Session and call RefreshLayout(S), which marshals to the UI thread and redraws through the
 * RefreshLayoutImpl hook only if S is still the last entry. ExitLock, reached via Finished on a
 * worker thread or via the ContextInfo setter on the UI thread, drops a thread's Session so the
 * previous one becomes active again. The control is also published through .NET Remoting as
 * IOperationFeedback.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using System.Threading;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Lifetime;

using static IxvoTia.OfficeKit.Helpers.OperationThread;
using IxvoTia.OfficeKit.Remoting;
using IxvoTia.OfficeKit.RemoteLoader;
using IxvoTia.OfficeKit.LifetimeServices;
using IxvoTia.OfficeKit.Helpers;
using IxvoTia.OfficeKit.Plugin.PluginInterfaces;
using IxvoTia.OfficeKit.Plugin;
using IxvoTia.OfficeKit.Plugin.HandlingInterfaces;
using IxvoTia.OfficeKit.Plugin.HandlingImplementations;

namespace IxvoTia.Wo5.GUITools
{
    /// <summary>
    /// Base for concrete feedback views: subclasses draw by overriding RefreshLayoutImpl and react
    /// to size changes in AdjustLayout, since the base renders nothing itself.
    /// </summary>
    public class OKFeedbackControlBase: UserControl, IOperationFeedback, IPlugin, IPluginEqualityHandling, IKitLifetimeClient
    {

        /// <summary>
        /// Per-thread feedback state. The progress fields use sentinels read by getPromilleMode: -2
        /// maps to the Running mode, -1 to Stepping, and any other value to Promille.
        /// </summary>
        protected sealed class Session
        {
            public Thread OwningThread;

            /// <summary>
            /// Replaced, not appended, by each doing message in SendMessageHandler.
            /// </summary>
            public string BackgroundMessage = String.Empty;
            public string BackgroundContext = String.Empty;

            /// <summary>
            /// Display switches. SendMessageHandler and the Promille setters only ever set them to
            /// true, while the Use* properties can also clear them.
            /// </summary>
            public bool useDoingMessageFeedback = false;
            public bool useDoneMessageFeedback = false;
            public bool useErrorMessageFeedback = false;
            public bool useMainProcesseFeedback = false;
            public bool useUserMessageFeedback = false;
            public bool useMessageFeedback = false;
            public bool useSubProcesseFeedback = false;

            /// <summary>
            /// promille, 0-1000
            /// </summary>
            public int MainProgressPromille = -2;
            public int SubProgresPromille = -2;

            public StringBuilder LogingText = new StringBuilder();

            public Session(Thread OwningThread)
            {

                this.OwningThread = OwningThread;
            }
        }

        /// <summary>
        /// Maps each thread to its Session. Lookups and changes run under a lock on the dictionary
        /// itself, except for the unlocked Count shortcut in Application_ThreadExit.
        /// </summary>
        protected sealed class SessionDictionary : Dictionary<Thread, Session>
        {

            public SessionDictionary(OKFeedbackControlBase Owner)
            {
                this.Owner = Owner;

                // Subscribes to a static event; the owner's Dispose unsubscribes it.
                Application.ThreadExit += new EventHandler(Application_ThreadExit);

            }


            /// <summary>
            /// Looks up the thread raising the event. If that thread still owns a Session and the
            /// owner is alive, Finished runs on it; from a non-UI thread this removes the Session
            /// and posts a refresh.
            /// </summary>
            internal void Application_ThreadExit(object sender, EventArgs e)
            {
                // Cheap unlocked exit when no thread holds a Session.
                if ( Count == 0 ){ return; }
                bool Held;
                lock (this) { Held = ContainsKey( Thread.CurrentThread ); }
                if ( Held && !Owner.Disposing && !Owner.IsDisposed )
                {

                    Owner.Finished();

                }
            }

            OKFeedbackControlBase Owner;
        }

        protected StringBuilder LoggingText = new StringBuilder( );
        protected String BackgroundContext = string.Empty;
        protected String BackgroundMessage = string.Empty;

        /// <summary>
        /// Ordered by recency: the last node is the active Session drawn by RefreshLayout. The list
        /// also serves as the lock that guards both this choice and the drawing.
        /// </summary>
        protected LinkedList<Session> ActiveSessions = new LinkedList<Session>();
        SessionDictionary SessionDic;

        /// <summary>
        /// Marshal with a null URI publishes this object under a generated URI as
        /// IOperationFeedback. CreateHandle gives the control a window handle at once, so
        /// InvokeRequired and BeginInvoke work from worker threads even before the control is
        /// shown. The constructing thread is kept as OwningThread.
        /// </summary>
        public OKFeedbackControlBase()
        {

            RemotingServices.Marshal(this, null, typeof(IOperationFeedback));


            CreateHandle();
            OwningThread = Thread.CurrentThread;

            SessionDic = new SessionDictionary(this);
        }


        protected Thread OwningThread { get; private set; }

        /// <summary>
        /// Hook run after each resize; empty here.
        /// </summary>
        protected virtual void AdjustLayout( ) { }



        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);

            AdjustLayout();
        }



        #region infrastructure

        protected void DoEvents()
        {
            System.Windows.Forms.Application.DoEvents();
        }


        /// <summary>
        /// The high nibble encodes the main bar and the low nibble the sub bar, so getPromilleMode
        /// combines them with OR. For example, MainStepping_SubPromille is 0x20 | 0x03 = 0x23. Off
        /// (0) means neither feedback flag is set.
        /// </summary>
        protected enum PromilleMode : int
        {
            Off = 0x00,


            MainRunning = 0x10,
            MainStepping = 0x20,
            MainPromille = 0x30,


            SubRunning = 0x01,
            SubStepping = 0x02,
            SubPromille = 0x03,

            MainRunning_SubRunning = MainRunning + SubRunning,
            MainStepping_SubStepping = MainStepping + SubStepping,
            MainPromille_SubPromille = MainPromille + SubPromille,

            MainRunning_SubStepping = MainRunning + SubStepping,
            MainRunning_SubPromille = MainRunning + SubPromille,

            MainStepping_SubRunning = MainStepping + SubRunning,
            MainStepping_SubPromille = MainStepping + SubPromille,

            MainPromille_SubRunning = MainPromille + SubRunning,
            MainPromille_SubStepping = MainPromille + SubStepping,
        }

        private delegate void RefreshLayoutInvoker(Session S);

        #region Layout Drawables

        int _ButtonBarWidth = 0;
        String _ContextInfo;
        String _WorkInfo;
        Color _WorkInfoColor;



        /// <summary>
        /// Plain stored value; unlike the other layout properties, setting it triggers no redraw.
        /// </summary>
        public int ButtonBarWidth
        {
            get
            {
                return _ButtonBarWidth ;
            }
            set
            {
                _ButtonBarWidth = value;
            }
        }
        /// <summary>
        /// Setting it on the UI thread with a handle first drops the UI thread's own Session via
        /// ExitLock. If no Session is then active, a redraw with a null Session is posted, or run
        /// at once when there is no handle yet. With a Session active, no redraw is started here.
        /// SendMessage(string, KitMessageType) also uses this value as the default context.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string ContextInfo
        {
            get
            {
                return _ContextInfo ;
            }
            set
            {
                _ContextInfo = value;

                lock (ActiveSessions)
                {

                    if (IsHandleCreated && !InvokeRequired)
                    {
                        ExitLock();
                    }

                    if (ActiveSession == null)
                    {
                        if (IsHandleCreated)
                        {
                            RefreshLayoutInvoker m = new RefreshLayoutInvoker(RefreshLayout);
                            BeginInvoke(m, new object[] { null });
                        }
                        else
                        {
                            RefreshLayout(null);
                        }
                    }
                }

            }
        }


        /// <summary>
        /// Redraws for the Session that is active when the setter runs; a null active Session is
        /// drawn as well.
        /// </summary>
        public string WorkInfo
        {
            get
            {
                return _WorkInfo ;
            }
            set
            {
                _WorkInfo = value;

                RefreshLayout();

            }
        }


        public Color WorkInfoColor
        {
            get
            {
                return _WorkInfoColor ;
            }
            set
            {
                _WorkInfoColor = value;
                RefreshLayout();
            }
        }
        #endregion

        private delegate void TriggerInvokedInvoker(Session S);
        #endregion //infrastructure






        #region main implementation

        /// <summary>
        /// Captures the active Session on the calling thread before any marshalling, so the later
        /// check in RefreshLayout(Session) compares against this snapshot.
        /// </summary>
        private void RefreshLayout()
        {
            RefreshLayout( ActiveSession );
        }

        /// <summary>
        /// Off the UI thread, the call is posted back via BeginInvoke and returns at once. On the
        /// UI thread, it draws only if S is still the last entry in ActiveSessions, so a refresh
        /// queued for a Session that was since replaced or removed is dropped. A null S passes only
        /// while the list is empty.
        /// </summary>
        private void RefreshLayout(Session S)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new RefreshLayoutInvoker(RefreshLayout), new object[] { S });
                return;
            }
            
            if (IsHandleCreated)
            {
                lock (ActiveSessions)
                {
                    if (ActiveSession != S) { return; }

                    SuspendLayout();

                    try
                    {

                        RefreshLayoutImpl( S );

                    }
                    finally { ResumeLayout(); }
                }

                // Refresh and DoEvents run after the lock is released; they force an immediate
                // repaint and process queued messages, including other posted refreshes.
                Refresh();
                DoEvents();
            }
            else
            {
                // it's too early we don't have a window handle yet...
                VisibleChanged += new EventHandler(Wo5StatusBar_VisibleChanged_RefreshLayout);
            }
        }

        /// <summary>
        /// Override point for drawing. It runs on the UI thread, inside the ActiveSessions lock,
        /// with layout suspended; S may be null when no Session is active.
        /// </summary>
        protected virtual void RefreshLayoutImpl(Session S)
        {
        }


        /// <summary>
        /// Deferred redraw: fires once the control becomes visible, removes itself, and draws the
        /// Session active at that time rather than the one from the original call.
        /// </summary>
        void Wo5StatusBar_VisibleChanged_RefreshLayout(object sender, EventArgs e)
        {
            if (Visible)
            {
                VisibleChanged -= new EventHandler(Wo5StatusBar_VisibleChanged_RefreshLayout);
                RefreshLayout();
                
            }
        }


        /// <summary>
        /// Each bar gets 0 when its use flag is off, regardless of the stored value. Example: main
        /// on with 500 gives 0x30, and sub on with -1 gives 0x02, so the result 0x32 is
        /// MainPromille_SubStepping.
        /// </summary>
        protected PromilleMode getPromilleMode(Session S)
        {
            int main = S.useMainProcesseFeedback
                          ? S.MainProgressPromille == -2
                                ? 0x10
                                : S.MainProgressPromille == -1
                                    ? 0x20
                                    : 0x30
                          : 0x00;

            int sub = S.useSubProcesseFeedback
                          ? S.SubProgresPromille == -2
                                ? 0x01
                                : S.SubProgresPromille == -1
                                    ? 0x02
                                    : 0x03
                          : 0x00;

            return (PromilleMode)(sub | main);
        }

        public event AbortRequestHandler AbortRequest;

        /// <summary>
        /// The base reports false and ignores assignments; derived classes can override both.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public virtual bool IsAbortable
        {
            get
            {
                return false;
            }
            set
            {
            }
        }

        /// <summary>
        /// Even the getter goes through EnterLock, so reading creates a Session for the calling
        /// thread if needed and makes it the active one. The setter redraws only when the value
        /// changes.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool UseMainProcesseFeedback
        {
            get
            {
                Session S = EnterLock();
                return S.useMainProcesseFeedback;
            }
            set
            {
                Session S = EnterLock();

                if (value != S.useMainProcesseFeedback)
                {

                    S.useMainProcesseFeedback = value;

                    RefreshLayout(S);

                }
            }
        }
        /// <summary>
        /// Same pattern as UseMainProcesseFeedback, applied to the sub bar.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool UseSubProcesseFeedback
        {
            get
            {
                Session S = EnterLock();
                return S.useSubProcesseFeedback;
            }
            set
            {
                Session S = EnterLock();

                if( value != S.useSubProcesseFeedback )
                {

                    S.useSubProcesseFeedback = value;

                    RefreshLayout(S);

                }
            }
        }

        /// <summary>
        /// The message flags below follow the same EnterLock-then-redraw-on-change pattern.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable( false)]
        public bool UseDoingMessageFeedback
        {
            get
            {
                Session S = EnterLock();
                return S.useDoingMessageFeedback;
            }
            set
            {
                Session S = EnterLock();

                if (value != S.useDoingMessageFeedback)
                {

                    S.useDoingMessageFeedback = value;

                    RefreshLayout(S);

                }
            }
        }
        [Browsable( false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool UseDoneMessageFeedback
        {
            get
            {
                Session S = EnterLock();
                return S.useDoneMessageFeedback;
            }
            set
            {
                Session S = EnterLock();

                if (value != S.useDoneMessageFeedback)
                {

                    S.useDoneMessageFeedback = value;

                    RefreshLayout(S);

                }
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public bool UseUserMessageFeedback
        {
            get
            {
                Session S = EnterLock();
                return S.useUserMessageFeedback;
            }
            set
            {

                Session S = EnterLock();
                if (value != S.useUserMessageFeedback)
                {
                    S.useUserMessageFeedback = value;

                    RefreshLayout(S);
                }
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public bool UseErrorMessageFeedback
        {
            get
            {
                Session S = EnterLock();
                return S.useErrorMessageFeedback;
            }
            set
            {

                Session S = EnterLock();
                if (value != S.useErrorMessageFeedback)
                {
                    S.useErrorMessageFeedback = value;

                    RefreshLayout(S);
                }
            }
        }
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool UseMessageFeedback
        {
            get
            {
                Session S = EnterLock();
                return S.useMessageFeedback;
            }
            set
            {

                Session S = EnterLock();
                if (value != S.useMessageFeedback)
                {
                    S.useMessageFeedback = value;

                    RefreshLayout(S);
                }
            }
        }




        /// <summary>
        /// Setting a value also switches the main bar on. -2 and -1 select the running and stepping
        /// modes; other values are stored as a promille without any range check. Trigger runs, or
        /// is posted, before the value is stored, and RefreshLayout runs after.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int PromilleMainProcess
        {
            get
            {
                Session S = EnterLock();
                return S.MainProgressPromille;
            }
            set
            {
                Session S = EnterLock();


                Trigger(S);
                S.useMainProcesseFeedback = true;
                S.MainProgressPromille = value;

                RefreshLayout(S);
            }
        }

        /// <summary>
        /// Sub-bar counterpart of PromilleMainProcess, with the same sentinels and the same
        /// ordering.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int PromilleSubProcess
        {

            get
            {
                Session S = EnterLock();
                return S.SubProgresPromille;
            }
            set
            {
                Session S = EnterLock();

                Trigger(S);
                S.useSubProcesseFeedback = true;
                S.SubProgresPromille = value;

                RefreshLayout(S);
            }
        }


        /// <summary>
        /// Also registers the calling thread's Session as the active one.
        /// </summary>
        public void Trigger()
        {
            Trigger( EnterLock() );
        }

        /// <summary>
        /// Marshals to the UI thread when called from elsewhere.
        /// </summary>
        private void Trigger(Session S)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new TriggerInvokedInvoker(TriggerInvoked),new object[]{ S });
            }
            else
            {
                TriggerInvoked(S);
            }
        }

        /// <summary>
        /// Checks under the ActiveSessions lock that S is still active before reading its progress
        /// values.
        /// </summary>
        private void TriggerInvoked(Session S)
        {
            lock (ActiveSessions)
            {

                if (ActiveSession == S)
                {
                    int MainProcessIterration = S.MainProgressPromille;
                    int SubProcessIterration = S.SubProgresPromille;
                }
            }
        }

        public void SendMessage(string Message, string Context, KitMessageType MessageType)
        {
            SendMessage(new KitMessage(Message, Context, MessageType));
        }

        /// <summary>
        /// Every SendMessage overload ends here, with this control's hash code as the ID.
        /// </summary>
        public void SendMessage(KitMessage Message)
        {
            SendMessageHandler(GetHashCode(), Message);
        }
        /// <summary>
        /// Uses ContextInfo as the message context.
        /// </summary>
        public void SendMessage(string Message, KitMessageType MessageType)
        {
            SendMessage(new KitMessage(Message, ContextInfo, MessageType));
        }


        /// <summary>
        /// The checks run in order, so a message flagged as several kinds is handled as the first
        /// match: doing, done, error, then user. A doing message overwrites the background text.
        /// Done and error messages append formatted text and set their flag. User messages append
        /// text without setting any flag, and any other kind only triggers and redraws.
        /// </summary>
        public void SendMessageHandler(int ID, KitMessage Message)
        {
            Session S = EnterLock();

            Trigger(S);

            if (Message.IsDoingMessage)
            {
                S.useDoingMessageFeedback = true;

                S.BackgroundContext = Message.Context;
                S.BackgroundMessage = Message.Message;


            }
            else if (Message.IsDoneMessage)
            {
                S.useDoneMessageFeedback = true;

                S.LogingText.Append(FormatDoneMessage(Message));

            }
            else if (Message.IsErrorMessage)
            {
                S.useErrorMessageFeedback = true;

                S.LogingText.Append(FormatErrorMessage(Message));

            }
            else if (Message.IsUserMessage)
            {
                S.LogingText.Append(FormatUserMessage(Message));
            }

            RefreshLayout(S);
        }

        /// <summary>
        /// Example: context Import and message Rows read at 14:05 give ##&lt;14:05&gt;#Import##
        /// INFO, a newline, Rows read and a newline. The time format follows the current culture.
        /// </summary>
        protected virtual String FormatUserMessage( KitMessage Message)
        {
            return string.Format(
@"##<{1}>#{2}## INFO{0}{3}{0}",
Environment.NewLine, // 0
DateTime.Now.ToShortTimeString(), // 1
Message.Context, //2
Message.Message //3
);
        }
        /// <summary>
        /// Wraps context, message and DebugInfo in a multi-line block framed by header and footer
        /// lines, with each part on its own line.
        /// </summary>
        protected virtual String FormatErrorMessage(KitMessage Message)
        {
            return string.Format(
@"######## FEHLER ########{0}##<{1}>#{2}##{0}{3}{0}  ##### DEBUG INFO ####{0}{4}{0}######## FEHLER ENDE ##{0}",
Environment.NewLine, // 0
DateTime.Now.ToShortTimeString(), // 1
Message.Context, //2
Message.Message, //3
Message.DebugInfo //4
);
        }

        /// <summary>
        /// Same layout as FormatUserMessage, without the INFO tag.
        /// </summary>
        protected virtual String FormatDoneMessage(KitMessage Message)
        {
            return string.Format(
@"##<{1}>#{2}##{0}{3}{0}",
Environment.NewLine, // 0
DateTime.Now.ToShortTimeString(), // 1
Message.Context, //2
Message.Message //3
);
        }

        /// <summary>
        /// Produces three lines: Kontext: with the context, then Operation:, then the message.
        /// </summary>
        protected virtual String FormatDoingMessage(KitMessage Message)
        {
            return string.Format("Kontext: {1}{0}Operation:{0}{2}", Environment.NewLine, Message.Context, Message.Message);
        }

        /// <summary>
        /// From a worker thread, ExitLock must run first because it removes the current thread's
        /// Session. The call is then reposted to the UI thread, where it redraws whichever Session
        /// is now active, or null. When called on the UI thread, it only redraws and keeps that
        /// thread's Session.
        /// </summary>
        public void Finished()
        {
            if (InvokeRequired)
            {

                ExitLock();

                BeginInvoke(new ThreadStart(Finished));
                return;
            }

            RefreshLayout( );
        }

        #endregion //main implementation

        #region ISessionSensitivity

        /// <summary>
        /// Returns the last list entry, or null when the list is empty. The setter ignores null and
        /// does nothing if the value is already last; otherwise it moves the existing node to the
        /// end or appends a new one. Nested reads of the getter inside the lock work because
        /// Monitor locks are re-entrant on the same thread.
        /// </summary>
        private Session ActiveSession
        {
            get
            {

                lock (ActiveSessions)
                {
                    return ActiveSessions.Count == 0
                                         ? null
                                         : ActiveSessions.Last.Value;
                }
            }

            set
            {
                if (value == null) { return;}

                lock (ActiveSessions)
                {
                    if (ActiveSession == value)
                    { return; }

                    LinkedListNode<Session> N = ActiveSessions.Find(value);

                    if (N == null)
                    {
                        N = new LinkedListNode<Session>(value);
                    }
                    else
                    {
                        ActiveSessions.Remove(N);
                    }

                    ActiveSessions.AddLast(N);
                }

            }
        }

        /// <summary>
        /// Despite the name, no lock is held on return. It returns the calling thread's Session,
        /// creating it on first use, and makes it the active one.
        /// </summary>
        private Session EnterLock()
        {

            Session S;

            // The lookup and the add run under one lock, so no thread reads the dictionary while
            // another adds to it.
            lock (SessionDic)
            {
                if (!SessionDic.TryGetValue(Thread.CurrentThread, out S) || S == null)
                {
                    S = new Session(Thread.CurrentThread);
                    SessionDic.Add(Thread.CurrentThread, S);
                }
            }


            ActiveSession = S;

            return S;
        }

        /// <summary>
        /// Removes the calling thread's Session from the dictionary and from ActiveSessions, so the
        /// previous entry becomes active; does nothing if the thread has no Session.
        /// </summary>
        private void ExitLock()
        {
            Session S = null;

            Thread T;

            lock (SessionDic)
            {
                T = Thread.CurrentThread;
                SessionDic.TryGetValue(T, out S);
                SessionDic.Remove(T);
            }

            if (S != null)
            {
                lock (ActiveSessions)
                {
                    ActiveSessions.Remove(S);
                }
            }

        }

        #endregion //ISessionSensitivity

        /// <summary>
        /// Pumps pending messages only on the UI thread; from other threads it returns without
        /// doing anything.
        /// </summary>
        public void Idle()
        {
            if (InvokeRequired) { return; }
            DoEvents();
        }

        #region IPlugin Members

        public Type PluginType
        {
            get
            {
                return typeof(IOperationFeedback);
            }
        }

        public void Initialize(IxvoTia.OfficeKit.RemoteLoader.PluginHostInfo.PluginInitInfo PluginInit, IxvoTia.OfficeKit.Plugin.FrameworksGlobalObjects ObjectBag)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        #endregion


        #region IPluginEqualityHandling Members

        public bool IsEqual(IxvoTia.OfficeKit.Plugin.HandlingInterfaces.IPluginEqualityHandling Testee)
        {
            return PluginEqualityHandling.IsEqual(this, Testee);
        }

        public bool IsEqualInstance(IxvoTia.OfficeKit.Plugin.HandlingInterfaces.IPluginEqualityHandling Testee)
        {
            return PluginEqualityHandling.IsEqualInstance(this, Testee);
        }

        public bool IsEqualType(IxvoTia.OfficeKit.Plugin.HandlingInterfaces.IPluginEqualityHandling Testee)
        {
            return PluginEqualityHandling.IsEqualType(this, Testee);
        }

        #endregion


        #region IKitLifetimeClient Members

        /// <summary>
        /// Lifetime bookkeeping is delegated to KITLifetimeService, with this control as the
        /// client.
        /// </summary>
        public void LiveWith(object LifetimeGuard)
        {
            KITLifetimeService.LiveWith(this, LifetimeGuard);
        }

        public void LiveWithout(object LifetimeGuard)
        {
            KITLifetimeService.LiveWithout(this, LifetimeGuard);
        }

        protected override void Dispose(bool disposing)
        {
            // remoted in the constructor and bound to a static event: let go with its window
            if (disposing) { KITLifetimeService.Dispose(this); Application.ThreadExit -= SessionDic.Application_ThreadExit; }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The getter hands out this list itself, so callers change it directly.
        /// </summary>
        private List<IKitSponsor> _LifetimeGuards = new List<IKitSponsor>();
        public List<IKitSponsor> LifetimeGuards
        {
            get
            {
                return _LifetimeGuards;
            }
        }

        #endregion


        #region ISponsor Members

        /// <summary>
        /// Grants no additional lease time when asked as a sponsor.
        /// </summary>
        public TimeSpan Renewal(ILease lease)
        {
            return TimeSpan.Zero;
        }

        #endregion
    }
}
