/*
 * Declares a fixed set of string identifiers as compile-time constants, grouped by a prefix before
 * the underscore, plus a few entries without a prefix. Each value matches its member name, except
 * one shortened value, and nothing here builds, splits or validates these strings.
 */
namespace IxvoTia.Wo5.Grundeinstellungen {
    /// <summary>
    /// Because every member is const, its value is copied into compiled callers, so callers in
    /// other assemblies keep the old text until rebuilt.
    /// </summary>
    public static class ConfigIdFragment {

        /// <summary>
        /// Carries no group prefix, unlike the grouped entries below.
        /// </summary>
        public const string Alle = "Alle";

        public const string Vorgang_Typ = "Vorgang_Typ";
        public const string Vorgang_Bestellart = "Vorgang_Bestellart";
        public const string Vorgang_Fusstext = "Vorgang_Fusstext";
        public const string Vorgang_Kopftext = "Vorgang_Kopftext";
        public const string Vorgang_Vorgangsnummern = "Vorgang_Vorgangsnummern";
        public const string Vorgang_Skonto = "Vorgang_Skonto";
        public const string Vorgang_Versandart = "Vorgang_Versandart";
        public const string Vorgang_Zahlungsart = "Vorgang_Zahlungsart";
        public const string Vorgang_Zahlungsziel = "Vorgang_Zahlungsziel";
        public const string Vorgang_ZuschlagAbzugVRB = "Vorgang_ZuschlagAbzugVRB";
        public const string Vorgang_ZuschlagAbzugNRB = "Vorgang_ZuschlagAbzugNRB";
        public const string Vorgang_Waehrung = "Vorgang_Waehrung";
        /// <summary>
        /// The value is "Vorgang_EingangRG", not the member name, so matching on the member name's
        /// text would not find it.
        /// </summary>
        public const string Vorgang_EingangRechnungsGegenstand = "Vorgang_EingangRG";
        public const string Vorgang_EingangKonto = "Vorgang_EingangKonto";

        public const string Artikel_Einheit = "Artikel_Einheit";
        public const string Artikel_Gruppen = "Artikel_Gruppen";
        public const string Artikel_Lagerort = "Artikel_Lagerort";
        public const string Artikel_MWSt = "Artikel_MWSt";
        public const string Artikel_Preisgruppen = "Artikel_Preisgruppen";

        public const string Kassenbuch_Verwendungszweck = "Kassenbuch_Verwendungszweck";
        public const string Kassenbuch_Konto = "Kassenbuch_Konto";

        public const string Person_Anrede = "Person_Anrede";
        public const string Person_Gruppen = "Person_Gruppen";
        public const string Person_Land = "Person_Land";
        public const string Person_Kundennummern = "Person_Kundennummern";
        public const string Person_Titel = "Person_Titel";

        /// <summary>
        /// These two, like Alle, have no prefix.
        /// </summary>
        public const string Netzwerk = "Netzwerk";
        public const string Sucheinstellungen = "Sucheinstellungen";


    }
}
