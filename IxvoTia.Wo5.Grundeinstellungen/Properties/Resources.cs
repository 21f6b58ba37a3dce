namespace IxvoTia.Wo5.Grundeinstellungen.Properties {
    using System.Drawing;
    
    
    /// <summary>
    /// The images of the settings window (the default-currency mark and command). The resource
    /// file with the pictures is not in the tree; each image is a blank transparent placeholder of
    /// the size its name gives (16x16, 1x1), created on first use and then reused.
    /// </summary>
    internal class Resources {
        
        private static Bitmap _Currencies_16;
        private static Bitmap __1x1;
        
        internal Resources() {
        }
        
        internal static Bitmap Currencies_16 {
            get {
                if (_Currencies_16 == null) {
                    _Currencies_16 = Blank(16);
                }
                return _Currencies_16;
            }
        }
        
        internal static Bitmap _1x1 {
            get {
                if (__1x1 == null) {
                    __1x1 = Blank(1);
                }
                return __1x1;
            }
        }
        
        private static Bitmap Blank(int size) {
            Bitmap blank = new Bitmap(size, size);
            using (Graphics g = Graphics.FromImage(blank)) {
                g.Clear(Color.Transparent);
            }
            return blank;
        }
    }
}
