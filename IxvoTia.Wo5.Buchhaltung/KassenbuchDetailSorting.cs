using System;
using System.Collections;
using System.Data;
using System.Globalization;
using IxvoTia.Wo5.GUITools.Helpers;

namespace IxvoTia.Wo5.Buchhaltung
{
    /// <summary>
    /// Sorts the cash book entries (TKassenBuchDetail) of a grid by its SortColumns. The running
    /// number is stored as text, so texts that hold whole numbers compare by their value
    /// ("2" before "10"); the direction is applied by the base through the binding source sort.
    /// </summary>
    internal sealed class KassenbuchDetailSorting : TableSortingWithHelperTable
    {
        protected override int SortMethod(DataRow left, DataRow right)
        {
            if (object.ReferenceEquals(left, right))
                return 0;

            foreach (DataColumn c in base.SortColumns)
            {
                object lo = left[c], ro = right[c];
                bool lNull = lo == null || lo is DBNull, rNull = ro == null || ro is DBNull;
                // Empty values come first; two empty values go on to the next column.
                if (lNull || rNull)
                {
                    if (lNull && rNull)
                        continue;
                    return lNull ? -1 : 1;
                }

                int result;
                if (lo is string && ro is string)
                {
                    long l, r;
                    if (long.TryParse((string)lo, NumberStyles.Integer, CultureInfo.InvariantCulture, out l)
                        && long.TryParse((string)ro, NumberStyles.Integer, CultureInfo.InvariantCulture, out r))
                        result = l.CompareTo(r);
                    else
                        result = string.Compare((string)lo, (string)ro, true, CultureInfo.CurrentCulture);
                }
                else
                {
                    result = Comparer.DefaultInvariant.Compare(lo, ro);
                }
                if (result != 0)
                    return result;
            }
            // Ties on every sort column keep the order of entry (primary key).
            return base.SortMethod(left, right);
        }
    }
}
