/*
 * Shows a fixed-size dialog where a licence code is typed, and on OK hands its bytes to the
 * channel given to the constructor. Child validation runs before sending, and Cancel skips it. An
 * exception from sending is traced and shown in a warning box; the dialog stays open and the
 * cursor is restored. OpenModal moves to the form's thread before running the dialog through
 * ModalDialogUIHandling.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using IxvoTia.OfficeKit.ErrorHandling;
using IxvoTia.OfficeKit.GUIBase.BaseForms;
using IxvoTia.OfficeKit.Plugin;
using IxvoTia.OfficeKit.Plugin.Communication;
using IxvoTia.OfficeKit.Plugin.HandlingInterfaces;
using IxvoTia.OfficeKit.Plugin.PluginInterfaces;
using IxvoTia.OfficeKit.WinForms;
using IxvoTia.Wo5.GUITools;

namespace IxvoTia.WinOfficePro5.DataBase
{
    /// <summary>
    /// The key-entry dialog the host opens to change the licence (KIT.DbAdminTools.EnterLisenceKey):
    /// the code typed into the <see cref="LisenceKeyControl"/> is sent through the licence channel
    /// the host passes in. The host checks the code when it receives it and refuses an invalid one
    /// by throwing; the dialog then shows the reason and stays open. It closes with OK only after
    /// the host has taken a code.
    /// </summary>
    [ServicePlugin("KIT", "DbAdminTools", "EnterLisenceKey")]
    public class EnterLisenceKey : KitWindow, IModalUIPlugin
    {
        private System.ComponentModel.IContainer components = null;
        private LisenceKeyControl LizenzEingabe;
        private Label LblInfo;
        private OKButton BtnOK;
        private OKButton BtnAbbrechen;

        /// <summary>
        /// Null when the parameterless constructor is used; OK then closes the dialog without
        /// sending anything.
        /// </summary>
        private ICallbackMessages<byte[]> LicenseKey;

        public EnterLisenceKey()
        {
            SuspendLayout();
            InitializeComponent();
            AutoScaleDimensions = new SizeF(96F, 96F);
            AutoScaleMode = AutoScaleMode.Dpi;
            ResumeLayout(false);
            // BtnOK_Click is the one place that sets DialogResult.OK. BtnOK is also the
            // AcceptButton, so Enter takes the same path.
            BtnOK.Click += new EventHandler(BtnOK_Click);
        }

        /// <param name="LicenseKey">the channel that takes the entered code as bytes</param>
        public EnterLisenceKey(ICallbackMessages<byte[]> LicenseKey)
            : this()
        {
            this.LicenseKey = LicenseKey;
        }

        private void BtnOK_Click(object sender, EventArgs e)
        {
            // The fields must hold only valid characters before anything is sent.
            if (!ValidateChildren())
                return;

            Cursor = Cursors.WaitCursor;
            try
            {
                if (LicenseKey != null)
                {
                    LicenseKey.SendMessage(LizenzEingabe.LisenceKeyBytes);
                }
                // Reached only if SendMessage returned without throwing, so a refused code never
                // closes the dialog.
                DialogResult = DialogResult.OK;
                Close();
            }
            catch (Exception exc)
            {
                Trace.TraceWarning(ErrorHandler.GetErrorDescription(exc));
                MessageBox.Show(this, exc.Message, "Lizenzeingabe", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            finally
            {
                Cursor = Cursors.Default;
            }
        }

        private delegate KitDialogResult OpenModalDelegate();
        public KitDialogResult OpenModal()
        {
            if (InvokeRequired)
            {
                // Invoke runs OpenModal again on the thread that owns the form and blocks until it
                // returns, so callers on any thread get the result.
                return (KitDialogResult)Invoke(new OpenModalDelegate(OpenModal));
            }
            else
            {
                return ModalDialogUIHandling.OpenModal(this);
            }
        }

        /// <summary>
        /// Cancel does not raise validation when it takes focus, and as CancelButton it also
        /// answers Escape.
        /// </summary>
        private void InitializeComponent()
        {
            this.LblInfo = new Label();
            this.LizenzEingabe = new LisenceKeyControl();
            this.BtnOK = new OKButton();
            this.BtnAbbrechen = new OKButton();
            this.SuspendLayout();
            // 
            // LblInfo
            // 
            this.LblInfo.Location = new Point(12, 12);
            this.LblInfo.Name = "LblInfo";
            this.LblInfo.Size = new Size(402, 34);
            this.LblInfo.TabIndex = 0;
            this.LblInfo.Text = "Bitte geben Sie den Lizenzcode ein, den Sie mit Ihrem Lizenzpaket erhalten haben.";
            // 
            // LizenzEingabe
            // 
            this.LizenzEingabe.Location = new Point(12, 50);
            this.LizenzEingabe.Name = "LizenzEingabe";
            this.LizenzEingabe.Size = new Size(402, 150);
            this.LizenzEingabe.TabIndex = 1;
            // 
            // BtnOK
            // 
            this.BtnOK.Location = new Point(194, 210);
            this.BtnOK.Name = "BtnOK";
            this.BtnOK.Size = new Size(105, 28);
            this.BtnOK.TabIndex = 2;
            this.BtnOK.Values.Text = "OK";
            // 
            // BtnAbbrechen
            // 
            this.BtnAbbrechen.CausesValidation = false;
            this.BtnAbbrechen.DialogResult = DialogResult.Cancel;
            this.BtnAbbrechen.Location = new Point(309, 210);
            this.BtnAbbrechen.Name = "BtnAbbrechen";
            this.BtnAbbrechen.Size = new Size(105, 28);
            this.BtnAbbrechen.TabIndex = 3;
            this.BtnAbbrechen.Values.Text = "Abbrechen";
            // 
            // EnterLisenceKey
            // 
            this.AcceptButton = this.BtnOK;
            this.CancelButton = this.BtnAbbrechen;
            this.ClientSize = new Size(426, 250);
            this.Controls.Add(this.LblInfo);
            this.Controls.Add(this.LizenzEingabe);
            this.Controls.Add(this.BtnOK);
            this.Controls.Add(this.BtnAbbrechen);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "EnterLisenceKey";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Lizenz-Code eingeben";
            this.ResumeLayout(false);
        }

        protected override void Dispose(bool disposing)
        {
            // Managed resources are released only on explicit disposal, not from a finalizer.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
