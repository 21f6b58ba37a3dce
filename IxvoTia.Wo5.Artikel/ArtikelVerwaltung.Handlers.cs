using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;

using IxvoTia.OfficeKit;
using IxvoTia.OfficeKit.DataBase.DataTableTyping;
using IxvoTia.OfficeKit.GUIBase.BaseForms;
using IxvoTia.OfficeKit.Krypton.Navigator;
using IxvoTia.OfficeKit.Krypton.Toolkit;
using IxvoTia.OfficeKit.Printing;
using IxvoTia.Wo5.GUITools;

namespace IxvoTia.Wo5.Artikel
{
    /// <summary>
    /// The handlers the article window wires in its constructor, the on-demand detail pages, the
    /// new/edit/delete commands through ArtikelDiskret and the print preparation.
    /// </summary>
    public sealed partial class ArtikelVerwaltung : Wo5MasterDetailFiltered
    {
        private const string CompanyID_PluginID_ArtikelDiskret = "KIT.ArtikelDiskret";
        private const string CompanyID_PluginID_ArtikelKombinationDiskret = "KIT.ArtikelKombinationDiskret";

        #region Kontext-Infos

        /// <summary>
        /// The status bar shows what this window is for until a control sends its own info.
        /// </summary>
        private void AttachContextInfos()
        {
            ContextInformation = "Verwalten Sie Ihre Artikel, Artikelfreitexte und Artikelkombinationen.";
        }

        #endregion

        #region Seiten

        /// <summary>
        /// The ConfigIdF (menu entry) chooses the start page. The three content pages share the
        /// article data set and grid and differ by the article type in the page condition; each
        /// shows the detail pages its kind has.
        /// </summary>
        protected override void Initialize()
        {
            switch (ConfigIdF)
            {
                case ConfigIdFragment.Freitext:
                    StartPageMaster = PageName_Freitext;
                    break;
                case ConfigIdFragment.Artikelkombination:
                    StartPageMaster = PageName_ArtikelAuswahlKopf;
                    break;
                default:
                    StartPageMaster = PageName_Artikel;
                    break;
            }

            Add_DataSetBinding(DataSetKey_Artikel, DataSet_ArtikelMain, DGVMainArtikel);

            Add_PageDefinition(PageName_Artikel, new PageSource[] { new PageSource(DataSetKey_Artikel,
                string.Format(PageConditionFormat, (int)TArtikelTyp_FixedChoice.ID.Artikel)) },
                DGVMainArtikel, PageDetailDetails, PageDetailEnthaltenIn, PageDetailAuswertung);
            Add_PageDefinition(PageName_Freitext, new PageSource[] { new PageSource(DataSetKey_Artikel,
                string.Format(PageConditionFormat, (int)TArtikelTyp_FixedChoice.ID.Freitext)) },
                DGVMainArtikel, PageDetailFreitext, PageDetailEnthaltenIn);
            Add_PageDefinition(PageName_ArtikelAuswahlKopf, new PageSource[] { new PageSource(DataSetKey_Artikel,
                string.Format(PageConditionFormat, (int)TArtikelTyp_FixedChoice.ID.ArtikelAuswahlKopf)) },
                DGVMainArtikel, PageDetailDetails, PageDetailAuswahlArtikel);

            base.Initialize();

            if (!string.IsNullOrEmpty(StartPageMaster) && OkNavigatorContent.Pages[StartPageMaster] != null)
            {
                OkNavigatorContent.SelectedPage = OkNavigatorContent.Pages[StartPageMaster];
            }
        }

        /// <summary>
        /// Legt fest, im welcher Reihenfolge der Tabulator springt
        /// </summary>
        protected override void InitializeNavigation()
        {
            InitializeNavigation(OkPanelButtonBar, OkButtonClose, null, null, null, OkButtonNewSplit, OkButtonEdit, OkButtonDelete, BtnGemeinsam, null, OkButtonPrintSplit, null, OkButtonSortSplit, OkButtonFilterSplit);
        }

        /// <summary>
        /// The first page shown is the start page of the menu entry.
        /// </summary>
        protected override KryptonPage GetFinishInitPage(string ConfigId, ref bool FoundPage)
        {
            return base.GetFinishInitPage(StartPageMaster, ref FoundPage);
        }

