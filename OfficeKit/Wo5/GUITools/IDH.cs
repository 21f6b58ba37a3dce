using System;
using System.Data;
using System.Text;
using System.Drawing;
using System.Collections.Generic;

using IxvoTia.OfficeKit.Helpers;

namespace IxvoTia.Wo5.GUITools
{
    /// <summary>
    /// Interaction DataRows and Helpers
    /// </summary>
    public static partial class IDH
    {
        /// <summary>
        /// Returns null when the field is not a byte array, when the OLE header cannot be stripped,
        /// or when the bytes are not a readable image; any exception is swallowed into null.
        /// </summary>
        public static Image GetImg(string fieldName, DataRow dr, int OLEheaderLength)
        {
            try
            {
                Byte[] binData = dr[fieldName] as byte[];
                if (binData == null) return null;
                // OLEheaderLength bytes are removed before decoding, so the caller must pass the
                // header length used by the database that stored the picture.
                binData = OfficeKitHelpers.GetOLEFieldWithoutHeader(binData, OLEheaderLength);
                if (binData == null) return null;
                // The stream is left open, as GDI+ expects the stream of a bitmap to stay open
                // for the life of the Image.
                var stream = new System.IO.MemoryStream(binData);
                return Image.FromStream(stream);
            }
            catch (Exception) { return null; }
        }

        /// <summary>
        /// DBNull and any non-bool value, including 0 and 1, read as false.
        /// </summary>
        public static bool GetBool(string fieldName, DataRow dr)
        {
            Object obj = dr[fieldName];
            return obj is bool && (bool)dr[fieldName];
        }
        public static DateTime GetDate(string fieldName, DataRow dr)
        {
            Object obj = dr[fieldName];

            // DBNull and non-DateTime values give DateTime.MinValue, so callers test for MinValue
            // to detect "no date".
            if (obj is DateTime) return (DateTime)dr[fieldName];
            else return DateTime.MinValue;
        }
        public static int GetInt(string fieldName, DataRow dr)
        {
            Object obj = dr[fieldName];

            // Only a boxed int matches; a long, short or decimal column gives 0 rather than being
            // converted.
            if (obj is int) return (int)dr[fieldName];
            else return 0;
        }
        public static string GetStr(string fieldName, DataRow dr)
        {
            Object obj = dr[fieldName];
            string s = string.Empty;
            // DBNull is not null and turns into an empty string through ToString; only a real null
            // is skipped here.
            if (obj != null)
                s = obj.ToString();

            return s;
        }
        public static double GetDouble(string fieldName, DataRow dr)
        {
            try
            {
                // Unlike GetInt this converts any IConvertible, so a string "12,5" parses by the
                // current culture; DBNull or text that cannot be parsed gives 0.
                return Convert.ToDouble(dr[fieldName]);
            }
            catch (Exception)
            {
                return 0;
            }
        }
        public static decimal GetDecimal(string fieldName, DataRow dr)
        {
            try
            {
                // Same behaviour as GetDouble: DBNull or a value that cannot be converted gives 0.
                return Convert.ToDecimal(dr[fieldName]);
            }
            catch (Exception)
            {
                return 0;
            }
        }


        public static string[] GetVal(string fieldName, DataRow dr)
        {
            return GetVal(new string[] { fieldName }, dr);
        }
        /// <summary>
        /// Only adds non empty values.
        /// </summary>
        public static string[] GetVal(string[] fieldNames, DataRow dr)
        {
            List<string> val2Display = new List<string>();
            for (int i = 0; i < fieldNames.Length; ++i)
            {
                // Non-string columns (numbers, dates) are dropped, not converted, so only string
                // fields ever reach the result.
                string val2Add = dr[fieldNames[i]] as string;
                // Null and empty strings are skipped, so the array can be shorter than fieldNames,
                // or empty.
                if (!String.IsNullOrEmpty(val2Add) && val2Add.Length > 0)
                {
                    val2Display.Add(val2Add);
                }
            }
            return val2Display.ToArray();
        }


