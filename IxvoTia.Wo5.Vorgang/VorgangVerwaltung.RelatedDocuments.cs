/*
 * Handles the context-menu and split-button actions that open, create or print a Vorgang related
 * to the selected grid row, and opens editing on a row double-click. FromContext turns the clicked
 * item's tag into a config page name, row flags, a config id and a call mode. It then asks
 * GUIHelpers whether a related Vorgang already exists and either creates one from the grid or
 * edits the existing one by key. When a positive key comes back, it restores the grid selection
 * and refreshes the detail data.
 */
#region Imports

using System;
using System.Windows.Forms;

using IxvoTia.Wo5.Constants;
using IxvoTia.OfficeKit.GUIBase.BaseForms;
using static IxvoTia.OfficeKit.UserAccessRights;
using IxvoTia.Wo5.GUITools;

using IxvoTia.OfficeKit.DataBase.DataTableTyping;

#endregion

namespace IxvoTia.Wo5.Vorgang
{
    public sealed partial class VorgangVerwaltung : Wo5MasterDetailFiltered
    {
        #region private methods

        /// <summary>
        /// Shared click handler for the related-document menu items; a sender that is not a
        /// KryptonContextMenuItem is treated as Netto_Print.
        /// </summary>
        private void FromContext(object sender, EventArgs e)
        {
            // While a modal plugin is open the whole action is skipped, with no message or
            // feedback.
            if (!this.ModalPluginOpened)
            {
                #region Switch and set allowed Types

                //Create Tag for Assigning ContextMenuItems
                GUITools.GUIHelpers.BezugAuf_LCMI MenuType = GUITools.GUIHelpers.BezugAuf_LCMI.Netto_Print;
                // The item's Tag must hold a BezugAuf_LCMI value; a null Tag or a Tag of another
                // type makes this unboxing cast throw.
                if (sender is OfficeKit.Krypton.Toolkit.KryptonContextMenuItem) MenuType = (GUITools.GUIHelpers.BezugAuf_LCMI)((OfficeKit.Krypton.Toolkit.KryptonContextMenuItem)sender).Tag;

                // Any menu type not listed below keeps the default "RechnungNetto".
                string ConfigPageName = "RechnungNetto";
                switch (MenuType)
                {
                    case GUITools.GUIHelpers.BezugAuf_LCMI.Netto_OpenCreate:
                    case GUITools.GUIHelpers.BezugAuf_LCMI.Netto_Print:
                    case GUITools.GUIHelpers.BezugAuf_LCMI.NettoSammel_OpenCreate:
                    case GUITools.GUIHelpers.BezugAuf_LCMI.NettoSammel_Print:
                        ConfigPageName = "RechnungNetto";
                        break;
                    case GUITools.GUIHelpers.BezugAuf_LCMI.Brutto_OpenCreate:
                    case GUITools.GUIHelpers.BezugAuf_LCMI.Brutto_Print:
                    case GUITools.GUIHelpers.BezugAuf_LCMI.BruttoSammel_OpenCreate:
                    case GUITools.GUIHelpers.BezugAuf_LCMI.BruttoSammel_Print:
                        ConfigPageName = "RechnungBrutto";
                        break;
                    case GUITools.GUIHelpers.BezugAuf_LCMI.Lieferschein_OpenCreate:
                    case GUITools.GUIHelpers.BezugAuf_LCMI.Lieferschein_Print:
                        ConfigPageName = "Lieferschein";
                        break;
                }


                // Single-document items get isSorted true and brutClick false; the Sammel items
                // get brutClick true and isSorted false. isMainTable is true in every branch, and
                // unlisted types keep the initial values.
                bool isMainTable = true;
                bool brutClick = false;
                bool isSorted = false;
                
                //Switch needed Execution:
                switch (MenuType)
                {
                    case GUITools.GUIHelpers.BezugAuf_LCMI.Netto_OpenCreate:
                    case GUITools.GUIHelpers.BezugAuf_LCMI.Netto_Print:
                    case GUITools.GUIHelpers.BezugAuf_LCMI.Brutto_OpenCreate:
                    case GUITools.GUIHelpers.BezugAuf_LCMI.Brutto_Print:
                    case GUITools.GUIHelpers.BezugAuf_LCMI.Lieferschein_OpenCreate:
                    case GUITools.GUIHelpers.BezugAuf_LCMI.Lieferschein_Print:
                        isMainTable = true;
                        brutClick = false;
                        isSorted = true;
                        break;

                    case GUITools.GUIHelpers.BezugAuf_LCMI.NettoSammel_OpenCreate:
                    case GUITools.GUIHelpers.BezugAuf_LCMI.NettoSammel_Print:
                    case GUITools.GUIHelpers.BezugAuf_LCMI.BruttoSammel_OpenCreate:
                    case GUITools.GUIHelpers.BezugAuf_LCMI.BruttoSammel_Print:
                        isMainTable = true;
                        brutClick = true;
                        isSorted = false;
                        break;
                }
                #endregion

                #region Get or Create Ids for Reference and subsequent non-preview-Selection

                // CallFromMainVorgaenge decides whether the main or the detail Vorgang grid
                // supplies the source rows.
                GUITools.OKGrid TargetDataGridView = ((CallFromMainVorgaenge) ? DGVMainVorgaenge : DGVDetailVorgaenge);

                string DataTableChildName = "VorgangHistorie";
                string DataTableBaseVorgangName = "Vorgang";
                string DataTableKundeDirektName = "Person(Fremd)";

                TableKey fromSource;
                TypedTableTypedKey<TVorgang, int>[] providerArr;
                TypedTableTypedKey<TVorgangHistorie, int> updateProvider;

                // Fills fromSource, providerArr and updateProvider from the selected rows; all
                // three are passed on to the create call below.
                GUITools.GUIHelpers.getBezugAufIDs(isSorted, TargetDataGridView, DataTableBaseVorgangName, DataTableChildName, DataTableKundeDirektName, out fromSource, out providerArr, out updateProvider);

                TypedTableTypedKey<TVorgang, int> TargetRow = null;
                // TargetRow comes back null, or with key -1, when no related Vorgang exists yet;
                // every later create-or-edit decision rests on this test.
                GUITools.GUIHelpers.ExistAlreadyVorgang(ConfigPageName, updateProvider, out TargetRow);
                #endregion

                #region Execute BezugAufCommand with correct ConfigID/ConfigOption and CallMode

                //String used to edit/get configs
                string ConfigId1 = "NeuVonTemplate";
                // Example: for Brutto_OpenCreate with an existing TargetRow of key 42 the id is
                // "Bearbeiten", and with a null TargetRow it is "NeuVonTemplate"; Print items
                // always get "Print". Unlike the switch at the top, any unlisted type throws here,
                // so a new menu type must be added to this switch.
                switch (MenuType)
                {
                    //"Non-Preview Rechnungen"
                    case GUITools.GUIHelpers.BezugAuf_LCMI.Netto_OpenCreate:
                    case GUITools.GUIHelpers.BezugAuf_LCMI.NettoSammel_OpenCreate:
                    case GUITools.GUIHelpers.BezugAuf_LCMI.Brutto_OpenCreate:
                    case GUITools.GUIHelpers.BezugAuf_LCMI.BruttoSammel_OpenCreate:
                    case GUITools.GUIHelpers.BezugAuf_LCMI.Lieferschein_OpenCreate:
                        if (TargetRow == null || (int)((TableKey)TargetRow).Key == -1)
                        {
                            ConfigId1 = "NeuVonTemplate";
                        }
                        else
                        {
                            ConfigId1 = "Bearbeiten";
                        }
                        break;

                    case GUITools.GUIHelpers.BezugAuf_LCMI.Netto_Print:
                    case GUITools.GUIHelpers.BezugAuf_LCMI.NettoSammel_Print:
                    case GUITools.GUIHelpers.BezugAuf_LCMI.Brutto_Print:
                    case GUITools.GUIHelpers.BezugAuf_LCMI.BruttoSammel_Print:
                    case GUITools.GUIHelpers.BezugAuf_LCMI.Lieferschein_Print:
                        ConfigId1 = "Print";
                        break;

                    default: throw (new Exception("Diesen Aufruftyp gibt es nicht!"));
                }

                // The call mode follows ConfigId1: a new document uses TemplateNew_ResultingId so
                // a new key is returned, and editing or printing uses Edit_NoResult.
                Wo5MainWindow.CallMode CallModeStruct = Wo5MainWindow.CallMode.Edit_NoResult;
                switch (MenuType)
                {
                    //"Non-Preview Rechnungen"
                    case GUITools.GUIHelpers.BezugAuf_LCMI.Netto_OpenCreate:
                    case GUITools.GUIHelpers.BezugAuf_LCMI.NettoSammel_OpenCreate:
                    case GUITools.GUIHelpers.BezugAuf_LCMI.Brutto_OpenCreate:
                    case GUITools.GUIHelpers.BezugAuf_LCMI.BruttoSammel_OpenCreate:
                    case GUITools.GUIHelpers.BezugAuf_LCMI.Lieferschein_OpenCreate:
                        if (TargetRow == null || (int)((TableKey)TargetRow).Key == -1)
                        {
                            CallModeStruct = Wo5MainWindow.CallMode.TemplateNew_ResultingId;
                        }
                        else
                        {
                            CallModeStruct = Wo5MainWindow.CallMode.Edit_NoResult;
                        }
                        break;


                    case GUITools.GUIHelpers.BezugAuf_LCMI.Netto_Print:
                    case GUITools.GUIHelpers.BezugAuf_LCMI.NettoSammel_Print:
                    case GUITools.GUIHelpers.BezugAuf_LCMI.Brutto_Print:
                    case GUITools.GUIHelpers.BezugAuf_LCMI.BruttoSammel_Print:
                    case GUITools.GUIHelpers.BezugAuf_LCMI.Lieferschein_Print:
                        CallModeStruct = Wo5MainWindow.CallMode.Edit_NoResult;
                        break;
                }


                string CreationID = string.Empty;
                int ReferencedNewPKEY = -1;
                // The plugin id, ConfigId1, "+" and ConfigPageName are passed to CreationIdFormat,
                // e.g. ("...", "Print", "+", "RechnungBrutto") for Brutto_Print.
                CreationID = string.Format(CreationIdFormat, CompanyID_PluginID_Vorgang, ConfigId1, "+", ConfigPageName);

                GUITools.DataTableInBindingSourceTools.CurrentRowSelector CurRowSel1 = null, CurRowSel2 = null;
                int SelectID = -1;

                // The row selectors capture the grid and key column before the remote call, so the
                // selection can be put back afterwards.
                if (CallFromMainVorgaenge)
                {
                    CurRowSel1 = new GUITools.DataTableInBindingSourceTools.CurrentRowSelector(DGVMainVorgaenge, Col_ColumnName_VorgangID);
                }
                else
                {
                    CurRowSel1 = new GUITools.DataTableInBindingSourceTools.CurrentRowSelector(DGVMainHistory, Col_ColumnName_VorgangHistorieID);
                    CurRowSel2 = new GUITools.DataTableInBindingSourceTools.CurrentRowSelector(DGVDetailVorgaenge, Col_ColumnName_VorgangID);
                    // In detail mode the current history row's key is stored here, because the
                    // history row is later reselected by this key and not by the returned one.
                    SelectID = (int)((TableKey)Wo5MainWindow.GetPrimaryKeyOfCurrentRow<TVorgangHistorie>(DGVMainHistory)).Key;
                }

                // Same existence test as above: with no related Vorgang the document is created
                // from the grid rows, otherwise the existing row is opened by its primary key.
                if (TargetRow == null || (int)((TableKey)TargetRow).Key == -1)
                {
                    ReferencedNewPKEY = this.BezugAufRemote_FromGrid<TVorgang>(TargetDataGridView, CreationID, CallModeStruct, CurRowSel1, fromSource, providerArr, updateProvider, isMainTable, brutClick); // generate new rechnung.Id
                }
                else
                {
                    ReferencedNewPKEY = this.EditRemote_FromPKey<TVorgang>(TargetRow, CreationID, CallModeStruct);//by PKEY with Row
                }

                // Only a positive key triggers reselection and refresh; a result of 0 or below
                // leaves the selection and the data unchanged.
                if (ReferencedNewPKEY > 0)
                {
                    if (CallFromMainVorgaenge)
                    {
                        CurRowSel1.SelectCurrentRowByKey(ReferencedNewPKEY);
                    }
                    else
                    {
                        CurRowSel1.SelectCurrentRowByKey(SelectID);
                    }
                    // The detail refresh runs before CurRowSel2 selects the new key in
                    // DGVDetailVorgaenge. CurRowSel2 is null in main-grid mode, so that last step
                    // runs only in detail mode.
                    UpdateOnDemandDetailDataHandler(TriggerTyp.CurrentItemChanged, RefreshData.Always, string.Empty);
                    if (CurRowSel2 != null)
                    {
                        CurRowSel2.SelectCurrentRowByKey(ReferencedNewPKEY);
                    }
                }
                #endregion
            }
        }
        /// <summary>
        /// Picks the config name fragment from this.ActualPageName and the netto flag, e.g.
        /// PageName_Gutschrift with isNetto false gives "GutschriftBrutto". For
        /// PageName_Lieferschein the flag is ignored, and any other page name gives an empty
        /// string.
        /// </summary>
        private string GetConfigIdFragment(string mainPageName, bool isNetto)
        {
            switch (this.ActualPageName)
            {
                case PageName_Angebot:
                    if (isNetto == false) return "AngebotBrutto";
                    return "AngebotNetto";
                case PageName_Kostenschaetzung:
                    if (isNetto == true) return "KostenschaetzungNetto";
                    return "KostenschaetzungBrutto";
                     case PageName_Auftragsbestaetigung:
                    if (isNetto == true) return "AuftragsbestätigungNetto";
                    return "AuftragsbestätigungBrutto";
                case PageName_Lieferschein:
                    return "Lieferschein";
                case PageName_Rechnung:
                    if (isNetto == true)  return "RechnungNetto" ;
                    return "RechnungBrutto";
                 case PageName_Gutschrift:
                    if (isNetto == false) return "GutschriftBrutto";
                    return "GutschriftNetto";
                case PageName_Bestellung:
                    if (isNetto == false) return "BestellungBrutto";
                    return "BestellungNetto";
                    
                default:
                    return string.Empty;
            }
        }
        /// <summary>
        /// Whether a Vorgang type counts as netto is decided only by
        /// TVorgangTyp_FixedChoice.IsNetto.
        /// </summary>
        private bool IsCurrentVorgangNetto(int VorgangTyp)
        {
            return TVorgangTyp_FixedChoice.IsNetto(VorgangTyp);
        }
        private bool IsCurrentVorgangNetto(GUITools.OKGrid DGV)
        {
            // Reads the type choice id of the grid's current row and applies the same netto test.
            return this.IsCurrentVorgangNetto(DataTableInBindingSourceTools.GetGenericTyp_FixedChoiceID<TVorgangTyp_FixedChoice>(DGV));
        }

