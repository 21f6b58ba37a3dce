using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;

namespace IxvoTia.OfficeKit.WinForms
{
    /// <summary>
    /// Windows' Application.DoEvents pre-processes key messages as every message loop does (PreviewKeyDown,
    /// ProcessCmdKey, ProcessDialogKey); Mono's DoEvents hands them straight to the window. While it is in use
    /// under Mono, this filter pre-processes the key messages of one control as Windows does. Told to hold the keys
    /// (by the key that ends a drop-down search), it keeps the control's next keys and, once disposed, hands them to
    /// the control that has the focus after the search (the cell its Tab moved to): Mono's DoEvents typed the keys
    /// that came after the Tab into the search's box while the search ended.
    /// </summary>
    public sealed class DoEventsKeyPreview : IMessageFilter, IDisposable
    {
        private const int WM_KEYDOWN = 0x0100, WM_SYSKEYDOWN = 0x0104, WM_KEYLAST = 0x0108;
        private static readonly bool IsMono = Type.GetType("Mono.Runtime") != null;
        private static readonly Type MonoMsg = typeof(Control).Assembly.GetType("System.Windows.Forms.MSG");
        private static readonly MethodInfo MonoTranslate = typeof(Control).Assembly.GetType("System.Windows.Forms.XplatUI")?.GetMethod("TranslateMessage", BindingFlags.Static | BindingFlags.NonPublic);
        private static readonly MethodInfo WndProc = typeof(Control).GetMethod("WndProc", BindingFlags.Instance | BindingFlags.NonPublic);
        private readonly Control Target;
        private List<Message> Held;

        public DoEventsKeyPreview(Control Target)
        {
            this.Target = Target;
            if (IsMono) Application.AddMessageFilter(this);
        }

        /// <summary>Holds the target's keys from the next key pressed on.</summary>
        public void HoldKeys()
        {
            if (Held == null) Held = new List<Message>();
        }

        public bool PreFilterMessage(ref Message m)
        {
            if (m.Msg < WM_KEYDOWN || m.Msg > WM_KEYLAST || !Target.IsHandleCreated || m.HWnd != Target.Handle)
                return false;
            bool down = m.Msg == WM_KEYDOWN || m.Msg == WM_SYSKEYDOWN;
            if (Held != null && (down || Held.Count > 0))
            {
                // its characters are read now, with the modifier keys pressed then (Mono's TranslateMessage posts them here)
                if (down)
                {
                    object msg = Activator.CreateInstance(MonoMsg);
                    Set(msg, "hwnd", m.HWnd);
                    Set(msg, "message", m.Msg);
                    Set(msg, "wParam", m.WParam);
                    Set(msg, "lParam", m.LParam);
                    MonoTranslate.Invoke(null, new[] { msg });
                }
                Held.Add(m);
                return true;
            }
            return down && Target.PreProcessControlMessage(ref m) == PreProcessControlState.MessageProcessed;
        }

        private static void Set(object Msg, string Name, object Value)
        {
            FieldInfo field = MonoMsg.GetField(Name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            field.SetValue(Msg, field.FieldType.IsEnum ? Enum.ToObject(field.FieldType, Value) : Value);
        }

        /// <summary>Hands the held keys to the control that has the focus, each as a message loop does.</summary>
        private void HandOn()
        {
            foreach (Message held in Held)
            {
                Control focused = null;
                foreach (Form form in Application.OpenForms)
                    if (form.ContainsFocus) focused = form;
                while (focused != null && !focused.Focused)
                    focused = FocusedChild(focused);
                if (focused == null)
                    return;
                Message m = Message.Create(focused.Handle, held.Msg, held.WParam, held.LParam);
                if (focused.PreProcessControlMessage(ref m) != PreProcessControlState.MessageProcessed)
                    WndProc.Invoke(focused, new object[] { m });
            }
        }

        private static Control FocusedChild(Control Parent)
        {
            foreach (Control child in Parent.Controls)
                if (child.ContainsFocus)
                    return child;
            return null;
        }

        public void Dispose()
        {
            if (!IsMono) return;
            // the keys typed since the last read are read before the search's end hides the box: Mono drops the keys it
            // reads for a window that is gone, and hands those it reads while it hides one to that one
            if (Held != null)
                Application.DoEvents();
            Application.RemoveMessageFilter(this);
            if (Held != null && Held.Count > 0)
                (Target.TopLevelControl ?? Target).BeginInvoke(new MethodInvoker(HandOn));
        }
    }
}
