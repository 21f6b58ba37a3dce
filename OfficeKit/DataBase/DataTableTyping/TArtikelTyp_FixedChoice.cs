/*
 * INTHardDelNoRelTT table type whose ID enum has 19 members. Codes 1, 3, 5 and 7 are each followed
 * by a _Template member at the next even code. From Pfand = 9 to 29 only odd codes appear.
 */
using System;

namespace IxvoTia.OfficeKit.DataBase.DataTableTyping {
[Serializable]
public sealed class TArtikelTyp_FixedChoice : INTHardDelNoRelTT {
	public enum ID {
		Artikel = 1,
		Artikel_Template = 2,
		ArtikelSetKopf = 3,
		ArtikelSetKopf_Template = 4,
		ArtikelAuswahlKopf = 5,
		ArtikelAuswahlKopf_Template = 6,
		Freitext = 7,
		Freitext_Template = 8,
		Pfand = 9,
		SkontoVerlust = 11,
		Rabatt = 13,
		ArtikelSetVariabel = 15,
		KombiartikelVar = 17,
		KombiMitFixenPreis = 19,
		SetMitFixenPreis = 21,
		MitSeriennummer = 23,
		MitChargennummer = 25,
		Dienstleistung = 27,
		FreierArtikel = 29
	}
}
}
