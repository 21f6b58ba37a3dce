using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Text;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Remoting;
using System.Windows.Forms;
using IxvoTia.OfficeKit.Data;
using IxvoTia.OfficeKit.Data.Conditions;
using IxvoTia.OfficeKit.Logon;
using IxvoTia.OfficeKit.Plugin;
using IxvoTia.OfficeKit.RemoteLoader;
using IxvoTia.Tests.Part005;
using IxvoTia.Wo5.GUITools;
using Xunit;

namespace IxvoTia.Tests.Part020
{
    /// <summary>
    /// 020's letter window KorrespondenzDiskret, made as the loader makes it (its own plug-in assembly from the install):
    /// the short letter's enclosure/request boxes become the bit mask PNr (CalculatePNr), and the recipient search
    /// ("an Empfänger...") is limited to the chosen customer's letters or starts from the customer's surname.
    /// </summary>
    [Collection("Wo5 database")]     // one database user at a time: the data-access statics are per process
    public class CorrespondenceTests : IClassFixture<Wo5Database>, IDisposable
    {
        readonly Wo5Database Db;
        readonly IxvoTia.OfficeKit.Plugin.PluginInterfaces.IDataBaseManager Manager;

        /// <summary>The process's settings manager and the loader's handler go with the test, as they go when the program ends.</summary>
        public void Dispose()
        {
            SettingsManager.SetInstance(null);
            typeof(IxvoTia.OfficeKit.ErrorHandling.ErrorHandler).GetField("CallToLocalErrorHandler", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        }

        /// <summary>
        /// Logged on to the fixture's database; the window's customer search asks the loader for KIT.DataBaseManager.Default,
        /// which the host's handler creates from the registered plug-ins (as the host's component manager does).
        /// </summary>
        public CorrespondenceTests(Wo5Database Db)
        {
            this.Db = Db;
            // the data-set definitions the window loads by URI, where the program looks for them (below its base folder)
            foreach (string folder in new[] { "KIT_Shared", "020_IxvoTiaWo5Korrespondenz" })
            {
                string to = Path.Combine(IxvoTia.OfficeKit.Helpers.OfficeKitHelpers.GetInstallationBasePath(), "Plugins", folder);
                Directory.CreateDirectory(to);
                foreach (string f in Directory.GetFiles(Path.Combine(Wo5Database.InstallDir, "Plugins", folder)).Where(f => f.EndsWith(".grid") || f.EndsWith(".view") || f.EndsWith(".BL")))
                    File.Copy(f, Path.Combine(to, Path.GetFileName(f)), true);
            }
            LogOn.As(Db.Connection, Db.Connection);
            Loader loader = Loader.GetLocalLoader();
            var infos = new List<PluginHostInfo>();
            foreach (string dll in new[] { typeof(Loader).Assembly.Location, Db.Part001.Location })
                infos.AddRange(loader.Load(dll).PluginInfo);
            var handler = typeof(IxvoTia.OfficeKit.ErrorHandling.ErrorHandler);
            handler.GetField("CallToLocalErrorHandler", Any | BindingFlags.Static).SetValue(null, null);
            handler.GetEvent("CallToLocalErrorHandler").AddEventHandler(null, new RequestPluginHandler((id, p) =>
            {
                PluginHostInfo info = infos.FirstOrDefault(i => i.InitInfo.PluginCreationId == id);
                return info == null ? null : loader.GetPlugin(new CreationParams(info, p));
            }));
            // the required components, as the host creates them before any window
            var bag = new FrameworksGlobalObjects();
            loader.ObjectBag = bag;
            bag.DataBaseManager = (IxvoTia.OfficeKit.Plugin.PluginInterfaces.IDataBaseManager)loader.CreatePluginInstance("KIT.DataBaseManager.Default", new object[] { PrincipalAccess.SelectedDataBase });
            bag.ConfiguratonManager = (IxvoTia.OfficeKit.Plugin.PluginInterfaces.ISettingsManager)loader.CreatePluginInstance("KIT.SettingsManager.Default");
            bag.DataBaseManager.Initialize(null, bag);
            Manager = bag.DataBaseManager;
            bag.ConfiguratonManager.Initialize(null, bag);
            SettingsManager.SetInstance(bag.ConfiguratonManager);
        }

        const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;
        static readonly Type Window = Assembly.LoadFrom(Path.Combine(Part005.Wo5Database.InstallDir, "Plugins", "020_IxvoTiaWo5Korrespondenz", "IxvoTia.Wo5.Korrespondenz.dll"))
            .GetType("IxvoTia.Wo5.Korrespondenz.KorrespondenzDiskret", true);

        static object F(object o, string n)
        {
            for (Type t = o.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(n, Any);
                if (f != null) return f.GetValue(o);
                PropertyInfo p = t.GetProperty(n, Any);
                if (p != null) return p.GetValue(o, null);
            }
            throw new MissingMemberException(o.GetType().Name, n);
        }
        static object Call(object o, string n, params object[] a)
        {
            try { return o.GetType().GetMethod(n, Any).Invoke(o, a); }
            catch (TargetInvocationException x) { throw x.InnerException; }
        }

        [Fact]
        public void TickedBoxesMakeTheShortLettersBitMask()
        {
            using (var form = (Form)Activator.CreateInstance(Window))
            {
                int changes = 0;
                Window.GetEvent("PNrChanged").AddEventHandler(form, new EventHandler((s, e) => changes++));
                // the user ticks "Original" and "CD" (enclosures) and "Rücksprache" (request), one click each
                foreach (string box in new[] { "Original", "CD", "Ruecksprache" })
                {
                    ((CheckBox)F(form, box)).Checked = true;
                    Call(form, "CheckBox_Click", F(form, box), EventArgs.Empty);
                }
                Assert.Equal(0x2 | 0x100 | 0x1000, Window.GetProperty("PNr").GetValue(form, null));
                Assert.Equal(3, changes);               // each click with a new mask reports once

                // unticking gives the bit back; a click that leaves the mask as it is reports nothing
                ((CheckBox)F(form, "CD")).Checked = false;
                Call(form, "CheckBox_Click", F(form, "CD"), EventArgs.Empty);
                Call(form, "CheckBox_Click", F(form, "CD"), EventArgs.Empty);
                Assert.Equal(0x2 | 0x1000, Window.GetProperty("PNr").GetValue(form, null));
                Assert.Equal(4, changes);

                // and back: a stored mask ticks the boxes of its bits only
                Window.GetProperty("PNr").SetValue(form, 0x1 | 0x4 | 0x01000000, null);
                Call(form, "SetCheckBoxes");
                foreach (string box in new[] { "Zeichnung", "Kopie", "MitBitteExtra" })
                    Assert.True(((CheckBox)F(form, box)).Checked, box);
                foreach (string box in new[] { "Original", "Ruecksprache", "CD" })
                    Assert.False(((CheckBox)F(form, box)).Checked, box);
            }
        }

        [Fact]
        public void TheLettersCustomerMaskShowsTheFaxBoxBesideTheEditButton()
        {
            using (var form = (Form)Activator.CreateInstance(Window))
            {
                object kunde = F(form, "Kunde");
                var fax = (Control)F(kunde, "_Fax");
                var edit = (Control)F(kunde, "Edit");
                // the fax box (in its panel beside the customer information) as wide as the e-mail box and not under the edit button
                Assert.Equal(((Control)F(kunde, "_EMail")).Width, fax.Width);
                Assert.Same(edit.Parent, fax.Parent.Parent);
                Rectangle box = new Rectangle(fax.Left + fax.Parent.Left, fax.Top + fax.Parent.Top, fax.Width, fax.Height);
                Assert.False(box.IntersectsWith(edit.Bounds), box + " " + edit.Bounds);
            }
        }

        [Fact]
        public void TheRecipientSearchFindsTheChosenCustomersLettersOrStartsFromTheSurname()
        {
            using (IDbAccessHelpers db = Db.Open())
            {
                string[] letter = { "KorrespondenzTyp_FixedChoiceID", "PersonID_Fremd", "Betreff", "Geloescht" };
                db.InsertData("TKorrespondenz", letter, new object[] { 1, 1, "Angebot", false }, true);
                db.InsertData("TKorrespondenz", letter, new object[] { 1, 2, "Mahnung", false }, true);
                db.InsertData("TKorrespondenz", letter, new object[] { 3, 1, "Rechnung", false }, true);
            }
            using (var form = (Form)Activator.CreateInstance(Window))
            {
                object kunde = F(form, "Kunde");
                object trigger = F(form, "searchTrigger_AnEmpfaenger");
                object settings = F(F(trigger, "Owner"), "Settings");

                // with the customer chosen ("an Empfänger..."): his letters, no search text
                kunde.GetType().GetProperty("PersonID").SetValue(kunde, 1, null);
                var cancel = new CancelEventArgs();
                Call(form, "searchTrigger_AnEmpfaenger_BeforeSearchCall", trigger, cancel);
                Assert.False(cancel.Cancel);
                Assert.Equal("Nachname,Betreff", F(trigger, "SearchColumn"));
                Assert.Null(F(trigger, "_InitialSearchText"));
                var preselect = (SqlConditionObject)F(settings, "Preselect");
                Assert.Equal("([TKorrespondenz].[PersonID_fremd] = 1)", preselect.Render<WHERE_RenderingAttribute>(new StringBuilder(), new List<object>(), null).ToString());
                DataTable letters;
                using (IDbAccessHelpers db = Db.Open())
                    letters = db.DbQueryTable("SELECT KorrespondenzID, PersonID_Fremd, Betreff FROM TKorrespondenz");
                string expression = preselect.Render<EXPRESSION_RenderingAttribute>(new StringBuilder(), new List<object>(), null).ToString().Replace("[TKorrespondenz].", "");
                Assert.Equal(new[] { "Angebot", "Rechnung" }, letters.Select(expression, "Betreff").Select(r => (string)r["Betreff"]).ToArray());

                // without a customer: every letter, the search starts from the surname typed into the customer field
                kunde.GetType().GetProperty("PersonID").SetValue(kunde, 0, null);
                kunde.GetType().GetProperty("Nachname").SetValue(kunde, "Mustermann", null);
                Call(form, "searchTrigger_AnEmpfaenger_BeforeSearchCall", trigger, new CancelEventArgs());
                Assert.Null(F(settings, "Preselect"));
                Assert.Equal("Mustermann", F(trigger, "_InitialSearchText"));
            }
        }

        /// <summary>The rows of the window's search session (SearchSessionName) with the given "PluginId.SearchSessionName".</summary>
        IEnumerable<DataRow> Found(string set) => DbManager.CreateSearchSession(Manager, "view://localhost/Plugins/020_IxvoTiaWo5Korrespondenz/KIT." + set,
            IxvoTia.OfficeKit.Data.Conditions.Sorting.SORT.Empty).GetDataSet(IxvoTia.OfficeKit.Data.Conditions.Objects.CONST_LITERAL.TRUE_BOOL).Tables[0].Rows.Cast<DataRow>();

        [Fact]
        public void TheStandardLetterSearchesFindTheStoredStandardLetters()
        {
            using (IDbAccessHelpers db = Db.Open())
            {
                string[] text = { "KorrespondenzTextVorlagenTyp_FixedChoiceID", "Betreff", "SchluesselWorte", "Geloescht" };
                db.InsertData("TKorrespondenzTextVorlagen", text, new object[] { 2, null, null, false }, true);
                db.InsertData("TKorrespondenzTextVorlagen", text, new object[] { 1, "Hausmesse", "Einladung", false }, true);
            }
            // "Standardbrief..." (letter) and "bestehenden Standardbrief suchen..." (serial letter): the standard letter, not the template row
            foreach (string window in new[] { "KorrespondenzDiskret", "SerienKorrespondenz" })
                Assert.Equal(new[] { "Hausmesse Einladung" }, Found(window + ".KorrespondenzTemplateFull").Select(r => r["_v_fs_Betreff"] + " " + r["_v_fs_Schlüsselworte"]));
            // OK or a double click in the serial letter's search (the search's Ok answer) gives the standard letter's Betreff to the mask
            using (var form = (Form)Activator.CreateInstance(Window.Assembly.GetType("IxvoTia.Wo5.Korrespondenz.SerienKorrespondenz", true)))
            {
                var trigger = (OKDataBaseSearch.SearchTrigger)F(form, "searchTrigger_Template");
                Call(form, "searchTrigger_Template_SearchResultDataAvailable", trigger, new OKDataBaseSearch.SearchTrigger.SearchResultDataAvailableEventArgs(trigger, new IxvoTia.OfficeKit.Shared.DataBaseSearch.SearchResultInfos
                    { Action = IxvoTia.OfficeKit.Shared.DataBaseSearch.RequestedAction.Ok, ResultSet = Found("SerienKorrespondenz.KorrespondenzTemplateFull").First().Table.DataSet }));
                Assert.Equal("Hausmesse", ((Control)F(form, "Betreff")).Text);
            }
        }

        [Fact]
        public void TheLetterSearchesLeaveOutTheTypeTemplates()
        {
            using (IDbAccessHelpers db = Db.Open())
                db.InsertData("TKorrespondenz", new[] { "KorrespondenzTyp_FixedChoiceID", "Geloescht" }, new object[] { 2, false }, true);
            foreach (string set in new[] { "KorrespondenzFull", "KorrespondenzFast" })
                Assert.DoesNotContain(Found("KorrespondenzDiskret." + set), r => Convert.ToInt32(r["KorrespondenzTyp_FixedChoiceID"]) % 2 == 0);
        }
    }

