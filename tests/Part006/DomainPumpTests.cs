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
                bool served = false;
                Thread ui = new Thread(() =>
                {
                    domain.DoCallBack(ShowWindowWithPendingWork);
                    StartPump.Invoke(null, null);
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
                    domain.DoCallBack(CloseWindow);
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

        /// <summary>In the plug-in domain: its window, with work posted to its message queue.</summary>
        static void ShowWindowWithPendingWork()
        {
            StartPump.Invoke(null, null);
            Form window = new Form { Text = "Filter" };
            window.Show();
            window.BeginInvoke(new MethodInvoker(() => AppDomain.CurrentDomain.SetData("served", true)));
        }

        static void CloseWindow()
        {
            foreach (Form f in Application.OpenForms) { f.Close(); break; }
            Application.DoEvents();     // Mono's X connection sends the closing only when the domain handles its messages
        }
    }
}
