/*
 * Keeps the kit's global settings in a cached dictionary that is loaded from a database config
 * memento, writes changes back together with a timestamp, and polls for changes made by other
 * workstations. Initialize receives the object bag. Once the bag has a database manager, queued
 * settings are written and a first check runs, and that check arms a one-shot timer. Each tick
 * compares the stored timestamp with the last one loaded. When it is newer, the cache is dropped
 * and the generation counter is bumped, then pending table refreshes go to the database manager.
 * The timer is re-armed in a finally. InvokeService also builds the GUI palette at startup and can
 * stop, start or clean, and the management hooks list all settings and open an editor.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Configuration;
using System.Diagnostics;
using System.Data;
using System.Reflection;
using System.Security.Principal;
using System.Windows.Forms;
using System.IO;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Threading;
using IxvoTia.OfficeKit.DataBase.DataTableTyping;
using IxvoTia.OfficeKit.Helpers;
using IxvoTia.OfficeKit.LifetimeServices;
using IxvoTia.OfficeKit.Plugin.HandlingImplementations;
using IxvoTia.OfficeKit.Plugin.HandlingInterfaces;
using IxvoTia.OfficeKit.RemoteLoader;
using IxvoTia.OfficeKit.Plugin;
using IxvoTia.OfficeKit.Plugin.Communication;
using static IxvoTia.OfficeKit.Plugin.SettingsManager;
using IxvoTia.OfficeKit.ErrorHandling;
using IxvoTia.OfficeKit.Memento;
using IxvoTia.OfficeKit.Krypton.Toolkit;
using IxvoTia.OfficeKit.Plugin.PluginInterfaces;
using IxvoTia.OfficeKit.Data;
using SimmoTech.Utils.Serialization;

namespace IxvoTia.Wo5.ConfigurationManager
{
    [KitSingletonService]
    [ServicePlugin("KIT", "SettingsManager", "Default")]
    public sealed class SettingsManager : SettingsManagerBase, IPluginEqualityHandling
    {
        /// <summary>
        /// The same name keys both the settings memento and its timestamp in TSettingUpdateRequest,
        /// so the data and its change marker stay paired.
        /// </summary>
        internal const string GlobalSettingsConfigName = @"KIT.ConfigurationManager.GlobalSettings";
        /// <summary>
        /// Set by Initialize. The Settings getter and SetSettingsImp dereference it, so both throw
        /// a NullReferenceException if they run while it is still null.
        /// </summary>
        FrameworksGlobalObjects ObjectBag;
        /// <summary>
        /// Changes go through the PluginState setter, which raises PluginStateChanged.
        /// </summary>
        State _PluginState = State.Uninitialized;

        /// <summary>
        /// TimeStamp for which Global Settings were loaded
        /// </summary>
        DateTime RefreshRequestTime = DateTime.MinValue;

        /// <summary>
        /// TimeStamp for which Global Settings were stored
        /// </summary>
        DateTime SettingsRefreshTime = DateTime.MinValue;

        /// <summary>
        /// Starts at 1 and is incremented on every refresh signal and on every successful set,
        /// including a set that changed nothing. Readers can compare it to spot a stale copy.
        /// </summary>
        uint _SettingsGeneration = 1;

        /// <summary>
        /// One-shot timer with an infinite period, re-created after every check. It is null when
        /// the refresh mode is None or after STOP.
        /// </summary>
        System.Threading.Timer SettingsCheckTimer;
        /// <summary>
        /// Backing delegate of the PluginStateChanged event, updated without locks by the event
        /// accessors.
        /// </summary>
        PluginStateChangedHandler PluginStateChangedHandler;

        #region Setting properties

        /// <summary>
        /// Holds only the values that differ from the defaults, because SetSettingsImp removes any
        /// entry equal to its default. Null means the next Settings read reloads from the database.
        /// </summary>
        Dictionary<GlobalSetting, object> _Settings;

        // Following variables are used to remember settings that must be save, if database isn't available
        KeyValuePair<GlobalSetting, object>[] SettingsForSaving;

        #endregion

        public SettingsManager()
        {

        }

        /// <summary>
        /// Acts only on a single parameter. An ICallbackMessages builds the palette, and a string
        /// is matched case-insensitively through ToUpper. Anything else returns NotExecuted.
        /// </summary>
        public override KitServiceResult InvokeService(params object[] Params)
        {
            if (Params.Length == 1)
            {
                if (Params[0] is ICallbackMessages)
                    return InitPalette(Params[0] as ICallbackMessages);

                if (Params[0] is string)
                {
                    switch (((string)Params[0]).ToUpper())
                    {
                        case "STOP":
                            // STOP with no running timer breaks out of the switch and so reports
                            // NotExecuted.
                            if (SettingsCheckTimer == null)
                                break;
                            SettingsCheckTimer.Dispose();
                            SettingsCheckTimer = null;
                            return KitServiceResult.Executed;
                        case "START":
                            // Reads the refresh settings through the Settings getter, so START
                            // throws if the database manager is not yet set.
                            SetRefreshModeTimer();
                            return KitServiceResult.Executed;
                        case "CLEAN":   // Alle alten TableUpdateRequests dieses Arbeitsplatzes entfernen
                            // The database access is created only for this call and disposed right
                            // after.
                            using (var db = DbManager.CreateMainDbAccess("SM_InvSvcCln"))
                                TTableUpdateRequest.CleanOwnDetailEntries(db);
                            return KitServiceResult.Executed;
                    }
                }
            }

            return KitServiceResult.NotExecuted;
        }

        /// <summary>
        /// Resolves the palette name and turns it into exported palette bytes stored in
        /// GlobalGUISetup. An empty name imports the default palette, an existing file is imported,
        /// and any other name is treated as a built-in palette mode. Any failure is passed to the
        /// error handler and then falls back to a built-in palette.
        /// </summary>
        KitServiceResult InitPalette(ICallbackMessages InitMessages)
        {
            InitMessages.SendMessage("{0}Palette suchen...");

            string PaletteName;
            try
            {   // Settings not always available !
                PaletteName = Properties.Settings.Default.PaletteName;
            }
            catch
            {
                // Reads the PaletteName property's DefaultSettingValueAttribute, so the configured
                // default still applies when the settings store cannot be read. Without that
                // attribute the literal file name is used.
                PropertyInfo pInfo = typeof(Properties.Settings).GetProperty("PaletteName");
                Attribute Attr = Attribute.GetCustomAttribute(pInfo, typeof(DefaultSettingValueAttribute));
                if (Attr is DefaultSettingValueAttribute)
                    PaletteName = ((DefaultSettingValueAttribute)Attr).Value;
                else
                    PaletteName = "WinOfficeDefault.xml";
            }

            // If GetCallerAssemblyFolder returns a rooted path, Path.Combine drops the
            // installation base path and uses that folder alone.
            var PalettePath = Path.Combine(
                    OfficeKitHelpers.GetInstallationBasePath(),
                    Path.Combine(OfficeKitHelpers.GetCallerAssemblyFolder(), PaletteName));

            try
            {
                if (string.IsNullOrEmpty(PaletteName))
                {   // Standardpalette wird verwendet 
                    GlobalGUISetup = LoadPalette(null);
                }
                else if (File.Exists(PalettePath))
                {   // Eigene Palette exisitiert
                    GlobalGUISetup = LoadPalette(PalettePath);
                }
                else
                {   // Einer der Standardpalettierungen wird verwendet.
                    // A name that is not an existing file, such as a PaletteMode member name, goes
                    // to StandardPalette. Unknown names end up as ProfessionalSystem in
                    // FindPalette.
                    GlobalGUISetup = StandardPalette(PaletteName);
                }
            }
            catch (Exception e)
            {
                if (ErrorHandler.ShowError(e, "Configuration Manager Ctor") == ErrorHandler.ErrorHandlingResults.ThrowException)
                    throw e;

                // The fallback passes string.Empty. Enum.Parse throws on an empty string, so
                // FindPalette returns the ProfessionalSystem palette.
                InitMessages.SendMessage("{0}Fallback Palette benutzt.");

                // Eigene Palette konnte nicht geladen werden. Standardpalette wird verwendet 
                GlobalGUISetup = StandardPalette(string.Empty);
            }
            return KitServiceResult.Executed;
        }

        /// <summary>
        /// Wraps a built-in palette as the base of a new KryptonPalette, populates it from that
        /// base, and returns the exported bytes.
        /// </summary>
        private byte[] StandardPalette(string PaletteName)
        {
            var StandardPalette = FindPalette(PaletteName);
            var NewPalette = new KryptonPalette();
            NewPalette.BasePalette = StandardPalette;
            NewPalette.PopulateFromBase(true);
            return NewPalette.Export(true);
        }

        /// <summary>
        /// Enum.Parse is called without ignoreCase, so a name that differs from a PaletteMode
        /// member only in case also falls back to ProfessionalSystem. Any parse failure, including
        /// null or empty input, lands in the catch.
        /// </summary>
        private IPalette FindPalette(string PaletteName)
        {
            try
            {
                PaletteMode Mode = (PaletteMode)Enum.Parse(typeof(PaletteMode), PaletteName);
                return KryptonManager.GetPaletteForMode(Mode);
            }
            catch
            {
                return KryptonManager.GetPaletteForMode(PaletteMode.ProfessionalSystem);
            }
        }

        /// <summary>
        /// The temporary palette is disposed once it has been exported, so only the bytes leave
        /// this method.
        /// </summary>
        private byte[] LoadPalette(string PalettePath)
        {
            using (KryptonPalette HostPalette = new KryptonPalette())
            {
                if (string.IsNullOrEmpty(PalettePath))
                    HostPalette.Import();
                else
                    HostPalette.Import(PalettePath);

                return HostPalette.Export(true);
            }
        }

        /// <summary>
        /// Null counts as valid. Otherwise the bytes are valid exactly when Krypton can import
        /// them, and any exception means invalid.
        /// </summary>
        protected override bool GlobalGUISetup_IsValid(byte[] GlobalGUISetup)
        {
            if (GlobalGUISetup == null)
                return true;

            KryptonPalette HostPalette = new KryptonPalette();
            try
            {
                HostPalette.Import(GlobalGUISetup);
                return true;
            }
            catch
            {
                return false;
            }
        }

        public Type PluginType
        {
            get
            {
                return typeof(ISettingsManager);
            }
        }

        /// <summary>
        /// The first call initializes the base. A later call with a different configuration id is
        /// ignored. Once a bag with a database manager is held, further calls return early. A bag
        /// without a database manager can still be replaced later by one that has it.
        /// </summary>
        public override void Initialize(PluginHostInfo.PluginInitInfo PlugInit, FrameworksGlobalObjects ObjectBag)
        {
            if (base.ConfigId == null)
                base.Initialize(PlugInit, null);
            else if (PlugInit != null && base.ConfigId != PlugInit.ConfigurationId)
                return;

            if (this.ObjectBag != null && this.ObjectBag.DataBaseManager != null)
                return;                     // Zu spät

            this.ObjectBag = ObjectBag;

            if (this.ObjectBag == null)
                return;

            if (this.ObjectBag.DataBaseManager != null)
            {
                // Values queued by UnsaveSetSettings before the database was available are written
                // now with save enabled.
                if (SettingsForSaving != null)
                    SetSettings(SettingsForSaving);

                // Loads the timestamps and starts polling. Its finally arms the timer even if the
                // database query throws, but the exception still propagates out of Initialize.
                CheckForUpdateRequests();
            }
        }

        public override State PluginState
        {
            get
            {
                return _PluginState;
            }
            protected set
            {
                // The event is raised only on an actual change of state, never on a repeated
                // assignment of the same value.
                if (value != _PluginState)
                {
                    State oldValue = _PluginState;
                    _PluginState = value;
                    OnPluginStateChanged(oldValue, value);
                }
            }
        }

        void OnPluginStateChanged(IxvoTia.OfficeKit.Plugin.HandlingInterfaces.State oldState, IxvoTia.OfficeKit.Plugin.HandlingInterfaces.State newState)
        {
            if (PluginStateChangedHandler != null)
                PluginStateChangedHandler(this, new PluginStateChangedEventArgs(oldState, newState));
        }

        public override RemoteEventHandler AddStateChangedEventHandler()
        {
            // Binds a remote handler by the event name, which must match the PluginStateChanged
            // declaration below.
            return RemoteEventHandler.AddHandler(this, "PluginStateChanged");
        }

        public override bool RemoveStateChangedEventHandler(RemoteEventHandler Handler)
        {
            return RemoteEventHandler.RemoveHandler(this, "PluginStateChanged", Handler);
        }

        public override event PluginStateChangedHandler PluginStateChanged
        {
            add
            {
                // Delegates are immutable, so the loop combines the handler into a snapshot and
                // swaps only if the field is still that snapshot. If another thread changed it in
                // between, the loop retries with the fresh value.
                PluginStateChangedHandler previous, current = PluginStateChangedHandler;
                do
                {
                    previous = current;
                    PluginStateChangedHandler combined = (PluginStateChangedHandler)Delegate.Combine(previous, value);
                    current = System.Threading.Interlocked.CompareExchange(ref PluginStateChangedHandler, combined, previous);
                } while (current != previous);
            }
            remove
            {
                // Same compare-exchange retry as in add, using Delegate.Remove.
                PluginStateChangedHandler previous, current = PluginStateChangedHandler;
                do
                {
                    previous = current;
                    PluginStateChangedHandler removed = (PluginStateChangedHandler)Delegate.Remove(previous, value);
                    current = System.Threading.Interlocked.CompareExchange(ref PluginStateChangedHandler, removed, previous);
                } while (current != previous);
            }
        }

        public bool IsEqual(IPluginEqualityHandling Testee)
        {
            return PluginEqualityHandling.IsEqual(this, Testee);
        }

        public bool IsEqualInstance(IPluginEqualityHandling Testee)
        {
            return PluginEqualityHandling.IsEqualInstance(this, Testee);
        }

        public bool IsEqualType(IPluginEqualityHandling Testee)
        {
            return PluginEqualityHandling.IsEqualType(this, Testee);
        }

        public override ObjRef GetService(string ServiceTypeFullName, object[] Parameters)
        {
            throw new Exception("The method or operation is not implemented.");
        }
        #region GlobalSettings

        /// <summary>
        /// The persisted form of the settings dictionary. It writes an optimized BitVector32 flag
        /// word, followed by the dictionary only when that dictionary is non-empty.
        /// </summary>
        [Serializable]
        sealed class GlobalSettingsMemento : NoInternalDataMemento, IOwnedDataSerializableAndRecreatable, ISerializationDataNesting
        {
            /// <summary>
            /// The BitVector32 indexer takes an int as a bit mask, and 1 is the lowest bit.
            /// </summary>
            const int HasDictionary = 1;

            internal Dictionary<GlobalSetting, object> Dictionary;

            public override Type MementoOwnerType
            {
                get { return typeof(ISettingsManager); }
            }

            private BitVector32 GetSerializationContext()
            {
                // An empty dictionary clears the flag, so it round-trips as a null Dictionary. The
                // Settings getter then keeps its previous cache.
                return new BitVector32() { [HasDictionary] = Dictionary != null && Dictionary.Count > 0 };
            }

            public void SerializeOwnedData(SerializationWriter writer, object context)
            {
                var Context = GetSerializationContext();
                writer.WriteOptimized(Context);

                if (Context[HasDictionary])
                    writer.Write(Dictionary);
            }

            public void DeserializeOwnedData(SerializationReader reader, object context)
            {
                // Must read in exactly the order SerializeOwnedData writes: the flag word first,
                // then the dictionary if flagged.
                var Context = reader.ReadOptimizedBitVector32();

                if (Context[HasDictionary])
                    Dictionary = reader.ReadDictionary<GlobalSetting, object>();
            }

            public override IEnumerable<OfficeKit.Memento.gnesteddel> GetNestedData()
            {
                // Yields one accessor per non-null value. Each foreach iteration has its own item
                // variable, so every lambda returns its own value.
                if (Dictionary != null)
                    foreach (object item in Dictionary.Values)
                        if (item != null)
                            yield return new OfficeKit.Memento.gnesteddel(() => item);
            }
        }

        private void TimerCall(object state)
        {
            // A timer thread of this domain does not carry the principal of the logon.
            IxvoTia.OfficeKit.Logon.PrincipalAccess.CheckPrincipal();
            // An exception on this thread-pool thread would end the process. CheckForUpdateRequests
            // has re-armed the timer in its finally, so the next tick checks again.
            try
            {
                CheckForUpdateRequests();
            }
            catch (Exception e)
            {
                // When error tracing is off, the failure is dropped without any output.
                if (Loader.PublicTrace.TraceError)
                    Trace.WriteLine("TimerCall: #Error# Prüfung auf Änderungen fehlgeschlagen: " + e.Message, "SettingsManager");
            }
        }

        /// <summary>
        /// Uses one database access for both checks, with global settings first and table refreshes
        /// second. The finally re-arms the timer even on failure, and that re-arm reads Settings,
        /// so a settings change signalled just before is reloaded there.
        /// </summary>
        private void CheckForUpdateRequests()
        {
            try
            {
                using (IDbAccessHelpers Db = DbManager.CreateMainDbAccess("SM_ChkUptRq"))
                {
                    CheckForNewGlobalSettings(Db);
                    CheckForTableUpdateRequests(Db);
                }
            }
            finally
            {
                SetRefreshModeTimer();
            }
        }

        /// <summary>
        /// Disposes the previous timer before reading both settings through the getter, which may
        /// reload them. The interval is in seconds: 30 gives a due time of 30000 ms, and an
        /// infinite period means the timer fires once. Both stored values must be boxed of the cast
        /// types, or unboxing throws InvalidCastException.
        /// </summary>
        private void SetRefreshModeTimer()
        {
            if (SettingsCheckTimer != null)
                SettingsCheckTimer.Dispose();

            if ((SettingsRefreshMode)Settings[GlobalSetting.SettingsRefreshMode] != SettingsRefreshMode.None)
                SettingsCheckTimer = new System.Threading.Timer(TimerCall, null, (int)Settings[GlobalSetting.SettingsRefreshAfter] * 1000, Timeout.Infinite);
            else
                SettingsCheckTimer = null;
        }

        private void CheckForTableUpdateRequests(IDbAccessHelpers Db)
        {
            // Exceptions from fetching the refresh requests propagate to the caller. Only failures
            // while applying them are caught below.
            DataSet Changes = TTableUpdateRequest.GetDataSetWithNeededRefreshes(Db);
            if (Changes != null && Changes.Tables.Count > 0)
                try
                {
                    ObjectBag.DataBaseManager.PerformRefreshFrom(Changes);
                }
                catch (Exception)
                {
                    // Shows a message instead of rethrowing, so polling continues after a failed
                    // refresh.
                    ErrorHandler.ShowError("Datenänderungen aus dem Netzwerk konnten nicht automatisch übernommen werden!\n"
                          + "Bitte laden Sie die Daten in offenen Verwaltungsfenstern erneut. Unter umständen werden dort nicht mehr die aktuellsten Daten angezeigt.",
                          "Netzwerkantrag zur Datenauffrischung");
                }
        }

        private void CheckForNewGlobalSettings(IDbAccessHelpers Db)
        {
            DateTime TimeStamp = TSettingUpdateRequest.GetTimeStamp(Db, GlobalSettingsConfigName);
            // Only a strictly newer timestamp triggers a reload. After this manager's own save,
            // SettingsRefreshTime equals the stored timestamp, so that change is not reloaded
            // again.
            if (DateTime.Compare(TimeStamp, SettingsRefreshTime) > 0)
                SignalGlobalSettingsRefreshNeeded(TimeStamp);
        }

        /// <summary>
        /// Drops the cache, bumps the generation and remembers the requested timestamp. The next
        /// Settings read copies that timestamp into SettingsRefreshTime only if a memento was
        /// found, so otherwise the next check signals again.
        /// </summary>
        private void SignalGlobalSettingsRefreshNeeded(DateTime RefreshRequestTime)
        {
            this._Settings = null;
            this._SettingsGeneration++;
            this.RefreshRequestTime = RefreshRequestTime;
        }

        /// <summary>
        /// All Settings
        /// </summary>
        public override SettingsDictionaryContainer Settings
        {
            [DebuggerStepThrough]
            get
            {
                // Throws until a database manager exists. It reloads when the cache is null, and
                // also on every read while the refresh mode is Always, which means every read then
                // hits the database. A missing or empty memento leaves _Settings null, and the
                // container wraps null just as RealDefaults does below.
                if (ObjectBag.DataBaseManager != null)
                {
                    // Settings not available or must be renewed ?
                    if (_Settings == null || (SettingsRefreshMode)new SettingsDictionaryContainer(_Settings)[GlobalSetting.SettingsRefreshMode] == SettingsRefreshMode.Always)
                    {
                        // Get the current global settings
                        IMemento ConfigMemento = OfficeKit.Memento.Memento.Deserializer.FromDbConfigs(null, GlobalSettingsConfigName, DbConfigLevel.Control_And_Server_Level, GetType().Assembly.GetName());
                        GlobalSettingsMemento Memento = ConfigMemento as GlobalSettingsMemento;
                        // The cache and the timestamp are replaced only by a memento with a
                        // dictionary, so a failed load keeps both unchanged.
                        if (Memento != null && Memento.Dictionary != null)
                        {
                            _Settings = Memento.Dictionary;
                            SettingsRefreshTime = RefreshRequestTime;
                        }
                    }
                }
                else
                {
                    throw new InvalidOperationException("Settingszugriff vor Initialisierung des Datenbank Managers nicht möglich!");
                }
                return new SettingsDictionaryContainer(_Settings);
            }
        }

        public override uint SettingsGeneration
        {
            get { return _SettingsGeneration; }
        }

        /// <summary>
        /// Setzt ein Setting in neuen Wert und speichert es sofort in der Datenbank. Sollte Speichern in der Datenbank fehlschlagen, wird false geliefert.
        /// </summary>
        public override bool SetSetting(GlobalSetting Setting, object value)
        {
            return SetSettings(new KeyValuePair<GlobalSetting, object>[] { new KeyValuePair<GlobalSetting, object>(Setting, value) });
        }

        /// <summary>
        /// Writes the memento first and the timestamp second, so pollers that see the new timestamp
        /// find the new data. A serialization failure returns false. Exceptions from the timestamp
        /// write are not caught.
        /// </summary>
        private bool StoreConfig(Dictionary<GlobalSetting, object> dictionary, DateTime TimeStamp)
        {
            GlobalSettingsMemento memento = new GlobalSettingsMemento();
            memento.Dictionary = dictionary;
            try
            {
                memento.SerializeToDbConfig(GlobalSettingsConfigName, DbConfigLevel.Control_And_Server_Level,
                          GetType().Assembly.GetName(), false);
            }
            catch
            {
                return false;
            }

            using (IDbAccessHelpers Db = DbManager.CreateMainDbAccess("SM_StCnfTS"))
                return TSettingUpdateRequest.SetTimeStamp(Db, GlobalSettingsConfigName, TimeStamp);
        }

        /// <summary>
        /// Setzt ein Setting in neuen Wert und speichert es sofort oder zu einem sicheren Zeitpunkt in der Datenbank.
        /// </summary>
        public override bool UnsaveSetSetting(GlobalSetting Setting, object value)
        {
            return UnsaveSetSettings(new KeyValuePair<GlobalSetting, object>[] { new KeyValuePair<GlobalSetting, object>(Setting, value) });
        }

        /// <summary>
        /// Setzt mehrere Settings in neuen Wert und speichert sie sofort in der Datenbank. Sollte Speichern in der Datenbank fehlschlagen, wird false geliefert.
        /// </summary>
        public override bool SetSettings(params KeyValuePair<GlobalSetting, object>[] values)
        {
            return SetSettingsImp(values, true);
        }

        /// <summary>
        /// Nulls the cache and reads Settings to reload the full current set from the database
        /// before applying the changes. If the reload finds nothing while a cache existed, a saving
        /// call restores the cache and fails. A non-saving call continues from an empty dictionary.
        /// The existing values are then compared against defaults.
        /// </summary>
        private bool SetSettingsImp(KeyValuePair<GlobalSetting, object>[] values, bool save)
        {
            Dictionary<GlobalSetting, object> oldSettings = _Settings;

            // Inkrementelles Setzen setzt den kompletten Satz an Einstellungsvorgaben voraus
            _Settings = null;
            // Without a database manager the getter throws; the check below then returns false.
            SettingsDictionaryContainer OldVals = ObjectBag.DataBaseManager != null ? Settings : null;

            if (ObjectBag.DataBaseManager == null)
            {
                if (Loader.PublicTrace.TraceError)
                    Trace.WriteLine("SetSettingsImp: #Error# Setting kann nicht geändert werden.Kein DatenBankManager", "SettingsManager");

                return false;
            }

            if (_Settings == null && oldSettings != null)
            {
                if (save)
                {
                    if (Loader.PublicTrace.TraceError)
                        Trace.WriteLine("SetSettingsImp: #Error# Setting kann nicht geändert werden. Aktuell kein Zugriff möglich", "SettingsManager");
                    _Settings = oldSettings;
                    return false;
                }
            }
            if (_Settings == null)
            {
                _Settings = new Dictionary<GlobalSetting, object>();
                // With an empty dictionary the getter returns the default values, which become the
                // comparison base.
                OldVals = Settings;
            }

            // Stays true only while every given value equals its current value. The first real
            // change sets it to false.
            bool Changed = true;
            SettingsDictionaryContainer RealDefaults = new SettingsDictionaryContainer(null);       // Null is valid, means real default values
            foreach (KeyValuePair<GlobalSetting, object> pair in values)
            {
                GlobalSetting s = pair.Key;
                object val = pair.Value;
                if (!Object.Equals(val, OldVals[s]))
                {
                    Changed = false;
                    // A value equal to its default is removed rather than stored. For example, if
                    // the default is 5 and the current override is 7, setting 5 deletes the key.
                    if (Object.Equals(val, RealDefaults[s]))
                        _Settings.Remove(s);
                    else
                        _Settings[s] = val;

                    // A change to the refresh mode or interval re-arms the timer immediately with
                    // the new values.
                    if (pair.Key == GlobalSetting.SettingsRefreshMode || pair.Key == GlobalSetting.SettingsRefreshAfter)
                        SetRefreshModeTimer();
                }
            }

            // Nothing changed: the generation is bumped and true is returned without any database
            // write.
            if (Changed)
            {
                _SettingsGeneration++;
                return true;
            }

            // Local time becomes the shared timestamp. Storing it in SettingsRefreshTime keeps
            // CheckForNewGlobalSettings from reloading this change.
            DateTime TimeStamp = DateTime.Now;
            if (StoreConfig(_Settings, TimeStamp))
            {
                _SettingsGeneration++;
                SettingsRefreshTime = TimeStamp;
                return true;
            }
            else
            {
                // Restores the previous cache when storing fails, so callers keep seeing the old
                // values.
                _Settings = oldSettings;
                return false;
            }
        }

        /// <summary>
        /// Setzt mehrere Settings in neuen Wert und speichert sie sofort oder zu einem sicheren Zeitpunkt in der Datenbank.
        /// </summary>
        public override bool UnsaveSetSettings(params KeyValuePair<GlobalSetting, object>[] values)
        {
            // Without a database manager the values are queued and false is returned. Initialize
            // writes the queue once the manager arrives.
            if (ObjectBag.DataBaseManager == null)
            {
                RememberForStorage(values);
                return false;
            }

            return SetSettingsImp(values, false);
        }

        /// <summary>
        /// Merges the new batch into the queue with the first occurrence of a key winning, so the
        /// new values override older queued ones. For example, queued {A=1, B=2} plus new {A=3}
        /// gives {A=3, B=2}. The first batch is stored as given, without this de-duplication.
        /// </summary>
        private void RememberForStorage(KeyValuePair<GlobalSetting, object>[] values)
        {
            if (SettingsForSaving == null)
            {
                SettingsForSaving = values;
                return;
            }

            // In den Settings dürfen Objekte mehrfach vorkommen!
            List<KeyValuePair<GlobalSetting, object>> values1 = new List<KeyValuePair<GlobalSetting, object>>(values);
            List<KeyValuePair<GlobalSetting, object>> values2 = new List<KeyValuePair<GlobalSetting, object>>(SettingsForSaving);
            Dictionary<GlobalSetting, object> ValSet = new Dictionary<GlobalSetting, object>();
            List<KeyValuePair<GlobalSetting, object>> NewValues = new List<KeyValuePair<GlobalSetting, object>>();

            foreach (KeyValuePair<GlobalSetting, object> v in values1)
            {
                if (!ValSet.ContainsKey(v.Key))
                {
                    NewValues.Add(v);
                    ValSet[v.Key] = v.Value;
                }
            }

            foreach (KeyValuePair<GlobalSetting, object> v in values2)
            {
                if (!ValSet.ContainsKey(v.Key))
                {
                    NewValues.Add(v);
                    ValSet[v.Key] = v.Value;
                }
            }

            SettingsForSaving = NewValues.ToArray();
        }
        #endregion

        #region Management

        protected override List<object> GetManagementInfo()
        {
            List<object> ListItems = base.GetManagementInfo();

            // Reads Settings once for each enum member, so this throws before the database manager
            // is set. The "Text: value" format is what DoManagementCommand matches.
            foreach (var GlobalSetting in EnumProperties<GlobalSetting>.GetAll())
                ListItems.Add(string.Format("{0}: {1}", GlobalSetting.EnumText, Settings[GlobalSetting.Enum]));

            return ListItems;
        }

        protected override bool DoManagementCommand(ParamContainer Params)
        {
            object[] p = (object[])Params;
            // Handles "EDIT" with a line in the format produced by GetManagementInfo. Every other
            // command goes to the base.
            if (p.Length == 2 && p[0] as string == "EDIT" && p[1] is string)
            {
                string tmp = (string)p[1];
                foreach (var GlobalSetting in EnumProperties<GlobalSetting>.GetAll())
                    if (tmp.StartsWith(GlobalSetting.EnumText + ":"))
                    {
                        var LocalLoader = Loader.GetLocalLoader();
                        // Break leaves the loop, but the command is still reported as handled.
                        if (LocalLoader == null)
                            break;

                        IPlugin plugin = LocalLoader.CreatePluginInstance("KIT.ExtraAdmin.Allgemein");

                        if (!(plugin is OfficeKit.Plugin.KitService))
                            break;

                        using (var Service = (OfficeKit.Plugin.KitService)plugin)
                        {
                            IFeatureSetService FeatureSet = KitService.GetService<IFeatureSetService>(Service);
                            bool Authorized;
                            // The editor opens only when the feature flag exists and is true. A
                            // missing flag silently does nothing.
                            if (FeatureSet != null && FeatureSet.TryGetValue("GlobalSettings." + GlobalSetting.EnumText + ".Edit", out Authorized))
                            {
                                if (Authorized)
                                    using (var Editor = KitService.GetService<IDisposableModalService>(Service))
                                        Editor.InvokeService(this, GlobalSetting.Enum, Settings[GlobalSetting.Enum]);
                            }
                        }

                        break;
                    }

                // True for every well-formed EDIT command, even when no setting matched or no
                // editor was shown.
                return true;
            }
            else
            {
                return base.DoManagementCommand(Params);
            }
        }

        #endregion
    }
}
