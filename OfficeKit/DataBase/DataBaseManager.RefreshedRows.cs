using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Diagnostics;
using System.Resources;
using System.Runtime.ConstrainedExecution;
using System.Runtime.Remoting.Lifetime;
using System.Security.Permissions;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Web;

using IxvoTia.OfficeKit.Data;
using IxvoTia.OfficeKit.Data.Conditions;
using IxvoTia.OfficeKit.Data.Conditions.Compare;
using IxvoTia.OfficeKit.Data.Conditions.Logic;
using IxvoTia.OfficeKit.Data.Conditions.Objects;
using IxvoTia.OfficeKit.Helpers;
using IxvoTia.OfficeKit.LifetimeServices;
using IxvoTia.OfficeKit.Plugin;
using IxvoTia.OfficeKit.Plugin.HandlingInterfaces;
using IxvoTia.OfficeKit.Plugin.PluginInterfaces;
using IxvoTia.OfficeKit.RemoteLoader;

namespace IxvoTia.OfficeKit.DataBase
{
	/// <summary>
	/// Der <see cref="DataBaseManager"/> ist für die gesamte Datenbankkommunikation von OfficeKit zuständig.
	/// Jedes Java- oder Windows-Form melden sich beim ihm als ein <see cref="DataBaseManager.RefreshService"/>, 
	/// um automatisch benachrichtigt zu werden, sobald ein "BigRefresh" notwendig ist bzw. von einem der angemeldeten 
	/// Services verlangt wird.<br/>
	/// Die Java-Anwendung von OfficeKit stellt mittlerweile hauptsächlich nur noch die interne GUI zur Verfügung, da die Performance von Java zu gering ist.<br/>
	/// Trotzdem muss das Bigrefresh-System von Java aus regelbar sein, da so die GUI von Java aus über detaillierte Sachen informiert werden kann.
	/// </summary>
	public sealed partial class DataBaseManager : DataBaseManagerBase, IDataBaseManager
	{
		/// <summary>
		/// To ease the usage of different applications (e. g. each Java-Form) within
		/// OfficeKit, this object's purpose is to register public services, e. g. to
		/// use for <see cref="IDataBaseManager.RegisterRefresh"/> or <see cref="IDataBaseManager.UnregisterRefresh"/>.
		/// </summary>
		protected sealed partial class RefreshService : KITDisposableMarshalByRefObject, global::IxvoTia.OfficeKit.Data.IRefreshService
		{
			#region BigRefreshSet

			/// <summary>
			/// sGeloescht can be used to detect DeleteFlagConditions in a SqlConditionObject by using
			/// string.Contains.
			/// </summary>
			private static EQUAL<eBit> Geloescht = new EQUAL<eBit>(new DBFIELD<eBit>("Geloescht"),
				CONST_LITERAL.FALSE_BIT);
			/// <summary>
			/// Parentheses are stripped so that the text can be found with string.Contains inside a
			/// larger condition, whose rendering may nest or regroup the parentheses differently.
			/// </summary>
			private static string sGeloescht = Regex.Replace(Geloescht.ToString(), @"\(|\)", "");
			#endregion BigRefreshSet

			private sealed class ThreadRemember: IDisposable
			{
				private RefreshService RS = null;

				private Thread _CallingThread;

				private bool disposed = false;
				public bool RefreshAllowed = true;

				public ThreadRemember(RefreshService RS)
				{
					this.RS = RS;
					this._CallingThread = Thread.CurrentThread;

					this.RS.CallingThread.Add(this);
					// The owner records which service owns the refresh on this thread. Dispose
					// removes the entry again, so every instance must be disposed on a path that
					// always runs.
					this.RS.Owner.RunningRefreshServiceOwners[CallingThread] = this.RS.OwnerShipInfo;
				}

				public Thread CallingThread
				{
					get { return _CallingThread; }
				}

				public void Dispose()
				{
					Dispose(true);
					GC.SuppressFinalize(this);
				}

				private void Dispose(bool disposing)
				{
					// The guard keeps a second Dispose call from removing entries twice. The
					// finalizer path touches no managed state.
					if (disposed) return;
					disposed = true;
					if (disposing)
					{
						RS.CallingThread.Remove(this);
						RS.Owner.RunningRefreshServiceOwners.Remove(CallingThread);

						_CallingThread = null;
						RS = null;
					}
				}

