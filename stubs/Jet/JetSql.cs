// Stand-in for the Microsoft Jet 4.0 engine: the translation of the Jet SQL the program sends
// into SQLite statements, the DDL of the program's structure check (CREATE TABLE without columns,
// ALTER TABLE ADD/ALTER/DROP COLUMN, identity and primary key columns, foreign keys, indexes,
// views) and the OLE DB schema rowsets. Only as much Jet SQL as the program uses is taken.
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;

namespace IxvoTia.Jet
{
	internal static class JetSql
	{
		/// <summary>
		/// One SQLite statement, or an action doing the work of a Jet statement itself.
		/// </summary>
		internal sealed class Statement
		{
			public string Sql;
			public List<SqliteParameter> Parameters = new List<SqliteParameter>();
			public Action<SqliteConnection, SqliteTransaction> Action;
		}

		private const string PlaceholderColumn = "__jet_empty";
		private const string ForeignKeyTable = "__jet_fk";

		#region Catalog

		internal static void EnsureCatalog(SqliteConnection Conn)
		{
			Exec(Conn, null, "CREATE TABLE IF NOT EXISTS [" + ForeignKeyTable + "] (FK_NAME TEXT, PK_TABLE_NAME TEXT, PK_COLUMN_NAME TEXT, FK_TABLE_NAME TEXT, FK_COLUMN_NAME TEXT, UPDATE_RULE TEXT, DELETE_RULE TEXT)");
		}

		private static int Exec(SqliteConnection Conn, SqliteTransaction Tx, string Sql)
		{
			using (SqliteCommand c = new SqliteCommand(Sql, Conn))
			{
				c.Transaction = Tx;
				return c.ExecuteNonQuery();
			}
		}

		private static DataTable Query(SqliteConnection Conn, SqliteTransaction Tx, string Sql)
		{
			using (SqliteCommand c = new SqliteCommand(Sql, Conn))
			{
				c.Transaction = Tx;
				DataTable t = new DataTable();
				using (SqliteDataReader r = c.ExecuteReader())
					t.Load(r);
				return t;
			}
		}

		private static bool IsInternal(string Name)
		{
			return Name.StartsWith("sqlite_", StringComparison.OrdinalIgnoreCase) || Name.StartsWith("__jet", StringComparison.OrdinalIgnoreCase);
		}

		private sealed class ColumnDef
		{
			public string Name;
			public string Type;
			public bool NotNull;
			public string Default;
			public bool PrimaryKey;
			public bool Identity;

			public string ToSql()
			{
				StringBuilder sb = new StringBuilder("[").Append(Name).Append("] ");
				if (Identity)
					return sb.Append("INTEGER PRIMARY KEY AUTOINCREMENT").ToString();
				sb.Append(Type);
				if (PrimaryKey)
					sb.Append(" PRIMARY KEY");
				if (NotNull)
					sb.Append(" NOT NULL");
				if (!string.IsNullOrEmpty(Default))
					sb.Append(" DEFAULT ").Append(Default);
				return sb.ToString();
			}
		}

		private static List<ColumnDef> ReadColumns(SqliteConnection Conn, SqliteTransaction Tx, string Table)
		{
			List<ColumnDef> cols = new List<ColumnDef>();
			string create = null;
			DataTable master = Query(Conn, Tx, "SELECT sql FROM sqlite_master WHERE type='table' AND name=" + Literal(Table));
			if (master.Rows.Count > 0)
				create = master.Rows[0][0] as string;
			foreach (DataRow r in Query(Conn, Tx, "PRAGMA table_info([" + Table + "])").Rows)
			{
				ColumnDef c = new ColumnDef();
				c.Name = (string)r["name"];
				c.Type = r["type"] as string ?? string.Empty;
				c.NotNull = Convert.ToInt64(r["notnull"], CultureInfo.InvariantCulture) != 0;
				c.Default = r["dflt_value"] as string;
				c.PrimaryKey = Convert.ToInt64(r["pk"], CultureInfo.InvariantCulture) != 0;
				c.Identity = c.PrimaryKey && create != null && Regex.IsMatch(create, @"\[" + Regex.Escape(c.Name) + @"\]\s+INTEGER\s+PRIMARY\s+KEY\s+AUTOINCREMENT", RegexOptions.IgnoreCase);
				cols.Add(c);
			}
			return cols;
		}

		/// <summary>
		/// Creates the table anew with the given columns, keeping the data of the columns that stay
		/// and its indexes and cascades.
		/// </summary>
		private static void Rebuild(SqliteConnection Conn, SqliteTransaction Tx, string Table, List<ColumnDef> Columns, List<ColumnDef> OldColumns)
		{
			List<string> indexes = new List<string>();
			foreach (DataRow r in Query(Conn, Tx, "SELECT sql FROM sqlite_master WHERE type IN ('index', 'trigger') AND tbl_name=" + Literal(Table) + " AND sql IS NOT NULL").Rows)
				indexes.Add((string)r[0]);
			string tmp = "__jet_new_" + Table;
			StringBuilder create = new StringBuilder("CREATE TABLE [").Append(tmp).Append("] (");
			for (int i = 0; i < Columns.Count; i++)
			{
				if (i > 0)
					create.Append(", ");
				create.Append(Columns[i].ToSql());
			}
			create.Append(')');
			Exec(Conn, Tx, create.ToString());
			StringBuilder common = new StringBuilder();
			foreach (ColumnDef c in Columns)
			{
				if (OldColumns.Exists(o => string.Equals(o.Name, c.Name, StringComparison.OrdinalIgnoreCase)))
				{
					if (common.Length > 0)
						common.Append(", ");
					common.Append('[').Append(c.Name).Append(']');
				}
			}
			if (common.Length > 0)
				Exec(Conn, Tx, "INSERT INTO [" + tmp + "] (" + common + ") SELECT " + common + " FROM [" + Table + "]");
			Exec(Conn, Tx, "DROP TABLE [" + Table + "]");
			// the cascade triggers of other tables name the dropped one: the rename must not check them
			Exec(Conn, Tx, "PRAGMA legacy_alter_table = ON");
			Exec(Conn, Tx, "ALTER TABLE [" + tmp + "] RENAME TO [" + Table + "]");
			foreach (string ix in indexes)
			{
				try
				{
					Exec(Conn, Tx, ix);
				}
				catch (SqliteException)
				{
					// An index or cascade on a dropped column goes with it, as in Jet.
				}
			}
		}

		private static string Literal(string Text)
		{
			return "'" + Text.Replace("'", "''") + "'";
		}

