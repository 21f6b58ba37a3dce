/*
 * Creates, edits and deletes rows of the settings table held in work_Table, using work_Row as the
 * row currently being worked on, which all the handlers share. New and Edit call Prepare_Data with
 * a WorkMode and then open the editor. OK copies the editor controls into work_Row, checks for a
 * row with the same name, and calls update_Data. Delete either marks the row as deleted and points
 * records in other tables away from it, or removes it outright. On closing, number-range
 * configurations are checked for removed rows and for values that are not whole numbers.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.Windows.Forms;

using IxvoTia.Wo5.GUITools;
using IxvoTia.OfficeKit.Krypton.Toolkit;
using IxvoTia.OfficeKit.Shared;
using IxvoTia.OfficeKit.DataBase.DataTableTyping;
using IxvoTia.OfficeKit.Framework.Shared.Helpers;

namespace IxvoTia.Wo5.Grundeinstellungen
{
  public sealed partial class Settings : IxvoTia.OfficeKit.GUIBase.BaseForms.Wo5MaskOnlyInputWindow
  {
    #region Public Methods
    /// <summary>
    /// Ermittelt, ob es bereits einen vorhandenen Datensatz gibt, 
    /// der denselben Namen hat (ausser dem aktuellen Datensatz).
    /// </summary>
    /// <returns>den vorhandenen Datensatz oder null</returns>
    private DataRow RowAlreadyExist()
    {
      // Builds a DataTable filter expression from the row's ID and its name. For example, an ID of
      // 7 and the name "Post" give "ID <> 7 AND Bezeichnung='Post'". A value that is empty is left
      // out of the filter. If both are empty, the filter stays empty, Select returns every row,
      // and so the first row counts as existing.
      StringBuilder SB = new StringBuilder();
      String colName;
      
      string ID_ColName = GetIDColumnName();
      string bezeichnungsColName;

      // The name column is Col_Bezeichnung if there is one, and Col_Text otherwise.
      if (Col_Bezeichnung != null)
      {
        bezeichnungsColName = Col_Bezeichnung.ColumnName;
      }
      else
      {
        bezeichnungsColName = Col_Text.ColumnName;
      }
      
      // Item array positions match work_Table.Columns positions, so one index serves both.
      for (int varIndex = 0; varIndex < work_Row.ItemArray.Length; varIndex++)
      {
        colName = work_Table.Columns[varIndex].ColumnName;

        if (!String.IsNullOrEmpty(work_Row[varIndex].ToString()))
        {
          if (colName == ID_ColName)
          {
            if (SB.Length > 0) SB.Append(" AND ");
            SB.Append(colName);
            SB.Append(" <> ");
            // The ID value must be an Int32, or this cast throws.
            SB.Append((Int32)work_Row[varIndex]);
          }
          else if (colName == bezeichnungsColName)
          {
            if (SB.Length > 0) SB.Append(" AND ");
            // The value is escaped before it goes between single quotes, so a quote in the name
            // does not end the literal.
            SB.Append(String.Format("{0}='{1}'", colName, DataTableExpressionHelpers.ExpressionStringLiteralEscaping(work_Row[varIndex].ToString())));
          }
        }
      }

      DataRow[] result = work_Table.Select(SB.ToString());

      if (result.Length > 0)
        return result[0];
      else
        return null;
    }

    #endregion

    #region Private Methods

    /// <summary>
    /// Only the surcharge/deduction type lookup table gets a value set here. Its timing column is
    /// found through the column attribute mapping, and its value depends on which DataSetKey opened
    /// the form.
    /// </summary>
    private void SetSpecialWork_RowData()
    {
      switch (TableName)
      {
        case TableName_TVorgangZuschlagAbzugArt_LookUp:
        {
          var attribMapping = DataColumnParser.GetMappingDictionary(work_Table);
          var colZeitpunkt = DataColumnParser.DoMapping("VorgangZuschlagAbzugZeitpunkt", attribMapping);
          // If the table has no mapped timing column, the row is left as it is.
          if (colZeitpunkt == null)
            break;
          if (DataSetKey == DataSetKey_Vorgang_ZuschlagAbzugArtVRB)
          {
            work_Row[colZeitpunkt] = 1; //TVorgangZuschlagAbzugZeitpunkt_LookUp:1=vrb
          }
          else
          {
            work_Row[colZeitpunkt] = 2; //TVorgangZuschlagAbzugZeitpunkt_LookUp:2=nrb
          }
          break;
        }
        default:
          break; 
      }
    }

    /// <summary>
    /// Each editor control is written only when the current table has the matching column, so one
    /// editor serves tables with different column sets.
    /// </summary>
    private void SetWork_RowData()
    {
      if (Col_Bezeichnung != null)
      {
        work_Row[Col_Bezeichnung] = TextTxt.Text;
      }

      if (Col_Text != null)
      {
        work_Row[Col_Text] = TextTxt.Text;

        // The sort column keeps at most the first 49 characters. For example, a 60-character text
        // stores characters 0 to 48.
        if (TextTxt.Text.Length == 0)
          work_Row[Col_TextSort] = string.Empty;
        else
          work_Row[Col_TextSort] = TextTxt.Text.Substring(0, Math.Min(49, TextTxt.Text.Length));
      }
      
      if (Col_Frist != null)
      {
        work_Row[Col_Frist] = (Int32)FristTxt.Value;
      }

      if (Col_Wert != null)
      {
        work_Row[Col_Wert] = WertTxt.ValueText;
      }

      if (Col_Kuerzel != null)
      {
        work_Row[Col_Kuerzel] = KuerzelTxt.Text;
      }

      if (Col_MWSt != null)
      {
        work_Row[Col_MWSt] = MWStTxt.ValueText;
      }

      if (Col_Konto != null)
      {
        work_Row[Col_Konto] = KontoTxt.Text;
      }
    }

    #region Events

    /// <summary>
    /// The Delete key goes through the same confirmation and delete logic as the delete button.
    /// </summary>
    private void DGV_Details_KeyDown(object sender, KeyEventArgs e)
    {
      if (e.KeyCode == Keys.Delete)
      {
        ButtonDelete_Click(null, EventArgs.Empty);
      }
    }

    private void ButtonDelete_Click(object sender, EventArgs e)
    {
      // A delete needs a bound grid with at least one row and a current position.
      if ((DGV_Details.DataSource != null) &&
        (DGV_Details.DataSource.Count > 0) &&
          (DGV_Details.DataSource.Position >= 0))
      {
        if (MessageBox.Show("Soll dieser Eintrag wirklich gelöscht werden?", "WinOffice pro 5.3", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
        {
          Prepare_Data(WorkMode.Delete);

          // Tables with a deleted-flag column are soft-deleted, and references to the entry in
          // other tables are redirected. Rows in other tables are removed directly.
          if (Col_Geloescht != null)
          {
            work_Row[Col_Geloescht.ColumnName] = true;
            int lo_ID = (int)work_Row[Col_ID.ColumnName];
            #region Querys

            // The queries below move references to the entry with ID 1, skipping TVorgang rows
            // whose status ID is 5. For the two group tables, the assignment rows are deleted
            // instead.
            const string SQL_Update = @"UPDATE TVorgang
SET TVorgang.VorgangVersandArt_FixedChoiceID = 1 
WHERE (((TVorgang.VorgangStatus_FixedChoiceID)<>5) AND ((TVorgang.VorgangVersandArt_FixedChoiceID)={0}));";
            const string SQL_UpdateVZ = @"UPDATE TVorgang
SET TVorgang.VorgangBestellArt_FixedChoiceID = 1 
WHERE (((TVorgang.VorgangStatus_FixedChoiceID)<>5) AND ((TVorgang.VorgangBestellArt_FixedChoiceID)={0}));";
            const string SQL_UpdateZA = @"UPDATE TVorgang
SET TVorgang.VorgangZahlungsArt_FixedChoiceID = 1 
WHERE (((TVorgang.VorgangStatus_FixedChoiceID)<>5) AND ((TVorgang.VorgangZahlungsArt_FixedChoiceID)={0}));";
            const string SQL_UpdateArtMWSt = @"UPDATE TArtikel
SET TArtikel.ArtikelMWSt_FixedChoiceID = {0} 
WHERE (((TArtikel.ArtikelMWSt_FixedChoiceID)={1}));";
            const string SQL_UpdateArtMWStLookUpID = @"SELECT TArtikelMWSt_FixedChoice.ArtikelMWSt_FixedChoiceID
FROM TArtikelMWSt_FixedChoice
WHERE (((TArtikelMWSt_FixedChoice.Bezeichnung)='- ohne -'));";
            const string SQL_Update_Art_Einheit = @"UPDATE TArtikel
SET TArtikel.ArtikelEinheit_FixedChoiceID = 1 
WHERE (((TArtikel.ArtikelEinheit_FixedChoiceID)={0}));";
            const string SQL_Update_Lagerort = @"UPDATE TArtikelBestand
SET TArtikelBestand.LagerOrt_FixedChoiceID = 1 
WHERE (((TArtikelBestand.LagerOrt_FixedChoiceID)={0}));";
            const string SQL_UpdateGruppen = @"DELETE TArtikelGruppenZuordnung.*, TArtikelGruppenZuordnung.ArtikelGruppe_FixedChoiceID
FROM TArtikelGruppenZuordnung
WHERE (((TArtikelGruppenZuordnung.ArtikelGruppe_FixedChoiceID)={0}));";
            const string SQL_UpdateGruppenPerson = @"DELETE TPersonGruppenZuordnung.*, TPersonGruppenZuordnung.PersonGruppe_FixedChoiceID
FROM TPersonGruppenZuordnung
WHERE (((TPersonGruppenZuordnung.PersonGruppe_FixedChoiceID)={0}));";
            #endregion

            // Opens a separate database access for these statements. The using block disposes it
            // once the switch ends.
            using (var oDBAH = OfficeKit.Plugin.DbManager.CreateMainDbAccess("Stgs_dlt"))
            {
              StringBuilder SB = new StringBuilder();

              switch (DataSetKey)
              {
                case "Vorgang_VersandArt":
                  SB.Append(string.Format(SQL_Update, lo_ID));
                  oDBAH.ExecuteQueryExt(SB.ToString());
                  break;
                case "Vorgang_BestellArt":
                  SB.Append(string.Format(SQL_UpdateVZ, lo_ID));
                  oDBAH.ExecuteQueryExt(SB.ToString());
                  break;
                case "Vorgang_ZahlungsArt":
                  SB.Append(string.Format(SQL_UpdateZA, lo_ID));
                  oDBAH.ExecuteQueryExt(SB.ToString());
                  break;
                case "Artikel_MWSt":
                  // Looks up the ID of the entry named '- ohne -' through dbAH rather than oDBAH.
                  // If no row is found, 1 is used, and all articles with the deleted tax ID are
                  // moved to that entry.
                  SB.Append(SQL_UpdateArtMWStLookUpID);

                  DataTable tmpDataTable = new DataTable();
                  tmpDataTable.Clear();
                  dbAH.FillTable(tmpDataTable, SB.ToString());

                  int lo_OhneID = 1;
                  if ((tmpDataTable != null) && (tmpDataTable.Rows.Count > 0))
                  {
                    lo_OhneID = (int)tmpDataTable.Rows[0]["ArtikelMWSt_FixedChoiceID"];
                  }

                  if (lo_OhneID > 0)
                  {
                    SB.Remove(0, SB.Length);
                    SB.Append(string.Format(SQL_UpdateArtMWSt, lo_OhneID, lo_ID));
                    oDBAH.ExecuteQueryExt(SB.ToString());
                  }
                  break;
                case "Artikel_Einheit":
                  SB.Append(string.Format(SQL_Update_Art_Einheit, lo_ID));
                  oDBAH.ExecuteQueryExt(SB.ToString());
                  break;
                case "Artikel_LagerOrt":
                  SB.Append(string.Format(SQL_Update_Lagerort, lo_ID));
                  oDBAH.ExecuteQueryExt(SB.ToString());
                  break;
                case "Artikel_Gruppe":
                  SB.Append(string.Format(SQL_UpdateGruppen, lo_ID));
                  oDBAH.ExecuteQueryExt(SB.ToString());

                  // For groups, the row is removed from the table in addition to being flagged.
                  work_Row.Delete();
                  break;
                case "Person_Gruppe":
                  SB.Append(string.Format(SQL_UpdateGruppenPerson, lo_ID));
                  oDBAH.ExecuteQueryExt(SB.ToString());
                  work_Row.Delete();
                  break;
              }
            }
          }
          else
            work_Row.Delete();

          // Runs after either branch, so both the flagged row and the removed row are saved.
          update_Data();
        }
      }
    }

    /// <summary>
    /// For all other configurations, a double-click acts like the OK command.
    /// </summary>
    private void DGV_Details_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
    {
      if (ConfigIdF == "Alle" ||
          ConfigId == "Vorgang_Vorgangsnummern" ||
          ConfigId == "Vorgang_Typ" ||
          ConfigId == "Artikel_Preisgruppen" ||
          ConfigId == "Person_Kundennummern" ||
          ConfigId == "Netzwerk" ||
          ConfigId == "Sucheinstellungen" ||
          ConfigId == "Vorgang_Waehrung")
      {
        // Wird bei diesem Bereich per Doppelklick abgebrochen!
        return;
      }

      CmdOk.PerformExecute();
    }

    private void ButtonEdit_Click(object sender, EventArgs e)
    {
      if ((DGV_Details.DataSource != null) &&
          (DGV_Details.DataSource.Count > 0) &&
          (DGV_Details.DataSource.Position >= 0))
      {
        // Shows the wait cursor while the row is prepared and the editor is set up.
        Cursor.Current = Cursors.WaitCursor;
        Prepare_Data(WorkMode.Edit);
        Init_StandardEditor();
        Cursor.Current = Cursors.Default;
      }
    }

    /// <summary>
    /// The editor values must be in work_Row before RowAlreadyExist runs, because the duplicate
    /// search reads the name from work_Row.
    /// </summary>
    private void PrepareDataForUpdate()
    {
      SetWork_RowData();
      SetSpecialWork_RowData();

      var existingRow = RowAlreadyExist();
      if (existingRow != null)
      {
        // If another row has the same name, that row becomes work_Row. It is reactivated below
        // (deleted flag cleared, visible set), and no second row is added.
        work_Row = existingRow;
      }

      if (Col_Geloescht != null)
      {
        work_Row[Col_Geloescht.ColumnName] = false;
      }
      if (Col_Visible != null)
      {
        work_Row[Col_Visible.ColumnName] = true;
      }
      if (existingRow == null)
      {
        // Only New mode adds the row here. Edit mode and a matched existing row add nothing.
        if (work_Mode == Settings.WorkMode.New)
          work_Table.Rows.Add(work_Row);
      }
    }
    private void ButtonNew_Click(object sender, EventArgs e)
    {
      Prepare_Data(WorkMode.New);
      Init_StandardEditor();
    }

    private void ButtonCancel_Click(object sender, EventArgs e)
    {
      show_DetailData();
    }

    private void ButtonOK_Click(object sender, EventArgs e)
    {
      // Saving stops when the entered name is rejected, and the editor stays as it is.
      if (IsInputValid())
      {
        PrepareDataForUpdate();
        update_Data();
      }
    }
    #endregion

    #endregion

    #region Properties

    private string CallID
    {
      get { return _CallID; }
      set { _CallID = value; }
    }

    private string SQL
    {
      get { return _SQL; }
      set { _SQL = value; }
    }

    private WorkMode work_Mode
    {
      get { return _work_Mode; }
      set { _work_Mode = value; }
    }

    #endregion

    #region Input Validation

    /// <summary>
    /// Rejects the name "Alle" for article and person groups. The comparison is case-sensitive, so
    /// "alle" passes. Other data sets always pass.
    /// </summary>
    private bool IsInputValid()
    {
      bool result = true;

      switch (DataSetKey)
      {
        case "Artikel_Gruppe":
          if (String.Compare(TextTxt.Text, "Alle", false) == 0)
          {
            MessageBox.Show("Es kann keine Gruppe 'Alle' angelegt werden, da diese Gruppe zu internen Zwecken verwendet wird!", "WinOffice pro 5.3", MessageBoxButtons.OK,
                            MessageBoxIcon.Information);
            result = false;
          }

          break;
        case "Person_Gruppe":
          if (String.Compare(TextTxt.Text, "Alle", false) == 0)
          {
            MessageBox.Show("Es kann keine Gruppe 'Alle' angelegt werden, da diese Gruppe zu internen Zwecken verwendet wird!", "WinOffice pro 5.3", MessageBoxButtons.OK,
                            MessageBoxIcon.Information);
            result = false;
          }

          break;
      }

      return result;
    }
    
    /// <summary>
    /// Only the standard editor type needs non-empty text. Every other editor type counts as valid.
    /// </summary>
    private bool IsValid()
    {
      switch (EditorTyp)
      {
        case (int)TSettingsEditorTyp_FixedChoice.ID.Standard:
          if (string.IsNullOrEmpty(TextTxt.Text)) return false;
          break;
      }

      return true;
    }

    protected override void OnValidateOnExit(FormClosingEventArgs e)
    {
      base.OnValidateOnExit(e);

      // Checks run only if base validation did not cancel and the form is not being closed with
      // Cancel.
      if (!e.Cancel && this.DialogResult != System.Windows.Forms.DialogResult.Cancel)
      {
        switch (ConfigId)
        {
          case "Person_Kundennummern":
          case "Vorgang_Vorgangsnummern":
            {
              // Number ranges are edited directly in the grid, so the DataTable behind its binding
              // source is checked.
              DataTable table = DataTableInBindingSourceTools.GetAttachedDataTable(DGV_Details.DataSource);

              // Select without a filter returns only current rows and leaves deleted ones out. For
              // example, 5 rows with one deleted give 4 selected rows against Rows.Count 5, and
              // closing is cancelled.
              DataRow[] rows_Select = table.Select();

              //Prüfen, ob der Benutzer Zeilen gelöscht hat.
              if (e.Cancel = (rows_Select.Length != table.Rows.Count))
              {
                MessageBox.Show(string.Format("Es wurden Zeilen entfernt! Dies ist nicht zulässig!{0}Bitte brechen Sie den Vorgang ab und beginnen Sie erneut!", Environment.NewLine), "Validierung: Nummernkreise", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
              }

              foreach (var row in rows_Select)
              {
                foreach (DataGridViewColumn col in DGV_Details.Columns)
                {
                  var cl = table.Columns[col.DataPropertyName];

                  // Every Int32 or Byte column bound to the grid must hold a value of exactly that
                  // type, so an empty cell (DBNull) also cancels closing. The check stops at the
                  // first cell that fails.
                  if ((cl.DataType == typeof(Int32) && !(row[cl] is Int32)) || (cl.DataType == typeof(Byte) && !(row[cl] is Byte)))
                  {
                    e.Cancel = true;
                    MessageBox.Show(string.Format("Ein in Spalte '{1}' eingetragener Wert kann nicht in eine Ganzzahl umgewandelt werden!{0}Bitte beheben Sie dies oder verlassen Sie das Fenster mit 'Abbrechen'.", Environment.NewLine, col.HeaderText), "Überprüfung: Nummernkreise", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                  }
                }
              }
            }
            break;
        }
      }
    }

    #endregion
  }
}
