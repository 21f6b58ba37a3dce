using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using IxvoTia.OfficeKit.Data;
using IxvoTia.OfficeKit.Plugin;
using IxvoTia.OfficeKit.Plugin.HandlingInterfaces;
using IxvoTia.OfficeKit.RemoteLoader;
using Xunit;

namespace IxvoTia.Tests.Part027
{
    /// <summary>
    /// Batch printing of the document list (its Drucken menu "Vorgang" / "als PDF abspeichern": PrintMasterDistinct,
    /// Print_Distinct, Print_Distincts on the "Yes" of "Sollen alle ausgewählten
    /// Datensätze ausgedruckt werden?"): every selected document is printed by its own VorgangDiskret through the print
    /// manager (023) into the List &amp; Label stand-in, here as PDF (the user names each file in the save dialog).
    /// </summary>
    public sealed class BatchPrintTests : IDisposable
    {
        readonly AppDomain Domain = AppDomain.CreateDomain("Part027b", null, new AppDomainSetup { ApplicationBase = AppDomain.CurrentDomain.BaseDirectory });

        public void Dispose()
        {
            AppDomain.Unload(Domain);
        }

        /// <summary>The list's print entry for two selected invoices, in the test's own domain, output into a folder of its own.</summary>
        string[] PrintTwoInvoices(string Entry, int Selected = 2)
        {
            string folder = Path.Combine(Path.GetTempPath(), "ixvotia_t27_batch_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            try
            {
                return ((Inside)Domain.CreateInstanceAndUnwrap(typeof(Inside).Assembly.FullName, typeof(Inside).FullName)).PrintTwoInvoices(folder, Entry, Selected);
            }
            finally
            {
                try { Directory.Delete(folder, true); } catch (IOException) { }
            }
        }

        /// <summary>The recipient each document carries (its customer), and after the documents the times each was printed
        /// (a mail is no printed copy).</summary>
        const string To = "Dokument.Fremddaten.Firma: Mustermann GmbH";

        /// <summary>The text of each output after its file name.</summary>
        static IEnumerable<string> Text(string[] Result, string After) => Result.Select(m => m.StartsWith("printed") ? m : m.Substring(m.IndexOf(After) + After.Length));

        [Fact]
        public void TwoSelectedInvoicesArePrintedEachIntoItsOwnPdf()
        {
            // the batch prints both documents, each with its own number and position (the invoices' report ships with 023)
            Assert.Equal(new[] { "Rechnung1.pdf RE-1001 Schraube M6 " + To, "Rechnung2.pdf RE-1002 Winkel 40mm " + To, "printed 1 1" }, PrintTwoInvoices("als PDF abspeichern"));
        }

        [Fact]
        public void TwoSelectedInvoicesArePrintedEachOnThePrinter()
        {
            // "Vorgang" / "drucken": the second document prints with the first one's settings, on the printer too
            Assert.Equal(new[] { "printed 1 1", "RE-1001 Schraube M6 " + To, "RE-1002 Winkel 40mm " + To }, Text(PrintTwoInvoices("drucken"), ".txt ").OrderBy(m => m));
        }

        [Fact]
        public void TwoSelectedInvoicesAreSentEachAsItsOwnMail()
        {
            // "Vorgang" / "als EMail senden": each document goes as its own .eml into the outbox (the user sends each
            // from the mail dialog), not to the printer
            Assert.Equal(new[] { "printed 0 0", "RE-1001 Schraube M6 " + To, "RE-1002 Winkel 40mm " + To }, Text(PrintTwoInvoices("als EMail senden"), " ").OrderBy(m => m));
        }

        [Fact]
        public void OneMarkedInvoiceIsPrintedOnThePrinter()
        {
            // one row marked, "Vorgang" / "drucken" (twice: the first creates the missing report): its VorgangDiskret
            // prints as the print service it is registered as
            Assert.Equal(new[] { "RE-1001 Schraube M6 " + To, "printed 1 0" }, Text(PrintTwoInvoices("drucken", 1), ".txt "));
        }

        public sealed class Inside : MarshalByRefObject
        {
            const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;
            static readonly string PrintManager = Path.Combine(Part005.Wo5Database.InstallDir, "Plugins", "023_IxvoTia", "IxvoTia.Wo5.PrintManager.dll");

            public string[] PrintTwoInvoices(string Folder, string Entry, int Selected)
            {
                // the List & Label stand-in lies in the install folder
                AppDomain.CurrentDomain.AssemblyResolve += (s, e) =>
                {
                    string file = Path.Combine(Part005.Wo5Database.InstallDir, new AssemblyName(e.Name).Name + ".dll");
                    return File.Exists(file) ? Assembly.LoadFrom(file) : null;
                };
                string to = FollowUpTests.Inside.Install();
                var db = new Part005.Wo5Database();
                object customer;
                using (IDbAccessHelpers h = db.Open())
                {
                    customer = h.InsertData("TPerson", new[] { "PersonTyp_FixedChoiceID", "NachName", "Firma", "Geloescht" }, new object[] { 1, "Kunde", "Mustermann GmbH", false }, true);
                    h.InsertData("TPersonFremdZusaetze", new[] { "PersonID" }, new object[] { customer }, true);
                    // two invoices (Rechnung netto), one position each
                    string[] vorgang = { "VorgangTyp_FixedChoiceID", "PersonID_Fremd", "VorgangNummer", "Datum", "BetragGesamt", "NettoErloes", "Geloescht" };
                    string[] detail = { "VorgangID", "PositionIntern", "Position", "Sichtbar", "VorgangDetailTyp_FixedChoiceID", "BerechnungsGruppe_FixedChoiceID", "Nummer", "Bezeichnung", "Anzahl", "Preis", "MWSt", "Abzug" };
                    object first = h.InsertData("TVorgang", vorgang, new object[] { 11, customer, "RE-1001", DateTime.Today, 29.75m, 25m, false }, true);
                    h.InsertData("TVorgangDetail", detail, new object[] { first, "1", "1", true, 1, 1, "A-100", "Schraube M6", 10d, 2.5m, 0.19d, 0d }, true);
                    object second = h.InsertData("TVorgang", vorgang, new object[] { 11, customer, "RE-1002", DateTime.Today, 57.12m, 48m, false }, true);
                    h.InsertData("TVorgangDetail", detail, new object[] { second, "1", "1", true, 1, 1, "A-200", "Winkel 40mm", 4d, 12m, 0.19d, 0d }, true);
                }
                Loader loader = FollowUpTests.Inside.Start(db, to, PrintManager);
                // the letterhead, as the letterhead window stores it
                Assembly p023 = Assembly.LoadFrom(PrintManager);
                object page = Activator.CreateInstance(p023.GetType("IxvoTia.Wo5.PrintManager.LL12PrintAdapter+ReportContainer", true), Any, null, new object[0], null);
                page.GetType().GetField("ReportFile", Any).SetValue(page, System.Text.Encoding.UTF8.GetBytes("List & Label stand-in project List\r\n"));
                MethodInfo store = p023.GetType("IxvoTia.Wo5.PrintManager.LL12PrintAdapter", true).GetMethod("SetPageReport", Any);
                store.Invoke(null, new[] { Enum.Parse(store.GetParameters()[0].ParameterType, "List"), page });

                var result = new List<string>();
                int saved = 0;
                // the user: creates the missing report (Yes, its name OK) and names each PDF in the save dialog
                var user = new Timer { Interval = 300 };
                user.Tick += (s, e) =>
                {
                    foreach (Form g in Application.OpenForms.Cast<Form>().ToList())
                    {
                        var all = new List<Control>();
                        for (var open = new Queue<Control>(new[] { g }); open.Count > 0; )
                            foreach (Control c in open.Dequeue().Controls) { all.Add(c); open.Enqueue(c); }
                        if (g.GetType().FullName.Contains("DialogForm"))
                        {
                            all.OfType<ComboBox>().Last(c => c.DropDownStyle == ComboBoxStyle.DropDown).Text = Path.Combine(Folder, "Rechnung" + ++saved + ".pdf");
                            all.OfType<Button>().First(c => c.Text.Contains("Save") || c.Text.Contains("Speichern")).PerformClick();
                        }
                        else if (g.GetType().Name == "EmailDialog")
                        {
                            TextBox[] boxes = all.OfType<TextBox>().ToArray();
                            boxes[0].Text = "info@eigner.example";
                            boxes[1].Text = "kunde@mustermann.example";
                            all.OfType<Button>().First(c => c.Text == "Senden").PerformClick();
                        }
                        else if (g.GetType().Name == "GetNewNameDialog")
                            all.OfType<Button>().First(c => c.Text == "OK").PerformClick();
                        else if (g.GetType().Name.Contains("MessageBox"))
                            g.DialogResult = DialogResult.Yes;
                    }
                };
                // the files already in the outbox and the printer's folder are not this run's
                string outbox = Path.Combine(IxvoTia.OfficeKit.Helpers.OfficeKitHelpers.GetApplicationDataPath(IxvoTia.Wo5.Constants.Wo5Consts.PrgSectionBase), "Postausgang");
                string printer = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "ListLabel12 printer");
                var before = new[] { outbox, printer }.Where(Directory.Exists).SelectMany(Directory.GetFiles).ToList();
                var list = (IModalDialogUIHandling)loader.CreatePluginInstance("KIT.VorgangVerwaltung.Allgemein+Alle Vorgänge");
                var steps = new Timer { Interval = 500 };
                steps.Tick += (s, e) =>
                {
                    Form f = Application.OpenForms.Cast<Form>().FirstOrDefault(x => x.GetType().Name == "VorgangVerwaltung");
                    if (f == null || !f.Visible) return;
                    // the invoice page, once the list is loaded; both invoices selected
                    object nav = f.GetType().GetField("OkNavigatorContent", Any).GetValue(f);
                    nav.GetType().GetProperty("SelectedPage").SetValue(nav, ((System.Collections.IEnumerable)nav.GetType().GetProperty("Pages").GetValue(nav)).Cast<Control>().First(p => p.Name == "Rechnung"));
                    var grid = (DataGridView)f.GetType().GetField("DGVMainVorgaenge", Any).GetValue(f);
                    if (grid.Rows.Count < 2) return;
                    steps.Stop();
                    foreach (DataGridViewRow r in grid.Rows) r.Selected = r.Index < Selected;
                    user.Start();
                    // the Drucken menu as its drop-down builds it: "Vorgang" / "als PDF abspeichern" (PrintMasterDistinct), "Yes" to all selected
                    f.GetType().GetMethod("CreateCMI_MasterPrint", Any).Invoke(f, null);
                    object menu = f.GetType().GetField("OkButtonPrintSplit", Any).GetValue(f);
                    Func<object, System.Collections.IEnumerable> items = o => (System.Collections.IEnumerable)o.GetType().GetProperty("Items").GetValue(o);
                    object pdf = items(items(menu.GetType().GetProperty("KitContextMenuItems").GetValue(menu)).Cast<object>().Last()).Cast<object>()
                        .First(i => (string)i.GetType().GetProperty("Text").GetValue(i) == Entry);
                    for (int run = 0; run < 2; run++)
                        pdf.GetType().GetMethod("PerformClick").Invoke(pdf, null);
                    user.Stop();
                    f.Close();
                };
                steps.Start();
                Part006.OwnDomainHost.Bounded("KIT.VorgangVerwaltung.Allgemein+Alle Vorgänge (its prints: " + Entry + ")", () => list.OpenModal(), 5);
                // a mail lands in the outbox (the mail dialog's pickup folder), its text base64-encoded below the headers;
                // a print in the List & Label stand-in's printer folder
                bool mail = Entry.Contains("EMail");
                string from = mail ? outbox : Entry == "drucken" ? printer : Folder;
                string[] files = Directory.Exists(from) ? Directory.GetFiles(from).Except(before).Where(f => !mail || File.ReadAllText(f).Contains("To: kunde@mustermann.example")).ToArray() : new string[0];
                foreach (string file in files.OrderBy(x => x))
                {
                    string text = File.ReadAllText(file);
                    if (mail)
                        text = System.Text.Encoding.Unicode.GetString(Convert.FromBase64String(text.Substring(text.IndexOf("\r\n\r\n") + 4).Replace("\r\n", "")));
                    result.Add(string.Join(" ", new[] { Path.GetFileName(file), "RE-1001", "RE-1002", "Schraube M6", "Winkel 40mm", To }.Where(w => w.EndsWith(".pdf") || w.EndsWith(".eml") || w.EndsWith(".txt") || text.Contains(w))));
                }
                using (IDbAccessHelpers h = db.Open())
                {
                    var t = new System.Data.DataTable();
                    h.FillTable(t, "SELECT GedrucktAnzahl FROM TVorgang ORDER BY VorgangID");
                    result.Add("printed " + string.Join(" ", t.Rows.Cast<System.Data.DataRow>().Select(r => r[0] is DBNull ? "0" : Convert.ToString(r[0]))));
                }
                return result.ToArray();
            }
        }
    }
}
