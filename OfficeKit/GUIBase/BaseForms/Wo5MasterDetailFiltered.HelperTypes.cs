/*
 * Declares the helper types of the filtered master-detail window: enums for trigger kinds, detail
 * loading modes and refresh policy, delegate signatures, mementos that save page filter and search
 * state, and grid selection snapshots. A snapshot is taken from a DataGridView before its data
 * changes, through CreateInstance or a constructor, and later applied with Restore. Restore moves
 * the current cell, clears the selection and reapplies the saved one. The position-based variant
 * stores cell, row and column indexes. The key-based variant stores column names and
 * first-primary-key values and finds the rows again through the OKBindingSource.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Data;

using IxvoTia.OfficeKit.Data;
using IxvoTia.OfficeKit.Data.Conditions;
using IxvoTia.OfficeKit.Data.Conditions.Sorting;
using IxvoTia.OfficeKit.Plugin;
using IxvoTia.Wo5.GUITools;
using IxvoTia.Wo5.GUITools.Helpers;
using IxvoTia.OfficeKit.Memento;
using SimmoTech.Utils.Serialization;


using IxvoTia.OfficeKit.Business;
using IxvoTia.OfficeKit.Remoting;
using IxvoTia.OfficeKit.Plugin.Communication;

namespace IxvoTia.OfficeKit.GUIBase.BaseForms
{
    /// <summary>
    /// Erbt von Wo5MasterDetail stellt aber auf der Masterseite die Möglichkeit eine Tabelle nach einem Index und einer Sortierung zu Filtern bereit.
    /// </summary>
    public partial class Wo5MasterDetailFiltered : Wo5MasterDetailWindow, IMementoOwner
    {
        #region Fremde Enums
        /// <summary>
        /// Gibt die Operatoren an, Zeittype variablen als Metatag belegt werden können
        /// </summary>
        protected enum TriggerTyp
        {
            /// <summary>
            /// Über diesen Trigger werden alle Metatags einer Zeitvariable versorgt, welche durch ein actual::KeyValDetail ausgelöst werden
            /// und somit die DetailDaten im ersten Arbeitsschritt in Abhängigkeit der Mastervariablen aktualisiert werden finden sollen
            /// </summary>
            ActualDetailPage = 0,

            /// <summary>
            /// Über diesen Trigger werden alle Metatags einer Zeitvariable versorgt, welche durch ein actual::KeyValMaster ausgelöst werden
            /// und somit über die KeyValDetail und weitere MetaTags ihre untergeordneten Variablen aktualisieren.
            /// </summary>
            ActualMasterPage = 1,

            /// <summary>
            /// Über diesen Trigger werden alle Metatags versorgt, welche durch das aktuelle Element des Detailsdataset ausgelöst werden
            /// </summary>
            CurrentItemChanged = 2
        }

        /// <summary>
        /// Gibt als Enumeration die möglichen Arten der Versorgung des DetailDataSets an.
        /// </summary>
        public enum DataSetLoaderMode
        {
            /// <summary>
            /// DetailDataSet kann nicht versorgt werden, da kein Wert für ParentKey gegeben ist.
            /// </summary>
            None = 0,

            /// <summary>
            /// Über diese Methode wird das DatasetOhne Verbindung zum dBase angelegt, die abstrakte Methode
            /// "FilledXDataSet" ist zu überschreiben und sollte die IxvoTia.Wo5.GUITools.TableConverterow überschreiben
            /// für die notwendigen Konvertierungen
            /// </summary>
            BigSet = 1,

            /// <summary>
            /// Wird über das ClonedDataSet umgesetzt
            /// </summary>
            Standard = 2,

            /// <summary>
            /// As integers this is Standard (2) plus BigSet (1); RefreshService_BigSet likewise
            /// equals RefreshService (4) plus BigSet (1).
            /// </summary>
            Standard_BigSet = 3,

            /// <summary>
            /// lädt Listendaten mittels Service 
            /// </summary>
            RefreshService = 4,

            RefreshService_BigSet = 5,


            DirectQueryAccess = 6,

            /// <summary>
            /// lädt Detaildaten einer PageSession mittels Service 
            /// </summary>
            PageSession = 8,

            TopSession = 16,

            Session = 32
        }


        /// <summary>
        /// eine Enumeration die angibt, ob es einen Service gibt und ob dieser bei der Anforderung der Daten
        /// auch angerufen werden soll oder nicht. Bei Gridfilter und vergleichbaren 
        /// Anforderungen kann der Service übergangen werden
        /// </summary>
        protected enum RefreshData
        {
            /// <summary>
            /// muss zwingend der Service angerufen werden
            /// </summary>
            Always,

            /// <summary>
            /// sollte der Service angerufen werden, aber nicht in Ausnahmefälle, ist eine Filterung notwendig, dann wird auf die in der Oberklasse
            /// implementierten Filtermethoden zurückgegriffen
            /// </summary>
            IfNeeded
        }
        #endregion

        #region Eigene Enums und Delegate

        /// <summary>
        /// Signature for passing a refreshed DataSet, the key it belongs to and the
        /// CallbackMessages sender to a single target method.
        /// </summary>
        private delegate void RefreshDataSetInvoker(CallbackMessages<DataSet> sender, DataSet RefreshSet, string DataSetKey);
        /// <summary>
        /// Signature of a query that builds a DataSet from a boolean SQL where condition and a sort
        /// order.
        /// </summary>
        protected delegate DataSet DirectQueryHandler(SqlConditionObject<Boolean> WhereCondition, SORT Sorting);

        #endregion

        #region private Klassen

        protected partial class PageMemento : NoInternalDataMemento, IOwnedDataSerializableAndRecreatable
        {
        }
        /// <summary>
        /// Memento without content of its own: it writes an empty BitVector32 as its context and
        /// reads one back, and it reports no internal or nested data.
        /// </summary>
        protected class DataSetMemento : IxvoTia.OfficeKit.Memento.Memento, IOwnedDataSerializableAndRecreatable
        {
            #region Public Constructors ( 1 )

            public DataSetMemento()
            {
            }


            #endregion


            #region Public Properties ( 1 )

            public override Type MementoOwnerType
            {
                // Ties the memento to Wo5MasterDetailFiltered as its owner type.
                get { return typeof(Wo5MasterDetailFiltered); }
            }

            #endregion


            #region Public Methods ( 4 )

            public void DeserializeOwnedData(SerializationReader reader, object context)
            {
                // The context carries no flags, but it must still be read so that the reader
                // consumes exactly what SerializeOwnedData wrote.
                BitVector32 Context = reader.ReadOptimizedBitVector32();
            }

            public override IEnumerable<Accessor> GetInternalData()
            {

                // Yields an empty sequence.
                yield break;
            }


            public override IEnumerable<gnesteddel> GetNestedData()
            {

                // Yields an empty sequence.
                yield break;
            }


            public void SerializeOwnedData(SerializationWriter writer, object context)
            {
                BitVector32 Context = GetSerializationContext();
                // Writes only the empty context, matching the single read in DeserializeOwnedData.
                writer.WriteOptimized(Context);

            }


            #endregion


            #region Private Methods ( 1 )

            private BitVector32 GetSerializationContext()
            {
                return new BitVector32();
            }


            #endregion
        }

        /// <summary>
        /// Holds a page's filter string, search column, search text and a grid selection snapshot.
        /// Only the three strings pass through SerializeOwnedData and DeserializeOwnedData;
        /// GridSelection is not written to the stream.
        /// </summary>
        protected class FilteredTableOnPageMemento : NeitherNestedNorInternalDataMemento, IOwnedDataSerializableAndRecreatable
        {
            #region Constants ( 3 )

            /// <summary>
            /// Masks for the BitVector32 indexer; 1, 2 and 4 are distinct single bits, so the flags
            /// do not overlap. Example: with Filter and SearchText set and SearchColumn empty, the
            /// context's data is 1 + 4 = 5.
            /// </summary>
            private const int HasFilter = 1;
            private const int HasSearchColumn = 2;
            private const int HasSearchText = 4;

            #endregion


            #region Fields ( 4 )

            public string Filter;
            public GridSelectionSettings GridSelection;
            public string SearchColumn;
            public string SearchText;

            #endregion
            public FilteredTableOnPageMemento()
            {
            }

            public override Type MementoOwnerType
            {
                get { return typeof(Wo5MasterDetailFiltered); }
            }

            private BitVector32 GetSerializationContext()
            {
                BitVector32 context = new BitVector32();
                // Null and empty strings both clear the flag, so an empty value is not written,
                // and after reading the field keeps its prior value (null on a freshly constructed
                // memento).
                context[HasFilter] = !string.IsNullOrEmpty(Filter);
                context[HasSearchColumn] = !string.IsNullOrEmpty(SearchColumn);
                context[HasSearchText] = !string.IsNullOrEmpty(SearchText);
                return context;
            }

            public void SerializeOwnedData(SerializationWriter writer, object context)
            {
                BitVector32 Context = GetSerializationContext();
                // Writes must come in the same order as the reads in DeserializeOwnedData: context
                // first, then Filter, SearchColumn and SearchText, each only if its flag is set.
                writer.WriteOptimized(Context);
                if (Context[HasFilter])
                    writer.WriteOptimized(Filter);
                if (Context[HasSearchColumn])
                    writer.WriteOptimized(SearchColumn);
                if (Context[HasSearchText])
                    writer.WriteOptimized(SearchText);
            }

            public void DeserializeOwnedData(SerializationReader reader, object context)
            {
                // The flags read here decide which strings follow in the stream. For context 5,
                // Filter and SearchText are read and SearchColumn is left unchanged.
                BitVector32 Context = reader.ReadOptimizedBitVector32();
                if (Context[HasFilter])
                    Filter = reader.ReadOptimizedString();
                if (Context[HasSearchColumn])
                    SearchColumn = reader.ReadOptimizedString();
                if (Context[HasSearchText])
                    SearchText = reader.ReadOptimizedString();
            }
        }

        /// <summary>
        /// Base of the selection snapshots. A subclass captures the grid's state in its constructor
        /// and implements RestoreCurrentCell and RestoreSelection; Restore calls them in a fixed
        /// order.
        /// </summary>
        protected abstract class GridSelectionSettings
        {
            #region Abstract Methods ( 2 )

            protected abstract void RestoreCurrentCell(DataGridView Grid);

            protected abstract void RestoreSelection(DataGridView Grid);
            #endregion


            #region Public Methods ( 1 )

            public void Restore(DataGridView Grid)
            {
                try
                {
                    //Wenn der Shared Cache die Referenz aktualisieren möchte, kann es passieren, dass in der aktuellen Collection noch keine Zeilen beinhaltet sind
                    //wenn TableConverter null liefert.
                    // Also when the counts agree: a page change filters in the page's rows while the source's list events are
                    // suspended, and the total and the relation-bound details learn of them only by this reset.
                    if (Grid.DataSource is OKBindingSource)
                        ResetBindings((OKBindingSource)Grid.DataSource);
                    // Taken before RestoreCurrentCell, because that may set CurrentCell to null,
                    // which would make the address's X -1.
                    int currentColumnIndex = Grid.CurrentCellAddress.X;
                    // The current cell is set first, and the selection is cleared afterwards, so
                    // that only the snapshot's cells end up selected.
                    RestoreCurrentCell(Grid);
                    DeselectAll(Grid);
                    RestoreSelection(Grid);
                    // Counts the restored selection so it can be checked after a fallback current
                    // row has been chosen.
                    int prevTotalSelectedCells = Grid.GetCellCount(DataGridViewElementStates.Selected);
                    if (Grid.CurrentRow == null)
                    {
                        // No row could be made current from the snapshot, so a standard row is
                        // chosen in the column that was current before.
                        GridSelectionSettings.StandardCurrentRow(Grid, currentColumnIndex);
                        // Moving the current cell can change the grid's selection. If fewer cells
                        // are selected than after the restore, the snapshot's selection is applied
                        // again.
                        if (prevTotalSelectedCells > Grid.GetCellCount(DataGridViewElementStates.Selected))
                            RestoreSelection(Grid);
                    }

                }
                catch (IndexOutOfRangeException)
                {
                    //DataSource ist aufgrund von Sortierung und Aktualisierung nicht in der Lage die SelectedCells zurückzuliefern
                }
            }


            #endregion


            #region Protected and Internal Methods ( 5 )
            /// <summary>
            /// Has an effect only while the source's list-changed events are suspended. It resumes
            /// them, makes bound controls reread the list through ResetBindings(false) (list
            /// contents, not the schema), and suspends them again in finally. The suspended state
            /// is therefore kept even when the reset throws.
            /// </summary>
            protected static void ResetBindings(OKBindingSource BS)
            {
                if (BS != null && BS.IsEventSuspended)
                {
                    BS.ResumeListChangedEvents();
                    try
                    {
                        ResetBindings(BS);
                        BS.ResetBindings(false);
                    }
                    finally
                    {
                        BS.SuspendListChangedEvents();
                    }
                }
            }
            public static void DeselectAll(DataGridView Grid)
            {
                // Clears selected cells, rows and columns.
                Grid.ClearSelection();
            }


            /// <summary>
            /// Because the selection is cleared just before StandardCurrentRow runs, that method
            /// takes its last branch: the first row whose cell can be made current becomes current
            /// and is selected.
            /// </summary>
            public static void DeselectAllExceptStandardCurrentRow(DataGridView Grid)
            {
                ResetBindings(Grid.DataSource as OKBindingSource);
                DeselectAll(Grid);
                StandardCurrentRow(Grid);
            }


            public static void StandardCurrentRow(DataGridView Grid)
            {
                // Uses the column of the current cell, or -1 when there is none, which lets the
                // next overload pick a column.
                StandardCurrentRow(Grid, Grid.CurrentCellAddress.X);
            }


            /// <summary>
            /// Chooses a current cell from the existing state. The column is the given index, or
            /// else that of the first selected cell, or else the first visible column. The row is
            /// the topmost selected row, or else the first selected cell, or else the first row
            /// that accepts a current cell. With no visible column and no selection, nothing
            /// changes.
            /// </summary>
            public static void StandardCurrentRow(DataGridView Grid, int CurrentColumnIndexToUse)
            {
                if (CurrentColumnIndexToUse == -1)
                {
                    if (Grid.GetCellCount(DataGridViewElementStates.Selected) > 0)
                        CurrentColumnIndexToUse = Grid.SelectedCells[0].ColumnIndex;
                    else
                    {
                        DataGridViewColumn column = Grid.Columns.GetFirstColumn(DataGridViewElementStates.Visible);
                        if (column != null)
                            CurrentColumnIndexToUse = column.Index;
                        else
                            return; // recht viele Verwendungen, dass die Columns noch nicht vorhanden sind.
                    }
                }
                if (Grid.Rows.GetRowCount(DataGridViewElementStates.Selected) > 0)
                {
                    // Keeps the smallest selected row index. Example: with rows 7 and 3 selected,
                    // index ends at 3 and the current cell becomes (column, 3).
                    int index = Int32.MaxValue;
                    for (int rowIndex = Grid.Rows.GetFirstRow(DataGridViewElementStates.Selected);
                        rowIndex >= 0;
                        rowIndex = Grid.Rows.GetNextRow(rowIndex, DataGridViewElementStates.Selected))
                    {
                        index = Math.Min(index, rowIndex);
                    }
                    Grid.CurrentCell = Grid[CurrentColumnIndexToUse, index];
                }
                else if (Grid.GetCellCount(DataGridViewElementStates.Selected) > 0)
                    Grid.CurrentCell = Grid.SelectedCells[0];
                else if (Grid.RowCount > 0)
                    for (int i = 0; i < Grid.RowCount; i++)
                        try
                        {
                            Grid.CurrentCell = Grid[CurrentColumnIndexToUse, i];
                            Grid.CurrentRow.Selected = true;
                            break;
                        }
                        catch
                        {
                        }
            }
            #endregion

            /// <summary>
            /// Uses the key-based snapshot when the table has a primary key, so the selection
            /// follows records rather than positions. It passes true so that the snapshot deselects
            /// the grid while capturing. The source passed in is null when the grid's DataSource is
            /// not an OKBindingSource.
            /// </summary>
            internal static GridSelectionSettings CreateInstance(DataGridView Grid, DataTable Table)
            {
                if (Table != null && Table.PrimaryKey.Length > 0)
                    return new GridSelectionSettingsPrimaryKey(Grid, Grid.DataSource as OKBindingSource, Table, true);
                else
                    return new GridSelectionSettingsIndex(Grid);
            }
        }

        /// <summary>
        /// Snapshot by position. After rows are inserted, removed or sorted, the same row, column
        /// and cell indexes are selected again, whatever records now sit there.
        /// </summary>
        protected class GridSelectionSettingsIndex : GridSelectionSettings
        {
            #region Fields ( 4 )

            private Point CurrentCell;
            private Point[] SelectedCells;
            private int[] SelectedColumns;
            private int[] SelectedRows;

            #endregion

            #region Constructors ( 1 )

            /// <summary>
            /// Copies the current cell address and the indexes of the selected cells, rows and
            /// columns; the grid itself is left unchanged.
            /// </summary>
            public GridSelectionSettingsIndex(DataGridView Grid)
            {
                CurrentCell = Grid.CurrentCellAddress;
                SelectedCells = new Point[Grid.SelectedCells.Count];
                for (int i = 0; i < Grid.SelectedCells.Count; i++)
                {
                    DataGridViewCell cell = Grid.SelectedCells[i];
                    SelectedCells[i] = new Point(cell.ColumnIndex, cell.RowIndex);
                }
                SelectedRows = new Int32[Grid.SelectedRows.Count];
                for (int i = 0; i < Grid.SelectedRows.Count; i++)
                {
                    DataGridViewRow row = Grid.SelectedRows[i];
                    SelectedRows[i] = row.Index;
                }
                SelectedColumns = new Int32[Grid.SelectedColumns.Count];
                for (int i = 0; i < Grid.SelectedColumns.Count; i++)
                {
                    DataGridViewColumn column = Grid.SelectedColumns[i];
                    SelectedColumns[i] = column.Index;
                }
            }

            #endregion

            #region Protected Methods ( 2 )

            protected override void RestoreCurrentCell(DataGridView Grid)
            {
                // Indexes beyond the grid's current size clear the current cell. Example: snapshot
                // (2, 10) on a grid that now has 8 rows leaves CurrentCell null.
                if (CurrentCell.X > -1 && CurrentCell.Y > -1
                    && CurrentCell.X < Grid.Columns.Count && CurrentCell.Y < Grid.Rows.Count)
                    Grid.CurrentCell = Grid[CurrentCell.X, CurrentCell.Y];
                else
                    Grid.CurrentCell = null;
            }
            /// <summary>
            /// Applies columns first, then rows, then cells; saved indexes that are no longer below
            /// the current column or row count are skipped.
            /// </summary>
            protected override void RestoreSelection(DataGridView Grid)
            {
                foreach (int index in SelectedColumns)
                    if (index < Grid.Columns.Count)
                    {
                        DataGridViewColumn column = Grid.Columns[index];
                        column.Selected = true;
                    }
                foreach (Int32 index in SelectedRows)
                    if (index < Grid.Rows.Count)
                    {
                        DataGridViewRow row = Grid.Rows[index];
                        row.Selected = true;
                    }
                foreach (Point point in SelectedCells)
                    if (point.X < Grid.Columns.Count && point.Y < Grid.Rows.Count)
                    {
                        DataGridViewCell cell = Grid[point.X, point.Y];
                        cell.Selected = true;
                    }
            }
            #endregion
        }

        /// <summary>
        /// Snapshot by record. Rows are stored as the value of the table's first primary key column
        /// and columns by name; Source.Find locates the rows again, so the selection survives
        /// sorting and reloading as long as the keys stay. It also keeps a scroll offset for the
        /// current row.
        /// </summary>
        protected class GridSelectionSettingsPrimaryKey : GridSelectionSettings
        {
            #region Fields ( 7 )

            /// <summary>
            /// Column name and key of the current cell, or (null, null) when there was none.
            /// </summary>
            private CellAddresse AdresseOfCurrentCell;
            private CellAddresse[] AdressesOfSelectedCells;
            private string[] NamesOfSelectedColumns;
            private object[] PrimaryKeysOfSelectedRows;
            /// <summary>
            /// Descriptor of the first primary key column, used for every Source.Find lookup;
            /// assigned only when a source is given.
            /// </summary>
            private PropertyDescriptor PrimaryKeyPropertyDescriptor;
            private DataTable Table;
            private OKBindingSource Source;

            #endregion


            #region Structs ( 1 )

            /// <summary>
            /// Locates a cell by column name and row key instead of by indexes.
            /// </summary>
            protected struct CellAddresse
            {
                #region Fields ( 2 )

                public string NameOfColumn;

                public object PrimaryKeyOfRow;

                #endregion

                #region Constructors ( 1 )

                public CellAddresse(string NameOfColumn, object PrimaryKeyOfRow)
                {
                    this.NameOfColumn = NameOfColumn;
                    this.PrimaryKeyOfRow = PrimaryKeyOfRow;
                }

                #endregion
            }
            #endregion

            #region Fields ( 1 )
            /// <summary>
            /// Equals max(0, first displayed row - max(0, current row)). Example: first displayed
            /// 20 and current row 12 gives 8. With current row 25 it gives 0, and with no current
            /// cell (Y = -1, so 0) it gives 20.
            /// </summary>
            private Int32 FirstDisplayedCellOffset;
            #endregion

            #region Constructors ( 2 )

            /// <summary>
            /// Captures without changing the grid's selection or current cell.
            /// </summary>
            public GridSelectionSettingsPrimaryKey(DataGridView Grid, OKBindingSource Source, DataTable Table)
                : this(Grid, Source, Table, false)
            {
            }
            /// <summary>
            /// With AllowDeselectForOptimization the grid's selection and current cell are cleared
            /// while the snapshot is taken; otherwise the grid is only read.
            /// </summary>
            public GridSelectionSettingsPrimaryKey(DataGridView Grid, OKBindingSource Source, DataTable Table, Boolean AllowDeselectForOptimization)
            {
                this.Table = Table;
                this.Source = Source;
                if (Source!=null)
                this.PrimaryKeyPropertyDescriptor = Source.GetItemProperties(null)[Table.PrimaryKey[0].ColumnName];

                // Captured before any deselection, because the optimizing path below sets
                // CurrentCell to null.
                AdresseOfCurrentCell = GetCellAdresse(Grid, Grid.CurrentCell);
                FirstDisplayedCellOffset = Math.Max(0, Grid.FirstDisplayedScrollingRowIndex - Math.Max(0, Grid.CurrentCellAddress.Y));


                // Nach diesem Abschnitt funktionert ka MouseDown und Click Ereignis mehr, deswegen muss es auch ausgeführt werden
                // wenn nur Änderungen wahrgenommen werden
                // DIesen Code nur im Single Select laufen lassen wegen potentieller Zeilen Selektionen
                if (AllowDeselectForOptimization)
                {
                    // In cell-select mode rows, columns and cells are recorded and each is
                    // deselected right after. Other modes record rows and columns without
                    // deselecting and leave AdressesOfSelectedCells null, which RestoreSelection
                    // allows for.
                    if (Grid.SelectionMode == DataGridViewSelectionMode.CellSelect)
                    {
                        this.PrimaryKeysOfSelectedRows = new object[Grid.Rows.GetRowCount(DataGridViewElementStates.Selected)];
                        int i = 0;

                        // GetNextRow searches after the given index, so deselecting the current
                        // row does not disturb the walk.
                        for (int rowIndex = Grid.Rows.GetFirstRow(DataGridViewElementStates.Selected);
                        rowIndex >= 0;
                        rowIndex = Grid.Rows.GetNextRow(rowIndex, DataGridViewElementStates.Selected))
                        {
                            PrimaryKeysOfSelectedRows[i++] = GetPrimaryKey(Grid, rowIndex);
                            Grid.Rows[rowIndex].Selected = false;
                        }

                        NamesOfSelectedColumns = new string[Grid.Columns.GetColumnCount(DataGridViewElementStates.Selected)];
                        DataGridViewColumn column = Grid.Columns.GetFirstColumn(DataGridViewElementStates.Selected);
                        int ci = 0;
                        while (column != null)
                        {
                            NamesOfSelectedColumns[ci++] = GetColumnName(Grid, column);
                            column.Selected = false;
                            // Continues after the column just deselected, with no state excluded.
                            column = Grid.Columns.GetNextColumn(column, DataGridViewElementStates.Selected, DataGridViewElementStates.None);
                        }

                        AdressesOfSelectedCells = new CellAddresse[Grid.GetCellCount(DataGridViewElementStates.Selected)];
                        // The cells are copied out first because deselecting them changes
                        // Grid.SelectedCells while it is being read.
                        var cells = new DataGridViewCell[AdressesOfSelectedCells.Length];
                        Grid.SelectedCells.CopyTo(cells, 0);
                        for (int i1 = 0; i1 < cells.Length; i1++)
                        {
                            DataGridViewCell cell = cells[i1];
                            AdressesOfSelectedCells[i1] = GetCellAdresse(Grid, cell);
                            cell.Selected = false;
                        }
                    }
                    else
                    {
                        this.PrimaryKeysOfSelectedRows = new object[Grid.Rows.GetRowCount(DataGridViewElementStates.Selected)];
                        // Stops at the array length or when no further selected row exists,
                        // whichever comes first.
                        for (int i = 0, rowIndex = Grid.Rows.GetFirstRow(DataGridViewElementStates.Selected); i < PrimaryKeysOfSelectedRows.Length && rowIndex >= 0; i++, rowIndex = Grid.Rows.GetNextRow(rowIndex, DataGridViewElementStates.Selected))
                        {
                            PrimaryKeysOfSelectedRows[i] = GetPrimaryKey(Grid, rowIndex);
                        }

                        NamesOfSelectedColumns = new string[Grid.Columns.GetColumnCount(DataGridViewElementStates.Selected)];
                        DataGridViewColumn column = Grid.Columns.GetFirstColumn(DataGridViewElementStates.Selected);
                        int ci = 0;
                        while (column != null)
                        {
                            NamesOfSelectedColumns[ci++] = GetColumnName(Grid, column);
                            column = Grid.Columns.GetNextColumn(column, DataGridViewElementStates.Selected, DataGridViewElementStates.None);
                        }
                    }
                    // In both branches the current cell is removed; its address was saved
                    // beforehand.
                    Grid.CurrentCell = null;
                }
                else
                {
                    this.PrimaryKeysOfSelectedRows = new object[Grid.Rows.GetRowCount(DataGridViewElementStates.Selected)];
                    // Walks exactly as many selected rows as the count taken just before.
                    for (int i = 0, rowIndex = Grid.Rows.GetFirstRow(DataGridViewElementStates.Selected); i < PrimaryKeysOfSelectedRows.Length; i++, rowIndex = Grid.Rows.GetNextRow(rowIndex, DataGridViewElementStates.Selected))
                    {
                        PrimaryKeysOfSelectedRows[i] = GetPrimaryKey(Grid, rowIndex);
                    }

                    NamesOfSelectedColumns = new string[Grid.Columns.GetColumnCount(DataGridViewElementStates.Selected)];

                    for (int i = 0; i < NamesOfSelectedColumns.Length; i++)
                    {
                        // SelectedColumns has as many entries as the selected-column count used to
                        // size the array.
                        NamesOfSelectedColumns[i] = GetColumnName(Grid, Grid.SelectedColumns[i]);
                    }

                    AdressesOfSelectedCells = new CellAddresse[Grid.GetCellCount(DataGridViewElementStates.Selected)];

                    for (int i = 0; i < AdressesOfSelectedCells.Length; i++)
                    {
                        // Records every selected cell by column name and row key; rows without a
                        // DataRowView get a null key.
                        AdressesOfSelectedCells[i] = GetCellAdresse(Grid, Grid.SelectedCells[i]);
                    }
                }
            }

            #endregion


            #region Protected Methods ( 2 )

            /// <summary>
            /// Reapplies columns by name, then rows and cells by key. The position returned by
            /// Source.Find is used directly as the grid row index, so grid rows and source items
            /// are expected to line up one to one.
            /// </summary>
            protected override void RestoreSelection(DataGridView Grid)
            {
                foreach (string name in NamesOfSelectedColumns)
                {
                    DataGridViewColumn column = GetDataGridViewColumn(Grid, name);
                    if (column != null)
                        column.Selected = true;
                }
                if (PrimaryKeysOfSelectedRows.Length > 0 && Grid.RowCount != Source.Count)
                    // Rows have changed, for example because of Service-Calls or Set.
                    GridSelectionSettings.ResetBindings(Source);
                // With an empty source no rows are looked up or selected.
                if (Source.Count > 0)
                {
                    foreach (object primaryKey in PrimaryKeysOfSelectedRows)
                    {
                        // A negative result means the record is gone; that row stays unselected.
                        int ps = Source.Find(PrimaryKeyPropertyDescriptor, primaryKey);
                        if (ps >= 0)
                        {
                            DataGridViewRow row = Grid.Rows[ps];
                            row.Selected = true;
                        }

                    }
                }
                if (AdressesOfSelectedCells != null)
                    foreach (CellAddresse cellAdresse in AdressesOfSelectedCells)
                    {
                        DataGridViewCell cell = GetDataGridViewCell(Grid, cellAdresse);
                        if (cell != null)
                            cell.Selected = true;
                    }
            }


            /// <summary>
            /// Moves the currency position and the current cell to the saved record, then scrolls
            /// so the row keeps its saved offset. Without a source or a saved key, it only scrolls
            /// to the offset.
            /// </summary>
            protected override void RestoreCurrentCell(DataGridView Grid)
            {
                if (Source != null && AdresseOfCurrentCell.PrimaryKeyOfRow != null)
                {
                    // Nothing to position on; current cell and scrolling stay as they are.
                    if (Source.Count == 0)
                        return;
                    int position = Source.Find(PrimaryKeyPropertyDescriptor, AdresseOfCurrentCell.PrimaryKeyOfRow);
                    if (position >= 0)
                    {
                        // Moves the source's position to the record and ends the edit at that
                        // position before the grid cell is set.
                        Source.CurrencyManager.Position = position;
                        Source.CurrencyManager.EndCurrentEdit();
                        DataGridViewColumn column = Grid.Columns[AdresseOfCurrentCell.NameOfColumn];
                        // The current cell is set only when the saved column still exists and is
                        // visible; failures leave it as it is.
                        if (column != null && column.Visible)
                        {
                            try
                            {
                                Grid.CurrentCell = Grid[column.Index, position];
                            }
                            catch (Exception)
                            {

                            }

                        }

                        try
                        {
                            // Example: offset 8 and position 30 scroll the grid so row 38 is first
                            // displayed. A value the grid rejects is ignored.
                            Grid.FirstDisplayedScrollingRowIndex = Math.Max(0, FirstDisplayedCellOffset + position);

                        }
                        catch
                        {

                        }
                    }
                }
                else
                {
                    try
                    {
                        // With no key saved, only the offset is restored, and only when the grid
                        // has rows.
                        if (Grid.RowCount > 0)
                            Grid.FirstDisplayedScrollingRowIndex = FirstDisplayedCellOffset;
                    }
                    catch
                    {

                    }
                }
            }
            #endregion


            #region Private Methods ( 7 )

            /// <summary>
            /// Null for a null name or for a column the grid no longer has, so removed or renamed
            /// columns are skipped on restore.
            /// </summary>
            private DataGridViewColumn GetDataGridViewColumn(DataGridView Grid, string ColumnName)
            {
                if (ColumnName == null)
                    return null;
                if (!Grid.Columns.Contains(ColumnName))
                    return null;
                return Grid.Columns[ColumnName];
            }

            /// <summary>
            /// Null when the column is gone or the key is no longer found in the source.
            /// </summary>
            private DataGridViewCell GetDataGridViewCell(DataGridView Grid, CellAddresse CellAddresse)
            {
                DataGridViewColumn column = GetDataGridViewColumn(Grid, CellAddresse.NameOfColumn);
                if (column == null)
                    return null;
                int rowIndex = Source.Find(PrimaryKeyPropertyDescriptor, CellAddresse.PrimaryKeyOfRow);
                if (rowIndex < 0)
                    return null;
                return Grid[column.Index, rowIndex];
            }
            /// <summary>
            /// Null when the source is empty, the key is not found, or the position lies beyond the
            /// grid's row count.
            /// </summary>
            private DataGridViewRow GetDataGridViewRow(DataGridView Grid, object PrimaryKey)
            {
                if (Source.Count == 0)
                    return null;
                int index = Source.Find(PrimaryKeyPropertyDescriptor, PrimaryKey);
                if (index <= -1 || index >= Grid.RowCount)
                    return null;
                return Grid.Rows[index];
            }


            private CellAddresse GetCellAdresse(DataGridView Grid, DataGridViewCell Cell)
            {
                // A missing cell is recorded as (null, null), which RestoreCurrentCell treats as
                // no current cell.
                if (Cell == null)
                    return new CellAddresse(null, null);
                return new CellAddresse(GetColumnName(Grid, Grid.Columns[Cell.ColumnIndex]), GetPrimaryKey(Grid, Cell.RowIndex));
            }
            private string GetColumnName(DataGridView Grid, DataGridViewColumn Column)
            {
                // Columns are identified by their Name, not by the bound data property.
                return Column.Name;
            }
            private object GetPrimaryKey(DataGridView Grid, int RowIndex)
            {
                // Rows not backed by a DataRowView have no key, so null is recorded for them; so is a row the grid still
                // shows after its record left the source (deleted while the grid's list events were suspended).
                if (RowIndex >= Source.Count || !(Source[RowIndex] is DataRowView))
                    return null;
                // Only the first primary key column is read; for a composite key, rows sharing
                // that value cannot be told apart, and Find returns the first match.
                return ((DataRowView)Source[RowIndex]).Row[Table.PrimaryKey[0]];
            }

            #endregion
        }

        /// <summary>
        /// Pairs a parent key with an integer id. The one-argument constructor sets the id to -1,
        /// while default(DetailPage) leaves it at 0.
        /// </summary>
        protected struct DetailPage
        {
            public string ParentKey;

            public int LastParentKeyID;

            public DetailPage(string parentKey)
            {
                ParentKey = parentKey;
                LastParentKeyID = -1;
            }

            public DetailPage(string parentKey, int lastParentKey)
            {
                ParentKey = parentKey;
                LastParentKeyID = lastParentKey;
            }
        }

        /// <summary>
        /// Pairs a selection snapshot with the grid it is to be restored into.
        /// </summary>
        protected struct GridSelectionRestoreInfos
        {
            #region Fields ( 2 )

            public DataGridView Grid;

            public GridSelectionSettings Selection;

            #endregion

            #region Constructors ( 1 )

            public GridSelectionRestoreInfos(GridSelectionSettings Selection, DataGridView Grid)
            {
                this.Selection = Selection;
                this.Grid = Grid;
            }

            #endregion
        }

        /// <summary>
        /// Orders rows by looking up the integer in column 0 in ID2SortIndex. Sort columns are
        /// switched off, so only the mapping decides the order.
        /// </summary>
        private sealed class SortingHelper : TableSortingWithHelperTable
        {
            public SortingHelper(Dictionary<int, int> ID2SortIndex)
            {
                this.ID2SortIndex = ID2SortIndex;
                UsesSortColumns = false;
            }

            public Dictionary<int, int> ID2SortIndex { get; set; }

            protected override int SortMethod(DataRow left, DataRow right)
            {
                // Column 0 must hold an int and its value must be a key of the map, otherwise the
                // cast or the lookup throws. Example: with map {5 -> 0, 9 -> 1}, comparing the row
                // with 9 to the row with 5 compares 1 with 0, which is positive, so 5 sorts first.
                return Comparer<int>.Default.Compare(ID2SortIndex[(int)left[0]], ID2SortIndex[(int)right[0]]);
            }
        }
        #endregion
    }
}
