/*
 * A master-detail form over an accounts dataset: a main grid of TVorgang rows with a detail grid
 * for their reminder history, both filtered through preselections and a search bar. Initialize
 * builds the preselection session and the grid bindings before calling the base. The base then
 * asks GetDataSetLoaderInfos how to load the dataset, and DataSet_AttachServices binds each table
 * to its grid. Before binding, the reminder-stage, due-date and remaining-amount expression
 * columns are added to the main table; after binding, focus is placed. On save, UpdateDataSet
 * stamps change dates, and the exit and print overrides decide when to prompt, save or mark the
 * form dirty.
 */
#region "   Using    "
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.Common;
using System.Text;
using System.Windows.Forms;
using System.ComponentModel.Design;
using IxvoTia.OfficeKit;
using IxvoTia.OfficeKit.Business;
using IxvoTia.OfficeKit.Shared;
using IxvoTia.OfficeKit.Helpers;
using IxvoTia.OfficeKit.Printing;
using IxvoTia.OfficeKit.Data;
using IxvoTia.OfficeKit.DataBase.DataTableTyping;
using IxvoTia.OfficeKit.Data.Conditions;
using IxvoTia.OfficeKit.Data.Conditions.Objects;
using IxvoTia.OfficeKit.Data.Conditions.Compare;
using IxvoTia.OfficeKit.Data.Conditions.Logic;
using IxvoTia.OfficeKit.Plugin;
using IxvoTia.OfficeKit.Plugin.HandlingInterfaces;
using IxvoTia.Wo5.Constants;
using IxvoTia.Wo5.GUITools;
using IxvoTia.OfficeKit.Krypton.Toolkit;
using IxvoTia.OfficeKit.GUIBase.BaseForms;
using IxvoTia.Wo5.GUIBase.Helpers;
#endregion

namespace IxvoTia.Wo5.Buchhaltung
{
    #region "   Implementation   "

