namespace IxvoTia.Wo5.Tools.Search_Extra_Controls
{
    partial class ButtonSelect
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

        #region Component Designer generated code

        private void InitializeComponent()
        {
            ((System.ComponentModel.ISupportInitialize)(this.okPnlExtra)).BeginInit();
            this.SuspendLayout();
            // 
            // okPnlExtra
            // 
            this.okPnlExtra.Padding = new System.Windows.Forms.Padding(3);
            this.okPnlExtra.Size = new System.Drawing.Size(164, 305);
            // 
            // ButtonSelect
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.Name = "ButtonSelect";
            this.Size = new System.Drawing.Size(164, 380);
            ((System.ComponentModel.ISupportInitialize)(this.okPnlExtra)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
