using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using IxvoTia.OfficeKit.Plugin;
using IxvoTia.OfficeKit.Plugin.PluginInterfaces;

namespace IxvoTia.OfficeKit.DataBase.DataTableTyping
{
	/// <summary>
	/// The base of the typed tables: a class per database table, named as the table. A loaded
	/// DataTable carries the full name of its typed table as Namespace. The primary key is the
	/// table name without its leading T plus ID.
	/// </summary>
	[Serializable]
	public abstract class AnyTable
	{
		/// <summary>
		/// Frees what a deletion left in the loaded data sets; called after the caller has used
		/// the deleted rows.
		/// </summary>
		public delegate void CleanUpUsedDataSetHandler();

		/// <summary>
		/// The data base manager used for deletions when the caller names none.
		/// </summary>
		public static IDataBaseManager DataBaseManager { get; set; }

		/// <summary>
		/// The name of the database table.
		/// </summary>
		public string Name
		{
			get { return GetType().Name; }
		}

		/// <summary>
		/// The name of the key column, e.g. PersonID for TPerson.
		/// </summary>
		public string PrimaryKey
		{
			get { return Name.Substring(1) + "ID"; }
		}

		/// <summary>
		/// The key column qualified by the table, e.g. TPerson.PersonID.
		/// </summary>
		public string FullyQualifiedPrimaryKey
		{
			get { return Name + "." + PrimaryKey; }
		}

		/// <summary>
		/// The typed table type of the full name (the Namespace of a loaded DataTable); null when
		/// there is none.
		/// </summary>
		public static Type CreateTypedTable(string TypedTableName)
		{
			if (string.IsNullOrEmpty(TypedTableName))
				return null;
			Type t = typeof(AnyTable).Assembly.GetType(TypedTableName);
			if (t == null && TypedTableName.IndexOf('.') < 0)
				t = typeof(AnyTable).Assembly.GetType(typeof(AnyTable).Namespace + "." + TypedTableName);
			if (t != null && !typeof(AnyTable).IsAssignableFrom(t))
				return null;
			return t;
		}

		#region Deletion

		/// <summary>
		/// The data set whose write-back deletes the rows of the keys.
		/// </summary>
		protected abstract DataSet GetDeleteDataSet(TableKey[] KeysForDelete);

		private DataTable CreateDeleteTable(DataSet ds, Type KeyType, bool WithMark)
		{
			DataTable t = ds.Tables.Add(Name);
			t.Namespace = GetType().FullName;
			DataColumn key = t.Columns.Add(PrimaryKey, KeyType);
			t.PrimaryKey = new DataColumn[] { key };
			StringBuilder select = new StringBuilder("SELECT [").Append(Name).Append("].[").Append(PrimaryKey).Append(']');
			if (WithMark)
			{
				t.Columns.Add(DeletedMarkColumn, typeof(bool));
				select.Append(",[").Append(Name).Append("].[").Append(DeletedMarkColumn).Append(']');
			}
			select.Append(" FROM [").Append(Name).Append(']');
			t.ExtendedProperties["SELECT"] = select.ToString();
			return t;
		}

		/// <summary>
		/// The column that marks a row as deleted.
		/// </summary>
		protected const string DeletedMarkColumn = "Geloescht";

		/// <summary>
		/// Deletion by removing the rows.
		/// </summary>
		protected DataSet GetDeleteDataSet_HardDeleting<PrimaryKeyType>(TableKey[] KeysForDelete) where PrimaryKeyType : struct
		{
			DataSet ds = new DataSet();
			DataTable t = CreateDeleteTable(ds, typeof(PrimaryKeyType), false);
			foreach (TableKey k in KeysForDelete)
			{
				DataRow r = t.Rows.Add(k.Key);
				r.AcceptChanges();
				r.Delete();
			}
			return ds;
		}

		/// <summary>
		/// Deletion by setting the deleted mark of the rows.
		/// </summary>
		protected DataSet GetDeleteDataSet_DeletingByMarking<PrimaryKeyType>(TableKey[] KeysForDelete) where PrimaryKeyType : struct
		{
			DataSet ds = new DataSet();
			DataTable t = CreateDeleteTable(ds, typeof(PrimaryKeyType), true);
			foreach (TableKey k in KeysForDelete)
			{
				DataRow r = t.Rows.Add(k.Key, false);
				r.AcceptChanges();
				r[DeletedMarkColumn] = true;
			}
			return ds;
		}

		/// <summary>
		/// Deletion of the main document tables: where the table has the deleted mark (the schema
		/// of the data database), rows are kept with it set, so documents that refer to them stay
		/// readable; tables without it (TArtikel, ...) have their rows removed.
		/// </summary>
		protected DataSet GetDeleteDataSet_Configured<PrimaryKeyType>(TableKey[] KeysForDelete) where PrimaryKeyType : struct
		{
			bool marking;
			using (IxvoTia.OfficeKit.Data.IDbAccessHelpers db = DbManager.CreateMainDbAccess("AnyTable"))
			{
				bool close = db.Open();
				try { marking = db.DbQueryTable("SELECT * FROM [" + Name + "] WHERE 1 = 0").Columns.Contains(DeletedMarkColumn); }
				finally { db.Close(close); }
			}
			return marking ? GetDeleteDataSet_DeletingByMarking<PrimaryKeyType>(KeysForDelete) : GetDeleteDataSet_HardDeleting<PrimaryKeyType>(KeysForDelete);
		}

