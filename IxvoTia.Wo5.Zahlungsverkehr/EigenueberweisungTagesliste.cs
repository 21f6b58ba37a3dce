/*
 * Shows a grid of day-list print entries and lets the user tick rows, choose an own account and
 * print transfer forms for the ticked rows as one serial print job. The constructor first deletes
 * outdated entries from the database table, then wires the grid, commands and combobox. Initialize
 * registers the TEigUeb binding and page, and the base class then calls GetDataSetLoaderInfos,
 * GetDataSetAccessStrings and DataSet_AttachServices to load and bind the data. Before binding, an
 * in-memory tick column is added to Tables[0]. After binding, FillEigenesKonto loads the accounts
 * into the combobox. Printing reads the ticked rows and the selected account, then hands each row
 * in turn to ZahlungsVorgangDiskret.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using IxvoTia.OfficeKit.Data;
using IxvoTia.OfficeKit.DataBase.DataTableTyping;
using IxvoTia.OfficeKit.GUIBase.BaseForms;
using IxvoTia.OfficeKit.Helpers;
using IxvoTia.OfficeKit.Krypton.Navigator;
using IxvoTia.OfficeKit.Krypton.Toolkit;
using IxvoTia.OfficeKit.Plugin;
using IxvoTia.OfficeKit.Plugin.Communication;
using IxvoTia.OfficeKit.Plugin.HandlingInterfaces;
using IxvoTia.OfficeKit.Printing;
using static IxvoTia.OfficeKit.UserAccessRights;
using IxvoTia.Wo5.Constants;
using IxvoTia.Wo5.GUIBase.Helpers;
using IxvoTia.Wo5.GUITools;


namespace IxvoTia.Wo5.Zahlungsverkehr
{
    [MenuListedPluginExt(
    "KIT",
    "EigenueberweisungTagesliste",
    "Allgemein",
    "Tages - Eigenüberweisungsliste",
    "",
    "Bedrucken Sie Eigenüberweisungsvordrucke von Ihren Tagesvorgängen.",
    "#8A19CA",
    MenuCategorys.Zahlungsverkehr,
    "Tages - Eigenüberweisungsliste",
    "KIT2.0000",
    StandardScopes.Servers,
    IxvoTia.OfficeKit.UserAccessRights.Right.ReadWriteUse,
    ""
    )]
    public sealed partial class EigenueberweisungTagesliste : Wo5MasterDetailFiltered
    {
        #region Private Fields (7) 

        /// <summary>
        /// Four-part format: the first argument is joined to the second by a dot, and the last
        /// three follow with no separator. EigenesKonto_EditButtonClick uses it to build the name
        /// of the modal plugin.
        /// </summary>
        private const string CreationIdFormat = "{0}.{1}{2}{3}";
        /// <summary>
        /// Account table of the loaded TEigUeb data set, found by the TZahlungsverkehrKonto table
        /// name. FillEigenesKonto refills it and uses it as the combobox data source.
        /// </summary>
        private DataTable dtEigeneKonten;
        /// <summary>
        /// First part of the modal plugin name built with CreationIdFormat.
        /// </summary>
        private const string CompanyID_PluginID_EigeneDaten = "KIT.PersonEigen";
        private const string TagesDrucklisteID = "TagesDrucklisteID";

        //DataSet
        private const string DataSetKey_TagesEigenueberweisungen = "TEigUeb";
        /// <summary>
        /// Data set name that Initialize binds under the TEigUeb key.
        /// </summary>
        private const string DataSet_TagesEigenueberweisungen = "TTagesDruckliste";
        private const string PrimaryKey_TagesEigenueberweisungen = "TagesDrucklisteID";

        //NavigatorPages
        private const string Page_TagesEigenueberweisungsliste = "TEigUeb";
        private const string PrintCategory_EigUeb = "TagesEigUeb";
        private const string PrintDisplay_EigUeb = "Eigenüberweisung";
        /// <summary>
        /// Name of the boolean tick column that exists only in memory. FinishInitDefault_PreBinding
        /// adds it, SetDeleteCheck writes it, and Print_Distinct_s filters on it, so only ticked
        /// rows are printed.
        /// </summary>
        private const string CheckColumnName = "_vw_f_X";
        private static string TableTagesDruckliste = new TTagesDruckliste().Name;
        /// <summary>
        /// Designer container, released in Dispose when it is not null.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        #endregion Private Fields 

        #region Internal Fields (13) 

        /// <summary>
        /// Grid bound to Tables[0] of the TEigUeb data set. The tick commands and the print path
        /// cast its DataSource to BindingSource.
        /// </summary>
        internal OKGrid DGVMain;
        internal OKPanel Panel_Detail;
        internal OKBorderEdge BE_Top_Detail;
        internal GroupBox GrpBoxZusatzeinstellungen;
        internal Label LblEigenesKonto;
        internal OKCheckBox ChkBox_Betrag;
        internal OKCheckBox ChkBox_Datum;
        internal OKCommand CmdHaeckchenSetzen;
        internal OKCommand CmdHaeckchenEntfernen;
        /// <summary>
        /// Own-account combobox with an edit button. Printing needs its SelectedValue to be an int
        /// of at least 1.
        /// </summary>
        internal OKCombobox EigenesKonto;
        internal KryptonContextMenuHeading Heading_Haeckchen;
        internal KryptonContextMenuItem MenuItem_Setzen;
        internal KryptonContextMenuItem MenuItem_Entfernen;
        #endregion Internal Fields 

        #region Public Constructors (1) 

        /// <summary>
        /// Sets up the form in this order: designer controls, scaling, database purge, context
        /// infos, grid settings and then event wiring.
        /// </summary>
        public EigenueberweisungTagesliste()
        {
            this.SuspendLayout();
            this.InitializeComponent();
            // This comes after InitializeComponent, which sets AutoScaleMode to Inherit, so Dpi
            // scaling is what remains in effect.
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ResumeLayout(false);
            // The purge runs inside the constructor, before the data set for the list is bound in
            // Initialize.
            DeleteOutOfDateEntriesFrom_TTagesDruckliste();
            AttachContextInfos();
            // The grid properties below are assigned after this call, so where the call sets the
            // same properties, the values below are the ones that remain.
            this.SetGridLayout(DGVMain, Wo5MainWindow.GridAppearance.MasterEditable_NoAutomticLayout);
            this.DGVMain.AllowUserToAddRows = false;
            // This replaces the designer's FullRowSelect so that single cells, including the tick
            // cell, can be selected.
            this.DGVMain.SelectionMode = DataGridViewSelectionMode.RowHeaderSelect;
            // Keeps the sort menu header in line with the selected navigator page.
            this.OkNavigatorContent.Selecting += new EventHandler<KryptonPageCancelEventArgs>(OkNavigatorContent_Selecting);
            // InitializeComponent attaches both commands to items of the grid's context menu, so
            // users reach ticking through that menu.
            this.CmdHaeckchenSetzen.Execute += new EventHandler(CmdHaeckchenSetzen_Execute);
            this.CmdHaeckchenEntfernen.Execute += new EventHandler(CmdHaeckchenEntfernen_Execute);
            this.LblEigenesKonto.ForeColor = Wo5Colors.DescriptionLableForeColor;
            // The edit button opens the plugin for editing own data and reloads the accounts
            // afterwards.
            EigenesKonto.EditButtonClick += new OKCombobox.EditButtonClickHandler(EigenesKonto_EditButtonClick);
            // The amount is printed by default. The date checkbox starts unchecked.
            this.ChkBox_Betrag.Checked = true;
            // Tab order: the search box moves to the grid, and the account combobox moves to the
            // Print button.
            this.OkSearchBarMaster.TextBoxSearch.NextTabControl = DGVMain;
            this.EigenesKonto.NextTabControl = OkButtonPrint;
        }

        #endregion Public Constructors 

        #region Protected Methods (11) 

        protected override
        void OnContextInformation(object sender, OKInfoEventArgs e)
        {
            // Only forwards to the base handler; this override is the hook for context information
            // of this form.
            base.OnContextInformation(sender, e);
        }
        /// <summary>
        /// The header text of the first sort provider follows the name of the page being selected.
        /// This assumes that provider is a ContextMenuProviderSetup.
        /// </summary>
        void OkNavigatorContent_Selecting(object sender, KryptonPageCancelEventArgs e)
        {
            ((KitContextMenuProviderBase.ContextMenuProviderSetup)DGVMain.SortInfoProviders[0]).HeaderText = e.Item.Name;
        }
        /// <summary>
        /// Chooses the buttons in the bar by ConfigIdP and numbers their tab order from 0.
        /// </summary>
        protected override
        void InitializeNavigation()
        {
            // The "Grundeinstellung" configuration shows only OK and Cancel. Every other
            // configuration shows Close, Print, Sort and Filter.
            if (ConfigIdP == "Grundeinstellung")
            {
                base.InitializeNavigation(OkPanelButtonBar, OkButtonOK, OkButtonCancel);
                this.OkButtonOK.TabIndex = 0;
                this.OkButtonCancel.TabIndex = 1;
            }
            else
            {
                base.InitializeNavigation(OkPanelButtonBar, OkButtonClose, OkButtonPrint, OkButtonSortSplit, OkButtonFilterSplit);
                this.OkButtonClose.TabIndex = 0;
                this.OkButtonPrint.TabIndex = 1;
                this.OkButtonSortSplit.TabIndex = 2;
                this.OkButtonFilterSplit.TabIndex = 3;
            }
        }
        protected override void Initialize()
        {
            // The binding and the page both use the key TEigUeb, so the base class links the grid
            // to that data set through this one key.
            this.Add_DataSetBinding(DataSetKey_TagesEigenueberweisungen, DataSet_TagesEigenueberweisungen, this.DGVMain);
            this.Add_PageDefinition(Page_TagesEigenueberweisungsliste,
                new PageSource[] { new PageSource(DataSetKey_TagesEigenueberweisungen) }, this.DGVMain);
            // The base Initialize runs after the registrations so that they already exist when
            // loading starts.
            base.Initialize();
        }
        protected override void CustomLayout()
        {
            base.CustomLayout();
            // Runs after the base layout so that the grid sizes set here take effect. Example:
            // with a split container 591 high and a detail panel 127 high, the grid gets height
            // 464, which matches the panel's top at 464.
            AdjustLayout();
        }
        private void AdjustLayout()
        {
            this.SuspendLayout();
            try
            {
                // The grid sits at the top-left of the container and the detail panel is docked to
                // the bottom.
                DGVMain.Location = new System.Drawing.Point(0, 0);
                // The grid fills the split container except for the height of the detail panel
                // below it.
                DGVMain.Height = OkSplitContainerMasterDetail.Height - Panel_Detail.Height;
                DGVMain.Width = OkSplitContainerMasterDetail.Width;
                // Anchoring on all four sides makes the grid stretch with the container after this
                // sizing.
                DGVMain.Anchor = AnchorStyles.Bottom | AnchorStyles.Right | AnchorStyles.Top | AnchorStyles.Bottom
                    | AnchorStyles.Left | AnchorStyles.Right;
            }
            finally
            {
                this.ResumeLayout(false);
            }
        }
        /// <summary>
        /// Only the TEigUeb key is configured. Any other key throws.
        /// </summary>
        protected override
        DataSetLoaderInfos GetDataSetLoaderInfos(string DataSetKey)
        {
            // Starts from the base defaults and adds only the key-specific services and mode.
            DataSetLoaderInfos info = base.GetDataSetLoaderInfos(DataSetKey);
            switch (DataSetKey)
            {
                case DataSetKey_TagesEigenueberweisungen:
                    info.AttachServices = this.DataSet_AttachServices;
                    // Refresh goes through the service mode, while UpdateDataSet in this form only
                    // returns true.
                    info.Mode = DataSetLoaderMode.RefreshService;
                    break;
                default:
                    throw new Exception(String.Format("Keine Definitionen für DataSetKey: {1}", Environment.NewLine, DataSetKey));
            }
            // The preselect bar is hidden on this form, but its entry for the key still provides
            // the WHERE condition.
            info.WhereCondition = OkPreselectBarMaster[DataSetKey];
            return info;
        }
        protected override void GetDataSetAccessStrings(string DataSetKey, out string DataSetURL, out string FilterConfigName)
        {
            // This produces "{CompanyId}.{PluginId}_TEigUeb", which serves both as the filter
            // configuration name and as the part that identifies the in-memory data set URI.
            FilterConfigName = String.Format("{0}.{1}_{2}",
                this.PluginInit.CompanyId,
                this.PluginInit.PluginId,
                DataSetKey);
            // The URI points at a host in-memory data set, identified by the plugin info, the name
            // built above and the category "Allgemein".
            DataSetURL = OfficeKitHelpers.GetDataSetURI(OfficeKitHelpers.DataSetTarget.HostInMemory, ((IPluginHelperHandling)this).GetPluginInfo(),
                FilterConfigName, "Allgemein");
        }
        /// <summary>
        /// Each table is bound by its own name or, failing that, by the name of one of its parent
        /// relations. Only tables that find a binding are handed to the change service. Only table
        /// 0 gets the search session and the filter dropdown. Sources and Searches are indexed by
        /// table position.
        /// </summary>
        void DataSet_AttachServices(string DataSetKey, DataSet Data, OKBindingSource[] Sources, ISearchFilter[] Searches,
                out DataTable[] TablesForChangeService, out FilteredDataSetManager.FilterableObjectInfo[] ObjectsWithFilterDropDown)
        {
            // Collects the bound tables for the change service and the filter dropdown entries,
            // which are returned as arrays.
            List<DataTable> ChangeTables = new List<DataTable>();
            List<FilteredDataSetManager.FilterableObjectInfo> objectsWithFilterDropDown = new List<FilteredDataSetManager.FilterableObjectInfo>();
            for (int c = 0; c < Data.Tables.Count; c++)
            {
                DataTable dt = Data.Tables[c];
                BindingSourceToDataGridMapping bind = this.GetBinding(DataSetKey, dt.TableName);
                // The search over the parent relations stops at the first relation that has a
                // binding.
                for (int i = 0; i < dt.ParentRelations.Count && bind == null; i++)
                {
                    bind = this.GetBinding(DataSetKey, dt.ParentRelations[i].RelationName);
                }
                if (bind != null)
                {
                    // Only bound tables get an entry in Sources. The entries for unbound tables
                    // are left as the caller passed them.
                    Sources[c] = bind.BindToData(Data);
                    if (c == 0)
                    {
                        // Only the first table is connected to the master search bar.
                        Searches[c] = this.OkSearchBarMaster.CreateSession();
                        String singularName = null;
                        // GetDataSetLoaderInfos attaches this method only for the TEigUeb key, so
                        // this case supplies the filter label.
                        switch (DataSetKey)
                        {
                            case DataSetKey_TagesEigenueberweisungen:
                                singularName = "Eigenüberweisungen filtern";
                                break;
                        }
                        // The dropdown is built from the first menu access of the grid's context
                        // menu and the first of the filter split button. The grid is cast through
                        // object to reach its context menu provider.
                        objectsWithFilterDropDown.Add(new FilteredDataSetManager.FilterableObjectInfo(DataSetKey, singularName,
                            new KitContextMenuProviderBase.MenuAccess[] { ((IKitContextMenuProvider)(object)bind.Grid).KitContextMenu.AvailableMenuAccesses[0],
						((IKitContextMenuProvider)OkButtonFilterSplit).KitContextMenu.AvailableMenuAccesses[0]},
            dt));
                    }
                    // Every bound table is added, including table 0.
                    ChangeTables.Add(dt);
                }
            }
            TablesForChangeService = ChangeTables.ToArray();
            ObjectsWithFilterDropDown = objectsWithFilterDropDown.ToArray();
        }
        protected override void FinishInitDefault_PostBinding(string DataSetKey, Dictionary<string, BindingSourceToDataGridMapping> Mappings)
        {
            base.FinishInitDefault_PostBinding(DataSetKey, Mappings);
            // Must run after binding, because FillEigenesKonto reads the account table from the
            // loaded data set.
            this.FillEigenesKonto();
        }
        protected override void FinishInitDefault_PreBinding(string DataSetKey, Dictionary<string, BindingSourceToDataGridMapping> Mappings)
        {
            DataSet dataSet = GetDataSet(DataSetKey);
            // The tick column exists only in memory. It must be added to Tables[0] before the base
            // pre-binding so the grid can bind to it.
            dataSet.Tables[0].Columns.Add(CheckColumnName, typeof(bool));
            base.FinishInitDefault_PreBinding(DataSetKey, Mappings);
        }
        /// <summary>
        /// Sets the print tick of every grid row to one value. Pending edits are committed first,
        /// and focus moves to the Close button so the grid leaves edit mode. Each row's check cell
        /// is made current and marked dirty so the value goes through the grid's edit path to the
        /// bound row. The original current cell is restored afterwards.
        /// </summary>
        private void SetDeleteCheck(bool checkBoxChecked)
        {
            // The wait cursor is set back to the default at the end of the method.
            Cursor.Current = Cursors.WaitCursor;
            if (this.OkButtonClose.CanFocus)
            {
                // Moving focus away from the grid makes it leave the cell it is editing before the
                // loop starts.
                OkButtonClose.Focus();
            }
            // Saved so it can be restored after the loop; if it was null, the grid is left with no
            // current cell.
            DataGridViewCell dataGridViewCell = this.DGVMain.CurrentCell;
            if (this.DGVMain.IsCurrentCellInEditMode)
            {
                this.DGVMain.EndEdit();
            }
            if (this.DGVMain.IsCurrentRowDirty)
            {
                this.DGVMain.EndEdit();
            }
            // Clearing the current cell first makes sure the first assignment inside the loop
            // changes the current cell.
            this.DGVMain.CurrentCell = null;
            for (int i = 0; i < this.DGVMain.RowCount; i++)
            {
                // Looks up the cell by column name and row index, so the tick column's position in
                // the grid does not matter.
                this.DGVMain.CurrentCell = DGVMain[CheckColumnName, i];
                this.DGVMain.CurrentCell.Value = checkBoxChecked;
                // The cell is in edit mode; Mono writes its editing value back into the row when the current cell moves on.
                ((IDataGridViewEditingCell)this.DGVMain.CurrentCell).EditingCellFormattedValue = checkBoxChecked;
                // Marks the cell dirty so that the new value counts as a user edit when the
                // current cell moves to the next row.
                this.DGVMain.NotifyCurrentCellDirty(true);
            }
            this.DGVMain.CurrentCell = dataGridViewCell;
            if (DGVMain.CanFocus)
            {
                // Focus goes back to the grid only if it can take focus.
                DGVMain.Focus();
            }
            Cursor.Current = Cursors.Default;
        }
        void CmdHaeckchenSetzen_Execute(object sender, EventArgs e)
        {
            // Without data in the binding source there are no rows to tick, so nothing is done.
            if (DataTableInBindingSourceTools.DataAvailable((BindingSource)DGVMain.DataSource))
            {
                SetDeleteCheck(true);
            }
        }
        void CmdHaeckchenEntfernen_Execute(object sender, EventArgs e)
        {
            // Same guard as the set command: with no data, the ticks are not touched.
            if (DataTableInBindingSourceTools.DataAvailable((BindingSource)DGVMain.DataSource))
            {
                SetDeleteCheck(false);
            }
        }


        #endregion Protected Methods 

        #region Private Methods (10) 

        /// <summary>
        /// Reports success for every key and refresh type without doing any work.
        /// </summary>
        protected override bool UpdateDataSet(string DataSetKey, RefreshType RefreshType)
        {
            return true;
        }
        /// <summary>
        /// The KitPrintJobResult returned by Print_Distinct_s is discarded here.
        /// </summary>
        protected override void CmdPrint_Execute(object sender, EventArgs e)
        {
            Print_Distinct_s(sender, e);
        }
        /// <summary>
        /// Prints the ticked rows with the selected own account and returns the outcome of the
        /// print job. Validation failures return CallbackErrorCancel, no ticked rows returns
        /// FinishedCancel, and otherwise the result of the serial print calls is returned.
        /// </summary>
        private KitPrintJobResult Print_Distinct_s(object sender, EventArgs e)
        {
            // While a modal plugin is open, nothing is checked or printed.
            if (!this.ModalPluginOpened)
            {
                if (!DataTableInBindingSourceTools.DataAvailable((BindingSource)DGVMain.DataSource))
                {
                    // With an empty binding source, the method ends without a message.
                    return KitPrintJobResult.CallbackErrorCancel;
                }
                //prüfe eigenes Konto
                if (!(EigenesKonto.SelectedValue is int) || (int)EigenesKonto.SelectedValue < 1)
                {
                    // An unbound combobox (null), a value that is not an int, or an ID of 0 or
                    // less counts as no account; for example, -1 is refused here.
                    MessageBox.Show("Bitte wählen Sie zuerst ein eigenes Konto aus!", "WinOffice pro 5.3", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    if (EigenesKonto.CanFocus)
                    {
                        // The control returned by the translator gets the focus, not the combobox
                        // itself.
                        GUIHelpers.TabControlTranslator(EigenesKonto).Focus();
                    }
                    return KitPrintJobResult.CallbackErrorCancel;
                }

                // The print type is passed only to the first serial call.
                ZahlungsVorgangDiskret.ZahlungsverkehrTyp myZahlungsverkehrTyp = ZahlungsVorgangDiskret.ZahlungsverkehrTyp.EigenUeberweisungTagesListe;
                //welche Datensätze drucken wir
                String Filter = string.Format("[{0}]", CheckColumnName);
                // The filter puts the tick column name in brackets, giving "[_vw_f_X]", a boolean
                // column test in DataTable expression syntax.
                DataRow[] DistinctRows = this.GetDataRowsToProceed(DGVMain, Filter);
                // If no row is ticked, the method returns FinishedCancel rather than an error
                // result.
                if (DistinctRows.Length == 0)
                {
                    MessageBox.Show("Sie können nur Datensätze drucken für die ein Häckchen gesetzt wurde!", "WinOffice pro 5.3", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return KitPrintJobResult.FinishedCancel;
                }
                // The rows are printed in the order of Tables[0] of this helper set, which is
                // built only from the ticked rows.
                DataSet dataSet_Helper = this.GetSortedFilteredDataSet(this.GetDataSet(DataSetKey_TagesEigenueberweisungen), DistinctRows, false); DataTable datatableTTagesDruckliste = dataSet_Helper.Tables[0];
                // Tells apart the call that starts the job from the follow-up calls for later
                // rows.
                Boolean firstrun = true;
                // The using block disposes the print object on every return below, including the
                // early ones.
                using (ZahlungsVorgangDiskret ueberweisung = new ZahlungsVorgangDiskret())
                {
                    // If the first call returns Printed, this variable holds Printed afterwards.
                    KitPrintJobResult printResult = KitPrintJobResult.FinishedSuccessfull;
                    // Keys for the print template. The account fields are added first, then the
                    // two print flags.
                    Dictionary<string, string> PrintObjects = new Dictionary<string, string>();
                    // The account ID is cast to int before formatting, so only a number is
                    // inserted into the statement.
                    string SQLString = string.Format("SELECT TPerson.VorName, TPerson.NachName, TPerson.Firma, TZahlungsverkehrKonto.Bank, " +
            "TZahlungsverkehrKonto.BLZ, TZahlungsverkehrKonto.BIC, TZahlungsverkehrKonto.Konto, TZahlungsverkehrKonto.IBAN, TZahlungsverkehrKonto.Inhaber, TZahlungsverkehrKonto.ZahlungsverkehrKontoID FROM TPerson INNER JOIN "
            + "TZahlungsverkehrKonto ON TPerson.PersonID = TZahlungsverkehrKonto.PersonID WHERE (TZahlungsverkehrKonto.ZahlungsverkehrKontoID)= {0}", (int)EigenesKonto.SelectedValue);

                    //hole die eigenen Daten des gewählten Kontos
                    DataTable dtEKonto = new DataTable("dtEKonto");
                    // The database access is disposed once the account row has been read into the
                    // local table.
                    using (IDbAccessHelpers dbA = DbManager.CreateMainDbAccess("Eig" + "ÜwTl" + "_" + "Prt"))
                    {
                        dbA.FillTable(dtEKonto, SQLString);
                    }
                    // Only the first matching row is used. If no row matches the selected ID, the
                    // user is sent back to the account selection.
                    if (dtEKonto != null && dtEKonto.Rows.Count > 0)
                    {
                        // DBNull values become empty strings through ToString, so missing account
                        // fields are printed as blank.
                        PrintObjects.Add("EKontoInhaber", dtEKonto.Rows[0]["Inhaber"].ToString());
                        PrintObjects.Add("ENachName", dtEKonto.Rows[0]["NachName"].ToString());
                        PrintObjects.Add("EVorName", dtEKonto.Rows[0]["VorName"].ToString());
                        PrintObjects.Add("EFirma", dtEKonto.Rows[0]["Firma"].ToString());
                        PrintObjects.Add("EKonto", dtEKonto.Rows[0]["Konto"].ToString());
                        PrintObjects.Add("EBLZ", dtEKonto.Rows[0]["BLZ"].ToString());
                        PrintObjects.Add("EBank", dtEKonto.Rows[0]["Bank"].ToString());
                        PrintObjects.Add("EZahlungsverkehrKontoID", dtEKonto.Rows[0]["ZahlungsverkehrKontoID"].ToString());
                        PrintObjects.Add("EBIC", dtEKonto.Rows[0]["BIC"].ToString());
                        PrintObjects.Add("EIBAN", dtEKonto.Rows[0]["IBAN"].ToString());
                    }
                    else
                    {
                        MessageBox.Show("Es konnten keine eigenen Daten ermittelt werden. Bitte wählen Sie zuerst ein eigenes Konto aus!", "WinOffice pro 5.3", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        if (EigenesKonto.CanFocus)
                        {
                            GUIHelpers.TabControlTranslator(EigenesKonto).Focus();
                        }
                        return KitPrintJobResult.CallbackErrorCancel;
                    }
                    //PrintSettings
                    String strDatumDrucken = Boolean.FalseString;
                    String strBetragDrucken = Boolean.FalseString;
                    if (this.ChkBox_Datum.Checked)
                        strDatumDrucken = Boolean.TrueString;
                    if (this.ChkBox_Betrag.Checked)
                        strBetragDrucken = Boolean.TrueString;
                    PrintObjects.Add("DruckeDatum", strDatumDrucken);
                    PrintObjects.Add("DruckeBetrag", strBetragDrucken);
                    // If every row returns Printed, the loop ends normally and the method falls
                    // through to FinishedSuccessfull. With one ticked row, only the first call is
                    // made.
                    foreach (DataRow rowDetail in datatableTTagesDruckliste.Rows)
                    {
                        if (firstrun)
                        {
                            firstrun = false;
                            // Only the first ticked row starts the serial print job, carrying the
                            // account data, the print flags and the settings. Any result other
                            // than Printed (the adapter's result of a real print) ends the method
                            // before further rows are handled.
                            if ((printResult = ueberweisung.SerialCallFirstPrintWithInitData(
                                this.Handle, this.ObjectBag, null, myZahlungsverkehrTyp, PrintObjects, SettingsManager.GetSettings(), rowDetail)) != KitPrintJobResult.Printed)
                            {
                                // Example: if the first call returns Abort, that value is returned
                                // unchanged and no later row is passed on.
                                return printResult;
                            }
                        }
                        else
                        {
                            // Each following row continues the job that was started above.
                            // Printed moves on to the next row. Every other result,
                            // whichever case matches, leaves the switch and is returned at once,
                            // so the remaining rows are not printed.
                            switch (printResult = ueberweisung.SerialCallFollowUpPrintWithInitData(rowDetail))
                            {
                                case KitPrintJobResult.Printed:
                                    continue;
                                case KitPrintJobResult.CallbackErrorCancel:
                                    break;
                                case KitPrintJobResult.CallbackErrorSkipForm:
                                    break;
                                case KitPrintJobResult.AbortAll:
                                    break;
                                case KitPrintJobResult.AbortAndAskForCurrentSerial:
                                    break;
                                case KitPrintJobResult.Abort:
                                    break;
                                case KitPrintJobResult.AbortAndShowPreview:
                                    break;
                                case KitPrintJobResult.FinishedCancel:
                                    break;
                                default:
                                    break;
                            }
                            return printResult;
                        }
                    }
                }
            }
            // This is also reached when a modal plugin is open, so that case reports success
            // without printing anything.
            return KitPrintJobResult.FinishedSuccessfull;
        }
        /// <summary>
        /// Deletes rows of type 2 whose Datum lies more than one day before the current moment. For
        /// example, when the screen opens at 14:00, the cutoff is 14:00 on the previous day. This
        /// runs every time the screen is constructed.
        /// </summary>
        private void DeleteOutOfDateEntriesFrom_TTagesDruckliste()
        {
            // The number of deleted rows is not checked, so construction goes on either way.
            using (IDbAccessHelpers dbA = DbManager.CreateMainDbAccess("Eig" + "Ü" + "_" + "dlOoD"))
            {
                dbA.ExecuteQueryExt("DELETE TTagesDruckliste.TagesDrucklisteID, TTagesDruckliste.TagesDrucklisteTyp_FixedChoiceID, "
                        + "TTagesDruckliste.Datum FROM TTagesDruckliste WHERE (((TTagesDruckliste.TagesDrucklisteTyp_FixedChoiceID)=2) AND "
                        + "((TTagesDruckliste.Datum)<Now()-1));");
            }
        }
        /// <summary>
        /// Loads every account of the current person into the data set's account table. The
        /// combobox is bound only when exactly one TPersonEigenZusaetze row exists. With zero or
        /// several rows it stays unbound, so SelectedValue remains null and printing is refused.
        /// </summary>
        private void FillEigenesKonto()
        {
            // The own person's ID comes from the global settings and is appended as text.
            string SQLdtPersonEigen = "SELECT TPersonEigenZusaetze.ZahlungsverkehrKontoID FROM TPersonEigenZusaetze WHERE TPersonEigenZusaetze.PersonID="
                + SettingsManager.GetSetting(SettingsManager.GlobalSetting.MyPersonID);
            DataSet dataSet = this.GetDataSet(DataSetKey_TagesEigenueberweisungen);
            // The table is found by the name of a new TZahlungsverkehrKonto instance, so it has to
            // be in the loaded data set.
            dtEigeneKonten = dataSet.Tables[new TZahlungsverkehrKonto().Name];
            // Stays -1 unless the single extras row holds an int ID.
            int ZahlungsverkehrKontoID = -1;
            DataTable dtPersonEigen = new DataTable("dtPersonEigen");
            //hole die eigenen Konten
            using (IDbAccessHelpers dbA = DbManager.CreateMainDbAccess("Eig" + "ÜTL" + "_" + "FlEigKto"))
            {
                // The WHERE clause is appended to the table's stored "SELECT" property, so that
                // stored query must not already end in a WHERE clause.
                dbA.FillTable(dtEigeneKonten, (dtEigeneKonten.ExtendedProperties["SELECT"] as string)
                    + " WHERE TZahlungsverkehrKonto.PersonID=" + SettingsManager.GetSetting(SettingsManager.GlobalSetting.MyPersonID));
                // Several extras rows for one person count as a double entry and leave the
                // combobox unbound.
                dbA.FillTable(dtPersonEigen, SQLdtPersonEigen);
                //prüfe Doppeltbelegung checken
                if (dtPersonEigen != null && dtPersonEigen.Rows.Count == 1)
                {
                    // Display text comes from Bezeichnung, and the value is the account ID that
                    // the print query uses.
                    this.EigenesKonto.DataSource = dtEigeneKonten;
                    this.EigenesKonto.DisplayMember = "Bezeichnung";
                    this.EigenesKonto.ValueMember = "ZahlungsverkehrKontoID";
                    object o = dtPersonEigen.Rows[0]["ZahlungsverkehrKontoID"];
                    // A DBNull ID, or the value -1, leaves the current selection unchanged.
                    if (o is int)
                    {
                        ZahlungsverkehrKontoID = (int)o;
                        if (ZahlungsverkehrKontoID != (-1))
                        {
                            EigenesKonto.SelectedValue = ZahlungsverkehrKontoID;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Opens the own-data plugin for the selected account, or for key -1 when nothing is
        /// selected. After a result arrives, the list is reloaded and the returned account is
        /// selected again.
        /// </summary>
        private void EigenesKonto_EditButtonClick(object sender, EventArgs e)
        {
            // Starts with key -1. Result contains the account ID returned by the plugin, and the
            // callback is disposed when the handler ends.
            using (TypedPrimaryKeyCallback<TZahlungsverkehrKonto, int> callback = new TypedPrimaryKeyCallback<TZahlungsverkehrKonto, int>(this, -1))
            {
                int currentValue = -1;
                // Only a selected item gives a real key. Otherwise -1 is passed to the plugin.
                if (EigenesKonto.SelectedIndex > (-1))
                {
                    currentValue = (int)EigenesKonto.SelectedValue;
                }

                // This yields "KIT.PersonEigen.Bearbeiten+AktuelleEigeneDaten_Konten".
                string name = string.Format(CreationIdFormat, CompanyID_PluginID_EigeneDaten, "Bearbeiten", "+", "AktuelleEigeneDaten_Konten");
                // The plugin gets a typed key for the current account and the callback through
                // which it reports the result.
                object[] arguments = new object[] { TableKeyCreator.CreateTypedTableKey(typeof(TZahlungsverkehrKonto), currentValue), callback.CallBack };
                GUIHelpers.ShowModalPlugin(name, arguments);
                // If no result arrives, the accounts are not reloaded and the selection stays as
                // it was.
                if (callback.ResultReceived)
                {
                    // The reload may set a default selection, and the loop below then overrides it
                    // with the returned account.
                    FillEigenesKonto();
                    for (int i = 0; i < EigenesKonto.Items.Count; i++)
                    {
                        // This relies on the first column of the account table holding
                        // ZahlungsverkehrKontoID. The loop does not stop at a match, so the last
                        // row with that ID is selected.
                        int val = (int)((DataRowView)EigenesKonto.Items[i])[0];
                        if (val == callback.Result)
                        {
                            EigenesKonto.SelectedIndex = i;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Disposes the designer components, and then the base form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        /// <summary>
        /// Designer setup: it puts the detail panel and the grid into Panel1, collapses Panel2,
        /// fills the grid's context menu with a heading and the two tick commands, and sets the
        /// sort split button as the grid's first sort provider. The constructor later overrides the
        /// scaling mode and the grid's selection mode set here.
        /// </summary>
        private void InitializeComponent()
        {
            OKGridBase.SortByColumnInfoProviderSetup contextMenuProviderSetup1 = new OKGridBase.SortByColumnInfoProviderSetup();
            this.DGVMain = new IxvoTia.Wo5.GUITools.OKGrid();
            this.Heading_Haeckchen = new OfficeKit.Krypton.Toolkit.KryptonContextMenuHeading();
            this.MenuItem_Setzen = new OfficeKit.Krypton.Toolkit.KryptonContextMenuItem();
            this.CmdHaeckchenSetzen = new IxvoTia.Wo5.GUITools.OKCommand();
            this.MenuItem_Entfernen = new OfficeKit.Krypton.Toolkit.KryptonContextMenuItem();
            this.CmdHaeckchenEntfernen = new IxvoTia.Wo5.GUITools.OKCommand();
            this.Panel_Detail = new IxvoTia.Wo5.GUITools.OKPanel();
            this.BE_Top_Detail = new IxvoTia.Wo5.GUITools.OKBorderEdge();
            this.GrpBoxZusatzeinstellungen = new System.Windows.Forms.GroupBox();
            this.EigenesKonto = new IxvoTia.Wo5.GUITools.OKCombobox();
            this.ChkBox_Datum = new IxvoTia.Wo5.GUITools.OKCheckBox();
            this.LblEigenesKonto = new System.Windows.Forms.Label();
            this.ChkBox_Betrag = new IxvoTia.Wo5.GUITools.OKCheckBox();
            ((System.ComponentModel.ISupportInitialize)(this.OkSplitContainerMasterDetail)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.OkSplitContainerMasterDetail.Panel1)).BeginInit();
            this.OkSplitContainerMasterDetail.Panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.OkSplitContainerMasterDetail.Panel2)).BeginInit();
            this.OkSplitContainerMasterDetail.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.OkNavigatorContent)).BeginInit();
            this.OkNavigatorContent.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.OkHeaderGroupMain)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.OkHeaderGroupMain.Panel)).BeginInit();
            this.OkHeaderGroupMain.Panel.SuspendLayout();
            this.OkHeaderGroupMain.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.OkPanelButtonBar)).BeginInit();
            this.OkPanelButtonBar.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.DGVMain)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.Panel_Detail)).BeginInit();
            this.Panel_Detail.SuspendLayout();
            this.GrpBoxZusatzeinstellungen.SuspendLayout();
            this.SuspendLayout();
            // 
            // OkSplitContainerMasterDetail
            // 
            this.OkSplitContainerMasterDetail.FixedPanel = System.Windows.Forms.FixedPanel.Panel2;
            this.OkSplitContainerMasterDetail.IsSplitterFixed = true;
            this.OkSplitContainerMasterDetail.Location = new System.Drawing.Point(0, 56);
            // 
            // OkSplitContainerMasterDetail.Panel1
            // 
            this.OkSplitContainerMasterDetail.Panel1.Controls.Add(this.Panel_Detail);
            this.OkSplitContainerMasterDetail.Panel1.Controls.Add(this.DGVMain);
            this.OkSplitContainerMasterDetail.Panel2Collapsed = true;
            this.OkSplitContainerMasterDetail.Size = new System.Drawing.Size(903, 591);
            this.OkSplitContainerMasterDetail.SplitterWidth = 0;
            // 
            // OkNavigatorContent
            // 
            this.OkNavigatorContent.Bar.BarFirstItemInset = 5;
            this.OkNavigatorContent.Bar.ItemMinimumSize = new System.Drawing.Size(20, 22);
            this.OkNavigatorContent.Bar.TabBorderStyle = OfficeKit.Krypton.Toolkit.TabBorderStyle.TabControlOneNote;
            this.OkNavigatorContent.Bar.TabStyle = OfficeKit.Krypton.Toolkit.TabStyle.Custom1;
            this.OkNavigatorContent.Button.ButtonDisplayLogic = OfficeKit.Krypton.Navigator.ButtonDisplayLogic.None;
            this.OkNavigatorContent.Button.CloseButtonAction = OfficeKit.Krypton.Navigator.CloseButtonAction.None;
            this.OkNavigatorContent.Button.CloseButtonDisplay = OfficeKit.Krypton.Navigator.ButtonDisplay.Hide;
            this.OkNavigatorContent.Size = new System.Drawing.Size(903, 33);
            this.OkNavigatorContent.StateCommon.Panel.Color1 = System.Drawing.Color.LightGray;
            this.OkNavigatorContent.StateCommon.Panel.Color2 = System.Drawing.Color.LightGray;
            this.OkNavigatorContent.StateNormal.Panel.Color1 = System.Drawing.Color.LightGray;
            this.OkNavigatorContent.StateNormal.Panel.Color2 = System.Drawing.Color.Silver;
            this.OkNavigatorContent.StateNormal.Panel.ColorStyle = OfficeKit.Krypton.Toolkit.PaletteColorStyle.Linear;
            // 
            // OkSearchBarMaster
            // 
            this.OkSearchBarMaster.CombinationColumns = new string[] {
        "Nachname,PLZ",
        "PLZ,Nachname"};
            this.OkSearchBarMaster.Location = new System.Drawing.Point(0, 0);
            this.OkSearchBarMaster.Size = new System.Drawing.Size(554, 55);
            this.OkSearchBarMaster.TabIndex = 0;
            // 
            // OkPreselectBarMaster
            // 
            this.OkPreselectBarMaster.Location = new System.Drawing.Point(554, 0);
            // 
            // BorderSearchPreselectBottom
            // 
            this.BorderSearchPreselectBottom.Location = new System.Drawing.Point(0, 55);
            this.BorderSearchPreselectBottom.Size = new System.Drawing.Size(903, 1);
            this.BorderSearchPreselectBottom.StateCommon.Color1 = System.Drawing.Color.Silver;
            this.BorderSearchPreselectBottom.StateCommon.ColorStyle = OfficeKit.Krypton.Toolkit.PaletteColorStyle.Solid;
            // 
            // Wo5StatusBarMain
            // 
            this.Wo5StatusBarMain.Location = new System.Drawing.Point(0, 710);
            // 
            // OkHeaderGroupMain
            // 
            this.OkHeaderGroupMain.Size = new System.Drawing.Size(1016, 686);
            // 
            // OkHeaderGroupMain.Panel
            // 
            this.OkHeaderGroupMain.StateCommon.Back.Color1 = System.Drawing.Color.FromArgb(((int)(((byte)(237)))), ((int)(((byte)(237)))), ((int)(((byte)(237)))));
            this.OkHeaderGroupMain.StateCommon.Back.ColorStyle = OfficeKit.Krypton.Toolkit.PaletteColorStyle.Solid;
            this.OkHeaderGroupMain.StateCommon.Border.DrawBorders = OfficeKit.Krypton.Toolkit.PaletteDrawBorders.None;
            this.OkHeaderGroupMain.StateCommon.Border.Width = 1;
            this.OkHeaderGroupMain.StateCommon.HeaderPrimary.Border.DrawBorders = OfficeKit.Krypton.Toolkit.PaletteDrawBorders.None;
            this.OkHeaderGroupMain.StateCommon.HeaderPrimary.Border.Width = 1;
            this.OkHeaderGroupMain.StateCommon.HeaderPrimary.Content.LongText.Color1 = System.Drawing.Color.WhiteSmoke;
            this.OkHeaderGroupMain.StateCommon.HeaderPrimary.Content.LongText.ColorStyle = OfficeKit.Krypton.Toolkit.PaletteColorStyle.Solid;
            this.OkHeaderGroupMain.StateCommon.HeaderPrimary.Content.Padding = new System.Windows.Forms.Padding(-1, 7, -1, 5);
            this.OkHeaderGroupMain.StateCommon.HeaderPrimary.Content.ShortText.Color1 = System.Drawing.Color.White;
            this.OkHeaderGroupMain.StateCommon.HeaderPrimary.Content.ShortText.Font = new System.Drawing.Font("Microsoft Sans Serif", 15.75F);
            this.OkHeaderGroupMain.StateNormal.Border.DrawBorders = OfficeKit.Krypton.Toolkit.PaletteDrawBorders.None;
            this.OkHeaderGroupMain.StateNormal.HeaderPrimary.Border.DrawBorders = OfficeKit.Krypton.Toolkit.PaletteDrawBorders.None;
            this.OkHeaderGroupMain.ValuesPrimary.Description = "12.02.2008";
            this.OkHeaderGroupMain.ValuesPrimary.Heading = "... PluginTitle";
            this.OkHeaderGroupMain.ValuesPrimary.Image = null;
            this.OkHeaderGroupMain.ValuesSecondary.Heading = "";
            // 
            // OkBorderEdgeButtonBar
            // 
            this.OkBorderEdgeButtonBar.Size = new System.Drawing.Size(1, 647);
            this.OkBorderEdgeButtonBar.StateCommon.Color1 = System.Drawing.Color.Silver;
            // 
            // OkPanelButtonBar
            // 
            this.OkPanelButtonBar.Size = new System.Drawing.Size(110, 647);
            // 
            // OkButtonSortSplit
            // 
            this.OkButtonSortSplit.Values.ExtraText = "Sortieren";
            this.OkButtonSortSplit.Values.Text = "";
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
            this.OkButtonClose.Values.ExtraText = "Schließen";
            this.OkButtonClose.Values.Text = "";
            this.DGVMain.AllowUserToAddRows = false;
            this.DGVMain.AllowUserToOrderColumns = true;
            this.DGVMain.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.DGVMain.DrawInfoNoData = true;
            this.DGVMain.KitContextMenuItems.Items.AddRange(new OfficeKit.Krypton.Toolkit.KryptonContextMenuItemBase[] {
            this.Heading_Haeckchen,
            this.MenuItem_Setzen,
            this.MenuItem_Entfernen});
            this.DGVMain.Location = new System.Drawing.Point(67, 31);
            this.DGVMain.Margin = new System.Windows.Forms.Padding(0);
            this.DGVMain.Name = "DGVMain";
            this.DGVMain.NonSortableMode = false;
            this.DGVMain.RowHeadersWidth = 20;
            this.DGVMain.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            this.DGVMain.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.DGVMain.ShowCellToolTips = true;
            this.DGVMain.Size = new System.Drawing.Size(337, 143);
            contextMenuProviderSetup1.Provider = this.OkButtonSortSplit;
            this.DGVMain.SortInfoProviders.Add(contextMenuProviderSetup1);
            this.DGVMain.TabIndex = 0;
            // 
            // Heading_Haeckchen
            // 
            this.Heading_Haeckchen.ExtraText = "";
            this.Heading_Haeckchen.Text = "Druckhäkchen";
            // 
            // MenuItem_Setzen
            // 
            this.MenuItem_Setzen.KryptonCommand = this.CmdHaeckchenSetzen;
            this.MenuItem_Setzen.Text = "Menu Item";
            // 
            // CmdHaeckchenSetzen
            // 
            this.CmdHaeckchenSetzen.ActiveForAutomaticMenuGeneration = true;
            this.CmdHaeckchenSetzen.ExtraText = "";
            this.CmdHaeckchenSetzen.ImageLarge = null;
            this.CmdHaeckchenSetzen.ImageSmall = null;
            this.CmdHaeckchenSetzen.ShortcutKeyDisplayString = "";
            this.CmdHaeckchenSetzen.ShortcutKeys = System.Windows.Forms.Keys.None;
            this.CmdHaeckchenSetzen.Text = "Setzen";
            this.CmdHaeckchenSetzen.TextLine1 = "";
            this.CmdHaeckchenSetzen.TextLine2 = "";
            // 
            // MenuItem_Entfernen
            // 
            this.MenuItem_Entfernen.KryptonCommand = this.CmdHaeckchenEntfernen;
            this.MenuItem_Entfernen.Text = "Menu Item";
            // 
            // CmdHaeckchenEntfernen
            // 
            this.CmdHaeckchenEntfernen.ActiveForAutomaticMenuGeneration = true;
            this.CmdHaeckchenEntfernen.ExtraText = "";
            this.CmdHaeckchenEntfernen.ImageLarge = null;
            this.CmdHaeckchenEntfernen.ImageSmall = null;
            this.CmdHaeckchenEntfernen.ShortcutKeyDisplayString = "";
            this.CmdHaeckchenEntfernen.ShortcutKeys = System.Windows.Forms.Keys.None;
            this.CmdHaeckchenEntfernen.Text = "Entfernen";
            this.CmdHaeckchenEntfernen.TextLine1 = "";
            this.CmdHaeckchenEntfernen.TextLine2 = "";
            // 
            // Panel_Detail
            // 
            this.Panel_Detail.Controls.Add(this.BE_Top_Detail);
            this.Panel_Detail.Controls.Add(this.GrpBoxZusatzeinstellungen);
            this.Panel_Detail.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.Panel_Detail.Location = new System.Drawing.Point(0, 464);
            this.Panel_Detail.Name = "Panel_Detail";
            this.Panel_Detail.Size = new System.Drawing.Size(903, 127);
            this.Panel_Detail.TabIndex = 1;
            // 
            // BE_Top_Detail
            // 
            this.BE_Top_Detail.BorderStyle = OfficeKit.Krypton.Toolkit.PaletteBorderStyle.InputAlwaysActive;
            this.BE_Top_Detail.Dock = System.Windows.Forms.DockStyle.Top;
            this.BE_Top_Detail.Location = new System.Drawing.Point(0, 0);
            this.BE_Top_Detail.Name = "BE_Top_Detail";
            this.BE_Top_Detail.Size = new System.Drawing.Size(903, 1);
            this.BE_Top_Detail.TabIndex = 0;
            this.BE_Top_Detail.TabStop = false;
            this.BE_Top_Detail.Text = "okBorderEdge2";
            // 
            // GrpBoxZusatzeinstellungen
            // 
            this.GrpBoxZusatzeinstellungen.BackColor = System.Drawing.Color.Gainsboro;
            this.GrpBoxZusatzeinstellungen.Controls.Add(this.EigenesKonto);
            this.GrpBoxZusatzeinstellungen.Controls.Add(this.ChkBox_Datum);
            this.GrpBoxZusatzeinstellungen.Controls.Add(this.LblEigenesKonto);
            this.GrpBoxZusatzeinstellungen.Controls.Add(this.ChkBox_Betrag);
            this.GrpBoxZusatzeinstellungen.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.GrpBoxZusatzeinstellungen.Location = new System.Drawing.Point(447, 12);
            this.GrpBoxZusatzeinstellungen.Name = "GrpBoxZusatzeinstellungen";
            this.GrpBoxZusatzeinstellungen.Size = new System.Drawing.Size(444, 104);
            this.GrpBoxZusatzeinstellungen.TabIndex = 0;
            this.GrpBoxZusatzeinstellungen.TabStop = false;
            this.GrpBoxZusatzeinstellungen.Text = "Zusatzeinstellungen";
            // 
            // EigenesKonto
            // 
            this.EigenesKonto.AlwaysActive = false;
            this.EigenesKonto.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.EigenesKonto.DropDownWidth = 234;
            this.EigenesKonto.FormattingEnabled = false;
            this.EigenesKonto.Location = new System.Drawing.Point(105, 27);
            this.EigenesKonto.MarkTextOnEnter = true;
            this.EigenesKonto.Name = "EigenesKonto";
            this.EigenesKonto.ProvidedInfo = "";
            this.EigenesKonto.ShowEditButton = true;
            this.EigenesKonto.Size = new System.Drawing.Size(251, 20);
            this.EigenesKonto.TabIndex = 0;
            this.EigenesKonto.TabOnEnterKey = true;
            // 
            // ChkBox_Datum
            // 
            this.ChkBox_Datum.Location = new System.Drawing.Point(105, 80);
            this.ChkBox_Datum.Name = "ChkBox_Datum";
            this.ChkBox_Datum.Size = new System.Drawing.Size(115, 16);
            this.ChkBox_Datum.TabIndex = 2;
            this.ChkBox_Datum.Values.Text = "Datum mitdrucken";
            // 
            // LblEigenesKonto
            // 
            this.LblEigenesKonto.Location = new System.Drawing.Point(11, 27);
            this.LblEigenesKonto.Name = "LblEigenesKonto";
            this.LblEigenesKonto.Size = new System.Drawing.Size(88, 20);
            this.LblEigenesKonto.TabIndex = 0;
            this.LblEigenesKonto.Text = "eigenes Konto:";
            this.LblEigenesKonto.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // ChkBox_Betrag
            // 
            this.ChkBox_Betrag.Location = new System.Drawing.Point(105, 58);
            this.ChkBox_Betrag.Name = "ChkBox_Betrag";
            this.ChkBox_Betrag.Size = new System.Drawing.Size(115, 16);
            this.ChkBox_Betrag.TabIndex = 1;
            this.ChkBox_Betrag.Values.Text = "Betrag mitdrucken";
            // 
            // EigenueberweisungTagesliste
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.ClientSize = new System.Drawing.Size(1016, 734);
            this.Name = "EigenueberweisungTagesliste";
            this.ShowOkNavigatorContent = false;
            this.ShowOkPreselectBarMaster = false;
            this.OkSplitContainerMasterDetail.Panel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.OkSplitContainerMasterDetail.Panel1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.OkSplitContainerMasterDetail.Panel2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.OkSplitContainerMasterDetail)).EndInit();
            this.OkSplitContainerMasterDetail.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.OkNavigatorContent)).EndInit();
            this.OkNavigatorContent.ResumeLayout(false);
            this.OkHeaderGroupMain.Panel.ResumeLayout(false);
            this.OkHeaderGroupMain.Panel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.OkHeaderGroupMain.Panel)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.OkHeaderGroupMain)).EndInit();
            this.OkHeaderGroupMain.ResumeLayout(false);
            this.OkPanelButtonBar.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.OkPanelButtonBar)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.DGVMain)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.Panel_Detail)).EndInit();
            this.Panel_Detail.ResumeLayout(false);
            this.Panel_Detail.PerformLayout();
            this.GrpBoxZusatzeinstellungen.ResumeLayout(false);
            this.GrpBoxZusatzeinstellungen.PerformLayout();
            this.ResumeLayout(false);

        }
    #endregion Private Methods 
    }
}
