/*
 * Closes and saves the form for the user's own data and edits its bank accounts, which are held in
 * WorkingDataSet. When the form closes, OnValidateOnExit checks the required entries or asks
 * before discarding changes. OnSaveOnExit then writes the dataset through SaveDataImp, clears
 * payment records that point at removed accounts, and reports the selected account key and the
 * person key through callbacks. SaveDataImp stamps TouchDate, writes through
 * WorkingDataSet_RefreshService and, for records created as a copy or from a template, inserts
 * default number ranges. The account handlers move values between a PersonEigenKontoIntern dialog
 * and an account row plus at most one child row of DataRelation_KontoZusaetze. They set IsDirty
 * and KontoDeleted, which the save path reads later.
 */
using System;
using System.Data;
using System.Text;
using System.Windows.Forms;


using IxvoTia.OfficeKit.Shared;
using IxvoTia.OfficeKit.Data;
using IxvoTia.OfficeKit.GUIBase;
using IxvoTia.OfficeKit.Plugin;
using IxvoTia.OfficeKit.GUIBase.BaseForms;
using IxvoTia.OfficeKit.Plugin.Communication;
using IxvoTia.OfficeKit.DataBase;
using IxvoTia.OfficeKit.DataBase.DataTableTyping;
using IxvoTia.OfficeKit;
using static IxvoTia.OfficeKit.UserAccessRights;

using IxvoTia.Wo5.GUITools;
using IxvoTia.Wo5.Constants;

namespace IxvoTia.Wo5.Personen
{
    [MenuListedPluginExt("KIT", "PersonEigen", "Bearbeiten+AktuelleEigeneDaten", "Eigene Daten", "bearbeiten", "Bearbeiten Sie ihre aktuellen eigenen Daten.", "#00A169", MenuCategorys.Grundeinstellungen, "Aktuelle Eigene Daten", "KIT0.0000", StandardScopes.EmployeeAccessOnly, UserAccessRights.Right.USE_RIGHT, "")]

    [GUIPlugin("KIT", "PersonEigen", "Bearbeiten+AktuelleEigeneDaten_Konten", "Eigene Daten-Konten", "bearbeiten", "Bearbeiten Sie ihre eigenen Konten.", "#00A169")]
    [GUIPlugin("KIT", "PersonEigen", "Bearbeiten+AktuelleEigeneDaten_EMail", "Eigene EMaileinstellungen", "bearbeiten", "Bearbeiten Sie ihre eigenen EMaileinstellungen.", "#00A169")]
    [GUIPlugin("KIT", "PersonEigen", "NeuVonTemplate+EigeneDaten", "Eigene Daten", "Neu", "Erstellen Sie neue Eigene Daten.", "#00A169")]
    [GUIPlugin("KIT", "PersonEigen", "NeuAlsKopie+EigeneDaten", "Eigene Daten", "Neu als Kopie", "Erstellen Sie neue Eigene Daten als Kopie bestehender.", "#00A169")]
    [GUIPlugin("KIT", "PersonEigen", "VonSichSelbst+EigeneDaten", "Eigene Daten", "Neu", "Erstellen Sie neue Eigene Daten.", "#00A169")]
    [GUIPlugin("KIT", "PersonEigen", "Bearbeiten+EigeneDaten", "Eigene Daten", "bearbeiten", "Bearbeiten Sie diese Eigene Daten.", "#00A169")]

    public sealed partial class PersonEigen : Wo5MaskOnlyInputWindow
    {
        #region Methods

        // Geschützte Methoden

