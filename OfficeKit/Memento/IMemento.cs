using System;
using System.Reflection;

namespace IxvoTia.OfficeKit.Memento
{
    /// <summary>
    /// The stored state of an IMementoOwner. A memento can be written to a byte buffer, a file or
    /// the configuration table of the database, and read back through Memento.Deserializer.
    /// </summary>
    public interface IMemento
    {
        /// <summary>
        /// The type (class or interface) whose state this memento holds.
        /// </summary>
        Type MementoOwnerType { get; }

        byte[] SerializeToBuffer();

        void SerializeToDisk(string Path);

        void SerializeToDbConfig(string ConfigName, DbConfigLevel Level, AssemblyName Assembly, bool Overwrite);
    }
}
