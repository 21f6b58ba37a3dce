/*
 * INTHardDelNoRelTT table type. Its ID enum follows the odd codes 1 and 3 with their _Template
 * members at 2 and 4.
 */
using System;

namespace IxvoTia.OfficeKit.DataBase.DataTableTyping {
[Serializable]
public sealed class TArtikelSetTyp_FixedChoice : INTHardDelNoRelTT {
	public enum ID {
		Set = 1,
		Set_Template = 2,
		Auswahl = 3,
		Auswahl_Template = 4
	}
}
}
