/*
 * Result codes for looking up a stored system identity, and callbacks that let user-management
 * data request reserialization or report insecure identity matches.
 */
namespace IxvoTia.OfficeKit.Logon
{
    internal enum FindInfoResult
    {
        Found_NoRefreshNeeded = 0
       ,Found_RefreshNeeded = 1
       ,Found_UnsecureForRefresh = 2
       ,NotFound = 3
       ,Ambiguous = 4
    }

    internal interface IUserManagementCallback
    {
        void NeedSerialize(Memento.IMemento sender);
        FindInfoResult SystemIdentityInsecure(Memento.IMemento sender, int Matches);
        void ForceAdminReserialize(string ForceCryptoApi);
    }
}