    public sealed partial class OffenePostenVerwaltung : Wo5MasterDetailFiltered
    {
        //--> Initialize, Actions
        protected override void Initialize()
        {
            // Hides the first button of the preselection combo box; the preselection list itself
            // stays usable.
            OkPreselectBarMaster.OkComboBoxPreselect.ButtonSpecs[0].Visible = false;

            // In the "Gefiltert" configuration the preselection and search bars are hidden and the
            // sum labels get shorter captions. Other ConfigIdF values keep both bars and the
            // labels as designed.
            if (this.ConfigIdF == "Gefiltert")
            {
                {
                    ShowOkPreselectBarMaster = false;
                    ShowOkSearchBarMaster = false;
                }
                LblSumZahlungsbetraege.Text = "Zahlungsbetrag:";
                LblSumGesamtbetraege.Text = "Gesamtbetrag:";
            }
            // Without an outside FilterCondition, the seven preselections each AND the open-item
            // condition with one period condition, except "Alle offenen Posten", which uses the
            // open-item condition alone.
            if (FilterCondition == null)
            {
                var Pre1 = new IxvoTia.Wo5.GUITools.OKPreselectBar.Preselection("Alle offenen Posten");
                Pre1.WhereConditions.Add(DataSetKey_OffenePosten, CondOffenerPosten);
                var Pre2 = new IxvoTia.Wo5.GUITools.OKPreselectBar.Preselection("Offene Posten der letzten 7 Tage");
                Pre2.WhereConditions.Add(DataSetKey_OffenePosten, new AND(CondOffenerPosten, LastSevenDaysOffenePosten));
                var Pre3 = new IxvoTia.Wo5.GUITools.OKPreselectBar.Preselection("Offene Posten aus diesem Quartal");
                Pre3.WhereConditions.Add(DataSetKey_OffenePosten, new AND(CondOffenerPosten, ThisQuarterYearOffenePosten));
                var Pre4 = new IxvoTia.Wo5.GUITools.OKPreselectBar.Preselection("Offene Posten aus diesem Halbjahr");
                Pre4.WhereConditions.Add(DataSetKey_OffenePosten, new AND(CondOffenerPosten, ThisHalfYearOffenePosten));
                var Pre5 = new IxvoTia.Wo5.GUITools.OKPreselectBar.Preselection("Offene Posten aus diesem Jahr");
                Pre5.WhereConditions.Add(DataSetKey_OffenePosten, new AND(CondOffenerPosten, ThisYearOffenePosten));
                var Pre6 = new IxvoTia.Wo5.GUITools.OKPreselectBar.Preselection("Offene Posten aus dem letzten Jahr");
                Pre6.WhereConditions.Add(DataSetKey_OffenePosten, new AND(CondOffenerPosten, LastYearOffenePosten));
                var Pre7 = new IxvoTia.Wo5.GUITools.OKPreselectBar.Preselection("Offene Posten vor dem letzten Jahr");
                Pre7.WhereConditions.Add(DataSetKey_OffenePosten, new AND(CondOffenerPosten, BeforeLastYearOffenePosten));
                // The session is built from 0 and the seven preselections in the order listed, and
                // assigning it to SessionState hands them to the preselection bar.
                IxvoTia.Wo5.GUITools.OKPreselectBar.SessionInfo InfoListHK = new IxvoTia.Wo5.GUITools.OKPreselectBar.SessionInfo(0, Pre1, Pre2, Pre3, Pre4, Pre5, Pre6, Pre7);
                OkPreselectBarMaster.SessionState = InfoListHK;
            }
            else
            {
                // Compares the status key column of the TVorgang table, named by the status
                // table's primary key, with the literal ID of the status fertig.
                EQUAL<int> NichtGebuchtStatusID = new EQUAL<int>(new FULLYQUALIFIEDFIELD<int>(new IxvoTia.OfficeKit.DataBase.DataTableTyping.TVorgang().Name, new IxvoTia.OfficeKit.DataBase.DataTableTyping.TVorgangStatus_FixedChoice().PrimaryKey), new LITERAL<int>((int)TVorgangStatus_FixedChoice.ID.fertig));
                var Pre1 = new IxvoTia.Wo5.GUITools.OKPreselectBar.Preselection("Alle offenen Posten");
                // With an outside FilterCondition, each of the seven preselections is the AND of
                // the status check and that FilterCondition; the labels differ but no period
                // condition is added here.
                Pre1.WhereConditions.Add(DataSetKey_OffenePosten, new AND(FilterCondition, NichtGebuchtStatusID));
                var Pre2 = new IxvoTia.Wo5.GUITools.OKPreselectBar.Preselection("Offene Posten der letzten 7 Tage");
                Pre2.WhereConditions.Add(DataSetKey_OffenePosten, new AND(NichtGebuchtStatusID, FilterCondition));
                var Pre3 = new IxvoTia.Wo5.GUITools.OKPreselectBar.Preselection("Offene Posten aus diesem Quartal");
                Pre3.WhereConditions.Add(DataSetKey_OffenePosten, new AND(NichtGebuchtStatusID, FilterCondition));
                var Pre4 = new IxvoTia.Wo5.GUITools.OKPreselectBar.Preselection("Offene Posten aus diesem Halbjahr");
                Pre4.WhereConditions.Add(DataSetKey_OffenePosten, new AND(NichtGebuchtStatusID, FilterCondition));
                var Pre5 = new IxvoTia.Wo5.GUITools.OKPreselectBar.Preselection("Offene Posten aus diesem Jahr");
                Pre5.WhereConditions.Add(DataSetKey_OffenePosten, new AND(NichtGebuchtStatusID, FilterCondition));
                var Pre6 = new IxvoTia.Wo5.GUITools.OKPreselectBar.Preselection("Offene Posten aus dem letzten Jahr");
                Pre6.WhereConditions.Add(DataSetKey_OffenePosten, new AND(NichtGebuchtStatusID, FilterCondition));
                var Pre7 = new IxvoTia.Wo5.GUITools.OKPreselectBar.Preselection("Offene Posten vor dem letzten Jahr");
                Pre7.WhereConditions.Add(DataSetKey_OffenePosten, new AND(NichtGebuchtStatusID, FilterCondition));
                IxvoTia.Wo5.GUITools.OKPreselectBar.SessionInfo InfoListHK = new IxvoTia.Wo5.GUITools.OKPreselectBar.SessionInfo(0, Pre1, Pre2, Pre3, Pre4, Pre5, Pre6, Pre7);
                OkPreselectBarMaster.SessionState = InfoListHK;
            }
            // Binds the TVorgang table of the dataset to the main grid; the returned mapping is
            // the parent for the detail binding on the next line.
            var MainMapping = Add_DataSetBinding(DataSetKey_OffenePosten, "TVorgang", DGVMainOffenePosten);
            // The reminder grid is bound through the DataSet_Mahnungsverlauf relation under
            // MainMapping, so it shows only the reminders of the current main row.
            Add_DataSetBinding(DataSetKey_OffenePosten, DataSet_Mahnungsverlauf, MainMapping, DGVDetailMahnungsverlauf);
            this.Add_PageDefinition(Page_OffenePosten, new PageSource[] { new PageSource(DataSetKey_OffenePosten) }, DGVMainOffenePosten, DGVDetailMahnungsverlauf, PageDetailOffenePosten);

            // Only users with the special right of the back-office administration scope may edit
            // the Gebucht column; for everyone else it is set read-only.
            if (UserAccessRights.HasUserRight(UserAccessRights.StandardScopes.Administration_Backoffice, UserAccessRights.Right.StandardRight_Special1))
            {
                DGVMainOffenePosten.Columns["GebuchtColumn"].ReadOnly = false;
            }
            else
            {
                DGVMainOffenePosten.Columns["GebuchtColumn"].ReadOnly = true;
            }
            // Runs last so the base initialization already finds the preselection session,
            // bindings and page definition set up above.
            base.Initialize();
        }