				~ThreadRemember()
				{
					Dispose(false);
				}
			}

			/// <summary>
			///	RefreshFlag reflects in what way refreshes can be done.
			/// </summary>
			private enum RefreshFlag
			{
				/// <summary>
				///Every type of remote refresh is disabled
				/// </summary>
				NoRefresh = 0, 
				/// <summary>
				/// Local refreshs are allowed
				/// </summary>
				ForegroundAllowed = IsRefreshAllowed,
				/// <summary>
				/// Remote Refreshs are allowed
				/// </summary>
				IsRefreshAllowed = 1,
				/// <summary>
				/// Background Calls can be performed
				/// </summary>
				IsBackground = 2,
				/// <summary>
				/// Is allowed to call Foreground and Background, thus <code>IsRefreshAllowed + IsBackground = 3</code>
				/// </summary>
				BackgroundAllowed = IsRefreshAllowed + IsBackground, 
			}

			#region RefreshService Members
			public SqlConditionObject ExtraRefreshCondition
			{
				get
				{
					return _ExtraRefreshCondition;
				}
				set
				{
					_ExtraRefreshCondition = value;
				}
			}

			private void AddRefreshedRows_Online(DataTable dataTable, IRefreshTableHelper TableHelper, List<PrimaryKey> RequestedRowKeys, List<PrimaryKey> AddedRowKeys, SqlConditionObject<bool> Cond)
			{
				if (Loader.PublicTrace.TraceError)
					Trace.WriteLineIf(AddedRowKeys.Count != 0 && TableHelper.isChoice == false && TableHelper.isMainTable == false,
						@"AddRefreshedRows_Online: #Error# Hinzufügen nicht verlangter Zeilen zu einem abhängigen Relations-Untertable ist verboten!",
					sTraceRefreshService);

				DataTable dataTableGet;
				DataBaseManagerBase.TableDefinition td = TableHelper.TableDefinition;

				// The extra refresh condition only applies to the main table, and only when it is
				// set and is not the literal TRUE.
				bool isConditionMain = (TableHelper.isMainTable && SqlConditionObject<bool>.IsNullOrTRUE(_ExtraRefreshCondition) == false);
				SqlConditionObject<bool> WhereCondition = CONST_LITERAL.TRUE_BOOL;
				bool hasDeleteFlagCondition = false;
				if (TableHelper.isMainTable)
				{
					// Unless the flags are exactly IsRefreshAllowed, the service's own Condition
					// is combined with the table's WhereRestriction. A missing or TRUE side is
					// dropped instead of being ANDed.
					if (RefreshFlags != RefreshFlag.IsRefreshAllowed)
					{
						if (SqlConditionObject<bool>.IsNullOrTRUE(td.WhereRestriction))
							WhereCondition = Condition;
						else if (SqlConditionObject<bool>.IsNullOrTRUE(Condition))
							WhereCondition = (SqlConditionObject<bool>)td.WhereRestriction;
						else
							WhereCondition = new AND(Condition, (SqlConditionObject<bool>)td.WhereRestriction);
					}
					else
					{
						if (isConditionMain)
						{
							WhereCondition = (SqlConditionObject<bool>)_ExtraRefreshCondition;
							hasDeleteFlagCondition = HasDeleteFlagCondition((SqlConditionObject<bool>)td.WhereRestriction);
						}
						else
							hasDeleteFlagCondition = HasDeleteFlagCondition((SqlConditionObject<bool>)td.WhereRestriction);
					}
					// The final WhereCondition is checked too, so a delete-flag test in either the
					// restriction or the chosen condition enables the Geloescht handling below.
					hasDeleteFlagCondition |= HasDeleteFlagCondition(WhereCondition);
				}
				else if (TableHelper.isChoice && SqlConditionObject<bool>.IsNullOrTRUE(td.WhereRestriction) == false)
				{
					WhereCondition = (SqlConditionObject<bool>)td.WhereRestriction;
					hasDeleteFlagCondition = HasDeleteFlagCondition(WhereCondition);
				}

				string MinimalSelect = (string)dataTable.ExtendedProperties[@"SELECT"];

				List<object> RowKeys = new List<object>();
				List<object> RowFilter = new List<object>();

				// These arrays run parallel to RowKeys and are indexed by i, one slot per
				// requested key. Only the first key column is used, so composite keys are reduced
				// to their first value.
				DataRowState[] RowStates = new DataRowState[RequestedRowKeys.Count];
				string[] RowErrors = new string[RequestedRowKeys.Count];
				bool[] RemoteRefreshFlags = new bool[RequestedRowKeys.Count];

				DataRowState[] RowStatesAdd = new DataRowState[AddedRowKeys.Count];
				string[] RowErrorsAdd = new string[AddedRowKeys.Count];

				int i = 0;
				Dictionary<PrimaryKey, List<DataRow>> RefreshSet;
				if (RefreshPool.TryGetValue(dataTable.Namespace, out RefreshSet) == false)
				{
					foreach (PrimaryKey RowKey in RequestedRowKeys)
					{
						RowKeys.Add(RowKey[0]);
						RowStates[i] = DataRowState.Unchanged;
						RemoteRefreshFlags[i] = false;
						RowErrors[i++] = string.Empty;
					}

					if (Loader.PublicTrace.TraceError)
						Trace.WriteLineIf(AddedRowKeys.Count != 0, @"AddRefreshedRows_Online: #Error# Hinzugefügte RefreshRows ohne zugehörigen RefreshTable!",
							sTraceRefreshService);
				}
				else
				{
					foreach (PrimaryKey RowKey in RequestedRowKeys)
					{
						List<DataRow> RefreshedDataRows;
						if (RefreshSet.TryGetValue(RowKey, out RefreshedDataRows))
						{
							DataRow DeleteFlagCheckRow = RefreshedDataRows[0];
							// Only with a delete-flag condition active does an unchanged row whose
							// Geloescht is true count as deleted. The reload would no longer
							// return such a row, so it must be removed from the cache.
							if (hasDeleteFlagCondition
							 && DeleteFlagCheckRow.RowState == DataRowState.Unchanged
							 && DeleteFlagCheckRow.Table.Columns.Contains(@"Geloescht")
							 && object.Equals(DeleteFlagCheckRow["Geloescht"], true))
								RowStates[i] = DataRowState.Deleted;
							else
								RowStates[i] = DeleteFlagCheckRow.RowState;
							RowKeys.Add(RowKey[0]);
							// The NETWORK marker on the source table is carried over to the
							// refreshed row, and handled in the default case below.
							RemoteRefreshFlags[i] = DeleteFlagCheckRow.Table.ExtendedProperties.ContainsKey(@"NETWORK");
							RowErrors[i++] = DeleteFlagCheckRow.RowError;
						}
						else
						{
							RowKeys.Add(RowKey[0]);
							RowStates[i] = DataRowState.Unchanged;
							RemoteRefreshFlags[i] = false;
							RowErrors[i++] = string.Empty;
						}
					}

					// The index restarts at 0 because the added-row arrays are filled
					// independently of the requested-row arrays.
					i = 0;
					foreach (PrimaryKey RowKey in AddedRowKeys)
					{
						List<DataRow> RefreshedDataRows;
						if (RefreshSet.TryGetValue(RowKey, out RefreshedDataRows))
						{
							if (Loader.PublicTrace.TraceError)
								Trace.WriteLineIf(RefreshedDataRows[0].RowState != DataRowState.Added,
									"AddRefreshedRows_Online: #Error# Nur hinzugefügte Zeilen dürfen gegen Bedingungen getestet werden!", sTraceRefreshService);

							RowStatesAdd[i] = DataRowState.Added;
							RowFilter.Add(RowKey[0]);
							RowErrorsAdd[i++] = RefreshedDataRows[0].RowError;
						}
						else if (Loader.PublicTrace.TraceError)
							Trace.WriteLine(@"AddRefreshedRows_Online: Hinzugefügte RefreshRows ohne zugehörige Einträge im RefreshPool!",
								sTraceRefreshService);
					}
				}

				string RowKeyName = td.GetPrimaryKeyFullNameSelect();
				// The sentinel "-1" keeps the IN list non-empty, so the generated clause stays
				// valid SQL even when no requested keys were collected.
				sqlIN RowKeyClause = new sqlIN(RowKeyName, RowKeys);
				RowKeyClause.right.Add("-1");

				dataTableGet = dataTable.Clone();
				lock (RefreshDb)
				{
					DataBaseTypes dbtype = RefreshDb.GetDbType();

					if (RowFilter.Count > 0)
					{
						sqlIN RowFilterClause = new sqlIN(RowKeyName, RowFilter);
						// The sentinel "-1" keeps this IN list non-empty as well, although this
						// branch is only reached when RowFilter has entries.
						RowFilterClause.right.Add("-1");

						List<object> Params = new List<object>();
						StringBuilder Command = new StringBuilder();
						Command.Append(MinimalSelect);

						// Requested rows are loaded by key alone, restricted only by the extra
						// refresh condition. Added rows are loaded only if they still satisfy
						// WhereCondition, and rows matching Cond are loaded as well. The
						// parentheses group these alternatives as (keys AND extra) OR ((filter AND
						// where) OR (Cond AND extra)).
						Command.Append(" WHERE ((");
						((sqlStatement)RowKeyClause).CreateSQLClause(Command);

						if (isConditionMain)
						{
							Command.Append(") AND (");
							DbAccessHelpers.RenderSqlCondition(dbtype, Command, (SqlConditionObject<bool>)_ExtraRefreshCondition, Params);
						}

						Command.Append(")) OR (((");
						((sqlStatement)RowFilterClause).CreateSQLClause(Command);
						Command.Append(") AND (");
						DbAccessHelpers.RenderSqlCondition(dbtype, Command, WhereCondition, Params);

						if (Cond != null)
						{
							Command.Append(")) OR ((");
							DbAccessHelpers.RenderSqlCondition(dbtype, Command, Cond, Params);
							if (isConditionMain)
							{
								Command.Append(") AND (");
								DbAccessHelpers.RenderSqlCondition(dbtype, Command, (SqlConditionObject<bool>)_ExtraRefreshCondition, Params);
							}
						}

						Command.Append(")))");

						RefreshDb.FillTable(dataTableGet, Command.ToString(), MissingSchemaAction.AddWithKey, Params.ToArray());
					}
					else
					{
						StringBuilder Cmd = new StringBuilder();
						List<object> Prms = new List<object>();
						Cmd.Append(MinimalSelect);

						Cmd.Append(" WHERE ((");
						((sqlStatement)RowKeyClause).CreateSQLClause(Cmd);

						if (Cond != null)
							DbAccessHelpers.RenderSqlCondition(dbtype, Cmd.Append(") OR ("), Cond, Prms);

						Cmd.Append("))");

						// Without added rows, the extra refresh condition wraps the whole
						// key-or-Cond clause rather than only the key part, unlike the branch
						// above.
						if (isConditionMain)
						{
							Cmd.Append(" AND (");
							DbAccessHelpers.RenderSqlCondition(dbtype, Cmd, (SqlConditionObject<bool>)_ExtraRefreshCondition, Prms).Append(')');
						}

						RefreshDb.FillTable(dataTableGet, Cmd.ToString(), MissingSchemaAction.AddWithKey, Prms.ToArray());
					}
				}
				ApplyTableColumns(dataTableGet, dataTable);

				// LoadDataRow and Rows.Find need a primary key. The key column named by the table
				// definition is used when none is set yet.
				if (dataTable.PrimaryKey == null || dataTable.PrimaryKey.Length == 0)
					dataTable.PrimaryKey = new DataColumn[] { dataTable.Columns[td.GetPrimaryKeyName()] };

				DataRow dataRowOld;
				DataRow dataRow;
				for (i = 0; i < RowKeys.Count; i++)
				{
					dataRowOld = dataTableGet.Rows.Find(RowKeys[i]);

					// A row of the network check brings only its key, so its delete flag is read
					// from the reloaded row: a row marked deleted counts as deleted, as above.
					if (hasDeleteFlagCondition && RemoteRefreshFlags[i] && RowStates[i] == DataRowState.Unchanged && dataRowOld != null)
					{
						DataColumn DeleteFlag = IxvoTia.OfficeKit.Shared.DataColumnParser.FindColumn(@"Geloescht", dataTableGet);
						if (DeleteFlag != null && object.Equals(dataRowOld[DeleteFlag], true))
							RowStates[i] = DataRowState.Deleted;
					}

					// A row flagged deleted without an error is not reloaded. It is re-added below
					// as a deleted placeholder so that its deletion survives the reload.
					if (RowStates[i] == DataRowState.Deleted && string.IsNullOrEmpty(RowErrors[i]))
						dataRow = null;
					else if (dataRowOld == null)
					{
						// A requested row missing from the result is skipped unless it was
						// detached. In that case a deleted placeholder row takes its place.
						if (RowStates[i] != DataRowState.Detached)
							continue;
						dataRow = null;
					}
					else
						dataRow = dataTable.LoadDataRow(dataRowOld.ItemArray, true);
					switch (RowStates[i])
					{
						case DataRowState.Detached:
						case DataRowState.Deleted:
							if (dataRow == null)
							{
								// The row is added by key only and accepted first, so that
								// Delete() marks it Deleted rather than removing a row in the
								// Added state.
								DataRow rowDel = dataTable.Rows.Add(RowKeys[i]);
								rowDel.AcceptChanges();
								rowDel.Delete();
								break;
							}
							dataRow.RowError = RowErrors[i];
							break;
						case DataRowState.Modified:
							if (Loader.PublicTrace.TraceError)
								Trace.WriteLineIf(dataRow == null,
									@"AddRefreshedRows_Online: #Error# Refresh war nicht erfolgreich! Der Datensatz konnte nicht aus der Datenbank geladen werden!",
									sTraceRefreshService);

							// If the row could not be loaded, dataRow is null here and this call
							// throws. The trace above only reports the failure.
							dataRow.SetModified();
							dataRow.RowError = RowErrors[i];
							break;
						case DataRowState.Added:
							if (Loader.PublicTrace.TraceError)
								Trace.WriteLineIf(dataRow == null,
									@"AddRefreshedRows_Online: #Error# Refresh war nicht erfolgreich! Der Datensatz konnte nicht aus der Datenbank geladen werden!",
									sTraceRefreshService);

							if (dataRow != null)
							{
								dataRow.SetAdded();
								dataRow.RowError = RowErrors[i];
							}
							else
								if (Debugger.IsAttached)
									Debugger.Break();
							break;
						default:
							if (RemoteRefreshFlags[i])
							{
								// If the row could not be loaded, dataRow is null here and this
								// throws before the trace below is written.
								dataRow.Table.ExtendedProperties[@"NETWORK"] = true;
								MarkChildrenAsNetworkRefresh(TableHelper);
							}

							if (Loader.PublicTrace.TraceError)
								Trace.WriteLineIf(dataRow == null,
									@"AddRefreshedRows_Online: #Error# Refresh war nicht erfolgreich! Der Datensatz konnte nicht aus der Datenbank geladen werden!",
									sTraceRefreshService);
							break;
					}
					// Handled rows are removed from dataTableGet, so the loops below see only rows
					// that were not yet merged. Those are rows found through Cond or the filter.
					if (dataRowOld != null)
						dataTableGet.Rows.Remove(dataRowOld);
				}

				for (i = 0; i < RowFilter.Count; i++)
				{
					DataRow dataRowAdd = dataTableGet.Rows.Find(RowFilter[i]);
					if (dataRowAdd != null)
					{
						DataRow dataRowAdded = dataTable.LoadDataRow(dataRowAdd.ItemArray, true);
						switch (RowStatesAdd[i])
						{
							case DataRowState.Added:
								if (dataRowAdded != null)
								{
									dataRowAdded.SetAdded();
									dataRowAdded.RowError = RowErrorsAdd[i];
								}
								break;
							default:
								if (Loader.PublicTrace.TraceError)
									Trace.WriteLine(@"AddRefreshedRows_Online: #Error# RowState != Added when handling Errors and RowStates of AddedRows!", sTraceRefreshService);
								break;
						}
						dataTableGet.Rows.Remove(dataRowAdd);
					}
				}


				// Leftover rows that have a pool entry get their pending state and error back.
				// Without a pool entry, leftovers are merged only for NETWORK tables, or when
				// another table joined through TF2FID has pending refreshes.
				if (RefreshSet != null)
				{
					foreach (DataRow dataRowAdd in dataTableGet.Rows)
					{
						List<DataRow> RefreshedDataRows;
						if (RefreshSet.TryGetValue(new PrimaryKey(dataRowAdd), out RefreshedDataRows))
						{
							DataRowState AS = RefreshedDataRows[0].RowState;
							string RowError = RefreshedDataRows[0].RowError;
							DataRow dataRowRefreshed = dataTable.LoadDataRow(dataRowAdd.ItemArray, true);

							switch (AS)
							{
								case DataRowState.Added:
									dataRowRefreshed.SetAdded();
									dataRowRefreshed.RowError = RowError;
									break;
								case DataRowState.Deleted:
									dataRowRefreshed.Delete();
									dataRowRefreshed.RowError = RowError;
									break;
								case DataRowState.Modified:
									dataRowRefreshed.SetModified();
									dataRowRefreshed.RowError = RowError;
									break;
								default:
									break;
							}
						}
					}
				}
				else if (dataTableGet.Rows.Count > 0)
				{
					if (dataTable.ExtendedProperties.ContainsKey(@"NETWORK"))
					{
						foreach (DataRow dataRowAdd in dataTableGet.Rows)
							dataTable.LoadDataRow(dataRowAdd.ItemArray, true);
						MarkChildrenAsNetworkRefresh(TableHelper);
						// Returns early so that the TF2FID merge below does not reload the same
						// rows a second time.
						return;
					}
					if (TableHelper.TF2FID == null)
						TableHelper.TF2FID = CreateTableFieldToFieldInfo(dataTable);
					if (TableHelper.TF2FID != null && TableHelper.TF2FID.Count > 1)
					{
						foreach (string tableName in TableHelper.TF2FID.Keys)
						{
							if (tableName == dataTable.TableName)
								continue;
							if (RefreshPool.ContainsKey(TableTypingNamespace + @"." + tableName))
							{
								foreach (DataRow dataRowAdd in dataTableGet.Rows)
									dataTable.LoadDataRow(dataRowAdd.ItemArray, true);
								break;
							}
						}
					}
				}
			}

