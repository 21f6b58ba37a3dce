using System;
using System.Data;
using System.Linq;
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

        public class Order { public string Article { get; set; } }
        public sealed class ServiceOrder : Order { public int Hours { get; set; } }
        public sealed class Customer { public string Name { get; set; } public System.Collections.Generic.List<Order> Orders { get; set; } }

        public sealed partial class Inside
        {
            /// <summary>The data set that the List &amp; Label wrapper makes of a list of objects (GenericListHelper): the orders' rows.</summary>
            public string[] OrdersOfCustomers()
            {
                // the second customer's first order is a service order, with a member the order table has no column for
                var customers = new System.Collections.Generic.List<Customer>
                {
                    new Customer { Name = "Mustermann", Orders = new System.Collections.Generic.List<Order> { new Order { Article = "Tisch" } } },
                    new Customer { Name = "Musterfrau", Orders = new System.Collections.Generic.List<Order> { new ServiceOrder { Article = "Montage", Hours = 2 }, new Order { Article = "Stuhl" } } },
                };
                object helper = Activator.CreateInstance(Part.GetType("IxvoTia.combit.ListLabel12.GenericListHelper", true), true);
                var ds = (DataSet)Call(helper, "ReturnDatasetFromEnumInterface", customers, typeof(Customer), "Kunden");
                return ds.Tables["Kunden_Orders"].Rows.Cast<DataRow>().Select(r => string.Join("|", r.ItemArray)).ToArray();
            }
        }

        [Fact]
        public void AListOfCustomersWhoseLaterOrdersAreOfASubtypeGivesTheirOrdersRows()
        {
            Assert.Equal(new[] { "1|1|Tisch", "2|2|Montage", "3|2|Stuhl" }, In.OrdersOfCustomers());
        }
    }
}
