using System;
using System.Collections.Generic;
using IxvoTia.OfficeKit.Data.Conditions.Objects;

namespace IxvoTia.OfficeKit.Data.Conditions.Logic
{
	/// <summary>
	/// The conjunction of two conditions. A null side is left out.
	/// </summary>
	[Serializable]
	public class AND : SqlConditionObject<bool>
	{
		public readonly SqlConditionObject<bool> Left;
		public readonly SqlConditionObject<bool> Right;

		public AND(SqlConditionObject<bool> Left, SqlConditionObject<bool> Right)
		{
			this.Left = Left;
			this.Right = Right;
		}

		/// <summary>
		/// Untyped sides must be truth-valued conditions; others are wrapped.
		/// </summary>
		public AND(SqlConditionObject Left, SqlConditionObject Right)
			: this(AsBool(Left), AsBool(Right))
		{
		}

		internal static SqlConditionObject<bool> AsBool(SqlConditionObject Condition)
		{
			if (Condition == null)
				return null;
			return Condition as SqlConditionObject<bool> ?? new WrappedSqlConditionObject(Condition);
		}

		protected virtual string Operator { get { return " AND "; } }

		public override ConditionObjects GetCorrespondingEnum() { return ConditionObjects.ALL; }

		public override SqlConditionObject GetObjectTreeLeftSide() { return Left; }

		public override SqlConditionObject GetObjectTreeRightSide() { return Right; }

		public override void RenderTo(RenderContext ctx)
		{
			new SqlConditionObjectArray<bool>(Left, Right).RenderCombined(ctx, Operator, CONST_LITERAL.TRUE_BOOL);
		}
	}

	/// <summary>
	/// The disjunction of two conditions. A null side is left out.
	/// </summary>
	[Serializable]
	public class OR : AND
	{
		public OR(SqlConditionObject<bool> Left, SqlConditionObject<bool> Right) : base(Left, Right) { }

		public OR(SqlConditionObject Left, SqlConditionObject Right) : base(Left, Right) { }

		protected override string Operator { get { return " OR "; } }

		public override ConditionObjects GetCorrespondingEnum() { return ConditionObjects.ANY; }
	}

	/// <summary>
	/// The negation of a condition.
	/// </summary>
	[Serializable]
	public class NOT : SqlConditionObject<bool>
	{
		public readonly SqlConditionObject<bool> Operand;

		public NOT(SqlConditionObject<bool> Operand)
		{
			this.Operand = Operand;
		}

		public override ConditionObjects GetCorrespondingEnum() { return ConditionObjects.NOT; }

		public override SqlConditionObject GetObjectTreeLeftSide() { return Operand; }

		public override void RenderTo(RenderContext ctx)
		{
			ctx.Sb.Append("(NOT ");
			(Operand ?? CONST_LITERAL.TRUE_BOOL).RenderTo(ctx);
			ctx.Sb.Append(')');
		}
	}

	/// <summary>
	/// All of a list of conditions. An empty list is neutral: it renders as TRUE.
	/// </summary>
	[Serializable]
	public class ALL : SqlConditionObject<bool>
	{
		public readonly SqlConditionObjectArray<bool> Operands;

		public ALL(SqlConditionObjectArray<bool> Operands)
		{
			this.Operands = Operands ?? new SqlConditionObjectArray<bool>();
		}

		public ALL(params SqlConditionObject<bool>[] Operands)
			: this(new SqlConditionObjectArray<bool>(Operands))
		{
		}

		protected virtual string Operator { get { return " AND "; } }

		protected virtual SqlConditionObject Neutral { get { return CONST_LITERAL.TRUE_BOOL; } }

		public override ConditionObjects GetCorrespondingEnum() { return ConditionObjects.ALL_OF; }

		public override SqlConditionObject GetObjectTreeLeftSide() { return Operands; }

		public override void RenderTo(RenderContext ctx)
		{
			Operands.RenderCombined(ctx, Operator, Neutral);
		}
	}

	/// <summary>
	/// Any of a list of conditions. An empty list is neutral: it renders as TRUE, so an empty
	/// selection does not hide every row.
	/// </summary>
	[Serializable]
	public class ANY : ALL
	{
		public ANY(SqlConditionObjectArray<bool> Operands) : base(Operands) { }

		public ANY(params SqlConditionObject<bool>[] Operands) : base(Operands) { }

		protected override string Operator { get { return " OR "; } }

		public override ConditionObjects GetCorrespondingEnum() { return ConditionObjects.ANY_OF; }
	}
}
