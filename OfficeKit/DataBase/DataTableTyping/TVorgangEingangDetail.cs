
/*
 * Sealed, serializable table type that inherits its deletion from INTHardDelNoRelTT.
 */
namespace IxvoTia.OfficeKit.DataBase.DataTableTyping {
[System.Serializable]
public sealed class TVorgangEingangDetail : INTHardDelNoRelTT {
}
}
