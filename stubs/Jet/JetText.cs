// Stand-in for the text driver of the Microsoft Jet 4.0 OLE DB provider (Extended Properties "text;HDR=...;FMT=Delimited"):
// the Data Source is a folder, each file described by a section of its Schema.ini is a table named after the file with
// "." as "#" (import.csv -> [import#csv]). Only as far as 003's ImportDataSetReader_CSV needs it: delimited formats,
// text delimiter, header line, decimal symbol, character set, ColN column definitions; column types guessed like Jet
// (Long, Double, else Text) where Schema.ini names none.
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Globalization;
using System.IO;
using System.Text;
using Mono.Data.Sqlite;

namespace IxvoTia.Jet
{
	internal static class JetText
	{
		/// <summary>Reads the files of the folder's Schema.ini into tables of the (in-memory) connection.</summary>
		internal static void Load(SqliteConnection Conn, string Folder, string ConnectionString)
		{
			bool header = ConnectionString.IndexOf("HDR=No", StringComparison.OrdinalIgnoreCase) < 0;
			string ini = Path.Combine(Folder, "Schema.ini");
			// Without a Schema.ini this stub loads no table at all, whereas Jet still opens the
			// folder's files with the delimited format and type guessing set as its defaults.
			if (!File.Exists(ini))
				return;
			Dictionary<string, string> section = null;
			string file = null;
			foreach (string raw in File.ReadAllLines(ini))
			{
				string line = raw.Trim();
				if (line.StartsWith("[") && line.EndsWith("]"))
				{
					if (file != null)
						LoadFile(Conn, Path.Combine(Folder, file), section, header);
					file = line.Substring(1, line.Length - 2);
					section = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
				}
				else if (section != null && line.IndexOf('=') > 0)
					section[line.Substring(0, line.IndexOf('=')).Trim()] = line.Substring(line.IndexOf('=') + 1).Trim();
			}
			if (file != null)
				LoadFile(Conn, Path.Combine(Folder, file), section, header);
		}

		private static string Get(Dictionary<string, string> Section, string Key, string Default)
		{
			string v;
			return Section.TryGetValue(Key, out v) && v.Length > 0 ? v : Default;
		}

