// Stand-in for the Krypton toolkit (IxvoTia.OfficeKit.Krypton.Toolkit): KryptonForm on a plain WinForms Form.
// The frame is the window manager's own; OnNeedPaint and OnNonClientPaint are the hooks derived forms override.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace IxvoTia.OfficeKit.Krypton.Toolkit
{
    /// <summary>Arguments of a paint request that may also need a new layout.</summary>
    public class NeedLayoutEventArgs : EventArgs
    {
        public NeedLayoutEventArgs(bool needLayout)
        {
            NeedLayout = needLayout;
        }

        /// <summary>True when the layout must be done again before painting.</summary>
        public bool NeedLayout { get; private set; }
    }

    /// <summary>A form with a palette.</summary>
    public class KryptonForm : Form, VisualControlBase
    {
        private const int WM_NCPAINT = 0x0085;
        private PaletteMode _paletteMode = PaletteMode.Global;
        private readonly PaletteTripleRedirect _stateCommon = new PaletteTripleRedirect();
        private string _textExtra = string.Empty;
        private readonly ButtonSpecCollection<ButtonSpecAny> _buttonSpecs = new ButtonSpecCollection<ButtonSpecAny>(delegate { });

        public KryptonForm()
        {
            GroupBackStyle = PaletteBackStyle.FormMain;
            GroupBorderStyle = PaletteBorderStyle.HeaderForm;
        }

        /// <summary>Extra caption text; kept as a value, the window manager's caption shows Text only.</summary>
        [DefaultValue("")]
        public string TextExtra
        {
            get { return _textExtra; }
            set
            {
                _textExtra = value ?? string.Empty;
                if (IsHandleCreated)
                    InvalidateNonClient(RealWindowRectangle, false);
            }
        }

        [DefaultValue(false)]
        public bool AllowButtonSpecToolTips { get; set; }

        /// <summary>Caption buttons; kept as values, the window manager's caption has no room for them.</summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public ButtonSpecCollection<ButtonSpecAny> ButtonSpecs { get { return _buttonSpecs; } }

        public PaletteBackStyle GroupBackStyle { get; set; }

        public PaletteBorderStyle GroupBorderStyle { get; set; }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public PaletteTripleRedirect StateCommon { get { return _stateCommon; } }

        /// <summary>Window rectangle in window coordinates (frame included).</summary>
        [Browsable(false)]
        public Rectangle RealWindowRectangle
        {
            get { return new Rectangle(Point.Empty, Size); }
        }

        /// <summary>Widths of the window frame (caption included at the top).</summary>
        [Browsable(false)]
        public Padding RealWindowBorders
        {
            get
            {
                if (!IsHandleCreated)
                    return Padding.Empty;
                var client = RectangleToScreen(ClientRectangle);
                var window = Parent != null ? Parent.RectangleToScreen(Bounds) : Bounds;
                return new Padding(client.Left - window.Left, client.Top - window.Top,
                    window.Right - client.Right, window.Bottom - client.Bottom);
            }
        }

        private int _suspendPaint;

        /// <summary>Stops painting until ResumePaint (calls nest).</summary>
        public void SuspendPaint()
        {
            _suspendPaint++;
        }

        /// <summary>Ends a SuspendPaint; the last one has the form painted again.</summary>
        public void ResumePaint()
        {
            if (_suspendPaint > 0 && --_suspendPaint == 0)
                Invalidate(true);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            if (_suspendPaint == 0)
                base.OnPaint(e);
        }

        protected override void OnPaintBackground(PaintEventArgs e)
        {
            if (_suspendPaint == 0)
                base.OnPaintBackground(e);
        }

        /// <summary>Has the frame painted again (with a new layout when needLayout).</summary>
        public void InvalidateNonClient(Rectangle invalidRect, bool needLayout)
        {
            if (needLayout)
                PerformLayout();
            OnNonClientPaint(IsHandleCreated ? Handle : IntPtr.Zero);
            Invalidate();
        }

        [DefaultValue(PaletteMode.Global)]
        public PaletteMode PaletteMode
        {
            get { return _paletteMode; }
            set
            {
                if (_paletteMode != value)
                {
                    _paletteMode = value;
                    if (IsHandleCreated)
                        OnNeedPaint(this, new NeedLayoutEventArgs(true));
                }
            }
        }

        public IPalette GetResolvedPalette()
        {
            return KryptonManager.Resolve(_paletteMode, null);
        }

        /// <summary>Called when the form must be painted again, and laid out again when e.NeedLayout.</summary>
        protected virtual void OnNeedPaint(object sender, NeedLayoutEventArgs e)
        {
            if (e.NeedLayout)
                PerformLayout();
            Invalidate();
        }

        /// <summary>Called before the window frame (caption and border) is painted.</summary>
        protected virtual void OnNonClientPaint(IntPtr hWnd)
        {
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            OnNeedPaint(this, new NeedLayoutEventArgs(true));
        }

        protected override void OnShown(EventArgs e)
        {
            OnNonClientPaint(Handle);
            base.OnShown(e);
        }

        protected override void WndProc(ref Message m)
        {
            if (m.Msg == WM_NCPAINT)
                OnNonClientPaint(m.HWnd);
            base.WndProc(ref m);
        }
    }
}
