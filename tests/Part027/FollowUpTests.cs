using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Remoting;
using System.Windows.Forms;
using IxvoTia.OfficeKit;
using IxvoTia.OfficeKit.Data;
using IxvoTia.OfficeKit.DataBase.DataTableTyping;
using IxvoTia.OfficeKit.Logon;
using IxvoTia.OfficeKit.Plugin;
using IxvoTia.OfficeKit.Plugin.Communication;
using IxvoTia.OfficeKit.Plugin.HandlingInterfaces;
using IxvoTia.OfficeKit.Plugin.PluginInterfaces;
using IxvoTia.OfficeKit.RemoteLoader;
using Xunit;

namespace IxvoTia.Tests.Part027
{
    /// <summary>
    /// A follow-up document (027 VorgangDiskret) behind the licence gate, in a domain of its own: created as a list
    /// creates it (Wo5MainWindow.BezugAufRemote_FromGrid: callback, person, documents referred to, history), it takes
    /// over the positions of the offer, computes its totals and is saved on OK.
    /// </summary>
    public sealed class FollowUpTests : IDisposable
    {
        readonly AppDomain Domain = AppDomain.CreateDomain("Part027", null, new AppDomainSetup { ApplicationBase = AppDomain.CurrentDomain.BaseDirectory });

        public void Dispose()
        {
            AppDomain.Unload(Domain);
        }

        [Fact]
        public void AnInvoiceFromAnOfferTakesOverItsPositions()
        {
            var In = (Inside)Domain.CreateInstanceAndUnwrap(typeof(Inside).Assembly.FullName, typeof(Inside).FullName);
            Assert.Equal(new[] {
                "Netto: 73.00   MwSt: 13.87   Brutto: 86.87",
                "2 11 1 86.87 73",
                "2 1 A-100 10 2.5 0.19", "2 2 A-200 4 12 0.19" }, In.OfferToInvoice());
        }

        public sealed class Inside : MarshalByRefObject
        {
            const string Folder = "027_IxvoTiaWo5Vorgang";
            const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;

