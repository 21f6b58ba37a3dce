using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using IxvoTia.OfficeKit.Printing;
using Xunit;

namespace IxvoTia.Tests.Part028
{
    /// <summary>028 without a window: ZahlungsVorgangDiskret's cheque lines and text keys, ZAHelpers.</summary>
    public class PaymentTests
    {
        [Fact] public void BetragInWortenSpellsTheWholeUnitsDigitByDigit() { Part011.Isolated.Run(P.Words); }
        [Fact] public void OcrLinesPadEachFieldAndWriteTheAmountInCents() { Part011.Isolated.Run(P.Ocr); }
        [Fact] public void PrintJobHandsOnTheTextKeyOfTheTransferType() { Part011.Isolated.Run(P.Keys); }
        [Fact] public void CalculateNettoTakesTheCashDiscountAsAFraction() { Part011.Isolated.Run(P.Netto); }
        [Fact] public void AFormTheAdapterReportsPrintedIsMarkedPrinted() { Part011.Isolated.Run(P.PrintedMark); }
        [Fact] public void AFormPrintedFromThePaymentListIsMarkedPrinted() { Part011.Isolated.Run(P.PrintedMarkSingle); }
        [Fact] public void TheDayListPrintsTheEntriesTickedInItsGrid() { Part011.Isolated.Run(P.DayListTicks); }

        [Fact]
        public void ADepositSlipsChequesKeepTheirOrderWhenTheRefreshOfItsSaveBringsTheirKeys()
        {
            // a new Scheckeinreicher's three cheque lines under the set's own keys 1-3; one line stored before, so the
            // update's refresh (its data base manager in another domain) brings them as added rows under 2-4
            Func<int, DataSet> lines = First =>
            {
                var ds = new DataSet();
                DataTable t = ds.Tables.Add("TZahlungsverkehrVorgangDetail");
                t.PrimaryKey = new[] { t.Columns.Add("ZahlungsverkehrVorgangDetailID", typeof(int)) };
                t.Columns.Add("_vw_ScheckNr");
                for (int i = 0; i < 3; i++)
                    t.Rows.Add(First + i, "100" + (i + 1));
                ds.ExtendedProperties["UpdSuccess"] = true;
                return ds;
            };
            DataSet window = lines(1);
            IxvoTia.OfficeKit.Plugin.DbManager.RefreshDataSet(window, lines(2), true, null);
            // the rows in the order they print in
            Assert.Equal("2:1001 3:1002 4:1003", string.Join(" ", window.Tables[0].Rows.Cast<DataRow>().Select(r => r[0] + ":" + r[1])));
        }
    }

    /// <summary>The print adapter's answer to a job (what the List &amp; Label adapter reports).</summary>
    sealed class Adapter : IPrintAdapter
    {
        readonly KitPrintJobResult Result;
        public Adapter(KitPrintJobResult Result) { this.Result = Result; }
        public byte[] ProviderSpecificPrintSetup { get; set; }
        public byte[] GetProviderSpecificPrintSetupParts(PrintSetupParts PartsToGet) { return null; }
        public void SetProviderSpecificPrintSetupParts(PrintSetupParts PartsToSet, byte[] SetupData) { }
        public PrintJob PrintJobInfos { get; set; }
        public IxvoTia.OfficeKit.Plugin.HandlingInterfaces.KitDialogResult ShowSetupDialog() { return default(IxvoTia.OfficeKit.Plugin.HandlingInterfaces.KitDialogResult); }
        public KitPrintJobResult PerformPrintJob() { return Result; }
        public KitPrintJobResult PerformVirtualPrintJob(out byte[] OutputData) { OutputData = null; return Result; }
        public IxvoTia.OfficeKit.Helpers.OperationThread PerformBackgroundPrintJob(IxvoTia.OfficeKit.Helpers.OperationThread.IOperationFeedback Feedback) { return null; }
    }

    static class P
    {
        const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;
        static readonly Assembly Part028 = Assembly.LoadFrom(Path.Combine(Part005.Wo5Database.InstallDir,
            "Plugins", "028_IxvoTiaWo5Zahlungsverkehr", "IxvoTia.Wo5.Zahlungsverkehr.dll"));
        static readonly Type Diskret = Part028.GetType("IxvoTia.Wo5.Zahlungsverkehr.ZahlungsVorgangDiskret", true);

