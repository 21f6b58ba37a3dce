using System;
using System.Data;
using System.Windows.Forms;
using IxvoTia.OfficeKit;
using IxvoTia.OfficeKit.DataBase.DataTableTyping;
using IxvoTia.OfficeKit.Shared;
using IxvoTia.Wo5.GUITools;

namespace IxvoTia.Wo5.Buchhaltung
{
    /// <summary>
    /// Keeps the cash book entries (TKassenBuchDetail) of the positions grid apart by their state:
    /// a locked entry (lock date set) and a lock entry (type Sperreintrag) cannot be edited, and
    /// the lock column shows the lock state of each row. Also locks the entries up to a day.
    /// </summary>
    internal sealed class KassenbuchDetail_RowTypesHelper
    {
        private readonly OKGrid Grid;
        private readonly DataGridViewImageColumn LockColumn;
        private DataTable _TKassenBuchDetail;
        private DataColumn _colDatum, _colSperrDatum, _colGeloescht, _colDetailTyp;

        internal KassenbuchDetail_RowTypesHelper(KassenbuchDiskret Owner, OKGrid Grid, DataGridViewImageColumn LockColumn)
        {
            this.Grid = Grid;
            this.LockColumn = LockColumn;
            Grid.CellFormatting += Grid_CellFormatting;
            Grid.CellBeginEdit += Grid_CellBeginEdit;
        }

        /// <summary>
        /// The entries table bound to the grid; its columns are looked up once it is bound.
        /// </summary>
        private DataTable TKassenBuchDetail
        {
            get
            {
                if (_TKassenBuchDetail == null && Grid.DataSource != null)
                {
                    _TKassenBuchDetail = Grid.DataSource.GetAttachedDataTable();
                    if (_TKassenBuchDetail != null)
                    {
                        _colDatum = DataColumnParser.FindColumn("Datum", _TKassenBuchDetail);
                        _colSperrDatum = DataColumnParser.FindColumn("DatumSperrung", _TKassenBuchDetail);
                        _colGeloescht = _TKassenBuchDetail.Columns["Geloescht"];
                        _colDetailTyp = DataColumnParser.FindColumn("Typ", _TKassenBuchDetail);
                    }
                }
                return _TKassenBuchDetail;
            }
        }

        internal DataColumn colDatum { get { return TKassenBuchDetail == null ? null : _colDatum; } }
        internal DataColumn colSperrDatum { get { return TKassenBuchDetail == null ? null : _colSperrDatum; } }
        internal DataColumn colGeloescht { get { return TKassenBuchDetail == null ? null : _colGeloescht; } }
        internal DataColumn colDetailTyp { get { return TKassenBuchDetail == null ? null : _colDetailTyp; } }

        /// <summary>
        /// Deleting entries needs the delete right on the cash book.
        /// </summary>
        internal bool CanDeleteRow
        {
            get { return UserAccessRights.HasUserRight(UserAccessRights.StandardScopes.Kassenbuch, UserAccessRights.Right.Delete); }
        }

        /// <summary>
        /// A row is fixed when it carries a lock date or is a lock entry.
        /// </summary>
        private bool IsFixedRow(DataRow row)
        {
            if (row == null || row.RowState == DataRowState.Deleted || row.RowState == DataRowState.Detached)
                return false;
            if (colSperrDatum != null && row[colSperrDatum] is DateTime)
                return true;
            return colDetailTyp != null && row[colDetailTyp] is int
                && (int)row[colDetailTyp] == (int)TKassenBuchDetailTyp_FixedChoice.ID.Sperreintrag;
        }

        /// <summary>
        /// Sets the grid row of the entry read-only when the entry is fixed (after its type or lock
        /// date changed); Invalidate redraws the row.
        /// </summary>
        internal void EnsureColumnReadOnlyStates(DataRow row, bool Invalidate, int RowIndex)
        {
            if (RowIndex < 0 || RowIndex >= Grid.Rows.Count || RowIndex == Grid.NewRowIndex)
                return;
            Grid.Rows[RowIndex].ReadOnly = IsFixedRow(row);
            if (Invalidate)
                Grid.InvalidateRow(RowIndex);
        }

        /// <summary>
        /// Locks every entry dated on or before BisDatum that has no lock date yet, with BisDatum as
        /// its lock date. Entries locked before keep their date.
        /// </summary>
        internal void ZeilenSperren(DateTime BisDatum)
        {
            if (TKassenBuchDetail == null || colDatum == null || colSperrDatum == null)
                return;
            DateTime sperrDatum = BisDatum.Date;
            foreach (DataRow row in TKassenBuchDetail.Select(null, null, DataViewRowState.CurrentRows))
            {
                if (row[colDatum] is DateTime && ((DateTime)row[colDatum]).Date <= sperrDatum && !(row[colSperrDatum] is DateTime))
                    row[colSperrDatum] = sperrDatum;
            }
            Grid.Invalidate();
        }

        private DataRow GetRow(int RowIndex)
        {
            if (RowIndex < 0 || RowIndex == Grid.NewRowIndex || Grid.DataSource == null || RowIndex >= Grid.DataSource.Count)
                return null;
            DataRowView drv = Grid.DataSource[RowIndex] as DataRowView;
            return drv == null ? null : drv.Row;
        }

        private void Grid_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            if (LockColumn == null || e.ColumnIndex != LockColumn.Index)
                return;
            DataRow row = GetRow(e.RowIndex);
            e.Value = row != null && colSperrDatum != null && row[colSperrDatum] is DateTime
                ? Properties.Resources.Lock_16
                : Properties.Resources.Unlock_16;
        }

        private void Grid_CellBeginEdit(object sender, DataGridViewCellCancelEventArgs e)
        {
            if (IsFixedRow(GetRow(e.RowIndex)))
                e.Cancel = true;
        }
    }
}
