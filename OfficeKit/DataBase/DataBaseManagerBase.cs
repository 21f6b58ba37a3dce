using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.Common;
using System.Windows.Forms;
using System.Text;


using System.IO;

using IxvoTia.OfficeKit;
using IxvoTia.OfficeKit.Logon;
using IxvoTia.OfficeKit.RemoteLoader;
using IxvoTia.OfficeKit.Data;
using IxvoTia.OfficeKit.Data.Conditions;
using IxvoTia.OfficeKit.Data.Conditions.Objects;
using IxvoTia.OfficeKit.Data.Conditions.Sorting;

using IxvoTia.OfficeKit.Plugin;
using IxvoTia.OfficeKit.Plugin.PluginInterfaces;
using IxvoTia.OfficeKit.Plugin.Communication;
using IxvoTia.OfficeKit.Plugin.HandlingInterfaces;

using IxvoTia.OfficeKit.Memento;
using SimmoTech.Utils.Serialization;
using SpecializedCollections = System.Collections.Specialized;

namespace IxvoTia.OfficeKit.DataBase
{
	/// <summary>
	/// This base opens a helper per call, attaches the caller's callbacks, delegates to the
	/// abstract *Impl members, then detaches and cleans up. Derived classes supply only the
	/// database-specific work.
	/// </summary>
	public abstract
		class DataBaseManagerBase : DbManager, IDataBaseManager
	{

		#region "Statics"

		protected const string ExProp_Select = "SELECT";
		protected const string ExProp_ConfigUrl = "ConfigUrl";

		/// <summary>
		/// This returns column names ordered by ordinal position. The connection is opened and
		/// closed within the call.
		/// </summary>
		protected static List<string> GetAllFields(string TableName, string ConnectionKey)
		{
			List<string> ret;
			// Schema restrictions for the Columns collection are positional: catalog, schema,
			// table, column. Index 2 restricts to the table, and null entries leave the others
			// open.
			string[] args = new string[4];
			args[2] = TableName;
			using (DbConnection Conn = DbConnectionFactory.Instance.CreateDbConnection(ConnectionKey))
			{
				Conn.Open();
				DataTable table = Conn.GetSchema("Columns", args);
				Conn.Close();
				// The list is presized to the row count so each name can be put at its ordinal.
				// ORDINAL_POSITION is 1-based, so ordinal 1 goes to index 0. An ordinal beyond the
				// row count throws. A gap leaves a null entry, and a repeated ordinal keeps the
				// last name.
				ret = new List<string>(new string[table.Rows.Count]);
				foreach (DataRow row in table.Rows)
				{
					ret[Convert.ToInt32(row["ORDINAL_POSITION"]) - 1] = row["COLUMN_NAME"].ToString();
				}
			}
			return ret;
		}

		protected static List<string> GetAllTables(string ConnectionKey)
		{
			List<string> dbTables = new List<string>();
			using (DbConnection Conn =
				DbConnectionFactory.Instance.CreateDbConnection(ConnectionKey))
			{
				Conn.Open();
				DataTable table = Conn.GetSchema("Tables");
				Conn.Close();
				foreach (DataRow row in table.Rows)
				{
					// Column 2 of the Tables schema is taken as the table name, by position rather
					// than by name. Every row returned is added, whatever its table type.
					dbTables.Add(
						row[table.Columns[2].ColumnName].ToString());
				}
			}
			return dbTables;
		}
		#endregion

		#region "Members"

		protected string ConnectionKey;

		#endregion

		public DataBaseManagerBase(string ConnectionKey) 
		{
			this.ConnectionKey = ConnectionKey;
			// A value with neither '=' nor ';' is taken as a connection key, not a full connection
			// string. Only in that case is the database brought up to date, with the version
			// check, at construction.
			if (!ConnectionKey.Contains("=") && !ConnectionKey.Contains(";"))
			{
				
				// This call runs before the body of any derived constructor, so the derived
				// UpdateDataBaseImpl overloads must not depend on state set there.
				UpdateDataBaseImpl((DbCallbackMessage[])null, true);
			}
		}

		#region "helper Methods"
		protected IDbAccessHelpers GetDbAccessHelpers(string Name)
		{
			return GetDbAccessHelpers(Name, false);
		}
		protected IDbAccessHelpers GetDbAccessHelpers(string Name, bool OpenConnenction)
		{
			IDbAccessHelpers ret = DbConnectionFactory.Instance.GetDbAccessHelpers(Name, ConnectionKey);
			ret.Open();
			return ret;
		}

		protected void DbConnectionCleanup()
		{
		}
		#endregion

		#region access to Core members
		public override System.Type PluginType
		{
			get
			{
				return typeof(IDataBaseManager);
			}
		}

		public void Initialize(string ConfigId, FrameworksGlobalObjects ObjectBag)
		{
			// We do not have to do anything here :-)
		}

		/// <summary>
		/// The state starts as Idle, and setting the same value raises nothing.
		/// </summary>
		private State _PluginState = State.Idle;
		public override State PluginState
		{
			get
			{
				return _PluginState;
			}
			protected set
			{
				// The event is raised only on a real change. The field is updated before raising,
				// so handlers reading PluginState already see newValue.
				if (value != _PluginState)
				{
					State oldState = _PluginState;
					_PluginState = value;
					OnPluginStateChanged(oldState, value);
				}
			}
		}
		private void OnPluginStateChanged(State oldState, State newState)
		{
			if (PluginStateChanged != null)
				PluginStateChanged(this, new PluginStateChangedEventArgs(oldState, newState));
		}

