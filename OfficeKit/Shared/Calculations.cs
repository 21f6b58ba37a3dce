/*
 * Computes net, gross, tax, reduction and rounding figures for prices, and sums columns of
 * DataRows with optional per-row conditions and value translations applied before adding. Column
 * and property enumerators turn rows or objects into typed value sequences, and the AddPositions
 * family folds those sequences into a total. CalculationGroup and ChangeManagementGroup each own a
 * filtered DataView over a shared table: list changes mark them dirty, RefreshGroup runs a shared
 * RowCalculatorBase on every row, and each CalculateGroupResult refreshes before it sums.
 * GroupResults subclasses drive this per result slot inside BeginRefresh/EndRefresh. Those two
 * calls must be paired, because they keep the table in init mode and register it in a static list
 * shared by all groups.
 */
using System;
using System.Collections.Generic;

namespace IxvoTia.OfficeKit.Shared
{
	/// <summary>
	/// Nested types call the static helpers without qualification, so RoundingTranslation calls
	/// Round and ReducedByPercentageTranslation calls ReduceByPercentage; from outside they are
	/// named as Calculations.TypeName.
	/// </summary>
	public static class Calculations
	{
		#region Utilities

		/// <summary>
		/// Rundet eine Double-Zahl auf die gewünschte Anzahl an Stellen nach dem Komma mathematisch kalkulatorisch korrekt.
		/// </summary>
		/// <param name="value">Zu rundende Zahl</param>
		/// <param name="NumOfDecimals">Anzahl an Stellen auf die gerundet werden soll</param>
		public static double Round(double value, int NumOfDecimals)
		{
			// Rounding works on the absolute value and puts the sign back afterwards, so halves go
			// away from zero: -1.5 at 0 decimals becomes 1.5 + 0.5 = 2, truncated to 2 and
			// returned as -2. A value of 0 has sign 0 and comes back as 0.
			double sign = Math.Sign(value);
			double ten_pow_decimals = Math.Pow(10, NumOfDecimals);
			// The scaled value must fit in a long. For example, 2.345 at 2 decimals scales to
			// 234.5, which fits.
			long rounded = (long)((sign * value * ten_pow_decimals) + 0.5d);
			// Dividing back by the factor happens in double, so the result is the nearest double
			// to the rounded figure rather than an exact decimal value.
			return sign * ((double)rounded / ten_pow_decimals);
		}
		/// <summary>
		/// Rundet eine Double-Zahl auf die gewünschte Anzahl an Stellen nach dem Komma mathematisch kalkulatorisch korrekt.
		/// </summary>
		/// <param name="value">Zu rundende Zahl</param>
		/// <param name="NumOfDecimals">Anzahl an Stellen auf die gerundet werden soll</param>
		public static decimal Round(decimal value, int NumOfDecimals)
		{
			decimal sign = Math.Sign(value);
			// NumOfDecimals may be negative: at -1 the factor is 0.1, so 1234m becomes 123.4 + 0.5
			// = 123.9, truncated to 123, and divided back to 1230.
			decimal ten_pow_decimals = (decimal)Math.Pow(10, NumOfDecimals);
			// The cast to long truncates toward zero, and with the sign already removed that makes
			// the + 0.5 a half-up step. For example, -2.345m at 2 decimals gives 234.5 + 0.5 =
			// 235, so the result is -2.35m.
			long rounded = (long)((sign * value * ten_pow_decimals) + 0.5m);
			return sign * ((decimal)rounded / ten_pow_decimals);
		}

		#endregion

		#region Calculations

		/// <summary>
		/// MWSt is a rate given as a fraction, not a percent: 100 at 0.19 gives 100 + 19 = 119.
		/// </summary>
		public static double NettoToBrutto(double Netto, double MWSt)
		{
			return Netto + ResultingMWSt(Netto, MWSt);
		}

		/// <summary>
		/// Declared as an extension on decimal, so it can also be written
		/// 100m.NettoToBrutto(0.19m). RowCalculatorNetto and RoundedToBruttoTranslation get their
		/// gross figures from here.
		/// </summary>
		public static decimal NettoToBrutto(this decimal Netto, decimal MWSt)
		{
			return Netto + ResultingMWSt(Netto, MWSt);
		}

		/// <summary>
		/// Inverse of NettoToBrutto: 119 at 0.19 gives 119 / 1.19 = 100. A rate of -1 divides by
		/// zero, which gives infinity or NaN for double instead of an exception.
		/// </summary>
		public static double BruttoToNetto(double Brutto, double MWSt)
		{
			return Brutto / (1d + MWSt);
		}

		/// <summary>
		/// For decimal, a rate of -1 throws DivideByZeroException. Like its gross counterpart, it
		/// is an extension method.
		/// </summary>
		public static decimal BruttoToNetto(this decimal Brutto, decimal MWSt)
		{
			return Brutto / (1m + MWSt);
		}

		/// <summary>
		/// Tax contained in a gross amount, found as gross minus net: 119 at 0.19 gives 119 - 100 =
		/// 19.
		/// </summary>
		public static double ContainedMWSt(double Brutto, double MWSt)
		{
			return Brutto - BruttoToNetto(Brutto, MWSt);
		}

		public static decimal ContainedMWSt(decimal Brutto, decimal MWSt)
		{
			return Brutto - BruttoToNetto(Brutto, MWSt);
		}

		/// <summary>
		/// Tax that a net amount adds. NettoToBrutto builds on it, so the two always agree: 100 at
		/// 0.19 gives 19.
		/// </summary>
		public static double ResultingMWSt(double Netto, double MWSt)
		{
			return Netto * MWSt;
		}

		public static decimal ResultingMWSt(decimal Netto, decimal MWSt)
		{
			return Netto * MWSt;
		}

		/// <summary>
		/// Rebuilds the gross amount from a contained tax amount: 19 at 0.19 gives a net of 100,
		/// plus 19, so 119.
		/// </summary>
		public static decimal ContMWStToBrutto(decimal EnthalteneMWSt, decimal MWStProzent)
		{
			return ContMWStToNetto(EnthalteneMWSt, MWStProzent) + EnthalteneMWSt;
		}

		/// <summary>
		/// Net amount whose tax at the given rate equals EnthalteneMWSt: 19 / 0.19 = 100. The rate
		/// must be a fraction other than zero, or the decimal division throws
		/// DivideByZeroException.
		/// </summary>
		public static decimal ContMWStToNetto(decimal EnthalteneMWSt, decimal MWStProzent2)
		{
			return EnthalteneMWSt / MWStProzent2;
		}

		/// <summary>
		/// ReducingPercentage is also a fraction: 200 reduced by 0.1 gives 200 * 0.9 = 180. A value
		/// of 1 gives 0, and values above 1 give a negative result.
		/// </summary>
		public static double ReduceByPercentage(double value, double ReducingPercentage)
		{
			return value * (1 - ReducingPercentage);
		}

		public static decimal ReduceByPercentage(decimal value, decimal ReducingPercentage)
		{
			return value * (1 - ReducingPercentage);
		}

		/// <summary>
		/// Quantity times unit price with no reduction; the three-argument overloads and the
		/// reduction helpers build on it.
		/// </summary>
		public static double CalculatePositionsPrice(double Amount, double PriceForOne)
		{
			return Amount * PriceForOne;
		}

		public static decimal CalculatePositionsPrice(decimal Amount, decimal PriceForOne)
		{
			return Amount * PriceForOne;
		}

		/// <summary>
		/// The reduction applies to the line total: 3 at 20 with 0.25 gives 60 * 0.75 = 45.
		/// </summary>
		public static double CalculatePositionsPrice(double Amount, double PriceForOne, double ReducindPercentage)
		{
			return ReduceByPercentage(CalculatePositionsPrice(Amount, PriceForOne), ReducindPercentage);
		}

		public static decimal CalculatePositionsPrice(decimal Amount, decimal PriceForOne, decimal ReducindPercentage)
		{
			return ReduceByPercentage(CalculatePositionsPrice(Amount, PriceForOne), ReducindPercentage);
		}

		/// <summary>
		/// Amount taken off by the reduction, computed from the same unreduced line total: 3 at 20
		/// with 0.25 gives 15, and 15 plus the reduced price of 45 returns the full 60.
		/// </summary>
		public static double CalculatePositionsReduction(double Amount, double PriceForOne, double ReducingPercentage)
		{
			return CalculatePositionsPrice(Amount, PriceForOne) * ReducingPercentage;
		}

		public static decimal CalculatePositionsReduction(decimal Amount, decimal PriceForOne, decimal ReducingPercentage)
		{
			return CalculatePositionsPrice(Amount, PriceForOne) * ReducingPercentage;
		}
		#endregion

		#region added sum calculations

		/// <summary>
		/// Adds every remaining value to offset and returns the total; an empty sequence returns
		/// offset unchanged. The enumerator is advanced from wherever it stands and is neither
		/// reset nor disposed, so callers pass a fresh one, which is left past its end.
		/// </summary>
		public static double AddPositions(double offset, IEnumerator<double> ValueEnumerator)
		{
			while (ValueEnumerator.MoveNext())
			{
				offset += ValueEnumerator.Current;
			}
			return offset;
		}

		/// <summary>
		/// Extension form on decimal, so a running total can continue as
		/// subtotal.AddPositions(values). The group sums start it at 0m.
		/// </summary>
		public static decimal AddPositions(this decimal offset, IEnumerator<decimal> ValueEnumerator)
		{
			while (ValueEnumerator.MoveNext())
			{
				offset += ValueEnumerator.Current;
			}
			return offset;
		}

		/// <summary>
		/// Writes the running total into the result sequence at each step: offset 10 with values 1,
		/// 2, 3 stores 11, 13 and 16 and returns 16. The loop stops at the shorter sequence, and
		/// because the value enumerator moves first, it has already stepped once more when the
		/// result sequence runs out.
		/// </summary>
		public static double AddPositionsStoringIntermediateValues(double offset, IEnumerator<double> ValueEnumerator, IReadWriteEnumerator<double> ResultEnumerator)
		{
			while (ValueEnumerator.MoveNext() && ResultEnumerator.MoveNext())
			{
				offset += ValueEnumerator.Current;
				ResultEnumerator.Current = offset;
			}
			return offset;
		}

		/// <summary>
		/// A DataColumnValuesEnumerator can serve as the result sequence here, its setter writing
		/// each subtotal into the current row.
		/// </summary>
		public static decimal AddPositionsStoringIntermediateValues(decimal offset, IEnumerator<decimal> ValueEnumerator, IReadWriteEnumerator<decimal> ResultEnumerator)
		{
			while (ValueEnumerator.MoveNext() && ResultEnumerator.MoveNext())
			{
				offset += ValueEnumerator.Current;
				ResultEnumerator.Current = offset;
			}
			return offset;
		}

		/// <summary>
		/// All three sequences advance together until any of them runs out. Where the condition is
		/// false, the value is skipped and that result element keeps its old content. For example,
		/// offset 0, values 5, 7, 2 and conditions true, false, true store 5, leave the second
		/// element untouched, store 7, and return 7.
		/// </summary>
		public static double AddPositionsStoringIntermediateValues(double offset, IEnumerator<double> ValueEnumerator, IReadWriteEnumerator<double> ResultEnumerator, IEnumerator<bool> ConditionEnumerator)
		{
			while (ValueEnumerator.MoveNext() && ResultEnumerator.MoveNext() && ConditionEnumerator.MoveNext())
			{
				if (ConditionEnumerator.Current)
				{
					offset += ValueEnumerator.Current;
					ResultEnumerator.Current = offset;
				}
			}
			return offset;
		}

		public static decimal AddPositionsStoringIntermediateValues(decimal offset, IEnumerator<decimal> ValueEnumerator, IReadWriteEnumerator<decimal> ResultEnumerator, IEnumerator<bool> ConditionEnumerator)
		{
			while (ValueEnumerator.MoveNext() && ResultEnumerator.MoveNext() && ConditionEnumerator.MoveNext())
			{
				if (ConditionEnumerator.Current)
				{
					offset += ValueEnumerator.Current;
					ResultEnumerator.Current = offset;
				}
			}
			return offset;
		}

		/// <summary>
		/// Sums only the values whose paired condition is true, moving both sequences one step at a
		/// time and ending at the shorter one. Values 4 and 6 with conditions false and true give
		/// offset + 6.
		/// </summary>
		public static double AddPositions(double offset, IEnumerator<double> ValueEnumerator, IEnumerator<bool> ConditionEnumerator)
		{
			while (ValueEnumerator.MoveNext() && ConditionEnumerator.MoveNext())
			{
				if (ConditionEnumerator.Current)
				{
					offset += ValueEnumerator.Current;
				}
			}
			return offset;
		}

		public static decimal AddPositions(decimal offset, IEnumerator<decimal> ValueEnumerator, IEnumerator<bool> ConditionEnumerator)
		{
			while (ValueEnumerator.MoveNext() && ConditionEnumerator.MoveNext())
			{
				if (ConditionEnumerator.Current)
				{
					offset += ValueEnumerator.Current;
				}
			}
			return offset;
		}

