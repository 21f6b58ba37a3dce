using System.ComponentModel;
using IxvoTia.OfficeKit.Krypton.Toolkit;

namespace IxvoTia.Wo5.GUITools
{
    /// <summary>
    /// Krypton context menu, exposed as the library's own type.
    /// </summary>
    public class OKContextMenu : KryptonContextMenu
    {
        public OKContextMenu()
            : base()
        {
        }

        public OKContextMenu(IContainer container)
            : this()
        {
            if (container != null)
                container.Add(this);
        }
    }
}