		/// <summary>
		/// Adds the callback for the public event "PluginStateChanged" to all (so far known) proxies.
		/// </summary>
		public override RemoteEventHandler AddStateChangedEventHandler()
		{
			return RemoteEventHandler.AddHandler(this, "PluginStateChanged");
		}

    /// <summary>
    /// Removes a callback for the public event "PluginStateChanged" from all (so far known) proxies.
    /// It does not have an effect on local changes.
    /// </summary>
    /// <param name="Handler">The RemoteEventHandler object of the event that should be removed.</param>
    /// <returns>The value true if the handler could be removed; elso false</returns>
		public override bool RemoveStateChangedEventHandler(RemoteEventHandler Handler)
		{
			return RemoteEventHandler.RemoveHandler(this, "PluginStateChanged", Handler);
		}

		/// <summary>
		/// Fired, when the State of the Plugin changed
		/// </summary>

		public override event PluginStateChangedHandler PluginStateChanged;

		#endregion
		#region IDataBaseManager Members

		public override DataSet GetDataSet(string URI, SqlConditionObject Condition, SORT Sorting, DbCallbackMessage[] CallbackHandler)
		{
            System.Diagnostics.Stopwatch sw = new System.Diagnostics.Stopwatch();
            sw.Start();

			DataSet ret;

			// The URI is part of the helper's name. The helper is disposed before
			// DbConnectionCleanup runs, and callbacks are detached in the same block they were
			// attached in.
			using (IDbAccessHelpers Db = GetDbAccessHelpers("DBMB_GDS:" + URI))
			{
				DbCallbackMessage.AttachToDbMessages(CallbackHandler, Db);

                long l1 = sw.ElapsedMilliseconds;

				ret = GetDataSetImpl(URI, Condition, Sorting, Db);

                long l2 = sw.ElapsedMilliseconds;

				DbCallbackMessage.DetachFromDbMessages(CallbackHandler, Db);
			}
			DbConnectionCleanup();
			sw.Stop();
			return ret;
		}

		public override bool UpdateDataSet(DataSet theDataSet, DbCallbackMessage[] CallbackHandler)
		{
			bool ret;
			using (IDbAccessHelpers Db = GetDbAccessHelpers("DBMB_UDS:" + theDataSet.DataSetName))
			{
				DbCallbackMessage.AttachToDbMessages(CallbackHandler, Db);
				ret = UpdateDataSetImpl(theDataSet, Db);
				DbCallbackMessage.DetachFromDbMessages(CallbackHandler, Db);
			}
			DbConnectionCleanup();
			return ret;
		}

		protected bool UpdateDataSet(DataSet theDataSet, DbCallbackMessage[] CallbackHandler, CallbackMessages<object> ResultNotify)
		{
			bool ret;
			using (IDbAccessHelpers Db = GetDbAccessHelpers("DBMB_UDSRN:" + theDataSet.DataSetName))
			{
				DbCallbackMessage.AttachToDbMessages(CallbackHandler, Db);
				ret = UpdateDataSetImpl(theDataSet, Db, ResultNotify);
				DbCallbackMessage.DetachFromDbMessages(CallbackHandler, Db);
			}
			DbConnectionCleanup();
			return ret;
		}

		/// <summary>
		/// Update a DataSet in the database.
		/// </summary>
		/// <param name="theDataSet">The DataSet</param>
		/// <param name="Connection">The Connection to use. It is to be opened before.</param>
		/// <returns>False in case of an error</returns>
		protected bool UpdateDataSetImpl(DataSet theDataSet, IDbAccessHelpers Connection)
		{
			return UpdateDataSetImpl(theDataSet, Connection, null);
		}

		public override int ExecuteQuery(string sqlCmd, string message, DbCallbackMessage[] CallbackHandler, params object[] Parameters)
		{
			int ret;
			using (IDbAccessHelpers Db = GetDbAccessHelpers("DBMB_ExcQ"))
			{
				DbCallbackMessage.AttachToDbMessages(CallbackHandler, Db);
				ret = ExecuteQueryImpl(sqlCmd, Db, message, Parameters);
				DbCallbackMessage.DetachFromDbMessages(CallbackHandler, Db);
			}
			DbConnectionCleanup();
			return ret;
		}

		/// <summary>
		/// Performing a look up operation in a database. The return is a datatable with
		/// two columns "Key" and "Data"
		/// </summary>
		/// <param name="DataField">What data to look up, e.g. spkWorker.CompleteName</param>
		/// <param name="DataSource">The table to use, e.g. spkWorker</param>
		/// <param name="WhereClause">The restriction, may be Null, e.g. spkWorker.Canceldate=#?</param>
		/// <param name="Parameters">The Parameters of the Restriction, e.g. DBNull.Value</param>
		/// <returns>Returns an empty DataTable in case of no data found</returns>
		public override DataTable LookUp(string DataField, string DataSource, string WhereClause, DbCallbackMessage[] CallbackHandler, params object[] Parameters)
		{
			DataTable ret;
			using (IDbAccessHelpers Db = GetDbAccessHelpers("DBMB_LkUp"))
			{
				DbCallbackMessage.AttachToDbMessages(CallbackHandler, Db);
				ret = LookUpImpl(DataField, DataSource, WhereClause, Parameters, Db);
				DbCallbackMessage.DetachFromDbMessages(CallbackHandler, Db);
			}
			DbConnectionCleanup();
			return ret;
		}

