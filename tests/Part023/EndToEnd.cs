using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Runtime.Remoting;
using IxvoTia.OfficeKit;
using IxvoTia.OfficeKit.Data;
using IxvoTia.OfficeKit.Data.Conditions.Compare;
using IxvoTia.OfficeKit.Data.Conditions.Objects;
using IxvoTia.OfficeKit.Logon;
using IxvoTia.OfficeKit.Plugin;
using IxvoTia.OfficeKit.Plugin.PluginInterfaces;
using IxvoTia.OfficeKit.Printing;
using IxvoTia.OfficeKit.RemoteLoader;
using Xunit;

namespace IxvoTia.Tests.Part023
{
    public sealed partial class PrintManagerTests
    {
        public sealed partial class Inside
        {
            /// <summary>
            /// Behind the licence gate: a database by 001's code with two customers and the own company, the local
            /// loader with the framework, 001 and 023 registered, the data-base and settings managers created through
            /// it (as the host does), the own company chosen as the start's CheckSettings chooses it, and a stored
            /// letterhead and list layout (as the letterhead window and the designer store them), or on a new installation
            /// the letterhead and report projects the build ships. Then the address list's data set printed as a list
            /// window prints: PrintHandling.PrintList -> print manager (KIT.PrintManager.Default) -> LL12PrintAdapter
            /// -> the List &amp; Label stand-in, into Folder; with Then, a second job of the same session to that target; with
            /// Type, printed as the address window prints that kind (its labels: ByLabelLayout).
            /// Returns the print result, the dialogs answered and the files written.
            /// </summary>
            public string[] PrintAddressList(PrintJob.Targets Target, string Folder, bool NewInstallation = false, Dictionary<string, object> Special = null, bool Cheques = false, PrintJob.Targets Then = PrintJob.Targets.Undefined, bool NoPreview = false, PrintJob.Types Type = PrintJob.Types.CustomLayout)
            {
                DateTime started = DateTime.Now.AddSeconds(-1);
                // data set URIs name folders below the installation: the definitions the print reads, beside the framework
                foreach (string folder in new[] { "KIT_Shared", "022_IxvoTiaWo5Personen", "028_IxvoTiaWo5Zahlungsverkehr" })
                {
                    string to = Path.Combine(IxvoTia.OfficeKit.Helpers.OfficeKitHelpers.GetInstallationBasePath(), "Plugins", folder);
                    Directory.CreateDirectory(to);
                    foreach (string f in Directory.GetFiles(Path.Combine(Install, "Plugins", folder), "KIT.*"))
                        File.Copy(f, Path.Combine(to, Path.GetFileName(f)), true);
                }
                var db = new Part005.Wo5Database();
                using (IDbAccessHelpers h = db.Open())
                {
                    string[] person = { "PersonTyp_FixedChoiceID", "Anrede", "VorName", "NachName", "Firma", "PLZ", "Strasse", "Ort", "Land", "Geloescht" };
                    object customer = h.InsertData("TPerson", person, new object[] { 1, "Herr", "Klaus", "Mustermann", "Mustermann GmbH", "10115", "Hauptstr. 1", "Berlin", "DE", false }, true);
                    h.InsertData("TPerson", person, new object[] { 1, "Frau", "Erika", "Musterfrau", "Musterfrau KG", "20095", "Alsterweg 5", "Hamburg", "DE", false }, true);
                    object owner = h.InsertData("TPerson", person, new object[] { 7, "Herr", "Otto", "Eigner", "Eigner Software GmbH", "80331", "Marienplatz 2", "München", "DE", false }, true);
                    h.InsertData("TPersonFremdZusaetze", new[] { "PersonID", "Nummer" }, new object[] { customer, "K-1001" }, true);
                    h.InsertData("TPersonEigenZusaetze", new[] { "PersonID", "FusszeilenText1", "Print_Fusszeilen" }, new object[] { owner, "Amtsgericht München HRB 1", true }, true);
                    h.InsertData("TPersonKommunikationsDaten", new[] { "PersonID", "Email" }, new object[] { owner, "info@eigner.example" }, true);
                    // a stored deposit slip (Scheckeinreicher) with three cheques
                    object slip = h.InsertData("TZahlungsverkehrVorgang", new[] { "ZahlungsverkehrVorgangTyp_FixedChoiceID", "Betrag", "Geloescht" }, new object[] { 7, 30m, false }, true);
                    foreach (string c in new[] { "A", "B", "C" })
                        h.InsertData("TZahlungsverkehrVorgangDetail", new[] { "ZahlungsverkehrVorgangID", "VerwendungsZweck", "Brutto" }, new object[] { slip, "Rechnung " + c, 10m }, true);
                }
                Part005.LogOn.As("Part023", db.Connection);

                IDataBaseManager dbm;
                ISettingsManager sm;
                Loader loader = Part006.OwnDomainHost.Start(db, new[] { Part.Location }, out dbm, out sm);
                SettingsManager.SetInstance(sm);
                DataSet own = IxvoTia.OfficeKit.Shared.PrintJobPersonEigenFremdHandling.GetFirstPersonEigenOnDemand((DbManager)dbm);
                sm.SetSetting(SettingsManager.GlobalSetting.StandardEigenPerson, (int)own.Tables[0].Rows[0]["PersonID"]);

                if (NewInstallation)
                {
                    // a new installation: the start's config deployment (013) stores the letterhead and the report projects
                    // the build ships as 023's ConfigPack; the pack and its assembly lie below the installation as the build lays them out
                    string to = Path.Combine(IxvoTia.OfficeKit.Helpers.OfficeKitHelpers.GetInstallationBasePath(), "Plugins", "023_IxvoTia");
                    Directory.CreateDirectory(to);
                    foreach (string f in Directory.GetFiles(Path.Combine(Install, "Plugins", "023_IxvoTia"), "IxvoTia.Wo5.PrintManager.*"))
                        File.Copy(f, Path.Combine(to, Path.GetFileName(f)), true);
                    foreach (string pack in Directory.GetFiles(to, "*.ConfigPack"))
                        File.Delete(pack.Replace(IxvoTia.OfficeKit.Helpers.OfficeKitHelpers.GetInstallationBasePath(), IxvoTia.OfficeKit.Helpers.OfficeKitHelpers.GetApplicationDataPath(IxvoTia.Wo5.Constants.Wo5Consts.PrgSectionBase)) + ".done");
                    using (var messages = new IxvoTia.OfficeKit.Plugin.Communication.CallbackMessages(null, (sender, message) => { }))
                        Assert.Equal(IxvoTia.OfficeKit.Plugin.HandlingInterfaces.KitServiceResult.ServiceSuccesfull, new IxvoTia.Wo5.ConfigurationManager.ConfigDeploymentManager().InvokeService(messages));
                }
                else
                {
                    object page = New("LL12PrintAdapter+ReportContainer");
                    Set(page, "ReportFile", System.Text.Encoding.UTF8.GetBytes("List & Label stand-in project List\r\n"));
                    System.Reflection.MethodInfo store = T("LL12PrintAdapter").GetMethod("SetPageReport", Any);
                    store.Invoke(null, new[] { Enum.Parse(store.GetParameters()[0].ParameterType, "List"), page });
                }

                // the address list's own data set (022 PersonVerwaltung, page "Kunde")
                DataSet data = DbManager.CreateSession((DbManager)dbm, "grid://localhost/Plugins/022_IxvoTiaWo5Personen/KIT.PersonVerwaltung_Fremdadressen.Allgemein", null)
                    .GetDataSet(new EQUAL<int>(new FULLYQUALIFIEDFIELD<int>("[TPerson].[PersonTyp_FixedChoiceID]"), new LITERAL<int>(1)));
                // or the deposit slip's set as its window (028 ZahlungsVorgangDiskret) loads it, the recipient's relation turned round
                if (Cheques)
                    new IxvoTia.OfficeKit.Shared.PrintJobPersonEigenFremdHandling(data = DbManager.CreateSession((DbManager)dbm, "view://localhost/Plugins/028_IxvoTiaWo5Zahlungsverkehr/KIT.ZahlungsVorgangDiskret.Scheckeinreicher", null)
                        .GetDataSet(new EQUAL<int>(new FULLYQUALIFIEDFIELD<int>("[TZahlungsverkehrVorgang].[ZahlungsverkehrVorgangTyp_FixedChoiceID]"), new LITERAL<int>(7))), true);

                // a question (e.g. whether to create a missing report) is answered No, so a print that asks ends; the mail
                // dialog's sender is noted and the mail not sent; the label offset dialog is noted and the labels start at the first
                var shown = new List<string>();
                var user = new System.Windows.Forms.Timer { Interval = 500 };
                user.Tick += (s, e) =>
                {
                    foreach (System.Windows.Forms.Form f in System.Windows.Forms.Application.OpenForms.Cast<System.Windows.Forms.Form>().ToList())
                        if (f.GetType().Name.Contains("MessageBox")) f.DialogResult = System.Windows.Forms.DialogResult.No;
                        else if (f.GetType().Name == "EmailDialog" && f.Visible)
                        {
                            shown.Add("Von: " + ((System.Windows.Forms.Control)Get(f, "FromBox")).Text);
                            f.DialogResult = System.Windows.Forms.DialogResult.Cancel;
                        }
                        else if (f.GetType().Name == "LabelOffsetDialog" && f.Visible)
                        {
                            shown.Add(f.Text);
                            f.DialogResult = System.Windows.Forms.DialogResult.OK;
                        }
                };
                user.Start();
                KitPrintJobResult result = PrintHandling.PrintList(IntPtr.Zero, "KIT.PersonVerwaltung.Adressen", "Adressen", Target, Type, null,
                    (pa, pj, perform) =>
                    {
                        // the window presets the job: written quietly into the given folder
                        pj.AllowSelectAllOrSelected = true;
                        pj.ExtraSettings["Export.Path"] = Folder;
                        pj.ExtraSettings["Export.File"] = "Adressen" + (Target == PrintJob.Targets.Excel ? ".csv" : ".pdf");
                        pj.ExtraSettings["Export.Quiet"] = true;
                        // what the window's PerformPrintJob adds: its computed values; a deposit slip's several tables
                        if (Special != null) pj.ExtraSettings["Dokument.Spezialdaten"] = Special;
                        if (Cheques) pj.ExtraSettings[PrintJob.XtraS_PrintControl.MultiTables] = true;
                        pa.PrintJobInfos = pj;
                        if (!NewInstallation)
                        {
                            // the list's layout, as the designer stores it at the owner's first print (the user pack)
                            object layout = New("LL12PrintAdapter+ReportContainer");
                            Set(layout, "DisplayName", "Adressen");
                            Set(layout, "ReportFile", System.Text.Encoding.UTF8.GetBytes("List & Label stand-in project List\r\n"));
                            // (a layout whose design left no preview file has none)
                            if (!NoPreview)
                                Set(layout, "PreviewFile", new byte[] { 1 });
                            Call(pa, "AddReport", layout);
                        }
                        KitPrintJobResult first = PrintHandling.HandlePrintJob(pa, pj, perform, (pa2, pj2, d) => PrintHandling.PerformPrintJob(pa2, pj2, data, null));
                        if (Then == PrintJob.Targets.Undefined)
                            return first;
                        // the window prints again through its session, to another target
                        var next = new PrintJob(pj.PrintJobOwner, pj.PrintJobOwnerDisplay, null) { OutputTarget = Then, OutputType = pj.OutputType, ExtraSettings = pj.ExtraSettings };
                        return PrintHandling.HandlePrintJob(pa, next, perform, (pa2, pj2, d) => PrintHandling.PerformPrintJob(pa2, pj2, data, null));
                    });
                user.Stop();
                // after a second job, also the stand-in printer's output of this print
                string printer = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "ListLabel12 printer");
                string[] printed = Then != PrintJob.Targets.Undefined && Directory.Exists(printer) ? Directory.GetFiles(printer).Where(f => File.GetLastWriteTime(f) >= started).ToArray() : new string[0];
                return new[] { result.ToString() }.Concat(shown).Concat(Directory.GetFiles(Folder).Concat(printed).Select(f => Path.GetFileName(f) + "\n" + File.ReadAllText(f))).ToArray();
            }
        }

