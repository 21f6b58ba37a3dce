/*
 * Supplies the import framework with two target tables for stock data: the fill data set's first
 * table, and TArtikelBestand joined to TArtikel with a LEFT JOIN on ArtikelID through the
 * TArtikel_TArtikelBestand relation.
 */
using IxvoTia.OfficeKit.Data.Conditions.Objects;
using IxvoTia.OfficeKit.ImportFramework;
using System.Data;

namespace IxvoTia.Wo5.Datenpflege
{
	internal class ArtikelBestandImportMapping : ImportMapping
	{
		TargetTableInfo[] TTInfo;
		public ArtikelBestandImportMapping(ArtikelBestandImportSession Owner, string Header) : base(Owner, Header) { }

		protected override TargetTableInfo[] GetMappingTargetTableInfos(DataSet FillDataSet)
		{
			base.GetMappingTargetTableInfos(FillDataSet);
			// The array is built once, from the first data set passed in, and later calls return
			// it unchanged even if a different data set is given; the base method still runs on
			// every call.
			if(TTInfo == null)
			{
				FULLYQUALIFIEDFIELD<int> TArtikelFullyQualified = new FULLYQUALIFIEDFIELD<int>("TArtikel" + ".ArtikelID");
				DataTable TArtikelBestand = FillDataSet.Tables["TArtikelBestand"];
				DataRelation HandlgentHandl_TArtikel = FillDataSet.Relations["TArtikel_TArtikelBestand"];

				TargetTableInfo.ColumnPropsDef ME2 = new TargetTableInfo.StdColPropsDef(new string[] { "Artikelnummer" }, new string[0], new string[0]);
				TTInfo = new TargetTableInfo[] {
								new TargetTableInfo(FillDataSet.Tables[0], ME2),
								new TargetTableInfo(TArtikelBestand, "", new TargetTableInfo.DirectDetailsAccess(HandlgentHandl_TArtikel, "LEFT JOIN", new DBTABLE("TArtikelBestand"), TArtikelFullyQualified, new FULLYQUALIFIEDFIELD<int>("TArtikelBestand.ArtikelID")))
							};
			}
			return TTInfo;
		}
	}
}
