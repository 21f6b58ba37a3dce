using System;
using System.Collections.Generic;
using System.Data;
using System.Threading;
using System.Globalization;
using System.Runtime.Remoting;
using System.Text;
using System.Text.RegularExpressions;
using IxvoTia.OfficeKit.Data;
using IxvoTia.OfficeKit.Data.Conditions;
using IxvoTia.OfficeKit.Data.Conditions.Objects;
using IxvoTia.OfficeKit.Data.Conditions.Sorting;
using IxvoTia.OfficeKit.DataBase.DataTableTyping;
using IxvoTia.OfficeKit.Helpers;
using IxvoTia.OfficeKit.LifetimeServices;
using IxvoTia.OfficeKit.Logon;
using IxvoTia.OfficeKit.Plugin.Communication;
using IxvoTia.OfficeKit.Plugin.PluginInterfaces;
using static IxvoTia.OfficeKit.Helpers.OperationThread;

namespace IxvoTia.OfficeKit.Plugin
{
	/// <summary>
	/// The plug-in base of the data base manager service, with the statics the clients use to
	/// load and refresh data sets: sessions per data-set URI, refresh sessions, primary keys and
	/// relations of loaded tables.
	/// </summary>
	public abstract partial class DbManager : KitService, IDataBaseManager
	{
		/// <summary>
		/// The first manager of an application domain serves the typed tables of that domain
		/// (deletions, change notifications) when they are given no manager.
		/// </summary>
		protected DbManager()
		{
			if (AnyTable.DataBaseManager == null)
				AnyTable.DataBaseManager = this;
		}

		#region IDataBaseManager

		public DataSet GetDataSet(string URI, DbCallbackMessage[] CallbackHandler)
		{
			return GetDataSet(URI, CONST_LITERAL.TRUE_BOOL, SORT.Empty, CallbackHandler);
		}

		public DataSet GetDataSet(string URI, SqlConditionObject Condition, DbCallbackMessage[] CallbackHandler)
		{
			return GetDataSet(URI, Condition, SORT.Empty, CallbackHandler);
		}

		public DataSet GetDataSet(string URI, SORT Sorting, DbCallbackMessage[] CallbackHandler)
		{
			return GetDataSet(URI, CONST_LITERAL.TRUE_BOOL, Sorting, CallbackHandler);
		}

		public abstract DataSet GetDataSet(string URI, SqlConditionObject Condition, SORT Sorting, DbCallbackMessage[] CallbackHandler);

		public abstract bool UpdateDataSet(DataSet theDataSet, params DbCallbackMessage[] CallbackHandler);

		public abstract int ExecuteQuery(string sqlCmd, string message, DbCallbackMessage[] CallbackHandler, params object[] Parameters);

		public abstract DataTable LookUp(string DataField, string DataSource, string WhereClause, DbCallbackMessage[] CallbackHandler, params object[] Parameters);

		public abstract string[] LookUpString(string DataField, string DataSource, string WhereClause, DbCallbackMessage[] CallbackHandler, params object[] Parameters);

		public abstract object[] LookUpValue(string DataField, string DataSource, string WhereClause, DbCallbackMessage[] CallbackHandler, params object[] Parameters);

		public abstract int UpdateDataBase(DbCallbackMessage[] CallbackHandler);

		public abstract void PerformRefreshFrom(DataSet DataSetForRefresh);

		#endregion

		#region Data access of the manager

		[NonSerialized]
		private IDbAccessHelpers _MainDbAccess;

		/// <summary>
		/// The data access of this manager to the data database, for direct statements of the
		/// clients; it opens its connection per call.
		/// </summary>
		public IDbAccessHelpers MainDbAccess
		{
			get
			{
				lock (this)
				{
					if (_MainDbAccess == null)
						_MainDbAccess = CreateMainDbAccess("DBM_Main");
					return _MainDbAccess;
				}
			}
		}

		/// <summary>
		/// True when the manager runs on a database server rather than in the program; this stand
		/// of the framework always runs it in the program.
		/// </summary>
		public bool IsRunningOnServer
		{
			get { return false; }
		}

		#endregion

		#region Data set infos

		/// <summary>
		/// The load descriptions of the data set the URI names.
		/// </summary>
		protected abstract DataSetInfos GetDataSetInfos(string URI, SORT Sorting, GetDataSetMode Mode, DbCallbackMessage[] CallbackHandler);

