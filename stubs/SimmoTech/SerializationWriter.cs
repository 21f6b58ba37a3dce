// Stand-in for the SimmoTech fast serialization library (SimmoTech.Utils.Serialization), which cannot be had here.
// Own code written from the callers in this tree: a binary writer whose output SerializationReader reads back.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;

namespace SimmoTech.Utils.Serialization
{
    /// <summary>
    /// A BinaryWriter into an in-memory buffer. "Optimized" forms use a 7-bit variable length
    /// encoding; WriteObject writes a type code in front of the value so ReadObject can restore it.
    /// </summary>
    public sealed class SerializationWriter : BinaryWriter
    {
        /// <summary>
        /// Used for values that are neither simple nor IOwnedDataSerializable and are therefore
        /// handed to a BinaryFormatter.
        /// </summary>
        public ISurrogateSelector SurrogateSelector { get; set; }

        public SerializationWriter()
            : base(new MemoryStream(), new UTF8Encoding(false, true))
        {
        }

        /// <summary>
        /// The bytes written so far.
        /// </summary>
        public byte[] ToArray()
        {
            Flush();
            return ((MemoryStream)BaseStream).ToArray();
        }

        #region Plain values

        public void Write(BitVector32 value) { base.Write(value.Data); }

        /// <summary>
        /// A string, null allowed (same layout as WriteOptimized(string)).
        /// </summary>
        public override void Write(string value) { WriteOptimized(value); }

        /// <summary>
        /// A byte array with its length, null allowed. Read back with ReadByteArray.
        /// </summary>
        public override void Write(byte[] value)
        {
            if (value == null)
            {
                Write7Bit(0);
                return;
            }
            Write7Bit((ulong)value.Length + 1);
            base.Write(value);
        }

        /// <summary>
        /// The bytes only, without a length. The reader must know the count (ReadBytesDirect).
        /// </summary>
        public void WriteBytesDirect(byte[] value)
        {
            base.Write(value);
        }

        /// <summary>
        /// A list, null allowed; each item is written with WriteObject. Read back with ReadList.
        /// </summary>
        public void Write<T>(List<T> value)
        {
            if (value == null)
            {
                Write7Bit(0);
                return;
            }
            Write7Bit((ulong)value.Count + 1);
            foreach (T item in value)
                WriteObject(item);
        }

        /// <summary>
        /// A dictionary, null allowed; keys and values are written with WriteObject. Read back
        /// with ReadDictionary.
        /// </summary>
        public void Write<TKey, TValue>(Dictionary<TKey, TValue> value)
        {
            if (value == null)
            {
                Write7Bit(0);
                return;
            }
            Write7Bit((ulong)value.Count + 1);
            foreach (KeyValuePair<TKey, TValue> pair in value)
            {
                WriteObject(pair.Key);
                WriteObject(pair.Value);
            }
        }

        #endregion

        #region Optimized values

        public void WriteOptimized(int value) { Write7Bit((uint)value); }
        public void WriteOptimized(uint value) { Write7Bit(value); }
        public void WriteOptimized(BitVector32 value) { Write7Bit((uint)value.Data); }

        /// <summary>
        /// A string, null allowed: length + 1 (0 for null) followed by the UTF-8 bytes.
        /// </summary>
        public void WriteOptimized(string value)
        {
            if (value == null)
            {
                Write7Bit(0);
                return;
            }
            byte[] bytes = Encoding.UTF8.GetBytes(value);
            Write7Bit((ulong)bytes.Length + 1);
            base.Write(bytes);
        }

        /// <summary>
        /// A type by name, null allowed. Read back with ReadOptimizedType.
        /// </summary>
        public void WriteOptimized(Type value)
        {
            WriteOptimized(value == null ? null : SerializedTypes.GetName(value));
        }

        public void WriteOptimized(string[] values)
        {
            if (values == null)
            {
                Write7Bit(0);
                return;
            }
            Write7Bit((ulong)values.Length + 1);
            foreach (string value in values)
                WriteOptimized(value);
        }

        public void WriteOptimized(int[] values)
        {
            if (values == null)
            {
                Write7Bit(0);
                return;
            }
            Write7Bit((ulong)values.Length + 1);
            foreach (int value in values)
                WriteOptimized(value);
        }

        internal void Write7Bit(ulong value)
        {
            while (value >= 0x80)
            {
                base.Write((byte)(value | 0x80));
                value >>= 7;
            }
            base.Write((byte)value);
        }

        #endregion

        #region Arrays and objects

        /// <summary>
        /// An array with its element type, null allowed; the elements are written with
        /// WriteObject. Read back with ReadTypedArray.
        /// </summary>
        public void WriteTypedArray(Array values)
        {
            if (values == null)
            {
                Write7Bit(0);
                return;
            }
            Write7Bit((ulong)values.Length + 1);
            WriteOptimized(values.GetType().GetElementType());
            foreach (object value in values)
                WriteObject(value);
        }

