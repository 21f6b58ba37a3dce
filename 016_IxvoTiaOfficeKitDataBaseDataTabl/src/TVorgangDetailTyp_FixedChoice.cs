using System;

namespace IxvoTia.OfficeKit.DataBase.DataTableTyping {
[Serializable]
public sealed class TVorgangDetailTyp_FixedChoice : INTHardDelNoRelTT {
	/// <summary>
	/// Line kinds are stored by key, so existing values must not be renumbered. Value 11 was added
	/// after the page and final invoice kinds.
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
		Zwischensumme_gruppenbezogen = 11
	}
}
}
