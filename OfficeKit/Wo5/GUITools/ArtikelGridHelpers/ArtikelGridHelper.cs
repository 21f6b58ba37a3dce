/*
 * Copies one article-like source row into a grid target row by matching logical column names, then
 * fills in defaults and resolves the article reference. The source can be an article row, or a
 * detail row whose article parent is found through a relation. Without such a parent, the fallback
 * lookups use the source's own values. Prices come from the source's own price columns, or else
 * from the purchase or sales price tables of the source DataSet. Stock rows for the article are
 * loaded into WorkingDataSet. A lazily built condition, shared by all instances, matches the
 * combined article types.
 */
namespace IxvoTia.Wo5.GUITools.ArtikelGridHelpers
{
	using System;
	using System.Data;
	using System.Linq;
	using System.Windows.Forms;
	using System.ComponentModel;
	using System.Windows.Forms.Design;


	using IxvoTia.OfficeKit.Data;
	using IxvoTia.OfficeKit.Data.Conditions;
	using IxvoTia.OfficeKit.Data.Conditions.Logic;
	using IxvoTia.OfficeKit.Data.Conditions.Compare;
	using IxvoTia.OfficeKit.Data.Conditions.Objects;
	using IxvoTia.OfficeKit.Plugin;
	using IxvoTia.OfficeKit.Memento;
	using static IxvoTia.OfficeKit.Plugin.DbManager;
	using IxvoTia.OfficeKit.Plugin.PluginInterfaces;
	using IxvoTia.OfficeKit.DataBase;
	using IxvoTia.OfficeKit.DataBase.DataTableTyping;
	using static IxvoTia.OfficeKit.Plugin.SettingsManager;
	using IxvoTia.OfficeKit.Shared;
	using static IxvoTia.OfficeKit.Shared.DataColumnParser;

    using IxvoTia.Wo5.GUITools.Controls;

	public partial class ArtikelGridHelper: System.ComponentModel.Component, System.ComponentModel.ISupportInitialize, IMementoOwner, INeedOwnedSearchDefinitionExtender
	{
		/// <summary>
		/// Built once on first use and then shared by every instance: it matches article rows whose
		/// type is ArtikelAuswahlKopf or KombiMitFixenPreis.
		/// </summary>
		private static IxvoTia.OfficeKit.Data.Conditions.SqlConditionObject<bool> sqlArtikelCombi
		{
			get
			{
				if (_sqlArtikelCombi == null)
				{
					var tArtikel = new TArtikel();
					var TArtikelTyp = new TArtikelTyp_FixedChoice();
					// The article table's type-key field is compared with each of the two literal
					// type IDs, and the two comparisons are joined with OR.
					_sqlArtikelCombi = new OR(new EQUAL<Int32>(new FULLYQUALIFIEDFIELD<Int32>(tArtikel.Name, TArtikelTyp.PrimaryKey), new LITERAL<Int32>((Int32)TArtikelTyp_FixedChoice.ID.ArtikelAuswahlKopf)),
											new EQUAL<Int32>(new FULLYQUALIFIEDFIELD<Int32>(tArtikel.Name, TArtikelTyp.PrimaryKey), new LITERAL<Int32>((Int32)TArtikelTyp_FixedChoice.ID.KombiMitFixenPreis)));
				}
				return _sqlArtikelCombi;
			}
		}

