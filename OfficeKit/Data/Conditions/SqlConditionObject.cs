using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using IxvoTia.OfficeKit.Data.Conditions.Objects;

namespace IxvoTia.OfficeKit.Data.Conditions
{
	/// <summary>
	/// Marks the target a condition tree is rendered for.
	/// </summary>
	[AttributeUsage(AttributeTargets.All)]
	public abstract class RenderingAttribute : Attribute
	{
	}

	/// <summary>
	/// Renders to the WHERE part of an SQL statement. Values go into the parameter list when one
	/// is given, otherwise they are written inline in the dialect of the database type.
	/// </summary>
	public sealed class WHERE_RenderingAttribute : RenderingAttribute
	{
	}

	/// <summary>
	/// Renders to the syntax of <see cref="System.Data.DataColumn.Expression"/>; values are always
	/// written inline.
	/// </summary>
	public sealed class EXPRESSION_RenderingAttribute : RenderingAttribute
	{
	}

	/// <summary>
	/// The kind of a condition object, as the filter editor reads a condition tree back. NOT is
	/// carried as the negative of its child's kind, so the combining kinds stay positive and NONE
	/// sits between them and their negatives.
	/// </summary>
	public enum ConditionObjects
	{
		NONE = 0,
		ALL,
		ANY,
		AND = ALL,
		OR = ANY,
		ALL_OF,
		ANY_OF,
		NOT,
		EQUAL,
		NOT_EQUAL,
		GREATER_THAN,
		GREATER_THAN_OR_EQUAL,
		LESSER_THAN,
		LESSER_THAN_OR_EQUAL,
		LIKE,
		NOT_LIKE,
		IS_NULL,
		IS_NOT_NULL,
		IN,
		DTL_SC_EQUAL,
		DTL_SC_NOT_EQUAL,
		DTL_SC_GREATER,
		DTL_SC_GREATER_EQUAL,
		DTL_SC_LESS,
		DTL_SC_LESS_EQUAL,
		DTL_SC_LIKE,
		DTL_SC_COUNT,
		DTL_SC_COUNT_DISTINCT,
		SQL_COLUMN,
		SQL_TABLE,
		CONST_LITERAL,
		PARAMETER,
		ARITHMETIC,
		FUNCTION,
		SORTING,
		ARRAY,
		OTHER,
	}

	/// <summary>
	/// The state of one rendering pass: the target, the SQL dialect, the buffer and the lists
	/// parameters and sub-select infos are collected in.
	/// </summary>
	public sealed class RenderContext
	{
		public readonly bool Expression;
		public readonly DataBaseTypes DbType;
		public readonly StringBuilder Sb;
		public readonly List<object> Parameters;
		public readonly List<object> SubSelectInfos;

		/// <summary>
		/// Set while the pattern of a LIKE is rendered: '*' in strings becomes '%' in SQL; a bracketed "[*]" stays literal.
		/// </summary>
		public bool LikePattern;

		/// <summary>
		/// Set while a sorting is rendered in the reverse order.
		/// </summary>
		public bool InvertSorting;

		public RenderContext(bool Expression, DataBaseTypes DbType, StringBuilder Sb, List<object> Parameters, List<object> SubSelectInfos)
		{
			this.Expression = Expression;
			this.DbType = DbType;
			this.Sb = Sb ?? new StringBuilder();
			this.Parameters = Parameters;
			this.SubSelectInfos = SubSelectInfos;
		}

		public bool IsAccess
		{
			get { return DataBaseTypeProperties.IsAccess(DbType); }
		}

		/// <summary>
		/// Writes a value either as parameter placeholder or inline.
		/// </summary>
		public void AppendValue(object Value, bool PreferParameter)
		{
			if (Value is DateOffset)
				Value = ((DateOffset)Value).GetResultDateTime();
			if (Value is eBit)
				Value = (eBit)Value == eBit._1;
			if (LikePattern && !Expression && Value is string)
				Value = System.Text.RegularExpressions.Regex.Replace((string)Value, @"(?<!\[)\*", "%");
			if (!Expression && Parameters != null && PreferParameter && Value != null && !(Value is DBNull))
			{
				Parameters.Add(Value);
				if (IsAccess)
					Sb.Append('?');
				else
					Sb.Append("@P").Append(Parameters.Count - 1);
				return;
			}
			AppendLiteral(Value);
		}

