using System;
using System.Data;

namespace IxvoTia.OfficeKit.Data
{
	/// <summary>
	/// A helper column a detail condition needs in an expression: the detail table gets an int
	/// column that is 1 for each row passing the condition, and the master reaches it through the
	/// named relation.
	/// </summary>
	[Serializable]
	public sealed class SubSelectInfo
	{
		public readonly string DetailTableName;
		public readonly string HelperColumnName;
		public readonly Type HelperColumnType;
		public readonly string HelperColumn;
		public readonly string RelationName;
		public readonly string MasterKeyName;
		public readonly string DetailKeyName;

		public SubSelectInfo(string DetailTableName, string HelperColumnName, Type HelperColumnType, string HelperColumn,
			string RelationName, string MasterKeyName, string DetailKeyName)
		{
			this.DetailTableName = DetailTableName;
			this.HelperColumnName = HelperColumnName;
			this.HelperColumnType = HelperColumnType;
			this.HelperColumn = HelperColumn;
			this.RelationName = RelationName;
			this.MasterKeyName = MasterKeyName;
			this.DetailKeyName = DetailKeyName;
		}

		/// <summary>
		/// Sets up the helper column in the detail table and the relation from the filtered table
		/// to it. False when the detail table or the key columns are missing.
		/// </summary>
		public bool PrepareForSubSelects(DataTable MasterTable)
		{
			DataSet ds = MasterTable.DataSet;
			if (ds == null)
				return false;
			DataTable detail = ds.Tables[DetailTableName];
			if (detail == null)
				return false;
			if (!ds.Relations.Contains(RelationName))
			{
				DataColumn master = MasterTable.Columns[MasterKeyName];
				DataColumn child = detail.Columns[DetailKeyName];
				if (master == null || child == null)
					return false;
				ds.Relations.Add(new DataRelation(RelationName, master, child, false));
			}
			DataColumn helper = detail.Columns[HelperColumnName];
			if (helper == null)
				helper = detail.Columns.Add(HelperColumnName, HelperColumnType);
			helper.Expression = HelperColumn;
			return true;
		}
	}
}
