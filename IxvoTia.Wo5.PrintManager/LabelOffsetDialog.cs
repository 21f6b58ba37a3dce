/*
 * Builds a fixed-size modal dialog with one number field where the user enters the label on the
 * sheet at which printing starts, from 1 to 999. The caller shows the form and, after OK, reads
 * the number from the internal number field; the two buttons only set the dialog result and close
 * it.
 */
using System;
using System.Windows.Forms;

namespace IxvoTia.Wo5.PrintManager
{
	/// <summary>
	/// Asks on which label of the sheet (counted from 1) the print starts.
	/// </summary>
	internal sealed class LabelOffsetDialog : IxvoTia.OfficeKit.Krypton.Toolkit.KryptonForm
	{
		internal readonly NumericUpDown LabelOffset = new NumericUpDown();

		public LabelOffsetDialog()
		{
			Label label = new Label();
			Button okButton = new Button();
			Button cancelButton = new Button();
			SuspendLayout();

			label.AutoSize = true;
			label.Location = new System.Drawing.Point(12, 15);
			label.Text = "Druck beginnt bei Etikett Nr.:";

			LabelOffset.Location = new System.Drawing.Point(190, 12);
			LabelOffset.Size = new System.Drawing.Size(70, 20);
			// Raising Minimum to 1 also lifts the field's initial value from 0 to 1, so the dialog
			// opens on the first label.
			LabelOffset.Minimum = 1;
			LabelOffset.Maximum = 999;
			LabelOffset.TabIndex = 0;

			okButton.DialogResult = DialogResult.OK;
			okButton.Location = new System.Drawing.Point(90, 48);
			okButton.Size = new System.Drawing.Size(80, 26);
			okButton.Text = "OK";
			okButton.TabIndex = 1;

			cancelButton.DialogResult = DialogResult.Cancel;
			cancelButton.Location = new System.Drawing.Point(180, 48);
			cancelButton.Size = new System.Drawing.Size(80, 26);
			cancelButton.Text = "Abbrechen";
			cancelButton.TabIndex = 2;

			// Enter and Escape act as the OK and cancel buttons.
			AcceptButton = okButton;
			CancelButton = cancelButton;
			ClientSize = new System.Drawing.Size(275, 86);
			Controls.AddRange(new Control[] { label, LabelOffset, okButton, cancelButton });
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			Text = "Etiketten-Startposition";
			ResumeLayout(false);
			PerformLayout();
		}
	}
}
