namespace IxvoTia.Wo5.Menu.Properties {
    using System.Drawing;
    
    
    /// <summary>
    /// The licence state icons of the menu entries. They are blank 16x16 placeholder images made
    /// in code; each is created on first use and then reused.
    /// </summary>
    internal class Resources {
        
        private static Bitmap _LizReq_16;
        private static Bitmap _LizTest_16;
        private static Bitmap _LizValid_16;
        
        internal Resources() {
        }
        
        /// <summary>
        /// Shown for entries whose licence must still be activated.
        /// </summary>
        internal static Bitmap LizReq_16 {
            get {
                if (_LizReq_16 == null) {
                    _LizReq_16 = new Bitmap(16, 16);
                }
                return _LizReq_16;
            }
        }
        
        /// <summary>
        /// Shown for entries running on a test licence.
        /// </summary>
        internal static Bitmap LizTest_16 {
            get {
                if (_LizTest_16 == null) {
                    _LizTest_16 = new Bitmap(16, 16);
                }
                return _LizTest_16;
            }
        }
        
        /// <summary>
        /// Shown for entries with a valid licence.
        /// </summary>
        internal static Bitmap LizValid_16 {
            get {
                if (_LizValid_16 == null) {
                    _LizValid_16 = new Bitmap(16, 16);
                }
                return _LizValid_16;
            }
        }
    }
}