        /// <summary>
        /// The on-demand detail pages follow the master page shown (its grid gives the article
        /// the details are loaded for). The detail selection is held while the pages change (hiding
        /// the old master page's detail pages selects others of them, which the new master page
        /// could not fill) until AdjustPageContents_PostShown resumes it.
        /// </summary>
        protected override void CleanupPageContents_PostStoreSelections(KryptonPage ActualPage, KryptonPage PageToShow)
        {
            OkNavigatorDetail.SuspendSelect();
            base.UpdateOnDemandDetailDataHandler(PageToShow.Name);
            base.CleanupPageContents_PostStoreSelections(ActualPage, PageToShow);
        }

        protected override void AdjustPageContents_PostShown(KryptonPage PageToShow, List<GridSelectionRestoreInfos> GridsToPaint)
        {
            base.AdjustPageContents_PostShown(PageToShow, GridsToPaint);
            OkNavigatorDetail.ResumeSelect();
        }

        /// <summary>
        /// The article list loads through a refresh service; its tables are bound to the grids by
        /// DataSet_AttachServices.
        /// </summary>
        protected override DataSetLoaderInfos GetDataSetLoaderInfos(string DataSetKey)
        {
            DataSetLoaderInfos infos = base.GetDataSetLoaderInfos(DataSetKey);
            if (DataSetKey == DataSetKey_Artikel)
            {
                infos.AttachServices = DataSet_AttachServices;
                infos.Mode = DataSetLoaderMode.RefreshService;
            }
            return infos;
        }

        /// <summary>
        /// Binds each table that has a grid (by its name or its parent relation's name); the
        /// master table gets the search bar and the filter drop-down of its grid and filter button.
        /// </summary>
        private void DataSet_AttachServices(string DataSetKey, DataSet Data, OKBindingSource[] Sources, ISearchFilter[] Searches,
            out DataTable[] TablesForChangeService, out IxvoTia.Wo5.GUIBase.Helpers.FilteredDataSetManager.FilterableObjectInfo[] ObjectsWithFilterDropDown)
        {
            var tables = new List<DataTable>();
            var filterable = new List<IxvoTia.Wo5.GUIBase.Helpers.FilteredDataSetManager.FilterableObjectInfo>();
            for (int i = 0; i < Data.Tables.Count; i++)
            {
                DataTable table = Data.Tables[i];
                BindingSourceToDataGridMapping mapping = GetBinding(DataSetKey, table.TableName);
                for (int j = 0; j < table.ParentRelations.Count && mapping == null; j++)
                    mapping = GetBinding(DataSetKey, table.ParentRelations[j].RelationName);
                if (mapping == null)
                    continue;
                Sources[i] = mapping.BindToData(Data);
                if (i == 0)
                {
                    Searches[i] = OkSearchBarMaster.CreateSession();
                    var menus = new KitContextMenuProviderBase.MenuAccess[]
                    {
                        ((IKitContextMenuProvider)mapping.Grid).KitContextMenu.AvailableMenuAccesses[0],
                        ((IKitContextMenuProvider)OkButtonFilterSplit).KitContextMenu.AvailableMenuAccesses[0]
                    };
                    filterable.Add(new IxvoTia.Wo5.GUIBase.Helpers.FilteredDataSetManager.FilterableObjectInfo(DataSetKey, "Artikel filtern", menus, table));
                }
                tables.Add(table);
            }
            TablesForChangeService = tables.ToArray();
            ObjectsWithFilterDropDown = filterable.ToArray();
        }

        #endregion

        #region Detail-Seiten

        /// <summary>
        /// All three content pages share the article grid; every detail page is linked to the
        /// selected article through its ArtikelID.
        /// </summary>
        protected override void InitOnDemandDetailDataHandler()
        {
            Dictionary<string, OKGrid> Panel2Grid = new Dictionary<string, OKGrid>();
            Dictionary<string, DetailPage> DetailPages = new Dictionary<string, DetailPage>();

            Panel2Grid.Add(PageName_Artikel, DGVMainArtikel);
            Panel2Grid.Add(PageName_Freitext, DGVMainArtikel);
            Panel2Grid.Add(PageName_ArtikelAuswahlKopf, DGVMainArtikel);

            DetailPages.Add(PageName_DetailDetails, new DetailPage(Col_ColumnName_ArtikelID));
            DetailPages.Add(PageName_DetailFreitext, new DetailPage(Col_ColumnName_ArtikelID));
            DetailPages.Add(PageName_DetailEnthaltenIn, new DetailPage(Col_ColumnName_ArtikelID));
            DetailPages.Add(PageName_DetailAuswertung, new DetailPage(Col_ColumnName_ArtikelID));
            DetailPages.Add(PageName_DetailAuswahlArtikel, new DetailPage(Col_ColumnName_ArtikelID));
            base.InitOnDemandDetailDataHandler(Panel2Grid, DetailPages, OkNavigatorDetail);
        }

