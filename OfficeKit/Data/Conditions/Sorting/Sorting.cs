using System;
using System.Collections.Generic;
using System.Text;

namespace IxvoTia.OfficeKit.Data.Conditions.Sorting
{
	/// <summary>
	/// The direction of one sort key.
	/// </summary>
	[Serializable]
	public enum Sorting
	{
		ASC,
		DESC,
	}

	/// <summary>
	/// One sort key: a field and its direction.
	/// </summary>
	[Serializable]
	public abstract class SortingKey<T> : SqlConditionObject<Sorting>
	{
		public readonly SqlConditionObject Field;

		protected SortingKey(SqlConditionObject Field)
		{
			this.Field = Field;
		}

		public abstract Sorting Direction { get; }

		public override ConditionObjects GetCorrespondingEnum() { return ConditionObjects.SORTING; }

		public override SqlConditionObject GetObjectTreeLeftSide() { return Field; }

		public override void RenderTo(RenderContext ctx)
		{
			Field.RenderTo(ctx);
			bool asc = Direction == Sorting.ASC;
			if (ctx.InvertSorting)
				asc = !asc;
			ctx.Sb.Append(asc ? " ASC" : " DESC");
		}
	}

	[Serializable]
	public class ASC<T> : SortingKey<T>
	{
		public ASC(SqlConditionObject<T> Field) : base(Field) { }
		public override Sorting Direction { get { return Sorting.ASC; } }
	}

	[Serializable]
	public class DESC<T> : SortingKey<T>
	{
		public DESC(SqlConditionObject<T> Field) : base(Field) { }
		public override Sorting Direction { get { return Sorting.DESC; } }
	}

	/// <summary>
	/// A sorting of several keys, rendered as "key1 ASC, key2 DESC"; empty when without keys.
	/// </summary>
	[Serializable]
	public class SORT : SqlConditionObject<Sorting>
	{
		/// <summary>
		/// The sorting without keys.
		/// </summary>
		public static readonly SORT Empty = new SORT();

		public readonly SqlConditionObjectArray<Sorting> Keys;

		public SORT()
			: this(new SqlConditionObjectArray<Sorting>())
		{
		}

		public SORT(params SqlConditionObject<Sorting>[] Keys)
			: this(new SqlConditionObjectArray<Sorting>(Keys))
		{
		}

		public SORT(SqlConditionObjectArray<Sorting> Keys)
		{
			this.Keys = Keys ?? new SqlConditionObjectArray<Sorting>();
		}

		public bool IsEmpty
		{
			get
			{
				foreach (SqlConditionObject<Sorting> k in Keys)
					if (k != null)
						return false;
				return true;
			}
		}

		public override ConditionObjects GetCorrespondingEnum() { return ConditionObjects.SORTING; }

		public override SqlConditionObject GetObjectTreeLeftSide() { return Keys; }

		public override void RenderTo(RenderContext ctx)
		{
			Keys.RenderJoined(ctx, ", ");
		}

		/// <summary>
		/// Renders the keys with every direction reversed.
		/// </summary>
		public StringBuilder RenderInverted<TRendering>(StringBuilder sb, List<object> Parameters, List<object> SubSelectInfos)
			where TRendering : RenderingAttribute
		{
			RenderContext ctx = new RenderContext(typeof(TRendering) == typeof(EXPRESSION_RenderingAttribute), DataBaseTypes.Access2000, sb, Parameters, SubSelectInfos);
			ctx.InvertSorting = true;
			RenderTo(ctx);
			return ctx.Sb;
		}

		/// <summary>
		/// Appends " ORDER BY keys" when there are keys, otherwise nothing.
		/// </summary>
		public StringBuilder RenderIncludingORDERBY<TRendering>(StringBuilder sb, bool Inverted, List<object> Parameters)
			where TRendering : RenderingAttribute
		{
			if (IsEmpty)
				return sb;
			sb.Append(" ORDER BY ");
			return Inverted ? RenderInverted<TRendering>(sb, Parameters, null) : Render<TRendering>(sb, Parameters, null);
		}
	}
}
