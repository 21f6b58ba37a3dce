using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace IxvoTia.OfficeKit.ErrorHandling
{
	partial class WiederherstellungsAuswahl : Form
	{

		#region Vom Windows Form-Designer generierter Code

		/// <summary>
		/// Bereinigung aller verwendeten Ressourcen.
		/// </summary>
		/// <param name="disposing">True, wenn verwaltete Ressourcen gelöscht werden sollen; andernfalls False.</param>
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

		/// <summary> 
		/// Erforderliche Designervariable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

        private DataGridView GridWiederherstellungsdaten;
        private Button btRestore;
        private Button btAbort;
        private Button btRestoreDelete;
        private GroupBox GrpAktionWiederherstellung;
        private Label lblInfo;

		/// <summary>
		/// Erforderliche Methode für die Designerunterstützung.
		/// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
		/// </summary>
		private void InitializeComponent()
		{
            this.GridWiederherstellungsdaten = new System.Windows.Forms.DataGridView();
            this.btRestore = new System.Windows.Forms.Button();
            this.btAbort = new System.Windows.Forms.Button();
            this.btRestoreDelete = new System.Windows.Forms.Button();
            this.GrpAktionWiederherstellung = new System.Windows.Forms.GroupBox();
            this.lblInfo = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.GridWiederherstellungsdaten)).BeginInit();
            this.GrpAktionWiederherstellung.SuspendLayout();
            this.SuspendLayout();
            // 
            // GridWiederherstellungsdaten
            // 
            this.GridWiederherstellungsdaten.AllowUserToAddRows = false;
            this.GridWiederherstellungsdaten.AllowUserToDeleteRows = false;
            this.GridWiederherstellungsdaten.AllowUserToResizeRows = false;
            this.GridWiederherstellungsdaten.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.GridWiederherstellungsdaten.Location = new System.Drawing.Point(21, 36);
            this.GridWiederherstellungsdaten.Name = "GridWiederherstellungsdaten";
            this.GridWiederherstellungsdaten.ReadOnly = true;
            this.GridWiederherstellungsdaten.RowHeadersWidth = 20;
            this.GridWiederherstellungsdaten.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            this.GridWiederherstellungsdaten.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.GridWiederherstellungsdaten.Size = new System.Drawing.Size(170, 188);
            this.GridWiederherstellungsdaten.TabIndex = 0;
            // 
            // btRestore
            // 
            this.btRestore.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btRestore.Location = new System.Drawing.Point(212, 116);
            this.btRestore.Name = "btRestore";
            this.btRestore.Size = new System.Drawing.Size(196, 74);
            this.btRestore.TabIndex = 2;
            this.btRestore.Text = "wiederherstellen\r\n\r\n(ohne Löschung der Wiederherstellungesdaten)\r\n";
            // 
            // btAbort
            // 
            this.btAbort.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btAbort.Location = new System.Drawing.Point(212, 196);
            this.btAbort.Name = "btAbort";
            this.btAbort.Size = new System.Drawing.Size(196, 28);
            this.btAbort.TabIndex = 3;
            this.btAbort.Text = "überspringen";
            // 
            // btRestoreDelete
            // 
            this.btRestoreDelete.DialogResult = System.Windows.Forms.DialogResult.Yes;
            this.btRestoreDelete.Location = new System.Drawing.Point(212, 36);
            this.btRestoreDelete.Name = "btRestoreDelete";
            this.btRestoreDelete.Size = new System.Drawing.Size(196, 74);
            this.btRestoreDelete.TabIndex = 1;
            this.btRestoreDelete.Text = "wiederherstellen\r\n\r\n(inkl. Löschung der Wiederherstellungsdaten)\r\n";
            // 
            // GrpAktionWiederherstellung
            // 
            this.GrpAktionWiederherstellung.Controls.Add(this.GridWiederherstellungsdaten);
            this.GrpAktionWiederherstellung.Controls.Add(this.btAbort);
            this.GrpAktionWiederherstellung.Controls.Add(this.btRestore);
            this.GrpAktionWiederherstellung.Controls.Add(this.btRestoreDelete);
            this.GrpAktionWiederherstellung.Location = new System.Drawing.Point(12, 98);
            this.GrpAktionWiederherstellung.Name = "GrpAktionWiederherstellung";
            this.GrpAktionWiederherstellung.Size = new System.Drawing.Size(427, 250);
            this.GrpAktionWiederherstellung.TabIndex = 5;
            this.GrpAktionWiederherstellung.TabStop = false;
            this.GrpAktionWiederherstellung.Text = "mögliche Wiederherstellungen";
            // 
            // lblInfo
            // 
            this.lblInfo.AutoSize = true;
            this.lblInfo.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblInfo.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(192)))), ((int)(((byte)(64)))), ((int)(((byte)(0)))));
            this.lblInfo.Location = new System.Drawing.Point(41, 41);
            this.lblInfo.Name = "lblInfo";
            this.lblInfo.Size = new System.Drawing.Size(354, 18);
            this.lblInfo.TabIndex = 6;
            this.lblInfo.Text = "Es wurden Wiederherstellungsdaten gefunden!\n";
            // 
            // WiederherstellungsAuswahl
            // 
            this.AcceptButton = this.btRestore;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btAbort;
            this.ClientSize = new System.Drawing.Size(453, 367);
            this.ControlBox = false;
            this.Controls.Add(this.lblInfo);
            this.Controls.Add(this.GrpAktionWiederherstellung);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Name = "WiederherstellungsAuswahl";
            this.Text = "Wiederherstellung";
            this.TopMost = true;
            ((System.ComponentModel.ISupportInitialize)(this.GridWiederherstellungsdaten)).EndInit();
            this.GrpAktionWiederherstellung.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

		}

		#endregion
	}
}
