/*
 * Passes the default value stored for a report type, as a string, to the base constructor.
 */
using IxvoTia.OfficeKit.Config;
using IxvoTia.OfficeKit.Helpers;
using IxvoTia.Wo5.GUIBase;

namespace IxvoTia.Wo5.PrintManager
{
    sealed public class IndirectUsedConfig : UsedConfigAttribute
    {
        /// <summary>
        /// Casting through object throws at runtime unless that default is a string.
        /// </summary>
        internal IndirectUsedConfig(ReportSettings.BerichtsTypen Typ) :
            base((string)(object)EnumProperties<ReportSettings.BerichtsTypen>.GetDefaultValue(Typ))
        { }
    }
}
