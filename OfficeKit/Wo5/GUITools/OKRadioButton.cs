/*
 * A Krypton radio button that handles Tab and Enter to move focus: forward to NextTabControl, or
 * with Shift back to PreviousTabControl, and along the tab order via GUIHelpers when no target is
 * set. Enter does this only while TabOnEnterKey is true and Ctrl isn't held, and the key press is
 * suppressed whenever focus moves.
 */
using System.ComponentModel;
using System.Windows.Forms;
using IxvoTia.OfficeKit.Krypton.Toolkit;

namespace IxvoTia.Wo5.GUITools
{
    public sealed class OKRadioButton : KryptonRadioButton
    {
        Control _NextTabControl;
        Control _PreviousTabControl;
        bool _TabOnEnterKey = true;

        public OKRadioButton()
        {
        }

        /// <summary>
        /// KeyDown for Tab-Control
        /// </summary>
        /// <param name="e"></param>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            // The base handler runs first, so KeyDown subscribers see the key before focus moves.
            base.OnKeyDown(e);
            switch (e.KeyCode)
            {
                case Keys.Tab:
                    MoveFocus(e);
                    break;

                case Keys.Return:
                    // Ctrl+Enter is left to normal key processing.
                    if (TabOnEnterKey & !e.Control)
                    {
                        MoveFocus(e);
                    }
                    break;
            }
        }

        private void MoveFocus(KeyEventArgs e)
        {
            // Shift picks both the backward target and the backward search direction.
            Control ctrl = e.Shift ? _PreviousTabControl : _NextTabControl;
            if (ctrl != null)
            {
                // If the target can't take focus, focus moves on from it in tab order in the same
                // direction instead.
                if (ctrl.CanFocus && ctrl.TabStop)
                    ctrl.Focus();
                else
                {
                    GUIHelpers.GoToNextControlInTabOrder(ctrl, !e.Shift);
                }
                e.SuppressKeyPress = true;    // van dont send the tab 
            }
            else
            {
                // With no target set, the search starts from this button in the chosen direction.
                GUIHelpers.GoToNextControlInTabOrder(this, !e.Shift);
                e.SuppressKeyPress = true;    // van dont send the tab 
            }
        }

        #region Properties
        [DefaultValue(null)]
        [Category("KIT.Behavior")]
        [Description("Next Control or ControlContainer in TAB-Order")]
        public Control NextTabControl
        {
            get { return _NextTabControl; }
            set { _NextTabControl = value; }
        }

        [DefaultValue(null)]
        [Category("KIT.Behavior")]
        [Description("Previous Control or ControlContainer in TAB-Order")]
        public Control PreviousTabControl
        {
            get { return _PreviousTabControl; }
            set { _PreviousTabControl = value; }
        }

        /// <summary>
        /// By default Enter advances focus like Tab.
        /// </summary>
        [DefaultValue(true)]
        [Category("KIT.Behavior")]
        [Description("If TabOnEnterKey=true: after EnterKey the focus is set to the next control.")]
        public bool TabOnEnterKey
        {
            get { return _TabOnEnterKey; }
            set { _TabOnEnterKey = value; } 
        }
        #endregion
    }
}
