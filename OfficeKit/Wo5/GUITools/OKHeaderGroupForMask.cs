/*
 * A header group with a fixed look that can also switch its child controls between read-only and
 * editable. The constructor applies the styling. The designer can neither see nor serialize
 * StateNormal or StateCommon, so that styling cannot be overridden from the designer. EndInit
 * applies the state colors, pushes the current ReadOnly value to the existing children and then
 * subscribes to the panel's ControlAdded event. That subscription is what lets controls added
 * later pick up the same setting. Setting ReadOnly after initialization updates only the controls
 * already in the panel.
 */
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;

namespace IxvoTia.Wo5.GUITools
{
    public sealed class OKHeaderGroupForMask
        : OfficeKit.Krypton.Toolkit.KryptonHeaderGroup
    {
        /// <summary>
        /// Container for designer-created components; it is created in InitializeComponent and
        /// disposed with the control.
        /// </summary>
        private System.ComponentModel.IContainer components;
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
            this.components = new global::System.ComponentModel.Container();
        }

        public OKHeaderGroupForMask()
        {
            this.InitializeComponent();

            // Styling is written to the base palettes here, before the hidden StateNormal and
            // StateCommon overrides could matter, since their getters return the same objects.
            this.CollapseTarget = OfficeKit.Krypton.Toolkit.HeaderGroupCollapsedTarget.HeaderPrimary;
            this.GroupBackStyle = OfficeKit.Krypton.Toolkit.PaletteBackStyle.ButtonCustom1;
            this.GroupBorderStyle = OfficeKit.Krypton.Toolkit.PaletteBorderStyle.ButtonCustom1;
            this.HeaderPositionPrimary = OfficeKit.Krypton.Toolkit.VisualOrientation.Top;
            this.HeaderStylePrimary = OfficeKit.Krypton.Toolkit.HeaderStyle.Primary;
            this.HeaderStyleSecondary = OfficeKit.Krypton.Toolkit.HeaderStyle.Secondary;
            this.HeaderVisibleSecondary = false;
            this.PaletteMode = OfficeKit.Krypton.Toolkit.PaletteMode.Global;
            this.StateCommon.Border.ImageStyle = OfficeKit.Krypton.Toolkit.PaletteImageStyle.Centre;
            this.StateCommon.HeaderPrimary.Back.Draw = OfficeKit.Krypton.Toolkit.InheritBool.False;
            this.StateCommon.HeaderPrimary.Back.ImageStyle = OfficeKit.Krypton.Toolkit.PaletteImageStyle.Centre;
            this.StateCommon.HeaderPrimary.Border.ImageStyle = OfficeKit.Krypton.Toolkit.PaletteImageStyle.Centre;
            this.StateCommon.HeaderPrimary.Content.ShortText.ImageStyle = OfficeKit.Krypton.Toolkit.PaletteImageStyle.Centre;
            this.StateCommon.HeaderPrimary.Content.ShortText.TextH = OfficeKit.Krypton.Toolkit.PaletteRelativeAlign.Near;
            this.StateCommon.HeaderPrimary.Content.ShortText.Trim = OfficeKit.Krypton.Toolkit.PaletteTextTrim.Inherit;
            this.StateCommon.HeaderPrimary.Content.Padding = new System.Windows.Forms.Padding(-1, 5, -1, 3);
            this.ValuesPrimary.Image = null;
            this.StateNormal.HeaderPrimary.Content.ShortText.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.StateNormal.Border.DrawBorders = OfficeKit.Krypton.Toolkit.PaletteDrawBorders.All;
            this.StateNormal.HeaderPrimary.Border.DrawBorders = OfficeKit.Krypton.Toolkit.PaletteDrawBorders.Left | OfficeKit.Krypton.Toolkit.PaletteDrawBorders.Top | OfficeKit.Krypton.Toolkit.PaletteDrawBorders.Right;
            this.StateNormal.Border.Rounding = 3;
            this.StateNormal.Border.GraphicsHint = OfficeKit.Krypton.Toolkit.PaletteGraphicsHint.AntiAlias;
            this.StateNormal.HeaderPrimary.Border.Draw = OfficeKit.Krypton.Toolkit.InheritBool.True;
            this.StateNormal.HeaderPrimary.Border.Rounding = 0;
        }

        #region States of Functionality and Design
        /// <summary>
        /// The value of the current state is compared in SetKryptonSettings to skip reapplying
        /// colors when the requested state is already active.
        /// </summary>
        private enum ControlStates
        {
            Undefined = 0,
            Focused = 1,
            Tracking = 2,
            Normal = 3
        }