		public override string[] LookUpString(string DataField, string DataSource, string WhereClause, DbCallbackMessage[] CallbackHandler, params object[] Parameters)
		{
			DataTable tbl = LookUp(DataField, DataSource, WhereClause, CallbackHandler, Parameters);
			// Only the first column of each looked-up row is used. No rows give an empty array,
			// and DBNull turns into an empty string here.
			string[] ret = new string[tbl.Rows.Count];
			for (int RowIndex = 0; RowIndex < tbl.Rows.Count; RowIndex++)
			{
				ret[RowIndex] = tbl.Rows[RowIndex][0].ToString();
			}
			return ret;
		}
		public override object[] LookUpValue(string DataField, string DataSource, string WhereClause, DbCallbackMessage[] CallbackHandler, params object[] Parameters)
		{
			DataTable tbl = LookUp(DataField, DataSource, WhereClause, CallbackHandler, Parameters);
			// Unlike LookUpString, the raw cell value is kept, so DBNull.Value comes back as is.
			object[] ret = new object[tbl.Rows.Count];
			for (int RowIndex = 0; RowIndex < tbl.Rows.Count; RowIndex++)
			{
				ret[RowIndex] = tbl.Rows[RowIndex][0];
			}
			return ret;
		}

		public override int UpdateDataBase(DbCallbackMessage[] CallbackHandler)
		{
			return UpdateDataBaseImpl(CallbackHandler, false);
		}

		private int UpdateDataBaseImpl(DbCallbackMessage[] CallbackHandler, bool WithVersionCheck)
		{
			// The overload without a connection runs first. A negative result means it could not
			// finish alone, and only then is a connection opened and the overload taking Db
			// called. Its result replaces the negative one.
			int ret = UpdateDataBaseImpl(WithVersionCheck);
			if (ret < 0)
			{
				using (IDbAccessHelpers Db = GetDbAccessHelpers("DBMB_UpdDB"))
				{
					DbCallbackMessage.AttachToDbMessages(CallbackHandler, Db);
					ret = UpdateDataBaseImpl(Db, WithVersionCheck);
					DbCallbackMessage.DetachFromDbMessages(CallbackHandler, Db);
				}
				DbConnectionCleanup();
			}
			return ret;
		}

		#endregion

		#region "Implementations"

		protected abstract DataSet GetDataSetImpl(string URI, SqlConditionObject Condition, SORT Sorting, IDbAccessHelpers Db);

		protected abstract bool UpdateDataSetImpl(DataSet theDataSet, IDbAccessHelpers Connection, ICallbackMessages<object> ResultNotify);

		protected abstract int ExecuteQueryImpl(string sqlCmd, IDbAccessHelpers Db, string message, params object[] Parameters);

		protected abstract DataTable LookUpImpl(string DataField, string DataSource, string WhereClause, object[] Parameters, IDbAccessHelpers Db);

		protected abstract int UpdateDataBaseImpl(IDbAccessHelpers Db, bool WithVersionCheck);

		protected abstract int UpdateDataBaseImpl(bool WithVersionCheck);

		/// <summary>
		/// Set the DataSetInfos to the actual values to support multiple open record in one table while setting the Value in MainTable
		/// </summary>
		/// <param name="URI">An Object Reference URI in the Format &lt;ObjReferenceName&gt;#&lt;theTableName&gt;</param>
		/// <param name="Sorting">The Sorting enumerator value. Optional.</param>
		/// <param name="getDataSetMode">The desired GetDataSetMode</param>
		/// <param name="CallbackHandler">Any CallBackHandler used internally</param>
		/// <param name="IncludeColumnAnalysisRegex">Determines Wheter the RegEx used for Analyzing the Columns is to be included or not. The Default Value is false for performance reasons.</param>
		/// <returns>The setup DataSetInfos</returns>
		protected override DataSetInfos GetDataSetInfos(
			string URI,
			SORT Sorting,
			GetDataSetMode getDataSetMode,
			DbCallbackMessage[] CallbackHandler,
			bool IncludeColumnAnalysisRegex)
		{
			DataSetInfos theDataSetInfos =
				base.GetDataSetInfos(URI, Sorting, getDataSetMode, CallbackHandler, IncludeColumnAnalysisRegex);
			// These group names must stay equal to Parser.SelectFieldAlias, SelectFieldTable and
			// SelectFieldName, because they name the groups read from the column analysis regex
			// set just below.
			theDataSetInfos.GN_FieldAlias = "FieldAlias";
			theDataSetInfos.GN_FieldTable = "FieldTable";
			theDataSetInfos.GN_FieldName = "FieldName";
			// SelectWQ, the variant that allows subqueries, is always set here, whatever
			// IncludeColumnAnalysisRegex says.
			theDataSetInfos.ColumnAnalysisRegex = TableDefinition.Parser.SelectWQ.ToString();
			theDataSetInfos.EP_Select = ExProp_Select;
			return theDataSetInfos;
		}

		#endregion

		#region Subclasses

