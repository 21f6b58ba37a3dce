using System;

namespace IxvoTia.OfficeKit
{
    /// <summary>
    /// The user aborted the logon in one of the logon dialogs.
    /// </summary>
    [Serializable]
    public sealed class LogonAbortException : Exception
    {
        public LogonAbortException()
            : base("Anmeldung abgebrochen.")
        {
        }

        public LogonAbortException(string Message)
            : base(Message)
        {
        }

        private LogonAbortException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
        }
    }
}
