namespace IxvoTia.OfficeKit.GUIBase.BaseForms {
    partial class Wo5BasisWindow {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose( bool disposing ) {
            if ( disposing && ( components != null )) {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            this.cmdScreenShotActive = new IxvoTia.Wo5.GUITools.OKCommand();
            this.cmdScreenShotAll = new IxvoTia.Wo5.GUITools.OKCommand();
            this.cmdOfficeKitManagement = new IxvoTia.Wo5.GUITools.OKCommand();
            this.cmdForceShutDown = new IxvoTia.Wo5.GUITools.OKCommand();
            this.cmdFirstStartSetup = new IxvoTia.Wo5.GUITools.OKCommand();
            this.cmdFirstStartSetupChange = new IxvoTia.Wo5.GUITools.OKCommand();
            this.cmdFirstStartLicenseChange = new IxvoTia.Wo5.GUITools.OKCommand();
            this.SuspendLayout();

            //Wo5BasisWindow
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.ClientSize = new System.Drawing.Size( 292, 273 );
            this.Name = "Wo5BasisWindow";

            // cmdScreenShotActive
            this.cmdScreenShotActive.ActiveForAutomaticMenuGeneration = true;
            this.cmdScreenShotActive.ExtraText = "";
            this.cmdScreenShotActive.ImageLarge = null;
            this.cmdScreenShotActive.ImageSmall = null;
            this.cmdScreenShotActive.ShortcutKeyDisplayString = "Strg+Alt+F";
            this.cmdScreenShotActive.ShortcutKeys = ( ( System.Windows.Forms.Keys )( ( ( System.Windows.Forms.Keys.Alt | System.Windows.Forms.Keys.Control )
                        | System.Windows.Forms.Keys.F )));
            this.cmdScreenShotActive.Text = "Aktives Fenster fotografieren";
            this.cmdScreenShotActive.TextLine1 = "";
            this.cmdScreenShotActive.TextLine2 = "";
            this.cmdScreenShotActive.Execute += new System.EventHandler( this.cmdScreenShot_Execute );

            // cmdScreenShotAll
            this.cmdScreenShotAll.ActiveForAutomaticMenuGeneration = true;
            this.cmdScreenShotAll.ExtraText = "";
            this.cmdScreenShotAll.ImageLarge = null;
            this.cmdScreenShotAll.ImageSmall = null;
            this.cmdScreenShotAll.ShortcutKeyDisplayString = "Strg+Alt+B";
            this.cmdScreenShotAll.ShortcutKeys = ( ( System.Windows.Forms.Keys )( ( ( System.Windows.Forms.Keys.Alt | System.Windows.Forms.Keys.Control )
                | System.Windows.Forms.Keys.B )));
            this.cmdScreenShotAll.Text = "Bildschirm fotografieren";
            this.cmdScreenShotAll.TextLine1 = "";
            this.cmdScreenShotAll.TextLine2 = "";
            this.cmdScreenShotAll.Execute += new System.EventHandler( this.cmdScreenShot_Execute );

            // cmdOfficeKitManagement
            this.cmdOfficeKitManagement.ActiveForAutomaticMenuGeneration = true;
            this.cmdOfficeKitManagement.Enabled = false;
            this.cmdOfficeKitManagement.ExtraText = "";
            this.cmdOfficeKitManagement.ImageLarge = null;
            this.cmdOfficeKitManagement.ImageSmall = null;
            this.cmdOfficeKitManagement.ShortcutKeyDisplayString = "";
            this.cmdOfficeKitManagement.ShortcutKeys = ( ( System.Windows.Forms.Keys )( ( ( ( System.Windows.Forms.Keys.Alt | System.Windows.Forms.Keys.Control )
                | System.Windows.Forms.Keys.Shift )
                | System.Windows.Forms.Keys.M )));
            this.cmdOfficeKitManagement.Text = "Management Fenster";
            this.cmdOfficeKitManagement.TextLine1 = "";
            this.cmdOfficeKitManagement.TextLine2 = "";
            this.cmdOfficeKitManagement.Visible = false;
            // 
            // cmdForceShutDown
            // 
            this.cmdForceShutDown.ActiveForAutomaticMenuGeneration = true;
            this.cmdForceShutDown.ExtraText = "";
            this.cmdForceShutDown.ImageLarge = null;
            this.cmdForceShutDown.ImageSmall = null;
            this.cmdForceShutDown.ShortcutKeyDisplayString = "";
            this.cmdForceShutDown.ShortcutKeys = System.Windows.Forms.Keys.None;
            this.cmdForceShutDown.Text = "Wo5 komplett beenden";
            this.cmdForceShutDown.TextLine1 = "";
            this.cmdForceShutDown.TextLine2 = "";
            this.cmdForceShutDown.Execute += new System.EventHandler( this.cmdForceShutDown_Execute );
            // 
            // cmdFirstStartSetup
            // 
            this.cmdFirstStartSetup.ActiveForAutomaticMenuGeneration = true;
            this.cmdFirstStartSetup.ExtraText = "";
            this.cmdFirstStartSetup.ImageLarge = null;
            this.cmdFirstStartSetup.ImageSmall = null;
            this.cmdFirstStartSetup.ShortcutKeyDisplayString = "";
            this.cmdFirstStartSetup.ShortcutKeys = System.Windows.Forms.Keys.None;
            this.cmdFirstStartSetup.Text = "Erster Start";
            this.cmdFirstStartSetup.TextLine1 = "";
            this.cmdFirstStartSetup.TextLine2 = "";
            this.cmdFirstStartSetup.Execute += new System.EventHandler( this.cmdFirstStartSetup_Execute );
            // 
            // cmdFirstStartSetupChange
            // 
            this.cmdFirstStartSetupChange.ActiveForAutomaticMenuGeneration = true;
            this.cmdFirstStartSetupChange.ExtraText = "";
            this.cmdFirstStartSetupChange.ImageLarge = null;
            this.cmdFirstStartSetupChange.ImageSmall = null;
            this.cmdFirstStartSetupChange.ShortcutKeyDisplayString = "";
            this.cmdFirstStartSetupChange.ShortcutKeys = System.Windows.Forms.Keys.None;
            this.cmdFirstStartSetupChange.Text = "Erster Start Einstellungen ändern";
            this.cmdFirstStartSetupChange.TextLine1 = "";
            this.cmdFirstStartSetupChange.TextLine2 = "";
            this.cmdFirstStartSetupChange.Execute += new System.EventHandler( this.cmdFirstStartSetupChange_Execute );
            // 
            // cmdFirstStartLicenseChange
            // 
            this.cmdFirstStartLicenseChange.ActiveForAutomaticMenuGeneration = true;
            this.cmdFirstStartLicenseChange.ExtraText = "";
            this.cmdFirstStartLicenseChange.ImageLarge = null;
            this.cmdFirstStartLicenseChange.ImageSmall = null;
            this.cmdFirstStartLicenseChange.ShortcutKeyDisplayString = "";
            this.cmdFirstStartLicenseChange.ShortcutKeys = System.Windows.Forms.Keys.None;
            this.cmdFirstStartLicenseChange.Text = "Lizenzcode eingeben…";
            this.cmdFirstStartLicenseChange.TextLine1 = "";
            this.cmdFirstStartLicenseChange.TextLine2 = "";
            this.cmdFirstStartLicenseChange.Execute += new System.EventHandler( this.cmdFirstStartLicenseChange_Execute );
            this.ResumeLayout( false );

        }

        #endregion

        protected IxvoTia.Wo5.GUITools.OKCommand cmdScreenShotActive;
        protected IxvoTia.Wo5.GUITools.OKCommand cmdScreenShotAll;
        protected IxvoTia.Wo5.GUITools.OKCommand cmdOfficeKitManagement;
        protected IxvoTia.Wo5.GUITools.OKCommand cmdForceShutDown;
        protected IxvoTia.Wo5.GUITools.OKCommand cmdFirstStartSetup;
        protected IxvoTia.Wo5.GUITools.OKCommand cmdFirstStartSetupChange;
        protected IxvoTia.Wo5.GUITools.OKCommand cmdFirstStartLicenseChange;
    }
}
