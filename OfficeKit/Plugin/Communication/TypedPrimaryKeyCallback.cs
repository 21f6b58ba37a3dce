using System;
using IxvoTia.OfficeKit.DataBase.DataTableTyping;

namespace IxvoTia.OfficeKit.Plugin.Communication
{
    /// <summary>
    /// Receives the primary key a modal plug-in (a settings or lookup window) sends back: the
    /// caller hands CallBack to the plug-in as its argument and reads Result after the plug-in
    /// closed. Result keeps the initial value until a key arrives.
    /// </summary>
    public sealed class TypedPrimaryKeyCallback<TableType, KeyType> : IDisposable
    {
        private readonly CallbackMessages<TypedTableTypedKey<TableType, KeyType>> Channel;

        public TypedPrimaryKeyCallback(object Owner, KeyType Initial)
        {
            Result = Initial;
            Channel = new CallbackMessages<TypedTableTypedKey<TableType, KeyType>>(Owner, OnKeyReceived);
        }

        /// <summary>
        /// The channel handed to the plug-in.
        /// </summary>
        public ICallbackMessages<TypedTableTypedKey<TableType, KeyType>> CallBack
        {
            get { return Channel; }
        }

        /// <summary>
        /// True once the plug-in sent a key.
        /// </summary>
        public bool ResultReceived { get; private set; }

        /// <summary>
        /// The last key the plug-in sent, or the initial value.
        /// </summary>
        public KeyType Result { get; private set; }

        private void OnKeyReceived(CallbackMessages<TypedTableTypedKey<TableType, KeyType>> sender, TypedTableTypedKey<TableType, KeyType> Message)
        {
            if (Message == null) return;
            Result = Message.TypedKey;
            ResultReceived = true;
        }

        public void Dispose()
        {
            Channel.Dispose();
        }
    }
}
