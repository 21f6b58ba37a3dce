using System;

namespace IxvoTia.OfficeKit.DataBase.DataTableTyping {
/// <summary>
/// Article purchase rows are hard-deleted with no related rows.
/// </summary>
[Serializable]
public sealed class TArtikelEinkauf : INTHardDelNoRelTT {
	/// <summary>
	/// The mapped column names the callers look up with DataColumnParser.FindColumn.
	/// </summary>
	public static class Fields {
		public const string Artikel = "Artikel";
		public const string Marge = "Marge";
		public const string Netto = "Netto";
	}
}
}
