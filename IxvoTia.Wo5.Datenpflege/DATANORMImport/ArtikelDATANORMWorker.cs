/*
 * Fills the result data set with article rows during a DATANORM import and turns VAT and unit text
 * into lookup keys. GetRowImportValidator wraps each ArtikelRowCopyJob in an
 * ArtikelRowImportValid, whose IsItemValid replaces VAT and unit values with keys from
 * TArtikelMWSt_FixedChoice and TArtikelEinheit_FixedChoice, adds lookup rows where needed and
 * records success in flags. SetValidateStandardValues then adds the new rows to their tables,
 * links detail rows to the article row and fills defaults from the session, using those flags to
 * choose between imported and session keys.
 */
using System;
using System.Data;
using System.Collections.Generic;
using IxvoTia.GUITools.ImportFramework;
using IxvoTia.OfficeKit.ImportFramework;
using IxvoTia.OfficeKit.Data.Conditions;
using static IxvoTia.OfficeKit.Plugin.DbManager;
using IxvoTia.OfficeKit.Data;
using IxvoTia.OfficeKit.Shared;

namespace IxvoTia.Wo5.Datenpflege.DATANORMImport
{
	internal sealed class ArtikelDATANORMWorker : ImportWorkerForms
	{
		public ArtikelDATANORMWorker(ArtikelDATANORMSession Session) : base(Session) { }
		internal new ArtikelDATANORMSession Session { get { return (ArtikelDATANORMSession)base.Session; } }
		
		/// <summary>
		/// Group assignments go through TArtikelGruppenZuordnung, keyed by ArtikelID and
		/// ArtikelGruppe_FixedChoiceID, with Bezeichnung of TArtikelGruppe_FixedChoice as the
		/// display column; only the session's SelectedGroupIDs are passed on.
		/// </summary>
		protected override OfficeKit.ImportFramework.ImportWorker.GroupHandler GetGroupHandler()
		{ return new ArtikelGroupHandler(Session.FillDataSet, Session.SelectedGroupIDs); }
		private sealed class ArtikelGroupHandler : StdALLEGroupHandler
		{
			public ArtikelGroupHandler(DataSet FillDataSet, int[] SelectedGroupIDs) :
				base(FillDataSet, SelectedGroupIDs, "TArtikelGruppenZuordnung", "ArtikelID", "ArtikelGruppe_FixedChoiceID", "TArtikelGruppe_FixedChoice", "Bezeichnung") { }
		}

		protected override OfficeKit.ImportFramework.ImportWorker.MappingInfosValid GetMappingListValidator()
		{ return ArtikelMappingInfosValid.Create(this); }
		private sealed class ArtikelMappingInfosValid : OfficeKit.ImportFramework.ImportWorker.MappingInfosValid
		{
			/// <summary>
			/// Asks the mapping for its target tables on the session's FillDataSet, then builds the
			/// validator with empty target and source column arrays; its overrides only defer to
			/// the base class.
			/// </summary>
			public static ArtikelMappingInfosValid Create(ArtikelDATANORMWorker Owner)
			{
				Owner.Session.Mapping.GetMappingTargetTables(Owner.Session.FillDataSet);
				List<DataColumn> List_TC = new List<DataColumn>();
				List<DataColumn> List_SC = new List<DataColumn>();
				return new ArtikelMappingInfosValid(List_TC.ToArray(), List_SC.ToArray());
			}
			private ArtikelMappingInfosValid(DataColumn[] Target, DataColumn[] Source) : base(Target, Source)
			{ }

			public override bool IsCollectionValid
			{ get { return base.IsCollectionValid; } }

			public override bool IsItemValid(OfficeKit.ImportFramework.ImportWorker.MappingListItem Item)
			{ return base.IsItemValid(Item); }
		}

		#region im ergebnis dataset mit daten füllen
		#region RowCopyJob
		protected override OfficeKit.ImportFramework.ImportWorker.RowCopyJob CreateRowCopyJob()
		{ return new ArtikelRowCopyJob(); }

		public sealed class ArtikelRowCopyJob : OfficeKit.ImportFramework.ImportWorker.RowCopyJob
		{
			/// <summary>
			/// Each column property finds its column by name in TargetTables[0] on first use and
			/// caches it. The TArtikel case uses these columns on rows of the current table, so
			/// TArtikel has to be the first target table.
			/// </summary>
			public DataColumn TouchDateColumn { get { if(_TouchDateColumn == null) _TouchDateColumn = DataColumnParser.FindColumn("TouchDate", TargetTables[0]); return _TouchDateColumn; } }
			private DataColumn _TouchDateColumn;

