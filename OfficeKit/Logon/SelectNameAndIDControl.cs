/*
 * Lets the user pick one IdAndName entry, shown by its Name in a drop-down, with this control
 * acting as a modal dialog inside its host instead of a separate form. Both public show methods
 * fill the combo through Init, then ShowDialog makes the control visible and pumps messages until
 * a button, double-click or key handler sets DialogResult. The chosen Name is kept in
 * TryInitialSelection so the next call preselects it, and a cancel clears it. TabsBack decides
 * whether a cancel throws LogonAbortException or returns an empty result, and callers hide the
 * control afterwards with LogonDialogCleanup.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

namespace IxvoTia.OfficeKit.Logon
    {
    /// <summary>
    /// Control
    /// </summary>
    public class SelectNameAndIDControl : System.Windows.Forms.UserControl
        {
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Control
        /// </summary>
        private Wo5.GUITools.OKButton AuthenticateButton;

        /// <summary>
        /// Control
        /// </summary>
        private Wo5.GUITools.OKButton ExitButton;
        /// <summary>
        /// Control
        /// </summary>
        private OfficeKit.Krypton.Toolkit.KryptonComboBox comboBox1;
        /// <summary>
        /// Control
        /// </summary>
        private Wo5.GUITools.OKBorderEdge BorderEdgeBottom;
        /// <summary>
        /// Control
        /// </summary>
        private Wo5.GUITools.OKBorderEdge BorderEdgeRight;
        /// <summary>
        /// Control
        /// </summary>
        private Wo5.GUITools.OKBorderEdge BorderEdgeLeft;
        /// <summary>
        /// Control
        /// </summary>
        private Wo5.GUITools.OKBorderEdge BorderEdgeTop;
        /// <summary>
        /// Control
        /// </summary>
        private Wo5.GUITools.OKLabel HeaderLabel;
        /// <summary>
        /// Wird vom Control genutzt
        /// </summary>
        private DialogResult DialogResult;
        /// <summary>
        /// Wird vom Control genutzt
        /// </summary>
        private string TryInitialSelection;

        /// <summary>
        /// While true, Shift+Tab in the combo counts as cancel and any cancel throws
        /// LogonAbortException; while false, a cancel returns default or -1 instead. ShowDialog
        /// sets it back to true after every run.
        /// </summary>
        private bool TabsBack = true;





        /// <summary>
        /// Standardkonstruktor
        /// </summary>
        public SelectNameAndIDControl()
            {
            this.SuspendLayout();
            InitializeComponent();
            // InitializeComponent sets AutoScaleMode to Inherit, so DPI scaling has to be assigned
            // after that call to take effect.
            this.AutoScaleDimensions = new System.Drawing.SizeF(96, 96);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ResumeLayout(false);
            }

        /// <summary>
        /// Dataclean up
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
            {
            if (disposing && (components != null))
                {
                components.Dispose();
                }
            base.Dispose(disposing);
            }




        private void InitializeComponent()
            {
            this.AuthenticateButton = new Wo5.GUITools.OKButton();
            this.ExitButton = new Wo5.GUITools.OKButton();
            this.comboBox1 = new OfficeKit.Krypton.Toolkit.KryptonComboBox();
            this.BorderEdgeBottom = new Wo5.GUITools.OKBorderEdge();
            this.BorderEdgeRight = new Wo5.GUITools.OKBorderEdge();
            this.BorderEdgeLeft = new Wo5.GUITools.OKBorderEdge();
            this.BorderEdgeTop = new Wo5.GUITools.OKBorderEdge();
            this.HeaderLabel = new Wo5.GUITools.OKLabel();
            this.SuspendLayout();
            // 
            // AuthenticateButton
            // 
            this.AuthenticateButton.CausesValidation = false;
            this.AuthenticateButton.Location = new System.Drawing.Point(89, 147);
            this.AuthenticateButton.Name = "AuthenticateButton";
            this.AuthenticateButton.PaletteMode = OfficeKit.Krypton.Toolkit.PaletteMode.ProfessionalSystem;
            this.AuthenticateButton.Size = new System.Drawing.Size(100, 28);
            this.AuthenticateButton.TabIndex = 1;
            this.AuthenticateButton.Values.Text = "OK";
            this.AuthenticateButton.Click += new System.EventHandler(this.AuthenticateButton_Click);
            // 
            // ExitButton
            // 
            this.ExitButton.CausesValidation = false;
            this.ExitButton.Location = new System.Drawing.Point(195, 147);
            this.ExitButton.Name = "ExitButton";
            this.ExitButton.PaletteMode = OfficeKit.Krypton.Toolkit.PaletteMode.ProfessionalSystem;
            this.ExitButton.Size = new System.Drawing.Size(100, 28);
            this.ExitButton.TabIndex = 2;
            this.ExitButton.Values.Text = "Abbrechen";
            this.ExitButton.Click += new System.EventHandler(this.ExitButton_Click);
            // 
            // comboBox1
            // 
            this.comboBox1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBox1.DropDownWidth = 206;
            this.comboBox1.FormattingEnabled = false;
            this.comboBox1.Location = new System.Drawing.Point(89, 111);
            this.comboBox1.Name = "comboBox1";
            this.comboBox1.PaletteMode = OfficeKit.Krypton.Toolkit.PaletteMode.ProfessionalSystem;
            this.comboBox1.Size = new System.Drawing.Size(206, 20);
            this.comboBox1.TabIndex = 0;
            this.comboBox1.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.comboBox1_MouseDoubleClick);
            this.comboBox1.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.comboBox1_PreviewKeyDown);
            // 
            // BorderEdgeBottom
            // 
            this.BorderEdgeBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.BorderEdgeBottom.Location = new System.Drawing.Point(2, 198);
            this.BorderEdgeBottom.Name = "BorderEdgeBottom";
            this.BorderEdgeBottom.Size = new System.Drawing.Size(396, 2);
            this.BorderEdgeBottom.StateCommon.Color1 = System.Drawing.Color.DarkGray;
            this.BorderEdgeBottom.StateCommon.Width = 2;
            this.BorderEdgeBottom.TabIndex = 21;
            this.BorderEdgeBottom.TabStop = false;
            this.BorderEdgeBottom.Text = "okBorderEdge1";
            // 
            // BorderEdgeRight
            // 
            this.BorderEdgeRight.Dock = System.Windows.Forms.DockStyle.Right;
            this.BorderEdgeRight.Location = new System.Drawing.Point(398, 2);
            this.BorderEdgeRight.Name = "BorderEdgeRight";
            this.BorderEdgeRight.Orientation = System.Windows.Forms.Orientation.Vertical;
            this.BorderEdgeRight.Size = new System.Drawing.Size(2, 198);
            this.BorderEdgeRight.StateCommon.Color1 = System.Drawing.Color.DarkGray;
            this.BorderEdgeRight.StateCommon.Width = 2;
            this.BorderEdgeRight.TabIndex = 20;
            this.BorderEdgeRight.TabStop = false;
            this.BorderEdgeRight.Text = "okBorderEdge1";
            // 
            // BorderEdgeLeft
            // 
            this.BorderEdgeLeft.Dock = System.Windows.Forms.DockStyle.Left;
            this.BorderEdgeLeft.Location = new System.Drawing.Point(0, 2);
            this.BorderEdgeLeft.Name = "BorderEdgeLeft";
            this.BorderEdgeLeft.Orientation = System.Windows.Forms.Orientation.Vertical;
            this.BorderEdgeLeft.Size = new System.Drawing.Size(2, 198);
            this.BorderEdgeLeft.StateCommon.Color1 = System.Drawing.Color.DarkGray;
            this.BorderEdgeLeft.StateCommon.Width = 2;
            this.BorderEdgeLeft.TabIndex = 19;
            this.BorderEdgeLeft.TabStop = false;
            this.BorderEdgeLeft.Text = "okBorderEdge1";
            // 
            // BorderEdgeTop
            // 
            this.BorderEdgeTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.BorderEdgeTop.Location = new System.Drawing.Point(0, 0);
            this.BorderEdgeTop.Name = "BorderEdgeTop";
            this.BorderEdgeTop.Size = new System.Drawing.Size(400, 2);
            this.BorderEdgeTop.StateCommon.Color1 = System.Drawing.Color.DarkGray;
            this.BorderEdgeTop.StateCommon.Width = 2;
            this.BorderEdgeTop.TabIndex = 18;
            this.BorderEdgeTop.TabStop = false;
            this.BorderEdgeTop.Text = "okBorderEdge1";
            // 
            // HeaderLabel
            // 
            this.HeaderLabel.AutoSize = false;
            this.HeaderLabel.Location = new System.Drawing.Point(38, 36);
            this.HeaderLabel.Name = "HeaderLabel";
            this.HeaderLabel.PaletteMode = OfficeKit.Krypton.Toolkit.PaletteMode.ProfessionalSystem;
            this.HeaderLabel.Size = new System.Drawing.Size(339, 26);
            this.HeaderLabel.StateCommon.ShortText.Color1 = System.Drawing.Color.Black;
            this.HeaderLabel.StateCommon.ShortText.Font = new System.Drawing.Font("Microsoft Sans Serif", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.HeaderLabel.TabIndex = 22;
            this.HeaderLabel.TabStop = false;
            this.HeaderLabel.Values.Text = "HeaderLabel";
            // 
            // SelectNameAndIDControl
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.Controls.Add(this.HeaderLabel);
            this.Controls.Add(this.BorderEdgeBottom);
            this.Controls.Add(this.BorderEdgeRight);
            this.Controls.Add(this.BorderEdgeLeft);
            this.Controls.Add(this.BorderEdgeTop);
            this.Controls.Add(this.comboBox1);
            this.Controls.Add(this.ExitButton);
            this.Controls.Add(this.AuthenticateButton);
            this.MaximumSize = new System.Drawing.Size(500, 310);
            this.MinimumSize = new System.Drawing.Size(292, 100);
            this.Name = "SelectNameAndIDControl";
            this.Size = new System.Drawing.Size(400, 200);
            this.Load += new System.EventHandler(this.SelectNameAndIDControl_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

            }





        /// <summary>
        /// Der restliche Initalisierungsvorgang
        /// </summary>
        private void Init<SelectType>(string Header, List<SelectType> Choices) where SelectType : IdAndName
            {
            // DisplayMember "Name" makes the combo show each item's Name property, which Init also
            // uses for preselection.
            HeaderLabel.Text = Header;
            comboBox1.DataSource = Choices;
            comboBox1.DisplayMember = "Name";
            // Compares each Name with the remembered selection; for example, if the last pick was
            // "Meier" and it sits at index 2 of the new list, index 2 is preselected, otherwise
            // the combo keeps its default selection.
            int sel = Choices.FindIndex(delegate(SelectType Testee)
            {
            return TryInitialSelection == Testee.Name;
            });
            if (sel >= 0)
                {
                comboBox1.SelectedIndex = sel;
                }
            }

        /// <summary>
        /// Zeigt den Dialog an und liefert den gewählten Schlüssel
        /// </summary>
        internal SelectType ShowSelectObjectDialog<SelectType>(string Header, List<SelectType> Choices) where SelectType : IdAndName
            {
            Init(Header, Choices);
            // TabsBack is read before ShowDialog because ShowDialog resets it to true, so reading
            // it afterwards would always give true.
            var backw = TabsBack;
            if (System.Windows.Forms.DialogResult.OK == ShowDialog())
                {
                // Choices is the combo's DataSource, so the combo's index addresses the same item
                // in the list.
                var ret = Choices[comboBox1.SelectedIndex];
                TryInitialSelection = ret.Name;
                return ret;
                }
            else
                {
                ClearSelectionString();
                if (!backw)
                    {
                    return default(SelectType);
                    }
                throw new LogonAbortException();
                }
            }

        /// <summary>
        /// Zeigt den Dialog an und liefert den gewünschten Index zurück.
        /// </summary>
        internal int ShowSelectIndexDialog<T1>(string p, List<T1> Users, bool TabsBackwards) where T1 : IdAndName
            {
            // This setting lasts for one dialog only, since ShowDialog resets TabsBack to true
            // when it returns.
            TabsBack = TabsBackwards;
            return ShowSelectIndexDialog(p, Users);
            }

        /// <summary>
        /// Zeigt den Dialog an und liefert den gewünschten Index zurück.
        /// </summary>
        internal int ShowSelectIndexDialog<SelectType>(string Header, List<SelectType> Choices) where SelectType : IdAndName
            {
            Init(Header, Choices);
            var backw = TabsBack;
            if (System.Windows.Forms.DialogResult.OK == ShowDialog())
                {
                // With no ValueMember set, SelectedValue is the selected item itself, so it can be
                // cast back to SelectType.
                TryInitialSelection = ((SelectType)(comboBox1.SelectedValue)).Name;
                return comboBox1.SelectedIndex;
                }
            else
                {
                ClearSelectionString();
                if (!backw)
                    {
                    return -1;
                    }
                throw new LogonAbortException();
                }
            }

        /// <summary>
        /// ShowDialog leaves the control visible and in front, so callers use this to hide it once
        /// the logon steps are done.
        /// </summary>
        internal void LogonDialogCleanup()
            {
            SendToBack();
            Visible = false;
            }

        /// <summary>
        /// Zeigt den Dialog an.
        /// </summary>
        private DialogResult ShowDialog()
            {
            Visible = true;
            BringToFront();
            Cursor = Cursors.Arrow;
            comboBox1.Focus();
            // Clears the result of the previous run so the loop below waits for a fresh choice.
            DialogResult = DialogResult.None;
            // Busy-waits on the UI thread; Application.DoEvents lets the click and key handlers
            // run and set DialogResult, and without it the loop would never end.
            while (DialogResult == DialogResult.None)
                {
                Thread.Sleep(25);
                Application.DoEvents();
                }
            TabsBack = true;
            return DialogResult;
            }



        /// <summary>
        /// Doppelklick übernimmt die Auswahl
        /// </summary>
        /// <param name="sender">von wem kommt's</param>
        /// <param name="e">mit welchen daten geht's rein</param>
        private void comboBox1_MouseDoubleClick(object sender, MouseEventArgs e)
            {
            DialogResult = DialogResult.OK;
            }

        /// <summary>
        /// Clickevent
        /// </summary>
        private void AuthenticateButton_Click(object sender, EventArgs e)
            {
            DialogResult = DialogResult.OK;
            }

        /// <summary>
        /// Clickevent
        /// </summary>
        private void ExitButton_Click(object sender, EventArgs e)
            {
            DialogResult = DialogResult.Abort;
            }

        /// <summary>
        /// Handles return pressed
        /// </summary>
        private void comboBox1_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
            {
            // Return accepts only if focus could move to the OK button, so the combo is not left
            // holding focus.
            if (e.KeyCode == Keys.Return)//OnPreviewKeyDown
                {
                if (AuthenticateButton.Focus())
                    {
                    DialogResult = DialogResult.OK;
                    return;
                    }
                }
            else
                {
                // With TabsBack false, Shift+Tab matches neither branch and is left to normal
                // focus handling.
                if (TabsBack && e.Shift && e.KeyCode == Keys.Tab)
                    {
                    if (ExitButton.Focus())
                        {
                        DialogResult = DialogResult.Abort;
                        return;
                        }
                    }
                else if (!e.Shift && e.KeyCode == Keys.Tab)
                    {
                    // Plain Tab out of the combo accepts the current selection, just as OK does.
                    if (AuthenticateButton.Focus())
                        {
                        DialogResult = DialogResult.OK;
                        }
                    }
                }
            }


        /// <summary>
        /// Lets callers name the entry to preselect the next time a dialog is shown.
        /// </summary>
        internal void SetSelectionString(string p)
            {
            TryInitialSelection = p;
            }


        /// <summary>
        /// Returns the remembered Name and forgets it, so the next Init preselects nothing.
        /// </summary>
        internal string ClearSelectionString()
            {
            var ret = TryInitialSelection;
            TryInitialSelection = null;
            return ret;
            }


        private void SelectNameAndIDControl_Load(object sender, EventArgs e)
            {
            }
        }
    }
