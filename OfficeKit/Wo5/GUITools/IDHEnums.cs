namespace IxvoTia.Wo5.GUITools
{
    /// <summary>
    /// Text colour of an IDH info part, an entry of the RTF colour table StartDoc writes
    /// (0 automatic, 1 red, 2 green, 3 blue, 4 gray). Other names the callers use share these
    /// values.
    /// </summary>
    public enum _Color
    {
        Default = 0,
        Automatic = Default,
        Black = Default,
        None = Default,
        NoColor = Default,
        Normal = Default,
        Red = 1,
        Color1 = Red,
        Green = 2,
        Blue = 3,
        DarkBlue = Blue,
        Gray = 4,
        Grey = Gray,
        DarkGray = Gray,
        LightGray = Gray,
        Dark = Gray,
        Mid = Gray,
    }

    /// <summary>
    /// Left indent of an IDH info part in steps of 5 points.
    /// </summary>
    public enum _Indent
    {
        Default = 0,
        pts5 = 5,
        pts10 = 10,
        One = pts10,
        pts15 = 15,
        pts20 = 20,
        pts25 = 25,
        pts30 = 30,
        pts35 = 35,
        pts40 = 40,
        pts45 = 45,
        pts50 = 50,
        pts55 = 55,
        pts60 = 60,
        pts65 = 65,
        pts70 = 70,
        pts75 = 75,
        pts80 = 80,
        pts85 = 85,
        pts90 = 90,
        pts95 = 95,
        pts100 = 100,
    }

    /// <summary>
    /// Font size of an IDH info part; Default keeps the size in effect.
    /// </summary>
    public enum _Size
    {
        Default = 0,
        Font = Default,
        Na = Default,
        So = Default,
        A3 = Default,
        A4 = Default,
        DIN5 = Default,
        pt8 = 8,
        Rtf_Smaller = pt8,
        Size2 = pt8,
        pt9 = 9,
        Rtf_Small = pt9,
        pt10 = 10,
        Size10 = pt10,
        Normal = pt10,
        Standard = pt10,
        Medium = pt10,
        pt11 = 11,
        _11 = pt11,
        pt12 = 12,
        Size12 = pt12,
        Gross = pt12,
    }

    /// <summary>
    /// Whether an IDH info part with empty text is written (as an empty part or paragraph) or
    /// left out.
    /// </summary>
    public enum EmptyRendering
    {
        /// <summary>An empty part is left out.</summary>
        No = 0,
        no = No,
        Default = No,
        Normal = No,
        Never = No,
        Hiding = No,
        Skip = No,
        Suppress = No,
        NoEmptyLine = No,
        NoSpace = No,
        Continue = No,
        /// <summary>An empty part is written, giving an empty line for paragraphs.</summary>
        Show = 1,
        yes = Show,
        Always = Show,
        EmptyLine = Show,
        NbsLine = Show,
        AddLineBefore = Show,
        AsSingleEmptyParagraph = Show,
        FtfMinimum = Show,
        Zeilenvorschub = Show,
    }
}
