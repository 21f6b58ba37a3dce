// Stand-in for the Krypton toolkit (IxvoTia.OfficeKit.Krypton.Toolkit): input controls on the plain WinForms
// TextBox, ComboBox, NumericUpDown, RichTextBox, ListBox, CheckedListBox, CheckBox and RadioButton.
// Back colour, text colour and font set in the states are taken over (StateActive while focused); button
// specifications show as small flat buttons at the right edge.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace IxvoTia.OfficeKit.Krypton.Toolkit
{
    /// <summary>Applies the state values of an input control to its WinForms colours and font.</summary>
    internal sealed class InputStates
    {
        private readonly Control _control;
        private Color _defaultBack = Color.Empty;
        private Color _defaultFore = Color.Empty;
        private Font _defaultFont;
        private bool _applying;

        internal InputStates(Control control)
        {
            _control = control;
        }

        /// <summary>Takes the first back colour, text colour and font set in the given states.</summary>
        internal void Apply(PaletteBack[] backs, PaletteContent[] contents)
        {
            if (_applying) return;
            _applying = true;
            try
            {
                if (_defaultFont == null)
                {
                    _defaultBack = _control.BackColor;
                    _defaultFore = _control.ForeColor;
                    _defaultFont = _control.Font;
                }
                var back = PaletteBack.Pick(_defaultBack, backs);
                if (_control.BackColor != back) _control.BackColor = back;
                Color fore = Color.Empty;
                Font font = null;
                foreach (var c in contents)
                {
                    if (c == null) continue;
                    if (fore.IsEmpty) fore = c.TextColor(Color.Empty);
                    if (font == null) font = c.TextFont();
                }
                if (fore.IsEmpty) fore = _defaultFore;
                if (_control.ForeColor != fore) _control.ForeColor = fore;
                if (font == null) font = _defaultFont;
                if (!font.Equals(_control.Font)) _control.Font = font;
            }
            finally
            {
                _applying = false;
            }
        }
    }

    /// <summary>States of a list: back, border and the items.</summary>
    public class PaletteListStateRedirect : PaletteDoubleRedirect
    {
        private readonly PaletteTriple _item = new PaletteTriple();

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public PaletteTriple Item { get { return _item; } }
    }

    /// <summary>A state of a list: back, border and the items.</summary>
    public class PaletteListState : PaletteDouble
    {
        private readonly PaletteTriple _item = new PaletteTriple();

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public PaletteTriple Item { get { return _item; } }
    }

    /// <summary>States of a combo box: the box and the drop-down items.</summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class PaletteComboBoxStates
    {
        private readonly PaletteTriple _comboBox = new PaletteTriple();
        private readonly PaletteTriple _item = new PaletteTriple();

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public PaletteTriple ComboBox { get { return _comboBox; } }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public PaletteTriple Item { get { return _item; } }
    }

    /// <summary>A text box.</summary>
    public class KryptonTextBox : TextBox, VisualControlBase
    {
        private readonly InputStates _apply;
        private readonly ButtonSpecStrip<ButtonSpecAny> _specs;
        private readonly PaletteTripleRedirect _stateCommon = new PaletteTripleRedirect();
        private readonly PaletteTriple _stateNormal = new PaletteTriple();
        private readonly PaletteTriple _stateActive = new PaletteTriple();
        private readonly PaletteTriple _stateDisabled = new PaletteTriple();

        public KryptonTextBox()
        {
            _apply = new InputStates(this);
            _specs = new ButtonSpecStrip<ButtonSpecAny>(this);
            PaletteMode = PaletteMode.Global;
        }

        /// <summary>
        /// As in WinForms, null is taken as the empty text: Mono's box raised TextChanged for null over an empty text, so a
        /// binding's empty value counted as typed (019 OKMaskSearch's customer number, then saved empty).
        /// </summary>
        public override string Text
        {
            get { return base.Text; }
            set { base.Text = value ?? string.Empty; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public ButtonSpecCollection<ButtonSpecAny> ButtonSpecs { get { return _specs.Specs; } }

        /// <summary>True: the button specifications show their tool tips.</summary>
        [DefaultValue(false)]
        public bool AllowButtonSpecToolTips
        {
            get { return _specs.AllowToolTips; }
            set { _specs.AllowToolTips = value; }
        }

        /// <summary>
        /// Only stored. Krypton takes the box's look from the input control style, while here it
        /// changes nothing.
        /// </summary>
        [DefaultValue(InputControlStyle.Standalone)]
        public InputControlStyle InputControlStyle { get; set; }

        [DefaultValue(PaletteMode.Global)]
        public PaletteMode PaletteMode { get; set; }

        [DefaultValue(false)]
        public bool AlwaysActive { get; set; }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public PaletteTripleRedirect StateCommon { get { return _stateCommon; } }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public PaletteTriple StateNormal { get { return _stateNormal; } }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public PaletteTriple StateActive { get { return _stateActive; } }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public PaletteTriple StateDisabled { get { return _stateDisabled; } }

        /// <summary>
        /// The WinForms TextBox itself. Subclasses that override Cursor pass the value on to TextBox, as
        /// they would to the toolkit's inner box; since the control is the box here, the lookup right after
        /// a Cursor change hands out an unused box instead, so that hand-on does not recurse.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public TextBox TextBox
        {
            get
            {
                if (!_cursorJustSet) return this;
                _cursorJustSet = false;
                return _cursorSink ?? (_cursorSink = new TextBox());
            }
        }

        private bool _cursorJustSet;
        private TextBox _cursorSink;

        public override Cursor Cursor
        {
            get { return base.Cursor; }
            set
            {
                base.Cursor = value;
                _cursorJustSet = true;
            }
        }

        /// <summary>True while the control draws in its active state (focused).</summary>
        [Browsable(false)]
        public bool IsActive { get { return _entered || Focused || AlwaysActive; } }

        public IPalette GetResolvedPalette()
        {
            return KryptonManager.Resolve(PaletteMode, null);
        }

        /// <summary>Takes the colours and font of the current state.</summary>
        protected void ApplyStates()
        {
            var state = !Enabled ? _stateDisabled : IsActive ? _stateActive : _stateNormal;
            _apply.Apply(new PaletteBack[] { state.Back, _stateCommon.Back }, new PaletteContent[] { state.Content, _stateCommon.Content });
        }

        protected override void OnCreateControl()
        {
            base.OnCreateControl();
            ApplyStates();
        }

        private bool _entered;

        protected override void OnEnter(EventArgs e)
        {
            _entered = true;
            base.OnEnter(e);
            ApplyStates();
        }

        protected override void OnLeave(EventArgs e)
        {
            _entered = false;
            base.OnLeave(e);
            ApplyStates();
        }

        protected override void OnEnabledChanged(EventArgs e)
        {
            base.OnEnabledChanged(e);
            ApplyStates();
        }
    }

    /// <summary>A rich text box.</summary>
    public class KryptonRichTextBox : RichTextBox, VisualControlBase
    {
        private readonly InputStates _apply;
        private readonly PaletteTripleRedirect _stateCommon = new PaletteTripleRedirect();
        private readonly PaletteTriple _stateNormal = new PaletteTriple();
        private readonly PaletteTriple _stateActive = new PaletteTriple();
        private readonly PaletteTriple _stateDisabled = new PaletteTriple();

        static KryptonRichTextBox()
        {
            // Mono's text layout (Line.RecalculateLine) decides by the font of a line's first tag whether
            // the font is in its static kerning table, but can drop an empty first tag while it wraps
            // (RTF with several fonts) and then adds the next tag's font, which may be there already
            // ("Item has already been added"). Where that table exists, a repeated entry is taken once.
            var kerning = typeof(RichTextBox).Assembly.GetType("System.Windows.Forms.Line")?.GetField("kerning_fonts",
                System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic);
            if (kerning != null && kerning.FieldType == typeof(System.Collections.Hashtable))
                kerning.SetValue(null, new KerningFonts((System.Collections.Hashtable)kerning.GetValue(null)));
        }

        private sealed class KerningFonts : System.Collections.Hashtable
        {
            internal KerningFonts(System.Collections.IDictionary known) : base(known ?? new System.Collections.Hashtable()) { }
            public override void Add(object key, object value) { this[key] = value; }
        }

        /// <summary>
        /// The content as RTF. Windows reads a set RTF text in the ANSI code page, Mono as ASCII (umlauts
        /// become '?'): characters above 127 are handed on as hex escapes of the code page (\'fc), which
        /// Mono reads as text of the same run, and only those outside it as RTF Unicode escapes. Mono's
        /// reader ends a run at each Unicode escape, and Mono draws the runs after a tab at wrong places
        /// ("Kontoinhaber:\tM      üller GmbH").
        /// </summary>
        public new string Rtf
        {
            get { return base.Rtf; }
            set
            {
                var page = System.Text.RegularExpressions.Regex.Match(value ?? string.Empty, @"\\ansicpg(\d+)");
                var ansi = System.Text.Encoding.GetEncoding(page.Success ? int.Parse(page.Groups[1].Value) : 1252);
                var rtf = new System.Text.StringBuilder();
                foreach (char c in value ?? string.Empty)
                {
                    byte[] b = c > 127 ? ansi.GetBytes(c.ToString()) : null;
                    rtf.Append(c <= 127 ? c.ToString() : b.Length == 1 && ansi.GetString(b) == c.ToString()
                        ? "\\'" + b[0].ToString("x2") : "\\u" + (short)c + "?");
                }
                base.Rtf = value == null ? null : rtf.ToString();
            }
        }

        public KryptonRichTextBox()
        {
            _apply = new InputStates(this);
            PaletteMode = PaletteMode.Global;
        }

        [DefaultValue(false)]
        public bool AlwaysActive { get; set; }

        /// <summary>
        /// Only stored here, with no effect on the look, unlike Krypton.
        /// </summary>
        [DefaultValue(InputControlStyle.Standalone)]
        public InputControlStyle InputControlStyle { get; set; }

        [DefaultValue(PaletteMode.Global)]
        public PaletteMode PaletteMode { get; set; }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public PaletteTripleRedirect StateCommon { get { return _stateCommon; } }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public PaletteTriple StateNormal { get { return _stateNormal; } }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public PaletteTriple StateActive { get { return _stateActive; } }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public PaletteTriple StateDisabled { get { return _stateDisabled; } }

        /// <summary>The WinForms RichTextBox itself.</summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public RichTextBox RichTextBox { get { return this; } }

        /// <summary>True while the control draws in its active state (focused).</summary>
        [Browsable(false)]
        public bool IsActive { get { return _entered || Focused || AlwaysActive; } }

        public IPalette GetResolvedPalette()
        {
            return KryptonManager.Resolve(PaletteMode, null);
        }

        protected void ApplyStates()
        {
            var state = !Enabled ? _stateDisabled : IsActive ? _stateActive : _stateNormal;
            _apply.Apply(new PaletteBack[] { state.Back, _stateCommon.Back }, new PaletteContent[] { state.Content, _stateCommon.Content });
        }

        protected override void OnCreateControl()
        {
            base.OnCreateControl();
            ApplyStates();
        }

        private bool _entered;

        protected override void OnEnter(EventArgs e)
        {
            _entered = true;
            base.OnEnter(e);
            ApplyStates();
        }

        protected override void OnLeave(EventArgs e)
        {
            _entered = false;
            base.OnLeave(e);
            ApplyStates();
        }

        protected override void OnEnabledChanged(EventArgs e)
        {
            base.OnEnabledChanged(e);
            ApplyStates();
        }
    }

    /// <summary>A combo box.</summary>
    public class KryptonComboBox : ComboBox, VisualControlBase
    {
        private readonly InputStates _apply;
        private readonly ButtonSpecStrip<ButtonSpecAny> _specs;
        private readonly PaletteComboBoxStates _stateCommon = new PaletteComboBoxStates();
        private readonly PaletteComboBoxStates _stateNormal = new PaletteComboBoxStates();
        private readonly PaletteComboBoxStates _stateActive = new PaletteComboBoxStates();
        private readonly PaletteComboBoxStates _stateDisabled = new PaletteComboBoxStates();

        public KryptonComboBox()
        {
            _apply = new InputStates(this);
            _specs = new ButtonSpecStrip<ButtonSpecAny>(this);
            PaletteMode = PaletteMode.Global;
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public ButtonSpecCollection<ButtonSpecAny> ButtonSpecs { get { return _specs.Specs; } }

        /// <summary>True: the button specifications show their tool tips.</summary>
        [DefaultValue(false)]
        public bool AllowButtonSpecToolTips
        {
            get { return _specs.AllowToolTips; }
            set { _specs.AllowToolTips = value; }
        }

        [DefaultValue(InputControlStyle.Standalone)]
        public InputControlStyle InputControlStyle { get; set; }

        [DefaultValue(PaletteMode.Global)]
        public PaletteMode PaletteMode { get; set; }

        [DefaultValue(false)]
        public bool AlwaysActive { get; set; }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public PaletteComboBoxStates StateCommon { get { return _stateCommon; } }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public PaletteComboBoxStates StateNormal { get { return _stateNormal; } }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public PaletteComboBoxStates StateActive { get { return _stateActive; } }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public PaletteComboBoxStates StateDisabled { get { return _stateDisabled; } }

        /// <summary>The WinForms ComboBox itself.</summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ComboBox ComboBox { get { return this; } }

        /// <summary>True while the control draws in its active state (focused).</summary>
        [Browsable(false)]
        public bool IsActive { get { return _entered || Focused || AlwaysActive; } }

        /// <summary>List the box shows (overridable, unlike the WinForms property).</summary>
        [DefaultValue(null)]
        [AttributeProvider(typeof(IListSource))]
        public new virtual object DataSource
        {
            get { return base.DataSource; }
            set { base.DataSource = value; }
        }

        /// <summary>Selected entry (overridable apart from the WinForms property, as Krypton's box forwards it to its inner
        /// box): Mono's box reads its own SelectedIndex to draw and move the selection, and an override meaning another list
        /// (a list that hides entries) made it draw an entry it does not hold.</summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public new virtual int SelectedIndex
        {
            get { return base.SelectedIndex; }
            set { base.SelectedIndex = value; }
        }

        public IPalette GetResolvedPalette()
        {
            return KryptonManager.Resolve(PaletteMode, null);
        }

        /// <summary>The area the button specifications dock in: inside the box's border, left of its drop-down arrow.</summary>
        public override Rectangle DisplayRectangle
        {
            get
            {
                var r = base.DisplayRectangle;
                r.Inflate(-SystemInformation.Border3DSize.Width, -SystemInformation.Border3DSize.Height);
                if (DropDownStyle != ComboBoxStyle.Simple)
                    r.Width -= SystemInformation.VerticalScrollBarWidth;
                return r;
            }
        }

        /// <summary>Mono's ComboBox lays out only its own parts when resized, not its child controls (the buttons).</summary>
        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            PerformLayout();
        }

        protected void ApplyStates()
        {
            var state = !Enabled ? _stateDisabled : IsActive ? _stateActive : _stateNormal;
            // Only the ComboBox part of each state is applied. The Item states never reach the
            // drop-down list, which Krypton draws from them.
            _apply.Apply(new PaletteBack[] { state.ComboBox.Back, _stateCommon.ComboBox.Back },
                new PaletteContent[] { state.ComboBox.Content, _stateCommon.ComboBox.Content });
        }

        protected override void OnCreateControl()
        {
            base.OnCreateControl();
            ApplyStates();
        }

        private bool _entered;

        protected override void OnEnter(EventArgs e)
        {
            _entered = true;
            base.OnEnter(e);
            ApplyStates();
        }

        protected override void OnLeave(EventArgs e)
        {
            _entered = false;
            base.OnLeave(e);
            ApplyStates();
        }

        protected override void OnEnabledChanged(EventArgs e)
        {
            base.OnEnabledChanged(e);
            ApplyStates();
        }
    }

    /// <summary>A numeric up-down box.</summary>
    public class KryptonNumericUpDown : NumericUpDown, VisualControlBase
    {
        private readonly InputStates _apply;
        private readonly ButtonSpecStrip<ButtonSpecAny> _specs;
        private readonly PaletteTripleRedirect _stateCommon = new PaletteTripleRedirect();
        private readonly PaletteTriple _stateNormal = new PaletteTriple();
        private readonly PaletteTriple _stateActive = new PaletteTriple();
        private readonly PaletteTriple _stateDisabled = new PaletteTriple();

        public KryptonNumericUpDown()
        {
            _apply = new InputStates(this);
            _specs = new ButtonSpecStrip<ButtonSpecAny>(this);
            PaletteMode = PaletteMode.Global;
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public ButtonSpecCollection<ButtonSpecAny> ButtonSpecs { get { return _specs.Specs; } }

        /// <summary>True: the button specifications show their tool tips.</summary>
        [DefaultValue(false)]
        public bool AllowButtonSpecToolTips
        {
            get { return _specs.AllowToolTips; }
            set { _specs.AllowToolTips = value; }
        }

        [DefaultValue(InputControlStyle.Standalone)]
        public InputControlStyle InputControlStyle { get; set; }

        [DefaultValue(false)]
        public bool AlwaysActive { get; set; }

        [DefaultValue(PaletteMode.Global)]
        public PaletteMode PaletteMode { get; set; }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public PaletteTripleRedirect StateCommon { get { return _stateCommon; } }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public PaletteTriple StateNormal { get { return _stateNormal; } }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public PaletteTriple StateActive { get { return _stateActive; } }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public PaletteTriple StateDisabled { get { return _stateDisabled; } }

        /// <summary>The WinForms NumericUpDown itself.</summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public NumericUpDown NumericUpDown { get { return this; } }

        /// <summary>True while the control draws in its active state (focused).</summary>
        [Browsable(false)]
        public bool IsActive { get { return _entered || ContainsFocus || AlwaysActive; } }

        public IPalette GetResolvedPalette()
        {
            return KryptonManager.Resolve(PaletteMode, null);
        }

        protected void ApplyStates()
        {
            var state = !Enabled ? _stateDisabled : IsActive ? _stateActive : _stateNormal;
            _apply.Apply(new PaletteBack[] { state.Back, _stateCommon.Back }, new PaletteContent[] { state.Content, _stateCommon.Content });
        }

        protected override void OnCreateControl()
        {
            base.OnCreateControl();
            ApplyStates();
        }

        private bool _entered;

        protected override void OnEnter(EventArgs e)
        {
            _entered = true;
            base.OnEnter(e);
            ApplyStates();
        }

        protected override void OnLeave(EventArgs e)
        {
            _entered = false;
            base.OnLeave(e);
            ApplyStates();
        }

        protected override void OnEnabledChanged(EventArgs e)
        {
            base.OnEnabledChanged(e);
            ApplyStates();
        }
    }

    /// <summary>A list box.</summary>
    public class KryptonListBox : ListBox, VisualControlBase
    {
        private readonly InputStates _apply;
        private readonly PaletteListStateRedirect _stateCommon = new PaletteListStateRedirect();
        private readonly PaletteListState _stateNormal = new PaletteListState();
        private readonly PaletteListState _stateActive = new PaletteListState();
        private readonly PaletteListState _stateDisabled = new PaletteListState();

        public KryptonListBox()
        {
            _apply = new InputStates(this);
            PaletteMode = PaletteMode.Global;
        }

        [DefaultValue(PaletteMode.Global)]
        public PaletteMode PaletteMode { get; set; }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public PaletteListStateRedirect StateCommon { get { return _stateCommon; } }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public PaletteListState StateNormal { get { return _stateNormal; } }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public PaletteListState StateActive { get { return _stateActive; } }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public PaletteListState StateDisabled { get { return _stateDisabled; } }

        /// <summary>True while the control draws in its active state (focused).</summary>
        [Browsable(false)]
        public bool IsActive { get { return _entered || Focused; } }

        public IPalette GetResolvedPalette()
        {
            return KryptonManager.Resolve(PaletteMode, null);
        }

        protected void ApplyStates()
        {
            var state = !Enabled ? _stateDisabled : IsActive ? _stateActive : _stateNormal;
            // Only the item text colour and font are used, and they go to the whole control. The
            // item back and border are never drawn, while Krypton draws each item from these
            // states.
            _apply.Apply(new PaletteBack[] { state.Back, _stateCommon.Back }, new PaletteContent[] { state.Item.Content, _stateCommon.Item.Content });
        }

        protected override void OnCreateControl()
        {
            base.OnCreateControl();
            ApplyStates();
        }

        private bool _entered;

        protected override void OnEnter(EventArgs e)
        {
            _entered = true;
            base.OnEnter(e);
            ApplyStates();
        }

        protected override void OnLeave(EventArgs e)
        {
            _entered = false;
            base.OnLeave(e);
            ApplyStates();
        }

        protected override void OnEnabledChanged(EventArgs e)
        {
            base.OnEnabledChanged(e);
            ApplyStates();
        }
    }

    /// <summary>A checked list box.</summary>
    public class KryptonCheckedListBox : CheckedListBox, VisualControlBase
    {
        private readonly InputStates _apply;
        private readonly PaletteListStateRedirect _stateCommon = new PaletteListStateRedirect();
        private readonly PaletteListState _stateNormal = new PaletteListState();
        private readonly PaletteListState _stateActive = new PaletteListState();
        private readonly PaletteListState _stateDisabled = new PaletteListState();
        /// <summary>
        /// Never applied: checked items look like the others in this stub. Krypton draws checked
        /// items with StateCheckedNormal.
        /// </summary>
        private readonly PaletteListState _stateCheckedNormal = new PaletteListState();

        public KryptonCheckedListBox()
        {
            _apply = new InputStates(this);
            PaletteMode = PaletteMode.Global;
        }

        /// <summary>Shows the active state also without focus.</summary>
        [DefaultValue(false)]
        public bool AlwaysActive { get; set; }

        [DefaultValue(PaletteMode.Global)]
        public PaletteMode PaletteMode { get; set; }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public PaletteListStateRedirect StateCommon { get { return _stateCommon; } }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public PaletteListState StateNormal { get { return _stateNormal; } }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public PaletteListState StateActive { get { return _stateActive; } }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public PaletteListState StateDisabled { get { return _stateDisabled; } }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public PaletteListState StateCheckedNormal { get { return _stateCheckedNormal; } }

        /// <summary>The inner list box; here the control itself.</summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public CheckedListBox ListBox { get { return this; } }

        /// <summary>True while the control draws in its active state (focused).</summary>
        [Browsable(false)]
        public bool IsActive { get { return _entered || Focused; } }

        /// <summary>True while a repaint was requested and has not been done yet.</summary>
        [Browsable(false)]
        public bool IsPendingRefresh { get; private set; }

        protected override void OnInvalidated(InvalidateEventArgs e)
        {
            IsPendingRefresh = true;
            base.OnInvalidated(e);
        }

        protected override void WndProc(ref Message m)
        {
            base.WndProc(ref m);
            if (m.Msg == 0x000F) // WM_PAINT
                IsPendingRefresh = false;
        }

        public IPalette GetResolvedPalette()
        {
            return KryptonManager.Resolve(PaletteMode, null);
        }

        protected void ApplyStates()
        {
            var state = !Enabled ? _stateDisabled : IsActive ? _stateActive : _stateNormal;
            _apply.Apply(new PaletteBack[] { state.Back, _stateCommon.Back }, new PaletteContent[] { state.Item.Content, _stateCommon.Item.Content });
        }

        protected override void OnCreateControl()
        {
            base.OnCreateControl();
            ApplyStates();
        }

        private bool _entered;

        protected override void OnEnter(EventArgs e)
        {
            _entered = true;
            base.OnEnter(e);
            ApplyStates();
        }

        protected override void OnLeave(EventArgs e)
        {
            _entered = false;
            base.OnLeave(e);
            ApplyStates();
        }

        protected override void OnEnabledChanged(EventArgs e)
        {
            base.OnEnabledChanged(e);
            ApplyStates();
        }
    }

    /// <summary>The values an owner-drawn list item shows: its text and description.</summary>
    public class FixedContentValue
    {
        public FixedContentValue(string shortText, string longText)
        {
            ShortText = shortText;
            LongText = longText;
        }

        public string ShortText { get; set; }
        public string LongText { get; set; }
    }

    /// <summary>The drawn part of an owner-drawn list item (the item's check button and texts).</summary>
    public class ViewDrawButton
    {
        public ViewDrawButton(Rectangle clientRectangle)
        {
            ClientRectangle = clientRectangle;
        }

        /// <summary>Bounds of the item.</summary>
        public Rectangle ClientRectangle { get; private set; }
    }

    /// <summary>A check box.</summary>
    public class KryptonCheckBox : CheckBox, VisualControlBase
    {
        private readonly InputStates _apply;
        private readonly ButtonValues _values;
        private readonly PaletteContent _stateCommon = new PaletteContent();
        private readonly PaletteContent _stateNormal = new PaletteContent();
        private readonly PaletteContent _stateDisabled = new PaletteContent();
        private bool _settingText;

        public KryptonCheckBox()
        {
            _apply = new InputStates(this);
            _values = new ButtonValues(ValuesChanged);
            PaletteMode = PaletteMode.Global;
            AutoSize = true;
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public ButtonValues Values { get { return _values; } }

        /// <summary>
        /// Only stored and without effect on the text. Krypton picks the text look from the label
        /// style.
        /// </summary>
        [DefaultValue(LabelStyle.NormalControl)]
        public LabelStyle LabelStyle { get; set; }

        [DefaultValue(PaletteMode.Global)]
        public PaletteMode PaletteMode { get; set; }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public PaletteContent StateCommon { get { return _stateCommon; } }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public PaletteContent StateNormal { get { return _stateNormal; } }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public PaletteContent StateDisabled { get { return _stateDisabled; } }

        /// <summary>Side of the text the check glyph is drawn on.</summary>
        [DefaultValue(VisualOrientation.Left)]
        public VisualOrientation CheckPosition
        {
            get
            {
                switch (CheckAlign)
                {
                    case ContentAlignment.MiddleRight: return VisualOrientation.Right;
                    case ContentAlignment.TopCenter: return VisualOrientation.Top;
                    case ContentAlignment.BottomCenter: return VisualOrientation.Bottom;
                    default: return VisualOrientation.Left;
                }
            }
            set
            {
                switch (value)
                {
                    case VisualOrientation.Right: CheckAlign = ContentAlignment.MiddleRight; break;
                    case VisualOrientation.Top: CheckAlign = ContentAlignment.TopCenter; break;
                    case VisualOrientation.Bottom: CheckAlign = ContentAlignment.BottomCenter; break;
                    default: CheckAlign = ContentAlignment.MiddleLeft; break;
                }
            }
        }

        public IPalette GetResolvedPalette()
        {
            return KryptonManager.Resolve(PaletteMode, null);
        }

        private void ValuesChanged()
        {
            _settingText = true;
            try { base.Text = _values.Shown.Replace(Environment.NewLine, " "); }
            finally { _settingText = false; }
        }

        protected override void OnTextChanged(EventArgs e)
        {
            if (!_settingText)
                _values.SetTextSilently(base.Text);
            base.OnTextChanged(e);
        }

        protected override void OnCreateControl()
        {
            base.OnCreateControl();
            // The states are applied once, when the control is created. A later change of Enabled
            // does not switch to StateDisabled here, whereas Krypton redraws with the disabled
            // state.
            _apply.Apply(new PaletteBack[0], new PaletteContent[] { Enabled ? _stateNormal : _stateDisabled, _stateCommon });
        }
    }

    /// <summary>A radio button.</summary>
    public class KryptonRadioButton : RadioButton, VisualControlBase
    {
        private readonly InputStates _apply;
        private readonly ButtonValues _values;
        private readonly PaletteContent _stateCommon = new PaletteContent();
        private readonly PaletteContent _stateNormal = new PaletteContent();
        private readonly PaletteContent _stateDisabled = new PaletteContent();
        private bool _settingText;

        public KryptonRadioButton()
        {
            _apply = new InputStates(this);
            _values = new ButtonValues(ValuesChanged);
            PaletteMode = PaletteMode.Global;
            AutoSize = true;
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public ButtonValues Values { get { return _values; } }

        /// <summary>
        /// Only stored and without effect here, unlike Krypton.
        /// </summary>
        [DefaultValue(LabelStyle.NormalControl)]
        public LabelStyle LabelStyle { get; set; }

        [DefaultValue(PaletteMode.Global)]
        public PaletteMode PaletteMode { get; set; }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public PaletteContent StateCommon { get { return _stateCommon; } }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public PaletteContent StateNormal { get { return _stateNormal; } }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public PaletteContent StateDisabled { get { return _stateDisabled; } }

        /// <summary>Side of the text the check glyph is drawn on.</summary>
        [DefaultValue(VisualOrientation.Left)]
        public VisualOrientation CheckPosition
        {
            get
            {
                switch (CheckAlign)
                {
                    case ContentAlignment.MiddleRight: return VisualOrientation.Right;
                    case ContentAlignment.TopCenter: return VisualOrientation.Top;
                    case ContentAlignment.BottomCenter: return VisualOrientation.Bottom;
                    default: return VisualOrientation.Left;
                }
            }
            set
            {
                switch (value)
                {
                    case VisualOrientation.Right: CheckAlign = ContentAlignment.MiddleRight; break;
                    case VisualOrientation.Top: CheckAlign = ContentAlignment.TopCenter; break;
                    case VisualOrientation.Bottom: CheckAlign = ContentAlignment.BottomCenter; break;
                    default: CheckAlign = ContentAlignment.MiddleLeft; break;
                }
            }
        }

        public IPalette GetResolvedPalette()
        {
            return KryptonManager.Resolve(PaletteMode, null);
        }

        private void ValuesChanged()
        {
            _settingText = true;
            try { base.Text = _values.Shown.Replace(Environment.NewLine, " "); }
            finally { _settingText = false; }
        }

        protected override void OnTextChanged(EventArgs e)
        {
            if (!_settingText)
                _values.SetTextSilently(base.Text);
            base.OnTextChanged(e);
        }

        protected override void OnCreateControl()
        {
            base.OnCreateControl();
            // As in the check box, the states are taken only at creation, so a later Enabled
            // change keeps the earlier colours. Krypton follows the change.
            _apply.Apply(new PaletteBack[0], new PaletteContent[] { Enabled ? _stateNormal : _stateDisabled, _stateCommon });
        }
    }
}
