namespace IxvoTia.Wo5.GUITools {
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.IO;
    using System.Reflection;
    using System.Windows.Forms;
    using IxvoTia.OfficeKit.Krypton.Toolkit;
    using IxvoTia.Wo5.Constants;

    /// <summary>
    /// Extends the text box base with focus colours, whole-text selection and a context-info event.
    /// OnEnter colours the active state by ReadOnly, selects all text when MarkTextOnEnter is set,
    /// and raises ProvidInfo with ProvidedInfo if it is not empty. OnLeave restores the colours and
    /// raises ProvidInfo with an empty string so listeners can clear what they showed. An
    /// error-info button with an embedded image can be added, with OnErrorInfoClick forwarding
    /// clicks to ErrorInfoClick.
    /// </summary>
    public class OKTextbox : OKTextboxBase {
        private IContainer components;
        private bool _ShowErrorInfo;
        private bool _MarkTextOnEnter = true;
        private string _ProvidedInfo = string.Empty;
        /// <summary>
        /// One args object is reused for every ProvidInfo call, so a listener that keeps it sees
        /// its ProvidedInfo change on the next enter or leave.
        /// </summary>
        private OKInfoEventArgs OkIEArg = new OKInfoEventArgs();
        private ButtonSpecAny ButtonErrorInfo;

        /// <summary>
        /// Initializes a new instance of the OKTextbox class.
        /// </summary>
        public OKTextbox() {
            InitializeComponent();
            // The redeclared AlwaysActive below has a default of false, matching this value, so
            // the designer does not write it out.
            base.AlwaysActive = false;
        }

        private void AddErrorInfoButton() {
            this.ButtonErrorInfo = new ButtonSpecAny();

            Assembly wo5 = Assembly.GetExecutingAssembly();
            Stream st = wo5.GetManifestResourceStream("IxvoTia.Wo5.GUITools.Resources.ErrorInfo.png");
            // The bitmap is read from the embedded ErrorInfo.png resource in this assembly.
            Bitmap bm = new Bitmap(st);
            this.ButtonErrorInfo.Image = bm;

            this.ButtonErrorInfo.Type = PaletteButtonSpecStyle.Generic;
            this.ButtonSpecs.Add(ButtonErrorInfo);
            // The button starts visible only when _ShowErrorInfo was already true when the button
            // is added.
            this.ButtonErrorInfo.Visible = _ShowErrorInfo;
            // The handler is attached to the text box's own Click event, so ErrorInfoClick is
            // raised for clicks on the control.
            this.Click += OnErrorInfoClick;
        }

        /// <summary>
        /// If the user clicked the ErrorInfo button.
        /// </summary>
        [Category("KIT.Event"), Description("If the user clicked the ErrorInfo button.")]
        public event ErrorInfoClickHandler ErrorInfoClick;
        public delegate void ErrorInfoClickHandler(object sender, EventArgs e);
        /// <summary>
        /// If the user clicked the ErrorInfo button.
        /// </summary>
        protected virtual void OnErrorInfoClick(object sender, EventArgs e) {
            // Get the delegate and invoke it if one is
            // attached somewhere in the class hierarchy
            if (ErrorInfoClick != null) {
                ErrorInfoClick(sender, e);
            }
        }

        /// <summary>
        /// If a control has ProvidedInfo set and gets the focus.
        /// </summary>
        [Category("KIT.Event"), Description("If a control has ProvidedInfo set and gets the focus.")]
        public event ProvidInfoHandler ProvidInfo;
        public delegate void ProvidInfoHandler(object sender, OKInfoEventArgs e);

        /// <summary>
        /// New implementation of AlwaysActive with preset to false.
        /// </summary>
        [DefaultValue(false), Description("New implementation of AlwaysActive with preset to false.")]
        public new bool AlwaysActive {
            get { return base.AlwaysActive; }
            set { base.AlwaysActive = value; }
        }

        [Category("KIT.Appearance"), Description("Provides Info Text for ProvideInfo Event. Use it for Context-Informations.")]
        public string ProvidedInfo {
            get { return this._ProvidedInfo; }
            set { this._ProvidedInfo = value; }
        }

        /// <summary>
        /// Determine if this control should mark the complete text OnEnter Control.
        /// </summary>
        [Category("KIT.Behavior"), Description("Determine if this control should mark the complete text OnEnter Control.")]
        public bool MarkTextOnEnter {
            get { return this._MarkTextOnEnter; }
            set { this._MarkTextOnEnter = value; }
        }
        
        protected override void OnEnter(EventArgs e) {
            if (this.ReadOnly) {
                // Read-only boxes keep the info colours when focused instead of the input
                // highlight.
                this.StateActive.Back.Color1 = Wo5Colors.InfoBackColor;
                this.StateActive.Content.Color1 = Wo5Colors.InfoForeColor;
            }
            else {
                this.StateActive.Back.Color1 = Wo5Colors.InputControlActiveBack;
                this.StateActive.Content.Color1 = Color.Black;
            }
            base.OnEnter(e);
            if (this.MarkTextOnEnter) {
                // Selection happens after the base OnEnter, so typing replaces the whole text when
                // MarkTextOnEnter is on.
                base.SelectAll();
            }
            // The event is raised only when a listener exists and ProvidedInfo has text.
            if (ProvidInfo != null && this.ProvidedInfo.Length > 0) {
                OkIEArg.ProvidedInfo = this.ProvidedInfo;
                ProvidInfo(this, OkIEArg);
            }

        }

        protected override void OnLeave(EventArgs e) {
            if (this.ReadOnly) {
                this.StateActive.Back.Color1 = Wo5Colors.InfoBackColor;
                this.StateActive.Content.Color1 = Wo5Colors.InfoForeColor;
            }
            else {
                // The active colours are copied back from StateCommon, so an unfocused editable
                // box looks like its common state again.
                this.StateActive.Back.Color1 = this.StateCommon.Back.Color1;
                this.StateActive.Content.Color1 = this.StateCommon.Content.Color1;
            }
            base.OnLeave(e);
            if (ProvidInfo != null) {
                // Raised whenever a listener exists, even if nothing was sent on enter, telling it
                // to clear the shown info.
                OkIEArg.ProvidedInfo = String.Empty;
                ProvidInfo(this, OkIEArg);
            }
        }

        protected override void Dispose(bool disposing) {
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            components = new Container();
        }

    }
}
