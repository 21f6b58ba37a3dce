using IxvoTia.OfficeKit.Krypton.Toolkit;

namespace IxvoTia.Wo5.GUITools
{
    /// <summary>
    /// Krypton check box, exposed as the library's own type.
    /// </summary>
    public class OKCheckBox : KryptonCheckBox
    {
        public OKCheckBox()
            : base()
        {
        }
    }
}
