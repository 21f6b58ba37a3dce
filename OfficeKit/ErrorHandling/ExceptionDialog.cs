/*
 * Lays out a fixed-size error form: an icon, three stacked labels, a read-only scrolling details
 * box and three bottom-right buttons. No texts or handlers are set here.
 */
using System.Drawing;
using System.Windows.Forms;

namespace IxvoTia.OfficeKit.ErrorHandling
{
    /// <summary>
    /// Dialog of ApplicationErrorHandling: what happened, how the user is affected, what the user can
    /// do, details, and up to three buttons that ApplicationErrorHandling labels and assigns.
    /// </summary>
    internal sealed class ExceptionDialog : Form
    {
        internal Label ErrorBox;
        internal Label ScopeBox;
        internal Label ActionBox;
        internal TextBox txtMore;
        /// <summary>
        /// The buttons get no text, DialogResult or click handler here; until one is set, a click
        /// does not close the dialog.
        /// </summary>
        internal Button btn1;
        internal Button btn2;
        internal Button btn3;
        internal PictureBox PictureBox1;

        public ExceptionDialog()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.PictureBox1 = new PictureBox();
            this.ErrorBox = new Label();
            this.ScopeBox = new Label();
            this.ActionBox = new Label();
            this.txtMore = new TextBox();
            this.btn1 = new Button();
            this.btn2 = new Button();
            this.btn3 = new Button();
            ((System.ComponentModel.ISupportInitialize)(this.PictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // PictureBox1
            // 
            this.PictureBox1.Location = new Point(12, 12);
            this.PictureBox1.Size = new Size(32, 32);
            this.PictureBox1.SizeMode = PictureBoxSizeMode.CenterImage;
            // 
            // ErrorBox
            // 
            this.ErrorBox.Location = new Point(56, 12);
            this.ErrorBox.Size = new Size(416, 48);
            // 
            // ScopeBox
            // 
            this.ScopeBox.Location = new Point(56, 64);
            this.ScopeBox.Size = new Size(416, 40);
            // 
            // ActionBox
            // 
            this.ActionBox.Location = new Point(56, 108);
            this.ActionBox.Size = new Size(416, 40);
            // 
            // txtMore
            // 
            this.txtMore.Location = new Point(12, 156);
            this.txtMore.Multiline = true;
            this.txtMore.ReadOnly = true;
            this.txtMore.ScrollBars = ScrollBars.Both;
            this.txtMore.Size = new Size(460, 140);
            // 
            // btn1, btn2, btn3
            // 
            this.btn1.Location = new Point(235, 306);
            this.btn1.Size = new Size(75, 23);
            this.btn2.Location = new Point(316, 306);
            this.btn2.Size = new Size(75, 23);
            this.btn3.Location = new Point(397, 306);
            this.btn3.Size = new Size(75, 23);
            // 
            // ExceptionDialog
            // 
            this.ClientSize = new Size(484, 341);
            this.Controls.Add(this.PictureBox1);
            this.Controls.Add(this.ErrorBox);
            this.Controls.Add(this.ScopeBox);
            this.Controls.Add(this.ActionBox);
            this.Controls.Add(this.txtMore);
            this.Controls.Add(this.btn1);
            this.Controls.Add(this.btn2);
            this.Controls.Add(this.btn3);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "[Product] - Fehler";
            ((System.ComponentModel.ISupportInitialize)(this.PictureBox1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
