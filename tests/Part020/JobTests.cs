using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Remoting;
using System.Windows.Forms;
using IxvoTia.OfficeKit.Data;
using IxvoTia.OfficeKit.DataBase.DataTableTyping;
using IxvoTia.OfficeKit.Plugin;
using IxvoTia.OfficeKit.Plugin.HandlingInterfaces;
using IxvoTia.OfficeKit.Plugin.PluginInterfaces;
using IxvoTia.OfficeKit.Printing;
using IxvoTia.OfficeKit.RemoteLoader;
using IxvoTia.Tests.Part005;
using Xunit;

namespace IxvoTia.Tests.Part020
{
    /// <summary>
    /// 020's jobs behind the licence gate, driven as a user drives the windows: the e-mail window, as another window hands it a
    /// document (receiver, subject, attachment), is sent as e-mail from its Senden button (the first send creates the layout) and sent in the mail
    /// dialog: the List &amp; Label stand-in's mail goes as .eml with the attachment into the outbox, the window stores the letter with
    /// its send date and attachment. The serial letter window prints one letter per address of the chosen group.
    /// </summary>
    [Collection("Wo5 database")]
    public class JobTests : IDisposable
    {
        readonly AppDomain Domain;
        readonly Inside In;

        /// <summary>The job runs in a domain of its own (loader, print manager, statics), as 023's tests do.</summary>
        public JobTests()
        {
            Domain = AppDomain.CreateDomain("Part020", null, new AppDomainSetup { ApplicationBase = AppDomain.CurrentDomain.BaseDirectory });
            In = (Inside)Domain.CreateInstanceAndUnwrap(typeof(Inside).Assembly.FullName, typeof(Inside).FullName);
        }

        public void Dispose()
        {
            AppDomain.Unload(Domain);
        }

        [Fact]
        public void AnEmailWithAnAttachmentGoesAsMailFileWithTheAttachmentIntoTheOutbox()
        {
            string[] r = In.SendMail();
            Assert.Equal("True", r[0]);         // the Senden button is shown
            Assert.Contains("From: buero@eigner.example", r[1]);
            Assert.Contains("To: klaus@mustermann.example", r[1]);
            Assert.Contains("filename=Angebot.txt", r[1]);
            Assert.Contains("Subject: =?utf-8?Q?Angebot=20Gartenm=C3=B6bel?=", r[1]);     // the letter's Betreff
            // the letter is stored with its recipient, send date and attachment
            Assert.Equal(new[] { "5", DateTime.Today.ToShortDateString(), "Angebot.txt" }, r.Skip(2).ToArray());
        }

        [Fact]
        public void ASerialLetterGoesToEveryAddressOfTheGroup()
        {
            string[] r = In.SerialLetter();
            // the two customers are listed (not the templates of the group) above the Detaildaten bar, whose button opens the
            // selected customer (no delete-flag column); each gets a letter of its own with the own company's print options and sender line, no error is shown
            Assert.Equal(new[] { "5,7", "above the bar", "KIT.PersonDiskret.Bearbeiten+Kunde 5", "Print_AbsenderHeaderData: False", "Print_Fusszeilen: False",
                "Print_AbsenderFaxData: True", "Anschrift Absender kurz: Eigner · Berlin", "5 Einladung Hausmesse", "7 Einladung Hausmesse" }, r);
        }

        [Fact]
        public void ALetterPrintedAgainAndAfterItsMailCarriesItsRecipientEachTime()
        {
            Assert.Equal(new[] { "Eigner, Mustermann", "Eigner, Mustermann", "Eigner, Mustermann" }, In.PrintLetterAgain());
        }

        [Fact]
        public void ALetterSwitchedToAnotherCustomerIsPrintedForItAfterTheRefresh()
        {
            Assert.Equal(new[] { "Mustermann Mustermann", "Musterfrau Musterfrau" }, In.PrintLetterForAnotherCustomer());
        }

        [Fact]
        public void ALetterCarriesTheOwnCompanysStoredLogo()
        {
            Assert.Equal(new[] { "Logo: System.Byte[]", "LogoDPI: 150" }, In.PrintLetterWithLogo());
        }

        [Fact]
        public void ALetterPrintedBeforeAnOwnCompanyIsStandardCarriesTheFirstOwnCompanyAndGoesOnTheDaysList()
        {
            // the day's address print list gets the customer under the own person the letter was written with (none chosen: -1)
            Assert.Equal(new[] { "Firma: Eigner Software GmbH", "-1 5" }, In.PrintLetterWithoutStandard());
        }

        [Fact]
        public void ALetterPrintedWithoutAnyOwnCompanyShowsTheProgramsBoxAndPrints()
        {
            // a new database before Eigene Daten: the box of no own data, no exception, a letter with an empty sender
            Assert.Equal(new[] { "Keine Eigenpersonen Daten gefunden!", "Firma: " }, In.PrintLetterWithoutOwnCompany());
        }

        [Fact]
        public void AFaxGoesOnTheFaxToTheCustomersNumber()
        {
            Assert.Equal(new[] { "Fax: 089 7654321" }, In.SendFax());
        }

        [Fact]
        public void AStandardLetterMadeEditedAndCopiedInTheLettersSearchGoesIntoTheLetterAndTheSerialLetter()
        {
            Assert.Equal(new[] { "Hausmesse|Einladung|wir laden Sie ein.", "Hausmesse 2027|Einladung|wir laden Sie ein.",
                "Hausmesse 2027|Einladung|wir laden Sie ein. / Hausmesse 2027|Einladung Messe|wir laden Sie ein.",
                "Hausmesse 2027 wir laden Sie ein.", "Betreff: Hausmesse 2027", "wir laden Sie ein.", "Hausmesse 2027 wir laden Sie ein." }, In.StandardLetter());
        }

