/*
 * Works out which cash book the window shows, builds its data set and prints it.
 * HandleConfigIdFsOnInitialization runs first: it sets the start date, the opening balance, the
 * flag newRequestedKassenbuch and the mode Local_ConfigIdP. HandleConfigIdPsOnInitialization then
 * maps that mode to a working data set type and loads the set. Overridden hooks shape the set:
 * they pick the template row, add computed columns and a tax summary table, seed a new main row
 * and take the book lock. KassenBuchTypeID, derived from ConfigIdF and Local_ConfigIdP, ties all
 * of these together through odd book type IDs and even template type IDs.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.SqlTypes;
using System.Linq;
using System.Windows.Forms;

using IxvoTia.OfficeKit;
using IxvoTia.OfficeKit.GUIBase.BaseForms;
using IxvoTia.OfficeKit.Data;
using IxvoTia.OfficeKit.Data.Conditions;
using IxvoTia.OfficeKit.Data.Conditions.Compare;
using IxvoTia.OfficeKit.Data.Conditions.Objects;
using IxvoTia.OfficeKit.DataBase;
using IxvoTia.OfficeKit.DataBase.DataTableTyping;
using IxvoTia.OfficeKit.Krypton.Toolkit;
using IxvoTia.OfficeKit.Shared;
using IxvoTia.OfficeKit.Logon;
using IxvoTia.OfficeKit.Plugin;
using IxvoTia.OfficeKit.Printing;
using IxvoTia.Wo5.Constants;
using IxvoTia.Wo5.GUITools;
using IxvoTia.OfficeKit.Remoting;



namespace IxvoTia.Wo5.Buchhaltung
{
    public sealed partial class KassenbuchDiskret : Wo5MaskOnlyInputWindow
    {
        /// <summary>
        /// Fills fields that later steps read. dNewStartDate and lastBestandEnde seed the template
        /// main row in MakeTemplateChildTables, newRequestedKassenbuch decides whether that seeding
        /// happens, and Local_ConfigIdP picks the data set type in
        /// HandleConfigIdPsOnInitialization.
        /// </summary>
        protected override void HandleConfigIdFsOnInitialization()
        {
            base.HandleConfigIdFsOnInitialization();

            // A zero offset from the first of the month yields that first day itself; it is used
            // only where no start date was given.
            DateOffset dFirstOfMonth = new DateOffset(TimeSpan.Zero, DateOffset.OffsetStartPoint.FirstOfMonth);

            // This branch is taken for the menu call "Aktuell" and also whenever a start date is
            // already set, whatever ConfigIdF holds.
            if (ConfigIdF == "Aktuell" || (dNewStartDate != DateTime.MinValue)) 
            { // Das ist aktuelles Kassenbuch per Menü gerufen bzw. per Tagging des KB-Datums
                DataRow DR_KassenBuchTyp;

                // 1. ==> Existenz des Kassenbuchs für die lastKass Person für das Monat prüfen und ggf anlegen ansonsten nur öffnen:
                KassenBuchHelpers AktKassHelp = new KassenBuchHelpers();

                if (dNewStartDate == DateTime.MinValue)
                { // 2011-07-31 wenn noch nicht bestimmt (kann schon durch tagging vorhanden sein, dann bereits bestimmt)
                    dNewStartDate = dFirstOfMonth.GetResultDateTime();
                }
                // monthDiff is the signed month distance from today to the start date. Example:
                // start in March of last year, today in January gives numyear = 1 and monthDiff =
                // 3 - 1 - 12 = -10; a start in the current month gives 0.
                int numyear = DateTime.Now.Year - dNewStartDate.Year;
                int monthDiff = dNewStartDate.Month - DateTime.Today.Month - 12 * numyear;       // (Monat) der anstehenden Kassenbücher
                // Asks for the normal book type at that month offset, for the person passed to the
                // constructor or for no person. The returned flag and row decide below whether an
                // existing book is edited or a new one is built.
                Boolean NewBook = AktKassHelp.GetKassenbuchInfo(out DR_KassenBuchTyp, (int)TKassenBuchTyp_FixedChoice.ID.Normal, (DbManager)ObjectBag.DataBaseManager, monthDiff, CtorPersonEigenID != null ? CtorPersonEigenID.TypedKey : (Nullable<int>)null);

                if (DR_KassenBuchTyp != null)
                {
                    // When the helper returns true, the row's ID becomes CtorID and the window
                    // opens that book for editing.
                    if (NewBook)
                    {
                        int kassBuchID = (int)DR_KassenBuchTyp[FieldName_KassenBuchID];
                        CtorID = TableKeyCreator.CreateTypedTableKey(typeof(TKassenBuch), kassBuchID) as TypedTableTypedKey<TKassenBuch, int>; 
                        Local_ConfigIdP = "Bearbeiten";
                    }
                    else
                    {
                        // Otherwise the row's closing balance becomes the opening balance of a new
                        // book made from the template.
                        lastBestandEnde = IDH.GetDecimal(FieldName_BestandEnde, DR_KassenBuchTyp);
                        newRequestedKassenbuch = true;
                        Local_ConfigIdP = "NeuVonTemplate";
                    }
                }
                else
                { // wenn noch kein Buch => muss der lastBestand 0 sein und es ist aber nur "Debugging-Fall":
                    // MakeTemplateChildTables writes this zero into the opening balance of the new
                    // book.
                    lastBestandEnde = 0M;
                    newRequestedKassenbuch = true;
                    Local_ConfigIdP = "NeuVonTemplate";
                }

                // From here the config counts as "Normal"; KassenBuchTypeID gives "Normal" and
                // "Aktuell" the same IDs, so the normal book type stays in use.
                configIdF = "Normal";
                CallFromAktuell = true; // com/ext. Print mtls.Menübuttons bekannt geben
            }
            else if (ConfigIdF == "Zusatz")
            {
                // The additional book hides the start date label and the counting protocol button.
                LblDatumStart.Visible = false;
                BtnZaehlprotokoll.Visible = false;
                // Only the copy and template modes mark a new book here. No opening balance is set
                // in this branch, so lastBestandEnde keeps its current value.
                switch (Local_ConfigIdP)
                {
                    case "NeuAlsKopie":
                    case "NeuVonTemplate":
                        if (this.dNewStartDate == DateTime.MinValue)
                        { // 2011-07-31 wenn noch nicht bestimmt (kann schon durch tagging vorhanden sein, dann bereits bestimmt)
                            this.dNewStartDate = dFirstOfMonth.GetResultDateTime();
                        }

                        newRequestedKassenbuch = true;
                        break;
                }
            }
        }

        /// <summary>
        /// KassenbuchTypeID richtet sich immer nach "unsichtbarer" ConfigIDF! d.h. beim Zusatzkassenbuch (sichtbar) ist ConfigIDF nun Normal (=2)!!
        /// Problem hierbei wäre, dass die KBTyp-Id defaulted ist daher hier korrigieren..
        /// </summary>
        protected override void HandleConfigIdPsOnInitialization()
        {
            base.HandleConfigIdPsOnInitialization();

            // Modes missing from the switch load an Empty working set, just like "VonSichSelbst".
            WorkingDataSetType WorkingDSType = WorkingDataSetType.Empty;
            switch (Local_ConfigIdP)
            {
                case "NeuAlsKopie":
                    WorkingDSType = WorkingDataSetType.Copy;
                    break;
                case "NeuVonTemplate":
                    WorkingDSType = WorkingDataSetType.Template;
                    break;
                case "Print":
                case "PrintAsPDF":
                case "PrintAsEXCEL":
                case "Bearbeiten":
                    WorkingDSType = WorkingDataSetType.Real;
                    break;
                // In this mode only the single defaults row is edited: adding rows is switched
                // off, and the info text says that this row prefills new rows.
                case "Grundeinstellung":
                    WorkingDSType = WorkingDataSetType.TemplateSetup;
                    ((DataGridView)DGVPositionen).AllowUserToAddRows = false;
                    IsGrundeinstellungen = true;
                    DGVPositionen.InfoGrid = string.Format("Voreinstellungen für neue Datenzeilen im:{0}- {1} -{0}{0}Die Einstellungen, die Sie in dieser Tabellenzeile vornehmen werden{0}bei jeder neuen Zeile {2} {1} als Voreinstellung verwendet."
                        , Environment.NewLine, "Kassenbuch", "im"
                    );
                    break;
                case "VonSichSelbst":
                    WorkingDSType = WorkingDataSetType.Empty;
                    break;
            }

            BLidFormat = "{0}.{1}.{5}";
            CostumBLId = "Allgemein";
            // Builds the working data set for CtorID in the chosen mode. The history setup and the
            // direct store below both work on the set this returns.
            WorkingDataSet = CreatedBusinessLogic<TKassenBuch>((TypedTableKey<TKassenBuch>)CtorID, WorkingDSType, typeof(OfficeKit.Business.BusinessObjects.BusinessClassBase), lateBinder1);

            AttachDetailHistory();

            // A template is loaded by the even template type ID (see GetTemplateCondition), so its
            // main row is set back to the book's own ID. For example, a normal book's row gets 1
            // instead of 2.
            if (WorkingDSType == WorkingDataSetType.Template)
            {
                WorkingDataSet.Tables[0].Rows[0][new TKassenBuchTyp_FixedChoice().PrimaryKey] = this.KassenBuchTypeID;
            }

            // Runs after the type ID correction, so a new book is stored with its own type ID and
            // not the template's.
            DirectlyStoreNewlyCreatedKassenbuch();
        }

        /// <summary>
        /// Sets up history filtering and edit counting on the detail table and computes their
        /// values. The out fields are kept so that DirectlyStoreNewlyCreatedKassenbuch can
        /// recompute them after a store. Both Create calls assign Rel_DetailHistorie, and the
        /// second value is the one kept.
        /// </summary>
        private void AttachDetailHistory()
        {
            // Details DT refeerenzieren (hängen an Kassenbuch hängen nur in Template, aus user-akzeptierter Static-Memory ladenbuch müssen wir bei newstyle extra holen)
            DataTable DT = WorkingDataSet.Tables["TKassenBuchDetail"];

            KassenbuchDetailHelper.CreateHistoryFilterFramework(DT, out Rel_DetailHistorie, out KBDID_calcInit, out KBD_iscurr);
            KassenbuchDetailHelper.CreateEditCountingFramework(DT, out Rel_DetailHistorie, out KBD_numEditsAll);
            KassenbuchDetailHelper.CalculateHistoryColumns(DT, KBDID_calcInit, KBD_iscurr, KBD_numEditsAll);
        }
        /// <summary>
        /// Selects the template by type ID: KassenBuchTypeID plus one outside Grundeinstellung,
        /// plus zero inside it. Example: a normal book gives 1 + 1 = 2, its Grundeinstellung gives
        /// 2 + 0 = 2, and an additional book gives 3 + 1 = 4. Editing defaults and creating from
        /// the template therefore read the same row.
        /// </summary>
        protected override SqlConditionObject<bool> GetTemplateCondition(AnyTable TableType)
        {
            return
                new EQUAL<int>(new FULLYQUALIFIEDFIELD<int>(TableType.Name, FieldName_KassenBuchTyp_FixedChoiceID)
                , new LITERAL<int>(this.KassenBuchTypeID + ((Local_ConfigIdP == "Grundeinstellung") ? 0 : 1)))
            ;
        }
        /// <summary>
        /// Returns a new array of the computed column names that GetDataSet added to the detail
        /// table.
        /// </summary>
        internal string[] GetAddedColumnNames() { return AddedColumnNames.ToArray(); }


        /// <summary>
        /// Extends the base set in this order: checks the book type, maps the detail columns, adds
        /// computed columns to the detail and main tables, adds the tax summary table with its
        /// relation, and hooks the grid's CellLeave. It throws InvalidOperationException when a
        /// loaded main row belongs to another book family.
        /// </summary>
        protected override DataSet GetDataSet(SqlConditionObject<bool> Condition)
        {
            DataSet DS = base.GetDataSet(Condition);

            TKassenBuchTyp_FixedChoice T_KassenbuchTyp = new TKassenBuchTyp_FixedChoice();

            // An empty main table (no template book yet: the user goes on with a new book without
            // it) gets the added columns, relations and the CellLeave handler all the same; only a
            // loaded row is checked against the book type.
            {
                // Grundeinstellungs-dialog bei 25 7 2011 eigentlich einfach von der übergebenen condition ableiten 
                // statt die "exakten" condition ==> wird bei bei deren Ausdruck (WDS_Adjust) nachgearbeitet auf  KassenbuchTypeID
                bool sameTypeID = DS.Tables[0].Rows.Count == 0;
                // Only the relation from the type table to the main table is checked, and only
                // against the first main row. If the main table has rows but no such relation
                // exists, sameTypeID stays false and the exception below is thrown.
                foreach (DataRelation lz in DS.Tables[T_KassenbuchTyp.Name].ChildRelations)
                {
                    if (lz.ChildTable == DS.Tables[0] && !sameTypeID)
                    {
                        // IDs are paired by (id + 1) / 2 in integer division, so 1 and 2 give 1,
                        // and 3 and 4 give 2. A normal book (1) accepts a row of type 1 or type 2,
                        // but a row of type 4 gives 5 / 2 = 2 and fails.
                        int ChildID = (int)lz.ChildTable.Rows[0][T_KassenbuchTyp.PrimaryKey];

                        // ungenaue prüfung sind keine Grundeinstellungen
                        sameTypeID = ((ChildID + 1) / 2 == (this.KassenBuchTypeID + 1) / 2);
                        break;
                    }
                }

                if (!sameTypeID)
                {
                    throw new InvalidOperationException("ConfigID und DatenSatz widersprechen sich im KassenBuchtyp!");
                }

                // ColumnDictionary in Datas weil noch beide Tables vorhanden sind.
                // DataTables erzeugen:
                DataTable KassenbuchdetailTable = DS.Tables["TKassenBuchDetail"];
                // Resolves the detail columns by their logical names and keeps them in fields of
                // the window.
                DataColumnParser.ColumnMappingDictionary MappingDict = DataColumnParser.GetMappingDictionary(KassenbuchdetailTable);

                // DataColumns erzeugen:
                ColEin = MappingDict["Einnahme"];
                ColAus = MappingDict["Ausgabe"];
                ColMWSt = MappingDict["MWSt"];
                ColBezeichnung = MappingDict["Beschreibung"];
                ColKonto = MappingDict["Konto"];
                Col_Datum = MappingDict[FieldName_Datum];

                // Adds computed decimal columns to the loaded detail table and records their names
                // in AddedColumnNames, which GetAddedColumnNames returns.
                ColMWStEin = KassenbuchdetailTable.Columns.Add(ColName_MWStEinnahme, typeof(decimal));
                ColMWStAus = KassenbuchdetailTable.Columns.Add(ColName_MWStAusgabe, typeof(decimal));
                KassenbuchdetailTable.Columns.Add(ColName_Bestandsänderung, typeof(decimal));
                KassenbuchdetailTable.Columns.Add(ColName_AktuellerBestand, typeof(decimal));
                AddedColumnNames.AddRange(new string[] { ColName_MWStEinnahme, ColName_MWStAusgabe, ColName_AktuellerBestand, ColName_Bestandsänderung });

                DataTable KassenbuchTable = DS.Tables[TableName_Kassenbuch];

                // Adds main table columns for the current total balance and for the income,
                // expense and tax sums.
                KassenbuchTable.Columns.Add("Aktueller Gesamtbestand", typeof(decimal));
                KassenbuchTable.Columns.Add("Sum Einnahme", typeof(decimal));
                KassenbuchTable.Columns.Add("Sum Ausgabe", typeof(decimal));
                KassenbuchTable.Columns.Add("Sum MWSt Einnahme", typeof(decimal));
                KassenbuchTable.Columns.Add("Sum MWSt Ausgabe", typeof(decimal));

                // Enthält die Mittelwertsteuern aufgrundiert nach Einnehmen und ausgaben...
                TMWStGroups = new DataTable("MWST Summen");

                // The summary table's columns are a generated key, the book ID, the tax rate, and
                // part sums of income, expense and their tax.
                TMWSt_Col_MWStGroupsID = new DataColumn("MWStGroupsID", typeof(int));
                TMWSt_Col_KassenBuchID = new DataColumn(FieldName_KassenBuchID, typeof(int));
                TMWSt_Col_MWSt = new DataColumn("MWSt", typeof(decimal));
                TMWSt_Col_TeilSumEinnahme = new DataColumn("TeilSum Einnahme", typeof(decimal));
                TMWSt_Col_TeilSumMWStEinnahme = new DataColumn("TeilSum MWSt Einnahme", typeof(decimal));
                TMWSt_Col_TeilSumAusgabe = new DataColumn("TeilSum Ausgabe", typeof(decimal));
                TMWSt_Col_TeilSumMWStAusgabe = new DataColumn("TeilSum MWSt Ausgabe", typeof(decimal));

                // With AutoIncrement, each summary row gets its key without the caller setting
                // one; this column is the primary key below.
                TMWSt_Col_MWStGroupsID.AutoIncrement = true;

                TMWStGroups.Columns.AddRange(
                    new DataColumn[] {
                        TMWSt_Col_MWStGroupsID, TMWSt_Col_KassenBuchID, TMWSt_Col_MWSt
                            , TMWSt_Col_TeilSumEinnahme, TMWSt_Col_TeilSumMWStEinnahme, TMWSt_Col_TeilSumAusgabe, TMWSt_Col_TeilSumMWStAusgabe 
                    }
                );

                TMWStGroups.PrimaryKey = new DataColumn[] { TMWSt_Col_MWStGroupsID };

                KassenbuchTable.DataSet.Tables.Add(TMWStGroups);
                // Links summary rows to the book through the main table's first primary key
                // column. Without a primary key, PrimaryKey[0] throws.
                KassenbuchTable.ChildRelations.Add(new DataRelation("TKassenBuch_TMWStGroups", KassenbuchTable.PrimaryKey[0], TMWSt_Col_KassenBuchID));


                // Built from the whole set, which now includes the summary table.
                PersonEigenFremd = new PrintJobPersonEigenFremdHandling(DS);

                // DO NOT FORGET to remove HANDLERS, AS THERE ARE UNBOUND WINFORMS!
                if (Col_Datum != null) // alt: Exception falls ungesetzt.
                { 
                    ((DataGridView)DGVPositionen).CellLeave += new DataGridViewCellEventHandler(DGVPositionen_CellLeave);
                }

                return DS;
            }
        }

        /// <summary>
        /// A new main row gets the template type ID, KassenBuchTypeID + 1, or + 0 in
        /// Grundeinstellung, matching GetTemplateCondition. For a normal book that is 2.
        /// </summary>
        protected sealed override DataRow GetNewMainRow(DataTable MainTable)
        {
            DataRow NewMainRow = base.GetNewMainRow(MainTable);

            NewMainRow[FieldName_KassenBuchTyp_FixedChoiceID] = KassenBuchTypeID + ((Local_ConfigIdP == "Grundeinstellung") ? 0 : 1);
            return NewMainRow;
        }

        /// <summary>
        /// Fills the first row of the main table for a new book only. For any other load, only the
        /// base work is done.
        /// </summary>
        protected sealed override void MakeTemplateChildTables(DataTable Table)
        {
            // Basismethode erzeugt übergeordnete Tabelle ohne Beziehung:
            base.MakeTemplateChildTables(Table);

            if (newRequestedKassenbuch == false)
            {
                return;
            }

            if (Table.TableName == TableName_Kassenbuch)
            {
                // The settings supply the currency, and also the owner when no person was passed
                // to the constructor.
                SettingsManager.SettingsDictionaryContainer U_Settings = SettingsManager.GetSettings();
                // in Template eintragen
                Table.Rows[0][FieldName_BenutzerID] = PrincipalAccess.CurrentIdentity.BenutzerID; // Der Benutzer der an der Tabelle gearbeitet hat, muss änderbar bleiben. Benötigt.
                Table.Rows[0][FieldName_PersonID] = this.CtorPersonEigenID == null ? (int)U_Settings[SettingsManager.GlobalSetting.LocalePerson] : CtorPersonEigenID.TypedKey; // der Kassenbucheigner
                Table.Rows[0]["PersonEigenHistorieID"] = DBNull.Value;   // Wenn die Buchung vor der History stattfand, dann null
                Table.Rows[0][FieldName_Waehrung_FixedChoiceID] = (int)U_Settings[SettingsManager.GlobalSetting.LocaleCurrency];
                // These come from HandleConfigIdFsOnInitialization: the month start, and the
                // previous book's closing balance (0 when no book was found).
                Table.Rows[0][FieldName_DatumStart] = dNewStartDate;
                Table.Rows[0][FieldName_BestandAnfang] = lastBestandEnde;
            }
        }

        /// <summary>
        /// Resets the template type ID as HandleConfigIdPsOnInitialization does, then creates the
        /// lock helper KBSH and may ask for write access.
        /// </summary>
        protected sealed override System.Data.DataSet PostAdjustWorkingDataSet(WorkingDataSetType DSType, DataSet WorkingSet, SqlConditionObject<bool> Condition)
        {
            // Änderung des KassenbuchTypen (Statt es Grundeinstellung ist, wird hier jetzt nur auf Kassenbuch direkt geändert:
            // evtl. kann man "Grundeinstellung" auch nur zum LoadingHint ==> in der Datenbank
            switch (DSType)
            {
                case WorkingDataSetType.Template:
                    WorkingSet.Tables[0].Rows[0][new TKassenBuchTyp_FixedChoice().PrimaryKey] = this.KassenBuchTypeID;
                    break;
                default:
                    break;
            }

            // Kassenbuchsperre:
            this.KBSH = new KassenBuchSperrHelper(WorkingSet);

            // Write access is requested only in a non-remote instance, when the book is not read
            // only and the user holds the Modify right in the INTERNET scope.
            if (!IsRemote && // im Client muss die Sperre auf der mtls. erst mal aufgesetzt werden..
                !KBSH.IsKassenbuchReadOnly &&
                UserAccessRights.HasUserRight(UserAccessRights.StandardScopes.INTERNET, UserAccessRights.Right.Modify)
            )
            {
                KBSH.RequestWriteAccess();
            }

            return WorkingSet;
        }

        /// <summary>
        /// Stores a freshly created book right away. It is skipped for additional books and
        /// whenever the main row is not in the Added state. If the store fails, the set is dropped
        /// and the window closes with DialogResult.Abort.
        /// </summary>
        protected void DirectlyStoreNewlyCreatedKassenbuch()
        {
            if (ConfigIdF == "Zusatz") return;

            IDisposable TempWorkingSetContainer = null;

            if (WorkingDataSet.Tables[0].Rows[0].RowState == DataRowState.Added)
            {
                IsNewlyCreatedKassenbuch = true;

                // DBNull.ToString() also returns an empty string, so a null remark gets the
                // default text as well.
                if (WorkingDataSet.Tables[0].Rows[0][FieldName_Bemerkung].ToString() == string.Empty)
                {
                    this.WorkingDataSet.Tables[0].Rows[0][FieldName_Bemerkung] = string.Format("Erzeugt am {0}.", DateTime.Today.ToShortDateString());
                }

                // The container returned here is disposed in finally, so the update runs between
                // the removal and that disposal.
                TempWorkingSetContainer = RemoveDetailHistorie4Save();

                try
                {
                    // Marks the update as running; finally resets it whatever the result.
                    WorkingDataSet_IsInsideUpdate = true;
                    if (!WorkingDataSet_RefreshService.UpdateDataSet(WorkingDataSet))
                    {
                        WorkingDataSet = null;
                        MessageBox.Show("Das Erstellen eines neuen Kassenbuches ist fehlgeschlagen. Bitte versuchen Sie es erneut!", "Kassenbuch", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        DialogResult = DialogResult.Abort;
                        Close();
                    }
                    else
                    {
                        // After a successful insert the row counts as unchanged, so the next save
                        // does not insert it a second time. The detail rows the refresh of the insert
                        // brought get their history columns, as after a save.
                        WorkingDataSet.AcceptChanges();
                        KassenbuchDetailHelper.CalculateHistoryColumns(WorkingDataSet.Tables["TKassenBuchDetail"], KBDID_calcInit, KBD_iscurr, KBD_numEditsAll);
                    }
                }
                finally  // Auch bei Ausnahme wiederherstellen
                {
                    WorkingDataSet_IsInsideUpdate = false;
                    if (TempWorkingSetContainer != null) TempWorkingSetContainer.Dispose();
                }
            }
        }

        /// <summary>
        /// Normal and Aktuell map to 1, or 2 in Grundeinstellung; Zusatz maps to 3, or 4 in
        /// Grundeinstellung. Any other ConfigIdF throws InvalidOperationException, including when
        /// this is read from GetTemplateCondition, GetNewMainRow or GetDataSet.
        /// </summary>
        private int KassenBuchTypeID
        {
            get
            {
                switch (ConfigIdF)
                {
                    case "Normal":
                    case "Aktuell":
                        switch (Local_ConfigIdP)
                        {
                            case "Grundeinstellung":
                                return 0 + 2;
                            default:
                                return -1 + 2;
                        }
                    case "Zusatz":
                        switch (Local_ConfigIdP)
                        {
                            case "Grundeinstellung":
                                return 0 + 4;
                            default:
                                return -1 + 4;
                        }
                    default:
                        throw new InvalidOperationException("Dieser Kassenbuch-Typ wird nicht unterstützt!");
                }
            }
        }

        private void FocusFirstNeededControl(string PageName)
        {
            Control CC2Focus = null;
            // The current book focuses the position grid; other books focus Beschreibung through
            // GUIHelpers.TabControlTranslator.
            if (CallFromAktuell)
            {
                if (((Control)DGVPositionen).CanFocus)
                {
                    CC2Focus = DGVPositionen;
                }

                if (CC2Focus != null)
                {
                    CC2Focus.Focus();

                    // wenn requestedKassenbuch nützt das auch nichts der positionenfocus (-1) wird nach Setzen des
                    //CC2.Focus() kassiert

                    int rowIndex = DGVPositionen.NewRowIndex;
                    // Gives the first visible column, or -1 when there is none, so the guard below
                    // skips setting a cell.
                    int colIndex = DGVPositionen.Columns.GetFirstColumn(DataGridViewElementStates.Visible)?.Index ?? -1;
                    // The new row's first cell is selected only for an existing book; a new book
                    // keeps just the grid focus.
                    if (!newRequestedKassenbuch && rowIndex >= 0 && colIndex >= 0)
                     DGVPositionen.CurrentCell =  DGVPositionen[colIndex, rowIndex]; // Einzelzellen-Kombi ist "immer" enabled!
                }

            }
            else
            {
                if (Beschreibung.CanFocus)
                {
                    CC2Focus = GUIHelpers.TabControlTranslator(Beschreibung); 
                }

                if (CC2Focus != null)
                {
                    CC2Focus.Focus();
                }
            }
        }

        protected override KitPrintJobResult InvokeRemotePrinting(bool performPrint = true)
        {
            // The load logic runs before printing. After that, the mode picks the target, and
            // unknown modes print to the active printer.
            OnLoad(EventArgs.Empty); // GridGesamt-Refresh nicht machen wollen, wenn vom clicklog zur Anwendung.. zum Drucken kommt

            PrintJob.Targets PrintTarget;
            switch (Local_ConfigIdP)
            {
                case "Print":
                    PrintTarget = PrintJob.Targets.SynchronizedPrinter;
                    break;
                case "PrintAsPDF":
                    PrintTarget = PrintJob.Targets.PdfDocument;
                    break;
                case "PrintAsEXCEL":
                    PrintTarget = PrintJob.Targets.Excel;
                    break;
                default: // Local_ConfigIdP für Normal
                    PrintTarget = PrintJob.Targets.ActivePrinter;
                    break;
            }

            // Always prints only the mask, under the name ConfigIdF.
            return Print(base.PrintOwner, // StammForm im lokalen Print-Subsystem nicht wichtig
                ConfigIdF // NORMAL, Zusatz, KontoAnl usw
                , PrintTarget
                , PrintJob.Types.OnlyMask
                , performPrint);
        }

        private void OkButtonPrintSplit_GotFocus(object sender, EventArgs e)
        {
            // The print split button's menu items are rebuilt each time it gets focus.
            CreatePrintContextMenuItems();
        }

        // base class abstract method impl:
        protected override void CmdPrint_Execute(object sender, System.EventArgs e)
        {
            // A clicked context menu item supplies the mode through its Tag, which is cast
            // directly to CallType_PrintSend. Any other sender keeps the default mode.
            Wo5MainWindow.CallType_PrintSend PrintMode = Wo5MainWindow.CallType_PrintSend.OnlyMaskToActivePrinter;
            if (sender is KryptonContextMenuItem)
            {
                PrintMode = (Wo5MainWindow.CallType_PrintSend)(((KryptonContextMenuItem)sender).Tag);
            }

            // The positions are sorted before every print.
            BtnSortierung_Click(null, EventArgs.Empty); // Umsortieren vor Druck (nur bei Kassenbuch)kein Mousebutton gefüllt (Fehler), 2008-10-7 v2: Abstraktion des Methoden eventhandlers..

            switch (PrintMode)
            {
                // The default mode prints to the synchronized printer, not to ActivePrinter as in
                // InvokeRemotePrinting.
                case Wo5MainWindow.CallType_PrintSend.OnlyMaskToActivePrinter:
                    Print(PrintOwner, ConfigIdF, PrintJob.Targets.SynchronizedPrinter, PrintJob.Types.OnlyMask, true);
                    break;
                case Wo5MainWindow.CallType_PrintSend.OnlyMaskToPDF:
                    Print(PrintOwner, ConfigIdF, PrintJob.Targets.PdfDocument, PrintJob.Types.OnlyMask, true);
                    break;
                case Wo5MainWindow.CallType_PrintSend.OnlyMaskToExcel:
                    Print(PrintOwner, ConfigIdF, PrintJob.Targets.Excel, PrintJob.Types.OnlyMask, true);
                    break;
                default:
                    MessageBox.Show("Dieser Drucktyp wird nicht unterstützt.");
                    break;
            }
        }


        protected override KitPrintJobResult Print(string PrintOwner, string DisplayName)
        {
            // Only forwards to the base class.
            return base.Print(PrintOwner, DisplayName);
        }

        /// <summary>
        /// Adds the owner data of the book's person to the print job and then prints. For any
        /// target other than the report engine, the book must be saved first; if that fails, the
        /// user is warned and CanceledBySystem is returned.
        /// </summary>
        protected override KitPrintJobResult PerformPrintJob(IPrintAdapter PA, PrintJob PJ, DataSet Data)
        {
            DataTable KBTab = this.WorkingDataSet.Tables[0];
            DataRow row = KBTab.Rows[0];
            // The direct cast needs PersonID to be set; for new books MakeTemplateChildTables sets
            // it.
            int P_PersonID = (int)row[FieldName_PersonID];
            // The "as int?" conversion yields null for DBNull, so a book without a history ID
            // passes null.
            int? P_EigentümerHistoryID = (row["PersonEigenHistorieID"] as int?);

            OfficeKit.Shared.PrintJobPersonEigenFremdHandling.AddEigenDatenDic2PrintJob(P_PersonID, P_EigentümerHistoryID, PJ, PersistedGlobalSettings.Settings);

            KitPrintJobResult Result = KitPrintJobResult.CanceledBySystem;
            if (PJ.OutputTarget == PrintJob.Targets.ReportEngine || SaveWorkingDataSet4Printing())
            {
                Result = base.PerformPrintJob(PA, PJ, Data);
            }
            else
            {
                MessageBox.Show("Der Kassenbuch-Druck konnte nicht ausgeführt werden, da das KassenBuch Änderungen enthält, die derzeit nicht gespeichert werden können.", "Kassenbuch - Druck", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }

            return Result;
        }
    }
}
