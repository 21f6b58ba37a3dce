using System;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;

namespace IxvoTia.OfficeKit.Helpers
{
    /// <summary>
    /// Runs an operation on its own background thread. An operation whose first parameter is an
    /// <see cref="IOperationFeedback"/> and that is given none gets a feedback window created by
    /// the local loader ("#Internal.OperationFeedback") with the title, context and delay given.
    /// </summary>
    public class OperationThread
    {
        #region Feedback interface

        /// <summary>
        /// Asks the operation to stop.
        /// </summary>
        public delegate void AbortRequestHandler();

        /// <summary>
        /// Receives progress and messages of a running operation; implemented by feedback
        /// windows, status bars and the splash screen.
        /// </summary>
        public interface IOperationFeedback
        {
            event AbortRequestHandler AbortRequest;

            bool IsAbortable { get; set; }

            bool UseMainProcesseFeedback { get; set; }
            bool UseSubProcesseFeedback { get; set; }
            bool UseDoingMessageFeedback { get; set; }
            bool UseDoneMessageFeedback { get; set; }
            bool UseUserMessageFeedback { get; set; }
            bool UseErrorMessageFeedback { get; set; }
            bool UseMessageFeedback { get; set; }

            /// <summary>
            /// Progress in per mille (0-1000); -1 steps, -2 runs without a value.
            /// </summary>
            int PromilleMainProcess { get; set; }
            int PromilleSubProcess { get; set; }

            void Trigger();

            void SendMessage(string Message, string Context, KitMessageType MessageType);
            void SendMessage(KitMessage Message);
            void SendMessage(string Message, KitMessageType MessageType);
            void SendMessageHandler(int ID, KitMessage Message);

            /// <summary>
            /// The operation has ended; the feedback closes or returns to its idle state.
            /// </summary>
            void Finished();

            /// <summary>
            /// Called while the caller waits, so a feedback can show itself or update.
            /// </summary>
            void Idle();
        }

        /// <summary>
        /// A feedback that sends everything on to another feedback, if there is one.
        /// </summary>
        public class OperationFeedback : MarshalByRefObject, IOperationFeedback
        {
            private readonly IOperationFeedback Target;

            public OperationFeedback(IOperationFeedback Target)
            {
                this.Target = Target;
            }

            public event AbortRequestHandler AbortRequest
            {
                add { if (Target != null) Target.AbortRequest += value; }
                remove { if (Target != null) Target.AbortRequest -= value; }
            }

            private bool _IsAbortable, _Main, _Sub, _Doing, _Done, _User, _Error, _Message;
            private int _PromilleMain, _PromilleSub;

            public bool IsAbortable { get { return Target != null ? Target.IsAbortable : _IsAbortable; } set { if (Target != null) Target.IsAbortable = value; else _IsAbortable = value; } }
            public bool UseMainProcesseFeedback { get { return Target != null ? Target.UseMainProcesseFeedback : _Main; } set { if (Target != null) Target.UseMainProcesseFeedback = value; else _Main = value; } }
            public bool UseSubProcesseFeedback { get { return Target != null ? Target.UseSubProcesseFeedback : _Sub; } set { if (Target != null) Target.UseSubProcesseFeedback = value; else _Sub = value; } }
            public bool UseDoingMessageFeedback { get { return Target != null ? Target.UseDoingMessageFeedback : _Doing; } set { if (Target != null) Target.UseDoingMessageFeedback = value; else _Doing = value; } }
            public bool UseDoneMessageFeedback { get { return Target != null ? Target.UseDoneMessageFeedback : _Done; } set { if (Target != null) Target.UseDoneMessageFeedback = value; else _Done = value; } }
            public bool UseUserMessageFeedback { get { return Target != null ? Target.UseUserMessageFeedback : _User; } set { if (Target != null) Target.UseUserMessageFeedback = value; else _User = value; } }
            public bool UseErrorMessageFeedback { get { return Target != null ? Target.UseErrorMessageFeedback : _Error; } set { if (Target != null) Target.UseErrorMessageFeedback = value; else _Error = value; } }
            public bool UseMessageFeedback { get { return Target != null ? Target.UseMessageFeedback : _Message; } set { if (Target != null) Target.UseMessageFeedback = value; else _Message = value; } }
            public int PromilleMainProcess { get { return Target != null ? Target.PromilleMainProcess : _PromilleMain; } set { if (Target != null) Target.PromilleMainProcess = value; else _PromilleMain = value; } }
            public int PromilleSubProcess { get { return Target != null ? Target.PromilleSubProcess : _PromilleSub; } set { if (Target != null) Target.PromilleSubProcess = value; else _PromilleSub = value; } }

