/*
 * Builds and maintains two linked in-memory tables: one lists the import file's source columns,
 * the other the allowed target columns, and each source row points to the target it feeds. A text
 * mapping file is parsed into MappingInfo records, written into the mapping table, and turned back
 * into text by ExportCurrentMappingDefs. GetMappingInfo then decodes each mapped row into source
 * and target DataColumns for the import worker. Target IDs pack a table index and a column ordinal
 * into one integer. Subclasses supply the target tables through GetMappingTargetTableInfos.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

using IxvoTia.OfficeKit.DataBase.DataTableTyping;
using IxvoTia.OfficeKit.Data;
using IxvoTia.OfficeKit.Data.Conditions;
using IxvoTia.OfficeKit.Data.Conditions.Objects;
using IxvoTia.OfficeKit.Data.Conditions.Compare;
using IxvoTia.OfficeKit.Data.Conditions.Logic;
using IxvoTia.OfficeKit.Shared;
using IxvoTia.OfficeKit.Plugin;
using System.ComponentModel;

namespace IxvoTia.OfficeKit.ImportFramework
{
	public class ImportMapping
	{
		public const string TableName_Mapping = "TMapping";   
		// columns
		public const string ColumnName_SourceID = "MappingID";
		public const string ColumnName_SourceName = "ImportFeld";
		public const string ColumnName_TargetID = "_vw_ZielFeld_FixedChoiceID";
		public const string ColumnName_RegEx = "_iw_RegEx";
		public const string ColumnName_HasRegEx = "_v_Spezial";
		public const string ColumnName_Use4Sync = "_vw_(*)";
		
		public const string TableName_MappingTargets = "TZielFeld_FixedChoice";
		public const string ColumnName_TargetsID = "ZielFeld_FixedChoiceID";
		public const string ColumnName_TargetsName = "_BEZ";
		public const string ColumnName_UsedAtID = "ImportFeldIndex";
		public const string ColumnName_TableName = "TableName";
		public const string ColumnName_DetailIdentity = "DetailKenn";
		public const string ColumnName_Disp = "Bezeichnung";
		
		public const string RelationName_Mapping2Targets = "TMapping_TZielFeld_FixedChoice";

		private sealed class MappingsAddedDictionary : Dictionary<int, DataRow> { }
		/// <summary>
		/// First line that a mapping file must have. The loader compares it with the upper-cased,
		/// trimmed first line, so only an upper-case header without outer spaces can match; the
		/// export writes it out unchanged.
		/// </summary>
		private readonly string FILEHEADER;

		/// <summary>
		/// Cache for GetMappingTargetTables. It is filled on first use and never reset.
		/// </summary>
		private DataTable[] _TargetTables;

		/// <summary>
		/// Owner is still null while the virtual CreateMappingInfrastructure runs, so overrides of
		/// it must not read Owner.
		/// </summary>
		public ImportMapping(ImportSession Owner, string FILEHEADER)
		{
			this.FILEHEADER = FILEHEADER;
			this.CreateMappingInfrastructure();
			this.Owner = Owner;    
		}
		public ImportSession Owner { get; private set; }
		#region Mapping Infrastructure

		#region creating infrastructure
		/// <summary>
		/// Creates the empty schema only; FillMappingTargets and FillMappingSources add the rows
		/// later.
		/// </summary>
		protected virtual void CreateMappingInfrastructure()
		{
			this.MappingSet = new DataSet();

			// ImportMapping
			this.MappingTable = new DataTable(TableName_Mapping);

			this.MappingSourceIDCol = this.MappingTable.Columns.Add(ColumnName_SourceID, typeof(int));
			this.MappingSourceNameCol = this.MappingTable.Columns.Add(ColumnName_SourceName, typeof(string));
			this.MappingTargetIDCol = new DataColumn(ColumnName_TargetID, typeof(int));
			// -1 is the ID of the "nicht zugeordnet" placeholder row in MappingTargets, so new
			// source rows start unassigned.
			this.MappingTargetIDCol.DefaultValue = -1;
			this.MappingTable.Columns.Add(this.MappingTargetIDCol);

			this.MappingRegEx = this.MappingTable.Columns.Add(ColumnName_RegEx, typeof(string));
			// Computed column that shows 'X' whenever a regex is set; it cannot be written, which
			// is why the Rows.Add calls pass null for it.
			this.MappingHasRegEx = this.MappingTable.Columns.Add(ColumnName_HasRegEx, typeof(string), "IIF(NOT([" + ColumnName_RegEx + "] IS NULL),'X','')");
			this.MappingUse4Sync = this.MappingTable.Columns.Add(ColumnName_Use4Sync, typeof(bool));
			this.MappingUse4Sync.DefaultValue = false;
			this.MappingUse4Sync.AllowDBNull = false;

			this.MappingSet.Tables.Add(this.MappingTable);

			// Verfügbare Mappingziele

			this.MappingTargets = new DataTable(TableName_MappingTargets);

			this.MappingTargetsIDCol = this.MappingTargets.Columns.Add(ColumnName_TargetsID, typeof(int));
			this.MappingTargetsNameCol = this.MappingTargets.Columns.Add(ColumnName_TargetsName, typeof(string));
			this.BenutztBeiIDCol = this.MappingTargets.Columns.Add(ColumnName_UsedAtID, typeof(int));
			this.MappingTargetTableName = this.MappingTargets.Columns.Add(ColumnName_TableName, typeof(string));
			this.MappingTargetDetailKennung = this.MappingTargets.Columns.Add(ColumnName_DetailIdentity, typeof(int));
			this.MappingTargetDisp = this.MappingTargets.Columns.Add(ColumnName_Disp, typeof(string));

			this.MappingSet.Tables.Add(this.MappingTargets);
			// RelationSpalten für die MappingZiele müssen für die Foreign Keys PK sein,
			// da das der DB-Template typisierte Kram so voraussetzt.
			// Bei anderen Tabllennamen, muss sich auch der Import weiterentwickelt werden
			// -> CreateMappingInfrastructure ist deswegen virtuell
			DbManager.EnsurePrimaryKey(this.MappingTable);
			// The relation also adds a foreign-key constraint, so every non-null target ID in
			// MappingTable must already exist in MappingTargets. This is why the -1 placeholder
			// target has to be added before any source row gets the default -1.
			this.MappingTable.ParentRelations.Add(
				RelationName_Mapping2Targets,
				DbManager.EnsurePrimaryKey(this.MappingTargets)[0],
				this.MappingTargetIDCol);
		}
		#endregion

		#region filling infrastructure

		/// <summary>
		/// Replaces the mapping table's contents with the parsed mapping file. Import columns that
		/// the file does not mention and that pass the predicate are then added as unassigned rows.
		/// </summary>
		internal protected void FillMappingTable(string[] MappingDefs, DataSet ImportSource, System.Predicate<DataColumn> UseImportColumn4Mapping)
		{
			var ImportTable = ImportSource.Tables[0];
			// Mapping auf das aktuelle Importschema und Quell-Dataset anpassen:
			// _ImportMapping_SourceIndex: ist Abgleich über ImportMapping_SourceName wichtig:
			// - zum Einlesen spezieller Mapping-Alternativen (zB bei Exporten von ACCESS oder Web)
			// - zum ergänzen fehlender Quell-Spalten (lt OT-Import-Schema und ImportMapping_SourceName)
			var MIs = MappingInfo.LoadImportMapping(MappingDefs, ImportTable, FILEHEADER, e => OnLoadImportMappingError(e));
			// A null result means lines failed to parse and no handler chose to keep the remaining
			// lines.
			if (MIs == null) throw new FormatException("Falsches Format beim laden der Zuordung: Fehlerhafte Zeilen!");

			// >> MappingTable
			// Folgende Quellspalten:
			var AlreadyAdded = FillMappingTable(MIs);

			// >> MappingTable_Sources
			// Alle Quellspalten, welche in Mapping nicht importiert/aktualiesiert werden
			FillMappingSources(ImportSource, a => UseImportColumn4Mapping(a) && (!AlreadyAdded.ContainsKey(a.Ordinal)));
		}
		/// <summary>
		/// The event args start with Cancel = true, so with no subscriber, or one that leaves
		/// Cancel set, this returns false and the whole load fails. A handler must clear Cancel to
		/// accept the file without its faulty lines.
		/// </summary>
		private bool OnLoadImportMappingError(string Errors)
		{
			var ee = new LoadImportMappingExceptionsEventArgs(Errors);
			if (this.ExceptionsOccurred_LoadImportMapping != null) { this.ExceptionsOccurred_LoadImportMapping(this, ee); }
			return !ee.Cancel;
		}
		/// <summary>
		/// Clears MappingTable and adds one row per parsed line. It returns the source IDs it used,
		/// keyed by ID, so the caller can skip those columns when it adds the unmapped ones.
		/// </summary>
		private MappingsAddedDictionary FillMappingTable(MappingInfo[] MIs)
		{
			var AlreadyAdded = new MappingsAddedDictionary();

			// ...und als Ziel in die Mappingtabelle eintragen, wenn angegeben
			this.MappingTable.Clear();
			var TargetIDStore = MappingTargets.Columns[ColumnName_TargetsID];

			foreach (var mi in MIs)
			{
				// Finds the target by its display text (the prefix + name + postfix built in
				// FillMappingTargets). Single quotes are doubled for the filter syntax.
				var drargs = MappingTargets.Select("[" + ColumnName_Disp + "]='" + (mi.TargetName ?? string.Empty).Replace("'", "''") + @"'");

				// TargetID stays null when no display text matches or the ID cell is not an int.
				int? TargetID = (drargs.Length > 0 && drargs[0][TargetIDStore] is int) ? (int?)drargs[0][TargetIDStore] : null;

				// MappingsAdded_INDEX: es sind max. 256 unabhängige Zielfelder pro Tabelle, daher ist ein 
				// Index mit fester Verschiebung möglich (als Quellspalten stehen alle Spalten - nummeriert
				// entsprechend des Header - zur Verfügung)
				var MappingsAdded_INDEX = mi.SourceIndex;
				// One source column can be mapped to several targets, so repeated uses of the same
				// ordinal are moved up in steps of 256. For example, ordinal 3 used twice gives
				// IDs 3 and 259, and GetMappingInfo recovers 3 from both with & 255.
				while (AlreadyAdded.ContainsKey(MappingsAdded_INDEX))
					MappingsAdded_INDEX += 8 << 5;

				// The null in fifth place is for the computed regex-flag column.
				AlreadyAdded[MappingsAdded_INDEX] = MappingTable.Rows.Add(
					MappingsAdded_INDEX, mi.SourceName, TargetID, mi.RegEx, null, mi.Use4Sync);
			}

			return AlreadyAdded;
		}

		internal string[] ExportCurrentMappingDefs()
		{
			List<string> res = new List<string>();
			res.Add(FILEHEADER);

			// Row 0 of MappingTargets is the placeholder, so row 1 is the first real target, and
			// its table name is used as the main table.
			res.Add(string.Format(" -- Erzeugt {0} -- Mapping zu Haupttabelle [{1}] --",
				DateTime.Now,
				MappingTargets.Rows[1][MappingTargetTableName]));

			res.Add(string.Empty);
			res.Add("# Mögliche Grammatik: Quellnamen entstammen der Import-Datei, Zielnamen sind von WOP5 vorgegeben, DetailNum kann leer sein");
			res.Add("# \"<Quelle>\"");
			res.Add("# \"<Quelle>\" -> \"<Ziel>\":\"<DetailNum>\"");
			res.Add("# \"<Quelle>\" -> \"<Ziel>\":\"<DetailNum>\" mit Regex \"<http://msdn.microsoft.com/de-de/library/hs600312(VS.80).aspx>\"");
			res.Add("# Lines beginning with '*' are used for Synchronization");
			res.Add(string.Empty);

			// Both tables exist only after CreateMappingInfrastructure has run.
			if (MappingSet != null && MappingSet.Tables.Count == 2)
			{

				// Mapping-Zeilen auslesen

				var Mapping2Export = MappingTable.Select();

				foreach (var mrow in Mapping2Export)
				{
					var MappingSource = mrow[MappingSourceNameCol].ToString();

					// Relies on the relation to find the target row; rows that still hold the -1
					// placeholder are left out of the file.
					var MappingTargetRow = mrow.GetParentRow(RelationName_Mapping2Targets);

					// Nur wenn Ziel als MappingTarget vorgesehen
					if (!MappingTargetRow[MappingTargetsIDCol].Equals(-1))
					{
						var MappingTarget = MappingTargetRow[MappingTargetDisp].ToString();
						var MappingRegEx = mrow[this.MappingRegEx] is string ? " mit Regex \"" + mrow[this.MappingRegEx] + "\"" : string.Empty;
						// A single space stands in for a missing detail number. The loader's quote
						// regex matches it as a value that int.TryParse rejects, so on reload the
						// line falls back to no detail number.
						var MappingDetail = MappingTargetRow[MappingTargetDetailKennung] is int ? MappingTargetRow[MappingTargetDetailKennung].ToString() : " ";
						var MappingUse4Sync = mrow[this.MappingUse4Sync].Equals(true) ? "*" : string.Empty;

						var export = string.Format("{3}\"{0}\"\t->\t\"{1}\":\"{4}\"{2}", MappingSource, MappingTarget, MappingRegEx, MappingUse4Sync, MappingDetail);
						res.Add(export);
					}
				}
			}
			return res.ToArray();
		}

		/// <summary>
		/// Mappingtabelle zusammenstellen/löschen/aktualisieren
		///  - aktives Ziel-Subset der Tabellen des FillDataSet als Combobox-fähige Tabelle MappingTargets zusammenstellen
		///  - Tabellenzeilen von MappingTable erstellen für jede Spalte des ImportDataSet, auszuschließende Spalten (bei Bedarf) löschen.
		/// </summary>
		/// <param name="FillDataSet"></param>
		/// <param name="ImportDataSet"></param>
		/// <param name="UseImportColumn4Mapping"></param>
		internal void FillMappingInfrastructure(DataSet FillDataSet, DataSet ImportDataSet, System.Predicate<DataColumn> UseImportColumn4Mapping)
		{
			// Targets must be filled first: the foreign-key constraint rejects source rows whose
			// default -1 target does not exist yet.
			FillMappingTargets(FillDataSet);

			FillMappingSources(ImportDataSet, UseImportColumn4Mapping);
		}
		/// <summary>
		/// Row 0 is the placeholder with ID -1. Every other row gets ID (table index &lt;&lt; 8) +
		/// column ordinal; for example, ordinal 5 in table 2 gives 517. Only grid-visible, non-key
		/// columns flagged flag_Allowed4Mapping are offered.
		/// </summary>
		protected virtual void FillMappingTargets(DataSet FillDataSet)
		{
			// erste Zeile: skipped OR ignored OR Nix OR Keine Ahnung! :
			MappingTargets.Rows.Add(-1, " nicht zugeordnet", null, null, null, " nicht zugeordnet");

			// The base GetMappingTargetTableInfos returns null, so this loop needs a subclass that
			// overrides it.
			var _mtis = GetMappingTargetTableInfos(FillDataSet);
			for (int TableIndex = 0; TableIndex < _mtis.Length; TableIndex++) // dead last is 255
			{
				int basevalue = TableIndex << 8;
				var mti = _mtis[TableIndex];
				var tt = mti.TargetTable;

				// Primary-key columns are left out of the targets.
				DataColumn pkCol = DbManager.EnsurePrimaryKey(tt)[0];
				foreach (DataColumn dataCol in tt.Columns)
				{
					var _col = new DataColumnParser.DataColumnParseResult(dataCol.ColumnName);
					if (_col.IsGridVisible && !ReferenceEquals(pkCol, dataCol))
						if ((mti.ColumnProperties[dataCol.Ordinal] & MappingColumnProps.flag_Allowed4Mapping) == MappingColumnProps.flag_Allowed4Mapping)
							MappingTargets.Rows.Add(
								// >> MappingTargets
								// eindeutiger Index: Column-Index pro Tabelle ist max. 8bittig (256) da werden SQL-Spaltenn wahrscheinlich die Grenze sein.
								basevalue + dataCol.Ordinal,
								// >> MappingTable
								_col.ExtDataColumnName,
								null,
								// >>MappingTargets
								dataCol.Table.TableName,
								mti.ExtraIDValue,
								mti.MappingPrefix + _col.ExtDataColumnName + mti.MappingPostfix
							);
				}
			}
		}
		/// <summary>
		/// Uses the column ordinal as the source ID and leaves the target at its default -1.
		/// </summary>
		protected virtual void FillMappingSources(DataSet ImportDataSet, System.Predicate<DataColumn> UseImportColumn4Mapping)
		{
			foreach (DataColumn dataCol in ImportDataSet.Tables[0].Columns)
				if (UseImportColumn4Mapping(dataCol))
					this.MappingTable.Rows.Add(dataCol.Ordinal, dataCol.ColumnName);
		}
		#endregion

		#region access to infrastructure

		/// <summary>
		/// Holds MappingTable and MappingTargets, linked by RelationName_Mapping2Targets.
		/// </summary>
		public DataSet MappingSet { get; protected set; }

		public DataTable MappingTargets { get; protected set; }

		public DataTable MappingTable { get; protected set; }
		public DataColumn MappingSourceIDCol { get; protected set; }
		public DataColumn MappingSourceNameCol { get; protected set; }
		public DataColumn MappingTargetIDCol { get; protected set; }
		public DataColumn MappingRegEx { get; protected set; }
		public DataColumn MappingHasRegEx { get; protected set; }
		public DataColumn MappingUse4Sync { get; protected set; }

		public DataColumn MappingTargetsIDCol { get; protected set; }
		public DataColumn MappingTargetsNameCol { get; protected set; }
		public DataColumn BenutztBeiIDCol { get; protected set; }
		public DataColumn MappingTargetTableName { get; protected set; }
		public DataColumn MappingTargetDetailKennung { get; protected set; }
		public DataColumn MappingTargetDisp { get; protected set; }
		#endregion

		// einzige Abhängigkeit des Import-Moduls von der Tabellenzuordnung
		public DataTable[] GetMappingTargetTables(DataSet FillDataSet)
		{
			// The table cache is built from one FillDataSet, so any other instance is rejected.
			if (!ReferenceEquals(Owner.FillDataSet, FillDataSet)) { throw new ArgumentException("FillDataSet must be the same object as the FillDataSet in the current ImportSession!"); }

			// A null info array from the base class gives an empty, cached array.
			if (this._TargetTables == null)
			{
				var TargetTables = new List<DataTable>();
				var mtis = GetMappingTargetTableInfos(FillDataSet);
				if (mtis != null)
				{
					foreach (TargetTableInfo tti in mtis)
						TargetTables.Add(tti.TargetTable);
				}
				this._TargetTables = TargetTables.ToArray();
			}
			return this._TargetTables;
		}
		/// <summary>
		/// Hook for subclasses. The array index is the table index used in the high bits of target
		/// IDs, and index 0 is treated as the main table elsewhere.
		/// </summary>
		protected virtual TargetTableInfo[] GetMappingTargetTableInfos(DataSet FillDataSet)
		{
			return null; // descendants override !
		}

		/// <summary>
		/// Uses the table's DataAccess when it has one. Otherwise it returns the row itself when
		/// RelatedTable is the row's own table, and null in all other cases.
		/// </summary>
		public virtual DataRow[] TargetRow_GetRelatedRows(DataSet FillDataSet, DataRow TargetRow, DataTable RelatedTable, int TargetTableIndex)
		{
			var tti = GetMappingTargetTableInfos(FillDataSet)[TargetTableIndex];
			if (tti.DataAccess != null)
				return tti.DataAccess.GetRows4MainRow(TargetRow);
			if (ReferenceEquals(TargetRow.Table, RelatedTable)) { return new[] { TargetRow }; }
			return null;
		}

		// Einleseprozess: Mapping auslesen, wird von Worker aufgerufen
		internal bool GetMappingInfo
			(
				DataTable SourceTable,
				DataTable[] TargetTables,
				ImportWorker.CollectionValidTest<ImportWorker.MappingListItem> Validater,
				out ImportWorker.MappingList Mapping,
				out List<DataColumn>[] Columns4Sync
			)
		{
			// Decodes every assigned mapping row into a MappingListItem. It also collects, per
			// target table index, the target columns marked for sync. It returns false when
			// nothing is mapped, when any row throws, or when validation fails.
			Mapping = new ImportWorker.MappingList();

			// Skips rows still pointing at the -1 placeholder. The check below also catches other
			// negative IDs.
			var TargetRows = MappingTable.Select(ColumnName_TargetID + "<>(-1)", null, DataViewRowState.CurrentRows);

			if (TargetRows.Length == 0)
			{
				Columns4Sync = null;
				Mapping = null;
				return false;
			}

			DataColumn SourceIDCol = MappingSourceIDCol;
			DataColumn TargetIDCol = MappingTargetIDCol;
			DataColumn DetailNoCol = MappingTargetDetailKennung;
			DataColumn Use4SyncRowCol = MappingUse4Sync;

			// Validierung
			var ret = true;

			Columns4Sync = new List<DataColumn>[TargetTables.Length];
			for (var i = 0; i < Columns4Sync.Length; i++)
				Columns4Sync[i] = new List<DataColumn>();

			foreach (DataRow TargetRow in TargetRows)
			{
				try
				{
					var IDValue = (int)TargetRow[TargetIDCol];
					if (IDValue < 0) continue;

					// Drops the 256-step offset added for duplicate sources; for example, 259 &
					// 255 gives ordinal 3.
					var SourceIdent = (int)TargetRow[SourceIDCol] & ((8 << 5) - 1);
					var TableIdent = IDValue & 255;
					// Splits the packed target ID: 517 gives table index 2 and column ordinal 5.
					var TargetTableIndex = IDValue >> 8;

					var SourceColumn = SourceTable.Columns[SourceIdent];
					var TargetTable = TargetTables[TargetTableIndex];

					// Vorgesehene Detail-Kennung zur Spalte
					var _DetailKennung = TargetRow.GetParentRow(RelationName_Mapping2Targets);
					// Detail number comes from the target row, not the mapping line; it stays null
					// when there is no parent row or the cell is not an int.
					int? DetailKennung = (_DetailKennung == null)
						? (int?)null
						: (_DetailKennung[DetailNoCol] is int
							? (int?)_DetailKennung[DetailNoCol]
							: (int?)null);

					// Bei true wird die Zeile in der Synchro mit verwendet
					bool Use4Sync = (bool)TargetRow[Use4SyncRowCol];

					// Mapping-Item
					var TargetColumn = TargetTable.Columns[TableIdent];
					// Columns4Sync has one list per entry in TargetTables, indexed the same way as
					// the decoded table index.
					if (Use4Sync)
						Columns4Sync[TargetTableIndex].Add(TargetColumn);

					var regex = TargetRow[ColumnName_RegEx] as string;

					// add mappinItem, HINT: Mappingtable.Add() not possible for Columns()
					var MI = new ImportWorker.MappingListItem(
					 SourceColumn,
					 TargetColumn,
					 new ImportWorker.ExtraMappingInfo(TargetTableIndex, DetailKennung, (regex == null) ? null : new Regex(regex))
					 );
					Mapping.Add(MI);

					// Collection Is Valid ?
					ret &= Validater.IsItemValid(MI);
				}
				catch (Exception ex)
				{
					// An invalid regex, an out-of-range index or a bad cast ends up here. Items
					// added so far stay in Mapping, but the result is false.
					HandleGetMappingInfoException(TargetRow, ex);
					return false;
				}
			}
			// Non-short-circuit & so every item has already been checked and the collection check
			// is still combined in.
			return ret & Validater.IsCollectionValid;
		}

		protected virtual void HandleGetMappingInfoException(DataRow MappingRow, Exception ex)
		{
			if (this.ExceptionOccurred_GetMappingInfo != null) { this.ExceptionOccurred_GetMappingInfo(this, new GetMappingInfoExceptionEventArgs(MappingRow, ex)); }
		}

		/// <summary>
		/// Builds and runs a SELECT that returns the main table's primary-key values for records
		/// whose sync fields match the given values. Each target table that is used is joined in
		/// with a parenthesised JOIN. Returns null when no sync tables are given.
		/// </summary>
		public virtual object[] FindAllExisting(IDbAccessHelpers Db, int[] Used2TargetTable, DataTable[] UsedSyncTables, string[][] UsedDbFields, object[][] UsedVals)
		{
			if (UsedSyncTables == null || UsedSyncTables.Length == 0) return null;
			var mts = GetMappingTargetTableInfos(UsedSyncTables[0].DataSet);

			AnyTable AT = (AnyTable)Activator.CreateInstance(AnyTable.CreateTypedTable(mts[0].TargetTable.Namespace));
			DataBaseTypes dbType = Db.GetDbType();
			StringBuilder SelectFullyQualifiedPrimaryKey = new StringBuilder();

			SelectFullyQualifiedPrimaryKey.Append(@"SELECT ").Append(AT.FullyQualifiedPrimaryKey).Append(" FROM ");
			List<TargetTableInfo> JOIN_target_TargetInfos = new List<TargetTableInfo>();
			// Counts entries that point to the main table (index 0); those need no JOIN.
			int Thats_a_little_bit_confusing = 0;
			foreach (var usedT2T in Used2TargetTable)
			{
				// One opening parenthesis per joined table, closed after each JOIN clause.
				if (usedT2T != 0) { JOIN_target_TargetInfos.Add(mts[usedT2T]); SelectFullyQualifiedPrimaryKey.Append("("); }
				else { Thats_a_little_bit_confusing++; }
			}
			SelectFullyQualifiedPrimaryKey.Append(AT.Name);

			// where-
			var SelectWhere = new List<SqlConditionObject<bool>>();
			// When no entry is the main table, the main table's extra sync conditions still have
			// to be added once.
			if (Thats_a_little_bit_confusing == 0) { SpecialWhereForSync(mts[0], SelectWhere); }

			// The JOIN offset i - count lines up only when a single 0 entry, if any, comes first.
			// For {0, 2, 3}: count 1, i = 1 joins mts[2], i = 2 joins mts[3]. For {2, 3}: count 0,
			// i = 0 joins mts[2].
			for (var i = 0; i < Used2TargetTable.Length; i++)
			{
				if (i > 0 || Thats_a_little_bit_confusing == 0)
				{
					//  (target-table)
					JOIN_target_TargetInfos[i - Thats_a_little_bit_confusing].DataAccess.GetSQLJOIN2MainRow(dbType, SelectFullyQualifiedPrimaryKey).Append(")");
				}
				//  WHERE ( myFld=myVal OR myFld IS NULL )
				var dbRecordFields = UsedDbFields[i];
				var dbRecordVals = UsedVals[i];
				for (var j = 0; j < dbRecordFields.Length; j++)
				{
					// A null value array treats every field as NULL, giving IS NULL tests.
					var val = dbRecordVals != null ? dbRecordVals[j] : null;
					var fld = dbRecordFields[j];
					// **************************************************************************************************
					// fld != IDFIELD && val != NULL (tabellenspezifischer SYNC ID - bei mehreren Spalten)
					// **************************************************************************************************
					if (val == null)
						SelectWhere.Add(new ISNULL<object>(new FULLYQUALIFIEDFIELD<object>(fld)));
					else if (val is string)
						SelectWhere.Add(new EQUAL<string>(new FULLYQUALIFIEDFIELD<string>(fld), new PARAMETER<string>((string)val)));
					else if (val is int)
						SelectWhere.Add(new EQUAL<int>(new FULLYQUALIFIEDFIELD<int>(fld), new LITERAL<int>((int)val)));
					else
						SelectWhere.Add(new EQUAL<object>(new FULLYQUALIFIEDFIELD<object>(fld), new PARAMETER<object>(val)));
				}
				// Lets subclasses add conditions for each table used.
				SpecialWhereForSync(mts[Used2TargetTable[i]], SelectWhere);
			}

			// Statement rendern und Ausfuehren
			List<object> SelectWhereValues = new List<object>();
			// RenderSqlCondition appends the combined WHERE text and fills SelectWhereValues with
			// the parameter values, in the order the SQL expects.
			DbAccessHelpers.RenderSqlCondition
				(
				dbType,
				SelectFullyQualifiedPrimaryKey.Append(" WHERE "),
				new ALL(new SqlConditionObjectArray<bool>(SelectWhere.ToArray())),
				SelectWhereValues
				);

			DataTable res = new DataTable();
			Db.FillTable(res, SelectFullyQualifiedPrimaryKey.ToString(), MissingSchemaAction.AddWithKey, SelectWhereValues.ToArray());

			// Returns column 0 of each result row, the selected primary key.
			DataRow[] res_set = res.Select();
			object[] res_obj = new object[res_set.Length];
			for (int i = 0; i < res_set.Length; i++) { res_obj[i] = res_set[i][0]; }
			return res_obj;
		}

		#endregion Mapping Infrastructure

		#region Struct MappingInfo
		/// <summary>
		/// One parsed line of a mapping file. SourceIndex is the ordinal of the import column found
		/// by name, and TargetName is matched later against the target display texts.
		/// </summary>
		private struct MappingInfo
		{
			// Zeile";"Ziel"[:num][;"RegEx"]
			// ERWEITERT mit: (LIST-pairing via :num)
			// 1. "Quelle"
			//		0: "Ignore Column", 1: "Quelle", 2:"Ziel":kennung
			private static Regex Params = new Regex(@"(?<="")[^""]+(?="")");

			public string SourceName;
			public int SourceIndex;
			public string TargetName;
			public int? DetailKenn;
			public string RegEx;
			public bool Use4Sync;

			/// <summary>
			/// Checks the header, skips the first three lines, then parses each line into quoted
			/// values. With 1 value the column is unmapped; 2 gives source and target; 3 adds a
			/// detail number; 4 or more add a regex.
			/// </summary>
			public static MappingInfo[] LoadImportMapping(string[] Lines, DataTable ImportTable, string FILEHEADER, Predicate<string> IgnoreErrorsHandler)
			{
				// Mapingfile entscheidet: welche Spalte -> in welche Tabelle importiert wird ...
				const int holdoutlines = 3;
				#region validate
				// Fewer than three lines means not even the header block is there.
				if (Lines == null || Lines.Length < holdoutlines)
					throw new FormatException("Falsches Format beim laden der Zuordung: Keine oder zu wenig Zeilen!");

				for (int i = 0; i < holdoutlines; i++)
					switch (i)
					{
						case 0:
							{

								if (!string.Equals(Lines[i].Trim().ToUpper(), FILEHEADER)) throw new FormatException("Falsches Format: Kennung nicht gefunden!");
							} break;
					} 
				#endregion

				var MISLst = new List<MappingInfo>();
				StringBuilder error = new StringBuilder();

				// Dateien analysieren
				for (int li = holdoutlines; li < Lines.Length; li++)
				{
					string line = Lines[li];
					// Lines that are empty or start with # are comments.
					if (line == null || line.Length == 0 || line[0] == '#') { continue; } // leere Zeilen und kommentare überspringen
					// A leading * marks the column for sync. It is removed before parsing so the
					// quote regex starts at the first value.
					bool Use4Sync = (line[0] == '*');
					if (Use4Sync) { line = line.Substring(1); }
					var _prms = new List<Match>();
					var mt = MappingInfo.Params.Match(line);
					while (mt.Success)
					{
						_prms.Add(mt);
						// Stops before the next start position would run past the end of the line,
						// which Match would reject.
						if (mt.Index + mt.Length + 2 >= line.Length) break;
						mt = MappingInfo.Params.Match(line, mt.Index + mt.Length + 2 /* quotete string: ""->"" */);
					}

					try
					{
						int SrcIndex;

						// Count 0 means no quoted value was found, so nothing is added for the
						// line.
						switch (_prms.Count)
						{
							case 0: break; // skip empty lines or commentary lines
							case 1: MISLst.Add(IgnoredSourceInfo(_prms[0].Value, ImportTable, Use4Sync)); break; // ignore column
							case 2: MISLst.Add(MappedSourceInfo(_prms[0].Value, ImportTable, _prms[1].Value, Use4Sync)); break; // map string()
							case 3:
								// A detail value that is not a number, such as the single space
								// the export writes, makes the line a plain two-value mapping.
								if (int.TryParse(_prms[2].Value, out SrcIndex))
									MISLst.Add(MappedSourceDetails(_prms[0].Value, ImportTable, _prms[1].Value, SrcIndex, Use4Sync));
								else
									goto case 2; // map string() without DetailKennung
								break;
							// Values beyond the fourth are ignored, and a non-numeric third value
							// means the regex is kept without a detail number.
							case 4:
							default:
								if (int.TryParse(_prms[2].Value, out SrcIndex))
									MISLst.Add(MappedSourceDetailsWithRegExInfo(_prms[0].Value, ImportTable, _prms[1].Value, SrcIndex, _prms[3].Value, Use4Sync));
								else
									MISLst.Add(MappedSourceWithRegExInfo(_prms[0].Value, ImportTable, _prms[1].Value, _prms[3].Value, Use4Sync));
								break;
						}
					}
					catch (Exception ex)
					{
						// Only reached when at least one value was found, so _prms[0] exists. li
						// is the zero-based index into Lines.
						error.AppendFormat("Zeile {1:00}-\"{3}\": \t{2}", Environment.NewLine, li, ex.Message, _prms[0].Value).AppendLine();
					}
				}

				// Parse errors are collected for all lines first and then offered to the handler
				// once.
				if (error.Length > 0) { if (IgnoreErrorsHandler == null || !IgnoreErrorsHandler(error.ToString())) return null; }

				return MISLst.ToArray();
			}

			#region factory methods
			private static MappingInfo IgnoredSourceInfo(string SourceName, int SourceIndex)
			{
				return new MappingInfo { SourceName = SourceName, SourceIndex = SourceIndex, DetailKenn = null };
			}
			private static MappingInfo MappedSourceInfo(string SourceName, int SourceIndex, string TargetName)
			{
				var retval = IgnoredSourceInfo(SourceName, SourceIndex);
				retval.TargetName = TargetName; return retval;
			}
			private static MappingInfo MappedSourceWithRegExInfo(string SourceName, int SourceIndex, string TargetName, string Regex)
			{
				var retval = MappedSourceInfo(SourceName, SourceIndex, TargetName);
				retval.RegEx = Regex; return retval;
			}
			private static MappingInfo MappedSourceDetails(string SourceName, int SourceIndex, string TargetName, int DetailKenn)
			{
				var retval = MappedSourceInfo(SourceName, SourceIndex, TargetName);
				retval.DetailKenn = DetailKenn; return retval;
			}
			private static MappingInfo MappedSourceDetailsWithRegExInfo(string SourceName, int SourceIndex, string TargetName, int DetailKenn, string Regex)
			{
				var retval = MappedSourceWithRegExInfo(SourceName, SourceIndex, TargetName, Regex);
				retval.DetailKenn = DetailKenn; return retval;
			}

			/// <summary>
			/// Finds the import column by name through DataColumnParser. A missing column throws,
			/// and the caller turns that into an error entry for the line.
			/// </summary>
			private static MappingInfo IgnoredSourceInfo(string SourceName, DataTable SourceTable, bool Use4Sync)
			{
				var Col = DataColumnParser.FindColumn(SourceName, SourceTable);
				if (Col == null) { throw new ArgumentException("SourceName nicht in SourceTable"); }

				return new MappingInfo { SourceName = SourceName, SourceIndex = Col.Ordinal, Use4Sync = Use4Sync };
			}
			private static MappingInfo MappedSourceInfo(string SourceName, DataTable SourceTable, string TargetName, bool Use4Sync)
			{
				var retval = IgnoredSourceInfo(SourceName, SourceTable, Use4Sync);
				retval.TargetName = TargetName;
				return retval;
			}
			private static MappingInfo MappedSourceWithRegExInfo(string SourceName, DataTable SourceTable, string TargetName, string Regex, bool Use4Sync)
			{
				var retval = MappedSourceInfo(SourceName, SourceTable, TargetName, Use4Sync);
				retval.RegEx = Regex;
				return retval;
			}
			private static MappingInfo MappedSourceDetails(string SourceName, DataTable SourceTable, string TargetName, int DetailKenn, bool Use4Sync)
			{
				var retval = MappedSourceInfo(SourceName, SourceTable, TargetName, Use4Sync);
				retval.DetailKenn = DetailKenn;
				return retval;
			}
			private static MappingInfo MappedSourceDetailsWithRegExInfo(string SourceName, DataTable SourceTable, string TargetName, int DetailKenn, string Regex, bool Use4Sync)
			{
				var retval = MappedSourceWithRegExInfo(SourceName, SourceTable, TargetName, Regex, Use4Sync);
				retval.DetailKenn = DetailKenn;
				return retval;
			}
			#endregion factory methods 
		}
		#endregion struct MappingInfo

		#region EVENTS
		/// <summary>
		/// Passed to ExceptionOccurred_GetMappingInfo with the mapping row that failed;
		/// GetMappingInfo returns false afterwards whatever the handler does.
		/// </summary>
		public class GetMappingInfoExceptionEventArgs : EventArgs
		{
			public GetMappingInfoExceptionEventArgs(DataRow MappingRow, Exception ex)
			{
				this.MappingRow = MappingRow;
				this.Exception = ex;
			}
			public DataRow MappingRow { get; private set; }
			public Exception Exception { get; private set; }
		}
		public delegate void GetMappingInfoExceptionHandler(object sender, GetMappingInfoExceptionEventArgs e);
		public event GetMappingInfoExceptionHandler ExceptionOccurred_GetMappingInfo;

		public class LoadImportMappingExceptionsEventArgs : CancelEventArgs
		{
			/// <summary>
			/// base(true) sets Cancel to true at the start, so a handler has to clear it to keep
			/// the load going.
			/// </summary>
			public LoadImportMappingExceptionsEventArgs(string Message)
				: base(true)
			{
				this.Message = Message;
			}
			public string Message { get; private set; }
		}
		public delegate void LoadImportMappingExceptionsHandler(object sender, LoadImportMappingExceptionsEventArgs e);
		public event LoadImportMappingExceptionsHandler ExceptionsOccurred_LoadImportMapping;
		#endregion 

		/// <summary>
		/// Decodes a target row's packed ID into the table index and column ordinal and returns
		/// that column's mapping flags from the subclass's table infos.
		/// </summary>
		public MappingColumnProps GetSyncInfos(DataRow MappingTargetRow)
		{
			int MappingTargetIDValue = (int)MappingTargetRow[MappingTargetsIDCol];
			int TargetTableIndex = MappingTargetIDValue >> 8;
			int ColumnOrdinal = MappingTargetIDValue & 255;
			var mti = GetMappingTargetTableInfos(Owner.FillDataSet)[TargetTableIndex];
			return mti.ColumnProperties[ColumnOrdinal];
		}

		/// <summary>
		/// Empty hook. FindAllExisting calls it per table used, and once for the main table when
		/// none of the entries is the main table.
		/// </summary>
		protected virtual void SpecialWhereForSync(TargetTableInfo targetTableInfo, List<SqlConditionObject<bool>> WhereConditions) { }
	}
}
