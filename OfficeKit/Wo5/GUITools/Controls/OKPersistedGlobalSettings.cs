/*
 * Keeps a private copy of the global settings as a component property that the designer does not
 * serialize. RefreshSettings serializes the container returned by SettingsManager.GetSettings into
 * a byte buffer and reads it back into a newly built container, so the copy is a different object
 * from the one it was read from. The constructor runs this once.
 */
namespace IxvoTia.Wo5.GUITools.Controls {
    using System.Collections.Generic;
    using System.ComponentModel;
    using IxvoTia.OfficeKit.Plugin;
    using IxvoTia.Wo5.Constants;
    using SimmoTech.Utils.Serialization;
    
    public sealed class OKPersistedGlobalSettings : global::System.ComponentModel.Component {
        private SettingsManager.SettingsDictionaryContainer _Settings;

        public OKPersistedGlobalSettings() {
            RefreshSettings();
        }

        public void RefreshSettings() {
            using (SerializationWriter writer = new SerializationWriter()) {
                SettingsManager.GetSettings().SerializeOwnedData(writer, null);
                using (SerializationReader reader = new SerializationReader(writer.ToArray())) {
                    // A new container is built on every refresh and replaces Settings, so code
                    // still holding the previous container keeps the values it had before the
                    // refresh.
                    this.Settings = new SettingsManager.SettingsDictionaryContainer((Dictionary<SettingsManager.GlobalSetting, object>)null);
                    this.Settings.DeserializeOwnedData(reader, null);
                }
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public SettingsManager.SettingsDictionaryContainer Settings {
            get { return this._Settings; }
            set { this._Settings = value; }
        }
    }
}