        public static void StartDoc(StringBuilder sB)
        {
            StartDoc(sB, _Size.pt10, string.Empty);
        }
        /// <summary>
        /// An empty fontName falls back to Microsoft Sans Serif; fontName goes into the font table
        /// unescaped, so a name holding braces or backslashes breaks the RTF.
        /// </summary>
        public static void StartDoc(StringBuilder sB, _Size defaultFontSize, string fontName)
        {
            if (fontName == string.Empty)
            {
                sB.Append(@"{\rtf1\ansi\ansicpg1252\deff0\deflang1031{\fonttbl{\f0\fnil\fcharset0 Microsoft Sans Serif;}}");
            }
            else
            {
                sB.Append(@"{\rtf1\ansi\ansicpg1252\deff0\deflang1031{\fonttbl{\f0\fnil\fcharset0 " + fontName + ";}}");
            }
            // \viewkind4\uc1 are needed for texts to be aligned to the left side.
            // \pard\f0 is needed to set default ff0 (deff0 ...)
            sB.Append(@"\viewkind4\uc1\pard\b\f0 ");
            // An unlisted size gives no \fs token, which leaves the RTF reader's default size.
            sB.Append(GetFontSizeToken(defaultFontSize));

            // \b is needed to set default (the \pard does not work as it should!) -> a kind of reset to default
            sB.Append(@"{\rtf1");
            // The colour table order fixes the \cfN numbers used in AddInfoPart_Start: 1 red, 2
            // green, 3 blue, 4 gray, 0 the automatic colour. Reordering entries changes every
            // coloured text.
            sB.Append(@"{\colortbl ;\red128\green0\blue0;\red0\green128\blue0;\red0\green0\blue128;\red64\green64\blue64;}");
        }
        public static void EndDoc(StringBuilder sB)
        {
            // Closes only one group, so the output's brace balance depends on the reader
            // tolerating the group left open by StartDoc.
            sB.Append("}");
        }

        /// <summary>
        /// Adds the <paramref name="tabCount"/> number of tabs (horizontal alignment) to the StringBuilder.
        /// </summary>
        public static StringBuilder Tab(StringBuilder sb, int tabCount)
        {
            for (int i = 0; i < tabCount; ++i)
                sb.Append("\t");
            return sb;
        }


        /// <summary>
        /// Adds an empty 'text' to the <see cref="StringBuilder"/> and terminates it.
        /// </summary>
        public static void AddSingleText(StringBuilder sB)
        {
            // With EmptyRendering.No and empty text nothing at all is written, so this overload
            // adds nothing to the output.
            AddInfoPart(sB, string.Empty, FontStyle.Regular, _Color.Default, _Indent.Default, _Size.Default, false, EmptyRendering.No);
        }
        /// <summary>
        /// Adds a 'text' <see cref="string"/> to the <see cref="StringBuilder"/> and terminates it.
        /// </summary>
        public static void AddSingleText(StringBuilder sB, string text)
        {
            AddInfoPart(sB, text, FontStyle.Regular, _Color.Default, _Indent.Default, _Size.Default, false, EmptyRendering.No);
        }
        /// <summary>
        /// Adds a 'text' <see cref="string"/> to the <see cref="StringBuilder"/> and terminates it.
        /// </summary>
        public static void AddSingleText(StringBuilder sB, string text, FontStyle fontStyle)
        {
            AddInfoPart(sB, text, fontStyle, _Color.Default, _Indent.Default, _Size.Default, false, EmptyRendering.No);
        }
        /// <summary>
        /// Adds a 'text' <see cref="string"/> to the <see cref="StringBuilder"/> and terminates it.
        /// </summary>
        public static void AddSingleText(StringBuilder sB, string text, FontStyle fontStyle, _Color okInfoColor)
        {
            AddInfoPart(sB, text, fontStyle, okInfoColor, _Indent.Default, _Size.Default, false, EmptyRendering.No);
        }
        /// <summary>
        /// Adds a 'text' <see cref="string"/> to the <see cref="StringBuilder"/> and terminates it.
        /// </summary>
        public static void AddSingleText(StringBuilder sB, string text, FontStyle fontStyle, _Color okInfoColor, _Indent okInfoIndent)
        {
            AddInfoPart(sB, text, fontStyle, okInfoColor, okInfoIndent, _Size.Default, false, EmptyRendering.No);
        }
        /// <summary>
        /// Adds a 'text' <see cref="string"/> to the <see cref="StringBuilder"/> and terminates it.
        /// </summary>
        public static void AddSingleText(StringBuilder sB, string text, FontStyle fontStyle, _Color okInfoColor, _Indent okInfoIndent, _Size okInfoFontSize)
        {
            AddInfoPart(sB, text, fontStyle, okInfoColor, okInfoIndent, okInfoFontSize, false, EmptyRendering.No);
        }

