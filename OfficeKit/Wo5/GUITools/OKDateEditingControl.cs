/*
 * Makes the date box usable as a grid editing control and gives it single-key date commands. The
 * grid sets EditingControlDataGridView and the row index, asks EditingControlWantsInputKey about
 * keys, and reads back EditingControlFormattedValue. Text changes mark the cell dirty through that
 * grid reference. DGVCell_Validating feeds the grid's validating event into the control's own
 * validation. In WndProc, key-down messages sent to the control itself become either a digit typed
 * into the inner text box or a call to one of the date box's click handlers.
 */
using System;
using System.Windows.Forms;
using IxvoTia.OfficeKit.Krypton.Toolkit;
using System.Drawing;
using System.Security.Permissions;

namespace IxvoTia.Wo5.GUITools
{
    public class OKDateEditingControl : OKDateBox, IDataGridViewEditingControl
    {

        /// <summary>
        /// Grid reference that the grid sets through EditingControlDataGridView; OnTextChanged
        /// relies on it.
        /// </summary>
        private DataGridView dataGridView;


        /// <summary>
        /// Set on every text change; the grid can reset it through EditingControlValueChanged.
        /// </summary>
        private bool valueChanged;


        private int rowIndex;


        public OKDateEditingControl()
            : base()
        {
        }


        /// <summary>
        /// DataGridViewCellValidatingEventArgs is a CancelEventArgs, so a Validating handler on
        /// this control that sets Cancel also cancels the grid's cell validation.
        /// </summary>
        internal void DGVCell_Validating(object sender, DataGridViewCellValidatingEventArgs e)
        {
            this.OnValidating(e);
        }


        public DateTime Value
        {
            get
            {
                DateTime result;
                // Parses with the current culture. Empty or unparsable text gives
                // DateTime.MinValue, which EditingControlFormattedValue treats as no value.
                if (!DateTime.TryParse(this.Text, out result))
                {
                    return DateTime.MinValue;
                }
                return result;
            }
            set
            {
                // Writes the current culture's short date form, which TryParse in the getter reads
                // back.
                this.Text = value.ToShortDateString();
            }
        }