		/// <summary>
		/// A Data Set consists of a lot of TableDefinition objects.
		/// That is inherited by DataBaseManagerBase.
		/// </summary>
		[SerializableAttribute()]
		public class TableDefinition : IOwnedDataSerializableAndRecreatable,
			ISerializationDataNesting
		{

			#region Class Regex : Contains some Constant string Values and Regular expressions for the Test Database

			/// <summary>
			/// Class Regex : Static Class containing some Regular expressions for the Test Database
			/// </summary>
			public static class Parser
			{
				/// <summary>
				/// Select
				/// </summary>
				public const string SelectFieldTable = "FieldTable";
				/// <summary>
				/// Field
				/// </summary>
				public const string SelectFieldName = "FieldName";
				/// <summary>
				/// AS FieldAlias
				/// </summary>
				public const string SelectFieldAlias = "FieldAlias";
				/// <summary>
				/// (Table.)Field AS FieldAlias
				/// </summary>
				public const string SelectField = "Field";
				/// <summary>
				/// Worker
				/// </summary>
				public const string MainTableName = "MainTable";
				/// <summary>
				/// AS WorkerAlias
				/// </summary>
				public const string MainTableAlias = "MainTableAlias";
				/// <summary>
				/// INNER JOIN/LEFT OUTER JOIN/RIGHT OUTER JOIN/FULL OUTER/CROSS JOIN...
				/// </summary>
				public const string JoinType = "JoinType";
				/// <summary>
				/// Worker
				/// </summary>
				public const string JoinTableName = "JoinTable";
				/// <summary>
				/// AS WorkerAlias
				/// </summary>
				public const string JoinTableAlias = "JoinTableAlias";

				/// <summary>
				///  ON Worker.WorkerID
				/// </summary>
				public const string JoinKeyParent = "ParentKey";
				/// <summary>
				/// Worker
				/// </summary>
				public const string JoinKeyParentFieldTable = "ParentKeyTable";
				/// <summary>
				/// .WorkerID
				/// </summary>
				public const string JoinKeyParentFieldName = "ParentKeyName";
				/// <summary>
				///  = WorkTime.WorkerID
				/// </summary>
				public const string JoinKeyChild = "ChildKey";
				/// <summary>
				/// WorkTime
				/// </summary>
				public const string JoinKeyChildFieldTable = "ChildKeyTable";
				/// <summary>
				/// .WorkerID
				/// </summary>
				public const string JoinKeyChildFieldName = "ChildKeyName";

				/// <summary>
				/// AND (Worker.GUID = (SELECT TOP 1 WTINNER.WorkerID FROM WorkTime WTINNER WHERE WTINNER.[WorkerID] = Worker.[GUID] AND WTINNER.[WorkDate] <= #ReferenceDate# ORDER BY WTINNER.[WorkDate] DESC ))
				/// </summary>
				public const string JoinSubSelectConditionField = "JoinSubSelectConditionField";
				/// <summary>
				/// AND (Worker.GUID = (SELECT TOP 1 WTINNER.WorkerID FROM WorkTime WTINNER WHERE WTINNER.[WorkerID] = Worker.[GUID] AND WTINNER.[WorkDate] <= #ReferenceDate# ORDER BY WTINNER.[WorkDate] DESC ))
				/// </summary>
				public const string JoinSubSelectConditionValue = "JoinSubSelectConditionValue";

				/// <summary>
				/// AND (Wo5StaticData.Deleted = 0)
				/// </summary>
				public const string JoinExtraConditionField1 = "JoinExtraConditionField1";

				/// <summary>
				/// AND (Wo5StaticData.Deleted = 0)
				/// </summary>
				public const string JoinExtraConditionField2 = "JoinExtraConditionField2";

				/// <summary>
				/// The Select Regular Expression. 
				/// It does not allow function calls (because of the brackets) in Select Fields. 
				/// Instead it is compatible to all ADO.NET OLE DB Connections (Excel, Access, ...) without Subquery Support.
				/// </summary>
				public static System.Text.RegularExpressions.Regex Select = new IxvoTia.RegularExpression.SelectParser_NoQueries();

				/// <summary>
				/// The Select Regular Expression, assuming Subquery support. Otherwise the same limitations as for Select apply.
				/// </summary>
				public static System.Text.RegularExpressions.Regex SelectWQ = new IxvoTia.RegularExpression.SelectParser_Queries();

				/// <summary>
				/// This matches a and b in a.b
				/// </summary>
				public static System.Text.RegularExpressions.Regex FullyQualifiedName = new IxvoTia.RegularExpression.SQLFullNameFinder();
				 
			}
			#endregion

			/// <summary>
			/// The way concurrent updates of this table are handled.
			/// </summary>
			public ConcurrencyType ConcurrencyHandling = ConcurrencyType.UserWriteWins;

			#region Constructors
			/// <summary>
			/// Empty Constructor. Creates all arrays empty.
			/// </summary>
			public TableDefinition()
			{
				// Empty arrays rather than null, so a definition read back without relation data
				// still has non-null arrays. DeserializeOwnedData only overwrites fields whose
				// flag is set.
				ChildRelationNames = new string[0];
				RelationChildTableNames = new string[0];
				RelationType = new RelationTypes[0];
				MyChildrensKeys = new string[0];
				MyChildrenKeysOrdinals = new int[0];
				MyKeys = new string[0];
				MyKeyOrdinals = new int[0];
			}
			/// <summary>
			/// General Constructor. Initializes all Values and creates all arrays.
			/// </summary>
			/// <param name="TableName">Name of the Table</param>
			/// <param name="TableNameAlias">Alias (if different from TableName, elso NULL)</param>
			/// <param name="Select">Select Expression, may be null or the return of a <c>str.Split(',')</c></param>
			/// <param name="WhereRestriction">The restriction of the table's rows</param>
			/// <param name="RelationCount">How many Relation to Child tables exist (from define into the database)</param>
			public TableDefinition(string TableName, string TableNameAlias, string Select,
				SqlConditionObject WhereRestriction, int RelationCount)
			{
				this.TableName = TableName;
				this.TableNameAlias = TableNameAlias;
				SelectCommand = Select;
				this.WhereRestriction = WhereRestriction;
				// All seven relation arrays share RelationCount, so the same index describes one
				// relation across all of them. A negative count throws.
				RelationType = new RelationTypes[RelationCount];
				RelationChildTableNames = new string[RelationCount];
				ChildRelationNames = new string[RelationCount];
				MyKeys = new string[RelationCount];
				MyChildrensKeys = new string[RelationCount];
				MyKeyOrdinals = new int[RelationCount];
				MyChildrenKeysOrdinals = new int[RelationCount];
			}
			#endregion

			#region ConstantStringsAndMethods
			/// <summary>
			/// Get the Primary Key name of that table for the construction of Data Rows
			/// </summary>
			/// <returns>The primary key of that table eg. WorkerID (when theTable is Worker, WorkTime elso...)</returns>
			public string GetPrimaryKeyName()
			{
				StringBuilder sb = new StringBuilder();
				GetPrimaryKeyName(sb);
				return sb.ToString();
			}

			/// <summary>
			/// Get the Primary Key name of that table for the construction of Data Rows
			/// </summary>
			/// <returns>The primary key of that table eg. WorkerID (when theTable is Worker, WorkTime elso...)</returns>
			public StringBuilder GetPrimaryKeyName(StringBuilder sb)
			{
				// The first character of TableName is dropped before "ID" is appended. For
				// example, "tWorker" gives "tWorker" minus 't', plus "ID", which is "WorkerID",
				// and "T" gives just "ID". An empty or null TableName throws, since the count
				// would be -1 or TableName is dereferenced.
				sb.Append(TableName, 1, TableName.Length - 1);
				sb.Append("ID");
				return sb;
			}

			/// <summary>
			/// Get the Primary Key name of that table for the calls to the database
			/// </summary>
			/// <returns>The primary key of that table eg. Worker.WorkerID (when theTable is Worker, WorkTime elso...)</returns>
			public string GetPrimaryKeyFullNameDb()
			{
				StringBuilder sb = new StringBuilder();
				GetPrimaryKeyFullNameDb(sb);
				return sb.ToString();
			}

			/// <summary>
			/// Get the Primary Key name of that table for the calls to the database
			/// </summary>
			/// <returns>The primary key of that table eg. Worker.WorkerID (when theTable is Worker, WorkTime elso...)</returns>
			public StringBuilder GetPrimaryKeyFullNameDb(StringBuilder sb)
			{
				// For "tWorker" this gives "tWorker.WorkerID". The real table name is always used
				// here, never the alias.
				sb.Append(TableName);
				sb.Append('.');
				return GetPrimaryKeyName(sb);
			}

			/// <summary>
			/// Get the Primary Key name of that table for the calls to the database i.e. <c>Worker.[WorkerID]</c>
			/// </summary>
			/// <returns>The primary key of that table eg. [w].[WorkerID] (when theTable is Worker, WorkTime elso...)</returns>
			public string GetPrimaryKeyFullNameSelect()
			{
				StringBuilder sb = new StringBuilder();
				GetPrimaryKeyFullNameSelect(sb);
				return sb.ToString();
			}

			/// <summary>
			/// Get the used name of the table <c>[w].[WorkerID]</c> i.e. the <see cref="TableNameAlias"/> ?? <see cref="TableName"/>
			/// </summary>
			/// <returns>The primary key of that table eg. [w].[WorkerID] (when theTable is Worker, WorkTime elso...)</returns>
			public StringBuilder GetPrimaryKeyFullNameSelect(StringBuilder sb)
			{
				// The alias wins when set, so Worker with alias w gives "[w].[orkerID]" under the
				// first-character rule above. Brackets are added around both parts here and not in
				// the other variants.
				if (string.IsNullOrEmpty(TableNameAlias))
				{
					sb.AppendFormat("[{0}]", TableName);
				}
				else
				{
					sb.AppendFormat("[{0}]", TableNameAlias);
				}
				sb.Append(".[");
				GetPrimaryKeyName(sb);
				sb.Append(']');
				return sb;
			}
			#endregion

			/// <summary>
			/// The SelectCommand defines what to retrieve from the database
			/// </summary>
			public string SelectCommand { get; protected set; }

			/// <summary>
			/// WhereRestriction contains the restriction to the database defined by the customer
			/// </summary>
			public SqlConditionObject WhereRestriction { get; protected set; }

			/// <summary>
			/// TableName contains the full name of the table the data set is based on e.g. WorkerTimeCard
			/// </summary>
			public string TableName { get; protected set; }

			/// <summary>
			/// TableNameAlias contains the alias of the table, if any
			/// </summary>
			public string TableNameAlias { get; protected set; }

			/// <summary>
			/// Array determining the ChildRelation names in a dataSet that defines this Table is master of.
			/// </summary>
			public string[] ChildRelationNames { get; protected set; }

			/// <summary>
			/// Array determining the Table names the relation in the same array index is based one
			/// </summary>
			public string[] RelationChildTableNames { get; protected set; }

			/// <summary>
			/// Array determining the relation type between this table and RelationChildTableNames at the same index
			/// </summary>
			public RelationTypes[] RelationType { get; protected set; }

			/// <summary>
			/// Array of Childs Key names in the own key names
			/// </summary>
			public string[] MyChildrensKeys { get; protected set; }

			/// <summary>
			/// Array of Childrens Key fields ordinals in the same index as <see cref="MyChildrensKeys"/>. This is read together at once from the database if available.
			/// </summary>
			public int[] MyChildrenKeysOrdinals { get; protected set; }

			/// <summary>
			/// The Key names in the parent
			/// </summary>
			public string[] MyKeys { get; protected set; }

			/// <summary>
			/// Array of My Keys fields ordinals in the same index as <see cref="MyKeys"/>. This is read together at once from the database if available.
			/// </summary>
			public int[] MyKeyOrdinals { get; protected set; }

			#region IOwnedDataSerializableAndRecreatable Members
			/// <summary>
			/// BitVector32's int indexer treats the key as a bit mask, so each flag must be a
			/// distinct power of two. Changing a value changes the stored format and breaks reading
			/// existing data.
			/// </summary>
			private const int HasRelations = 1;
			private const int HasSelectCommand = 2;
			private const int HasFromCommand = 4;
			private const int HasWhereRestriction = 8;
			private const int HasTableName = 16;
			private const int HasTableAlias = 32;
			private const int HasConcurrencyHandling = 64;

			private SpecializedCollections.BitVector32 GetSerializationContext()
			{
				return new SpecializedCollections.BitVector32()
				{
					[HasRelations] = RelationType != null && RelationType.Length > 0,
					[HasSelectCommand] = !string.IsNullOrEmpty(SelectCommand),
					[HasFromCommand] = false,
					[HasWhereRestriction] = WhereRestriction != null &&
												!ReferenceEquals(WhereRestriction, CONST_LITERAL.TRUE_BOOL),
					[HasTableName] = !string.IsNullOrEmpty(TableName),
					[HasTableAlias] = !string.IsNullOrEmpty(TableNameAlias),
					[HasConcurrencyHandling] =
						ConcurrencyHandling != ConcurrencyType.UserWriteWins
				};
			}
			/// <summary>
			/// These masks live in a second BitVector32, written only when HasRelations is set, so
			/// they may reuse the same bit values as the flags above.
			/// </summary>
			private const int HasRelationType = 0x01;
			private const int HasRelationNames = 0x02;
			private const int HasRelationChildTableNames = 0x04;
			private const int HasRelationChildrensKeys = 0x08;
			private const int HasRelationOwnKeys = 0x10;
			private const int HasRelationChildrenKeysOrdinals = 0x20;
			private const int HasRelationOwnKeysOrdinals = 0x40;
			private SpecializedCollections.BitVector32 GetRelationSerializationContext(SpecializedCollections.BitVector32 MyContext)
			{
				return new SpecializedCollections.BitVector32()
				{
					[HasRelationType] = MyContext[HasRelations],
					[HasRelationNames] = ChildRelationNames != null && ChildRelationNames.Length > 0,
					[HasRelationChildTableNames] = MyContext[HasRelations],
					[HasRelationChildrensKeys] = MyChildrensKeys != null && MyChildrensKeys.Length > 0,
					[HasRelationOwnKeys] = MyKeys != null && MyKeys.Length > 0,
					[HasRelationChildrenKeysOrdinals] = MyChildrenKeysOrdinals != null && MyChildrenKeysOrdinals.Length > 0,
					[HasRelationOwnKeysOrdinals] = MyKeyOrdinals != null && MyKeyOrdinals.Length > 0
				};
			}

			/// <summary>
			/// Serializes this instance.
			/// </summary>
			/// <param name="writer">The writer.</param>
			/// <param name="context">The context.</param>
			public void SerializeOwnedData(SerializationWriter writer, object context)
			{
				SpecializedCollections.BitVector32 MyContext = GetSerializationContext();
				// Fields are written in this fixed order after the flag word. DeserializeOwnedData
				// must read them in exactly the same order, because nothing else in the stream
				// marks where a field starts.
				writer.WriteOptimized(MyContext);
				if (MyContext[HasSelectCommand])
				{
					writer.WriteOptimized(SelectCommand);
				}
				if (MyContext[HasWhereRestriction])
				{
					writer.WriteObject(WhereRestriction);
				}
				if (MyContext[HasTableName])
				{
					writer.WriteOptimized(TableName);
				}
				if (MyContext[HasTableAlias])
				{
					writer.WriteOptimized(TableNameAlias);
				}
				if (MyContext[HasConcurrencyHandling])
				{
					writer.WriteObject(ConcurrencyHandling);
				}

				// Relations come last and sit behind their own flag word, so a definition without
				// relations costs only one bit.
				if (MyContext[HasRelations])
				{
					SpecializedCollections.BitVector32 RealtionContext = GetRelationSerializationContext(MyContext);
					writer.WriteOptimized(RealtionContext);
					if (RealtionContext[HasRelationType])
					{
						writer.WriteTypedArray(RelationType);
					}
					if (RealtionContext[HasRelationNames])
					{
						writer.WriteTypedArray(ChildRelationNames);
					}
					if (RealtionContext[HasRelationChildTableNames])
					{
						writer.WriteTypedArray(RelationChildTableNames);
					}
					if (RealtionContext[HasRelationChildrensKeys])
					{
						writer.WriteTypedArray(MyChildrensKeys);
					}
					if (RealtionContext[HasRelationOwnKeys])
					{
						writer.WriteTypedArray(MyKeys);
					}
					if (RealtionContext[HasRelationChildrenKeysOrdinals])
					{
						writer.WriteTypedArray(MyChildrenKeysOrdinals);
					}
					if (RealtionContext[HasRelationOwnKeysOrdinals])
					{
						writer.WriteTypedArray(MyKeyOrdinals);
					}
				}

			}

			/// <summary>
			/// Deserializes this instance.
			/// </summary>
			/// <param name="reader">The reader.</param>
			/// <param name="context">The context.</param>
			public void DeserializeOwnedData(SerializationReader reader, object context)
			{
				// Each read must mirror SerializeOwnedData both in order and in its condition. A
				// field whose flag is clear keeps whatever the constructor set.
				SpecializedCollections.BitVector32 MyContext = reader.ReadOptimizedBitVector32();
				if (MyContext[HasSelectCommand])
				{
					SelectCommand = reader.ReadOptimizedString();
				}
				if (MyContext[HasWhereRestriction])
				{
					WhereRestriction = (SqlConditionObject)reader.ReadObject();
				}
				if (MyContext[HasTableName])
				{
					TableName = reader.ReadOptimizedString();
				}
				if (MyContext[HasTableAlias])
				{
					TableNameAlias = reader.ReadOptimizedString();
				}
				if (MyContext[HasConcurrencyHandling])
				{
					ConcurrencyHandling = (ConcurrencyType)reader.ReadObject();
				}
				if (MyContext[HasRelations])
				{
					SpecializedCollections.BitVector32 RealtionContext = reader.ReadOptimizedBitVector32();
					if (RealtionContext[HasRelationType])
					{
						RelationType = (RelationTypes[])reader.ReadTypedArray();
					}
					if (RealtionContext[HasRelationNames])
					{
						ChildRelationNames = (string[])reader.ReadTypedArray();
					}
					if (RealtionContext[HasRelationChildTableNames])
					{
						RelationChildTableNames = (string[])reader.ReadTypedArray();
					}
					if (RealtionContext[HasRelationChildrensKeys])
					{
						MyChildrensKeys = (string[])reader.ReadTypedArray();
					}
					if (RealtionContext[HasRelationOwnKeys])
					{
						MyKeys = (string[])reader.ReadTypedArray();
					}
					if (RealtionContext[HasRelationChildrenKeysOrdinals])
					{
						MyChildrenKeysOrdinals = (int[])reader.ReadTypedArray();
					}
					if (RealtionContext[HasRelationOwnKeysOrdinals])
					{
						MyKeyOrdinals = (int[])reader.ReadTypedArray();
					}
				}

			}

			/// <summary>
			/// Returns the internal data for serialization.
			/// </summary>
			/// <returns>A sequence of objects that should be serialized in order to recreate the internal state.</returns>
			public IEnumerable<IxvoTia.OfficeKit.Memento.Memento.Accessor> GetInternalData()
			{
				// All state goes through SerializeOwnedData and GetNestedData, so no accessors are
				// listed.
				yield break;
			}

			/// <summary>
			/// Returns the Nested data for serialization. This are objects made invisible for the ordering code, so maybe consisting of several
			/// parts on their own, or they need external data to be serialized, otherwise they would serialize data in the correct order.
			/// </summary>
			/// <returns>An Interface to IEnumerator for more Control of the way Data is Handed out from GetInternalData</returns>
			public IEnumerable<IxvoTia.OfficeKit.Memento.gnesteddel> GetNestedData()
			{
				// WhereRestriction is handed out as nested data because it is an object graph of
				// its own. When it is null, nothing is yielded.
				if (WhereRestriction != null)
				{
					yield return new gnesteddel(() => WhereRestriction);
				}
			}

			#endregion

			public override string ToString()
			{
				// The alias is shown only when set and different from the name. For example,
				// Worker with alias w gives "Worker AS w", and Worker with alias Worker gives just
				// "Worker".
				return String.Format("{0}{1}", TableName,
					(string.IsNullOrEmpty(TableNameAlias)
					|| TableName == TableNameAlias) ? "" : " AS " + TableNameAlias);
			}

			/// <summary>
			/// Enumeration defining the Relation Type
			/// </summary>
			public enum RelationTypes
			{
				/// <summary>
				/// New Rows can be added
				/// </summary>
				[Description("Choice")]
				Choice,
				/// <summary>
				/// Own Rows can not be moved
				/// </summary>
				[Description("privateDetail")]
				privateDetail,
				/// <summary>
				/// Own Rows can be moved freely
				/// </summary>
				[Description("sharedDetail")]
				sharedDetail,
			}

			/// <summary>
			/// Defines the way the DataBase engine is to handle concurrent updates. 
			/// </summary>
			public enum ConcurrencyType
			{
				/// <summary>
				/// Always prefers the data in the database, never updates, never interacts with the user.
				/// </summary>
				DataBaseStateWins,

				/// <summary>
				/// Changed fields always updated, no interaction with the user.
				/// </summary>
				UserWriteWins,

				/// <summary>
				/// For each field a conflict consists off, the user is to be asked for instructions.
				/// </summary>
				AskForChangedFieldsOnly,

				/// <summary>
				/// For each row a conflict consists off the user is to be asked for instructions.
				/// </summary>
				AskForChangedRowsOnly,

				AskForAllRowsWithStateChange,
			}
		}