    /// <summary>Kurzbrief (neu) behind the licence gate, in a domain of its own: a customer chosen, Kopie and Rücksprache ticked, OK.</summary>
    public sealed class ShortLetterTests : IDisposable
    {
        readonly AppDomain Domain = AppDomain.CreateDomain("Part020Short", null, new AppDomainSetup { ApplicationBase = AppDomain.CurrentDomain.BaseDirectory });

        public void Dispose()
        {
            AppDomain.Unload(Domain);
        }

        [Fact]
        public void AShortLettersTicksAreStored()
        {
            var In = (Inside)Domain.CreateInstanceAndUnwrap(typeof(Inside).Assembly.FullName, typeof(Inside).FullName);
            Assert.Equal((0x4 | 0x1000) + " 040 1", In.Tick());
        }

        public sealed class Inside : MarshalByRefObject
        {
            /// <summary>020's plug-in folder and the shared searches below the installation base, where the loader and the data-set URIs look.</summary>
            internal static void CopyPlugins()
            {
                foreach (string folder in new[] { "020_IxvoTiaWo5Korrespondenz", "KIT_Shared" })
                {
                    string into = Path.Combine(IxvoTia.OfficeKit.Helpers.OfficeKitHelpers.GetInstallationBasePath(), "Plugins", folder);
                    Directory.CreateDirectory(into);
                    foreach (string f in Directory.GetFiles(Path.Combine(Wo5Database.InstallDir, "Plugins", folder)))
                        File.Copy(f, Path.Combine(into, Path.GetFileName(f)), true);
                }
            }