        /// <summary>
        /// Processes Windows messages.
        /// </summary>
        /// <param name="m">The Windows <see cref="Message"/> to process.</param>
        protected override void WndProc(ref Message m)
        {
            switch ((WM)m.Msg)
            {
                // Each key-down message sent to the control itself (the grid hands it the key that
                // starts an edit) is either handled here in full or, when the control does not want
                // the key, swallowed; text is then only inserted through SelectedText below. Keys
                // typed into its text box go the text box's own way (OnKeyDown, OnKeyPress, the grid).
                case WM.KEYFIRST when m.HWnd != this.TextBox.Handle:

                    // WParam holds the virtual key code and ModifierKeys adds the Shift, Control
                    // and Alt keys held right now, so Shift+M arrives as Keys.M | Keys.Shift.
                    Keys key = (Keys)(int)m.WParam | ModifierKeys;

                    // Verify if we should handle the key

                    if (this.EditingControlWantsInputKey(key, false))

                    {
                        // Passing false for the grid makes the default branch of
                        // EditingControlWantsInputKey return true, so plain letters and digits get
                        // this far. The character stays '\0' for any key without a case below,
                        // such as Ctrl combinations, and such keys are dropped with no effect.
                        char OutPutChar = '\0';
                        // Converts Upper Keys without Shift
                        switch ((Keys)m.WParam | ModifierKeys)
                        {
                            // Top-row digits and keypad digits map to the same character.
                            case Keys.D0:
                            case Keys.NumPad0:
                                OutPutChar = '0';
                                break;

                            case Keys.D1:
                            case Keys.NumPad1:
                                OutPutChar = '1';
                                break;

                            case Keys.D2:
                            case Keys.NumPad2:
                                OutPutChar = '2';
                                break;

                            case Keys.D3:
                            case Keys.NumPad3:
                                OutPutChar = '3';
                                break;

                            case Keys.D4:
                            case Keys.NumPad4:
                                OutPutChar = '4';
                                break;

                            case Keys.D5:
                            case Keys.NumPad5:
                                OutPutChar = '5';
                                break;

                            case Keys.D6:
                            case Keys.NumPad6:
                                OutPutChar = '6';
                                break;

                            case Keys.D7:
                            case Keys.NumPad7:
                                OutPutChar = '7';
                                break;

                            case Keys.D8:
                            case Keys.NumPad8:
                                OutPutChar = '8';
                                break;

                            case Keys.D9:
                            case Keys.NumPad9:
                                OutPutChar = '9';
                                break;

                            // H and K act the same with or without Shift. J, M and T give an
                            // upper-case command with Shift and a lower-case one without, so t
                            // calls TagPlus_Click and Shift+T calls TagMinus_Click.
                            case Keys.H:
                            case Keys.H | Keys.Shift:
                                OutPutChar = 'H';
                                break;

                            case Keys.K:
                            case Keys.K | Keys.Shift:
                                OutPutChar = 'K';
                                break;

                            case Keys.J | Keys.Shift:
                                OutPutChar = 'J';
                                break;

                            case Keys.M | Keys.Shift:
                                OutPutChar = 'M';
                                break;

                            case Keys.T | Keys.Shift:
                                OutPutChar = 'T';
                                break;

                            case Keys.J:
                                OutPutChar = 'j';
                                break;

                            case Keys.M:
                                OutPutChar = 'm';
                                break;

                            case Keys.T:
                                OutPutChar = 't';
                                break;

                        }

                        // Examines Output

                        if (Char.IsDigit(OutPutChar))
                        {
                            // A digit replaces the current selection of the inner text box, or is
                            // inserted at the caret when nothing is selected.
                            this.TextBox.SelectedText = OutPutChar.ToString();
                        }
                        else
                        {
                            switch (OutPutChar)
                            {

                                // --- Heute ----------------------------------------
                                case 'H':
                                    // The click handlers are called directly, with a null sender
                                    // and null event args.
                                    this.Heute_Click(null, null);
                                    break;


                                // --- Jahr -----------------------------------------
                                case 'j':
                                    this.JahrPlus_Click(null, null);
                                    break;

                                case 'J':
                                    this.JahrMinus_Click(null, null);
                                    break;


                                // --- m --------------------------------------------
                                case 'm':
                                    this.MonatPlus_Click(null, null);
                                    break;

                                case 'M':
                                    this.MonatMinus_Click(null, null);
                                    break;


                                // --- T --------------------------------------------
                                case 't':
                                    this.TagPlus_Click(null, null);
                                    break;

                                case 'T':
                                    this.TagMinus_Click(null, null);
                                    break;


                                // --- Kalender -------------------------------------
                                case 'K':
                                    this.Kalender_Click(null, null);
                                    break;
                            }

                        }
                        
                    }

                    break;

                case WM.KEYUP:
                default:
                    // Key-up messages and all other messages take the base path unchanged.
                    base.WndProc(ref m);
                    break;
            }
        }




        #region IDataGridViewEditingControl Members


        public object EditingControlFormattedValue
        {
            get
            {
                // Empty or unparsable text is reported as null, which
                // OKDateCell.ParseFormattedValue stores as DBNull.
                if (this.Value == DateTime.MinValue)
                {
                    return null;
                }
                return this.Text;
            }
            set
            {
                // A value that is not a string sets the text to null.
                string formattedValue = value as string;
                this.Text = formattedValue;
            }
        }


        public object GetEditingControlFormattedValue(DataGridViewDataErrorContexts context)
        {
            return this.EditingControlFormattedValue;
        }


        public void ApplyCellStyleToEditingControl(DataGridViewCellStyle dataGridViewCellStyle)
        {
            this.Font = dataGridViewCellStyle.Font;
            // The font is always applied. A failure when setting ForeColor or BackColor is
            // swallowed, and if ForeColor fails, BackColor is not set.
            try
            {
                this.ForeColor = dataGridViewCellStyle.ForeColor;
                this.BackColor = dataGridViewCellStyle.BackColor;
            }
            catch
            {
            }
        }


