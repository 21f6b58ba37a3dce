// Stand-in for the Krypton toolkit (IxvoTia.OfficeKit.Krypton.Toolkit): headers and header groups on plain
// WinForms panels and labels. A header shows heading, description, image and its button specifications; a header
// group is a bordered panel with a primary header on top, an optional secondary header below, and an inner panel.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace IxvoTia.OfficeKit.Krypton.Toolkit
{
    /// <summary>Heading, description and image of a header.</summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class HeaderValuesBase
    {
        private readonly Action _changed;
        private string _heading = string.Empty;
        private string _description = string.Empty;
        private Image _image;

        internal HeaderValuesBase(Action changed)
        {
            _changed = changed;
            ImageTransparentColor = Color.Empty;
        }

        public string Heading
        {
            get { return _heading; }
            set { _heading = value ?? string.Empty; _changed(); }
        }

        public string Description
        {
            get { return _description; }
            set { _description = value ?? string.Empty; _changed(); }
        }

        public Image Image
        {
            get { return _image; }
            set { _image = value; _changed(); }
        }

        public Color ImageTransparentColor { get; set; }
    }

    /// <summary>The strip of one header: image, heading, description and button host.</summary>
    internal sealed class HeaderBar : Panel
    {
        private readonly PictureBox _image = new PictureBox { Dock = DockStyle.Left, SizeMode = PictureBoxSizeMode.CenterImage, Width = 0 };
        private readonly Label _heading = new Label { Dock = DockStyle.Left, AutoSize = true, TextAlign = ContentAlignment.MiddleLeft, BackColor = Color.Transparent };
        private readonly Label _description = new Label { Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleRight, BackColor = Color.Transparent, AutoEllipsis = true };

        internal HeaderBar()
        {
            ButtonHost = new Panel { Dock = DockStyle.Right, Width = 0, BackColor = Color.Transparent };
            Controls.Add(_description);
            Controls.Add(ButtonHost);
            Controls.Add(_heading);
            Controls.Add(_image);
            Height = 24;
            Padding = new Padding(3, 1, 3, 1);
            SetStyle(ControlStyles.ResizeRedraw, true);
        }

        internal Panel ButtonHost { get; private set; }

        internal PaletteTriple[] States { get; set; }

        internal bool Primary { get; set; }

        /// <summary>Shows the values and the colours and font of the first state that sets them.</summary>
        internal void Show(HeaderValuesBase values)
        {
            _heading.Text = values.Heading;
            _description.Text = values.Description;
            _image.Image = values.Image;
            _image.Width = values.Image != null ? values.Image.Width + 4 : 0;

            Color fore = Color.Empty;
            Font font = null;
            Padding pad = new Padding(-1);
            foreach (var s in States)
            {
                if (fore.IsEmpty) fore = s.Content.TextColor(Color.Empty);
                if (font == null) font = s.Content.TextFont();
                if (pad.Top < 0 && s.Content.Padding.Top >= 0) pad = s.Content.Padding;
            }
            ForeColor = !fore.IsEmpty ? fore : (Primary ? SystemColors.ActiveCaptionText : SystemColors.ControlText);
            _heading.Font = font ?? (Primary ? new Font(Control.DefaultFont.FontFamily, 9.75f, FontStyle.Bold) : Control.DefaultFont);
            int textHeight = TextRenderer.MeasureText("Ag", _heading.Font).Height;
            int top = pad.Top >= 0 ? pad.Top : 3, bottom = pad.Bottom >= 0 ? pad.Bottom : 3;
            Height = Math.Max(textHeight + top + bottom, 20);
            Invalidate();
        }

        protected override void OnPaintBackground(PaintEventArgs e)
        {
            var backs = new PaletteBack[States.Length];
            for (int i = 0; i < States.Length; i++) backs[i] = States[i].Back;
            if (!PaletteDraw.FillBack(e.Graphics, ClientRectangle, backs))
                using (var b = new SolidBrush(Primary ? SystemColors.ActiveCaption : SystemColors.Control))
                    e.Graphics.FillRectangle(b, ClientRectangle);
            var borders = new PaletteBorder[States.Length];
            for (int i = 0; i < States.Length; i++) borders[i] = States[i].Border;
            PaletteDraw.DrawBorder(e.Graphics, ClientRectangle, borders);
        }
    }

    /// <summary>A header: heading, description, image and button specifications.</summary>
    public class KryptonHeader : Panel, VisualControlBase
    {
        private readonly HeaderBar _bar = new HeaderBar { Dock = DockStyle.Fill, Primary = true };
        private readonly HeaderValuesBase _values;
        private readonly ButtonSpecStrip<ButtonSpecAny> _specs;
        private readonly PaletteTripleRedirect _stateCommon = new PaletteTripleRedirect();
        private readonly PaletteTriple _stateNormal = new PaletteTriple();
        private readonly PaletteTriple _stateDisabled = new PaletteTriple();
        private HeaderStyle _headerStyle;

        public KryptonHeader()
        {
            _values = new HeaderValuesBase(UpdateBar);
            _specs = new ButtonSpecStrip<ButtonSpecAny>(_bar.ButtonHost, DockStyle.Right, UpdateBar);
            PaletteMode = PaletteMode.Global;
            // Only the normal and common states are read, even while the header is disabled.
            // Krypton draws a disabled header from StateDisabled.
            _bar.States = new PaletteTriple[] { _stateNormal, _stateCommon };
            Controls.Add(_bar);
            Height = 26;
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public HeaderValuesBase Values { get { return _values; } }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public ButtonSpecCollection<ButtonSpecAny> ButtonSpecs { get { return _specs.Specs; } }

        [DefaultValue(HeaderStyle.Primary)]
        public HeaderStyle HeaderStyle
        {
            get { return _headerStyle; }
            // Only one thing about the style is kept: whether it is Primary, Form or DockActive.
            // That picks bold caption font and caption colours where no state sets them, so all
            // other styles look alike here. Krypton gives each header style its own palette look.
            set { _headerStyle = value; _bar.Primary = value == HeaderStyle.Primary || value == HeaderStyle.Form || value == HeaderStyle.DockActive; UpdateBar(); }
        }

        /// <summary>
        /// The orientation is only stored, and the header is always laid out left to right. Krypton
        /// turns the header for the other orientations.
        /// </summary>
        [DefaultValue(VisualOrientation.Top)]
        public VisualOrientation Orientation { get; set; }

        [DefaultValue(PaletteMode.Global)]
        public PaletteMode PaletteMode { get; set; }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public PaletteTripleRedirect StateCommon { get { return _stateCommon; } }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public PaletteTriple StateNormal { get { return _stateNormal; } }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public PaletteTriple StateDisabled { get { return _stateDisabled; } }

        public IPalette GetResolvedPalette()
        {
            return KryptonManager.Resolve(PaletteMode, null);
        }

        private void UpdateBar()
        {
            _bar.Show(_values);
            _bar.ButtonHost.Width = _specs.ShownWidth;
        }

        protected override void OnCreateControl()
        {
            UpdateBar();
            base.OnCreateControl();
        }
    }

    /// <summary>A bordered group with a primary and a secondary header and an inner panel for the child controls.</summary>
    public class KryptonHeaderGroup : Panel, VisualControlBase, ISupportInitialize
    {
        private readonly HeaderBar _primary = new HeaderBar { Dock = DockStyle.Top, Primary = true };
        private readonly HeaderBar _secondary = new HeaderBar { Dock = DockStyle.Bottom };
        private readonly KryptonGroupPanel _panel = new KryptonGroupPanel { Dock = DockStyle.Fill };
        private readonly HeaderValuesBase _valuesPrimary;
        private readonly HeaderValuesBase _valuesSecondary;
        private readonly ButtonSpecStrip<ButtonSpecHeaderGroup> _primarySpecs;
        private readonly PaletteHeaderGroupRedirect _stateCommon = new PaletteHeaderGroupRedirect();
        private readonly PaletteHeaderGroup _stateNormal = new PaletteHeaderGroup();
        private readonly PaletteHeaderGroup _stateDisabled = new PaletteHeaderGroup();
        private bool _headerVisiblePrimary = true;
        private bool _headerVisibleSecondary = true;

        public KryptonHeaderGroup()
        {
            _valuesPrimary = new HeaderValuesBase(UpdateHeaders);
            _valuesSecondary = new HeaderValuesBase(UpdateHeaders);
            _primarySpecs = new ButtonSpecStrip<ButtonSpecHeaderGroup>(_primary.ButtonHost, DockStyle.Right, UpdateHeaders);
            // The headers read only the normal and common header states, even while the group is
            // disabled. Krypton uses the disabled header states then.
            _primary.States = new PaletteTriple[] { _stateNormal.HeaderPrimary, _stateCommon.HeaderPrimary };
            _secondary.States = new PaletteTriple[] { _stateNormal.HeaderSecondary, _stateCommon.HeaderSecondary };
            PaletteMode = PaletteMode.Global;
            GroupBackStyle = PaletteBackStyle.ControlClient;
            GroupBorderStyle = PaletteBorderStyle.ControlClient;
            HeaderStylePrimary = HeaderStyle.Primary;
            HeaderStyleSecondary = HeaderStyle.Secondary;
            CollapseTarget = HeaderGroupCollapsedTarget.CollapsedToPrimary;
            _valuesPrimary.Heading = "Heading";
            _valuesPrimary.Description = string.Empty;
            _valuesSecondary.Heading = "Description";
            Padding = new Padding(1);
            SetStyle(ControlStyles.ResizeRedraw, true);
            Controls.Add(_panel);
            Controls.Add(_secondary);
            Controls.Add(_primary);
        }

        /// <summary>Panel holding the child controls.</summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public KryptonGroupPanel Panel { get { return _panel; } }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public HeaderValuesBase ValuesPrimary { get { return _valuesPrimary; } }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public HeaderValuesBase ValuesSecondary { get { return _valuesSecondary; } }

        /// <summary>
        /// The buttons always sit on the primary header. Krypton's header group buttons can be
        /// placed on either header.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public ButtonSpecCollection<ButtonSpecHeaderGroup> ButtonSpecs { get { return _primarySpecs.Specs; } }

        /// <summary>True: the button specifications show their tool tips.</summary>
        [DefaultValue(false)]
        public bool AllowButtonSpecToolTips
        {
            get { return _primarySpecs.AllowToolTips; }
            set { _primarySpecs.AllowToolTips = value; }
        }

        [DefaultValue(true)]
        public bool HeaderVisiblePrimary
        {
            get { return _headerVisiblePrimary; }
            set { _headerVisiblePrimary = value; _primary.Visible = value; }
        }

        [DefaultValue(true)]
        public bool HeaderVisibleSecondary
        {
            get { return _headerVisibleSecondary; }
            set { _headerVisibleSecondary = value; _secondary.Visible = value; }
        }

        [DefaultValue(VisualOrientation.Top)]
        public VisualOrientation HeaderPositionPrimary
        {
            get { return _primary.Dock == DockStyle.Bottom ? VisualOrientation.Bottom : VisualOrientation.Top; }
            // Left and Right give a top header here, whereas Krypton docks a vertical header at
            // that edge.
            set { _primary.Dock = value == VisualOrientation.Bottom ? DockStyle.Bottom : DockStyle.Top; }
        }

        /// <summary>
        /// Both header styles are only stored and change nothing in this stub. Krypton takes each
        /// header's look from its style.
        /// </summary>
        public HeaderStyle HeaderStylePrimary { get; set; }
        public HeaderStyle HeaderStyleSecondary { get; set; }

        /// <summary>
        /// This style and GroupBorderStyle are stored, but painting ignores them and reads only the
        /// state values. Krypton draws the group from these styles.
        /// </summary>
        [DefaultValue(PaletteBackStyle.ControlClient)]
        public PaletteBackStyle GroupBackStyle { get; set; }

        [DefaultValue(PaletteBorderStyle.ControlClient)]
        public PaletteBorderStyle GroupBorderStyle { get; set; }

        /// <summary>
        /// Only stored: nothing in this stub collapses the group. Krypton uses it to choose which
        /// header stays when the group is collapsed.
        /// </summary>
        public HeaderGroupCollapsedTarget CollapseTarget { get; set; }

        [DefaultValue(PaletteMode.Global)]
        public PaletteMode PaletteMode { get; set; }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public PaletteHeaderGroupRedirect StateCommon { get { return _stateCommon; } }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public PaletteHeaderGroup StateNormal { get { return _stateNormal; } }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public PaletteHeaderGroup StateDisabled { get { return _stateDisabled; } }

        public IPalette GetResolvedPalette()
        {
            return KryptonManager.Resolve(PaletteMode, null);
        }

        public virtual void BeginInit()
        {
            SuspendLayout();
        }

        /// <summary>The designer adds the children to the panel before it gives the group its size; Mono anchors them to
        /// the panel as it is then (the group's default size), so children anchored to the bottom or right would move by
        /// the whole growth. The panel takes its place in the sized group and its children are anchored there, at the
        /// bounds the designer gave them.</summary>
        public virtual void EndInit()
        {
            UpdateHeaders();
            var children = new Control[_panel.Controls.Count];
            var bounds = new Rectangle[children.Length];
            for (int i = 0; i < children.Length; i++)
            {
                children[i] = _panel.Controls[i];
                bounds[i] = children[i].Bounds;
            }
            _panel.Bounds = PanelBounds();
            for (int i = 0; i < children.Length; i++)
            {
                children[i].Bounds = bounds[i];
                _panel.LayoutEngine.InitLayout(children[i], BoundsSpecified.All);
            }
            ResumeLayout(true);
        }

        /// <summary>Where the docked panel lies: the group's inside less the shown headers.</summary>
        private Rectangle PanelBounds()
        {
            Rectangle r = DisplayRectangle;
            if (_headerVisiblePrimary)
            {
                if (_primary.Dock == DockStyle.Top)
                    r.Y += _primary.Height;
                r.Height -= _primary.Height;
            }
            if (_headerVisibleSecondary)
                r.Height -= _secondary.Height;
            return r;
        }

        private void UpdateHeaders()
        {
            _primary.Show(_valuesPrimary);
            _secondary.Show(_valuesSecondary);
            _primary.ButtonHost.Width = _primarySpecs.ShownWidth;
        }

        protected override void OnCreateControl()
        {
            UpdateHeaders();
            base.OnCreateControl();
        }

        /// <summary>
        /// The headers and the inner panel follow the group's size at once, also while its layout is suspended
        /// (designer code sizes the group before it places the panel's children), so that the panel's bottom- and
        /// right-anchored children keep their distances to the panel's edges.
        /// </summary>
        protected override void OnSizeChanged(EventArgs e)
        {
            LayoutEngine.Layout(this, new LayoutEventArgs(this, "Bounds"));
            base.OnSizeChanged(e);
        }

        protected override void OnLayout(LayoutEventArgs levent)
        {
            var back = PaletteBack.Pick(Color.Empty, (Enabled ? _stateNormal : _stateDisabled).Back, _stateCommon.Back);
            if (!back.IsEmpty && _panel.StateCommon.Color1.IsEmpty && _panel.StateNormal.Color1.IsEmpty)
                _panel.BackColor = back;
            base.OnLayout(levent);
        }

        protected override void OnPaintBackground(PaintEventArgs e)
        {
            var first = Enabled ? _stateNormal : _stateDisabled;
            if (!PaletteDraw.FillBack(e.Graphics, ClientRectangle, first.Back, _stateCommon.Back))
                base.OnPaintBackground(e);
            var border = new PaletteBorder { Color1 = SystemColors.ControlDark };
            PaletteDraw.DrawBorder(e.Graphics, ClientRectangle, first.Border, _stateCommon.Border, border);
        }
    }
}
