/*
 * INTHardDelNoRelTT table type; its ID enum pairs Normal = 1 with Normal_Template = 2.
 */
using System;

namespace IxvoTia.OfficeKit.DataBase.DataTableTyping {
[Serializable]
public sealed class TInventurTyp_FixedChoice : INTHardDelNoRelTT {
	public enum ID {
		Normal = 1,
		Normal_Template = 2
	}
}
}
