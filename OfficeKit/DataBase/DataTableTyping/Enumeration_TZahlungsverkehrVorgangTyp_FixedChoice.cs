/*
 * Keeps computers that share one database informed of table changes, and stores per-name
 * timestamps for settings and number-range locks; most classes here are empty typed-table markers.
 * NotifyTableChangesToNetwork writes a table's change time and the writing computer into
 * TTableUpdateRequest. If a detail row's LastCheckDate lies after that change, it is moved back to
 * the change time. GetDataSetWithNeededRefreshes calls GetTimeStamps to find changed tables by
 * comparing the database with the process-wide LastAccess cache. It then stamps this computer's
 * detail rows with now and reads the keys of rows touched since each table's last check.
 * TSettingUpdateRequest and TNummerLocking keep one timestamp row per setting name or number
 * group.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Data.Common;
using System.Diagnostics;
using System.IO;
using System.Text;
using IxvoTia.OfficeKit.Plugin;
using IxvoTia.OfficeKit.Data;
using IxvoTia.OfficeKit.Data.Conditions;
using IxvoTia.OfficeKit.Data.Conditions.Objects;
using IxvoTia.OfficeKit.Data.Conditions.Compare;
using IxvoTia.OfficeKit.Data.Conditions.Sorting;
using IxvoTia.OfficeKit.Helpers;
using IxvoTia.OfficeKit.Logon;
using static IxvoTia.OfficeKit.Remoting.FrameworkSecurity;

namespace IxvoTia.OfficeKit.DataBase.DataTableTyping
#pragma warning restore 1591
{
	/// <summary>
	/// Zahlungsverkehr_Vorgang Typ
	/// </summary>
	[Serializable]
#pragma warning disable 1591
	public sealed class TZahlungsverkehrVorgangTyp_FixedChoice
	: INTHardDelNoRelTT
#pragma warning restore 1591
	{
		/// <summary>
		/// Inidizes
		/// </summary>
#pragma warning disable 1591
		public enum ID
		{
			/// <summary>
			/// Values come in pairs: each odd value is a kind and the next even value is its
			/// _Template variant, e.g. 11 and 12.
			/// </summary>
			Ueberweisung = 1,
			Ueberweisung_Template = 2,
			EigenUeberweisung = 3,
			EigenUeberweisung_Template = 4,
			VerrechnungsScheck = 5,
			VerrechnungsScheck_Template = 6,
			Scheckeinreicher = 7,
			Scheckeinreicher_Template = 8,
			Nachnahme = 9,
			Nachnahme_Template = 10,
			SEPAUeberweisung = 11,
			SEPAUeberweisung_Template = 12,
			SEPAEigenUeberweisung = 13,
			SEPAEigenUeberweisung_Template = 14,
		}
#pragma warning restore 1591
		
		/// <summary>
		/// Constructor
		/// </summary>
		public TZahlungsverkehrVorgangTyp_FixedChoice()
		{
		}
	}
	
	
	/// <summary>
	///  Zahlungsverkehr_Vorgang_Zusätze_NN
	/// </summary>
	[Serializable]
#pragma warning disable 1591
	public sealed class TZahlungsverkehrVorgangZusaetzeNN
	: INTHardDelNoRelTT
#pragma warning restore 1591
	{
		/// <summary>
		/// Constructor
		/// </summary>
		public TZahlungsverkehrVorgangZusaetzeNN()
		{
		}
	}
	
	
	/// <summary>
	///  TSettingsMapping 
	/// </summary>
	[Serializable]
#pragma warning disable 1591
	public sealed class TSettingsMapping
	: INTHardDelNoRelTT
#pragma warning restore 1591
	{
		/// <summary>
		/// Constructor
		/// </summary>
		public TSettingsMapping()
		{
		}
	}
	
	
	/// <summary>
	///  TTableUpdateRequest 
	/// </summary>
	[Serializable]
#pragma warning disable 1591
	public sealed class TTableUpdateRequest
	: INTHardDelNoRelTT
#pragma warning restore 1591
	{
		
		/// <summary>
		/// Column names: LastChange and TableName belong to TTableUpdateRequest, LastCheckDate to
		/// TTableUpdateRequestDetail, and ComputerID to both.
		/// </summary>
		const string TimeStampField = "LastChange";
		const string KeyField = "TableName";
		const string ComputerIDField = "ComputerID";
		const string LastCheckDateField = "LastCheckDate";
		#region Helpers





		/// <summary>
		/// Filled on the first GetComputerID call and reused for the rest of the process.
		/// </summary>
		private static string _sComputerID;

		/// <summary>
		/// Per table name, the LastChange and ComputerID this process last saw in
		/// TTableUpdateRequest. GetTimeStamps compares the database against it. Entries are written
		/// only after the detail stamps were saved, and removed when reading a table failed.
		/// </summary>
		private static Dictionary<string, LastAccessInfo> LastAccess = new Dictionary<string, LastAccessInfo>();

		private struct LastAccessInfo
		{
			public DateTime TimeStamp;
			public string ComputerID;

			public LastAccessInfo(DateTime TimeStamp, string ComputerID)
			{
				this.TimeStamp = TimeStamp;
				this.ComputerID = ComputerID;
			}
		}

		/// <summary>
		/// Carries this computer's detail rows for the changed tables and their SELECT text from
		/// GetTimeStamps to GetDataSetWithNeededRefreshes. It also holds the cache entries that are
		/// applied once those rows are saved.
		/// </summary>
		private sealed class UpdateTimeStampsHelper
		{
			public DataTable td;
			public DataColumn LastAccessCol;
			public System.Exception Error;
			public string tdSELECT;
			/// <summary>
			/// Starts true. It becomes false when td is missing or when any row update reports
			/// errors.
			/// </summary>
			public bool Success = true;
			public List<KeyValuePair<string, LastAccessInfo>> LastAccessUpdate = new List<KeyValuePair<string, LastAccessInfo>>();

			/// <summary>
			/// Stamps every detail row, including rows just added for tables without one, with the
			/// current time and writes them back. The result is always false, so callers read
			/// Success instead.
			/// </summary>
			public bool UpdateTimeStamps(IDbAccessHelpers Db)
			{
				if (td == null) { return Success = false; }
				DateTime now = DateTime.Now;
				foreach (DataRow r in td.Rows)
				{
					r[LastAccessCol] = now;
				}
				Db.UpdateDataTable(td, tdSELECT, new EventHandler<DbAccessHelpers.KITRowUpdatedEventArgs>(SuccessChecker));
				// The cache is updated only after a successful write. After a failed write, the
				// next check compares against the older values again.
				if (Success)
				{
					foreach (KeyValuePair<string, LastAccessInfo> update in LastAccessUpdate)
					{
						LastAccess[update.Key] = update.Value;
					}
				}
				return false;
			}

			/// <summary>
			/// On the first row that has errors, the remaining rows are skipped and the error is
			/// kept in Error.
			/// </summary>
			private void SuccessChecker(object sender, DbAccessHelpers.KITRowUpdatedEventArgs args)
			{
				if (args.EventArgs.Errors != null)
				{
					Success = false;
					args.EventArgs.Status = UpdateStatus.SkipAllRemainingRows;
					Error = args.EventArgs.Errors;
				}
			}
		}

		/// <summary>
		/// Returns, for each changed table, the time to read changes from: this computer's
		/// LastCheckDate, or the process start time when there is no detail row or it is null.
		/// Returns null when no table changed. UpdateHelper is assigned before any row is examined.
		/// </summary>
		private static KeyValuePair<string, System.DateTime>[] GetTimeStamps(IDbAccessHelpers Db, out UpdateTimeStampsHelper UpdateHelper)
		{
			if (Db == null) { throw new NullReferenceException("SettingsManager konnte keinen Datenbankzugriff bekommen!"); }
			DataTable t = QueryTimeStamps(Db);
			UpdateHelper = new UpdateTimeStampsHelper();

			List<KeyValuePair<string, DateTime>> results = new List<KeyValuePair<string, DateTime>>();
			Dictionary<int, string> updateIDs = new Dictionary<int, string>();
			StringBuilder WhereClause = new StringBuilder();
			string COMPID = GetComputerID();
			// Process start stands in as the last-seen time for tables the cache does not yet
			// hold. It is also the read-from time for tables without a usable detail stamp, so a
			// new process reads everything changed since it started.
			DateTime MinStamp = Process.GetCurrentProcess().StartTime;
			// Builds "WHERE ([ComputerID]='<id>') AND [TableUpdateRequestID] IN(" followed by each
			// changed ID and a comma; the last comma becomes ')', e.g. IDs 4 and 9 give "IN(4,9)".
			WhereClause.Append(" WHERE ([")
				.Append(ComputerIDField).Append("]='").Append(COMPID)
				.Append("') AND [").Append("TableUpdateRequestID").Append("] IN(");
			foreach (DataRow r in t.Rows)
			{
				// A null LastChange counts as DateTime.MinValue.
				object oStamp = r[TimeStampField];
				string key = r[KeyField].ToString();

				LastAccessInfo last = new LastAccessInfo(
					oStamp is DateTime ? (DateTime)oStamp : DateTime.MinValue,
					r[ComputerIDField] as string
				);

				bool hasLastAccess;
				// A table not yet in the cache is compared as if last seen at process start by no
				// computer.
				if (!(hasLastAccess = LastAccess.TryGetValue(key, out LastAccessInfo local))) { local = new LastAccessInfo(MinStamp, null); }

				bool Update;
				// A table counts as changed when its LastChange is later than the cached one, or
				// else when the writing computer differs. Example: process started 09:30 and the
				// row says 09:00 by computer X; 09:00 is not later, but null differs from X, so
				// the table is read. With a null ComputerID it is not read, only cached.
				if (!(Update = DateTime.Compare(last.TimeStamp, local.TimeStamp) > 0))
				{
					object localCID = r[ComputerIDField];

					Update |= (!string.Equals(local.ComputerID, last.ComputerID));
				}

				if (Update)
				{
					// The first column of the SELECT * result is read as the row's int key.
					// updateIDs maps it back to the table name when detail rows arrive.
					int ID = (int)r[0];
					updateIDs.Add(ID, key);
					WhereClause.Append(ID).Append(',');
					UpdateHelper.LastAccessUpdate.Add(new KeyValuePair<string, LastAccessInfo>(key, last));
				}
				else if (!hasLastAccess) { UpdateHelper.LastAccessUpdate.Add(new KeyValuePair<string, LastAccessInfo>(key, last)); }
			}

			// With nothing changed, null is returned, and the caller then applies none of the
			// pending cache entries.
			if (updateIDs.Count > 0)
			{
				WhereClause[WhereClause.Length - 1] = ')';
				// Yields "SELECT [TableUpdateRequestDetailID], [TableUpdateRequestID],
				// [LastCheckDate], [ComputerID] FROM [TTableUpdateRequestDetail]". It is kept
				// without the WHERE for the later write-back and prepended to the WHERE only for
				// this query.
				UpdateHelper.tdSELECT = string.Format("SELECT [{3}ID], [{0}], [{1}], [{2}] FROM [T{3}]", "TableUpdateRequestID", LastCheckDateField, ComputerIDField, "TableUpdateRequestDetail");
				DataTable td = UpdateHelper.td = Db.DbQueryTable(WhereClause.Insert(0, UpdateHelper.tdSELECT).ToString());
				DataColumn GUIDCol = td.Columns["TableUpdateRequestID"];
				DataColumn LastCheckCol = UpdateHelper.LastAccessCol = td.Columns[LastCheckDateField];
				foreach (DataRow r in td.Rows)
				{
					// Each found detail row is removed from updateIDs, so the IDs left afterwards
					// are tables without a detail row for this computer. A second detail row for
					// the same request no longer finds its ID, and the lookup throws.
					int GUID = (int)r["TableUpdateRequestID"];
					string key = updateIDs[GUID];
					object oStamp = r[LastCheckCol];
					DateTime LastCheck = oStamp is DateTime ? (DateTime)oStamp : MinStamp;
					// Results are added in td.Rows order, first the existing rows and then the new
					// ones below. The catch in GetDataSetWithNeededRefreshes relies on this when
					// it finds a table's detail row by its index in the result.
					results.Add(new KeyValuePair<string, DateTime>(key, LastCheck));
					updateIDs.Remove(GUID);
				}
				foreach (KeyValuePair<int, string> update in updateIDs)
				{
					// A table without a detail row is read from process start. Its new row gets
					// only the request ID and computer ID here; UpdateTimeStamps sets its
					// LastCheckDate.
					results.Add(new KeyValuePair<string, DateTime>(update.Value, MinStamp));
					DataRow r = td.NewRow();
					td.Rows.Add(r);
					r[GUIDCol] = update.Key;
					r[ComputerIDField] = COMPID;
				}
			}
			else { return null; }
			return results.ToArray();
		}

		/// <summary>
		/// Converts the current identity's ComputerUID to text once; every later call returns the
		/// cached string.
		/// </summary>
		private static string GetComputerID()
		{
			if (_sComputerID == null)
				_sComputerID = SecurityCodeNumbers.ToString(PrincipalAccess.CurrentIdentity.ComputerUID);
			return _sComputerID;
		}


		/// <summary>
		/// Reads all TTableUpdateRequest rows ordered by LastChange into a table named like the
		/// typed class. AddWithKey also loads the primary key.
		/// </summary>
		private static DataTable QueryTimeStamps(IDbAccessHelpers Db)
		{
			const string SelectFormat = "SELECT * FROM [{1}] ORDER BY [{0}]";
			string TableName = new TTableUpdateRequest().Name;
			DataTable t = new DataTable(TableName);

			Db.FillTable(
				t, string.Format(SelectFormat, TimeStampField, "TTableUpdateRequest", KeyField),
				MissingSchemaAction.AddWithKey);
			return t;
		}
		#endregion
		#region Public Functions






		/// <summary>
		/// Created on first use from the shared data set file "KIT.NetworkRefresh.GetAll" and
		/// reused by every NotifyTableChangesToNetwork call in the process.
		/// </summary>
		static DbManager.ISession _Notify_GetDataSession;
		private static DbManager.ISession Notify_GetDataSession
		{
			get
			{
				if (_Notify_GetDataSession == null)
				{
					_Notify_GetDataSession = DbManager.CreateSession(
						(DbManager)AnyTable.DataBaseManager,
						OfficeKitHelpers.GetDataSetURI(
							OfficeKitHelpers.DataSetTarget.ShareAssemblies,
							Path.Combine(Path.Combine(OfficeKitHelpers.GetInstallationBasePath(), OfficeKitHelpers.GetSharedAssemblyStorageFolder()), "KIT.NetworkRefresh.GetAll")),
						SORT.Empty);
				}
				return _Notify_GetDataSession;
			}
		}


		/// <summary>
		/// Sendet, wie in der SettingManager-Funktion 'NotifyTableChangesToNetwork' beschrieben,
		/// Aktualisierungsanforderungen in die Datenbank (TTableUpdateRequest)
		/// </summary>
		/// <param name="Db"><see cref="DbAccessHelpers"/>-Instanz, Zugriff auf das Netzwerklaufwerk</param>
		/// <param name="Changes">Ein Key-Value Paar von TabellenNamen und letztem Zugriff (DateTime.Now)</param>
		/// <returns>True beim Erfolg.</returns>
		public static bool NotifyTableChangesToNetwork(DbAccessHelpers Db, KeyValuePair<string, System.DateTime>[] Changes)
		{
			// With the database inactive, nothing is written and false is returned.
			if (PrincipalAccess.DbInactive) { return false; }
			// The value from Open is passed back to Close, so a connection the caller had open
			// stays open.
			bool WasClosed = Db.Open();
			try
			{
				bool Success = false;
				// Up to three attempts, each reloading the rows, until both tables are written
				// without row errors. Exceptions thrown outside the inner try, such as the
				// duplicate-row exception below, end all attempts.
				for (int attempt = 0; attempt < 3 && !Success; attempt++)
				{
					#region for's Event-Handler
					EventHandler<DbAccessHelpers.KITRowUpdatedEventArgs> e = null;
					EventHandler<DbAccessHelpers.KITRowUpdatedEventArgs> e2 = null;
					#endregion
					List<PARAMETER<string>> tableNameParameters = new List<PARAMETER<string>>();
					List<string> tableNames = new List<string>();
					Dictionary<string, DateTime> tableStamps = new Dictionary<string, DateTime>();

					// A table name listed twice makes tableStamps.Add throw.
					foreach (var change in Changes)
					{
						tableNameParameters.Add(new PARAMETER<string>(change.Key));
						tableNames.Add(change.Key);
						tableStamps.Add(change.Key, change.Value);
					}

					// Selects the request rows whose TableName is one of the given names, passed
					// as parameters.
					IN<string> inList = new IN<string>(
						new FULLYQUALIFIEDFIELD<string>(new TTableUpdateRequest().Name, KeyField),
						new SqlConditionObjectArray<string>(tableNameParameters.ToArray())
						);

					DataSet ds;
					using (var session = new DbManager.InjectDbAccessHelpersSession<DbManager.ISession>("TblUpdRq.NfyCh2Nw", Notify_GetDataSession, Db, TimeSpan.FromSeconds(10)))
					{
						ds = session.Session.GetDataSet(inList, null);
					}
					// The first table holds the request rows, the second their detail rows; they
					// are linked by the relation read below.
					DataTable t = ds.Tables[0];
					DataTable td = ds.Tables[1];
					DateTime now = DateTime.Now;
					string computerName = GetComputerID();

					foreach (string tableName in tableNames)
					{
						DataRow[] selected = t.Select(string.Format("[{0}]='{1}'", KeyField, tableName));
						if (selected.Length == 1)
						{
							DataRow TTableUpdate = selected[0];
							DataRow[] details = TTableUpdate.GetChildRows("TTableUpdateRequest_TTableUpdateRequestDetail");
							// Moves every later check date back to the change time, so each
							// computer that checked after the change reads it on its next check.
							// Example: change at 10:03 and a check at 10:05 give 10:03, and that
							// computer then reads TouchDate >= 10:03. Null dates are left as they
							// are.
							foreach (DataRow detail in details)
							{
								var lastCheckDate = detail[LastCheckDateField];
								if (lastCheckDate is DateTime && DateTime.Compare((DateTime)lastCheckDate, tableStamps[tableName]) > 0)
									detail[LastCheckDateField] = tableStamps[tableName];
							}
							// LastChange only moves forward. ComputerID is always set to this
							// computer, so other computers see a different writer even when the
							// stamps are equal.
							if (DateTime.Compare((DateTime)TTableUpdate[TimeStampField], now) < 0)
								TTableUpdate[TimeStampField] = now;
							TTableUpdate[ComputerIDField] = computerName;
						}
						else if (selected.Length == 0)
						{
							// A new request row gets no detail rows here; each computer adds its
							// own in GetTimeStamps.
							DataRow TableUpdateRequestRow = t.NewRow();
							t.Rows.Add(TableUpdateRequestRow);
							TableUpdateRequestRow[TimeStampField] = now;
							TableUpdateRequestRow[ComputerIDField] = computerName;
							TableUpdateRequestRow[KeyField] = tableName;
						}
						else
						{
							throw new InvalidDataException($"Zuviele Einträge für {tableName} in TTableUpdateRequest");
						}
					}

					System.Exception UpdateException = null;
					// Both tables are written in one transaction, and it is closed with true only
					// when no error occurred.
					bool TransactionStarted = Db.OpenRegisterTransaction();
					try
					{
						try
						{
							// Request rows are written before detail rows; after errors in the
							// first write the detail rows are not written.
							Db.UpdateDataTable(t, (string)t.ExtendedProperties["SELECT"], e ?? (e = (sender, args) =>
							{
								if (args.EventArgs.Errors != null)
								{
									args.EventArgs.Status = UpdateStatus.SkipAllRemainingRows;
									UpdateException = args.EventArgs.Errors;
								}
							}));

							if (UpdateException == null)
							{
								Db.UpdateDataTable(td, (string)td.ExtendedProperties["SELECT"], e2 ?? (e2 = (sender, args) =>
							  {
								  if (args.EventArgs.Errors != null)
								  {
									  args.EventArgs.Status = UpdateStatus.SkipAllRemainingRows;
									  UpdateException = args.EventArgs.Errors;
								  }
							  }));
							}

							// Exceptions from either write are caught here, so that attempt is
							// retried instead of leaving the method.
							Success = UpdateException == null;
						}
						catch (System.Exception e0) { UpdateException = e0; }
					}
					finally
					{
						Db.CloseUnregisterTransaction(TransactionStarted && UpdateException == null);
					}
				}
				return Success;
			}
			finally
			{
				Db.Close(WasClosed);
			}
		}

		/// <summary>
		/// Gibt alle der Anfrage zufolge nötigen Aktualisierungen anhand der Datenbankeinträgen als DataSet zurück
		/// </summary>
		/// <param name="Db">DatenbankZugriff besser in einer Transaktion</param>
		/// <returns>DataSet all derer Einträge, die vom letzten Zugriff geändert wurden (null bei Fehlern)</returns>
		public static DataSet GetDataSetWithNeededRefreshes(IDbAccessHelpers Db)
		{
			DataSet results;
			// If no transaction can be started, null is returned, and the finally still closes
			// with false.
			bool TransactionStarted = Db.OpenRegisterTransaction();
			bool success = true;
			try
			{
				if (!TransactionStarted)
				{
					return null;
				}
				UpdateTimeStampsHelper UpdateHelper;
				KeyValuePair<string, DateTime>[] TimeStamps = GetTimeStamps(Db,out UpdateHelper);
				results = new SimmoTech.Utils.Data.FastSerializableDataSet();
				// With no changed table, an empty data set is returned and the transaction is
				// closed as successful.
				if ((TimeStamps?.Length ?? 0) == 0)
				{
					return results;
				}
				// The detail stamps are set to now before the tables are read: a change being stored meanwhile is
				// either read here or, stored after the stamps, moves them back to its time (NotifyTableChangesToNetwork).
				// Set after the reads, a change stored while they ran was not read, found the old stamps and left the
				// new ones in place, so no later check brought it.
				UpdateHelper.UpdateTimeStamps(Db);
				if (!(success = UpdateHelper.Success))
				{
					return null;
				}
				// Typed class names are AnyTable's namespace plus "." plus the table name, e.g.
				// "TAttachment" becomes "<namespace>.TAttachment".
				string BaseTable = typeof(AnyTable).Namespace + ".";
				foreach (KeyValuePair<string, DateTime> TableStamp in TimeStamps)
				{
					// The comparison is inclusive, so rows touched exactly at the last check time
					// are read again rather than missed.
					MOREOREQUAL<DateTime> opr = new MOREOREQUAL<DateTime>(new DBFIELD<DateTime>("TouchDate"), new LITERAL<DateTime>(TableStamp.Value));
					try
					{
						string TypedTableName = BaseTable + TableStamp.Key;
						// Tables whose typed class cannot be created or filled are skipped by the
						// catch below, keeping their old stamps; the other tables are still returned.
						AnyTable table = (AnyTable)Activator.CreateInstance(AnyTable.CreateTypedTable(TypedTableName)); //Um den ID zu bekommen

						// A null instance skips the table; its detail row keeps the new stamp.
						if (table == null)
						{
							continue;
						}

						List<object> paramList = new List<object>();
						// Only the primary key column is read, e.g. "SELECT [T].[K] FROM [T]" for
						// table T with key K. The text without WHERE is kept for the SELECT
						// property below.
						System.Text.StringBuilder queryBase = new System.Text.StringBuilder().AppendFormat("SELECT [{1}].[{0}] FROM [{1}]", table.PrimaryKey, table.Name);
						string baseQuery = queryBase.ToString();
						queryBase.Append(" WHERE ");
						// Appends the TouchDate condition to the query, with its value collected
						// into paramList for FillTable.
						string whereClause = DbAccessHelpers.RenderSqlCondition(Db.GetDbType(), queryBase, opr, paramList).ToString();
						DataTable table2 = new DataTable(table.Name, TypedTableName);
						table2.ExtendedProperties["SELECT"] = baseQuery; // Damit im Anschluss automatisch die Tabelle gegen die Datenbank geprüft werden kann
						Db.FillTable(table2, whereClause, MissingSchemaAction.AddWithKey, paramList.ToArray());
						table2.ExtendedProperties["NETWORK"] = true; // Setzen, um Aktualisierungsstatus zuordnen zu können
						results.Tables.Add(table2);
					}
					catch
					{
						// The detail rows are in the order of TimeStamps (GetTimeStamps): the table's row goes back
						// to its last check and the table counts as not yet seen, so the next check reads it again.
						UpdateHelper.td.Rows[Array.IndexOf(TimeStamps, TableStamp)][UpdateHelper.LastAccessCol] = TableStamp.Value;
						LastAccess.Remove(TableStamp.Key);
					}
				}
				// Saves the detail rows, including stamps put back by the catch, inside the still
				// open transaction.
				Db.UpdateDataTable(UpdateHelper.td, UpdateHelper.tdSELECT);
				return results;
			}
			catch { success = false; return null; }
			finally
			{
				Db.CloseUnregisterTransaction(TransactionStarted && success);
			}
		}
		/// <summary>
		/// Bereinigt alle Einträge der von diesem Rechner vorgenommenen Änderungen an der Matadaten-Table, 
		/// welche normalerweise als durchgeführt markiert werden.
		/// </summary>
		/// <param name="Db">Datenbankzugriff</param>
		public static void CleanOwnDetailEntries(IDbAccessHelpers Db)
		{
			// Sets LastCheckDate to null on every detail row of this computer. GetTimeStamps then
			// reads those tables from process start again.
			bool WasClosed = Db.Open();
			try
			{
				Db.UpdateData("TTableUpdateRequestDetail", string.Format("WHERE [{0}]='{1}'", ComputerIDField, GetComputerID()), new string[] { LastCheckDateField }, new object[] { DBNull.Value });
			}
			finally { Db.Close(WasClosed); }
		}
		#endregion

	}
	
	
	/// <summary>
	///  TTableUpdateRequestDetail 
	/// </summary>
	[Serializable]
#pragma warning disable 1591
	public sealed class TTableUpdateRequestDetail
	: INTHardDelNoRelTT
#pragma warning restore 1591
	{
		/// <summary>
		/// Constructor
		/// </summary>
		public TTableUpdateRequestDetail()
		{
		}
	}
	
	
	/// <summary>
	///  TSettingUpdateRequest 
	/// </summary>
	[Serializable]
#pragma warning disable 1591
	public sealed class TSettingUpdateRequest
	: INTHardDelNoRelTT
#pragma warning restore 1591
	{
		
		const string TimeStampField = "LastChange";
		const string KeyField = "SettingName";
		const string SelectFormat = "SELECT * FROM [{1}]";
		const string WhereFormat = " WHERE [{2}]=@param0";
		



				/// <summary>
		/// Gibt das in der Datenbank erfasste TimeStamp dieser Einstellung zurück (höchst wahrscheinlich gleichnamige Einstellungsdatei)
		/// </summary>
		/// <returns>Genauer Zeitstempel bis auf Sekunden genau (milli- und mikrosekunden werden gerundet)</returns>
		/// <param name="Db">Datenbankzugriff</param>
		/// <param name="GlobalSettingsConfigName">Einstellungsdateiname</param>
		public static System.DateTime GetTimeStamp(IDbAccessHelpers Db, string GlobalSettingsConfigName)
		{
			// A missing row or a null LastChange yields DateTime.MinValue; only the first row is
			// looked at.
			if (Db == null) { throw new System.NullReferenceException("SettingsManager konnte keinen Datenbankzugriff bekommen!"); }
			DataTable t = QueryTimeStamp(Db, GlobalSettingsConfigName);
			if (t.Rows.Count < 1) { return System.DateTime.MinValue; }
			object tmp = t.Rows[0][TimeStampField];
			return (tmp is System.DateTime) ? (System.DateTime)tmp : System.DateTime.MinValue;
		}
		private static DataTable QueryTimeStamp(IDbAccessHelpers Db, string GlobalSettingsConfigName)
		{
			string TableName = new TSettingUpdateRequest().Name;
			DataTable t = new DataTable(TableName);

			Db.FillTable(t, string.Format(SelectFormat + WhereFormat, TimeStampField, TableName, KeyField),
				MissingSchemaAction.AddWithKey, GlobalSettingsConfigName);
			return t;
		}

		/// <summary>
		/// Setzt das TimeStamp manuell auf den in der Datenbank gesetzten Wert
		/// </summary>
		/// <remarks>
		/// Diese Methode sollte nur in Ausnahmefällen eingesetzt werden! 
		/// </remarks>
		/// <param name="Db">Datenbankzugriff</param>
		/// <param name="GlobalSettingsConfigName">Einstellungsdateiname</param>
		/// <param name="TimeStamp">Genauer Zeitstempel bis auf Sekunden genau (milli- und mikrosekunden werden gerundet)</param>
		/// <returns>Wahr, wenn erfolgreich (beim zweiten Mal nicht unbedingt false)</returns>
		public static bool SetTimeStamp(IDbAccessHelpers Db, string GlobalSettingsConfigName, System.DateTime TimeStamp)
		{
			if (Db == null) { throw new System.NullReferenceException("SettingsManager konnte keinen Datenbankzugriff bekommen!"); }
			// Loads the existing row, adding a new one with the setting name when there is none,
			// and writes the given stamp back.
			DataTable table = QueryTimeStamp(Db, GlobalSettingsConfigName);
			IxvoTia.OfficeKit.Plugin.DbManager.EnsurePrimaryKey(table);
			DataRow row;
			if (table.Rows.Count == 0)
			{
				row = table.NewRow();
				table.Rows.Add(row);
				row[KeyField] = GlobalSettingsConfigName;
			}
			else
			{
				row = table.Rows[0];
			}
			bool failed = false;
			row[TimeStampField] = TimeStamp;
			// On the first row reporting ErrorsOccurred, the remaining rows are skipped and false
			// is returned.
			Db.UpdateDataTable(table, string.Format(SelectFormat, TimeStampField, new TSettingUpdateRequest().Name), delegate (object sender, DbAccessHelpers.KITRowUpdatedEventArgs args) { if (args.EventArgs.Status != System.Data.UpdateStatus.ErrorsOccurred) return; args.EventArgs.Status = System.Data.UpdateStatus.SkipAllRemainingRows; failed = true; });
			return !failed;
		}
	}
	
	
	/// <summary>
	///  TNummerLocking 
	/// </summary>
	[Serializable]
#pragma warning disable 1591
	public sealed class TNummerLocking
	: INTHardDelNoRelTT
#pragma warning restore 1591
	{
		
		private const string TSTable = "TNummerLocking";
		private const string TSValue = "LockTimeStamp";
		private const string UID = "RequestUniqueID";
		private const string TSKey = "LockNumberName";

		/// <summary>
		/// Doubles single quotes so a name can sit inside a quoted SQL literal, e.g. A'B becomes
		/// A''B; null stays null.
		/// </summary>
		private static string EscapeSqlString(string value)
		{
			return value == null ? null : value.Replace("'", "''");
		}
		
		/// <summary>
		/// Stores the lock time and unique ID for a number group, updating the row when one exists
		/// and inserting it otherwise. A time at or before DateTime.MinValue, or a null ID, is
		/// stored as NULL. Other times are rendered as a literal for the database type and passed
		/// as raw SQL text.
		/// </summary>
		internal static void SetDbTimeStamp(IDbAccessHelpers Db, string NumberGroupID, System.DateTime TimeStamp,
			byte[] UniqueID)
		{
			object timeObj = DBNull.Value;
			if (TimeStamp > System.DateTime.MinValue)
			{
				LITERAL<DateTime> literal = new LITERAL<DateTime>(TimeStamp);
				string timeStr = DbAccessHelpers.RenderSqlLiteral(Db.GetDbType(), new System.Text.StringBuilder(), literal).ToString();
				timeObj = new DbAccessHelpers.SqlInjection(timeStr);
			}
			if (Db.TestExistance(TSTable, new string[] { TSKey }, NumberGroupID))
				Db.UpdateData(TSTable, string.Format("WHERE [{0}]='{1}'", TSKey, EscapeSqlString(NumberGroupID)), new string[] { TSValue, UID },
					new object[] { timeObj, UniqueID == null ? (object)DBNull.Value : (object)UniqueID });
			else
				Db.InsertData(TSTable, new string[] { TSValue, TSKey, UID },
					new object[] { timeObj, NumberGroupID, UniqueID == null ? (object)DBNull.Value : (object)UniqueID }, false);
		}

		/// <summary>
		/// Exactly one row gives its time (MinValue when null) and ID. No row gives MinValue and
		/// null, and more than one row throws.
		/// </summary>
		internal static void GetDbTimeStamp(IDbAccessHelpers Db, string NumberGroupID, out System.DateTime TimeStamp,
			out byte[] UniqueID)
		{
			string QUERY = string.Format("SELECT [{0}], [{4}] FROM [{1}] WHERE [{2}]='{3}'", TSValue, TSTable, TSKey, EscapeSqlString(NumberGroupID),UID);
			DataTable t = Db.DbQueryTable(QUERY);
			if (t.Rows.Count == 1)
			{
				object tmp = t.Rows[0][TSValue];
				TimeStamp = (tmp is System.DateTime) ? (System.DateTime)tmp : System.DateTime.MinValue;
				UniqueID = t.Rows[0][UID] as byte[];
			}
			else if (t.Rows.Count == 0)
			{
				TimeStamp = System.DateTime.MinValue;
				UniqueID = null;
			}
			else
			{
				throw new InvalidOperationException(string.Format("Nummernkreis: Datenbank fehlerhaft!{0}Es darf nur ein Eintrag für '{1}' in '{2}' existieren! Es wurden jedoch {3} Einträge gefunden!",
					System.Environment.NewLine, NumberGroupID, TSTable, t.Rows.Count));
			}
		}
	}
	
	
	/// <summary>
	/// Settings-Editor-Art 
	/// </summary>
	[Serializable]
#pragma warning disable 1591
	public sealed class TSettingsEditorTyp_FixedChoice
	: INTHardDelNoRelTT
#pragma warning restore 1591
	{
		/// <summary>
		/// Inidizes
		/// </summary>
#pragma warning disable 1591
		public enum ID
		{
			/// <summary>
			/// Kinds of settings editor, numbered 1 to 3.
			/// </summary>
			Standard = 1,
			List = 2,
			Individuell = 3,
		}
#pragma warning restore 1591
		
		/// <summary>
		/// Constructor
		/// </summary>
		public TSettingsEditorTyp_FixedChoice()
		{
		}
	}
	
	
	/// <summary>
	///  EMail_SETTINGS 
	/// </summary>
	[Serializable]
#pragma warning disable 1591
	public sealed class TEMailSettings
	: INTHardDelNoRelTT
#pragma warning restore 1591
	{
		/// <summary>
		/// Constructor
		/// </summary>
		public TEMailSettings()
		{
		}
	}
	
	
	/// <summary>
	///  ATTACHMENT 
	/// </summary>
	[Serializable]
#pragma warning disable 1591
	public sealed class TAttachment
	: INTHardDelNoRelTT
#pragma warning restore 1591
	{
		/// <summary>
		/// Constructor
		/// </summary>
		public TAttachment()
		{
		}
	}
	
}
