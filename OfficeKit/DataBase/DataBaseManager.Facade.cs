/*
 * Serves single-column lookups and runs the database structure check. LookUpImpl builds a SELECT
 * from bracket-quoted names plus optional caller-supplied WHERE text, fills a new table through
 * the given helper, and reports failures through that helper instead of throwing.
 * UpdateDataBaseImpl without a helper loads an admin-tools plugin and a progress-feedback plugin,
 * then runs the check through OperationThread and returns its result as an int. GetManagementInfo
 * extends the base list with entries from every active refresh service.
 */
using System;
using System.Data;
using IxvoTia.OfficeKit.Data;
using IxvoTia.OfficeKit.Helpers;
using IxvoTia.OfficeKit.Plugin;
using IxvoTia.OfficeKit.RemoteLoader;
using System.Collections.Generic;
using IxvoTia.OfficeKit.ErrorHandling;
using IxvoTia.OfficeKit.DataBase.Properties;
using System.Runtime.Remoting;
using IxvoTia.OfficeKit.LifetimeServices;
using IxvoTia.OfficeKit.Plugin.PluginInterfaces;
using System.Text;
using IxvoTia.OfficeKit.Plugin.HandlingInterfaces;
using OperationFeedback = IxvoTia.OfficeKit.Helpers.OperationThread.OperationFeedback;

namespace IxvoTia.OfficeKit.DataBase
{
	#region Manager
	sealed partial class DataBaseManager
	{
		#region Constants
		/// <summary>
		/// Trace categories append a suffix to the manager name, e.g. "DataBaseManager.Update".
		/// </summary>
		private const string sTraceDataBaseManager = "DataBaseManager";

		private const string sTraceUpdate = sTraceDataBaseManager + ".Update";
		private const string sTraceDataSetFactory = sTraceDataBaseManager + ".DataSetFactory";
		private const string sTraceRefreshService = sTraceDataBaseManager + ".RefreshService";
		#endregion

		#region ExtendedProperties
		/// <summary>
		/// Keys into DataTable.ExtendedProperties; CreatePartTable stores its alias map under the
		/// first and its foreign-key map under the third.
		/// </summary>
		private const string ExProp_DbToAlias = "DbToAlias";
		private const string ExProp_Concurrency = "Concurrency";
		private const string ExProp_Constraints = "Constraints";
		private const string cTouchDate = "TouchDate";
		#endregion


		public DataBaseManager(string ConnectionKey)
			: base(ConnectionKey)
		{
		}

		protected override bool DoManagementCommand(ParamContainer Params)
		{
			#region Update
			return base.DoManagementCommand(Params);
			#endregion
		}

		protected override List<object> GetManagementInfo()
		{
			List<object> l = base.GetManagementInfo();
			foreach (RefreshService rs in activeRefreshServices.ToArray())
			{
				rs.AddInfos(l);
			}

			return l;
		}

		/// <summary>
		/// Doubles every closing bracket so a name can sit inside [ ]: a]b becomes a]]b. Null
		/// passes through as null.
		/// </summary>
		private static string QuoteIdentifier(string Identifier)
		{
			return Identifier == null ? null : Identifier.Replace("]", "]]");
		}

