/*
 * Renders SQL comparisons into the shared string builder of a RenderContext, each one wrapped in
 * its own parentheses. The six binary operators share BinaryCompare<T> and differ only in their
 * operator token and enum tag. LIKE and NOTLIKE, and ISNULL and NOTNULL, each share one RenderTo
 * and differ by a Negated flag. IN renders a field against a value list and turns an empty list
 * into a constant false. Each class reports a ConditionObjects tag, which the detail conditions
 * translate into their own DTL_SC tags.
 */
using System;
using System.Text;
using IxvoTia.OfficeKit.Data.Conditions.Objects;

namespace IxvoTia.OfficeKit.Data.Conditions.Compare
{
	/// <summary>
	/// The common rendering of the binary comparisons: left operator right.
	/// </summary>
	[Serializable]
	public abstract class BinaryCompare<T> : SqlCondition<T, T>
	{
		protected BinaryCompare(SqlConditionObject Left, SqlConditionObject Right)
			: base(Left, Right)
		{
		}

		/// <summary>
		/// The token written between the operands with a space on each side, so EQUAL over fields a
		/// and b renders "(a = b)".
		/// </summary>
		protected abstract string Operator { get; }

		public override void RenderTo(RenderContext ctx)
		{
			// The surrounding parentheses keep each comparison grouped when it is nested inside
			// larger conditions.
			ctx.Sb.Append('(');
			Left.RenderTo(ctx);
			ctx.Sb.Append(' ').Append(Operator).Append(' ');
			Right.RenderTo(ctx);
			ctx.Sb.Append(')');
		}
	}

	[Serializable]
	public class EQUAL<T> : BinaryCompare<T>
	{
		public EQUAL(SqlConditionObject Left, SqlConditionObject Right) : base(Left, Right) { }
		protected override string Operator { get { return "="; } }
		/// <summary>
		/// This tag is what DtlSqlCondition maps to DTL_SC_EQUAL when an EQUAL is its inner
		/// condition.
		/// </summary>
		public override ConditionObjects GetCorrespondingEnum() { return ConditionObjects.EQUAL; }
	}

	[Serializable]
	public class NOTEQUAL<T> : BinaryCompare<T>
	{
		public NOTEQUAL(SqlConditionObject Left, SqlConditionObject Right) : base(Left, Right) { }
		protected override string Operator { get { return "<>"; } }
		public override ConditionObjects GetCorrespondingEnum() { return ConditionObjects.NOT_EQUAL; }
	}

	[Serializable]
	public class LESS<T> : BinaryCompare<T>
	{
		public LESS(SqlConditionObject Left, SqlConditionObject Right) : base(Left, Right) { }
		protected override string Operator { get { return "<"; } }
		public override ConditionObjects GetCorrespondingEnum() { return ConditionObjects.LESSER_THAN; }
	}

	[Serializable]
	public class LESSOREQUAL<T> : BinaryCompare<T>
	{
		public LESSOREQUAL(SqlConditionObject Left, SqlConditionObject Right) : base(Left, Right) { }
		protected override string Operator { get { return "<="; } }
		public override ConditionObjects GetCorrespondingEnum() { return ConditionObjects.LESSER_THAN_OR_EQUAL; }
	}

	[Serializable]
	public class MORE<T> : BinaryCompare<T>
	{
		public MORE(SqlConditionObject Left, SqlConditionObject Right) : base(Left, Right) { }
		protected override string Operator { get { return ">"; } }
		public override ConditionObjects GetCorrespondingEnum() { return ConditionObjects.GREATER_THAN; }
	}

	[Serializable]
	public class MOREOREQUAL<T> : BinaryCompare<T>
	{
		public MOREOREQUAL(SqlConditionObject Left, SqlConditionObject Right) : base(Left, Right) { }
		protected override string Operator { get { return ">="; } }
		public override ConditionObjects GetCorrespondingEnum() { return ConditionObjects.GREATER_THAN_OR_EQUAL; }
	}

	/// <summary>
	/// Pattern match. A '*' in a constant pattern becomes '%' in SQL; expressions take '*' as it
	/// is.
	/// </summary>
	[Serializable]
	public class LIKE : SqlCondition<string, string>
	{
		public LIKE(SqlConditionObject Left, SqlConditionObject Right) : base(Left, Right) { }

