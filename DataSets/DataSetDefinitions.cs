using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using IxvoTia.OfficeKit.Data;
using IxvoTia.OfficeKit.Data.Conditions;
using IxvoTia.OfficeKit.Data.Conditions.Compare;
using IxvoTia.OfficeKit.Data.Conditions.Logic;
using IxvoTia.OfficeKit.Data.Conditions.Objects;
using IxvoTia.OfficeKit.DataBase;
using IxvoTia.OfficeKit.Memento;

namespace IxvoTia.OfficeKit.DataSets
{
	/// <summary>
	/// Build step: turns the data set definitions kept as text below this folder (*.dataset) into the memento
	/// files DataBaseManager reads for a data set URI ("view://localhost/Plugins/022_IxvoTiaWo5Personen/KIT.PersonDiskret.Allgemein"
	/// reads Plugins/022_IxvoTiaWo5Personen/KIT.PersonDiskret.Allgemein.view below the installation).
	/// A source "&lt;path&gt;/&lt;ID&gt;.&lt;target&gt;.dataset" gives the file "&lt;install&gt;/&lt;path&gt;/&lt;ID&gt;.&lt;target&gt;".
	/// Lines of a source (empty lines and lines starting with # are skipped):
	///   TABLE &lt;name&gt; [&lt;alias&gt;]                 a table of the data set; the first one is the main table
	///   SELECT ... FROM ...                      its select command, on one line
	///   WHERE [Table].[Field] = &lt;value&gt; [AND ...]  its restriction (value True, False, a number or 'text')
	///   RELATION &lt;name&gt; &lt;type&gt; &lt;column&gt; &lt;child table&gt; &lt;child column&gt;
	///                                            a relation to another table of the data set (type Choice, privateDetail
	///                                            or sharedDetail); the columns as the selects name them, [Table].[Field]
	/// </summary>
	public static class DataSetDefinitions
	{
		private sealed class RelationSource
		{
			internal string Name, Column, ChildTable, ChildColumn;
			internal DataBaseManagerBase.TableDefinition.RelationTypes Type;
		}

		private sealed class TableSource
		{
			internal string Name, Alias, Select, Where;
			internal List<RelationSource> Relations = new List<RelationSource>();

			internal string UsedName
			{
				get { return Alias ?? Name; }
			}
		}

		public static int Main(string[] args)
		{
			if (args.Length != 2)
			{
				Console.Error.WriteLine("DataSetDefinitions <source folder> <installation folder>");
				return 2;
			}
			string SourceFolder = Path.GetFullPath(args[0]);
			foreach (string Source in Directory.GetFiles(SourceFolder, "*.dataset", SearchOption.AllDirectories))
			{
				string RelativePath = Source.Substring(SourceFolder.Length).TrimStart(Path.DirectorySeparatorChar);
				string Target = Path.Combine(args[1], RelativePath.Substring(0, RelativePath.Length - ".dataset".Length));
				try
				{
					Write(Read(Source), Target);
				}
				catch (Exception e)
				{
					Console.Error.WriteLine("{0}: error: {1}", Source, e.Message);
					return 1;
				}
			}
			return 0;
		}

		private static List<TableSource> Read(string Source)
		{
			List<TableSource> Tables = new List<TableSource>();
			int LineNumber = 0;
			foreach (string RawLine in File.ReadAllLines(Source, Encoding.UTF8))
			{
				LineNumber++;
				string Line = RawLine.Trim();
				if (Line.Length == 0 || Line.StartsWith("#"))
					continue;
				string[] Parts = Line.Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
				TableSource Current = Tables.Count > 0 ? Tables[Tables.Count - 1] : null;
				switch (Parts[0])
				{
					case "TABLE":
						Tables.Add(new TableSource { Name = Parts[1], Alias = Parts.Length > 2 ? Parts[2] : null });
						continue;
					case "SELECT":
						if (Current != null && Current.Select == null)
						{
							Current.Select = Line;
							continue;
						}
						break;
					case "WHERE":
						if (Current != null && Current.Where == null)
						{
							Current.Where = Line.Substring("WHERE ".Length).Trim();
							continue;
						}
						break;
					case "RELATION":
						if (Current != null && Parts.Length == 6)
						{
							Current.Relations.Add(new RelationSource
							{
								Name = Parts[1],
								Type = (DataBaseManagerBase.TableDefinition.RelationTypes)Enum.Parse(typeof(DataBaseManagerBase.TableDefinition.RelationTypes), Parts[2]),
								Column = Parts[3],
								ChildTable = Parts[4],
								ChildColumn = Parts[5]
							});
							continue;
						}
						break;
				}
				throw new FormatException(string.Format("line {0} not understood: {1}", LineNumber, Line));
			}
			if (Tables.Count == 0)
				throw new FormatException("no TABLE");
			return Tables;
		}

