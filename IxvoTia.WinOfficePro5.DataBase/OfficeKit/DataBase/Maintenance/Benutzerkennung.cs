namespace IxvoTia.OfficeKit.DataBase.Maintenance
{
    /// <summary>
    /// Fixed user IDs the seeded login rows point at. The seeding inserts the sample user as the
    /// first TBenutzer row, so it gets BenutzerID 1, and the "Administrator" login is linked to it;
    /// the logon reads the user data by joining TAuthentifizierung.BenutzerID with
    /// TBenutzer.BenutzerID.
    /// </summary>
    internal enum Benutzerkennung
    {
        Administrator = 1,
    }

    /// <summary>
    /// Values of the bit column TAuthentifizierung.Visible.
    /// </summary>
    internal enum Visible
    {
        Unsichtbar = 0,
        Sichtbar = 1,
    }
}
