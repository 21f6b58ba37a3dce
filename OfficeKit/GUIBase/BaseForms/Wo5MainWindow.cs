/*
 * Declares the controls, menus, commands and state fields of a main window that builds on
 * Wo5BasisWindow, and frees its component container when the window is disposed. Each button of
 * the button bar, each menu strip entry and each OKCommand is held in its own field. Protected
 * fields can be reached by derived windows; private ones, such as the client, import, database and
 * backup entries, cannot. Dispose frees the container only on an explicit dispose and then always
 * calls the base class.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using PointF=System.Drawing.PointF;

#region Imports für Help-Screenshot-Seite
using IxvoTia.Wo5.GUITools;
using System.Drawing.Printing;
#endregion

namespace IxvoTia.OfficeKit.GUIBase.BaseForms
{
    /// <summary>
    /// Summary description for Wo5MainWindow.
    /// </summary>
    public partial class Wo5MainWindow : Wo5BasisWindow
    {
        #region Komponenten-Definition und (De)Initialisierung
        /// <summary>
        /// Container for the components that need disposal; Dispose checks it for null before
        /// freeing it, so it may legally stay unset.
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Status bar and header group frame the window's content area; both are protected so
        /// derived windows can fill or change them.
        /// </summary>
        protected IxvoTia.OfficeKit.Framework.Shared.GUIBase.Wo5.BaseForms.Wo5StatusBar Wo5StatusBarMain;
        protected IxvoTia.Wo5.GUITools.OKHeaderGroup OkHeaderGroupMain;
        private IxvoTia.OfficeKit.Krypton.Toolkit.ButtonSpecHeaderGroup ButtonSpecHelpMain;
        /// <summary>
        /// Button bar parts: the border edge and panel hold the plain and split buttons below, and
        /// split buttons carry a drop-down part besides the main click.
        /// </summary>
        protected IxvoTia.Wo5.GUITools.OKBorderEdge OkBorderEdgeButtonBar;
        protected IxvoTia.Wo5.GUITools.OKPanel OkPanelButtonBar;
        protected IxvoTia.Wo5.GUITools.OKSplitButton OkButtonSortSplit;
        protected IxvoTia.Wo5.GUITools.OKSplitButton OkButtonSendSplit;
        protected IxvoTia.Wo5.GUITools.OKButton OkButtonExport;
        protected IxvoTia.Wo5.GUITools.OKButton OkButtonCancel;
        protected IxvoTia.Wo5.GUITools.OKButton OkButtonOK;
        protected IxvoTia.Wo5.GUITools.OKSplitButton OkButtonOKSplit;
        protected IxvoTia.Wo5.GUITools.OKButton OkButtonSettings;
        protected IxvoTia.Wo5.GUITools.OKSplitButton OkButtonFilterSplit;
        protected IxvoTia.Wo5.GUITools.OKSplitButton OkButtonPrintSplit;
        protected IxvoTia.Wo5.GUITools.OKSplitButton OkButtonNewSplit;
        protected IxvoTia.Wo5.GUITools.OKButton OkButtonPrint;
        protected IxvoTia.Wo5.GUITools.OKButton OkButtonDelete;
        protected IxvoTia.Wo5.GUITools.OKButton OkButtonEdit;
        protected IxvoTia.Wo5.GUITools.OKButton OkButtonNew;
        protected IxvoTia.Wo5.GUITools.OKButton OkButtonClose;
        /// <summary>
        /// The panel around the menu strip is private, while the strip itself is protected, so
        /// derived windows can add items but not move the panel.
        /// </summary>
        private IxvoTia.Wo5.GUITools.OKPanel OkPanelMenuStrip;
        protected System.Windows.Forms.MenuStrip MenuStripMain;

        /// <summary>
        /// DateiMenu is the only public menu, so code outside the window hierarchy can reach it;
        /// the other top-level menus stay protected.
        /// </summary>
        public IxvoTia.Wo5.GUITools.OKToolStripMenuItem DateiMenu;
        protected IxvoTia.Wo5.GUITools.OKToolStripMenuItem TabPagesMenu;
        protected IxvoTia.Wo5.GUITools.OKToolStripMenuItem AktionenMenu;
        protected IxvoTia.Wo5.GUITools.OKToolStripMenuItem HilfeMenu;
        protected IxvoTia.Wo5.GUITools.OKToolStripMenuItem SonstigesMenu;

        /// <summary>
        /// One command object for each standard action of the button bar and menus, held apart from
        /// the controls that show it.
        /// </summary>
        protected IxvoTia.Wo5.GUITools.OKCommand CmdClose;
        protected IxvoTia.Wo5.GUITools.OKCommand CmdOk;
        protected IxvoTia.Wo5.GUITools.OKCommand CmdOkSplit;
        protected IxvoTia.Wo5.GUITools.OKCommand CmdCancel;
        protected IxvoTia.Wo5.GUITools.OKCommand CmdNew;
        protected IxvoTia.Wo5.GUITools.OKCommand CmdNewSplit;
        protected IxvoTia.Wo5.GUITools.OKCommand CmdEdit;
        protected IxvoTia.Wo5.GUITools.OKCommand CmdDelete;
        protected IxvoTia.Wo5.GUITools.OKCommand CmdSendAsEMail;
        protected IxvoTia.Wo5.GUITools.OKCommand CmdExport;
        protected IxvoTia.Wo5.GUITools.OKCommand CmdSortDropDown;
        protected IxvoTia.Wo5.GUITools.OKCommand CmdFilterDropDown;
        protected IxvoTia.Wo5.GUITools.OKCommand CmdSettings;
        protected IxvoTia.Wo5.GUITools.OKCommand CmdPrint;
        protected IxvoTia.Wo5.GUITools.OKCommand CmdPrintSplit;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private IxvoTia.Wo5.GUITools.OKToolStripMenuItem MenuHelpCompleteScreenShot;
        private IxvoTia.Wo5.GUITools.OKToolStripMenuItem MenuHelpActivAreaShot;
        protected IxvoTia.Wo5.GUITools.OKCommand CmdAbout;
        private IxvoTia.Wo5.GUITools.OKToolStripMenuItem MenuHelpManagement;
        #region Mandanten-Öffnungs- und Einlesungs-Code
        /// <summary>
        /// Entries to create and open a client are private, so derived windows cannot remove or
        /// rewire them directly.
        /// </summary>
        private IxvoTia.Wo5.GUITools.OKToolStripMenuItem MenuDateiNewMandant;
        private IxvoTia.Wo5.GUITools.OKCommand CmdNewMandant;
        private IxvoTia.Wo5.GUITools.OKToolStripMenuItem MenuDateiOpenMandant;
        private IxvoTia.Wo5.GUITools.OKCommand CmdOpenMandant;
        private System.Windows.Forms.ToolStripSeparator Sep1;
        #endregion // Mandanten-Öffnungs- und Einlesungs-Code
        private IxvoTia.Wo5.GUITools.OKToolStripMenuItem MenuDateiImportWo4x;
        private IxvoTia.Wo5.GUITools.OKCommand CmdImportWo4x;
        private System.Windows.Forms.ToolStripSeparator Sep2;
        private IxvoTia.Wo5.GUITools.OKToolStripMenuItem MenuDateiDBReorganize;
		private IxvoTia.Wo5.GUITools.OKCommand CmdDBReorganize;
		private IxvoTia.Wo5.GUITools.OKToolStripMenuItem MenuDateiDBStructTest;
		private IxvoTia.Wo5.GUITools.OKCommand CmdDBStructTest;
		private System.Windows.Forms.ToolStripSeparator Sep3;
        private IxvoTia.Wo5.GUITools.OKToolStripMenuItem MenuDateiBackup;
        private IxvoTia.Wo5.GUITools.OKCommand CmdDBBackup;
        private IxvoTia.Wo5.GUITools.OKToolStripMenuItem MenuCompleteShutdown;
        private IxvoTia.Wo5.GUITools.OKToolStripMenuItem MenuChangeFirstStartSetup;
        /// <summary>
        /// Unlike the private help button spec of the header group, this button spec is protected
        /// and open to derived windows.
        /// </summary>
        protected IxvoTia.OfficeKit.Krypton.Toolkit.ButtonSpecAny BtnSpecEigDatInfo;
        private IxvoTia.Wo5.GUITools.OKCommand CmdMdacMSJetRepair;
        private IxvoTia.Wo5.GUITools.OKToolStripMenuItem MenuDateiMdacMSJetRepair;
        private System.Windows.Forms.ToolStripSeparator Sep4;
        private IxvoTia.Wo5.GUITools.OKToolStripMenuItem MenuDateiBenutzervewaltung;
        private IxvoTia.Wo5.GUITools.OKCommand CmdBenutzerverwaltung;
        private IxvoTia.Wo5.GUITools.OKCommand CmdShowHandbuch;
        private IxvoTia.Wo5.GUITools.OKToolStripMenuItem MenuHelpHandbuch;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
        private IxvoTia.Wo5.GUITools.OKToolStripMenuItem MenuDateiRestoreBackup;
        private IxvoTia.Wo5.GUITools.OKCommand CmdDBRestoreBackup;
        private System.Windows.Forms.ToolStripSeparator Sep5;
        private IxvoTia.Wo5.GUITools.OKToolStripMenuItem MenuDateiLicense;
        #region TemplateChangeCodes
        protected IxvoTia.Wo5.GUITools.OKCommand CmdNewAsCopy;
        #endregion TemplateChangeCodes
        protected IxvoTia.Wo5.GUITools.OKToolStripMenuItem MenuHelpAbout;
        private IxvoTia.Wo5.GUITools.OKToolStripMenuItem MenuSettingHistory;
		private IxvoTia.Wo5.GUITools.OKCommand CmdSettingHistory;

		/// <summary>
		/// False by default until set.
		/// </summary>
		private bool _ButtonBarWithPluginColor;
		/// <summary>
		/// Padding is a value type, so until it is assigned it holds zero on all four sides.
		/// </summary>
		private System.Windows.Forms.Padding _PaddingButtonBar;

		/// <summary>
		/// Each delegate field is null until a target is assigned, so callers must set it before
		/// invoking it.
		/// </summary>
		private			 InitNewIdPDelegate _InitNewIdPDelegate; // new
		private			 InitEditIdPDelegate _InitEditIdPDelegate; // edit
		private			 InitSettingsIdPDelegate _InitSettingsIdPDelegate; // personal settings
		private			 InitFromItselfIdPDelegate _InitFromItselfIdPDelegate; // alle andere

		/// <summary>
		/// Schließt Buttonbar-Funktionalitäten aufgrund Plugin-Benutzer-Rechten und geöffneten modalen Plugins
		/// </summary>
		protected bool ModalPluginOpened;

        /// <summary>
        /// Die verwendeten Ressourcen bereinigen.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            // Managed components are released only when disposing is true; on the finalizer path,
            // with false, they are left alone because they may already have been finalized.
            if( disposing )
            {
                // Guards against a window whose component container was never created.
                if (components != null) 
                {
                    components.Dispose();
                }
            }
            // The base class is disposed in both cases and last, so its resources are freed after
            // this window's own components.
            base.Dispose( disposing );
        }
        #endregion // Komponenten-Definition und (De)Initialisierung
    }
}
