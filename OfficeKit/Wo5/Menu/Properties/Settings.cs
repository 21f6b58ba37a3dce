namespace IxvoTia.Wo5.Menu.Properties {
    
    
    /// <summary>
    /// Settings of the main menu: whether plug-ins not yet known to the database are shown, and
    /// whether the category stored in the database wins over the category the plug-in declares.
    /// </summary>
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        
        /// <summary>
        /// A plug-in that is new to the database is entered as allowed when this is true.
        /// </summary>
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool AllowNewPlugs {
            get {
                return ((bool)(this["AllowNewPlugs"]));
            }
        }
        
        /// <summary>
        /// When true, the category saved with the user's menu layout is used instead of the
        /// category of the plug-in's menu entry.
        /// </summary>
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool DataBaseCategoryWins {
            get {
                return ((bool)(this["DataBaseCategoryWins"]));
            }
        }
    }
}
