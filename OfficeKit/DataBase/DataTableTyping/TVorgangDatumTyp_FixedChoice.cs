/*
 * INTHardDelNoRelTT table type whose ID enum names the consecutive values 1 to 5, none a template.
 */
using System;

namespace IxvoTia.OfficeKit.DataBase.DataTableTyping {
[Serializable]
public sealed class TVorgangDatumTyp_FixedChoice : INTHardDelNoRelTT {
	public enum ID {
		Bestell_Datum = 1,
		Rechnungs_Datum = 2,
		Liefer_Datum = 3,
		Buchungs_Datum = 4,
		Storno_Datum = 5
	}
}
}
