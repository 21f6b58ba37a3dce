namespace IxvoTia.Wo5.Constants
{
    /// <summary>
    /// Table names of the cash book data set (KIT.KassenbuchDiskret) the count protocol works on.
    /// </summary>
    internal static class CurrentTableNames
    {
        internal const string TKassenbericht = "TKassenbericht";
        internal const string TKassenBuch = "TKassenBuch";
        internal const string TKassenBuchZaehlprotokollZahlungsmittel_FixedChoice = "TKassenBuchZaehlprotokollZahlungsmittel_FixedChoice";
        internal const string TKassenBuchDetail = "TKassenBuchDetail";
        internal const string TZaehlprotokoll = "TZaehlprotokoll";
    }

    /// <summary>
    /// Column names of TKassenbericht as DataColumnParser.FindColumn takes them.
    /// </summary>
    internal static class KassenberichtColumnNames
    {
        /// <summary>
        /// The primary key column itself (used as it stands in row filters).
        /// </summary>
        internal const string KassenberichtID = "KassenberichtID";
        internal const string LaufendeNummer = "LaufendeNummer";
        internal const string Datum = "Datum";
        internal const string DatumSperrung = "DatumSperrung";
    }

    /// <summary>
    /// Column names of TKassenBuch as DataColumnParser.FindColumn takes them (PersonID,
    /// PersonEigenHistorieID).
    /// </summary>
    internal static class KassenBuchColumnNames
    {
        internal const string Person = "Person";
        internal const string PersonEigenHistorie = "PersonEigenHistorie";
    }

    /// <summary>
    /// Column names of TKassenBuchDetail as DataColumnParser.FindColumn takes them.
    /// </summary>
    internal static class KassenBuchDetailColumnNames
    {
        internal const string Kassenbericht = "Kassenbericht";
        internal const string Typ = "Typ";
        internal const string Ausgabe = "Ausgabe";
        /// <summary>
        /// The computed history column (KassenbuchDetailHelper.colIsCurrent).
        /// </summary>
        internal const string IsCurrent = "IsCurrent";
    }

    /// <summary>
    /// Column names of TZaehlprotokoll; Zahlungsmittel_FixedChoiceID is the column itself (used as
    /// it stands in sort strings).
    /// </summary>
    internal static class ZaehlprotokollColumnNames
    {
        internal const string Anzahl = "Anzahl";
        internal const string Zahlungsmittel_FixedChoiceID = "KassenBuchZaehlprotokollZahlungsmittel_FixedChoiceID";
    }

    /// <summary>
    /// Relation names used as binding-source data members.
    /// </summary>
    internal static class DataBindingNames
    {
        internal const string TKassenbericht_TZaehlprotokoll = "TKassenbericht_TZaehlprotokoll";
    }
}
