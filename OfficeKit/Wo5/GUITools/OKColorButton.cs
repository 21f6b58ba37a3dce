/*
 * Exposes the toolkit's color button unchanged, using only its default construction.
 */
namespace IxvoTia.Wo5.GUITools
{
    public sealed class OKColorButton
        : OfficeKit.Krypton.Toolkit.KryptonColorButton
    {
        public OKColorButton() : base()
        {
        }
    }
}
