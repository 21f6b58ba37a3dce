/*
 * Implements TargetAccess for a DATEV file target in which loading, filtering, alias lookup and
 * writing are all refused, so the class only takes a TargetAccess slot and carries two unused
 * public dependency properties.
 */
using IxvoTia.OfficeKit.Data.Conditions;
using IxvoTia.OfficeKit.Plugin;
using static IxvoTia.OfficeKit.Plugin.DbManager;
using Compare = IxvoTia.OfficeKit.Data.Conditions.Compare;
using IxvoTia.OfficeKit.Plugin.PluginInterfaces;
using System;
using System.Collections.Generic;
using System.Data;

namespace IxvoTia.OfficeKit.ImportFramework
{
	/// <summary>
	/// Every member throws NotSupportedException, and both properties are never assigned, so they
	/// stay null.
	/// </summary>
	public sealed class TargetAccess_DatevFile : TargetAccess
	{
		public TargetAccess_DatevFile() { }

		/// <summary>
		/// Unlike TargetAccess_Wo5Db, no session is queried and no max IDs are set.
		/// </summary>
		public override DataSet GetEmptyTargetDataSet()
		{ throw new NotSupportedException(); }
		public ISession TargetDataSetSession { get; private set; }

		/// <summary>
		/// No write is attempted, so the exception takes the place of the success flag.
		/// </summary>
		public override bool WriteDataSetToTarget(DataSet TargetDataSet, DbCallbackMessage[] Callbacks)
		{ throw new NotSupportedException(); }
		public IDataBaseManager DbManager { get; private set; }
		public override Dictionary<string, string> GetAliasToDbFieldDictionary(DataTable TargetDataTable)
		{ throw new NotSupportedException(); }

		/// <summary>
		/// The WHERE ID filter is never read.
		/// </summary>
		public override DataSet GetTargetDataSet(Compare.IN<int> WHERE)
		{ throw new NotSupportedException(); }
	}
}
