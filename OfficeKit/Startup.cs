/*
 * Starts the framework as a WinForms ApplicationContext. RunFramework runs a message loop around
 * Startup, whose constructor starts a foreground STA FrameworkThread, hands it and the logon
 * delegate to the splash screen, and shows the splash from within the loop. When the splash
 * reports its preparations done, the logged-on principal is set on the UI thread and on the
 * framework thread, and then the management form opens. Closing that form logs out and ends the
 * loop; so does a splash that closes without OK. FrameworkThread runs one queue of tasks, each
 * with a context and an optional completion notification, and it stops once it is disposed or
 * stays idle past its timeout after the main task.
 */
using IxvoTia.OfficeKit.Plugin.PluginInterfaces;
using IxvoTia.OfficeKit.RemoteLoader;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Security.Principal;
using System.Windows.Forms;
using IxvoTia.OfficeKit.ErrorHandling;
using IxvoTia.OfficeKit.Logon;
using System.Diagnostics.CodeAnalysis;

namespace IxvoTia.OfficeKit
{
    /// <summary>
    /// Contains methods to start up office kit.
    /// </summary>
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
    public sealed class Startup : ApplicationContext
    {
        /// <summary>
        /// Signalled from the framework thread once that thread's principal has been set.
        /// </summary>
        ManualResetEvent OfficeKitPrincipalSet = new ManualResetEvent(false);
        /// <summary>
        /// Read by FrameworkThread.WaitForTask, which disposes the thread when this context has
        /// been disposed.
        /// </summary>
        bool disposed = false;
        private FrameworkThread OfficeKitThread = null;

        /// <summary>
        /// Inits the global error handling.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        public static void InitGlobalErrorHandling()
        {
            // Naming a thread that already has a name throws, and that error is ignored here.
            try
            {
                Thread.CurrentThread.Name = "Framework Startup";
            }
            catch { }
            // add plugin path to assembly probing
            AppDomain.CurrentDomain.AppendPrivatePath(@"Plugins");
            // This is kept in a separate method so that the types it references are resolved when
            // it is compiled, which happens after the private path above has been appended.
            AfterPrivatePath_InitGlobalErrorHandling();
            ComponentManager.GetInstance();
        }

        private static void AfterPrivatePath_InitGlobalErrorHandling()
        {
            // catch exceptions in the ui thread (if the user chooses to continue instead of abort)
            Application.SetUnhandledExceptionMode(UnhandledExceptionMode.CatchException);
            // In CatchException mode, exceptions on the UI thread go to this handler and the
            // domain handler below covers the other threads.
            Application.ThreadException += new ThreadExceptionEventHandler(ErrorHandler.Application_ThreadException);

            // catch all exceptions in all threads
            AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(ErrorHandler.CurrentDomain_UnhandledException);

            Loader.HandleTrace();
        }

        /// <summary>
        /// Runs the framework.
        /// </summary>
        /// <param name="SplashScreen">The splashscreen to use for the current session.</param>
        /// <param name="args">The command line arguments.</param>
        public static void RunFramework(SplashScreenBase SplashScreen, string[] args)
        {
            try
            {
                // Blocks until ExitThread is called on this context.
                Application.Run(new Startup(SplashScreen));
                // Plug-in domains still loaded (e.g. after a failed logon) are unloaded here; left
                // to the finalizers, their unload delays the end of the process.
                ComponentManager.GetInstance().UnloadAllDomains();
            }
            catch (Exception exc)
            {
                // Failures in the loop are logged but not rethrown, so the method returns
                // normally.
                string info = ErrorHandler.GetDebugInfo(exc);
                System.Diagnostics.Trace.TraceError(info);
                ApplicationErrorHandling.WriteMessageFileToLog("Application.Run.Error", info, 3);
            }
        }

        Startup(SplashScreenBase SplashScreen)
        {
            SplashScreen.Logon = OfficeKitLogon.Authenticate;
            // The framework thread starts its loop as soon as it is constructed.
            OfficeKitThread = new FrameworkThread(this);
            SplashScreen.FrameworkThread = OfficeKitThread;
            SplashScreen.FormClosed += new FormClosedEventHandler(SplashScreen_FormClosed);
            SplashScreen.FrameworkPreparationsDone += new SplashScreenBase.FrameworkPreparationsDoneHandler(SplashScreen_FrameworkPreparationsDone);
            // Shown from the message loop: the splash's Shown handler runs the logon, which must
            // run inside Application.Run (Mono raises Shown at once when Show comes before the loop).
            if (SplashScreen.Handle != IntPtr.Zero)
                SplashScreen.BeginInvoke(new MethodInvoker(SplashScreen.Show));
        }

