/*
 * Shows one column of the binding source's current row in a read-only rich text box, loading the
 * value as RTF and falling back to plain text. The public constructor resolves the column through
 * AttachedColumnName, refreshes once and subscribes to CurrentChanged so every row change repaints
 * the box. Connect and DisConnect flip the Connected flag and refresh. While disconnected the box
 * is emptied and no row is read.
 */
using System;
using System.Drawing;
using System.Data;
using System.Windows.Forms;
using IxvoTia.Wo5.GUITools;
using IxvoTia.OfficeKit.Krypton.Toolkit;
using IxvoTia.OfficeKit.Remoting;

namespace IxvoTia.Wo5.Tools
{
	public class RTFView : ExtraControlBase
	{
		private System.ComponentModel.IContainer components;
		private OKRichTextBox okRichTextBox1;
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			// Removing the handler stops the source from calling RefreshText on a disposed view.
			if (disposing && Source != null)
			{
				Source.CurrentChanged -= new EventHandler(Source_CurrentChanged);
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.okRichTextBox1 = new IxvoTia.Wo5.GUITools.OKRichTextBox();
			((System.ComponentModel.ISupportInitialize)(this.okPnlExtra)).BeginInit();
			this.okPnlExtra.SuspendLayout();
			this.SuspendLayout();
			// 
			// okPnlExtra
			// 
			this.okPnlExtra.Controls.Add(this.okRichTextBox1);
			this.okPnlExtra.Size = new System.Drawing.Size(502, 145);
			// 
			// okRichTextBox1
			// 
			this.okRichTextBox1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.okRichTextBox1.InputControlStyle = IxvoTia.OfficeKit.Krypton.Toolkit.InputControlStyle.Standalone;
			this.okRichTextBox1.Location = new System.Drawing.Point(0, 0);
			this.okRichTextBox1.Name = "okRichTextBox1";
			this.okRichTextBox1.PaletteMode = IxvoTia.OfficeKit.Krypton.Toolkit.PaletteMode.Global;
			this.okRichTextBox1.ReadOnly = true;
			this.okRichTextBox1.ScrollBars = System.Windows.Forms.RichTextBoxScrollBars.Both;
			this.okRichTextBox1.Size = new System.Drawing.Size(502, 145);
			this.okRichTextBox1.TabIndex = 0;
			this.okRichTextBox1.Text = "";
			// 
			// RTFView
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.Name = "RTFView";
			this.Size = new System.Drawing.Size(502, 220);
			((System.ComponentModel.ISupportInitialize)(this.okPnlExtra)).EndInit();
			this.okPnlExtra.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion
		/// <summary>
		/// Starts false, so the refresh in the constructor leaves the box empty until Connect is
		/// called.
		/// </summary>
		bool Connected;
		OKBindingSource Source;
		string DataMember;

		private RTFView()
		{
			InitializeComponent();
		}
		public RTFView(OKBindingSource TextSource
		, OfficeKit.Shared.DataBaseSearch.ExtraViewSettings Settings)
			: this()
		{
     
			string DataMemberName = AttachedColumnName(TextSource, Settings.ViewColumnName);

      DrawBorder = false;
      HeaderText = Settings.HeaderText;
			Description = Settings.Description;
			DataMember = DataMemberName;
			Source = TextSource;
			RefreshText();
			Source.CurrentChanged += new EventHandler(Source_CurrentChanged);
		}
		private void RefreshText()
		{
			if (!Connected)
			{
				// Writes only when there is text, which skips a needless text change on a box that
				// is already empty.
				if (!string.IsNullOrEmpty(okRichTextBox1.Text))
				{
					okRichTextBox1.Text = string.Empty;
				}
				return;
			}
			okRichTextBox1.SuspendLayout();
			try
			{
				okRichTextBox1.Clear();
				DataRowView Row = Source.Current as DataRowView;
				if (Row != null)
				{
					string TheebText;
					try
					{
						// A name that is not a column makes the indexer throw, and the return
						// leaves the cleared box empty. A non-string value such as DBNull becomes
						// null through as, which also shows nothing.
						TheebText = Row.Row[DataMember] as string;
					}
					catch
					{
						return;
					}
					if (TheebText != null)
					{
						try
						{
							// If the Rtf setter throws, the same value is shown as plain text.
							okRichTextBox1.Rtf = TheebText;
						}
						catch
						{
							okRichTextBox1.Text = TheebText;
						}
					}
				}
			}
			finally
			{
				// Runs on the early return too, so every SuspendLayout is matched.
				okRichTextBox1.ResumeLayout();
			}
		}
		public override void Connect()
		{
			if (!Connected)
			{
				Connected = true;
				RefreshText();
			}
		}
		public override void DisConnect()
		{
			if (Connected)
			{
				Connected = false;
				RefreshText();
			}
		}
		private void Source_CurrentChanged(object sender, EventArgs e)
		{
			RefreshText();
		}
	}
}
