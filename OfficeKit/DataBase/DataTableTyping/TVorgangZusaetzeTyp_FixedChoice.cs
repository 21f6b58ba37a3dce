/*
 * INTHardDelNoRelTT table type whose ID enum names the consecutive values 1 to 5, with no
 * _Template members among them.
 */
using System;

namespace IxvoTia.OfficeKit.DataBase.DataTableTyping {
[Serializable]
public sealed class TVorgangZusaetzeTyp_FixedChoice : INTHardDelNoRelTT {
	public enum ID {
		DruckNachParagraph13b = 1,
		InTagesAdressliste = 2,
		InTagesEigenueberweisungsliste = 3,
		BarrechnungInKassenbuch = 4,
		BarrechnungAutomatischBuchen = 5
	}
}
}