        protected override void FinishInitDefault_PostBinding(string DataSetKey, Dictionary<string, BindingSourceToDataGridMapping> Mappings)
        {
            base.FinishInitDefault_PostBinding(DataSetKey, Mappings);
            // When the main grid has data, focus goes to the grid in the filtered configuration
            // (its search bar is hidden) or to the search box otherwise; with no data, the cancel
            // button gets focus.
            if (DGVMainOffenePosten.DataSource.DataAvailable())
            {
                if (ConfigIdF == "Gefiltert")
                {
                    if (DGVMainOffenePosten.CanFocus) DGVMainOffenePosten.Focus();
                }
                else
                {
                    if (OkSearchBarMaster.TextBoxSearch.CanFocus) OkSearchBarMaster.TextBoxSearch.Focus();
                }
            }
            else
            {
                if (OkButtonCancel.CanFocus) OkButtonCancel.Focus();
            }
        }

        protected override FilteredDataSetManager.FilterDisplayMode GetPageDisplayMode(string PageKey)
        {
            // Enables the filter service, the search bar and tab filtering together for every page
            // key.
            return FilteredDataSetManager.FilterDisplayMode.FilterService | FilteredDataSetManager.FilterDisplayMode.SearchBar | FilteredDataSetManager.FilterDisplayMode.TabFiltering;
        }

        protected override DataSetLoaderInfos GetDataSetLoaderInfos(string DataSetKey)
        {
            var Infos =  base.GetDataSetLoaderInfos(DataSetKey);

            switch (DataSetKey)
            {
                case DataSetKey_OffenePosten:
                    // The loader calls DataSet_AttachServices to bind tables to grids and works in
                    // refresh-service mode. On refresh, CondOffenerPosten is applied as an extra
                    // condition on top of the chosen preselection.
                    Infos.AttachServices = DataSet_AttachServices;
                    Infos.Mode = DataSetLoaderMode.RefreshService;
                    Infos.ExtraRefreshWhereCondition = OffenePostenVerwaltung.CondOffenerPosten;
                    break;
                default:
                    //Fehlerbehandlung
                    throw new Exception(string.Format("Keine Definitionen für DataSetKey: {1}", Environment.NewLine, DataSetKey));
            }
            // Reached only for known keys, since the default case throws; the where condition is
            // whatever the preselection bar holds for this key.
            Infos.WhereCondition = OkPreselectBarMaster[DataSetKey];
            return Infos;
        }

        #region Helper functions

        protected override void GetDataSetAccessStrings(string DataSetKey, out string DataSetURL, out string FilterConfigName)
        {
            // Builds the filter configuration name from company, plugin and dataset key; for
            // example company 3, plugin 7 and key X give "3.7_X". The same name selects the
            // dataset file under the user documents.
            FilterConfigName = string.Format("{0}.{1}_{2}", this.PluginInit.CompanyId, this.PluginInit.PluginId, DataSetKey);
            DataSetURL = OfficeKitHelpers.GetDataSetURI(OfficeKitHelpers.DataSetTarget.UserDocuments, ((IPluginHelperHandling)this).GetPluginInfo(), FilterConfigName, "Allgemein");
        }

