/*
 * Part of a person-management form: it supplies icons for unbound cells in two person grids,
 * stores the selected own person as the standard person, totals amount columns of the sales detail
 * grid into labels, and releases database helpers when the form closes. Both CellValueNeeded
 * handlers map the grid row index through the grid's BindingSource to a DataRow, so the grid rows
 * must line up with the binding source positions. The standard marker is worked out afresh on each
 * cell request by comparing against a setting, which is why the set command refreshes the grid
 * after writing it.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using System.Windows.Forms;

using IxvoTia.OfficeKit.Shared;
using IxvoTia.OfficeKit.Plugin;
using static IxvoTia.OfficeKit.UserAccessRights;
using IxvoTia.OfficeKit.GUIBase.BaseForms;
using IxvoTia.Wo5.GUITools;

using IxvoTia.Wo5.Constants;
using IxvoTia.OfficeKit.Data;
using IxvoTia.OfficeKit;

namespace IxvoTia.Wo5.Personen
{
    public sealed partial class PersonVerwaltung : Wo5MasterDetailFiltered
    {

        private void DGVMainPersonenFremd_CellValueNeeded(object sender, DataGridViewCellValueEventArgs e)
        {
            // Don't try to access a row that does not yet exist.
            if (e.ColumnIndex == -1 || e.RowIndex == -1)
            {
                return;
            }

            // Only the rating picture column is computed here; requests for other columns leave
            // e.Value alone.
            if (this.DGVMainPersonenFremd.Columns[e.ColumnIndex] == this.BewertungPic)
            {

                var bs = (BindingSource)(this.DGVMainPersonenFremd.DataSource);
                DataRow dataRow = bs.GetDataRow(e.RowIndex);
                // When the index has no DataRow, no icon is assigned.
                if (dataRow == null)
                {
                    return;
                }

                DataTable dataTable = dataRow.Table;

                int type = -1;
                try
                {
                    // The cast throws for DBNull or a non-int value; the empty catch then leaves
                    // e.Value unset, as the default branch does for an unknown ID, so such rows
                    // get no rating icon.
                    type = (int)dataRow[Col_PersonBewertung_FixedChoiceID];

                    switch (type)
                    {
                        case (int)IxvoTia.OfficeKit.DataBase.DataTableTyping.TPersonBewertung_FixedChoice.ID.Normal:
                            e.Value = Properties.Resources.Good_16;
                            break;
                        case (int)IxvoTia.OfficeKit.DataBase.DataTableTyping.TPersonBewertung_FixedChoice.ID.Auffällig:
                            e.Value = Properties.Resources.Warning_16;
                            break;
                        case (int)IxvoTia.OfficeKit.DataBase.DataTableTyping.TPersonBewertung_FixedChoice.ID.Gesperrt:
                            e.Value = Properties.Resources.Stop_16;
                            break;
                        default:
                            break;
                    }
                }
                catch
                { }

            }
        }

        private void CmdSetEigenAsStandard_Execute(object sender, EventArgs e)
        {
            // Y is -1 when the grid has no current cell, and then nothing is stored.
            int rowIndex = this.DGVMainPersonenEigen.CurrentCellAddress.Y;
            if (rowIndex == -1)
            {
                return;
            }

            var bs = (BindingSource)(this.DGVMainPersonenEigen.DataSource);
            DataTable dataTable = DataTableInBindingSourceTools.GetAttachedDataTable(bs);
            DataRow dataRow = bs.GetDataRow(rowIndex);
            // The first primary key column is taken as the person ID.
            object personID = dataRow[DbManager.EnsurePrimaryKey(dataTable)[0]];
            // A DBNull or non-int key is not stored, but the grid is still refreshed and the title
            // reset.
            if (personID is int)
            {
                ObjectBag.ConfiguratonManager.SetSetting(SettingsManager.GlobalSetting.Standard_EigenePersonID, personID);
            }

            // Refreshing raises CellValueNeeded again, so the check icon moves to the newly chosen
            // row.
            this.DGVMainPersonenEigen.Refresh();
            this.Text = MainTitle;
        }

        private void DGVMainPersonenEigen_CellValueNeeded(object sender, DataGridViewCellValueEventArgs e)
        {
            // Don't try to access a row that does not yet exist.
            if (e.ColumnIndex == -1 || e.RowIndex == -1)
            {
                return;
            }

            if (this.DGVMainPersonenEigen.Columns[e.ColumnIndex] == this.IsStandard)
            {
                var bs = (BindingSource)(this.DGVMainPersonenEigen.DataSource);
                DataRow dataRow = bs.GetDataRow(e.RowIndex);
                DataTable dataTable = dataRow.Table;

                object personID = dataRow[DbManager.EnsurePrimaryKey(dataTable)[0]];
                // object.Equals compares the boxed values by type and value, so an int ID matches
                // only when the setting holds an int with the same value; a long 5 would not match
                // an int 5.
                if (object.Equals(personID, SettingsManager.GetSetting(SettingsManager.GlobalSetting.Standard_EigenePersonID)))
                {
                    e.Value = Properties.Resources.User_Check_16;
                    return;
                }

                // Setting null here clears the icon for every row that is not the standard person.
                e.Value = null;
            }
        }

        private void DGVMainPersonenEigen_CellClick(object sender, DataGridViewCellEventArgs e)
        {
        }

        /// <summary>
        /// Net revenue is the positive column total minus the negative column total; for example,
        /// totals of 500 and 120 show 380, formatted with the money currency setting.
        /// </summary>
        private void CalculateNettoerloese()
        {
            var dataTable = DataTableInBindingSourceTools.GetAttachedDataTable((BindingSource)DGVDetailUmsaetze.DataSource);


            var dc = DataColumnParser.FindColumn("ExprNettoerlösPositiv", dataTable);
            decimal sum = GUIHelpers.CalculateColumnSum<decimal>(DGVDetailUmsaetze, dc, true);

            dc = DataColumnParser.FindColumn("ExprNettoerlösNegativ", dataTable);
            var sumNeg = GUIHelpers.CalculateColumnSum<decimal>(DGVDetailUmsaetze, dc, true);

            this.SumNettoerloese.Text = (sum - sumNeg).ToString((string)SettingsManager.GetSetting(SettingsManager.GlobalSetting.Format_Money_Currency));
        }


        /// <summary>
        /// Payments are one column total, formatted with the same money setting as the net revenue.
        /// </summary>
        private void CalculateZahlungsbetraege()
        {
            var dataTable = DataTableInBindingSourceTools.GetAttachedDataTable((BindingSource)DGVDetailUmsaetze.DataSource);


            var dc = DataColumnParser.FindColumn("ExprZahlungsbetrag", dataTable);
            this.SumZahlungsbetraege.Text = GUIHelpers.CalculateColumnSum<decimal>(DGVDetailUmsaetze, dc, true).ToString((string)SettingsManager.GetSetting(SettingsManager.GlobalSetting.Format_Money_Currency));
        }


        /// <summary>
        /// The base handler runs first; each session is disposed only if its backing field is set,
        /// so sessions that were never created are skipped.
        /// </summary>
        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            base.OnFormClosed(e);

            if (dbAH != null)
            {
                dbAH.Dispose();
            }

            if (_SessionVorgaengeEinesKunden != null)
            {
                SessionVorgaengeEinesKunden.Dispose();
            }

            if (_SessionKorrespondenzEinesKunden != null)
            {
                SessionKorrespondenzEinesKunden.Dispose();
            }

            if (_SessionUmsaetzeEinesKunden != null)
            {
                SessionUmsaetzeEinesKunden.Dispose();
            }

            if (_SessionOffenePostenEinesKunden != null)
            {
                SessionOffenePostenEinesKunden.Dispose();
            }

            if (_SessionKundenEinesVertreters != null)
            {
                SessionKundenEinesVertreters.Dispose();
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // Components are disposed only when disposing is true, meaning the call came through
            // Dispose rather than from finalization.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
