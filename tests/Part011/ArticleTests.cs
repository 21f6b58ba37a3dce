/*
 * Calls code of the article plug-in by reflection, without showing a window. The four facts each
 * run a static body of P in one shared AppDomain made by Isolated. P loads the plug-in assembly
 * there and finds methods by name through Call. It builds in-memory price tables for article 5 and
 * checks the EAN field handler, the base price, the group price rounding and how group rows are
 * found or made.
 */
using System;
using System.Data;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using System.Windows.Forms;
using IxvoTia.OfficeKit.DataBase.DataTableTyping;
using IxvoTia.Wo5.GUITools;
using Xunit;

namespace IxvoTia.Tests.Part011
{
    /// <summary>011 without a window: ArtikelDiskret's EAN check, ArtikelDiskretCalculator's prices.</summary>
    public class ArticleTests
    {
        /// <summary>
        /// Each fact runs a static method of P as its callback in the isolated domain.
        /// </summary>
        [Fact] public void EanCheckDigitIsShownForSevenAndTwelveDigits() { Isolated.Run(P.Ean); }
        [Fact] public void BasePriceIsPurchasePricePlusMarginOrComesBackFromTheGroups() { Isolated.Run(P.Base); }
        [Fact] public void GroupPricesTakeTheFactorAndRoundOneSide() { Isolated.Run(P.Prices); }
        [Fact] public void GroupRowsAreFoundOrCreatedAndTheirPercentageSetByTheOptions() { Isolated.Run(P.Rows); }
    }

    /// <summary>Runs a body in a domain of its own: no plug-in part enters the host's domain.</summary>
    public static class Isolated
    {
        /// <summary>
        /// One domain for all four facts, created once and never unloaded.
        /// </summary>
        static readonly AppDomain Domain = AppDomain.CreateDomain("Part011", null, new AppDomainSetup { ApplicationBase = AppDomain.CurrentDomain.BaseDirectory });
        /// <summary>
        /// P's static fields are first touched inside this callback, so the plug-in assembly loads
        /// in the isolated domain only.
        /// </summary>
        public static void Run(CrossAppDomainDelegate Body) { Domain.DoCallBack(Body); }
    }

    static class P
    {
        const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;
        static readonly Assembly Part011 = Assembly.LoadFrom(Path.Combine(Part005.Wo5Database.InstallDir,
            "Plugins", "011_IxvoTiaWo5Artikel", "IxvoTia.Wo5.Artikel.dll"));
        static readonly Type Calc = Part011.GetType("IxvoTia.Wo5.Artikel.ArtikelDiskretCalculator", true);

        /// <summary>
        /// Takes the first non-generic method with this name and argument count whose first
        /// parameter accepts Args[0], with no type check when Args[0] is null or there are no
        /// arguments. The inner exception is rethrown so Assert.Throws sees the method's own
        /// exception.
        /// </summary>
        static object Call(Type Owner, object Target, string Method, object[] Args)
        {
            foreach (MethodInfo m in Owner.GetMethods(Any))
                if (m.Name == Method && m.GetParameters().Length == Args.Length && !m.IsGenericMethod
                    && (Args.Length == 0 || Args[0] == null || m.GetParameters()[0].ParameterType.IsInstanceOfType(Args[0])))
                    try { return m.Invoke(Target, Args); }
                    catch (TargetInvocationException x) { throw x.InnerException; }
            throw new MissingMethodException(Owner.Name, Method);
        }

        /// <summary>
        /// One row per percentage for article 5, groups numbered from 1; a null percentage becomes
        /// DBNull and Netto and Brutto stay empty. VKs(1.2, null) gives group 1 at 1.2 and group 2
        /// without one.
        /// </summary>
        static DataTable VKs(params object[] Prozente)
        {
            var t = new DataTable("TArtikelVK");
            t.Columns.Add("Artikel", typeof(int));
            t.Columns.Add("ArtikelPreisGruppe", typeof(int));
            t.Columns.Add("Prozent", typeof(double));
            t.Columns.Add("Netto", typeof(decimal));
            t.Columns.Add("Brutto", typeof(decimal));
            for (int i = 0; i < Prozente.Length; i++)
                t.Rows.Add(5, i + 1, Prozente[i] ?? DBNull.Value);
            return t;
        }

