/*
 * INTHardDelNoRelTT table type whose ID enum names the consecutive values 1 to 3.
 */
using System;

namespace IxvoTia.OfficeKit.DataBase.DataTableTyping {
[Serializable]
public sealed class TBerechnungsGruppe_FixedChoice : INTHardDelNoRelTT {
	public enum ID {
		Neutral = 1,
		Arbeitsleistung = 2,
		Materialkosten = 3
	}
}
}
