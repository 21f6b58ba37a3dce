/*
 * A form for writing one letter text (subject, date and rich-text body) and producing it for many
 * persons as a letter, email or fax. Persons from TPerson are listed in a grid filtered by a
 * preselect bar whose entries come from the visible, undeleted person groups. A bool column added
 * before binding marks rows; printing keeps only marked rows, sorts them and hands each with the
 * shared text to a KorrespondenzDiskret instance, first through an initialising call and then
 * through follow-up calls. A template search can fill subject and body from a stored record, and a
 * signature menu appends a signature to the body. GetDataSet resolves the rating column once per
 * binding for the grid's icon column, and UnbindForReninitialization clears that state.
 */
namespace IxvoTia.Wo5.Korrespondenz
{
    // .net imports
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Data;
    using System.Drawing;
    using System.Windows.Forms;

    // winoffice imports
    using IxvoTia.OfficeKit.Data;
    using IxvoTia.OfficeKit.Data.Conditions;
    using IxvoTia.OfficeKit.Data.Conditions.Compare;
    using IxvoTia.OfficeKit.Data.Conditions.Objects;
    using IxvoTia.OfficeKit.DataBase.DataTableTyping;
    using IxvoTia.OfficeKit.GUIBase.BaseForms;
    using IxvoTia.OfficeKit.Helpers;
    using IxvoTia.OfficeKit.Krypton.Navigator;
    using IxvoTia.OfficeKit.Krypton.Toolkit;
    using IxvoTia.OfficeKit.Logon;
    using IxvoTia.OfficeKit.Plugin;
    using IxvoTia.OfficeKit.Printing;
    using IxvoTia.OfficeKit.Shared;
    using static IxvoTia.OfficeKit.Shared.DataBaseSearch;
    using static IxvoTia.OfficeKit.UserAccessRights;
    using IxvoTia.Wo5.Constants;
    using IxvoTia.Wo5.GUIBase.Helpers;
    using IxvoTia.Wo5.GUITools;

