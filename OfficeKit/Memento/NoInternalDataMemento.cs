using System;
using System.Collections.Generic;

namespace IxvoTia.OfficeKit.Memento
{
    /// <summary>
    /// A memento without internal data buffers; it may still have nested data.
    /// </summary>
    [Serializable]
    public abstract class NoInternalDataMemento : Memento
    {
        public override IEnumerable<Accessor> GetInternalData()
        {
            yield break;
        }
    }

    /// <summary>
    /// A memento with neither internal data buffers nor nested data.
    /// </summary>
    [Serializable]
    public abstract class NeitherNestedNorInternalDataMemento : NoInternalDataMemento
    {
        public override IEnumerable<gnesteddel> GetNestedData()
        {
            yield break;
        }
    }

    /// <summary>
    /// A memento that holds the setup from which its owner creates instances.
    /// </summary>
    [Serializable]
    public abstract class MementoInstanceFactory : Memento
    {
    }
}
