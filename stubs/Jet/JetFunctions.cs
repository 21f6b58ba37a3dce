// Stand-in for the built-in functions of the Microsoft Jet 4.0 engine that the program's SQL
// calls (Now, Date, IIf, IsNull, Nz, CStr, conversions, date parts, the aggregates First and Last) and its LIKE, as SQLite functions.
using System;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;

namespace IxvoTia.Jet
{
	/// <summary>
	/// A Jet function called by SQLite. An exception (a value that does not convert, a broken pattern) must not leave
	/// the call: it would unwind past SQLite's frames and leave the connection's lock taken, so that every other thread
	/// on the connection, and the finalizer closing it, waits for ever. It is returned, which SQLite reports as the
	/// statement's error (a SqliteException of the command), as Jet reports a function's error.
	/// </summary>
	internal abstract class JetScalarFunction : SqliteFunction
	{
		public sealed override object Invoke(object[] args)
		{
			try
			{
				return Call(args);
			}
			catch (Exception ex)
			{
				return ex;
			}
		}

		protected abstract object Call(object[] args);
	}

	internal static class JetFunctions
	{
		private static bool Registered;

		internal static void Register()
		{
			if (Registered)
				return;
			Registered = true;
			foreach (Type t in typeof(JetFunctions).GetNestedTypes(System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public))
				if (typeof(SqliteFunction).IsAssignableFrom(t))
					SqliteFunction.RegisterFunction(t);
		}

		internal static string Format(DateTime d)
		{
			return d.ToString("yyyy'-'MM'-'dd HH':'mm':'ss", CultureInfo.InvariantCulture);
		}

		private static DateTime? ToDate(object v)
		{
			if (v == null || v is DBNull)
				return null;
			if (v is DateTime)
				return (DateTime)v;
			DateTime d;
			if (DateTime.TryParse(Convert.ToString(v, CultureInfo.InvariantCulture), CultureInfo.InvariantCulture, DateTimeStyles.None, out d))
				return d;
			return null;
		}

		private static bool IsTrue(object v)
		{
			if (v == null || v is DBNull)
				return false;
			if (v is string)
				return ((string)v).Length > 0 && (string)v != "0";
			return Convert.ToDouble(v, CultureInfo.InvariantCulture) != 0;
		}

		[SqliteFunction(Name = "NOW", Arguments = 0, FuncType = FunctionType.Scalar)]
		private sealed class Now : JetScalarFunction
		{
			protected override object Call(object[] args) { return Format(DateTime.Now); }
		}

		[SqliteFunction(Name = "DATE", Arguments = 0, FuncType = FunctionType.Scalar)]
		private sealed class Today : JetScalarFunction
		{
			protected override object Call(object[] args) { return Format(DateTime.Today); }
		}

		[SqliteFunction(Name = "IIF", Arguments = 3, FuncType = FunctionType.Scalar)]
		private sealed class IIf : JetScalarFunction
		{
			protected override object Call(object[] args) { return IsTrue(args[0]) ? args[1] : args[2]; }
		}

		/// <summary>Jet's IsNull(x); SQLite reads ISNULL as an operator, so the SQL calls it as JET_ISNULL.</summary>
		[SqliteFunction(Name = "JET_ISNULL", Arguments = 1, FuncType = FunctionType.Scalar)]
		private sealed class IsNull : JetScalarFunction
		{
			protected override object Call(object[] args) { return args[0] == null || args[0] is DBNull ? 1L : 0L; }
		}

		[SqliteFunction(Name = "NZ", Arguments = 2, FuncType = FunctionType.Scalar)]
		private sealed class Nz2 : JetScalarFunction
		{
			protected override object Call(object[] args) { return args[0] == null || args[0] is DBNull ? args[1] : args[0]; }
		}

		[SqliteFunction(Name = "NZ", Arguments = 1, FuncType = FunctionType.Scalar)]
		private sealed class Nz1 : JetScalarFunction
		{
			protected override object Call(object[] args) { return args[0] == null || args[0] is DBNull ? (object)0 : args[0]; }
		}

		[SqliteFunction(Name = "CSTR", Arguments = 1, FuncType = FunctionType.Scalar)]
		private sealed class CStr : JetScalarFunction
		{
			protected override object Call(object[] args)
			{
				object v = args[0];
				if (v == null || v is DBNull)
					return DBNull.Value;
				if (v is double)
					return ((double)v).ToString(CultureInfo.CurrentCulture);
				return Convert.ToString(v, CultureInfo.CurrentCulture);
			}
		}

		[SqliteFunction(Name = "CLNG", Arguments = 1, FuncType = FunctionType.Scalar)]
		private sealed class CLng : JetScalarFunction
		{
			protected override object Call(object[] args) { return args[0] is DBNull ? DBNull.Value : (object)(long)Math.Round(Convert.ToDouble(args[0], CultureInfo.InvariantCulture)); }
		}

		[SqliteFunction(Name = "CINT", Arguments = 1, FuncType = FunctionType.Scalar)]
		private sealed class CInt : JetScalarFunction
		{
			protected override object Call(object[] args) { return args[0] is DBNull ? DBNull.Value : (object)(long)Math.Round(Convert.ToDouble(args[0], CultureInfo.InvariantCulture)); }
		}

		[SqliteFunction(Name = "CDBL", Arguments = 1, FuncType = FunctionType.Scalar)]
		private sealed class CDbl : JetScalarFunction
		{
			protected override object Call(object[] args) { return args[0] is DBNull ? DBNull.Value : (object)Convert.ToDouble(args[0], CultureInfo.InvariantCulture); }
		}

