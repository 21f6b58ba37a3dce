/*
 * Writes a change set to the database table by table and replaces temporary keys with the keys the
 * database assigns. TableUpdateInfo.AddToTablesForUpdate groups tables by namespace into
 * collections linked by foreign key, and Sort puts parents before children. UpdateJob.Update walks
 * that order. Before each table is written, its foreign keys are moved to the parents' new keys,
 * and DataSet_RowUpdated records every inserted row. The new keys are then written into the
 * inserted rows and changed rows are registered for refresh; TakeInsertedKeys can copy the results
 * back into the caller's data set.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Collections;
using System.Data.SqlTypes;
using System.Diagnostics;
using System.Collections.Generic;

using IxvoTia.OfficeKit.Data;
using IxvoTia.OfficeKit.Plugin;
using IxvoTia.OfficeKit.Plugin.PluginInterfaces;
using IxvoTia.OfficeKit.Helpers;
using IxvoTia.OfficeKit.LifetimeServices;
using IxvoTia.OfficeKit.RemoteLoader;

namespace IxvoTia.OfficeKit.DataBase
{
	#region DataBaseManager
	sealed public partial class DataBaseManager : DataBaseManagerBase
	{
		#region Sonst. members:
		#region Nested class: UpdateJob, ClientSpecificJob
		sealed partial class UpdateJob : ClientSpecificJob
		{
			/// <summary>
			/// Rows written or inserted are added here under table namespace and primary key;
			/// nothing in this class clears it.
			/// </summary>
			RowsForRefreshDictionary RowsForRefresh;
			DataBaseManager DBM;

			/// <summary>
			/// Per table namespace, each row inserted by this job with its temporary key and the
			/// key the database returned; Update reads it to fix foreign keys of later tables.
			/// </summary>
			private Dictionary<string, List<PrimaryKeyChangeInfo>> InsertedRows = new Dictionary<string, List<PrimaryKeyChangeInfo>>();
			/// <summary>
			/// progressCnt counts rows reported by the adapter; a busy message goes out once it is
			/// more than displaySteps past lastDisplayed.
			/// </summary>
			long progressCnt, lastDisplayed, displaySteps = 100;
			DataTable ActualTableInUpdate;
			/// <summary>
			/// Earliest touch time later than midnight today per table name, filled only while
			/// CollectNetworkUpdateInfos is true.
			/// </summary>
			internal Dictionary<string, DateTime> NetworkUpdateInfos = new Dictionary<string, DateTime>();
			internal bool CollectNetworkUpdateInfos = true;

			internal UpdateJob(RowsForRefreshDictionary RowsForRefresh, IDbAccessHelpers Db, DataBaseManager DBM)
				: base(Db)
			{
				this.RowsForRefresh = RowsForRefresh;
				this.DBM = DBM;
			}

			private List<PrimaryKeyChangeInfo> EnsureTableInsertsExists(string TableNamespace)
			{
				List<PrimaryKeyChangeInfo> ResultT;
				if (!InsertedRows.TryGetValue(TableNamespace, out ResultT))
				{
					ResultT = new List<PrimaryKeyChangeInfo>();
					InsertedRows.Add(TableNamespace, ResultT);
				}
				return ResultT;
			}

			/// <summary>
			/// Example: with displaySteps 50 messages go out at rows 51, 102, 153 and so on; 250 of
			/// 1000 rows shows as about 25.0%.
			/// </summary>
			private void ProgressNxtRow()
			{
				if (++progressCnt - lastDisplayed > displaySteps)
				{
					lastDisplayed = progressCnt;
					float AktProgress = (float)progressCnt / TotalRowCount;
					Db.SendMessage(String.Format("{0: 0.0%} -> DB", AktProgress), "DB-Update", KitMessageType.Busy);
				}
			}

			/// <summary>
			/// Collections are written in list order, so parents must come first: their new keys
			/// must be known before the children's foreign keys are moved.
			/// </summary>
			internal void Update(LinkedList<TableUpdateInfo.TableUpdateInfoCollection> SortingForUpdate)
			{
				// Clamps the progress step to 20..100 rows: 500 rows gives 20, 5000 gives 50,
				// 50000 gives 100.
				displaySteps = Math.Max(20, Math.Min(100, this.TotalRowCount / 100));
				try
				{
					int anzahl = 1;
					foreach (TableUpdateInfo.TableUpdateInfoCollection TableUpdateInfos in SortingForUpdate)
					{
						Db.SendMessage(String.Format("{0}/{1} -> DB", anzahl++, SortingForUpdate.Count), "DB-Update", KitMessageType.Busy);
						Update(TableUpdateInfos);
					}
				}
				catch
				{
					// New keys are still written into the rows inserted so far before the
					// exception is passed on, so those rows are also registered for refresh.
					FinishInsertedRowInfos();
					throw;
				}
				FinishInsertedRowInfos();
			}

			/// <summary>
			/// Only here is each inserted row's key replaced by the database key; until then the
			/// negated temporary key is what child foreign keys are matched against in Update.
			/// </summary>
			private void FinishInsertedRowInfos()
			{
				foreach (KeyValuePair<string, List<PrimaryKeyChangeInfo>> ChangeInfos in InsertedRows)
				{
					foreach (PrimaryKeyChangeInfo ChangeInfo in ChangeInfos.Value)
					{
						ChangeInfo.InsertedRow[ChangeInfo.PKColumn] = ChangeInfo.newPK;
						RegisterRowAsRefreshInfo(ChangeInfo.InsertedRow);
					}
				}
			}

			/// <summary>
			/// The update runs on a change set of the caller's data set: its inserted rows, with the keys the
			/// database gave them and their fixed-up foreign keys, go back into the caller's added rows.
			/// </summary>
			internal void TakeInsertedKeys(DataSet Target)
			{
				List<DataRow> Taken = new List<DataRow>();
				foreach (List<PrimaryKeyChangeInfo> ChangeInfos in InsertedRows.Values)
					foreach (PrimaryKeyChangeInfo ChangeInfo in ChangeInfos)
					{
						// Must run after Update, since only then does InsertedRow carry the
						// database key and the fixed-up foreign keys copied below.
						DataTable Sent = ChangeInfo.InsertedRow.Table, Own = Target.Tables[Sent.TableName];
						// Skips rows sent from the target itself, tables the target lacks, and
						// tables whose key is not a single column.
						if (Sent.DataSet == Target || Own == null || Own.PrimaryKey.Length != 1)
							continue;
						// Target rows still hold the temporary key, so they are found by oldPK;
						// rows no longer in the Added state are left alone.
						DataRow Row = Own.Rows.Find(ChangeInfo.oldPK);
						if (Row == null || Row.RowState != DataRowState.Added)
							continue;
						// Copies every column the sent row has, except the key and computed or
						// read-only columns, which brings over the fixed-up foreign keys.
						foreach (DataColumn Column in Own.Columns)
							if (Column != Own.PrimaryKey[0] && Column.Expression.Length == 0 && !Column.ReadOnly && Sent.Columns.Contains(Column.ColumnName))
								Row[Column] = ChangeInfo.InsertedRow[Column.ColumnName];
						// negated first, as in Update: two inserted keys may swap values
						Row[Own.PrimaryKey[0]] = -ChangeInfo.newPK;
						Taken.Add(Row);
					}
				// Example: a row with temporary key -3 saved as 42 holds -42 after the first loop
				// and 42 here.
				foreach (DataRow Row in Taken)
					Row[Row.Table.PrimaryKey[0]] = -(int)Row[Row.Table.PrimaryKey[0]];
			}

			/// <summary>
			/// For each table of the collection, moves foreign keys that point at parents inserted
			/// earlier in this job to the parents' database keys. It then writes the table through
			/// Db.UpdateDataTable, with DataSet_RowUpdated as the per-row callback.
			/// </summary>
			internal void Update(TableUpdateInfo.TableUpdateInfoCollection TableUpdateInfos)
			{
				foreach (TableUpdateInfo TableUpdateInfo in TableUpdateInfos)
				{
					DataTable Table = TableUpdateInfo.Table;

					// The property maps a parent table namespace to the name of this table's
					// foreign key column; a table without it is written unchanged.
					Dictionary<string, string> Constraints = Table.ExtendedProperties[ExProp_Constraints] as Dictionary<string, string>;
					if (Constraints != null)
					{
						foreach (KeyValuePair<string, string> Constraint in Constraints)
						{
							List<PrimaryKeyChangeInfo> ChangeInfos;
							if (InsertedRows.TryGetValue(Constraint.Key, out ChangeInfos))
							{
								DataColumn FKColumn = Table.Columns[Constraint.Value];
								Stack<DataRow> FKRows = new Stack<DataRow>();
								foreach (PrimaryKeyChangeInfo ChangeInfo in ChangeInfos)
								{
									// Matches on the temporary key the parent row had before it
									// was saved, so this must run before this table is written;
									// in a table related to the parent (the change set) the
									// relation has cascaded the negated key into it.
									// Only current rows are searched, so deleted rows keep their
									// old foreign key value.
									DataRow[] FKRowsToChange = Table.Select(String.Format("{0}={1} OR {0}={2}", Constraint.Value, ChangeInfo.oldPK, -ChangeInfo.oldPK), null, DataViewRowState.CurrentRows);
									foreach (DataRow FKRowToChange in FKRowsToChange)
									{
										// Example: a parent with temporary key -1 saved as 57
										// moves child values -1 or 1 to -57 here, and to 57 in the
										// loop below.
										FKRowToChange[FKColumn] = -ChangeInfo.newPK;
										FKRows.Push(FKRowToChange);
									}
								}
								// Turns each negated value set above into the positive database
								// key, in reverse order of setting.
								while (FKRows.Count > 0)
								{
									DataRow FKRowToChange = FKRows.Pop();
									FKRowToChange[FKColumn] = -(int)FKRowToChange[FKColumn];
								}
							}
						}
					}

					Db.UpdateDataTable(Table, TableUpdateInfo.SqlSelect, DataSet_RowUpdated, true);
					// If UpdateBreakingException is set when the write returns, it is traced and
					// thrown, so later tables in the collection and later collections are not
					// written.
					if (UpdateBreakingException != null)
					{
						if (Loader.PublicTrace.TraceWarning)
							Trace.WriteLine(String.Format(
								"Update: #Warning# Update failed: SQL: {1} | MSG: {0}", UpdateBreakingException.Message, TableUpdateInfo.SqlSelect), sTraceUpdate);
						throw UpdateBreakingException;
					}
				}
			}

			internal void DataSet_RowUpdating(object sender, DbAccessHelpers.KITRowUpdatingEventArgs e)
			{
			}

			/// <summary>
			/// Runs for each row the adapter writes. It reports progress and passes errors to
			/// HandleRowUpdatedError. For an insert it records the database key instead of letting
			/// the row complete normally.
			/// </summary>
			internal void DataSet_RowUpdated(object sender, DbAccessHelpers.KITRowUpdatedEventArgs KITArgs)
			{
				RowUpdatedEventArgs e = KITArgs.EventArgs;
				ProgressNxtRow();
				if (e.Status == UpdateStatus.ErrorsOccurred)
				{
					HandleRowUpdatedError(e);
				}
				else if (e.StatementType == StatementType.Insert)
				{
					// Only the first key column is read and cast to int, so tables with inserts
					// need a single integer key.
					List<PrimaryKeyChangeInfo> ProcessInfos = EnsureTableInsertsExists(e.Row.Table.Namespace);
					DataColumn PKColumn = e.Row.Table.PrimaryKey[0];
					int PK = (int)e.Row[PKColumn];
					ProcessInfos.Add(new PrimaryKeyChangeInfo(e.Row, PKColumn, PK, (int)KITArgs.DbPrimaryKeyAfterInsert));
					// The negated temporary key is what the foreign key Select in Update matches;
					// through a change-set relation it also cascades into child rows.
					e.Row[PKColumn] = -PK;
					// The row is registered for refresh later, in FinishInsertedRowInfos, once its
					// key is final.
					e.Status = UpdateStatus.SkipCurrentRow;
				}
				// Rows still at Continue were written normally. Any other status on a non-insert
				// row counts as an error, but the row is still registered.
				if (e.Status == UpdateStatus.Continue)
					RegisterRowAsRefreshInfo(e.Row);
				else
				{
					if (e.StatementType != StatementType.Insert)
					{
						_UpdateHadErrors = true;
						RegisterRowAsRefreshInfo(e.Row);
					}
				}
			}

			bool _UpdateHadErrors;
			internal Exception UpdateBreakingException;
			/// <summary>
			/// True once a non-insert row ended with a status other than Continue, or an exception
			/// stopped the update.
			/// </summary>
			public bool UpdateHadErrors
			{
				get
				{
					return _UpdateHadErrors || UpdateBreakingException != null;
				}
			}

			/// <summary>
			/// Files the row under its table namespace and primary key, creating the inner
			/// dictionary and list as needed; one key may collect several rows.
			/// </summary>
			private void RegisterRowAsRefreshInfo(DataRow Row)
			{
				DataTable Table = Row.Table;
				Dictionary<PrimaryKey, List<DataRow>> RowsForTable;
				List<DataRow> RowsWithKey;
				PrimaryKey PK = new PrimaryKey(Row);
				if (!RowsForRefresh.TryGetValue(Table.Namespace, out RowsForTable))
				{
					RowsForTable = new Dictionary<PrimaryKey, List<DataRow>>();
					RowsForRefresh.Add(Table.Namespace, RowsForTable);
				}
				if (!RowsForTable.TryGetValue(PK, out RowsWithKey))
				{
					RowsWithKey = new List<DataRow>();
					RowsForTable.Add(PK, RowsWithKey);
				}
				RowsWithKey.Add(Row);
				if (CollectNetworkUpdateInfos)
				{
					// find the earliest change time of today per table (target: set of changed tables for re-downloading specific stuff)
					try
					{
						if (Table.ExtendedProperties.ContainsKey(cTouchDate))
						{
							DataRowState RowState = Row.RowState;
							// A deleted row's values cannot be read, so the deletion is undone for
							// the read and redone in the finally block.
							if (RowState == DataRowState.Deleted)
								Row.RejectChanges();
							try
							{
								object Temp = Row[(string)Table.ExtendedProperties[cTouchDate]];
								DateTime NewTouchDate;
                                // Deleted rows and rows without a date value use the current time.
                                if (Temp is DateTime && RowState != DataRowState.Deleted)
                                    NewTouchDate = (DateTime)Temp;
								else
									NewTouchDate = DateTime.Now;
								DateTime TouchDate;
								// The table name is the namespace after TableTypingNamespace and
								// one separator character.
								string TableName = Table.Namespace.Substring(TableTypingNamespace.Length + 1);
								// Keeps the earliest time after midnight today. With 10:00 stored,
								// 09:30 replaces it, 11:00 does not, and a time from yesterday is
								// ignored.
								if (!NetworkUpdateInfos.TryGetValue(TableName, out TouchDate))
								{
									if (NewTouchDate > DateTime.Today)
										NetworkUpdateInfos[TableName] = NewTouchDate;
								}
								else
								{
									if (NewTouchDate > DateTime.Today && NewTouchDate < TouchDate)
										NetworkUpdateInfos[TableName] = NewTouchDate;
								}
							}
							finally
							{
								// Deletes again only if the row was deleted and the reject above
								// changed its state.
								if (Row.RowState != RowState && RowState == DataRowState.Deleted)
									Row.Delete();
							}
						}
					}
					catch (Exception)
					{
						// Stops in an attached debugger before passing the exception on.
						if (Debugger.IsAttached)
							Debugger.Break();
						throw;
					}
				}
			}

			/// <summary>
			/// Hooked to both transaction end events. On the first call with collected times, it
			/// unhooks itself from both and sends each table name with its earliest time.
			/// </summary>
			internal bool NetworkRefreshCallback(DbAccessHelpers Db)
			{
				if (NetworkUpdateInfos.Count > 0)
				{
					KeyValuePair<string, DateTime>[] changedTableTimeStamps = new KeyValuePair<string, DateTime>[NetworkUpdateInfos.Count];
					Int32 i = 0;
					foreach (KeyValuePair<string, DateTime> kvp in NetworkUpdateInfos)
						changedTableTimeStamps[i++] = kvp;
					// only notify about changes once per DataSet!
					Db.TransactionCancelled -= NetworkRefreshCallback;
					Db.TransactionCommitted -= NetworkRefreshCallback;
					if (!TableUpdateRequestNotify(Db, changedTableTimeStamps))
						Trace.WriteLineIf(Loader.PublicTrace.TraceWarning, "-> fehlgeschlagen!", "TableUpdateRequestNotify");
				}
				// With nothing collected, it neither unhooks nor notifies.
				return false; // remove calback
			}

			/// <summary>
			/// Accepts any object, but acts only on a DataSet, which it passes to
			/// PerformRefreshFrom.
			/// </summary>
			private void PerformRefreshCaller(object RefreshSet)
			{
				if (RefreshSet is DataSet)
					DBM.PerformRefreshFrom((DataSet)RefreshSet);
			}
		}

        sealed class TableCombinationKey : ArrayKey
        {
			public TableCombinationKey(List<RowUpdateInfo> RowsForMerge)
			{
				// One slot per entry, holding that entry's TableForUpdate in list order.
				Keys = new object[RowsForMerge.Count];
				for(int i = 0;i<RowsForMerge.Count;i++)
					((object[])Keys)[i] = RowsForMerge[i].TableForUpdate;
			}
        }

		sealed class RowUpdateInfo
		{
			/// <summary>
			/// Groups rows by primary key, with one entry per row and target table; duplicates are
			/// kept.
			/// </summary>
			public static void AddToRowsForUpdate(Dictionary<PrimaryKey, List<RowUpdateInfo>> RowsForUpdate, DataRow Row, TableUpdateInfo TableForUpdate)
			{
				List<RowUpdateInfo> UpdateInfosForKey;
				PrimaryKey PK = new PrimaryKey(Row);
				if (!RowsForUpdate.TryGetValue(PK, out UpdateInfosForKey))
				{
					UpdateInfosForKey = new List<RowUpdateInfo>();
					RowsForUpdate.Add(PK, UpdateInfosForKey);
				}
				UpdateInfosForKey.Add(new RowUpdateInfo(Row, TableForUpdate));
			}

			public RowUpdateInfo(DataRow Row, TableUpdateInfo TableForUpdate)
			{
				this._Row = Row;
				this._TableForUpdate = TableForUpdate;
			}

			private DataRow _Row;
			public DataRow Row
			{
				get
				{
					return _Row;
				}
			}

			private TableUpdateInfo _TableForUpdate;
			public TableUpdateInfo TableForUpdate
			{
				get
				{
					return _TableForUpdate;
				}
			}
		}

		/// <summary>
		/// This class is used internally to store commands for the update process. For each DataTable in a DataSet a new TableUpdateInfo has to be created.
		/// The sorting is needed because of possible foreign keys on tables. If a foreign key points to a row in another table and this row has been inserted
		/// into the table the foreign key points at there must be inserted too.
		/// </summary>
		sealed class TableUpdateInfo
		{
			public static void AddToTablesForUpdate(Dictionary<string, TableUpdateInfoCollection> TablesForUpdate, LinkedList<TableUpdateInfoCollection> InsertSorting, DataTable Table, string SqlSelect, RequiredUpdateTypes UpdateActions)
			{
				AddToTablesForUpdate(TablesForUpdate, InsertSorting, Table, Table, SqlSelect, UpdateActions);
			}

			/// <summary>
			/// SourceTable supplies the foreign key constraints; Table supplies the columns and
			/// namespace. The overload above passes the same table for both.
			/// </summary>
			public static void AddToTablesForUpdate(Dictionary<string, TableUpdateInfoCollection> TablesForUpdate, LinkedList<TableUpdateInfoCollection> InsertSorting, DataTable SourceTable, DataTable Table, string SqlSelect, RequiredUpdateTypes UpdateActions)
			{
				TableUpdateInfoCollection LookInfos = EnsureTableUpdateInfoExists(TablesForUpdate, Table.Namespace);
				LookInfos.Add(new TableUpdateInfo(Table, SqlSelect, UpdateActions));
				// Actions of all tables that share a namespace are ORed together.
				LookInfos.UpdateActions |= UpdateActions;

				// Mask 3 covers the Insert and Update bits; a collection that only deletes adds no
				// parent dependencies.
				if ((LookInfos.UpdateActions & RequiredUpdateTypes.InsertUpdate) != 0)
				{
					// sortorder für Updates...
					foreach (Constraint Constr in SourceTable.Constraints)
						if (Constr is ForeignKeyConstraint)
							if (Object.ReferenceEquals(Table, SourceTable) || Table.Columns.Contains(((ForeignKeyConstraint)Constr).Columns[0].ColumnName))
							{
								string InfoTableName = ((ForeignKeyConstraint)Constr).RelatedTable.Namespace;
								TableUpdateInfoCollection NeedUpdateInfo = EnsureTableUpdateInfoExists(TablesForUpdate, InfoTableName);
								// A parent collection not yet placed goes to the front of the
								// list.
								if (!NeedUpdateInfo.IsConnected)
									InsertSorting.AddFirst(NeedUpdateInfo.SortNode);
								// Each dependency is recorded once, and never on the collection
								// itself.
								if (!Object.ReferenceEquals(NeedUpdateInfo, LookInfos) && !LookInfos.RequiredTablesForUpdateEntries.Contains(NeedUpdateInfo))
									LookInfos.RequiredTablesForUpdateEntries.Add(NeedUpdateInfo);
							}
				}
				// A new collection goes right after its first parent, or to the front when it has
				// none; Sort fixes the rest.
				if (!LookInfos.IsConnected)
				{
					if (LookInfos.RequiredTablesForUpdateEntries.Count > 0)
						InsertSorting.AddAfter(LookInfos.RequiredTablesForUpdateEntries[0].SortNode, LookInfos.SortNode);
					else
						InsertSorting.AddFirst(LookInfos.SortNode);
				}
			}

            /// <summary>
            /// Walks the list and moves any collection that still needs an unsorted parent to just
            /// after that parent. Example: [Orders, Customers], with Orders needing Customers,
            /// becomes [Customers, Orders]. Customers is then marked sorted, and Orders finds its
            /// need met and, being last, ends the walk.
            /// </summary>
            public static void Sort(Dictionary<string, TableUpdateInfoCollection> TablesForUpdate, LinkedList<TableUpdateInfoCollection> InsertSorting)
			{
				LinkedListNode<TableUpdateInfoCollection> Node = InsertSorting.First;
				Dictionary<int, TableUpdateInfoCollection> AlreadySorted = new Dictionary<int, TableUpdateInfoCollection>();

				while (Node != null)
				{
					TableUpdateInfoCollection UpdateInfo = Node.Value;
					List<TableUpdateInfoCollection> NeedInsertInfos;
					// InfosMissing also deletes met requirements, so
					// RequiredTablesForUpdateEntries shrinks during sorting.
					while ((NeedInsertInfos = Node.Value.InfosMissing(AlreadySorted)).Count == 0)
					{
						if (Node == InsertSorting.Last)
							return;
						// all requesst are meet...
						AlreadySorted.Add(UpdateInfo.IDInDictionary, UpdateInfo);
						UpdateInfo.Sorted = true;
						Node = Node.Next;
						UpdateInfo = Node.Value;
					}
					// some requests are missing...
					LinkedListNode<TableUpdateInfoCollection> Next = Node.Next;
					InsertSorting.Remove(Node);
					TableUpdateInfoCollection InfoToInser = NeedInsertInfos[0];
					// If the table we depend on also depends on this one, directly or through other
					// tables, no order can supply keys to the others, so the update is refused.
					if(Requires(InfoToInser, Node.Value, new List<TableUpdateInfoCollection>()))
						throw new Exception("Circular Related Tables are all containing Inserts! Update is not allowed!");
					InsertSorting.AddAfter(InfoToInser.SortNode, Node);
					Node = Next; UpdateInfo = Node.Value;
				}
			}

			/// <summary>
			/// Depth-first search over the remaining requirements: true when Target is reached from
			/// From. Visited keeps any collection from being searched twice.
			/// </summary>
			private static bool Requires(TableUpdateInfoCollection From, TableUpdateInfoCollection Target, List<TableUpdateInfoCollection> Visited)
			{
				if (Object.ReferenceEquals(From, Target))
					return true;
				if (Visited.Contains(From))
					return false;
				Visited.Add(From);
				foreach (TableUpdateInfoCollection Required in From.RequiredTablesForUpdateEntries)
					if (Requires(Required, Target, Visited))
						return true;
				return false;
			}

			private static TableUpdateInfoCollection EnsureTableUpdateInfoExists(Dictionary<string, TableUpdateInfoCollection> TablesForUpdate, string TableNamespace)
			{
				TableUpdateInfoCollection LookInfos;
				if (!TablesForUpdate.TryGetValue(TableNamespace, out LookInfos))
				{
					LookInfos = new TableUpdateInfoCollection();
					TablesForUpdate.Add(TableNamespace, LookInfos);
                    // Ids start at 1 in insertion order; Sort uses them as keys of its set of
                    // sorted collections.
                    LookInfos.IDInDictionary = TablesForUpdate.Count;
				}
				return LookInfos;
			}

			/// <summary>
			/// All TableUpdateInfos of one table namespace, with the parents it must follow and its
			/// own list node.
			/// </summary>
			internal sealed class TableUpdateInfoCollection : List<TableUpdateInfo>
			{
				public TableUpdateInfoCollection()
					: base()
				{
					// The node is created once, so the collection sits in the sort list at most
					// once and can be moved with Remove and AddAfter.
					SortNode = new LinkedListNode<TableUpdateInfoCollection>(this);
				}
				internal List<TableUpdateInfoCollection> RequiredTablesForUpdateEntries = new List<TableUpdateInfoCollection>();
				internal bool Sorted;
				internal int IDInDictionary;
				internal bool IsConnected { get { return SortNode.List != null; } }
				internal LinkedListNode<TableUpdateInfoCollection> SortNode;
				internal RequiredUpdateTypes UpdateActions;

				/// <summary>
				/// Removes requirements whose id is in AvailableInfos and returns the same, now
				/// shorter, list rather than a copy.
				/// </summary>
				internal List<TableUpdateInfoCollection> InfosMissing(Dictionary<int, TableUpdateInfoCollection> AvailableInfos)
				{
					Stack<TableUpdateInfoCollection> KnownInfos = new Stack<TableUpdateInfoCollection>();
					foreach (TableUpdateInfoCollection RequestInfo in RequiredTablesForUpdateEntries)
						if (AvailableInfos.ContainsKey(RequestInfo.IDInDictionary))
							KnownInfos.Push(RequestInfo);
					while (KnownInfos.Count > 0)
						RequiredTablesForUpdateEntries.Remove(KnownInfos.Pop());
					return RequiredTablesForUpdateEntries;
				}
			}

			/// <summary>
			/// Flags Insert 1, Update 2 and Delete 4; the other values are their combinations.
			/// </summary>
			public enum RequiredUpdateTypes
			{
				None = 0,
				Insert = 1,
				Update = 2,
				InsertUpdate = 3,
				Delete = 4,
				InsertDelete = 5,
				UpdateDelete = 6,
				All = 7
			}

			public TableUpdateInfo(DataTable Table, string SqlSelect, RequiredUpdateTypes UpdateActions)
			{
				_SqlSelect = SqlSelect;
				_Table = Table;
				_UpdateActions = UpdateActions;
			}

			public DataTable Table { get { return _Table; } }
			private DataTable _Table;

			public string SqlSelect { get { return _SqlSelect; } }
			private string _SqlSelect;

			public RequiredUpdateTypes UpdateActions { get { return _UpdateActions; } }
			private RequiredUpdateTypes _UpdateActions;

			public override bool Equals(object obj)
			{
				return Object.ReferenceEquals(this, obj);
			}

			public override int GetHashCode()
			{
				// Includes the object's own hash, matching the identity equality above.
				return base.GetHashCode() ^ Table.GetHashCode() ^ SqlSelect.GetHashCode();
			}

			public override string ToString()
			{
				return String.Format("{0}:{1}", Table, UpdateActions);
			}
		}

		protected sealed partial class PrimaryKey : ArrayKey
		{
			public object this[int index]
			{
				get
				{
					return ((object[])this.Keys)[index];
				}
			}
			public int KeysCount
			{
				get
				{
					return ((object[])this.Keys).Length;
				}
			}
			public static IComparer<PrimaryKey> Comparer
			{
				get
				{
					if (_Comparer == null)
						_Comparer = new PrimaryKeyComparer();
					return _Comparer;
				}
			}

			/// <summary>
			/// Per MainTableKey, lists the distinct primary keys of the rows added for it; the
			/// dictionary is created on first use.
			/// </summary>
			internal void AddMainTableInfo(DataRow dataRow, ArrayKey MainTableKey)
			{
				if (MainTableInfos == null)
					MainTableInfos = new Dictionary<ArrayKey, List<PrimaryKey>>();
				List<PrimaryKey> PKs;
				if (!MainTableInfos.TryGetValue(MainTableKey, out PKs))
				{
					PKs = new List<PrimaryKey>();
					MainTableInfos.Add(MainTableKey, PKs);
				}
				PrimaryKey me = new PrimaryKey(dataRow);
				if (!PKs.Contains(me))
					PKs.Add(me);
			}

			sealed class PrimaryKeyComparer : IComparer<PrimaryKey>
			{
				/// <summary>
				/// Compares position by position over the shorter key; the first difference
				/// decides, and with none the shorter key sorts first. Example: (1, "a") sorts
				/// before (1, "b"), and (1) before (1, 2).
				/// </summary>
				public int Compare(PrimaryKey x, PrimaryKey y)
				{
					Type[] xTypes = x.Types;
					Type[] yTypes = y.Types;
					int CheckMax = Math.Min(((object[])x.Keys).Length, ((object[])y.Keys).Length);
					int Result = 0;
					for (int i = 0; i < CheckMax && Result == 0; i++)
					{
						// Each compared position must hold the same type in both keys, otherwise
						// the keys are rejected.
						if (!Object.ReferenceEquals(xTypes[i], yTypes[i]))
							throw new ArgumentException("PrimaryKeys are not of compatible Tables!");
						IComparable xIC = ((object[])x.Keys)[i] as IComparable;
						if (xIC != null)
							Result = System.Collections.Comparer.DefaultInvariant.Compare(xIC, ((object[])y.Keys)[i]);
						else
							Result = Comparer<int>.Default.Compare(((object[])x.Keys)[i].GetHashCode(), ((object[])y.Keys)[i].GetHashCode());
					}
					if (Result != 0)
						return Result;
					return Comparer<int>.Default.Compare(((object[])x.Keys).Length, ((object[])y.Keys).Length);
				}
			}
		}
		#endregion
		#endregion
	}
	#endregion
}
