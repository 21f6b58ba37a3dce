namespace IxvoTia.Wo5.Korrespondenz.Properties {
    using System.Drawing;
    
    
    /// <summary>
    /// The images of the correspondence windows (rating icons of the customer header and the
    /// serial-letter grid, the info picture of the tool tips, the edit command). The resource file
    /// with the pictures is not in the tree; each image is a blank transparent placeholder of the
    /// size its name gives (16x16, 1x1), created on first use and then reused, but for the ratings'
    /// pictures (Good, Warning, Stop), which are signs of their colour (the framework's placeholder), as they tell the
    /// customer's rating.
    /// </summary>
    internal class Resources {
        
        private static Bitmap _Edit_16;
        private static Bitmap _Good_16;
        private static Bitmap _InfoVista_16;
        private static Bitmap _Stop_16;
        private static Bitmap _Warning_16;
        private static Bitmap __1x1;
        
        internal Resources() {
        }
        
        internal static Bitmap Edit_16 {
            get {
                if (_Edit_16 == null) {
                    _Edit_16 = Blank(16);
                }
                return _Edit_16;
            }
        }
        
        internal static Bitmap Good_16 {
            get {
                if (_Good_16 == null) {
                    _Good_16 = (Bitmap)IxvoTia.Wo5.GUITools.Properties.PlaceholderResource.Get("Good_16");
                }
                return _Good_16;
            }
        }
        
        internal static Bitmap InfoVista_16 {
            get {
                if (_InfoVista_16 == null) {
                    _InfoVista_16 = Blank(16);
                }
                return _InfoVista_16;
            }
        }
        
        internal static Bitmap Stop_16 {
            get {
                if (_Stop_16 == null) {
                    _Stop_16 = (Bitmap)IxvoTia.Wo5.GUITools.Properties.PlaceholderResource.Get("Stop_16");
                }
                return _Stop_16;
            }
        }
        
        internal static Bitmap Warning_16 {
            get {
                if (_Warning_16 == null) {
                    _Warning_16 = (Bitmap)IxvoTia.Wo5.GUITools.Properties.PlaceholderResource.Get("Warning_16");
                }
                return _Warning_16;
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