		/// <summary>
		/// Chooses how the condition sequence moves. True reads its Current without ever calling
		/// MoveNext on it; false steps it together with the values. The group sums in this file
		/// always pass false.
		/// </summary>
		public static double AddPositions(double offset, IEnumerator<double> ValueEnumerator, IEnumerator<bool> ConditionEnumerator, bool AutoAdvancingCondition)
		{
			if (AutoAdvancingCondition)
			{
				return AddPositions_AutoAdvancingCondition(offset, ValueEnumerator, ConditionEnumerator);
			}
			else
			{
				return AddPositions(offset, ValueEnumerator, ConditionEnumerator);
			}
		}

		public static decimal AddPositions(decimal offset, IEnumerator<decimal> ValueEnumerator, IEnumerator<bool> ConditionEnumerator, bool AutoAdvancingCondition)
		{
			if (AutoAdvancingCondition)
			{
				return AddPositions_AutoAdvancingCondition(offset, ValueEnumerator, ConditionEnumerator);
			}
			else
			{
				return AddPositions(offset, ValueEnumerator, ConditionEnumerator);
			}
		}

		/// <summary>
		/// Only the value sequence is moved. ConditionEnumerator.Current is read as it stands at
		/// each step, so the condition must already be positioned and either keep a fixed value or
		/// be moved by something else as the values advance.
		/// </summary>
		public static double AddPositions_AutoAdvancingCondition(double offset, IEnumerator<double> ValueEnumerator, IEnumerator<bool> ConditionEnumerator)
		{
			while (ValueEnumerator.MoveNext())
			{
				if (ConditionEnumerator.Current)
				{
					offset += ValueEnumerator.Current;
				}
			}
			return offset;
		}

		public static decimal AddPositions_AutoAdvancingCondition(decimal offset, IEnumerator<decimal> ValueEnumerator, IEnumerator<bool> ConditionEnumerator)
		{
			while (ValueEnumerator.MoveNext())
			{
				if (ConditionEnumerator.Current)
				{
					offset += ValueEnumerator.Current;
				}
			}
			return offset;
		}

		/// <summary>
		/// Sums one column over a row array without translation; a null translator selects the
		/// enumerator's identity translation. The column must be typed double, or the enumerator
		/// constructor throws ArgumentException before any row is read.
		/// </summary>
		public static double AddPositions(double offset, System.Data.DataColumn SourceColumn, System.Data.DataRow[] Rows)
		{
			return AddPositions(offset, new DataColumnValuesEnumerator<double>(SourceColumn, Rows, null));
		}

		public static decimal AddPositions(decimal offset, System.Data.DataColumn SourceColumn, System.Data.DataRow[] Rows)
		{
			return AddPositions(offset, new DataColumnValuesEnumerator<decimal>(SourceColumn, Rows, null));
		}

		/// <summary>
		/// Values and conditions get separate enumerators over the same array. Each takes its own
		/// array enumerator, so both walk the rows in the same order and pair up row by row. The
		/// condition column must be typed bool here.
		/// </summary>
		public static double AddPositions(double offset, System.Data.DataColumn SourceColumn, System.Data.DataColumn ConditionColumn, System.Data.DataRow[] Rows)
		{
			IEnumerator<double> values = new DataColumnValuesEnumerator<double>(SourceColumn, Rows, null);
			IEnumerator<bool> conditions = new DataColumnValuesEnumerator<bool>(ConditionColumn, Rows, null);
			return AddPositions(offset, values, conditions);
		}

		/// <summary>
		/// The translator runs on each bool read from the condition column; for example, a
		/// NotCondition's Translator method inverts it so that rows whose flag is false are summed.
		/// </summary>
		public static double AddPositions(double offset, System.Data.DataColumn SourceColumn, System.Data.DataColumn ConditionColumn, System.Data.DataRow[] Rows, ValueTranslate<bool> ConditionTranslator)
		{
			IEnumerator<double> values = new DataColumnValuesEnumerator<double>(SourceColumn, Rows, null);
			IEnumerator<bool> conditions = new DataColumnValuesEnumerator<bool>(ConditionColumn, Rows, ConditionTranslator);
			return AddPositions(offset, values, conditions);
		}

		/// <summary>
		/// For condition columns of another type. ConditionSourceType must be assignable from the
		/// column's type, and the translator maps each read value to bool, for example a
		/// SortedBeforeSortStringCondition's Translator over a string column.
		/// </summary>
		public static double AddPositions<ConditionSourceType>(double offset, System.Data.DataColumn SourceColumn, System.Data.DataColumn ConditionColumn, System.Data.DataRow[] Rows, ValueTranslate<bool, ConditionSourceType> ConditionTranslator)
		{
			IEnumerator<double> values = new DataColumnValuesEnumerator<double>(SourceColumn, Rows, null);
			IEnumerator<bool> conditions = new DataColumnValuesEnumerator<bool, ConditionSourceType>(ConditionColumn, Rows, ConditionTranslator);
			return AddPositions(offset, values, conditions);
		}

		public static decimal AddPositions(decimal offset, System.Data.DataColumn SourceColumn, System.Data.DataColumn ConditionColumn, System.Data.DataRow[] Rows)
		{
			IEnumerator<decimal> values = new DataColumnValuesEnumerator<decimal>(SourceColumn, Rows, null);
			IEnumerator<bool> conditions = new DataColumnValuesEnumerator<bool>(ConditionColumn, Rows, null);
			return AddPositions(offset, values, conditions);
		}

		public static decimal AddPositions(decimal offset, System.Data.DataColumn SourceColumn, System.Data.DataColumn ConditionColumn, System.Data.DataRow[] Rows, ValueTranslate<bool> ConditionTranslator)
		{
			IEnumerator<decimal> values = new DataColumnValuesEnumerator<decimal>(SourceColumn, Rows, null);
			IEnumerator<bool> conditions = new DataColumnValuesEnumerator<bool>(ConditionColumn, Rows, ConditionTranslator);
			return AddPositions(offset, values, conditions);
		}

		public static decimal AddPositions<ConditionSourceType>(decimal offset, System.Data.DataColumn SourceColumn, System.Data.DataColumn ConditionColumn, System.Data.DataRow[] Rows, ValueTranslate<bool, ConditionSourceType> ConditionTranslator)
		{
			IEnumerator<decimal> values = new DataColumnValuesEnumerator<decimal>(SourceColumn, Rows, null);
			IEnumerator<bool> conditions = new DataColumnValuesEnumerator<bool, ConditionSourceType>(ConditionColumn, Rows, ConditionTranslator);
			return AddPositions(offset, values, conditions);
		}

		/// <summary>
		/// The value translator is applied to each read value before it is added, including the
		/// zero that stands in for an unreadable cell.
		/// </summary>
		public static double AddPositions(double offset, System.Data.DataColumn SourceColumn, System.Data.DataRow[] Rows, ValueTranslate<double> Translator)
		{
			return AddPositions(offset, new DataColumnValuesEnumerator<double>(SourceColumn, Rows, Translator));
		}

		public static decimal AddPositions(decimal offset, System.Data.DataColumn SourceColumn, System.Data.DataRow[] Rows, ValueTranslate<decimal> Translator)
		{
			return AddPositions(offset, new DataColumnValuesEnumerator<decimal>(SourceColumn, Rows, Translator));
		}

		/// <summary>
		/// Combines a translated value column with an untranslated bool condition column.
		/// </summary>
		public static double AddPositions(double offset, System.Data.DataColumn SourceColumn, System.Data.DataColumn ConditionColumn, System.Data.DataRow[] Rows, ValueTranslate<double> ValueTranslator)
		{
			IEnumerator<double> values = new DataColumnValuesEnumerator<double>(SourceColumn, Rows, ValueTranslator);
			IEnumerator<bool> conditions = new DataColumnValuesEnumerator<bool>(ConditionColumn, Rows, null);
			return AddPositions(offset, values, conditions);
		}

		public static double AddPositions(double offset, System.Data.DataColumn SourceColumn, System.Data.DataColumn ConditionColumn, System.Data.DataRow[] Rows, ValueTranslate<double> ValueTranslator, ValueTranslate<bool> ConditionTranslator)
		{
			IEnumerator<double> values = new DataColumnValuesEnumerator<double>(SourceColumn, Rows, ValueTranslator);
			IEnumerator<bool> conditions = new DataColumnValuesEnumerator<bool>(ConditionColumn, Rows, ConditionTranslator);
			return AddPositions(offset, values, conditions);
		}

		public static double AddPositions<ConditionSourceType>(double offset, System.Data.DataColumn SourceColumn, System.Data.DataColumn ConditionColumn, System.Data.DataRow[] Rows, ValueTranslate<double> ValueTranslator, ValueTranslate<bool, ConditionSourceType> ConditionTranslator)
		{
			IEnumerator<double> values = new DataColumnValuesEnumerator<double>(SourceColumn, Rows, ValueTranslator);
			IEnumerator<bool> conditions = new DataColumnValuesEnumerator<bool, ConditionSourceType>(ConditionColumn, Rows, ConditionTranslator);
			return AddPositions(offset, values, conditions);
		}

		public static decimal AddPositions(decimal offset, System.Data.DataColumn SourceColumn, System.Data.DataColumn ConditionColumn, System.Data.DataRow[] Rows, ValueTranslate<decimal> ValueTranslator)
		{
			IEnumerator<decimal> values = new DataColumnValuesEnumerator<decimal>(SourceColumn, Rows, ValueTranslator);
			IEnumerator<bool> conditions = new DataColumnValuesEnumerator<bool>(ConditionColumn, Rows, null);
			return AddPositions(offset, values, conditions);
		}

		public static decimal AddPositions(decimal offset, System.Data.DataColumn SourceColumn, System.Data.DataColumn ConditionColumn, System.Data.DataRow[] Rows, ValueTranslate<decimal> ValueTranslator, ValueTranslate<bool> ConditionTranslator)
		{
			IEnumerator<decimal> values = new DataColumnValuesEnumerator<decimal>(SourceColumn, Rows, ValueTranslator);
			IEnumerator<bool> conditions = new DataColumnValuesEnumerator<bool>(ConditionColumn, Rows, ConditionTranslator);
			return AddPositions(offset, values, conditions);
		}

		public static decimal AddPositions<ConditionSourceType>(decimal offset, System.Data.DataColumn SourceColumn, System.Data.DataColumn ConditionColumn, System.Data.DataRow[] Rows, ValueTranslate<decimal> ValueTranslator, ValueTranslate<bool, ConditionSourceType> ConditionTranslator)
		{
			IEnumerator<decimal> values = new DataColumnValuesEnumerator<decimal>(SourceColumn, Rows, ValueTranslator);
			IEnumerator<bool> conditions = new DataColumnValuesEnumerator<bool, ConditionSourceType>(ConditionColumn, Rows, ConditionTranslator);
			return AddPositions(offset, values, conditions);
		}

		/// <summary>
		/// Presents one column of a sequence of DataRows or DataRowViews as typed values, read
		/// through Current and written back through its setter. A cell that fails the cast does not
		/// throw: it yields Default instead and, unless IgnoreErrors is set, records the message on
		/// that row and column through DataRowErrorHandling.
		/// </summary>
		public sealed class DataColumnValuesEnumerator<Type> : Calculations.IReadWriteEnumerator<Type>
		{
			/// <summary>
			/// Creates an instance of the enumeration for the given Column from Rows.
			/// </summary>
			/// <param name="SourceColumn">Column to retrieve values from.</param>
			/// <param name="Rows">DataRows to retrieve values from.</param>
			public DataColumnValuesEnumerator(System.Data.DataColumn SourceColumn, System.Data.DataRow[] Rows, ValueTranslate<Type> Translator) : this(SourceColumn, Translator)
			{
				// Each public constructor first runs the private one, which checks the column
				// type, and then picks its row source. Arrays and the table's row collection are
				// walked through their non-generic enumerators.
				this.Enumerator = Rows.GetEnumerator();
			}
			/// <summary>
			/// Creates an instance of the enumeration for the given DataTable.
			/// </summary>
			/// <param name="SourceColumn">Column to retrieve values from.</param>
			/// <param name="Table">DataTable to retrieve values from.</param>
			public DataColumnValuesEnumerator(System.Data.DataColumn SourceColumn, System.Data.DataTable Table, ValueTranslate<Type> Translator) : this(SourceColumn, Translator)
			{
				Enumerator = Table.Rows.GetEnumerator();
			}
			/// <summary>
			/// Creates an instance of the enumeration for the given DataView.
			/// </summary>
			/// <param name="SourceColumn">Column to retrieve values from.</param>
			/// <param name="View">DataView to retrieve values from.</param>
			public DataColumnValuesEnumerator(System.Data.DataColumn SourceColumn, System.Data.DataView View, ValueTranslate<Type> Translator) : this(SourceColumn, Translator)
			{
				// A DataView enumerates DataRowView items in the view's filter and order; Current
				// unwraps each one to its DataRow.
				Enumerator = View.GetEnumerator();
			}
			/// <summary>
			/// Creates an instance of the enumeration for the given DataView.
			/// </summary>
			/// <param name="SourceColumn">Column to retrieve values from.</param>
			/// <param name="Views">DataRowViews to retrieve values from.</param>
			public DataColumnValuesEnumerator(System.Data.DataColumn SourceColumn, System.Data.DataRowView[] Views, ValueTranslate<Type> Translator) : this(SourceColumn, Translator)
			{
				Enumerator = Views.GetEnumerator();
			}
			/// <summary>
			/// Creates an instance of the enumeration for the given Column from Rows.
			/// </summary>
			/// <param name="SourceColumn">Column to retrieve values from.</param>
			/// <param name="Enumerator">DataRows to retrieve values from.</param>
			public DataColumnValuesEnumerator(System.Data.DataColumn SourceColumn, IEnumerator<System.Data.DataRow> Enumerator, ValueTranslate<Type> Translator) : this(SourceColumn, Translator)
			{
				this.Enumerator = Enumerator;
			}
			/// <summary>
			/// Creates an instance of the enumeration for the given DataView.
			/// </summary>
			/// <param name="SourceColumn">Column to retrieve values from.</param>
			/// <param name="Enumerator">DataRowViews to retrieve values from.</param>
			public DataColumnValuesEnumerator(System.Data.DataColumn SourceColumn, IEnumerator<System.Data.DataRowView> Enumerator, ValueTranslate<Type> Translator) : this(SourceColumn, Translator)
			{
				this.Enumerator = Enumerator;
			}

