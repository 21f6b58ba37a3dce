/*
 * Handles the currency grid and the closing of the settings window for whichever config id it was
 * opened with. The grid marks the row whose key equals the global currency setting by supplying an
 * icon on demand. The set-standard command writes the selected row's currency and then repaints
 * the grid so the icon moves. On a confirmed close, OnSaveOnExit first lets the base class decide
 * cancellation, then sends the selected row's key to a waiting callback, writes the bound DataSet
 * back for ids that edit tables, and stores option values as global settings. Two checkbox
 * handlers and RefreshGUI keep dependent controls in step with those options, and OnFormClosed
 * releases the data access and the refresh service.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using System.Threading;
using System.Windows.Forms;
using IxvoTia.OfficeKit.Data;
using IxvoTia.OfficeKit.GUIBase;
using IxvoTia.OfficeKit.GUIBase.BaseForms;
using IxvoTia.OfficeKit.Plugin;
using IxvoTia.OfficeKit.Plugin.Communication;
using IxvoTia.OfficeKit.Plugin.HandlingInterfaces;
using IxvoTia.OfficeKit.Plugin.PluginInterfaces;
using IxvoTia.OfficeKit.Shared;
using IxvoTia.Wo5.Constants;
using IxvoTia.Wo5.Grundeinstellungen.Properties;
using IxvoTia.Wo5.GUITools;
using static IxvoTia.OfficeKit.Plugin.SettingsManager;

namespace IxvoTia.Wo5.Grundeinstellungen
{
    // Each attribute (Settings.cs) registers one config id that this partial class can open; the id reaches the
    // code as ConfigId, which OnSaveOnExit and RefreshGUI switch on, so a new id needs a matching
    // case there to get callback or save handling.
    public sealed partial class Settings : Wo5MaskOnlyInputWindow
    {
        #region Other methods

        /// <summary>
        /// Makes the row with the current cell the standard currency: it reads that row's currency
        /// id, symbol and abbreviation by column name, passes them to SetStandardWaehrung, then
        /// repaints so DGV_Details_CellValueNeeded recomputes the marker icon.
        /// </summary>
        private void CmdSetEigenAsStandard_Execute(object sender, EventArgs e)
        {
            // Despite its name, rowCount holds the index of the row with the current cell. The
            // grid reports -1 when there is no current cell; then nothing is written, but the grid
            // is still refreshed.
            int rowCount = DGV_Details.CurrentCellAddress.Y;

            if (rowCount != -1)
            {
                // GetDataRow resolves the grid row index through the binding source, and a null
                // result is treated as an error rather than skipped.
                DataRow DataRow = DataTableInBindingSourceTools.GetDataRow(DGV_Details.DataSource, rowCount);

                if (DataRow != null)
                {
                    DataTable Table = DataTableInBindingSourceTools.GetAttachedDataTable(DGV_Details.DataSource);
                    // Columns are looked up by name through the mapping dictionary, so the names
                    // Waehrung, Kürzel and Symbol must exist in the attached table.
                    var columns = DataColumnParser.GetMappingDictionary(Table);
                    var columnWaehrung = columns["Waehrung"];
                    var columnKuerzel = columns["Kürzel"];
                    var columnSymbol = columns["Symbol"];
                    // The (int) cast unboxes the Waehrung cell, so the cell must hold a boxed int;
                    // a DBNull or a long there throws InvalidCastException.
                    SettingsManagerHelpers.SetStandardWaehrung(ObjectBag.ConfiguratonManager, (int)DataRow[columnWaehrung], DataRow[columnSymbol].ToString(), DataRow[columnKuerzel].ToString());
                }
                else
                {
                    // Throwing here leaves the method before the grid refresh below.
                    throw new Exception("Fehler beim einlesen der aktuellen Datenzeile");
                }
            }

            // The repaint re-queries the icon cells through DGV_Details_CellValueNeeded, which
            // moves the marker to the new standard row.
            DGV_Details.Refresh();
        }

        /// <summary>
        /// Supplies the IsStandard column's value on demand. The row whose primary key equals the
        /// global Waehrung setting gets the currency icon, and every other row gets null; because
        /// key values are unique, at most one row shows the icon.
        /// </summary>
        private void DGV_Details_CellValueNeeded(object sender, DataGridViewCellValueEventArgs e)
        {
            // Header cells report -1 as their index and carry no data row, so they are skipped
            // before GetDataRow is called.
            if (e.ColumnIndex == -1 || e.RowIndex == -1)
            {
                return;
            }

            // The column object is compared by reference, so only the IsStandard column is
            // computed here; other columns are left as the grid has them.
            if (DGV_Details.Columns[e.ColumnIndex] == IsStandard)
            {
                var binding = DGV_Details.DataSource;
                var row = DataTableInBindingSourceTools.GetDataRow(binding, e.RowIndex);
                var table = row.Table;
                // Only the first column of the key array returned by EnsurePrimaryKey is used, so
                // a compound key is compared on its first part alone.
                var keyColumn = DbManager.EnsurePrimaryKey(table)[0];
                var value = row[keyColumn];

                // object.Equals on two boxed values also compares their types. A boxed int key 3
                // equals a boxed int setting 3 but not a boxed long 3, so the key column and the
                // setting must share a type for the icon to appear.
                if (Equals(value, SettingsManager.GetSetting(GlobalSetting.Waehrung)))
                {
                    e.Value = Resources.Currencies_16;
                }
                else
                {
                    // Returning null clears an icon left over from a previous standard row when
                    // the grid repaints.
                    e.Value = null;
                }
            }
        }

        /// <summary>
        /// Base handling runs first. Then the data access and the refresh service are disposed and
        /// their fields cleared, so a repeat call finds null and skips Dispose.
        /// </summary>
        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            base.OnFormClosed(e);

            if (dbAH != null)
            {
                dbAH.Dispose();
                dbAH = null;
            }

            if (WorkingDataSet_RefreshService != null)
            {
                WorkingDataSet_RefreshService.Dispose();
                WorkingDataSet_RefreshService = null;
            }
        }

        /// <summary>
        /// Shows or enables dependent controls from the current checkbox state. Only Netzwerk and
        /// Sucheinstellungen have such controls; any other id falls through with no change.
        /// </summary>
        private void RefreshGUI(string CID)
        {
            switch (CID)
            {
                case "Netzwerk":
                    // With automatic refresh unchecked, the interval group is hidden and its input
                    // disabled.
                    GrpBoxAktualisierungZeitIntervall.Visible = OpAutomaticRefresh.Checked;
                    AktualisierungsIntervall.Enabled = OpAutomaticRefresh.Checked;
                    break;
                case "Sucheinstellungen":
                    // Both limits follow the one checkbox. Unchecking it disables both inputs but
                    // keeps their values, and OnSaveOnExit still writes those values.
                    MaxDataSuche.Enabled = chUseMaxCount.Checked;
                    MaxDataFenster.Enabled = chUseMaxCount.Checked;
                    break;
            }
        }

        /// <summary>
        /// When ConfigIdP is Grundeinstellung, nothing here runs, not even the base handler.
        /// Otherwise the order is: base handler, callback key, table write, then global settings.
        /// </summary>
        protected override void OnSaveOnExit(FormClosingEventArgs e)
        {
            if (ConfigIdP != "Grundeinstellung")
            {
                // The base handler runs first and may set e.Cancel. The steps below run only if it
                // left the close uncancelled and the dialog ended with OK, so a cancelled dialog
                // sends and writes nothing.
                base.OnSaveOnExit(e);

                if (!e.Cancel && DialogResult == DialogResult.OK)
                {
                    // When PrimaryKeyCallback is set, it receives the key of the current grid row.
                    // Ids without a case below send nothing, even when rows exist.
                    if (PrimaryKeyCallback != null)
                    {
                        if (DataTableInBindingSourceTools.DataAvailable(DGV_Details.DataSource))
                        {
                            // Each case reads the key through the typed table that matches its id
                            // and casts it to int before sending. The two surcharge ids share one
                            // table.
                            switch (ConfigId)
                            {
                                case "Vorgang_Versandart":
                                    PrimaryKeyCallback.SendMessage((int)Wo5MainWindow.GetPrimaryKeyOfCurrentRow<OfficeKit.DataBase.DataTableTyping.TVorgangVersandArt_FixedChoice>(DGV_Details).Key);
                                    break;
                                case "Vorgang_Bestellart":
                                    PrimaryKeyCallback.SendMessage((int)Wo5MainWindow.GetPrimaryKeyOfCurrentRow<OfficeKit.DataBase.DataTableTyping.TVorgangBestellArt_FixedChoice>(DGV_Details).Key);
                                    break;
                                case "Vorgang_Zahlungsart":
                                    PrimaryKeyCallback.SendMessage((int)Wo5MainWindow.GetPrimaryKeyOfCurrentRow<OfficeKit.DataBase.DataTableTyping.TVorgangZahlungsArt_FixedChoice>(DGV_Details).Key);
                                    break;
                                case "Vorgang_Kopftext":
                                    PrimaryKeyCallback.SendMessage((int)Wo5MainWindow.GetPrimaryKeyOfCurrentRow<OfficeKit.DataBase.DataTableTyping.TVorgangKopfText_LookUp>(DGV_Details).Key);
                                    break;
                                case "Vorgang_Fusstext":
                                    PrimaryKeyCallback.SendMessage((int)Wo5MainWindow.GetPrimaryKeyOfCurrentRow<OfficeKit.DataBase.DataTableTyping.TVorgangFussText_LookUp>(DGV_Details).Key);
                                    break;
                                case "Vorgang_Zahlungsziel":
                                    PrimaryKeyCallback.SendMessage((int)Wo5MainWindow.GetPrimaryKeyOfCurrentRow<OfficeKit.DataBase.DataTableTyping.TVorgangZahlungsZiel_Choice>(DGV_Details).Key);
                                    break;
                                case "Vorgang_Skonto":
                                    PrimaryKeyCallback.SendMessage((int)Wo5MainWindow.GetPrimaryKeyOfCurrentRow<OfficeKit.DataBase.DataTableTyping.TVorgangSkonto_Choice>(DGV_Details).Key);
                                    break;
                                case "Vorgang_ZuschlagAbzugVRB":
                                case "Vorgang_ZuschlagAbzugNRB":
                                    PrimaryKeyCallback.SendMessage((int)Wo5MainWindow.GetPrimaryKeyOfCurrentRow<OfficeKit.DataBase.DataTableTyping.TVorgangZuschlagAbzugArt_LookUp>(DGV_Details).Key);
                                    break;
                                case "Vorgang_EingangKonto":
                                    PrimaryKeyCallback.SendMessage((int)Wo5MainWindow.GetPrimaryKeyOfCurrentRow<OfficeKit.DataBase.DataTableTyping.TVorgangEingangKonto_FixedChoice>(DGV_Details).Key);
                                    break;
                                case "Vorgang_EingangRG":
                                    PrimaryKeyCallback.SendMessage((int)Wo5MainWindow.GetPrimaryKeyOfCurrentRow<OfficeKit.DataBase.DataTableTyping.TVorgangEingangGegenstand_LookUp>(DGV_Details).Key);
                                    break;
                                case "Artikel_MWSt":
                                    PrimaryKeyCallback.SendMessage((int)Wo5MainWindow.GetPrimaryKeyOfCurrentRow<OfficeKit.DataBase.DataTableTyping.TArtikelMWSt_FixedChoice>(DGV_Details).Key);
                                    break;
                                case "Artikel_Einheit":
                                    PrimaryKeyCallback.SendMessage((int)Wo5MainWindow.GetPrimaryKeyOfCurrentRow<OfficeKit.DataBase.DataTableTyping.TArtikelEinheit_FixedChoice>(DGV_Details).Key);
                                    break;
                                case "Artikel_Gruppen":
                                    PrimaryKeyCallback.SendMessage((int)Wo5MainWindow.GetPrimaryKeyOfCurrentRow<OfficeKit.DataBase.DataTableTyping.TArtikelGruppe_FixedChoice>(DGV_Details).Key);
                                    break;
                                case "Artikel_Lagerort":
                                    PrimaryKeyCallback.SendMessage((int)Wo5MainWindow.GetPrimaryKeyOfCurrentRow<OfficeKit.DataBase.DataTableTyping.TLagerOrt_FixedChoice>(DGV_Details).Key);
                                    break;
                                case "Person_Gruppen":
                                    PrimaryKeyCallback.SendMessage((int)Wo5MainWindow.GetPrimaryKeyOfCurrentRow<OfficeKit.DataBase.DataTableTyping.TPersonGruppe_FixedChoice>(DGV_Details).Key);
                                    break;
                                case "Person_Anrede":
                                    PrimaryKeyCallback.SendMessage((int)Wo5MainWindow.GetPrimaryKeyOfCurrentRow<OfficeKit.DataBase.DataTableTyping.TPersonAnrede_LookUp>(DGV_Details).Key);
                                    break;
                                case "Person_Titel":
                                    PrimaryKeyCallback.SendMessage((int)Wo5MainWindow.GetPrimaryKeyOfCurrentRow<OfficeKit.DataBase.DataTableTyping.TPersonTitel_LookUp>(DGV_Details).Key);
                                    break;
                                case "Person_Land":
                                    PrimaryKeyCallback.SendMessage((int)Wo5MainWindow.GetPrimaryKeyOfCurrentRow<OfficeKit.DataBase.DataTableTyping.TPersonLand_LookUp>(DGV_Details).Key);
                                    break;
                                case "Kassenbuch_Verwendungszweck":
                                    PrimaryKeyCallback.SendMessage((int)Wo5MainWindow.GetPrimaryKeyOfCurrentRow<OfficeKit.DataBase.DataTableTyping.TKassenBuchVerwendung_LookUp>(DGV_Details).Key);
                                    break;
                                case "Kassenbuch_Konto":
                                    PrimaryKeyCallback.SendMessage((int)Wo5MainWindow.GetPrimaryKeyOfCurrentRow<OfficeKit.DataBase.DataTableTyping.TKassenBuchKonto_LookUp>(DGV_Details).Key);
                                    break;
                            }
                        }
                        else
                        {
                            // An empty grid sends -1 for every config id, including ids that send
                            // nothing when rows exist.
                            PrimaryKeyCallback.SendMessage(-1);
                        }
                    }

                    // Ids that edit table rows write the bound DataSet back through UpdateDataSet.
                    // A failed write shows an error and sets e.Cancel, so the window stays open
                    // with the edits still in place.
                    switch (ConfigId)
                    {
                        case "Vorgang_Waehrung":
                            IDataBaseManager DataBaseManager = ObjectBag.DataBaseManager;
                            BindingSource DataBindingSource = DGV_Details.DataSource;
                            // The binding source's DataSource must be a DataSet; otherwise this
                            // cast throws InvalidCastException.
                            DataSet dS = (DataSet)DataBindingSource.DataSource;

                            if (!DataBaseManager.UpdateDataSet(dS, null))
                            {
                                MessageBox.Show("Es ist ein Fehler beim schreiben der Daten in die Datenbank aufgetreten!", "WinOffice pro 5.3", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                e.Cancel = true;
                            }
                            else
                            {
                                // After a successful write, half a second passes before the
                                // standard currency is set again from the current global Waehrung
                                // value. The (int) unboxing in the next line needs that setting to
                                // be a boxed int.
                                Thread.Sleep(500);
                                SettingsManagerHelpers.SetStandardWaehrung(ObjectBag.ConfiguratonManager, (int)SettingsManager.GetSetting(GlobalSetting.Waehrung));
                            }
                            break;
                        case "Artikel_Preisgruppen":
                            // The variables declared in the Vorgang_Waehrung case are reused here,
                            // because all switch sections share one scope; they are assigned
                            // again, not redeclared.
                            DataBaseManager = ObjectBag.DataBaseManager;
                            DataBindingSource = DGV_Details.DataSource;
                            dS = (DataSet)DataBindingSource.DataSource;

                            if (DataBaseManager.UpdateDataSet(dS, null))
                            {
                                // This using-local dbAH hides the field of the same name, so the
                                // form's field is left untouched and this access is disposed at
                                // the end of the block.
                                using (var dbAH = DbManager.CreateMainDbAccess("OnSaOnExit"))
                                {
                                    // After the article price groups are saved, each person price
                                    // group whose ID equals an article price group ID takes that
                                    // group's Bezeichnung. For example, renaming article group 2
                                    // to "B" renames person group 2 to "B"; person groups with no
                                    // matching ID keep their text.
                                    dbAH.ExecuteQueryExt("UPDATE TPersonPreisGruppe_FixedChoice INNER JOIN TArtikelPreisGruppe_FixedChoice ON TPersonPreisGruppe_FixedChoice.PersonPreisGruppe_FixedChoiceID = TArtikelPreisGruppe_FixedChoice.ArtikelPreisGruppe_FixedChoiceID SET TPersonPreisGruppe_FixedChoice.Bezeichnung = [TArtikelPreisGruppe_FixedChoice].[Bezeichnung];");
                                }
                            }
                            else
                            {
                                MessageBox.Show("Es ist ein Fehler beim schreiben der Daten in die Datenbank aufgetreten!", "WinOffice pro 5.3", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                e.Cancel = true;
                            }
                            break;
                        case "Vorgang_Vorgangsnummern":
                        case "Vorgang_Typ":
                        case "Person_Kundennummern":
                            // These three ids need only the write-back, with the same failure
                            // handling as above.
                            DataBaseManager = ObjectBag.DataBaseManager;
                            DataBindingSource = DGV_Details.DataSource;
                            dS = (DataSet)DataBindingSource.DataSource;

                            if (!DataBaseManager.UpdateDataSet(dS, null))
                            {
                                MessageBox.Show("Es ist ein Fehler beim schreiben der Daten in die Datenbank aufgetreten!", "WinOffice pro 5.3", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                e.Cancel = true;
                            }
                            break;
                    }

                    // Ids with option controls collect their values into s as global setting
                    // pairs, and runSet marks that a case filled s. This part runs even when the
                    // table write above set e.Cancel, so Person_Kundennummern settings are stored
                    // even when its table save failed.
                    KeyValuePair<GlobalSetting, object>[] s = null;
                    bool runSet = false;

                    switch (ConfigId)
                    {
                        case "Person_Kundennummern":
                            s = new KeyValuePair<GlobalSetting, object>[]
                            {
                                new KeyValuePair<GlobalSetting, object>(GlobalSetting.KundennummernAutoAsStd, OpAutomatic.Checked),
                                new KeyValuePair<GlobalSetting, object>(GlobalSetting.KundennummernZeitsignatur, OpMitKNr.Checked)
                            };
                            runSet = true;
                            break;
                        case "Netzwerk":
                            // The mode starts as Manuell and becomes Deaktiviert only when
                            // OpNoAutomaticRefresh is checked. The interval is stored in both
                            // cases.
                            var mode = SettingsRefreshMode.Manuell;

                            if (OpNoAutomaticRefresh.Checked)
                            {
                                mode = SettingsRefreshMode.Deaktiviert;
                            }

                            s = new KeyValuePair<GlobalSetting, object>[]
                            {
                                new KeyValuePair<GlobalSetting, object>(GlobalSetting.SettingsRefreshMode, mode),
                                new KeyValuePair<GlobalSetting, object>(GlobalSetting.SettingsRefreshAfter, (int)AktualisierungsIntervall.Value)
                            };
                            runSet = true;
                            break;
                        case "Sucheinstellungen":
                            // All four values are stored, including both counts, whether
                            // chUseMaxCount is checked or not.
                            s = new KeyValuePair<GlobalSetting, object>[]
                            {
                                new KeyValuePair<GlobalSetting, object>(GlobalSetting.SearchQueryLimited, OpStandard.Checked),
                                new KeyValuePair<GlobalSetting, object>(GlobalSetting.MaxDataSearchCount, (int)MaxDataSuche.Value),
                                new KeyValuePair<GlobalSetting, object>(GlobalSetting.MaxDataWindowCount, (int)MaxDataFenster.Value),
                                new KeyValuePair<GlobalSetting, object>(GlobalSetting.UseMaxDataCount, chUseMaxCount.Checked)
                            };
                            runSet = true;
                            break;
                    }

                    // The && chain calls SetSettings only when a case ran, the manager exists and
                    // s is set. A false result shows an error but, unlike a failed table write,
                    // does not cancel the close.
                    if (runSet && ObjectBag.ConfiguratonManager != null && s != null && !ObjectBag.ConfiguratonManager.SetSettings(s))
                    {
                        MessageBox.Show(this, "Das Setzen der Einstellungen ist fehlgeschlagen!", "Einstellungen", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
            }
        }

        /// <summary>
        /// Re-evaluates control state for the current ConfigId whenever this option changes;
        /// RefreshGUI ignores ids other than the two it handles.
        /// </summary>
        private void OpAutomaticRefresh_CheckedChanged(object sender, EventArgs e)
        {
            RefreshGUI(ConfigId);
        }

        /// <summary>
        /// Toggling the search-limit checkbox enables or disables the two limit inputs straight
        /// away.
        /// </summary>
        private void chUseMaxCount_CheckedChanged(object sender, EventArgs e)
        {
            RefreshGUI(ConfigId);
        }

        #endregion Other methods

        #region Enumerations

        /// <summary>
        /// Explicit values fix each mode's number (New 0, Edit 1, Delete 2), so reordering the
        /// members keeps every mode's integer value.
        /// </summary>
        private enum WorkMode
        {
            New = 0,
            Edit = 1,
            Delete = 2
        }

        #endregion Enumerations

        #region Delegates

        /// <summary>
        /// Matches any parameterless method that returns KitDialogResult, so such a method can be
        /// held and invoked through this one delegate type.
        /// </summary>
        private delegate KitDialogResult OpenModalDelegate();

        #endregion Delegates
    }
}
