/*
 * Checks that a window's config-driven business logic binds a person data set to the window's
 * controls in both directions, including detail tables. The test method creates a separate
 * AppDomain, builds Inside there, and compares the array that Inside.Bind returns with the
 * expected values in order. Bind starts the address host, creates the window by reflection and
 * wires the business logic to the window's LateBinder over a data set from Person. It then fires
 * the Load event receiver, reads controls, writes controls, reads rows, and finally changes a row
 * and reads a control. Person builds the tables in memory and accepts changes, so the seeded rows
 * start Unchanged.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using IxvoTia.OfficeKit.Business;
using IxvoTia.OfficeKit.Business.BusinessObjects;
using IxvoTia.OfficeKit.Business.TypeDescription.AccessObjects;
using IxvoTia.OfficeKit.Plugin.PluginInterfaces;
using Xunit;

namespace IxvoTia.Tests.Part004
{
    /// <summary>
    /// A window's business logic as the program joins it: 022's address window PersonDiskret, its LateBinder, the
    /// business object of a person and the shipped config Plugins/022_IxvoTiaWo5Personen/KIT.PersonDiskret.Allgemein.BL,
    /// loaded by BusinessLogicFactory, with the KIT global tasks binding through OKDetailBusinessObjectToControlBinder.
    /// </summary>
    public class WindowBusinessLogicTests
    {
        /// <summary>
        /// Instance members of any visibility, used to reach the window's non-public designer
        /// fields by name.
        /// </summary>
        const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;

        /// <summary>The person and the detail tables the config binds, as PersonDiskret's data set holds them.</summary>
        static DataSet Person()
        {
            var ds = new DataSet("PersonDiskret");      // business classes are generated once per data set and table name
            DataTable p = ds.Tables.Add("TPerson");
            p.Columns.Add("PersonID", typeof(int));
            // Only TPerson gets these string columns; their order fixes the positions used by the
            // seed row added below.
            foreach (string c in new[] { "Anrede", "Titel", "VorName", "NachName", "Firma", "Zusatz1", "Zusatz2", "Strasse", "PLZ", "Ort", "Land", "USTIdNr", "AnredeInKorrespondenz" })
                p.Columns.Add(c, typeof(string));
            // Each array is one detail table: element 0 is the table name and the rest are its
            // data columns. Every detail table also gets its own key, a PersonID and a relation
            // from TPerson.
            foreach (var d in new[] { new[] { "TPersonKommunikationsDaten", "Telefon1", "Telefon2", "Fax", "Mobil", "Email", "WWW" },
                                      new[] { "TPersonFremdZusaetze", "Nummer", "SuchNotiz", "Bemerkung", "NummerBeiPerson" },
                                      new[] { "TZahlungsverkehrKonto", "Bezeichnung", "Inhaber", "Bank", "BLZ", "Konto", "IBAN", "BIC", "MandatsrefNr" },
                                      new[] { "TPersonAdresse", "Anrede", "Titel", "VorName", "NachName", "Firma", "Zusatz1", "Zusatz2", "Strasse", "PLZ", "Ort", "Land" },
                                      new[] { "TPersonRelationZuPerson", "PersonID_Related" } })
            {
                DataTable t = ds.Tables.Add(d[0]);
                // The key name is the table name without its first character plus ID, e.g.
                // TPersonAdresse gives PersonAdresseID; AutoIncrement lets a row added without a
                // key still get one.
                t.Columns.Add(d[0].Substring(1) + "ID", typeof(int)).AutoIncrement = true;
                t.Columns.Add("PersonID", typeof(int));
                foreach (string c in d.Skip(1))
                    t.Columns.Add(c, c == "PersonID_Related" ? typeof(int) : typeof(string));
                // Adding the relation also adds a foreign-key constraint, so a detail row's
                // PersonID must match an existing person.
                ds.Relations.Add("TPerson_" + d[0], p.Columns["PersonID"], t.Columns["PersonID"]);
            }
            // The group choice table and the person-to-group assignment table get no seed rows.
            DataTable groups = ds.Tables.Add("TPersonGruppe_FixedChoice"), member = ds.Tables.Add("TPersonGruppenZuordnung");
            groups.Columns.Add("PersonGruppe_FixedChoiceID", typeof(int));
            groups.Columns.Add("Bezeichnung", typeof(string));
            groups.Columns.Add("Geloescht", typeof(bool));
            member.Columns.Add("PersonGruppenZuordnungID", typeof(int)).AutoIncrement = true;
            member.Columns.Add("PersonID", typeof(int));
            member.Columns.Add("PersonGruppe_FixedChoiceID", typeof(int));
            ds.Relations.Add("TPerson_TPersonGruppenZuordnung", p.Columns["PersonID"], member.Columns["PersonID"]);
            // Columns[0] and Columns[2] are the PersonGruppe_FixedChoiceID columns; the choice
            // table is the parent.
            ds.Relations.Add("TPersonGruppenZuordnung_TPersonGruppe_FixedChoice", groups.Columns[0], member.Columns[2]);
            // Values go by column position: PersonID 7, Anrede, Titel null, VorName, NachName; all
            // later columns stay null.
            p.Rows.Add(7, "Herr", null, "Klaus", "Mustermann");
            // A null key lets the auto-increment column supply one; the row belongs to person 7
            // and fills Telefon1 only.
            ds.Tables["TPersonKommunikationsDaten"].Rows.Add(null, 7, "030 555");
            // Accepting changes makes the seeded rows Unchanged, so the edits the binders make
            // afterwards stand out as changes.
            ds.AcceptChanges();
            return ds;
        }

        /// <summary>
        /// The expected array follows the order of the seen.Add calls in Bind: three control texts
        /// after load, the two changed row values, the new detail row's PersonID and text, then the
        /// first-name control after a change made in code.
        /// </summary>
        [Fact]
        public void PersonDiskretsConfigBindsThePersonToItsControlsThroughTheDetailBinders()
        {
            // the window's address masks search through the data-base manager: the host runs in a domain of its own
            AppDomain domain = AppDomain.CreateDomain("Part004", null, new AppDomainSetup { ApplicationBase = AppDomain.CurrentDomain.BaseDirectory });
            try
            {
                // Inside derives from MarshalByRefObject, so In is a proxy and Bind runs in the
                // new domain; its array of strings and an int comes back by value.
                var In = (Inside)domain.CreateInstanceAndUnwrap(typeof(Inside).Assembly.FullName, typeof(Inside).FullName);
                Assert.Equal(new object[] { "Mustermann", "030 555", "", "Musterfrau", "030 1234567", 7, "Stammkunde", "Klara" }, In.Bind());
            }
            finally
            {
                // Runs in finally, so the domain and everything Bind loaded into it go away even
                // when an assertion fails.
                AppDomain.Unload(domain);
            }
        }

        /// <summary>
        /// Lives in the test's own domain and is reached through a proxy; each Bind call starts the
        /// host and builds a new window.
        /// </summary>
        public sealed class Inside : MarshalByRefObject
        {
            public object[] Bind()
            {
                Part005.Wo5Database db;
                IxvoTia.OfficeKit.RemoteLoader.Loader loader;
                // Start returns the path of the assembly that holds the window and hands out the
                // database and loader through out parameters.
                string dll = Part022.AddressHost.Start(out db, out loader);
                // throwOnError is true, so a missing window type stops here instead of failing
                // later on null.
                Type window = Assembly.LoadFrom(dll).GetType("IxvoTia.Wo5.Personen.PersonDiskret", true);
                var seen = new System.Collections.Generic.List<object>();
                // The using block disposes the form, and with it its controls, when Bind ends.
                using (var form = (Form)Activator.CreateInstance(window))
                {
                    // Follows a dotted path of field names from the form, e.g.
                    // Stammdaten._Nachname reads field Stammdaten of the form, then field
                    // _Nachname of that object, and casts the last value to Control.
                    Func<string, Control> control = n => { object o = form; foreach (string f in n.Split('.')) o = o.GetType().GetField(f, Any).GetValue(o); return (Control)o; };
                    // The designer field lateBinder1 holds the property and event tables the
                    // business logic attaches to.
                    var late = (LateBinder)window.GetField("lateBinder1", Any).GetValue(form);
                    DataSet ds = Person();
                    // Loads the config KIT.PersonDiskret.Allgemein for this form over ds, with
                    // BusinessClassBase passed as the base type for the business classes.
                    BusinessLogicFactory.CreateBusinessLogic((IPlugin)form, late.BindingProperties, late.BindingEvents, ds, typeof(BusinessClassBase), "KIT.PersonDiskret.Allgemein");
                    // the window's Load event (category Initialization) starts the bindings
                    ((EventAccess)late.BindingEvents["PersonDiskret.Load"]).EventReceiver(form, EventArgs.Empty);

                    // Read before any edit, so this is the surname from the seed row.
                    seen.Add(control("Stammdaten._Nachname").Text);
                    seen.Add(control("Telefon1").Text);             // detail row, through the binder
                    seen.Add(control("Bemerkung").Text);            // no detail row yet

                    // Setting Text goes through the bindings into ds; at this point
                    // TPersonFremdZusaetze has no row for Bemerkung.
                    control("Stammdaten._Nachname").Text = "Musterfrau";
                    control("Telefon1").Text = "030 1234567";
                    control("Bemerkung").Text = "Stammkunde";
                    seen.Add(ds.Tables["TPerson"].Rows[0]["NachName"]);
                    // Single also proves that the edit changed the seeded row rather than adding a
                    // second one.
                    seen.Add(ds.Tables["TPersonKommunikationsDaten"].Rows.Cast<DataRow>().Single()["Telefon1"]);
                    DataRow added = ds.Tables["TPersonFremdZusaetze"].Rows.Cast<DataRow>().Single();   // created by the binder
                    // The binder's new detail row must carry the person's key, 7.
                    seen.Add(added["PersonID"]);
                    seen.Add(added["Bemerkung"]);

                    // and back: a business property changed in code shows in its control
                    ds.Tables["TPerson"].Rows[0]["VorName"] = "Klara";
                    // Read right after the row change, with no further event fired by the test.
                    seen.Add(control("Stammdaten._Vorname").Text);
                }
                return seen.ToArray();
            }
        }
    }
}
