/*
 * Propagates changed rows from a DataSet to registered refresh services and splits joined result
 * tables into per-table part tables. The SELECT text stored on a table is parsed by
 * CreateTableFieldToFieldInfo into a map from database table to alias to field. GetRowsForRefresh
 * walks that map: a table built from several database tables is cut into one part table per alias
 * by CreatePartTable, and the rows are grouped by table namespace and primary key. Both
 * RefreshFrom overloads snapshot the shared activeRefreshServices list under its lock, then notify
 * each service outside that lock. GetService hands out refresh and filter services created through
 * the base class.
 */
using System;
using System.Collections.Generic;
using System.Text;
using IxvoTia.OfficeKit.Plugin;
using IxvoTia.OfficeKit.Plugin.PluginInterfaces;
using IxvoTia.OfficeKit.Data;
using IxvoTia.OfficeKit.Helpers;
using IxvoTia.OfficeKit.RemoteLoader;
using IxvoTia.OfficeKit.LifetimeServices;
using IxvoTia.OfficeKit.ErrorHandling;
using System.Data;
using System.Diagnostics;
using System.Runtime.Remoting;
using System.Text.RegularExpressions;
using IxvoTia.OfficeKit.RemoteLoader.Plugin_Interfaces_and_Attributes;
using IxvoTia.OfficeKit.Plugin.HandlingInterfaces;
using System.Windows.Forms;
using System.Threading;
using IxvoTia.OfficeKit.DataBase.Properties;

namespace IxvoTia.OfficeKit.DataBase
{
	#region Manager
	[KitSingletonService]
	[ServicePlugin("KIT", "DataBaseManager", "Default")]
	public sealed partial class DataBaseManager : DataBaseManagerBase, IDataBaseManager, IServicePlugin, IPlugin, IPluginEqualityHandling, IKitLifetimeHandling, IPluginStateHandling
	{
		private static ExecutedQueryEventHandler executedQuery;
		private ISettingsManager SettingsManager;
		private static TableUpdateRequestInvoker _TableUpdateRequestNotify;

		#region RefreshingHandling
		/// <summary>
		/// Registered refresh services. Add and remove lock the list itself, and the notification
		/// loops work on a copy taken under that lock, so services can join or leave during a
		/// notification.
		/// </summary>
		List<RefreshService> activeRefreshServices = new List<RefreshService>();
		private Dictionary<Thread, IPluginOwnershipInfo> RunningRefreshServiceOwners = new Dictionary<Thread, IPluginOwnershipInfo>();

		private void AddRefreshService(RefreshService refreshService)
		{
			lock (activeRefreshServices)
			{
				activeRefreshServices.Add(refreshService);
			}
		}

		private void RemoveRefreshService(RefreshService refreshService)
		{
			lock (activeRefreshServices)
			{
				activeRefreshServices.Remove(refreshService);
			}
		}

		/// <summary>
		/// Notifies services after a database write. Success tells every service with Success set
		/// to true. Failure tells only the service that owns the update.
		/// </summary>
		private void RefreshFrom(IDbAccessHelpers Db, RowsForRefreshDictionary RowsForRefresh, bool Success)
		{
			Queue<RefreshService> refreshServices;
			lock (activeRefreshServices)
			{
				refreshServices = new Queue<RefreshService>(activeRefreshServices);
			}
			// Holding the helper's lock serializes refresh notifications that share the same Db,
			// and services may use Db while it is held.
			lock (Db)
			{
				if (Success)
				{
					while (refreshServices.Count > 0)
					{
						RefreshService rs = refreshServices.Dequeue();
						try
						{
							rs.HandleRowsForRefresh(Db, RowsForRefresh, true);
						}
						catch(Exception ex)
						{
							// The exception is traced and also surfaced to an attached debugger. A
							// failing listener is skipped.
							Trace.WriteLine(ErrorHandler.GetErrorDescription(ex), "DataBaseManager.RefreshFrom");
							if (Debugger.IsAttached)
								Debugger.Break();
						}
					}

				}
				else
				{
					// On failure, services before the owning one are dequeued without a call. The
					// loop stops after the first service that reports
					// IsUpdateOwningRefreshService. If none does, no service is told.
					while (refreshServices.Count > 0)
					{
						RefreshService rs = refreshServices.Dequeue();
						if (rs.IsUpdateOwningRefreshService())
						{
							rs.HandleRowsForRefresh(Db, RowsForRefresh, false);
							break;
						}
					}
				}
			}
		}

