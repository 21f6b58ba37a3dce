/*
 * Puts an OKRichTextBox under a tool strip with six buttons: three toggle bold, italic and
 * underline on the selection, and three set left, center or right alignment. After each click the
 * button handlers run the same refresh as a selection change, so the buttons' checked states
 * follow the format at the caret. RtfExtChanged of the inner box is raised again with this control
 * as the sender. ReadOnly also disables the whole bar.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace IxvoTia.Wo5.GUITools
{
    /// <summary>
    /// A small rich text editor: a tool bar for bold, italic, underline and the alignment over an
    /// OKRichTextBox (RtfBox).
    /// </summary>
    public class OKRichTextEditorLight : UserControl
    {
        private readonly ToolStrip ToolBar;
        private readonly ToolStripButton BoldButton;
        private readonly ToolStripButton ItalicButton;
        private readonly ToolStripButton UnderlineButton;
        private readonly ToolStripButton LeftButton;
        private readonly ToolStripButton CenterButton;
        private readonly ToolStripButton RightButton;
        private readonly OKRichTextBox _RtfBox;

        public OKRichTextEditorLight()
        {
            _RtfBox = new OKRichTextBox();
            _RtfBox.Dock = DockStyle.Fill;
            _RtfBox.Name = "RtfBox";
            _RtfBox.SelectionChanged += new EventHandler(RtfBox_SelectionChanged);
            _RtfBox.RtfExtChanged += new EventHandler(RtfBox_RtfExtChanged);

            ToolBar = new ToolStrip();
            ToolBar.Dock = DockStyle.Top;
            ToolBar.GripStyle = ToolStripGripStyle.Hidden;
            // Style buttons draw their letter in the style they apply; the alignment buttons stay
            // regular.
            BoldButton = AddButton("F", "Fett", FontStyle.Bold, (s, e) => ToggleStyle(FontStyle.Bold));
            ItalicButton = AddButton("K", "Kursiv", FontStyle.Italic, (s, e) => ToggleStyle(FontStyle.Italic));
            UnderlineButton = AddButton("U", "Unterstrichen", FontStyle.Underline, (s, e) => ToggleStyle(FontStyle.Underline));
            ToolBar.Items.Add(new ToolStripSeparator());
            LeftButton = AddButton("L", "Linksbündig", FontStyle.Regular, (s, e) => SetAlignment(HorizontalAlignment.Left));
            CenterButton = AddButton("Z", "Zentriert", FontStyle.Regular, (s, e) => SetAlignment(HorizontalAlignment.Center));
            RightButton = AddButton("R", "Rechtsbündig", FontStyle.Regular, (s, e) => SetAlignment(HorizontalAlignment.Right));

            // The box is added before the bar, so the bar docks first and takes the top strip, and
            // the box fills the rest; adding them in the other order would put the box under the
            // bar.
            Controls.Add(_RtfBox);
            Controls.Add(ToolBar);
            Size = new Size(300, 200);
        }

        private ToolStripButton AddButton(string Text, string ToolTip, FontStyle Style, EventHandler Click)
        {
            ToolStripButton button = new ToolStripButton(Text);
            button.ToolTipText = ToolTip;
            button.DisplayStyle = ToolStripItemDisplayStyle.Text;
            button.Font = new Font(ToolBar.Font, Style);
            button.Click += Click;
            ToolBar.Items.Add(button);
            return button;
        }

        /// <summary>
        /// The text box being edited.
        /// </summary>
        [Browsable(false)]
        public OKRichTextBox RtfBox
        {
            get { return _RtfBox; }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string Rtf
        {
            get { return _RtfBox.Rtf; }
            set { _RtfBox.Rtf = value; }
        }

        /// <summary>
        /// The content as RTF; plain text that is set is taken as text.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string RtfExt
        {
            get { return _RtfBox.RtfExt; }
            set { _RtfBox.RtfExt = value; }
        }

        public override string Text
        {
            get { return _RtfBox.Text; }
            set { _RtfBox.Text = value; }
        }

        [DefaultValue(false)]
        public bool ReadOnly
        {
            get { return _RtfBox.ReadOnly; }
            // The bar is disabled together with the box, so read-only text can't be restyled
            // through the buttons.
            set { _RtfBox.ReadOnly = value; ToolBar.Enabled = !value; }
        }

        public event EventHandler RtfExtChanged;

        /// <summary>
        /// Re-raised with the editor as the sender, so handlers see this control and not the inner
        /// box.
        /// </summary>
        private void RtfBox_RtfExtChanged(object sender, EventArgs e)
        {
            EventHandler handler = RtfExtChanged;
            if (handler != null)
                handler(this, e);
        }

        private void ToggleStyle(FontStyle Style)
        {
            // SelectionFont is null when the selection mixes fonts; the box font is then the base,
            // so the whole selection gets that font with one flag flipped.
            Font current = _RtfBox.SelectionFont ?? _RtfBox.Font;
            // XOR flips only the chosen flag: Bold|Italic ^ Bold gives Italic, and Italic ^ Bold
            // gives Bold|Italic.
            _RtfBox.SelectionFont = new Font(current, current.Style ^ Style);
            // Gives focus back to the text after the button click took it.
            _RtfBox.Focus();
            // Refreshes the check states at once, so the clicked button shows the new state.
            RtfBox_SelectionChanged(this, EventArgs.Empty);
        }

        private void SetAlignment(HorizontalAlignment Alignment)
        {
            _RtfBox.SelectionAlignment = Alignment;
            _RtfBox.Focus();
            RtfBox_SelectionChanged(this, EventArgs.Empty);
        }

        private void RtfBox_SelectionChanged(object sender, EventArgs e)
        {
            Font font = _RtfBox.SelectionFont;
            // A null font, from a mixed selection, unchecks all three style buttons.
            BoldButton.Checked = font != null && font.Bold;
            ItalicButton.Checked = font != null && font.Italic;
            UnderlineButton.Checked = font != null && font.Underline;
            // At most one alignment button is checked: the one that matches the selection
            // alignment.
            LeftButton.Checked = _RtfBox.SelectionAlignment == HorizontalAlignment.Left;
            CenterButton.Checked = _RtfBox.SelectionAlignment == HorizontalAlignment.Center;
            RightButton.Checked = _RtfBox.SelectionAlignment == HorizontalAlignment.Right;
        }
    }
}
