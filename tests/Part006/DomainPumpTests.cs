using System;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using IxvoTia.OfficeKit.RemoteLoader;
using Xunit;

namespace IxvoTia.Tests.Part006
{
    /// <summary>
    /// A window of one plug-in domain (the filter window, a drop-down search) while another domain's window runs its
    /// modal loop on the same thread: under Mono each domain has its own message queue, the loaders' pumps serve it.
    /// </summary>
    [Collection("Plugin host")]
    public class DomainPumpTests
    {
        const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;

        [Fact]
        public void AWindowOfAnotherDomainIsServedWhileTheHostsBoxesAndAModalWindowRun()
        {
            AppDomain domain = AppDomain.CreateDomain("pumped", null, AppDomain.CurrentDomain.SetupInformation);
            try
            {
                Loader.GetRemoteLoader(domain, null);
                bool asked = false, served = false, servedClosed = false;
                Thread ui = new Thread(() =>
                {
                    domain.DoCallBack(ShowWindowWithPendingWork);
                    // the host's question of the main menu's Datei commands (006 "#Internal.UserManagement...", here
                    // refused for want of the right): the menu's domain closes its drop-down only when it is served
                    asked = ServedWhileModal(domain, () => HostRequest("#Internal.UserManagement.Allgemein+Benutzer", null));
                    // with a click on the window: the menu opened its entry (on Return too) under the host's question
                    domain.DoCallBack(PostClick);
                    // the host's error box (006 "#Internal.ShowError"), as a list window's error raises it
                    served = ServedWhileModal(domain, () => HostRequest("#Internal.ShowError", new ParamContainer("Fehler", "Liste", "CurrentRow", "", false)));
                    // its last window closed: Mono's X driver destroys the window only when the domain's queue is read
                    domain.DoCallBack(CloseWindowWithPendingWork);
                    servedClosed = ServedWhileModal(domain, () => new Form().ShowDialog());
                });
                ui.SetApartmentState(ApartmentState.STA);
                ui.IsBackground = true;
                ui.Start();
                Assert.True(ui.Join(TimeSpan.FromMinutes(2)), "the windows' thread not ended within 2 minutes");
                Assert.True(asked);
                Assert.True(served);
                Assert.Null(domain.GetData("clicked"));
                Assert.True(servedClosed);
            }
            finally
            {
                Loader.UnregisterRemoteLoader(domain);
                AppDomain.Unload(domain);
            }
        }

        static void PostClick()
        {
            Form menu = Application.OpenForms[0];
            menu.MouseDown += delegate { AppDomain.CurrentDomain.SetData("clicked", true); };
            Type msg = typeof(Form).Assembly.GetType("System.Windows.Forms.Msg");
            typeof(Form).Assembly.GetType("System.Windows.Forms.XplatUI").GetMethod("PostMessage", Any, null, new[] { typeof(IntPtr), msg, typeof(IntPtr), typeof(IntPtr) }, null)
                .Invoke(null, new object[] { menu.Handle, Enum.ToObject(msg, 0x201), (IntPtr)1, (IntPtr)0x100010 });
            PostWork();
        }

        /// <summary>
        /// A plug-in domain unloaded while another domain's window runs (the 2-minute cleanup): its pump leaves the
        /// loops when its unload begins. A call of the loops into it while Mono freed it crashed the program (SIGSEGV
        /// in the call, "pthread_mutex_destroy failed" in the unload).
        /// </summary>
        [Fact]
        public void ADomainWhoseUnloadBeganIsNotPumpedAnyMore()
        {
            AppDomain gone = AppDomain.CreateDomain("gone", null, AppDomain.CurrentDomain.SetupInformation);
            AppDomain list = AppDomain.CreateDomain("list", null, AppDomain.CurrentDomain.SetupInformation);
            Counts counts = new Counts();
            bool unloaded = false;
            try
            {
                Loader.GetRemoteLoader(gone, null);
                Loader.GetRemoteLoader(list, null);
                gone.SetData("counts", counts);
                Thread ui = new Thread(() =>
                {
                    gone.DoCallBack(CountServedDuringUnload);
                    Loader.UnregisterRemoteLoader(gone);
                    Thread unloader = new Thread(() => { Thread.Sleep(800); AppDomain.Unload(gone); }) { IsBackground = true };
                    unloader.Start();
                    list.DoCallBack(ModalForAWhile);
                    unloaded = unloader.Join(TimeSpan.FromMinutes(2));
                });
                ui.SetApartmentState(ApartmentState.STA);
                ui.IsBackground = true;
                ui.Start();
                Assert.True(ui.Join(TimeSpan.FromMinutes(2)), "the windows' thread not ended within 2 minutes");
                Assert.True(unloaded, "the domain's unload not ended within 2 minutes");
                Assert.True(counts.Before > 0);
                Assert.Equal(0, counts.During);
            }
            finally
            {
                Loader.UnregisterRemoteLoader(list);
                AppDomain.Unload(list);
            }
        }

