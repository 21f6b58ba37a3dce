/*
 * Grid text cell that holds a decimal, shows a string, and turns typed currency text back into a
 * decimal. Parsing strips the owning OKCurrencyColumn's currency pattern, the culture's group
 * separator and any blanks after a sign before the base parse. Text that still fails to parse
 * yields DBNull.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Text.RegularExpressions;
using System.Globalization;
using IxvoTia.OfficeKit.Krypton.Toolkit;
using static IxvoTia.OfficeKit.Plugin.SettingsManager;
using System.Drawing;

namespace IxvoTia.Wo5.GUITools {
  public class OKCurrencyCell : KryptonDataGridViewTextBoxCell {
    #region ctor
    public OKCurrencyCell() {

    }
    #endregion ctor

    #region Properties
    public override Type ValueType {
      get {
        return typeof(decimal);
      }
    }

    public override Type FormattedValueType {
      get {
        return typeof(string);
      }
    }
    #endregion Properties

    #region Support Settings
    protected override object GetFormattedValue(object value, int rowIndex, ref DataGridViewCellStyle cellStyle, TypeConverter valueTypeConverter, TypeConverter formattedValueTypeConverter, DataGridViewDataErrorContexts context) {
      return base.GetFormattedValue(value, rowIndex, ref cellStyle, valueTypeConverter, formattedValueTypeConverter, context);
    }

    public override object ParseFormattedValue(object formattedValue, DataGridViewCellStyle cellStyle, TypeConverter formattedValueTypeConverter, TypeConverter valueTypeConverter) {
      if (formattedValue is string) {
        // OwningColumn must be an OKCurrencyColumn, whose Settings prefer its persisted settings
        // and fall back to the global ones.
        string CurrencyPattern = (string)((OKCurrencyColumn)OwningColumn).Settings[GlobalSetting.CurrencyPattern];
        if (string.IsNullOrEmpty(CurrencyPattern)) {
          formattedValue = ((string)formattedValue).Replace(CultureInfo.CurrentCulture.NumberFormat.CurrencyGroupSeparator, string.Empty).Trim();
        } else {
          formattedValue = ((string)formattedValue).Replace(CurrencyPattern, string.Empty).Replace(CultureInfo.CurrentCulture.NumberFormat.CurrencyGroupSeparator, string.Empty).Trim();
        }
        // Example, with pattern "€" and group separator ".": "- 1.234,50 €" is stripped to "-
        // 1234,50", and this removes the blanks after the sign to give "-1234,50" before the base
        // parse.
        formattedValue = Regex.Replace((string)formattedValue, @"((?<=(-|\+))" + @"\s*)", string.Empty).Trim();
      }
      object result = new decimal(0);
      // A failed base parse is caught and gives DBNull, so unparseable text clears the value
      // instead of throwing.
      try {
        result = base.ParseFormattedValue(formattedValue, cellStyle, formattedValueTypeConverter, valueTypeConverter);
      } catch {
        return DBNull.Value;
      }

      return result;
    }
    #endregion Support Settings

    #region Others Stuff
    public override void InitializeEditingControl(int rowIndex, object initialFormattedValue, DataGridViewCellStyle dataGridViewCellStyle) {
      // Editing starts from the stored Value as plain text, ignoring the formatted text passed in;
      // with a RowIndex of -1 it starts empty.
      base.InitializeEditingControl(rowIndex, this.RowIndex == -1 ? string.Empty : Convert.ToString(this.Value), dataGridViewCellStyle);
    }

    private bool IsRoundedDisplay = false;

    protected override void Paint(Graphics graphics, Rectangle clipBounds, Rectangle cellBounds, int rowIndex, DataGridViewElementStates cellState, object value, object formattedValue, string errorText, DataGridViewCellStyle cellStyle, DataGridViewAdvancedBorderStyle advancedBorderStyle, DataGridViewPaintParts paintParts) {
      base.Paint(graphics, clipBounds, cellBounds, rowIndex, cellState, value, formattedValue, errorText, cellStyle, advancedBorderStyle, paintParts);
      // Adds a red line along the top edge from the cell's middle to its right border, only when
      // the content foreground is painted.
      if (IsRoundedDisplay && (paintParts & DataGridViewPaintParts.ContentForeground) == DataGridViewPaintParts.ContentForeground) {
        graphics.DrawLine(Pens.Red, (cellBounds.Left + cellBounds.Right) / 2, cellBounds.Top + 1, cellBounds.Right, cellBounds.Top + 1);
      }
    }
    #endregion Others Stuff
  }
}