        /// <summary>
        /// Any value with a leading type code so that ReadObject can restore it. Owned-data
        /// types write themselves; other serializable types go through a BinaryFormatter.
        /// </summary>
        public void WriteObject(object value)
        {
            if (value == null || value is IFastSerializeAsNull)
            {
                base.Write((byte)SerializedType.Null);
                return;
            }
            if (value is DBNull)
            {
                base.Write((byte)SerializedType.DBNull);
                return;
            }

            Type type = value.GetType();
            if (type.IsEnum)
            {
                base.Write((byte)SerializedType.Enum);
                WriteOptimized(type);
                Write7Bit(unchecked((ulong)Convert.ToInt64(value)));
                return;
            }

            switch (Type.GetTypeCode(type))
            {
                case TypeCode.Boolean: base.Write((byte)((bool)value ? SerializedType.True : SerializedType.False)); return;
                case TypeCode.Byte: base.Write((byte)SerializedType.Byte); Write((byte)value); return;
                case TypeCode.SByte: base.Write((byte)SerializedType.SByte); Write((sbyte)value); return;
                case TypeCode.Char: base.Write((byte)SerializedType.Char); base.Write((ushort)(char)value); return;
                case TypeCode.Int16: base.Write((byte)SerializedType.Int16); Write((short)value); return;
                case TypeCode.UInt16: base.Write((byte)SerializedType.UInt16); Write((ushort)value); return;
                case TypeCode.Int32: base.Write((byte)SerializedType.Int32); WriteOptimized((int)value); return;
                case TypeCode.UInt32: base.Write((byte)SerializedType.UInt32); WriteOptimized((uint)value); return;
                case TypeCode.Int64: base.Write((byte)SerializedType.Int64); Write7Bit(unchecked((ulong)(long)value)); return;
                case TypeCode.UInt64: base.Write((byte)SerializedType.UInt64); Write7Bit((ulong)value); return;
                case TypeCode.Single: base.Write((byte)SerializedType.Single); Write((float)value); return;
                case TypeCode.Double: base.Write((byte)SerializedType.Double); Write((double)value); return;
                case TypeCode.Decimal: base.Write((byte)SerializedType.Decimal); Write((decimal)value); return;
                case TypeCode.DateTime: base.Write((byte)SerializedType.DateTime); base.Write(((DateTime)value).ToBinary()); return;
                case TypeCode.String: base.Write((byte)SerializedType.String); WriteOptimized((string)value); return;
            }

            if (value is TimeSpan)
            {
                base.Write((byte)SerializedType.TimeSpan);
                base.Write(((TimeSpan)value).Ticks);
            }
            else if (value is Guid)
            {
                base.Write((byte)SerializedType.Guid);
                base.Write(((Guid)value).ToByteArray());
            }
            else if (value is BitVector32)
            {
                base.Write((byte)SerializedType.BitVector32);
                Write((BitVector32)value);
            }
            else if (value is byte[])
            {
                base.Write((byte)SerializedType.ByteArray);
                Write((byte[])value);
            }
            else if (value is Type)
            {
                base.Write((byte)SerializedType.Type);
                WriteOptimized((Type)value);
            }
            else if (value is Array && ((Array)value).Rank == 1)
            {
                base.Write((byte)SerializedType.TypedArray);
                WriteTypedArray((Array)value);
            }
            else if (value is IOwnedDataSerializable)
            {
                base.Write((byte)SerializedType.OwnedData);
                WriteOptimized(type);
                ((IOwnedDataSerializable)value).SerializeOwnedData(this, null);
            }
            else if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList list = (IList)value;
                base.Write((byte)SerializedType.List);
                WriteOptimized(type);
                Write7Bit((ulong)list.Count);
                foreach (object item in list)
                    WriteObject(item);
            }
            else if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Dictionary<,>))
            {
                IDictionary dictionary = (IDictionary)value;
                base.Write((byte)SerializedType.Dictionary);
                WriteOptimized(type);
                Write7Bit((ulong)dictionary.Count);
                foreach (DictionaryEntry entry in dictionary)
                {
                    WriteObject(entry.Key);
                    WriteObject(entry.Value);
                }
            }
            else
            {
                base.Write((byte)SerializedType.Formatted);
                BinaryFormatter formatter = new BinaryFormatter();
                // marshal-by-reference objects inside the value travel as remoting references, as across domains
                formatter.SurrogateSelector = SurrogateSelector ?? new System.Runtime.Remoting.Messaging.RemotingSurrogateSelector();
                using (MemoryStream buffer = new MemoryStream())
                {
                    formatter.Serialize(buffer, value);
                    Write(buffer.ToArray());
                }
            }
        }

        #endregion
    }

    /// <summary>
    /// The type codes in front of each WriteObject value.
    /// </summary>
    internal enum SerializedType : byte
    {
        Null = 0,
        DBNull,
        True,
        False,
        Byte,
        SByte,
        Char,
        Int16,
        UInt16,
        Int32,
        UInt32,
        Int64,
        UInt64,
        Single,
        Double,
        Decimal,
        DateTime,
        String,
        TimeSpan,
        Guid,
        BitVector32,
        ByteArray,
        Type,
        Enum,
        TypedArray,
        OwnedData,
        List,
        Dictionary,
        Formatted
    }
}
