/*
 * Runs SQL against one database through a single connection that is created on first use and kept
 * until Dispose, with ? placeholders for the Access types and @P0, @P1, … for SQL Server. Each
 * public call pairs EnsureOpen with Close(opened), so a connection that was already open or is
 * held by a transaction stays open, while one opened only for that call is closed after it.
 * CreateCommand enlists every command in the running transaction and turns plain values into
 * parameters in the same numbering that AppendValue writes into generated SQL. UpdateDataTable
 * reads the select text to map DataTable columns to table fields, then writes each pending row
 * with its own statement and copies database-assigned keys back into the rows. Dispose is counted
 * against RegisterBackgroundJob calls, and only the call that outnumbers them releases the
 * connection.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using IxvoTia.OfficeKit.Data.Conditions;
using IxvoTia.OfficeKit.Helpers;

namespace IxvoTia.OfficeKit.Data
{
	/// <summary>
	/// Data access through one connection of the provider the database type names. Access/Jet
	/// types go to the Jet engine stand-in, SqlServer to SqlClient.
	/// </summary>
	public class DbAccessHelpers : MarshalByRefObject, IDbAccessHelpers
	{
		#region Nested types

		/// <summary>
		/// Receives the messages of a data access helper.
		/// </summary>
		public delegate void DbAccessMessageHandler(int ID, DbMessage Message);

		/// <summary>
		/// A value written into a statement as SQL text rather than as parameter, e.g.
		/// CURRENT_TIMESTAMP.
		/// </summary>
		[Serializable]
		public sealed class SqlInjection
		{
			/// <summary>
			/// Appended to the statement text exactly as given by AppendValue and UpdateData; no
			/// parameter is created for it, so it adds no entry to the numbered values.
			/// </summary>
			public readonly string Sql;

			public SqlInjection(string Sql)
			{
				this.Sql = Sql;
			}

			public override string ToString()
			{
				return Sql;
			}
		}

		/// <summary>
		/// A failed database call of a helper.
		/// </summary>
		[Serializable]
		public class DbAccessHelperException : Exception
		{
			public DbAccessHelperException(string Message)
				: base(Message)
			{
			}

			public DbAccessHelperException(string Message, Exception InnerException)
				: base(Message, InnerException)
			{
			}

			protected DbAccessHelperException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
				: base(info, context)
			{
			}
		}

		/// <summary>
		/// Told before a row is written back.
		/// </summary>
		public sealed class KITRowUpdatingEventArgs : EventArgs
		{
			public readonly RowUpdatingEventArgs EventArgs;

			public KITRowUpdatingEventArgs(RowUpdatingEventArgs EventArgs)
			{
				this.EventArgs = EventArgs;
			}
		}

		/// <summary>
		/// Told after a row was written back. For an insert, DbPrimaryKeyAfterInsert holds the key
		/// the database assigned. Setting Status to SkipCurrentRow keeps the row unaccepted.
		/// </summary>
		public sealed class KITRowUpdatedEventArgs : EventArgs
		{
			public readonly RowUpdatedEventArgs EventArgs;
			/// <summary>
			/// Null for updates, deletes and failed inserts; for an insert it is what GetIdentity
			/// returned, which is the row's own key value when the key column is not auto-increment
			/// and already holds a value.
			/// </summary>
			public readonly object DbPrimaryKeyAfterInsert;

			public KITRowUpdatedEventArgs(RowUpdatedEventArgs EventArgs, object DbPrimaryKeyAfterInsert)
			{
				this.EventArgs = EventArgs;
				this.DbPrimaryKeyAfterInsert = DbPrimaryKeyAfterInsert;
			}
		}

		#endregion

		#region Statics

		/// <summary>
		/// Now, to the second, as the database keeps it.
		/// </summary>
		public static DateTime Db_NOW
		{
			get
			{
				DateTime n = DateTime.Now;
				// Rebuilt from its parts so the fraction of a second is dropped while Kind is
				// kept, e.g. 10:15:42.837 becomes 10:15:42.
				return new DateTime(n.Year, n.Month, n.Day, n.Hour, n.Minute, n.Second, n.Kind);
			}
		}

		/// <summary>
		/// Now, to the minute.
		/// </summary>
		public static DateTime Db_Now_Short
		{
			get
			{
				DateTime n = DateTime.Now;
				// Seconds are set to zero as well, e.g. 10:15:42.837 becomes 10:15:00.
				return new DateTime(n.Year, n.Month, n.Day, n.Hour, n.Minute, 0, n.Kind);
			}
		}

		/// <summary>
		/// A new, closed helper for the database.
		/// </summary>
		public static DbAccessHelpers New(string Name, string ConnectionString, DataBaseTypes DbType)
		{
			// The returned helper holds no connection yet; Open creates it on first use.
			return new DbAccessHelpers(Name, ConnectionString, DbType);
		}

		/// <summary>
		/// True when a connection to the database can be opened.
		/// </summary>
		public static bool IsDbAvailable(DataBaseTypes DbType, string ConnectionString)
		{
			try
			{
				// For the Access types, a missing or empty file path answers false without asking
				// the provider at all.
				if (DataBaseTypeProperties.IsAccess(DbType))
				{
					string file = IxvoTia.Jet.JetConnection.GetDataSourcePath(ConnectionString);
					if (string.IsNullOrEmpty(file) || !File.Exists(file))
						return false;
				}
				// A separate test connection, disposed right away; no helper's connection is
				// touched.
				using (DbConnection c = DataBaseTypeProperties.GetDbProviderFactory(DbType).CreateConnection())
				{
					c.ConnectionString = ConnectionString;
					c.Open();
					c.Close();
				}
				return true;
			}
			catch (Exception)
			{
				// Any failure, including a malformed connection string, counts as not available.
				return false;
			}
		}

		/// <summary>
		/// True when the database can be written to.
		/// </summary>
		public static bool IsDbWritable(DataBaseTypes DbType, string ConnectionString)
		{
			if (!IsDbAvailable(DbType, ConnectionString))
				return false;
			// A server database that opens counts as writable; only Access files are checked
			// further, through the ReadOnly file attribute.
			if (!DataBaseTypeProperties.IsAccess(DbType))
				return true;
			string file = IxvoTia.Jet.JetConnection.GetDataSourcePath(ConnectionString);
			try
			{
				// Any failure reading the attributes answers false.
				return (File.GetAttributes(file) & FileAttributes.ReadOnly) == 0;
			}
			catch (Exception)
			{
				return false;
			}
		}

		/// <summary>
		/// Renders a condition as SQL of the database type; values go to <paramref name="Parameters"/>
		/// when given.
		/// </summary>
		public static StringBuilder RenderSqlCondition(DataBaseTypes DbType, StringBuilder sb, SqlConditionObject<bool> Condition, List<object> Parameters)
		{
			// A missing condition renders as the true literal, so callers can pass no filter.
			if (Condition == null)
				Condition = Conditions.Objects.CONST_LITERAL.TRUE_BOOL;
			return Condition.RenderSql(DbType, sb, Parameters);
		}

		/// <summary>
		/// Renders any condition object (a table, a field, a value) as SQL of the database type.
		/// </summary>
		public static StringBuilder RenderSqlConditionObject(DataBaseTypes DbType, StringBuilder sb, SqlConditionObject Object)
		{
			// No parameter list is passed, so no values are collected for binding.
			return Object.RenderSql(DbType, sb, null);
		}

		/// <summary>
		/// Renders a value as inline SQL literal of the database type.
		/// </summary>
		public static StringBuilder RenderSqlLiteral(DataBaseTypes DbType, StringBuilder sb, object Literal)
		{
			SqlConditionObject o = Literal as SqlConditionObject;
			// A condition object renders itself into the context; any other value goes through
			// AppendLiteral. Both write into sb, which is returned.
			RenderContext ctx = new RenderContext(false, DbType, sb, null, null);
			if (o != null)
				o.RenderTo(ctx);
			else
				ctx.AppendLiteral(Literal);
			return sb;
		}

		#endregion

		#region Members

		private readonly string _Name;
		private readonly string _ConnectionString;
		private readonly DataBaseTypes _DbType;
		/// <summary>
		/// Fixed at construction from the database type; it creates the connection, the data
		/// adapters and the parameters.
		/// </summary>
		private readonly DbProviderFactory Factory;
		/// <summary>
		/// Null until the first Open; set back to null only by Dispose.
		/// </summary>
		private DbConnection Connection;
		/// <summary>
		/// Set while a transaction runs: Close then leaves the connection open, and CreateCommand
		/// enlists each command in it.
		/// </summary>
		private DbTransaction Transaction;
		/// <summary>
		/// Number of RegisterBackgroundJob calls not yet used up by Dispose calls; changed only
		/// under lock(this).
		/// </summary>
		private int BackgroundJobs;
		private bool Disposed;

		/// <summary>
		/// Raised only by CloseUnregisterTransaction, never by CloseTransaction.
		/// </summary>
		public event DbTransactionEventHandler TransactionCommitted;
		public event DbTransactionEventHandler TransactionCancelled;
		/// <summary>
		/// Message receives every SendMessage; ErrorMessage additionally receives those of type
		/// Error.
		/// </summary>
		public event DbAccessMessageHandler Message;
		public event DbAccessMessageHandler ErrorMessage;

		#endregion

		protected DbAccessHelpers(string Name, string ConnectionString, DataBaseTypes DbType)
		{
			_Name = Name;
			_ConnectionString = ConnectionString;
			_DbType = DbType;
			Factory = DataBaseTypeProperties.GetDbProviderFactory(DbType);
		}

		/// <summary>
		/// A null lease gives the remoted object an unlimited lifetime, so a proxy to it does not
		/// expire while idle.
		/// </summary>
		public override object InitializeLifetimeService()
		{
			return null;
		}

		public string Name
		{
			get { return _Name; }
		}

		public string ConnectionString
		{
			get { return _ConnectionString; }
		}

		public DataBaseTypes GetDbType()
		{
			return _DbType;
		}

		private bool IsAccess
		{
			get { return DataBaseTypeProperties.IsAccess(_DbType); }
		}

		#region Connection

		/// <summary>
		/// Returns true only when this call moved the connection to Open, and false when it was
		/// already open; callers hand that result to Close(bool) so only the opener closes. After
		/// Dispose it throws ObjectDisposedException.
		/// </summary>
		public bool Open()
		{
			if (Disposed)
				throw new ObjectDisposedException(_Name);
			if (Connection == null)
			{
				Connection = Factory.CreateConnection();
				Connection.ConnectionString = _ConnectionString;
			}
			if (Connection.State == ConnectionState.Open)
				return false;
			Connection.Open();
			return true;
		}

		public void Close()
		{
			// While a transaction runs, the connection stays open for its later commands.
			if (Transaction != null || Connection == null)
				return;
			Connection.Close();
		}

		/// <summary>
		/// Pairs with the result of Open: false means another caller opened the connection, so it
		/// stays open.
		/// </summary>
		public void Close(bool ReallyClose)
		{
			if (ReallyClose)
				Close();
		}

		public bool IsAvailable()
		{
			// An open connection answers true without a new test; otherwise a separate test
			// connection is tried.
			if (Connection != null && Connection.State == ConnectionState.Open)
				return true;
			return IsDbAvailable(_DbType, _ConnectionString);
		}

		public bool IsNetworkBased()
		{
			// Server types always count as network based. Access files count when the path is
			// UNC-style (\\ or //) or the drive of its root is a network drive, such as a mapped
			// share.
			if (!IsAccess)
				return true;
			string file = IxvoTia.Jet.JetConnection.GetDataSourcePath(_ConnectionString);
			if (string.IsNullOrEmpty(file))
				return false;
			if (file.StartsWith(@"\\") || file.StartsWith("//"))
				return true;
			try
			{
				string root = Path.GetPathRoot(Path.GetFullPath(file));
				// A root of "/" has no drive to ask about, so such paths count as local.
				if (string.IsNullOrEmpty(root) || root == "/")
					return false;
				return new DriveInfo(root).DriveType == DriveType.Network;
			}
			catch (Exception)
			{
				return false;
			}
		}

		/// <summary>
		/// Opens the connection for one call; the result says whether to close it afterwards.
		/// </summary>
		private bool EnsureOpen()
		{
			// The same as Open; the name marks the result at call sites as the close-afterwards
			// flag.
			return Open();
		}

		#endregion

		#region Transactions

		/// <summary>
		/// Returns false and joins the running transaction when one exists. The result of Open is
		/// not kept, so the connection stays open after the transaction ends until Close or
		/// Dispose.
		/// </summary>
		public bool OpenTransaction()
		{
			if (Transaction != null)
				return false;
			Open();
			Transaction = Connection.BeginTransaction();
			return true;
		}

		public void CloseTransaction(bool Commit)
		{
			if (Transaction == null)
				return;
			DbTransaction t = Transaction;
			// Cleared before Commit or Rollback, so a throwing commit does not leave a finished
			// transaction held; the finally disposes it either way.
			Transaction = null;
			try
			{
				if (Commit)
					t.Commit();
				else
					t.Rollback();
			}
			finally
			{
				t.Dispose();
			}
		}

		/// <summary>
		/// The same as OpenTransaction; the events come only from CloseUnregisterTransaction.
		/// </summary>
		public bool OpenRegisterTransaction()
		{
			return OpenTransaction();
		}

		public void CloseUnregisterTransaction(bool Commit)
		{
			if (Transaction == null)
				return;
			// Stays false when Commit is false or the commit throws, so a failed commit raises
			// TransactionCancelled, and the exception still propagates after the handlers.
			bool committed = false;
			try
			{
				CloseTransaction(Commit);
				committed = Commit;
			}
			finally
			{
				DbTransactionEventHandler handler = committed ? TransactionCommitted : TransactionCancelled;
				if (handler != null)
				{
					// Handlers are called one by one, so a throwing handler is traced and the rest
					// still run.
					foreach (DbTransactionEventHandler h in handler.GetInvocationList())
					{
						try
						{
							h(this);
						}
						catch (Exception ex)
						{
							Trace.WriteLine(ex.ToString(), "DbAccessHelpers.CloseUnregisterTransaction");
						}
					}
				}
			}
		}

		public void RegisterBackgroundJob()
		{
			// Each call turns one later Dispose into a mere decrement; e.g. after two
			// registrations, the third Dispose releases the connection.
			lock (this)
				BackgroundJobs++;
		}

		/// <summary>
		/// Tells whether an error means the database itself is unusable rather than one statement
		/// failing. SQLite codes in the list answer true and all other SQLite codes false; SQL
		/// Server errors answer true from severity class 20 upward; any other error answers true
		/// only when the connection is missing or not open.
		/// </summary>
		public bool ExceptionBreakesUpdate(DbException Exception)
		{
			if (Exception == null)
				return false;
			// The inner exception, when there is one, is examined in place of the outer one.
			Exception inner = Exception.InnerException ?? Exception;
			Mono.Data.Sqlite.SqliteException sqlite = inner as Mono.Data.Sqlite.SqliteException;
			if (sqlite != null)
			{
				switch ((int)sqlite.ErrorCode)
				{
					case 5:  // busy
					case 6:  // locked
					case 8:  // read only
					case 10: // I/O error
					case 11: // corrupt
					case 13: // full
					case 14: // cannot open
					case 26: // not a database
						return true;
				}
				return false;
			}
			System.Data.SqlClient.SqlException sql = inner as System.Data.SqlClient.SqlException;
			if (sql != null)
				return sql.Class >= 20;
			return Connection == null || Connection.State != ConnectionState.Open;
		}

		#endregion

		#region Messages

		/// <summary>
		/// The hash code serves as the sender ID. An exception from a handler propagates to the
		/// caller.
		/// </summary>
		public void SendMessage(string Message, string Context, KitMessageType Type)
		{
			DbMessage m = new DbMessage(_Name, Message, Context, Type);
			DbAccessMessageHandler h = this.Message;
			if (h != null)
				h(GetHashCode(), m);
			if (Type == KitMessageType.Error)
			{
				h = ErrorMessage;
				if (h != null)
					h(GetHashCode(), m);
			}
		}

		#endregion

		#region Commands

		public DbParameter CreateParameter(object Value, string Name)
		{
			DbParameter p = Factory.CreateParameter();
			// A name without @ or ? gets @ in front, e.g. "Id" becomes "@Id", while "?x" stays as
			// it is; null becomes DBNull and a DateTime is typed DbType.DateTime.
			p.ParameterName = Name.StartsWith("@") || Name.StartsWith("?") ? Name : "@" + Name;
			p.Value = Value ?? DBNull.Value;
			if (Value is DateTime)
				p.DbType = DbType.DateTime;
			return p;
		}

		/// <summary>
		/// A command on the open connection, in the running transaction, with the parameters:
		/// DbParameters keep their names, plain values are numbered in order (?-placeholders for
		/// Access, @P0... for SQL Server).
		/// </summary>
		private DbCommand CreateCommand(string Sql, object[] Parameters)
		{
			// Uses Connection directly, so the connection must already exist; callers run
			// EnsureOpen first. A null Transaction leaves the command outside any transaction.
			DbCommand cmd = Connection.CreateCommand();
			cmd.CommandText = Sql;
			cmd.Transaction = Transaction;
			if (Parameters != null)
			{
				for (int i = 0; i < Parameters.Length; i++)
				{
					object value = Parameters[i];
					DbParameter p = cmd.CreateParameter();
					DbParameter given = value as DbParameter;
					// A fresh parameter of this command takes the given name and value; the
					// caller's DbParameter object itself is never added to the collection.
					if (given != null)
					{
						p.ParameterName = given.ParameterName;
						p.Value = given.Value ?? DBNull.Value;
						if (given.Value is DateTime)
							p.DbType = DbType.DateTime;
					}
					else
					{
						// For Access, plain values stay unnamed and bind by position to ? marks.
						// Otherwise the name uses the array index, which counts DbParameters too:
						// [DbParameter @x, 5] names the 5 @P1.
						if (!IsAccess)
							p.ParameterName = "@P" + i.ToString(CultureInfo.InvariantCulture);
						if (value is Conditions.Objects.eBit)
							value = (Conditions.Objects.eBit)value == Conditions.Objects.eBit._1;
						p.Value = value ?? DBNull.Value;
						if (value is DateTime)
							p.DbType = DbType.DateTime;
					}
					cmd.Parameters.Add(p);
				}
			}
			return cmd;
		}

		private Exception Failed(Exception ex, string Sql)
		{
			// Reports the error with the SQL as context, then wraps it with the SQL appended and
			// the original as inner exception; callers throw the result.
			SendMessage(ex.Message, Sql, KitMessageType.Error);
			return new DbAccessHelperException(ex.Message + Environment.NewLine + Sql, ex);
		}

		public int FillTable(DataTable Table, string Sql)
		{
			return FillTable(Table, Sql, MissingSchemaAction.Add, null);
		}

		public int FillTable(DataTable Table, string Sql, params object[] Parameters)
		{
			return FillTable(Table, Sql, MissingSchemaAction.Add, Parameters);
		}

		public int FillTable(DataTable Table, string Sql, MissingSchemaAction SchemaAction, params object[] Parameters)
		{
			bool opened = EnsureOpen();
			try
			{
				using (DbCommand cmd = CreateCommand(Sql, Parameters))
				{
					DbDataAdapter adapter = Factory.CreateDataAdapter();
					adapter.SelectCommand = cmd;
					adapter.MissingSchemaAction = SchemaAction;
					// Returns the row count Fill reports; with MissingSchemaAction.Add, columns
					// the table lacks are created.
					return adapter.Fill(Table);
				}
			}
			catch (Exception ex)
			{
				throw Failed(ex, Sql);
			}
			finally
			{
				Close(opened);
			}
		}

		public DataTable DbQueryTable(string Sql, params object[] Parameters)
		{
			DataTable t = new DataTable();
			FillTable(t, Sql, MissingSchemaAction.Add, Parameters);
			return t;
		}

		public int ExecuteQueryExt(string Sql, params object[] Parameters)
		{
			bool opened = EnsureOpen();
			try
			{
				using (DbCommand cmd = CreateCommand(Sql, Parameters))
					return cmd.ExecuteNonQuery();
			}
			catch (Exception ex)
			{
				throw Failed(ex, Sql);
			}
			finally
			{
				Close(opened);
			}
		}

		public int ExecuteQuery(string Sql, string Message, params object[] Parameters)
		{
			// The message is only reported as Status text and has no effect on the SQL.
			if (!string.IsNullOrEmpty(Message))
				SendMessage(Message, _Name, KitMessageType.Status);
			return ExecuteQueryExt(Sql, Parameters);
		}

		public object ExecuteScalarExt(string Sql, params object[] Parameters)
		{
			bool opened = EnsureOpen();
			try
			{
				using (DbCommand cmd = CreateCommand(Sql, Parameters))
					return cmd.ExecuteScalar();
			}
			catch (Exception ex)
			{
				throw Failed(ex, Sql);
			}
			finally
			{
				Close(opened);
			}
		}

		public object ExecuteScalarExt(string Name, string Sql, params object[] Parameters)
		{
			// Name is not used; the call is the same as the two-argument form.
			return ExecuteScalarExt(Sql, Parameters);
		}

		#endregion

		#region Write-back

		/// <summary>
		/// The table and the DataTable-column to database-column map a select reads.
		/// </summary>
		private sealed class SelectInfo
		{
			/// <summary>
			/// The database table named first after FROM, with surrounding brackets removed.
			/// </summary>
			public string Table;
			/// <summary>
			/// The alias of that table, or the table name itself when there is none.
			/// </summary>
			public string Alias;
			/// <summary>
			/// Set by * or by alias.* or table.* of the main table; every non-computed column is
			/// then written under its own name.
			/// </summary>
			public bool AllColumns;
			/// <summary>
			/// Keys are DataTable column names (the AS alias, or the field name), values are
			/// database field names, compared without regard to case.
			/// </summary>
			public readonly Dictionary<string, string> ColumnToField = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
		}

		/// <summary>
		/// Captures the select list and the FROM part, skipping DISTINCT and TOP n; the FROM part
		/// ends before the first WHERE, ORDER BY or GROUP BY. E.g. "SELECT TOP 5 a, b AS c FROM
		/// [TKunde] k WHERE x=1" gives list "a, b AS c" and from "[TKunde] k".
		/// </summary>
		private static readonly Regex SelectParts = new Regex(
			@"^\s*SELECT\s+(?:DISTINCT\s+)?(?:TOP\s+\d+\s+)?(?<list>.*?)\s+FROM\s+(?<from>.*?)(?:\s+(?:WHERE|ORDER\s+BY|GROUP\s+BY)\b.*)?$",
			RegexOptions.IgnoreCase | RegexOptions.Singleline);

		private static string Unbracket(string Name)
		{
			Name = Name.Trim();
			// "[Name]" becomes "Name"; a lone "[" of length one is left as it is.
			if (Name.Length > 1 && Name[0] == '[' && Name[Name.Length - 1] == ']')
				return Name.Substring(1, Name.Length - 2);
			return Name;
		}

		/// <summary>
		/// Splits at commas that are outside brackets, parentheses and quotes.
		/// </summary>
		private static List<string> SplitTopLevel(string Text)
		{
			// E.g. "a, ISNULL(b, 0) AS c, [x,y]" splits into "a", " ISNULL(b, 0) AS c" and "
			// [x,y]". At least one part comes back; empty text gives one empty part.
			List<string> parts = new List<string>();
			int depth = 0;
			bool inBracket = false, inQuote = false;
			int start = 0;
			for (int i = 0; i < Text.Length; i++)
			{
				char c = Text[i];
				if (inQuote) { if (c == '\'') inQuote = false; continue; }
				if (inBracket) { if (c == ']') inBracket = false; continue; }
				if (c == '\'') inQuote = true;
				else if (c == '[') inBracket = true;
				else if (c == '(') depth++;
				else if (c == ')') depth--;
				else if (c == ',' && depth == 0)
				{
					parts.Add(Text.Substring(start, i - start));
					start = i + 1;
				}
			}
			parts.Add(Text.Substring(start));
			return parts;
		}

		private static SelectInfo ParseSelect(string Select)
		{
			Match m = SelectParts.Match(Select);
			if (!m.Success)
				throw new ArgumentException("Select kann nicht für die Aktualisierung gelesen werden: " + Select);
			SelectInfo info = new SelectInfo();
			// Leading parentheses, as in nested joins, are dropped so the first name is the table.
			string from = m.Groups["from"].Value.Trim().TrimStart('(').Trim();
			// The table is a bracketed name or a run of characters without spaces, commas or
			// parentheses, optionally followed by an alias with or without AS, e.g. "TKunde k
			// INNER JOIN …" gives TKunde and k.
			Match t = Regex.Match(from, @"^(?<t>\[[^\]]+\]|[^\s,()]+)(?:\s+(?:AS\s+)?(?<a>\[[^\]]+\]|[A-Za-z_][\w]*))?", RegexOptions.IgnoreCase);
			info.Table = Unbracket(t.Groups["t"].Value);
			string alias = t.Groups["a"].Success ? Unbracket(t.Groups["a"].Value) : null;
			// A keyword caught as alias is dropped: "TKunde INNER JOIN TOrt …" first takes INNER,
			// then falls back to TKunde.
			if (alias != null && Regex.IsMatch(alias, "^(INNER|LEFT|RIGHT|JOIN|WHERE|ORDER|GROUP)$", RegexOptions.IgnoreCase))
				alias = null;
			info.Alias = alias ?? info.Table;
			foreach (string item in SplitTopLevel(m.Groups["list"].Value))
			{
				string it = item.Trim();
				if (it == "*" || it.EndsWith(".*"))
				{
					// Only an unqualified * or one qualified by the main table or its alias sets
					// AllColumns; "o.*" of a joined table is ignored.
					string q = it == "*" ? null : Unbracket(it.Substring(0, it.Length - 2));
					if (q == null || string.Equals(q, info.Alias, StringComparison.OrdinalIgnoreCase) || string.Equals(q, info.Table, StringComparison.OrdinalIgnoreCase))
						info.AllColumns = true;
					continue;
				}
				Match f = Regex.Match(it, @"^(?:(?<q>\[[^\]]+\]|[A-Za-z_]\w*)\.)?(?<f>\[[^\]]+\]|[A-Za-z_]\w*)(?:\s+AS\s+(?<a>\[[^\]]+\]|[A-Za-z_]\w*))?$", RegexOptions.IgnoreCase);
				// Expressions, functions and literals do not match, so their columns are never
				// written back; fields qualified by another table are skipped below.
				if (!f.Success)
					continue;
				if (f.Groups["q"].Success)
				{
					string q = Unbracket(f.Groups["q"].Value);
					if (!string.Equals(q, info.Alias, StringComparison.OrdinalIgnoreCase) && !string.Equals(q, info.Table, StringComparison.OrdinalIgnoreCase))
						continue;
				}
				string field = Unbracket(f.Groups["f"].Value);
				string column = f.Groups["a"].Success ? Unbracket(f.Groups["a"].Value) : field;
				// E.g. "k.[Name] AS KName" stores KName → Name; a later item with the same column
				// name overwrites an earlier one.
				info.ColumnToField[column] = field;
			}
			return info;
		}

		private static string Quote(string Name)
		{
			// Closing brackets are doubled inside the name, e.g. "a]b" becomes "[a]]b]".
			return "[" + Name.Replace("]", "]]") + "]";
		}

		public int UpdateDataTable(DataTable Table, string Select)
		{
			return UpdateDataTable(Table, Select, null, false);
		}

		public int UpdateDataTable(DataTable Table, string Select, EventHandler<KITRowUpdatedEventArgs> RowUpdated)
		{
			return UpdateDataTable(Table, Select, RowUpdated, false);
		}

		/// <summary>
		/// Writes each added, changed and deleted row with its own INSERT, UPDATE or DELETE on the
		/// table of the select; rows are found by the primary key of the DataTable or, without one,
		/// by the key column named after the table (table name without its first letter + "ID").
		/// A failed row stops the update unless <paramref name="ContinueUpdateOnError"/> is set.
		/// </summary>
		public int UpdateDataTable(DataTable Table, string Select, EventHandler<KITRowUpdatedEventArgs> RowUpdated, bool ContinueUpdateOnError)
		{
			// Computed columns are never written; any other column is written when the select list
			// maps it or, with *, under its own name.
			SelectInfo info = ParseSelect(Select);
			List<DataColumn> columns = new List<DataColumn>();
			List<string> fields = new List<string>();
			foreach (DataColumn c in Table.Columns)
			{
				if (c.Expression.Length > 0)
					continue;
				string field;
				if (info.ColumnToField.TryGetValue(c.ColumnName, out field) || (info.AllColumns && (field = c.ColumnName) != null))
				{
					columns.Add(c);
					fields.Add(field);
				}
			}
			// The first primary key column; without one, the column named after the table without
			// its first letter plus "ID", e.g. TKunde gives KundeID, or null when no such column
			// exists.
			DataColumn keyColumn = Table.PrimaryKey.Length > 0 ? Table.PrimaryKey[0] : null;
			if (keyColumn == null && info.Table.Length > 1)
				keyColumn = Table.Columns[info.Table.Substring(1) + "ID"];
			int keyIndex = columns.IndexOf(keyColumn);
			// The key's database field when the select maps it, otherwise the column name itself.
			string keyField = keyIndex >= 0 ? fields[keyIndex] : keyColumn == null ? null : keyColumn.ColumnName;

			bool opened = EnsureOpen();
			int count = 0;
			try
			{
				// The rows are copied first because AcceptChanges removes a deleted row from Rows,
				// which would disturb iterating the collection itself.
				DataRow[] rows = new DataRow[Table.Rows.Count];
				Table.Rows.CopyTo(rows, 0);
				foreach (DataRow row in rows)
				{
					StatementType type;
					switch (row.RowState)
					{
						case DataRowState.Added: type = StatementType.Insert; break;
						case DataRowState.Modified: type = StatementType.Update; break;
						case DataRowState.Deleted: type = StatementType.Delete; break;
						// Unchanged and detached rows need no statement.
						default: continue;
					}
					// an added row needs no key; a changed or deleted one is found by it
					if (keyColumn == null && type != StatementType.Insert)
						throw new InvalidOperationException("Tabelle " + Table.TableName + " hat keinen Primärschlüssel für die Aktualisierung.");
					DbCommand cmd = BuildRowCommand(type, row, info.Table, columns, fields, keyColumn, keyField);
					RowUpdatedEventArgs args = new RowUpdatedEventArgs(row, cmd, type, null);
					object newKey = null;
					try
					{
						int affected = cmd.ExecuteNonQuery();
						// Zero affected rows for an update or delete becomes a
						// DBConcurrencyException and is handled like any other row error.
						if (type != StatementType.Insert && affected == 0)
							throw new DBConcurrencyException("Der Datensatz wurde in der Datenbank nicht gefunden.");
						if (type == StatementType.Insert)
							newKey = GetIdentity(keyColumn, row);
						count++;
					}
					catch (Exception ex)
					{
						// The error is not thrown here; it is kept in args so the RowUpdated
						// handler sees it and may change Status.
						args.Errors = ex;
						args.Status = UpdateStatus.ErrorsOccurred;
						SendMessage(ex.Message, cmd.CommandText, KitMessageType.Error);
					}
					finally
					{
						cmd.Dispose();
					}
					// The handler may change Status: SkipCurrentRow matches no case below, so the
					// row keeps its pending change, and SkipAllRemainingRows returns the count so
					// far, leaving the rest unwritten.
					if (RowUpdated != null)
						RowUpdated(this, new KITRowUpdatedEventArgs(args, newKey));
					switch (args.Status)
					{
						case UpdateStatus.Continue:
							// The new key is written only for an insert that returned a non-null
							// key into a writable key column.
							if (type == StatementType.Insert && newKey != null && !(newKey is DBNull) && keyColumn != null && !keyColumn.ReadOnly)
							{
								// Converted to the column's type, e.g. an int from the identity
								// query into a long key column.
								object key = System.Convert.ChangeType(newKey, keyColumn.DataType, CultureInfo.InvariantCulture);
								// an added row not yet written may hold the database's key as its temporary one
								// (the table's own counter): it gives way to a free negative one
								DataRow holder = keyColumn.AutoIncrement && Table.PrimaryKey.Length == 1 ? Table.Rows.Find(key) : null;
								if (holder != null && holder != row && holder.RowState == DataRowState.Added)
									holder[keyColumn] = FreeTemporaryKey(Table, keyColumn);
								row[keyColumn] = key;
							}
							// Added and modified rows become Unchanged; a deleted row is removed
							// from the table.
							row.AcceptChanges();
							break;
						case UpdateStatus.ErrorsOccurred:
							// Without ContinueUpdateOnError the first failing row throws; rows
							// before it are already written and accepted, and rows after it keep
							// their pending changes.
							row.RowError = args.Errors == null ? "Fehler" : args.Errors.Message;
							if (!ContinueUpdateOnError)
								throw new DbAccessHelperException(row.RowError, args.Errors);
							break;
						case UpdateStatus.SkipAllRemainingRows:
							return count;
					}
				}
			}
			finally
			{
				// Rows are not wrapped in a transaction here; they join the running one when there
				// is one.
				Close(opened);
			}
			return count;
		}

		/// <summary>
		/// Insert leaves out the key column when it is auto-increment or DBNull, so the database
		/// assigns it; all other mapped columns are written, including null ones. E.g. KundeID
		/// (auto), Name and Ort give "INSERT INTO [TKunde] ([Name], [Ort]) VALUES (?, ?)" for
		/// Access.
		/// </summary>
		private DbCommand BuildRowCommand(StatementType Type, DataRow Row, string TableName, List<DataColumn> Columns, List<string> Fields, DataColumn KeyColumn, string KeyField)
		{
			StringBuilder sql = new StringBuilder();
			List<object> values = new List<object>();
			switch (Type)
			{
				case StatementType.Insert:
					{
						StringBuilder names = new StringBuilder();
						StringBuilder marks = new StringBuilder();
						for (int i = 0; i < Columns.Count; i++)
						{
							DataColumn c = Columns[i];
							object v = Row[c];
							if (c == KeyColumn && (c.AutoIncrement || v is DBNull))
								continue;
							if (names.Length > 0)
							{
								names.Append(", ");
								marks.Append(", ");
							}
							names.Append(Quote(Fields[i]));
							AppendValue(marks, values, v);
						}
						sql.Append("INSERT INTO ").Append(Quote(TableName)).Append(" (").Append(names).Append(") VALUES (").Append(marks).Append(')');
						break;
					}
				case StatementType.Update:
					{
						// Every mapped non-key column is written, changed or not, and the key's
						// Original version finds the row, so an edited key still matches the
						// stored one.
						sql.Append("UPDATE ").Append(Quote(TableName)).Append(" SET ");
						bool first = true;
						for (int i = 0; i < Columns.Count; i++)
						{
							DataColumn c = Columns[i];
							if (c == KeyColumn)
								continue;
							if (!first)
								sql.Append(", ");
							first = false;
							sql.Append(Quote(Fields[i])).Append(" = ");
							AppendValue(sql, values, Row[c]);
						}
						if (first)
							sql.Append(Quote(KeyField)).Append(" = ").Append(Quote(KeyField));
						sql.Append(" WHERE ").Append(Quote(KeyField)).Append(" = ");
						AppendValue(sql, values, Row[KeyColumn, DataRowVersion.Original]);
						break;
					}
				default:
					sql.Append("DELETE FROM ").Append(Quote(TableName)).Append(" WHERE ").Append(Quote(KeyField)).Append(" = ");
					// A deleted row only gives its Original version, so the key is read from it.
					AppendValue(sql, values, Row[KeyColumn, DataRowVersion.Original]);
					break;
			}
			// The values follow the marks in order; the @P number AppendValue writes from
			// Values.Count equals the array index CreateCommand uses, because SqlInjection text
			// adds no entry.
			return CreateCommand(sql.ToString(), values.ToArray());
		}

		/// <summary>
		/// Appends a placeholder for the value (the raw text of a SqlInjection).
		/// </summary>
		private void AppendValue(StringBuilder Sql, List<object> Values, object Value)
		{
			SqlInjection inj = Value as SqlInjection;
			if (inj != null)
			{
				// Raw text adds no value, so later marks keep their numbering.
				Sql.Append(inj.Sql);
				return;
			}
			if (IsAccess)
				Sql.Append('?');
			else
				Sql.Append("@P").Append(Values.Count.ToString(CultureInfo.InvariantCulture));
			Values.Add(Value);
		}

		/// <summary>
		/// A negative key no row of the table holds (the database gives none such).
		/// </summary>
		private static object FreeTemporaryKey(DataTable Table, DataColumn KeyColumn)
		{
			// Counts down from -1 until no row holds the key, e.g. -3 when -1 and -2 are taken;
			// Find needs the table's primary key.
			for (long k = -1; ; k--)
			{
				object key = System.Convert.ChangeType(k, KeyColumn.DataType, CultureInfo.InvariantCulture);
				if (Table.Rows.Find(key) == null)
					return key;
			}
		}

		/// <summary>
		/// The key the database gave the row inserted last.
		/// </summary>
		private object GetIdentity(DataColumn KeyColumn, DataRow Row)
		{
			// A key that is not auto-increment and already has a value is the row's own; otherwise
			// @@IDENTITY (Access) or SCOPE_IDENTITY() (SQL Server) is asked in the same connection
			// and transaction.
			if (KeyColumn != null && !KeyColumn.AutoIncrement && !(Row[KeyColumn] is DBNull))
				return Row[KeyColumn];
			using (DbCommand cmd = CreateCommand(IsAccess ? "SELECT @@IDENTITY" : "SELECT SCOPE_IDENTITY()", null))
			{
				object id = cmd.ExecuteScalar();
				if (id is decimal || id is long)
					id = System.Convert.ToInt32(id, CultureInfo.InvariantCulture);
				return id;
			}
		}

		public object InsertData(string Table, string[] Columns, params object[] Values)
		{
			// This overload always asks for the new identity.
			return InsertData(Table, Columns, Values, true);
		}

		public object InsertData(string Table, string[] Columns, object[] Values, bool GetIdentity)
		{
			StringBuilder sql = new StringBuilder("INSERT INTO ").Append(Quote(Table)).Append(" (");
			StringBuilder marks = new StringBuilder();
			List<object> values = new List<object>();
			for (int i = 0; i < Columns.Length; i++)
			{
				if (i > 0)
				{
					sql.Append(", ");
					marks.Append(", ");
				}
				sql.Append(Quote(Columns[i]));
				// Missing values become DBNull; values beyond the column count are ignored.
				AppendValue(marks, values, i < Values.Length ? Values[i] : DBNull.Value);
			}
			sql.Append(") VALUES (").Append(marks).Append(')');
			bool opened = EnsureOpen();
			try
			{
				using (DbCommand cmd = CreateCommand(sql.ToString(), values.ToArray()))
					cmd.ExecuteNonQuery();
				if (!GetIdentity)
					return null;
				// Asked on the same open connection as the insert, since both identity functions
				// answer per connection or session.
				using (DbCommand cmd = CreateCommand(IsAccess ? "SELECT @@IDENTITY" : "SELECT SCOPE_IDENTITY()", null))
				{
					object id = cmd.ExecuteScalar();
					if (id is decimal || id is long)
						id = System.Convert.ToInt32(id, CultureInfo.InvariantCulture);
					return id;
				}
			}
			catch (Exception ex)
			{
				throw Failed(ex, sql.ToString());
			}
			finally
			{
				Close(opened);
			}
		}

		public int UpdateData(string Table, string Where, string[] Columns, object[] Values, params DbParameter[] WhereParameters)
		{
			StringBuilder sql = new StringBuilder("UPDATE ").Append(Quote(Table)).Append(" SET ");
			List<object> values = new List<object>();
			for (int i = 0; i < Columns.Length; i++)
			{
				if (i > 0)
					sql.Append(", ");
				sql.Append(Quote(Columns[i])).Append(" = ");
				SqlInjection inj = i < Values.Length ? Values[i] as SqlInjection : null;
				if (inj != null)
					sql.Append(inj.Sql);
				else
				{
					string name = "@__v" + i.ToString(CultureInfo.InvariantCulture);
					sql.Append(name);
					values.Add(CreateParameter(i < Values.Length ? Values[i] : DBNull.Value, name));
				}
			}
			if (!string.IsNullOrEmpty(Where))
				sql.Append(' ').Append(Where);
			if (WhereParameters != null)
				values.AddRange(WhereParameters);
			return ExecuteQueryExt(sql.ToString(), values.ToArray());
		}

		public bool TestExistance(string Table)
		{
			// With no columns, this is true when the table holds any row.
			return TestExistance(Table, new string[0]);
		}

		public bool TestExistance(string Table, string[] Columns, params object[] Values)
		{
			StringBuilder sql = new StringBuilder("SELECT COUNT(*) FROM ").Append(Quote(Table));
			List<object> values = new List<object>();
			for (int i = 0; i < Columns.Length; i++)
			{
				sql.Append(i == 0 ? " WHERE " : " AND ").Append(Quote(Columns[i]));
				object v = Values != null && i < Values.Length ? Values[i] : DBNull.Value;
				// A null, DBNull or missing value becomes IS NULL, because = NULL matches no row
				// in SQL.
				if (v == null || v is DBNull)
					sql.Append(" IS NULL");
				else
				{
					sql.Append(" = ");
					AppendValue(sql, values, v);
				}
			}
			object count = ExecuteScalarExt(sql.ToString(), values.ToArray());
			// COUNT(*) may come back as int or long depending on the provider, so it is widened to
			// long first.
			return System.Convert.ToInt64(count, CultureInfo.InvariantCulture) > 0;
		}

		#endregion

		#region Schema

		private DataTable GetSchema(string Collection, params string[] Restrictions)
		{
			bool opened = EnsureOpen();
			try
			{
				// Null or empty restrictions use the unrestricted overload.
				return Restrictions == null || Restrictions.Length == 0 ? Connection.GetSchema(Collection) : Connection.GetSchema(Collection, Restrictions);
			}
			finally
			{
				Close(opened);
			}
		}

		public DataTable GetTables()
		{
			// The fourth restriction asks for the table type TABLE.
			return GetSchema("Tables", null, null, null, "TABLE");
		}

		public DataTable GetUserTables()
		{
			return GetTables();
		}

		public DataTable GetViews()
		{
			return GetSchema("Views");
		}

		public DataTable GetProcedures()
		{
			return GetSchema("Procedures");
		}

		public DataTable GetColumns(string TableName)
		{
			return GetSchema("Columns", null, null, TableName);
		}

		public DataTable GetIndexes(string TableName)
		{
			return GetSchema("Indexes", null, null, null, null, TableName);
		}

		public DataTable GetForeignKeys(string TableName)
		{
			return GetSchema("ForeignKeys", null, null, TableName);
		}

		#endregion

		#region Version

		/// <summary>
		/// A database without TVersion row of the company KIT is new and fits. Otherwise the stored
		/// derivat must be empty or equal to <paramref name="Derivat"/>.
		/// </summary>
		public VersionDerivatCompatibility WorksWithCurrentSoftware(string Derivat)
		{
			// No TVersion table, no Derivat column, or no row whose CompanyId is KIT all answer
			// Ja; only the first row is read, and of the enum only Ja and DerivatNotCompatible are
			// returned.
			DataTable tables = GetTables();
			bool hasVersion = false;
			foreach (DataRow r in tables.Rows)
				if (string.Equals(r["TABLE_NAME"].ToString(), "TVersion", StringComparison.OrdinalIgnoreCase))
					hasVersion = true;
			if (!hasVersion)
				return VersionDerivatCompatibility.Ja;
			bool hasDerivat = false;
			foreach (DataRow r in GetColumns("TVersion").Rows)
				if (string.Equals(r["COLUMN_NAME"].ToString(), "Derivat", StringComparison.OrdinalIgnoreCase))
					hasDerivat = true;
			if (!hasDerivat)
				return VersionDerivatCompatibility.Ja;
			// The placeholder follows CreateCommand's naming: ? for Access, @P0 for the single
			// plain value on SQL Server.
			DataTable t = DbQueryTable("SELECT Derivat FROM TVersion WHERE CompanyId = " + (IsAccess ? "?" : "@P0"), "KIT");
			if (t.Rows.Count == 0)
				return VersionDerivatCompatibility.Ja;
			object d = t.Rows[0][0];
			// Null, empty or equal regardless of case answers Ja; a stored value that is not a
			// string throws InvalidCastException.
			if (d is DBNull || string.IsNullOrEmpty((string)d) || string.Equals((string)d, Derivat, StringComparison.OrdinalIgnoreCase))
				return VersionDerivatCompatibility.Ja;
			return VersionDerivatCompatibility.DerivatNotCompatible;
		}

		#endregion

		#region IDisposable

		/// <summary>
		/// While background jobs are registered, a call only decrements the count. E.g. after one
		/// registration, the first Dispose takes 1 to 0 and the second releases the connection.
		/// </summary>
		public void Dispose()
		{
			lock (this)
			{
				if (BackgroundJobs > 0)
				{
					BackgroundJobs--;
					return;
				}
			}
			if (Disposed)
				return;
			Disposed = true;
			try
			{
				// A running transaction is rolled back, and the connection is disposed even when
				// the rollback throws; afterwards Open throws ObjectDisposedException.
				if (Transaction != null)
					CloseTransaction(false);
			}
			finally
			{
				if (Connection != null)
				{
					Connection.Dispose();
					Connection = null;
				}
			}
		}

		#endregion
	}
}
