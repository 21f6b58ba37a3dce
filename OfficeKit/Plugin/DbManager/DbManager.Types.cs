using System;
using System.Collections.Generic;
using System.Data;
using System.Runtime.Remoting;
using IxvoTia.OfficeKit.Data;
using IxvoTia.OfficeKit.Data.Conditions;
using IxvoTia.OfficeKit.Data.Conditions.Objects;
using IxvoTia.OfficeKit.Data.Conditions.Sorting;
using IxvoTia.OfficeKit.Helpers;
using IxvoTia.OfficeKit.LifetimeServices;
using IxvoTia.OfficeKit.Plugin.Communication;
using IxvoTia.OfficeKit.Plugin.PluginInterfaces;
using static IxvoTia.OfficeKit.Helpers.OperationThread;

namespace IxvoTia.OfficeKit.Plugin
{
	public abstract partial class DbManager
	{
		#region Messages

		/// <summary>
		/// A receiver of the messages of the data access of one call, e.g. a status bar. It is
		/// attached to the data access helper for the duration of the call.
		/// </summary>
		public sealed class DbCallbackMessage : KITDisposableMarshalByRefObject
		{
			private readonly KitMessageHandler Handler;
			private readonly KitMessageType MinimumType;

			public DbCallbackMessage(object Owner, KitMessageHandler Handler)
				: this(Owner, Handler, KitMessageType.Status)
			{
			}

			/// <summary>
			/// Only messages of <paramref name="MinimumType"/> or a later kind are handed on.
			/// </summary>
			public DbCallbackMessage(object Owner, KitMessageHandler Handler, KitMessageType MinimumType)
			{
				this.Handler = Handler;
				this.MinimumType = MinimumType;
				if (Owner != null)
					LiveWith(Owner);
			}

			public void OnDbMessage(int ID, DbMessage Message)
			{
				if (Handler != null && Message != null && Message.Type >= MinimumType)
					Handler(ID, Message);
			}

			public static void AttachToDbMessages(DbCallbackMessage[] CallbackHandler, IDbAccessHelpers Db)
			{
				if (CallbackHandler == null || Db == null)
					return;
				foreach (DbCallbackMessage h in CallbackHandler)
					if (h != null)
						Db.Message += h.OnDbMessage;
			}

			public static void DetachFromDbMessages(DbCallbackMessage[] CallbackHandler, IDbAccessHelpers Db)
			{
				if (CallbackHandler == null || Db == null)
					return;
				foreach (DbCallbackMessage h in CallbackHandler)
					if (h != null)
						Db.Message -= h.OnDbMessage;
			}
		}

		#endregion

		#region Data set infos

		/// <summary>
		/// How a data set is loaded: all rows, the first rows, or a page of rows.
		/// </summary>
		[Serializable]
		public enum GetDataSetMode
		{
			Normal,
			RecordsTopN,
			RecordsPaging,
		}

		/// <summary>
		/// The load description of one table: its (empty) schema and the select filling it. The
		/// select holds {0}/{1} placeholders for the main condition.
		/// </summary>
		[Serializable]
		public sealed class DataSetTableInfo
		{
			public readonly DataTable Table;
			public readonly string Command;
			public readonly SqlConditionObject WhereRestriction;

			public DataSetTableInfo(DataTable Table, string Command)
				: this(Table, Command, null)
			{
			}

			public DataSetTableInfo(DataTable Table, string Command, SqlConditionObject WhereRestriction)
			{
				this.Table = Table;
				this.Command = Command;
				this.WhereRestriction = WhereRestriction;
			}
		}

		/// <summary>
		/// A relation between two loaded tables, by column ordinals.
		/// </summary>
		[Serializable]
		public sealed class DataSetRelationInfo
		{
			public readonly string Name;
			public readonly DataTable ParentTable;
			public readonly DataTable ChildTable;
			public readonly int ParentOrdinal;
			public readonly int ChildOrdinal;

			public DataSetRelationInfo(string Name, DataTable ParentTable, DataTable ChildTable, int ParentOrdinal, int ChildOrdinal)
			{
				this.Name = Name;
				this.ParentTable = ParentTable;
				this.ChildTable = ChildTable;
				this.ParentOrdinal = ParentOrdinal;
				this.ChildOrdinal = ChildOrdinal;
			}
		}