			/// <summary>
			/// Gets or sets if the enumerator suppresses exceptions when value cannot be retrieved.
			/// </summary>
			public bool IgnoreErrors { get; set; }

			/// <summary>
			/// Rejects a column whose DataType can't be assigned to Type, so a decimal column can't
			/// be read as double; a null SourceColumn fails on the DataType access. A null
			/// Translator keeps the identity default set by the field initializer.
			/// </summary>
			private DataColumnValuesEnumerator(System.Data.DataColumn SourceColumn, ValueTranslate<Type> Translator)
			{
				if (!typeof(Type).IsAssignableFrom(SourceColumn.DataType)) throw new ArgumentException("DatenTypen stimmen nicht überein!");
				Column = SourceColumn;
				if (Translator != null)
				{
					this.Translator = Translator;
				}
				IgnoreErrors = false;
			}

			/// <summary>
			/// Identity by default, so without a translator Current returns the cell value as read.
			/// </summary>
			private ValueTranslate<Type> Translator = new ValueTranslate<Type>(NullTranslation);
			static private Type NullTranslation(Type value) { return value; }

			public Type Current
			{
				get
				{
					// The value is taken fresh from the row on every access and nothing is cached,
					// so reading Current twice casts twice and writes the row error twice.
					object Current = Enumerator.Current;
					System.Data.DataRow Row;
					if (Current is System.Data.DataRowView)
					{
						Row = ((System.Data.DataRowView)Current).Row;
					}
					else
					{
						Row = Current as System.Data.DataRow;
					}
					// Any item that is neither a DataRow nor a DataRowView, including a null item,
					// ends here.
					if (Row == null)
						throw new NullReferenceException("Enumerator could not access Object! Source Object is null!");

					Type _current;
					try
					{
						// With IgnoreErrors set, a cell that fails the cast, such as DBNull in a
						// decimal column, goes to the catch below and comes back as Default
						// without touching the row's error state.
						if (IgnoreErrors)
						{
							// umgehung der Exceptionbehandlung in der DataSetGenerated Klasse
							object val = (Type)Row[Column];
							if (val is Type)
							{
								_current = (Type)val;
							}
							else
							{
								_current = Default;
							}
						}
						else
						{
							// Without IgnoreErrors, a successful read clears any earlier
							// calculation error on this cell and a failed read records the
							// exception message, so the error always reflects the last read.
							_current = (Type)Row[Column];
							DataRowErrorHandling.SetCalculationError(Row, Column, null);
						}
					}
					catch (Exception ex)
					{
						if (!IgnoreErrors)
						{
							DataRowErrorHandling.SetCalculationError(Row, Column, ex.Message);
						}
						// Both modes fall back to Default, so DBNull in a decimal column adds 0 to
						// a sum.
						_current = Default;
					}

					// Translation runs outside the try, so an exception thrown by the translator
					// reaches the caller rather than becoming a row error. Default values also
					// pass through the translator.
					return Translator(_current);
				}
				set
				{
					object Current = Enumerator.Current;
					System.Data.DataRow Row;
					if (Current is System.Data.DataRowView)
					{
						Row = ((System.Data.DataRowView)Current).Row;
					}
					else
					{
						Row = Current as System.Data.DataRow;
					}
					if (Row == null)
						throw new NullReferenceException("Enumerator could not access Object! Source Object is null!");

					// Values the column accepts directly are stored as they are; others go through
					// Convert.ChangeType, for example an object-typed value holding a double
					// written to a decimal column. A value that can't be converted throws from the
					// setter.
					if (Column.DataType.IsAssignableFrom(typeof(Type)))
					{
						Row[Column] = value;
					}
					else
					{
						Row[Column] = Convert.ChangeType(value, Column.DataType);
					}
				}
			}

			/// <summary>
			/// Static, and therefore shared by every instance of the same closed generic type;
			/// created on first use and reused after that.
			/// </summary>
			static object _Default;
			static private Type Default
			{
				get
				{
					if (!(_Default is Type))
					{
						// Activator.CreateInstance gives zero for numeric types and false for
						// bool. Type must be a value type or have a public parameterless
						// constructor.
						_Default = Activator.CreateInstance(typeof(Type));
					}
					return (Type)_Default;
				}
			}

			#region IDisposable Members

			/// <summary>
			/// The wrapped row enumerator is not disposed here.
			/// </summary>
			public void Dispose()
			{
				// nothing to dispose
			}

			#endregion

			#region IEnumerator Members

			object System.Collections.IEnumerator.Current
			{
				get { return Current; }
			}

			public bool MoveNext()
			{
				return Enumerator.MoveNext();
			}

			public void Reset()
			{
				Enumerator.Reset();
			}

			/// <summary>
			/// Column is set once by the private constructor. Enumerator is non-generic, so arrays,
			/// row collections, views and typed enumerators all fit.
			/// </summary>
			System.Data.DataColumn Column;
			System.Collections.IEnumerator Enumerator;
			#endregion
		}

		/// <summary>
		/// Reads one property from each object of another enumerator through a PropertyDescriptor,
		/// so values of plain objects can be summed like a data column. The constructor checks that
		/// the descriptor's component type is OwnerType or derives from it, and that its property
		/// type is exactly Type, not a subtype. Unlike the column enumerator, it has no error
		/// handling and no write access.
		/// </summary>
		public sealed class PDEnumerator<OwnerType, Type> : IEnumerator<Type>
		{
			public PDEnumerator(System.ComponentModel.PropertyDescriptor PD, IEnumerator<OwnerType> Enumerator, ValueTranslate<Type> Translator)
			{
				if (!typeof(OwnerType).IsAssignableFrom(PD.ComponentType)) throw new ArgumentException("PropertyDescriptor passt nicht zum Enumerierten Objekt!");
				if (PD.PropertyType != typeof(Type)) throw new ArgumentException("PropertyDescriptor muss vom Typ " + typeof(Type).Name + " sein!");
				this.PD = PD;
				this.Enumerator = Enumerator;
				if (Translator != null)
				{
					this.Translator = Translator;
				}
			}
			private ValueTranslate<Type> Translator = new ValueTranslate<Type>(NullTranslation);
			static private Type NullTranslation(Type value) { return value; }

			public Type Current
			{
				get
				{
					// A null property value cast to a value-type Type throws here; the translator
					// runs only after the cast.
					return Translator((Type)PD.GetValue(Enumerator.Current));
				}
			}

			#region IDisposable Members

			public void Dispose()
			{
				// nothing to dispose
			}

			#endregion

			#region IEnumerator Members

			object System.Collections.IEnumerator.Current
			{
				get { return Current; }
			}

			public bool MoveNext()
			{
				return Enumerator.MoveNext();
			}

			public void Reset()
			{
				Enumerator.Reset();
			}

			private IEnumerator<OwnerType> Enumerator;
			private System.ComponentModel.PropertyDescriptor PD;
			#endregion
		}

		/// <summary>
		/// Like the single-type column enumerator, but cells are read as InputType and converted to
		/// Type through a ValueTranslate&lt;Type, InputType&gt;. This is how string or int
		/// condition columns become bool conditions.
		/// </summary>
		public sealed class DataColumnValuesEnumerator<Type, InputType> : Calculations.IReadWriteEnumerator<Type>
		{
			/// <summary>
			/// Creates an instance of the enumeration for the given Column from Rows.
			/// </summary>
			/// <param name="SourceColumn">Column to retrieve values from.</param>
			/// <param name="Rows">DataRows to retrieve values from.</param>
			public DataColumnValuesEnumerator(System.Data.DataColumn SourceColumn, System.Data.DataRow[] Rows, ValueTranslate<Type, InputType> Translator) : this(SourceColumn, Translator)
			{
				this.Enumerator = Rows.GetEnumerator();
			}
			/// <summary>
			/// Creates an instance of the enumeration for the given DataTable.
			/// </summary>
			/// <param name="SourceColumn">Column to retrieve values from.</param>
			/// <param name="Table">DataTable to retrieve values from.</param>
			public DataColumnValuesEnumerator(System.Data.DataColumn SourceColumn, System.Data.DataTable Table, ValueTranslate<Type, InputType> Translator) : this(SourceColumn, Translator)
			{
				Enumerator = Table.Rows.GetEnumerator();
			}
			/// <summary>
			/// Creates an instance of the enumeration for the given DataView.
			/// </summary>
			/// <param name="SourceColumn">Column to retrieve values from.</param>
			/// <param name="View">DataView to retrieve values from.</param>
			public DataColumnValuesEnumerator(System.Data.DataColumn SourceColumn, System.Data.DataView View, ValueTranslate<Type, InputType> Translator) : this(SourceColumn, Translator)
			{
				Enumerator = View.GetEnumerator();
			}
			/// <summary>
			/// Creates an instance of the enumeration for the given DataView.
			/// </summary>
			/// <param name="SourceColumn">Column to retrieve values from.</param>
			/// <param name="Views">DataRowViews to retrieve values from.</param>
			public DataColumnValuesEnumerator(System.Data.DataColumn SourceColumn, System.Data.DataRowView[] Views, ValueTranslate<Type, InputType> Translator) : this(SourceColumn, Translator)
			{
				Enumerator = Views.GetEnumerator();
			}
			/// <summary>
			/// Creates an instance of the enumeration for the given Column from Rows.
			/// </summary>
			/// <param name="SourceColumn">Column to retrieve values from.</param>
			/// <param name="Enumerator">DataRows to retrieve values from.</param>
			public DataColumnValuesEnumerator(System.Data.DataColumn SourceColumn, IEnumerator<System.Data.DataRow> Enumerator, ValueTranslate<Type, InputType> Translator) : this(SourceColumn, Translator)
			{
				this.Enumerator = Enumerator;
			}
			/// <summary>
			/// Creates an instance of the enumeration for the given DataView.
			/// </summary>
			/// <param name="SourceColumn">Column to retrieve values from.</param>
			/// <param name="Enumerator">DataRowViews to retrieve values from.</param>
			public DataColumnValuesEnumerator(System.Data.DataColumn SourceColumn, IEnumerator<System.Data.DataRowView> Enumerator, ValueTranslate<Type, InputType> Translator) : this(SourceColumn, Translator)
			{
				this.Enumerator = Enumerator;
			}

			/// <summary>
			/// Gets or sets if the enumerator suppresses exceptions when value cannot be retrieved.
			/// </summary>
			public bool IgnoreErrors { get; set; }

			/// <summary>
			/// Here the column type is checked against InputType, the type cells are read as, not
			/// against the output Type.
			/// </summary>
			private DataColumnValuesEnumerator(System.Data.DataColumn SourceColumn, ValueTranslate<Type, InputType> Translator)
			{
				if (!typeof(InputType).IsAssignableFrom(SourceColumn.DataType)) throw new ArgumentException("DatenTypen stimmen nicht überein!");
				Column = SourceColumn;
				if (Translator != null)
				{
					this.Translator = Translator;
				}
				IgnoreErrors = false;
			}

			private ValueTranslate<Type, InputType> Translator = new ValueTranslate<Type, InputType>(NullTranslation);
			/// <summary>
			/// The default conversion uses Convert.ChangeType: an int cell holding 1 becomes true
			/// for a Type of bool, while a string such as "abc" can't become bool and throws
			/// FormatException when Current is read.
			/// </summary>
			static private Type NullTranslation(InputType value) { return (Type)Convert.ChangeType(value, typeof(Type)); }