        /// <summary>
        /// Callback receives an Exception on failure; on success it is passed on to the management
        /// form.
        /// </summary>
        void SplashScreen_FrameworkPreparationsDone(object sender, ParameterizedThreadStart Callback)
        {
            SplashScreenBase SplashScreen = sender as SplashScreenBase;
            if (SplashScreen == null)
                ExitThread();

            if (SplashScreen.DialogResult != DialogResult.OK)
            {
                Callback(new Exception("Initialisierung fehlgeschlagen!"));
                return;
            }

            if (SplashScreen.Principal == null)
            {
                Callback(new Exception("Initialisierung fehlgeschlagen!"));
                return;
            }

            // Thread.CurrentPrincipal is per thread, so it is set here for the UI thread and in
            // the queued task for the framework thread.
            Thread.CurrentPrincipal = SplashScreen.Principal;

            OfficeKitThread.AddTask(
                                   delegate(object dummy)
                                   {
                                       Thread.CurrentPrincipal = SplashScreen.Principal;
                                   },
                                   delegate(object dummy)
                                   {
                                       OfficeKitPrincipalSet.Set();
                                   },
                                   null);

            // Pumps messages every 25 ms until the framework thread has run the task above, after
            // any tasks already queued ahead of it.
            while (!OfficeKitPrincipalSet.WaitOne(25, false))
            {
                Application.DoEvents();
            }

            OfficeKitManagement OKM = new OfficeKitManagement(Callback);
            OKM.FormClosed += new FormClosedEventHandler(OfficeKitManagement_FormClosed);
            OKM.FrameworkThread = OfficeKitThread;
            OKM.Show();
        }

        /// <summary>
        /// After an OK close the loop keeps running for the management form; any other result ends
        /// it.
        /// </summary>
        void SplashScreen_FormClosed(object sender, FormClosedEventArgs e)
        {
            SplashScreenBase SplashScreen = sender as SplashScreenBase;
            if (SplashScreen == null)
                ExitThread();

            SplashScreen.FormClosed -= SplashScreen_FormClosed;

            if (SplashScreen.DialogResult != DialogResult.OK)
            {
                ExitThread();
            }            
        }

        /// <summary>
        /// Logout runs before the loop ends.
        /// </summary>
        void OfficeKitManagement_FormClosed(object sender, FormClosedEventArgs e)
        {
            OfficeKitManagement OKM = sender as OfficeKitManagement;
            if (OKM == null)
                ExitThread();

            OfficeKitLogon.Logout();
            ExitThread();
        }

        /// <summary>
        /// Disposes resources allocated by this instance.
        /// </summary>
        /// <param name="disposing">if set to <c>true</c> the method is called through a call to <see cref="IDisposable.Dispose"/>.</param>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            try
            {
                // Setting disposed below also lets the framework thread's wait loop dispose
                // itself.
                OfficeKitThread.Dispose();
            }
            catch { }
            disposed = true;
        }

        /// <summary>
        /// Exits the thread.
        /// </summary>
        protected override void ExitThreadCore()
        {
            // Disposing first sets the thread's flag and wakes its wait, so the loop can exit.
            OfficeKitThread.Dispose();
            base.ExitThreadCore();
        }

        internal sealed class FrameworkThread : IDisposable
        {
            internal delegate void ThreadFinished(object StartContext);
            /// <summary>
            /// Set while tasks are queued; after disposal it stays set, so every wait returns at
            /// once.
            /// </summary>
            ManualResetEvent WaitingForTask = new ManualResetEvent(false);
            /// <summary>
            /// The three queues are always enqueued and dequeued together under a lock on Tasks, so
            /// entries at the same position belong together.
            /// </summary>
            Queue<ParameterizedThreadStart> Tasks = new Queue<ParameterizedThreadStart>();
            Queue<ThreadFinished> Notifys = new Queue<ThreadFinished>();
            Queue<object> TaskContexts = new Queue<object>();
            /// <summary>
            /// Set by the AddMainTask wrapper and needed before the idle timeout can end the
            /// thread.
            /// </summary>
            bool MainTaskDone = false;
            Startup Owner = null;
            Thread LoopThread = null;

            public FrameworkThread(Startup Owner)
            {
                this.Owner = Owner;
                LoopThread = new Thread(TaskLoop);
                LoopThread.ApartmentState = ApartmentState.STA;
                // A foreground thread keeps the process alive until TaskLoop returns.
                LoopThread.IsBackground = false;
                LoopThread.Name = "OfficeKit";
                LoopThread.Start();
            }

