using System;
using System.Data;
using System.Data.Common;
using IxvoTia.OfficeKit.Helpers;

namespace IxvoTia.OfficeKit.Data
{
	/// <summary>
	/// Access to one database through one connection: opening and closing, transactions, queries,
	/// table fills and write-backs, schema information and messages.
	/// </summary>
	public interface IDbAccessHelpers : IDisposable
	{
		/// <summary>
		/// The name given at creation; it names the helper in messages.
		/// </summary>
		string Name { get; }

		string ConnectionString { get; }

		DataBaseTypes GetDbType();

		/// <summary>
		/// Opens the connection. True when this call opened it, false when it was open already.
		/// </summary>
		bool Open();

		/// <summary>
		/// Closes the connection unless a transaction is running.
		/// </summary>
		void Close();

		/// <summary>
		/// Closes the connection when <paramref name="ReallyClose"/> is true, i.e. with the result of
		/// the matching <see cref="Open"/>.
		/// </summary>
		void Close(bool ReallyClose);

		/// <summary>
		/// True when the database lies on a network drive or server.
		/// </summary>
		bool IsNetworkBased();

		/// <summary>
		/// True when the database can be opened.
		/// </summary>
		bool IsAvailable();

		/// <summary>
		/// Begins a transaction. False when one was running already.
		/// </summary>
		bool OpenTransaction();

		/// <summary>
		/// Commits or rolls back the running transaction.
		/// </summary>
		void CloseTransaction(bool Commit);

		/// <summary>
		/// Like <see cref="OpenTransaction"/>; the end of the transaction is told through
		/// <see cref="TransactionCommitted"/> and <see cref="TransactionCancelled"/>.
		/// </summary>
		bool OpenRegisterTransaction();

		void CloseUnregisterTransaction(bool Commit);

		/// <summary>
		/// Hands the helper to a background job: the next Dispose leaves the connection open, the
		/// job disposes it when it ends.
		/// </summary>
		void RegisterBackgroundJob();

		/// <summary>
		/// True when the error leaves the database unusable for the rest of an update (lost or
		/// locked database), so that no further rows are tried.
		/// </summary>
		bool ExceptionBreakesUpdate(DbException Exception);

		event DbTransactionEventHandler TransactionCommitted;
		event DbTransactionEventHandler TransactionCancelled;

		event DbAccessHelpers.DbAccessMessageHandler Message;
		event DbAccessHelpers.DbAccessMessageHandler ErrorMessage;

		void SendMessage(string Message, string Context, KitMessageType Type);

		DbParameter CreateParameter(object Value, string Name);

		int FillTable(DataTable Table, string Sql);
		int FillTable(DataTable Table, string Sql, params object[] Parameters);
		int FillTable(DataTable Table, string Sql, MissingSchemaAction SchemaAction, params object[] Parameters);

		DataTable DbQueryTable(string Sql, params object[] Parameters);

		int ExecuteQueryExt(string Sql, params object[] Parameters);

		/// <summary>
		/// Executes a statement, sending <paramref name="Message"/> as status first.
		/// </summary>
		int ExecuteQuery(string Sql, string Message, params object[] Parameters);

		object ExecuteScalarExt(string Sql, params object[] Parameters);
		object ExecuteScalarExt(string Name, string Sql, params object[] Parameters);

		/// <summary>
		/// Writes the changes of <paramref name="Table"/> back to the table its select reads.
		/// </summary>
		int UpdateDataTable(DataTable Table, string Select);
		int UpdateDataTable(DataTable Table, string Select, EventHandler<DbAccessHelpers.KITRowUpdatedEventArgs> RowUpdated);
		int UpdateDataTable(DataTable Table, string Select, EventHandler<DbAccessHelpers.KITRowUpdatedEventArgs> RowUpdated, bool ContinueUpdateOnError);

		/// <summary>
		/// Inserts one row; gives the key the database assigned, or null.
		/// </summary>
		object InsertData(string Table, string[] Columns, params object[] Values);
		object InsertData(string Table, string[] Columns, object[] Values, bool GetIdentity);

		/// <summary>
		/// Sets the columns in the rows <paramref name="Where"/> (a WHERE clause or empty) selects.
		/// </summary>
		int UpdateData(string Table, string Where, string[] Columns, object[] Values, params DbParameter[] WhereParameters);

		/// <summary>
		/// True when the table has rows (with the given column values).
		/// </summary>
		bool TestExistance(string Table);
		bool TestExistance(string Table, string[] Columns, params object[] Values);

		DataTable GetTables();
		/// <summary>
		/// The user tables: no views, no system tables.
		/// </summary>
		DataTable GetUserTables();
		DataTable GetViews();
		DataTable GetProcedures();
		DataTable GetColumns(string TableName);
		DataTable GetIndexes(string TableName);
		DataTable GetForeignKeys(string TableName);

		/// <summary>
		/// Reads TVersion and tells how the database fits the software <paramref name="Derivat"/>.
		/// </summary>
		VersionDerivatCompatibility WorksWithCurrentSoftware(string Derivat);
	}
}