			public Type Current
			{
				get
				{
					object Current = Enumerator.Current;
					System.Data.DataRow Row;
					if (Current is System.Data.DataRowView)
					{
						Row = ((System.Data.DataRowView)Current).Row;
					}
					else
					{
						Row = Current as System.Data.DataRow;
					}
					if (Row == null)
						throw new NullReferenceException("Enumerator could not access Object! Source Object is null!");
					if (Row == null)
						throw new NullReferenceException("Enumerator could not access Object! Source Object is null!");

					InputType _current;
					try
					{
						// The cell is read as object and type-tested rather than cast, so DBNull
						// or a wrong type doesn't throw here but takes the else branch with its
						// own message.
						object val = Row[Column];
						if (val is InputType)
						{
							_current = (InputType)val;
							// Unlike the single-type class, IgnoreErrors here only decides whether
							// the row error is written; the value path is the same in both modes.
							if (!IgnoreErrors)
							{
								DataRowErrorHandling.SetCalculationError(Row, Column, null);
							}
						}
						else
						{
							// Unreadable cells become Default of InputType, such as 0 for int, and
							// then pass through the translator like any other value.
							_current = Default;
							if (!IgnoreErrors)
							{
								DataRowErrorHandling.SetCalculationError(Row, Column, "Der aktuelle Wert kann nicht in " + typeof(InputType).Name + " umgewandelt werden.");
							}
						}
					}
					catch (Exception ex)
					{
						if (!IgnoreErrors)
						{
							DataRowErrorHandling.SetCalculationError(Row, Column, ex.Message);
						}
						_current = Default;
					}

					return Translator(_current);
				}
				set
				{
					object Current = Enumerator.Current;
					System.Data.DataRow Row;
					if (Current is System.Data.DataRowView)
					{
						Row = ((System.Data.DataRowView)Current).Row;
					}
					else
					{
						Row = Current as System.Data.DataRow;
					}
					if (Row == null)
						throw new NullReferenceException("Enumerator could not access Object! Source Object is null!");
					if (Row == null)
						throw new NullReferenceException("Enumerator could not access Object! Source Object is null!");
					// Writes always convert to the column's DataType, even when Type already
					// matches it.
					Row[Column] = Convert.ChangeType(value, Column.DataType);
				}
			}

			static object _Default;
			/// <summary>
			/// Default is of InputType because it stands in for a cell value before translation; it
			/// is cached per closed generic type, as in the other enumerator.
			/// </summary>
			static private InputType Default
			{
				get
				{
					if (!(_Default is InputType))
					{
						_Default = Activator.CreateInstance(typeof(InputType));
					}
					return (InputType)_Default;
				}
			}

			#region IDisposable Members

			public void Dispose()
			{
				// nothing to dispose
			}

			#endregion

			#region IEnumerator Members

			object System.Collections.IEnumerator.Current
			{
				get { return Current; }
			}

			public bool MoveNext()
			{
				return Enumerator.MoveNext();
			}

			public void Reset()
			{
				Enumerator.Reset();
			}

			System.Data.DataColumn Column;
			System.Collections.IEnumerator Enumerator;
			#endregion
		}

		/// <summary>
		/// Three-type form of the property enumerator. The property must be exactly InputType, and
		/// each value is translated to Type, by default through Convert.ChangeType.
		/// </summary>
		public sealed class PDEnumerator<OwnerType, InputType, Type> : IEnumerator<Type>
		{
			public PDEnumerator(System.ComponentModel.PropertyDescriptor PD, IEnumerator<OwnerType> Enumerator, ValueTranslate<Type, InputType> Translator)
			{
				if (!typeof(OwnerType).IsAssignableFrom(PD.ComponentType)) throw new ArgumentException("PropertyDescriptor passt nicht zum Enumerierten Objekt!");
				if (PD.PropertyType != typeof(InputType)) throw new ArgumentException("PropertyDescriptor muss vom richtigen Typ sein!");
				this.PD = PD;
				this.Enumerator = Enumerator;
				if (Translator != null)
				{
					this.Translator = Translator;
				}
			}
			private ValueTranslate<Type, InputType> Translator = new ValueTranslate<Type, InputType>(NullTranslation);
			static private Type NullTranslation(InputType value) { return (Type)Convert.ChangeType(value, typeof(Type)); }

			public Type Current
			{
				get
				{
					return Translator((InputType)PD.GetValue(Enumerator.Current));
				}
			}

			#region IDisposable Members

			public void Dispose()
			{
				// nothing to dispose
			}

			#endregion

			#region IEnumerator Members

			object System.Collections.IEnumerator.Current
			{
				get { return Current; }
			}

			public bool MoveNext()
			{
				return Enumerator.MoveNext();
			}

			public void Reset()
			{
				Enumerator.Reset();
			}

			private IEnumerator<OwnerType> Enumerator;
			private System.ComponentModel.PropertyDescriptor PD;
			#endregion
		}
		#endregion

		#region group classes

		/// <summary>
		/// Base for groups that each own a filtered DataView over a shared table. CreateDataGroups
		/// builds subclasses with new() and fills their Data field directly.
		/// </summary>
		public class DataGroup
		{
			protected System.Data.DataView Data;
			/// <summary>
			/// Builds one group per entry of RowFilters, each over a new view of the parent view's
			/// table. The group filter is combined with the parent's: a parent filter "A = 1" and a
			/// group filter "B &gt; 0" give "(A = 1) AND (B &gt; 0)", while an empty parent filter
			/// leaves just the group's. RowStateFilters is indexed in step with RowFilters and must
			/// be at least as long.
			/// </summary>
			protected static DataGroupType[] CreateDataGroups<DataGroupType>(System.Data.DataView Data, string[] RowFilters, System.Data.DataViewRowState[] RowStateFilters)
			 where DataGroupType : DataGroup, new()
			{
				int count = RowFilters.Length;
				DataGroupType[] result = new DataGroupType[count];
				System.Data.DataViewManager manager = Data.DataViewManager;
				System.Data.DataTable tbl = Data.Table;
				string sort = Data.Sort;
				// Called on the table before any view is made; the row calculators later record
				// whole-row errors against PrimaryKey[0].
				OfficeKit.Plugin.DbManager.EnsurePrimaryKey(tbl);
				string filter_template = string.IsNullOrEmpty(Data.RowFilter) ? "{1}" : "({0}) AND ({1})";
				// With a DataViewManager, the views come from it and get their filter and row
				// state set afterwards. Without one, each DataView is built directly with its
				// filter and state and no sort.
				if (manager != null)
				{
					for (int i = 0; i < count; i++)
					{
						result[i] = new DataGroupType();
						DataGroupType group = result[i];
						System.Data.DataView view = group.Data = manager.CreateDataView(tbl);
						view.RowFilter = string.Format(filter_template, Data.RowFilter, RowFilters[i]);
						view.RowStateFilter = RowStateFilters[i];
					}
				}
				else
				{
					for (int i = 0; i < count; i++)
					{
						result[i] = new DataGroupType();
						DataGroupType group = result[i];
						string filter = string.Format(filter_template, Data.RowFilter, RowFilters[i]);
						group.Data = new System.Data.DataView(tbl, filter, null, RowStateFilters[i]);
					}
				}

				return result;
			}

			/// <summary>
			/// False for a group without a view and for one whose filter matches no rows.
			/// </summary>
			public bool HasData { get { return Data != null && Data.Count > 0; } }

			/// <summary>
			/// Closes the view of a group no longer used. A view left to the garbage collector keeps its index in the
			/// table until a later change of a row, and the framework lets go of that index while it updates the
			/// table's other indexes for an added row: the row was then told as added twice to the other views.
			/// </summary>
			public void Close()
			{
				if (Data != null) Data.Dispose();
			}
		}

		/// <summary>
		/// A group that keeps its rows calculated and sums columns over them. Relevant list changes
		/// mark it dirty, RefreshGroup then runs the shared RowCalculatorBase on every row, and
		/// each CalculateGroupResult refreshes before summing, so a sum is taken over calculated
		/// rows or an exception is thrown.
		/// </summary>
		public sealed class CalculationGroup : DataGroup
		{
			public static CalculationGroup[] CreateCalculationGroups(System.Data.DataView Data, string[] RowFilters, RowCalculatorBase Calculator)
			{
				// Every group takes the parent view's row state filter, so all groups see the same
				// row versions as the parent.
				System.Data.DataViewRowState[] RowStateFilters = new System.Data.DataViewRowState[RowFilters.Length];
				for (int i = 0; i < RowStateFilters.Length; i++)
				{
					RowStateFilters[i] = Data.RowStateFilter;
				}
				CalculationGroup[] result = CreateDataGroups<CalculationGroup>(Data, RowFilters, RowStateFilters);
				for (int i = 0; i < result.Length; i++)
				{
					CalculationGroup group = result[i];
					// All groups share the single Calculator instance passed in.
					group.Init(Calculator);
				}

				return result;
			}

			private void Init(RowCalculatorBase Calculator)
			{
				this.Calculator = Calculator;
				this.Data.ListChanged += new System.ComponentModel.ListChangedEventHandler(Data_ListChanged);
			}

			#region Properties

			/// <summary>
			/// When set, it is passed to Calculator.UseSettings at the start of each refresh.
			/// Because the calculator is shared, the settings in effect are those of the group
			/// refreshed last.
			/// </summary>
			private OfficeKit.Plugin.SettingsManager.SettingsDictionaryContainer _Settings;
			public OfficeKit.Plugin.SettingsManager.SettingsDictionaryContainer Settings
			{
				get { return _Settings; }
				set { _Settings = value; }
			}
			private string _Name;
			public string Name
			{
				get { return _Name; }
				set { _Name = value; }
			}
			/// <summary>
			/// Set by deletions, by moves and whenever rows become dirty. This class only ever sets
			/// it to true; clearing it is left to its users.
			/// </summary>
			private bool _NeedsNewSumCalculations;
			public bool NeedsNewSumCalculations
			{
				get { return _NeedsNewSumCalculations; }
				set { _NeedsNewSumCalculations = value; }
			}
			private object _Tag;
			public object Tag
			{
				get { return _Tag; }
				set { _Tag = value; }
			}
			#endregion

			#region Events

			/// <summary>
			/// Guards OnGroupChanged against re-entry when a GroupChanged handler itself changes
			/// rows of this view.
			/// </summary>
			private bool InChangedEvent;

			private EventHandler _GroupChanged;
			/// <summary>
			/// Handlers are combined into the backing delegate and stored with
			/// Interlocked.Exchange; OnGroupChanged reads that field directly.
			/// </summary>
			public event EventHandler GroupChanged { add { System.Threading.Interlocked.Exchange<EventHandler>(ref _GroupChanged, (EventHandler)Delegate.Combine(_GroupChanged, value)); } remove { System.Threading.Interlocked.Exchange(ref _GroupChanged, (EventHandler)Delegate.Remove(_GroupChanged, value)); } }

			private void Data_ListChanged(object sender, System.ComponentModel.ListChangedEventArgs e)
			{
				// DataTable.IsInitialized is false between BeginInit and EndInit, which
				// BeginRefresh places around a refresh, so values the calculator writes into rows
				// are not taken as new edits.
				if (!Data.Table.IsInitialized) return;
				switch (e.ListChangedType)
				{
					// Removing or moving rows leaves the other rows' calculations valid, so only
					// the sums are marked stale.
					case System.ComponentModel.ListChangedType.ItemDeleted:
					case System.ComponentModel.ListChangedType.ItemMoved:
						NeedsNewSumCalculations = true;
						break;
					case System.ComponentModel.ListChangedType.Reset:
						// A Reset on a table that some group is refreshing comes from that refresh
						// and returns before any event. The list is static, so a refresh by
						// another group on the same table counts too.
						if (TableInGroupRefreshList.Exists(delegate(System.Data.DataTable testee) { return object.ReferenceEquals(this.Data.Table, testee); }))
						{
							return;// gets triggered by this class!
						}
						goto default;
					case System.ComponentModel.ListChangedType.ItemChanged:
						// Changes reported while a row view is still being edited are ignored;
						// only changes reported outside an edit mark the group dirty.
						if (Data[e.NewIndex].IsEdit)
						{
							return;// does not matter
						}
						goto default;
					// Adding or removing columns raises GroupChanged without marking rows dirty.
					case System.ComponentModel.ListChangedType.PropertyDescriptorAdded:
					case System.ComponentModel.ListChangedType.PropertyDescriptorDeleted:
						break;

					// this changes might affect our results!
					case System.ComponentModel.ListChangedType.PropertyDescriptorChanged:
					// Added items, changed columns and all other change kinds require the rows to
					// be recalculated.
					default:
						HasDirtyRows = true;
						break;
				}

				// Every case that didn't return reaches here, including the column add and delete
				// cases that leave the rows clean.
				OnGroupChanged(e);
			}

			protected void OnGroupChanged(EventArgs e)
			{
        // vent events if we are in a change event or a refresh
				if (InChangedEvent || IsInRefresh) return;
				// The flag is reset in finally, so a handler that throws doesn't block later
				// events.
				InChangedEvent = true;
				try
				{
					if (_GroupChanged != null)
					{
						_GroupChanged.Invoke(this, e);
					}
				}
				finally
				{
					InChangedEvent = false;
				}
			}

			#endregion

			#region Refresh

			protected RowCalculatorBase Calculator;

			/// <summary>
			/// Starts as true, so the first RefreshGroup always runs the calculator over all rows.
			/// </summary>
			private bool dirty = true;
			public bool HasDirtyRows
			{
				get
				{
					return dirty;
				}
				// Setting true also flags the sums; setting false leaves NeedsNewSumCalculations
				// as it was.
				private set
				{
          dirty = value;
					if (value)
					{
						NeedsNewSumCalculations = true;
					}
				}
			}

			/// <summary>
			/// Forces the calculator to run again on the next RefreshGroup or CalculateGroupResult.
			/// </summary>
			public void SetRowsToDirty()
			{
				HasDirtyRows = true;
			}