		/// <summary>
		/// The load descriptions of a data set, as a client needs them to load it itself.
		/// </summary>
		[Serializable]
		public sealed class DataSetInfos
		{
			public readonly DataSetTableInfo[] Tables;
			public readonly DataSetRelationInfo[] Relations;
			public string GetCountCommand;
			public GetDataSetMode Mode;
			public SqlConditionObject<bool> MainCondition;
			public string GN_FieldAlias;
			public string GN_FieldTable;
			public string GN_FieldName;
			public string ColumnAnalysisRegex;
			public string EP_Select;

			public DataSetInfos(DataSetTableInfo[] Tables, DataSetRelationInfo[] Relations)
			{
				this.Tables = Tables ?? new DataSetTableInfo[0];
				this.Relations = Relations ?? new DataSetRelationInfo[0];
			}
		}

		/// <summary>
		/// A relation could not be made because child rows point to parent rows that are not
		/// loaded.
		/// </summary>
		[Serializable]
		public class OKConstraintException : Exception
		{
			[NonSerialized]
			public readonly DataColumn ParentColumn;
			[NonSerialized]
			public readonly DataColumn ChildColumn;
			public readonly string RelationName;

			public OKConstraintException(string RelationName, DataColumn ParentColumn, DataColumn ChildColumn, Exception InnerException)
				: base(string.Format("Die Relation {0} kann nicht erstellt werden: {1}", RelationName, InnerException == null ? string.Empty : InnerException.Message), InnerException)
			{
				this.RelationName = RelationName;
				this.ParentColumn = ParentColumn;
				this.ChildColumn = ChildColumn;
			}

			/// <summary>
			/// Read back on the other side of a domain border (without the columns).
			/// </summary>
			protected OKConstraintException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
				: base(info, context)
			{
				RelationName = info.GetString("RelationName");
			}

			public override void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
			{
				base.GetObjectData(info, context);
				info.AddValue("RelationName", RelationName);
			}

			/// <summary>
			/// New (not yet added) parent rows for each key the child rows use that no parent row has.
			/// </summary>
			public DataRow[] CreateNeededParentRows()
			{
				List<DataRow> rows = new List<DataRow>();
				Dictionary<object, bool> seen = new Dictionary<object, bool>();
				DataTable parent = ParentColumn.Table;
				foreach (DataRow child in ChildColumn.Table.Rows)
				{
					if (child.RowState == DataRowState.Deleted)
						continue;
					object key = child[ChildColumn];
					if (key is DBNull || seen.ContainsKey(key))
						continue;
					seen.Add(key, true);
					if (parent.Select(string.Format("[{0}] = {1}", ParentColumn.ColumnName.Replace("]", "\\]"), FormatKey(key))).Length > 0)
						continue;
					DataRow r = parent.NewRow();
					r[ParentColumn] = key;
					// a parent related by another column than its key (a shared detail) needs a key of its own that no row has
					foreach (DataColumn k in parent.PrimaryKey)
						if (k != ParentColumn && r[k] is DBNull)
							r[k] = System.Convert.ChangeType(-1 - parent.Rows.Count - rows.Count, k.DataType);
					rows.Add(r);
				}
				return rows.ToArray();
			}

			private static string FormatKey(object Key)
			{
				if (Key is string)
					return "'" + ((string)Key).Replace("'", "''") + "'";
				return System.Convert.ToString(Key, System.Globalization.CultureInfo.InvariantCulture);
			}

			/// <summary>
			/// Tries the relation again; true when it could be made.
			/// </summary>
			public bool TryCreateConstraint()
			{
				try
				{
					CreateRelations(RelationName, ParentColumn.Table, ChildColumn.Table, ParentColumn.Ordinal, ChildColumn.Ordinal);
					return true;
				}
				catch (OKConstraintException)
				{
					return false;
				}
			}
		}

		#endregion

		#region Sync

		/// <summary>
		/// Column options of <see cref="SyncDataSet"/>, set in DataColumn.ExtendedProperties under
		/// the key <see cref="NotUpdateable"/>.
		/// </summary>
		[Flags]
		[Serializable]
		public enum SyncAndMergeColumnOptions
		{
			None = 0,
			/// <summary>
			/// The column is never written.
			/// </summary>
			NotWriteable = 1,
			/// <summary>
			/// The column is written for new rows only.
			/// </summary>
			NotUpdateable = 2,
		}

