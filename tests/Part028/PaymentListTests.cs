/*
 * Runs the payment part's list and payment windows end to end against a fresh database, each fact
 * in an application domain of its own. Each fact unwraps an Inside proxy in Domain and compares
 * one scenario's compact string result with the expected one. A scenario seeds rows through
 * InsertData, starts the host, and then drives the windows. Non-modal lists are driven by pumping
 * messages on the test thread. Modal windows are driven by a Windows Forms timer that plays the
 * user while OpenModal runs its loop, reaching private controls through reflection. Results are
 * read back from controls or from the database.
 */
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
using IxvoTia.OfficeKit.Data.Conditions.Compare;
using IxvoTia.OfficeKit.Data.Conditions.Objects;
using IxvoTia.OfficeKit.DataBase.DataTableTyping;
using IxvoTia.OfficeKit.Logon;
using IxvoTia.OfficeKit.Plugin;
using IxvoTia.OfficeKit.Plugin.PluginInterfaces;
using IxvoTia.OfficeKit.RemoteLoader;
using Xunit;

namespace IxvoTia.Tests.Part028
{
    /// <summary>
    /// The payment list (028 Zahlungsverkehr) behind the licence gate, in a domain of its own: its data set
    /// definition loaded through the data-base manager the host creates, and the list's delete (AnyTable.DeleteRows).
    /// </summary>
    public sealed class PaymentListTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance of the test class for each fact, so each fact gets its own
        /// domain. Plugins loaded there and their static state are not shared between facts.
        /// ApplicationBase is the test directory so that Inside's assembly resolves inside the new
        /// domain.
        /// </summary>
        readonly AppDomain Domain = AppDomain.CreateDomain("Part028", null, new AppDomainSetup { ApplicationBase = AppDomain.CurrentDomain.BaseDirectory });

        /// <summary>
        /// Unloads the fact's domain after the fact has run.
        /// </summary>
        public void Dispose()
        {
            // Unloading drops every assembly and static value the scenario loaded; any Inside
            // proxy from this domain is unusable afterwards.
            AppDomain.Unload(Domain);
        }

        [Fact]
        public void ASepaTransferIsListedWithItsPurposeAndLeavesTheListWhenDeleted()
        {
            // Inside is a MarshalByRefObject, so this is a proxy and ListDeleteList runs in the
            // Part028 domain. The string array it returns is serialized back by value.
            var In = (Inside)Domain.CreateInstanceAndUnwrap(typeof(Inside).Assembly.FullName, typeof(Inside).FullName);
            string[] r = In.ListDeleteList();
            // listed on the SEPA page (type 11) with its purpose line; after the delete it is marked, not listed
            Assert.Equal(new[] { "1 11 Lieferant AG DE89370400440532013000 123.45 Rechnung 4711", "0", "True" }, r);
        }

        [Fact]
        public void ACashOnDeliveryOpensListsOnlyTheCurrentOwnCompanysAccountsAndIsRefusedWithoutOne()
        {
            var In = (Inside)Domain.CreateInstanceAndUnwrap(typeof(Inside).Assembly.FullName, typeof(Inside).FullName);
            // Zero own accounts are offered, because the only account belongs to a company that is
            // not the current one. The refusal box's text is then reduced to the recognised
            // phrase.
            Assert.Equal("0 Damit die Nachnahme gespeichert werden kann", In.CashOnDelivery());
        }

        [Fact]
        public void AClearingChequeStoresItsLinesAndNetSumAndShowsThemAgainWhenEdited()
        {
            var In = (Inside)Domain.CreateInstanceAndUnwrap(typeof(Inside).Assembly.FullName, typeof(Inside).FullName);
            // six lines offered; 100 less 3 % and 50 stored as 147; Bearbeiten shows both lines with their net amounts
            Assert.Equal("6 147 Rechnung 1:97.00,Rechnung 2:50,:", In.Cheque());
        }

        [Fact]
        public void APaymentStoredWithTheSecondOwnAccountReopensWithItAndClosesWithoutAQuestion()
        {
            var In = (Inside)Domain.CreateInstanceAndUnwrap(typeof(Inside).Assembly.FullName, typeof(Inside).FullName);
            // Bearbeiten shows the stored account (not the standard one) and its bank code; Schließen asks nothing
            Assert.Equal("Zweitbank 38060186 ", In.StoredAccount());
        }

        [Fact]
        public void ThePayeesBankBoxesOfAChequeACashOnDeliveryAndAnOwnTransferAreDrawnAndTheirIbanAndBicStored()
        {
            var In = (Inside)Domain.CreateInstanceAndUnwrap(typeof(Inside).Assembly.FullName, typeof(Inside).FullName);
            // in the narrow Kundendaten group BLZ, Kontonummer and BIC are as wide as the IBAN box and the edit button is clear of them
            Assert.Equal("3 clear,3 clear,3 clear 3 DE89370400440532013000 COBADEFFXXX,5 DE89370400440532013000 COBADEFFXXX,9 DE89370400440532013000 COBADEFFXXX", In.PayeeBank());
        }

        [Fact]
        public void ChangedBankDataOfAReopenedTransfersCustomerAreStoredOnHimAndTheTransferClosesWithoutAQuestion()
        {
            var In = (Inside)Domain.CreateInstanceAndUnwrap(typeof(Inside).Assembly.FullName, typeof(Inside).FullName);
            // Bearbeiten (the transfer's bank code not the customer's), the bank retyped, "Adresse speichern": the success box, the customer
            // keeps his name and number and gets the bank data shown; Schließen stores the transfer without a question
            Assert.Equal("Das Speichern war erfolgreich!|Weber Elektro Weber K_0001 Weber 10020030 Neue Bank DE89370400440532013000|Neue Bank", In.ReopenedTransfer("Überweisung", 1));
            // the account holder and the IBAN retyped; the bank code that a SEPA transfer does not show stays the customer's
            Assert.Equal("Das Speichern war erfolgreich!|Weber Elektro Weber K_0001 Weber KG 70050000 Landesbank DE02120300000000202051|Weber KG", In.ReopenedTransfer("SEPA-Überweisung", 11));
        }

