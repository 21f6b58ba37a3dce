using System;
using System.Globalization;

namespace IxvoTia.OfficeKit
{
	/// <summary>
	/// A span of years, months and days and a time span, added to a date in this order.
	/// </summary>
	[Serializable]
	public struct TimeSpanExtra
	{
		public readonly int Years;
		public readonly int Months;
		public readonly int Days;
		public readonly TimeSpan Span;

		public TimeSpanExtra(int years = 0, int months = 0, int days = 0)
		{
			Years = years;
			Months = months;
			Days = days;
			Span = TimeSpan.Zero;
		}

		public TimeSpanExtra(int years, int months, int days, TimeSpan span)
		{
			Years = years;
			Months = months;
			Days = days;
			Span = span;
		}

		public TimeSpanExtra(TimeSpan span)
		{
			Years = 0;
			Months = 0;
			Days = 0;
			Span = span;
		}

		public DateTime AddTo(DateTime Date)
		{
			return Date.AddYears(Years).AddMonths(Months).AddDays(Days).Add(Span);
		}

		public override string ToString()
		{
			return string.Format(CultureInfo.InvariantCulture, "{0}y{1}m{2}d{3}t", Years, Months, Days, Span.Ticks);
		}
	}

	/// <summary>
	/// A date given relative to the moment it is asked for: a start point (e.g. the beginning of
	/// the current month) and an offset added to it.
	/// </summary>
	[Serializable]
	public class DateOffset
	{
		/// <summary>
		/// The start points. Day to HalfYear share their numbers with the choices of the date
		/// offset box.
		/// </summary>
		public enum OffsetStartPoint
		{
			Point = 0,
			Tomorrow = 1,
			FirstOfMonth = 2,
			BeginOfMonth = 3,
			BeginOfYear = 4,
			Today_BeginOfDay = 5,
			WeekStart = 6,
			IntervalMonth = 7,
			IntervalQuarterYear = 8,
			IntervalYear = 9,
			IntervalHalfYear = 10,
			Month = 11,
			Year = 12,
			EndOfLastWeek_MondayBeginOfDay = 13,
			EndOfLastMonth_BeginOfDay = 14,
			EndOfLastQuarter_BeginOfDay = 15,
			EndOfLastYear_BeginOfDay = 16,
		}

		private TimeSpanExtra _Amount;
		private OffsetStartPoint _StartPoint;

		public DateOffset()
			: this(TimeSpan.Zero, OffsetStartPoint.Point)
		{
		}

		public DateOffset(TimeSpan Offset)
			: this(Offset, OffsetStartPoint.Point)
		{
		}

		public DateOffset(TimeSpan Offset, OffsetStartPoint StartPoint)
		{
			_Amount = new TimeSpanExtra(Offset);
			_StartPoint = StartPoint;
		}

		public DateOffset(TimeSpanExtra Offset, OffsetStartPoint StartPoint)
		{
			_Amount = Offset;
			_StartPoint = StartPoint;
		}

		public OffsetStartPoint StartPoint
		{
			get { return _StartPoint; }
			set { _StartPoint = value; }
		}

		/// <summary>
		/// The offset added to the start point.
		/// </summary>
		public TimeSpanExtra Amount
		{
			get { return _Amount; }
			set { _Amount = value; }
		}

		/// <summary>
		/// The date for now.
		/// </summary>
		public DateTime GetResultDateTime()
		{
			return GetResultDateTime(DateTime.Now);
		}

		/// <summary>
		/// The date for the moment <paramref name="Now"/>.
		/// </summary>
		public DateTime GetResultDateTime(DateTime Now)
		{
			return _Amount.AddTo(GetStart(Now, _StartPoint));
		}

