using System;

namespace IxvoTia.OfficeKit.DataBase.DataTableTyping {
/// <summary>
/// Sales price rows are hard-deleted with no related rows.
/// </summary>
[Serializable]
public sealed class TArtikelPreisVK : INTHardDelNoRelTT {
	/// <summary>
	/// The mapped column names the callers look up with DataColumnParser.FindColumn.
	/// </summary>
	public static class Fields {
		public const string Netto = "Netto";
		public const string Brutto = "Brutto";
	}
}
}
