// Stand-in for the Microsoft Jet 4.0 OLE DB provider (Microsoft.Jet.OLEDB.4.0) that the program
// uses for its Access (.lw) databases. The engine cannot be had here, so this provider keeps each
// database in one SQLite file (through Mono.Data.Sqlite) at the path the connection string names
// as Data Source, and translates the Jet SQL the program sends (see JetSql.cs).
// Jet locks records, so two connections of one program may write the same file at once (016
// NumberGroupBase: one connection updates a number range in its open transaction, a second one
// writes and clears the lock stamp); SQLite lets one writer in at a time. The stand-in approximates
// Jet's record locking so: the connections one thread of an AppDomain opens to the same file share
// one SQLite connection (counted, closed with the last of them), and their transactions nest on it:
// the real COMMIT comes when the last of them commits, a ROLLBACK by any of them rolls the whole back.
// A thread's connections to one file in other AppDomains of the process (a plug-in's number range and
// the data base manager it calls) take the same native SQLite connection: the first opener registers it
// in the process (an environment variable names it), the others borrow it and begin their transactions
// as savepoints in the one already open there; each statement runs with the Jet functions of the domain that sends it,
// and a domain unloaded with the connection open leaves it to the others. Other threads and processes have their own SQLite
// connection and wait for the write lock (busy timeout).
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;

namespace IxvoTia.Jet
{
	/// <summary>
	/// The provider factory of the Jet stand-in.
	/// </summary>
	public sealed class JetProviderFactory : DbProviderFactory
	{
		public const string InvariantName = "IxvoTia.Jet";

		public static readonly JetProviderFactory Instance = new JetProviderFactory();

		private static bool Registered;

		/// <summary>
		/// Enters the provider into the DbProviderFactories table of this process, so that
		/// DbProviderFactories.GetFactory finds it by its invariant name.
		/// </summary>
		public static void Register()
		{
			if (Registered)
				return;
			Registered = true;
			try
			{
				// DbProviderFactories reads its table once from the configuration and keeps it; the
				// provider is added to that kept table.
				DbProviderFactories.GetFactoryClasses();
				System.Reflection.FieldInfo field = typeof(DbProviderFactories).GetField("_providerTable",
					System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic);
				DataTable t = field == null ? null : field.GetValue(null) as DataTable;
				if (t == null || t.Select("InvariantName = '" + InvariantName + "'").Length > 0)
					return;
				DataRow r = t.NewRow();
				r["Name"] = "Jet stand-in";
				r["Description"] = "Jet 4.0 on SQLite";
				r["InvariantName"] = InvariantName;
				r["AssemblyQualifiedName"] = typeof(JetProviderFactory).AssemblyQualifiedName;
				t.Rows.Add(r);
			}
			catch (Exception)
			{
			}
		}

		public override DbConnection CreateConnection() { return new JetConnection(); }
		public override DbCommand CreateCommand() { return new JetCommand(); }
		public override DbParameter CreateParameter() { return new SqliteParameter(); }
		public override DbDataAdapter CreateDataAdapter() { return new JetDataAdapter(); }
		public override DbConnectionStringBuilder CreateConnectionStringBuilder() { return new DbConnectionStringBuilder(); }
	}

	/// <summary>
	/// A connection to the SQLite file of one .lw database.
	/// </summary>
	public sealed class JetConnection : DbConnection
	{
		private string _ConnectionString = string.Empty;
		internal SqliteConnection Inner;
		private SharedConnection Sharing;

		/// <summary>
		/// An open SQLite connection and the number of JetConnections on it.
		/// </summary>
		private sealed class SharedConnection
		{
			internal string Key;
			internal SqliteConnection Connection;
			internal int Users;
			internal bool Released;
			/// <summary>This connection's Jet functions are the ones bound to the native connection.</summary>
			internal bool Bound;
		}

		private const System.Reflection.BindingFlags Any = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic;

		/// <summary>
		/// SQLite objects whose connection other domains still use: their bound functions must stay alive, those
		/// of the last one bound to a native connection (by its pointer); each close kept one for good before.
		/// </summary>
		private static readonly Dictionary<string, object> Kept = new Dictionary<string, object>();

