// Stand-in for the Krypton toolkit (IxvoTia.OfficeKit.Krypton.Toolkit): buttons on the plain WinForms Button.
// Values.Text and Values.ExtraText make up the shown text; a KryptonCommand gives text, image and Enabled and is
// executed on click; the drop button raises DropDown and shows its KryptonContextMenu below itself.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace IxvoTia.OfficeKit.Krypton.Toolkit
{
    /// <summary>Texts and image of a button.</summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class ButtonValues
    {
        private readonly Action _changed;
        private string _text = string.Empty;
        private string _extraText = string.Empty;
        private Image _image;

        internal ButtonValues(Action changed)
        {
            _changed = changed;
            ImageTransparentColor = Color.Empty;
        }

        [DefaultValue("")]
        public string Text
        {
            get { return _text; }
            set { _text = value ?? string.Empty; _changed(); }
        }

        [DefaultValue("")]
        public string ExtraText
        {
            get { return _extraText; }
            set { _extraText = value ?? string.Empty; _changed(); }
        }

        public Image Image
        {
            get { return _image; }
            set { _image = value; _changed(); }
        }

        public Color ImageTransparentColor { get; set; }

        internal void SetTextSilently(string text)
        {
            _text = text ?? string.Empty;
        }

        /// <summary>Text as shown: Text and ExtraText on one line each, the empty one left out.</summary>
        internal string Shown
        {
            get
            {
                if (_text.Length == 0) return _extraText;
                if (_extraText.Length == 0) return _text;
                return _text + Environment.NewLine + _extraText;
            }
        }
    }

    /// <summary>Arguments of the drop-down of a drop button: the menu and where it opens.</summary>
    public class ContextPositionMenuArgs : CancelEventArgs
    {
        public ContextPositionMenuArgs(KryptonContextMenu kcm, KryptonContextMenuPositionH positionH, KryptonContextMenuPositionV positionV)
        {
            KryptonContextMenu = kcm;
            PositionH = positionH;
            PositionV = positionV;
        }

        public KryptonContextMenu KryptonContextMenu { get; private set; }
        public KryptonContextMenuPositionH PositionH { get; set; }
        public KryptonContextMenuPositionV PositionV { get; set; }
    }

    /// <summary>A push button.</summary>
    public class KryptonButton : Button, VisualControlBase
    {
        private readonly ButtonValues _values;
        /// <summary>
        /// The state palettes are only held for the designer and for callers. Nothing in this stub
        /// reads them when painting, because the WinForms Button draws the control, whereas
        /// Krypton's button paints each state from these palettes.
        /// </summary>
        private readonly PaletteTripleRedirect _stateCommon = new PaletteTripleRedirect();
        private readonly PaletteTriple _stateNormal = new PaletteTriple();
        private readonly PaletteTriple _stateDisabled = new PaletteTriple();
        private readonly PaletteTriple _stateTracking = new PaletteTriple();
        private readonly PaletteTriple _statePressed = new PaletteTriple();
        private readonly PaletteTriple _overrideFocus = new PaletteTriple();
        private readonly PaletteTriple _overrideDefault = new PaletteTriple();
        private KryptonCommand _command;
        private bool _settingText;

        public KryptonButton()
        {
            _values = new ButtonValues(ValuesChanged);
            UseVisualStyleBackColor = true;
            PaletteMode = PaletteMode.Global;
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public ButtonValues Values { get { return _values; } }

        [DefaultValue(PaletteMode.Global)]
        public PaletteMode PaletteMode { get; set; }

        /// <summary>
        /// ButtonStyle and Orientation are stored but change nothing on screen in this stub, while
        /// Krypton picks the look and the direction of the content from them.
        /// </summary>
        [DefaultValue(ButtonStyle.Standalone)]
        public ButtonStyle ButtonStyle { get; set; }

        [DefaultValue(VisualOrientation.Top)]
        public VisualOrientation Orientation { get; set; }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public PaletteTripleRedirect StateCommon { get { return _stateCommon; } }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public PaletteTriple StateNormal { get { return _stateNormal; } }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public PaletteTriple StateDisabled { get { return _stateDisabled; } }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public PaletteTriple StateTracking { get { return _stateTracking; } }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public PaletteTriple StatePressed { get { return _statePressed; } }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public PaletteTriple OverrideFocus { get { return _overrideFocus; } }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public PaletteTriple OverrideDefault { get { return _overrideDefault; } }

        /// <summary>Menu shown on a right click (the drop-down menu of a drop button).</summary>
        [DefaultValue(null)]
        public KryptonContextMenu KryptonContextMenu { get; set; }

        /// <summary>Command giving text, image and Enabled; executed on click.</summary>
        [DefaultValue(null)]
        public KryptonCommand KryptonCommand
        {
            get { return _command; }
            set
            {
                if (_command == value) return;
                if (_command != null) _command.PropertyChanged -= Command_PropertyChanged;
                _command = value;
                if (_command != null)
                {
                    _command.PropertyChanged += Command_PropertyChanged;
                    TakeFromCommand();
                }
            }
        }

        public IPalette GetResolvedPalette()
        {
            return KryptonManager.Resolve(PaletteMode, null);
        }

        private void Command_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Visible")
                Visible = _command.Visible;
            else
                TakeFromCommand();
        }

        private void TakeFromCommand()
        {
            if (_command.Text.Length > 0 || _command.ExtraText.Length > 0)
            {
                _values.SetTextSilently(_command.Text);
                _values.ExtraText = _command.ExtraText;
            }
            if (_command.ImageSmall != null)
                _values.Image = _command.ImageSmall;
            Enabled = _command.Enabled;
        }

        private void ValuesChanged()
        {
            _settingText = true;
            try
            {
                // a command's texts win over texts the designer puts into the values after it
                base.Text = _command != null && (_command.Text.Length > 0 || _command.ExtraText.Length > 0)
                    ? new ButtonValues(delegate { }) { Text = _command.Text, ExtraText = _command.ExtraText }.Shown
                    : _values.Shown;
                Image = _values.Image;
                if (Image != null)
                {
                    ImageAlign = ContentAlignment.MiddleLeft;
                    TextImageRelation = base.Text.Length > 0 ? TextImageRelation.ImageBeforeText : TextImageRelation.Overlay;
                    if (base.Text.Length == 0) ImageAlign = ContentAlignment.MiddleCenter;
                }
            }
            finally
            {
                _settingText = false;
            }
        }

        protected override void OnTextChanged(EventArgs e)
        {
            // Text set directly becomes the main text of the values.
            if (!_settingText)
                _values.SetTextSilently(base.Text);
            base.OnTextChanged(e);
        }

        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);
            if (_command != null)
                _command.PerformExecute();
        }

        // Mono's theme, which lays out a button's text and image (null under .NET)
        private static readonly object MonoTheme = typeof(Control).Assembly.GetType("System.Windows.Forms.ThemeEngine")?.GetProperty("Current")?.GetValue(null);
        private static readonly System.Reflection.MethodInfo MonoTextLayout = MonoTheme?.GetType().GetMethod("CalculateButtonTextAndImageLayout");

        protected override void OnPaint(PaintEventArgs pevent)
        {
            base.OnPaint(pevent);
            // Mono draws the text with GDI+'s line limit in a text space made at least Font.Height high, and GDI+'s line can
            // be a pixel higher (9.75 pt in a 24 px button): then the first line is drawn here, clipped, as WinForms shows it.
            if (MonoTheme == null || Text.Length == 0) return;
            var layout = new object[] { pevent.Graphics, this, null, null };
            MonoTextLayout.Invoke(MonoTheme, layout);
            var r = (Rectangle)layout[2];
            r.Height = Math.Max(r.Height, Font.Height);
            string line = Text.Split('\n')[0].TrimEnd('\r');
            if (pevent.Graphics.MeasureString(line, Font).Height > r.Height)
                TextRenderer.DrawText(pevent.Graphics, line, Font, r, Enabled ? ForeColor : SystemColors.GrayText,
                    TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.SingleLine);
        }

        protected override void OnMouseUp(MouseEventArgs mevent)
        {
            base.OnMouseUp(mevent);
            if (mevent.Button == MouseButtons.Right && KryptonContextMenu != null && !(this is KryptonDropButton))
                KryptonContextMenu.Show(PointToScreen(mevent.Location));
        }
    }

    /// <summary>A button that opens a context menu below itself, raising DropDown first.</summary>
    public class KryptonDropButton : KryptonButton
    {
        public KryptonDropButton()
        {
            Splitter = true;
            ContextMenuPositionH = KryptonContextMenuPositionH.Left;
            ContextMenuPositionV = KryptonContextMenuPositionV.Below;
        }

        /// <summary>Raised before the menu opens; the handler may fill or cancel it.</summary>
        public event EventHandler<ContextPositionMenuArgs> DropDown;

        /// <summary>True: a click on the right part opens the menu, elsewhere it clicks. False: every click opens the menu.</summary>
        [DefaultValue(true)]
        public bool Splitter { get; set; }

        [DefaultValue(KryptonContextMenuPositionH.Left)]
        public KryptonContextMenuPositionH ContextMenuPositionH { get; set; }

        [DefaultValue(KryptonContextMenuPositionV.Below)]
        public KryptonContextMenuPositionV ContextMenuPositionV { get; set; }

        private const int DropWidth = 16;

        protected override void OnPaint(PaintEventArgs pevent)
        {
            base.OnPaint(pevent);
            // Drop-down arrow at the right edge.
            int x = Width - DropWidth / 2 - 4, y = Height / 2;
            var arrow = new[] { new Point(x - 3, y - 1), new Point(x + 4, y - 1), new Point(x, y + 3) };
            using (var b = new SolidBrush(Enabled ? ForeColor : SystemColors.GrayText))
                pevent.Graphics.FillPolygon(b, arrow);
            if (Splitter)
                using (var p = new Pen(SystemColors.ControlDark))
                    pevent.Graphics.DrawLine(p, Width - DropWidth - 2, 4, Width - DropWidth - 2, Height - 5);
        }

        private bool _dropClick;

        protected override void OnMouseUp(MouseEventArgs mevent)
        {
            _dropClick = !Splitter || mevent.X >= Width - DropWidth - 2;
            base.OnMouseUp(mevent);
        }

        protected override void OnClick(EventArgs e)
        {
            if (_dropClick)
            {
                _dropClick = false;
                ShowDropDown();
                return;
            }
            base.OnClick(e);
        }

        protected override void OnKeyDown(KeyEventArgs kevent)
        {
            if (kevent.KeyCode == Keys.Down && kevent.Alt)
            {
                ShowDropDown();
                kevent.Handled = true;
                return;
            }
            base.OnKeyDown(kevent);
        }

        /// <summary>Raises DropDown and shows the menu unless cancelled.</summary>
        protected virtual void ShowDropDown()
        {
            var args = new ContextPositionMenuArgs(KryptonContextMenu, ContextMenuPositionH, ContextMenuPositionV);
            var h = DropDown;
            if (h != null)
                h(this, args);
            if (!args.Cancel && args.KryptonContextMenu != null)
                args.KryptonContextMenu.Show(RectangleToScreen(ClientRectangle), args.PositionH, args.PositionV);
        }
    }

    /// <summary>A button that stays pressed while Checked.</summary>
    public class KryptonCheckButton : KryptonButton
    {
        private bool _checked;

        public event EventHandler CheckedChanged;

        [DefaultValue(false)]
        public bool Checked
        {
            get { return _checked; }
            set
            {
                if (_checked == value) return;
                _checked = value;
                // Checked is shown by switching the Button to flat style with a dark back colour,
                // and back to standard. Krypton instead paints its checked palette states. Here
                // any FlatStyle, BackColor or UseVisualStyleBackColor a caller set is overwritten
                // on every change of Checked.
                FlatStyle = value ? FlatStyle.Flat : FlatStyle.Standard;
                BackColor = value ? SystemColors.ControlDark : SystemColors.Control;
                UseVisualStyleBackColor = !value;
                var h = CheckedChanged;
                if (h != null) h(this, EventArgs.Empty);
            }
        }

        protected override void OnClick(EventArgs e)
        {
            Checked = !Checked;
            base.OnClick(e);
        }
    }
}
