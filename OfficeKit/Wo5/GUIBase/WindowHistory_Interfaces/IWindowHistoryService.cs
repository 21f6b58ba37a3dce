using IxvoTia.OfficeKit.DataBase.DataTableTyping;
using IxvoTia.Wo5.GUIBase.WindowHistory_Interfaces_and_Classes;

namespace IxvoTia.Wo5.GUIBase.WindowHistory_Interfaces
{
    /// <summary>
    /// Reads and writes the whole window history (the recently opened records) of one
    /// configuration.
    /// </summary>
    public interface IWindowHistoryService
    {
        WrappedWindowHistory GetHistory();

        bool SetHistory(WrappedWindowHistory History);

        /// <summary>
        /// Writes the current history to its storage.
        /// </summary>
        bool StoreHistory();

        /// <summary>
        /// Drops the cached history so the next access reads the storage again; false when there
        /// is nothing stored yet.
        /// </summary>
        bool ReadHistory();
    }

    /// <summary>
    /// Adds and removes single entries of the window history.
    /// </summary>
    public interface IWindowHistoryPushService
    {
        /// <summary>
        /// Records that a window was opened: CreationInfo names the plug-in, ReopenID and
        /// CtorParams open it again, Description is shown to the user.
        /// </summary>
        bool Push(IxvoTia.OfficeKit.RemoteLoader.PluginHostInfo.PluginInitInfo CreationInfo, string ReopenID, object[] CtorParams, string Description);

        /// <summary>
        /// Removes the entries of ReopenID that belong to the record ID.
        /// </summary>
        bool RemoveEntry(string ReopenID, TableKey ID);
    }
}