			/// <summary>
			/// Markiert alle Kinder, die vorher als nicht geladen markiert wurden, als NETWORK.
			/// </summary>
			private void MarkChildrenAsNetworkRefresh(DataBaseManager.IRefreshTableHelper TableHelper)
			{
				foreach (DataSetFactory.TreeNode node in ((DataSetFactory.TreeNode)TableHelper).Children)
				{
					if (((IRefreshTableHelper)node).isLoaded == false)
						((IRefreshTableHelper)node).RefreshTable.ExtendedProperties[@"NETWORK"] = true;
				}
			}

			#region CheckRefreshCondition
			private bool HasDeleteFlagCondition(SqlConditionObject<bool> Condition)
			{
				if (Condition == null)
					return false;
				string ConditionText = Condition.ToString();
				// This is a plain text match. Any condition whose string form contains the
				// Geloescht comparison counts, whatever logic surrounds it.
				return ConditionText.Contains(sGeloescht);
			}
			#endregion CheckRefreshCondition

			private static void ApplyTableColumns(DataTable dataTableGet, DataTable dataTable)
			{
				// The loaded table must have a primary key, because PrimaryKey[0] is read below to
				// mark the matching copied column.
				DbManager.EnsurePrimaryKey(dataTableGet);
				if (dataTable.Columns.Count == 0)
				{
					foreach (DataColumn column in dataTableGet.Columns)
					{
						DataColumn addedColumn = dataTable.Columns.Add(column.ColumnName,
							column.DataType);
						if (column == dataTableGet.PrimaryKey[0])
							dataTable.PrimaryKey = new DataColumn[] { addedColumn };
					}
				}
				else
					throw new NotSupportedException(@"Applying Columns to table that contains Columns is not supported!");
			}

