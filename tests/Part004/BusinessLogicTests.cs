/*
 * These tests check business objects generated from DataTable rows, the validation rules taken
 * from column constraints, task wiring through LateBinder events, and scanning for global tasks in
 * the built install folder. A shared person data set is built per test; the validation test reads
 * rules straight off the generated properties. The binding test chains a text box change event
 * through a SetObjectValue task into a filtered account row. The scan tests run TaskList in a
 * separate AppDomain whose base folder is Plugins and then unload it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using IxvoTia.OfficeKit.Business;
using IxvoTia.OfficeKit.Business.BusinessObjects;
using IxvoTia.OfficeKit.Business.Logic;
using IxvoTia.OfficeKit.Business.TypeDescription.AccessObjects;
using IxvoTia.OfficeKit.Business.Validation;
using Xunit;

namespace IxvoTia.Tests.Part004
{
    /// <summary>004's business objects and task lists with 007's KIT global tasks, loaded from the built install folder.</summary>
    public class BusinessLogicTests
    {
        /// <summary>
        /// Computed once per test class load, so every test and every scan domain uses the same
        /// Plugins folder.
        /// </summary>
        internal static readonly string Plugins = FindPlugins(AppDomain.CurrentDomain.BaseDirectory);

        /// <summary>
        /// Walks up from the given folder until it finds one holding IxvoTia.sln; if none does,
        /// GetDirectoryName eventually returns null and Path.Combine throws.
        /// </summary>
        static string FindPlugins(string Dir)
        {
            // The trailing separator is trimmed first because GetDirectoryName of "C:\a\b\" is
            // "C:\a\b", which would never move upward; trimmed, it gives "C:\a".
            while (!File.Exists(Path.Combine(Dir, "IxvoTia.sln")))
                Dir = Path.GetDirectoryName(Dir.TrimEnd(Path.DirectorySeparatorChar));
            // The install layout is assumed to be build/install/Plugins under the solution folder.
            return Path.Combine(Dir, "build", "install", "Plugins");
        }

        /// <summary>A person with its accounts as a window's data set holds them.</summary>
        static BusinessClassBase Person(out DataSet Data)
        {
            Data = new DataSet("Wo5");
            DataTable p = Data.Tables.Add("TPerson");
            p.Columns.Add("PersonID", typeof(int));
            DataColumn name = p.Columns.Add("NachName", typeof(string));
            // NachName's NotNull and MaxLength of 5 are the constraints the generated property
            // turns into validation rules.
            name.AllowDBNull = false;
            name.MaxLength = 5;
            p.Columns.Add("Bemerkung", typeof(string));
            DataTable k = Data.Tables.Add("TKonto");
            k.Columns.Add("KontoID", typeof(int)).AutoIncrement = true;
            k.Columns.Add("PersonID", typeof(int));
            k.Columns.Add("KontoTyp", typeof(int));
            k.Columns.Add("IBAN", typeof(string));
            // The relation name "Konten" becomes the collection property read off the business
            // object in the binding test.
            Data.Relations.Add("Konten", p.Columns["PersonID"], k.Columns["PersonID"]);
            p.Rows.Add(7, "Maier", null);
            // Creates the business object for the first TPerson row, the one with PersonID 7.
            return BusinessClassBase.BusinessClassFactoryFirst(p, typeof(BusinessClassBase));
        }

        [Fact]
        public void GeneratedPropertiesCheckNotNullNotEmptyAndMaxLength()
        {
            DataSet data;
            BusinessClassBase bo = Person(out data);
            Assert.Equal("Maier", bo.GetType().GetProperty("NachName").GetValue(bo));
            // Runs every ValidationAttribute on the named generated property against a value,
            // collecting all reported results in one collection.
            Func<string, object, ValidationResultCollection> check = (Property, Value) =>
            {
                var results = new ValidationResultCollection();
                foreach (ValidationAttribute a in bo.GetType().GetProperty(Property).GetCustomAttributes(typeof(ValidationAttribute), true))
                    a.isValid(Value, results);
                return results;
            };
            Assert.Empty(check("NachName", "Maier"));
            // the null check reports with the message of the not-empty rule that runs it
            Assert.Contains("Der Inhalt darf nicht leer sein!", check("NachName", DBNull.Value).Select(r => r.Message));
            Assert.Equal(new[] { "Der Inhalt darf nicht leer sein!" }, check("NachName", "").Select(r => r.Message));
            // "Müller" has 6 characters against a limit of 5, so only the length rule fires and
            // reports exactly one result.
            ValidationResult tooLong = check("NachName", "Müller").Single();
            Assert.Equal("Die aktuelle Länge ist 6. Zulässig ist jedoch nur 5.", tooLong.Message);
            Assert.Equal(ValidationResult.ValidationType.StrictRule, tooLong.TypeOfValidation);
            // a nullable column without a limit gets no rule
            Assert.Empty(check("Bemerkung", null));
        }

        /// <summary>
        /// Adds a named GUI property access to the binder before setting Owner and Property, then
        /// gives it the shared lock.
        /// </summary>
        static GUIPropertyAccess Expose(LateBinder Binder, ReaderWriterLock Sync, string Name, Component Owner, string Property)
        {
            var p = new GUIPropertyAccess { Name = Name };
            Binder.BindingProperties.Add(p);
            p.Owner = Owner;
            p.Property = Property;
            ((IPropertyAccess)p).SetBusinessLogicSync(Sync);
            return p;
        }

        [Fact]
        public void SetObjectValueTaskMovesControlTextIntoTheDetailRow()
        {
            DataSet data;
            BusinessClassBase bo = Person(out data);
            using (var box = new TextBox())
            using (var binder = new OKDetailBusinessObjectToControlBinder())
            using (var late = new LateBinder())
            {
                var iban = new OKDetailBusinessObjectToControlBinder.DetailBinding { ColumnName = "IBAN", Owner = binder };
                binder.ExposedBindingDetails.Add(iban);
                // The filter selects accounts with KontoTyp 1; no account row exists yet, so
                // ValueObject starts out null.
                binder.Filter = "[KontoTyp]=1";
                binder.DataSource = (BusinessClassCollection)bo.GetType().GetProperty("Konten").GetValue(bo);
                Assert.Null(iban.ValueObject);

                var sync = new ReaderWriterLock();
                GUIPropertyAccess text = Expose(late, sync, "Bankverbindung", box, "Text");
                GUIPropertyAccess value = Expose(late, sync, "IBAN", iban, "ValueObject");
                // The binder creates an event access for the exposed text property; this picks the
                // one whose parent is that property.
                var changed = (EventAccess)late.BindingEvents.Single(e => e.ParentPropertyAccess == text);
                changed.EventCategory = EventAccessCategory.ChangedEvent;

                var tasks = new Dictionary<string, Type>();
                // Fills the dictionary with the task types of the KIT plug-in, keyed by name.
                TaskList.AddAvailableTasks(Assembly.LoadFrom(Path.Combine(Plugins, "KIT.GlobalTasks.dll")), tasks);
                // The key is the type's full name followed by a comma, so the prefix match finds
                // SetObjectValue regardless of assembly details.
                var task = (TaskBase)Task.GetTaskInstance(tasks.Keys.Single(n => n.StartsWith("KIT.GlobalTasks.Binding.SetObjectValue,")));
                // The first task parameter is the target property access, here the detail
                // binding's ValueObject.
                task[0] = value;
                changed.Trigger += task.Invoke;

                // The text change fires the event, the task writes into ValueObject, and the
                // binder adds a row carrying the parent key 7 and the filter's KontoTyp 1.
                box.Text = "DE02120300000000202051";
                DataRow row = data.Tables["TKonto"].Rows.Cast<DataRow>().Single();
                Assert.Equal("DE02120300000000202051", row["IBAN"]);
                Assert.Equal(7, row["PersonID"]);
                Assert.Equal(1, row["KontoTyp"]);
                Assert.Equal("DE02120300000000202051", iban.ValueObject);
            }
        }

        [Fact]
        public void ControlTextEventFollowsItsOwnerToAnotherControlOfTheSameType()
        {
            using (var first = new TextBox())
            using (var second = new TextBox())
            {
                // as the window designers set it up
                var changed = new ControlText_GUIEA { Name = "Artikelnummer.Text.ValueChanged", Owner = first };
                var senders = new List<object>();
                changed.Trigger += e => { senders.Add(e.sender); return FlowDescision.NoFlowAction; };
                // Reassigning Owner moves the subscription, so later changes to first no longer
                // reach Trigger.
                changed.Owner = second;
                first.Text = "A-1";
                second.Text = "A-2";
                // Only second's change is reported; setting first.Text to "A-1" after the move
                // produces no entry.
                Assert.Equal(new object[] { second }, senders);
            }
        }

        /// <summary>Runs TaskList's scan in a domain laid out as a plug-in domain (base folder Plugins/).</summary>
        public sealed class GlobalTaskScan : MarshalByRefObject
        {
            /// <summary>
            /// Runs inside the scan domain; the test folder is passed in because that domain's base
            /// folder is Plugins, not the test folder.
            /// </summary>
            public GlobalTaskScan(string TestDir)
            {
                // Resolves a requested assembly by its simple name, reusing one already loaded,
                // else loading it from the test folder, else returning null.
                AppDomain.CurrentDomain.AssemblyResolve += (s, e) =>
                {
                    string name = new AssemblyName(e.Name).Name;
                    Assembly loaded = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(a => a.GetName().Name == name);
                    string file = Path.Combine(TestDir, name + ".dll");
                    return loaded ?? (File.Exists(file) ? Assembly.LoadFrom(file) : null);
                };
            }

            public string[] Scan()
            {
                var found = new Dictionary<string, Type>();
                // Scan returns only type names, so no Type object has to cross back out of the
                // domain.
                TaskList.AddAvailableTasksOfTaskDlls(found);
                return found.Values.Select(t => t.FullName).ToArray();
            }
        }

        static string[] ScanIn(string PrivateBinPath)
        {
            // ApplicationBase is Plugins and PrivateBinPath is a relative subfolder; a null path
            // makes a domain that is not laid out as a plug-in domain.
            AppDomain domain = AppDomain.CreateDomain("TaskScan", null,
                new AppDomainSetup { ApplicationBase = Plugins, PrivateBinPath = PrivateBinPath });
            try
            {
                string test = typeof(GlobalTaskScan).Assembly.Location;
                // Loads the test assembly into the new domain by its file path and gets a proxy to
                // the scanner created there.
                var scan = (GlobalTaskScan)domain.CreateInstanceFromAndUnwrap(test, typeof(GlobalTaskScan).FullName, false,
                    BindingFlags.Public | BindingFlags.Instance, null, new object[] { Path.GetDirectoryName(test) }, null, null);
                return scan.Scan();
            }
            finally
            {
                // Unloading in finally frees the domain and its loaded plug-ins even when the scan
                // throws.
                AppDomain.Unload(domain);
            }
        }

        [Fact]
        public void TaskListFindsTheKitGlobalTasksOnlyInAPluginDomain()
        {
            // "KIT" is the plug-in subfolder under Plugins that holds the global task DLLs.
            string[] found = ScanIn("KIT");
            Assert.Contains("KIT.GlobalTasks.Binding.SetObjectValue", found);
            Assert.Contains("KIT.GlobalTasks.Validation.UserValidation", found);
            Assert.Contains("OfficeKit.IxvoTia.GlobalTasks.CellValueNeededBinding", found);
            // a domain without a relative search path is no plug-in domain: nothing is scanned
            Assert.Empty(ScanIn(null));
        }
    }
}
