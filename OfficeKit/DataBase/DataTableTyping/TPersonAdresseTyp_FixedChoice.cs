/*
 * INTHardDelNoRelTT table type; its ID enum pairs Lieferadresse = 1 with its _Template at 2.
 */
using System;

namespace IxvoTia.OfficeKit.DataBase.DataTableTyping {
[Serializable]
public sealed class TPersonAdresseTyp_FixedChoice : INTHardDelNoRelTT {
	public enum ID {
		Lieferadresse = 1,
		Lieferadresse_Template = 2
	}
}
}