        protected override void RefreshOnDemandDetailData(string detailPageName, DataRowView dataRowView, int masterID, RefreshData refreshData)
        {
            switch (detailPageName)
            {
                case PageName_DetailDetails:
                    RefreshDetailDetailsAndAttach(dataRowView, masterID);
                    break;
                case PageName_DetailFreitext:
                    RefreshDetailFreitextAndAttach(dataRowView, masterID);
                    break;
                case PageName_DetailEnthaltenIn:
                    RefreshDetailEnthaltenInAndAttach(dataRowView, masterID);
                    break;
                case PageName_DetailAuswertung:
                    RefreshDetailAuswertungAndAttach(dataRowView, masterID);
                    break;
                case PageName_DetailAuswahlArtikel:
                    RefreshDetailAuswahlArtikelAndAttach(dataRowView, masterID);
                    break;
            }
        }

        /// <summary>
        /// The detail pages are written from the data set: a refresh of the article's data (an edit's refresh can come after
        /// its window closed) writes them again for the current article.
        /// </summary>
        protected override void RefreshDataSetImp(IxvoTia.OfficeKit.Plugin.Communication.CallbackMessages<DataSet> sender, DataSet RefreshSet, string DataSetKey)
        {
            base.RefreshDataSetImp(sender, RefreshSet, DataSetKey);
            if (DataSetKey == DataSetKey_Artikel && !IsDisposed)
                UpdateOnDemandDetailDataHandler(TriggerTyp.CurrentItemChanged, RefreshData.Always, string.Empty);
        }

        /// <summary>
        /// The commands follow the content page: the batch change ("Gemeinsam") exists for
        /// articles and free texts only.
        /// </summary>
        private void SetCmdsInAddictionToTabPageContext(string mainPageName)
        {
            switch (mainPageName)
            {
                case PageName_Artikel:
                case PageName_Freitext:
                    CmdNewSplit.Enabled = true;
                    CmdNewAsCopy.Enabled = true;
                    CmdEdit.Enabled = true;
                    CmdDelete.Enabled = true;
                    BtnGemeinsam.Visible = true;
                    break;
                case PageName_ArtikelAuswahlKopf:
                    CmdNewSplit.Enabled = true;
                    CmdNewAsCopy.Enabled = true;
                    CmdEdit.Enabled = true;
                    CmdDelete.Enabled = true;
                    BtnGemeinsam.Visible = false;
                    break;
                default:
                    CmdNewSplit.Enabled = false;
                    CmdNewAsCopy.Enabled = false;
                    CmdEdit.Enabled = false;
                    CmdDelete.Enabled = false;
                    BtnGemeinsam.Visible = false;
                    break;
            }
        }

        /// <summary>
        /// Only the "contained in transactions" list opens a record and prints a list of its own.
        /// </summary>
        private void SetAdditionalDetailButtons(string detailPageName)
        {
            bool enthaltenIn = (detailPageName == PageName_DetailEnthaltenIn);
            CmdEditDetail.Enabled = enthaltenIn;
            CmdPrintDetail.Enabled = enthaltenIn;
            BtnEditDetail.Visible = enthaltenIn;
            BtnPrintDetail.Visible = enthaltenIn;
        }

        /// <summary>
        /// The detail navigator takes the full width of the split panel; its pages lay out again
        /// when it is resized.
        /// </summary>
        private void OkNavigatorDetail_SizeChanged(object sender, EventArgs e)
        {
            this.OkNavigatorDetail.SuspendLayout();
            try
            {
                this.LPDetail.Width = this.OkNavigatorDetail.ClientSize.Width;
                this.LPText.Width = this.OkNavigatorDetail.ClientSize.Width;
            }
            finally
            {
                this.OkNavigatorDetail.ResumeLayout(true);
            }
        }

