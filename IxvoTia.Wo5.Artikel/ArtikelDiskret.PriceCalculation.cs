/*
 * Price calculation for one article, run through a grid with one row per price group. Each row's
 * net and gross price is a base net/gross value multiplied by that row's percent factor. The
 * percent column is virtual: CellValueNeeded fills it from a per-group buffer, the row's stored
 * percent or the price group table, and CellValuePushed writes edits back. Editing a net or gross
 * cell recomputes its partner from the selected tax rate. Changes to EK or Marge trigger a
 * recalculation of all rows, and rows 1 to 4 are copied into the VK2 to VK5 fields. The flags
 * IsInsideCalculation and RefreshingDataSet keep these handlers from running while another
 * calculation or a data reload is in progress.
 */
using IxvoTia.Wo5.Constants;
using IxvoTia.OfficeKit.Plugin;
using IxvoTia.OfficeKit.Shared;
using System;
using System.ComponentModel;
using System.Text;
using static IxvoTia.OfficeKit.UserAccessRights;
using IxvoTia.OfficeKit.GUIBase.BaseForms;
using IxvoTia.Wo5.GUITools;
using System.Data;
using IxvoTia.OfficeKit.Krypton.Toolkit;
using System.Windows.Forms;
using IxvoTia.OfficeKit.DataBase;
using IxvoTia.OfficeKit.DataBase.DataTableTyping;
using IxvoTia.OfficeKit.Krypton.Navigator;

namespace IxvoTia.Wo5.Artikel
{
    public sealed partial class ArtikelDiskret : OfficeKit.GUIBase.BaseForms.Wo5MaskOnlyInputWindow
    {
        /// <summary>
        /// Gibt die Art einen Berechnungsoperation an.
        /// </summary>
        public enum Local_PreiseBerechnenContextMenuIdentifiers
        {
            /// <summary>
            /// Alle Werte.
            /// </summary>
            Alle = 0,
            /// <summary>
            /// Nur bisher berechnete Werte.
            /// </summary>
            Berechnete = 1
        }

        /// <summary>
        /// Berechnet die Preise für die angegebene Tabllerzeile.
        /// </summary>
        /// <param name="RowIndex">Der Index der zu berechnenden Zeile.</param>
        private void CalculateRow(int RowIndex)
        {
            // The base values are read fresh on every call, so a single-row recalculation from a
            // grid click uses the current base prices.
            GetBaseVKs(out decimal baseNetto, out decimal baseBrutto);
            CalculateRow(RowIndex, baseNetto, baseBrutto);
        }
        /// <summary>
        /// Berechnet die Preise für die angegebene Tabllerzeile.
        /// </summary>
        /// <param name="RowIndex">Der Index der zu berechnenden Zeile.</param>
        /// <param name="BaseNetto">Der Index der Nettowert.</param>
        /// <param name="BaseBrutto">Der Index der Bruttowert.</param>
        private void CalculateRow(int RowIndex, decimal BaseNetto, decimal BaseBrutto)
        {
            // While the data set is being reloaded, rows may not match their data, so nothing is
            // written.
            if (RefreshingDataSet)
            {
                return;
            }

            // The flag is saved and restored rather than reset to false. When a bulk calculation
            // calls this method it has already set the flag, and it must still be set when control
            // returns there.
            bool WasInsideCalculation = IsInsideCalculation;
            // Setting the flag makes DGVKalkulation_CellValueChanged return early. Without it,
            // writing the net cell below would recompute the gross cell from the tax rate and
            // overwrite the value set on the next line.
            IsInsideCalculation = true;

            Cursor.Current = Cursors.WaitCursor;
            try
            {
                DataGridViewRow ModifiedRow = DGVKalkulation.Rows.SharedRow(RowIndex);
                // The percent cell holds a factor, not a whole percentage. For example, BaseNetto
                // 10 and factor 1.2 give a net price of 12, and CellValueNeeded supplies 1.0 when
                // no percent is known, which gives the base price unchanged.
                decimal DecCache = Convert.ToDecimal(ModifiedRow.Cells[ProzentVonEKColumn.Index].Value as IConvertible);
                ModifiedRow.Cells[NettoPreisColIndex].Value = (BaseNetto * DecCache);
                ModifiedRow.Cells[BruttoPreisColIndex].Value = (BaseBrutto * DecCache);
            }
            finally
            {
                IsInsideCalculation = WasInsideCalculation;
                Cursor.Current = Cursors.Default;
            }
        }

