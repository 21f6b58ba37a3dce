/*
 * Prepares a DATANORM article import session in the same way as the standard article import: a
 * group lookup, an int type column that defaults to 1 and is excluded from mapping, a type lookup
 * without certain IDs, and VAT and unit lookups. Here the VAT and unit lookups are exposed as
 * OKBindingSource objects sorted by Bezeichnung. ArtikelDATANORMWorker reads Nachkommastellen,
 * MWSt and Einheit as defaults when it fills new article rows.
 */
using IxvoTia.OfficeKit.ImportFramework;
using static IxvoTia.OfficeKit.Plugin.DbManager;
using static IxvoTia.OfficeKit.Plugin.SettingsManager;
using IxvoTia.OfficeKit.Shared;
using IxvoTia.Wo5.GUITools;
using System.Data;

namespace IxvoTia.Wo5.Datenpflege.DATANORMImport
{
	public sealed class ArtikelDATANORMSession : ImportSession_GroupSupport
	{
		protected const string ColumnName_TypeColumn = "_vw_Artikeltyp_FixedChoiceID";
		public ArtikelDATANORMSession(TargetAccess TargetAccess, SettingsDictionaryContainer PersistedGlobalSettings) : base(TargetAccess)
		{
			this.GlobalSettings = PersistedGlobalSettings;
			TableName_GroupFixedChoice = "TArtikelGruppe_FixedChoice";
			ColumnName_GroupPrimaryKey = "ArtikelGruppe_FixedChoiceID";
		}
		public DataColumn TypeColumn { get; set; }

		/// <summary>
		/// TypeColumn stays null until CreateExtraImportColumns has run, and Equals on it would
		/// throw before that.
		/// </summary>
		protected override bool UseImportDataSetColumn4Mapping(DataColumn Column)
		{ return base.UseImportDataSetColumn4Mapping(Column) && !TypeColumn.Equals(Column); }

		protected override ImportMapping CreateMappingInfrastructure()
		{ return new ArtikelDATANORMMapping(this, "WINOFFICE PRO 5.1 - IMPORTMAPPING ARTIKEL"); }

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
			// Only the first call copies and filters the type table, because on refresh the copy
			// and its relation already exist in ImportDataSet under the same name.
			if(!IsRefresh)
			{
				DataTable TArtikelTyp_FixedChoice = FillDataSet.Tables["TArtikelTyp_FixedChoice"];
				DataTable TArtikelTyp_FixedChoice_Filtered = TArtikelTyp_FixedChoice.Copy();
				DataRow[] BadDataRows = TArtikelTyp_FixedChoice_Filtered.Select("[ArtikelTyp_FixedChoiceID] IN(2,3,4,5,6,8)");
				foreach(DataRow BadDataRow in BadDataRows) TArtikelTyp_FixedChoice_Filtered.Rows.Remove(BadDataRow);

				ImportDataSet.Tables.Add(TArtikelTyp_FixedChoice_Filtered);
				// The relation brings a foreign-key constraint, so TypeColumn values, including
				// the default 1, must match a key left in the filtered copy.
				ImportDataSet.Tables[0].ParentRelations.Add(TArtikelTyp_FixedChoice_Filtered.EnsurePrimaryKey()[0], TypeColumn);
			}
			DataTable TArtikelMWSt_FixedChoice = FillDataSet.Tables["TArtikelMWSt_FixedChoice"];
			MWStBS = new OKBindingSource(TArtikelMWSt_FixedChoice, null) { Sort = "[Bezeichnung]" };
			MWStBS_DisplayMember = "Bezeichnung";
			MWStBS_ValueMember = "ArtikelMWSt_FixedChoiceID";
			{
				DataTable TArtikelEinheit_FixedChoice = FillDataSet.Tables["TArtikelEinheit_FixedChoice"];
				EinheitBS = new OKBindingSource(TArtikelEinheit_FixedChoice, null) { Sort = "[Bezeichnung]" };
				EinheitBS_DisplayMember = "Bezeichnung";
				EinheitBS_ValueMember = "ArtikelEinheit_FixedChoiceID";
				// The global setting is unboxed as int and stored in a decimal; on refresh the
				// current value is kept, whether or not it was changed through the public setter.
				if(!IsRefresh)
				{ Nachkommastellen = (int)GlobalSettings[GlobalSetting.ANZAHL_NACHKOMMASTELLEN]; }

				base.PublishTablesAndFields(IsRefresh);
			}
		}
		public OKBindingSource MWStBS { get; private set; }
		public string MWStBS_ValueMember { get; private set; }
		public string MWStBS_DisplayMember { get; private set; }

		public OKBindingSource EinheitBS { get; private set; }
		public string EinheitBS_DisplayMember { get; private set; }
		public string EinheitBS_ValueMember { get; private set; }

		public decimal Nachkommastellen { get; set; }
		/// <summary>
		/// These are the fallback VAT and unit keys that ArtikelDATANORMWorker writes into a new
		/// article row when validation did not resolve the imported value to a key.
		/// </summary>
		public int MWSt { get; set; }
		public int Einheit { get; set; }

		public SettingsDictionaryContainer GlobalSettings { get; private set; }
		public new ArtikelDATANORMMapping Mapping { get { return (ArtikelDATANORMMapping)base.Mapping; } }
	}
}
