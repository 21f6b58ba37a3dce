/*
 * Runs the closing logic of an article and free-text entry mask: checking input before the form
 * closes, writing changes back, and handling the helper buttons on the mask. OnValidateOnExit runs
 * first and can cancel the close, either for a missing or duplicate number on OK or for unsaved
 * changes on discard. OnSaveOnExit then writes WorkingDataSet through the refresh service, updates
 * CtorID from the saved row and reports the key through NewArtikelID_Callback. The edit-button
 * handlers open modal settings plugins and put the returned ID back into the combo box or row. The
 * pricing helpers work out a base sale price from purchase price and margin, or from the visible
 * price-group grid rows, using the selected VAT rate.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;

//Wichtig

using IxvoTia.OfficeKit.Krypton.Toolkit;
using IxvoTia.OfficeKit.Krypton.Navigator;

using IxvoTia.OfficeKit.GUIBase.BaseForms;
using IxvoTia.OfficeKit.DataBase.DataTableTyping;
using IxvoTia.OfficeKit.Shared;
using IxvoTia.OfficeKit.Data;
using IxvoTia.OfficeKit.Plugin;
using IxvoTia.OfficeKit.Plugin.Communication;
using static IxvoTia.OfficeKit.UserAccessRights;

using IxvoTia.Wo5.Constants;
using IxvoTia.Wo5.GUITools;

namespace IxvoTia.Wo5.Artikel
{
    // Registers eight entries for the same form, four GUIPlugin and four MenuListedPluginExt, each
    // mode paired with either "Einzelartikel" or "Freitext"; only the "NeuVonTemplate" and
    // "Grundeinstellung" modes carry menu category, scope and read/write right.
    [GUIPlugin("KIT", "ArtikelDiskret", "Bearbeiten+Einzelartikel", "Artikel", "bearbeiten", "Bearbeiten Sie diesen Artikel.", "#A10038")]
    [MenuListedPluginExt("KIT", "ArtikelDiskret", "NeuVonTemplate+Einzelartikel", "Artikel", "Neu", "Erstellen Sie einen neuen Artikel.", "#A10038", MenuCategorys.Artikel, "Artikel (neu)", "KIT0.0001", StandardScopes.ArtikelInformation, IxvoTia.OfficeKit.UserAccessRights.Right.Right_RW)]
    [GUIPlugin("KIT", "ArtikelDiskret", "NeuAlsKopie+Einzelartikel", "Artikel", "Neu", "Erstellen Sie einen neuen Artikel als Kopie eines bestehenden.", "#A10038")]
    [MenuListedPluginExt("KIT", "ArtikelDiskret", "Grundeinstellung+Einzelartikel", "Artikel", "Voreinstellungen", "Verändern Sie die Voreinstellungen für neue Artikel.", "#561885", MenuCategorys.Grundeinstellungen, "Artikel (Voreinstellungen)", "KIT6.0000", StandardScopes.ArtikelInformation, IxvoTia.OfficeKit.UserAccessRights.Right.Right_RW)]
    [GUIPlugin("KIT", "ArtikelDiskret", "Bearbeiten+Freitext", "Freitext", "bearbeiten", "Bearbeiten Sie diesen Artikelfreitext.", "#A10038")]
    [MenuListedPluginExt("KIT", "ArtikelDiskret", "NeuVonTemplate+Freitext", "Freitext", "Neu", "Erstellen Sie einen neuen Artikelfreitext.", "#A10038", MenuCategorys.Artikel, "Freitext (neu)", "KIT1.0001", StandardScopes.ArtikelInformation, IxvoTia.OfficeKit.UserAccessRights.Right.Right_RW)]
    [GUIPlugin("KIT", "ArtikelDiskret", "NeuAlsKopie+Freitext", "Freitext", "Neu", "Erstellen Sie einen neuen Artikelfreitext als Kopie eines bestehenden.", "#A10038")]
    [MenuListedPluginExt("KIT", "ArtikelDiskret", "Grundeinstellung+Freitext", "Freitext", "Grundeinstellungen", "Verändern Sie die Voreinstellungen für neue Artikelfreitexte.", "#561885", MenuCategorys.Grundeinstellungen, "Freitexte (Voreinstellungen)", "KIT6.0001", StandardScopes.ArtikelInformation, IxvoTia.OfficeKit.UserAccessRights.Right.Right_RW)]
    public sealed partial class ArtikelDiskret : Wo5MaskOnlyInputWindow
    {
        // Decides whether the form may close: on OK it requires a number and warns about
        // duplicates, and on any other result it asks before discarding unsaved changes; setting
        // e.Cancel keeps the form open.
        protected override void OnValidateOnExit(FormClosingEventArgs e)
        {
            // A close already cancelled earlier is left alone, so no prompts appear.
            if (e.Cancel == false)
            {
                // One builder serves every message; each path that shows a message starts from an
                // empty builder, because the empty-number path returns before the duplicate text
                // is built.
                System.Text.StringBuilder MessageText = new System.Text.StringBuilder();

                if (this.DialogResult == DialogResult.OK)
                {
                    // The "Grundeinstellung" mode edits defaults for new records, so it needs no
                    // number and no duplicate check.
                    if (this.ConfigIdP != "Grundeinstellung")
                    {
                        if (string.IsNullOrEmpty(Artikelnummer.Text))
                        {
                            // Any ConfigIdF other than "Einzelartikel" produces the free-text
                            // wording here and in the later messages.
                            MessageText.Append("Damit ein");

                            if (this.ConfigIdF == "Einzelartikel")
                            {
                                MessageText.Append(" Artikel ");
                            }
                            else
                            {
                                MessageText.Append(" Freitext ");
                            }
                            MessageText.Append("gespeichert werden kann muß mindestens eine");

                            if (this.ConfigIdF == "Einzelartikel")
                            {
                                MessageText.Append(" Artikelnummer ");
                            }
                            else
                            {
                                MessageText.Append(" Freitextnummer ");
                            }

                            MessageText.Append("eingegeben werden.");

                            MessageBox.Show(MessageText.ToString(), "Hinweis", MessageBoxButtons.OK, MessageBoxIcon.Information);
                            // Switches to the general page before focusing, so the user lands on
                            // the page that holds the number field.
                            this.OkNavigatorContent.SelectedPage = this.PageAllgemein;
                            this.FocusFirstNeededControl(this.OkNavigatorContent.SelectedPage.Name);
                            e.Cancel = true;
                            return;
                        }
                        else
                        {
                            //Schauen, ob es bereits einen Datensatz mit dieser Nummer gibt
                            if (this.ConfigIdP == "NeuVonTemplate" || this.ConfigIdP == "NeuAlsKopie" || this.ConfigIdP == "Bearbeiten")
                            {
                                // Duplicates are only searched among records of the same type, so
                                // an article and a free text may share a number.
                                int ArtikelTyp_FixedChoiceID = (int)TArtikelTyp_FixedChoice.ID.Artikel;
                                if (this.ConfigIdF == "Freitext")
                                {
                                    ArtikelTyp_FixedChoiceID = (int)TArtikelTyp_FixedChoice.ID.Freitext;
                                }
                                string StrSQL = string.Empty;
                                // Doubling each single quote keeps a quote typed in the number
                                // inside the SQL string literal.
                                string Nummer = Artikelnummer.Text.Replace("'", "''");
                                if (this.ConfigIdP == "Bearbeiten")
                                {
                                    // When editing, the record's own ID is excluded so it does not
                                    // count as its own duplicate; without a CtorID the query stays
                                    // empty and the check is skipped.
                                    if (this.CtorID != null)
                                    {
                                        StrSQL = string.Format("SELECT TArtikel.ArtikelTyp_FixedChoiceID, TArtikel.Nummer FROM TArtikel WHERE (TArtikel.Nummer = '{0}') AND (TArtikel.ArtikelTyp_FixedChoiceID = {1}) AND (TArtikel.ArtikelID <> {2})",
                                                               Nummer, ArtikelTyp_FixedChoiceID, CtorID.TypedKey);
                                    }
                                }
                                else
                                {
                                    StrSQL = string.Format("SELECT TArtikel.ArtikelTyp_FixedChoiceID, TArtikel.Nummer FROM TArtikel WHERE TArtikel.Nummer = '{0}' AND TArtikel.ArtikelTyp_FixedChoiceID = {1}",
                                                           Nummer, ArtikelTyp_FixedChoiceID);
                                }

                                // An empty query means no check, as in "Bearbeiten" without a
                                // CtorID.
                                if (StrSQL != string.Empty)
                                {
                                    DataTable dtTemp = new DataTable("dtTemp");
                                    // The access object is disposed right after the fill; only the
                                    // row count of dtTemp is used afterwards.
                                    using (IDbAccessHelpers DbAccess = DbManager.CreateMainDbAccess("ArtD_exit"))
                                    {
                                        DbAccess.FillTable(dtTemp, StrSQL);
                                    }
                                    // A single matching row is enough to warn; the user may still
                                    // save the duplicate.
                                    if (dtTemp != null && dtTemp.Rows.Count > 0)
                                    {
                                        MessageText.Append("Es gibt bereits einen");

                                        if (this.ConfigIdF == "Einzelartikel")
                                        {
                                            MessageText.Append(" Artikel ");
                                        }
                                        else
                                        {
                                            MessageText.Append(" Freitext ");
                                        }

                                        MessageText.Append("mit der gleichen Nummer.");
                                        MessageText.Append(Environment.NewLine);
                                        MessageText.Append(Environment.NewLine);
                                        MessageText.Append("Wollen Sie trotzdem speichern?");
                                        // The second button ("No") is the default, so pressing
                                        // Enter on this warning cancels the close instead of
                                        // saving the duplicate.
                                        if (MessageBox.Show(MessageText.ToString(), "Doppelter Datensatz", MessageBoxButtons.YesNo, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button2) == DialogResult.No)
                                        {
                                            e.Cancel = true;
                                            return;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                else
                {
                    //Verwerfen
                    if (this.IsDirty)
                    {
                        // Discarding with IsDirty false closes without asking.
                        MessageText.Append("Es sind Änderungen im");

                        if (this.ConfigIdF == "Einzelartikel")
                        {
                            MessageText.Append(" Artikel ");
                        }
                        else
                        {
                            MessageText.Append(" Freitext ");
                        }
                        MessageText.Append("die noch nicht gespeichert wurden.");
                        MessageText.Append(Environment.NewLine);
                        MessageText.Append(Environment.NewLine);
                        MessageText.Append("Wollen Sie wirklich abbrechen?");
                        // Answering "No" keeps the form open with its edits; "Yes" lets the close
                        // go on with the changes dropped.
                        if (MessageBox.Show(MessageText.ToString(), "Bestätigung", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.No)
                        {
                            e.Cancel = true;
                        }
                    }
                }
            }
        }

        // Writes changes after validation and, when the form really closes, releases the refresh
        // service and reports the saved record's key to the caller.
        protected override void OnSaveOnExit(FormClosingEventArgs e)
        {
            // Stays true when there is nothing to save or no refresh service, so IsDirty is then
            // cleared in the finally block.
            bool WasAlright = true;

            // The base class runs first, so its handling of e.Cancel is already applied when this
            // method checks it.
            base.OnSaveOnExit(e);

            // Saving happens only for OK with real changes; an unchanged data set goes straight to
            // the closing steps below.
            if ((e.Cancel == false) && (this.DialogResult == DialogResult.OK) && (this.WorkingDataSet != null) && (this.WorkingDataSet.HasChanges() == true))
            {
                // Marks the update as running until the finally block clears it, whether the
                // update succeeds or throws.
                this.WorkingDataSet_IsInsideUpdate = true;

                // Stamps the "TouchDate" column before the data set is written, so the stored row
                // carries it.
                base.ApplyTouchDate("TouchDate");

                try
                {
                    if (WorkingDataSet_RefreshService != null)
                    {
                        WasAlright = WorkingDataSet_RefreshService.UpdateDataSet(this.WorkingDataSet);

                        // A failed update cancels the close, so the user stays in the form with
                        // the edits still present.
                        e.Cancel = (WasAlright == false);

                        //Die ID neu bestimmen wichtig bei neu und als Kopie
                        if (WorkingDataSet.Tables.Count > 0 && WorkingDataSet.Tables[0].Rows.Count > 0)
                        {
                            // Re-reads the key from the first row of the first table through its
                            // first primary-key column, which gives new and copied records the key
                            // they now have after the update.
                            CtorID = new TypedTableTypedKey<TArtikel, int>(Convert.ToInt32(WorkingDataSet.Tables[0].Rows[0][WorkingDataSet.Tables[0].PrimaryKey[0]]));
                        }
                    }
                }
                finally
                {
                    // On failure the shared conflict handling runs for this form before the flags
                    // are reset.
                    if (WasAlright == false)
                    {
                        GUIHelpers.KonkurrenzSimpleHandling(this);
                    }

                    // The form stays dirty only when the update failed, so a later close asks
                    // again about unsaved changes.
                    this.IsDirty = (WasAlright == false);
                    this.WorkingDataSet_IsInsideUpdate = false;
                }
            }

            // Runs only when the form is really closing, which includes a successful save and a
            // close with nothing to save.
            if (e.Cancel == false)
            {
                if (this.WorkingDataSet_RefreshService != null)
                {
                    // The refresh service is disposed once here, after its last use for this form.
                    this.WorkingDataSet_RefreshService.Dispose();
                }
                // The key is taken again from the first row, so the caller gets the key of the
                // record just saved.
                if (NewArtikelID_Callback != null && WorkingDataSet != null && WorkingDataSet.Tables[0].Rows.Count > 0)
                {
                    //So ist es für IL erkennbar, ob es sich um neu, oder das Speichern einer Kopie handelt.
                    NewArtikelID_Callback.SendMessage(new TypedTableTypedKey<TArtikel, int>(Convert.ToInt32(WorkingDataSet.Tables[0].Rows[0][WorkingDataSet.Tables[0].PrimaryKey[0]])));
                }
            }
        }

        // Rebuilds the split button's menu each time it gains focus, so the entries match the
        // current ConfigIdF.
        private void OkButtonOKSplit_GotFocus(object sender, EventArgs e)
        {
            CreateContextMenuItems();
        }

        private void CreateContextMenuItems()
        {
            // Clearing first keeps repeated focus events from adding the items twice.
            this.OkButtonOKSplit.KitContextMenuItems.Items.Clear();

            //Besonderheit im Freitextverzeichnis entsprechend anpassen
            if (this.ConfigIdF == "Einzelartikel")
            {
                this.OkButtonOKSplit.KitContextMenuItems.Items.Add(CMCHelper.CreateMenuHeading("speichern!" + Environment.NewLine + "und weiteren Artikel anlegen"));
                // CMCHelper.CreateItem gets the CallType, which NewArtikel later reads back from
                // the item's Tag.
                this.OkButtonOKSplit.KitContextMenuItems.Items.Add(CMCHelper.CreateItem("als Kopie dieses Artikels", Wo5MainWindow.CallType.NewAsCopy, new EventHandler(NewArtikel)));
            }
            else
            {
                this.OkButtonOKSplit.KitContextMenuItems.Items.Add(CMCHelper.CreateMenuHeading("speichern" + Environment.NewLine + "und weiteren Freitext anlegen"));
                this.OkButtonOKSplit.KitContextMenuItems.Items.Add(CMCHelper.CreateItem("als Kopie dieses Freitextes", Wo5MainWindow.CallType.NewAsCopy, new EventHandler(NewArtikel)));
            }
        }

        // Handles the "new as copy" menu item by reinitializing the form from the current data
        // set, with the business class chosen by ConfigIdF; the form itself stays open.
        private void NewArtikel(object sender, EventArgs e)
        {
            Wo5MainWindow.CallType NewCall = Wo5MainWindow.CallType.NewAsCopy;
            // Senders that are not context-menu items fall back to NewAsCopy; for menu items the
            // Tag holds the CallType set when the menu was built.
            if (sender is KryptonContextMenuItem)
            {
                NewCall = (Wo5MainWindow.CallType)((KryptonContextMenuItem)sender).Tag;
            }

            switch (NewCall)
            {
                case Wo5MainWindow.CallType.NewAsCopy:  //Artikel als Kopie eines bestehenden anlegen (diesen hier nicht schließen)

                    if (this.ConfigIdF == "Einzelartikel")
                    {
                        ReinitializeWithOldDataSet(typeof(ArtikelBusinessClass), lateBinder1);
                    }
                    else
                    {
                        ReinitializeWithOldDataSet(typeof(FreitextBusinessClass), lateBinder1);
                    }

                    break;
            }
        }

        // Opens the storage-location settings plugin on the location currently stored for this
        // article and selects the location that the plugin returns.
        private void Lagerort_EditButtonClick(object sender, EventArgs e)
        {
            // The callback starts at -1, so a -1 result means no location was chosen.
            using (TypedPrimaryKeyCallback<TLagerOrt_FixedChoice, int> LagerOrtInsertCallback = new TypedPrimaryKeyCallback<TLagerOrt_FixedChoice, int>(this, -1))
            {
                DataTable dtLagerBestand = this.WorkingDataSet.Tables["TArtikelBestand"];
                int LagerOrtID = -1;
                // A location ID is only passed on when stock rows exist and an entry past the
                // first is selected; otherwise the plugin opens with -1.
                if ((dtLagerBestand != null) && (dtLagerBestand.Rows.Count > 0) && (this.Lagerort.SelectedIndex > 0))
                {
                    // Read through Convert.ToInt16, so the stored ID must fit in a 16-bit value.
                    LagerOrtID = Convert.ToInt16(dtLagerBestand.Rows[0]["LagerOrt_FixedChoiceID"]);
                }

                // Changes on the combo box are suspended while the modal plugin runs and resumed
                // in the finally block, even if the plugin throws.
                this.Lagerort.SuspendChanges();
                try
                {
                    GUIHelpers.ShowModalPlugin("KIT.Settings.Artikel_Lagerort", TableKeyCreator.CreateTypedTableKey(typeof(TLagerOrt_FixedChoice), LagerOrtID), LagerOrtInsertCallback.CallBack);
                }
                finally
                {
                    this.Lagerort.ResumeChanges();
                }

                if (LagerOrtInsertCallback.ResultReceived && LagerOrtInsertCallback.Result != -1)
                {
                    // Matches on the first column of each bound row; if several rows carry the ID,
                    // the last match stays selected.
                    for (int i = 0; i < this.Lagerort.Items.Count; i++)
                    {
                        int ID = (int)((DataRowView)(this.Lagerort.Items[i]))[0];
                        if (ID == LagerOrtInsertCallback.Result)
                        {
                            this.Lagerort.SelectedIndex = i;
                        }
                    }
                }
            }
        }

        // Opens the VAT settings plugin on the article's current rate and writes the chosen rate
        // ID back into the first TArtikel row.
        private void MWSt_EditButtonClick(object sender, EventArgs e)
        {
            using (TypedPrimaryKeyCallback<TArtikelMWSt_FixedChoice, int> MWStInsertCallback = new TypedPrimaryKeyCallback<TArtikelMWSt_FixedChoice, int>(this, -1))
            {
                // Taken from the data row rather than from the combo box; Convert.ToInt16 requires
                // the ID to fit in 16 bits.
                int ArtikelMWStFixedChoice_ArtikelMWStFixedChoiceID = Convert.ToInt16(this.WorkingDataSet.Tables["TArtikel"].Rows[0]["ArtikelMWSt_FixedChoiceID"]);

                this.MWSt.SuspendChanges();
                // Both VAT combo boxes are suspended and then resumed in reverse order, so neither
                // reacts while the plugin is open.
                this.MWSt1.SuspendChanges();

                try
                {
                    GUIHelpers.ShowModalPlugin("KIT.Settings.Artikel_MWSt", TableKeyCreator.CreateTypedTableKey(typeof(TArtikelMWSt_FixedChoice), ArtikelMWStFixedChoice_ArtikelMWStFixedChoiceID), MWStInsertCallback.CallBack);
                }
                finally
                {
                    this.MWSt1.ResumeChanges();
                    this.MWSt.ResumeChanges();
                }

                if (MWStInsertCallback.ResultReceived && MWStInsertCallback.Result != -1)
                {
                    // The result goes into the data row, not into the combo box; -1 or no result
                    // leaves the row as it was.
                    this.WorkingDataSet.Tables["TArtikel"].Rows[0]["ArtikelMWSt_FixedChoiceID"] = MWStInsertCallback.Result;
                }
            }
        }

        // Works like the VAT handler for the unit: opens the unit plugin on the current unit ID
        // and writes the result into the first TArtikel row.
        private void Einheit_EditButtonClick(object sender, EventArgs e)
        {
            using (TypedPrimaryKeyCallback<TArtikelEinheit_FixedChoice, int> EinheitInsertCallback = new TypedPrimaryKeyCallback<TArtikelEinheit_FixedChoice, int>(this, -1))
            {
                int ArtikelEinheitFixedChoice_ArtikelEinheitFixedChoiceID = Convert.ToInt16(this.WorkingDataSet.Tables["TArtikel"].Rows[0]["ArtikelEinheit_FixedChoiceID"]);

                this.Einheit.SuspendChanges();
                try
                {
                    GUIHelpers.ShowModalPlugin("KIT.Settings.Artikel_Einheit", TableKeyCreator.CreateTypedTableKey(typeof(TArtikelEinheit_FixedChoice), ArtikelEinheitFixedChoice_ArtikelEinheitFixedChoiceID), EinheitInsertCallback.CallBack);
                }
                finally
                {
                    this.Einheit.ResumeChanges();
                }

                if (EinheitInsertCallback.ResultReceived && EinheitInsertCallback.Result != -1)
                {
                    this.WorkingDataSet.Tables["TArtikel"].Rows[0]["ArtikelEinheit_FixedChoiceID"] = EinheitInsertCallback.Result;
                }
            }
        }

        // Opens the group settings plugin on the selected group, or on -1 when none is selected,
        // and then selects and checks the group that the plugin returns.
        private void GruppenEdit_Click(object sender, EventArgs e)
        {
            using (TypedPrimaryKeyCallback<TArtikelGruppe_FixedChoice, int> AGInsertCallback = new TypedPrimaryKeyCallback<TArtikelGruppe_FixedChoice, int>(this, -1))
            {
                int GruppeID = -1;

                DataRowView SelectedItem = (DataRowView)this.Gruppen.SelectedItem;
                if (SelectedItem != null)
                {
                    GruppeID = (int)SelectedItem[0];
                }

                // No SuspendChanges is used here, unlike the other edit handlers.
                GUIHelpers.ShowModalPlugin("KIT.Settings.Artikel_Gruppen", TableKeyCreator.CreateTypedTableKey(typeof(TArtikelGruppe_FixedChoice), GruppeID), AGInsertCallback.CallBack);

                if (AGInsertCallback.ResultReceived && AGInsertCallback.Result != -1)
                {
                    for (int i = 0; i < this.Gruppen.Items.Count; i++)
                    {
                        int ID = (int)((DataRowView)(this.Gruppen.Items[i]))[0];
                        if (ID == AGInsertCallback.Result)
                        {
                            this.Gruppen.SelectedIndex = i;
                            // Besides selecting the returned group, its check box is set, so a
                            // group made in the plugin is assigned at once.
                            this.Gruppen.SetItemChecked(i, true);
                        }
                    }
                }
            }
        }

        // Only opens the price-group settings; nothing is read back afterwards.
        private void PreisGruppenEdit_Click(object sender, EventArgs e)
        {
            GUIHelpers.ShowModalPlugin("KIT.Settings.Artikel_Preisgruppen");
        }

        private void BtnSpecDefaultDecimalplaces_Click(object sender, EventArgs e)
        {
            // Resets the decimal places to the global setting; the value is cast to int, so the
            // setting must hold an int.
            this.Decimalplaces.Value = (int)SettingsManager.GetSetting(SettingsManager.GlobalSetting.DecimalPlace);
        }

        // Shows the check digit for a 7-digit (EAN-8) or 12-digit (EAN-13) text of digits and
        // labels which kind it is; any other input clears the digit and marks the code as not
        // valid.
        private void EANCode_TextChanged(object sender, EventArgs e)
        {
            if (this.EANCode.Text != null)
            {
                int Length = this.EANCode.Text.Length;
                // The label colour is reset on every change and only turns green when a check
                // digit is found.
                this.EANCodeErgebnisLbl.ForeColor = Wo5Colors.DescriptionLableForeColor;

                //Prüfung auf Korrektheit
                if ((Length == 7 || Length == 12) && this.EANCode.Text.All(c => c >= '0' && c <= '9'))
                {
                    int Summe = 0;
                    int Wert = 0;
                    string Zahl = this.EANCode.Text;
                    // Walks from the rightmost digit leftwards: the rightmost digit and every
                    // second one to its left get weight 3, the rest weight 1. For "0000001" the
                    // sum is 1*3 = 3, giving check digit (10 - 3) % 10 = 7.
                    for (int i = Length; i >= 1; i--)
                    {
                        // Only digits reach this loop; a text with any other character has no
                        // check digit and is shown as no valid EAN code below.
                        Wert = Convert.ToInt32(Zahl.Substring(i - 1, 1));
                        if ((Length - i) % 2 == 0)
                        {
                            Summe += Wert * 3;
                        }
                        else
                        {
                            Summe += Wert;
                        }
                    }

                    // The outer % 10 turns a sum that is a multiple of ten into 0 instead of 10:
                    // for "1234567" the weighted sum is 21+6+15+4+9+2+3 = 60, giving (10 - 0) % 10
                    // = 0.
                    int Ergebnis = (10 - (Summe % 10)) % 10;

                    if (Length == 7 || Length == 12)
                    {
                        // Every digit 0 to 9 is a check digit: a weighted sum that is a multiple
                        // of ten gives 0, a valid check digit too.
                        if (Ergebnis >= 0)
                        {
                            this.EANCodePruefziffer.Text = Ergebnis.ToString();
                            this.EANCodeErgebnisLbl.ForeColor = Color.Green;

                            if (Length == 7)
                            {
                                this.EANCodeErgebnisLbl.Text = "-> EAN8 Code";
                            }
                            else
                            {
                                this.EANCodeErgebnisLbl.Text = "-> EAN13 Code";
                            }
                        }
                        else
                        {
                            this.EANCodeErgebnisLbl.Text = "-> kein gültiger EAN Code";
                            this.EANCodePruefziffer.Text = string.Empty;
                        }
                    }
                }
                else
                {
                    // Reached for the wrong length or a non-digit character; only an empty text
                    // clears the label entirely.
                    this.EANCodePruefziffer.Text = string.Empty;

                    if (Length == 0)
                    {
                        this.EANCodeErgebnisLbl.Text = string.Empty;
                    }
                    else
                    {
                        this.EANCodeErgebnisLbl.Text = "-> kein gültiger EAN Code";
                    }
                }
            }
            else
            {
                this.EANCodePruefziffer.Text = string.Empty;
                this.EANCodeErgebnisLbl.Text = string.Empty;
            }
        }

        // Gives the base net and gross sale price: from purchase price plus margin when the
        // purchase-details binding has rows, otherwise from the price-group grid.
        private void GetBaseVKs(out decimal BaseNetto, out decimal BaseBrutto)
        {
            if (((BindingSource)this.EKDetailsToControlBinder.DataSource).Count == 0)
            {
                GetBaseVKsFromVKs(out BaseNetto, out BaseBrutto);
                return;
            }
            else
            {
                //Base aufgrund von EK und Marge berechnen
                decimal EKK = Convert.ToDecimal(EK.ValueText);
                decimal MargeK = Convert.ToDecimal(Marge.ValueText);
                // A purchase price and margin that are both zero, or an empty purchase field, give
                // no usable base, so the grid is used instead.
                if ((EKK == 0 && MargeK == 0) || string.IsNullOrEmpty(EK.Text))
                {
                    GetBaseVKsFromVKs(out BaseNetto, out BaseBrutto);
                    return;
                }
                decimal MWSt = this.GetMWSt();

                // The margin is an amount added to the purchase price: EK 10 and margin 5 give a
                // base net of 15, which is converted to gross with the selected rate.
                BaseNetto = EKK + MargeK;
                BaseBrutto = Calculations.NettoToBrutto(BaseNetto, MWSt);
            }
        }

        // Returns the "Wert" column of the selected VAT row, or 0 when nothing is selected.
        private decimal GetMWSt()
        {
            decimal MWSt = 0;

            DataRowView MWStRow = (DataRowView)this.MWSt.SelectedValue;
            if (MWStRow != null)
            {
                DataRow rowMWSt = MWStRow.Row;
                MWSt = Convert.ToDecimal(rowMWSt[DataColumnParser.FindColumn("Wert", rowMWSt.Table)]);
            }
            return MWSt;
        }
        // Works back from the first visible grid row with a non-zero percentage and at least one
        // decimal price, dividing that price by the percentage: net 12 at 1.2 gives a base net of
        // 10. With no such row both results stay 0.
        private void GetBaseVKsFromVKs(out decimal BaseNetto, out decimal BaseBrutto)
        {
            BaseNetto = 0;
            BaseBrutto = 0;

            DataGridViewColumn colNetto = this.DGVKalkulation.Columns["_vwcy_Netto"];
            DataGridViewColumn colBrutto = this.DGVKalkulation.Columns["_vwcy_Brutto"];
            DataGridViewColumn colProz = ProzentVonEKColumn;

            int RowIndex = this.DGVKalkulation.Rows.GetFirstRow(DataGridViewElementStates.Visible);
            while (RowIndex > -1)
            {
                // SharedRow reads the row without unsharing it in the grid.
                DataGridViewRow gvrows = this.DGVKalkulation.Rows.SharedRow(RowIndex);
                object ColNettoVal = gvrows.Cells[colNetto.Index].Value;
                object ColBruttoVal = gvrows.Cells[colBrutto.Index].Value;
                // The percentage cell is cast from double, so it must hold a double value.
                decimal ColProzVal = (decimal)((double)((gvrows.Cells[colProz.Index]).Value));

                if (ColProzVal != 0)
                {
                    if (ColNettoVal is decimal)
                    {
                        if (ColBruttoVal is decimal)
                        {
                            decimal ColNettoDecimal = (decimal)ColNettoVal;
                            decimal ColBruttoDecimal = (decimal)ColBruttoVal;
                            decimal MWStDecimal = this.GetMWSt();
                            decimal Fehler = Math.Abs(Calculations.NettoToBrutto(ColNettoDecimal, MWStDecimal) - ColBruttoDecimal);

                            // Uses net when gross is 0, or when net is non-zero and either matches
                            // gross within 10^-decimal places (0.01 for two places) or the user
                            // picks net in the prompt. The prompt only appears when both prices
                            // are non-zero and differ by more than that tolerance.
                            if ((ColBruttoDecimal == 0) || ((ColNettoDecimal != 0) && (
                                (Fehler < (decimal)(Math.Pow(10, -(double)this.Decimalplaces.Value)))
                                || (DialogResult.Yes == MessageBox.Show("Berechnung von Netto nach Brutto durchführen?", "Preisberechnung - Richtung", MessageBoxButtons.YesNo, MessageBoxIcon.Question))
                                )))
                            { //Berechnung von Netto nach Brutto durchführen
                                BaseNetto = ColNettoDecimal / ColProzVal;
                                BaseBrutto = Calculations.NettoToBrutto(BaseNetto, MWStDecimal);
                            }
                            else
                            { //Berechnung von Brutto nach Netto durchführen
                                BaseBrutto = ColBruttoDecimal / ColProzVal;
                                BaseNetto = Calculations.BruttoToNetto(BaseBrutto, MWStDecimal);
                            }
                            // Only the first qualifying row counts; the remaining rows are not
                            // read.
                            return;
                        }
                        else
                        {
                            //Berechnung von Netto nach Brutto durchführen
                            BaseNetto = (decimal)ColNettoVal / ColProzVal;
                            BaseBrutto = Calculations.NettoToBrutto(BaseNetto, this.GetMWSt());
                            return;
                        }
                    }
                    else
                    {
                        if (ColBruttoVal is decimal)
                        {
                            //Berechnung von Brutto nach Netto durchführen
                            BaseBrutto = (decimal)ColBruttoVal / ColProzVal;
                            BaseNetto = Calculations.BruttoToNetto(BaseBrutto, this.GetMWSt());
                            return;
                        }
                    }
                }
                RowIndex = this.DGVKalkulation.Rows.GetNextRow(RowIndex, DataGridViewElementStates.Visible);
            }
        }

        // Finds the grid column indexes lazily: -1 means not yet looked up, and the first lookup
        // fills the net, gross and percentage indexes together.
        public int NettoPreisColIndex
        {
            get
            {
                if (nettoPreisColIndex == -1)
                {
                    // The mapping dictionary turns the logical names "Netto", "Brutto" and
                    // "Prozent" into the bound table's real column names, which are then found in
                    // DGVKalkulation.
                    DataTable dt = DataTableInBindingSourceTools.GetAttachedDataTable((BindingSource)this.FixedSizeBindingList_PreisGruppe.DataSource);
                    DataColumnParser.ColumnMappingDictionary Dict = DataColumnParser.GetMappingDictionary(dt);
                    nettoPreisColIndex = this.DGVKalkulation.Columns[Dict["Netto"].ColumnName].Index;
                    bruttoPreisColIndex = this.DGVKalkulation.Columns[Dict["Brutto"].ColumnName].Index;
                    prozentColIndex = this.DGVKalkulation.Columns[Dict["Prozent"].ColumnName].Index;
                }
                return nettoPreisColIndex;
            }
        }

        // Shares the lookup with NettoPreisColIndex: whichever getter runs first fills all three
        // indexes.
        public int ProzentColIndex
        {
            get
            {
                if (prozentColIndex == -1)
                {
                    DataTable dt = DataTableInBindingSourceTools.GetAttachedDataTable((BindingSource)this.FixedSizeBindingList_PreisGruppe.DataSource);
                    DataColumnParser.ColumnMappingDictionary Dict = DataColumnParser.GetMappingDictionary(dt);
                    nettoPreisColIndex = this.DGVKalkulation.Columns[Dict["Netto"].ColumnName].Index;
                    bruttoPreisColIndex = this.DGVKalkulation.Columns[Dict["Brutto"].ColumnName].Index;
                    prozentColIndex = this.DGVKalkulation.Columns[Dict["Prozent"].ColumnName].Index;
                }
                return prozentColIndex;
            }
        }

        public int BruttoPreisColIndex
        {
            get
            {
                // The same lazy lookup as NettoPreisColIndex fills all three indexes.
                if (bruttoPreisColIndex == -1)
                {
                    DataTable dt = DataTableInBindingSourceTools.GetAttachedDataTable((BindingSource)this.FixedSizeBindingList_PreisGruppe.DataSource);
                    DataColumnParser.ColumnMappingDictionary Dict = DataColumnParser.GetMappingDictionary(dt);
                    nettoPreisColIndex = this.DGVKalkulation.Columns[Dict["Netto"].ColumnName].Index;
                    bruttoPreisColIndex = this.DGVKalkulation.Columns[Dict["Brutto"].ColumnName].Index;
                    prozentColIndex = this.DGVKalkulation.Columns[Dict["Prozent"].ColumnName].Index;
                }
                return bruttoPreisColIndex;
            }
        }

    }
}