		/// <summary>
		/// Writes a value inline in the syntax of the target.
		/// </summary>
		public void AppendLiteral(object Value)
		{
			if (Value == null || Value is DBNull)
			{
				Sb.Append("NULL");
				return;
			}
			if (Value is DateOffset)
				Value = ((DateOffset)Value).GetResultDateTime();
			if (Value is eBit)
				Value = (eBit)Value == eBit._1;
			if (LikePattern && !Expression && Value is string)
				Value = System.Text.RegularExpressions.Regex.Replace((string)Value, @"(?<!\[)\*", "%");
			if (Value is string || Value is char || Value is Guid)
			{
				Sb.Append('\'').Append(Value.ToString().Replace("'", "''")).Append('\'');
			}
			else if (Value is bool)
			{
				bool b = (bool)Value;
				if (Expression)
					Sb.Append(b ? "TRUE" : "FALSE");
				else if (IsAccess)
					Sb.Append(b ? "True" : "False");
				else
					Sb.Append(b ? '1' : '0');
			}
			else if (Value is DateTime)
			{
				DateTime d = (DateTime)Value;
				if (Expression || IsAccess)
					Sb.Append('#').Append(d.ToString("MM'/'dd'/'yyyy HH':'mm':'ss", CultureInfo.InvariantCulture)).Append('#');
				else
					Sb.Append('\'').Append(d.ToString("yyyy'-'MM'-'dd'T'HH':'mm':'ss", CultureInfo.InvariantCulture)).Append('\'');
			}
			else if (Value is Enum)
			{
				Sb.Append(System.Convert.ToInt64(Value, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture));
			}
			else if (Value is IFormattable)
			{
				Sb.Append(((IFormattable)Value).ToString(null, CultureInfo.InvariantCulture));
			}
			else
			{
				Sb.Append('\'').Append(Value.ToString().Replace("'", "''")).Append('\'');
			}
		}

		/// <summary>
		/// Writes a name in brackets, doubling closing brackets inside it.
		/// </summary>
		public void AppendName(string Name)
		{
			Sb.Append('[').Append(Name.Replace("]", "]]")).Append(']');
		}
	}

	/// <summary>
	/// The base of every node of a condition tree. The tree is rendered either to the WHERE part of
	/// an SQL statement or to a DataColumn expression.
	/// </summary>
	[Serializable]
	public abstract class SqlConditionObject
	{
		/// <summary>
		/// The type of the value this node gives.
		/// </summary>
		public abstract Type ValueType { get; }

		/// <summary>
		/// Renders the tree for the target named by <typeparamref name="TRendering"/>, in the dialect
		/// of the Access databases used by default.
		/// </summary>
		public StringBuilder Render<TRendering>(StringBuilder sb, List<object> Parameters, List<object> SubSelectInfos)
			where TRendering : RenderingAttribute
		{
			RenderContext ctx = new RenderContext(typeof(TRendering) == typeof(EXPRESSION_RenderingAttribute), DataBaseTypes.Access2000, sb, Parameters, SubSelectInfos);
			RenderTo(ctx);
			return ctx.Sb;
		}

		/// <summary>
		/// Renders the tree as SQL in the dialect of <paramref name="DbType"/>.
		/// </summary>
		public StringBuilder RenderSql(DataBaseTypes DbType, StringBuilder sb, List<object> Parameters)
		{
			RenderContext ctx = new RenderContext(false, DbType, sb, Parameters, null);
			RenderTo(ctx);
			return ctx.Sb;
		}

		public abstract void RenderTo(RenderContext ctx);

		public virtual ConditionObjects GetCorrespondingEnum()
		{
			return ConditionObjects.OTHER;
		}

		public virtual SqlConditionObject GetObjectTreeLeftSide()
		{
			return null;
		}

		public virtual SqlConditionObject GetObjectTreeRightSide()
		{
			return null;
		}

		/// <summary>
		/// The constant value of a literal node; null for every other node.
		/// </summary>
		public virtual object GetValueObject()
		{
			return null;
		}

		public override string ToString()
		{
			return Render<WHERE_RenderingAttribute>(new StringBuilder(), null, null).ToString();
		}

		/// <summary>
		/// The tree in the form the memento serializer stores.
		/// </summary>
		public SimmoTech.Utils.Serialization.IOwnedDataSerializable[] GetSqlConditionSerialization()
		{
			return new SimmoTech.Utils.Serialization.IOwnedDataSerializable[] { new SqlConditionSerialization(this) };
		}

		/// <summary>
		/// The tree stored by <see cref="GetSqlConditionSerialization"/>; null for no data.
		/// </summary>
		public static SqlConditionObject BuildObjectTree(SimmoTech.Utils.Serialization.IOwnedDataSerializable[] Serialization)
		{
			if (Serialization == null)
				return null;
			foreach (SimmoTech.Utils.Serialization.IOwnedDataSerializable part in Serialization)
			{
				SqlConditionSerialization s = part as SqlConditionSerialization;
				if (s != null)
					return s.Condition;
			}
			return null;
		}
	}

