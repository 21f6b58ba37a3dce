/*
 * Provides a message filter that lets every message through unchanged, plus ThreadParamContainer,
 * a Hashtable wrapper that can travel in the logical call context and serializes itself compactly.
 * The container converts implicitly to and from Hashtable. For serialization, GetObjectData and
 * the private constructor pack and unpack all of its state as one byte array under a single entry.
 * SerializeOwnedData produces that array and DeserializeOwnedData reads it back, so both must
 * handle the fields in the same order.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Serialization;
using System.Security.Permissions;
using System.Windows.Forms;

using SimmoTech.Utils.Serialization;
using IxvoTia.OfficeKit.Memento;

namespace IxvoTia.Wo5.GUITools.Helpers
{
    internal sealed class MessageLoopThreadContextListener : IMessageFilter
    {
        /// <summary>
        /// Returning false leaves every message to normal dispatch.
        /// </summary>
        public bool PreFilterMessage(ref Message m)
        {
            return false;
        }


        [Serializable]
        public sealed class ThreadParamContainer : ISerializable, IOwnedDataSerializableAndRecreatable, ILogicalThreadAffinative
        {
            /// <summary>
            /// Used as a BitVector32 mask, so it selects the lowest bit of the flag vector.
            /// </summary>
            private const int HasObjects = 1;

            /// <summary>
            /// Der Hashtable Inhalt, welchen es den angemeldeten Threads abzuspeichern gilt
            /// </summary>
            private Hashtable Params;


            public static implicit operator Hashtable(ThreadParamContainer Params)
            {
                // The container itself must not be null. A null table yields a fresh empty
                // Hashtable on each conversion, so entries added to it are not stored back.
                if (Params.Params != null)
                {
                    return Params.Params;
                }
                return new Hashtable();
            }

            public static implicit operator ThreadParamContainer(Hashtable Params)
            {
                return new ThreadParamContainer(Params);
            }



            public ThreadParamContainer()
            {
            }

            public ThreadParamContainer(Hashtable Params)
            {
                this.Params = Params;
            }

            private ThreadParamContainer(SerializationInfo info, StreamingContext context)
            {
                using (SerializationReader reader = new SerializationReader((byte[])info.GetValue("_", typeof(byte[]))))
                {
                    this.DeserializeOwnedData(reader, context);
                }
            }

            public void GetObjectData(SerializationInfo info, StreamingContext context)
            {
                using (SerializationWriter writer = new SerializationWriter())
                {
                    this.SerializeOwnedData(writer, context);
                    info.AddValue("_", writer.ToArray());
                }
            }


            private BitVector32 GetSerializationContext()
            {
                BitVector32 cnt = new BitVector32();
                // A null or empty table sets the flag to false. After a round trip Params is then
                // null, and the Hashtable conversion returns an empty table.
                cnt[HasObjects] = this.Params != null && this.Params.Count > 0;
                return cnt;
            }

            public void SerializeOwnedData(SerializationWriter writer, object context)
            {
                BitVector32 cnt = this.GetSerializationContext();
                // The flag vector is written before the table, matching the read order in
                // DeserializeOwnedData.
                writer.WriteOptimized(cnt);

                // The surrogate selector applies only while this table is written, and it is
                // cleared in finally even when WriteObject throws.
                writer.SurrogateSelector = new RemotingSurrogateSelector();
                try
                {
                    if (cnt[HasObjects])
                    {
                        writer.WriteObject(this.Params);
                    }
                }
                finally
                {
                    writer.SurrogateSelector = null;
                }
            }

            public void DeserializeOwnedData(SerializationReader reader, object context)
            {
                BitVector32 cnt = reader.ReadOptimizedBitVector32();
                if (cnt[HasObjects])
                {
                    this.Params = (Hashtable)reader.ReadObject();
                }
            }
        }
    }
}
