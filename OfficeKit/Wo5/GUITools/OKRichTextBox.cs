using System;
using System.ComponentModel;
using IxvoTia.OfficeKit.Krypton.Toolkit;

namespace IxvoTia.Wo5.GUITools
{
    /// <summary>
    /// Krypton rich text box whose RtfExt takes RTF or plain text (as stored in the database) and
    /// gives RTF.
    /// </summary>
    public class OKRichTextBox : KryptonRichTextBox
    {
        public OKRichTextBox()
            : base()
        {
        }

        /// <summary>
        /// The content as RTF; plain text that is set is taken as text.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string RtfExt
        {
            get { return Rtf; }
            set
            {
                if (string.IsNullOrEmpty(value))
                    Clear();
                else if (IsRtf(value))
                    Rtf = value;
                else
                    Text = value;
                OnRtfExtChanged(EventArgs.Empty);
            }
        }

        public event EventHandler RtfExtChanged;

        protected virtual void OnRtfExtChanged(EventArgs e)
        {
            EventHandler handler = RtfExtChanged;
            if (handler != null)
                handler(this, e);
        }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            OnRtfExtChanged(e);
        }

        internal static bool IsRtf(string value)
        {
            return value != null && value.TrimStart().StartsWith(@"{\rtf", StringComparison.Ordinal);
        }
    }
}
