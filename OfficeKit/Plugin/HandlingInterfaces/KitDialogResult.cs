namespace IxvoTia.OfficeKit.Plugin.HandlingInterfaces
{
    /// <summary>
    /// Result of a modal plug-in dialog (IModalDialogUIHandling.OpenModal). The first members carry the
    /// values of System.Windows.Forms.DialogResult, so a dialog result converts by value.
    /// </summary>
    public enum KitDialogResult
    {
        None = 0,
        OK = 1,
        Ok = OK,
        Cancel = 2,
        Canceled = Cancel,
        Abort = 3,
        Retry = 4,
        Ignore = 5,
        Yes = 6,
        No = 7,
        Apply = 8,
        Save = 9,
        Saved = 10,
        NoChanges = 11,
        NoEntityManipulation = 12,
    }
}
