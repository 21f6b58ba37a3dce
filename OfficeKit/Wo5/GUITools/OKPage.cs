using IxvoTia.OfficeKit.Krypton.Navigator;

namespace IxvoTia.Wo5.GUITools
{
    /// <summary>
    /// Krypton navigator page, exposed as the library's own type.
    /// </summary>
    public class OKPage : KryptonPage
    {
        public OKPage()
            : base()
        {
        }

        public OKPage(string text)
            : base(text)
        {
        }
    }
}
