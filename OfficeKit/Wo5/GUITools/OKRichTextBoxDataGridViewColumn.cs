/*
 * Shows RTF field values as plain text in a read-only grid column. The column uses
 * OKRichTextBoxDataGridViewCell as its cell template and keeps ReadOnly true. When a cell formats
 * a value, RTF strings go through a hidden per-thread RichTextBox to get their text, and other
 * values get the base text-box cell formatting.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace IxvoTia.Wo5.GUITools
{
    /// <summary>
    /// Read-only grid column for RTF fields: its cells show the plain text of the RTF.
    /// </summary>
    public class OKRichTextBoxDataGridViewColumn : DataGridViewColumn
    {
        public OKRichTextBoxDataGridViewColumn()
            : base(new OKRichTextBoxDataGridViewCell())
        {
            base.ReadOnly = true;
        }

        [Browsable(false)]
        public override bool ReadOnly
        {
            get { return true; }
            // Any value set leaves the column read-only, so setting false has no effect.
            set { base.ReadOnly = true; }
        }
    }

    /// <summary>
    /// Cell showing the plain text of the RTF it holds.
    /// </summary>
    public class OKRichTextBoxDataGridViewCell : DataGridViewTextBoxCell
    {
        /// <summary>
        /// ThreadStatic gives each thread its own converter, created at the first RTF value and
        /// reused for later cells.
        /// </summary>
        [ThreadStatic]
        private static RichTextBox Converter;

        protected override object GetFormattedValue(object value, int rowIndex, ref DataGridViewCellStyle cellStyle,
            System.ComponentModel.TypeConverter valueTypeConverter, System.ComponentModel.TypeConverter formattedValueTypeConverter,
            DataGridViewDataErrorContexts context)
        {
            string text = value as string;
            if (text != null && OKRichTextBox.IsRtf(text))
            {
                if (Converter == null)
                    Converter = new RichTextBox();
                try
                {
                    Converter.Rtf = text;
                    return Converter.Text;
                }
                catch (ArgumentException)
                {
                    // Text that the RichTextBox rejects as RTF is shown raw.
                    return text;
                }
            }
            // Non-string values and plain text take the standard formatting.
            return base.GetFormattedValue(value, rowIndex, ref cellStyle, valueTypeConverter, formattedValueTypeConverter, context);
        }
    }
}