            public void Trigger() { if (Target != null) Target.Trigger(); }
            public void SendMessage(string Message, string Context, KitMessageType MessageType) { SendMessage(new KitMessage(Message, Context, MessageType)); }
            public void SendMessage(string Message, KitMessageType MessageType) { SendMessage(new KitMessage(Message, null, MessageType)); }
            public void SendMessage(KitMessage Message)
            {
                if (Target != null)
                    Target.SendMessage(Message);
                else
                    System.Diagnostics.Trace.WriteLine(Message.ToString(), "OperationFeedback");
            }
            public void SendMessageHandler(int ID, KitMessage Message) { SendMessage(Message); }
            public void Finished() { if (Target != null) Target.Finished(); }
            public void Idle() { if (Target != null) Target.Idle(); }
        }

        #endregion

        private readonly Delegate Operation;
        private readonly object[] Args;
        private readonly ManualResetEvent Done = new ManualResetEvent(false);
        private readonly object SyncRoot = new object();
        private EventHandler _OperationFinished;
        private bool Ended;
        private IOperationFeedback OwnFeedback;
        private Thread WorkThread;

        public string Title { get; private set; }
        public string Context { get; private set; }

        /// <summary>
        /// The value the operation returned; null for void operations or after an exception.
        /// </summary>
        public object Result { get; private set; }

        /// <summary>
        /// The exception the operation ended with, or null.
        /// </summary>
        public Exception Exception { get; private set; }

        public bool IsFinished
        {
            get { return Done.WaitOne(0); }
        }

        /// <summary>
        /// Raised on the operation's thread when it has ended, before WaitForResult returns; a
        /// handler added after the end is called at once.
        /// </summary>
        public event EventHandler OperationFinished
        {
            add
            {
                bool callNow;
                lock (SyncRoot)
                {
                    callNow = Ended;
                    if (!callNow)
                        _OperationFinished += value;
                }
                if (callNow)
                    value(this, EventArgs.Empty);
            }
            remove
            {
                lock (SyncRoot)
                    _OperationFinished -= value;
            }
        }

        private OperationThread(string Title, string Context, Delegate Operation, object[] Args)
        {
            if (Operation == null)
                throw new ArgumentNullException("Operation");
            this.Title = Title;
            this.Context = Context;
            this.Operation = Operation;
            this.Args = Args ?? new object[0];
        }

        #region Start

        public static OperationThread PerformOperationNoWait(Delegate Operation, params object[] Args)
        {
            return PerformOperationNoWait(null, null, TimeSpan.MinValue, Operation, Args);
        }

        /// <summary>
        /// Starts the operation and returns at once.
        /// </summary>
        /// <param name="Delay">How long a created feedback window waits before it shows; see
        /// OperationFeedbackForm.</param>
        public static OperationThread PerformOperationNoWait(string Title, string Context, TimeSpan Delay, Delegate Operation, params object[] Args)
        {
            OperationThread ot = new OperationThread(Title, Context, Operation, Args);
            ot.Start(Delay);
            return ot;
        }

        /// <summary>
        /// Runs the operation on its own thread and waits for it, keeping the caller's message
        /// loop alive; returns the operation's result or throws its exception.
        /// </summary>
        public static object PerformOperationWait(Delegate Operation, params object[] Args)
        {
            return PerformOperationWait(null, null, TimeSpan.MinValue, Operation, Args);
        }

