/*
 * Adapts a person mask window to a person kind and an open mode, both taken from its configuration
 * ids: ConfigIdF picks the kind (Kunde, Lieferant, Vertreter) and ConfigIdP picks how the working
 * data set is built. PersonTypeID turns the kind into a type id. Record creation, template lookup
 * and the type check on loaded data all use that id. On close, one override asks for a surname or
 * company, or confirms discarding edits. Another saves the data set, writes window history, sends
 * the person's key to a waiting callback and saves the window state.
 */
namespace IxvoTia.Wo5.Personen
{
    using System;
    using IxvoTia.OfficeKit.Business;
    using IxvoTia.OfficeKit.Business.BusinessObjects;
    using IxvoTia.OfficeKit.Data;
    using IxvoTia.OfficeKit.Data.Conditions;
    using IxvoTia.OfficeKit.Data.Conditions.Compare;
    using IxvoTia.OfficeKit.Data.Conditions.Objects;
    using IxvoTia.OfficeKit.DataBase.DataTableTyping;
    using IxvoTia.OfficeKit.GUIBase.BaseForms;
    using IxvoTia.OfficeKit.Helpers;
    using static IxvoTia.OfficeKit.HistoryService;
    using IxvoTia.OfficeKit.Krypton.Navigator;
    using IxvoTia.OfficeKit.Krypton.Toolkit;
    using IxvoTia.OfficeKit.Logon;
    using IxvoTia.OfficeKit.Plugin;
    using IxvoTia.OfficeKit.Plugin.Communication;
    using IxvoTia.OfficeKit.Plugin.HandlingInterfaces;
    using IxvoTia.OfficeKit.Plugin.PluginInterfaces;
    using IxvoTia.OfficeKit.Printing;
    using static IxvoTia.OfficeKit.UserAccessRights;
    using IxvoTia.Wo5.Constants;
    using IxvoTia.Wo5.GUITools;
    using IxvoTia.Wo5.Tools;

    public sealed partial class PersonDiskret : Wo5MaskOnlyInputWindow, IModalServicePlugin
    {
        #region Protected Interface
        #region Data Initialization

        /// <summary>
        /// Maps ConfigIdP to the kind of working data set, and VonSichSelbst and any unlisted value
        /// keep Empty. The business logic is created only after the id formats are set. Template
        /// data sets then get the window's type id written into their first row.
        /// </summary>
        protected override void HandleConfigIdPsOnInitialization()
        {
            base.HandleConfigIdPsOnInitialization();
            WorkingDataSetType setType = WorkingDataSetType.Empty;
            switch (ConfigIdP)
            {
                case "VonSichSelbst": break;
                case "NeuAlsKopie": setType = WorkingDataSetType.Copy; break;
                case "NeuVonTemplate": setType = WorkingDataSetType.Template; break;
                case "Bearbeiten": setType = WorkingDataSetType.Real; break;
                case "Grundeinstellung": setType = WorkingDataSetType.TemplateSetup; break;
            }

            BLidFormat = @"{0}.PersonDiskret.{5}";

            CostumBLId = "Allgemein";
            WorkingDataSet = CreatedBusinessLogic<TPerson>(CtorID, setType, typeof(BusinessClassBase), this.lateBinder1);

            if (setType == WorkingDataSetType.Template)
            {
                // die Personen-Vorlagen tragen hier ihre Default Wert
                WorkingDataSet.Tables[0].Rows[0][new TPersonTyp_FixedChoice().PrimaryKey] = this.PersonTypeID;
            }

            // Runs in every mode, not only for templates, so the Stammdaten control always gets
            // the window's type id.
            this.Stammdaten.PersonTyp_FixedChoiceID = PersonTypeID;
        }


        protected override string GetDataSetURI()
        {
            return OfficeKitHelpers.GetDataSetURI(OfficeKitHelpers.DataSetTarget.Plugin, ((IPluginHelperHandling)this).GetPluginInfo(), PluginInit.CompanyId + ".PersonDiskret", UriConfigID);
        }

