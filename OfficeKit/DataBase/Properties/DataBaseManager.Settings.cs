/*
 * Provides the application-scoped settings read by the database code through one shared instance:
 * whether to ask the user on a conflict, the name of the plugin that informs the user, and a
 * maximum relation distance for syncing.
 */
namespace IxvoTia.OfficeKit.DataBase.Properties {
    
    
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "10.0.0.0")]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {
        /// <summary>
        /// Default returns this single instance, wrapped by ApplicationSettingsBase.Synchronized so
        /// that all threads use the same synchronized object.
        /// </summary>
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        
        /// <summary>
        /// Application-scoped settings have only getters. Each value comes from configuration, or
        /// from its DefaultSettingValue when none is set, here True.
        /// </summary>
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool OnConflictAskUser {
            get {
                return ((bool)(this["OnConflictAskUser"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("KIT.DataBaseConcurrencyPlugin.Default")]
        public string InformUserPlugin {
            get {
                return ((string)(this["InformUserPlugin"]));
            }
        }
        
        /// <summary>
        /// Read as an int through the settings indexer; it is 2 when configuration gives no value.
        /// </summary>
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("2")]
        public int MaxSyncRelationDistance {
            get {
                return ((int)(this["MaxSyncRelationDistance"]));
            }
        }
        
        public Settings() {
        }
        
        private void SettingChangingEventHandler(object sender, global::System.Configuration.SettingChangingEventArgs e) {
        }
        
        private void SettingsSavingEventHandler(object sender, global::System.ComponentModel.CancelEventArgs e) {
        }
    }
}
