/*
 * Keeps an incoming-document form's line-item amounts and totals consistent and sets the form up
 * for its mode. When a detail row's Brutto, Netto, enth. MWSt or MWSt cell changes,
 * tDetail_ColumnChanged derives the other amounts through the rounding Calc_ helpers, then queues
 * CalculateGridSumme, which sums the grid into the header fields and calls RefreshCalculatedValues
 * to work out the Rabatt, Zahlbetrag and Netto figures. The overrides pick the working data set
 * type from ConfigIdP, stamp and check the VorgangEingang type ID on loaded and new rows, and seed
 * template rows. Two re-entry flags keep each calculation from running again while it writes its
 * own fields.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Threading;
using System.Windows.Forms;

using IxvoTia.OfficeKit.Business.BusinessObjects;
using IxvoTia.OfficeKit.Data.Conditions;
using IxvoTia.OfficeKit.Data.Conditions.Compare;
using IxvoTia.OfficeKit.Data.Conditions.Objects;
using IxvoTia.OfficeKit.DataBase.DataTableTyping;
using IxvoTia.OfficeKit.GUIBase.BaseForms;
using IxvoTia.OfficeKit.Krypton.Toolkit;
using IxvoTia.OfficeKit.Plugin;
using IxvoTia.OfficeKit.Shared;
using IxvoTia.Wo5.Constants;
using IxvoTia.Wo5.GUITools;
using IxvoTia.Wo5.Vorgang.Properties;

namespace IxvoTia.Wo5.Vorgang
{
    public sealed partial class VorgangEingang : Wo5MaskOnlyInputWindow
    {
        private void tDetail_ColumnChanged(object sender, DataColumnChangeEventArgs e)
        {
            // Writing the derived columns below raises ColumnChanged again for the same row, and
            // this flag makes those nested calls return at once, so only the user's edit drives a
            // recalculation.
            if (IsInsideColumnChanged)
                return;
            IsInsideColumnChanged = true;
            try
            {
                string hDataColumnName = e.Column.ColumnName;
                // The switch matches on the parsed DataColumnName rather than the raw ColumnName,
                // so columns are recognised by the logical name the parser yields.
                DataColumnParser.DataColumnParseResult DataColumnParseResult = new DataColumnParser.DataColumnParseResult(hDataColumnName);
                DataColumn MWStColumn = DataColumnParser.FindColumn("MWSt", e.Row.Table);
                DataRow hDataRow = e.Row;
                DataColumn BruttoColumn = DataColumnParser.FindColumn("Brutto", e.Row.Table);
                DataColumn NettoColumn = DataColumnParser.FindColumn("Netto", e.Row.Table);
                DataColumn EnthMWStColumn = DataColumnParser.FindColumn("enth. MWSt", e.Row.Table);
                var hNewValue = e.ProposedValue;
                // The MWSt value must be a double for any amount to be derived, and it is unboxed
                // as double before being converted to decimal for the helpers.
                var MWSt = hDataRow[MWStColumn];
                int NumAmountFields = 0;

                // NumAmountFields counts the amount columns other than the edited one that already
                // hold a decimal, and RemainingAmount lists them. For example, if Brutto is edited
                // while only Netto is filled, the count is 1 and RemainingAmount holds Netto.
                List<DataColumn> RemainingAmount = new List<DataColumn>();
                if (hDataRow[EnthMWStColumn] is decimal && !object.ReferenceEquals(e.Column,EnthMWStColumn))
                {
                    NumAmountFields++;
                    RemainingAmount.Add(EnthMWStColumn);
                }
                if (hDataRow[BruttoColumn] is decimal && !object.ReferenceEquals(e.Column, BruttoColumn))
                {
                    NumAmountFields++;
                    RemainingAmount.Add(BruttoColumn);
                }
                if (hDataRow[NettoColumn] is decimal && !object.ReferenceEquals(e.Column, NettoColumn))
                {
                    NumAmountFields++;
                    RemainingAmount.Add(NettoColumn);
                }

                // Row amounts round to the positions decimal-places setting, while
                // RefreshCalculatedValues uses the PrintJob_DecimalPlaces setting for the
                // Zahlbetrag.
                int DecimalPlaces = (int)PersistedGlobalSettings.Settings[SettingsManager.GlobalSetting.PrintJob_DecimalPlacesPositions];
                
                switch (DataColumnParseResult.DataColumnName)
                {
                    case "Brutto":
                        // A non-decimal value (e.g. DBNull on clearing the cell) derives nothing.
                        // With no usable MWSt and exactly one other amount filled, that amount is
                        // cleared, so the row cannot hold two amounts that no rate ties together.
                        if (hNewValue is decimal)
                        {
                            if (MWSt is double)
                            {
                                hDataRow[NettoColumn] = Calc_Brutto2Netto((decimal)hNewValue, (decimal)(double)MWSt, DecimalPlaces);
                                hDataRow[EnthMWStColumn] = Calc_Brutto2EnthMWSt((decimal)hNewValue, (decimal)(double)MWSt, DecimalPlaces);
                            }
                            else if (NumAmountFields == 1)
                                hDataRow[RemainingAmount[0]] = DBNull.Value;
                        }
                        break;

                    case "Netto":
                        if (hNewValue is decimal)
                        {
                            if (MWSt is double)
                            {
                                hDataRow[BruttoColumn] = Calc_Netto2Brutto((decimal)hNewValue, (decimal)(double)MWSt, DecimalPlaces);
                                hDataRow[EnthMWStColumn] = Calc_Netto2EnthMWSt((decimal)hNewValue, (decimal)(double)MWSt, DecimalPlaces);
                            }
                            else if (NumAmountFields == 1)
                                hDataRow[RemainingAmount[0]] = DBNull.Value;
                        }
                        break;

                    case "enth. MWSt":
                        if (hNewValue is decimal)
                        {
                            if (MWSt is double)
                            {
                                hDataRow[BruttoColumn] = Calc_EnthMWSt2Brutto((decimal)hNewValue, (decimal)(double)MWSt, DecimalPlaces);
                                hDataRow[NettoColumn] = Calc_EnthMWSt2Netto((decimal)hNewValue, (decimal)(double)MWSt, DecimalPlaces);
                            }
                            else if (NumAmountFields == 1)
                                hDataRow[RemainingAmount[0]] = DBNull.Value;
                        }
                        break;

                    case "MWSt":
                        // With two or more other amounts filled, a real change of the rate empties
                        // all three amounts rather than recalculating them. Re-entering the same
                        // value is detected against the Current row version and leaves them
                        // untouched.
                        if (NumAmountFields > 1)
                        {
                            if (!e.ProposedValue.Equals(hDataRow[e.Column, DataRowVersion.Current]))
                            {
                                hDataRow[BruttoColumn] = DBNull.Value;
                                hDataRow[NettoColumn] = DBNull.Value;
                                hDataRow[EnthMWStColumn] = DBNull.Value;
                            }
                        }
                        else if (NumAmountFields == 1)
                        {
                            var hDataColumnParseResult = new DataColumnParser.DataColumnParseResult(RemainingAmount[0].ColumnName);
                            hNewValue = hDataRow[RemainingAmount[0]];
                            MWSt = e.ProposedValue;
                            switch (hDataColumnParseResult.DataColumnName)
                            {
                                case "Brutto":
                                    if (hNewValue is decimal)
                                    {
                                        if (MWSt is double)
                                        {
                                            hDataRow[NettoColumn] = Calc_Brutto2Netto((decimal)hNewValue, (decimal)(double)MWSt, DecimalPlaces);
                                            hDataRow[EnthMWStColumn] = Calc_Brutto2EnthMWSt((decimal)hNewValue, (decimal)(double)MWSt, DecimalPlaces);
                                        }
                                        else
                                            hDataRow[RemainingAmount[0]] = DBNull.Value;
                                    }
                                    break;

                                case "Netto":
                                    if (hNewValue is decimal)
                                    {
                                        if (MWSt is double)
                                        {
                                            hDataRow[BruttoColumn] = Calc_Netto2Brutto((decimal)hNewValue, (decimal)(double)MWSt, DecimalPlaces);
                                            hDataRow[EnthMWStColumn] = Calc_Netto2EnthMWSt((decimal)hNewValue, (decimal)(double)MWSt, DecimalPlaces);
                                        }
                                        else
                                            hDataRow[RemainingAmount[0]] = DBNull.Value;
                                    }
                                    break;

                                // Only enth. MWSt can reach this branch, since RemainingAmount
                                // holds just the three amount columns.
                                default:
                                    if (hNewValue is decimal)
                                    {
                                        if (MWSt is double)
                                        {
                                            hDataRow[BruttoColumn] = Calc_EnthMWSt2Brutto((decimal)hNewValue, (decimal)(double)MWSt, DecimalPlaces);
                                            hDataRow[NettoColumn] = Calc_EnthMWSt2Netto((decimal)hNewValue, (decimal)(double)MWSt, DecimalPlaces);
                                        }
                                        else
                                            hDataRow[RemainingAmount[0]] = DBNull.Value;
                                    }
                                    break;
                            }
                        }
                        break;

                    // A change to this column skips the amount logic but still reaches the refresh
                    // of totals and grid below.
                    case "__Invalidate":
                        break;

                    default:
                        // Any other column returns here, skipping the totals refresh; the finally
                        // block still resets the flag.
                        return;
                }

                // BeginInvoke queues the summing onto the UI message loop, so it runs after this
                // event and the grid edit have finished and the row holds its new values.
                BeginInvoke(new ThreadStart(CalculateGridSumme));
                DGVMWStDetails.Invalidate();
            }
            finally
            {
                IsInsideColumnChanged = false;
            }
        }

        /// <summary>
        /// Sums Brutto, Netto and enth. MWSt over every detail row that has a MWSt value, writes
        /// the three sums into the header fields and then recomputes Rabatt and Zahlbetrag. Rows
        /// whose MWSt is null are left out of all three sums.
        /// </summary>
        void CalculateGridSumme()
        {
            DataTable dt = WorkingDataSet.Tables["TVorgangEingangDetail"];
            DataColumn BruttoColumn = DataColumnParser.FindColumn("Brutto", dt);
            DataColumn NettoColumn = DataColumnParser.FindColumn("Netto", dt);
            DataColumn EnthMWStColumn = DataColumnParser.FindColumn("enth. MWSt", dt);
            DataColumn MWStColumn = DataColumnParser.FindColumn("MWSt", dt);

            try
            {
                // Pending cell edits in the grid and its BindingSource are committed first, so the
                // Select below sees the values just typed.
                DGVMWStDetails.EndEdit();
                ((BindingSource)DGVMWStDetails.DataSource).EndEdit();
                DataRow[] Rows = dt.Select("NOT ([" + MWStColumn.ColumnName + "] IS NULL)");

                // Each sum starts at 0 and adds the column's values over the selected rows through
                // Calculations.AddPositions.
                decimal hBetragH = Calculations.AddPositions(0, new Calculations.DataColumnValuesEnumerator<decimal>(BruttoColumn, Rows, null));
                decimal hBetragN = Calculations.AddPositions(0, new Calculations.DataColumnValuesEnumerator<decimal>(NettoColumn, Rows, null));
                decimal hBetragM = Calculations.AddPositions(0, new Calculations.DataColumnValuesEnumerator<decimal>(EnthMWStColumn, Rows, null));

                GesamtbetragVorRabatt.ValueText = hBetragH;
                Netto.ValueText = hBetragN;
                enthalteneMWSt.ValueText = hBetragM;
            }
            catch (Exception ex)
            {
                // On any failure the message is shown and RefreshCalculatedValues is skipped, so
                // the discount and payment fields keep their earlier values.
                MessageBox.Show(this, ex.Message);
                return;
            }

            // The sender is null, so the discount calculation direction stays as it was last set.
            RefreshCalculatedValues(null, null);
        }

        /// <summary>
        /// Each Calc_ helper rounds the result of one Calculations conversion to DecimalPlaces, so
        /// every value written into a row is already rounded.
        /// </summary>
        private static decimal Calc_Brutto2Netto(decimal Brutto, decimal MWStProz, int DecimalPlaces)
        {
            return Calculations.Round(Calculations.BruttoToNetto(Brutto, MWStProz), DecimalPlaces);
        }

        private static decimal Calc_Brutto2EnthMWSt(decimal Brutto, decimal MWStProz, int DecimalPlaces)
        {
            return Calculations.Round(Calculations.ContainedMWSt(Brutto, MWStProz), DecimalPlaces);
        }

        private static decimal Calc_Netto2Brutto(decimal Netto, decimal MWStProz, int DecimalPlaces)
        {
            return Calculations.Round(Calculations.NettoToBrutto(Netto, MWStProz), DecimalPlaces);
        }

        private static decimal Calc_Netto2EnthMWSt(decimal Netto, decimal MWStProz, int DecimalPlaces)
        {
            return Calculations.Round(Calculations.ResultingMWSt(Netto, MWStProz), DecimalPlaces);
        }

        private static decimal Calc_EnthMWSt2Brutto(decimal EnthMWSt, decimal MWStProz, int DecimalPlaces)
        {
            return Calculations.Round(Calculations.ContMWStToBrutto(EnthMWSt, MWStProz), DecimalPlaces);
        }

        private static decimal Calc_EnthMWSt2Netto(decimal EnthMWSt, decimal MWStProz, int DecimalPlaces)
        {
            return Calculations.Round(Calculations.ContMWStToNetto(EnthMWSt, MWStProz), DecimalPlaces);
        }

        /// <summary>
        /// The BruttoUnd helpers work from two amounts instead of a rate. For example, Brutto 119
        /// and Netto 100 give enth. MWSt 19.
        /// </summary>
        private static decimal Calc_BruttoUndNetto2EnthMWSt(decimal Brutto, decimal Netto, int DecimalPlaces)
        {
            return Calculations.Round(Brutto - Netto, DecimalPlaces);
        }

        private static decimal Calc_BruttoUndNetto2ProcMWSt(decimal Brutto, decimal Netto, int DecimalPlaces)
        {
            // The result is a fraction, not a percent: (119 − 100) / 100 = 0.19. A Netto of 0
            // throws DivideByZeroException for decimal.
            return Calculations.Round((Brutto - Netto) / Netto, DecimalPlaces);
        }

        private static decimal Calc_BruttoUndEnthMWSt2Netto(decimal Brutto, decimal EnthMWSt, int DecimalPlaces)
        {
            return Calculations.Round(Brutto - EnthMWSt, DecimalPlaces);
        }

        private static decimal Calc_BruttoUndEnthMWSt2ProcMWSt(decimal Brutto, decimal EnthMWSt, int DecimalPlaces)
        {
            // The divisor is the Netto implied by the two amounts: 19 / (119 − 19) = 0.19. Equal
            // Brutto and EnthMWSt divide by zero.
            return Calculations.Round(EnthMWSt / (Brutto - EnthMWSt), DecimalPlaces);
        }

        private static decimal Calc_NettoUndEnthMWSt2Brutto(decimal Netto, decimal EnthMWSt, int DecimalPlaces)
        {
            return Calculations.Round(Netto + EnthMWSt, DecimalPlaces);
        }

        private static decimal Calc_NettoUndEnthMWSt2ProcMWSt(decimal Netto, decimal EnthMWSt, int DecimalPlaces)
        {
            // Gives the same fraction as the helpers above, e.g. 19 / 100 = 0.19. A Netto of 0
            // throws.
            return Calculations.Round(EnthMWSt / Netto, DecimalPlaces);
        }

        /// <summary>
        /// Gives every description label on the form the same Wo5Colors foreground colour.
        /// </summary>
        private void SetLableForeColors()
        {
            LaufendeNrLbl.ForeColor = Wo5Colors.DescriptionLableForeColor;
            LaufendeNrInfoLbl.ForeColor = Wo5Colors.DescriptionLableForeColor;
            EigeneBestellung_VorgangNummerLbl.ForeColor = Wo5Colors.DescriptionLableForeColor;
            RechnungsNummerLbl.ForeColor = Wo5Colors.DescriptionLableForeColor;
            RechnungsgegenstandLbl.ForeColor = Wo5Colors.DescriptionLableForeColor;
            RechnungsKontoLbl.ForeColor = Wo5Colors.DescriptionLableForeColor;
            GesamtbetragVorRabattLbl.ForeColor = Wo5Colors.DescriptionLableForeColor;
            TeilbetragVorRabattLbl.ForeColor = Wo5Colors.DescriptionLableForeColor;
            enthalteneMWStLbl.ForeColor = Wo5Colors.DescriptionLableForeColor;
            NettoLbl.ForeColor = Wo5Colors.DescriptionLableForeColor;
            RabattLbl.ForeColor = Wo5Colors.DescriptionLableForeColor;
            RabattbetragLbl.ForeColor = Wo5Colors.DescriptionLableForeColor;
            DateFaelligkeitLbl.ForeColor = Wo5Colors.DescriptionLableForeColor;
            DateBuchungLbl.ForeColor = Wo5Colors.DescriptionLableForeColor;
            AnzahlungLbl.ForeColor = Wo5Colors.DescriptionLableForeColor;
            ZahlbetragLbl.ForeColor = Wo5Colors.DescriptionLableForeColor;
            BemerkungenLbl.ForeColor = Wo5Colors.DescriptionLableForeColor;
        }

        protected override void HandleConfigIdPsOnInitialization()
        {
            // The base initialisation runs before the working data set is created below.
            base.HandleConfigIdPsOnInitialization();

            // Arbeitstyp bestimmen
            WorkingDataSetType LocalWorkingDataSetType =  WorkingDataSetType.Empty; 
            // Any ConfigIdP not listed leaves the type at Empty. "VonSichSelbst" stops
            // initialisation with an exception.
            switch (this.ConfigIdP)
            {
                case "NeuAlsKopie":
                    LocalWorkingDataSetType = WorkingDataSetType.Copy;
                    break;

                case "NeuVonTemplate":
                    LocalWorkingDataSetType = WorkingDataSetType.Template;
                    break;

                case "Bearbeiten":
                    LocalWorkingDataSetType =  WorkingDataSetType.Real;
                    break;

                case "Grundeinstellung":
                    LocalWorkingDataSetType =  WorkingDataSetType.TemplateSetup;
                    break;

                case "VonSichSelbst":
                    throw new InvalidOperationException("ConfigIdPraefix.VonSichSelbst ist nicht implementiert!");
            }

            // Both values are set before CreatedBusinessLogic is called for this form's
            // TVorgangEingang data.
            BLidFormat = "{0}.{1}.{5}";
            CostumBLId = "Allgemein";

            this.WorkingDataSet = this.CreatedBusinessLogic<TVorgangEingang>((TypedTableKey<TVorgangEingang>)CtorID, LocalWorkingDataSetType, typeof(BusinessClassBase), lateBinder1);
            if (LocalWorkingDataSetType == WorkingDataSetType.Template)
            {
                // For a template-based new record, the first row's type column is set to
                // VorgangEingangTypeID. ConfigIdP is then "NeuVonTemplate", so the value is 1.
                this.WorkingDataSet.Tables[0].Rows[0][new TVorgangEingangTyp_FixedChoice().PrimaryKey] = this.VorgangEingangTypeID;
            }
        }

        protected override SqlConditionObject<bool> GetTemplateCondition(AnyTable TableType)
        {
            // Selects template rows by type ID: 2 + 0 for "Grundeinstellung" and 1 + 1 otherwise,
            // so the condition compares against 2 in both modes.
            return new EQUAL<int>(
                new FULLYQUALIFIEDFIELD<int>(TableType.Name, this.VorgangEingangTyp_FixedChoiceID),
                new LITERAL<int>(this.VorgangEingangTypeID + (this.ConfigIdP == "Grundeinstellung" ? 0 : 1))
            );
        }

        protected override DataSet GetDataSet(SqlConditionObject<bool> Condition)
        {
            // An empty result is returned as is, without the type check and without setting
            // PersonEigenFremd.
            DataSet localRet = base.GetDataSet(Condition);
            var FixedTable = new TVorgangEingangTyp_FixedChoice();

            if (localRet.Tables[0].Rows.Count == 0)
                return localRet;

            bool isRightType = false;
            // Looks for the relation from the type table to the main table and reads the type ID
            // of the main table's first row. If no such relation exists, isRightType stays false
            // and the load is rejected.
            foreach (DataRelation hRelation in localRet.Tables[new TVorgangEingangTyp_FixedChoice().Name].ChildRelations)
            {
                if (hRelation.ChildTable == localRet.Tables[0])
                {
                    int hVorgangEingangTypeID = (int)hRelation.ChildTable.Rows[0][FixedTable.PrimaryKey];
                    // Integer division pairs the IDs: 1 and 2 both give 1, and 3 and 4 give 2.
                    // Since VorgangEingangTypeID is 1 or 2, only records of type 1 or 2 pass; type
                    // 0 gives 0 and fails.
                    isRightType = (hVorgangEingangTypeID + 1) / 2 == (this.VorgangEingangTypeID + 1) / 2;
                    break;
                }
            }

            if (!isRightType)
                throw new InvalidOperationException("ConfigID und DatenSatz widersprechen sich im VorgangEingangtyp!");

            // The handler is built only from a data set that passed the type check.
            PersonEigenFremd = new PrintJobPersonEigenFremdHandling(localRet, true);
            return localRet;
        }
        
        protected override void MakeTemplateChildTables(DataTable Table)
        {
            base.MakeTemplateChildTables(Table);

            // Only the main table gets extra defaults. Every other table keeps just what the base
            // class set.
            switch (Table.TableName)
            {
                case "TVorgangEingang":
                    var Map = DataColumnParser.GetMappingDictionary(Table);
                    var Settings = PersistedGlobalSettings.Settings;
                    // The company ID setting becomes the own person of the new record, and
                    // LaufendeNummer starts at 0. Map turns the logical column name into the
                    // actual column.
                    Table.Rows[0][FieldName_PersonID_Eigen] = (int)Settings[SettingsManager.GlobalSetting.Company_ID];
                    Table.Rows[0][Map["LaufendeNummer"]] = 0;

                    break;

                default:
                    break;
            }
        }

        protected override DataRow GetNewMainRow(DataTable MainTable)
        {
            DataRow localRet = base.GetNewMainRow(MainTable);
            // Same arithmetic as GetTemplateCondition: 2 + 0 in "Grundeinstellung" and 1 + 1
            // otherwise, so a new main row is stamped with type 2.
            localRet[this.VorgangEingangTyp_FixedChoiceID] = this.VorgangEingangTypeID + (this.ConfigIdP == "Grundeinstellung" ? 0 : 1);
            return localRet;
        }

        private int VorgangEingangTypeID
        {
            get
            {
                // Yields 2 in "Grundeinstellung" mode and 1 in every other mode.
                return (this.ConfigIdP == "Grundeinstellung" ? 0 : -1) + 2;
            }
        }

        protected override void InitializeNavigation()
        {
            // Both paths register OK and Cancel with the button bar and give OK tab index 0 and
            // Cancel tab index 1.
            if (this.ConfigIdP == "Grundeinstellung")
            {
                base.InitializeNavigation(OkPanelButtonBar, new Control[]{
                            this.OkButtonOK,
                            this.OkButtonCancel
                        });
                this.OkButtonOK.TabIndex = 0;
                this.OkButtonCancel.TabIndex = 1;

                return;
            }

            base.InitializeNavigation(OkPanelButtonBar, new Control[]{
                            this.OkButtonOK,
                            this.OkButtonCancel
                        });
            this.OkButtonOK.TabIndex = 0;
            this.OkButtonCancel.TabIndex = 1;
        }

        protected override void InitializeOkHeaderGroupForMaskNavigation()
        {
            // The five header groups are passed in their on-screen navigation order.
            base.InitializeOkHeaderGroupForMaskNavigation(
                new OKHeaderGroupForMask[]{
                            HGrpLieferant,
                            HGrpEingangsRechnung,
                            HGrpZahlung,
                            HGrpBemerkungen,
                            HGrpZusaetze
                        },
                 0
            );
        }

        protected override bool RowsAsTemplateRows(DataTable ChildTable, DataRelation ParentRelation)
        {
            // Rows of these four child tables are not handled as template rows; all other tables
            // follow the base class rule.
            switch (ChildTable.TableName)
            {
                case "TVorgangEingangZusaetzeVerfuegbarFuerVorgangTyp":
                case "TArtikelBestand":
                    return false;

                case "TPersonFremdZusaetze":
                case "TPersonEigenZusaetze":
                    return false;

                default:
                    return base.RowsAsTemplateRows(ChildTable, ParentRelation);
            }
        }

        private void RefreshCalculatedValues(object sender, EventArgs e)
        {
            // Setting ValueText on the boxes below may trigger this method again, so a nested call
            // returns at once while the lock is held.
            if (RefreshCalc_RecursionLock)
                return;
            RefreshCalc_RecursionLock = true;
            try
            {
                // Editing Rabatt makes the percentage the source. Editing Rabattbetrag makes the
                // amount the source. Any other OKFormatBox sender counts as a percentage edit.
                // Non-box senders, such as the null sender from CalculateGridSumme, keep the
                // current direction.
                if (sender is OKFormatBox)
                {
                    if (((OKTextboxLight)sender).Name == "Rabatt")
                        this.bCalculationDirection = VorgangEingang.CalculationDirection.FromPercentToValue;
                    else if (((OKTextboxLight)sender).Name == "Rabattbetrag")
                        this.bCalculationDirection = VorgangEingang.CalculationDirection.FromValueToPercent;
                    else
                        this.bCalculationDirection = VorgangEingang.CalculationDirection.FromPercentToValue;
                }

                int DecimalPlaces = (int)SettingsManager.GetSetting(SettingsManager.GlobalSetting.PrintJob_DecimalPlaces);

                decimal hGesamtMitUsatz = 0;
                // A field whose text is "0" is taken as 0 without unboxing; any other value is
                // unboxed as decimal.
                if (GesamtbetragVorRabatt.ValueText.ToString() != "0")
                {
                    hGesamtMitUsatz = (decimal)GesamtbetragVorRabatt.ValueText;
                }

                decimal hRabatt = 0;
                if (Rabatt.ValueText.ToString() != "0")
                {
                    hRabatt = (decimal)Rabatt.ValueText;
                }

                decimal hRabattbetrag = 0;
                if (Rabattbetrag.ValueText.ToString() != "0")
                {
                    hRabattbetrag = (decimal)Rabattbetrag.ValueText;
                }

                // Änderung Prozent => Wert
                if (this.bCalculationDirection == VorgangEingang.CalculationDirection.FromPercentToValue)
                {
                    if (hRabatt != 0)
                    {
                        // Rabatt is a fraction of the total: 200 × 0.1 = 20. A zero rate or a
                        // result that is not positive shows "0".
                        hRabattbetrag = hGesamtMitUsatz * hRabatt;
                        if (hRabattbetrag > 0)
                            Rabattbetrag.ValueText = hRabattbetrag.ToString();
                        else
                            Rabattbetrag.ValueText = "0";
                    }
                    else
                        Rabattbetrag.ValueText = "0";
                }
                // Änderung Wert => Prozent
                else if (this.bCalculationDirection == VorgangEingang.CalculationDirection.FromValueToPercent)
                {
                    if (hRabattbetrag != 0 && hGesamtMitUsatz != 0)
                    {
                        // The inverse: 20 / 200 = 0.1. A zero amount or a zero total shows "0" and
                        // avoids dividing by zero.
                        hRabatt = hRabattbetrag / hGesamtMitUsatz;
                        if (hRabatt > 0)
                            Rabatt.ValueText = (hRabatt).ToString();
                        else
                            Rabatt.ValueText = "0";
                    }
                    else
                        Rabatt.ValueText = "0";
                }

                decimal hAnzahlung = 0;
                if (Anzahlung.ValueText.ToString() != "0")
                {
                    hAnzahlung = (decimal)Anzahlung.ValueText;
                }

                // The amount due is the total minus discount and down payment, rounded. For
                // example, 200 − 20 − 50 = 130. A result of zero or less shows "0".
                decimal hzahlbetrag = Math.Round((hGesamtMitUsatz - hRabattbetrag - hAnzahlung), DecimalPlaces);
                if (hzahlbetrag > 0)
                    Zahlbetrag.ValueText = hzahlbetrag.ToString();
                else
                    Zahlbetrag.ValueText = "0";

                // Netto is only recomputed when both the total and the contained MWSt are
                // non-zero. Otherwise it keeps the value CalculateGridSumme wrote.
                if (GesamtbetragVorRabatt.ValueText.ToString() != "0" && enthalteneMWSt.ValueText.ToString() != "0")
                {
                    Netto.ValueText = (decimal)GesamtbetragVorRabatt.ValueText - (decimal)enthalteneMWSt.ValueText;
                }
            }
            finally
            {
                RefreshCalc_RecursionLock = false;
            }
        }

        /// <summary>
        /// Setzt den Focus auf das Erste Angeforderte Control
        /// </summary>
        private void FocusFirstNeededControl(string PageName)
        {
            // Focus is tried only when CanFocus says the Lieferant control can take it; otherwise
            // nothing is focused.
            if (Lieferant.CanFocus)
                Lieferant.Focus();

        }

        /// <summary>
        /// A change of the supplier's rating refreshes the rating icon and tooltip and then
        /// re-evaluates the booking button.
        /// </summary>
        private void Lieferant_PersonBewertung_FixedChoiceIDChanged(object sender, EventArgs e)
        {
            SetBemerkungInfo();
            EnableDisable_BtnBestandBuchen();
        }

        private void SetBemerkungInfo()
        {
            // The three known ratings each get their own icon on the group's first button spec.
            // Any other value removes the image.
            switch (Lieferant.PersonBewertung_FixedChoiceID)
            {
                case (int)TPersonBewertung_FixedChoice.ID.Normal:
                    HGrpLieferant.ButtonSpecs[0].Image = Resources.Good_16;
                    break;

                case (int)TPersonBewertung_FixedChoice.ID.Auffällig:
                    HGrpLieferant.ButtonSpecs[0].Image = Resources.Warning_16;
                    break;

                case (int)TPersonBewertung_FixedChoice.ID.Gesperrt:
                    HGrpLieferant.ButtonSpecs[0].Image = Resources.Stop_16;
                    break;

                default:
                    HGrpLieferant.ButtonSpecs[0].Image = null;
                    break;
            }

            // The supplier's own remark becomes the tooltip; a null or empty remark shows a fixed
            // notice instead.
            if (Lieferant.Bemerkung != null && Lieferant.Bemerkung.Length > 0)
                HGrpLieferant.ButtonSpecs[0].ToolTipBody = Lieferant.Bemerkung;
            else
                HGrpLieferant.ButtonSpecs[0].ToolTipBody = "Es sind keine Bemerkungen vorhanden.";
        }


        private void Rechnungsgegenstand_SearchRequest(object sender, EventArgs e)
        {
            // A search request in the field runs the lookup command.
            CmdLookup_RechGegenstand.PerformExecute();
        }

        private void searchTrigger_RechGegenstandLookUp_BeforeSearchCall(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Caps the dropdown at the field's current width just before each search.
            searchTrigger_RechGegenstandLookUp.DropDown_MaxWidth = Rechnungsgegenstand.Width;
        }

        private void searchTrigger_RechGegenstandLookUp_SearchResultDataAvailable(object sender, OKDataBaseSearch.SearchTrigger.SearchResultDataAvailableEventArgs e)
        {
            // The chosen search result is written into the Rechnungsgegenstand field through the
            // shared lookup helper.
            DBSHelpers.AssignLookup(Rechnungsgegenstand, e);
        }

    }
}
