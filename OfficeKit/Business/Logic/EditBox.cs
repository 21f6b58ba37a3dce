/*
 * A generic editor for a single value. The caller sets EditValue and groupBox1.Text before showing
 * the dialog, and reads EditValue back after OK.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace IxvoTia.OfficeKit.Business.Logic
{
	/// <summary>
	/// Small modal dialog to edit one value in a text box. The value is shown with and read back
	/// through the TypeConverter of T; groupBox1's text describes the value, the form's text is the
	/// header. OK is only taken when the text converts to T.
	/// </summary>
	public class EditBox<T> : Form
	{
		public GroupBox groupBox1;
		private TextBox textBox1;
		private Button buttonOK;
		private Button buttonCancel;

		public EditBox()
		{
			InitializeComponent();
		}

		private void InitializeComponent()
		{
			this.groupBox1 = new GroupBox();
			this.textBox1 = new TextBox();
			this.buttonOK = new Button();
			this.buttonCancel = new Button();
			this.groupBox1.SuspendLayout();
			this.SuspendLayout();
			// 
			// groupBox1
			// 
			this.groupBox1.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.groupBox1.Controls.Add(this.textBox1);
			this.groupBox1.Location = new System.Drawing.Point(12, 12);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(360, 50);
			this.groupBox1.TabIndex = 0;
			this.groupBox1.TabStop = false;
			// 
			// textBox1
			// 
			this.textBox1.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.textBox1.Location = new System.Drawing.Point(8, 20);
			this.textBox1.Name = "textBox1";
			this.textBox1.Size = new System.Drawing.Size(344, 20);
			this.textBox1.TabIndex = 0;
			// 
			// buttonOK
			// 
			this.buttonOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.buttonOK.Location = new System.Drawing.Point(216, 72);
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.Size = new System.Drawing.Size(75, 23);
			this.buttonOK.TabIndex = 1;
			this.buttonOK.Text = "OK";
			this.buttonOK.Click += new EventHandler(this.buttonOK_Click);
			// 
			// buttonCancel
			// 
			this.buttonCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.buttonCancel.DialogResult = DialogResult.Cancel;
			this.buttonCancel.Location = new System.Drawing.Point(297, 72);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Size = new System.Drawing.Size(75, 23);
			this.buttonCancel.TabIndex = 2;
			this.buttonCancel.Text = "Abbrechen";
			// 
			// EditBox
			// 
			this.AcceptButton = this.buttonOK;
			this.CancelButton = this.buttonCancel;
			this.ClientSize = new System.Drawing.Size(384, 107);
			this.Controls.Add(this.groupBox1);
			this.Controls.Add(this.buttonOK);
			this.Controls.Add(this.buttonCancel);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "EditBox";
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.groupBox1.ResumeLayout(false);
			this.groupBox1.PerformLayout();
			this.ResumeLayout(false);
		}

		/// <summary>
		/// The edited value; null shows as an empty text box.
		/// </summary>
		public T EditValue
		{
			get
			{
				// Empty text turns into null only for reference types. For a value type, the empty
				// string still goes to the converter, which decides the outcome.
				if (textBox1.Text.Length == 0 && !typeof(T).IsValueType)
					return default(T);
				return (T)TypeDescriptor.GetConverter(typeof(T)).ConvertFromString(textBox1.Text);
			}
			set
			{
				textBox1.Text = value == null ? string.Empty : TypeDescriptor.GetConverter(typeof(T)).ConvertToString(value);
			}
		}

		private void buttonOK_Click(object sender, EventArgs e)
		{
			try
			{
				// Reads EditValue only to test that the conversion succeeds; the result is
				// discarded.
				T Dummy = this.EditValue;
			}
			catch (Exception ex)
			{
				MessageBox.Show(this, ex.Message, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
				// Returning without setting DialogResult keeps the dialog open so the user can
				// correct the text.
				return;
			}
			// buttonOK has no DialogResult of its own, so only this line closes the dialog, and
			// only after a valid conversion.
			this.DialogResult = DialogResult.OK;
		}
	}
}
