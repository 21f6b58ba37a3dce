/*
 * INTHardDelNoRelTT table type whose ID enum follows the odd codes 1, 3 and 5 with their _Template
 * members at the next even code.
 */
using System;

namespace IxvoTia.OfficeKit.DataBase.DataTableTyping {
[Serializable]
public sealed class TZahlungsverkehrKontoTyp_FixedChoice : INTHardDelNoRelTT {
	public enum ID {
		Eigen = 1,
		Eigen_Template = 2,
		Fremd = 3,
		Fremd_Template = 4,
		Ausland = 5,
		Ausland_Template = 6
	}
}
}
