using System;
using IxvoTia.Wo5.Constants;
using System.ComponentModel;

namespace IxvoTia.Wo5.GUITools
{
    /// <summary>
    /// Text box that adds focus colours, select-all on focus and a context info event to
    /// OKTextboxBase.
    /// </summary>
    public class OKTextboxLight : OKTextboxBase
    {
        #region Delegates

        public delegate void ProvidInfoHandler(object sender, OKInfoEventArgs e);

        #endregion

        #region Fields

        /// <summary>
        /// Determine if this control should mark the complete Text OnEnter Control
        /// </summary>
        private bool _MarkTextOnEnter = true;
        /// <summary>
        /// Provides Text to OnProvideInfo Event. Use it for Context-Informations.
        /// </summary>
        private string _ProvidedInfo = string.Empty;

        /// <summary>
        /// One argument object is reused for every raise; handlers see its text change on the next
        /// focus change.
        /// </summary>
        private OKInfoEventArgs OkIEArg = new OKInfoEventArgs();

        #endregion

        #region Constructors

        public OKTextboxLight()
        {
            //initial always active=false
            base.AlwaysActive = false;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Obtains or sets a value indicating whether the setting AlwaysActive is activated
        /// </summary>
        [DefaultValue(false)]
        [Description("New implementation of AlwaysActive with preset to false.")]
        public new bool AlwaysActive
        {
            get
            {
                return base.AlwaysActive;
            }
            set
            {
                // The default is set to false in the constructor, and DefaultValue(false) matches
                // that, so the designer does not write it out.
                base.AlwaysActive = value;
            }
        }

        #endregion

        #region Events

        [Category("KIT.Event")]
        [Description("If a control has ProvidedInfo set and gets the focus.")]
        public event ProvidInfoHandler ProvidInfo;

        #endregion

        /// <summary>
        /// Provides Text to OnProvideInfo Event. Use it for Context-Informations.
        /// </summary>
        [Category("KIT.Appearance")]
        [Description("Provides Info Text for ProvideInfo Event. Use it for Context-Informations.")]
        public string ProvidedInfo
        {
            get { return _ProvidedInfo; }
            set { _ProvidedInfo = value; }
        }

        /// <summary>
        /// Determine if this control should mark the complete Text OnEnter Control
        /// </summary>
        [Description("Determine if this control should mark the complete text OnEnter Control.")]
        [Category("KIT.Behavior")]
        public bool MarkTextOnEnter
        {
            get { return _MarkTextOnEnter; }
            set { _MarkTextOnEnter = value; }
        }

        #region Method overrides

        protected override void OnEnter(EventArgs e)
        {
            if (ReadOnly)
            {
                base.StateActive.Back.Color1 = Wo5Colors.InfoBackColor;
                base.StateActive.Content.Color1 = Wo5Colors.InfoForeColor;
            }
            else
            {
                base.StateActive.Back.Color1 = Wo5Colors.InputControlActiveBack;
                base.StateActive.Content.Color1 = System.Drawing.Color.Black;
            }
            base.OnEnter(e);

            if (_MarkTextOnEnter)
            {
                base.SelectAll();
            }

            // An empty ProvidedInfo raises nothing on enter, but leaving still raises the event
            // with empty text.
            if (ProvidInfo != null && _ProvidedInfo.Length > 0)
            {
                //fire event
                OkIEArg.ProvidedInfo = _ProvidedInfo;
                this.ProvidInfo(this, OkIEArg);
            }
        }

        protected override void OnLeave(EventArgs e)
        {
            if (ReadOnly)
            {
                base.StateActive.Back.Color1 = Wo5Colors.InfoBackColor;
                base.StateActive.Content.Color1 = Wo5Colors.InfoForeColor;
            }
            else
            {
                // Back and content colours are set to the common back and content colours.
                base.StateActive.Back.Color1 = base.StateCommon.Back.Color1;
                base.StateActive.Content.Color1 = base.StateCommon.Content.Color1;
            }
            base.OnLeave(e);

            if (ProvidInfo != null)
            {
                //fire event
                OkIEArg.ProvidedInfo = string.Empty;
                this.ProvidInfo(this, OkIEArg);
            }
        }

        #endregion
    }
}
