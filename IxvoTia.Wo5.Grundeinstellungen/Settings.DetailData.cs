/*
 * Loads, shows and saves the data behind one settings page of the settings dialog, chosen by
 * ConfigId and DataSetKey. Pages without a DataSetKey are filled straight from SettingsManager,
 * while table pages load a DataSet through GetDataSet, bind it with set_DetailData and write it
 * back with update_Data. To edit one row, Prepare_Data picks the grid's current row (or a new
 * one), MappColumns finds the columns it has, and Init_StandardEditor builds the editor from them.
 * show_DetailData then switches from the editor back to the grid and re-enables the controls that
 * Init_StandardEditor disabled.
 */
#region using
using IxvoTia.OfficeKit.Krypton.Toolkit;
using IxvoTia.OfficeKit.Plugin;
using static IxvoTia.OfficeKit.UserAccessRights;
using IxvoTia.Wo5.Constants;
using IxvoTia.Wo5.GUITools;
using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using IxvoTia.OfficeKit.Shared;
using IxvoTia.OfficeKit.Data;
using IxvoTia.OfficeKit.Krypton.Navigator;
using IxvoTia.OfficeKit.GUIBase.BaseForms;
using IxvoTia.OfficeKit.Data.Conditions;
using IxvoTia.OfficeKit.Data.Conditions.Objects;
using IxvoTia.OfficeKit.Data.Conditions.Compare;
using IxvoTia.OfficeKit.DataBase.DataTableTyping;
#endregion

namespace IxvoTia.Wo5.Grundeinstellungen
{
    /// <summary>
    /// Verwaltung der Grundeinstellungen
    /// </summary>

    #region PluginStarter
    /// <summary>
    /// Verwalten von Auswahlfeldern
    /// </summary>
    #endregion
    public sealed partial class Settings : Wo5MaskOnlyInputWindow
    {
        /// <summary>
        /// Dialog öffnen und Daten laden
        /// </summary>

