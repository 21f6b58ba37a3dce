using System;
using System.Data;
using System.Reflection;
using System.Runtime.Serialization;
using System.Windows.Forms;
using Xunit;
using static IxvoTia.Tests.Part025.SortingTests;

namespace IxvoTia.Tests.Part022
{
    /// <summary>
    /// 022's addresses: the number editor's uniqueness check, the address editor's required name and
    /// the turnover columns of the address list's detail page.
    /// </summary>
    public class PersonenTests
    {
        const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;
        static readonly Assembly Personen = Plugin("IxvoTia.Wo5.Personen");

        static bool Taken(string Number)
        {
            return Number == "K1001";
        }

        [Fact]
        public void NumberEditorClosesOnlyOnANumberTheCheckAccepts()
        {
            Type editor = Personen.GetType("IxvoTia.Wo5.NumberGroup.NumberGroupEditor", true);
            Delegate check = Delegate.CreateDelegate(editor.GetNestedType("CheckExistingHandler"), typeof(PersonenTests).GetMethod("Taken", BindingFlags.Static | BindingFlags.NonPublic));
            using (var form = (Form)Activator.CreateInstance(editor, "K1001", "Kunde - Nummer editieren", check))
            {
                var box = (TextBox)editor.GetField("Nummer", Any).GetValue(form);
                MethodInfo ok = editor.GetMethod("BtnOk_Click", Any);
                ok.Invoke(form, new object[] { null, EventArgs.Empty });
                Assert.Equal(DialogResult.None, form.DialogResult);         // the number is taken: stays open
                box.Text = " K1002 ";
                ok.Invoke(form, new object[] { null, EventArgs.Empty });
                Assert.Equal(DialogResult.OK, form.DialogResult);
                Assert.Equal("K1002", editor.GetProperty("Vorgangsnummer").GetValue(form));
            }
        }

        static object Field(Type t, object o, string name)
        {
            for (; t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(name, Any);
                if (f != null) return f.GetValue(o);
            }
            return null;
        }

        static void SetField(Type t, object o, string name, object value)
        {
            for (; t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(name, Any);
                if (f != null) { f.SetValue(o, value); return; }
            }
        }

        [Fact]
        public void AddressEditorRefusesOkWithoutSurnameAndCompany()
        {
            Type editor = Personen.GetType("IxvoTia.Wo5.Personen.PersonDiskret", true);
            using (var form = (Form)Activator.CreateInstance(editor))
            {
                SetField(editor, form, "configIdP", "VonSichSelbst");   // a new customer
                SetField(editor, form, "_PluginTitle", "Kunde");
                form.DialogResult = DialogResult.OK;
                object masks = Field(editor, form, "Stammdaten");
                var surname = (Control)Field(masks.GetType(), masks, "_Nachname");
                var company = (Control)Field(masks.GetType(), masks, "_Firma");
                MethodInfo validate = editor.GetMethod("OnValidateOnExit", Any);
                string shown = null;
                // the window's own message box, confirmed as a user would
                var confirm = new Timer { Interval = 200 };
                confirm.Tick += (s, e) =>
                {
                    foreach (Form box in Application.OpenForms)
                        if (box != form)
                        {
                            foreach (FieldInfo f in box.GetType().GetFields(Any))
                                if (f.FieldType == typeof(string)) shown += f.GetValue(box) + "|";
                            box.Close(); confirm.Stop(); return;
                        }
                };
                confirm.Start();
                var refused = new FormClosingEventArgs(CloseReason.UserClosing, false);
                validate.Invoke(form, new object[] { refused });
                confirm.Stop();
                Assert.True(refused.Cancel);
                Assert.Contains("mindestens der Nachname oder die Firmenbezeichnung", shown);

                surname.Text = "Muster";
                var named = new FormClosingEventArgs(CloseReason.UserClosing, false);
                validate.Invoke(form, new object[] { named });
                Assert.False(named.Cancel);
                surname.Text = "";
                company.Text = "Muster GmbH";
                validate.Invoke(form, new object[] { named });
                Assert.False(named.Cancel);
            }
        }