		/// <summary>
		/// As the four-argument form; the column analysis regex is set by the derived managers.
		/// </summary>
		protected virtual DataSetInfos GetDataSetInfos(string URI, SORT Sorting, GetDataSetMode Mode, DbCallbackMessage[] CallbackHandler, bool IncludeColumnAnalysisRegex)
		{
			return GetDataSetInfos(URI, Sorting, Mode, CallbackHandler);
		}

		/// <summary>
		/// The load descriptions of the data set a refresh service serves.
		/// </summary>
		protected abstract DataSetInfos GetDataSetInfos(IRefreshService Service, SORT Sorting, GetDataSetMode Mode);

		/// <summary>
		/// Hands a data set loaded by a client to the refresh service as its current data.
		/// </summary>
		protected abstract void ProvideDataSetForRefresh(byte[] SerializedDS, IRefreshService Service);

		protected abstract void ProvideDataSetForRefresh(DataSet DataSetForRefresh, IRefreshService Service);

		#endregion

		#region Statics: data access

		/// <summary>
		/// Data access to the data database of the logon (also on a pool thread, to which Mono does
		/// not hand on the logon's principal).
		/// </summary>
		public static IDbAccessHelpers CreateMainDbAccess(string Name)
		{
			PrincipalAccess.CheckPrincipal();
			IDbAccessHelpers db = DbConnectionFactory.Instance.GetDbAccessHelpers(Name, PrincipalAccess.SelectedDataBase);
			if (db == null)
				throw new InvalidOperationException("Keine Datenbank angemeldet.");
			return db;
		}

		/// <summary>
		/// Data access to the user (logon) database of the logon.
		/// </summary>
		public static IDbAccessHelpers CreateLogonDbAccess(string Name)
		{
			PrincipalAccess.OfficeKitPrincipal principal = System.Threading.Thread.CurrentPrincipal as PrincipalAccess.OfficeKitPrincipal;
			if (principal == null || string.IsNullOrEmpty(principal.UserConnection))
				throw new InvalidOperationException("Keine Benutzerdatenbank angemeldet.");
			return DbAccessHelpers.New(Name, principal.UserConnection, principal.UserDBType);
		}

		#endregion

		/// <summary>
		/// The main table condition as SQL of the database type; its values go to
		/// <paramref name="Parameters"/>.
		/// </summary>
		protected static string CreateMainCondition(DataBaseTypes DbType, SqlConditionObject<bool> Condition, List<object> Parameters)
		{
			return DbAccessHelpers.RenderSqlCondition(DbType, new StringBuilder(), Condition, Parameters).ToString();
		}

		#region Statics: keys and relations

		/// <summary>
		/// The primary key of a loaded table; without one, the column named after the table
		/// (the typed table name without its leading T, plus ID) becomes the key. A table without
		/// such a column (a grouped look-up such as 019's PLZ) keeps an empty key, which callers
		/// check for (003 DataBaseSearch.GetMinimizedDataSetForRow).
		/// </summary>
		public static DataColumn[] EnsurePrimaryKey(DataTable Table)
		{
			if (Table.PrimaryKey != null && Table.PrimaryKey.Length > 0)
				return Table.PrimaryKey;
			string typedName = Table.Namespace;
			int dot = typedName == null ? -1 : typedName.LastIndexOf('.');
			string name = dot >= 0 ? typedName.Substring(dot + 1) : Table.TableName;
			DataColumn key = null;
			if (name.Length > 1)
				key = Table.Columns[name.Substring(1) + "ID"];
			if (key == null && Table.TableName.Length > 1)
				key = Table.Columns[Table.TableName.Substring(1) + "ID"];
			if (key == null)
				return Table.PrimaryKey;
			Table.PrimaryKey = new DataColumn[] { key };
			return Table.PrimaryKey;
		}

		/// <summary>
		/// Relates the parent column to the child column. When child rows point to parents that are
		/// not loaded, an <see cref="OKConstraintException"/> tells which parents are missing.
		/// </summary>
		public static DataRelation CreateRelations(string RelationName, DataTable ParentTable, DataTable ChildTable, int ParentOrdinal, int ChildOrdinal)
		{
			DataColumn parent = ParentTable.Columns[ParentOrdinal];
			DataColumn child = ChildTable.Columns[ChildOrdinal];
			DataSet ds = ParentTable.DataSet ?? ChildTable.DataSet;
			if (ds != null && ds.Relations.Contains(RelationName))
				return ds.Relations[RelationName];
			try
			{
				DataRelation rel = new DataRelation(RelationName, parent, child, true);
				if (ds != null)
					ds.Relations.Add(rel);
				return rel;
			}
			catch (ArgumentException ex)
			{
				throw new OKConstraintException(RelationName, parent, child, ex);
			}
			catch (InvalidConstraintException ex)
			{
				throw new OKConstraintException(RelationName, parent, child, ex);
			}
		}