		/// <summary>
		/// Contains the needed Definitions for the dataset, i.a. the select statements and info about relations.
		/// This is static for a connection, i.e. it does not include any query conditions.
		/// </summary>
		[Serializable]
		protected abstract class DataSetFactoryBase : IMementoOwner
		{
			#region UseAttributes
			static DataSetFactoryBase()
			{
				// This runs once, before the first use of any DataSetFactoryBase type.
				AssemblyInfo.CacheCallingAssembly();
			}
			#endregion
			protected List<TableDefinition> Tables;

			/// <summary>
			/// GetDataSet mring a dataset and return it, fully configured as defined by both parameters.
			/// </summary>
			/// <param name="MainTableCondition">The condition, which the data of the main table must match</param>
			/// <param name="Sorting">How to sort</param>
			/// <param name="allChoices">Whether all coices have to be loadad with childrens or only those that are needed for displaying data</param>
			/// <returns>The built DataSet. The Maintable is called the same as defined in the configuration file and referenced by the calling client.
			/// The other tables have their own names based on the relation information.</returns>
			public abstract DataSet GetDataSet(SqlConditionObject<bool> MainTableCondition, SORT Sorting, bool allChoices);

			/// <summary>
			/// Builds the path of a plugin's file from its folder, its creation id and the target.
			/// </summary>
			/// <param name="PluginFolderPath">The folder of the plugin</param>
			/// <param name="Target">The target, used as the file's extension</param>
			/// <param name="PluginCreationId">The creation id of the plugin, used as the file's name</param>
			/// <returns>The combined path</returns>
			public static string MakeFileName(string PluginFolderPath, string Target, string PluginCreationId)
			{
				// The creation id is the file name and the target is its extension. For example,
				// ("plugins", "cfg", "42") gives "plugins" combined with "42.cfg".
				return Path.Combine(PluginFolderPath, PluginCreationId + "." + Target);
			}

