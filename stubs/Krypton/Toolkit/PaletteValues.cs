// Stand-in for the Krypton toolkit (IxvoTia.OfficeKit.Krypton.Toolkit): palette value holders.
// Plain property holders for the colours, borders and texts the callers set; the controls of this stand-in read
// a few of them (back colour, text colour, font) and otherwise draw as ordinary WinForms controls.
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace IxvoTia.OfficeKit.Krypton.Toolkit
{
    /// <summary>Background values.</summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class PaletteBack
    {
        public PaletteBack()
        {
            Color1 = Color.Empty;
            Color2 = Color.Empty;
            ColorAngle = -1f;
        }

        public Color Color1 { get; set; }
        public Color Color2 { get; set; }
        public PaletteColorStyle ColorStyle { get; set; }
        public float ColorAngle { get; set; }
        public Image Image { get; set; }
        public PaletteImageStyle ImageStyle { get; set; }
        public InheritBool Draw { get; set; }
        public PaletteGraphicsHint GraphicsHint { get; set; }

        /// <summary>First set colour of the given values, else the fallback.</summary>
        internal static Color Pick(Color fallback, params PaletteBack[] values)
        {
            foreach (var v in values)
                if (v != null && !v.Color1.IsEmpty)
                    return v.Color1;
            return fallback;
        }
    }

    /// <summary>Border values.</summary>
    public class PaletteBorder : PaletteBack
    {
        public PaletteBorder()
        {
            DrawBorders = PaletteDrawBorders.Inherit;
            Width = -1;
            Rounding = -1;
        }

        public PaletteDrawBorders DrawBorders { get; set; }
        public int Width { get; set; }
        public int Rounding { get; set; }
    }

    /// <summary>Values of one text of a content (short or long text).</summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class PaletteContentText
    {
        public PaletteContentText()
        {
            Color1 = Color.Empty;
            Color2 = Color.Empty;
        }

        public Color Color1 { get; set; }
        public Color Color2 { get; set; }
        public PaletteColorStyle ColorStyle { get; set; }
        public Font Font { get; set; }
        public PaletteRelativeAlign TextH { get; set; }
        public PaletteRelativeAlign TextV { get; set; }
        public PaletteTextTrim Trim { get; set; }
        public PaletteImageStyle ImageStyle { get; set; }
        public InheritBool MultiLine { get; set; }
        public PaletteRelativeAlign MultiLineH { get; set; }
    }

    /// <summary>Image placement of a content.</summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class PaletteContentImage
    {
        public PaletteRelativeAlign ImageH { get; set; }
    }

    /// <summary>Content values: texts, image placement, padding; Color1/Font for the text of input controls.</summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class PaletteContent
    {
        private readonly PaletteContentText _shortText = new PaletteContentText();
        private readonly PaletteContentText _longText = new PaletteContentText();
        private readonly PaletteContentImage _image = new PaletteContentImage();

        public PaletteContent()
        {
            Padding = new Padding(-1);
            Color1 = Color.Empty;
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public PaletteContentText ShortText { get { return _shortText; } }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public PaletteContentText LongText { get { return _longText; } }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public PaletteContentImage Image { get { return _image; } }
        public Padding Padding { get; set; }
        public Color Color1 { get; set; }
        public Font Font { get; set; }

        /// <summary>Text colour set here (input colour first, then short text), else the fallback.</summary>
        internal Color TextColor(Color fallback)
        {
            if (!Color1.IsEmpty) return Color1;
            if (!_shortText.Color1.IsEmpty) return _shortText.Color1;
            return fallback;
        }

        /// <summary>Font set here (input font first, then short text), else null.</summary>
        internal Font TextFont()
        {
            return Font ?? _shortText.Font;
        }
    }

    /// <summary>Back and border.</summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class PaletteDouble
    {
        private readonly PaletteBack _back = new PaletteBack();
        private readonly PaletteBorder _border = new PaletteBorder();

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public PaletteBack Back { get { return _back; } }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public PaletteBorder Border { get { return _border; } }
    }

    /// <summary>Back and border of the common state.</summary>
    public class PaletteDoubleRedirect : PaletteDouble
    {
    }

    /// <summary>Back, border and content.</summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class PaletteTriple
    {
        private readonly PaletteBack _back = new PaletteBack();
        private readonly PaletteBorder _border = new PaletteBorder();
        private readonly PaletteContent _content = new PaletteContent();

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public PaletteBack Back { get { return _back; } }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public PaletteBorder Border { get { return _border; } }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public PaletteContent Content { get { return _content; } }
    }

    /// <summary>Back, border and content of the common state.</summary>
    public class PaletteTripleRedirect : PaletteTriple
    {
    }

    /// <summary>States of a header group: group back/border and the two headers.</summary>
    public class PaletteHeaderGroup : PaletteDouble
    {
        private readonly PaletteTriple _primary = new PaletteTriple();
        private readonly PaletteTriple _secondary = new PaletteTriple();

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public PaletteTriple HeaderPrimary { get { return _primary; } }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public PaletteTriple HeaderSecondary { get { return _secondary; } }
    }

    /// <summary>Common state of a header group.</summary>
    public class PaletteHeaderGroupRedirect : PaletteDoubleRedirect
    {
        private readonly PaletteTripleRedirect _primary = new PaletteTripleRedirect();
        private readonly PaletteTripleRedirect _secondary = new PaletteTripleRedirect();

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public PaletteTripleRedirect HeaderPrimary { get { return _primary; } }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public PaletteTripleRedirect HeaderSecondary { get { return _secondary; } }
    }
}
