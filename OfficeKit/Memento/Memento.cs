using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using SimmoTech.Utils.Serialization;

namespace IxvoTia.OfficeKit.Memento
{
    /// <summary>
    /// Base of all mementos. A memento is written with the fast serializer: classes that implement
    /// IOwnedDataSerializableAndRecreatable write their own data, all others are written by the
    /// BinaryFormatter. The buffer starts with a short header so foreign data is not taken for a
    /// memento.
    /// </summary>
    [Serializable]
    public abstract class Memento : IMemento, ISerializationDataNesting
    {
        private static readonly byte[] Header = new byte[] { 0x4F, 0x4B, 0x4D, 0x01 };     // "OKM" + format 1

        public abstract Type MementoOwnerType { get; }

        /// <summary>
        /// Byte buffers of this memento that hold serialized mementos of their own.
        /// </summary>
        public abstract IEnumerable<Accessor> GetInternalData();

        /// <summary>
        /// Objects of this memento that hold serialized data of their own.
        /// </summary>
        public abstract IEnumerable<gnesteddel> GetNestedData();

        public byte[] SerializeToBuffer()
        {
            return Serialize(this);
        }

        /// <summary>
        /// Writes the memento into a file (the folder is created if missing) and drops the file
        /// from the FromDisk cache.
        /// </summary>
        public void SerializeToDisk(string Path)
        {
            byte[] data = SerializeToBuffer();
            string folder = System.IO.Path.GetDirectoryName(Path);
            if (!string.IsNullOrEmpty(folder) && !Directory.Exists(folder))
                Directory.CreateDirectory(folder);
            File.WriteAllBytes(Path, data);
            Deserializer.RemoveFromCache(Path);
        }

        /// <summary>
        /// Stores the memento in TConfigData under ConfigName, on the given level, with the major
        /// and minor version of Assembly. With SkipIfUnchanged the row is only written when its
        /// data differ from what is stored.
        /// </summary>
        public void SerializeToDbConfig(string ConfigName, DbConfigLevel Level, AssemblyName Assembly, bool SkipIfUnchanged)
        {
            ConfigAccess.WriteConfig(null, ConfigName, Level, Assembly, SerializeToBuffer(), SkipIfUnchanged);
        }

        internal static byte[] Serialize(object Memento)
        {
            using (SerializationWriter writer = new SerializationWriter())
            {
                writer.WriteBytesDirect(Header);
                writer.WriteObject(Memento);
                return writer.ToArray();
            }
        }

        /// <summary>
        /// Rewrites the serialized mementos inside Data in the current form: every internal data
        /// buffer is read, brought up to date itself and written back; nested parts are walked the
        /// same way. Buffers that cannot be read are left as they are.
        /// </summary>
        public static void UpdateInternalData(ISerializationDataNesting Data)
        {
            if (Data == null)
                return;

            foreach (Accessor access in Data.GetInternalData())
            {
                byte[] buffer = access.Data;
                if (buffer == null)
                    continue;
                IMemento inner;
                try
                {
                    inner = Deserializer.FromBuffer(buffer);
                }
                catch (Exception e)
                {
                    Trace.TraceWarning("Memento.UpdateInternalData: " + e.Message);
                    continue;
                }
                if (inner == null)
                    continue;
                UpdateInternalData(inner as ISerializationDataNesting);
                access.Data = inner.SerializeToBuffer();
            }

            foreach (gnesteddel nested in Data.GetNestedData())
            {
                if (nested != null)
                    UpdateInternalData(nested() as ISerializationDataNesting);
            }
        }

        /// <summary>
        /// Reads and writes one internal data buffer of a memento.
        /// </summary>
        public sealed class Accessor
        {
            private readonly Func<byte[]> Pull;
            private readonly Action<byte[]> Push;

            public Accessor(Func<byte[]> Pull, Action<byte[]> Push)
            {
                this.Pull = Pull;
                this.Push = Push;
            }

            public byte[] Data
            {
                get { return Pull(); }
                set { Push(value); }
            }
        }

        /// <summary>
        /// Reads mementos back from buffers, files and the configuration table.
        /// </summary>
        public static class Deserializer
        {
            private static readonly Dictionary<string, byte[]> DiskCache = new Dictionary<string, byte[]>(StringComparer.OrdinalIgnoreCase);

            /// <summary>
            /// The memento in Buffer; null for a null or empty buffer or one that holds no memento.
            /// </summary>
            public static IMemento FromBuffer(byte[] Buffer)
            {
                if (Buffer == null || Buffer.Length <= Header.Length)
                    return null;
                for (int i = 0; i < Header.Length; i++)
                    if (Buffer[i] != Header[i])
                        return null;

                using (SerializationReader reader = new SerializationReader(Buffer))
                {
                    reader.ReadBytesDirect(Header.Length);
                    return reader.ReadObject() as IMemento;
                }
            }

            public static IMemento FromDisk(string Path)
            {
                return FromDisk(Path, false);
            }

            /// <summary>
            /// The memento in the file; null if the file is missing or cannot be read. With UseCache
            /// the file's content is kept, and later calls for the same path do not read the file
            /// again (until it is written through SerializeToDisk or the cache is cleaned).
            /// </summary>
            public static IMemento FromDisk(string Path, bool UseCache)
            {
                if (string.IsNullOrEmpty(Path))
                    return null;
                try
                {
                    byte[] data = null;
                    if (UseCache)
                        lock (DiskCache)
                            DiskCache.TryGetValue(Path, out data);

                    if (data == null)
                    {
                        if (!File.Exists(Path))
                            return null;
                        data = File.ReadAllBytes(Path);
                        if (UseCache)
                            lock (DiskCache)
                                DiskCache[Path] = data;
                    }
                    return FromBuffer(data);
                }
                catch (Exception e)
                {
                    Trace.TraceWarning("Memento.Deserializer.FromDisk(" + Path + "): " + e.Message);
                    return null;
                }
            }

            /// <summary>
            /// The memento stored under ConfigName (see ConfigAccess) for the level, or the
            /// deployed default; null if neither exists.
            /// </summary>
            public static IMemento FromDbConfigs(string PluginPath, string ConfigName, DbConfigLevel Level, AssemblyName Assembly)
            {
                return FromBuffer(ConfigAccess.ReadConfig(PluginPath, ConfigName, Level, Assembly));
            }

            internal static void RemoveFromCache(string Path)
            {
                lock (DiskCache)
                {
                    if (Path == null)
                        DiskCache.Clear();
                    else
                        DiskCache.Remove(Path);
                }
            }
        }

        /// <summary>
        /// Cleans the FromDisk cache of the AppDomain it is executed in (sent to each plug-in
        /// domain): the entry for Path, or every entry if Path is null.
        /// </summary>
        [Serializable]
        public sealed class CleanCachesCrossDomainCall
        {
            private readonly string Path;

            public CleanCachesCrossDomainCall(string Path)
            {
                this.Path = Path;
            }

            public void CleanCache()
            {
                Deserializer.RemoveFromCache(Path);
            }
        }
    }
}