            public string Tick()
            {
                const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;
                CopyPlugins();
                var db = new Wo5Database();
                int customer;
                using (IDbAccessHelpers h = db.Open())
                    customer = Convert.ToInt32(h.InsertData("TPerson", new[] { "PersonTyp_FixedChoiceID", "NachName", "Geloescht" }, new object[] { 1, "Mustermann", false }, true));
                LogOn.As("Part020", db.Connection);
                IxvoTia.OfficeKit.Plugin.PluginInterfaces.IDataBaseManager dbm;
                IxvoTia.OfficeKit.Plugin.PluginInterfaces.ISettingsManager sm;
                Loader loader = Part006.OwnDomainHost.Start(db, new[] { Path.Combine(IxvoTia.OfficeKit.Helpers.OfficeKitHelpers.GetInstallationBasePath(), "Plugins", "020_IxvoTiaWo5Korrespondenz", "IxvoTia.Wo5.Korrespondenz.dll"),
                    Path.Combine(Wo5Database.InstallDir, "Plugins", "KIT.GlobalTasks.dll") }, out dbm, out sm);
                var window = (IxvoTia.OfficeKit.Plugin.HandlingInterfaces.IModalDialogUIHandling)loader.CreatePluginInstance("KIT.KorrespondenzDiskret.NeuVonTemplate+Kurzbrief");
                var user = new Timer { Interval = 500 };
                user.Tick += (s, e) =>
                {
                    Form f = Application.OpenForms.Cast<Form>().FirstOrDefault(x => x.GetType().Name == "KorrespondenzDiskret" && x.Visible);
                    if (f == null) return;
                    user.Stop();
                    Func<string, object> field = n => f.GetType().GetField(n, Any).GetValue(f);
                    field("Kunde").GetType().GetProperty("PersonID").SetValue(field("Kunde"), customer);
                    field("Kunde").GetType().GetProperty("Fax").SetValue(field("Kunde"), "040 1");
                    foreach (string box in new[] { "Kopie", "Ruecksprache" })
                    {
                        ((CheckBox)field(box)).Checked = true;
                        f.GetType().GetMethod("CheckBox_Click", Any).Invoke(f, new[] { field(box), EventArgs.Empty });
                    }
                    ((Button)field("OkButtonOKSplit")).PerformClick();     // OK
                };
                user.Start();
                Part006.OwnDomainHost.Bounded("KIT.KorrespondenzDiskret.NeuVonTemplate+Kurzbrief", () => window.OpenModal());
                using (IDbAccessHelpers h = db.Open())
                    return Convert.ToString(h.ExecuteScalarExt("SELECT z.PNr FROM TKorrespondenzZusaetzeKurzbrief z INNER JOIN TKorrespondenz k ON k.KorrespondenzID = z.KorrespondenzID WHERE k.PersonID_Fremd = ?", customer))
                        + " " + h.ExecuteScalarExt("SELECT z.Fax FROM TKorrespondenzZusaetze z INNER JOIN TKorrespondenz k ON k.KorrespondenzID = z.KorrespondenzID WHERE k.PersonID_Fremd = ?", customer);
            }
        }
    }

