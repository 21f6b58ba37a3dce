/*
 * Handles the article grid's events: switching a row's line type, mirroring the current row's
 * description into the Bezeichnung control, opening drop-down searches from a click or a key, and
 * comparing rows for sorting. A change in the Typ column goes through two steps in the grid's
 * order. CellValidating warns about values that will be lost and may cancel the change, and it
 * records whether the change switches context. CellValidated then clears, defaults and cleans the
 * row's columns based on that flag. Both steps look up a type's columns by name through the
 * mapping dictionary of the bound DataTable, so names the table lacks are skipped.
 */
using IxvoTia.OfficeKit.DataBase;
using IxvoTia.OfficeKit.DataBase.DataTableTyping;
using IxvoTia.OfficeKit.Krypton.Navigator;
using IxvoTia.OfficeKit.Krypton.Toolkit;
using IxvoTia.OfficeKit.Memento;
using IxvoTia.OfficeKit.Shared;
using static IxvoTia.OfficeKit.Shared.DataColumnParser;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

namespace IxvoTia.Wo5.GUITools.ArtikelGridHelpers
{
    public partial class ArtikelGridHelper : Component,ISupportInitialize, IMementoOwner, INeedOwnedSearchDefinitionExtender
    {
        #region DataGrid

        #region Calculation