        /// <summary>
        /// Key 5 matches the Artikel column that VKs fills.
        /// </summary>
        static readonly TypedTableTypedKey<TArtikel, int> Artikel5 = new TypedTableTypedKey<TArtikel, int>(5);

        static decimal[] BaseVKs(DataRow EK, DataTable VKs)
        {
            // Items 5 and 6 are out arguments; reflection writes their results back into the
            // array, where they are read after the call.
            var args = new object[] { Artikel5, EK, VKs, 0.19m, null, 0m, 0m };
            Call(Calc, null, "GetBaseVKs", args);
            return new[] { (decimal)args[5], (decimal)args[6] };
        }

        static void Groups(DataTable VKs, decimal Netto, decimal Brutto, string Rounding, bool OnNetto)
        {
            // The rounding is chosen by the name of a value of the calculator's nested enum.
            object shift = Enum.Parse(Calc.GetNestedType("RoundingShifts", Any), Rounding);
            // Select() hands over every row of the table.
            Call(Calc, null, "CalculatePreisGruppen", new object[] { Netto, Brutto, VKs.Select(), 0.19m, shift, OnNetto });
        }

        public static void Ean()
        {
            Type diskret = Part011.GetType("IxvoTia.Wo5.Artikel.ArtikelDiskret", true);
            // No constructor runs, so the form has no controls; only the three fields the handler
            // uses are set, and SuppressFinalize keeps the finalizer off the half-built object.
            object w = FormatterServices.GetUninitializedObject(diskret);
            GC.SuppressFinalize(w);
            using (var ean = new OKTextboxLight())
            using (var digit = new OKTextboxLight())
            using (var result = new Label())
            {
                diskret.GetField("EANCode", Any).SetValue(w, ean);
                diskret.GetField("EANCodePruefziffer", Any).SetValue(w, digit);
                diskret.GetField("EANCodeErgebnisLbl", Any).SetValue(w, result);
                Func<string, string> check = Code =>
                {
                    ean.Text = Code;
                    Call(diskret, w, "EANCode_TextChanged", new object[] { ean, EventArgs.Empty });
                    return digit.Text + " " + result.Text;
                };
                // 12 digits give an EAN13 result and 7 digits an EAN8 result, each with its check
                // digit; 11 digits are refused.
                Assert.Equal("1 -> EAN13 Code", check("400638133393"));
                Assert.Equal("4 -> EAN8 Code", check("9638507"));
                Assert.Equal("0 -> EAN13 Code", check("400638133390"));
                Assert.Equal(" -> kein gültiger EAN Code", check("40063813339"));
                // a pasted or imported code with another character than a digit has no check digit
                Assert.Equal(" -> kein gültiger EAN Code", check("123456A"));
                Assert.Equal(" -> kein gültiger EAN Code", check("4006-8133393"));
                // Empty input leaves both the digit and the result empty, joined only by the
                // space.
                Assert.Equal(" ", check(""));
            }
        }

        public static void Base()
        {
            var ek = new DataTable("TArtikelEK");
            ek.Columns.Add("Netto", typeof(decimal));
            ek.Columns.Add("Marge", typeof(decimal));
            DataRow row = ek.Rows.Add(10m, 2m);
            // Netto 10 plus margin 2 gives 12, and 12 × 1.19 gives 14.28; the group percentage
            // plays no part here.
            Assert.Equal(new[] { 12m, 14.28m }, BaseVKs(row, VKs(1.2)));

            // no purchase price nor margin: back from the first group's price
            row.ItemArray = new object[] { 0m, 0m };
            DataTable vks = VKs(1.2, 1.5);
            vks.Rows[0]["Netto"] = 24m;
            // Without a purchase price or margin, group 1's netto 24 / 1.2 gives 20, and 20 × 1.19
            // gives 23.8.
            Assert.Equal(new[] { 20m, 23.8m }, BaseVKs(row, vks));
            vks.Rows[0]["Netto"] = DBNull.Value;
            vks.Rows[0]["Brutto"] = 35.7m;
            // Group 1's brutto 35.7 / 1.2 gives 29.75 and 29.75 / 1.19 gives 25, with no purchase
            // row at all.
            Assert.Equal(new[] { 25m, 29.75m }, BaseVKs(null, vks));

            vks.Rows[0]["Prozent"] = DBNull.Value;
            // Group 1 without a percentage can't be traced back and throws; with no group rows
            // both prices are 0.
            Assert.Throws<InvalidDataException>(() => BaseVKs(null, vks));
            Assert.Equal(new[] { 0m, 0m }, BaseVKs(null, VKs()));
        }

