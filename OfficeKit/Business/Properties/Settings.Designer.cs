namespace IxvoTia.OfficeKit.Business.Properties {
    
    
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "10.0.0.0")]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0, 0")]
        public global::System.Drawing.Point PropertyAccessCollectionLocation {
            get {
                return ((global::System.Drawing.Point)(this["PropertyAccessCollectionLocation"]));
            }
            set {
                this["PropertyAccessCollectionLocation"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0, 0")]
        public global::System.Drawing.Point EventAccessCollectionLocation {
            get {
                return ((global::System.Drawing.Point)(this["EventAccessCollectionLocation"]));
            }
            set {
                this["EventAccessCollectionLocation"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0, 0")]
        public global::System.Drawing.Size PropertyAccessCollectionSize {
            get {
                return ((global::System.Drawing.Size)(this["PropertyAccessCollectionSize"]));
            }
            set {
                this["PropertyAccessCollectionSize"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0, 0")]
        public global::System.Drawing.Size EventAccessCollectionSize {
            get {
                return ((global::System.Drawing.Size)(this["EventAccessCollectionSize"]));
            }
            set {
                this["EventAccessCollectionSize"] = value;
            }
        }
    }
}