	/// <summary>
	/// A condition tree as stored data: the binary-serialized tree.
	/// </summary>
	[Serializable]
	public sealed class SqlConditionSerialization : SimmoTech.Utils.Serialization.IOwnedDataSerializableAndRecreatable
	{
		private SqlConditionObject _Condition;

		public SqlConditionSerialization()
		{
		}

		public SqlConditionSerialization(SqlConditionObject Condition)
		{
			_Condition = Condition;
		}

		public SqlConditionObject Condition
		{
			get { return _Condition; }
		}

		public void SerializeOwnedData(SimmoTech.Utils.Serialization.SerializationWriter writer, object context)
		{
			byte[] data = null;
			if (_Condition != null)
			{
				using (System.IO.MemoryStream ms = new System.IO.MemoryStream())
				{
					new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter().Serialize(ms, _Condition);
					data = ms.ToArray();
				}
			}
			writer.Write(data ?? new byte[0]);
		}

		public void DeserializeOwnedData(SimmoTech.Utils.Serialization.SerializationReader reader, object context)
		{
			byte[] data = reader.ReadByteArray();
			if (data == null || data.Length == 0)
			{
				_Condition = null;
				return;
			}
			using (System.IO.MemoryStream ms = new System.IO.MemoryStream(data))
				_Condition = (SqlConditionObject)new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter().Deserialize(ms);
		}
	}

	/// <summary>
	/// A condition node giving a value of type <typeparamref name="T"/>.
	/// </summary>
	[Serializable]
	public abstract class SqlConditionObject<T> : SqlConditionObject
	{
		/// <summary>
		/// True for no condition and for the neutral condition TRUE.
		/// </summary>
		public static bool IsNullOrTRUE(SqlConditionObject Condition)
		{
			WrappedSqlConditionObject w = Condition as WrappedSqlConditionObject;
			if (w != null)
				return IsNullOrTRUE(w.Condition);
			LITERAL<bool> literal = Condition as LITERAL<bool>;
			return Condition == null || (literal != null && literal.Value);
		}

		/// <summary>
		/// True for no condition and for the condition FALSE.
		/// </summary>
		public static bool IsNullOrFALSE(SqlConditionObject Condition)
		{
			WrappedSqlConditionObject w = Condition as WrappedSqlConditionObject;
			if (w != null)
				return IsNullOrFALSE(w.Condition);
			LITERAL<bool> literal = Condition as LITERAL<bool>;
			return Condition == null || (literal != null && !literal.Value);
		}

		public override Type ValueType
		{
			get { return typeof(T); }
		}
	}

	/// <summary>
	/// A list of nodes of one value type, e.g. the operands of ALL/ANY or the values of IN.
	/// </summary>
	[Serializable]
	public class SqlConditionObjectArray<T> : SqlConditionObject, IEnumerable<SqlConditionObject<T>>
	{
		private readonly SqlConditionObject<T>[] Items;

		public SqlConditionObjectArray(params SqlConditionObject<T>[] Items)
		{
			this.Items = Items ?? new SqlConditionObject<T>[0];
		}

		public SqlConditionObjectArray(IEnumerable<SqlConditionObject<T>> Items)
			: this(new List<SqlConditionObject<T>>(Items).ToArray())
		{
		}

		public int Length
		{
			get { return Items.Length; }
		}

		public SqlConditionObject<T> this[int Index]
		{
			get { return Items[Index]; }
		}

		public override Type ValueType
		{
			get { return typeof(T[]); }
		}

		public override ConditionObjects GetCorrespondingEnum()
		{
			return ConditionObjects.ARRAY;
		}

		/// <summary>
		/// Renders the non-null items separated by commas.
		/// </summary>
		public override void RenderTo(RenderContext ctx)
		{
			RenderJoined(ctx, ", ");
		}

		/// <summary>
		/// Renders the non-null items, each in parentheses, separated by <paramref name="Separator"/>.
		/// Returns the count of items written.
		/// </summary>
		public int RenderJoined(RenderContext ctx, string Separator, bool Parenthesize = false)
		{
			int n = 0;
			foreach (SqlConditionObject<T> item in Items)
			{
				if (item == null)
					continue;
				if (n++ > 0)
					ctx.Sb.Append(Separator);
				if (Parenthesize)
					ctx.Sb.Append('(');
				item.RenderTo(ctx);
				if (Parenthesize)
					ctx.Sb.Append(')');
			}
			return n;
		}