        #region DataSet-Bindings
        //wichtige Verknüpfung mit den Tabellen im Dataset
        private void DataSet_AttachServices(string DataSetKey, DataSet Data, OKBindingSource[] Sources, ISearchFilter[] Searches, out DataTable[] TablesForChangeService, out FilteredDataSetManager.FilterableObjectInfo[] ObjectsWithFilterDropDown)
        {
            // Fills the two out arrays. Sources and Searches are written at the table's own index,
            // so they must be at least as long as the table list.
            var DataTablesForChangeService = new List<DataTable>();
            var DataTablesWithFilterDropDown = new List<FilteredDataSetManager.FilterableObjectInfo>();
            for (int CurrentTableIndex = 0; CurrentTableIndex < Data.Tables.Count; CurrentTableIndex++)
            {
                var CurrentDB_DataTable = Data.Tables[CurrentTableIndex];
                // A table is bound if a binding is registered under its own name; otherwise the
                // first parent relation whose name has a binding is used.
                var MappingInCurrentPage = GetBinding(DataSetKey, CurrentDB_DataTable.TableName);
                if (MappingInCurrentPage == null) //nein, nach der Parent-table schauen
                {
                    for (int ParentTableCounter = 0; ParentTableCounter < CurrentDB_DataTable.ParentRelations.Count && MappingInCurrentPage == null; ParentTableCounter++)
                        MappingInCurrentPage = GetBinding(DataSetKey, CurrentDB_DataTable.ParentRelations[ParentTableCounter].RelationName);
                }

                // Tables with no binding under either name get no source, no search session and no
                // change tracking.
                if (MappingInCurrentPage != null)
                {
                    Sources[CurrentTableIndex] = MappingInCurrentPage.BindToData(Data);
                    // Only the first table, the main table, gets the search bar session and a
                    // filter drop-down. The drop-down is reachable from the first menu entry of
                    // the grid's context menu and of the filter split button.
                    if (CurrentTableIndex == 0)
                    {
                        Searches[CurrentTableIndex] = OkSearchBarMaster.CreateSession();
                        var MenuAccesses = new KitContextMenuProviderBase.MenuAccess[] { ((IKitContextMenuProvider)(object)MappingInCurrentPage.Grid).KitContextMenu.AvailableMenuAccesses[0], ((IKitContextMenuProvider)OkButtonFilterSplit).KitContextMenu.AvailableMenuAccesses[0] };
                        string FilterFormat = null;
                        switch (DataSetKey)
                        {
                            case DataSetKey_OffenePosten:
                                // The format takes the filterable object's name, giving a menu
                                // text ending in "filtern"; other keys pass a null format.
                                FilterFormat = "{0} filtern";
                                break;
                            default:
                                break;
                        }
                        DataTablesWithFilterDropDown.Add(new FilteredDataSetManager.FilterableObjectInfo(DataSetKey, FilterFormat, MenuAccesses, CurrentDB_DataTable));
                    }

                    // Every bound table, main or detail, is handed to the change service.
                    DataTablesForChangeService.Add(CurrentDB_DataTable);
                }
            }
            TablesForChangeService = DataTablesForChangeService.ToArray();
            ObjectsWithFilterDropDown = DataTablesWithFilterDropDown.ToArray();
        }
        #endregion

