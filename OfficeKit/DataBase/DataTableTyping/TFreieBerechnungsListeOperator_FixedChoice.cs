/*
 * INTHardDelNoRelTT table type whose ID enum names the consecutive values 1 to 4.
 */
using System;

namespace IxvoTia.OfficeKit.DataBase.DataTableTyping {
[Serializable]
public sealed class TFreieBerechnungsListeOperator_FixedChoice : INTHardDelNoRelTT {
	public enum ID {
		Mal = 1,
		Geteilt = 2,
		Minus = 3,
		Plus = 4
	}
}
}
