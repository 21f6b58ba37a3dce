
/*
 * Declares two sealed, serializable table types, both inheriting their deletion from
 * INTHardDelNoRelTT.
 */
namespace IxvoTia.OfficeKit.DataBase.DataTableTyping {
[System.Serializable]
public sealed class TKassenbericht : INTHardDelNoRelTT {
}

[System.Serializable]
public sealed class TZaehlprotokoll : INTHardDelNoRelTT {
}
}