		/// <summary>
		/// Brings the rows of the target data set (new rows of an import) onto the records of the source (the
		/// database rows they match). A source row marked in its RowError with
		/// &lt;PrimaryKeyChange old="import key" new="database key" /&gt; (003 ImportWorker.SetPrimaryKeyChange) takes
		/// over the target row with the old key: the row gets the database key and the database values as its
		/// original version, then the values of the target's own columns again; columns marked with
		/// <see cref="SyncAndMergeColumnOptions"/> (not mapped by the import) keep the database values. So the
		/// row is written as an update of the record. Unmarked source rows change nothing.
		/// </summary>
		public static void SyncDataSet(DataSet Source, DataSet Target, JobBreak Break, IOperationFeedback Feedback)
		{
			System.Text.RegularExpressions.Regex change = new System.Text.RegularExpressions.Regex("<PrimaryKeyChange old=\"(?<old>-?\\d+)\" new=\"(?<new>-?\\d+)\" />");
			foreach (DataTable source in Source.Tables)
			{
				if (Break != null && Break())
					return;
				DataTable target = Target.Tables[source.TableName];
				if (target == null)
					continue;
				if (Feedback != null)
					Feedback.SendMessage(target.TableName, KitMessageType.Status);
				DataColumn[] key = EnsurePrimaryKey(target);
				// The rows are found by their import keys before any key changes: a database key may be the import
				// key of another row, which then moves to a key above those of both tables.
				List<(DataRow Row, DataRow Existing, int Key)> changes = new List<(DataRow, DataRow, int)>();
				int free = 0;
				foreach (DataRow row in source.Rows)
				{
					System.Text.RegularExpressions.Match m = row.RowState == DataRowState.Deleted ? null : change.Match(row.RowError);
					DataRow existing = m != null && m.Success ? target.Rows.Find(int.Parse(m.Groups["old"].Value)) : null;
					if (existing != null)
						changes.Add((row, existing, int.Parse(m.Groups["new"].Value)));
				}
				foreach (DataTable t in new[] { source, target })
					foreach (DataRow r in t.Rows)
						if (r.RowState != DataRowState.Deleted && t.Columns.Contains(key[0].ColumnName) && !(r[key[0].ColumnName] is DBNull))
							free = Math.Max(free, System.Convert.ToInt32(r[key[0].ColumnName], System.Globalization.CultureInfo.InvariantCulture));
				foreach ((DataRow row, DataRow existing, int newKey) in changes)
				{
					DataRow holder = target.Rows.Find(newKey);
					if (holder != null && holder != existing)
						holder[key[0]] = ++free;
					Dictionary<DataColumn, object> own = new Dictionary<DataColumn, object>();
					foreach (DataColumn tc in target.Columns)
						if (tc.Expression.Length == 0 && !tc.ReadOnly && !(tc.ExtendedProperties[SyncAndMergeColumnOptions.NotUpdateable] is SyncAndMergeColumnOptions))
							own[tc] = existing[tc];
					string error = existing.RowError;
					existing[key[0]] = newKey;
					foreach (DataColumn tc in target.Columns)
					{
						DataColumn sc = source.Columns[tc.ColumnName];
						if (sc != null && tc.Expression.Length == 0 && !tc.ReadOnly && !object.Equals(existing[tc], row[sc]))
							existing[tc] = row[sc];
					}
					existing.AcceptChanges();
					foreach (KeyValuePair<DataColumn, object> value in own)
						if (Array.IndexOf(key, value.Key) < 0 && !object.Equals(existing[value.Key], value.Value))
							existing[value.Key] = value.Value;
					existing.RowError = error;
				}
			}
		}

		#endregion

		#region Sessions

		/// <summary>
		/// A session for one data-set URI: it loads the data set with the sorting given at creation
		/// and the condition given per call.
		/// </summary>
		public interface ISession : IDisposable
		{
			string URI { get; }

			/// <summary>
			/// The row limit of a search; int.MinValue for none, negative for a fixed limit.
			/// </summary>
			int MaxRowCount { get; set; }

			DataSet GetDataSet(SqlConditionObject<bool> Condition);
			DataSet GetDataSet(SqlConditionObject<bool> Condition, DbCallbackMessage[] CallbackHandler);
			DataSet GetDataSet(SqlConditionObject<bool> Condition, DbCallbackMessage[] CallbackHandler, bool AllChoices);

