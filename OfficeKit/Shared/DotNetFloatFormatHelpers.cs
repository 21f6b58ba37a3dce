/*
 * Builds and rewrites .NET-style number format strings for float, percent and currency columns,
 * and turns formatted text back into numbers. A FormatStringEditor decides how text is escaped and
 * where the decimal point sits: the base treats text literally, the .NET editor uses backslash
 * escapes, and the report editor swaps point and comma. AdjustFloatFormat cuts a format after its
 * decimals and sets a new decimal count. The percent and currency adjusters then append the rest
 * of the original format, and the currency path can swap the old symbol for a new one.
 * SettingsManagerHelpers uses this to re-target the four stored currency formats when the standard
 * currency changes.
 */
using IxvoTia.OfficeKit.Plugin;
using IxvoTia.Wo5;
using GlobalSetting = IxvoTia.OfficeKit.Plugin.SettingsManager.GlobalSetting;
using SettingsDictionaryContainer = IxvoTia.OfficeKit.Plugin.SettingsManager.SettingsDictionaryContainer;
using System.Text.RegularExpressions;
using System;
using System.Text;
using System.Globalization;

namespace IxvoTia.OfficeKit.Shared
{
    using GUITools = IxvoTia.Wo5.GUITools;
    public static class FloatFormatHelpers
    {
        /// <summary>
        /// The base editor treats text as literal and takes the last '.' as the decimal point. It
        /// holds the shared cut-and-rebuild step, and subclasses change only escaping and the point
        /// search.
        /// </summary>
        public class FormatStringEditor
        {
            /// <summary>
            /// Matches a point followed by one or more '#' or '0' at the start of the text, so the
            /// match length minus one is the format's decimal count.
            /// </summary>
            private static Regex GetDecimals = new Regex(@"^\.(#|0)+", RegexOptions.ExplicitCapture);
            /// <summary>
            /// The base editor writes text into a format unchanged.
            /// </summary>
            internal virtual string EscapeForFormat(string Text)
            {
                return Text;
            }
            internal virtual string UnescapeFormat(string Format)
            {
                return Format;
            }
            /// <summary>
            /// Escapes Text the way this editor writes it into a format and returns the escaped
            /// form through EscapedText. The result is the index of the escaped form's last
            /// occurrence, or -1 when it is absent.
            /// </summary>
            internal virtual int LastIndexOfText(string NumberFormat, string Text, out string EscapedText)
            {
                return NumberFormat.LastIndexOf(EscapedText = this.EscapeForFormat(Text));
            }
            /// <summary>
            /// Takes the last '.' in the format, whatever stands around it.
            /// </summary>
            internal virtual int LastIndexOfDecimal(string NumberFormat)
            {
                return NumberFormat.LastIndexOf('.');
            }
            /// <summary>
            /// Counts the '#' and '0' placeholders directly after the point at DecimalPlace. For
            /// "0.00 %" with DecimalPlace 1 this gives 2, and it gives 0 when no point starts
            /// there.
            /// </summary>
            internal virtual int GetDecimalsFromFormat(string Format, int DecimalPlace)
            {
                // The substring starts at the point itself, which the pattern requires as its
                // first character.
                Match DecimalPattern = GetDecimals.Match(Format.Substring(DecimalPlace));
                if (!DecimalPattern.Success)
                    return 0;
                return DecimalPattern.Value.Length - 1;
            }
            /// <summary>
            /// Writes Format up to and including its decimals into sb. With decimals &gt; 0, the
            /// format's own decimals are replaced by that many zeros; otherwise decimals is set to
            /// the count the format already has, and the format is copied through them. Text after
            /// the decimals is never copied; callers append it using the returned DecimalPlace.
            /// Example: "#,##0.00 €" with decimals 3 gives "#,##0.000", and with -1 it gives
            /// "#,##0.00" and sets decimals to 2.
            /// </summary>
            internal virtual StringBuilder AdjustFloatFormat(StringBuilder sb, string Format, ref int decimals, out int DecimalPlace)
            {
                //Zeichen für Dezimal feststellen....
                DecimalPlace = this.LastIndexOfDecimal(Format);
                //diese nummer ersetzen....max decimals
                bool NoPoint = DecimalPlace == -1;
                // When there is no point and no decimals are wanted, DecimalPlace becomes the last
                // index. The else branch then finds 0 decimals and copies the whole format, so
                // callers append nothing more.
                if (DecimalPlace == -1)//es ist kein punkt im format, jedoch wollen wir evtl. decimals aufnehmen....
                    DecimalPlace = decimals > 0 ? Format.LastIndexOfAny(new char[] { '0', '#' }) : Format.Length-1;
                // With no point in the format and decimals > 0, DecimalPlace is set to the last digit
                // placeholder, and a point and the zeros are added after it. For "0" and 2 this gives
                // "0.00".
                if (decimals > 0)
                {
                    //1. Kopieren des Formats bis zum Dezimal Punkt inklusive....
                    //2. hinzufügen der entsprechenden nullen oder # zeichen....
                    sb.Append(Format, 0, DecimalPlace + 1).Append(NoPoint ? "." : "").Append('0', decimals).ToString();
                }
                else
                {
                    // Because decimals is passed by ref, the caller learns the format's existing
                    // decimal count here.
                    decimals = this.GetDecimalsFromFormat(Format, DecimalPlace);
                    //1. Kopieren des formats bis inkl dezimal Nullen und #....
                    //2. hinzufügen der letzten 0 bzw.\.-Zeichens....
                    sb.Append(Format, 0, DecimalPlace + decimals + 1);
                }
                return sb;
            }
        }
        /// <summary>
        /// Editor for .NET custom numeric formats, where a backslash makes the next character
        /// literal.
        /// </summary>
        public sealed class DotNetFormatStringEditor : FormatStringEditor
        {
            /// <summary>
            /// Finds format control characters, such as '#', '.', ',', '%', '+', '-' and the
            /// backslash, that have no backslash directly before them.
            /// </summary>
            private static Regex FindNumberFormatControlChars = new Regex(@"(?<!\\)(\#|\0|\.|\,|\%|\‰|\+|\-|\\)");
            /// <summary>
            /// Finds a backslash followed by one of the same characters, so UnescapeFormat can drop
            /// that backslash.
            /// </summary>
            private static Regex FindNumberFormatEscapedChars = new Regex(@"\\(\#|\0|\.|\,|\%|\‰|\+|\-|\\)");
            /// <summary>
            /// Makes Text literal inside a format; for example "1.5%" becomes "1\.5\%".
            /// </summary>
            internal override string EscapeForFormat(string Text)
            {
                return FindNumberFormatControlChars.Replace(Text, new MatchEvaluator(EscapeForFormatEval));
            }
            private static string EscapeForFormatEval(Match m)
            {
                return "\\" + m.Value;
            }
            internal override string UnescapeFormat(string Format)
            {
                return FindNumberFormatEscapedChars.Replace(Format, new MatchEvaluator(UnescapeForTextEval));
            }
            private static string UnescapeForTextEval(Match m)
            {
                return m.Value.Substring(1);
            }
            //Um einer Evaluation zu entkommen muss ich eine solche abfrage schreiben, welche (kompliziert) die position des DezimalPunkt feststellt
            private static Regex MatchLastDecimalPoint = new Regex(@"(?<!(\\\\)*\\)\..*?$");//die letzte stelle ist direkt hinter Dezimaltrenner!