		/// <summary>
		/// The native connection handle (Mono.Data.Sqlite's SQLite3._sql) of an open SqliteConnection.
		/// </summary>
		private static System.Runtime.InteropServices.CriticalHandle Handle(SqliteConnection Connection, out object Sql, out System.Reflection.FieldInfo Field)
		{
			Sql = typeof(SqliteConnection).GetField("_sql", Any).GetValue(Connection);
			Type t = Sql.GetType();
			while (t.GetField("_sql", Any) == null)
				t = t.BaseType;
			Field = t.GetField("_sql", Any);
			return (System.Runtime.InteropServices.CriticalHandle)Field.GetValue(Sql);
		}

		internal static IntPtr NativeOf(SqliteConnection Connection)
		{
			object sql;
			System.Reflection.FieldInfo field;
			return (IntPtr)typeof(System.Runtime.InteropServices.CriticalHandle).GetField("handle", Any).GetValue(Handle(Connection, out sql, out field));
		}

		/// <summary>
		/// The process-wide name of a thread's native connection to a file: "pointer users mark".
		/// </summary>
		private static string ProcessKey(string Key)
		{
			uint hash = 2166136261;
			foreach (char c in Key)
				hash = (hash ^ c) * 16777619;
			return "IXVOTIA_JET_" + Key.Substring(0, Key.IndexOf('|')) + "_" + hash.ToString("x8", CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// This domain's mark in the process-wide entry of a native connection: the domain whose Jet functions
		/// SQLite calls on it.
		/// </summary>
		private static readonly string DomainMark = Guid.NewGuid().ToString("N");

		/// <summary>
		/// The process-wide entry of a thread's native connection to a file: pointer, users, and the mark of
		/// the domain whose functions are bound to it.
		/// </summary>
		private static string[] Entry(SharedConnection Sharing)
		{
			string[] entry = (Environment.GetEnvironmentVariable(ProcessKey(Sharing.Key)) ?? string.Empty).Split(' ');
			return entry.Length == 3 ? entry : null;
		}

		private static void SetEntry(SharedConnection Sharing, string Pointer, int Users, string Mark)
		{
			Environment.SetEnvironmentVariable(ProcessKey(Sharing.Key), Users <= 0 ? null : Pointer + " " + Users.ToString(CultureInfo.InvariantCulture) + " " + Mark);
		}

		/// <summary>
		/// The domains change the process-wide entries one after another (a domain's lock holds only its own threads): the
		/// refresh worker closing the UI thread's connection in the data base manager's domain, while the UI thread opens one
		/// in a plug-in's, read the same count; the native connection was closed under the opener, which then waited for
		/// its freed lock for ever.
		/// </summary>
		private static readonly System.Threading.Mutex Entries = new System.Threading.Mutex(false, "IXVOTIA_JET_ENTRIES");

		private static void ChangeEntry(Action Change)
		{
			Entries.WaitOne();
			try { Change(); }
			finally { Entries.ReleaseMutex(); }
		}

		/// <summary>
		/// Takes over the native connection that another domain of this thread has open on the file, or
		/// registers this one for them.
		/// </summary>
		private static void ShareAcrossDomains(SharedConnection Sharing)
		{
			string[] entry = Entry(Sharing);
			object sql;
			System.Reflection.FieldInfo field;
			System.Runtime.InteropServices.CriticalHandle own = Handle(Sharing.Connection, out sql, out field);
			if (entry != null)
			{
				own.Dispose();
				field.SetValue(sql, Activator.CreateInstance(field.FieldType, Any, null, new object[] { new IntPtr(long.Parse(entry[0], CultureInfo.InvariantCulture)) }, null));
				SetEntry(Sharing, entry[0], int.Parse(entry[1], CultureInfo.InvariantCulture) + 1, entry[2]);
			}
			else
			{
				SetEntry(Sharing, NativeOf(Sharing.Connection).ToInt64().ToString(CultureInfo.InvariantCulture), 1, DomainMark);
				Sharing.Bound = true;
			}
		}

		/// <summary>
		/// Binds this domain's Jet functions to the native connection before it runs a statement, when another
		/// domain's are bound: SQLite would call into that domain, which may be unloaded, or be unloading and
		/// abort the call inside SQLite, leaving the connection's lock taken for ever. While a statement (of any
		/// thread) is still running on it, SQLite keeps the functions bound, all of them.
		/// </summary>
		internal void UseOwnFunctions()
		{
			if (Sharing == null || Sharing.Released)
				return;
			lock (Shared)
				ChangeEntry(() =>
				{
					string[] entry = Entry(Sharing);
					if (entry == null || entry[2] == DomainMark)
						return;
					object sql;
					System.Reflection.FieldInfo field;
					Handle(Sharing.Connection, out sql, out field);
					Type functions = typeof(SqliteFunction);
					// other threads begin no statement on it meanwhile (005's refresh reads on a pool thread): one begun between two
					// functions failed the rest, and those bound before it were freed with the lost array, then called
					IntPtr mutex = sqlite3_db_mutex(NativeOf(Sharing.Connection));
					sqlite3_mutex_enter(mutex);
					try
					{
						object bound = functions.GetMethod("BindFunctions", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).Invoke(null, new object[] { sql });
						sql.GetType().GetField("_functionsArray", Any).SetValue(sql, bound);
					}
					catch (System.Reflection.TargetInvocationException ex)
					{
						if (!(ex.InnerException is SqliteException))
							throw;
						return;
					}
					finally
					{
						sqlite3_mutex_leave(mutex);
					}
					SetEntry(Sharing, entry[0], int.Parse(entry[1], CultureInfo.InvariantCulture), DomainMark);
					Sharing.Bound = true;
				});
		}

		/// <summary>
		/// Gives up this domain's use of the native connection; while other domains still use it, the
		/// handle is let go without closing it.
		/// </summary>
		private static void ReleaseAcrossDomains(SharedConnection Sharing)
		{
			string[] entry = Entry(Sharing);
			int users = entry != null ? int.Parse(entry[1], CultureInfo.InvariantCulture) - 1 : 0;
			if (users <= 0)
			{
				SetEntry(Sharing, null, 0, null);
				return;
			}
			SetEntry(Sharing, entry[0], users, entry[2]);
			object sql;
			System.Reflection.FieldInfo field;
			Handle(Sharing.Connection, out sql, out field).SetHandleAsInvalid();
			if (Sharing.Bound)
				Kept[entry[0]] = sql;
		}

		private static bool Unloading;

		[System.Runtime.InteropServices.DllImport("sqlite3")]
		private static extern IntPtr sqlite3_db_mutex(IntPtr db);

		[System.Runtime.InteropServices.DllImport("sqlite3")]
		private static extern int sqlite3_mutex_try(IntPtr mutex);

		[System.Runtime.InteropServices.DllImport("sqlite3")]
		private static extern void sqlite3_mutex_enter(IntPtr mutex);

		[System.Runtime.InteropServices.DllImport("sqlite3")]
		private static extern void sqlite3_mutex_leave(IntPtr mutex);

		/// <summary>
		/// The domain is unloaded with connections still open: those that other domains use stay open for them
		/// (the finalizer would close them under their hands); the others the finalizer closes, but for one whose
		/// lock another thread holds: the finalizer would wait for it, and the unload with it, for ever if that
		/// thread left SQLite without giving it back; such a connection is let go unclosed.
		/// </summary>
		internal static void ReleaseDomain()
		{
			lock (Shared)
			{
				foreach (SharedConnection sharing in Shared.Values)
				{
					ChangeEntry(() => ReleaseAcrossDomains(sharing));
					sharing.Released = true;
					object sql;
					System.Reflection.FieldInfo field;
					System.Runtime.InteropServices.CriticalHandle handle = Handle(sharing.Connection, out sql, out field);
					if (handle.IsClosed)
						continue;
					IntPtr mutex = sqlite3_db_mutex(NativeOf(sharing.Connection));
					if (sqlite3_mutex_try(mutex) == 0)
						sqlite3_mutex_leave(mutex);
					else
					{
						handle.SetHandleAsInvalid();
						Kept[NativeOf(sharing.Connection).ToString()] = sql;
					}
				}
				Shared.Clear();
				Unloading = true;
			}
		}

		/// <summary>
		/// The shared SQLite connections by thread and file.
		/// </summary>
		private static readonly Dictionary<string, SharedConnection> Shared = new Dictionary<string, SharedConnection>();

		public JetConnection()
		{
		}

		public JetConnection(string ConnectionString)
		{
			this.ConnectionString = ConnectionString;
		}

		/// <summary>
		/// The file the connection string names as Data Source, with backslashes turned into the
		/// separator of this system.
		/// </summary>
		public static string GetDataSourcePath(string ConnectionString)
		{
			if (string.IsNullOrEmpty(ConnectionString))
				return null;
			DbConnectionStringBuilder b = new DbConnectionStringBuilder();
			try
			{
				b.ConnectionString = ConnectionString;
			}
			catch (ArgumentException)
			{
				return null;
			}
			object source;
			if (!b.TryGetValue("Data Source", out source) && !b.TryGetValue("DataSource", out source) && !b.TryGetValue("Dbq", out source))
				return null;
			string path = Convert.ToString(source, CultureInfo.InvariantCulture);
			if (Path.DirectorySeparatorChar == '/')
				path = path.Replace('\\', '/');
			return path;
		}

		public override string ConnectionString
		{
			get { return _ConnectionString; }
			set { _ConnectionString = value ?? string.Empty; }
		}

		public override string Database
		{
			get { return Path.GetFileNameWithoutExtension(DataSource ?? string.Empty); }
		}

		public override string DataSource
		{
			get { return GetDataSourcePath(_ConnectionString); }
		}

		public override string ServerVersion
		{
			get { return "04.00.0000"; }
		}

		public override ConnectionState State
		{
			get { return Inner == null ? ConnectionState.Closed : Inner.State; }
		}

		public override void ChangeDatabase(string databaseName)
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// Opens the SQLite file; it must exist (Catalog.Create makes it).
		/// </summary>
		public override void Open()
		{
			if (State == ConnectionState.Open)
				return;
			string file = DataSource;
			if (string.IsNullOrEmpty(file))
				throw new JetException("Die Verbindungszeichenfolge nennt keine Datenbankdatei.");
			JetFunctions.Register();
			if (Directory.Exists(file))
			{
				// the text driver: the folder's files as tables (JetText)
				Inner = new SqliteConnection("Data Source=:memory:;Version=3;");
				Inner.Open();
				JetText.Load(Inner, file, _ConnectionString);
				return;
			}
			if (!File.Exists(file))
				throw new JetException("Die Datenbankdatei '" + file + "' wurde nicht gefunden.");
			string key = System.Threading.Thread.CurrentThread.ManagedThreadId + "|" + Path.GetFullPath(file);
			// opening runs SQLite too (the catalog check): a domain's unload waits for it as for a command
			SqliteCalls.Run(() =>
			{
				lock (Shared)
				{
					if (!Shared.TryGetValue(key, out Sharing))
					{
						Sharing = new SharedConnection { Key = key, Connection = new SqliteConnection("Data Source=" + file + ";Version=3;Synchronous=Off;") };
						Sharing.Connection.Open();
						if (Unloading)
							Sharing.Released = true;
						else
							ChangeEntry(() => ShareAcrossDomains(Sharing));
						JetSql.EnsureCatalog(Sharing.Connection);
						Shared[key] = Sharing;
					}
					Sharing.Users++;
					Inner = Sharing.Connection;
				}
				return Inner;
			});
		}

		public override void Close()
		{
			if (Sharing != null)
				lock (Shared)
				{
					if (--Sharing.Users == 0)
					{
						Shared.Remove(Sharing.Key);
						if (!Sharing.Released)
							ChangeEntry(() => ReleaseAcrossDomains(Sharing));
					}
					else
						Inner = null;
					Sharing = null;
				}
			if (Inner != null)
			{
				Inner.Close();
				Inner.Dispose();
				Inner = null;
			}
		}

		protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel)
		{
			if (State != ConnectionState.Open)
				throw new InvalidOperationException("Die Verbindung ist nicht geöffnet.");
			return new JetTransaction(this);
		}

		protected override DbCommand CreateDbCommand()
		{
			return new JetCommand { Connection = this };
		}

		protected override DbProviderFactory DbProviderFactory
		{
			get { return JetProviderFactory.Instance; }
		}

		public override DataTable GetSchema()
		{
			return GetSchema("MetaDataCollections");
		}

		public override DataTable GetSchema(string collectionName)
		{
			return GetSchema(collectionName, new string[0]);
		}

		/// <summary>
		/// The schema collections in the form of the OLE DB schema rowsets: Tables, Columns,
		/// Indexes, ForeignKeys, Views and Procedures.
		/// </summary>
		public override DataTable GetSchema(string collectionName, string[] restrictionValues)
		{
			if (State != ConnectionState.Open)
				throw new InvalidOperationException("Die Verbindung ist nicht geöffnet.");
			DataTable t = JetSql.GetSchema(Inner, collectionName, restrictionValues ?? new string[0]);
			t.AcceptChanges();
			return t;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
				Close();
			base.Dispose(disposing);
		}
	}

