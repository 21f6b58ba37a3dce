
namespace IxvoTia.OfficeKit.DataBase.DataTableTyping {
/// <summary>
/// Incoming order details are hard-deleted with no related rows.
/// </summary>
public sealed class TVorgangEingangDetail : INTHardDelNoRelTT {
}
}