		/// <summary>
		/// Writes into TargetRow column by column in SourceRow's column order, then normalises Typ
		/// and Gruppe. Preisgruppe is used only in the sales price lookup. The method may show a
		/// Yes/No dialog and may load stock rows into WorkingDataSet.
		/// </summary>
		private void DGVArtikel_CopySimpleArtikel(DataRow TargetRow, DataRow SourceRow, int Preisgruppe)
		{
			// The cases that index this mapping directly, rather than through TryGetValue, expect
			// the target table to have that logical column.
			var dictTargetRow = TargetRow.Table.GetMappingDictionary();
			// This is set once a Brutto, Netto or Preis column has supplied a price. Because it is
			// checked in the "Artikel" case, it suppresses the sales-price lookup only when such a
			// column comes earlier in SourceRow's column order.
			bool hasPreis = false;
			// This stays null unless a purchase price row is found. A non-null value later
			// prefixes Bezeichnung.
			string Sonderartikel = null;

			var rowArtikel = SourceRow;
			// A table's Namespace equal to the TArtikel type name marks the source as an article
			// row, which is then its own article row.
			bool isSourceRowArtikel = SourceRow.Table.Namespace.Equals(typeof(TArtikel).FullName);
			if (!isSourceRowArtikel)
			{
				// A detail row reaches its article through one of two relations. If neither
				// relation exists, rowArtikel stays null and the unit, VAT, price and stock
				// lookups fall back to the source's own values.
				if (SourceRow.Table.ParentRelations.Contains("TArtikelSetDetail_TArtikelOfDetail"))
				{
					rowArtikel = SourceRow.GetParentRow("TArtikelSetDetail_TArtikelOfDetail");
				}
				else if (SourceRow.Table.ParentRelations.Contains("TVorgangDetail_TArtikel"))
				{
					rowArtikel = SourceRow.GetParentRow("TVorgangDetail_TArtikel");
				}
				else
				{
					rowArtikel = null;
				}
			}
			bool isTargetRowSingleSetDetail = TargetRow.Table.Namespace.Equals(typeof(TArtikelSetDetail).FullName);

			foreach (DataColumn col in SourceRow.Table.Columns)
			{
				// The switch keys on the parsed extended column name, not on the raw ColumnName.
				var sourceParse = new DataColumnParseResult(col.ColumnName);
				switch (sourceParse.ExtDataColumnName)
				{
					case "Artikel Nr":
						if (dictTargetRow.TryGetValue("Artikel Nr", out var colArtNr))
							TargetRow[colArtNr] = SourceRow[col] as string;
						break;
					// A "Nummer" column feeds the same target column as "Artikel Nr".
					case "Nummer":
						if (dictTargetRow.TryGetValue("Artikel Nr", out colArtNr))
							TargetRow[colArtNr] = SourceRow[col] as string;
						break;
					case "Bezeichnung":
						if (dictTargetRow.TryGetValue("Bezeichnung", out var colBez))
							TargetRow[colBez] = SourceRow[col] as string;
						break;
					case "VorgangDetailTyp":
					case "Typ":
						// continue skips to the next source column, so non-Int32 type columns are
						// ignored.
						if (!Object.Equals(col.DataType, typeof(Int32))) continue;
						// Together with the jump at the "ArtikelTyp" case, this picks the mapping
						// by source kind: article rows use the article-type mapping, other rows
						// use the detail-type mapping. The two jump conditions are opposite, so
						// the jumps cannot loop.
						if (isSourceRowArtikel) goto case "ArtikelTyp";
						object oTyp = SourceRow[col];
						if (!(oTyp is Int32))
							continue;

						// Only the listed detail types are copied; any other value leaves the
						// target's Typ unchanged.
						if (dictTargetRow.TryGetValue("Typ", out var colVorgangDetailTyp))
							switch ((TVorgangDetailTyp_FixedChoice.ID)(Int32)oTyp)
							{
								case TVorgangDetailTyp_FixedChoice.ID.Artikel:
								case TVorgangDetailTyp_FixedChoice.ID.Dienstleistung:
								case TVorgangDetailTyp_FixedChoice.ID.SammelArtikel:
								case TVorgangDetailTyp_FixedChoice.ID.FestKombi:
								case TVorgangDetailTyp_FixedChoice.ID.VariKombi:
								case TVorgangDetailTyp_FixedChoice.ID.FreieKombi:
								case TVorgangDetailTyp_FixedChoice.ID.Dienstleistungsset:
								case TVorgangDetailTyp_FixedChoice.ID.Garantie:
								case TVorgangDetailTyp_FixedChoice.ID.ExternerGarantieAnspruch:
								case TVorgangDetailTyp_FixedChoice.ID.InternerGarantieAnspruch:
								case TVorgangDetailTyp_FixedChoice.ID.ZugeordneterGarantieAnspruch:
									TargetRow[colVorgangDetailTyp] = (Int32)((TVorgangDetailTyp_FixedChoice.ID)oTyp);
									break;
							}
						break;
					case "ArtikelTyp":
						if (!Object.Equals(col.DataType, typeof(Int32))) continue;
						if (!isSourceRowArtikel) goto case "VorgangDetailTyp";
						object oTypArt = SourceRow[col];
						if (!(oTypArt is Int32))
							continue;
						if (!dictTargetRow.TryGetValue("Typ", out var colArtikelTyp))
							continue;
						// The existing target type is read so that a service line keeps its type.
						// For example, an existing Typ of Dienstleistung plus an article type of
						// Artikel gives TypNew null, and nothing is written.
						object oExistingTyp = TargetRow[colArtikelTyp];
						TVorgangDetailTyp_FixedChoice.ID? TypNew = null;
						switch ((TArtikelTyp_FixedChoice.ID)(Int32)oTypArt)
						{
							case TArtikelTyp_FixedChoice.ID.Artikel:
							case TArtikelTyp_FixedChoice.ID.MitSeriennummer:
							case TArtikelTyp_FixedChoice.ID.MitChargennummer:
							case TArtikelTyp_FixedChoice.ID.Dienstleistung:
							case TArtikelTyp_FixedChoice.ID.KombiMitFixenPreis:
							case TArtikelTyp_FixedChoice.ID.ArtikelAuswahlKopf:
								TypNew = (object.Equals(oExistingTyp, (Int32)TVorgangDetailTyp_FixedChoice.ID.Dienstleistung) || object.Equals(oExistingTyp, (Int32)TVorgangDetailTyp_FixedChoice.ID.Dienstleistungsset))
									? null as TVorgangDetailTyp_FixedChoice.ID?
									: TVorgangDetailTyp_FixedChoice.ID.Artikel;
								break;
							// Article set heads and fixed-price sets become FestKombi lines.
							case TArtikelTyp_FixedChoice.ID.ArtikelSetKopf:
							case TArtikelTyp_FixedChoice.ID.SetMitFixenPreis:
								TypNew = TVorgangDetailTyp_FixedChoice.ID.FestKombi;
								break;
							default:
								TypNew = null;
								break;
						}
						if (TypNew == null)
							continue;
						TargetRow[colArtikelTyp] = (Int32)TypNew;
						break;
					case "Einheit":
					case "ArtikelEinheit":
						// The unit name comes from the article's unit parent row. When
						// IsBestellung() is true, this happens only if the source row is itself
						// the article row; otherwise the source value is copied.
						if (rowArtikel != null && (!this.IsBestellung() || object.ReferenceEquals(rowArtikel, SourceRow)))
						{
							// The relation name is built from the article table's name, e.g.
							// "TArtikel_TArtikelEinheit_FixedChoice".
							var rowTArtikelEinheit = rowArtikel.GetParentRow(string.Format("{0}_TArtikelEinheit_FixedChoice", rowArtikel.Table.TableName));
							if (rowTArtikelEinheit != null)
							{
								TargetRow[dictTargetRow["Einheit"]] = rowTArtikelEinheit["Bezeichnung"] as string;
								break;
							}
						}
						TargetRow[dictTargetRow["Einheit"]] = SourceRow[col] as string;
						break;
					case "MWSt":
					case "ArtikelMWSt":
						if (rowArtikel != null)
						{
							// The VAT parent is looked up on SourceRow with a relation named after
							// the article table. A null or DBNull Wert is written as DBNull;
							// without a parent row, the source column is copied.
							DataRow rowTArtikelMWSt = SourceRow.GetParentRow(string.Format("{0}_TArtikelMWSt_FixedChoice", rowArtikel.Table.TableName));
							if (rowTArtikelMWSt != null)
							{
								object o = rowTArtikelMWSt["Wert"];
								TargetRow[dictTargetRow["MWSt"]] = (o != null && !(o is DBNull)) ? o : DBNull.Value;
								break;
							}
						}
						TargetRow[dictTargetRow["MWSt"]] = SourceRow[col];

						break;
					case "Artikel":
						object oArt = SourceRow[col];
						// The article id is copied only when it is an Int32; a DBNull source
						// leaves the target as it was.
						if (oArt is Int32)
						{
							TargetRow[dictTargetRow["Artikel"]] = (Int32)oArt;
						}
						if (this.IsBestellung())
						{
							if (rowArtikel != null)
							{
								// An article table whose name contains "OfDetail" selects the
								// matching purchase table.
								DataTable tEPreis = rowArtikel.Table.TableName.Contains("OfDetail") ? SourceRow.Table.DataSet.Tables["TArtikelEinkaufOfDetail"] : SourceRow.Table.DataSet.Tables["TArtikelEinkauf"];
								var dtEPreis = tEPreis.GetMappingDictionary();
								// The article key is inserted into the Select filter text. The
								// first matching purchase row is used.
								var filter = string.Format("[{0}]={1}", dtEPreis["Artikel"].ColumnName, rowArtikel[col.ColumnName]);
								var rows = tEPreis.Select(filter);
								if (rows.Length > 0)
								{
									var DecimalPlace = rowArtikel["_DecimalPlace"];
									if (DecimalPlace is DBNull)
									{
										DecimalPlace = 2;
									}

									// The decimal places default to 2 when DBNull and never go
									// below 2. For example, 4 stays 4, and 0 becomes 2.
									var d = Math.Max(2, Convert.ToInt32(DecimalPlace as IConvertible));
									if (dictTargetRow.TryGetValue("Preis", out var colPreis))
									{
										// If there is no VAT row or VAT value, mwst stays 0, so
										// the gross price is computed with a rate of 0.
										decimal mwst = 0;
										var rowArtikelMWSt = rowArtikel.GetParentRow($"{rowArtikel.Table.TableName}_TArtikelMWSt_FixedChoice");
										if (rowArtikelMWSt != null)
										{
											var colMWstWert = rowArtikelMWSt.Table.FindColumn("Wert");
											if (colMWstWert != null)
											{
												var oMWST = rowArtikelMWSt[colMWstWert];
												if (oMWST is IConvertible && !Convert.IsDBNull(oMWST))
												{
													mwst = Convert.ToDecimal((IConvertible)oMWST);
												}
											}
										}
										var oNetto = rows[0][dtEPreis["Netto"]];
										if (!(oNetto is IConvertible) || Convert.IsDBNull(oNetto))
											oNetto = 0d;
										decimal netto = Convert.ToDecimal((IConvertible)oNetto);
										// In net mode the purchase net price is rounded as it is;
										// otherwise it is first converted to gross using the
										// article's VAT value.
										TargetRow[colPreis] = this.IsNetto ? netto.Round(d) : netto.NettoToBrutto(mwst).Round(d);
										// The purchase row's Nummer is recorded only when the
										// target has a Preis column.
										Sonderartikel = rows[0][dtEPreis["Nummer"]].ToString();
									}
								}
							}
							else
							{
								// Without an article row there is nothing to price from, so all
								// three price columns are cleared.
								if (dictTargetRow.TryGetValue("Preis", out var colPreis))
									TargetRow[colPreis] = DBNull.Value;
								if (dictTargetRow.TryGetValue("Netto Preis", out colPreis))
									TargetRow[colPreis] = DBNull.Value;
								if (dictTargetRow.TryGetValue("Brutto Preis", out colPreis))
									TargetRow[colPreis] = DBNull.Value;
							}
						}
						else if (!hasPreis)
						{
							if (rowArtikel != null)
							{
								// The sales price table name is derived from the article table,
								// e.g. "TArtikelPreisVK".
								DataTable tVKPreis = SourceRow.Table.DataSet.Tables[string.Format("{0}PreisVK", rowArtikel.Table.TableName)];
								var dtVKPreis = tVKPreis.GetMappingDictionary();
								// The filter matches on both the article key and Preisgruppe. For
								// example, article 17 with group 2 selects that pair's rows, and
								// the first row is used.
								var filter = string.Format("[{0}]={1} AND [{2}]={3}", dtVKPreis["Artikel"].ColumnName, rowArtikel[col.ColumnName], dtVKPreis["ArtikelPreisGruppe"].ColumnName, Preisgruppe);
								var rows = tVKPreis.Select(filter);
								if (rows.Length > 0)
								{
									var DecimalPlace = rowArtikel["_DecimalPlace"];
									if (DecimalPlace is DBNull)
									{
										DecimalPlace = 2;
									}

									var d = Math.Max(2, Convert.ToInt32(DecimalPlace as IConvertible));
									if (dictTargetRow.TryGetValue("Preis", out var colPreis))
									{
										// Preis takes the net or the gross value according to
										// IsNetto, while "Netto Preis" and "Brutto Preis" each get
										// their own value. All three use the same rounding.
										var o = this.IsNetto ? rows[0][dtVKPreis["Netto"]] : rows[0][dtVKPreis["Brutto"]];
										if (!(o is IConvertible) || Convert.IsDBNull(o))
											o = 0d;
										decimal a = Convert.ToDecimal((IConvertible)o);
										TargetRow[colPreis] = a.Round(d);
									}
									if (dictTargetRow.TryGetValue("Netto Preis", out colPreis))
									{
										decimal a = Convert.IsDBNull(rows[0][dtVKPreis["Netto"]]) ? 0m : Convert.ToDecimal(rows[0][dtVKPreis["Netto"]] as IConvertible);
										TargetRow[colPreis] = a.Round(d);
									}
									if (dictTargetRow.TryGetValue("Brutto Preis", out colPreis))
									{
										decimal a = Convert.IsDBNull(rows[0][dtVKPreis["Brutto"]]) ? 0m : Convert.ToDecimal(rows[0][dtVKPreis["Brutto"]] as IConvertible);
										TargetRow[colPreis] = a.Round(d);
									}

								}
							}
							else
							{
								if (dictTargetRow.TryGetValue("Preis", out var colPreis))
									TargetRow[colPreis] = DBNull.Value;
								if (dictTargetRow.TryGetValue("Netto Preis", out colPreis))
									TargetRow[colPreis] = DBNull.Value;
								if (dictTargetRow.TryGetValue("Brutto Preis", out colPreis))
									TargetRow[colPreis] = DBNull.Value;

							}
						}
						object o_key = null;
						DataTable tArtBes = null;
						if (rowArtikel != null)
						{
							// The stock table name is derived from the article table, e.g.
							// "TArtikelBestand". Without an article row, TArtikelBestand is keyed
							// by the source's own "Artikel" value.
							tArtBes = SourceRow.Table.DataSet.Tables[string.Format("{0}Bestand", rowArtikel.Table.TableName)];
							o_key = rowArtikel[col.ColumnName];
						}
						else
						{
							tArtBes = SourceRow.Table.DataSet.Tables["TArtikelBestand"];
							o_key = SourceRow[col];
						}
						// The DataTableCollection indexer returns null for a missing table name,
						// so the stock copy is skipped when no stock table exists. It is also
						// skipped when the key is not an Int32.
						if (tArtBes != null && (o_key is Int32))
						{
							var dictTArtBes = tArtBes.GetMappingDictionary();
							var filter = string.Format("[{0}]={1}", dictTArtBes["Artikel"].ColumnName, o_key);
							DataRow[] rowsTABest = tArtBes.Select(filter);
							if (rowsTABest.Length > 0)
							{
								var wdsTArtikelBestand = WorkingDataSet.Tables["TArtikelBestand"];
								if (wdsTArtikelBestand != null)
								{
									// BeginLoadData suspends notifications and constraints while
									// the rows load, and the finally block ends that state even if
									// a load throws.
									wdsTArtikelBestand.BeginLoadData();
									try
									{
										foreach (DataRow rowTABest in rowsTABest)
										{
											// With OverwriteChanges, LoadDataRow updates a row
											// with the same primary key or adds a new one.
											// AcceptChanges then leaves the loaded row marked as
											// unchanged.
											wdsTArtikelBestand.LoadDataRow(rowTABest.ItemArray, LoadOption.OverwriteChanges)
															  .AcceptChanges();
										}
									}
									finally
									{
										wdsTArtikelBestand.EndLoadData();
									}
								}
							}
						}
						break;
					case "Brutto":
						// Brutto is used in gross mode, or for set-detail targets in either mode,
						// but never when IsBestellung() is true.
						if ((this.IsNetto && !isTargetRowSingleSetDetail) || this.IsBestellung())
							continue;
						object oB = SourceRow[col];
						if (oB == null || oB is DBNull)
							continue;

						if (isTargetRowSingleSetDetail)
						{
							// The question is asked at most once while
							// NeedsUserAnswerInsertSetPrices stays false. Any answer other than No
							// counts as yes.
							if (this.NeedsUserAnswerInsertSetPrices)
							{
								this.InsertArtikelSetPrices = !(DialogResult.No == MessageBox.Show(this._OwnerPlugin, string.Format("In den einzufügenden Artikeln der ausgewählten Artikelkombination sind schon Preisinformationen enthalten.{0}{0}Sollen diese Preise übernommen werden?", Environment.NewLine), "Artikel Einfügen", MessageBoxButtons.YesNo, MessageBoxIcon.Question));
								this.NeedsUserAnswerInsertSetPrices = false;
							}
							if (this.InsertArtikelSetPrices)
							{
								// Set-detail targets keep gross and net in separate columns
								// instead of the single Preis column.
								TargetRow[dictTargetRow["Brutto Preis"]] = oB;
							}
						}
						else
						{
							TargetRow[dictTargetRow["Preis"]] = oB;
						}
						// This is set even when the user declined, so the later sales-price lookup
						// is still suppressed.
						hasPreis = true;

						break;
					case "Netto":
						// This mirrors the Brutto case: Netto is used in net mode or for
						// set-detail targets, and never when IsBestellung() is true.
						if ((!this.IsNetto && !isTargetRowSingleSetDetail) || this.IsBestellung())
							continue;
						object oN = SourceRow[col];
						if (oN == null || oN is DBNull)
							continue;

						if (isTargetRowSingleSetDetail)
						{
							if (this.NeedsUserAnswerInsertSetPrices)
							{
								this.InsertArtikelSetPrices = !(DialogResult.No == MessageBox.Show(this._OwnerPlugin, string.Format("In den einzufügenden Artikeln der ausgewählten Artikelkombination sind schon Preisinformationen enthalten.{0}{0}Sollen diese Preise übernommen werden?", Environment.NewLine), "Artikel Einfügen", MessageBoxButtons.YesNo, MessageBoxIcon.Question));
								this.NeedsUserAnswerInsertSetPrices = false;
							}
							if (this.InsertArtikelSetPrices)
							{
								TargetRow[dictTargetRow["Netto Preis"]] = oN;
							}
						}
						else
						{
							TargetRow[dictTargetRow["Preis"]] = oN;
						}
						hasPreis = true;

						break;
					case "Abzug":
						TargetRow[dictTargetRow["Abzug"]] = SourceRow[col];
						break;
					case "Anzahl":
						TargetRow[dictTargetRow["Anzahl"]] = SourceRow[col];
						break;
					case "Sorting":
						// Only a row not yet added to a table takes the source's Sorting; rows
						// already in a table keep their order.
						if (TargetRow.RowState == DataRowState.Detached)
						{
							TargetRow[dictTargetRow["Sorting"]] = SourceRow[col];
						}
						break;
					case "Preis":
					 	// Article-backed rows are priced in the "Artikel" case, so the source's
					 	// Preis is used only when there is no article row.
					 	if (rowArtikel != null)
							continue;
						object oP = SourceRow[col];
						if (oP == null || oP is DBNull)
							continue;
						// Here `mwst` holds the source price and `mwstCalc` holds the source's VAT
						// value. The price is converted to the grid's net or gross mode. If
						// neither VAT column exists, nothing is written, but hasPreis is still
						// set.
						if (this.NettoBruttoTranslateNeeded)
						{
							var mwstCol = SourceRow.Table.FindColumn("MWSt");
							if (mwstCol == null)
								mwstCol = SourceRow.Table.FindColumn("ArtikelMWSt");
							if (mwstCol != null)
							{
								decimal mwst = 0;
								if (oP is IConvertible && !Convert.IsDBNull(oP))
								{
									mwst = Convert.ToDecimal(oP);
								}
								var oColMWSt = SourceRow[mwstCol];
								decimal mwstCalc = 0;
								if (oColMWSt is IConvertible && !Convert.IsDBNull(oColMWSt))
								{
									mwstCalc = Convert.ToDecimal(oColMWSt);
								}
								// This path rounds to the global decimal-place setting rather than
								// the article's _DecimalPlace.
								var decimalPlace = (Int32) this.PersistedGlobalSettings.Settings[GlobalSetting.DecimalPlace];
								TargetRow[dictTargetRow["Preis"]] = this.IsNetto ? mwst.BruttoToNetto(mwstCalc).Round(decimalPlace) : mwst.NettoToBrutto(mwstCalc).Round(decimalPlace);
							}
						}
						else
						{
							TargetRow[dictTargetRow["Preis"]] = oP;
						}
						hasPreis = true;
						break;
					case "BerechnungsGruppe":
					case "Gruppe":
						TargetRow[dictTargetRow["Gruppe"]] = SourceRow[col];
						break;

					case "Position":
						TargetRow[dictTargetRow["Position"]] = SourceRow[col];
						break;
				}

			}
			{
				// After the loop, a missing Typ defaults to StandardVorgangDetailTyp and a missing
				// Gruppe defaults to 1.
				var columnTyp = TargetRow[dictTargetRow["Typ"]];
				if (columnTyp == null || columnTyp is DBNull)
				{
					TargetRow[dictTargetRow["Typ"]] = (Int32)StandardVorgangDetailTyp;
				}
				var columnGruppe = TargetRow[dictTargetRow["Gruppe"]];
				if (columnGruppe == null || columnGruppe is DBNull)
				{
					TargetRow[dictTargetRow["Gruppe"]] = 1;
				}
				// typ keeps this value for the rest of the method, even if Typ is switched to
				// SammelArtikel below.
				var typ = (TVorgangDetailTyp_FixedChoice.ID)(Int32)TargetRow[dictTargetRow["Typ"]];
				switch (typ)
				{
					case TVorgangDetailTyp_FixedChoice.ID.Artikel:
					case TVorgangDetailTyp_FixedChoice.ID.Dienstleistungsset:
						var columnArtikel = TargetRow[dictTargetRow["Artikel"]];
						// A row without an article id but with an article number is resolved by
						// searching that number.
						if (!(columnArtikel is Int32))
						{
							var nr = TargetRow[dictTargetRow["Artikel Nr"]].ToString();
							if (!string.IsNullOrEmpty(nr))
							{
								var ds = this.SearchDataSetDefinition_ArtikelFast.SearchSession.GetDataSet(new EQUAL<string>(new FULLYQUALIFIEDFIELD<string>("TArtikel", "Nummer"), new PARAMETER<string>(nr)));
								var rows = ds.Tables[0].Select();
								// Exactly one match supplies the article id from the first primary
								// key column. Zero or several matches turn the line into a
								// SammelArtikel.
								if (rows.Length == 1)
								{
									TargetRow[dictTargetRow["Artikel"]] = rows[0][rows[0].Table.EnsurePrimaryKey()[0]];
								}
								else
								{
									TargetRow[dictTargetRow["Typ"]] = (Int32)TVorgangDetailTyp_FixedChoice.ID.SammelArtikel;
								}
							}
						}

						break;
					case TVorgangDetailTyp_FixedChoice.ID.FestKombi:
					case TVorgangDetailTyp_FixedChoice.ID.VariKombi:
					case TVorgangDetailTyp_FixedChoice.ID.FreieKombi:
					case TVorgangDetailTyp_FixedChoice.ID.Garantie:
						// For combined and guarantee types, the extra read-only columns for that
						// type are cleared.
						var arColsNeeded = this.DGVArtikel_GetExtraReadOnlyColumns(typ);
						foreach (var sColName in arColsNeeded)
						{
							DataColumn colTarget;
							if (dictTargetRow.TryGetValue(sColName, out colTarget))
							{
								TargetRow[colTarget] = DBNull.Value;
							}
						}
						break;
				}
				// A recorded purchase number prefixes the description on Artikel and
				// Dienstleistung lines. For example, "A-100" and "Schraube" give "A-100:
				// Schraube"; an empty number only turns a DBNull description into an empty string.
				if (Sonderartikel != null)
				{
					switch (typ)
					{
						case TVorgangDetailTyp_FixedChoice.ID.Artikel:
						case TVorgangDetailTyp_FixedChoice.ID.Dienstleistung:
							if (Sonderartikel.Length == 0)
							{
								TargetRow[dictTargetRow["Bezeichnung"]] = TargetRow[dictTargetRow["Bezeichnung"]].ToString();
							}
							else
							{
								TargetRow[dictTargetRow["Bezeichnung"]] = Sonderartikel + ": " + TargetRow[dictTargetRow["Bezeichnung"]].ToString();
							}
							break;
					}
				}


			}
		}
        

    }
}