        #endregion

        #region Neu / Bearbeiten / Löschen

        private void OkButtonNewSplit_GotFocus(object sender, EventArgs e)
        {
            // A placeholder is shown until the drop-down builds the real entries.
            OkButtonNewSplit.KitContextMenuItems.Items.Clear();
            OkButtonNewSplit.KitContextMenuItems.Items.Add(CMCHelper.CreateMenuHeading("creating..."));
        }

        private void OkButtonNewSplit_DropDown(object sender, ContextPositionMenuArgs e)
        {
            OkButtonNewSplit.KitContextMenuItems.Items.Clear();
            OkButtonNewSplit.KitContextMenuItems.Items.Add(CMCHelper.CreateMenuHeading(((Control)OkNavigatorContent.SelectedPage).Text));
            // Each item carries its CallType in Tag, which CmdNewEditRemote_FromGrid reads.
            if (this.ActualPageName == PageName_Freitext)
            {
                OkButtonNewSplit.KitContextMenuItems.Items.Add(CMCHelper.CreateItem("neuer Freitext", CallType.NewWithSettings, CmdNewEditRemote_FromGrid));
                OkButtonNewSplit.KitContextMenuItems.Items.Add(CMCHelper.CreateItem("als Kopie des markierten Freitextes", CallType.NewAsCopy, CmdNewEditRemote_FromGrid));
            }
            else
            {
                OkButtonNewSplit.KitContextMenuItems.Items.Add(CMCHelper.CreateItem("neuer Artikel", CallType.NewWithSettings, CmdNewEditRemote_FromGrid));
                OkButtonNewSplit.KitContextMenuItems.Items.Add(CMCHelper.CreateItem("als Kopie des markierten Artikels", CallType.NewAsCopy, CmdNewEditRemote_FromGrid));
            }
        }

        /// <summary>
        /// New, copy and edit open ArtikelDiskret for the kind of the selected content page, e.g.
        /// "KIT.ArtikelDiskret.Bearbeiten+Einzelartikel"; the returned key selects the row again.
        /// </summary>
        protected override void CmdNewEditRemote_FromGrid(object sender, EventArgs e)
        {
            if (ModalPluginOpened)
            {
                return;
            }

            CallType startStyle = CallType.Edit;
            if (sender is KryptonContextMenuItem)
            {
                startStyle = (CallType)((KryptonContextMenuItem)sender).Tag;
            }
            else if (sender == this.CmdNewSplit || sender == this.CmdNew)
            {
                startStyle = CallType.NewWithSettings;
            }
            else if (sender == this.CmdNewAsCopy)
            {
                startStyle = CallType.NewAsCopy;
            }

            // Free texts and articles are edited in ArtikelDiskret, combinations in ArtikelKombinationDiskret.
            string configIdFragment, pluginId = CompanyID_PluginID_ArtikelDiskret;
            if (this.ActualPageName == PageName_Freitext)
            {
                configIdFragment = ConfigIdFragment.Freitext;
            }
            else if (this.ActualPageName == PageName_Artikel)
            {
                configIdFragment = ConfigIdFragment.Artikel;
            }
            else if (this.ActualPageName == PageName_ArtikelAuswahlKopf)
            {
                configIdFragment = ConfigIdFragment.Artikelkombination;
                pluginId = CompanyID_PluginID_ArtikelKombinationDiskret;
            }
            else
            {
                return;
            }

            switch (startStyle)
            {
                case CallType.NewWithSettings:
                    NewEdit<TArtikel>(DGVMainArtikel, Col_ColumnName_ArtikelID, string.Format(CreationIdFormat, pluginId, "NeuVonTemplate", "+", configIdFragment), CallMode.TemplateNew_ResultingId, true);
                    break;
                case CallType.NewAsCopy:
                    NewEdit<TArtikel>(DGVMainArtikel, Col_ColumnName_ArtikelID, string.Format(CreationIdFormat, pluginId, "NeuAlsKopie", "+", configIdFragment), CallMode.FromExistingNew_ResultingId, true);
                    break;
                default:
                    NewEdit<TArtikel>(DGVMainArtikel, Col_ColumnName_ArtikelID, string.Format(CreationIdFormat, pluginId, "Bearbeiten", "+", configIdFragment), CallMode.Edit_NoResult, true);
                    break;
            }
        }