			/// <summary>
			/// Tries to add row inside known table...
			/// </summary>
			/// <param name="dataTable">
			/// Table the row should be added to
			/// </param>
			/// <param name="RowKey">
			/// Key of the row(, it's a total Search condition for single key or complex keys)
			/// </param>
			/// <returns>
			/// Returns if the row could be added, that is, successfull
			/// </returns>
			private bool AddRefreshedRow_NewLineOffline(DataTable dataTable, PrimaryKey RowKey)
			{
				return false;
			}

			private bool AddRefreshedRow_NewLineOffline(DataTable dataTable, PrimaryKey RowKey, DataBaseManager.IRefreshTableHelper TableHelper)
			{
				if (TableHelper.isMainTable == false && TableHelper.isChoice == false)
					return true; //Optional

				return false;
			}

			/// <summary>
			/// Tries to add already known row inside known table...
			/// </summary>
			/// <param name="dataTable">
			/// Table the row should be added to
			/// </param>
			/// <param name="RowKey">
			/// Key of the row(, it's a total Search condition for single key or complex keys)
			/// </param>
			/// <returns>
			/// Returns if the row could be added, that is, successfull
			/// </returns>
			private bool AddRefreshedRow_TryOffline(DataTable dataTable, PrimaryKey RowKey)
			{
				return false;
			}

