using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using IxvoTia.OfficeKit.Logon;
using IxvoTia.OfficeKit.RemoteLoader;
using Xunit;

namespace IxvoTia.Tests.Part006
{
    /// <summary>
    /// The host's ComponentManager (006) after the scans of the start: every folder of the built
    /// install's Tools/ (pre-logon, SplashScreenBase) and Plugins/ through PluginScanner, each in its
    /// throwaway AppDomain. The manager is one per process, so the scan runs once.
    /// </summary>
    public static class PluginHost
    {
        const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;
        static readonly Assembly Framework = typeof(PrincipalAccess).Assembly;
        public static readonly Type Manager = Framework.GetType("IxvoTia.OfficeKit.ComponentManager", true);
        public static readonly string Install = Part005.Wo5Database.InstallDir;
        static readonly Lazy<object> Scanned = new Lazy<object>(Scan);
        public static readonly List<AssemblyInfo> Found = new List<AssemblyInfo>();

        public static object Components
        {
            get
            {
                object manager = Scanned.Value;
                // the host answers the requests of its own domain, as its constructor subscribes it; tests of other
                // collections put their own handler there (or none)
                typeof(IxvoTia.OfficeKit.ErrorHandling.ErrorHandler).GetField("CallToLocalErrorHandler", Any).SetValue(null,
                    Delegate.CreateDelegate(typeof(RequestPluginHandler), manager, Manager.GetMethod("RemoteLoader_PluginCreationRequested", Any)));
                return manager;
            }
        }

        static object Scan()
        {
            object manager = Call(Manager, null, "GetInstance");
            Type scanner = Framework.GetType("IxvoTia.OfficeKit.Logon.PluginScanner", true);
            foreach (string part in new[] { "Tools", "Plugins" })
                foreach (string folder in Directory.GetDirectories(Path.Combine(Install, part)))
                {
                    var infos = (List<AssemblyInfo>)Call(scanner, null, "ScanFolderPlugins", null, folder);
                    Call(scanner, null, "AddPlugins", null, infos, false);
                    Found.AddRange(infos);
                }
            return manager;
        }

        public static object Call(Type Owner, object Target, string Method, params object[] Args)
        {
            try
            {
                foreach (MethodInfo m in Owner.GetMethods(Any))
                    if (m.Name == Method && !m.IsGenericMethod && m.GetParameters().Length == Args.Length)
                        return m.Invoke(Target, Args);
                throw new MissingMethodException(Owner.Name, Method);
            }
            catch (TargetInvocationException x)
            {
                throw x.InnerException;
            }
        }

        /// <summary>The registry of the manager: creation id to plug-in.</summary>
        public static Dictionary<string, PluginHostInfo> Registered
        {
            get { return (Dictionary<string, PluginHostInfo>)Manager.GetField("PluginCreationIdToPluginHostInfo", Any).GetValue(Components); }
        }
    }

    [CollectionDefinition("Plugin host")]
    public class PluginHostCollection : ICollectionFixture<PluginHostDomains> { }

    /// <summary>After the collection the plug-in domains are unloaded, as the program does when it ends.</summary>
    public sealed class PluginHostDomains : IDisposable
    {
        public void Dispose()
        {
            if (PluginHost.Found.Count > 0)
                PluginHost.Call(PluginHost.Manager, PluginHost.Components, "UnloadAllDomains");
            // the process's local loader no longer asks the host's component manager (later tests run without a host)
            typeof(IxvoTia.OfficeKit.ErrorHandling.ErrorHandler).GetField("CallToLocalErrorHandler", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        }
    }
}