        /// <summary>
        /// Selects rows whose type column equals the template id of the configured kind. Outside
        /// Grundeinstellung, PersonTypeID is one below that id and the +1 restores it. Under
        /// Grundeinstellung, PersonTypeID already is the template id. For an unknown ConfigIdF,
        /// PersonTypeID is -1, so the literal becomes 0 or -1.
        /// </summary>
        protected override SqlConditionObject<bool> GetTemplateCondition(AnyTable TableType)
        {
            return new EQUAL<int>(new FULLYQUALIFIEDFIELD<int>(TableType.Name, PersonTyp_FixedChoiceID), new LITERAL<int>(PersonTypeID + (ConfigIdP == "Grundeinstellung" ? 0 : 1)));
        }

        /// <summary>
        /// Loads through the base, then checks that the loaded person's type belongs to the same
        /// kind as this window.
        /// </summary>
        protected override System.Data.DataSet GetDataSet(SqlConditionObject<bool> Condition)
        {
            var Result = base.GetDataSet(Condition);
            // With no person row found for a valid key, this ConfigIdF's Bearbeiten entry is
            // removed from the window history. The empty set is then returned without any type
            // check.
            if (Result.Tables[0].Rows.Count == 0)
            {
                if (CtorID != null && CtorID.TypedKey > -1)
                {
                    // hier nehmen wir den Eintrag aus der Fensterhistorie
                    string PusherWindowUri = string.Format("{0}.PersonDiskret.{2}{3}{4}",
                         PluginInit.CompanyId,
                         PluginInit.PluginId, 
                         "Bearbeiten", "+", ConfigIdF);
                    WindowHistoryPusher.RemoveEntry(PusherWindowUri, CtorID);
                }
                return Result;
            }

            // die Person existiert noch, wir prüfen noch den Typ, falls der im Datensatz nicht mit unserem zusammen passt ...
            var TempTable = new TPersonTyp_FixedChoice();

            bool IdsAreEqual = false;
            // Looks for the relation from the type table to the main table. If none exists,
            // IdsAreEqual stays false and the exception below is thrown.
            foreach (System.Data.DataRelation Rel in Result.Tables[TempTable.Name].ChildRelations)
            {
                if (Rel.ChildTable == Result.Tables[0])
                {
                    // hier haben wir den Personen-Typ .. 
                    int TableID = (int)Rel.ChildTable.Rows[0][TempTable.PrimaryKey];
                    // und hier unseren
                    int ControlID = PersonTypeID;
                    // Integer division pairs each id with its neighbour. For example, ids 5 and 6
                    // both give 3, so a record and its template count as the same type. Ids 6 and
                    // 7 give 3 and 4 and do not match.
                    IdsAreEqual = (TableID + 1) / 2 == (ControlID + 1) / 2;
                    break;
                }
            }
            // wir Prüfen noch ob die IDs sich auch wirklich gleich sind ...
            if (!IdsAreEqual)
            {
                // Loading fails here whenever the stored person's type pair differs from the
                // window's.
                throw new System.InvalidOperationException("ConfigID und DatenSatz widersprechen sich im Personentyp!");
            }

            return Result;
        }

        protected override System.Data.DataRow GetNewMainRow(System.Data.DataTable MainTable)
        {
            var Result = base.GetNewMainRow(MainTable);
            // A new row gets the window's own type: the odd id of the pair for a record, the even
            // (template) id under Grundeinstellung.
            Result[PersonTyp_FixedChoiceID] = PersonTypeID;
            return Result;
        }

        /// <summary>
        /// Always passes false for isNeu to the base, whatever value the caller gave.
        /// </summary>
        protected override void HandleDetailInit(System.Data.DataRelation Relation, System.Data.DataRow ParentRow, object ParentKey, System.Data.DataRow[] RowsForParent, bool isNeu = false)
        {
            base.HandleDetailInit(Relation, ParentRow, ParentKey, RowsForParent, false);
        }

