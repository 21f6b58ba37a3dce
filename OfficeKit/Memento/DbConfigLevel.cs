namespace IxvoTia.OfficeKit.Memento
{
    /// <summary>
    /// The level a configuration memento is stored under in TConfigData (column SecurityLevel of
    /// its TConfigAccessLevelKeys row). User, UserConnected and Usage are kept per user; the
    /// other levels are shared by all users of the database.
    /// </summary>
    public enum DbConfigLevel
    {
        Global = 0,
        Application = 1,
        Definition = 2,
        Deploy = 3,
        Control_And_Server_Level = 4,
        User = 10,
        UserConnected = 11,
        Usage = 12
    }
}
