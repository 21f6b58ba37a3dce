/*
 * A modal window that asks for a print report name and enables OK only when the trimmed text meets
 * three conditions: it is non-empty, the path-character replacement helper leaves it unchanged,
 * and it is not in the caller's list of existing names. Every text change reruns that check, which
 * also sets the message label to explain a rejection.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;
using IxvoTia.OfficeKit.Helpers;

namespace IxvoTia.Wo5.PrintManager
{
	internal class GetNewNameDialog : IxvoTia.OfficeKit.Krypton.Toolkit.KryptonForm
	{
		private System.ComponentModel.IContainer components;
		private IxvoTia.Wo5.GUITools.OKButton okButton;
		private IxvoTia.Wo5.GUITools.OKTextboxLight OKTextboxLight1;
		private IxvoTia.Wo5.GUITools.OKButton okBtCancel;
		private System.Windows.Forms.Label label1;

		#region create/dispose
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.okButton = new IxvoTia.Wo5.GUITools.OKButton();
			this.OKTextboxLight1 = new IxvoTia.Wo5.GUITools.OKTextboxLight();
			this.okBtCancel = new IxvoTia.Wo5.GUITools.OKButton();
			this.label1 = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// okButton
			// 
			this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.okButton.Location = new System.Drawing.Point(112, 85);
			this.okButton.Name = "okButton";
			this.okButton.Size = new System.Drawing.Size(93, 28);
			this.okButton.TabIndex = 1;
			this.okButton.Values.Text = "OK";
			// 
			// OKTextboxLight1
			// 
			this.OKTextboxLight1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
									| System.Windows.Forms.AnchorStyles.Right));
			this.OKTextboxLight1.Chars_Allowed = "";
			this.OKTextboxLight1.Location = new System.Drawing.Point(12, 12);
			this.OKTextboxLight1.MarkTextOnEnter = true;
			this.OKTextboxLight1.Name = "OKTextboxLight1";
			this.OKTextboxLight1.ProvidedInfo = "";
			this.OKTextboxLight1.Size = new System.Drawing.Size(292, 20);
			this.OKTextboxLight1.TabIndex = 0;
			this.OKTextboxLight1.TabOnEnterKey = true;
			this.OKTextboxLight1.Validating += new System.ComponentModel.CancelEventHandler(this.OKTextboxLight1_Validating);
			this.OKTextboxLight1.TextChanged += new System.EventHandler(this.OKTextboxLight1_TextChanged);
			// 
			// okBtCancel
			// 
			this.okBtCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.okBtCancel.Location = new System.Drawing.Point(211, 85);
			this.okBtCancel.Name = "okBtCancel";
			this.okBtCancel.Size = new System.Drawing.Size(93, 28);
			this.okBtCancel.TabIndex = 2;
			this.okBtCancel.Values.Text = "Abbrechen";
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(12, 35);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(292, 47);
			this.label1.TabIndex = 3;
			this.label1.Text = "Ein Druckbericht mit diesem Namen existiert bereits!";
			this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// GetNewNameDialog
			// 
			this.AcceptButton = this.okButton;
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
			this.CancelButton = this.okBtCancel;
			this.ClientSize = new System.Drawing.Size(316, 126);
			this.ControlBox = false;
			this.Controls.Add(this.label1);
			this.Controls.Add(this.OKTextboxLight1);
			this.Controls.Add(this.okBtCancel);
			this.Controls.Add(this.okButton);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.Name = "GetNewNameDialog";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Neuer Druckbericht Name";
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		public GetNewNameDialog(string Header, List<string> ExistingNames)
		{
			this.InitializeComponent();
			// The list is held by reference, so later changes to it by the caller affect
			// validation; a null list means no name is taken.
			Names = ExistingNames;
			if (!string.IsNullOrEmpty(Header))
				this.Text = Header;
		}

		private List<string> Names;

		private void OKTextboxLight1_Validating(object sender, CancelEventArgs e)
		{
			string S = OKTextboxLight1.Text.Trim();
			if (string.IsNullOrEmpty(S))
			{
				label1.Text = "Bitte den Namen des Druckberichts eingeben!";
				okButton.Enabled = false;
			}
			else if (!S.Equals(OfficeKitHelpers.ReplaceInvalidPathCharacters(S, true)))
			{
				okButton.Enabled = false;
				// Generate new string
				var l = System.IO.Path.GetInvalidFileNameChars();
				// The message lists every invalid file-name character except control and
				// whitespace characters, separated by commas.
				StringBuilder SB = new StringBuilder();
				foreach (char c in l)
				{
					if (!char.IsControl(c) && !char.IsWhiteSpace(c))
					{
						if (SB.Length > 0)
							SB.Append(@", ");
						SB.Append(c);
					}
				}

				label1.Text = @"Der Name des Druckberichts enthält mindestens ein unerlaubtes Zeichen: " + SB.ToString();
			}
			else if (Names == null || !Names.Contains(S))
			{
				// List.Contains compares case-sensitively with the trimmed text, so an existing
				// name differing only in case is accepted.
				label1.Text = string.Empty;
				okButton.Enabled = true;
			}
			else
			{
				okButton.Enabled = false;
				label1.Text = "Ein Druckbericht mit diesem Namen existiert bereits!";
			}
		}

		internal string NewName
		{
			// Returns the untrimmed text, although validation looked at the trimmed form.
			get { return OKTextboxLight1.Text; }
			set { OKTextboxLight1.Text = value; }
		}

		private void OKTextboxLight1_TextChanged(object sender, EventArgs e)
		{
			// Runs the validation on every edit so the OK button and the message follow the text
			// as it is typed.
			this.OKTextboxLight1_Validating(null, new CancelEventArgs());
		}
	}
}
