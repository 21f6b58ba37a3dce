/*
 * INTHardDelNoRelTT table type whose ID enum names the consecutive values 1 to 5, none of them a
 * template.
 */
using System;

namespace IxvoTia.OfficeKit.DataBase.DataTableTyping {
[Serializable]
public sealed class TKassenBuchDetailTyp_FixedChoice : INTHardDelNoRelTT {
	public enum ID {
		Manuell = 1,
		Bar = 2,
		Bank = 3,
		Privat = 4,
		Sperreintrag = 5
	}
}
}