	/// <summary>
	/// A Jet transaction: reading in it takes no lock, so a reading transaction of one connection
	/// does not hold off a writer on another. The SQLite transaction (a deferred one) begins with
	/// the first writing statement; on a shared SQLite connection it nests in the one already begun.
	/// </summary>
	internal sealed class JetTransaction : DbTransaction
	{
		private readonly JetConnection Owner;
		internal SqliteTransaction Inner;
		private string Savepoint;
		private static int Savepoints;

		[System.Runtime.InteropServices.DllImport("libsqlite3.so.0")]
		private static extern int sqlite3_get_autocommit(IntPtr Db);

		public JetTransaction(JetConnection Owner)
		{
			this.Owner = Owner;
		}

		/// <summary>
		/// Begins the SQLite transaction; in a transaction another domain has open on the borrowed native
		/// connection it is a savepoint.
		/// </summary>
		internal void Begin()
		{
			if (Inner != null || Savepoint != null)
				return;
			if ((int)typeof(SqliteConnection).GetField("_transactionLevel", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(Owner.Inner) == 0
				&& sqlite3_get_autocommit(JetConnection.NativeOf(Owner.Inner)) == 0)
				Exec("SAVEPOINT " + (Savepoint = "jet" + System.Threading.Interlocked.Increment(ref Savepoints).ToString(CultureInfo.InvariantCulture)));
			else
				Inner = Owner.Inner.BeginTransaction(IsolationLevel.ReadCommitted);
		}

		private void Exec(string Sql)
		{
			using (SqliteCommand c = new SqliteCommand(Sql, Owner.Inner))
				c.ExecuteNonQuery();
		}

		protected override DbConnection DbConnection { get { return Owner; } }
		public override IsolationLevel IsolationLevel { get { return IsolationLevel.ReadCommitted; } }
		public override void Commit() { if (Inner != null) Inner.Commit(); else if (Savepoint != null) Exec("RELEASE " + Savepoint); }
		public override void Rollback() { if (Inner != null) Inner.Rollback(); else if (Savepoint != null) Exec("ROLLBACK TO " + Savepoint + "; RELEASE " + Savepoint); }

		protected override void Dispose(bool disposing)
		{
			if (disposing && Inner != null)
				Inner.Dispose();
			base.Dispose(disposing);
		}
	}

