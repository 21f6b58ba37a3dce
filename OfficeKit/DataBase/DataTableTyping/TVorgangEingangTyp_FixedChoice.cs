/*
 * INTHardDelNoRelTT table type; its ID enum pairs Standard = 1 with Standard_Template = 2.
 */
using System;

namespace IxvoTia.OfficeKit.DataBase.DataTableTyping {
[Serializable]
public sealed class TVorgangEingangTyp_FixedChoice : INTHardDelNoRelTT {
	public enum ID {
		Standard = 1,
		Standard_Template = 2
	}
}
}
