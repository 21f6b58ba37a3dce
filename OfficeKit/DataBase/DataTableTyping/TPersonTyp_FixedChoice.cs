/*
 * INTHardDelNoRelTT table type whose ID enum pairs the odd codes 1 to 7 with _Template members one
 * higher. Codes 9 to 15 are odd and have no template member.
 */
using System;

namespace IxvoTia.OfficeKit.DataBase.DataTableTyping {
[Serializable]
public sealed class TPersonTyp_FixedChoice : INTHardDelNoRelTT {
	public enum ID {
		Kunde = 1,
		Kunde_Template = 2,
		Lieferant = 3,
		Lieferant_Template = 4,
		Vertreter = 5,
		Vertreter_Template = 6,
		Eigen = 7,
		Eigen_Template = 8,
		Person_wo_Abrechnung = 9,
		Firma_oder_Abteilung = 11,
		Firma_angelegt_per_EBL = 13,
		Systemrelevant_Vollzugriff = 15
	}
}
}