        /// <summary>
        /// Starts as Normal, so a plain SetKryptonSettings(ControlStates.Normal) call would do
        /// nothing until EndInit resets it.
        /// </summary>
        private ControlStates AktualState = ControlStates.Normal;
        private Color ColorLight = Color.FromArgb(227, 227, 227);
        private Color ColorNormal = Color.DarkGray;
        private Color ColorHeaderText = Color.Navy;
        private Color ColorContainerBackFocused = Color.Gainsboro;
        private Color ColorContainerBack = Color.FromArgb(237, 237, 237);
        #endregion

        // the easyest way to hide the StateNormal PRoperty
        #region HideStateXXX
        [DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden)]
        [System.ComponentModel.Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new OfficeKit.Krypton.Toolkit.PaletteHeaderGroup StateNormal
        {
            get { return base.StateNormal; }
            // Assignments are ignored, but the getter still returns the live base palette, so code
            // can change its members.
            set { /* do nothing*/ }
        }

        [System.ComponentModel.Browsable(false)]
        [DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new OfficeKit.Krypton.Toolkit.PaletteHeaderGroupRedirect StateCommon
        {
            get { return base.StateCommon; }
            set { /* do nothing */ }
        }
        #endregion

        /// <summary>
        /// Backing field for ReadOnly; it defaults to false, matching the DefaultValue attribute.
        /// </summary>
        private bool _ReadOnly;

        [DefaultValue(false)]
        [Description("Set all ChildControls to ReadOnly if available, otherwhise to !Enabled")]
        [Category("KIT.Behavior")]
        public bool ReadOnly
        {
            get
            {
                return _ReadOnly;
            }
            set
            {
                // Only a real change reaches the children, so setting the same value twice does no
                // work.
                if (ReadOnly != value)
                {
                    _ReadOnly = value;
                    SetAllChildrenReadOnly(value);
                }
            }
        }

        /// <summary>
        /// Walks only the direct children of the panel; controls nested inside those children are
        /// not visited.
        /// </summary>
        private void SetAllChildrenReadOnly(bool value)
        {
            foreach (Control ctl in base.Panel.Controls)
            {
                SetReadOnly(ctl, value);
            }
        }
        /// <summary>
        /// Handler wired in EndInit; it gives each newly added control the group's current ReadOnly
        /// value.
        /// </summary>
        private void Panel_ControlAdded(object sender, ControlEventArgs e)
        {
            /* control has been added to "Me" at runtime or designtime */
            SetReadOnly(e.Control, ReadOnly);
        }

        /// <summary>
        /// The property is looked up by name at run time, so any control type that has a ReadOnly
        /// property is handled. For example, a TextBox gets ReadOnly = true, while a Button has no
        /// such property and gets Enabled = false instead.
        /// </summary>
        private static void SetReadOnly(Control control, bool value)
        {
            System.ComponentModel.PropertyDescriptor prop = TypeDescriptor.GetProperties(control)["ReadOnly"];
            if (prop != null)
            {
                prop.SetValue(control, value);
                return;
            }
            else
                control.Enabled = !value;
        }

        public override void EndInit()
        {
            base.EndInit();

            // The state is forced to Undefined because it still holds its initial Normal; without
            // this step the next call would see no change and skip applying the colors.
            AktualState = ControlStates.Undefined;
            SetKryptonSettings(ControlStates.Normal);

            SetAllChildrenReadOnly(ReadOnly);
            // Removing the handler before adding it keeps a single subscription if EndInit runs
            // more than once.
            Panel.ControlAdded -= new ControlEventHandler(Panel_ControlAdded);
            Panel.ControlAdded += new ControlEventHandler(Panel_ControlAdded);
        }

        private void SetKryptonSettings(ControlStates CS)
        {
            // The palette is written only on a state change; every state currently writes the same
            // set of colors.
            if (CS != AktualState)
            {
                AktualState = CS;
                this.StateNormal.Back.Color1 = ColorContainerBackFocused;
                this.StateNormal.HeaderPrimary.Back.Color1 = Color.Silver;
                this.StateNormal.HeaderPrimary.Back.ColorStyle = OfficeKit.Krypton.Toolkit.PaletteColorStyle.Linear;
                this.StateNormal.HeaderPrimary.Border.Color1 = ColorNormal;
                this.StateNormal.HeaderPrimary.Border.Color2 = ColorNormal;
                this.StateNormal.HeaderPrimary.Content.ShortText.Color1 = ColorHeaderText;
                this.StateNormal.Border.Color1 = ColorNormal;
                this.StateNormal.Border.Color2 = ColorNormal;
                this.StateNormal.Border.Draw = OfficeKit.Krypton.Toolkit.InheritBool.True;
                // Passing true also repaints the child controls, not just the group itself.
                this.Invalidate(true);
            }

        }

    }
}
