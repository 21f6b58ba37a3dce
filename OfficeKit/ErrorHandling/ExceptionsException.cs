/*
 * Wraps several exceptions from one operation into a single exception that keeps them in order and
 * serialises them along with the base data. A plain exception for a failed data-set update sits
 * beside it. The first wrapped exception also becomes the InnerException.
 */
using System;
using System.Runtime.Serialization;

namespace IxvoTia.OfficeKit.ErrorHandling
{
    /// <summary>
    /// Several errors of one operation reported together; Exceptions holds them in order.
    /// </summary>
    [Serializable]
    public sealed class ExceptionsException : Exception
    {
        private readonly Exception[] _Exceptions;

        public ExceptionsException(string Message, Exception[] Exceptions)
            : base(Message, Exceptions != null && Exceptions.Length > 0 ? Exceptions[0] : null)
        {
            // A null list is stored as an empty array, so this constructor never leaves Exceptions
            // null.
            _Exceptions = Exceptions ?? new Exception[0];
        }

        private ExceptionsException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // Reads the array back under the same key that GetObjectData writes. Renaming the key
            // on only one side breaks deserialisation.
            _Exceptions = (Exception[])info.GetValue("Exceptions", typeof(Exception[]));
        }

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue("Exceptions", _Exceptions, typeof(Exception[]));
        }

        public Exception[] Exceptions
        {
            get { return _Exceptions; }
        }
    }

    /// <summary>
    /// A data set could not be written to the data base.
    /// </summary>
    [Serializable]
    public sealed class DataSetUpdateFailedException : Exception
    {
        public DataSetUpdateFailedException(string Message)
            : base(Message)
        {
        }

        private DataSetUpdateFailedException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