        /// <summary>
        /// Runs before a Typ edit commits. It compares the cell's stored value with the drop-down's
        /// selection. If the new type would empty columns that still hold data, it lists them in a
        /// message box, and Cancel keeps the old type. Only cells of the Typ column with an open
        /// choice drop-down editor are handled. The new row is skipped because it has no bound row
        /// yet.
        /// </summary>
        private void DGVArtikel_CellValidating(object sender, DataGridViewCellValidatingEventArgs e)
        {
            if (((DataGridView)DGVArtikel).NewRowIndex == e.RowIndex)
            {
                return;
            }

            DataGridViewColumn col = ((DataGridView)DGVArtikel).Columns[e.ColumnIndex];
            DataColumnParseResult dcParseRes = new DataColumnParseResult(col.DataPropertyName);

            if (!string.Equals(dcParseRes.DataColumnName, "Typ"))
            {
                return;
            }

            var ed = (OKChoiceDropDownEditingControl)((DataGridView)DGVArtikel).EditingControl;
            if (ed == null)
            {
                return;
            }

            object OldValue = ((DataGridView)DGVArtikel)[e.ColumnIndex, e.RowIndex].Value;
            object NewValue = ed.SelectedValue;

            // Leaving the type unchanged resets the context flag, so CellValidated does not apply
            // defaults or cleaning left over from an earlier edit.
            if (object.Equals(OldValue, NewValue))
            {
                this.DGVArtikel_TypeChangeCausedContextChange = false;
                return;
            }

            // A non-int value, such as DBNull in an empty cell, counts as the standard line type.
            var OldType = OldValue is int ? (TVorgangDetailTyp_FixedChoice.ID)OldValue : this.StandardVorgangDetailTyp;
            var NewType = NewValue is int ? (TVorgangDetailTyp_FixedChoice.ID)NewValue : this.StandardVorgangDetailTyp;

            // This flag is read and reset in CellValidated, so this handler must run first.
            this.DGVArtikel_TypeChangeCausedContextChange = DGVArtikel_TypeChangeCausesContextChange(OldType, NewType);


            // NowReadOnlyColumns starts as the old type's list. The loop adds to
            // NowReadableColumns each name on the new type's list that the old list lacks. For
            // example, going from Artikel to Freitext collects Anzahl, Preis, Preis Netto, Preis
            // Brutto, MWSt, Abzug, Einheit, Position and Gruppe, while Brutto and Netto are shared
            // and removed.
            string[] NewExtraReadOnlyColumns = DGVArtikel_GetExtraReadOnlyColumns(OldType);
            string[] OldExtraReadOnlyColumns = DGVArtikel_GetExtraReadOnlyColumns(NewType);

            var NowReadableColumns = new List<string>();
            var NowReadOnlyColumns = new List<string>(NewExtraReadOnlyColumns);

            foreach (string oldCol in OldExtraReadOnlyColumns)
            {
                if (!NowReadOnlyColumns.Contains(oldCol))
                {
                    NowReadableColumns.Add(oldCol);
                }
                else
                {
                    NowReadOnlyColumns.Remove(oldCol);
                }
            }

            // The dialog is built only when some column becomes affected, so a change between
            // types with the same lists passes silently.
            if (NowReadableColumns.Count > 0)
            {
                DataTable attachedTable = DataTableInBindingSourceTools.GetAttachedDataTable(this.DGVArtikel.DataSource);

                ColumnMappingDictionary mappingDict = DataColumnParser.GetMappingDictionary(attachedTable);
                var boundRowView = this.DGVArtikel.DataSource[e.RowIndex] as DataRowView;

                var sbValues = new StringBuilder();

                // When the first default row has the old type, a column is listed only if its
                // value differs from that default row, so untouched default values cause no
                // warning. Otherwise any non-null value is listed.
                if (DGVArtikel_DefaultRows != null && DGVArtikel_DefaultRows.Length>0 && object.Equals(DGVArtikel_DefaultRows[0][mappingDict[dcParseRes.DataColumnName].Ordinal],OldValue))
                {
                    foreach (string colName in NowReadableColumns)
                    {
                        DataColumn dataCol;
                        if (mappingDict.TryGetValue(colName, out dataCol) && !object.Equals(boundRowView[dataCol.ColumnName], DGVArtikel_DefaultRows[0][dataCol.Ordinal]))
                        {
                            var DGVCol = ((DataGridView)DGVArtikel).Columns[dataCol.ColumnName];

                            if (DGVCol != null)
                            {
                                // The formatted value is shown so the user sees each value as the
                                // grid displays it.
                                var val = ((DataGridView)DGVArtikel).Rows.SharedRow(e.RowIndex).Cells[DGVCol.Index].FormattedValue;

                                sbValues.Append(colName).Append(": ").Append(val).AppendLine();
                            }
                        }
                    }

                    if (sbValues.Length > 0)
                    {
                       // The heading and two line breaks are inserted at the front of the list
                       // that was already built. The edit is cancelled only when the user answers
                       // Cancel.
                       e.Cancel = MessageBox.Show(
                           sbValues.Insert(0, Environment.NewLine).Insert(0, Environment.NewLine).Insert(0, "Folgende Einträge werden durch den geänderten Typ gelöscht:").ToString(),
                           "Typ Änderung",
                           MessageBoxButtons.OKCancel,
                           MessageBoxIcon.Asterisk) == DialogResult.Cancel;
                    }
                }
                else
                {
                    // With no matching default row, any value other than DBNull counts as data
                    // that would be lost.
                    foreach (string colName in NowReadableColumns)
                    {
                        DataColumn dataCol;
                        if (mappingDict.TryGetValue(colName, out dataCol) && !object.Equals(boundRowView[dataCol.ColumnName], DBNull.Value))
                        {
                            var DGVCol = ((DataGridView)DGVArtikel).Columns[dataCol.ColumnName];

                            if (DGVCol != null)
                            {
                                var val = ((DataGridView)DGVArtikel).Rows.SharedRow(e.RowIndex).Cells[DGVCol.Index].FormattedValue;

                                sbValues.Append(colName).Append(": ").Append(val).AppendLine();
                            }
                        }
                    }

                    if (sbValues.Length > 0)
                    {
                        e.Cancel = MessageBox.Show(
                            sbValues.Insert(0, Environment.NewLine).Insert(0, Environment.NewLine).Insert(0, "Folgende Einträge werden durch den geänderten Typ gelöscht:").ToString(), 
                            "Typ Änderung", 
                            MessageBoxButtons.OKCancel, 
                            MessageBoxIcon.Asterisk) == DialogResult.Cancel;
                    }
                }
            }
        }

