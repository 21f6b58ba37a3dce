/*
 * Shows payment transactions in a master-detail window with seven tabs. All tabs share one data
 * set and one pair of grids, and each tab filters by its own transaction type. Initialize picks
 * the start tab from ConfigIdF, registers date-range preselections, binds the master and detail
 * grids and defines the tab pages. The base then loads the data on demand, using the active
 * preselection's condition as the filter. Handlers attached in FinishInitDefault keep the footer
 * sums and the detail Netto column current, and UnbindForReninitialization removes them before a
 * rebind. New, copy, edit and single-record printing open another plugin through a configuration
 * id built from the current tab name, while list printing maps the tab to a print category and an
 * output target, and per-tab rights checks gate these commands.
 */
#region Using directives

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

using IxvoTia.Wo5.Constants;
using IxvoTia.Wo5.GUIBase;
using IxvoTia.Wo5.GUITools;
using IxvoTia.Wo5.GUITools.Controls;
using IxvoTia.Wo5.GUIBase.Helpers;

using IxvoTia.OfficeKit;
using IxvoTia.OfficeKit.Data;
using IxvoTia.OfficeKit.Data.Conditions;
using IxvoTia.OfficeKit.Data.Conditions.Objects;
using IxvoTia.OfficeKit.Data.Conditions.Compare;
using IxvoTia.OfficeKit.Data.Conditions.Logic;
using IxvoTia.OfficeKit.DataBase.DataTableTyping;
using IxvoTia.OfficeKit.DataBase;
using IxvoTia.OfficeKit.Plugin;
using IxvoTia.OfficeKit.GUIBase.BaseForms;
using IxvoTia.OfficeKit.Helpers;
using IxvoTia.OfficeKit.Plugin.HandlingInterfaces;
using IxvoTia.OfficeKit.Plugin.PluginInterfaces;
using IxvoTia.OfficeKit.Printing;
using IxvoTia.OfficeKit.Remoting;
using IxvoTia.OfficeKit.Shared;
using IxvoTia.OfficeKit.Krypton.Toolkit;
using IxvoTia.OfficeKit.Krypton.Navigator;

using StandardScopes = IxvoTia.OfficeKit.UserAccessRights.StandardScopes;
using Right = IxvoTia.OfficeKit.UserAccessRights.Right;

#endregion

namespace IxvoTia.Wo5.Zahlungsverkehr
{
    /// <summary>
    /// Two menu entries open this window. The part after "+" in the configuration string names the
    /// start page, own transfers use the debitor scope, and external payments the creditor scope.
    /// </summary>
    [MenuListedPluginExtAttribute(
        "KIT",
        "ZahlungsverkehrVerwaltung",
        "Allgemein+SEPA-Eigenüberweisung",
        "Zahlungsvorgänge",
        "Überweisung",
        "Verwalten Sie Ihre Zahlungsvorgänge.",
        "#901241",
        MenuCategorys.Zahlungsverkehr,
        "Eigenüberweisungen (verwalten)",
        "KIT0.0000",
        StandardScopes.DebitorAccounting,
        IxvoTia.OfficeKit.UserAccessRights.Right.Finance_Overhaul_Allow,
        "")]
    [MenuListedPluginExtAttribute(
        "KIT",
        "ZahlungsverkehrVerwaltung",
        "Allgemein+SEPA-Überweisung",
        "Zahlungsvorgänge",
        "Überweisung",
        "Verwalten Sie Ihre Zahlungsvorgänge.",
        "#901241",
        MenuCategorys.Zahlungsverkehr,
        "Fremdzahlungsvorgänge (verwalten)",
        "KIT0.0001",
        StandardScopes.CreditorAccouting,
        IxvoTia.OfficeKit.UserAccessRights.Right.Finance_Overhaul_Allow,
        "")]
    public sealed partial class Zahlungsverkehr : Wo5MasterDetailFiltered
    {
        /// <summary>
        /// Fields are joined as plugin id, a dot, action, "+" and page name, for example
        /// "KIT.ZahlungsVorgangDiskret.Bearbeiten+Eigenüberweisung".
        /// </summary>
        private const string CreationIdFormat = "{0}.{1}{2}{3}";

        /// <summary>
        /// Each print category ends the document name that Prepare_PrintJob builds for a list
        /// print. There is one category per tab, and the mapping is made by a switch on the tab
        /// name.
        /// </summary>
        private const string PrintCategory_ZA_SEPA_Ueb = "SEPA_Ueberweisung";
        private const string PrintCategory_ZA_Ueb = "Ueberweisung";
        private const string PrintCategory_ZA_SEPA_EigUeb = "SEPA_Eigenueberweisung";
        private const string PrintCategory_ZA_EigUeb = "EigUeberweisung";
        private const string PrintCategory_ZA_VScheck = "VScheck";
        private const string PrintCategory_ZA_ScheinEin = "Scheckeinreicher";
        private const string PrintCategory_ZA_NN = "Nachnahme";

        /// <summary>
        /// This is the plugin id prefix of every configuration id that CmdNewEditRemote_FromGrid
        /// and Print_Distinct build with CreationIdFormat.
        /// </summary>
        private const string CompanyID_PluginID_ZahlungsVorgangDiskret = "KIT.ZahlungsVorgangDiskret";

        /// <summary>
        /// This key ties together the preselection conditions, both grid bindings, the seven page
        /// sources and the loader info. Every override that takes a DataSetKey compares it against
        /// this value.
        /// </summary>
        private const string DataSetKey_Zahlungsvorgaenge = "Zahlungsvorgänge";
        /// <summary>
        /// This is the table bound to the master grid. Its rows carry the "Betrag" column that the
        /// footer sums read.
        /// </summary>
        private const string DataSet_ZahlungsvorgaengeMain = "TZahlungsverkehrVorgang";
        /// <summary>
        /// The CurrentRowSelector uses this key column to find and select the row that the called
        /// plugin returns after a new entry or a copy.
        /// </summary>
        private const string PrimaryKey_Zahlungsvorgaenge = "ZahlungsverkehrVorgangID";
        /// <summary>
        /// The detail grid is bound under this name. DataSet_AttachServices has no table of that
        /// name, so it reaches the detail table by matching a parent relation against the
        /// registered bindings.
        /// </summary>
        private const string DataSet_ZahlungsverkehrVorgangDetails = "TZahlungsverkehrVorgang_TZahlungsverkehrVorgangDetail";

        /// <summary>
        /// These names must equal the Name of the tab pages, because every switch in this class
        /// compares SelectedPage.Name or ActualPageName against them. They also form the text after
        /// "+" in the configuration ids that are built.
        /// </summary>
        private const string PageName_SEPA_Ueberweisung = "SEPA-Überweisung";
        private const string PageName_SEPA_EigenUeberweisung = "SEPA-Eigenüberweisung";

        private const string PageName_Ueberweisung = "Überweisung";
        /// <summary>
        /// In the rights checks of Selecting, CmdNewEditRemote_FromGrid and CmdDelete_Execute, only
        /// this name selects the debitor scope. Any other name selects the creditor scope.
        /// </summary>
        private const string PageName_EigenUeberweisung = "Eigenüberweisung";

        private const string PageName_Verrechnungsscheck = "Verrechnungsscheck";
        private const string PageName_Scheckeinreicher = "Scheckeinreicher";
        private const string PageName_Nachnahme = "Nachnahme";

        /// <summary>
        /// Each PageSource applies this filter to the shared data set. The placeholder takes the
        /// integer value of the tab's ZahlungsverkehrVorgangTyp.
        /// </summary>
        private const string PageConditionFormat = "[_ZahlungsverkehrVorgangTyp_FixedChoiceID] = {0}";

        #region Designer fields
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// This navigator holds the single detail page, whose grid shows the detail rows of the
        /// payment transactions.
        /// </summary>
        private OKNavigator OkNavigatorDetail;
        private OKGrid DGVDetailZahlungsvorgaenge;
        private OKGrid DGVMainZahlungsvorgaenge;
        private OKPanel PanelFuss;
        private System.Windows.Forms.Label GesamtbetragLbl;
        /// <summary>
        /// This box shows the sum of "Betrag" over the master grid. CalculateAllRowsSum rewrites it
        /// on every list change.
        /// </summary>
        private OKTextboxLight Gesamtbetrag;
        private System.Windows.Forms.Label GesamtbetragMarkiertLbl;
        /// <summary>
        /// This box shows the sum of "Betrag" over the marked master rows. CalculateSelectedRowSum
        /// rewrites it when the selection or the list changes.
        /// </summary>
        private OKTextboxLight GesamtbetragMarkiert;
        /// <summary>
        /// This holds the settings object that both grids use. The sum boxes read their amount
        /// format from it, and PerformPrintJob hands it to the print job.
        /// </summary>
        private OKPersistedGlobalSettings okPersistedGlobalSettings1;
        private OKPage PageDetailZahlungsvorgaenge;
        #endregion

        #region Grid PreSelections
        // Tabellen-Deklarationen
        private static readonly string TableZahlungsverkehrVorgang = new TZahlungsverkehrVorgang().Name;

        // Spalten-Deklarationen
        private static readonly string Col_ColumnName_ZahlungsverkehrVorgangID = new TZahlungsverkehrVorgang().PrimaryKey;

        // Preselection für Unterscheidung nach Zahlungsvorgängen
        private static readonly FULLYQUALIFIEDFIELD<DateTime> DateZaVorgaenge = new FULLYQUALIFIEDFIELD<DateTime>(TableZahlungsverkehrVorgang, "[Datum]");
        /// <summary>
        /// These ranges have only a lower bound, so rows dated later than today are included too.
        /// </summary>
        private static readonly SqlConditionObject<bool> LastSevenDaysZaVorgaenge = new MOREOREQUAL<DateTime>(DateZaVorgaenge, DTI.LastSevenDays);

        private static readonly SqlConditionObject<bool> ThisQuarterYearZaVorgaenge = new MOREOREQUAL<DateTime>(DateZaVorgaenge, DTI.ThisQuarterYear);
        private static readonly SqlConditionObject<bool> ThisHalfYearZaVorgaenge = new MOREOREQUAL<DateTime>(DateZaVorgaenge, DTI.ThisHalfYear);
        private static readonly SqlConditionObject<bool> ThisYearZaVorgaenge = new MOREOREQUAL<DateTime>(DateZaVorgaenge, DTI.ThisYear);

        /// <summary>
        /// Last year means on or after the start of last year and before the start of this year.
        /// BeforeLastYearZaVorgaenge begins exactly where this range starts, so the two never
        /// overlap.
        /// </summary>
        private static readonly SqlConditionObject<bool> LastYearZaVorgaenge =
          new ALL(new SqlConditionObjectArray<bool>(new SqlConditionObject<bool>[] {
            new MOREOREQUAL<DateTime>(DateZaVorgaenge, DTI.LastYear),
            new LESS<DateTime>(DateZaVorgaenge, DTI.ThisYear)
            }));

        private static readonly SqlConditionObject<bool> BeforeLastYearZaVorgaenge = new LESS<DateTime>(DateZaVorgaenge, DTI.LastYear);

