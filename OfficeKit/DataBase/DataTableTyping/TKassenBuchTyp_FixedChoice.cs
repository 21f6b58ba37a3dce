/*
 * INTHardDelNoRelTT table type; its ID enum follows odd codes 1 and 3 with _Template at 2 and 4.
 */
using System;

namespace IxvoTia.OfficeKit.DataBase.DataTableTyping {
[Serializable]
public sealed class TKassenBuchTyp_FixedChoice : INTHardDelNoRelTT {
	public enum ID {
		Normal = 1,
		Normal_Template = 2,
		Zusatz = 3,
		Zusatz_Template = 4
	}
}
}
