using System;

namespace IxvoTia.Wo5.GUITools
{
    /// <summary>
    /// Carries the context information a control provides when it gets the focus; the window
    /// shows it in its status bar.
    /// </summary>
    public class OKInfoEventArgs : EventArgs
    {
        public OKInfoEventArgs()
            : this(string.Empty)
        {
        }

        public OKInfoEventArgs(string ProvidedInfo)
        {
            this.ProvidedInfo = ProvidedInfo;
        }

        public string ProvidedInfo { get; set; }
    }
}