        /// <summary>
        /// When the button takes focus, its menu is replaced by a single "creating..." heading. The
        /// heading stays until the drop-down handler rebuilds the items.
        /// </summary>
        private void OkButtonNewSplit_GotFocus(object sender, EventArgs e)
        {
            // Only the exact name "OkButtonNewSplit" selects that button; a sender with any other
            // name always clears the brutto button instead.
            if (((Control)sender).Name == "OkButtonNewSplit")
            {
                this.OkButtonNewSplit.KitContextMenuItems.Items.Clear();
                this.OkButtonNewSplit.KitContextMenuItems.Items.Add(this.CMCHelper.CreateMenuHeading("creating..."));
            }
            else
            {
                this.OkButtonNewBruttoSplit.KitContextMenuItems.Items.Clear();
                this.OkButtonNewBruttoSplit.KitContextMenuItems.Items.Add(this.CMCHelper.CreateMenuHeading("creating..."));
            }
        }
        private void OkButtonNewSplit_DropDown(object sender, OfficeKit.Krypton.Toolkit.ContextPositionMenuArgs e)
        {
                // Builds the menu for the selected navigator page; the second argument is true
                // only when the sender is OkButtonNewSplit, and false for the brutto button.
                CreateCMI_MainNew(((Control)this.OkNavigatorContent.SelectedPage).Name, ((Control)sender).Name == "OkButtonNewSplit");
        }

        private void DGVMainXXX_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            // Editing by double-click requires the CanSee right on the System scope.
            if (GUITools.GUIHelpers.HasUserRight(StandardScopes.System, IxvoTia.OfficeKit.UserAccessRights.Right.CanSee, true))
            {
                // A RowIndex of -1 is the column header, so clicks on the header never start an
                // edit.
                if (e.RowIndex != -1)
                {
                    CmdEdit.PerformExecute();
                }
            }
        }
        #endregion
    }
}