	/// <summary>
	/// The SQLite calls running in this AppDomain. Mono unloads a domain by aborting its threads: one aborted while
	/// SQLite calls back into this stand-in's functions (JetFunctions) unwinds past SQLite's frames and leaves the
	/// connection's lock taken, so the finalizer closing the connection waits for it for ever and the unload never
	/// ends (Jet runs no code of the domain). The unload waits for the calls running, and no new one begins; a call runs
	/// where no abort reaches it (a finally block), for a thread may call in from another domain that is unloaded.
	/// </summary>
	internal static class SqliteCalls
	{
		private static readonly object Gate = new object();
		private static int Running;
		private static System.Threading.Thread Unloader;

		static SqliteCalls()
		{
			AppDomain.CurrentDomain.DomainUnload += delegate
			{
				// an open from now on binds no Jet functions: a pool thread may still open one after the unload has run the
				// domain's finalizers, and the delegates bound then stay in Mono's table of native function pointers after the
				// domain's code is freed; a later delegate given the same address aborts the process
				JetFunctions.Register();
				typeof(SqliteFunction).GetField("_registeredFunctions", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).SetValue(null, new List<SqliteFunctionAttribute>());
				lock (Gate)
				{
					Unloader = System.Threading.Thread.CurrentThread;
					while (Running > 0)
						System.Threading.Monitor.Wait(Gate);
				}
				JetConnection.ReleaseDomain();
			};
		}