			/// <summary>
			/// Tries to add row to data table.
			/// </summary>
			/// <param name="dataTable">
			/// Table the row should be added to
			/// </param>
			/// <param name="RowKey">
			/// Key of the row(, it's a total Search condition for single key or complex keys)
			/// </param>
			/// <returns>
			/// Returns if the row could be added, that is, successfull
			/// </returns>
			private bool AddRefreshedRow_Offline(DataTable dataTable, PrimaryKey RowKey)
			{
				return false;
			}

			internal void SetRequestedKeysForRefresh(IRefreshTableHelper RefreshTableHelper)
			{
				LinkedList<PrimaryKey> LL;
				DataTable RefreshTable = RefreshTableHelper.RefreshTable;
				ArrayKey Key = new ArrayKey(RefreshTable.Namespace, RefreshTable.TableName);
				if (RequestedRefreshes.TryGetValue(Key, out LL))
				{
					// Keys are copied into a dictionary keyed by themselves, so each requested key
					// appears only once.
					Dictionary<PrimaryKey, PrimaryKey> RefreshRows = RefreshTableHelper.RequestedRefreshRows;
					foreach (PrimaryKey RefreshRow in LL)
					{
						if (RefreshRows.ContainsKey(RefreshRow) == false)
							RefreshRows.Add(RefreshRow, RefreshRow);
					}
				}
			}