		private static void Write(List<TableSource> Tables, string Target)
		{
			Dictionary<string, TableSource> ByName = new Dictionary<string, TableSource>();
			foreach (TableSource Table in Tables)
			{
				if (Table.Select == null)
					throw new FormatException("no SELECT for TABLE " + Table.UsedName);
				// DataBaseManager reads the fields of a select with this parser when it writes changes back.
				if (!DataBaseManagerBase.TableDefinition.Parser.SelectWQ.IsMatch(Table.Select))
					throw new FormatException("TABLE " + Table.UsedName + ": the SELECT does not parse as DataBaseManager reads it ([Table].[Field] AS [Alias],... FROM [Table] LEFT JOIN [Table] ON [Table].[Field] = [Table].[Field])");
				ByName.Add(Table.UsedName, Table);
			}

			List<DataBaseManagerBase.TableDefinition> Definitions = new List<DataBaseManagerBase.TableDefinition>();
			foreach (TableSource Table in Tables)
			{
				DataBaseManagerBase.TableDefinition Definition = new DataBaseManagerBase.TableDefinition(Table.Name, Table.Alias, Table.Select, Restriction(Table), Table.Relations.Count);
				for (int i = 0; i < Table.Relations.Count; i++)
				{
					RelationSource Relation = Table.Relations[i];
					TableSource Child;
					if (!ByName.TryGetValue(Relation.ChildTable, out Child))
						throw new FormatException("RELATION " + Relation.Name + ": no TABLE " + Relation.ChildTable);
					Definition.ChildRelationNames[i] = Relation.Name;
					Definition.RelationChildTableNames[i] = Relation.ChildTable;
					Definition.RelationType[i] = Relation.Type;
					Definition.MyKeys[i] = Relation.Column;
					Definition.MyKeyOrdinals[i] = Ordinal(Table, Relation.Column);
					Definition.MyChildrensKeys[i] = Relation.ChildColumn;
					Definition.MyChildrenKeysOrdinals[i] = Ordinal(Child, Relation.ChildColumn);
				}
				Definitions.Add(Definition);
			}

			// The memento of DataBaseManagerBase.DataSetFactoryBase, as its GetState makes it.
			Type SetupType = typeof(DataBaseManagerBase).GetNestedType("DataSetFactoryBase", BindingFlags.NonPublic).GetNestedType("DataSetFactorySetup", BindingFlags.NonPublic);
			Memento.Memento Setup = (Memento.Memento)Activator.CreateInstance(SetupType, true);
			SetupType.GetField("DataSetDefinition", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(Setup, Definitions.ToArray());
			Setup.SerializeToDisk(Target);
		}

		private static readonly Regex Comparison = new Regex(@"^\[(?<Table>\w+)\]\.\[(?<Field>\w+)\]\s*=\s*((?<Bit>True|False)|(?<Number>-?\d+)|'(?<Text>[^']*)')$");

		/// <summary>
		/// The WHERE line as condition object: comparisons of a field with a literal, joined with AND
		/// (True and False as bit fields, as the windows compare Geloescht).
		/// </summary>
		private static SqlConditionObject<bool> Restriction(TableSource Table)
		{
			if (Table.Where == null)
				return null;
			SqlConditionObject<bool> Result = null;
			foreach (string Part in Table.Where.Split(new string[] { " AND " }, StringSplitOptions.None))
			{
				Match m = Comparison.Match(Part.Trim());
				if (!m.Success)
					throw new FormatException("TABLE " + Table.UsedName + ": WHERE part not understood: " + Part);
				string TableName = m.Groups["Table"].Value, Field = m.Groups["Field"].Value;
				SqlConditionObject<bool> Compare;
				if (m.Groups["Bit"].Success)
					Compare = new EQUAL<eBit>(new FULLYQUALIFIEDFIELD<eBit>(TableName, Field), m.Groups["Bit"].Value == "True" ? CONST_LITERAL.TRUE_BIT : CONST_LITERAL.FALSE_BIT);
				else if (m.Groups["Number"].Success)
					Compare = new EQUAL<int>(new FULLYQUALIFIEDFIELD<int>(TableName, Field), new LITERAL<int>(int.Parse(m.Groups["Number"].Value)));
				else
					Compare = new EQUAL<string>(new FULLYQUALIFIEDFIELD<string>(TableName, Field), new LITERAL<string>(m.Groups["Text"].Value));
				Result = Result == null ? Compare : new AND(Result, Compare);
			}
			return Result;
		}

		/// <summary>
		/// The position of a column in the select list of the table: the alias after AS, else the
		/// field name after the last dot, without brackets.
		/// </summary>
		private static int Ordinal(TableSource Table, string Column)
		{
			Column = Column.Substring(Column.LastIndexOf('.') + 1).Trim('[', ']');
			int FromStart = Table.Select.IndexOf(" FROM ", StringComparison.OrdinalIgnoreCase);
			string Fields = Table.Select.Substring("SELECT ".Length, FromStart - "SELECT ".Length);
			int Ordinal = 0, Depth = 0, Start = 0;
			for (int i = 0; i <= Fields.Length; i++)
			{
				if (i < Fields.Length && Fields[i] == '(') Depth++;
				else if (i < Fields.Length && Fields[i] == ')') Depth--;
				else if (i == Fields.Length || (Fields[i] == ',' && Depth == 0))
				{
					string Field = Fields.Substring(Start, i - Start).Trim();
					int As = Field.LastIndexOf(" AS ", StringComparison.OrdinalIgnoreCase);
					string Name = As >= 0 ? Field.Substring(As + 4) : Field.Substring(Field.LastIndexOf('.') + 1);
					if (string.Equals(Name.Trim().Trim('[', ']'), Column, StringComparison.OrdinalIgnoreCase))
						return Ordinal;
					Ordinal++;
					Start = i + 1;
				}
			}
			throw new FormatException("TABLE " + Table.UsedName + ": column " + Column + " is not in the SELECT");
		}
	}
}