		private static string Unbracket(string Name)
		{
			Name = Name.Trim();
			if (Name.Length > 1 && Name[0] == '[' && Name[Name.Length - 1] == ']')
				return Name.Substring(1, Name.Length - 2);
			return Name;
		}

		private const string Ident = @"(?:\[[^\]]+\]|[A-Za-z_][\w]*)";

		private static readonly Regex ColumnDefinition = new Regex(
			@"^\s*(?<name>" + Ident + @")\s+(?<type>\w+(?:\s*\([^)]*\))?)(?<rest>.*)$", RegexOptions.IgnoreCase | RegexOptions.Singleline);

		private static ColumnDef ParseColumn(string Definition)
		{
			Match m = ColumnDefinition.Match(Definition);
			if (!m.Success)
				throw new JetException("Spaltendefinition nicht lesbar: " + Definition);
			ColumnDef c = new ColumnDef();
			c.Name = Unbracket(m.Groups["name"].Value);
			c.Type = NormalizeType(m.Groups["type"].Value.Trim());
			string rest = m.Groups["rest"].Value;
			Match d = Regex.Match(rest, @"\bDEFAULT\s+(?<d>'(?:[^']|'')*'|\([^)]*\)|[^\s]+)", RegexOptions.IgnoreCase);
			if (d.Success)
				c.Default = TranslateDefault(d.Groups["d"].Value);
			string upperType = c.Type.ToUpperInvariant();
			c.Identity = Regex.IsMatch(rest, @"\bIDENTITY\b|\bAUTOINCREMENT\b", RegexOptions.IgnoreCase) || upperType == "COUNTER" || upperType == "AUTOINCREMENT";
			c.PrimaryKey = Regex.IsMatch(rest, @"\bPRIMARY\s+KEY\b", RegexOptions.IgnoreCase);
			// SQLite lets a column declared PRIMARY KEY without INTEGER hold Null. Clearing NOT
			// NULL here therefore lets a Null key be stored, where Jet refuses Null in a primary
			// key field.
			c.NotNull = Regex.IsMatch(rest, @"\bNOT\s+NULL\b", RegexOptions.IgnoreCase) && !c.PrimaryKey;
			return c;
		}

		/// <summary>
		/// The Jet/SQL Server type names of the structure check as type names SQLite takes and
		/// the Mono SQLite provider reads back as the matching .NET type.
		/// </summary>
		private static string NormalizeType(string Type)
		{
			string t = Regex.Replace(Type, @"\s+", " ");
			string baseName = Regex.Replace(t, @"\s*\(.*$", string.Empty).ToUpperInvariant();
			bool max = Regex.IsMatch(t, @"\(\s*MAX\s*\)", RegexOptions.IgnoreCase);
			switch (baseName)
			{
				case "SMALLDATETIME": return "datetime";
				case "SMALLMONEY": return "money";
				case "YESNO": return "bit";
				case "LONG": return "int";
				case "SHORT": return "smallint";
				case "BYTE": return "tinyint";
				case "NVARCHAR":
				case "VARCHAR":
				case "NCHAR":
				case "CHAR":
					return max ? "ntext" : t;
				case "VARBINARY":
				case "BINARY":
					return max ? "image" : t;
				default:
					return t;
			}
		}

		private static string TranslateDefault(string Default)
		{
			string d = Default.Trim();
			if (string.Equals(d, "True", StringComparison.OrdinalIgnoreCase) || string.Equals(d, "Yes", StringComparison.OrdinalIgnoreCase))
				return "1";
			if (string.Equals(d, "False", StringComparison.OrdinalIgnoreCase) || string.Equals(d, "No", StringComparison.OrdinalIgnoreCase))
				return "0";
			if (Regex.IsMatch(d, @"^\(?\s*(Now|Date)\s*\(\s*\)\s*\)?$", RegexOptions.IgnoreCase) || string.Equals(d, "CURRENT_TIMESTAMP", StringComparison.OrdinalIgnoreCase))
				return "(strftime('%Y-%m-%d %H:%M:%S','now','localtime'))";
			return d;
		}

		#endregion

		#region DDL

		private static readonly Regex CreateEmptyTable = new Regex(@"^\s*CREATE\s+TABLE\s+(?<t>" + Ident + @")\s*;?\s*$", RegexOptions.IgnoreCase);
		private static readonly Regex CreateTableWithColumns = new Regex(@"^\s*CREATE\s+TABLE\s+(?<t>" + Ident + @")\s*\((?<cols>.*)\)\s*;?\s*$", RegexOptions.IgnoreCase | RegexOptions.Singleline);
		private static readonly Regex AddColumn = new Regex(@"^\s*ALTER\s+TABLE\s+(?<t>" + Ident + @")\s+ADD\s+(?:COLUMN\s+)?(?<def>(?!CONSTRAINT\b).*?)\s*;?\s*$", RegexOptions.IgnoreCase | RegexOptions.Singleline);
		private static readonly Regex AlterColumn = new Regex(@"^\s*ALTER\s+TABLE\s+(?<t>" + Ident + @")\s+ALTER\s+COLUMN\s+(?<def>.*?)\s*;?\s*$", RegexOptions.IgnoreCase | RegexOptions.Singleline);
		private static readonly Regex DropColumn = new Regex(@"^\s*ALTER\s+TABLE\s+(?<t>" + Ident + @")\s+DROP\s+COLUMN\s+(?<c>" + Ident + @")\s*;?\s*$", RegexOptions.IgnoreCase);
		private static readonly Regex AddForeignKey = new Regex(@"^\s*ALTER\s+TABLE\s+(?<t>" + Ident + @")\s+ADD\s+CONSTRAINT\s+(?<n>" + Ident + @")\s+FOREIGN\s+KEY\s*\(\s*(?<c>" + Ident + @")\s*\)\s*REFERENCES\s+(?<mt>" + Ident + @")\s*\(\s*(?<mc>" + Ident + @")\s*\)(?<rules>.*?)\s*;?\s*$", RegexOptions.IgnoreCase | RegexOptions.Singleline);
		private static readonly Regex AddPrimaryKey = new Regex(@"^\s*ALTER\s+TABLE\s+(?<t>" + Ident + @")\s+ADD\s+CONSTRAINT\s+(?<n>" + Ident + @")\s+PRIMARY\s+KEY\s*\(\s*(?<c>" + Ident + @")\s*\)\s*;?\s*$", RegexOptions.IgnoreCase);
		private static readonly Regex DropConstraint = new Regex(@"^\s*ALTER\s+TABLE\s+(?<t>" + Ident + @")\s+DROP\s+CONSTRAINT\s+(?<n>" + Ident + @")\s*;?\s*$", RegexOptions.IgnoreCase);
		private static readonly Regex CreateIndex = new Regex(@"^\s*CREATE\s+(?<u>UNIQUE\s+)?INDEX\s+(?<n>" + Ident + @")\s+ON\s+(?<t>" + Ident + @")\s*\((?<cols>[^)]*)\)(?<rest>.*?)\s*;?\s*$", RegexOptions.IgnoreCase | RegexOptions.Singleline);
		private static readonly Regex DropIndex = new Regex(@"^\s*DROP\s+INDEX\s+(?<n>" + Ident + @")\s+ON\s+(?<t>" + Ident + @")\s*;?\s*$", RegexOptions.IgnoreCase);
		private static readonly Regex CreateView = new Regex(@"^\s*CREATE\s+VIEW\s+(?<n>" + Ident + @")\s+AS\s+(?<sel>.*?)\s*;?\s*$", RegexOptions.IgnoreCase | RegexOptions.Singleline);
		private static readonly Regex DropTableOrView = new Regex(@"^\s*DROP\s+(?<k>TABLE|VIEW)\s+(?<n>" + Ident + @")\s*;?\s*$", RegexOptions.IgnoreCase);

