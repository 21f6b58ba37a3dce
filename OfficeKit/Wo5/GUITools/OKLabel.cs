using IxvoTia.OfficeKit.Krypton.Toolkit;

namespace IxvoTia.Wo5.GUITools
{
    /// <summary>
    /// Krypton label, exposed as the library's own type.
    /// </summary>
    public class OKLabel : KryptonLabel
    {
        public OKLabel()
            : base()
        {
        }
    }

    /// <summary>
    /// Krypton link label, exposed as the library's own type.
    /// </summary>
    public class OKLinkLabel : KryptonLinkLabel
    {
        public OKLinkLabel()
            : base()
        {
        }
    }
}