			#region Serialization

			[Serializable]
			protected class DataSetFactorySetup :
				MementoInstanceFactory, IOwnedDataSerializableAndRecreatable, ISerializationDataNesting
			{
				internal TableDefinition[] DataSetDefinition;
				#region Internal Data Handling

				public override Type MementoOwnerType
				{
					get { return typeof(DataSetFactoryBase); }
				}

				private const int HasTableDefinitions = 0x01;

				private SpecializedCollections.BitVector32 GetSerializationContext()
				{
					return new SpecializedCollections.BitVector32()
					{
						[HasTableDefinitions] = DataSetDefinition != null && DataSetDefinition.Length > 0
					};
                }
				public void SerializeOwnedData(SerializationWriter writer, object context)
				{
					SpecializedCollections.BitVector32 MyContext = GetSerializationContext();
					writer.WriteOptimized(MyContext);
					if (MyContext[HasTableDefinitions])
					{
						writer.WriteTypedArray(DataSetDefinition);

					}
				}

				public void DeserializeOwnedData(SerializationReader reader, object context)
				{
					SpecializedCollections.BitVector32 MyContext = reader.ReadOptimizedBitVector32();
					if (MyContext[HasTableDefinitions])
					{
						DataSetDefinition = (TableDefinition[])reader.ReadTypedArray();
					}
				}

				/// <summary>
				/// Returns the internal data for serialization.
				/// </summary>
				/// <returns>A sequence of objects that should be serialized in order to recreate the internal state.</returns>
				public override IEnumerable<IxvoTia.OfficeKit.Memento.Memento.Accessor> GetInternalData()
				{
					// All state goes through SerializeOwnedData and GetNestedData, so no accessors
					// are listed.
					yield break;
				}

				/// <summary>
				/// Returns the Nested data for serialization. This are objects made invisible for the ordering code, so maybe consisting of several
				/// parts on their own, or they need external data to be serialized, otherwise they would serialize data in the correct order.
				/// </summary>
				/// <returns>An Interface to IEnumerator for more Control of the way Data is Handed out from GetInternalData</returns>
				public override IEnumerable<IxvoTia.OfficeKit.Memento.gnesteddel> GetNestedData()
				{
					if (DataSetDefinition != null)
					{
						foreach (TableDefinition item in DataSetDefinition)
						{
							// Each loop pass has its own item variable in C# 5 and later, so every
							// delegate returns its own TableDefinition rather than the last one.
							yield return new gnesteddel(() => item);
						}
					}
				}

				#endregion

			}

