using System;

namespace IxvoTia.OfficeKit.DataBase.DataTableTyping {
/// <summary>
/// Sales price rows are hard-deleted with no related rows.
/// </summary>
[Serializable]
public sealed class TArtikelPreisVK : INTHardDelNoRelTT {
}
}
