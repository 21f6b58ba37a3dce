/*
 * Each static property creates its bitmap on the first read, stores it in the matching backing
 * field and returns that same instance on every later read. Most of the properties get a fully
 * transparent square from Blank: 16 pixels a side, or 1 pixel for _1x1. Good_16, Warning_16 and
 * Stop_16 instead cast whatever IxvoTia.Wo5.GUITools.Properties.PlaceholderResource.Get returns
 * for their own name. Every caller shares one instance per name, so disposing or drawing on a
 * returned bitmap changes it for every later user.
 */
namespace IxvoTia.Wo5.Personen.Properties {
    using System.Drawing;
    
    
    /// <summary>
    /// The images of the address windows (menu items, command buttons, print entries). The
    /// resource file with the pictures is not in the tree; each image is a blank transparent
    /// placeholder of the size its name gives (16x16, 1x1), created on first use and then reused,
    /// but for the ratings' pictures (Good, Warning, Stop), which are signs of their colour (the framework's placeholder), as they
    /// alone tell a person's rating in the address list.
    /// </summary>
    internal class Resources {
        
        /// <summary>
        /// Null means not created yet. A getter builds the image only while its field is still
        /// null.
        /// </summary>
        private static Bitmap _Add_16;
        private static Bitmap _Copy_16;
        private static Bitmap _Delete_16;
        private static Bitmap _Edit_16;
        private static Bitmap _ExcelExport_16;
        private static Bitmap _Filter_16;
        private static Bitmap _Filter_Aktiv_16;
        private static Bitmap _Good_16;
        private static Bitmap _Pdf_16;
        private static Bitmap _Print_16;
        private static Bitmap _SendMail_16;
        private static Bitmap _Stop_16;
        private static Bitmap _User_Check_16;
        private static Bitmap _Warning_16;
        private static Bitmap __1x1;
        
        /// <summary>
        /// The class holds no instance state, because every member is static.
        /// </summary>
        internal Resources() {
        }
        
        /// <summary>
        /// All the getters follow the same lazy pattern: check the field, create the image once,
        /// then return the cached object.
        /// </summary>
        internal static Bitmap Add_16 {
            get {
                if (_Add_16 == null) {
                    _Add_16 = Blank(16);
                }
                return _Add_16;
            }
        }
        
        internal static Bitmap Copy_16 {
            get {
                if (_Copy_16 == null) {
                    _Copy_16 = Blank(16);
                }
                return _Copy_16;
            }
        }
        
        internal static Bitmap Delete_16 {
            get {
                if (_Delete_16 == null) {
                    _Delete_16 = Blank(16);
                }
                return _Delete_16;
            }
        }
        
        internal static Bitmap Edit_16 {
            get {
                if (_Edit_16 == null) {
                    _Edit_16 = Blank(16);
                }
                return _Edit_16;
            }
        }
        
        internal static Bitmap ExcelExport_16 {
            get {
                if (_ExcelExport_16 == null) {
                    _ExcelExport_16 = Blank(16);
                }
                return _ExcelExport_16;
            }
        }
        
        internal static Bitmap Filter_16 {
            get {
                if (_Filter_16 == null) {
                    _Filter_16 = Blank(16);
                }
                return _Filter_16;
            }
        }
        
        internal static Bitmap Filter_Aktiv_16 {
            get {
                if (_Filter_Aktiv_16 == null) {
                    _Filter_Aktiv_16 = Blank(16);
                }
                return _Filter_Aktiv_16;
            }
        }
        
        internal static Bitmap Good_16 {
            get {
                if (_Good_16 == null) {
                    // If Get returns null, the field stays null and the next read calls Get again.
                    // If Get returns a non-null image that is not a Bitmap, the cast throws
                    // InvalidCastException.
                    _Good_16 = (Bitmap)IxvoTia.Wo5.GUITools.Properties.PlaceholderResource.Get("Good_16");
                }
                return _Good_16;
            }
        }
        
        internal static Bitmap Pdf_16 {
            get {
                if (_Pdf_16 == null) {
                    _Pdf_16 = Blank(16);
                }
                return _Pdf_16;
            }
        }
        
        internal static Bitmap Print_16 {
            get {
                if (_Print_16 == null) {
                    _Print_16 = Blank(16);
                }
                return _Print_16;
            }
        }
        
        internal static Bitmap SendMail_16 {
            get {
                if (_SendMail_16 == null) {
                    _SendMail_16 = Blank(16);
                }
                return _SendMail_16;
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
        
        internal static Bitmap User_Check_16 {
            get {
                if (_User_Check_16 == null) {
                    _User_Check_16 = Blank(16);
                }
                return _User_Check_16;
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
        
        /// <summary>
        /// The property name keeps its leading underscore, so its backing field carries two.
        /// </summary>
        internal static Bitmap _1x1 {
            get {
                if (__1x1 == null) {
                    __1x1 = Blank(1);
                }
                return __1x1;
            }
        }
        
        /// <summary>
        /// A size of 16 gives a 16 by 16 image of 256 pixels. The Graphics is disposed straight
        /// away, but the bitmap itself is returned undisposed and is kept by the cache.
        /// </summary>
        private static Bitmap Blank(int size) {
            Bitmap blank = new Bitmap(size, size);
            using (Graphics g = Graphics.FromImage(blank)) {
                // Clear sets every pixel to Color.Transparent, so the image adds nothing visible
                // when it is drawn over a control.
                g.Clear(Color.Transparent);
            }
            return blank;
        }
    }
}
