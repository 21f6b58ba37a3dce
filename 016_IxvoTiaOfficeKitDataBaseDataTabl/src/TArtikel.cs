using System;

namespace IxvoTia.OfficeKit.DataBase.DataTableTyping {
/// <summary>
/// Articles use configured deletion.
/// </summary>
[Serializable]
public sealed class TArtikel : INTConfDelTT {
}
}
