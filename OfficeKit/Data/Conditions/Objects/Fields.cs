using System;
using System.Text;

namespace IxvoTia.OfficeKit.Data.Conditions.Objects
{
	/// <summary>
	/// A database table, rendered as [Name].
	/// </summary>
	[Serializable]
	public class DBTABLE : SqlConditionObject<string>
	{
		public readonly string Name;

		public DBTABLE(string Name)
		{
			this.Name = Unbracket(Name);
		}

		public override ConditionObjects GetCorrespondingEnum()
		{
			return ConditionObjects.SQL_TABLE;
		}

		public override void RenderTo(RenderContext ctx)
		{
			ctx.AppendName(Name);
		}

		internal static string Unbracket(string Name)
		{
			if (Name == null)
				return null;
			Name = Name.Trim();
			if (Name.Length > 1 && Name[0] == '[' && Name[Name.Length - 1] == ']')
				Name = Name.Substring(1, Name.Length - 2).Replace("]]", "]");
			return Name;
		}
	}

	/// <summary>
	/// A column of the table the condition applies to, rendered as [Name] in SQL and in
	/// expressions.
	/// </summary>
	[Serializable]
	public class DBFIELD<T> : SqlConditionObject<T>
	{
		public readonly string Name;

		public DBFIELD(string Name)
		{
			this.Name = DBTABLE.Unbracket(Name);
		}

		public override ConditionObjects GetCorrespondingEnum()
		{
			return ConditionObjects.SQL_COLUMN;
		}

		public override void RenderTo(RenderContext ctx)
		{
			ctx.AppendName(Name);
		}
	}

	/// <summary>
	/// A column of a named table. Given as "Table.Field", "[Table].[Field]", as table and field
	/// names or as DBTABLE and DBFIELD. SQL gets [Table].[Field]; an expression, working on one
	/// DataTable, gets [Field].
	/// </summary>
	[Serializable]
	public class FULLYQUALIFIEDFIELD<T> : SqlConditionObject<T>
	{
		public readonly string Table;
		public readonly string Field;

		public FULLYQUALIFIEDFIELD(string FullyQualifiedName)
		{
			string name = FullyQualifiedName.Trim();
			int dot = FindSeparator(name);
			if (dot < 0)
			{
				Table = null;
				Field = DBTABLE.Unbracket(name);
			}
			else
			{
				Table = DBTABLE.Unbracket(name.Substring(0, dot));
				Field = DBTABLE.Unbracket(name.Substring(dot + 1));
			}
		}

		public FULLYQUALIFIEDFIELD(string Table, string Field)
		{
			this.Table = DBTABLE.Unbracket(Table);
			this.Field = DBTABLE.Unbracket(Field);
		}

		public FULLYQUALIFIEDFIELD(DBTABLE Table, DBFIELD<T> Field)
			: this(Table.Name, Field.Name)
		{
		}

		/// <summary>
		/// The dot between table and field, skipping dots inside brackets.
		/// </summary>
		private static int FindSeparator(string Name)
		{
			bool inBracket = false;
			for (int i = 0; i < Name.Length; i++)
			{
				char c = Name[i];
				if (c == '[')
					inBracket = true;
				else if (c == ']')
					inBracket = false;
				else if (c == '.' && !inBracket)
					return i;
			}
			return -1;
		}

		public override ConditionObjects GetCorrespondingEnum()
		{
			return ConditionObjects.SQL_COLUMN;
		}

		public override void RenderTo(RenderContext ctx)
		{
			if (!ctx.Expression && !string.IsNullOrEmpty(Table))
			{
				ctx.AppendName(Table);
				ctx.Sb.Append('.');
			}
			ctx.AppendName(Field);
		}
	}

	/// <summary>
	/// A column given by its name in the result, e.g. a computed column of the select.
	/// </summary>
	[Serializable]
	public class COLUMN : SqlConditionObject<object>
	{
		public readonly string Name;