		/// <summary>
		/// The alias-to-field map of the main select of a session: for each result column the
		/// qualified database field, e.g. "Nr" -> "TPerson.Nummer".
		/// </summary>
		public static Dictionary<string, string> GetAliasToDbFieldDictionary(ISession Session, string Select)
		{
			return ParseAliases(Select);
		}

		/// <summary>
		/// The alias-to-field map of the select stored with a loaded table.
		/// </summary>
		public static Dictionary<string, string> GetAliasToDbFieldDictionary(ISession Session, DataTable Table)
		{
			string select = Table == null ? null : Table.ExtendedProperties["SELECT"] as string;
			if (select == null && Session != null)
				select = SearchSessionGetMainSelect(Session);
			return ParseAliases(select);
		}

		private static readonly Regex SelectList = new Regex(@"^\s*SELECT\s+(?:DISTINCT\s+)?(?:TOP\s+\d+\s+)?(?<list>.*?)\s+FROM\s", RegexOptions.IgnoreCase | RegexOptions.Singleline);
		private static readonly Regex SelectItem = new Regex(@"^\s*(?<f>(?:\[[^\]]+\]|\w+)(?:\.(?:\[[^\]]+\]|\w+))?)(?:\s+AS\s+(?<a>\[[^\]]+\]|\w+))?\s*$", RegexOptions.IgnoreCase);

		private static Dictionary<string, string> ParseAliases(string Select)
		{
			Dictionary<string, string> result = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
			if (string.IsNullOrEmpty(Select))
				return result;
			Match m = SelectList.Match(Select);
			if (!m.Success)
				return result;
			foreach (string item in SplitList(m.Groups["list"].Value))
			{
				Match f = SelectItem.Match(item);
				if (!f.Success)
					continue;
				string field = f.Groups["f"].Value.Replace("[", string.Empty).Replace("]", string.Empty);
				string alias = f.Groups["a"].Success ? f.Groups["a"].Value.Trim('[', ']') : field.Substring(field.LastIndexOf('.') + 1);
				result[alias] = field;
			}
			return result;
		}

		private static List<string> SplitList(string List)
		{
			List<string> parts = new List<string>();
			int depth = 0, start = 0;
			bool bracket = false, quote = false;
			for (int i = 0; i < List.Length; i++)
			{
				char c = List[i];
				if (quote) { if (c == '\'') quote = false; continue; }
				if (bracket) { if (c == ']') bracket = false; continue; }
				if (c == '\'') quote = true;
				else if (c == '[') bracket = true;
				else if (c == '(') depth++;
				else if (c == ')') depth--;
				else if (c == ',' && depth == 0)
				{
					parts.Add(List.Substring(start, i - start));
					start = i + 1;
				}
			}
			parts.Add(List.Substring(start));
			return parts;
		}

		/// <summary>
		/// Sets the auto-increment seed of each single-column integer key to above the largest key
		/// loaded, so new rows get keys that do not clash with loaded ones.
		/// </summary>
		public static void SetMaxDbIDsForTables(DataSet DataSet)
		{
			foreach (DataTable t in DataSet.Tables)
			{
				if (t.PrimaryKey.Length != 1)
					continue;
				DataColumn key = t.PrimaryKey[0];
				if (key.DataType != typeof(int) && key.DataType != typeof(long))
					continue;
				long max = 0;
				foreach (DataRow r in t.Rows)
				{
					if (r.RowState == DataRowState.Deleted || r[key] is DBNull)
						continue;
					long v = System.Convert.ToInt64(r[key], CultureInfo.InvariantCulture);
					if (v > max)
						max = v;
				}
				key.AutoIncrement = true;
				key.AutoIncrementStep = 1;
				key.AutoIncrementSeed = max + 1;
			}
		}

		#endregion

		#region Statics: refresh

		/// <summary>
		/// Asked between tables while refreshing; true stops the refresh.
		/// </summary>
		public delegate bool JobBreak();

