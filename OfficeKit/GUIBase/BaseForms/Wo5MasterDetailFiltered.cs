/*
 * Sets up a filtered master-detail form: InitializeComponent creates the binding sources, a filter
 * context menu, three commands and a FilteredDataSetManager whose filter, data-set, page-info and
 * menu-visibility events are wired to handler methods of this form. String-keyed dictionaries hold
 * per-key grids, detail pages, loader delegates, helpers and binding-source mappings for derived
 * forms and handlers to fill and read. The constructor builds the components first, then forces
 * the native window.
 */
using IxvoTia.Wo5.GUIBase;
using IxvoTia.OfficeKit.Krypton.Toolkit;
using IxvoTia.OfficeKit.Memento;
using IxvoTia.OfficeKit.Printing;
using IxvoTia.Wo5.GUIBase.Helpers;
using IxvoTia.Wo5.GUITools;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Resources;
using System.Threading;
using System.Windows.Forms;

namespace IxvoTia.OfficeKit.GUIBase.BaseForms
{
    public partial class Wo5MasterDetailFiltered : Wo5MasterDetailWindow, IMementoOwner
    {
        #region Form-Base Methods and Settings

        /// <summary>
        /// Runs once per type, before the first instance is built or a static member is used.
        /// </summary>
        static Wo5MasterDetailFiltered()
        {
            // This finishes before any instance constructor runs, so every instance's
            // InitializeComponent comes after the registration.
            IxvoTia.Wo5.GUIBase.RegisterWithAssemblyInfo.Register();
        }


        #region InitializeComponent

