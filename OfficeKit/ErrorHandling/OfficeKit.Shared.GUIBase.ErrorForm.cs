/*
 * Shows an error dialog with a read-only message box and a collapsible details box holding the
 * source, the support details and the framework state. The constructor builds the controls,
 * switches to DPI scaling and calls SetGUI once so the form starts collapsed. Each click on the
 * link label calls SetGUI again, and the shared bMin field decides whether it grows or shrinks the
 * form. ScaleControl rescales both target heights before base scaling runs, so both modes keep
 * their proportions above 96 DPI.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using IxvoTia.OfficeKit.Krypton.Toolkit;
using IxvoTia.Wo5.GUITools;

namespace IxvoTia.OfficeKit.ErrorHandling
{
    /// <summary>
    /// Fensterklasse die Auskunft gibt wenn eine nicht verarbeitbare Ausnahme in der Anwendung auftaucht.
    /// </summary>
    /// <remarks>Startet als minimierte Anzeige.</remarks>
    public class ErrorForm : KryptonForm
    {
        #region Konstruktoren

        internal ErrorForm()
        {
            SuspendLayout();
            InitializeComponent();

            // Set after InitializeComponent, overriding the designer's Inherit mode so the form
            // scales by DPI from a 96-DPI baseline, the same baseline ConstsAtDpi starts with.
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;

            ResumeLayout(false);

            LblAdvanced.LinkClicked += SetGUI;
            BtnCopyToClipboard.Click += BtnCopyToClipboard_Click;

            // Initialzustand ist: Details ausgeblendet
            bMin = false;
            // With bMin false, SetGUI takes the collapse branch (MinHeight, details hidden) and
            // then flips bMin to true, so the next link click expands the form.
            SetGUI(null, EventArgs.Empty);
        }

        /// <summary>
        /// Instanziert ein neues Fehlerfenster
        /// </summary>
        /// <param name="Header">Angezeigte Fehlerüberschrift</param>
        /// <param name="Source">Quelle der Ausnahme</param>
        /// <param name="Message">Nutzerorientierte Fehlerbeschreibung</param>
        public ErrorForm(string Header, string Source, string Message) : this(Header, Source, Message, "", "") { }

        /// <summary>
        /// Instanziert ein neues Fehlerfenster
        /// </summary>
        /// <param name="Header">Angezeigte Fehlerüberschrift</param>
        /// <param name="Source">Quelle der Ausnahme</param>
        /// <param name="Message">Nutzerorientierte Fehlerbeschreibung</param>
        /// <param name="SupportDetails">geschätztes "StackTrace" der Ausnahme</param>
        public ErrorForm(string Header, string Source, string Message, string SupportDetails, string FrameworkState) : this()
        {
            Text = Header;
            MessageTextBox.Text = Message;
            if (FrameworkState == null)
                FrameworkState = string.Empty;
            // Example: Source "Db", SupportDetails "at X" and an empty FrameworkState give
            // "Quelle:", newline, "Db", a blank line, "Details:", newline, "at X"; SupportDetails
            // and FrameworkState are joined with no separator.
            Stacktrace.Text = string.Format(@"Quelle:{0}{1}{0}{0}Details:{0}{2}{3}", Environment.NewLine, Source, SupportDetails, FrameworkState);

        }

        #endregion Konstruktoren

        #region Events

        private void BtnCopyToClipboard_Click(object sender, EventArgs e)
        {
            // Empty text takes the failure message instead; a failing Clipboard.SetText also
            // reports the failure message.
            if (!string.IsNullOrEmpty(Stacktrace.Text.ToString()))
            {
                try
                {
                    // Clipboard.SetText throws on an empty string or when the thread is not STA,
                    // and the catch turns any such failure into the warning box.
                    Clipboard.SetText(Stacktrace.Text.ToString());
                    MessageBox.Show("Der ausführliche Fehlertext wurde in die Zwischenablage kopiert.", "Fehlertext", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
                catch
                {
                    MessageBox.Show("Der Fehlertext konnte nicht in die Zwischenablage kopiert werden.", "Fehlertext", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                }
            }
            else
            {
                MessageBox.Show("Der Fehlertext konnte nicht in die Zwischenablage kopiert werden.", "Fehlertext", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
        }

        /// <summary>
        /// Schaltet zwischen den GUI-Modi (Default/Advanced) um
        /// </summary>
        /// <param name="sender">LinkLabel Ausf. Fehlermeldung anzeigen/verbergen</param>
        /// <param name="e">Argument</param>
        /// <remarks>Indiziert keine Fehler</remarks>
        private void SetGUI(object sender, EventArgs e)
        {
            // bMin true means the form is currently collapsed, so this branch expands it; the flip
            // at the end sends the next click the other way.
            if (bMin)
            {
                Height = MaxHeight;
                Stacktrace.Visible = true;
                BtnCopyToClipboard.Visible = true;
                LblAdvanced.Values.Text = "Ausführlichen Fehlertext ausblenden...";
            }
            else
            {
                Height = MinHeight;
                Stacktrace.Visible = false;
                BtnCopyToClipboard.Visible = false;
                LblAdvanced.Values.Text = "Ausführlichen Fehlertext anzeigen (für Support) anzeigen...";
            }

            bMin = !bMin;
        }

        #endregion Events

        #region GUI Spezifikation


        #region Event Handling

        protected override void ScaleControl(SizeF factor, BoundsSpecified specified)
        {
            // Base scaling runs only when the stored heights were just rescaled; once ConstsAtDpi
            // matches the current dimensions, further calls skip base.ScaleControl.
            if (AdjustConstsToDpi())
            {
                base.ScaleControl(factor, specified);
            }
        }

        #endregion

        #region DPI-Anpassung der Höhen
        private bool AdjustConstsToDpi()
        {
            if (ConstsAtDpi.Equals(CurrentAutoScaleDimensions))
            {
                return false;
            }
            // Example at 144 DPI: the factor is 1.5, so MinHeight 273 becomes 410 and MaxHeight
            // 583 becomes 874, because Math.Round rounds halves to even.
            float FactorHeight = CurrentAutoScaleDimensions.Height / ConstsAtDpi.Height;
            MinHeight = (int)Math.Round(MinHeight * FactorHeight);
            MaxHeight = (int)Math.Round(MaxHeight * FactorHeight);
            // Storing the new baseline keeps repeated calls from applying the factor twice.
            ConstsAtDpi = CurrentAutoScaleDimensions;
            return true;
        }
        #endregion

        // internal State
        private bool bMin = true;
        /// <summary>
        /// Expanded and collapsed heights in pixels, valid at the DPI stored in ConstsAtDpi.
        /// </summary>
        private int MaxHeight = 583;
        private int MinHeight = 273;
        private SizeF ConstsAtDpi = new SizeF(96, 96);

        #endregion GUI Spezifikation

        #region Designer

        private System.ComponentModel.IContainer components;
        private TextBox MessageTextBox;
        private OKButton BtnRetry;
        private OKButton BtnBeenden;
        private OKLinkLabel LblAdvanced;
        private TextBox Stacktrace;
        private OKButton BtnCopyToClipboard;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.MessageTextBox = new TextBox();
            this.BtnRetry = new OKButton();
            this.BtnBeenden = new OKButton();
            this.LblAdvanced = new OKLinkLabel();
            this.Stacktrace = new TextBox();
            this.BtnCopyToClipboard = new OKButton();
            this.SuspendLayout();
            // 
            // MessageTextBox
            // 
            this.MessageTextBox.Location = new Point(12, 12);
            this.MessageTextBox.Multiline = true;
            this.MessageTextBox.Name = "MessageTextBox";
            this.MessageTextBox.ReadOnly = true;
            this.MessageTextBox.ScrollBars = ScrollBars.Both;
            this.MessageTextBox.Size = new Size(426, 196);
            this.MessageTextBox.TabIndex = 2;
            // 
            // BtnRetry
            // 
            this.BtnRetry.DialogResult = DialogResult.Retry;
            this.BtnRetry.Location = new Point(450, 47);
            this.BtnRetry.Name = "BtnRetry";
            this.BtnRetry.Size = new Size(128, 29);
            this.BtnRetry.TabIndex = 1;
            this.BtnRetry.Values.Text = "Nochmal probieren";
            // 
            // BtnBeenden
            // 
            this.BtnBeenden.DialogResult = DialogResult.Abort;
            this.BtnBeenden.Location = new Point(450, 12);
            this.BtnBeenden.Name = "BtnBeenden";
            this.BtnBeenden.Size = new Size(128, 29);
            this.BtnBeenden.TabIndex = 0;
            this.BtnBeenden.Values.Text = "Beenden";
            // 
            // LblAdvanced
            // 
            this.LblAdvanced.Location = new Point(12, 214);
            this.LblAdvanced.Name = "LblAdvanced";
            this.LblAdvanced.Size = new Size(306, 16);
            this.LblAdvanced.TabIndex = 3;
            this.LblAdvanced.Values.Text = "Ausführlichen Fehlertext anzeigen (für Support) anzeigen...";
            // 
            // Stacktrace
            // 
            this.Stacktrace.Location = new Point(12, 265);
            this.Stacktrace.Multiline = true;
            this.Stacktrace.Name = "Stacktrace";
            this.Stacktrace.ReadOnly = true;
            this.Stacktrace.ScrollBars = ScrollBars.Both;
            this.Stacktrace.Size = new Size(426, 272);
            this.Stacktrace.TabIndex = 4;
            // 
            // BtnCopyToClipboard
            // 
            this.BtnCopyToClipboard.Location = new Point(450, 265);
            this.BtnCopyToClipboard.Name = "BtnCopyToClipboard";
            this.BtnCopyToClipboard.Size = new Size(128, 45);
            this.BtnCopyToClipboard.StateCommon.Content.ShortText.MultiLine = InheritBool.True;
            this.BtnCopyToClipboard.TabIndex = 5;
            this.BtnCopyToClipboard.Values.Text = "In Zwischenablage\r\nkopieren";
            // 
            // ErrorForm
            // 
            this.AutoScaleMode = AutoScaleMode.Inherit;
            this.ClientSize = new Size(590, 549);
            this.ControlBox = false;
            this.Controls.Add(this.BtnCopyToClipboard);
            this.Controls.Add(this.Stacktrace);
            this.Controls.Add(this.LblAdvanced);
            this.Controls.Add(this.BtnRetry);
            this.Controls.Add(this.BtnBeenden);
            this.Controls.Add(this.MessageTextBox);
            this.FormBorderStyle = FormBorderStyle.FixedToolWindow;
            this.MaximizeBox = false;
            this.MaximumSize = new Size(596, 573);
            this.Name = "ErrorForm";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Fehler";
            this.TopMost = true;
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion Designer
    }
}