        /// <summary>
        /// Mono's X driver of each domain installs its Xlib error handler for the whole process: once a plug-in domain with
        /// windows is unloaded, X errors go to the host's again (the next one called into the freed domain: SIGSEGV).
        /// </summary>
        [Fact]
        public void AnUnloadedDomainLeavesTheXErrorsToTheHost()
        {
            using (Form host = new Form()) host.Handle.ToString();
            AppDomain domain = AppDomain.CreateDomain("x errors", null, AppDomain.CurrentDomain.SetupInformation);
            Loader.GetRemoteLoader(domain, null);
            domain.DoCallBack(WindowWithPump);
            Loader.UnregisterRemoteLoader(domain);
            AppDomain.Unload(domain);
            Type x11 = typeof(Form).Assembly.GetType("System.Windows.Forms.XplatUIX11");
            Delegate handler = (Delegate)x11.GetField("ErrorHandler", Any).GetValue(null);
            IntPtr before = (IntPtr)x11.GetMethod("XSetErrorHandler", Any).Invoke(null, new object[] { handler });
            Assert.Equal(System.Runtime.InteropServices.Marshal.GetFunctionPointerForDelegate(handler), before);
        }

        static void WindowWithPump()
        {
            typeof(Loader).GetMethod("StartPump", Any).Invoke(null, null);
            using (Form window = new Form()) window.Handle.ToString();
        }

        public sealed class Counts : MarshalByRefObject
        {
            public int Before { get; set; }
            public int During { get; set; } = -1;
        }

        static int Served;

        /// <summary>In the domain to be unloaded: its pump, a timer served by the loops, and a slow unload handler.</summary>
        static void CountServedDuringUnload()
        {
            typeof(Loader).GetMethod("StartPump", Any).Invoke(null, null);
            var timer = new System.Windows.Forms.Timer { Interval = 10 };
            timer.Tick += delegate { Served++; };
            timer.Start();
            AppDomain.CurrentDomain.DomainUnload += delegate
            {
                Counts counts = (Counts)AppDomain.CurrentDomain.GetData("counts");
                int before = Served;
                Thread.Sleep(1000);
                counts.Before = before;
                counts.During = Served - before;
            };
        }

        /// <summary>In the other domain: a window's modal loop for 2.5 s.</summary>
        static void ModalForAWhile()
        {
            typeof(Loader).GetMethod("StartPump", Any).Invoke(null, null);
            using (Form dialog = new Form { Text = "Aufträge" })
            {
                var watch = new System.Windows.Forms.Timer { Interval = 2500 };
                watch.Tick += delegate { dialog.Close(); };
                dialog.Shown += delegate { watch.Start(); };
                dialog.ShowDialog();
                watch.Dispose();
            }
        }

        static void HostRequest(string Id, ParamContainer Params)
        {
            Type components = typeof(Loader).Assembly.GetType("IxvoTia.OfficeKit.ComponentManager", true);
            object host = components.GetMethod("GetInstance", Any).Invoke(null, null);
            try
            {
                components.GetMethod("RemoteLoader_PluginCreationRequested", Any).Invoke(host, new object[] { Id, Params });
            }
            catch (TargetInvocationException) { }    // Beenden
        }

