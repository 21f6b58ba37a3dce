namespace IxvoTia.OfficeKit.RemoteLoader.Plugin_Interfaces_and_Attributes
{
    /// <summary>
    /// Tells how closely two plug-ins are related by ownership (a plug-in opened from another one).
    /// </summary>
    public interface IPluginOwnershipInfo
    {
        /// <summary>
        /// Number of ownership steps between this plug-in and Other; negative when they are not related.
        /// </summary>
        int OwnershipDistance(IPluginOwnershipInfo Other);
    }
}