            /// <summary>
            /// Uses the first point with no backslash directly before it, because the leftmost
            /// regex match is taken. Returns -1 when every point is escaped or there is none.
            /// </summary>
            internal override int LastIndexOfDecimal(string NumberFormat)
            {
                Match LastDecimalPoint = MatchLastDecimalPoint.Match(NumberFormat);
                if (!LastDecimalPoint.Success)
                    return -1;
                return LastDecimalPoint.Index;
            }
        }
        /// <summary>
        /// Editor for report formats, which use ',' and '.' the other way round. Escaping and
        /// unescaping both swap every point and comma, so one undoes the other; for example
        /// "1.234,5" becomes "1,234.5".
        /// </summary>
        public sealed class ReportFormatStringEditor : FormatStringEditor
        {
            private static Regex EscapeMatch = new Regex(@"\.|\,");
            internal override string EscapeForFormat(string Text)
            {
                return EscapeMatch.Replace(Text, new MatchEvaluator(Exchange));
            }
            internal override string UnescapeFormat(string Format)
            {
                return EscapeMatch.Replace(Format, new MatchEvaluator(Exchange));
            }
            private static string Exchange(Match m)
            {
                switch (m.Value)
                {
                    case ".":
                        return ",";
                    case ",":
                        return ".";
                    default:
                        return m.Value;
                }
            }
        }
        /// <summary>
        /// Sets a percent format to decimals places (0 or less keeps the format's own) and keeps
        /// whatever follows the original decimals. Example: "0.00 %" with decimals 1 gives "0.0"
        /// from AdjustFloatFormat; the original count 2 puts i at 4, and " %" is appended, giving
        /// "0.0 %".
        /// </summary>
        public static string AdjustPercentFormat<EditorType>(string Format, int decimals, bool AddOptionalDecimals)
            where EditorType: FormatStringEditor, new()
        {
            // The editor is created fresh for each call and holds no state of its own.
            FormatStringEditor Edit = new EditorType();
            //Dieser algorithmus sucht das DezimalZeichen und korrigiert es bei Bedarf (macht AUCH die formatierung richtig....die .net runterbrechen lässt) bzw guckt welche decimals das format bereits von sich aus hat....
            int DecimalPlace;
            //UNgünstiger algorithmus für escaped texte, entfernt alle chars anginnend von decimals und generiert die toString rules neu, um dann später wieder escaped chars an dieses format anzuhängen....
            bool NoReduction = decimals <= 0;
            StringBuilder sb = Edit.AdjustFloatFormat(new StringBuilder(), Format, ref decimals, out DecimalPlace);

            // A format left with 2 decimals gets four '#' here, so up to 6 digits can show;
            // nothing is added once decimals reach MAXDECIMALS.
            if (AddOptionalDecimals)
                //es sollen die decimals bis maximal einfach aufgefüllt werden....
                sb.Append('#', Math.Max(0, FloatFormatHelpers.MAXDECIMALS - decimals));
            //der Rest ist unveränderter Text für % anhängsel....
            if (!NoReduction)
                //wir haben geschmissen, also begründen wir kurz neu
                decimals = Edit.GetDecimalsFromFormat(Format, DecimalPlace);
            // Im Normalfall +1 für das "." (oder den die eingabereferenz zur Dezimalstelle)
            int i = Math.Min(DecimalPlace + decimals + 1, Format.Length);
            // i is capped at Format.Length, so a format that ends right after its decimals appends
            // nothing.
            sb.Append(Format, i, Format.Length - i);//den Rest mit "%" und wasweisdennich
            return sb.ToString();
        }
        /// <summary>
        /// Upper limit for the optional '#' decimals added on the AddOptionalDecimals paths.
        /// </summary>
        private const int MAXDECIMALS = 6;
        public static string AdjustCurrencyFormat(GlobalSetting FormatSetting, SettingsDictionaryContainer Settings, int decimals, string Symbol)
        {
            return FloatFormatHelpers.AdjustCurrencyFormat(FormatSetting, Settings, decimals, Symbol, false);
        }
        /// <summary>
        /// Re-targets the stored format of FormatSetting. The setting chooses the editor: own
        /// formats use .NET escaping, report formats the point-comma swap, and anything else the
        /// literal base. decimals works as in AdjustFloatFormat, and a non-null Symbol replaces the
        /// currency symbol found in the format.
        /// </summary>
        public static string AdjustCurrencyFormat(GlobalSetting FormatSetting, SettingsDictionaryContainer Settings, int decimals, string Symbol, bool AddOptionalDecimals)
        {
            FormatStringEditor Edit;
            switch (FormatSetting)
            {
                case GlobalSetting.StandardWährungEIGENEFormatierung:
                case GlobalSetting.EigeneWährungEIGENEFormatierung:
                    Edit = new DotNetFormatStringEditor();
                    break;
                case GlobalSetting.StandardWährungBerichtsFormatierung:
                case GlobalSetting.EigeneWährungBerichtsFormatierung:
                    Edit = new ReportFormatStringEditor();
                    break;
                default:
                    Edit = new FormatStringEditor();
                    break;
            }
            string s;
            try
            {
                // Throws NotImplementedException when neither the standard symbol nor the
                // abbreviation is in the format, or when the one found stands before the decimal
                // point.
                s = FloatFormatHelpers.AdjustCurrencyFormat(Edit, (string)Settings[FormatSetting], decimals, Symbol, AddOptionalDecimals);
            }
            catch (NotImplementedException)
            {
                //(vermutlich) sonderzeichen im Format String -> Übersetze Währung in einfache numberFormatierungsSyntax....
                switch (FormatSetting)
                {
                    // Retries with a format rebuilt from the setting's display text, using the
                    // escaped standard symbol as argument 0. The symbol comes from
                    // SettingsManager, not from Settings, and a second failure propagates to the
                    // caller.
                    case GlobalSetting.StandardWährungEIGENEFormatierung:
                    case GlobalSetting.StandardWährungBerichtsFormatierung:
                        string CSymbol = (string)SettingsManager.GetSetting(GlobalSetting.StandardWährungSymbol);
                        s = FloatFormatHelpers.AdjustCurrencyFormat(Edit, string.Format(Helpers.EnumProperties<GlobalSetting>.GetDisplay(FormatSetting), Edit.EscapeForFormat(CSymbol)), decimals, Symbol, AddOptionalDecimals);
                        break;
                    case GlobalSetting.EigeneWährungEIGENEFormatierung:
                    case GlobalSetting.EigeneWährungBerichtsFormatierung:
                        // Own-currency formats are rebuilt with the standard abbreviation instead
                        // of the symbol.
                        string CKuerzel = (string)SettingsManager.GetSetting(GlobalSetting.StandardWährungKürzel);
                        s = FloatFormatHelpers.AdjustCurrencyFormat(Edit, string.Format(Helpers.EnumProperties<GlobalSetting>.GetDisplay(FormatSetting), Edit.EscapeForFormat(CKuerzel)), decimals, Symbol, AddOptionalDecimals);
                        break;
                    default:
                        // Other settings have no rebuild pattern, so the original exception is
                        // rethrown.
                        throw;
                }
            }
            return s;
        }
        private static string AdjustCurrencyFormat(FormatStringEditor Editor, string Format, int decimals, string Symbol)
        {
            return FloatFormatHelpers.AdjustCurrencyFormat(Editor, Format, decimals, Symbol, false);
        }
        /// <summary>
        /// Performs the same cut and rebuild as AdjustPercentFormat, but the tail after the
        /// decimals may carry the currency symbol. Example with the base editor, "#,##0.00 €",
        /// decimals -1 and Symbol "$": the cut gives "#,##0.00" with DecimalPlace 5, and the symbol
        /// is found at 9. i is 8, so the space is copied, "$" is added and nothing follows, giving
        /// "#,##0.00 $".
        /// </summary>
        private static string AdjustCurrencyFormat(FormatStringEditor Editor, string Format, int decimals, string Symbol, bool AddOptionalDecimals)
        {
            int DecimalPlace;
            //UNgünstiger algorithmus für escaped texte, entfernt alle chars anginnend von decimals und generiert die toString rules neu, um dann später wieder escaped chars an dieses format anzuhängen....
            bool NoReduction = decimals <= 0;
            StringBuilder sb = Editor.AdjustFloatFormat(new StringBuilder(), Format, ref decimals, out DecimalPlace);

            if (AddOptionalDecimals)
                //es sollen die decimals bis maximal einfach aufgefüllt werden....
                sb.Append('#', Math.Max(0, FloatFormatHelpers.MAXDECIMALS - decimals));
            // A null Symbol keeps the format's trailing text as it is and skips the symbol search,
            // so no exception is raised for an unknown symbol.
            if (Symbol != null)
            {
                int CSymbolPlace;
                string FormatSymbol = FindCurrencySymbol(Editor, Format, out CSymbolPlace);
                //CSymbol befindet sich NACH DezimalPunkt? also nach DezimalPlace....
                if (CSymbolPlace > DecimalPlace)
                {
                    if (!NoReduction)
                        //wir haben geschmissen, also begründen wir kurz neu
                        decimals = Editor.GetDecimalsFromFormat(Format, DecimalPlace);
                    // Im Normalfall +1 für das "." (oder den die eingabereferenz zur Dezimalstelle)
                    int i = Math.Min(DecimalPlace + decimals + 1, Format.Length - 1);
                    // Copies only the text between the decimals and the old symbol, such as a
                    // space; Math.Max keeps the count at 0 when nothing lies between them.
                    sb.Append(Format, i, Math.Max(0, CSymbolPlace - i))//erstmal die Dezimalstelle(n) wegkürzen
                        .Append(Editor.EscapeForFormat(Symbol));//das neu Symbol....
                    // Skips the old symbol by the length of its escaped form, as that is how it
                    // appears in Format.
                    i = CSymbolPlace + FormatSymbol.Length;
                    sb.Append(Format, i, Format.Length - i);//den Rest mit " CSymbol" 
                }
                else if (CSymbolPlace > -1)
                    throw new NotImplementedException("TODO: WährungsSymbol mitten im String - vor DezimalPunkt!");
            }
            else
            {
                if (!NoReduction)
                    //wir haben geschmissen, also begründen wir kurz neu
                    decimals = Editor.GetDecimalsFromFormat(Format, DecimalPlace);
                int i = Math.Min(DecimalPlace + decimals + 1, Format.Length);
                sb.Append(Format, i, Format.Length - i);//den Rest anfügen....
            }
            return sb.ToString();
        }
        /// <summary>
        /// Looks in the global settings for the current standard symbol, then the standard
        /// abbreviation, each escaped by Editor. Returns the escaped text found and sets
        /// SymbolIndex to its last index. The exception thrown when neither is present is what the
        /// public AdjustCurrencyFormat catches.
        /// </summary>
        private static string FindCurrencySymbol(FormatStringEditor Editor, string Format, out int SymbolIndex)
        {
            SettingsDictionaryContainer Settings = SettingsManager.GetSettings();
            string FondSymbol = (string)Settings[GlobalSetting.StandardWährungSymbol];
            SymbolIndex = Editor.LastIndexOfText(Format, FondSymbol, out FondSymbol);
            if (SymbolIndex != -1)
                return FondSymbol;//Es wird nach dem StandardSymbol gefunden....
            FondSymbol = (string)Settings[GlobalSetting.StandardWährungKürzel];
            SymbolIndex = Editor.LastIndexOfText(Format, FondSymbol, out FondSymbol);
            if (SymbolIndex != -1)
                return FondSymbol;//Es wird nach dem StandardKürzel gefunden....

            //wir haben noch das Standard symbol/Kuerzel/nichts gefunden, also Pruefen wir auf das Spezial-Symbol
            throw new NotImplementedException("Spezialersetzung von CurrencySymbolen unbekannter Art wird noch nicht unterstützt!");
        }

