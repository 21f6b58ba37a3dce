// Stand-in for the Krypton toolkit (IxvoTia.OfficeKit.Krypton.Toolkit): panels, groups, border edges and labels
// on plain WinForms panels and labels. Back colours set in the states are painted; the rest draws as WinForms does.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace IxvoTia.OfficeKit.Krypton.Toolkit
{
    /// <summary>Paints backgrounds and borders from palette values.</summary>
    internal static class PaletteDraw
    {
        /// <summary>Fills the rectangle with the first set back values (Color1, and Color2 for gradient styles).</summary>
        internal static bool FillBack(Graphics g, Rectangle r, params PaletteBack[] values)
        {
            if (r.Width <= 0 || r.Height <= 0) return false;
            foreach (var v in values)
            {
                if (v == null || v.Color1.IsEmpty) continue;
                if (!v.Color2.IsEmpty && v.ColorStyle != PaletteColorStyle.Solid && v.ColorStyle != PaletteColorStyle.Inherit)
                {
                    float angle = v.ColorAngle >= 0 ? v.ColorAngle : 90f;
                    using (var b = new LinearGradientBrush(r, v.Color1, v.Color2, angle))
                        g.FillRectangle(b, r);
                }
                else
                {
                    using (var b = new SolidBrush(v.Color1))
                        g.FillRectangle(b, r);
                }
                return true;
            }
            return false;
        }

        /// <summary>Draws the sides of the first set border values that have a colour.</summary>
        internal static void DrawBorder(Graphics g, Rectangle r, params PaletteBorder[] values)
        {
            PaletteDrawBorders sides = PaletteDrawBorders.Inherit;
            Color color = Color.Empty;
            int width = -1;
            foreach (var v in values)
            {
                if (v == null) continue;
                if (sides == PaletteDrawBorders.Inherit && v.DrawBorders != PaletteDrawBorders.Inherit) sides = v.DrawBorders;
                if (color.IsEmpty && !v.Color1.IsEmpty) color = v.Color1;
                if (width < 0 && v.Width >= 0) width = v.Width;
                if (v.Draw == InheritBool.False) return;
            }
            if (color.IsEmpty || sides == PaletteDrawBorders.None) return;
            if (sides == PaletteDrawBorders.Inherit) sides = PaletteDrawBorders.All;
            if (width < 0) width = 1;
            if (width == 0) return;
            using (var b = new SolidBrush(color))
            {
                if ((sides & PaletteDrawBorders.Top) != 0) g.FillRectangle(b, r.Left, r.Top, r.Width, width);
                if ((sides & PaletteDrawBorders.Bottom) != 0) g.FillRectangle(b, r.Left, r.Bottom - width, r.Width, width);
                if ((sides & PaletteDrawBorders.Left) != 0) g.FillRectangle(b, r.Left, r.Top, width, r.Height);
                if ((sides & PaletteDrawBorders.Right) != 0) g.FillRectangle(b, r.Right - width, r.Top, width, r.Height);
            }
        }
    }

    /// <summary>A panel with palette back colours.</summary>
    public class KryptonPanel : Panel, VisualControlBase, ISupportInitialize
    {
        private readonly PaletteBack _stateCommon = new PaletteBack();
        private readonly PaletteBack _stateNormal = new PaletteBack();
        private readonly PaletteBack _stateDisabled = new PaletteBack();

        public KryptonPanel()
        {
            PaletteMode = PaletteMode.Global;
            SetStyle(ControlStyles.ResizeRedraw | ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint, true);
        }

        /// <summary>
        /// PanelBackStyle is only stored here, and painting reads just the state values. The
        /// library uses this style to pick the palette background.
        /// </summary>
        [DefaultValue(PaletteBackStyle.PanelClient)]
        public PaletteBackStyle PanelBackStyle { get; set; }

        [DefaultValue(PaletteMode.Global)]
        public PaletteMode PaletteMode { get; set; }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public PaletteBack StateCommon { get { return _stateCommon; } }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public PaletteBack StateNormal { get { return _stateNormal; } }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public PaletteBack StateDisabled { get { return _stateDisabled; } }

        public IPalette GetResolvedPalette()
        {
            // Only PaletteMode is passed, with null in place of a custom palette, so the control
            // has no palette of its own to resolve.
            return KryptonManager.Resolve(PaletteMode, null);
        }

        public void BeginInit()
        {
            SuspendLayout();
        }

        public void EndInit()
        {
            ResumeLayout(true);
        }

        protected override void OnPaintBackground(PaintEventArgs e)
        {
            var first = Enabled ? _stateNormal : _stateDisabled;
            if (!PaletteDraw.FillBack(e.Graphics, ClientRectangle, first, _stateCommon))
                base.OnPaintBackground(e);
        }
    }

    /// <summary>The inner panel of a group.</summary>
    [ToolboxItem(false)]
    public class KryptonGroupPanel : KryptonPanel
    {
    }

    /// <summary>A bordered group with an inner panel for the child controls.</summary>
    public class KryptonGroup : Panel, VisualControlBase, ISupportInitialize
    {
        private readonly KryptonGroupPanel _panel = new KryptonGroupPanel();
        private readonly PaletteDoubleRedirect _stateCommon = new PaletteDoubleRedirect();
        private readonly PaletteDouble _stateNormal = new PaletteDouble();
        private readonly PaletteDouble _stateDisabled = new PaletteDouble();

        public KryptonGroup()
        {
            PaletteMode = PaletteMode.Global;
            GroupBackStyle = PaletteBackStyle.ControlClient;
            GroupBorderStyle = PaletteBorderStyle.ControlClient;
            SetStyle(ControlStyles.ResizeRedraw, true);
            _panel.Dock = DockStyle.Fill;
            Padding = new Padding(1);
            Controls.Add(_panel);
        }

        /// <summary>Panel holding the child controls.</summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public KryptonGroupPanel Panel { get { return _panel; } }

        /// <summary>
        /// GroupBackStyle and GroupBorderStyle are only stored here. The back and border come from
        /// the state values, or else from the default one-pixel ControlDark border, instead of from
        /// palette styles as in the library.
        /// </summary>
        [DefaultValue(PaletteBackStyle.ControlClient)]
        public PaletteBackStyle GroupBackStyle { get; set; }

        [DefaultValue(PaletteBorderStyle.ControlClient)]
        public PaletteBorderStyle GroupBorderStyle { get; set; }

        [DefaultValue(PaletteMode.Global)]
        public PaletteMode PaletteMode { get; set; }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public PaletteDoubleRedirect StateCommon { get { return _stateCommon; } }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public PaletteDouble StateNormal { get { return _stateNormal; } }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public PaletteDouble StateDisabled { get { return _stateDisabled; } }

        public IPalette GetResolvedPalette()
        {
            return KryptonManager.Resolve(PaletteMode, null);
        }

        public void BeginInit()
        {
            SuspendLayout();
        }

        public void EndInit()
        {
            ResumeLayout(true);
        }

        protected override void OnPaintBackground(PaintEventArgs e)
        {
            var first = Enabled ? _stateNormal : _stateDisabled;
            if (!PaletteDraw.FillBack(e.Graphics, ClientRectangle, first.Back, _stateCommon.Back))
                base.OnPaintBackground(e);
            var border = new PaletteBorder { Color1 = SystemColors.ControlDark };
            PaletteDraw.DrawBorder(e.Graphics, ClientRectangle, first.Border, _stateCommon.Border, border);
        }

        /// <summary>The inner panel follows the group's size at once, as in the header group.</summary>
        protected override void OnSizeChanged(EventArgs e)
        {
            LayoutEngine.Layout(this, new LayoutEventArgs(this, "Bounds"));
            base.OnSizeChanged(e);
        }

        protected override void OnLayout(LayoutEventArgs levent)
        {
            // Inner panel paints its own back: let it show the group's back colour.
            if (_panel.StateCommon.Color1.IsEmpty && _panel.StateNormal.Color1.IsEmpty)
            {
                var back = PaletteBack.Pick(Color.Empty, (Enabled ? _stateNormal : _stateDisabled).Back, _stateCommon.Back);
                if (!back.IsEmpty) _panel.BackColor = back;
            }
            base.OnLayout(levent);
        }
    }

    /// <summary>A thin line drawn in the border colour.</summary>
    public class KryptonBorderEdge : Control, VisualControlBase
    {
        private readonly PaletteBorder _stateCommon = new PaletteBorder();
        private readonly PaletteBorder _stateNormal = new PaletteBorder();
        private readonly PaletteBorder _stateDisabled = new PaletteBorder();

        public KryptonBorderEdge()
        {
            PaletteMode = PaletteMode.Global;
            SetStyle(ControlStyles.ResizeRedraw, true);
            SetStyle(ControlStyles.Selectable, false);
            TabStop = false;
        }

        /// <summary>
        /// Orientation and BorderStyle are stored but never read. OnPaint fills the whole client
        /// area, so the line's thickness is the control's own height or width.
        /// </summary>
        [DefaultValue(Orientation.Horizontal)]
        public Orientation Orientation { get; set; }

        [DefaultValue(PaletteBorderStyle.ControlClient)]
        public PaletteBorderStyle BorderStyle { get; set; }

        [DefaultValue(PaletteMode.Global)]
        public PaletteMode PaletteMode { get; set; }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public PaletteBorder StateCommon { get { return _stateCommon; } }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public PaletteBorder StateNormal { get { return _stateNormal; } }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public PaletteBorder StateDisabled { get { return _stateDisabled; } }

        public IPalette GetResolvedPalette()
        {
            return KryptonManager.Resolve(PaletteMode, null);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            var first = Enabled ? _stateNormal : _stateDisabled;
            var color = PaletteBack.Pick(SystemColors.ControlDark, first, _stateCommon);
            using (var b = new SolidBrush(color))
                e.Graphics.FillRectangle(b, ClientRectangle);
            base.OnPaint(e);
        }
    }

    /// <summary>A label showing Values.Text (and Values.ExtraText after it).</summary>
    public class KryptonLabel : Label, VisualControlBase
    {
        private readonly ButtonValues _values;
        private readonly PaletteContent _stateCommon = new PaletteContent();
        private readonly PaletteContent _stateNormal = new PaletteContent();
        private readonly PaletteContent _stateDisabled = new PaletteContent();
        private bool _settingText;

        public KryptonLabel()
        {
            _values = new ButtonValues(ValuesChanged);
            PaletteMode = PaletteMode.Global;
            AutoSize = true;
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public ButtonValues Values { get { return _values; } }

        /// <summary>
        /// LabelStyle and Orientation are stored but never read, so text is neither restyled nor
        /// rotated as the library would do.
        /// </summary>
        [DefaultValue(LabelStyle.NormalControl)]
        public LabelStyle LabelStyle { get; set; }

        [DefaultValue(PaletteMode.Global)]
        public PaletteMode PaletteMode { get; set; }

        [DefaultValue(VisualOrientation.Top)]
        public VisualOrientation Orientation { get; set; }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public PaletteContent StateCommon { get { return _stateCommon; } }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public PaletteContent StateNormal { get { return _stateNormal; } }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public PaletteContent StateDisabled { get { return _stateDisabled; } }

        public IPalette GetResolvedPalette()
        {
            return KryptonManager.Resolve(PaletteMode, null);
        }

        private void ValuesChanged()
        {
            _settingText = true;
            try
            {
                // Text and ExtraText are joined with one space into a single WinForms string, so
                // "Name" and "(required)" show as "Name (required)". The library draws them as
                // separate content instead.
                base.Text = _values.ExtraText.Length == 0 ? _values.Text
                    : _values.Text.Length == 0 ? _values.ExtraText : _values.Text + " " + _values.ExtraText;
                Image = _values.Image;
            }
            finally
            {
                _settingText = false;
            }
        }

        protected override void OnTextChanged(EventArgs e)
        {
            if (!_settingText)
                _values.SetTextSilently(base.Text);
            base.OnTextChanged(e);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            ApplyPalette();
            base.OnPaint(e);
        }

        /// <summary>Takes text colour, font and alignment set in the states.</summary>
        private void ApplyPalette()
        {
            var first = Enabled ? _stateNormal : _stateDisabled;
            var color = first.TextColor(_stateCommon.TextColor(Color.Empty));
            if (!color.IsEmpty && ForeColor != color) ForeColor = color;
            var font = first.TextFont() ?? _stateCommon.TextFont();
            if (font != null && !font.Equals(Font)) Font = font;
        }

        protected override void OnCreateControl()
        {
            ApplyPalette();
            base.OnCreateControl();
        }
    }

    /// <summary>A label that raises LinkClicked when clicked.</summary>
    public class KryptonLinkLabel : KryptonLabel
    {
        public KryptonLinkLabel()
        {
            Cursor = Cursors.Hand;
            ForeColor = SystemColors.HotTrack;
        }

        public event EventHandler LinkClicked;

        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);
            var h = LinkClicked;
            if (h != null) h(this, EventArgs.Empty);
        }

        protected override void OnMouseEnter(EventArgs e)
        {
            Font = new Font(Font, Font.Style | FontStyle.Underline);
            base.OnMouseEnter(e);
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            Font = new Font(Font, Font.Style & ~FontStyle.Underline);
            base.OnMouseLeave(e);
        }
    }
}
