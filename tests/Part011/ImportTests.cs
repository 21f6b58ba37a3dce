using System;
using System.Data;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Threading;
using Xunit;

namespace IxvoTia.Tests.Part011
{
    /// <summary>015's article import: ArtikelImportWorker's validator reads VAT text to a key.</summary>
    public class ImportTests
    {
        [Fact] public void VatTextIsReadAsPercentNumberOrName() { Isolated.Run(Vat); }


        const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;
        static void Vat()
        {
            CultureInfo before = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            try { VatDe(); } finally { Thread.CurrentThread.CurrentCulture = before; }
        }

        static void VatDe()
        {
            Assembly part015 = Assembly.LoadFrom(Path.Combine(Part005.Wo5Database.InstallDir, "Plugins", "015_IxvoTia", "IxvoTia.Wo5.Datenpflege.dll"));
            Type worker = part015.GetType("IxvoTia.Wo5.Datenpflege.ArtikelImport.ArtikelImportWorker", true);
            object job = Activator.CreateInstance(worker.GetNestedType("ArtikelRowCopyJob", Any), true);
            Type validType = worker.GetNestedType("ArtikelRowImportValid", Any);
            object valid = Activator.CreateInstance(validType, Any, null, new[] { job }, null);

            var set = new DataSet();
            DataTable mwst = set.Tables.Add("TArtikelMWSt_FixedChoice");
            mwst.Columns.Add("ArtikelMWSt_FixedChoiceID", typeof(int)).AutoIncrement = true;
            mwst.Columns["ArtikelMWSt_FixedChoiceID"].AutoIncrementSeed = 1;
            mwst.Columns.Add("Bezeichnung", typeof(string)).MaxLength = 50;
            mwst.Columns.Add("Wert", typeof(double));
            mwst.Columns.Add("Geloescht", typeof(bool));
            mwst.Rows.Add(null, "Voll 19%", 0.19, false);
            mwst.Rows.Add(null, "Ermäßigt", 0.07, false);
            Func<string, object> read = Text =>
            {
                try { return validType.GetMethod("GetMWSt", Any).Invoke(valid, new object[] { Text, set }); }
                catch (TargetInvocationException x) { throw x.InnerException; }
            };

            Assert.Equal(1, read("19%"));
            Assert.Equal(2, read(" 7 % "));
            Assert.Equal(2, read("0,07"));
            Assert.Equal(2, read("Ermäßigt"));
            Assert.Equal(1, read("Voll 19%"));          // no number: found by its name
            Assert.Null(read("Null"));                   // an unknown name is not added

            // an unknown rate is added
            Assert.Equal(3, read("7,5%"));
            Assert.Equal(new object[] { 3, "7,5%", 0.075, false }, mwst.Rows[2].ItemArray);
            // a number without "%" is taken as the stored fraction: "19" is 1900 %
            Assert.Equal(4, read("19"));
            Assert.Equal("1900%", mwst.Rows[3]["Bezeichnung"]);

            // blanks give the first rate; empty text only when the job uses empty values
            Assert.Equal(1, read("   "));
            Assert.Null(read(""));
            job.GetType().GetProperty("UseEmptyMWSt").SetValue(job, true);
            Assert.Equal(1, read(""));
            Assert.Throws<NullReferenceException>(() => read(null));
        }
    }
}