        /// <summary>
        /// NoZaVorgaenge is the only user of this field. It compares the master table's primary key
        /// column against a literal.
        /// </summary>
        private static readonly FULLYQUALIFIEDFIELD<int> ZaehlerZaVorgaenge = new FULLYQUALIFIEDFIELD<int>(TableZahlungsverkehrVorgang, Col_ColumnName_ZahlungsverkehrVorgangID);
        /// <summary>
        /// Matches only rows whose primary key is -1. It backs the "Keine Zahlungsvorgänge"
        /// preselection, which loads the list without data.
        /// </summary>
        private static readonly SqlConditionObject<bool> NoZaVorgaenge = new EQUAL<Int32>(ZaehlerZaVorgaenge,
          new LITERAL<Int32>(-1));
        #endregion

        /// <summary>
        /// This flag is only ever set to true, so once the first Initialize has finished, every
        /// later tab change is rights-checked, reinitialisations included.
        /// </summary>
        private bool HasInitialized;
        /// <summary>
        /// Prepare_PrintJob writes this under PrintLock, and HandlePrintJob reads it to decide
        /// whether the output kind is supported.
        /// </summary>
        private Wo5MainWindow.CallType_PrintSend PrintContext;

        /// <summary>
        /// Filled in Initialize from ConfigIdF and used as the first page on the first load.
        /// </summary>
        private string StartPageMaster = string.Empty;
        /// <summary>
        /// This minimum is enforced only when the splitter is moved. The designer distance of 245
        /// already lies above it.
        /// </summary>
        private int localSplitContainerMasterDetailMinSplitterDistance = 140;
        /// <summary>
        /// This helper builds the "creating..." placeholder heading that both split buttons show
        /// until their drop-down is built.
        /// </summary>
        private ContextMenuCreationHelper CMCHelper = new ContextMenuCreationHelper();
        /// <summary>
        /// This lock serialises the writing of PrintContext and the PrintList call that reads it.
        /// </summary>
        private object PrintLock = new object();

