using System;
using System.Data;
using IxvoTia.OfficeKit.Data.Conditions;
using IxvoTia.OfficeKit.Data.Conditions.Sorting;
using IxvoTia.OfficeKit.Plugin.HandlingInterfaces;

namespace IxvoTia.OfficeKit.Plugin.PluginInterfaces
{
	/// <summary>
	/// The data base manager service (KIT.DataBaseManager.Default): data sets by data-set URI,
	/// their write-back, statements and look-ups.
	/// </summary>
	public interface IDataBaseManager : IServicePlugin, IPluginEqualityHandling, IPluginStateHandling
	{
		DataSet GetDataSet(string URI, DbManager.DbCallbackMessage[] CallbackHandler);
		DataSet GetDataSet(string URI, SqlConditionObject Condition, DbManager.DbCallbackMessage[] CallbackHandler);
		DataSet GetDataSet(string URI, SORT Sorting, DbManager.DbCallbackMessage[] CallbackHandler);
		DataSet GetDataSet(string URI, SqlConditionObject Condition, SORT Sorting, DbManager.DbCallbackMessage[] CallbackHandler);

		/// <summary>
		/// Writes the changes of the data set back. False when a row failed.
		/// </summary>
		bool UpdateDataSet(DataSet theDataSet, params DbManager.DbCallbackMessage[] CallbackHandler);

		int ExecuteQuery(string sqlCmd, string message, DbManager.DbCallbackMessage[] CallbackHandler, params object[] Parameters);

		DataTable LookUp(string DataField, string DataSource, string WhereClause, DbManager.DbCallbackMessage[] CallbackHandler, params object[] Parameters);
		string[] LookUpString(string DataField, string DataSource, string WhereClause, DbManager.DbCallbackMessage[] CallbackHandler, params object[] Parameters);
		object[] LookUpValue(string DataField, string DataSource, string WhereClause, DbManager.DbCallbackMessage[] CallbackHandler, params object[] Parameters);

		/// <summary>
		/// Brings the database structure up to date.
		/// </summary>
		int UpdateDataBase(DbManager.DbCallbackMessage[] CallbackHandler);

		/// <summary>
		/// Hands the rows of the data set to the refresh services as changed.
		/// </summary>
		void PerformRefreshFrom(DataSet DataSetForRefresh);
	}
}
