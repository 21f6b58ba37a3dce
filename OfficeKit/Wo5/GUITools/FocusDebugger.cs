using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;

namespace IxvoTia.Wo5.GUITools
{
    /// <summary>
    /// Kontroliert bei den Controls die ein <see cref="Control.Enter"/>- und <see cref="Control.Leave"/>-Event besitzen
    /// über die Eigenschaft <see cref="Control.BackColor"/> ob der Focus auf dem Control liegt.
    /// Dies ist besonders nützlich beim Debuggen.
    /// </summary>
    public static class FocusDebugger
    {
        /// <summary>
        /// Speichert die ursprünglichen Hintergrundfarben
        /// </summary>
        static Dictionary<Control, Color> ColorDic = new Dictionary<Control, Color>();
        /// <summary>
        /// Fügt dem ParentControl und allen seinen Childcontrols:
        /// <see cref="Control.Enter"/> einen Eventhandler der die Hintergrundfarbe
        /// auf <see cref="Color.Red"/> setzt (<see cref="Ctrl_Enter"/>) und 
        /// <see cref="Control.Leave"/> um die Hintergrundfarbe wieder
        /// auf die ursprüngliche Farbe zurückzusetzt (<see cref="Ctrl_Leave"/>)
        /// </summary>
        public static void AttachFocusWatcher(Control ParentControl)
        {
            // Recurses over the whole control tree, so controls added after this call get no
            // handlers until it is called again.
            foreach (Control item in ParentControl.Controls)
            {
                // Removing first keeps a repeated attach from stacking a second handler on the
                // same control; removing an absent handler is a no-op.
                item.Enter -= new EventHandler(Ctrl_Enter);
                item.Leave -= new EventHandler(Ctrl_Leave);


                item.Enter += new EventHandler(Ctrl_Enter);
                item.Leave += new EventHandler(Ctrl_Leave);

                AttachFocusWatcher(item);
            }
        }
        /// <summary>
        /// Entfert für das ParentControl und alle Childcontrols die
        /// <see cref="Control.Enter"/> und <see cref="Control.Leave"/> Eventhandler...
        /// von <see cref="AttachFocusWatcher"/>
        /// </summary>
        public static void RemoveFocusWatcher(Control ParentControl)
        {
            foreach (Control item in ParentControl.Controls)
            {
                // Stored colors in ColorDic are restored and cleared here, so a control that
                // still has focus gets its original color back.
                item.Enter -= new EventHandler(Ctrl_Enter);
                item.Leave -= new EventHandler(Ctrl_Leave);
                if (ColorDic.ContainsKey(item))
                {
                    item.BackColor = ColorDic[item];
                    ColorDic.Remove(item);
                }

                RemoveFocusWatcher(item);
            }
        }
        /// <summary>
        /// <see cref="Control.Leave"/>-Event für Controls von <see cref="AttachFocusWatcher"/>.
        /// Setzt die Hintergrundfarbe auf die Ursprüngliche.
        /// </summary>
        static void Ctrl_Leave(object sender, EventArgs e)
        {
            Control Sender = sender as Control;
            // A control that never fired Enter has no stored color and keeps its current one.
            if (ColorDic.ContainsKey(Sender))
            {
                Sender.BackColor = ColorDic[Sender];
                ColorDic.Remove(Sender);
            }
        }
        /// <summary>
        /// <see cref="Control.Enter"/>-Event für Controls von <see cref="AttachFocusWatcher"/>.
        /// Setzt die Hintergrundfarbe auf Rot.
        /// </summary>
        static void Ctrl_Enter(object sender, EventArgs e)
        {
            Control Sender = sender as Control;
            // Overwritten on every Enter, so the stored color is whatever BackColor was just
            // before focus arrived; a color shared with the parent is stored as empty so it is inherited again.
            ColorDic[Sender] = (Sender.Parent != null && Sender.BackColor == Sender.Parent.BackColor) ? Color.Empty : Sender.BackColor;
            Sender.BackColor = Color.Red;
        }
        /// <summary>
        /// Debuggfunktion um vom jedem Control den gesamten Pfad bis zum Topcontrol
        /// auszugeben.
        /// </summary>
        static string GetInfos(Control Ctrl)
        {
            if (Ctrl == null)
            {
                return null;
            }

            // Builds from the top down, e.g. a form "F" holding a button "B" gives
            // ".F(Form).B(Button)"; the leading dot comes from the null returned for the missing
            // parent.
            return string.Format("{0}.{1}({2})", GetInfos(Ctrl.Parent), Ctrl.Name, Ctrl.GetType().Name);
        }
    }
}
