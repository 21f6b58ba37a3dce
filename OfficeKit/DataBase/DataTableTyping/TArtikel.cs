using System;

namespace IxvoTia.OfficeKit.DataBase.DataTableTyping {
/// <summary>
/// Articles use configured deletion.
/// </summary>
[Serializable]
public sealed class TArtikel : INTConfDelTT {
	/// <summary>
	/// The mapped column names the callers look up with DataColumnParser.FindColumn.
	/// </summary>
	public static class Fields {
		public const string ArtikelEinheit = "ArtikelEinheit";
		public const string ArtikelMWSt = "ArtikelMWSt";
		public const string ArtikelTyp = "ArtikelTyp";
		public const string DecimalPlace = "DecimalPlace";
		public const string TouchDate = "TouchDate";
	}
}
}
