namespace IxvoTia.OfficeKit.Plugin.HandlingInterfaces
{
    /// <summary>
    /// Life-cycle state of a plug-in, reported through IPluginStateHandling.
    /// </summary>
    public enum State
    {
        Unknown = 0,
        NotAvailable,
        Idle,
        FullyFormed,
        Starting,
        Running,
        Suspended,
        Stopped,
        Closing,
        Closed,
        Off,
        Aborted,
        Uninitialized,
        NotSupported,
    }
}
