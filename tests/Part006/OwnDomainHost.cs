using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Remoting;
using IxvoTia.OfficeKit;
using IxvoTia.OfficeKit.Logon;
using IxvoTia.OfficeKit.Plugin;
using IxvoTia.OfficeKit.Plugin.PluginInterfaces;
using IxvoTia.OfficeKit.RemoteLoader;

[assembly: IxvoTia.Tests.Part006.HandleMessagesAfterTest]

namespace IxvoTia.Tests.Part006
{
    /// <summary>
    /// After each test the windows and boxes it closed last leave the screen: Mono's X connection of a domain sends their
    /// hiding only when the domain handles its messages again.
    /// </summary>
    public sealed class HandleMessagesAfterTest : Xunit.Sdk.BeforeAfterTestAttribute
    {
        public override void After(MethodInfo methodUnderTest)
        {
            System.Windows.Forms.Application.DoEvents();
        }
    }

    /// <summary>
    /// The host's start in a test's own domain, after the logon: the framework, 001 and the given plug-ins registered in
    /// the local loader, its requests answered as the host answers them (the host's own "#Internal..." ones by its
    /// component manager), and the data-base and settings managers created through it and initialised.
    /// </summary>
    public static class OwnDomainHost
    {
        const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;

        public static Loader Start(Part005.Wo5Database Db, IEnumerable<string> Plugins, out IDataBaseManager DataBase, out ISettingsManager Settings)
        {
            Loader loader = Loader.GetLocalLoader();
            // the same for the test's domain before it is unloaded (an unloaded domain never closes its X connection)
            AppDomain.CurrentDomain.DomainUnload += delegate { System.Windows.Forms.Application.DoEvents(); };
            var infos = new List<PluginHostInfo>();
            foreach (string dll in new[] { typeof(Loader).Assembly.Location, Db.Part001.Location }.Concat(Plugins))
                infos.AddRange(loader.Load(dll).PluginInfo);
            Type components = typeof(Loader).Assembly.GetType("IxvoTia.OfficeKit.ComponentManager", true);
            object host = components.GetMethod("GetInstance", Any).Invoke(null, null);
            RequestPluginHandler create = (id, p) =>
            {
                if (id.StartsWith("#"))
                    return (ObjRef)components.GetMethod("RemoteLoader_PluginCreationRequested", Any).Invoke(host, new object[] { id, p });
                PluginHostInfo found = infos.FirstOrDefault(i => i.InitInfo.PluginCreationId == id);
                return found == null ? null : loader.GetPlugin(new CreationParams(found, p));
            };
            typeof(IxvoTia.OfficeKit.ErrorHandling.ErrorHandler).GetField("CallToLocalErrorHandler", Any).SetValue(null, null);
            typeof(IxvoTia.OfficeKit.ErrorHandling.ErrorHandler).GetEvent("CallToLocalErrorHandler").AddEventHandler(null, create);
            var bag = new FrameworksGlobalObjects();
            loader.ObjectBag = bag;
            DataBase = (IDataBaseManager)RemotingServices.Unmarshal(create("KIT.DataBaseManager.Default", new ParamContainer(new object[] { PrincipalAccess.SelectedDataBase })));
            Settings = (ISettingsManager)RemotingServices.Unmarshal(create("KIT.SettingsManager.Default", null));
            bag.DataBaseManager = DataBase;
            bag.ConfiguratonManager = Settings;
            loader.ObjectBag = bag;
            DataBase.Initialize(null, bag);
            Settings.Initialize(null, bag);
            return loader;
        }

        /// <summary>
        /// Runs Open (a window's modal loop and what its user does in it) for at most Minutes: then the windows and boxes still
        /// shown are hidden, the top one first, each second (a modal loop ends when its window is hidden; a closing could ask
        /// again), and What fails with a TimeoutException that names it and the windows that were shown.
        /// </summary>
        public static void Bounded(string What, Action Open, int Minutes = 2)
        {
            string stuck = null;
            var watch = new System.Windows.Forms.Timer { Interval = Minutes * 60000 };
            watch.Tick += (s, e) =>
            {
                watch.Interval = 1000;
                List<System.Windows.Forms.Form> shown = System.Windows.Forms.Application.OpenForms.Cast<System.Windows.Forms.Form>().Where(x => x.Visible).Reverse().ToList();
                stuck = stuck ?? What + ": not ended within " + Minutes + " minutes (shown: " + string.Join(", ", shown.Select(x => x.GetType().Name + " \"" + x.Text + "\"")) + ")";
                foreach (System.Windows.Forms.Form form in shown) form.BeginInvoke((Action)form.Hide);
            };
            watch.Start();
            try { Open(); }
            finally { watch.Dispose(); }
            if (stuck != null) throw new TimeoutException(stuck);
        }
    }
}
