/*
 * A text box that holds a typed value (text or decimal) and shows it formatted according to its
 * FormatTyp, taking the format strings from a settings container. Setting ValueText parses
 * strings, writes the formatted text and, while unfocused, stores the value in LastValue; when
 * formatting loses precision it also keeps an unrounded text. On focus a deferred call swaps the
 * display for plain parsed text. On losing focus, or on text changes while unfocused, the text is
 * parsed back and compared with LastValue, and PropertyChanged and ValueTextChanged are raised on
 * a difference. Two recursion flags stop the Text and ValueText setters from re-entering each
 * other.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Windows.Forms;

using IxvoTia.OfficeKit.Business;
using IxvoTia.OfficeKit.Plugin;
using IxvoTia.OfficeKit.Shared;
using IxvoTia.Wo5.GUITools.Controls;

namespace IxvoTia.Wo5.GUITools {
  public class OKFormatBox : OKTextboxLight, INotifyPropertyChanged {
    #region InitializeComponent/Dispose
    private IContainer components;

    protected override void Dispose(bool disposing) {
      if(disposing && (components != null)) {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    private void InitializeComponent() {
      components = new Container();
    }
    #endregion

    string s = string.Empty;

    public OKFormatBox() {
      InitializeComponent();
    }

    #region Design
    [Category("KIT.Behavior")]
    [DefaultValue(FormatTyp.Text)]
    [Description("Defines the Format behavior of the Textbox.")]
    public FormatTyp Format {
      get { return _Format; }
      set {
        if(_Format != value) {
          _Format = value;
          // Clearing the override makes FormatString fall back to the settings format for the new
          // type.
          _FormatString = null;
        }
      }
    }
    FormatTyp _Format = FormatTyp.Text;
    string _FormatString = null;
    [Description("Overrides the Settings if set - always shows the actually used Format.")]
    public string FormatString {
      // An explicit override wins; otherwise the format comes from Settings per type, and Text or
      // any other type gets an empty format string.
      get {
        if(_FormatString != null)
          return _FormatString;
        else
          switch(_Format) {
            case FormatTyp.Currency: return (string)this.Settings[SettingsManager.GlobalSetting.euro_format];
            case FormatTyp.Weight_Kg: return (string)this.Settings[SettingsManager.GlobalSetting.kilogramm_format];
            case FormatTyp.Percent: return (string)this.Settings[SettingsManager.GlobalSetting.prozent_format];
            case FormatTyp.Float: return (string)this.Settings[SettingsManager.GlobalSetting.zaehler_format];
            default: return string.Empty;
          }
      }
      set {
        _FormatString = value;
        // Both flags are raised so that assigning Text neither reparses into ValueText nor fires
        // change events, leaving LastValue as it is. The previous values are restored rather than
        // cleared, because this setter may run inside one of those guarded paths.
        bool b = RecursionLock_ValueTextSet;
        RecursionLock_ValueTextSet = true;
        bool c = RecursionLock_TestValueTextChanged;
        RecursionLock_TestValueTextChanged = true;
        try {
          this.Text = ValueToString(LastValue);
        }
        finally {
          RecursionLock_TestValueTextChanged = c;
          RecursionLock_ValueTextSet = b;
        }
      }
    }
    private bool ShouldSerializeFormatString() {
      // The designer writes the override only when no persisted settings are attached and the
      // override is non-empty.
      return ((_PersistedGlobalSettings == null) && (!string.IsNullOrEmpty(_FormatString)));
    }

    [Category("KIT.Behavior")]
    [Description("If set, the PersistedSettings are used for Formatting")]
    [DefaultValue(null)]
    public OKPersistedGlobalSettings PersistedGlobalSettings {
      get { return _PersistedGlobalSettings; }
      set { _PersistedGlobalSettings = value; }
    }
    private OKPersistedGlobalSettings _PersistedGlobalSettings = null;
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [Browsable(false)]
    public SettingsManager.SettingsDictionaryContainer Settings {
      get {
        // Persisted settings are re-read on every get, so they take precedence over an assigned
        // container. Without them, the global settings are fetched once and cached.
        if(_PersistedGlobalSettings != null)
          _Settings = _PersistedGlobalSettings.Settings;
        if(_Settings == null)
          _Settings = SettingsManager.GetSettings();
        return _Settings;
      }
      set { _Settings = value; }
    }
    SettingsManager.SettingsDictionaryContainer _Settings = null;

    [LateBinderType(typeof(String))]
    [DefaultValue("")]
    public Object ValueText {
      get {
        // With nothing stored, the getter returns the type's default: an empty string for Text and
        // a double 0 for numeric formats.
        if(this.LastValue == null)
          return this.DefaultValue();
        return this.LastValue;
      }
      set {
        // A nested set that arrives while an outer set is running, for example through
        // OnTextChanged, only records the value when unfocused and skips reformatting.
        if(RecursionLock_ValueTextSet) {
          if(!this.Focused)
            this.LastValue = value;
          return;
        }
        RecursionLock_ValueTextSet = true;
        try {
          object t = value;
          if(value is String && Format != FormatTyp.Text) {
            t = ParseToObject((string)value);
            // For Percent, a decimal parsed from a string without "%" is multiplied by 100. If the
            // helper yields 0.25 for "0.25", the value becomes 25.
            if(_Format == FormatTyp.Percent && t is decimal && !((string)value).Contains("%")) 
              t = ((decimal)t) * 100M;
          }
          this.Text = ValueToString(t);
          // LastValue changes only while unfocused, so an edit in progress does not replace the
          // committed value.
          if(!this.Focused) this.LastValue = t;
          // Reparsing the shown text shows whether formatting rounded the value. If it did, the
          // unformatted text is kept for editing on focus.
          if(!object.Equals(t, ParseToObject(this.Text))) {
            _IsDisplayRounded = true;
            UnroundedValue = ValueToString(t, false);
          }
          else {
            _IsDisplayRounded = false;
            UnroundedValue = null;
          }
        }
        finally {
          RecursionLock_ValueTextSet = false;
        }
      }
    }
    bool RecursionLock_ValueTextSet = false;
    /// <summary>
    /// The committed value; null means no value.
    /// </summary>
    object LastValue = null;
    string UnroundedValue = null;
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public Boolean IsDisplayRounded { get { return _IsDisplayRounded; } }
    bool _IsDisplayRounded = false;

    protected override void OnPaint(PaintEventArgs e) {
      base.OnPaint(e);
    }
    #endregion

    private string ValueToString(Object value) {
      // Only an Int32 zero matches the boxed 0 here; a decimal or double zero goes on to be
      // formatted.
      if((value == null) || object.Equals(value, 0)) {
        return string.Empty;
      }
      if(value is Decimal) {
        Decimal k = (Decimal)value;
        return k.ToString(this.FormatString);
      }
      else if(value is Double) {
        // Doubles are converted to decimal so the same format string applies. The conversion
        // throws OverflowException outside the decimal range.
        return ((Decimal)(Double)(Double)value).ToString(this.FormatString);
      }
      else {
        Decimal o;
        // Any other type is converted with ToString, normalised by Parse and read as a decimal; if
        // that fails, the result is an empty string.
        if(Decimal.TryParse(Parse(value.ToString()), out o)) {
          return o.ToString(this.FormatString);
        }
      }
      return String.Empty;
    }
    /// <summary>
    /// With ValueRounding false, this builds plain text with a unit suffix and Percent scaled by
    /// 100. For example, decimal 0.125 gives "12.5%", and Currency appends the euro_symbol setting
    /// after a space.
    /// </summary>
    private string ValueToString(Object value, bool ValueRounding) {
      if(ValueRounding) {
        return ValueToString(value);
      }
      if((value == null) || object.Equals(value, 0)) {
        return string.Empty;
      }
      else if(value is Double) {
        switch(this._Format) {
          case FormatTyp.Percent:
            return string.Format("{0}%", ((Double)value) * 100);
          case FormatTyp.Currency:
            return string.Format("{0} {1}", ((Double)value), this.Settings[SettingsManager.GlobalSetting.euro_symbol]);
          case FormatTyp.Weight_Kg:
            return string.Format("{0}kg", ((Double)value));
          default:
            return string.Format("{0}", ((Double)value));
        }
      }
      else if(value is Decimal) {
        switch(this._Format) {
          case FormatTyp.Percent:
            return string.Format("{0}%", ((Decimal)value) * 100M);
          case FormatTyp.Currency:
            return string.Format("{0} {1}", ((Decimal)value), this.Settings[SettingsManager.GlobalSetting.euro_symbol]);
          case FormatTyp.Weight_Kg:
            return string.Format("{0}kg", ((Decimal)value));
          default:
            return string.Format("{0}", ((Decimal)value));
        }
      }
      else {
        Decimal w;
        if(Decimal.TryParse(Parse(value.ToString()), out w)) {
          switch(this._Format) {
            case FormatTyp.Percent:
              w *= 100M;
              return string.Format("{0}%", w);
            case FormatTyp.Currency:
              return string.Format("{0} {1}", w, this.Settings[SettingsManager.GlobalSetting.euro_symbol]);
            case FormatTyp.Weight_Kg:
              return string.Format("{0}kg", w);
            default:
              return string.Format("{0}", w);
          }
        }
      }
      return string.Empty;
    }
    private string Parse(string s) {
      // Normalisation is left to FloatFormatHelpers, using the current Format and Settings.
      return FloatFormatHelpers.Parse(s, this.Format, this.Settings);
    }
    /// <summary>
    /// Returns null when parsing fails or the format is unknown. Text input also goes through the
    /// helper.
    /// </summary>
    private object ParseToObject(string FormattedValue) {
      switch(Format) {
        case FormatTyp.Text:
          string s;
          if(!FloatFormatHelpers.TryParse<string>(FormattedValue, this.Format, this.Settings, out s))
            return null;
          return s;
        case FormatTyp.Currency:
        case FormatTyp.Percent:
        case FormatTyp.Float:
        case FormatTyp.Weight_Kg:
          Decimal d;
          if(!FloatFormatHelpers.TryParse<Decimal>(FormattedValue, this.Format, this.Settings, out d))
            return null;
          return d;
        default:
          return null;
      }
    }
    private object DefaultValue() {
      switch(this.Format) {
        case FormatTyp.Text:
          return string.Empty;
        case FormatTyp.Currency:
        case FormatTyp.Percent:
        case FormatTyp.Float:
        case FormatTyp.Weight_Kg:
          return (Double)0;
        default:
          // Unsupported format types throw rather than return a default.
          throw new Exception(string.Format("Der FormatTyp {0} wird nicht unterstützt.", this.Format.ToString()));
      }
    }

    #region ValueTextChanged
    [Category("KIT.Event")]
    public event EventHandler ValueTextChanged;
    protected override void OnTextChanged(EventArgs e) {
      base.OnTextChanged(e);
      // While focused, typing is not committed; the commit happens on losing focus.
      if(this.Focused) return;
      this.TestValueTextChanged();
    }
    private void TestValueTextChanged() {
      TestValueTextChanged(false);
    }
    /// <summary>
    /// ResetTextAsFormatted forces the ValueText assignment even when the value is unchanged, so
    /// the text is reformatted.
    /// </summary>
    private void TestValueTextChanged(bool ResetTextAsFormatted) {
      if(RecursionLock_TestValueTextChanged) return;
      RecursionLock_TestValueTextChanged = true;
      try {
        String insert = this.Text;
        // While the focus handler is still pending and the display is rounded, the unrounded text
        // is compared, so rounding alone does not count as a change.
        if(this.invokesGotFocus && IsDisplayRounded)
          insert = this.UnroundedValue;
        object oldValue = this.LastValue;
        bool changed = false;
        if(string.IsNullOrEmpty(insert)) {
          // Empty text counts as a change only if a value was stored.
          changed = (this.LastValue != null);
          if(changed || ResetTextAsFormatted) this.ValueText = null;
        }
        else if(this.Format == FormatTyp.Text) {
          changed = !object.Equals(oldValue, insert);
          if(changed || ResetTextAsFormatted) this.ValueText = this.Text;
        }
        else {
          Decimal value;
          if(Decimal.TryParse(Parse(insert), out value)) {
            if(this.Format == FormatTyp.Percent) {
              // The displayed percentage is stored as a fraction, so "12.5" is stored as 0.125.
              value = value / 100M;
              changed = !object.Equals(oldValue, value);
              if(changed || ResetTextAsFormatted) this.ValueText = value;
            }
            else {
              changed = !object.Equals(oldValue, value);
              if(changed || ResetTextAsFormatted) this.ValueText = value;
            }
          }
          else {
            // Unparsable text clears the value, which is a change only if one existed.
            changed = (this.LastValue != null);
            if(changed || ResetTextAsFormatted) this.ValueText = null;
          }
        }
        // Events are raised only on a real change, after ValueText has been updated.
        if(changed) {
          if(this.PropertyChanged != null)
            this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("ValueText"));
          if(this.ValueTextChanged != null)
            this.ValueTextChanged(this, EventArgs.Empty);
        }
      }
      finally {
        RecursionLock_TestValueTextChanged = false;
      }
    }
    bool RecursionLock_TestValueTextChanged = false;
    #endregion
    #region GotFocus
    protected override void OnGotFocus(EventArgs e) {
      base.OnGotFocus(e);
      if(invokesGotFocus) return;
      invokesGotFocus = true;
      // BeginInvoke runs the format removal after focus handling completes; the flag stops a
      // second call from being queued while one is pending.
      BeginInvoke(new ThreadStart(GotFocus));
    }
    private void GotFocus() {
      this.invokesGotFocus = false;
      // Focus may have moved before the queued call ran, so it is checked again.
      if(this.Focused) {
        RemoveFormat(); 
      }
    }
    bool invokesGotFocus = false;
    private void RemoveFormat() {
      // The unrounded text is preferred so that full precision can be edited. Setting Text while
      // focused does not commit, because OnTextChanged returns early.
      this.Text = string.IsNullOrEmpty(this.UnroundedValue)
        ? Parse(this.Text)
        : Parse(this.UnroundedValue);
      this.SelectAll();
    }
    #endregion
    #region LostFocus
    protected override void OnLostFocus(EventArgs e) {
      base.OnLostFocus(e);
      // Passing true reparses and reformats even unchanged text, which restores the formatted
      // display that was removed on focus.
      this.TestValueTextChanged(true);
    }
    #endregion

    /// <summary>
    /// Raised only from change detection, and always with the property name "ValueText".
    /// </summary>
    public event PropertyChangedEventHandler PropertyChanged;
  }
}