        static object Window()
        {
            object w = FormatterServices.GetUninitializedObject(Diskret);
            GC.SuppressFinalize(w);
            return w;
        }

        static object Call(object Target, string Method, params object[] Args)
        {
            try { return Diskret.GetMethod(Method, Any).Invoke(Target, Args); }
            catch (TargetInvocationException x) { throw x.InnerException; }
        }

        public static void Words()
        {
            object w = Window();
            Assert.Equal("***eins*null*fünf****", Call(w, "GetBetragInWorten", 105.75m));
            Assert.Equal("***null****", Call(w, "GetBetragInWorten", 0.99m));
            Assert.Equal("****zwei*drei****", Call(w, "GetBetragInWorten", -23m));
        }

        public static void Ocr()
        {
            object w = Window();
            Assert.Equal("0000000000042s 0000012345h 00000012345y 50010517s 01h",
                Call(w, "GetOCR", 123.45m, "42", "12 345", "500 105 17"));
            Assert.Equal("", Call(w, "GetOCR", 1m, "42", "", "50010517"));
            Assert.Throws<FormatException>(() => Call(w, "GetOCR", 1m, "A1", "12345", "50010517"));

            // the IBAN is not padded
            Assert.Equal("0000000000007\u00C3 DE89370400440532013000\u00C1 00000001000\u00C2 BC\u00C1",
                Call(w, "GetOCR_IBAN", 10m, "7", "DE89 3704 0044 0532 0130 00", "COBADEFFXXX"));
            Assert.Equal("", Call(w, "GetOCR_IBAN", 10m, "7", "DE89370400440532013000", ""));
        }

        public static void Keys()
        {
            foreach (string k in new[] { "SEPA-Überweisung=16", "Überweisung=16", "SEPA-Eigenüberweisung=08", "Eigenüberweisung=08" })
                Key(k.Split('=')[0], k.Split('=')[1]);
        }

        static void Key(string ConfigIdF, string Key)
        {
            object w = Window();
            Type form = Diskret;
            while (form.GetField("configIdF", Any) == null)
                form = form.BaseType;
            form.GetField("configIdF", Any).SetValue(w, ConfigIdF);
            Diskret.GetField("WorkingDataSet", Any).SetValue(w, new DataSet());
            object settings = FormatterServices.GetUninitializedObject(Diskret.GetField("PersistedGlobalSettings", Any).FieldType);
            GC.SuppressFinalize(settings);
            Diskret.GetField("PersistedGlobalSettings", Any).SetValue(w, settings);
            var job = new PrintJob("KIT.ZahlungsVorgangDiskret.Print+" + ConfigIdF, ConfigIdF, null);
            // the base print job needs the opened window; the special data comes before it
            try { Call(w, "PerformPrintJob", null, job, null); } catch (Exception) { }
            var special = (Dictionary<string, object>)job.ExtraSettings["Dokument.Spezialdaten"];
            Assert.Equal(Key, special["Textschlüssel"]);
        }

        public static void PrintedMark()
        {
            // a real print (Printed) marks the day list's own transfer printed before it is stored; a preview does not
            Assert.Equal("True", Printed(KitPrintJobResult.Printed));
            Assert.Equal("", Printed(KitPrintJobResult.NoErrorInfoSinceRemoting));
        }

        public static void PrintedMarkSingle()
        {
            // the list's "Formular drucken" prints one stored payment on its own (no serial call) and stores it printed
            Assert.Equal("True", Printed(KitPrintJobResult.Printed, "None"));
        }

        static string Printed(KitPrintJobResult Result, string CallTyp = "EigenUeberweisungTagesListe")
        {
            object w = Window();
            Type form = Diskret;
            while (form.GetField("configIdF", Any) == null)
                form = form.BaseType;
            form.GetField("configIdF", Any).SetValue(w, "SEPA-Eigenüberweisung");
            var data = new DataSet();
            data.Tables.Add("TZahlungsverkehrVorgang");
            Diskret.GetField("WorkingDataSet", Any).SetValue(w, data);
            object settings = FormatterServices.GetUninitializedObject(Diskret.GetField("PersistedGlobalSettings", Any).FieldType);
            GC.SuppressFinalize(settings);
            Diskret.GetField("PersistedGlobalSettings", Any).SetValue(w, settings);
            FieldInfo typ = Diskret.GetField("SerialCallTyp", Any);
            typ.SetValue(w, Enum.Parse(typ.FieldType, CallTyp));
            var gedruckt = (System.Windows.Forms.Control)Activator.CreateInstance(Diskret.GetField("Gedruckt", Any).FieldType);
            Diskret.GetField("Gedruckt", Any).SetValue(w, gedruckt);
            // the store after the print needs the opened window; the mark comes before it
            try { Call(w, "PerformPrintJob", new Adapter(Result), new PrintJob("KIT.ZahlungsVorgangDiskret.Print+EigenüberweisungTagesListe", "Eigenüberweisung", null), data); } catch (Exception) { }
            return gedruckt.Text;
        }

