/*
 * Edits the user variables of a report file held in memory as bytes, then writes the edited file
 * back. ParseReport splits the file text into three parts: an untouched head, one run of lines
 * shaped like " UserN=@Name;Value", and an untouched tail. AddVariable and EnsureSortGroup turn
 * each of those lines into a VarTable row and add one header row per group and display type.
 * OnLoad binds three grids to filtered, sorted views of VarTable, and the font combo and size box
 * are filled from the variables or from the head's DefFont entry. On OK, HandleDefaultFont and
 * HandleDefaultFontSize may add variable rows and patch the head, and RenderVariables then joins
 * head, rewritten rows and tail in one encoding.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Data;
using System.Text.RegularExpressions;
using System.IO;
using IxvoTia.Wo5.GUITools;
using System.Text;
using System.Globalization;
using IxvoTia.Wo5.Constants;
using IxvoTia.OfficeKit.Helpers;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Text;
using IxvoTia.OfficeKit.GUIBase.BaseForms;

namespace IxvoTia.Wo5.PrintManager
{
    /// <summary>
    /// One instance covers one editing session. The constructor parses Report.ReportFile into
    /// VarTable and the head and tail strings, and the grids edit VarTable rows in place. Only
    /// BtnOK_Click turns that state back into bytes.
    /// </summary>
    public class ReportVariables : Wo5BasisWindow
    {
        // Variable Name for parsing the ReportFile
        private const String RE_DispName = "DispName";
        private const String RE_Name = "Name";
        private const String RE_Group = "Group";
        private const String RE_Type = "Type";
        private const String RE_Value = "Value";
        private const String RE_Num = "Num";
        private const String RE_Prefix = "Prefix";

        /// <summary>
        /// Maps Group + 1000 * display type to the header row made for that pair, so each header is
        /// created once however many variables share it.
        /// </summary>
        private Dictionary<Int32, DataRow> SortGroups = new Dictionary<Int32, DataRow>();

        /// <summary>
        /// Group numbers come from the two-digit G prefix of a variable name. EnsureSortGroup reads
        /// both attributes through EnumProperties: the Description text becomes the header row's
        /// Display, and the DefaultValue, formatted as two digits, becomes its sort prefix.
        /// </summary>
        private enum VariableGroups : byte
        {
            /// <summary>
            /// Group 0 is used for names without a G prefix. Its prefix 99 sorts these rows after
            /// every other group, and DGV_RowPrePaint collapses its header row.
            /// </summary>
            [DescriptionAttribute("Sonstiges")][DefaultValue(99)]None = 0,
            [DescriptionAttribute("Allgemein")][DefaultValue(05)]Allgemein = 5,
            [DescriptionAttribute("Kopf-Bereich")][DefaultValue(10)]Vorgang_Head = 10,
            [DescriptionAttribute("Haupt-Bereich (Artikel)")][DefaultValue(20)]Vorgang_Body_Artikel = 20,
            [DescriptionAttribute("Haupt-Bereich (Zahlungsart, Zahlungsziel, Summen...)")][DefaultValue(30)]Vorgang_Body_Sum = 30,
            [DescriptionAttribute("Fuß-Bereich (MWSt-, Skontodetails)")][DefaultValue(40)]Vorgang_Foot_MWStSkonto = 40,
            [DescriptionAttribute("Fuß-Bereich (Sonstiges)")][DefaultValue(50)] Vorgang_Foot = 50,

            [DescriptionAttribute("Kopf-Bereich")][DefaultValue(60)]Allgemein_Head = 60,
            [DescriptionAttribute("Tabellen-Bereich")][DefaultValue(65)]Allgemein_Body0 = 65,
            [DescriptionAttribute("Mittlerer-Bereich")][DefaultValue(66)]Allgemein_Body1 = 66,
            [DescriptionAttribute("Fuß-Bereich")][DefaultValue(70)]Allgemein_Foot = 70,


            [DescriptionAttribute("Beleg-Oben")][DefaultValue(75)]ZA_BelegOben = 75,
            [DescriptionAttribute("Zahlungshinweis")][DefaultValue(76)]ZA_Hinweis = 76,
            [DescriptionAttribute("Beleg-Rechts")][DefaultValue(77)] ZA_BelegRechts = 77,
            [DescriptionAttribute("Beleg-Unten")][DefaultValue(79)]ZA_BelegUnten = 79,
            [DescriptionAttribute("Gruppen-Fuß")][DefaultValue(82)]ZA_GruppenFuß = 82,
            [DescriptionAttribute("Summen-Bereich (Einnahmen und Ausgaben)")][DefaultValue(85)]Kassenbuch_Summen = 85,
            [DescriptionAttribute("Ankreuzkästchen")][DefaultValue(86)]Kurzbrief_Ankreuzkasetchen = 86
        }

        /// <summary>
        /// Stored as an int in the DispType column. OnLoad filters the grids by these numbers, and
        /// RenderVariableBlock picks the write format by them. Only ColumnName, ColumnWidth,
        /// X_ColumnWidth and PraefixedBool rows reach a grid. Invisible and the three Extras types
        /// are written back from what AddVariable parsed.
        /// </summary>
        private enum VariableDisplayType : int
        {
            Invisible = 0,
            ColumnName = 1,
            ColumnWidth = 2,
            X_ColumnWidth = 3,
            PraefixedBool = 4,
            ExtrasBool = 5,
            ExtrasInt = 6,
            ExtrasString = 7
        }

        /// <summary>
        /// Source and target of the file bytes: ParseReport reads ReportFile, BtnOK_Click replaces
        /// it, and DisplayName goes into the window title.
        /// </summary>
        private LL12PrintAdapter.ReportContainer Report;

        private static readonly Regex ParseLine = new Regex(@"^\sUser(?<Num>\d+)=@(?<Name>(?<Prefix>X_|_)?(G(?<Group>[0-9][0-9])_)?((?<Type>(SÜ|SpaltenÜberschrift|SB|SpaltenBreite|FB|FeldBreite|FT|FeldBezeichnung|Bool|Boolwert))_)?(?<DispName>\w+));(?<Value>.*)", RegexOptions.ExplicitCapture);
        /// <summary>
        /// The size must contain a decimal point, so "10.0" matches and "10" does not. The font
        /// name is one or more words separated by whitespace, ending at the closing brace.
        /// </summary>
        private static readonly Regex DefFontParser = new Regex(@"DefFont=\{\([^\)]*\),(?<Size>\d+\.\d+),[0123456789\-,]*,(?<Font>\w+(\s+\w+)*)\}", RegexOptions.ExplicitCapture);
        /// <summary>
        /// Matches a [Font]{...} block and captures the non-whitespace text after "Size=" inside
        /// it.
        /// </summary>
        private static readonly Regex FontSizeParser = new Regex(@"\[Font\]\s*\{[^\}]+Size=(?<Size>\S+)+[^\}]+\}", RegexOptions.ExplicitCapture);
        /// <summary>
        /// Matches a [Font]{...} block and captures the non-whitespace text after "FaceName="
        /// inside it.
        /// </summary>
        private static readonly Regex FontParser = new Regex(@"\[Font\]\s*\{[^\}]+FaceName=(?<Font>\S+)+[^\}]+\}", RegexOptions.ExplicitCapture);

        /// <summary>
        /// Row of the DefaultFontSize variable. It is null until ParseReport finds one or
        /// HandleDefaultFontSize adds it, and once set, every OK writes the size into it.
        /// </summary>
        private DataRow FontSizeRow;
        /// <summary>
        /// Size shown when the dialog opened, or 0 if none was found. HandleDefaultFontSize
        /// compares against it to decide whether a new variable is needed, and uses it to pick the
        /// [Font] sizes to rewrite.
        /// </summary>
        private decimal InitFontSize = 0;

        /// <summary>
        /// Used as a MatchEvaluator. It rewrites only the Size capture of a [Font] block, and only
        /// when that capture is numerically equal to the given size.
        /// </summary>
        private class FontSizeReplacer
        {
            decimal FontSizeToReplace;
            String SizeString;
            public FontSizeReplacer(decimal FontSizeToReplace, String SizeString)
            {
                this.FontSizeToReplace = FontSizeToReplace;
                this.SizeString = SizeString;
            }
            public String ME(Match m)
            {
                Group g = m.Groups["Size"];
                decimal ActualSize;
                // The values are compared as decimals, so "10.0" in the file matches an initial
                // size of 10. A value that does not parse leaves the block unchanged.
                if (decimal.TryParse(g.Value, NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture.NumberFormat, out ActualSize) && decimal.Equals(FontSizeToReplace, ActualSize))
                {
                    // The group index is absolute in the input, so it is shifted to be relative to
                    // the match. Only the Size slice is swapped; the text before and after it in
                    // the match is kept.
                    int IndexInMatch = g.Index - m.Index;
                    // Example: for the match "[Font]{ Size=10.0 }" the Size capture starts 13
                    // characters in, so the result is "[Font]{ Size=" followed by SizeString and "
                    // }".
                    String NewString = new StringBuilder().Append(m.Value, 0, IndexInMatch).Append(SizeString).Append(m.Value, IndexInMatch + g.Length, m.Length - (IndexInMatch + g.Length)).ToString();
                    return NewString;
                }
                return m.Value;
            }
        }

        /// <summary>
        /// Row of the DefaultFont variable; it is null until ParseReport finds one or
        /// HandleDefaultFont adds it.
        /// </summary>
        private DataRow FontRow;
        /// <summary>
        /// Font name shown when the dialog opened. It stays null when neither the variable nor a
        /// DefFont entry exists.
        /// </summary>
        private String InitFont;

        /// <summary>
        /// Used as a MatchEvaluator. It replaces a [Font] FaceName capture only when it equals the
        /// font being replaced.
        /// </summary>
        private class FontReplacer
        {
            String FontToReplace;
            String FontString;
            public FontReplacer(String FontToReplace, String FontString)
            {
                // The face name being searched for is trimmed once here; FontString is inserted as
                // given.
                this.FontToReplace = FontToReplace.Trim();
                this.FontString = FontString;
            }
            public String ME(Match m)
            {
                Group g = m.Groups["Font"];
                // Quotes are removed before comparing. The comparison is ordinal and
                // case-sensitive after trimming, but the replacement covers the whole capture,
                // quotes included.
                String ActualFont = g.Value.Trim().Replace("\"", String.Empty);
                // A value starting with '@' already refers to a variable and is left alone.
                if (!ActualFont.StartsWith("@") && String.Equals(FontToReplace, ActualFont))
                {
                    int IndexInMatch = g.Index - m.Index;
                    String NewString = new StringBuilder().Append(m.Value, 0, IndexInMatch).Append(FontString).Append(m.Value, IndexInMatch + g.Length, m.Length - (IndexInMatch + g.Length)).ToString();
                    return NewString;
                }
                return m.Value;
            }
        }

        /// <summary>
        /// Head and tail of the file around the variable block. ReadLine drops line breaks and
        /// AppendLine adds Environment.NewLine, so every line, the last one included, ends with
        /// that sequence when written back.
        /// </summary>
        private String UnchangedStart = String.Empty;
        private String UnchangedEnd = String.Empty;

        /// <summary>
        /// The report must be parsed before OnLoad binds the grids to VarTable. DefaultFont is
        /// filled with the installed font families, so it can only show names that exist on this
        /// machine.
        /// </summary>
        internal ReportVariables(LL12PrintAdapter.ReportContainer Report)
        {
            this.InitializeComponent();
            this.Report = Report;
            this.Text = "Einstellungen für den Druckbericht: " + this.Report.DisplayName;

            // FontFamily.Name is the display member, so the combo lists the family names installed
            // on this machine.
            InstalledFontCollection ic = new InstalledFontCollection();
            DefaultFont.DataSource = ic.Families;
            ic.Dispose();
            DefaultFont.DisplayMember = "Name";
            DefaultFont.DropDownWidth = DefaultFont.Width;

            Cursor.Current = Cursors.WaitCursor;
            // Runs after the combo has its data source, because ParseReport assigns
            // DefaultFont.Text and DefaultFontSize.Value from the parsed file.
            ParseReport();
            Cursor.Current = Cursors.Default;

            LblInfo.ForeColor = Wo5Colors.DescriptionLableForeColor;
            LblDefaultFont.ForeColor = Wo5Colors.DescriptionLableForeColor;
            LblDefaultFontSize.ForeColor = Wo5Colors.DescriptionLableForeColor;
            LblKeineEinstellungen.ForeColor = Wo5Colors.DescriptionLableForeColor;

            // Only the caption and width grids get the DataError handler; DGVOptionen, which holds
            // check boxes, does not.
            DGVBreiten.DataError += okGrid2_DataError;
            DGVBreiten.CellValidating += okGrid2_CellValidating;

            DGVTexte.DataError += okGrid2_DataError;
            DGVTexte.CellValidating += okGrid2_CellValidating;

            this.GroupBorderStyle = IxvoTia.OfficeKit.Krypton.Toolkit.PaletteBorderStyle.HeaderStrong;
        }

        /// <summary>
        /// Splits the file into three parts: the text before the first user variable line, one
        /// unbroken run of variable lines, and everything after it. RenderVariables writes them
        /// back in that order, so only that first run is ever rewritten. Variable lines that come
        /// after a non-matching line stay in UnchangedEnd verbatim and are never shown.
        /// </summary>
        private void ParseReport()
        {
            // Encoding.Default is the system's default code page. RenderVariables writes with the
            // same encoding, so reading and writing use one encoding.
            using (MemoryStream ms = new MemoryStream(this.Report.ReportFile))
            {
                using (StreamReader sr = new StreamReader(ms, Encoding.Default))
                {
                    StringBuilder sb = new StringBuilder();
                    // m stays null for an empty file, and the check after the loop relies on that.
                    // If no line matches, the whole file ends up in UnchangedStart and
                    // UnchangedEnd stays empty, so any variable added on OK is written after the
                    // last line of the file.
                    Match m = null;
                    String Line;
                    while (!sr.EndOfStream)
                    {
                        Line = sr.ReadLine();
                        m = ParseLine.Match(Line);
                        if (m.Success) break;
                        sb.AppendLine(Line);
                    }
                    // Everything up to the first variable line is kept verbatim, including any
                    // DefFont or [Font] blocks. The font handlers later patch this text.
                    UnchangedStart = sb.ToString();
                    // The builder is cleared and reused for the tail.
                    sb.Length = 0;
                    // The loop above has already consumed the first matching line, so it is added
                    // here before reading on.
                    if (m != null && m.Success)
                    {
                        AddVariable(m);
                        while (!sr.EndOfStream)
                        {
                            String L = sr.ReadLine();
                            m = ParseLine.Match(L);
                            if (m.Success)
                            {
                                AddVariable(m);
                            }
                            else
                            {
                                // The first non-variable line ends the block. It belongs to the
                                // unchanged tail, so it is kept here before the remaining lines
                                // are copied.
                                sb.AppendLine(L);
                                break;
                            }
                        }
                    }
                    // Copies the rest of the tail. If the first loop reached the end without a
                    // match, nothing is left to read here.
                    while (!sr.EndOfStream)
                    {
                        String L = sr.ReadLine();
                        sb.AppendLine(L);
                    }
                    UnchangedEnd = sb.ToString();
                }
            }
            // When the report already has a DefaultFontSize variable, that variable wins.
            // Otherwise the size is read from the DefFont entry in the header, and stays 0 if
            // neither is found.
            DataRow[] drs = VarTable.Select(String.Format("[{0}]='{1}'", RE_Name, VarName_DefaultFontSize));
            if (drs.Length > 0)
            {
                this.FontSizeRow = drs[0];
                // The stored value is written with the invariant culture, e.g. "10.5", so it is
                // read back the same way whatever the UI culture is.
                this.InitFontSize = (decimal)Convert.ChangeType(this.FontSizeRow[VarValue], typeof(decimal), CultureInfo.InvariantCulture.NumberFormat);
            }
            else
            {
                // DefFontParser runs on the head only, so a DefFont entry after the variable block
                // is never read.
                Match m = DefFontParser.Match(this.UnchangedStart);
                if (m.Success)
                {
                    this.InitFontSize = decimal.Parse(m.Groups["Size"].Value, CultureInfo.InvariantCulture);
                }
            }
            DefaultFontSize.Value = this.InitFontSize;
            // The font is resolved the same way as the size: the DefaultFont variable first, then
            // the DefFont entry. InitFont stays null if neither is found.
            drs = VarTable.Select(String.Format("[{0}]='{1}'", RE_Name, VarName_DefaultFont));
            if (drs.Length > 0)
            {
                this.FontRow = drs[0];
                this.InitFont = this.FontRow[VarValue].ToString();
            }
            else
            {
                Match m = DefFontParser.Match(this.UnchangedStart);
                if (m.Success)
                {
                    this.InitFont = m.Groups["Font"].Value;
                }
            }
            // HandleDefaultFont compares the combo text against InitFont, so the value set here is
            // the baseline for detecting a change.
            DefaultFont.Text = this.InitFont;
        }

        /// <summary>
        /// The two VarName_ constants are the variable names matched in ParseReport and written by
        /// the font handlers; the other constants name VarTable columns.
        /// </summary>
        private const String VarName_DefaultFont = "DefaultFont";
        private const String VarName_DefaultFontSize = "DefaultFontSize";
        private const String VarDisplayType = "DispType";
        private const String VarNumber = "Num";
        private const String VarName = "Name";
        private const String VarDisplay = "Display";
        private const String VarValue = "Value";
        private const String VarValueBool = "Bool";
        private const String VarValueInt = "INT";
        private const String VarSorting = "Sorting";
        /// <summary>
        /// Turns one parsed line into a VarTable row. The display type decides which grid shows the
        /// row and how RenderVariableBlock writes it back.
        /// </summary>
        private void AddVariable(Match m)
        {
            String Display = m.Groups[RE_DispName].Value;
            // The replacements run in this order and decode the display name. Example:
            // "Preis_ILnettoJI" becomes "Preis (netto)".
            Display = Display.Replace("_", " ")
                .Replace("IL", "(")
                .Replace("JI", ")")
                .Replace("II", ",")
                .Replace("zB", "zB.")
                .Replace("bzw", "bzw.")
                .Replace("etc", "etc.");
            String Name = m.Groups[RE_Name].Value;
            // A row keeps Invisible when no case below accepts its value. Such rows appear in no
            // grid, and RenderVariableBlock writes their Value text back as it was read.
            VariableDisplayType Display_Type = VariableDisplayType.Invisible;
            String Value = m.Groups[RE_Value].Value;
            bool ValueBool = false;
            int? ValueInt = null;
            int num;
            switch (m.Groups[RE_Type].Value)
            {
                case "SB":
                case "SpaltenBreite":
                    // X_ widths are not parsed as numbers. They are shown read-only and written
                    // back with their original value text.
                    if (m.Groups[RE_Prefix].Value == "X_")
                    {
                        Display = "Spalte: " + Display;
                        Display_Type = VariableDisplayType.X_ColumnWidth;
                    }
                    else
                    {
                        Display = "Spalte: " + Display;
                        // A width that is not an integer keeps the type Invisible. It then appears
                        // in no grid and is written back unchanged.
                        if (int.TryParse(Value, out num))
                        {
                            ValueInt = num;
                            Display_Type = VariableDisplayType.ColumnWidth;
                        }
                    }
                    break;
                case "FB":
                case "FeldBreite":
                    Display = "Feld: " + Display;
                    if (int.TryParse(Value, out num))
                    {
                        ValueInt = num;
                        Display_Type = VariableDisplayType.ColumnWidth;
                    }
                    break;
                case "SÜ":
                case "SpaltenÜberschrift":
                    Display = "Spalte: " + Display;
                    // Only quoted values become editable captions. The text between the first
                    // character and the last quote is kept, without the quotes.
                    if (Value.StartsWith("\""))
                    {
                        Display_Type = VariableDisplayType.ColumnName;
                        // Example: "\"Menge\"" becomes "Menge". Any text after the last quote is
                        // dropped, and RenderVariableBlock writes the value back between two
                        // quotes.
                        Value = Value.Substring(0, Value.LastIndexOf('"')).Substring(1);
                    }
                    break;
                case "FT":
                case "FeldBezeichnung":
                    Display = "Feld: " + Display;
                    if (Value.StartsWith("\""))
                    {
                        Display_Type = VariableDisplayType.ColumnName;
                        Value = Value.Substring(0, Value.LastIndexOf('"')).Substring(1);
                    }
                    break;
                case "Bool":
                case "Boolwert":
                    // Boolean.TryParse accepts true or false in any letter case; the value is
                    // written back as True or False.
                    if (Boolean.TryParse(Value, out ValueBool))
                    {
                        Display_Type = VariableDisplayType.PraefixedBool;
                    }
                    break;
                // Lines without a type go to the Extras types. They are tried as bool, then int,
                // then quoted string, and anything else stays Invisible.
                default:
                    if (Boolean.TryParse(Value, out ValueBool))
                    {
                        Display_Type = VariableDisplayType.ExtrasBool;
                    }
                    else if (int.TryParse(Value, out num))
                    {
                        ValueInt = num;
                        Display_Type = VariableDisplayType.ExtrasInt;
                    }
                    else if (Value.StartsWith("\""))
                    {
                        Display_Type = VariableDisplayType.ExtrasString;
                        Value = Value.Substring(0, Value.LastIndexOf('"')).Substring(1);
                    }
                    break;
            }
            // Rows without a group are sorted under group 0, whose header uses the "Sonstiges"
            // default of 99.
            String Sorting_Group = (m.Groups[RE_Group].Success) ? EnsureSortGroup(int.Parse(m.Groups[RE_Group].Value), (int)Display_Type) : EnsureSortGroup(0, (int)Display_Type);
            // Example: a width in group 20 with display "Spalte: Menge" sorts as "20 Spalte:
            // Menge", right after its header "20".
            Sorting_Group = Sorting_Group + Display;
            // Num is the number after User. It is kept so each line is written back under the same
            // number.
            int Num = int.Parse(m.Groups[RE_Num].Value);
            // The argument order must match the column order of VarTable: Num, Display, Name,
            // Value, INT, Bool, DispType, Sorting.
            VarTable.Rows.Add(Num, Display, Name, Value, ValueInt, ValueBool, (int)Display_Type, Sorting_Group);
        }

        /// <summary>
        /// Creates one header row per group and display type, with Num -1, and returns the sort
        /// prefix for member rows. Example: group 20 as a width gives key 2020. Its header sorts as
        /// "20" and its members as "20 ..." or, for X_ widths, "20_...".
        /// </summary>
        private String EnsureSortGroup(int Group, int Type)
        {
            // X_ widths share the header of normal widths so both show in one grid section.
            int StoredType = (Type == (int)VariableDisplayType.X_ColumnWidth) ? (int)VariableDisplayType.ColumnWidth : Type;
            // Groups have two digits, so adding 1000 per display type keeps every key distinct.
            // Example: group 20 gives 1020 as a caption and 2020 as a width.
            int Key = Group + 1000 * StoredType;
            // Group 0 maps to None, whose prefix is 99.
            int DefaultValue = (int)EnumProperties<VariableGroups>.GetDefaultValue((VariableGroups)Group);
            String s = DefaultValue.ToString("00");
            DataRow dr;
            if (!this.SortGroups.TryGetValue(Key, out dr))
            {
                // Header rows are made for every type, including Invisible and the Extras types,
                // even though no grid shows those. RenderVariableBlock skips every header by its
                // Num of -1. Name, Value, INT and Bool stay null.
                dr = VarTable.Rows.Add(-1, EnumProperties<VariableGroups>.GetDescription((VariableGroups)Group),null,null,null,null, StoredType, s);
                this.SortGroups[Key] = dr;
            }
            // The header string "20" sorts before "20 " and "20_", so the header comes first. A
            // space sorts before '_', so normal widths come before X_ widths in the same group.
            return s + ((StoredType == Type) ? " " : "_");
        }

        private DataTable _VarTable;
        /// <summary>
        /// Created lazily. The column names double as the DataPropertyName values of the grid
        /// columns.
        /// </summary>
        private DataTable VarTable
        {
            get
            {
                // The first call comes from AddVariable while ParseReport runs, so the table
                // exists before OnLoad builds its views.
                if (_VarTable == null)
                {
                    _VarTable = new DataTable();
                    _VarTable.Columns.AddRange(
                        new DataColumn[] { new DataColumn(VarNumber, typeof(Int32)),
                            new DataColumn(VarDisplay, typeof(String)), 
                            new DataColumn(VarName, typeof(String)), 
                            new DataColumn(VarValue, typeof(String)),
                            new DataColumn(VarValueInt, typeof(Int32)), 
                            new DataColumn(VarValueBool, typeof(Boolean)), 
                            new DataColumn(VarDisplayType, typeof(Int32)),
                            new DataColumn(VarSorting, typeof(String)) }
                        );
                }
                return _VarTable;
            }
        }

        /// <summary>
        /// Each grid sees only the rows of its display types. Header rows carry the same
        /// StoredType, so they appear in the matching grid and sort to the top of their group.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // The DataViews stay live over VarTable, so grid edits go straight into its rows,
            // which RenderVariableBlock later reads.
            OKBindingSource bs_Texte = new OKBindingSource(new DataView(this.VarTable, String.Format("[{0}]={1}", VarDisplayType, (int)VariableDisplayType.ColumnName), null, DataViewRowState.CurrentRows), null);
            bs_Texte.Sort = String.Format("[{0}] ASC", VarSorting);
            OKBindingSource bs_Breiten = new OKBindingSource(new DataView(this.VarTable, String.Format("[{0}] IN({1},{2})", VarDisplayType, (int)VariableDisplayType.ColumnWidth, (int)VariableDisplayType.X_ColumnWidth), null, DataViewRowState.CurrentRows), null);
            // Headers have Sorting "20" and members "20 " or "20_", so Sorting alone orders them;
            // DispType only breaks ties between equal Sorting values.
            bs_Breiten.Sort = String.Format("[{0}] ASC, [{1}] ASC", VarSorting, VarDisplayType);
            OKBindingSource bs_Optionen = new OKBindingSource(new DataView(this.VarTable, String.Format("[{0}]={1}", VarDisplayType, (int)VariableDisplayType.PraefixedBool), null, DataViewRowState.CurrentRows), null);
            bs_Optionen.Sort = String.Format("[{0}] ASC", VarSorting);

            // With AutoGenerateColumns off, only the designer columns are shown, each bound by its
            // DataPropertyName.
            DGVTexte.AutoGenerateColumns = false;
            DGVBreiten.AutoGenerateColumns = false;
            DGVOptionen.AutoGenerateColumns = false;
            DGVTexte.DataSource = bs_Texte;
            DGVBreiten.DataSource = bs_Breiten;
            DGVOptionen.DataSource = bs_Optionen;


        }

        /// <summary>
        /// A section whose grid has no rows at all is hidden.
        /// </summary>
        protected override void OnShown(EventArgs e)
        {
            bool HGrpBezVisible = true;
            bool HGrpBreitenVisible = true;
            bool HGrpOptionenVisible = true;

            // The counts include header rows, but a header exists only when at least one member of
            // its type was added. A count of 0 therefore means the file has no variable for that
            // grid.
            if (this.DGVTexte.Rows.Count < 1)
            {
                HGrpBezVisible = false;
            }
            if (this.DGVBreiten.Rows.Count < 1)
            {
                HGrpBreitenVisible = false;
            }
            if (this.DGVOptionen.Rows.Count < 1)
            {
                HGrpOptionenVisible = false;
            }

            this.BEBreiteBottom.Visible = false;
            this.HGrpBezeichnungen.Visible = HGrpBezVisible;
            this.HGrpBreiten.Visible = HGrpBreitenVisible;
            this.HGrpOptionen.Visible = HGrpOptionenVisible;

            this.LblKeineEinstellungen.Visible = false;
            this.LblKeineEinstellungen.SendToBack();
            base.OnShown(e);

        }

        void okGrid2_CellValidating(object sender, DataGridViewCellValidatingEventArgs e)
        {

        }

        /// <summary>
        /// Every error context is cancelled, so no exception dialog from the grid appears. A
        /// message is shown only for the exact combined Parsing | Commit | CurrentCellChange
        /// context.
        /// </summary>
        void okGrid2_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {
            DataGridViewDataErrorContexts Context = e.Context;
            //ConvertingFromString = (Specifies a conversion error while parsing formatted text to a value).
            //ConvertingToString = (Specifies a conversion error while formatting a value into display text).
            //DisplayError = (Specifies an error while painting a cell).
            //Formatting = (Specifies a formatting error).
            //InitialValueRestoration = (Specifies the restoration of a cell's initial value).
            if (Context == DataGridViewDataErrorContexts.LeaveControl)
            {
                e.Cancel = true;
                return;
            }
            //Parsing | Commit | CurrentCellChange = (Specifies a parsing error).
            //PreferredSize = (Specifies an error while calculating AutoSize measurements).
            if (Context == (DataGridViewDataErrorContexts.Parsing | DataGridViewDataErrorContexts.Commit | DataGridViewDataErrorContexts.CurrentCellChange))
            {
                // This combined context arises when text typed into a cell cannot be converted as
                // it is committed, for example letters in the Int32 INT column of the width grid.
                MessageBox.Show("Bitte geben Sie einen korrekten Wert für die Breite ein!", "WinOffice pro 5.3", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                e.Cancel = true;
                return;
            }
            //RowDeletion = (Specifies an error for a row being deleted).
            //Scroll = (Specifies a scrolling error).
            if (Context == DataGridViewDataErrorContexts.Scroll)
            {
                e.Cancel = true;
                return;
            }
            //Commit = (Specifies a commit error).
            //ClipboardContent = (Specifies a content retrieval error).
            if (Context == DataGridViewDataErrorContexts.ClipboardContent)
            {
                e.Cancel = true;
                return;
            }
            e.Cancel = true;
        }

        /// <summary>
        /// BtnOK has DialogResult OK, so the rewritten file is stored before the dialog closes.
        /// Cancel leaves ReportFile untouched.
        /// </summary>
        private void BtnOK_Click(object sender, EventArgs e)
        {
            this.Report.ReportFile = RenderVariables();
        }

        /// <summary>
        /// The font handlers must run first. They add variable rows and patch UnchangedStart, and
        /// both are written out here. Encoding.Default matches the encoding used in ParseReport.
        /// </summary>
        private byte[] RenderVariables()
        {
            // Running the font first decides the numbering when both variables are new. Example:
            // with User1 to User12 present, DefaultFont becomes User13 and DefaultFontSize becomes
            // User14, both appended after the parsed lines.
            HandleDefaultFont();
            HandleDefaultFontSize();
            using (MemoryStream ms = new MemoryStream())
            {
                using (StreamWriter sw = new StreamWriter(ms, Encoding.Default))
                {
                    sw.Write(UnchangedStart);
                    RenderVariableBlock(sw);
                    sw.Write(UnchangedEnd);
                }
                // ToArray still works on the MemoryStream after the writer has been disposed and
                // has flushed its text into it.
                return ms.ToArray();
            }
        }

        /// <summary>
        /// Returns one more than the largest Num in rs, or 1 when rs is empty.
        /// </summary>
        private static int NextNumber(DataRow[] rs)
        {
            int n = 0;
            foreach (DataRow r in rs) n = Math.Max(n, (int)r[VarNumber]);
            return n + 1;
        }

        private void HandleDefaultFontSize()
        {
            decimal V = DefaultFontSize.Value;
            //derzeit keine Vorlagerung in VarTable
            if (this.FontSizeRow==null)
            {
                // object.Equals compares the boxed decimals by value, so 10 and 10.0 count as
                // equal. An unchanged size with no variable leaves the file exactly as it was,
                // DefFont included.
                if (object.Equals(V, this.InitFontSize))
                {
                    return;
                }
                else
                {
                    // The new variable is numbered one past the highest number of the real rows,
                    // since header rows have Num -1. Example: User1 to User12 give User13.
                    DataRow[] rs = VarTable.Select(String.Format("[{0}]>-1", RE_Num));
                    // Display type 0 (Invisible) writes the value text unquoted and keeps the row
                    // out of every grid.
                    this.FontSizeRow = VarTable.Rows.Add(NextNumber(rs),DBNull.Value,VarName_DefaultFontSize,DBNull.Value,DBNull.Value, DBNull.Value, 0);
                    // [Font] blocks whose size equals the old size now read the variable instead,
                    // and blocks with other sizes keep their number. When InitFontSize is 0, only
                    // blocks with size 0 are touched.
                    this.UnchangedStart = FontSizeParser.Replace(this.UnchangedStart, new FontSizeReplacer(this.InitFontSize, "@DefaultFontSize").ME);
                }
            }
            // Invariant formatting writes "10.5" instead of a culture form such as "10,5". The
            // DefFont size slice is then replaced with the same text.
            String s = V.ToString(CultureInfo.InvariantCulture.NumberFormat);
            this.FontSizeRow[VarValue] = s;
            // A parsed DefaultFontSize line with an integer value was typed ExtrasInt. Setting
            // Invisible makes RenderVariableBlock write the Value text just set, rather than the
            // older number in the INT column.
            this.FontSizeRow[VarDisplayType] = (int)VariableDisplayType.Invisible;
            Match m = DefFontParser.Match(this.UnchangedStart);
            if (m.Success)
            {
                Group g = m.Groups["Size"];
                // Only the first DefFont entry in the head is patched. Example: in
                // "DefFont={(0,0,0),10.0,0,Arial}" with 11.5 chosen, 11.5 replaces 10.0.
                this.UnchangedStart = new StringBuilder().Append(this.UnchangedStart, 0, g.Index).Append(s).Append(this.UnchangedStart, g.Index + g.Length, this.UnchangedStart.Length - (g.Index + g.Length)).ToString();
            }
        }

        private void HandleDefaultFont()
        {
            String V = DefaultFont.Text;
            //derzeit keine Vorlagerung in VarTable
            if (this.FontRow == null)
            {
                // A report without a font shows an empty combo; left empty, nothing is added.
                if (object.Equals(V, this.InitFont ?? String.Empty))
                {
                    return;
                }
                else
                {
                    DataRow[] rs = VarTable.Select(String.Format("[{0}]>-1", RE_Num));
                    // Type 7 is ExtrasString, so the font name is written in quotes, as in
                    // User13=@DefaultFont;"Arial", and the row stays out of every grid.
                    this.FontRow = VarTable.Rows.Add(NextNumber(rs), DBNull.Value, VarName_DefaultFont, DBNull.Value, DBNull.Value, DBNull.Value, 7);
                    // With no original font there is no FaceName to link to the variable.
                    // FontReplacer also trims its argument, so it needs a non-null name.
                    if (this.InitFont != null)
                        this.UnchangedStart = FontParser.Replace(this.UnchangedStart, new FontReplacer(this.InitFont, "@DefaultFont").ME);
                }
            }
            // This also overwrites a variable that ParseReport found; that row keeps its Num and
            // display type.
            this.FontRow[VarValue] = V;
            Match m = DefFontParser.Match(this.UnchangedStart);
            if (m.Success)
            {
                Group g = m.Groups["Font"];
                // The first DefFont face name in the head is replaced with the chosen family, so
                // the head and the variable carry the same name.
                this.UnchangedStart = new StringBuilder().Append(this.UnchangedStart, 0, g.Index).Append(V).Append(this.UnchangedStart, g.Index + g.Length, this.UnchangedStart.Length - (g.Index + g.Length)).ToString();
            }
        }

        /// <summary>
        /// Rows are written in table order: the original variables first, then any font variables
        /// added on OK. Header rows (Num -1) are skipped.
        /// </summary>
        private void RenderVariableBlock(StreamWriter SW)
        {
            String Line;
            int ValueInt;
            foreach (DataRow Dr in VarTable.Rows)
            {
                // Header rows from EnsureSortGroup are not variables and produce no line.
                if ((int)Dr[VarNumber] == -1) continue;
                switch ((VariableDisplayType)(int)Dr[VarDisplayType])
                {
                    case VariableDisplayType.X_ColumnWidth:
                        // X_ widths were never parsed as numbers, so their original Value text is
                        // written back.
                        Line = String.Format(UserVarFormat, Dr[VarNumber], Dr[VarName], Dr[VarValue].ToString());
                        break;
                    case VariableDisplayType.ColumnName:
                    case VariableDisplayType.ExtrasString:
                        // The quotes removed in AddVariable are put back; quotes the user typed
                        // are written as they are.
                        Line = String.Format(UserVarFormat, Dr[VarNumber], Dr[VarName], "\"" + (Dr[VarValue].ToString()) + "\"");
                        break;
                    case VariableDisplayType.PraefixedBool:
                    case VariableDisplayType.ExtrasBool:
                        // Bool.ToString writes True or False, which Boolean.TryParse reads back on
                        // the next load.
                        Line = String.Format(UserVarFormat, Dr[VarNumber], Dr[VarName], Dr[VarValueBool].ToString());
                        break;
                    case VariableDisplayType.ColumnWidth:
                    case VariableDisplayType.ExtrasInt:
                        // A width cell cleared in the grid is written back as 0.
                        ValueInt = 0;
                        if (Dr[VarValueInt] is int)
                        {
                            ValueInt = (int)Dr[VarValueInt];
                        }
                        Line = String.Format(UserVarFormat, Dr[VarNumber], Dr[VarName], ValueInt);
                        break;
                    case VariableDisplayType.Invisible:
                        // Used for the font size variable and for values that no case in
                        // AddVariable accepted.
                        Line = String.Format(UserVarFormat, Dr[VarNumber], Dr[VarName], Dr[VarValue]);
                        break;
                    default:
                        continue;
                }
                SW.WriteLine(Line);
            }
        }

        const String UserVarFormat = " User{0}=@{1};{2}";

        /// <summary>
        /// Read-only width cells in normal rows show "automatisch berechnet" instead of their
        /// value. On header rows, which are RoyalBlue, only the background is painted.
        /// </summary>
        private void DGV_CellPainting(object sender, DataGridViewCellPaintingEventArgs e)
        {
            if (e.ColumnIndex == -1) return;
            // ColBreite itself is editable, so its cells are read-only only in rows that
            // DGV_RowPrePaint locked, which are headers and X_ widths.
            if ((e.State & DataGridViewElementStates.ReadOnly) == DataGridViewElementStates.ReadOnly)
            {
                // ColBreite belongs to DGVBreiten only, so the other grids always fall through to
                // default painting.
                if (object.ReferenceEquals(((DataGridView)sender).Columns[e.ColumnIndex], ColBreite))
                {
                    if ((e.PaintParts & DataGridViewPaintParts.Background) == DataGridViewPaintParts.Background)
                    {
                        e.PaintBackground(e.ClipBounds, (e.State & DataGridViewElementStates.Selected) == DataGridViewElementStates.Selected);
                    }
                    Rectangle r;
                    r = e.CellBounds;
                    Rectangle rect = new Rectangle(r.X, e.CellBounds.Y, e.CellBounds.Width, e.CellBounds.Height);
                    // Insets the text 10 pixels right and 3 pixels down from the cell corner.
                    rect.Offset(10, 3);
                    if (((DataGridView)sender).Rows[e.RowIndex].DefaultCellStyle.BackColor != Color.RoyalBlue)
                    {
                        using (Brush br = new SolidBrush(Color.Black))
                        {
                            e.Graphics.DrawString("automatisch berechnet", e.CellStyle.Font, br, rect);
                        }
                    }
                    // Handled keeps the grid from painting the stored value over this background
                    // and text.
                    e.Handled = true;
                }                
            }
        }

        /// <summary>
        /// Styling is applied only while the row is not yet read-only. Because the row is set
        /// read-only here, each row is styled just once.
        /// </summary>
        private void DGV_RowPrePaint(object sender, DataGridViewRowPrePaintEventArgs e)
        {
            if (e.RowIndex == -1)
                return;
            // The view is sorted, so the grid index is mapped to its DataRow through the binding
            // source instead of being used on VarTable.
            DataRow Dr = DataTableInBindingSourceTools.GetDataRow((BindingSource)((DataGridView)sender).DataSource, e.RowIndex);
            if (((int)Dr[VarNumber]) == -1)
            {
                if ((e.State & DataGridViewElementStates.ReadOnly) == 0)
                {
                    DataGridViewRow Row = ((DataGridView)sender).Rows[e.RowIndex];
                    // The header of the group without a number ("99") is collapsed, so its members
                    // show without a heading.
                    if ((Dr[VarSorting].ToString())=="99")
                    {
                        Row.MinimumHeight = 2;
                        Row.Height = 0;
                        Row.DefaultCellStyle.BackColor = Color.FromKnownColor(KnownColor.Control);
                        Row.ReadOnly = true;
                        return;
                    }
                    Row.ReadOnly = true;
                    // The style is first copied from InheritedStyle, so only the colors set below
                    // change while font and alignment stay.
                    Row.DefaultCellStyle = new DataGridViewCellStyle(Row.InheritedStyle);
                    Row.DefaultCellStyle.ForeColor = Color.White;
                    Row.DefaultCellStyle.SelectionForeColor = Color.White;
                    Row.DefaultCellStyle.BackColor = Color.RoyalBlue;
                    Row.DefaultCellStyle.SelectionBackColor = Color.RoyalBlue;
                }
            }
            else if (object.Equals(Dr[VarDisplayType], (int)VariableDisplayType.X_ColumnWidth))
            {
                // X_ widths are locked and greyed to match the "automatisch berechnet" text that
                // DGV_CellPainting draws in them.
                if ((e.State & DataGridViewElementStates.ReadOnly) == 0)
                {
                    DataGridViewRow Row = ((DataGridView)sender).Rows[e.RowIndex];
                    Row.ReadOnly = true;
                    Row.DefaultCellStyle = new DataGridViewCellStyle(Row.InheritedStyle);
                    Row.DefaultCellStyle.ForeColor = Color.FromArgb(64, 64, 64);
                    Row.DefaultCellStyle.SelectionForeColor = Color.FromArgb(64, 64, 64);
                    Row.DefaultCellStyle.BackColor = Color.FromKnownColor(KnownColor.Control);
                    Row.DefaultCellStyle.SelectionBackColor = Color.FromKnownColor(KnownColor.Control);
                }
            }
        }


        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }


        #region ""
        /// <summary>
        /// Builds the fixed layout. BtnOK is also the AcceptButton, so pressing Enter runs the same
        /// BtnOK_Click save path as a click.
        /// </summary>
        private void InitializeComponent()
        {
            DataGridViewCellStyle dataGridViewCellStyle1 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle2 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle3 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle4 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle5 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle6 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle7 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle8 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle9 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle10 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle11 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle12 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle13 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle14 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle15 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle16 = new DataGridViewCellStyle();
            this.BtnOK = new IxvoTia.Wo5.GUITools.OKButton();
            this.BtnCancel = new IxvoTia.Wo5.GUITools.OKButton();
            this.PanelButtons = new IxvoTia.Wo5.GUITools.OKPanel();
            this.LblInfo = new System.Windows.Forms.Label();
            this.BEBottom = new IxvoTia.Wo5.GUITools.OKBorderEdge();
            this.HGrpBezeichnungen = new IxvoTia.Wo5.GUITools.OKHeaderGroupForMask();
            this.okPanel1 = new IxvoTia.Wo5.GUITools.OKPanel();
            this.DGVTexte = new System.Windows.Forms.DataGridView();
            this.ColName1 = new IxvoTia.OfficeKit.Krypton.Toolkit.KryptonDataGridViewTextBoxColumn();
            this.ColNameInReport = new IxvoTia.OfficeKit.Krypton.Toolkit.KryptonDataGridViewTextBoxColumn();
            this.HGrpBreiten = new IxvoTia.Wo5.GUITools.OKHeaderGroupForMask();
            this.okPanel2 = new IxvoTia.Wo5.GUITools.OKPanel();
            this.BEBreiteBottom = new IxvoTia.Wo5.GUITools.OKBorderEdge();
            this.DGVBreiten = new System.Windows.Forms.DataGridView();
            this.ColName2 = new IxvoTia.OfficeKit.Krypton.Toolkit.KryptonDataGridViewTextBoxColumn();
            this.ColBreite = new IxvoTia.OfficeKit.Krypton.Toolkit.KryptonDataGridViewTextBoxColumn();
            this.LblKeineEinstellungen = new System.Windows.Forms.Label();
            this.HGrpOptionen = new IxvoTia.Wo5.GUITools.OKHeaderGroupForMask();
            this.okPanel3 = new IxvoTia.Wo5.GUITools.OKPanel();
            this.DGVOptionen = new System.Windows.Forms.DataGridView();
            this.kryptonDataGridViewTextBoxColumn1 = new IxvoTia.OfficeKit.Krypton.Toolkit.KryptonDataGridViewTextBoxColumn();
            this.kryptonDataGridViewTextBoxColumn2 = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.HGrpDefaultFont = new IxvoTia.Wo5.GUITools.OKHeaderGroupForMask();
            this.okPanel4 = new IxvoTia.Wo5.GUITools.OKPanel();
            this.DefaultFont = new IxvoTia.Wo5.GUITools.OKCombobox();
            this.LblDefaultFont = new System.Windows.Forms.Label();
            this.LblDefaultFontSize = new System.Windows.Forms.Label();
            this.DefaultFontSize = new IxvoTia.Wo5.GUITools.OKNumericUpDown();
            this.dataGridView1 = new System.Windows.Forms.DataGridView();
            this.kryptonDataGridViewTextBoxColumn3 = new IxvoTia.OfficeKit.Krypton.Toolkit.KryptonDataGridViewTextBoxColumn();
            this.dataGridViewCheckBoxColumn1 = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            ((System.ComponentModel.ISupportInitialize)(this.PanelButtons)).BeginInit();
            this.PanelButtons.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.HGrpBezeichnungen)).BeginInit();
            this.HGrpBezeichnungen.Panel.BeginInit();
            this.HGrpBezeichnungen.Panel.SuspendLayout();
            this.HGrpBezeichnungen.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.okPanel1)).BeginInit();
            this.okPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.DGVTexte)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.HGrpBreiten)).BeginInit();
            this.HGrpBreiten.Panel.BeginInit();
            this.HGrpBreiten.Panel.SuspendLayout();
            this.HGrpBreiten.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.okPanel2)).BeginInit();
            this.okPanel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.DGVBreiten)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.HGrpOptionen)).BeginInit();
            this.HGrpOptionen.Panel.BeginInit();
            this.HGrpOptionen.Panel.SuspendLayout();
            this.HGrpOptionen.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.okPanel3)).BeginInit();
            this.okPanel3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.DGVOptionen)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.HGrpDefaultFont)).BeginInit();
            this.HGrpDefaultFont.Panel.BeginInit();
            this.HGrpDefaultFont.Panel.SuspendLayout();
            this.HGrpDefaultFont.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.okPanel4)).BeginInit();
            this.okPanel4.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).BeginInit();
            this.SuspendLayout();
            // 
            // BtnOK
            // 
            this.BtnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.BtnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.BtnOK.Location = new System.Drawing.Point(820, 13);
            this.BtnOK.Name = "BtnOK";
            this.BtnOK.Size = new System.Drawing.Size(90, 28);
            this.BtnOK.TabIndex = 0;
            this.BtnOK.Values.Image = global::IxvoTia.Wo5.PrintManager.Properties.Resources.Check_16;
            this.BtnOK.Values.Text = "OK";
            this.BtnOK.Click += new System.EventHandler(this.BtnOK_Click);
            // 
            // BtnCancel
            // 
            this.BtnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.BtnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.BtnCancel.Location = new System.Drawing.Point(916, 13);
            this.BtnCancel.Name = "BtnCancel";
            this.BtnCancel.Size = new System.Drawing.Size(90, 28);
            this.BtnCancel.TabIndex = 1;
            this.BtnCancel.Values.Text = "Abbruch";
            // 
            // PanelButtons
            // 
            this.PanelButtons.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.PanelButtons.Controls.Add(this.LblInfo);
            this.PanelButtons.Controls.Add(this.BEBottom);
            this.PanelButtons.Controls.Add(this.BtnCancel);
            this.PanelButtons.Controls.Add(this.BtnOK);
            this.PanelButtons.Location = new System.Drawing.Point(0, 686);
            this.PanelButtons.Name = "PanelButtons";
            this.PanelButtons.PanelBackStyle = IxvoTia.OfficeKit.Krypton.Toolkit.PaletteBackStyle.ControlClient;
            this.PanelButtons.Size = new System.Drawing.Size(1018, 50);
            this.PanelButtons.StateCommon.Color1 = System.Drawing.SystemColors.Control;
            this.PanelButtons.TabIndex = 4;
            // 
            // LblInfo
            // 
            this.LblInfo.BackColor = System.Drawing.Color.Transparent;
            this.LblInfo.Location = new System.Drawing.Point(9, 9);
            this.LblInfo.Name = "LblInfo";
            this.LblInfo.Size = new System.Drawing.Size(744, 34);
            this.LblInfo.TabIndex = 7;
            this.LblInfo.Text = "Die hier vorgenommenen Änderungen funktionieren nur solange, Sie in dem zugrundeli" +
                "egenden Bericht die entsprechenden Variablen und Berechnungen nicht verändern.";
            // 
            // BEBottom
            // 
            this.BEBottom.Dock = System.Windows.Forms.DockStyle.Top;
            this.BEBottom.Location = new System.Drawing.Point(0, 0);
            this.BEBottom.Name = "BEBottom";
            this.BEBottom.Size = new System.Drawing.Size(1018, 1);
            this.BEBottom.StateCommon.Color1 = System.Drawing.Color.DarkGray;
            this.BEBottom.TabIndex = 4;
            this.BEBottom.TabStop = false;
            this.BEBottom.Text = "okBorderEdge1";
            // 
            // HGrpBezeichnungen
            // 
            this.HGrpBezeichnungen.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.HGrpBezeichnungen.HeaderVisibleSecondary = false;
            this.HGrpBezeichnungen.Location = new System.Drawing.Point(8, 12);
            this.HGrpBezeichnungen.Name = "HGrpBezeichnungen";
            // 
            // HGrpBezeichnungen.Panel
            // 
            this.HGrpBezeichnungen.Panel.Controls.Add(this.okPanel1);
            this.HGrpBezeichnungen.Size = new System.Drawing.Size(495, 662);
            this.HGrpBezeichnungen.TabIndex = 0;
            this.HGrpBezeichnungen.ValuesPrimary.Heading = "Beschriftung von Feldern bzw. Spalten";
            this.HGrpBezeichnungen.ValuesPrimary.Image = null;
            // 
            // okPanel1
            // 
            this.okPanel1.Controls.Add(this.DGVTexte);
            this.okPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.okPanel1.Location = new System.Drawing.Point(0, 0);
            this.okPanel1.Margin = new System.Windows.Forms.Padding(0);
            this.okPanel1.Name = "okPanel1";
            this.okPanel1.Size = new System.Drawing.Size(491, 634);
            this.okPanel1.StateCommon.Color1 = System.Drawing.Color.WhiteSmoke;
            this.okPanel1.TabIndex = 0;
            // 
            // DGVTexte
            // 
            this.DGVTexte.AllowUserToAddRows = false;
            this.DGVTexte.AllowUserToDeleteRows = false;
            this.DGVTexte.AllowUserToResizeColumns = false;
            this.DGVTexte.AllowUserToResizeRows = false;
            this.DGVTexte.BackgroundColor = System.Drawing.SystemColors.Control;
            this.DGVTexte.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.DGVTexte.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.SingleHorizontal;
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.DGVTexte.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
            this.DGVTexte.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.DGVTexte.ColumnHeadersVisible = false;
            this.DGVTexte.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.ColName1,
            this.ColNameInReport});
            dataGridViewCellStyle10.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle10.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle10.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle10.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle10.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle10.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle10.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.DGVTexte.DefaultCellStyle = dataGridViewCellStyle10;
            this.DGVTexte.Dock = System.Windows.Forms.DockStyle.Fill;
            this.DGVTexte.EditMode = System.Windows.Forms.DataGridViewEditMode.EditOnEnter;
            this.DGVTexte.Location = new System.Drawing.Point(0, 0);
            this.DGVTexte.Margin = new System.Windows.Forms.Padding(0);
            this.DGVTexte.MultiSelect = false;
            this.DGVTexte.Name = "DGVTexte";
            this.DGVTexte.RowHeadersVisible = false;
            this.DGVTexte.RowHeadersWidth = 20;
            this.DGVTexte.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            this.DGVTexte.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.DGVTexte.Size = new System.Drawing.Size(491, 634);
            this.DGVTexte.TabIndex = 1;
            this.DGVTexte.CellPainting += new System.Windows.Forms.DataGridViewCellPaintingEventHandler(this.DGV_CellPainting);
            this.DGVTexte.RowPrePaint += new System.Windows.Forms.DataGridViewRowPrePaintEventHandler(this.DGV_RowPrePaint);
            // 
            // ColName1
            // 
            this.ColName1.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.ColName1.DataPropertyName = "Display";
            dataGridViewCellStyle2.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle2.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
            dataGridViewCellStyle2.SelectionBackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle2.SelectionForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
            this.ColName1.DefaultCellStyle = dataGridViewCellStyle2;
            this.ColName1.HeaderText = "Feld bzw. Spalte";
            this.ColName1.IsDropDownSearch = false;
            this.ColName1.Name = "ColName1";
            this.ColName1.ReadOnly = true;
            this.ColName1.SearchTrigger = null;
            this.ColName1.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // ColNameInReport
            // 
            this.ColNameInReport.DataPropertyName = "Value";
            dataGridViewCellStyle3.BackColor = System.Drawing.Color.White;
            dataGridViewCellStyle3.ForeColor = System.Drawing.Color.Black;
            dataGridViewCellStyle3.SelectionBackColor = System.Drawing.Color.White;
            dataGridViewCellStyle3.SelectionForeColor = System.Drawing.Color.Black;
            this.ColNameInReport.DefaultCellStyle = dataGridViewCellStyle3;
            this.ColNameInReport.HeaderText = "Name bei Druck";
            this.ColNameInReport.IsDropDownSearch = false;
            this.ColNameInReport.Name = "ColNameInReport";
            this.ColNameInReport.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.ColNameInReport.SearchTrigger = null;
            this.ColNameInReport.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.ColNameInReport.Width = 150;
            // 
            // HGrpBreiten
            // 
            this.HGrpBreiten.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.HGrpBreiten.HeaderVisibleSecondary = false;
            this.HGrpBreiten.Location = new System.Drawing.Point(514, 12);
            this.HGrpBreiten.Name = "HGrpBreiten";
            // 
            // HGrpBreiten.Panel
            // 
            this.HGrpBreiten.Panel.Controls.Add(this.okPanel2);
            this.HGrpBreiten.Size = new System.Drawing.Size(495, 409);
            this.HGrpBreiten.TabIndex = 1;
            this.HGrpBreiten.ValuesPrimary.Heading = "Breite von Feldern bzw. Spalten (in mm)";
            this.HGrpBreiten.ValuesPrimary.Image = null;
            // 
            // okPanel2
            // 
            this.okPanel2.Controls.Add(this.BEBreiteBottom);
            this.okPanel2.Controls.Add(this.DGVBreiten);
            this.okPanel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.okPanel2.Location = new System.Drawing.Point(0, 0);
            this.okPanel2.Margin = new System.Windows.Forms.Padding(0);
            this.okPanel2.Name = "okPanel2";
            this.okPanel2.Size = new System.Drawing.Size(491, 381);
            this.okPanel2.StateCommon.Color1 = System.Drawing.Color.WhiteSmoke;
            this.okPanel2.TabIndex = 0;
            // 
            // BEBreiteBottom
            // 
            this.BEBreiteBottom.Dock = System.Windows.Forms.DockStyle.Top;
            this.BEBreiteBottom.Location = new System.Drawing.Point(0, 0);
            this.BEBreiteBottom.Name = "BEBreiteBottom";
            this.BEBreiteBottom.Size = new System.Drawing.Size(491, 1);
            this.BEBreiteBottom.StateCommon.Color1 = System.Drawing.Color.Silver;
            this.BEBreiteBottom.TabIndex = 2;
            this.BEBreiteBottom.TabStop = false;
            this.BEBreiteBottom.Text = "okBorderEdge1";
            // 
            // DGVBreiten
            // 
            this.DGVBreiten.AllowUserToAddRows = false;
            this.DGVBreiten.AllowUserToDeleteRows = false;
            this.DGVBreiten.AllowUserToResizeColumns = false;
            this.DGVBreiten.AllowUserToResizeRows = false;
            this.DGVBreiten.BackgroundColor = System.Drawing.SystemColors.Control;
            this.DGVBreiten.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.DGVBreiten.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.SingleHorizontal;
            dataGridViewCellStyle4.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle4.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle4.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle4.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle4.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle4.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle4.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.DGVBreiten.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle4;
            this.DGVBreiten.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.DGVBreiten.ColumnHeadersVisible = false;
            this.DGVBreiten.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.ColName2,
            this.ColBreite});
            dataGridViewCellStyle13.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle13.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle13.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle13.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle13.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle13.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle13.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.DGVBreiten.DefaultCellStyle = dataGridViewCellStyle13;
            this.DGVBreiten.Dock = System.Windows.Forms.DockStyle.Fill;
            this.DGVBreiten.EditMode = System.Windows.Forms.DataGridViewEditMode.EditOnEnter;
            this.DGVBreiten.Location = new System.Drawing.Point(0, 0);
            this.DGVBreiten.Margin = new System.Windows.Forms.Padding(0);
            this.DGVBreiten.MultiSelect = false;
            this.DGVBreiten.Name = "DGVBreiten";
            this.DGVBreiten.RowHeadersVisible = false;
            this.DGVBreiten.RowHeadersWidth = 20;
            this.DGVBreiten.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            this.DGVBreiten.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.DGVBreiten.Size = new System.Drawing.Size(491, 381);
            this.DGVBreiten.TabIndex = 1;
            this.DGVBreiten.CellPainting += new System.Windows.Forms.DataGridViewCellPaintingEventHandler(this.DGV_CellPainting);
            this.DGVBreiten.RowPrePaint += new System.Windows.Forms.DataGridViewRowPrePaintEventHandler(this.DGV_RowPrePaint);
            // 
            // ColName2
            // 
            this.ColName2.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.ColName2.DataPropertyName = "Display";
            dataGridViewCellStyle5.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle5.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
            dataGridViewCellStyle5.SelectionBackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle5.SelectionForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
            this.ColName2.DefaultCellStyle = dataGridViewCellStyle5;
            this.ColName2.HeaderText = "Feld bzw. Spalte";
            this.ColName2.IsDropDownSearch = false;
            this.ColName2.Name = "ColName2";
            this.ColName2.ReadOnly = true;
            this.ColName2.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.ColName2.SearchTrigger = null;
            this.ColName2.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // ColBreite
            // 
            this.ColBreite.DataPropertyName = "INT";
            dataGridViewCellStyle6.BackColor = System.Drawing.Color.White;
            dataGridViewCellStyle6.ForeColor = System.Drawing.Color.Black;
            dataGridViewCellStyle6.SelectionBackColor = System.Drawing.Color.White;
            dataGridViewCellStyle6.SelectionForeColor = System.Drawing.Color.Black;
            this.ColBreite.DefaultCellStyle = dataGridViewCellStyle6;
            this.ColBreite.HeaderText = "Breite bei Druck (mm)";
            this.ColBreite.IsDropDownSearch = false;
            this.ColBreite.Name = "ColBreite";
            this.ColBreite.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.ColBreite.SearchTrigger = null;
            this.ColBreite.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.ColBreite.Width = 130;
            // 
            // LblKeineEinstellungen
            // 
            this.LblKeineEinstellungen.BackColor = System.Drawing.Color.Transparent;
            this.LblKeineEinstellungen.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.LblKeineEinstellungen.Location = new System.Drawing.Point(77, 152);
            this.LblKeineEinstellungen.Name = "LblKeineEinstellungen";
            this.LblKeineEinstellungen.Size = new System.Drawing.Size(878, 246);
            this.LblKeineEinstellungen.TabIndex = 8;
            this.LblKeineEinstellungen.Text = "Der von Ihnen ausgewählte Druckbericht kann nur über \r\n\"Erweiterte Einstellungen." +
                "..\" (im Druckdialog) verändert werden.";
            this.LblKeineEinstellungen.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.LblKeineEinstellungen.Visible = false;
            // 
            // HGrpOptionen
            // 
            this.HGrpOptionen.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.HGrpOptionen.HeaderVisibleSecondary = false;
            this.HGrpOptionen.Location = new System.Drawing.Point(514, 518);
            this.HGrpOptionen.Name = "HGrpOptionen";
            // 
            // HGrpOptionen.Panel
            // 
            this.HGrpOptionen.Panel.Controls.Add(this.okPanel3);
            this.HGrpOptionen.Size = new System.Drawing.Size(495, 158);
            this.HGrpOptionen.TabIndex = 3;
            this.HGrpOptionen.ValuesPrimary.Heading = "Sonstige Einstellungen";
            this.HGrpOptionen.ValuesPrimary.Image = null;
            // 
            // okPanel3
            // 
            this.okPanel3.Controls.Add(this.DGVOptionen);
            this.okPanel3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.okPanel3.Location = new System.Drawing.Point(0, 0);
            this.okPanel3.Margin = new System.Windows.Forms.Padding(0);
            this.okPanel3.Name = "okPanel3";
            this.okPanel3.Size = new System.Drawing.Size(491, 130);
            this.okPanel3.StateCommon.Color1 = System.Drawing.Color.WhiteSmoke;
            this.okPanel3.TabIndex = 0;
            // 
            // DGVOptionen
            // 
            this.DGVOptionen.AllowUserToAddRows = false;
            this.DGVOptionen.AllowUserToDeleteRows = false;
            this.DGVOptionen.AllowUserToResizeColumns = false;
            this.DGVOptionen.AllowUserToResizeRows = false;
            this.DGVOptionen.BackgroundColor = System.Drawing.SystemColors.Control;
            this.DGVOptionen.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.DGVOptionen.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.SingleHorizontal;
            dataGridViewCellStyle7.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle7.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle7.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle7.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle7.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle7.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle7.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.DGVOptionen.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle7;
            this.DGVOptionen.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.DGVOptionen.ColumnHeadersVisible = false;
            this.DGVOptionen.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.kryptonDataGridViewTextBoxColumn1,
            this.kryptonDataGridViewTextBoxColumn2});
            dataGridViewCellStyle16.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle16.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle16.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle16.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle16.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle16.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle16.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.DGVOptionen.DefaultCellStyle = dataGridViewCellStyle16;
            this.DGVOptionen.Dock = System.Windows.Forms.DockStyle.Fill;
            this.DGVOptionen.EditMode = System.Windows.Forms.DataGridViewEditMode.EditOnEnter;
            this.DGVOptionen.Location = new System.Drawing.Point(0, 0);
            this.DGVOptionen.Margin = new System.Windows.Forms.Padding(0);
            this.DGVOptionen.MultiSelect = false;
            this.DGVOptionen.Name = "DGVOptionen";
            this.DGVOptionen.RowHeadersVisible = false;
            this.DGVOptionen.RowHeadersWidth = 20;
            this.DGVOptionen.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            this.DGVOptionen.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.DGVOptionen.Size = new System.Drawing.Size(491, 130);
            this.DGVOptionen.TabIndex = 1;
            this.DGVOptionen.CellPainting += new System.Windows.Forms.DataGridViewCellPaintingEventHandler(this.DGV_CellPainting);
            this.DGVOptionen.RowPrePaint += new System.Windows.Forms.DataGridViewRowPrePaintEventHandler(this.DGV_RowPrePaint);
            // 
            // kryptonDataGridViewTextBoxColumn1
            // 
            this.kryptonDataGridViewTextBoxColumn1.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.kryptonDataGridViewTextBoxColumn1.DataPropertyName = "Display";
            dataGridViewCellStyle11.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle11.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
            dataGridViewCellStyle11.SelectionBackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle11.SelectionForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
            this.kryptonDataGridViewTextBoxColumn1.DefaultCellStyle = dataGridViewCellStyle11;
            this.kryptonDataGridViewTextBoxColumn1.HeaderText = "Option";
            this.kryptonDataGridViewTextBoxColumn1.IsDropDownSearch = false;
            this.kryptonDataGridViewTextBoxColumn1.Name = "kryptonDataGridViewTextBoxColumn1";
            this.kryptonDataGridViewTextBoxColumn1.ReadOnly = true;
            this.kryptonDataGridViewTextBoxColumn1.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.kryptonDataGridViewTextBoxColumn1.SearchTrigger = null;
            this.kryptonDataGridViewTextBoxColumn1.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // kryptonDataGridViewTextBoxColumn2
            // 
            this.kryptonDataGridViewTextBoxColumn2.DataPropertyName = "Bool";
            dataGridViewCellStyle12.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle12.BackColor = System.Drawing.Color.White;
            dataGridViewCellStyle12.ForeColor = System.Drawing.Color.Black;
            dataGridViewCellStyle12.NullValue = false;
            dataGridViewCellStyle12.SelectionBackColor = System.Drawing.Color.White;
            dataGridViewCellStyle12.SelectionForeColor = System.Drawing.Color.Black;
            this.kryptonDataGridViewTextBoxColumn2.DefaultCellStyle = dataGridViewCellStyle12;
            this.kryptonDataGridViewTextBoxColumn2.HeaderText = "";
            this.kryptonDataGridViewTextBoxColumn2.Name = "kryptonDataGridViewTextBoxColumn2";
            this.kryptonDataGridViewTextBoxColumn2.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.kryptonDataGridViewTextBoxColumn2.Width = 30;
            // 
            // HGrpDefaultFont
            // 
            this.HGrpDefaultFont.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.HGrpDefaultFont.HeaderVisibleSecondary = false;
            this.HGrpDefaultFont.Location = new System.Drawing.Point(514, 435);
            this.HGrpDefaultFont.Name = "HGrpDefaultFont";
            // 
            // HGrpDefaultFont.Panel
            // 
            this.HGrpDefaultFont.Panel.Controls.Add(this.okPanel4);
            this.HGrpDefaultFont.Size = new System.Drawing.Size(495, 70);
            this.HGrpDefaultFont.TabIndex = 2;
            this.HGrpDefaultFont.ValuesPrimary.Heading = "Standardschrift";
            this.HGrpDefaultFont.ValuesPrimary.Image = null;
            // 
            // okPanel4
            // 
            this.okPanel4.Controls.Add(this.DefaultFont);
            this.okPanel4.Controls.Add(this.LblDefaultFont);
            this.okPanel4.Controls.Add(this.LblDefaultFontSize);
            this.okPanel4.Controls.Add(this.DefaultFontSize);
            this.okPanel4.Controls.Add(this.dataGridView1);
            this.okPanel4.Dock = System.Windows.Forms.DockStyle.Fill;
            this.okPanel4.Location = new System.Drawing.Point(0, 0);
            this.okPanel4.Margin = new System.Windows.Forms.Padding(0);
            this.okPanel4.Name = "okPanel4";
            this.okPanel4.Size = new System.Drawing.Size(491, 42);
            this.okPanel4.StateCommon.Color1 = System.Drawing.Color.WhiteSmoke;
            this.okPanel4.TabIndex = 0;
            // 
            // DefaultFont
            // 
            this.DefaultFont.AlwaysActive = false;
            this.DefaultFont.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.DefaultFont.DropDownWidth = 239;
            this.DefaultFont.FormattingEnabled = false;
            this.DefaultFont.Location = new System.Drawing.Point(100, 12);
            this.DefaultFont.MarkTextOnEnter = true;
            this.DefaultFont.Name = "DefaultFont";
            this.DefaultFont.ProvidedInfo = "";
            this.DefaultFont.ShowEditButton = false;
            this.DefaultFont.Size = new System.Drawing.Size(191, 21);
            this.DefaultFont.TabIndex = 0;
            this.DefaultFont.TabOnEnterKey = true;
            // 
            // LblDefaultFont
            // 
            this.LblDefaultFont.Location = new System.Drawing.Point(3, 13);
            this.LblDefaultFont.Name = "LblDefaultFont";
            this.LblDefaultFont.Size = new System.Drawing.Size(91, 19);
            this.LblDefaultFont.TabIndex = 5;
            this.LblDefaultFont.Text = "Schriftart:";
            this.LblDefaultFont.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // LblDefaultFontSize
            // 
            this.LblDefaultFontSize.Location = new System.Drawing.Point(304, 12);
            this.LblDefaultFontSize.Name = "LblDefaultFontSize";
            this.LblDefaultFontSize.Size = new System.Drawing.Size(106, 19);
            this.LblDefaultFontSize.TabIndex = 3;
            this.LblDefaultFontSize.Text = "Schriftgröße:";
            this.LblDefaultFontSize.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // DefaultFontSize
            // 
            this.DefaultFontSize.AlwaysActive = false;
            this.DefaultFontSize.DecimalPlaces = 1;
            this.DefaultFontSize.Increment = new decimal(new int[] {
            5,
            0,
            0,
            65536});
            this.DefaultFontSize.Location = new System.Drawing.Point(416, 12);
            this.DefaultFontSize.MarkTextOnEnter = true;
            this.DefaultFontSize.Maximum = new decimal(new int[] {
            25,
            0,
            0,
            0});
            this.DefaultFontSize.Name = "DefaultFontSize";
            this.DefaultFontSize.ProvidedInfo = "";
            this.DefaultFontSize.Size = new System.Drawing.Size(60, 22);
            this.DefaultFontSize.TabIndex = 1;
            this.DefaultFontSize.TabOnEnterKey = true;
            this.DefaultFontSize.Value = new decimal(new int[] {
            7,
            0,
            0,
            0});
            // 
            // dataGridView1
            // 
            this.dataGridView1.AllowUserToAddRows = false;
            this.dataGridView1.AllowUserToDeleteRows = false;
            this.dataGridView1.AllowUserToResizeColumns = false;
            this.dataGridView1.AllowUserToResizeRows = false;
            this.dataGridView1.BackgroundColor = System.Drawing.SystemColors.Control;
            this.dataGridView1.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.dataGridView1.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.SingleHorizontal;
            dataGridViewCellStyle8.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle8.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle8.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle8.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle8.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle8.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle8.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dataGridView1.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle8;
            this.dataGridView1.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridView1.ColumnHeadersVisible = false;
            this.dataGridView1.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.kryptonDataGridViewTextBoxColumn3,
            this.dataGridViewCheckBoxColumn1});
            dataGridViewCellStyle15.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle15.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle15.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle15.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle15.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle15.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle15.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.dataGridView1.DefaultCellStyle = dataGridViewCellStyle15;
            this.dataGridView1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dataGridView1.EditMode = System.Windows.Forms.DataGridViewEditMode.EditOnEnter;
            this.dataGridView1.Location = new System.Drawing.Point(0, 0);
            this.dataGridView1.Margin = new System.Windows.Forms.Padding(0);
            this.dataGridView1.MultiSelect = false;
            this.dataGridView1.Name = "dataGridView1";
            this.dataGridView1.RowHeadersVisible = false;
            this.dataGridView1.RowHeadersWidth = 20;
            this.dataGridView1.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            this.dataGridView1.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dataGridView1.Size = new System.Drawing.Size(491, 42);
            this.dataGridView1.TabIndex = 1;
            // 
            // kryptonDataGridViewTextBoxColumn3
            // 
            this.kryptonDataGridViewTextBoxColumn3.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.kryptonDataGridViewTextBoxColumn3.DataPropertyName = "Display";
            dataGridViewCellStyle9.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle9.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
            dataGridViewCellStyle9.SelectionBackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle9.SelectionForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
            this.kryptonDataGridViewTextBoxColumn3.DefaultCellStyle = dataGridViewCellStyle9;
            this.kryptonDataGridViewTextBoxColumn3.HeaderText = "Option";
            this.kryptonDataGridViewTextBoxColumn3.IsDropDownSearch = false;
            this.kryptonDataGridViewTextBoxColumn3.Name = "kryptonDataGridViewTextBoxColumn3";
            this.kryptonDataGridViewTextBoxColumn3.ReadOnly = true;
            this.kryptonDataGridViewTextBoxColumn3.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.kryptonDataGridViewTextBoxColumn3.SearchTrigger = null;
            this.kryptonDataGridViewTextBoxColumn3.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // dataGridViewCheckBoxColumn1
            // 
            this.dataGridViewCheckBoxColumn1.DataPropertyName = "Bool";
            dataGridViewCellStyle14.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle14.BackColor = System.Drawing.Color.White;
            dataGridViewCellStyle14.ForeColor = System.Drawing.Color.Black;
            dataGridViewCellStyle14.NullValue = false;
            dataGridViewCellStyle14.SelectionBackColor = System.Drawing.Color.White;
            dataGridViewCellStyle14.SelectionForeColor = System.Drawing.Color.Black;
            this.dataGridViewCheckBoxColumn1.DefaultCellStyle = dataGridViewCellStyle14;
            this.dataGridViewCheckBoxColumn1.HeaderText = "";
            this.dataGridViewCheckBoxColumn1.Name = "dataGridViewCheckBoxColumn1";
            this.dataGridViewCheckBoxColumn1.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.dataGridViewCheckBoxColumn1.Width = 30;
            // 
            // ReportVariables
            // 
            this.AcceptButton = this.BtnOK;
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.ClientSize = new System.Drawing.Size(1018, 736);
            this.Controls.Add(this.HGrpDefaultFont);
            this.Controls.Add(this.HGrpOptionen);
            this.Controls.Add(this.HGrpBreiten);
            this.Controls.Add(this.HGrpBezeichnungen);
            this.Controls.Add(this.PanelButtons);
            this.Controls.Add(this.LblKeineEinstellungen);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MinimizeBox = false;
            this.Name = "ReportVariables";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Einstellungen zum Druckbericht";
            ((System.ComponentModel.ISupportInitialize)(this.PanelButtons)).EndInit();
            this.PanelButtons.ResumeLayout(false);
            this.PanelButtons.PerformLayout();
            this.HGrpBezeichnungen.Panel.EndInit();
            this.HGrpBezeichnungen.Panel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.HGrpBezeichnungen)).EndInit();
            this.HGrpBezeichnungen.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.okPanel1)).EndInit();
            this.okPanel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.DGVTexte)).EndInit();
            this.HGrpBreiten.Panel.EndInit();
            this.HGrpBreiten.Panel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.HGrpBreiten)).EndInit();
            this.HGrpBreiten.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.okPanel2)).EndInit();
            this.okPanel2.ResumeLayout(false);
            this.okPanel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.DGVBreiten)).EndInit();
            this.HGrpOptionen.Panel.EndInit();
            this.HGrpOptionen.Panel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.HGrpOptionen)).EndInit();
            this.HGrpOptionen.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.okPanel3)).EndInit();
            this.okPanel3.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.DGVOptionen)).EndInit();
            this.HGrpDefaultFont.Panel.EndInit();
            this.HGrpDefaultFont.Panel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.HGrpDefaultFont)).EndInit();
            this.HGrpDefaultFont.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.okPanel4)).EndInit();
            this.okPanel4.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion ""

        private System.ComponentModel.IContainer components;

        private IxvoTia.Wo5.GUITools.OKButton BtnOK;
        private IxvoTia.Wo5.GUITools.OKButton BtnCancel;
        private IxvoTia.Wo5.GUITools.OKPanel PanelButtons;
        private IxvoTia.Wo5.GUITools.OKBorderEdge BEBottom;
        private IxvoTia.Wo5.GUITools.OKHeaderGroupForMask HGrpBezeichnungen;
        private IxvoTia.Wo5.GUITools.OKHeaderGroupForMask HGrpBreiten;
        private Label LblInfo;
        private Label LblKeineEinstellungen;
        private IxvoTia.Wo5.GUITools.OKPanel okPanel1;
        private IxvoTia.Wo5.GUITools.OKPanel okPanel2;
        private IxvoTia.Wo5.GUITools.OKHeaderGroupForMask HGrpOptionen;
        private IxvoTia.Wo5.GUITools.OKPanel okPanel3;
        private IxvoTia.Wo5.GUITools.OKBorderEdge BEBreiteBottom;
        /// <summary>
        /// DGVTexte shows ColumnName rows, DGVBreiten shows width rows and DGVOptionen shows
        /// PraefixedBool rows; only the filters in OnLoad decide this.
        /// </summary>
        private DataGridView DGVTexte;
        private DataGridView DGVBreiten;
        private DataGridView DGVOptionen;
        private IxvoTia.OfficeKit.Krypton.Toolkit.KryptonDataGridViewTextBoxColumn ColName2;
        private IxvoTia.OfficeKit.Krypton.Toolkit.KryptonDataGridViewTextBoxColumn ColBreite;
        private IxvoTia.OfficeKit.Krypton.Toolkit.KryptonDataGridViewTextBoxColumn kryptonDataGridViewTextBoxColumn1;
        private DataGridViewCheckBoxColumn kryptonDataGridViewTextBoxColumn2;
        private IxvoTia.OfficeKit.Krypton.Toolkit.KryptonDataGridViewTextBoxColumn ColName1;
        private IxvoTia.OfficeKit.Krypton.Toolkit.KryptonDataGridViewTextBoxColumn ColNameInReport;
        private IxvoTia.Wo5.GUITools.OKHeaderGroupForMask HGrpDefaultFont;
        private IxvoTia.Wo5.GUITools.OKPanel okPanel4;
        private Label LblDefaultFontSize;
        /// <summary>
        /// Set by ParseReport from the parsed size and read by HandleDefaultFontSize on OK.
        /// </summary>
        private IxvoTia.Wo5.GUITools.OKNumericUpDown DefaultFontSize;
        private DataGridView dataGridView1;
        private IxvoTia.OfficeKit.Krypton.Toolkit.KryptonDataGridViewTextBoxColumn kryptonDataGridViewTextBoxColumn3;
        private DataGridViewCheckBoxColumn dataGridViewCheckBoxColumn1;
        private Label LblDefaultFont;
        /// <summary>
        /// Its Text is the chosen family name, which HandleDefaultFont writes into the variable and
        /// the DefFont entry.
        /// </summary>
        private IxvoTia.Wo5.GUITools.OKCombobox DefaultFont;
    }
}
