using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using IxvoTia.Wo5.GUITools;
using IxvoTia.Wo5.GUITools.Helpers;
using Xunit;

namespace IxvoTia.Tests.Part025
{
    /// <summary>
    /// 025's FreieBerechnungsListeDetailSorting, the sorting the free calculation list's detail grid
    /// uses, run through its base's CalculateSorting on a bound table.
    /// </summary>
    public class SortingTests
    {
        /// <summary>A plug-in assembly from the built install, loaded as the loader loads it.</summary>
        public static Assembly Plugin(string Name)
        {
            return Assembly.LoadFrom(Directory.GetFiles(Part005.Wo5Database.InstallDir, Name + ".dll", SearchOption.AllDirectories)[0]);
        }

        static List<object> Sorted(Type Column, string Name, params object[] Values)
        {
            var ds = new DataSet();
            DataTable t = ds.Tables.Add("T");
            t.Columns.Add("ID", typeof(int));
            DataColumn c = t.Columns.Add(Name, Column);
            t.PrimaryKey = new[] { t.Columns[0] };
            for (int i = 0; i < Values.Length; i++)
                t.Rows.Add(i, Values[i]);
            var sorting = (TableSortingWithHelperTable)Activator.CreateInstance(Plugin("IxvoTia.Wo5.Sonstiges").GetType("IxvoTia.Wo5.Sonstiges.FreieBerechnungsListeDetailSorting", true), true);
            var bs = new OKBindingSource { DataSource = t };
            sorting.BindingSourceToSort = bs;
            sorting.SortColumns = new[] { c };
            sorting.CalculateSorting("ASC");
            return bs.Cast<DataRowView>().Select(r => r[Name]).ToList();
        }

        [Fact]
        public void TextSortsAsPrefixNumberSuffix()
        {
            Assert.Equal(new object[] { "", "E2", "E9", "E10", "E10a", "E10b", "F1", "n" },
                Sorted(typeof(string), "Bez", "E10", "n", "E9", "F1", "E10b", "", "E2", "E10a"));
        }

        [Fact]
        public void TextWithTwoNumbersFallsBackAndNumbersPutEmptyFirst()
        {
            // "A1B2" has two runs of digits: it sorts after the matching prefix "A", before "B"
            Assert.Equal(new object[] { "A", "A1B2", "B" }, Sorted(typeof(string), "Bez", "B", "A1B2", "A"));
            Assert.Equal(new object[] { DBNull.Value, 2m, 10m }, Sorted(typeof(decimal), "Menge", 10m, DBNull.Value, 2m));
        }
    }
}