		/// <summary>
		/// No service is excluded, so every active service receives the rows.
		/// </summary>
		public override void PerformRefreshFrom(DataSet DataSetForRefresh)
		{
			RefreshFrom(DataSetForRefresh, null);
		}

		private void RefreshFrom(DataSet DataSetForRefresh, RefreshService RefreshServiceToIgnore)
		{
			// Returning early skips parsing the dataset when nobody listens.
			if (activeRefreshServices.Count == 0)
				return;

			RowsForRefreshDictionary RowsForRefresh = GetRowsForRefresh(DataSetForRefresh);

			Queue<RefreshService> refreshServices;
			lock (activeRefreshServices)
			{
				refreshServices = new Queue<RefreshService>(activeRefreshServices);
			}


			while (refreshServices.Count > 0)
			{
				try
				{
					RefreshService rs = refreshServices.Dequeue();
					if(!object.ReferenceEquals(rs,RefreshServiceToIgnore))
					{
						// Db is null here because the rows come from the dataset and not from a
						// database read.
						rs.HandleRowsForRefresh(null, RowsForRefresh, true);
					}
				}
				catch(Exception ex)
				{
					Trace.WriteLine(ErrorHandler.GetErrorDescription(ex), "DataBaseManager.RefreshFrom");
				}
			}
		}

		/// <summary>
		/// Groups every row of every table carrying a "SELECT" extended property. Tables built from
		/// more than one database table are first split into part tables, so each database table's
		/// rows are keyed under its own namespace.
		/// </summary>
		private RowsForRefreshDictionary GetRowsForRefresh(DataSet DataSetForRefresh)
		{
			RowsForRefreshDictionary refreshRows = new RowsForRefreshDictionary();

			// The tables are copied to an array first, so the loop does not enumerate the live
			// collection.
			DataTable[] tableArray = new DataTable[DataSetForRefresh.Tables.Count];
			DataSetForRefresh.Tables.CopyTo(tableArray,0);
			foreach (DataTable dt in tableArray)
			{
				
				TableFieldToFieldInfoDictionary dbToAlias = CreateTableFieldToFieldInfo(dt);
				// Tables without a "SELECT" property yield null and are skipped.
				if (dbToAlias != null)
				{
					bool mainTable = true;
					if (dbToAlias.Count > 1)
					{
						foreach (KeyValuePair<string, TableAliasFieldToFieldInfoDictionary> dbTableAliases in dbToAlias)
						{
							TableAliasFieldToFieldInfoDictionary aliases = dbTableAliases.Value;
							foreach (KeyValuePair<string, FieldToFieldInfoDictionary> tableDescription in aliases)
							{
								// Only the first alias enumerated is treated as the join's main
								// table; mainTable is cleared after it for all later aliases and
								// database tables. A null result means the part has no ID column,
								// and its rows are not collected.
								DataTable refreshTable = CreatePartTable(dbTableAliases.Key, tableDescription, null, dt, mainTable, out _);
								if(refreshTable != null)
									CollectRefreshRows(refreshTable, refreshRows);
								mainTable = false;
							}
						}
					}
					else
						CollectRefreshRows(dt, refreshRows);
				}
			}

			return refreshRows;
		}

