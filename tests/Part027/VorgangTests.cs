/*
 * Tests the incoming-invoice window's VAT conversions and discount logic, each run through
 * Part011.Isolated.Run. P loads the plugin assembly from the install directory and calls the
 * static Calc_ methods by reflection with 2 decimal places. For the discount, it builds an
 * instance without running its constructor and assigns OKFormatBox fields. It wires
 * RefreshCalculatedValues to their ValueTextChanged, so setting a box's text drives the
 * recalculation.
 */
using System;
using System.Data;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using IxvoTia.Wo5.GUITools;
using Xunit;

namespace IxvoTia.Tests.Part027
{
    /// <summary>027 through its own windows: the incoming invoice's VAT lines and discount (VorgangEingang).</summary>
    public class VorgangTests
    {
        [Fact] public void IncomingInvoiceLineConvertsGrossNetAndContainedVat() { Part011.Isolated.Run(P.Conversions); }
        [Fact] public void IncomingInvoiceDiscountTakesPercentOrAmount() { Part011.Isolated.Run(P.Discount); }
    }

    static class P
    {
        const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;
        /// <summary>
        /// Loaded once, when P is first used, from the Plugins folder of the install directory.
        /// </summary>
        static readonly Assembly Part027 = Assembly.LoadFrom(Path.Combine(Part005.Wo5Database.InstallDir,
            "Plugins", "027_IxvoTiaWo5Vorgang", "IxvoTia.Wo5.Vorgang.dll"));
        /// <summary>
        /// Passing true makes a missing type throw here instead of yielding null.
        /// </summary>
        static readonly Type Eingang = Part027.GetType("IxvoTia.Wo5.Vorgang.VorgangEingang", true);

        static object Window()
        {
            // No constructor runs, so no controls or handle are created, and every field stays
            // null until Box sets it.
            object w = FormatterServices.GetUninitializedObject(Eingang);
            // Keeps the finalizer from running on an object whose constructor never ran.
            GC.SuppressFinalize(w);
            return w;
        }

        static decimal Calc(string Method, decimal A, decimal B)
        {
            // The third argument is the number of decimal places. Unwrapping
            // TargetInvocationException surfaces the method's own exception to the test.
            try { return (decimal)Eingang.GetMethod(Method, Any).Invoke(null, new object[] { A, B, 2 }); }
            catch (TargetInvocationException x) { throw x.InnerException; }
        }

        public static void Conversions()
        {
            // a VAT line of 19 %: gross, net and contained VAT from each other
            Assert.Equal(100m, Calc("Calc_Brutto2Netto", 119m, 0.19m));
            Assert.Equal(19m, Calc("Calc_Brutto2EnthMWSt", 119m, 0.19m));
            Assert.Equal(59.5m, Calc("Calc_Netto2Brutto", 50m, 0.19m));
            Assert.Equal(9.5m, Calc("Calc_Netto2EnthMWSt", 50m, 0.19m));
            // 38 VAT at 0.19 means a net of 38 / 0.19 = 200, so the gross is 200 + 38 = 238.
            Assert.Equal(238m, Calc("Calc_EnthMWSt2Brutto", 38m, 0.19m));
            Assert.Equal(200m, Calc("Calc_EnthMWSt2Netto", 38m, 0.19m));
            // rounded to the positions' decimal places
            Assert.Equal(8.40m, Calc("Calc_Brutto2Netto", 10m, 0.19m));
            Assert.Equal(1.60m, Calc("Calc_Brutto2EnthMWSt", 10m, 0.19m));
            // two amounts give the third and the rate (as a fraction)
            Assert.Equal(19m, Calc("Calc_BruttoUndNetto2EnthMWSt", 119m, 100m));
            // The rate is 107 / 100 − 1 = 0.07.
            Assert.Equal(0.07m, Calc("Calc_BruttoUndNetto2ProcMWSt", 107m, 100m));
            Assert.Equal(100m, Calc("Calc_BruttoUndEnthMWSt2Netto", 119m, 19m));
            Assert.Equal(0.19m, Calc("Calc_BruttoUndEnthMWSt2ProcMWSt", 119m, 19m));
            Assert.Equal(119m, Calc("Calc_NettoUndEnthMWSt2Brutto", 100m, 19m));
            Assert.Equal(0.19m, Calc("Calc_NettoUndEnthMWSt2ProcMWSt", 100m, 19m));
        }

        // the window's total, discount and payable boxes, wired as its constructor wires them
        static OKFormatBox Box(object w, string Name, FormatTyp Format)
        {
            var box = new OKFormatBox { Name = Name, Format = Format };
            Eingang.GetField(Name, Any).SetValue(w, box);
            // Zahlbetrag and Netto are not wired, so changing them raises no recalculation.
            if (Name != "Zahlbetrag" && Name != "Netto")
                box.ValueTextChanged += (EventHandler)Delegate.CreateDelegate(typeof(EventHandler), w, "RefreshCalculatedValues");
            return box;
        }

        public static void Discount()
        {
            object w = Window();
            OKFormatBox gesamt = Box(w, "GesamtbetragVorRabatt", FormatTyp.Currency), rabatt = Box(w, "Rabatt", FormatTyp.Percent),
                betrag = Box(w, "Rabattbetrag", FormatTyp.Currency), zahlbetrag = Box(w, "Zahlbetrag", FormatTyp.Currency);
            // The remaining boxes are assigned so that no field the window holds stays null.
            Box(w, "Anzahlung", FormatTyp.Currency); Box(w, "Netto", FormatTyp.Currency); Box(w, "enthalteneMWSt", FormatTyp.Currency);
            gesamt.ValueText = 1000m;

            // typed as percent: the amount follows
            rabatt.Text = "3";
            Assert.Equal(0.03m, rabatt.ValueText);
            Assert.Equal(30m, Convert.ToDecimal(betrag.ValueText));
            Assert.Equal(970m, Convert.ToDecimal(zahlbetrag.ValueText));

            // typed as amount: the percent follows, and stays when the total changes
            betrag.Text = "50";
            Assert.Equal(0.05m, Convert.ToDecimal(rabatt.ValueText));
            Assert.Equal(950m, Convert.ToDecimal(zahlbetrag.ValueText));
            gesamt.ValueText = 2000m;
            Assert.Equal(100m, Convert.ToDecimal(betrag.ValueText));
            Assert.Equal(1900m, Convert.ToDecimal(zahlbetrag.ValueText));
        }
    }
}
