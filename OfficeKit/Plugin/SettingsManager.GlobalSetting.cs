/*
 * Declares two enums inside SettingsManager: the refresh and open modes, and the global settings,
 * where each setting carries its default through a DefaultValueAttribute. Many GlobalSetting
 * members are extra names for one value, and only the first member of such a run carries the
 * attribute. Values are grouped with gaps, so a number such as 9, 21 or 68 cast to GlobalSetting
 * gives a value with no name.
 */
using System.ComponentModel;

namespace IxvoTia.OfficeKit.Plugin
{
    public abstract partial class SettingsManager
    {
        /// <summary>
        /// How the settings service looks for settings changed on other workstations: None stops
        /// the checks, Always reloads the settings on every read, the other modes check after
        /// SettingsRefreshAfter seconds. Attach and Create are the open modes of the database.
        /// </summary>
        public enum SettingsRefreshMode
        {
            None = 0,
            /// <summary>
            /// Deaktiviert is a second name for 0, which is also the value of any unassigned
            /// SettingsRefreshMode variable, so such a variable reads as None.
            /// </summary>
            Deaktiviert = None,
            Manuell = 1,
            /// <summary>
            /// NetworkOfficeKitService equals Manuell (1); Enum.Parse of either name gives the same
            /// value, and ToString of 1 may return either name.
            /// </summary>
            NetworkOfficeKitService = Manuell,
            Always = 2,
            /// <summary>
            /// Attach (3) and Create (4) continue the same numbering, so a value of this enum can
            /// hold an open mode; OpenMode below defaults to Attach.
            /// </summary>
            Attach = 3,
            Create = 4
        }

        /// <summary>
        /// The global settings. The DefaultValue of a member is the value a setting has while
        /// nothing else is stored for it. Members that name the same setting share its value.
        /// </summary>
        public enum GlobalSetting
        {
            #region Service

            /// <summary>
            /// The attribute holds a boxed SettingsRefreshMode, not an int, so code reading this
            /// default gets an enum value equal to 1.
            /// </summary>
            [DefaultValue(SettingsManager.SettingsRefreshMode.Manuell)]
            SettingsRefreshMode = 1,

            /// <summary>Seconds between two checks for settings changed elsewhere.</summary>
            [DefaultValue(60)]
            SettingsRefreshAfter = 2,

            [DefaultValue(SettingsManager.SettingsRefreshMode.Attach)]
            OpenMode = 3,

            [DefaultValue(30)]
            DbConnectionTimeout = 4,

            [DefaultValue(false)]
            UseMyDocuments = 5,

            [DefaultValue(false)]
            NettoErloeseMustBeRecalculatedOnNextStart = 6,

            [DefaultValue(false)]
            VorgangSummen_NeuBerechnen = 7,

            [DefaultValue(false)]
            UseGlobalHistory = 8,
            /// <summary>
            /// Attributes belong to the field they are written on, so reading DefaultValue by
            /// reflection through the WindowHistoryModeGlobal field finds none; the lookup has to
            /// go through UseGlobalHistory.
            /// </summary>
            WindowHistoryModeGlobal = UseGlobalHistory,

            #endregion

            #region Own company (person) and customers