        /// <summary>
        /// Each BeginInit or SuspendLayout here is matched by an EndInit or ResumeLayout at the
        /// end. A new component needs both calls, or its layout stays suspended.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            this.SubBindingSource = new IxvoTia.Wo5.GUITools.OKBindingSource(this.components);
            this.MainBindingSource = new IxvoTia.Wo5.GUITools.OKBindingSource(this.components);
            this.FilterContextMenu = new IxvoTia.OfficeKit.Krypton.Toolkit.KryptonContextMenu();
            this.filteredDataSetManager = new IxvoTia.Wo5.GUIBase.Helpers.FilteredDataSetManager(this.components);
            this.kryptonPage1 = new IxvoTia.Wo5.GUITools.OKPage();
            this.HistoryMainBindingSource = new IxvoTia.Wo5.GUITools.OKBindingSource(this.components);
            this.HistorySubBindingSource = new IxvoTia.Wo5.GUITools.OKBindingSource(this.components);
            this.CmdSearch = new IxvoTia.Wo5.GUITools.OKCommand();
            this.CmdPageConfig = new IxvoTia.Wo5.GUITools.OKCommand();
            this.CmdResetConfig = new IxvoTia.Wo5.GUITools.OKCommand();
            IxvoTia.Wo5.GUITools.OKPage _emptyPage = new IxvoTia.Wo5.GUITools.OKPage();
            ((System.ComponentModel.ISupportInitialize)(this.OkSplitContainerMasterDetail)).BeginInit();
            this.OkSplitContainerMasterDetail.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.OkNavigatorContent)).BeginInit();
            this.OkNavigatorContent.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.OkHeaderGroupMain)).BeginInit();
            this.OkHeaderGroupMain.Panel.SuspendLayout();
            this.OkHeaderGroupMain.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.OkPanelButtonBar)).BeginInit();
            this.OkPanelButtonBar.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(_emptyPage)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.SubBindingSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.MainBindingSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.kryptonPage1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.HistoryMainBindingSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.HistorySubBindingSource)).BeginInit();
            this.SuspendLayout();
            // 
            // OkSplitContainerMasterDetail
            // 
            this.OkSplitContainerMasterDetail.Panel2.Padding = new System.Windows.Forms.Padding(10, 0, 10, 10);
            this.OkSplitContainerMasterDetail.Panel2.PanelBackStyle = IxvoTia.OfficeKit.Krypton.Toolkit.PaletteBackStyle.PanelForm;
            this.OkSplitContainerMasterDetail.Size = new System.Drawing.Size(903, 629);
            this.OkSplitContainerMasterDetail.SplitterDistance = 200;
            this.OkSplitContainerMasterDetail.TabIndex = 3;
            // 
            // OkNavigatorContent
            // 
            this.OkNavigatorContent.Bar.BarFirstItemInset = 5;
            this.OkNavigatorContent.Bar.ItemMinimumSize = new System.Drawing.Size(20, 22);
            this.OkNavigatorContent.Bar.TabBorderStyle = IxvoTia.OfficeKit.Krypton.Toolkit.TabBorderStyle.RoundProportional;
            this.OkNavigatorContent.Bar.TabStyle = IxvoTia.OfficeKit.Krypton.Toolkit.TabStyle.HighProfile;
            this.OkNavigatorContent.Button.ButtonDisplayLogic = IxvoTia.OfficeKit.Krypton.Navigator.ButtonDisplayLogic.None;
            this.OkNavigatorContent.Button.CloseButtonAction = IxvoTia.OfficeKit.Krypton.Navigator.CloseButtonAction.None;
            this.OkNavigatorContent.Button.CloseButtonDisplay = IxvoTia.OfficeKit.Krypton.Navigator.ButtonDisplay.Hide;
            this.OkNavigatorContent.Pages.AddRange(new IxvoTia.OfficeKit.Krypton.Navigator.KryptonPage[] {
            _emptyPage});
            this.OkNavigatorContent.Size = new System.Drawing.Size(903, 33);
            this.OkNavigatorContent.StateCommon.Panel.Color1 = System.Drawing.Color.LightGray;
            this.OkNavigatorContent.StateCommon.Panel.Color2 = System.Drawing.Color.LightGray;
            this.OkNavigatorContent.StateNormal.Panel.Color1 = System.Drawing.Color.LightGray;
            this.OkNavigatorContent.StateNormal.Panel.Color2 = System.Drawing.Color.Silver;
            this.OkNavigatorContent.StateNormal.Panel.ColorStyle = IxvoTia.OfficeKit.Krypton.Toolkit.PaletteColorStyle.Solid;
            this.OkNavigatorContent.TabIndex = 0;
            // 
            // OkSearchBarMaster
            // 
            this.OkSearchBarMaster.CombinationColumns = new string[] {};
            this.OkSearchBarMaster.SearchBarHeight = 55;
            this.OkSearchBarMaster.Size = new System.Drawing.Size(554, 55);
            this.OkSearchBarMaster.TabIndex = 1;
            // 
            // OkPreselectBarMaster
            // 
            this.OkPreselectBarMaster.Location = new System.Drawing.Point(554, 33);
            this.OkPreselectBarMaster.PreselectBarHeight = 55;
            this.OkPreselectBarMaster.Size = new System.Drawing.Size(349, 55);
            this.OkPreselectBarMaster.TabIndex = 2;
            // 
            // BorderSearchPreselectBottom
            // 
            this.BorderSearchPreselectBottom.StateCommon.Color1 = System.Drawing.Color.Silver;
            this.BorderSearchPreselectBottom.StateCommon.ColorStyle = IxvoTia.OfficeKit.Krypton.Toolkit.PaletteColorStyle.Linear;
            // 
            // OkHeaderGroupMain
            // 
            this.OkHeaderGroupMain.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.OkHeaderGroupMain.Location = new System.Drawing.Point(0, 24);
            this.OkHeaderGroupMain.StateCommon.Back.Color1 = System.Drawing.Color.FromArgb(((int)(((byte)(237)))), ((int)(((byte)(237)))), ((int)(((byte)(237)))));
            this.OkHeaderGroupMain.StateCommon.Back.ColorStyle = IxvoTia.OfficeKit.Krypton.Toolkit.PaletteColorStyle.Linear;
            this.OkHeaderGroupMain.StateCommon.Border.DrawBorders = IxvoTia.OfficeKit.Krypton.Toolkit.PaletteDrawBorders.None;
            this.OkHeaderGroupMain.StateCommon.Border.Width = 1;
            this.OkHeaderGroupMain.StateCommon.HeaderPrimary.Border.DrawBorders = IxvoTia.OfficeKit.Krypton.Toolkit.PaletteDrawBorders.None;
            this.OkHeaderGroupMain.StateCommon.HeaderPrimary.Border.Width = 1;
            this.OkHeaderGroupMain.StateCommon.HeaderPrimary.Content.LongText.Color1 = System.Drawing.Color.WhiteSmoke;
            this.OkHeaderGroupMain.StateCommon.HeaderPrimary.Content.LongText.ColorStyle = IxvoTia.OfficeKit.Krypton.Toolkit.PaletteColorStyle.Linear;
            this.OkHeaderGroupMain.StateCommon.HeaderPrimary.Content.Padding = new System.Windows.Forms.Padding(-1, 7, -1, 5);
            this.OkHeaderGroupMain.StateCommon.HeaderPrimary.Content.ShortText.Color1 = System.Drawing.Color.White;
            this.OkHeaderGroupMain.StateCommon.HeaderPrimary.Content.ShortText.Font = new System.Drawing.Font("Microsoft Sans Serif", 15.75F);
            this.OkHeaderGroupMain.StateNormal.Border.DrawBorders = IxvoTia.OfficeKit.Krypton.Toolkit.PaletteDrawBorders.None;
            this.OkHeaderGroupMain.StateNormal.HeaderPrimary.Border.DrawBorders = IxvoTia.OfficeKit.Krypton.Toolkit.PaletteDrawBorders.None;
            this.OkHeaderGroupMain.ValuesPrimary.Description = "12.02.2008";
            this.OkHeaderGroupMain.ValuesPrimary.Heading = "... PluginTitle";
            this.OkHeaderGroupMain.ValuesPrimary.Image = null;
            this.OkHeaderGroupMain.ValuesSecondary.Heading = "";
            // 
            // OkBorderEdgeButtonBar
            // 
            this.OkBorderEdgeButtonBar.StateCommon.Color1 = System.Drawing.Color.Silver;
            this.OkBorderEdgeButtonBar.TabIndex = 4;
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
            this.OkButtonOK.TabIndex = 12;
            this.OkButtonOK.Values.ExtraText = "OK";
            this.OkButtonOK.Values.Text = "";
            // 
            // OkButtonOKSplit
            // 
            this.OkButtonOKSplit.TabIndex = 0;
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
            this.OkButtonPrintSplit.Values.ExtraText = "Drucken";
            this.OkButtonPrintSplit.Values.Text = "";
            // 
            // OkButtonNewSplit
            // 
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
            this.OkButtonClose.TabIndex = 0;
            this.OkButtonClose.Values.ExtraText = "Schließen";
            this.OkButtonClose.Values.Text = "";
            // 
            // CmdFilterDropDown
            // 
            this.CmdFilterDropDown.ImageSmall = global::IxvoTia.Wo5.GUIBase.Properties.Resources.Filter_16;
            // 
            // FilterContextMenu
            // 
            this.FilterContextMenu.Tag = null;
            // 
            // _emptyPage
            // 
            _emptyPage.MinimumSize = new System.Drawing.Size(50, 50);
            _emptyPage.Name = "ProtoType";
            _emptyPage.Size = new System.Drawing.Size(100, 100);
            _emptyPage.Text = "ProtoType";
            _emptyPage.ToolTipTitle = "Page ToolTip";
            _emptyPage.UniqueName = "4A500BDC4F014C714A500BDC4F014C71";
            // 
            // filteredDataSetManager
            // 
            this.filteredDataSetManager.AfterNewFilter += new System.EventHandler(this.filteredDataSetManager_AfterNewFilter);
            this.filteredDataSetManager.BeforeNewFilter += new System.EventHandler(this.filteredDataSetManager_BeforeNewFilter);
            this.filteredDataSetManager.FinishInit += new IxvoTia.Wo5.GUIBase.Helpers.FilteredDataSetManager.FinishInitEventHandler(this.filteredDataSetManager1_FinishInit);
            this.filteredDataSetManager.DataSetRequest += new IxvoTia.Wo5.GUIBase.Helpers.FilteredDataSetManager.DataSetRequestEventHandler(this.filteredDataSetManager1_DataSetRequest);
            this.filteredDataSetManager.RequestPageInfo += new IxvoTia.Wo5.GUIBase.Helpers.FilteredDataSetManager.RequestPageInfoEventHandler(this.filteredDataSetManager1_RequestPageInfo);
            this.filteredDataSetManager.TableFilterRefreshed += new IxvoTia.Wo5.GUIBase.Helpers.FilteredDataSetManager.TableFilterRefreshedHandler(this.filteredDataSetManager_TableFilterRefreshed);
            this.filteredDataSetManager.IsFilterContextMenuVisibleQuery += new IxvoTia.Wo5.GUIBase.Helpers.FilteredDataSetManager.IsFilterContextMenuVisibleHandler(this.filteredDataSetManager_IsFilterContextMenuVisibleQuery);
            // 
            // kryptonPage1
            // 
            this.kryptonPage1.MinimumSize = new System.Drawing.Size(50, 50);
            this.kryptonPage1.Name = "kryptonPage1";
            this.kryptonPage1.Size = new System.Drawing.Size(100, 100);
            this.kryptonPage1.Text = "Alle Vorgänge";
            this.kryptonPage1.ToolTipTitle = "Page ToolTip";
            this.kryptonPage1.UniqueName = "65F9DDF72E5E424C65F9DDF72E5E424C";
            // 
            // CmdSearch
            // 
            this.CmdSearch.ActiveForAutomaticMenuGeneration = true;
            this.CmdSearch.ExtraText = "";
            this.CmdSearch.ImageLarge = null;
            this.CmdSearch.ImageSmall = global::IxvoTia.Wo5.GUIBase.Properties.Resources.Search_16;
            this.CmdSearch.ShortcutKeyDisplayString = "Strg+F";
            this.CmdSearch.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.F)));
            this.CmdSearch.Text = "Suchen";
            this.CmdSearch.TextLine1 = "";
            this.CmdSearch.TextLine2 = "";
            this.CmdSearch.Execute += new System.EventHandler(this.CmdSearch_Execute);
            // 
            // CmdPageConfig
            // 
            this.CmdPageConfig.ActiveForAutomaticMenuGeneration = true;
            this.CmdPageConfig.ExtraText = "";
            this.CmdPageConfig.ImageLarge = null;
            this.CmdPageConfig.ImageSmall = null;
            this.CmdPageConfig.ShortcutKeyDisplayString = "F12";
            this.CmdPageConfig.ShortcutKeys = System.Windows.Forms.Keys.F12;
            this.CmdPageConfig.Text = "Seiten Konfiguration";
            this.CmdPageConfig.TextLine1 = "";
            this.CmdPageConfig.TextLine2 = "";
            this.CmdPageConfig.Execute += new System.EventHandler(this.CmdPageConfig_Execute);
            // 
            // CmdResetConfig
            // 
            this.CmdResetConfig.ActiveForAutomaticMenuGeneration = true;
            this.CmdResetConfig.ExtraText = "";
            this.CmdResetConfig.ImageLarge = null;
            this.CmdResetConfig.ImageSmall = null;
            this.CmdResetConfig.ShortcutKeyDisplayString = "";
            this.CmdResetConfig.ShortcutKeys = System.Windows.Forms.Keys.None;
            this.CmdResetConfig.Text = "Konfiguration zurücksetzen";
            this.CmdResetConfig.TextLine1 = "";
            this.CmdResetConfig.TextLine2 = "";
            this.CmdResetConfig.Execute += new System.EventHandler(this.CmdResetConfig_Execute);
            // 
            // Wo5MasterDetailFiltered
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.ClientSize = new System.Drawing.Size(1016, 734);
            this.Name = "Wo5MasterDetailFiltered";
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
            ((System.ComponentModel.ISupportInitialize)(_emptyPage)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.SubBindingSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.MainBindingSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.kryptonPage1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.HistoryMainBindingSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.HistorySubBindingSource)).EndInit();
            this.ResumeLayout(false);
        }
        #endregion
        #endregion

        #region Protected Variables

        /// <summary>
        /// Starts unsignaled, so any wait on it blocks until it is set.
        /// </summary>
        protected ManualResetEvent Wo5MasterDetailFiltered_Created = new ManualResetEvent(false);

        /// <summary>
        /// No comparer is given, so keys match ordinally and case-sensitively; Add throws on a
        /// duplicate key.
        /// </summary>
        protected Dictionary<String, OKGrid> MasterPages = new Dictionary<String, OKGrid>();
        protected Dictionary<String, DetailPage> DetailPages = new Dictionary<string, IxvoTia.OfficeKit.GUIBase.BaseForms.Wo5MasterDetailFiltered.DetailPage>();
        /// <summary>
        /// This is a plain object used only as a monitor target; being protected lets derived forms
        /// lock on the same instance.
        /// </summary>
        protected Object InsideDbUpdateLock = new Object();

        private List<PageInfo> _Pages = new List<PageInfo>();


        protected bool _BackgroundInit = true;
        #endregion



        #region Private Variables


        private Dictionary<String, DataSetLoaderInfoDelegates> DataSetKey2DataSetLoaderInfoDelegate = new Dictionary<String, DataSetLoaderInfoDelegates>();
       private Dictionary<String, Object> DataSetKey2LoaderHelpers = new Dictionary<String, Object>();
       /// <summary>
       /// These lookups are two-level: first by data-set key, then by a second string key within
       /// that data set.
       /// </summary>
       private Dictionary<String, Dictionary<String, BindingSourceToDataGridMapping>> DataSetKey2BindingSourceToDataGridMappings = new Dictionary<string, Dictionary<string, BindingSourceToDataGridMapping>>();
       /// <summary>
       /// Each key maps to an array of components, not a single one.
       /// </summary>
       private Dictionary<String, IComponent[]> PageToControls = new Dictionary<String, IComponent[]>();
        #endregion







        #region Constructor
        public Wo5MasterDetailFiltered()
        {
            InitializeComponent();
            // Reading Handle creates the native window now rather than on first display. The local
            // is never used; it only triggers the getter. This runs after InitializeComponent, so
            // the controls already exist.
            if (!IsHandleCreated)
            {
                var handle = Handle;
            }

        }
        #endregion
    } // end of public partial class Wo5MasterDetailFiltered
} // end of namespace IxvoTia.OfficeKit.GUIBase.BaseForms
