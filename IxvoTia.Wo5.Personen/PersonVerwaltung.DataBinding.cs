/*
 * Binds the person-management form's data sets to grids and filter services, tracks which detail
 * page is filtered, and handles the process grid's context menu for invoices and delivery notes.
 * DataSet_AttachServices walks the tables of a loaded data set and binds those that have a
 * registered binding. For the first table it also collects filter-menu data keyed by the data set
 * key. HandleFilterChanges records filter names per main-page/detail-page pair in
 * DetailPageIsFiltered and redraws the detail filter button from that dictionary. The same
 * key-to-page mapping decides when a filter context menu is visible. FromContext turns a menu
 * item's tag into a template, creation type and call mode, opens or creates the process, and
 * restores the grid selection.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using IxvoTia.OfficeKit.Business;
using IxvoTia.OfficeKit.Data;
using IxvoTia.OfficeKit.DataBase.DataTableTyping;
using IxvoTia.OfficeKit.GUIBase;
using IxvoTia.OfficeKit.GUIBase.BaseForms;
using IxvoTia.OfficeKit.Krypton.Navigator;
using IxvoTia.OfficeKit.Krypton.Toolkit;
using static IxvoTia.OfficeKit.UserAccessRights;
using IxvoTia.Wo5.Constants;
using IxvoTia.Wo5.GUIBase;
using IxvoTia.Wo5.GUIBase.Helpers;
using IxvoTia.Wo5.GUITools;
using IxvoTia.Wo5.Personen.Properties;

namespace IxvoTia.Wo5.Personen
{
    public sealed partial class PersonVerwaltung : Wo5MasterDetailFiltered
    {
        /// <summary>
        /// Passes straight through to the base implementation and adds no behaviour of its own.
        /// </summary>
        protected override object DataSet_TryGetAux(string DataSetKey, string TableName)
        {
            return base.DataSet_TryGetAux(DataSetKey, TableName);
        }

        #region Data-Object Binding

        /// <summary>
        /// Sources and Searches are indexed by table position, so the caller must pass arrays at
        /// least Data.Tables.Count long; slots of tables without a binding are left untouched. The
        /// two out arrays are built from lists, so they are empty, not null, when no table is
        /// bound.
        /// </summary>
        private void DataSet_AttachServices(string DataSetKey, DataSet Data, OKBindingSource[] Sources, ISearchFilter[] Searches, 
            out DataTable[] TablesForChangeService, out FilteredDataSetManager.FilterableObjectInfo[] ObjectsWithFilterDropDown)
        {
            var tableList = new List<DataTable>();

            var filteredObjectList = new List<FilteredDataSetManager.FilterableObjectInfo>();

            for (int i = 0; i < Data.Tables.Count; i++)
            {
                var aktTable = Data.Tables[i];

                // A binding is looked up first by table name, and only if that fails by the names
                // of the table's parent relations.
                var nextBinding = GetBinding(DataSetKey, aktTable.TableName);
                // The loop condition stops at the first parent relation that has a binding, so
                // earlier relations take precedence over later ones.
                for (int p = 0; p < aktTable.ParentRelations.Count && nextBinding == null; ++p)
                    nextBinding = GetBinding(DataSetKey, aktTable.ParentRelations[p].RelationName);

                // A table with no binding is skipped completely and is not handed to the change
                // service either.
                if (nextBinding == null)
                    continue;

                Sources[i] = nextBinding.BindToData(Data);

                // Filter data is built only at index 0; if the first table has no binding, this
                // data set gets no filter entry at all.
                if (i == 0)//Nur für 1. Tabelle eines DataSet gibt es FilterUnterstützung
                {
                    // For a key that no case below matches, all three stay null and the
                    // FilterableObjectInfo is created with a null caption and null menu accesses.
                    KitContextMenuProviderBase.MenuAccess[] Mzgl = null;
                    string TextCMIZ = null;
                    string NameOfPage = null;

                    switch (DataSetKey)
                    {
                        case DataSetKey_PersonenFremd:
                            // The foreign-person list offers the grid's first menu access together
                            // with the split filter button's, and its caption keeps a {0}
                            // placeholder instead of a page name.
                            Mzgl = new KitContextMenuProviderBase.MenuAccess[]
                                       {
                                           ((IKitContextMenuProvider)nextBinding.Grid).KitContextMenu.AvailableMenuAccesses[0],
                                           OkButtonFilterSplit.KitContextMenu.AvailableMenuAccesses[0]
                                       };
                            TextCMIZ = "{0} filtern";
                            // Only the main person data sets get a session of the master search
                            // bar, so Searches[0] is set just for these keys.
                            Searches[i] = OkSearchBarMaster.CreateSession();

                            break;

                        case DataSetKey_PersonenEigen:
                        case "AllMain":
                            Searches[i] = OkSearchBarMaster.CreateSession();
                            break;

                        // Detail data sets only choose a detail page here; their menu accesses and
                        // caption are filled in after the switch from that page.
                        case DataSetKey_Vorgaenge:
                            NameOfPage = PageName_PageDetailVorgaenge;
                            break;

                        case DataSetKey_Korrespondenz:
                            NameOfPage = PageName_PageDetailKorrespondenz;
                            break;

                        case "Umsätze":
                            NameOfPage = PageName_PageDetailUmsaetze;

                            // The sales data set is adjusted before its filter entry is
                            // registered, so the entry refers to the table after
                            // AdjustDetailUmsaetzeDataSet has run.
                            AdjustDetailUmsaetzeDataSet(Data);
                            break;

                        case DataSetKey_ArtikelMitAllenPreisen1:
                        case DataSetKey_ArtikelMitAllenPreisen:
                            NameOfPage = PageName_PageDetailArtikel;
                            // Both article keys share one detail page and get the derived date
                            // column added to their first table.
                            AdjustDetailArtikelDataSet(Data);
                            break;

                        case DataSetKey_ArtikelMitAllenPreisen0:
                            NameOfPage = PageName_PageDetailArtikel0;
                            AdjustDetailArtikelDataSet(Data);
                            break;

                        case "KundenVonV":
                            NameOfPage = PageName_PageDetailKundenVonV;
                            break;
                        case DataSetKey_OffenePosten:
                            NameOfPage = PageName_PageDetailOffenePosten;
                            break;

                        case "AllDetail":
                            Mzgl = new KitContextMenuProviderBase.MenuAccess[]
                                       {
                                           ((IKitContextMenuProvider)nextBinding.Grid).KitContextMenu.AvailableMenuAccesses[0],
                                           BtnFilterDetail.KitContextMenu.AvailableMenuAccesses[0]
                                       };
                            // NameOfPage is still null in this branch, so the page is looked up
                            // only when a name is set; otherwise a generic caption is used.
                            TextCMIZ = NameOfPage != null ? OkNavigatorDetail.Pages[NameOfPage].Text + " filtern" : "{0} filtern";
                            break;
                    }
                    // Any detail page name replaces the menu accesses and caption with the grid's
                    // and the detail filter button's, and the caption becomes the page text plus "
                    // filtern", so a page titled "Vorgänge" yields "Vorgänge filtern".
                    if (NameOfPage != null)
                    {
                        Mzgl = new KitContextMenuProviderBase.MenuAccess[]
                                   {
                                       ((IKitContextMenuProvider)nextBinding.Grid).KitContextMenu.AvailableMenuAccesses[0],
                                       BtnFilterDetail.KitContextMenu.AvailableMenuAccesses[0]

                                   };
                        TextCMIZ = OkNavigatorDetail.Pages[NameOfPage].Text + " filtern";
                    }

                    filteredObjectList.Add(new FilteredDataSetManager.FilterableObjectInfo(DataSetKey, TextCMIZ, Mzgl, aktTable));
                }
                // Every bound table goes to the change service, not only the first one that
                // carries filter support.
                tableList.Add(aktTable);
            }

            TablesForChangeService = tableList.ToArray();

            ObjectsWithFilterDropDown = filteredObjectList.ToArray();
        }

        #endregion

        /// <summary>
        /// Adds to the first table a computed DateTime column _i_fs_Datum whose expression is just
        /// "Von", so it mirrors that column. The Contains checks make a second call on the same
        /// data set a no-op instead of a duplicate-column exception, and a table without "Von" is
        /// left unchanged.
        /// </summary>
        private void AdjustDetailArtikelDataSet(DataSet Data)
        {
            DataTable dtArtikelmenge = Data.Tables[0];
            if (dtArtikelmenge.Columns.Contains("Von") && !dtArtikelmenge.Columns.Contains("_i_fs_Datum"))
            {
                Data.Tables[0].Columns.Add(new DataColumn("_i_fs_Datum",typeof(DateTime),"Von"));
            }
        }
        
        #region Detail-Filter

        /// <summary>
        /// Each detail key stores its state under "[main page][detail page]", for example
        /// "[Main][Detail]". The value is the filter name while a real filter is active, and null
        /// when filtering is off or the name is "_ShowAll_". Keys that map to no detail page go to
        /// the base class.
        /// </summary>
        protected override void HandleFilterChanges(string DataSetKey, bool IsFiltered, string Filtername)
        {
            bool IsNeuOneOff = (IsFiltered && Filtername != "_ShowAll_");
            // The selected detail page is read once here, and may be null, for the article cases
            // that reload only when their page is visible.
            string ActualPageFromNavigator = OkNavigatorDetail.SelectedPage != null ? OkNavigatorDetail.SelectedPage.Name : null;

            // A null key records nothing, but the filter button below is still refreshed for the
            // selected page.
            if (DataSetKey != null)
            {
                switch (DataSetKey)
                {
                    case DataSetKey_Vorgaenge:
                        DetailPageIsFiltered[String.Format("[{0}][{1}]", ActualPageName, PageName_PageDetailVorgaenge)] =
                            (IsNeuOneOff ? Filtername : null);
                        break;

                    case DataSetKey_Korrespondenz:
                        DetailPageIsFiltered[String.Format("[{0}][{1}]", ActualPageName, PageName_PageDetailKorrespondenz)] =
                            (IsNeuOneOff ? Filtername : null);
                        break;

                    case "Umsätze":
                        DetailPageIsFiltered[String.Format("[{0}][{1}]", ActualPageName, PageName_PageDetailUmsaetze)] =
                            (IsNeuOneOff ? Filtername : null);
                        // After a sales filter change the net revenue and payment totals are
                        // recalculated through CalculateNettoerloese and
                        // CalculateZahlungsbetraege.
                        CalculateNettoerloese();
                        CalculateZahlungsbetraege();
                        break;

                    case DataSetKey_ArtikelMitAllenPreisen1:
                    case DataSetKey_ArtikelMitAllenPreisen:
                        DetailPageIsFiltered[String.Format("[{0}][{1}]", ActualPageName, PageName_PageDetailArtikel)] =
                            (IsNeuOneOff ? Filtername : null);
                        // Calling Equals on the constant keeps a null selected page from throwing;
                        // the detail data are reloaded only when the article page is the one
                        // shown.
                        if (PageName_PageDetailArtikel.Equals(ActualPageFromNavigator))
                            UpdateOnDemandDetailDataHandler(TriggerTyp.CurrentItemChanged, RefreshData.Always, null);
                        break;

                    case DataSetKey_ArtikelMitAllenPreisen0:
                        DetailPageIsFiltered[String.Format("[{0}][{1}]", ActualPageName, PageName_PageDetailArtikel0)] =
                            (IsNeuOneOff ? Filtername : null);
                        if (PageName_PageDetailArtikel0.Equals(ActualPageFromNavigator))
                            UpdateOnDemandDetailDataHandler(TriggerTyp.CurrentItemChanged, RefreshData.Always, null);
                        break;

                    case "KundenVonV":
                        DetailPageIsFiltered[String.Format("[{0}][{1}]", ActualPageName, PageName_PageDetailKundenVonV)] =
                            (IsNeuOneOff ? Filtername : null);
                        break;

                    case DataSetKey_OffenePosten:
                        DetailPageIsFiltered[String.Format("[{0}][{1}]", ActualPageName, PageName_PageDetailOffenePosten)] =
                            (IsNeuOneOff ? Filtername : null);
                        break;

                    default:
                        base.HandleFilterChanges(DataSetKey, IsFiltered, Filtername);
                        break;
                }
            }

            // Without a main page or a selected detail page no key can be built.
            if(ActualPageName==null || OkNavigatorDetail.SelectedPage == null)
                return;
            string none;
            // The button shows the state of the detail page that is selected now, which need not
            // be the page whose filter just changed; a missing key counts as unfiltered.
            if (!DetailPageIsFiltered.TryGetValue(String.Format("[{0}][{1}]", ActualPageName, OkNavigatorDetail.SelectedPage.Name), out none))
                none = null;

            // An empty filter name is treated like no filter, so the button returns to its plain
            // state.
            if (!String.IsNullOrEmpty(none))
            {
                CmdFilterDetail.ImageSmall = Resources.Filter_Aktiv_16;
                CmdFilterDetail.Text = "Gefiltert";
                LblFilterDetailInfo.Text = "Detaildaten Filter: " + none + ".";
            }
            else
            {
                CmdFilterDetail.ImageSmall = Resources.Filter_16;
                CmdFilterDetail.Text = "Filter";
                LblFilterDetailInfo.Text = string.Empty;
            }
        }

        /// <summary>
        /// The person data sets always show the filter context menu. A detail data set shows it
        /// only while its own detail page is selected. An unknown key leaves NameOfPage null, so
        /// the result depends on comparing the page name with null.
        /// </summary>
        protected override bool filteredDataSetManager_IsFilterContextMenuVisibleQuery(
            FilteredDataSetManager manager, FilteredDataSetManager.DataTableFilterInfo filter)
        {
            string NameOfPage = null;
            switch (filter.Key)
            {
                case DataSetKey_PersonenEigen:
                case DataSetKey_PersonenFremd:
                    return true;

                case DataSetKey_Vorgaenge:
                    NameOfPage = PageName_PageDetailVorgaenge;
                    break;

                case DataSetKey_Korrespondenz:
                    NameOfPage = PageName_PageDetailKorrespondenz;
                    break;

                case "Umsätze":
                    NameOfPage = PageName_PageDetailUmsaetze;
                    break;

                case DataSetKey_ArtikelMitAllenPreisen1:
                case DataSetKey_ArtikelMitAllenPreisen:
                    NameOfPage = PageName_PageDetailArtikel;
                    break;

                case DataSetKey_ArtikelMitAllenPreisen0:
                    NameOfPage = PageName_PageDetailArtikel0;
                    break;

                case "KundenVonV":
                    NameOfPage = PageName_PageDetailKundenVonV;
                    break;
                case DataSetKey_OffenePosten:
                    NameOfPage = PageName_PageDetailOffenePosten;
                    break;
            }

            var aktPage = OkNavigatorDetail.SelectedPage;

            return aktPage != null && aktPage.Name == NameOfPage;
        }

        #endregion

        /// <summary>
        /// A null key and the marker string "DataSet braucht Db-Update" report true without calling
        /// the base class; every other key is left to the base implementation.
        /// </summary>
        protected override bool UpdateDataSet(string DataSetKey, RefreshType RefreshType)
        {
            switch (DataSetKey)
            {
                case null:
                case "DataSet braucht Db-Update":
                    return true;
                default:
                    return base.UpdateDataSet(DataSetKey, RefreshType);
            }
        }

        /// <summary>
        /// Only a right click builds the menu. It reads the process history ID of the current row,
        /// looks up the process kind and whether an invoice exists, then builds a reference menu
        /// whose items call FromContext through CMCHelper.
        /// </summary>
        void DGVDetailVorgaenge_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button != System.Windows.Forms.MouseButtons.Right)
                return;

            GUIHelpers.VArt theVArt;
            bool existRechnung;

            int VorgangHistorieID = GUIHelpers.GetVorgangHistorieID(DGVDetailVorgaenge);

            GUIHelpers.GetVArtAndExistRechnungFromHistorie(VorgangHistorieID, out theVArt, out existRechnung);
            GUIHelpers.CreateBezugAufContextMenu(sender, e, DGVDetailVorgaenge, theVArt, existRechnung, ref CMCHelper, FromContext);
        }

        void FromContext(object sender, System.EventArgs e)
        {
            // Menu actions are ignored while a modal plugin is open.
            if (ModalPluginOpened)
                return;

            // If the sender is not a Krypton menu item, the call falls back to printing the net
            // invoice.
            GUIHelpers.BezugAuf_LCMI theTypeIndex = GUIHelpers.BezugAuf_LCMI.Netto_Print;
            if (sender is KryptonContextMenuItem)
                theTypeIndex = (GUIHelpers.BezugAuf_LCMI)((KryptonContextMenuItem)sender).Tag;

            // Netto and Brutto entries map to the net and gross invoice templates, delivery-note
            // entries to "Lieferschein", and any other value keeps "RechnungNetto".
            string theDocTemplate = "RechnungNetto";
            switch (theTypeIndex)
            {
                case GUIHelpers.BezugAuf_LCMI.Netto_OpenCreate:
                case GUIHelpers.BezugAuf_LCMI.Netto_Print:
                    theDocTemplate = "RechnungNetto";
                    break;

                case GUIHelpers.BezugAuf_LCMI.Brutto_Print:
                case GUIHelpers.BezugAuf_LCMI.Brutto_OpenCreate:
                    theDocTemplate = "RechnungBrutto";
                    break;

                case GUIHelpers.BezugAuf_LCMI.Lieferschein_Print:
                case GUIHelpers.BezugAuf_LCMI.Lieferschein_OpenCreate:
                    theDocTemplate = "Lieferschein";
                    break;
            }

            // The delivery-note entries pass printIdOutside = true to getBezugAufIDs. The entries of
            // both invoice types instead request a prefilled reference.
            bool isEditierung = true;
            bool bezugSuggestive = false;
            bool printIdOutside = false;

            switch (theTypeIndex)
            {
                case GUIHelpers.BezugAuf_LCMI.Lieferschein_Print:
                case GUIHelpers.BezugAuf_LCMI.Lieferschein_OpenCreate:
                    isEditierung = true;
                    bezugSuggestive = false;
                    printIdOutside = true;
                    break;

                case GUIHelpers.BezugAuf_LCMI.Netto_OpenCreate:
                case GUIHelpers.BezugAuf_LCMI.Netto_Print:
                case GUIHelpers.BezugAuf_LCMI.Brutto_OpenCreate:
                case GUIHelpers.BezugAuf_LCMI.Brutto_Print:
                    isEditierung = true;
                    bezugSuggestive = true; //und zwar vorbelegt.
                    printIdOutside = false;
                    break;
            }

            // These table names tell getBezugAufIDs where to read the process, its history and the
            // foreign person from the detail grid.
            string TableNameVorgang = "Vorgang";
            string TableNameVorgangHistorie = "VorgangHistorie";
            string TableNamePerson = "Person(Fremd)";

            TableKey fields;
            TypedTableTypedKey<TVorgang, int>[] filterkeys;
            TypedTableTypedKey<TVorgangHistorie, int> theKeyOfVorgangobjekt;
            // The fields, filter keys and reference key returned here are used again below when a
            // new process is created by reference.
            GUIHelpers.getBezugAufIDs(printIdOutside, DGVDetailVorgaenge, TableNameVorgang, TableNameVorgangHistorie, TableNamePerson, 
                out fields, out filterkeys, out theKeyOfVorgangobjekt);

            TypedTableTypedKey<TVorgang, int> existingVorgang = null;

            // A null result or a key of -1 both mean that no process for this template exists yet
            // for the referenced object.
            GUIHelpers.ExistAlreadyVorgang(theDocTemplate, theKeyOfVorgangobjekt, out existingVorgang);

            // Open/Create entries become "Bearbeiten" when a process already exists and
            // "NeuVonTemplate" otherwise, and print entries become "Print". Because a non-menu
            // sender defaults to Netto_Print, the exception is raised only for a Tag holding any
            // other enum value.
            string CreationTyp = "NeuVonTemplate";
            switch (theTypeIndex)
            {
                case GUIHelpers.BezugAuf_LCMI.Netto_OpenCreate:
                case GUIHelpers.BezugAuf_LCMI.Brutto_OpenCreate:
                case GUIHelpers.BezugAuf_LCMI.Lieferschein_OpenCreate:
                    if (existingVorgang == null || (int)existingVorgang.Key == -1)
                        CreationTyp = "NeuVonTemplate";
                    else
                        CreationTyp = "Bearbeiten";
                    break;

                case GUIHelpers.BezugAuf_LCMI.Netto_Print:
                case GUIHelpers.BezugAuf_LCMI.Brutto_Print:
                case GUIHelpers.BezugAuf_LCMI.Lieferschein_Print:
                    CreationTyp = "Print";
                    break;

                default:
                    throw new Exception("Diesen Aufruftyp gibt es nicht!");
            }

            Wo5MainWindow.CallMode mode;
            // The call mode follows the same split: an existing process is edited without a
            // result, while a new one from a template returns the created ID.
            switch (theTypeIndex)
            {
                case GUIHelpers.BezugAuf_LCMI.Netto_OpenCreate:
                case GUIHelpers.BezugAuf_LCMI.Brutto_OpenCreate:
                case GUIHelpers.BezugAuf_LCMI.Lieferschein_OpenCreate:
                    if (existingVorgang != null && (int)existingVorgang.Key != -1)
                    {
                        mode = Wo5MainWindow.CallMode.Edit_NoResult;
                    }
                    else
                        mode = Wo5MainWindow.CallMode.TemplateNew_ResultingId;
                    break;

                case GUIHelpers.BezugAuf_LCMI.Netto_Print:
                case GUIHelpers.BezugAuf_LCMI.Brutto_Print:
                case GUIHelpers.BezugAuf_LCMI.Lieferschein_Print:

                    // Print entries open the document through a modal PDF print task
                    // rather than an editor.
                    mode = Wo5MainWindow.CallMode.Remoting_NoResult;
                    break;

                default:
                    mode = Wo5MainWindow.CallMode.Edit_NoResult;
                    break;
            }


            //Kernfunktion
            string CreationIdString = string.Empty;
            int nVorgangkey = -1;

            // The creation ID combines the vorgang plugin ID, the creation type, "+" and the
            // template through CreationIdFormat, so for example a gross print request carries
            // "Print" and "RechnungBrutto".
            CreationIdString = String.Format(CreationIdFormat, new Object[] { CompanyID_PluginID_Vorgang, CreationTyp, "+", theDocTemplate });

            DataTableInBindingSourceTools.CurrentRowSelector MainGridSelectorPerson = null;
            DataTableInBindingSourceTools.CurrentRowSelector MainGridSelectorVorgang = null;

            // Both row selectors and the current person key are captured before the remote call,
            // because the reload below replaces the grid rows and the selection has to be restored
            // by key.
            MainGridSelectorPerson = new DataTableInBindingSourceTools.CurrentRowSelector(DGVMainPersonenFremd, Col_ColumnName_PersonID);
            MainGridSelectorVorgang = new DataTableInBindingSourceTools.CurrentRowSelector(DGVDetailVorgaenge, Col_ColumnName_VorgangID);
            int currRowKey = (int)Wo5MainWindow.GetPrimaryKeyOfCurrentRow<TPerson>(DGVMainPersonenFremd).Key;

            // An existing process is opened directly by its key. Otherwise a new one is created by
            // reference from the current grid row, using the reference IDs gathered above.
            if (existingVorgang != null && (int)existingVorgang.Key != -1)
                nVorgangkey = EditRemote_FromPKey<TVorgang>(existingVorgang, CreationIdString, mode);
            else
                nVorgangkey = BezugAufRemote_FromGrid<TVorgang>(DGVDetailVorgaenge, CreationIdString, mode, MainGridSelectorVorgang, fields, filterkeys, theKeyOfVorgangobjekt, isEditierung, bezugSuggestive);

            // A positive key means a process was created or returned. The person row is reselected
            // first and the detail data reloaded, and only then is the new process row selected,
            // so it is searched for among the refreshed detail rows.
            if (nVorgangkey > 0)
            {
                MainGridSelectorPerson.SelectCurrentRowByKey(currRowKey);

                UpdateOnDemandDetailDataHandler(TriggerTyp.CurrentItemChanged, RefreshData.Always, string.Empty);
                MainGridSelectorVorgang.SelectCurrentRowByKey(nVorgangkey);
            }
            else
            {
                // Without a usable key the person row is still reselected and the detail data
                // reloaded, but no process row is selected.
                MainGridSelectorPerson.SelectCurrentRowByKey(currRowKey);

                UpdateOnDemandDetailDataHandler(TriggerTyp.CurrentItemChanged, RefreshData.Always, string.Empty);
            }
        }

        /// <summary>
        /// On focus the button's menu is cleared down to a single "creating..." heading; the real
        /// entries are added when the drop-down opens.
        /// </summary>
        void OkButtonNewSplit_GotFocus(object sender, EventArgs e)
        {
            OkButtonNewSplit.KitContextMenuItems.Items.Clear();
            OkButtonNewSplit.KitContextMenuItems.Items.Add(CMCHelper.CreateMenuHeading("creating..."));
        }

        void OkButtonNewSplit_DropDown(object sender, ContextPositionMenuArgs e)
        {
            // The "new" entries are built for whichever content page is selected at the moment the
            // menu opens.
            CreateCMI_MainNew(OkNavigatorContent.SelectedPage.Name);
        }
    }
}