        /// <summary>
        /// Runs after the Typ cell is validated. It clears the columns that are read-only for the
        /// chosen type. When CellValidating flagged a context change, it also fills empty columns
        /// with defaults and empties the type's columns to clean. It finishes by recomputing the
        /// column styles for the current cell.
        /// </summary>
        private void DGVArtikel_CellValidated(object sender, DataGridViewCellEventArgs e)
        {
            if (((DataGridView)DGVArtikel).NewRowIndex == e.RowIndex)
            {
                return;
            }

            DataGridViewColumn col = ((DataGridView)DGVArtikel).Columns[e.ColumnIndex];
            DataColumnParseResult dcParseRes = new DataColumnParseResult(col.DataPropertyName);

            if (!string.Equals(dcParseRes.DataColumnName, "Typ"))
            {
                return;
            }

            var ed = (OKChoiceDropDownEditingControl)((DataGridView)DGVArtikel).EditingControl;
            if (ed == null)
            {
                return;
            }

            object CurrentVal = ed.SelectedValue;
            // As in CellValidating, a non-int selection falls back to the standard line type.
            var CurrentType = CurrentVal is int ? (TVorgangDetailTyp_FixedChoice.ID)CurrentVal : this.StandardVorgangDetailTyp;


            // Read-only columns are cleared on every type change, even without a context change.
            // This keeps hidden values out of calculations. The cell still holds the committed type
            // here; an unchanged type clears nothing, so an article line keeps its article key.
            string[] TypeReadOnlyColumns = object.Equals(((DataGridView)DGVArtikel)[e.ColumnIndex, e.RowIndex].Value, CurrentVal) ? new string[] { } : DGVArtikel_GetExtraReadOnlyColumns(CurrentType);
            // The row is changed through its DataRowView, so the values are written to the bound
            // DataTable and not only to the grid cells.
            DataTable attachedTable = DataTableInBindingSourceTools.GetAttachedDataTable(this.DGVArtikel.DataSource);

            ColumnMappingDictionary mappingDict = DataColumnParser.GetMappingDictionary(attachedTable);
            var boundRowView = this.DGVArtikel.DataSource[e.RowIndex] as DataRowView;

            bool DoInvalidateRow = false;

            foreach (string colName in TypeReadOnlyColumns)
            {
                DataColumn dataCol;
                if (mappingDict.TryGetValue(colName, out dataCol))
                {
                    string dataColName = dataCol.ColumnName;
                    // Only non-null values are cleared, and DoInvalidateRow records that a repaint
                    // is needed.
                    if (!(boundRowView[dataColName] is DBNull))
                    {
                        boundRowView[dataColName] = DBNull.Value;
                        DoInvalidateRow = true;
                    }
                }
            }

            if (this.DGVArtikel_TypeChangeCausedContextChange)
            {
                // The flag is reset right away, so the defaults are applied only once for each
                // recorded change.
                this.DGVArtikel_TypeChangeCausedContextChange = false;
                string[] TypeColumnsNeedingDefaults = DGVArtikel_GetColumnsNeedingDefaults(CurrentType);


                foreach (string colName in TypeColumnsNeedingDefaults)
                {
                    DataColumn dataCol;
                    if (mappingDict.TryGetValue(colName, out dataCol))
                    {
                        string dataColName = dataCol.ColumnName;
                        // Defaults fill only empty cells, so values already entered for the new
                        // type are kept.
                        if (boundRowView[dataColName] is DBNull)
                        {
                            var DefaultRows = this.DGVArtikel_DefaultRows;
                            // The value comes from the same column of the first default row.
                            // Without default rows it is DBNull.
                            var ColVal = DefaultRows != null && DefaultRows.Length > 0 ? DefaultRows[0][dataColName] : DBNull.Value;

                            if (ColVal is DBNull)
                            {
                                var def = new DataColumnParseResult(dataColName);
                                // When no default value exists, only a column whose extended name
                                // is Gruppe gets a fixed value of 1. Other columns stay DBNull but
                                // still mark the row for repainting.
                                switch (def.ExtDataColumnName)
	                            {
		                            case "Gruppe":
                                        boundRowView[dataColName] = 1;
                                        break;
	                            }

                            }
                            else
                            {
                                boundRowView[dataColName] = ColVal;
                            }
                            DoInvalidateRow = true;
                        }
                    }
                }

                // Cleaning happens after the defaults are filled. A name on both lists would
                // therefore end up empty.
                string[] TypeColumnsToBeCleaned = DGVArtikel_GetColumnsToClean(CurrentType);

                foreach (string colName in TypeColumnsToBeCleaned)
                {
                    DataColumn dataCol;
                    if (mappingDict.TryGetValue(colName, out dataCol))
                    {
                        string dataColName = dataCol.ColumnName;
                        if (!(boundRowView[dataColName] is DBNull))
                        {
                            boundRowView[dataColName] = DBNull.Value;
                            DoInvalidateRow = true;
                        }
                    }
                }
            }

            // Changing the DataRowView alone may leave the painted cells out of date, so the row
            // is repainted when any value changed.
            if (DoInvalidateRow)
            {
                ((DataGridView)DGVArtikel).InvalidateRow(e.RowIndex);
            }

            // The styles are recomputed after every handled Typ validation, because the row's
            // read-only columns depend on its type.
            ForceColumnStyleCalculation();
        }

