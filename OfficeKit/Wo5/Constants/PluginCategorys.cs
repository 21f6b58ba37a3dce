/*
 * Defines the menu categories that plugins are grouped under, an attribute that lists a plugin
 * class as a menu entry in one of them, and the string fragments used in configuration IDs for
 * Vorgang and Korrespondenz types. Each MenuCategorys member carries its color, sort position and
 * display texts as attributes, which MenuCategoryProperties reads back by reflection.
 * MenuListedPluginExtAttribute hands category text and index to its base attribute and keeps the
 * enum value itself. PCHelpers turns a stored type ID into the same fragment text the
 * ConfigIdFragment classes hold, throwing for unknown IDs.
 */
using System;
using static IxvoTia.OfficeKit.UserAccessRights;
using IxvoTia.OfficeKit.Plugin;
using IxvoTia.OfficeKit.Helpers;
using IxvoTia.OfficeKit.RemoteLoader;

namespace IxvoTia.Wo5.Constants
{
    /// <summary>
    /// Members have no explicit values, so each takes its declaration position (MainMenu 0, Vorgang
    /// 1, Artikel 2 … Test 15); these integers travel as CategoryIndex and are cast back, so
    /// inserting or reordering members changes which category a stored index names. Display order
    /// comes from the Sort attributes instead, which use each number from 1 to 16 once.
    /// </summary>
    public enum MenuCategorys
    {
        [HtmlColor(PluginColors.MainMenu)]
        [Sort(1)]
        [EnumDisplayText("Schaltzentrale")]
        [System.ComponentModel.Description("Hauptmenü")]
        MainMenu,
        [System.ComponentModel.Description("Angebot, Rechnung ...")]
        [HtmlColor(PluginColors.Vorgang)]
        [Sort(2)]
        [EnumDisplayText("Auftrag")]
        Vorgang,
        [Sort(4)]
        [EnumDisplayText("Artikel")]
        [HtmlColor(PluginColors.Artikel)]
        [System.ComponentModel.Description("Artikel, Artikelsets ...")]
        Artikel,
        [EnumDisplayText("Buchhaltung")]
        [Sort(6)]
        [HtmlColor(PluginColors.Buchhaltung)]
        [System.ComponentModel.Description("Kassenbücher, Inventurliste, Auswertungen")]
        Buchhaltung,
        [HtmlColor(PluginColors.Grundeinstellungen)]
        [Sort(10)]
        [EnumDisplayText("Grundeinstellungen")]
        [System.ComponentModel.Description("Grundeinstellungen")]
        Grundeinstellungen,
        [HtmlColor(PluginColors.Help)]
        [Sort(12)]
        [EnumDisplayText("Hilfe")]
        [System.ComponentModel.Description("Hilfe")]
        Help,
        [HtmlColor(PluginColors.Korrespondenz)]
        [Sort(5)]
        [EnumDisplayText("Schriftverkehr")]
        [System.ComponentModel.Description("Brief, Fax, EMail ...")]
        Korrespondenz,
        [System.ComponentModel.Description("Kunden, Lieferanten, Vertreter ...")]
        [HtmlColor(PluginColors.Personen)]
        [Sort(3)]
        [EnumDisplayText("Adressen")]
        Personen,
        [EnumDisplayText("Schnittstellen")]
        [HtmlColor(PluginColors.Schnittstellen)]
        [System.ComponentModel.Description("DataNorm, Gaeb, Exportformate ...")]
        [Sort(9)]
        Schnittstellen,
        [Sort(8)]
        [HtmlColor(PluginColors.Sonstiges)]
        [System.ComponentModel.Description("Freie Berechnungsliste, Etikettendruck ...")]
        [EnumDisplayText("Sonstiges")]
        Sonstiges,
        [System.ComponentModel.Description("Tools von Fremdherstellern")]
        [HtmlColor(PluginColors.Toolanbieter)]
        [EnumDisplayText("Tools")]
        [Sort(11)]
        Toolanbieter,
        [EnumDisplayText("Zahlungsverkehr")]
        [HtmlColor(PluginColors.Zahlungsverkehr)]
        [System.ComponentModel.Description("Überweisung, Verrechnungsscheck ...")]
        [Sort(7)]
        Zahlungsverkehr,
        [EnumDisplayText("Datenpflege")]
        [HtmlColor(PluginColors.Datenpflege)]
        [System.ComponentModel.Description("Datensicherung und Pflege")]
        [Sort(13)]
        Datenpflege,
        [EnumDisplayText("Administration")]
        [Sort(14)]
        [HtmlColor(PluginColors.Administration)]
        [System.ComponentModel.Description("Zur Administration durch einen Administrator")]
        Administration,
        [EnumDisplayText("Konfiguration")]
        [HtmlColor(PluginColors.Konfiguration)]
        [System.ComponentModel.Description("Nur zur internen Nutzung zur Konfiguration")]
        [Sort(15)]
        Konfiguration,
        /// <summary>
        /// Last member and highest Sort; an index above 15 cast to this enum has no field, so
        /// MenuCategoryProperties falls back to its default color and sort for it.
        /// </summary>
        [System.ComponentModel.Description("Nur zur internen Nutzung als Test")]
        [HtmlColor(PluginColors.Test)]
        [Sort(16)]
        [EnumDisplayText("Test")]
        Test
    }