			/// <summary>
			/// Sets the modification state for this <see cref="RefreshService"/>.
			/// </summary>
			/// <param name="SourceForRequests">State whether a modification has been done to the Database</param>
			/// <param name="Success">State whether the <paramref name="SourceForRequests"/> has been sucessfully sent to the Database</param>
			private bool UpdateRequestedRefreshes(DataSet SourceForRequests, bool Success = true)
			{
				// A failed send reports true, as if there were new data.
				if (Success == false)
					return true;

				bool newData = false;
				foreach (DataTable table in SourceForRequests.Tables)
				{
					if (table.Rows.Count > 0)
					{
						UpdateRequestedRefreshes(table);
						newData = true;
					}
				}

				return newData;
			}

			private void UpdateRequestedRefreshes(DataTable SourceForRequests)
			{
				ArrayKey Key = new ArrayKey(SourceForRequests.Namespace, SourceForRequests.TableName);
				LinkedList<PrimaryKey> LL;

				if (RequestedRefreshes.TryGetValue(Key, out LL) == false)
				{
					//Add a LinkedList in a sorted way, so every SourceForRequests 
					//has also a sorted and mergable refresh LL corresponding.
					LL = new LinkedList<PrimaryKey>();
					
					RequestedRefreshes.Add(Key, LL);
				}

				DataRowCollection Rows = SourceForRequests.Rows;
				int i = 0;
				LinkedListNode<PrimaryKey> node = LL.First;
				// This is a sorted merge. Both the list and the source rows are walked in key
				// order. A smaller node advances the list, a larger one inserts the source key
				// before it, and equal keys are skipped as duplicates. This assumes the rows
				// arrive sorted by key. For example, list 1,3,5 merged with rows 2,3,6 gives
				// 1,2,3,5,6.
				for(; i < Rows.Count && node != null; )
				{
					PrimaryKey SourceKey = new PrimaryKey(Rows[i]);
					PrimaryKey NodeKey = node.Value;

					int Diff = PrimaryKey.Comparer.Compare(NodeKey, SourceKey);
					if (Diff < 0)
					{
						//continue search
						node = node.Next;
					}
					else if (Diff > 0)
					{
						//insert before (as described above!)
						LL.AddBefore(node, new LinkedListNode<PrimaryKey>(SourceKey));
						i++;
					}
					else
					{
						//if data are equal (Diff == 0) -> continue
						//with next source Key and next node
						i++;
						node = node.Next;
					}
				}
				// Source keys beyond the end of the list are appended, which keeps the list in
				// order.
				for (; i < Rows.Count; i++)
					LL.AddLast(new LinkedListNode<PrimaryKey>(new PrimaryKey(Rows[i])));

				// Once the list grows past BigRefreshSet, a big refresh is flagged instead of
				// refreshing single keys.
				if (LL.Count > BigRefreshSet)
					IsBigRefreshSet = true;
			}