        private void load_DetailData()
        {
            // An empty DataSetKey marks a page with no table behind it; its controls are filled
            // from SettingsManager and the method returns before any DataSet is loaded.
            if (string.IsNullOrEmpty(DataSetKey))
            {
                switch (ConfigId)
                {
                    case "Netzwerk":
                        // The stored values are unboxed with direct casts, so each setting must
                        // hold exactly the enum, int or bool type cast here.
                        var setting = (SettingsManager.SettingsRefreshMode)SettingsManager.GetSetting(SettingsManager.GlobalSetting.SettingsRefreshMode);
                        // Automatic refresh is shown as on only when the mode equals
                        // NetworkOfficeKitService; any other mode selects the no-refresh option.
                        OpAutomaticRefresh.Checked = setting == SettingsManager.SettingsRefreshMode.NetworkOfficeKitService;
                        OpNoAutomaticRefresh.Checked = !OpAutomaticRefresh.Checked;
                        AktualisierungsIntervall.Value = (int)SettingsManager.GetSetting(SettingsManager.GlobalSetting.SettingsRefreshAfter);
                        RefreshGUI(ConfigId);
                        break;

                    case "Sucheinstellungen":
                        var uiUseAutomaticFilter = (bool)SettingsManager.GetSetting(SettingsManager.GlobalSetting.SearchQueryLimited);
                        // A true SearchQueryLimited selects the standard (automatic filter)
                        // option; false selects search on Enter or Ctrl+F.
                        if(uiUseAutomaticFilter)
                        {
                            OpStandard.Checked = true;
                        }
                        else
                        {
                            OpNachEnterOderStrgPlusF.Checked = true;
                        }
                        
                        chUseMaxCount.Checked = (bool)SettingsManager.GetSetting(SettingsManager.GlobalSetting.UseMaxDataCount);
                        MaxDataSuche.Value = (int)SettingsManager.GetSetting(SettingsManager.GlobalSetting.MaxDataSearchCount);
                        MaxDataFenster.Value = (int)SettingsManager.GetSetting(SettingsManager.GlobalSetting.MaxDataWindowCount);
                        RefreshGUI(ConfigId);
                        break;
                }
                return;
            }

            // Any refresh service from an earlier load is disposed and cleared before the new
            // DataSet is fetched.
            if (WorkingDataSet_RefreshService != null)
            {
                WorkingDataSet_RefreshService.Dispose();
                WorkingDataSet_RefreshService = null;
            }
            // The default condition is the literal TRUE, so ConfigIds not handled below load every
            // row of their table.
            var condition = CONST_LITERAL.TRUE_BOOL as SqlConditionObject<bool>;
            // Number records are stored per own person (the company the program runs for, PersonEigen
            // creates its ranges), so the chosen own person from the global settings limits the rows loaded.
            var idOfCustomer = (int)PersistedGlobalSettings.Settings[SettingsManager.GlobalSetting.StandardEigenPerson];
            switch (ConfigId)
            {
                case "Vorgang_Vorgangsnummern":
                    // Only number records whose person key column (named like TPerson's primary
                    // key) equals the chosen own person are loaded.
                    condition = new EQUAL<int>(
                        new FULLYQUALIFIEDFIELD<int>(new DBTABLE(new TVorgangNummer().Name), new DBFIELD<int>(new TPerson().PrimaryKey)),
                        new LITERAL<int>(idOfCustomer));
                    break;
                case "Person_Kundennummern":
                    condition = new EQUAL<int>(
                        new FULLYQUALIFIEDFIELD<int>(new DBTABLE(new TPersonNummer().Name), new DBFIELD<int>(new TPerson().PrimaryKey)),
                        new LITERAL<int>(idOfCustomer));
                    // This page also shows two option pairs; each pair is set from one bool
                    // setting, and its second button is set to the opposite value.
                    OpAutomatic.Checked = (bool)SettingsManager.GetSetting(SettingsManager.GlobalSetting.KundennummernAutoAsStd);
                    OpNotAutomatic.Checked = !OpAutomatic.Checked;
                    OpMitKNr.Checked = (bool)SettingsManager.GetSetting(SettingsManager.GlobalSetting.KundennummernZeitsignatur);
                    OpOhneKNr.Checked = !OpMitKNr.Checked;
                    break;
            }
            WorkingDataSet = GetDataSet(condition);
            if (ConfigId == "Vorgang_Vorgangsnummern")
            {
                var dt = WorkingDataSet.Tables[0];
                // Both computed columns are added only if missing, because adding a column name
                // that already exists throws; a reload then reuses the columns already present.
                if (!dt.Columns.Contains(Settings.VorgangNrTypGridDisplayName))
                {
                    // The expression reads BezeichnungDefault from the parent row through the
                    // relation TVorgangNummer_TVorgangTyp_FixedChoice and drops a leading "Netto -
                    // " when the text is longer than 8 characters. Example: "Netto - Rechnung" (16
                    // characters) becomes SUBSTRING(text, 9, 8) = "Rechnung"; SUBSTRING here
                    // counts from 1.
                    dt.Columns.Add(
                        Settings.VorgangNrTypGridDisplayName,
                        typeof(string),
                        string.Format("IIF((LEN(parent([{0}]).[{1}])>8),IIF((SUBSTRING((parent([{0}]).[{1}]),1,8)='Netto - '),SUBSTRING(parent([{0}]).[{1}],9, (LEN(parent([{0}]).[{1}])-8)), parent([{0}]).[{1}]),parent([{0}]).[{1}])",
                        "TVorgangNummer_TVorgangTyp_FixedChoice", "BezeichnungDefault"));
                }
                if (!dt.Columns.Contains(Settings.VorgangNrSorting))
                {
                    // This column copies the parent type's Dependency value, so the rows can be
                    // sorted by it.
                    dt.Columns.Add(
                        Settings.VorgangNrSorting,
                        typeof(string),
                        string.Format("parent([{0}]).[{1}]",
                        "TVorgangNummer_TVorgangTyp_FixedChoice", "Dependency"));
                }
            }
            // set_DetailData binds the newly loaded DataSet.
            set_DetailData(WorkingDataSet);
        }

