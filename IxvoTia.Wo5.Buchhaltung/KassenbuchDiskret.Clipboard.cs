#region "Imports"

using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Windows.Forms;
using IxvoTia.OfficeKit.DataBase;
using IxvoTia.OfficeKit.DataBase.DataTableTyping;
using IxvoTia.OfficeKit.ErrorHandling;
using IxvoTia.OfficeKit.GUIBase.BaseForms;
using IxvoTia.OfficeKit.Krypton.Toolkit;
using IxvoTia.OfficeKit.Plugin;
using IxvoTia.OfficeKit.Printing;
using IxvoTia.OfficeKit.Shared;
using static IxvoTia.OfficeKit.UserAccessRights;
using IxvoTia.Wo5.Constants;
using IxvoTia.Wo5.GUITools;
using Array = System.Array;
using DataColumnParser = IxvoTia.OfficeKit.Shared.DataColumnParser;

#endregion "Imports"

namespace IxvoTia.Wo5.Buchhaltung
{
  public sealed partial class KassenbuchDiskret : Wo5MaskOnlyInputWindow
  {
    #region Public functions

    public bool PasteRowsFromClipBoard(int Pos)
    {
      if (DGVPositionen.ReadOnly)
      {
        return false;
      }

      // Prueft Datenformate und Spaltentypen und fügt Zeilen nach Bedarf ein.
      try
      {
        var iData = Clipboard.GetDataObject();

        var data = (ClipboardRowData) iData.GetData(typeof (ClipboardRowData));
        if ((data == null) || (data.SourceTable == null) || (data.SourceTable.Select().Length == 0))
        {
          return false;
        }

        // typeCol is looked up but not used further in this method.
        DataColumn typeCol = DataColumnParser.FindColumn("Typ",
                                                              DataTableInBindingSourceTools.GetAttachedDataTable(
                                                                DGVPositionen.DataSource as BindingSource));
        DataColumn sortingColumn = DataColumnParser.FindColumn("Sorting", data.SourceTable);
        // Select with a sort expression returns rows in Sorting order, so the pasted block keeps
        // the order of the copied block; fewer rows than Rows.Count means some rows are not
        // visible to Select, treated as incompatible types.
        DataRow[] sourceRows = data.SourceTable.Select(null, sortingColumn.ColumnName);

        if ((sourceRows.Length == 0) && (data.SourceTable.Rows.Count > 0))
        {
          MessageBox.Show(String.Format("Diese Tabelle kann die in der Zwischenablage vorhandenen Daten nicht anzeigen.{0}" +
                                      "Die Zeilen besitzen einen unverträglichen Typ und werden daher nicht eingefügt.",
                                      Environment.NewLine),
                                      "Zeilen aus Zwischenablage einfügen", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
          return false;
        }

        // Partial paste needs consent; the message shows pasted/total, e.g. 3/5 when two of five
        // rows are rejected.
        if (sourceRows.Length < data.SourceTable.Rows.Count)
        {
          DialogResult result = MessageBox.Show(
            String.Format(
              "Diese Tabelle kann nicht alle in der Zwischenablage vorhandenen Daten anzeigen ({2}/{1}).{0}" +
              "Einige Zeilen besitzen einen unverträglichen Typ. Diese Zeilen können nicht eingefügt werden.{0}{0}Sollen die anderen Zeilen eingefügt werden?",
              Environment.NewLine, data.SourceTable.Rows.Count, sourceRows.Length,
              data.SourceTable.Rows.Count - sourceRows.Length),
            "Zeilen aus Zwischenablage einfügen", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
          if (result != DialogResult.Yes)
          {
            return false;
          }
        }

        // Pasting onto the trailing new-row placeholder: a single blank default row at index 0 is
        // dropped first so the pasted rows start at the top instead of below an empty line.
        if (Pos == DGVPositionen.NewRowIndex)
        {
          // wenn die erste Zeile als Leerzeile exixtiert und auf der ersten Zeile eingefügt wird.
          if (Pos == 1)
          {
            DataRow firstRow = DataTableInBindingSourceTools.GetDataRow(DGVPositionen.DataSource as BindingSource, 0);
            if (IsDefaultRow(firstRow, null, null, DataRowVersion.Current, true))
            {
              (DGVPositionen.DataSource as BindingSource).RemoveAt(0);
              Pos = DGVPositionen.NewRowIndex;
            }
          }

          // leere neue Zeile entfernen, wenn danach noch eine leere Zeile vorhanden ist.
          if ((DGVPositionen.DataSource as BindingSource).Count == Pos + 1)
          {
            // Aktuelle Zeile ist in Bearbeitung, als leer ablehnen und entfernen
            DataRowView dataRow = DataTableInBindingSourceTools.GetDataRowView(DGVPositionen.DataSource as BindingSource,
                                                                                Pos);
            if ((dataRow.Row.RowState == DataRowState.Added) && dataRow.IsEdit)
            {
              DGVPositionen.CancelEdit();
              dataRow.CancelEdit();
            }

            (DGVPositionen.DataSource as BindingSource).RemoveAt(Pos);
            (DGVPositionen.DataSource as BindingSource).ResetBindings(false);
          }
        }
        else if (Pos < (DGVPositionen.DataSource as BindingSource).Count)
        {
          //besteht die Tabelle bereits aus leeren Zeilen?
          //z.B. wenn von einem Template aus kopiert wird.
          DataRow row = DataTableInBindingSourceTools.GetDataRow(DGVPositionen.DataSource as BindingSource, Pos);

          if (IsDefaultRow(row, null, null, DataRowVersion.Current, true))
          {
            bool removeEmptyRow = true;
            if ((Pos > 0) && (DialogResult.No == MessageBox.Show(
              "Wollen Sie die aktuelle (unausgefüllte) Zeile" + Environment.NewLine + "durch den Einfügevorgang überschreiben?",
              "Einfügen auf Leerzeile", MessageBoxButtons.YesNo, MessageBoxIcon.Question)))
            {
              removeEmptyRow = false;
            }
            if (removeEmptyRow)
            {
              (DGVPositionen.DataSource as BindingSource).RemoveAt(Pos);
            }
          }
        }


        // The selection loop below only runs when the row count grew by exactly the number of
        // source rows, so it never selects rows that were not pasted.
        int oldCount = (DGVPositionen.DataSource as BindingSource).Count;
        PasteCopiedRows(Pos, sourceRows);

        DGVPositionen.CurrentCell =
          DGVPositionen[DGVPositionen.Columns.GetFirstColumn(DataGridViewElementStates.Displayed).Index, Pos];

        //correct selection
        if ((DGVPositionen.DataSource as BindingSource).Count == (oldCount + sourceRows.Length))
        {
          // j counts pasted rows while i walks visible grid rows; GetNextRow returns -1 at the
          // end, which stops the loop even if fewer grid rows follow Pos.
          for (int i = Pos, j = 0; ((i != -1) && (j != sourceRows.Length)); j++)
          {
            DGVPositionen.Rows[i].Selected = true;
            i = DGVPositionen.Rows.GetNextRow(i, DataGridViewElementStates.Visible);
          }
        }
      }
      catch (Exception ex)
      {
        Trace.TraceError("##Error## Einfügen von Kassenbuchzeilen fehlgeschlagen!{0}{1}", Environment.NewLine,
                        ErrorHandler.GetDebugInfo(ex));
        // delete clipboard
        Clipboard.SetData(ClipBoardRowFormat, null);
        return false;
      }

      return true;
    }

    public bool PasteRowsFromClipBoard()
    {
      return PasteRowsFromClipBoard((DGVPositionen.DataSource as BindingSource).Position);
    }


    public bool CopyRowsToClipBoard()
    {
      //Die ausgewählten Zeilen bilden den Inhalt der Zwischenablage.
      //Die Daten werden dabei als DataTable verpackt und als Object in der Zwischenablage gepackt (DataObject)

      int selectedRowCount = DGVPositionen.Rows.GetRowCount(DataGridViewElementStates.Selected);
      if (selectedRowCount == 0)
      {
        return false;
      }

      try
      {
        var selectedRows = new List<DataRow>();

        int index = DGVPositionen.Rows.GetFirstRow(DataGridViewElementStates.Selected);
        while (index > -1)
        {
          // Pending new or edited rows are committed before copying so the row values and primary
          // key seen by the copy are final.
          var dataRowView = (DataRowView) (DGVPositionen.DataSource as BindingSource)[index];

          if (dataRowView.IsNew)
          {
            dataRowView.EndEdit();
          }
          if (dataRowView.IsEdit)
          {
            dataRowView.EndEdit();
          }

          selectedRows.Add(dataRowView.Row);

          index = DGVPositionen.Rows.GetNextRow(index, DataGridViewElementStates.Selected);
        }

        return CopyRowsToClipBoard(selectedRows);
      }
      catch
      {
        return false;
      }
    }

    #endregion Interface functions

    #region Private functions

    private bool CopyRowsToClipBoard(List<DataRow> Rows)
    {
      if ((Rows == null) || (Rows.Count == 0))
      {
        return false;
      }

      //clip data
      try
      {
        //we want a copy of the whole dataset, because removing rows and changing rows, while a copy is currently active (from this method)
        //results in a unable to copy exception (copy exception).
        //i tried with dataview.table.retreivechanges(), but didnt work....
        DataSet dataSetCopy = WorkingDataSet.Copy();

        DataColumn primColumn = DbManager.EnsurePrimaryKey(Rows[0].Table)[0];
        var removeFilterSB = new System.Text.StringBuilder();
        var keepFilterSB = new System.Text.StringBuilder();
        removeFilterSB.Append("NOT ");
        // Filter keeps rows by primary key, e.g. "([Id] IN(4,7,9))"; the remove filter is the same
        // wrapped in NOT. Key values are appended unquoted, so the filter relies on keys that
        // print as literals.
        keepFilterSB.Append("([").Append(primColumn.ColumnName).Append("] IN(").Append(Rows[0][primColumn]);
        for (int i = 1; i < Rows.Count; i++)
        {
          keepFilterSB.Append(',').Append(Rows[i][primColumn]);
        }
        keepFilterSB.Append("))");
        removeFilterSB.Append(keepFilterSB.ToString());

        DataTable clipTable = dataSetCopy.Tables[Rows[0].Table.TableName];

        // create mapping dictionary before deleting the mapping columns, because the use a readonly expression.
        if (clipTable.Namespace == typeof (TKassenBuchDetail).FullName)
        {
          DataColumnParser.GetMappingDictionary(clipTable, true);
        }

        DataRow[] keepRows = clipTable.Select(keepFilterSB.ToString());

        DataColumn initialColumn = DataColumnParser.FindColumn("KassenBuchDetail(Initial)", clipTable);
        DataColumn dateLockColumn = DataColumnParser.FindColumn("DatumSperrung", clipTable);
        // Copied rows lose their Initial link and lock date, so pasted rows start unlocked and
        // unlinked.
        foreach (DataRow row in keepRows)
        {
          row[initialColumn] = DBNull.Value;
          row[dateLockColumn] = DBNull.Value;
        }

        DataRow[] removeRows = clipTable.Select(removeFilterSB.ToString());
        foreach (DataRow rowr in removeRows)
        {
          // Deleting and accepting detaches non-selected rows outright; only rows that reach
          // Deleted state are accepted, Added rows are already gone after Delete.
          rowr.Delete();
          if (rowr.RowState == DataRowState.Deleted)
          {
            rowr.AcceptChanges();
          }
        }

        //remove proposed
        DataRow[] allRows = clipTable.Select();
        foreach (DataRow row in allRows)
        {
          // Open edits are ended and modifications accepted so the serialized table holds only
          // plain current values.
          if (row.HasVersion(DataRowVersion.Proposed))
          {
            row.EndEdit();
          }
          if (row.RowState == DataRowState.Modified)
          {
            row.AcceptChanges();
          }
        }

        var clipData = new ClipboardRowData();
        clipData.SourceTable = dataSetCopy.Tables[Rows[0].Table.TableName];

        DataObject iData = DGVPositionen.GetClipboardContent();
        iData.SetData(typeof (ClipboardRowData), clipData);
        // Retries up to 10 times at 100 ms intervals when the clipboard is held by another
        // process; the grid's own text content stays alongside the row data.
        Clipboard.SetDataObject(iData, true, 10, 100);
      }
      catch (Exception e)
      {
        Trace.TraceError("##Error## Kopieren von Kassenbuchzeilen fehlgeschlagen!{0}{1}", Environment.NewLine,
                        ErrorHandler.GetDebugInfo(e));
        return false;
      }

      return true;
    }

    public void PasteCopiedRows(DataRow[] SourceRows)
    {
      int index = (DGVPositionen.DataSource as BindingSource).Position;

      // Same cleanup as the positional paste: drop the committed placeholder at the end before
      // appending.
      if ((index == DGVPositionen.NewRowIndex) && ((DGVPositionen.DataSource as BindingSource).Count == (index + 1)))
      {
        (DGVPositionen.DataSource as BindingSource).RemoveAt(index);
      }

      int oldCount = (DGVPositionen.DataSource as BindingSource).Count;
      PasteCopiedRows(index, SourceRows);

      DGVPositionen.CurrentCell =
        DGVPositionen[DGVPositionen.Columns.GetFirstColumn(DataGridViewElementStates.Displayed).Index, index];

      //correct selection
      if ((DGVPositionen.DataSource as BindingSource).Count == (oldCount + SourceRows.Length))
      {
        for (int i = index, j = 0; ((i != -1) && (j != SourceRows.Length)); j++)
        {
          DGVPositionen.Rows[i].Selected = true;
          i = DGVPositionen.Rows.GetNextRow(i, DataGridViewElementStates.Visible);
        }
      }
    }

    public void PasteCopiedRows(int index, DataRow[] SourceRows)
    {
      if ((DGVPositionen.ReadOnly) || (SourceRows == null) || (SourceRows.Length == 0))
      {
        return;
      }
      var pasterows = new List<DataRow>();
      pasterows.AddRange(DGVPositionen_CreateDetailGroup(SourceRows));

      foreach (DataRow r in pasterows)
      {
        // Rows are added only after all have been built, so running numbers are generated against
        // the table before any pasted row is inserted.
        r.Table.Rows.Add(r);
      }

      (DGVPositionen.DataSource as BindingSource).ResetBindings(false);

      // -1 recalculates all rows, since balances after the insertion point change.
      Calculate(-1);
    }


    private IEnumerable<DataRow> DGVPositionen_CreateDetailGroup(DataRow[] SourceRows)
    {
      var newRows = new List<DataRow>();
      DataTable targetTable = DataTableInBindingSourceTools.GetAttachedDataTable(DGVPositionen.DataSource as BindingSource);
      DataColumnParser.ColumnMappingDictionary mapping = null;

      // One running number is generated first and then advanced per row, so pasted rows get
      // consecutive new numbers rather than the copied ones.
      string lfdNr = GenerateNextLfdNr(null);
      foreach (DataRow row in SourceRows)
      {
        DataRow newRow = DataTableInBindingSourceTools.CreateNewShownDataRow(DGVPositionen.DataSource as BindingSource);
        if (mapping == null)
        {
          mapping = DataColumnParser.GetMappingDictionary(row.Table);
        }

        foreach (DataColumn dcol in targetTable.Columns)
        {
          // Computed and read-only columns are never written; the listed key, date and balance
          // fields are left to defaults or recalculation.
          if (String.IsNullOrEmpty(dcol.Expression) && (!dcol.ReadOnly))
          {
            // Hole aus targetColunn Nummer und Flags.
            String targetNumber;
            String targetFlags;
            DataColumnParser.GetDataColumnFlags(dcol.ColumnName, out targetNumber, out targetFlags);
            switch (targetNumber)
            {
              case "KassenBuchDetail":
                break;
              case "KassenBuch":
                break;
              case FieldName_Datum:
                break;
              case "Vorgang":
                break;
              case "MWSt Einnahme":
                break;
              case "MWSt Ausgabe":
                break;
              case "Bestandsänderung":
                break;
              case "aktueller Bestand":
                break;
              case "Kassenbericht":
                break;
              case FieldName_LaufendeNummer:
                newRow[dcol] = lfdNr;
                break;
              default:
                // Other columns are copied by their number part through the source mapping;
                // columns without a source match keep the new row's defaults.
                DataColumn sourceColumn = mapping[targetNumber];
                if (sourceColumn != null)
                {
                  newRow[dcol] = row[sourceColumn];
                }
                break;
            }
          }
        }
        lfdNr = GenerateNextLfdNr(lfdNr);
        newRows.Add(newRow);
      }
      return newRows;
    }
    #endregion Private functions

    protected override void OnLoad(EventArgs e)
    {
      base.OnLoad(e);

      //Ist diesesKassenbuch gesperrt?
      bool isLocked = IsLocked;
      // Setting this property also captures the grid's current input style colors and read-only
      // state.
      _firstGUIReadOnlyCall = isLocked;

      if (!IsRemote)
      {
        //bind handlers
        DGVPositionen.CellValidated += DGVPositionen_CellValidated;
        DGVPositionen.CellValidating += DGVPositionen_CellValidating;
        DGVPositionen.Sorted += DGVPositionen_Sorted;
        DGVHistorie.RowPrePaint += DGVPositionen_RowPrePaint;
      }

      (DGVPositionen.DataSource as BindingSource).ResetBindings(false);

      if (!IsRemote)
      {
        DGVPositionen.CurrentCellChanged += DGVPositionen_CurrentCellChanged;
        GetStoredState();

        //init historie data
        BtnHistorie_Click(null, null);

        SperrungPic.DisplayIndex = 0;
        SperrungPic.Frozen = true;
      }

      Calculate(-1);

      if (!IsRemote)
      {
        // Rows created or changed by the user go through these handlers; loading is done before
        // hooking them up so existing rows are not touched.
        DataTable moneyTable = DataTableInBindingSourceTools.GetAttachedDataTable(DGVPositionen.DataSource as BindingSource);
        //We need this handler every time a new row is in edit mode(first entering, editing),
        //to be able to input the summary ('Buchung Manuel') and let seexisting rows unchanged.
        moneyTable.TableNewRow += KassenbuchDetail_TableNewRow;
        moneyTable.RowChanged += KassenbuchDetail_RowChanged;

        //Give the girdview control the reference date to work on.
        //This is critical in a disfunctional way, if there date entries before this date.
        //For the application, in which the cash desk book is used an active address data, this cutoffdate marks the current transactions.
        if ((DatumStart.Date is DateTime) && (ConfigIdF != "Zusatz"))
        {
          ((OKDateColumn) DGVPositionen.Columns[Col_Datum.ColumnName]).ReferenceDate = (DateTime) DatumStart.Date;
        }
        else
        {
          ((OKDateColumn) DGVPositionen.Columns[Col_Datum.ColumnName]).ReferenceDate = DateTime.Today;
        }
      }

      if (!IsRemote)
      {
        //Hookup the button events as first call. Otherwiese strange behave on locking the book.
        BtnKassenbuchSperren.Click += BtnKassenbuchSperren_Click;
        BtnHistorie.Click += BtnHistorie_Click;
        BtnZaehlprotokoll.Click += BtnZaehlprotokoll_Click;
        OkSplitContainer_MasterDetail.Panel2Collapsed = true;
      }

      // In default-settings mode locking, history and counting controls are hidden and deletion
      // disabled; returning here also skips the lock state, row type helper and initial save.
      if (Local_ConfigIdP == "Grundeinstellung")
      {
        BtnKassenbuchSperren.Visible = false;
        BtnHistorie.Visible = false;
        BtnZaehlprotokoll.Visible = false;
        LblDatumSperrung.Visible = false;
        DatumSperrung.Visible = false;
        CmdDelete.Enabled = false;
        return;
      }

      SetGUISperrung(isLocked);
      //Diese Instanz ist erst am Ende dieser Methode wirklich aufgesetzt.
      // Solange hier nochmal ein Aufruf rein geht, muss die RowTypeKonsistenz erhalten bleiben.
      RTH = new KassenbuchDetail_RowTypesHelper(this, DGVPositionen, SperrungPic);

      // If there are new created Diskrete Kassenbücher, the configuration is taken from the master instance.
      // So we have to save the actual as default files for the next ones.
      // There are two cases for the occurence: 
      // 1) The create command action could not commit the initial ConstData rows.
      // 2) And there was no reload of the plugin after the first creation, obviously both actions take place in the same session.
      // The reload case occur, too, but the commit situation is then invalid and not detected. Then there all parameters are already set.
      if (!IsRemote && !isLocked && IsNewlyCreatedKassenbuch && (ConfigIdF != "Zusatz"))
      {
        SaveWorkingDataSetImpl(false);
      }
    }

    /// <summary>
    /// Zeigt für die aktuelle Datensatzposition die Versionshistorie.
    /// Im Grunde wird ein DataView zum Inhalt des DataGridViews erzeugt mit einem aktuellen Filter für den Schlüsselwert
    /// der angeklickten Datensatzposition.
    /// Filter-Ausdruck: <Primary Key Column>='<Primary Key Value>'
    /// Da nur ein Wert zum filtern vorliegt, wird keine Prüfung auf Duplikate oder NULLs gemacht.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void DGVPositionen_CurrentCellChanged(object sender, EventArgs e)
    {
      System.Drawing.Point location = DGVPositionen.CurrentCellAddress;
      if (location.Y == -1)
      {
        return;
      }

      DataRow row = DataTableInBindingSourceTools.GetDataRow(DGVPositionen.DataSource as BindingSource,
                                                              DGVPositionen.CurrentCellAddress.Y);
      if (row == null)
      {
        return;
      }

      // Re-selecting a cell on the same row does not rebuild the history view.
      if (Equals(_lastRowID, row[DbManager.EnsurePrimaryKey(row.Table)[0]]))
      {
        return;
      }

      _lastRowID = row[DbManager.EnsurePrimaryKey(row.Table)[0]];

      // The history load is kept as a delegate so it can run later when the history grid becomes
      // visible, and runs at once only if it is visible now.
      SetHistoryDataSource = delegate
        {
          DataView dataView = KassenbuchDetailHelper.GetHistorieDataView(row);
          if (dataView == null)
          {
            return;
          }
          CleanUpDataSource(DGVHistorie);
          // Mono's BindingSource clears the bound view's row filter (.NET keeps it): the filter is set again as the source's own
          string filter = dataView.RowFilter;
          var ds = new OKBindingSource(dataView, null) { Filter = filter };
          DGVHistorie.DataSource = ds;
          DGVHistorie.SetLastState();
        };

      if (DGVHistorie.Visible)
      {
        SetHistoryDataSource();
      }
    }

    #region Performance

    private void CleanUpDataSource(OKGrid DGV)
    {
    }

    #endregion Performance

    #region Force ReadOnly-Prop to GUI when first needed

    private bool? _firstGUIReadOnlyCall
    {
      get { return __firstGUIReadOnlyCall; }
      set
      {
        __firstGUIReadOnlyCall = value;
        GUIHelpers.GetInputControlStyleParameters(DGVPositionen, out _DGVBackColor, out _DGVForeColor,
                                                  out _DGVReadOnly);
      }
    }

    #endregion Force ReadOnly-Prop to GUI when first needed
  }
}