        [Fact]
        public void TurnoverIsPositiveMinusNegativeByDocumentType()
        {
            var ds = new DataSet();
            DataTable t = ds.Tables.Add("Umsaetze");
            t.Columns.Add("Typ", typeof(int));
            t.Columns.Add("Nettoerlös", typeof(decimal));
            t.Columns.Add("Zahlungsbetrag", typeof(decimal));
            t.Rows.Add(3, 1000m, 1190m);      // invoice
            t.Rows.Add(5, 200m, 238m);
            t.Rows.Add(17, -150m, 178.5m);    // credit note, either sign
            t.Rows.Add(15, 50m, 59.5m);       // credit
            Type list = Personen.GetType("IxvoTia.Wo5.Personen.PersonVerwaltung", true);
            object window = FormatterServices.GetUninitializedObject(list);
            list.GetMethod("AdjustDetailUmsaetzeDataSet", Any).Invoke(window, new object[] { ds });

            Assert.Equal(1200m, t.Compute("SUM(_vecy_fs_ExprNettoerlösPositiv)", null));
            Assert.Equal(200m, t.Compute("SUM(_vecy_fs_ExprNettoerlösNegativ)", null));
            Assert.Equal(1190m, t.Compute("SUM(_iecy_fs_ExprZahlungsbetrag)", null));
        }

        [Fact]
        public void OwnAddressLabelsRepeatEachAddressTenTimesNumberedByRow()
        {
            // the address list on its own-data page, two own addresses listed in its grid, printed through the print manager's adapter
            Type list = Personen.GetType("IxvoTia.Wo5.Personen.PersonVerwaltung", true);
            object window = FormatterServices.GetUninitializedObject(list);
            GC.SuppressFinalize(window);
            SetField(list, window, "_MainCall", true);
            SetField(list, window, "EigenMappingDone", true);      // the list mapped its columns when it loaded
            var nav = new IxvoTia.Wo5.GUITools.OKNavigator();
            var page = new IxvoTia.Wo5.GUITools.OKPage { Name = "EigeneDaten" };
            nav.Pages.Add(page);
            nav.SelectedPage = page;
            SetField(list, window, "OkNavigatorContent", nav);

            var data = new DataSet();
            DataTable own = data.Tables.Add("TPerson");
            own.Columns.Add("PersonID", typeof(int));
            own.Columns.Add("Firma", typeof(string));
            own.PrimaryKey = new[] { own.Columns[0] };
            own.Rows.Add(7, "Eigen GmbH");
            own.Rows.Add(9, "Zweig AG");
            own.AcceptChanges();
            var sets = new IxvoTia.Wo5.GUIBase.Helpers.FilteredDataSetManager();
            ((System.Collections.Generic.Dictionary<string, DataSet>)Field(sets.GetType(), sets, "DataSets"))["Eigeneadressen"] = data;
            SetField(list, window, "filteredDataSetManager", sets);
            var grid = new IxvoTia.Wo5.GUITools.OKGrid { AllowUserToAddRows = false };
            var rows = new IxvoTia.Wo5.GUITools.OKBindingSource { DataSource = data, DataMember = "TPerson" };
            var host = new Form();
            host.Controls.Add(grid);
            grid.DataSource = rows;
            host.Show();
            Application.DoEvents();
            rows.ResetBindings(false);          // the rows come with the list's reset, as the window's ResumePaint gives it
            Application.DoEvents();
            SetField(list, window, "DGVMainPersonenEigen", grid);

            var job = new IxvoTia.OfficeKit.Printing.PrintJob("KIT.PersonVerwaltung.Allgemein+EigeneDaten", "Visitenkarten", null);
            object result = list.GetMethod("PerformPrintJob", Any).Invoke(window, new object[] { new Part028.Adapter(IxvoTia.OfficeKit.Printing.KitPrintJobResult.Printed), job, null });
            host.Dispose();
            Assert.Equal(IxvoTia.OfficeKit.Printing.KitPrintJobResult.Printed, result);
            DataTable labels = job.Data.Tables["TPerson"];
            Assert.Equal(20, labels.Rows.Count);
            for (int i = 0; i < 20; i++)
            {
                Assert.Equal((i / 10 + 1) * 10 + i % 10, labels.Rows[i]["PersonID"]);   // 10..19 for the first address, 20..29 for the second
                Assert.Equal(i < 10 ? "Eigen GmbH" : "Zweig AG", labels.Rows[i]["Firma"]);
            }
        }
    }
}