		private static Statement Act(Action<SqliteConnection, SqliteTransaction> Action)
		{
			return new Statement { Action = Action };
		}

		/// <summary>
		/// The statements for a DDL command; null when the command is no DDL.
		/// </summary>
		private static List<Statement> TranslateDdl(string Sql)
		{
			Match m;
			if ((m = CreateEmptyTable.Match(Sql)).Success)
			{
				string t = Unbracket(m.Groups["t"].Value);
				return One(new Statement { Sql = "CREATE TABLE [" + t + "] ([" + PlaceholderColumn + "] INTEGER)" });
			}
			if ((m = CreateTableWithColumns.Match(Sql)).Success)
			{
				string t = Unbracket(m.Groups["t"].Value);
				StringBuilder sb = new StringBuilder("CREATE TABLE [").Append(t).Append("] (");
				bool first = true;
				foreach (string def in SplitTopLevel(m.Groups["cols"].Value))
				{
					// Table-level CONSTRAINT clauses of a CREATE TABLE are skipped, so a primary
					// key, unique or foreign key constraint written that way is not created,
					// unlike Jet, which applies it.
					if (Regex.IsMatch(def, @"^\s*CONSTRAINT\b", RegexOptions.IgnoreCase))
						continue;
					if (!first)
						sb.Append(", ");
					first = false;
					sb.Append(ParseColumn(def).ToSql());
				}
				sb.Append(')');
				return One(new Statement { Sql = sb.ToString() });
			}
			if ((m = AddPrimaryKey.Match(Sql)).Success)
			{
				string t = Unbracket(m.Groups["t"].Value);
				string c = Unbracket(m.Groups["c"].Value);
				return One(Act((conn, tx) =>
				{
					List<ColumnDef> old = ReadColumns(conn, tx, t);
					List<ColumnDef> cols = new List<ColumnDef>(old);
					foreach (ColumnDef col in cols)
						if (string.Equals(col.Name, c, StringComparison.OrdinalIgnoreCase))
							col.PrimaryKey = true;
					Rebuild(conn, tx, t, cols, old);
				}));
			}
			// The relation is only written to the catalog table, plus triggers for cascades.
			// Nothing checks it: an insert with no matching master row, or a delete or key change
			// of a master row under NO ACTION, goes through here where Jet enforces referential
			// integrity and fails.
			if ((m = AddForeignKey.Match(Sql)).Success)
			{
				string t = Unbracket(m.Groups["t"].Value), n = Unbracket(m.Groups["n"].Value), c = Unbracket(m.Groups["c"].Value);
				string mt = Unbracket(m.Groups["mt"].Value), mc = Unbracket(m.Groups["mc"].Value);
				string rules = m.Groups["rules"].Value;
				string del = Regex.IsMatch(rules, @"ON\s+DELETE\s+CASCADE", RegexOptions.IgnoreCase) ? "CASCADE" : Regex.IsMatch(rules, @"ON\s+DELETE\s+SET\s+NULL", RegexOptions.IgnoreCase) ? "SET NULL" : "NO ACTION";
				string upd = Regex.IsMatch(rules, @"ON\s+UPDATE\s+CASCADE", RegexOptions.IgnoreCase) ? "CASCADE" : Regex.IsMatch(rules, @"ON\s+UPDATE\s+SET\s+NULL", RegexOptions.IgnoreCase) ? "SET NULL" : "NO ACTION";
				List<Statement> list = One(new Statement
				{
					Sql = "INSERT INTO [" + ForeignKeyTable + "] (FK_NAME, PK_TABLE_NAME, PK_COLUMN_NAME, FK_TABLE_NAME, FK_COLUMN_NAME, UPDATE_RULE, DELETE_RULE) VALUES ("
						+ Literal(n) + ", " + Literal(mt) + ", " + Literal(mc) + ", " + Literal(t) + ", " + Literal(c) + ", " + Literal(upd) + ", " + Literal(del) + ")"
				});
				// Jet carries out the cascades of a relation: here triggers on the master table do
				if (del == "CASCADE")
					list.Add(new Statement { Sql = "CREATE TRIGGER IF NOT EXISTS [" + ForeignKeyTable + "_" + n + "_d] AFTER DELETE ON [" + mt + "] BEGIN DELETE FROM [" + t + "] WHERE [" + c + "] = OLD.[" + mc + "]; END" });
				if (upd == "CASCADE")
					list.Add(new Statement { Sql = "CREATE TRIGGER IF NOT EXISTS [" + ForeignKeyTable + "_" + n + "_u] AFTER UPDATE OF [" + mc + "] ON [" + mt + "] BEGIN UPDATE [" + t + "] SET [" + c + "] = NEW.[" + mc + "] WHERE [" + c + "] = OLD.[" + mc + "]; END" });
				return list;
			}
			if ((m = DropConstraint.Match(Sql)).Success)
			{
				string t = Unbracket(m.Groups["t"].Value), n = Unbracket(m.Groups["n"].Value);
				List<Statement> list = One(new Statement { Sql = "DELETE FROM [" + ForeignKeyTable + "] WHERE FK_TABLE_NAME = " + Literal(t) + " AND FK_NAME = " + Literal(n) });
				list.Add(new Statement { Sql = "DROP TRIGGER IF EXISTS [" + ForeignKeyTable + "_" + n + "_d]" });
				list.Add(new Statement { Sql = "DROP TRIGGER IF EXISTS [" + ForeignKeyTable + "_" + n + "_u]" });
				return list;
			}
			if ((m = AlterColumn.Match(Sql)).Success)
			{
				string t = Unbracket(m.Groups["t"].Value);
				ColumnDef changed = ParseColumn(m.Groups["def"].Value);
				return One(Act((conn, tx) =>
				{
					List<ColumnDef> old = ReadColumns(conn, tx, t);
					List<ColumnDef> cols = new List<ColumnDef>();
					foreach (ColumnDef col in old)
					{
						if (string.Equals(col.Name, changed.Name, StringComparison.OrdinalIgnoreCase))
						{
							changed.PrimaryKey |= col.PrimaryKey;
							changed.Identity |= col.Identity;
							cols.Add(changed);
						}
						else
							cols.Add(col);
					}
					Rebuild(conn, tx, t, cols, old);
				}));
			}
			if ((m = DropColumn.Match(Sql)).Success)
			{
				string t = Unbracket(m.Groups["t"].Value), c = Unbracket(m.Groups["c"].Value);
				return One(Act((conn, tx) =>
				{
					List<ColumnDef> old = ReadColumns(conn, tx, t);
					List<ColumnDef> cols = old.FindAll(col => !string.Equals(col.Name, c, StringComparison.OrdinalIgnoreCase));
					if (cols.Count == 0)
						cols.Add(new ColumnDef { Name = PlaceholderColumn, Type = "INTEGER" });
					Rebuild(conn, tx, t, cols, old);
				}));
			}
			if ((m = AddColumn.Match(Sql)).Success)
			{
				string t = Unbracket(m.Groups["t"].Value);
				ColumnDef added = ParseColumn(m.Groups["def"].Value);
				return One(Act((conn, tx) =>
				{
					List<ColumnDef> old = ReadColumns(conn, tx, t);
					bool placeholder = old.Exists(col => col.Name == PlaceholderColumn);
					if (!placeholder && !added.PrimaryKey && !added.Identity && !added.NotNull)
					{
						Exec(conn, tx, "ALTER TABLE [" + t + "] ADD COLUMN " + added.ToSql());
						return;
					}
					List<ColumnDef> cols = old.FindAll(col => col.Name != PlaceholderColumn);
					cols.Add(added);
					Rebuild(conn, tx, t, cols, old);
				}));
			}
			if ((m = CreateIndex.Match(Sql)).Success)
			{
				string t = Unbracket(m.Groups["t"].Value), n = Unbracket(m.Groups["n"].Value);
				StringBuilder cols = new StringBuilder();
				foreach (string c in m.Groups["cols"].Value.Split(','))
				{
					if (cols.Length > 0)
						cols.Append(", ");
					string col = c.Trim();
					Match dir = Regex.Match(col, @"^(?<c>.*?)\s+(?<d>ASC|DESC)$", RegexOptions.IgnoreCase);
					if (dir.Success)
						cols.Append('[').Append(Unbracket(dir.Groups["c"].Value)).Append("] ").Append(dir.Groups["d"].Value);
					else
						cols.Append('[').Append(Unbracket(col)).Append(']');
				}
				return One(new Statement
				{
					Sql = "CREATE " + (m.Groups["u"].Success ? "UNIQUE " : string.Empty) + "INDEX [" + t + "$" + n + "] ON [" + t + "] (" + cols + ")"
				});
			}
			if ((m = DropIndex.Match(Sql)).Success)
			{
				string t = Unbracket(m.Groups["t"].Value), n = Unbracket(m.Groups["n"].Value);
				return One(new Statement { Sql = "DROP INDEX IF EXISTS [" + t + "$" + n + "]" });
			}
			if ((m = CreateView.Match(Sql)).Success)
			{
				string n = Unbracket(m.Groups["n"].Value);
				return One(new Statement { Sql = "CREATE VIEW [" + n + "] AS " + TranslateDml(m.Groups["sel"].Value) });
			}
			if ((m = DropTableOrView.Match(Sql)).Success)
			{
				string n = Unbracket(m.Groups["n"].Value);
				bool table = string.Equals(m.Groups["k"].Value, "TABLE", StringComparison.OrdinalIgnoreCase);
				List<Statement> list = One(new Statement { Sql = "DROP " + m.Groups["k"].Value.ToUpperInvariant() + " [" + n + "]" });
				if (table)
				{
					// the cascades into the dropped table go with it
					list.Add(Act((conn, tx) =>
					{
						foreach (DataRow r in Query(conn, tx, "SELECT FK_NAME FROM [" + ForeignKeyTable + "] WHERE FK_TABLE_NAME = " + Literal(n)).Rows)
							foreach (string end in new[] { "_d]", "_u]" })
								Exec(conn, tx, "DROP TRIGGER IF EXISTS [" + ForeignKeyTable + "_" + r[0] + end);
					}));
					list.Add(new Statement { Sql = "DELETE FROM [" + ForeignKeyTable + "] WHERE FK_TABLE_NAME = " + Literal(n) + " OR PK_TABLE_NAME = " + Literal(n) });
				}
				return list;
			}
			return null;
		}