			/// <summary>
			/// The count of main table rows matching the condition.
			/// </summary>
			double GetMainTableCount(SqlConditionObject<bool> Condition);

			/// <summary>
			/// The typed table name of the main table.
			/// </summary>
			string GetMainTableType();

			/// <summary>
			/// Hands a data set loaded by this session to a refresh service.
			/// </summary>
			void ProvideDataSetForRefresh(DataSet DataSet, IDataBaseManager Manager, IRefreshService Service);

			/// <summary>
			/// Clears the cached state so the session can be used for a new run.
			/// </summary>
			bool ResetSessionForReuse();
		}

		/// <summary>
		/// A session loading the first rows of the main table only.
		/// </summary>
		public interface ITopSession : ISession
		{
			DataSet GetDataSet(SqlConditionObject<bool> Condition, int Count);
			DataSet GetDataSet(SqlConditionObject<bool> Condition, int Count, DbCallbackMessage[] CallbackHandler);
		}

		/// <summary>
		/// A session loading one page of main table rows.
		/// </summary>
		public interface IPagedSession : ISession
		{
			DataSet GetDataSet(SqlConditionObject<bool> Condition, int RowsPerPage, int Page, DbCallbackMessage[] CallbackHandler);
		}

		private enum SessionKind
		{
			Normal,
			Top,
			Paged,
		}

		[Serializable]
		private sealed class Session : ITopSession, IPagedSession
		{
			private readonly DbManager Manager;
			private readonly string _URI;
			private readonly SORT Sorting;
			private readonly SessionKind Kind;
			private readonly int RowCount;
			private readonly int Page;
			private int _MaxRowCount = int.MinValue;
			private string _MainTableType;
			internal string MainSelect;
			internal bool MainSelectSet;

			public Session(DbManager Manager, string URI, SORT Sorting, SessionKind Kind, int RowCount, int Page)
			{
				if (Manager == null)
					throw new ArgumentNullException("Manager");
				this.Manager = Manager;
				_URI = URI;
				this.Sorting = Sorting ?? SORT.Empty;
				this.Kind = Kind;
				this.RowCount = RowCount;
				this.Page = Page;
			}

			public string URI
			{
				get { return _URI; }
			}

			public int MaxRowCount
			{
				get { return _MaxRowCount; }
				set { _MaxRowCount = value; }
			}

			public DataSet GetDataSet(SqlConditionObject<bool> Condition)
			{
				return GetDataSet(Condition, null, true);
			}

			public DataSet GetDataSet(SqlConditionObject<bool> Condition, DbCallbackMessage[] CallbackHandler)
			{
				return GetDataSet(Condition, CallbackHandler, true);
			}

			public DataSet GetDataSet(SqlConditionObject<bool> Condition, DbCallbackMessage[] CallbackHandler, bool AllChoices)
			{
				DataSet ds = Load(Condition, CallbackHandler);
				switch (Kind)
				{
					case SessionKind.Top:
						Limit(ds, 0, RowCount);
						break;
					case SessionKind.Paged:
						Limit(ds, (Math.Max(Page, 1) - 1) * RowCount, RowCount);
						break;
					default:
						if (_MaxRowCount != int.MinValue && _MaxRowCount != 0)
							Limit(ds, 0, Math.Abs(_MaxRowCount));
						break;
				}
				return ds;
			}

			public DataSet GetDataSet(SqlConditionObject<bool> Condition, int Count)
			{
				return GetDataSet(Condition, Count, (DbCallbackMessage[])null);
			}

			public DataSet GetDataSet(SqlConditionObject<bool> Condition, int Count, DbCallbackMessage[] CallbackHandler)
			{
				DataSet ds = Load(Condition, CallbackHandler);
				Limit(ds, 0, Count);
				return ds;
			}

			public DataSet GetDataSet(SqlConditionObject<bool> Condition, int RowsPerPage, int Page, DbCallbackMessage[] CallbackHandler)
			{
				DataSet ds = Load(Condition, CallbackHandler);
				Limit(ds, (Math.Max(Page, 1) - 1) * RowsPerPage, RowsPerPage);
				return ds;
			}