		/// <summary>
		/// Builds namespace → primary key → rows. Several rows with an equal key are kept together
		/// in one list, not overwritten.
		/// </summary>
		private void CollectRefreshRows(DataTable Table, RowsForRefreshDictionary RowsForRefresh)
		{
			string NameSpace = Table.Namespace;
			Dictionary<PrimaryKey, List<DataRow>> _rowsForRefresh;
			if (!RowsForRefresh.TryGetValue(NameSpace, out _rowsForRefresh))
			{
				_rowsForRefresh = new Dictionary<PrimaryKey,List<DataRow>>();
				RowsForRefresh.Add(NameSpace, _rowsForRefresh);
			}
			foreach (DataRow r in Table.Rows)
			{
				PrimaryKey pk = new PrimaryKey(r);
				List<DataRow> listOfRowsWithSameKey;
				if (!_rowsForRefresh.TryGetValue(pk, out listOfRowsWithSameKey))
				{
					listOfRowsWithSameKey = new List<DataRow>();
					_rowsForRefresh.Add(pk, listOfRowsWithSameKey);
				}
				listOfRowsWithSameKey.Add(r);
			}
		}

		#endregion

		#region Services
		/// <summary>
		/// Returns null for any type name other than the refresh or filter service interface. Neither
		/// service is marked as singleton, so each caller gets its own, made with this manager as owner.
		/// </summary>
		public override ObjRef GetService(string ServiceTypeFullName, object[] Parameters)
		{
			Type refreshServiceType = typeof(IRefreshService);
			Type filterServiceType = typeof(IFilterService);
			MarshalByRefObject service;
			if (ServiceTypeFullName == refreshServiceType.FullName)
			{
				service = GetRefreshService(Parameters);
				return KitService.ServiceToObjRef(refreshServiceType, service);
			}
			if (ServiceTypeFullName == filterServiceType.FullName)
			{
				service = GetFilterService(Parameters);
				return KitService.ServiceToObjRef(filterServiceType, service);
			}
			return null;
		}

		private MarshalByRefObject GetFilterService(object[] Parameters)
		{
			return base.GetSingletonService(typeof(FilterService), Parameters);
		}

		private MarshalByRefObject GetRefreshService(object[] Parameters)
		{
			return base.GetSingletonService(typeof(RefreshService), Parameters);
		}
		#endregion