        public static void Prices()
        {
            DataTable vks = VKs(1.1, null, 1.5);
            // Without rounding on netto: 12 × 1.1 = 13.2 and 13.2 × 1.19 = 15.708; group 2 has no
            // percentage and stays empty; group 3 gets 12 × 1.5 = 18.
            Groups(vks, 12m, 14.28m, "KeineRundung", true);
            Assert.Equal(13.2m, vks.Rows[0]["Netto"]);
            Assert.Equal(15.708m, vks.Rows[0]["Brutto"]);
            Assert.Equal(DBNull.Value, vks.Rows[1]["Netto"]);
            Assert.Equal(18m, vks.Rows[2]["Netto"]);

            // 0,50 steps on the netto, 0,20 steps on the brutto; the other side follows
            Groups(vks, 12m, 14.28m, "FünfzigCent", true);
            // 13.2 goes to the 0.50 step 13, and the brutto follows as 13 × 1.19 = 15.47.
            Assert.Equal(13m, vks.Rows[0]["Netto"]);
            Assert.Equal(15.47m, vks.Rows[0]["Brutto"]);
            Groups(vks, 12m, 14.28m, "ZwanzigCent", false);
            // On the brutto, 14.28 × 1.1 = 15.708 goes to the 0.20 step 15.8, and the netto
            // follows as 15.8 / 1.19.
            Assert.Equal(15.8m, vks.Rows[0]["Brutto"]);
            Assert.Equal(15.8m / 1.19m, vks.Rows[0]["Netto"]);
        }

        public static void Rows()
        {
            Type options = Calc.GetNestedType("GetPreisGruppeOptions", Any);
            // The option arrives as a plain number and is turned into the nested enum; its values
            // are passed as they stand.
            Func<DataTable, int, int, double, DataRow> get = (vks, Gruppe, Option, Percent) =>
                (DataRow)Call(Calc, null, "GetPreisGruppeRow", new object[] { Artikel5, vks, (TArtikelPreisGruppe_FixedChoice.ID)Gruppe, Percent, Enum.ToObject(options, Option) });
            DataTable t = VKs(1.2, null);
            // All calls work on the same table, so a percentage set by one call is what the next
            // call on that group finds: 1.3 set here is still there against 1.4.
            Assert.Equal(1.2, get(t, 1, 1, 1.1)["Prozent"]);
            Assert.Equal(1.3, get(t, 1, 1, 1.3)["Prozent"]);
            Assert.Equal(1.3, get(t, 1, 2, 1.4)["Prozent"]);
            Assert.Equal(1.0, get(t, 1, 2, 1.0)["Prozent"]);
            Assert.Equal(1.1, get(t, 2, 0, 1.1)["Prozent"]);
            Assert.Equal(1.5, get(t, 2, 3, 1.5)["Prozent"]);

            // For a group with no row, option 3 returns null; option 4 returns a row left out of
            // the table.
            Assert.Null(get(t, 3, 3, 1.5));
            DataRow detached = get(t, 3, 4, 1.5);
            Assert.Equal(DataRowState.Detached, detached.RowState);
            Assert.Equal(5, get(t, 4, 4 | 8, 1.5)["Artikel"]);
            // Two rows before and three after: only the 4 | 8 call added its row to the table.
            Assert.Equal(3, t.Rows.Count);
        }
    }
}