        [Fact]
        public void AfterATabSwitchTheSumAndDetailsAreThoseOfTheTabShown()
        {
            var In = (Inside)Domain.CreateInstanceAndUnwrap(typeof(Inside).Assembly.FullName, typeof(Inside).FullName);
            // two payments on each tab; SEPA, Überweisung, SEPA again (its selection stored): the total and the current payment's line
            Assert.Equal("728.67 S1|415.38 U1|728.67 S1", In.TabSwitch());
        }

        [Fact]
        public void ARefreshPostedWhileTheListAppliesAnEarlierOneIsAppliedAfterIt()
        {
            var In = (Inside)Domain.CreateInstanceAndUnwrap(typeof(Inside).Assembly.FullName, typeof(Inside).FullName);
            // the refresh of the printed payment's load (not printed) and then that of its save (printed), both delivered
            // while the list's thread was busy with the print: the list ends with the later one
            Assert.Equal("True True", In.TwoRefreshes());
        }

        /// <summary>
        /// Runs inside the Part028 domain. Each public method is one whole scenario on a database
        /// of its own and returns only strings, so nothing but values crosses the domain boundary.
        /// </summary>
        public sealed class Inside : MarshalByRefObject
        {
            /// <summary>
            /// Fremdzahlungsvorgänge (verwalten) with an unprinted SEPA transfer: two refreshes of its row delivered one after
            /// the other from another thread (as the data-base manager's worker delivers them), the first not printed, the
            /// second printed; the list's row and grid cell once the list has taken them.
            /// </summary>
            public string TwoRefreshes()
            {
                // NonPublic is included because the windows' controls are private designer fields
                // and the base form's data methods are not public.
                const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;
                var db = new Part005.Wo5Database();
                // One SEPA payment (type 11), neither deleted nor printed, is the only row the
                // list can show.
                using (IDbAccessHelpers h = db.Open())
                    h.InsertData("TZahlungsverkehrVorgang", new[] { "ZahlungsverkehrVorgangTyp_FixedChoiceID", "FFirma", "Datum", "Betrag", "Geloescht", "Gedruckt" },
                        new object[] { 11, "Lieferant AG", DateTime.Today, 10m, false, false }, true);
                Loader loader = Start(db);
                // The list form is created through the loader and disposed when the scenario ends.
                using (var f = (Form)loader.CreatePluginInstance("KIT.ZahlungsverkehrVerwaltung.Allgemein+SEPA-Überweisung"))
                {
                    // Shown non-modally so that the test thread keeps control and pumps messages
                    // itself with DoEvents.
                    f.Show();
                    var grid = (DataGridView)f.GetType().GetField("DGVMainZahlungsvorgaenge", Any).GetValue(f);
                    // Waits at most 100 × 100 ms, about 10 s, for the list to fill, and stops as
                    // soon as a row is bound. If none appears, Rows[0] below throws.
                    for (int i = 0; i < 100 && grid.Rows.Count == 0; i++) { Application.DoEvents(); System.Threading.Thread.Sleep(100); }
                    // Looked up on Wo5MasterDetailFiltered itself, because reflection on the
                    // derived form type does not return private members that a base class
                    // declares.
                    MethodInfo get = typeof(IxvoTia.OfficeKit.GUIBase.BaseForms.Wo5MasterDetailFiltered).GetMethod("GetDataSet", Any, null, new[] { typeof(string) }, null);
                    DataTable main = ((DataSet)get.Invoke(f, new object[] { "Zahlungsvorgänge" })).Tables["TZahlungsverkehrVorgang"];
                    // The DataRow behind the first grid line, reached through its DataRowView; it
                    // is the row whose Gedruckt value the refreshes change.
                    DataRow listed = ((DataRowView)grid.Rows[0].DataBoundItem).Row;
                    // The mapping dictionary turns the logical name "Gedruckt" into the table's
                    // actual column name, which is used for both the row and the grid cell.
                    string printed = IxvoTia.OfficeKit.Shared.DataColumnParser.GetMappingDictionary(main)["Gedruckt"].ColumnName;
                    // Builds a full copy of the list's data set with only the listed row's printed
                    // flag changed. Copy keeps row order, so the row's index in main finds it in
                    // the copy. AcceptChanges leaves the copy with no pending edits, as a set
                    // fresh from the database would be.
                    Func<bool, DataSet> refresh = value =>
                    {
                        DataSet set = main.DataSet.Copy();
                        set.Tables["TZahlungsverkehrVorgang"].Rows[main.Rows.IndexOf(listed)][printed] = value;
                        set.AcceptChanges();
                        return set;
                    };
                    // RefreshDataSet is the entry point through which the manager's worker hands a
                    // data set to the list; it takes a sender (null here), the set and the data
                    // set name.
                    MethodInfo deliver = typeof(IxvoTia.OfficeKit.GUIBase.BaseForms.Wo5MasterDetailFiltered).GetMethod("RefreshDataSet", Any);
                    // Both sets are built here, on the UI thread, before the worker starts, so the
                    // worker does nothing but deliver them.
                    DataSet load = refresh(false), save = refresh(true);
                    // Delivers the two refreshes back to back from a thread that is not the
                    // form's, in load-then-save order: false first, true second.
                    var worker = new System.Threading.Thread(() =>
                    {
                        deliver.Invoke(f, new object[] { null, load, "Zahlungsvorgänge" });
                        deliver.Invoke(f, new object[] { null, save, "Zahlungsvorgänge" });
                    });
                    worker.Start();
                    // Fails the scenario if the worker has not returned from both deliveries
                    // within 10 s.
                    Assert.True(worker.Join(10000));
                    // About 2 s of message pumping, so that any work the deliveries queued on the
                    // form's thread reaches the row and the grid.
                    for (int i = 0; i < 20; i++) { Application.DoEvents(); System.Threading.Thread.Sleep(100); }
                    // Both values must be True, the later refresh's, giving "True True". An
                    // earlier refresh applied last would leave False.
                    return listed[printed] + " " + grid.Rows[0].Cells[printed].Value;
                }
            }