		#region Query handling
		/// <summary>
		/// Copies the columns of one table alias out of a joined table into a new UpdateDataTable,
		/// with its own SELECT and DbToAlias map. Each source row is mapped to a part row in a
		/// state that lets the part be written back alone. UpdateActions collects Insert and Update
		/// flags. Null is returned when no selected column is the alias's ID column.
		/// </summary>
		private DataTable CreatePartTable(string DbTableName, KeyValuePair<string,FieldToFieldInfoDictionary> TableDescription, Dictionary<DataColumn, ForeignKeyConstraint> ConstraintDictionary, DataTable Table, bool IsJoinsMainTable, out TableUpdateInfo.RequiredUpdateTypes UpdateActions)
		{
			UpdateActions = TableUpdateInfo.RequiredUpdateTypes.None;
			bool isJoinTable = IsJoinsMainTable;
			string tableAlias = TableDescription.Key;

			UpdateDataTable partTable = new UpdateDataTable(tableAlias);
			// BeginLoadData is matched by EndLoadData in finally, which also runs on the null
			// return and on the conflict exceptions below.
			partTable.BeginLoadData();

			try
			{
				AddTableTypeInfo(TableDescription.Key, partTable);

				TableAliasFieldToFieldInfoDictionary aliasFields = new TableAliasFieldToFieldInfoDictionary();
				aliasFields.Add(tableAlias, TableDescription.Value);
				TableFieldToFieldInfoDictionary dbToAlias = new TableFieldToFieldInfoDictionary();
				dbToAlias.Add(DbTableName, aliasFields);
				partTable.ExtendedProperties.Add(ExProp_DbToAlias, dbToAlias);

				List<string> selectColumns = new List<string>();

				Dictionary<string, string> constraints = new Dictionary<string, string>();

				Dictionary<string, KitField> columns = TableDescription.Value;

				// The ID column name drops the first character of the database table name and adds
				// "ID": XOrder gives OrderID.
				string dbIdName = DbTableName.Substring(1) + "ID";

				StringBuilder sql_SelectPart = new StringBuilder();

				foreach (KeyValuePair<string, KitField> column in columns)
				{
					if (column.Value.IsSelected)
					{
						bool columnIsID = string.Equals(column.Key, dbIdName);
						DataColumn col, col1;

						// Without an alias, the column keeps its database name and the SELECT uses
						// [name]. With an alias, the part column takes the alias and the SELECT
						// uses [name] AS [alias], so part and source columns share names.
						if (string.IsNullOrEmpty(column.Value.Alias))
						{
							col1 = Table.Columns[column.Key];
							col = partTable.Columns.Add(column.Key);
							sql_SelectPart.Length = 0;
							selectColumns.Add(sql_SelectPart.Append('[').Append(column.Key).Append(']').ToString());
						}
						else
						{
							col1 = Table.Columns[column.Value.Alias];
							col = partTable.Columns.Add(column.Value.Alias);
							sql_SelectPart.Length = 0;
							selectColumns.Add(sql_SelectPart.Append('[').Append(column.Key).Append("] AS [")
								.Append(column.Value.Alias).Append(']').ToString());
						}

						ForeignKeyConstraint fkConstraint;
						// Maps the related table's namespace to this column's name; a second
						// column referring to the same namespace makes Add throw.
						if (ConstraintDictionary != null && ConstraintDictionary.TryGetValue(col1, out fkConstraint))
						{
							constraints.Add(fkConstraint.RelatedTable.Namespace, col.ColumnName);
						}

						col.DataType = col1.DataType;
						// Ordinal is overwritten with the position in the part table, replacing
						// the position set when the SELECT was parsed.
						column.Value.Ordinal = col.Ordinal;

						// Either branch makes the ID column the primary key. The join branch also
						// clears isJoinTable after the first such column.
						if (!string.IsNullOrEmpty(column.Value.JoinCondition) || isJoinTable)
						{
							if (columnIsID)
								partTable.PrimaryKey = new DataColumn[] { col };
							isJoinTable = false;
						}
						else
						{
							if (columnIsID)
								partTable.PrimaryKey = new DataColumn[] { col };
						}
					}
				}
				partTable.ExtendedProperties.Add(ExProp_Constraints, constraints);

				if (partTable.PrimaryKey != null && partTable.PrimaryKey.Length > 0)
				{
					sqlSELECT partTableSelect = new sqlSELECT(selectColumns);
					sqlFROM partTableFrom = new sqlFROM(TableDescription.Key);
					SQLClause partDataTableCreationClause = new SQLClause(partTableSelect, partTableFrom, null, null);
					sql_SelectPart.Length = 0;
					partTable.ExtendedProperties.Add("SELECT", partDataTableCreationClause.CreateSQLClause(sql_SelectPart).ToString());

					// Each entry pairs a part column with the source column of the same name: [0]
					// is the target and [1] is the source.
					DataColumn[][] colmap = new DataColumn[partTable.Columns.Count][];
					for (int i = 0; i < colmap.Length; i++)
					{
						DataColumn targetCol = partTable.Columns[i];
						colmap[i] = new DataColumn[] { targetCol, Table.Columns[targetCol.ColumnName] };
					}
					DataRow _dr = null;
					// Copies current values from the row in _dr, which the loop below reassigns,
					// and writes only values that differ from the target row.
					SetCurrentValuesHelper sCurVals = new SetCurrentValuesHelper(
						delegate(DataRow DestinationRow)
						{
							foreach (DataColumn[] cols in colmap)
							{
								object val = _dr[cols[1]];
								if (!DestinationRow[cols[0]].Equals(val))
									DestinationRow[cols[0]] = val;
							}
						});
					foreach (DataRow r in Table.Rows)
					{
						_dr = r;

						// Deleted rows no longer have a current version, so their key is read from
						// the original version. Rows with a DBNull key are skipped.
						object pk = r.RowState == DataRowState.Deleted ? r[partTable.PrimaryKey[0].ColumnName, DataRowVersion.Original] : r[partTable.PrimaryKey[0].ColumnName];	///only a single PrimaryKey can be defined in the datatable xml
						if (pk is DBNull)
							continue;

						DataRow partRow;
						DataRowState targetState;

						// The same key can come from several joined rows. Equal existing rows are
						// skipped, and a deleted part row is removed and rebuilt. Any pairing
						// involving an added row, or unequal Modified/Unchanged copies, throws.
						if (partTable.Rows.Contains(pk))
						{
							partRow = partTable.Rows.Find(pk);
							switch (r.RowState)
							{
								case DataRowState.Added:
									switch (partRow.RowState)
									{
										case DataRowState.Added:
											throw new Exception("Join Table update hat einen Konflikt in den PrimaryKeys festgestellt. Kontext(Add+Add für identischen Key)");
										case DataRowState.Deleted:
											throw new Exception("Join Table update hat einen Konflikt in den PrimaryKeys festgestellt. Kontext(Delete+Add für identischen Key)");
										case DataRowState.Modified:
										case DataRowState.Unchanged:
											throw new Exception("Join Table update hat einen Konflikt in den PrimaryKeys festgestellt. Kontext(Modified/Unchanged+Add für identischen Key)");
										default:
											break;
									}
									continue;
								case DataRowState.Deleted:
									switch (partRow.RowState)
									{
										case DataRowState.Added:
											throw new Exception("Join Table update hat einen Konflikt in den PrimaryKeys festgestellt. Kontext(Add+Delete für identischen Key)");
										case DataRowState.Deleted:
											partTable.Rows.Remove(partRow);
											break;
										default:
											continue;
									}
									break;
								case DataRowState.Modified:
								case DataRowState.Unchanged:
									switch (partRow.RowState)
									{
										case DataRowState.Added:
											throw new Exception("Join Table update hat einen Konflikt in den PrimaryKeys festgestellt. Kontext(Add+Modified/Unchanged für identischen Key)");
										case DataRowState.Deleted:
											partTable.Rows.Remove(partRow);
											break;
										case DataRowState.Modified:
										case DataRowState.Unchanged:
											foreach (DataColumn[] cols in colmap)
											{
												if (!Object.Equals(partRow[cols[0]], r[cols[1]]))
													throw new Exception("Ein Datensatz liegt als gejointer Table in unterschiedlichen Versionen vor. Der gültige kann nicht ermittelt werden!");
											}
											continue;
										default:
											continue;
									}
									break;
								default:
									continue;
							}
						}

						partRow = partTable.NewRow();

						targetState = r.RowState;

						// Unchanged, modified and deleted source rows start from their original
						// values; only a Modified source row adds the Update flag.
						if (r.RowState != DataRowState.Added)
						{
							if (r.RowState == DataRowState.Modified)
								UpdateActions |= TableUpdateInfo.RequiredUpdateTypes.Update;
							/* take original data when mainTupleRow was not added */
							foreach (DataColumn[] cols in colmap)
							{
								partRow[cols[0]] = r[cols[1], DataRowVersion.Original];
							}
						}
						else
						{
							// A new row of the main table is an insert. A new row on a joined
							// table becomes Modified with only its key set, and is marked as
							// coming from a joined table whose main row was Added.
							if (IsJoinsMainTable)
								UpdateActions |= TableUpdateInfo.RequiredUpdateTypes.Insert;
							else
							{
								UpdateActions |= TableUpdateInfo.RequiredUpdateTypes.Update;
								targetState = DataRowState.Modified;
							}

							if (targetState != DataRowState.Modified)
							{
								foreach (DataColumn[] cols in colmap)
								{
									partRow[cols[0]] = r[cols[1]];
								}
							}
							else
							{
								DataColumn pkColumn = partRow.Table.PrimaryKey[0];
								partRow[pkColumn] = r[pkColumn.ColumnName];
								((UpdateDataRow)partRow).FromJoinedTable = true;
								((UpdateDataRow)partRow).JoinMainTable_DataRowState = r.RowState;
							}
						}

						// Deleted rows get no current-value helper, since a deleted source row has
						// no current values to copy.
						CreateRowWithDesiredState(partRow, targetState, partTable, r.RowState == DataRowState.Deleted ? null : sCurVals);
					}

					return partTable;
				}

				return null;
			}
			finally
			{
				partTable.EndLoadData();
			}
		}