        /// <summary>
        /// Adds a 'text' <see cref="string"/>[] to the <see cref="StringBuilder"/> and terminates it.
        /// </summary>
        public static void AddSingleText(StringBuilder sB, string[] text)
        {
            AddInfoPart(sB, text, FontStyle.Regular, _Color.Default, _Indent.Default, _Size.Default, false, EmptyRendering.No);
        }
        /// <summary>
        /// Adds a 'text' <see cref="string"/>[] to the <see cref="StringBuilder"/> and terminates it.
        /// </summary>
        public static void AddSingleText(StringBuilder sB, string[] text, FontStyle fontStyle)
        {
            AddInfoPart(sB, text, fontStyle, _Color.Default, _Indent.Default, _Size.Default, false, EmptyRendering.No);
        }
        /// <summary>
        /// Adds a 'text' <see cref="string"/>[] to the <see cref="StringBuilder"/> and terminates it.
        /// </summary>
        public static void AddSingleText(StringBuilder sB, string[] text, FontStyle fontStyle, _Color okInfoColor)
        {
            AddInfoPart(sB, text, fontStyle, okInfoColor, _Indent.Default, _Size.Default, false, EmptyRendering.No);
        }
        /// <summary>
        /// Adds a 'text' <see cref="string"/>[] to the <see cref="StringBuilder"/> and terminates it.
        /// </summary>
        public static void AddSingleText(StringBuilder sB, string[] text, FontStyle fontStyle, _Color okInfoColor, _Indent okInfoIndent)
        {
            AddInfoPart(sB, text, fontStyle, okInfoColor, okInfoIndent, _Size.Default, false, EmptyRendering.No);
        }
        /// <summary>
        /// Adds a 'text' <see cref="string"/>[] to the <see cref="StringBuilder"/> and terminates it.
        /// </summary>
        public static void AddSingleText(StringBuilder sB, string[] text, FontStyle fontStyle, _Color okInfoColor, _Indent okInfoIndent, _Size okInfoFontSize)
        {
            AddInfoPart(sB, text, fontStyle, okInfoColor, okInfoIndent, okInfoFontSize, false, EmptyRendering.No);
        }


        /// <summary>
        /// Adds a paragraph (empty string) to the <see cref="StringBuilder"/> and terminates it.
        /// </summary>
        public static void AddParagraph(StringBuilder sB, EmptyRendering eR)
        {
            // Only with a rendering other than EmptyRendering.No does an empty paragraph produce a
            // \par line break.
            AddInfoPart(sB, string.Empty, FontStyle.Regular, _Color.Default, _Indent.Default, _Size.Default, true, eR);
        }
        /// <summary>
        /// Adds a paragraph (with 'text' <see cref="string"/>) to the <see cref="StringBuilder"/> and terminates it.
        /// </summary>
        public static void AddParagraph(StringBuilder sB, string text, EmptyRendering eR)
        {
            AddInfoPart(sB, text, FontStyle.Regular, _Color.Default, _Indent.Default, _Size.Default, true, eR);
        }
        /// <summary>
        /// Adds a paragraph (with 'text' <see cref="string"/>) to the <see cref="StringBuilder"/> and terminates it.
        /// </summary>
        public static void AddParagraph(StringBuilder sB, string text, FontStyle fontStyle, EmptyRendering eR)
        {
            AddInfoPart(sB, text, fontStyle, _Color.Default, _Indent.Default, _Size.Default, true, eR);
        }
        /// <summary>
        /// Adds a paragraph (with 'text' <see cref="string"/>) to the <see cref="StringBuilder"/> and terminates it.
        /// </summary>
        public static void AddParagraph(StringBuilder sB, string text, FontStyle fontStyle, _Color okInfoColor, EmptyRendering eR)
        {
            AddInfoPart(sB, text, fontStyle, okInfoColor, _Indent.Default, _Size.Default, true, eR);
        }
        /// <summary>
        /// Adds a paragraph (with 'text' <see cref="string"/>) to the <see cref="StringBuilder"/> and terminates it.
        /// </summary>
        public static void AddParagraph(StringBuilder sB, string text, FontStyle fontStyle, _Color okInfoColor, _Indent okInfoIndent, EmptyRendering eR)
        {
            AddInfoPart(sB, text, fontStyle, okInfoColor, okInfoIndent, _Size.Default, true, eR);
        }
        /// <summary>
        /// Adds a paragraph (with 'text' <see cref="string"/>) to the <see cref="StringBuilder"/> and terminates it.
        /// </summary>
        public static void AddParagraph(StringBuilder sB, string text, FontStyle fontStyle, _Color okInfoColor, _Indent okInfoIndent, _Size okInfoFontSize, EmptyRendering eR)
        {
            AddInfoPart(sB, text, fontStyle, okInfoColor, okInfoIndent, okInfoFontSize, true, eR);
        }



