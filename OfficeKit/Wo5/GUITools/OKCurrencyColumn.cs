using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using IxvoTia.OfficeKit.Krypton.Toolkit;
using IxvoTia.OfficeKit.Plugin;
using static IxvoTia.OfficeKit.Plugin.SettingsManager;
using IxvoTia.Wo5.GUITools.Controls;

namespace IxvoTia.Wo5.GUITools {
  /// <summary>
  /// Text column for decimal amounts, right aligned. Its cells read the currency pattern from
  /// Settings when parsing input.
  /// </summary>
  [ToolboxBitmap(typeof(OKCurrencyColumn), "ToolboxBitmaps.KryptonTextBox.bmp")]
  public sealed class OKCurrencyColumn : DataGridViewColumn, IColumnSearchDropDownHandling {
    public OKCurrencyColumn()
      : base(new OKCurrencyCell()) {
      // Matches the DefaultValue on SortMode below, so the designer does not serialize it.
      SortMode = DataGridViewColumnSortMode.Automatic;
      TextBoxCellTemplate.Style.Alignment = DataGridViewContentAlignment.MiddleRight;
    }

    public OKCurrencyColumn(SettingsDictionaryContainer Settings)
      : this() {
      _Settings = Settings;
    }

    public OKCurrencyColumn(OKPersistedGlobalSettings PersistedGlobalSettings)
      : this() {
      _PersistedGlobalSettings = PersistedGlobalSettings;
    }

    private OKPersistedGlobalSettings _PersistedGlobalSettings;
    [Description("If set, the PersistedSettings are used for Formatting")]
    [Category("KIT.Behavior")]
    [DefaultValue(null)]
    public OKPersistedGlobalSettings PersistedGlobalSettings {
      get { return _PersistedGlobalSettings; }
      set { _PersistedGlobalSettings = value; }
    }

    #region Settings

    private SettingsDictionaryContainer _Settings;
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [Browsable(false)]
    public SettingsDictionaryContainer Settings {
      // When PersistedGlobalSettings is set, its Settings replace the stored value on every read.
      // Otherwise SettingsManager.GetSettings() is called once and cached.
      get {
        if (_PersistedGlobalSettings != null) {
          _Settings = _PersistedGlobalSettings.Settings;
        }
        if (_Settings == null) {
          _Settings = SettingsManager.GetSettings();
        }

        return _Settings;
      }
      set {
        // While PersistedGlobalSettings is set, the next read overwrites this value.
        _Settings = value;
      }
    }
    #endregion Settings

    #region DataGridViewColumn overrides

    /// <summary>Provides a human readable description of the column.</summary>
    /// <returns>A System.String that represents the KryptonDataGridViewColumn.</returns>
    public override string ToString() {
      System.Text.StringBuilder sb = new System.Text.StringBuilder(64);
      sb.Append("KryptonDataGridViewTextBoxColumn { Name=");
      sb.Append(this.Name);
      sb.Append(", Index=");
      // Index is -1 while the column is not in a grid.
      sb.Append(this.Index.ToString(System.Globalization.CultureInfo.CurrentCulture));
      sb.Append(" }");
      return sb.ToString();
    }

    /// <summary>Gets or sets the maximum number of characters that can be entered in the text box.</summary>
    /// <returns>The number of characters.</returns>
    /// <exception cref="T:System.InvalidOperationException"></exception>
    [Category("Behavior"), DefaultValue(typeof(int), "32767")]
    public int MaxInputLength {
      get {
        if (this.TextBoxCellTemplate == null) {
          throw new InvalidOperationException("KryptonDataGridViewTextBoxColumn cell template required");
        }
        return ((DataGridViewTextBoxCell)this.TextBoxCellTemplate).MaxInputLength;
      }
      set {
        // Reading the current value first throws InvalidOperationException when no template is
        // set.
        if (this.MaxInputLength != value) {
          ((DataGridViewTextBoxCell)TextBoxCellTemplate).MaxInputLength = value;
          // Existing cells do not follow the template, so every row's cell is updated as well.
          DataGridView dataGridView = this.DataGridView;
          if (dataGridView != null) {
            DataGridViewRowCollection rows = dataGridView.Rows;
            int num = rows.Count;
            for (int i = 0; i < num; i++) {
              // SharedRow reads the row without unsharing it. Cells of another type are skipped.
              DataGridViewTextBoxCell dataGridViewTextBoxCell = rows.SharedRow(i).Cells[this.Index] as DataGridViewTextBoxCell;
              if (dataGridViewTextBoxCell != null) {
                dataGridViewTextBoxCell.MaxInputLength = value;
              }
            }
          }
        }
      }
    }

    /// <summary>Gets or sets a value indicating whether the column header's default behavior is to sort the column's values automatically when the header is clicked.</summary>
    /// <returns>One of the System.Windows.Forms.DataGridViewColumnSortMode values.</returns>
    [DefaultValue(typeof(DataGridViewColumnSortMode), "Automatic")]
    public new DataGridViewColumnSortMode SortMode {
      get {
        return base.SortMode;
      }
      set {
        base.SortMode = value;
      }
    }

    /// <summary>Gets or sets the cell template that is used as a model for all the cells in a column.</summary>
    /// <returns>A System.Windows.Forms.DataGridViewCell used as a template for all the cells in the column, or null if there is no template.</returns>
    /// <exception cref="T:System.InvalidCastException">The cell template specified is not an OKCurrencyCell.</exception>
    [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public override DataGridViewCell CellTemplate {
      get {
        return base.CellTemplate;
      }
      set {
        // Null is allowed. Any other type is rejected because TextBoxCellTemplate casts to
        // OKCurrencyCell.
        if (value != null && !(value is OKCurrencyCell)) {
          throw new InvalidCastException("Can only assign a object of type OKCurrencyCell");
        }
        base.CellTemplate = value;
      }
    }

    #endregion DataGridViewColumn overrides

    #region Internal (Non-designer)

    /// <summary>
    /// Returns null when no template is set.
    /// </summary>
    private OKCurrencyCell TextBoxCellTemplate {
      get {
        return (OKCurrencyCell)this.CellTemplate;
      }
    }

    #endregion Internal (Non-designer)

    #region IColumnSearchDropDownHandling Members

    private bool isDropDownSearch;
    /// <summary>Gets and sets if this column is a drop down search column.</summary>
    public bool IsDropDownSearch {
      get { return isDropDownSearch; }
      set { isDropDownSearch = value; }
    }

    private IColumnSearchTrigger _SearchTrigger;
    /// <summary>Gets and sets the IColumnSearchTrigger.</summary>
    public IColumnSearchTrigger SearchTrigger {
      get { return _SearchTrigger; }
      set { _SearchTrigger = value; }
    }

    #endregion

    /// <summary>
    /// base.Clone copies only the DataGridViewColumn properties, so these fields are copied here.
    /// </summary>
    public override object Clone() {
      object c = base.Clone();

      if (c is OKCurrencyColumn) {
        OKCurrencyColumn x = (OKCurrencyColumn)c;
        x._PersistedGlobalSettings = this._PersistedGlobalSettings;
        x._Settings = this._Settings;
        x.isDropDownSearch = this.isDropDownSearch;
        x._SearchTrigger = this._SearchTrigger;
      }

      return c;
    }
  }
}
