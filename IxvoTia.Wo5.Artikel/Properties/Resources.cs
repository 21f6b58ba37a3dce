namespace IxvoTia.Wo5.Artikel.Properties {
    using System.Drawing;
    
    
    /// <summary>
    /// The images of the article windows (info picture of the tool tips, the edit and print
    /// commands, the PDF and Excel entries of the print menus). The resource file with the
    /// pictures is not in the tree; each image is a blank transparent 16x16 placeholder, created
    /// on first use and then reused.
    /// </summary>
    internal class Resources {
        
        private static Bitmap _Edit_16;
        private static Bitmap _ExcelExport_16;
        private static Bitmap _InfoVista_16;
        private static Bitmap _Pdf_16;
        private static Bitmap _Print_16;
        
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
        
        internal static Bitmap ExcelExport_16 {
            get {
                if (_ExcelExport_16 == null) {
                    _ExcelExport_16 = Blank(16);
                }
                return _ExcelExport_16;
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
        
        private static Bitmap Blank(int size) {
            Bitmap blank = new Bitmap(size, size);
            using (Graphics g = Graphics.FromImage(blank)) {
                g.Clear(Color.Transparent);
            }
            return blank;
        }
    }
}