        public static object PerformOperationWait(string Title, string Context, TimeSpan Delay, Delegate Operation, params object[] Args)
        {
            OperationThread ot = PerformOperationNoWait(Title, Context, Delay, Operation, Args);
            ot.WaitForResult();
            if (ot.Exception != null)
                throw new TargetInvocationException(ot.Exception.Message, ot.Exception);
            return ot.Result;
        }

        private void Start(TimeSpan Delay)
        {
            object[] callArgs = PrepareArguments(Delay);
            WorkThread = new Thread(() => Run(callArgs));
            WorkThread.IsBackground = true;
            WorkThread.Name = Title ?? "OperationThread";
            WorkThread.SetApartmentState(ApartmentState.STA);
            WorkThread.Start();
        }

        /// <summary>
        /// Supplies a feedback for an operation that takes one as its first parameter but was
        /// given fewer arguments than it has parameters.
        /// </summary>
        private object[] PrepareArguments(TimeSpan Delay)
        {
            ParameterInfo[] parameters = Operation.Method.GetParameters();
            if (parameters.Length == Args.Length + 1 && typeof(IOperationFeedback).IsAssignableFrom(parameters[0].ParameterType))
            {
                OwnFeedback = CreateFeedback(Delay);
                object[] withFeedback = new object[Args.Length + 1];
                withFeedback[0] = OwnFeedback;
                Array.Copy(Args, 0, withFeedback, 1, Args.Length);
                return withFeedback;
            }
            return Args;
        }

        private IOperationFeedback CreateFeedback(TimeSpan Delay)
        {
            IOperationFeedback feedback = null;
            try
            {
                RemoteLoader.ILocalLoader loader = RemoteLoader.Loader.GetLocalLoader();
                if (loader != null)
                    feedback = loader.CreatePluginInstance("#Internal.OperationFeedback", Title ?? Context ?? string.Empty, Context ?? Title ?? string.Empty, Delay) as IOperationFeedback;
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.TraceWarning("OperationThread: no feedback window: {0}", ex.Message);
            }
            // Without a feedback window the messages go to the trace.
            return feedback ?? new OperationFeedback(null);
        }

        private void Run(object[] CallArgs)
        {
            try
            {
                Result = Operation.DynamicInvoke(CallArgs);
            }
            catch (TargetInvocationException ex)
            {
                Exception = ex.InnerException ?? ex;
            }
            catch (Exception ex)
            {
                Exception = ex;
            }
            finally
            {
                if (OwnFeedback != null)
                {
                    try { OwnFeedback.Finished(); }
                    catch (Exception) { }
                }
                // The handlers run before the waiting callers are released.
                EventHandler handler;
                lock (SyncRoot)
                {
                    Ended = true;
                    handler = _OperationFinished;
                    _OperationFinished = null;
                }
                if (handler != null)
                {
                    try { handler(this, EventArgs.Empty); }
                    catch (Exception ex) { System.Diagnostics.Trace.TraceError("OperationThread.OperationFinished: {0}", ex); }
                }
                Done.Set();
            }
        }

        #endregion

        /// <summary>
        /// Blocks until the operation has ended; a caller with a message loop keeps pumping it.
        /// </summary>
        public void WaitForResult()
        {
            // a modal window shown in a plug-in's domain runs no Application.Run there: its thread pumps too
            if (Application.MessageLoop || (Application.OpenForms.Count > 0 && !Application.OpenForms[0].InvokeRequired))
            {
                while (!Done.WaitOne(50))
                {
                    if (OwnFeedback != null)
                    {
                        try { OwnFeedback.Idle(); }
                        catch (Exception) { }
                    }
                    Application.DoEvents();
                }
                // Mono keeps one message queue per AppDomain: the close that Finished posted to a
                // feedback window of another domain runs only when that domain pumps it.
                if (OwnFeedback != null)
                {
                    try { OwnFeedback.Idle(); }
                    catch (Exception) { }
                }
            }
            else
            {
                Done.WaitOne();
            }
        }

        public bool WaitForResult(TimeSpan Timeout)
        {
            return Done.WaitOne(Timeout);
        }
    }
}