            /// <summary>Fremdzahlungsvorgänge (verwalten) on the SEPA tab, then a click on Überweisung and one on SEPA: Summe and the Details' line each time.</summary>
            public string TabSwitch()
            {
                // Includes NonPublic so that private controls declared on the form or its base
                // classes can be read.
                const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;
                var db = new Part005.Wo5Database();
                // Inserts two payments per tab. SEPA (type 11) has 300 and 428.67, totalling
                // 728.67; Überweisung (type 1) has 215.38 and 200, totalling 415.38. Each payment
                // gets one detail line whose purpose equals its FFirma label (S1, S2, U1, U2),
                // keyed by the id that the inner InsertData returns.
                using (IDbAccessHelpers h = db.Open())
                    foreach (var p in new[] { Tuple.Create(11, 300m, "S1"), Tuple.Create(11, 428.67m, "S2"), Tuple.Create(1, 215.38m, "U1"), Tuple.Create(1, 200m, "U2") })
                        h.InsertData("TZahlungsverkehrVorgangDetail", new[] { "ZahlungsverkehrVorgangID", "ZeilenNummer", "VerwendungsZweck" }, new object[] { Convert.ToInt32(h.InsertData("TZahlungsverkehrVorgang",
                            new[] { "ZahlungsverkehrVorgangTyp_FixedChoiceID", "FFirma", "Datum", "Betrag", "Geloescht", "Gedruckt" }, new object[] { p.Item1, p.Item3, DateTime.Today, p.Item2, false, false }, true)), 1, p.Item3 }, true);
                Loader loader = Start(db);
                Part005.LogOn.AsAdministrator("Part028", db.Connection);     // the creditor rights the tabs ask for
                using (var f = (Form)loader.CreatePluginInstance("KIT.ZahlungsverkehrVerwaltung.Allgemein+SEPA-Überweisung"))
                {
                    f.Show();
                    // Walks up from the form's type until some class declares the field, because
                    // private fields of base classes are not found from the derived type. If no
                    // class declares it, BaseType becomes null and the loop throws.
                    Func<string, object> field = n => { for (Type t = f.GetType(); ; t = t.BaseType) if (t.GetField(n, Any) != null) return t.GetField(n, Any).GetValue(f); };
                    var grid = (DataGridView)field("DGVMainZahlungsvorgaenge");
                    var details = (DataGridView)field("DGVDetailZahlungsvorgaenge");
                    // The navigator is kept as object and reached through reflection, since its
                    // type is not referenced here.
                    object tabs = field("OkNavigatorContent");
                    var seen = new List<string>();
                    for (int i = 0; i < 100 && grid.Rows.Count == 0; i++) { Application.DoEvents(); System.Threading.Thread.Sleep(100); }
                    // The first pass, null, reads the page the window opens on, the SEPA one named
                    // in the plugin id, without selecting anything. The next two passes switch to
                    // Überweisung and back.
                    foreach (string tab in new[] { null, "Überweisung", "SEPA-Überweisung" })
                    {
                        if (tab != null)
                            tabs.GetType().GetProperty("SelectedPage").SetValue(tabs, ((IEnumerable<Control>)tabs.GetType().GetProperty("Pages").GetValue(tabs)).Single(p => p.Name == tab));
                        // Half a second of pumping so that the switch can reload the sum and the
                        // details before they are read.
                        for (int i = 0; i < 10; i++) { Application.DoEvents(); System.Threading.Thread.Sleep(50); }
                        // Keeps the total's text up to its first space, with the decimal comma
                        // turned into a point, and adds the purpose in the second cell of the
                        // first detail line. For the SEPA tab that gives "728.67 S1".
                        seen.Add(((Control)field("Gesamtbetrag")).Text.Split(' ')[0].Replace(',', '.') + " " + details.Rows[0].Cells[1].Value);
                    }
                    return string.Join("|", seen);
                }
            }