        private void DGVMainArtikel_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            // A double click on a row (not the header) edits it.
            if (e.RowIndex != -1)
            {
                this.CmdEdit.PerformExecute();
            }
        }

        private void DGVMainArtikel_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.Delete:
                    CmdDelete_Execute(null, EventArgs.Empty);
                    e.Handled = true;
                    break;
                case Keys.Enter:
                    this.CmdEdit.PerformExecute();
                    e.Handled = true;
                    break;
            }
        }

        /// <summary>
        /// Deletes the selected articles (or free texts, combinations) after confirmation; needs
        /// the delete right on articles.
        /// </summary>
        protected override void CmdDelete_Execute(object sender, EventArgs e)
        {
            if (DataTableInBindingSourceTools.DataAvailable((BindingSource)DGVMainArtikel.DataSource)
                && GUIHelpers.HasUserRight(IxvoTia.OfficeKit.UserAccessRights.StandardScopes.Artikel, IxvoTia.OfficeKit.UserAccessRights.Right.Delete, true))
            {
                if (base.ConfirmDeletion(DGVMainArtikel, false))
                {
                    bool success = false;
                    DGVMainArtikel.SuspendPaint();
                    try
                    {
                        Cursor.Current = Cursors.WaitCursor;
                        success = AnyTable.DeleteRows(ObjectBag.DataBaseManager, GetDataRowsToProceed(DGVMainArtikel, false), false);
                        if (success)
                        {
                            DGVMainArtikel.ClearSelection();
                        }
                        Cursor.Current = Cursors.Default;
                        base.InformDeletionResult(success);
                    }
                    finally
                    {
                        DGVMainArtikel.ResumePaint(true);
                    }
                }
            }
        }

        /// <summary>
        /// Opens the transaction of the selected row of the "contained in" list.
        /// </summary>
        private void CmdEditDetail_Execute(object sender, EventArgs e)
        {
            if (OkNavigatorDetail.SelectedPage == null || ((Control)OkNavigatorDetail.SelectedPage).Name != PageName_DetailEnthaltenIn)
            {
                return;
            }
            DataGridViewRow row = DGVDetailEnthaltenIn.CurrentRow;
            if (row == null || row.Index < 0 || !(row.DataBoundItem is DataRowView))
            {
                return;
            }
            DataRow vorgang = ((DataRowView)row.DataBoundItem).Row;
            if (vorgang.IsNull(Col_ColumnName_VorgangID) || vorgang.IsNull(FieldName_VorgangTyp_FixedChoiceID))
            {
                return;
            }
            // The configuration of the transaction window follows its type, e.g.
            // "KIT.VorgangDiskret.Bearbeiten+RechnungNetto".
            string creationId = string.Format(CreationIdFormat, CompanyID_PluginID_Vorgang, "Bearbeiten", "+",
                IxvoTia.Wo5.Constants.PCHelpers.GetConfigIdFragment_VorgangTyp(Convert.ToInt32(vorgang[FieldName_VorgangTyp_FixedChoiceID])));
            NewEdit<TVorgang>(DGVDetailEnthaltenIn, Col_ColumnName_VorgangID, creationId, CallMode.Edit_NoResult, false);
        }

        private void DGVDetailEnthaltenIn_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex != -1)
            {
                CmdEditDetail_Execute(null, EventArgs.Empty);
            }
        }

        #endregion

        #region Drucken

        /// <summary>
        /// True: the print comes from the article list; false: from the "contained in" list.
        /// </summary>
        private bool MainCall
        {
            get
            {
                return this._MainCall;
            }
            set
            {
                this._MainCall = value;
            }
        }

        /// <summary>
        /// The print menu of the master list: lists, price lists (with price group choice),
        /// articles with all prices, stock lists and labels, each to printer, PDF or Excel.
        /// </summary>
        private void CreatePrintContextMenuItems()
        {
            OkButtonPrintSplit.KitContextMenuItems.Items.Clear();

            if (this.ActualPageName == PageName_Artikel)
            {
                AddPrintItems(PrintDisplay_Artikel, Local_CallType_Print.Print_Main_Artikel_List, Local_CallType_Print.Print_Main_Artikel_ListAsPDF, Local_CallType_Print.Print_Main_Artikel_ListAsEXCEL);
                AddPrintItems(PrintDisplay_Preise, Local_CallType_Print.Print_Main_Preis_List, Local_CallType_Print.Print_Main_Preis_ListAsPDF, Local_CallType_Print.Print_Main_Preis_ListAsEXCEL);
                AddPrintItems(PrintDisplay_ArtikelMitAllenPreisen, Local_CallType_Print.Print_Main_ArtikelAllePreise_List, Local_CallType_Print.Print_Main_ArtikelAllePreise_ListAsPDF, Local_CallType_Print.Print_Main_ArtikelAllePreise_ListAsExcel);
                AddPrintItems(PrintDisplay_Bestaende, Local_CallType_Print.Print_Main_Bestand_List, Local_CallType_Print.Print_Main_Bestand_ListAsPDF, Local_CallType_Print.Print_Main_Bestand_ListAsEXCEL);

                KryptonContextMenuItems labels = new KryptonContextMenuItems();
                labels.Items.Add(CMCHelper.CreateMenuHeading(PrintDisplay_Etiketten));
                labels.Items.Add(CMCHelper.CreateItem("drucken", Local_CallType_Print.Print_Main_Etiketten, PrintMainList));
                OkButtonPrintSplit.KitContextMenuItems.Items.Add(labels);
            }
            else if (this.ActualPageName == PageName_Freitext)
            {
                AddPrintItems(PrintDisplay_Freitext, Local_CallType_Print.Print_Main_List, Local_CallType_Print.Print_Main_ListAsPDF, Local_CallType_Print.Print_Main_ListAsEXCEL);
            }
            else
            {
                AddPrintItems(PrintDisplay_Artikelkombination, Local_CallType_Print.Print_Main_List, Local_CallType_Print.Print_Main_ListAsPDF, Local_CallType_Print.Print_Main_ListAsEXCEL);
            }
        }

        private void AddPrintItems(string Heading, Local_CallType_Print Print, Local_CallType_Print AsPDF, Local_CallType_Print AsExcel)
        {
            KryptonContextMenuItems items = new KryptonContextMenuItems();
            items.Items.Add(CMCHelper.CreateMenuHeading(Heading));
            items.Items.Add(CMCHelper.CreateItem("drucken", Print, PrintMainList));
            items.Items.Add(CMCHelper.CreateItem("als PDF abspeichern", Properties.Resources.Pdf_16, AsPDF, PrintMainList));
            items.Items.Add(CMCHelper.CreateItem("in EXCEL Datei abspeichern", Properties.Resources.ExcelExport_16, AsExcel, PrintMainList));
            OkButtonPrintSplit.KitContextMenuItems.Items.Add(items);
        }

        private void PrintMainList(object sender, EventArgs e)
        {
            MainCall = true;
            Prepare_PrintJob(sender, e);
        }

        /// <summary>
        /// Works out print category, display name and target from the call (a menu item carries
        /// its Local_CallType_Print in Tag; the toolbar prints the list of the page) and starts
        /// the list print; PerformPrintJob reads PrintContext and MainCall.
        /// </summary>
        private bool Prepare_PrintJob(object sender, EventArgs e)
        {
            if (ModalPluginOpened)
            {
                return false;
            }
            OKGrid grid = MainCall ? DGVMainArtikel : DGVDetailEnthaltenIn;
            if (!DataTableInBindingSourceTools.DataAvailable((BindingSource)grid.DataSource))
            {
                return false;
            }

            Local_CallType_Print callType = MainCall ? Local_CallType_Print.Print_Main_List : Local_CallType_Print.Print_Detail_List;
            if (sender is KryptonContextMenuItem && ((KryptonContextMenuItem)sender).Tag is Local_CallType_Print)
            {
                callType = (Local_CallType_Print)((KryptonContextMenuItem)sender).Tag;
            }

            string category;
            string display;
            switch (callType)
            {
                case Local_CallType_Print.Print_Main_Artikel_List:
                case Local_CallType_Print.Print_Main_Artikel_ListAsPDF:
                case Local_CallType_Print.Print_Main_Artikel_ListAsEXCEL:
                    category = PrintCategory_Artikel;
                    display = PrintDisplay_Artikel;
                    break;
                case Local_CallType_Print.Print_Main_Preis_List:
                case Local_CallType_Print.Print_Main_Preis_ListAsPDF:
                case Local_CallType_Print.Print_Main_Preis_ListAsEXCEL:
                    category = PrintCategory_Preise;
                    display = PrintDisplay_Preise;
                    break;
                case Local_CallType_Print.Print_Main_ArtikelAllePreise_List:
                case Local_CallType_Print.Print_Main_ArtikelAllePreise_ListAsPDF:
                case Local_CallType_Print.Print_Main_ArtikelAllePreise_ListAsExcel:
                    category = PrintCategory_ArtikelMitAllenPreisen;
                    display = PrintDisplay_ArtikelMitAllenPreisen;
                    break;
                case Local_CallType_Print.Print_Main_Bestand_List:
                case Local_CallType_Print.Print_Main_Bestand_ListAsPDF:
                case Local_CallType_Print.Print_Main_Bestand_ListAsEXCEL:
                    category = PrintCategory_Bestaende;
                    display = PrintDisplay_Bestaende;
                    break;
                case Local_CallType_Print.Print_Main_Etiketten:
                    category = PrintCategory_Etiketten;
                    display = PrintDisplay_Etiketten;
                    break;
                case Local_CallType_Print.Print_Detail_List:
                case Local_CallType_Print.Print_Detail_ListAsPDF:
                case Local_CallType_Print.Print_Detail_ListAsEXCEL:
                    // The "contained in" lists are told apart by the kind of the content page.
                    if (this.ActualPageName == PageName_Freitext)
                    {
                        category = PrintCategory_EnthalteneFreitexte;
                        display = PrintDisplay_EnthalteneFreitexte;
                    }
                    else if (this.ActualPageName == PageName_ArtikelAuswahlKopf)
                    {
                        category = PrintCategory_EnthalteneArtikelkombinationen;
                        display = PrintDisplay_EnthalteneArtikelkombinationen;
                    }
                    else
                    {
                        category = PrintCategory_EnthalteneArtikel;
                        display = PrintDisplay_EnthalteneArtikel;
                    }
                    break;
                default:
                    // The plain list of the page: articles, free texts or combinations.
                    if (this.ActualPageName == PageName_Freitext)
                    {
                        category = PrintCategory_Freitext;
                        display = PrintDisplay_Freitext;
                    }
                    else if (this.ActualPageName == PageName_ArtikelAuswahlKopf)
                    {
                        category = PrintCategory_Artikelkombination;
                        display = PrintDisplay_Artikelkombination;
                    }
                    else
                    {
                        category = PrintCategory_Artikel;
                        display = PrintDisplay_Artikel;
                    }
                    break;
            }

            PrintJob.Targets target;
            switch (callType)
            {
                case Local_CallType_Print.Print_Main_ListAsPDF:
                case Local_CallType_Print.Print_Main_Artikel_ListAsPDF:
                case Local_CallType_Print.Print_Main_Preis_ListAsPDF:
                case Local_CallType_Print.Print_Main_ArtikelAllePreise_ListAsPDF:
                case Local_CallType_Print.Print_Main_Bestand_ListAsPDF:
                case Local_CallType_Print.Print_Detail_ListAsPDF:
                    target = PrintJob.Targets.PDF;
                    break;
                case Local_CallType_Print.Print_Main_ListAsEXCEL:
                case Local_CallType_Print.Print_Main_Artikel_ListAsEXCEL:
                case Local_CallType_Print.Print_Main_Preis_ListAsEXCEL:
                case Local_CallType_Print.Print_Main_ArtikelAllePreise_ListAsExcel:
                case Local_CallType_Print.Print_Main_Bestand_ListAsEXCEL:
                case Local_CallType_Print.Print_Detail_ListAsEXCEL:
                    target = PrintJob.Targets.Excel;
                    break;
                default:
                    target = PrintJob.Targets.Print;
                    break;
            }

            // Unique name within company, plug-in and document kind, e.g. "KIT.ArtikelVerwaltung.Preise".
            string printSettingsID = string.Format("{0}.{1}.{2}", this.PluginInit.CompanyId, this.PluginInit.PluginId, category);
            lock (PrintLock)
            {
                // PerformPrintJob reads PrintContext while PrintList runs.
                PrintContext = callType;
                this.PrintList(printSettingsID, display, target, PrintJob.Types.AfterPreparedBeforePrinting, null);
            }
            return true;
        }

        #endregion
    }
}
