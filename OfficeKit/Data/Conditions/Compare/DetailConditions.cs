using System;
using System.Text;
using IxvoTia.OfficeKit.Data.Conditions.Objects;

namespace IxvoTia.OfficeKit.Data.Conditions.Compare
{
	/// <summary>
	/// The base of the detail conditions, which test the detail rows of a row. In SQL the test is an
	/// EXISTS sub-select over the detail table. In an expression a helper column of the detail
	/// table holds 1 for each detail row passing the test (set up from the <see cref="SubSelectInfo"/>
	/// the rendering adds), and the master row sums it over its children.
	/// </summary>
	[Serializable]
	public abstract class DtlSqlCondition<T> : SqlConditionObject<bool>, IDtlSqlCondition
	{
		public readonly RELATEDFIELD<int> HelperField;
		public readonly SqlConditionObject<bool> Condition;

		protected DtlSqlCondition(RELATEDFIELD<int> HelperField, SqlConditionObject<bool> Condition)
		{
			this.HelperField = HelperField;
			this.Condition = Condition;
		}

		public SqlConditionObject<bool> SubCondtion
		{
			get { return Condition; }
		}

		public string DetailRelationName
		{
			get { return HelperField.Relation.RelationName; }
		}

		public override SqlConditionObject GetObjectTreeLeftSide()
		{
			return Condition;
		}

		public override ConditionObjects GetCorrespondingEnum()
		{
			switch (Condition == null ? ConditionObjects.NONE : Condition.GetCorrespondingEnum())
			{
				case ConditionObjects.EQUAL: return ConditionObjects.DTL_SC_EQUAL;
				case ConditionObjects.NOT_EQUAL: return ConditionObjects.DTL_SC_NOT_EQUAL;
				case ConditionObjects.GREATER_THAN: return ConditionObjects.DTL_SC_GREATER;
				case ConditionObjects.GREATER_THAN_OR_EQUAL: return ConditionObjects.DTL_SC_GREATER_EQUAL;
				case ConditionObjects.LESSER_THAN: return ConditionObjects.DTL_SC_LESS;
				case ConditionObjects.LESSER_THAN_OR_EQUAL: return ConditionObjects.DTL_SC_LESS_EQUAL;
				case ConditionObjects.LIKE: return ConditionObjects.DTL_SC_LIKE;
				default: return ConditionObjects.DTL_SC_COUNT;
			}
		}

		/// <summary>
		/// True: every detail row must pass; false: at least one.
		/// </summary>
		protected abstract bool ForAll { get; }

		public override void RenderTo(RenderContext ctx)
		{
			RELATION rel = HelperField.Relation;
			if (ctx.Expression)
			{
				if (ctx.SubSelectInfos != null)
				{
					StringBuilder helper = new StringBuilder();
					RenderContext inner = new RenderContext(true, ctx.DbType, helper, null, null);
					helper.Append("IIF(");
					Condition.RenderTo(inner);
					helper.Append(", 1, 0)");
					ctx.SubSelectInfos.Add(new SubSelectInfo(rel.ChildTable, HelperField.FieldName, typeof(int), helper.ToString(),
						rel.RelationName, rel.ParentField, rel.ChildField));
				}
				string child = new StringBuilder("Child([").Append(rel.RelationName).Append("]).[").Append(HelperField.FieldName).Append(']').ToString();
				if (ForAll)
					ctx.Sb.Append("(ISNULL(Sum(").Append(child).Append("), 0) = Count(").Append(child).Append("))");
				else
					ctx.Sb.Append("(ISNULL(Sum(").Append(child).Append("), 0) > 0)");
				return;
			}
			ctx.Sb.Append(ForAll ? "(NOT EXISTS (SELECT * FROM " : "(EXISTS (SELECT * FROM ");
			ctx.AppendName(rel.ChildTable);
			ctx.Sb.Append(" WHERE ");
			ctx.AppendName(rel.ChildTable);
			ctx.Sb.Append('.');
			ctx.AppendName(rel.ChildField);
			ctx.Sb.Append(" = ");
			ctx.AppendName(rel.ParentTable);
			ctx.Sb.Append('.');
			ctx.AppendName(rel.ParentField);
			ctx.Sb.Append(ForAll ? " AND NOT (" : " AND (");
			Condition.RenderTo(ctx);
			ctx.Sb.Append(")))");
		}
	}

	/// <summary>
	/// At least one detail row passes the test.
	/// </summary>
	[Serializable]
	public class DtlCONTAINS<T> : DtlSqlCondition<T>
	{
		public DtlCONTAINS(RELATEDFIELD<int> HelperField, SqlConditionObject<bool> Condition) : base(HelperField, Condition) { }
		protected override bool ForAll { get { return false; } }
	}

	/// <summary>
	/// Every detail row passes the test.
	/// </summary>
	[Serializable]
	public class DtlALL<T> : DtlSqlCondition<T>
	{
		public DtlALL(RELATEDFIELD<int> HelperField, SqlConditionObject<bool> Condition) : base(HelperField, Condition) { }
		protected override bool ForAll { get { return true; } }
	}
}
