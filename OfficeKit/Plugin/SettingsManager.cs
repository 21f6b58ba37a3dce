using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Reflection;
using IxvoTia.OfficeKit.Plugin.PluginInterfaces;
using IxvoTia.OfficeKit.RemoteLoader;
using SimmoTech.Utils.Serialization;

namespace IxvoTia.OfficeKit.Plugin
{
    /// <summary>
    /// Base of the global settings service (KIT.SettingsManager.Default). The static members give
    /// every AppDomain access to the settings: the host registers its service with SetInstance,
    /// plug-in domains get it through their local loader.
    /// </summary>
    public abstract partial class SettingsManager : KitService, ISettingsManager
    {
        private const string SettingsManagerCreationId = "KIT.SettingsManager.Default";

        private static readonly object InstanceLock = new object();
        private static ISettingsManager Instance;
        private static SettingsDictionaryContainer CachedSettings;
        private static uint CachedGeneration;

        private byte[] _GlobalGUISetup;

        protected SettingsManager()
        {
        }

        public override Type PluginType
        {
            get { return typeof(ISettingsManager); }
        }

        #region Settings

        /// <summary>
        /// All settings; a setting that is not stored reads as its default.
        /// </summary>
        public abstract SettingsDictionaryContainer Settings { get; }

        /// <summary>
        /// Changes whenever the settings may have changed, so callers can keep a copy until then.
        /// </summary>
        public abstract uint SettingsGeneration { get; }

        public abstract bool SetSetting(GlobalSetting Setting, object value);

        public abstract bool UnsaveSetSetting(GlobalSetting Setting, object value);

        public abstract bool SetSettings(params KeyValuePair<GlobalSetting, object>[] values);

        public abstract bool UnsaveSetSettings(params KeyValuePair<GlobalSetting, object>[] values);

        #endregion

        #region GUI setup

        /// <summary>
        /// The exported palette all windows use; only a setup that passes GlobalGUISetup_IsValid
        /// is taken.
        /// </summary>
        public byte[] GlobalGUISetup
        {
            get { return _GlobalGUISetup; }
            protected set
            {
                if (GlobalGUISetup_IsValid(value))
                    _GlobalGUISetup = value;
            }
        }

        protected abstract bool GlobalGUISetup_IsValid(byte[] GlobalGUISetup);

        #endregion

        #region Static access

        /// <summary>
        /// Registers the settings service of this AppDomain.
        /// </summary>
        public static void SetInstance(ISettingsManager Manager)
        {
            lock (InstanceLock)
            {
                Instance = Manager;
                CachedSettings = null;
            }
        }

        /// <summary>
        /// A copy of the current settings (customizing it changes nothing else). Without a
        /// settings service every setting reads as its default.
        /// </summary>
        public static SettingsDictionaryContainer GetSettings()
        {
            lock (InstanceLock)
            {
                if (Instance == null)
                {
                    Loader LocalLoader = Loader.GetLocalLoader();
                    if (LocalLoader != null)
                        Instance = LocalLoader.CreatePluginInstance(SettingsManagerCreationId) as ISettingsManager;
                }
                if (Instance == null)
                    return new SettingsDictionaryContainer(null);

                uint Generation = Instance.SettingsGeneration;
                if (CachedSettings == null || Generation != CachedGeneration)
                {
                    CachedSettings = Instance.Settings;
                    CachedGeneration = Generation;
                }
                return CachedSettings.GetIndependenCopy();
            }
        }

        public static object GetSetting(GlobalSetting Setting)
        {
            return GetSettings()[Setting];
        }

        #endregion

        /// <summary>
        /// The settings as handed out by the service: the stored values, values customized by the
        /// holder of this container (never stored), and the defaults for everything else.
        /// </summary>
        [Serializable]
        public sealed class SettingsDictionaryContainer : IOwnedDataSerializableAndRecreatable
        {
            private const int HasStored = 1;
            private const int HasCustomized = 2;

            private Dictionary<GlobalSetting, object> Stored;
            private Dictionary<GlobalSetting, object> Customized;

            /// <summary>
            /// A container over the stored settings; null means nothing stored, every setting
            /// reads as its default.
            /// </summary>
            public SettingsDictionaryContainer(Dictionary<GlobalSetting, object> Settings)
            {
                Stored = Settings;
            }

            private SettingsDictionaryContainer()
            {
            }

            public object this[GlobalSetting Setting]
            {
                get
                {
                    object value;
                    if (Customized != null && Customized.TryGetValue(Setting, out value))
                        return value;
                    if (Stored != null && Stored.TryGetValue(Setting, out value))
                        return value;
                    return GetDefault(Setting);
                }
            }

            /// <summary>
            /// Gives the setting another value in this container only.
            /// </summary>
            public void Customize(GlobalSetting Setting, object Value)
            {
                if (Customized == null)
                    Customized = new Dictionary<GlobalSetting, object>();
                Customized[Setting] = Value;
            }

            /// <summary>
            /// A copy whose customizing does not touch this container.
            /// </summary>
            public SettingsDictionaryContainer GetIndependenCopy()
            {
                SettingsDictionaryContainer copy = new SettingsDictionaryContainer(Stored == null ? null : new Dictionary<GlobalSetting, object>(Stored));
                if (Customized != null)
                    copy.Customized = new Dictionary<GlobalSetting, object>(Customized);
                return copy;
            }

            private static Dictionary<GlobalSetting, object> Defaults;

            /// <summary>
            /// The value a setting has while nothing is stored for it: the DefaultValue attribute of
            /// its enum member (members naming the same setting carry it once).
            /// </summary>
            private static object GetDefault(GlobalSetting Setting)
            {
                Dictionary<GlobalSetting, object> defaults = Defaults;
                if (defaults == null)
                {
                    defaults = new Dictionary<GlobalSetting, object>();
                    foreach (FieldInfo field in typeof(GlobalSetting).GetFields(BindingFlags.Public | BindingFlags.Static))
                    {
                        DefaultValueAttribute attribute = (DefaultValueAttribute)Attribute.GetCustomAttribute(field, typeof(DefaultValueAttribute));
                        if (attribute != null)
                            defaults[(GlobalSetting)field.GetValue(null)] = attribute.Value;
                    }
                    Defaults = defaults;
                }
                object value;
                return defaults.TryGetValue(Setting, out value) ? value : null;
            }

            public void SerializeOwnedData(SerializationWriter writer, object context)
            {
                BitVector32 state = new BitVector32();
                state[HasStored] = Stored != null;
                state[HasCustomized] = Customized != null && Customized.Count > 0;
                writer.WriteOptimized(state);
                if (state[HasStored])
                    writer.Write(Stored);
                if (state[HasCustomized])
                    writer.Write(Customized);
            }

            public void DeserializeOwnedData(SerializationReader reader, object context)
            {
                BitVector32 state = reader.ReadOptimizedBitVector32();
                Stored = state[HasStored] ? reader.ReadDictionary<GlobalSetting, object>() : null;
                Customized = state[HasCustomized] ? reader.ReadDictionary<GlobalSetting, object>() : null;
            }
        }
    }
}
