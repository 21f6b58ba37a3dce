using IxvoTia.OfficeKit.Data.Conditions;
using IxvoTia.OfficeKit.Data.Conditions.Objects;
using IxvoTia.OfficeKit.Plugin;
using static IxvoTia.OfficeKit.Plugin.DbManager;
using Compare = IxvoTia.OfficeKit.Data.Conditions.Compare;
using IxvoTia.OfficeKit.Plugin.PluginInterfaces;
using System.Collections.Generic;
using System.Data;

namespace IxvoTia.OfficeKit.ImportFramework
{
	//<summary>Zugriff auf das Zieldatenset, und schreiben der Daten in's Wo5 Format</summary>
	public sealed class TargetAccess_Wo5Db : TargetAccess
	{
		/// <summary>
		/// Both dependencies are stored as given, with no null check; the session loads data and
		/// the manager writes it back.
		/// </summary>
		public TargetAccess_Wo5Db(ISession TargetDataSetSession, IDataBaseManager DbManager) { this.TargetDataSetSession = TargetDataSetSession; this.DataBaseManager = DbManager; }
		//<summary>Leeres Zieldataset besorgen</summary>
		//<returns>Das Zieldataset</returns>
		public override DataSet GetEmptyTargetDataSet()
		{ DataSet TargetDataSet = TargetDataSetSession.GetDataSet(CONST_LITERAL.FALSE_BOOL, null, true); DbManager.SetMaxDbIDsForTables(TargetDataSet); return TargetDataSet; }
		/// <summary>
		/// The same session serves both the empty-set load and the alias lookup, so both see the
		/// same table layout.
		/// </summary>
		public ISession TargetDataSetSession { get; private set; }

		/// <summary>
		/// Loads only rows whose IDs are in WHERE. It passes the same trailing arguments as the
		/// empty-set load, so both sets have the same shape.
		/// </summary>
		public override DataSet GetTargetDataSet(Compare.IN<int> WHERE)
		{ return TargetDataSetSession.GetDataSet(WHERE, null, true); }

		//<summary>Das Zieldataset in der Datenbank abspeichern</summary>
		//<param name="TargetDataSet">Das zu speichernde Dataset</param>
		//<returns>Gibt true wenn erfolgreich</returns>
		public override bool WriteDataSetToTarget(DataSet TargetDataSet, DbCallbackMessage[] Callbacks)
		{ return DataBaseManager.UpdateDataSet(TargetDataSet, Callbacks); }
		/// <summary>
		/// The bool from UpdateDataSet is passed straight back as the import's success flag.
		/// </summary>
		public IDataBaseManager DataBaseManager { get; private set; }
		//<summary>AliasName To FieldName. (Gemockte Felder zuordnen)</summary>
		public override Dictionary<string, string> GetAliasToDbFieldDictionary(DataTable TargetDataTable)
		{ return DbManager.GetAliasToDbFieldDictionary(TargetDataSetSession, TargetDataTable); }
	}
}
