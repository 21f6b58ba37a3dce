/*
 * Applies a batch edit chosen on a dialog form to every article row loaded in a DataSet, writing
 * straight into its tables. PerformArtikelBatch handles sales and purchase prices, price groups,
 * free stock and match code; PerformFreitextBatch turns articles into the Freitext type and can
 * adjust stock. Both read the form's checkboxes, radio buttons and values, and use the helpers
 * aliased as AD and SH for lookups and arithmetic. For each changed article they store its row in
 * the caller's RowsForTouchDate dictionary, mapped to that table's TouchDate column. The remaining
 * members forward a button click and dispose designer components.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Data;
using System.Text;

using IxvoTia.OfficeKit.GUIBase.BaseForms;
using IxvoTia.OfficeKit.DataBase.DataTableTyping;
using IxvoTia.OfficeKit.Plugin;

using H = IxvoTia.OfficeKit.Helpers;
using SH = IxvoTia.OfficeKit.Shared;
using DBT = IxvoTia.OfficeKit.DataBase.DataTableTyping;
using AD = IxvoTia.Wo5.Artikel.ArtikelDiskretCalculator;


namespace IxvoTia.Wo5.Artikel
{
    public sealed partial class ArtikelVerwaltung : Wo5MasterDetailFiltered
    {
        /// <summary>
        /// Table 0 of ds is the article table, and the price, purchase, stock and supplement tables
        /// are reached by name or relation. Each section runs only if its checkbox on f is set, and
        /// the sections run in a fixed order: prices, then stock, then match code. RowsForTouchDate
        /// is written through its indexer, so an article changed by several sections appears only
        /// once.
        /// </summary>
        private void PerformArtikelBatch(ArtikelBatchAenderung f, DataSet ds, Dictionary<DataRow, DataColumn> RowsForTouchDate)
        {
            DataTable a = ds.Tables[0];
            // Select() with no filter returns all current rows. An empty article table skips every
            // section.
            DataRow[] ids = a.Select();
            if (ids.Length > 0)
            {
                
                // Builds the price-group list once, then runs at most one of three price paths,
                // chosen by the radio buttons.
                if (f.ChPreiseGruppen.Checked || f.ChPreise.Checked)
                {
                    KeyValuePair<TArtikelPreisGruppe_FixedChoice.ID, double>[] infoList = null;
                    // Percentages are only requested when price groups themselves are being
                    // recalculated. A plain price change asks for the rows by article id only.
                    AD.GetPreisGruppeOptions options = (f.ChPreiseGruppen.Checked ? AD.GetPreisGruppeOptions.WithPercentages : AD.GetPreisGruppeOptions.OnlyArtikelId);
                    // Creating missing price groups needs both the form option and the price-group
                    // checkbox.
                    if (f.CreateMissingPreisgruppe && f.ChPreiseGruppen.Checked)
                    {
                        options |= (AD.GetPreisGruppeOptions.IncludeCreateMissing
                            | AD.GetPreisGruppeOptions.IncludeMissingQueryExtension);
                    }
                    
                    Dictionary<TArtikelPreisGruppe_FixedChoice.ID, double> availableInfos = new Dictionary<TArtikelPreisGruppe_FixedChoice.ID, double>();
                    TArtikelPreisGruppe_FixedChoice.ID[] detailedPriceGroupIDs = f.PriceGroupsForCalculation;
                    // Reads the group info rows for the groups chosen on the form from the
                    // price-group table in ds. Column 0 of each row holds the group ID.
                    DataRow[] preisGruppen = AD.GetPreisGruppenInfos(detailedPriceGroupIDs, ds.Tables[new TArtikelPreisGruppe_FixedChoice().Name]);
                    double prozentR = 1;
                    foreach (DataRow pr in preisGruppen)
                    {
                        // The percentage is reset to 1.0 for each row, so a row without a Prozent
                        // value gets the default rather than the previous group's value.
                        prozentR = 1.0;
                        TArtikelPreisGruppe_FixedChoice.ID prTyp = (TArtikelPreisGruppe_FixedChoice.ID)pr[0];
                        AD.GetValueFromRow(pr, "Prozent", ref prozentR);
                        double? adjusted = f.GetAdjustedPercentForPriceGroup(prTyp);
                        // A percentage set on the form for this group overrides the stored one. If
                        // a group ID appears twice, the last row wins.
                        availableInfos[prTyp] = adjusted.HasValue ? adjusted.Value : prozentR;
                    }
                    // The dictionary is copied into an array in its enumeration order, because
                    // GetPreisGruppenRows takes the pairs as an array.
                    infoList = new KeyValuePair<TArtikelPreisGruppe_FixedChoice.ID, double>[availableInfos.Count];
                    int cnt = 0;
                    foreach (KeyValuePair<TArtikelPreisGruppe_FixedChoice.ID, double> par in availableInfos)
                    {
                        infoList[cnt++] = par;
                    }

                    bool useNetto = f.RbRundungAufNetto.Checked;
                    AD.RoundingShifts shifts = f.RoundingType;
                    // Once a price path has run it sets handled, which stops the later paths from
                    // also rewriting the same price rows.
                    bool handled = false;

                    if (f.ChPreise.Checked)
                    {
                        // Path one changes the purchase price (netto) or the fixed markup (marge),
                        // then rebuilds every price group from the resulting base prices.
                        if (f.RbAufEKAnwenden.Checked || f.RbAufFesterAuschlagAnwenden.Checked)
                        {
                            // One handler serves the whole batch, so a message-box decision made
                            // for one article can be reused for the next ones. MWSt and
                            // DecimalPlaces are set again for each article.
                            AD.UseNettoToBruttoCallbackHandler valCallBackHandler
                                = new AD.UseNettoToBruttoCallbackHandler(0m, 2, true, true);
                            AD.ValidationCallback<decimal> valCallback
                                = new AD.ValidationCallback<decimal>(valCallBackHandler.Callback);

                            DataTable dt_pr = ds.Tables[new TArtikelPreisVK().Name];
                            DataTable dt_ek = ds.Tables[new TArtikelEinkauf().Name];
                            DataColumn ek_fnr = SH.DataColumnParser.FindColumn(TArtikelEinkauf.Fields.Artikel, dt_ek);
                            DataColumn artikelMWSt = SH.DataColumnParser.FindColumn(TArtikel.Fields.ArtikelMWSt, ds.Tables[0]);
                            DataColumn decimalPlace = SH.DataColumnParser.FindColumn(TArtikel.Fields.DecimalPlace, ds.Tables[0]);

                            DataColumn ek_netto = SH.DataColumnParser.FindColumn(TArtikelEinkauf.Fields.Netto, dt_ek);
                            DataColumn ek_marge = SH.DataColumnParser.FindColumn(TArtikelEinkauf.Fields.Marge, dt_ek);

                            DataColumn tryColumns = SH.DataColumnParser.FindColumn(TArtikel.Fields.TouchDate, a);

                            foreach (DataRow r in ids)
                            {
                                // The article key is the first primary-key column of the article
                                // table, cast to int.
                                TypedTableTypedKey<TArtikel, int> artikelId = new DBT.TypedTableTypedKey<TArtikel, int>((int)r[DbManager.EnsurePrimaryKey(r.Table)[0]]);
                                DataRow[] rows = AD.GetPreisGruppenRows(artikelId, dt_pr, infoList, options);
                                // Finds the purchase rows with a filter such as [Artikel]=42. Only
                                // the first match is used.
                                DataRow[] ek_r = dt_ek.Select(string.Format("[{0}]={1}", ek_fnr.ColumnName, artikelId.TypedKey));

                                DataRow ek_row = ek_r.Length > 0 ? ek_r[0] : null;
                                if (ek_row != null)
                                {
                                    decimal ek_vn = 0m;
                                    decimal ek_vm = 0m;
                                    AD.GetValueFromRow(ek_row, ek_netto, ref ek_vn);
                                    AD.GetValueFromRow(ek_row, ek_marge, ref ek_vm);
                                    // A purchase row whose netto and marge are both zero counts as
                                    // missing. The change is then applied to the base sales prices
                                    // instead (see below).
                                    if (ek_vn == decimal.Zero && ek_vm == decimal.Zero)
                                    {
                                        ek_row = null;
                                    }
                                    else
                                    {
                                        if (f.RbAufEKAnwenden.Checked)
                                        {
                                            // In percent mode the form's percentage is passed
                                            // negated to ReduceByPercentage, so 10 is passed as
                                            // -10. In amount mode Betrag is added as it stands.
                                            ek_row[ek_netto] = f.RbProzent.Checked ?
                                                SH.Calculations.ReduceByPercentage(ek_vn, (decimal)f.Prozent.ValueText * -1) :
                                                ek_vn + (decimal)f.Betrag.ValueText;
                                        }
                                        else
                                        {
                                            ek_row[ek_marge] = f.RbProzent.Checked ?
                                                SH.Calculations.ReduceByPercentage(ek_vm, (decimal)f.Prozent.ValueText * -1) :
                                                ek_vm + (decimal)f.Betrag.ValueText;
                                        }
                                    }
                                }

                                
                                // The VAT value comes from the Wert column of the parent row in
                                // the TArtikel_TArtikelMWSt_FixedChoice relation. It stays 0
                                // unless GetValueFromRow fills it; decimals likewise defaults to
                                // 2.
                                decimal mWSt = 0.0m;
                                AD.GetValueFromRow(r.GetParentRow("TArtikel_TArtikelMWSt_FixedChoice"), "Wert", ref mWSt);
                                int decimals = 2;
                                AD.GetValueFromRow(r, decimalPlace, ref decimals);
                                // The handler must hold this article's VAT and decimal places
                                // before GetBaseVKs, because the callback passed there belongs to
                                // this handler.
                                valCallBackHandler.MWSt = mWSt;
                                valCallBackHandler.DecimalPlaces = decimals;
                                decimal baseNetto;
                                decimal baseBrutto;

                                AD.GetBaseVKs(artikelId, ek_row, dt_pr, mWSt, valCallback, out baseNetto, out baseBrutto);
                                // With no usable purchase data, the percent or amount change is
                                // applied to the base netto and brutto prices returned by
                                // GetBaseVKs.
                                if (ek_row == null)
                                {
                                    if (f.RbProzent.Checked)
                                    {
                                        baseNetto = SH.Calculations.ReduceByPercentage(baseNetto, (decimal)f.Prozent.ValueText * -1);
                                        baseBrutto = SH.Calculations.ReduceByPercentage(baseBrutto, (decimal)f.Prozent.ValueText * -1);
                                    }
                                    else
                                    {
                                        baseNetto = baseNetto + (decimal)f.Betrag.ValueText;
                                        // The amount is taken as a net value, so brutto grows by
                                        // its gross equivalent at this article's VAT rather than
                                        // by the raw amount. This keeps the two bases consistent.
                                        baseBrutto = baseBrutto + SH.Calculations.NettoToBrutto((decimal)f.Betrag.ValueText, mWSt);
                                    }
                                }
                                // Every price-group row of the article is recalculated from the
                                // two bases, using the form's rounding type and net/gross choice.
                                AD.CalculatePreisGruppen(baseNetto, baseBrutto, rows, mWSt, shifts, useNetto);

                                // Once the user has answered the message box, that answer becomes
                                // the default and the box is switched off for the rest of the
                                // batch.
                                if (valCallBackHandler.LastMessageBoxDescision.HasValue)
                                {
                                    valCallBackHandler.DefaultWhenNoMessageBox = valCallBackHandler.LastMessageBoxDescision.Value;
                                    valCallBackHandler.UseMessageBox = false;
                                }
                                
                                
                                RowsForTouchDate[r] = tryColumns;
                            }
                            handled = true;
                        }
                    }

                    // Path two edits the existing sales prices of each price-group row directly.
                    // The chosen side is changed and the other side is derived from it with the
                    // article's VAT.
                    if (!handled && f.ChPreise.Checked)
                    {
                        if (f.RbAufNettoVKsAnwenden.Checked || f.RbAufBruttoVKsAnwenden.Checked)
                        {
                            DataTable dt_pr = ds.Tables[new TArtikelPreisVK().Name];
                            DataColumn tryPrIDColumn = SH.DataColumnParser.FindColumn(TArtikel.Fields.TouchDate, ds.Tables[0]);
                            DataColumn bruttoVKNetto;
                            DataColumn bruttoVKBrutto;
                            AD.PreisGruppeCalculator<decimal> calculator1;
                            AD.PreisGruppeCalculator<decimal> calculator2;
                            // Netto mode changes the Netto column and derives Brutto. Gross mode
                            // swaps the calculators and columns, so bruttoVKNetto always names the
                            // side being changed, whatever its name suggests.
                            if (f.RbAufNettoVKsAnwenden.Checked)
                            {
                                calculator1 = AD.PreisGruppeNettoToBrutto;
                                calculator2 = AD.PreisGruppeBruttoToNetto;
                                bruttoVKNetto = SH.DataColumnParser.FindColumn(TArtikelPreisVK.Fields.Netto, dt_pr);
                                bruttoVKBrutto = SH.DataColumnParser.FindColumn(TArtikelPreisVK.Fields.Brutto, dt_pr);
                            }
                            else
                            {
                                calculator1 = AD.PreisGruppeBruttoToNetto;
                                calculator2 = AD.PreisGruppeNettoToBrutto;
                                bruttoVKBrutto = SH.DataColumnParser.FindColumn(TArtikelPreisVK.Fields.Netto, dt_pr);
                                bruttoVKNetto = SH.DataColumnParser.FindColumn(TArtikelPreisVK.Fields.Brutto, dt_pr);
                                // useNetto is flipped so that, in both modes, true means rounding
                                // is applied to the changed side.
                                useNetto = !useNetto;
                            }

                            bool useShift = shifts != AD.RoundingShifts.KeineRundung;
                            // The rounding factor is the default value attached to the chosen
                            // RoundingShifts member. The double read from it is converted to
                            // decimal.
                            decimal roundingShiftValue = (decimal)(double)H.EnumProperties<AD.RoundingShifts>.GetDefaultValue(shifts);
                            foreach (DataRow r in ids)
                            {
                                TypedTableTypedKey<TArtikel, int> artikelId = new DBT.TypedTableTypedKey<TArtikel, int>((int)r[DbManager.EnsurePrimaryKey(r.Table)[0]]);
                                DataRow[] rows = AD.GetPreisGruppenRows(artikelId, dt_pr, infoList, options);
                                decimal mWSt = 0.0m;
                                AD.GetValueFromRow(r.GetParentRow("TArtikel_TArtikelMWSt_FixedChoice"), "Wert", ref mWSt);
                                // Articles without price-group rows are skipped and are not added
                                // to RowsForTouchDate.
                                if (rows.Length > 0)
                                {
                                    bool changedAny = false;
                                    foreach (DataRow gr in rows)
                                    {
                                        decimal preisVK = 0m;
                                        decimal @out = 0m;
                                        // Only rows where a source price could be read are
                                        // changed. changedAny records whether at least one row
                                        // was.
                                        if (AD.GetValueFromRow(gr, bruttoVKNetto, ref preisVK))
                                        {
                                            if (f.RbProzent.Checked)
                                            {
                                                preisVK = SH.Calculations.ReduceByPercentage(preisVK, (decimal)f.Prozent.ValueText * -1);
                                            }
                                            else
                                            {
                                                preisVK = preisVK + (decimal)f.Betrag.ValueText;
                                            }
                                            if (useShift)
                                            {
                                                if (useNetto)
                                                {
                                                    // Rounds to steps of 1/factor. With a factor of 20,
                                                    // 12.34 becomes 246.8, which rounds to 247, and
                                                    // 247/20 gives 12.35. The other side is then derived
                                                    // from the rounded value.
                                                    preisVK = SH.Calculations.Round(preisVK * roundingShiftValue, 0) / roundingShiftValue;
                                                    @out = calculator1(preisVK, mWSt);
                                                }
                                                else
                                                {
                                                    // When the derived side is the one to round, it is
                                                    // computed, rounded to steps of 1/factor, and the
                                                    // changed side is recomputed from it with the
                                                    // reverse calculator. This keeps the pair
                                                    // consistent.
                                                    @out = calculator1(preisVK, mWSt);
                                                    @out = SH.Calculations.Round(@out * roundingShiftValue, 0) / roundingShiftValue;
                                                    preisVK = calculator2(@out, mWSt);
                                                }
                                            }
                                            else
                                            {
                                                // Without a rounding shift, the changed side keeps
                                                // its full precision and only the derived side is
                                                // calculated.
                                                @out = calculator1(preisVK, mWSt);
                                            }

                                            gr[bruttoVKNetto] = preisVK;
                                            gr[bruttoVKBrutto] = @out;
                                            changedAny = true;
                                        }
                                    }
                                    if (changedAny)
                                    {
                                        RowsForTouchDate[r] = tryPrIDColumn;
                                    }
                                }
                                
                            }
                            handled = true;
                        }
                    }

                    // Path three runs when price groups are checked but no price path ran. It
                    // rebuilds the groups from the current base prices, purchase data and
                    // percentages, without applying any percent or amount change.
                    if (!handled && f.ChPreiseGruppen.Checked)
                    {
                        AD.UseNettoToBruttoCallbackHandler valCallBackHandler
                            = new AD.UseNettoToBruttoCallbackHandler(0m, 2, true, true);
                        AD.ValidationCallback<decimal> valCallback
                            = new AD.ValidationCallback<decimal>(valCallBackHandler.Callback);

                        DataTable dt_pr = ds.Tables[new TArtikelPreisVK().Name];
                        DataTable dt_ek = ds.Tables[new TArtikelEinkauf().Name];
                        DataColumn ek_fnr = SH.DataColumnParser.FindColumn(TArtikelEinkauf.Fields.Artikel, dt_ek);
                        DataColumn artikelMWSt = SH.DataColumnParser.FindColumn(TArtikel.Fields.ArtikelMWSt, ds.Tables[0]);
                        DataColumn decimalPlace = SH.DataColumnParser.FindColumn(TArtikel.Fields.DecimalPlace, ds.Tables[0]);

                        DataColumn ek_netto = SH.DataColumnParser.FindColumn(TArtikelEinkauf.Fields.Netto, dt_ek);
                        DataColumn ek_marge = SH.DataColumnParser.FindColumn(TArtikelEinkauf.Fields.Marge, dt_ek);

                        DataColumn tryColumns = SH.DataColumnParser.FindColumn(TArtikel.Fields.TouchDate, a);

                        foreach (DataRow r in ids)
                        {
                            TypedTableTypedKey<TArtikel, int> artikelId = new DBT.TypedTableTypedKey<TArtikel, int>((int)r[DbManager.EnsurePrimaryKey(r.Table)[0]]);
                            DataRow[] rows = AD.GetPreisGruppenRows(artikelId, dt_pr, infoList, options);
                            DataRow[] ek_r = dt_ek.Select(string.Format("[{0}]={1}", ek_fnr.ColumnName, artikelId.TypedKey));

                            DataRow ek_row = ek_r.Length > 0 ? ek_r[0] : null;
                            
                            if (ek_row != null)
                            {
                                decimal ek_vn = 0m;
                                decimal ek_vm = 0m;
                                AD.GetValueFromRow(ek_row, ek_netto, ref ek_vn);
                                AD.GetValueFromRow(ek_row, ek_marge, ref ek_vm);
                                // As in path one, a purchase row whose netto and marge are both
                                // zero is passed on as null.
                                if (ek_vn == decimal.Zero && ek_vm == decimal.Zero)
                                {
                                    ek_row = null;
                                }
                            }
                            
                            decimal mWSt = 0.0m;
                            AD.GetValueFromRow(r.GetParentRow("TArtikel_TArtikelMWSt_FixedChoice"), "Wert", ref mWSt);
                            int decimals = 2;
                            AD.GetValueFromRow(r, decimalPlace, ref decimals);
                            valCallBackHandler.MWSt = mWSt;
                            valCallBackHandler.DecimalPlaces = decimals;
                            decimal baseNetto;
                            decimal baseBrutto;

                            // Base prices are computed and groups recalculated in one step, with
                            // no change to the bases in between.
                            AD.GetBaseVKs(artikelId, ek_row, dt_pr, mWSt, valCallback, out baseNetto, out baseBrutto);
                            AD.CalculatePreisGruppen(baseNetto, baseBrutto, rows, mWSt, shifts, useNetto);

                            if (valCallBackHandler.LastMessageBoxDescision.HasValue)
                            {
                                valCallBackHandler.DefaultWhenNoMessageBox = valCallBackHandler.LastMessageBoxDescision.Value;
                                valCallBackHandler.UseMessageBox = false;
                            }


                            RowsForTouchDate[r] = tryColumns;
                        }
                    }
                }
               

                // Sets free stock (BestandFrei) either to the form's absolute value or to the
                // current value plus the difference. Articles without stock child rows are left
                // untouched and unmarked.
                if (f.ChBestand.Checked)
                {
                    DataRelation childRel = a.ChildRelations["TArtikel_TArtikelBestand"];
                    DataColumn tryColumns = SH.DataColumnParser.FindColumn(TArtikel.Fields.TouchDate, a);
                    DataColumn bestand = SH.DataColumnParser.FindColumn(TArtikelBestand.Fields.BestandFrei, childRel.ChildTable);
                    foreach (DataRow r in ids)
                    {
                        DataRow[] childs = r.GetChildRows(childRel);
                        if (childs.Length > 0)
                        {
                            foreach (DataRow cr in childs)
                            {
                                decimal currentBestand = 0;
                                AD.GetValueFromRow(cr, bestand, ref currentBestand);
                                // A missing current value leaves currentBestand at 0, so in
                                // difference mode the result is just BestandDiff.
                                cr[bestand] = f.RbBestandAuf.Checked ? f.Bestand.Value : currentBestand + f.BestandDiff.Value;
                            }
                            RowsForTouchDate[r] = tryColumns;
                        }
                    }
                }
                // Writes the form's match code into every supplement row of each article. An
                // article with no supplement row gets a new one.
                if (f.ChMatchcode.Checked)
                {
                    DataRelation childRel = a.ChildRelations["TArtikel_TArtikelZusaetze"];
                    DataColumn tryColumn = SH.DataColumnParser.FindColumn(TArtikel.Fields.TouchDate, a);
                    DataColumn bestand = SH.DataColumnParser.FindColumn(TArtikelZusaetze.Fields.MatchCode, childRel.ChildTable);

                    foreach (DataRow r in ids)
                    {
                        DataRow[] childs = r.GetChildRows(childRel);

                        if (childs.Length > 0)
                        {
                            foreach (DataRow cr in childs)
                            {
                                string act = null;
                                AD.GetValueFromRow(cr, bestand, ref act);
                                cr[bestand] = f.Matchcode.Text;
                            }

                            RowsForTouchDate[r] = tryColumn;
                        }
                        else
                        {
                            // The new row is added to the child table, then linked to the article
                            // through the relation, before the match code is set.
                            DataRow nr = childRel.ChildTable.NewRow();
                            nr.Table.Rows.Add(nr);
                            nr.SetParentRow(r, childRel);
                            nr[bestand] = f.Matchcode.Text;
                            RowsForTouchDate[r] = tryColumn;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Turns every article into the Freitext type, copying the VAT and unit IDs from an
        /// existing Dienstleistung article. Free stock can be set or shifted the same way as in
        /// PerformArtikelBatch.
        /// </summary>
        private void PerformFreitextBatch(FreitextBatchAenderung f, DataSet ds, Dictionary<DataRow, DataColumn> RowsForTouchDate)
        {
            DataTable a = ds.Tables[0];
            DataRow[] ids = a.Select();
            if (ids.Length > 0)
            {
                if (f.ChTypToArtikel.Checked)
                {
                    DataColumn tryColumn = SH.DataColumnParser.FindColumn(TArtikel.Fields.TouchDate, a);
                    DataColumn artikelTyp = SH.DataColumnParser.FindColumn(TArtikel.Fields.ArtikelTyp, a);
                    DataColumn artikelMWSt = SH.DataColumnParser.FindColumn(TArtikel.Fields.ArtikelMWSt, a);
                    DataColumn artikelEinheit = SH.DataColumnParser.FindColumn(TArtikel.Fields.ArtikelEinheit, a);
                    DataColumn artikelDecimalPlaces = SH.DataColumnParser.FindColumn(TArtikel.Fields.DecimalPlace, a);

                    int mWSt = 1;
                    int preisEinheit = 1;
                    {
                        // The database access object is created on first use and kept in dbAH for
                        // later calls.
                        if (this.dbAH == null)
                        {
                            this.dbAH = DbManager.CreateMainDbAccess("ArtV_Shared(FtBtch)");
                        }
                        DataTable atable = new DataTable("temp");
                        StringBuilder sb = new StringBuilder();
                        // The query runs once per batch, not once per article. It has no ORDER BY,
                        // so when several Dienstleistung articles exist, which one supplies the
                        // values is not fixed.
                        sb.Append("SELECT TArtikel.ArtikelTyp_FixedChoiceID, TArtikel.ArtikelMWSt_FixedChoiceID AS ArtikelMWSt, TArtikel.ArtikelEinheit_FixedChoiceID AS ArtikelEinheit ");
                        sb.Append("FROM TArtikel ");
                        sb.Append("WHERE (((TArtikel.ArtikelTyp_FixedChoiceID)=");
                        sb.Append((int)TArtikelTyp_FixedChoice.ID.Dienstleistung);
                        sb.Append("));");
                        this.dbAH.FillTable(atable, sb.ToString());
                        // If no Dienstleistung article exists, the VAT and unit IDs keep their
                        // starting value of 1.
                        if (atable != null && atable.Rows.Count > 0)
                        {
                            mWSt = (int)atable.Rows[0]["ArtikelMWSt"];
                            preisEinheit = (int)atable.Rows[0]["ArtikelEinheit"];
                        }
                    }

                    // Each article gets the type Freitext, the VAT and unit found above, and two
                    // decimal places.
                    foreach (DataRow r in ids)
                    {
                        r[artikelTyp] = (int)TArtikelTyp_FixedChoice.ID.Freitext;
                        r[artikelMWSt] = mWSt;
                        r[artikelEinheit] = preisEinheit;
                        r[artikelDecimalPlaces] = 2;

                        RowsForTouchDate[r] = tryColumn;
                    }                    
                }
                // Same stock logic as in PerformArtikelBatch. Only articles that have stock child
                // rows are changed and marked.
                if (f.ChBestand.Checked)
                {
                    DataRelation childRel = a.ChildRelations["TArtikel_TArtikelBestand"];
                    DataColumn tryColumns = SH.DataColumnParser.FindColumn(TArtikel.Fields.TouchDate, a);
                    DataColumn bestand = SH.DataColumnParser.FindColumn(TArtikelBestand.Fields.BestandFrei, childRel.ChildTable);
                    foreach (DataRow r in ids)
                    {
                        DataRow[] childs = r.GetChildRows(childRel);
                        if (childs.Length > 0)
                        {
                            foreach (DataRow cr in childs)
                            {
                                decimal currentBestand = 0;
                                AD.GetValueFromRow(cr, bestand, ref currentBestand);
                                cr[bestand] = f.RbBestandAuf.Checked ? f.Bestand.Value : currentBestand + f.BestandDiff.Value;
                            }
                            RowsForTouchDate[r] = tryColumns;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Forwards the click to FromContext with a null sender and empty event data.
        /// </summary>
        void BtnGemeinsam_Click(object sender, EventArgs e)
        {
            FromContext(null, EventArgs.Empty);
        }

        /// <summary>
        /// Disposes the designer components container when disposing is true, then calls the base
        /// class.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