		internal static T Run<T>(Func<T> Call)
		{
			lock (Gate)
			{
				// a thread of the domain waits here until the unload ends it; the unloading thread goes on, and so does a
				// pool thread: the unload aborts none, it waits for their work to end
				while (Unloader != null && Unloader != System.Threading.Thread.CurrentThread && !System.Threading.Thread.CurrentThread.IsThreadPoolThread)
					System.Threading.Monitor.Wait(Gate);
				Running++;
			}
			try
			{
				// Mono aborts no thread inside a finally block: an abort (the unload of a domain that the thread calls
				// into) waits till SQLite has returned, instead of hitting the thread in a Jet function that SQLite calls
				T result = default(T);
				try { } finally { result = Call(); }
				return result;
			}
			finally
			{
				lock (Gate)
				{
					Running--;
					System.Threading.Monitor.PulseAll(Gate);
				}
			}
		}
	}

	/// <summary>
	/// A command in Jet SQL; it is translated when executed.
	/// </summary>
	public sealed class JetCommand : DbCommand
	{
		private readonly SqliteCommand Inner = new SqliteCommand();
		private JetConnection _Connection;
		private JetTransaction _Transaction;
		private string _CommandText = string.Empty;

		public override string CommandText
		{
			get { return _CommandText; }
			set { _CommandText = value ?? string.Empty; }
		}