			/// <summary>
			/// Triggers whether refreshes should send if the dataset to refresh from remote is 
			/// empty.<br />
			/// Setting <see cref="AllowEmptyRefreshSets"/> to <see langword="true"/> is useful if
			/// new data are expected, e. g. if the user adds data.
			/// </summary>
			public bool AllowEmptyRefreshSets
			{
				get;
				set;
			}

			/// <summary>
			/// Enables and disables remote BigRefreshes for the service.<br /> 
			/// When disabled a BigRefreshSet isn't asked for, when calling Match for the service.
			/// </summary>
			public bool RefreshReceiverEnabled
			{
				get
				{
					return _RefreshReceiverEnabled;
				}
				set
				{
					// Registration with the owner changes only on an actual state change, which
					// avoids adding or removing the service twice.
					if (_RefreshReceiverEnabled != value)
					{
						_RefreshReceiverEnabled = value;
						if (value)
							Owner.AddRefreshService(this);
						else
							Owner.RemoveRefreshService(this);
					}
				}
			}
			#endregion RefreshService Members

			internal bool IsUpdateOwningRefreshService()
			{
				// True only while a ThreadRemember created on the current thread is still
				// registered.
				ThreadRemember result = CallingThread.Find(delegate(ThreadRemember Testee)
				{
					return Testee.CallingThread == Thread.CurrentThread;
				});

				return result != null;
			}

