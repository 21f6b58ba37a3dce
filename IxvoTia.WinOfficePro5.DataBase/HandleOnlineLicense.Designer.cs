namespace IxvoTia.WinOfficePro5.DataBase
{
    partial class HandleOnlineLicense
    {
        /// <summary>
        /// Erforderliche Designervariable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Verwendete Ressourcen bereinigen.
        /// </summary>
        /// <param name="disposing">True, wenn verwaltete Ressourcen gelöscht werden sollen; andernfalls False.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Vom Windows Form-Designer generierter Code

        /// <summary>
        /// Erforderliche Methode für die Designerunterstützung.
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            this.PaneContainer = new IxvoTia.Wo5.GUITools.OKPanel();
            this.wo5StatusBar1 = new IxvoTia.OfficeKit.Framework.Shared.GUIBase.Wo5.BaseForms.Wo5StatusBar();
            this.PaneNav = new IxvoTia.Wo5.GUITools.OKPanel();
            this.btnBack = new IxvoTia.Wo5.GUITools.OKButton();
            this.btnOK = new IxvoTia.Wo5.GUITools.OKButton();
            this.btnAbort = new IxvoTia.Wo5.GUITools.OKButton();
            this.PaneInfo = new IxvoTia.Wo5.GUITools.OKPanel();
            this.LblInfotext = new IxvoTia.Wo5.GUITools.OKLabel();
            ((System.ComponentModel.ISupportInitialize)(this.PaneContainer)).BeginInit();
            this.PaneContainer.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.PaneNav)).BeginInit();
            this.PaneNav.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.PaneInfo)).BeginInit();
            this.PaneInfo.SuspendLayout();
            this.SuspendLayout();
            // 
            // PaneContainer
            // 
            this.PaneContainer.Controls.Add(this.PaneNav);
            this.PaneContainer.Controls.Add(this.wo5StatusBar1);
            this.PaneContainer.Controls.Add(this.PaneInfo);
            this.PaneContainer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.PaneContainer.Location = new System.Drawing.Point(0, 0);
            this.PaneContainer.Name = "PaneContainer";
            this.PaneContainer.Size = new System.Drawing.Size(831, 563);
            this.PaneContainer.TabIndex = 0;
            // 
            // wo5StatusBar1
            // 
            this.wo5StatusBar1.ButtonBarWidth = 0;
            this.wo5StatusBar1.Dock = System.Windows.Forms.DockStyle.Top;
            this.wo5StatusBar1.Location = new System.Drawing.Point(0, 100);
            this.wo5StatusBar1.Name = "wo5StatusBar1";
            this.wo5StatusBar1.Size = new System.Drawing.Size(831, 32);
            this.wo5StatusBar1.TabIndex = 3;
            this.wo5StatusBar1.UserInfo = "Admin";
            this.wo5StatusBar1.WorkInfo = null;
            this.wo5StatusBar1.WorkInfoColor = System.Drawing.Color.Empty;
            // 
            // PaneNav
            // 
            this.PaneNav.Controls.Add(this.btnBack);
            this.PaneNav.Controls.Add(this.btnOK);
            this.PaneNav.Controls.Add(this.btnAbort);
            this.PaneNav.Dock = System.Windows.Forms.DockStyle.Top;
            this.PaneNav.Location = new System.Drawing.Point(0, 132);
            this.PaneNav.Name = "PaneNav";
            this.PaneNav.Padding = new System.Windows.Forms.Padding(10);
            this.PaneNav.Size = new System.Drawing.Size(831, 66);
            this.PaneNav.TabIndex = 1;
            // 
            // btnBack
            // 
            this.btnBack.Dock = System.Windows.Forms.DockStyle.Right;
            this.btnBack.Location = new System.Drawing.Point(551, 10);
            this.btnBack.Name = "btnBack";
            this.btnBack.Size = new System.Drawing.Size(90, 46);
            this.btnBack.TabIndex = 2;
            this.btnBack.Values.Text = "Zurück";
            this.btnBack.Visible = false;
            // 
            // btnOK
            // 
            this.btnOK.Dock = System.Windows.Forms.DockStyle.Right;
            this.btnOK.Location = new System.Drawing.Point(641, 10);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(90, 46);
            this.btnOK.TabIndex = 1;
            this.btnOK.Values.Text = "OK";
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnAbort
            // 
            this.btnAbort.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnAbort.Dock = System.Windows.Forms.DockStyle.Right;
            this.btnAbort.Location = new System.Drawing.Point(731, 10);
            this.btnAbort.Margin = new System.Windows.Forms.Padding(10);
            this.btnAbort.Name = "btnAbort";
            this.btnAbort.Size = new System.Drawing.Size(90, 46);
            this.btnAbort.TabIndex = 0;
            this.btnAbort.Values.Text = "Abbruch";
            // 
            // PaneInfo
            // 
            this.PaneInfo.Controls.Add(this.LblInfotext);
            this.PaneInfo.Dock = System.Windows.Forms.DockStyle.Top;
            this.PaneInfo.Location = new System.Drawing.Point(0, 0);
            this.PaneInfo.Name = "PaneInfo";
            this.PaneInfo.Size = new System.Drawing.Size(831, 100);
            this.PaneInfo.TabIndex = 2;
            // 
            // LblInfotext
            // 
            this.LblInfotext.AutoSize = false;
            this.LblInfotext.Dock = System.Windows.Forms.DockStyle.Fill;
            this.LblInfotext.LabelStyle = IxvoTia.OfficeKit.Krypton.Toolkit.LabelStyle.TitleControl;
            this.LblInfotext.Location = new System.Drawing.Point(0, 0);
            this.LblInfotext.Name = "LblInfotext";
            this.LblInfotext.Size = new System.Drawing.Size(831, 100);
            this.LblInfotext.TabIndex = 0;
            this.LblInfotext.TabStop = false;
            this.LblInfotext.Values.Text = "Online Lizenz aktivieren";
            // 
            // HandleOnlineLicense
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnAbort;
            this.ClientSize = new System.Drawing.Size(831, 563);
            this.Controls.Add(this.PaneContainer);
            this.Name = "HandleOnlineLicense";
            this.Text = "HandleOnlineLicense";
            ((System.ComponentModel.ISupportInitialize)(this.PaneContainer)).EndInit();
            this.PaneContainer.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.PaneNav)).EndInit();
            this.PaneNav.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.PaneInfo)).EndInit();
            this.PaneInfo.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private IxvoTia.Wo5.GUITools.OKPanel PaneContainer;
        private IxvoTia.Wo5.GUITools.OKPanel PaneNav;
        private IxvoTia.Wo5.GUITools.OKButton btnBack;
        private IxvoTia.Wo5.GUITools.OKButton btnOK;
        private IxvoTia.Wo5.GUITools.OKButton btnAbort;
        private IxvoTia.Wo5.GUITools.OKPanel PaneInfo;
        private IxvoTia.Wo5.GUITools.OKLabel LblInfotext;
        private OfficeKit.Framework.Shared.GUIBase.Wo5.BaseForms.Wo5StatusBar wo5StatusBar1;
    }
}
