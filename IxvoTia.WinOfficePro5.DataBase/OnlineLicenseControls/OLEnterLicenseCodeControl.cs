/*
 * Hosts license-key entry as a step driven through IOLControl: Init takes a command array and may
 * prefill the key, and Exit returns the command and the entered key once child validation passes.
 * cmdKey carries state from Init to Exit.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using IxvoTia.Wo5.GUITools;
using IxvoTia.OfficeKit.Logon;
using IxvoTia.OfficeKit.Remoting;
using IxvoTia.WinOfficePro5.DataBase.Properties;
namespace IxvoTia.WinOfficePro5.DataBase.OnlineLicenseControls
{
    public class OLEnterLicenseCodeControl : LisenceKeyControl, IOLControl
    {
        private System.ComponentModel.IContainer components = null;
        String cmdKey = null;
        public OLEnterLicenseCodeControl()
        {
            InitializeComponent();
            KeyType = Mode.OnlineLicense;
        }

        #region Dorftrottel-Plugin-Schnittestelle IOLControl

        /// <summary>
        /// Returns false only if reading the array throws, as with a null command, and then puts
        /// the exception text in GUI_Message. An empty array succeeds and leaves cmdKey null.
        /// </summary>
        public bool Init(String[] command)
        {
            try
            {
                if (command.Length > 0)
                {
                    cmdKey = command[0];
                    // A one-element array sets only the command key and leaves the current license
                    // key as it is.
                    if (command.Length >= 2)
                    {
                        LisenceKey = command[1];
                    }
                }
            }
            catch (Exception exc)
            {
                GUI_Message = exc.Message;
                return false;
            }

            return true;
        }

        public bool Exit(out String[] message)
        {
            // If validation of the child controls fails, message is null and the caller gets
            // false.
            if (ValidateChildren())
            {
                // After Init(["A", "K"]) with no later edits, this yields ["A", "K"].
                message = new String[] { cmdKey, LisenceKey };
                return true;
            }
            message = null;
            return false;
        }

        public string GUI_Message
        {
            get;
            set;
        }
        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // LizKey_1
            // 
            this.LizKey_1.Size = new System.Drawing.Size(73, 20);
            // 
            // OLEnterLicenseCodeControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "OLEnterLicenseCodeControl";
            this.Size = new System.Drawing.Size(402, 150);
            this.ResumeLayout(false);
        }
    }


}
