/*
 * INTHardDelNoRelTT table type whose ID enum holds 44 members numbered 1 through 44 without gaps
 * and without _Template pairs.
 */
using System;

namespace IxvoTia.OfficeKit.DataBase.DataTableTyping {
[Serializable]
public sealed class TVorgangDetailTyp_FixedChoice : INTHardDelNoRelTT {
	/// <summary>
	/// Values run consecutively, so a new member would take 45. Renumbering an existing member
	/// changes what every int cast to ID resolves to, for example 44 would no longer map to
	/// Kopfzeile.
	/// </summary>
	public enum ID {
		Artikel = 1,
		AlternativArtikel = 2,
		FreierArtikel = 3,
		Freitext = 4,
		Zwischensumme_kummulierend = 5,
		Seitenwechsel = 6,
		Schlussrechnung_Ueberschrift = 7,
		Schlussrechnung_Detail = 8,
		ZuschlagAbzug_Artikel = 9,
		ZuschlagAbzug_Frei = 10,
		Zwischensumme_gruppenbezogen = 11,
		OptionsGruppe = 12,
		Dienstleistung = 13,
		SammelArtikel = 14,
		FestKombi = 15,
		VariKombi = 16,
		FreieKombi = 17,
		Dienstleistungsset = 18,
		Garantie = 19,
		ExternerGarantieAnspruch = 20,
		InternerGarantieAnspruch = 21,
		ZugeordneterGarantieAnspruch = 22,
		Kombi = 23,
		Beschreibung = 24,
		ServiceAutomat = 25,
		KompaktartikelAutomat = 26,
		Rabatt = 27,
		WarenPosition = 28,
		WarenPositionMaterial = 29,
		Rueckgabe = 30,
		Falschlieferung = 31,
		Suchgutartikel = 32,
		ZusammenFassung = 33,
		Vorauszahlung = 34,
		Gruppe = 35,
		Position = 36,
		MiddleHeadline = 37,
		MiddleHeadlineWithoutDelete = 38,
		MidGrid = 39,
		Bestand = 40,
		UssProp = 41,
		ProdHis = 42,
		AIkBinding = 43,
		Kopfzeile = 44
	}
}
}