        #endregion

        #region Bezeichnung

        /// <summary>
        /// Passing a null sender makes the handler skip its check for an unchanged row. The
        /// calculation and the row's read-only setup therefore always run.
        /// </summary>
        public void ForceColumnStyleCalculation()
        {
            DGVArtikel_CurrentCellChanged(null, null);
        }

        /// <summary>
        /// Runs when the grid's current cell changes or when a recalculation is forced. It sets the
        /// edit mode, mirrors the current row's description, triggers a pending calculation and
        /// applies the row's read-only columns. The last two steps run only when the row changed or
        /// no sender was given.
        /// </summary>
        private void DGVArtikel_CurrentCellChanged(object sender, EventArgs e)
        {
            int row = DGVArtikel.CurrentCellAddress.Y;
            int col = DGVArtikel.CurrentCellAddress.X;

            // On a choice drop-down column of a row that is not selected, EditOnEnter opens the
            // editor as soon as the cell is entered. Every other cell needs a keystroke or F2.
            if (col >= 0)
            {
                if (((DataGridView)DGVArtikel).Columns[col] is OKChoiceDropDownColumn && !((DataGridView)DGVArtikel).CurrentRow.Selected)
                {
                    ((DataGridView)DGVArtikel).EditMode = DataGridViewEditMode.EditOnEnter;
                }
                else
                {
                    ((DataGridView)DGVArtikel).EditMode = DataGridViewEditMode.EditOnKeystrokeOrF2;
                }
            }

            #region give current description to "Bezeichnung":

            DataColumn dataBezeichnungCol = null;

            if (this.Bezeichnung != null)
            {
                var attachedTable = DataTableInBindingSourceTools.GetAttachedDataTable(this.DGVArtikel.DataSource);
                if (attachedTable != null)
                {
                    dataBezeichnungCol = DataColumnParser.FindColumn("Bezeichnung", attachedTable);
                    // When the current cell is the description cell itself, typing in it is
                    // mirrored live through the editing-control hooks.
                    if (col != -1 && dataBezeichnungCol != null && string.Equals(((DataGridView)DGVArtikel).Columns[col].DataPropertyName, dataBezeichnungCol.ColumnName))
                    {
                        this.Bezeichnung_RegisterUpdateWhileEditing();
                    }
                }

                if (row != -1 && dataBezeichnungCol != null)
                {
                    try
                    {
                        var sharedRow = ((DataGridView)DGVArtikel).Rows.SharedRow(row);
                        var sharedCell = sharedRow.Cells[dataBezeichnungCol.ColumnName];
                        // A row that is still shared reports its cells with RowIndex -1, and then
                        // the text is left unchanged.
                        if (sharedCell.RowIndex >= 0)
                        {
                            Bezeichnung.Text = sharedCell.FormattedValue.ToString();
                        }
                    }
                    catch { Bezeichnung.Text = string.Empty; }
                }
                else
                {
                    Bezeichnung.Text = string.Empty;
                }
            }
            #endregion give current description to ...

            // no userEvent!:
            if (LastCurrRowIndex == row && sender!=null)
            {
                return;
            }
            LastCurrRowIndex = row;

            #region update calculation

            // The calculation is started on OwnerForm, so it runs only once that form has a window
            // handle.
            if (Calculation != null && Calculation.IsInitiallized && Calculation.NeedsCalculation && OwnerForm.IsHandleCreated)
            {
                Calculation.InvokeCalculateResult(OwnerForm);
            }

            #endregion update calculation

            // A forced call clears the remembered row type before the read-only setup for the row
            // runs.
            if (sender == null)
            {
                this.LastCurrentRowType = null;
            }

            DGVArtikel_SetColumnReadOnlyForRow(row);
        }
        #endregion

