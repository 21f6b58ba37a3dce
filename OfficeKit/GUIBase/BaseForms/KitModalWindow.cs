using System.Windows.Forms;

using IxvoTia.OfficeKit.Plugin;
using IxvoTia.OfficeKit.Plugin.HandlingInterfaces;
using IxvoTia.OfficeKit.Plugin.PluginInterfaces;
using IxvoTia.OfficeKit.WinForms;

namespace IxvoTia.OfficeKit.GUIBase.BaseForms {
    /// <summary>
    /// Basisklasse für Modale Gui's 
    /// </summary>
    /// 
    /// <remarks>
    /// Abgeleitete Klassen benutzen einfach OpenModal im code, anstatt ShowWindow
    /// </remarks>
    /// 
    /// <seealso cref="OfficeKit.GUIBase.BaseForms.KitWindow"/>
    public class KitModalWindow : KitWindow, IModalUIPlugin, IModalDialogUIHandling {

        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Frees the designer container before the base window disposes itself.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            components = new System.ComponentModel.Container();
            this.AutoScaleMode = AutoScaleMode.Inherit;
            this.Text = "KitModalWindow";
        }

        /// <summary>
        /// Protected, so only derived dialog classes can be created.
        /// </summary>
        protected KitModalWindow() {
            InitializeComponent();
        }

        /// <summary>
        /// Öffnet das Fesnter modal an der Stelle wo ShowWindow aufgerufen wurde, leitet an die Funktion des Handlings weiter
        /// </summary>
        public KitDialogResult OpenModal() {
            // Opening and the dialog result are left entirely to the modal handling object. This
            // class adds no logic of its own.
            return ModalDialogUIHandling.OpenModal(this);
        }
    }
}
