/*
 * INTHardDelNoRelTT table type whose ID enum names the consecutive values 1 to 3.
 */
using System;

namespace IxvoTia.OfficeKit.DataBase.DataTableTyping {
[Serializable]
public sealed class TNummerKodierungTyp_FixedChoice : INTHardDelNoRelTT {
	public enum ID {
		datumskodiert = 1,
		fortlaufend = 2,
		fortlaufendMitMonat = 3
	}
}
}