		private static List<Statement> One(Statement s)
		{
			return new List<Statement> { s };
		}

		#endregion

		#region DML

		/// <summary>
		/// Splits at commas outside brackets, parentheses and quotes.
		/// </summary>
		internal static List<string> SplitTopLevel(string Text)
		{
			List<string> parts = new List<string>();
			int depth = 0, start = 0;
			bool bracket = false, quote = false;
			for (int i = 0; i < Text.Length; i++)
			{
				char c = Text[i];
				if (quote) { if (c == '\'') quote = false; continue; }
				if (bracket) { if (c == ']') bracket = false; continue; }
				if (c == '\'') quote = true;
				else if (c == '[') bracket = true;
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

		/// <summary>
		/// Translates one Jet statement (DDL or DML) into SQLite statements and binds the parameters:
		/// named ones by name, '?' placeholders in order to the unnamed ones.
		/// </summary>
		internal static List<Statement> Translate(SqliteConnection Conn, string Sql, DbParameterCollection Parameters)
		{
			string text = Sql.Trim();
			while (text.EndsWith(";"))
				text = text.Substring(0, text.Length - 1).TrimEnd();
			List<Statement> ddl = TranslateDdl(text);
			if (ddl != null)
				return ddl;
			// A table of another database file, [<path>].[T], is read through that file attached.
			List<Statement> result = new List<Statement>();
			text = OtherFile.Replace(text, f =>
			{
				string file = System.IO.Path.DirectorySeparatorChar == '/' ? f.Groups["f"].Value.Replace('\\', '/') : f.Groups["f"].Value;
				string alias = "jetdb" + ((uint)file.ToLowerInvariant().GetHashCode()).ToString(CultureInfo.InvariantCulture);
				result.Add(new Statement { Action = (c, t) => Attach(c, file, alias) });
				return "[" + alias + "].";
			});
			Statement s = new Statement();
			int positional = 0;
			List<DbParameter> unnamed = new List<DbParameter>();
			foreach (DbParameter p in Parameters)
				if (string.IsNullOrEmpty(p.ParameterName) || p.ParameterName == "?")
					unnamed.Add(p);
			string translated = TranslateDml(text, Conn);
			StringBuilder sb = new StringBuilder();
			bool quote = false, bracket = false;
			for (int i = 0; i < translated.Length; i++)
			{
				char c = translated[i];
				if (quote) { if (c == '\'') quote = false; sb.Append(c); continue; }
				if (bracket) { if (c == ']') bracket = false; sb.Append(c); continue; }
				if (c == '\'') quote = true;
				else if (c == '[') bracket = true;
				// As in Jet, a parameter name no given parameter carries (@param0) is a placeholder too.
				Match placeholder = c == '@' ? ParameterName.Match(translated, i) : null;
				if (c == '?' || (placeholder != null && placeholder.Success && !IsNamed(Parameters, unnamed, placeholder.Value)))
				{
					string name = "@__p" + positional.ToString(CultureInfo.InvariantCulture);
					// A placeholder with no unnamed parameter left for it is bound to Null here,
					// whereas Jet fails with its error that no value is given for a required
					// parameter.
					object value = positional < unnamed.Count ? unnamed[positional].Value : DBNull.Value;
					s.Parameters.Add(MakeParameter(name, value));
					positional++;
					sb.Append(name);
					if (c == '@')
						i += placeholder.Length - 1;
					continue;
				}
				sb.Append(c);
			}
			foreach (DbParameter p in Parameters)
			{
				if (unnamed.Contains(p))
					continue;
				string name = p.ParameterName.StartsWith("@") || p.ParameterName.StartsWith(":") ? p.ParameterName : "@" + p.ParameterName;
				s.Parameters.Add(MakeParameter(name, p.Value));
			}
			s.Sql = Typed(Conn, NullBitsAsNo(Conn, sb.ToString()));
			result.Add(s);
			return result;
		}

		private static readonly Regex SelectList = new Regex(@"^\s*SELECT\s+(?<list>.+?)\s+FROM\s", RegexOptions.IgnoreCase | RegexOptions.Singleline);
		private static readonly Regex Aggregate = new Regex(@"^\s*(?:Sum|Min|Max)\s*\(\s*\[?(?<t>\w+)\]?\.\[?(?<c>\w+)\]?\s*\)\s+AS\s", RegexOptions.IgnoreCase);
		private static readonly Regex TextChoice = new Regex(@"^\s*IIf\s*\(.*,\s*'[^']*'\s*,\s*'[^']*'\s*\)\s+AS\s", RegexOptions.IgnoreCase | RegexOptions.Singleline);

		/// <summary>
		/// Jet types a computed field by its expression, SQLite by the value of a row, so an empty result left a sum,
		/// minimum or maximum of a number or date field and an IIf between texts untyped (and a date's minimum came as
		/// text): the provider's TYPES statement gives them the field's type and text.
		/// </summary>
		private static string Typed(SqliteConnection Conn, string Sql)
		{
			Match m = SelectList.Match(Sql);
			if (!m.Success || Conn == null)
				return Sql;
			List<string> types = new List<string>();
			bool any = false;
			foreach (string item in SplitTopLevel(m.Groups["list"].Value))
			{
				Match a = Aggregate.Match(item);
				ColumnDef c = a.Success ? ReadColumns(Conn, null, a.Groups["t"].Value).Find(x => string.Equals(x.Name, a.Groups["c"].Value, StringComparison.OrdinalIgnoreCase)) : null;
				string type = c != null && Regex.IsMatch(c.Type, @"^(double|float|real|datetime)$", RegexOptions.IgnoreCase) ? c.Type : TextChoice.IsMatch(item) ? "text" : null;
				types.Add(type == null ? string.Empty : "[" + type + "]");
				any |= type != null;
			}
			return any ? "TYPES " + string.Join(", ", types.ToArray()) + "; " + Sql : Sql;
		}

		private static readonly Regex InsertValues = new Regex(@"^\s*INSERT\s+INTO\s+(?<t>" + Ident + @")\s*\((?<c>[^)]*)\)\s*VALUES\s*\((?<v>.*)\)\s*$", RegexOptions.IgnoreCase | RegexOptions.Singleline);

		/// <summary>
		/// Jet's Yes/No fields hold no Null: an insert giving Null (an unset DataRow column) stores No.
		/// </summary>
		private static string NullBitsAsNo(SqliteConnection Conn, string Sql)
		{
			Match m = InsertValues.Match(Sql);
			if (!m.Success || Conn == null)
				return Sql;
			HashSet<string> bits = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
			foreach (DataRow r in Query(Conn, null, "PRAGMA table_info([" + Unbracket(m.Groups["t"].Value) + "])").Rows)
				if (string.Equals(r["type"] as string, "bit", StringComparison.OrdinalIgnoreCase))
					bits.Add((string)r["name"]);
			List<string> columns = SplitTopLevel(m.Groups["c"].Value), values = SplitTopLevel(m.Groups["v"].Value);
			if (bits.Count == 0 || columns.Count != values.Count)
				return Sql;
			for (int i = 0; i < values.Count; i++)
				values[i] = bits.Contains(Unbracket(columns[i].Trim())) ? "IFNULL(" + values[i].Trim() + ", 0)" : values[i].Trim();
			return Sql.Substring(0, m.Groups["v"].Index) + string.Join(", ", values.ToArray()) + Sql.Substring(m.Groups["v"].Index + m.Groups["v"].Length);
		}

		private static readonly Regex ParameterName = new Regex(@"\G@\w+");

		private static bool IsNamed(DbParameterCollection Parameters, List<DbParameter> Unnamed, string Name)
		{
			foreach (DbParameter p in Parameters)
				if (!Unnamed.Contains(p) && string.Equals("@" + p.ParameterName.TrimStart('@', ':'), Name, StringComparison.OrdinalIgnoreCase))
					return true;
			return false;
		}

		private static readonly Regex OtherFile = new Regex(@"\[(?<f>[^\]]*[\\/][^\]]*\.(?:lw|mdb))\]\.", RegexOptions.IgnoreCase);

		private static void Attach(SqliteConnection Conn, string File, string Alias)
		{
			foreach (DataRow r in Query(Conn, null, "PRAGMA database_list").Rows)
				if (string.Equals(Convert.ToString(r["name"], CultureInfo.InvariantCulture), Alias, StringComparison.OrdinalIgnoreCase))
					return;
			Exec(Conn, null, "ATTACH DATABASE " + Literal(File) + " AS [" + Alias + "]");
		}

		private static SqliteParameter MakeParameter(string Name, object Value)
		{
			// True is bound as 1, while Jet's True is -1, so a comparison with -1 finds nothing
			// here. A decimal is bound as a double, which can lose digits that Jet's Currency and
			// Decimal fields keep exactly.
			if (Value == null)
				Value = DBNull.Value;
			else if (Value is bool)
				Value = (bool)Value ? 1 : 0;
			else if (Value is DateTime)
				Value = ((DateTime)Value).ToString("yyyy'-'MM'-'dd HH':'mm':'ss", CultureInfo.InvariantCulture);
			else if (Value is decimal)
				Value = (double)(decimal)Value;
			else if (Value is Enum)
				Value = Convert.ToInt64(Value, CultureInfo.InvariantCulture);
			return new SqliteParameter(Name, Value);
		}

		private static readonly Regex DateLiteral = new Regex(@"#(?<d>[^#\r\n]+)#");
		private static readonly Regex UpdateJoin = new Regex(@"^\s*UPDATE\s+(?<from>.+?)\s+SET\s+(?<set>.+?)(?:\s+WHERE\s+(?<where>.*))?$", RegexOptions.IgnoreCase | RegexOptions.Singleline);
		private static readonly Regex DeleteFields = new Regex(@"^\s*DELETE\s+(?:DISTINCTROW\s+)?(?<fields>(?!FROM\s).+?)\s+FROM\s+(?<from>.+?)(?:\s+WHERE\s+(?<where>.*))?$", RegexOptions.IgnoreCase | RegexOptions.Singleline);
		private static readonly Regex SelectInto = new Regex(@"^\s*SELECT\s+(?<list>.+?)\s+INTO\s+(?<t>" + Ident + @")\s+(?<rest>FROM\s.*)$", RegexOptions.IgnoreCase | RegexOptions.Singleline);
		private static readonly Regex FirstTable = new Regex(@"^[\s(]*(?<t>" + Ident + @")(?:\s+(?:AS\s+)?(?<a>(?!INNER\b|LEFT\b|RIGHT\b|ON\b)" + Ident + "))?", RegexOptions.IgnoreCase);

		/// <summary>
		/// Translates a Jet DML statement into SQLite.
		/// </summary>
		internal static string TranslateDml(string Sql, SqliteConnection Conn = null)
		{
			string s = Tokens(Sql);
			Match m;
			if ((m = SelectInto.Match(s)).Success)
				return "CREATE TABLE [" + Unbracket(m.Groups["t"].Value) + "] AS SELECT " + m.Groups["list"].Value + " " + Top(m.Groups["rest"].Value);
			if ((m = DeleteFields.Match(s)).Success)
			{
				string from = m.Groups["from"].Value;
				string where = m.Groups["where"].Success ? m.Groups["where"].Value : null;
				Match t = FirstTable.Match(from);
				string table = Unbracket(t.Groups["t"].Value);
				if (Regex.IsMatch(from, @"\bJOIN\b", RegexOptions.IgnoreCase))
					return "DELETE FROM [" + table + "] WHERE rowid IN (SELECT [" + table + "].rowid FROM " + from + (where == null ? string.Empty : " WHERE " + where) + ")";
				return "DELETE FROM [" + table + "]" + (where == null ? string.Empty : " WHERE " + Top(where));
			}
			if ((m = UpdateJoin.Match(s)).Success)
			{
				string from = m.Groups["from"].Value;
				string where = m.Groups["where"].Success ? m.Groups["where"].Value : null;
				Match t = FirstTable.Match(from);
				string table = Unbracket(t.Groups["t"].Value);
				string alias = t.Groups["a"].Success ? Unbracket(t.Groups["a"].Value) : table;
				StringBuilder set = new StringBuilder();
				StringBuilder values = new StringBuilder();
				string target = null;
				foreach (string a in SplitTopLevel(m.Groups["set"].Value))
				{
					int eq = a.IndexOf('=');
					string column = a.Substring(0, eq).Trim();
					int dot = LastTopLevelDot(column);
					if (dot >= 0)
					{
						if (target == null)
							target = Unbracket(column.Substring(0, dot));
						column = column.Substring(dot + 1);
					}
					if (set.Length > 0)
						set.Append(", ");
					string value = a.Substring(eq + 1).Trim();
					set.Append('[').Append(Unbracket(column)).Append("] = ").Append(value);
					values.Append(' ').Append(value);
				}
				if (!Regex.IsMatch(from, @"\bJOIN\b", RegexOptions.IgnoreCase))
					return "UPDATE [" + table + "] SET " + Top(set.ToString()) + (where == null ? string.Empty : " WHERE " + Top(where));
				// Jet updates a table of a join: UPDATE a INNER JOIN b ON ... SET a.x = ... WHERE ....
				// The updated table is the one the SET columns name.
				if (target == null || string.Equals(target, alias, StringComparison.OrdinalIgnoreCase))
					target = table;
				string key = "rowid";
				if (Conn != null)
				{
					ColumnDef pk = ReadColumns(Conn, null, target).Find(col => col.PrimaryKey);
					if (pk != null)
						key = "[" + pk.Name + "]";
				}
				bool valuesUseOthers = Regex.IsMatch(values.ToString(), @"(?:\[(?!" + Regex.Escape(target) + @"\])[^\]]+\]|(?<![\w\]\.])(?!" + Regex.Escape(target) + @"\b)[A-Za-z_]\w*)\s*\.", RegexOptions.IgnoreCase);
				if (!valuesUseOthers)
				{
					// The rows to update are the target rows of the join; the join is read in a
					// sub-select of its own, so its column names stay as Jet resolves them.
					return "UPDATE [" + target + "] SET " + Top(set.ToString()) + " WHERE [" + target + "]." + key + " IN (SELECT [" + target + "]." + key
						+ " FROM " + from + (where == null ? string.Empty : " WHERE " + where) + ")";
				}
				// The values come from joined tables: the join is read in the FROM clause, where the
				// target table has an alias of its own, and the updated row is tied to its copy by key.
				string jt = "__jt";
				string joined = Regex.Replace(from, @"(?<![\w\]])(\[" + Regex.Escape(target) + @"\]|" + Regex.Escape(target) + @")(?=\s*\.)", jt, RegexOptions.IgnoreCase);
				joined = Regex.Replace(joined, @"(?<![\w\].])(\[" + Regex.Escape(target) + @"\]|" + Regex.Escape(target) + @")(?![\w.])", "[" + target + "] AS " + jt, RegexOptions.IgnoreCase);
				return "UPDATE [" + target + "] SET " + Top(set.ToString()) + " FROM " + joined + " WHERE [" + target + "]." + key + " = " + jt + "." + key
					+ (where == null ? string.Empty : " AND (" + Top(where) + ")");
			}
			return Top(s);
		}

		private static int LastTopLevelDot(string Name)
		{
			bool bracket = false;
			int last = -1;
			for (int i = 0; i < Name.Length; i++)
			{
				if (Name[i] == '[') bracket = true;
				else if (Name[i] == ']') bracket = false;
				else if (Name[i] == '.' && !bracket) last = i;
			}
			return last;
		}

		/// <summary>
		/// The token-level translation outside strings and brackets: #dates#, True/False, &amp;,
		/// @@IDENTITY, CURRENT_TIMESTAMP, DISTINCTROW and the function IsNull.
		/// </summary>
		private static string Tokens(string Sql)
		{
			StringBuilder sb = new StringBuilder();
			int i = 0;
			while (i < Sql.Length)
			{
				char c = Sql[i];
				if (c == '\'')
				{
					int end = i + 1;
					while (end < Sql.Length)
					{
						if (Sql[end] == '\'')
						{
							if (end + 1 < Sql.Length && Sql[end + 1] == '\'') { end += 2; continue; }
							break;
						}
						end++;
					}
					sb.Append(Sql, i, Math.Min(end + 1, Sql.Length) - i);
					i = end + 1;
					continue;
				}
				if (c == '"')
				{
					int end = Sql.IndexOf('"', i + 1);
					if (end < 0) end = Sql.Length - 1;
					sb.Append('\'').Append(Sql.Substring(i + 1, end - i - 1).Replace("'", "''")).Append('\'');
					i = end + 1;
					continue;
				}
				if (c == '[')
				{
					int end = Sql.IndexOf(']', i + 1);
					if (end < 0) end = Sql.Length - 1;
					sb.Append(Sql, i, end - i + 1);
					i = end + 1;
					continue;
				}
				if (c == '#')
				{
					Match d = DateLiteral.Match(Sql, i);
					DateTime date;
					// A #...# that InvariantCulture cannot parse as a date is copied as written,
					// character by character, instead of being rejected as a date syntax error the
					// way Jet does.
					if (d.Success && d.Index == i && DateTime.TryParse(d.Groups["d"].Value, CultureInfo.InvariantCulture, DateTimeStyles.None, out date))
					{
						sb.Append('\'').Append(date.ToString("yyyy'-'MM'-'dd HH':'mm':'ss", CultureInfo.InvariantCulture)).Append('\'');
						i += d.Length;
						continue;
					}
				}
				// SQLite's || gives Null when either side is Null, while Jet's & treats Null as an
				// empty string. So 'x' & Null is 'x' in Jet but Null here.
				if (c == '&')
				{
					sb.Append("||");
					i++;
					continue;
				}
				if (c == '@' && string.Compare(Sql, i, "@@IDENTITY", 0, 10, StringComparison.OrdinalIgnoreCase) == 0)
				{
					sb.Append("last_insert_rowid()");
					i += 10;
					continue;
				}
				if (char.IsLetter(c) || c == '_')
				{
					int end = i;
					while (end < Sql.Length && (char.IsLetterOrDigit(Sql[end]) || Sql[end] == '_'))
						end++;
					string word = Sql.Substring(i, end - i);
					bool qualified = (i > 0 && Sql[i - 1] == '.') || (end < Sql.Length && Sql[end] == '.');
					bool isParam = i > 0 && (Sql[i - 1] == '@' || Sql[i - 1] == ':');
					string upper = word.ToUpperInvariant();
					// True becomes 1 and False 0, where Jet's True is -1. DISTINCTROW becomes
					// DISTINCT, which compares only the selected fields, not whole rows of the
					// source tables as Jet's DISTINCTROW does, so a join can return fewer rows
					// here.
					if (!qualified && !isParam && upper == "TRUE")
						sb.Append('1');
					else if (!qualified && !isParam && upper == "FALSE")
						sb.Append('0');
					else if (!qualified && !isParam && upper == "CURRENT_TIMESTAMP")
						sb.Append("NOW()");
					else if (!qualified && !isParam && upper == "DISTINCTROW")
						sb.Append("DISTINCT");
					else if (!qualified && !isParam && upper == "ISNULL" && Sql.Substring(end).TrimStart().StartsWith("("))
						sb.Append("JET_ISNULL");
					else
						sb.Append(word);
					i = end;
					continue;
				}
				sb.Append(c);
				i++;
			}
			return sb.ToString();
		}

		/// <summary>
		/// LIMIT n returns at most n rows, while Jet's TOP n with ORDER BY also returns every row
		/// tied with the last one, so the number of rows can differ.
		/// </summary>
		private static readonly Regex TopClause = new Regex(@"\bSELECT\s+(?<d>DISTINCT\s+)?TOP\s+(?<n>\d+)\s+", RegexOptions.IgnoreCase);

		/// <summary>
		/// SELECT TOP n ... becomes SELECT ... LIMIT n at the end of the same (sub)select.
		/// </summary>
		private static string Top(string Sql)
		{
			Match m = TopClause.Match(Sql);
			while (m.Success)
			{
				int start = m.Index;
				int depth = 0, end = Sql.Length;
				bool quote = false, bracket = false;
				for (int i = m.Index + m.Length; i < Sql.Length; i++)
				{
					char c = Sql[i];
					if (quote) { if (c == '\'') quote = false; continue; }
					if (bracket) { if (c == ']') bracket = false; continue; }
					if (c == '\'') quote = true;
					else if (c == '[') bracket = true;
					else if (c == '(') depth++;
					else if (c == ')')
					{
						if (depth == 0) { end = i; break; }
						depth--;
					}
				}
				string head = "SELECT " + (m.Groups["d"].Success ? "DISTINCT " : string.Empty);
				string body = Sql.Substring(m.Index + m.Length, end - m.Index - m.Length).TrimEnd();
				string replaced = head + body + " LIMIT " + m.Groups["n"].Value;
				Sql = Sql.Substring(0, start) + replaced + Sql.Substring(end);
				m = TopClause.Match(Sql);
			}
			return Sql;
		}

		#endregion

		#region Schema

		internal static DataTable GetSchema(SqliteConnection Conn, string Collection, string[] Restrictions)
		{
			Func<int, string> R = i => Restrictions.Length > i ? Restrictions[i] : null;
			switch (Collection.ToUpperInvariant())
			{
				case "TABLES":
					{
						DataTable t = NewTable("Tables", "TABLE_CATALOG", "TABLE_SCHEMA", "TABLE_NAME", "TABLE_TYPE");
						string type = R(3);
						foreach (DataRow r in Query(Conn, null, "SELECT name, type FROM sqlite_master WHERE type IN ('table','view') ORDER BY name").Rows)
						{
							string name = (string)r[0];
							string kind = (string)r[1] == "view" ? "VIEW" : "TABLE";
							if (IsInternal(name) || (R(2) != null && !string.Equals(R(2), name, StringComparison.OrdinalIgnoreCase)) || (type != null && type != kind))
								continue;
							t.Rows.Add(null, null, name, kind);
						}
						return t;
					}
				case "VIEWS":
					{
						DataTable t = NewTable("Views", "TABLE_CATALOG", "TABLE_SCHEMA", "TABLE_NAME", "VIEW_DEFINITION");
						foreach (DataRow r in Query(Conn, null, "SELECT name, sql FROM sqlite_master WHERE type='view' ORDER BY name").Rows)
							t.Rows.Add(null, null, r[0], r[1]);
						return t;
					}
				case "PROCEDURES":
					// The procedures rowset is always empty here, while Jet's OLE DB provider
					// lists stored action and parameter queries in it.
					return NewTable("Procedures", "PROCEDURE_CATALOG", "PROCEDURE_SCHEMA", "PROCEDURE_NAME", "PROCEDURE_DEFINITION");
				case "COLUMNS":
					{
						DataTable t = NewTable("Columns", "TABLE_CATALOG", "TABLE_SCHEMA", "TABLE_NAME", "COLUMN_NAME", "ORDINAL_POSITION", "COLUMN_DEFAULT", "IS_NULLABLE", "DATA_TYPE", "PRIMARY_KEY", "AUTOINCREMENT");
						t.Columns["ORDINAL_POSITION"].DataType = typeof(int);
						foreach (DataRow tr in GetSchema(Conn, "Tables", new string[] { null, null, R(2) }).Rows)
						{
							string table = (string)tr["TABLE_NAME"];
							int ordinal = 0;
							foreach (ColumnDef c in ReadColumns(Conn, null, table))
							{
								if (c.Name == PlaceholderColumn || (R(3) != null && !string.Equals(R(3), c.Name, StringComparison.OrdinalIgnoreCase)))
									continue;
								// DATA_TYPE holds the SQLite type name, or "counter", whereas the
								// Jet OLE DB provider gives a numeric OLE DB type code in this
								// column.
								t.Rows.Add(null, null, table, c.Name, ++ordinal, c.Default, c.NotNull ? "NO" : "YES", c.Identity ? "counter" : c.Type, c.PrimaryKey, c.Identity);
							}
						}
						return t;
					}
				case "INDEXES":
					{
						// Only tables are searched, and the unique index SQLite makes for any
						// PRIMARY KEY or UNIQUE column is named PrimaryKey here, so a unique
						// constraint appears as a primary key, unlike in Jet's index rowset.
						DataTable t = NewTable("Indexes", "TABLE_CATALOG", "TABLE_SCHEMA", "INDEX_NAME", "TABLE_NAME", "COLUMN_NAME", "PRIMARY_KEY", "UNIQUE", "ORDINAL_POSITION");
						string table = R(4) ?? R(2);
						foreach (DataRow tr in GetSchema(Conn, "Tables", new string[] { null, null, table, "TABLE" }).Rows)
						{
							string tn = (string)tr["TABLE_NAME"];
							foreach (DataRow ix in Query(Conn, null, "PRAGMA index_list([" + tn + "])").Rows)
							{
								string raw = (string)ix["name"];
								bool pk = raw.StartsWith("sqlite_autoindex", StringComparison.OrdinalIgnoreCase);
								string name = raw.StartsWith(tn + "$", StringComparison.OrdinalIgnoreCase) ? raw.Substring(tn.Length + 1) : pk ? "PrimaryKey" : raw;
								foreach (DataRow col in Query(Conn, null, "PRAGMA index_info([" + raw + "])").Rows)
									t.Rows.Add(null, null, name, tn, col["name"], pk, Convert.ToInt64(ix["unique"], CultureInfo.InvariantCulture) != 0, Convert.ToInt32(col["seqno"], CultureInfo.InvariantCulture) + 1);
							}
							foreach (ColumnDef c in ReadColumns(Conn, null, tn))
								if (c.Identity)
									t.Rows.Add(null, null, "PrimaryKey", tn, c.Name, true, true, 1);
						}
						return t;
					}
				case "FOREIGNKEYS":
					{
						string table = R(2);
						// The rows are the seven catalog columns as stored, with text rules such
						// as NO ACTION. This is fewer columns than Jet's OLE DB foreign key
						// rowset, which also has catalog, schema, ordinal and index columns.
						string sql = "SELECT FK_NAME, PK_TABLE_NAME, PK_COLUMN_NAME, FK_TABLE_NAME, FK_COLUMN_NAME, UPDATE_RULE, DELETE_RULE FROM [" + ForeignKeyTable + "]";
						if (table != null)
							sql += " WHERE PK_TABLE_NAME = " + Literal(table) + " OR FK_TABLE_NAME = " + Literal(table);
						DataTable t = Query(Conn, null, sql);
						t.TableName = "ForeignKeys";
						return t;
					}
				case "METADATACOLLECTIONS":
					{
						DataTable t = NewTable("MetaDataCollections", "CollectionName");
						foreach (string n in new string[] { "Tables", "Views", "Procedures", "Columns", "Indexes", "ForeignKeys" })
							t.Rows.Add(n);
						return t;
					}
				default:
					throw new ArgumentException("Unbekannte Schema-Auflistung: " + Collection);
			}
		}

		private static DataTable NewTable(string Name, params string[] Columns)
		{
			DataTable t = new DataTable(Name);
			foreach (string c in Columns)
				t.Columns.Add(c, c == "PRIMARY_KEY" || c == "UNIQUE" || c == "AUTOINCREMENT" ? typeof(bool) : typeof(object));
			return t;
		}

		#endregion
	}
}