        public int EditingControlRowIndex
        {
            get
            {
                return this.rowIndex;
            }
            set
            {
                this.rowIndex = value;
            }
        }


        public bool EditingControlWantsInputKey(Keys key, bool dataGridViewWantsInputKey)
        {
            // Let the date box handle keys that are not handled by the GridView.
            switch (key & (Keys.KeyCode | Keys.Control))
            {
                // Shift and Alt are masked off before matching. Left stays in the box while the
                // caret can still move or text is selected. At position 0 with nothing selected it
                // returns false and the grid gets the key.
                case Keys.Left | Keys.Control:
                case Keys.Left:
                    return (SelectionStart != 0) || SelectionLength != 0;

                // Right mirrors Left against the end of the text.
                case Keys.Right | Keys.Control:
                case Keys.Right:
                    return (SelectionStart != Text.Length) || SelectionLength != 0;

                case Keys.X | Keys.Control:
                case Keys.C | Keys.Control:
                    // Cut and copy stay in the box while text is selected; otherwise they stay
                    // only when the grid does not want the key.
                    return SelectionLength > 0 || !dataGridViewWantsInputKey;

                case Keys.V | Keys.Control:
                case Keys.A | Keys.Control:
                case Keys.Z | Keys.Control:
                    // Paste, select all and undo always go to the box.
                    return true;

                case Keys.Up:
                case Keys.Y | Keys.Control:
                case Keys.W | Keys.Control:
                case Keys.B | Keys.Control:
                    return !dataGridViewWantsInputKey;

                default:
                    // Every remaining key goes to the box exactly when the grid does not claim it.
                    return !dataGridViewWantsInputKey;
            }
        }


        /// <summary>
        /// Does nothing: selectAll is ignored and the selection is left as it is.
        /// </summary>
        public void PrepareEditingControlForEdit(bool selectAll)
        {
        }


        public bool RepositionEditingControlOnValueChange
        {
            // The grid keeps the control where it is when its value changes.
            get { return false; }
        }


        public DataGridView EditingControlDataGridView
        {
            get
            {
                return this.dataGridView;
            }
            set
            {
                this.dataGridView = value;
            }
        }


        public bool EditingControlValueChanged
        {
            get
            {
                return this.valueChanged;
            }
            set
            {
                this.valueChanged = value;
            }
        }


        public Cursor EditingPanelCursor
        {
            get
            {
                // The grid shows the control's own cursor over the editing panel.
                return base.Cursor;
            }
        }

        #endregion


        protected override void OnTextChanged(EventArgs e)
        {
            // The grid reference must already be set when the text changes. Marking the cell dirty
            // tells the grid that the edit has a value to commit.
            this.valueChanged = true;
            this.EditingControlDataGridView.NotifyCurrentCellDirty(true);
            base.OnTextChanged(e);
        }
        /// <summary>
        /// Set while OnGotFocus runs, so a GotFocus caused by forwarding focus to the text box does
        /// not re-enter it.
        /// </summary>
        private bool FocusRecursionLock = false;

        /// <summary>
        /// Raises the <see cref="System.Windows.Forms.Control.GotFocus"/> event.
        /// </summary>
        /// <param name="e">An <see cref="System.EventArgs"/> that contains the event data.</param>
        protected override void OnGotFocus(EventArgs e)
        {
            if (FocusRecursionLock)
            {
                // GotFocus is already handled
                return;
            }
            FocusRecursionLock = true;
            try
            {
                // First forward focus to nested input control
                if (TextBox.CanFocus)
                {
                    // On this path base.OnGotFocus is not called, so GotFocus is not raised for
                    // this control itself.
                    this.TextBox.Focus();
                }
                else
                {
                    base.OnGotFocus(e);
                }
            }
            finally
            {
                // Ensure recursion lock is freed
                FocusRecursionLock = false;
            }
        }
    }

}
