using System.Collections.Generic;

namespace IxvoTia.OfficeKit.Memento
{
    /// <summary>
    /// Returns one nested object of a memento (typically another memento or an
    /// ISerializationDataNesting part).
    /// </summary>
    public delegate object gnesteddel();

    /// <summary>
    /// Lists the parts of a serialized object that hold serialized data of their own: internal
    /// data are byte buffers with serialized mementos (read and written through an Accessor),
    /// nested data are live objects. Memento.UpdateInternalData walks both.
    /// </summary>
    public interface ISerializationDataNesting
    {
        IEnumerable<Memento.Accessor> GetInternalData();

        IEnumerable<gnesteddel> GetNestedData();
    }
}
