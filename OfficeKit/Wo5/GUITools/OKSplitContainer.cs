using IxvoTia.OfficeKit.Krypton.Toolkit;

namespace IxvoTia.Wo5.GUITools
{
    /// <summary>
    /// Krypton split container, exposed as the library's own type.
    /// </summary>
    public class OKSplitContainer : KryptonSplitContainer
    {
        public OKSplitContainer()
            : base()
        {
        }
    }
}
