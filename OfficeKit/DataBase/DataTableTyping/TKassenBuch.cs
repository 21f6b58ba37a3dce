/*
 * Sealed, serializable table type that inherits its configured int deletion from INTConfDelTT.
 */
using System;

namespace IxvoTia.OfficeKit.DataBase.DataTableTyping {
[Serializable]
public sealed class TKassenBuch : INTConfDelTT {
}
}
