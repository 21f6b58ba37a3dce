/*
 * Turns keys typed in the box into search requests. OnKeyDown catches F3, Ctrl+Enter and plain
 * Enter before the base text box sees them, and raises SearchRequest or FastSearchRequest through
 * the protected On methods, which subclasses can override. OnKeyPress then discards typed
 * characters that are outside Chars_Allowed.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace IxvoTia.Wo5.GUITools
{
    /// <summary>
    /// Text box of a search field: Enter asks for the fast search (FastSearchRequest) and, with
    /// TabOnEnterKey, moves on to the next control; F3 or Ctrl+Enter asks for the full search
    /// (SearchRequest). Chars_Allowed, when not empty, limits the characters that can be typed.
    /// </summary>
    public class OKSearchBox : OKTextbox
    {
        private string _Chars_Allowed = string.Empty;

        public OKSearchBox()
            : base()
        {
        }

        [Category("KIT.Behavior"), DefaultValue("")]
        [Description("The characters that can be typed; empty allows all.")]
        public string Chars_Allowed
        {
            get { return _Chars_Allowed; }
            // Null is stored as empty, so OnKeyPress can read Length without a null check, and a
            // null setting allows every character.
            set { _Chars_Allowed = value ?? string.Empty; }
        }

        [Category("KIT.Behavior"), DefaultValue(false)]
        [Description("Moves the focus to the next control after Enter started the fast search.")]
        public bool TabOnEnterKey { get; set; }

        [Category("KIT.Event")]
        public event EventHandler SearchRequest;

        [Category("KIT.Event")]
        public event EventHandler FastSearchRequest;

        protected virtual void OnSearchRequest(EventArgs e)
        {
            // Copied to a local so that a handler removed between the check and the call cannot
            // leave a null delegate to invoke.
            EventHandler handler = SearchRequest;
            if (handler != null)
                handler(this, e);
        }

        protected virtual void OnFastSearchRequest(EventArgs e)
        {
            EventHandler handler = FastSearchRequest;
            if (handler != null)
                handler(this, e);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            // Tested before plain Enter, so Ctrl+Enter gives the full search rather than the fast
            // one. SuppressKeyPress keeps the key from reaching KeyPress.
            if (e.KeyCode == Keys.F3 || (e.KeyCode == Keys.Enter && e.Control))
            {
                e.Handled = true;
                e.SuppressKeyPress = true;
                OnSearchRequest(EventArgs.Empty);
                return;
            }
            if (e.KeyCode == Keys.Enter && !e.Alt && !e.Shift)
            {
                e.Handled = true;
                e.SuppressKeyPress = true;
                OnFastSearchRequest(EventArgs.Empty);
                // Moves forward among tab stops, including nested controls, and wraps from the
                // last control to the first.
                if (TabOnEnterKey && this.Parent != null)
                    this.Parent.SelectNextControl(this, true, true, true, true);
                return;
            }
            base.OnKeyDown(e);
        }

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            // Control characters such as Backspace always pass. With Chars_Allowed set to
            // "0123456789", typing 'a' is swallowed while Backspace still deletes.
            if (_Chars_Allowed.Length > 0 && !char.IsControl(e.KeyChar) && _Chars_Allowed.IndexOf(e.KeyChar) < 0)
            {
                e.Handled = true;
                return;
            }
            base.OnKeyPress(e);
        }
    }
}
