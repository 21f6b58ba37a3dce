/*
 * Tests the Grundeinstellungen Settings form directly in the test domain, without the loader. Open
 * binds a one-row category list and an in-memory view table to the form's controls. Enter runs the
 * form's new, validate and prepare steps by reflection, so the outcome can be read from the
 * table's rows and changes.
 */
using System;
using System.Data;
using System.Reflection;
using System.Windows.Forms;
using IxvoTia.OfficeKit.DataBase.DataTableTyping;
using IxvoTia.OfficeKit.Plugin.Communication;
using IxvoTia.Wo5.GUITools;
using Xunit;
using static IxvoTia.Tests.Part025.SortingTests;

namespace IxvoTia.Tests.Part017
{
    /// <summary>
    /// Rules of 017's choice-list editor as another window opens it for one list (with the calling record's TableKey and
    /// a callback), on the list's view table: an entry that stands already is not added again, the group name 'Alle' is
    /// refused. The service job itself (stored entry, key to the caller): BehindTheGateTests.
    /// </summary>
    public class SettingsTests
    {
        const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;
        /// <summary>
        /// The plug-in assembly comes from Part025's Plugin helper; the true argument makes GetType
        /// throw if the type is absent.
        /// </summary>
        static readonly Type Settings = Plugin("IxvoTia.Wo5.Grundeinstellungen").GetType("IxvoTia.Wo5.Grundeinstellungen.Settings", true);

        /// <summary>
        /// Searches only the Settings type, so private fields that its base classes declare are not
        /// found.
        /// </summary>
        static object F(Form W, string Name) { return Settings.GetField(Name, Any).GetValue(W); }
        static object Do(Form W, string Name, params object[] Args)
        {
            try { return Settings.GetMethod(Name, Any).Invoke(W, Args); }
            catch (TargetInvocationException x) { throw x.InnerException; }
        }

        /// <summary>The editor on one category (a TSettingsMapping row as 001 seeds it) and that list's view table.</summary>
        static DataTable Open(Form W, string DataSetKey, string Table, params string[] Entries)
        {
            // Column names as the category list expects them; every column is a string except the
            // editor type.
            var mapping = new DataTable("Kategorie");
            foreach (string c in new[] { "CallID", "DataSetKey_Name", "GUI_Name", "Table_Name", "SortField_Name", "Config_Name" })
                mapping.Columns.Add(c);
            mapping.Columns.Add("SettingsEditorTyp_FixedChoiceID", typeof(int));
            mapping.Rows.Add("KIT.Settings.x", DataSetKey, "Liste", Table, "Bezeichnung", DataSetKey, 1);
            var list = (ListBox)F(W, "ListKategorie");
            list.DataSource = mapping;
            list.DisplayMember = "GUI_Name";
            // Creates the form's handle and child controls so the bound list takes effect before
            // the grid is bound.
            W.CreateControl();

            var ds = new DataSet();
            DataTable t = ds.Tables.Add(Table);
            // The key column is the table name without its first letter plus "ID", so
            // TPersonAnrede_LookUp gives PersonAnrede_LookUpID.
            DataColumn id = t.Columns.Add(Table.Substring(1) + "ID", typeof(int));
            id.AutoIncrement = true;
            id.AutoIncrementSeed = -1;
            // The keys count down: seeded entries get -1 and -2, and the next new row gets -3.
            id.AutoIncrementStep = -1;
            t.PrimaryKey = new[] { id };
            t.Columns.Add("_v_Bezeichnung", typeof(string));
            // Only _FixedChoice tables get a deletion flag; seeded rows leave it null.
            if (Table.EndsWith("_FixedChoice"))
                t.Columns.Add("_Geloescht", typeof(bool));
            foreach (string e in Entries)
                t.Rows.Add(null, e);
            // After this, GetChanges holds only rows the editor adds.
            ds.AcceptChanges();
            var grid = (OKGrid)F(W, "DGV_Details");
            grid.DataSource = new OKBindingSource { DataSource = ds, DataMember = Table };
            return t;
        }

        static void Enter(Form W, string Text)
        {
            Do(W, "ButtonNew_Click", null, EventArgs.Empty);
            ((Control)F(W, "TextTxt")).Text = Text;
            // The prepare step runs only when validation passes; a refused input adds nothing.
            if ((bool)Do(W, "IsInputValid"))
                Do(W, "PrepareDataForUpdate");      // ButtonOK_Click's step before the write to the data base
        }

        [Fact]
        public void AnEntryThatStandsAlreadyIsNotAddedTwice()
        {
            var callback = new CallbackMessages<TypedTableTypedKey<TPersonAnrede_LookUp, int>>(new object(), (s, k) => { });
            using (var w = (Form)Activator.CreateInstance(Settings, new TableKey(7), callback))
            {
                DataTable t = Open(w, "Person_Anrede", "TPersonAnrede_LookUp", "Herr", "Frau");
                Enter(w, "Frau Dr.");
                Enter(w, "Herr");                          // stands already: no second row
                // Ordering by the key descending gives -1, -2, -3, which is entry order: Herr,
                // Frau, Frau Dr.
                Assert.Equal(new[] { "Herr", "Frau", "Frau Dr." }, Array.ConvertAll(t.Select("", "PersonAnrede_LookUpID DESC"), r => (string)r["_v_Bezeichnung"]));
                // The only change is the Frau Dr. row.
                Assert.Single(t.GetChanges().Rows);
            }
        }

        [Fact]
        public void AGroupNamedAlleIsRefused()
        {
            var callback = new CallbackMessages<TypedTableTypedKey<TPersonGruppe_FixedChoice, int>>(new object(), (s, k) => { });
            using (var w = (Form)Activator.CreateInstance(Settings, new TableKey(1), callback))
            {
                DataTable t = Open(w, "Person_Gruppe", "TPersonGruppe_FixedChoice", "Stammkunden");
                Form box = null;
                var timer = new Timer { Interval = 300 };
                // Any other open form is the message box; the list is copied first because closing
                // forms changes OpenForms.
                timer.Tick += (s, e) => { foreach (Form f in System.Linq.Enumerable.ToList(System.Linq.Enumerable.Cast<Form>(Application.OpenForms))) if (f != w) { box = f; f.Close(); } };
                timer.Start();
                // Enter blocks in the message box's modal loop until the timer closes it.
                Enter(w, "Alle");
                timer.Stop();
                Assert.NotNull(box);                      // the window's message
                Assert.Null(t.GetChanges());
                Enter(w, "Lieferanten");
                // Row 1 is the new Lieferanten row; the editor set its flag to false, while the
                // seeded row's flag stays null.
                Assert.Equal(false, t.Rows[1]["_Geloescht"]);
            }
        }
    }
}
