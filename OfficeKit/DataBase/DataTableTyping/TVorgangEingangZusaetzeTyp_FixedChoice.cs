/*
 * INTHardDelNoRelTT table type whose ID enum holds the single value 1.
 */
using System;

namespace IxvoTia.OfficeKit.DataBase.DataTableTyping {
[Serializable]
public sealed class TVorgangEingangZusaetzeTyp_FixedChoice : INTHardDelNoRelTT {
	public enum ID {
		BestandAutomatischBuchen = 1
	}
}
}
