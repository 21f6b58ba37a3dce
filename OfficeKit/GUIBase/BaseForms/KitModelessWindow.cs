/*
 * A base form for modeless plug-in windows. Start, Pause and End pass the window to
 * ModelessDialogUIHandling and store the State it returns through PluginState. PluginState raises
 * PluginStateChanged with the old and new state only when the value actually changes. Remote
 * listeners are added and removed through PluginStateHandling, and the protected constructor
 * leaves creation to derived windows.
 */
using System;
using System.Windows.Forms;

using IxvoTia.OfficeKit.Plugin;
using IxvoTia.OfficeKit.Plugin.HandlingImplementations;
using IxvoTia.OfficeKit.Plugin.HandlingInterfaces;
using IxvoTia.OfficeKit.Plugin.PluginInterfaces;
using IxvoTia.OfficeKit.RemoteLoader;
using IxvoTia.OfficeKit.WinForms;

namespace IxvoTia.OfficeKit.GUIBase.BaseForms {
    /// <summary>
    /// Basisklasse für nicht modale Gui's
    /// </summary>
    /// 
    /// <remarks>
    /// Der Aufrufer startet, pausiert und beendet das Fenster über IModelessDialogUIHandling;
    /// jeder Wechsel wird über PluginStateChanged gemeldet.
    /// </remarks>
    /// 
    /// <seealso cref="OfficeKit.GUIBase.BaseForms.KitModalWindow"/>
    public class KitModelessWindow : KitWindow, IModelessUIPlugin, IPlugin, IModelessDialogUIHandling, IPluginStateHandling {

        private System.ComponentModel.IContainer components;

        protected override void Dispose(bool disposing) {
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            components = new System.ComponentModel.Container();
            this.AutoScaleMode = AutoScaleMode.Inherit;
            this.Text = "KitModelessWindow";
        }

        /// <summary>
        /// Protected, so only derived window classes can be created.
        /// </summary>
        protected KitModelessWindow() {
            InitializeComponent();
        }

        /// <summary>
        /// Explicit implementation, so the plug-in kind IModelessUIPlugin is only seen through an
        /// IPlugin reference.
        /// </summary>
        Type IPlugin.PluginType {
            get { return typeof(IModelessUIPlugin); }
        }

        #region IModelessDialogUIHandling Members

        /// <summary>
        /// Shows the window; showing and hiding are left to the modeless handling object.
        /// </summary>
        public void Start() {
            PluginState = ModelessDialogUIHandling.Start(this);
        }

        public void Pause() {
            PluginState = ModelessDialogUIHandling.Pause(this);
        }

        public void End() {
            PluginState = ModelessDialogUIHandling.End(this);
        }

        #endregion

        #region IPluginStateHandling Members

        /// <summary>
        /// Starts as FullyFormed without running the setter, so no PluginStateChanged event is
        /// raised for this first value.
        /// </summary>
        private State _PluginState = State.FullyFormed;
        public State PluginState {
            get { return _PluginState; }
            private set {
                State oldState = _PluginState;
                // A Start, Pause or End that returns the current state again raises no event.
                if (oldState != value) {
                    _PluginState = value;
                    // The handler is copied to a local first, so a handler removed between the
                    // null check and the call cannot cause a NullReferenceException.
                    PluginStateChangedHandler PSChanged = this.PluginStateChanged;
                    if (PSChanged != null) {
                        PSChanged(this, new PluginStateChangedEventArgs(oldState, value));
                    }
                }
            }
        }

        /// <summary>
        /// The returned RemoteEventHandler is what RemoveStateChangedEventHandler takes to undo the
        /// registration.
        /// </summary>
        public RemoteEventHandler AddStateChangedEventHandler() {
            return PluginStateHandling.AddStateChangedEventHandler(this);
        }

        public bool RemoveStateChangedEventHandler(RemoteEventHandler Handler) {
            return PluginStateHandling.RemoveStateChangedEventHandler(this, Handler);
        }

        public event PluginStateChangedHandler PluginStateChanged;

        #endregion
    }
}