        [Fact]
        public void TheSerialLetterListShowsARatedCustomersRatingPicture()
        {
            Assert.Equal(new[] { "5 1", "7 2" }, In.SerialLetterRatingPictures());
        }

        [Fact]
        public void ARefreshFromAnotherThreadWhileTheSerialLettersLetterSavesWaitsNot()
        {
            Assert.True(In.SerialLetterRefreshDuringSave());
        }

        public sealed class Inside : MarshalByRefObject
        {
        const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;

        public Inside()
        {
            // the stand-ins (combit.ListLabel12) are in the install folder
            AppDomain.CurrentDomain.AssemblyResolve += (s, e) =>
            {
                string file = Path.Combine(Wo5Database.InstallDir, new AssemblyName(e.Name).Name + ".dll");
                return File.Exists(file) ? Assembly.LoadFrom(file) : null;
            };
        }

        static object F(object o, string n)
        {
            for (Type t = o.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(n, Any | BindingFlags.DeclaredOnly);
                if (f != null) return f.GetValue(o);
                PropertyInfo p = t.GetProperty(n, Any | BindingFlags.DeclaredOnly);
                if (p != null) return p.GetValue(o, null);
            }
            throw new MissingMemberException(o.GetType().Name, n);
        }

        static void Step(int ms, Action a)
        {
            var t = new Timer { Interval = ms };
            t.Tick += (s, e) => { t.Stop(); a(); };
            t.Start();
        }

        Wo5Database Db;
        RequestPluginHandler create;
        FrameworksGlobalObjects Bag;
        readonly List<string> Requested = new List<string>();
        readonly List<string> Errors = new List<string>();

        /// <summary>
        /// Behind the licence gate: a database by 001's code with two customers (5, 7) and the own company (6) after the address templates (1-4), the loader with the
        /// framework, 001, the business-logic tasks, 023 and 020, the data-base and settings managers created through it (as the host
        /// does), the own company chosen as the start's CheckSettings chooses it, and a stored letterhead.
        /// </summary>
        void Start()
        {
            Db = new Wo5Database();
            using (IDbAccessHelpers h = Db.Open())
            {
                string[] person = { "PersonTyp_FixedChoiceID", "Anrede", "VorName", "NachName", "Firma", "Geloescht" };
                h.InsertData("TPerson", person, new object[] { 1, "Herr", "Klaus", "Mustermann", "Mustermann GmbH", false }, true);
                h.InsertData("TPerson", person, new object[] { 7, "Herr", "Otto", "Eigner", "Eigner Software GmbH", false }, true);
                h.InsertData("TPerson", person, new object[] { 1, "Frau", "Erika", "Musterfrau", "Musterfrau KG", false }, true);
                h.InsertData("TPersonFremdZusaetze", new[] { "PersonID", "Nummer" }, new object[] { 5, "K-1001" }, true);
                h.InsertData("TPersonFremdZusaetze", new[] { "PersonID", "Nummer" }, new object[] { 7, "K-1002" }, true);
                h.InsertData("TPersonEigenZusaetze", new[] { "PersonID" }, new object[] { 6 }, true);
                h.InsertData("TPersonKommunikationsDaten", new[] { "PersonID", "Email" }, new object[] { 5, "klaus@mustermann.example" }, true);
                h.InsertData("TPersonKommunikationsDaten", new[] { "PersonID", "Email" }, new object[] { 6, "buero@eigner.example" }, true);
            }
            // the plug-ins of the job with the definitions and business logic they read, below the program's base folder (their data
            // set addresses are relative to it)
            string plugins = Path.Combine(IxvoTia.OfficeKit.Helpers.OfficeKitHelpers.GetInstallationBasePath(), "Plugins");
            foreach (string folder in new[] { "KIT_Shared", "020_IxvoTiaWo5Korrespondenz", "023_IxvoTia" })
            {
                Directory.CreateDirectory(Path.Combine(plugins, folder));
                foreach (string f in Directory.GetFiles(Path.Combine(Wo5Database.InstallDir, "Plugins", folder)).Where(f => !f.EndsWith(".ConfigPack")))
                    File.Copy(f, Path.Combine(plugins, folder, Path.GetFileName(f)), true);
            }
            File.Copy(Path.Combine(Wo5Database.InstallDir, "Plugins", "KIT.GlobalTasks.dll"), Path.Combine(plugins, "KIT.GlobalTasks.dll"), true);
            LogOn.As(Db.Connection, Db.Connection);
            // the print's recipient/own-company sessions are made once per process, for the database then selected
            foreach (string s in new[] { "_PersonFremdSession", "_PersonEigenSession", "_PersonEigenHistorieSession" })
                typeof(IxvoTia.OfficeKit.Shared.PrintJobPersonEigenFremdHandling).GetField(s, Any).SetValue(null, null);

            // the loader with the plug-ins of the job, the required components created through it, as the host does
            Loader loader = Loader.GetLocalLoader();
            var infos = new List<PluginHostInfo>();
            foreach (string dll in new[] { typeof(Loader).Assembly.Location, Db.Part001.Location, Path.Combine(plugins, "KIT.GlobalTasks.dll"),
                Path.Combine(plugins, "023_IxvoTia", "IxvoTia.Wo5.PrintManager.dll"), Path.Combine(plugins, "020_IxvoTiaWo5Korrespondenz", "IxvoTia.Wo5.Korrespondenz.dll") })
                infos.AddRange(loader.Load(dll).PluginInfo);
            object host = typeof(Loader).Assembly.GetType("IxvoTia.OfficeKit.ComponentManager", true).GetMethod("GetInstance", Any).Invoke(null, null);
            ObjRef dbmRef = null;
            create = (id, p) =>
            {
                if (id == "#Internal.ShowError")
                    Errors.Add("" + ((object[])p)[2]);
                if (id.StartsWith("#"))
                    return (ObjRef)host.GetType().GetMethod("RemoteLoader_PluginCreationRequested", Any).Invoke(host, new object[] { id, p });
                if (id == "KIT.DataBaseManager.Default" && dbmRef != null)
                    return dbmRef;
                Requested.Add(id + " " + string.Join(",", ((object[])p).OfType<TableKey>().Select(k => "" + k.Key)));
                PluginHostInfo info = infos.FirstOrDefault(i => i.InitInfo.PluginCreationId == id);
                return info == null ? null : loader.GetPlugin(new CreationParams(info, p));
            };
            typeof(IxvoTia.OfficeKit.ErrorHandling.ErrorHandler).GetField("CallToLocalErrorHandler", Any).SetValue(null, null);
            typeof(IxvoTia.OfficeKit.ErrorHandling.ErrorHandler).GetEvent("CallToLocalErrorHandler").AddEventHandler(null, create);
            var bag = Bag = new FrameworksGlobalObjects();
            loader.ObjectBag = bag;
            dbmRef = create("KIT.DataBaseManager.Default", new ParamContainer(new object[] { IxvoTia.OfficeKit.Logon.PrincipalAccess.SelectedDataBase }));
            bag.DataBaseManager = (IDataBaseManager)RemotingServices.Unmarshal(dbmRef);
            bag.ConfiguratonManager = (ISettingsManager)RemotingServices.Unmarshal(create("KIT.SettingsManager.Default", new ParamContainer(new object[0])));
            bag.DataBaseManager.Initialize(null, bag);
            bag.ConfiguratonManager.Initialize(null, bag);
            SettingsManager.SetInstance(bag.ConfiguratonManager);
            bag.ConfiguratonManager.SetSetting(SettingsManager.GlobalSetting.StandardEigenPerson, 6);
            // a stored letterhead, as the letterhead window stores it
            Type adapter = AppDomain.CurrentDomain.GetAssemblies().First(a => a.GetName().Name == "IxvoTia.Wo5.PrintManager").GetType("IxvoTia.Wo5.PrintManager.LL12PrintAdapter", true);
            object page = Activator.CreateInstance(adapter.GetNestedType("ReportContainer", Any), true);
            page.GetType().GetField("ReportFile", Any).SetValue(page, System.Text.Encoding.UTF8.GetBytes("List & Label stand-in project List\r\n"));
            MethodInfo store = adapter.GetMethod("SetPageReport", Any);
            store.Invoke(null, new[] { Enum.Parse(store.GetParameters()[0].ParameterType, "List"), page });

        }

