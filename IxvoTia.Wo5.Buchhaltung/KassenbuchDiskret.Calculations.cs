/*
 * Keeps the cash-book grid's derived values up to date and handles cash entries, numbering,
 * sorting, deletion and template-based defaults for new rows. After entries are added, sorted or
 * deleted, Calculate recomputes each row, writes the running balance, and rebuilds the
 * per-VAT-rate totals table and the four sum fields. AddEntrie reassigns the shared column fields
 * that Calculate later reads. DefaultRows caches a template row loaded from the database.
 * IsDefaultRow and the new-row handler compare against that template or copy from it. DoClose runs
 * the history-column step, then Calculate, and then saves, so the saved totals reflect the final
 * history state.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;
using System.Windows.Forms;
using System.Drawing.Printing;
using System.Data;
using System.Text.RegularExpressions;

using IxvoTia.OfficeKit;
using IxvoTia.OfficeKit.GUIBase.BaseForms;
using IxvoTia.OfficeKit.DataBase;
using IxvoTia.OfficeKit.Plugin;
using IxvoTia.OfficeKit.Shared;
using IxvoTia.OfficeKit.DataBase.DataTableTyping;
using IxvoTia.OfficeKit.Data;
using IxvoTia.OfficeKit.Data.Conditions;
using IxvoTia.Wo5.Constants;
using IxvoTia.Wo5.GUITools;
using static IxvoTia.Wo5.GUITools.OKGrid;

using DataView = System.Data.DataView;
using DataTable = System.Data.DataTable;
using DBRowFoud = IxvoTia.OfficeKit.Shared.DataColumnParser.DataColumnParseResult;

namespace IxvoTia.Wo5.Buchhaltung
{
    public sealed partial class KassenbuchDiskret:
        Wo5MaskOnlyInputWindow
    {
        #region Calculations

        /// <summary>
        /// RowIndex picks the scope. A valid index recomputes only that row, while -1 or any index
        /// outside both the grid and the view recomputes every row in the view. In both cases the
        /// running balance and the VAT groups are rebuilt over the whole view afterwards.
        /// </summary>
        void Calculate ( int RowIndex )
        {
            DataView view = ((BindingSource) DGVPositionen.DataSource).GetAttachedDataView ();
            if ( view == null ) { return; }
            DataTable table = view.Table;
            DataColumn bestandsAenderung = table.Columns[ColName_Bestandsänderung];
            DataColumn aktuellerBestand = table.Columns[ColName_AktuellerBestand];
            DataColumn isGeloescht = table.Columns["Geloescht"];
            // The index has to be below both the grid row count and the view count, because the
            // grid can show an extra new-row line that the view does not contain.
            if ( RowIndex > -1 && RowIndex < DGVPositionen.RowCount && RowIndex < view.Count )
            {
                CalculateRow ( view[RowIndex].Row );
                DGVPositionen.InvalidateRow ( RowIndex );
            }
            else
            {
                if ( IsRemote )
                {
                    // In remote mode, the view is narrowed to history rows that are not deleted
                    // before the loop. The filter is not restored afterwards, so the balance and
                    // VAT steps below also see only those rows.
                    view.RowFilter = KassenbuchDetailHelper.GetHistoryRowFilter ( includeDeleted : false );
                }
                for ( Int32 i = 0; i < view.Count; i++ )
                {
                    DataRowView dataRowView = view[i];
                    CalculateRow ( dataRowView.Row );
                    DGVPositionen.InvalidateRow ( i );
                }
            }
            // The running balance is seeded with the previous month's stock. It walks the
            // Bestandsänderung column in view order, writes intermediate values into the
            // AktuellerBestand column, and uses the negated Geloescht flag as the per-row
            // condition. The returned end value becomes the displayed current balance, so the
            // view's sort order determines each row's stored balance.
            decimal aktBestand = Calculations.AddPositionsStoringIntermediateValues (
                offset : (decimal) BestandVormonat.ValueText,
                ValueEnumerator : new Calculations.DataColumnValuesEnumerator<decimal,decimal> ( bestandsAenderung, view, null ),
                ResultEnumerator : new Calculations.DataColumnValuesEnumerator<decimal> ( aktuellerBestand, view, null ),
                ConditionEnumerator : new Calculations.DataColumnValuesEnumerator<bool,bool> ( isGeloescht, view, b => !b) );
            AktuellerBestand.ValueText = aktBestand;

            // The VAT table is cleared and rebuilt from scratch on every call. Its rows are keyed
            // by rate in a SortedDictionary, so the groups come out in ascending rate order, for
            // example 0, 7, 19.
            if ( TMWStGroups != null )
            {
                TMWStGroups.Rows.Clear ();
                SortedDictionary<decimal, DataRow> groups = new SortedDictionary<decimal, DataRow> ();
                DataTable tableBond = this.WorkingDataSet.Tables[0];
                // The first row of the first working table supplies the process id, so this step
                // expects that table to hold at least one row.
                Object vgID = tableBond.Rows[0][tableBond.PrimaryKey[0]];
                foreach ( DataRowView rowView in view )
                {
                    Object mwStObj = rowView.Row[ColMWSt];
                    // A rate that is not a double, such as DBNull, is treated as 0. Amounts that
                    // are not decimal are treated as 0 as well, so empty cells add nothing to a
                    // group.
                    if ( ! ( mwStObj is Double ) ) { mwStObj = 0.0; }
                    Object einObj = rowView.Row[ColEin];
                    Object ausObj = rowView.Row[ColAus];
                    Object mwStEinObj = rowView.Row[ColMWStEin];
                    Object mwStAusObj = rowView.Row[ColMWStAus];
                    if ( ! ( einObj is decimal ) ) { einObj = new decimal(); }
                    if ( ! ( ausObj is decimal ) ) { ausObj = new decimal(); }
                    if ( ! ( mwStEinObj is decimal ) ) { mwStEinObj = new decimal(); }
                    if ( ! ( mwStAusObj is decimal ) ) { mwStAusObj = new decimal(); }
                    DataRow row;
                    // The double rate is converted to decimal before it is used as the key. Rows
                    // with rates 19.0 and 19.0 therefore share one group, while 7.0 starts
                    // another.
                    if ( !groups.TryGetValue ( (decimal) (double) mwStObj, out row ) )
                    {
                        row = TMWStGroups.NewRow ();
                        // The value order must match the column layout of TMWStGroups: id (null),
                        // process id, rate, income, VAT on income, expense, and VAT on expense.
                        row.ItemArray = new object[]
                        {
                            null, vgID, ( decimal ) (Double) mwStObj, einObj, mwStEinObj, ausObj, mwStAusObj
                        }; 
                        groups[(decimal) (double) mwStObj] = row;
                    }
                    else
                    {
                        // Later rows with an already seen rate add their four amounts to the
                        // group's partial sums. For example, incomes of 10 and 15 at 19 % give 25.
                        row[TMWSt_Col_TeilSumEinnahme] = (decimal) row[TMWSt_Col_TeilSumEinnahme] + (decimal)einObj;
                        row[TMWSt_Col_TeilSumAusgabe] = (decimal) row[TMWSt_Col_TeilSumAusgabe] + (decimal) ausObj;
                        row[TMWSt_Col_TeilSumMWStEinnahme] = (decimal) row[TMWSt_Col_TeilSumMWStEinnahme] + (decimal) mwStEinObj;
                        row[TMWSt_Col_TeilSumMWStAusgabe] = (decimal) row[TMWSt_Col_TeilSumMWStAusgabe] + (decimal) mwStAusObj;
                    }
                }
                {
                    decimal summeEin = 0;
                    decimal summeAus = 0;
                    decimal summeMWStein = 0;
                    decimal summeMWStaus = 0;
                    // Group rows are added to the table only after all view rows are grouped.
                    // AcceptChanges then marks them unchanged, so they do not count as pending
                    // inserts, and the grand totals are the sums of the group totals.
                    foreach ( DataRow row in groups.Values )
                    {
                        TMWStGroups.Rows.Add ( row );
                        row.AcceptChanges();
                        summeEin += (decimal) row[TMWSt_Col_TeilSumEinnahme];
                        summeAus += (decimal) row[TMWSt_Col_TeilSumAusgabe];
                        summeMWStein += (decimal) row[TMWSt_Col_TeilSumMWStEinnahme];
                        summeMWStaus += (decimal) row[TMWSt_Col_TeilSumMWStAusgabe];
                    }
                    SummeEinnahmen.ValueText = summeEin;
                    SummeAusgaben.ValueText = summeAus;
                    SummeMWStEinnahmen.ValueText = summeMWStein;
                    SummeMWStAusgaben.ValueText = summeMWStaus;
                }
            }
        }

        #endregion

        /// <summary>
        /// Select with no filter and the Added state returns a snapshot array, so deleting inside
        /// the loop does not disturb it. Deleting a row that was never saved removes it from the
        /// table entirely, which discards all unsaved new entries.
        /// </summary>
        internal void PrepareForAddingEntries ()
        {
            DataTable table = ((BindingSource) DGVPositionen.DataSource).GetAttachedDataTable();
            DataRow[] addedRows = table.Select ( null, null, DataViewRowState.Added );
            for ( Int32 i = 0; i < addedRows.Length; i++ )
            {
                DataRow row = addedRows[i];
                row.Delete ();
            }
        }

        /// <summary>
        /// When the table holds only the template row, that row is filled instead of a new one. The
        /// ref counter lfdNummer advances only when a new row is used. An entry whose income and
        /// expense are both 0 or negative is skipped.
        /// </summary>
        internal void AddEntrie ( Int32                 VorgangID, 
                                  DateTime              Datum, 
                                  ref Int64             lfdNummer, 
                                  String                Beschreibung, 
                                  Decimal               Einnahme, 
                                  Decimal               Ausgabe, 
                                  Double                MWSt )
        {
            DataTable table = ((BindingSource) DGVPositionen.DataSource).GetAttachedDataTable();
            if ( table != null )
            {
                // Example: a table holding just the unchanged template row with lfdNummer 5 gets
                // number "4" and the counter stays 5. On the next call the filled row no longer
                // matches the template, so a new row gets "5" and the counter becomes 6.
                Boolean useExistingRow = ( table.Rows.Count == 1 && this.IsDefaultRow ( table.Rows[0], justTestTemplateRow : true ) );
                DataRow row = useExistingRow ? table.Rows[0] : ( (BindingSource) DGVPositionen.DataSource ).CreateNewShownDataRow ();
                DataColumnParser.ColumnMappingDictionary colInfos = DataColumnParser.GetMappingDictionary ( table );

                // These shared column fields are reassigned from the table's mapping on every
                // call. Calculate reads ColEin, ColAus and ColMWSt from them.
                ColVorgangID = colInfos["Vorgang"];
                ColDatum = colInfos[FieldName_Datum];
                ColLfdNummer = colInfos[FieldName_LaufendeNummer];
                ColBezeichnung = colInfos["Beschreibung"];
                ColEin = colInfos["Einnahme"];
                ColAus = colInfos["Ausgabe"];
                ColMWSt = colInfos["MWSt"];
                DataColumn colDetailTyp = colInfos["Typ"];

                if ( Einnahme > 0 || Ausgabe > 0 )
                {
                    row[ColVorgangID.ColumnName] = VorgangID;
                    row[ColDatum.ColumnName] = Datum;
                    row[ColLfdNummer.ColumnName] = ( useExistingRow ? lfdNummer - 1 : lfdNummer ).ToString();
                    row[ColBezeichnung.ColumnName] = Beschreibung;
                    row[colDetailTyp.ColumnName] = TKassenBuchDetailTyp_FixedChoice.ID.Bar;
                    row[@"Geloescht"] = false;
                    // Income takes precedence: if both amounts are positive, only Einnahme is
                    // written and Ausgabe is dropped.
                    if ( Einnahme > 0 ) { row[ColEin.ColumnName] = Einnahme; }
                    else { row[ColAus.ColumnName] = Ausgabe; }
                    row[ColMWSt.ColumnName] = MWSt;

                    // A row from CreateNewShownDataRow may still be detached, so it is added here.
                    // The reused template row is already in the table.
                    if ( row.RowState == DataRowState.Detached ) { table.Rows.Add ( row ); }

                    if ( ! useExistingRow ) { lfdNummer = lfdNummer + 1; }
                }
            }
            else
                throw new Exception ( "Die Kassenbuch Details konnten nicht geladen werden." );
        }

        /// <summary>
        /// There are two modes. With no argument, the view is scanned for the largest number, and
        /// non-numeric entries are read through the StartingNumber pattern or skipped if it does
        /// not match. An empty view yields 1. With an argument, it is parsed and incremented, for
        /// example "41" gives 42. Null is returned when the scan finds no positive number, the
        /// argument is empty or unparsable, or any exception occurs.
        /// </summary>
        internal Int64? GenerateNextLfdNrINT ( String MaxLfdNr = null )
        {
            try
            {
                Int64 maxLfdNr = -1;
                if ( MaxLfdNr == null )
                {
                    maxLfdNr = 0;
                    DataView view = ( (BindingSource) DGVPositionen.DataSource ).GetAttachedDataView ();
                    DataColumn colLdfNr = DataColumnParser.FindColumn ( FieldName_LaufendeNummer, view.Table );
                    if ( view.Count == 0 ) { return 1L; }
                    foreach ( DataRowView drView in view )
                    {
                        String lfdNr = drView.Row[colLdfNr].ToString();
                        Int64 currLfdNr = -1;
                        if ( ! Int64.TryParse ( lfdNr, out currLfdNr ) )
                        {
                            Match match = StartingNumber.Match ( lfdNr );
                            if ( match.Success == false ) { continue; }
                            currLfdNr = Int64.Parse ( match.Value );
                        }
                        if ( maxLfdNr < currLfdNr ) { maxLfdNr = currLfdNr; }
                    }
                    // Once a scan has run, maxLfdNr is no longer -1, so the result comes from the
                    // branch that follows. Example: numbers "3" and "7" give 8, while a view
                    // holding only text entries yields 0 and so null.
                    MaxLfdNr = maxLfdNr.ToString();
                }
                if ( maxLfdNr == 0 || MaxLfdNr == String.Empty ) { return null; }
                Int64 maxAutoLfdNr = 0;
                if ( maxLfdNr == -1 && Int64.TryParse ( MaxLfdNr, out maxAutoLfdNr ) )
                {
                    return maxAutoLfdNr + 1;
                }
                else if ( maxLfdNr > 0 )
                {
                    return maxLfdNr + 1;
                }
            }
            catch (Exception x) { }
            return null;
        }

        /// <summary>
        /// A null result becomes an empty string, which the new-row handler writes as the number.
        /// Passing that empty string back in yields null again.
        /// </summary>
        internal String GenerateNextLfdNr ( String MaxLfdNr = null )
        {
            Int64? result = GenerateNextLfdNrINT ( MaxLfdNr );
            if ( result == null ) { return String.Empty; }
            return result.ToString();
        }

        /// <summary>
        /// The dialog result is set first. The history columns are then recalculated before
        /// Calculate, so the balance uses them, and saving runs before the form is disposed.
        /// </summary>
        internal void DoClose ()
        {
            this.DialogResult = DialogResult.OK;
            KassenbuchDetailHelper.CalculateHistoryColumns ( WorkingDataSet.Tables[@"TKassenBuchDetail"],
                KassenBuchDetailID_calcInit : KBDID_calcInit,
                IsCurrent : KBD_iscurr,
                KBD_numEditsAll : KBD_numEditsAll );
            this.Calculate ( -1 );
            OnSaveOnExit ( new FormClosingEventArgs ( CloseReason.UserClosing, false ) );
            this.Dispose ();
        }

        /// <summary>
        /// Sorts by date and then by number, both ascending, but only when both columns exist.
        /// Calculate still runs in every case so that the balances follow the resulting row order.
        /// </summary>
        private void BtnSortierung_Click ( object sender, EventArgs e )
        {
            Cursor.Current = Cursors.WaitCursor;
            DataTable table = ( (BindingSource) DGVPositionen.DataSource ).GetAttachedDataTable();
            DataColumn colLdNr = DataColumnParser.FindColumn ( FieldName_LaufendeNummer, table );
            DataColumn colDate = DataColumnParser.FindColumn ( FieldName_Datum, table );
            if ( colLdNr != null && colDate != null )
            {
                CalculateSorting ( ListSortDirection.Ascending, colDate, colLdNr );
            }
            Cursor.Current = Cursors.Default;
            Calculate ( -1 );
        }

        /// <summary>
        /// The helper is created once, and its Resorted event is wired only at that time, so
        /// repeated sorts do not add handlers. The sort columns are replaced on every call.
        /// </summary>
        private void CalculateSorting ( ListSortDirection Direction, params DataColumn[] Columns )
        {
            if ( SortHelper == null ) 
            {
                SortHelper = new KassenbuchDetailSorting();
                SortHelper.Resorted += SortHelper_Sorted;
                SortHelper.BindingSourceToSort = DGVPositionen.DataSource;
            }
            SortHelper.SortColumns = Columns;
            // List-change events are suspended while the filter is widened to include deleted
            // history rows, so that the sort also orders those rows. The user's filter is then
            // restored, events resume, and the bindings are reset so the grid repaints once.
            SortHelper.BindingSourceToSort.SuspendListChangedEvents();
            DataView view = SortHelper.BindingSourceToSort.GetAttachedDataView();
            String filterTemp = view.RowFilter;
            view.RowFilter = KassenbuchDetailHelper.GetHistoryRowFilter ( includeDeleted: true );
            SortHelper.CalculateSorting ( Direction == ListSortDirection.Ascending ? "ASC" : "DESC" );
            view.RowFilter = filterTemp;
            SortHelper.BindingSourceToSort.ResumeListChangedEvents();
            SortHelper.BindingSourceToSort.ResetBindings ( false );
        }

        private void DGVPositionen_SortRequest ( Object sender, SortRequestEventArgs e )
        {
            // The grid's own sort is replaced by the helper. A sort on the number adds the date as
            // a secondary key, a sort on the date adds the number, and any other column sorts
            // alone.
            DBRowFoud columnInfo = new DBRowFoud ( e.ColumnToSort.DataPropertyName );
            DataTable table = ( (BindingSource) DGVPositionen.DataSource ).GetAttachedDataTable();
            // Descending is chosen only when the header currently shows a descending glyph, and
            // the glyph is then set to match the chosen direction.
            ListSortDirection direction = e.ColumnToSort.HeaderCell.SortGlyphDirection == SortOrder.Descending ? ListSortDirection.Descending : ListSortDirection.Ascending;

            DataColumn[] sortColumns = null;
            switch ( columnInfo.ExtDataColumnName )
            {
                case FieldName_LaufendeNummer: 
                    sortColumns = new DataColumn[] { DataColumnParser.FindColumn ( FieldName_LaufendeNummer, table ), DataColumnParser.FindColumn ( FieldName_Datum, table ) };
                    break;
                case FieldName_Datum: 
                    sortColumns = new DataColumn[] { DataColumnParser.FindColumn ( FieldName_Datum, table ), DataColumnParser.FindColumn ( FieldName_LaufendeNummer, table ) };
                    break;
                default: 
                    sortColumns = new DataColumn[] { DataColumnParser.FindColumn ( e.ColumnToSort.DataPropertyName, table ) };
                    break;
            }
            CalculateSorting ( direction, sortColumns );
            e.ColumnToSort.HeaderCell.SortGlyphDirection = direction == ListSortDirection.Ascending ? SortOrder.Ascending : SortOrder.Descending;
            // Cancelling stops the grid from applying its default sort on top of the helper's
            // ordering.
            e.Cancel = true;
        }

        /// <summary>
        /// Re-applies the helper's stored sort settings and does nothing when no sort has been
        /// requested yet.
        /// </summary>
        private void CalculateSorting ()
        {
            if ( SortHelper != null ) { SortHelper.CalculateSorting(); }
        }

        /// <summary>
        /// Every resort from the helper triggers a full recalculation, because running balances
        /// depend on row order.
        /// </summary>
        private void SortHelper_Sorted ( object sender, EventArgs e )
        {
            this.Calculate ( -1 );
        }

        private void DGVPositionen_CellLeave(object sender, DataGridViewCellEventArgs e)
        {
        }

        /// <summary>
        /// The table's stored SELECT is extended to "WHERE [pk] IN(SELECT TOP 1 [pk] FROM [table]
        /// WHERE &lt;template condition&gt;)", which loads at most one template row. Without a
        /// SELECT property the result stays null and the query is retried on every access. Once
        /// loaded, the result is cached even if it is an empty array.
        /// </summary>
        private DataRow[] DefaultRows 
        {
            get
            {
                if ( _DefaultRows == null )
                {
                    Cursor.Current = Cursors.WaitCursor;
                    try
                    {
                        DataTable dataTable = ((BindingSource) DGVPositionen.DataSource).GetAttachedDataTable();
                        String defaultSelect = dataTable.ExtendedProperties["SELECT"] as String;
                        if ( defaultSelect != null )
                        {
                            AnyTable anyTable = (AnyTable) Activator.CreateInstance (
                                    AnyTable.CreateTypedTable ( WorkingDataSet.Tables[0].Namespace ) );
                            String primKey = anyTable.PrimaryKey;
                            StringBuilder select = new StringBuilder ( defaultSelect )
                                    .Append ( @" WHERE [" ).Append ( primKey ).Append ( @"] IN(SELECT TOP 1 [" )
                                    .Append ( primKey )
                                    .Append ( @"] FROM [" ).Append ( anyTable.Name ).Append ( @"] WHERE " );
                            SqlConditionObject<bool> whereCondition = GetTemplateCondition(anyTable);
                            List<object> parameters = new List<object> ();
                            using ( IDbAccessHelpers access = DbManager.CreateMainDbAccess ( "KBD_dflts" ) )
                            {
                                // The template condition is appended as SQL and its values are
                                // collected into the parameter list. The closing parenthesis ends
                                // the IN subquery.
                                DbAccessHelpers.RenderSqlCondition ( access.GetDbType(), select, whereCondition, parameters ).Append ( ")" );
                                DataTable tableDefaults = new DataTable ( dataTable.TableName, dataTable.Namespace );
                                access.FillTable ( tableDefaults, select.ToString(), parameters.ToArray () );
                                _DefaultRows = tableDefaults.Select();
                            }
                        }
                    }
                    finally
                    {
                        // The wait cursor is reset even when the query throws.
                        Cursor.Current = Cursors.Default;
                    }
                }
                return _DefaultRows;
            }
        }

        /// <summary>
        /// The row counts as a template copy when every shared column equals the template, apart
        /// from the number, primary key, KassenBuch, ZeitStempel and Benutzer columns. Columns that
        /// the template table lacks are ignored. For example, a row that differs only in its
        /// timestamp returns true. Values are read in the given RowVersion.
        /// </summary>
        Boolean IsDefaultRow ( DataRow Testee, DataRow MainRow = null, DataTable MainTable = null, DataRowVersion RowVersion = DataRowVersion.Current, Boolean justTestTemplateRow = true )
        {
            if ( MainRow == null ) 
            { 
                MainTable = WorkingDataSet.Tables[0];
                MainRow = MainTable.Rows[0];
            }
            else if ( MainTable == null ) { MainTable = MainRow.Table; }
            DataTable testTable = Testee.Table;
            Boolean result = false;
            Boolean justOneRow = testTable.Rows.Count == 1;
            // With justTestTemplateRow set, only a table holding exactly one row can count as the
            // template row; otherwise the result is false. Without a template row nothing is one.
            if ( ( ! justTestTemplateRow || justOneRow ) && DefaultRows != null && DefaultRows.Length > 0 )
            {
                if ( this.ColLfdNummer == null )
                {
                    this.ColLfdNummer = DataColumnParser.FindColumn ( FieldName_LaufendeNummer, testTable );
                }
                DataColumn primaryKey = DbManager.EnsurePrimaryKey(testTable)[0];
                DataColumn colKassenBuchID = DataColumnParser.FindColumn ( @"KassenBuch", testTable);
                DataColumn colZeitStempel = DataColumnParser.FindColumn(@"ZeitStempel", testTable);
                DataColumn colUsername = DataColumnParser.FindColumn(@"Benutzer", testTable);
                DataRow defaultRow = DefaultRows[0];
                result = true ;
                foreach(DataColumn column in testTable.Columns)
                {
                    if(column != this.ColLfdNummer && 
                        column != primaryKey && 
                        column != colKassenBuchID && 
                        column != colZeitStempel && 
                        column != colUsername && 
                        defaultRow.Table.Columns.Contains ( column.ColumnName ) &&
                        ! Testee[column, RowVersion].Equals ( defaultRow[column.ColumnName] )
                    )
                    {
                        result = false;
                        break;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Every template column except the primary key is copied by name into the new row, so
        /// those column names must exist in the new row's table. The number column gets the next
        /// generated number, which can be empty, and InitNewRow runs last.
        /// </summary>
        private void KassenbuchDetail_TableNewRow ( object sender, DataTableNewRowEventArgs e )
        {
            DataColumn primKey = DbManager.EnsurePrimaryKey ( e.Row.Table )[0];
            // Without a template book (no template row) a new row only gets its number.
            DataRow templateRow = DefaultRows != null && DefaultRows.Length > 0 ? DefaultRows[0] : e.Row;
            DataColumn lfdNrCol = DataColumnParser.FindColumn ( FieldName_LaufendeNummer, templateRow.Table );
            foreach ( DataColumn column in templateRow.Table.Columns )
            {
                if ( ! String.Equals ( column.ColumnName, primKey.ColumnName ) )
                {
                    if ( column == lfdNrCol )
                    {
                        e.Row[column.ColumnName] = GenerateNextLfdNr ();
                    }
                    else
                    {
                        e.Row[column.ColumnName] = templateRow[column];
                    }
                }
            }
            KassenbuchDetailHelper.InitNewRow ( e.Row, KBDID_calcInit, KBD_iscurr, KBD_numEditsAll );
        }

        private void KassenbuchDetail_RowChanged ( object sender, DataRowChangeEventArgs e )
        {

            // The counting-protocol window is refreshed only while it is open, and the refresh is
            // skipped during a dataset update.
            if ( zaehlProt != null && ! zaehlProt.IsDisposed )
            {
                if ( this.WorkingDataSet_IsInsideUpdate ) { return; }
                zaehlProt.InvokeRefreshData ();
            }
        }

        private void DGVPositionen_KeyDown ( object sender, KeyEventArgs e )
        {
            // The Delete key goes through the same command as the toolbar, so the lock checks
            // apply to it too.
            if ( e.KeyCode == Keys.Delete )
            {
                this.CmdDelete_Execute ( null, null );
            }
        }

        protected override void CmdDelete_Execute(object sender, EventArgs e)
        {
            // Check Sperrung
            if ( Local_ConfigIdP != "Grundeinstellung" && ( (BindingSource) DGVPositionen.DataSource ).DataAvailable () )
            {
                // Correct selection
                if ( DGVPositionen.Rows.GetLastRow ( DataGridViewElementStates.Selected ) == DGVPositionen.NewRowIndex ) 
                {
                    DGVPositionen.Rows[DGVPositionen.NewRowIndex].Selected = false;
                }

                // When any lock date is set or row deletion is not allowed, nothing is deleted.
                // The locked rows are still removed from the selection below before the message
                // appears.
                bool noRestDays = DatumSperrung.Date is DateTime || ! RTH.CanDeleteRow;

                // Remove locked from selection
                Stack<Int32> wasRowsLocked = new Stack<Int32>();
                Int32 selRow = DGVPositionen.Rows.GetFirstRow ( DataGridViewElementStates.Selected, DataGridViewElementStates.None );
                while ( selRow >= 0 ) 
                {
                    DataRow row = ( (BindingSource) DGVPositionen.DataSource ).GetDataRow ( selRow );
                    Object datumObj = row[RTH.colDatum];
                    // A row counts as locked when it has a date, is either already saved or
                    // carries a lock date of its own, and the lock helper reports that date as
                    // locked.
                    if ( datumObj is DateTime && ( row.RowState != DataRowState.Added || row[RTH.colSperrDatum] is DateTime) && KBSH.IsGesperrt ( (DateTime) datumObj ) )
                    {
                        // Indexes are collected and deselected only after the walk, because
                        // changing the selection during the GetNextRow loop would alter the walk
                        // itself.
                        wasRowsLocked.Push ( selRow );
                    }
                    selRow = DGVPositionen.Rows.GetNextRow ( selRow, DataGridViewElementStates.Selected, DataGridViewElementStates.None );
                }
                bool filteredSelected = wasRowsLocked.Count > 0;
                while ( wasRowsLocked.Count > 0 ) { DGVPositionen.Rows[wasRowsLocked.Pop()].Selected = false; }

                if ( noRestDays )
                {
                    MessageBox.Show ( "Das Löschen der aktuellen Zeile ist nicht erlaubt!",
                        "Sperrung", MessageBoxButtons.OK, MessageBoxIcon.Asterisk );
                }
                else if ( filteredSelected ) 
                {
                    MessageBox.Show ( "Gewünschte Löschung wegen Sperrung nicht möglich."+ Environment.NewLine + 
                        "Nicht erlaubte Löschungen wurden aus der Auswahl entfernt!"+ Environment.NewLine + Environment.NewLine + 
                        "Sie können mit der verbleibenden Auswahl die Löschung erneut versuchen.",
                        "Sperrung", MessageBoxButtons.OK, MessageBoxIcon.Asterisk );
                }
                else if ( ConfirmDeletion ( DGVPositionen, WithNewRow : true ) )
                {
                    // Deletion happens only after confirmation and when no lock applies. The
                    // balance and totals are then recomputed, and the form is marked dirty.
                    GUIHelpers.DeleteRows ( DGVPositionen );
                    Calculate ( -1 );
                    this.IsDirty = true;
                }
            }
        }

        private void CmdResetConfig_Execute(object sender, EventArgs e)
        {
            StringBuilder messageBuilder = new StringBuilder();
            messageBuilder.Append ( "Wollen Sie wirklich die Tabellenansichten auf die Grundeinstellungen zurücksetzen?" );
            messageBuilder.Append ( Environment.NewLine );
            messageBuilder.Append ( @"(Die Einstellungen werden bei dem nächsten Öffnen dieses Fensters auf die Grundeinstelungen zurückgesetzt.)");

            DialogResult result = MessageBox.Show ( this, messageBuilder.ToString(), "Tabellenansichten", MessageBoxButtons.YesNo, MessageBoxIcon.Question );
            if ( result != DialogResult.Yes ) { return; }

            // Only a flag is set here. As the message states, the reset takes effect the next time
            // the window opens.
            this.ResetConfigToDefault = true;
        }
    }
}
