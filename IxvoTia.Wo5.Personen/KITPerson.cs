using System;

namespace IxvoTia.Wo5.Personen
{
    /// <summary>
    /// Values of the address part that are stored in the database as plain numbers.
    /// </summary>
    internal static class KITPerson
    {
        /// <summary>
        /// The options of a short letter as bits of the correspondence column PNr, the same bits
        /// the short-letter window sets from its check boxes. The first group lists enclosures
        /// ("Als Anlage erhalten Sie"), the second group requests ("Mit der Bitte um"); Anlage and
        /// Bitte stand for the row's own enclosure and request texts.
        /// </summary>
        [Flags]
        internal enum Kurzbrief
        {
            Zeichnung = 0x00000001,
            Original = 0x00000002,
            Kopie = 0x00000004,
            Prospekt = 0x00000010,
            Muster = 0x00000040,
            CD = 0x00000100,
            Anlage = 0x00000400,
            RueckSprache = 0x00001000,
            Kenntnisnahme = 0x00004000,
            Erledigung = 0x00010000,
            Zusendung = 0x00040000,
            Stellungnahme = 0x00100000,
            Anruf = 0x00400000,
            Bitte = 0x01000000,
        }
    }
}
