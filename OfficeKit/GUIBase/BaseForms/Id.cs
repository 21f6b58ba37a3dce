namespace IxvoTia.OfficeKit.GUIBase.BaseForms
{
    /// <summary>
    /// Div joins a field part with its value, while '#' separates the segments of a whole
    /// configuration id.
    /// </summary>
    public static class Id
    {
        /// <summary>
        /// Division-Sign '+' used to define a ConfigurationID-Praefix by companing FieldPart with FieldValue.
        /// </summary>
        public const string Div = "+";
    }
}
