/*
 * Computes the net totals shown under the open-items grid. For the calculation source column and
 * for the "Gesamtbetrag" column, it sums the invoice rows, subtracts the correction-invoice rows
 * and writes both results into labels using the global currency format. The two type filters are
 * built on the first run and cached in sRechnungCondition and sGutschriftCondition. Closing the
 * form disposes _SessionMahnung, and Dispose sets isDisposing before releasing components.
 */
using System.ComponentModel;
using System.Data;
using System.Text;
using System.Windows.Forms;
using IxvoTia.OfficeKit.Data.Conditions;
using IxvoTia.OfficeKit.Data.Conditions.Compare;
using IxvoTia.OfficeKit.Data.Conditions.Objects;
using IxvoTia.OfficeKit.DataBase.DataTableTyping;
using IxvoTia.OfficeKit.GUIBase.BaseForms;
using IxvoTia.OfficeKit.Plugin;
using static IxvoTia.OfficeKit.Plugin.DbManager;
using IxvoTia.Wo5.Constants;
using IxvoTia.Wo5.GUITools;
using IxvoTia.OfficeKit.Shared;

namespace IxvoTia.Wo5.Buchhaltung
{
    public sealed partial class OffenePostenVerwaltung : Wo5MasterDetailFiltered
    {
        /// <summary>
        /// Runs whenever the bound list changes, so both totals follow every filter or data change
        /// in the grid.
        /// </summary>
        private void CalculateAllRowsSum(object sender, ListChangedEventArgs e)
        {
            // Stops early during teardown, when the grid's binding source and table may already be
            // released.
            if (IsDisposing || IsDisposed)
                return;
            DataTable noteTable = ((BindingSource)DGVMainOffenePosten.DataSource).GetAttachedDataTable();
            DataColumn sumColumn = DataColumnParser.FindColumn(CalcSourceColumnName, noteTable);
            DataColumn sumColumnGesamt = DataColumnParser.FindColumn("Gesamtbetrag", noteTable);
            // Builds the filters only while the cached string is empty, so later calls reuse the
            // rendered expressions.
            if (string.IsNullOrEmpty(sRechnungCondition))
            {
                DataColumn columnVkt = DataColumnParser.FindColumn("Vorgangstyp", noteTable);//VKT
                DBFIELD<int> columnFieldVktInt = new DBFIELD<int>(columnVkt.ColumnName);
                // Invoice types (net, gross, final net, final gross) add to the total.
                IN<int> columnInVktRechnungMitRK = new IN<int>(columnFieldVktInt, new SqlConditionObjectArray<int>(new SqlConditionObject<int>[] { new LITERAL<int>((int)TVorgangTyp_FixedChoice.ID.Rechnung_netto), new LITERAL<int>((int)TVorgangTyp_FixedChoice.ID.Rechnung_brutto), new LITERAL<int>((int)TVorgangTyp_FixedChoice.ID.Schlussrechnung_netto), new LITERAL<int>((int)TVorgangTyp_FixedChoice.ID.Schlussrechnung_brutto) }));
                // Correction-invoice types (net and gross) are subtracted from the total.
                IN<int> columnInVktGutschriftMitRG = new IN<int>(columnFieldVktInt, new SqlConditionObjectArray<int>(new SqlConditionObject<int>[] { new LITERAL<int>((int)TVorgangTyp_FixedChoice.ID.Korrekturrechnung_netto), new LITERAL<int>((int)TVorgangTyp_FixedChoice.ID.Korrekturrechnung_brutto) }));

                // Renders the IN condition as expression text for CalculateColumnSum to filter
                // rows with.
                sRechnungCondition = (columnInVktRechnungMitRK as SqlConditionObject).Render<EXPRESSION_RenderingAttribute>(new StringBuilder(), null, null).ToString();
                sGutschriftCondition = (columnInVktGutschriftMitRG as SqlConditionObject).Render<EXPRESSION_RenderingAttribute>(new StringBuilder(), null, null).ToString();
            }
            // Example: invoices sum to 1000 and corrections to 150, so the label shows 850 in
            // currency format.
            decimal sum = DGVMainOffenePosten.CalculateColumnSum<decimal>(sumColumn, sRechnungCondition, true);
            decimal subtract = DGVMainOffenePosten.CalculateColumnSum<decimal>(sumColumn, sGutschriftCondition, true);
            SumZahlungsbetraege.Text = (sum - subtract).ToString((string)SettingsManager.GetSetting(SettingsManager.GlobalSetting.KitDisplayFormatTotalSumWithCurrency));
            // Applies the same two filters to "Gesamtbetrag" to get the second total.
            sum = DGVMainOffenePosten.CalculateColumnSum<decimal>(sumColumnGesamt, sRechnungCondition, true);
            subtract = DGVMainOffenePosten.CalculateColumnSum<decimal>(sumColumnGesamt, sGutschriftCondition, true);
            SumGesamtbetraege.Text = (sum - subtract).ToString((string)SettingsManager.GetSetting(SettingsManager.GlobalSetting.KitDisplayFormatTotalSumWithCurrency));
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            base.OnFormClosed(e);
            // The session may never have been created, so it is disposed only when present.
            if (_SessionMahnung != null)
                _SessionMahnung.Dispose();
        }

        /// <summary>
        /// Verwendete Ressourcen bereinigen.
        /// </summary>
        /// <param name="disposing">True, wenn verwaltete Ressourcen gelöscht werden sollen; andernfalls False.</param>
        protected override void Dispose(bool disposing)
        {
            // Set before disposing so CalculateAllRowsSum can skip list events raised during
            // teardown.
            isDisposing = true;
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
