/*
 * Drives the startup of a form that edits the user's own company data: its master data, bank
 * accounts, logo and e-mail settings. Configuration runs first: HandleConfigIdFsOnInitialization
 * picks the record key and HandleConfigIdPsOnInitialization builds WorkingDataSet through the
 * business logic. GetDataSet, GetNewMainRow and MakeTemplateChildTables adjust the loaded or new
 * rows along the way. OnLoad then binds the accounts list to that data set, and OnShown picks the
 * page, wires change tracking and resets the dirty flag. PersonTypeID, which is derived from
 * ConfigIdF and ConfigIdP, ties the checks, new rows and template lookups to one person type.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;

using IxvoTia.OfficeKit.Data.Conditions;
using IxvoTia.OfficeKit.Data.Conditions.Compare;
using IxvoTia.OfficeKit.Data.Conditions.Objects;
using IxvoTia.OfficeKit.DataBase;
using IxvoTia.OfficeKit.DataBase.DataTableTyping;
using IxvoTia.OfficeKit.GUIBase.BaseForms;
using IxvoTia.OfficeKit.Krypton.Navigator;
using IxvoTia.OfficeKit.Krypton.Toolkit;
using IxvoTia.OfficeKit.Logon;
using IxvoTia.OfficeKit.Plugin;
using IxvoTia.OfficeKit.Plugin.Communication;
using static IxvoTia.OfficeKit.UserAccessRights;
using IxvoTia.Wo5.Constants;
using IxvoTia.Wo5.GUITools;

namespace IxvoTia.Wo5.Personen
{
    public sealed partial class PersonEigen : Wo5MaskOnlyInputWindow
    {

        #region Konstruktoren

        /// <summary>
        /// The null is cast so that the call resolves to the three-argument constructor; with no
        /// template key, the callback can receive the key of the newly created person.
        /// </summary>
        public PersonEigen(CallbackMessages<TypedTableTypedKey<TPerson, int>> NewPersonID_Callback)
            : this((TypedTableTypedKey<TPerson, int>)null, NewPersonID_Callback)
        { 
        }

        /// <summary>
        /// Opens with a known key and no callback.
        /// </summary>
        public PersonEigen(TypedTableTypedKey<TPerson, int> ExistingID)
            : this(ExistingID, (CallbackMessages<TypedTableTypedKey<TPerson, int>>)null)
        { 
        }

        public PersonEigen(TypedTableTypedKey<TPerson, int> TemplateID, CallbackMessages<TypedTableTypedKey<TPerson, int>> NewPersonID_Callback)
            : this(TemplateID, NewPersonID_Callback, null)
        { 
        }

        /// <summary>
        /// Runs after the parameterless constructor and only stores its arguments; they are used
        /// later in HandleConfigIdFsOnInitialization and HandleConfigIdPsOnInitialization.
        /// </summary>
        public PersonEigen(TypedTableTypedKey<TPerson, int> TemplateID, CallbackMessages<TypedTableTypedKey<TPerson, int>> NewPersonID_Callback, Dictionary<string, string> Presets) : this()
        {
            CtorID = TemplateID;
            this.NewPersonID_Callback = NewPersonID_Callback;
            CtorPresets = Presets;
        }

        /// <summary>
        /// Used when the form is opened from an account field. CtorID stays unset here, and the
        /// caller's callback is wrapped in a typed key callback.
        /// </summary>
        public PersonEigen(TableKey CallingPrimaryKontoKey, ICallbackMessages<TypedTableTypedKey<TZahlungsverkehrKonto, int>> PrimaryKontoKeyCallback) : this()
        {
            this.PrimaryKontoKeyCallback = new TypedKeyCallback<TZahlungsverkehrKonto, int>(PrimaryKontoKeyCallback);
            this.CallingPrimaryKontoKey = CallingPrimaryKontoKey;
        }

        #endregion Konstruktoren

        #region Kontextinformationen

        protected override void OnContextInformation(object sender, OKInfoEventArgs e)
        {
            base.OnContextInformation(sender, e);
        }

        private void AttachContextInfos()
        {
            
        }

        #endregion Kontextinformationen

        #region Form Event Handler

        protected override void OnShown(EventArgs e)
        {
            //Primär Konto setzen
            switch (base.ConfigIdF)
            {
                case CofigIdValues.CShownPage_AktuelleEigeneDaten_Konten:
                    OkNavigatorContent.SelectedPage = PageLogoKonten;
                    // The exact type test excludes keys of other tables and subclasses; a key of
                    // -1 starts a new account instead of selecting an existing one.
                    if (CallingPrimaryKontoKey != null && CallingPrimaryKontoKey.GetType() == typeof(TypedTableTypedKey<TZahlungsverkehrKonto, int>))
                    {
                        int PrimaryKontoKey = (int)CallingPrimaryKontoKey.Key;
                        if (PrimaryKontoKey == -1)
                        {
                            this.BtnKontoNew_Click(null, EventArgs.Empty);
                        }
                        else
                        {
                            this.Konten.SelectedIndex = this.GetListIndexFromCallingPrimaryKey(PrimaryKontoKey);
                        }
                    }
                    FocusFirstNeededControl(PageName_PageLogoKonten);
                    break;
                case CofigIdValues.CShownPage_AktuelleEigeneDaten_EMail:
                    OkNavigatorContent.SelectedPage = PageEMailSettings;
                    FocusFirstNeededControl(PageName_PageEMailSettings);
                    break;
                default:
                    FocusFirstNeededControl(PageName_PageAllgemein);
                    break;
            }
            //Event Handling
            Stammdaten._Nachname.LostFocus += new EventHandler(CustomPluginTitle);
            Stammdaten._Firma.LostFocus += new EventHandler(CustomPluginTitle);
            Stammdaten._Anrede.TextChanged += new EventHandler(SetIsDirty);
            Stammdaten._Titel.TextChanged += new EventHandler(SetIsDirty);
            Stammdaten._Vorname.TextChanged += new EventHandler(SetIsDirty);
            Stammdaten._Nachname.TextChanged += new EventHandler(SetIsDirty);
            Stammdaten._Firma.TextChanged += new EventHandler(SetIsDirty);
            Stammdaten._Zusatz1.TextChanged += new EventHandler(SetIsDirty);
            Stammdaten._Zusatz2.TextChanged += new EventHandler(SetIsDirty);
            Stammdaten._Strasse.TextChanged += new EventHandler(SetIsDirty);
            Stammdaten._Land.TextChanged += new EventHandler(SetIsDirty);
            Stammdaten._PLZ.TextChanged += new EventHandler(SetIsDirty);
            Stammdaten._Ort.TextChanged += new EventHandler(SetIsDirty);
            UStIdNr.TextChanged += new EventHandler(SetIsDirty);
            Telefon1.TextChanged += new EventHandler(SetIsDirty);
            Telefon2.TextChanged += new EventHandler(SetIsDirty);
            Mobil.TextChanged += new EventHandler(SetIsDirty);
            Fax.TextChanged += new EventHandler(SetIsDirty);
            Www.TextChanged += new EventHandler(SetIsDirty);
            EMail.TextChanged += new EventHandler(SetIsDirty);
            EigeneAnschriftInAdr.TextChanged += new EventHandler(SetIsDirty);
            UnterschriftFloskel.TextChanged += new EventHandler(SetIsDirty);
            Fusszeile1.TextChanged += new EventHandler(SetIsDirty);
            Fusszeile2.TextChanged += new EventHandler(SetIsDirty);
            Fusszeile3.TextChanged += new EventHandler(SetIsDirty);
            Fusszeile4.TextChanged += new EventHandler(SetIsDirty);
            Logo.LogoDataChanged += new EventHandler(SetIsDirty);
            Logo.LogoDataChanged += new EventHandler(Logo_LogoDataChanged);
            ChBxStandarddaten.CheckedChanged += new EventHandler(SetIsDirty);
            ChBxStandarddaten.CheckedChanged += new EventHandler(ChBxStandarddaten_CheckedChanged);
            ChBxLogo.CheckedChanged += new EventHandler(SetIsDirty);
            ChBxLeerzeile.CheckedChanged += new EventHandler(SetIsDirty);
            ChBxFusszeilen.CheckedChanged += new EventHandler(SetIsDirty);
            EMailAnzeigeName.TextChanged += new EventHandler(SetIsDirty);
            SmtpServer.TextChanged += new EventHandler(SetIsDirty);
            SmtpPort.TextChanged += new EventHandler(SetIsDirty);
            SmtpUser.TextChanged += new EventHandler(SetIsDirty);
            SmtpPassword.TextChanged += new EventHandler(SetIsDirty);
            SmtpSSL.CheckedChanged += new EventHandler(SetIsDirty);
            PopServer.TextChanged += new EventHandler(SetIsDirty);
            PopPort.TextChanged += new EventHandler(SetIsDirty);
            PopUser.TextChanged += new EventHandler(SetIsDirty);
            PopPassword.TextChanged += new EventHandler(SetIsDirty);
            PopSSL.CheckedChanged += new EventHandler(SetIsDirty);
            // Gives the second e-mail field the info colouring.
            GUIHelpers.SetInputControlInfoStyle(EMail1, Wo5Colors.InfoBackColor, Wo5Colors.InfoForeColor, true);
            // Reset after all handlers are attached and the styling is applied, so the form opens
            // as unchanged.
            IsDirty = false;
            UpdateGUI_ChIsStandard();
            // The null-sender calls bring the logo- and default-data-dependent controls into line
            // with the loaded values, because no change event fired for them.
            Logo_LogoDataChanged(null, EventArgs.Empty);
            ChBxStandarddaten_CheckedChanged(null, EventArgs.Empty);
            // Called last, so subscribers to Shown see a form that is already fully wired.
            base.OnShown(e);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Sets the title from the loaded name and company before the user edits either field.
            CustomPluginTitle(null, EventArgs.Empty);
            // The accounts list shows the own person's accounts; its filter gives a new account
            // (BtnKontoNew_Click, CreateNewShownDataRow) the person.
            DataTable PersonTable = WorkingDataSet.Tables[0];
            Konten.DisplayMember = ColumnName_Bezeichnung;
            // The filter needs at least one person row: Rows[0] throws on an empty table. A
            // primary key of 42 gives the filter "[PersonID] = 42".
            Konten.DataSource = new BindingSource(WorkingDataSet, new TZahlungsverkehrKonto().Name)
            {
                Filter = string.Format("[PersonID] = {0}", PersonTable.Rows[0][PersonTable.PrimaryKey[0]])
            };
            // Syncs the account detail controls with the list's initial selection.
            Konten_SelectedIndexChanged(null, null);
            if (!String.IsNullOrEmpty(this.EMail.Text))    // Emailvalidierungsanstoss
                GUIHelpers.IsEmailValid(this.EMail.Text);
            this.SetInternetzugangGUI();
        }

        protected override void InitializeNavigation()
        {
            if (base.ConfigIdP == CofigIdValues.CShownPage_Grundeinstellung)
            {
                // Both branches register OK before Cancel in the button bar, with tab indices 0
                // and 1.
                InitializeNavigation(OkPanelButtonBar, new Control[] { OkButtonOK, OkButtonCancel });
                OkButtonOK.TabIndex = 0; OkButtonCancel.TabIndex = 1;
            }
            else
            {
                InitializeNavigation(OkPanelButtonBar, new Control[] { OkButtonOK, OkButtonCancel });
                OkButtonOK.TabIndex = 0; OkButtonCancel.TabIndex = 1;
            }
        }

        protected override void HandleConfigIdFsOnInitialization()
        {
            // The base handling runs first; the own-data cases then override the key it works
            // with.
            base.HandleConfigIdFsOnInitialization();
            switch (base.ConfigIdF)
            {
                case CofigIdValues.CShownPage_AktuelleEigeneDaten:
                case CofigIdValues.CShownPage_AktuelleEigeneDaten_Konten:
                case CofigIdValues.CShownPage_AktuelleEigeneDaten_EMail:
                    // All "current own data" entries ignore any passed key and always open the
                    // current own company's record.
                    CtorID = new TypedTableTypedKey<TPerson, int>((int)SettingsManager.GetSetting(SettingsManager.GlobalSetting.loggedInBenutzerKontakt_ID));
                    // Only the plain entry is rewritten to EigeneDaten. The Konten and EMail
                    // variants keep their value, because OnShown needs them to choose the start
                    // page, and PersonTypeID accepts all four.
                    if (configIdF == CofigIdValues.CShownPage_AktuelleEigeneDaten) configIdF = CofigIdValues.CShownPage_EigeneDaten;
                    break;
                default:
                    break;
            }
        }

        protected override void HandleConfigIdPsOnInitialization()
        {
            base.HandleConfigIdPsOnInitialization();
            
            // An unknown ConfigIdP (e.g. "VonSichSelbst") leaves the mode Empty: a new, empty record.
            WorkingDataSetType workMode = WorkingDataSetType.Empty;
            switch (base.ConfigIdP)
            {
                case "Bearbeiten":
                    workMode = WorkingDataSetType.Real;
                    break;

                case "Grundeinstellung":
                    workMode = WorkingDataSetType.TemplateSetup;
                    break;

                case "NeuAlsKopie":
                    workMode = WorkingDataSetType.Copy;
                    break;

                case "NeuVonTemplate":
                    workMode = WorkingDataSetType.Template;
                    break;

                default:
                    break;
            }

            // Both values are assigned before CreatedBusinessLogic is called, and CtorID has
            // already been set by HandleConfigIdFsOnInitialization.
            BLidFormat = "{0}.{1}.{5}";
            CostumBLId = "Allgemein";
            WorkingDataSet = CreatedBusinessLogic<TPerson>(CtorID, workMode, typeof(PersonEigenBCB), lateBinder1);

            //spezifische Tweaks
            if (workMode == WorkingDataSetType.Template)
            {
                // A record built from a template would otherwise keep the template's person type.
                // This call overwrites it with the own-data type, and it does not run under
                // Grundeinstellung, whose mode is TemplateSetup.
                WorkingDataSet.Tables[0].Rows[0][(new TPersonTyp_FixedChoice()).PrimaryKey] = PersonTypeID;
            }
        }

        protected override IxvoTia.OfficeKit.Data.Conditions.SqlConditionObject<bool> GetTemplateCondition(AnyTable TableType)
        {
            // The two terms always add up to Eigen_Template. Under Grundeinstellung the sum is
            // Eigen_Template + 0, and otherwise it is (Eigen_Template - 1) + 1, so templates are
            // always read from the template type.
            return new EQUAL<int>(new FULLYQUALIFIEDFIELD<int>(TableType.Name, PersonTyp_FixedChoiceID), new LITERAL<int>(PersonTypeID + (base.ConfigIdP == CofigIdValues.CShownPage_Grundeinstellung ? 0 : 1)));
        }

        protected override DataSet GetDataSet(IxvoTia.OfficeKit.Data.Conditions.SqlConditionObject<bool> Condition)
        {
            // An empty result is returned unchanged, without the type check.
            DataSet tSet = base.GetDataSet(Condition);
            //Tweaks
            TPersonTyp_FixedChoice ArtTab = new TPersonTyp_FixedChoice();
            //if we get nothing, exit
            if (tSet.Tables[0].Rows.Count == 0)
                return tSet;
            bool iRetVal = false;
            // Searches the type table's relations for the one whose child is the main table; if
            // none is found, iRetVal stays false and the method throws.
            foreach (DataRelation tmpRel in tSet.Tables[ArtTab.Name].ChildRelations)
            {
                if (tmpRel.ChildTable == tSet.Tables[0])
                {
                    int PersonArt = (int)tmpRel.ChildTable.Rows[0][ArtTab.PrimaryKey];
                    // Integer division pairs neighbouring types: (7+1)/2 and (8+1)/2 are both 4,
                    // while 6 gives 3. A record of the own-data type or of its template type is
                    // therefore accepted for the same window.
                    iRetVal = ((PersonArt + 1) / 2) == ((PersonTypeID + 1) / 2);
                    break;
                }
            }
            if (!iRetVal)
                throw new InvalidOperationException("ConfigID und DatenSatz widersprechen sich im Personentyp!");
            string bTab = (new TPersonEigenZusaetze()).Name;
            DataTable iTab = tSet.Tables[bTab];
            DataRelation iRel = iTab.ParentRelations[bTab + "_" + new TZahlungsverkehrKonto().Name];
            // After this change, deleting an account clears the account reference in the
            // additional own-data row instead of deleting that row or blocking the delete.
            iRel.ChildKeyConstraint.DeleteRule = Rule.SetNull;
            // Rows already marked as deleted in the additional-data table are restored by
            // RejectChanges before the set is handed out.
            DataRow[] iRows = iTab.Select(null, null, DataViewRowState.Deleted);
            foreach (DataRow tRow in iRows)
            {
                tRow.RejectChanges();
            }
            return tSet;

        }

        protected override DataRow GetNewMainRow(DataTable MainTable)
        {
            DataRow tRow = base.GetNewMainRow(MainTable);
            // A new row gets the window's own type: 7 for own data, 8 for the template under
            // Grundeinstellung (as a template copy gets PersonTypeID above).
            tRow[PersonTyp_FixedChoiceID] = PersonTypeID;
            return tRow;
        }

        #endregion Form Event Handler

        #region Properties
        /// <summary>
        /// Calculated on each access from the configuration. Under Grundeinstellung the value is
        /// Eigen_Template, and for the other own-data entries it is one less. Any other ConfigIdF
        /// throws, which aborts the checks and new rows that use this value.
        /// </summary>
        private int PersonTypeID
        {
            get
            {
                int ret;
                switch (base.ConfigIdF)
                {
                    case CofigIdValues.CShownPage_AktuelleEigeneDaten:
                    case CofigIdValues.CShownPage_AktuelleEigeneDaten_Konten:
                    case CofigIdValues.CShownPage_AktuelleEigeneDaten_EMail:
                    case CofigIdValues.CShownPage_EigeneDaten:
                        ret = ((base.ConfigIdP == CofigIdValues.CShownPage_Grundeinstellung ? 0 : -1)) + (int)TPersonTyp_FixedChoice.ID.Eigen_Template;
                        break;
                    default:
                        throw new InvalidOperationException("Dieser Eigenedaten-Typ wird nicht unterstützt!");
                }
                return ret;
            }
        }
        #endregion Properties

        #region Tweaks

        /// <summary>
        /// The base builds the template child tables first; this method then adjusts two of them by
        /// table name.
        /// </summary>
        protected override void MakeTemplateChildTables(DataTable Table)
        {
            base.MakeTemplateChildTables(Table);
            switch (Table.TableName)
            {
                case TableName_Person:
                    // The person row in a template is assigned to the logged-in user.
                    Table.Rows[0][FieldName_BenutzerID] = PrincipalAccess.CurrentIdentity.BenutzerID;
                    break;
                case "TZahlungsverkehrKonto":
                    // Only accounts added in this session are handled; existing rows keep their
                    // values.
                    DataRow[] iRows = Table.Select(null, null, DataViewRowState.Added);
                    if (iRows != null && iRows.Length > 0)
                    {
                        foreach (DataRow tParentRow in iRows)
                        {
                            object ParentKey = tParentRow["PersonID"];
                            // Added additional-data rows below each new account receive that
                            // account's PersonID, so both rows point to the same person.
                            foreach (DataRow tChildRow in tParentRow.GetChildRows("TPersonEigenZusaetze_TZahlungsverkehrKonto"))
                            {
                                if (tChildRow.RowState == DataRowState.Added)
                                {
                                    tChildRow["PersonID"] = ParentKey;
                                }
                            }
                        }
                    }
                    break;
                default:
                    break;
            }
        }

        #endregion Tweaks

        #region Init

        protected override void InitializeOkHeaderGroupForMaskNavigation()
        {
            // The header groups are registered in three sets, with indexes 0, 1 and 2 and in the
            // order of the general, accounts/logo and e-mail pages.
            base.InitializeOkHeaderGroupForMaskNavigation(new [] { HGrpStammdaten, HGrpZusaetze, HGrpBriefAuftrag }, 0);
            base.InitializeOkHeaderGroupForMaskNavigation(new[] { HGrpKonten, HGrpLogo }, 1);
            base.InitializeOkHeaderGroupForMaskNavigation(new[] { HGrpEMailSMTP, HGrpEMailPOP3 }, 2);
        }

        /// <summary>
        /// Gives the description labels one colour. The check boxes are coloured through their
        /// Krypton text state, not through ForeColor.
        /// </summary>
        private void SetLableForeColors()
        {
            UStIdLbl.ForeColor = Wo5Colors.DescriptionLableForeColor;
            Telefon1Lbl.ForeColor = Wo5Colors.DescriptionLableForeColor;
            Telefon2Lbl.ForeColor = Wo5Colors.DescriptionLableForeColor;
            MobilLbl.ForeColor = Wo5Colors.DescriptionLableForeColor;
            FaxLbl.ForeColor = Wo5Colors.DescriptionLableForeColor;
            EMailLbl.ForeColor = Wo5Colors.DescriptionLableForeColor;
            WwwLbl.ForeColor = Wo5Colors.DescriptionLableForeColor;
            EigeneAnschriftInAdrLbl.ForeColor = Wo5Colors.DescriptionLableForeColor;
            UnterschriftFloskelLbl.ForeColor = Wo5Colors.DescriptionLableForeColor;
            Fusszeile1Lbl.ForeColor = Wo5Colors.DescriptionLableForeColor;
            Fusszeile2Lbl.ForeColor = Wo5Colors.DescriptionLableForeColor;
            Fusszeile3Lbl.ForeColor = Wo5Colors.DescriptionLableForeColor;
            Fusszeile4Lbl.ForeColor = Wo5Colors.DescriptionLableForeColor;
            KontenBeschreibungLbl.ForeColor = Wo5Colors.DescriptionLableForeColor;
            Logo_DPILbl.ForeColor = Wo5Colors.DescriptionLableForeColor;
            Logo_DruckBreiteLbl.ForeColor = Wo5Colors.DescriptionLableForeColor;
            Logo_DruckHoeheLbl.ForeColor = Wo5Colors.DescriptionLableForeColor;
            LblEMailAnzeigeName.ForeColor = Wo5Colors.DescriptionLableForeColor;
            EMailLbl1.ForeColor = Wo5Colors.DescriptionLableForeColor;
            SmtpServerLbl.ForeColor = Wo5Colors.DescriptionLableForeColor;
            SmtpPortLbl.ForeColor = Wo5Colors.DescriptionLableForeColor;
            SmtpUserLbl.ForeColor = Wo5Colors.DescriptionLableForeColor;
            SmtpPasswordLbl.ForeColor = Wo5Colors.DescriptionLableForeColor;
            SmtpSSL.StateCommon.ShortText.Color1 = Wo5Colors.DescriptionLableForeColor;
            PopBeforeSmtp.StateCommon.ShortText.Color1 = Wo5Colors.DescriptionLableForeColor;
            PopServerLbl.ForeColor = Wo5Colors.DescriptionLableForeColor;
            PopPortLbl.ForeColor = Wo5Colors.DescriptionLableForeColor;
            PopUserLbl.ForeColor = Wo5Colors.DescriptionLableForeColor;
            PopPasswordLbl.ForeColor = Wo5Colors.DescriptionLableForeColor;
            PopSSL.StateCommon.ShortText.Color1 = Wo5Colors.DescriptionLableForeColor;
        }

        private void OkNavigatorContent_SelectedPageChanged(object sender, EventArgs e)
        {
            // The sender must be the navigator and the selected page a Control; the page Name
            // chooses the control to focus.
            FocusFirstNeededControl(((sender as OKNavigator).SelectedPage as Control).Name);
        }

        /// <summary>
        /// Focuses the first input on the named page only if that control can take focus. Unknown
        /// page names do nothing.
        /// </summary>
        private void FocusFirstNeededControl(string PageName)
        {
            Control FocusControl = null;
            switch (PageName)
            {
                case PageName_PageAllgemein:
                    if (Stammdaten.CanFocus)
                        Stammdaten.Focus();
                    break;
                case PageName_PageLogoKonten:
                    if (Konten.CanFocus)
                        Konten.Focus();
                    break;
                case PageName_PageEMailSettings:
                    if (EMailAnzeigeName.CanFocus)
                        FocusControl = GUIHelpers.TabControlTranslator(EMailAnzeigeName);
                    break;
                default:
                    break;
            }
            if (FocusControl != null)
                FocusControl.Focus();
        }
        #endregion
    }
}
