// Stand-in for the Krypton toolkit (IxvoTia.OfficeKit.Krypton.Toolkit): button specifications.
// A ButtonSpec describes a small extra button of a header or an input control; the owning control shows it as a
// plain flat WinForms button and raises Click on it.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace IxvoTia.OfficeKit.Krypton.Toolkit
{
    /// <summary>An extra button of a header or input control.</summary>
    [ToolboxItem(false)]
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public abstract class ButtonSpec : Component
    {
        private string _text = string.Empty;
        private Image _image;
        private bool _visible = true;
        private ButtonEnabled _enabled = ButtonEnabled.Container;
        private ButtonCheckState _checked = ButtonCheckState.NotCheckButton;
        private KryptonCommand _command;
        private readonly ButtonSpecImageStates _imageStates;

        protected ButtonSpec()
        {
            _imageStates = new ButtonSpecImageStates(OnChanged);
            UniqueName = Guid.NewGuid().ToString("N").ToUpperInvariant();
            ExtraText = string.Empty;
            ToolTipTitle = string.Empty;
            ToolTipBody = string.Empty;
            ImageTransparentColor = Color.Empty;
        }

        /// <summary>Raised when the button is clicked.</summary>
        public event EventHandler Click;

        /// <summary>Raised when a shown value changes, so the owner can update the button.</summary>
        internal event EventHandler Changed;

        public string UniqueName { get; set; }

        [DefaultValue("")]
        public string Text
        {
            get { return _text; }
            set { _text = value ?? string.Empty; OnChanged(); }
        }

        /// <summary>
        /// Stored but never drawn: the strip shows only ShownText or a symbol, whereas Krypton
        /// draws ExtraText next to the main text.
        /// </summary>
        [DefaultValue("")]
        public string ExtraText { get; set; }

        public Image Image
        {
            get { return _image; }
            set { _image = value; OnChanged(); }
        }

        public Color ImageTransparentColor { get; set; }

        /// <summary>Images for the button states; the normal one is shown when no Image is set.</summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public ButtonSpecImageStates ImageStates { get { return _imageStates; } }

        /// <summary>Image of the tool tip.</summary>
        public Image ToolTipImage { get; set; }

        [DefaultValue(true)]
        public bool Visible
        {
            get { return _visible; }
            set { _visible = value; OnChanged(); }
        }

        [DefaultValue(ButtonEnabled.Container)]
        public ButtonEnabled Enabled
        {
            get { return _enabled; }
            set { _enabled = value; OnChanged(); }
        }

        /// <summary>NotCheckButton: a push button; Checked/Unchecked: a check button in that state.</summary>
        [DefaultValue(ButtonCheckState.NotCheckButton)]
        public ButtonCheckState Checked
        {
            get { return _checked; }
            set { _checked = value; OnChanged(); }
        }

        [DefaultValue(PaletteButtonSpecStyle.Generic)]
        public PaletteButtonSpecStyle Type { get; set; }

        /// <summary>
        /// Style and Orientation are only stored and nothing here reads them, while Krypton uses
        /// them to pick the palette look and the drawing direction of the button.
        /// </summary>
        [DefaultValue(PaletteButtonStyle.Inherit)]
        public PaletteButtonStyle Style { get; set; }

        [DefaultValue(PaletteButtonOrientation.Inherit)]
        public PaletteButtonOrientation Orientation { get; set; }

        public LabelStyle ToolTipStyle { get; set; }

        [DefaultValue("")]
        public string ToolTipTitle { get; set; }

        [DefaultValue("")]
        public string ToolTipBody { get; set; }

        [DefaultValue(null)]
        public object Tag { get; set; }

        [DefaultValue(null)]
        public KryptonContextMenu KryptonContextMenu { get; set; }

        /// <summary>Command executed on click; gives text, image and Enabled.</summary>
        [DefaultValue(null)]
        public KryptonCommand KryptonCommand
        {
            get { return _command; }
            set
            {
                if (_command != null) _command.PropertyChanged -= Command_PropertyChanged;
                _command = value;
                if (_command != null) _command.PropertyChanged += Command_PropertyChanged;
                OnChanged();
            }
        }

        private void Command_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            OnChanged();
        }

        internal string ShownText
        {
            get { return _command != null && _command.Text.Length > 0 ? _command.Text : _text; }
        }

        internal Image ShownImage
        {
            get { return _command != null && _command.ImageSmall != null ? _command.ImageSmall : _image ?? _imageStates.ImageNormal; }
        }

        internal bool ShownEnabled
        {
            get { return _command != null ? _command.Enabled : _enabled != ButtonEnabled.False; }
        }

        /// <summary>Symbol drawn for the given Type when there is neither text nor image.</summary>
        internal string TypeSymbol
        {
            get
            {
                // Krypton takes the image for Type from its palette; this stub draws a single text
                // character instead, and every type not listed gets the same fallback character.
                switch (Type)
                {
                    case PaletteButtonSpecStyle.Close: return "×";
                    case PaletteButtonSpecStyle.Arrow:
                    case PaletteButtonSpecStyle.Context: return "▾";
                    case PaletteButtonSpecStyle.Next: return "›";
                    case PaletteButtonSpecStyle.Previous:
                    case PaletteButtonSpecStyle.NavigatorBack2: return "‹";
                    default: return "…";
                }
            }
        }

        /// <summary>Raises Click, executes the command and opens the context menu below the given control.</summary>
        internal void PerformClick(Control shownOn)
        {
            OnClick(EventArgs.Empty);
            if (_command != null)
                _command.PerformExecute();
            if (KryptonContextMenu != null && shownOn != null)
                KryptonContextMenu.Show(shownOn.RectangleToScreen(shownOn.ClientRectangle), KryptonContextMenuPositionH.Left, KryptonContextMenuPositionV.Below);
        }

        protected virtual void OnClick(EventArgs e)
        {
            var h = Click;
            if (h != null) h(this, e);
        }

        private void OnChanged()
        {
            var h = Changed;
            if (h != null) h(this, EventArgs.Empty);
        }
    }

    /// <summary>Images of a button specification per state.</summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class ButtonSpecImageStates
    {
        private readonly Action _changed;
        private Image _normal;

        internal ButtonSpecImageStates(Action changed)
        {
            _changed = changed;
        }

        public Image ImageNormal
        {
            get { return _normal; }
            set { _normal = value; _changed(); }
        }

        /// <summary>
        /// These three images are kept but never shown, and setting them does not raise Changed;
        /// Krypton uses them for the pressed, hot and disabled states.
        /// </summary>
        public Image ImagePressed { get; set; }
        public Image ImageTracking { get; set; }
        public Image ImageDisabled { get; set; }
    }

    /// <summary>A button specification for any control.</summary>
    public class ButtonSpecAny : ButtonSpec
    {
    }

    /// <summary>A button specification of a header group (shown in the primary header).</summary>
    public class ButtonSpecHeaderGroup : ButtonSpec
    {
    }

    /// <summary>The button specifications of a control, reachable by UniqueName.</summary>
    public class ButtonSpecCollection<T> : Collection<T> where T : ButtonSpec
    {
        private readonly Action _changed;

        internal ButtonSpecCollection(Action changed)
        {
            _changed = changed;
        }

        /// <summary>The specification with the given UniqueName, or null.</summary>
        public T this[string uniqueName]
        {
            get
            {
                foreach (var spec in this)
                    if (spec.UniqueName == uniqueName)
                        return spec;
                return null;
            }
        }

        public void AddRange(T[] specs)
        {
            foreach (var spec in specs)
                Add(spec);
        }

        protected override void InsertItem(int index, T item)
        {
            base.InsertItem(index, item);
            item.Changed += Item_Changed;
            _changed();
        }

        protected override void RemoveItem(int index)
        {
            this[index].Changed -= Item_Changed;
            base.RemoveItem(index);
            _changed();
        }

        protected override void ClearItems()
        {
            foreach (var spec in this)
                spec.Changed -= Item_Changed;
            base.ClearItems();
            _changed();
        }

        protected override void SetItem(int index, T item)
        {
            this[index].Changed -= Item_Changed;
            base.SetItem(index, item);
            item.Changed += Item_Changed;
            _changed();
        }

        private void Item_Changed(object sender, EventArgs e)
        {
            _changed();
        }
    }

    /// <summary>Shows button specifications as a row of small flat buttons docked in a host control.</summary>
    internal sealed class ButtonSpecStrip<T> where T : ButtonSpec
    {
        private readonly Control _host;
        private readonly DockStyle _dock;
        private readonly List<Button> _buttons = new List<Button>();
        private readonly ToolTip _toolTip = new ToolTip();

        private readonly Action _rebuilt;

        private readonly bool _inInputControl;

        /// <summary>Buttons inside an input control (text box, combo box): symbols are drawn as images to fit its height.</summary>
        internal ButtonSpecStrip(Control inputControl) : this(inputControl, DockStyle.Right, null)
        {
            _inInputControl = true;
        }

        /// <summary>rebuilt is called after the buttons were made again (so the owner can resize).</summary>
        internal ButtonSpecStrip(Control host, DockStyle dock, Action rebuilt)
        {
            _host = host;
            _dock = dock;
            _rebuilt = rebuilt;
            _toolTip.Active = false;
            Specs = new ButtonSpecCollection<T>(Rebuild);
        }

        internal ButtonSpecCollection<T> Specs { get; private set; }

        /// <summary>True: the buttons show their tool tip texts.</summary>
        internal bool AllowToolTips
        {
            get { return _toolTip.Active; }
            set { _toolTip.Active = value; }
        }

        /// <summary>Width of the shown buttons.</summary>
        internal int ShownWidth
        {
            get
            {
                int w = 0;
                foreach (var b in _buttons)
                    if (b.Visible) w += b.Width;
                return w;
            }
        }

        /// <summary>A small image showing the given symbol or short text.</summary>
        private static Image SymbolImage(string text, Color color)
        {
            var bmp = new Bitmap(14, 14);
            using (var g = Graphics.FromImage(bmp))
            using (var font = new Font(Control.DefaultFont.FontFamily, 8f, FontStyle.Bold))
                TextRenderer.DrawText(g, text, font, new Rectangle(0, 0, 14, 14), color,
                    TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.NoPadding);
            return bmp;
        }

        internal void Rebuild()
        {
            foreach (var b in _buttons)
            {
                _host.Controls.Remove(b);
                b.Dispose();
            }
            _buttons.Clear();
            foreach (var spec in Specs)
            {
                var s = spec;
                var b = new Button
                {
                    FlatStyle = FlatStyle.Flat,
                    Dock = _dock,
                    Width = 20,
                    TabStop = false,
                    Visible = s.Visible,
                    Enabled = s.ShownEnabled,
                    Padding = Padding.Empty,
                    Margin = Padding.Empty,
                    BackColor = Color.Transparent,
                    Cursor = Cursors.Default
                };
                b.FlatAppearance.BorderSize = 0;
                string text = s.ShownText.Length > 0 ? s.ShownText : s.TypeSymbol;
                if (s.ShownImage != null)
                    b.Image = s.ShownImage;
                else if (_inInputControl && text.Length <= 2)
                    b.Image = SymbolImage(text, SystemColors.ControlText);
                else
                {
                    b.Text = text;
                    b.Width = TextRenderer.MeasureText(text, b.Font).Width + 8;
                }
                // Tool tips here are a plain WinForms ToolTip joining title and body; ToolTipImage
                // and ToolTipStyle are ignored, while Krypton shows them in its own styled tool
                // tip.
                if (s.ToolTipTitle.Length > 0 || s.ToolTipBody.Length > 0)
                    _toolTip.SetToolTip(b, (s.ToolTipTitle + Environment.NewLine + s.ToolTipBody).Trim());
                if (s.Checked == ButtonCheckState.Checked)
                    b.FlatAppearance.BorderSize = 1;
                b.Click += delegate
                {
                    if (s.Checked != ButtonCheckState.NotCheckButton)
                        s.Checked = s.Checked == ButtonCheckState.Checked ? ButtonCheckState.Unchecked : ButtonCheckState.Checked;
                    s.PerformClick(b);
                };
                _buttons.Add(b);
                _host.Controls.Add(b);
            }
            if (_rebuilt != null)
                _rebuilt();
        }
    }
}
