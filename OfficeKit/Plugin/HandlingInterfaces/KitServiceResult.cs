namespace IxvoTia.OfficeKit.Plugin.HandlingInterfaces
{
    /// <summary>
    /// Result of IInvokeServiceHandling.InvokeService. Members of the same meaning share one value.
    /// </summary>
    public enum KitServiceResult
    {
        NotExecuted = 0,
        Success = 1,
        Ok = Success,
        OK = Success,
        Executed = Success,
        NoError = Success,
        ServiceSuccesfull = Success,
        Warning = 2,
        Ignore = 3,
        Cancel = 4,
        Error = 5,
        Failed = Error,
        ServiceFailed = Error,
    }
}