            public void AddTask(ParameterizedThreadStart Task, ThreadFinished NotifyFinished, object TaskContext)
            {
                lock (Tasks)
                {
                    Tasks.Enqueue(Task);
                    TaskContexts.Enqueue(TaskContext);
                    Notifys.Enqueue(NotifyFinished);
                    WaitingForTask.Set();
                }
            }

            public void AddMainTask(ParameterizedThreadStart Task, ThreadFinished NotifyFinished, object TaskContext)
            {
                // The wrapper marks the main task done before it forwards the error or the context
                // to the caller's notification.
                ThreadFinished Inner = delegate(object context)
                {
                    MainTaskDone = true;
                    if (NotifyFinished != null)
                        NotifyFinished(context);
                };

                AddTask(Task, Inner, TaskContext);
            }

            void WaitForTask()
            {
                // Wait for Tasks
                int MainTaskWaitTimeOut = 0;
                // Polls every 25 ms; after 251 timed-out waits with the main task done, about 6.3
                // seconds, the thread disposes itself and ends the application loop.
                while (!WaitingForTask.WaitOne(25, true) && !disposed)
                {
                    if (Owner.disposed)
                    {
                        Dispose();
                        return;
                    }
                    //Wird Nachgeladen, weitere Tasks könnten hinzugefügt werden
                    if (MainTaskWaitTimeOut > 250 && MainTaskDone)
                    {
                        if (System.Diagnostics.Debugger.IsAttached)
                            System.Diagnostics.Debugger.Break();
                        Dispose();
                        Owner.ExitThread();
                        return;
                    }
                    MainTaskWaitTimeOut++;
                }
            }

            void TaskLoop()
            {
                ApplicationErrorHandling.AddGlobalErrorHandler();

                WaitForTask();

                ParameterizedThreadStart Task;
                ThreadFinished NotifyFinished;
                object arg;
                // The loop ends when WaitForTask returns with the queue empty, whether through
                // disposal or through the idle timeout.
                while (Tasks.Count > 0)
                {
                    // get task
                    lock (Tasks)
                    {
                        Task = Tasks.Dequeue();
                        arg = TaskContexts.Dequeue();
                        NotifyFinished = Notifys.Dequeue();

                        // The event is reset only when the queue is empty and the thread is not
                        // disposed, so that a disposed thread never blocks again.
                        if (Tasks.Count == 0 && !disposed)
                            WaitingForTask.Reset();
                    }
                    
                    // execute task
                    if (Task != null)
                    {
                        Exception Error = null;
                        try
                        {
                            Task(arg);
                        }
                        catch (Exception exc)
                        {
                            // The notification receives the exception if the task failed, or the
                            // task's own argument otherwise.
                            Error = exc;
                        }

                        // notify
                        if (NotifyFinished != null)
                            NotifyFinished(Error != null ? Error : arg);

                        // An error with this message is still passed to the notification but is
                        // not logged.
                        if (Error != null && Error.Message != "DB_BackupAutomaticCheck")
                        {
                            string ErrorInfo = ErrorHandler.GetDebugInfo(Error);
                            System.Diagnostics.Trace.TraceError(ErrorInfo);
                            ApplicationErrorHandling.WriteMessageFileToLog("Startup.TaskLoop.Error", ErrorInfo, 3);

                            // A forced-shutdown wrapper is unwrapped so that an inner
                            // configuration error still reaches its handler.
                            if (Error is ErrorHandler.ForceShutDownException)
                                Error = ((ErrorHandler.ForceShutDownException)Error).InnerException;

                            if (Error is System.Configuration.ConfigurationException)
                                ApplicationErrorHandling.HandleWindowsConfigSystemError((System.Configuration.ConfigurationException)Error);
                        }
                    }

                    WaitForTask();
                }

                try //Prevent harmless Exception
                {
                    LoopThread = null;
                    WaitingForTask = null;
                    Tasks = null;
                    TaskContexts = null;
                }
                catch { }
            }

            Boolean disposed = false;
            public void Dispose()
            {
                Dispose(true);
                GC.SuppressFinalize(this);
            }

            /// <summary>
            /// Only raises the flag and wakes the loop; it neither waits for the thread nor stops
            /// it.
            /// </summary>
            private void Dispose(Boolean disposing)
            {
                try
                {
                    disposed = true;
                }
                catch { }

                try
                {
                    WaitingForTask.Set();
                }
                catch { }
            }

            ~FrameworkThread()
            {
                Dispose(false);
            }

            internal Thread GetThread()
            {
                // Returns null once TaskLoop has finished, because the loop clears this field at
                // its end.
                return LoopThread;
            }
        }
    }
}