		private static void LoadFile(SqliteConnection Conn, string File_, Dictionary<string, string> Section, bool Header)
		{
			if (!File.Exists(File_))
				return;
			string format = Get(Section, "Format", "CSVDelimited");
			char delimiter = format.Equals("TabDelimited", StringComparison.OrdinalIgnoreCase) ? '\t'
				: format.StartsWith("Delimited(", StringComparison.OrdinalIgnoreCase) && format.Length > 11 ? format[10] : ',';
			string quote = Get(Section, "TextDelimiter", "\"");
			char? textDelimiter = quote.Equals("none", StringComparison.OrdinalIgnoreCase) ? (char?)null : quote[0];
			Header = bool.Parse(Get(Section, "ColNameHeader", Header.ToString()));
			NumberFormatInfo number = new NumberFormatInfo { NumberDecimalSeparator = Get(Section, "DecimalSymbol", "."), NumberGroupSeparator = "" };
			string charset = Get(Section, "CharacterSet", "ANSI");
			// OEM is fixed to code page 850 here, while Jet uses the system's OEM code page.
			Encoding encoding = charset.Equals("ANSI", StringComparison.OrdinalIgnoreCase) ? Encoding.GetEncoding(0)
				: charset.Equals("OEM", StringComparison.OrdinalIgnoreCase) ? Encoding.GetEncoding(850) : Encoding.GetEncoding(int.Parse(charset));

			List<string[]> rows = new List<string[]>();
			foreach (string line in File.ReadAllLines(File_, encoding))
				if (line.Length > 0)
					rows.Add(Split(line, delimiter, textDelimiter));
			int count = 0;
			foreach (string[] r in rows)
				count = Math.Max(count, r.Length);
			string[] names = new string[count];
			string[] types = new string[count];
			for (int i = 0; i < count; i++)
			{
				names[i] = Header && rows.Count > 0 && i < rows[0].Length && rows[0][i].Length > 0 ? rows[0][i] : "F" + (i + 1);
				string col;
				if (Section.TryGetValue("Col" + (i + 1), out col))
				{
					// Col1=Name Type [Width n] or Col1="Name with blanks" Type
					string name = col.StartsWith("\"") ? col.Substring(1, col.IndexOf('"', 1) - 1) : col.Split(' ')[0];
					string[] rest = col.Substring(col.StartsWith("\"") ? col.IndexOf('"', 1) + 1 : name.Length).Trim().Split(' ');
					names[i] = name;
					types[i] = rest[0];
				}
			}
			if (Header && rows.Count > 0)
				rows.RemoveAt(0);
			for (int i = 0; i < count; i++)
				if (types[i] == null)
				{
					bool isLong = true, isDouble = true;
					// Every data row is scanned to guess the type, while Jet looks only at the
					// first MaxScanRows rows (25 unless set otherwise).
					foreach (string[] r in rows)
					{
						if (i >= r.Length || r[i].Length == 0)
							continue;
						int l; double d;
						isLong &= int.TryParse(r[i], NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out l);
						isDouble &= double.TryParse(r[i], NumberStyles.Float, number, out d);
					}
					types[i] = isLong ? "Long" : isDouble ? "Double" : "Text";
				}

			string table = Path.GetFileName(File_).Replace('.', '#');
			StringBuilder create = new StringBuilder("CREATE TABLE \"" + table + "\" (");
			StringBuilder insert = new StringBuilder("INSERT INTO \"" + table + "\" VALUES (");
			for (int i = 0; i < count; i++)
			{
				string t = types[i].ToLowerInvariant();
				create.Append(i > 0 ? ", " : "").Append('"').Append(names[i].Replace("\"", "\"\"")).Append("\" ")
					.Append(t == "long" || t == "integer" || t == "short" || t == "byte" ? "INTEGER" : t == "double" || t == "single" || t == "float" || t == "currency" ? "REAL" : t == "date" || t == "datetime" ? "DATETIME" : "TEXT");
				insert.Append(i > 0 ? ", " : "").Append("@p" + i);
				types[i] = t;
			}
			using (SqliteCommand c = new SqliteCommand(create.Append(")").ToString(), Conn))
				c.ExecuteNonQuery();
			using (SqliteCommand c = new SqliteCommand(insert.Append(")").ToString(), Conn))
				foreach (string[] r in rows)
				{
					c.Parameters.Clear();
					for (int i = 0; i < count; i++)
					{
						string v = i < r.Length ? r[i] : "";
						object value = DBNull.Value;
						if (v.Length > 0)
							switch (types[i])
							{
								case "long": case "integer": case "short": case "byte": value = int.Parse(v, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture); break;
								case "double": case "single": case "float": case "currency": value = double.Parse(v, NumberStyles.Float, number); break;
								case "date": case "datetime": value = DateTime.Parse(v, CultureInfo.CurrentCulture); break;
								default: value = v; break;
							}
						c.Parameters.Add(new SqliteParameter("@p" + i, value));
					}
					c.ExecuteNonQuery();
				}
		}

		/// <summary>One line of delimited text; a text delimiter encloses fields, doubled inside them.</summary>
		private static string[] Split(string Line, char Delimiter, char? TextDelimiter)
		{
			List<string> fields = new List<string>();
			StringBuilder field = new StringBuilder();
			bool quoted = false;
			for (int i = 0; i < Line.Length; i++)
			{
				char c = Line[i];
				if (TextDelimiter.HasValue && c == TextDelimiter.Value)
				{
					if (quoted && i + 1 < Line.Length && Line[i + 1] == c) { field.Append(c); i++; }
					else quoted = !quoted;
				}
				else if (c == Delimiter && !quoted) { fields.Add(field.ToString()); field.Length = 0; }
				else field.Append(c);
			}
			fields.Add(field.ToString());
			return fields.ToArray();
		}
	}
}