			#endregion

			#region IMementoOwner Members


			public IMemento GetState()
			{
				return new DataSetFactorySetup()
					{
						DataSetDefinition = Tables.ToArray()
					};
			}

			public bool SetState(IMemento State)
			{
				DataSetFactorySetup LocalState = State as DataSetFactorySetup;
				// A memento of any other type leaves Tables unchanged and reports false.
				if (LocalState == null)
				{
					return false;
				}
				// A new list is built, so the memento's array is not shared with Tables. A null
				// DataSetDefinition gives an empty list.
				Tables = new List<TableDefinition>(LocalState.DataSetDefinition ?? new TableDefinition[0]);
				return true;
			}

			void IMementoOwner.SerializeState(string Path)
			{
				throw new Exception("The method or operation is not implemented.");
			}

			bool IMementoOwner.DeserializeState(string Path)
			{
				throw new Exception("The method or operation is not implemented.");
			}

			#endregion

			#region Serialization Members

			/// <summary>
			/// The deserialized memento goes through SetState. If it is not a DataSetFactorySetup,
			/// the false result is discarded and Tables stays as it was.
			/// </summary>
			public void ConfigSet(string theConfigName)
			{
				((IMementoOwner)this).SetState(
					IxvoTia.OfficeKit.Memento.Memento.Deserializer.FromDisk(theConfigName, true));
			}
			#endregion

		}

		#endregion
	}

}