			public DataColumn ArtikelTypColumn { get { if(_ArtikelTypColumn == null) _ArtikelTypColumn = DataColumnParser.FindColumn("ArtikelTyp", TargetTables[0]); return _ArtikelTypColumn; } }
			private DataColumn _ArtikelTypColumn;

			public DataColumn NachkommaStellenColumn { get { if(_NachkommaStellenColumn == null) _NachkommaStellenColumn = DataColumnParser.FindColumn("Nachkommastellen", TargetTables[0]); return _NachkommaStellenColumn; } }
			private DataColumn _NachkommaStellenColumn;

			public DataColumn MWStColumn { get { if(_MWStColumn == null) _MWStColumn = DataColumnParser.FindColumn("MWSt", TargetTables[0]); return _MWStColumn; } }
			private DataColumn _MWStColumn;

			public DataColumn EinheitColumn { get { if(_EinheitColumn == null) _EinheitColumn = DataColumnParser.FindColumn("Einheit", TargetTables[0]); return _EinheitColumn; } }
			private DataColumn _EinheitColumn;

			/// <summary>
			/// When set, an empty import value falls back to the lookup row with key 1, if such a
			/// row exists; see GetEinheit and GetMWSt.
			/// </summary>
			public bool UseEmptyEinheit { get; set; }
			public bool UseEmptyMWSt { get; set; }

			public ArtikelRowCopyJob() { }
		}
		#endregion

		/// <summary>
		/// NewTargetRows runs parallel to TargetTables, and index 0 is the master row that detail
		/// rows are linked to.
		/// </summary>
		protected override bool SetValidateStandardValues(OfficeKit.ImportFramework.ImportWorker.RowCopyJob RCJ)
		{
			ArtikelRowCopyJob RCJ_C = (ArtikelRowCopyJob)RCJ;
			DataRow Master_Target = RCJ_C.NewTargetRows[0];

			#region loop target tables
			for(int TT = 0; TT < RCJ.TargetTables.Length; TT++)
			{
				DataTable TargetTable = RCJ_C.TargetTables[TT];
				DataRow newTarget = RCJ_C.NewTargetRows[TT];
				switch(TargetTable.TableName)
				{
					case "TArtikel":
						newTarget[RCJ_C.TouchDateColumn] = RCJ_C.TouchDate;
						// The article type is always overwritten with 1 whatever the import
						// supplied, and the touch date comes from the copy job.
						newTarget[RCJ_C.ArtikelTypColumn] = 1;
						object Nachkommastellen = newTarget[RCJ_C.NachkommaStellenColumn];
						// Only a missing value is replaced, so an imported 0 stays.
						if(Nachkommastellen == null || Nachkommastellen is DBNull)
							newTarget[RCJ_C.NachkommaStellenColumn] = this.Session.Nachkommastellen;
						{
							ArtikelRowImportValid Validator = (ArtikelRowImportValid)RCJ_C.ImportValidator;
							// A flag is true only when IsItemValid turned the value into an int
							// key; otherwise the session's MWSt or Einheit key is written.
							if(!Validator.MWStChecked) newTarget["MWSt_FixedChoiceID"] = this.Session.MWSt;
							if(!Validator.EinheitChecked) newTarget["Einheit_FixedChoiceID"] = this.Session.Einheit;
						}
						TargetTable.Rows.Add(newTarget);
						break;
					case "TArtikelZusaetze":
						// A detail table with no new row is skipped; otherwise the row is added
						// and then linked to the article row.
						if(newTarget == null) continue;
						TargetTable.Rows.Add(newTarget);
						newTarget.SetParentRow(Master_Target);
						{	//"Gewicht" darf nicht null sein.
							object gewicht = newTarget["Gewicht"];
							if(gewicht == null || gewicht is DBNull)
								newTarget["Gewicht"] = 0;
						}
						break;
					case "TArtikelEinkauf":
						if(newTarget == null) continue;
						TargetTable.Rows.Add(newTarget);
						newTarget.SetParentRow(Master_Target);
						break;
					// This case runs for each TArtikelPreisVK entry in TargetTables, so one
					// article can get several sale price rows, each tagged with a group index
					// taken from its position.
					case "TArtikelPreisVK":
						{
							if(newTarget != null)
							{
								//Die Preisgruppenindex wurden in einer vorherigen For-Schleife bereits auf die Anzahl
								//der mappingbaren Tabellen gemappt. "2=1.Preisgruppe; 3=2.preisgruppe usw".
								//Hier wird der Index um 2 verringert (ergibt bei "1" hier -1, ans DB 1=1.Preisgruppe).
								int PreisgruppenIndex = TT - 2; //Da 1.- (Preis)tabelle uns hier nicht betrifft.
								TargetTable.Rows.Add(newTarget);
								newTarget["_ArtikelPreisgruppe_FixedChoiceID"] = PreisgruppenIndex;
								newTarget.SetParentRow(Master_Target);
								//Null-Wert in Prozent ist auch "0"-Wert, da Master passt dieser aber für andere Fälle nicht.
								//"1" wäre im Falls einer Option "einen null Wert gleich als "1" zu interpretieren" unpassend, daher nach 1.Preis.
								if(newTarget["_vprc_Prozentualer Aufschlag"] == null || newTarget["_vprc_Prozentualer Aufschlag"] is DBNull)
									newTarget["_vprc_Prozentualer Aufschlag"] = newTarget.GetParentRow("TArtikelPreisVK_TArtikelPreisgruppe_FixedChoice")["Prozent"];
							}
						}
						break;
					default:
						// Tables without a case are left alone here, and their new rows are not
						// added.
						continue;
				}
			}
			#endregion
			return base.SetValidateStandardValues(RCJ);
		}

