/*
 * Turns finished searches from the article grid's search triggers into rows of the DataTable
 * behind DGVArtikel. SearchResultDataAvailable_Artikel handles the description search: a single
 * hit is inserted according to its article type, and several hits are sorted and expanded before
 * being inserted as one block by InsertMultipleRows. SearchResultDataAvailable_ArtikelDropDown
 * handles a grid-column trigger that reports its target row through GetInsertParams, and it
 * returns the next cell navigation in the event args. The Einheit and MWSt lookups load a saved
 * search-dialog memento from Config before each search and write it back once afterwards. Their
 * result handlers put the value's formatted text into the active editing control. Every insert
 * path assigns row positions through okGridRowSortingArtikel.InsertAt before the rows are added to
 * the table, and a finished search that produced a result set marks the component dirty.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

using System.Windows.Forms;

using System.Text.RegularExpressions;

using System.Data;

using IxvoTia.OfficeKit.Plugin.PluginInterfaces;
using static IxvoTia.OfficeKit.Plugin.SettingsManager;
using IxvoTia.OfficeKit.DataBase;
using IxvoTia.OfficeKit.DataBase.DataTableTyping;
using static IxvoTia.Wo5.GUITools.OKDataBaseSearch;
using IxvoTia.OfficeKit.Memento;
using IxvoTia.OfficeKit.Shared;
using static IxvoTia.OfficeKit.Shared.DataBaseSearch;


namespace IxvoTia.Wo5.GUITools.ArtikelGridHelpers
{
	public partial class ArtikelGridHelper : Component, ISupportInitialize, IMementoOwner, INeedOwnedSearchDefinitionExtender
	{
		/// <summary>
		/// Reacts only to RequestedAction.Fertig; other actions fall through to refocusing the
		/// grid.
		/// </summary>
		private void SearchResultDataAvailable_Artikel(object sender, SearchTrigger.SearchResultDataAvailableEventArgs e)
		{
			bool dirty = false;

			// A sender that is not a SearchTrigger is ignored without refocusing the grid or
			// marking it dirty.
			if (!(sender is SearchTrigger)) return;

			switch (e.Action)
			{
				case RequestedAction.Fertig:
					{
						// PreisGruppe:
						int preisgruppe = e.ExtraControlResult != null ? e.ExtraControlResult.IntResults[0][0] : Preisgruppe;

						// Werte:
						using (DataSet ResSet = e.GetFullDataSet())
						{
							// Without a result set nothing is inserted and the component stays
							// clean, but the grid still gets focus.
							if (ResSet != null)
							{
                                // The component counts as changed as soon as a result set exists,
                                // even when the article type matches no case below.
                                dirty = true;

								// Exactly one hit is inserted according to its type. A count of
								// zero also takes the multi-hit branch below.
								if (ResSet.Tables[0].Rows.Count == 1)
								{ // Es wurde nur zu ein Artikel gefunden, daher füge diesen auch direct ein!
									DataRow dr = ResSet.Tables[0].Rows[0];
									TArtikelTyp_FixedChoice.ID TypID = (TArtikelTyp_FixedChoice.ID)dr["ArtikelTyp_FixedChoiceID"];

									switch (TypID)
									{
										// Simple article types become a single grid row.
										case TArtikelTyp_FixedChoice.ID.Artikel:
										case TArtikelTyp_FixedChoice.ID.Pfand:
										case TArtikelTyp_FixedChoice.ID.SkontoVerlust:
										case TArtikelTyp_FixedChoice.ID.Rabatt:
											{
												// Es ist ein einzelner Artikel:

												if (DGVArtikel.IsCurrentCellInEditMode) { DGVArtikel.EndEdit(); }

												// Berechne nun die Zielzelle:
												var CurrCell = DGVArtikel.CurrentCellAddress;
												// X is -1 when the grid has no current cell. The
												// fallback to the first displayed column handles
												// that case.
												var CurrCol = CurrCell.X;

												int CurrRow = DGVArtikel.CurrentCellAddress.Y;
												// If the trigger reports leaving a cell in the new
												// row, the typed text is not in the table yet, so
												// the row is treated as an append.
												if (searchTrigger_ArtikelBezeichnung.DGV_LeavingCellInNewRow) CurrRow = -1; // FALSE: Es kann von der NEW_ROW aus eine SoftSzuche gemacht werden. Hierdurch ist der eigentliche Inhalt noch nicht in die Tabelle eingetragen.

												bool Append = CurrRow < 0; // Es soll an der letzten Zeile angehängt werden.
												// Appending targets the index just past the bound
												// rows. With five bound rows, CurrRow becomes 5.
												if (Append) CurrRow = DGVArtikel.DataSource.Count; // Setze CurrRow auf die letzte Datenzeile

												// Vorgehen: Neues Datarow erstellen, in Tabelle einfügen, Kopieren...
												DataRow CurrRowDataRow = GetArtikelTargetRow(sender as SearchTrigger);
												// The target row comes from GetArtikelTargetRow for
												// this trigger. CurrRow and CurrCol here only decide
												// where the cursor goes afterwards.
												DGVArtikel_CopySimpleArtikel(CurrRowDataRow, dr, preisgruppe);

												// Zeige letzte Zeile
												if (DGVArtikel.AllowUserToAddRows)
												{
													if (CurrCol == -1) CurrCol = DGVArtikel.Columns.GetFirstColumn(DataGridViewElementStates.Displayed).Index;
													// Moves the cursor one row below CurrRow, in the
													// same column, so entry can continue there.
													DGVArtikel.CurrentCell = DGVArtikel[CurrCol, CurrRow + 1];
												}
												break;
											}
										// Sets insert a head row copied from the hit, followed by
										// its detail rows.
										case TArtikelTyp_FixedChoice.ID.ArtikelSetKopf:
										case TArtikelTyp_FixedChoice.ID.ArtikelSetVariabel:
											{
												// Es ist ein ArtikelSet:
												var CurrCell = DGVArtikel.CurrentCellAddress;

												int CurrRow = DGVArtikel.CurrentCellAddress.Y;
												if (searchTrigger_ArtikelBezeichnung.DGV_LeavingCellInNewRow) CurrRow = -1; // FALSE: Es kann von der NEW_ROW aus eine SoftSzuche gemacht werden. Hierdurch ist der eigentliche Inhalt noch nicht in die Tabelle eingetragen.

												bool Append = CurrRow < 0; // Es soll an der letzten Zeile angehängt werden.
												if (Append) CurrRow = DGVArtikel.DataSource.Count; // Setze CurrRow auf die letzte Datenzeile

                                                // Datatable selber holen!
                                                DataTable t = DataTableInBindingSourceTools.GetAttachedDataTable(DGVArtikel.DataSource);


                                                // The append path builds a fresh head row and the
                                                // sorted children. All of them get their positions
                                                // at CurrRow first and are then added to the table
                                                // in the same order.
                                                if (Append)
												{
													var NewRows = new List<DataRow>();

													var NewRow = DataTableInBindingSourceTools.CreateNewShownDataRow(DGVArtikel.DataSource);
                                                    DGVArtikel_CopySimpleArtikel(NewRow, dr, preisgruppe);
													NewRows.Add(NewRow);

                                                    // Children come through the
                                                    // TArtikel_TArtikelSetDetail relation and are
                                                    // ordered with DGVArtikelSortGroupChildren before
                                                    // conversion.
                                                    DataRow[] DetailGroup = dr.GetChildRows("TArtikel_TArtikelSetDetail");
                                                    Array.Sort(DetailGroup, DGVArtikelSortGroupChildren);
                                                    
                                                    var ToInsRows = DGVArtikel_CreateDetailGroup(DetailGroup, preisgruppe, IsNetto);

                                                    NewRows.AddRange(ToInsRows);

                                                    okGridRowSortingArtikel.InsertAt(CurrRow, NewRows.ToArray(), true, true);

                                                    foreach (DataRow newDr in NewRows)
                                                        t.Rows.Add(newDr);
                                                }
												else
												{
													// Einfüge ins Dtatable...
													var ToIns = new List<DataRow>();

                                                    // The replace path moves the current row's writable
                                                    // values into a new head row and deletes the old
                                                    // row. Read-only columns are not copied.
                                                    DataRow CellRowDr = DataTableInBindingSourceTools.GetDataRow(DGVArtikel.DataSource, CurrRow);
													var NewRow = DataTableInBindingSourceTools.CreateNewShownDataRow(DGVArtikel.DataSource);
													foreach (DataColumn c in t.Columns)
													{
														if (!c.ReadOnly)
															NewRow[c] = CellRowDr[c];
													}
													// DataRow.Delete removes a row in the Added state
													// outright and only marks any other row as Deleted
													// until changes are accepted.
													CellRowDr.Delete();

                                                    // The sorting value copied from the old row is
                                                    // cleared before InsertAt positions the new block.
                                                    NewRow[okGridRowSortingArtikel.SortingColumnName] = null;

													DGVArtikel_CopySimpleArtikel(NewRow, dr, preisgruppe);
													ToIns.Add(NewRow);

                                                    DataRow[] DetailGroup = dr.GetChildRows("TArtikel_TArtikelSetDetail");
                                                    Array.Sort(DetailGroup, DGVArtikelSortGroupChildren);

                                                    DataRow[] ToInsRows = DGVArtikel_CreateDetailGroup(DetailGroup, preisgruppe, IsNetto);

                                                    ToIns.AddRange(ToInsRows);

                                                    okGridRowSortingArtikel.InsertAt(CurrRow, ToIns.ToArray(), true, true);

                                                    foreach (DataRow newDr in ToIns)
                                                        t.Rows.Add(newDr);
												}

                                                break;
                                            }
										// Selection and combination heads are not inserted
										// themselves. Only their sorted children go in, through
										// InsertMultipleRows, which replaces the current row
										// unless appending.
										case TArtikelTyp_FixedChoice.ID.ArtikelAuswahlKopf:
										case TArtikelTyp_FixedChoice.ID.KombiartikelVar:
											{
                                                // Berechne nun die Zielzelle:
                                                var CurrCell = DGVArtikel.CurrentCellAddress;
                                                var CurrCol = CurrCell.X;

                                                int CurrRow = DGVArtikel.CurrentCellAddress.Y;
                                                if (searchTrigger_ArtikelBezeichnung.DGV_LeavingCellInNewRow) CurrRow = -1; // FALSE: Es kann von der NEW_ROW aus eine SoftSzuche gemacht werden. Hierdurch ist der eigentliche Inhalt noch nicht in die Tabelle eingetragen.

                                                bool Append = CurrRow < 0; // Es soll an der letzten Zeile angehängt werden.
                                                if (Append) CurrRow = DGVArtikel.DataSource.Count; // Setze CurrRow auf die letzte Datenzeile

                                                // Datatable selber holen!
                                                DataTable t = DataTableInBindingSourceTools.GetAttachedDataTable(DGVArtikel.DataSource);
                                                
                                                DataRow[] Group = dr.GetChildRows("TArtikel_TArtikelSetDetail");

                                                Array.Sort(Group, DGVArtikelSortGroupChildren);

                                                InsertMultipleRows(t, Group, CurrRow, CurrCol, Append, preisgruppe);

												break;
											}
										// Other types insert nothing, but SetDirty still runs
										// because dirty was already set.
										default:
											break;
									}

									
								}
								else
								{ // Es sind mehrere Treffer gefunden worden. Ziel ist nun ein entsprechendes Einfügen....
                                    // Berechne nun die Zielzelle:
                                    var CurrCell = DGVArtikel.CurrentCellAddress;
                                    var CurrCol = CurrCell.X;

                                    int CurrRow = DGVArtikel.CurrentCellAddress.Y;
                                    if (searchTrigger_ArtikelBezeichnung.DGV_LeavingCellInNewRow) CurrRow = -1; // FALSE: Es kann von der NEW_ROW aus eine SoftSzuche gemacht werden. Hierdurch ist der eigentliche Inhalt noch nicht in die Tabelle eingetragen.

                                    bool Append = CurrRow < 0; // Es soll an der letzten Zeile angehängt werden.
                                    if (Append) CurrRow = DGVArtikel.DataSource.Count; // Setze CurrRow auf die letzte Datenzeile

                                    // Datatable selber holen!
                                    DataTable t = DataTableInBindingSourceTools.GetAttachedDataTable(DGVArtikel.DataSource);
                                    var EinfuegeDetail = new List<DataRow>();
                                    // Multi-hit handling collects every row to insert into one
                                    // list so that a single InsertMultipleRows call places them as
                                    // one block.
                                    var Found = ResSet.Tables[0];

                                    var Filter = e.SearchColumn;
                                    var DGVSort = e.FirstSortColumn;

                                    // The trigger's search column and first sort column are
                                    // resolved to columns of the result table. Either may resolve
                                    // to null.
                                    DataColumn ColIDData = DataColumnParser.FindColumn(Filter, Found);

                                    DataColumn SortCol = DataColumnParser.FindColumn(DGVSort, Found);

                                    string sortColName = null;
                                    string sortDirection = null;
                                    // A usable sort column keeps the dialog's direction. Otherwise
                                    // the search column, or failing that the first column, is
                                    // sorted descending. For example, FirstSortColumn
                                    // "Bezeichnung" ascending gives "[Bezeichnung] ASC".
                                    if (SortCol != null)
                                    {
                                        sortColName = SortCol.ColumnName;
                                        sortDirection = e.SortDirection == SortOrder.Descending ? "DESC" : "ASC";
                                    }
                                    else
                                    {
                                        sortColName = ColIDData != null ? ColIDData.ColumnName : Found.Columns[0].ColumnName;
                                        sortDirection = "DESC";
                                    }

                                    // Square brackets let DataTable.Select accept column names
                                    // containing spaces or special characters.
                                    string sort = string.Format(
                                                    "[{0}] {1}",
                                                    sortColName,
                                                    sortDirection);

                                    // Select with a null filter returns all rows, in the order
                                    // given by sort.
                                    foreach (var dr in Found.Select(null, sort))
                                    {
                                        TArtikelTyp_FixedChoice.ID TypID = (TArtikelTyp_FixedChoice.ID)dr["ArtikelTyp_FixedChoiceID"];

                                        // Only simple types and combination heads are collected
                                        // here. Set heads and any other type among several hits
                                        // are skipped.
                                        switch (TypID)
                                        {
                                            case TArtikelTyp_FixedChoice.ID.Artikel:
                                            case TArtikelTyp_FixedChoice.ID.Pfand:
                                            case TArtikelTyp_FixedChoice.ID.SkontoVerlust:
                                            case TArtikelTyp_FixedChoice.ID.Rabatt:
                                                {
                                                    // Es ist ein Einzelartikel:
                                                    EinfuegeDetail.Add(dr);
                                                    break;
                                                }
                                            // A combination head contributes its sorted children
                                            // instead of itself.
                                            case TArtikelTyp_FixedChoice.ID.ArtikelAuswahlKopf:
                                            case TArtikelTyp_FixedChoice.ID.KombiartikelVar:
                                                {
                                                    // Es ist ein Kombiartikel:
                                                    var DetailGroup = dr.GetChildRows("TArtikel_TArtikelSetDetail");
                                                    Array.Sort(DetailGroup, DGVArtikelSortGroupChildren);
                                                    EinfuegeDetail.AddRange(DetailGroup);
                                                    break;
                                                }
                                        }
                                    }

                                    // Prices for the whole block use the price group taken from
                                    // the extra control, or Preisgruppe if there is none.
                                    InsertMultipleRows(t, EinfuegeDetail.ToArray(), CurrRow, CurrCol, Append, preisgruppe);
                                } // END: MehrWeniger Count != 1
							}
                        }
						break;
					}
			}
			// The grid is refocused after every action, so the search control does not keep the
			// focus.
			DGVArtikel.Focus();

			// SetDirty is called once at the end, after all rows are in place.
			if (dirty) { SetDirty(); }
			return;
		}

        /// <summary>
        /// Builds the rows for Group and places them at InsertIndex. Unless appending, it first
        /// deletes the row at that index. Prices use the Preisgruppe field.
        /// </summary>
        void InsertMultipleRows(DataTable t, DataRow[] Group, int InsertIndex, int CurrCol, bool Append)
        {
            InsertMultipleRows(t, Group, InsertIndex, CurrCol, Append, Preisgruppe);
        }

        /// <summary>
        /// Same as above, with prices taken from the given price group.
        /// </summary>
        private void InsertMultipleRows(DataTable t, DataRow[] Group, int InsertIndex, int CurrCol, bool Append, int preisgruppe)
        {
            // Converts the source rows into grid rows, priced with the given group and the IsNetto
            // setting.
            DataRow[] ToIns = DGVArtikel_CreateDetailGroup(Group, preisgruppe, IsNetto);
            bool Ret0; bool Ret1;

            // Of the two flags from CheckSorting, only the first is used; when it is set,
            // ApplySorting is run on the new rows before they are placed.
            RowSortingHelper.CheckSorting(ToIns, out Ret0, out Ret1);

            if (Ret0)
            {
                RowSortingHelper.ApplySorting(ToIns);
            }

            // When not appending, the row at InsertIndex is deleted first. A missing row there is
            // simply skipped.
            if (!Append)
            {
                // Lösche die bestehende Zeile
                DataRow x = DataTableInBindingSourceTools.GetDataRow(DGVArtikel.DataSource, InsertIndex);
                if (x != null)
                    x.Delete();
            }

            // Positions are assigned before the rows join the table, as in the set paths, but with
            // both flags false.
            okGridRowSortingArtikel.InsertAt(InsertIndex, ToIns, false, false);

            // Rows are added to the table in ToIns order.
            foreach (DataRow newDr in ToIns)
                t.Rows.Add(newDr);

            if (DGVArtikel.AllowUserToAddRows)
            {
                if (CurrCol == -1) CurrCol = DGVArtikel.Columns.GetFirstColumn(DataGridViewElementStates.Displayed).Index;
                // The cursor goes just below the inserted block. With InsertIndex 3 and three new
                // rows, it lands on row 6.
                DGVArtikel.CurrentCell = DGVArtikel[CurrCol, InsertIndex + ToIns.Length];
            }
        }

		private void SearchResultDataAvailable_ArtikelDropDown(object sender, SearchTrigger.SearchResultDataAvailableEventArgs e)
		{
			bool dirty = false;

			// Only SearchTrigger_DGVColumn senders are handled; anything else is ignored.
			SearchTrigger_DGVColumn Trigger = sender as SearchTrigger_DGVColumn;
			if (Trigger == null)
				return;

			// A search-only trigger that finishes without a result set is turned into an Abort and
			// returns before anything is written or marked dirty.
			if (Trigger is SearchTrigger_DGVColumnSearchOnly && e.Action == RequestedAction.Fertig && !e.HasResultSet)
			{
				e.TriggerFinishing = RequestedAction.Abort;
				return;
			}

			switch (e.Action)
			{
				case RequestedAction.Fertig:
					{
						// Es wurden ein/mehrere gültige Artikel gefunden => die Artikel in das aktuelle Feld eintragen

						// PreisGruppe:
						int preisgruppe = e.ExtraControlResult != null ? e.ExtraControlResult.IntResults[0][0] : Preisgruppe;

						// Werte:
						using (DataSet ResSet = e.GetFullDataSet())
						{
							// With a result set, the cell navigation is set below. Without one,
							// the else branch passes the requested action back as the finishing
							// state.
							if (ResSet != null)
							{
                                dirty = true;

								// Only a single hit is inserted here. With zero or several rows
								// nothing is inserted, though SetDirty still runs.
								if (ResSet.Tables[0].Rows.Count == 1)
								{ // Es wurde nur zu ein Artikel gefunden, daher füge diesen auch direct ein!
									DataRow dr = ResSet.Tables[0].Rows[0];
									// Navigation stays None unless one of the type cases below
									// sets it.
									OKGridBase.CellNav_StandardAction Navigation = OKGridBase.CellNav_StandardAction.None;
									TArtikelTyp_FixedChoice.ID TypID = (TArtikelTyp_FixedChoice.ID)dr["ArtikelTyp_FixedChoiceID"];

									switch (TypID)
									{
										case TArtikelTyp_FixedChoice.ID.Artikel:
										case TArtikelTyp_FixedChoice.ID.Pfand:
										case TArtikelTyp_FixedChoice.ID.SkontoVerlust:
										case TArtikelTyp_FixedChoice.ID.Rabatt:
											{
												bool Append;
												int CurrRow;
												DataTable t;
												// Zielort ermitteln...
												Append = !Trigger.GetInsertParams(true, false, out CurrRow, out t);

												// If no bound row exists at CurrRow, ArtikelTarget
												// stays null and one has to be created.
												DataRowView dv = DataTableInBindingSourceTools.GetDataRowView(DGVArtikel.DataSource, CurrRow);
												DataRow ArtikelTarget = dv != null ? dv.Row : null;

												// A missing target row is only accepted when CurrRow
												// is the grid's NewRowIndex. Otherwise an exception
												// reports the row index and NewRowIndex. Both Append
												// branches behave the same way here.
												if (ArtikelTarget == null)
												{
													if (Append)
													{
														if (DGVArtikel.NewRowIndex != CurrRow)
														{
															throw new Exception(string.Format("Zeile {0} kann nicht gefunden werden (NeuIndex = {1}, AnfügeFlag)", CurrRow, DGVArtikel.NewRowIndex));
														}
														else
														{
															ArtikelTarget = DataTableInBindingSourceTools.CreateNewShownDataRow(DGVArtikel.DataSource);

															// As elsewhere, the new row is positioned by
															// InsertAt before it is added to the table.
															okGridRowSortingArtikel.InsertAt(CurrRow, new DataRow[] { ArtikelTarget }, true, true);

															t.Rows.Add(ArtikelTarget);
														}
													}
													else
													{
														if (DGVArtikel.NewRowIndex != CurrRow)
														{
															throw new Exception(string.Format("Zeile {0} kann nicht gefunden werden (NeuIndex = {1}, kein AnfügeFlag)", CurrRow, DGVArtikel.NewRowIndex));
														}
														else
														{
															ArtikelTarget = DataTableInBindingSourceTools.CreateNewShownDataRow(DGVArtikel.DataSource);

															okGridRowSortingArtikel.InsertAt(CurrRow, new DataRow[] { ArtikelTarget }, true, true);

															t.Rows.Add(ArtikelTarget);
														}
													}
												}
												// The hit is copied into the existing row in place,
												// or into the freshly created one.
												DGVArtikel_CopySimpleArtikel(ArtikelTarget, dr, preisgruppe);

												// After a simple article the cursor moves one cell
												// to the right.
												Navigation = OKGridBase.CellNav_StandardAction.Right;
												break;
											}
										case TArtikelTyp_FixedChoice.ID.ArtikelSetKopf:
										case TArtikelTyp_FixedChoice.ID.ArtikelSetVariabel:
											{
												// Es ist ein ArtikelSet:
												int CurrRow;
												DataTable t;
												// Unlike the simple case, GetInsertParams is asked
												// with its second flag set.
												bool Append = !Trigger.GetInsertParams(true, true, out CurrRow, out t);

												if (Append)
												{
													var NewRows = new List<DataRow>();

													var NewRow = DataTableInBindingSourceTools.CreateNewShownDataRow(DGVArtikel.DataSource);
													DGVArtikel_CopySimpleArtikel(NewRow, dr, preisgruppe);
													NewRows.Add(NewRow);

													// Here the detail rows are converted in GetChildRows
													// order, without DGVArtikelSortGroupChildren.
													DataRow[] ToInsRows = DGVArtikel_CreateDetailGroup(dr.GetChildRows("TArtikel_TArtikelSetDetail"), preisgruppe, IsNetto);

													NewRows.AddRange(ToInsRows);

													okGridRowSortingArtikel.InsertAt(CurrRow, NewRows.ToArray(), true, true);

													foreach (DataRow newDr in NewRows)
														t.Rows.Add(newDr);
												}
												else
												{
													// Einfüge ins Dtatable...
													var ToIns = new List<DataRow>();

													// The replace path carries over the current row's
													// writable values, deletes the old row and clears
													// the copied sort value, just as in the
													// description-search handler.
													DataRow CellRowDr = DataTableInBindingSourceTools.GetDataRow(DGVArtikel.DataSource, CurrRow);
													var NewRow = DataTableInBindingSourceTools.CreateNewShownDataRow(DGVArtikel.DataSource);
													foreach (DataColumn c in t.Columns)
													{
														if (!c.ReadOnly)
															NewRow[c] = CellRowDr[c];
													}
													CellRowDr.Delete();

													NewRow[okGridRowSortingArtikel.SortingColumnName] = null;

													DGVArtikel_CopySimpleArtikel(NewRow, dr, preisgruppe);
													ToIns.Add(NewRow);

													DataRow[] ToInsRows = DGVArtikel_CreateDetailGroup(dr.GetChildRows("TArtikel_TArtikelSetDetail"), preisgruppe, IsNetto);

													ToIns.AddRange(ToInsRows);

													okGridRowSortingArtikel.InsertAt(CurrRow, ToIns.ToArray(), true, true);

													foreach (DataRow newDr in ToIns)
														t.Rows.Add(newDr);
												}

												Navigation = OKGridBase.CellNav_StandardAction.Right;
												break;
											}
										case TArtikelTyp_FixedChoice.ID.ArtikelAuswahlKopf:
										case TArtikelTyp_FixedChoice.ID.KombiartikelVar:
											{
												// Es ist ein Kombiartikel:
												int CurrRow;
												DataTable t;
												bool Append = !Trigger.GetInsertParams(true, true, out CurrRow, out t);

												DataRow[] DetailGroup = dr.GetChildRows("TArtikel_TArtikelSetDetail");
												// Combination heads are not inserted themselves.
												// Only their converted child rows go into the grid.
												DataRow[] ToIns = DGVArtikel_CreateDetailGroup(DetailGroup, preisgruppe, IsNetto);

												// Die Anzahl der Zielzeile dient als Faktor für die Einzelteile
												decimal Faktor = 1m;
												// The Anzahl column of the target table serves as a
												// quantity multiplier for the child rows.
												DataColumn ColAnzahl = DataColumnParser.FindColumn("Anzahl", t);

												// Only when appending is the row at CurrRow read for
												// its Anzahl and then removed. For example, Anzahl 3
												// on that row turns a child with Anzahl 2 into 6.
												// DBNull or 0 keeps the factor at 1.
												if (Append)
												{
													DataRow CellRowDr = DataTableInBindingSourceTools.GetDataRow(DGVArtikel.DataSource, CurrRow);
													if (CellRowDr != null)
													{
														if (CellRowDr.Table != null)
														{
															object Anzahl = CellRowDr[ColAnzahl];
															if (Anzahl != DBNull.Value)
															{
																Faktor = Convert.ToDecimal(Anzahl);
																if (Faktor == 0m) Faktor = 1m;
															}
														}

														// A Detached row is not yet in the table, so it is
														// also removed through its DataRowView before Delete
														// is called.
														if (CellRowDr.RowState == DataRowState.Detached)
														{
															DataRowView dv = DGVArtikel.DataSource[CurrRow] as DataRowView;
															dv.Delete();
														}
														CellRowDr.Delete();
													}
												}

												// The children get their positions at CurrRow with
												// flags false and true, which differs from the set
												// path.
												okGridRowSortingArtikel.InsertAt(CurrRow, ToIns, false, true);

												// The factor only scales children whose Anzahl is
												// not DBNull. Every child is added to the table in
												// both branches.
												if (Faktor != 1m)
												{
													foreach (DataRow newDr in ToIns)
													{
														object Anzahl = newDr[ColAnzahl];
														if (Anzahl != DBNull.Value)
															newDr[ColAnzahl] = Convert.ToDecimal(Anzahl) * Faktor;
														t.Rows.Add(newDr);
													}
												}
												else
												{
													foreach (DataRow newDr in ToIns)
														t.Rows.Add(newDr);
												}

												// One child or none means moving right. A larger
												// block moves the cursor below it in the same
												// column; CurrRow 4 with three children gives row 7.
												if (ToIns.Length <= 1)
												{
													Navigation = OKGridBase.CellNav_StandardAction.Right;
												}
												else
												{
													DGVArtikel.CurrentCell = DGVArtikel[DGVArtikel.CurrentCellAddress.X, CurrRow + ToIns.Length];
												}
												break;
											}
									}

									// Repaints the grid so the new rows are visible before the
									// trigger finishes.
									DGVArtikel.Refresh();

									// The chosen navigation can only be passed back through the
									// DGV-specific event args.
									if (e is SearchTrigger_DGVColumn.DGVSearchResultDataAvailableEventArgs)
										((SearchTrigger_DGVColumn.DGVSearchResultDataAvailableEventArgs)e).TriggerFinishingNavigation = Navigation;
								}
							}
							else
							{
								if (e is SearchTrigger_DGVColumn.DGVSearchResultDataAvailableEventArgs)
									((SearchTrigger_DGVColumn.DGVSearchResultDataAvailableEventArgs)e).TriggerFinishing = e.Action;
							}
						}
						break;
					}
				// Any other action is passed back unchanged as the trigger's finishing state.
				default:
					{
						if (e is SearchTrigger_DGVColumn.DGVSearchResultDataAvailableEventArgs)
							((SearchTrigger_DGVColumn.DGVSearchResultDataAvailableEventArgs)e).TriggerFinishing = e.Action;
						break;
					}
			}

            // Set whenever a Fertig search returned a result set, whether or not a row was
            // inserted.
            if (dirty)
            {
                SetDirty();
            }
        }

		/// <summary>
		/// Loads the saved search-dialog state for the unit lookup and sets the drop-down width
		/// through SetOptimalDropDownWidth with 200.
		/// </summary>
		private void searchTrigger_EinheitLookup_BeforeSearchCall(object sender, CancelEventArgs e)
		{
			SearchTrigger_DGVColumn Trigger = (SearchTrigger_DGVColumn)sender;
			Trigger.Owner.Settings.SearchDialogMemento = Config.EinheitSearch;

			DBSHelpers.SetOptimalDropDownWidth(sender, 200);

			// The variable is declared before the lambda so that the lambda can refer to itself
			// when unsubscribing.
			EventHandler AfterSearchCall_Once = null;
			AfterSearchCall_Once = (Object Sender, EventArgs Args) =>
			{
				// The handler unsubscribes first, so it runs once per search and handlers do not
				// pile up over repeated searches.
				Trigger.AfterSearchCall -= AfterSearchCall_Once;
				// Stores the dialog state as it was left, so the next search reopens it the same
				// way.
				Config.EinheitSearch = Trigger.Owner.Settings.SearchDialogMemento;
			};
			Trigger.AfterSearchCall += AfterSearchCall_Once;
		}

		private void searchTrigger_EinheitLookup_SearchResultDataAvailable(object sender, SearchTrigger.SearchResultDataAvailableEventArgs e)
		{
			switch (e.Action)
			{
				case RequestedAction.Fertig:
					{
						// Einheit übernehmen...
						using (DataSet ResSet = e.GetFullDataSet())
						{
							// A missing result set or an empty table leaves the cell untouched.
							if (ResSet == null) { break; }
							var EinheitTable = ResSet.Tables[0];
							if ((EinheitTable == null) || (EinheitTable.Rows.Count == 0)) { break; }

							DataColumn ColEinheit = DataColumnParser.FindColumn("Einheit", EinheitTable);

							var EditingControl = searchTrigger_EinheitLookup.EditingControl;

							// Without an active editing control there is no cell to fill, so
							// nothing changes.
							if (EditingControl == null) { break; }

							var CurrGrid = EditingControl.EditingControlDataGridView;
							var CurrCell = CurrGrid[CurrGrid.CurrentCellAddress.X, EditingControl.EditingControlRowIndex];

							// The chosen value is written into the cell only long enough to read
							// its FormattedValue, then the old value is restored. The editing
							// control therefore gets the cell's display text rather than the raw
							// value.
							object backup = CurrCell.Value;
							CurrCell.Value = EinheitTable.Rows[0][ColEinheit];
							// The "as" cast yields null when the formatted value is not a string.
							string DisplayedValue = (CurrCell.FormattedValue) as string;
							CurrCell.Value = backup;

							((TextBoxBase)EditingControl).Text = DisplayedValue;
							((SearchTrigger)sender).Owner.Searching = false;
							// After taking over the value, the cursor moves one cell to the right.
							if (e is SearchTrigger_DGVColumn.DGVSearchResultDataAvailableEventArgs)
								((SearchTrigger_DGVColumn.DGVSearchResultDataAvailableEventArgs)e).TriggerFinishingNavigation = OKGridBase.CellNav_StandardAction.Right;
						}
						break;
					}
				default:
					{
						// This compares the enum's underlying values. Actions whose value is not
						// above Abort leave TriggerFinishing untouched.
						if (e.Action > RequestedAction.Abort && e is SearchTrigger_DGVColumn.DGVSearchResultDataAvailableEventArgs)
							((SearchTrigger_DGVColumn.DGVSearchResultDataAvailableEventArgs)e).TriggerFinishing = e.Action;
						break;
					}
			}
		}

		/// <summary>
		/// Works like the unit lookup, but sets DropDown_MaxHeight to 0 instead of adjusting the
		/// width, and keeps its dialog state in Config.MWStSearch.
		/// </summary>
		private void searchTrigger_MWStLookup_BeforeSearchCall(object sender, CancelEventArgs e)
		{
			SearchTrigger_DGVColumn Trigger = (SearchTrigger_DGVColumn)sender;
			Trigger.Owner.Settings.SearchDialogMemento = Config.MWStSearch;
			Trigger.DropDown_MaxHeight = 0;

			EventHandler AfterSearchCall_Once = null;
			AfterSearchCall_Once = (Object Sender, EventArgs Args) =>
			{
				Trigger.AfterSearchCall -= AfterSearchCall_Once;
				Config.MWStSearch = Trigger.Owner.Settings.SearchDialogMemento;
			};
			Trigger.AfterSearchCall += AfterSearchCall_Once;
		}

		/// <summary>
		/// Mirrors the unit result handler, but reads the Wert column of the tax-rate result.
		/// </summary>
		private void searchTrigger_MWStLookup_SearchResultDataAvailable(object sender, SearchTrigger.SearchResultDataAvailableEventArgs e)
		{
			switch (e.Action)
			{
				case RequestedAction.Fertig:
					{
						// MWSt übernehmen...
						using (DataSet ResSet = e.GetFullDataSet())
						{
							if (ResSet == null) { break; }
							var MWStTable = ResSet.Tables[0];
							if ((MWStTable == null) || (MWStTable.Rows.Count == 0)) { break; }

							DataColumn ColMWStWert = DataColumnParser.FindColumn("Wert", MWStTable);

							// This reads the editing control of searchTrigger_MWStLookup, not of
							// the sender.
							var EditingControl = searchTrigger_MWStLookup.EditingControl;

							if (EditingControl == null) { break; }

							var CurrGrid = EditingControl.EditingControlDataGridView;
							var CurrCell = CurrGrid[CurrGrid.CurrentCellAddress.X, EditingControl.EditingControlRowIndex];

							object backup = CurrCell.Value;
							// The same temporary write-and-restore trick produces the display text
							// for the rate.
							CurrCell.Value = MWStTable.Rows[0][ColMWStWert];
							string DisplayedValue = (CurrCell.FormattedValue) as string;
							CurrCell.Value = backup;

							((TextBoxBase)EditingControl).Text = DisplayedValue;
							((SearchTrigger)sender).Owner.Searching = false;
							if (e is SearchTrigger_DGVColumn.DGVSearchResultDataAvailableEventArgs)
								((SearchTrigger_DGVColumn.DGVSearchResultDataAvailableEventArgs)e).TriggerFinishingNavigation = OKGridBase.CellNav_StandardAction.Right;
						}
						break;
					}
				default:
					{
						// As in the unit lookup, only actions above Abort are passed back.
						if (e.Action > RequestedAction.Abort && e is SearchTrigger_DGVColumn.DGVSearchResultDataAvailableEventArgs)
							((SearchTrigger_DGVColumn.DGVSearchResultDataAvailableEventArgs)e).TriggerFinishing = e.Action;
						break;
					}
			}
		}
	}
}