        public Zahlungsverkehr()
            : base()
        {
            // Layout stays suspended across InitializeComponent and the scaling change. It is
            // resumed with false, so no layout pass is forced at that point.
            SuspendLayout();
            InitializeComponent();
            // This runs after InitializeComponent, so DPI scaling from a 96 dpi base replaces the
            // designer's Inherit mode.
            AutoScaleDimensions = new SizeF(96F, 96F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            ResumeLayout(false);

            // This sets the standard currency in the shared settings object before the grids and
            // the sum boxes read those settings.
            SettingsManagerHelpers.SetStandardWaehrung(okPersistedGlobalSettings1.Settings, 1);

            // The "&" marks Z as the access key of this menu text, as usual for Windows Forms menu
            // captions.
            TabPagesMainMenuText = "&Zahlungstypen";

            AttachContextInfos();

            // Settings
            SetGridLayout(DGVMainZahlungsvorgaenge, Wo5MainWindow.GridAppearance.MasterReadOnly_NoAutomaticLayout);

            // Row errors are hidden in the master grid.
            DGVMainZahlungsvorgaenge.ShowRowErrors = false;

            // Both sum boxes are disabled in the designer. The info style marks them as
            // display-only fields.
            GUIHelpers.SetInputControlInfoStyle(Gesamtbetrag, Wo5Colors.InfoBackColor, Wo5Colors.InfoForeColor);
            GUIHelpers.SetInputControlInfoStyle(GesamtbetragMarkiert, Wo5Colors.InfoBackColor, Wo5Colors.InfoForeColor);

            // Runs after InitializeComponent because it reads the designer sizes of the split
            // panel and the footer.
            AdjustLayout();

            // The detail grid gets the read-only detail appearance, and the master grid above gets
            // its own master appearance without automatic layout.
            SetGridLayout(DGVDetailZahlungsvorgaenge, Wo5MainWindow.GridAppearance.DetailReadOnly);

            // Overrides the designer's false, so the detail grid cannot be sorted.
            DGVDetailZahlungsvorgaenge.NonSortableMode = true;

            // Event-Hooking
            OkNavigatorContent.Selecting +=
                new EventHandler<KryptonPageCancelEventArgs>(OkNavigatorContent_Selecting);
            // Selecting can still cancel a tab change, and SelectedPageChanged runs once the
            // change has happened. Both refresh the command states for the tab name involved.
            OkNavigatorContent.SelectedPageChanged += new EventHandler(OkNavigatorContent_SelectedPageChanged);

            // The New split button fills its menu in two steps: a placeholder on focus and the
            // real items on drop-down.
            OkButtonNewSplit.GotFocus += new EventHandler(OkButtonNewSplit_GotFocus);
            OkButtonNewSplit.DropDown += new EventHandler<ContextPositionMenuArgs>(OkButtonNewSplit_DropDown);

            // A double-click on a data row routes to CmdEdit, and the Delete key routes to
            // CmdDelete_Execute, so mouse, keyboard and toolbar all share one code path.
            DGVMainZahlungsvorgaenge.CellDoubleClick += new DataGridViewCellEventHandler(DGVMainZahlungsvorgaenge_CellDoubleClick);
            DGVMainZahlungsvorgaenge.KeyDown += new KeyEventHandler(DGVMainZahlungsvorgaenge_KeyDown);

            // The print split button uses the same placeholder-then-build pattern as the New
            // button. Its items come from CreateCMI_MasterPrint.
            OkButtonPrintSplit.GotFocus += new EventHandler(OkButtonPrintSplit_GotFocus);
            OkButtonPrintSplit.DropDown += new EventHandler<ContextPositionMenuArgs>(OkButtonPrintSplit_DropDown);

            // Misc
            GesamtbetragLbl.ForeColor = Wo5Colors.DescriptionLableForeColor;
            GesamtbetragMarkiertLbl.ForeColor = Wo5Colors.DescriptionLableForeColor;
        }

        #region Designer

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Only the grids, the detail navigator and page, the footer panel and its sum controls are
        /// created here. The split container, the content navigator, the search and preselect bars
        /// and the buttons only get properties set and receive the new controls. The Inherit scale
        /// mode set here is replaced in the constructor.
        /// </summary>
        private void InitializeComponent()
        {
            OKGridBase.SortByColumnInfoProviderSetup sortByColumnInfoProviderSetup1 = new OKGridBase.SortByColumnInfoProviderSetup();
            this.OkNavigatorDetail = new OKNavigator();
            this.PageDetailZahlungsvorgaenge = new OKPage();
            this.DGVDetailZahlungsvorgaenge = new OKGrid();
            this.okPersistedGlobalSettings1 = new OKPersistedGlobalSettings();
            this.DGVMainZahlungsvorgaenge = new OKGrid();
            this.PanelFuss = new OKPanel();
            this.GesamtbetragMarkiertLbl = new System.Windows.Forms.Label();
            this.GesamtbetragMarkiert = new OKTextboxLight();
            this.GesamtbetragLbl = new System.Windows.Forms.Label();
            this.Gesamtbetrag = new OKTextboxLight();
            ((System.ComponentModel.ISupportInitialize)(this.OkSplitContainerMasterDetail)).BeginInit();
            this.OkSplitContainerMasterDetail.Panel1.SuspendLayout();
            this.OkSplitContainerMasterDetail.Panel2.SuspendLayout();
            this.OkSplitContainerMasterDetail.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.OkNavigatorContent)).BeginInit();
            this.OkNavigatorContent.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.OkHeaderGroupMain)).BeginInit();
            this.OkHeaderGroupMain.Panel.SuspendLayout();
            this.OkHeaderGroupMain.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.OkPanelButtonBar)).BeginInit();
            this.OkPanelButtonBar.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.OkNavigatorDetail)).BeginInit();
            this.OkNavigatorDetail.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.PageDetailZahlungsvorgaenge)).BeginInit();
            this.PageDetailZahlungsvorgaenge.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.DGVDetailZahlungsvorgaenge)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.DGVMainZahlungsvorgaenge)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.PanelFuss)).BeginInit();
            this.PanelFuss.SuspendLayout();
            this.SuspendLayout();
            // 
            // OkSplitContainerMasterDetail
            // 
            this.OkSplitContainerMasterDetail.Panel1.Controls.Add(this.PanelFuss);
            this.OkSplitContainerMasterDetail.Panel1.Controls.Add(this.DGVMainZahlungsvorgaenge);
            this.OkSplitContainerMasterDetail.Panel2.Controls.Add(this.OkNavigatorDetail);
            this.OkSplitContainerMasterDetail.Size = new System.Drawing.Size(895, 625);
            this.OkSplitContainerMasterDetail.SplitterDistance = 245;
            // 
            // OkNavigatorContent
            // 
            this.OkNavigatorContent.Bar.BarFirstItemInset = 5;
            this.OkNavigatorContent.Bar.ItemMinimumSize = new System.Drawing.Size(20, 22);
            this.OkNavigatorContent.Bar.TabBorderStyle = TabBorderStyle.RoundedEqualMedium;
            this.OkNavigatorContent.Bar.TabStyle = TabStyle.Dock;
            this.OkNavigatorContent.Button.ButtonDisplayLogic = ButtonDisplayLogic.None;
            this.OkNavigatorContent.Button.CloseButtonAction = CloseButtonAction.None;
            this.OkNavigatorContent.Button.CloseButtonDisplay = ButtonDisplay.Hide;
            this.OkNavigatorContent.Size = new System.Drawing.Size(895, 33);
            this.OkNavigatorContent.StateCommon.Panel.Color1 = System.Drawing.Color.LightGray;
            this.OkNavigatorContent.StateCommon.Panel.Color2 = System.Drawing.Color.LightGray;
            this.OkNavigatorContent.StateNormal.Panel.Color1 = System.Drawing.Color.LightGray;
            this.OkNavigatorContent.StateNormal.Panel.Color2 = System.Drawing.Color.Silver;
            this.OkNavigatorContent.StateNormal.Panel.ColorStyle = PaletteColorStyle.Linear;
            // 
            // OkSearchBarMaster
            // 
            this.OkSearchBarMaster.CombinationColumns = new string[0];
            // 
            // OkPreselectBarMaster
            // 
            this.OkPreselectBarMaster.PreselectChanged += new System.EventHandler(this.OkPreselectBarMaster_ApplyPreselect);
            this.OkPreselectBarMaster.ApplyPreselect += new OKCombobox.EditButtonClickHandler(this.OkPreselectBarMaster_ApplyPreselect);
            // 
            // BorderSearchPreselectBottom
            // 
            this.BorderSearchPreselectBottom.StateCommon.Color1 = System.Drawing.Color.Silver;
            this.BorderSearchPreselectBottom.StateCommon.ColorStyle = PaletteColorStyle.Solid;
            // 
            // OkHeaderGroupMain
            // 
            this.OkHeaderGroupMain.StateCommon.Back.Color1 = System.Drawing.Color.FromArgb(237, 237, 237);
            this.OkHeaderGroupMain.StateCommon.Back.ColorStyle = PaletteColorStyle.Solid;
            this.OkHeaderGroupMain.StateCommon.Border.DrawBorders = PaletteDrawBorders.None;
            this.OkHeaderGroupMain.StateCommon.Border.Width = 1;
            this.OkHeaderGroupMain.StateCommon.HeaderPrimary.Border.DrawBorders = PaletteDrawBorders.None;
            this.OkHeaderGroupMain.StateCommon.HeaderPrimary.Border.Width = 1;
            this.OkHeaderGroupMain.StateCommon.HeaderPrimary.Content.LongText.Color1 = System.Drawing.Color.WhiteSmoke;
            this.OkHeaderGroupMain.StateCommon.HeaderPrimary.Content.LongText.ColorStyle = PaletteColorStyle.Solid;
            this.OkHeaderGroupMain.StateCommon.HeaderPrimary.Content.Padding = new System.Windows.Forms.Padding(-1, 7, -1, 5);
            this.OkHeaderGroupMain.StateCommon.HeaderPrimary.Content.ShortText.Color1 = System.Drawing.Color.White;
            this.OkHeaderGroupMain.StateCommon.HeaderPrimary.Content.ShortText.Font = new System.Drawing.Font("Microsoft Sans Serif", 15.75F);
            this.OkHeaderGroupMain.StateNormal.Border.DrawBorders = PaletteDrawBorders.None;
            this.OkHeaderGroupMain.StateNormal.HeaderPrimary.Border.DrawBorders = PaletteDrawBorders.None;
            this.OkHeaderGroupMain.ValuesPrimary.Description = "12.02.2008";
            this.OkHeaderGroupMain.ValuesPrimary.Heading = "... PluginTitle";
            this.OkHeaderGroupMain.ValuesPrimary.Image = null;
            this.OkHeaderGroupMain.ValuesSecondary.Heading = "";
            // 
            // OkBorderEdgeButtonBar
            // 
            this.OkBorderEdgeButtonBar.StateCommon.Color1 = System.Drawing.Color.Silver;
            // 
            // OkButtonSortSplit
            // 
            this.OkButtonSortSplit.Values.ExtraText = "Sortieren";
            this.OkButtonSortSplit.Values.Text = "";
            // 
            // OkButtonSendSplit
            // 
            this.OkButtonSendSplit.Values.ExtraText = "Senden";
            this.OkButtonSendSplit.Values.Text = "";
            // 
            // OkButtonExport
            // 
            this.OkButtonExport.Values.ExtraText = "Exportieren";
            this.OkButtonExport.Values.Text = "";
            // 
            // OkButtonCancel
            // 
            this.OkButtonCancel.Values.ExtraText = "Abbrechen";
            this.OkButtonCancel.Values.Text = "";
            // 
            // OkButtonOK
            // 
            this.OkButtonOK.Values.ExtraText = "OK";
            this.OkButtonOK.Values.Text = "";
            // 
            // OkButtonOKSplit
            // 
            this.OkButtonOKSplit.Values.ExtraText = "OK";
            this.OkButtonOKSplit.Values.Text = "";
            // 
            // OkButtonSettings
            // 
            this.OkButtonSettings.Values.ExtraText = "Einstellungen";
            this.OkButtonSettings.Values.Text = "";
            // 
            // OkButtonFilterSplit
            // 
            this.OkButtonFilterSplit.Values.ExtraText = "Filtern";
            this.OkButtonFilterSplit.Values.Text = "";
            // 
            // OkButtonPrintSplit
            // 
            this.OkButtonPrintSplit.Splitter = false;
            this.OkButtonPrintSplit.Values.ExtraText = "Drucken";
            this.OkButtonPrintSplit.Values.Text = "";
            // 
            // OkButtonNewSplit
            // 
            this.OkButtonNewSplit.Splitter = false;
            this.OkButtonNewSplit.Values.ExtraText = "Neu";
            this.OkButtonNewSplit.Values.Text = "";
            // 
            // OkButtonPrint
            // 
            this.OkButtonPrint.Values.ExtraText = "Drucken";
            this.OkButtonPrint.Values.Text = "";
            // 
            // OkButtonDelete
            // 
            this.OkButtonDelete.Values.ExtraText = "Löschen";
            this.OkButtonDelete.Values.Text = "";
            // 
            // OkButtonEdit
            // 
            this.OkButtonEdit.Values.ExtraText = "Bearbeiten";
            this.OkButtonEdit.Values.Text = "";
            // 
            // OkButtonNew
            // 
            this.OkButtonNew.Values.ExtraText = "Neu";
            this.OkButtonNew.Values.Text = "";
            // 
            // OkButtonClose
            // 
            this.OkButtonClose.Values.ExtraText = "Schließen";
            this.OkButtonClose.Values.Text = "";
            // 
            // OkNavigatorDetail
            // 
            this.OkNavigatorDetail.Bar.TabBorderStyle = TabBorderStyle.RoundedEqualMedium;
            this.OkNavigatorDetail.Bar.TabStyle = TabStyle.DockAutoHidden;
            this.OkNavigatorDetail.Button.ButtonDisplayLogic = ButtonDisplayLogic.None;
            this.OkNavigatorDetail.Button.CloseButtonAction = CloseButtonAction.None;
            this.OkNavigatorDetail.Button.CloseButtonDisplay = ButtonDisplay.Hide;
            this.OkNavigatorDetail.Dock = System.Windows.Forms.DockStyle.Fill;
            this.OkNavigatorDetail.Group.GroupBackStyle = PaletteBackStyle.ControlClient;
            this.OkNavigatorDetail.Group.GroupBorderStyle = PaletteBorderStyle.ControlClient;
            this.OkNavigatorDetail.Location = new System.Drawing.Point(10, 0);
            this.OkNavigatorDetail.Name = "OkNavigatorDetail";
            this.OkNavigatorDetail.PageBackStyle = PaletteBackStyle.ControlClient;
            this.OkNavigatorDetail.Pages.AddRange(new KryptonPage[] {
            this.PageDetailZahlungsvorgaenge});
            this.OkNavigatorDetail.Size = new System.Drawing.Size(875, 363);
            this.OkNavigatorDetail.TabIndex = 3;
            this.OkNavigatorDetail.Text = "okNavigator1";
            // 
            // PageDetailZahlungsvorgaenge
            // 
            this.PageDetailZahlungsvorgaenge.Controls.Add(this.DGVDetailZahlungsvorgaenge);
            this.PageDetailZahlungsvorgaenge.MinimumSize = new System.Drawing.Size(50, 50);
            this.PageDetailZahlungsvorgaenge.Name = "PageDetailZahlungsvorgaenge";
            this.PageDetailZahlungsvorgaenge.Padding = new System.Windows.Forms.Padding(0, 15, 0, 0);
            this.PageDetailZahlungsvorgaenge.Size = new System.Drawing.Size(873, 340);
            this.PageDetailZahlungsvorgaenge.Text = "Details";
            this.PageDetailZahlungsvorgaenge.TextDescription = "";
            this.PageDetailZahlungsvorgaenge.TextTitle = "";
            this.PageDetailZahlungsvorgaenge.ToolTipTitle = "Page ToolTip";
            this.PageDetailZahlungsvorgaenge.UniqueName = "42EEE3C54292461542EEE3C542924615";
            this.PageDetailZahlungsvorgaenge.Visible = false;
            // 
            // DGVDetailZahlungsvorgaenge
            // 
            this.DGVDetailZahlungsvorgaenge.AllowUserToAddRows = false;
            this.DGVDetailZahlungsvorgaenge.AllowUserToOrderColumns = true;
            this.DGVDetailZahlungsvorgaenge.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.DGVDetailZahlungsvorgaenge.Dock = System.Windows.Forms.DockStyle.Fill;
            this.DGVDetailZahlungsvorgaenge.DrawInfoNoData = false;
            this.DGVDetailZahlungsvorgaenge.Location = new System.Drawing.Point(0, 15);
            this.DGVDetailZahlungsvorgaenge.Name = "DGVDetailZahlungsvorgaenge";
            this.DGVDetailZahlungsvorgaenge.NonSortableMode = false;
            this.DGVDetailZahlungsvorgaenge.PersistedGlobalSettings = this.okPersistedGlobalSettings1;
            this.DGVDetailZahlungsvorgaenge.RowHeadersWidth = 20;
            this.DGVDetailZahlungsvorgaenge.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            this.DGVDetailZahlungsvorgaenge.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.DGVDetailZahlungsvorgaenge.Size = new System.Drawing.Size(873, 325);
            this.DGVDetailZahlungsvorgaenge.TabIndex = 7;
            // 
            // DGVMainZahlungsvorgaenge
            // 
            this.DGVMainZahlungsvorgaenge.AllowUserToAddRows = false;
            this.DGVMainZahlungsvorgaenge.AllowUserToOrderColumns = true;
            this.DGVMainZahlungsvorgaenge.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.DGVMainZahlungsvorgaenge.DrawInfoNoData = false;
            this.DGVMainZahlungsvorgaenge.Location = new System.Drawing.Point(24, 23);
            this.DGVMainZahlungsvorgaenge.Name = "DGVMainZahlungsvorgaenge";
            this.DGVMainZahlungsvorgaenge.NonSortableMode = false;
            this.DGVMainZahlungsvorgaenge.PersistedGlobalSettings = this.okPersistedGlobalSettings1;
            this.DGVMainZahlungsvorgaenge.RowHeadersWidth = 20;
            this.DGVMainZahlungsvorgaenge.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            this.DGVMainZahlungsvorgaenge.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.DGVMainZahlungsvorgaenge.Size = new System.Drawing.Size(269, 72);
            sortByColumnInfoProviderSetup1.Provider = this.OkButtonSortSplit;
            this.DGVMainZahlungsvorgaenge.SortInfoProviders.Add(sortByColumnInfoProviderSetup1);
            this.DGVMainZahlungsvorgaenge.TabIndex = 6;
            // 
            // PanelFuss
            // 
            this.PanelFuss.Controls.Add(this.GesamtbetragMarkiertLbl);
            this.PanelFuss.Controls.Add(this.GesamtbetragMarkiert);
            this.PanelFuss.Controls.Add(this.GesamtbetragLbl);
            this.PanelFuss.Controls.Add(this.Gesamtbetrag);
            this.PanelFuss.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.PanelFuss.Location = new System.Drawing.Point(0, 204);
            this.PanelFuss.Name = "PanelFuss";
            this.PanelFuss.Size = new System.Drawing.Size(895, 41);
            this.PanelFuss.StateNormal.Color1 = System.Drawing.Color.Gainsboro;
            this.PanelFuss.StateNormal.Color2 = System.Drawing.Color.Silver;
            this.PanelFuss.StateNormal.ColorStyle = PaletteColorStyle.Switch90;
            this.PanelFuss.TabIndex = 7;
            // 
            // GesamtbetragMarkiertLbl
            // 
            this.GesamtbetragMarkiertLbl.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.GesamtbetragMarkiertLbl.BackColor = System.Drawing.Color.Transparent;
            this.GesamtbetragMarkiertLbl.Location = new System.Drawing.Point(238, 12);
            this.GesamtbetragMarkiertLbl.Name = "GesamtbetragMarkiertLbl";
            this.GesamtbetragMarkiertLbl.Size = new System.Drawing.Size(194, 19);
            this.GesamtbetragMarkiertLbl.TabIndex = 135;
            this.GesamtbetragMarkiertLbl.Text = "Summe (markierte Vorgänge):";
            this.GesamtbetragMarkiertLbl.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // GesamtbetragMarkiert
            // 
            this.GesamtbetragMarkiert.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.GesamtbetragMarkiert.Chars_Allowed = "";
            this.GesamtbetragMarkiert.Enabled = false;
            this.GesamtbetragMarkiert.Location = new System.Drawing.Point(438, 11);
            this.GesamtbetragMarkiert.MarkTextOnEnter = true;
            this.GesamtbetragMarkiert.Name = "GesamtbetragMarkiert";
            this.GesamtbetragMarkiert.ProvidedInfo = "";
            this.GesamtbetragMarkiert.Size = new System.Drawing.Size(156, 20);
            this.GesamtbetragMarkiert.TabIndex = 134;
            this.GesamtbetragMarkiert.TabOnEnterKey = true;
            this.GesamtbetragMarkiert.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // GesamtbetragLbl
            // 
            this.GesamtbetragLbl.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.GesamtbetragLbl.BackColor = System.Drawing.Color.Transparent;
            this.GesamtbetragLbl.Location = new System.Drawing.Point(637, 12);
            this.GesamtbetragLbl.Name = "GesamtbetragLbl";
            this.GesamtbetragLbl.Size = new System.Drawing.Size(95, 19);
            this.GesamtbetragLbl.TabIndex = 133;
            this.GesamtbetragLbl.Text = "Summe:";
            this.GesamtbetragLbl.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // Gesamtbetrag
            // 
            this.Gesamtbetrag.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.Gesamtbetrag.Chars_Allowed = "";
            this.Gesamtbetrag.Enabled = false;
            this.Gesamtbetrag.Location = new System.Drawing.Point(738, 11);
            this.Gesamtbetrag.MarkTextOnEnter = true;
            this.Gesamtbetrag.Name = "Gesamtbetrag";
            this.Gesamtbetrag.ProvidedInfo = "";
            this.Gesamtbetrag.Size = new System.Drawing.Size(156, 20);
            this.Gesamtbetrag.TabIndex = 132;
            this.Gesamtbetrag.TabOnEnterKey = true;
            this.Gesamtbetrag.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // Zahlungsverkehr
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.ClientSize = new System.Drawing.Size(1016, 734);
            this.Name = "Zahlungsverkehr";
            this.Text = "WinOffice pro 5.2  -  Mandant: ";
            this.OkSplitContainerMasterDetail.Panel1.ResumeLayout(false);
            this.OkSplitContainerMasterDetail.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.OkSplitContainerMasterDetail)).EndInit();
            this.OkSplitContainerMasterDetail.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.OkNavigatorContent)).EndInit();
            this.OkNavigatorContent.ResumeLayout(false);
            this.OkHeaderGroupMain.Panel.ResumeLayout(false);
            this.OkHeaderGroupMain.Panel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.OkHeaderGroupMain)).EndInit();
            this.OkHeaderGroupMain.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.OkPanelButtonBar)).EndInit();
            this.OkPanelButtonBar.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.OkNavigatorDetail)).EndInit();
            this.OkNavigatorDetail.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.PageDetailZahlungsvorgaenge)).EndInit();
            this.PageDetailZahlungsvorgaenge.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.DGVDetailZahlungsvorgaenge)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.DGVMainZahlungsvorgaenge)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.PanelFuss)).EndInit();
            this.PanelFuss.ResumeLayout(false);
            this.PanelFuss.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion

        /// <summary>
        /// This override only forwards to the base and adds no behaviour.
        /// </summary>
        protected override void OnContextInformation(object sender, OKInfoEventArgs e)
        {
            base.OnContextInformation(sender, e);
        }

        protected override bool FinishInitDefault(string DataSetKey, bool IsDataSetOnDemand)
        {
            // The base call runs first. The handlers below attach to whatever DataSource the
            // master grid holds after it, and nothing is attached when that source is null.
            bool retVal = base.FinishInitDefault(DataSetKey, IsDataSetOnDemand);

            // Event Handler
            if (DataSetKey == DataSetKey_Zahlungsvorgaenge && DGVMainZahlungsvorgaenge.DataSource != null)
            {
                // Removing before adding keeps exactly one subscription when FinishInitDefault
                // runs again for the same key. Removal with a fresh delegate works because
                // delegates compare equal on target and method.
                DGVMainZahlungsvorgaenge.DataSource.ListChanged -= new ListChangedEventHandler(CalculateAllRowsSum);
                DGVMainZahlungsvorgaenge.DataSource.ListChanged += new ListChangedEventHandler(CalculateAllRowsSum);

                // SelectionChanged belongs to the grid rather than to the data source. It is still
                // removed first, so a repeated call leaves exactly one subscription.
                DGVMainZahlungsvorgaenge.SelectionChanged -= CalculateSelectedRowSum;
                DGVMainZahlungsvorgaenge.SelectionChanged += CalculateSelectedRowSum;

                // Every change of the current master row recomputes the detail Netto values
                // through this handler.
                DGVMainZahlungsvorgaenge.DataSource.CurrentItemChanged -= CalculateVScheckNetto;
                DGVMainZahlungsvorgaenge.DataSource.CurrentItemChanged += CalculateVScheckNetto;
            }

            return retVal;
        }
        protected override bool UnbindForReninitialization(string DataSetKey)
        {
            // Event Handler
            if (DataSetKey == DataSetKey_Zahlungsvorgaenge && DGVMainZahlungsvorgaenge.DataSource != null)
            {
                // Detaches the same three handlers FinishInitDefault attached, so a rebind does
                // not leave handlers on the old data source.
                DGVMainZahlungsvorgaenge.DataSource.ListChanged -= new ListChangedEventHandler(CalculateAllRowsSum);

                DGVMainZahlungsvorgaenge.SelectionChanged -= CalculateSelectedRowSum;

                DGVMainZahlungsvorgaenge.DataSource.CurrentItemChanged -= CalculateVScheckNetto;
            }

            // The base runs only after the handlers are detached, while DataSource still refers to
            // the source they were attached to.
            return base.UnbindForReninitialization(DataSetKey);
        }

        private void CalculateSelectedRowSum(object sender, EventArgs e)
        {
            // The table behind the binding source is resolved on every call, so the sum follows a
            // rebound data set. "Betrag" is located through DataColumnParser rather than by a
            // fixed column object.
            DataTable DT = DataTableInBindingSourceTools.GetAttachedDataTable(DGVMainZahlungsvorgaenge.DataSource);
            DataColumn BetragDC = DataColumnParser.FindColumn("Betrag", DT);

            // The marked rows' "Betrag" values are summed as decimal and shown in the amount
            // format from the global settings.
            GesamtbetragMarkiert.Text = GUIHelpers.CaluculateColumnSum_SelectedRows<decimal>(DGVMainZahlungsvorgaenge, BetragDC, true).ToString((string)okPersistedGlobalSettings1.Settings[SettingsManager.GlobalSetting.BetragsDarstellungsformat]);
        }
        /// <summary>
        /// A ListChanged event fires on added, removed and changed rows. Both footer sums are
        /// therefore refreshed from this single handler.
        /// </summary>
        private void CalculateAllRowsSum(object sender, ListChangedEventArgs e)
        {
            // Recomputes the marked-row sum as well, because a list change can alter the amounts
            // of marked rows.
            CalculateSelectedRowSum(sender, e);

            DataTable DT = DataTableInBindingSourceTools.GetAttachedDataTable(DGVMainZahlungsvorgaenge.DataSource);
            DataColumn BetragDC = DataColumnParser.FindColumn("Betrag", DT);

            // The total is computed over the grid's rows rather than the marked ones, and it uses
            // the same decimal type and display format as the marked sum.
            Gesamtbetrag.Text = GUIHelpers.CalculateColumnSum<decimal>(DGVMainZahlungsvorgaenge, BetragDC, true).ToString((string)okPersistedGlobalSettings1.Settings[SettingsManager.GlobalSetting.BetragsDarstellungsformat]);
        }

        #region PreSelection
        /// <summary>
        /// The preselect bar's PreselectChanged and ApplyPreselect events both end here. Choosing a
        /// new entry and re-applying the current one both rebuild the filtered data set manager and
        /// reload.
        /// </summary>
        private void OkPreselectBarMaster_ApplyPreselect(object sender, EventArgs e)
        {
            InitFilteredDataSetManager();
        }
        #endregion

        #region TabPage-Methods
        private void OkNavigatorContent_Selecting(object sender, KryptonPageCancelEventArgs e)
        {
            // Rights are checked only once Initialize has finished, so the start page can be
            // selected during setup without a rights prompt.
            if (HasInitialized)
            {
                // Abbrechen, falls keine Berechtigung vorhanden
                if (e.Item.Name == PageName_EigenUeberweisung && !GUIHelpers.HasUserRight(StandardScopes.DebitorAccounting, UserAccessRights.Right.Finance_Overhaul_Allow, true))
                {
                    // Setting Cancel keeps the previous tab selected. Returning early also skips
                    // the header and command update, so the commands stay as they were for that
                    // tab.
                    e.Cancel = true;
                    return;
                }
                else if (e.Item.Name != PageName_EigenUeberweisung && !GUIHelpers.HasUserRight(StandardScopes.CreditorAccouting, UserAccessRights.Right.Finance_Overhaul_Allow, true))
                {
                    // Every tab other than Eigenüberweisung, the SEPA own-transfer tab included,
                    // needs the creditor Allow right to be entered.
                    e.Cancel = true;
                    return;
                }
            }

            (DGVMainZahlungsvorgaenge.SortInfoProviders[0] as KitContextMenuProviderBase.ContextMenuProviderSetup).HeaderText = e.Item.Name;
            // Commands are set here for the tab being entered, before the navigator completes the
            // change.
            SetCmdsInAddictionToTabPageContext(e.Item.Name);
        }
        private void OkNavigatorContent_SelectedPageChanged(object sender, EventArgs e)
        {
            if (OkNavigatorContent.SelectedPage != null)
            {
                // Also runs after a page change that did not pass through Selecting, so command
                // states match the visible tab.
                SetCmdsInAddictionToTabPageContext(OkNavigatorContent.SelectedPage.Name);
            }
        }

        /// <summary>
        /// Only a placeholder heading goes in on focus. The real items are built when the menu
        /// drops down.
        /// </summary>
        private void OkButtonNewSplit_GotFocus(object sender, EventArgs e)
        {
            OkButtonNewSplit.KitContextMenuItems.Items.Clear();
            OkButtonNewSplit.KitContextMenuItems.Items.Add(CMCHelper.CreateMenuHeading("creating..."));
        }

        private void OkButtonNewSplit_DropDown(object sender, ContextPositionMenuArgs e)
        {
            // The New menu is rebuilt from the selected tab's name on each drop-down, so its items
            // match the tab that is current when the menu opens.
            CreateContextMenuItems(OkNavigatorContent.SelectedPage.Name);
        }

        /// <summary>
        /// Own-transfer tabs enable all commands only with the debitor Full right. Every other tab,
        /// unknown names included, enables delete with the creditor Full right and the remaining
        /// commands with the creditor Edit right.
        /// </summary>
        private void SetCmdsInAddictionToTabPageContext(string mainPageName)
        {
            // Layout of the detail navigator is suspended while the commands toggle, and the
            // finally block resumes it even if a rights lookup throws.
            OkNavigatorDetail.SuspendLayout();
            try
            {
                switch (mainPageName)
                {
                    case PageName_SEPA_EigenUeberweisung:
                    case PageName_EigenUeberweisung:
                        // On the own-transfer tabs, one debitor right decides all five commands
                        // together, print included.
                        if (UserAccessRights.HasUserRight(StandardScopes.DebitorAccounting, UserAccessRights.Right.Finance_Overhaul_Full))
                        {
                            CmdNewSplit.Enabled = true;
                            CmdNewAsCopy.Enabled = true;
                            CmdEdit.Enabled = true;
                            CmdDelete.Enabled = true;

                            CmdPrintSplit.Enabled = true;
                        }
                        else
                        {
                            CmdNewSplit.Enabled = false;
                            CmdNewAsCopy.Enabled = false;
                            CmdEdit.Enabled = false;
                            CmdDelete.Enabled = false;

                            CmdPrintSplit.Enabled = false;
                        }
                        break;
                    // The listed creditor tabs fall into the default branch, so any page name not
                    // covered by the first group gets the creditor rules.
                    case PageName_SEPA_Ueberweisung:
                    case PageName_Ueberweisung:
                    case PageName_Verrechnungsscheck:
                    case PageName_Scheckeinreicher:
                    case PageName_Nachnahme:
                    default:
                        // Delete and the other four commands are decided by separate rights. A
                        // user can therefore have delete enabled while new, copy, edit and print
                        // are disabled, or the reverse.
                        if (UserAccessRights.HasUserRight(StandardScopes.CreditorAccouting, UserAccessRights.Right.Finance_Overhaul_Full))
                        {
                            CmdDelete.Enabled = true;
                        }
                        else
                        {
                            CmdDelete.Enabled = false;
                        }

                        if (UserAccessRights.HasUserRight(StandardScopes.CreditorAccouting, UserAccessRights.Right.Finance_Overhaul_Edit))
                        {
                            CmdNewSplit.Enabled = true;
                            CmdNewAsCopy.Enabled = true;
                            CmdEdit.Enabled = true;

                            CmdPrintSplit.Enabled = true;
                        }
                        else
                        {
                            CmdNewSplit.Enabled = false;
                            CmdNewAsCopy.Enabled = false;
                            CmdEdit.Enabled = false;

                            CmdPrintSplit.Enabled = false;
                        }
                        break;
                }
            }
            finally
            {
                OkNavigatorDetail.ResumeLayout();
            }
        }
        #endregion

        #region MenusOverride

        protected override void AfterAktionenItem(int Index)
        {
            // The copy command is inserted after the actions item with index 2, before the base
            // adds the items that follow.
            if (Index == 2)
            {
                // CreateMenuItem places CmdNewAsCopy in the Aktionen menu, so the copy command is
                // reachable there as well as through the New split button.
                AktionenMenu.DropDownItems.Add(CreateMenuItem(CmdNewAsCopy, "Aktionen"));
            }
            base.AfterAktionenItem(Index);
        }

        #endregion
        #region Navigation

        protected override void InitializeNavigation()
        {
            // The "Grundeinstellung" configuration shows only OK and Cancel in place of the full
            // button bar.
            if (ConfigIdP == "Grundeinstellung")
            {
                // OK and Cancel take tab positions 0 and 1, and the method returns without setting
                // up the full bar.
                InitializeNavigation(OkPanelButtonBar, OkButtonOK, OkButtonCancel);
                OkButtonOK.TabIndex = 0;
                OkButtonCancel.TabIndex = 1;
                return;
            }
            else
            {
                InitializeNavigation(OkPanelButtonBar, OkButtonClose,
                  null,
                  null,
                  null,
                  OkButtonNewSplit,
                  OkButtonEdit, OkButtonDelete,
                  null,
                  OkButtonPrintSplit,
                  null,
                  OkButtonSortSplit, OkButtonFilterSplit);

                // The tab order follows the visible order of the buttons passed above, starting
                // with Close at 0 and ending with Filter at 6.
                OkButtonClose.TabIndex = 0;
                OkButtonNewSplit.TabIndex = 1;
                OkButtonEdit.TabIndex = 2;
                OkButtonDelete.TabIndex = 3;
                OkButtonPrintSplit.TabIndex = 4;
                OkButtonSortSplit.TabIndex = 5;
                OkButtonFilterSplit.TabIndex = 6;
            }
        }
        #endregion
        #region Initialize

        protected override void Initialize()
        {
            // An unknown ConfigIdF, and the SEPA transfer itself, start on the SEPA transfer tab.
            switch (ConfigIdF)
            {
                case PageName_SEPA_EigenUeberweisung:
                    // Each known ConfigIdF maps to the tab of the same name. For example,
                    // "Nachnahme" makes the Nachnahme tab the first one shown.
                    StartPageMaster = PageName_SEPA_EigenUeberweisung;
                    break;
                case PageName_Ueberweisung:
                    StartPageMaster = PageName_Ueberweisung;
                    break;
                case PageName_EigenUeberweisung:
                    StartPageMaster = PageName_EigenUeberweisung;
                    break;
                case PageName_Verrechnungsscheck:
                    StartPageMaster = PageName_Verrechnungsscheck;
                    break;
                case PageName_Scheckeinreicher:
                    StartPageMaster = PageName_Scheckeinreicher;
                    break;
                case PageName_Nachnahme:
                    StartPageMaster = PageName_Nachnahme;
                    break;
                default:
                    StartPageMaster = PageName_SEPA_Ueberweisung;
                    break;
            }

            // Preselection
            OKPreselectBar.Preselection Preselections_Zah_Last7 = new OKPreselectBar.Preselection("Za.-Vorgänge der letzten 7 Tage");
            // Each preselection carries a where condition keyed by the data set key.
            // GetDataSetLoaderInfos later looks up the active one's condition through that same
            // key.
            Preselections_Zah_Last7.WhereConditions.Add(DataSetKey_Zahlungsvorgaenge, LastSevenDaysZaVorgaenge);

            OKPreselectBar.Preselection Preselections_Zah_Quarter = new OKPreselectBar.Preselection("Za.-Vorgänge aus diesem Quartal");
            Preselections_Zah_Quarter.WhereConditions.Add(DataSetKey_Zahlungsvorgaenge, ThisQuarterYearZaVorgaenge);

            OKPreselectBar.Preselection Preselections_Zah_Halfyear = new OKPreselectBar.Preselection("Za.-Vorgänge aus diesem Halbjahr");
            Preselections_Zah_Halfyear.WhereConditions.Add(DataSetKey_Zahlungsvorgaenge, ThisHalfYearZaVorgaenge);

            OKPreselectBar.Preselection Preselections_Zah_Year = new OKPreselectBar.Preselection("Za.-Vorgänge aus diesem Jahr");
            Preselections_Zah_Year.WhereConditions.Add(DataSetKey_Zahlungsvorgaenge, ThisYearZaVorgaenge);

            OKPreselectBar.Preselection Preselections_Zah_Last_Year = new OKPreselectBar.Preselection("Za.-Vorgänge aus dem letzten Jahr");
            Preselections_Zah_Last_Year.WhereConditions.Add(DataSetKey_Zahlungsvorgaenge, LastYearZaVorgaenge);

            OKPreselectBar.Preselection Preselections_Zah_Before_Last_Year = new OKPreselectBar.Preselection("Za.-Vorgänge vor dem letzten Jahr");
            Preselections_Zah_Before_Last_Year.WhereConditions.Add(DataSetKey_Zahlungsvorgaenge, BeforeLastYearZaVorgaenge);

            OKPreselectBar.Preselection Preselections_Zah_none = new OKPreselectBar.Preselection("Keine Zahlungsvorgänge");
            Preselections_Zah_none.WhereConditions.Add(DataSetKey_Zahlungsvorgaenge, NoZaVorgaenge);

            // "Alle Zahlungsvorgänge" comes first and has no where condition, so it filters by tab
            // type only. The date ranges follow after "Keine Zahlungsvorgänge".
            OkPreselectBarMaster.SessionState = new OKPreselectBar.SessionInfo(0,
              new OKPreselectBar.Preselection[] { new OKPreselectBar.Preselection("Alle Zahlungsvorgänge"),
              Preselections_Zah_none,

              Preselections_Zah_Last7,
              Preselections_Zah_Quarter,
              Preselections_Zah_Halfyear,
              Preselections_Zah_Year,
              Preselections_Zah_Last_Year,
              Preselections_Zah_Before_Last_Year }
              );

            // The returned master mapping is passed to the detail binding, so the detail grid is
            // set up relative to the master grid's binding.
            var MasterBindingMapping = Add_DataSetBinding(DataSetKey_Zahlungsvorgaenge, DataSet_ZahlungsvorgaengeMain
              , DGVMainZahlungsvorgaenge);

            Add_DataSetBinding(DataSetKey_Zahlungsvorgaenge, DataSet_ZahlungsverkehrVorgangDetails
              , MasterBindingMapping
              , DGVDetailZahlungsvorgaenge);

            // All seven pages share the same grids and detail page. Each differs only in the type
            // filter of its PageSource.
            IComponent[] DetailPageControls =
                {
                    DGVMainZahlungsvorgaenge, 
                    DGVDetailZahlungsvorgaenge, 
                    PageDetailZahlungsvorgaenge
                };

            // Example: a type value of 3 gives "[_ZahlungsverkehrVorgangTyp_FixedChoiceID] = 3".
            Add_PageDefinition(PageName_SEPA_Ueberweisung,
              new PageSource[] { new PageSource(DataSetKey_Zahlungsvorgaenge, string.Format(PageConditionFormat, (int)ZahlungsverkehrVorgangTyp.SEPA_Ueberweisung)) },
              DetailPageControls);

            Add_PageDefinition(PageName_Ueberweisung,
              new PageSource[] { new PageSource(DataSetKey_Zahlungsvorgaenge, string.Format(PageConditionFormat, (int)ZahlungsverkehrVorgangTyp.Ueberweisung)) },
              DetailPageControls);

            // The SEPA own-transfer tab filters by the SEPA_ErsteEigenUeberweisung type, and the
            // own-transfer tab below filters by ErsteEigenUeberweisung.
            Add_PageDefinition(PageName_SEPA_EigenUeberweisung,
              new PageSource[] { new PageSource(DataSetKey_Zahlungsvorgaenge, string.Format(PageConditionFormat, (int)ZahlungsverkehrVorgangTyp.SEPA_ErsteEigenUeberweisung)) },
              DetailPageControls);

            Add_PageDefinition(PageName_EigenUeberweisung,
              new PageSource[] { new PageSource(DataSetKey_Zahlungsvorgaenge, string.Format(PageConditionFormat, (int)ZahlungsverkehrVorgangTyp.ErsteEigenUeberweisung)) },
              DetailPageControls);

            Add_PageDefinition(PageName_Verrechnungsscheck,
              new PageSource[] { new PageSource(DataSetKey_Zahlungsvorgaenge, string.Format(PageConditionFormat, (int)ZahlungsverkehrVorgangTyp.Verrechnungsscheck)) },
              DetailPageControls);

            Add_PageDefinition(PageName_Scheckeinreicher,
              new PageSource[] { new PageSource(DataSetKey_Zahlungsvorgaenge, string.Format(PageConditionFormat, (int)ZahlungsverkehrVorgangTyp.Scheckeinreicher)) },
              DetailPageControls);

            Add_PageDefinition(PageName_Nachnahme,
              new PageSource[] { new PageSource(DataSetKey_Zahlungsvorgaenge, string.Format(PageConditionFormat, (int)ZahlungsverkehrVorgangTyp.Nachnahme)) },
              DetailPageControls);

            // HasInitialized is set only after base.Initialize, so page selections made inside the
            // base setup skip the rights check.
            base.Initialize();
            // Setting the flag after the base call means only tab changes made by the user or by
            // later code face the rights checks.
            HasInitialized = true;
        }

        protected override void FinishInitDefault_PostBinding(string DataSetKey, Dictionary<string, BindingSourceToDataGridMapping> Mappings)
        {
            base.FinishInitDefault_PostBinding(DataSetKey, Mappings);

            // With data, focus goes to the search box. Without data, it goes to the close button.
            // Each is focused only if it can take focus.
            if (DataTableInBindingSourceTools.DataAvailable(DGVMainZahlungsvorgaenge.DataSource))
            {
                if (OkSearchBarMaster.TextBoxSearch.CanFocus)
                {
                    OkSearchBarMaster.TextBoxSearch.Focus();
                }
            }
            else if (OkButtonClose.CanFocus)
            {
                OkButtonClose.Focus();
            }
        }

        protected override KryptonPage GetFinishInitPage(string ConfigId, ref bool FoundPage)
        {
            // When a page is already active, as on a reinitialisation, it is kept instead of
            // returning to the start page.
            if (ActualPage == null)
            {
                SetCmdsInAddictionToTabPageContext(StartPageMaster);   // Aufruf muss hier für ActualPage vor base.GetFinishInitPage wegen commands geschehen 
                // The ConfigId argument is not used. The start page chosen in Initialize is passed
                // to the base instead.
                return base.GetFinishInitPage(StartPageMaster, ref FoundPage);
            }
            else
            {
                return ActualPage;
            }
        }

        protected override DataSetLoaderInfos GetDataSetLoaderInfos(string DataSetKey)
        {
            DataSetLoaderInfos RetVal = base.GetDataSetLoaderInfos(DataSetKey);
            switch (DataSetKey)
            {
                case DataSetKey_Zahlungsvorgaenge:
                    // The attach callback lets the loader obtain the binding sources, the search
                    // session and the filter drop-down for the loaded tables.
                    RetVal.AttachServices = DataSet_AttachServices;
                    // The Zahlungsvorgänge data loads on demand. Any other key throws, because
                    // this window defines no other data set.
                    RetVal.Mode = DataSetLoaderMode.RefreshService;
                    break;
                default:
                    // The message shows only the unknown key. The first format argument is not
                    // referenced by the format string.
                    throw new Exception(string.Format("Keine Definitionen für DataSetKey: {1}"
                      , Environment.NewLine
                      , DataSetKey)
                      );
            }
            // The current preselection becomes the load filter. Changing it calls
            // InitFilteredDataSetManager, which reloads with the new condition.
            RetVal.WhereCondition = OkPreselectBarMaster[DataSetKey];

            return RetVal;
        }

        protected override void GetDataSetAccessStrings(string DataSetKey, out string DataSetURL, out string FilterConfigName)
        {
            // Example: "{CompanyId}.{PluginId}_Zahlungsvorgänge". The same name is passed on to
            // build the data set URI.
            FilterConfigName = string.Format("{0}.{1}_{2}", PluginInit.CompanyId, PluginInit.PluginId, DataSetKey);

            // The same filter configuration name, plus the plugin info, selects the web-service
            // address from which the data set is loaded.
            DataSetURL = OfficeKitHelpers.GetDataSetURI(OfficeKitHelpers.DataSetTarget.WebService,
              ((IPluginHelperHandling)this).GetPluginInfo(),
              FilterConfigName,
              "Allgemein");
        }

        /// <summary>
        /// Sources and Searches are filled by table index, in step with Data.Tables. A table is
        /// matched by its own name or, failing that, by the first parent relation whose name has a
        /// binding. This is how the detail table is found through
        /// DataSet_ZahlungsverkehrVorgangDetails.
        /// </summary>
        private void DataSet_AttachServices(string DataSetKey, DataSet Data
          , OKBindingSource[] Sources, ISearchFilter[] Searches
          , out DataTable[] TablesForChangeService, out FilteredDataSetManager.FilterableObjectInfo[] ObjectsWithFilterDropDown)

        {
            // These lists collect the outputs during the loop and become arrays only at the end,
            // because their lengths are not known in advance.
            List<DataTable> TablesToReturn = new List<DataTable>();
            List<FilteredDataSetManager.FilterableObjectInfo> ObjectsWithFilterDropDownList = new List<FilteredDataSetManager.FilterableObjectInfo>();

            for (int i = 0; i < Data.Tables.Count; i++)
            {
                DataTable DT = Data.Tables[i];
                BindingSourceToDataGridMapping Mapping = GetBinding(DataSetKey, DT.TableName);
                // The loop over relations stops at the first relation that has a binding, and it
                // does not run at all when the table name itself matched.
                for (int j = 0; j < DT.ParentRelations.Count && Mapping == null; j++) Mapping = GetBinding(DataSetKey, DT.ParentRelations[j].RelationName);

                if (Mapping != null)
                {
                    // Sources is indexed in step with Data.Tables, so slot i always holds the
                    // binding source of table i.
                    Sources[i] = Mapping.BindToData(Data);
                    // Only the table at index 0 gets the search session and the filter drop-down,
                    // so the master table must come first in the data set.
                    if (i == 0)
                    {
                        Searches[i] = OkSearchBarMaster.CreateSession();
                        // The filter drop-down is reachable through two menus: the first menu
                        // access of the grid's context menu and the first one of the filter split
                        // button.
                        KitContextMenuProviderBase.MenuAccess[] MenuAccesses =
                        {
                              ((IKitContextMenuProvider)Mapping.Grid).KitContextMenu.AvailableMenuAccesses[0],
                              ((IKitContextMenuProvider)OkButtonFilterSplit).KitContextMenu.AvailableMenuAccesses[0]
                        };

                        // Description stays null for any key other than the Zahlungsvorgänge key.
                        // GetDataSetLoaderInfos already rejects such keys before loading.
                        string Description = null;
                        switch (DataSetKey)
                        {
                            case DataSetKey_Zahlungsvorgaenge:
                                Description = "Zahlungsvorgänge filtern";
                                break;
                        }

                        ObjectsWithFilterDropDownList.Add(new FilteredDataSetManager.FilterableObjectInfo(DataSetKey
                          , Description
                          , MenuAccesses
                          , DT));
                    }

                    // Tables without a binding are left out of the change service, and their
                    // Sources slot stays unset.
                    TablesToReturn.Add(DT);
                }
            }

            // TablesForChangeService holds only the bound tables, in table order.
            // ObjectsWithFilterDropDown holds at most one entry, for table 0.
            TablesForChangeService = TablesToReturn.ToArray();
            ObjectsWithFilterDropDown = ObjectsWithFilterDropDownList.ToArray();
        }

        protected override void FinishInitDefault_PreBinding(string DataSetKey, Dictionary<string, BindingSourceToDataGridMapping> Mappings)
        {
            // The Netto column is added before base binding so that the detail grid already sees
            // it. FindColumn is then expected to find "_vcy_Netto" under "Netto", as
            // CalculateVScheckNetto relies on.
            DataSet DataSetZah = GetDataSet(DataSetKey_Zahlungsvorgaenge);
            // The detail table is looked up by the name of its table type, not through the
            // relation name used for the binding.
            DataTable DetailTable = DataSetZah.Tables[new TZahlungsverkehrVorgangDetail().Name];

            DataColumn NettoColumn = DataColumnParser.FindColumn("Netto", DetailTable);
            if (NettoColumn == null)
            {
                // The column is added only when no column answers to "Netto". A repeated
                // PreBinding therefore does not add it twice.
                DetailTable.Columns.Add("_vcy_Netto", typeof(decimal));
            }

            // The base binding runs after the column exists, so the detail grid is built with the
            // Netto column in place.
            base.FinishInitDefault_PreBinding(DataSetKey, Mappings);
        }

        /// <summary>
        /// Only the literal key "DataSet braucht Db-Update" reaches the base update. Every other
        /// key, DataSetKey_Zahlungsvorgaenge included, returns true without calling it.
        /// </summary>
        protected override bool UpdateDataSet(string DataSetKey, RefreshType RefreshType)
        {
            switch (DataSetKey)
            {
                case "DataSet braucht Db-Update":
                    break;
                default:
                    return true;
            }

            return base.UpdateDataSet(DataSetKey, RefreshType);
        }
        #endregion

        #region Common Plugin Commands

        private void DGVMainZahlungsvorgaenge_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            // RowIndex -1 is the column header row, so a double-click on a header does not open an
            // edit.
            if (e.RowIndex != -1)
            {
                // Going through CmdEdit.PerformExecute applies the same rights and tab checks as
                // the toolbar edit button.
                CmdEdit.PerformExecute();
            }
        }

        protected override void CmdNewEditRemote_FromGrid(object sender, EventArgs e)
        {
            Boolean isRightPresent = true;
            // Uses the same rule as SetCmdsInAddictionToTabPageContext: debitor Full on the
            // own-transfer tab, creditor Edit everywhere else.
            if (OkNavigatorContent.SelectedPage.Name == PageName_EigenUeberweisung)
            {
                isRightPresent = GUIHelpers.HasUserRight(StandardScopes.DebitorAccounting, UserAccessRights.Right.Finance_Overhaul_Full, true);
            }
            else
            {
                isRightPresent = GUIHelpers.HasUserRight(StandardScopes.CreditorAccouting, UserAccessRights.Right.Finance_Overhaul_Edit, true);
            }

            // Nothing opens when the right is missing or another modal plugin is already open.
            if (isRightPresent && !ModalPluginOpened)
            {
                // These defaults apply when the sender is neither a context menu item nor a
                // command, and they lead to a new entry from a template.
                Wo5MainWindow.CallMode Mode = Wo5MainWindow.CallMode.EmptyNew_NoResult;
                Wo5MainWindow.CallType Type = Wo5MainWindow.CallType.NewWithSettings;
                string ConfigID = string.Empty;
                string OKNavigatorPageName = string.Empty;

                // A context menu item carries its CallType in Tag. Any OKCommand other than the
                // new and copy commands is treated as edit. Any other sender keeps New.
                if (sender is KryptonContextMenuItem)
                {
                    // A context menu item's Tag is cast directly to a CallType, so the menu
                    // builder must store a CallType there.
                    Type = (Wo5MainWindow.CallType)((sender as KryptonContextMenuItem).Tag);
                }
                else if (sender is OKCommand)
                {
                    if (sender == this.CmdNewSplit) Type = Wo5MainWindow.CallType.NewWithSettings;
                    else if (sender == this.CmdNewAsCopy) Type = Wo5MainWindow.CallType.NewAsCopy;
                    else Type = Wo5MainWindow.CallType.Edit;
                }

                // The page name is copied only for known tabs. An unknown tab shows an error and
                // opens nothing.
                switch (ActualPageName)
                {
                    case PageName_SEPA_Ueberweisung:
                        OKNavigatorPageName = PageName_SEPA_Ueberweisung;
                        break;
                    case PageName_Ueberweisung:
                        OKNavigatorPageName = PageName_Ueberweisung;
                        break;
                    case PageName_SEPA_EigenUeberweisung:
                        OKNavigatorPageName = PageName_SEPA_EigenUeberweisung;
                        break;
                    case PageName_EigenUeberweisung:
                        OKNavigatorPageName = PageName_EigenUeberweisung;
                        break;
                    case PageName_Verrechnungsscheck:
                        OKNavigatorPageName = PageName_Verrechnungsscheck;
                        break;
                    case PageName_Scheckeinreicher:
                        OKNavigatorPageName = PageName_Scheckeinreicher;
                        break;
                    case PageName_Nachnahme:
                        OKNavigatorPageName = PageName_Nachnahme;
                        break;
                    default:
                        MessageBox.Show("Es konnte kein Zahlungsvorgangs-Typ zu dem ausgewählten Datensatz gefunden werden", "Fehler", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                }


                // Any CallType other than new, copy or edit returns here without opening a plugin.
                switch (Type)
                {
                    case Wo5MainWindow.CallType.NewWithSettings:
                        // Example: "KIT.ZahlungsVorgangDiskret.NeuVonTemplate+Überweisung" for a
                        // new entry on the transfer tab.
                        ConfigID = string.Format(CreationIdFormat, CompanyID_PluginID_ZahlungsVorgangDiskret, "NeuVonTemplate", "+", OKNavigatorPageName);
                        Mode = Wo5MainWindow.CallMode.TemplateNew_ResultingId;
                        break;
                    case Wo5MainWindow.CallType.NewAsCopy:
                        // Example: "KIT.ZahlungsVorgangDiskret.NeuAlsKopie+Nachnahme" copies the
                        // current entry on the Nachnahme tab.
                        ConfigID = string.Format(CreationIdFormat, CompanyID_PluginID_ZahlungsVorgangDiskret, "NeuAlsKopie", "+", OKNavigatorPageName);
                        Mode = Wo5MainWindow.CallMode.FromExistingNew_ResultingId;
                        break;
                    case Wo5MainWindow.CallType.Edit:
                        // Example: "KIT.ZahlungsVorgangDiskret.Bearbeiten+Eigenüberweisung" edits
                        // the current entry on the own-transfer tab. This call mode returns no new
                        // key.
                        ConfigID = string.Format(CreationIdFormat, CompanyID_PluginID_ZahlungsVorgangDiskret, "Bearbeiten", "+", OKNavigatorPageName);
                        Mode = Wo5MainWindow.CallMode.Edit_NoResult;
                        break;
                    default:
                        return;
                }

                int KeyValue = 0;
                DataTableInBindingSourceTools.CurrentRowSelector CRRowSelector = null;
                // The row selector exists only for new and copy, so the created row can be
                // selected afterwards. An edit leaves the current row where it is.
                if (Mode != Wo5MainWindow.CallMode.Edit_NoResult)
                {
                    CRRowSelector = new DataTableInBindingSourceTools.CurrentRowSelector(DGVMainZahlungsvorgaenge, PrimaryKey_Zahlungsvorgaenge);
                }

                // The generic call opens the plugin for the grid's current row and returns the key
                // that the plugin reports.
                KeyValue = CmdNewEditRemote_FromGrid<TZahlungsverkehrVorgang>(DGVMainZahlungsvorgaenge, ConfigID, Mode, CRRowSelector);

                // A key above zero means the called plugin returned a stored row. Zero or less
                // leaves the grid untouched.
                if (KeyValue > 0)
                {
                    if (Mode != Wo5MainWindow.CallMode.Edit_NoResult)
                    {
                        // CRRowSelector is never null here, because it is created exactly when
                        // Mode is not Edit_NoResult.
                        CRRowSelector.SelectCurrentRowByKey(KeyValue);
                    }
                    // The detail data is always reloaded after a stored result, so the detail grid
                    // shows the new or changed row's lines.
                    UpdateOnDemandDetailDataHandler(TriggerTyp.CurrentItemChanged, RefreshData.Always, string.Empty);
                }
            }
        }

        private void DGVMainZahlungsvorgaenge_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Delete)
            {
                // Called with a null sender. CmdDelete_Execute reads only the selected page and
                // grid, not the sender.
                CmdDelete_Execute(null, null);
            }
        }


        protected override void CmdDelete_Execute(object sender, EventArgs e)
        {
            // Without data in the master grid, delete does nothing and shows no message.
            if (DataTableInBindingSourceTools.DataAvailable(DGVMainZahlungsvorgaenge.DataSource))
            {
                Boolean isRightPresent = true;
                if (OkNavigatorContent.SelectedPage.Name == PageName_EigenUeberweisung)
                {
                    // Deleting needs the Full right in both scopes, whereas editing on the
                    // creditor tabs needs only Edit.
                    isRightPresent = GUIHelpers.HasUserRight(StandardScopes.DebitorAccounting, UserAccessRights.Right.Finance_Overhaul_Full, true);
                }
                else
                {
                    isRightPresent = GUIHelpers.HasUserRight(StandardScopes.CreditorAccouting, UserAccessRights.Right.Finance_Overhaul_Full, true);
                }

                switch (OkNavigatorContent.SelectedPage.Name)
                {
                    case PageName_SEPA_Ueberweisung:
                    case PageName_Ueberweisung:
                    case PageName_SEPA_EigenUeberweisung:
                    case PageName_EigenUeberweisung:
                    case PageName_Verrechnungsscheck:
                    case PageName_Scheckeinreicher:
                    case PageName_Nachnahme:
                        // Only the seven known tabs can delete. The right and the user's
                        // confirmation must both hold before any row is touched.
                        if (isRightPresent && ConfirmDeletion(DGVMainZahlungsvorgaenge, false))
                        {
                            // InsideDbUpdate names the data set under update while the rows are
                            // deleted. The finally block clears it even if the delete throws.
                            lock (InsideDbUpdateLock)
                            {
                                InsideDbUpdate = DataSetKey_Zahlungsvorgaenge;
                                bool Success;
                                // Painting is suspended so the grid does not redraw for each
                                // removed row. ResumePaint in finally restores it on every path.
                                DGVMainZahlungsvorgaenge.SuspendPaint();
                                try
                                {
                                    Cursor.Current = Cursors.WaitCursor;
                                    // The rows come from the same helper that printing uses, here
                                    // with false for the marked rows. They are deleted through the
                                    // data set's loader, cast to the database manager interface.
                                    Success = AnyTable.DeleteRows(
                                        DataSetKeyToLoaderHelper[DataSetKey_Zahlungsvorgaenge] as IDataBaseManager
                                        , GetDataRowsToProceed(DGVMainZahlungsvorgaenge, false)
                                        , false
                                        );
                                    if (Success)
                                    {
                                        // The selection is cleared only on success, so rows that
                                        // failed to delete stay marked.
                                        DGVMainZahlungsvorgaenge.ClearSelection();
                                    }

                                    Cursor.Current = Cursors.Default;
                                    // The wait cursor is reset before the result message, so the
                                    // message box does not show a busy cursor.
                                    InformDeletionResult(Success);
                                }
                                finally
                                {
                                    DGVMainZahlungsvorgaenge.ResumePaint(true);
                                    InsideDbUpdate = null;
                                    // When the last rows were deleted, the bindings are reset so
                                    // the grid shows the empty list.
                                    if (!DataTableInBindingSourceTools.DataAvailable(DGVMainZahlungsvorgaenge.DataSource))
                                    {
                                        DGVMainZahlungsvorgaenge.DataSource.ResetBindings(true);
                                    }
                                }
                            }
                        }
                        break;
                    default:
                        break;
                }
            }
        }

        #endregion

        /// <summary>
        /// Set by PrintMasterDistinct before Print_Distinct runs.
        /// </summary>
        private bool MainCall { get; set; }

        /// <summary>
        /// This returns false only when the master grid has no data. It returns true otherwise,
        /// even when a modal plugin is open and nothing is printed.
        /// </summary>
        private bool Prepare_PrintJob(object sender, EventArgs e)
        {
            if (!ModalPluginOpened)
            {
                if (!DataTableInBindingSourceTools.DataAvailable(DGVMainZahlungsvorgaenge.DataSource))
                {
                    return false;
                }

                // Preview is used when the call does not come from a context menu item, for
                // example from the plain print command.
                Wo5MainWindow.CallType_PrintSend PrintCallTyp = Wo5MainWindow.CallType_PrintSend.Preview;
                if (sender is KryptonContextMenuItem)
                {
                    PrintCallTyp = (Wo5MainWindow.CallType_PrintSend)((sender as KryptonContextMenuItem).Tag);
                }

                string PrintCategory = string.Empty;
                // The page Text becomes the print title. The page Name, through ActualPageName,
                // selects the print category.
                string ActualPageNameLocal = OkNavigatorContent.SelectedPage.Text;


                // An unknown tab name matches no case and leaves PrintCategory empty.
                switch (ActualPageName)
                {
                    case PageName_SEPA_Ueberweisung:
                        PrintCategory = PrintCategory_ZA_SEPA_Ueb;
                        break;
                    case PageName_Ueberweisung:
                        PrintCategory = PrintCategory_ZA_Ueb;
                        break;
                    case PageName_SEPA_EigenUeberweisung:
                        PrintCategory = PrintCategory_ZA_SEPA_EigUeb;
                        break;
                    case PageName_EigenUeberweisung:
                        PrintCategory = PrintCategory_ZA_EigUeb;
                        break;
                    case PageName_Verrechnungsscheck:
                        PrintCategory = PrintCategory_ZA_VScheck;
                        break;
                    case PageName_Scheckeinreicher:
                        PrintCategory = PrintCategory_ZA_ScheinEin;
                        break;
                    case PageName_Nachnahme:
                        PrintCategory = PrintCategory_ZA_NN;
                        break;
                }

                // Example: "{CompanyId}.{PluginId}.Ueberweisung". If the page name is unknown, the
                // category stays empty and the name ends in a dot.
                string DocumentName = string.Format("{0}.{1}.{2}", PluginInit.CompanyId, PluginInit.PluginId, PrintCategory);

                // Each accepted print type sets a target in the switch below. Any other type
                // throws before the lock is taken.
                PrintJob.Targets PrintTarget = PrintJob.Targets.Undefined;
                // Preview and default sending both go to the printer, PDF and PDF-by-mail to the
                // PDF printer, and HTML and Forum to HTML. Any other value throws.
                switch (PrintCallTyp)
                {
                    case Wo5MainWindow.CallType_PrintSend.Preview:
                    case Wo5MainWindow.CallType_PrintSend.DefaultSenden:
                        PrintTarget = PrintJob.Targets.Printer;
                        break;
                    case Wo5MainWindow.CallType_PrintSend.PDF:
                    case Wo5MainWindow.CallType_PrintSend.SendPDFAsEMail:
                        PrintTarget = PrintJob.Targets.PDFDateiDruckerName;
                        break;
                    case Wo5MainWindow.CallType_PrintSend.HTML:
                    case Wo5MainWindow.CallType_PrintSend.Forum:
                        PrintTarget = PrintJob.Targets.HTML;
                        break;
                    default:
                        throw new NotImplementedException("Diese Druck-Ausgabe wird nicht unterstützt.");
                }

                if (PrintTarget != PrintJob.Targets.Undefined)
                {
                    // PrintContext is set under the lock because HandlePrintJob reads it while
                    // PrintList runs.
                    lock (PrintLock)
                    {
                        PrintContext = PrintCallTyp;
                        // PrintList receives the document name, the tab's visible text as the
                        // title, the target and the standard document type. HandlePrintJob then
                        // reads PrintContext during this call.
                        PrintList(DocumentName, ActualPageNameLocal, PrintTarget, PrintJob.Types.DocumentStandard, null);
                    }
                }
            }
            return true;
        }

        protected override KitPrintJobResult HandlePrintJob(IPrintAdapter PA, PrintJob PJ, bool performPrint = true)
        {
            // Only the Preview, PDF and HTML contexts reach the base. Any other value stored by
            // Prepare_PrintJob throws here.
            switch (PrintContext)
            {
                case Wo5MainWindow.CallType_PrintSend.Preview:
                case Wo5MainWindow.CallType_PrintSend.PDF:
                case Wo5MainWindow.CallType_PrintSend.HTML:
                    // Each accepted context lets the user choose between all rows and the marked
                    // rows. DefaultSenden, SendPDFAsEMail and Forum pass Prepare_PrintJob but stop
                    // here.
                    PJ.AllowSelectAllOrSelected = true;
                    break;
                default:
                    throw new NotImplementedException("Diese Ausgabe-Art wird nicht unterstützt.");
            }

            // This preset decides whether PerformPrintJob passes all rows or only the marked ones.
            PJ.PrintSelectedOnly = Preset_PrintSelectedOnly(DGVMainZahlungsvorgaenge);
            // The base carries out the job and, through PerformPrintJob, supplies the rows.
            return base.HandlePrintJob(PA, PJ, performPrint);
        }

        protected override KitPrintJobResult PerformPrintJob(IPrintAdapter PA, PrintJob PJ, DataSet Data)
        {
            // Passes the same global settings the grids use, including the amount display format.
            PJ.ExtraSettings["Global.Einstellungen"] = okPersistedGlobalSettings1.Settings;

            // The row flag is the inverse of PrintSelectedOnly. Delete calls the same helper with
            // false for the marked rows.
            return base.PerformPrintJob(PA,
                PJ,
               GetSortedFilteredDataSet(GetDataSet(DataSetKey_Zahlungsvorgaenge)
                 , GetDataRowsToProceed(DGVMainZahlungsvorgaenge, !PJ.PrintSelectedOnly)
                 , true)
                  );
        }

        /// <summary>
        /// This prints one record through the discrete plugin, as opposed to the list printing of
        /// Prepare_PrintJob. It returns false only when there is no data.
        /// </summary>
        private bool Print_Distinct(object sender, EventArgs e)
        {
            if (!ModalPluginOpened)
            {
                if (!DataTableInBindingSourceTools.DataAvailable(DGVMainZahlungsvorgaenge.DataSource))
                {
                    return false;
                }

                // A call that does not come from a context menu item uses the default sending
                // action and therefore the "Print" plugin file.
                Wo5MainWindow.CallType_PrintSend ActionType = Wo5MainWindow.CallType_PrintSend.DefaultSenden;
                if (sender is KryptonContextMenuItem)
                {
                    ActionType = (Wo5MainWindow.CallType_PrintSend)((sender as KryptonContextMenuItem).Tag);
                }

                // Only SendPDFAsEMail switches to "PrintAsPDF". Every other action type prints
                // through "Print".
                string PluginFile = "Print";
                switch (ActionType)
                {
                    case Wo5MainWindow.CallType_PrintSend.DefaultSenden:
                        PluginFile = "Print";
                        break;
                    case Wo5MainWindow.CallType_PrintSend.SendPDFAsEMail:
                        PluginFile = "PrintAsPDF";
                        break;
                }

                DataTableInBindingSourceTools.CurrentRowSelector CRRowSelector = null;
                string ConfigID = string.Empty;
                string OKNavigatorPageName = string.Empty;
                // The key starts at -1, so no reselection happens unless the called plugin returns
                // a key above zero.
                int KeyValue = -1;

                switch (OkNavigatorContent.SelectedPage.Name)
                {
                    case PageName_SEPA_Ueberweisung:
                        OKNavigatorPageName = PageName_SEPA_Ueberweisung;
                        break;
                    case PageName_Ueberweisung:
                        OKNavigatorPageName = PageName_Ueberweisung;
                        break;
                    case PageName_SEPA_EigenUeberweisung:
                        OKNavigatorPageName = PageName_SEPA_EigenUeberweisung;
                        break;
                    case PageName_EigenUeberweisung:
                        OKNavigatorPageName = PageName_EigenUeberweisung;
                        break;
                    case PageName_Verrechnungsscheck:
                        OKNavigatorPageName = PageName_Verrechnungsscheck;
                        break;
                    case PageName_Scheckeinreicher:
                        OKNavigatorPageName = PageName_Scheckeinreicher;
                        break;
                    case PageName_Nachnahme:
                        OKNavigatorPageName = PageName_Nachnahme;
                        break;
                    default:
                        break;
                }

                // The row selector is created on every print, because a returned key is used below
                // to select the row again.
                CRRowSelector = new DataTableInBindingSourceTools.CurrentRowSelector(DGVMainZahlungsvorgaenge, Col_ColumnName_ZahlungsverkehrVorgangID);
                // Example: "KIT.ZahlungsVorgangDiskret.Print+Nachnahme". An unknown page leaves an
                // empty name after the "+".
                ConfigID = string.Format(CreationIdFormat, CompanyID_PluginID_ZahlungsVorgangDiskret, PluginFile, "+", OKNavigatorPageName);

                // Remoting_NoResult opens the discrete plugin for the grid's current row with the
                // "Print" or "PrintAsPDF" configuration.
                KeyValue = CmdNewEditRemote_FromGrid<TZahlungsverkehrVorgang>(DGVMainZahlungsvorgaenge, ConfigID, Wo5MainWindow.CallMode.Remoting_NoResult, CRRowSelector);

                // The data is refreshed first, then the printed row is selected again.
                if (KeyValue > 0)
                {
                    UpdateOnDemandDetailDataHandler(TriggerTyp.CurrentItemChanged, RefreshData.Always, string.Empty);
                    CRRowSelector.SelectCurrentRowByKey(KeyValue);
                }
            }

            return true;
        }

        private void OkButtonPrintSplit_GotFocus(object sender, EventArgs e)
        {
            OkButtonPrintSplit.KitContextMenuItems.Items.Clear();
            OkButtonPrintSplit.KitContextMenuItems.Items.Add(CMCHelper.CreateMenuHeading("creating..."));
        }

        private void OkButtonPrintSplit_DropDown(object sender, ContextPositionMenuArgs e)
        {
            // CreateCMI_MasterPrint builds the print menu items, whose Tags hold the output kind
            // that Prepare_PrintJob and Print_Distinct read.
            CreateCMI_MasterPrint();
        }


        protected override void CmdPrint_Execute(object sender, EventArgs e)
        {
            // The sender is passed on, so a context menu item's Tag selects the output. The plain
            // command falls back to preview, and the boolean result is discarded.
            Prepare_PrintJob(sender, e);
        }

        private void PrintMasterDistinct(object sender, EventArgs e)
        {
            // MainCall is set before Print_Distinct runs. Print_Distinct itself takes its action
            // only from the sender.
            MainCall = true;
            Print_Distinct(sender, e);
        }

        #region Version with SplitContainerMasterDetail

        protected override void SplitContainerMasterDetail_SplitterMoved(object sender, SplitterEventArgs e)
        {
            // Keeps at least 140 pixels for the master grid and its footer.
            if (OkSplitContainerMasterDetail.SplitterDistance < localSplitContainerMasterDetailMinSplitterDistance)
            {
                // The splitter is pushed back only when it drops below the minimum. Larger
                // distances are left unchanged.
                OkSplitContainerMasterDetail.SplitterDistance = localSplitContainerMasterDetailMinSplitterDistance;
            }
        }

        private void AdjustLayout()
        {
            this.SuspendLayout();
            try
            {
                // The master grid starts at the top-left of panel 1, replacing the designer offset
                // of 24, 23.
                DGVMainZahlungsvorgaenge.Location = new Point(0, 0);
                // With the designer sizes, 245 - 41 = 204, which leaves the grid ending where the
                // footer starts.
                DGVMainZahlungsvorgaenge.Height = OkSplitContainerMasterDetail.Panel1.Height - PanelFuss.Height;
                DGVMainZahlungsvorgaenge.Width = OkSplitContainerMasterDetail.Panel1.Width;
                // Anchoring on all four sides makes the grid grow and shrink with panel 1 while
                // keeping its bottom edge at the top of the docked footer.
                DGVMainZahlungsvorgaenge.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            }
            finally { this.ResumeLayout(false); }
        }
        #endregion


        /// <summary>
        /// Runs on every change of the current master row. It recomputes Netto for every row of the
        /// detail table, not only for the current master's details.
        /// </summary>
        private void CalculateVScheckNetto(object sender, EventArgs e)
        {
            // The data set and the detail table are looked up afresh on each call, so a reloaded
            // data set is used.
            DataSet DataSetZah = GetDataSet(DataSetKey_Zahlungsvorgaenge);
            DataTable DetailTable = DataSetZah.Tables[new TZahlungsverkehrVorgangDetail().Name];

            DataColumn NettoColumn = DataColumnParser.FindColumn("Netto", DetailTable);
            DataColumn BruttoColumn = DataColumnParser.FindColumn("Brutto", DetailTable);
            DataColumn SkontoColumn = DataColumnParser.FindColumn("Skonto", DetailTable);

            // This repeats the column guard of FinishInitDefault_PreBinding, so the method also
            // works if the column was not added there.
            if (NettoColumn == null)
            {
                DetailTable.Columns.Add("_vcy_Netto", typeof(decimal));
            }

            // The lookup is repeated because the column may have been added just above.
            NettoColumn = DataColumnParser.FindColumn("Netto", DetailTable);
            foreach (DataRow CurRow in DetailTable.Rows)
            {
                // Each row's Netto is computed by ZAHelpers.CalculateNetto from that row's Brutto
                // and Skonto values, and the result is written into the Netto column.
                CurRow[NettoColumn] = ZAHelpers.CalculateNetto(CurRow[BruttoColumn], CurRow[SkontoColumn]);
            }

        }
    }
}