		/// <summary>
		/// Merges the rows of a refresh set (as a refresh service sends it) into a loaded data set:
		/// rows are matched by primary key; unchanged rows take the new values (or go, when deleted), new rows are added
		/// unchanged; rows with local changes stay as they are (a refresh does not take back edits not yet stored).
		/// The refresh of a successful update of the data set itself ("UpdSuccess") brings the new
		/// rows it wrote under their database keys: each takes the place of a local added row of its
		/// table (which keeps its row and gets the key), added rows left over are dropped.
		/// True when a row was changed or added.
		/// </summary>
		public static bool RefreshDataSet(DataSet Target, DataSet RefreshSet, bool InsideDbUpdate, JobBreak Break)
		{
			if (Target == null || RefreshSet == null)
				return false;
			bool changed = false;
			// (a data set from another domain brings its extended properties as strings)
			bool written = InsideDbUpdate && System.Convert.ToString(RefreshSet.ExtendedProperties["UpdSuccess"]) == bool.TrueString;
			bool enforce = Target.EnforceConstraints;
			Target.EnforceConstraints = false;
			try
			{
				foreach (DataTable source in RefreshSet.Tables)
				{
					if (Break != null && Break())
						return changed;
					DataTable target = Target.Tables[source.TableName];
					if (target == null)
						continue;
					List<DataRow> addedRows = new List<DataRow>();
					if (written)
						addedRows.AddRange(target.Select(null, null, DataViewRowState.Added));
					DataColumn[] key = EnsurePrimaryKey(target);
					DataRow[] deleted = target.Select(null, null, DataViewRowState.Deleted);
					target.BeginLoadData();
					try
					{
						foreach (DataRow row in source.Rows)
						{
							// (a parent the refresh service made up for a relation, 005's "<MissingRefreshParent/>", brings no values)
							if (row.RowError == "<MissingRefreshParent/>")
								continue;
							DataRowVersion version = row.RowState == DataRowState.Deleted ? DataRowVersion.Original : DataRowVersion.Current;
							object[] keyValues = new object[key.Length];
							bool valid = true;
							for (int i = 0; i < key.Length; i++)
							{
								DataColumn sc = source.Columns[key[i].ColumnName];
								if (sc == null || row[sc, version] is DBNull)
								{
									valid = false;
									break;
								}
								keyValues[i] = row[sc, version];
							}
							if (!valid)
								continue;
							DataRow existing = target.Rows.Find(keyValues);
							if (row.RowState == DataRowState.Deleted)
							{
								// (inside its own update the window itself keeps or drops the rows it deleted)
								if (existing != null && existing.RowState == DataRowState.Unchanged && !InsideDbUpdate)
								{
									target.Rows.Remove(existing);
									changed = true;
								}
								continue;
							}
							// (in the order they were written: an added row's own key is the data set's, and may be another new row's database key)
							bool taken = row.RowState == DataRowState.Added && addedRows.Count > 0;
							if (taken)
							{
								existing = addedRows[0];
								addedRows.RemoveAt(0);
							}
							// (Find passes over a row deleted here and not yet stored: it stays deleted, as rows with local changes stay)
							if (!taken && existing == null)
								existing = Array.Find(deleted, d => Array.TrueForAll(key, c => object.Equals(d[c, DataRowVersion.Original], keyValues[Array.IndexOf(key, c)])));
							if (!taken && existing != null && existing.RowState != DataRowState.Unchanged)
								continue;
							if (existing == null)
								existing = target.NewRow();
							foreach (DataColumn tc in target.Columns)
							{
								if (tc.Expression.Length > 0 || tc.ReadOnly)
									continue;
								DataColumn sc = source.Columns[tc.ColumnName];
								if (sc != null && !object.Equals(existing[tc], row[sc]))
									existing[tc] = row[sc];
							}
							if (existing.RowState == DataRowState.Detached)
								target.Rows.Add(existing);
							if (existing.RowState != DataRowState.Unchanged)
							{
								existing.AcceptChanges();
								changed = true;
							}
						}
						foreach (DataRow added in addedRows)
							added.RejectChanges();
					}
					finally
					{
						target.EndLoadData();
					}
				}
			}
			finally
			{
				try
				{
					Target.EnforceConstraints = enforce;
				}
				catch (ConstraintException)
				{
				}
			}
			return changed;
		}

