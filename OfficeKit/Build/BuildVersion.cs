using System;
using System.Reflection;
using System.Collections.Generic;

namespace IxvoTia.OfficeKit.Build
{
    /// <summary>
    /// Ein Programm muss die gleiche Buildversion referenzieren und in der Assemblyliste als Name und Version ausgewiesen haben.
    /// </summary>
    public static class BuildVersion
    {
        /// <summary>
        /// Results are cached per assembly for the process lifetime; access to the dictionary is locked,
        /// so concurrent first checks of the same assembly run one after the other.
        /// </summary>
        static Dictionary<Assembly, bool> Cache = new Dictionary<Assembly, bool>();

        internal static string GetAssemblyInfo(AssemblyName Ass)
        {
            return Ass.FullName;
        }

        internal static string GetInfos()
        {
            var buildAssembly = typeof(BuildVersion).Assembly;
            return String.Format("Assembly: {1}{0}Extra: {2}", Environment.NewLine, GetAssemblyInfo(buildAssembly.GetName()), GetExtraInfos());
        }

        internal static string GetExtraInfos()
        {
            return String.Empty;
        }

        public static bool BelongsToSameVersion(Assembly assembly)
        {
            bool isValid;

            lock (Cache)
            {
            if (!Cache.TryGetValue(assembly, out isValid))
            {
                var buildAssemblyName = typeof(BuildVersion).Assembly.GetName();

                var referencedAssemblies = assembly.GetReferencedAssemblies();
                // An assembly that does not reference this build library at all counts as valid.
                isValid = true;

                foreach (var ass in referencedAssemblies)
                {
                    // Match by simple name first so a reference to a different version is still
                    // found, then compare the full name, which includes version, culture and
                    // public key token.
                    if (ass.Name == buildAssemblyName.Name) //achtunganderen kontext prüfung -> name statt fullname
                    {
                        isValid = ass.FullName == buildAssemblyName.FullName;
                        break;
                    }
                }

                // A failed check is cached too, so later calls return false without rescanning
                // references.
                Cache.Add(assembly, isValid);
            }
            }

            return isValid;
        }

        public static void EnsureSameVersion(Assembly assembly)
        {
            if (!BelongsToSameVersion(assembly))
            {
                // Thrown only when the assembly references this library with a different full
                // name.
                throw new InvalidProgramException(assembly.FullName + " ist nicht mit der Hauptversion kompatibel! Infos zur Hauptversion: " + GetInfos());
            }
        }
    }
}
