using System;

namespace IxvoTia.OfficeKit.DataBase.DataTableTyping {
/// <summary>
/// Article extras are hard-deleted with no related rows.
/// </summary>
[Serializable]
public sealed class TArtikelZusaetze : INTHardDelNoRelTT {
	/// <summary>
	/// The mapped column names the callers look up with DataColumnParser.FindColumn.
	/// </summary>
	public static class Fields {
		public const string MatchCode = "MatchCode";
	}
}
}
