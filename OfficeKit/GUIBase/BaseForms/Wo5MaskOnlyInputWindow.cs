using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.Runtime.Remoting;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using IxvoTia.OfficeKit.Business;
using IxvoTia.OfficeKit.Business.TypeDescription.AccessObjects;
using IxvoTia.OfficeKit.Data;
using IxvoTia.OfficeKit.Data.Conditions;
using IxvoTia.OfficeKit.Data.Conditions.Compare;
using IxvoTia.OfficeKit.Data.Conditions.Logic;
using IxvoTia.OfficeKit.Data.Conditions.Objects;
using IxvoTia.OfficeKit.Data.Conditions.Sorting;
using IxvoTia.OfficeKit.DataBase.DataTableTyping;
using IxvoTia.OfficeKit.ErrorHandling;
using IxvoTia.OfficeKit.Helpers;
using IxvoTia.OfficeKit.Krypton.Navigator;
using IxvoTia.OfficeKit.Krypton.Toolkit;
using IxvoTia.OfficeKit.Memento;
using IxvoTia.OfficeKit.Plugin;
using IxvoTia.OfficeKit.Plugin.Communication;
using IxvoTia.OfficeKit.Plugin.HandlingInterfaces;
using IxvoTia.OfficeKit.Plugin.PluginInterfaces;
using IxvoTia.OfficeKit.Printing;
using IxvoTia.OfficeKit.Remoting.Data;
using IxvoTia.OfficeKit.Shared;
using IxvoTia.Wo5.GUITools;
using IxvoTia.Wo5.GUITools.Controls;

namespace IxvoTia.OfficeKit.GUIBase.BaseForms
{
    #region Public Klassendefinition

    /// <summary>
    /// Stellt die Basisklasse für Standardmasken I/O-Fenster zur View bzw. Eingabe von Daten in einer Maske mit Pflege-Buttons dar.
    /// </summary>
    public class Wo5MaskOnlyInputWindow : Wo5MainWindow, IPrintRemoter, IPrintAdapter, IPrintServiceInfos
    {
        #region Angekündigte Klassendefinition wird hier ausgefüllt.
        #region Enums

        /// <summary>
        /// Determine the Mode in which the window should show content.
        /// </summary>
        public enum ViewMode
        {
            /// <summary>
            /// The window shows its content in the OkNavigatorContent. The ContentWizardController is shown,
            /// if ShowContentWizardController is set and more than one page exists.
            /// </summary>
            Navigator = 0,
            /// <summary>
            /// The window shows its content in the OkPanelContent. The ContentWizardController is hidden.
            /// </summary>
            Panel = 1
        }

        /// <summary>
        /// Art des zu ladenden Arbeitsdatensatzes.
        /// </summary>
        protected enum WorkingDataSetType
        {
            /// <summary>
            /// Neuer, leerer Datensatz.
            /// </summary>
            Empty = 0,
            /// <summary>
            /// Vorhandener Datensatz wird bearbeitet.
            /// </summary>
            Real = 1,
            /// <summary>
            /// Vorhandener Datensatz dient als Vorlage für einen neuen Datensatz.
            /// </summary>
            Copy = 2,
            /// <summary>
            /// Neuer Datensatz auf Basis des Templates.
            /// </summary>
            Template = 3,
            /// <summary>
            /// Das Template selbst wird bearbeitet.
            /// </summary>
            TemplateSetup = 4
        }

        #endregion
        #region Felder und Eigenschaften

        private const string cPraefixForOkHeaderGroupForMaskMenuItem = "OKHGFM";
        private bool _ShowContentWizardController = true;
        private bool _CreateTabPagesMenu = true;


        #region Window border can be adjusted

        private const int OkBorderEdgeButtonBarWidth = 3;
        

        #endregion

        #region Designer

        private IContainer components;
        protected OKNavigator OkNavigatorContent;
        protected OKWizardController OkNavigatorControllerContent;
        protected OKPanel OkPanelContent;
        public OKPersistedGlobalSettings PersistedGlobalSettings;

        #endregion
        
        #region BLidFormat

        /// <summary>
        /// "{0}.{1}.{2}"
        /// Format for the BusinessLogic ID build by the programmer. This depends on "{0}" for CompanyId, "{1}" for PluginId and "{2}" for ConfigurationId of the GUICOPlugin.PluginInfo.
        /// </summary>
        protected const string BLIdFormat_Company_Plugin_Config = "{0}.{1}.{2}";
        /// <summary>
        /// "{0}.{1}.{5}"
        /// Format for the BusinessLogic ID build by the programmer. This depends on "{0}" for CompanyId, "{1}" for PluginId and "{5}" for CostumBLId.
        /// </summary>
        protected const string BLIdFormat_Company_Plugin_CostumBLId = "{0}.{1}.{5}";
        /// <summary>
        /// "{0}.{1}.{3}"
        /// Format for the BusinessLogic ID build by the programmer. This depends on "{0}" for CompanyId, "{1}" for PluginId and "{3}" for ConfigIdF.
        /// </summary>
        protected const string BLIdFormat_Company_Plugin_ConfigIdF = "{0}.{1}.{3}";
        /// <summary>
        /// "{0}.{1}.{4}"
        /// Format for the BusinessLogic ID build by the programmer. This depends on "{0}" for CompanyId, "{1}" for PluginId and "{4}" for ConfigIdP.
        /// </summary>
        protected const string BLIdFormat_Company_Plugin_ConfigIdP = "{0}.{1}.{4}";
        /// <summary>
        /// "{5}"
        /// Format for the BusinessLogic ID build by the programmer. This depends on "{5}" for CostumBLId alone.
        /// </summary>
        protected const string BLIdFormat_CostumBLId = "{5}";

        /// <summary>
        /// Format für die BusinessLogic ID. Ist es leer, wird BLIdFormat_Company_Plugin_Config verwendet.
        /// </summary>
        protected string BLidFormat;
        /// <summary>
        /// Frei wählbarer Teil der BusinessLogic ID ("{5}").
        /// </summary>
        protected string CostumBLId;

        #endregion

        #region Core

        /// <summary>
        /// Protokolliert den aktuellen BL-Status.
        /// </summary>
        protected bool IsBLInitializing { get; private set; }

        /// <summary>
        /// Protokolliert den aktuellen BL-Status.
        /// </summary>
        protected bool IsBLInitialized { get; private set; }


        #endregion

        #region (* OKUI/MenuItem)Aktuelle Tabseite Ansteuerung

        private int FirstPossibleIndex;

        #endregion
        #region (* OKUI/MenuItem)Ansteuerung der aktuellen Tabseite via Menu Entries
        private ViewMode maskViewMode;

        #endregion
        #region ViewMode
        /// <summary>
        /// Determine the Mode in which the window should show content.
        /// </summary>
        [Category("KIT.Appearance")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Description("Determine the Mode in which the window should show content.")]
        public ViewMode MaskViewMode
        {
            get { return this.maskViewMode; }
            set
            {
                if (this.maskViewMode != value)
                {
                    this.maskViewMode = value;
                    // The layout is only recomputed when the mode really changes.
                    this.AdjustLayout();
                }
            }
        }

        #endregion

        #region ShowContentWizardController

        /// <summary>
        /// Determine if the ContentWizardController is shown or not.
        /// </summary>
        [Category("KIT.Appearance")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Description("Determine if the ContentWizardController is shown or not.")]
        public bool ShowContentWizardController
        {
            get { return this._ShowContentWizardController; }
            set { this._ShowContentWizardController = value; }
        }

        #endregion
        #region CreateTabPagesMenu

        /// <summary>
        /// Determine if the TabPages Menu for OkNavigator Pages should be builded or not.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Category("KIT.Appearance")]
        [Description("Determine if the TabPages Menu for OkNavigator Pages should be builded or not.")]
        public bool CreateTabPagesMenu
        {
            get { return this._CreateTabPagesMenu; }
            set
            {
                if (value != this._CreateTabPagesMenu)
                {
                    this._CreateTabPagesMenu = value;
                }
                // Visibility is set even if the value did not change.
                this.TabPagesMenu.Visible = value;
            }
            
        }

        #endregion

        #region BL-Ansteuerung

        private bool _WorkingDataSetUsesGeloeschtFlag;

        #endregion
        #region BL (Field, Create und Dispose)

        private BusinessLogicFactory.BusinessLogicContainer _BL;

        /// <summary>
        /// Aktuelle BusinessLogic Instanzen (Persistiert beim Wechsel der angezeigten Daten!)
        /// </summary>
        protected BusinessLogicFactory.BusinessLogicContainer BL
        {
            get { return this._BL; }
            private set { this._BL = value; }
        }

        #endregion

        #region DataBaseManager Verbindung und Datenmanagement

        #region DBM Verbindung

        /// <summary>
        /// Refreshservice für WorkingDataSet. Wird von Remote automatisch beim Aufspielen
        /// eines Refreshdatensatzes für WorkingDataSet verständigt.
        /// </summary>
        protected IRefreshService WorkingDataSet_RefreshService;
        #endregion

        #region Datasets

        #region Arbeitsdaten

        /// <summary>
        /// Arbeitsdatensatz
        /// </summary>
        protected DataSet WorkingDataSet;
        /// <summary>
        /// Arbeitsdatensatz-Status. 
        /// Wenn Inside = true, dann im aktuellen Thread keine Verarbeiten WorkingDataSet_Refresh-Daten!
        /// </summary>
        private bool _WorkingDataSet_IsInsideUpdate;
        /// <summary>
        /// zum Verarbeiten der WorkingDataSet_Refresh-Daten im GUI-Thread.
        /// </summary>
        protected readonly object WorkingDataSet_Refresh_SyncLock = new object();
        #endregion
        #endregion
        #endregion
        #region RefreshHandling

        /// <summary>
        /// Wenn > 0, dann ist im aktuellen Thread keine Verarbeiten der WorkingDataSet_Refresh-Daten!
        /// </summary>
        private int RefreshSuspendCount;
        /// <summary>
        /// Warteschlange für ungültige WorkingDataSet_Refresh-Daten.
        /// Alle in Queue vorhandenen Daten werden als erstes nach Aufheben der RefreshSuspendCount abgearbeitet.
        /// </summary>
        private Queue<DataSet> PendingRefreshes = new Queue<DataSet>();
        /// <summary>
        /// Gibt an, ob die Löschregeln der Fremdschlüssel bereits angepasst wurden.
        /// </summary>
        private bool FKConstraintsToSetDefault;

        #endregion

        #region Printing

        /// <summary>
        /// Handle des Fensters, welches den Druck veranlasst hat.
        /// </summary>
        protected IntPtr OwnerHandle;
        /// <summary>
        /// Vom PrintManager erhaltene Drucksitzung.
        /// </summary>
        protected IPrintAdapter _WrappedPA;

        #endregion

        #region StateManagement

        /// <summary>
        /// Wenn true, wird beim Speichern des Status die Konfiguration auf den Standard zurückgesetzt.
        /// </summary>
        protected bool ResetConfigToDefault;

        #endregion

        #endregion

        #region Konstruktor, Dispose und InitializeComponent

