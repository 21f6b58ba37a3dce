/*
 * Provides a filter window for data that has already been loaded, with an extended page that edits
 * conditions row by row in a grid and a date page that builds a from/to range on a DateTime field.
 * The grid rows are the FilterParts of a FilterSession, which turns a stored condition into parts
 * and back. Results are written into the passed filter store under two fixed names, and the caller
 * is then told through ApplyFilter.SendMessage which name to apply, or "_ShowAll_". Every public
 * constructor chains to the private one, which builds the controls, restores window bounds and
 * wires the date buttons. The main constructor then prepares the store, the filter list, the
 * bindings and the pages, in that order. Window position, size and state are written to the user
 * settings whenever they change and saved on exit.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using IxvoTia.OfficeKit;
using IxvoTia.OfficeKit.Data;
using IxvoTia.OfficeKit.GUIBase;
using IxvoTia.OfficeKit.GUIBase.BaseForms;
using IxvoTia.OfficeKit.Data.Conditions;
using IxvoTia.OfficeKit.Data.Conditions.Logic;
using IxvoTia.OfficeKit.Data.Conditions.Compare;
using IxvoTia.OfficeKit.Krypton.Toolkit;
using IxvoTia.OfficeKit.Krypton.Navigator;
using IxvoTia.OfficeKit.Plugin;
using IxvoTia.OfficeKit.Plugin.Communication;
using IxvoTia.OfficeKit.Plugin.HandlingInterfaces;
using IxvoTia.Wo5.GUITools;
using IxvoTia.Wo5.Constants;

namespace IxvoTia.Wo5.Tools
{
    [OfficeKit.Plugin.GUIPlugin("KIT", "Filterfenster", @"DataTable", @"Filter", @"Grid", @"filtert bereits geholte Daten", @"")]
    public class Filter :
        KitModelessWindow
    {
        /// <summary>
        /// IncAddDate picks its action by switching on the clicked button's Name, so each constant
        /// must match the Name assigned in InitializeComponent, and no two may be equal. The "Von"
        /// names act on the first date box and the "Bis" names on the last.
        /// </summary>
        private const string Name_IncDayDatumVon   = "DatumVonIncDay";
        private const string Name_AddDayDatumVon   = "DatumVonAddDay";
        private const string Name_IncDayDatumBis   ="DatumBisIncDay";
        private const string Name_AddDayDatumBis   = "DatumBisAddDay";
        private const string Name_IncMonthDatumVon = "DatumVonIncMonth";
        private const string Name_AddMonthDatumVon = "DatumVonAddMonth";
        private const string Name_IncMonthDatumBis = "DatumBisIncMonth";
        private const string Name_AddMonthDatumBis = "DatumBisAddMonth";
        private const string Name_IncYearDatumVon  = "DatumVonIncYear";
        private const string Name_AddYearDatumVon  = "DatumVonAddYear";
        private const string Name_IncYearDatumBis  = "DatumBisIncYear";
        private const string Name_AddYearDatumBis  = "DatumBisAddYear";

        /// <summary>
        /// CreateDateTimeIntervall switches on these preset button names, in the same way
        /// IncAddDate does for the step buttons.
        /// </summary>
        private const string Name_AktuellerMonat = "DatumPreAktMonth";
        private const string Name_LetzterMonat   = "DatumPreLastMonth";
        private const string Name_AktuellesQuartal="DatumPreAktQuartal";
        private const string Name_LetztesQuartal = "DatumPreLastQuartal";
        private const string Name_AktuellesJahr  = "DatumPreAktYear";
        private const string Name_LetztesJahr    = "DatumPreLastYear";

        /// <summary>
        /// OkDGVExtended_LoadFilter pads FilterParts with empty FilterPart rows up to this count.
        /// For example, a filter of 2 parts gets 3 blank rows, and a filter of 7 parts gets none.
        /// </summary>
        private const int  EmptyFilterRowCount = 5;
        /// <summary>
        /// Store keys for the last applied date filter and the last extended filter. The same
        /// strings are sent to the caller as message names and are matched by the IsDateFilter and
        /// IsFreeFilter computed columns.
        /// </summary>
        private const string FN_DateFilter     = "letzter Datums-Filter";
        private const string FN_FreeFilter     = "letzter erweiterter Filter";

        /// <summary>
        /// These values are assigned as the pages' Name in InitializeComponent and compared against
        /// SelectedPage.Name in the clear and execute command switches.
        /// </summary>
        private const string PageName_PageExtended      ="PageExtended";
        private const string PageName_PageDateInterval  = "PageDateInterval";
        private const string PageName_PageSimple        = "PageSimple";

#pragma warning disable 1591

        #region Komponenten des Designers

        /// <summary> 
        /// Erforderliche Designervariable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private OKNavigator OKNavigatorFilter;
        private OKGridLight EntriesForLastItems;
        private OKCommand CmdExecute;
        private OKCommand CmdShowAll;
        private OKCommand CmdClearFilter;
        private OKCommand CmdClose;
        private OKLabel  OkLableInfo;
        private OKPanel  ErweitertExtraPanel;
        private OKGridLight OkDGVExtended;
        /// <summary>
        /// Grid of the simple page. The main constructor removes that page, so this grid is only
        /// reachable when that removal does not happen.
        /// </summary>
        private OKGrid OkDGVSimple;
        private OKRadioButton OkRBtnAnyCriteria;
        private OKRadioButton OkRBtnAllCriteria;
        private OKDateBox        DateSelectorLast;
        private OKDateBox        DateSelectorFirst;
        private OKCombobox       DateSourceSelector;
        private OKBindingSource  AvailableFiltersSource;
        /// <summary>
        /// Selector over templates and the last extended filter. A selection change loads that
        /// filter into the editor grid unless SuppressFilterSourceEvents is set.
        /// </summary>
        private OKCombobox   TemplateSelector;
        private OKBindingSource AvailableTemplatesSource;
        private OKBindingSource ColumnBindingSource;
        private OKBindingSource OperationBindingSource;
        private OKCommand       CmdSaveToPlugin;
        private ButtonSpecAny   SpecialSaveToPlugin;
        private OKCommand       CmdDeleteFilter;
        private KryptonContextMenuItem CMItemDeleteRow;
        private OKSplitContainer SplitContainer0;
        private OKPanel          ButtonContainer;
        private System.Windows.Forms.CheckBox CheckBoxColumnFilter;
        private OKButton OkButtonClearFilter;
        private OKButton OkButtonClose;
        private OKButton OkButtonShowAll;
        private OKButton OkButtonExecute;
        /// <summary>
        /// Its checked state is the sign part of CombinationMode.
        /// </summary>
        private OKCheckBox      checkBoxInverted;
        private OKButton DatumBisIncYear;
        private OKButton DatumBisIncMonth;
        private OKButton DatumBisIncDay;
        private OKButton DatumVonIncYear;
		private OKButton DatumVonIncMonth;
		private OKButton DatumVonIncDay;
		private OKButton DatumBisAddYear;
		private OKButton DatumBisAddMonth;
		private OKButton DatumBisAddDay;
		private OKButton DatumVonAddYear;
		private OKButton DatumVonAddMonth;
		private OKButton DatumVonAddDay;
		private System.Windows.Forms.Label DatumVonLbl;
		private System.Windows.Forms.Label DatumBisLbl;
		private System.Windows.Forms.Label DatumKriteriumLbl;
		private OKButton DatumPreLastYear;
		private OKButton DatumPreAktYear;
		private OKButton DatumPreLastQuartal;
		private OKButton DatumPreAktQuartal;
		private OKButton DatumPreLastMonth;
		private OKButton DatumPreAktMonth;
        private OKBorderEdge BEErweitert;
        private System.Windows.Forms.Label InfoLbl;
        private OKPage PageSimple;
        private OKPage PageDateInterval;
        private OKPage PageExtended;
        private OKButton BtnSaveFilterAs;
        private OKBindingSource VglTypeBindingSource;
    private System.Windows.Forms.DataGridViewComboBoxColumn ColumnColumn;
    private System.Windows.Forms.DataGridViewComboBoxColumn VglTyp;
    private System.Windows.Forms.DataGridViewComboBoxColumn OperationColumn;
    private FilterEditorGUI_DataGridViewValueColumn ValueColumn;
    private System.Windows.Forms.DataGridViewTextBoxColumn ValueTyp;
    private KryptonDataGridViewButtonColumn SpecialEditor;
#endregion
#pragma warning restore 1591
        /// <summary>
        /// Receives the name of the filter to apply: "_ShowAll_", FN_FreeFilter or FN_DateFilter.
        /// </summary>
        ICallbackMessages ApplyFilter;
        /// <summary>
        /// Owns the editor rows, the field, operation and detail-type lists, and converts between a
        /// condition object and its parts.
        /// </summary>
        private FilterSession FilterEditorSession;
        /// <summary>
        /// Filter store passed in by the caller. Filters are read and written here by name.
        /// </summary>
        private IFilterObjectTreeAccess Filters;
        /// <summary>
        /// Columns of the table being filtered. They are handed to the FilterSession when it is
        /// created.
        /// </summary>
        private DataColumnCollection Columns;

        /// <summary>
        /// Handlers are detached and data sources cleared with source events suppressed, so late
        /// binding notifications do not reach the session during teardown.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                this.OkDGVExtended.Dispose();
                this.OkDGVExtended.CellBeginEdit -= new System.Windows.Forms.DataGridViewCellCancelEventHandler(FilterPart.FilterEditorDataGridView_CellBeginEdit);
                this.OkDGVExtended.CellEndEdit -= new System.Windows.Forms.DataGridViewCellEventHandler(FilterPart.FilterEditorDataGridView_CellEndEdit);
                this.OkDGVExtended.CellBeginEdit -= new System.Windows.Forms.DataGridViewCellCancelEventHandler(this.FilterEditorSession.FilterEditorDataGridView_CellBeginEdit);
                this.OkDGVExtended.CellEndEdit -= new System.Windows.Forms.DataGridViewCellEventHandler(this.FilterEditorSession.FilterEditorDataGridView_CellEndEdit);

                // With the flag set, a selection change raised while the data sources are cleared
                // returns at once in TemplateSelector_SelectedIndexChanged.
                this.SuppressFilterSourceEvents = true;
                this.OkDGVExtended.DataSource = null;
                this.ColumnColumn.DataSource = null;
                this.OperationColumn.DataSource = null;
            }
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Vom Windows Form-Designer generierter Code

        /// <summary>
        /// Control Names set here from the class constants are what the date button handlers and
        /// the page switches compare against. The TemplateSelector data binding set here is
        /// replaced in the main constructor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.CmdClearFilter = new IxvoTia.Wo5.GUITools.OKCommand();
            this.CmdClose = new IxvoTia.Wo5.GUITools.OKCommand();
            this.CmdShowAll = new IxvoTia.Wo5.GUITools.OKCommand();
            this.CmdExecute = new IxvoTia.Wo5.GUITools.OKCommand();
            this.OKNavigatorFilter = new IxvoTia.Wo5.GUITools.OKNavigator();
            this.PageSimple = new IxvoTia.Wo5.GUITools.OKPage();
            this.OkDGVSimple = new IxvoTia.Wo5.GUITools.OKGrid();
            this.CMItemDeleteRow = new IxvoTia.OfficeKit.Krypton.Toolkit.KryptonContextMenuItem();
            this.CmdDeleteFilter = new IxvoTia.Wo5.GUITools.OKCommand();
            this.OkLableInfo = new IxvoTia.Wo5.GUITools.OKLabel();
            this.EntriesForLastItems = new IxvoTia.Wo5.GUITools.OKGridLight();
            this.PageDateInterval = new IxvoTia.Wo5.GUITools.OKPage();
            this.DatumPreLastYear = new IxvoTia.Wo5.GUITools.OKButton();
            this.DatumPreAktYear = new IxvoTia.Wo5.GUITools.OKButton();
            this.DatumPreLastQuartal = new IxvoTia.Wo5.GUITools.OKButton();
            this.DatumPreAktQuartal = new IxvoTia.Wo5.GUITools.OKButton();
            this.DatumPreLastMonth = new IxvoTia.Wo5.GUITools.OKButton();
            this.DatumPreAktMonth = new IxvoTia.Wo5.GUITools.OKButton();
            this.DatumVonLbl = new System.Windows.Forms.Label();
            this.DatumBisLbl = new System.Windows.Forms.Label();
            this.DatumKriteriumLbl = new System.Windows.Forms.Label();
            this.DatumBisIncYear = new IxvoTia.Wo5.GUITools.OKButton();
            this.DatumBisIncMonth = new IxvoTia.Wo5.GUITools.OKButton();
            this.DatumBisIncDay = new IxvoTia.Wo5.GUITools.OKButton();
            this.DatumVonIncYear = new IxvoTia.Wo5.GUITools.OKButton();
            this.DatumVonIncMonth = new IxvoTia.Wo5.GUITools.OKButton();
            this.DatumVonIncDay = new IxvoTia.Wo5.GUITools.OKButton();
            this.DatumBisAddYear = new IxvoTia.Wo5.GUITools.OKButton();
            this.DatumBisAddMonth = new IxvoTia.Wo5.GUITools.OKButton();
            this.DatumBisAddDay = new IxvoTia.Wo5.GUITools.OKButton();
            this.DatumVonAddYear = new IxvoTia.Wo5.GUITools.OKButton();
            this.DatumVonAddMonth = new IxvoTia.Wo5.GUITools.OKButton();
            this.DatumVonAddDay = new IxvoTia.Wo5.GUITools.OKButton();
            this.DateSourceSelector = new IxvoTia.Wo5.GUITools.OKCombobox();
            this.DateSelectorLast = new IxvoTia.Wo5.GUITools.OKDateBox();
            this.DateSelectorFirst = new IxvoTia.Wo5.GUITools.OKDateBox();
            this.PageExtended = new IxvoTia.Wo5.GUITools.OKPage();
            this.BEErweitert = new IxvoTia.Wo5.GUITools.OKBorderEdge();
            this.ErweitertExtraPanel = new IxvoTia.Wo5.GUITools.OKPanel();
            this.checkBoxInverted = new IxvoTia.Wo5.GUITools.OKCheckBox();
            this.TemplateSelector = new IxvoTia.Wo5.GUITools.OKCombobox();
            this.SpecialSaveToPlugin = new IxvoTia.OfficeKit.Krypton.Toolkit.ButtonSpecAny();
            this.CmdSaveToPlugin = new IxvoTia.Wo5.GUITools.OKCommand();
            this.AvailableTemplatesSource = new IxvoTia.Wo5.GUITools.OKBindingSource(this.components);
            this.OkRBtnAnyCriteria = new IxvoTia.Wo5.GUITools.OKRadioButton();
            this.OkRBtnAllCriteria = new IxvoTia.Wo5.GUITools.OKRadioButton();
            this.OkDGVExtended = new IxvoTia.Wo5.GUITools.OKGridLight();
            this.ColumnBindingSource = new IxvoTia.Wo5.GUITools.OKBindingSource(this.components);
            this.VglTypeBindingSource = new IxvoTia.Wo5.GUITools.OKBindingSource(this.components);
            this.OperationBindingSource = new IxvoTia.Wo5.GUITools.OKBindingSource(this.components);
            this.AvailableFiltersSource = new IxvoTia.Wo5.GUITools.OKBindingSource(this.components);
            this.SplitContainer0 = new IxvoTia.Wo5.GUITools.OKSplitContainer();
            this.ButtonContainer = new IxvoTia.Wo5.GUITools.OKPanel();
            this.BtnSaveFilterAs = new IxvoTia.Wo5.GUITools.OKButton();
            this.InfoLbl = new System.Windows.Forms.Label();
            this.CheckBoxColumnFilter = new System.Windows.Forms.CheckBox();
            this.OkButtonClearFilter = new IxvoTia.Wo5.GUITools.OKButton();
            this.OkButtonClose = new IxvoTia.Wo5.GUITools.OKButton();
            this.OkButtonShowAll = new IxvoTia.Wo5.GUITools.OKButton();
            this.OkButtonExecute = new IxvoTia.Wo5.GUITools.OKButton();
            this.ColumnColumn = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.VglTyp = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.OperationColumn = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.ValueColumn = new IxvoTia.Wo5.GUITools.FilterEditorGUI_DataGridViewValueColumn();
            this.ValueTyp = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.SpecialEditor = new IxvoTia.OfficeKit.Krypton.Toolkit.KryptonDataGridViewButtonColumn();
            ((System.ComponentModel.ISupportInitialize)(this.OKNavigatorFilter)).BeginInit();
            this.OKNavigatorFilter.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.PageSimple)).BeginInit();
            this.PageSimple.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.OkDGVSimple)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.EntriesForLastItems)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.PageDateInterval)).BeginInit();
            this.PageDateInterval.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.PageExtended)).BeginInit();
            this.PageExtended.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ErweitertExtraPanel)).BeginInit();
            this.ErweitertExtraPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.AvailableTemplatesSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.OkDGVExtended)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ColumnBindingSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.VglTypeBindingSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.OperationBindingSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.AvailableFiltersSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.SplitContainer0)).BeginInit();
            this.SplitContainer0.Panel1.SuspendLayout();
            this.SplitContainer0.Panel2.SuspendLayout();
            this.SplitContainer0.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ButtonContainer)).BeginInit();
            this.ButtonContainer.SuspendLayout();
            this.SuspendLayout();
            // 
            // CmdClearFilter
            // 
            this.CmdClearFilter.ActiveForAutomaticMenuGeneration = true;
            this.CmdClearFilter.ExtraText = "";
            this.CmdClearFilter.ImageLarge = null;
            this.CmdClearFilter.ImageSmall = null;
            this.CmdClearFilter.ShortcutKeyDisplayString = "";
            this.CmdClearFilter.ShortcutKeys = System.Windows.Forms.Keys.None;
            this.CmdClearFilter.Text = "Filter leeren";
            this.CmdClearFilter.TextLine1 = "";
            this.CmdClearFilter.TextLine2 = "";
            this.CmdClearFilter.Execute += new System.EventHandler(this.CmdClearFilter_Execute);
            // 
            // CmdClose
            // 
            this.CmdClose.ActiveForAutomaticMenuGeneration = true;
            this.CmdClose.ExtraText = "";
            this.CmdClose.ImageLarge = null;
            this.CmdClose.ImageSmall = null;
            this.CmdClose.ShortcutKeyDisplayString = "";
            this.CmdClose.ShortcutKeys = System.Windows.Forms.Keys.None;
            this.CmdClose.Text = "Schließen";
            this.CmdClose.TextLine1 = "";
            this.CmdClose.TextLine2 = "";
            this.CmdClose.Execute += new System.EventHandler(this.CmdClose_Execute);
            // 
            // CmdShowAll
            // 
            this.CmdShowAll.ActiveForAutomaticMenuGeneration = true;
            this.CmdShowAll.ExtraText = "";
            this.CmdShowAll.ImageLarge = null;
            this.CmdShowAll.ImageSmall = null;
            this.CmdShowAll.ShortcutKeyDisplayString = "";
            this.CmdShowAll.ShortcutKeys = System.Windows.Forms.Keys.None;
            this.CmdShowAll.Text = "Alle anzeigen";
            this.CmdShowAll.TextLine1 = "";
            this.CmdShowAll.TextLine2 = "";
            this.CmdShowAll.Execute += new System.EventHandler(this.CmdShowAll_Execute);
            // 
            // CmdExecute
            // 
            this.CmdExecute.ActiveForAutomaticMenuGeneration = true;
            this.CmdExecute.ExtraText = "";
            this.CmdExecute.ImageLarge = null;
            this.CmdExecute.ImageSmall = global::IxvoTia.Wo5.Tools.Properties.Resources.Check_16;
            this.CmdExecute.ShortcutKeyDisplayString = "";
            this.CmdExecute.ShortcutKeys = System.Windows.Forms.Keys.None;
            this.CmdExecute.Text = "Anwenden";
            this.CmdExecute.TextLine1 = "";
            this.CmdExecute.TextLine2 = "";
            this.CmdExecute.Execute += new System.EventHandler(this.CmdExecute_Execute);
            // 
            // OKNavigatorFilter
            // 
            this.OKNavigatorFilter.Bar.BarFirstItemInset = 5;
            this.OKNavigatorFilter.Bar.TabBorderStyle = IxvoTia.OfficeKit.Krypton.Toolkit.TabBorderStyle.RoundedEqualMedium;
            this.OKNavigatorFilter.Bar.TabStyle = IxvoTia.OfficeKit.Krypton.Toolkit.TabStyle.DockEnabled;
            this.OKNavigatorFilter.Button.ButtonDisplayLogic = IxvoTia.OfficeKit.Krypton.Navigator.ButtonDisplayLogic.None;
            this.OKNavigatorFilter.Button.CloseButtonAction = IxvoTia.OfficeKit.Krypton.Navigator.CloseButtonAction.None;
            this.OKNavigatorFilter.Button.CloseButtonDisplay = IxvoTia.OfficeKit.Krypton.Navigator.ButtonDisplay.Hide;
            this.OKNavigatorFilter.Dock = System.Windows.Forms.DockStyle.Fill;
            this.OKNavigatorFilter.Group.GroupBackStyle = IxvoTia.OfficeKit.Krypton.Toolkit.PaletteBackStyle.ControlClient;
            this.OKNavigatorFilter.Group.GroupBorderStyle = IxvoTia.OfficeKit.Krypton.Toolkit.PaletteBorderStyle.ControlClient;
            this.OKNavigatorFilter.Location = new System.Drawing.Point(15, 10);
            this.OKNavigatorFilter.Name = "OKNavigatorFilter";
            this.OKNavigatorFilter.PageBackStyle = IxvoTia.OfficeKit.Krypton.Toolkit.PaletteBackStyle.PanelClient;
            this.OKNavigatorFilter.Pages.AddRange(new IxvoTia.OfficeKit.Krypton.Navigator.KryptonPage[] {
            this.PageSimple,
            this.PageDateInterval,
            this.PageExtended});
            this.OKNavigatorFilter.Size = new System.Drawing.Size(554, 273);
            this.OKNavigatorFilter.StateCommon.HeaderGroup.Border.DrawBorders = ((IxvoTia.OfficeKit.Krypton.Toolkit.PaletteDrawBorders)((((IxvoTia.OfficeKit.Krypton.Toolkit.PaletteDrawBorders.Top | IxvoTia.OfficeKit.Krypton.Toolkit.PaletteDrawBorders.Bottom) 
            | IxvoTia.OfficeKit.Krypton.Toolkit.PaletteDrawBorders.Left) 
            | IxvoTia.OfficeKit.Krypton.Toolkit.PaletteDrawBorders.Right)));
            this.OKNavigatorFilter.StateCommon.HeaderGroup.Border.Width = 1;
            this.OKNavigatorFilter.TabIndex = 0;
            this.OKNavigatorFilter.Text = "OKNavigatorLastItems";
            this.OKNavigatorFilter.Selected += new System.EventHandler<IxvoTia.OfficeKit.Krypton.Navigator.KryptonPageEventArgs>(this.OKNavigatorFilter_Selected);
            this.OKNavigatorFilter.Deselected += new System.EventHandler<IxvoTia.OfficeKit.Krypton.Navigator.KryptonPageEventArgs>(this.OKNavigatorFilter_Deselected);
            // 
            // PageSimple
            // 
            this.PageSimple.Controls.Add(this.OkDGVSimple);
            this.PageSimple.Controls.Add(this.OkLableInfo);
            this.PageSimple.Controls.Add(this.EntriesForLastItems);
            this.PageSimple.MinimumSize = new System.Drawing.Size(50, 50);
            this.PageSimple.Name = PageName_PageSimple;
            this.PageSimple.Size = new System.Drawing.Size(552, 247);
            this.PageSimple.Text = "Einfach";
            this.PageSimple.TextDescription = "";
            this.PageSimple.TextTitle = "";
            this.PageSimple.ToolTipTitle = "Page ToolTip";
            this.PageSimple.UniqueName = "8444023119D04E0D8444023119D04E0D";
            // 
            // OkDGVSimple
            // 
            this.OkDGVSimple.AllowUserToAddRows = false;
            this.OkDGVSimple.AllowUserToOrderColumns = true;
            this.OkDGVSimple.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.OkDGVSimple.Dock = System.Windows.Forms.DockStyle.Fill;
            this.OkDGVSimple.DrawInfoNoData = false;
            this.OkDGVSimple.KitContextMenuItems.Items.AddRange(new IxvoTia.OfficeKit.Krypton.Toolkit.KryptonContextMenuItemBase[] {
            this.CMItemDeleteRow});
            this.OkDGVSimple.Location = new System.Drawing.Point(0, 0);
            this.OkDGVSimple.Name = "OkDGVSimple";
            this.OkDGVSimple.NonSortableMode = false;
            this.OkDGVSimple.RowHeadersWidth = 20;
            this.OkDGVSimple.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            this.OkDGVSimple.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.OkDGVSimple.Size = new System.Drawing.Size(552, 217);
            this.OkDGVSimple.TabIndex = 4;
            // 
            // CMItemDeleteRow
            // 
            this.CMItemDeleteRow.KryptonCommand = this.CmdDeleteFilter;
            this.CMItemDeleteRow.Text = "Menu Item";
            // 
            // CmdDeleteFilter
            // 
            this.CmdDeleteFilter.ActiveForAutomaticMenuGeneration = true;
            this.CmdDeleteFilter.ExtraText = "";
            this.CmdDeleteFilter.ImageLarge = null;
            this.CmdDeleteFilter.ImageSmall = null;
            this.CmdDeleteFilter.ShortcutKeyDisplayString = "";
            this.CmdDeleteFilter.ShortcutKeys = System.Windows.Forms.Keys.None;
            this.CmdDeleteFilter.Text = "Filter löschen";
            this.CmdDeleteFilter.TextLine1 = "";
            this.CmdDeleteFilter.TextLine2 = "";
            this.CmdDeleteFilter.Execute += new System.EventHandler(this.CmdDeleteFilter_Execute);
            // 
            // OkLableInfo
            // 
            this.OkLableInfo.AutoSize = false;
            this.OkLableInfo.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.OkLableInfo.Location = new System.Drawing.Point(0, 217);
            this.OkLableInfo.Name = "OkLableInfo";
            this.OkLableInfo.Size = new System.Drawing.Size(552, 30);
            this.OkLableInfo.TabIndex = 1;
            this.OkLableInfo.TabStop = false;
            this.OkLableInfo.Values.Text = "Es werden nur Kriterien der aktuellen Tabreiterseite verwendet.";
            // 
            // EntriesForLastItems
            // 
            this.EntriesForLastItems.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.EntriesForLastItems.Dock = System.Windows.Forms.DockStyle.Fill;
            this.EntriesForLastItems.DrawInfoNoData = false;
            this.EntriesForLastItems.GridStyles.Style = IxvoTia.OfficeKit.Krypton.Toolkit.DataGridViewStyle.Custom1;
            this.EntriesForLastItems.GridStyles.StyleBackground = IxvoTia.OfficeKit.Krypton.Toolkit.PaletteBackStyle.GridBackgroundCustom1;
            this.EntriesForLastItems.GridStyles.StyleColumn = IxvoTia.OfficeKit.Krypton.Toolkit.GridStyle.Custom1;
            this.EntriesForLastItems.GridStyles.StyleDataCells = IxvoTia.OfficeKit.Krypton.Toolkit.GridStyle.Custom1;
            this.EntriesForLastItems.GridStyles.StyleRow = IxvoTia.OfficeKit.Krypton.Toolkit.GridStyle.Custom1;
            this.EntriesForLastItems.HideOuterBorders = true;
            this.EntriesForLastItems.Location = new System.Drawing.Point(0, 0);
            this.EntriesForLastItems.Name = "EntriesForLastItems";
            this.EntriesForLastItems.RowHeadersWidth = 20;
            this.EntriesForLastItems.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            this.EntriesForLastItems.Size = new System.Drawing.Size(552, 247);
            this.EntriesForLastItems.TabIndex = 0;
            // 
            // PageDateInterval
            // 
            this.PageDateInterval.Controls.Add(this.DatumPreLastYear);
            this.PageDateInterval.Controls.Add(this.DatumPreAktYear);
            this.PageDateInterval.Controls.Add(this.DatumPreLastQuartal);
            this.PageDateInterval.Controls.Add(this.DatumPreAktQuartal);
            this.PageDateInterval.Controls.Add(this.DatumPreLastMonth);
            this.PageDateInterval.Controls.Add(this.DatumPreAktMonth);
            this.PageDateInterval.Controls.Add(this.DatumVonLbl);
            this.PageDateInterval.Controls.Add(this.DatumBisLbl);
            this.PageDateInterval.Controls.Add(this.DatumKriteriumLbl);
            this.PageDateInterval.Controls.Add(this.DatumBisIncYear);
            this.PageDateInterval.Controls.Add(this.DatumBisIncMonth);
            this.PageDateInterval.Controls.Add(this.DatumBisIncDay);
            this.PageDateInterval.Controls.Add(this.DatumVonIncYear);
            this.PageDateInterval.Controls.Add(this.DatumVonIncMonth);
            this.PageDateInterval.Controls.Add(this.DatumVonIncDay);
            this.PageDateInterval.Controls.Add(this.DatumBisAddYear);
            this.PageDateInterval.Controls.Add(this.DatumBisAddMonth);
            this.PageDateInterval.Controls.Add(this.DatumBisAddDay);
            this.PageDateInterval.Controls.Add(this.DatumVonAddYear);
            this.PageDateInterval.Controls.Add(this.DatumVonAddMonth);
            this.PageDateInterval.Controls.Add(this.DatumVonAddDay);
            this.PageDateInterval.Controls.Add(this.DateSourceSelector);
            this.PageDateInterval.Controls.Add(this.DateSelectorLast);
            this.PageDateInterval.Controls.Add(this.DateSelectorFirst);
            this.PageDateInterval.MinimumSize = new System.Drawing.Size(50, 50);
            this.PageDateInterval.Name = PageName_PageDateInterval;
            this.PageDateInterval.Size = new System.Drawing.Size(552, 247);
            this.PageDateInterval.Text = "Datumsbereich";
            this.PageDateInterval.TextDescription = "";
            this.PageDateInterval.TextTitle = "";
            this.PageDateInterval.ToolTipTitle = "Page ToolTip";
            this.PageDateInterval.UniqueName = "F007F9D97A764E87F007F9D97A764E87";
            this.PageDateInterval.Enter += new System.EventHandler(this.PageDateInterval_Enter);
            this.PageDateInterval.Leave += new System.EventHandler(this.PageDateInterval_Leave);
            // 
            // DatumPreLastYear
            // 
            this.DatumPreLastYear.ButtonStyle = IxvoTia.OfficeKit.Krypton.Toolkit.ButtonStyle.Custom1;
            this.DatumPreLastYear.Location = new System.Drawing.Point(385, 115);
            this.DatumPreLastYear.Name = Name_LetztesJahr;
            this.DatumPreLastYear.Size = new System.Drawing.Size(106, 29);
            this.DatumPreLastYear.TabIndex = 6;
            this.DatumPreLastYear.TabStop = false;
            this.DatumPreLastYear.Values.Text = "letztes Jahr";
            // 
            // DatumPreAktYear
            // 
            this.DatumPreAktYear.ButtonStyle = IxvoTia.OfficeKit.Krypton.Toolkit.ButtonStyle.Custom1;
            this.DatumPreAktYear.Location = new System.Drawing.Point(385, 80);
            this.DatumPreAktYear.Name = Name_AktuellesJahr;
            this.DatumPreAktYear.Size = new System.Drawing.Size(106, 29);
            this.DatumPreAktYear.TabIndex = 5;
            this.DatumPreAktYear.TabStop = false;
            this.DatumPreAktYear.Values.Text = "aktuelles Jahr";
            // 
            // DatumPreLastQuartal
            // 
            this.DatumPreLastQuartal.ButtonStyle = IxvoTia.OfficeKit.Krypton.Toolkit.ButtonStyle.Custom1;
            this.DatumPreLastQuartal.Location = new System.Drawing.Point(226, 115);
            this.DatumPreLastQuartal.Name = Name_LetztesQuartal;
            this.DatumPreLastQuartal.Size = new System.Drawing.Size(153, 29);
            this.DatumPreLastQuartal.TabIndex = 4;
            this.DatumPreLastQuartal.TabStop = false;
            this.DatumPreLastQuartal.Values.Text = "letztes Quartal";
            // 
            // DatumPreAktQuartal
            // 
            this.DatumPreAktQuartal.ButtonStyle = IxvoTia.OfficeKit.Krypton.Toolkit.ButtonStyle.Custom1;
            this.DatumPreAktQuartal.Location = new System.Drawing.Point(226, 80);
            this.DatumPreAktQuartal.Name = Name_AktuellesQuartal;
            this.DatumPreAktQuartal.Size = new System.Drawing.Size(153, 29);
            this.DatumPreAktQuartal.TabIndex = 3;
            this.DatumPreAktQuartal.TabStop = false;
            this.DatumPreAktQuartal.Values.Text = "aktuelles Quartal";
            // 
            // DatumPreLastMonth
            // 
            this.DatumPreLastMonth.ButtonStyle = IxvoTia.OfficeKit.Krypton.Toolkit.ButtonStyle.Custom1;
            this.DatumPreLastMonth.Location = new System.Drawing.Point(114, 115);
            this.DatumPreLastMonth.Name = Name_LetzterMonat;
            this.DatumPreLastMonth.Size = new System.Drawing.Size(106, 29);
            this.DatumPreLastMonth.TabIndex = 2;
            this.DatumPreLastMonth.TabStop = false;
            this.DatumPreLastMonth.Values.Text = "letzter Monat";
            // 
            // DatumPreAktMonth
            // 
            this.DatumPreAktMonth.ButtonStyle = IxvoTia.OfficeKit.Krypton.Toolkit.ButtonStyle.Custom1;
            this.DatumPreAktMonth.Location = new System.Drawing.Point(114, 80);
            this.DatumPreAktMonth.Name = Name_AktuellerMonat;
            this.DatumPreAktMonth.Size = new System.Drawing.Size(106, 29);
            this.DatumPreAktMonth.TabIndex = 1;
            this.DatumPreAktMonth.TabStop = false;
            this.DatumPreAktMonth.Values.Text = "aktueller Monat";
            // 
            // DatumVonLbl
            // 
            this.DatumVonLbl.BackColor = System.Drawing.Color.Transparent;
            this.DatumVonLbl.Location = new System.Drawing.Point(58, 171);
            this.DatumVonLbl.Name = "DatumVonLbl";
            this.DatumVonLbl.Size = new System.Drawing.Size(50, 20);
            this.DatumVonLbl.TabIndex = 19;
            this.DatumVonLbl.Text = "von:";
            this.DatumVonLbl.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // DatumBisLbl
            // 
            this.DatumBisLbl.BackColor = System.Drawing.Color.Transparent;
            this.DatumBisLbl.Location = new System.Drawing.Point(58, 205);
            this.DatumBisLbl.Name = "DatumBisLbl";
            this.DatumBisLbl.Size = new System.Drawing.Size(50, 20);
            this.DatumBisLbl.TabIndex = 18;
            this.DatumBisLbl.Text = "bis:";
            this.DatumBisLbl.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // DatumKriteriumLbl
            // 
            this.DatumKriteriumLbl.BackColor = System.Drawing.Color.Transparent;
            this.DatumKriteriumLbl.Location = new System.Drawing.Point(26, 33);
            this.DatumKriteriumLbl.Name = "DatumKriteriumLbl";
            this.DatumKriteriumLbl.Size = new System.Drawing.Size(220, 20);
            this.DatumKriteriumLbl.TabIndex = 17;
            this.DatumKriteriumLbl.Text = "Nach welchem Datum soll gefiltert werden:";
            this.DatumKriteriumLbl.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // DatumBisIncYear
            // 
            this.DatumBisIncYear.ButtonStyle = IxvoTia.OfficeKit.Krypton.Toolkit.ButtonStyle.Custom1;
            this.DatumBisIncYear.Location = new System.Drawing.Point(114, 199);
            this.DatumBisIncYear.Name = Name_IncYearDatumBis;
            this.DatumBisIncYear.Size = new System.Drawing.Size(60, 28);
            this.DatumBisIncYear.TabIndex = 16;
            this.DatumBisIncYear.TabStop = false;
            this.DatumBisIncYear.Values.Text = "<<<";
            // 
            // DatumBisIncMonth
            // 
            this.DatumBisIncMonth.ButtonStyle = IxvoTia.OfficeKit.Krypton.Toolkit.ButtonStyle.Custom1;
            this.DatumBisIncMonth.Location = new System.Drawing.Point(180, 199);
            this.DatumBisIncMonth.Name = Name_IncMonthDatumBis;
            this.DatumBisIncMonth.Size = new System.Drawing.Size(40, 28);
            this.DatumBisIncMonth.TabIndex = 15;
            this.DatumBisIncMonth.TabStop = false;
            this.DatumBisIncMonth.Values.Text = "<<";
            // 
            // DatumBisIncDay
            // 
            this.DatumBisIncDay.ButtonStyle = IxvoTia.OfficeKit.Krypton.Toolkit.ButtonStyle.Custom1;
            this.DatumBisIncDay.Location = new System.Drawing.Point(226, 199);
            this.DatumBisIncDay.Name = Name_IncDayDatumBis;
            this.DatumBisIncDay.Size = new System.Drawing.Size(20, 28);
            this.DatumBisIncDay.TabIndex = 8;
            this.DatumBisIncDay.TabStop = false;
            this.DatumBisIncDay.Values.Text = "<";
            // 
            // DatumVonIncYear
            // 
            this.DatumVonIncYear.ButtonStyle = IxvoTia.OfficeKit.Krypton.Toolkit.ButtonStyle.Custom1;
            this.DatumVonIncYear.Location = new System.Drawing.Point(114, 168);
            this.DatumVonIncYear.Name = Name_IncYearDatumVon;
            this.DatumVonIncYear.Size = new System.Drawing.Size(60, 28);
            this.DatumVonIncYear.TabIndex = 13;
            this.DatumVonIncYear.TabStop = false;
            this.DatumVonIncYear.Values.Text = "<<<";
            // 
            // DatumVonIncMonth
            // 
            this.DatumVonIncMonth.ButtonStyle = IxvoTia.OfficeKit.Krypton.Toolkit.ButtonStyle.Custom1;
            this.DatumVonIncMonth.Location = new System.Drawing.Point(180, 168);
            this.DatumVonIncMonth.Name = Name_IncMonthDatumVon;
            this.DatumVonIncMonth.Size = new System.Drawing.Size(40, 28);
            this.DatumVonIncMonth.TabIndex = 12;
            this.DatumVonIncMonth.TabStop = false;
            this.DatumVonIncMonth.Values.Text = "<<";
            // 
            // DatumVonIncDay
            // 
            this.DatumVonIncDay.ButtonStyle = IxvoTia.OfficeKit.Krypton.Toolkit.ButtonStyle.Custom1;
            this.DatumVonIncDay.Location = new System.Drawing.Point(226, 168);
            this.DatumVonIncDay.Name = Name_IncDayDatumVon;
            this.DatumVonIncDay.Size = new System.Drawing.Size(20, 28);
            this.DatumVonIncDay.TabIndex = 7;
            this.DatumVonIncDay.TabStop = false;
            this.DatumVonIncDay.Values.Text = "<";
            // 
            // DatumBisAddYear
            // 
            this.DatumBisAddYear.ButtonStyle = IxvoTia.OfficeKit.Krypton.Toolkit.ButtonStyle.Custom1;
            this.DatumBisAddYear.Location = new System.Drawing.Point(431, 199);
            this.DatumBisAddYear.Name = Name_AddYearDatumBis;
            this.DatumBisAddYear.Size = new System.Drawing.Size(60, 28);
            this.DatumBisAddYear.TabIndex = 10;
            this.DatumBisAddYear.TabStop = false;
            this.DatumBisAddYear.Values.Text = ">>>";
            // 
            // DatumBisAddMonth
            // 
            this.DatumBisAddMonth.ButtonStyle = IxvoTia.OfficeKit.Krypton.Toolkit.ButtonStyle.Custom1;
            this.DatumBisAddMonth.Location = new System.Drawing.Point(385, 199);
            this.DatumBisAddMonth.Name = Name_AddMonthDatumBis;
            this.DatumBisAddMonth.Size = new System.Drawing.Size(40, 28);
            this.DatumBisAddMonth.TabIndex = 9;
            this.DatumBisAddMonth.TabStop = false;
            this.DatumBisAddMonth.Values.Text = ">>";
            // 
            // DatumBisAddDay
            // 
            this.DatumBisAddDay.ButtonStyle = IxvoTia.OfficeKit.Krypton.Toolkit.ButtonStyle.Custom1;
            this.DatumBisAddDay.Location = new System.Drawing.Point(359, 199);
            this.DatumBisAddDay.Name = Name_AddDayDatumBis;
            this.DatumBisAddDay.Size = new System.Drawing.Size(20, 28);
            this.DatumBisAddDay.TabIndex = 8;
            this.DatumBisAddDay.TabStop = false;
            this.DatumBisAddDay.Values.Text = ">";
            // 
            // DatumVonAddYear
            // 
            this.DatumVonAddYear.ButtonStyle = IxvoTia.OfficeKit.Krypton.Toolkit.ButtonStyle.Custom1;
            this.DatumVonAddYear.Location = new System.Drawing.Point(431, 168);
            this.DatumVonAddYear.Name = Name_AddYearDatumVon;
            this.DatumVonAddYear.Size = new System.Drawing.Size(60, 28);
            this.DatumVonAddYear.TabIndex = 7;
            this.DatumVonAddYear.TabStop = false;
            this.DatumVonAddYear.Values.Text = ">>>";
            // 
            // DatumVonAddMonth
            // 
            this.DatumVonAddMonth.ButtonStyle = IxvoTia.OfficeKit.Krypton.Toolkit.ButtonStyle.Custom1;
            this.DatumVonAddMonth.Location = new System.Drawing.Point(385, 168);
            this.DatumVonAddMonth.Name = Name_AddMonthDatumVon;
            this.DatumVonAddMonth.Size = new System.Drawing.Size(40, 28);
            this.DatumVonAddMonth.TabIndex = 6;
            this.DatumVonAddMonth.TabStop = false;
            this.DatumVonAddMonth.Values.Text = ">>";
            // 
            // DatumVonAddDay
            // 
            this.DatumVonAddDay.ButtonStyle = IxvoTia.OfficeKit.Krypton.Toolkit.ButtonStyle.Custom1;
            this.DatumVonAddDay.Location = new System.Drawing.Point(359, 168);
            this.DatumVonAddDay.Name = Name_AddDayDatumVon;
            this.DatumVonAddDay.Size = new System.Drawing.Size(20, 28);
            this.DatumVonAddDay.TabIndex = 5;
            this.DatumVonAddDay.TabStop = false;
            this.DatumVonAddDay.Values.Text = ">";
            // 
            // DateSourceSelector
            // 
            this.DateSourceSelector.AlwaysActive = false;
            this.DateSourceSelector.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.DateSourceSelector.DropDownWidth = 166;
            this.DateSourceSelector.FormattingEnabled = false;
            this.DateSourceSelector.Location = new System.Drawing.Point(252, 33);
            this.DateSourceSelector.MarkTextOnEnter = true;
            this.DateSourceSelector.Name = "DateSourceSelector";
            this.DateSourceSelector.ProvidedInfo = "";
            this.DateSourceSelector.ShowEditButton = false;
            this.DateSourceSelector.Size = new System.Drawing.Size(239, 21);
            this.DateSourceSelector.TabIndex = 0;
            this.DateSourceSelector.TabOnEnterKey = true;
            // 
            // DateSelectorLast
            // 
            this.DateSelectorLast.Chars_Allowed = "";
            this.DateSelectorLast.Date = null;
            this.DateSelectorLast.Location = new System.Drawing.Point(252, 203);
            this.DateSelectorLast.MarkTextOnEnter = true;
            this.DateSelectorLast.Name = "DateSelectorLast";
            this.DateSelectorLast.ProvidedInfo = "";
            this.DateSelectorLast.Size = new System.Drawing.Size(100, 20);
            this.DateSelectorLast.TabIndex = 2;
            this.DateSelectorLast.TabOnEnterKey = true;
            // 
            // DateSelectorFirst
            // 
            this.DateSelectorFirst.Chars_Allowed = "";
            this.DateSelectorFirst.Date = null;
            this.DateSelectorFirst.Location = new System.Drawing.Point(252, 172);
            this.DateSelectorFirst.MarkTextOnEnter = true;
            this.DateSelectorFirst.Name = "DateSelectorFirst";
            this.DateSelectorFirst.ProvidedInfo = "";
            this.DateSelectorFirst.Size = new System.Drawing.Size(100, 20);
            this.DateSelectorFirst.TabIndex = 1;
            this.DateSelectorFirst.TabOnEnterKey = true;
            // 
            // PageExtended
            // 
            this.PageExtended.Controls.Add(this.BEErweitert);
            this.PageExtended.Controls.Add(this.ErweitertExtraPanel);
            this.PageExtended.Controls.Add(this.OkDGVExtended);
            this.PageExtended.MinimumSize = new System.Drawing.Size(50, 50);
            this.PageExtended.Name = PageName_PageExtended;
            this.PageExtended.Padding = new System.Windows.Forms.Padding(0, 15, 0, 0);
            this.PageExtended.Size = new System.Drawing.Size(552, 247);
            this.PageExtended.Text = "Erweitert";
            this.PageExtended.TextDescription = "";
            this.PageExtended.TextTitle = "";
            this.PageExtended.ToolTipTitle = "Page ToolTip";
            this.PageExtended.UniqueName = "F1EECBC8596C4259F1EECBC8596C4259";
            // 
            // BEErweitert
            // 
            this.BEErweitert.BorderStyle = IxvoTia.OfficeKit.Krypton.Toolkit.PaletteBorderStyle.SeparatorHighProfile;
            this.BEErweitert.Location = new System.Drawing.Point(44, 146);
            this.BEErweitert.Name = "BEErweitert";
            this.BEErweitert.Size = new System.Drawing.Size(50, 1);
            this.BEErweitert.TabIndex = 5;
            this.BEErweitert.TabStop = false;
            this.BEErweitert.Text = "okBorderEdge1";
            // 
            // ErweitertExtraPanel
            // 
            this.ErweitertExtraPanel.Controls.Add(this.checkBoxInverted);
            this.ErweitertExtraPanel.Controls.Add(this.TemplateSelector);
            this.ErweitertExtraPanel.Controls.Add(this.OkRBtnAnyCriteria);
            this.ErweitertExtraPanel.Controls.Add(this.OkRBtnAllCriteria);
            this.ErweitertExtraPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.ErweitertExtraPanel.Location = new System.Drawing.Point(0, 174);
            this.ErweitertExtraPanel.Name = "ErweitertExtraPanel";
            this.ErweitertExtraPanel.PanelBackStyle = IxvoTia.OfficeKit.Krypton.Toolkit.PaletteBackStyle.PanelClient;
            this.ErweitertExtraPanel.Size = new System.Drawing.Size(552, 73);
            this.ErweitertExtraPanel.TabIndex = 4;
            // 
            // checkBoxInverted
            // 
            this.checkBoxInverted.Location = new System.Drawing.Point(13, 43);
            this.checkBoxInverted.Name = "checkBoxInverted";
            this.checkBoxInverted.Size = new System.Drawing.Size(406, 20);
            this.checkBoxInverted.TabIndex = 2;
            this.checkBoxInverted.Values.Text = "Filterergebnis umkehren (alle die nicht den Filterkriterien entsprechen)";
            // 
            // TemplateSelector
            // 
            this.TemplateSelector.AlwaysActive = false;
            this.TemplateSelector.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.Suggest;
            this.TemplateSelector.ButtonSpecs.AddRange(new IxvoTia.OfficeKit.Krypton.Toolkit.ButtonSpecAny[] {
            this.SpecialSaveToPlugin});
            this.TemplateSelector.DataSource = this.AvailableTemplatesSource;
            this.TemplateSelector.DisplayMember = "Filter";
            this.TemplateSelector.DropDownWidth = 245;
            this.TemplateSelector.FormattingEnabled = false;
            this.TemplateSelector.Location = new System.Drawing.Point(279, 9);
            this.TemplateSelector.MarkTextOnEnter = true;
            this.TemplateSelector.Name = "TemplateSelector";
            this.TemplateSelector.ProvidedInfo = "";
            this.TemplateSelector.ShowEditButton = false;
            this.TemplateSelector.Size = new System.Drawing.Size(261, 21);
            this.TemplateSelector.TabIndex = 3;
            this.TemplateSelector.TabOnEnterKey = true;
            this.TemplateSelector.ValueMember = "Filter";
            this.TemplateSelector.Visible = false;
            this.TemplateSelector.SelectedIndexChanged += new System.EventHandler(this.TemplateSelector_SelectedIndexChanged);
            // 
            // SpecialSaveToPlugin
            // 
            this.SpecialSaveToPlugin.Enabled = IxvoTia.OfficeKit.Krypton.Toolkit.ButtonEnabled.False;
            this.SpecialSaveToPlugin.KryptonCommand = this.CmdSaveToPlugin;
            this.SpecialSaveToPlugin.Style = IxvoTia.OfficeKit.Krypton.Toolkit.PaletteButtonStyle.NavigatorStack;
            this.SpecialSaveToPlugin.UniqueName = "9D6CC3CDF7F24E5F9D6CC3CDF7F24E5F";
            // 
            // CmdSaveToPlugin
            // 
            this.CmdSaveToPlugin.ActiveForAutomaticMenuGeneration = true;
            this.CmdSaveToPlugin.ExtraText = "";
            this.CmdSaveToPlugin.ImageLarge = null;
            this.CmdSaveToPlugin.ImageSmall = global::IxvoTia.Wo5.Tools.Properties.Resources.FileNew_16;
            this.CmdSaveToPlugin.ShortcutKeyDisplayString = "";
            this.CmdSaveToPlugin.ShortcutKeys = System.Windows.Forms.Keys.None;
            this.CmdSaveToPlugin.Text = "";
            this.CmdSaveToPlugin.TextLine1 = "";
            this.CmdSaveToPlugin.TextLine2 = "";
            this.CmdSaveToPlugin.Execute += new System.EventHandler(this.CmdSaveToPlugin_Execute);
            // 
            // AvailableTemplatesSource
            // 
            this.AvailableTemplatesSource.Filter = "[IsTemplate] OR [IsFreeFilter]";
            // 
            // OkRBtnAnyCriteria
            // 
            this.OkRBtnAnyCriteria.Location = new System.Drawing.Point(121, 13);
            this.OkRBtnAnyCriteria.Name = "OkRBtnAnyCriteria";
            this.OkRBtnAnyCriteria.Size = new System.Drawing.Size(122, 20);
            this.OkRBtnAnyCriteria.TabIndex = 1;
            this.OkRBtnAnyCriteria.Values.Text = "beliebige Kriterien";
            // 
            // OkRBtnAllCriteria
            // 
            this.OkRBtnAllCriteria.Checked = true;
            this.OkRBtnAllCriteria.Location = new System.Drawing.Point(13, 13);
            this.OkRBtnAllCriteria.Name = "OkRBtnAllCriteria";
            this.OkRBtnAllCriteria.Size = new System.Drawing.Size(90, 20);
            this.OkRBtnAllCriteria.TabIndex = 0;
            this.OkRBtnAllCriteria.Values.Text = "alle Kriterien";
            // 
            // OkDGVExtended
            // 
            this.OkDGVExtended.AllowUserToAddRows = false;
            this.OkDGVExtended.AllowUserToDeleteRows = false;
            this.OkDGVExtended.AllowUserToResizeColumns = false;
            this.OkDGVExtended.AllowUserToResizeRows = false;
            this.OkDGVExtended.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.OkDGVExtended.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.ColumnColumn,
            this.VglTyp,
            this.OperationColumn,
            this.ValueColumn,
            this.ValueTyp,
            this.SpecialEditor});
            this.OkDGVExtended.DrawInfoNoData = false;
            this.OkDGVExtended.EditMode = System.Windows.Forms.DataGridViewEditMode.EditOnEnter;
            this.OkDGVExtended.Location = new System.Drawing.Point(14, 34);
            this.OkDGVExtended.MultiSelect = false;
            this.OkDGVExtended.Name = "OkDGVExtended";
            this.OkDGVExtended.RowHeadersVisible = false;
            this.OkDGVExtended.RowHeadersWidth = 20;
            this.OkDGVExtended.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            this.OkDGVExtended.ScrollBars = System.Windows.Forms.ScrollBars.None;
            this.OkDGVExtended.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.CellSelect;
            this.OkDGVExtended.Size = new System.Drawing.Size(526, 96);
            this.OkDGVExtended.StandardTab = true;
            this.OkDGVExtended.TabIndex = 0;
            this.OkDGVExtended.CellClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.OkDGVExtended_CellClick);
            // 
            // SplitContainer0
            // 
            this.SplitContainer0.Cursor = System.Windows.Forms.Cursors.Default;
            this.SplitContainer0.Dock = System.Windows.Forms.DockStyle.Fill;
            this.SplitContainer0.IsSplitterFixed = true;
            this.SplitContainer0.Location = new System.Drawing.Point(0, 0);
            this.SplitContainer0.Name = "SplitContainer0";
            this.SplitContainer0.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // SplitContainer0.Panel1
            // 
            this.SplitContainer0.Panel1.Controls.Add(this.OKNavigatorFilter);
            this.SplitContainer0.Panel1.Padding = new System.Windows.Forms.Padding(15, 10, 15, 5);
            // 
            // SplitContainer0.Panel2
            // 
            this.SplitContainer0.Panel2.Controls.Add(this.ButtonContainer);
            this.SplitContainer0.Size = new System.Drawing.Size(584, 366);
            this.SplitContainer0.SplitterDistance = 288;
            this.SplitContainer0.SplitterWidth = 0;
            this.SplitContainer0.TabIndex = 0;
            // 
            // ButtonContainer
            // 
            this.ButtonContainer.Controls.Add(this.BtnSaveFilterAs);
            this.ButtonContainer.Controls.Add(this.InfoLbl);
            this.ButtonContainer.Controls.Add(this.CheckBoxColumnFilter);
            this.ButtonContainer.Controls.Add(this.OkButtonClearFilter);
            this.ButtonContainer.Controls.Add(this.OkButtonClose);
            this.ButtonContainer.Controls.Add(this.OkButtonShowAll);
            this.ButtonContainer.Controls.Add(this.OkButtonExecute);
            this.ButtonContainer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ButtonContainer.Location = new System.Drawing.Point(0, 0);
            this.ButtonContainer.Name = "ButtonContainer";
            this.ButtonContainer.Padding = new System.Windows.Forms.Padding(15, 0, 15, 0);
            this.ButtonContainer.Size = new System.Drawing.Size(584, 78);
            this.ButtonContainer.TabIndex = 3;
            // 
            // BtnSaveFilterAs
            // 
            this.BtnSaveFilterAs.KryptonCommand = this.CmdSaveToPlugin;
            this.BtnSaveFilterAs.Location = new System.Drawing.Point(351, 39);
            this.BtnSaveFilterAs.Name = "BtnSaveFilterAs";
            this.BtnSaveFilterAs.Size = new System.Drawing.Size(32, 29);
            this.BtnSaveFilterAs.TabIndex = 7;
            this.BtnSaveFilterAs.Values.Text = "okButton2";
            this.BtnSaveFilterAs.Visible = false;
            // 
            // InfoLbl
            // 
            this.InfoLbl.BackColor = System.Drawing.Color.Transparent;
            this.InfoLbl.Dock = System.Windows.Forms.DockStyle.Top;
            this.InfoLbl.Location = new System.Drawing.Point(15, 0);
            this.InfoLbl.Name = "InfoLbl";
            this.InfoLbl.Size = new System.Drawing.Size(554, 23);
            this.InfoLbl.TabIndex = 6;
            this.InfoLbl.Text = "Es werden nur Kriterien der aktuellen Tabreiterseite verwendet.";
            this.InfoLbl.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // CheckBoxColumnFilter
            // 
            this.CheckBoxColumnFilter.Location = new System.Drawing.Point(215, 39);
            this.CheckBoxColumnFilter.Name = "CheckBoxColumnFilter";
            this.CheckBoxColumnFilter.Size = new System.Drawing.Size(130, 20);
            this.CheckBoxColumnFilter.TabIndex = 5;
            this.CheckBoxColumnFilter.Text = "Alle Felder zeigen";
            this.CheckBoxColumnFilter.UseVisualStyleBackColor = true;
            this.CheckBoxColumnFilter.Visible = false;
            // 
            // OkButtonClearFilter
            // 
            this.OkButtonClearFilter.ButtonStyle = IxvoTia.OfficeKit.Krypton.Toolkit.ButtonStyle.Custom1;
            this.OkButtonClearFilter.KryptonCommand = this.CmdClearFilter;
            this.OkButtonClearFilter.Location = new System.Drawing.Point(115, 39);
            this.OkButtonClearFilter.Name = "OkButtonClearFilter";
            this.OkButtonClearFilter.Size = new System.Drawing.Size(94, 29);
            this.OkButtonClearFilter.TabIndex = 2;
            this.OkButtonClearFilter.Values.Text = "okButton2";
            // 
            // OkButtonClose
            // 
            this.OkButtonClose.KryptonCommand = this.CmdClose;
            this.OkButtonClose.Location = new System.Drawing.Point(482, 39);
            this.OkButtonClose.Name = "OkButtonClose";
            this.OkButtonClose.Size = new System.Drawing.Size(94, 29);
            this.OkButtonClose.TabIndex = 3;
            this.OkButtonClose.Values.Text = "okButton2";
            // 
            // OkButtonShowAll
            // 
            this.OkButtonShowAll.ButtonStyle = IxvoTia.OfficeKit.Krypton.Toolkit.ButtonStyle.Custom1;
            this.OkButtonShowAll.KryptonCommand = this.CmdShowAll;
            this.OkButtonShowAll.Location = new System.Drawing.Point(15, 39);
            this.OkButtonShowAll.Name = "OkButtonShowAll";
            this.OkButtonShowAll.Size = new System.Drawing.Size(94, 29);
            this.OkButtonShowAll.TabIndex = 1;
            this.OkButtonShowAll.Values.Text = "okButton2";
            // 
            // OkButtonExecute
            // 
            this.OkButtonExecute.KryptonCommand = this.CmdExecute;
            this.OkButtonExecute.Location = new System.Drawing.Point(382, 39);
            this.OkButtonExecute.Name = "OkButtonExecute";
            this.OkButtonExecute.Size = new System.Drawing.Size(94, 29);
            this.OkButtonExecute.TabIndex = 0;
            this.OkButtonExecute.Values.Text = "okButton1";
            // 
            // ColumnColumn
            // 
            this.ColumnColumn.DataPropertyName = "FilterField";
            this.ColumnColumn.DataSource = this.ColumnBindingSource;
            // The empty entry of the field list has no DBF value; it leaves the row without a field.
            this.ColumnColumn.DefaultCellStyle.DataSourceNullValue = null;
            this.ColumnColumn.HeaderText = "Feld";
            this.ColumnColumn.MaxDropDownItems = 20;
            this.ColumnColumn.Name = "ColumnColumn";
            this.ColumnColumn.Width = 210;
            // 
            // VglTyp
            // 
            this.VglTyp.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.VglTyp.DataPropertyName = "DtlVglType";
            this.VglTyp.DataSource = this.VglTypeBindingSource;
            this.VglTyp.HeaderText = "Details";
            this.VglTyp.Name = "VglTyp";
            this.VglTyp.ToolTipText = "Vergleichstyp bei Suche in Detaildatensätzen";
            this.VglTyp.Width = 52;
            // 
            // OperationColumn
            // 
            this.OperationColumn.DataPropertyName = "Operation";
            this.OperationColumn.DataSource = this.OperationBindingSource;
            this.OperationColumn.HeaderText = "Vergleich";
            this.OperationColumn.MaxDropDownItems = 20;
            this.OperationColumn.Name = "OperationColumn";
            this.OperationColumn.Width = 143;
            // 
            // ValueColumn
            // 
            this.ValueColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.ValueColumn.DataPropertyName = "Value";
            this.ValueColumn.HeaderText = "Kriterium";
            this.ValueColumn.Name = "ValueColumn";
            this.ValueColumn.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            // 
            // ValueTyp
            // 
            this.ValueTyp.DataPropertyName = "ValueType";
            this.ValueTyp.HeaderText = "Typ";
            this.ValueTyp.Name = "ValueTyp";
            this.ValueTyp.ReadOnly = true;
            this.ValueTyp.Visible = false;
            // 
            // SpecialEditor
            // 
            this.SpecialEditor.HeaderText = "SpezialEditor";
            this.SpecialEditor.Name = "SpecialEditor";
            this.SpecialEditor.Visible = false;
            // 
            // Filter
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.ClientSize = new System.Drawing.Size(584, 366);
            this.ControlBox = false;
            this.Controls.Add(this.SplitContainer0);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
            this.MaximizeBox = false;
            this.MaximumSize = new System.Drawing.Size(600, 400);
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(600, 400);
            this.Name = "Filter";
            this.StartPosition = System.Windows.Forms.FormStartPosition.WindowsDefaultBounds;
            this.Text = "Filter";
            this.TopMost = true;
            ((System.ComponentModel.ISupportInitialize)(this.OKNavigatorFilter)).EndInit();
            this.OKNavigatorFilter.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.PageSimple)).EndInit();
            this.PageSimple.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.OkDGVSimple)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.EntriesForLastItems)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.PageDateInterval)).EndInit();
            this.PageDateInterval.ResumeLayout(false);
            this.PageDateInterval.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.PageExtended)).EndInit();
            this.PageExtended.ResumeLayout(false);
            this.PageExtended.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ErweitertExtraPanel)).EndInit();
            this.ErweitertExtraPanel.ResumeLayout(false);
            this.ErweitertExtraPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.AvailableTemplatesSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.OkDGVExtended)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ColumnBindingSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.VglTypeBindingSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.OperationBindingSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.AvailableFiltersSource)).EndInit();
            this.SplitContainer0.Panel1.ResumeLayout(false);
            this.SplitContainer0.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.SplitContainer0)).EndInit();
            this.SplitContainer0.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.ButtonContainer)).EndInit();
            this.ButtonContainer.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion

    /// <summary>
    /// Builds the controls and restores the saved window state and bounds. It also attaches the
    /// date buttons to their two shared handlers. Filter data is wired only by the public
    /// constructors that chain here.
    /// </summary>
    private Filter()
    {
      SuspendLayout();
		    InitializeComponent();
		    // The base of 96 DPI makes WinForms scale the designer sizes by the current DPI
		    // divided by 96. At 144 DPI, for example, every size grows by 1.5.
		    AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
		    AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
		ResumeLayout(false);

        // Editing is started explicitly from CellClick instead of on enter.
        OkDGVExtended.EditMode = System.Windows.Forms.DataGridViewEditMode.EditProgrammatically;

        OkDGVExtended.ShowRowErrors = false;

        // The saved state, position and size are applied before the handle exists.
        // UpdateStartupSettings ignores changes until then, so these assignments do not overwrite
        // the stored values.
        if (IxvoTia.Wo5.Tools.Properties.Settings.Default.StartWindowState != FormWindowState.Normal)
        {
          WindowState  = IxvoTia.Wo5.Tools.Properties.Settings.Default.StartWindowState;
        }
        // Point.Empty means "no position stored yet". In that case the window is centred on its
        // parent.
        if (IxvoTia.Wo5.Tools.Properties.Settings.Default.MainMenuLocation != Point.Empty)
        {
          StartPosition = FormStartPosition.Manual;
          Location      = IxvoTia.Wo5.Tools.Properties.Settings.Default.MainMenuLocation;
        }
        else
        {
          StartPosition = FormStartPosition.CenterParent;
        }
        if (IxvoTia.Wo5.Tools.Properties.Settings.Default.StartSize != Size.Empty)
        {
          // The 600x400 MinimumSize and MaximumSize set in InitializeComponent still bound
          // whatever size is restored here.
          ClientSize = IxvoTia.Wo5.Tools.Properties.Settings.Default.StartSize;
        }


        // All six presets share one handler, which tells them apart by the sender's Name.
        this.DatumPreAktMonth.Click += CreateDateTimeIntervall;
        this.DatumPreLastMonth.Click += CreateDateTimeIntervall;
        this.DatumPreAktQuartal.Click += CreateDateTimeIntervall;
        this.DatumPreLastQuartal.Click += CreateDateTimeIntervall;
        this.DatumPreAktYear.Click += CreateDateTimeIntervall;
        this.DatumPreLastYear.Click += CreateDateTimeIntervall;
        // All twelve step buttons share IncAddDate in the same way.
        DatumVonAddDay.Click += IncAddDate;
        DatumBisAddDay.Click += IncAddDate;
        DatumVonIncDay.Click += IncAddDate;
        DatumBisIncDay.Click += IncAddDate;
        DatumVonAddMonth.Click += IncAddDate;
        DatumBisAddMonth.Click += IncAddDate;
        DatumVonIncMonth.Click += IncAddDate;
        DatumBisIncMonth.Click += IncAddDate;
        DatumVonAddYear.Click += IncAddDate;
        DatumBisAddYear.Click += IncAddDate;
        DatumVonIncYear.Click += IncAddDate;
        DatumBisIncYear.Click += IncAddDate;
    }

    /// <summary>
    /// Passes null as NameMapping to the main constructor, which hands it on to the FilterSession.
    /// </summary>
    public Filter(FilterService_DataTable Filters, DataSet SetStructure, string TableName, ICallbackMessages ApplyFilter)
      : this(Filters, SetStructure, TableName, null, ApplyFilter)
    { }

    /// <summary>
    /// Same as the previous constructor, but also sets a window title when one is given.
    /// </summary>
    public Filter(FilterService_DataTable Filters, DataSet SetStructure, string TableName, ICallbackMessages ApplyFilter, string Title)
      : this(Filters, SetStructure, TableName, null, ApplyFilter, Title)
    { }

    /// <summary>
    /// The order matters. The store is prepared before the list is built from it, and the list
    /// exists before the clear command loads "_ShowAll_". The session's lists are bound to the grid
    /// columns before the grid's own data source is set.
    /// </summary>
    public Filter(FilterService_DataTable Filters, DataSet SetStructure, string TableName, Dictionary<string, string> NameMapping, ICallbackMessages ApplyFilter)
      : this()
    {
      // This is stored first because CmdClearFilter.PerformExecute further down calls
      // ApplyFilter.SendMessage.
      this.ApplyFilter = ApplyFilter;

      // All binding changes below happen with layout suspended. The finally block resumes layout
      // even if a step throws.
      this.SuspendLayout();

      try
      {
          // Both remembered filters are set to the TRUE literal when they are missing or already
          // TRUE, so later lookups by these names always find an object.
          if (SqlConditionObject<bool>.IsNullOrTRUE(Filters.Objects[Filter.FN_FreeFilter]))
          {
              Filters.Objects[Filter.FN_FreeFilter] = IxvoTia.OfficeKit.Data.Conditions.Objects.CONST_LITERAL.TRUE_BOOL;
          }
          if (SqlConditionObject<bool>.IsNullOrTRUE(Filters.Objects[Filter.FN_DateFilter]))
          {
              Filters.Objects[Filter.FN_DateFilter] = IxvoTia.OfficeKit.Data.Conditions.Objects.CONST_LITERAL.TRUE_BOOL;
          }

          // DataTableCollection returns null for an unknown table name, so a TableName missing
          // from SetStructure makes the next access to Table.Columns throw.
          DataTable Table = SetStructure.Tables[TableName];
          this.Filters = Filters;
          this.Columns = Table.Columns;

          // The session gets the column set and the optional NameMapping, which is null when one
          // of the shorter constructors was used.
          this.FilterEditorSession = new FilterSession(this.Columns, NameMapping);

          // The list includes the two remembered filters, because they were guaranteed to exist in
          // the store just above.
          this.CreateFilterSource(this.Filters.GetAvailableFilters());

          // Vorlagenliste erstellen 
          this.TemplateSelector.SuspendLayout();
          try
          {
              // The data source is detached first so that changing DisplayMember/ValueMember does
              // not rebind against the designer-time member names.
              this.TemplateSelector.DataSource = null;

              // Both binding sources share one table. The designer filter "[IsTemplate] OR
              // [IsFreeFilter]" on AvailableTemplatesSource limits the selector to templates and
              // the last extended filter. Sorting by IsFreeFilter puts templates (false) before
              // the free filter (true).
              this.AvailableFiltersSource.DataSource = this.AvailableFiltersTable;
              this.AvailableTemplatesSource.DataSource = this.AvailableFiltersTable;
              this.AvailableTemplatesSource.Sort = "IsFreeFilter";

              // The selector shows the display name made from the store key and yields the
              // condition object itself as its value.
              this.TemplateSelector.DisplayMember = @"Display";
              this.TemplateSelector.ValueMember = @"Filter";
              this.TemplateSelector.DataSource = this.AvailableTemplatesSource;
          }
          finally
          {
              this.TemplateSelector.ResumeLayout();
          }


          // Runs the clear command once so the extended page starts from "_ShowAll_" with at least
          // EmptyFilterRowCount editor rows. It also sends "_ShowAll_" to the caller, so the shown
          // data is reset when the window opens.
          this.OKNavigatorFilter.SelectedPage = this.PageExtended;
          this.CmdClearFilter.PerformExecute();


          // Only fields whose type name is DateTime are offered as a date source.
          string TmpText = String.Format(@"({0}) AND ([{1}]='DateTime')", this.FilterEditorSession.Filter, @"TpN");

          // The session's own Filter expression is wrapped in parentheses and joined with the type
          // test by AND, so a field must pass both to be offered. The view is sorted by display
          // text.
          DataView TmpDV = new DataView(this.FilterEditorSession.FilterFields, TmpText, @"Disp", DataViewRowState.CurrentRows);
          // This binding source is used only by DateSourceSelector.
          OKBindingSource TmpBS = new OKBindingSource(TmpDV, null);


          // Without any DateTime field the date page cannot build a filter, so the page is
          // removed.
          if (TmpDV.Count == 0)
          {
              // The IndexOf check makes the removal run only while the page is still in the
              // navigator.
              if (OKNavigatorFilter.Pages.IndexOf(PageDateInterval) > -1)
              {
                  OKNavigatorFilter.Pages.Remove(PageDateInterval);
              }
          }


          // The field list is sorted by display text for the dropdowns.
          this.ColumnBindingSource.DataSource = this.FilterEditorSession.FilterFields;
          this.ColumnBindingSource.Sort = @"Disp";

          // These are the operations offered in the Vergleich column.
          this.OperationBindingSource.DataSource = this.FilterEditorSession.TypeOperations;


          // The grid writes the chosen DBF into the row's FilterField property, which is the
          // column's DataPropertyName, and shows Disp.
          this.ColumnColumn.ValueMember = @"DBF";
          this.ColumnColumn.DisplayMember = @"Disp";

          // The chosen FncType is written into the row's Operation property.
          this.OperationColumn.ValueMember = @"FncType";
          this.OperationColumn.DisplayMember = @"Funktion";

          // Detail comparison types are sorted by display text. The chosen CdT is written into
          // DtlVglType.
          this.VglTypeBindingSource.DataSource = this.FilterEditorSession.DtlTypes;
          this.VglTypeBindingSource.Sort = @"Dsp";

          this.VglTyp.ValueMember = @"CdT";
          this.VglTyp.DisplayMember = @"Dsp";


          // ValueMember is the DBF, so SetDateFilter can select a field by assigning a FilterField
          // to SelectedValue.
          this.DateSourceSelector.ValueMember = "DBF";
          this.DateSourceSelector.DisplayMember = @"Disp";
          this.DateSourceSelector.DataSource = TmpBS;


          // Each FilterPart in the session is one grid row. The columns find their values through
          // their DataPropertyName.
          this.OkDGVExtended.DataSource = this.FilterEditorSession.FilterParts;

          // Filterbearbeitung
          this.OkDGVExtended.CellBeginEdit += new System.Windows.Forms.DataGridViewCellCancelEventHandler(FilterPart.FilterEditorDataGridView_CellBeginEdit);
          // Delegates run in subscription order, so FilterPart's static edit handlers see each
          // edit before the session's own. Dispose detaches these four.
          this.OkDGVExtended.CellEndEdit += new System.Windows.Forms.DataGridViewCellEventHandler(FilterPart.FilterEditorDataGridView_CellEndEdit);

          this.OkDGVExtended.CellBeginEdit += new System.Windows.Forms.DataGridViewCellCancelEventHandler(this.FilterEditorSession.FilterEditorDataGridView_CellBeginEdit);
          this.OkDGVExtended.CellEndEdit += new System.Windows.Forms.DataGridViewCellEventHandler(this.FilterEditorSession.FilterEditorDataGridView_CellEndEdit);

          // Validated cells go back to the session, and painting is done by FilterPart's static
          // handler.
          this.OkDGVExtended.CellValidated += new System.Windows.Forms.DataGridViewCellEventHandler(this.FilterEditorSession.FilterEditorDataGridView_CellValidated);
          this.OkDGVExtended.CellPainting += new System.Windows.Forms.DataGridViewCellPaintingEventHandler(FilterPart.FilterEditorDataGridView_CellPainting);

          // The simple page is always removed here, so CmdDeleteFilter, which only works on that
          // page, never runs in this constructor path.
          if (this.OKNavigatorFilter.Pages.IndexOf(PageSimple) > -1)
          {
              this.OKNavigatorFilter.Pages.Remove(PageSimple);
          }
          // With the simple page gone, the extended page is selected again, so the window opens on
          // it.
          this.OKNavigatorFilter.SelectedPage = this.PageExtended;


          // All four description labels take the shared description colour.
          DatumKriteriumLbl.ForeColor = Wo5Colors.DescriptionLableForeColor;
          InfoLbl.ForeColor           = Wo5Colors.DescriptionLableForeColor;
          DatumVonLbl.ForeColor       = Wo5Colors.DescriptionLableForeColor;
          DatumBisLbl.ForeColor       = Wo5Colors.DescriptionLableForeColor;

          // False is passed because this constructor already holds layout suspended.
          AdjustLayout(false);
      }
    finally
      {
      this.ResumeLayout();
      }
    }

    /// <summary>
    /// A null or empty Title keeps the designer caption "Filter".
    /// </summary>
    public Filter(FilterService_DataTable Filters, DataSet SetStructure, string TableName, Dictionary<string, string> NameMapping, ICallbackMessages ApplyFilter, string Title)
      : this(Filters, SetStructure, TableName, NameMapping, ApplyFilter)
    {
      if (!String.IsNullOrEmpty(Title))
      {
        this.Text = Title;
      }
    }

    /// <summary>
    /// Each move is recorded through UpdateStartupSettings.
    /// </summary>
    protected override void OnLocationChanged(EventArgs e)
    {
      base.OnLocationChanged(e);
      this.UpdateStartupSettings();
    }

    /// <summary>
    /// Each resize is recorded in the same way as a move.
    /// </summary>
    protected override void OnClientSizeChanged(EventArgs e)
    {
      base.OnClientSizeChanged(e);
      this.UpdateStartupSettings();
    }

    private void UpdateStartupSettings()
    {
      // Location and size events fire during construction. Without this guard, designer defaults
      // would overwrite the stored settings.
      if (!this.IsHandleCreated)
      {
        return;
      }

      // Position and size are only stored in Normal state, so a maximized window does not save its
      // maximized bounds. Minimized changes are not stored at all.
      switch (this.WindowState)
      {
        // Location, size and state are stored together, so the next start restores a consistent
        // set.
        case FormWindowState.Normal:
          IxvoTia.Wo5.Tools.Properties.Settings.Default.MainMenuLocation = this.Location;
          IxvoTia.Wo5.Tools.Properties.Settings.Default.StartSize        = this.ClientSize;
          IxvoTia.Wo5.Tools.Properties.Settings.Default.StartWindowState = this.WindowState;
          break;

        case FormWindowState.Maximized:
          IxvoTia.Wo5.Tools.Properties.Settings.Default.StartWindowState = this.WindowState;
          break;
      }
    }

    /// <summary>
    /// The current bounds are recorded one last time, and then the user settings are written out
    /// through ApplicationSettingsBase.Save.
    /// </summary>
    protected override void OnSaveOnExit(FormClosingEventArgs e)
    {
      base.OnSaveOnExit(e);
      UpdateStartupSettings();
      IxvoTia.Wo5.Tools.Properties.Settings.Default.Save();
    }

    /// <summary>
    /// Holds one row per filter in the store. Its columns are created on the first call to
    /// CreateFilterSource.
    /// </summary>
    private DataTable AvailableFiltersTable = new DataTable();
    private string InactiveFilter = "True";
    /// <summary>
    /// Fills AvailableFiltersTable from the store's key/value pairs. The Is* columns are computed
    /// from Name, so they need no values here. For example, "Template_A" gets IsTemplate true, and
    /// FN_FreeFilter gets IsFreeFilter true.
    /// </summary>
    private void CreateFilterSource(KeyValuePair<string, SqlConditionObject>[] KVs)
    {
      // BeginLoadData suspends notifications, index upkeep and constraints while rows are added.
      // EndLoadData in the finally block turns them back on even if adding fails.
      AvailableFiltersTable.BeginLoadData();
      try
      {
        // Columns are created only once. Later calls just clear the rows, which keeps the computed
        // Is* columns and any bindings to them.
        if (AvailableFiltersTable.Columns.Count == 0)
        {
          AvailableFiltersTable.Columns.AddRange(new DataColumn[]{
            new DataColumn("Name", typeof (string)),
            new DataColumn("Display", typeof (string)),
            new DataColumn("Filter", typeof (SqlConditionObject<bool>)),
            new DataColumn("IsTemplate", typeof(bool), String.Format("[{0}] LIKE '{1}*'", "Name", "Template_")),
            new DataColumn("IsPreset", typeof(bool), String.Format("[{0}] LIKE '{1}*'", "Name", "Preset_")),
            new DataColumn("IsDateFilter", typeof(bool), String.Format("[{0}] = '{1}'", "Name", FN_DateFilter)),
            new DataColumn("IsFreeFilter", typeof(bool), String.Format("[{0}] = '{1}'", "Name", FN_FreeFilter))});
        }
        else
        {
          AvailableFiltersTable.Rows.Clear();
        }

        foreach (KeyValuePair<string, SqlConditionObject> KV in KVs)
        {
          // Only Name, Display and Filter are supplied, and the computed columns fill themselves.
          AvailableFiltersTable.Rows.Add(new Object[] { KV.Key, FilterService_DataTable.GetDisplayName(KV.Key), KV.Value });
        }
        // False tells bound controls that only the rows changed and not the schema, so they reread
        // the items.
        this.AvailableFiltersSource.ResetBindings(false);
        this.AvailableTemplatesSource.ResetBindings(false);
        this.TemplateSelector.Refresh();
      }
      finally
      {
        AvailableFiltersTable.EndLoadData();
      }
    }

    /// <summary>
    /// When true, TemplateSelector_SelectedIndexChanged ignores selection changes. It is set while
    /// the list is rebuilt, while the selector text is set for a template, and in Dispose.
    /// </summary>
    private bool SuppressFilterSourceEvents = false;
    /// <summary>
    /// Rebuilding the rows moves the selector's selection. With suppression in force, that move
    /// does not load a filter into the grid.
    /// </summary>
    private void RefreshFilterSource()
    {
      // The previous flag is restored rather than reset to false, so nested suppressions stay in
      // force.
      bool SuppressedBeforRefresh = this.SuppressFilterSourceEvents;
      this.SuppressFilterSourceEvents = true;
      try
      {
        this.CreateFilterSource(this.Filters.GetAvailableFilters());
      }
      finally
      {
        this.SuppressFilterSourceEvents = SuppressedBeforRefresh;
      }
    }

    /// <summary>
    /// Places the grid and separator by hand from the page size. For example, with page height 247,
    /// top padding 15, bottom panel 73 and separator 1, the grid is 158 high, and the separator
    /// sits at y 173 directly above the panel at 174.
    /// </summary>
    private void AdjustLayout(bool suspendLayout)
    {
      // Callers that already hold layout suspended pass false, so this method neither suspends nor
      // resumes layout.
      if (suspendLayout)
      {
        this.SuspendLayout();
      }
      try
      {
        // The grid fills the page below the top padding and above the separator and bottom panel.
        // The separator sits directly under the grid.
        this.OkDGVExtended.Location = new System.Drawing.Point(0,this.PageExtended.Padding.Top);
        this.OkDGVExtended.Width = this.PageExtended.Width;
        this.OkDGVExtended.Height = this.PageExtended.Height - this.PageExtended.Padding.Top - this.ErweitertExtraPanel.Height - this.BEErweitert.Height;

        this.BEErweitert.Location = new System.Drawing.Point(0, this.OkDGVExtended.Height + this.PageExtended.Padding.Top);
        this.BEErweitert.Width = this.PageExtended.Width;

        this.BEErweitert.Anchor = AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Top;
        this.OkDGVExtended.Anchor = AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Top | AnchorStyles.Bottom;

        // Each dropdown list opens exactly as wide as its column.
        this.ColumnColumn.DropDownWidth = this.ColumnColumn.Width;
        this.OperationColumn.DropDownWidth = this.OperationColumn.Width;
      }
      finally
      {
        if (suspendLayout)
        {
          this.ResumeLayout(false);
        }
      }
    }


    /// <summary>
    /// Only forwards to the base initialization.
    /// </summary>
    protected override void Initialize()
    {
      base.Initialize();
    }

    private int CombinationMode
    {
        get
        {
            // The mode is packed into one int. The magnitude is the AND/OR value and the sign is
            // the inversion flag, so negative means "invert result". GetFilter and SetFilter
            // exchange this same encoding, so the two must stay in step.
            return (( this.checkBoxInverted.Checked ? -1 :  1 ) * 
                    ( this.OkRBtnAllCriteria.Checked ? (int)ConditionObjects.AND : (int)ConditionObjects.OR)
                   );
        }
        set
        {
            // Only the magnitude picks the radio button. Any value whose absolute value is neither
            // AND nor OR throws, so SetFilter must only return those two codes, with or without
            // sign.
            switch (Math.Abs(value))
            {
                case (int)ConditionObjects.AND: this.OkRBtnAllCriteria.Checked = true; break;
                case (int)ConditionObjects.OR : this.OkRBtnAnyCriteria.Checked = true; break;
                default: throw new ArgumentException("Wert kann nicht in AND oder OR umgewandelt werden.", nameof(value));
            }
            // The sign is applied after the radio button so that both parts are restored from the
            // single value.
            this.checkBoxInverted.Checked = (value < 0);
        }
    }

    /// <summary>
    /// Name of the filter last loaded into the grid, or null before the first load. It is set by
    /// OkDGVExtended_LoadFilter and SaveAs and compared on each selector change.
    /// </summary>
    private string actualFilter;

        private void TemplateSelector_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (this.SuppressFilterSourceEvents) { return; }

            // The item is a DataRowView of AvailableFiltersTable, because the selector is bound
            // through AvailableTemplatesSource.
            DataRow SelectedFilter = ((DataRowView)this.TemplateSelector.SelectedItem).Row;
            string Name = (string)SelectedFilter[@"Name"];
            // Re-selecting the filter that is already loaded does nothing, so the user's edits in
            // the grid are kept.
            if (Name == this.actualFilter) { return; }

            // Template rows have their values cleared after loading. Any other row, which given
            // the binding filter is the free filter, is loaded as stored.
            if ((bool)SelectedFilter[@"IsTemplate"])
            {
                OkDGVExtended_LoadFilterAsTemplate(Name);
            }
            else
            {
                OkDGVExtended_LoadFilter(Name);
            }
        }

        /// <summary>
        /// OkDGVExtended_LoadFilter sets actualFilter to the template name, so picking the same
        /// template again is ignored even though the selector now reads "freier Filter".
        /// </summary>
        private void OkDGVExtended_LoadFilterAsTemplate(string TemplateName)
        {
            OkDGVExtended.SuspendLayout();
            try
            {
                this.OkDGVExtended_LoadFilter(TemplateName);
                // RowCount includes the blank rows added by padding, and clearing them changes
                // nothing.
                for (int i = 0; i < this.OkDGVExtended.RowCount; i++)
                {
                    // A template only supplies fields and operators; its criteria values are
                    // cleared.
                    this.OkDGVExtended.Rows[i].Cells["ValueColumn"].Value = null;
                }
            }
            finally
            {
                OkDGVExtended.ResumeLayout();
            }

            bool FilterSourceNotificationFlag = this.SuppressFilterSourceEvents;
            // Setting the text would otherwise fire SelectedIndexChanged and load a filter again.
            this.SuppressFilterSourceEvents = true;
            try
            {
                this.TemplateSelector.Text = "freier Filter";
            }
            finally
            {
                this.SuppressFilterSourceEvents = FilterSourceNotificationFlag;
            }
        }

        /// <summary>
        /// Takes the named condition from the store, lets the session split it into grid rows, and
        /// restores AND/OR and inversion from the code SetFilter returns. It then pads to
        /// EmptyFilterRowCount rows and records the name as loaded.
        /// </summary>
        private void OkDGVExtended_LoadFilter(string FilterName)
        {
            this.OkDGVExtended.SuspendLayout();
            try
            {
                SqlConditionObject<bool> Filter = Filters[FilterName] as SqlConditionObject<bool>;
                // A missing or always-true filter is replaced by an empty ALL, so the editor still
                // gets a condition to split into parts.
                if (SqlConditionObject<bool>.IsNullOrTRUE(Filter))
                {
                    Filter = this.CreateEmptyFilter();
                }

                // When a different filter was loaded before, its name is passed to OptionalSaveAs
                // before the grid contents are replaced.
                if (!String.IsNullOrEmpty(actualFilter))
                {
                    if (!actualFilter.Equals(FilterName))
                    {
                        this.OptionalSaveAs(actualFilter);
                    }
                }

                this.OkDGVExtended.ClearSelection();
                // The code SetFilter returns passes through the CombinationMode setter, which
                // accepts only AND or OR in either sign.
                this.CombinationMode = (int)this.FilterEditorSession.SetFilter(Filter);

                // Editor auffüllen
                for (int i = FilterEditorSession.FilterParts.Count; i < EmptyFilterRowCount; i++)
                {
                  FilterEditorSession.FilterParts.Add(new FilterPart());
                }

                actualFilter = FilterName;
                // The selector shows the display form of the key rather than the key itself.
                TemplateSelector.Text = FilterService_DataTable.GetDisplayName(FilterName);
            }
            finally
            {
                OkDGVExtended.ResumeLayout();
            }
        }

        private void OptionalSaveAs(string FilterName)
        {
            return;
        }

        /// <summary>
        /// Builds a condition from the grid and the current combination mode, and stores it under
        /// FilterName. It then marks that name as loaded and rebuilds the filter list under
        /// suppression.
        /// </summary>
        private void SaveAs(string FilterName)
        {
            SqlConditionObject<bool> Filter = FilterEditorSession.GetFilter((ConditionObjects)this.CombinationMode);
            Filters[FilterName] = Filter;
            this.actualFilter = FilterName;
            this.RefreshFilterSource();
        }

        /// <summary>
        /// An ALL over zero conditions has no parts, so loading it leaves the grid with only the
        /// EmptyFilterRowCount blank rows.
        /// </summary>
        private SqlConditionObject<bool> CreateEmptyFilter()
        {
            return new IxvoTia.OfficeKit.Data.Conditions.Logic.ALL(new SqlConditionObjectArray <bool>(new SqlConditionObject<bool>[0]));
        }

        private void CheckBoxColumnFilter_CheckedChanged(object sender, EventArgs e)
        {
            return;
        }

        private void CmdSaveToPlugin_Execute(object sender, EventArgs e)
        {
        }

        private void CmdClearFilter_Execute(object sender, EventArgs e)
        {
            // Only the criteria of the visible page are cleared and reset to "_ShowAll_". Other
            // pages do nothing.
            switch (this.OKNavigatorFilter.SelectedPage.Name)
            {
                case Filter.PageName_PageExtended:
                    OkDGVExtended_LoadFilter("_ShowAll_");
                    // The remembered extended filter becomes whatever the store holds under
                    // "_ShowAll_".
                    this.Filters[FN_FreeFilter] = this.Filters["_ShowAll_"];
                    this.ApplyFilter.SendMessage("_ShowAll_");
                    return;

                case PageName_PageDateInterval:
                    // With both boxes empty, CmdExecute on this page does nothing until both are
                    // filled again.
                    DateSelectorFirst.Text = string.Empty;
                    DateSelectorLast.Text = string.Empty;
                    this.Filters[FN_DateFilter] = this.Filters["_ShowAll_"];
                    this.ApplyFilter.SendMessage("_ShowAll_");
                    return;
            }
        }

        /// <summary>
        /// The window is paused through IModelessDialogUIHandling instead of having Close called on
        /// it.
        /// </summary>
        private void CmdClose_Execute(object sender, EventArgs e)
        {
            ((IModelessDialogUIHandling)this).Pause();
        }

        /// <summary>
        /// Takes the Name cell of the current row on the simple page and sets that store entry to
        /// null. It then rebuilds the filter list.
        /// </summary>
        private void CmdDeleteFilter_Execute(object sender, EventArgs e)
        {
            if (this.OKNavigatorFilter.SelectedPage != this.PageSimple) { return; }

            string SelectedName = this.OkDGVSimple.Rows[this.OkDGVSimple.CurrentCellAddress.Y].Cells["Name"].Value as string;
            if (SelectedName == null) { return; }
            this.Filters[SelectedName] = null;
            RefreshFilterSource();
        }

        /// <summary>
        /// Acts only on the visible page. Any other page name falls through the switch and nothing
        /// is sent.
        /// </summary>
        private void CmdExecute_Execute(object sender, EventArgs e)
        {
            switch (this.OKNavigatorFilter.SelectedPage.Name)
            {
                case PageName_PageExtended:
                    // The grid rows are combined with AND or OR, and inverted when CombinationMode
                    // is negative.
                    Filters[FN_FreeFilter] = FilterEditorSession.GetFilter((ConditionObjects)this.CombinationMode);
                    // A filter that prints as "(True)" restricts nothing, so the caller gets the
                    // show-all message instead of the named filter.
                    if (Filters[FN_FreeFilter].ToString() == "(True)")
                        ApplyFilter.SendMessage("_ShowAll_");
                    else
                        ApplyFilter.SendMessage(FN_FreeFilter);
                    return;

                case PageName_PageDateInterval:
                    // The date filter is only applied when both ends are filled. Otherwise the
                    // click does nothing.
                    if (!String.IsNullOrEmpty(DateSelectorFirst.Text) && !String.IsNullOrEmpty(DateSelectorLast.Text))
                    {
                        // The stored date filter is what SetDateFilter later reads back when the
                        // page is first entered.
                        Filters[FN_DateFilter] = GetDateFilter();
                        ApplyFilter.SendMessage(FN_DateFilter);
                    }
                    return;
            }
        }

        /// <summary>
        /// Neither the store nor the editor contents change; only the caller is told to show
        /// everything.
        /// </summary>
        private void  CmdShowAll_Execute(object sender, EventArgs e)
        {
          ApplyFilter.SendMessage("_ShowAll_");
        }

		/// <summary>
		/// Builds "field &gt;= first" AND "field &lt;= last" on the selected DateTime field. The
		/// end is moved to 23:59:59 so the whole last day counts. For example, a last date of
		/// 31.03. becomes 31.03. 23:59:59.
		/// </summary>
		private SqlConditionObject GetDateFilter()
        { 
            // Ermittle die Datenbankspalte
            DataRow DBColumn = ((DataRowView)this.DateSourceSelector.SelectedItem).Row;

            // parameterbehaftete 
            List<FilterPart> Parts = new List<FilterPart>(new FilterPart[]{ 
                     new FilterPart((SqlConditionObject)DBColumn["DBF"], typeof(MOREOREQUAL<>), (DateTime)DateSelectorFirst.Date, null),
                     new FilterPart((SqlConditionObject)DBColumn["DBF"], typeof(LESSOREQUAL<>), ((DateTime)DateSelectorLast.Date).Date.AddHours(23).AddMinutes(59).AddSeconds(59), null)});

            // The session combines the two parts with AND, which is the shape SetDateFilter checks
            // for.
            SqlConditionObject Filter = FilterEditorSession.GetFilter(ConditionObjects.AND, Parts);

            return Filter;
        }

        private bool SetDateFilter()
        {
            try
            {
                List<FilterPart> Parts = new List<FilterPart>();

                // The date page only takes over the stored date filter if it has exactly the shape
                // GetDateFilter produces: AND of ">=" and "<=" on the same DateTime field. Any
                // other shape leaves the page empty, and so does an exception, because the catch
                // below swallows it.
                if (ConditionObjects.AND == this.FilterEditorSession.GetFilterParts((SqlConditionObject<bool>)Filters[FN_DateFilter], Parts) &&
                    Parts.Count == 2 &&
                    Parts[0].Operation == typeof(MOREOREQUAL<>) &&
                    Parts[1].Operation == typeof(LESSOREQUAL<>) &&
                    (Parts[0].FilterField.Equals(Parts[1].FilterField)) &&
                    typeof(DateTime).IsAssignableFrom(Parts[0].ValueType))
                {
                    // The selected value matches because DateSourceSelector uses DBF as its
                    // ValueMember.
                    this.DateSourceSelector.SelectedValue = Parts[0].FilterField;
                    this.DateSelectorFirst.Text = Parts[0].Value;
                    this.DateSelectorLast.Text = Parts[1].Value;
                    return true;
                }
            }
            catch {}

            return false;
        }

        /// <summary>
        /// Set to false after the first visit to the date page.
        /// </summary>
        private bool DatePageNotInitialized = true;
        private void PageDateInterval_Enter(object sender, EventArgs e)
        {
            // The stored date filter is loaded into the controls only on the first visit, so later
            // visits keep what the user typed.
            if (this.DatePageNotInitialized)
            {
                this.SetDateFilter();
                this.DatePageNotInitialized = false;
            }
        }

        private void PageDateInterval_Leave(object sender, EventArgs e)
        {
            return;
        }

		/// <summary>
		/// Each preset sets a DateOffset's StartPoint to the start of the current month or year and
		/// adds Amount as years, months and days. For "letzter Monat" on 15 May, the start plus -1
		/// month gives 1 April, and the start minus one day gives 30 April.
		/// </summary>
		private void CreateDateTimeIntervall(object sender, EventArgs e)
		{
			//datum aktueller Monat bis Heute
			DateOffset dt = new DateOffset();
			// Only the quarter presets set this value.
			int Quartal = 0;
			// A Name matching no preset leaves both date boxes unchanged.
			switch (((OKButton)sender).Name)
            {
			case Name_AktuellerMonat:
				dt.Amount = new IxvoTia.OfficeKit.TimeSpanExtra(TimeSpan.Zero);
				dt.StartPoint = DateOffset.OffsetStartPoint.Month;
				DateSelectorFirst.Date = dt.GetResultDateTime().ToShortDateString();
				// Unlike the quarter and year presets, the current month ends today rather than at
				// month end.
				DateSelectorLast.Date = DateTime.Now.ToShortDateString();
				break;
			case Name_LetzterMonat:
				//datum von letzter Monat bis letzter Tag des letzen Monats
				dt.Amount = new IxvoTia.OfficeKit.TimeSpanExtra(0, -1, 0);
				dt.StartPoint = DateOffset.OffsetStartPoint.Month;
				DateSelectorFirst.Date = dt.GetResultDateTime().ToShortDateString();
				dt.Amount = new IxvoTia.OfficeKit.TimeSpanExtra(TimeSpan.FromDays(-1));
				dt.StartPoint = DateOffset.OffsetStartPoint.Month;
				DateSelectorLast.Date = dt.GetResultDateTime().ToShortDateString();
				break;
			case Name_AktuellesQuartal:
				// datum vom ersten Tag des Qaurtals bis Heute
				Quartal = GetAktQuartal();
				// Quarter start is taken as an offset of (Quartal - 1) * 3 months from the start
				// of the year. For Quartal 3 that is 6 months, so 1 July. The end is Quartal * 3
				// months minus one day, so 9 months minus one day, which gives 30 September.
				dt.Amount = new IxvoTia.OfficeKit.TimeSpanExtra(0, (Quartal - 1) * 3, 0);
				dt.StartPoint = DateOffset.OffsetStartPoint.Year;
				DateSelectorFirst.Date = dt.GetResultDateTime().ToShortDateString();
				dt.Amount = new IxvoTia.OfficeKit.TimeSpanExtra(0, Quartal * 3, -1);
				dt.StartPoint = DateOffset.OffsetStartPoint.Year;
				DateSelectorLast.Date = dt.GetResultDateTime().ToShortDateString();
				break;
			case Name_LetztesQuartal:
				//datum vom ersten Tag des letzten Quartals bis zum letzten Tag des letzen Quartals
				Quartal = GetAktQuartal();
				// In the first quarter the previous quarter lies in the previous year. It is
				// written directly as -1 year +9 months (1 October) up to -1 year +12 months -1
				// day (31 December), so the general formula below never sees Quartal 0.
				if (Quartal == 1)
				{
					dt.Amount = new IxvoTia.OfficeKit.TimeSpanExtra(-1, 9, 0);
					dt.StartPoint = DateOffset.OffsetStartPoint.Year;
					DateSelectorFirst.Date = dt.GetResultDateTime().ToShortDateString();
					dt.Amount = new IxvoTia.OfficeKit.TimeSpanExtra(-1, 12, -1);
					dt.StartPoint = DateOffset.OffsetStartPoint.Year;
					DateSelectorLast.Date = dt.GetResultDateTime().ToShortDateString();
					break;
				}
				// From here on, Quartal is the previous quarter of the same year. For example, 2
				// turns into 1, giving 1 January to 31 March.
				Quartal -= 1;
				dt.Amount = new IxvoTia.OfficeKit.TimeSpanExtra(0, (Quartal - 1) * 3, 0);
				dt.StartPoint = DateOffset.OffsetStartPoint.Year;
				DateSelectorFirst.Date = dt.GetResultDateTime().ToShortDateString();
				dt.Amount = new IxvoTia.OfficeKit.TimeSpanExtra(0, Quartal * 3, -1);
				dt.StartPoint = DateOffset.OffsetStartPoint.Year;
				DateSelectorLast.Date = dt.GetResultDateTime().ToShortDateString();
				break;
			case Name_AktuellesJahr:
				//datum vom ersten Tag des aktuellen Jahres bis Heute
				dt.Amount = new IxvoTia.OfficeKit.TimeSpanExtra(TimeSpan.Zero);
				dt.StartPoint = DateOffset.OffsetStartPoint.Year;
				DateSelectorFirst.Date = dt.GetResultDateTime().ToShortDateString();
				// One year forward from the year start minus one day gives 31 December, so
				// "current year" covers the whole year, not just up to today.
				dt.Amount = new IxvoTia.OfficeKit.TimeSpanExtra(1, 0, -1);
				dt.StartPoint = DateOffset.OffsetStartPoint.Year;
				DateSelectorLast.Date = dt.GetResultDateTime().ToShortDateString();
				break;
			case Name_LetztesJahr:
				//datum vom ersten Tag des Letzen Jahres bis letzter Tag des letzten Jahres
				dt.Amount = new IxvoTia.OfficeKit.TimeSpanExtra(-1, 0, 0);
				dt.StartPoint = DateOffset.OffsetStartPoint.Year;
				DateSelectorFirst.Date = dt.GetResultDateTime().ToShortDateString();
				// Year start minus one day is 31 December of the previous year.
				dt.Amount = new IxvoTia.OfficeKit.TimeSpanExtra(0, 0, -1);
				dt.StartPoint = DateOffset.OffsetStartPoint.Year;
				DateSelectorLast.Date = dt.GetResultDateTime().ToShortDateString();
				break;
			}
		}

		private void IncAddDate(object sender, EventArgs e)
		{
			//In Datumsfeld DatumVonFeld einen Tag addieren
			DateOffset dt = new DateOffset();
			// The button name chooses the field and the step. "Add" moves forward and "Inc" moves
			// back, and text that is not a date leaves the field unchanged.
			switch (((OKButton)sender).Name)
            {
            case Name_AddDayDatumVon: 
                if (IsDate(DateSelectorFirst.Text))
                {
                    // DateTime.Parse reads the text with the current culture. Date drops the time
                    // before the result is written back as a short date.
                    DateSelectorFirst.Date = DateTime.Parse(DateSelectorFirst.Text).AddDays(1).Date.ToShortDateString();
                }
                break;
            //In Datumsfeld DatumVonFeld einen Tag abziehen
            case Name_IncDayDatumVon:
                if (IsDate(DateSelectorFirst.Text))
                {
                    DateSelectorFirst.Date = DateTime.Parse(DateSelectorFirst.Text).AddDays(-1).Date.ToShortDateString();
                }
                break;//In Datumsfeld DatumBisFeld einen Tag addieren
			case Name_AddDayDatumBis:
				if (IsDate(DateSelectorLast.Text))
				{
					DateSelectorLast.Date = DateTime.Parse(DateSelectorLast.Text).AddDays(1).Date.ToShortDateString();
				}
				break;//In Datumsfeld DatumBisFeld einen Tag abziehen
			case Name_IncDayDatumBis:
				if (IsDate(DateSelectorLast.Text))
				{
					DateSelectorLast.Date = DateTime.Parse(DateSelectorLast.Text).AddDays(-1).Date.ToShortDateString();
				}
				break;//In Datumsfeld DatumVonFeld einen Monat addieren
			case Name_AddMonthDatumVon:
				if (IsDate(DateSelectorFirst.Text))
				{
					// AddMonths clamps to the month's last day, so 31 January plus one month gives
					// the end of February.
					DateSelectorFirst.Date = DateTime.Parse(DateSelectorFirst.Text).AddMonths(1).Date.ToShortDateString();
				}
				break;//In Datumsfeld DatumVonFeld einen Monat abziehen
			case Name_IncMonthDatumVon:
				if (IsDate(DateSelectorFirst.Text))
				{
					DateSelectorFirst.Date = DateTime.Parse(DateSelectorFirst.Text).AddMonths(-1).Date.ToShortDateString();
				}
				break;//In Datumsfeld DatumBisFeld einen Monat addieren
			case Name_AddMonthDatumBis:
				if (IsDate(DateSelectorLast.Text))
				{
					DateSelectorLast.Date = DateTime.Parse(DateSelectorLast.Text).AddMonths(1).Date.ToShortDateString();
				}
				break;//In Datumsfeld DatumBisFeld einen Monat abziehen
			case Name_IncMonthDatumBis:
				if (IsDate(DateSelectorLast.Text))
				{
					DateSelectorLast.Date = DateTime.Parse(DateSelectorLast.Text).AddMonths(-1).Date.ToShortDateString();
				}
				break;//In Datumsfeld DatumVonFeld ein Jahr addieren
			case Name_AddYearDatumVon:
				if (IsDate(DateSelectorFirst.Text))
				{
					DateSelectorFirst.Date = DateTime.Parse(DateSelectorFirst.Text).AddYears(1).Date.ToShortDateString();
				}
				break;//In Datumsfeld DatumVonFeld ein Jahr abziehen
			case Name_IncYearDatumVon:
				if (IsDate(DateSelectorFirst.Text))
				{
					DateSelectorFirst.Date = DateTime.Parse(DateSelectorFirst.Text).AddYears(-1).Date.ToShortDateString();
				}
				break;//In Datumsfeld DatumBisFeld ein Jahr addieren
			case Name_AddYearDatumBis:
				if (IsDate(DateSelectorLast.Text))
				{
					DateSelectorLast.Date = DateTime.Parse(DateSelectorLast.Text).AddYears(1).Date.ToShortDateString();
				}
				break;//In Datumsfeld DatumBisFeld ein Jahr abziehen
			case Name_IncYearDatumBis:
				if (IsDate(DateSelectorLast.Text))
				{
					DateSelectorLast.Date = DateTime.Parse(DateSelectorLast.Text).AddYears(-1).Date.ToShortDateString();
				}
				break;
            default: break;
            }
		}

        /// <summary>
        /// Parses with the current culture. Any parse exception makes the method return false.
        /// </summary>
        private static bool IsDate(object obj)
        {
            string strDate = obj.ToString();
            try
            {
                DateTime d = DateTime.Parse(strDate);
                // MinValue and MaxValue are rejected because the step buttons would overflow
                // adding or subtracting from them.
                if (d == DateTime.MinValue || d == DateTime.MaxValue)
                {
                    return false;
                }
                return true;
            }
            catch
            {
                return false;
            }
        }

		/// <summary>
		/// Derives the quarter from today's month. August, for example, gives 3.
		/// </summary>
		private int GetAktQuartal()
		{
			int monat = System.DateTime.Today.Month;
			int Quartal = 1;
            switch (monat)
            {
                case 1:
                case 2:
                case 3:
                    Quartal = 1;
                    break;
                case 4:
                case 5:
                case 6:
                    Quartal = 2;
                    break;
                case 7:
                case 8:
                case 9:
                    Quartal = 3;
                    break;
                case 10:
                case 11:
                case 12:
                    Quartal = 4;
                    break;
                // Not reachable, because Month is always between 1 and 12.
                default:
                    break;
            }
			return Quartal;
		}

        /// <summary>
        /// Of the navigator's page events, only those of the date page are forwarded.
        /// </summary>
        private void OKNavigatorFilter_Deselected(object sender, KryptonPageEventArgs e)
        {
            if (Object.ReferenceEquals(e.Item, this.PageDateInterval))
            {
                this.PageDateInterval_Leave(this.PageDateInterval, e);
            }
        }

        /// <summary>
        /// PageDateInterval's own Enter event is also wired to the same handler, so it can run
        /// twice. DatePageNotInitialized makes the stored filter load only once.
        /// </summary>
        private void OKNavigatorFilter_Selected(object sender, KryptonPageEventArgs e)
        {
            if (Object.ReferenceEquals(e.Item, this.PageDateInterval))
            {
                this.PageDateInterval_Enter(this.PageDateInterval, e);
            }
        }

        /// <summary>
        /// False is passed as selectAll, so the cell's text is not all selected when editing
        /// starts.
        /// </summary>
        private void OkDGVExtended_CellClick(object sender, System.Windows.Forms.DataGridViewCellEventArgs e)
        {
            // Editing starts on any cell click, because EditMode is set to programmatic in the
            // constructor.
            this.OkDGVExtended.BeginEdit(false);
        }
    }
}