    /// <summary>
    /// A letter's print service (KIT.KorrespondenzDiskret.Print+Brief, marshal type IPrintRemoter) made by the loader of 020's
    /// domain and taken in another domain, as the address list's letters page takes it (Loader.CreatePluginInstance).
    /// </summary>
    public sealed class LetterPrintServiceTests : IDisposable
    {
        readonly AppDomain Domain = AppDomain.CreateDomain("Part020Service", null, new AppDomainSetup { ApplicationBase = AppDomain.CurrentDomain.BaseDirectory });

        public void Dispose()
        {
            AppDomain.Unload(Domain);
        }

        [Fact]
        public void ALettersPrintServiceComesToAnotherDomainAsPluginAndPrintSession()
        {
            var In = (Inside)Domain.CreateInstanceAndUnwrap(typeof(Inside).Assembly.FullName, typeof(Inside).FullName);
            object service = RemotingServices.Unmarshal(In.Service());
            // the caller prints through it and presets the job on its print session
            Assert.True(service is IxvoTia.OfficeKit.Plugin.PluginInterfaces.IPlugin && service is IxvoTia.OfficeKit.Printing.IPrintRemoter && service is IxvoTia.OfficeKit.Printing.IPrintAdapter);
            ((IDisposable)service).Dispose();
        }