        static readonly List<string> Boxes = new List<string>();

        /// <summary>The user answers: Yes to a question (create the layout), OK to any notice or name, "Senden" in the mail dialog.</summary>
        static Timer User()
        {
            var user = new Timer { Interval = 500 };
            user.Tick += (s, e) =>
            {
                foreach (Form f in Application.OpenForms.Cast<Form>().ToList())
                {
                    if (!f.Visible || !f.Modal || f is IPlugin) continue;
                    if (f.GetType().Name == "EmailDialog")
                        f.Controls.OfType<Button>().First(b => b.Text == "Senden").PerformClick();
                    else
                    {
                        FieldInfo text = f.GetType().GetField("msgbox_text", Any);
                        if (text != null && !Boxes.Contains("" + text.GetValue(f))) Boxes.Add("" + text.GetValue(f));
                        f.DialogResult = text != null && ("" + text.GetValue(f)).Contains("?") ? DialogResult.Yes : DialogResult.OK;
                    }
                }
            };
            user.Start();
            // a test that goes wrong must not wait for ever (a window may refuse to close)
            Step(120000, () => { foreach (Form f in Application.OpenForms.Cast<Form>().ToList()) f.Dispose(); });
            return user;
        }

        public string[] SendMail()
        {
            Start();
            string outbox = Path.Combine(IxvoTia.OfficeKit.Helpers.OfficeKitHelpers.GetApplicationDataPath(IxvoTia.Wo5.Constants.Wo5Consts.PrgSectionBase), "Postausgang");
            DateTime start = DateTime.Now.AddSeconds(-1);

            var results = new List<object>();
            Timer user = User();
            // the window as another window hands it a document to send
            var window = (Form)RemotingServices.Unmarshal(create("KIT.KorrespondenzDiskret.NeuVonTemplate+EMail", new ParamContainer(new object[] {
                new TypedTableTypedKey<TPerson, int>(5), "Angebot Gartenmöbel", new Dictionary<string, byte[]> { { "Angebot.txt", System.Text.Encoding.UTF8.GetBytes("Angebot 4711: 12 Gartenstühle") } }, null })));
            // the user sends through the window's Senden button, whose menu is built as it gets the focus
            var send = (IxvoTia.Wo5.GUITools.OKSplitButton)F(window, "OkButtonSendSplit");
            // the first creates the layout, the second sends; each after the one before has ended, then the window closes
            int mails = 0;
            Action mail = null;
            mail = () => window.BeginInvoke((Action)(() =>
            {
                results.Add(send.KryptonCommand.Visible);
                window.GetType().GetMethod("OkButtonPrintSend_GotFocus", Any).Invoke(window, new object[] { send, EventArgs.Empty });
                send.KitContextMenuItems.Items.OfType<IxvoTia.OfficeKit.Krypton.Toolkit.KryptonContextMenuItem>().First(i => i.Text == "Als EMail senden").PerformClick();
                if (++mails < 2) Step(2000, mail); else window.Close();
            }));
            Step(4000, mail);
            Part006.OwnDomainHost.Bounded("KIT.KorrespondenzDiskret.NeuVonTemplate+EMail", () => ((IModalDialogUIHandling)window).OpenModal(), 5);
            user.Stop();

            var r = new List<string> { "" + results.Last() };
            r.Add(File.ReadAllText(Directory.GetFiles(outbox, "*.eml").Single(f => File.GetLastWriteTime(f) >= start)));
            using (IDbAccessHelpers h = Db.Open())
            {
                DataTable sent = h.DbQueryTable("SELECT K.PersonID_Fremd, Z.DatumVersand, A.Beschreibung FROM (TKorrespondenz K LEFT JOIN TKorrespondenzZusaetze Z ON K.KorrespondenzID = Z.KorrespondenzID) LEFT JOIN TAttachment A ON K.KorrespondenzID = A.KorrespondenzID WHERE K.KorrespondenzTyp_FixedChoiceID IN (1, 3, 5, 7)");
                foreach (DataRow row in sent.Rows)
                    r.AddRange(new[] { "" + row[0], row[1] is DateTime ? ((DateTime)row[1]).ToShortDateString() : "" + row[1], "" + row[2] });
            }
            Db.Dispose();
            return r.ToArray();
        }

