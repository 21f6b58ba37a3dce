// Stand-in for the SimmoTech fast serialization library (SimmoTech.Utils.Serialization), which cannot be had here.
// Own code written from the callers in this tree: reads back what SerializationWriter writes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;

namespace SimmoTech.Utils.Serialization
{
    /// <summary>
    /// Reads values from a buffer written by SerializationWriter, in the order they were written.
    /// </summary>
    public sealed class SerializationReader : BinaryReader
    {
        public SerializationReader(byte[] data)
            : base(new MemoryStream(CheckData(data), false), new UTF8Encoding(false, true))
        {
        }

        private static byte[] CheckData(byte[] data)
        {
            if (data == null)
                throw new ArgumentNullException("data");
            return data;
        }

        #region Plain values

        public BitVector32 ReadBitVector32() { return new BitVector32(ReadInt32()); }

        /// <summary>
        /// A string written with Write(string) or WriteOptimized(string); null if null was written.
        /// </summary>
        public override string ReadString() { return ReadOptimizedString(); }

        /// <summary>
        /// A byte array written with Write(byte[]); null if null was written.
        /// </summary>
        public byte[] ReadByteArray()
        {
            ulong count = Read7Bit();
            if (count == 0)
                return null;
            return ReadBytesDirect((int)(count - 1));
        }

        /// <summary>
        /// Exactly count bytes, as written by WriteBytesDirect.
        /// </summary>
        public byte[] ReadBytesDirect(int count)
        {
            byte[] result = ReadBytes(count);
            if (result.Length != count)
                throw new EndOfStreamException();
            return result;
        }

        /// <summary>
        /// A list written with Write(List&lt;T&gt;); null if null was written.
        /// </summary>
        public List<T> ReadList<T>()
        {
            ulong count = Read7Bit();
            if (count == 0)
                return null;
            List<T> result = new List<T>((int)(count - 1));
            for (ulong i = 1; i < count; i++)
                result.Add((T)ReadObject());
            return result;
        }

        /// <summary>
        /// A dictionary written with Write(Dictionary&lt;TKey, TValue&gt;); null if null was written.
        /// </summary>
        public Dictionary<TKey, TValue> ReadDictionary<TKey, TValue>()
        {
            ulong count = Read7Bit();
            if (count == 0)
                return null;
            Dictionary<TKey, TValue> result = new Dictionary<TKey, TValue>((int)(count - 1));
            for (ulong i = 1; i < count; i++)
            {
                TKey key = (TKey)ReadObject();
                result[key] = (TValue)ReadObject();
            }
            return result;
        }

        #endregion

        #region Optimized values

        public int ReadOptimizedInt32() { return unchecked((int)(uint)Read7Bit()); }
        public uint ReadOptimizedUInt32() { return (uint)Read7Bit(); }
        public BitVector32 ReadOptimizedBitVector32() { return new BitVector32(unchecked((int)(uint)Read7Bit())); }

        public string ReadOptimizedString()
        {
            ulong count = Read7Bit();
            if (count == 0)
                return null;
            return Encoding.UTF8.GetString(ReadBytesDirect((int)(count - 1)));
        }

        public Type ReadOptimizedType()
        {
            string name = ReadOptimizedString();
            return name == null ? null : SerializedTypes.Resolve(name);
        }

        public string[] ReadOptimizedStringArray()
        {
            ulong count = Read7Bit();
            if (count == 0)
                return null;
            string[] result = new string[count - 1];
            for (int i = 0; i < result.Length; i++)
                result[i] = ReadOptimizedString();
            return result;
        }

        public int[] ReadOptimizedInt32Array()
        {
            ulong count = Read7Bit();
            if (count == 0)
                return null;
            int[] result = new int[count - 1];
            for (int i = 0; i < result.Length; i++)
                result[i] = ReadOptimizedInt32();
            return result;
        }

        private ulong Read7Bit()
        {
            ulong result = 0;
            int shift = 0;
            byte b;
            do
            {
                if (shift > 63)
                    throw new FormatException("Ungültige Längenangabe im Datenstrom.");
                b = ReadByte();
                result |= (ulong)(b & 0x7F) << shift;
                shift += 7;
            } while ((b & 0x80) != 0);
            return result;
        }

        #endregion

        #region Arrays and objects

        /// <summary>
        /// An array written with WriteTypedArray, created with its written element type; null if
        /// null was written.
        /// </summary>
        public Array ReadTypedArray()
        {
            ulong count = Read7Bit();
            if (count == 0)
                return null;
            Type elementType = ReadOptimizedType();
            Array result = Array.CreateInstance(elementType, (int)(count - 1));
            for (int i = 0; i < result.Length; i++)
                result.SetValue(ReadObject(), i);
            return result;
        }

