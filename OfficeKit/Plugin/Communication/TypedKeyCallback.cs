using IxvoTia.OfficeKit.DataBase.DataTableTyping;

namespace IxvoTia.OfficeKit.Plugin.Communication
{
    /// <summary>
    /// Sends a primary key back to a caller that does not care about the table type on this side.
    /// </summary>
    public abstract class TypedKeyCallback<KeyType>
    {
        public abstract void SendMessage(KeyType Key);
    }

    /// <summary>
    /// Wraps a key of table TableType into a typed key and sends it through the caller's channel.
    /// </summary>
    public sealed class TypedKeyCallback<TableType, KeyType> : TypedKeyCallback<KeyType>
    {
        private readonly ICallbackMessages<TypedTableTypedKey<TableType, KeyType>> Callback;

        public TypedKeyCallback(ICallbackMessages<TypedTableTypedKey<TableType, KeyType>> Callback)
        {
            this.Callback = Callback;
        }

        public override void SendMessage(KeyType Key)
        {
            if (Callback != null)
            {
                Callback.SendMessage(new TypedTableTypedKey<TableType, KeyType>(Key));
            }
        }
    }
}
