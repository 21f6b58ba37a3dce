using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Runtime.Remoting;
using IxvoTia.OfficeKit.GUIBase;
using IxvoTia.OfficeKit.Plugin;
using IxvoTia.OfficeKit.Plugin.HandlingInterfaces;
using IxvoTia.OfficeKit.Plugin.PluginInterfaces;
using IxvoTia.OfficeKit.RemoteLoader;
using Xunit;

namespace IxvoTia.Tests.Part006
{
    /// <summary>
    /// The plug-in host of 006 on the built install: the component manager's scan of the plug-in
    /// folders and the loader creating a plug-in in its own AppDomain.
    /// </summary>
    [Collection("Plugin host")]
    public class HostTests
    {
        [Fact]
        public void ScanRegistersThePluginsOfEveryBuiltFolderByCreationId()
        {
            var registered = PluginHost.Registered;
            // pre-logon plug-ins of the framework copy in Tools, the database tools, the plug-in parts
            Assert.Equal(Path.Combine(PluginHost.Install, "Tools", "KIT_Framework", "IxvoTia.OfficeKit.dll"),
                         registered["KIT.WindowingServices.Default"].AssemblyPath);
            Assert.Equal("IxvoTia.OfficeKit.Plugins.Services.WindowingServices", registered["KIT.WindowingServices.Default"].TypeName);
            Assert.Contains("KIT.DataBaseManager.Default", registered.Keys);
            Assert.Contains("KIT.SettingsManager.Default", registered.Keys);
            Assert.Contains("KIT.MainMenu.Default", registered.Keys);
            // every library of every folder is scanned; 015's library holds the imports of the Datenpflege menu
            Assert.Equal(Directory.GetFiles(Path.Combine(PluginHost.Install, "Plugins"), "*.dll", SearchOption.AllDirectories).Length
                         + Directory.GetFiles(Path.Combine(PluginHost.Install, "Tools"), "*.dll", SearchOption.AllDirectories).Length - 1,
                         PluginHost.Found.Count);
            Assert.Equal(new[] { "KIT.DatenImport.Artikel", "KIT.DatenImport.DATANORM", "KIT.DatenImport.Adressen", "KIT.DatenImport.ArtikelBestand" },
                         PluginHost.Found.Single(a => a.AssemblyName == "IxvoTia.Wo5.Datenpflege").PluginInfo.Select(p => p.InitInfo.PluginCreationId).OrderBy(id => id.Length));
            Assert.Contains(registered.Values, p => p.AssemblyName == "IxvoTia.Wo5.Grundeinstellungen");

            // every plug-in found is registered under its Company.PluginId.ConfigId, none twice
            var found = PluginHost.Found.SelectMany(a => a.PluginInfo).ToList();
            Assert.Equal(found.Count, registered.Count);
            Assert.All(found, p => Assert.Same(p, registered[p.InitInfo.CompanyId + "." + p.InitInfo.PluginId + "." + p.InitInfo.ConfigurationId]));
            Assert.Equal("KIT.PersonVerwaltung.Allgemein+Kunde", registered["KIT.PersonVerwaltung.Allgemein+Kunde"].InitInfo.PluginCreationId);

        }

        [Fact]
        public void AFailureOfAPluginsInitializeReachesTheCaller()
        {
            // as a window whose business logic (.BL) does not load: the caller's error handling gets the exception itself
            var info = new PluginHostInfo(typeof(FailingPlugin).Assembly.Location, typeof(FailingPlugin).Assembly.GetName().Name, typeof(FailingPlugin).FullName,
                null, new PluginHostInfo.PluginInitInfo("KIT", "Failing", "Default", null), false);
            Assert.Equal("BL", Assert.Throws<InvalidDataException>(() => Loader.GetLocalLoader().GetPlugin(new CreationParams(info, new object[] { false }))).Message);
            // one that cannot go on (a record to edit that is gone) is not created, as before
            Assert.Throws<System.Reflection.TargetInvocationException>(() => Loader.GetLocalLoader().GetPlugin(new CreationParams(info, new object[] { true })));
        }

        public sealed class FailingPlugin : MarshalByRefObject, IPlugin
        {
            readonly bool Fatal;
            public FailingPlugin(bool Fatal) { this.Fatal = Fatal; }
            public Type PluginType { get { return typeof(IPlugin); } }
            public void Initialize(PluginHostInfo.PluginInitInfo PluginInit, FrameworksGlobalObjects ObjectBag)
            {
                if (Fatal) throw new IxvoTia.OfficeKit.ErrorHandling.ErrorHandler.FatalPluginErrorException(null);
                throw new InvalidDataException("BL");
            }
        }

        [Fact]
        public void LoaderCreatesWindowingServicesInItsDomainAndHandsOutItsServiceAcross()
        {
            object components = PluginHost.Components;
            // as KitMainWindow asks for it: the local loader, answered by the host's component manager
            var ws = (KitService)Loader.GetLocalLoader().CreatePluginInstance("KIT.WindowingServices.Default");
            Assert.True(RemotingServices.IsObjectOutOfAppDomain(ws));
            Assert.Equal(State.Idle, ((IPluginStateHandling)ws).PluginState);

            // a singleton service plug-in: the second request gets the same instance
            var again = (IPluginEqualityHandling)Loader.GetLocalLoader().CreatePluginInstance("KIT.WindowingServices.Default");
            Assert.True(((IPluginEqualityHandling)ws).IsEqualInstance(again));

            // its services come across the domain boundary as remote references, one per type
            IMainWindowHandling handling = KitService.GetService<IMainWindowHandling>(ws);
            Assert.True(RemotingServices.IsTransparentProxy(handling));

            // the plug-in's domain, as the management page lists it
            object domain = ((IList)PluginHost.Call(PluginHost.Manager, components, "GetDomainInfos")).Cast<object>()
                .Single(d => (string)d.GetType().GetField("DomainSource", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(d)
                             == Path.Combine(PluginHost.Install, "Tools", "KIT_Framework"));
            Assert.Contains("1 aktive Plugins", domain.ToString());
            Assert.Null(Loader.GetLocalLoader().CreatePluginInstance("KIT.GibtEsNicht.Default"));
        }

        [Fact]
        public void APluginCallWhosePluginTheHostDoesNotCreateAnswersNotExecuted()
        {
            _ = PluginHost.Components;      // the host's component manager answers the loader
            // as the address picker's "bearbeiten..." with no address chosen, whose customer editor finds no record and is not
            // created (the host traces why): the call answers that its service was not done, the picker then with its own box
            int key = 0;
            using (var call = PluginCallSession<int>.CreateSession("KIT.GibtEsNicht.Default", typeof(IxvoTia.OfficeKit.DataBase.DataTableTyping.TPerson).FullName, 0, new System.Collections.Generic.Dictionary<string, string>()))
                Assert.Equal(KitServiceResult.NotExecuted, call.InvokeService(null, ref key, "SaveAndExit"));
        }
    }
}