		protected override DataTable LookUpImpl(string DataField, string DataSource, string WhereClause, object[] Parameters, IDbAccessHelpers Db)
		{
			DataTable dt = new DataTable();

			string com;
			// The WHERE text is inserted verbatim; values go in Parameters, which FillTable
			// receives separately.
			if (string.IsNullOrEmpty(WhereClause))
				com = string.Format("SELECT [{0}] FROM [{1}]", QuoteIdentifier(DataField), QuoteIdentifier(DataSource));
			else
				com = string.Format("SELECT [{0}] FROM [{1}] WHERE {2}", QuoteIdentifier(DataField), QuoteIdentifier(DataSource), WhereClause);

			try
			{
				Db.FillTable(dt, com, Parameters);
				
			}
			catch (Exception ex)
			{
				// Parameters are rendered for the message: a null array as null, otherwise a
				// bracketed list, so {5, null} becomes [5,null] and an empty array becomes [].
				string param = "null";
				if (Parameters != null)
				{
					StringBuilder sb = new StringBuilder();
					sb.Append('[');
					if (Parameters.Length > 0)
					{
						// A null entry in Parameters is written as "null" here, inside
						// the error handler.
						sb.Append(Parameters[0] == null ? "null" : Parameters[0].ToString());
						for (int i = 1; i < Parameters.Length; i++)
						{
							sb.Append(',');
							sb.Append(Parameters[i] == null ? "null" : Parameters[i].ToString());
						}
					}
					sb.Append(']');
					param = sb.ToString();
				}

				// Errors are reported through Db and not rethrown, so the caller still gets the
				// table.
				Db.SendMessage(ErrorHandler.GetErrorDescription(ex), string.Format("DataBaseManager.LookUp({1}, {2}, {3}, {4})", Environment.NewLine, DataField, DataSource, WhereClause, param), KitMessageType.Error);
			}
			return dt;
		}

		protected override int UpdateDataBaseImpl(IDbAccessHelpers Db, bool WithVersionCheck)
		{
			// This overload throws whenever it is called; the structure check runs through the
			// overload without a helper.
			throw new InvalidOperationException("DataBaseMangerRefreshDataSet->UpdateDataBaseImpl nicht implementiert");
		}

		protected override int UpdateDataBaseImpl(bool WithVersionCheck)
		{
			ILocalLoader cLoader = Loader.GetLocalLoader();
			MarshalByRefObject mDbTest = cLoader.CreatePluginInstance("KIT.DbAdminTools.CheckStructure") as MarshalByRefObject;
			// Ten seconds with a version check and zero otherwise; the span is handed to the
			// feedback plugin when it is created.
			TimeSpan timeout = WithVersionCheck ? TimeSpan.FromSeconds(10) : TimeSpan.Zero;
			// Without the admin tools plugin the application cannot continue, so a forced shutdown
			// is raised. This check runs before the feedback plugin is created.
			if (mDbTest == null)
			{
				throw new ErrorHandler.ForceShutDownException(string.Format(
					"Datenbank AdminTools konnten nicht geladen werden.{0}Bitte starten Sie {1} neu.{0}Sollte das nicht erfolgreich sein installieren Sie bitte nochmals Ihre aktuelle Version bzw. Servicedatei."
					, Environment.NewLine, "WinOffice pro 5.3"), true);
			}
			OperationThread.IOperationFeedback feedback = (OperationThread.IOperationFeedback)cLoader.CreatePluginInstance("#Internal.OperationFeedback", "Datenbank Strukturtest", "Datenbank Strukturtest", timeout);

			// The usings dispose in reverse order: the feedback container, then the plugin
			// container, then the admin-tools object if it is IDisposable.
			using (IDisposable dbTestDisposable = mDbTest as IDisposable)
			using (PluginContainer<IDisposableModalServicePlugin> PC = new PluginContainer<IDisposableModalServicePlugin>(mDbTest))
			using (PluginContainer<OperationThread.IOperationFeedback> progressForm = new PluginContainer<OperationThread.IOperationFeedback>((MarshalByRefObject)feedback))
			{
				try
				{
					ServiceInvoker serviceInvoker = delegate(OperationThread.IOperationFeedback Feedback)
						{
							return ((IInvokeServiceHandling)PC.Plugin).InvokeService(Feedback, WithVersionCheck);
						};
					// The invoker calls the plugin's InvokeService with the feedback object it is
					// given; PerformOperationWait waits for it, and its object result is cast to
					// int.
					return (int)OperationThread.PerformOperationWait(serviceInvoker, progressForm.Plugin);
				}
				finally
				{
					// Finished runs whether the check returns or throws, and before the containers
					// are disposed.
					progressForm.Plugin.Finished();
				}
			}
		}
	}
	#endregion
}
