/*
 * Checks the settings and document plug-ins inside an AppDomain of their own, which is created
 * with each test-class instance and unloaded in Dispose. Each test gets an Inside proxy in that
 * domain through In. Inside's methods first call Start, which copies the plug-in folders, seeds a
 * fresh database, logs on and starts the loader. They then open a window with Modal, whose timer
 * drives the window's handlers by reflection (F reads fields, Do calls methods) once it shows.
 * Results come back as string arrays built by Rows, or as a bool.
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

namespace IxvoTia.Tests.Part017
{
    /// <summary>
    /// 017's windows as the program opens them, behind the licence gate in a domain of its own (plug-ins through the loader,
    /// managers as the host creates them, a fresh DB): the salutation list as the address window's look-up opens it
    /// (service KIT.Settings.Person_Anrede with the calling record's key and a callback); the invoice range of the own
    /// company changed in the number-range page (KIT.Settings.Vorgang_Vorgangsnummern), then new documents through 027's
    /// editor (KIT.VorgangDiskret.NeuVonTemplate+...): each takes the next number of its type's range, netto and brutto share one.
    /// </summary>
    public sealed class BehindTheGateTests : IDisposable
    {
        /// <summary>
        /// xUnit creates a new instance of the class for every test, so each test runs in a new
        /// domain; the current base directory lets the test assembly resolve inside it.
        /// </summary>
        readonly AppDomain Domain = AppDomain.CreateDomain("Part017", null, new AppDomainSetup { ApplicationBase = AppDomain.CurrentDomain.BaseDirectory });

        public void Dispose()
        {
            // Unloading also drops the domain's loaded plug-ins and Inside's static Settings.
            AppDomain.Unload(Domain);
        }

        /// <summary>
        /// Every read creates a new Inside in the domain and returns a proxy to it, so the calls
        /// run on the domain's side.
        /// </summary>
        Inside In { get { return (Inside)Domain.CreateInstanceAndUnwrap(typeof(Inside).Assembly.FullName, typeof(Inside).FullName); } }

        [Fact]
        public void TheSalutationServiceStoresANewEntryAndSendsItsKey()
        {
            // Rows joins each row's columns with a space: row 1 has an empty Bezeichnung and gives
            // "1 ", row 2 is the new entry, and the callback reported key 2.
            Assert.Equal(new[] { "1 ", "2 Frau Prof.", "key 2" }, In.NewSalutationThroughTheService());
        }

        [Fact]
        public void ANewDocumentTakesTheChangedRange()
        {
            // The preview shows the edited invoice range as "RE-4711". The two gross documents
            // (type 13) get 4712 and 4713 from the type-11 range, which ends at 4713. The offer's
            // type-3 range goes from 0 to 1, and its "00" format gives An_01.
            Assert.Equal(new[] { "RE-4711", "13 RE-4712", "13 RE-4713", "3 An_01", "3 1", "11 4713" }, In.ChangeRangeThenNewDocuments());
        }

        [Fact]
        public void AShownCategoryIsNoLongerRefreshing()
        {
            Assert.False(In.RefreshingAfterTheLoad());
        }

        public sealed class Inside : MarshalByRefObject
        {
            /// <summary>
            /// Static is included so F and Do also find static members.
            /// </summary>
            const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;
            /// <summary>
            /// Set by Start from the host's managers; ChangeRangeThenNewDocuments writes a global
            /// setting through it.
            /// </summary>
            static ISettingsManager Settings;

            static object F(object o, string Name)
            {
                // GetField does not return private fields that base classes declare, so each type
                // up the chain is searched with DeclaredOnly.
                for (Type t = o.GetType(); t != null; t = t.BaseType)
                {
                    FieldInfo f = t.GetField(Name, Any | BindingFlags.DeclaredOnly);
                    if (f != null)
                        return f.GetValue(o);
                }
                // Reached only when no type in the chain declares the name.
                throw new MissingFieldException(Name);
            }

            /// <summary>Opens the window modally; the steps run once it shows.</summary>
            static void Modal(object Window, string TypeName, Action<Form> Steps)
            {
                // This is a WinForms timer, so its Tick runs on the UI thread and only once
                // OpenModal's modal loop pumps messages.
                var t = new Timer { Interval = 1500 };
                // Stopping at the first tick makes the steps run once. First throws if no open
                // form has the given type name.
                t.Tick += (s, e) => { t.Stop(); Steps(Application.OpenForms.Cast<Form>().First(x => x.GetType().Name == TypeName)); };
                t.Start();
                // The plug-in instance must implement IModalDialogUIHandling, or the cast throws.
                Part006.OwnDomainHost.Bounded(TypeName, () => ((IModalDialogUIHandling)Window).OpenModal());
            }

            static object Do(object o, string Name, params object[] Args)
            {
                // The TargetInvocationException is unwrapped so the test sees the handler's own
                // exception.
                try { return o.GetType().GetMethod(Name, Any).Invoke(o, Args); }
                catch (TargetInvocationException x) { throw x.InnerException; }
            }

            /// <summary>
            /// Each row becomes one string. Values are converted with the invariant culture and
            /// DBNull becomes empty, so (2, "Frau Prof.") gives "2 Frau Prof." and (1, DBNull)
            /// gives "1 ".
            /// </summary>
            static string[] Rows(Part005.Wo5Database Db, params string[] Queries)
            {
                var result = new List<string>();
                using (IDbAccessHelpers h = Db.Open())
                    foreach (string q in Queries)
                    {
                        var t = new DataTable();
                        h.FillTable(t, q);
                        foreach (DataRow r in t.Rows)
                            result.Add(string.Join(" ", r.ItemArray.Select(x => Convert.ToString(x, System.Globalization.CultureInfo.InvariantCulture))));
                    }
                return result.ToArray();
            }

            public string[] NewSalutationThroughTheService()
            {
                var db = new Part005.Wo5Database();
                // Loads only the settings plug-ins and seeds nothing.
                Loader loader = Start(db, new[] { "017_IxvoTiaWo5Grundeinstellungen" }, h => { });
                int key = 0;
                // The callback keeps the typed key the window sends back; it is disposed after the
                // modal loop ends.
                using (var cb = new CallbackMessages<TypedTableTypedKey<TPersonAnrede_LookUp, int>>(this, (s, k) => { key = k.TypedKey; }))
                    Modal(loader.CreatePluginInstance("KIT.Settings.Person_Anrede", new TableKey(1), cb), "Settings", w =>
                    {
                        // Handlers are called with a null sender, as they would be with no button
                        // behind them.
                        Do(w, "ButtonNew_Click", null, EventArgs.Empty);
                        ((Control)F(w, "TextTxt")).Text = "Frau Prof.";
                        // The new entry is first confirmed, then the window's own OK command runs.
                        Do(w, "ButtonOK_Click", null, EventArgs.Empty);
                        Do(F(w, "CmdOk"), "PerformExecute");
                    });
                // The key from the callback is appended after the table rows.
                return Rows(db, "SELECT PersonAnrede_LookUpID, Bezeichnung FROM TPersonAnrede_LookUp ORDER BY PersonAnrede_LookUpID").Concat(new[] { "key " + key }).ToArray();
            }

            public string[] ChangeRangeThenNewDocuments()
            {
                var db = new Part005.Wo5Database();
                Loader loader = Start(db, new[] { "017_IxvoTiaWo5Grundeinstellungen", "027_IxvoTiaWo5Vorgang", "KIT_Shared" }, h =>
                {
                    // Person 1 is the customer later chosen in each new document.
                    h.InsertData("TPerson", new[] { "PersonTyp_FixedChoiceID", "NachName", "Geloescht" }, new object[] { 1, "Kunde", false }, true);
                    // the own company with the ranges PersonEigen gives a new own person (one per netto type)
                    h.InsertData("TPerson", new[] { "PersonTyp_FixedChoiceID", "NachName", "Firma", "Geloescht" }, new object[] { 7, "Muster", "Meine Firma GmbH", false }, true);
                    // Ranges of person 2 for types 1, 3 and 11, each starting at 0 with step 1,
                    // maximum 100000, format "00" and a type-specific prefix.
                    foreach (var r in new object[][] { new object[] { 1, "L_" }, new object[] { 3, "An_" }, new object[] { 11, "R_" } })
                        h.InsertData("TVorgangNummer", new[] { "PersonID", "VorgangTyp_FixedChoiceID", "NummerKodierungTyp_FixedChoiceID", "Start", "Aktuell", "Maximum", "IncrementValue", "PraeFix", "DateFormat", "NummerFormat", "Editierbar" },
                            new object[] { 2, r[0], 2, 0, 0, 100000, (byte)1, r[1], "yy/MM", "00", false }, false);
                });
                // Person 2 is the seeded company row that owns the ranges inserted above.
                Settings.SetSetting(SettingsManager.GlobalSetting.StandardEigenPerson, 2);

                var result = new List<string>();
                // 017: the invoice range gets the prefix RE- and the current value 4711, then Schließen
                Modal(loader.CreatePluginInstance("KIT.Settings.Vorgang_Vorgangsnummern"), "Settings", w =>
                {
                    var grid = (DataGridView)F(w, "DGV_Details");
                    // Picks the grid row bound to the invoice range, type 11.
                    DataGridViewRow invoice = grid.Rows.Cast<DataGridViewRow>().First(r => r.DataBoundItem is DataRowView && (int)((DataRowView)r.DataBoundItem)["VorgangTyp_FixedChoiceID"] == 11);
                    DataRow row = ((DataRowView)invoice.DataBoundItem).Row;
                    // Edits the bound view columns directly, as typing into the cells would.
                    row["_vw_Präfix"] = "RE-";
                    row["_vw_Aktuell"] = 4711;
                    // The preview is read only after the current cell is set on the prefix column.
                    grid.CurrentCell = invoice.Cells[grid.Columns["_vw_Präfix"].Index];
                    result.Add(((Control)F(w, "NummerPreview")).Text);
                    Do(F(w, "CmdOk"), "PerformExecute");
                });
                // 027: two gross invoices and a net offer, for the customer, OK
                foreach (string type in new[] { "RechnungBrutto", "RechnungBrutto", "AngebotNetto" })
                    using (var cb = new CallbackMessages<TypedTableTypedKey<TVorgang, int>>(this, (s, k) => { }))
                        Modal(loader.CreatePluginInstance("KIT.VorgangDiskret.NeuVonTemplate+" + type, cb), "VorgangDiskret", f =>
                        {
                            // The form's Person object is reached by reflection; PersonID 1 is the
                            // seeded customer.
                            object person = F(f, "Person");
                            person.GetType().GetProperty("PersonID").SetValue(person, 1, null);
                            ((Button)F(f, "OkButtonOK")).PerformClick();
                        });
                // Documents are read in insertion order, and then the current values of ranges 3
                // and 11.
                result.AddRange(Rows(db, "SELECT VorgangTyp_FixedChoiceID, VorgangNummer FROM TVorgang ORDER BY VorgangID",
                                         "SELECT VorgangTyp_FixedChoiceID, Aktuell FROM TVorgangNummer WHERE VorgangTyp_FixedChoiceID IN (3, 11) ORDER BY VorgangTyp_FixedChoiceID"));
                return result.ToArray();
            }

            public bool RefreshingAfterTheLoad()
            {
                Loader loader = Start(new Part005.Wo5Database(), new[] { "017_IxvoTiaWo5Grundeinstellungen" }, h => { });
                bool refreshing = true;
                // IsRefreshing is read inside the tick, while the window shows, and Close then
                // ends the modal loop.
                Modal(loader.CreatePluginInstance("KIT.Settings.Person_Anrede"), "Settings", w => { refreshing = (bool)F(w, "IsRefreshing"); w.Close(); });
                return refreshing;
            }

            /// <summary>The plug-ins of the given folders and the managers, as the host creates them, through the local loader.</summary>
            static Loader Start(Part005.Wo5Database db, string[] Folders, Action<IDbAccessHelpers> Seed)
            {
                // The invariant culture keeps number and date formatting the same on every
                // machine.
                System.Threading.Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.InvariantCulture;
                var plugins = new List<string>();
                foreach (string folder in Folders)
                {
                    // the plug-ins where data set URIs look for their definitions (below the installation base)
                    string to = Path.Combine(IxvoTia.OfficeKit.Helpers.OfficeKitHelpers.GetInstallationBasePath(), "Plugins", folder);
                    Directory.CreateDirectory(to);
                    foreach (string f in Directory.GetFiles(Path.Combine(Part005.Wo5Database.InstallDir, "Plugins", folder)))
                        File.Copy(f, Path.Combine(to, Path.GetFileName(f)), true);
                    // Only the IxvoTia.Wo5.*.dll files of each folder are handed to the host as
                    // plug-ins.
                    plugins.AddRange(Directory.GetFiles(to, "IxvoTia.Wo5.*.dll"));
                }
                // Seeding runs on its own connection before logon and before the host starts.
                using (IDbAccessHelpers h = db.Open())
                    Seed(h);
                Part005.LogOn.As("Part017", db.Connection);

                IDataBaseManager dbm;
                // Start also fills the static Settings field through its out parameter.
                return Part006.OwnDomainHost.Start(db, plugins, out dbm, out Settings);
            }
        }
    }
}