    /// <summary>
    /// AllowMultiple lets one plugin class carry several of these attributes, e.g. with different
    /// ConfigurationId values.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class MenuListedPluginExtAttribute : MenuListedPluginAttribute
    {
        /// <summary>
        /// Set by every constructor so callers get the typed category next to the base's plain
        /// index.
        /// </summary>
        private MenuCategorys _CategoryEnum;

        /// <summary>
        /// Integer overload: category text and index come in separately, so they need not agree,
        /// and the index is cast without a range check, so 2 becomes Artikel while 99 yields a
        /// value with no named member. The base takes DisplayText before CategoryIndex, the reverse
        /// of this parameter list.
        /// </summary>
        public MenuListedPluginExtAttribute(string CompanyId, string PluginId, string ConfigurationId, string PluginTitle, string PluginSubtitle, string Description, string HtmlColor, string Category, int CategoryIndex, string DisplayText, int SortIndex, StandardScopes Scope, Right MinimalRight, string RequiredLicense = "")
            : base(CompanyId, PluginId, ConfigurationId, PluginTitle, PluginSubtitle, Description, HtmlColor, Category, DisplayText, CategoryIndex, SortIndex, Scope, MinimalRight, RequiredLicense)
        {
            _CategoryEnum = (MenuCategorys)CategoryIndex;
        }

        /// <summary>
        /// Same as the overload above, with MarshalType passed to the matching base constructor.
        /// </summary>
        public MenuListedPluginExtAttribute(string CompanyId, string PluginId, string ConfigurationId, Type MarshalType, string PluginTitle, string PluginSubtitle, string Description, string HtmlColor, string Category, int CategoryIndex, string DisplayText, int SortIndex, StandardScopes Scope, Right MinimalRight, string RequiredLicense = "")
            : base(CompanyId, PluginId, ConfigurationId, MarshalType, PluginTitle, PluginSubtitle, Description, HtmlColor, Category, DisplayText, CategoryIndex, SortIndex, Scope, MinimalRight, RequiredLicense)
        {
            _CategoryEnum = (MenuCategorys)CategoryIndex;
        }

        /// <summary>
        /// Enum overload: the category text (via GetDisplay) and the index ((int)CategoryEnum) both
        /// come from the one enum value, so they always match; for Artikel the base receives
        /// Artikel's display text and 2. Sorting here uses a string SortCode instead of an int.
        /// </summary>
        public MenuListedPluginExtAttribute(string CompanyId, string PluginId, string ConfigurationId, string PluginTitle, string PluginSubtitle, string Description, string HtmlColor, MenuCategorys CategoryEnum, string DisplayText, string SortCode, StandardScopes Scope, Right MinimalRight, string RequiredLicense = "")
            : base(CompanyId, PluginId, ConfigurationId, PluginTitle, PluginSubtitle, Description, HtmlColor, EnumProperties<MenuCategorys>.GetDisplay(CategoryEnum), DisplayText, (int)CategoryEnum, SortCode, Scope, MinimalRight, RequiredLicense)
        {
            _CategoryEnum = CategoryEnum;
        }

        /// <summary>
        /// Enum overload with MarshalType; text and index are derived the same way.
        /// </summary>
        public MenuListedPluginExtAttribute(string CompanyId, string PluginId, string ConfigurationId, Type MarshalType, string PluginTitle, string PluginSubtitle, string Description, string HtmlColor, MenuCategorys CategoryEnum, string DisplayText, string SortCode, StandardScopes Scope, Right MinimalRight, string RequiredLicense = "")
            : base(CompanyId, PluginId, ConfigurationId, MarshalType, PluginTitle, PluginSubtitle, Description, HtmlColor, EnumProperties<MenuCategorys>.GetDisplay(CategoryEnum), DisplayText, (int)CategoryEnum, SortCode, Scope, MinimalRight, RequiredLicense)
        {
            _CategoryEnum = CategoryEnum;
        }

        /// <summary>
        /// For the integer overloads this is only the cast index, so it may hold a value with no
        /// named member.
        /// </summary>
        public MenuCategorys CategoryEnum
        {
            get
            {
                return _CategoryEnum;
            }
        }
    }

