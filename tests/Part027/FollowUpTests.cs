/*
 * Drives the 027 document windows through real WinForms sessions and checks what they show and
 * store. Each fact creates an Inside proxy in its own application domain. Its methods copy the
 * plug-in files (Install), seed a fresh database, log on and start the loader (Start), then open a
 * plug-in window modally. While that window is open, WinForms timers act as the user, finding
 * forms in Application.OpenForms and reaching their private fields through Field. After the modal
 * call returns, the stored rows are read back with Rows and returned together with whatever was
 * read from the screen.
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
    /// 027's document windows behind the licence gate, each test in a domain of its own. A follow-up document
    /// (VorgangDiskret), created as a list creates it (Wo5MainWindow.BezugAufRemote_FromGrid: callback, person, documents
    /// referred to, history), takes over the positions of the offer, computes its totals and is saved on OK. An incoming
    /// invoice (VorgangEingang) taken against an own order books the ordered quantities into the articles' stock.
    /// </summary>
    public sealed class FollowUpTests : IDisposable
    {
        /// <summary>
        /// Each fact runs on its own class instance and therefore in its own domain. Unloading the
        /// domain in Dispose discards whatever the plug-ins loaded or set statically during that
        /// fact.
        /// </summary>
        readonly AppDomain Domain = AppDomain.CreateDomain("Part027", null, new AppDomainSetup { ApplicationBase = AppDomain.CurrentDomain.BaseDirectory });

        public void Dispose()
        {
            AppDomain.Unload(Domain);
        }

        [Fact]
        public void AnInvoiceFromAnOfferTakesOverItsPositions()
        {
            // The positions give 10 × 2.5 + 4 × 12 = 73 net, 13.87 of VAT at 19 % and 86.87 gross.
            // The invoice row that follows carries VorgangID 2, type 11, that gross and net,
            // status 4, the customer's name and the Frist of its payment term.
            var In = (Inside)Domain.CreateInstanceAndUnwrap(typeof(Inside).Assembly.FullName, typeof(Inside).FullName);
            Assert.Equal(new[] {
                "Netto: 73.00   MwSt: 13.87   Brutto: 86.87",
                "2 11 5 86.87 73 4 Kunde 0",
                "2 1 A-100 10 2.5 0.19", "2 2 A-200 4 12 0.19" }, In.OfferToInvoice());
        }

        [Fact]
        public void AnOrderFromAnOfferKeepsItsTextLine()
        {
            // The order's row is VorgangID 2 with the offer's 86.87. The text line adds no amount.
            // Its group, number and quantity are null and come out empty, which leaves the blank
            // gaps in its string.
            var In = (Inside)Domain.CreateInstanceAndUnwrap(typeof(Inside).Assembly.FullName, typeof(Inside).FullName);
            // the offer's Freitext line stays a text line without group and quantity beside the article lines
            Assert.Equal(new[] { "2 86.87", "1 1 1 A-100 Schraube M6 10", "2 1 1 A-200 Winkel 40mm 4", "3 4   Lieferzeit 2 Wochen " }, In.OfferToOrder());
        }

        [Fact]
        public void ASavedOfferTurnsIntoAnInvoiceOnItsHistoryPage()
        {
            // The expected strings, in order: the offer's history link, the texts of the detail
            // Neu menu, the history and list row counts after the invoice, the invoice row, its
            // two positions, and both history details, which share history 1.
            var In = (Inside)Domain.CreateInstanceAndUnwrap(typeof(Inside).Assembly.FullName, typeof(Inside).FullName);
            // the offer starts its history; the history's Neu offers the later steps; the invoice takes over the positions,
            // is listed and joins the offer's history
            Assert.Equal(new[] {
                "1 1 Angebot netto",
                "Kostenschätzung - netto,Auftragsbestätigung - netto,Lieferschein,Rechnung - netto,Bestellung - netto,Korrekturrechnung - netto",
                "history 2", "listed 2", "2 11 1 86.87", "2 A-100 10 2.5", "2 A-200 4 12", "1 1", "1 2" }, In.OfferToInvoiceFromHistory());
        }

        [Fact]
        public void AnIncomingInvoiceAgainstAnOwnOrderBooksTheStock()
        {
            var In = (Inside)Domain.CreateInstanceAndUnwrap(typeof(Inside).Assembly.FullName, typeof(Inside).FullName);
            // The order's lines give 20 × 1.5 + 5 × 6 = 60.00 net, 11.40 VAT and 71.40 gross.
            // Booking the ordered quantities raises article 1 from 10 to 30, and article 2, which
            // had no stock row, ends at 5.
            Assert.Equal(new[] {
                "B-1001", "71.40 € 60.00 € 11.40 €",
                "1 1 True 2 RE-77 71.4", "71.4 60 0.19", "1 30", "2 5" }, In.IncomingInvoice());
        }

        [Fact]
        public void AnIncomingInvoiceShowsItsSuppliersRating()
        {
            // Inside reduces the colour in the middle of the rating image to "Red", "none" or the
            // colour's own text.
            var In = (Inside)Domain.CreateInstanceAndUnwrap(typeof(Inside).Assembly.FullName, typeof(Inside).FullName);
            // the supplier's rating Gesperrt: the red sign on the Lieferant header
            Assert.Equal("Red", In.IncomingInvoiceSupplierRating());
        }

        [Fact]
        public void AnIncomingInvoiceKeepsTheAccountPickedInItsList()
        {
            // The last string is the stored invoice number together with the key of the account
            // that was picked.
            var In = (Inside)Domain.CreateInstanceAndUnwrap(typeof(Inside).Assembly.FullName, typeof(Inside).FullName);
            // "Re. zuordnen (Sachkonto)" lists the accounts of the settings' list and shows the template's; the one picked
            // is shown and stored
            Assert.Equal(new[] { "4200 Wareneingang,4900 Bueromaterial", "4200 Wareneingang", "4900 Bueromaterial", "RE-78 3" }, In.IncomingInvoiceAccount());
        }

        [Fact]
        public void AnIncomingInvoiceOffersTheSubjectsOfTheSettings()
        {
            // The first string is the texts of the search list that opened. The second is the
            // box's text after the pick, and the third is the stored row.
            var In = (Inside)Domain.CreateInstanceAndUnwrap(typeof(Inside).Assembly.FullName, typeof(Inside).FullName);
            // "Bu" typed in Rechnungsgegenstand: its drop-down offers the subject of the settings' list, the one picked is stored
            Assert.Equal(new[] { "Bueromaterial,Reparatur Heizung", "Bueromaterial", "RE-80 Bueromaterial" }, In.IncomingInvoiceSubject());
        }

        [Fact]
        public void AVatRateTakenWithReturnInItsDropDownListIsStored()
        {
            // If the Return key throws, the exception's type name is inserted between these two
            // strings, so the comparison then fails.
            var In = (Inside)Domain.CreateInstanceAndUnwrap(typeof(Inside).Assembly.FullName, typeof(Inside).FullName);
            // the mouse on 19 % in the MWSt drop-down of the row for new records, Return: no error, the rate shown and stored
            Assert.Equal(new[] { "19.00 %", "RE-81 0.19" }, In.IncomingInvoiceVatRateByReturn());
        }

        [Fact]
        public void TheIncomingInvoiceTemplateSavedTakesNoRunningNumber()
        {
            // The value read is LaufendeNummer of the template row.
            var In = (Inside)Domain.CreateInstanceAndUnwrap(typeof(Inside).Assembly.FullName, typeof(Inside).FullName);
            // Eingangsrechnung (Voreinstellungen) closed with OK: the template keeps "bei 0 wird Nr automatisch vergeben"
            Assert.Equal(new[] { "0" }, In.IncomingInvoiceTemplate());
        }

        [Fact]
        public void AnOfferSavedFromTheOpenDocumentListIsListed()
        {
            // After the layout check, the strings are the document rows before, the history rows
            // before, and the same two counts after the new offer is saved.
            var In = (Inside)Domain.CreateInstanceAndUnwrap(typeof(Inside).Assembly.FullName, typeof(Inside).FullName);
            // the list fills the upper area above its footer (the history list all of it); it holds one offer, its Historie page
            // its history; a new offer saved with the list's Neu comes into the list and its history onto the Historie page
            Assert.Equal(new[] { "fills Fill", "1", "1", "2", "2" }, In.ListAfterNewOffer());
        }

        [Fact]
        public void APositionKeepsTheVatRatePickedInItsDropDown()
        {
            // 3 × 50.00 = 150.00 net, 7 % of that is 10.50, and the gross is 160.50. The stored
            // row then repeats the name, quantity, price and rate.
            var In = (Inside)Domain.CreateInstanceAndUnwrap(typeof(Inside).Assembly.FullName, typeof(Inside).FullName);
            // 7 % picked for 3 x 50.00: shown, counted and saved
            Assert.Equal(new[] { "7.00 %", "Netto: 150.00   MwSt: 10.50   Brutto: 160.50", "160.5 150", "Buch 3 50 0.07" }, In.PickedVatRate());
        }

        [Fact]
        public void LettersInAQuantityAreAWrongInput()
        {
            // The message text appears twice because both "Heft" and "x" are rejected. "False
            // True" means EndEdit returned false and the cell stayed in edit mode.
            var In = (Inside)Domain.CreateInstanceAndUnwrap(typeof(Inside).Assembly.FullName, typeof(Inside).FullName);
            // "Heft" typed in Anzahl: the box for a wrong input, Retry keeps the edit; "x" then Cancel restores 3; 4 is saved
            Assert.Equal(new[] { "Ihre Eingabe ist für das Feld Anzahl nicht gültig!", "False True",
                "Ihre Eingabe ist für das Feld Anzahl nicht gültig!", "3", "Buch 4" }, In.LettersInQuantity());
        }

        [Fact]
        public void ANewDocumentFindsItsCustomerByName()
        {
            // The three strings are the "in Feld" text, the fast search's session name and the
            // PersonID before any customer is picked.
            var In = (Inside)Domain.CreateInstanceAndUnwrap(typeof(Inside).Assembly.FullName, typeof(Inside).FullName);
            // no customer yet: the picker hands its drop-down -1, no key whose row the drop-down would look to highlight
            Assert.Equal(new[] { "Firma (Nachname),PLZ", "PersonAll_FastSearch_NachnamePLZ", "-1" }, In.CustomerByName());
        }

        [Fact]
        public void AReopenedOfferShowsItsCustomer()
        {
            // The first string pairs the visibility of the Info control with the address text. No
            // "asked" appears, because no question box was shown.
            var In = (Inside)Domain.CreateInstanceAndUnwrap(typeof(Inside).Assembly.FullName, typeof(Inside).FullName);
            // the address mask's information line; Abbrechen on the unchanged offer closes it without asking
            Assert.Equal(new[] { "True Muster GmbH, Mustermann", "closed" }, In.ReopenedOffer());
        }

        public sealed class Inside : MarshalByRefObject
        {
            /// <summary>
            /// Install copies this plug-in folder, and Start loads IxvoTia.Wo5.Vorgang.dll from the
            /// copy.
            /// </summary>
            const string Folder = "027_IxvoTiaWo5Vorgang";
            const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;

            /// <summary>The plug-in and the shared searches where data set URIs look for their definitions (below the
            /// installation base).</summary>
            internal static string Install()
            {
                // Switching this thread to the invariant culture makes the windows format numbers
                // with a dot, which the expected texts such as 73.00 and 19.00 % rely on. It is
                // set here because Install runs before any window opens.
                System.Threading.Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.InvariantCulture;
                // Both folders are copied from the install directory into the installation base
                // path that OfficeKitHelpers reports.
                foreach (string folder in new[] { Folder, "KIT_Shared" })
                {
                    string into = Path.Combine(IxvoTia.OfficeKit.Helpers.OfficeKitHelpers.GetInstallationBasePath(), "Plugins", folder);
                    Directory.CreateDirectory(into);
                    // Copying with overwrite lets a second run into the same base path replace
                    // files left by an earlier one instead of throwing.
                    foreach (string f in Directory.GetFiles(Path.Combine(Part005.Wo5Database.InstallDir, "Plugins", folder)))
                        File.Copy(f, Path.Combine(into, Path.GetFileName(f)), true);
                }
                // The return value is the copied plug-in folder, which callers pass on to Start.
                return Path.Combine(IxvoTia.OfficeKit.Helpers.OfficeKitHelpers.GetInstallationBasePath(), "Plugins", Folder);
            }

            /// <summary>Logs on and creates the data-base and settings managers as the host does.</summary>
            internal static Loader Start(Part005.Wo5Database db, string to, params string[] More)
            {
                // The logon comes before the managers are created.
                Part005.LogOn.As("Part027", db.Connection);

                // the managers as the host creates them, through the local loader (with the tasks of the windows' business logic)
                IDataBaseManager dbm;
                // The call has to be given dbm and sm as out parameters, but nothing here reads
                // them afterwards.
                ISettingsManager sm;
                // Modules load in this order: the document plug-in from the copied folder, the
                // global tasks from the install directory, then any More paths, such as the import
                // plug-in or the print manager.
                return Part006.OwnDomainHost.Start(db, new[] { Path.Combine(to, "IxvoTia.Wo5.Vorgang.dll"),
                    Path.Combine(Part005.Wo5Database.InstallDir, "Plugins", "KIT.GlobalTasks.dll") }.Concat(More), out dbm, out sm);
            }

            /// <summary>
            /// Lookups go from the runtime type up through its base types, so that private fields
            /// declared on a base class are also found. A name found on no type throws
            /// MissingFieldException.
            /// </summary>
            internal static object Field(object o, string Name)
            {
                for (Type t = o.GetType(); t != null; t = t.BaseType)
                {
                    FieldInfo f = t.GetField(Name, Any);
                    if (f != null) return f.GetValue(o);
                }
                throw new MissingFieldException(Name);
            }

            /// <summary>
            /// Each row is joined with single spaces using invariant formatting. DBNull converts to
            /// an empty string, so a null column shows up as a doubled space, as in the text line
            /// of OfferToOrder.
            /// </summary>
            static string[] Rows(IDbAccessHelpers h, string Sql)
            {
                var t = new DataTable();
                h.FillTable(t, Sql);
                return t.Rows.Cast<DataRow>().Select(r => string.Join(" ", r.ItemArray.Select(x => Convert.ToString(x, System.Globalization.CultureInfo.InvariantCulture)))).ToArray();
            }

            public string[] IncomingInvoice()
            {
                string to = Install();
                var db = new Part005.Wo5Database();
                using (IDbAccessHelpers h = db.Open())
                {
                    // two articles, the first with 10 in stock; the supplier and our order (Bestellung netto) of 20 and 5
                    h.InsertData("TArtikel", new[] { "ArtikelTyp_FixedChoiceID", "Nummer", "Bezeichnung" }, new object[] { 1, "A-100", "Schraube M6" }, true);
                    h.InsertData("TArtikel", new[] { "ArtikelTyp_FixedChoiceID", "Nummer", "Bezeichnung" }, new object[] { 1, "A-200", "Winkel 40mm" }, true);
                    // Only article 1 gets a stock row, with 10 free. Article 2's row has to be
                    // created by the booking itself.
                    h.InsertData("TArtikelBestand", new[] { "ArtikelID", "BestandFrei" }, new object[] { 1, 10d }, true);
                    h.InsertData("TPerson", new[] { "PersonTyp_FixedChoiceID", "NachName", "Geloescht" }, new object[] { 1, "Kunde", false }, true);
                    // This supplier is the second person inserted, and the window's Lieferant is
                    // later set to PersonID 2.
                    h.InsertData("TPerson", new[] { "PersonTyp_FixedChoiceID", "NachName", "Firma", "Geloescht" }, new object[] { 3, "Huber", "Huber Eisenwaren KG", false }, true);
                    // The order gets type 19 and belongs to the supplier. Its 71.4 is the gross of
                    // the two positions below.
                    h.InsertData("TVorgang", new[] { "VorgangTyp_FixedChoiceID", "PersonID_Fremd", "VorgangNummer", "Datum", "BetragGesamt", "BetragZahlung", "Geloescht" },
                                 new object[] { 19, 2, "B-1001", DateTime.Today, 71.4m, 71.4m, false }, true);
                    // The order's first line is 20 × 1.5 = 30.00 net.
                    h.InsertData("TVorgangDetail", new[] { "VorgangID", "PositionIntern", "Position", "Sichtbar", "ArtikelID", "Nummer", "Bezeichnung", "Anzahl", "Preis", "MWSt" },
                                 new object[] { 1, "1", "1", true, 1, "A-100", "Schraube M6", 20d, 1.5m, 0.19d }, true);
                    // The order's second line is 5 × 6 = 30.00 net, which brings the order to
                    // 60.00.
                    h.InsertData("TVorgangDetail", new[] { "VorgangID", "PositionIntern", "Position", "Sichtbar", "ArtikelID", "Nummer", "Bezeichnung", "Anzahl", "Preis", "MWSt" },
                                 new object[] { 1, "2", "2", true, 2, "A-200", "Winkel 40mm", 5d, 6m, 0.19d }, true);
                    // The sum row stores net 60 and gross 71.4 at 19 %; the window shows these
                    // values once the order is taken over.
                    h.InsertData("TVorgangSummen", new[] { "VorgangID", "MWSt", "Netto", "Brutto" }, new object[] { 1, 0.19d, 60m, 71.4m }, true);
                }
                Loader loader = Start(db, to);

                var result = new List<string>();
                // the menu entry "Eingangsrechnung (neu)": the user picks the supplier, the order ("auf Bestellung beziehen..."
                // and the order in the search list), ticks "book stock automatically", types the invoice number and closes with OK
                var window = (IModalDialogUIHandling)loader.CreatePluginInstance("KIT.VorgangEingang.NeuVonTemplate+Standard");
                // step counts the ticks that finished their work. waited limits how long step 2
                // waits for the takeover.
                int step = 0, waited = 0;
                Form f = null, search = null;
                var user = new Timer { Interval = 300 };
                user.Tick += (s, e) =>
                {
                    // Each case either returns early, which retries on the next tick without
                    // advancing, or breaks to the step++ below. The sequence therefore runs in
                    // order: supplier and button, search pick, reading and filling, OK.
                    switch (step)
                    {
                        case 0:
                            f = Application.OpenForms.Cast<Form>().FirstOrDefault(x => x.GetType().Name == "VorgangEingang");
                            if (f == null || !f.Visible) return;
                            // PersonID 2 is the supplier seeded above; the order search depends on
                            // a supplier being set.
                            object supplier = Field(f, "Lieferant");
                            supplier.GetType().GetProperty("PersonID").SetValue(supplier, 2);
                            ((Button)Field(f, "AufVorgangBeziehen")).PerformClick();
                            break;
                        case 1:
                            search = Application.OpenForms.Cast<Form>().FirstOrDefault(x => x.GetType().Name == "Suche");
                            var list = search == null ? null : (DataGridView)Field(search, "SearchDataGridView");
                            if (list == null || list.Rows.Count == 0) return;
                            // The first visible cell of the first row is used, because
                            // DataGridView refuses to make an invisible cell current.
                            list.CurrentCell = list.Rows[0].Cells.Cast<DataGridViewCell>().First(c => c.Visible);
                            object ok = Field(search, "CmdOk");
                            // The search's OK is a command object reached by reflection, so its
                            // PerformExecute is invoked the same way.
                            ok.GetType().GetMethod("PerformExecute").Invoke(ok, null);
                            break;
                        case 2:
                            // the order is taken over once the search's result is handled, later than the search closes
                            if (((Control)Field(f, "EigeneBestellung_VorgangNummer")).Text == "" && ++waited < 100) return;
                            result.Add(((Control)Field(f, "EigeneBestellung_VorgangNummer")).Text);
                            // The three labels hold the total before discount, the net and the
                            // VAT, for example 71.40 = 60.00 + 11.40.
                            result.Add(string.Join(" ", new[] { "GesamtbetragVorRabatt", "Netto", "enthalteneMWSt" }.Select(n => ((Control)Field(f, n)).Text)));
                            var extras = (CheckedListBox)Field(f, "Zusaetze");
                            // Ticking the first extra is the "book stock automatically" choice,
                            // and the stock rows read at the end depend on it.
                            extras.SetItemChecked(0, true);
                            ((Control)Field(f, "RechnungsNummer")).Text = "RE-77";
                            break;
                        default:
                            // The timer is stopped before OK so that no further tick runs while
                            // the window closes. OkButtonOK is read from Wo5MainWindow, the type
                            // the field is declared on.
                            user.Stop();
                            ((Button)typeof(IxvoTia.OfficeKit.GUIBase.BaseForms.Wo5MainWindow).GetField("OkButtonOK", Any).GetValue(f)).PerformClick();
                            break;
                    }
                    step++;
                };
                user.Start();
                Part006.OwnDomainHost.Bounded("KIT.VorgangEingang.NeuVonTemplate+Standard", () => window.OpenModal(), 5);
                using (IDbAccessHelpers h = db.Open())
                {
                    // Filtering on type 1 leaves out the template row of type 2 and keeps only the
                    // saved invoice.
                    result.AddRange(Rows(h, "SELECT VorgangID, VorgangEingangTyp_FixedChoiceID, BestandGebucht, PersonID_Fremd, RechnungsNummer, BetragGesamtVorRabatt FROM TVorgangEingang WHERE VorgangEingangTyp_FixedChoiceID = 1"));
                    result.AddRange(Rows(h, "SELECT Brutto_Betrag, Netto_Betrag, MWSt FROM TVorgangEingangDetail"));
                    // The stock rows come back in ArtikelID order, so article 1 with 30 comes
                    // before article 2 with 5.
                    result.AddRange(Rows(h, "SELECT ArtikelID, BestandFrei FROM TArtikelBestand ORDER BY ArtikelID"));
                }
                return result.ToArray();
            }

            /// <summary>"Eingangsrechnung (neu)" with a supplier rated Gesperrt picked: the colour in the middle of the Lieferant header's rating button, "none" when nothing shows.</summary>
            public string IncomingInvoiceSupplierRating()
            {
                string to = Install();
                var db = new Part005.Wo5Database();
                object supplierId;
                using (IDbAccessHelpers h = db.Open())
                {
                    supplierId = h.InsertData("TPerson", new[] { "PersonTyp_FixedChoiceID", "NachName", "Geloescht" }, new object[] { 3, "Huber", false }, true);
                    // The rating choice 3 is the one the fact calls Gesperrt.
                    h.InsertData("TPersonFremdZusaetze", new[] { "PersonID", "PersonBewertung_FixedChoiceID" }, new object[] { supplierId, 3 }, true);
                }
                Loader loader = Start(db, to);
                string shown = null;
                int ticks = 0;
                var window = (IModalDialogUIHandling)loader.CreatePluginInstance("KIT.VorgangEingang.NeuVonTemplate+Standard");
                var user = new Timer { Interval = 300 };
                user.Tick += (s, e) =>
                {
                    Form f = Application.OpenForms.Cast<Form>().FirstOrDefault(x => x.GetType().Name == "VorgangEingang");
                    if (f == null || !f.Visible) return;
                    object supplier = Field(f, "Lieferant");
                    // Only the first tick sets the supplier and runs its lookup, the way a pick in
                    // the search would. Later ticks only poll the header's image.
                    if (ticks++ == 0)
                    {
                        // the user picks the supplier in the search
                        supplier.GetType().GetProperty("PersonID").SetValue(supplier, Convert.ToInt32(supplierId));
                        // The lookup command loads the person's data for the key just set, so the
                        // header gets the supplier and its rating.
                        object lookup = Field(supplier, "_SearchComponent");
                        lookup = lookup.GetType().GetProperty("LookupDataForPrimaryKeyCommand").GetValue(lookup);
                        lookup.GetType().GetMethod("PerformExecute").Invoke(lookup, null);
                    }
                    // The rating is the image of the first ButtonSpec on the Lieferant header.
                    var image = (System.Drawing.Bitmap)((IxvoTia.OfficeKit.Krypton.Toolkit.ButtonSpec)((System.Collections.IList)Field(f, "HGrpLieferant").GetType().GetProperty("ButtonSpecs").GetValue(Field(f, "HGrpLieferant")))[0]).Image;
                    // The wait lasts at most 30 ticks, about 9 seconds, for an image to appear
                    // before reading the colour anyway.
                    if (image == null && ticks < 30) return;
                    user.Stop();
                    // Only the middle pixel is sampled. With no image, Color.Empty is used, and
                    // its alpha of 0 yields "none".
                    System.Drawing.Color centre = image == null ? System.Drawing.Color.Empty : image.GetPixel(image.Width / 2, image.Height / 2);
                    // For example, a pixel of (230, 20, 20) counts as "Red", while a fully
                    // transparent pixel counts as "none" whatever its channels. Any other colour
                    // is returned as its ToString text.
                    shown = centre.A == 0 ? "none" : centre.R > 200 && centre.G < 50 && centre.B < 50 ? "Red" : centre.ToString();
                    ((Control)Field(f, "RechnungsNummer")).Text = "RE-79";
                    ((Button)typeof(IxvoTia.OfficeKit.GUIBase.BaseForms.Wo5MainWindow).GetField("OkButtonOK", Any).GetValue(f)).PerformClick();
                };
                user.Start();
                Part006.OwnDomainHost.Bounded("KIT.VorgangEingang.NeuVonTemplate+Standard", () => window.OpenModal(), 5);
                // shown stays null if the window never became visible.
                return shown;
            }

            public string[] IncomingInvoiceAccount()
            {
                string to = Install();
                var db = new Part005.Wo5Database();
                using (IDbAccessHelpers h = db.Open())
                {
                    h.InsertData("TPerson", new[] { "PersonTyp_FixedChoiceID", "NachName", "Geloescht" }, new object[] { 3, "Huber", false }, true);
                    // the accounts as the settings' list "Eingangsrechnung Konto" adds them (row 1, without name, is none); the
                    // template's account the first
                    object first = h.InsertData("TVorgangEingangKonto_FixedChoice", new[] { "Bezeichnung", "Geloescht" }, new object[] { "4200 Wareneingang", false }, true);
                    h.InsertData("TVorgangEingangKonto_FixedChoice", new[] { "Bezeichnung", "Geloescht" }, new object[] { "4900 Bueromaterial", false }, true);
                    // The template row (type 2) is set to the first inserted account, which is the
                    // account the new invoice shows first.
                    h.UpdateData("TVorgangEingang", "WHERE VorgangEingangTyp_FixedChoiceID = 2", new[] { "VorgangEingangKonto_FixedChoiceID" }, new object[] { first });
                }
                Loader loader = Start(db, to);
                var result = new List<string>();
                var window = (IModalDialogUIHandling)loader.CreatePluginInstance("KIT.VorgangEingang.NeuVonTemplate+Standard");
                var user = new Timer { Interval = 300 };
                user.Tick += (s, e) =>
                {
                    Form f = Application.OpenForms.Cast<Form>().FirstOrDefault(x => x.GetType().Name == "VorgangEingang");
                    if (f == null || !f.Visible) return;
                    // A single tick does all the work, so the timer stops at once.
                    user.Stop();
                    var account = (ComboBox)Field(f, "Konto");
                    // GetItemText gives each item's display text, and the texts are joined with
                    // commas in list order.
                    result.Add(string.Join(",", account.Items.Cast<object>().Select(account.GetItemText)));
                    result.Add(account.Text);
                    // the user picks the other entry of the list (the box's own index, as a click in its list sets it)
                    account.SelectedIndex = 1;
                    result.Add(account.Text);
                    // The invoice is then saved, which closes the window and ends the modal call
                    // in RunAndRead.
                    SaveForFirstSupplier(f, "RE-78");
                };
                // The account column stores the picked key. The expected 3 follows when the list's
                // nameless first row has key 1 and the two inserted accounts follow it.
                return RunAndRead(window, user, db, result, "VorgangEingangKonto_FixedChoiceID");
            }

            public string[] IncomingInvoiceSubject()
            {
                string to = Install();
                var db = new Part005.Wo5Database();
                using (IDbAccessHelpers h = db.Open())
                {
                    h.InsertData("TPerson", new[] { "PersonTyp_FixedChoiceID", "NachName", "Geloescht" }, new object[] { 3, "Huber", false }, true);
                    // These two lookup entries are what the subject search can offer.
                    foreach (string subject in new[] { "Bueromaterial", "Reparatur Heizung" })
                        h.InsertData("TVorgangEingangGegenstand_LookUp", new[] { "Bezeichnung" }, new object[] { subject }, true);
                }
                Loader loader = Start(db, to);
                var result = new List<string>();
                var window = (IModalDialogUIHandling)loader.CreatePluginInstance("KIT.VorgangEingang.NeuVonTemplate+Standard");
                int ticks = 0;
                Form f = null;
                var user = new Timer { Interval = 300 };
                user.Tick += (s, e) =>
                {
                    // The form is cached once it is visible, so later ticks keep using it.
                    f = f ?? Application.OpenForms.Cast<Form>().FirstOrDefault(x => x.GetType().Name == "VorgangEingang" && x.Visible);
                    if (f == null) return;
                    var box = (TextBox)Field(f, "Rechnungsgegenstand");
                    // The first tick only types and then returns. Later ticks handle the search or
                    // finish.
                    if (ticks++ == 0)
                    {
                        // "B" typed, then "u": the box asks for its search at the key
                        box.Focus();
                        box.Text = "Bu";
                        // Setting Text raises no key event, so OnKeyPress is invoked through
                        // reflection with the last key typed; that is what starts the search.
                        box.GetType().GetMethod("OnKeyPress", Any).Invoke(box, new object[] { new KeyPressEventArgs('u') });
                        return;
                    }
                    Form search = Application.OpenForms.Cast<Form>().FirstOrDefault(x => x.GetType().Name == "Suche" && x.Visible);
                    var list = search == null ? null : (DataGridView)Field(search, "SearchDataGridView");
                    if (list != null && list.Rows.Count > 0)
                    {
                        // Every visible string cell of every row is collected into one
                        // comma-joined line.
                        result.Add(string.Join(",", list.Rows.Cast<DataGridViewRow>().SelectMany(r => r.Cells.Cast<DataGridViewCell>().Where(c => c.Visible && c.Value is string).Select(c => (string)c.Value))));
                        // the row the typed text found, taken with OK
                        object ok = Field(search, "CmdOk");
                        // OK takes the row the typed text found. The tick then returns, so the box
                        // is read on a later tick.
                        ok.GetType().GetMethod("PerformExecute").Invoke(ok, null);
                        return;
                    }
                    // The timer keeps waiting while the search is open, or while the box still
                    // reads "Bu", for up to 30 ticks. It finishes once the search has closed and
                    // the text has changed.
                    if (search != null || box.Text == "Bu" && ticks < 30) return;
                    user.Stop();
                    result.Add(box.Text);
                    SaveForFirstSupplier(f, "RE-80");
                };
                return RunAndRead(window, user, db, result, "Rechnungsgegenstand");
            }

            public string[] IncomingInvoiceVatRateByReturn()
            {
                string to = Install();
                var db = new Part005.Wo5Database();
                using (IDbAccessHelpers h = db.Open())
                    h.InsertData("TPerson", new[] { "PersonTyp_FixedChoiceID", "NachName", "Geloescht" }, new object[] { 3, "Huber", false }, true);
                Loader loader = Start(db, to);
                var result = new List<string>();
                var window = (IModalDialogUIHandling)loader.CreatePluginInstance("KIT.VorgangEingang.NeuVonTemplate+Standard");
                int ticks = 0;
                Form f = null;
                var user = new Timer { Interval = 300 };
                user.Tick += (s, e) =>
                {
                    f = f ?? Application.OpenForms.Cast<Form>().FirstOrDefault(x => x.GetType().Name == "VorgangEingang" && x.Visible);
                    if (f == null) return;
                    var grid = (DataGridView)Field(f, "DGVMWStDetails");
                    // The MWSt column is found by its data property, so a change in column order
                    // does not affect the test.
                    int mwst = grid.Columns.Cast<DataGridViewColumn>().First(c => c.DataPropertyName == "_vwprc_MWSt").Index;
                    if (ticks++ == 0)
                    {
                        // the MWSt cell of the row for new records clicked: its drop-down opens
                        grid.Focus();
                        // The cell chosen is in the row for new records, NewRowIndex, which is not
                        // yet a data row.
                        grid.CurrentCell = grid[mwst, grid.NewRowIndex];
                        // Editing with select-all opens the cell's drop-down, the search form that
                        // the next ticks look for.
                        grid.BeginEdit(true);
                        return;
                    }
                    Form search = Application.OpenForms.Cast<Form>().FirstOrDefault(x => x.GetType().Name == "Suche" && x.Visible);
                    var list = search == null ? null : (DataGridView)Field(search, "SearchDataGridView");
                    if (list != null && list.Rows.Count > 0)
                    {
                        // the mouse rests on 19 %: the list keeps the focus and stands on it; Return, as the message loop hands it on
                        list.Focus();
                        // The current cell is set to the first cell of the row whose cells contain
                        // "19%".
                        list.CurrentCell = list.Rows.Cast<DataGridViewRow>().First(r => r.Cells.Cast<DataGridViewCell>().Any(x => "19%".Equals(x.Value))).Cells[0];
                        // This is a Windows key-down message (0x100) carrying Keys.Return,
                        // addressed to the list's handle.
                        var m = Message.Create(list.Handle, 0x100, (IntPtr)Keys.Return, IntPtr.Zero);
                        try
                        {
                            // The message first goes through PreProcessControlMessage, as the
                            // message loop does. Only when that does not handle it is the
                            // protected WndProc invoked, through reflection.
                            if (list.PreProcessControlMessage(ref m) != PreProcessControlState.MessageProcessed)
                                typeof(Control).GetMethod("WndProc", Any).Invoke(list, new object[] { m });
                        }
                        catch (Exception x)
                        {
                            // An exception is recorded by its type name, after unwrapping the
                            // reflection wrapper, so it shows up in the compared array instead of
                            // ending the tick.
                            result.Add((x.InnerException ?? x).GetType().Name);
                        }
                        return;
                    }
                    // The timer waits while the search is open or the cell is still being edited,
                    // for up to 30 ticks.
                    if ((search != null || grid.IsCurrentCellInEditMode) && ticks < 30) return;
                    user.Stop();
                    // The value read is the formatted rate of the first data row, expected as
                    // "19.00 %".
                    result.Add(Convert.ToString(grid[mwst, 0].FormattedValue));
                    SaveForFirstSupplier(f, "RE-81");
                };
                // The column is a correlated subquery that reads the rate of that invoice's detail
                // row, expected as 0.19.
                return RunAndRead(window, user, db, result, "(SELECT MWSt FROM TVorgangEingangDetail d WHERE d.VorgangEingangID = TVorgangEingang.VorgangEingangID)");
            }

            /// <summary>The incoming invoice of the supplier with key 1 and the number given, saved with OK.</summary>
            static void SaveForFirstSupplier(Form f, string Number)
            {
                object supplier = Field(f, "Lieferant");
                // Key 1 is the only person each caller in this class seeds, which is the supplier.
                supplier.GetType().GetProperty("PersonID").SetValue(supplier, 1);
                ((Control)Field(f, "RechnungsNummer")).Text = Number;
                ((Button)typeof(IxvoTia.OfficeKit.GUIBase.BaseForms.Wo5MainWindow).GetField("OkButtonOK", Any).GetValue(f)).PerformClick();
            }

            /// <summary>Eingangsrechnung (neu) driven by the user's timer; then the stored invoice's number and the column given.</summary>
            static string[] RunAndRead(IModalDialogUIHandling Window, Timer User, Part005.Wo5Database Db, List<string> Result, string Column)
            {
                // The timer has to start before the modal call, because OpenModal blocks and the
                // ticks run inside its message loop.
                User.Start();
                Part006.OwnDomainHost.Bounded("KIT.VorgangEingang.NeuVonTemplate+Standard", () => Window.OpenModal(), 5);
                using (IDbAccessHelpers h = Db.Open())
                    Result.AddRange(Rows(h, "SELECT RechnungsNummer, " + Column + " FROM TVorgangEingang WHERE VorgangEingangTyp_FixedChoiceID = 1"));
                return Result.ToArray();
            }

            public string[] IncomingInvoiceTemplate()
            {
                var db = new Part005.Wo5Database();
                // No data is seeded here; the window works on the template row the database
                // already holds.
                Loader loader = Start(db, Install());
                var window = (IModalDialogUIHandling)loader.CreatePluginInstance("KIT.VorgangEingang.Grundeinstellung+Standard");
                var user = new Timer { Interval = 300 };
                user.Tick += (s, e) =>
                {
                    // A single tick presses OK as soon as the window is visible.
                    Form f = Application.OpenForms.Cast<Form>().FirstOrDefault(x => x.GetType().Name == "VorgangEingang");
                    if (f == null || !f.Visible) return;
                    user.Stop();
                    ((Button)typeof(IxvoTia.OfficeKit.GUIBase.BaseForms.Wo5MainWindow).GetField("OkButtonOK", Any).GetValue(f)).PerformClick();
                };
                user.Start();
                // This call passes no third argument, unlike the other calls to Bounded in this
                // class.
                Part006.OwnDomainHost.Bounded("KIT.VorgangEingang.Grundeinstellung+Standard", () => window.OpenModal());
                using (IDbAccessHelpers h = db.Open())
                    return Rows(h, "SELECT LaufendeNummer FROM TVorgangEingang WHERE VorgangEingangTyp_FixedChoiceID = 2");
            }

            /// <summary>A new invoice (the list's Neu): what its address search offers to search in ("in Feld") and the search
            /// a name typed there runs (the trigger's fast search definition, set before each search).</summary>
            public string[] CustomerByName()
            {
                string to = Install();
                var db = new Part005.Wo5Database();
                using (IDbAccessHelpers h = db.Open())
                    h.InsertData("TPerson", new[] { "PersonTyp_FixedChoiceID", "NachName", "Geloescht" }, new object[] { 1, "Kunde", false }, true);
                Loader loader = Start(db, to);
                var result = new List<string>();
                using (var cb = new CallbackMessages<TypedTableTypedKey<TVorgang, int>>(this, (s, k) => { }))
                {
                    var window = (IModalDialogUIHandling)loader.CreatePluginInstance("KIT.VorgangDiskret.NeuVonTemplate+RechnungNetto", cb);
                    var user = new Timer { Interval = 500 };
                    user.Tick += (s, e) =>
                    {
                        Form f = Application.OpenForms.Cast<Form>().FirstOrDefault(x => x.GetType().Name == "VorgangDiskret");
                        if (f == null || !f.Visible) return;
                        user.Stop();
                        object person = Field(f, "Person");
                        // This is the text of the address search's "in Feld" control.
                        result.Add(((Control)Field(person, "SucheInFeld")).Text);
                        // GetFastSearchDefinition is not public, so it is invoked through
                        // reflection. A null result is recorded as "none".
                        var fast = person.GetType().GetMethod("GetFastSearchDefinition", Any).Invoke(person, null);
                        result.Add(fast == null ? "none" : (string)fast.GetType().GetProperty("GlobalSearchSessionName").GetValue(fast));
                        // The PersonID is read before any customer is set, and is expected to be
                        // -1.
                        result.Add(person.GetType().GetProperty("PersonID").GetValue(person).ToString());
                        // Setting the customer before OK lets the invoice be saved, which closes
                        // the window.
                        person.GetType().GetProperty("PersonID").SetValue(person, 1);
                        ((Button)typeof(IxvoTia.OfficeKit.GUIBase.BaseForms.Wo5MainWindow).GetField("OkButtonOK", Any).GetValue(f)).PerformClick();
                    };
                    user.Start();
                    Part006.OwnDomainHost.Bounded("KIT.VorgangDiskret.NeuVonTemplate+RechnungNetto", () => window.OpenModal(), 5);
                }
                return result.ToArray();
            }

            public string[] ListAfterNewOffer()
            {
                string to = Install();
                var db = new Part005.Wo5Database();
                int kunde;
                using (IDbAccessHelpers h = db.Open())
                {
                    kunde = Convert.ToInt32(h.InsertData("TPerson", new[] { "PersonTyp_FixedChoiceID", "NachName", "Geloescht" }, new object[] { 1, "Kunde", false }, true));
                    // The seeded document is the offer that the list and its history show at
                    // first.
                    h.InsertData("TVorgang", new[] { "VorgangTyp_FixedChoiceID", "PersonID_Fremd", "Datum", "Geloescht" }, new object[] { 3, kunde, DateTime.Today, false }, true);
                    // The history row uses PersonID -1 and points at customer 1 through
                    // PersonID_Fremd.
                    h.InsertData("TVorgangHistorie", new[] { "PersonID", "PersonID_Fremd", "Bezeichnung", "Datum", "TouchDate", "Geloescht" }, new object[] { -1, 1, "Angebot netto", DateTime.Today, DateTime.Now, false }, true);
                    // History 1 is linked to document 1, the first keys of the fresh database.
                    h.InsertData("TVorgangHistorieDetail", new[] { "VorgangHistorieID", "VorgangID" }, new object[] { 1, 1 }, true);
                }
                Loader loader = Start(db, to);
                var result = new List<string>();
                var list = (IModalDialogUIHandling)loader.CreatePluginInstance("KIT.VorgangVerwaltung.Allgemein+Alle Vorgänge");
                var steps = new Timer { Interval = 500 };
                steps.Tick += (s, e) =>
                {
                    Form f = Application.OpenForms.Cast<Form>().FirstOrDefault(x => x.GetType().Name == "VorgangVerwaltung");
                    if (f == null || !f.Visible) return;
                    var grid = (DataGridView)f.GetType().GetField("DGVMainVorgaenge", Any).GetValue(f);
                    var history = (DataGridView)f.GetType().GetField("DGVMainHistory", Any).GetValue(f);
                    object nav = Field(f, "OkNavigatorContent");
                    Action<string> page = n => nav.GetType().GetProperty("SelectedPage").SetValue(nav, ((System.Collections.IEnumerable)nav.GetType().GetProperty("Pages").GetValue(nav)).Cast<Control>().First(p => p.Name == n));
                    // Checking result.Count == 0 records the layout and the first count only once,
                    // because this tick repeats until the history grid has rows.
                    if (result.Count == 0 && grid.Rows.Count > 0)
                    {
                        Control fuss = (Control)Field(f, "PanelFuss");
                        // The text is "fills" when the grid sits at its parent's origin, spans its
                        // full width and reaches the footer's top. Otherwise the grid's actual
                        // bounds are written. The history grid's Dock follows, expected as Fill.
                        result.Add((grid.Location.IsEmpty && grid.Width == grid.Parent.Width && grid.Bottom >= fuss.Top ? "fills " : grid.Bounds + " ")
                            + history.Dock);
                        result.Add(grid.Rows.Count.ToString());
                        // Switching to the Historie page makes the history grid load its rows.
                        page("Historie");
                    }
                    // The tick returns here until the history grid has at least one row.
                    if (history.Rows.Count < 1) return;
                    steps.Stop();
                    result.Add(history.Rows.Count.ToString());
                    // The list goes back to the document page, so the new offer's row can be
                    // counted there.
                    page("Alle Vorgänge");
                    // Neu's "Angebot" (netto): the user picks the customer and closes the offer with OK
                    var user = new Timer { Interval = 500 };
                    user.Tick += (c, a) =>
                    {
                        Form d = Application.OpenForms.Cast<Form>().FirstOrDefault(x => x.GetType().Name == "VorgangDiskret");
                        if (d == null || !d.Visible) return;
                        user.Stop();
                        object person = Field(d, "Person");
                        person.GetType().GetProperty("PersonID").SetValue(person, 1);
                        ((Button)typeof(IxvoTia.OfficeKit.GUIBase.BaseForms.Wo5MainWindow).GetField("OkButtonOK", Any).GetValue(d)).PerformClick();
                    };
                    user.Start();
                    // CreateCMI_MainNew fills the Neu menu the way its drop-down does, so the
                    // Angebot entry exists before it is looked up.
                    f.GetType().GetMethod("CreateCMI_MainNew", Any).Invoke(f, new object[] { "Alle Vorgänge", true });
                    object menu = Field(f, "OkButtonNewSplit");
                    object items = menu.GetType().GetProperty("KitContextMenuItems").GetValue(menu);
                    // Entries without a Text property are skipped, so separators and similar items
                    // do not throw.
                    object angebot = ((System.Collections.IEnumerable)items.GetType().GetProperty("Items").GetValue(items)).Cast<object>()
                        .First(i => i.GetType().GetProperty("Text") != null && (string)i.GetType().GetProperty("Text").GetValue(i) == "Angebot");
                    angebot.GetType().GetMethod("PerformClick").Invoke(angebot, null);
                    // the list's refresh comes in the background
                    for (int wait = 0; wait < 100 && grid.Rows.Count < 2; wait++) { Application.DoEvents(); System.Threading.Thread.Sleep(100); }
                    result.Add(grid.Rows.Count.ToString());
                    page("Historie");
                    result.Add(history.Rows.Count.ToString());
                    f.Close();
                };
                steps.Start();
                Part006.OwnDomainHost.Bounded("KIT.VorgangVerwaltung.Allgemein+Alle Vorgänge (its new offer)", () => list.OpenModal(), 5);
                return result.ToArray();
            }

            /// <summary>A new invoice: the user enters a position, goes into its MWSt cell, whose drop-down opens, picks 7 % there,
            /// then OK.</summary>
            public string[] PickedVatRate()
            {
                var result = new List<string>();
                var db = NewInvoice((f, grid) =>
                    {
                        // The position is added through the grid's BindingSource and its fields
                        // are filled by data column. EndEdit then commits the row before its cell
                        // is edited.
                        var position = (DataRowView)((BindingSource)grid.DataSource).AddNew();
                        position["_vew_Bezeichnung"] = "Buch";
                        position["_vew_Anzahl"] = 3d;
                        position["_vewcy2_Preis"] = 50m;
                        ((BindingSource)grid.DataSource).EndEdit();
                        // The rate column is found by its data property, just as in the incoming
                        // invoice's grid.
                        int mwst = grid.Columns.Cast<DataGridViewColumn>().First(c => c.DataPropertyName == "_vewprc_MWSt").Index;
                        grid.CurrentCell = grid[mwst, 0];
                        // the cell's drop-down opens; the user picks 7 % in its list, then leaves the cell and clicks OK
                        var pick = new Timer { Interval = 300 };
                        pick.Tick += (c, a) =>
                        {
                            Form search = Application.OpenForms.Cast<Form>().FirstOrDefault(x => x.GetType().Name == "Suche" && x.Visible);
                            var list = search == null ? null : (DataGridView)Field(search, "SearchDataGridView");
                            // The rate row is the first row with a cell reading "7%". While the
                            // search has not shown it, rate stays null and nothing is picked.
                            DataGridViewRow rate = list == null ? null : list.Rows.Cast<DataGridViewRow>().FirstOrDefault(r => r.Cells.Cast<DataGridViewCell>().Any(x => "7%".Equals(x.Value)));
                            if (rate != null)
                            {
                                list.CurrentCell = rate.Cells.Cast<DataGridViewCell>().First(x => x.Visible);
                                object ok = Field(search, "CmdOk");
                                ok.GetType().GetMethod("PerformExecute").Invoke(ok, null);
                            }
                            // The tick keeps waiting while the search is open, or while the
                            // editing control is still empty.
                            if (search != null || grid.IsCurrentCellInEditMode && string.IsNullOrEmpty(grid.EditingControl.Text)) return;
                            pick.Stop();
                            // Both EndEdit calls commit the picked rate to the data row before the
                            // totals label is read.
                            grid.EndEdit();
                            ((BindingSource)grid.DataSource).EndEdit();
                            result.Add(Convert.ToString(grid[mwst, 0].FormattedValue));
                            // The label shows 3 × 50 = 150.00 net, 10.50 VAT at 7 % and 160.50
                            // gross.
                            result.Add(((Label)Field(f, "SummenLbl")).Text);
                            ((Button)typeof(IxvoTia.OfficeKit.GUIBase.BaseForms.Wo5MainWindow).GetField("OkButtonOK", Any).GetValue(f)).PerformClick();
                        };
                        // The timer is started before BeginEdit, so it is already running if
                        // opening the drop-down blocks.
                        pick.Start();
                        grid.BeginEdit(true);
                    });
                using (IDbAccessHelpers h = db.Open())
                {
                    // The stored totals read back as 160.5 gross and 150 net.
                    result.AddRange(Rows(h, "SELECT BetragGesamt, NettoErloes FROM TVorgang"));
                    result.AddRange(Rows(h, "SELECT Bezeichnung, Anzahl, Preis, MWSt FROM TVorgangDetail"));
                }
                return result.ToArray();
            }

            public string[] LettersInQuantity()
            {
                var result = new List<string>();
                var db = NewInvoice((f, grid) =>
                    {
                        // the user answers the boxes: Retry, then Cancel
                    var answers = new Queue<DialogResult>(new[] { DialogResult.Retry, DialogResult.Cancel });
                    var answer = new Timer { Interval = 300 };
                    answer.Tick += (s, e) =>
                    {
                        // The box is found by its form type name, and its text is read from the
                        // msgbox_text field.
                        Form box = Application.OpenForms.Cast<Form>().FirstOrDefault(x => x.GetType().Name == "MessageBoxForm");
                        if (box == null) return;
                        result.Add((string)Field(box, "msgbox_text"));
                        box.DialogResult = answers.Count > 0 ? answers.Dequeue() : DialogResult.Retry;
                    };
                        var position = (DataRowView)((BindingSource)grid.DataSource).AddNew();
                        position["_vew_Bezeichnung"] = "Buch";
                        position["_vew_Anzahl"] = 3d;
                        ((BindingSource)grid.DataSource).EndEdit();
                        // The current cell is set to the quantity column of the position just
                        // added.
                        grid.CurrentCell = grid[grid.Columns.Cast<DataGridViewColumn>().First(c => c.DataPropertyName == "_vew_Anzahl").Index, 0];
                        // The answering timer has to run before the edits, because a rejected
                        // EndEdit shows its box modally and only the timer can answer it.
                        answer.Start();
                        // "Heft" is rejected and answered with Retry, so EndEdit returns false and
                        // the cell stays in edit. "x" is rejected again and answered with Cancel,
                        // which puts 3 back. "4" is accepted without a box.
                        foreach (string typed in new[] { "Heft", "x", "4" })
                        {
                            grid.BeginEdit(true);
                            grid.EditingControl.Text = typed;
                            bool ended = grid.EndEdit();
                            if (typed == "Heft") result.Add(ended + " " + grid.IsCurrentCellInEditMode);
                            if (typed == "x") result.Add(Convert.ToString(grid.CurrentCell.FormattedValue));
                        }
                        answer.Stop();
                        ((BindingSource)grid.DataSource).EndEdit();
                        ((Button)typeof(IxvoTia.OfficeKit.GUIBase.BaseForms.Wo5MainWindow).GetField("OkButtonOK", Any).GetValue(f)).PerformClick();
                    });
                using (IDbAccessHelpers h = db.Open())
                    result.AddRange(Rows(h, "SELECT Bezeichnung, Anzahl FROM TVorgangDetail"));
                return result.ToArray();
            }

            /// <summary>A new invoice (Rechnung netto) for the data base's customer: once its window shows, the user picks the
            /// customer and takes the given steps in the window and its positions grid. Returns the data base it is stored in.</summary>
            Part005.Wo5Database NewInvoice(Action<Form, DataGridView> Steps)
            {
                string to = Install();
                var db = new Part005.Wo5Database();
                using (IDbAccessHelpers h = db.Open())
                    h.InsertData("TPerson", new[] { "PersonTyp_FixedChoiceID", "NachName", "Geloescht" }, new object[] { 1, "Kunde", false }, true);
                Loader loader = Start(db, to);
                using (var cb = new CallbackMessages<TypedTableTypedKey<TVorgang, int>>(this, (s, k) => { }))
                {
                    var window = (IModalDialogUIHandling)loader.CreatePluginInstance("KIT.VorgangDiskret.NeuVonTemplate+RechnungNetto", cb);
                    var user = new Timer { Interval = 500 };
                    user.Tick += (s, e) =>
                    {
                        Form f = Application.OpenForms.Cast<Form>().FirstOrDefault(x => x.GetType().Name == "VorgangDiskret");
                        if (f == null || !f.Visible) return;
                        // The timer stops before Steps, because Steps can open modal loops in
                        // which this timer would otherwise tick again.
                        user.Stop();
                        object person = Field(f, "Person");
                        person.GetType().GetProperty("PersonID").SetValue(person, 1);
                        // DGVArtikel is the positions grid that Steps works on.
                        Steps(f, (DataGridView)Field(f, "DGVArtikel"));
                    };
                    user.Start();
                    Part006.OwnDomainHost.Bounded("KIT.VorgangDiskret.NeuVonTemplate+RechnungNetto", () => window.OpenModal(), 5);
                }
                // The database is returned after the modal call has ended, so the caller can read
                // what was saved.
                return db;
            }

            /// <summary>A new offer with two positions is saved (Angebot netto's Neu); in the document list's Historie page the
            /// user selects its history, opens the detail Neu (CmdNewDetail) and picks "Rechnung - netto"; the follow-up
            /// window is closed with OK and the list shows the invoice.</summary>
            public string[] OfferToInvoiceFromHistory()
            {
                string to = Install();
                var db = new Part005.Wo5Database();
                using (IDbAccessHelpers h = db.Open())
                    h.InsertData("TPerson", new[] { "PersonTyp_FixedChoiceID", "NachName", "Geloescht" }, new object[] { 1, "Kunde", false }, true);
                Loader loader = Start(db, to);
                Part005.LogOn.AsAdministrator("Part027", db.Connection);
                var result = new List<string>();
                using (var cb = new CallbackMessages<TypedTableTypedKey<TVorgang, int>>(this, (s, k) => { }))
                {
                    var offer = (IModalDialogUIHandling)loader.CreatePluginInstance("KIT.VorgangDiskret.NeuVonTemplate+AngebotNetto", cb);
                    var user = new Timer { Interval = 500 };
                    user.Tick += (s, e) =>
                    {
                        Form d = Application.OpenForms.Cast<Form>().FirstOrDefault(x => x.GetType().Name == "VorgangDiskret");
                        if (d == null || !d.Visible) return;
                        user.Stop();
                        object person = Field(d, "Person");
                        person.GetType().GetProperty("PersonID").SetValue(person, 1);
                        // The positions are added straight to the child table of DetailRelation,
                        // each parented to the document's single main row, instead of being typed
                        // into the grid.
                        var positions = (DataTable)Field(d, "DetailRelation").GetType().GetProperty("ChildTable").GetValue(Field(d, "DetailRelation"));
                        var main = ((DataTable)Field(d, "MainTable")).Rows[0];
                        foreach (object[] p in new[] { new object[] { "A-100", 10d, 2.5m }, new object[] { "A-200", 4d, 12m } })
                        {
                            DataRow r = positions.NewRow();
                            r["_vw_Typ_FixedChoiceID"] = 1; r["_vw_Gruppe_FixedChoiceID"] = 1; r["Sichtbar"] = true;
                            // The two positions give 10 × 2.5 + 4 × 12 = 73 net, which is 86.87
                            // gross at 19 %.
                            r["_vew_Artikel Nr"] = p[0]; r["_vew_Anzahl"] = p[1]; r["_vewcy2_Preis"] = p[2]; r["_vewprc_MWSt"] = 0.19d;
                            r.SetParentRow(main);
                            positions.Rows.Add(r);
                        }
                        ((Button)typeof(IxvoTia.OfficeKit.GUIBase.BaseForms.Wo5MainWindow).GetField("OkButtonOK", Any).GetValue(d)).PerformClick();
                    };
                    user.Start();
                    Part006.OwnDomainHost.Bounded("KIT.VorgangDiskret.NeuVonTemplate+AngebotNetto", () => offer.OpenModal(), 5);
                }
                // Saving the offer starts a history, expected as history 1 linked to document 1
                // and named "Angebot netto".
                using (IDbAccessHelpers h = db.Open())
                    result.AddRange(Rows(h, "SELECT TVorgangHistorie.VorgangHistorieID, VorgangID, Bezeichnung FROM TVorgangHistorie INNER JOIN TVorgangHistorieDetail ON TVorgangHistorie.VorgangHistorieID = TVorgangHistorieDetail.VorgangHistorieID"));

                var list = (IModalDialogUIHandling)loader.CreatePluginInstance("KIT.VorgangVerwaltung.Allgemein+Alle Vorgänge");
                var steps = new Timer { Interval = 500 };
                int step = 0;
                steps.Tick += (s, e) =>
                {
                    Form f = Application.OpenForms.Cast<Form>().FirstOrDefault(x => x.GetType().Name == "VorgangVerwaltung");
                    if (f == null || !f.Visible) return;
                    // The first tick only selects the Historie page and returns, so the detail
                    // grid can load before it is read.
                    if (step == 0)
                    {
                        object nav = Field(f, "OkNavigatorContent");
                        nav.GetType().GetProperty("SelectedPage").SetValue(nav, ((System.Collections.IEnumerable)nav.GetType().GetProperty("Pages").GetValue(nav)).Cast<Control>().First(p => p.Name == "Historie"));
                        step++;
                        return;
                    }
                    var details = (DataGridView)Field(f, "DGVDetailVorgaenge");
                    // step also counts the waiting ticks, up to 40 at 500 ms each, about 20
                    // seconds.
                    if (details.Rows.Count < 1 && ++step < 40) return;
                    steps.Stop();
                    ((Button)Field(f, "BtnNewDetail")).PerformClick();
                    object menu = Field(f, "ContextMenuDetail");
                    // The menu's groups are flattened into their items, and only
                    // KryptonContextMenuItem entries are kept, so headings and separators drop
                    // out.
                    var entries = ((System.Collections.IEnumerable)menu.GetType().GetProperty("Items").GetValue(menu)).Cast<object>()
                        .SelectMany(g => ((System.Collections.IEnumerable)g.GetType().GetProperty("Items").GetValue(g)).Cast<object>())
                        .Where(i => i.GetType().Name == "KryptonContextMenuItem").ToList();
                    result.Add(string.Join(",", entries.Select(i => (string)i.GetType().GetProperty("Text").GetValue(i))));
                    // The OK timer is started before the entry is clicked, because the follow-up
                    // window opens modally and blocks this tick.
                    var ok = new Timer { Interval = 1000 };
                    ok.Tick += (c, a) =>
                    {
                        Form d = Application.OpenForms.Cast<Form>().FirstOrDefault(x => x.GetType().Name == "VorgangDiskret");
                        if (d == null || !d.Visible) return;
                        ok.Stop();
                        ((Button)typeof(IxvoTia.OfficeKit.GUIBase.BaseForms.Wo5MainWindow).GetField("OkButtonOK", Any).GetValue(d)).PerformClick();
                    };
                    // If the entry is missing, no invoice is created. The counts then stay at 1
                    // and the comparison fails.
                    object invoice = entries.FirstOrDefault(i => (string)i.GetType().GetProperty("Text").GetValue(i) == "Rechnung - netto");
                    if (invoice != null)
                    {
                        ok.Start();
                        invoice.GetType().GetMethod("PerformClick").Invoke(invoice, null);
                    }
                    // the history page shows the invoice at once
                    result.Add("history " + details.Rows.Count);
                    // the saved invoice comes into the open list with its refresh in the background; the list closes after it
                    var documents = (DataGridView)Field(f, "DGVMainVorgaenge");
                    // Messages are pumped for up to 10 seconds until the list shows the invoice
                    // beside the offer.
                    for (int wait = 0; wait < 100 && documents.Rows.Count < 2; wait++) { Application.DoEvents(); System.Threading.Thread.Sleep(100); }
                    result.Add("listed " + documents.Rows.Count);
                    f.Close();
                };
                steps.Start();
                Part006.OwnDomainHost.Bounded("KIT.VorgangVerwaltung.Allgemein+Alle Vorgänge (the invoice of its history)", () => list.OpenModal(), 5);
                using (IDbAccessHelpers h = db.Open())
                {
                    // Type 11 picks out the invoice, which is expected as VorgangID 2 with 86.87.
                    result.AddRange(Rows(h, "SELECT VorgangID, VorgangTyp_FixedChoiceID, PersonID_Fremd, BetragGesamt FROM TVorgang WHERE VorgangTyp_FixedChoiceID = 11"));
                    result.AddRange(Rows(h, "SELECT VorgangID, Nummer, Anzahl, Preis FROM TVorgangDetail WHERE VorgangID = 2 ORDER BY Nummer"));
                    // Both history details are expected to point at history 1: the offer first,
                    // then the invoice.
                    result.AddRange(Rows(h, "SELECT VorgangHistorieID, VorgangID FROM TVorgangHistorieDetail ORDER BY VorgangID"));
                }
                return result.ToArray();
            }

            /// <summary>An offer of two articles and a Freitext line; its order (Auftragsbestätigung netto) as the history's
            /// "Zu Historie hinzufügen" calls it (the offer's positions), closed with OK.</summary>
            public string[] OfferToOrder()
            {
                string to = Install();
                var db = new Part005.Wo5Database();
                int kunde;
                using (IDbAccessHelpers h = db.Open())
                {
                    kunde = Convert.ToInt32(h.InsertData("TPerson", new[] { "PersonTyp_FixedChoiceID", "NachName", "Geloescht" }, new object[] { 1, "Kunde", false }, true));
                    h.InsertData("TVorgang", new[] { "VorgangTyp_FixedChoiceID", "PersonID_Fremd", "Datum", "Geloescht" }, new object[] { 3, kunde, DateTime.Today, false }, true);
                    // The third line is a text line of type 4. Its null group, number, quantity,
                    // price and rate are written as DBNull through the ?? operators.
                    foreach (object[] p in new[] { new object[] { "1", 1, 1, "A-100", "Schraube M6", 10d, 2.5m, 0.19d }, new object[] { "2", 1, 1, "A-200", "Winkel 40mm", 4d, 12m, 0.19d },
                        new object[] { "3", 4, null, null, "Lieferzeit 2 Wochen", null, null, null } })
                        h.InsertData("TVorgangDetail", new[] { "VorgangID", "PositionIntern", "Sichtbar", "VorgangDetailTyp_FixedChoiceID", "BerechnungsGruppe_FixedChoiceID", "Nummer", "Bezeichnung", "Anzahl", "Preis", "MWSt" },
                            new object[] { 1, p[0], true, p[1], p[2] ?? DBNull.Value, p[3] ?? DBNull.Value, p[4], p[5] ?? DBNull.Value, p[6] ?? DBNull.Value, p[7] ?? DBNull.Value }, true);
                }
                Loader loader = Start(db, to);
                using (var cb = new CallbackMessages<TypedTableTypedKey<TVorgang, int>>(this, (s, k) => { }))
                {
                    // The window gets the callback, the customer's key and the offer's key 1 as
                    // the documents it refers to.
                    var window = (IModalDialogUIHandling)loader.CreatePluginInstance("KIT.VorgangDiskret.NeuVonTemplate+AuftragsbestätigungNetto",
                        cb, new TableKey(kunde), new[] { new TypedTableTypedKey<TVorgang, int>(1) }, null, false, false, true);
                    // One tick, one second after the start, presses OK on the open window.
                    var ok = new Timer { Interval = 1000 };
                    ok.Tick += (s, e) =>
                    {
                        ok.Stop();
                        Form f = Application.OpenForms.Cast<Form>().First(x => x.GetType().Name == "VorgangDiskret");
                        ((Button)typeof(IxvoTia.OfficeKit.GUIBase.BaseForms.Wo5MainWindow).GetField("OkButtonOK", Any).GetValue(f)).PerformClick();
                    };
                    ok.Start();
                    Part006.OwnDomainHost.Bounded("KIT.VorgangDiskret.NeuVonTemplate+AuftragsbestätigungNetto (follow-up of the offer)", () => window.OpenModal(), 5);
                }
                using (IDbAccessHelpers h = db.Open())
                    return Rows(h, "SELECT VorgangID, BetragGesamt FROM TVorgang WHERE VorgangTyp_FixedChoiceID = 7").Concat(Rows(h,
                        "SELECT PositionIntern, VorgangDetailTyp_FixedChoiceID, BerechnungsGruppe_FixedChoiceID, Nummer, Bezeichnung, Anzahl FROM TVorgangDetail WHERE VorgangID = 2 ORDER BY PositionIntern")).ToArray();
            }

            /// <summary>A stored offer opened as the list's Bearbeiten opens it (its key); the user looks at the address and
            /// leaves with Abbrechen.</summary>
            public string[] ReopenedOffer()
            {
                string to = Install();
                var db = new Part005.Wo5Database();
                int offer;
                using (IDbAccessHelpers h = db.Open())
                {
                    // The customer is given company, name and address, so the address mask has an
                    // information line to show.
                    object customer = h.InsertData("TPerson", new[] { "PersonTyp_FixedChoiceID", "VorName", "NachName", "Firma", "Strasse", "PLZ", "Ort", "Geloescht" },
                        new object[] { 1, "Hans", "Mustermann", "Muster GmbH", "Hauptweg 5", "10115", "Berlin", false }, true);
                    offer = Convert.ToInt32(h.InsertData("TVorgang", new[] { "VorgangTyp_FixedChoiceID", "PersonID_Fremd", "Datum", "BetragGesamt", "BetragZahlung", "NettoErloes", "Geloescht" },
                        new object[] { 3, customer, DateTime.Today, 0m, 0m, 0m, false }, true));
                }
                Loader loader = Start(db, to);
                var result = new List<string>();
                // The offer is opened by its key, as the list's Bearbeiten does.
                var window = (IModalDialogUIHandling)loader.CreatePluginInstance("KIT.VorgangDiskret.Bearbeiten+AngebotNetto", new TypedTableTypedKey<TVorgang, int>(offer));
                var user = new Timer { Interval = 500 };
                user.Tick += (s, e) =>
                {
                    Form f = Application.OpenForms.Cast<Form>().FirstOrDefault(x => x.GetType().Name == "VorgangDiskret");
                    if (f == null || !f.Visible) return;
                    user.Stop();
                    object person = Field(f, "Person");
                    // The string records whether the Info control is visible, followed by the
                    // InfoAnschrift text, expected as "Muster GmbH, Mustermann".
                    result.Add(((Control)Field(person, "Info")).Visible + " " + person.GetType().GetProperty("InfoAnschrift").GetValue(person));
                    // a question box would be answered, so that the window closes
                    var box = new Timer { Interval = 500 };
                    box.Tick += (c, a) =>
                    {
                        // The question box is recognised by its title, and answering Yes lets the
                        // window close.
                        Form question = Application.OpenForms.Cast<Form>().FirstOrDefault(x => x.Text == "Geänderte Daten");
                        if (question == null) return;
                        box.Stop();
                        result.Add("asked");
                        question.DialogResult = DialogResult.Yes;
                    };
                    box.Start();
                    // "closed" is appended when the window actually closes, after "asked" if a
                    // question was shown.
                    f.FormClosed += (c, a) => result.Add("closed");
                    ((Button)typeof(IxvoTia.OfficeKit.GUIBase.BaseForms.Wo5MainWindow).GetField("OkButtonCancel", Any).GetValue(f)).PerformClick();
                    // The box timer is stopped once Cancel's click returns, so it cannot answer
                    // anything later.
                    box.Stop();
                };
                user.Start();
                Part006.OwnDomainHost.Bounded("KIT.VorgangDiskret.Bearbeiten+AngebotNetto", () => window.OpenModal(), 5);
                return result.ToArray();
            }

            public string[] OfferToInvoice()
            {
                string to = Install();
                var db = new Part005.Wo5Database();
                int kunde;
                using (IDbAccessHelpers h = db.Open())
                {
                    kunde = Convert.ToInt32(h.InsertData("TPerson", new[] { "PersonTyp_FixedChoiceID", "NachName", "Geloescht" }, new object[] { 1, "Kunde", false }, true));
                    // the offer (Angebot netto) with two articles
                    h.InsertData("TVorgang", new[] { "VorgangTyp_FixedChoiceID", "PersonID_Fremd", "Datum", "Geloescht" }, new object[] { 3, kunde, DateTime.Today, false }, true);
                    h.InsertData("TVorgangDetail", new[] { "VorgangID", "PositionIntern", "Position", "Sichtbar", "ArtikelID", "VorgangDetailTyp_FixedChoiceID", "BerechnungsGruppe_FixedChoiceID", "Nummer", "Bezeichnung", "Anzahl", "Preis", "MWSt", "Abzug" },
                                 new object[] { 1, "1", "1", true, 1, 1, 1, "A-100", "Schraube M6", 10d, 2.5m, 0.19d, 0d }, true);
                    h.InsertData("TVorgangDetail", new[] { "VorgangID", "PositionIntern", "Position", "Sichtbar", "ArtikelID", "VorgangDetailTyp_FixedChoiceID", "BerechnungsGruppe_FixedChoiceID", "Nummer", "Bezeichnung", "Anzahl", "Preis", "MWSt", "Abzug" },
                                 new object[] { 1, "2", "2", true, 2, 1, 1, "A-200", "Winkel 40mm", 4d, 12m, 0.19d, 0d }, true);
                }
                Loader loader = Start(db, to);

                var result = new List<string>();
                int invoice = 0;
                // The callback stores the key the window reports in invoice.
                using (var cb = new CallbackMessages<TypedTableTypedKey<TVorgang, int>>(this, (s, k) => { invoice = k.TypedKey; }))
                {
                    // as the document list calls a follow-up document of the selected offer
                    var window = (IModalDialogUIHandling)loader.CreatePluginInstance("KIT.VorgangDiskret.NeuVonTemplate+RechnungNetto",
                        cb, new TableKey(kunde), new[] { new TypedTableTypedKey<TVorgang, int>(1) }, null, false, false, true);
                    var ok = new Timer { Interval = 1000 };
                    ok.Tick += (s, e) =>
                    {
                        ok.Stop();
                        Form f = Application.OpenForms.Cast<Form>().First(x => x.GetType().Name == "VorgangDiskret");
                        // The totals label is read before OK, while the window still shows the
                        // positions it took over.
                        result.Add(((Label)f.GetType().GetField("SummenLbl", Any).GetValue(f)).Text);
                        ((Button)typeof(IxvoTia.OfficeKit.GUIBase.BaseForms.Wo5MainWindow).GetField("OkButtonOK", Any).GetValue(f)).PerformClick();
                    };
                    ok.Start();
                    Part006.OwnDomainHost.Bounded("KIT.VorgangDiskret.NeuVonTemplate+RechnungNetto (follow-up of the offer)", () => window.OpenModal(), 5);
                }
                using (IDbAccessHelpers h = db.Open())
                {
                    var t = new DataTable();
                    // an invoice is an open item ("fertig", 4) with the address it was written to and its payment term
                    h.FillTable(t, "SELECT TVorgang.VorgangID, VorgangTyp_FixedChoiceID, PersonID_Fremd, BetragGesamt, NettoErloes, VorgangStatus_FixedChoiceID, NachName, Frist "
                        + "FROM TVorgang LEFT JOIN TVorgangZahlungsZiel ON TVorgang.VorgangID = TVorgangZahlungsZiel.VorgangID WHERE TVorgang.VorgangID <> 1");
                    foreach (DataRow r in t.Rows)
                        result.Add(string.Join(" ", r.ItemArray.Select(x => Convert.ToString(x, System.Globalization.CultureInfo.InvariantCulture))));
                    t = new DataTable();
                    // Only positions of documents other than the offer are read, in Position
                    // order.
                    h.FillTable(t, "SELECT VorgangID, Position, Nummer, Anzahl, Preis, MWSt FROM TVorgangDetail WHERE VorgangID <> 1 ORDER BY Position");
                    foreach (DataRow r in t.Rows)
                        result.Add(string.Join(" ", r.ItemArray.Select(x => Convert.ToString(x, System.Globalization.CultureInfo.InvariantCulture))));
                }
                return result.ToArray();
            }
        }
    }
}