        /// <summary>The user chooses an entry of the window's Drucken or Senden menu, which is built as the button gets the focus.</summary>
        static void Choose(Form Window, string Button, string Entry)
        {
            var button = (IxvoTia.Wo5.GUITools.OKSplitButton)F(Window, Button);
            Window.GetType().GetMethod("OkButtonPrintSend_GotFocus", Any).Invoke(Window, new object[] { button, EventArgs.Empty });
            button.KitContextMenuItems.Items.OfType<IxvoTia.OfficeKit.Krypton.Toolkit.KryptonContextMenuItem>().First(i => i.Text == Entry).PerformClick();
        }

        /// <summary>
        /// A new letter of the kind (Brief, Fax) to customer 5, as another window hands it, and the user's jobs from its Drucken and
        /// Senden menus one after another (the first creates the layout): the lines of each output on the stand-in's printer and fax.
        /// </summary>
        string[][] Jobs(string Kind, params string[] Entries)
        {
            DateTime start = DateTime.Now.AddSeconds(-1);
            Timer user = User();
            var window = (Form)RemotingServices.Unmarshal(create("KIT.KorrespondenzDiskret.NeuVonTemplate+" + Kind, new ParamContainer(new object[] {
                new TypedTableTypedKey<TPerson, int>(5), "Angebot Gartenmöbel", new Dictionary<string, byte[]>(), null })));
            var jobs = new Queue<string>(Entries);
            Action next = null;
            next = () =>
            {
                if (jobs.Count == 0) { window.Close(); return; }
                string job = jobs.Dequeue();
                if (job == "Kunde 7")
                    window.BeginInvoke((Action)(() =>
                    {
                        // the user picks customer 7 in the search; the settings manager's check (each minute in the program) comes a second later
                        object kunde = F(window, "Kunde");
                        kunde.GetType().GetProperty("PersonID").SetValue(kunde, 7, null);
                        kunde.GetType().GetMethod("OnSearchSuccessful", Any).Invoke(kunde, null);
                        Bag.ConfiguratonManager.SetSetting(SettingsManager.GlobalSetting.SettingsRefreshAfter, 1);
                    }));
                else
                {
                    // the next job after this one has ended
                    window.BeginInvoke((Action)(() => { Choose(window, job == "Drucken" ? "OkButtonPrintSplit" : "OkButtonSendSplit", job); Step(5000, next); }));
                    return;
                }
                Step(5000, next);
            };
            Step(4000, next);
            Part006.OwnDomainHost.Bounded("KIT.KorrespondenzDiskret.NeuVonTemplate+" + Kind, () => ((IModalDialogUIHandling)window).OpenModal(), 5);
            user.Stop();
            string home = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            return new[] { "ListLabel12 printer", "ListLabel12 fax" }.Select(d => Path.Combine(home, d)).Where(Directory.Exists)
                .SelectMany(d => Directory.GetFiles(d).Where(f => File.GetLastWriteTime(f) >= start).OrderBy(f => f.Length).ThenBy(f => f))
                .Select(File.ReadAllLines).ToArray();
        }

        /// <summary>
        /// A letter printed, printed again, sent as e-mail and printed once more from the same window: the own company's and the
        /// recipient's name in each print, as the print takes them through the letter's relations.
        /// </summary>
        public string[] PrintLetterAgain()
        {
            Start();
            // the settings manager's check for data changed elsewhere (each minute in the program) runs each second: its refresh
            // of the saved letter reaches the window between the jobs
            Bag.ConfiguratonManager.SetSetting(SettingsManager.GlobalSetting.SettingsRefreshAfter, 1);
            string[][] prints = Jobs("Brief", "Drucken", "Drucken", "Drucken", "Als EMail senden", "Drucken");
            Bag.ConfiguratonManager.SetSetting(SettingsManager.GlobalSetting.SettingsRefreshAfter, 60);
            Db.Dispose();
            Func<string[], string, string> name = (lines, person) => lines.First(l => l.StartsWith("TKorrespondenz.Person(" + person + ")@TPerson" + person + "Zusaetze.Person:Nachname: ")).Split(':').Last().Trim();
            return prints.Select(l => name(l, "Eigen") + ", " + name(l, "Fremd")).Concat(Errors).ToArray();
        }