        /// <summary>
        /// A value written with WriteObject.
        /// </summary>
        public object ReadObject()
        {
            SerializedType code = (SerializedType)ReadByte();
            switch (code)
            {
                case SerializedType.Null: return null;
                case SerializedType.DBNull: return DBNull.Value;
                case SerializedType.True: return true;
                case SerializedType.False: return false;
                case SerializedType.Byte: return ReadByte();
                case SerializedType.SByte: return ReadSByte();
                case SerializedType.Char: return (char)ReadUInt16();
                case SerializedType.Int16: return ReadInt16();
                case SerializedType.UInt16: return ReadUInt16();
                case SerializedType.Int32: return ReadOptimizedInt32();
                case SerializedType.UInt32: return ReadOptimizedUInt32();
                case SerializedType.Int64: return unchecked((long)Read7Bit());
                case SerializedType.UInt64: return Read7Bit();
                case SerializedType.Single: return ReadSingle();
                case SerializedType.Double: return ReadDouble();
                case SerializedType.Decimal: return ReadDecimal();
                case SerializedType.DateTime: return DateTime.FromBinary(ReadInt64());
                case SerializedType.String: return ReadOptimizedString();
                case SerializedType.TimeSpan: return new TimeSpan(ReadInt64());
                case SerializedType.Guid: return new Guid(ReadBytesDirect(16));
                case SerializedType.BitVector32: return ReadBitVector32();
                case SerializedType.ByteArray: return ReadByteArray();
                case SerializedType.Type: return ReadOptimizedType();
                case SerializedType.Enum:
                    {
                        Type enumType = ReadOptimizedType();
                        return Enum.ToObject(enumType, unchecked((long)Read7Bit()));
                    }
                case SerializedType.TypedArray: return ReadTypedArray();
                case SerializedType.OwnedData:
                    {
                        Type ownedType = ReadOptimizedType();
                        IOwnedDataSerializable owned = (IOwnedDataSerializable)Activator.CreateInstance(ownedType, true);
                        owned.DeserializeOwnedData(this, null);
                        return owned;
                    }
                case SerializedType.List:
                    {
                        IList list = (IList)Activator.CreateInstance(ReadOptimizedType());
                        ulong count = Read7Bit();
                        for (ulong i = 0; i < count; i++)
                            list.Add(ReadObject());
                        return list;
                    }
                case SerializedType.Dictionary:
                    {
                        IDictionary dictionary = (IDictionary)Activator.CreateInstance(ReadOptimizedType());
                        ulong count = Read7Bit();
                        for (ulong i = 0; i < count; i++)
                        {
                            object key = ReadObject();
                            dictionary[key] = ReadObject();
                        }
                        return dictionary;
                    }
                case SerializedType.Formatted:
                    {
                        BinaryFormatter formatter = new BinaryFormatter();
                        formatter.Binder = SerializedTypes.Binder;
                        using (MemoryStream buffer = new MemoryStream(ReadByteArray(), false))
                            return formatter.Deserialize(buffer);
                    }
                default:
                    throw new FormatException("Unbekannter Typcode " + (int)code + " im Datenstrom.");
            }
        }

        #endregion
    }

    /// <summary>
    /// Type names as written into the stream, and their resolution when reading. Types are looked
    /// up by full name and assembly name without version, so data stays readable when an assembly
    /// version changes; plug-in assemblies already loaded into the domain are searched as well.
    /// </summary>
    internal static class SerializedTypes
    {
        private static readonly Dictionary<string, Type> Cache = new Dictionary<string, Type>();

        internal static readonly System.Runtime.Serialization.SerializationBinder Binder = new LooseBinder();

        internal static string GetName(Type type)
        {
            return type.FullName + ", " + type.Assembly.GetName().Name;
        }

        internal static Type Resolve(string name)
        {
            lock (Cache)
            {
                Type result;
                if (Cache.TryGetValue(name, out result))
                    return result;

                try
                {
                    result = Type.GetType(name, false);
                }
                catch (System.IO.IOException)
                {
                    result = null;      // assembly present but not loadable here: search the loaded ones
                }
                if (result == null)
                {
                    int split = SplitPosition(name);
                    string fullName = split < 0 ? name : name.Substring(0, split);
                    foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
                    {
                        result = assembly.GetType(fullName, false);
                        if (result != null)
                            break;
                    }
                }
                if (result == null)
                    throw new TypeLoadException("Typ " + name + " kann nicht geladen werden.");

                Cache[name] = result;
                return result;
            }
        }

        /// <summary>
        /// The position of the comma before the assembly name (outside generic brackets).
        /// </summary>
        private static int SplitPosition(string name)
        {
            int depth = 0;
            for (int i = 0; i < name.Length; i++)
            {
                if (name[i] == '[') depth++;
                else if (name[i] == ']') depth--;
                else if (name[i] == ',' && depth == 0) return i;
            }
            return -1;
        }

        private sealed class LooseBinder : System.Runtime.Serialization.SerializationBinder
        {
            public override Type BindToType(string assemblyName, string typeName)
            {
                Type result = Type.GetType(typeName + ", " + assemblyName, false);
                if (result != null)
                    return result;
                return Resolve(typeName + ", " + new AssemblyName(assemblyName).Name);
            }
        }
    }
}