    [MenuListedPluginExtAttribute("KIT", "SerienKorrespondenz", "Allgemein", "Serien - Schriftverkehr", "",
    "Versenden Sie ein/en Serien - Brief, Fax oder EMail.", "#0F5090", MenuCategorys.Korrespondenz,
    "Serien - Brief, Fax oder EMail", "KIT1.0004", StandardScopes.IxvoTia, IxvoTia.OfficeKit.UserAccessRights.Right.Yes_Can_Do_Everything, "")]
    public sealed partial class SerienKorrespondenz :
        Wo5MasterDetailFiltered
    {
        /// <summary>The String Formatvor for the ID(s)</summary>
        private const string CreationIdFormat = "{0}.{1}{2}{3}";
        
        /// <summary>The ID des Twins der diskreten Korrespondenz.</summary>
        private const string CompanyID_PluginID_Korrespondenz = "KIT.KorrespondenzDiskret";

        /// <summary>Die ID der DB Spalte für die Marke, wenn eine Person auszudrucken ist.</summary>
        private const string CheckColumnName = "_vw_f_X";

        // db table TPerson columns names >>
        private const string PersonID = "PersonID";
        /// <summary>
        /// Column read from each row of the group query in Initialize; it must match the column
        /// name selected there.
        /// </summary>
        private const string PersonGruppe_FixedChoiceID = "PersonGruppe_FixedChoiceID";
        // db table TPerson columns names <<

        // datasets >>
        private const string DataSetKey_Serienbrief = "Serienbrief";

        /// <summary>
        /// Table name that Initialize binds to the person grid under the Serienbrief key.
        /// </summary>
        private const string DataSet_SerienbriefMain = "TPerson";
        private const string PrimaryKey_Serienbrief = PersonID;
        // datasets <<

        // gui >>
        // name of the tap pages as used in DB-tables TUserTabPage
        private const string Page_Serienbrief = DataSetKey_Serienbrief;
        /// <summary>
        /// Resolved from the mapping key "Bewertung" by GetDataSet and read by
        /// DGVMainPersonen_CellValueNeeded; null until the first data set arrives, a case the
        /// handler's catch absorbs.
        /// </summary>
        private DataColumn Col_PersonBewertung_FixedChoiceID;
        /// <summary>
        /// Makes the mapping lookup in GetDataSet run once per bound data set;
        /// UnbindForReninitialization resets it so a rebuilt data set gets its column resolved
        /// again.
        /// </summary>
        private bool MainDataSetMappingDone;
        // gui <<

        /// <summary>Spaltenbeschreibung für die Spalte ID aus Tabelle TPerson</summary>
        private static string Col_ColumnName_PersonID = new TPerson().PrimaryKey;

        // database >>
        private static string TablePerson = new TPerson().Name;

        private static string TablePersonGruppenZuordnung = new TPersonGruppenZuordnung().Name;
        /// <summary>
        /// The group column of the assignment table; every preselection condition in this class
        /// compares it with an int literal.
        /// </summary>
        private static FULLYQUALIFIEDFIELD<int> Gruppe = new FULLYQUALIFIEDFIELD<int>(TablePersonGruppenZuordnung, "PersonGruppe_FixedChoiceID");
        /// <summary>
        /// Compares the group column with the literal -1; attached to the second fixed preselection
        /// in Initialize.
        /// </summary>
        private static SqlConditionObject<bool> NoPersonen = new EQUAL<int>(Gruppe, new LITERAL<int>(-1));
        /// <summary>
        /// Compares the group column with the literal 1; attached to the first fixed preselection,
        /// which is also the one selected at start.
        /// </summary>
        private static SqlConditionObject<bool> AllePersonen = new EQUAL<int>(Gruppe, new LITERAL<int>(1));

        /// <summary>
        /// The ContextMenu creation help.
        /// </summary>
        private readonly ContextMenuCreationHelper CMCHelper =
            new ContextMenuCreationHelper();

        /// <summary>
        /// Created on the first Initialize call, reused by later calls and disposed in
        /// OnFormClosed.
        /// </summary>
        private IDbAccessHelpers dbAH;
        /// <summary>
        /// Holds the group rows from sqlSelect; Initialize replaces it on each call and turns each
        /// row into one preselection.
        /// </summary>
        private DataTable dt;
        private string sqlSelect = string.Empty;

        /// <summary>
        /// Builds the designer controls, then overrides grid, scaling and input settings and wires
        /// the event handlers the rest of the class depends on.
        /// </summary>
        public SerienKorrespondenz()
        {
            this.SuspendLayout();
            this.InitializeComponent();
            // InitializeComponent sets AutoScaleMode to Inherit; these lines replace it with DPI
            // scaling against a 96 DPI base, so on a 144 DPI screen sizes grow by 1.5.
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.ResumeLayout(false);

            this.AttachContextInfos();

            // Both settings follow SetGridLayout, so whatever it sets, the grid ends with no
            // new-row line and row-header selection in place of the designer's FullRowSelect.
            this.SetGridLayout(this.DGVMainPersonen, GridAppearance.MasterEditable);
            this.DGVMainPersonen.AllowUserToAddRows = false;
            this.DGVMainPersonen.SelectionMode = DataGridViewSelectionMode.RowHeaderSelect;
            // Overrides the designer's Automatic sort mode; the column has no bound value, its
            // images come only from CellValueNeeded.
            this.BewertungPic.SortMode = DataGridViewColumnSortMode.NotSortable;

            // Runs after the grid settings above, so its manual sizing is the last layout applied
            // to the grid.
            this.AdjustLayout();
            this.SetLableForeColors();

            // event registrations
            this.OkNavigatorContent.Selecting += this.OkNavigatorContent_Selecting;
            // Each split button gets a placeholder heading on focus and its real items only when
            // it drops down.
            this.BtnSignaturSplit.GotFocus += this.BtnSignaturSplit_GotFocus;
            this.BtnSignaturSplit.DropDown += this.BtnSignaturSplit_DropDown;
            this.CmdHaeckchenSetzen.Execute += this.CmdHaeckchenSetzen_Execute;
            this.CmdHaeckchenEntfernen.Execute += this.CmdHaeckchenEntfernen_Execute;
            this.OkButtonPrintSplit.GotFocus += this.OkButtonPrintSplit_GotFocus;
            this.OkButtonPrintSplit.DropDown += this.OkButtonPrintSplit_DropDown;
            // Double-click and the detail button's command both end in CmdEditDetail_Execute.
            this.DGVMainPersonen.CellDoubleClick += this.DGVMainPersonen_CellDoubleClick;
            this.CmdEditDetail.Execute += this.CmdEditDetail_Execute;

            // Tab from the subject moves into the body editor; the subject is capped at 255
            // characters.
            this.Betreff.NextTabControl = Editor.RtfBox.TabControlTranslator();
            this.Betreff.MaxLength = 255;
        }

        protected override void OnContextInformation(object sender, OKInfoEventArgs e)
        {
            // this plugin wants to process the awake informations all in his way:
            // so it prevents the base from propagating the infos to ist children.
            // if this wouldb be allowed, we would have unwanted "hits" from grid and others ...
            // (see managemail, also this prevention is necessasry, because this plugin has no usercontrols at all ...)
        }

        /// <summary>
        /// The designer wires this to both PreselectChanged and ApplyPreselect, so picking a
        /// preselection or re-applying the same one rebuilds the filter components.
        /// </summary>
        private void OkPreselectBarMaster_ApplyPreselect(object sender, EventArgs e)
        {
            this.InitFilteredDataSetManager(); // refill the search/filter components with new criterias
        }

        /// <summary>
        /// Returns the base data set unchanged and, on the first non-null result, resolves the
        /// rating column from the TPerson table's mapping dictionary. The flag is set before the
        /// lookup, so a failing lookup is not retried until UnbindForReninitialization clears it.
        /// </summary>
        protected override DataSet GetDataSet(string DataSetKey)
        {
            var result = base.GetDataSet(DataSetKey);
            if (result != null && !this.MainDataSetMappingDone)
            {
                this.MainDataSetMappingDone = true;

                var personTable = result.Tables[new TPerson().Name];
                var mapping = personTable.GetMappingDictionary();
                this.Col_PersonBewertung_FixedChoiceID = mapping["Bewertung"];
            }

            return result;
        }

        protected override bool UnbindForReninitialization(string DataSetKey)
        {
            // Cleared before the base unbinds, so the next GetDataSet after reinitialisation
            // resolves the column of the new table.
            this.MainDataSetMappingDone = false;
            return base.UnbindForReninitialization(DataSetKey);
        }

        private void OkNavigatorContent_Selecting(object sender, KryptonPageCancelEventArgs e)
        {
            // The designer registers one sort provider (the sort split button), so index 0 exists;
            // its header follows the name of the page being selected.
            this.DGVMainPersonen.SortInfoProviders[0].HeaderText = e.Item.Name;
        }

        /// <summary>
        /// Raises the <see cref="Form.Shown"/> event.
        /// </summary>
        /// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
        protected override void OnShown(EventArgs e)
        {
            Control favorite = null;

            // Focus goes to the date field, via the control its TabControlTranslator returns,
            // before base.OnShown raises Shown; if the field cannot take focus, the default focus
            // stays.
            if (this.Datum.CanFocus)
            {
                favorite = this.Datum.TabControlTranslator();
            }

            if (favorite != null)
            {
                favorite.Focus();
            }

            base.OnShown(e);
        }

        /// <summary>
        /// Set the foregroundcolor of all label whichs has to do with informations
        /// </summary>
        private void SetLableForeColors()
        {
            this.BtnDetailsInfo.ForeColor = Wo5Colors.DescriptionLableForeColor;
        }

        #region "Initialization"
        /// <summary>
        /// Initializes the navigation.
        /// </summary>
        protected override void InitializeNavigation()
        {
            // The basic-settings configuration shows only OK and Cancel; every other configuration
            // shows close, print, sort and filter.
            if (this.ConfigIdP.Equals("Grundeinstellung"))
            {
                this.InitializeNavigation(this.OkPanelButtonBar,
                    this.OkButtonOK, this.OkButtonCancel);
                this.OkButtonOK.TabIndex = 0;
                this.OkButtonCancel.TabIndex = 1;
            }
            else
            {
                this.InitializeNavigation(this.OkPanelButtonBar,
                    this.OkButtonClose,
                    this.OkButtonPrintSplit,
                    this.OkButtonSortSplit,
                    this.OkButtonFilterSplit);

                // Hint: order left to right
                this.OkButtonPrintSplit.TabIndex = 0;
                this.OkButtonPrintSplit.Splitter = false;
                this.OkButtonClose.TabIndex = 1;
                this.OkButtonSortSplit.TabIndex = 2;
                this.OkButtonFilterSplit.TabIndex = 3;
            }
        }

        /// <summary>
        /// Inits users preselect - box.
        /// <para>Create preselect conditions, and read preselect infos.
        /// Init objects for data filtering with the read infos</para>
        /// </summary>
        protected override void Initialize()
        {
            // Two fixed preselections come first, so they keep indexes 0 and 1 ahead of the group
            // entries.
            OKPreselectBar.Preselection allePersonen = new OKPreselectBar.Preselection("Alle Fremdadressen");
            allePersonen.WhereConditions.Add(DataSetKey_Serienbrief, AllePersonen);

            OKPreselectBar.Preselection keinePersonen = new OKPreselectBar.Preselection("Keine Fremdadressen");
            keinePersonen.WhereConditions.Add(DataSetKey_Serienbrief, NoPersonen);

            // Only visible, undeleted groups, sorted by their label, so the group entries appear
            // alphabetically after the two fixed ones.
            this.sqlSelect = "SELECT TPersonGruppe_FixedChoice.PersonGruppe_FixedChoiceID, TPersonGruppe_FixedChoice.Bezeichnung FROM TPersonGruppe_FixedChoice WHERE (((TPersonGruppe_FixedChoice.Visible)=True) AND ((TPersonGruppe_FixedChoice.Geloescht)=False)) ORDER BY TPersonGruppe_FixedChoice.Bezeichnung;";
            this.dt = new DataTable("PreInfo");
            if (this.dbAH == null)
            {
                this.dbAH = DbManager.CreateMainDbAccess("SKrr_init");
            }

            // The query result fills dt; with no rows only the two fixed preselections exist.
            this.dbAH.FillTable(this.dt, this.sqlSelect);

            IList<OKPreselectBar.Preselection> preSels = new List<OKPreselectBar.Preselection>();
            preSels.Add(allePersonen);
            preSels.Add(keinePersonen);
            // One preselection per group row: a row with ID 7 and label "Nord" becomes "Gruppe:
            // Nord" with the condition group column = 7. The (int) unbox needs the ID column to
            // arrive as Int32, otherwise it throws InvalidCastException.
            for (int x = 0; x < this.dt.Rows.Count; x++)
            {
                SqlConditionObject<bool> where = new EQUAL<int>(
                    Gruppe,
                    new LITERAL<int>((int)this.dt.Rows[x][PersonGruppe_FixedChoiceID]));
                OKPreselectBar.Preselection p =
                    new OKPreselectBar.Preselection("Gruppe: " + this.dt.Rows[x]["Bezeichnung"].ToString());
                p.WhereConditions.Add(DataSetKey_Serienbrief, where);
                preSels.Add(p);
            }

            // SelectionIndex 0 starts the bar on the first fixed preselection.
            OKPreselectBar.SessionInfo sessInfo =
                new OKPreselectBar.SessionInfo
                {
                    SelectionIndex = 0,
                    ConditionSource = new BindingList<OKPreselectBar.Preselection>(preSels)
                };

            this.OkPreselectBarMaster.SessionState = sessInfo;

            // The preselect session is set before the binding and page are registered and before
            // base.Initialize runs, so the bar's condition for the key is in place for
            // GetDataSetLoaderInfos.
            this.Add_DataSetBinding(DataSetKey_Serienbrief, DataSet_SerienbriefMain,
                this.DGVMainPersonen);

            // The page uses the same name as the data set key, matching the page name stored in
            // TUserTabPage.
            this.Add_PageDefinition(DataSetKey_Serienbrief, new[] { new PageSource(Page_Serienbrief) }, this.DGVMainPersonen);

            base.Initialize();
        }

        /// <summary>
        /// Returns the information how a data set is to be loaded.
        /// </summary>
        /// <param name="DataSetKey">
        /// The key of the data set.
        /// </param>
        /// <returns>
        /// The information how a data set is to be loaded.
        /// </returns>
        protected override DataSetLoaderInfos GetDataSetLoaderInfos(string DataSetKey)
        {
            // Only the Serienbrief key is supported; any other key throws. For it,
            // DataSet_AttachServices binds the loaded data and the refresh service reloads it.
            var result = base.GetDataSetLoaderInfos(DataSetKey);
            switch (DataSetKey)
            {
                case DataSetKey_Serienbrief:
                    result.AttachServices = this.DataSet_AttachServices;
                    result.Mode = DataSetLoaderMode.RefreshService;
                    // The bar's current condition is used both as the extra refresh condition and
                    // as the load condition below, so the selected preselection filters the first
                    // load and every refresh.
                    result.ExtraRefreshWhereCondition = this.OkPreselectBarMaster[DataSetKey];
                    break;
                default:
                    throw new Exception(
                        string.Format(
                            "Keine Definitionen für DataSetKey: {1}",
                            Environment.NewLine,
                            DataSetKey));
            }

            result.WhereCondition = this.OkPreselectBarMaster[DataSetKey];
            return result;
        }

        /// <summary>
        /// Returns the <paramref name="FilterConfigName"/> and <paramref name="DataSetURL"/>
        /// for the supplied data set.
        /// </summary>
        /// <param name="DataSetKey">The key of the data set.</param>
        /// <param name="DataSetURL">The URI of the data set.</param>
        /// <param name="FilterConfigName">
        /// The unique name of user defind filter.
        /// </param>
        protected override void GetDataSetAccessStrings(string DataSetKey, out string DataSetURL, out string FilterConfigName)
        {
            // The filter name joins company ID, plugin ID and key: company A and plugin B give
            // "A.B_Serienbrief". The same name then forms part of the remote data set URI under
            // "Allgemein".
            FilterConfigName = string.Format("{0}.{1}_{2}", this.PluginInit.CompanyId, this.PluginInit.PluginId, DataSetKey);
            DataSetURL = OfficeKitHelpers.GetDataSetURI(
                OfficeKitHelpers.DataSetTarget.Remote,
                ((IxvoTia.OfficeKit.Plugin.HandlingInterfaces.IPluginHelperHandling)this).GetPluginInfo(), FilterConfigName, "Allgemein");
        }

        /// <summary>
        /// Called with parallel arrays indexed by table position. Each table with a binding gets
        /// its binding source filled in and is added to the change-service list; only table 0 also
        /// gets a search session and a filter drop-down entry. Tables without any binding leave
        /// their array slots unset.
        /// </summary>
        private void DataSet_AttachServices(string DataSetKey,
            DataSet Data, OKBindingSource[] Sources,
            ISearchFilter[] Searches,
            out DataTable[] TablesForChangeService,
            out FilteredDataSetManager.FilterableObjectInfo[] ObjectsWithFilterDropDown)
        {
            var tablesForChangeService = new List<DataTable>();
            var objectsForDropDown = new List<FilteredDataSetManager.FilterableObjectInfo>();

            for (int i = 0; i < Data.Tables.Count; i++)
            {
                DataTable table = Data.Tables[i];
                BindingSourceToDataGridMapping mapping =
                    this.GetBinding(DataSetKey, table.TableName);

                // The loop body is empty and the condition is checked first: with mapping null and
                // p = 0, the iterator looks up relation 0 and moves to p = 1, then tests again. It
                // stops at the first parent relation whose name has a binding, or after all
                // relations.
                for (int p = 0;
                    p < table.ParentRelations.Count && mapping == null;
                    mapping = this.GetBinding(DataSetKey, table.ParentRelations[p].RelationName), p++)
                {
                }

                if (mapping != null)
                {
                    Sources[i] = mapping.BindToData(Data);

                    if (i == 0)
                    {
                        Searches[i] = this.OkSearchBarMaster.CreateSession();

                        // Reads the first menu access of the grid's context menu and of the filter
                        // button's menu, so both must offer at least one access or indexing
                        // throws.
                        var accesses = new[]
                        {
                            ((IKitContextMenuProvider)mapping.Grid).KitContextMenu.AvailableMenuAccesses[0],
                            this.OkButtonFilterSplit.KitContextMenu.AvailableMenuAccesses[0]
                        };

                        // The item text format is "{0} filtern" for the Serienbrief key and stays
                        // null for any other key.
                        string filterMenuitemFormat = null;

                        switch (DataSetKey)
                        {
                            case DataSetKey_Serienbrief:
                                filterMenuitemFormat = "{0} filtern";
                                break;
                        }

                        objectsForDropDown.Add(
                            new FilteredDataSetManager.FilterableObjectInfo(
                                DataSetKey,
                                filterMenuitemFormat,
                                accesses,
                                table));
                    }

                    // Each mapped table, child tables included, goes to the change service, not
                    // only table 0.
                    tablesForChangeService.Add(table);
                }
            }

            TablesForChangeService = tablesForChangeService.ToArray();
            ObjectsWithFilterDropDown = objectsForDropDown.ToArray();
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            // The base handling runs first; the lazily created database access is disposed
            // afterwards, and only if Initialize ever created it.
            base.OnFormClosed(e);

            if (this.dbAH != null)
            {
                this.dbAH.Dispose();
            }
        }
        #endregion "Initialization"

        /// <summary>
        /// Adds the mark column to the first table before the base binds, so the grid gets a
        /// checkbox column for it. A DataTable throws on a second column of the same name, so this
        /// must run once per data set instance.
        /// </summary>
        protected override void FinishInitDefault_PreBinding(string DataSetKey, Dictionary<string, BindingSourceToDataGridMapping> Mappings)
        {
            // neue Spalte in Tabelle einfügen, um diese in das Grid zu binden
            var data = this.GetDataSet(DataSetKey);
            data.Tables[0].Columns.Add(CheckColumnName, typeof(bool));

            // call base implementation
            base.FinishInitDefault_PreBinding(DataSetKey, Mappings);
        }

        /// <summary>
        /// Sets or clears the mark on every row at once: the column is removed and re-added with
        /// DefaultValue set to the flag, and re-adding it gives every existing row that default.
        /// With 300 rows, SetDeleteCheck(true) marks all 300 without a loop over the rows.
        /// </summary>
        private void SetDeleteCheck(bool checkBoxChecked)
        {
            Cursor.Current = Cursors.WaitCursor;
            DataTable table = this.DGVMainPersonen.DataSource.GetAttachedDataTable();

            if (table == null)
            {
                return;
            }

            table.Select();
            // BeginLoadData suspends notifications while the column is swapped; the finally ends
            // load mode and resets the bindings even if the swap throws.
            table.BeginLoadData();

            try
            {
                DataColumn boundIcons = new DataColumn(CheckColumnName, typeof(bool));
                table.Columns.Remove(CheckColumnName);
                boundIcons.DefaultValue = checkBoxChecked;
                table.Columns.Add(boundIcons);
            }
            finally
            {
                table.EndLoadData();
                // false tells the grid only values changed, not the binding's metadata.
                this.DGVMainPersonen.DataSource.ResetBindings(false);
            }

            Cursor.Current = Cursors.Default;
        }

        private void CmdHaeckchenSetzen_Execute(object sender, EventArgs e)
        {
            this.SetDeleteCheck(true);
        }

        private void CmdHaeckchenEntfernen_Execute(object sender, EventArgs e)
        {
            this.SetDeleteCheck(false);
        }

        private void DGVMainPersonen_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            // Row index -1 is the column header, so only double-clicks on data rows open the
            // editor.
            if (e.RowIndex != -1)
            {
                this.CmdEditDetail_Execute(null, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Opens the selected person in the person plugin, unless a modal plugin is already open or
        /// the grid has no data. The person type picks the creation ID, and a positive returned key
        /// reselects that row and refreshes the detail data.
        /// </summary>
        private void CmdEditDetail_Execute(object sender, EventArgs e)
        {
            if (!this.ModalPluginOpened)
            {
                if (!this.DGVMainPersonen.DataSource.DataAvailable())
                {
                    return;
                }

                var openMode = CallMode.Edit_NoResult;
                int personTyp = this.DGVMainPersonen.
                    GetGenericTyp_FixedChoiceID<TPersonTyp_FixedChoice>();

                string personTypKey = string.Empty;
                string creationId = string.Empty;

                // Only the three listed person types have an editor entry; any other type shows an
                // error and opens nothing.
                switch (personTyp)
                {
                    case (int)TPersonTyp_FixedChoice.ID.Kunde:
                        personTypKey = "Kunde"; // see plugins menu
                        break;
                    case (int)TPersonTyp_FixedChoice.ID.Lieferant:
                        personTypKey = "Lieferant"; // see plugins menu
                        break;
                    case (int)TPersonTyp_FixedChoice.ID.Vertreter:
                        personTypKey = "Vertreter"; // see plugins menu
                        break;
                    default:
                        MessageBox.Show("Es konnte kein Personen-Typ zu dem ausgewählten Datensatz gefunden werden",
                            "Fehler", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                }

                // With the format "{0}.{1}{2}{3}", a Kunde row gives
                // "KIT.PersonDiskret.Bearbeiten+Kunde".
                creationId = string.Format(CreationIdFormat, "KIT.PersonDiskret", "Bearbeiten", "+", personTypKey);

                int personID = -1;
                // Built from the grid and TPerson's primary key column so that, after the edit,
                // the returned key can be matched back to a grid row.
                var sel =
                    new DataTableInBindingSourceTools.CurrentRowSelector(this.DGVMainPersonen,
                        Col_ColumnName_PersonID);
                personID = this.CmdNewEditRemote_FromGrid<TPerson>(
                    this.DGVMainPersonen, creationId, openMode, sel);
                // The ID stays -1 unless the remote edit returns a key; only a positive key
                // triggers reselection and the detail refresh with RefreshData.Always.
                if (personID > 0)
                {
                    sel.SelectCurrentRowByKey(personID);
                    this.UpdateOnDemandDetailDataHandler(
                        TriggerTyp.CurrentItemChanged, RefreshData.Always, string.Empty);
                }
            }
        }

        private void OkButtonPrintSplit_GotFocus(object sender, EventArgs e)
        {
            // Shows a placeholder heading until the menu drops down and CreateCMI_MasterPrint
            // builds the real print items.
            this.OkButtonPrintSplit.KitContextMenuItems.Items.Clear();
            this.OkButtonPrintSplit.KitContextMenuItems.Items.Add(this.CMCHelper.CreateMenuHeading("creating..."));
        }

        private void OkButtonPrintSplit_DropDown(object sender, ContextPositionMenuArgs e)
        {
            this.CreateCMI_MasterPrint();
        }
        #region "Print Related"

        protected override void CmdPrint_Execute(object sender, EventArgs e)
        {
            // The print command discards the job result; only the menu path through
            // Print_Distinct_s decides what happens per row.
            this.Print_Distinct_s(sender, e);
        }

        /// <summary>
        /// Prints or sends the marked rows one by one. Letter printing is the default; a context
        /// menu item's Tag selects email or fax. The first row initialises the job and every later
        /// row goes through the follow-up call. With a modal plugin open nothing happens and OK is
        /// returned.
        /// </summary>
        private KitPrintJobResult Print_Distinct_s(object sender, EventArgs e)
        {
            if (!this.ModalPluginOpened)
            {
                if (!this.DGVMainPersonen.DataSource.DataAvailable())
                {
                    return KitPrintJobResult.NoPrinterfound;
                }

                var callType = Local_CallType_PrintSend.Print_Main_Distinct;

                // Any sender that is not a context menu item, such as the toolbar command, keeps
                // letter printing.
                if (sender is KryptonContextMenuItem)
                {
                    callType = (Local_CallType_PrintSend)((KryptonContextMenuItem)sender).Tag;
                }

                var korrTyp = KorrespondenzDiskret.KorrespondenzTyp.None;

                // Each of the three call types maps to one correspondence type, so korrTyp only
                // stays None for a Tag value outside the enum.
                switch (callType)
                {
                    case Local_CallType_PrintSend.Print_Main_Distinct:
                        korrTyp = KorrespondenzDiskret.KorrespondenzTyp.Brief;
                        break;
                    case Local_CallType_PrintSend.Send_Main_DistinctAsEMail:
                        korrTyp = KorrespondenzDiskret.KorrespondenzTyp.Email;
                        break;
                    case Local_CallType_PrintSend.Send_Main_DistinctAsFax:
                        korrTyp = KorrespondenzDiskret.KorrespondenzTyp.Fax;
                        break;
                }

                // build the filter string for the checked rows
                var filter = string.Format("[{0}]", CheckColumnName);

                // read the current data rows
                DataRow[] rows = null;
                // The filter names only the mark column; as a row filter, a bare boolean column
                // keeps rows whose mark is true.
                rows = this.GetDataRowsToProceed(this.DGVMainPersonen, filter);
                // No marked row ends here with an information message and NothingToPrint, before
                // any correspondence object is created.
                if (rows.Length == 0)
                {
                    MessageBox.Show("Sie können nur Datensätze drucken für die ein Häckchen gesetzt wurde!", "WinOffice pro 5.3", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return KitPrintJobResult.NothingToPrint;
                }

                // make a new dataset in read requested ordering
                DataSet ds = null;
                ds = this.GetSortedFilteredDataSet(this.GetDataSet(DataSetKey_Serienbrief),
                    rows, false);

                // but its only one table
                var table = ds.Tables[0];

                var firstCall = true;
                var serienKorr = new KorrespondenzDiskret();
                try
                {
                    KitPrintJobResult res = KitPrintJobResult.OK;
                    // The same text, subject and date go with every row; only the data row changes
                    // between calls.
                    var initData = new Dictionary<string, string>();
                    initData.Add("Text", this.Editor.RtfExt);
                    initData.Add("Betreff", this.Betreff.Text);
                    initData.Add("Datum", this.Datum.Text);
                    foreach (DataRow dr in table.Rows)
                    {
                        // The first row starts the job with the window handle, object bag, type,
                        // shared text and settings; any result other than OK ends the run with
                        // that result.
                        if (firstCall)
                        {
                            firstCall = false;
                            if (KitPrintJobResult.OK != (res =
                                serienKorr.SerialCallFirstPrintWithInitData(
                                    this.Handle, this.ObjectBag, null, 
                                    korrTyp, 
                                    initData,
                                    null, 
                                    SettingsManager.GetSettings(),
                                    dr)))
                            {
                                return res;
                            }
                        }
                        else
                        {
                            // OK moves on to the next row; any other result, Aborted included, is
                            // returned at once and ends the run. With rows A, B and C, if B
                            // returns OK and C returns Succeeded, the method returns Succeeded
                            // after C.
                            switch (res = serienKorr.SerialCallFollowUpPrintWithInitData(dr))
                            {
                                case KitPrintJobResult.Succeeded:
                                    break;
                                case KitPrintJobResult.OK:
                                    continue;
                                case KitPrintJobResult.Pending:
                                    break;
                                case KitPrintJobResult.Locked:
                                    break;
                                case KitPrintJobResult.NoPrinterfound:
                                    break;
                                case KitPrintJobResult.Failed:
                                    break;
                                case KitPrintJobResult.Aborted:
                                    return res;
                                case KitPrintJobResult.NothingToPrint:
                                    break;
                                default:
                                    break;
                            }
                            return res;
                        }
                    }
                }
                finally
                {
                    // Runs on every exit, including the returns inside the loop, so the
                    // correspondence object is always disposed.
                    if (serienKorr != null)
                    {
                        ((IDisposable)serienKorr).Dispose();
                    }
                }
            }
            // Reached when every call returned OK, when only one row was marked and its first call
            // succeeded, or when a modal plugin was open.
            return KitPrintJobResult.OK;
        }

        #endregion "Print Related"

        #region "Layout and Resizing..."

        /// <summary>
        /// Handles the SplitterMoved event of the splitContainer1 control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="SplitterEventArgs"/> instance containing the event data.</param>
        protected override void SplitContainerMasterDetail_SplitterMoved(
            object sender, SplitterEventArgs e)
        {
            base.SplitContainerMasterDetail_SplitterMoved(sender, e);
        }

        /// <summary>
        /// Adjusts the layout.
        /// </summary>
        private void AdjustLayout()
        {
            this.SuspendLayout();
            try
            {
                // The grid fills panel 1 except for the detail button bar docked at its bottom.
                // The anchors then keep it sized with the panel. Mono keeps the bounds of the fill
                // docking SetGridLayout gave when the anchors are set, and reads a hidden splitter
                // panel's Height and Width as 0: the docking ends first, the panel's size is read.
                this.DGVMainPersonen.Dock = DockStyle.None;
                this.DGVMainPersonen.Location = new Point(0, 0);
                // With the designer sizes, panel 1 is 587 high and the button bar 33, so the grid
                // becomes 554 high, which is the bar's own Y position, so the bar sits right below
                // the grid.
                this.DGVMainPersonen.Height = this.OkSplitContainerMasterDetail.Panel1.ClientSize.Height - this.OkDetailButtonBar.Height;
                this.DGVMainPersonen.Width = this.OkSplitContainerMasterDetail.Panel1.ClientSize.Width;
                this.DGVMainPersonen.Anchor =
                    AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Top | AnchorStyles.Bottom;
            }
            finally
            {
                this.ResumeLayout(false);
            }
        }
        #endregion "Layout and Resizing..."


        /// <summary>
        /// Refresh the data
        /// </summary>
        /// <param name="DataSetKey">the DataSetKey to refresh for</param>
        /// <param name="RefreshType">Are we in Get or Update Mode</param>
        /// <returns>is the dataset refreshed?</returns>
        protected override bool UpdateDataSet(string DataSetKey,
            RefreshType RefreshType)
        {
            // Reports every data set as refreshed for every key and refresh type without touching
            // any data.
            return true;
        }

        /// <summary>
        /// The grid runs in virtual mode, so the rating icon column has no stored value and is
        /// filled here on each paint. Header cells (index -1) and all other columns are skipped.
        /// </summary>
        private void DGVMainPersonen_CellValueNeeded(object sender, DataGridViewCellValueEventArgs e)
        {
            if (e.ColumnIndex == -1 || e.RowIndex == -1)
            {
                return;
            }

            if (this.DGVMainPersonen.Columns[e.ColumnIndex] == this.BewertungPic)
            {
                var source = this.DGVMainPersonen.DataSource;
                // The grid row index is mapped through the binding source to its DataRow, so
                // sorting and filtering in the source are followed.
                DataRow dr = source.GetDataRow(e.RowIndex);
                var bewertung = -1;

                try
                {
                    bewertung = (int)dr[this.Col_PersonBewertung_FixedChoiceID];

                    // Ratings 1, 2 and 3 get one of three icons; any other value leaves e.Value
                    // unset.
                    switch (bewertung)
                    {
                        case 1:
                            e.Value = Wo5.Korrespondenz.Properties.Resources.Good_16;
                            break;
                        case 2:
                            e.Value = Wo5.Korrespondenz.Properties.Resources.Warning_16;
                            break;
                        case 3:
                            e.Value = Wo5.Korrespondenz.Properties.Resources.Stop_16;
                            break;
                        default:
                            break;
                    }
                }
                catch
                {
                    // nothing nice to do here ...
                }
            }
        }

        /// <summary>
        /// Prepares the template search before it opens: it searches subject and keyword columns,
        /// drops any preselection and seeds the search text from the current subject, so a subject
        /// "Angebot" becomes "Angebot,*". A sender that is not a SearchTrigger leaves the search
        /// untouched.
        /// </summary>
        private void searchTrigger_Template_BeforeSearchCall(
            object sender, CancelEventArgs e)
        {
            var Trigger = sender as OKDataBaseSearch.SearchTrigger;
            if (Trigger == null)
            {
                return;
            }

            // override default here ...
            Trigger.SearchColumn = "Betreff,Schlüsselworte";
            Trigger.Owner.Settings.Preselect = null;
            Trigger.Owner.Settings.SearchBehavior =
                SearchSettings.Behavior.AllColumnsOrIdOrFilter;

            // for the click, the initial search text will
            // be inserted into the search field after all row pickers are created
            Trigger._InitialSearchText = this.Betreff.Text + ",*";
        }

        /// <summary>
        /// Fills the form from the record the user picks in the template search. Only the first row
        /// of the first table is read, and only the subject and body are copied; every other listed
        /// column is left alone on purpose.
        /// </summary>
        private void searchTrigger_Template_SearchResultDataAvailable(
            object sender,
            OKDataBaseSearch.SearchTrigger.SearchResultDataAvailableEventArgs e)
        {
            switch (e.Action)
            {
                case RequestedAction.Autosearch:
                case RequestedAction.SearchCall:
                case RequestedAction.SearchExcact:
                case RequestedAction.SearchLoad:
                    // Plain search actions bring no full record. Only the chosen record (Ok: the
                    // search's OK or double click) fills the form.
                    return;
                case RequestedAction.Ok:
                    var dataSet = e.GetFullDataSet();
                    if (dataSet == null)
                    {
                        return;
                    }

                    var table = dataSet.Tables[0];
                    if (table == null || table.Rows.Count == 0)
                    {
                        return;
                    }

                    var dataRow = table.Rows[0];
                    if (dataRow == null)
                    {
                        return;
                    }

                    foreach (DataColumn col in table.Columns)
                    {
                        // The switch compares the parsed extension name, not the raw column name.
                        var parsedColumn = new DataColumnParser.DataColumnParseResult(col.ColumnName);
                        switch (parsedColumn.ExtDataColumnName)
                        {
                            case "Benutzer":
                            case "Korrespondenz":
                            case "Person(Fremd)":
                            case "KorrespondenzTyp":
                            case "Datum":
                            case "Anrede":
                            case "PersonTyp":
                            case "AnredeInKorrespondenz":
                            case "Titel":
                            case "VorName":
                            case "Nachname":
                            case "Firma":
                            case "Zusatz1":
                            case "Zusatz2":
                            case "PLZ":
                            case "Strasse":
                            case "Ort":
                            case "Land":
                            case "Anlage":
                            case "Bitte":
                            case "PNr":
                            case "TouchDate":
                                // do not touch this data!
                                break;
                            case "Betreff":
                                // A DBNull value becomes null through the as string conversion.
                                this.Betreff.Text = dataRow[col] as string;
                                break;
                            case "Text":
                                this.Editor.RtfExt = dataRow[col] as string;
                                break;
                            default:
                                break;
                        }
                    }

                    break;
                default:
                    break;
            }
        }

        #region Signatur

        private void BtnSignaturSplit_GotFocus(object sender, EventArgs e)
        {
            // Shows a placeholder heading until the menu drops down and BtnSignaturSplit_DropDown
            // builds the real items.
            this.BtnSignaturSplit.KitContextMenuItems.Items.Clear();
            this.BtnSignaturSplit.KitContextMenuItems.Items.Add(
                this.CMCHelper.CreateMenuHeading("creating..."));
        }

        /// <summary>
        /// Handles the DropDown event of the KryptonDropButton control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="ContextPositionMenuArgs"/> instance containing the event data.</param>
        private void BtnSignaturSplit_DropDown(
            object sender,
            ContextPositionMenuArgs e)
        {
            // Rebuilds the two signature entries on each drop-down; both go to BtnSignatur_Click,
            // which reads the chosen source back from the clicked item's Tag.
            this.BtnSignaturSplit.KitContextMenuItems.Items.Clear();

            // Signatur aus eigenen Daten.
            this.BtnSignaturSplit.KitContextMenuItems.Items.Add(
                this.CMCHelper.CreateItem("Signatur aus eigenen Daten.",
                    Local_CallType.EigeneDaten,
                    this.BtnSignatur_Click));

            // seperator
            this.BtnSignaturSplit.KitContextMenuItems.Items.Add(
                this.CMCHelper.CreateSeparator());

            // Signatur aus Benutzereinstellungen.
            this.BtnSignaturSplit.KitContextMenuItems.Items.Add(
                this.CMCHelper.CreateItem("Signatur aus Benutzereinstellungen.",
                    Local_CallType.BenutzerDaten,
                    this.BtnSignatur_Click));
        }

        /// <summary>
        /// Handles the Click event of the BtnSignatur control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void BtnSignatur_Click(object sender, EventArgs e)
        {
            // Appends a signature, taken from the current user or from the own-company person
            // record, to the body. The body is copied into a temporary rich text box, two line
            // breaks and the signature are appended as plain text, and the result is written back,
            // so existing formatting stays. The temporary box is disposed on every path.
            var tmp = new OKRichTextBox();
            var signatur = string.Empty;
            // Any sender that is not a context menu item takes the own-data path.
            var aktion = Local_CallType.EigeneDaten;

            if (sender is KryptonContextMenuItem)
            {
                aktion = (Local_CallType)((KryptonContextMenuItem)sender).Tag;
            }

            if (aktion == Local_CallType.BenutzerDaten)
            {
                // aus Benutzer
                signatur = PrincipalAccess.CurrentIdentity.Signatur;
                tmp.RtfExt = this.Editor.Rtf;
                // The format puts two line breaks before the signature: "Regards" becomes NewLine,
                // NewLine, "Regards".
                tmp.AppendText(string.Format("{1}{1}{0}", signatur, Environment.NewLine));
                this.Editor.Rtf = tmp.Rtf;
            }
            else
            {
                // The setting must be stored as a boxed int for this cast; an ID below 1 means no
                // own person is set, so nothing is appended.
                int personId = (int)SettingsManager.GetSetting(SettingsManager.GlobalSetting.PersonID);
                if (personId < 1)
                {
                    tmp.Dispose();
                    return;
                }

                var ret = base.ObjectBag.DataBaseManager.LookUpValue("Signatur",
                    "TPersonEigenZusaetze",
                    "[PersonID] = @param0"
               , null,
                   personId);

                // The first value found is used; with no result the body stays unchanged.
                if (ret != null && ret.Length > 0)
                {
                    signatur = ret[0].ToString();
                    tmp.RtfExt = this.Editor.Rtf;
                    tmp.AppendText(string.Format("{1}{1}{0}", signatur, Environment.NewLine));
                    this.Editor.Rtf = tmp.Rtf;
                }
            }

            tmp.Dispose();
        }

        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The editor is disposed explicitly before the designer container and the base.
                this.Editor.Dispose();

                if (this.components != null)
                {
                    this.components.Dispose();
                }
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Specifies the various sources available for printing work.
        /// </summary>
        private enum Local_CallType_PrintSend
        {
            /// <summary>Print the master seperately.</summary>
            Print_Main_Distinct = 1,

            /// <summary>Send the master seperately as EMail.</summary>
            Send_Main_DistinctAsEMail = 2,

            /// <summary>Send the master seperately as Fax.</summary>
            Send_Main_DistinctAsFax = 3,
        }

        /// <summary>
        /// Specifies what do do with signatur ...
        /// </summary>
        private enum Local_CallType
        {
            /// <summary>Eigene Daten.</summary>
            EigeneDaten = 1,

            /// <summary>Benutzer Daten.</summary>
            BenutzerDaten = 2,
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Holds the search definition extender created with it in InitializeComponent; disposed in
        /// Dispose.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private OKGrid DGVMainPersonen;
        private TableLayoutPanel LPText;
        private OKHeader HText;
        private OKRichTextEditorLight Editor;
        private OKGroup GrpText;
        private Label BetreffLbl;
        private OKTextboxLight Betreff;
        private Label DateLbl;
        private OKDateBox Datum;
        private OKButton StandardbriefSuchen;
        private KryptonContextMenuHeading Heading_Haeckchen;
        private KryptonContextMenuItem MenuItem_Setzen;
        private KryptonContextMenuItem MenuItem_Entfernen;
        private OKCommand CmdHaeckchenSetzen;
        private OKCommand CmdHaeckchenEntfernen;
        private OKDataBaseSearch DataBaseSearch_Template;
        private OKSearchDataSetDefinition_PluginOwned SearchDataSetDefinition_Template;
        /// <summary>
        /// Clicking the template search button fires this trigger, whose BeforeSearchCall and
        /// SearchResultDataAvailable handlers seed the search and copy the chosen template into the
        /// form.
        /// </summary>
        private OKDataBaseSearch.SearchTrigger_Click searchTrigger_Template;
        private DataGridViewImageColumn BewertungPic;
        private OKGroup OkDetailButtonBar;
        private Label BtnDetailsInfo;
        private OKButton BtnEditDetail;
        private OKCommand CmdEditDetail;
        private OKSplitButton BtnSignaturSplit;
        private OwnedSearchDefinitionExtender ownedSearchDefinitionExtender1;

        /// <summary>
        /// Creates and places the controls. The grid runs in virtual mode with one unbound image
        /// column and a context menu of a heading and two items tied to the mark commands. The text
        /// panel stacks header, subject and date group, editor and signature button. The detail
        /// edit button is tied to CmdEditDetail but starts disabled.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            OKGridBase.SortByColumnInfoProviderSetup sortByColumnInfoProviderSetup1 = new OKGridBase.SortByColumnInfoProviderSetup();
            this.DGVMainPersonen = new OKGrid();
            this.BewertungPic = new DataGridViewImageColumn();
            this.Heading_Haeckchen = new KryptonContextMenuHeading();
            this.MenuItem_Setzen = new KryptonContextMenuItem();
            this.CmdHaeckchenSetzen = new OKCommand();
            this.MenuItem_Entfernen = new KryptonContextMenuItem();
            this.CmdHaeckchenEntfernen = new OKCommand();
            this.LPText = new TableLayoutPanel();
            this.Editor = new OKRichTextEditorLight();
            this.HText = new OKHeader();
            this.GrpText = new OKGroup();
            this.StandardbriefSuchen = new OKButton();
            this.DateLbl = new Label();
            this.Datum = new OKDateBox();
            this.BetreffLbl = new Label();
            this.Betreff = new OKTextboxLight();
            this.BtnSignaturSplit = new OKSplitButton();
            this.DataBaseSearch_Template = new OKDataBaseSearch();
            this.SearchDataSetDefinition_Template = new OKSearchDataSetDefinition_PluginOwned();
            this.searchTrigger_Template = new OKDataBaseSearch.SearchTrigger_Click();
            this.OkDetailButtonBar = new OKGroup();
            this.BtnDetailsInfo = new Label();
            this.BtnEditDetail = new OKButton();
            this.CmdEditDetail = new OKCommand();
            this.ownedSearchDefinitionExtender1 = new OwnedSearchDefinitionExtender(this.components);
            ((ISupportInitialize)this.OkSplitContainerMasterDetail).BeginInit();
            this.OkSplitContainerMasterDetail.Panel1.SuspendLayout();
            this.OkSplitContainerMasterDetail.Panel2.SuspendLayout();
            this.OkSplitContainerMasterDetail.SuspendLayout();
            ((ISupportInitialize)this.OkNavigatorContent).BeginInit();
            this.OkNavigatorContent.SuspendLayout();
            ((ISupportInitialize)this.OkHeaderGroupMain).BeginInit();
            this.OkHeaderGroupMain.Panel.SuspendLayout();
            this.OkHeaderGroupMain.SuspendLayout();
            ((ISupportInitialize)this.OkPanelButtonBar).BeginInit();
            this.OkPanelButtonBar.SuspendLayout();
            ((ISupportInitialize)this.DGVMainPersonen).BeginInit();
            this.LPText.SuspendLayout();
            ((ISupportInitialize)this.GrpText).BeginInit();
            this.GrpText.Panel.SuspendLayout();
            this.GrpText.SuspendLayout();
            ((ISupportInitialize)this.DataBaseSearch_Template).BeginInit();
            ((ISupportInitialize)this.OkDetailButtonBar).BeginInit();
            this.OkDetailButtonBar.Panel.SuspendLayout();
            this.OkDetailButtonBar.SuspendLayout();
            this.SuspendLayout();
            // 
            // OkSplitContainerMasterDetail
            // 
            this.OkSplitContainerMasterDetail.Location = new Point(0, 56);
            this.OkSplitContainerMasterDetail.Orientation = Orientation.Vertical;
            // 
            // OkSplitContainerMasterDetail.Panel1
            // 
            this.OkSplitContainerMasterDetail.Panel1.Controls.Add(this.OkDetailButtonBar);
            this.OkSplitContainerMasterDetail.Panel1.Controls.Add(this.DGVMainPersonen);
            // 
            // OkSplitContainerMasterDetail.Panel2
            // 
            this.OkSplitContainerMasterDetail.Panel2.Controls.Add(this.LPText);
            this.OkSplitContainerMasterDetail.Panel2.Padding = new Padding(0);
            this.OkSplitContainerMasterDetail.Size = new Size(895, 587);
            this.OkSplitContainerMasterDetail.SplitterDistance = 451;
            // 
            // OkNavigatorContent
            // 
            this.OkNavigatorContent.Bar.BarFirstItemInset = 5;
            this.OkNavigatorContent.Bar.BarMapExtraText = MapKryptonPageText.None;
            this.OkNavigatorContent.Bar.BarMapImage = MapKryptonPageImage.Small;
            this.OkNavigatorContent.Bar.BarMapText = MapKryptonPageText.TextTitle;
            this.OkNavigatorContent.Bar.CheckButtonStyle = ButtonStyle.Standalone;
            this.OkNavigatorContent.Bar.ItemMinimumSize = new Size(20, 22);
            this.OkNavigatorContent.Bar.ItemSizing = BarItemSizing.SameHeight;
            this.OkNavigatorContent.Bar.TabBorderStyle = TabBorderStyle.RoundedEqualMedium;
            this.OkNavigatorContent.Bar.TabStyle = TabStyle.DockEnabled;
            this.OkNavigatorContent.Button.ButtonDisplayLogic = ButtonDisplayLogic.None;
            this.OkNavigatorContent.Button.CloseButtonAction = CloseButtonAction.None;
            this.OkNavigatorContent.Button.CloseButtonDisplay = ButtonDisplay.Hide;
            this.OkNavigatorContent.Button.ContextButtonAction = ContextButtonAction.SelectPage;
            this.OkNavigatorContent.Button.ContextButtonDisplay = ButtonDisplay.Logic;
            this.OkNavigatorContent.Button.ContextMenuMapImage = MapKryptonPageImage.Small;
            this.OkNavigatorContent.Button.ContextMenuMapText = MapKryptonPageText.TextTitle;
            this.OkNavigatorContent.Button.NextButtonAction = DirectionButtonAction.ModeAppropriateAction;
            this.OkNavigatorContent.Button.NextButtonDisplay = ButtonDisplay.Logic;
            this.OkNavigatorContent.Button.PreviousButtonAction = DirectionButtonAction.ModeAppropriateAction;
            this.OkNavigatorContent.Button.PreviousButtonDisplay = ButtonDisplay.Logic;
            this.OkNavigatorContent.Group.GroupBackStyle = PaletteBackStyle.ControlClient;
            this.OkNavigatorContent.Group.GroupBorderStyle = PaletteBorderStyle.ControlClient;
            this.OkNavigatorContent.Header.HeaderStyleBar = HeaderStyle.Secondary;
            this.OkNavigatorContent.Header.HeaderStylePrimary = HeaderStyle.Primary;
            this.OkNavigatorContent.Header.HeaderStyleSecondary = HeaderStyle.Secondary;
            this.OkNavigatorContent.Panel.PanelBackStyle = PaletteBackStyle.PanelClient;
            this.OkNavigatorContent.Size = new Size(906, 33);
            this.OkNavigatorContent.StateCommon.Panel.Color1 = Color.LightGray;
            this.OkNavigatorContent.StateCommon.Panel.Color2 = Color.LightGray;
            this.OkNavigatorContent.StateCommon.Panel.ImageStyle = PaletteImageStyle.Inherit;
            this.OkNavigatorContent.StateNormal.Panel.Color1 = Color.LightGray;
            this.OkNavigatorContent.StateNormal.Panel.Color2 = Color.Silver;
            this.OkNavigatorContent.StateNormal.Panel.ColorStyle = PaletteColorStyle.Linear;
            this.OkNavigatorContent.StateNormal.Panel.ImageStyle = PaletteImageStyle.Inherit;
            // 
            // OkSearchBarMaster
            // 
            this.OkSearchBarMaster.CombinationColumns = new string[0];
            this.OkSearchBarMaster.Location = new Point(0, 0);
            this.OkSearchBarMaster.Size = new Size(546, 55);
            // 
            // OkPreselectBarMaster
            // 
            this.OkPreselectBarMaster.Location = new Point(546, 0);
            this.OkPreselectBarMaster.PreselectChanged += new EventHandler(this.OkPreselectBarMaster_ApplyPreselect);
            this.OkPreselectBarMaster.ApplyPreselect += new OKCombobox.EditButtonClickHandler(this.OkPreselectBarMaster_ApplyPreselect);
            // 
            // BorderSearchPreselectBottom
            // 
            this.BorderSearchPreselectBottom.Location = new Point(0, 55);
            this.BorderSearchPreselectBottom.Size = new Size(895, 1);
            this.BorderSearchPreselectBottom.StateCommon.Color1 = Color.Silver;
            this.BorderSearchPreselectBottom.StateCommon.ColorStyle = PaletteColorStyle.Solid;
            this.BorderSearchPreselectBottom.StateCommon.ImageStyle = PaletteImageStyle.Inherit;
            // 
            // Wo5StatusBarMain
            // 
            this.Wo5StatusBarMain.Location = new Point(0, 706);
            this.Wo5StatusBarMain.Size = new Size(1008, 24);
            // 
            // OkHeaderGroupMain
            // 
            this.OkHeaderGroupMain.Size = new Size(1008, 682);
            this.OkHeaderGroupMain.StateCommon.Back.Color1 = Color.FromArgb(237, 237, 237);
            this.OkHeaderGroupMain.StateCommon.Back.ColorStyle = PaletteColorStyle.Solid;
            this.OkHeaderGroupMain.StateCommon.Back.ImageStyle = PaletteImageStyle.Inherit;
            this.OkHeaderGroupMain.StateCommon.Border.DrawBorders = PaletteDrawBorders.None;
            this.OkHeaderGroupMain.StateCommon.Border.ImageStyle = PaletteImageStyle.Inherit;
            this.OkHeaderGroupMain.StateCommon.Border.Width = 1;
            this.OkHeaderGroupMain.StateCommon.HeaderPrimary.Border.DrawBorders = PaletteDrawBorders.None;
            this.OkHeaderGroupMain.StateCommon.HeaderPrimary.Border.ImageStyle = PaletteImageStyle.Inherit;
            this.OkHeaderGroupMain.StateCommon.HeaderPrimary.Border.Width = 1;
            this.OkHeaderGroupMain.StateCommon.HeaderPrimary.Content.LongText.Color1 = Color.WhiteSmoke;
            this.OkHeaderGroupMain.StateCommon.HeaderPrimary.Content.LongText.ColorStyle = PaletteColorStyle.Solid;
            this.OkHeaderGroupMain.StateCommon.HeaderPrimary.Content.LongText.ImageStyle = PaletteImageStyle.Inherit;
            this.OkHeaderGroupMain.StateCommon.HeaderPrimary.Content.LongText.Trim = PaletteTextTrim.Inherit;
            this.OkHeaderGroupMain.StateCommon.HeaderPrimary.Content.Padding = new Padding(-1, 7, -1, 5);
            this.OkHeaderGroupMain.StateCommon.HeaderPrimary.Content.ShortText.Color1 = Color.White;
            this.OkHeaderGroupMain.StateCommon.HeaderPrimary.Content.ShortText.Font = new Font("Microsoft Sans Serif", 15.75F);
            this.OkHeaderGroupMain.StateCommon.HeaderPrimary.Content.ShortText.ImageStyle = PaletteImageStyle.Inherit;
            this.OkHeaderGroupMain.StateCommon.HeaderPrimary.Content.ShortText.Trim = PaletteTextTrim.Inherit;
            this.OkHeaderGroupMain.StateNormal.Border.DrawBorders = PaletteDrawBorders.None;
            this.OkHeaderGroupMain.StateNormal.Border.ImageStyle = PaletteImageStyle.Inherit;
            this.OkHeaderGroupMain.StateNormal.HeaderPrimary.Border.DrawBorders = PaletteDrawBorders.None;
            this.OkHeaderGroupMain.StateNormal.HeaderPrimary.Border.ImageStyle = PaletteImageStyle.Inherit;
            this.OkHeaderGroupMain.ValuesPrimary.Description = "12.02.2008";
            this.OkHeaderGroupMain.ValuesPrimary.Heading = "... PluginTitle";
            this.OkHeaderGroupMain.ValuesPrimary.Image = null;
            this.OkHeaderGroupMain.ValuesSecondary.Heading = "";
            // 
            // OkBorderEdgeButtonBar
            // 
            this.OkBorderEdgeButtonBar.Location = new Point(897, 0);
            this.OkBorderEdgeButtonBar.Size = new Size(1, 643);
            this.OkBorderEdgeButtonBar.StateCommon.Color1 = Color.Silver;
            this.OkBorderEdgeButtonBar.StateCommon.ImageStyle = PaletteImageStyle.Inherit;
            // 
            // OkPanelButtonBar
            // 
            this.OkPanelButtonBar.Location = new Point(898, 0);
            this.OkPanelButtonBar.Size = new Size(110, 643);
            this.OkPanelButtonBar.TabIndex = 0;
            // 
            // navigation buttons
            // 
            this.OkButtonSortSplit.Values.ExtraText = "Sortieren";
            this.OkButtonSortSplit.Values.Text = "";
            this.OkButtonSendSplit.Values.ExtraText = "Senden";
            this.OkButtonSendSplit.Values.Text = "";
            this.OkButtonExport.Values.ExtraText = "Exportieren";
            this.OkButtonExport.Values.Text = "";
            this.OkButtonCancel.Values.ExtraText = "Abbrechen";
            this.OkButtonCancel.Values.Text = "";
            this.OkButtonOK.Values.ExtraText = "OK";
            this.OkButtonOK.Values.Text = "";
            this.OkButtonOKSplit.Values.ExtraText = "OK";
            this.OkButtonOKSplit.Values.Text = "";
            this.OkButtonSettings.Values.ExtraText = "Einstellungen";
            this.OkButtonSettings.Values.Text = "";
            this.OkButtonFilterSplit.Values.ExtraText = "Filtern";
            this.OkButtonFilterSplit.Values.Text = "";
            this.OkButtonPrintSplit.Values.ExtraText = "Drucken";
            this.OkButtonPrintSplit.Values.Text = "";
            this.OkButtonNewSplit.Values.ExtraText = "Neu";
            this.OkButtonNewSplit.Values.Text = "";
            this.OkButtonPrint.Values.ExtraText = "Drucken";
            this.OkButtonPrint.Values.Text = "";
            this.OkButtonDelete.Values.ExtraText = "Löschen";
            this.OkButtonDelete.Values.Text = "";
            this.OkButtonEdit.Values.ExtraText = "Bearbeiten";
            this.OkButtonEdit.Values.Text = "";
            this.OkButtonNew.Values.ExtraText = "Neu";
            this.OkButtonNew.Values.Text = "";
            this.OkButtonClose.Values.ExtraText = "Schließen";
            this.OkButtonClose.Values.Text = "";
            // 
            // CmdPrintSplit
            // 
            this.CmdPrintSplit.ImageSmall = null;
            this.CmdPrintSplit.ShortcutKeyDisplayString = "";
            this.CmdPrintSplit.Text = "Ausführen";
            // 
            // DGVMainPersonen
            // 
            this.DGVMainPersonen.AllowUserToAddRows = false;
            this.DGVMainPersonen.AllowUserToOrderColumns = true;
            this.DGVMainPersonen.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.DGVMainPersonen.Columns.AddRange(new DataGridViewColumn[] {
            this.BewertungPic});
            this.DGVMainPersonen.DrawInfoNoData = false;
            this.DGVMainPersonen.GridStyles.Style = DataGridViewStyle.List;
            this.DGVMainPersonen.GridStyles.StyleBackground = PaletteBackStyle.GridBackgroundList;
            this.DGVMainPersonen.GridStyles.StyleColumn = GridStyle.List;
            this.DGVMainPersonen.GridStyles.StyleDataCells = GridStyle.List;
            this.DGVMainPersonen.GridStyles.StyleRow = GridStyle.List;
            this.DGVMainPersonen.KitContextMenuItems.Items.AddRange(new KryptonContextMenuItemBase[] {
            this.Heading_Haeckchen,
            this.MenuItem_Setzen,
            this.MenuItem_Entfernen});
            this.DGVMainPersonen.Location = new Point(19, 16);
            this.DGVMainPersonen.Margin = new Padding(0);
            this.DGVMainPersonen.Name = "DGVMainPersonen";
            this.DGVMainPersonen.NonSortableMode = false;
            this.DGVMainPersonen.PaletteMode = PaletteMode.Global;
            this.DGVMainPersonen.RowHeadersWidth = 20;
            this.DGVMainPersonen.RowHeadersWidthSizeMode = DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            this.DGVMainPersonen.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            this.DGVMainPersonen.Size = new Size(222, 181);
            sortByColumnInfoProviderSetup1.Provider = this.OkButtonSortSplit;
            this.DGVMainPersonen.SortInfoProviders.Add(sortByColumnInfoProviderSetup1);
            this.DGVMainPersonen.TabIndex = 0;
            this.DGVMainPersonen.VirtualMode = true;
            this.DGVMainPersonen.CellValueNeeded += new DataGridViewCellValueEventHandler(this.DGVMainPersonen_CellValueNeeded);
            // 
            // BewertungPic
            // 
            this.BewertungPic.HeaderText = "BewPic";
            this.BewertungPic.Image = Wo5.Korrespondenz.Properties.Resources._1x1;
            this.BewertungPic.Name = "BewertungPic";
            this.BewertungPic.ReadOnly = true;
            this.BewertungPic.SortMode = DataGridViewColumnSortMode.Automatic;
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
            this.CmdHaeckchenSetzen.ShortcutKeys = Keys.None;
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
            this.CmdHaeckchenEntfernen.ShortcutKeys = Keys.None;
            this.CmdHaeckchenEntfernen.Text = "Entfernen";
            this.CmdHaeckchenEntfernen.TextLine1 = "";
            this.CmdHaeckchenEntfernen.TextLine2 = "";
            // 
            // LPText
            // 
            this.LPText.BackColor = Color.FromArgb(237, 237, 237);
            this.LPText.ColumnCount = 1;
            this.LPText.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.LPText.Controls.Add(this.Editor, 0, 2);
            this.LPText.Controls.Add(this.HText, 0, 0);
            this.LPText.Controls.Add(this.GrpText, 0, 1);
            this.LPText.Controls.Add(this.BtnSignaturSplit, 0, 3);
            this.LPText.Dock = DockStyle.Fill;
            this.LPText.Location = new Point(0, 0);
            this.LPText.Name = "LPText";
            this.LPText.RowCount = 4;
            this.LPText.RowStyles.Add(new RowStyle());
            this.LPText.RowStyles.Add(new RowStyle(SizeType.Absolute, 115F));
            this.LPText.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            this.LPText.RowStyles.Add(new RowStyle(SizeType.Absolute, 46F));
            this.LPText.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
            this.LPText.Size = new Size(437, 587);
            this.LPText.TabIndex = 0;
            // 
            // Editor
            // 
            this.Editor.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.Editor.Dock = DockStyle.Fill;
            this.Editor.Location = new Point(15, 146);
            this.Editor.Margin = new Padding(15, 0, 15, 3);
            this.Editor.Name = "Editor";
            this.Editor.Rtf = "{\\rtf1\\ansi\\ansicpg1252\\deff0\\deflang1031{\\fonttbl{\\f0\\fnil\\fcharset0 Microsoft Sans Serif;}}\r\n\\viewkind4\\uc1\\pard\\f0\\fs17\\par\r\n}\r\n";
            this.Editor.RtfExt = "{\\rtf1\\ansi\\ansicpg1252\\deff0\\deflang1031{\\fonttbl{\\f0\\fnil\\fcharset0 Microsoft Sans Serif;}}\r\n\\viewkind4\\uc1\\pard\\f0\\fs17\\par\r\n}\r\n";
            this.Editor.Size = new Size(407, 392);
            this.Editor.TabIndex = 1;
            // 
            // HText
            // 
            this.HText.Dock = DockStyle.Fill;
            this.HText.HeaderStyle = HeaderStyle.Form;
            this.HText.Location = new Point(15, 0);
            this.HText.Margin = new Padding(15, 0, 15, 0);
            this.HText.Name = "HText";
            this.HText.PaletteMode = PaletteMode.Global;
            this.HText.Size = new Size(407, 31);
            this.HText.TabIndex = 0;
            this.HText.Values.Description = "";
            this.HText.Values.Heading = "Text";
            this.HText.Values.Image = null;
            // 
            // GrpText
            // 
            this.GrpText.Dock = DockStyle.Fill;
            this.GrpText.GroupBackStyle = PaletteBackStyle.ControlCustom1;
            this.GrpText.GroupBorderStyle = PaletteBorderStyle.ControlCustom1;
            this.GrpText.Location = new Point(15, 31);
            this.GrpText.Margin = new Padding(15, 0, 15, 0);
            this.GrpText.Name = "GrpText";
            this.GrpText.PaletteMode = PaletteMode.Global;
            // 
            // GrpText.Panel
            // 
            this.GrpText.Panel.Controls.Add(this.StandardbriefSuchen);
            this.GrpText.Panel.Controls.Add(this.DateLbl);
            this.GrpText.Panel.Controls.Add(this.Datum);
            this.GrpText.Panel.Controls.Add(this.BetreffLbl);
            this.GrpText.Panel.Controls.Add(this.Betreff);
            this.GrpText.Size = new Size(407, 115);
            this.GrpText.StateCommon.Back.Color1 = Color.Gainsboro;
            this.GrpText.StateCommon.Back.ImageStyle = PaletteImageStyle.Inherit;
            this.GrpText.TabIndex = 0;
            // 
            // StandardbriefSuchen
            // 
            this.StandardbriefSuchen.ButtonStyle = ButtonStyle.Command;
            this.StandardbriefSuchen.Location = new Point(10, 12);
            this.StandardbriefSuchen.Name = "StandardbriefSuchen";
            this.StandardbriefSuchen.PaletteMode = PaletteMode.Global;
            this.StandardbriefSuchen.Size = new Size(277, 28);
            this.StandardbriefSuchen.TabIndex = 0;
            this.StandardbriefSuchen.TabStop = false;
            this.StandardbriefSuchen.Values.Text = "bestehenden Standardbrief suchen...";
            // 
            // DateLbl
            // 
            this.DateLbl.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.DateLbl.BackColor = Color.Gainsboro;
            this.DateLbl.Location = new Point(234, 58);
            this.DateLbl.Name = "DateLbl";
            this.DateLbl.Size = new Size(52, 19);
            this.DateLbl.TabIndex = 0;
            this.DateLbl.Text = "Datum:";
            this.DateLbl.TextAlign = ContentAlignment.MiddleRight;
            // 
            // Datum
            // 
            this.Datum.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.Datum.Chars_Allowed = "";
            this.Datum.Date = null;
            this.Datum.InputControlStyle = InputControlStyle.Standalone;
            this.Datum.Location = new Point(292, 57);
            this.Datum.MarkTextOnEnter = true;
            this.Datum.Name = "Datum";
            this.Datum.PaletteMode = PaletteMode.Global;
            this.Datum.ProvidedInfo = "";
            this.Datum.Size = new Size(101, 20);
            this.Datum.TabIndex = 1;
            this.Datum.TabOnEnterKey = true;
            // 
            // BetreffLbl
            // 
            this.BetreffLbl.BackColor = Color.Gainsboro;
            this.BetreffLbl.Location = new Point(7, 84);
            this.BetreffLbl.Name = "BetreffLbl";
            this.BetreffLbl.Size = new Size(53, 19);
            this.BetreffLbl.TabIndex = 0;
            this.BetreffLbl.Text = "Betreff:";
            this.BetreffLbl.TextAlign = ContentAlignment.MiddleRight;
            // 
            // Betreff
            // 
            this.Betreff.AcceptsReturn = true;
            this.Betreff.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.Betreff.Chars_Allowed = "";
            this.Betreff.InputControlStyle = InputControlStyle.Standalone;
            this.Betreff.Location = new Point(66, 83);
            this.Betreff.MarkTextOnEnter = true;
            this.Betreff.Name = "Betreff";
            this.Betreff.PaletteMode = PaletteMode.Global;
            this.Betreff.ProvidedInfo = "";
            this.Betreff.Size = new Size(327, 20);
            this.Betreff.TabIndex = 2;
            this.Betreff.TabOnEnterKey = true;
            // 
            // BtnSignaturSplit
            // 
            this.BtnSignaturSplit.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.BtnSignaturSplit.ButtonStyle = ButtonStyle.Command;
            this.BtnSignaturSplit.Location = new Point(15, 543);
            this.BtnSignaturSplit.Margin = new Padding(15, 2, 3, 17);
            this.BtnSignaturSplit.Name = "BtnSignaturSplit";
            this.BtnSignaturSplit.PaletteMode = PaletteMode.Global;
            this.BtnSignaturSplit.Size = new Size(90, 27);
            this.BtnSignaturSplit.Splitter = false;
            this.BtnSignaturSplit.TabIndex = 2;
            this.BtnSignaturSplit.TabStop = false;
            this.BtnSignaturSplit.Values.Text = "Signatur";
            // 
            // DataBaseSearch_Template
            // 
            this.DataBaseSearch_Template.Owner = this;
            this.DataBaseSearch_Template.SearchDataSetConfig_Full = this.SearchDataSetDefinition_Template;
            this.DataBaseSearch_Template.Settings.CombiSearchColumns = new string[] {
            "Schlüsselworte,Schlüsselworte,Schlüsselworte",
            "Betreff,Schlüsselworte",
            "Schlüsselworte,Betreff"};
            this.DataBaseSearch_Template.Settings.ExtraViewControlType = SearchSettings.ExtraView.RichText;
            this.DataBaseSearch_Template.Settings.ExtraViewSettings.ColumnName = "Text";
            this.DataBaseSearch_Template.Trigger.Add(this.searchTrigger_Template);
            // 
            // SearchDataSetDefinition_Template
            // 
            this.SearchDataSetDefinition_Template.DisplayName = null;
            this.ownedSearchDefinitionExtender1.SetIsConnected(this.SearchDataSetDefinition_Template, true);
            this.SearchDataSetDefinition_Template.Owner = this;
            this.SearchDataSetDefinition_Template.SearchSessionName = "KorrespondenzTemplateFull";
            this.SearchDataSetDefinition_Template.Sorting = null;
            // 
            // searchTrigger_Template
            // 
            this.searchTrigger_Template.ClickTrigger = this.StandardbriefSuchen;
            this.searchTrigger_Template.SearchResultDataAvailable += new OKDataBaseSearch.SearchTrigger.SearchResultDataAvailableEventHandler(this.searchTrigger_Template_SearchResultDataAvailable);
            this.searchTrigger_Template.BeforeSearchCall += new CancelEventHandler(this.searchTrigger_Template_BeforeSearchCall);
            // 
            // OkDetailButtonBar
            // 
            this.OkDetailButtonBar.Dock = DockStyle.Bottom;
            this.OkDetailButtonBar.GroupBackStyle = PaletteBackStyle.ControlClient;
            this.OkDetailButtonBar.GroupBorderStyle = PaletteBorderStyle.HeaderSecondary;
            this.OkDetailButtonBar.Location = new Point(0, 554);
            this.OkDetailButtonBar.Name = "OkDetailButtonBar";
            this.OkDetailButtonBar.PaletteMode = PaletteMode.Global;
            // 
            // OkDetailButtonBar.Panel
            // 
            this.OkDetailButtonBar.Panel.Controls.Add(this.BtnDetailsInfo);
            this.OkDetailButtonBar.Panel.Controls.Add(this.BtnEditDetail);
            this.OkDetailButtonBar.Size = new Size(451, 33);
            this.OkDetailButtonBar.StateNormal.Back.Color1 = Color.FromArgb(237, 237, 237);
            this.OkDetailButtonBar.StateNormal.Back.ImageStyle = PaletteImageStyle.Inherit;
            this.OkDetailButtonBar.StateNormal.Border.DrawBorders = PaletteDrawBorders.Top;
            this.OkDetailButtonBar.StateNormal.Border.ImageStyle = PaletteImageStyle.Inherit;
            this.OkDetailButtonBar.TabIndex = 0;
            // 
            // BtnDetailsInfo
            // 
            this.BtnDetailsInfo.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.BtnDetailsInfo.AutoSize = true;
            this.BtnDetailsInfo.BackColor = Color.FromArgb(237, 237, 237);
            this.BtnDetailsInfo.Location = new Point(353, 9);
            this.BtnDetailsInfo.Name = "BtnDetailsInfo";
            this.BtnDetailsInfo.Size = new Size(64, 13);
            this.BtnDetailsInfo.TabIndex = 0;
            this.BtnDetailsInfo.Text = "Detaildaten:";
            this.BtnDetailsInfo.TextAlign = ContentAlignment.MiddleRight;
            // 
            // BtnEditDetail
            // 
            this.BtnEditDetail.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.BtnEditDetail.ButtonStyle = ButtonStyle.Command;
            this.BtnEditDetail.Enabled = false;
            this.BtnEditDetail.KryptonCommand = this.CmdEditDetail;
            this.BtnEditDetail.Location = new Point(422, 4);
            this.BtnEditDetail.Name = "BtnEditDetail";
            this.BtnEditDetail.PaletteMode = PaletteMode.Global;
            this.BtnEditDetail.Size = new Size(24, 24);
            this.BtnEditDetail.TabIndex = 0;
            this.BtnEditDetail.TabStop = false;
            this.BtnEditDetail.Values.Text = "okButton1";
            // 
            // CmdEditDetail
            // 
            this.CmdEditDetail.ActiveForAutomaticMenuGeneration = true;
            this.CmdEditDetail.ExtraText = "";
            this.CmdEditDetail.ImageLarge = null;
            this.CmdEditDetail.ImageSmall = Wo5.Korrespondenz.Properties.Resources.Edit_16;
            this.CmdEditDetail.ShortcutKeyDisplayString = "";
            this.CmdEditDetail.ShortcutKeys = Keys.None;
            this.CmdEditDetail.Text = "";
            this.CmdEditDetail.TextLine1 = "";
            this.CmdEditDetail.TextLine2 = "";
            // 
            // ownedSearchDefinitionExtender1
            // 
            this.ownedSearchDefinitionExtender1.Owner = this;
            // 
            // SerienKorrespondenz
            // 
            this.AutoScaleMode = AutoScaleMode.Inherit;
            this.ClientSize = new Size(1008, 730);
            this.Name = "SerienKorrespondenz";
            this.ShowOkNavigatorContent = false;
            this.ShowOkSearchBarMaster = false;
            this.Text = "WinOffice pro 5.2  -  Mandant: ";
            this.OkSplitContainerMasterDetail.Panel1.ResumeLayout(false);
            this.OkSplitContainerMasterDetail.Panel2.ResumeLayout(false);
            ((ISupportInitialize)this.OkSplitContainerMasterDetail).EndInit();
            this.OkSplitContainerMasterDetail.ResumeLayout(false);
            ((ISupportInitialize)this.OkNavigatorContent).EndInit();
            this.OkNavigatorContent.ResumeLayout(false);
            this.OkHeaderGroupMain.Panel.ResumeLayout(false);
            this.OkHeaderGroupMain.Panel.PerformLayout();
            ((ISupportInitialize)this.OkHeaderGroupMain).EndInit();
            this.OkHeaderGroupMain.ResumeLayout(false);
            ((ISupportInitialize)this.OkPanelButtonBar).EndInit();
            this.OkPanelButtonBar.ResumeLayout(false);
            ((ISupportInitialize)this.DGVMainPersonen).EndInit();
            this.LPText.ResumeLayout(false);
            this.LPText.PerformLayout();
            this.GrpText.Panel.ResumeLayout(false);
            this.GrpText.Panel.PerformLayout();
            ((ISupportInitialize)this.GrpText).EndInit();
            this.GrpText.ResumeLayout(false);
            ((ISupportInitialize)this.DataBaseSearch_Template).EndInit();
            this.OkDetailButtonBar.Panel.ResumeLayout(false);
            this.OkDetailButtonBar.Panel.PerformLayout();
            ((ISupportInitialize)this.OkDetailButtonBar).EndInit();
            this.OkDetailButtonBar.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
