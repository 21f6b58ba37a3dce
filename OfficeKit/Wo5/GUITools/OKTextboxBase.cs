using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace IxvoTia.Wo5.GUITools
{
    /// <summary>
    /// Base class for implementing a speaking textbox.
    /// </summary>
    public abstract class OKTextboxBase : IxvoTia.OfficeKit.Krypton.Toolkit.KryptonTextBox, GUIHelpers.ICustomTabOrder
    {
        #region Properties

        /// <summary>
        /// Set in OnKeyDown for every key and read in the following OnKeyPress, so the filter is
        /// decided per key.
        /// </summary>
        private bool CheckInput = true;
        private bool _TabOnEnterKey = true;

        /// <summary>
        /// Get or set if the Textbox will be resized to fit the size.
        /// </summary>
        public override bool AutoSize
        {
            get
            {
                return base.AutoSize;
            }
            set
            {
                base.AutoSize = value;
            }
        }

        #endregion

        #region overridden Methods

        protected override bool IsInputKey(Keys keyData)
        {
            if (keyData == System.Windows.Forms.Keys.Tab)
                return true;
            return base.IsInputKey(keyData);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);

            // Control and editing keys listed below leave the filter off so they are never blocked
            // by Chars_Allowed.
            CheckInput = false;
            switch (e.KeyCode)
            {
                case System.Windows.Forms.Keys.CapsLock:
                    break;

                case System.Windows.Forms.Keys.ShiftKey:
                    break;

                case System.Windows.Forms.Keys.ControlKey:
                    break;

                case System.Windows.Forms.Keys.Back:
                    break;

                case System.Windows.Forms.Keys.Tab:

                    Control ct;
                    {
                        if (!e.Shift)
                            ct = this._NextTabControl;
                        else
                            ct = this._PreviousTabControl;
                    }

                    if (ct != null)
                    {
                        if (ct.CanFocus && ct.TabStop)
                            ct.Focus();
                        else
                            GUIHelpers.GoToNextControlInTabOrder(ct, !e.Shift);

                        e.SuppressKeyPress = true;
                    }
                    else
                    {
                        GUIHelpers.GoToNextControlInTabOrder(this, !e.Shift);
                        e.SuppressKeyPress = true;
                    }

                    break;

                case System.Windows.Forms.Keys.Return:
                    if (this._TabOnEnterKey && !e.Control)
                    {
                        // Enter follows the same path as Tab, so NextTabControl and
                        // PreviousTabControl apply to it as well.
                        goto case System.Windows.Forms.Keys.Tab;
                    }
                    break;

                case System.Windows.Forms.Keys.A:
                    if (!e.Control)
                        goto default;
                    break;

                case System.Windows.Forms.Keys.F2:
                    // F2 toggles: with a selection the caret moves to the end; without one, all
                    // text is selected. Empty text does nothing.
                    if (base.TextLength > 0)
                    {
                        if (base.SelectionLength > 0)
                        {
                            base.SelectionStart = base.TextLength;
                            base.SelectionLength = 0;
                            break;
                        }
                        else
                        {
                            base.SelectAll();
                            break;
                        }
                    }
                    break;

                default:
                    // Filtering applies only if Chars_Allowed is non-empty; an empty string allows
                    // every character.
                    CheckInput = (!string.IsNullOrEmpty(this.Chars_Allowed));
                    break;
            }
        }

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            if (this.CheckInput)
            {
                // Characters not in Chars_Allowed are dropped. A null Chars_Allowed would throw
                // here, as IndexOf runs on it directly.
                if (this.Chars_Allowed.IndexOf(e.KeyChar) == -1)
                {
                    e.Handled = true;
                }
            }
            base.OnKeyPress(e);
        }

        protected override void WndProc(ref Message m)
        {
            // Mono's X11 driver reads a click within the double-click time at the same point of another box as a double
            // click, which gives no focus; Windows sends that box a first click.
            if (m.Msg == 0x0203 && !Focused) // WM_LBUTTONDBLCLK
                m.Msg = 0x0201; // WM_LBUTTONDOWN
            base.WndProc(ref m);
            // Mono takes the mouse for a click after its focus move, also where the move showed a message box (another
            // field's check) that took the button's release: the text box kept the mouse and took the next click,
            // wherever it was; a click whose release is gone holds no mouse, as under Windows
            if (m.Msg == 0x0201 && Capture && (MouseButtons & MouseButtons.Left) == 0)
                Capture = false;
        }

        #endregion

        #region new public methods

        /// <summary>
        /// Gets or sets a value indicating whether tabonenter key.
        /// </summary>
        /// <value><c>true</c> if tabonenter key; otherwise, <c>false</c>.</value>
        [Description("If TabOnEnterKey=true: after EnterKey the focus is set to the next control.")]
        [Category("KIT.Behavior")]
        public bool TabOnEnterKey
        {
            get { return _TabOnEnterKey; }
            set { _TabOnEnterKey = value; }
        }

        #endregion

        #region Chars_Allowed

        [Description("Allowed Chars for Input into control.")]
        [DefaultValue("")]
        [Category("KIT.Behavior")]
        private string _Chars_Allowed = string.Empty;

        public string Chars_Allowed
        {
            get { return _Chars_Allowed; }
            set
            {
                _Chars_Allowed = value;
            }
        }

        #endregion


        #region TAB CustomControl

        private Control _NextTabControl;

        [Description("Next Control or ControlContainer in TAB-Order")]
        [Category("KIT.Behavior")]
        [DefaultValue(null)]
        public Control NextTabControl
        {
            get { return _NextTabControl; }
            set { _NextTabControl = value; }
        }

        private Control _PreviousTabControl;

        [Description("Previous Control or ControlContainer in TAB-Order")]
        [Category("KIT.Behavior")]
        [DefaultValue(null)]
        public Control PreviousTabControl
        {
            get { return _PreviousTabControl; }
            set { _PreviousTabControl = value; }
        }

        #endregion

        public override Cursor Cursor
        {
            get
            {
                return base.Cursor;
            }
            set
            {
                base.Cursor = value;
                // The inner TextBox is given the cursor as well, since it covers the control's
                // area where the mouse actually sits.
                base.TextBox.Cursor = value;
            }
        }

    }
}
