using System.Drawing;
using System.Text;

namespace IxvoTia.Wo5.GUITools
{
    /// <summary>
    /// The call forms of IDH the windows use without an EmptyRendering: such a paragraph is left
    /// out when its text is empty (EmptyRendering.No), like a single text; a paragraph without
    /// any text is an empty line.
    /// </summary>
    public static partial class IDH
    {
        /// <summary>
        /// Set by the windows before they build a document. IDH writes tabs as plain tab
        /// characters and does no auto-tabbing, so neither setting changes its output.
        /// </summary>
        public static bool ShowBoldTabsInRtf { get; set; }

        public static bool HideUnderscoresFromAutoTabbing { get; set; }

        /// <summary>
        /// Adds one tab.
        /// </summary>
        public static StringBuilder Tab(StringBuilder sb)
        {
            return Tab(sb, 1);
        }

        /// <summary>
        /// Adds an empty paragraph, i.e. an empty line.
        /// </summary>
        public static void AddParagraph(StringBuilder sB)
        {
            AddParagraph(sB, EmptyRendering.Show);
        }

        public static void AddParagraph(StringBuilder sB, string text)
        {
            AddParagraph(sB, text, EmptyRendering.No);
        }

        public static void AddParagraph(StringBuilder sB, string text, FontStyle fontStyle)
        {
            AddParagraph(sB, text, fontStyle, EmptyRendering.No);
        }

        public static void AddParagraph(StringBuilder sB, string text, FontStyle fontStyle, _Color okInfoColor)
        {
            AddParagraph(sB, text, fontStyle, okInfoColor, EmptyRendering.No);
        }

        public static void AddParagraph(StringBuilder sB, string text, FontStyle fontStyle, _Color okInfoColor, _Indent okInfoIndent)
        {
            AddParagraph(sB, text, fontStyle, okInfoColor, okInfoIndent, EmptyRendering.No);
        }

        public static void AddParagraph(StringBuilder sB, string text, FontStyle fontStyle, _Color okInfoColor, _Indent okInfoIndent, _Size okInfoFontSize)
        {
            AddParagraph(sB, text, fontStyle, okInfoColor, okInfoIndent, okInfoFontSize, EmptyRendering.No);
        }

        public static void AddParagraph(StringBuilder sB, string[] text)
        {
            AddParagraph(sB, text, EmptyRendering.No);
        }

        public static void AddParagraph(StringBuilder sB, string[] text, FontStyle fontStyle)
        {
            AddParagraph(sB, text, fontStyle, EmptyRendering.No);
        }

        public static void AddParagraph(StringBuilder sB, string[] text, FontStyle fontStyle, _Color okInfoColor)
        {
            AddParagraph(sB, text, fontStyle, okInfoColor, EmptyRendering.No);
        }

        public static void AddParagraph(StringBuilder sB, string[] text, FontStyle fontStyle, _Color okInfoColor, _Indent okInfoIndent)
        {
            AddParagraph(sB, text, fontStyle, okInfoColor, okInfoIndent, EmptyRendering.No);
        }

        public static void AddParagraph(StringBuilder sB, string[] text, FontStyle fontStyle, _Color okInfoColor, _Indent okInfoIndent, _Size okInfoFontSize)
        {
            AddParagraph(sB, text, fontStyle, okInfoColor, okInfoIndent, okInfoFontSize, EmptyRendering.No);
        }
    }
}