		public COLUMN(string Name)
		{
			this.Name = DBTABLE.Unbracket(Name);
		}

		public override ConditionObjects GetCorrespondingEnum()
		{
			return ConditionObjects.SQL_COLUMN;
		}

		public override void RenderTo(RenderContext ctx)
		{
			ctx.AppendName(Name);
		}
	}

	/// <summary>
	/// The join from a master table to a detail table: the master's key and the detail's foreign
	/// key column.
	/// </summary>
	[Serializable]
	public abstract class RELATION : SqlConditionObject<bool>
	{
		public abstract string ParentTable { get; }
		public abstract string ParentField { get; }
		public abstract string ChildTable { get; }
		public abstract string ChildField { get; }

		/// <summary>
		/// The name of the DataRelation used in expressions.
		/// </summary>
		public string RelationName
		{
			get { return "__R_" + ParentTable + "_" + ChildTable + "_" + ChildField; }
		}

		public override ConditionObjects GetCorrespondingEnum()
		{
			return ConditionObjects.OTHER;
		}
	}

	/// <summary>
	/// A relation over key columns of type <typeparamref name="T"/>; renders as join condition.
	/// </summary>
	[Serializable]
	public class RELATION<T> : RELATION
	{
		public readonly FULLYQUALIFIEDFIELD<T> Parent;
		public readonly FULLYQUALIFIEDFIELD<T> Child;

		public RELATION(FULLYQUALIFIEDFIELD<T> Parent, FULLYQUALIFIEDFIELD<T> Child)
		{
			this.Parent = Parent;
			this.Child = Child;
		}

		public override string ParentTable { get { return Parent.Table; } }
		public override string ParentField { get { return Parent.Field; } }
		public override string ChildTable { get { return Child.Table; } }
		public override string ChildField { get { return Child.Field; } }

		public override SqlConditionObject GetObjectTreeLeftSide()
		{
			return Parent;
		}

		public override SqlConditionObject GetObjectTreeRightSide()
		{
			return Child;
		}

		public override void RenderTo(RenderContext ctx)
		{
			Child.RenderTo(ctx);
			ctx.Sb.Append(" = ");
			Parent.RenderTo(ctx);
		}
	}

	/// <summary>
	/// A field of a detail table, reached through a relation.
	/// </summary>
	public interface IRELATEDFIELD
	{
		RELATION Relation { get; }

		/// <summary>
		/// The field itself, as column of the detail table.
		/// </summary>
		SqlConditionObject AsDBFIELD { get; }
	}

	/// <summary>
	/// A field of a detail table. In SQL it is the field qualified by the detail table; in an
	/// expression it is the column of the related rows, Child(relation).[Field].
	/// </summary>
	[Serializable]
	public class RELATEDFIELD<T> : SqlConditionObject<T>, IRELATEDFIELD
	{
		private readonly RELATION _Relation;
		private readonly DBFIELD<T> _Field;

		public RELATEDFIELD(RELATION Relation, DBFIELD<T> Field)
		{
			_Relation = Relation;
			_Field = Field;
		}

		public RELATION Relation
		{
			get { return _Relation; }
		}

		public SqlConditionObject AsDBFIELD
		{
			get { return _Field; }
		}

		public string FieldName
		{
			get { return _Field.Name; }
		}

		public override ConditionObjects GetCorrespondingEnum()
		{
			return ConditionObjects.SQL_COLUMN;
		}

		public override void RenderTo(RenderContext ctx)
		{
			if (ctx.Expression)
			{
				ctx.Sb.Append("Child(");
				ctx.AppendName(_Relation.RelationName);
				ctx.Sb.Append(").");
				ctx.AppendName(_Field.Name);
			}
			else
			{
				ctx.AppendName(_Relation.ChildTable);
				ctx.Sb.Append('.');
				ctx.AppendName(_Field.Name);
			}
		}
	}
}
