namespace IxvoTia.OfficeKit.WinForms {
    using IxvoTia.OfficeKit.Plugin;
    using IxvoTia.OfficeKit.Plugin.HandlingInterfaces;
    using System.Diagnostics;
    using System.Windows.Forms;
    
    
    /// <summary>
    /// Maps the modal open call onto ShowDialog for clients that are Forms, and the Forms dialog
    /// result onto the plugin dialog result.
    /// </summary>
    public abstract class ModalDialogUIHandling {
        
        /// <summary>
        /// The private constructor keeps this class from being instantiated or subclassed; it only
        /// has static members.
        /// </summary>
        [DebuggerStepThrough()]
        private ModalDialogUIHandling() {
        }
        
        /// <summary>
        /// Shows the client modally and returns once it is closed. A call off the UI thread waits
        /// for the same method on the form's thread. Clients that are not a Form are left
        /// untouched and give None.
        /// </summary>
        public static KitDialogResult OpenModal(IModalDialogUIHandling Client) {
            Form C2 = Client as Form;
            if ((C2 != null)) {
                if (C2.InvokeRequired) {
                    return ((KitDialogResult)(C2.Invoke(new ModalDialogUIHandling.Invoker(OpenModal), new object[] {
                                Client})));
                }
                return ConvertDialogResult(C2.ShowDialog());
            }
            return KitDialogResult.None;
        }
        
        public static KitDialogResult ConvertDialogResult(DialogResult Result) {
            switch (Result) {
                case DialogResult.OK:
                    return KitDialogResult.OK;
                case DialogResult.Cancel:
                    return KitDialogResult.Cancel;
                case DialogResult.Abort:
                    return KitDialogResult.Abort;
                case DialogResult.Retry:
                    return KitDialogResult.Retry;
                case DialogResult.Ignore:
                    return KitDialogResult.Ignore;
                case DialogResult.Yes:
                    return KitDialogResult.Yes;
                case DialogResult.No:
                    return KitDialogResult.No;
            }
            return KitDialogResult.None;
        }
        
        /// <summary>
        /// Matches the signature of OpenModal so that it can call itself through Invoke.
        /// </summary>
        private delegate KitDialogResult Invoker(IModalDialogUIHandling Client);
    }
}
