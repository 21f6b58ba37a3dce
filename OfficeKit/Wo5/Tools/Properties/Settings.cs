namespace IxvoTia.Wo5.Tools.Properties {
    
    
    /// <summary>
    /// Per-user settings of the tool windows: where the filter window was last shown, its size
    /// and its window state.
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
        /// Last location of the window; Point.Empty means none stored yet.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0, 0")]
        public global::System.Drawing.Point MainMenuLocation {
            get {
                return ((global::System.Drawing.Point)(this["MainMenuLocation"]));
            }
            set {
                this["MainMenuLocation"] = value;
            }
        }
        
        /// <summary>
        /// Last client size of the window; Size.Empty means none stored yet.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0, 0")]
        public global::System.Drawing.Size StartSize {
            get {
                return ((global::System.Drawing.Size)(this["StartSize"]));
            }
            set {
                this["StartSize"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Normal")]
        public global::System.Windows.Forms.FormWindowState StartWindowState {
            get {
                return ((global::System.Windows.Forms.FormWindowState)(this["StartWindowState"]));
            }
            set {
                this["StartWindowState"] = value;
            }
        }
    }
}
