using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;
using IxvoTia.OfficeKit.DataBase.DataTableTyping;
using IxvoTia.OfficeKit.LifetimeServices;
using IxvoTia.OfficeKit.Plugin.Communication;
using IxvoTia.OfficeKit.Plugin.HandlingInterfaces;
using IxvoTia.OfficeKit.Plugin.PluginInterfaces;
using IxvoTia.OfficeKit.RemoteLoader;

namespace IxvoTia.OfficeKit.Plugin
{
    /// <summary>
    /// Calls a plug-in that edits or creates one record: the plug-in is created with the record's typed
    /// key (null for a new record), a callback channel for the key it saves, and optional preset values;
    /// after the call the key the plug-in reported is handed back.
    /// </summary>
    public sealed class PluginCallSession<KeyType> : IDisposable
    {
        private readonly string CreationId;
        private readonly object TypedKey;
        private readonly Dictionary<string, string> Values;
        private IDisposable Callback;
        private bool KeyReceived;
        private KeyType ReceivedKey;

        private PluginCallSession(string CreationId, Type TableType, object Key, Dictionary<string, string> Values)
        {
            this.CreationId = CreationId;
            this.Values = Values;
            if (Key != null && !(Key is TableKey))
            {
                Key = Activator.CreateInstance(typeof(TypedTableTypedKey<,>).MakeGenericType(TableType, typeof(KeyType)), Key);
            }
            TypedKey = Key;
            MethodInfo create = typeof(PluginCallSession<KeyType>).GetMethod("CreateCallback", BindingFlags.Instance | BindingFlags.NonPublic).MakeGenericMethod(TableType);
            Callback = (IDisposable)create.Invoke(this, null);
        }

        public static PluginCallSession<KeyType> CreateSession(string CreationId, string TableTypeName, object Key)
        {
            return CreateSession(CreationId, TableTypeName, Key, null);
        }

        /// <summary>
        /// TableTypeName is the full name of the typed table (e.g. typeof(TPerson).FullName).
        /// </summary>
        public static PluginCallSession<KeyType> CreateSession(string CreationId, string TableTypeName, object Key, Dictionary<string, string> Values)
        {
            Type tableType = AnyTable.CreateTypedTable(TableTypeName);
            if (tableType == null)
            {
                throw new ArgumentException(string.Format("Keine Tabelle {0}.", TableTypeName), "TableTypeName");
            }
            return new PluginCallSession<KeyType>(CreationId, tableType, Key, Values);
        }

        private IDisposable CreateCallback<TableType>()
        {
            return new CallbackMessages<TypedTableTypedKey<TableType, KeyType>>(this,
                delegate (CallbackMessages<TypedTableTypedKey<TableType, KeyType>> sender, TypedTableTypedKey<TableType, KeyType> Message)
                {
                    if (Message != null)
                    {
                        ReceivedKey = Message.TypedKey;
                        KeyReceived = true;
                    }
                });
        }

        private IPlugin CreatePlugin()
        {
            object callback = Callback;
            object[] parameters = Values == null
                ? new object[] { TypedKey, callback }
                : new object[] { TypedKey, callback, Values };
            // null when the host could not create it (it traces why): the call answers as not done
            return Loader.GetLocalLoader().CreatePluginInstance(CreationId, parameters);
        }

        public KitDialogResult Call(ref KeyType Key)
        {
            return Call(null, ref Key);
        }

        /// <summary>
        /// Opens the plug-in modally over Owner; Key is set to the key the plug-in reported, if any.
        /// </summary>
        public KitDialogResult Call(IWin32Window Owner, ref KeyType Key)
        {
            KeyReceived = false;
            IPlugin plugin = CreatePlugin();
            if (plugin == null) return KitDialogResult.None;
            KitDialogResult result;
            using (PluginContainer<IModalDialogUIHandling> container = new PluginContainer<IModalDialogUIHandling>((MarshalByRefObject)plugin))
            {
                result = container.Plugin.OpenModal();
            }
            if (KeyReceived) Key = ReceivedKey;
            return result;
        }

        /// <summary>
        /// Runs the plug-in's service with the command (e.g. "SaveAndExit") instead of its dialog; Key is
        /// set to the key the plug-in reported, if any.
        /// </summary>
        public KitServiceResult InvokeService(IWin32Window Owner, ref KeyType Key, string Command)
        {
            KeyReceived = false;
            IPlugin plugin = CreatePlugin();
            if (plugin == null) return KitServiceResult.NotExecuted;
            KitServiceResult result;
            using (PluginContainer<IInvokeServiceHandling> container = new PluginContainer<IInvokeServiceHandling>((MarshalByRefObject)plugin))
            {
                result = container.Plugin.InvokeService(Command);
            }
            if (KeyReceived) Key = ReceivedKey;
            return result;
        }

        public void Dispose()
        {
            IDisposable callback = Callback;
            Callback = null;
            if (callback != null) callback.Dispose();
        }
    }
}