			private DataSet Load(SqlConditionObject<bool> Condition, DbCallbackMessage[] CallbackHandler)
			{
				DataSet ds = Manager.GetDataSet(_URI, Condition ?? CONST_LITERAL.TRUE_BOOL, Sorting, CallbackHandler);
				if (ds != null && ds.Tables.Count > 0)
				{
					_MainTableType = ds.Tables[0].Namespace;
					if (MainSelect == null)
						MainSelect = ds.Tables[0].ExtendedProperties["SELECT"] as string;
					else if (MainSelectSet)
						FillFromMainSelect(ds.Tables[0], Condition ?? CONST_LITERAL.TRUE_BOOL);
				}
				return ds;
			}

			/// <summary>
			/// A main select set by the caller (SearchSessionSetMainSelect). One with {1} where the
			/// search condition goes (019's PLZ look-up) fills the main table in place of the data
			/// set's own select. Any other (019's TryNameFirmaOptimizing: the list plus the merged
			/// name columns over its rewritten select) adds the columns its list names by their
			/// result names alone to the loaded rows, matched by their key.
			/// </summary>
			private void FillFromMainSelect(DataTable Main, SqlConditionObject<bool> Condition)
			{
				using (IDbAccessHelpers db = CreateMainDbAccess("DBM_SessionMainSelect"))
				{
					bool enforce = Main.DataSet.EnforceConstraints;
					Main.DataSet.EnforceConstraints = false;
					if (MainSelect.Contains("{1}"))
					{
						List<object> parameters = new List<object>();
						string sql = MainSelect.Replace("{1}", CreateMainCondition(db.GetDbType(), Condition, parameters));
						Main.Clear();
						db.FillTable(Main, sql, parameters.ToArray());
						Main.AcceptChanges();
					}
					else if (EnsurePrimaryKey(Main).Length == 1)
					{
						int from = MainSelect.IndexOf(" FROM (", StringComparison.OrdinalIgnoreCase);
						string list = MainSelect.Substring(0, from);
						DataTable found = db.DbQueryTable("SELECT *" + MainSelect.Substring(from));
						found.PrimaryKey = new DataColumn[] { found.Columns[Main.PrimaryKey[0].ColumnName] };
						List<DataColumn> extra = new List<DataColumn>();
						foreach (DataColumn c in found.Columns)
							if (list.Contains(",[" + c.ColumnName + "]") && !Main.Columns.Contains(c.ColumnName))
								extra.Add(Main.Columns.Add(c.ColumnName, ValueType(c)));
						foreach (DataRow r in Main.Rows)
						{
							DataRow f = found.Rows.Find(r[Main.PrimaryKey[0]]);
							if (f != null)
								foreach (DataColumn c in extra)
									r[c] = f[c.ColumnName];
						}
						Main.AcceptChanges();
					}
					try
					{
						Main.DataSet.EnforceConstraints = enforce;
					}
					catch (ConstraintException)
					{
					}
				}
			}

			/// <summary>
			/// The type of a computed column by its values: text unless a value is of another type
			/// (the engine types such a column by the first row read, which may be empty).
			/// </summary>
			private static Type ValueType(DataColumn Column)
			{
				foreach (DataRow r in Column.Table.Rows)
					if (!r.IsNull(Column) && !(r[Column] is string))
						return Column.DataType;
				return typeof(string);
			}

			/// <summary>
			/// Keeps the main table rows from <paramref name="Skip"/> on, at most
			/// <paramref name="Count"/> of them (all for a count below 1).
			/// </summary>
			private static void Limit(DataSet ds, int Skip, int Count)
			{
				if (ds == null || ds.Tables.Count == 0 || Count < 1)
					return;
				DataTable main = ds.Tables[0];
				bool enforce = ds.EnforceConstraints;
				ds.EnforceConstraints = false;
				DataRow[] rows = new DataRow[main.Rows.Count];
				main.Rows.CopyTo(rows, 0);
				for (int i = 0; i < rows.Length; i++)
					if (i < Skip || i >= Skip + Count)
						main.Rows.Remove(rows[i]);
				try
				{
					ds.EnforceConstraints = enforce;
				}
				catch (ConstraintException)
				{
				}
			}

			public double GetMainTableCount(SqlConditionObject<bool> Condition)
			{
				DataSet ds = Load(Condition, null);
				return ds == null || ds.Tables.Count == 0 ? 0 : ds.Tables[0].Rows.Count;
			}

			public string GetMainTableType()
			{
				if (_MainTableType == null)
					Load(CONST_LITERAL.FALSE_BOOL, null);
				return _MainTableType;
			}

