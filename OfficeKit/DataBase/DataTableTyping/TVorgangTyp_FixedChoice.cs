/*
 * INTHardDelNoRelTT table type with an ID enum and static helpers that classify raw int codes. Up
 * to 30, each odd code is followed by its _Template at the next even code, while 31, 33, 35 and 37
 * have no template member. The InclTemplates helpers test an even code as the odd code one below
 * it.
 */
using System;

namespace IxvoTia.OfficeKit.DataBase.DataTableTyping {
[Serializable]
public sealed class TVorgangTyp_FixedChoice : INTHardDelNoRelTT {
	public enum ID {
		Lieferschein = 1,
		Lieferschein_Template = 2,
		Angebot_netto = 3,
		Angebot_netto_Template = 4,
		Angebot_brutto = 5,
		Angebot_brutto_Template = 6,
		Auftragsbestätigung_netto = 7,
		Auftragsbestätigung_netto_Template = 8,
		Auftragsbestätigung_brutto = 9,
		Auftragsbestätigung_brutto_Template = 10,
		Rechnung_netto = 11,
		Rechnung_netto_Template = 12,
		Rechnung_brutto = 13,
		Rechnung_brutto_Template = 14,
		Korrekturrechnung_netto = 15,
		Korrekturrechnung_netto_Template = 16,
		Korrekturrechnung_brutto = 17,
		Korrekturrechnung_brutto_Template = 18,
		Bestellung_netto = 19,
		Bestellung_netto_Template = 20,
		Bestellung_brutto = 21,
		Bestellung_brutto_Template = 22,
		Kostenschätzung_netto = 23,
		Kostenschätzung_netto_Template = 24,
		Kostenschätzung_brutto = 25,
		Kostenschätzung_brutto_Template = 26,
		Schlussrechnung_netto = 27,
		Schlussrechnung_netto_Template = 28,
		Schlussrechnung_brutto = 29,
		Schlussrechnung_brutto_Template = 30,
		Gutschrift = 31,
		Rueckholschein = 33,
		Mahnung = 35,
		RechnungStorno = 37
	}

	/// <summary>
	/// True only for the seven netto codes, 3, 7, …, 27. Template codes such as 4 return false.
	/// </summary>
	public static bool IsNetto(int VorgangTyp) {
		switch (VorgangTyp) {
			case 3:
			case 7:
			case 11:
			case 15:
			case 19:
			case 23:
			case 27:
				return true;
			default:
				return false;
		}
	}

	/// <summary>
	/// True only for the brutto codes 5, 9, …, 29. The codes 31 to 37 count as neither netto nor
	/// brutto.
	/// </summary>
	public static bool IsBrutto(int VorgangTyp) {
		switch (VorgangTyp) {
			case 5:
			case 9:
			case 13:
			case 17:
			case 21:
			case 25:
			case 29:
				return true;
			default:
				return false;
		}
	}

	/// <summary>
	/// For example, 12 tests IsNetto(11) and is true, while 14 tests IsNetto(13) and is false.
	/// </summary>
	public static bool IsNettoInclTemplates(int VorgangTyp) {
		if (IsTemplate(VorgangTyp))
			return IsNetto(VorgangTyp - 1);
		else
			return IsNetto(VorgangTyp);
	}

	/// <summary>
	/// For example, 30 tests IsBrutto(29) and is true.
	/// </summary>
	public static bool IsBruttoInclTemplates(int VorgangTyp) {
		if (IsTemplate(VorgangTyp))
			return IsBrutto(VorgangTyp - 1);
		else
			return IsBrutto(VorgangTyp);
	}

	/// <summary>
	/// Shifting right and then left clears the lowest bit, so this is true exactly for even values:
	/// 12 gives 6 and then 12 (true), 11 gives 5 and then 10 (false).
	/// </summary>
	public static bool IsTemplate(int VorgangTyp) {
		return VorgangTyp >> 1 << 1 == VorgangTyp;
	}

	public static bool IsNeutral(int VorgangTyp) {
		return VorgangTyp == 1;
	}

	/// <summary>
	/// Also accepts 2, the Lieferschein template, because it tests 2 − 1.
	/// </summary>
	public static bool IsNeutralInclTemplates(int VorgangTyp) {
		if (IsTemplate(VorgangTyp))
			return IsNeutral(VorgangTyp - 1);
		else
			return IsNeutral(VorgangTyp);
	}
}
}