        /// <summary>
        /// Detaildaten anzeigen/buttons bereitstellen
        /// </summary>
        private void show_DetailData()
        {

            // The grid and button panels are switched only for table pages; without a DataSetKey
            // only the shared controls below are changed.
            if (!string.IsNullOrEmpty(DataSetKey))
            {
                StandardEditor.Visible = false;
                Details.Visible = true;
                Details.BringToFront();

                switch (ConfigId)
                {
                    // These pages have no add/edit/delete buttons and show the Info panel instead;
                    // every other table page gets the detail-mode button panel.
                    case "Vorgang_Vorgangsnummern":
                    case "Vorgang_Typ":
                    case "Artikel_Preisgruppen":
                    case "Netzwerk":
                    case "Sucheinstellungen":
                    case "Person_Kundennummern":
                    case "Vorgang_Waehrung":
                        PanelButtonEditMode.Visible = false;
                        PanelButtonDetailMode.Visible = false;
                        Info.Visible = true;
                        Info.BringToFront();
                        break;
                    default:
                        Info.Visible = false;
                        PanelButtonEditMode.Visible = false;
                        PanelButtonDetailMode.Visible = true;
                        PanelButtonDetailMode.BringToFront();
                        break;
                }
            }
            // These steps run on every page and reverse the disabling done by Init_StandardEditor.
            HGpKategorie.Visible = true;

            OkBorderEdgeButtonBar.Visible = true;
            OkPanelButtonBar.Visible = true;
            ListKategorie.Enabled = true;


            CmdClose.Enabled = true;
            CmdOk.Enabled = true;
            CmdCancel.Enabled = true;
        }

        /// <summary>
        /// . Ermittelt den id-Spaltennamen aus der Tabellenbezeichnung 
        /// </summary>
        /// <returns>generierter Spaltenname</returns>
        private string GetIDColumnName()
        {
            // With no table name there is no ID column, and an empty string is returned.
            if (string.IsNullOrEmpty(TableName))
            {
                return string.Empty;
            }
            // The first character of the table name is dropped and "ID" is appended, e.g.
            // "TPersonLand_LookUp" gives "PersonLand_LookUpID".
            return String.Format("{0}ID", TableName.Substring(1, TableName.Length - 1));
        }

        /// <summary>
        /// Datenbank aktualisieren.
        /// </summary>
        /// <returns>Erfolg der Operation</returns>
        private bool update_Data()
        {
            // Pages without a DataSetKey have nothing to save, so they report false.
            if (string.IsNullOrEmpty(DataSetKey))
            {
                return false;
            }

            if (WorkingDataSet_RefreshService == null)
            {
                throw new NullReferenceException("Datenbank update kann nicht durchgeführt werden. Componente nicht vorhanden: RefreshService!");
            }

            // The flag stays set while the DataSet is being written, and the finally block clears
            // it even if UpdateDataSet throws.
            WorkingDataSet_IsInsideUpdate = true;
            try
            {
                if (WorkingDataSet_RefreshService.UpdateDataSet(WorkingDataSet, null, default(RefreshType)))
                {
                    // After a successful save, changes are accepted before the set is rebound. The
                    // grid is then filtered, shown again and moved back to the edited row, in that
                    // order.
                    WorkingDataSet.AcceptChanges();
                    set_DetailData(WorkingDataSet);
                    filter_DetailData();
                    show_DetailData();
                    RepositionGrid();
                    return true;
                }
                else
                {
                    // On failure the pending changes stay in the DataSet and the grid view is
                    // restored, so the user can try again.
                    MessageBox.Show("Es ist ein Fehler beim schreiben der Daten in die Datenbank aufgetreten!", "WinOffice pro 5.3",
                                      MessageBoxButtons.OK, MessageBoxIcon.Error);
                    show_DetailData();
                    return false;
                }
            }
            finally
            {
                WorkingDataSet_IsInsideUpdate = false;
            }
        }