			// protect against cross table calculation recursion
			private int InRefreshCount;
			/// <summary>
			/// Set only while RefreshGroup runs the calculator. OnGroupChanged checks it, and a
			/// nested RefreshGroup returns false when it finds it set.
			/// </summary>
			protected bool IsInRefresh;
			/// <summary>
			/// The table this group added to the shared list, kept so that EndRefresh removes
			/// exactly that entry.
			/// </summary>
			private System.Data.DataTable TableInGroupRefresh;
			/// <summary>
			/// Static and shared by all groups. A table appears once for each group currently
			/// refreshing it, and Remove takes out one occurrence at a time.
			/// </summary>
			private static List<System.Data.DataTable> TableInGroupRefreshList = new List<System.Data.DataTable>();
			/// <summary>
			/// Calls nest: only the outermost call registers the table and calls BeginLoadData and
			/// BeginInit, while inner calls just count. Each BeginRefresh must be matched by one
			/// EndRefresh, or the table stays in load and init mode and change events stay ignored.
			/// </summary>
			public void BeginRefresh()
			{
				if (InRefreshCount == 0)
				{
					lock (TableInGroupRefreshList)
					{
						TableInGroupRefresh = Data.Table;
						TableInGroupRefreshList.Add(TableInGroupRefresh);
					}
					Data.Table.BeginLoadData();
					Data.Table.BeginInit();
				}
				InRefreshCount++;
			}

			public void EndRefresh()
			{
				// Example: GroupResults.Calculate begins (count 1), each CalculateGroupResult
				// refresh begins and ends (2, then back to 1), and Calculate's final EndRefresh
				// reaches 0, which ends init and load in reverse order and unregisters the table.
				InRefreshCount--;
				if (InRefreshCount == 0)
				{
					Data.Table.EndInit();
					Data.Table.EndLoadData();
					lock (TableInGroupRefreshList)
					{
						if (TableInGroupRefresh != null)
						{
							TableInGroupRefreshList.Remove(TableInGroupRefresh);
							TableInGroupRefresh = null;
						}
					}
				}
			}

			public bool RefreshGroup()
			{
				return RefreshGroup(false);
			}

			/// <summary>
			/// True while any group, this one or another, has this group's table registered as in
			/// refresh.
			/// </summary>
			private bool MyTableInRefresh
			{
				get
				{
					return TableInGroupRefreshList.Exists(delegate(System.Data.DataTable testee) { return object.ReferenceEquals(this.Data.Table, testee); });
				}
			}
			/// <summary>
			/// Returns true without doing anything when rows are clean and force is false.
			/// Otherwise, under a lock on the table, it runs the calculator on every row of the
			/// view. It returns false if any row failed or if the group is already refreshing, as
			/// in a calculation that reaches back into the same group.
			/// </summary>
			public bool RefreshGroup(bool force)
			{
				bool AllValid = true;
				if (dirty || force)
				{
					// The lock is per table, so groups over the same table refresh one at a time
					// across threads; the same thread can re-enter the lock and is stopped by
					// IsInRefresh instead.
					lock (Data.Table)
					{
						// This return happens before BeginRefresh, so there is nothing to undo.
						if (IsInRefresh) return false;
						IsInRefresh = true;
						BeginRefresh();
						try
						{
							if (Settings != null)
							{
								Calculator.UseSettings(Settings);
							}
							foreach (System.Data.DataRowView view in Data)
							{
								// The non-short-circuit &= keeps calculating later rows after one
								// fails, so every row gets its values or its error.
								AllValid &= Calculator.CalculateRow(view.Row);
							}
							// A failed row leaves the group dirty, so the next refresh tries all
							// rows again.
							HasDirtyRows = !AllValid;
						}
						finally
						{
							EndRefresh();
							IsInRefresh = false;
						}
					}
				}
				return AllValid;
			}
			#endregion

			#region CommonCalculations

			#region Summe/sum

			/// <summary>
			/// Sums the column over the refreshed view, starting at 0m; a refresh that reports
			/// failure throws before anything is summed. Cells that can't be read as decimal count
			/// as 0 and get a row error.
			/// </summary>
			public decimal CalculateGroupResult(System.Data.DataColumn SourceColumn)
			{
				if (!RefreshGroup(false)) throw new Exception("Fehler in den Daten oder fehlerhafte Rekursion!");
				return AddPositions(0m, new DataColumnValuesEnumerator<decimal>(SourceColumn, Data, null));
			}

			public decimal CalculateGroupResult(System.Data.DataColumn SourceColumn, TranslationBase<decimal> Translator)
			{
				// A null translator falls back to the plain overload, which refreshes on its own.
				if (Translator == null) return CalculateGroupResult(SourceColumn);
				if (!RefreshGroup(false)) throw new Exception("Fehler in den Daten oder fehlerhafte Rekursion!");
				return AddPositions(0m, new DataColumnValuesEnumerator<decimal>(SourceColumn, Data, Translator.Translator));
			}

			public decimal CalculateGroupResult(System.Data.DataColumn SourceColumn, System.Data.DataColumn ConditionColumn)
			{
				if (!RefreshGroup(false)) throw new Exception("Fehler in den Daten oder fehlerhafte Rekursion!");
				// Values and conditions come from two enumerators over the same view, each with
				// its own view enumerator, advanced in lockstep (false), so each row's value pairs
				// with that row's condition.
				return AddPositions(0m, new DataColumnValuesEnumerator<decimal>(SourceColumn, Data, null), new DataColumnValuesEnumerator<bool>(ConditionColumn, Data, null), false);
			}

			public decimal CalculateGroupResult(System.Data.DataColumn SourceColumn, TranslationBase<decimal> Translator, System.Data.DataColumn ConditionColumn)
			{
				if (Translator == null) return CalculateGroupResult(SourceColumn, ConditionColumn);
				if (!RefreshGroup(false)) throw new Exception("Fehler in den Daten oder fehlerhafte Rekursion!");
				return AddPositions(0m, new DataColumnValuesEnumerator<decimal>(SourceColumn, Data, Translator.Translator), new DataColumnValuesEnumerator<bool>(ConditionColumn, Data, null), false);
			}

			public decimal CalculateGroupResult(System.Data.DataColumn SourceColumn, System.Data.DataColumn ConditionColumn, TranslationBase<bool> ConditionTranslator)
			{
				if (ConditionTranslator == null) return CalculateGroupResult(SourceColumn, ConditionColumn);
				if (!RefreshGroup(false)) throw new Exception("Fehler in den Daten oder fehlerhafte Rekursion!");
				return AddPositions(0m, new DataColumnValuesEnumerator<decimal>(SourceColumn, Data, null), new DataColumnValuesEnumerator<bool>(ConditionColumn, Data, ConditionTranslator.Translator), false);
			}

			public decimal CalculateGroupResult(System.Data.DataColumn SourceColumn, TranslationBase<decimal> Translator, System.Data.DataColumn ConditionColumn, TranslationBase<bool> ConditionTranslator)
			{
				// Null translators are handled one at a time: when both are null, the call goes
				// through the condition-translator overload and ends at the plain conditional sum.
				if (Translator == null) return CalculateGroupResult(SourceColumn, ConditionColumn, ConditionTranslator);
				if (ConditionTranslator == null) return CalculateGroupResult(SourceColumn, Translator, ConditionColumn);
				if (!RefreshGroup(false)) throw new Exception("Fehler in den Daten oder fehlerhafte Rekursion!");
				return AddPositions(0m, new DataColumnValuesEnumerator<decimal>(SourceColumn, Data, Translator.Translator), new DataColumnValuesEnumerator<bool>(ConditionColumn, Data, ConditionTranslator.Translator), false);
			}

			public decimal CalculateGroupResult<ConditionInputType>(System.Data.DataColumn SourceColumn, System.Data.DataColumn ConditionColumn, TranslationBase<ConditionInputType, bool> ConditionTranslator)
			{
				if (ConditionTranslator == null)
				{
					// Without a translator, the condition column must itself hold bool; any other
					// type is rejected with ArgumentNullException.
					if (typeof(bool).IsAssignableFrom(ConditionColumn.DataType))
					{
						return CalculateGroupResult(SourceColumn, ConditionColumn);
					}
					else
					{
						throw new ArgumentNullException("ConditionTranslator<,bool> darf nicht null sein!");
					}
				}
				if (!RefreshGroup(false)) throw new Exception("Fehler in den Daten oder fehlerhafte Rekursion!");
				// Condition cells are read as ConditionInputType and mapped to bool by the
				// translator. TranslationBase lists its input type first while ValueTranslate
				// lists its output type first, which is why the Translator method fits
				// ValueTranslate<bool, ConditionInputType>.
				return AddPositions(0m, new DataColumnValuesEnumerator<decimal>(SourceColumn, Data, null), new DataColumnValuesEnumerator<bool, ConditionInputType>(ConditionColumn, Data, ConditionTranslator.Translator), false);
			}

			public decimal CalculateGroupResult<ConditionInputType>(System.Data.DataColumn SourceColumn, TranslationBase<decimal> Translator, System.Data.DataColumn ConditionColumn, TranslationBase<ConditionInputType, bool> ConditionTranslator)
			{
				if (Translator == null) return CalculateGroupResult<ConditionInputType>(SourceColumn, ConditionColumn, ConditionTranslator);
				if (ConditionTranslator == null)
				{
					if (typeof(bool).IsAssignableFrom(ConditionColumn.DataType))
					{
						return CalculateGroupResult(SourceColumn, Translator, ConditionColumn);
					}
					else
					{
						throw new ArgumentNullException("ConditionTranslator<,bool> darf nicht null sein!");
					}
				}
				if (!RefreshGroup(false)) throw new Exception("Fehler in den Daten oder fehlerhafte Rekursion!");
				return AddPositions(0m, new DataColumnValuesEnumerator<decimal>(SourceColumn, Data, Translator.Translator), new DataColumnValuesEnumerator<bool, ConditionInputType>(ConditionColumn, Data, ConditionTranslator.Translator), false);
			}

			#endregion

			#region  speichern letzter


			/// <summary>
			/// The view's row count taken at the end of the last GroupResults.Calculate; 0 until
			/// then.
			/// </summary>
			public int GetLastRowCount()
			{
				return RowCountAtLastCalculation;
			}

			/// <summary>
			/// GroupResults.Calculate calls this after its refresh bracket has closed.
			/// </summary>
			internal void SetLastRowCount()
			{
				RowCountAtLastCalculation = Data.Count;
			}
			#endregion

			private int RowCountAtLastCalculation = 0;
			#endregion
		}

		/// <summary>
		/// Same as calculation group but has to filter out deleted rows. Also has no sum calculations.
		/// If this class gets new features ALWAYS defaults have to be taken into concern, since ChangeManagement may not run it's own RowCalculatorBase.
		/// </summary>
		public sealed class ChangeManagementGroup : DataGroup
		{
			/// <summary>
			/// Every group gets the same state filter of added, deleted and modified rows in their
			/// current version, regardless of the parent view's state filter, so unchanged rows
			/// never reach the calculator.
			/// </summary>
			public static ChangeManagementGroup[] CreateChangeManagementGroups(System.Data.DataView Data, string[] RowFilters, RowCalculatorBase Calculator)
			{
				System.Data.DataViewRowState[] RowStateFilters = new System.Data.DataViewRowState[RowFilters.Length];
				for (int i = 0; i < RowStateFilters.Length; i++)
				{
					RowStateFilters[i] = System.Data.DataViewRowState.Added | System.Data.DataViewRowState.Deleted | System.Data.DataViewRowState.ModifiedCurrent;
				}
				ChangeManagementGroup[] result = CreateDataGroups<ChangeManagementGroup>(Data, RowFilters, RowStateFilters);
				for (int i = 0; i < result.Length; i++)
				{
					ChangeManagementGroup group = result[i];
					group.Init(Calculator);
				}

				return result;
			}

			private void Init(RowCalculatorBase Calculator)
			{
				this.Calculator = Calculator;
				this.Data.ListChanged += new System.ComponentModel.ListChangedEventHandler(Data_ListChanged);
			}

			#region Properties

			private OfficeKit.Plugin.SettingsManager.SettingsDictionaryContainer _Settings;
			public OfficeKit.Plugin.SettingsManager.SettingsDictionaryContainer Settings
			{
				get { return _Settings; }
				set { _Settings = value; }
			}
			private string _Name;
			public string Name
			{
				get { return _Name; }
				set { _Name = value; }
			}
			private bool _NeedsNewSumCalculations;
			public bool NeedsNewSumCalculations
			{
				get { return _NeedsNewSumCalculations; }
				set { _NeedsNewSumCalculations = value; }
			}
			private object _Tag;
			public object Tag
			{
				get { return _Tag; }
				set { _Tag = value; }
			}
			#endregion

			#region Events

			private bool InChangedEvent;
			private EventHandler _GroupChanged;
			public event System.EventHandler GroupChanged { add { System.Threading.Interlocked.Exchange<System.EventHandler>(ref _GroupChanged, (System.EventHandler)Delegate.Combine(_GroupChanged, value)); } remove { System.Threading.Interlocked.Exchange(ref _GroupChanged, (System.EventHandler)Delegate.Remove(_GroupChanged, value)); } }