        public static void DayListTicks()
        {
            // the day list's grid as the window shows it: its rows with the in-memory tick column, a search filter on the list
            Type day = Part028.GetType("IxvoTia.Wo5.Zahlungsverkehr.EigenueberweisungTagesliste", true);
            object w = FormatterServices.GetUninitializedObject(day);
            GC.SuppressFinalize(w);
            var t = new DataTable("TTagesDruckliste");
            t.Columns.Add("_v_fs_RechnungsNr", typeof(string));
            t.Columns.Add("_vw_f_X", typeof(bool));
            foreach (string n in new[] { "RE-1001", "RE-1002", "RE-1003" })
                t.Rows.Add(n);
            t.AcceptChanges();
            var grid = new IxvoTia.Wo5.GUITools.OKGrid { EditMode = System.Windows.Forms.DataGridViewEditMode.EditOnEnter, AllowUserToAddRows = false, Dock = System.Windows.Forms.DockStyle.Fill };
            var list = new IxvoTia.Wo5.GUITools.OKBindingSource { DataSource = new DataSet { Tables = { t } }, DataMember = "TTagesDruckliste", Filter = "(True)" };
            using (var f = new System.Windows.Forms.Form())
            {
                f.Controls.Add(grid);
                grid.DataSource = list;
                f.Show();
                System.Windows.Forms.Application.DoEvents();
                list.ResetBindings(false);          // the rows come with the list's reset, as the window's ResumePaint gives it
                System.Windows.Forms.Application.DoEvents();
                day.GetField("DGVMain", Any).SetValue(w, grid);
                Type main = day;
                while (main.GetField("OkButtonClose", Any) == null)
                    main = main.BaseType;
                main.GetField("OkButtonClose", Any).SetValue(w, new IxvoTia.Wo5.GUITools.OKButton());
                MethodInfo proceed = main.GetMethod("GetDataRowsToProceed", Any, null, new[] { typeof(IxvoTia.Wo5.GUITools.OKGrid), typeof(string) }, null);
                Func<string> ticked = () => string.Join(",", Array.ConvertAll((DataRow[])proceed.Invoke(w, new object[] { grid, "[_vw_f_X]" }), r => (string)r[0]));

                // "Häkchen setzen": every entry is printed (the print's own row choice: the ticked rows of the list)
                day.GetMethod("CmdHaeckchenSetzen_Execute", Any).Invoke(w, new object[] { null, EventArgs.Empty });
                Assert.Equal("RE-1001,RE-1002,RE-1003", ticked());
                day.GetMethod("CmdHaeckchenEntfernen_Execute", Any).Invoke(w, new object[] { null, EventArgs.Empty });
                Assert.Equal("", ticked());

                // a tick the user set in the second entry is still the edit of the list's current row when the print runs
                // (Mono's grid does not end it when the print button takes the focus)
                list.Position = 1;
                var current = (DataRowView)list.Current;
                current.BeginEdit();
                current["_vw_f_X"] = true;
                Assert.Equal("RE-1002", ticked());
                f.Close();
            }
        }

        public static void Netto()
        {
            Type helpers = Part028.GetType("IxvoTia.Wo5.Zahlungsverkehr.ZAHelpers", true);
            Func<object, object, decimal> netto = (b, s) => (decimal)helpers.GetMethod("CalculateNetto").Invoke(null, new[] { b, s });
            Assert.Equal(97m, netto(100m, 0.03));
            Assert.Equal(90m, netto(100d, 0.1m));
            // 3 is 300 % (003's ReduceByPercentage)
            Assert.Equal(-200m, netto(100m, 3d));
            // other types: no discount, no amount
            Assert.Equal(100m, netto(100m, 3));
            Assert.Equal(0m, netto(100, 0.03));
            Assert.Equal(0m, netto(null, 0.03));
        }
    }
}