        /// <summary>
        /// Returns Format with exactly decimals zeros after the point, or the format cut after its
        /// own decimals when decimals is 0 or less. Any text after the decimals is dropped.
        /// </summary>
        internal static string AdjustFloatFormat(FormatStringEditor Edit, string Format, int decimals)
        {
            int DecimalPlace;
            return Edit.AdjustFloatFormat(new StringBuilder(), Format, ref decimals, out DecimalPlace).ToString();
        }

        public static string AdjustFloatFormat<EditorType>(string Format, int decimals)
            where EditorType: FormatStringEditor, new()
        {
            return AdjustFloatFormat(new EditorType(), Format, decimals);
        }
        /// <summary>
        /// Picks the format from the parsed column's type and numeric parameter; other column types
        /// have no format and give null.
        /// </summary>
        public static string GetFormat(DataColumnParser.DataColumnParseResult Result, SettingsDictionaryContainer Settings)
        {
            switch (Result.GridColumnType)
            {
                case DataColumnParser.ColumnTypes.Float:
                    return GetFloatFormat(Result.TypeNumParameter, Settings);
                case DataColumnParser.ColumnTypes.Currency:
                    return GetCurrencyFormat(Result.TypeNumParameter, Settings);
                case DataColumnParser.ColumnTypes.Percent:
                    return GetPercentFormat(Result.TypeNumParameter, Settings);
                default:
                    return null;
            }
        }
        /// <summary>
        /// -1 means no format, 0 the stored general float format unchanged, and any other value a
        /// decimal count. -2 and lower keep the stored decimals but drop any text after them.
        /// </summary>
        public static string GetFloatFormat(int TypeNumParam, SettingsDictionaryContainer Settings)
        {
            switch (TypeNumParam)
            {
                case -1:
                    return null;
                case 0:
                    return (string)Settings[GlobalSetting.AllgemeinesFloatFormat];
                default:
                    return FloatFormatHelpers.AdjustFloatFormat<FloatFormatHelpers.DotNetFormatStringEditor>((string)Settings[GlobalSetting.AllgemeinesFloatFormat], TypeNumParam);
            }
        }
        public static string GetPercentFormat(int TypeNumParam, SettingsDictionaryContainer Settings)
        {
            switch (TypeNumParam)
            {
                case -1:
                    return null;
                case 0:
                    return (string)Settings[GlobalSetting.AllgemeinesPercentFormat];
                default:
                    return FloatFormatHelpers.AdjustPercentFormat<FloatFormatHelpers.DotNetFormatStringEditor>((string)Settings[GlobalSetting.AllgemeinesPercentFormat], TypeNumParam, false);
            }
        }
        public static string GetCurrencyFormat(int TypeNumParam, SettingsDictionaryContainer Settings)
        {
            switch (TypeNumParam)
            {
                // -2 keeps the format's own decimals and pads with '#' up to MAXDECIMALS, so
                // "#,##0.00 €" becomes "#,##0.00#### €".
                case -2://die maximale nutzbare Währungsformatierung ist optimiert durch ein zusätzliches symbol zur erhöhung der stelligen anzahl
                    return FloatFormatHelpers.AdjustCurrencyFormat(GlobalSetting.StandardWährungEIGENEFormatierung, Settings, -1, null, true);
                case -1:
                    return null;
                case 0:
                    return (string)Settings[GlobalSetting.StandardWährungEIGENEFormatierung];
                // Other values set that many decimals and keep the symbol and any text after the
                // decimals.
                default:
                    return FloatFormatHelpers.AdjustCurrencyFormat(GlobalSetting.StandardWährungEIGENEFormatierung, Settings, TypeNumParam, null);
            }
        }
        /// <summary>
        /// Every parameter except -1 returns the stored weight format unchanged.
        /// </summary>
        public static string GetWeight_KgFormat(int TypeNumParam, SettingsDictionaryContainer Settings)
        {
            switch (TypeNumParam)
            {
                case -1:
                    return null;
                case 0:
                    return (string)Settings[GlobalSetting.AllgemeinesGewichtInKgFormat];
                default:
                    return (string)Settings[GlobalSetting.AllgemeinesGewichtInKgFormat];
            }
        }
        /// <summary>
        /// Removes the decoration a format adds so that only the number text is left; the result is
        /// not checked to be numeric.
        /// </summary>
        public static string Parse(string s, GUITools.FormatTyp Format, SettingsDictionaryContainer Settings)
        {
            switch (Format)
            {
                case GUITools.FormatTyp.Text:
                case GUITools.FormatTyp.Float:
                    //hier erwarten wir nichts gescheites: diese typen enthalten aus dem text nichts überzähliges....
                    return s;
                case GUITools.FormatTyp.Percent:
                    return s.Replace("%", "").Trim();
                case GUITools.FormatTyp.Weight_Kg:
                    return s.Replace("kg", "").Trim();
                case GUITools.FormatTyp.Currency:
                    string Symbol = (string)Settings[GlobalSetting.StandardWährungSymbol];
                    // Replacing an empty symbol with a space removes all spaces instead, so "1
                    // 234,50" becomes "1234,50".
                    if (string.IsNullOrEmpty(Symbol))
                        //sichert ab, das null symbole ein space angefügt haben....
                        Symbol = " ";
                    return s.Replace(Symbol, "").Trim();
                // Returns the first signed number found in s, or an empty string when there is
                // none. The pattern is built once, when the class is initialized, from the culture
                // current at that moment.
                case GUITools.FormatTyp.StripToFloat:
                    //in diesemfall können wir das Ergebnis strippen...
                    return FloatFormatHelpers.StripToFloatParser.Match(s).Value;
                default:
                    throw new System.Exception(string.Format("Der FormatTyp {0} wird nicht unterstützt.", ((object)Format).ToString()));
            }
        }
        /// <summary>
        /// Parses formatted text into FloatType via decimal, using the current culture. Null, text
        /// left empty after stripping, unparsable text, an unsupported format or a failed
        /// conversion all return false, with ParsedValue at its default. Text is converted as it
        /// stands, without going through decimal.
        /// </summary>
        public static bool TryParse<FloatType>(string FormattedValue, GUITools.FormatTyp Format, SettingsDictionaryContainer Settings, out FloatType ParsedValue)
        {
            ParsedValue = default(FloatType);
            if (FormattedValue == null)
                //FALSE wird sinnvollerweise zurückgegeben (konvention)
                return false;
            try
            {
                string ps = Parse(FormattedValue, Format, Settings);
                switch (Format)
                {
                    case GUITools.FormatTyp.Text:
                        ParsedValue = (FloatType)System.Convert.ChangeType(ps, typeof(FloatType));
                        return true;
                    case GUITools.FormatTyp.Percent:
                        if (string.IsNullOrEmpty(ps))
                            return false;
                        decimal dTemp;
                        // Percent text is divided by 100, so "12.5 %" yields 0.125 in a culture
                        // that uses a point as its decimal separator.
                        if (decimal.TryParse(ps, out dTemp))
                        {
                            ParsedValue = (FloatType)System.Convert.ChangeType(dTemp / 100, typeof(FloatType));
                            return true;
                        }
                        return false;
                    case GUITools.FormatTyp.Float:
                    case GUITools.FormatTyp.Currency:
                    case GUITools.FormatTyp.Weight_Kg:
                    case GUITools.FormatTyp.StripToFloat:
                        if (string.IsNullOrEmpty(ps))
                            return false;
                        decimal d;//ALLE anderen geparsten ergebnisse müssen auch numerisch sein....
                        if (decimal.TryParse(ps, out d))
                        {
                            ParsedValue = (FloatType)System.Convert.ChangeType(d, typeof(FloatType));
                            return true;
                        }
                        return false;
                    default:
                        return false;
                }
            }
            catch (System.Exception)
            {
                return false;
            }
        }
        //bezieht sich auf bereits geformatierte Werte (z.B. für nachträgliche changes benutzt)
        private static Regex StripToFloatParser = new Regex(@"(("+Regex.Escape(CultureInfo.CurrentCulture.NumberFormat.PositiveSign)+@")|("+Regex.Escape(CultureInfo.CurrentCulture.NumberFormat.NegativeSign)+@"))?([0-9]+("+Regex.Escape(CultureInfo.CurrentCulture.NumberFormat.NumberGroupSeparator)+@")?)*[0-9]+("+Regex.Escape(CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator)+@"[0-9]+)?");
    }
    /// <summary>
    /// Writes a new standard currency into the settings: its ID, symbol, abbreviation and the four
    /// currency formats re-targeted to it.
    /// </summary>
    public static class SettingsManagerHelpers
    {
        public static void SetStandardWaehrung(SettingsDictionaryContainer SC, int WID, string WSymbol, string WKuerzel)
        {
            foreach (System.Collections.Generic.KeyValuePair<GlobalSetting, object> kv in GetStandardWaehrungSettings(WID, WSymbol, WKuerzel))
                SC.Customize(kv.Key, kv.Value);
        }
        /// <summary>
        /// Reads the symbol and abbreviation for WID from the currency table; returns false unless
        /// exactly one row matches.
        /// </summary>
        public static bool SetStandardWaehrung(Plugin.PluginInterfaces.ISettingsManager SM, int WID)//lädt aus DB TWaehrung, gibt false wenn WID nicht !valid ist
        {
            System.Data.DataTable DT = GetWaehrungIDEntry(WID);
            if (DT.Rows.Count != 1)
                return false;
            // DBNull column values become empty strings through ToString.
            SettingsManagerHelpers.SetStandardWaehrung(SM, WID, DT.Rows[0]["Symbol"].ToString(), DT.Rows[0]["Kuerzel"].ToString());
            return true;
        }
        /// <summary>
        /// Performs the same lookup as the overload above, but writes into a settings container
        /// through Customize.
        /// </summary>
        public static bool SetStandardWaehrung(SettingsDictionaryContainer SC, int WID)//lädt aus DB TWaehrung, gibt false wenn WID nicht !valid ist
        {
            System.Data.DataTable DT = GetWaehrungIDEntry(WID);
            if (DT.Rows.Count != 1)
                return false;
            SettingsManagerHelpers.SetStandardWaehrung(SC, WID, DT.Rows[0]["Symbol"].ToString(), DT.Rows[0]["Kuerzel"].ToString());
            return true;
        }