        protected override void MakeTemplateChildTables(System.Data.DataTable Table)
        {
            base.MakeTemplateChildTables(Table);

            // Only the person table is touched: its first template row is assigned the logged-on
            // user's BenutzerID.
            switch (Table.TableName)
            {
                case TableName_Person: Table.Rows[0][FieldName_BenutzerID] = PrincipalAccess.CurrentIdentity.BenutzerID; break;
            }
        }

        #endregion

        #region Specific "Lieferant, Kunde, Vertreter"

        /// <summary>
        /// Returns the kind's *_Template enum value under Grundeinstellung and one less otherwise.
        /// For example, a template value of 6 gives 5 for records. Unknown kinds give -1.
        /// </summary>
        private int PersonTypeID
        {
            get
            {
                switch (ConfigIdF)
                {
                    case "Kunde": return (ConfigIdP == "Grundeinstellung" ? 0 : -1) + (int)TPersonTyp_FixedChoice.ID.Kunde_Template;
                    case "Lieferant": return (ConfigIdP == "Grundeinstellung" ? 0 : -1) + (int)TPersonTyp_FixedChoice.ID.Lieferant_Template;
                    case "Vertreter": return (ConfigIdP == "Grundeinstellung" ? 0 : -1) + (int)TPersonTyp_FixedChoice.ID.Vertreter_Template;
                    default: return -1;
                }
            }
        }

        /// <summary>
        /// Kunde only relabels one info caption. Lieferant and Vertreter rename the account page,
        /// remove the delivery-address page and hide the Vertreter group. Other ConfigIdF values
        /// leave the layout unchanged.
        /// </summary>
        protected override void HandleConfigIdFsOnInitialization()
        {
            base.HandleConfigIdFsOnInitialization();

            switch (ConfigIdF)
            {
                case "Kunde":
                    this.Vertreter.InfoInfo.Text = "Kurzadresse:";
                    break;
                case "Lieferant":
                    this.PageKontoUndVertreter.Text = "Konto";
                    this.OkNavigatorContent.Pages.Remove(this.PageLieferadresse);
                    this.HGrpVertreter.Visible = false;
                    break;
                case "Vertreter":
                    this.PageKontoUndVertreter.Text = "Konto";
                    this.OkNavigatorContent.Pages.Remove(this.PageLieferadresse);
                    this.HGrpVertreter.Visible = false;
                    break;
            }
        }
        #endregion

        #endregion
		
        #region Private Funktionality
        #region Navigation And Sorting

        /// <summary>
        /// Registers the header groups for each navigator page index: 0 holds master data,
        /// additions and remarks, 1 the delivery address, and 2 account and Vertreter.
        /// </summary>
        protected override void InitializeOkHeaderGroupForMaskNavigation()
        {
			this.InitializeOkHeaderGroupForMaskNavigation(new OKHeaderGroupForMask[] { this.HGrpStammdaten, this.HGrpZusaetze, this.HGrpBemerkungen }, 0);
            this.InitializeOkHeaderGroupForMaskNavigation(new OKHeaderGroupForMask[] { this.HGrpLieferAnschrift }, 1);
            this.InitializeOkHeaderGroupForMaskNavigation(new OKHeaderGroupForMask[] { this.HGrpKonto, this.HGrpVertreter }, 2);
		}

        /// <summary>
        /// The sender is cast to OKNavigator, so this handler only works when attached to a
        /// navigator.
        /// </summary>
        private void OkNavigatorContent_SelectedPageChanged(object sender, EventArgs e)
        {
            OKNavigator navi = (OKNavigator)sender;
            FocusFirstNeededControl(navi.SelectedPage.Name);
        }