			internal string GetMainSelect()
			{
				if (MainSelect == null)
					Load(CONST_LITERAL.FALSE_BOOL, null);
				return MainSelect;
			}

			public void ProvideDataSetForRefresh(DataSet DataSet, IDataBaseManager Manager, IRefreshService Service)
			{
				DbManager m = Manager as DbManager ?? this.Manager;
				m.ProvideDataSetForRefresh(DataSet, Service);
			}

			public bool ResetSessionForReuse()
			{
				_MainTableType = null;
				return true;
			}

			public void Dispose()
			{
			}
		}

		/// <summary>
		/// A session together with a data access of its own, kept open as long as this object.
		/// </summary>
		public sealed class InjectDbAccessHelpersSession<T> : IDisposable where T : class, ISession
		{
			public readonly string Name;
			public readonly T Session;
			public readonly IDbAccessHelpers Db;
			public readonly TimeSpan Timeout;
			private readonly bool OwnsDb;
			private bool Opened;

			public InjectDbAccessHelpersSession(string Name, T Session, IDbAccessHelpers Db, TimeSpan Timeout)
				: this(Name, Session, Db, Timeout, false)
			{
			}

			internal InjectDbAccessHelpersSession(string Name, T Session, IDbAccessHelpers Db, TimeSpan Timeout, bool OwnsDb)
			{
				this.Name = Name;
				this.Session = Session;
				this.Db = Db;
				this.Timeout = Timeout;
				this.OwnsDb = OwnsDb;
				if (Db != null)
					Opened = Db.Open();
			}

			public void Dispose()
			{
				if (Db == null)
					return;
				Db.Close(Opened);
				if (OwnsDb)
					Db.Dispose();
			}
		}

		/// <summary>
		/// A refresh service of the data base manager for one data-set URI and condition, with the
		/// callback that receives the refreshed rows; the service ends with this session.
		/// </summary>
		public sealed class RefreshServiceSession : IDisposable
		{
			public readonly IRefreshService RefreshService;
			private readonly CallbackMessages<DataSet> Callback;
			private readonly CallbackMessageHandler<DataSet> Handler;
			private readonly List<DataSet> _ReceivedRefreshSets = new List<DataSet>();

			/// <summary>
			/// Told of each refresh set the service sends, after the handler given at creation.
			/// </summary>
			public event CallbackMessageHandler<DataSet> DoRefresh;

			public RefreshServiceSession(string URI, SqlConditionObject Condition, CallbackMessageHandler<DataSet> Handler, IDataBaseManager Manager)
			{
				this.Handler = Handler;
				Callback = new CallbackMessages<DataSet>(this, OnRefresh);
				DbManager m = (DbManager)Manager;
				ObjRef service = m.GetService(typeof(IRefreshService).FullName,
					new object[] { URI, new WrappedSqlConditionObject(Condition ?? CONST_LITERAL.TRUE_BOOL), Callback });
				if (service == null)
					throw new InvalidOperationException("Der Datenbankmanager bietet keinen RefreshService.");
				RefreshService = (IRefreshService)RemotingServices.Unmarshal(service);
			}

			private void OnRefresh(CallbackMessages<DataSet> sender, DataSet RefreshSet)
			{
				if (Handler != null)
					Handler(sender, RefreshSet);
				CallbackMessageHandler<DataSet> h = DoRefresh;
				if (h != null)
					h(sender, RefreshSet);
			}

			/// <summary>
			/// Keeps a refresh set in <see cref="ReceivedRefreshSets"/>; a handler for
			/// <see cref="DoRefresh"/>.
			/// </summary>
			public void RememberDataSetCallback(CallbackMessages<DataSet> sender, DataSet RefreshSet)
			{
				if (RefreshSet == null)
					return;
				lock (_ReceivedRefreshSets)
					_ReceivedRefreshSets.Add(RefreshSet);
			}

			/// <summary>
			/// The refresh sets kept by <see cref="RememberDataSetCallback"/>.
			/// </summary>
			public DataSet[] ReceivedRefreshSets
			{
				get
				{
					lock (_ReceivedRefreshSets)
						return _ReceivedRefreshSets.ToArray();
				}
			}

			public void Dispose()
			{
				if (RefreshService != null)
					RefreshService.Dispose();
				Callback.Dispose();
			}
		}

		#endregion
	}
}
