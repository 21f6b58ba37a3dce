/*
 * Base window for plugin forms. It sets up shared commands: two screenshot commands, a management
 * window, first-start setup and its changes, license entry and a forced shutdown. The constructor
 * builds them through InitializeComponent and then shows or hides some of them based on the
 * current user's administration rights. The title-bar properties return a value set locally, or
 * else fall back to PluginInit.GuiInfo at run time. IsDirty calls a virtual hook only when its
 * value really changes. Closing shows a wait cursor until the close is cancelled or has finished.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Serialization;
using IxvoTia.OfficeKit.ErrorHandling;
using IxvoTia.OfficeKit.Logon;
using IxvoTia.OfficeKit.RemoteLoader;
using IxvoTia.Wo5.Constants;
using IxvoTia.Wo5.GUITools;
using IxvoTia.OfficeKit.Krypton.Toolkit;

namespace IxvoTia.OfficeKit.GUIBase.BaseForms {
    public partial class Wo5BasisWindow : KitMainWindow {
        #region members
        /// <summary>
        /// Defaults to true, so the plugin color is used in the title bar unless a form turns it
        /// off.
        /// </summary>
        private bool _UsePluginColor = true;

        private string _PluginTitle = string.Empty;
        private string _PluginSubTitle = string.Empty;
        private string _PluginSubSubTitle = string.Empty;
        private string _PluginUser = string.Empty;
        private string _PluginDate = string.Empty;

        private Color _PluginColor = Color.Empty;
        private string _ContextInformation = string.Empty;

        private bool _ShowHelpButton;
        private bool _IsDirty;
        #endregion

        /// <summary>
        /// InitializeComponent must run first because it creates every cmd field used below;
        /// without it these accesses would throw NullReferenceException.
        /// </summary>
        public Wo5BasisWindow() {
            InitializeComponent();

            //Administration
            if (UserAccessRights.HasUserRight(UserAccessRights.StandardScopes.Administration,
                UserAccessRights.Right.AdminRight)) {
                cmdOfficeKitManagement.Enabled = true;
                cmdOfficeKitManagement.Visible = true;
                // The management handler is attached only here and not in InitializeComponent, so
                // the command does nothing for users without AdminRight. Admins also lose the
                // forced-shutdown command.
                cmdOfficeKitManagement.Execute += cmdOfficeKitManagement_Execute;
                cmdForceShutDown.Enabled = false;
                cmdForceShutDown.Visible = false;
            }

            // FirstStartAdmin hides both first-start commands. The license-entry command keeps its
            // designer state either way.
            if (UserAccessRights.HasUserRight(UserAccessRights.StandardScopes.Administration,
                UserAccessRights.Right.FirstStartAdmin)) {
                cmdFirstStartSetup.Enabled = false;
                cmdFirstStartSetup.Visible = false;
                cmdFirstStartSetupChange.Enabled = false;
                cmdFirstStartSetupChange.Visible = false;
            }

            // The field already starts false, so this assignment does not call OnIsDirtyChanged.
            IsDirty = false;
        }

        /// <summary>
        /// The setter calls the hook only on a real change: setting true twice in a row calls
        /// OnIsDirtyChanged once.
        /// </summary>
        protected Boolean IsDirty {
            get { return _IsDirty; }
            set {
                if (value != _IsDirty) {
                    _IsDirty = value;

                    // OnIsDirtyChanged Event auslösen
                    OnIsDirtyChanged();
                }
            }
        }

        /// <summary>
        /// Empty hook for derived forms. The IsDirty setter calls it without arguments, so force is
        /// false on that path.
        /// </summary>
        protected virtual void OnIsDirtyChanged( bool force = false ) {}

        /// <summary>
        /// Has the EventHandler signature, so it can be subscribed directly to a control's change
        /// events. Any such event marks the form dirty.
        /// </summary>
        protected void SetIsDirty( object sender, EventArgs e ) {
            IsDirty = true;
        }

        #region properties
        [Category( "KIT.Appearance" ), Description( "Plugin Title. Used in the Title Bar." ),
         DesignerSerializationVisibility( DesignerSerializationVisibility.Visible )]
        public string PluginTitle {
            get {
                // An empty field means "not set". In the designer the empty value is returned as
                // is, so PluginInit is not read. Assigning null skips this branch and returns
                // null.
                if ( _PluginTitle == string.Empty ) {
                    if ( DesignMode ) {
                        return _PluginTitle;
                    }
                    if ( PluginInit == null || PluginInit.GuiInfo == null ) {
                        return string.Empty;
                    }
                    return PluginInit.GuiInfo.PluginTitle;
                }
                return _PluginTitle;
            }
            set { _PluginTitle = value; }
        }
        [Category( "KIT.Appearance" ), Description( "Plugin Sub Title." ),
         DesignerSerializationVisibility( DesignerSerializationVisibility.Visible )]
        public string PluginSubTitle {
            get {
                if ( _PluginSubTitle == string.Empty ) {
                    if ( DesignMode ) {
                        return _PluginSubTitle;
                    }
                    // Unlike the title, this also checks the subtitle itself for null, so callers
                    // get an empty string instead.
                    if ( ( PluginInit == null ) || ( PluginInit.GuiInfo == null ) ||
                         ( PluginInit.GuiInfo.PluginSubTitle == null ) ) {
                        return string.Empty;
                    }
                    return PluginInit.GuiInfo.PluginSubTitle;
                }
                return _PluginSubTitle;
            }
            set { _PluginSubTitle = value; }
        }
        [Category( "KIT.Appearance" ), Description( "Plugin SubSub Title." ),
         DesignerSerializationVisibility( DesignerSerializationVisibility.Visible )]
        public string PluginSubSubTitle {
            // No fallback: only the value set on the form is returned.
            get { return _PluginSubSubTitle; }
            set { _PluginSubSubTitle = value; }
        }
        [Category( "KIT.Appearance" ), Description( "Plugin User. Logged on User." ),
         DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
        protected string PluginUser {
            // At run time the current identity's name takes precedence. The stored field, which
            // only this class can set, is used only when there is no identity.
            get {
                if ( DesignMode ) {
                    return _PluginUser;
                }

                if ( PrincipalAccess.CurrentIdentity != null ) {
                    return PrincipalAccess.CurrentIdentity.Name;
                }
                return _PluginUser;
            }
            private set { _PluginUser = value; }
        }
        [Category( "KIT.Appearance" ), Description( "Plugin Date. Actual Date." ),
         DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
        protected string PluginDate {
            // Computed on each read from the current date in the current culture's short format,
            // so the value changes at midnight.
            get { return DateTime.Now.ToShortDateString(); }
            private set { _PluginDate = value; }
        }
        [Category( "KIT.Appearance" ), Description( "Context Information for the actual Plugin." )]
        [DesignerSerializationVisibility( DesignerSerializationVisibility.Visible )]
        public string ContextInformation {
            get {
                // Same fallback as PluginTitle, but it reads GuiInfo.Description.
                if ( _ContextInformation == string.Empty ) {
                    if ( DesignMode ) {
                        return _ContextInformation;
                    }
                    if ( PluginInit == null || PluginInit.GuiInfo == null ) {
                        return string.Empty;
                    }
                    return PluginInit.GuiInfo.Description;
                }
                return _ContextInformation;
            }
            set { _ContextInformation = value; }
        }
        [Category( "KIT.Appearance" ), Description( "Decide if PluginColor should be used in the title bar." ),
         DesignerSerializationVisibility( DesignerSerializationVisibility.Visible )]
        public bool UsePluginColor {
            get { return _UsePluginColor; }
            set { _UsePluginColor = value; }
        }
        [Category( "KIT.Appearance" ),
         Description( "If there is Help available. Show Help Button in Title Bar." ),
         DesignerSerializationVisibility( DesignerSerializationVisibility.Visible )]
        public bool ShowHelpButton {
            get { return _ShowHelpButton; }
            set { _ShowHelpButton = value; }
        }
        [Category( "KIT.Appearance" ), Description( "Plugin Color." ),
         DesignerSerializationVisibility( DesignerSerializationVisibility.Visible )]
        public Color PluginColor {
            get {
                // Color.Empty acts as the "not set" marker. Run-time fallback is GuiInfo.Color, or
                // Color.Empty when there is no GuiInfo.
                if ( _PluginColor == Color.Empty ) {
                    if ( DesignMode ) {
                        return _PluginColor;
                    }
                    if ( PluginInit == null || PluginInit.GuiInfo == null ) {
                        return Color.Empty;
                    }
                    return PluginInit.GuiInfo.Color;
                }
                return _PluginColor;
            }
            set { _PluginColor = value; }
        }
        #endregion

        #region Designer
        /// <summary>
        /// Shared by both screenshot commands: the sender's identity chooses what is captured and
        /// the dialog texts. Any other sender leaves imageToSave null, and nothing happens.
        /// </summary>
        private void cmdScreenShot_Execute( object sender, EventArgs e ) {
            String saveTitle = String.Empty;
            String saveName = String.Empty;
            String defaultExtension = "png";
            String filterString = "Bild Dateien (*.png)|*.png";
            ImageFormat defaultFormat = ImageFormat.Png;
            Bitmap imageToSave = null;

            if ( ReferenceEquals( sender, cmdScreenShotActive ) ) {
                imageToSave = ApplicationErrorHandling.ScreenShot( this );
                saveTitle = "Speichere das Fenster-Foto";
                saveName = "Fenster-Foto";
            }
            else if ( ReferenceEquals( sender, cmdScreenShotAll ) ) {
                // Captures the screen that Screen.FromControl returns for this window, not every
                // monitor.
                imageToSave = ApplicationErrorHandling.ScreenShot( Screen.FromControl( this ) );
                saveTitle = "Speichere das Bildschirm-Foto";
                saveName = "Bildschirm-Foto";
            }
            if ( imageToSave != null ) {
                // The bitmap is disposed when the block ends, whether the user saves or cancels.
                using ( imageToSave )
                using ( var dlg = new SaveFileDialog() ) {
                    dlg.DefaultExt = defaultExtension;
                    dlg.Title = saveTitle;
                    dlg.AddExtension = true;
                    dlg.FileName = saveName;
                    dlg.Filter = filterString;
                    dlg.OverwritePrompt = true;
                    dlg.ValidateNames = true;

                    // Only OK or Yes saves. Other dialog results match no case and leave the
                    // switch without action.
                    switch ( dlg.ShowDialog() ) {
                        case DialogResult.OK:
                        case DialogResult.Yes:
                            try {
                                // Always written as PNG, whatever extension the user typed.
                                imageToSave.Save( dlg.FileName, defaultFormat );
                                MessageBox.Show( dlg.FileName + " wurde abgespeichert.", "Bild gespeichert" );
                                break;
                            }
                            catch {
                                // Any save failure, such as a locked or read-only path, is
                                // reported here and not passed on.
                                MessageBox.Show( dlg.FileName + " konnte nicht korrekt abgespeichert werden.",
                                    "Fehler beim speichern", MessageBoxButtons.OK,
                                    MessageBoxIcon.Hand );
                                break;
                            }
                    }
                }
            }
        }

        private void cmdOfficeKitManagement_Execute( object sender, EventArgs e ) {
            // The command's Checked state is passed along with the plugin key.
            Loader.GetLocalLoader().CreatePluginInstance( "#Internal.ShowFrameworkManagement",
                cmdOfficeKitManagement.Checked );
        }
        private void cmdFirstStartSetup_Execute( object sender, EventArgs e ) {
            Loader.GetLocalLoader().CreatePluginInstance( "#Internal.CallFirstStartHandling" );
        }
        private void cmdFirstStartSetupChange_Execute( object sender, EventArgs e ) {
            Loader.GetLocalLoader().CreatePluginInstance( "#Internal.CallChangeInfoHandling" );
        }
        private void cmdFirstStartLicenseChange_Execute( object sender, EventArgs e ) {
            Loader.GetLocalLoader().CreatePluginInstance( "#Internal.CallChangeLisenceInfoHandling" );
        }
        private void cmdForceShutDown_Execute( object sender, EventArgs e ) {
            // BeginInvoke queues the call on the UI message loop. The exception is thrown after
            // this Execute handler has returned, not inside it.
            BeginInvoke( new System.Threading.ThreadStart( this.ForceShutDownImp ) );
        }
        private void ForceShutDownImp() {
            throw new ErrorHandler.ForceShutDownException( "ForceShutDown Command" );
        }

        protected override void OnClosing( CancelEventArgs e ) {
            // The wait cursor stays while base closing handlers run.
            Cursor.Current = Cursors.WaitCursor;

            try {
                base.OnClosing( e );
            }
            finally {
                // It is reset only on cancel; a close that goes ahead keeps the wait cursor until
                // OnClosed. If the base call throws, this still runs before the exception
                // continues.
                if ( e.Cancel ) {
                    Cursor.Current = Cursors.Default;
                }
            }
        }
        protected override void OnClosed( EventArgs e ) {
            base.OnClosed( e );
            // Reset after the base Closed handlers have run, which ends the wait cursor set in
            // OnClosing.
            Cursor.Current = Cursors.Default;
        }
        #endregion
    }
}