        /// <summary>A print session's domain (023's dialogs: mail, PDF file) takes its turn in the loops too.</summary>
        [Fact]
        public void AWindowOfAnotherDomainIsServedWhileAPrintSessionsDialogRuns()
        {
            AppDomain list = AppDomain.CreateDomain("list", null, AppDomain.CurrentDomain.SetupInformation);
            AppDomain print = AppDomain.CreateDomain("print", null, AppDomain.CurrentDomain.SetupInformation);
            try
            {
                Loader.GetRemoteLoader(list, null);
                Loader.GetRemoteLoader(print, null);
                bool served = false;
                Thread ui = new Thread(() =>
                {
                    list.DoCallBack(ShowWindowWithPendingWork);
                    print.DoCallBack(PrintSessionDialog);
                    served = list.GetData("served") != null;
                    list.DoCallBack(CloseWindowWithPendingWork);
                });
                ui.SetApartmentState(ApartmentState.STA);
                ui.IsBackground = true;
                ui.Start();
                Assert.True(ui.Join(TimeSpan.FromMinutes(2)), "the windows' thread not ended within 2 minutes");
                Assert.True(served);
            }
            finally
            {
                Loader.UnregisterRemoteLoader(list);
                Loader.UnregisterRemoteLoader(print);
                AppDomain.Unload(list);
                AppDomain.Unload(print);
            }
        }

        sealed class Manager : IxvoTia.OfficeKit.Plugin.PrintManager
        {
            public override IxvoTia.OfficeKit.Printing.KitPrintServiceInfos PrintServiceProvider { get { return null; } }
            protected override MarshalByRefObject CreatePrintAdapter(IntPtr OwnerHandle) { return new System.ComponentModel.Component(); }
        }

        /// <summary>In the print manager's domain: a print session, whose dialog runs for a while.</summary>
        static void PrintSessionDialog()
        {
            new Manager().GetService(typeof(IxvoTia.OfficeKit.Printing.IPrintAdapter).FullName, new object[] { IntPtr.Zero });
            using (Form dialog = new Form { Text = "E-Mail versenden" })
            {
                var watch = new System.Windows.Forms.Timer { Interval = 1500 };
                watch.Tick += delegate { dialog.Close(); };
                dialog.Shown += delegate { watch.Start(); };
                dialog.ShowDialog();
                watch.Dispose();
            }
        }

        /// <summary>Runs the modal loop until the plug-in domain's work was done (at most 5 s).</summary>
        static bool ServedWhileModal(AppDomain domain, Action Modal)
        {
            bool served = false;
            var watch = new System.Windows.Forms.Timer { Interval = 100 };
            DateTime end = DateTime.Now.AddSeconds(5);
            watch.Tick += delegate
            {
                served = domain.GetData("served") != null;
                if (served || DateTime.Now > end)
                    foreach (Form f in Application.OpenForms) { f.Close(); break; }
            };
            watch.Start();
            Modal();
            watch.Dispose();
            return served;
        }

        /// <summary>In the plug-in domain: its window, with work posted to its message queue.</summary>
        static void ShowWindowWithPendingWork()
        {
            typeof(Loader).GetMethod("StartPump", Any).Invoke(null, null);
            new Form { Text = "Filter" }.Show();
            PostWork();
        }

        static void PostWork()
        {
            AppDomain.CurrentDomain.SetData("served", null);
            Application.OpenForms[0].BeginInvoke(new MethodInvoker(() => AppDomain.CurrentDomain.SetData("served", true)));
        }

        /// <summary>In the plug-in domain: its window closed, with work waiting on the domain's timer.</summary>
        static void CloseWindowWithPendingWork()
        {
            AppDomain.CurrentDomain.SetData("served", null);
            foreach (Form f in Application.OpenForms) { f.Close(); break; }
            Application.DoEvents();     // Mono's X connection sends the closing only when the domain handles its messages
            var timer = new System.Windows.Forms.Timer { Interval = 10 };
            timer.Tick += delegate { timer.Dispose(); AppDomain.CurrentDomain.SetData("served", true); };
            timer.Start();
        }
    }
}
