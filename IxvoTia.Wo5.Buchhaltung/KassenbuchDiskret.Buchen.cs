/*
 * Handles several actions of a cash-book window. It opens a counting-protocol form for the
 * selected grid row's date and supplies that form with day-report figures through
 * GetValuesForKassenbericht. It also switches the positions grid between normal and history views,
 * marks the cash book for locking, and checks running numbers and amounts up to a report date. Day
 * figures come from condition objects that are rendered to DataTable filter strings and evaluated
 * with Select and Compute on the table behind DGVPositionen. The methods share zaehlProt,
 * DGVPositionen, WorkingDataSet and the DatumStart/DatumSperrung date fields.
 */
namespace IxvoTia.Wo5.Buchhaltung
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Data;
    using System.Drawing;
    using System.Text;
    using System.Windows.Forms;
    using IxvoTia.OfficeKit.Data.Conditions;
    using IxvoTia.OfficeKit.Data.Conditions.Compare;
    using IxvoTia.OfficeKit.Data.Conditions.Logic;
    using IxvoTia.OfficeKit.Data.Conditions.Objects;
    using IxvoTia.OfficeKit.DataBase.DataTableTyping;
    using IxvoTia.OfficeKit.GUIBase.BaseForms;
    using IxvoTia.OfficeKit.Shared;
    using static IxvoTia.OfficeKit.UserAccessRights;
    using IxvoTia.Wo5.GUITools;

    using Wo5Colors = IxvoTia.Wo5.Constants.Wo5Colors;
    using GlobalSetting = IxvoTia.OfficeKit.Plugin.SettingsManager.GlobalSetting;

    public sealed partial class KassenbuchDiskret : Wo5MaskOnlyInputWindow
    {
        /// <summary>
        /// Returns early if a protocol is already visible; otherwise it builds or rebuilds the
        /// protocol with the current period and row date, then starts it.
        /// </summary>
        private void BtnZaehlprotokoll_Click(object sender, EventArgs e)
        {
            if ((this.zaehlProt != null) && this.zaehlProt.Visible)
            {
                return;
            }
            // When the last selection change is not reliable, the current cell is restored from
            // the row where the grid lost focus, clamped to the last row. For example, with
            // RowCount 5 and a stored Y of 7, row 4 becomes current.
            if (!DGVPositionen.LastSelectionChangedCanBeTrusted)
            {
                var RowAddressAsContingencyOption = DGVPositionen.LostFocusOnCellAddress;
                int yRow = RowAddressAsContingencyOption.Value.Y;
                if (yRow < DGVPositionen.RowCount)
                {
                    DGVPositionen.CurrentCell = DGVPositionen[DGVPositionen.CurrentCellAddress.X, yRow];
                }
                else
                {
                    DGVPositionen.CurrentCell = DGVPositionen[DGVPositionen.CurrentCellAddress.X, DGVPositionen.RowCount - 1];
                }
            }
            // A pending edit or new row is committed first, so the date read from the row below is
            // the value the user typed.
            DataRowView drv = DGVPositionen.DataSource.GetDataRowView(DGVPositionen.CurrentCellAddress.Y);
            if (drv.IsEdit || drv.IsNew)
            {
                drv.EndEdit();
            }

            // Box1 BusinessMonth
            var dateA1 = this.DatumStart.Date is DateTime ? (DateTime)this.DatumStart.Date : (DateTime?)null;
            // The period end is one month after the start, minus one day. For example, a start of
            // 2021-03-01 gives 2021-03-31. It stays null when there is no start date.
            var dateA2 = dateA1 == null ? (DateTime?)null : dateA1.Value.AddMonths(1).AddDays(-1);

            // Box2 Datum im Kassenbuch
            object colVal = drv.Row[this.RTH.colDatum];
            // Uses the row's own date when it holds a DateTime; otherwise it falls back to the
            // period start, and then to today.
            DateTime selectedDate = colVal is DateTime colDate ? colDate : dateA1 ?? dateA2 ?? DateTime.Today;

            // A missing or disposed protocol is replaced by a fresh instance that is bound to this
            // window's dataset, period and the two callbacks.
            if ((this.zaehlProt == null) || this.zaehlProt.IsDisposed)
            {
                this.zaehlProt = null;
                this.zaehlProt = new Zaehlprotokoll(this, WorkingDataSet,
                                   selectedDate,
                                   dateA1, dateA2, new GetTagesabschlussDataHandler(this.GetValuesForKassenbericht),
                                   new SaveWorkingDataSet4KassenberichtSperrungHandler(this.SaveWorkingDataSet4Printing),
                                   this.RTH);
            }
            else if (!this.zaehlProt.Visible)
            {
                // A hidden but still alive protocol is disposed and rebuilt, so it picks up the
                // date and period that are current now.
                this.zaehlProt.Dispose();
                this.zaehlProt = null;
                this.zaehlProt = new Zaehlprotokoll(this, WorkingDataSet,
                                   selectedDate,
                                   dateA1, dateA2, new GetTagesabschlussDataHandler(this.GetValuesForKassenbericht),
                                   new SaveWorkingDataSet4KassenberichtSperrungHandler(this.SaveWorkingDataSet4Printing),
                                   this.RTH);
            }
            this.zaehlProt.Start();
        }

        /// <summary>
        /// Serves as the data callback for the counting protocol. It returns false, leaving ta_data
        /// at its default, while the working dataset is being updated or when the date falls
        /// outside the cash-book month. Otherwise it fills the opening balance, the per-type day
        /// sums, a row query for the day, the closing balance and the lock state.
        /// </summary>
        private bool GetValuesForKassenbericht(DateTime Datum, out TagesabschlussData ta_data)  // no nulls in ta_data
        {
            Datum = Datum.Date;

            ta_data = default(TagesabschlussData);
            // No message is shown in this case; the caller only receives false.
            if (this.WorkingDataSet_IsInsideUpdate)
            {
                return false;
            }

            DataTable dt = this.DGVPositionen.DataSource.GetAttachedDataTable();
            DataView dv = this.DGVPositionen.DataSource.GetAttachedDataView();

            // Datum festlegen:
            //   - 0. Datum muß im Zeitraum des Kassenbuches liegen.
            //   - 1. Anfangsbestand ist der letzte Eintrag vor dem gewünschten Datum.
            //   - 2. Der erste Eintrag am gewählten Tag muß gleich dem ersten Eintrag bzw. Anfangsbestand sein.
            //   - 3. Der gewählte Tag und der Anfangsbestand dürfen nicht gesperrt sein,
            //   - 4. tatsächliche Einträge
            //   -     a) des Tages,
            //   -     b) Bar, Bank, Privat; Manuell
            //   -     c) Sum Ein und Sum Aus des Tages
            //
            // Kassenstand wird ignoriert.

            // 0)
            if (Datum.CompareTo(this.DatumStart.Date) >= 0 && Datum.AddMonths(-1).CompareTo(this.DatumStart.Date) < 0)
            {
                // ok
            }
            else
            {
                // The accepted range is start <= Datum and Datum minus one month < start. With a
                // start of 2021-03-01, the date 2021-03-31 passes because Feb 28 is before Mar 1.
                // The date 2021-04-01 fails because Mar 1 is not before Mar 1.
                MessageBox.Show("Kein Kassenbericht für das gewählte Datum möglich, da dieses nicht im Zeitraum des Kassenbuches liegt.",
                                "Kassenbericht", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return false;
            }

            // This is the base condition of every query below: the row is flagged current and is
            // not flagged deleted.
            SqlConditionObject<bool> PredicateForAll =
                new AND(new EQUAL<eBit>(new DBFIELD<eBit>(this.KBD_iscurr.ColumnName), CONST_LITERAL.TRUE_BIT),
                        new EQUAL<eBit>(new DBFIELD<eBit>(this.RTH.colGeloescht.ColumnName), CONST_LITERAL.FALSE_BIT));

            // Selects all current rows dated before midnight of the chosen day. Together with the
            // view's sort order, these rows yield the opening balance.
            SqlConditionObject<bool> PredicateForDayInital =
                new AND(new LESS<DateTime>(new DBFIELD<DateTime>(this.RTH.colDatum.ColumnName), new LITERAL<DateTime>(Datum)),
                        PredicateForAll);

            // Selects the half-open day window [Datum, Datum+1 day), so entries at any time of
            // that day are included.
            SqlConditionObject<bool> PredicateForDay =
                new ALL(new SqlConditionObjectArray<bool>(new SqlConditionObject<bool>[]
                        {
                            new MOREOREQUAL<DateTime>(new DBFIELD<DateTime>(this.RTH.colDatum.ColumnName), new LITERAL<DateTime>(Datum)),
                            new LESS<DateTime>(new DBFIELD<DateTime>(this.RTH.colDatum.ColumnName), new LITERAL<DateTime>(Datum.AddDays(1))),
                            PredicateForAll
                        }));

            // Selects current rows dated on or after the chosen day that carry a lock date (the
            // lock-date column is not null).
            SqlConditionObject<bool> PredicateForDayWithoutLocked =
                new ALL(new SqlConditionObjectArray<bool>(new SqlConditionObject<bool>[]
                        {
                            new MOREOREQUAL<DateTime>(new DBFIELD<DateTime>(this.RTH.colDatum.ColumnName), new LITERAL<DateTime>(Datum)),
                            PredicateForAll,
                            new NOT(new ISNULL<DateTime>(new DBFIELD<DateTime>(this.RTH.colSperrDatum.ColumnName)))
                        }));

            // 1) Anfangsbestand
            string strDateBiggerFilter = PredicateForDayInital.Render<EXPRESSION_RenderingAttribute>(new StringBuilder(), new List<object>(), null).ToString();  // [Datum] < #2021/01/11 00:00:00#) AND ([_vcy_iscurr] = 1) AND ([_vcy_isdel] = 0)
            // Rows are returned in the grid view's sort order, so the last element is taken as the
            // latest entry before the day. Its running-balance column becomes the opening balance.
            DataRow[] res = dt.Select(strDateBiggerFilter, dv.Sort, DataViewRowState.CurrentRows);
            if (res.Length == 0)
            {
                // When no earlier row exists, the opening balance comes from the start-amount
                // field of the first row of the working dataset's first table. Any non-decimal
                // value, such as DBNull, counts as 0.
                var st = WorkingDataSet.Tables[0].Rows[0][FieldName_BestandAnfang];
                ta_data.Anfangsstand = st is decimal val ? val : 0m;  // von Maske
            }
            else
            {
                var st = res[res.Length - 1][ColName_AktuellerBestand];
                ta_data.Anfangsstand = st is decimal val ? val : 0m;
            }

            // 3a)
            string ColEinName = "SUM([" + this.ColEin.ColumnName + "])";
            // These are aggregate expressions for DataTable.Compute; the column names are
            // bracketed so that special characters are allowed.
            string ColAusName = "SUM([" + this.ColAus.ColumnName + "])";

            // One call per detail type (Bar, Bank, Privat, Manuell). Each call restricts the day
            // filter to that type and yields separate income and expense sums.
            CalculateKassenberichtPart(dt, ColEinName, ColAusName, PredicateForDay, TKassenBuchDetailTyp_FixedChoice.ID.Bar,
                                       out ta_data.BAR_Ein, out ta_data.BAR_Aus);
            CalculateKassenberichtPart(dt, ColEinName, ColAusName, PredicateForDay, TKassenBuchDetailTyp_FixedChoice.ID.Bank,
                                       out ta_data.BANK_Ein, out ta_data.BANK_Aus);
            CalculateKassenberichtPart(dt, ColEinName, ColAusName, PredicateForDay, TKassenBuchDetailTyp_FixedChoice.ID.Privat,
                                       out ta_data.PRIVAT_Ein, out ta_data.PRIVAT_Aus);
            CalculateKassenberichtPart(dt, ColEinName, ColAusName, PredicateForDay, TKassenBuchDetailTyp_FixedChoice.ID.Manuell,
                                       out ta_data.MANUELL_Ein, out ta_data.MANUELL_Aus);

            // 2)
            var strDayFilter = PredicateForDay.Render<EXPRESSION_RenderingAttribute>(new StringBuilder(), new List<object>(), null).ToString();
            // The filter string is built once and captured together with the table and sort order.
            // Each call of the delegate selects again, so later edits to the table are reflected
            // when the protocol asks again.
            ta_data.GetKassenbuchPositionen = delegate()
            {
                return dt.Select(strDayFilter, dv.Sort, DataViewRowState.CurrentRows);
            };

            // The closing balance is the running balance of the day's last row. With no rows on
            // that day it equals the opening balance.
            DataRow[] rr = ta_data.GetKassenbuchPositionen();
            if (rr.Length == 0)
            {
                ta_data.Endstand = ta_data.Anfangsstand;
            }
            else
            {
                var st2 = rr[rr.Length - 1][ColName_AktuellerBestand];
                // The setting is unboxed through object, so it has to be stored as a boxed int.
                // Its value is the number of currency decimal places used for rounding.
                int rCaptions = (int)(object)PersistedGlobalSettings.Settings[GlobalSetting.Waehrung_NachKommaStellen];
                ta_data.Endstand = st2 is decimal val ? Calculations.Round(val, rCaptions) : 0m;
            }

            // 3)
            if (this.DatumSperrung.Date is DateTime)
            {
                // A lock date on the whole cash book marks every day as locked, and no rows are
                // checked.
                ta_data.gesperrt = true;
            }
            else
            {
                string strSelectLockedDataFilter = PredicateForDayWithoutLocked.Render<EXPRESSION_RenderingAttribute>(new StringBuilder(), new List<object>(), null).ToString();
                // OriginalRows matches rows as last accepted, so rows added in this session do not
                // count. Any matching row with a lock date marks the day as locked.
                DataRow[] rLocked = dt.Select(strSelectLockedDataFilter, dv.Sort, DataViewRowState.OriginalRows);
                ta_data.gesperrt = rLocked.Length > 0;
            }

            return true;
        }

        /// <summary>
        /// Adds an equality test on the detail-type column to the given date filter and sums both
        /// columns with DataTable.Compute. Compute yields DBNull when no row matches, and the
        /// pattern checks turn that, or any other non-decimal result, into 0.
        /// </summary>
        public void CalculateKassenberichtPart(DataTable dt,
                                               string computeEin, string computeAus,
                                               SqlConditionObject<bool> selectedDateFilter,
                                               TKassenBuchDetailTyp_FixedChoice.ID Typ, out decimal resultEin, out decimal resultAus)
        {
            var selectedTyp = new EQUAL<int>(new DBFIELD<int>(this.RTH.colDetailTyp.ColumnName), new LITERAL<int>((int)Typ));
            var selectDataFilter = new AND(selectedTyp, selectedDateFilter).Render<EXPRESSION_RenderingAttribute>(new StringBuilder(), new List<object>(), null).ToString();
            object sum_ein = dt.Compute(computeEin, selectDataFilter);
            object sum_aus = dt.Compute(computeAus, selectDataFilter);
            resultEin = sum_ein is decimal val1 ? val1 : 0m;
            resultAus = sum_aus is decimal val2 ? val2 : 0m;
        }

        /// <summary>
        /// Switches the positions grid into or out of history mode according to the already toggled
        /// state of BtnHistorie. It changes the row filter, column layout, lock display and
        /// selection mode, and tries to keep the current cell on the same data row.
        /// </summary>
        private void BtnHistorie_Click(object sender, EventArgs e)
        {
            DataGridViewColumn ColNumEdits = null;

            Point pointAll = this.DGVPositionen.CurrentCellAddress;

            // Problem mit I-Bar Edit Cursor?
            if (pointAll.Y == this.DGVPositionen.NewRowIndex || this.DGVPositionen.IsCurrentRowDirty)
            {
                // An open cell edit is ended first, and then a still-dirty row is ended, so the
                // row is validated before the filter changes.
                if (this.DGVPositionen.IsCurrentCellInEditMode)
                {
                    this.DGVPositionen.EndEdit();
                }

                if (this.DGVPositionen.IsCurrentRowDirty)
                {
                    this.DGVPositionen.EndEdit();  // ruft row validation auf, Ok
                }
            }

            int colIndex = this.DGVPositionen.CurrentCellAddress.X;

            // The DataRow is captured by reference before the filter changes. The handler below
            // looks it up again after rows are rebuilt.
            DataRow row = this.DGVPositionen.DataSource.GetDataRow(this.DGVPositionen.CurrentCellAddress.Y);

            // The master-detail panel that holds the history grid is shown only while the history
            // button is checked.
            this.OkSplitContainer_MasterDetail.Panel2Collapsed = !this.BtnHistorie.Checked;

            var DetailDV = this.DGVPositionen.DataSource.GetAttachedDataView();
            CollectionChangeEventHandler setCurrRow = null;
            bool done = false;

            try
            {
                // The handler runs on each row-collection change caused by the filter or
                // rebinding. It finds the captured row's new index in the view and makes the cell
                // in the same column current. It detaches itself after 200 events, when the grid
                // has no handle, or when no row was captured.
                int Tries = 200;
                setCurrRow =
                    new CollectionChangeEventHandler(delegate(object _sender, CollectionChangeEventArgs _e)
                    {
                        // Refresh and Remove events are ignored, as is any event after the done
                        // flag is set by the finally block.
                        if (done || _e.Action == CollectionChangeAction.Refresh || _e.Action == CollectionChangeAction.Remove)
                        {
                            return;
                        }
                        if (--Tries < 0 || !this.DGVPositionen.IsHandleCreated || row == null)
                        {
                            this.DGVPositionen.Rows.CollectionChanged -= setCurrRow;
                            done = true;
                            return;
                        }

                        int rowIndex = -1;
                        // The search compares DataRow references, so it still finds the row after
                        // sorting or filtering changes its index.
                        for (int k = 0; k < DetailDV.Count; k++)
                        {
                            if (DetailDV[k].Row == row)
                            {
                                rowIndex = k;
                                break;
                            }
                        }

                        if (rowIndex >= 0 && rowIndex < this.DGVPositionen.RowCount &&
                            colIndex >= 0 && colIndex < this.DGVPositionen.ColumnCount)
                        {
                            // Setting CurrentCell can throw InvalidOperationException while the
                            // grid is in the middle of a change; the attempt is then skipped and
                            // retried on the next event.
                            try
                            {
                                this.DGVPositionen.CurrentCell = this.DGVPositionen[colIndex, rowIndex];
                            }
                            catch (InvalidOperationException)
                            {
                            }
                        }
                    });
                // The handler is attached only when the window is not remote; the finally block
                // detaches it in either case.
                if (!this.IsRemote)
                {
                    this.DGVPositionen.Rows.CollectionChanged += setCurrRow;
                }

                ColNumEdits = this.DGVPositionen.Columns[this.KBD_numEditsAll.ColumnName];

                if (this.BtnHistorie.Checked)
                {
                    // Notify Grid
                    if (!this.DGVPositionen.ReadOnly)
                    {
                        // The grid state is saved before entering history mode; GetStoredState
                        // restores it when the view is switched back.
                        SaveState();
                    }
                    DetailDV.RowFilter = KassenbuchDetailHelper.GetHistoryRowFilter(true);

                    // Numer of edits
                    if (ColNumEdits != null)
                    {
                        ColNumEdits.Visible = true;
                        // In history mode the lock-picture column comes first and the edit-count
                        // column second.
                        SperrungPic.DisplayIndex = 0;
                        ColNumEdits.DisplayIndex = 1;
                    }
                    this.SetGUISperrung(true);

                    this.DGVPositionen.SelectionMode = DataGridViewSelectionMode.FullRowSelect;

                    // This is an optional callback that fills the history data source; it is
                    // skipped when none is assigned.
                    if (this.SetHistoryDataSource != null)
                    {
                        this.SetHistoryDataSource();
                    }
                }
                else
                {
                    DetailDV.RowFilter = KassenbuchDetailHelper.GetHistoryRowFilter(false);

                    if (ColNumEdits != null)
                    {
                        ColNumEdits.Visible = false;
                        SperrungPic.DisplayIndex = 0;
                    }
                    // Passing null instead of true resets the lock display for normal mode.
                    this.SetGUISperrung(null);

                    this.DGVPositionen.SelectionMode = DataGridViewSelectionMode.RowHeaderSelect;

                    // Unbinds the history grid when leaving history mode.
                    this.CleanUpDataSource(this.DGVHistorie);

                    if (!this.DGVPositionen.ReadOnly)
                    {
                        // Painting and layout are suspended while the bindings are reset. Any
                        // exception from ResetBindings is swallowed, and the finally block still
                        // restores the saved state and resumes drawing.
                        this.DGVPositionen.SuspendPaint();
                        this.DGVPositionen.SuspendLayout();
                        try
                        {
                            this.DGVPositionen.DataSource.ResetBindings(true);
                        } catch (Exception) {
                        } finally {
                            GetStoredState();
                            this.DGVPositionen.ResumeLayout(true);
                            this.DGVPositionen.ResumePaint();
                        }
                    }
                }
            }
            finally
            {
                // Stops the handler from acting after this click and detaches it from the grid
                // rows.
                done = true;
                this.DGVPositionen.Rows.CollectionChanged -= setCurrRow;
            }
        }

        /// <summary>
        /// Refuses to lock the cash book of the current calendar month under the "Normal"
        /// configuration. After a Yes in the confirmation, only the window state changes: the lock
        /// date is set to today, a pending-lock flag is raised, and a visible but disabled
        /// lock-date field is shown.
        /// </summary>
        private void BtnKassenbuchSperren_Click(object sender, EventArgs e)
        {
            var ds = (DateTime)this.DatumStart.Date;
            if (ds.Month == DateTime.Today.Month && ds.Year == DateTime.Today.Year && base.ConfigIdF == "Normal")
            {
                MessageBox.Show("Das aktuelle Kassenbuch kann nicht gesperrt werden. Sie können das Kassenbuch erst sperren nachdem der neue Monat begonnen hat!",
                                "Kassenbuch Sperrung", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            if (MessageBox.Show("Sind Sie sicher, daß Sie das Kassenbuch sperren wollen?" + Environment.NewLine +
                                "Die Sperrung kann nicht wieder aufgehoben werden." + Environment.NewLine +
                                Environment.NewLine +
                                "Die Sperrung wird aktiv, sobald Sie das Fenster mit der 'Schließen' Schaltfläche verlassen.",
                                "Kassenbuch Sperrung", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
            {
                this.DatumSperrung.Date = DateTime.Today.Date;
                this.KassenBuchWirdGesperrt = true;
                this.DatumSperrung.Visible = true;
                this.DatumSperrung.Enabled = false;
                this.LblDatumSperrung.Visible = true;
            }
        }

        private void PersistPersonEigen()
        {
            // Under the "Grundeinstellung" configuration nothing is persisted.
            if (base.ConfigIdP == "Grundeinstellung")
            {
                return;
            }
            PrintJobPersonEigenFremdHandling.PersistPersonEigen(WorkingDataSet, null, null);
        }

        // internal parts

        public bool IsLocked
        {
            get
            {
                // The book counts as locked when the lock helper reports it, or when both the
                // start date and the lock date hold a DateTime.
                return (
                           (this.KBSH != null && this.KBSH.IsKassenbuchGesperrt) ||
                           (this.DatumStart.Date is DateTime && this.DatumSperrung.Date is DateTime)
                       );
            }
        }

        internal void LockStartAmountInGUI()
        {
            // Switches the start-amount input to info colours and raises the flag that marks it as
            // locked.
            this.BestandVormonat.SetInputControlInfoStyle(Wo5Colors.InfoBackColor, Wo5Colors.InfoForeColor, true);
            this.BestandVormonatGesperrt = true;
        }

        internal KassenBuchSperrHelper GetKassenBuchSperrHelper()
        {
            return KBSH;
        }

        /// <summary>
        /// Checks the rows in grid-view order up to the report date. Only rows that have a date and
        /// no lock date are checked, and the loop stops at the first such row dated after the
        /// report date. The first pass checks running numbers, the second pass checks amounts. On
        /// failure, index is the zero-based view position of the offending row and msg explains the
        /// problem. On success msg is null.
        /// </summary>
        internal bool AreKassenbuchEntriesCorrectUntil(DateTime KassenberichtDatum,
                                                       out int index, out string LfdNr, out string msg)
        {
            DataView viewDV = this.DGVPositionen.DataSource.GetAttachedDataView();
            Dictionary<string, int> LfdNumbersAndIndices = new Dictionary<string, int>();

            // The running-number column is resolved once from the view's table and cached in
            // ColLfdNummer.
            if (this.ColLfdNummer == null)
            {
                this.ColLfdNummer = DataColumnParser.FindColumn(FieldName_LaufendeNummer, viewDV.Table);
            }

            // ok

            string LfdNr_prev = null;
            int? LfdNrStart_prev = null;

            LfdNr = null;
            int? LfdNrStart = null;

            index = -1;
            foreach (DataRowView rview in viewDV)  // NewRowPlaceHolder
            {
                // Pending edits are committed so that the values compared are the current ones.
                if (rview.IsEdit)
                {
                    rview.EndEdit();
                }

                index = index + 1;

                DataRow row = rview.Row;
                LfdNr_prev = LfdNr;
                LfdNrStart_prev = LfdNrStart;

                // The previous values come from the row just before in the view, even if that row
                // was locked and not checked.
                LfdNr = row[this.ColLfdNummer].ToString().Trim();
                var m = StartingNumber.Match(LfdNr);
                // The match of StartingNumber is parsed as an integer; when there is no match the
                // number part is null and the sequence check is skipped.
                LfdNrStart = m.Success ? int.Parse(m.Value) : (int?)null;

                if (!(row[this.RTH.colSperrDatum] is DateTime) && row[this.RTH.colDatum] is DateTime)  // not locked => consider it!
                {
                    if ((DateTime)row[this.RTH.colDatum] > KassenberichtDatum)
                    {
                        break;
                    }

                    // For rows other than Sperreintrag, the parsed number must equal the previous
                    // one or exceed it by one. For example, 11 then 12 or 11 then 11 passes, while
                    // 11 then 13 fails.
                    if ((int)row[this.RTH.colDetailTyp] != (int)TKassenBuchDetailTyp_FixedChoice.ID.Sperreintrag &&
                        LfdNrStart != null && LfdNrStart_prev != null && LfdNrStart.Value != LfdNrStart_prev.Value + 1 &&
                        LfdNrStart.Value != LfdNrStart_prev.Value)
                    {
                        msg = string.Format("Laufende Nr {0} folgt auf {1}!", LfdNr, LfdNr_prev);
                        return false;
                    }
                    // Duplicates compare the full trimmed strings. The duplicate check runs before
                    // the empty check, so a second empty number is reported as a duplicate.
                    if (LfdNumbersAndIndices.TryGetValue(LfdNr, out int diffIndexOfProblem))
                    {
                        msg = string.Format("Laufende Nr {0} existiert bereits in Zeile {1}!", LfdNr, diffIndexOfProblem);
                        return false;
                    }
                    if (LfdNr == string.Empty)
                    {
                        msg = "Kein Eintrag für die laufende Nummer!";
                        return false;
                    }
                    LfdNumbersAndIndices.Add(LfdNr, index);
                }
            }

            // ok

            LfdNr = null;
            index = -1;
            foreach (DataRowView rview in viewDV)  // NewRowPlaceHolder
            {
                index = index + 1;

                DataRow row = rview.Row;
                if (!(row[this.RTH.colSperrDatum] is DateTime) && row[this.RTH.colDatum] is DateTime)
                {
                    if ((DateTime)row[this.RTH.colDatum] > KassenberichtDatum)
                    {
                        break;
                    }

                    var Manuell = row[this.ColAus];
                    var Privat = row[this.ColEin];

                    // A row fails when both its expense (ColAus) and income (ColEin) columns hold
                    // nonzero decimals; DBNull or 0 on either side passes.
                    if (Manuell is decimal d1 && !d1.Equals(0m) && Privat is decimal d2 && !d2.Equals(0m))
                    {
                        msg = "Eine Zeile darf nicht gleichzeitig Einnahmen und Ausgaben enthalten!";
                        return false;
                    }
                }
            }

            // ok

            msg = null;
            return true;
        }

        internal void CallCalculate(int GridRowIndex)
        {
            // Recalculates the given grid row, remembers it for the refresh, and invalidates it so
            // it is repainted with the new values.
            this.Calculate(GridRowIndex);
            RowForCalculationRefresh = GridRowIndex;
            DGVPositionen.InvalidateRow(GridRowIndex);
        }
    }
}