            /// <summary>The own company's person record; -1 while none is chosen.</summary>
            [DefaultValue(-1)]
            StandardEigenPerson = 20,
            /// <summary>
            /// From here through KIT_Settings_Person_Kundennummern each name equals 20;
            /// Enum.GetName or ToString of 20 is not guaranteed to return StandardEigenPerson.
            /// </summary>
            Standard_EigenePersonID = StandardEigenPerson,
            PersonID = StandardEigenPerson,
            MyPersonID = StandardEigenPerson,
            EigenPersonId = StandardEigenPerson,
            IdEigenperson = StandardEigenPerson,
            PersonID_Eigen = StandardEigenPerson,
            PersonIDEigentuemer = StandardEigenPerson,
            ProgramPersonID = StandardEigenPerson,
            DefaultPersonEigeneID = StandardEigenPerson,
            EigeneEntityID = StandardEigenPerson,
            OwnFirmenID = StandardEigenPerson,
            Company_ID = StandardEigenPerson,
            LocalePerson = StandardEigenPerson,
            Document_EigenePerson = StandardEigenPerson,
            PersonID_DirectPrint = StandardEigenPerson,
            AktuelleWo5EigenPersonChoice = StandardEigenPerson,
            CompanyData_OwnCompany_RefNr = StandardEigenPerson,
            loggedInBenutzerKontakt_ID = StandardEigenPerson,
            /// <summary>The own person whose customer number range the number button beside Kundennummer draws from.</summary>
            KIT_Settings_Person_Kundennummern = StandardEigenPerson,

            [DefaultValue(-1)]
            SYS_IDOFCURRENTCUSTOMER = 22,

            [DefaultValue(true)]
            KundennummernAutoAsStd = 24,
            DocumentData_Filenames_AutomaticNumbers_Use = KundennummernAutoAsStd,

            [DefaultValue(false)]
            KundennummernZeitsignatur = 25,

            [DefaultValue(true)]
            DocumentData_Filenames_InDocument_Use = 26,

            [DefaultValue(false)]
            RespectExternalBlockingNumberGen = 27,

            /// <summary>
            /// The int literal is stored boxed as an int, unlike the enum-typed defaults above.
            /// </summary>
            [DefaultValue(1)]
            CompanyData_System_Region = 29,

            #endregion

            #region Currency

            /// <summary>The standard currency (fixed choice id); -1 while none is chosen.</summary>
            [DefaultValue(-1)]
            StandardWaehrung = 40,
            Waehrung = StandardWaehrung,
            DefaultWaehrung = StandardWaehrung,
            Default_Waehrung_ID = StandardWaehrung,
            StandardWaehrung_FixedChoiceId = StandardWaehrung,
            /// <summary>
            /// Names with umlauts such as ID_StandardWährung are valid C# identifiers; parsing one
            /// by name needs the exact spelling, with ä rather than ae.
            /// </summary>
            ID_StandardWährung = StandardWaehrung,
            StandardwährungID = StandardWaehrung,
            LocaleCurrency = StandardWaehrung,
            Euro = StandardWaehrung,

            [DefaultValue("€")]
            StandardWährungSymbol = 41,
            CurrencySymbol = StandardWährungSymbol,
            Waehrung_Symbol = StandardWährungSymbol,
            euro_symbol = StandardWährungSymbol,
            BasicSettings_Costs_Currency_Shortcut = StandardWährungSymbol,

            [DefaultValue("EUR")]
            StandardWährungKürzel = 42,
            GSTD_WaehrungKurzBez = StandardWährungKürzel,
            BasicSettings_Costs_Currency_Money = StandardWährungKürzel,

            /// <summary>Display format of amounts in the standard currency.</summary>
            [DefaultValue("#,##0.00 €")]
            StandardWährungEIGENEFormatierung = 43,
            /// <summary>
            /// Ten more names share 43, the display format; the report format, 44, is a separate
            /// setting with only one extra name.
            /// </summary>
            BasicSettings_Costs_Currency_FormatNumeric = StandardWährungEIGENEFormatierung,
            CurrencyFormat = StandardWährungEIGENEFormatierung,
            CurrencyPattern = StandardWährungEIGENEFormatierung,
            CurrencyPositiveFormat = StandardWährungEIGENEFormatierung,
            Format_Money_Currency = StandardWährungEIGENEFormatierung,
            KitDisplayFormatTotalSumWithCurrency = StandardWährungEIGENEFormatierung,
            StringFormat_Euro = StandardWährungEIGENEFormatierung,
            BetragsDarstellungsformat = StandardWährungEIGENEFormatierung,
            euro_format = StandardWährungEIGENEFormatierung,
            Waehrung_Anzeigeformat = StandardWährungEIGENEFormatierung,