            /// <summary>Bearbeiten of a clearing cheque stored with the own company's second account (the first one its standard); Schließen.</summary>
            public string StoredAccount()
            {
                var db = new Part005.Wo5Database();
                int own, cheque;
                using (IDbAccessHelpers h = db.Open())
                {
                    // Type 7 person: the own company. Its two accounts differ in name and bank
                    // code, so the window shows which one it took.
                    own = Convert.ToInt32(h.InsertData("TPerson", new[] { "PersonTyp_FixedChoiceID", "Firma", "Geloescht" }, new object[] { 7, "Eigene Firma", false }, true));
                    object first = h.InsertData("TZahlungsverkehrKonto", new[] { "PersonID", "Bezeichnung", "BLZ" }, new object[] { own, "Hausbank", "37050198" }, true);
                    object second = h.InsertData("TZahlungsverkehrKonto", new[] { "PersonID", "Bezeichnung", "BLZ" }, new object[] { own, "Zweitbank", "38060186" }, true);
                    // Makes the first account, Hausbank, the company's standard one.
                    h.InsertData("TPersonEigenZusaetze", new[] { "PersonID", "ZahlungsverkehrKontoID" }, new object[] { own, Convert.ToInt32(first) }, true);
                    // A clearing cheque (type 5) stored with the second account and that account's
                    // bank code in EBLZ.
                    cheque = Convert.ToInt32(h.InsertData("TZahlungsverkehrVorgang", new[] { "ZahlungsverkehrVorgangTyp_FixedChoiceID", "ZahlungsverkehrKontoID_Eigen", "EBLZ", "FFirma", "Betrag", "Geloescht", "Gedruckt" },
                        new object[] { 5, Convert.ToInt32(second), "38060186", "Kunde AG", 10m, false, false }, true));
                }
                // Passes the own company so that Start makes it the current one.
                Loader loader = Start(db, own);
                string seen = null;
                int step = 0;
                // A Windows Forms timer ticks on the UI thread, so it keeps firing inside the
                // modal loop of OpenModal. Every 300 ms it looks at the open forms and advances
                // step at most once; a tick that finds nothing to do changes nothing.
                var user = new Timer { Interval = 300 };
                user.Tick += (s, e) =>
                {
                    const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;
                    Form f = Application.OpenForms.Cast<Form>().FirstOrDefault(x => x.GetType().Name == "ZahlungsVorgangDiskret" && x.Visible);
                    Form box = Application.OpenForms.Cast<Form>().FirstOrDefault(x => x.GetType().Name.Contains("MessageBox") && x.Visible);
                    // Step 0 reads the account box and the bank code, then posts Schließen with
                    // BeginInvoke. The click, and any box it opens, then runs from the message
                    // loop rather than inside this handler.
                    if (step == 0 && f != null)
                    {
                        // The trailing space separates the texts from any box text added in step
                        // 1; the expected result, "Zweitbank 38060186 ", has none.
                        seen = ((ComboBox)f.GetType().GetField("EigenesKonto", Any).GetValue(f)).Text + " " + ((Control)f.GetType().GetField("EBLZ", Any).GetValue(f)).Text + " ";
                        f.BeginInvoke((Action)((Button)f.GetType().GetField("OkButtonOK", Any).GetValue(f)).PerformClick);     // Schließen
                        step++;
                    }
                    else if (step == 1 && box != null)
                    {
                        // The box's type is not referenced here, so its text is taken by joining
                        // all of its string fields.
                        seen += string.Concat(box.GetType().GetFields(Any).Where(x => x.FieldType == typeof(string)).Select(x => x.GetValue(box)));
                        box.Close();
                        step++;
                    }
                    else if (step == 2 && box == null && f != null)
                    {
                        f.BeginInvoke((Action)((Button)f.GetType().GetField("OkButtonCancel", Any).GetValue(f)).PerformClick);     // Abbrechen
                        step++;
                    }
                    else if (step == 3 && box != null)
                        box.DialogResult = DialogResult.Yes;
                };
                user.Start();
                // OpenModal returns only after the window has closed; until then the timer is the
                // only thing acting on it.
                Part006.OwnDomainHost.Bounded("KIT.ZahlungsVorgangDiskret.Bearbeiten+Verrechnungsscheck", () => ((IxvoTia.OfficeKit.Plugin.HandlingInterfaces.IModalDialogUIHandling)loader.CreatePluginInstance("KIT.ZahlungsVorgangDiskret.Bearbeiten+Verrechnungsscheck",
                    new TypedTableTypedKey<TZahlungsverkehrVorgang, int>(cheque))).OpenModal());
                // Stopped so that the timer does not go on ticking in later scenarios of this
                // domain.
                user.Stop();
                return seen;
            }

