namespace IxvoTia.OfficeKit.Logon
    {
    /// <summary>
    /// Enthält die Information über einen Installationsschlüssel.
    /// </summary>
    internal sealed class InstallKeyInfo_52 : InstallKeyInfo
        {
        /// <summary>
        /// Konstruktor, der einen neuen gültigen Schlüssel erstellt.
        /// </summary>
        public InstallKeyInfo_52() { }

        /// <summary>
        /// Die Anzahl der Mandanten
        /// </summary>
        public int MandantenCount { get; set; }
        }
    }
