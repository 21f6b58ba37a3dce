using System;
using System.Data;
using IxvoTia.OfficeKit.Data.Conditions;
using IxvoTia.OfficeKit.Plugin;
using IxvoTia.OfficeKit.Plugin.PluginInterfaces;

namespace IxvoTia.OfficeKit.Data
{
	/// <summary>
	/// What a refresh service does after writing a data set back: which rows it reloads and whom
	/// it tells.
	/// </summary>
	[Serializable]
	public enum RefreshType
	{
		Default = 0,
		None,
		ThisRow,
		Current,
		OnlyCurrent,
		OnlyOthers,
		Overlay,
		Precise,
		Acceptable,
		Required,
		Complete,
	}

	/// <summary>
	/// A data base manager bound to one data-set URI and condition: it loads that data set, writes
	/// it back, and tells its owner about rows other writers changed.
	/// </summary>
	public interface IRefreshService : IDataBaseManager, IDisposable
	{
		bool UpdateDataSet(DataSet theDataSet, DbManager.DbCallbackMessage[] CallbackHandler, RefreshType Type);

		/// <summary>
		/// While false, refreshes are not handed to the owner.
		/// </summary>
		bool RefreshReceiverEnabled { get; set; }

		bool AllowEmptyRefreshSets { get; set; }

		/// <summary>
		/// A condition every refreshed row must meet in addition to the data set condition.
		/// </summary>
		SqlConditionObject ExtraRefreshCondition { get; set; }
	}
}