        /// <summary>
        /// The database access is disposed once the query has returned.
        /// </summary>
        private static System.Data.DataTable GetWaehrungIDEntry(int WID)
        {
            using (Data.IDbAccessHelpers Helper = OfficeKit.Plugin.DbManager.CreateMainDbAccess("SMH_GWrg"))
                return Helper.DbQueryTable(string.Format("SELECT [Waehrung_FixedChoiceID] AS [WID], [Kuerzel], [Symbol] FROM [TWaehrung_FixedChoice] WHERE [Waehrung_FixedChoiceID]={0}", WID));
        }
        
        public static void SetStandardWaehrung(Plugin.PluginInterfaces.ISettingsManager SM, int WID, string WSymbol, string WKuerzel)
        {
            SM.SetSettings(GetStandardWaehrungSettings(WID, WSymbol, WKuerzel));
        }        

        /// <summary>
        /// Computes all four formats from the current settings before any pair is written, so
        /// FindCurrencySymbol still finds the old symbol or abbreviation in them. decimals -1 keeps
        /// each format's own decimals.
        /// </summary>
        private static System.Collections.Generic.KeyValuePair<GlobalSetting, object>[] GetStandardWaehrungSettings(int WID, string WSymbol, string WKuerzel)
        {
            SettingsDictionaryContainer SC = SettingsManager.GetSettings();//derzeit gewarnt Zugriff nötig, welcher AUCH bei Bedarf angelegt werden KÖNNTE....viel flexibler wäre direkte angabe allr settings, welche in eine DB table geschrieben werden können....??

            //Der Einfachheit halber sollte das Standard Waehrungs Format SYMBOL sein....oder? Kann man sich Umstellen...aber kuerzel ist wirklich ein idiotenexperiment, welches GRUNDSäTZLICH!! fehlschlagen sollte, wenn nicht das SYMBOL im Format ist!!
            string StandardWaehrungEIGENEFormatierung = FloatFormatHelpers.AdjustCurrencyFormat(GlobalSetting.StandardWährungEIGENEFormatierung, SC, -1, WSymbol);
            // Own-currency formats take the abbreviation, so the old abbreviation or symbol in
            // them is replaced by WKuerzel; standard formats take WSymbol.
            string EigeneWaehrungEIGENEFormatierung = FloatFormatHelpers.AdjustCurrencyFormat(GlobalSetting.EigeneWährungEIGENEFormatierung, SC, -1, WKuerzel);
            string StandardWaehrungBerichtsFormatierung = FloatFormatHelpers.AdjustCurrencyFormat(GlobalSetting.StandardWährungBerichtsFormatierung, SC, -1, WSymbol);
            string EigeneWaehrungBerichtsFormatierung = FloatFormatHelpers.AdjustCurrencyFormat(GlobalSetting.EigeneWährungBerichtsFormatierung, SC, -1, WKuerzel);
            return new System.Collections.Generic.KeyValuePair<GlobalSetting, object>[] {
                    new System.Collections.Generic.KeyValuePair<GlobalSetting, object>(GlobalSetting.ID_StandardWährung, WID),
                    new System.Collections.Generic.KeyValuePair<GlobalSetting, object>(GlobalSetting.StandardWährungSymbol, WSymbol),
                    new System.Collections.Generic.KeyValuePair<GlobalSetting, object>(GlobalSetting.StandardWährungKürzel, WKuerzel),
                    new System.Collections.Generic.KeyValuePair<GlobalSetting, object>(GlobalSetting.StandardWährungEIGENEFormatierung, StandardWaehrungEIGENEFormatierung),
                    new System.Collections.Generic.KeyValuePair<GlobalSetting, object>(GlobalSetting.EigeneWährungEIGENEFormatierung, EigeneWaehrungEIGENEFormatierung),
                    new System.Collections.Generic.KeyValuePair<GlobalSetting, object>(GlobalSetting.StandardWährungBerichtsFormatierung, StandardWaehrungBerichtsFormatierung),
                    new System.Collections.Generic.KeyValuePair<GlobalSetting, object>(GlobalSetting.EigeneWährungBerichtsFormatierung, EigeneWaehrungBerichtsFormatierung)
                };
        }
    }
}
