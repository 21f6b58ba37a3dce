namespace IxvoTia.Wo5.ConfigurationManager.Properties
{
    internal sealed partial class Settings
    {
        /// <summary>
        /// The palette the settings service loads: a palette file next to the service's assembly,
        /// the name of a built-in palette mode, or empty for the Krypton default.
        /// </summary>
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("WinOfficeDefault.xml")]
        public string PaletteName
        {
            get
            {
                return ((string)(this["PaletteName"]));
            }
        }
    }
}
