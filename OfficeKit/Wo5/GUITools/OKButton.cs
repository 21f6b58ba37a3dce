using IxvoTia.OfficeKit.Krypton.Toolkit;

namespace IxvoTia.Wo5.GUITools
{
    /// <summary>
    /// Krypton button, exposed as the library's own type.
    /// </summary>
    public class OKButton : KryptonButton
    {
        public OKButton()
            : base()
        {
        }
    }
}