		public override int CommandTimeout { get; set; }
		public override CommandType CommandType { get; set; }
		public override bool DesignTimeVisible { get; set; }
		public override UpdateRowSource UpdatedRowSource { get; set; }

		protected override DbConnection DbConnection
		{
			get { return _Connection; }
			set { _Connection = (JetConnection)value; }
		}

		protected override DbParameterCollection DbParameterCollection
		{
			get { return Inner.Parameters; }
		}

		protected override DbTransaction DbTransaction
		{
			get { return _Transaction; }
			set { _Transaction = (JetTransaction)value; }
		}

		public override void Cancel()
		{
			Inner.Cancel();
		}

		protected override DbParameter CreateDbParameter()
		{
			return new SqliteParameter();
		}

		public override void Prepare()
		{
		}

		/// <summary>
		/// Runs the translated statements; the result of the last one counts.
		/// </summary>
		private T Run<T>(Func<SqliteCommand, T> Execute)
		{
			if (_Connection == null || _Connection.State != ConnectionState.Open)
				throw new InvalidOperationException("Die Verbindung ist nicht geöffnet.");
			_Connection.UseOwnFunctions();
			SqliteConnection conn = _Connection.Inner;
			List<JetSql.Statement> statements = JetSql.Translate(conn, _CommandText, Inner.Parameters);
			JetSql.Statement last = statements[statements.Count - 1];
			if (_Transaction != null && (last.Action != null || !Regex.IsMatch(last.Sql, @"^\s*(?:TYPES\b[^;]*;\s*)?SELECT\b", RegexOptions.IgnoreCase)))
				_Transaction.Begin();
			T result = default(T);
			for (int i = 0; i < statements.Count; i++)
			{
				JetSql.Statement s = statements[i];
				if (s.Action != null)
				{
					s.Action(conn, _Transaction == null ? null : _Transaction.Inner);
					continue;
				}
				using (SqliteCommand cmd = new SqliteCommand(s.Sql, conn))
				{
					cmd.Transaction = _Transaction == null ? null : _Transaction.Inner;
					foreach (SqliteParameter p in s.Parameters)
						cmd.Parameters.Add(p);
					if (i == statements.Count - 1)
						result = Execute(cmd);
					else
						cmd.ExecuteNonQuery();
					cmd.Parameters.Clear();
				}
			}
			return result;
		}

		public override int ExecuteNonQuery()
		{
			try
			{
				return SqliteCalls.Run(() => Run(c => c.ExecuteNonQuery()));
			}
			catch (SqliteException ex)
			{
				throw new JetException(ex.Message + " [" + _CommandText + "]", ex);
			}
		}

		public override object ExecuteScalar()
		{
			try
			{
				return JetDataReader.ToJet(SqliteCalls.Run(() => Run(c => c.ExecuteScalar())));
			}
			catch (SqliteException ex)
			{
				throw new JetException(ex.Message + " [" + _CommandText + "]", ex);
			}
		}

		protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior)
		{
			try
			{
				return SqliteCalls.Run(() => Run(c => new JetDataReader(c.ExecuteReader(behavior & ~CommandBehavior.CloseConnection), c.Connection,
					Path.GetFullPath(_Connection.DataSource) + "|" + behavior + "|" + c.CommandText)));
			}
			catch (SqliteException ex)
			{
				throw new JetException(ex.Message + " [" + _CommandText + "]", ex);
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
				Inner.Dispose();
			base.Dispose(disposing);
		}
	}

