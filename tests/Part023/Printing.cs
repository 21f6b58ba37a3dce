using System;
using System.Data;
using IxvoTia.OfficeKit.Printing;
using Xunit;

namespace IxvoTia.Tests.Part023
{
    public sealed partial class PrintManagerTests
    {
        public sealed partial class Inside
        {
            /// <summary>A window's print through PrintHandling into 023's adapter, with an empty data set and none.</summary>
            public string[] PrintWithoutData()
            {
                object manager = Activator.CreateInstance(T("LL12PrintManager"));
                var pa = (IPrintAdapter)New("LL12PrintAdapter", manager, IntPtr.Zero);
                PrintJob job = PrintJob.NewPDFDocument("KIT.PersonVerwaltung.Allgemein+Kunde", "Kunden", null, PrintJob.Types.ListWithHeading);
                return new[] { PrintHandling.PerformPrintJob(pa, job, new DataSet("Adressen"), null).ToString(),
                               PrintHandling.PerformPrintJob(pa, job, null, null).ToString() };
            }
        }

        [Fact]
        public void APrintWithNoDataReportsNoData()
        {
            Assert.Equal(new[] { "NoData", "NoData" }, In.PrintWithoutData());
        }
    }
}
