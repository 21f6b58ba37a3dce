using System;
using System.Windows.Forms;

namespace IxvoTia.OfficeKit.WinForms
{
    /// <summary>
    /// Windows' Application.DoEvents pre-processes key messages as every message loop does (PreviewKeyDown,
    /// ProcessCmdKey, ProcessDialogKey); Mono's DoEvents hands them straight to the window. For the time of
    /// one DoEvents under Mono, this filter pre-processes the key messages of one control as Windows does.
    /// </summary>
    public sealed class DoEventsKeyPreview : IMessageFilter, IDisposable
    {
        private const int WM_KEYDOWN = 0x0100, WM_SYSKEYDOWN = 0x0104;
        private static readonly bool IsMono = Type.GetType("Mono.Runtime") != null;
        private readonly Control Target;

        public DoEventsKeyPreview(Control Target)
        {
            this.Target = Target;
            if (IsMono) Application.AddMessageFilter(this);
        }

        public bool PreFilterMessage(ref Message m)
        {
            if ((m.Msg != WM_KEYDOWN && m.Msg != WM_SYSKEYDOWN) || !Target.IsHandleCreated || m.HWnd != Target.Handle)
                return false;
            return Target.PreProcessControlMessage(ref m) == PreProcessControlState.MessageProcessed;
        }

        public void Dispose()
        {
            if (IsMono) Application.RemoveMessageFilter(this);
        }
    }
}