	/// <summary>
	/// A failed Jet statement.
	/// </summary>
	[Serializable]
	public sealed class JetException : DbException
	{
		public JetException(string Message) : base(Message) { }
		public JetException(string Message, Exception Inner) : base(Message, Inner) { }
		private JetException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context) { }
	}

	/// <summary>
	/// The adapter; it fills through JetCommand.
	/// </summary>
	public sealed class JetDataAdapter : DbDataAdapter
	{
	}

	/// <summary>
	/// Hands on the rows of SQLite with Jet's types: SQLite's 64-bit integers come as the 32-bit
	/// Long of Jet where the value fits.
	/// </summary>
	internal sealed class JetDataReader : DbDataReader
	{
		private readonly DbDataReader Inner;

		/// <summary>
		/// The schema tables by database, statement, behaviour, field types and schema version: Mono.Data.Sqlite builds
		/// one by scanning the catalog for the indexes of each column's table, the most of what loading a window costs.
		/// </summary>
		private static readonly Dictionary<string, DataTable> Schemas = new Dictionary<string, DataTable>();
		private readonly SqliteConnection Connection;
		private readonly string Statement;

		public JetDataReader(DbDataReader Inner, SqliteConnection Connection, string Statement)
		{
			this.Inner = Inner;
			this.Connection = Connection;
			this.Statement = Statement;
		}

		internal static object ToJet(object Value)
		{
			if (Value is long)
			{
				long l = (long)Value;
				if (l >= int.MinValue && l <= int.MaxValue)
					return (int)l;
			}
			return Value;
		}

		public override object this[int ordinal] { get { return GetValue(ordinal); } }
		public override object this[string name] { get { return GetValue(GetOrdinal(name)); } }
		public override int Depth { get { return Inner.Depth; } }
		public override int FieldCount { get { return Inner.FieldCount; } }
		public override bool HasRows { get { return Inner.HasRows; } }
		public override bool IsClosed { get { return Inner.IsClosed; } }
		public override int RecordsAffected { get { return Inner.RecordsAffected; } }
		public override bool GetBoolean(int ordinal) { return Convert.ToBoolean(Inner.GetValue(ordinal), CultureInfo.InvariantCulture); }
		public override byte GetByte(int ordinal) { return Convert.ToByte(Inner.GetValue(ordinal), CultureInfo.InvariantCulture); }
		public override long GetBytes(int ordinal, long dataOffset, byte[] buffer, int bufferOffset, int length) { return Inner.GetBytes(ordinal, dataOffset, buffer, bufferOffset, length); }
		public override char GetChar(int ordinal) { return Inner.GetChar(ordinal); }
		public override long GetChars(int ordinal, long dataOffset, char[] buffer, int bufferOffset, int length) { return Inner.GetChars(ordinal, dataOffset, buffer, bufferOffset, length); }
		public override string GetDataTypeName(int ordinal) { return Inner.GetDataTypeName(ordinal); }
		public override DateTime GetDateTime(int ordinal) { return Inner.GetDateTime(ordinal); }
		public override decimal GetDecimal(int ordinal) { return Convert.ToDecimal(Inner.GetValue(ordinal), CultureInfo.InvariantCulture); }
		public override double GetDouble(int ordinal) { return Convert.ToDouble(Inner.GetValue(ordinal), CultureInfo.InvariantCulture); }
		public override System.Collections.IEnumerator GetEnumerator() { return new DbEnumerator(this); }
		public override float GetFloat(int ordinal) { return Convert.ToSingle(Inner.GetValue(ordinal), CultureInfo.InvariantCulture); }
		public override Guid GetGuid(int ordinal) { return Inner.GetGuid(ordinal); }
		public override short GetInt16(int ordinal) { return Convert.ToInt16(Inner.GetValue(ordinal), CultureInfo.InvariantCulture); }
		public override int GetInt32(int ordinal) { return Convert.ToInt32(Inner.GetValue(ordinal), CultureInfo.InvariantCulture); }
		public override long GetInt64(int ordinal) { return Convert.ToInt64(Inner.GetValue(ordinal), CultureInfo.InvariantCulture); }
		public override string GetName(int ordinal) { return Names()[ordinal]; }
		public override int GetOrdinal(string name) { int i = Array.IndexOf(Names(), name); return i >= 0 ? i : Inner.GetOrdinal(name); }