		[SqliteFunction(Name = "YEAR", Arguments = 1, FuncType = FunctionType.Scalar)]
		private sealed class Year : JetScalarFunction
		{
			protected override object Call(object[] args) { DateTime? d = ToDate(args[0]); return d.HasValue ? (object)d.Value.Year : DBNull.Value; }
		}

		[SqliteFunction(Name = "MONTH", Arguments = 1, FuncType = FunctionType.Scalar)]
		private sealed class Month : JetScalarFunction
		{
			protected override object Call(object[] args) { DateTime? d = ToDate(args[0]); return d.HasValue ? (object)d.Value.Month : DBNull.Value; }
		}

		[SqliteFunction(Name = "DAY", Arguments = 1, FuncType = FunctionType.Scalar)]
		private sealed class Day : JetScalarFunction
		{
			protected override object Call(object[] args) { DateTime? d = ToDate(args[0]); return d.HasValue ? (object)d.Value.Day : DBNull.Value; }
		}

		[SqliteFunction(Name = "UCASE", Arguments = 1, FuncType = FunctionType.Scalar)]
		private sealed class UCase : JetScalarFunction
		{
			protected override object Call(object[] args) { return args[0] is string ? ((string)args[0]).ToUpper() : args[0]; }
		}

		[SqliteFunction(Name = "LCASE", Arguments = 1, FuncType = FunctionType.Scalar)]
		private sealed class LCase : JetScalarFunction
		{
			protected override object Call(object[] args) { return args[0] is string ? ((string)args[0]).ToLower() : args[0]; }
		}

		[SqliteFunction(Name = "LEN", Arguments = 1, FuncType = FunctionType.Scalar)]
		private sealed class Len : JetScalarFunction
		{
			protected override object Call(object[] args) { return args[0] is DBNull ? DBNull.Value : (object)Convert.ToString(args[0], CultureInfo.InvariantCulture).Length; }
		}

		/// <summary>
		/// The operator LIKE as Jet (ANSI-92 through OLE DB) means it: % and _ as wildcards, a
		/// bracket a character list ([%], [_], [#] and [*] the character itself, [!a-c] none of
		/// them), case-insensitive. SQLite calls like(pattern, value) for "value LIKE pattern".
		/// </summary>
		[SqliteFunction(Name = "LIKE", Arguments = 2, FuncType = FunctionType.Scalar)]
		private sealed class Like : JetScalarFunction
		{
			/// <summary>The patterns' expressions: a query calls LIKE once a row (Mono.Data.Sqlite's own catalog scans too).</summary>
			private static readonly System.Collections.Generic.Dictionary<string, Regex> Expressions = new System.Collections.Generic.Dictionary<string, Regex>();

			protected override object Call(object[] args)
			{
				if (args[0] == null || args[0] is DBNull || args[1] == null || args[1] is DBNull)
					return DBNull.Value;
				string pattern = Convert.ToString(args[0], CultureInfo.InvariantCulture);
				Regex expression;
				lock (Expressions)
					if (!Expressions.TryGetValue(pattern, out expression))
					{
						if (Expressions.Count > 1000)
							Expressions.Clear();
						Expressions[pattern] = expression = new Regex(Expression(pattern), RegexOptions.IgnoreCase | RegexOptions.CultureInvariant | RegexOptions.Singleline);
					}
				return expression.IsMatch(Convert.ToString(args[1], CultureInfo.InvariantCulture)) ? 1 : 0;
			}

			private static string Expression(string pattern)
			{
				StringBuilder sb = new StringBuilder("^");
				for (int i = 0; i < pattern.Length; i++)
				{
					char c = pattern[i];
					int end = c == '[' ? pattern.IndexOf(']', i + 2) : -1;
					if (c == '%')
						sb.Append(".*");
					else if (c == '_')
						sb.Append('.');
					else if (end < 0)
						sb.Append(Regex.Escape(c.ToString()));
					else
					{
						sb.Append('[');
						int start = i + 1;
						if (pattern[start] == '!')
						{
							sb.Append('^');
							start++;
						}
						for (int j = start; j < end; j++)
							sb.Append(pattern[j] == '\\' || pattern[j] == '^' || pattern[j] == '[' ? "\\" + pattern[j] : pattern[j].ToString());
						sb.Append(']');
						i = end;
					}
				}
				sb.Append('$');
				return sb.ToString();
			}
		}

		/// <summary>
		/// Aggregate First: the value of the group's first row.
		/// </summary>
		[SqliteFunction(Name = "FIRST", Arguments = 1, FuncType = FunctionType.Aggregate)]
		private sealed class First : SqliteFunction
		{
			public override void Step(object[] args, int stepNumber, ref object contextData) { if (contextData == null) contextData = args[0]; }
			public override object Final(object contextData) { return contextData ?? DBNull.Value; }
		}

		/// <summary>
		/// Aggregate Last: the value of the group's last row.
		/// </summary>
		[SqliteFunction(Name = "LAST", Arguments = 1, FuncType = FunctionType.Aggregate)]
		private sealed class Last : SqliteFunction
		{
			public override void Step(object[] args, int stepNumber, ref object contextData) { contextData = args[0]; }
			public override object Final(object contextData) { return contextData ?? DBNull.Value; }
		}
	}
}