        /// <summary>
        /// Focuses the main control of the named page if it can take focus. Other page names do
        /// nothing.
        /// </summary>
        private void FocusFirstNeededControl(string PageName)
        {
            switch (PageName)
            {
                case PageName_PageStammdaten:
                    if (this.Stammdaten.CanFocus) { this.Stammdaten.Focus(); }
                    break;
                case PageName_PageLieferadresse:
                    if (this.Lieferanschrift.CanFocus) { this.Lieferanschrift.Focus(); }
                    break;
                case PageName_PageKontoUndVertreter:
                    if (this.Konto.CanFocus) { this.Konto.Focus(); }
                    break;
            }
        }


        #endregion

        #region Print Support

        /// <summary>
        /// A context-menu item carries its print target in Tag, and any other sender prints with
        /// Default. Default sends straight to the client printer and Details opens a preview. Any
        /// other target only shows a message.
        /// </summary>
        protected override void CmdPrint_Execute(object sender, System.EventArgs e)
        {
            var ps_target = CallType_PrintSend.Default;
            if (sender is KryptonContextMenuItem) { ps_target = (CallType_PrintSend)((KryptonContextMenuItem)sender).Tag; }
            string DisplayName = "Stammdatenblatt";
            string PrintOwner = "Adressen";
            switch (ps_target)
            {
                case CallType_PrintSend.Default: this.Print(PrintOwner, DisplayName, PrintJob.Targets.ClientPrinter, PrintJob.Types.DocumentPrint, true); break;
                case CallType_PrintSend.Details: this.Print(PrintOwner, DisplayName, PrintJob.Targets.ShowPreview, PrintJob.Types.DocumentPrint, true); break;
                default: System.Windows.Forms.MessageBox.Show("Dieser Drucktyp wird nicht unterstützt."); break;
            }
        }

        /// <summary>
        /// Only forwards to the base implementation.
        /// </summary>
        protected override KitPrintJobResult Print(string PrintOwner, string DisplayName)
        {
            return base.Print(PrintOwner, DisplayName);
        }

        /// <summary>
        /// Only forwards to the base implementation.
        /// </summary>
        protected override KitPrintJobResult PerformPrintJob(IPrintAdapter PA, PrintJob PJ, System.Data.DataSet Data)
        {
            return base.PerformPrintJob(PA, PJ, Data);
        }
        #endregion

        #region Validation