		/// <summary>
		/// Subclasses override this to switch the keyword only, so NOTLIKE reuses this rendering
		/// unchanged.
		/// </summary>
		protected virtual bool Negated { get { return false; } }

		public override ConditionObjects GetCorrespondingEnum() { return ConditionObjects.LIKE; }

		public override void RenderTo(RenderContext ctx)
		{
			ctx.Sb.Append('(');
			Left.RenderTo(ctx);
			ctx.Sb.Append(Negated ? " NOT LIKE " : " LIKE ");
			// The pattern flag is saved, set only for the right operand, and restored in finally,
			// so the left side and any outer rendering keep the previous value even if rendering
			// throws.
			bool wasPattern = ctx.LikePattern;
			ctx.LikePattern = true;
			try
			{
				Right.RenderTo(ctx);
			}
			finally
			{
				ctx.LikePattern = wasPattern;
			}
			ctx.Sb.Append(')');
		}
	}

	[Serializable]
	public class NOTLIKE : LIKE
	{
		public NOTLIKE(SqlConditionObject Left, SqlConditionObject Right) : base(Left, Right) { }
		protected override bool Negated { get { return true; } }
		public override ConditionObjects GetCorrespondingEnum() { return ConditionObjects.NOT_LIKE; }
	}

	/// <summary>
	/// The null tests.
	/// </summary>
	[Serializable]
	public class ISNULL<T> : SqlConditionObject<bool>
	{
		public readonly SqlConditionObject Operand;

		public ISNULL(SqlConditionObject Operand)
		{
			this.Operand = Operand;
		}

		/// <summary>
		/// NOTNULL overrides this to get IS NOT NULL from the same RenderTo.
		/// </summary>
		protected virtual bool Negated { get { return false; } }

		public override ConditionObjects GetCorrespondingEnum() { return ConditionObjects.IS_NULL; }

		/// <summary>
		/// Only a left side is reported; a null test has no right operand.
		/// </summary>
		public override SqlConditionObject GetObjectTreeLeftSide() { return Operand; }

		public override void RenderTo(RenderContext ctx)
		{
			ctx.Sb.Append('(');
			Operand.RenderTo(ctx);
			// The suffix also closes the parenthesis opened above.
			ctx.Sb.Append(Negated ? " IS NOT NULL)" : " IS NULL)");
		}
	}

	[Serializable]
	public class NOTNULL<T> : ISNULL<T>
	{
		public NOTNULL(SqlConditionObject Operand) : base(Operand) { }
		protected override bool Negated { get { return true; } }
		public override ConditionObjects GetCorrespondingEnum() { return ConditionObjects.IS_NOT_NULL; }
	}

	/// <summary>
	/// Membership in a list of values. An empty list matches nothing.
	/// </summary>
	[Serializable]
	public class IN<T> : SqlConditionObject<bool>
	{
		public readonly SqlConditionObject Field;
		public readonly SqlConditionObjectArray<T> Values;

		public IN(SqlConditionObject Field, SqlConditionObjectArray<T> Values)
		{
			this.Field = Field;
			// A null list is replaced by an empty array, so RenderTo can always enumerate Values.
			this.Values = Values ?? new SqlConditionObjectArray<T>();
		}

		public IN(SqlConditionObject Field, params SqlConditionObject<T>[] Values)
			: this(Field, new SqlConditionObjectArray<T>(Values))
		{
		}

		public override ConditionObjects GetCorrespondingEnum() { return ConditionObjects.IN; }

		public override SqlConditionObject GetObjectTreeLeftSide() { return Field; }

		public override SqlConditionObject GetObjectTreeRightSide() { return Values; }

		public override void RenderTo(RenderContext ctx)
		{
			// Only non-null entries count, so a list holding nothing but nulls is treated as
			// empty.
			bool any = false;
			foreach (SqlConditionObject<T> v in Values)
			{
				if (v != null)
				{
					any = true;
					break;
				}
			}
			if (!any)
			{
				// With no usable value the whole test renders as the constant false instead of an
				// empty IN list; for example IN(f, null, null) matches no row.
				CONST_LITERAL.FALSE_BOOL.RenderTo(ctx);
				return;
			}
			ctx.Sb.Append('(');
			Field.RenderTo(ctx);
			ctx.Sb.Append(" IN (");
			// The value array renders its own members between the IN parentheses.
			Values.RenderTo(ctx);
			ctx.Sb.Append("))");
		}
	}
}
