/*
 * Builds arithmetic nodes of a condition tree. The shared base renders both operands around an
 * infix operator in one pair of parentheses and reports them as the tree's left and right sides;
 * each subclass supplies only the operator text.
 */
using System;

namespace IxvoTia.OfficeKit.Data.Conditions.Math
{
	/// <summary>
	/// The common rendering of the arithmetic operators: (left operator right).
	/// </summary>
	[Serializable]
	public abstract class ArithmeticOperation<T> : SqlConditionObject<T>
	{
		public readonly SqlConditionObject<T> Left;
		public readonly SqlConditionObject<T> Right;

		protected ArithmeticOperation(SqlConditionObject<T> Left, SqlConditionObject<T> Right)
		{
			this.Left = Left;
			this.Right = Right;
		}

		protected abstract string Operator { get; }

		public override ConditionObjects GetCorrespondingEnum() { return ConditionObjects.ARITHMETIC; }

		public override SqlConditionObject GetObjectTreeLeftSide() { return Left; }

		public override SqlConditionObject GetObjectTreeRightSide() { return Right; }

		public override void RenderTo(RenderContext ctx)
		{
			// The outer parentheses keep nesting explicit without precedence rules, e.g.
			// MUL(ADD(a, b), c) renders as (([a] + [b]) * [c]).
			ctx.Sb.Append('(');
			Left.RenderTo(ctx);
			ctx.Sb.Append(' ').Append(Operator).Append(' ');
			Right.RenderTo(ctx);
			ctx.Sb.Append(')');
		}
	}

	/// <summary>
	/// Sum of numbers, or the concatenation of strings.
	/// </summary>
	[Serializable]
	public class ADD<T> : ArithmeticOperation<T>
	{
		public ADD(SqlConditionObject<T> Left, SqlConditionObject<T> Right) : base(Left, Right) { }
		protected override string Operator { get { return "+"; } }
	}

	/// <summary>
	/// Product of two values, rendered as (left * right).
	/// </summary>
	[Serializable]
	public class MUL<T> : ArithmeticOperation<T>
	{
		public MUL(SqlConditionObject<T> Left, SqlConditionObject<T> Right) : base(Left, Right) { }
		protected override string Operator { get { return "*"; } }
	}
}
