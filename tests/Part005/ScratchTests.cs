using System;
using System.Data;
using IxvoTia.OfficeKit.Data;
using Xunit;
namespace IxvoTia.Tests.Part005
{
    public class ScratchTests
    {
        [Fact]
        public void Scratch()
        {
            var sw = System.Diagnostics.Stopwatch.StartNew();
            using (var d = new Wo5Database())
            using (var db = d.Open())
            {
                DataTable t = db.GetTables();
                Console.WriteLine("tables " + t.Rows.Count + " in " + sw.ElapsedMilliseconds);
                Console.WriteLine(db.ExecuteScalarExt("SELECT Version FROM TVersion"));
                throw new Exception("tables " + t.Rows.Count + " in " + sw.ElapsedMilliseconds + " v=" + db.ExecuteScalarExt("SELECT Version FROM TVersion"));
            }
        }
    }
}
