using System;

namespace IxvoTia.OfficeKit.DataBase.DataTableTyping {
/// <summary>
/// Article set details are hard-deleted with no related rows.
/// </summary>
[Serializable]
public sealed class TArtikelSetDetail : INTHardDelNoRelTT {
}
}