			private void Data_ListChanged(object sender, System.ComponentModel.ListChangedEventArgs e)
			{
				// Changes made during a refresh are ignored for the same reason as in
				// CalculationGroup, since RefreshGroup here also calls BeginInit.
				if (!Data.Table.IsInitialized) return;
				switch (e.ListChangedType)
				{
					// Only a deletion leaves the rows clean; every other change, including resets,
					// edits in progress and column changes, marks them dirty. This class doesn't
					// check the shared refresh list.
					case System.ComponentModel.ListChangedType.ItemDeleted:
						NeedsNewSumCalculations = true;
						break;
					default:
						HasDirtyRows = true;
						break;
				}

				OnGroupChanged(e);
			}

			protected void OnGroupChanged(EventArgs e)
			{
				// vent events if we are in a change event or a refresh
				if (InChangedEvent || IsInRefresh) return;
				InChangedEvent = true;
				try
				{
					if (_GroupChanged != null)
					{
						_GroupChanged(this, e);
					}
				}
				finally
				{
					InChangedEvent = false;
				}
			}

			#endregion

			#region Refresh

			protected RowCalculatorBase Calculator;

			/// <summary>
			/// A plain re-entry flag, without counting or locking; a nested RefreshGroup returns
			/// false.
			/// </summary>
			private bool IsInRefresh;

			private bool dirty = true;
			public bool HasDirtyRows
			{
				get
				{
					return dirty;
				}
				private set
				{
					dirty = value;
					if (value)
					{
						NeedsNewSumCalculations = true;
					}
				}
			}

			public void SetRowsToDirty()
			{
				HasDirtyRows = true;
			}

			public bool RefreshGroup()
			{
				return RefreshGroup(false);
			}

			/// <summary>
			/// Same flow as CalculationGroup.RefreshGroup, but without the table lock or the shared
			/// refresh list: BeginLoadData, BeginInit and their ends are called directly around the
			/// row loop.
			/// </summary>
			public bool RefreshGroup(bool force)
			{
				bool AllValid = true;
				if (dirty || force)
				{
					if (IsInRefresh) return false;
					IsInRefresh = true;
					Data.Table.BeginLoadData();
					Data.Table.BeginInit();
					try
					{
						if (Settings != null)
						{
							Calculator.UseSettings(Settings);
						}
						foreach (System.Data.DataRowView view in Data)
						{
							AllValid &= Calculator.CalculateRow(view.Row);
						}
						HasDirtyRows = !AllValid;
					}
					finally
					{
						// EndInit and EndLoadData run in reverse order of their begins, even when
						// the calculator throws.
						Data.Table.EndInit();
						Data.Table.EndLoadData();
						IsInRefresh = false;
					}
				}
				return AllValid;
			}
			#endregion

			#region CommonCalculations

			#region Summe/sum

			/// <summary>
			/// Same summing rules as in CalculationGroup, applied to the changed rows this group's
			/// view admits.
			/// </summary>
			public decimal CalculateGroupResult(System.Data.DataColumn SourceColumn)
			{
				if (!RefreshGroup(false)) throw new Exception("Fehler in den Daten oder fehlerhafte Rekursion!");
				return AddPositions(0m, new DataColumnValuesEnumerator<decimal>(SourceColumn, Data, null));
			}

			public decimal CalculateGroupResult(System.Data.DataColumn SourceColumn, TranslationBase<decimal> Translator)
			{
				if (Translator == null) return CalculateGroupResult(SourceColumn);
				if (!RefreshGroup(false)) throw new Exception("Fehler in den Daten oder fehlerhafte Rekursion!");
				return AddPositions(0m, new DataColumnValuesEnumerator<decimal>(SourceColumn, Data, Translator.Translator));
			}

			public decimal CalculateGroupResult(System.Data.DataColumn SourceColumn, System.Data.DataColumn ConditionColumn)
			{
				if (!RefreshGroup(false)) throw new Exception("Fehler in den Daten oder fehlerhafte Rekursion!");
				return AddPositions(0m, new DataColumnValuesEnumerator<decimal>(SourceColumn, Data, null), new DataColumnValuesEnumerator<bool>(ConditionColumn, Data, null), false);
			}

			public decimal CalculateGroupResult(System.Data.DataColumn SourceColumn, TranslationBase<decimal> Translator, System.Data.DataColumn ConditionColumn)
			{
				if (Translator == null) return CalculateGroupResult(SourceColumn, ConditionColumn);
				if (!RefreshGroup(false)) throw new Exception("Fehler in den Daten oder fehlerhafte Rekursion!");
				return AddPositions(0m, new DataColumnValuesEnumerator<decimal>(SourceColumn, Data, Translator.Translator), new DataColumnValuesEnumerator<bool>(ConditionColumn, Data, null), false);
			}

			public decimal CalculateGroupResult(System.Data.DataColumn SourceColumn, System.Data.DataColumn ConditionColumn, TranslationBase<bool> ConditionTranslator)
			{
				if (ConditionTranslator == null) return CalculateGroupResult(SourceColumn, ConditionColumn);
				if (!RefreshGroup(false)) throw new Exception("Fehler in den Daten oder fehlerhafte Rekursion!");
				return AddPositions(0m, new DataColumnValuesEnumerator<decimal>(SourceColumn, Data, null), new DataColumnValuesEnumerator<bool>(ConditionColumn, Data, ConditionTranslator.Translator), false);
			}

			public decimal CalculateGroupResult(System.Data.DataColumn SourceColumn, TranslationBase<decimal> Translator, System.Data.DataColumn ConditionColumn, TranslationBase<bool> ConditionTranslator)
			{
				if (Translator == null) return CalculateGroupResult(SourceColumn, ConditionColumn, ConditionTranslator);
				if (ConditionTranslator == null) return CalculateGroupResult(SourceColumn, Translator, ConditionColumn);
				if (!RefreshGroup(false)) throw new Exception("Fehler in den Daten oder fehlerhafte Rekursion!");
				return AddPositions(0m, new DataColumnValuesEnumerator<decimal>(SourceColumn, Data, Translator.Translator), new DataColumnValuesEnumerator<bool>(ConditionColumn, Data, ConditionTranslator.Translator), false);
			}

			public decimal CalculateGroupResult<ConditionInputType>(System.Data.DataColumn SourceColumn, System.Data.DataColumn ConditionColumn, TranslationBase<ConditionInputType, bool> ConditionTranslator)
			{
				if (ConditionTranslator == null)
				{
					if (typeof(bool).IsAssignableFrom(ConditionColumn.DataType))
					{
						return CalculateGroupResult(SourceColumn, ConditionColumn);
					}
					else
					{
						throw new ArgumentNullException("ConditionTranslator<,bool> darf nicht null sein!");
					}
				}
				if (!RefreshGroup(false)) throw new Exception("Fehler in den Daten oder fehlerhafte Rekursion!");
				return AddPositions(0m, new DataColumnValuesEnumerator<decimal>(SourceColumn, Data, null), new DataColumnValuesEnumerator<bool, ConditionInputType>(ConditionColumn, Data, ConditionTranslator.Translator), false);
			}

			public decimal CalculateGroupResult<ConditionInputType>(System.Data.DataColumn SourceColumn, TranslationBase<decimal> Translator, System.Data.DataColumn ConditionColumn, TranslationBase<ConditionInputType, bool> ConditionTranslator)
			{
				if (Translator == null) return CalculateGroupResult<ConditionInputType>(SourceColumn, ConditionColumn, ConditionTranslator);
				if (ConditionTranslator == null)
				{
					if (typeof(bool).IsAssignableFrom(ConditionColumn.DataType))
					{
						return CalculateGroupResult(SourceColumn, Translator, ConditionColumn);
					}
					else
					{
						throw new ArgumentNullException("ConditionTranslator<,bool> darf nicht null sein!");
					}
				}
				if (!RefreshGroup(false)) throw new Exception("Fehler in den Daten oder fehlerhafte Rekursion!");
				return AddPositions(0m, new DataColumnValuesEnumerator<decimal>(SourceColumn, Data, Translator.Translator), new DataColumnValuesEnumerator<bool, ConditionInputType>(ConditionColumn, Data, ConditionTranslator.Translator), false);
			}

			#endregion
			#endregion
		}
		#endregion

		#region result classes

		/// <summary>
		/// Base for result sets computed from a CalculationGroup; Calculate returns whether any
		/// stored result changed.
		/// </summary>
		public abstract class GroupResults
		{
			public abstract bool Calculate(Calculations.CalculationGroup Group);
		}

		/// <summary>
		/// Keeps one decimal per index in Values, summed from the column at the same index of
		/// ValueSourceColumns. Subclasses set both arrays and supply, per index, the value
		/// translation and optionally a condition column with its translation.
		/// </summary>
		public abstract class GroupResults<ConditionInputType> : GroupResults
		{
			protected decimal[] Values;
			protected System.Data.DataColumn[] ValueSourceColumns;

			protected abstract TranslationBase<decimal> GetValueTranslation(int index);
			protected abstract System.Data.DataColumn GetConditionSourceColumn(int index);
			protected abstract TranslationBase<ConditionInputType, bool> GetConditionTranslations(int index);

			/// <summary>
			/// Wraps all sums in one BeginRefresh/EndRefresh, so the table stays in init mode for
			/// the whole pass, while each CalculateGroupResult still refreshes dirty rows inside
			/// it. An index whose column is null is skipped and keeps its old value. Values sets
			/// the count, so ValueSourceColumns must be at least as long.
			/// </summary>
			public override bool Calculate(CalculationGroup Group)
			{
				bool changed = false;
				Group.BeginRefresh();
				try
				{
					if (typeof(ConditionInputType) == typeof(bool))
					{
						for (int i = 0; i < Values.Length; i++)
						{
							System.Data.DataColumn value = ValueSourceColumns[i];
							if (value != null)
							{
								decimal newValue;
								System.Data.DataColumn ConditionColumn = GetConditionSourceColumn(i);
								if (ConditionColumn == null)
								{
									// GetValueTranslation may return null; CalculateGroupResult
									// then falls back to the untranslated sum.
									newValue = Group.CalculateGroupResult(value, GetValueTranslation(i));
								}
								else
								{
									newValue = Group.CalculateGroupResult<ConditionInputType>(value, GetValueTranslation(i), ConditionColumn, GetConditionTranslations(i));
								}
								newValue = ApplySumRounding(newValue, i);
								// Decimal comparison is numeric, so 10m and 10.00m count as
								// unchanged even though their scales differ.
								changed |= Values[i] != newValue;
								Values[i] = newValue;
							}
						}
					}
					else
					{
						for (int i = 0; i < Values.Length; i++)
						{
							System.Data.DataColumn value = ValueSourceColumns[i];
							if (value != null)
							{
								decimal newValue;
								System.Data.DataColumn ConditionColumn = GetConditionSourceColumn(i);
								if (ConditionColumn == null)
								{
									newValue = Group.CalculateGroupResult(value, GetValueTranslation(i));
								}
								else
								{
									newValue = Group.CalculateGroupResult<ConditionInputType>(value, GetValueTranslation(i), ConditionColumn, GetConditionTranslations(i));
								}
								newValue = ApplySumRounding(newValue, i);
								changed |= Values[i] != newValue;
								Values[i] = newValue;
							}
						}
					}
				}
				finally
				{
					Group.EndRefresh();
				}
				// The snapshot is taken only after a pass that didn't throw; a failed refresh
				// inside throws and skips it.
				Group.SetLastRowCount();
				return changed;
			}

			/// <summary>
			/// Hook for subclasses to round each sum by its index; the base returns the input
			/// unchanged.
			/// </summary>
			protected virtual decimal ApplySumRounding(decimal Input, int ValueIndex)
			{
				return Input;
			}
		}

		/// <summary>
		/// Results whose conditions are read from string columns, for example with the sort string
		/// conditions below.
		/// </summary>
		public abstract class StringFilteredGroupResults : GroupResults<string>
		{
		}

		#endregion

		/// <summary>
		/// An enumerator whose Current can be assigned. It is the target of
		/// AddPositionsStoringIntermediateValues, and the column enumerators implement it by
		/// writing into the current row.
		/// </summary>
		public interface IReadWriteEnumerator<EnumType> : IEnumerator<EnumType>
		{
			new EnumType Current { get; set; }
		}

		/// <summary>
		/// Translations used to translate column values before further calculations. 
		/// May not throw or fail.
		/// </summary>
		public abstract class TranslationBase<Type> : TranslationBase<Type, Type>
		{ }

		/// <summary>
		/// Delegate with the same input and output type, used by the single-type column
		/// enumerators.
		/// </summary>
		public delegate Type ValueTranslate<Type>(Type value);
		/// <summary>
		/// Concrete translations are handed to the enumerators as their Translator method group.
		/// </summary>
		public abstract class TranslationBase<InputType, OutputType>
		{
			public abstract OutputType Translator(InputType value);
		}
		/// <summary>
		/// The output type comes first here but second in TranslationBase&lt;InputType,
		/// OutputType&gt;, so TranslationBase&lt;string, bool&gt;.Translator matches
		/// ValueTranslate&lt;bool, string&gt;.
		/// </summary>
		public delegate OutputType ValueTranslate<OutputType, InputType>(InputType value);

