using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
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
