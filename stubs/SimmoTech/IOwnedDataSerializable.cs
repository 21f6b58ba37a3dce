// Stand-in for the SimmoTech fast serialization library (SimmoTech.Utils.Serialization), which cannot be had here.
// Own code written from the callers in this tree.
namespace SimmoTech.Utils.Serialization
{
    /// <summary>
    /// A class that writes and reads its own data to and from the fast serializer streams.
    /// </summary>
    public interface IOwnedDataSerializable
    {
        void SerializeOwnedData(SerializationWriter writer, object context);

        void DeserializeOwnedData(SerializationReader reader, object context);
    }

    /// <summary>
    /// An IOwnedDataSerializable that the reader can create by itself (through its parameterless
    /// constructor) when it meets one inside WriteObject/ReadObject data.
    /// </summary>
    public interface IOwnedDataSerializableAndRecreatable : IOwnedDataSerializable
    {
    }

    /// <summary>
    /// Marks a type whose instances are written as null by WriteObject.
    /// </summary>
    public interface IFastSerializeAsNull
    {
    }
}