        /// <summary>
        /// A letter printed to customer 5 (the first print makes the layout), switched to customer 7 and, after the refresh of the stored letter, printed again: the
        /// recipient's name of each print, through the letter's relation and as Dokument.Fremddaten.
        /// </summary>
        public string[] PrintLetterForAnotherCustomer()
        {
            Start();
            string[][] prints = Jobs("Brief", "Drucken", "Drucken", "Kunde 7", "Drucken");
            Bag.ConfiguratonManager.SetSetting(SettingsManager.GlobalSetting.SettingsRefreshAfter, 60);
            Db.Dispose();
            return prints.Select(l => string.Join(" ", l.Where(x => x.StartsWith("TKorrespondenz.Person(Fremd)@TPersonFremdZusaetze.Person:Nachname: ") || x.StartsWith("Dokument.Fremddaten.Nachname: "))
                .Select(x => x.Split(':').Last().Trim()))).Concat(Errors).ToArray();
        }

        /// <summary>A letter printed for the own company with a logo stored as Eigene Daten stores it: the print's logo lines (the stand-in writes the stored bytes as System.Byte[], the 1x1 default as System.Drawing.Bitmap).</summary>
        public string[] PrintLetterWithLogo()
        {
            Start();
            var png = new MemoryStream();
            new System.Drawing.Bitmap(120, 60).Save(png, System.Drawing.Imaging.ImageFormat.Png);
            using (IDbAccessHelpers h = Db.Open())
                h.UpdateData("TPersonEigenZusaetze", "WHERE [PersonID] = 6", new[] { "Logo", "Logo_DPI" }, new object[] { png.ToArray(), 150 }, null);
            string[] printed = Jobs("Brief", "Drucken", "Drucken").Last();
            Db.Dispose();
            return printed.Where(l => l.StartsWith("Dokument.Eigendaten.Logo")).Select(l => l.Substring("Dokument.Eigendaten.".Length)).Concat(Errors).ToArray();
        }

        /// <summary>A letter printed while no own company is the standard (the first one just made, before "Standard" or a restart): the print's own company name.</summary>
        public string[] PrintLetterWithoutStandard()
        {
            Start();
            Bag.ConfiguratonManager.SetSetting(SettingsManager.GlobalSetting.StandardEigenPerson, -1);
            string[] printed = Jobs("Brief", "Drucken", "Drucken").Last();
            DataTable listed;
            using (IDbAccessHelpers h = Db.Open())
                listed = h.DbQueryTable("SELECT DISTINCT PersonID_Eigen, PersonID_Fremd FROM TTagesDruckliste");
            Db.Dispose();
            return printed.Where(l => l.StartsWith("Dokument.Eigendaten.Firma")).Select(l => l.Substring("Dokument.Eigendaten.".Length))
                .Concat(listed.Rows.Cast<DataRow>().Select(r => r[0] + " " + r[1])).Concat(Errors).ToArray();
        }

        /// <summary>A letter printed with no own company at all (none made yet): the boxes shown, the print's own company name.</summary>
        public string[] PrintLetterWithoutOwnCompany()
        {
            Start();
            Bag.ConfiguratonManager.SetSetting(SettingsManager.GlobalSetting.StandardEigenPerson, -1);
            using (IDbAccessHelpers h = Db.Open())
                h.UpdateData("TPerson", "WHERE [PersonID] = 6", new[] { "PersonTyp_FixedChoiceID" }, new object[] { 1 }, null);
            string[][] printed = Jobs("Brief", "Drucken", "Drucken");
            Db.Dispose();
            return Boxes.Where(b => !b.Contains("?")).Concat(printed.Last().Where(l => l.StartsWith("Dokument.Eigendaten.Firma")).Select(l => l.Substring("Dokument.Eigendaten.".Length))).Concat(Errors).ToArray();
        }

        /// <summary>A fax to customer 5, whose fax number is stored, sent from its window: the first line of each output.</summary>
        public string[] SendFax()
        {
            Start();
            using (IDbAccessHelpers h = Db.Open())
                h.UpdateData("TPersonKommunikationsDaten", "WHERE [PersonID] = 5", new[] { "Fax" }, new object[] { "089 7654321" }, null);
            string[][] sent = Jobs("Fax", "Als Fax senden", "Als Fax senden");
            Db.Dispose();
            return sent.Select(l => l[0]).Concat(Errors).ToArray();
        }