        /// <summary>
        /// erzeugt Relation um Mahnstufe- und Duedate Felder berechnen zu können
        /// </summary>
        private void Create_Mahnstufe_Col_And_Relation()
        {
            // Runs only until both the stage column and its relation exist. The Contains check
            // below also keeps a reloaded table from getting the same columns twice.
            if (Relation_Mahnstufe == null || Col_Mahnstufe == null)
            {
                var TargetDataSet = GetDataSet(DataSetKey_OffenePosten);
                DataTable MainTable = TargetDataSet.Tables[0];

                if (!MainTable.Columns.Contains(FieldName_Mahnstufe_FixedChoiceID))
                {

                    //Kindrelation bestimmen!
                    var ChildRelation = MainTable.ChildRelations[DataSet_Mahnungsverlauf];

                    //erstelle Column Max(child(Vorgänge_Mahnungsverlauf).Mahnstufe_FixedChoiceID) oder 1 wenn der Wert sonst null ist
                    Col_Mahnstufe = MainTable.Columns.Add(FieldName_Mahnstufe_FixedChoiceID, typeof(int), "ISNULL(MAX(child(TVorgang_TVorgangMahnung).Mahnstufe_FixedChoiceID), 1)");
                    // Holds the latest due date among the reminders; with no reminder rows MAX is
                    // null and the item's own due date is used. The stage column above works the
                    // same way, so an item without reminders is at stage 1.
                    Col_LastDueDate = MainTable.Columns.Add(FieldName_ActualDueDate, typeof(DateTime), "ISNULL(MAX(child(TVorgang_TVorgangMahnung)._vdt_Fällig), [_vedt_f_Fälligkeit])");


                    //Parentrelation bzgl. des Stufentypes erstellen
                    var MITabelle = new TVorgangMahnungStufe_FixedChoice();
                    var MITabGap = TargetDataSet.Tables[MITabelle.Name];
                    // Links the computed stage column to the primary key of the stage choice
                    // table, so main rows can reach their stage row as parent. The false argument
                    // adds no constraint, so a stage value missing from that table raises no
                    // error.
                    Relation_Mahnstufe = new DataRelation("TVorgang_TVorgangMahnstufe_FixedChoice", DbManager.EnsurePrimaryKey(MITabGap)[0], Col_Mahnstufe, false);

                    MainTable.ParentRelations.Add(Relation_Mahnstufe);

                    //restbetrag
                    MainTable.Columns.Add("_vcy_Restbetrag", typeof(decimal), "[_vecy_f_Zahlungsbetrag] - ISNULL([_vewcy_f_Betrag gezahlt],0)");
                    // Remaining amount after discount is null when no discount rate exists; for
                    // example 100 due, rate 0.02 and 50 paid gives 100*(1-0.02)-50 = 48.
                    MainTable.Columns.Add("_vcy_Restbetrag(Skonto)", typeof(decimal), "IIF([_iprc_Wert] IS NULL, NULL, ([_vecy_f_Zahlungsbetrag]*(1-[_iprc_Wert])) - ISNULL([_vewcy_f_Betrag gezahlt],0))");
                }
            }
        }

        protected override void FinishInitDefault_PreBinding(string DataSetKey, Dictionary<string, BindingSourceToDataGridMapping> Mappings)
        {
            // The expression columns are added before the base binding step, so the grids bound
            // afterwards can show them.
            this.ApplyExpressionColumns(DataSetKey);
            base.FinishInitDefault_PreBinding(DataSetKey, Mappings);
        }

        private void ApplyExpressionColumns(string DataSetKey)
        {
            switch (DataSetKey)
            {
                case DataSetKey_OffenePosten:
                    this.Create_Mahnstufe_Col_And_Relation();
                    break;
            }
        }
        #endregion
        //<-- Core-Functions

