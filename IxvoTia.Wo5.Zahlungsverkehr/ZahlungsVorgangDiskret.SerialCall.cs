/*
 * Fills the payment-transaction window's working data set from one source row of a serial run,
 * after first resetting it to a saved template. SerialCallDataInit calls SerialCallRestoreTemplate
 * when SerialCallIsTemplateSet is false. It then applies constructor presets (print flags and the
 * E- and F-prefixed bank fields), copies person, address, amount and date into the first row of
 * the main table, and adds purpose-of-payment lines to TZahlungsverkehrVorgangDetail.
 * SerialCallRestoreTemplate copies SerialCallInitSet into WorkingDataSet, pairing tables and rows
 * by position, so both sets need the same table order and column layout. SerialCallDataInit clears
 * the template flag at the end, so the next call starts from the template again unless the flag is
 * set in between.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Windows.Forms;

using IxvoTia.OfficeKit.Plugin;
using static IxvoTia.OfficeKit.UserAccessRights;
using IxvoTia.OfficeKit.Printing;
using IxvoTia.OfficeKit.Shared;
using IxvoTia.OfficeKit.GUIBase;
using IxvoTia.OfficeKit.GUIBase.BaseForms;

using IxvoTia.Wo5.Constants;
using IxvoTia.Wo5.GUITools;
using IxvoTia.Wo5.GUIBase;


namespace IxvoTia.Wo5.Zahlungsverkehr
{
    public sealed partial class ZahlungsVorgangDiskret : Wo5MaskOnlyInputWindow
    {
        #region SerialCall
        /// <summary>
        /// Returns true on every path that completes; problems surface only as exceptions from the
        /// lookups and conversions. Needs a row at WorkingDataSet.Tables[0].Rows[0], because that
        /// is the row that gets filled (Rows[0] on an empty table throws IndexOutOfRangeException),
        /// and needs a TZahlungsverkehrVorgangDetail table.
        /// </summary>
        internal bool SerialCallDataInit(DataRow SourceRow)
        {
            if (!SerialCallIsTemplateSet)
            {
                // Resetting first means values and extra detail rows written for a previous record
                // are not carried into this one, because rows beyond the template's count are
                // removed.
                SerialCallRestoreTemplate();
            }

            DataTable SourceTable = SourceRow.Table;
            //--> Quellspalten auslesen
            DataColumnParser.ColumnMappingDictionary SourceNamen = DataColumnParser.GetMappingDictionary(SourceTable);

            // Source columns are resolved by name once here, so the loop below can read each value
            // by Ordinal.
            DataColumn TTagesDruckliste_Person = SourceNamen["TTagesDruckliste.Person(Fremd)"];
            DataColumn Rechnungsdatum = SourceNamen["Rechnungsdatum"];

            DataColumn Quelle_PersonNr = SourceNamen["KundenNr"];
            DataColumn Quelle_RechnungsNr = SourceNamen["RechnungsNr"];
            DataColumn Quelle_Betrag = SourceNamen["Zahlungbetrag"];
            DataColumn Quelle_Anrede = SourceNamen["Anrede"];
            DataColumn Quelle_Titel = SourceNamen["Titel"];
            DataColumn Quelle_Vorname = SourceNamen["Vorname"];
            DataColumn Quelle_Nachname = SourceNamen["Nachname"];
            DataColumn Quelle_Firma = SourceNamen["Firma"];
            DataColumn Quelle_Zusatz1 = SourceNamen["Zusatz1"];
            DataColumn Quelle_Zusatz2 = SourceNamen["Zusatz2"];
            DataColumn Quelle_Strasse = SourceNamen["Strasse"];
            DataColumn Quelle_PLZ = SourceNamen["PLZ"];
            DataColumn Quelle_Ort = SourceNamen["Ort"];
            DataColumn Quelle_Land = SourceNamen["Land"];
            //<-- Quellspalten auslesen



            DataTable TargetTable = WorkingDataSet.Tables[0];
            // Only this single row, the first of the first table, receives the presets and copied
            // values.
            DataRow TargetRow = TargetTable.Rows[0];

            //--> ZielSpalten aktualisieren
            DataColumnParser.ColumnMappingDictionary TargetNames = DataColumnParser.GetMappingDictionary(TargetTable);

            // Each detail row copies this column's value from the main row, which links the
            // purpose lines to that row.
            DataColumn ZahlungsVerkehr = TargetNames["ZahlungsverkehrVorgang"];
            //<-- ZielSpalten aktualisieren






            bool InitDatum = false;
            // Both print flags default to false, so amount and date keep their template values
            // unless a preset turns them on.
            bool InitBetrag = false;

            // Target table for the purpose-of-payment lines built from the invoice and customer
            // numbers.
            DataTable TZahlungsvVorgangDetail = WorkingDataSet.Tables["TZahlungsverkehrVorgangDetail"];
            DataColumnParser.ColumnMappingDictionary DetailNames = DataColumnParser.GetMappingDictionary(TZahlungsvVorgangDetail);
            DataColumn TZVDetail_ZaVeVorgang = DetailNames["ZahlungsverkehrVorgang"];
            DataColumn TZVDetail_VerwendungsZweck = DetailNames["VerwendungsZweck"];
            DataColumn TZVDetail_Zeilennummer = DetailNames["ZeilenNummer"];

            #region CtorPresets auswerten

            if (CtorPresets != null)
            {
                foreach (KeyValuePair<string, string> Preset in CtorPresets)
                {
                    // Preset keys not listed here fall through the switch and are ignored; bank
                    // fields are written as strings straight into the target row.
                    switch (Preset.Key)
                    {
                        case "DruckeDatum":
                            // Convert.ToBoolean accepts "True" or "false" in any letter case and
                            // turns a null string into false; any other text throws
                            // FormatException.
                            InitDatum = Convert.ToBoolean(Preset.Value);
                            break;
                        case "DruckeBetrag":
                            InitBetrag = Convert.ToBoolean(Preset.Value);
                            break;
                        case "EKontoInhaber":
                            TargetRow[TargetNames["EKontoInhaber"]] = Preset.Value.ToString();
                            break;
                        case "ENachName":
                            TargetRow[TargetNames["ENachName"]] = Preset.Value.ToString();
                            break;
                        case "EKonto":
                            TargetRow[TargetNames["EKonto"]] = Preset.Value.ToString();
                            break;
                        case "EBLZ":
                            TargetRow[TargetNames["EBLZ"]] = Preset.Value.ToString();
                            break;
                        case "EBank":
                            TargetRow[TargetNames["EBank"]] = Preset.Value.ToString();
                            break;
                        case "EIBAN":
                            TargetRow[TargetNames["EIBAN"]] = Preset.Value.ToString();
                            break;
                        case "EBIC":
                            TargetRow[TargetNames["EBIC"]] = Preset.Value.ToString();
                            break;
                        case "FIBAN":
                            TargetRow[TargetNames["FIBAN"]] = Preset.Value.ToString();
                            break;
                        case "FBIC":
                            TargetRow[TargetNames["FBIC"]] = Preset.Value.ToString();
                            break;
                        case "EZahlungsverkehrKontoID":
                            // Convert.ToInt32 turns "42" into 42 and null into 0, and throws
                            // FormatException for non-numeric text.
                            TargetRow[TargetNames["ZahlungsverkehrKonto(Eigen)"]] = Convert.ToInt32(Preset.Value);
                            break;
                    }
                }
            }
            #endregion


            // --> daten eintragen
            foreach (KeyValuePair<string, DataColumn> ColName in SourceNamen)
            {
                // The loop is driven by the source's column names, so each case runs once per
                // matching name, in whatever order the mapping dictionary yields them; the fixed
                // ZeilenNummer values keep the detail lines ordered regardless.
                switch (ColName.Key)
                {
                    case "TTagesDruckliste.Person(Fremd)":
                        // The person reference is copied raw, so a DBNull in the source stays
                        // DBNull in the target.
                        TargetRow[TargetNames["Person(Fremd)"]] = SourceRow[TTagesDruckliste_Person.Ordinal];
                        break;

                    case "Zahlungbetrag":
                        // Amount is copied only when the DruckeBetrag preset was true; the break
                        // leaves Betrag at its template value otherwise.
                        if (!InitBetrag)
                        {
                            break;
                        }
                        TargetRow[TargetNames["Betrag"]] = SourceRow[Quelle_Betrag.Ordinal];
                        break;

                    case "Rechnungsdatum":
                        if (!InitDatum)
                        {
                            break;
                        }
                        // The source's invoice date is not used: today's date is written as a
                        // string in the current culture's short date format into the column named
                        // by FieldName_Datum.
                        TargetRow[TargetNames[FieldName_Datum]] = DateTime.Today.ToShortDateString();
                        break;

                    case "RechnungsNr":
                        // Example: RechnungsNr 4711 gives "Rechnungs-Nr.: 4711"; a DBNull value
                        // gives just the prefix, since DBNull.ToString() is empty.
                        string infotext_rechungsnr = "Rechnungs-Nr.: "
                                                   + SourceRow[Quelle_RechnungsNr.Ordinal].ToString();
                        if (infotext_rechungsnr != string.Empty)
                        {
                            // NewRow only builds a row with the table's schema; it becomes part of
                            // the table at Rows.Add.
                            DataRow ZeilenRow_r = TZahlungsvVorgangDetail.NewRow();
                            ZeilenRow_r[TZVDetail_ZaVeVorgang.Ordinal] = WorkingDataSet.Tables[0].Rows[0][ZahlungsVerkehr.Ordinal];
                            ZeilenRow_r[TZVDetail_VerwendungsZweck.Ordinal] = infotext_rechungsnr;
                            ZeilenRow_r[TZVDetail_Zeilennummer.Ordinal] = 1;
                            TZahlungsvVorgangDetail.Rows.Add(ZeilenRow_r);
                        }
                        break;

                    case "KundenNr":
                        // Same pattern as the invoice line, for example KundenNr 1002 gives
                        // "Kunden-Nr.: 1002".
                        string infotext_personennr = "Kunden-Nr.: "
                                                   + SourceRow[Quelle_PersonNr.Ordinal].ToString();
                        if (infotext_personennr != string.Empty)
                        {
                            DataRow ZeilenRow_p = TZahlungsvVorgangDetail.NewRow();
                            ZeilenRow_p[TZVDetail_ZaVeVorgang.Ordinal] = WorkingDataSet.Tables[0].Rows[0][ZahlungsVerkehr.Ordinal];
                            ZeilenRow_p[TZVDetail_VerwendungsZweck.Ordinal] = infotext_personennr;
                            ZeilenRow_p[TZVDetail_Zeilennummer.Ordinal] = 2;
                            TZahlungsvVorgangDetail.Rows.Add(ZeilenRow_p);
                        }
                        break;

                    case "Anrede":
                        // Address fields map one-to-one onto F-prefixed target columns; values,
                        // DBNull included, are copied unchanged.
                        TargetRow[TargetNames["FAnrede"]] = SourceRow[Quelle_Anrede.Ordinal];
                        break;
                    case "Titel":
                        TargetRow[TargetNames["FTitel"]] = SourceRow[Quelle_Titel.Ordinal];
                        break;
                    case "Vorname":
                        TargetRow[TargetNames["FVorName"]] = SourceRow[Quelle_Vorname.Ordinal];
                        break;
                    case "Nachname":
                        TargetRow[TargetNames["FNachName"]] = SourceRow[Quelle_Nachname.Ordinal];
                        break;
                    case "Firma":
                        TargetRow[TargetNames["FFirma"]] = SourceRow[Quelle_Firma.Ordinal];
                        break;
                    case "Zusatz1":
                        TargetRow[TargetNames["FZusatz1"]] = SourceRow[Quelle_Zusatz1.Ordinal];
                        break;
                    case "Zusatz2":
                        TargetRow[TargetNames["FZusatz2"]] = SourceRow[Quelle_Zusatz2.Ordinal];
                        break;
                    case "Strasse":
                        TargetRow[TargetNames["FStrasse"]] = SourceRow[Quelle_Strasse.Ordinal];
                        break;
                    case "PLZ":
                        TargetRow[TargetNames["FPLZ"]] = SourceRow[Quelle_PLZ.Ordinal];
                        break;
                    case "Ort":
                        TargetRow[TargetNames["FOrt"]] = SourceRow[Quelle_Ort.Ordinal];
                        break;
                    case "Land":
                        TargetRow[TargetNames["FLand"]] = SourceRow[Quelle_Land.Ordinal];
                        break;
                }
            }
            // With the flag cleared, a following call runs SerialCallRestoreTemplate before
            // filling, so each serial record starts from the template.
            SerialCallIsTemplateSet = false;

            // <-- daten eintragen

            return true;
        }


        /// <summary>
        /// Copies the template set over the working set so that, afterwards, each working table has
        /// as many rows as its template table, with the template's values and mostly its row
        /// states. Pairing is purely by table index and row index.
        /// </summary>
        private void SerialCallRestoreTemplate()
        {
            // The previous setting is kept so the finally block restores it exactly. Disabling it
            // lets rows pass through inconsistent intermediate states during the copy without
            // raising constraint errors.
            bool wasEnforced = WorkingDataSet.EnforceConstraints;
            WorkingDataSet.EnforceConstraints = false;
            foreach (DataTable wt in WorkingDataSet.Tables)
            {
                // BeginLoadData suspends notifications, index maintenance and constraint checks
                // for each table until EndLoadData in the finally block.
                wt.BeginLoadData();
            }

            try
            {
                // Assumes WorkingDataSet has at least as many tables as the template, in the same
                // order.
                for (int j = 0; j < SerialCallInitSet.Tables.Count; j++)
                {
                    DataTable sourceTable = SerialCallInitSet.Tables[j];
                    DataTable destinationTable = WorkingDataSet.Tables[j];

                    // Determine the number of rows to update
                    int numRows = Math.Min(sourceTable.Rows.Count, destinationTable.Rows.Count);

                    // Loop through the existing rows in the destination table and update them
                    for (int i = 0; i < numRows; i++)
                    {
                        DataRow sourceRow = sourceTable.Rows[i];
                        DataRow destinationRow = destinationTable.Rows[i];

                        // Handle row states based on the destination row's current state
                        switch (destinationRow.RowState)
                        {
                            case DataRowState.Detached | DataRowState.Unchanged:
                                continue;

                            // After the copy and the second AcceptChanges the row is Unchanged;
                            // the template's own Added state, if any, is reapplied after the
                            // switch.
                            case DataRowState.Added:
                                // The row was added after the template was saved and needs to be treated as new
                                destinationRow.AcceptChanges(); // Prevents errors when updating the row
                                destinationRow.ItemArray = sourceRow.ItemArray;

                                destinationRow.AcceptChanges(); // Marks the row as "Unchanged"
                                break;

                            // RejectChanges has to come first, because a Deleted row's current
                            // values can be neither read nor written, and assigning ItemArray to
                            // it would throw.
                            case DataRowState.Deleted:
                                // The row was deleted after the template was saved; it will be undeleted and updated
                                destinationRow.RejectChanges(); // Restores the row and returns it to "Unchanged" state
                                destinationRow.ItemArray = sourceRow.ItemArray;
                                // destinationRow.ItemArray시 DataRow의 상태가 "Modified"로 바뀜
                                destinationRow.AcceptChanges(); // Marks the row as "Unchanged"
                                break;

                            // Overwriting with the template values and accepting drops the edits
                            // made since the template was taken.
                            case DataRowState.Modified:
                                // The row was modified after the template was saved; it will be updated
                                destinationRow.ItemArray = sourceRow.ItemArray;

                                destinationRow.AcceptChanges(); // Marks the row as "Unchanged"
                                break;

                            // Rows are overwritten even when unchanged, because the working values
                            // may still differ from the template's.
                            case DataRowState.Unchanged:
                                // Handle rows that are unchanged
                                destinationRow.ItemArray = sourceRow.ItemArray;

                                destinationRow.AcceptChanges(); // Marks the row as "Unchanged"
                                break;

                            // continue skips the SetAdded step below for rows in any other state.
                            default:
                                // Skip any row states not explicitly handled
                                continue;
                        }

                        // If the corresponding row in the template set was Added, set the destination row to Added as well
                        if (sourceRow.RowState == DataRowState.Added)
                        {
                            // SetAdded is only allowed on Unchanged rows, which each handled case
                            // guarantees through its final AcceptChanges.
                            destinationRow.SetAdded();
                        }
                    }

                    // Handle new rows in the template that were added after the table was saved
                    if (sourceTable.Rows.Count > numRows)
                    {
                        // Template rows past the shared count are appended to the working table.
                        for (int i = numRows; i < sourceTable.Rows.Count; i++)
                        {
                            DataRow sourceRow = sourceTable.Rows[i];
                            // Rows.Add(object[]) matches values by column position and creates the
                            // row in the Added state.
                            DataRow newRow = destinationTable.Rows.Add(sourceRow.ItemArray);

                            // Handle the new row's state based on the source row's state
                            if (sourceRow.RowState == DataRowState.Unchanged)
                            {
                                // Template rows in other states, such as Added or Modified, stay
                                // Added in the working table.
                                newRow.AcceptChanges(); // Mark as "Unchanged"
                            }
                        }
                    }
                    // Remove rows that are not part of the template
                    else
                    {
                        // Rows are collected before any removal, so the forward index loop never
                        // runs over a collection that is shrinking; the stack then removes them
                        // from last to first.
                        var rowsToDelete = new Stack<DataRow>();
                        for (int i = numRows; i < destinationTable.Rows.Count; i++)
                        {
                            rowsToDelete.Push(destinationTable.Rows[i]);
                        }
                        while (rowsToDelete.Count > 0)
                        {
                            // Rows.Remove takes the row out of the table entirely, so no pending
                            // Deleted row is left behind.
                            destinationTable.Rows.Remove(rowsToDelete.Pop());
                        }
                    }
                }
            }
            finally // egal was passier, diese die auf jeden fall waru.a das andere tabellen auch nach einem fehlerfall  wieder laden
            {
                foreach (DataTable wt in WorkingDataSet.Tables)
                {
                    // Runs even after an exception, so no table stays in load mode; EndLoadData
                    // rebuilds indexes and can itself throw if the loaded data breaks a
                    // constraint.
                    wt.EndLoadData();
                }
                // Turning EnforceConstraints back on checks the whole set and throws
                // ConstraintException if the copied data violates a constraint.
                WorkingDataSet.EnforceConstraints = wasEnforced;
            }
        }



        #endregion SerialCall


        /// <summary>
        /// Only forwards to the base implementation, so context information is handled exactly as
        /// in the base window.
        /// </summary>
        protected override void OnContextInformation(object sender, OKInfoEventArgs e)
        {
            base.OnContextInformation(sender, e);
        }


        private void AttachContextInfos()
        {

        }
    }
}
