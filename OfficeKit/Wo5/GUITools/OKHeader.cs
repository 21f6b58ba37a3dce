using IxvoTia.OfficeKit.Krypton.Toolkit;

namespace IxvoTia.Wo5.GUITools
{
    /// <summary>
    /// Krypton header bar, exposed as the library's own type.
    /// </summary>
    public class OKHeader : KryptonHeader
    {
        public OKHeader()
            : base()
        {
        }
    }

    /// <summary>
    /// Krypton header group (a panel with primary and secondary header), exposed as the
    /// library's own type.
    /// </summary>
    public class OKHeaderGroup : KryptonHeaderGroup
    {
        public OKHeaderGroup()
            : base()
        {
        }
    }
}
