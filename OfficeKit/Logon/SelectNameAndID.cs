/*
 * Shows a borderless, fixed-size dialog where the user picks one entry of a list by its Name from
 * a combo box during logon. Back colour and transparency key are both red, so red areas of the
 * form are see-through around the background image. Each call binds the given list, shows the form
 * modally over an owner and returns the chosen item or its index. Any result other than OK throws
 * LogonAbortException. Double-clicking the combo box or pressing Shift+Return confirms like the OK
 * button.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;

namespace IxvoTia.OfficeKit.Logon
{
    public class SelectNameAndID : Form
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        private Label HeaderLabel;
        private ComboBox comboBox1;
        private Button ExitButton;
        private Button AuthenticateButton;

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SelectNameAndID));
            this.HeaderLabel = new System.Windows.Forms.Label();
            this.comboBox1 = new System.Windows.Forms.ComboBox();
            this.ExitButton = new System.Windows.Forms.Button();
            this.AuthenticateButton = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // HeaderLabel
            // 
            this.HeaderLabel.AutoSize = true;
            this.HeaderLabel.BackColor = System.Drawing.Color.Transparent;
            this.HeaderLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.HeaderLabel.ForeColor = System.Drawing.Color.White;
            this.HeaderLabel.Location = new System.Drawing.Point(12, 24);
            this.HeaderLabel.Name = "HeaderLabel";
            this.HeaderLabel.Size = new System.Drawing.Size(69, 13);
            this.HeaderLabel.TabIndex = 0;
            this.HeaderLabel.Text = "Überschrift";
            // 
            // comboBox1
            // 
            this.comboBox1.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.Append;
            this.comboBox1.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            this.comboBox1.FormattingEnabled = true;
            this.comboBox1.Location = new System.Drawing.Point(12, 40);
            this.comboBox1.Name = "comboBox1";
            this.comboBox1.Size = new System.Drawing.Size(268, 21);
            this.comboBox1.TabIndex = 1;
            this.comboBox1.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.comboBox1_MouseDoubleClick);
            this.comboBox1.KeyUp += new System.Windows.Forms.KeyEventHandler(this.comboBox1_KeyUp);
            // 
            // ExitButton
            // 
            this.ExitButton.BackColor = System.Drawing.Color.LightSteelBlue;
            this.ExitButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.ExitButton.Location = new System.Drawing.Point(149, 67);
            this.ExitButton.MaximumSize = new System.Drawing.Size(75, 23);
            this.ExitButton.MinimumSize = new System.Drawing.Size(75, 23);
            this.ExitButton.Name = "ExitButton";
            this.ExitButton.Size = new System.Drawing.Size(75, 23);
            this.ExitButton.TabIndex = 6;
            this.ExitButton.Text = "Abbruch";
            this.ExitButton.UseVisualStyleBackColor = false;
            // 
            // AuthenticateButton
            // 
            this.AuthenticateButton.BackColor = System.Drawing.Color.LightSteelBlue;
            this.AuthenticateButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.AuthenticateButton.Location = new System.Drawing.Point(68, 67);
            this.AuthenticateButton.Name = "AuthenticateButton";
            this.AuthenticateButton.Size = new System.Drawing.Size(75, 23);
            this.AuthenticateButton.TabIndex = 5;
            this.AuthenticateButton.Text = "Verifizieren";
            this.AuthenticateButton.UseVisualStyleBackColor = false;
            // 
            // SelectNameAndID
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.BackColor = System.Drawing.Color.Red;
            this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
            this.ClientSize = new System.Drawing.Size(292, 100);
            this.Controls.Add(this.ExitButton);
            this.Controls.Add(this.AuthenticateButton);
            this.Controls.Add(this.comboBox1);
            this.Controls.Add(this.HeaderLabel);
            this.DoubleBuffered = true;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.MaximumSize = new System.Drawing.Size(292, 100);
            this.MinimumSize = new System.Drawing.Size(292, 100);
            this.Name = "SelectNameAndID";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "SelectNameAndID";
            this.TransparencyKey = System.Drawing.Color.Red;
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        public SelectNameAndID()
        {
            this.SuspendLayout();
            this.InitializeComponent();
            // InitializeComponent sets AutoScaleMode to Inherit, so these lines must follow it to
            // switch scaling to DPI with 96 DPI as the design baseline.
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Hides the parameterless Form.ShowDialog inside this class and always returns Cancel, so
        /// the methods below call the overload that takes an owner.
        /// </summary>
        private DialogResult ShowDialog()
        {
            return DialogResult.Cancel;
        }

        internal SelectType ShowSelectObjectDialog<SelectType>(String Header, List<SelectType> Choices, IWin32Window owner) where SelectType : IdAndName
        {
            this.HeaderLabel.Text = Header;

            // Binding to the list means SelectedIndex matches an index into Choices.
            this.comboBox1.DataSource    = Choices;
            this.comboBox1.DisplayMember = "Name";

            // On OK with no item selected, SelectedIndex is -1 and the logon is aborted below.
            if (DialogResult.OK == this.ShowDialog(owner) && this.comboBox1.SelectedIndex >= 0)
                return Choices[this.comboBox1.SelectedIndex];

            // Cancel or closing the dialog ends the logon through this exception.
            throw new LogonAbortException();
        }
        /// <summary>
        /// Unlike ShowSelectObjectDialog, OK with nothing selected returns -1 rather than aborting,
        /// so callers must check the index before using it on Choices.
        /// </summary>
        internal Int32 ShowSelectIndexDialog<SelectType>(String Header, List<SelectType> Choices, IWin32Window owner) where SelectType : IdAndName
        {
            this.HeaderLabel.Text = Header;

            this.comboBox1.DataSource    = Choices;
            this.comboBox1.DisplayMember = "Name";

            if (DialogResult.OK == this.ShowDialog(owner))
                return this.comboBox1.SelectedIndex ;
            throw new LogonAbortException();
        }

        private void comboBox1_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            // Setting DialogResult before Close makes ShowDialog return OK, so a double-click
            // confirms the item currently shown.
            DialogResult = DialogResult.OK;
            Close();

        }

        private void comboBox1_KeyUp(object sender, KeyEventArgs e)
        {
            // Only Shift+Return confirms here; plain Return is left to the combo box.
            if (e.Shift && e.KeyCode == Keys.Return)
            {
                DialogResult = DialogResult.OK;
                Close();
            }
        }
    }
}