        [Fact]
        public void TheAddressListPrintsThroughTheAdapterIntoAPdfHoldingItsRowsAndTheLetterhead()
        {
            string folder = Path.Combine(Path.GetTempPath(), "ixvotia_t23_out_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            try
            {
                string[] r = In.PrintAddressList(PrintJob.Targets.PDF, folder);
                Assert.Equal("Printed", r[0]);
                string pdf = Assert.Single(r.Skip(1));
                Assert.StartsWith("Adressen.pdf\n", pdf);
                // both customers of the page, the own company (looked up through KIT.PersonEigen.OnDemand) and its footer
                Assert.Contains("Mustermann GmbH", pdf);
                Assert.Contains("Musterfrau KG", pdf);
                Assert.Contains("K-1001", pdf);
                Assert.Contains("Eigner Software GmbH", pdf);
                Assert.Contains("Amtsgericht München HRB 1", pdf);
            }
            finally
            {
                try { Directory.Delete(folder, true); } catch (IOException) { }
            }
        }

        [Fact]
        public void TheAddressWindowsLabelsAskWhereOnTheSheetToStart()
        {
            string folder = Path.Combine(Path.GetTempPath(), "ixvotia_t23_out_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            try
            {
                // labels on the printer, as the address window prints them: a label project on the shipped label letterhead
                string[] r = In.PrintAddressList(PrintJob.Targets.Printer, folder, true, Type: PrintJob.Types.ByLabelLayout);
                Assert.Equal("Printed", r[0]);
                Assert.Contains("Etiketten-Startposition", r);
            }
            finally
            {
                try { Directory.Delete(folder, true); } catch (IOException) { }
            }
        }

        [Fact]
        public void ASessionPrintsEachJobOnItsOwnTarget()
        {
            string folder = Path.Combine(Path.GetTempPath(), "ixvotia_t23_out_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            try
            {
                // a window's one session writes a PDF, then prints on the printer (the stand-in's printer folder)
                string[] r = In.PrintAddressList(PrintJob.Targets.PDF, folder, Then: PrintJob.Targets.Printer);
                Assert.Equal("Printed", r[0]);
                Assert.Equal(3, r.Length);
                Assert.StartsWith("Adressen.pdf\n", r[1]);
                Assert.Contains("Mustermann GmbH", r[2]);
            }
            finally
            {
                try { Directory.Delete(folder, true); } catch (IOException) { }
            }
        }

        [Fact]
        public void AListLayoutStoredWithoutAPreviewPrints()
        {
            string folder = Path.Combine(Path.GetTempPath(), "ixvotia_t23_out_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            try
            {
                string[] r = In.PrintAddressList(PrintJob.Targets.PDF, folder, NoPreview: true);
                Assert.Equal("Printed", r[0]);
                Assert.Contains("Mustermann GmbH", Assert.Single(r.Skip(1)));
            }
            finally
            {
                try { Directory.Delete(folder, true); } catch (IOException) { }
            }
        }

        [Fact]
        public void TheCountProtocolsSumsArePrintedAsTheirAmounts()
        {
            string folder = Path.Combine(Path.GetTempPath(), "ixvotia_t23_out_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            try
            {
                // 012 Zaehlprotokoll.PerformPrintJob hands its sums on as nullable decimals
                var sums = new Dictionary<string, object> { { "ZaehlProtokollSumme", StaticHelper.GetNullable(typeof(decimal), 50.25m) }, { "Kassendifferenz", StaticHelper.GetNullable(typeof(decimal), null) } };
                string pdf = Assert.Single(In.PrintAddressList(PrintJob.Targets.PDF, folder, Special: sums).Skip(1));
                Assert.Contains("Dokument.Spezialdaten.ZaehlProtokollSumme: " + 50.25m.ToString(System.Globalization.CultureInfo.CurrentCulture) + "\n", pdf);
                Assert.Contains("Dokument.Spezialdaten.Kassendifferenz: \n", pdf);
            }
            finally
            {
                try { Directory.Delete(folder, true); } catch (IOException) { }
            }
        }

        [Fact]
        public void ADepositSlipPrintsEachChequeOnce()
        {
            string folder = Path.Combine(Path.GetTempPath(), "ixvotia_t23_out_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            try
            {
                // three cheques, no cash-on-delivery extras (an empty related table)
                string[] lines = Assert.Single(In.PrintAddressList(PrintJob.Targets.PDF, folder, Cheques: true).Skip(1)).Split('\n');
                foreach (string c in new[] { "Rechnung A", "Rechnung B", "Rechnung C" })
                    Assert.Single(lines, l => l.Contains(c));
            }
            finally
            {
                try { Directory.Delete(folder, true); } catch (IOException) { }
            }
        }

        [Fact]
        public void APrintOnANewInstallationWritesItsOutput()
        {
            string folder = Path.Combine(Path.GetTempPath(), "ixvotia_t23_out_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            try
            {
                // without the shipped letterhead the print stops with "Zuerst Briefpapier erstellen, dann drucken!",
                // without the shipped report project it asks whether to create one
                string[] r = In.PrintAddressList(PrintJob.Targets.PDF, folder, true);
                Assert.Equal("Printed", r[0]);
                string pdf = Assert.Single(r.Skip(1));
                Assert.Contains("Mustermann GmbH", pdf);
                // the letterhead's left margin, under the name the report projects read
                Assert.Contains("Global.Einstellungen.Document_Padding_Left_Min: 25", pdf);
            }
            finally
            {
                try { Directory.Delete(folder, true); } catch (IOException) { }
            }
        }

        [Fact]
        public void AListSentAsMailComesFromTheOwnCompany()
        {
            string folder = Path.Combine(Path.GetTempPath(), "ixvotia_t23_out_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            try
            {
                // a list's job brings no own data of its own (a letter's does): its mail is sent from the own company all the same
                Assert.Contains("Von: info@eigner.example", In.PrintAddressList(PrintJob.Targets.Mail, folder));
            }
            finally
            {
                try { Directory.Delete(folder, true); } catch (IOException) { }
            }
        }

        [Fact]
        public void TheExcelTargetWritesTheListRowsAsCsv()
        {
            string folder = Path.Combine(Path.GetTempPath(), "ixvotia_t23_out_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            try
            {
                string[] r = In.PrintAddressList(PrintJob.Targets.Excel, folder);
                Assert.Equal("Printed", r[0]);
                string[] csv = Assert.Single(r.Skip(1)).Replace("\r", "").Split('\n');
                Assert.Equal("Adressen.csv", csv[0]);
                // a header line of the list's fields and one quoted line per customer
                Assert.Contains("\"TPerson.Firma\"", csv[1]);
                // each customer once (the master rows of a list come as one report part each)
                Assert.Single(csv, l => l.Contains("\"Mustermann GmbH\";") && l.Contains("\"K-1001\""));
                Assert.Single(csv, l => l.Contains("\"Musterfrau KG\";"));
            }
            finally
            {
                try { Directory.Delete(folder, true); } catch (IOException) { }
            }
        }
    }
}