        #region Grid: Search-Keys (MidFix)



        /// <summary>
        /// Must be paired with DGVArtikel_DeactivateDropSearchWatching. Calling it twice subscribes
        /// each handler twice, and each search would then be triggered twice.
        /// </summary>
        private void DGVArtikel_ActivateDropSearchWatching()
        {
            this.DGVArtikel.KeyDown += DGVArtikel_SearchKeyDown;
            ((DataGridView)DGVArtikel).CellMouseClick += DGVArtikel_SearchCellMouseClick;
        }

        /// <summary>
        /// A click on the search button area of a drop-down search cell in the current row moves to
        /// that cell, enters edit mode with the text selected and starts the search. Clicks on the
        /// row header (column -1) and on other rows are ignored.
        /// </summary>
        private void DGVArtikel_SearchCellMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            if (e.ColumnIndex == -1)
            {
                return;
            }

            if (e.RowIndex == ((DataGridView)DGVArtikel).CurrentCellAddress.Y)
            {
                var searchCol = ((DataGridView)DGVArtikel).Columns[e.ColumnIndex] as IColumnSearchDropDownHandling;
                if (searchCol != null && searchCol.IsDropDownSearch)
                {
                    if (searchCol.SearchTrigger != null)
                    {
                        Rectangle cellRect = ((DataGridView)DGVArtikel).GetCellDisplayRectangle(e.ColumnIndex, e.RowIndex, false);

                        // The button is a square at the cell's right edge, with a side of the
                        // smallest of the cell height, the cell width and 20. For a 100×22 cell it
                        // covers x 80–100 over the full height. e.Location is relative to the
                        // cell.
                        var clickedSearchButtonRect = new Rectangle(cellRect.Width - Math.Min(cellRect.Height, Math.Min(cellRect.Width, 20)), 0, Math.Min(cellRect.Height, Math.Min(cellRect.Width, 20)), cellRect.Height);

                        if (clickedSearchButtonRect.Contains(e.Location))
                        {
                            // Moving the current cell can throw, for example when the grid's own
                            // validation refuses to leave the old cell. In that case the click
                            // does nothing.
                            if (((DataGridView)DGVArtikel).CurrentCellAddress.X != e.ColumnIndex)
                            {
                                try
                                {
                                    ((DataGridView)DGVArtikel).CurrentCell = ((DataGridView)DGVArtikel)[e.ColumnIndex, e.RowIndex];
                                }
                                catch { return; }
                            }
                            if (!((DataGridView)DGVArtikel).CurrentCell.IsInEditMode)
                            {
                                ((DataGridView)DGVArtikel).BeginEdit(selectAll: true);
                            }
                            // A search that is already running is not started again.
                            if (!searchCol.SearchTrigger.Searching)
                            {
                                searchCol.SearchTrigger.TryTriggerSearch();
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Alt+Down on a drop-down search column opens the search for the current cell. The key is
        /// swallowed only if a search was actually started, so otherwise the grid still gets it.
        /// </summary>
        private void DGVArtikel_SearchKeyDown(object sender, KeyEventArgs e)
        {
            // The method returns only when both coordinates of the current cell are negative,
            // meaning there is no current cell.
            if (DGVArtikel.CurrentCellAddress.X < 0 && DGVArtikel.CurrentCellAddress.Y < 0)
            {
                return;
            }

            var searchCol = ((DataGridView)DGVArtikel).Columns[((DataGridView)DGVArtikel).CurrentCellAddress.X] as IColumnSearchDropDownHandling;
            if (searchCol != null && searchCol.IsDropDownSearch)
            {
                // Back | Space is the value 40, which equals Keys.Down, so this matches Alt+Down.
                if (searchCol.SearchTrigger != null && e.KeyData == (Keys.Back | Keys.Space | Keys.Alt))
                {
                    if (!((DataGridView)DGVArtikel).CurrentCell.IsInEditMode)
                    {
                        ((DataGridView)DGVArtikel).BeginEdit(selectAll: true);
                    }
                    if (!searchCol.SearchTrigger.Searching && searchCol.SearchTrigger.TryTriggerSearch())
                    {
                        e.Handled = true;
                        e.SuppressKeyPress = true;
                    }
                }
            }
        }


        // Edit Deactivate Event Handling:

        private void DGVArtikel_DeactivateDropSearchWatching()
        {
            // Removes exactly the handlers added by DGVArtikel_ActivateDropSearchWatching.
            this.DGVArtikel.KeyDown -= DGVArtikel_SearchKeyDown;
            ((DataGridView)DGVArtikel).CellMouseClick -= DGVArtikel_SearchCellMouseClick;
        }
        #endregion

        #region Bezeichnung

        /// <summary>
        /// Mirrors typing in the description cell into Bezeichnung. If an editing control is
        /// already open, its TextChanged is tracked until the cell is validated. Otherwise it waits
        /// for the editor to open, and CellLeave drops that wait if the user leaves without
        /// editing.
        /// </summary>
        private void Bezeichnung_RegisterUpdateWhileEditing()
        {
            if (((DataGridView)DGVArtikel).EditingControl != null)
            {
                BezeichnungEditingControl = ((DataGridView)DGVArtikel).EditingControl;
                ((DataGridView)DGVArtikel).CellValidated += BezeichnungDGVArtikel_CellValidated;
                ((DataGridView)DGVArtikel).EditingControl.TextChanged += BezeichnungEditingControl_TextChanged;
            }
            else
            {
                ((DataGridView)DGVArtikel).EditingControlShowing += BezeichnungDGVArtikel_EditingControlShowing;
                ((DataGridView)DGVArtikel).CellLeave += BezeichnungDGVArtikel_CellLeave;
            }
        }

        /// <summary>
        /// Leaving the cell without opening an editor removes both waiting handlers, so none of
        /// them stays attached.
        /// </summary>
        private void BezeichnungDGVArtikel_CellLeave(object sender, DataGridViewCellEventArgs e)
        {
            ((DataGridView)DGVArtikel).CellLeave -= BezeichnungDGVArtikel_CellLeave;
            ((DataGridView)DGVArtikel).EditingControlShowing -= BezeichnungDGVArtikel_EditingControlShowing;
        }

        /// <summary>
        /// Both waiting handlers are removed first, so only one of them ever fires. Registration is
        /// then run again, which takes the editing-control branch once the grid exposes its editor.
        /// </summary>
        private void BezeichnungDGVArtikel_EditingControlShowing(object sender, DataGridViewEditingControlShowingEventArgs e)
        {
            ((DataGridView)DGVArtikel).CellLeave -= BezeichnungDGVArtikel_CellLeave;
            ((DataGridView)DGVArtikel).EditingControlShowing -= BezeichnungDGVArtikel_EditingControlShowing;
            Bezeichnung_RegisterUpdateWhileEditing();
        }

        /// <summary>
        /// Ends live mirroring. It detaches TextChanged, drops the stored editor and shows the
        /// committed cell value, which becomes null if the value is not a string. It always
        /// unsubscribes itself, so it runs once per registration.
        /// </summary>
        private void BezeichnungDGVArtikel_CellValidated(object sender, DataGridViewCellEventArgs e)
        {
            if (this.BezeichnungEditingControl != null)
            {
                this.BezeichnungEditingControl.TextChanged -= BezeichnungEditingControl_TextChanged;
                this.BezeichnungEditingControl = null;

                this.Bezeichnung.Text = ((DataGridView)DGVArtikel).Rows.SharedRow(e.RowIndex).Cells[e.ColumnIndex].Value as string;
            }
            ((DataGridView)DGVArtikel).CellValidated -= BezeichnungDGVArtikel_CellValidated;
        }

        /// <summary>
        /// Copies each keystroke's text while an editor is tracked. The null check covers events
        /// that arrive after CellValidated has dropped the editor.
        /// </summary>
        private void BezeichnungEditingControl_TextChanged(object sender, EventArgs e)
        {
            if (BezeichnungEditingControl != null)
            {
                this.Bezeichnung.Text = BezeichnungEditingControl.Text;
            }
        }
        #endregion

        #region Artikelgrid: Sorting

        /// <summary>
        /// Orders rows by the ordinal string form of the sorting column, so numbers compare as
        /// text: "10" sorts before "9", and DBNull becomes an empty string and sorts first. RS is
        /// read with a column object taken from LS's table, so both rows must belong to that table.
        /// </summary>
        private int DGVArtikelSortGroupChildren(DataRow LS, DataRow RS)
        {
            DataColumn sortingCol = LS.Table.Columns[this.RowSortingHelper.SortingColumnName];

            return string.CompareOrdinal(LS[sortingCol].ToString(), RS[sortingCol].ToString());
        }
        #endregion

        #region artikelgrid: Rowtype logik

        /// <summary>
        /// Moves among Gruppe, Position and Artikel keep the context, and every other move changes
        /// it. For example, Artikel to Position returns false, Artikel to Freitext returns true,
        /// and any change from Freitext returns true.
        /// </summary>
        private bool DGVArtikel_TypeChangeCausesContextChange(TVorgangDetailTyp_FixedChoice.ID oldType, TVorgangDetailTyp_FixedChoice.ID newType)
        {
            switch (oldType)
            {
                case TVorgangDetailTyp_FixedChoice.ID.Gruppe:
                case TVorgangDetailTyp_FixedChoice.ID.Position:
                case TVorgangDetailTyp_FixedChoice.ID.Artikel:
                    return newType != TVorgangDetailTyp_FixedChoice.ID.Gruppe && newType != TVorgangDetailTyp_FixedChoice.ID.Artikel && newType != TVorgangDetailTyp_FixedChoice.ID.Position;

                default:
                    return true;
            }
        }

        /// <summary>
        /// Names the columns a line type makes read-only. These are cleared in CellValidated and
        /// trigger the loss warning in CellValidating. Types not listed get only Brutto and Netto.
        /// </summary>
        private string[] DGVArtikel_GetExtraReadOnlyColumns(TVorgangDetailTyp_FixedChoice.ID Typ)
        {
            switch (Typ)
            {
                case TVorgangDetailTyp_FixedChoice.ID.Freitext:
                    return new string[] { "Anzahl", "Preis", "Preis Netto", "Preis Brutto", "MWSt", "Abzug", "Einheit", "Position", "Gruppe", "Brutto", "Netto" };
                case TVorgangDetailTyp_FixedChoice.ID.MiddleHeadline:
                    return new string[] { "Brutto", "Netto" };
                case TVorgangDetailTyp_FixedChoice.ID.MiddleHeadlineWithoutDelete:
                    return new string[] { "Brutto", "Netto" };
                case TVorgangDetailTyp_FixedChoice.ID.MidGrid:
                    return new string[] { "Artikel", "Brutto", "Netto" };
                case TVorgangDetailTyp_FixedChoice.ID.Gruppe:
                    return new string[] { "Brutto", "Netto" };
                case TVorgangDetailTyp_FixedChoice.ID.Position:
                    return new string[] { "Brutto", "Netto" };
                case TVorgangDetailTyp_FixedChoice.ID.Artikel:
                    return new string[] { "Artikel", "Brutto", "Netto" };
                case TVorgangDetailTyp_FixedChoice.ID.Bestand:
                    return new string[] { "Anzahl", "Preis", "Preis Netto", "Preis Brutto", "MWSt", "Abzug", "Einheit", "Position", "Gruppe", "Brutto", "Netto" };
                case TVorgangDetailTyp_FixedChoice.ID.UssProp:
                case TVorgangDetailTyp_FixedChoice.ID.ProdHis:
                    return new string[] { "Artikel", "Anzahl", "Preis", "Preis Netto", "Preis Brutto", "MWSt", "Abzug", "Einheit", "Position", "Artikel Nr", "Gruppe", "Brutto", "Netto" };
                case TVorgangDetailTyp_FixedChoice.ID.AIkBinding:
                    return new string[] { "Artikel", "Anzahl", "Preis", "Preis Netto", "Preis Brutto", "MWSt", "Abzug", "Einheit", "Position", "Bezeichnung", "Artikel Nr", "Gruppe", "Brutto", "Netto" };
                default:
                    return new string[] { "Brutto", "Netto" };
            }

        }

        /// <summary>
        /// Names the columns to empty after a context-changing switch to the type. Types not listed
        /// clean nothing, so an article key survives switches to them.
        /// </summary>
        private string[] DGVArtikel_GetColumnsToClean(TVorgangDetailTyp_FixedChoice.ID Typ)
        {
            switch (Typ)
            {
                case TVorgangDetailTyp_FixedChoice.ID.Freitext:
                    return new string[] { "Artikel", "Artikel Nr" };
                case TVorgangDetailTyp_FixedChoice.ID.MiddleHeadline:
                    return new string[] { "Artikel", "Artikel Nr" };
                case TVorgangDetailTyp_FixedChoice.ID.MiddleHeadlineWithoutDelete:
                    return new string[] { "Artikel", "Artikel Nr" };
                case TVorgangDetailTyp_FixedChoice.ID.MidGrid:
                    return new string[] { };
                case TVorgangDetailTyp_FixedChoice.ID.Gruppe:
                    return new string[] { "Artikel", "Artikel Nr" };
                case TVorgangDetailTyp_FixedChoice.ID.Position:
                    return new string[] { "Artikel", "Artikel Nr" };
                case TVorgangDetailTyp_FixedChoice.ID.Artikel:
                    return new string[] { };
                case TVorgangDetailTyp_FixedChoice.ID.Bestand:
                    return new string[] { "Artikel", "Artikel Nr" };
                case TVorgangDetailTyp_FixedChoice.ID.UssProp:
                case TVorgangDetailTyp_FixedChoice.ID.ProdHis: 
                    return new string[] { };
                case TVorgangDetailTyp_FixedChoice.ID.AIkBinding:
                    return new string[] { };
                default:
                    return new string[] { };
            }
        }

        /// <summary>
        /// Names the columns that get default values after a context-changing switch to the type.
        /// MiddleHeadlineWithoutDelete, Gruppe and Position leave out Bezeichnung, so their
        /// existing text stays. Types not listed get no defaults.
        /// </summary>
        private string[] DGVArtikel_GetColumnsNeedingDefaults(TVorgangDetailTyp_FixedChoice.ID Typ)
        {
            switch (Typ)
            {
                case TVorgangDetailTyp_FixedChoice.ID.MiddleHeadline:
                    return new string[] { "Einheit", "Anzahl", "MWSt", "Abzug", "Position", "Gruppe", "Bezeichnung" };
                case TVorgangDetailTyp_FixedChoice.ID.MiddleHeadlineWithoutDelete:
                    return new string[] { "Einheit", "Anzahl", "MWSt", "Abzug", "Position", "Gruppe" };
                case TVorgangDetailTyp_FixedChoice.ID.MidGrid: 
                    return new string[] { "Einheit", "Anzahl", "MWSt", "Abzug", "Position", "Gruppe", "Bezeichnung" };
                case TVorgangDetailTyp_FixedChoice.ID.Gruppe:
                case TVorgangDetailTyp_FixedChoice.ID.Position:
                    return new string[] { "Einheit", "Anzahl", "MWSt", "Abzug", "Position", "Gruppe" };
                case TVorgangDetailTyp_FixedChoice.ID.Artikel:
                    return new string[] { "Einheit", "Anzahl", "MWSt", "Abzug", "Position", "Gruppe", "Bezeichnung" };
                default:
                    return new string[] { };
            }
        }
        #endregion

        #endregion
    }
}
