/*
 * Sealed, serializable table type that inherits its deletion from INTHardDelNoRelTT.
 */
using System;

namespace IxvoTia.OfficeKit.DataBase.DataTableTyping {
[Serializable]
public sealed class TArtikelEinheit_FixedChoice : INTHardDelNoRelTT {
}
}