            /// <summary>Bearbeiten of a stored transfer to a customer with bank data: his bank (for SEPA the account holder) retyped in the window, "Adresse speichern",
            /// its box answered; Schließen. The boxes' texts, the customer's name, number and bank as stored, the transfer's as stored.</summary>
            public string ReopenedTransfer(string Kind, int Type)
            {
                var db = new Part005.Wo5Database();
                int own, customer, transfer;
                // "SEPA-Überweisung" gives true and "Überweisung" gives false; the flag decides
                // what is retyped and which transfer column is read back.
                bool sepa = Kind.StartsWith("SEPA");
                using (IDbAccessHelpers h = db.Open())
                {
                    own = Convert.ToInt32(h.InsertData("TPerson", new[] { "PersonTyp_FixedChoiceID", "Firma", "Geloescht" }, new object[] { 7, "Eigene Firma", false }, true));
                    object account = h.InsertData("TZahlungsverkehrKonto", new[] { "PersonID", "Bezeichnung", "BLZ" }, new object[] { own, "Hausbank", "37050198" }, true);
                    h.InsertData("TPersonEigenZusaetze", new[] { "PersonID", "ZahlungsverkehrKontoID" }, new object[] { own, Convert.ToInt32(account) }, true);
                    // The customer (type 1) named Weber, with company Weber Elektro. His number
                    // and his single account follow.
                    customer = Convert.ToInt32(h.InsertData("TPerson", new[] { "PersonTyp_FixedChoiceID", "NachName", "Firma", "Geloescht" }, new object[] { 1, "Weber", "Weber Elektro", false }, true));
                    h.InsertData("TPersonFremdZusaetze", new[] { "PersonID", "Nummer" }, new object[] { customer, "K_0001" }, true);
                    // The customer's own bank data. The bank code 70050000 deliberately differs
                    // from the transfer's 10020030.
                    h.InsertData("TZahlungsverkehrKonto", new[] { "PersonID", "Inhaber", "BLZ", "Bank", "Konto", "IBAN", "BIC" },
                        new object[] { customer, "Weber", "70050000", "Landesbank", "123456", "DE89370400440532013000", "COBADEFFXXX" }, true);
                    // The transfer copies the customer's data except the bank code, so whatever
                    // bank code reaches the customer shows whether the window's values or his own
                    // were stored.
                    transfer = Convert.ToInt32(h.InsertData("TZahlungsverkehrVorgang", new[] { "ZahlungsverkehrVorgangTyp_FixedChoiceID", "ZahlungsverkehrKontoID_Eigen", "PersonID_Fremd", "FFirma", "FNachName",
                        "FKontoInhaber", "FBLZ", "FBank", "FKonto", "FIBAN", "FBIC", "Betrag", "Geloescht", "Gedruckt" },
                        new object[] { Type, Convert.ToInt32(account), customer, "Weber Elektro", "Weber", "Weber", "10020030", "Landesbank", "123456", "DE89370400440532013000", "COBADEFFXXX", 10m, false, false }, true));
                }
                // Also copies the person part's folder and hands its IxvoTia.*.dll assemblies to
                // the host along with the payment part.
                Loader loader = Start(db, own, "022_IxvoTiaWo5Personen");
                var seen = new List<string>();
                // ticks counts idle ticks in steps 1 and 2; each wait is bounded at 20 ticks,
                // about 6 s.
                int step = 0, ticks = 0;
                var user = new Timer { Interval = 300 };
                user.Tick += (s, e) =>
                {
                    const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;
                    Form f = Application.OpenForms.Cast<Form>().FirstOrDefault(x => x.GetType().Name == "ZahlungsVorgangDiskret" && x.Visible);
                    // LastOrDefault takes the box opened last when several are stacked.
                    Form box = Application.OpenForms.Cast<Form>().LastOrDefault(x => x.GetType().Name.Contains("MessageBox") && x.Visible);
                    Form person = Application.OpenForms.Cast<Form>().FirstOrDefault(x => x.GetType().Name == "PersonDiskret" && x.Visible);
                    // A box is handled first, whatever the step. A known phrase is recorded in
                    // place of the full text, and the box is answered Yes in step 3, which follows
                    // Abbrechen, and OK otherwise.
                    if (box != null)
                    {
                        string text = string.Concat(box.GetType().GetFields(Any).Where(x => x.FieldType == typeof(string)).Select(x => x.GetValue(box)));
                        seen.Add(new[] { "Das Speichern war erfolgreich!", "Das Speichern ist fehlgeschlagen!", "Nachname oder die Firmenbezeichnung" }.FirstOrDefault(text.Contains) ?? text);
                        box.DialogResult = step == 3 ? DialogResult.Yes : DialogResult.OK;
                    }
                    else if (person != null)
                    {
                        seen.Add("Kunde: bearbeiten");
                        person.BeginInvoke((Action)(() => person.DialogResult = DialogResult.Cancel));
                    }
                    else if (step == 0 && f != null)
                    {
                        var payee = (IxvoTia.Wo5.GUITools.OKMaskSearch)f.GetType().GetField("Kunde", Any).GetValue(f);
                        if (sepa) { payee._Inhaber.Text = "Weber KG"; payee._IBAN.Text = "DE02120300000000202051"; } else payee._Bank.Text = "Neue Bank";
                        var save = (IxvoTia.Wo5.GUITools.OKCommand)f.GetType().GetField("CmdEditPerson", Any).GetValue(f);
                        f.BeginInvoke((Action)save.PerformExecute);     // Adresse speichern
                        step++;
                    }
                    else if (step == 1 && f != null && (seen.Count > 0 || ++ticks > 20))
                    {
                        f.BeginInvoke((Action)((Button)f.GetType().GetField("OkButtonOK", Any).GetValue(f)).PerformClick);     // Schließen
                        step++;
                        ticks = 0;
                    }
                    else if (step == 2 && f != null && ++ticks > 20)
                    {
                        seen.Add("open");
                        f.BeginInvoke((Action)((Button)f.GetType().GetField("OkButtonCancel", Any).GetValue(f)).PerformClick);     // Abbrechen
                        step++;
                    }
                };
                user.Start();
                Part006.OwnDomainHost.Bounded("KIT.ZahlungsVorgangDiskret.Bearbeiten+" + Kind, () => ((IxvoTia.OfficeKit.Plugin.HandlingInterfaces.IModalDialogUIHandling)loader.CreatePluginInstance("KIT.ZahlungsVorgangDiskret.Bearbeiten+" + Kind,
                    new TypedTableTypedKey<TZahlungsverkehrVorgang, int>(transfer))).OpenModal());
                user.Stop();
                using (IDbAccessHelpers h = db.Open())
                {
                    var t = new DataTable();
                    // Joins the customer with his number and his account. There is one account, so
                    // Rows[0] yields name, number and bank data in the order selected.
                    h.FillTable(t, "SELECT p.Firma, p.NachName, z.Nummer, k.Inhaber, k.BLZ, k.Bank, k.IBAN FROM (TPerson p INNER JOIN TPersonFremdZusaetze z ON z.PersonID = p.PersonID) INNER JOIN TZahlungsverkehrKonto k ON k.PersonID = p.PersonID WHERE p.PersonID = " + customer);
                    // Boxes, then the customer as stored, then the transfer's retyped column:
                    // FKontoInhaber for SEPA, FBank otherwise. For Überweisung the last part is
                    // "Neue Bank".
                    return string.Join(" ", seen) + "|" + string.Join(" ", t.Rows[0].ItemArray) + "|" + h.ExecuteScalarExt("SELECT " + (sepa ? "FKontoInhaber" : "FBank") + " FROM TZahlungsverkehrVorgang WHERE ZahlungsverkehrVorgangID = " + transfer);
                }
            }