		private static DateTime GetStart(DateTime Now, OffsetStartPoint StartPoint)
		{
			DateTime today = Now.Date;
			switch (StartPoint)
			{
				case OffsetStartPoint.Tomorrow:
					return today.AddDays(1);
				case OffsetStartPoint.Today_BeginOfDay:
					return today;
				case OffsetStartPoint.WeekStart:
				case OffsetStartPoint.EndOfLastWeek_MondayBeginOfDay:
					return today.AddDays(-(((int)today.DayOfWeek + 6) % 7));
				case OffsetStartPoint.FirstOfMonth:
				case OffsetStartPoint.BeginOfMonth:
				case OffsetStartPoint.IntervalMonth:
				case OffsetStartPoint.Month:
				case OffsetStartPoint.EndOfLastMonth_BeginOfDay:
					return new DateTime(today.Year, today.Month, 1);
				case OffsetStartPoint.IntervalQuarterYear:
				case OffsetStartPoint.EndOfLastQuarter_BeginOfDay:
					return new DateTime(today.Year, (today.Month - 1) / 3 * 3 + 1, 1);
				case OffsetStartPoint.IntervalHalfYear:
					return new DateTime(today.Year, today.Month <= 6 ? 1 : 7, 1);
				case OffsetStartPoint.BeginOfYear:
				case OffsetStartPoint.IntervalYear:
				case OffsetStartPoint.Year:
				case OffsetStartPoint.EndOfLastYear_BeginOfDay:
					return new DateTime(today.Year, 1, 1);
				default:
					return Now;
			}
		}

		/// <summary>
		/// The text form read by <see cref="Parse"/>: start point, offset ticks and the years,
		/// months and days of the extra offset, separated by ';'.
		/// </summary>
		public override string ToString()
		{
			return string.Format(CultureInfo.InvariantCulture, "{0};{1};{2};{3};{4}",
				_StartPoint, _Amount.Span.Ticks, _Amount.Years, _Amount.Months, _Amount.Days);
		}

		public override bool Equals(object obj)
		{
			DateOffset other = obj as DateOffset;
			return other != null && other.GetType() == GetType() && other._StartPoint == _StartPoint
				&& other._Amount.Equals(_Amount);
		}

		public override int GetHashCode()
		{
			return _StartPoint.GetHashCode() ^ _Amount.GetHashCode();
		}

		/// <summary>
		/// Reads the text form of <see cref="ToString"/>. Null when the text is not such a form.
		/// </summary>
		public static DateOffset Parse(string Text)
		{
			OffsetStartPoint start;
			TimeSpan offset;
			TimeSpanExtra extra;
			if (!TryParseParts(Text, out start, out offset, out extra))
				return null;
			return new DateOffset(new TimeSpanExtra(extra.Years, extra.Months, extra.Days, offset), start);
		}

		protected static bool TryParseParts(string Text, out OffsetStartPoint Start, out TimeSpan Offset, out TimeSpanExtra Extra)
		{
			Start = OffsetStartPoint.Point;
			Offset = TimeSpan.Zero;
			Extra = new TimeSpanExtra();
			if (string.IsNullOrEmpty(Text))
				return false;
			string[] parts = Text.Split(';');
			if (parts.Length != 5)
				return false;
			long ticks;
			int y, m, d;
			try
			{
				Start = (OffsetStartPoint)Enum.Parse(typeof(OffsetStartPoint), parts[0]);
			}
			catch (ArgumentException)
			{
				return false;
			}
			if (!long.TryParse(parts[1], NumberStyles.Integer, CultureInfo.InvariantCulture, out ticks)
				|| !int.TryParse(parts[2], NumberStyles.Integer, CultureInfo.InvariantCulture, out y)
				|| !int.TryParse(parts[3], NumberStyles.Integer, CultureInfo.InvariantCulture, out m)
				|| !int.TryParse(parts[4], NumberStyles.Integer, CultureInfo.InvariantCulture, out d))
				return false;
			Offset = new TimeSpan(ticks);
			Extra = new TimeSpanExtra(y, m, d);
			return true;
		}
	}

	/// <summary>
	/// A date offset entered in the filter editor for date fields.
	/// </summary>
	[Serializable]
	public class DateOffsetExtra : DateOffset
	{
		public DateOffsetExtra()
		{
		}

		public DateOffsetExtra(TimeSpan Offset, OffsetStartPoint StartPoint)
			: base(Offset, StartPoint)
		{
		}

		public DateOffsetExtra(TimeSpanExtra Offset, OffsetStartPoint StartPoint)
			: base(Offset, StartPoint)
		{
		}

		public static new DateOffsetExtra Parse(string Text)
		{
			OffsetStartPoint start;
			TimeSpan offset;
			TimeSpanExtra extra;
			if (!TryParseParts(Text, out start, out offset, out extra))
				return null;
			return new DateOffsetExtra(new TimeSpanExtra(extra.Years, extra.Months, extra.Days, offset), start);
		}
	}
}