        /// <summary>
        /// Daten vorbereiten
        /// </summary>
        /// <param name="NEM">0 (NEW) neuer Datensatz, 1 (EDIT) Datensatz bearbeiten</param>
        private void Prepare_Data(WorkMode NEM)
        {
            string ColName = GetIDColumnName();
            // The current row and the DataSet both come from the grid's BindingSource, so the grid
            // must be bound before this method is called.
            var CurrentDataRow = (DataRowView)((BindingSource)DGV_Details.DataSource).Current;
            WorkingDataSet = (DataSet)((BindingSource)DGV_Details.DataSource).DataSource;
            work_Table = WorkingDataSet.Tables[TableName];
            if (NEM == WorkMode.New)
            {
                // NewRow only creates a detached row with the table's defaults; it is not yet part
                // of the table.
                work_Row = work_Table.NewRow();
            }
            else
            {
                // Any mode other than New, including Delete, finds the row by the value in the ID
                // column. Rows.Find needs a primary key on the table and returns null if no row
                // matches.
                int CurrentID = (int)CurrentDataRow.Row[ColName];
                work_Row = work_Table.Rows.Find(CurrentID);
            }
            work_Mode = NEM;

            // The mapping reads work_Table, so it must run after the table has been set above.
            MappColumns();
        }