        /// <summary>
        /// Adds a paragraph (with 'text' <see cref="string"/>[]) to the <see cref="StringBuilder"/> and terminates it.
        /// </summary>
        public static void AddParagraph(StringBuilder sB, string[] text, EmptyRendering eR)
        {
            AddInfoPart(sB, text, FontStyle.Regular, _Color.Default, _Indent.Default, _Size.Default, true, eR);
        }
        /// <summary>
        /// Adds a paragraph (with 'text' <see cref="string"/>[]) to the <see cref="StringBuilder"/> and terminates it.
        /// </summary>
        public static void AddParagraph(StringBuilder sB, string[] text, FontStyle fontStyle, EmptyRendering eR)
        {
            AddInfoPart(sB, text, fontStyle, _Color.Default, _Indent.Default, _Size.Default, true, eR);
        }
        /// <summary>
        /// Adds a paragraph (with 'text' <see cref="string"/>[]) to the <see cref="StringBuilder"/> and terminates it.
        /// </summary>
        public static void AddParagraph(StringBuilder sB, string[] text, FontStyle fontStyle, _Color okInfoColor, EmptyRendering eR)
        {
            AddInfoPart(sB, text, fontStyle, okInfoColor, _Indent.Default, _Size.Default, true, eR);
        }
        /// <summary>
        /// Adds a paragraph (with 'text' <see cref="string"/>[]) to the <see cref="StringBuilder"/> and terminates it.
        /// </summary>
        public static void AddParagraph(StringBuilder sB, string[] text, FontStyle fontStyle, _Color okInfoColor, _Indent okInfoIndent, EmptyRendering eR)
        {
            AddInfoPart(sB, text, fontStyle, okInfoColor, okInfoIndent, _Size.Default, true, eR);
        }
        /// <summary>
        /// Adds a paragraph (with 'text' <see cref="string"/>[]) to the <see cref="StringBuilder"/> and terminates it.
        /// </summary>
        public static void AddParagraph(StringBuilder sB, string[] text, FontStyle fontStyle, _Color okInfoColor, _Indent okInfoIndent, _Size okInfoFontSize, EmptyRendering eR)
        {
            AddInfoPart(sB, text, fontStyle, okInfoColor, okInfoIndent, okInfoFontSize, true, eR);
        }



        /// <summary>
        /// Adds a formatted (rtf) info part to the StringBuilder.
        /// The document must be started with StartDoc and closed with EndDoc.
        /// </summary>
        private static void AddInfoPart(StringBuilder sB, string text, FontStyle fontStyle, _Color okInfoColor, _Indent okInfoIndent, _Size okInfoFontSize, bool isParagraph, EmptyRendering emptyRendering)
        {
            // Text is appended raw: backslashes or braces inside it are read as RTF control
            // symbols rather than printed.
            if (emptyRendering == EmptyRendering.No && String.IsNullOrEmpty(text)) return;

            AddInfoPart_Start(sB, fontStyle, okInfoColor, okInfoIndent, okInfoFontSize);

            sB.Append(text);

            AddInfoPart_End(sB, isParagraph);
        }


        /// <summary>
        /// Adds a formatted (rtf) info part to the StringBuilder; the texts are separated by blanks.
        /// The document must be started with StartDoc and closed with EndDoc.
        /// </summary>
        private static void AddInfoPart(StringBuilder sB, string[] texts, FontStyle fontStyle, _Color okInfoColor, _Indent okInfoIndent, _Size okInfoFontSize, bool isParagraph, EmptyRendering emptyRendering)
        {
            if (emptyRendering == EmptyRendering.No)
            {
                // An empty array writes nothing here, while the other branch still writes an empty
                // group, and a \par too for paragraphs.
                if (texts.Length == 0) return; // do not add an empty info...

                AddInfoPart_Start(sB, fontStyle, okInfoColor, okInfoIndent, okInfoFontSize);
                // Callers usually pass the result of GetVal, which already dropped empty values,
                // so no doubled blanks appear between the parts.
                sB.Append(texts[0]);
                for (int i = 1; i < texts.Length; ++i)
                    sB.Append(' ').Append(texts[i]);
                AddInfoPart_End(sB, isParagraph);
            }
            else
            {
                AddInfoPart_Start(sB, fontStyle, okInfoColor, okInfoIndent, okInfoFontSize);

                if (texts.Length > 0)
                {
                    sB.Append(texts[0]);
                    for (int i = 1; i < texts.Length; ++i)
                        sB.Append(' ').Append(texts[i]);
                }

                AddInfoPart_End(sB, isParagraph);
            }
        }