        /// <summary>
        /// Does nothing when closing is already cancelled. On OK, a person outside Grundeinstellung
        /// needs a surname or a company name. If both are empty, the Stammdaten page is shown, a
        /// field is focused and closing is cancelled.
        /// </summary>
        protected override void OnValidateOnExit(System.Windows.Forms.FormClosingEventArgs e)
        {
            if (e.Cancel) { return; }
            System.Text.StringBuilder MessageBuilder = new System.Text.StringBuilder();
            if (this.DialogResult == System.Windows.Forms.DialogResult.OK)
            {
                #region Bei neuanlage einer Person muß der Nachname verlangt werden

                if (!(ConfigIdP == "Grundeinstellung")
                    && string.IsNullOrEmpty(this.Stammdaten.Nachname)
                    && string.IsNullOrEmpty(this.Stammdaten.Firma))
                {
                    MessageBuilder.Append("Damit ein ");
                    MessageBuilder.Append(PluginTitle);
                    MessageBuilder.Append(" gespeichert werden kann muß mindestens der Nachname oder die Firmenbezeichnung eingegeben werden");
                    System.Windows.Forms.MessageBox.Show(MessageBuilder.ToString(), "Hinweis",
                        System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
                    this.OkNavigatorContent.SelectedPage = this.PageStammdaten;
                    System.Windows.Forms.Control focuscontrol = null;
                    // TabControlTranslator may return null; focus then falls back to the page's
                    // main control.
                    focuscontrol = GUIHelpers.TabControlTranslator(this.Stammdaten._Nachname);
                    if (focuscontrol != null) { focuscontrol.Focus(); }
                    else { FocusFirstNeededControl(this.OkNavigatorContent.SelectedPage.Name); }
                    e.Cancel = true;
                    return;
                }
                #endregion
            }
            else if (IsDirty)
            {
                // Closing without OK on a changed data set asks for confirmation. The second
                // button, No, is the default, and choosing No cancels the close.
                MessageBuilder.Append("Es sind Änderungen im ");
                MessageBuilder.Append(PluginTitle);
                MessageBuilder.Append("n gemacht worden, die noch nicht gespeichert wurden.");
                MessageBuilder.Append(Environment.NewLine);
                MessageBuilder.Append(Environment.NewLine);
                MessageBuilder.Append("Wollen Sie wirklich abbrechen?");
                if (System.Windows.Forms.MessageBox.Show(MessageBuilder.ToString(), "Bestätigung",
                    System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Question,
                    System.Windows.Forms.MessageBoxDefaultButton.Button2) == System.Windows.Forms.DialogResult.No)
                {
                    e.Cancel = true;
                }
            }
        }


        #endregion

        #region Daten Speichern

        /// <summary>
        /// Speichert beim Schließen das data set
        /// und persistiert die PluginInformationen.
        /// </summary>
        /// <param name="e">Cancel wird false wenn daten gespeichert wurden</param>
        protected override void OnSaveOnExit(System.Windows.Forms.FormClosingEventArgs e)
        {
            // The base runs first and may already cancel; saving happens only for OK. The
            // unique-number handling is forced unless the customer number was edited by hand.
            base.OnSaveOnExit(e);
            if (!e.Cancel && this.DialogResult == System.Windows.Forms.DialogResult.OK)
            {
                // A failed save cancels closing, which also skips the cleanup, callback and state
                // saving below.
                e.Cancel = !SaveWorkingDataSet(!this.Stammdaten.IsEditedKundennummer());
                if (!e.Cancel && ConfigIdP != "Grundeinstellung" && ConfigIdF != "EigeneDaten")
                {
                    createWindowHistory_Person();
                }
            }
            // Everything after this runs for any close that is not cancelled, including one
            // without OK.
            if (e.Cancel) { return; }
            if (this.WorkingDataSet_RefreshService != null)
            {
                this.WorkingDataSet_RefreshService.Dispose();
            }
			
			// A registered callback receives the first row's primary key wrapped as a TPerson key.
			// With no working data set or no rows, nothing is sent.
			if(NewPersonID_Callback != null) 
			{
				if(WorkingDataSet != null && WorkingDataSet.Tables[0].Rows.Count > 0)
				{
					NewPersonID_Callback.SendMessage(new TypedTableTypedKey<TPerson, int>((int)WorkingDataSet.Tables[0].Rows[0][WorkingDataSet.Tables[0].PrimaryKey[0]]));
                }
			}

            // Window state is saved last, and only when the form really closes.
            SaveState();
        }

        /// <summary>
        /// Saves only when the data set has changes; otherwise it reports success.
        /// SaveWorkingDataSet_EnsureUniqueNumber is used when the caller asks for it or when
        /// TestUniqueNumber(null) returns false. Otherwise the plain SaveWorkingDataSetImpl is
        /// used.
        /// </summary>
        private bool SaveWorkingDataSet(bool EnsureUniqueNumber)
        {
            bool TransActionIsOk = true;
            if (WorkingDataSet != null && WorkingDataSet.HasChanges())
            {
                if (EnsureUniqueNumber || !TestUniqueNumber(null))
                {
                    TransActionIsOk = this.SaveWorkingDataSet_EnsureUniqueNumber();
                }
                else
                {
                    TransActionIsOk = this.SaveWorkingDataSetImpl();
                }
            }
            // Window history is written on success even when nothing needed saving, except under
            // Grundeinstellung or EigeneDaten.
            if (TransActionIsOk && ConfigIdP != "Grundeinstellung" && ConfigIdF != "EigeneDaten")
            {
                createWindowHistory_Person();
            }
            return TransActionIsOk;
        }

        #endregion

        #endregion
    }
}