        /// <summary>
        /// StandardEditor initialisieren
        /// </summary>
        private void Init_StandardEditor()
        {
            // While the editor is open, the category list, the dialog buttons and the grid are
            // hidden or disabled, so the user must finish the edit first; show_DetailData enables
            // them again.
            Details.Visible = false;
            HGpKategorie.Visible = false;
            OkBorderEdgeButtonBar.Visible = false;
            OkPanelButtonBar.Visible = false;
            ListKategorie.Enabled = false;
            CmdClose.Enabled = false;
            CmdOk.Enabled = false;
            CmdCancel.Enabled = false;

            PanelButtonDetailMode.Visible = false;
            PanelButtonEditMode.Visible = true;
            PanelButtonEditMode.BringToFront();


            Details.Visible = false;
            ExtrasPanel.Visible = false;
            InfoTxt.Visible = false;
            Ueberschrift.Visible = true;

            TextTxt.Text = string.Empty;
            TextTxt.Visible = false;
            // When a table has both a Bezeichnung and a Text column, the Text value wins because
            // it is written second.
            if (Col_Bezeichnung != null)
            {
                TextTxt.Visible = true;
                if (work_Mode == WorkMode.Edit)
                {
                    TextTxt.Text = work_Row[Col_Bezeichnung].ToString();
                }
            }
            if (Col_Text != null)
            {
                TextTxt.Visible = true;
                if (work_Mode == WorkMode.Edit)
                {
                    TextTxt.Text = work_Row[Col_Text].ToString();
                }
            }

            FristLbl.Text = string.Empty;
            FristTxt.Text = string.Empty;
            FristLbl.Visible = false;
            FristTxt.Visible = false;
            if (Col_Frist != null)
            {
                FristLbl.Visible = true;
                FristTxt.Visible = true;
                FristLbl.Text = DGV_Details.Columns[Col_Frist.ColumnName].HeaderText;
                if (work_Mode == WorkMode.Edit)
                {
                    var result = new decimal();
                    // A Frist value that cannot be parsed as a decimal, such as an empty DBNull,
                    // is shown as 0.
                    if (decimal.TryParse(work_Row[Col_Frist].ToString(), out result))
                    {
                        FristTxt.Value = result;
                    }
                    else
                    {
                        FristTxt.Value = new decimal(0);
                    }
                }
            }

            WertLbl.Text = string.Empty;
            WertTxt.Text = string.Empty;
            WertLbl.Visible = false;
            WertTxt.Visible = false;
            if (Col_Wert != null)
            {
                WertLbl.Visible = true;
                WertTxt.Visible = true;
                WertLbl.Text = DGV_Details.Columns[Col_Wert.ColumnName].HeaderText;
                // Unlike the other fields, Wert is also filled for new rows, where it shows the
                // default value of the new row.
                if (work_Mode != WorkMode.Delete)
                {
                    // The display format is taken from the column's ToString text. Percent is
                    // checked first, then currency, then kg weight, and the first match wins.
                    if (Col_Wert.ToString().IndexOf(TypIdentifier_Percent) != -1)
                    {
                        WertTxt.Format = FormatTyp.Percent;
                    }
                    else if (Col_Wert.ToString().IndexOf(TypIdentifier_Currency) != -1)
                    {
                        WertTxt.Format = FormatTyp.Currency;
                    }
                    else if (Col_Wert.ToString().IndexOf(TypIdentifier_Weight_Kg) != -1)
                    {
                        WertTxt.Format = FormatTyp.Weight_Kg;
                    }
                    else
                    {
                        WertTxt.Format = FormatTyp.Text;
                    }
                    WertTxt.ValueText = work_Row[Col_Wert].ToString();
                }
            }


            KuerzelLbl.Text = string.Empty;
            KuerzelTxt.Text = string.Empty;
            KuerzelLbl.Visible = false;
            KuerzelTxt.Visible = false;
            if (Col_Kuerzel != null)
            {
                KuerzelLbl.Visible = true;
                KuerzelTxt.Visible = true;
                KuerzelLbl.Text = DGV_Details.Columns[Col_Kuerzel.ColumnName].HeaderText;
                if (work_Mode == WorkMode.Edit)
                {
                    KuerzelTxt.Text = work_Row[Col_Kuerzel].ToString();
                }
            }

            MWStLbl.Visible = false;
            MWStTxt.Visible = false;
            if (Col_MWSt != null)
            {
                ExtrasPanel.Visible = true;
                MWStLbl.Visible = true;
                MWStTxt.Visible = true;
                MWStLbl.Text = DGV_Details.Columns[Col_MWSt.ColumnName].HeaderText;
                // As with Wert, the VAT field uses percent format only when the column text
                // contains the percent marker.
                if (work_Mode != WorkMode.Delete)
                {
                    if (Col_MWSt.ToString().IndexOf(TypIdentifier_Percent) != -1)
                    {
                        MWStTxt.Format = FormatTyp.Percent;
                    }
                    else
                    {
                        MWStTxt.Format = FormatTyp.Text;
                    }
                    MWStTxt.ValueText = work_Row[Col_MWSt].ToString();
                }
            }

            KontoLbl.Visible = false;
            KontoTxt.Visible = false;
            if (Col_Konto != null)
            {
                ExtrasPanel.Visible = true;
                KontoLbl.Visible = true;
                KontoTxt.Visible = true;
                KontoLbl.Text = DGV_Details.Columns[Col_Konto.ColumnName].HeaderText;
                if (work_Mode == WorkMode.Edit)
                {
                    KontoTxt.Text = work_Row[Col_Konto].ToString();
                }
            }

            // The length limit of the text field depends on the table being edited; tables not
            // listed allow 50000 characters.
            switch (TableName)
            {
                case Settings.TableName_TVorgangZahlungsZiel_Choice:
                case Settings.TableName_TVorgangBestellArt_FixedChoice:
                case Settings.TableName_TVorgangZahlungsArt_FixedChoice:
                case Settings.TableName_TVorgangVersandArt_FixedChoice:
                case Settings.TableName_TKassenBuchVerwendung_LookUp:
                case Settings.TableName_TKassenBuchKonto_LookUp:
                    TextTxt.MaxLength = 255; //max für Text
                    break;

                case Settings.TableName_TPersonLand_LookUp:
                    // For this table both the short code and the text are limited.
                    KuerzelTxt.MaxLength = 2; //max für Kuerzel
                    TextTxt.MaxLength = 30; //max für Text
                    break;
                case Settings.TableName_TPersonAnrede_LookUp:
                case Settings.TableName_TPersonTitel_LookUp:
                case Settings.TableName_TVorgangEingangKonto_FixedChoice:
                    TextTxt.MaxLength = 30; //max für Text
                    break;

                case Settings.TableName_TPersonGruppe_FixedChoice:
                case Settings.TableName_TArtikelGruppe_FixedChoice:
                case Settings.TableName_TLagerOrt_FixedChoice:
                case Settings.TableName_TArtikelMWSt_FixedChoice:
                case Settings.TableName_TVorgangEingangGegenstand_LookUp:
                    TextTxt.MaxLength = 50; //max für Bezeichnung
                    break;

                case Settings.TableName_TArtikelEinheit_FixedChoice:
                    TextTxt.MaxLength = 15; //max für Bezeichnung
                    break;

                case Settings.TableName_TVorgangZuschlagAbzugArt_LookUp:
                    TextTxt.MaxLength = 100; //max für Bezeichnung
                    break;

                default:
                    TextTxt.MaxLength = 50000; //default für Text
                    break;
            }

            // Only New and Edit set a heading; in other modes the previous heading stays.
            if (work_Mode == WorkMode.New)
            {
                Ueberschrift.Text = "neuen Datensatz anlegen:";
            }
            if (work_Mode == WorkMode.Edit)
            {
                Ueberschrift.Text = "Datensatz bearbeiten:";
            }

            StandardEditor.Visible = true;
            StandardEditor.BringToFront();
            // The text box gets focus only when it can take it, for example when it is visible.
            if (TextTxt.CanFocus)
            {
                TextTxt.Focus();
            }
        }

