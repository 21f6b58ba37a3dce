// Stand-in for the Krypton toolkit (IxvoTia.OfficeKit.Krypton.Toolkit): split container and colour button on the
// plain WinForms SplitContainer and Button. Each side holds a KryptonSplitterPanel filling the WinForms panel.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace IxvoTia.OfficeKit.Krypton.Toolkit
{
    /// <summary>One side of a split container.</summary>
    [ToolboxItem(false)]
    public class KryptonSplitterPanel : KryptonPanel
    {
    }

    /// <summary>A split container whose sides are palette panels.</summary>
    public class KryptonSplitContainer : SplitContainer, VisualControlBase
    {
        private readonly KryptonSplitterPanel _panel1 = new KryptonSplitterPanel { Dock = DockStyle.Fill };
        private readonly KryptonSplitterPanel _panel2 = new KryptonSplitterPanel { Dock = DockStyle.Fill };
        private readonly PaletteDoubleRedirect _stateCommon = new PaletteDoubleRedirect();
        private SeparatorStyle _separatorStyle;

        public KryptonSplitContainer()
        {
            PaletteMode = PaletteMode.Global;
            ContainerBackStyle = PaletteBackStyle.PanelClient;
            base.Panel1.Controls.Add(_panel1);
            base.Panel2.Controls.Add(_panel2);
        }

        /// <summary>The toolkit takes 0 for a splitter that is not shown; a WinForms splitter is at least 1 wide.</summary>
        public new int SplitterWidth
        {
            get { return base.SplitterWidth; }
            set { base.SplitterWidth = Math.Max(1, value); }
        }

        /// <summary>Left or top side.</summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public new KryptonSplitterPanel Panel1 { get { return _panel1; } }

        /// <summary>Right or bottom side.</summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public new KryptonSplitterPanel Panel2 { get { return _panel2; } }

        [DefaultValue(PaletteMode.Global)]
        public PaletteMode PaletteMode { get; set; }

        [DefaultValue(PaletteBackStyle.PanelClient)]
        public PaletteBackStyle ContainerBackStyle { get; set; }

        /// <summary>Look of the splitter bar; HighProfile draws it raised.</summary>
        [DefaultValue(SeparatorStyle.LowProfile)]
        public SeparatorStyle SeparatorStyle
        {
            get { return _separatorStyle; }
            set { _separatorStyle = value; Invalidate(); }
        }

        /// <summary>Back (shown in the splitter bar) and border.</summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public PaletteDoubleRedirect StateCommon { get { return _stateCommon; } }

        public IPalette GetResolvedPalette()
        {
            return KryptonManager.Resolve(PaletteMode, null);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            if (!PaletteDraw.FillBack(e.Graphics, SplitterRectangle, _stateCommon.Back))
                base.OnPaint(e);
            if (_separatorStyle != SeparatorStyle.LowProfile)
                ControlPaint.DrawBorder3D(e.Graphics, SplitterRectangle, Border3DStyle.Raised);
        }
    }

    /// <summary>A colour button; the callers use it as a plain button.</summary>
    public class KryptonColorButton : KryptonButton
    {
    }
}