    /// <summary>
    /// Holds a set of static string constants used for typical configuration IDs (plugin instance IDs) in Wo5.
    /// </summary>
    public static class ConfigIdFragment_Vorgang
    {
        /// <summary>
        /// These are const, so their values are compiled into every caller, and changing one
        /// requires rebuilding every assembly that uses it. Where a name and its text differ
        /// (Gutschrift holds "Korrekturrechnung", History holds "Historie"), the text is what goes
        /// into an ID.
        /// </summary>
        public const string AlleVorgaenge = "Alle Vorgänge";
        public const string Angebot = "Angebot";
        public const string Kostenschätzung = "Kostenschätzung";
        public const string Auftragsbestätigung = "Auftragsbestätigung";
        public const string Lieferschein = "Lieferschein";
        public const string Rechnung = "Rechnung";
        public const string Bestellung = "Bestellung";
        public const string Gutschrift = "Korrekturrechnung";
        public const string History = "Historie";
        public const string MahnungEinerRechnung = "PageDetailMahnungsablauf";
        public const string AngebotBrutto = "AngebotBrutto";
        public const string KostenschaetzungBrutto = "KostenschaetzungBrutto";
        public const string AuftragsbestätigungBrutto = "AuftragsbestätigungBrutto";
        public const string RechnungBrutto = "RechnungBrutto";
        public const string BestellungBrutto = "BestellungBrutto";
        /// <summary>
        /// GetConfigIdFragment_VorgangTyp returns this same text for ID 17 (and
        /// KorrekturrechnungNetto's for 15), so they must stay equal.
        /// </summary>
        public const string KorrekturrechnungBrutto = "GutschriftBrutto";
        public const string SchlussrechnungBrutto = "SchlussrechnungBrutto";
        public const string AngebotNetto = "AngebotNetto";
        public const string KostenschaetzungNetto = "KostenschaetzungNetto";
        public const string AuftragsbestätigungNetto = "AuftragsbestätigungNetto";
        public const string RechnungNetto = "RechnungNetto";
        public const string BestellungNetto = "BestellungNetto";
        public const string KorrekturrechnungNetto = "GutschriftNetto";
        public const string SchlussrechnungNetto = "SchlussrechnungNetto";
        public const string Standard = "Standard";
        public const string DatevExport = "Datev Export";
    }

