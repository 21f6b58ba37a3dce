/*
 * INTHardDelNoRelTT table type whose ID enum names the consecutive values 1 to 5.
 */
using System;

namespace IxvoTia.OfficeKit.DataBase.DataTableTyping {
[Serializable]
public sealed class TArtikelPreisGruppe_FixedChoice : INTHardDelNoRelTT {
	public enum ID {
		Preisgruppe1 = 1,
		Preisgruppe2 = 2,
		Preisgruppe3 = 3,
		Preisgruppe4 = 4,
		Preisgruppe5 = 5
	}
}
}
