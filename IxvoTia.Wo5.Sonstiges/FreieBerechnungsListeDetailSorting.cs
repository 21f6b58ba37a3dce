/*
 * Compares two DataRows column by column over SortColumns, and the first column that differs
 * decides. String columns whose parsed name marks a date are turned into DateTime. Other string
 * columns are split into a non-digit prefix, a digit run and a non-digit suffix, so "n2" sorts
 * before "n10". All other values are compared invariantly, with null or DBNull first. Rows equal
 * in every sort column fall back to base.SortMethod.
 */
using IxvoTia.OfficeKit.Krypton.Toolkit;
using static IxvoTia.OfficeKit.Shared.DataColumnParser;
using IxvoTia.Wo5.GUITools;
using IxvoTia.Wo5.GUITools.Helpers;
using System;
using System.Collections;
using System.Data;
using System.Text.RegularExpressions;

namespace IxvoTia.Wo5.Sonstiges {
	class FreieBerechnungsListeDetailSorting : TableSortingWithHelperTable {
		/// <summary>
		/// Matches only strings of the form non-digits, digits, non-digits, and every group may be
		/// empty. "BTA GALLP1" gives pre "BTA GALLP", INT "1" and post "". "A1B2" does not match.
		/// </summary>
		private static Regex PreINTPost_Split = new Regex(@"^(?<pre>\D*)(?<INT>\d*)(?<post>\D*)$", RegexOptions.ExplicitCapture | RegexOptions.Singleline);

		protected override int SortMethod(DataRow left, DataRow right) {
			if(Object.ReferenceEquals(left, right)) return 0;
			int helper;
			object vLeft, vRight;
			DataColumnParseResult pregiParseResult;
			foreach(DataColumn dataColumn in SortColumns) {
				vLeft = left[dataColumn];
				vRight = right[dataColumn];

				// The grid column type is read from the column name, not from the DataType.
				pregiParseResult = new DataColumnParseResult(dataColumn.ColumnName);
				if(pregiParseResult.GridColumnType == ColumnTypes.Date && dataColumn.DataType == typeof(String)) {
					// Empty strings become DBNull, so the null-first rule in the else branch
					// orders them.
					vLeft = String.IsNullOrEmpty(vLeft as String) ? System.DBNull.Value : (object)DateTime.Parse((String)vLeft);
					vRight = String.IsNullOrEmpty(vRight as String) ? System.DBNull.Value : (object)DateTime.Parse((String)vRight);
				}

				if(dataColumn.DataType == typeof(String) && pregiParseResult.GridColumnType != ColumnTypes.Date) {
					String sLeft = vLeft.ToString(), sRight = vRight.ToString();
					// Sortierung n vor E10 uns nicht E10 vor n
					Match matchLeft = PreINTPost_Split.Match(sLeft), matchRight = PreINTPost_Split.Match(sRight);
					if(matchLeft.Success) {
						if(matchRight.Success) {
							helper = String.Compare(matchLeft.Groups["pre"].Value, matchRight.Groups["pre"].Value);
							if(helper != 0) {
								return helper;
							}
							// An empty digit run or an overflowing one leaves 0. For "n2" against
							// "n10", 2 - 10 = -8, so left sorts first.
							Int32.TryParse(matchLeft.Groups["INT"].Value, out Int32 int32Left);
							Int32.TryParse(matchRight.Groups["INT"].Value, out Int32 int32Right);
							helper = int32Left - int32Right;
							if(helper != 0) {
								return helper;
							}
							helper = String.Compare(matchLeft.Groups["post"].Value, matchRight.Groups["post"].Value);
						} else {
							// When the right string has no single digit run, the left prefix is
							// compared with the right's first pre.Length+1 characters. If they are
							// equal, left sorts after right.
							String vglLeft = matchLeft.Groups["pre"].Value;
							helper = String.Compare(vglLeft, sRight.Substring(0, Math.Min(vglLeft.Length + 1, sRight.Length)));
							if(helper != 0) {
								return helper;
							}
							return 1;
						}
					} else {
						if(matchRight.Success) {
							String vglRight = matchRight.Groups["pre"].Value;
							// This is the mirror case, so an equal start puts the non-matching
							// left first.
							helper = String.Compare(sLeft.Substring(0, Math.Min(vglRight.Length + 1, sLeft.Length)), vglRight);
							if(helper != 0) {
								return helper;
							}
							// right beginnt mit einem String, der am Ende eine Nummer hat also wird right immer größer sein (BTA GALLP1 < BTA GALLP 1 -> immer)
							return -1;
						}
						helper = String.Compare(sLeft, sRight); //ganz normaler vergleich
					}
				} else { // Number Compare
					// Two empty values do not decide, and the next column is tried.
					if(vLeft == null || vLeft is System.DBNull) {
						if(vRight == null || vRight is System.DBNull) continue;
						return -1;
					} else {
						if(vRight == null || vRight is System.DBNull) {
							return 1;
						}
						helper = Comparer.DefaultInvariant.Compare(vLeft, vRight);
					}
				}

				if(helper != 0) {
					return helper;
				}
			}
			return base.SortMethod(left, right);
		}

		public FreieBerechnungsListeDetailSorting() {
		}
	}
}
