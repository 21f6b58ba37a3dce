using System;
using System.Text;

namespace IxvoTia.OfficeKit.Data.Conditions.Objects
{
	/// <summary>
	/// The two values of a bit (Yes/No) field.
	/// </summary>
	[Serializable]
	public enum eBit
	{
		_0 = 0,
		_1 = 1,
		SET = _1,
	}

	/// <summary>
	/// A constant bit value.
	/// </summary>
	[Serializable]
	public class BIT : LITERAL<eBit>
	{
		public BIT(eBit Value)
			: base(Value)
		{
		}
	}

	/// <summary>
	/// A constant value, always written inline.
	/// </summary>
	[Serializable]
	public class LITERAL<T> : SqlConditionObject<T>, System.Runtime.Serialization.IObjectReference
	{
		public readonly T Value;

		public LITERAL(T Value)
		{
			this.Value = Value;
		}

		/// <summary>
		/// A read-back truth or bit constant is the shared constant of <see cref="CONST_LITERAL"/>,
		/// so it compares equal by reference.
		/// </summary>
		object System.Runtime.Serialization.IObjectReference.GetRealObject(System.Runtime.Serialization.StreamingContext context)
		{
			if (GetType() != typeof(LITERAL<T>))
				return this;
			object v = Value;
			if (v is bool)
				return (bool)v ? CONST_LITERAL.TRUE_BOOL : CONST_LITERAL.FALSE_BOOL;
			if (v is eBit)
				return (eBit)v == eBit._0 ? CONST_LITERAL.FALSE_BIT : CONST_LITERAL.TRUE_BIT;
			return this;
		}

		public override ConditionObjects GetCorrespondingEnum()
		{
			return ConditionObjects.CONST_LITERAL;
		}

		public override object GetValueObject()
		{
			return Value;
		}

		/// <summary>
		/// A truth value stands as a condition of its own: (1=1) or (1=0) in SQL, TRUE or FALSE in
		/// expressions.
		/// </summary>
		public override void RenderTo(RenderContext ctx)
		{
			object v = Value;
			if (v is bool && !ctx.Expression)
				ctx.Sb.Append((bool)v ? "(1=1)" : "(1=0)");
			else
				ctx.AppendValue(Value, false);
		}
	}

	/// <summary>
	/// A value handed to the database as parameter where a parameter list is given; without a list
	/// it is written inline.
	/// </summary>
	[Serializable]
	public class PARAMETER<T> : SqlConditionObject<T>
	{
		public readonly T Value;

		public PARAMETER(T Value)
		{
			this.Value = Value;
		}

		public override ConditionObjects GetCorrespondingEnum()
		{
			return ConditionObjects.CONST_LITERAL;
		}

		public override object GetValueObject()
		{
			return Value;
		}

		public override void RenderTo(RenderContext ctx)
		{
			ctx.AppendValue(Value, true);
		}
	}

	/// <summary>
	/// The constants of truth and bit values. TRUE_BOOL is the neutral condition.
	/// </summary>
	public static class CONST_LITERAL
	{
		public static readonly LITERAL<bool> TRUE_BOOL = new LITERAL<bool>(true);
		public static readonly LITERAL<bool> FALSE_BOOL = new LITERAL<bool>(false);
		public static readonly LITERAL<eBit> TRUE_BIT = new LITERAL<eBit>(eBit._1);
		public static readonly LITERAL<eBit> FALSE_BIT = new LITERAL<eBit>(eBit._0);
	}

	/// <summary>
	/// A date relative to the day of rendering, e.g. "seven days ago".
	/// </summary>
	[Serializable]
	public class RELATIVEDATELITERAL : SqlConditionObject<DateTime>
	{
		public readonly DateOffset Offset;

		public RELATIVEDATELITERAL(DateOffset Offset)
		{
			this.Offset = Offset;
		}

		public override ConditionObjects GetCorrespondingEnum()
		{
			return ConditionObjects.CONST_LITERAL;
		}

		public override object GetValueObject()
		{
			return Offset;
		}

		public override void RenderTo(RenderContext ctx)
		{
			ctx.AppendValue(Offset.GetResultDateTime(), true);
		}
	}
}