        protected override void OnValidateOnExit(FormClosingEventArgs e)
        {
            // Nothing is checked when closing is already cancelled. When it is not, setting
            // e.Cancel to true in a branch below keeps the form open.
            if (!e.Cancel)
            {
                StringBuilder SB = new StringBuilder();
                // Only a close with OK is validated. Any other result, such as Cancel or the
                // window's close box, goes to the discard question in the else branch.
                if (this.DialogResult == DialogResult.OK)
                {
                    // The "Grundeinstellung" configuration skips all of these checks, so it can be
                    // saved without a name or company.
                    if (this.ConfigIdP != "Grundeinstellung")
                    {
                        // One of the two fields is enough. For example, an empty Nachname with the
                        // company "Muster GmbH" passes this check.
                        if (string.IsNullOrEmpty(this.Stammdaten.Nachname) && string.IsNullOrEmpty(this.Stammdaten.Firma))
                        {
                            SB.Append("Damit ein eigener Datensatz");
                            SB.Append(" gespeichert werden kann muß mindestens der Nachname oder die Firmenbezeichnung eingegeben werden");
                            MessageBox.Show(SB.ToString(), "Hinweis", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                            // Switches to the general page first, so the control that gets focus
                            // next is on the page the user is looking at.
                            this.OkNavigatorContent.SelectedPage = PageAllgemein;
                            Control NC = null;
                            // TabControlTranslator can return null. In that case focus falls back
                            // to the first required control of the selected page.
                            NC = GUIHelpers.TabControlTranslator(this.Stammdaten._Nachname);
                            if (NC != null)
                            {
                                NC.Focus();
                            }
                            else
                            {
                                this.FocusFirstNeededControl(this.OkNavigatorContent.SelectedPage.Name);
                            }
                            // The return skips the logo and e-mail checks, so the user sees only
                            // one message per attempt to close.
                            e.Cancel = true;
                            return;
                        }

                        // SB is still empty here, because the branch above that fills it always
                        // returns.
                        if (TestdruckAfterLogoInsertNeeded)
                        {
                            SB.Append("Nach dem Einfügen eines neuen Logos sollten Sie einen Testausdruck ausführen.");
                            SB.Append(System.Environment.NewLine);
                            SB.Append(System.Environment.NewLine);
                            SB.Append("Soll der Testdruck jetzt ausgeführt werden?");

                            if (MessageBox.Show(SB.ToString(), "Frage", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                            {
                                // Answering Yes cancels the close and starts the print. The e-mail
                                // check below still runs in the same pass, and the user has to
                                // close the form again afterwards.
                                e.Cancel = true;
                                this.CmdPrint_Execute(null, EventArgs.Empty);
                            }
                        }
                        // An SMTP server without an e-mail address is rejected. The reverse case,
                        // an address without a server, passes.
                        if (!string.IsNullOrEmpty(SmtpServer.Text) && string.IsNullOrEmpty(EMail.Text))
                        {
                            MessageBox.Show("Für die Interneteinrichtung muß eine gültige EMailadresse angegeben werden.", "Hinweis", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                            this.OkNavigatorContent.SelectedPage = PageAllgemein;
                            Control NC = null;
                            NC = GUIHelpers.TabControlTranslator(this.EMail);
                            if (NC != null)
                            {
                                NC.Focus();
                            }
                            else
                            {
                                this.FocusFirstNeededControl(this.OkNavigatorContent.SelectedPage.Name);
                            }
                            e.Cancel = true;
                            return;
                        }
                    }
                }
                else
                {
                    // An unchanged form closes without asking.
                    if (this.IsDirty)
                    {
                        SB.Append("Es sind Änderungen in den eigenen Daten gemacht worden, die noch nicht gespeichert wurden.");
                        SB.Append(System.Environment.NewLine);
                        SB.Append(System.Environment.NewLine);
                        SB.Append("Wollen Sie wirklich abbrechen?");
                        // Button2 makes No the default answer, so pressing Enter keeps the form
                        // open. Only an explicit No cancels the close.
                        if (MessageBox.Show(SB.ToString(), "Bestätigung", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.No)
                        {
                            e.Cancel = true;
                        }
                    }
                }
            }
        }

        protected override void OnSaveOnExit(FormClosingEventArgs e)
        {
            // The base class runs first and may already set e.Cancel. The checks below read
            // e.Cancel after it.
            base.OnSaveOnExit(e);

            // Saving happens only for a close with OK that is not cancelled and has a dataset. A
            // close with Cancel never writes anything.
            if (!e.Cancel && this.DialogResult == DialogResult.OK && this.WorkingDataSet != null)
            {
                if (this.WorkingDataSet.HasChanges())
                {
                    // A failed save cancels the close, so the form stays open with its changes.
                    e.Cancel = !this.SaveDataImp();
                    // KontoDeleted is set by BtnKontoDelete_Click. The statement below sets
                    // ZahlungsverkehrKontoID_Eigen to Null on every payment record whose account
                    // ID no longer exists in TZahlungsverkehrKonto.
                    if (KontoDeleted)
                    {
                        using (var SqlAccess = DbManager.CreateMainDbAccess("PEig_exit"))
                        {
                            StringBuilder SB = new StringBuilder();
                            SB.Append("UPDATE TZahlungsverkehrVorgang SET TZahlungsverkehrVorgang.ZahlungsverkehrKontoID_Eigen = Null ");
                            SB.Append("WHERE (((TZahlungsverkehrVorgang.ZahlungsverkehrKontoID_Eigen) Not In (Select ZahlungsverkehrKontoID From TZahlungsverkehrKonto)));");

                            SqlAccess.ExecuteQueryExt(SB.ToString());
                        }
                    }
                }

                // This runs even when the dataset has no changes. The key of the currently
                // selected account row is sent, read from FieldName_ZahlungsverkehrKontoID and
                // cast to int. No key is sent when nothing is selected (index -1).
                if (this.PrimaryKontoKeyCallback != null && this.Konten.SelectedIndex > -1)
                {
                    this.PrimaryKontoKeyCallback.SendMessage(
                        (int)((DataRowView)this.Konten.Items[this.Konten.SelectedIndex]).Row[PersonEigen.FieldName_ZahlungsverkehrKontoID]
                        );
                }

            }

            // The remaining steps run only when the form will really close. A cancelled close
            // keeps the refresh service, so a later save can still use it.
            if (!e.Cancel)
            {
                if (this.WorkingDataSet_RefreshService != null)
                {
                    this.WorkingDataSet_RefreshService.Dispose();
                }

                // The key sent back is the primary key of the first row of the first table. After
                // a successful save this is the same value SaveDataImp stored in CtorID.
                if (this.NewPersonID_Callback != null && this.WorkingDataSet != null && this.WorkingDataSet.Tables[0].Rows.Count > 0)
                {
                    this.NewPersonID_Callback.SendMessage(
                        new TypedTableTypedKey<TPerson, int>(
                            (int)this.WorkingDataSet.Tables[0].Rows[0][this.WorkingDataSet.Tables[0].PrimaryKey[0]]
                            )
                        );
                }
            }
        }

        // Private Methoden

        private bool SaveDataImp()
        {
            // Rück stays false unless UpdateDataSet reports success. Without a refresh service
            // nothing is written, and the result is false.
            bool Rück = false;

            // The flag stays true while the write runs. The finally block resets it, also when an
            // exception is thrown.
            this.WorkingDataSet_IsInsideUpdate = true;

            try
            {
                if (this.WorkingDataSet_RefreshService != null)
                {
                    // ApplyTouchDate returns the timestamp it applied. The same value is then
                    // given to the changed account rows, so the person and its accounts share one
                    // TouchDate.
                    DateTime TouchDate = this.ApplyTouchDate("TouchDate");

                    DataTable TouchDateUpdater_Table = this.WorkingDataSet.Tables["TZahlungsverkehrKonto"];
                    DataRow[] TouchDateUpdater_Changes;
                    if (TouchDateUpdater_Table.Columns.Contains("TouchDate"))
                    {
                        // Select with null filter and sort returns only the rows that are new or
                        // have modified current values. Unchanged and deleted rows keep their old
                        // stamp.
                        TouchDateUpdater_Changes = TouchDateUpdater_Table.Select(null, null, DataViewRowState.Added | DataViewRowState.ModifiedCurrent);
                        this.ApplyTouchDate("TouchDate", TouchDate, TouchDateUpdater_Changes);
                    }

                    DataRow TouchDate_Row = this.WorkingDataSet.Tables[0].Rows[0];

                    // When PersonEigenHistorieID holds an int, it is set to DBNull before the
                    // write. A value that is already DBNull is left as it is.
                    if (TouchDate_Row["PersonEigenHistorieID"] is int)
                    {
                        TouchDate_Row["PersonEigenHistorieID"] = System.DBNull.Value;
                    }

                    Rück = this.WorkingDataSet_RefreshService.UpdateDataSet(this.WorkingDataSet);

                    if (this.WorkingDataSet.Tables.Count > 0 && this.WorkingDataSet.Tables[0].Rows.Count > 0)
                    {
                        // CtorID is re-read from the first row after the write, so the
                        // number-range methods below get the key as it stands after UpdateDataSet.
                        this.CtorID = new TypedTableTypedKey<TPerson, int>((int)this.WorkingDataSet.Tables[0].Rows[0][this.WorkingDataSet.Tables[0].PrimaryKey[0]]);
                    }
                }

                if (Rück)
                {
                    // Default number ranges are inserted only after a successful save in the
                    // "NeuAlsKopie" or "NeuVonTemplate" configurations. Other configurations,
                    // including editing, create none.
                    if (this.ConfigIdP == "NeuAlsKopie" || this.ConfigIdP == "NeuVonTemplate")
                    {
                        this.CreateKorrespondingVorgangNummernKreis((int)this.CtorID.Key);
                        this.CreateKorrespondingPersonNummernKreis((int)this.CtorID.Key);
                    }
                }
            }
            finally
            {
                // KonkurrenzSimpleHandling runs only for a failed write, and it runs before
                // IsDirty is updated.
                if (!Rück)
                {
                    GUIHelpers.KonkurrenzSimpleHandling(this);
                }

                // A success clears the dirty flag. A failure sets it, so cancelling afterwards
                // still asks before discarding.
                this.IsDirty = !Rück;

                this.WorkingDataSet_IsInsideUpdate = false;
            }

            return Rück;
        }

        private void CreateKorrespondingVorgangNummernKreis(int NewPersonID_Eigen)
        {
            using (IDbAccessHelpers SqlAccess = DbManager.CreateMainDbAccess("PEig_cVgNumKr"))
            {
                // The filter on VorgangNummerID -1 is used to give Temp the columns of the select
                // in the listed order. Each object array below follows that order position by
                // position.
                DataTable Temp = new DataTable("tempTable");
                SqlAccess.FillTable(Temp, "SELECT PersonID, VorgangTyp_FixedChoiceID, NummerKodierungTyp_FixedChoiceID, "
                            + "Start, Aktuell, Maximum, IncrementValue, PraeFix, DateFormat, NummerFormat, Editierbar "
                            + "FROM TVorgangNummer WHERE VorgangNummerID=-1");
                // BeginLoadData suspends notifications, index upkeep and constraint checks until
                // EndLoadData.
                Temp.BeginLoadData();
                // Passing false as fAcceptChanges leaves each row in the Added state, so
                // UpdateDataTable treats them as inserts. All seven rows share the same settings:
                // start 0, current 0, maximum 100000, increment 1, date format "yy/MM" and number
                // format "00", not editable. They differ only in the type ID and the prefix.
                Temp.LoadDataRow(new object[] { NewPersonID_Eigen, 1, 2, 0, 0, 100000, 1, "L_", "yy/MM", "00", false }, false);
                Temp.LoadDataRow(new object[] { NewPersonID_Eigen, 3, 2, 0, 0, 100000, 1, "An_", "yy/MM", "00", false }, false);
                Temp.LoadDataRow(new object[] { NewPersonID_Eigen, 7, 2, 0, 0, 100000, 1, "Au_", "yy/MM", "00", false }, false);
                Temp.LoadDataRow(new object[] { NewPersonID_Eigen, 11, 2, 0, 0, 100000, 1, "R_", "yy/MM", "00", false }, false);
                Temp.LoadDataRow(new object[] { NewPersonID_Eigen, 15, 2, 0, 0, 100000, 1, "G_", "yy/MM", "00", false }, false);
                Temp.LoadDataRow(new object[] { NewPersonID_Eigen, 19, 2, 0, 0, 100000, 1, "B_", "yy/MM", "00", false }, false);
                Temp.LoadDataRow(new object[] { NewPersonID_Eigen, 23, 2, 0, 0, 100000, 1, "K_", "yy/MM", "00", false }, false);
                Temp.EndLoadData();

                // The write uses the same column list without the -1 filter, so the schema matches
                // the rows loaded into Temp.
                SqlAccess.UpdateDataTable(Temp, "SELECT PersonID, VorgangTyp_FixedChoiceID, NummerKodierungTyp_FixedChoiceID, "
                            + "Start, Aktuell, Maximum, IncrementValue, PraeFix, DateFormat, NummerFormat, Editierbar "
                            + "FROM TVorgangNummer");
            }
        }

        private void CreateKorrespondingPersonNummernKreis(int NewPersonID_Eigen)
        {
            using (IDbAccessHelpers SqlAccess = DbManager.CreateMainDbAccess("PEig_cPNumKr"))
            {
                // This uses the same pattern as the Vorgang method: a -1 key filter gives the
                // column layout, and the arrays below follow its order (PersonID, Start, Aktuell,
                // Maximum, IncrementValue, PraeFix, NummerFormat, PersonTyp_FixedChoiceID).
                DataTable Temp = new DataTable("tempTable");
                SqlAccess.FillTable(Temp, "SELECT PersonID, "
                            + "Start, Aktuell, Maximum, IncrementValue, PraeFix, NummerFormat, PersonTyp_FixedChoiceID "
                            + "FROM TPersonNummer WHERE PersonNummerID=-1");
                Temp.BeginLoadData();
                // Three Added rows are created, one per person type ID. Each has a maximum of
                // 100000, increment 1 and the format "0000", and they differ in prefix and type.
                Temp.LoadDataRow(new object[] { NewPersonID_Eigen, 0, 0, 100000, 1, "K_", "0000", 1 }, false);
                Temp.LoadDataRow(new object[] { NewPersonID_Eigen, 0, 0, 100000, 1, "L_", "0000", 3 }, false);
                Temp.LoadDataRow(new object[] { NewPersonID_Eigen, 0, 0, 100000, 1, "V_", "0000", 5 }, false);
                Temp.EndLoadData();

                SqlAccess.UpdateDataTable(Temp, "SELECT PersonID, "
                            + "Start, Aktuell, Maximum, IncrementValue, PraeFix, NummerFormat, PersonTyp_FixedChoiceID "
                            + "FROM TPersonNummer");
            }
        }

        #region Konten

        /// <summary>
        /// This is a linear search over the list items for the row with the given account ID. If no
        /// row matches, or the list is empty, the result is 0, the index of the first entry.
        /// </summary>
        private int GetListIndexFromCallingPrimaryKey(int CallingPrimaryKey)
        {
            for (int I = 0; I < this.Konten.Items.Count; ++I)
            {
                if ((int)((DataRowView)this.Konten.Items[I]).Row[FieldName_ZahlungsverkehrKontoID] == CallingPrimaryKey)
                {
                    return I;
                }
            }
            return 0;
        }

        private void BtnKontoDelete_Click(object sender, EventArgs e)
        {
            if (this.Konten.SelectedIndex >= 0)
            {
                if (MessageBox.Show("Soll das ausgewählte Konto wirklich gelöscht werden?", "Bestätigung", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.Yes)
                {
                    // The standard flag is read before deleting, because afterwards the checkbox
                    // shows the state of a different selection.
                    bool WasStandard = this.ChIsStandard.Checked;

                    DataRow ParentDR = ((DataRowView)this.Konten.SelectedItem).Row;
                    // Child rows of DataRelation_KontoZusaetze are marked deleted before the
                    // account row itself. Nothing is written to the database until SaveDataImp
                    // runs.
                    DataRow[] ChildDRs = ParentDR.GetChildRows(DataRelation_KontoZusaetze);

                    if (ChildDRs.Length > 0)
                    {
                        foreach (DataRow ChildDR in ChildDRs)
                        {
                            ChildDR.Delete();
                        }
                    }
                    ParentDR.Delete();

                    this.IsDirty = true;
                    // KontoDeleted makes OnSaveOnExit clear payment records that still point at
                    // accounts missing from the database.
                    this.KontoDeleted = true;
                    this.UpdateGUI_ChIsStandard();

                    // If the deleted account was the standard one and others remain, the account
                    // now selected becomes the standard. If it was the last account, no standard
                    // is set.
                    if (WasStandard && this.Konten.Items.Count > 0)
                    {
                        this.ChIsStandard.Checked = true;
                        this.ChIsStandard_Click(null, null);
                    }

                    // The handler is called directly with null arguments so the display follows
                    // the new selection. The same pattern is used after edit and new.
                    this.Konten_SelectedIndexChanged(null, null);
                }
            }
        }

        private void Konten_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            // Only a double click with the left button opens the editor.
            if (e.Button == MouseButtons.Left)
            {
                this.BtnKontoEdit_Click(null, EventArgs.Empty);
            }
        }

        private void BtnKontoEdit_Click(object sender, EventArgs e)
        {
            if (this.Konten.SelectedIndex >= 0)
            {
                DataRow SelRow = ((DataRowView)this.Konten.SelectedItem).Row;

                using (PersonEigenKontoIntern PEKI = new PersonEigenKontoIntern())
                {
                    PEKI.Initialize(this.PluginInit, this.ObjectBag);
                    EigenKonto_FillFromRow(PEKI, SelRow);

                    // Both OK and Yes count as confirmation. Any other result leaves the row
                    // unchanged.
                    DialogResult DR = PEKI.ShowDialog(this);
                    if (DR == DialogResult.OK || DR == DialogResult.Yes)
                    {
                        EigenKonto_PushIntoRow(PEKI, SelRow);

                        // The selection display is refreshed before IsDirty is set and the
                        // standard checkbox is updated.
                        this.Konten_SelectedIndexChanged(null, null);

                        this.IsDirty = true;
                        this.UpdateGUI_ChIsStandard();
                    }
                }
            }
        }

        private void BtnKontoNew_Click(object sender, EventArgs e)
        {
            BindingSource Bs = (BindingSource)this.Konten.DataSource;
            // The row comes from the list's BindingSource. If it is still detached, it enters its
            // table only in EigenKonto_PushIntoRow, and only when the dialog is confirmed.
            DataRow currentRow = DataTableInBindingSourceTools.CreateNewShownDataRow(Bs);

            using (PersonEigenKontoIntern PEKI = new PersonEigenKontoIntern())
            {
                PEKI.Initialize(this.PluginInit, this.ObjectBag);
                PEKI.ScheckeinreicherTextSchluessel = "70"; // dieser Wert wird wohl am häufigsten benötigt.

                DialogResult DR = PEKI.ShowDialog(this);
                if (DR == DialogResult.OK || DR == DialogResult.Yes)
                {
                    // The count is taken before the new row is added. A count of zero means this
                    // is the first account, and it becomes the standard.
                    bool neuerString = (this.Konten.Items.Count == 0);

                    var newKontoText = this.EigenKonto_PushIntoRow(PEKI, currentRow);

                    if (neuerString)
                    {
                        this.ChIsStandard.Checked = true;
                        this.ChIsStandard_Click(null, null);
                    }

                    this.Konten_SelectedIndexChanged(null, null);

                    string SelText = string.Empty;
                    // The new account is found again by its description. The loop does not stop at
                    // a match, so with duplicate descriptions the last one wins. For example, with
                    // "Giro", "Spar", "Giro" and a new "Giro", index 2 is selected.
                    for (int I = 0; I < this.Konten.Items.Count; ++I)
                    {
                        SelText = (string)((DataRowView)this.Konten.Items[I])[ColumnName_Bezeichnung];
                        if (SelText == newKontoText)
                        {
                            this.Konten.SelectedIndex = I;
                        }
                    }

                    this.IsDirty = true;
                    this.UpdateGUI_ChIsStandard();
                }
            }
        }

        private string EigenKonto_PushIntoRow(PersonEigenKontoIntern EKI, DataRow Row)
        {
            DataColumnParser.ColumnMappingDictionary CMD = DataColumnParser.GetMappingDictionary(Row.Table);
            // A row that already belongs to a table counts as existing here, including a new row
            // already added by the list. Only a detached row counts as new.
            bool RowFromDB = (Row.RowState != DataRowState.Detached);

            // Child attributes are needed when either the text key or the check number is
            // non-empty. BtnKontoNew_Click sets the key to "70", so new accounts have them unless
            // the user clears it.
            bool withVSchecknr = ((!string.IsNullOrEmpty(EKI.ScheckeinreicherTextSchluessel)) || (!string.IsNullOrEmpty(EKI.VSchecknummer)));

            Row[CMD[ColumnName_Inhaber]] = EKI.Inhaber;
            Row[CMD[ColumnName_Bank]] = EKI.Bank;
            Row[CMD[ColumnName_Bezeichnung]] = EKI.Beschreibung;
            Row[CMD[ColumnName_BLZ]] = EKI.BLZ;
            Row[CMD[ColumnName_Konto]] = EKI.Kontonummer;
            Row[CMD[ColumnName_IBAN]] = EKI.IBAN;
            Row[CMD[ColumnName_BIC]] = EKI.BIC;

            // Only new rows get the account type 1 and the currency from the Euro global setting.
            // Editing keeps the stored values.
            if (!RowFromDB)
            {
                Row[CMD["ZahlungsverkehrKontoTyp"]] = 1;
                Row[CMD[ColumnName_Waehrung]] = SettingsManager.GetSetting(SettingsManager.GlobalSetting.Euro);
            }

            if (RowFromDB || withVSchecknr)
            {
                DataRow dr_ChildAttributes = null;

                // An existing row reuses its first child row. Any further child rows are left as
                // they are.
                if (RowFromDB)
                {
                    DataRow[] ChildDRs = Row.GetChildRows(DataRelation_KontoZusaetze);
                    if (ChildDRs.Length > 0)
                    {
                        dr_ChildAttributes = ChildDRs[0];
                    }
                }

                if (dr_ChildAttributes == null)
                {
                    if (withVSchecknr)
                    {
                        // A new child row is linked by copying the first parent column value into
                        // the first child column of the relation.
                        DataRelation DR = Row.Table.ChildRelations[DataRelation_KontoZusaetze];
                        dr_ChildAttributes = DR.ChildTable.NewRow();
                        dr_ChildAttributes[DR.ChildColumns[0]] = Row[DR.ParentColumns[0]];
                    }
                }

                // The parent row is added to its table before the child row, so the child's link
                // finds its parent when it is added.
                if (Row.RowState == DataRowState.Detached)
                {
                    Row.Table.Rows.Add(Row);
                }

                if (dr_ChildAttributes != null)
                {
                    DataColumnParser.ColumnMappingDictionary CMD_Child = DataColumnParser.GetMappingDictionary(dr_ChildAttributes.Table);

                    // A child row that was only added in memory is dropped when both attribute
                    // fields are now empty. A child row already stored is kept and gets the empty
                    // values instead.
                    if (withVSchecknr == false && dr_ChildAttributes.RowState == DataRowState.Added)
                    {
                        dr_ChildAttributes.Delete();
                    }
                    else if (dr_ChildAttributes != null)// wegen Vereinfachung der linken Seiten oben
                    {
                        dr_ChildAttributes[CMD_Child[ColumnName_VScheckNr]] = EKI.VSchecknummer;
                        dr_ChildAttributes[CMD_Child[ColumnName_TxtSchluessel]] = EKI.ScheckeinreicherTextSchluessel;

                        if (dr_ChildAttributes.RowState == DataRowState.Detached)
                        {
                            // A newly created child row enters its table only after its fields are
                            // filled.
                            dr_ChildAttributes.Table.Rows.Add(dr_ChildAttributes);
                        }
                    }
                }
            }
            else if (Row.RowState == DataRowState.Detached)
            {
                Row.Table.Rows.Add(Row);
            }

            // The returned description is what BtnKontoNew_Click uses to select the new entry.
            return EKI.Beschreibung;
        }

        private void EigenKonto_FillFromRow(PersonEigenKontoIntern EKI, DataRow Row)
        {
            DataColumnParser.ColumnMappingDictionary CMD = DataColumnParser.GetMappingDictionary(Row.Table);

            // ToString turns DBNull into an empty string, so empty columns show as blank fields in
            // the dialog.
            EKI.Inhaber = Row[CMD[ColumnName_Inhaber]].ToString();
            EKI.Bank = Row[CMD[ColumnName_Bank]].ToString();
            EKI.Beschreibung = Row[CMD[ColumnName_Bezeichnung]].ToString();
            EKI.BLZ = Row[CMD[ColumnName_BLZ]].ToString();
            EKI.Kontonummer = Row[CMD[ColumnName_Konto]].ToString();
            EKI.IBAN = Row[CMD[ColumnName_IBAN]].ToString();
            EKI.BIC = Row[CMD[ColumnName_BIC]].ToString();

            DataRow[] ChildDRs = Row.GetChildRows(DataRelation_KontoZusaetze);

            // Only the first child row is read. Without child rows, the dialog keeps its own
            // default for the check number and text key.
            if (ChildDRs.Length > 0)
            {
                DataColumnParser.ColumnMappingDictionary CMD_Child = DataColumnParser.GetMappingDictionary(ChildDRs[0].Table);

                EKI.VSchecknummer = ChildDRs[0][CMD_Child[ColumnName_VScheckNr]].ToString();
                EKI.ScheckeinreicherTextSchluessel = ChildDRs[0][CMD_Child[ColumnName_TxtSchluessel]].ToString();
            }
        }

        #endregion
        #endregion Methods
    }
}