            /// <summary>Verrechnungsscheck, Nachnahme and Eigenüberweisung (neu): how many of the payee's BLZ, Kontonummer and BIC boxes are drawn as wide as the
            /// IBAN box and whether the edit button is clear of the account panel; the person search having put the payee's IBAN and BIC into the window; Schließen.</summary>
            public string PayeeBank()
            {
                var db = new Part005.Wo5Database();
                int own;
                using (IDbAccessHelpers h = db.Open())
                {
                    own = Convert.ToInt32(h.InsertData("TPerson", new[] { "PersonTyp_FixedChoiceID", "Firma", "Geloescht" }, new object[] { 7, "Eigene Firma", false }, true));
                    // The own company's account has no bank data, so the only bank data in the
                    // windows is what is set on the payee.
                    object account = h.InsertData("TZahlungsverkehrKonto", new[] { "PersonID", "Bezeichnung" }, new object[] { own, "Hausbank" }, true);
                    h.InsertData("TPersonEigenZusaetze", new[] { "PersonID", "ZahlungsverkehrKontoID" }, new object[] { own, Convert.ToInt32(account) }, true);
                }
                Loader loader = Start(db, own);
                var drawn = new List<string>();
                // Each kind is opened and closed in turn, with a timer of its own.
                foreach (string kind in new[] { "Verrechnungsscheck", "Nachnahme", "Eigenüberweisung" })
                {
                    var user = new Timer { Interval = 300 };
                    user.Tick += (s, e) =>
                    {
                        Form f = Application.OpenForms.Cast<Form>().FirstOrDefault(x => x.GetType().Name == "ZahlungsVorgangDiskret" && x.Visible);
                        // Waits while the window is not yet visible, and stops at the first tick
                        // that finds it so that it acts only once.
                        if (f == null) return;
                        user.Stop();
                        var payee = (IxvoTia.Wo5.GUITools.OKMaskSearch)f.GetType().GetField("Kunde", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(f);
                        // Counts how many of the BLZ, Kontonummer and BIC boxes have a non-zero
                        // width equal to the IBAN box's, from 0 to 3. It adds " clear" or " over"
                        // depending on whether the edit button's bounds meet the account panel's.
                        // Each kind is expected to give "3 clear".
                        drawn.Add(new[] { payee._BLZ, payee._Kontonummer, payee._BIC }.Count(b => b.Width > 0 && b.Width == payee._IBAN.Width) + (payee.Edit.Bounds.IntersectsWith(payee.Konto.Bounds) ? " over" : " clear"));
                        // Set through the search control's properties, where a chosen person's
                        // data would also arrive, and stored by the following Schließen.
                        payee.IBAN = "DE89370400440532013000";
                        payee.BIC = "COBADEFFXXX";
                        f.BeginInvoke((Action)((Button)f.GetType().GetField("OkButtonOK", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(f)).PerformClick);     // Schließen
                    };
                    user.Start();
                    Part006.OwnDomainHost.Bounded("KIT.ZahlungsVorgangDiskret.NeuVonTemplate+" + kind, () => ((IxvoTia.OfficeKit.Plugin.HandlingInterfaces.IModalDialogUIHandling)loader.CreatePluginInstance("KIT.ZahlungsVorgangDiskret.NeuVonTemplate+" + kind)).OpenModal());
                }
                using (IDbAccessHelpers h = db.Open())
                {
                    var t = new DataTable();
                    // One stored row is expected for each of the types 3, 5 and 9; the order by
                    // type makes the result independent of insertion order.
                    h.FillTable(t, "SELECT ZahlungsverkehrVorgangTyp_FixedChoiceID, FIBAN, FBIC FROM TZahlungsverkehrVorgang WHERE ZahlungsverkehrVorgangTyp_FixedChoiceID IN (3, 5, 9) ORDER BY ZahlungsverkehrVorgangTyp_FixedChoiceID");
                    return string.Join(",", drawn) + " " + string.Join(",", t.Rows.Cast<DataRow>().Select(r => string.Join(" ", r.ItemArray)));
                }
            }

            /// <summary>The payment part and the shared look-ups where the loader looks for them, the host started behind the gate with the given own company (if any) the current one.</summary>
            static Loader Start(Part005.Wo5Database Db, int Own = 0, string Part = null)
            {
                // Copies the payment folder, the shared look-ups and, if given, the extra part's
                // folder below the installation base, overwriting earlier copies. When Part is
                // null the payment folder is simply copied a second time.
                foreach (string folder in new[] { Folder, "KIT_Shared", Part ?? Folder })
                {
                    string into = Path.Combine(IxvoTia.OfficeKit.Helpers.OfficeKitHelpers.GetInstallationBasePath(), "Plugins", folder);
                    Directory.CreateDirectory(into);
                    foreach (string f in Directory.GetFiles(Path.Combine(Part005.Wo5Database.InstallDir, "Plugins", folder)))
                        File.Copy(f, Path.Combine(into, Path.GetFileName(f)), true);
                }
                // Logs on before the host starts.
                Part005.LogOn.As("Part028", Db.Connection);
                IDataBaseManager dbm;
                ISettingsManager sm;
                // The host gets the copied payment assembly and KIT.GlobalTasks.dll from the
                // install directory. With Part set, it also gets every IxvoTia.*.dll of that
                // copied folder.
                Loader loader = Part006.OwnDomainHost.Start(Db, new[] { Path.Combine(IxvoTia.OfficeKit.Helpers.OfficeKitHelpers.GetInstallationBasePath(), "Plugins", Folder, "IxvoTia.Wo5.Zahlungsverkehr.dll"),
                    Path.Combine(Part005.Wo5Database.InstallDir, "Plugins", "KIT.GlobalTasks.dll") }.Concat(Part == null ? new string[0] : Directory.GetFiles(Path.Combine(IxvoTia.OfficeKit.Helpers.OfficeKitHelpers.GetInstallationBasePath(), "Plugins", Part), "IxvoTia.*.dll")), out dbm, out sm);
                // Own 0, the default, leaves the standard own company as it is.
                if (Own > 0)
                    sm.SetSetting(SettingsManager.GlobalSetting.StandardEigenPerson, Own);
                return loader;
            }

            /// <summary>Verrechnungsscheck (neu) as the menu opens it: two lines typed into its grid, Schließen; then Bearbeiten of the stored cheque.</summary>
            public string Cheque()
            {
                var db = new Part005.Wo5Database();
                int own;
                using (IDbAccessHelpers h = db.Open())
                {
                    // The own company has one account without bank data.
                    own = Convert.ToInt32(h.InsertData("TPerson", new[] { "PersonTyp_FixedChoiceID", "Firma", "Geloescht" }, new object[] { 7, "Eigene Firma", false }, true));
                    h.InsertData("TZahlungsverkehrKonto", new[] { "PersonID", "Bezeichnung" }, new object[] { own, "Hausbank" }, true);
                }
                Loader loader = Start(db, own);
                string seen = null;
                // Opens one cheque window (new when key is null, the stored one otherwise) and
                // lets a timer wait for it. The timer hands use the purpose grid and then closes
                // the window with Schließen.
                Action<string, object, Action<Form, DataGridView>> run = (id, key, use) =>
                {
                    // The window is created before the timer starts, so the first tick can already
                    // find it once OpenModal shows it.
                    var window = (IxvoTia.OfficeKit.Plugin.HandlingInterfaces.IModalDialogUIHandling)(key == null ? loader.CreatePluginInstance(id) : loader.CreatePluginInstance(id, key));
                    var user = new Timer { Interval = 300 };
                    user.Tick += (s, e) =>
                    {
                        Form f = Application.OpenForms.Cast<Form>().FirstOrDefault(x => x.GetType().Name == "ZahlungsVorgangDiskret" && x.Visible);
                        if (f == null) return;
                        user.Stop();
                        use(f, (DataGridView)f.GetType().GetField("DGVVZweck", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(f));
                        f.BeginInvoke((Action)((Button)f.GetType().GetField("OkButtonOK", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(f)).PerformClick);     // Schließen
                    };
                    user.Start();
                    Part006.OwnDomainHost.Bounded(id, () => window.OpenModal());
                };
                run("KIT.ZahlungsVorgangDiskret.NeuVonTemplate+Verrechnungsscheck", null, (f, grid) =>
                {
                    seen = grid.Rows.Count + " ";
                    grid.Rows[0].Cells["_vw_VerwendungsZweck"].Value = "Rechnung 1";
                    grid.Rows[0].Cells["_vwcy_Brutto"].Value = 100m;
                    grid.Rows[0].Cells["_vwprc_Skonto"].Value = 0.03;
                    grid.Rows[1].Cells["_vw_VerwendungsZweck"].Value = "Rechnung 2";
                    grid.Rows[1].Cells["_vwcy_Brutto"].Value = 50m;
                });
                int cheque;
                using (IDbAccessHelpers h = db.Open())
                {
                    var t = new DataTable();
                    // Only this cheque has type 5. Its stored amount, 97 + 50 = 147, is written
                    // with a decimal point whatever the current culture.
                    h.FillTable(t, "SELECT ZahlungsverkehrVorgangID, Betrag FROM TZahlungsverkehrVorgang WHERE ZahlungsverkehrVorgangTyp_FixedChoiceID = 5");
                    cheque = Convert.ToInt32(t.Rows[0][0]);
                    seen += Convert.ToDecimal(t.Rows[0][1]).ToString(System.Globalization.CultureInfo.InvariantCulture) + " ";
                }
                // Reopens the stored cheque and lists purpose and net amount for the first three
                // grid lines. The third line is empty, which gives the trailing ",:".
                run("KIT.ZahlungsVorgangDiskret.Bearbeiten+Verrechnungsscheck", new TypedTableTypedKey<TZahlungsverkehrVorgang, int>(cheque), (f, grid) =>
                    seen += string.Join(",", grid.Rows.Cast<DataGridViewRow>().Select(r => r.Cells["_vw_VerwendungsZweck"].Value + ":" + r.Cells["_vcy_Netto"].Value).Take(3)));
                return seen;
            }

            /// <summary>Nachnahme (neu) as the menu opens it, another own company (not the current one) having an account; Schließen.</summary>
            public string CashOnDelivery()
            {
                var db = new Part005.Wo5Database();
                using (IDbAccessHelpers h = db.Open())
                {
                    // Another own company (type 7) with an account. Start gets no Own, so that
                    // company is not made the current one.
                    object other = h.InsertData("TPerson", new[] { "PersonTyp_FixedChoiceID", "Firma", "Geloescht" }, new object[] { 7, "Andere Firma", false }, true);
                    h.InsertData("TZahlungsverkehrKonto", new[] { "PersonID", "Bezeichnung" }, new object[] { Convert.ToInt32(other), "Hausbank" }, true);
                }
                Loader loader = Start(db);
                var window = (IxvoTia.OfficeKit.Plugin.HandlingInterfaces.IModalDialogUIHandling)loader.CreatePluginInstance("KIT.ZahlungsVorgangDiskret.NeuVonTemplate+Nachnahme");
                string seen = null;
                int step = 0;
                var user = new Timer { Interval = 300 };
                user.Tick += (s, e) =>
                {
                    const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;
                    Form f = Application.OpenForms.Cast<Form>().FirstOrDefault(x => x.GetType().Name == "ZahlungsVorgangDiskret" && x.Visible);
                    Form box = Application.OpenForms.Cast<Form>().FirstOrDefault(x => x.GetType().Name.Contains("MessageBox") && x.Visible);
                    if (step == 0 && f != null)
                    {
                        // The number of accounts offered, expected to be 0.
                        seen = ((ComboBox)f.GetType().GetField("EigenesKonto", Any).GetValue(f)).Items.Count + " ";
                        f.BeginInvoke((Action)((Button)f.GetType().GetField("OkButtonOK", Any).GetValue(f)).PerformClick);     // Schließen
                        step++;
                    }
                    else if (step == 1 && box != null)
                    {
                        string text = string.Concat(box.GetType().GetFields(Any).Where(x => x.FieldType == typeof(string)).Select(x => x.GetValue(box)));
                        seen += text.Contains("Damit die Nachnahme gespeichert werden kann") ? "Damit die Nachnahme gespeichert werden kann" : text;
                        box.Close();
                        step++;
                    }
                    else if (step == 2 && box == null && f != null)
                    {
                        f.BeginInvoke((Action)((Button)f.GetType().GetField("OkButtonCancel", Any).GetValue(f)).PerformClick);     // Abbrechen
                        step++;
                    }
                    else if (step == 3 && box != null)
                        box.DialogResult = DialogResult.Yes;
                };
                user.Start();
                Part006.OwnDomainHost.Bounded("KIT.ZahlungsVorgangDiskret.NeuVonTemplate+Nachnahme", () => window.OpenModal());
                user.Stop();
                return seen;
            }

            /// <summary>
            /// The payment part's plugin folder, used both for copying and in the data set URI.
            /// </summary>
            const string Folder = "028_IxvoTiaWo5Zahlungsverkehr";
            /// <summary>
            /// The grid URI resolves to the list's data set definition in Folder below the
            /// installation base.
            /// </summary>
            const string Uri = "grid://localhost/Plugins/" + Folder + "/KIT.ZahlungsverkehrVerwaltung_Zahlungsvorgänge.Allgemein";

            public string[] ListDeleteList()
            {
                // the definition where data set URIs look for it (below the installation base)
                string to = Path.Combine(IxvoTia.OfficeKit.Helpers.OfficeKitHelpers.GetInstallationBasePath(), "Plugins", Folder);
                // Only the *.grid definitions are copied; this scenario loads no plugin assembly.
                Directory.CreateDirectory(to);
                foreach (string f in Directory.GetFiles(Path.Combine(Part005.Wo5Database.InstallDir, "Plugins", Folder), "*.grid"))
                    File.Copy(f, Path.Combine(to, Path.GetFileName(f)), true);
                var db = new Part005.Wo5Database();
                using (IDbAccessHelpers h = db.Open())
                {
                    // One SEPA transfer (type 11) with IBAN, BIC and 123.45, followed by its
                    // single purpose line.
                    object id = h.InsertData("TZahlungsverkehrVorgang", new[] { "ZahlungsverkehrVorgangTyp_FixedChoiceID", "FFirma", "FIBAN", "FBIC", "Datum", "Betrag", "Geloescht", "Gedruckt" },
                                 new object[] { 11, "Lieferant AG", "DE89370400440532013000", "COBADEFFXXX", DateTime.Today, 123.45m, false, false }, true);
                    h.InsertData("TZahlungsverkehrVorgangDetail", new[] { "ZahlungsverkehrVorgangID", "ZeilenNummer", "VerwendungsZweck" }, new object[] { Convert.ToInt32(id), 1, "Rechnung 4711" }, true);
                }
                Part005.LogOn.As("Part028", db.Connection);

                // the data-base manager as the host creates it, through the local loader
                IDataBaseManager dbm;
                ISettingsManager sm;
                // Started without plugin assemblies; only the data-base manager is used, and the
                // loader is discarded.
                Part006.OwnDomainHost.Start(db, new string[0], out dbm, out sm);

                var result = new List<string>();
                DataSet listed = List(dbm);
                DataTable main = listed.Tables["TZahlungsverkehrVorgang"];
                // One row is expected, giving "1 11 Lieferant AG DE89370400440532013000 123.45
                // Rechnung 4711": the row count, then type, company, IBAN, amount and purpose.
                foreach (DataRow row in main.Rows)
                {
                    // Logical names are mapped to each table's column names, for the main table
                    // here and for the detail table below.
                    var names = IxvoTia.OfficeKit.Shared.DataColumnParser.GetMappingDictionary(main);
                    // Reaches the purpose through the data set's relation. Single throws unless
                    // the row has exactly one detail line.
                    DataRow line = row.GetChildRows("TZahlungsverkehrVorgang_TZahlungsverkehrVorgangDetail").Single();
                    result.Add(string.Join(" ", new[] { main.Rows.Count.ToString(), row[names["ZahlungsverkehrVorgangTyp"]].ToString(), row[names["Firma"]].ToString(),
                        row[names["IBAN"]].ToString(), Convert.ToDecimal(row[names["Betrag"]]).ToString(System.Globalization.CultureInfo.InvariantCulture),
                        line[IxvoTia.OfficeKit.Shared.DataColumnParser.GetMappingDictionary(line.Table)["Verwendungszweck"]].ToString() }));
                }
                // the list's delete: the rows go to the manager as their typed table's delete data set
                Assert.True(AnyTable.DeleteRows(dbm, main.Rows.Cast<DataRow>().ToArray(), true));
                // Listed again after the delete; the SEPA filter must now find no row.
                result.Add(List(dbm).Tables["TZahlungsverkehrVorgang"].Rows.Count.ToString());
                using (IDbAccessHelpers h = db.Open())
                {
                    var t = new DataTable();
                    // The row is still in the table, and its Geloescht flag, expected True, shows
                    // that the delete marked it.
                    h.FillTable(t, "SELECT Geloescht FROM TZahlungsverkehrVorgang WHERE ZahlungsverkehrVorgangTyp_FixedChoiceID = 11");
                    result.Add(t.Rows[0][0].ToString());
                }
                return result.ToArray();
            }

            /// <summary>
            /// Opens a session on the list's URI through the concrete DbManager, which the cast
            /// requires. It fetches the data set with the condition that the type column equals 11,
            /// so only SEPA payments are returned.
            /// </summary>
            static DataSet List(IDataBaseManager Manager)
            {
                return DbManager.CreateSession((DbManager)Manager, Uri, null)
                    .GetDataSet(new EQUAL<int>(new FULLYQUALIFIEDFIELD<int>("[TZahlungsverkehrVorgang].[ZahlungsverkehrVorgangTyp_FixedChoiceID]"), new LITERAL<int>(11)));
            }
        }
    }
}
