/*
 * Orders DataRow instances for an inventory list by comparing the configured sort columns in turn.
 * OnBeforeSort must run first to set the sign applied to every nonzero comparison result, so one
 * comparison serves both directions. Rows equal on all columns fall back to the base comparison.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using IxvoTia.Wo5.GUITools.Helpers;
using System.Data;

namespace IxvoTia.Wo5.Buchhaltung
{
    class InventurlisteDiskretSorting : TableSortingWithHelperTable
    {
        /// <summary>
        /// Plus one for ascending, minus one for descending; any other sort string counts as
        /// ascending.
        /// </summary>
        private int ResultMultiply = 1;
        protected override void OnBeforeSort()
        {
            switch (base.SortString.ToUpper())
            {
                case "ASC":
                    ResultMultiply = 1;
                    break;
                case "DESC":
                    ResultMultiply = -1;
                    break;
                default:
                    ResultMultiply = 1;
                    break;
            }
        }

        protected override string CreateSortValue4BindingSource(string SortDirection)
        {
            // SortDirection is not used here; direction comes from ResultMultiply in SortMethod.
            return string.Format("[{0}]", this._SortResultColumn.ColumnName);
        }

        protected override int SortMethod(DataRow left, DataRow right)
        {
            if (object.ReferenceEquals(left, right))
                return 0;

            int result;
            string l, r;
            object lo, ro;
            foreach (DataColumn c in base.SortColumns)
            {
                if (c.DataType == typeof(string))
                {
                    l = left[c].ToString();
                    r = right[c].ToString();
                    // Values are compared as text, ignoring case, in the current culture.
                    result = string.Compare(l, r, true, System.Globalization.CultureInfo.CurrentCulture);
                }
                else
                {
                    lo = left[c];
                    ro = right[c];
                    // Null or DBNull sorts before any value: ascending, left DBNull against right
                    // 5 returns -1; two nulls move on to the next column.
                    if ((lo == null || lo is DBNull))
                        if ((ro == null || ro is DBNull))
                            continue;
                        else
                            return -this.ResultMultiply;
                    else
                        if ((ro == null || ro is DBNull))
                        return this.ResultMultiply;

                    result = Comparer.DefaultInvariant.Compare(lo, ro);
                    if (result != 0)
                        return (this.ResultMultiply * result);
                }
                if (result != 0)
                    return (this.ResultMultiply * result);
            }
            // Rows equal in every sort column are ordered by the base comparison, reversed for
            // descending.
            return (this.ResultMultiply * base.SortMethod(left, right));
        }
    }
}
