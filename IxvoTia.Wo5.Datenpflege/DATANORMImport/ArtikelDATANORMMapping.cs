/*
 * Maps the DATANORM article import onto its target DataSet tables and builds the join description
 * for each table once. The main table comes first. TArtikelZusaetze and TArtikelEinkauf follow,
 * each joined by a LEFT JOIN from TArtikel.ArtikelID to the ArtikelID of the detail table. The
 * TArtikelPreisVK table appears five times, narrowed to price groups 1 through 5. The array is
 * cached in TTInfo on the first call, so that call's DataSet determines the result of every later
 * call.
 */
using System.Data;

using IxvoTia.OfficeKit.Shared;
using IxvoTia.OfficeKit.Data.Conditions.Objects;
using IxvoTia.OfficeKit.ImportFramework;

namespace IxvoTia.Wo5.Datenpflege.DATANORMImport
{
	#region "ArtikelDATANORMMapping"
	public sealed class ArtikelDATANORMMapping : ImportMapping
	{
		/// <summary>
		/// Filled lazily by GetMappingTargetTableInfos and never rebuilt.
		/// </summary>
		private TargetTableInfo[] TTInfo;

		public ArtikelDATANORMMapping(ArtikelDATANORMSession Owner, string Header)
			: base(Owner, Header)
		{
		}

		#region "GetMappingTargetTableInfos"
		protected override TargetTableInfo[] GetMappingTargetTableInfos(DataSet FillDataSet)
		{
			// Called for its effect only; its return value is not used.
			base.GetMappingTargetTableInfos(FillDataSet);

			if (this.TTInfo == null)
			{
				// TArtikel.ArtikelID serves as the left side of all four join kinds built below.
				FULLYQUALIFIEDFIELD<int> ArtIDFieldCompare = new FULLYQUALIFIEDFIELD<int>("TArtikel.ArtikelID");
				System.Data.DataTable VKTable;
				DataColumn PriceGroupIDColumn;
				DataRelation MainRelationToVK;
				DBTABLE DBVK;
				FULLYQUALIFIEDFIELD<int> ArtIDFieldVKCompare;
				FULLYQUALIFIEDFIELD<int> PriceGroupIDColumnCompare;

				VKTable = FillDataSet.Tables["TArtikelPreisVK"];
				// The price group column is found once and shared, both as the filter column and
				// as the extra-ID column of the five price entries.
				PriceGroupIDColumn = DataColumnParser.FindColumn("ArtikelPreisGruppe", VKTable);
				MainRelationToVK = FillDataSet.Relations["TArtikel_TArtikelPreisVK"];
				DBVK = new DBTABLE("TArtikelPreisVK");
				ArtIDFieldVKCompare = new FULLYQUALIFIEDFIELD<int>("TArtikelPreisVK.ArtikelID");
				PriceGroupIDColumnCompare = new FULLYQUALIFIEDFIELD<int>("TArtikelPreisVK.Preisgruppe_FixedChoiceID");

				// Each price entry repeats the same group number as its int ID, its string suffix
				// and its extra ID for the join. Group 5, for example, uses 5, "5" and 5, so the
				// five entries differ only in that number.
				this.TTInfo = new TargetTableInfo[] {
					new TargetTableInfo(FillDataSet.Tables[0]),
					new TargetTableInfo(FillDataSet.Tables["TArtikelZusaetze"], string.Empty,
						new TargetTableInfo.DirectDetailsAccess(FillDataSet.Relations["TArtikel_TArtikelZusaetze"], "LEFT JOIN", new DBTABLE("TArtikelZusaetze"),
							ArtIDFieldCompare, new FULLYQUALIFIEDFIELD<int>("TArtikelZusaetze.ArtikelID"))),
					new TargetTableInfo(FillDataSet.Tables["TArtikelEinkauf"], "EK.",
						new TargetTableInfo.DirectDetailsAccess(FillDataSet.Relations["TArtikel_TArtikelEinkauf"], "LEFT JOIN", new DBTABLE("TArtikelEinkauf"),
							ArtIDFieldCompare, new FULLYQUALIFIEDFIELD<int>("TArtikelEinkauf.ArtikelID"))),

					new TargetTableInfo(VKTable, 1, PriceGroupIDColumn, "VK.", "1",
						new TargetTableInfo.DirectDetailsWithExtraIDAccess(MainRelationToVK, PriceGroupIDColumn, 1, "LEFT JOIN", DBVK, ArtIDFieldCompare, ArtIDFieldVKCompare, PriceGroupIDColumnCompare)),
					new TargetTableInfo(VKTable, 2, PriceGroupIDColumn, "VK.", "2",
						new TargetTableInfo.DirectDetailsWithExtraIDAccess(MainRelationToVK, PriceGroupIDColumn, 2, "LEFT JOIN", DBVK, ArtIDFieldCompare, ArtIDFieldVKCompare, PriceGroupIDColumnCompare)),
					new TargetTableInfo(VKTable, 3, PriceGroupIDColumn, "VK.", "3",
						new TargetTableInfo.DirectDetailsWithExtraIDAccess(MainRelationToVK, PriceGroupIDColumn, 3, "LEFT JOIN", DBVK, ArtIDFieldCompare, ArtIDFieldVKCompare, PriceGroupIDColumnCompare)),
					new TargetTableInfo(VKTable, 4, PriceGroupIDColumn, "VK.", "4",
						new TargetTableInfo.DirectDetailsWithExtraIDAccess(MainRelationToVK, PriceGroupIDColumn, 4, "LEFT JOIN", DBVK, ArtIDFieldCompare, ArtIDFieldVKCompare, PriceGroupIDColumnCompare)),
					new TargetTableInfo(VKTable, 5, PriceGroupIDColumn, "VK.", "5",
						new TargetTableInfo.DirectDetailsWithExtraIDAccess(MainRelationToVK, PriceGroupIDColumn, 5, "LEFT JOIN", DBVK, ArtIDFieldCompare, ArtIDFieldVKCompare, PriceGroupIDColumnCompare)),
				};
			}

			// The cached array is handed back unchanged on repeat calls.
			return this.TTInfo;
		}
		#endregion
	}
	#endregion
}