		/// <summary>
		/// Applies Inner first and Outer to its result. With Inner a 0.1 reduction and Outer
		/// rounding to 2 places, 19.999 becomes 17.9991 and then 18.00.
		/// </summary>
		public sealed class NestedTranslation<floatpoint> : TranslationBase<floatpoint>
		{
			private TranslationBase<floatpoint> Outer;
			private TranslationBase<floatpoint> Inner;
			public NestedTranslation(TranslationBase<floatpoint> Outer, TranslationBase<floatpoint> Inner)
			{
				this.Outer = Outer;
				this.Inner = Inner;
			}

			public override floatpoint Translator(floatpoint value)
			{
				return Outer.Translator(Inner.Translator(value));
			}
		}

		/// <summary>
		/// Wraps ReduceByPercentage with a fixed fraction: 0.1 turns 50 into 45.
		/// </summary>
		public sealed class ReducedByPercentageTranslation : TranslationBase<decimal>
		{
			private decimal ReducingPercentage;
			public ReducedByPercentageTranslation(decimal ReducingPercentage)
			{
				this.ReducingPercentage = ReducingPercentage;
			}

			public override decimal Translator(decimal value)
			{
				return ReduceByPercentage(value, ReducingPercentage);
			}
		}

		/// <summary>
		/// Rounds with the half-away-from-zero Round above. Subclasses convert before or after
		/// calling base.Translator, and that order decides whether the final figure is rounded.
		/// </summary>
		public class RoundingTranslation : TranslationBase<decimal>
		{
			private int NumOfDecimals;
			public RoundingTranslation(int NumOfDecimals)
			{
				this.NumOfDecimals = NumOfDecimals;
			}

			public override decimal Translator(decimal value)
			{
				return Round(value, NumOfDecimals);
			}
		}

		/// <summary>
		/// Converts first and then rounds, so the gross result is rounded: 10.005 at 0.19 gives
		/// 11.90595, which rounds to 11.91 at 2 places.
		/// </summary>
		public sealed class RoundedToBruttoTranslation : RoundingTranslation
		{
			private decimal MWSt;

			public RoundedToBruttoTranslation(decimal MWSt, int NumOfDecimals) : base(NumOfDecimals)
			{
				this.MWSt = MWSt;
			}

			public override decimal Translator(decimal value)
			{
				return base.Translator(NettoToBrutto(value, MWSt));
			}
		}

		/// <summary>
		/// Converts first and then rounds, so the net result is rounded: 11.90 at 0.19 gives 10.
		/// </summary>
		public sealed class RoundedToNettoTranslation : RoundingTranslation
		{
			private decimal MWSt;

			public RoundedToNettoTranslation(decimal MWSt, int NumOfDecimals) : base(NumOfDecimals)
			{
				this.MWSt = MWSt;
			}

			public override decimal Translator(decimal value)
			{
				return base.Translator(BruttoToNetto(value, MWSt));
			}
		}

		/// <summary>
		/// Rounds the gross amount first and leaves the tax unrounded: 119.004 at 2 places becomes
		/// 119.00, then 119 - 100 = 19.
		/// </summary>
		public sealed class RoundedContainedMWStTranslation : RoundingTranslation
		{
			private decimal MWSt;

			public RoundedContainedMWStTranslation(decimal MWSt, int NumOfDecimals) : base(NumOfDecimals)
			{
				this.MWSt = MWSt;
			}

			public override decimal Translator(decimal value)
			{
				return ContainedMWSt(base.Translator(value), MWSt);
			}
		}

		/// <summary>
		/// Rounds the net amount first and then multiplies: 100.004 at 2 places becomes 100.00,
		/// which gives 19 at 0.19. The product itself is not rounded.
		/// </summary>
		public sealed class RoundedResultingMWStTranslation : RoundingTranslation
		{
			private decimal MWSt;

			public RoundedResultingMWStTranslation(decimal MWSt, int NumOfDecimals) : base(NumOfDecimals)
			{
				this.MWSt = MWSt;
			}

			public override decimal Translator(decimal value)
			{
				return ResultingMWSt(base.Translator(value), MWSt);
			}
		}

		/// <summary>
		/// Rounds first and then reduces: 10.006 at 2 places becomes 10.01, and a 0.1 reduction
		/// gives 9.009, which stays unrounded.
		/// </summary>
		public sealed class RoundedReducedByPercentTranslation : RoundingTranslation
		{
			private decimal ReducingPercentage;
			public RoundedReducedByPercentTranslation(decimal ReducingPercentage, int NumOfDecimals) : base(NumOfDecimals)
			{
				this.ReducingPercentage = ReducingPercentage;
			}

			public override decimal Translator(decimal value)
			{
				return ReduceByPercentage(base.Translator(value), ReducingPercentage);
			}
		}

		/// <summary>
		/// Applies the list in index order, first entry first, which is the reverse of how
		/// NestedTranslation's constructor lists its parts. An empty list returns the value
		/// unchanged. The list is returned directly, so callers fill it in place.
		/// </summary>
		public sealed class ChainedTranslation : TranslationBase<decimal>
		{
			public List<Calculations.TranslationBase<decimal>> Translations
			{
				get { return _Translations; }
			}
			private List<Calculations.TranslationBase<decimal>> _Translations = new List<Calculations.TranslationBase<decimal>>();

			public override decimal Translator(decimal value)
			{
				for (int i = 0; i < Translations.Count; i++)
				{
					value = Translations[i].Translator(value);
				}
				return value;
			}
		}

		/// <summary>
		/// True when the value sorts strictly before SortString by character code, so "B" comes
		/// before "a" and a value equal to SortString gives false. A null value counts as before
		/// any non-null string.
		/// </summary>
		public class SortedBeforeSortStringCondition : Calculations.TranslationBase<string, bool>
		{
			private string SortString;
			public SortedBeforeSortStringCondition(string SortString)
			{
				this.SortString = SortString;
			}

			public override bool Translator(string value)
			{
				return string.CompareOrdinal(value, SortString) < 0;
			}
		}

		/// <summary>
		/// True when the value sorts strictly after SortString in ordinal order; equal values give
		/// false.
		/// </summary>
		public sealed class SortedAfterSortStringCondition : Calculations.TranslationBase<string, bool>
		{
			private string SortString;
			public SortedAfterSortStringCondition(string SortString)
			{
				this.SortString = SortString;
			}

			public override bool Translator(string value)
			{
				return string.CompareOrdinal(value, SortString) > 0;
			}
		}

		/// <summary>
		/// Exclusive at both ends: with "b" and "d", "c" gives true but "b" and "d" give false. If
		/// SortFirst doesn't sort before SortLast, nothing matches.
		/// </summary>
		public sealed class SortedBetweenSortStringConditions : Calculations.TranslationBase<string, bool>
		{
			private string SortFirst;
			private string SortLast;
			public SortedBetweenSortStringConditions(string SortFirst, string SortLast)
			{
				this.SortFirst = SortFirst;
				this.SortLast = SortLast;
			}

			public override bool Translator(string value)
			{
				return string.CompareOrdinal(value, SortFirst) > 0 && string.CompareOrdinal(value, SortLast) < 0;
			}
		}

		/// <summary>
		/// True only for non-null values of Type or a derived type; DBNull gives false unless Type
		/// admits it.
		/// </summary>
		public sealed class IsOfTypeCondition<Type> : Calculations.TranslationBase<object, bool>
		{
			public override bool Translator(object value)
			{
				return value is Type;
			}
		}

		/// <summary>
		/// Inverts a bool condition, for example to sum the rows whose flag column is false.
		/// </summary>
		public sealed class NotCondition : Calculations.TranslationBase<bool, bool>
		{
			public override bool Translator(bool value)
			{
				return !value;
			}
		}

		/// <summary>
		/// Uses object.Equals, so null equals null and value types compare by value after boxing.
		/// </summary>
		public sealed class EqualsCondition<Type> : Calculations.TranslationBase<Type, bool>
		{
			private Type CompareValue;
			public EqualsCondition(Type CompareValue)
			{
				this.CompareValue = CompareValue;
			}

			public override bool Translator(Type value)
			{
				return object.Equals(value, CompareValue);
			}
		}

		/// <summary>
		/// Per-row calculation run by the groups' RefreshGroup. UseSettings is called first when
		/// the group has settings, then CalculateRow once per row; a false result keeps the group
		/// dirty so the row is tried again.
		/// </summary>
		public abstract class RowCalculatorBase
		{
			public abstract bool CalculateRow(System.Data.DataRow Row);

			public abstract void UseSettings(OfficeKit.Plugin.SettingsManager.SettingsDictionaryContainer Settings);
		}

		public abstract class RowCalculatorVorgangDetailBase : RowCalculatorBase
		{
			public RowCalculatorVorgangDetailBase(System.Data.DataColumn AmountColumn, System.Data.DataColumn PriceForOneColumn, System.Data.DataColumn MWStColumn, System.Data.DataColumn ReducingPercentageColumn, System.Data.DataColumn BruttoResultColumn, System.Data.DataColumn NettoResultColumn)
			{
				this.AmountColumn = AmountColumn;
				this.PriceForOneColumn = PriceForOneColumn;
				this.MWStColumn = MWStColumn;
				this.ReducingPercentageColumn = ReducingPercentageColumn;
				this.BruttoResultColumn = BruttoResultColumn;
				this.NettoResultColumn = NettoResultColumn;
			}

			protected System.Data.DataColumn AmountColumn;
			protected System.Data.DataColumn PriceForOneColumn;
			protected System.Data.DataColumn MWStColumn;
			protected System.Data.DataColumn ReducingPercentageColumn;
			protected System.Data.DataColumn BruttoResultColumn;
			protected System.Data.DataColumn NettoResultColumn;
			protected int RoundingDecimalPlace = 6; // achtung: wird nicht mehr im ctor gesetzt da wir settings nutzen koennen

			/// <summary>
			/// A null Settings keeps the previous value. The setting is unboxed to int, so it must
			/// be stored as an int, and a negative value falls back to 6 places.
			/// </summary>
			public override void UseSettings(OfficeKit.Plugin.SettingsManager.SettingsDictionaryContainer Settings)
			{
				if (Settings != null)
				{
					RoundingDecimalPlace = (int)Settings[OfficeKit.Plugin.SettingsManager.GlobalSetting.RundungNachKommastellen];
				}

				if (RoundingDecimalPlace < 0)
				{
					RoundingDecimalPlace = 6;
				}
			}

			/// <summary>
			/// Reads quantity, unit price, tax and reduction from the row, writes the gross and net
			/// results, and records an error per result column. It returns false if either result
			/// or the reading itself failed.
			/// </summary>
			public override bool CalculateRow(System.Data.DataRow Row)
			{
				// versuchsweise bei unveraendertem calculation error calc in unveraendert setzen
				bool AllValid = true;
				System.Data.DataRowState StateBackup = Row.RowState;
				try
				{
					// While the row is being edited, its proposed values are used, so a
					// calculation during an edit sees the values being entered rather than the
					// last committed ones.
					bool TryProposed = Row.HasVersion(System.Data.DataRowVersion.Proposed);
					object objAmount = TryProposed ? Row[AmountColumn, System.Data.DataRowVersion.Proposed] : Row[AmountColumn];
					// Only decimal and double cells are taken; DBNull or any other type counts as
					// 0, so an empty quantity gives a zero result rather than an error.
					decimal Amount = objAmount is decimal ? (decimal)objAmount : objAmount is double ? (decimal)(double)objAmount : 0;
					object objPriceForOne = TryProposed ? Row[PriceForOneColumn, System.Data.DataRowVersion.Proposed] : Row[PriceForOneColumn];
					decimal PriceForOne = objPriceForOne is decimal ? (decimal)objPriceForOne : objPriceForOne is double ? (decimal)(double)objPriceForOne : 0;
					// The tax cell is passed on as read; the subclasses decide whether a missing
					// rate is an error.
					object objMWSt = TryProposed ? Row[MWStColumn, System.Data.DataRowVersion.Proposed] : Row[MWStColumn];
					object objReducingPercentage = TryProposed ? Row[ReducingPercentageColumn, System.Data.DataRowVersion.Proposed] : Row[ReducingPercentageColumn];
					decimal ReducingPercentage = objReducingPercentage is decimal ? (decimal)objReducingPercentage : objReducingPercentage is double ? (decimal)(double)objReducingPercentage : 0;
					try
					{
						// Gross and net have separate try blocks, so when the tax rate is missing
						// in net pricing, the gross column gets the error while the net column is
						// still written and its error cleared.
						Row[BruttoResultColumn] = CalculateBruttoResult(Amount, PriceForOne, objMWSt, ReducingPercentage);
						DataRowErrorHandling.SetCalculationError(Row, BruttoResultColumn, null);
					}
					catch (Exception bruttoEx)
					{
						AllValid = false;
						DataRowErrorHandling.SetCalculationError(Row, BruttoResultColumn, bruttoEx.Message);
					}
					try
					{
						Row[NettoResultColumn] = CalculateNettoResult(Amount, PriceForOne, objMWSt, ReducingPercentage);
						DataRowErrorHandling.SetCalculationError(Row, NettoResultColumn, null);
					}
					catch (Exception nettoEx)
					{
						AllValid = false;
						DataRowErrorHandling.SetCalculationError(Row, NettoResultColumn, nettoEx.Message);
					}
					// The whole-row error is kept on the first primary key column and is cleared
					// when reading succeeded.
					DataRowErrorHandling.SetCalculationError(Row, Row.Table.PrimaryKey[0], null);
				}
				catch (Exception ex)
				{
					AllValid = false;
					DataRowErrorHandling.SetCalculationError(Row, Row.Table.PrimaryKey[0], ex.Message);
				}
				finally
				{
					// If the row was Unchanged before and writing the results changed its state,
					// AcceptChanges returns it to Unchanged, so calculated columns alone don't
					// make a row count as edited. Rows that were already changed keep their state.
					if (StateBackup != Row.RowState && StateBackup == System.Data.DataRowState.Unchanged)
					{
						Row.AcceptChanges();
					}
				}

				return AllValid;
			}

