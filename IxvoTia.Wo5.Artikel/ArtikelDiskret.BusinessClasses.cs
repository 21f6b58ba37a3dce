/*
 * Declares a static class of public string constants and, nested in the partial window class, two
 * business types that add only an empty public parameterless constructor to their base.
 */
using System.Windows.Forms;
using IxvoTia.OfficeKit.GUIBase;
using IxvoTia.OfficeKit.Business;
using IxvoTia.OfficeKit.Krypton.Toolkit;
using IxvoTia.OfficeKit.Plugin;
using static IxvoTia.OfficeKit.UserAccessRights;
using IxvoTia.OfficeKit.GUIBase.BaseForms;
using IxvoTia.OfficeKit.Business.BusinessObjects;
using IxvoTia.Wo5.Constants;
using IxvoTia.Wo5.GUITools;

namespace IxvoTia.Wo5.Artikel
{
    /// <summary>
    /// These are const fields, so callers in other assemblies embed the literals at compile time
    /// and must be rebuilt when a value changes.
    /// </summary>
    public static class ConfigIdFragment
    {
        public const string Artikel = "Einzelartikel";
        public const string Freitext = "Freitext";
        public const string Artikelkombination = "Artikelkombination";
        /// <summary>
        /// The string value drops the underscore that appears in the field name.
        /// </summary>
        public const string Artikelauswertung_AusArtikel = "ArtikelauswertungAusArtikel";
        public const string Artikelauswertung_AusBuchhaltung = "ArtikelauswertungAusBuchhaltung";
    }

    public sealed partial class ArtikelDiskret : Wo5MaskOnlyInputWindow
    {
        public class ArtikelBusinessClass : BusinessClassBase
        {
            public ArtikelBusinessClass()
            {
            }
        }

        /// <summary>
        /// Any state or behavior comes from BusinessClassBase.
        /// </summary>
        public class FreitextBusinessClass : BusinessClassBase
        {
            public FreitextBusinessClass()
            {
            }
        }
    }
}
