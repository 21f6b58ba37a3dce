/*
 * A plain record of one plug-in domain's state; ToString renders its one-line summary, which
 * DomainInfoPage prints above the names of the domain's loaded assemblies.
 */
using System;
using System.Collections.Generic;
using IxvoTia.OfficeKit.RemoteLoader;

namespace IxvoTia.OfficeKit.Management
{
    /// <summary>
    /// State of one plug-in domain for the management window.
    /// </summary>
    internal sealed class DomainInfo
    {
        internal string BaseDirectory;
        internal string DomainSource;
        internal string PrivateBinPaths;
        internal List<AssemblyInfo> LoadedAssemblies;
        internal int NrOfLoadedAssemblies;
        internal int NrOfActivePlugins;
        internal DateTime LastTimeOfBeeingUnused;

        public override string ToString()
        {
            // A LastTimeOfBeeingUnused of DateTime.MaxValue prints as "-" instead of a date; any
            // other value uses the current culture's date format.
            return string.Format("{0} ({1}): {2} Bibliotheken, {3} aktive Plugins, unbenutzt seit {4}",
                DomainSource, BaseDirectory, NrOfLoadedAssemblies, NrOfActivePlugins,
                LastTimeOfBeeingUnused == DateTime.MaxValue ? "-" : LastTimeOfBeeingUnused.ToString());
        }
    }
}
