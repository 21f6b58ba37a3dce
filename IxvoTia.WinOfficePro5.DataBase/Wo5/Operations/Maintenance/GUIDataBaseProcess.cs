namespace IxvoTia.Wo5.Operations.Maintenance
{
    /// <summary>
    /// Names used when the first start registers the data database in the user database.
    /// </summary>
    public static class GUIDataBaseProcess
    {
        /// <summary>
        /// The Bezeichnung of the TDataBase row the first start writes for the data database
        /// Wo5_Daten.lw; the logon lists the databases by this name.
        /// </summary>
        public const string StandardDatabaseName = "Standard";
    }
}
