/*
 * INTHardDelNoRelTT table type whose ID enum names the consecutive values 1 to 3.
 */
using System;

namespace IxvoTia.OfficeKit.DataBase.DataTableTyping {
[Serializable]
public sealed class TPersonBewertung_FixedChoice : INTHardDelNoRelTT {
	public enum ID {
		Normal = 1,
		Auffällig = 2,
		Gesperrt = 3
	}
}
}
