/*
 * Collects a license code in four text fields and offers to paste a matching code found on the
 * clipboard. KeyType picks one of two formats: LicensePack uses 24 upper-case characters in blocks
 * of 6, checked with SecurityCodeNumbers, and OnlineLicense uses 16 URL-safe Base64 characters in
 * blocks of 4, handled by PluginLicense. The LisenceKey and LisenceKeyBytes setters and the paste
 * command all write through SetCode, which splits a code across the fields, and the getters join
 * the fields back together. CheckClipBoard runs on enter, on mouse enter and from the clipboard
 * timer's tick handler, and it shows the paste command only when the clipboard holds a code of the
 * right length. Each field's Validating handler marks invalid characters and keeps focus in that
 * field, and a full field moves focus to the next one.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Windows.Forms;
using System.IO.Compression;
using System.Text;

using IxvoTia.Wo5.GUIBase;
using IxvoTia.Wo5.GUITools;
using IxvoTia.OfficeKit.Remoting;
using static IxvoTia.OfficeKit.Remoting.FrameworkSecurity;
using IxvoTia.OfficeKit.Logon;
using IxvoTia.OfficeKit.Krypton.Toolkit;
using IxvoTia.WinOfficePro5.DataBase.Properties;

namespace IxvoTia.WinOfficePro5.DataBase
{
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "GUI")]
    public class LisenceKeyControl : UserControl
    {
        /// <summary>
        /// Owns the timer and the tooltip created in InitializeComponent, and is disposed in
        /// Dispose.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private OKGroup LizenzEingabe;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label LblError;
        private OKButton BtnFromClipboard;
        private OKCommand CmdFromClipboard;
        /// <summary>
        /// The four fields hold the code blocks in order, and LisenceKey joins them from 1 to 4.
        /// </summary>
        public KryptonTextBox LizKey_1;
        internal KryptonTextBox LizKey_2;
        internal KryptonTextBox LizKey_3;
        internal KryptonTextBox LizKey_4;
        /// <summary>
        /// Drives repeated clipboard checks through timer1_Tick.
        /// </summary>
        private System.Windows.Forms.Timer timerClipboard;
        private System.Windows.Forms.ToolTip ClipboardTooltip;

        /// <summary>
        /// Field lengths and casing depend on KeyType, so KeyType is set before InitializeComponent
        /// and SetFieldLengthForKeyType runs afterwards to override the designer's fixed MaxLength
        /// of 6 and upper casing.
        /// </summary>
        public LisenceKeyControl()
        {
            // Paired with ResumeLayout(false) below, so the layout passes from InitializeComponent
            // and the scaling change are batched.
            SuspendLayout();
            // _KeyType already defaults to LicensePack, the enum's first value, so this assignment
            // sees no change and does not call SetFieldLengthForKeyType while the fields are still
            // null.
            KeyType = Mode.LicensePack;
            InitializeComponent();

            // Replaces the Inherit scale mode that InitializeComponent sets, so the control scales
            // by DPI from a 96 DPI design base.
            AutoScaleDimensions = new SizeF(96F, 96F);
            AutoScaleMode = AutoScaleMode.Dpi;
            ResumeLayout(false);

            SetFieldLengthForKeyType();

            //validate events
            LizKey_1.Validating += new CancelEventHandler(LicenseCodeBlock_Validating);
            // All four fields share one handler, and the handler uses the sender to tell which
            // field raised the event.
            LizKey_2.Validating += new CancelEventHandler(LicenseCodeBlock_Validating);
            LizKey_3.Validating += new CancelEventHandler(LicenseCodeBlock_Validating);
            LizKey_4.Validating += new CancelEventHandler(LicenseCodeBlock_Validating);
        }

        public enum Mode
        {
            LicensePack,
            OnlineLicense
        }

        /// <summary>
        /// Backing field for KeyType; a derived constructor such as OLEnterLicenseCodeControl
        /// changes it after the fields exist.
        /// </summary>
        Mode _KeyType;
        private void SetFieldLengthForKeyType()
        {
            SetFieldLengthForKeyType(KeyType);
        }

        /// <summary>
        /// The parameter hides the property, so the lengths and casing follow the argument. For
        /// example, OnlineLicense gives MaxLength 4 and Normal casing, which keeps the case of the
        /// Base64 characters.
        /// </summary>
        private void SetFieldLengthForKeyType(Mode KeyType)
        {
            LizKey_1.MaxLength =
            LizKey_2.MaxLength =
            LizKey_3.MaxLength =
            LizKey_4.MaxLength = (KeyType == Mode.LicensePack) ? 6 : 4;

            LizKey_1.CharacterCasing =
            LizKey_2.CharacterCasing =
            LizKey_3.CharacterCasing =
            LizKey_4.CharacterCasing = (KeyType == Mode.LicensePack) ? CharacterCasing.Upper : CharacterCasing.Normal;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
        }

        protected override void OnEnter(EventArgs e)
        {
            // The returned code is discarded here; only the command's Enabled and Visible state
            // matter.
            CheckClipBoard();
            base.OnEnter(e);
        }

        protected override void OnMouseEnter(EventArgs e)
        {
            CheckClipBoard();
            base.OnMouseEnter(e);
        }

        /// <summary>
        /// Runs on enter, on mouse enter and on every timer tick. It strips every character that is
        /// invalid for the current mode and offers the paste command only when exactly 24
        /// (LicensePack) or 16 (OnlineLicense) valid characters remain; otherwise it hides the
        /// command and returns null.
        /// </summary>
        public string CheckClipBoard()
        {
            // When the clipboard holds no text, control falls through to the branch that hides the
            // command.
            if (System.Windows.Forms.Clipboard.ContainsText())
            {
                string LizenzCode = System.Windows.Forms.Clipboard.GetText();

                // Must match the predicate in LicenseCodeBlock_Validating, or a pasted code could
                // fail validation.
                Predicate<char> IsValidChar = KeyType == Mode.LicensePack ?
                   (Predicate<char>)((char c) => SecurityCodeNumbers.IsValid(c)) :
                   (char c) => PluginLicense.IsValidUrlSaveBase64Char(c);

                // The count is taken after filtering, so a clipboard with 23 valid characters, or
                // 25, hides the command.
                int ExpectedLength = KeyType == Mode.LicensePack ? 24 : 16;

                StringBuilder sb = new StringBuilder();
                for (int i = 0; i < LizenzCode.Length; ++i)
                {
                    if (IsValidChar(LizenzCode[i]))
                        sb.Append(LizenzCode[i]);
                }
                // Separators such as dashes or spaces were dropped above, so
                // "ABCDEF-GHIJKL-MNOPQR-STUVWX" counts as 24 characters and matches.
                if (sb.Length == ExpectedLength)
                {
                    CmdFromClipboard.Enabled = true;
                    CmdFromClipboard.Visible = true;
                    return sb.ToString();
                }
            }
            // Reached when there is no text or the filtered length is wrong, so a stale paste
            // offer is removed.
            CmdFromClipboard.Enabled = false;
            CmdFromClipboard.Visible = false;
            return null;
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string LisenceKey
        {
            get
            {
                // Joins the fields without separators and does not check lengths, so partly filled
                // fields give a code shorter than 24 or 16 characters.
                return String.Format("{0}{1}{2}{3}",
                   LizKey_1.Text,
                  LizKey_2.Text,
                    LizKey_3.Text,
                    LizKey_4.Text);
            }
            set
            {
	            if( KeyType == Mode.LicensePack )
	            {
                    // Spaces are removed and null becomes empty. The value is converted to bytes
                    // and rendered again with the length argument 24, so the text that reaches
                    // SetCode is normalized and not the raw input.
                    byte[] b = SecurityCodeNumbers.ToShortestByteArray(value == null ? String.Empty : value.Replace(" ",String.Empty));
	                string code = SecurityCodeNumbers.ToString(b, 24);
	                SetCode(code);
	            }
	            else SetCode(value);
            }
        }

        [DefaultValue(Mode.LicensePack)]
        public Mode KeyType
        {
            get { return _KeyType; }
            // Field lengths are reapplied only when the mode actually changes.
            set
            {
                if (value != _KeyType)
                {
                    _KeyType = value;
                    SetFieldLengthForKeyType();
                }
            }
        }

        /// <summary>
        /// Splits a code of the exact mode length into four equal blocks, one per field: 24
        /// characters give blocks of 6, and 16 give blocks of 4. Any other length throws an
        /// ArgumentException, and a null value throws before that check.
        /// </summary>
        private void SetCode(String fixedSize)
        {
            // The required length comes from the current mode, so KeyType has to be set before a
            // code is assigned.
            int InstallKeyCodeLength = KeyType == Mode.LicensePack ? 24 : 16;
            if (fixedSize.Length != InstallKeyCodeLength)
                throw new ArgumentException("Code must have fixed Size defined in OfficeKitConsts!");

            int BlockSize = InstallKeyCodeLength / 4;
            // Guards against a code length not divisible by 4, which would leave trailing
            // characters unassigned.
            if (BlockSize * 4 < InstallKeyCodeLength)
                throw new InvalidProgramException("InstallKeyCodeLength muss durch 4 teilbar sein!");

            StringBuilder sb = new StringBuilder();
            // With 24 characters and BlockSize 6, i takes the values 0, 6, 12 and 18.
            for (int i = 0; i < InstallKeyCodeLength; i += BlockSize)
            {
                // Reuses one builder for each block, so it is cleared before every block.
                sb.Length = 0;
                for (int j = 0; j < BlockSize;++j )
                    sb.Append(fixedSize[i + j]);
                // i / BlockSize maps those starts to 0 through 3. For example, i = 12 gives 2,
                // which fills LizKey_3.
                switch (i / BlockSize)
                {
                    case 0: LizKey_1.Text = sb.ToString(); break;
                    case 1: LizKey_2.Text = sb.ToString(); break;
                    case 2: LizKey_3.Text = sb.ToString(); break;
                    case 3: LizKey_4.Text = sb.ToString(); break;
                }
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public byte[] LisenceKeyBytes
        {
            get
            {
                if (KeyType == Mode.LicensePack)
                {
                    // LicensePack codes are converted with a byte length of 15, and online codes
                    // are decoded as URL-safe Base64.
                    return SecurityCodeNumbers.ToBytes(LisenceKey, 15);
                }
                else
                {
                    return PluginLicense.FromBase64StringUrlSave(LisenceKey);
                }
            }
            set
            {
                // The bytes are rendered as 24 SecurityCodeNumbers characters or as URL-safe
                // Base64. SetCode then rejects any rendering whose length does not match the mode.
                var str = KeyType == Mode.LicensePack ? SecurityCodeNumbers.ToString(value, 24) : PluginLicense.ToBase64StringUrlSave(value);
	            SetCode(str);
            }
        }

        /// <summary>
        /// Reentrancy guard: selecting text or changing LblError during validation can raise
        /// Validating again, and the flag stops that nested call from running. It is reset in
        /// finally so an exception cannot leave validation disabled.
        /// </summary>
        bool InsideLicenseCodeBlock_Validate = false;
        private void LicenseCodeBlock_Validating(object sender, CancelEventArgs e)
        {
            if (InsideLicenseCodeBlock_Validate == true)
                return;
            InsideLicenseCodeBlock_Validate = true;

            // The predicate is built on each call from the current KeyType, so a mode change takes
            // effect at the next validation.
            Predicate<char> IsValidChar = KeyType == Mode.LicensePack ?
               (Predicate<char>)((char c) => SecurityCodeNumbers.IsValid(c)) :
               (char c) => PluginLicense.IsValidUrlSaveBase64Char(c);

            try
            {
                var instance = sender as KryptonTextBox;
                // Returning here still runs the finally block, so the guard flag is reset.
                if (instance == null)
                    return;
                // Finds only the first contiguous run of invalid characters; the loop stops at the
                // first valid character after that run. Only that run is selected, and focus stays
                // in the field because e.Cancel is set.
                int idxstart = -1, len = -1;
                // For example, with "AB!!C#" the run starts at index 2 with length 2, and the loop
                // stops at 'C', so '#' is not marked.
                for (int i = 0; i < instance.Text.Length; ++i)
                {
                    if (!IsValidChar(instance.Text[i]))
                    {
                        if (idxstart == -1)
                        {
                            idxstart = i;
                            len = 1;
                        }
                        else { ++len; }
                    }
                    else
                    {
                        if (idxstart != -1)
                            break;
                    }
                }

                if (idxstart != -1)
                {
                    instance.Select(idxstart, len);
                    // The message stays until a later validation of any field finds no invalid
                    // characters.
                    LblError.Text = "Ungültige Zeichen im Lizenzcode wurden markiert!";
                    e.Cancel = true;
                }
                else
                {
                    LblError.Text = String.Empty;
                }
            }
            finally
            {
                InsideLicenseCodeBlock_Validate = false;
            }
        }

        private void CmdFromClipboard_Execute(object sender, EventArgs e)
        {
            // Reapplies the field lengths before pasting so that the blocks written by SetCode fit
            // MaxLength.
            SetFieldLengthForKeyType();
            // The clipboard is read again at execution time, so a change since the last tick is
            // picked up; a null result pastes nothing.
            String InstallerKey = CheckClipBoard();
            if (!String.IsNullOrEmpty(InstallerKey))
            {
                // Goes through the LisenceKey setter, so LicensePack input is normalized before
                // SetCode splits it.
                LisenceKey = InstallerKey;
            }
        }

        /// <summary>
        /// Auto-advances to the next field only when the field is full and the caret sits at the
        /// end with nothing selected, so editing in the middle of a full field does not jump away.
        /// </summary>
        private void LizKey_TextChanged(object sender, EventArgs e)
        {
            // The handler is attached only to the four key fields, so the cast has a text box to
            // work on.
            KryptonTextBox inst = sender as KryptonTextBox;
            if (inst.Text.Length == inst.MaxLength &&
                inst.SelectionStart == inst.Text.Length &&
                inst.SelectionLength == 0)
            {
                // The switch matches the Name values assigned in InitializeComponent, so renaming
                // a field stops auto-advance for that field.
                switch ((sender as Control).Name)
                {
                    case "LizKey_1": LizKey_2.Focus(); break;
                    case "LizKey_2": LizKey_3.Focus(); break;
                    case "LizKey_3": LizKey_4.Focus(); break;
                    case "LizKey_4":
                            // After the last field, focus leaves the control through the form's
                            // tab order. This needs the control to be hosted on a form.
                            FindForm().SelectNextControl(LizKey_4.TextBox, true, true, true, true);
                        break;
                }
            }
        }

        /// <summary>
        /// The timer is stopped while the clipboard is read so ticks cannot overlap, and it is
        /// restarted in finally at 500 ms even if reading fails.
        /// </summary>
        private void timer1_Tick(object sender, EventArgs e)
        {
            // Disabling the timer before reading keeps a slow clipboard read from overlapping the
            // next tick.
            timerClipboard.Enabled = false;
            try
            {
                CheckClipBoard();
            }
            finally
            {
                timerClipboard.Interval = 500;
                timerClipboard.Enabled = true;
            }
        }

        protected override void Dispose(bool disposing)
        {
            // Disposes the timer and the tooltip through the container before the base control is
            // disposed.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The MaxLength of 6 and Upper casing set here are replaced by SetFieldLengthForKeyType
        /// after construction and whenever KeyType changes.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.LizenzEingabe = new OKGroup();
            this.BtnFromClipboard = new OKButton();
            this.CmdFromClipboard = new OKCommand();
            this.LblError = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.LizKey_3 = new KryptonTextBox();
            this.LizKey_1 = new KryptonTextBox();
            this.LizKey_2 = new KryptonTextBox();
            this.LizKey_4 = new KryptonTextBox();
            this.timerClipboard = new System.Windows.Forms.Timer(this.components);
            this.ClipboardTooltip = new System.Windows.Forms.ToolTip(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.LizenzEingabe)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.LizenzEingabe.Panel)).BeginInit();
            this.LizenzEingabe.Panel.SuspendLayout();
            this.LizenzEingabe.SuspendLayout();
            this.SuspendLayout();
            // 
            // LizenzEingabe
            // 
            this.LizenzEingabe.Location = new System.Drawing.Point(0, 0);
            this.LizenzEingabe.Name = "LizenzEingabe";
            // 
            // LizenzEingabe.Panel
            // 
            this.LizenzEingabe.Panel.Controls.Add(this.BtnFromClipboard);
            this.LizenzEingabe.Panel.Controls.Add(this.LblError);
            this.LizenzEingabe.Panel.Controls.Add(this.label1);
            this.LizenzEingabe.Panel.Controls.Add(this.LizKey_3);
            this.LizenzEingabe.Panel.Controls.Add(this.LizKey_1);
            this.LizenzEingabe.Panel.Controls.Add(this.LizKey_2);
            this.LizenzEingabe.Panel.Controls.Add(this.LizKey_4);
            this.LizenzEingabe.Size = new System.Drawing.Size(401, 149);
            this.LizenzEingabe.StateCommon.Back.Color1 = System.Drawing.Color.FromArgb(237, 237, 237);
            this.LizenzEingabe.StateCommon.Border.Color1 = System.Drawing.Color.DimGray;
            this.LizenzEingabe.StateCommon.Border.DrawBorders = ((PaletteDrawBorders)((((PaletteDrawBorders.Top | PaletteDrawBorders.Bottom)
                        | PaletteDrawBorders.Left)
                        | PaletteDrawBorders.Right)));
            this.LizenzEingabe.StateCommon.Border.Rounding = 3;
            this.LizenzEingabe.TabIndex = 68;
            // 
            // BtnFromClipboard
            // 
            this.BtnFromClipboard.KryptonCommand = this.CmdFromClipboard;
            this.BtnFromClipboard.Location = new System.Drawing.Point(353, 45);
            this.BtnFromClipboard.Name = "BtnFromClipboard";
            this.BtnFromClipboard.Size = new System.Drawing.Size(23, 27);
            this.BtnFromClipboard.TabIndex = 61;
            this.BtnFromClipboard.TabStop = false;
            this.ClipboardTooltip.SetToolTip(this.BtnFromClipboard, "Lizenzcode im Clipboard gefunden.\r\nHier klicken zum einfügen.");
            this.BtnFromClipboard.Values.Text = "okButton1";
            this.BtnFromClipboard.Visible = false;
            // 
            // CmdFromClipboard
            // 
            this.CmdFromClipboard.ActiveForAutomaticMenuGeneration = true;
            this.CmdFromClipboard.Enabled = false;
            this.CmdFromClipboard.ExtraText = "";
            this.CmdFromClipboard.ImageLarge = null;
            this.CmdFromClipboard.ImageSmall = Resources.Paste_16;
            this.CmdFromClipboard.ShortcutKeyDisplayString = "";
            this.CmdFromClipboard.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.V)));
            this.CmdFromClipboard.Text = "";
            this.CmdFromClipboard.TextLine1 = "";
            this.CmdFromClipboard.TextLine2 = "";
            this.CmdFromClipboard.Visible = false;
            this.CmdFromClipboard.Execute += new System.EventHandler(this.CmdFromClipboard_Execute);
            // 
            // LblError
            // 
            this.LblError.BackColor = System.Drawing.Color.Transparent;
            this.LblError.ForeColor = System.Drawing.Color.Red;
            this.LblError.Location = new System.Drawing.Point(30, 113);
            this.LblError.Name = "LblError";
            this.LblError.Size = new System.Drawing.Size(343, 23);
            this.LblError.TabIndex = 60;
            this.LblError.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // label1
            // 
            this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.ForeColor = System.Drawing.SystemColors.WindowText;
            this.label1.Location = new System.Drawing.Point(27, 45);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(299, 20);
            this.label1.TabIndex = 59;
            this.label1.Text = "Bitte tragen Sie hier Ihren Lizenzcode ein:";
            // 
            // LizKey_3
            // 
            this.LizKey_3.CharacterCasing = System.Windows.Forms.CharacterCasing.Upper;
            this.LizKey_3.Location = new System.Drawing.Point(212, 78);
            this.LizKey_3.MaxLength = 6;
            this.LizKey_3.Name = "LizKey_3";
            this.LizKey_3.Size = new System.Drawing.Size(73, 20);
            this.LizKey_3.TabIndex = 2;
            this.LizKey_3.TextChanged += new System.EventHandler(this.LizKey_TextChanged);
            // 
            // LizKey_1
            // 
            this.LizKey_1.CharacterCasing = System.Windows.Forms.CharacterCasing.Upper;
            this.LizKey_1.Location = new System.Drawing.Point(30, 78);
            this.LizKey_1.MaxLength = 6;
            this.LizKey_1.Name = "LizKey_1";
            this.LizKey_1.Size = new System.Drawing.Size(73, 20);
            this.LizKey_1.TabIndex = 0;
            this.LizKey_1.TextChanged += new System.EventHandler(this.LizKey_TextChanged);
            // 
            // LizKey_2
            // 
            this.LizKey_2.CharacterCasing = System.Windows.Forms.CharacterCasing.Upper;
            this.LizKey_2.Location = new System.Drawing.Point(121, 78);
            this.LizKey_2.MaxLength = 6;
            this.LizKey_2.Name = "LizKey_2";
            this.LizKey_2.Size = new System.Drawing.Size(73, 20);
            this.LizKey_2.TabIndex = 1;
            this.LizKey_2.TextChanged += new System.EventHandler(this.LizKey_TextChanged);
            // 
            // LizKey_4
            // 
            this.LizKey_4.CharacterCasing = System.Windows.Forms.CharacterCasing.Upper;
            this.LizKey_4.Location = new System.Drawing.Point(303, 78);
            this.LizKey_4.MaxLength = 6;
            this.LizKey_4.Name = "LizKey_4";
            this.LizKey_4.Size = new System.Drawing.Size(73, 20);
            this.LizKey_4.TabIndex = 3;
            this.LizKey_4.TextChanged += new System.EventHandler(this.LizKey_TextChanged);
            // 
            // timerClipboard
            // 
            this.timerClipboard.Interval = 500;
            this.timerClipboard.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // ClipboardTooltip
            // 
            this.ClipboardTooltip.ToolTipTitle = "Lizenzcode aus Clipboard einfügen";
            // 
            // LisenceKeyControl
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this.LizenzEingabe);
            this.Name = "LisenceKeyControl";
            this.Size = new System.Drawing.Size(401, 149);
            ((System.ComponentModel.ISupportInitialize)(this.LizenzEingabe.Panel)).EndInit();
            this.LizenzEingabe.Panel.ResumeLayout(false);
            this.LizenzEingabe.Panel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.LizenzEingabe)).EndInit();
            this.LizenzEingabe.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }

}