        #region locale Event handler
        protected override void OnValidateOnExit(FormClosingEventArgs e)
        {
            // Skipped if another handler has already cancelled closing; a close with DialogResult
            // OK also closes without a prompt.
            if (e.Cancel == false)
            {
                var message = new StringBuilder();
                if (DialogResult == DialogResult.OK)
                    return;

                // Unsaved changes, including the dirty flag set by a successful print, prompt for
                // confirmation with No as the default; answering No keeps the form open.
                if (IsDirty)
                {
                    message.Append("Es sind Änderungen in der offenen Postenverwaltung die noch nicht gespeichert wurden.");
                    message.Append(Environment.NewLine);
                    message.Append(Environment.NewLine);
                    message.Append("Wollen Sie wirklich abbrechen?");

                    if (MessageBox.Show(message.ToString(), "Bestätigung", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.No)
                        e.Cancel = true;
                }
            }
        }

        protected override void OnSaveOnExit(FormClosingEventArgs e)
        {
            // Changes are saved on exit only when the form is closed with OK; any other close
            // leaves them to the prompt above.
            if (DialogResult == DialogResult.OK)
                base.OnSaveOnExit(e);
        }

        #endregion

        protected override bool UpdateDataSet(string DataSetKey, RefreshType RefreshType)
        {
            switch (DataSetKey)
            {
                case DataSetKey_OffenePosten:
                    {
                        DataSet TargetDataSet = GetDataSet(DataSetKey);
                        DataTable MainTable = TargetDataSet.Tables[0];
                        // Modified and added rows of the main table all get the same current time
                        // in their Änderungsdatum column, so one save writes one timestamp.
                        var geanderteZeitspalte = DataColumnParser.FindColumn("Änderungsdatum", MainTable);
                        var Rows = MainTable.Select(null, null, DataViewRowState.ModifiedCurrent);
                        var JetztUhrzeit = DateTime.Now;
                        foreach (var row in Rows)
                            row[geanderteZeitspalte] = JetztUhrzeit;
                        Rows = MainTable.Select(null, null, DataViewRowState.Added);
                        foreach (var row in Rows)
                            row[geanderteZeitspalte] = JetztUhrzeit;

                        // The relation named TempRel is taken out of the dataset while the base
                        // update runs and is added back in the finally block, so it returns even
                        // when the update throws.
                        var removedRel = TargetDataSet.Relations["TempRel"];
                        TargetDataSet.Relations.Remove(removedRel);

                        try
                        {
                            var resultOK = base.UpdateDataSet(DataSetKey, RefreshType);
                            if (resultOK == false) //bei der Konkurrenzsituation eine Fehlermeldung ausgeben 
                                GUIHelpers.KonkurrenzSimpleHandling(this);

                            return resultOK;
                        }
                        finally
                        {
                            TargetDataSet.Relations.Add(removedRel);
                        }
                    }
                default:
                    // Other dataset keys report success without saving anything.
                    return true;
            }
        }

        private void DeleteMahnungsAktion(int RowIndex)
        {
            if (MessageBox.Show("Soll die ausgewählte Mahnungsaktion wirklich gelöscht werden?", "Löschfrage", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == System.Windows.Forms.DialogResult.Yes)
            {
                // Delete only marks the row as deleted in the dataset, or removes it if it was
                // newly added; the database change happens with the next UpdateDataSet.
                var DataRow = DGVDetailMahnungsverlauf.DataSource.GetDataRow(RowIndex);
                DataRow.Delete();
            }
        }

        private void DGVDetailMahnungsverlauf_UserDeletingRow(object sender, DataGridViewRowCancelEventArgs e)
        {
            // The grid's own delete is always cancelled; deletion goes through
            // DeleteMahnungsAktion, which asks first and deletes through the data source.
            e.Cancel = true; //nur den Check bekommen (daher dann auch deaktiviert)

            if (e.Row.Index == -1) //möglicherweise neuer Eintrag === Add
                return;

            DeleteMahnungsAktion(e.Row.Index);
        }

        private void CmdDeleteDetail_Execute(object sender, EventArgs e)
        {
            // CurrentCellAddress.Y is -1 when the detail grid has no current cell, and then
            // nothing is deleted.
            int rowIndex = DGVDetailMahnungsverlauf.CurrentCellAddress.Y;
            if (rowIndex != -1)
                DeleteMahnungsAktion(rowIndex);
        }

        #region STORAGE for the context of CmdPrint Click Event to buffer process information

        #endregion
        protected override KitPrintJobResult HandlePrintJob(IPrintAdapter PA, PrintJob PJ, bool performPrint = true)
        {
            KitPrintJobResult printresult = KitPrintJobResult.Cancelled;

            // PrintContext chooses the settings: main-list prints, PDF and Excel exports may print
            // all or selected rows. The four reminder kinds go to mail as a quiet PDF export, and
            // every other context disallows that choice.
            switch (PrintContext)
            {
                case Local_CallType_OffenePostenMahnen.Print_Main_List:
                case Local_CallType_OffenePostenMahnen.Print_Main_ListAsPDF:
                case Local_CallType_OffenePostenMahnen.Print_Main_ListAsEXCEL:

                    PJ.AllowSelectAllOrSelected = true;

                    break;
                case Local_CallType_OffenePostenMahnen.Zahlungserinnerung_AsEMail:
                case Local_CallType_OffenePostenMahnen.ErsteMahnung_AsEMail:
                case Local_CallType_OffenePostenMahnen.ZweiteMahnung_AsEMail:
                case Local_CallType_OffenePostenMahnen.DritteMahnung_AsEMail:
                    PJ.OutputTarget = PrintJob.Targets.Mail;

                    PJ.ExtraSettings["Export.SendAsMail"] = "1";
                    PJ.ExtraSettings["Export.Quiet"] = "1";
                    PJ.ExtraSettings["Export.File"] = "temp.pdf";
                    PJ.ExtraSettings["Export.Path"] = "*";

                    PJ.AllowSelectAllOrSelected = false;
                    break;
                default:
                    PJ.AllowSelectAllOrSelected = false;
                    break;
            }
            // Whether only selected rows print is preset from the main grid's selection, whatever
            // the context.
            PJ.PrintSelectedOnly = Preset_PrintSelectedOnly(DGVMainOffenePosten);
            printresult = base.HandlePrintJob(PA, PJ, performPrint);
            if (printresult == KitPrintJobResult.OK)
                this.IsDirty = true;
            return printresult;
        }
    }
    #endregion
}