        public Wo5MaskOnlyInputWindow()
        {
            this.IsBLInitialized = false;
            this.InitializeComponent();
            this.TabPagesMainMenuText = "&Schritte";
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (this.components != null)
                {
                    this.components.Dispose();
                }
                if (this.WorkingDataSet_RefreshService != null)
                {
                    this.WorkingDataSet_RefreshService.Dispose();
                }
                if (this._WrappedPA != null)
                {
                    ((IDisposable)this._WrappedPA).Dispose();
                }
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.OkNavigatorControllerContent = new OKWizardController();
            this.OkNavigatorContent = new OKNavigator();
            this.OkPanelContent = new OKPanel();
            this.PersistedGlobalSettings = new OKPersistedGlobalSettings();
            ((ISupportInitialize)(this.OkHeaderGroupMain)).BeginInit();
            ((ISupportInitialize)(this.OkHeaderGroupMain.Panel)).BeginInit();
            this.OkHeaderGroupMain.Panel.SuspendLayout();
            this.OkHeaderGroupMain.SuspendLayout();
            ((ISupportInitialize)(this.OkPanelButtonBar)).BeginInit();
            this.OkPanelButtonBar.SuspendLayout();
            ((ISupportInitialize)(this.OkNavigatorContent)).BeginInit();
            this.OkNavigatorContent.SuspendLayout();
            ((ISupportInitialize)(this.OkPanelContent)).BeginInit();
            this.SuspendLayout();
            // 
            // Wo5StatusBarMain
            // 
            this.Wo5StatusBarMain.ContextInfo = "this{Width=1024, Height=768} Client{Width=1016, Height=734} HeaderGroup{Width=1015, Height=685}";
            this.Wo5StatusBarMain.Dock = DockStyle.Bottom;
            this.Wo5StatusBarMain.Location = new Point(0, 710);
            this.Wo5StatusBarMain.Size = new Size(1016, 24);
            // 
            // OkHeaderGroupMain
            // 
            this.OkHeaderGroupMain.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.OkHeaderGroupMain.Location = new Point(0, 24);
            // 
            // OkHeaderGroupMain.Panel
            // 
            this.OkHeaderGroupMain.Panel.Controls.Add(this.OkNavigatorContent);
            this.OkHeaderGroupMain.Panel.Controls.Add(this.OkNavigatorControllerContent);
            this.OkHeaderGroupMain.Panel.Controls.Add(this.OkPanelContent);
            this.OkHeaderGroupMain.Size = new Size(1015, 685);
            this.OkHeaderGroupMain.StateCommon.Back.Color1 = Color.FromArgb(237, 237, 237);
            this.OkHeaderGroupMain.StateCommon.Back.ColorStyle = PaletteColorStyle.Solid;
            this.OkHeaderGroupMain.StateCommon.Border.DrawBorders = PaletteDrawBorders.None;
            this.OkHeaderGroupMain.StateCommon.Border.Width = 1;
            this.OkHeaderGroupMain.StateCommon.HeaderPrimary.Border.DrawBorders = PaletteDrawBorders.None;
            this.OkHeaderGroupMain.StateCommon.HeaderPrimary.Border.Width = 1;
            this.OkHeaderGroupMain.StateCommon.HeaderPrimary.Content.LongText.Color1 = Color.WhiteSmoke;
            this.OkHeaderGroupMain.StateCommon.HeaderPrimary.Content.LongText.ColorStyle = PaletteColorStyle.Solid;
            this.OkHeaderGroupMain.StateCommon.HeaderPrimary.Content.Padding = new Padding(-1, 7, -1, 5);
            this.OkHeaderGroupMain.StateCommon.HeaderPrimary.Content.ShortText.Color1 = Color.White;
            this.OkHeaderGroupMain.StateCommon.HeaderPrimary.Content.ShortText.Font = new Font("Microsoft Sans Serif", 15.75F);
            this.OkHeaderGroupMain.StateNormal.Border.DrawBorders = PaletteDrawBorders.None;
            this.OkHeaderGroupMain.StateNormal.HeaderPrimary.Border.DrawBorders = PaletteDrawBorders.None;
            this.OkHeaderGroupMain.ValuesPrimary.Description = "12.02.2008";
            this.OkHeaderGroupMain.ValuesPrimary.Heading = "... PluginTitle";
            this.OkHeaderGroupMain.ValuesPrimary.Image = null;
            this.OkHeaderGroupMain.ValuesSecondary.Heading = "";
            this.OkHeaderGroupMain.Resize += new EventHandler(this.OkHeaderGroupMain_Resize);
            // 
            // OkBorderEdgeButtonBar
            // 
            this.OkBorderEdgeButtonBar.Location = new Point(904, 0);
            this.OkBorderEdgeButtonBar.Size = new Size(1, 646);
            this.OkBorderEdgeButtonBar.StateCommon.Color1 = Color.Silver;
            // 
            // OkPanelButtonBar
            // 
            this.OkPanelButtonBar.Location = new Point(905, 0);
            this.OkPanelButtonBar.Size = new Size(110, 646);
            // 
            // OkButtonSortSplit
            // 
            this.OkButtonSortSplit.TabIndex = 12;
            this.OkButtonSortSplit.Values.ExtraText = "Sortieren";
            this.OkButtonSortSplit.Values.Text = "";
            // 
            // OkButtonSendSplit
            // 
            this.OkButtonSendSplit.TabIndex = 10;
            this.OkButtonSendSplit.Values.ExtraText = "Senden";
            this.OkButtonSendSplit.Values.Text = "";
            // 
            // OkButtonExport
            // 
            this.OkButtonExport.TabIndex = 11;
            this.OkButtonExport.Values.ExtraText = "Exportieren";
            this.OkButtonExport.Values.Text = "";
            // 
            // OkButtonCancel
            // 
            this.OkButtonCancel.TabIndex = 3;
            this.OkButtonCancel.Values.ExtraText = "Abbrechen";
            this.OkButtonCancel.Values.Text = "";
            // 
            // OkButtonOK
            // 
            this.OkButtonOK.TabIndex = 1;
            this.OkButtonOK.Values.ExtraText = "OK";
            this.OkButtonOK.Values.Text = "";
            // 
            // OkButtonOKSplit
            // 
            this.OkButtonOKSplit.TabIndex = 2;
            this.OkButtonOKSplit.Values.ExtraText = "OK";
            this.OkButtonOKSplit.Values.Text = "";
            // 
            // OkButtonSettings
            // 
            this.OkButtonSettings.TabIndex = 14;
            this.OkButtonSettings.Values.ExtraText = "Einstellungen";
            this.OkButtonSettings.Values.Text = "";
            // 
            // OkButtonFilterSplit
            // 
            this.OkButtonFilterSplit.TabIndex = 13;
            this.OkButtonFilterSplit.Values.ExtraText = "Filtern";
            this.OkButtonFilterSplit.Values.Text = "";
            // 
            // OkButtonPrintSplit
            // 
            this.OkButtonPrintSplit.TabIndex = 9;
            this.OkButtonPrintSplit.Values.ExtraText = "Drucken";
            this.OkButtonPrintSplit.Values.Text = "";
            // 
            // OkButtonNewSplit
            // 
            this.OkButtonNewSplit.TabIndex = 5;
            this.OkButtonNewSplit.Values.ExtraText = "Neu";
            this.OkButtonNewSplit.Values.Text = "";
            // 
            // OkButtonPrint
            // 
            this.OkButtonPrint.TabIndex = 8;
            this.OkButtonPrint.Values.ExtraText = "Drucken";
            this.OkButtonPrint.Values.Text = "";
            // 
            // OkButtonDelete
            // 
            this.OkButtonDelete.TabIndex = 7;
            this.OkButtonDelete.Values.ExtraText = "Löschen";
            this.OkButtonDelete.Values.Text = "";
            // 
            // OkButtonEdit
            // 
            this.OkButtonEdit.TabIndex = 6;
            this.OkButtonEdit.Values.ExtraText = "Bearbeiten";
            this.OkButtonEdit.Values.Text = "";
            // 
            // OkButtonNew
            // 
            this.OkButtonNew.TabIndex = 4;
            this.OkButtonNew.Values.ExtraText = "Neu";
            this.OkButtonNew.Values.Text = "";
            // 
            // OkButtonClose
            // 
            this.OkButtonClose.TabIndex = 0;
            this.OkButtonClose.Values.ExtraText = "Schließen";
            this.OkButtonClose.Values.Text = "";
            // 
            // OkNavigatorControllerContent
            // 
            this.OkNavigatorControllerContent.BackColor = Color.Gainsboro;
            this.OkNavigatorControllerContent.ControllerHeight = 30;
            this.OkNavigatorControllerContent.InfoText = "Schließen Sie Registerseiten aus der normalen Bearbeitungsreihenfolge aus bzw. wieder ein:";
            this.OkNavigatorControllerContent.Location = new Point(107, 593);
            this.OkNavigatorControllerContent.Name = "OkNavigatorControllerContent";
            this.OkNavigatorControllerContent.ShowInfo = false;
            this.OkNavigatorControllerContent.ShowSettings = false;
            this.OkNavigatorControllerContent.Size = new Size(717, 30);
            this.OkNavigatorControllerContent.TabIndex = 8;
            // 
            // OkNavigatorContent
            // 
            this.OkNavigatorContent.Bar.BarFirstItemInset = 5;
            this.OkNavigatorContent.Bar.TabBorderStyle = TabBorderStyle.RoundedEqualMedium;
            this.OkNavigatorContent.Bar.TabStyle = TabStyle.Dock;
            this.OkNavigatorContent.Button.ButtonDisplayLogic = ButtonDisplayLogic.None;
            this.OkNavigatorContent.Button.CloseButtonAction = CloseButtonAction.None;
            this.OkNavigatorContent.Button.CloseButtonDisplay = ButtonDisplay.Hide;
            this.OkNavigatorContent.Group.GroupBackStyle = (PaletteBackStyle)45;
            this.OkNavigatorContent.Group.GroupBorderStyle = (PaletteBorderStyle)44;
            this.OkNavigatorContent.Location = new Point(107, 317);
            this.OkNavigatorContent.Name = "OkNavigatorContent";
            this.OkNavigatorContent.PageBackStyle = (PaletteBackStyle)52;
            this.OkNavigatorContent.Size = new Size(717, 260);
            this.OkNavigatorContent.StateCommon.HeaderGroup.Border.DrawBorders = PaletteDrawBorders.Top;
            this.OkNavigatorContent.StateCommon.HeaderGroup.Border.Width = 1;
            this.OkNavigatorContent.StateCommon.Panel.Color1 = Color.LightGray;
            this.OkNavigatorContent.TabIndex = 9;
            this.OkNavigatorContent.Text = "okNavigator1";
            // 
            // OkPanelContent
            // 
            this.OkPanelContent.Location = new Point(107, 57);
            this.OkPanelContent.Name = "OkPanelContent";
            this.OkPanelContent.Size = new Size(717, 219);
            this.OkPanelContent.TabIndex = 10;
            // 
            // Wo5MaskOnlyInputWindow
            // 
            this.AutoScaleMode = AutoScaleMode.Inherit;
            this.ClientSize = new Size(1016, 734);
            this.ContentAreaBorders = false;
            this.Name = "Wo5MaskOnlyInputWindow";
            this.PaddingButtonBar = new Padding(10, 15, 10, 0);
            ((ISupportInitialize)(this.OkHeaderGroupMain.Panel)).EndInit();
            this.OkHeaderGroupMain.Panel.ResumeLayout(false);
            this.OkHeaderGroupMain.Panel.PerformLayout();
            ((ISupportInitialize)(this.OkHeaderGroupMain)).EndInit();
            this.OkHeaderGroupMain.ResumeLayout(false);
            ((ISupportInitialize)(this.OkPanelButtonBar)).EndInit();
            this.OkPanelButtonBar.ResumeLayout(false);
            ((ISupportInitialize)(this.OkNavigatorContent)).EndInit();
            this.OkNavigatorContent.ResumeLayout(false);
            ((ISupportInitialize)(this.OkPanelContent)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion

        #region Fensterlebenszyklus und Layout

        protected override void OnActivated(EventArgs e)
        {
            if (string.IsNullOrEmpty(this.Text))
            {
                this.Text = this.MainTitle;
            }
            base.OnActivated(e);
        }

        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);
            if (this.Visible)
            {
                this.Text = this.MainTitle;
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            // These flags are only true during base.OnLoad, where derived classes create their BL.
            this.IsBLInitializing = true;
            base.OnLoad(e);
            this.IsBLInitializing = false;
            this.IsBLInitialized = true;
        }

        protected override void Initialize()
        {
            base.Initialize();
            // The controller writes the first selectable page index into FirstPossibleIndex, and
            // that index is selected below.
            this.OkNavigatorControllerContent.Init(OKWizardController.Mode.InputMask, this.OkNavigatorContent, ref this.FirstPossibleIndex);
            // The "Grundeinstellung" configuration enables the navigator settings and switches to
            // the reduced OK/Cancel button bar.
            if (this.ConfigIdP == "Grundeinstellung")
            {
                this.OkNavigatorControllerContent.ShowSettings = true;
            }
            else
            {
                this.OkNavigatorControllerContent.ShowSettings = false;
            }
            if (this.CreateTabPagesMenu)
            {
                this.CreateAndAttachTabMenuEntries(this.OkNavigatorContent, this.OnTabPageMenuItemClick);
                this.InitializeOkHeaderGroupForMaskNavigation();
                this.TabPagesMenu.Visible = true;
                this.OkNavigatorContent.SelectedPageChanged += this.PageChanged;
            }
            // PageChanged is called directly, because setting the index may not raise
            // SelectedPageChanged when the page is already selected, and the menu and title would
            // then stay stale.
            if (this.OkNavigatorContent.Pages.Count > 0)
            {
                this.OkNavigatorContent.SelectedIndex = this.FirstPossibleIndex;
                this.PageChanged(this.OkNavigatorContent, null);
            }
        }

        protected override void HandleConfigIdPsOnInitialization()
        {
            base.HandleConfigIdPsOnInitialization();
            if (this.ConfigIdP == "Grundeinstellung")
            {
                return;
            }
            base.GroupBorderStyle = (PaletteBorderStyle)58;
        }

        protected override void InitializeNavigation()
        {
            if (this.ConfigIdP == "Grundeinstellung")
            {
                this.InitializeNavigation(this.OkPanelButtonBar, new Control[] { this.OkButtonOK, this.OkButtonCancel });
                this.OkButtonOK.TabIndex = 0;
                this.OkButtonCancel.TabIndex = 1;
                return;
            }
            this.InitializeNavigation(this.OkPanelButtonBar, new Control[] { this.OkButtonOKSplit, this.OkButtonCancel, null, null, this.OkButtonPrintSplit });
            this.OkButtonOKSplit.TabIndex = 0;
            this.OkButtonCancel.TabIndex = 1;
            this.OkButtonPrintSplit.TabIndex = 2;
        }

        protected override void CustomLayout()
        {
            base.CustomLayout();
            this.AdjustLayout();
        }

        /// <summary>
        /// Ordnet Navigator, WizardController und Panel je nach MaskViewMode im Inhaltsbereich an.
        /// </summary>
        private void AdjustLayout()
        {
            this.SuspendLayout();
            try
            {
                switch (this.MaskViewMode)
                {
                    case ViewMode.Navigator:
                        this.OkPanelContent.Visible = false;
                        // The step controller is hidden when it is switched off or when there is
                        // only one page or none. The navigator then takes the full height.
                        bool hideController = !this._ShowContentWizardController || this.OkNavigatorContent.Pages.Count <= 1;
                        int navigatorHeight;
                        if (hideController)
                        {
                            navigatorHeight = this.OkHeaderGroupMain.Panel.Height;
                        }
                        else
                        {
                            navigatorHeight = this.OkHeaderGroupMain.Panel.Height - this.OkNavigatorControllerContent.ControllerHeight;
                        }
                        this.OkNavigatorContent.Location = new Point(0, 0);
                        this.OkNavigatorContent.Height = navigatorHeight;
                        // The width leaves room for the edge line and the button bar on the right.
                        this.OkNavigatorContent.Width = this.OkHeaderGroupMain.Panel.Width - OkBorderEdgeButtonBarWidth - this.OkPanelButtonBar.Width;
                        this.OkNavigatorContent.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
                        if (hideController)
                        {
                            this.OkNavigatorControllerContent.Height = 0;
                            this.OkNavigatorControllerContent.Visible = false;
                        }
                        else
                        {
                            this.OkNavigatorControllerContent.Height = this.OkNavigatorControllerContent.ControllerHeight;
                            this.OkNavigatorControllerContent.Visible = true;
                        }
                        this.OkNavigatorControllerContent.Location = new Point(0, navigatorHeight);
                        this.OkNavigatorControllerContent.Width = this.OkHeaderGroupMain.Panel.Width - OkBorderEdgeButtonBarWidth - this.OkPanelButtonBar.Width;
                        this.OkNavigatorControllerContent.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
                        this.OkNavigatorContent.Visible = true;
                        this.OkNavigatorContent.BringToFront();
                        // This runs after the hide branch above and makes the controller visible
                        // again, so with height 0 it is only visible in name.
                        this.OkNavigatorControllerContent.Visible = true;
                        this.OkNavigatorControllerContent.BringToFront();
                        this.OkBorderEdgeButtonBar.BringToFront();
                        break;
                    case ViewMode.Panel:
                        this.OkNavigatorContent.Visible = false;
                        this.OkNavigatorControllerContent.Visible = false;
                        this.OkPanelContent.Location = new Point(0, 0);
                        this.OkPanelContent.Height = this.OkHeaderGroupMain.Panel.Height;
                        this.OkPanelContent.Width = this.OkHeaderGroupMain.Panel.Width - OkBorderEdgeButtonBarWidth - this.OkPanelButtonBar.Width;
                        this.OkPanelContent.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
                        this.OkPanelContent.Visible = true;
                        this.OkPanelContent.BringToFront();
                        this.OkBorderEdgeButtonBar.BringToFront();
                        break;
                }
            }
            finally
            {
                this.ResumeLayout(false);
            }
        }

        private void OkHeaderGroupMain_Resize(object sender, EventArgs e)
        {
            // With a fixed content area, resizing does not move the content.
            if (!this.ContentAreaFixedSize)
            {
                this.AdjustLayout();
            }
        }

        #endregion

        #region Menüeinträge für Tabseiten und Maskengruppen

        /// <summary>
        /// Kann überschrieben werden, um Menüeinträge für die OKHeaderGroupForMask-Gruppen der Tabseiten zu erzeugen.
        /// </summary>
        protected virtual void InitializeOkHeaderGroupForMaskNavigation()
        {
        }

        /// <summary>
        /// Erzeugt im Tabseitenmenü einen Separator und für jede Gruppe einen Menüeintrag zur Tabseite.
        /// </summary>
        protected void InitializeOkHeaderGroupForMaskNavigation(OKHeaderGroupForMask[] okHeaderGroupForMasks, int tabPageNumber)
        {
            // Menu names are the prefix, then the page number, then the sort index, for example
            // prefix + "1" + "2". The separator's name ends with the page number, and that is how
            // it is matched.
            int sortIndex = 1;
            this.TabPagesMenu.DropDownItems.Add(this.CreateMenuSeparator(cPraefixForOkHeaderGroupForMaskMenuItem + tabPageNumber));
            foreach (OKHeaderGroupForMask headerGroup in okHeaderGroupForMasks)
            {
                this.TabPagesMenu.DropDownItems.Add(this.CreateMenuItem(cPraefixForOkHeaderGroupForMaskMenuItem, headerGroup.ValuesPrimary.Heading,
                                                                        tabPageNumber, sortIndex, headerGroup, this.OnOkHeaderGroupForMaskMenuItemClick));
                sortIndex++;
            }
        }

        private void OnTabPageMenuItemClick(object sender, EventArgs e)
        {
            int pageIndex = (int)((OKToolStripMenuItem)sender).Tag;
            // A page is only selected if it is enabled and the navigator could take focus.
            if (this.OkNavigatorContent.Pages[pageIndex] != null && this.OkNavigatorContent.Pages[pageIndex].Enabled && this.OkNavigatorContent.Focus())
            {
                this.OkNavigatorContent.SelectedIndex = pageIndex;
            }
        }

        private void OnOkHeaderGroupForMaskMenuItemClick(object sender, EventArgs e)
        {
            var headerGroup = (OKHeaderGroupForMask)((OKToolStripMenuItem)sender).Tag;
            if (headerGroup.CanFocus)
            {
                headerGroup.Focus();
                headerGroup.SelectNextControl(headerGroup, true, true, true, true);
            }
        }

        private void PageChanged(object sender, EventArgs e)
        {
            this.SetActualOkHeaderForMaskMenuItems(((OKNavigator)sender).SelectedIndex);
            this.UpdatePluginTitelValues();
        }

        /// <summary>
        /// Zeigt nur die Gruppen-Menüeinträge der aktuellen Tabseite an und aktiviert deren Tastenkürzel.
        /// </summary>
        private void SetActualOkHeaderForMaskMenuItems(int tabPageNumber)
        {
            foreach (ToolStripItem item in this.TabPagesMenu.DropDownItems)
            {
                if (item is OKToolStripMenuItem)
                {
                    if (item.Name.StartsWith(cPraefixForOkHeaderGroupForMaskMenuItem))
                    {
                        var menuItem = (OKToolStripMenuItem)item;
                        menuItem.Enabled = false;
                        menuItem.Visible = false;
                        menuItem.ShortcutKeys = Keys.None;
                        menuItem.ShowShortcutKeys = false;
                    }
                }
                else if (item is ToolStripSeparator && item.Name.StartsWith(cPraefixForOkHeaderGroupForMaskMenuItem))
                {
                    // EndsWith does not work for page numbers with more than one digit. Page 1
                    // also matches the separator of page 11.
                    if (item.Name.EndsWith(tabPageNumber.ToString()))
                    {
                        item.Enabled = true;
                        item.Visible = true;
                    }
                    else
                    {
                        item.Enabled = false;
                        item.Visible = false;
                    }
                }
            }
            foreach (ToolStripItem item in this.TabPagesMenu.DropDownItems)
            {
                var menuItem = item as OKToolStripMenuItem;
                if (menuItem != null && menuItem.Name.StartsWith(cPraefixForOkHeaderGroupForMaskMenuItem) && menuItem.CategoryId == tabPageNumber)
                {
                    menuItem.Enabled = true;
                    menuItem.Visible = true;
                    menuItem.ShortcutKeys = menuItem.ShortcutKeysStorage;
                    menuItem.ShowShortcutKeys = true;
                }
            }
        }

        private OKToolStripMenuItem CreateMenuItem(string menuPraefix, string menuText, int tabPageNumber, int sortIndex, OKHeaderGroupForMask okHGrpFM, EventHandler eH)
        {
            string shortcutDisplayString;
            var menuItem = new OKToolStripMenuItem();
            menuItem.Name = string.Concat(menuPraefix, tabPageNumber, sortIndex);
            menuItem.OKCommand = null;
            menuItem.Text = menuText;
            menuItem.CategoryId = tabPageNumber;
            menuItem.Tag = okHGrpFM;
            menuItem.ShowShortcutKeys = false;
            menuItem.ShortcutKeys = Keys.None;
            menuItem.ShortcutKeysStorage = this.GetPageRelatedShortcutKeys(sortIndex, out shortcutDisplayString, true);
            menuItem.ShortcutKeyDisplayString = shortcutDisplayString;
            menuItem.Click += eH;
            return menuItem;
        }

        #endregion

        #region CoreBL Funktionen ViewMode0 (Neuinitialisieren, Initialisierung, Handling der Tochterdetailrows, Synchronous Validation Support und Close-Handling)

        #region Neuinitialisierung

        /// <summary>
        /// Führt eine Reinitialisierung mit einen bereits erzeugten Dataset durch.
        /// </summary>
        /// <param name="BusinessClassType">Der Typ der BusinessLogic Klasse.</param>
        /// <param name="LateBinder">Bindet die Events und Properties des BO an die entsprechenden GUI-Events und -Properties.</param>
        protected void ReinitializeWithOldDataSet(Type BusinessClassType, LateBinder LateBinder)
        {
            // The old BL is disposed before the copy, so none of its bindings react to the row
            // state changes.
            this.BL.Dispose();

            // The text is only used as the error context if the current main table is empty.
            this.AdjustWorkingDataSet(WorkingDataSetType.Copy, this.WorkingDataSet, "kopieren der alten Daten");

            this.CreatedBusinessLogic(this.WorkingDataSet, BusinessClassType, LateBinder);
            this.RemoveInitCreatedDetailRows();
            this.BL.InitTrigger();
        }

        #endregion

        #region Diverse Datasetzugriffe (im Prinzip CreateBusinessLogic gefolgt von RemoveInitCreatedDetailRows)

        /// <summary>
        /// Holt das typisierte WorkingDataSet, erzeugt die BusinessLogic dazu und entfernt die beim Laden angelegten Detailzeilen.
        /// </summary>
        /// <typeparam name="TableTyping"></typeparam>
        /// <param name="Key"></param>
        /// <param name="DSType"></param>
        /// <param name="BOBaseClassType">Der Typ der BusinessLogic Klasse.</param>
        /// <param name="Binder">Bindet die Events und Properties des BO an die entsprechenden GUI-Events und -Properties.</param>
        protected DataSet CreatedBusinessLogic<TableTyping>(TypedTableKey<TableTyping> Key, WorkingDataSetType DSType, Type BOBaseClassType, LateBinder Binder)
        where TableTyping : AnyTable, new()
        {
            // Detail rows added while loading only exist so that bindings find a row. They are
            // deleted again after the BL is created, and their tables are accepted again where
            // they had no changes before.
            var ds = this.GetWorkingDataSet<TableTyping>(Key, DSType);
            this.CreatedBusinessLogic(ds, BOBaseClassType, Binder);

            this.RemoveInitCreatedDetailRows();

            return ds;
        }
        /// <summary>
        /// Erzeugt die BusinessLogic für die übergebenen Arbeitsdaten.
        /// </summary>
        /// <param name="WorkingSet">Arbeitsdaten</param>
        /// <param name="BOBaseClassType">Der Typ der BusinessLogic Klasse.</param>
        /// <param name="Binder">Bindet die Events und Properties des BO an die entsprechenden GUI-Events und -Properties.</param>
        protected void CreatedBusinessLogic(DataSet WorkingSet, Type BOBaseClassType, LateBinder Binder)
        {
            Debug.Assert(Binder != null, "Binder mit null instantiiert");
            Debug.Assert(Binder.BindingProperties != null && Binder.BindingEvents != null,
                         "BindingInfos mit null instantiiert");

            var BindingProperties = Binder.BindingProperties;
            var BindingEvents = Binder.BindingEvents;

            var DS = WorkingSet;
            var BaseClassType = BOBaseClassType;
            // Arguments for the format are: {0} CompanyId, {1} PluginId, {2} ConfigurationId, {3}
            // ConfigIdF, {4} ConfigIdP, {5} CostumBLId. When PluginInit is null, the first three
            // are empty strings.
            var blId = string.IsNullOrEmpty(BLidFormat) ? BLIdFormat_Company_Plugin_Config : BLidFormat;
            var ConfigId = string.Format(blId, PluginInit == null ? string.Empty : PluginInit.CompanyId,
                                            PluginInit == null ? string.Empty : PluginInit.PluginId,
                                            PluginInit == null ? string.Empty : PluginInit.ConfigurationId,
                                            ConfigIdF, ConfigIdP, CostumBLId);

            this.BL = BusinessLogicFactory.CreateBusinessLogic(this, BindingProperties, BindingEvents, DS,
                                                               BaseClassType, ConfigId);
        }

        #endregion

        #endregion

        #region Serverfunktionen

        #region WorkingDataSet Beschaffung

        /// <summary>
        /// Holt ein typisiertes Workingdataset.
        /// </summary>
        /// <typeparam name="TableTyping">Typ der so zu holendes Tabelle</typeparam>
        /// <param name="Key">Key des Datensatzes. Je nach DSType wird dieser als Template oder Arbeitskopie genommen.</param>
        /// <param name="DSType">Art des Datasets</param>
        protected DataSet GetWorkingDataSet<TableTyping>(TypedTableKey<TableTyping> Key, WorkingDataSetType DSType)
        where TableTyping : AnyTable, new()
        {
            // Empty and any other unlisted type keep the FALSE condition, so the server returns
            // structure only and AdjustWorkingDataSet adds the new main row.
            SqlConditionObject<bool> Condition = CONST_LITERAL.FALSE_BOOL;
            var Table = new TableTyping();
            switch (DSType)
            {
                case WorkingDataSetType.Template:
                case WorkingDataSetType.TemplateSetup:
                    Condition = GetTemplateCondition(Table);
                    break;
                case WorkingDataSetType.Real:
                case WorkingDataSetType.Copy:
                    Condition = new EQUAL<int>(new FULLYQUALIFIEDFIELD<int>(Table.FullyQualifiedPrimaryKey),
                                               new LITERAL<int>((int)Key.Key));
                    break;
            }
            // The Geloescht filter is ANDed onto every condition, including FALSE and the template
            // condition.
            if (this.WorkingDataSetUsesGeloeschtFlag)
            {
                Condition = new AND(Condition,
                                    new EQUAL<eBit>(new FULLYQUALIFIEDFIELD<eBit>(Table.Name, "Geloescht"),
                                                    CONST_LITERAL.FALSE_BIT));
            }

            // The first call also creates the refresh service, and that service keeps this
            // condition and URI. Later calls reuse the service, so a different condition passed
            // then is not sent again.
            var ds = this.GetDataSet(Condition);

            // The order is fixed: Pre sees the raw server data, Adjust sets row states and detail
            // rows, and Post sees the final structure.
            ds = this.PreAdjustWorkingDataSet(DSType, ds, Condition);

            ds = this.AdjustWorkingDataSet(DSType, ds, Condition);

            ds = this.PostAdjustWorkingDataSet(DSType, ds, Condition);

            return ds;
        }

        /// <summary>
        /// Kann von abgeleiteten Klassen überschrieben werden, wenn vor der Anpassung des DataSets zusätzliche relationen/Strukturanpassungen benötigt werden.
        /// </summary>
        protected virtual DataSet PreAdjustWorkingDataSet(WorkingDataSetType DSType, DataSet WorkingSet,
                                                          SqlConditionObject<bool> Condition)
        {
            return WorkingSet;
        }

        /// <summary>
        /// Kann von abgeleiteten Klassen überschrieben werden, wenn nach der Anpassung des DataSets zusätzliche relationen/Strukturanpassungen benötigt werden.
        /// </summary>
        protected virtual DataSet PostAdjustWorkingDataSet(WorkingDataSetType DSType, DataSet WorkingSet,
                                                           SqlConditionObject<bool> Condition)
        {
            return WorkingSet;
        }

        /// <summary>
        /// Gibt/Setzt an, ob beim Laden nur Datensätze mit nicht gesetztem Geloescht-Flag geladen werden.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        protected bool WorkingDataSetUsesGeloeschtFlag
        {
            get { return this._WorkingDataSetUsesGeloeschtFlag; }
            set { this._WorkingDataSetUsesGeloeschtFlag = value; }
        }

        #endregion

        #region Arbeitsdaten Anpassung (AdjustWorkingDataSet und abhängige Helfer)

        /// <summary>
        /// Passt die Daten des Datasets je nach DataSetType an.
        /// </summary>
        /// <remarks>
        /// Im Falle von Real wird geprüft, dass ein Datensatz geladen wurde.
        /// Im Falle von Copy wird der vorhandene Datensatz als Vorlage verwendet. D.h.
        /// alle RowStates werden auf Added verändert, damit ein neuer Datensatz gespeichert
        /// werden kann.
        /// Im Falle von Empty wird ein neuer Datensatz gestartet.
        /// </remarks>
        protected DataSet AdjustWorkingDataSet(WorkingDataSetType DSType, DataSet WorkingSet, object ErrorContext)
        {
            DataTable MainTable = WorkingSet.Tables[0];

            MainTable.BeginLoadData();
            try
            {
                switch (DSType)
                {
                    case WorkingDataSetType.Real:
                    case WorkingDataSetType.TemplateSetup:
                        #region nur RealValues zulässig - Ein Datensatz wird bearbeitet

                        // Real and TemplateSetup edit an existing row, so an empty result is
                        // fatal. Usually the record was deleted after the list was shown.
                        if (MainTable.Rows.Count == 0)
                            throw new OfficeKit.ErrorHandling.ErrorHandler.FatalPluginErrorException(
                                new DataException(
                                    "Der angeforderte Datensatz konnte nicht geladen werden. Unter Umständen wurde er zwischenzeitlich gelöscht. "));

                        this.InitChildTables(MainTable);

                        return WorkingSet;

                        #endregion

                    case WorkingDataSetType.Copy:

                        #region Vorhanden, dann wird eine Vorlage aus den vorhandenen Werten erstellt.

                        if (MainTable.Rows.Count == 0)
                        {
                            // With OK the user falls through to default, which starts an empty new
                            // record. With Cancel an exception is thrown. In the format string,
                            // {0} is the newline and {1} is the error context.
                            if (
                                System.Windows.Forms.DialogResult.OK ==
                                MessageBox.Show(
                                    "Der angeforderte Datensatz konnte nicht als Kopie geladen werden. Unter Umständen wurde er zwischenzeitlich gelöscht. Sie können jetzt einen leeren neuen Datensatz anlegen, oder das Fenster mit Abbrechen schließen und es später nochmals versuchen!",
                                    "Hinweis: " + this.OkHeaderGroupMain.Text, MessageBoxButtons.OKCancel, MessageBoxIcon.Asterisk))
                                goto default;
                            else
                                throw new Exception(string.Format("Datensatz mit {1} wurde nicht gefunden!",
                                                                  Environment.NewLine, ErrorContext));
                        }

                        // The loaded rows are marked Added, so saving inserts a new record instead
                        // of updating the source.
                        this.RowAsTemplateRow(MainTable.Rows[0]);
                        this.MakeTemplateChildTables(MainTable);

                        #endregion

                        break;
                    case WorkingDataSetType.Template:

                        #region Vorhanden, welche einfach verwendet wird.

                        if (MainTable.Rows.Count == 0)
                        {
                            if (
                                System.Windows.Forms.DialogResult.OK ==
                                MessageBox.Show(
                                    "Die angeforderte Vorlage konnte nicht geladen werden. Unter Umständen wurde noch kein Template angelegt. Sie können jetzt einen neuen Datensatz ohne Template anlegen, oder das Fenster mit Abbrechen schließen und zuerst ein Template anlegen!",
                                    "Hinweis: " + this.OkHeaderGroupMain.Text, MessageBoxButtons.OKCancel, MessageBoxIcon.Asterisk))
                                goto default;
                            else
                                throw new Exception(string.Format("Die angeforderte Vorlage wurde nicht gefunden!",
                                                                  Environment.NewLine));
                        }

                        this.RowAsTemplateRow(MainTable.Rows[0]);
                        this.MakeTemplateChildTables(MainTable);

                        #endregion

                        break;
                    default:
                        #region Keine Workingsettype gesetzt - Default OnlyMainRow

                        // The new main row carries the foreign key defaults set by GetNewMainRow or
                        // an override.
                        MainTable.Rows.Add(this.GetNewMainRow(MainTable));
                        this.MakeTemplateChildTables(MainTable);
                        break;

                        #endregion
                }
            }
            finally
            {
                // EndLoadData re-enables constraints and may throw. When a relation's first child
                // column is non-nullable and has null values, a clearer ConstraintException naming
                // the table and column replaces the original error. Otherwise the original is
                // rethrown with its stack trace reset.
                try
                {
                    MainTable.EndLoadData();
                }
                catch (Exception ex)
                {
                    foreach (DataRelation timerel in WorkingSet.Relations)
                    {
                        if (timerel.ChildColumns[0].AllowDBNull == false)
                        {
                            var rows = timerel.ChildTable.Select(
                                string.Format("{0} IS NULL", timerel.ChildColumns[0].ColumnName));
                            if (rows.Length > 0)
                            {
                                throw new ConstraintException(timerel.ChildTable.TableName +
                                                              " enthält Rows ohne gesetzte Werte in " +
                                                              timerel.ChildColumns[0].ColumnName);
                            }
                        }
                    }
                    throw ex;
                }
            }
            return WorkingSet;
        }

        #region AdjustMainTable Helfer

        /// <summary>
        /// Erzeugt eine neue Zeile der Haupttabelle und setzt die Fremdschlüssel der Elternbeziehungen auf 1.
        /// </summary>
        /// <param name="MainTable"></param>
        protected virtual DataRow GetNewMainRow(DataTable MainTable)
        {
            var row = MainTable.NewRow();

            foreach (DataRelation rel in MainTable.ParentRelations)
            {
                // Every parent relation's first child column gets 1. This matches the SetDefault
                // value that WorkingDataSet_AvoidDeletingMain uses for FixedChoice tables.
                row[rel.ChildColumns[0]] = 1;
            }

            return row;
        }

        #endregion

        #region AdjustWorkingDataSet Helfer

        /// <summary>
        /// Gibt die Vergleichsbedingung für ein Template zurück.
        /// </summary>
        /// <param name="TableType">Die zu prüfende Tabelle, einschließlich Name, IsTemplate-Spalte.</param>
        protected virtual SqlConditionObject<bool> GetTemplateCondition(AnyTable TableType)
        {
            return new EQUAL<eBit>(
                    new FULLYQUALIFIEDFIELD<eBit>(TableType.Name, "IsTemplate"), CONST_LITERAL.TRUE_BIT);
        }

        #endregion

        #endregion

        #region WorkingDataSet-Refresh-Handling

        /// <summary>
        /// Gibt an oder setzt an, ob ein Update durchgeführt wird oder nicht.
        /// </summary>
        protected bool WorkingDataSet_IsInsideUpdate
        {
            get { return this._WorkingDataSet_IsInsideUpdate; }
            set
            {
                if (this._WorkingDataSet_IsInsideUpdate != value)
                {
                    // The setter only acts on an actual change, so repeated true or false
                    // assignments never add or remove more than one extra monitor entry.
                    lock (this.WorkingDataSet_Refresh_SyncLock)
                    {
                        // Monitor.Enter inside the lock raises the recursion count, so the monitor
                        // stays held by this thread after the lock block ends. It is released only
                        // when the flag is set back to false on the same thread. Setting true from
                        // one thread and false from another throws SynchronizationLockException.
                        if (value) Monitor.Enter(this.WorkingDataSet_Refresh_SyncLock);

                        this._WorkingDataSet_IsInsideUpdate = value;

                        if (!value)
                        {
                            try
                            {
                                Monitor.Pulse(this.WorkingDataSet_Refresh_SyncLock);
                            }
                            catch (Exception)
                            {
                            }
                            // This Exit balances the extra Enter from setting the flag to true.
                            // The lock statement releases its own enter afterwards. The Pulse
                            // before it wakes a waiting thread, and any exception from it is
                            // swallowed.
                            Monitor.Exit(this.WorkingDataSet_Refresh_SyncLock);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Standard-Delegat für ein Refresh-Callback.
        /// Das vorgefundene Dataset wird durch die im RefreshDataSet enthaltenen Informationen erneuert.
        /// Wird die Methode aus einem anderen Thread aufgerufen, dann wird sie asynchron
        /// mit BeginInvoke im GUI-Thread erneut aufgerufen.
        /// </summary>
        protected virtual void WorkingDataSet_RefreshCallback(
            CallbackMessages<DataSet> sender, DataSet message)
        {
            // Another thread delivers while the window's update holds the lock: it holds the refresh service the
            // update refreshes through, so waiting here locked both; the GUI thread takes the refresh after the update.
            // A window without handle (run as a service, never shown) cannot tell other threads (InvokeRequired is
            // false) nor post to its thread: a pool thread waits for the update's end and takes the refresh then.
            bool OtherThread = this.InvokeRequired || !this.IsHandleCreated;
            if (OtherThread && !Monitor.TryEnter(this.WorkingDataSet_Refresh_SyncLock))
            {
                if (this.IsHandleCreated)
                    BeginInvoke(new CallbackMessageHandler<DataSet>(this.WorkingDataSet_RefreshCallback), new object[] { sender, message });
                else
                    ThreadPool.QueueUserWorkItem(State => { lock (this.WorkingDataSet_Refresh_SyncLock) this.WorkingDataSet_RefreshCallback(sender, message); });
                return;
            }
            try
            {
            lock (this.WorkingDataSet_Refresh_SyncLock)
            {
                // With no working data loaded, nothing is refreshed and nothing is queued.
                if (this.WorkingDataSet == null)
                return;
                
                // Off the GUI thread only the prefilter runs, and it may trim the message in
                // place. The message is then re-posted with a null sender, so the GUI-thread pass
                // skips prefiltering a second time.
                if (this.InvokeRequired)
                {
                    // Callback an den GUI-Thread delegieren.
                    if (this.WorkingDataSet_RefreshSetPrefilter(message))
                        BeginInvoke(new CallbackMessageHandler<DataSet>(this.WorkingDataSet_RefreshCallback),
                   new object[] { null, message });
                }
                else
                {
                

                // A BeginInvoke may arrive after the form was disposed.
                if (this.IsDisposed == true || this.Disposing == true)
                    return; // someone has already called Dispose on us. it isn't valid to use us anymore 
                // A non-null sender means the callback came in directly on the GUI thread, so the
                // prefilter has not run yet. If it leaves no usable rows, the refresh is dropped.
                if (sender != null && !WorkingDataSet_RefreshSetPrefilter(message))
                    return;
                

                // While refreshes are suspended, messages are queued unchanged. ResumeRefresh
                // applies them in arrival order once the counter drops to zero.
                if (this.IsRefreshSuspended)
                {
                    /// merke einen aktuellen Refreshaufruf vor. Diese dürfen nachgearbeitet werden!
                    this.PendingRefreshes.Enqueue(message);
                    return;
                }
                /// Behandle WorkingDataSet als nicht verbunden
                object RestoreInfo = this.WorkingDataSet_DisconnectBeforeRefreshGUI();

                try
                {
                    DbManager.RefreshDataSet(this.WorkingDataSet, message, this.WorkingDataSet_IsInsideUpdate, null);
                }
                finally
                {
                    // The cleanup runs even when RefreshDataSet throws. It may itself throw
                    // FatalPluginErrorException, and in that case the GUI reconnect and CleanDS
                    // below do not run.
                    this.WorkingDataSet_SafetyCleanup();
                    this.WorkingDataSet_ConnectGUIAfterRefresh(RestoreInfo);
                    DataSetHelpers.CleanDS(message);
                }
               }
            }
            }
            finally
            {
                if (OtherThread) Monitor.Exit(this.WorkingDataSet_Refresh_SyncLock);
            }
        }
        /// <summary>
        /// Bereinigt das WorkingDataSet nach einem Refresh von gelöschten Hauptzeilen samt deren Detailzeilen.
        /// </summary>
        /// <remarks>Bricht ab, falls danach kein Hauptobjekt mehr vorhanden ist.</remarks>
        protected virtual void WorkingDataSet_SafetyCleanup()
        {
            // Rows deleted by the refresh are first restored with RejectChanges so their child
            // rows can be found. Then the whole subtree is removed without leaving Deleted rows
            // behind that an update would send to the database.
            DataRow[] RowsToCleanUp = this.WorkingDataSet.Tables[0].Select(null, null, DataViewRowState.Deleted);
            foreach (DataRow DRToCleanUp in RowsToCleanUp)
            {
                DRToCleanUp.RejectChanges();
                this.RemoveChildrowsOfRow(DRToCleanUp);
                DRToCleanUp.Table.Rows.Remove(DRToCleanUp);
            }

            // An empty main table means the edited record is gone. Saving now would write only
            // detail rows, so the current BL operation is aborted.
            if (this.WorkingDataSet.Tables[0].Rows.Count == 0)
            {
                MessageBox.Show(
                    "Die aktuellen Arbeitsdaten wurden beschädigt." + Environment.NewLine +
                    "Der Vorgang wird beendet, um Schäden an der Datenbank zu verhindern.", "Sicherheitsüberprüfung",
                    MessageBoxButtons.OK, MessageBoxIcon.Hand);
                throw new OfficeKit.ErrorHandling.ErrorHandler.FatalPluginErrorException(null); // Aktuellen BL-Vorgang abbrechen
            }
        }
        private void RemoveChildrowsOfRow(DataRow Parent)
        {
            DataRow[] ChildRows;
            foreach (DataRelation DR in Parent.Table.ChildRelations)
            {
                ChildRows = Parent.GetChildRows(DR);
                foreach (DataRow ChildRow in ChildRows)
                {
                    // Deleted rows cannot be navigated or removed cleanly, so they are restored
                    // first and then taken out along with their own children.
                    if (ChildRow.RowState == DataRowState.Deleted)
                        ChildRow.RejectChanges();
                    RemoveChildrowsOfRow(ChildRow);
                    ChildRow.Table.Rows.Remove(ChildRow);
                }
            }
        }

        #region RefreshBehaviour
        /// <summary>
        /// Gibt an, ob die Workingdatenset-Refreshs zur Zeit zurückgestellt werden.
        /// </summary>
        protected bool IsRefreshSuspended
        {
            get { return RefreshSuspendCount > 0; }
        }
        /// <summary>
        /// Reihenfolgengerechtes erhöhen des Zählers für die WorkingDatenset-Refreshsuspends. 
        /// </summary>
        protected void SuspendRefresh()
        {
            RefreshSuspendCount++;
        }
        /// <summary>
        /// Reihenfolgengerechtes verringern des Zählers für die WorkingDatenset-Refreshsuspends.
        /// Mit dem letzten Aufruf werden die zurückgestellten Refreshs abgearbeitet.
        /// </summary>
        protected void ResumeRefresh()
        {
            // The counter is decremented before the check, so unbalanced extra calls can push it
            // below zero. Because the test is <= 0, the queue is still drained in that case, but a
            // later SuspendRefresh will then not actually suspend.
            if (--this.RefreshSuspendCount <= 0 && this.PendingRefreshes.Count > 0)
            {
                // The GUI is disconnected once for the whole batch, not once per message.
                var RestoreInfo = this.WorkingDataSet_DisconnectBeforeRefreshGUI();
                try
                {
                    while (this.PendingRefreshes.Count > 0)
                    {
                        try
                        {
                            // Every queued message is dequeued before it is applied, and failures
                            // are swallowed, so one bad message cannot block the rest or stay in
                            // the queue.
                            DbManager.RefreshDataSet(this.WorkingDataSet, this.PendingRefreshes.Dequeue(), this.WorkingDataSet_IsInsideUpdate, null);
                        }
                        catch
                        {
                        }
                    }
                }
                finally
                {
                    this.WorkingDataSet_ConnectGUIAfterRefresh(RestoreInfo);
                }
            }
        }
        /// <summary>
        /// soll verhindern, dass beim Löschen von Elterndatensätzen der Hauptdatensatz
        /// kaskadierend mitgelöscht wird. Statt Cascade wird SetDefault bzw. SetNull verwendet.
        /// </summary>
        protected void WorkingDataSet_AvoidDeletingMain()
        {
            // This runs only once per instance. Tables or relations added to the WorkingDataSet
            // later are not adjusted.
            if (!this.FKConstraintsToSetDefault)
            {
                DataTable Root = this.WorkingDataSet.Tables[0];
                ForeignKeyConstraint fkc;
                foreach (DataRelation rel in Root.ParentRelations)
                {
                    if (rel.ChildKeyConstraint != null)
                    {
                        fkc = rel.ChildKeyConstraint;
                        if (fkc.DeleteRule == Rule.Cascade)
                        {
                            // For parent tables whose name contains "FixedChoice", deleting the
                            // parent resets the foreign key column to the default value 1. All
                            // other cascading parents set the column to null. Either way, the main
                            // row survives when its parent is deleted.
                            if (rel.ParentTable.TableName.Contains("FixedChoice")) // für alle feste Listen wählen wir SetDefault
                            {
                                fkc.DeleteRule = Rule.SetDefault;
                                // AutoIncrement is turned off here because the column would
                                // otherwise generate its own values and not keep the default value
                                // 1.
                                fkc.RelatedColumns[0].AutoIncrement = false;
                                fkc.RelatedColumns[0].DefaultValue = 1;
                            }
                            else fkc.DeleteRule = Rule.SetNull;
                        }
                    }
                }
                FKConstraintsToSetDefault = true;
            }
        }

        #endregion

        #region Workingset Prefilter
        /// <summary>
        /// Gibt zurück, ob das Set von einer Anpassung betroffene Teile enthält.
        /// </summary>
        /// <remarks>Alle gefundenen Ergebnisse des RefreshSets, die nicht für das aktuelle WorkingDataSet geeignet sind, sind pauschal rauszustreichen</remarks>
        protected virtual bool WorkingDataSet_RefreshSetPrefilter(DataSet RefreshSet)
        {

            // This is called on every prefilter pass, including from non-GUI threads. The
            // FKConstraintsToSetDefault flag makes repeat calls do nothing.
            this.WorkingDataSet_AvoidDeletingMain();

            // Filtering only happens when the working set holds exactly one main row. With zero or
            // several rows the refresh set is passed through untouched and the method returns
            // true.
            if (RefreshSet != null && RefreshSet.Tables.Count > 0 && RefreshSet.Tables[0].Rows.Count > 0
                && this.WorkingDataSet != null && this.WorkingDataSet.Tables.Count > 0 && this.WorkingDataSet.Tables[0].Rows.Count == 1)
            {
                var keys = DbManager.EnsurePrimaryKey(this.WorkingDataSet.Tables[0]);
                // This assumes the first primary key column is an int. Any other type throws
                // InvalidCastException here.
                int key = (int)this.WorkingDataSet.Tables[0].Rows[0][keys[0]];
                // The refresh of a successful update of a new main row brings that row under the key the
                // database gave it (written in another domain, the key does not come back otherwise).
                bool OwnInsert = this.WorkingDataSet_IsInsideUpdate && this.WorkingDataSet.Tables[0].Rows[0].RowState == DataRowState.Added
                    && Convert.ToString(RefreshSet.ExtendedProperties["UpdSuccess"]) == bool.TrueString;

                var Stack = new Stack<DataRow>();
                /// Alle RefreshDaten, die der vorhandenen ID nicht entsprechen, zuerst rauswerfen
                foreach (DataRow row in RefreshSet.Tables[0].Rows)
                {
                    switch (row.RowState)
                    {
                        case DataRowState.Added:
                        case DataRowState.Unchanged:
                        case DataRowState.Modified:
                            // Rows with errors are kept and not pushed for removal. They still
                            // count toward the result below.
                            if (row.HasErrors)
                                continue;
                            var rowKeys = DbManager.EnsurePrimaryKey(row.Table);
                            int rowKey = (int)row[rowKeys[0]];
                            // Rows for other keys are discarded. So are Unchanged rows for the
                            // same key while the local main row is still Added, because the server
                            // copy would overwrite the unsaved new record.
                            if ((key != rowKey && !(OwnInsert && row.RowState == DataRowState.Added)) || (row.RowState == DataRowState.Unchanged && this.WorkingDataSet.Tables[0].Rows[0].RowState == DataRowState.Added))
                                Stack.Push(row);
                            continue;
                        // Deleted and Detached rows always go to the removal stack.
                        default:
                            Stack.Push(row);
                            break;
                    }
                }

                /// derartige gefundene Zeilen entfernen
                while (Stack.Count > 0)
                {
                    var Remove = Stack.Pop();
                    RecursiveRemoveChildren(Remove);
                    RefreshSet.Tables[0].Rows.Remove(Remove);
                }

                // A result of false tells the caller that nothing relevant remains, so the refresh
                // is skipped entirely.
                return RefreshSet.Tables[0].Rows.Count > 0;
            }
            return true;
        }
        private static void RecursiveRemoveChildren(DataRow DR)
        {
            try
            {
                DataRow[] Children;
                foreach (DataRelation drel in DR.Table.ChildRelations)
                {
                    Children = DR.GetChildRows(drel);
                    foreach (var child in Children)
                    {
                        // Children are removed depth first so that no row is removed while it
                        // still has rows depending on it. Any exception aborts the rest of the
                        // walk silently, and the caller then still removes the parent.
                        RecursiveRemoveChildren(child);
                        child.Table.Rows.Remove(child);
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        #endregion

        /// <summary>
        /// Kann überschrieben werden.
        /// 
        /// Wird nach dem Refresh aufgerufen, um die GUI wieder mit dem WorkingDataSet zu verbinden.
        /// </summary>
        protected virtual void WorkingDataSet_ConnectGUIAfterRefresh(object RestoreInfo)
        {
        }

        /// <summary>
        /// Kann überschrieben werden.
        /// 
        /// Wird vor dem Aktualisieren der GUI aufgerufen und liefert eine Rückgabe, welche WorkingDataSet_ConnectGUIAfterRefresh übergeben wird.
        /// </summary>
        protected virtual object WorkingDataSet_DisconnectBeforeRefreshGUI()
        {
            return null;
        }

        #endregion

        #region RemoteConnection

        /// <summary>
        /// Trennt die Remoteverbindungen sofern aktiv.
        /// </summary>
        protected override void FatalPluginErrorDispose()
        {
            try
            {
                // The service is set to null so that OnFormClosed and Dispose do not dispose it
                // again.
                if (this.WorkingDataSet_RefreshService != null)
                {
                    this.WorkingDataSet_RefreshService.Dispose();
                    this.WorkingDataSet_RefreshService = null;
                }
            }
            catch
            {
                // Fehlerbehandlung verhindert große Fehlermeldungen im Falle großer Fehler!
            }
            base.FatalPluginErrorDispose();  
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            base.OnFormClosed(e);
            if (this.WorkingDataSet_RefreshService != null)
            {
                try
                {
                    // The remote end may already be gone when closing, so remoting errors are
                    // ignored.
                    this.WorkingDataSet_RefreshService.Dispose();
                }
                catch (RemotingException)
                {
                    // Nachfolgefehler interessieren nicht mehr!
                }
                this.WorkingDataSet_RefreshService = null;
            }
        }

        #endregion

        #region Data-Set-Refresh Handling

        /// <summary>
        /// URI-Spezifikator für die aktuell zu behandelnde Konfiguration.
        /// </summary>
        protected string UriConfigID
        {
            get { return this.uriConfigID; }
            set { this.uriConfigID = value; }
        }

        private string uriConfigID = "Allgemein";

        /// <summary>
        /// Gibt die benötigte URI für den Zugriff auf die Daten zurück.
        /// Diese wird aus PluginInfo, CompanyId, PluginId und UriConfigID gebildet.
        /// </summary>
        /// <returns>Die ermittelte URI</returns>
        protected virtual string GetDataSetURI()
        {
            // The URI uses PluginInit without a null check, unlike the BL id, so it needs an
            // initialized plugin.
            return OfficeKitHelpers.GetDataSetURI(OfficeKitHelpers.DataSetTarget.Plugin, ((IPluginHelperHandling)this).GetPluginInfo(),
                                                  string.Format("{0}.{1}", PluginInit.CompanyId, PluginInit.PluginId), this.UriConfigID);
        }

        /// <summary>
        /// Fordert ein aktuelles DataSet vom DataAccess an.
        /// </summary>
        /// <remarks>Erzeugt beim ersten Aufruf den RefreshService für das WorkingDataSet.</remarks>
        /// <param name="Condition">Objekt, welches die Zugriffsbedingung für die Daten enthält.</param>
        /// <returns>Das ermittelte DataSet.</returns>
        protected virtual DataSet GetDataSet(SqlConditionObject<bool> Condition)
        {
            var dataSetUri = this.GetDataSetURI();
            var rChecked = new WrappedSqlConditionObject(Condition);

            if (null == this.WorkingDataSet_RefreshService)
            {
                var RS_Refresh_Message = new CallbackMessages<DataSet>(this, this.WorkingDataSet_RefreshCallback);
                this.WorkingDataSet_RefreshService = KitService.GetService<IRefreshService>((DbManager)ObjectBag.DataBaseManager, dataSetUri, rChecked, RS_Refresh_Message.Marshalled);
            }
            var ds = this.WorkingDataSet_RefreshService.GetDataSet(null, null, this.GetSorting(), null);

            return ds;
        }

        protected virtual SORT GetSorting ()
        {
            return null;
        }
        #endregion


        #region Detaildatenmanagement
        /// <summary>
        /// Versucht die passenden Datensätze der ChildTable zu den Daten der ParentTable zu Laden.
        /// </summary>
        /// <param name="Table">Zu ladende Daten der Tochtertabellen der Table.</param>
        /// <param name="Exclude">Zu ignorierende Tabellen in der Selektion.</param>
        /// <remarks>Passende Zeilen der Haupttabelle müssen bereits geladen sein!</remarks>
        private void InitChildTables(DataTable Table, Dictionary<DataTable, DataRelation> Exclude = null)
        {
            if (null == Exclude)
                Exclude = new Dictionary<DataTable, DataRelation>();
            // The filter text is built once per relation and truncated back to its prefix for each
            // parent. With column ParentId and key 7 the filter becomes "[ParentId]=7". Key values
            // are inserted as text without quotes.
            var where = new StringBuilder("[");

            var ToDo = new Stack<DataTable>();

            foreach (DataRelation Relation in Table.ChildRelations)
            {
                DataTable ChildTable = Relation.ChildTable;

                DataRelation tmp;
                // The Exclude map stops each child table from being visited twice when several
                // relations or cycles reach it.
                if (Exclude.TryGetValue(ChildTable, out tmp)) continue;

                Exclude.Add(ChildTable, Relation);

                ChildTable.BeginLoadData();
                try
                {
                    where.Length = 1;
                    where.Append(Relation.ChildColumns[0].ColumnName).Append("]=");
                    var wh = where.Length;

                    foreach (DataRow ParentRow in Table.Rows)
                    {
                        where.Length = wh;
                        object ParentKey = ParentRow[Relation.ParentColumns[0]];

                        if (ParentKey is DBNull) continue;

                        DataRow[] RowsForParent = ChildTable.Select(where.Append(ParentKey.ToString()).ToString());
                        this.HandleDetailInit(Relation, ParentRow, ParentKey, RowsForParent);
                    }

                    // Child tables are loaded breadth first. Grandchildren are only handled once
                    // every direct child of this table is complete.
                    ToDo.Push(ChildTable);
                }
                finally
                {
                    ChildTable.EndLoadData();
                }
            }

            // den eigenen Ladevorgang abschließen!
            while (ToDo.Count > 0)
                this.InitChildTables(ToDo.Pop(), Exclude);
        }

        /// <summary>
        /// Fügt beim Laden alle verfügbaren Datensätze der ChildTable zur ParentTable mit ihren Childvorlagen hinzu, sofern sie noch nicht geladen wurden.
        /// </summary>
        protected virtual void MakeTemplateChildTables(DataTable Table)
        {
            var where = new StringBuilder("[");
            foreach (DataRelation Relation in Table.ChildRelations)
            {
                DataTable ChildTable = Relation.ChildTable;

                ChildTable.BeginLoadData();
                try
                {
                    where.Length = 1;
                    where.Append(Relation.ChildColumns[0].ColumnName).Append("]=");
                    var wh = where.Length;

                    foreach (DataRow ParentRow in Table.Rows)
                    {
                        where.Length = wh;
                        object ParentKey = ParentRow[Relation.ParentColumns[0]];

                        // Unlike InitChildTables, a null key is also skipped here.
                        if (ParentKey == DBNull.Value || ParentKey == null) continue;

                        DataRow[] RowsForParent = ChildTable.Select(where.Append(ParentKey.ToString()).ToString());
                        this.HandleDetailInit(Relation, ParentRow, ParentKey, RowsForParent, true);
                    }

                    // The base implementation always returns true, so the recursion follows every
                    // child relation. A cyclic relation graph would not terminate.
                    if (this.RowsAsTemplateRows(ChildTable, Relation))
                    {
                        this.MakeTemplateChildTables(ChildTable);
                    }
                }
                finally
                {
                    ChildTable.EndLoadData();
                }
            }
        }

        protected virtual bool RowsAsTemplateRows(DataTable ChildTable, DataRelation ParentRelation)
        {
            foreach (DataRow ChildRow in ChildTable.Select(null, null, DataViewRowState.Unchanged))
            {
                var ParentRow = ChildRow.GetParentRow(ParentRelation);
                // Only child rows of newly added parents become Added, so child rows of an
                // existing parent stay updates.
                if (ParentRow.RowState == DataRowState.Added)
                {
                    this.RowAsTemplateRow(ChildRow);
                }
            }
            return true;
        }

        /// <summary>
        /// Legt beim Laden für einen Elterndatensatz ohne Detailzeilen eine neue Detailzeile an und merkt sie vor.
        /// </summary>
        protected virtual void HandleDetailInit(DataRelation Relation, DataRow ParentRow, object ParentKey, DataRow[] RowsForParent, bool isNeu = false)
        {
            // A placeholder row is added only for parents that have no children yet. The flag
            // records whether the table was unchanged before, so RemoveInitCreatedDetailRows can
            // accept the table again.
            if (RowsForParent.Length == 0)
            {
                bool IsNeu = isNeu;
                DataTable changes;
                if (!IsNeu)
                {
                    changes = Relation.ChildTable.GetChanges();
                    // Any pending change in the child table counts, even one unrelated to this
                    // parent.
                    IsNeu = changes != null && changes.Rows.Count > 0;
                }
                var NewRow = this.HandleDetailInit_NewRow(Relation, ParentKey);
                Relation.ChildTable.Rows.Add(NewRow);
                this.InitAddedDetailRows.Push(new InitAddedDetailRowInfo { Row = NewRow, noEditsOnTableBefore = !IsNeu });
            }
        }

        /// <summary>
        /// Erzeugt eine neue Zeile für die ChildRow einer Relation bzw. setzt den Parentkey korrekt
        /// </summary>
        /// <param name="Relation">Beziehung an der die Row dran hängt.</param>
        /// <param name="ParentKey">Parentkey der RelationsParentTable</param>
        /// <returns></returns>
        protected DataRow HandleDetailInit_NewRow(DataRelation Relation, object ParentKey)
        { 
            DataRow NewRow = Relation.ChildTable.NewRow();
            NewRow[Relation.ChildColumns[0]] = ParentKey;

            return NewRow;
        }

        /// <summary>
        /// Repräsentiert einen Eintrag in einer List der Zeilen, welche beim Laden angelegt wurden.
        /// Für diese Zeilen ist nach dem Entfernen ein AcceptChanges auszuführen,
        /// wenn die Tabelle vorher keine Änderungen hatte.
        /// </summary>
        protected struct InitAddedDetailRowInfo
        {
            /// <summary>
            /// Beim Laden angelegte Zeile.
            /// </summary>
            public DataRow Row;
            /// <summary>
            /// True, falls die Tabelle vor dem Anlegen der Zeile keine Änderungen hatte.
            /// </summary>
            public bool noEditsOnTableBefore;
        }

        /// <summary>
        /// Stack der Zeilen, welche von HandleDetailInit in die WorkingDataSet-Struktur übernommen wurden.
        /// </summary>
        protected Stack<InitAddedDetailRowInfo> InitAddedDetailRows = new Stack<InitAddedDetailRowInfo>();
        /// <summary>
        /// Löscht die von HandleDetailInit in die Struktur übernommenen Zeilen wieder.
        /// </summary>
        protected void RemoveInitCreatedDetailRows()
        {
            while (this.InitAddedDetailRows.Count > 0)
            {
                var AddedRow = this.InitAddedDetailRows.Pop();
                // The table is taken before Delete, because an Added row becomes Detached when
                // deleted and then has no Table.
                var table = AddedRow.Row.Table; // Zuvor merken, weil der Table nach Delete sonst unbekannt ist!
                AddedRow.Row.Delete();
                // AcceptChanges applies to the whole table, but only where it had no changes
                // before the placeholder was added.
                if (AddedRow.noEditsOnTableBefore)
                    table.AcceptChanges();
            }
            this.InitAddedDetailRows.Clear();
        }

        /// <summary>
        /// Markiert die Zeile als neu hinzugefügt (SetAdded). Geänderte Zeilen werden zuvor übernommen,
        /// bereits hinzugefügte Zeilen bleiben unverändert.
        /// </summary>
        /// <param name="Row"></param>
        /// <returns></returns>
        private DataRow RowAsTemplateRow(DataRow Row)
        {
            // Added rows are returned unchanged. Modified rows are accepted first, because
            // SetAdded only works on Unchanged rows.
            switch (Row.RowState)
            {
                case DataRowState.Deleted:
                case DataRowState.Detached:
                    // sollte nie auftreten
                    throw new Exception(
                        string.Format(
                            "{1}-RowState in RowAsTemplateRow für Table {2}!{0}Dies sollte bei korrekter Installation nicht möglich sein!",
                            Environment.NewLine, Row.RowState, Row.Table));
                case DataRowState.Modified:
                    Row.AcceptChanges();
                    Row.SetAdded();
                    break;
                case DataRowState.Unchanged:
                    Row.SetAdded();
                    break;
            }
            return Row;
        }

        #endregion

        #endregion

        #region GenericAdditions

        private int _PersonID_Eigen;

        /// <summary>
        /// ID der Hauptperson in einer Organisationstabelle (u.U. Organisationskontakt in einer Firmenstruktur).
        /// </summary>
        /// <remarks>
        /// Solange kein Wert gesetzt ist, wird er aus der globalen Einstellung ProgramPersonID gelesen.
        /// </remarks>
        [Category("KIT.Property")]
        [Browsable(true)]
        [EditorBrowsable(EditorBrowsableState.Always)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int PersonID_Eigen
        {
            get
            {
                // Zero or a negative value means not set, so the global ProgramPersonID is read.
                // Setting it through the property raises PersonID_EigenChanged on that first read.
                if (this._PersonID_Eigen <= 0)
                {
                    this.PersonID_Eigen = (int)SettingsManager.GetSetting(SettingsManager.GlobalSetting.ProgramPersonID);
                }
                return this._PersonID_Eigen;
            }
            set
            {
                if (value != this._PersonID_Eigen)
                {
                    this._PersonID_Eigen = value;
                    this.OnPersonID_EigenChanged();
                }
            }
        }

        [Category("KIT.Event")]
        [Browsable(true)]
        [EditorBrowsable(EditorBrowsableState.Always)]
        public event EventHandler PersonID_EigenChanged;

        protected void OnPersonID_EigenChanged()
        {
            if (this.PersonID_EigenChanged != null)
                this.PersonID_EigenChanged(this, EventArgs.Empty);
        }

        /// <summary>
        /// Applies the current date to the TouchdateColumn of the top row in WorkingDataSet.
        /// </summary>
        /// <param name="TouchDateColumnName">Datecolumn to Apply the current date</param>
        protected DateTime ApplyTouchDate(string TouchDateColumnName)
        {
            try
            {
                var MainTable = this.WorkingDataSet.Tables[0];
                // An empty main table, or any error, results in DateTime.MinValue.
                if (MainTable.Rows.Count > 0)
                    return ApplyTouchDate(TouchDateColumnName, DbAccessHelpers.Db_NOW,
                                          new[] { MainTable.Rows[0] });
            }
            catch
            {
                // hinweis auf Row ist nicht notwendig!
            }
            return DateTime.MinValue;
        }

        /// <summary>
        /// Applies the touchdate to all selected rows.
        /// </summary>
        /// <param name="TouchDateColumnName">Datecolumn to Apply the datetime.</param>
        /// <param name="TouchDate">Datetime to apply to the rows.</param>
        /// <param name="Rows">Selected rows.</param>
        /// <returns></returns>
        protected DateTime ApplyTouchDate(string TouchDateColumnName, DateTime TouchDate, DataRow[] Rows)
        {
            return CommonTasks_DataTable.ApplyTouchDate(TouchDateColumnName, TouchDate, Rows);
        }

        #endregion

        #region Printhandling

        #region [public] virtual KitPrintJobResult Print (string PrintOwner, string DisplayName)

        /// <summary>
        /// Prepares a print job with the WorkingDataSet and performs it.
        /// </summary>
        /// <param name="PrintOwner">The source of the print job to print.</param>
        /// <param name="DisplayName">The name for the printjob's output.</param>
        protected virtual KitPrintJobResult Print(string PrintOwner, string DisplayName)
        {
            return this.Print(PrintOwner, DisplayName, OfficeKit.Printing.PrintJob.Targets.Printer, OfficeKit.Printing.PrintJob.Types.View, true);
        }
        protected virtual KitPrintJobResult Print(string PrintOwner, string DisplayName, PrintJob.Targets Target, PrintJob.Types ProjectType, bool performPrint = true)
        {
            var ipa = this.WrappedPA;

            // The session object is also the lock for every print call of this window. Because
            // WrappedPA stays null in design mode, lock(null) throws there.
            lock (ipa)
            {
                PrintJob pj;

                if (Target == OfficeKit.Printing.PrintJob.Targets.Email)
                {
                    pj = PrintJob.NewEmail(PrintOwner, DisplayName, this.WorkingDataSet, ProjectType, null);
                }
                else if (Target == OfficeKit.Printing.PrintJob.Targets.PDFDocument)
                {       
                    // Colons, slashes and backslashes become "_" and dots are dropped. For example
                    // "A/B 1.5" becomes "A_B 15". If nothing remains, the text after the last dot
                    // of PrintOwner is used.
                    var patchedDisplayName = DisplayName == null ? null : Regex.Replace(DisplayName, @"\:|\\|\/", "_").Replace(".","").Trim();
                    var fileName = string.IsNullOrEmpty(patchedDisplayName) ? PrintOwner.Substring(PrintOwner.LastIndexOf('.') + 1) : patchedDisplayName;
                    pj = OfficeKit.Printing.PrintJob.NewPDFDocument(PrintOwner, DisplayName, this.WorkingDataSet, ProjectType, null, null, fileName, null, false);
                }
                else
                {
                    pj = new PrintJob(PrintOwner, DisplayName, this.WorkingDataSet);
                    pj.OutputTarget = Target;
                }

                pj.OutputType = ProjectType;

                var res = this.HandlePrintJob(ipa, pj, performPrint);

                

                return res;
            }
        }

        #endregion

        protected virtual IntPtr PrintOwnerHandle
        {
            get
            {
                // Only the "Print" configuration uses the handle given by the remote caller. Every
                // other configuration uses this window's own handle, which is created on first
                // access.
                switch (this.ConfigIdP)
                {
                    case "Print":
                        return this.OwnerHandle;
                    default:
                        return this.Handle;
                }
            }
        }

        /// <summary>
        /// The owner handle can only be set before the session exists, because the session is bound
        /// to the handle when it is created.
        /// </summary>
        IntPtr IPrintRemoter.PrintOwnerHandle { get { return this.PrintOwnerHandle; } set { if (this._WrappedPA != null) throw new InvalidProgramException("PrintOwnerHandle kann nicht gesetzt werden, nachdem der PrintAdapter erzeugt wurde!"); else this.OwnerHandle = value; } }

        #region IPrintAdapter Support

        #region PrintHandling

        public IPrintAdapter WrappedPA
        {
            get
            {
                if (this._WrappedPA == null)
                {
                    Cursor.Current = Cursors.WaitCursor;
                    try
                    {
                        if (!this.DesignMode)
                            this._WrappedPA = PrintManager.GetPrintSession(this.PrintOwnerHandle);
                    }
                    finally
                    {
                        Cursor.Current = Cursors.Default;
                    }
                }

                return this._WrappedPA;
            }
        }

        /// <summary>
        /// Reicht die druckerspezifischen Einstellungen an den PrintAdapter durch.
        /// </summary>
        byte[] IPrintAdapter.ProviderSpecificPrintSetup
        {
            get
            {
                var ipa = this.WrappedPA;
                lock (ipa)
                {
                    return ipa.ProviderSpecificPrintSetup;
                }
            }
            set
            {
                var ipa = this.WrappedPA;
                lock (ipa)
                {
                    ipa.ProviderSpecificPrintSetup = value;
                }
            }
        }

        public byte[] GetProviderSpecificPrintSetupParts(PrintSetupParts PartsToGet)
        {
            var ipa = this.WrappedPA;
            lock (ipa)
            {
                return ipa.GetProviderSpecificPrintSetupParts(PartsToGet);
            }
        }

        public void SetProviderSpecificPrintSetupParts(PrintSetupParts PartsToSet, byte[] SetupData)
        {
            var ipa = this.WrappedPA;
            lock (ipa)
            {
                ipa.SetProviderSpecificPrintSetupParts(PartsToSet, SetupData);
            }
        }

        PrintJob IPrintAdapter.PrintJobInfos
        {
            get 
            {
                var ipa = this.WrappedPA;
                lock (ipa)
                {
                    var pj = ipa.PrintJobInfos;
                    // The window's current WorkingDataSet always replaces the job data, in both
                    // directions.
                    pj.Data = this.WorkingDataSet;
                    return pj;
                }
            }
            set
            {
                var ipa = this.WrappedPA;
                lock (ipa)
                {
                    value.Data = this.WorkingDataSet;
                    ipa.PrintJobInfos = value;
                }
            }
        }

        KitDialogResult IPrintAdapter.ShowSetupDialog()
        {
            var ipa = this.WrappedPA;
            lock (ipa)
            {
                return ipa.ShowSetupDialog();
            }
        }

        /// <summary>
        /// Performs the selected printjob. 
        /// </summary>
        KitPrintJobResult IPrintAdapter.PerformPrintJob()
        {
            var ipa = this.WrappedPA;
            lock (ipa)
            {
                return ipa.PerformPrintJob();
            }
        }

        /// <summary>
        /// Simulates the printjob, but generates data instead of printing.
        /// </summary>
        KitPrintJobResult IPrintAdapter.PerformVirtualPrintJob(out byte[] OutputData)
        {
            var ipa = this.WrappedPA;
            lock (ipa)
            {
                return ipa.PerformVirtualPrintJob(out OutputData);
            }
        }

        /// <summary>
        /// Starts printing in background.
        /// </summary>
        OperationThread IPrintAdapter.PerformBackgroundPrintJob(OperationThread.IOperationFeedback Feedback)
        {
            var ipa = this.WrappedPA;
            lock (ipa)
            {
                return ipa.PerformBackgroundPrintJob(Feedback);
            }
        }

        #endregion
        
        #region [private] IPrintServiceInfos Members

        KitPrintServiceInfos IPrintServiceInfos.PrintServiceProvider
        {
            get
            {
                var ipa = this.WrappedPA;
                lock (ipa)
                {
                    return ((IPrintServiceInfos)ipa).PrintServiceProvider;
                }
            }
        }

        #endregion

        #endregion

        #endregion

        protected override void OnValidateOnExit(FormClosingEventArgs e)
        {
            if (!e.Cancel)
            {
                // Closing with OK, Yes or Ignore skips the unsaved-changes warning. For the other
                // results it asks, and No cancels the close.
                switch (this.DialogResult)
                {
                    case DialogResult.None:
                    case DialogResult.Cancel:
                    case DialogResult.Abort:
                    case DialogResult.Retry:
                    case DialogResult.No:
                        DialogResult fdr;
                        if (this.WorkingDataSet != null && this.WorkingDataSet.HasChanges())
                        {
                            fdr =
                                MessageBox.Show(this, "Es wurden Daten geändert, aber noch nicht gespeichert. Soll wirklich abgebrochen werden?",
                                                "Geänderte Daten", MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                            switch (fdr)
                            {
                                case System.Windows.Forms.DialogResult.Yes:
                                case System.Windows.Forms.DialogResult.OK:
                                    break;

                                default:
                                    e.Cancel = true;
                                    break;
                            }
                        }
                        break;
                }
            }
            base.OnValidateOnExit(e);
        }

        protected override void OnSaveOnExit(FormClosingEventArgs e)
        {
            base.OnSaveOnExit(e);
        }

        #region IPrintRemoter Support

        KitPrintJobResult IPrintRemoter.InvokeRemotePrinting(IntPtr OwnerHandle, bool performPrinting)
        {
            this.OwnerHandle = OwnerHandle;
            return this.InvokeRemotePrinting(performPrinting);
        }

        KitPrintJobResult IPrintRemoter.InvokeRemotePrinting(bool performPrinting)
        {
            return this.InvokeRemotePrinting(performPrinting);
        }

        /// <summary>
        /// Called by the DataManager/application to prepare itself for printing and optionally start the printing itself.
        /// </summary>
        /// <returns>
        /// This method returns a value that will be returned to calling code.
        /// </returns>
        protected virtual KitPrintJobResult InvokeRemotePrinting (bool performPrinting = true)
        {
            return KitPrintJobResult.Successful;
        }

        KitPrintJobResult IPrintRemoter.InvokeRemotePrinting_performPrinting()
        {
            lock (this.WrappedPA)
            {
                return this.PerformPrintJob(this.WrappedPA, this.WrappedPA.PrintJobInfos, this.WorkingDataSet);
            }
        }

        /// <summary>
        /// Called by the DataManager/application before it calls InvokeRemotePrinting_performPrinting to allow plugin to
        /// print the exact same way as it showed the print preview, but without showing the preview. (See KitPrintJobResult == OpenPrintPreview) 
        /// </summary>
        void IPrintRemoter.InvokeRemotePrinting_init()
        {
            this.InvokeRemotePrinting_init();
        }

        /// <summary>
        /// Called by the DataManager/application before it calls InvokeRemotePrinting_performPrinting to allow plugin to
        /// print the exact same way as it showed the print preview, but without showing the preview. (See KitPrintJobResult == OpenPrintPreview) 
        /// </summary>
        protected virtual void InvokeRemotePrinting_init()
        {
        }
        #endregion

        #region StateManagement Support
        protected virtual IMemento GetStoredState(string NameFormat)
        {
            var UseCfg = RenderConfigName(NameFormat);

            // The type is resolved at runtime, so state is stored per assembly of the derived form
            // and not of this base class.
            return Memento.Memento.Deserializer.FromDbConfigs(null, UseCfg, DbConfigLevel.UserConnected, base.GetType().Assembly.GetName());
        }

        protected virtual bool SaveState(string NameFormat, Memento.Memento State)
        {
            var UseCfg = RenderConfigName(NameFormat);

            // If ResetConfigToDefault is set, the state passed in is ignored and the stored
            // configuration is reset. The method still reports true.
            if (!this.ResetConfigToDefault)
            {
                State.SerializeToDbConfig(UseCfg, DbConfigLevel.UserConnected, base.GetType().Assembly.GetName(), false);
            }
            else
            {
                ConfigAccess.ResetConfig(null, UseCfg, DbConfigLevel.UserConnected, base.GetType().Assembly.GetName());
            }
            return true;
        }

        protected bool SecureSaveState(string NameFormat, Memento.Memento State)
        {
            try
            {
                return this.SaveState(NameFormat, State);
            }
            catch (Exception ex)
            {
                // Errors are logged and false is returned, so closing a window never fails because
                // state could not be saved.
                var message = string.Format("##ERROR## MaskOnlyInputWindow.SaveState:{0}{1}",
                                                     Environment.NewLine, ErrorHandler.GetDebugInfo(ex));
                Trace.TraceError(message);
                ApplicationErrorHandling.WriteMessageFileToLog("IngorierterFehler.info", message, 3);
                return false;
            }
        }
        protected string RenderConfigName(string NameFormat)
        {
            // Arguments for the format are: {0} CompanyId, {1} PluginId, {2} ConfigurationId, {3}
            // ConfigIdP, {4} ConfigIdF. This order differs from the BL id formats.
            return string.Format(NameFormat, PluginInit.CompanyId, PluginInit.PluginId, PluginInit.ConfigurationId,
                                 ConfigIdP, ConfigIdF);
        }
        #endregion
        #endregion
    }

    #endregion
}
