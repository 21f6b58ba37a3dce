/*
 * Holds the ImportDataSetReader_Outlook subclass of ImportDataSetReader, a static
 * RegisterWithAssemblyInfo helper and a Settings class. The helper's static constructor passes the
 * calling assembly to RemoteLoader.AssemblyInfo.CacheCallingAssembly, and Register lets callers
 * trigger that constructor when they choose. Settings exposes one shared default instance, created
 * when the class is first used.
 */
using IxvoTia.OfficeKit.RemoteLoader;

using System;
using System.Data;

namespace IxvoTia.OfficeKit.ImportFramework
{
    public sealed class ImportDataSetReader_Outlook : ImportDataSetReader
    {
        /// <summary>
        /// Returns a new instance on every call; nothing is cached or shared.
        /// </summary>
        public static ImportDataSetReader_Outlook Create()
        {
            return new ImportDataSetReader_Outlook();
        }
        public ImportDataSetReader_Outlook()
            : base()
        {
        }
        private void Init()
        {
        }


        #region ImportDataSetReader Member

        public override DataSet GetDataSet(string file, bool UseHeaders, ref string SheetName)
        {
            throw new NotImplementedException("Noch nicht implementiert. Bitte Beispiel von unten nutzen!");
        }

        protected override string GetImportFilePath_Imp(out string DisplaySource)
        {
            throw new NotImplementedException("Muss so implementiert werden, dass der Rückgabestring als file in this.GetDataSet funktioniert und DisplaySource eine sinnvolle Anzeige liefert");
        }

        #endregion
        public string InitialDirectory { get; set; }
        public string FileName { get; set; }
    }
}
namespace IxvoTia.OfficeKit.Framework.Shared {
    internal static class RegisterWithAssemblyInfo {
        // Create a force to register the calling Assembly during initialisation
        static RegisterWithAssemblyInfo() {
            RemoteLoader.AssemblyInfo.CacheCallingAssembly();
        }
        
        /// <summary>
        /// The runtime runs the static constructor once, before the first call, so only the first
        /// Register call caches an assembly and later calls do nothing.
        /// </summary>
        internal static void Register() {
            // Noop - nur da, um den Statischen Konstruktor aufzurufen
        }
    }
}
namespace IxvoTia.OfficeKit.Framework.Shared.Properties {
    
    
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "10.0.0" +
        ".0")]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        /// <summary>
        /// ApplicationSettingsBase.Synchronized wraps the instance so that property access is
        /// synchronized, and every read of Default returns this same wrapper.
        /// </summary>
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
    }
}