        /// <summary>
        /// dynmaisches Mapping der Spalten
        /// </summary>
        private void MappColumns()
        {
            // Each logical name below is looked up in the table's mapping dictionary. The null
            // checks in Init_StandardEditor expect that a name may have no column in a given
            // table.
            var dict = DataColumnParser.GetMappingDictionary(work_Table);

            // The ID column is a new, unattached DataColumn that carries only the derived name; it
            // is not taken from work_Table.
            Col_ID = new DataColumn(GetIDColumnName());
            Col_Geloescht = DataColumnParser.DoMapping(cGeloescht, dict);
            Col_Visible = DataColumnParser.DoMapping("Visible", dict);
            Col_TextSort = DataColumnParser.DoMapping("TextSort", dict);
            Col_Text = DataColumnParser.DoMapping("Text", dict);
            Col_Bezeichnung = DataColumnParser.DoMapping("Bezeichnung", dict);
            Col_Frist = DataColumnParser.DoMapping("Frist", dict);
            Col_Wert = DataColumnParser.DoMapping("Wert", dict);
            Col_Kuerzel = DataColumnParser.DoMapping("Kürzel", dict);
            Col_MWSt = DataColumnParser.DoMapping("MWSt", dict);
            Col_Konto = DataColumnParser.DoMapping("Konto", dict);
        }

        /// <summary>
        /// DetailContainer neu positionieren
        /// </summary>
        private void RepositionGrid()
        {
            if (Col_Bezeichnung != null)
            {
                try
                {
                    // Every grid row is compared by its first cell with the edited row's
                    // Bezeichnung. The last match wins, and row 0 is used when nothing matches.
                    var iRow = -1;
                    var matchingRowIndex = 0;
                    foreach (DataGridViewRow dgvr in DGV_Details.Rows)
                    {
                        iRow = iRow + 1;
                        if (dgvr.Cells[0].Value.ToString() == work_Row[Col_Bezeichnung].ToString())
                        {
                            matchingRowIndex = iRow;
                        }
                    }
                    // An empty grid or an empty cell makes this step throw; the catch below leaves
                    // the current cell unchanged.
                    DGV_Details.CurrentCell = DGV_Details[0, matchingRowIndex];
                }
                catch (Exception)
                {
                    //absichtlich
                }
            }
        }
    }
}
