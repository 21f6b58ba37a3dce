/*
 * INTHardDelNoRelTT table type whose ID enum names the consecutive values 1 to 4, none a template.
 */
using System;

namespace IxvoTia.OfficeKit.DataBase.DataTableTyping {
[Serializable]
public sealed class TVorgangMahnungDetail_FixedChoice : INTHardDelNoRelTT {
	public enum ID {
		Erinnerung = 1,
		MahnungErste = 2,
		MahnungZweite = 3,
		MahnungDritte = 4
	}
}
}