		protected override OfficeKit.ImportFramework.ImportWorker.RowImportValid GetRowImportValidator(OfficeKit.ImportFramework.ImportWorker.RowCopyJob RCJ)
		{ return new ArtikelRowImportValid((ArtikelRowCopyJob)RCJ); }

		private sealed class ArtikelRowImportValid : OfficeKit.ImportFramework.ImportWorker.RowImportValid
		{
			ArtikelRowCopyJob RowCopyJob;
			public ArtikelRowImportValid(ArtikelRowCopyJob RCJ) { RowCopyJob = RCJ; }
			public override bool IsCollectionValid
			{ get { return base.IsCollectionValid; } }

			/// <summary>
			/// Only the VAT and unit columns are rewritten: the raw text is replaced with the
			/// lookup key, or null, before the base check sees the item.
			/// </summary>
			public override bool IsItemValid(OfficeKit.ImportFramework.ImportWorker.MappingJob Item)
			{
				if(Item.TargetColumn.Equals(RowCopyJob.MWStColumn))
				{
					Item.Value = GetMWSt(Item.ValueString, RowCopyJob.TargetTables[0].DataSet); if(Item.Value is int) MWStChecked = true;
				}
				else if(Item.TargetColumn.Equals(RowCopyJob.EinheitColumn))
				{ Item.Value = GetEinheit(Item.ValueString, RowCopyJob.TargetTables[0].DataSet); if(Item.Value is int) EinheitChecked = true; }

				return base.IsItemValid(Item);
			}

			public bool MWStChecked { get; set; }
			private DataTable T_MWStFC;
			private DataColumn DC_MWStBezeichnung;
			private DataColumn DC_MWStWert;
			private object GetMWSt(string valString, DataSet Set)
			{
				// The three branches below are tried in order: a number matched by Wert, then text
				// matched by Bezeichnung, then the key-1 fallback. hasimportvalue is taken before
				// trimming, so whitespace-only input counts as imported but reaches only the
				// fallback.
				bool hasimportvalue = !string.IsNullOrEmpty(valString);
				valString = valString == null ? null : valString.Trim();
				double? ValAsDouble = null;
				if(valString != null)
				{
					double dVal;
					// With a percent sign the number is divided by 100, so "19%" becomes 0.19;
					// without one it is used as given. Parsing uses the current culture.
					if(valString.Contains("%"))
					{ if(double.TryParse(valString.Replace("%", "").Trim(), out dVal)) ValAsDouble = dVal / 100.0; }
					else
						if(double.TryParse(valString.Trim(), out dVal)) ValAsDouble = dVal;
				}
				// The lookup table and its columns are cached and looked up again only when a
				// different DataSet instance is passed.
				if(T_MWStFC == null || !object.ReferenceEquals(T_MWStFC.DataSet, Set))
				{
					T_MWStFC = Set.Tables["TArtikelMWSt_FixedChoice"];
					DC_MWStBezeichnung = DataColumnParser.FindColumn("Bezeichnung", T_MWStFC);
					DC_MWStWert = DataColumnParser.FindColumn("Wert", T_MWStFC);
				}
				if(ValAsDouble != null)
				{
					// Invariant formatting writes 0.19 with a dot in the filter expression
					// whatever the current culture is.
					string FC_Filter_Wert = string.Format("[{0}]={1}", DC_MWStWert.ColumnName, ValAsDouble.Value.ToString((System.Globalization.CultureInfo.InvariantCulture.NumberFormat)));
					DataRow[] FoundFC = T_MWStFC.Select(FC_Filter_Wert);
					if(FoundFC.Length > 0)
						return (int)FoundFC[0][T_MWStFC.EnsurePrimaryKey()[0]];
					// An unknown rate gets a new lookup row, for example Wert 0.19 with
					// Bezeichnung "19%" from the 0.##% format. The key is read after Rows.Add, so
					// the key column must receive its value on add for the int cast to succeed.
					DataRow CreateRow = T_MWStFC.NewRow();
					T_MWStFC.Rows.Add(CreateRow);
					CreateRow[DC_MWStWert.ColumnName] = ValAsDouble.Value;
					CreateRow["Geloescht"] = false;
					CreateRow[DC_MWStBezeichnung.ColumnName] = ValAsDouble.Value.ToString("0.##%");
					return (int)CreateRow[T_MWStFC.EnsurePrimaryKey()[0]];
				}
				else if(!string.IsNullOrEmpty(valString))
				{
					// Non-numeric text is cut to the column's MaxLength, trailing blanks are
					// removed and quotes are doubled for the Select filter; unmatched text adds no
					// row and ends with null.
					string Bez = valString.Length > DC_MWStBezeichnung.MaxLength ? valString.Substring(0, DC_MWStBezeichnung.MaxLength).TrimEnd() : valString;
					DataRow[] fcrows = T_MWStFC.Select(string.Format("[{0}]='{1}'", DC_MWStBezeichnung.ColumnName, Bez.Replace("'", "''")));
					if(fcrows.Length > 0)
						return (int)fcrows[0][T_MWStFC.EnsurePrimaryKey()[0]];
				}
				else if(hasimportvalue || (valString != null && RowCopyJob.UseEmptyMWSt))
				{
					// Find needs the primary key set first. This path is taken for whitespace-only
					// input, or for an empty string when UseEmptyMWSt is on, but never for null.
					T_MWStFC.EnsurePrimaryKey();
					if(T_MWStFC.Rows.Find(1) != null) return 1;
				}
				return null;
			}