			internal void AddInfos(List<object> Infos)
			{
				// Index 0 (the newline) is passed but never used by the format string.
				Infos.Add(string.Format(@"{1}({3}/{4}): {2}", Environment.NewLine, URI, Condition.ToString(), this.IsDisposed, this.RefreshReceiverEnabled));
			}
		}

		#region PrimaryKey
		protected sealed partial class PrimaryKey: ArrayKey
		{
			private Type[] _Types;

			/// <summary>
			/// Initializes a new instance of <see cref="PrimaryKey"/>.
			/// </summary>
			/// <param name="KeyValue"></param>
			public PrimaryKey(object KeyValue)
				: base(KeyValue)
			{
			}

			public PrimaryKey(DataRow Row, DataColumn JoinTableKeyColumn, ArrayKey MainTableKey)
			{
				Keys = new object[1];
				// Deleted rows expose values only through the Original version. Reading the
				// current version would throw.
				if (Row.RowState == DataRowState.Deleted)
					((object[])Keys)[0] = Row[JoinTableKeyColumn, DataRowVersion.Original];
				else
					((object[])Keys)[0] = Row[JoinTableKeyColumn];

				AddMainTableInfo(Row, MainTableKey);
			}

			public PrimaryKey(DataRow Row)
			{
				DataColumn[] Key = Row.Table.PrimaryKey;
				Keys = new object[Key.Length];
				// Deleted rows must be read through DataRowVersion.Original, because their current
				// values are not accessible.
				if (Row.RowState == DataRowState.Deleted)
				{
					for (int i = 0; i < Key.Length; i++)
						((object[])Keys)[i] = Row[Key[i], DataRowVersion.Original];
				}
				else
				{
					for (int i = 0; i < Key.Length; i++)
						((object[])Keys)[i] = Row[Key[i]];
				}
			}

			public Type[] Types
			{
				get
				{
					// Types are computed once and cached. A null key value makes GetType throw,
					// and that is reported as a NullReferenceException with a clearer message.
					if (_Types == null)
					{
						try
						{
							_Types = new Type[((object[])Keys).Length];
							for (int i = 0; i < _Types.Length; i++)
								_Types[i] = ((object[])Keys)[i].GetType();
						}
						catch (NullReferenceException) { _Types = null; throw new NullReferenceException(@"PrimaryKey Werte dürfen niemals null sein!"); }
					}
					return _Types;
				}
			}

			#region Comparer
			private static IComparer<DataBaseManager.PrimaryKey> _Comparer;
			#endregion Comparer

			private System.Collections.Generic.Dictionary<ArrayKey, System.Collections.Generic.List<DataBaseManager.PrimaryKey>> MainTableInfos = null;
		}
		#endregion PrimaryKey
	}
}
