namespace IxvoTia.OfficeKit.GUIBase.BaseForms
{
    /// <summary>
    /// Each constant is one segment of a configuration id whose parts are joined with '#', as the
    /// examples show: a list or dialog name, this segment, then a type fragment.
    /// </summary>
    public static class ConfigIdPraefix
    {
        #region Menu

        /// <summary>
        /// VorgangZuletztBearbeitet#Allgemein => Menüeintrag 'Optionen' öffnet Dialog, der die im Offline-Fenster eingestellten Zeitintervalle in den Kategorien:'Allgemein' bearbeiten kann.
        /// </summary>
        public const string Allgemein = "Allgemein";

        /// <summary>
        /// KorrespondenzListe#NeuVonTemplate#Standardbrief
        /// </summary>
        public const string NeuVonTemplate = "NeuVonTemplate";

        /// <summary>
        /// PausenListe#NeuAlsKopie#Feierabend
        /// </summary>
        public const string NeuAlsKopie = "NeuAlsKopie";

        /// <summary>
        /// OrtChange#Bearbeiten#22
        /// </summary>
        public const string Bearbeiten = "Bearbeiten";

        /// <summary>
        /// AdressSuche#Grundeinstellung#PAdressen
        /// </summary>
        public const string Grundeinstellung = "Grundeinstellung";

        /// <summary>
        /// VorgangZuletztBearbeitet#VonSichSelbst#RechnungBrutto
        /// </summary>
        public const string VonSichSelbst = "VonSichSelbst";

        /// <summary>
        /// KorrespondenzEmpfängerWählen#Print#EMail
        /// </summary>
        public const string Print = "Print";

        /// <summary>
        /// KorrespondenzEmpfängerWählen#PrintAsPDF#EMail
        /// </summary>
        public const string PrintAsPDF = "PrintAsPDF";

        /// <summary>
        /// KorrespondenzEmpfängerWählen#PrintAsEXCEL#EMail
        /// </summary>
        public const string PrintAsEXCEL = "PrintAsEXCEL";

        /// <summary>
        /// KorrespondenzEmpfängerWählen#SendAsEMail#EMail
        /// </summary>
        public const string SendAsEMail = "SendAsEMail";

        /// <summary>
        /// KorrespondenzEmpfängerWählen#SendAsFax#EMail
        /// </summary>
        public const string SendAsFax = "SendAsFax";
        #endregion

    }
}