			public bool EinheitChecked { get; set; }
			private DataTable T_EinheitFC;
			private DataColumn DC_EinheitBezeichnung;
			/// <summary>
			/// Unit text is trimmed, shortened and matched by Bezeichnung as for VAT text, but an
			/// unmatched unit gets a new lookup row holding the shortened text.
			/// </summary>
			private object GetEinheit(string valString, DataSet Set)
			{
				bool hasimportvalue = !string.IsNullOrEmpty(valString);
				if(T_EinheitFC == null || !object.ReferenceEquals(T_EinheitFC.DataSet, Set))
				{
					T_EinheitFC = Set.Tables["TArtikelEinheit_FixedChoice"];
					DC_EinheitBezeichnung = DataColumnParser.FindColumn("Bezeichnung", T_EinheitFC);
				}

				valString = valString == null ? null : valString.Trim();
				if(!string.IsNullOrEmpty(valString))
				{
					string Bez = valString.Length > DC_EinheitBezeichnung.MaxLength ? valString.Substring(0, DC_EinheitBezeichnung.MaxLength).TrimEnd() : valString;
					DataRow[] fcrows = T_EinheitFC.Select(string.Format("[{0}]='{1}'", DC_EinheitBezeichnung, Bez.Replace("'", "''")));
					if(fcrows.Length > 0)
						return (int)fcrows[0][T_EinheitFC.EnsurePrimaryKey()[0]];
					else
					{
						DataRow CreateRow = T_EinheitFC.NewRow();
						T_EinheitFC.Rows.Add(CreateRow);
						CreateRow[DC_EinheitBezeichnung] = Bez;
						CreateRow["Geloescht"] = false;
						return (int)CreateRow[T_EinheitFC.EnsurePrimaryKey()[0]];
					}
				}
				else if(hasimportvalue || (valString != null && RowCopyJob.UseEmptyEinheit))
				{
					// This is the same key-1 fallback as for VAT, switched by UseEmptyEinheit.
					T_EinheitFC.EnsurePrimaryKey();
					if(T_EinheitFC.Rows.Find(1) != null) return 1;
				}
				return null;
			}
		}

		#endregion

		#region Datenbankschicht
		/// <summary>
		/// Both sync overrides only pass through to the base implementation.
		/// </summary>
		protected override bool HandleSync(IDbAccessHelpers Db, OfficeKit.ImportFramework.ImportWorker.RowCopyJob RCJ, System.Collections.Generic.Dictionary<DataRow, object> ListForSimpleSync)
		{
			return base.HandleSync(Db, RCJ, ListForSimpleSync);
		}

		protected override bool HandleAmbigousSync(IDbAccessHelpers Db, OfficeKit.ImportFramework.ImportWorker.RowCopyJob RCJ, System.Collections.Generic.Dictionary<DataRow, object[]> ListForMultiSync)
		{
			return base.HandleAmbigousSync(Db, RCJ, ListForMultiSync);
		}
		#endregion
	}
}
