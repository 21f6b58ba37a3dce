/*
 * INTHardDelNoRelTT table type whose ID enum holds four kinds, each at an odd code followed by its
 * _Template at the next even code.
 */
using System;

namespace IxvoTia.OfficeKit.DataBase.DataTableTyping {
[Serializable]
public sealed class TKorrespondenzTyp_FixedChoice : INTHardDelNoRelTT {
	public enum ID {
		Brief = 1,
		Brief_Template = 2,
		Fax = 3,
		Fax_Template = 4,
		Kurzbrief = 5,
		Kurzbrief_Template = 6,
		EMail = 7,
		EMail_Template = 8
	}
}
}
