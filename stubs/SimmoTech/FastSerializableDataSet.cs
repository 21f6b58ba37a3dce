// Stand-in for the SimmoTech fast serialization library (SimmoTech.Utils.Data), which cannot be had here.
// Own code written from the callers in this tree.
using System;
using System.Data;
using System.Runtime.Serialization;

namespace SimmoTech.Utils.Data
{
    /// <summary>
    /// A DataSet that crosses remoting and AppDomain borders in the compact form of AdoNetHelper
    /// (schema and DiffGram, so row states and original values survive).
    /// </summary>
    [Serializable]
    public class FastSerializableDataSet : DataSet, ISerializable
    {
        public FastSerializableDataSet()
        {
        }

        protected FastSerializableDataSet(SerializationInfo info, StreamingContext context)
        {
            AdoNetHelper.DeserializeDataSet(this, (byte[])info.GetValue("_", typeof(byte[])));
        }

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("_", AdoNetHelper.SerializeDataSet(this));
        }
    }
}
