/*
 * INTHardDelNoRelTT table type whose ID enum names the consecutive values 1 to 6, none a template.
 */
using System;

namespace IxvoTia.OfficeKit.DataBase.DataTableTyping {
[Serializable]
public sealed class TVorgangStatus_FixedChoice : INTHardDelNoRelTT {
	public enum ID {
		keinStatus = 1,
		wartend = 2,
		bestellt = 3,
		fertig = 4,
		gebucht = 5,
		storniert = 6
	}
}
}