			protected abstract decimal CalculateBruttoResult(decimal Amount, decimal PriceForOne, object objMWSt, decimal ReducingPercentage);
			protected abstract decimal CalculateNettoResult(decimal Amount, decimal PriceForOne, object objMWSt, decimal ReducingPercentage);
		}

		public sealed class RowCalculatorNetto : RowCalculatorVorgangDetailBase
		{
			public RowCalculatorNetto(System.Data.DataColumn AmountColumn, System.Data.DataColumn PriceForOneColumn, System.Data.DataColumn MWStColumn, System.Data.DataColumn ReducingPercentageColumn, System.Data.DataColumn BruttoResultColumn, System.Data.DataColumn NettoResultColumn)
			  : base(AmountColumn, PriceForOneColumn, MWStColumn, ReducingPercentageColumn, BruttoResultColumn, NettoResultColumn)
			{ }

			/// <summary>
			/// Net pricing: gross is derived from the rounded net line price and is not rounded
			/// itself. For example, 3 at 9.99 with a 0.1 reduction gives 26.973 net and, at 0.19
			/// tax, 32.09787 gross.
			/// </summary>
			protected override decimal CalculateBruttoResult(decimal Amount, decimal PriceForOne, object objMWSt, decimal ReducingPercentage)
			{
				if (objMWSt is double)
				{
					return NettoToBrutto(CalculateNettoResult(Amount, PriceForOne, objMWSt, ReducingPercentage), (decimal)(double)objMWSt);
				}
				if (objMWSt is decimal)
				{
					return NettoToBrutto(CalculateNettoResult(Amount, PriceForOne, objMWSt, ReducingPercentage), (decimal)objMWSt);
				}
				// A tax cell that is neither double nor decimal, DBNull included, ends here;
				// CalculateRow records the message on the gross column.
				throw new InvalidOperationException("Kann nicht ohne MWSt berechnet werden!");
			}

			/// <summary>
			/// Net is the line price after reduction, rounded to the configured places; the tax
			/// cell isn't needed.
			/// </summary>
			protected override decimal CalculateNettoResult(decimal Amount, decimal PriceForOne, object objMWSt, decimal ReducingPercentage)
			{
				return Round(CalculatePositionsPrice(Amount, PriceForOne, ReducingPercentage), RoundingDecimalPlace);
			}
		}

		public sealed class RowCalculatorBrutto : RowCalculatorVorgangDetailBase
		{
			public RowCalculatorBrutto(System.Data.DataColumn AmountColumn, System.Data.DataColumn PriceForOneColumn, System.Data.DataColumn MWStColumn, System.Data.DataColumn ReducingPercentageColumn, System.Data.DataColumn BruttoResultColumn, System.Data.DataColumn NettoResultColumn)
			  : base(AmountColumn, PriceForOneColumn, MWStColumn, ReducingPercentageColumn, BruttoResultColumn, NettoResultColumn)
			{ }

			/// <summary>
			/// Gross pricing mirrors the net calculator: the unit price is gross, the rounded line
			/// price is the gross result, and net is that figure divided by 1 + rate, unrounded, so
			/// 119 at 0.19 gives 100.
			/// </summary>
			protected override decimal CalculateBruttoResult(decimal Amount, decimal PriceForOne, object objMWSt, decimal ReducingPercentage)
			{
				return Round(CalculatePositionsPrice(Amount, PriceForOne, ReducingPercentage), RoundingDecimalPlace);
			}

			protected override decimal CalculateNettoResult(decimal Amount, decimal PriceForOne, object objMWSt, decimal ReducingPercentage)
			{
				if (objMWSt is double)
				{
					return BruttoToNetto(CalculateBruttoResult(Amount, PriceForOne, objMWSt, ReducingPercentage), (decimal)(double)objMWSt);
				}
				if (objMWSt is decimal)
				{
					return BruttoToNetto(CalculateBruttoResult(Amount, PriceForOne, objMWSt, ReducingPercentage), (decimal)objMWSt);
				}
				throw new InvalidOperationException("Kann nicht ohne MWSt berechnet werden!");
			}
		}

		/// <summary>
		/// Computes how much a row's quantity went down since the last accepted state, as old minus
		/// new, and writes it into ResultAmountChangeColumn.
		/// </summary>
		public sealed class RowCalculatorChangeManagementVorgangDetailBase : RowCalculatorBase
		{
			public RowCalculatorChangeManagementVorgangDetailBase(System.Data.DataColumn AmountColumn, System.Data.DataColumn ResultAmountChangeColumn)
			{
				this.AmountColumn = AmountColumn;
				this.ResultAmountChangeColumn = ResultAmountChangeColumn;
			}

			protected System.Data.DataColumn AmountColumn;
			protected System.Data.DataColumn ResultAmountChangeColumn;
			protected int RoundingDecimalPlace = 6; // achtung: wird nicht mehr im ctor gesetzt da wir settings nutzen koennen

			public override void UseSettings(OfficeKit.Plugin.SettingsManager.SettingsDictionaryContainer Settings)
			{
				if (Settings != null)
				{
					RoundingDecimalPlace = (int)Settings[OfficeKit.Plugin.SettingsManager.GlobalSetting.RundungNachKommastellen];
				}

				if (RoundingDecimalPlace < 0)
				{
					RoundingDecimalPlace = 6;
				}
			}

			public override bool CalculateRow(System.Data.DataRow Row)
			{
				bool AllValid = true;
				System.Data.DataRowState StateBackup = Row.RowState;
				try
				{
					decimal OldAmount = 0, NewAmount = 0;
					object objAmount;
					// Added rows have no old amount, so adding 5 gives 0 - 5 = -5. A row modified
					// from 8 to 5 gives 3, and a deleted row with 8 gives 8. Other states leave
					// both amounts at 0 and write 0.
					switch (StateBackup)
					{
						case System.Data.DataRowState.Added:
							OldAmount = 0;
							objAmount = Row[AmountColumn, System.Data.DataRowVersion.Current];
							NewAmount = objAmount is decimal ? (decimal)objAmount : objAmount is double ? (decimal)(double)objAmount : 0;
							break;
						case System.Data.DataRowState.Deleted:
							NewAmount = 0;
							// A deleted row can't be read or written in its current version, so
							// RejectChanges brings it back first; its original values then become
							// current again.
							Row.RejectChanges();
							objAmount = Row[AmountColumn, System.Data.DataRowVersion.Original];
							OldAmount = objAmount is decimal ? (decimal)objAmount : objAmount is double ? (decimal)(double)objAmount : 0;
							break;
						case System.Data.DataRowState.Modified:
							objAmount = Row[AmountColumn, System.Data.DataRowVersion.Original];
							OldAmount = objAmount is decimal ? (decimal)objAmount : objAmount is double ? (decimal)(double)objAmount : 0;
							objAmount = Row[AmountColumn, System.Data.DataRowVersion.Current];
							NewAmount = objAmount is decimal ? (decimal)objAmount : objAmount is double ? (decimal)(double)objAmount : 0;
							break;
					}
					try
					{
						Row[ResultAmountChangeColumn] = OldAmount - NewAmount;
						DataRowErrorHandling.SetCalculationError(Row, ResultAmountChangeColumn, null);
					}
					catch (Exception ex)
					{
						AllValid = false;
						DataRowErrorHandling.SetCalculationError(Row, ResultAmountChangeColumn, ex.Message);
					}
				}
				finally
				{
					// A row that was deleted and brought back above is deleted again, even when
					// the write failed.
					if (StateBackup != Row.RowState && StateBackup == System.Data.DataRowState.Deleted)
					{
						Row.Delete();
					}
				}

				return AllValid;
			}
		}

		#region Liefergewicht
		/// <summary>
		/// Fills a unit weight and a total weight per row from the article's weight, looked up by
		/// an int article ID and cached per instance.
		/// </summary>
		public sealed class RowCalculatorLiefergewicht : RowCalculatorBase
		{
			public RowCalculatorLiefergewicht(System.Data.DataColumn ArtikelIDColumn, System.Data.DataColumn AmountColumn, System.Data.DataColumn GewichtsColumn, System.Data.DataColumn GewichtsSummeColumn)
			{
				this.ArtikelIDColumn = ArtikelIDColumn;
				this.AmountColumn = AmountColumn;
				this.GewichtsColumn = GewichtsColumn;
				this.GewichtsSummeColumn = GewichtsSummeColumn;
			}

			protected System.Data.DataColumn ArtikelIDColumn { get; private set; }
			protected System.Data.DataColumn AmountColumn { get; private set; }
			protected System.Data.DataColumn GewichtsColumn { get; private set; }
			protected System.Data.DataColumn GewichtsSummeColumn { get; private set; }

			/// <summary>
			/// Non-int article IDs and articles without a weight clear both weight columns; a row
			/// without a readable amount gets the unit weight but no total. For example, weight 2.5
			/// and amount 4 store 2.5 and 10. Any exception, including one from the database
			/// lookup, makes the row count as failed without recording an error.
			/// </summary>
			public override bool CalculateRow(System.Data.DataRow Row)
			{
				try
				{
					object objArtikelID = Row[ArtikelIDColumn];
					if (objArtikelID is int)
					{
						decimal? Gewicht = GetEinzelGewicht((int)objArtikelID);
						if (Gewicht.HasValue)
						{
							decimal? Amount = GetAmount(Row);
							if (Amount.HasValue)
							{
								SetGewichtsData(Row, Gewicht.Value, Amount.Value * Gewicht.Value);

							}
							else
							{
								SetGewichtsData(Row, Gewicht.Value, null);
							}
						}
						else
						{
							ClearGewichtsData(Row);
						}
					}
					else
					{
						ClearGewichtsData(Row);
					}
				}
				catch (Exception)
				{
					return false;
				}
				return true;
			}

			/// <summary>
			/// Unlike the other calculators, this accepts float as well and returns null rather
			/// than 0 for DBNull or other types.
			/// </summary>
			private decimal? GetAmount(System.Data.DataRow Row)
			{
				object objAmount = Row[AmountColumn];
				if (objAmount is decimal) return (decimal)objAmount;
				if (objAmount is double) return (decimal)(double)objAmount;
				if (objAmount is float) return (decimal)(float)objAmount;
				return null;
			}

			/// <summary>
			/// Missing weights are cached as null too, so an article without a weight isn't queried
			/// again until ClearGewichtsCache is called.
			/// </summary>
			protected Dictionary<int, decimal?> GewichtsLookup = new Dictionary<int, decimal?>();
			private decimal? GetEinzelGewicht(int ArtikelID)
			{
				decimal? res;
				if (!GewichtsLookup.TryGetValue(ArtikelID, out res))
				{
					using (OfficeKit.Data.IDbAccessHelpers helper = OfficeKit.Plugin.DbManager.CreateMainDbAccess("LieferGewicht"))
					{
						// The int ID is formatted into the statement text. A result that is
						// neither decimal nor double, such as DBNull or no row at all, counts as
						// no weight.
						object objGewicht = helper.ExecuteScalarExt("SELECT [Gewicht] FROM [TArtikelZusaetze] WHERE [ArtikelID]=" + ArtikelID.ToString());
						if (objGewicht is decimal) res = (decimal)objGewicht;
						else if (objGewicht is double) res = (decimal)(double)objGewicht;
						else res = null;

						GewichtsLookup[ArtikelID] = res;
					}
				}
				return res;
			}

			public void ClearGewichtsCache()
			{
				GewichtsLookup.Clear();
			}

			public void ClearGewichtsData(System.Data.DataRow Row)
			{
				SetGewichtsData(Row, null, null);
			}

			private void SetGewichtsData(System.Data.DataRow Row, decimal? einzel, decimal? gesamt)
			{
				// Both columns are written inside one KeepRowState scope created for the row;
				// missing values are stored as DBNull.
				using (new IxvoTia.OfficeKit.Remoting.Data.DataSetHelpers.KeepRowState(Row))
				{
					Row[GewichtsColumn] = einzel.HasValue ? (object)einzel.Value : DBNull.Value;
					Row[GewichtsSummeColumn] = gesamt.HasValue ? (object)gesamt.Value : DBNull.Value;
				}
			}


			/// <summary>
			/// No settings apply here, and the weights are not rounded.
			/// </summary>
			public override void UseSettings(OfficeKit.Plugin.SettingsManager.SettingsDictionaryContainer Settings)
			{
			}
		}
		#endregion
	}
}