		/// <summary>
		/// Loads the full data set of a refresh service (the big-set load path of the lists).
		/// </summary>
		public static DataSet GetDataSet(string URI, DbManager Manager, IRefreshService Service, DbCallbackMessage[] CallbackHandler, IOperationFeedback Feedback, ManualResetEvent InitFinishedSync)
		{
			return GetDataSet(URI, Manager, Service, null, CallbackHandler, Feedback, InitFinishedSync);
		}

		/// <summary>
		/// As above, sorted. The whole set is loaded at once, so nothing waits for InitFinishedSync.
		/// </summary>
		public static DataSet GetDataSet(string URI, DbManager Manager, IRefreshService Service, SORT Sorting, DbCallbackMessage[] CallbackHandler, IOperationFeedback Feedback, ManualResetEvent InitFinishedSync)
		{
			if (Feedback != null)
				Feedback.SendMessage(new KitMessage("Daten werden geladen", URI, KitMessageType.Wait));
			// without a URI the service loads its own data set with its own condition (a URI would
			// load past the service, by a condition of the caller)
			DataSet ds = Service.GetDataSet(null, null, Sorting, CallbackHandler);
			if (ds != null && Manager != null)
				Manager.ProvideDataSetForRefresh(ds, Service);
			return ds;
		}

		/// <summary>
		/// Loads a whole data set through the manager (the big-set load path of the lists).
		/// </summary>
		public static DataSet GetDataSet(DbManager Manager, string URI, SqlConditionObject Condition, DbCallbackMessage[] CallbackHandler)
		{
			return Manager.GetDataSet(URI, Condition ?? CONST_LITERAL.TRUE_BOOL, SORT.Empty, CallbackHandler);
		}

		#endregion

		#region Statics: sessions

		public static ISession CreateSession(IDataBaseManager Manager, string URI, SORT Sorting)
		{
			return new Session((DbManager)Manager, URI, Sorting, SessionKind.Normal, 0, 0);
		}

		public static ITopSession CreateTopSession(IDataBaseManager Manager, string URI, SORT Sorting)
		{
			return new Session((DbManager)Manager, URI, Sorting, SessionKind.Top, 0, 0);
		}

		public static IPagedSession CreatePagedSession(IDataBaseManager Manager, string URI, SORT Sorting)
		{
			return new Session((DbManager)Manager, URI, Sorting, SessionKind.Paged, 0, 0);
		}

		public static ISession CreateSearchSession(IDataBaseManager Manager, string URI, SORT Sorting)
		{
			return new Session((DbManager)Manager, URI, Sorting, SessionKind.Normal, 0, 0) { MaxRowCount = int.MinValue };
		}

		public static ISession CreateSearchTopSession(IDataBaseManager Manager, string URI, SORT Sorting, int RowCount)
		{
			return new Session((DbManager)Manager, URI, Sorting, SessionKind.Top, RowCount, 0) { MaxRowCount = RowCount };
		}

		public static ISession CreateSearchPagedSession(IDataBaseManager Manager, string URI, SORT Sorting, int RowCount, int Page)
		{
			return new Session((DbManager)Manager, URI, Sorting, SessionKind.Paged, RowCount, Page) { MaxRowCount = RowCount };
		}

		/// <summary>
		/// The select of the main table of a search session.
		/// </summary>
		public static string SearchSessionGetMainSelect(ISession Session)
		{
			return ((Session)Session).GetMainSelect();
		}

		/// <summary>
		/// Replaces the select of the main table of a search session.
		/// </summary>
		public static void SearchSessionSetMainSelect(ISession Session, string Select)
		{
			((Session)Session).MainSelect = Select;
			((Session)Session).MainSelectSet = true;
		}

		public static void SearchSessionSetMainSelect(ISession Session, string Select, Dictionary<string, string> AliasDictionary)
		{
			((Session)Session).MainSelect = Select;
			((Session)Session).MainSelectSet = true;
		}

		/// <summary>
		/// Gives a search session its own data access to the data database for as long as the
		/// result lives; the access is closed with it.
		/// </summary>
		public static InjectDbAccessHelpersSession<T> CreateSearchSessionMainDbInjection<T>(string Name, T Session, TimeSpan Timeout) where T : class, ISession
		{
			return new InjectDbAccessHelpersSession<T>(Name, Session, CreateMainDbAccess(Name), Timeout, true);
		}

		public static InjectDbAccessHelpersSession<ISession> CreateSearchSessionMainDbInjection(string Name, ISession Session, TimeSpan Timeout)
		{
			return CreateSearchSessionMainDbInjection<ISession>(Name, Session, Timeout);
		}

		#endregion
	}
}
