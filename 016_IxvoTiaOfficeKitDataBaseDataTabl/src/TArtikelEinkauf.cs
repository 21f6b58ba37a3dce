using System;

namespace IxvoTia.OfficeKit.DataBase.DataTableTyping {
/// <summary>
/// Article purchase rows are hard-deleted with no related rows.
/// </summary>
[Serializable]
public sealed class TArtikelEinkauf : INTHardDelNoRelTT {
}
}
