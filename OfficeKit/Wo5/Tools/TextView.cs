/*
 * Shows one column of the binding source's current row as plain text in a read-only multiline box.
 * It is like RTFView without the RTF handling and the Connect and DisConnect flag, so it reads the
 * row right away at construction and again on every CurrentChanged. Dispose unsubscribes.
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
  public class TextView : ExtraControlBase
  {
    OKBindingSource Source;
    string DataMember;

    private System.ComponentModel.IContainer components;
    private OKTextboxLight OKTextboxLight1;

    private TextView()
    {
      InitializeComponent();
    }
    public TextView(OKBindingSource TextSource
      , OfficeKit.Shared.DataBaseSearch.ExtraViewSettings Settings)
      : this()
    {
      DrawBorder = false;
      HeaderText = Settings.HeaderText;
      Description = Settings.Description;
      // RefreshText indexes the row by DataMember, so the name must be resolved before the first
      // refresh.
      DataMember = AttachedColumnName(TextSource, Settings.ViewColumnName);
      Source = TextSource;
      // Source is set just above because RefreshText reads Source.Current. The handler is attached
      // only after the first refresh.
      RefreshText();
      Source.CurrentChanged += new EventHandler(Source_CurrentChanged);
    }
    private void RefreshText()
    {
      OKTextboxLight1.SuspendLayout();
      try
      {
        // Clearing first means a missing column, a null value or a non-row current item leaves the
        // box empty instead of showing the previous row.
        OKTextboxLight1.Clear();
        DataRowView Row = Source.Current as DataRowView;
        if (Row != null)
        {
          string TheebText;
          try
          {
            TheebText = Row.Row[DataMember] as string;
          }
          catch
          {
            // A DataMember that is not a column throws here, and the box stays cleared. The
            // finally block still resumes layout.
            return;
          }
          if (TheebText != null)
          {
            OKTextboxLight1.Text = TheebText;
          }
        }
      }
      finally
      {
        OKTextboxLight1.ResumeLayout();
      }
    }
    private void Source_CurrentChanged(object sender, EventArgs e)
    {
      RefreshText();
    }
    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      if (disposing && (Source != null))
      {
        // Detaching keeps the source from refreshing a disposed view.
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
			this.OKTextboxLight1 = new IxvoTia.Wo5.GUITools.OKTextboxLight();
			((System.ComponentModel.ISupportInitialize)(this.okPnlExtra)).BeginInit();
			this.okPnlExtra.SuspendLayout();
			this.SuspendLayout();
			// 
			// okPnlExtra
			// 
			this.okPnlExtra.Controls.Add(this.OKTextboxLight1);
			this.okPnlExtra.Size = new System.Drawing.Size(502, 145);
			// 
			// OKTextboxLight1
			// 
			this.OKTextboxLight1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.OKTextboxLight1.Location = new System.Drawing.Point(0, 0);
			this.OKTextboxLight1.MarkTextOnEnter = true;
			this.OKTextboxLight1.Multiline = true;
			this.OKTextboxLight1.Name = "OKTextboxLight1";
			this.OKTextboxLight1.ProvidedInfo = "";
			this.OKTextboxLight1.ReadOnly = true;
			this.OKTextboxLight1.Size = new System.Drawing.Size(502, 145);
			this.OKTextboxLight1.TabIndex = 0;
			this.OKTextboxLight1.TabOnEnterKey = true;
			// 
			// RTFView
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.Name = "RTFView";
			this.Size = new System.Drawing.Size(502, 220);
			((System.ComponentModel.ISupportInitialize)(this.okPnlExtra)).EndInit();
			this.okPnlExtra.ResumeLayout(false);
			this.okPnlExtra.PerformLayout();
			this.ResumeLayout(false);

    }

    #endregion
  }
}
