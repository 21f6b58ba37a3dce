/*
 * Checks what a plug-in AppDomain leaves behind, each in its own domain or through the host's
 * plug-in manager. One test disposes a bitmap inside a fresh domain and reads the outcome back
 * through domain data. The other creates a window through the manager's generic CreatePlugin,
 * disposes it, and runs the garbage collector's schedule and execute steps directly. Internal
 * members are reached by reflection with the Any flags.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using IxvoTia.OfficeKit.RemoteLoader;
using Xunit;

namespace IxvoTia.Tests.Part006
{
    /// <summary>
    /// What a closed window leaves in memory: its plug-in domain's bitmaps, and the domain itself.
    /// </summary>
    [Collection("Plugin host")]
    public class DomainMemoryTests
    {
        const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;

        /// <summary>Under Mono a bitmap of a plug-in domain kept its pixels after Dispose, for good.</summary>
        [Fact]
        public void ABitmapOfAPluginDomainIsFreedByDispose()
        {
            // Reusing the current setup lets the new domain resolve the test assemblies.
            AppDomain domain = AppDomain.CreateDomain("bitmaps", null, AppDomain.CurrentDomain.SetupInformation);
            try
            {
                Loader.GetRemoteLoader(domain, null);
                domain.DoCallBack(DisposeABitmap);
                // GetData returns a boxed bool, compared here with a boxed true.
                Assert.Equal(true, domain.GetData("freed"));
            }
            finally
            {
                Loader.UnregisterRemoteLoader(domain);
                AppDomain.Unload(domain);
            }
        }

        static void DisposeABitmap()
        {
            Bitmap bitmap = new Bitmap(400, 300);
            bitmap.Dispose();
            // After Dispose, Width either reads 0 or throws ArgumentException, and both count as
            // freed. Any other width stores false.
            try { AppDomain.CurrentDomain.SetData("freed", bitmap.Width == 0); }
            catch (ArgumentException) { AppDomain.CurrentDomain.SetData("freed", true); }
        }

        /// <summary>The 2-minute cleanup after the last window of a domain closed (run here without the wait).</summary>
        [Fact]
        public void TheCleanupUnloadsTheDomainOfTheWindowClosedLast()
        {
            object components = PluginHost.Components;
            var window = new PluginHostInfo(typeof(Form).Assembly.Location, "System.Windows.Forms", typeof(Form).FullName, null,
                new PluginHostInfo.PluginInitInfo("KIT", "Fenster", "Test", null), false);
            // Slot 0 receives the out parameter: Invoke writes the created form back into this
            // array, which is why the array is kept and read afterwards.
            object[] args = { null, window, new object[0] };
            // Single throws unless exactly one generic CreatePlugin overload has an out first
            // parameter.
            PluginHost.Manager.GetMethods(Any).Single(m => m.Name == "CreatePlugin" && m.IsGenericMethod && m.GetParameters()[0].IsOut)
                .MakeGenericMethod(typeof(Form)).Invoke(components, args);
            ((Form)args[0]).Dispose();

            Type collector = typeof(Loader).Assembly.GetType("IxvoTia.OfficeKit.PluginGarbageCollection", true);
            object cleanup = Activator.CreateInstance(collector, true);
            collector.GetMethod("SceduleCleanUp", Any).Invoke(cleanup, null);
            // ToArray copies the scheduled entries first, so the loop does not enumerate the
            // dictionary while Execute runs.
            foreach (object scheduled in ((IDictionary)collector.GetField("Scedule", Any).GetValue(cleanup)).Values.Cast<object>().ToArray())
                collector.GetMethod("Execute", Any).Invoke(cleanup, new[] { scheduled });

            var domains = (IDictionary)PluginHost.Manager.GetField("PluginFolderToAppDomain", Any).GetValue(components);
            // The domains are keyed by plug-in folder, so the folder of the Forms assembly must no
            // longer be a key.
            Assert.DoesNotContain(System.IO.Path.GetDirectoryName(window.AssemblyPath), domains.Keys.Cast<string>());
        }
    }
}