        public string[] SerialLetter()
        {
            Start();
            using (IDbAccessHelpers h = Db.Open())
                // the customers 5 and 7 (made in the Kunde (neu) window) are in the group of all addresses (1), as the templates they copy
            {
                foreach (int person in new[] { 5, 7 })
                    h.InsertData("TPersonGruppenZuordnung", new[] { "PersonID", "PersonGruppe_FixedChoiceID" }, new object[] { person, 1 }, true);
                // the own company's print options and sender line, as Eigene Daten stores them
                h.UpdateData("TPersonEigenZusaetze", "WHERE [PersonID] = 6", new[] { "Print_AbsenderHeaderData", "Print_Fusszeilen", "Print_AbsenderFaxData", "AnschriftAbsenderKurz" },
                    new object[] { false, false, true, "Eigner · Berlin" }, null);
            }
            string printer = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "ListLabel12 printer");
            DateTime start = DateTime.Now.AddSeconds(-1);
            Timer user = User();
            var window = (Form)RemotingServices.Unmarshal(create("KIT.SerienKorrespondenz.Allgemein", new ParamContainer(new object[0])));
            var r = new List<string>();
            Action<string> choose = name =>
            {
                object bar = F(window, "OkPreselectBarMaster");
                var list = (System.Collections.IList)F(F(bar, "SessionState"), "ConditionSource");
                var combo = (ComboBox)F(bar, "OkComboBoxPreselect");
                combo.SelectedIndex = Enumerable.Range(0, list.Count).First(i => "" + F(list[i], "DisplayText") == name);
                bar.GetType().GetMethod("OkComboBoxPreselect_SelectionChangeCommitted", Any).Invoke(bar, new object[] { combo, EventArgs.Empty });
            };
            // the user empties the list ("Keine Fremdadressen") and takes all addresses again, ticks them, writes subject and text and prints
            Step(8000, () => choose("Keine Fremdadressen"));
            Step(12000, () =>
            {
                choose("Alle Fremdadressen");
                Step(4000, () =>
                {
                    var rows = ((DataSet)window.GetType().GetMethod("GetDataSet", Any, null, new[] { typeof(string) }, null).Invoke(window, new object[] { "Serienbrief" })).Tables[0].Rows;
                    r.Add(string.Join(",", rows.Cast<DataRow>().Select(x => "" + x["PersonID"])));
                    var grid = (Control)F(window, "DGVMainPersonen");
                    r.Add((grid.Bottom <= ((Control)F(window, "OkDetailButtonBar")).Top ? "above the bar" : grid.Bounds + " under the bar")
                        + string.Concat(((DataGridView)grid).Columns.Cast<DataGridViewColumn>().Where(c => c.Visible && c.DataPropertyName.EndsWith("Geloescht")).Select(c => " " + c.DataPropertyName)));
                    Requested.Clear();
                    window.GetType().GetMethod("CmdEditDetail_Execute", Any).Invoke(window, new object[] { null, EventArgs.Empty });
                    r.AddRange(Requested);
                    foreach (DataRow row in rows)
                        row["_vw_f_X"] = true;
                    ((Control)F(window, "Betreff")).Text = "Einladung Hausmesse";
                    ((Control)F(F(window, "Editor"), "RtfBox")).Text = "wir laden Sie herzlich zu unserer Hausmesse ein.";
                    MethodInfo print = window.GetType().GetMethod("CmdPrint_Execute", Any);
                    // the first print creates the layout, the second prints a letter per address: the user's second click comes when the
                    // first print is done (its boxes keep the window disabled), not after a fixed time that a slow first print outlasts
                    window.BeginInvoke((Action)(() =>
                    {
                        print.Invoke(window, new object[] { null, EventArgs.Empty });
                        Step(1000, () =>
                        {
                            print.Invoke(window, new object[] { null, EventArgs.Empty });
                            Step(1000, () => window.Close());
                        });
                    }));
                });
            });
            Part006.OwnDomainHost.Bounded("KIT.SerienKorrespondenz.Allgemein", () => ((IModalDialogUIHandling)window).OpenModal(), 5);
            user.Stop();
            string letter = File.ReadAllText(Directory.GetFiles(printer, "*Brief*.txt").First(f => File.GetLastWriteTime(f) >= start));
            foreach (string option in new[] { "Print_AbsenderHeaderData", "Print_Fusszeilen", "Print_AbsenderFaxData", "Anschrift Absender kurz" })
                r.Add(letter.Split('\n').First(l => l.StartsWith("Dokument.Eigendaten." + option)).Substring("Dokument.Eigendaten.".Length).TrimEnd('\r'));
            using (IDbAccessHelpers h = Db.Open())
            {
                // (under load the last letter's save may still be on its way: up to 20 seconds)
                string sql = "SELECT PersonID_Fremd, Betreff FROM TKorrespondenz WHERE KorrespondenzTyp_FixedChoiceID IN (1, 3, 5, 7) ORDER BY PersonID_Fremd";
                for (int i = 0; i < 40 && h.DbQueryTable(sql).Rows.Count < 2; i++) { Application.DoEvents(); System.Threading.Thread.Sleep(500); }
                foreach (DataRow row in h.DbQueryTable(sql).Rows)
                    r.Add(row[0] + " " + row[1]);
            }
            Db.Dispose();
            return r.Concat(Errors).ToArray();
        }

