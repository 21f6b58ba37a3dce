using System;

namespace IxvoTia.OfficeKit.DataBase.DataTableTyping {
/// <summary>
/// Article extras are hard-deleted with no related rows.
/// </summary>
[Serializable]
public sealed class TArtikelZusaetze : INTHardDelNoRelTT {
}
}