		/// <summary>
		/// Deletes the rows through the data base manager.
		/// </summary>
		public static bool DeleteRows(IDataBaseManager Manager, DataRow[] Rows, bool AcceptRemovedRows)
		{
			CleanUpUsedDataSetHandler cleanUp;
			bool result = DeleteRows(Manager, Rows, AcceptRemovedRows, null, out cleanUp);
			cleanUp();
			return result;
		}

		/// <summary>
		/// Deletes the rows through the data base manager, grouped by their typed table. The deleted
		/// rows are listed in <paramref name="DeletedRows"/> by typed table name; the returned
		/// handler removes them from their tables. <paramref name="AcceptRemovedRows"/> removes them
		/// at once instead.
		/// </summary>
		public static bool DeleteRows(IDataBaseManager Manager, DataRow[] Rows, bool AcceptRemovedRows,
			Dictionary<string, List<DataRow>> DeletedRows, out CleanUpUsedDataSetHandler CleanUp)
		{
			List<DataRow> done = new List<DataRow>();
			CleanUp = delegate
			{
				foreach (DataRow r in done)
				{
					if (r.RowState != DataRowState.Detached && r.Table != null)
						Remove(r);
				}
				done.Clear();
			};
			if (Rows == null || Rows.Length == 0)
				return true;
			IDataBaseManager manager = Manager ?? DataBaseManager;
			if (manager == null)
				throw new InvalidOperationException("Kein Datenbankmanager für das Löschen vorhanden.");

			Dictionary<string, List<DataRow>> byTable = new Dictionary<string, List<DataRow>>();
			foreach (DataRow r in Rows)
			{
				if (r == null || r.RowState == DataRowState.Deleted || r.RowState == DataRowState.Detached)
					continue;
				List<DataRow> list;
				if (!byTable.TryGetValue(r.Table.Namespace, out list))
					byTable.Add(r.Table.Namespace, list = new List<DataRow>());
				list.Add(r);
			}
			bool success = true;
			foreach (KeyValuePair<string, List<DataRow>> group in byTable)
			{
				Type tableType = CreateTypedTable(group.Key);
				if (tableType == null)
				{
					success = false;
					continue;
				}
				AnyTable table = (AnyTable)Activator.CreateInstance(tableType);
				List<TableKey> keys = new List<TableKey>();
				foreach (DataRow r in group.Value)
					keys.Add(TableKey.CreateTypedTableKey(tableType, r[DbManager.EnsurePrimaryKey(r.Table)[0]]));
				DataSet ds = table.GetDeleteDataSet(keys.ToArray());
				if (!manager.UpdateDataSet(ds, (DbManager.DbCallbackMessage[])null))
				{
					success = false;
					continue;
				}
				if (DeletedRows != null)
				{
					List<DataRow> list;
					if (!DeletedRows.TryGetValue(tableType.FullName, out list))
						DeletedRows.Add(tableType.FullName, list = new List<DataRow>());
					list.AddRange(group.Value);
				}
				done.AddRange(group.Value);
			}
			if (AcceptRemovedRows)
				CleanUp();
			return success;
		}

		/// <summary>
		/// Removes a deleted row from its table with the rows that its relations' cascade would mark deleted (the
		/// data base has deleted them with it): a list keeps no deletion to store.
		/// </summary>
		private static void Remove(DataRow Row)
		{
			foreach (DataRelation rel in Row.Table.ChildRelations)
				if (rel.ChildKeyConstraint != null && rel.ChildKeyConstraint.DeleteRule == Rule.Cascade)
					foreach (DataRow child in Row.GetChildRows(rel))
						Remove(child);
			Row.Table.Rows.Remove(Row);
		}

		#endregion
	}

	/// <summary>
	/// The key of a row of some table.
	/// </summary>
	[Serializable]
	public class TableKey
	{
		private readonly object _Key;

		public TableKey(object Key)
		{
			_Key = Key;
		}

		public object Key
		{
			get { return _Key; }
		}

		/// <summary>
		/// The typed key of a row of <paramref name="TableType"/>.
		/// </summary>
		public static TableKey CreateTypedTableKey(Type TableType, object Key)
		{
			if (TableType == null || Key == null || Key is DBNull)
				return new TableKey(Key);
			Type keyType = typeof(TypedTableTypedKey<,>).MakeGenericType(TableType, Key.GetType());
			return (TableKey)Activator.CreateInstance(keyType, Key);
		}

		public override bool Equals(object obj)
		{
			TableKey other = obj as TableKey;
			return other != null && other.GetType() == GetType() && object.Equals(other._Key, _Key);
		}

		public override int GetHashCode()
		{
			return GetType().GetHashCode() ^ (_Key == null ? 0 : _Key.GetHashCode());
		}

		public override string ToString()
		{
			return _Key == null ? string.Empty : _Key.ToString();
		}
	}

	/// <summary>
	/// The key of a row of the typed table <typeparamref name="TTable"/>.
	/// </summary>
	[Serializable]
	public class TypedTableKey<TTable> : TableKey
	{
		public TypedTableKey(object Key)
			: base(Key)
		{
		}

		public Type TableType
		{
			get { return typeof(TTable); }
		}
	}

	/// <summary>
	/// The key, of type <typeparamref name="TKey"/>, of a row of the typed table
	/// <typeparamref name="TTable"/>.
	/// </summary>
	[Serializable]
	public class TypedTableTypedKey<TTable, TKey> : TypedTableKey<TTable>
	{
		public TypedTableTypedKey(TKey Key)
			: base(Key)
		{
		}

		public TKey TypedKey
		{
			get { return (TKey)Key; }
		}
	}
}
