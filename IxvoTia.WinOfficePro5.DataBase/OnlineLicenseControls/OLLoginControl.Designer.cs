namespace IxvoTia.WinOfficePro5.DataBase.OnlineLicenseControls
{
    partial class OLLoginControl
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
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
            this.okLabel1 = new IxvoTia.Wo5.GUITools.OKLabel();
            this.okLinkForgotPwd = new IxvoTia.Wo5.GUITools.OKLinkLabel();
            this.tbxUser = new IxvoTia.Wo5.GUITools.OKTextbox();
            this.tbxPassword = new IxvoTia.Wo5.GUITools.OKTextbox();
            this.okLabel2 = new IxvoTia.Wo5.GUITools.OKLabel();
            this.okLabel3 = new IxvoTia.Wo5.GUITools.OKLabel();
            this.okRegister = new IxvoTia.Wo5.GUITools.OKLinkLabel();
            this.SuspendLayout();
            // 
            // okLabel1
            // 
            this.okLabel1.AutoSize = false;
            this.okLabel1.Location = new System.Drawing.Point(25, 16);
            this.okLabel1.Name = "okLabel1";
            this.okLabel1.Size = new System.Drawing.Size(185, 25);
            this.okLabel1.TabIndex = 6;
            this.okLabel1.TabStop = false;
            this.okLabel1.Values.Text = "Lizenzkonto Anmeldung";
            // 
            // okLinkForgotPwd
            // 
            this.okLinkForgotPwd.Location = new System.Drawing.Point(225, 108);
            this.okLinkForgotPwd.Name = "okLinkForgotPwd";
            this.okLinkForgotPwd.Size = new System.Drawing.Size(122, 20);
            this.okLinkForgotPwd.TabIndex = 3;
            this.okLinkForgotPwd.Values.Text = "Passwort vergessen?";
            // 
            // tbxUser
            // 
            this.tbxUser.Chars_Allowed = "";
            this.tbxUser.Location = new System.Drawing.Point(130, 47);
            this.tbxUser.MarkTextOnEnter = true;
            this.tbxUser.Name = "tbxUser";
            this.tbxUser.ProvidedInfo = "";
            this.tbxUser.Size = new System.Drawing.Size(217, 20);
            this.tbxUser.TabIndex = 0;
            this.tbxUser.TabOnEnterKey = true;
            // 
            // tbxPassword
            // 
            this.tbxPassword.Chars_Allowed = "";
            this.tbxPassword.Location = new System.Drawing.Point(130, 73);
            this.tbxPassword.MarkTextOnEnter = true;
            this.tbxPassword.Name = "tbxPassword";
            this.tbxPassword.PasswordChar = '*';
            this.tbxPassword.ProvidedInfo = "";
            this.tbxPassword.Size = new System.Drawing.Size(217, 20);
            this.tbxPassword.TabIndex = 1;
            this.tbxPassword.TabOnEnterKey = true;
            this.tbxPassword.Text = "";
            // 
            // okLabel2
            // 
            this.okLabel2.AutoSize = false;
            this.okLabel2.Location = new System.Drawing.Point(25, 48);
            this.okLabel2.Name = "okLabel2";
            this.okLabel2.Size = new System.Drawing.Size(90, 25);
            this.okLabel2.TabIndex = 6;
            this.okLabel2.TabStop = false;
            this.okLabel2.Values.Text = "Benutzername";
            // 
            // okLabel3
            // 
            this.okLabel3.AutoSize = false;
            this.okLabel3.Location = new System.Drawing.Point(25, 73);
            this.okLabel3.Name = "okLabel3";
            this.okLabel3.Size = new System.Drawing.Size(90, 25);
            this.okLabel3.TabIndex = 6;
            this.okLabel3.TabStop = false;
            this.okLabel3.Values.Text = "Passwort";
            // 
            // okRegister
            // 
            this.okRegister.Location = new System.Drawing.Point(129, 108);
            this.okRegister.Name = "okRegister";
            this.okRegister.Size = new System.Drawing.Size(81, 20);
            this.okRegister.TabIndex = 2;
            this.okRegister.Values.Text = "Neues Konto";
            // 
            // OLLoginControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.okRegister);
            this.Controls.Add(this.okLabel3);
            this.Controls.Add(this.okLabel2);
            this.Controls.Add(this.tbxPassword);
            this.Controls.Add(this.tbxUser);
            this.Controls.Add(this.okLinkForgotPwd);
            this.Controls.Add(this.okLabel1);
            this.Name = "OLLoginControl";
            this.Size = new System.Drawing.Size(350, 150);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private Wo5.GUITools.OKLabel okLabel1;
        private Wo5.GUITools.OKLinkLabel okLinkForgotPwd;
        private Wo5.GUITools.OKTextbox tbxUser;
        private Wo5.GUITools.OKTextbox tbxPassword;
        private Wo5.GUITools.OKLabel okLabel2;
        private Wo5.GUITools.OKLabel okLabel3;
        private Wo5.GUITools.OKLinkLabel okRegister;
    }
}
