using System.Collections.Generic;
using System.Data;

using IxvoTia.OfficeKit.Data.Conditions.Objects;
using IxvoTia.OfficeKit.ImportFramework;

namespace IxvoTia.Wo5.Datenpflege.ArtikelImport
{
	#region "PersonImportMapping"
	/// <summary>
	/// Maps address imports onto the person table and its one-to-one detail tables: the
	/// customer/supplier additions and the communication data.
	/// </summary>
	public sealed class PersonImportMapping : ImportMapping
	{
		private TargetTableInfo[] TTInfo;

		public PersonImportMapping(PersonImportSession Owner, string Header)
			: base(Owner, Header)
		{
		}

		#region "GetMappingTargetTableInfos"
		protected override TargetTableInfo[] GetMappingTargetTableInfos(DataSet FillDataSet)
		{
			base.GetMappingTargetTableInfos(FillDataSet);

			// Built once per mapping instance, like the article mapping.
			if (this.TTInfo == null)
			{
				FULLYQUALIFIEDFIELD<int> PersonIDFieldCompare = new FULLYQUALIFIEDFIELD<int>("TPerson.PersonID");
				List<TargetTableInfo> infos = new List<TargetTableInfo>();

				// The person table must be the first table in the data set; the detail tables
				// join to it on PersonID, a LEFT JOIN keeps persons without a detail row. Detail
				// tables the data set does not carry are left out.
				infos.Add(new TargetTableInfo(FillDataSet.Tables[0]));
				foreach (string detailTable in new string[] { "TPersonFremdZusaetze", "TPersonKommunikationsDaten" })
				{
					DataRelation relation = FillDataSet.Relations["TPerson_" + detailTable];
					if (FillDataSet.Tables[detailTable] != null && relation != null)
					{
						infos.Add(new TargetTableInfo(FillDataSet.Tables[detailTable], string.Empty,
							new TargetTableInfo.DirectDetailsAccess(relation, "LEFT JOIN", new DBTABLE(detailTable),
								PersonIDFieldCompare, new FULLYQUALIFIEDFIELD<int>(detailTable + ".PersonID"))));
					}
				}
				this.TTInfo = infos.ToArray();
			}

			return this.TTInfo;
		}
		#endregion
	}
	#endregion
}