		#endregion

		/// <summary>
		/// For alias A the namespace is TableTypingNamespace + ".A". CollectRefreshRows and the
		/// foreign-key map use this string as a key.
		/// </summary>
		private static void AddTableTypeInfo(string TableName, DataTable Table)
		{
			Table.Namespace = new StringBuilder().Append(TableTypingNamespace).Append('.').Append(TableName).ToString();
		}

		#region Helper methods

		#region InformUser method
		/// <summary>
		/// Shows a modal dialog made by the plugin named in settings, passing Head and Message. If
		/// the plugin is not a MarshalByRefObject, no dialog is shown and Cancel is returned.
		/// </summary>
		private static KitDialogResult InformUser(string Message, string Head)
		{
			KitDialogResult res = KitDialogResult.Cancel;
			ILocalLoader cLoader = Loader.GetLocalLoader();
			IModalUIPlugin informPlugin = cLoader.CreatePluginInstance(Properties.Settings.Default.InformUserPlugin, Head, Message) as IModalUIPlugin;
			if (informPlugin is MarshalByRefObject)
			{
				using (IxvoTia.OfficeKit.LifetimeServices.PluginContainer<IModalUIPlugin> PC = new IxvoTia.OfficeKit.LifetimeServices.PluginContainer<IModalUIPlugin>((MarshalByRefObject)informPlugin))
				{
					res = ((IModalDialogUIHandling)PC.Plugin).OpenModal();
				}
			}

			return res;
		}
		#endregion
		/// <summary>
		/// Parses the "SELECT" property into database table → alias → field → KitField. Null means
		/// the table has no such property; text the parser rejects throws. Joins are read before
		/// plain fields, so any alias a field names must already be registered.
		/// </summary>
		private static TableFieldToFieldInfoDictionary CreateTableFieldToFieldInfo(DataTable t)
		{
			string _Query = t.ExtendedProperties["SELECT"] as string;
			if (_Query == null)
				return null;


			Match m = TableDefinition.Parser.SelectWQ.Match(_Query);
			if (!m.Success)
				throw new Exception(string.Format("Invalid DataTable Konfiguration: Select cannot be parsed:{0}{1}", Environment.NewLine, _Query));

			TableFieldToFieldInfoDictionary dbToAlias = new TableFieldToFieldInfoDictionary();
			Group g_FieldName = m.Groups["FieldName"];
			Group g_Table = m.Groups["FieldTable"];
			Group g_FieldAlias = m.Groups["FieldAlias"];

			Group g_MainTable = m.Groups["MainTable"];
			Group g_MainTableAlias = m.Groups["MainTableAlias"];
			Group g_JoinTable = m.Groups["JoinTable"];
			Group g_JoinTableAlias = m.Groups["JoinTableAlias"];
			Group g_JoinType = m.Groups["JoinType"];
			Group g_ParentTable = m.Groups["ParentKeyName"];
			Group g_ParentTableName = m.Groups["ParentKeyTable"];
			Group g_ChildPkColumn = m.Groups["ChildKeyName"];
			Group g_ChildPkColumnName = m.Groups["ChildKeyTable"];

			Dictionary<string, string> aliasToDbTableName = new Dictionary<string, string>();

			{
				// The main table's alias defaults to its name, and its ID field is always
				// registered, even when not selected.
				string main = g_MainTable.Captures[0].Value;
				string mainAlias = g_MainTableAlias.Success ? g_MainTableAlias.Captures[0].Value : main;
				aliasToDbTableName.Add(mainAlias, main);
				EnsureFieldExists(dbToAlias, main, mainAlias, main.Substring(1) + "ID");
			}
			// Join captures are read by index, so the alias, parent and child key groups must line
			// up with JoinTable. An empty alias capture falls back to the table name.
			for (int i = 0, iMax = g_JoinTable.Captures.Count; i < iMax; i++)
			{
				string join = g_JoinTable.Captures[i].Value;
				string joinAlias = g_JoinTableAlias.Captures[i].Value;
				if (joinAlias == string.Empty)
					joinAlias = join;
				aliasToDbTableName.Add(joinAlias, join);
				EnsureFieldExists(dbToAlias, join, joinAlias, join.Substring(1) + "ID");

				string parent = g_ParentTable.Captures[i].Value;
				string parentName = g_ParentTableName.Captures[i].Value;
				string child = g_ChildPkColumn.Captures[i].Value;
				string childName = g_ChildPkColumnName.Captures[i].Value;

				// The child key must belong to the table being joined; otherwise the configuration
				// is rejected.
				if (childName != joinAlias)
					throw new Exception(string.Format("Invalid DataTable Konfiguration: JoinChildField is not part of JoinChildTable:{0}Table:{1}{0}Field:{2}", Environment.NewLine, childName, child));

				KitField childFieldInfo = EnsureFieldExists(dbToAlias, join, childName, child);

				// The parent must be the main table or an earlier join. An unknown alias makes the
				// indexer throw, and a repeated alias makes Add above throw.
				string parentDbTable = aliasToDbTableName[parentName];

				childFieldInfo.JoinCondition = parentDbTable;
				childFieldInfo.JoinConditionAlias = parentName;
				KitField parentFieldInfo = EnsureFieldExists(dbToAlias, parentDbTable, parentName, parent);
				// The child field records the parent's database table, alias and field info,
				// linking both ends of the join.
				childFieldInfo.JoinFieldInfo = parentFieldInfo;
			}

			// Field order in the SELECT becomes Ordinal. An empty alias capture is stored as
			// empty, which CreatePartTable treats as no alias.
			for (int i = 0, iMax = g_FieldName.Captures.Count; i < iMax; i++)
			{
				string fieldName = g_FieldName.Captures[i].Value;
				string fieldAlias = g_FieldAlias.Captures[i].Value;
				string dbTable = g_Table.Captures[i].Value;
				string dbTableNameOrAlias = aliasToDbTableName[dbTable];
				KitField fieldInfo = EnsureFieldExists(dbToAlias, dbTableNameOrAlias, dbTable, fieldName);
				fieldInfo.Ordinal = i;
				fieldInfo.Alias = fieldAlias;
			}

			return dbToAlias;
		}