            /// <summary>Report (print) format of amounts in the standard currency.</summary>
            [DefaultValue("#,##0.00 EUR")]
            StandardWährungBerichtsFormatierung = 44,
            BasicSettings_Costs_Currency_FormatNumericMoney = StandardWährungBerichtsFormatierung,

            /// <summary>
            /// 45 and 46 start with the same defaults as 43 and 44 but are separate values, so
            /// changing one pair leaves the other unchanged.
            /// </summary>
            [DefaultValue("#,##0.00 €")]
            EigeneWährungEIGENEFormatierung = 45,

            [DefaultValue("#,##0.00 EUR")]
            EigeneWährungBerichtsFormatierung = 46,

            [DefaultValue("-#,##0.00 €")]
            BasicSettings_Costs_Currency_FormatNumericNeg = 47,

            [DefaultValue("-#,##0.00 EUR")]
            BasicSettings_Costs_Currency_FormatNumericMoneyNeg = 48,

            #endregion

            #region Number formats and rounding

            /// <summary>
            /// As a .NET custom numeric format this pattern turns 1234.5 into "1,234.50" under the
            /// invariant culture; other cultures use their own separators.
            /// </summary>
            [DefaultValue("#,##0.00")]
            AllgemeinesFloatFormat = 60,

            /// <summary>
            /// In a .NET custom format the % sign multiplies by 100, so 0.195 would show as "19.50
            /// %".
            /// </summary>
            [DefaultValue("#,##0.00 %")]
            AllgemeinesPercentFormat = 61,
            prozent_format = AllgemeinesPercentFormat,

            [DefaultValue("#,##0.000 kg")]
            AllgemeinesGewichtInKgFormat = 62,
            kilogramm_format = AllgemeinesGewichtInKgFormat,

            [DefaultValue("#,##0")]
            zaehler_format = 63,

            [DefaultValue("0.0")]
            Format1Numeric = 64,

            [DefaultValue("0.000")]
            Format3Numeric = 65,

            [DefaultValue("0.00")]
            GNUM_Decimalplaces = 66,

            /// <summary>
            /// As a .NET date-time pattern, HH is the 24-hour clock: 14:05 shows as "14:05", not
            /// "02:05".
            /// </summary>
            [DefaultValue("HH:mm")]
            Format_Time = 67,

            /// <summary>
            /// 70 to 77 are eight separate settings, each defaulting to 2, not names of one value.
            /// </summary>
            [DefaultValue(2)]
            ANZAHL_NACHKOMMASTELLEN = 70,

            [DefaultValue(2)]
            DecimalPlace = 71,

            [DefaultValue(2)]
            Waehrung_NachKommaStellen = 72,

            [DefaultValue(2)]
            RundungNachKommastellen = 73,

            [DefaultValue(2)]
            Summen_Rundung = 74,

            [DefaultValue(2)]
            Position_Rundung = 75,

            [DefaultValue(2)]
            PrintJob_DecimalPlaces = 76,

            [DefaultValue(2)]
            PrintJob_DecimalPlacesPositions = 77,

            #endregion

            #region Search and windows

            [DefaultValue(true)]
            SearchQueryLimited = 90,

            [DefaultValue(false)]
            UseMaxDataCount = 91,

            /// <summary>
            /// Three separate limits follow, 1000 for MaxDataSearchCount, 5000 for
            /// MaxDataWindowCount and 1000 for MaxRowCount; equal defaults do not make them share a
            /// value.
            /// </summary>
            [DefaultValue(1000)]
            MaxDataSearchCount = 92,

            [DefaultValue(5000)]
            MaxDataWindowCount = 93,

            [DefaultValue(1000)]
            MaxRowCount = 94,

            [DefaultValue(true)]
            AutoSearchOnTextboxEnter = 95,

            #endregion
        }
    }
}
