using System;

namespace IxvoTia.OfficeKit.DataBase.DataTableTyping {
/// <summary>
/// Article stock rows (free stock per storage location) are hard-deleted with no related rows.
/// </summary>
[Serializable]
public sealed class TArtikelBestand : INTHardDelNoRelTT {
	/// <summary>
	/// The mapped column names the callers look up with DataColumnParser.FindColumn.
	/// </summary>
	public static class Fields {
		public const string BestandFrei = "BestandFrei";
	}
}
}