    /// <summary>
    /// Holds a set of static string constants used for typical configuration IDs (plugin instance IDs) in Wo5.
    /// </summary>
    public static class ConfigIdFragment_Korrespondenz
    {
        public const string AlleKorrespondenzen = "Alle Korrespondenzen";
        public const string Brief = "Brief";
        public const string Kurzbrief = "Kurzbrief";
        public const string Fax = "Fax";
        public const string EMail = "EMail";
        /// <summary>
        /// Standardbrief and Serienbrief are not returned by GetConfigIdFragment_KorrespondenzTyp
        /// for any type ID.
        /// </summary>
        public const string Standardbrief = "Standardbrief";
        public const string Serienbrief = "SerienBrief";
    }

    /// <summary>
    /// Holds a set of static string constants used for typical configuration IDs (plugin instance IDs) in Wo5.
    /// </summary>
    public static class ConfigIdFragment_DBAdmin
    {
        public const string CheckStructure = "CheckStructure";
    }

    /// <summary>
    /// Tool-methods to create an configurationIdFragment for field values. 
    /// Those methods are mainly available for the call within business logic/methods.
    /// </summary>
    public static class PCHelpers
    {
        /// <summary>
        /// Uses odd IDs only; the Netto and Brutto variants of a type sit 2 apart (3/5 Angebot, 7/9
        /// Auftragsbestätigung, 11/13 Rechnung, 15/17 Gutschrift, 19/21 Bestellung, 23/25
        /// Kostenschätzung, 27/29 Schlussrechnung), and 1 Lieferschein has a single variant. The
        /// returned literals repeat ConfigIdFragment_Vorgang values rather than referencing them.
        /// </summary>
        public static string GetConfigIdFragment_VorgangTyp(int VorgangTyp_FixedChoiceID)
        {
            switch (VorgangTyp_FixedChoiceID)
            {
                case 3:
                    return "AngebotNetto";

                case 5:
                    return "AngebotBrutto";

                case 23:
                    return "KostenschaetzungNetto";

                case 25:
                    return "KostenschaetzungBrutto";

                case 7:
                    return "AuftragsbestätigungNetto";

                case 9:
                    return "AuftragsbestätigungBrutto";

                case 1:
                    return "Lieferschein";

                case 11:
                    return "RechnungNetto";

                case 13:
                    return "RechnungBrutto";

                case 15:
                    return "GutschriftNetto";

                case 17:
                    return "GutschriftBrutto";

                case 19:
                    return "BestellungNetto";

                case 21:
                    return "BestellungBrutto";

                case 27:
                    return "SchlussrechnungNetto";

                case 29:
                    return "SchlussrechnungBrutto";

                // Any other value, including 0 and every even number, throws a plain
                // System.Exception instead of returning a default.
                default:
                    throw new Exception("There was no valid Vorgang-Typ for the selected Data.");
            }
        }

        /// <summary>
        /// Same scheme for correspondence types: 1 Brief, 3 Fax, 5 Kurzbrief, 7 EMail, matching the
        /// ConfigIdFragment_Korrespondenz constants of those names.
        /// </summary>
        public static string GetConfigIdFragment_KorrespondenzTyp(int KorrespondenzTyp_FixedChoiceID)
        {
            switch (KorrespondenzTyp_FixedChoiceID)
            {
                case 1:
                    return "Brief";
                case 5:
                    return "Kurzbrief";
                case 3:
                    return "Fax";
                case 7:
                    return "EMail";
                // Unmapped IDs, such as 0 or any even number, throw System.Exception.
                default:
                    throw new Exception("There was no valid Korrespondenz-Typ for the selected Data.");
            }
        }
    }
}