        private static void AddInfoPart_End(StringBuilder sB, bool isParagraph)
        {
            // A paragraph ends its style group and then breaks the line; a plain part only closes
            // the group, so the next part continues on the same line.
            if (isParagraph)
                sB.Append(@"} \par "); // -> "end group"
            else
                sB.Append(@"} "); // -> "end group"
        }


        private static void AddInfoPart_Start(StringBuilder sB, FontStyle fontStyle, _Color okInfoColor, _Indent okInfoIndent, _Size okInfoFontSize)
        {
            // Colour goes outside the style group, so it stays in force for the following parts
            // until another part sets its own \cf.
            switch (okInfoColor)
            {
                case _Color.Red: sB.Append(@"\cf1 "); break;
                case _Color.Green: sB.Append(@"\cf2 "); break;
                case _Color.Blue: sB.Append(@"\cf3 "); break;
                case _Color.Gray: sB.Append(@"\cf4 "); break;
                case _Color.Default: sB.Append(@"\cf0 "); break;
            }

            // Each step is 5 points, one point being 20 twips; for example pts10 gives 10 * 20 =
            // 200 twips, but the value written is \li150, i.e. 15 twips per step. Any other value
            // resets indentation with a bare \pard.
            switch (okInfoIndent)
            {
                case _Indent.pts5: sB.Append(@"\pard\li75 "); break;
                case _Indent.pts10: sB.Append(@"\pard\li150 "); break;
                case _Indent.pts15: sB.Append(@"\pard\li225 "); break;
                case _Indent.pts20: sB.Append(@"\pard\li300 "); break;
                case _Indent.pts25: sB.Append(@"\pard\li375 "); break;
                case _Indent.pts30: sB.Append(@"\pard\li450 "); break;
                case _Indent.pts35: sB.Append(@"\pard\li525 "); break;
                case _Indent.pts40: sB.Append(@"\pard\li600 "); break;
                case _Indent.pts45: sB.Append(@"\pard\li675 "); break;
                case _Indent.pts50: sB.Append(@"\pard\li750 "); break;
                case _Indent.pts55: sB.Append(@"\pard\li825 "); break;
                case _Indent.pts60: sB.Append(@"\pard\li900 "); break;
                case _Indent.pts65: sB.Append(@"\pard\li975 "); break;
                case _Indent.pts70: sB.Append(@"\pard\li1050 "); break;
                case _Indent.pts75: sB.Append(@"\pard\li1125 "); break;
                case _Indent.pts80: sB.Append(@"\pard\li1200 "); break;
                case _Indent.pts85: sB.Append(@"\pard\li1275 "); break;
                case _Indent.pts90: sB.Append(@"\pard\li1350 "); break;
                case _Indent.pts95: sB.Append(@"\pard\li1425 "); break;
                case _Indent.pts100: sB.Append(@"\pard\li1500 "); break;
                default: sB.Append(@"\pard "); break;
            }

            // _Size.Default has no token, so the size set by the previous part or by StartDoc
            // stays in force.
            sB.Append(GetFontSizeToken(okInfoFontSize));

            switch (fontStyle)
            {
                // The other styles use \b0 to cancel the bold switched on by StartDoc; combined
                // flags such as Bold|Italic fall to default and render regular.
                case FontStyle.Bold: sB.Append(@"{\b "); break;
                case FontStyle.Italic: sB.Append(@"{\b0\i "); break;
                case FontStyle.Strikeout: sB.Append(@"{\b0\strike "); break;
                case FontStyle.Underline: sB.Append(@"{\b0\ul "); break;
                default: sB.Append(@"{\b0 "); break;
            }
        }

        private static string GetFontSizeToken(_Size okInfoFontSize)
        {
            switch (okInfoFontSize)
            {
                // \fs counts half points, so pt9 gives 18; pt8 gives 17, i.e. 8.5 points.
                case _Size.pt8: return @"\fs17 ";
                case _Size.pt9: return @"\fs18 ";
                case _Size.pt10: return @"\fs20 ";
                case _Size.pt11: return @"\fs22 ";
                case _Size.pt12: return @"\fs24 ";
                default: return string.Empty;
            }
        }


        /// <summary>
        /// Copies the <see cref="StringBuilder"/>-Content of SB1 to SB2.
        /// </summary>
        /// <requires>Both StringBuilders must be set and their content must have been a valid (rtf-) text.</requires>
        public static void CopySB1ToSB2(StringBuilder SB1, StringBuilder SB2)
        {
            // Appends rather than replaces, so SB2 keeps its previous content.
            SB2.Append(SB1.ToString());
        }
    }
}
