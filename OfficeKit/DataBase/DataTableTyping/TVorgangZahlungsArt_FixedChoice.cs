/*
 * INTHardDelNoRelTT table type whose ID enum names only Bar, at value 2.
 */
using System;

namespace IxvoTia.OfficeKit.DataBase.DataTableTyping {
[Serializable]
public sealed class TVorgangZahlungsArt_FixedChoice : INTHardDelNoRelTT {
	public enum ID {
		Bar = 2
	}
}
}
