using System;

namespace IxvoTia.OfficeKit.Helpers
{
    /// <summary>
    /// Holds objects (e.g. callback objects handed to another domain) for the time of a using
    /// block, so they stay referenced while remote callers may still reach them; Dispose lets go
    /// of them without disposing them.
    /// </summary>
    public sealed class ObjectContainer<T> : IDisposable where T : class
    {
        private T[] _Objects;

        public ObjectContainer(T[] Objects)
        {
            _Objects = Objects;
        }

        public T[] Objects
        {
            get { return _Objects; }
        }

        public void Dispose()
        {
            GC.KeepAlive(_Objects);
            _Objects = null;
        }
    }
}