		#region Helpers for TableFieldToFieldInfo
		/// <summary>
		/// Get-or-create for both dictionary levels, so repeated calls for one table and alias
		/// return the same field dictionary.
		/// </summary>
		private static FieldToFieldInfoDictionary EnsureFieldInfoDicExists(TableFieldToFieldInfoDictionary TableDictionary, string DbTableName, string TableAlias)
		{
			TableAliasFieldToFieldInfoDictionary aliases;
			if (!TableDictionary.TryGetValue(DbTableName, out aliases))
			{
				aliases = new TableAliasFieldToFieldInfoDictionary();
				TableDictionary.Add(DbTableName, aliases);
			}
			FieldToFieldInfoDictionary fi;
			if (!aliases.TryGetValue(TableAlias, out fi))
			{
				fi = new FieldToFieldInfoDictionary();
				aliases.Add(TableAlias, fi);
			}
			return fi;
		}
		/// <summary>
		/// Returns the existing KitField when present. The join pass and the field pass therefore
		/// update the same object when a key field is also selected.
		/// </summary>
		private static KitField EnsureFieldExists(TableFieldToFieldInfoDictionary TableDictionary, string DbTableName, string TableAlias, string FieldName)
		{
			FieldToFieldInfoDictionary fi = EnsureFieldInfoDicExists(TableDictionary, DbTableName, TableAlias);
			KitField fieldInfo;
			if (!fi.TryGetValue(FieldName, out fieldInfo))
			{
				fieldInfo = new KitField();
				fi.Add(FieldName, fieldInfo);
			}
			return fieldInfo;
		}
		#endregion
		#endregion
	}
	#endregion
}
