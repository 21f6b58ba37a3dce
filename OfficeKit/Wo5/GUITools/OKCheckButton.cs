/*
 * Sealed Krypton check button adding nothing beyond its base constructor.
 */
using IxvoTia.OfficeKit.Krypton.Toolkit;

namespace IxvoTia.Wo5.GUITools {
  public sealed class OKCheckButton : KryptonCheckButton {
    public OKCheckButton()
      : base() {
    }
  }
}
