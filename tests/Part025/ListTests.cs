using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using IxvoTia.OfficeKit.Data;
using IxvoTia.OfficeKit.Krypton.Toolkit;
using IxvoTia.OfficeKit.Plugin.HandlingInterfaces;
using IxvoTia.OfficeKit.Plugin.PluginInterfaces;
using IxvoTia.OfficeKit.RemoteLoader;
using IxvoTia.Wo5.GUITools;
using Xunit;

namespace IxvoTia.Tests.Part025
{
    /// <summary>025's window of the free calculation lists (freie Berechnungslisten verwalten).</summary>
    public class ListTests
    {
        const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;

        [Fact]
        public void ThePrintButtonOpensItsMenu()
        {
            // Drucken (a drop button) builds its menu as it drops down
            var w = (Form)Activator.CreateInstance(SortingTests.Plugin("IxvoTia.Wo5.Sonstiges").GetType("IxvoTia.Wo5.Sonstiges.FreieBerechnungslisteVerwalten", true));
            try
            {
                var button = (OKSplitButton)w.GetType().GetField("OkButtonPrintSplit", Any).GetValue(w);
                typeof(OKSplitButton).GetMethod("ShowDropDown", Any).Invoke(button, null);
                Assert.Equal(new[] { "drucken", "Vorschau", "als EMail senden" }, button.KitContextMenuItems.Items.OfType<KryptonContextMenuItem>().Select(i => i.Text));
            }
            finally { w.Dispose(); }
        }

        [Fact]
        public void ALineIsComputedWithTheOperatorsChosenInTheVariableSettings()
        {
            AppDomain domain = AppDomain.CreateDomain("Part025", null, new AppDomainSetup { ApplicationBase = AppDomain.CurrentDomain.BaseDirectory });
            try { Assert.Equal("10", ((Inside)domain.CreateInstanceAndUnwrap(typeof(Inside).Assembly.FullName, typeof(Inside).FullName)).NewList("Mal", "Plus")); }
            finally { AppDomain.Unload(domain); }
        }

        [Fact]
        public void TheVariableSettingsOfANewListOfferTheMultiplicationItComputesWith()
        {
            AppDomain domain = AppDomain.CreateDomain("Part025", null, new AppDomainSetup { ApplicationBase = AppDomain.CurrentDomain.BaseDirectory });
            try { Assert.Equal("24", ((Inside)domain.CreateInstanceAndUnwrap(typeof(Inside).Assembly.FullName, typeof(Inside).FullName)).NewList(null, null)); }
            finally { AppDomain.Unload(domain); }
        }

        public sealed class Inside : MarshalByRefObject
        {
            /// <summary>freie Berechnungsliste, Neu: Variable Einstellungen with the operators chosen (null: as offered), OK, a line 1, 4, 6, OK.</summary>
            public string NewList(string Operator1, string Operator2)
            {
                System.Threading.Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.InvariantCulture;
                string to = Path.Combine(IxvoTia.OfficeKit.Helpers.OfficeKitHelpers.GetInstallationBasePath(), "Plugins", "025_IxvoTiaWo5Sonstiges");
                Directory.CreateDirectory(to);
                foreach (string f in Directory.GetFiles(Path.Combine(Part005.Wo5Database.InstallDir, "Plugins", "025_IxvoTiaWo5Sonstiges")))
                    File.Copy(f, Path.Combine(to, Path.GetFileName(f)), true);
                var db = new Part005.Wo5Database();
                Part005.LogOn.As("Part025", db.Connection);
                IDataBaseManager dbm;
                ISettingsManager sm;
                Loader loader = Part006.OwnDomainHost.Start(db, new[] { Path.Combine(to, "IxvoTia.Wo5.Sonstiges.dll") }, out dbm, out sm);
                var window = (IModalDialogUIHandling)loader.CreatePluginInstance("KIT.FreieBerechnungslisteDiskret.NeuVonTemplate+Standard");
                var user = new Timer { Interval = 500 };
                user.Tick += (s, e) =>
                {
                    Form f = Application.OpenForms.Cast<Form>().FirstOrDefault(x => x.GetType().Name == "FreieBerechnungslisteDiskret" && x.Visible);
                    if (f == null) return;
                    user.Stop();
                    Func<string, object> field = n => f.GetType().GetField(n, Any | BindingFlags.Static).GetValue(f);
                    ((Control)field("Bezeichnung")).Text = "Zuschlag";
                    var answer = new Timer { Interval = 300 };
                    answer.Tick += (t, a) =>
                    {
                        Form d = Application.OpenForms.Cast<Form>().FirstOrDefault(x => x.GetType().Name == "VariableEinstellungen" && x.Visible);
                        if (d == null) return;
                        answer.Stop();
                        foreach (var op in new[] { new[] { "Rechenoperator1", Operator1 }, new[] { "Rechenoperator2", Operator2 } }.Where(o => o[1] != null))
                        {
                            var box = (ComboBox)d.GetType().GetField(op[0], Any).GetValue(d);
                            box.SelectedIndex = box.FindStringExact(op[1]);
                        }
                        ((Button)d.GetType().GetField("BtnOk", Any).GetValue(d)).PerformClick();
                    };
                    answer.Start();
                    f.GetType().GetMethod("BtnVariableEinstellungen_Click", Any).Invoke(f, new object[] { null, EventArgs.Empty });
                    var lines = (BindingSource)field("BSDetail");
                    var line = (DataRowView)lines.AddNew();
                    foreach (var v in new[] { new object[] { "_vewflt2_Anzahl", 1.0 }, new object[] { "_vewflt2_EinzelPreis", 4.0 }, new object[] { "_vewflt2_Faktor", 6.0 } })
                        line[(string)v[0]] = v[1];
                    lines.EndEdit();
                    ((Button)field("OkButtonOK")).PerformClick();
                };
                user.Start();
                window.OpenModal();
                using (IDbAccessHelpers h = db.Open())
                    return Convert.ToString(h.ExecuteScalarExt("SELECT Summe FROM TFreieBerechnungsListeDetail"), System.Globalization.CultureInfo.InvariantCulture);
            }
        }
    }
}
