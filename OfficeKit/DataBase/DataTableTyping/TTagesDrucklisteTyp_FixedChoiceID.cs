/*
 * INTHardDelNoRelTT table type whose ID enum names two distinct values, 1 and 2.
 */
using System;

namespace IxvoTia.OfficeKit.DataBase.DataTableTyping {
[Serializable]
public sealed class TTagesDrucklisteTyp_FixedChoiceID : INTHardDelNoRelTT {
	public enum ID {
		Adresse = 1,
		Eigenüberweisung = 2
	}
}
}