        /// <summary>The serial letter's list of all addresses with customer 5 rated Gesperrt, 7 Normal: each row's BewPic, its centre's colour numbered as first seen, "-" when nothing shows.</summary>
        public string[] SerialLetterRatingPictures()
        {
            Start();
            using (IDbAccessHelpers h = Db.Open())
                foreach (int person in new[] { 5, 7 })
                {
                    h.InsertData("TPersonGruppenZuordnung", new[] { "PersonID", "PersonGruppe_FixedChoiceID" }, new object[] { person, 1 }, true);
                    h.UpdateData("TPersonFremdZusaetze", "WHERE [PersonID] = " + person, new[] { "PersonBewertung_FixedChoiceID" }, new object[] { person == 5 ? 3 : 1 }, null);
                }
            var window = (Form)RemotingServices.Unmarshal(create("KIT.SerienKorrespondenz.Allgemein", new ParamContainer(new object[0])));
            var shown = new List<string>();
            Step(6000, () =>
            {
                object bar = F(window, "OkPreselectBarMaster");
                var list = (System.Collections.IList)F(F(bar, "SessionState"), "ConditionSource");
                var combo = (ComboBox)F(bar, "OkComboBoxPreselect");
                combo.SelectedIndex = Enumerable.Range(0, list.Count).First(i => "" + F(list[i], "DisplayText") == "Alle Fremdadressen");
                bar.GetType().GetMethod("OkComboBoxPreselect_SelectionChangeCommitted", Any).Invoke(bar, new object[] { combo, EventArgs.Empty });
                Step(4000, () =>
                {
                    var grid = (DataGridView)F(window, "DGVMainPersonen");
                    var rows = ((DataSet)window.GetType().GetMethod("GetDataSet", Any, null, new[] { typeof(string) }, null).Invoke(window, new object[] { "Serienbrief" })).Tables[0].Rows;
                    var colours = new List<System.Drawing.Color>();
                    for (int i = 0; i < grid.Rows.Count; i++)
                    {
                        var image = (System.Drawing.Bitmap)grid.Rows[i].Cells["BewertungPic"].FormattedValue;
                        System.Drawing.Color centre = image.GetPixel(image.Width / 2, image.Height / 2);
                        if (centre.A != 0 && !colours.Contains(centre)) colours.Add(centre);
                        shown.Add(rows[i]["PersonID"] + " " + (centre.A == 0 ? "-" : (colours.IndexOf(centre) + 1).ToString()));
                    }
                    window.Close();
                });
            });
            // a test that goes wrong must not wait for ever
            Step(60000, () => window.Dispose());
            Part006.OwnDomainHost.Bounded("KIT.SerienKorrespondenz.Allgemein", () => ((IModalDialogUIHandling)window).OpenModal(), 5);
            Db.Dispose();
            return shown.Concat(Errors).ToArray();
        }

        /// <summary>
        /// Brief (neu) to customer 5 and its "Standardbrief..." search as the search runs the user's Neu..., Bearbeiten and Neu
        /// als Kopie (OKDataBaseSearch's RequestNewRecord/RequestEditRecord with the search's answer): the standard letter window
        /// the loader makes for it gets Betreff, Schlüsselworte and text, then a new Betreff, then new Schlüsselworte, OK each. The
        /// search's rows after each; the copy chosen with OK fills the letter, which is printed, and the serial letter.
        /// </summary>
        public string[] StandardLetter()
        {
            Start();
            DateTime start = DateTime.Now.AddSeconds(-1);
            Timer user = User();
            var window = (Form)RemotingServices.Unmarshal(create("KIT.KorrespondenzDiskret.NeuVonTemplate+Brief", new ParamContainer(new object[] {
                new TypedTableTypedKey<TPerson, int>(5), null, new Dictionary<string, byte[]>(), null })));
            var r = new List<string>();
            var search = (IxvoTia.Wo5.GUITools.OKDataBaseSearch)F(window, "DataBaseSearch_Templates");
            var trigger = (IxvoTia.Wo5.GUITools.OKDataBaseSearch.SearchTrigger)F(window, "searchTrigger_Standardbrief");
            var settings = search.Settings;
            settings.SearchSession = search.SearchDataSetConfig_Full.SearchSession;
            // the search's rows: Betreff|Schlüsselworte|text
            Func<DataTable> found = () => settings.SearchSession.GetDataSet(IxvoTia.OfficeKit.Data.Conditions.Objects.CONST_LITERAL.TRUE_BOOL).Tables[0];
            Func<int, DataSet> chosen = key =>
            {
                DataTable all = found(), one = all.Clone();
                one.ImportRow(all.Rows.Cast<DataRow>().First(x => (int)x["KorrespondenzTextVorlagenID"] == key));
                var set = new DataSet();
                set.Tables.Add(one);
                return set;
            };
            Action listed = () => r.Add(string.Join(" / ", found().Rows.Cast<DataRow>().OrderBy(x => (int)x[0]).Select(x => x["_v_fs_Betreff"] + "|" + x["_v_fs_Schlüsselworte"] + "|" + new RichTextBox { Rtf = "" + x["_i_Text"] }.Text.TrimEnd())));
            // the user in the standard letter window: the fields, then OK
            Action<Action<Func<string, Control>>> typing = steps =>
            {
                var t = new Timer { Interval = 500 };
                t.Tick += (s, e) =>
                {
                    Form f = Application.OpenForms.Cast<Form>().FirstOrDefault(x => x.GetType().Name == "KorrespondenzVorlage" && x.Visible);
                    if (f == null) return;
                    t.Stop();
                    steps(n => (Control)F(f, n));
                    ((Button)F(f, "OkButtonOK")).PerformClick();
                };
                t.Start();
            };
            MethodInfo requestNew = search.GetType().GetMethod("RequestNewRecord", Any), requestEdit = search.GetType().GetMethod("RequestEditRecord", Any);
            Func<IxvoTia.OfficeKit.Shared.DataBaseSearch.RequestedAction, DataSet, IxvoTia.OfficeKit.Shared.DataBaseSearch.SearchResultInfos> answer = (action, set) =>
                new IxvoTia.OfficeKit.Shared.DataBaseSearch.SearchResultInfos { Action = action, ResultSet = set };
            Step(4000, () => window.BeginInvoke((Action)(() =>
            {
                // Neu...: nothing chosen
                typing(field => { field("Betreff").Text = "Hausmesse"; field("SchluesselWorte").Text = "Einladung"; ((Control)F(field("Editor"), "RtfBox")).Text = "wir laden Sie ein."; });
                requestNew.Invoke(search, new object[] { trigger, answer(IxvoTia.OfficeKit.Shared.DataBaseSearch.RequestedAction.New, null), settings });
                int made = settings.PrimaryKey;
                listed();
                // Bearbeiten on it
                typing(field => field("Betreff").Text = "Hausmesse 2027");
                requestEdit.Invoke(search, new object[] { trigger, answer(IxvoTia.OfficeKit.Shared.DataBaseSearch.RequestedAction.Edit, chosen(made)), settings });
                listed();
                // Neu... with it chosen: Neu als Kopie
                typing(field => field("SchluesselWorte").Text = "Einladung Messe");
                requestNew.Invoke(search, new object[] { trigger, answer(IxvoTia.OfficeKit.Shared.DataBaseSearch.RequestedAction.New, chosen(made)), settings });
                int copy = settings.PrimaryKey;
                listed();
                // OK on the copy: the letter takes its Betreff and text, and is printed (the first print creates the layout)
                window.GetType().GetMethod("searchTrigger_Standardbrief_SearchResultDataAvailable", Any).Invoke(window, new object[] { trigger,
                    new IxvoTia.Wo5.GUITools.OKDataBaseSearch.SearchTrigger.SearchResultDataAvailableEventArgs(trigger, answer(IxvoTia.OfficeKit.Shared.DataBaseSearch.RequestedAction.Ok, chosen(copy))) });
                r.Add(((Control)F(window, "Betreff")).Text + " " + ((Control)F(F(window, "Editor"), "RtfBox")).Text.TrimEnd());
                Choose(window, "OkButtonPrintSplit", "Drucken");
                Step(5000, () => window.BeginInvoke((Action)(() =>
                {
                    Choose(window, "OkButtonPrintSplit", "Drucken");
                    Step(5000, () => window.Close());
                })));
                // and the serial letter's "bestehenden Standardbrief suchen...", OK on the copy
                using (var serial = (Form)Activator.CreateInstance(window.GetType().Assembly.GetType("IxvoTia.Wo5.Korrespondenz.SerienKorrespondenz", true)))
                {
                    var serialTrigger = (IxvoTia.Wo5.GUITools.OKDataBaseSearch.SearchTrigger)F(serial, "searchTrigger_Template");
                    serial.GetType().GetMethod("searchTrigger_Template_SearchResultDataAvailable", Any).Invoke(serial, new object[] { serialTrigger,
                        new IxvoTia.Wo5.GUITools.OKDataBaseSearch.SearchTrigger.SearchResultDataAvailableEventArgs(serialTrigger, answer(IxvoTia.OfficeKit.Shared.DataBaseSearch.RequestedAction.Ok, chosen(copy))) });
                    serialText = ((Control)F(serial, "Betreff")).Text + " " + ((Control)F(F(serial, "Editor"), "RtfBox")).Text.TrimEnd();
                }
            })));
            Part006.OwnDomainHost.Bounded("KIT.KorrespondenzDiskret.NeuVonTemplate+Brief (its standard letters)", () => ((IModalDialogUIHandling)window).OpenModal(), 5);
            user.Stop();
            string home = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            string printer = Path.Combine(home, "ListLabel12 printer");
            string[] printed = (Directory.Exists(printer) ? Directory.GetFiles(printer) : new string[0]).Where(f => File.GetLastWriteTime(f) >= start).OrderBy(f => f).Select(File.ReadAllLines).LastOrDefault() ?? new string[0];
            r.Add(printed.Select(l => l.Substring(l.IndexOf('.') + 1)).FirstOrDefault(l => l.StartsWith("Betreff: ")));
            r.Add(printed.Any(l => l.Contains("wir laden Sie ein.")) ? "wir laden Sie ein." : string.Join("\n", printed));
            r.Add(serialText);
            Db.Dispose();
            return r.Concat(Errors).ToArray();
        }
        string serialText;