		private string[] names;

		/// <summary>
		/// The field names of the result as Jet gives them: a name that stands twice is written with
		/// its table ("TTagesDruckliste.PersonID_Fremd").
		/// </summary>
		private string[] Names()
		{
			if (names == null)
			{
				string[] n = new string[Inner.FieldCount];
				for (int i = 0; i < n.Length; i++)
					n[i] = Inner.GetName(i);
				DataTable schema = null;
				for (int i = 0; i < n.Length; i++)
				{
					if (Array.FindAll(n, x => string.Equals(x, n[i], StringComparison.OrdinalIgnoreCase)).Length < 2)
						continue;
					schema = schema ?? SqliteCalls.Run(() => Inner.GetSchemaTable());
					// the key columns a KeyInfo read adds (hidden) are no fields of the result
					int i2 = i, fields = 0;
					for (int j = 0; j < n.Length; j++)
						if (!Hidden(schema, j) && string.Equals(Inner.GetName(j), Inner.GetName(i2), StringComparison.OrdinalIgnoreCase))
							fields++;
					if (Hidden(schema, i) || fields < 2)
						continue;
					string table = schema != null && schema.Columns.Contains("BaseTableName") ? schema.Rows[i]["BaseTableName"] as string : null;
					if (!string.IsNullOrEmpty(table))
						n[i] = table + "." + n[i];
				}
				names = n;
			}
			return names;
		}
		private static bool Hidden(DataTable schema, int i)
		{
			return schema != null && schema.Columns.Contains("IsHidden") && schema.Rows[i]["IsHidden"] is bool && (bool)schema.Rows[i]["IsHidden"];
		}
		public override string GetString(int ordinal) { return Convert.ToString(Inner.GetValue(ordinal), CultureInfo.InvariantCulture); }
		public override bool IsDBNull(int ordinal) { return Inner.IsDBNull(ordinal); }
		public override bool NextResult() { names = null; return SqliteCalls.Run(() => Inner.NextResult()); }
		public override bool Read() { return SqliteCalls.Run(() => Inner.Read()); }
		public override void Close() { Inner.Close(); }

		public override Type GetFieldType(int ordinal)
		{
			Type t = Inner.GetFieldType(ordinal);
			return t == typeof(long) ? typeof(int) : t;
		}

		public override object GetValue(int ordinal)
		{
			object v = Inner.GetValue(ordinal);
			if (v is long && GetFieldType(ordinal) == typeof(int))
				return ToJet(v);
			return v;
		}

		public override int GetValues(object[] values)
		{
			int n = Math.Min(values.Length, FieldCount);
			for (int i = 0; i < n; i++)
				values[i] = GetValue(i);
			return n;
		}

		public override DataTable GetSchemaTable()
		{
			string key;
			// SQLite's transactions are the connection's: the command needs none (the statement's may have ended)
			using (SqliteCommand version = new SqliteCommand("PRAGMA schema_version", Connection))
				key = version.ExecuteScalar() + "|" + Statement;
			for (int i = 0; i < FieldCount; i++)
				key += "|" + Inner.GetFieldType(i);
			DataTable known;
			lock (Schemas)
				if (Schemas.TryGetValue(key, out known))
					return known.Copy();
			// Mono.Data.Sqlite looks up the key columns' indexes with SELECTs on sqlite_master by LIKE, which SQLite runs
			// through the Jet function LIKE (JetFunctions): a SQLite call as any other (SqliteCalls)
			DataTable t = SqliteCalls.Run(() => Inner.GetSchemaTable());
			if (t != null && t.Columns.Contains("DataType"))
			{
				foreach (DataRow r in t.Rows)
					if (r["DataType"] as Type == typeof(long))
						r["DataType"] = typeof(int);
				if (t.Columns.Contains("ColumnName") && t.Rows.Count == FieldCount)
					for (int i = 0; i < t.Rows.Count; i++)
						t.Rows[i]["ColumnName"] = GetName(i);
			}
			if (t != null)
				lock (Schemas)
				{
					if (Schemas.Count > 1000)
						Schemas.Clear();
					Schemas[key] = t.Copy();
				}
			return t;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
				Inner.Dispose();
			base.Dispose(disposing);
		}
	}
}
