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
using IxvoTia.OfficeKit.Business.Logic;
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
	///   WHERE [Table].[Field] = &lt;value&gt; [AND ...]  its restriction (value True, False, a number or 'text'; or IN (n,n,...))
	///   RELATION &lt;name&gt; &lt;type&gt; &lt;column&gt; &lt;child table&gt; &lt;child column&gt;
	///                                            a relation to another table of the data set (type Choice, privateDetail
	///                                            or sharedDetail); the columns as the selects name them, [Table].[Field]
	/// Business-logic configs (what BusinessLogicFactory loads for "&lt;plug-in folder&gt;/&lt;creation id&gt;.BL") are written
	/// the same way from "&lt;path&gt;/&lt;creation id&gt;.BL.tasks" as BusinessLogic memento; see WriteBusinessLogic for its lines.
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
			string Installation = args[1];
			bool Written =
				WriteEach(SourceFolder, ".dataset", Target => Write(Read(Target.Source), Path.Combine(Installation, Target.Path))) &&
				WriteEach(SourceFolder, ".BL.tasks", Target => WriteBusinessLogic(Target.Source, Path.Combine(Installation, Target.Path + ".BL"))) &&
				WriteEach(SourceFolder, ".mem.columns", Target => WriteGridState(Target.Source, Path.Combine(Installation, Target.Path + ".mem"), Installation)) &&
				WriteEach(SourceFolder, ".ConfigPack.configs", Target => WriteConfigPack(Target.Source, Target.Path + ".dll", Installation));
			return Written ? 0 : 1;
		}

		/// <summary>
		/// Writes every source below SourceFolder ending in Extension; the target gets the source's path below the
		/// folder without that extension. Stops at the first source that fails and reports it.
		/// </summary>
		private static bool WriteEach(string SourceFolder, string Extension, Action<(string Source, string Path)> Write)
		{
			foreach (string Source in Directory.GetFiles(SourceFolder, "*" + Extension, SearchOption.AllDirectories))
			{
				string RelativePath = Source.Substring(SourceFolder.Length).TrimStart(System.IO.Path.DirectorySeparatorChar);
				try
				{
					Write((Source, RelativePath.Substring(0, RelativePath.Length - Extension.Length)));
				}
				catch (Exception e)
				{
					Console.Error.WriteLine("{0}: error: {1}", Source, e.Message);
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// A window state memento shipped with a plug-in (e.g. 012's KassenbuchDiskret.Static.mem) holding the column
		/// layout of one of its grids, as OKGrid.GetState makes it. Lines (empty lines and lines starting with # are skipped):
		///   STATE &lt;state type&gt;, &lt;assembly&gt; &lt;field&gt;   the memento type (nested types with '+'; the assembly is read from
		///                                            the folder of the target) and its field taking the grid configuration
		///   &lt;column name&gt;|&lt;header&gt;[|hidden]            a column of the grid (name = data property), in display order
		/// </summary>
		private static void WriteGridState(string Source, string Target, string Installation)
		{
			Wo5.GUITools.OKGridConfiguration Grid = new Wo5.GUITools.OKGridConfiguration();
			string[] State = null;
			foreach (string Line in File.ReadAllLines(Source))
			{
				if (Line.Trim().Length == 0 || Line.StartsWith("#"))
					continue;
				if (Line.StartsWith("STATE "))
				{
					State = Line.Substring(6).Split(new[] { ',', ' ' }, StringSplitOptions.RemoveEmptyEntries);
					continue;
				}
				string[] Parts = Line.Split('|');
				Grid.ColumnConfList.Add(new Wo5.GUITools.OKGridColumnConfiguration { Name = Parts[0], DataPropertyName = Parts[0], HeaderText = Parts[1],
					DisplayIndex = Grid.ColumnConfList.Count, Width = 100, Visible = Parts.Length < 3, ReadOnly = Parts.Length > 2 });
			}
			if (State == null || State.Length != 3)
				throw new FormatException("no STATE <type>, <assembly> <field> line");
			// the plug-in assembly is built into the target's folder; what it needs lies in the installation folder
			AppDomain.CurrentDomain.AssemblyResolve += (s, e) =>
			{
				string Candidate = Path.Combine(Installation, new AssemblyName(e.Name).Name + ".dll");
				return File.Exists(Candidate) ? Assembly.LoadFrom(Candidate) : null;
			};
			Type StateType = Assembly.LoadFrom(Path.Combine(Path.GetDirectoryName(Target), State[1] + ".dll")).GetType(State[0], true);
			Memento.Memento Setup = (Memento.Memento)Activator.CreateInstance(StateType, true);
			StateType.GetField(State[2], BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).SetValue(Setup, Grid);
			Setup.SerializeToDisk(Target);
		}

		/// <summary>
		/// The default configs an assembly ships (e.g. 023's letterhead KIT.LL12Print.ListPaper), as the pack 013's config
		/// deployment (KIT.ConfigDeployment.Default) stores on level Deploy at the first start on a database:
		/// "&lt;path&gt;/&lt;assembly&gt;.ConfigPack.configs" gives "&lt;install&gt;/&lt;path&gt;/&lt;assembly&gt;.&lt;major&gt;_&lt;minor&gt;_&lt;build&gt;.ConfigPack"
		/// in the built assembly's version. Lines (empty lines and lines starting with # are skipped):
		///   CONFIG &lt;access string&gt; &lt;memento type&gt;    a config: a memento of the assembly's type (nested types with '+')
		///   &lt;member&gt; &lt;value&gt;                        a field or property of it: a number, True/False or text (byte[]: the text's bytes)
		///   ITEM &lt;array member&gt; &lt;memento type&gt;      a new element of an array member of the CONFIG (e.g. a report of
		///                                             a report pack); the member lines after it are the element's
		/// </summary>
		private static void WriteConfigPack(string Source, string AssemblyFile, string Installation)
		{
			const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;
			AppDomain.CurrentDomain.AssemblyResolve += (s, e) =>
			{
				string Candidate = Path.Combine(Installation, new AssemblyName(e.Name).Name + ".dll");
				return File.Exists(Candidate) ? Assembly.LoadFrom(Candidate) : null;
			};
			Assembly Owner = Assembly.LoadFrom(Path.Combine(Installation, AssemblyFile));
			List<string> AccessStrings = new List<string>();
			List<byte[]> Data = new List<byte[]>();
			Memento.Memento Config = null;
			object Target = null;
			foreach (string RawLine in File.ReadAllLines(Source, Encoding.UTF8))
			{
				string Line = RawLine.Trim();
				if (Line.Length == 0 || Line.StartsWith("#"))
					continue;
				string[] Parts = Line.Split(new char[] { ' ', '\t' }, 2, StringSplitOptions.RemoveEmptyEntries);
				string Value = Parts.Length > 1 ? Parts[1].Trim() : string.Empty;
				if (Parts[0] == "CONFIG")
				{
					if (Config != null)
						Data.Add(Config.SerializeToBuffer());
					string[] Names = Value.Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
					AccessStrings.Add(Names[0]);
					Target = Config = (Memento.Memento)Activator.CreateInstance(Owner.GetType(Names[1], true), true);
					continue;
				}
				if (Parts[0] == "ITEM")
				{
					string[] Names = Value.Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
					FieldInfo Items = Config == null ? null : Config.GetType().GetField(Names[0], Any);
					if (Items == null || !Items.FieldType.IsArray)
						throw new FormatException("not an array member of the CONFIG before: " + Line);
					Array Before = (Array)Items.GetValue(Config) ?? Array.CreateInstance(Items.FieldType.GetElementType(), 0);
					Array After = Array.CreateInstance(Items.FieldType.GetElementType(), Before.Length + 1);
					Before.CopyTo(After, 0);
					Target = Activator.CreateInstance(Owner.GetType(Names[1], true), true);
					After.SetValue(Target, Before.Length);
					Items.SetValue(Config, After);
					continue;
				}
				FieldInfo Field = Target == null ? null : Target.GetType().GetField(Parts[0], Any);
				PropertyInfo Property = Target == null || Field != null ? null : Target.GetType().GetProperty(Parts[0], Any);
				if (Field == null && Property == null)
					throw new FormatException("not a member of the CONFIG or ITEM before: " + Line);
				Type MemberType = Field != null ? Field.FieldType : Property.PropertyType;
				object Member = MemberType == typeof(byte[]) ? Encoding.UTF8.GetBytes(Value + Environment.NewLine)
					: Convert.ChangeType(Value, MemberType, System.Globalization.CultureInfo.InvariantCulture);
				if (Field != null)
					Field.SetValue(Target, Member);
				else
					Property.SetValue(Target, Member, null);
			}
			if (Config == null)
				throw new FormatException("no CONFIG");
			Data.Add(Config.SerializeToBuffer());
			// the pack as ConfigurationDeploymentManagerBase writes one: its assembly relative to the installation
			Version Version = Owner.GetName().Version;
			Type PackType = typeof(Wo5.ConfigurationManager.ConfigurationDeploymentManagerBase).GetNestedType("ConfigDefaultDeploymentPack", BindingFlags.NonPublic);
			Memento.Memento Pack = (Memento.Memento)Activator.CreateInstance(PackType, Any, null,
				new object[] { new Version(Version.Major, Version.Minor, Version.Build), AccessStrings.ToArray(), Data.ToArray() }, null);
			PackType.GetProperty("AssotiatedAssembly").SetValue(Pack, AssemblyFile, null);
			Pack.SerializeToDisk(Path.Combine(Installation, string.Format("{0}.{1}_{2}_{3}.ConfigPack",
				AssemblyFile.Substring(0, AssemblyFile.Length - ".dll".Length), Version.Major, Version.Minor, Version.Build)));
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

		/// <summary>
		/// A business-logic config as the BusinessLogic memento (BusinessLogicInfo with its TaskListInfos), which
		/// BusinessLogic.SetState builds the task lists from. Lines (empty lines and lines starting with # are skipped):
		///   VARIABLE &lt;name&gt; &lt;type&gt;               a variable of the business logic (_BLInitTrigger: InitTrigger sets it)
		///   TASKLIST &lt;event&gt; [&lt;event&gt; ...]        a task list, run from its first task on each of these events
		///   TASK &lt;task type, assembly&gt; [&lt;property&gt; ...]   the next task of the list with its parameters in order
		/// An event or property is &lt;source&gt;:&lt;name&gt; with source BLVAR (the variables), GUI (what the window's
		/// LateBinder exposes) or BO (the business object), BusinessLogicFactory's PropertySourceTypes; a parameter
		/// VAR:&lt;text&gt; is a variable of the task list holding that text (e.g. a column name the task hands on).
		/// </summary>
		private static void WriteBusinessLogic(string Source, string Target)
		{
			const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic;
			Type InfoType = typeof(TaskList).GetNestedType("TaskListInfo", Any);
			Type TaskInfoType = InfoType.GetNestedType("TaskInfo", Any), SourceType = InfoType.GetNestedType("Source", Any);
			Type VariableType = typeof(BusinessLogic).GetNestedType("BusinessLogicVariable", Any).GetNestedType("BLVariableInfo", Any);
			List<IMemento> Variables = new List<IMemento>(), TaskLists = new List<IMemento>();
			List<object> Events = null, Properties = null, Tasks = null, TaskVariables = null;
			Type TaskVariableType = InfoType.GetNestedType("VariableInfo", Any);
			Type InitContainerType = typeof(BusinessLogic).Assembly.GetType("IxvoTia.OfficeKit.Business.Configuration.TypeInitContainer", true);
			int LineNumber = 0;
			foreach (string RawLine in File.ReadAllLines(Source, Encoding.UTF8))
			{
				LineNumber++;
				string Line = RawLine.Trim();
				if (Line.Length == 0 || Line.StartsWith("#"))
					continue;
				string[] Parts = Line.Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
				if (Parts[0] == "VARIABLE" && Parts.Length == 3)
					Variables.Add((IMemento)Activator.CreateInstance(VariableType, Any | BindingFlags.Instance, null, new object[] { Parts[1], Type.GetType(Parts[2], true) }, null));
				else if (Parts[0] == "TASKLIST" && Parts.Length > 1)
				{
					IMemento Info = (IMemento)Activator.CreateInstance(InfoType, true);
					TaskLists.Add(Info);
					Events = new List<object>();
					Properties = new List<object>();
					Tasks = new List<object>();
					TaskVariables = new List<object>();
					for (int i = 1; i < Parts.Length; i++)
						Events.Add(Access(SourceType, Parts[i]));
					Fill(Info, "EventSource", SourceType, Events);
				}
				else if (Parts[0] == "TASK" && Parts.Length > 1 && Tasks != null)
				{
					// the type name ends at the token after the comma (", KIT.GlobalTasks")
					int First = Parts[1].EndsWith(",") ? 3 : 2;
					object Task = Activator.CreateInstance(TaskInfoType, new object[] { string.Join(" ", Parts, 1, First - 1) });
					int[] References = new int[Parts.Length - First];
					for (int i = First; i < Parts.Length; i++)
					{
						if (Parts[i].StartsWith("VAR:"))
						{
							// TaskList.SetState places the variables after the properties: -1 is the first, -2 the second
							object Variable = Activator.CreateInstance(TaskVariableType, new object[] { "Value", typeof(string) });
							TaskVariableType.GetField("VariableInitInfo").SetValue(Variable, ((Memento.Memento)Activator.CreateInstance(InitContainerType, Parts[i].Substring(4), typeof(string))).SerializeToBuffer());
							TaskVariables.Add(Variable);
							References[i - First] = -TaskVariables.Count;
							Fill(TaskLists[TaskLists.Count - 1], "Variables", TaskVariableType, TaskVariables);
							continue;
						}
						object Property = Access(SourceType, Parts[i]);
						int Index = Properties.FindIndex(p => SameAccess(p, Property));
						if (Index < 0)
						{
							Index = Properties.Count;
							Properties.Add(Property);
						}
						References[i - First] = Index;
					}
					TaskInfoType.GetField("PropertyRefIndexes").SetValue(Task, References);
					Tasks.Add(Task);
					Fill(TaskLists[TaskLists.Count - 1], "PropertySource", SourceType, Properties);
					Fill(TaskLists[TaskLists.Count - 1], "Tasks", TaskInfoType, Tasks);
				}
				else
					throw new FormatException(string.Format("line {0} not understood: {1}", LineNumber, Line));
			}
			// BusinessLogic.SetState reads the variables of every config (the init trigger at least)
			if (TaskLists.Count == 0 || Variables.Count == 0)
				throw new FormatException("a business logic needs a VARIABLE and a TASKLIST");
			Type LogicInfoType = typeof(BusinessLogic).GetNestedType("BusinessLogicInfo", Any);
			Memento.Memento Logic = (Memento.Memento)Activator.CreateInstance(LogicInfoType, true);
			LogicInfoType.GetField("TaskListInfos").SetValue(Logic, TaskLists.ToArray());
			LogicInfoType.GetField("BLVariableInfos", Any | BindingFlags.Instance).SetValue(Logic, Variables.ToArray());
			Logic.SerializeToDisk(Target);
		}

		private static object Access(Type SourceType, string Text)
		{
			int Colon = Text.IndexOf(':');
			object Source = Activator.CreateInstance(SourceType);
			SourceType.GetField("Name").SetValue(Source, Text.Substring(Colon + 1));
			SourceType.GetField("SourceRefIndex").SetValue(Source, (int)Enum.Parse(typeof(Business.BusinessLogicFactory.PropertySourceTypes), Text.Substring(0, Math.Max(Colon, 0))));
			return Source;
		}

		private static bool SameAccess(object A, object B)
		{
			Type T = A.GetType();
			return Equals(T.GetField("Name").GetValue(A), T.GetField("Name").GetValue(B)) && Equals(T.GetField("SourceRefIndex").GetValue(A), T.GetField("SourceRefIndex").GetValue(B));
		}

		private static void Fill(object Info, string Field, Type ElementType, List<object> Items)
		{
			Array Values = Array.CreateInstance(ElementType, Items.Count);
			for (int i = 0; i < Items.Count; i++)
				Values.SetValue(Items[i], i);
			Info.GetType().GetField(Field).SetValue(Info, Values);
		}

		private static readonly Regex Comparison = new Regex(@"^\[(?<Table>\w+)\]\.\[(?<Field>\w+)\]\s*(=\s*((?<Bit>True|False)|(?<Number>-?\d+)|'(?<Text>[^']*)')|IN\s*\((?<List>-?\d+(\s*,\s*-?\d+)*)\))$");

		/// <summary>
		/// The WHERE line as condition object: comparisons of a field with a literal or a list of numbers, joined with AND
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
				if (m.Groups["List"].Success)
					Compare = new IN<int>(new FULLYQUALIFIEDFIELD<int>(TableName, Field), Array.ConvertAll(m.Groups["List"].Value.Split(','), n => (SqlConditionObject<int>)new LITERAL<int>(int.Parse(n.Trim()))));
				else if (m.Groups["Bit"].Success)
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