        /// <summary>
        /// The serial letter's hidden letter, made and initialised as the serial letter makes it, gets a refresh from another
        /// thread (the data-base manager's worker, which holds the refresh service the save refreshes through) while it saves.
        /// </summary>
        public bool SerialLetterRefreshDuringSave()
        {
            Start();
            Type letterType = AppDomain.CurrentDomain.GetAssemblies().First(a => a.GetName().Name == "IxvoTia.Wo5.Korrespondenz").GetType("IxvoTia.Wo5.Korrespondenz.KorrespondenzDiskret", true);
            using (var letter = (Form)Activator.CreateInstance(letterType))
            {
                letterType.GetMethod("SerialCallInit", Any).Invoke(letter, new object[] { Bag, null, Enum.Parse(letterType.GetNestedType("KorrespondenzTyp", Any), "Brief"),
                    new Dictionary<string, string> { { "Betreff", "Einladung" } }, null, SettingsManager.GetSettings() });
                PropertyInfo inside = typeof(IxvoTia.OfficeKit.GUIBase.BaseForms.Wo5MaskOnlyInputWindow).GetProperty("WorkingDataSet_IsInsideUpdate", Any);
                MethodInfo refresh = typeof(IxvoTia.OfficeKit.GUIBase.BaseForms.Wo5MaskOnlyInputWindow).GetMethod("WorkingDataSet_RefreshCallback", Any);
                inside.SetValue(letter, true);
                try
                {
                    var worker = new System.Threading.Thread(() => { try { refresh.Invoke(letter, new object[] { null, new DataSet() }); } catch { } });
                    worker.Start();
                    return worker.Join(3000);
                }
                finally
                {
                    inside.SetValue(letter, false);
                    Db.Dispose();
                }
            }
        }
        }
    }
}
