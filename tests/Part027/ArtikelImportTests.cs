/*
 * Checks the article import of a new offer, run inside a separate application domain. Each fact
 * creates the Inside proxy in that domain. Its Import writes the CSV text and a mapping file into
 * the database folder, starts the loader with the import plug-in and opens the offer window
 * modally. Meanwhile a WinForms timer plays the user: it clicks the import button, hands every
 * other open form to the importer, reads the totals label, sets the customer and presses OK. The
 * returned array holds the totals line followed by the saved positions, read back from the
 * database.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using IxvoTia.OfficeKit.Data;
using IxvoTia.OfficeKit.DataBase.DataTableTyping;
using IxvoTia.OfficeKit.Plugin.Communication;
using IxvoTia.OfficeKit.Plugin.HandlingInterfaces;
using IxvoTia.OfficeKit.RemoteLoader;
using Xunit;

namespace IxvoTia.Tests.Part027
{
    /// <summary>
    /// A new offer's "Artikel importieren...": the CSV file picked in the reader's file dialog, the mapping loaded in 015's import
    /// dialog, Importieren; the lines land in the positions (ArtikelGridHelper.PasteCopiedRows) and are saved with the offer on OK.
    /// </summary>
    public sealed class ArtikelImportTests : IDisposable
    {
        /// <summary>
        /// Under xUnit each fact runs on a new instance of this class, so each fact gets a domain
        /// of its own. Dispose unloads it, which drops the assemblies and static state the plug-ins
        /// left behind.
        /// </summary>
        readonly AppDomain Domain = AppDomain.CreateDomain("Part027", null, new AppDomainSetup { ApplicationBase = AppDomain.CurrentDomain.BaseDirectory });

        public void Dispose()
        {
            AppDomain.Unload(Domain);
        }

        [Fact]
        public void ArticleLinesOfACsvFileAreImportedIntoAnOffer()
        {
            var In = (Inside)Domain.CreateInstanceAndUnwrap(typeof(Inside).Assembly.FullName, typeof(Inside).FullName);
            // 10 × 2.5 = 25 and 4 × 12 = 48 give 73.00 net, 19 % of 73 is 13.87, and 73 + 13.87 =
            // 86.87 gross. Each position row lists VorgangID, detail type, number, name, quantity,
            // price and rate. The mapping pairs every CSV column with the field of the same name.
            Assert.Equal(new[] { "Netto: 73.00   MwSt: 13.87   Brutto: 86.87", "1 1 A-100 Schraube M6 10 2.5 0.19", "1 1 A-200 Winkel 40mm 4 12 0.19" },
                In.Import("Artikel Nr;Bezeichnung;Anzahl;Preis;MWSt\r\nA-100;Schraube M6;10;2.5;0.19\r\nA-200;Winkel 40mm;4;12;0.19\r\n",
                    "\"Artikel Nr\" -> \"Artikel Nr\"\r\n\"Bezeichnung\" -> \"Bezeichnung\"\r\n\"Anzahl\" -> \"Anzahl\"\r\n\"Preis\" -> \"Preis\"\r\n\"MWSt\" -> \"MWSt\"\r\n"));
        }

        [Fact]
        public void ALineWithOnlyAPriceIsImportedAsAnArticleWithItsPrice()
        {
            // a price marks an article line: a free text line carries no price, so its amount was lost
            var In = (Inside)Domain.CreateInstanceAndUnwrap(typeof(Inside).Assembly.FullName, typeof(Inside).FullName);
            // With no number column the Nummer field comes back empty, which leaves the double
            // space in the row. With no MWSt column the rate stays 0, so net and gross are both
            // 150.00.
            Assert.Equal(new[] { "Netto: 150.00   MwSt: 0.00   Brutto: 150.00", "1 1  Montage pauschal 1 150 0" },
                In.Import("Bezeichnung;Preis\r\nMontage pauschal;150\r\n", "\"Bezeichnung\" -> \"Bezeichnung\"\r\n\"Preis\" -> \"Preis\"\r\n"));
        }

        public sealed class Inside : MarshalByRefObject
        {
            const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;

            /// <summary>
            /// The walk climbs from the runtime type through its base types because GetField with
            /// NonPublic does not return private fields declared on a base class. The first match
            /// wins, and a name found on no type throws MissingFieldException.
            /// </summary>
            static object Field(object o, string Name)
            {
                for (Type t = o.GetType(); t != null; t = t.BaseType)
                {
                    FieldInfo f = t.GetField(Name, Any);
                    if (f != null) return f.GetValue(o);
                }
                throw new MissingFieldException(Name);
            }

            public string[] Import(string Csv, string Mapping)
            {
                string to = FollowUpTests.Inside.Install();
                var db = new Part005.Wo5Database();
                // This is the one customer the offer is pointed at later, when PersonID is set to
                // 1 before OK.
                using (IDbAccessHelpers h = db.Open())
                    h.InsertData("TPerson", new[] { "PersonTyp_FixedChoiceID", "NachName", "Geloescht" }, new object[] { 1, "Kunde", false }, true);
                // The 015 import plug-in is passed as an extra module, on top of the document
                // plug-in and global tasks that Start always loads.
                Loader loader = FollowUpTests.Inside.Start(db, to, Path.Combine(Part005.Wo5Database.InstallDir, "Plugins", "015_IxvoTia", "IxvoTia.Wo5.Datenpflege.dll"));
                // The importer receives the paths in the order they are enqueued: the CSV file
                // first, then the mapping file. The mapping text gets a fixed header line and two
                // blank lines in front of its column pairs.
                var files = new Queue<string>();
                foreach (var file in new[] {
                    new { Name = "positionen.csv", Text = Csv },
                    new { Name = "positionen.mapping", Text = "WINOFFICE PRO 5.2 - IMPORTMAPPING VORGANG DETAIL\r\n\r\n\r\n" + Mapping } })
                {
                    files.Enqueue(Path.Combine(db.Dir, file.Name));
                    // files.Last() is the path just enqueued, so each text lands in its own file.
                    File.WriteAllText(files.Last(), file.Text);
                }
                var result = new List<string>();
                // The flag makes sure the import button is clicked on only one tick; every later
                // tick only answers dialogs.
                bool started = false;
                var importer = new Part011.ImportUser(files, true);
                using (var cb = new CallbackMessages<TypedTableTypedKey<TVorgang, int>>(this, (s, k) => { }))
                {
                    var window = (IModalDialogUIHandling)loader.CreatePluginInstance("KIT.VorgangDiskret.NeuVonTemplate+AngebotNetto", cb);
                    Form d = null;
                    // A WinForms timer ticks on the UI thread, so its ticks run inside the modal
                    // loop that OpenModal starts. That is why it can act while OpenModal blocks.
                    var user = new Timer { Interval = 300 };
                    user.Tick += (s, e) =>
                    {
                        // The form is cached once it is found and visible, so the following ticks
                        // keep working on the same window.
                        d = d ?? Application.OpenForms.Cast<Form>().FirstOrDefault(x => x.GetType().Name == "VorgangDiskret" && x.Visible);
                        if (d == null) return;
                        if (!started)
                        {
                            // the user clicks the header's button; the dialogs it opens are answered by the next ticks
                            started = true;
                            Button import = Part011.StartTests.Inside.All(d).OfType<Button>().First(b => b.Text == "Artikel importieren...");
                            // BeginInvoke queues the click so this tick returns first. The click
                            // then runs the import dialogs, while later ticks answer them. Once
                            // PerformClick returns the import is finished, so the timer is stopped
                            // before the totals are read and OK is pressed.
                            d.BeginInvoke((Action)(() =>
                            {
                                import.PerformClick();
                                user.Stop();
                                result.Add(((Control)Field(d, "SummenLbl")).Text);
                                object person = Field(d, "Person");
                                person.GetType().GetProperty("PersonID").SetValue(person, 1);
                                ((Button)Field(d, "OkButtonOK")).PerformClick();
                            }));
                            return;
                        }
                        // Any open form other than the offer window is treated as an import
                        // dialog. ToList takes a snapshot because answering a dialog can close
                        // forms while the loop runs.
                        foreach (Form g in Application.OpenForms.Cast<Form>().Where(g => g != d).ToList())
                            importer.Answer(g);
                    };
                    user.Start();
                    Part006.OwnDomainHost.Bounded("KIT.VorgangDiskret.NeuVonTemplate+AngebotNetto (its article import)", () => window.OpenModal(), 5);
                }
                // Values are converted with the invariant culture so that decimals print with a
                // dot, for example 2.5 rather than 2,5.
                using (IDbAccessHelpers h = db.Open())
                    result.AddRange(h.DbQueryTable("SELECT VorgangID, VorgangDetailTyp_FixedChoiceID, Nummer, Bezeichnung, Anzahl, Preis, MWSt FROM TVorgangDetail ORDER BY Nummer")
                        .Rows.Cast<DataRow>().Select(r => string.Join(" ", r.ItemArray.Select(v => Convert.ToString(v, System.Globalization.CultureInfo.InvariantCulture)))));
                return result.ToArray();
            }
        }
    }
}
