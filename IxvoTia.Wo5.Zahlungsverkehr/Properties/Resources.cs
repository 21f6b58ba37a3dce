namespace IxvoTia.Wo5.Zahlungsverkehr.Properties {
    using System.Drawing;
    
    
    /// <summary>
    /// The images of the payment windows (rating icons of the customer header, the own-account
    /// search command). The resource file with the pictures is not in the tree; each image is a
    /// blank transparent placeholder of the size its name gives (16x16), created on first use and
    /// then reused, but for the ratings' pictures (Good, Warning, Stop), which are signs of their
    /// colour, as they tell the customer's rating.
    /// </summary>
    internal class Resources {
        
        private static Bitmap _CbBox_16;
        private static Bitmap _Good_16;
        private static Bitmap _Stop_16;
        private static Bitmap _Warning_16;
        
        internal Resources() {
        }
        
        internal static Bitmap CbBox_16 {
            get {
                if (_CbBox_16 == null) {
                    _CbBox_16 = Blank(16);
                }
                return _CbBox_16;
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
        
        private static Bitmap Blank(int size) {
            Bitmap blank = new Bitmap(size, size);
            using (Graphics g = Graphics.FromImage(blank)) {
                g.Clear(Color.Transparent);
            }
            return blank;
        }
    }
}
