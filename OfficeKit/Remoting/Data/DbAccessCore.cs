namespace IxvoTia.OfficeKit.Remoting.Data
{
    /// <summary>
    /// Constants of the data access core.
    /// </summary>
    public static class DbAccessCore
    {
        public static class DataErrorMessage
        {
            /// <summary>
            /// Kinds of logged data errors; the value is the number of days the log entry is kept.
            /// </summary>
            public static class LogItemType
            {
                public const int FatalError = 30;
            }
        }
    }
}
