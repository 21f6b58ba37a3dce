namespace IxvoTia.OfficeKit.Plugin.HandlingInterfaces
{
    /// <summary>
    /// Result of IInvokeServiceHandling.InvokeService. Members of the same meaning share one value.
    /// The data-base manager hands a service's result on as its own number (UpdateDataBase): 0 is
    /// success, a negative number a check it did not run.
    /// </summary>
    public enum KitServiceResult
    {
        NotExecuted = -1,
        Success = 0,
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