        /// <summary>
        /// Berechnet die Preise.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        /// <param name="ShowSuccessInfo">True, wenn eine Bestätigung aufgezeigt werden soll.</param>
        private void BtnPreiseBerechnen_Click(object sender, EventArgs e, bool ShowSuccessInfo)
        {
            // This guard stops the calculation from running again while it is already running, for
            // example through EK or Marge change events raised during it.
            if (IsInsideCalculation)
            {
                return;
            }
            IsInsideCalculation = true;
            bool isEntered = false;

            // The mode defaults to recalculating only rows that already have prices. It switches
            // to all rows only through the menu item's Tag or the button named "BtnAlleErzeugen".
            Local_PreiseBerechnenContextMenuIdentifiers Operation = Local_PreiseBerechnenContextMenuIdentifiers.Berechnete;

            Cursor.Current = Cursors.WaitCursor;

            try
            {
                if (sender is KryptonContextMenuItem)
                {
                    // A context menu item's Tag must hold a value of this enum; any other type
                    // makes the cast fail before any row is touched.
                    Operation = (Local_PreiseBerechnenContextMenuIdentifiers)((KryptonContextMenuItem)sender).Tag;
                }
                else if (sender is OKButton)
                {
                    if (((OKButton)sender).Name == "BtnAlleErzeugen")
                    {
                        Operation = Local_PreiseBerechnenContextMenuIdentifiers.Alle;
                    }
                    else
                    {
                        Operation = Local_PreiseBerechnenContextMenuIdentifiers.Berechnete;
                    }
                }

                GetBaseVKs(out decimal baseNetto, out decimal baseBrutto);

                if (Operation == Local_PreiseBerechnenContextMenuIdentifiers.Berechnete)
                {
                    // Only visible rows are walked, from GetFirstRow until GetNextRow returns -1.
                    int rowIndex = DGVKalkulation.Rows.GetFirstRow(DataGridViewElementStates.Visible);
                    while (rowIndex != -1)
                    {
                        DataGridViewRow dr = DGVKalkulation.Rows.SharedRow(rowIndex);
                        // A shared row reports index -1. Indexing the collection unshares it, so
                        // its cell values can be read per row.
                        if (dr.Index == -1)
                        {
                            dr = DGVKalkulation.Rows[rowIndex];
                        }
                        // The && binds tighter than the ||, so row 0 is always recalculated, while
                        // any other row is recalculated only if both its net and gross cells are
                        // non-null. Rows without prices stay empty in this mode.
                        if (rowIndex == 0 || dr.Cells[NettoPreisColIndex].Value != DBNull.Value && dr.Cells[BruttoPreisColIndex].Value != DBNull.Value)
                        {
                            CalculateRow(rowIndex, baseNetto, baseBrutto);
                        }
                        rowIndex = DGVKalkulation.Rows.GetNextRow(rowIndex, DataGridViewElementStates.Visible);
                    }
                }
                else
                {
                    int rowIndex = DGVKalkulation.Rows.GetFirstRow(DataGridViewElementStates.Visible);
                    while (rowIndex != -1)
                    {
                        CalculateRow(rowIndex, baseNetto, baseBrutto);
                        rowIndex = DGVKalkulation.Rows.GetNextRow(rowIndex, DataGridViewElementStates.Visible);
                    }
                }

                DGVKalkulation.Refresh();
                // This is set only after every row has been processed. An exception skips the
                // success message, but the finally block still clears the flag and the cursor.
                isEntered = true;
            }
            finally
            {
                // The flag is reset to false rather than restored, since this method sets it only
                // after checking that it was clear.
                IsInsideCalculation = false;
                Cursor.Current = Cursors.Default;
                if (isEntered)
                {
                    if (ShowSuccessInfo)
                    {
                        if (Operation == Local_PreiseBerechnenContextMenuIdentifiers.Alle)
                        {
                            System.Windows.Forms.MessageBox.Show("Alle Preise wurden berechnet bzw. erzeugt.", "WinOffice pro 5.3", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
                        }
                        else
                        {
                            System.Windows.Forms.MessageBox.Show("Die vorhandenen Preise wurden neu berechnet.", "WinOffice pro 5.3", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Berechnet die Preise mit Bestätigung.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnPreiseBerechnen_Click(object sender, EventArgs e)
        {
            // A direct click always shows the confirmation. NeuBerechnen calls the three-argument
            // overload without it.
            BtnPreiseBerechnen_Click(sender, e, true);
        }

        /// <summary>
        /// Nachdem die Dezmalstellenanzahl verändert wurden.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Decimalplaces_ValueChanged(object sender, EventArgs e)
        {
            // One currency format string is built from the chosen number of decimal places and the
            // global currency symbol and positive format. It is then given to every currency
            // column and to the thirteen price fields below, so all of them show the same
            // precision.
            string HitFormat = FloatFormatHelpers.AdjustCurrencyFormat(
                SettingsManager.GlobalSetting.CurrencySymbol,
                PersistedGlobalSettings.Settings,
                Convert.ToInt32(Decimalplaces.Value),
                PersistedGlobalSettings.Settings[SettingsManager.GlobalSetting.CurrencyPositiveFormat] as string
                );

            //Zuordnung der Formate zu den Spalten
            foreach (DataGridViewColumn Col in DGVKalkulation.Columns)
            {
                if (Col is OKCurrencyColumn)
                {
                    var _currCol = (OKCurrencyColumn)Col;
                    _currCol.DefaultCellStyle.Format = HitFormat;
                }
            }

            DGVKalkulation.Refresh();

            EK.FormatString = HitFormat;
            EK1.FormatString = HitFormat;
            Marge.FormatString = HitFormat;
            NettoVK1.FormatString = HitFormat;
            NettoVK2.FormatString = HitFormat;
            NettoVK3.FormatString = HitFormat;
            NettoVK4.FormatString = HitFormat;
            NettoVK5.FormatString = HitFormat;
            BruttoVK1.FormatString = HitFormat;
            BruttoVK2.FormatString = HitFormat;
            BruttoVK3.FormatString = HitFormat;
            BruttoVK4.FormatString = HitFormat;
            BruttoVK5.FormatString = HitFormat;
        }

        /// <summary>
        /// Wenn ein Wert im DGV geändert wurde.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DGVKalkulation_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            // Header cells report -1 for the row or the column and carry no price.
            if (e.ColumnIndex == -1 || e.RowIndex == -1)
            {
                return;
            }

            if (!CalculationActive)
            {
                return;
            }

            //Konfigurationsabbruch bei Rekursion
            if (IsInsideCalculation)
            {
                return;
            }

            IsInsideCalculation = true;
            try
            {
                // A return inside this try still runs the finally block, so the flag is cleared on
                // every path.
                var CargoCol = DGVKalkulation.Columns[e.ColumnIndex];

                //Ignoriere die Überwachung dieser Spalte.
                if (CargoCol.Index == ProzentVonEKColumn.Index)
                {
                    return;
                }
                if(CargoCol.Index == PreisgruppeColumn.Index)
                {
                    return;
                }

                // The net and gross grid columns are found by the column names that the bound
                // table's mapping gives for "Netto" and "Brutto", not by fixed indexes.
                DataTable dt = ((BindingSource)FixedSizeBindingList_PreisGruppe.DataSource).GetAttachedDataTable();
                DataColumnParser.ColumnMappingDictionary ColDic = DataColumnParser.GetMappingDictionary(dt);
                int NettoCol = DGVKalkulation.Columns[ColDic["Netto"].ColumnName].Index;
                int BruttoCol = DGVKalkulation.Columns[ColDic["Brutto"].ColumnName].Index;

                //Steuersatz aus Dropdown lesen
                DataRowView s = (DataRowView)MWSt.SelectedValue;
                // With no tax rate selected, the rate stays 0 and the conversion is done with that
                // rate.
                decimal SteuerSatz = 0;
                if (s != null)
                {
                    DataRow dr = s.Row;
                    SteuerSatz = Convert.ToDecimal(dr[DataColumnParser.FindColumn("Wert", dr.Table)] as IConvertible);
                }

                DataGridViewRow ModifiedRow = DGVKalkulation.Rows.SharedRow(e.RowIndex);
                if (CargoCol.Index == NettoCol)
                {
                    object InputValue = ModifiedRow.Cells[NettoCol].Value;
                    // Clearing one price clears its partner, so a row never keeps a net price
                    // without a gross price or the reverse.
                    if (InputValue is DBNull)
                    {
                        ModifiedRow.Cells[BruttoCol].Value = DBNull.Value;
                    }
                    else
                    {
                        ModifiedRow.Cells[BruttoCol].Value = Calculations.NettoToBrutto(Convert.ToDecimal(InputValue as IConvertible), SteuerSatz);
                    }
                }
                else if (CargoCol.Index == BruttoCol)
                {
                    object InputValue = ModifiedRow.Cells[BruttoCol].Value;
                    if (InputValue is DBNull)
                    {
                        ModifiedRow.Cells[NettoCol].Value = DBNull.Value;
                    }
                    else
                    {
                        ModifiedRow.Cells[NettoCol].Value = Calculations.BruttoToNetto(Convert.ToDecimal(InputValue as IConvertible), SteuerSatz);
                    }
                }

                //Rufe Zeilenneuvalidierung auf
                DGVKalkulation.Invalidate(DGVKalkulation.GetRowDisplayRectangle(e.RowIndex, true));
                //Merken, das das Datenset geändert wurde.
                IsDirty = true;
            }
            finally
            {
                IsInsideCalculation = false;
            }
        }

        /// <summary>
        /// Reicht die VK an die externen Controls runter.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void VKDetailsToControlBinder_FilteredSource_ListChanged(object sender, ListChangedEventArgs e)
        {
            // During a calculation or a reload, the handler schedules itself once through
            // BeginInvoke to run later on the UI thread and then returns. The Invoked flag stops
            // more deferred calls from piling up, and it is cleared once a call gets through.
            if (IsInsideCalculation || RefreshingDataSet)
            {
                if (IsHandleCreated && !InvokedVKDetailsToControlBinder_FilteredSource_ListChanged)
                {
                    BeginInvoke(new ListChangedEventHandler(VKDetailsToControlBinder_FilteredSource_ListChanged), sender, e);
                    InvokedVKDetailsToControlBinder_FilteredSource_ListChanged = true;
                }

                return;
            }
            else
            {
                InvokedVKDetailsToControlBinder_FilteredSource_ListChanged = false;
            }

            DataGridViewRow Row = null;
            int rowIndex;
            for (rowIndex = DGVKalkulation.Rows.GetFirstRow(DataGridViewElementStates.Visible); rowIndex != -1; rowIndex = DGVKalkulation.Rows.GetNextRow(rowIndex, DataGridViewElementStates.Visible))
            {
                Row = DGVKalkulation.Rows.SharedRow(rowIndex);
                if (Row.Index == -1)
                {
                    Row = DGVKalkulation.Rows[rowIndex];
                }

                // The grid row index chooses the target fields. Row 0 is skipped here, and rows 1
                // to 4 feed VK2 to VK5. Any further rows are not copied to fields.
                switch (rowIndex)
                {
                    case 0:
                        break;
                    case 1:
                        NettoVK2.ValueText = Row.Cells[NettoPreisColIndex].Value.ToString();
                        BruttoVK2.ValueText = Row.Cells[BruttoPreisColIndex].Value.ToString();
                        break;
                    case 2:
                        NettoVK3.ValueText = Row.Cells[NettoPreisColIndex].Value.ToString();
                        BruttoVK3.ValueText = Row.Cells[BruttoPreisColIndex].Value.ToString();
                        break;
                    case 3:
                        NettoVK4.ValueText = Row.Cells[NettoPreisColIndex].Value.ToString();
                        BruttoVK4.ValueText = Row.Cells[BruttoPreisColIndex].Value.ToString();
                        break;
                    case 4:
                        NettoVK5.ValueText = Row.Cells[NettoPreisColIndex].Value.ToString();
                        BruttoVK5.ValueText = Row.Cells[BruttoPreisColIndex].Value.ToString();
                        break;
                }
            }
        }
        /// <summary>
        /// Bei diesem Event soll die Zeilenneuberechnungsfunktion aktiviert werden.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DGVKalkulation_CellMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            // Header clicks report a negative row or column index.
            if (e.ColumnIndex < 0)
            {
                return;
            }
            if (e.RowIndex < 0)
            {
                return;
            }

            if (!CalculationActive)
            {
                return;
            }

            //Abbruch für andere Zellen.
            if (object.ReferenceEquals(DGVKalkulation.Columns[e.ColumnIndex], TriggerRowCalcColumn))
            {
                CalculateRow(e.RowIndex);
            }
        }

        /// <summary>
        /// Brutto VK1 wurde geändert.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BruttoVK1_ValueObjectChanged(object sender, EventArgs e)
        {
            // While the window is hidden, value changes from loading controls do not start a
            // calculation.
            if (!Visible)
            {
                return;
            }
            if (!CalculationActive)
            {
                return;
            }

            if (RefreshingDataSet)
            {
                return;
            }

            // The change is posted through BeginInvoke, so it runs after the current event has
            // finished. It is handed to the cell-changed handler as an edit in row 0 at the column
            // given by BruttoPreisColIndex, which recomputes that row's partner price from the tax
            // rate.
            if (!IsInsideCalculation)
            {
                BeginInvoke(new DataGridViewCellEventHandler(DGVKalkulation_CellValueChanged), sender, new DataGridViewCellEventArgs(BruttoPreisColIndex, 0));
            }
        }
        /// <summary>
        /// Netto VK1 wurde geändert.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void NettoVK1_ValueObjectChanged(object sender, EventArgs e)
        {
            if (!Visible)
            {
                return;
            }
            if (!CalculationActive)
            {
                return;
            }

            if (RefreshingDataSet)
            {
                return;
            }

            if (!IsInsideCalculation)
            {
                // This mirrors the gross handler: a net edit in the field is treated as a change
                // in row 0 at the column given by NettoPreisColIndex.
                BeginInvoke(new DataGridViewCellEventHandler(DGVKalkulation_CellValueChanged), sender, new DataGridViewCellEventArgs(NettoPreisColIndex, 0));
            }
        }
        /// <summary>
        /// Marge wurde geändert.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Marge_ValueObjectChanged(object sender, EventArgs e)
        {
            if (!CalculationActive)
            {
                return;
            }

            if (RefreshingDataSet)
            {
                return;
            }

            // The name passed in only identifies the changed field; NeuBerechnen does not use it
            // to choose what to compute.
            NeuBerechnen("Marge");
        }


        /// <summary>
        /// Preview des neuen ItemEditor EK
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void EK_TextChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// EK wurde geändert.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void EK_ValueObjectChanged(object sender, EventArgs e)
        {
            if (RefreshingDataSet)
            {
                return;
            }

            if (!CalculationActive)
            {
                return;
            }

            // The recalculation happens before EKSender is cleared.
            NeuBerechnen("EK");

            //Zurücksetzen
            EKSender = null;
        }

        /// <summary>
        /// Stößt die Neuberechnung der vorhandenen Preise an.
        /// </summary>
        /// <param name="Parameter">Name des geänderten Feldes.</param>
        private void NeuBerechnen(string Parameter)
        {
            // The checks are repeated here because NeuBerechnen is reached from both the EK and
            // the Marge handlers. Each check prevents a recalculation while the window is hidden,
            // data is reloading, or a calculation is already running.
            if (!Visible)
            {
                return;
            }

            if (RefreshingDataSet)
            {
                return;
            }

            if (!CalculationActive)
            {
                return;
            }

            if (!IsInsideCalculation)
            {
                // BtnPreiseBerechnen is passed as the sender, so the mode is chosen from that
                // button as for a click. No confirmation is shown, because this runs automatically
                // on every EK or Marge change.
                BtnPreiseBerechnen_Click(BtnPreiseBerechnen, EventArgs.Empty, false);
            }
        }

        /// <summary>
        /// Liest die Standardwerte ein.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnStandardPreisStufenEinlesen_Click(object sender, EventArgs e)
        {
            // The buffer is emptied first, so no stored percent from earlier edits is reused.
            PercentOfEKBuffer.Clear();
            int rowIndex = DGVKalkulation.Rows.GetFirstRow(DataGridViewElementStates.Visible);
            while (rowIndex != -1)
            {
                var row = DGVKalkulation.Rows.SharedRow(rowIndex);
                // Each visible row's percent cell is set to DBNull. In virtual mode this goes
                // through CellValuePushed, which stores DBNull in the buffer and in the percent
                // data column. The next CellValueNeeded then finds no value and reads the default
                // percent from the price group table.
                row.Cells[ProzentVonEKColumn.Index].Value = DBNull.Value;
                rowIndex = DGVKalkulation.Rows.GetNextRow(rowIndex, DataGridViewElementStates.Visible);
            }
            MessageBox.Show("Die Standard %-Stufen wurden eingelesen.", "WinOffice pro 5.3", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        /// <summary>
        /// Übergibt die Werte für das gebundene DataGridView.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DGVKalkulation_CellValueNeeded(object sender, DataGridViewCellValueEventArgs e)
        {
            // While events of the data source are suspended, no value is supplied.
            if (DGVKalkulation.DataSource.IsEventSuspended)
            {
                return;
            }

            if(e.RowIndex == -1)
            {
                return;
            }

            if (ProzentVonEKColumn.Index == e.ColumnIndex)
            {
                var dr = DGVKalkulation.Rows[e.RowIndex];
                object pCache;
                // Price groups are keyed from 1 while rows start at 0. For example, row 2 looks up
                // the group whose primary key is 3.
                int pkiGruppe = e.RowIndex+1;
                bool noPrices = dr.Cells[NettoPreisColIndex].Value is DBNull && dr.Cells[BruttoPreisColIndex].Value is DBNull;
                // The default percent is used when the row has no prices at all or no stored
                // percent; otherwise the row's own percent is shown.
                if (noPrices || dr.Cells[ProzentColIndex].Value is DBNull)
                {
                    // A DBNull in the buffer counts as a miss. Misses are cached too, so a group
                    // missing from the table is searched again on the next request, and found
                    // groups are not.
                    if(!PercentOfEKBuffer.TryGetValue(pkiGruppe, out pCache) || pCache is DBNull)
                    {
                        var tPKI = new TArtikelPreisGruppe_FixedChoice();
                        DataTable dt = WorkingDataSet.Tables[tPKI.Name];
                        DataRow[] RdFind = dt.Select(string.Format("[{0}]={1}", tPKI.PrimaryKey, pkiGruppe));
                        if (RdFind.Length > 0)
                        {
                            pCache = RdFind[0][DataColumnParser.FindColumn("Prozent", dt)];
                        }
                        else
                        {
                            pCache = DBNull.Value;
                        }
                        PercentOfEKBuffer[pkiGruppe] = pCache;
                    }
                    // A missing percent is shown as a factor of 1.0, so CalculateRow then copies
                    // the base price unchanged.
                    e.Value = pCache is DBNull ? 1.0 : pCache;

                    // The percent is stored in the row only if the row has a price. Rows without
                    // prices keep DBNull, so an empty price group stays empty.
                    if (!noPrices)
                    {
                        dr.Cells[ProzentColIndex].Value = pCache;
                    }
                    else
                    {
                        dr.Cells[ProzentColIndex].Value = DBNull.Value;
                    }
                }
                else
                {
                    // The value shown is also buffered, so later requests for this group return it
                    // even after the row has lost its prices.
                    e.Value = dr.Cells[prozentColIndex].Value;
                    PercentOfEKBuffer[pkiGruppe] = e.Value;
                }
            }
            else if(PreisgruppeColumn.Index == e.ColumnIndex)
            {
                var dr = DGVKalkulation.Rows[e.RowIndex];
                var tPKI = new TArtikelPreisGruppe_FixedChoice();
                DataTable dt = WorkingDataSet.Tables[tPKI.Name];
                // The group name comes from the table entry whose primary key is the row index
                // plus one; with no match, e.Value is left unset.
                DataRow[] RdFind = dt.Select(string.Format("[{0}]={1}", tPKI.PrimaryKey, e.RowIndex + 1));
                if (RdFind.Length > 0)
                {
                    e.Value = RdFind[0][DataColumnParser.FindColumn("Bezeichnung", dt)];
                }
            }
        }
        /// <summary>
        /// Übernimmt die Werte des gebundene DataGridView.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DGVKalkulation_CellValuePushed(object sender, DataGridViewCellValueEventArgs e)
        {
            if (e.RowIndex == -1)
            {
                return;
            }
            if (ProzentVonEKColumn.Index == e.ColumnIndex)
            {
                var dr = DGVKalkulation.Rows[e.RowIndex];

                // As in CellValueNeeded, the percent is only written into rows that have at least
                // one price; otherwise the stored percent is cleared.
                if (!(dr.Cells[NettoPreisColIndex].Value is DBNull && dr.Cells[BruttoPreisColIndex].Value is DBNull))
                {
                    dr.Cells[ProzentColIndex].Value = e.Value;
                }
                else
                {
                    dr.Cells[ProzentColIndex].Value = DBNull.Value;
                }
                
                int pkiGruppe = e.RowIndex+1;

                //Puffern oder Löschen durch %EK-Boxen und durch Einlesen der Standard-Stufen.
                PercentOfEKBuffer[pkiGruppe] = e.Value;
            }
        }

        /// <summary>
        /// Markiert den Beginn der Aktualisierung des Datensets.
        /// </summary>
        /// <returns></returns>
        protected override object WorkingDataSet_DisconnectBeforeRefreshGUI()
        {
            // The flag is set before the base class disconnects the GUI, so every handler that
            // checks it stays inactive while the data is being reloaded.
            RefreshingDataSet = true;
            return base.WorkingDataSet_DisconnectBeforeRefreshGUI();
        }
        /// <summary>
        /// Markiert das Ende der Aktualisierung des Datensets.
        /// </summary>
        /// <param name="RestoreInfo"></param>
        protected override void WorkingDataSet_ConnectGUIAfterRefresh(object RestoreInfo)
        {
            base.WorkingDataSet_ConnectGUIAfterRefresh(RestoreInfo);
            // The flag is cleared only after the base class has reconnected the GUI, so handlers
            // do not run against a half-restored binding.
            RefreshingDataSet = false;
        }

        /// <summary>
        /// Stellt dynamisch den Titel der Maske ein.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CustomPluginTitle(object sender, EventArgs e)
        {
            StringBuilder sb = new StringBuilder();
            // The title is only changed in the "Bearbeiten" configuration. The main title is
            // cleared and the article number becomes the subtitle, or an empty subtitle if the
            // number is empty.
            if (ConfigIdP == "Bearbeiten")
            {
                PluginTitle = "";

                if (Artikelnummer.Text.Length > 0)
                {
                    sb.Append(Artikelnummer.Text);
                }

                PluginSubTitle = sb.ToString();
                PluginSubSubTitle = string.Empty;
                UpdatePluginTitelValues();
            }
        }

        /// <summary>
        /// Steuert die Formularsteuerung.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Gruppen_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            // Tab is handled before the control sees it. In the "Einzelartikel" configuration
            // focus goes to the navigator content if it can take focus; otherwise it goes to the
            // OK button.
            if (e.KeyCode == Keys.Tab)
            {
                if (ConfigIdF == "Einzelartikel")
                {
                    if (OkNavigatorControllerContent.CanFocus)
                    {
                        OkNavigatorControllerContent.Focus();
                    }
                }
                else
                {
                    OkButtonOK.Focus();
                }
            }
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // The components container is only present when the designer created components, so it
            // is disposed only when it is non-null and managed resources are being released.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