		/// <summary>
		/// Renders the non-null items joined by <paramref name="Separator"/> in one pair of
		/// parentheses; with no items it renders <paramref name="Neutral"/>.
		/// </summary>
		public void RenderCombined(RenderContext ctx, string Separator, SqlConditionObject Neutral)
		{
			int count = 0;
			foreach (SqlConditionObject<T> item in Items)
				if (item != null)
					count++;
			if (count == 0)
			{
				Neutral.RenderTo(ctx);
				return;
			}
			if (count == 1)
			{
				RenderJoined(ctx, Separator);
				return;
			}
			ctx.Sb.Append('(');
			RenderJoined(ctx, Separator, true);
			ctx.Sb.Append(')');
		}

		public IEnumerator<SqlConditionObject<T>> GetEnumerator()
		{
			return ((IEnumerable<SqlConditionObject<T>>)Items).GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return Items.GetEnumerator();
		}
	}

	/// <summary>
	/// Wraps any condition as a truth-valued one, e.g. to hand an untyped condition on where a
	/// <see cref="SqlConditionObject{T}"/> of bool is required.
	/// </summary>
	[Serializable]
	public sealed class WrappedSqlConditionObject : SqlConditionObject<bool>
	{
		public readonly SqlConditionObject Condition;

		public WrappedSqlConditionObject(SqlConditionObject Condition)
		{
			this.Condition = Condition;
		}

		public override ConditionObjects GetCorrespondingEnum()
		{
			return Condition == null ? ConditionObjects.OTHER : Condition.GetCorrespondingEnum();
		}

		public override SqlConditionObject GetObjectTreeLeftSide()
		{
			return Condition == null ? null : Condition.GetObjectTreeLeftSide();
		}

		public override SqlConditionObject GetObjectTreeRightSide()
		{
			return Condition == null ? null : Condition.GetObjectTreeRightSide();
		}

		public override void RenderTo(RenderContext ctx)
		{
			if (Condition == null)
				Objects.CONST_LITERAL.TRUE_BOOL.RenderTo(ctx);
			else
				Condition.RenderTo(ctx);
		}
	}

	/// <summary>
	/// A detail condition: a test over the rows of a detail table related to the row tested.
	/// </summary>
	public interface IDtlSqlCondition
	{
		/// <summary>
		/// The test each detail row is put to.
		/// </summary>
		SqlConditionObject<bool> SubCondtion { get; }

		/// <summary>
		/// The name of the relation from the tested table to the detail table.
		/// </summary>
		string DetailRelationName { get; }
	}

	/// <summary>
	/// The base of the comparisons of a field of type <typeparamref name="TField"/> with a value
	/// of type <typeparamref name="TValue"/>.
	/// </summary>
	[Serializable]
	public abstract class SqlCondition<TField, TValue> : SqlConditionObject<bool>
	{
		public readonly SqlConditionObject Left;
		public readonly SqlConditionObject Right;

		protected SqlCondition(SqlConditionObject Left, SqlConditionObject Right)
		{
			this.Left = Left;
			this.Right = Right;
		}

		public override SqlConditionObject GetObjectTreeLeftSide()
		{
			return Left;
		}

		public override SqlConditionObject GetObjectTreeRightSide()
		{
			return Right;
		}
	}

	/// <summary>
	/// Reads the operand types out of condition types.
	/// </summary>
	public static class SqlConditionAnalysis
	{
		/// <summary>
		/// True for a generic condition type; gives its value type, null for an open definition.
		/// </summary>
		public static bool GetSqlConditionTypes(Type ConditionType, out Type BaseType)
		{
			BaseType = null;
			if (ConditionType == null || !ConditionType.IsGenericType || !typeof(SqlConditionObject).IsAssignableFrom(ConditionType))
				return false;
			Type arg = ConditionType.GetGenericArguments()[0];
			BaseType = arg.IsGenericParameter ? null : arg;
			return true;
		}

		/// <summary>
		/// True for a comparison of a field with a value; gives the field type and the value type,
		/// each null while open. A comparison over a date offset compares a DateTime field.
		/// </summary>
		public static bool GetSqlConditionTypes(Type ConditionType, out Type BaseType, out Type ParameterType)
		{
			BaseType = null;
			ParameterType = null;
			for (Type t = ConditionType; t != null; t = t.BaseType)
			{
				if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(SqlCondition<,>))
				{
					Type[] args = t.GetGenericArguments();
					BaseType = args[0].IsGenericParameter ? null : args[0];
					ParameterType = args[1].IsGenericParameter ? null : args[1];
					if (BaseType == typeof(DateOffset) || BaseType == typeof(DateOffsetExtra))
						BaseType = typeof(DateTime);
					return true;
				}
			}
			return false;
		}
	}
}
