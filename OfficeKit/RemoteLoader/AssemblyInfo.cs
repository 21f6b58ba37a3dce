using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace IxvoTia.OfficeKit.RemoteLoader
{
    /// <summary>
    /// Result of loading one library in a plug-in domain: its name, path and the plug-ins found in it.
    /// The static part keeps the assemblies of the current AppDomain that dependent assemblies are
    /// resolved from.
    /// </summary>
    [Serializable]
    public sealed class AssemblyInfo
    {
        private readonly string _AssemblyName;
        private readonly string _AssemblyPath;
        private readonly List<PluginHostInfo> _PluginInfo;

        public AssemblyInfo(string AssemblyName, string AssemblyPath, List<PluginHostInfo> PluginInfo)
        {
            _AssemblyName = AssemblyName;
            _AssemblyPath = AssemblyPath;
            _PluginInfo = PluginInfo ?? new List<PluginHostInfo>();
        }

        public string AssemblyName
        {
            get { return _AssemblyName; }
        }

        public string AssemblyPath
        {
            get { return _AssemblyPath; }
        }

        public List<PluginHostInfo> PluginInfo
        {
            get { return _PluginInfo; }
        }

        public override string ToString()
        {
            return _AssemblyName;
        }

        #region Assembly cache of the current AppDomain

        private static readonly Dictionary<string, Assembly> CachedAssemblies = new Dictionary<string, Assembly>(StringComparer.OrdinalIgnoreCase);
        private static bool ResolverInstalled;

        /// <summary>
        /// Registers the calling assembly, so that assemblies referring to it find it in this domain
        /// even when it was loaded from outside the probing path.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void CacheCallingAssembly()
        {
            CacheAssembly(Assembly.GetCallingAssembly());
        }

        internal static void CacheAssembly(Assembly assembly)
        {
            if (assembly == null) return;
            lock (CachedAssemblies)
            {
                EnsureResolver();
                CachedAssemblies[assembly.GetName().Name] = assembly;
            }
        }

        /// <summary>
        /// Loads a library by path; a library of the same name already loaded in this domain is used
        /// instead of loading a second copy.
        /// </summary>
        public static Assembly LoadAssembly(string AssemblyPath)
        {
            string fullPath = Path.GetFullPath(AssemblyPath);
            AssemblyName name = System.Reflection.AssemblyName.GetAssemblyName(fullPath);
            Assembly loaded = FindLoaded(name);
            if (loaded == null)
            {
                loaded = Assembly.LoadFrom(fullPath);
            }
            CacheAssembly(loaded);
            return loaded;
        }

        private static Assembly FindLoaded(AssemblyName name)
        {
            lock (CachedAssemblies)
            {
                Assembly cached;
                if (CachedAssemblies.TryGetValue(name.Name, out cached)) return cached;
            }
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (string.Equals(assembly.GetName().Name, name.Name, StringComparison.OrdinalIgnoreCase))
                {
                    return assembly;
                }
            }
            return null;
        }

        internal static void EnsureResolver()
        {
            if (ResolverInstalled) return;
            ResolverInstalled = true;
            AppDomain.CurrentDomain.AssemblyResolve += CurrentDomain_AssemblyResolve;
        }

        /// <summary>
        /// Resolves a reference from the loaded assemblies, then from the folders of the cached ones,
        /// the host's base folder and the plug-in folders below it.
        /// </summary>
        private static Assembly CurrentDomain_AssemblyResolve(object sender, ResolveEventArgs args)
        {
            AssemblyName name = new AssemblyName(args.Name);
            if (name.Name.EndsWith(".resources", StringComparison.OrdinalIgnoreCase)) return null;
            Assembly found = FindLoaded(name);
            if (found != null) return found;

            List<string> folders = new List<string>();
            lock (CachedAssemblies)
            {
                foreach (Assembly cached in CachedAssemblies.Values)
                {
                    try
                    {
                        string folder = Path.GetDirectoryName(cached.Location);
                        if (!string.IsNullOrEmpty(folder) && !folders.Contains(folder)) folders.Add(folder);
                    }
                    catch (NotSupportedException) { }
                }
            }
            string hostBase = AppDomain.CurrentDomain.GetData(Loader.HostBaseDirectoryKey) as string;
            if (!string.IsNullOrEmpty(hostBase) && !folders.Contains(hostBase)) folders.Add(hostBase);
            // a plug-in part referring to another one (012 to 027, 027 to 015) finds it in that part's folder
            if (!string.IsNullOrEmpty(hostBase) && Directory.Exists(Path.Combine(hostBase, "Plugins")))
                folders.AddRange(Directory.GetDirectories(Path.Combine(hostBase, "Plugins")));

            foreach (string folder in folders)
            {
                string candidate = Path.Combine(folder, name.Name + ".dll");
                if (File.Exists(candidate))
                {
                    return LoadAssembly(candidate);
                }
            }
            return null;
        }

        #endregion
    }
}
