using System;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace IxvoTia.Tests.Part018
{
    /// <summary>
    /// Adressen (verwalten) behind the licence gate, in a domain of its own, opened and closed as the main menu does it
    /// (in a PluginContainer): a closed window is not held by its lease, its status bar or its menu items.
    /// </summary>
    public sealed class CollectTests : IDisposable
    {
        readonly AppDomain Domain = AppDomain.CreateDomain("Part018Collect", null, new AppDomainSetup { ApplicationBase = AppDomain.CurrentDomain.BaseDirectory });

        public void Dispose()
        {
            AppDomain.Unload(Domain);
        }

        [Fact]
        public void AClosedAddressListIsCollected()
        {
            var In = (Inside)Domain.CreateInstanceAndUnwrap(typeof(Inside).Assembly.FullName, typeof(Inside).FullName);
            Assert.Equal("shown, collected", In.OpenAndClose());
        }

        public sealed class Inside : MarshalByRefObject
        {
            public string OpenAndClose()
            {
                // Mono scans its timer thread's stack conservatively and was seen to pin for good the lease manager's first
                // list of leases (the domain's first four), so a window whose status bar's lease came fourth stayed held:
                // the test's own leases fill that list before the windows are opened
                for (int i = 0; i < 4; i++)
                    System.Runtime.Remoting.RemotingServices.Marshal(new Inside());
                Part005.Wo5Database db;
                IxvoTia.OfficeKit.RemoteLoader.Loader loader;
                Part022.AddressHost.Start(out db, out loader);
                WeakReference first = OpenTwice(loader);
                // the lease manager lets go of ended leases every 10 s
                for (int i = 0; i < 13; i++)
                {
                    System.Threading.Thread.Sleep(1000);
                    Application.DoEvents();
                    GC.Collect();
                    GC.WaitForPendingFinalizers();
                }
                return first == null ? "not shown" : first.Target == null ? "shown, collected" : "shown, held";
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            static WeakReference OpenTwice(IxvoTia.OfficeKit.RemoteLoader.Loader Loader)
            {
                WeakReference first = Open(Loader);
                Open(Loader);
                return first;
            }

            static WeakReference Open(IxvoTia.OfficeKit.RemoteLoader.Loader Loader)
            {
                WeakReference shown = null;
                var user = new Timer { Interval = 300 };
                int step = 0, waited = 0;
                string stuck = null;
                user.Tick += (s, e) =>
                {
                    Form f = Application.OpenForms.Cast<Form>().FirstOrDefault(x => x.GetType().Name == "PersonVerwaltung" && x.Visible);
                    if (++waited > 400)
                    {
                        // not closed within 2 minutes: what shows is hidden (a modal loop ends when its window is hidden) and the test fails
                        stuck = "KIT.PersonVerwaltung.Allgemein+Kunde: " + (f == null ? "the address list not shown within 2 minutes" : "not closed within 2 minutes");
                        user.Stop();
                        foreach (Form open in Application.OpenForms.Cast<Form>().Where(x => x.Visible).Reverse().ToList()) open.BeginInvoke((Action)open.Hide);
                        return;
                    }
                    if (f == null || step++ < 3) return;
                    user.Stop();
                    user.Dispose();
                    shown = new WeakReference(f);
                    f.Close();
                };
                user.Start();
                using (var container = new IxvoTia.OfficeKit.LifetimeServices.PluginContainer<IxvoTia.OfficeKit.Plugin.HandlingInterfaces.IModalDialogUIHandling>((MarshalByRefObject)Loader.CreatePluginInstance("KIT.PersonVerwaltung.Allgemein+Kunde")))
                    container.Plugin.OpenModal();
                if (stuck != null) throw new TimeoutException(stuck);
                return shown;
            }
        }
    }
}