            public string[] OfferToInvoice()
            {
                System.Threading.Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.InvariantCulture;
                // the plug-in where data set URIs look for its definitions (below the installation base)
                string to = Path.Combine(IxvoTia.OfficeKit.Helpers.OfficeKitHelpers.GetInstallationBasePath(), "Plugins", Folder);
                Directory.CreateDirectory(to);
                foreach (string f in Directory.GetFiles(Path.Combine(Part005.Wo5Database.InstallDir, "Plugins", Folder)))
                    File.Copy(f, Path.Combine(to, Path.GetFileName(f)), true);
                var db = new Part005.Wo5Database();
                using (IDbAccessHelpers h = db.Open())
                {
                    h.InsertData("TPerson", new[] { "PersonTyp_FixedChoiceID", "NachName", "Geloescht" }, new object[] { 1, "Kunde", false }, true);
                    // the offer (Angebot netto) with two articles
                    h.InsertData("TVorgang", new[] { "VorgangTyp_FixedChoiceID", "PersonID_Fremd", "Datum", "Geloescht" }, new object[] { 3, 1, DateTime.Today, false }, true);
                    h.InsertData("TVorgangDetail", new[] { "VorgangID", "PositionIntern", "Position", "Sichtbar", "ArtikelID", "VorgangDetailTyp_FixedChoiceID", "BerechnungsGruppe_FixedChoiceID", "Nummer", "Bezeichnung", "Anzahl", "Preis", "MWSt", "Abzug" },
                                 new object[] { 1, "1", "1", true, 1, 1, 1, "A-100", "Schraube M6", 10d, 2.5m, 0.19d, 0d }, true);
                    h.InsertData("TVorgangDetail", new[] { "VorgangID", "PositionIntern", "Position", "Sichtbar", "ArtikelID", "VorgangDetailTyp_FixedChoiceID", "BerechnungsGruppe_FixedChoiceID", "Nummer", "Bezeichnung", "Anzahl", "Preis", "MWSt", "Abzug" },
                                 new object[] { 1, "2", "2", true, 2, 1, 1, "A-200", "Winkel 40mm", 4d, 12m, 0.19d, 0d }, true);
                }
                Part005.LogOn.As("Part027", db.Connection);

                // the managers as the host creates them, through the local loader
                Loader loader = Loader.GetLocalLoader();
                var infos = new List<PluginHostInfo>();
                foreach (string dll in new[] { typeof(Loader).Assembly.Location, db.Part001.Location, Path.Combine(to, "IxvoTia.Wo5.Vorgang.dll") })
                    infos.AddRange(loader.Load(dll).PluginInfo);
                Type components = typeof(Loader).Assembly.GetType("IxvoTia.OfficeKit.ComponentManager", true);
                object host = components.GetMethod("GetInstance", Any).Invoke(null, null);
                RequestPluginHandler create = (id, p) =>
                {
                    if (id.StartsWith("#"))
                        return (ObjRef)components.GetMethod("RemoteLoader_PluginCreationRequested", Any).Invoke(host, new object[] { id, p });
                    PluginHostInfo found = infos.FirstOrDefault(i => i.InitInfo.PluginCreationId == id);
                    return found == null ? null : loader.GetPlugin(new CreationParams(found, p));
                };
                typeof(IxvoTia.OfficeKit.ErrorHandling.ErrorHandler).GetField("CallToLocalErrorHandler", Any).SetValue(null, null);
                typeof(IxvoTia.OfficeKit.ErrorHandling.ErrorHandler).GetEvent("CallToLocalErrorHandler").AddEventHandler(null, create);
                var bag = new FrameworksGlobalObjects();
                loader.ObjectBag = bag;
                var dbm = (IDataBaseManager)RemotingServices.Unmarshal(create("KIT.DataBaseManager.Default", new ParamContainer(new object[] { PrincipalAccess.SelectedDataBase })));
                var sm = (ISettingsManager)RemotingServices.Unmarshal(create("KIT.SettingsManager.Default", null));
                bag.DataBaseManager = dbm;
                bag.ConfiguratonManager = sm;
                loader.ObjectBag = bag;
                dbm.Initialize(null, bag);
                sm.Initialize(null, bag);

                var result = new List<string>();
                int invoice = 0;
                using (var cb = new CallbackMessages<TypedTableTypedKey<TVorgang, int>>(this, (s, k) => { invoice = k.TypedKey; }))
                {
                    // as the document list calls a follow-up document of the selected offer
                    var window = (IModalDialogUIHandling)loader.CreatePluginInstance("KIT.VorgangDiskret.NeuVonTemplate+RechnungNetto",
                        cb, new TableKey(1), new[] { new TypedTableTypedKey<TVorgang, int>(1) }, null, false, false, true);
                    var ok = new Timer { Interval = 1000 };
                    ok.Tick += (s, e) =>
                    {
                        ok.Stop();
                        Form f = Application.OpenForms.Cast<Form>().First(x => x.GetType().Name == "VorgangDiskret");
                        result.Add(((Label)f.GetType().GetField("SummenLbl", Any).GetValue(f)).Text);
                        ((Button)typeof(IxvoTia.OfficeKit.GUIBase.BaseForms.Wo5MainWindow).GetField("OkButtonOK", Any).GetValue(f)).PerformClick();
                    };
                    ok.Start();
                    window.OpenModal();
                }
                using (IDbAccessHelpers h = db.Open())
                {
                    var t = new DataTable();
                    h.FillTable(t, "SELECT VorgangID, VorgangTyp_FixedChoiceID, PersonID_Fremd, BetragGesamt, NettoErloes FROM TVorgang WHERE VorgangID <> 1");
                    foreach (DataRow r in t.Rows)
                        result.Add(string.Join(" ", r.ItemArray.Select(x => Convert.ToString(x, System.Globalization.CultureInfo.InvariantCulture))));
                    t = new DataTable();
                    h.FillTable(t, "SELECT VorgangID, Position, Nummer, Anzahl, Preis, MWSt FROM TVorgangDetail WHERE VorgangID <> 1 ORDER BY Position");
                    foreach (DataRow r in t.Rows)
                        result.Add(string.Join(" ", r.ItemArray.Select(x => Convert.ToString(x, System.Globalization.CultureInfo.InvariantCulture))));
                }
                return result.ToArray();
            }
        }
    }
}