        public sealed class Inside : MarshalByRefObject
        {
            public ObjRef Service()
            {
                ShortLetterTests.Inside.CopyPlugins();
                var db = new Wo5Database();
                int letter;
                using (IDbAccessHelpers h = db.Open())
                    letter = Convert.ToInt32(h.InsertData("TKorrespondenz", new[] { "KorrespondenzTyp_FixedChoiceID", "Betreff", "Geloescht" }, new object[] { 1, "Angebot", false }, true));
                LogOn.As("Part020", db.Connection);
                IxvoTia.OfficeKit.Plugin.PluginInterfaces.IDataBaseManager dbm;
                IxvoTia.OfficeKit.Plugin.PluginInterfaces.ISettingsManager sm;
                Part006.OwnDomainHost.Start(db, new[] { Path.Combine(IxvoTia.OfficeKit.Helpers.OfficeKitHelpers.GetInstallationBasePath(), "Plugins", "020_IxvoTiaWo5Korrespondenz", "IxvoTia.Wo5.Korrespondenz.dll"),
                    Path.Combine(Wo5Database.InstallDir, "Plugins", "KIT.GlobalTasks.dll") }, out dbm, out sm);
                // the loader's answer to the request, as it crosses to the asking domain
                var request = (RequestPluginHandler)typeof(IxvoTia.OfficeKit.ErrorHandling.ErrorHandler).GetProperty("LocalRequestHandler", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
                return request("KIT.KorrespondenzDiskret.Print+Brief", new ParamContainer(new object[] { new IxvoTia.OfficeKit.DataBase.DataTableTyping.TypedTableTypedKey<IxvoTia.OfficeKit.DataBase.DataTableTyping.TKorrespondenz, int>(letter) }));
            }
        }
    }
}
