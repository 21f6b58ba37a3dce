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
        // what the loader does for each window plug-in it creates (Loader.GetPlugin)
        static readonly MethodInfo StartPump = typeof(Loader).GetMethod("StartPump", BindingFlags.NonPublic | BindingFlags.Static);

        [Fact]
        public void AWindowOfAnotherDomainIsServedWhileAModalWindowRuns()
        {
            AppDomain domain = AppDomain.CreateDomain("pumped", null, AppDomain.CurrentDomain.SetupInformation);
            try
            {
                Loader.GetRemoteLoader(domain, null);
                bool served = false, servedClosed = false;
                Thread ui = new Thread(() =>
                {
                    domain.DoCallBack(ShowWindowWithPendingWork);
                    StartPump.Invoke(null, null);
                    served = ServedWhileModal(domain);
                    // its last window closed: Mono's X driver destroys the window only when the domain's queue is read
                    domain.DoCallBack(CloseWindowWithPendingWork);
                    servedClosed = ServedWhileModal(domain);
                });
                ui.SetApartmentState(ApartmentState.STA);
                ui.Start();
                ui.Join();
                Assert.True(served);
                Assert.True(servedClosed);
            }
            finally
            {
                Loader.UnregisterRemoteLoader(domain);
                AppDomain.Unload(domain);
            }
        }

        /// <summary>A print session's domain (023's dialogs: mail, PDF file) takes its turn in the loops too.</summary>
        [Fact]
        public void AWindowOfAnotherDomainIsServedWhileAPrintSessionsDialogRuns()
        {
            AppDomain domain = AppDomain.CreateDomain("print", null, AppDomain.CurrentDomain.SetupInformation);
            try
            {
                Loader.GetRemoteLoader(domain, null);
                bool served = false;
                Thread ui = new Thread(() =>
                {
                    StartPump.Invoke(null, null);
                    using (Form window = new Form { Text = "Aufträge" })
                    {
                        window.Show();
                        window.BeginInvoke(new MethodInvoker(() => domain.SetData("served", true)));
                        domain.DoCallBack(PrintSessionDialog);
                    }
                    served = domain.GetData("served") != null;
                });
                ui.SetApartmentState(ApartmentState.STA);
                ui.Start();
                ui.Join();
                Assert.True(served);
            }
            finally
            {
                Loader.UnregisterRemoteLoader(domain);
                AppDomain.Unload(domain);
            }
        }

        sealed class Manager : IxvoTia.OfficeKit.Plugin.PrintManager
        {
            public override IxvoTia.OfficeKit.Printing.KitPrintServiceInfos PrintServiceProvider { get { return null; } }
            protected override MarshalByRefObject CreatePrintAdapter(IntPtr OwnerHandle) { return new System.ComponentModel.Component(); }
        }

        /// <summary>In the print manager's domain: a print session, whose dialog runs until the other domain's window was served.</summary>
        static void PrintSessionDialog()
        {
            new Manager().GetService(typeof(IxvoTia.OfficeKit.Printing.IPrintAdapter).FullName, new object[] { IntPtr.Zero });
            using (Form dialog = new Form { Text = "E-Mail versenden" })
            {
                var watch = new System.Windows.Forms.Timer { Interval = 100 };
                DateTime end = DateTime.Now.AddSeconds(5);
                watch.Tick += delegate { if (AppDomain.CurrentDomain.GetData("served") != null || DateTime.Now > end) dialog.Close(); };
                dialog.Shown += delegate { watch.Start(); };
                dialog.ShowDialog();
                watch.Dispose();
            }
        }

        static bool ServedWhileModal(AppDomain domain)
        {
            bool served = false;
            using (Form modal = new Form())
            {
                var watch = new System.Windows.Forms.Timer { Interval = 100 };
                DateTime end = DateTime.Now.AddSeconds(5);
                watch.Tick += delegate
                {
                    served = domain.GetData("served") != null;
                    if (served || DateTime.Now > end) modal.Close();
                };
                modal.Shown += delegate { watch.Start(); };
                modal.ShowDialog();
                watch.Dispose();
            }
            return served;
        }

        /// <summary>In the plug-in domain: its window, with work posted to its message queue.</summary>
        static void ShowWindowWithPendingWork()
        {
            StartPump.Invoke(null, null);
            Form window = new Form { Text = "Filter" };
            window.Show();
            window.BeginInvoke(new MethodInvoker(() => AppDomain.CurrentDomain.SetData("served", true)));
        }

        /// <summary>In the plug-in domain: its window closed, with work waiting on the domain's timer.</summary>
        static void CloseWindowWithPendingWork()
        {
            AppDomain.CurrentDomain.SetData("served", null);
            foreach (Form f in Application.OpenForms) { f.Close(); break; }
            var timer = new System.Windows.Forms.Timer { Interval = 10 };
            timer.Tick += delegate { timer.Dispose(); AppDomain.CurrentDomain.SetData("served", true); };
            timer.Start();
        }
    }
}
