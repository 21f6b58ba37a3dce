using System;

namespace IxvoTia.OfficeKit.DataBase.DataTableTyping {
/// <summary>
/// Article set details are hard-deleted with no related rows.
/// </summary>
[Serializable]
public sealed class TArtikelSetDetail : INTHardDelNoRelTT {
	/// <summary>
	/// The column holding the key of the combination's head article.
	/// </summary>
	public const string Col_ColumnName_ArtikelID_Kopf = "ArtikelID_Kopf";
}
}
