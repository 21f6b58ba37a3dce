namespace IxvoTia.Wo5.Tools.Properties {
    using System.Drawing;
    
    
    /// <summary>
    /// The command images of the search and filter windows. They are blank 16x16 placeholder
    /// images made in code; each is created on first use and then reused.
    /// </summary>
    internal class Resources {
        
        private static Bitmap _Check_16;
        private static Bitmap _FileNew_16;
        private static Bitmap _FileDelete_16;
        private static Bitmap _FileEdit_16;
        
        internal Resources() {
        }
        
        internal static Bitmap Check_16 {
            get {
                if (_Check_16 == null) {
                    _Check_16 = new Bitmap(16, 16);
                }
                return _Check_16;
            }
        }
        
        internal static Bitmap FileNew_16 {
            get {
                if (_FileNew_16 == null) {
                    _FileNew_16 = new Bitmap(16, 16);
                }
                return _FileNew_16;
            }
        }
        
        internal static Bitmap FileDelete_16 {
            get {
                if (_FileDelete_16 == null) {
                    _FileDelete_16 = new Bitmap(16, 16);
                }
                return _FileDelete_16;
            }
        }
        
        internal static Bitmap FileEdit_16 {
            get {
                if (_FileEdit_16 == null) {
                    _FileEdit_16 = new Bitmap(16, 16);
                }
                return _FileEdit_16;
            }
        }
    }
}
