using System.Windows.Forms;
using IxvoTia.OfficeKit.Krypton.Toolkit;
using System.Drawing;

namespace IxvoTia.Wo5.GUITools
{
    /// <summary>
    /// a static class for accessing krypton palettes
    /// </summary>
    public static class OKPaletteAccess
    {
        /// <summary>
        /// Access a palette's backcolor1
        /// </summary>
        /// <param name="c"></param>
        /// <param name="style"></param>
        /// <param name="state"></param>
        /// <returns></returns>
        public static Color GetBackColor1(Control c, PaletteBackStyle style, PaletteState state)
        {
            // Palette colours only come from Krypton visual controls; any other control yields
            // Color.Empty, so callers must treat Empty as "no themed colour available".
            if (c is VisualControlBase)
            {
                var c_ = c as VisualControlBase;
                var palette = c_.GetResolvedPalette();
                return palette.GetBackColor1(style, state);
            }

            return Color.Empty;
        }

        /// <summary>
        /// Access a palette's content short text color1
        /// </summary>
        /// <param name="c"></param>
        /// <param name="style"></param>
        /// <param name="state"></param>
        /// <returns></returns>
        public static Color GetContentShortTextColor1(Control c, 
                PaletteContentStyle style, PaletteState state)
        {
            // Same rule as GetBackColor1: non-Krypton controls give Color.Empty instead of a
            // palette lookup.
            if (c is VisualControlBase)
            {
                var c_ = c as VisualControlBase;
                var palette = c_.GetResolvedPalette();
                return palette.GetContentShortTextColor1(style, state);
            }

            return Color.Empty;
        }
    }
}
