/*
 * Prepares an article import session. It sets the group lookup table and key, adds an int type
 * column with default 1 to the import table and keeps it out of the column mapping. It also
 * publishes a filtered type lookup, VAT and unit views sorted by Bezeichnung, and the decimal
 * places setting. TypeColumn is set only in CreateExtraImportColumns, and both
 * UseImportDataSetColumn4Mapping and PublishTablesAndFields dereference it, so they depend on that
 * method having run first.
 */
using IxvoTia.OfficeKit.ImportFramework;
using static IxvoTia.OfficeKit.Plugin.DbManager;
using static IxvoTia.OfficeKit.Plugin.SettingsManager;
using IxvoTia.OfficeKit.Shared;
using System.Data;

namespace IxvoTia.Wo5.Datenpflege.ArtikelImport
{
	public sealed class ArtikelImportSession : ImportSession_GroupSupport
	{
		protected const string ColumnName_TypeColumn = "_vw_Artikeltyp_FixedChoiceID";
		public ArtikelImportSession(TargetAccess TargetAccess, SettingsDictionaryContainer PersistedGlobalSettings) : base(TargetAccess)
		{
			this.GlobalSettings = PersistedGlobalSettings;
			TableName_GroupFixedChoice = "TArtikelGruppe_FixedChoice";
			ColumnName_GroupPrimaryKey = "ArtikelGruppe_FixedChoiceID";
		}
		public DataColumn TypeColumn { get; set; }

		protected override bool UseImportDataSetColumn4Mapping(DataColumn Column)
		{ return base.UseImportDataSetColumn4Mapping(Column) && !TypeColumn.Equals(Column); }
		protected override ImportMapping CreateMappingInfrastructure()
		{ return new ArtikelImportMapping(this, "WINOFFICE PRO 5.1 - IMPORTMAPPING ARTIKEL"); }
		protected override void CreateExtraImportColumns()
		{
			base.CreateExtraImportColumns();
			DataTable ImportDataSetTable = ImportDataSet.Tables[0];
			TypeColumn = new DataColumn(ColumnName_TypeColumn, typeof(int));
			TypeColumn.DefaultValue = 1;
			ImportDataSetTable.Columns.Add(TypeColumn);
		}
		protected override void PublishTablesAndFields(bool IsRefresh)
		{
			// Skipped on refresh because the copied table and its relation stay in ImportDataSet
			// from the first call, and adding a table of the same name again would throw.
			if(!IsRefresh)
			{
				DataTable TArtikelTyp_FixedChoice = FillDataSet.Tables["TArtikelTyp_FixedChoice"];
				DataTable TArtikelTyp_FixedChoice_Filtered = TArtikelTyp_FixedChoice.Copy();
				// Rows with IDs 2, 3, 4, 5, 6 and 8 are removed only from the copy; the table in
				// FillDataSet keeps them.
				DataRow[] BadDataRows = TArtikelTyp_FixedChoice_Filtered.Select("[ArtikelTyp_FixedChoiceID] IN(2,3,4,5,6,8)");
				foreach(DataRow BadDataRow in BadDataRows) TArtikelTyp_FixedChoice_Filtered.Rows.Remove(BadDataRow);

				ImportDataSet.Tables.Add(TArtikelTyp_FixedChoice_Filtered);
				// Adding the relation also adds a foreign-key constraint, so every TypeColumn
				// value, including the default 1, must exist among the key values left in the
				// filtered copy.
				ImportDataSet.Tables[0].ParentRelations.Add(TArtikelTyp_FixedChoice_Filtered.EnsurePrimaryKey()[0], TypeColumn);
			}
			DataTable TArtikelMWSt_FixedChoice = FillDataSet.Tables["TArtikelMWSt_FixedChoice"];
			{
				string Sort = "[Bezeichnung]";
				// The views are rebuilt on every call, refresh included, with no row filter.
				MWStView = new DataView(TArtikelMWSt_FixedChoice, null, Sort, DataViewRowState.CurrentRows);
				MWStBS_DisplayMember = "Bezeichnung";
				MWStBS_ValueMember = "ArtikelMWSt_FixedChoiceID";
				{
					DataTable TArtikelEinheit_FixedChoice = FillDataSet.Tables["TArtikelEinheit_FixedChoice"];
					EinheitView = new DataView(TArtikelEinheit_FixedChoice, null, Sort, DataViewRowState.CurrentRows);
					EinheitBS_DisplayMember = "Bezeichnung";
					EinheitBS_ValueMember = "ArtikelEinheit_FixedChoiceID";
					if(!IsRefresh)
					{ Nachkommastellen = (int)GlobalSettings[GlobalSetting.ANZAHL_NACHKOMMASTELLEN]; }

					base.PublishTablesAndFields(IsRefresh);
				}
			}
		}
		public DataView MWStView { get; private set; }
		public string MWStBS_ValueMember { get; private set; }
		public string MWStBS_DisplayMember { get; private set; }

		public DataView EinheitView { get; private set; }
		public string EinheitBS_DisplayMember { get; private set; }
		public string EinheitBS_ValueMember { get; private set; }

		public decimal Nachkommastellen { get; set; }
		public int MWSt { get; set; }
		public int Einheit { get; set; }

		public SettingsDictionaryContainer GlobalSettings { get; private set; }
		public new ArtikelImportMapping Mapping { get { return (ArtikelImportMapping)base.Mapping; } }
	}
}
