using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Remoting;
using System.Security.Principal;
using System.Threading;
using IxvoTia.OfficeKit;
using IxvoTia.OfficeKit.Data;
using IxvoTia.OfficeKit.Helpers;
using IxvoTia.OfficeKit.Logon;
using IxvoTia.OfficeKit.Plugin;
using IxvoTia.OfficeKit.RemoteLoader;
using IxvoTia.Tests.Part006;
using IxvoTia.Wo5.Constants;
using IxvoTia.Wo5.Menu;
using Xunit;
using MenuEntryInfo = IxvoTia.OfficeKit.RemoteLoader.PluginHostInfo.MenuEntryInfo;
using Rights = IxvoTia.OfficeKit.UserAccessRights;

namespace IxvoTia.Tests.Part021
{
    /// <summary>
    /// The main menu's entries as the host hands them to the menu plug-in (ComponentManager.GetMenuEntries
    /// after the scan of the built install), their categories and order as 021 builds the pages, and
    /// the filtering by the rights of the logged-on user (a principal set up here, as behind the gate).
    /// </summary>
    [Collection("Plugin host")]
    public class MenuTests
    {
        sealed class Gate : PrincipalAccess
        {
            /// <summary>A user holding Right in Scope only (rights as the user database would grant them).</summary>
            public static IPrincipal User(Rights.StandardScopes Scope, Rights.Right Right)
            {
                var rights = new RightFlagDictionary();
                typeof(RightFlagDictionary).GetMethod("Grant", BindingFlags.NonPublic | BindingFlags.Instance)
                    .Invoke(rights, new object[] { (Rights.StandardScopesDb)(int)Scope, Right });
                var user = new OfficeKitIdentity("Sachbearbeiter", "OfficeKit", new byte[20], 2, "Erika", "Muster", null, null, null, null, 1, null);
                return new Gate()._CreatePrincipal(user, rights, "Standard", null, DataBaseTypes.Access2000, null, DataBaseTypes.Access2000, null, null);
            }
        }

        static MenuEntryInfo[] EntriesFor(IPrincipal User)
        {
            IPrincipal before = Thread.CurrentPrincipal;
            Thread.CurrentPrincipal = User;
            try
            {
                return (MenuEntryInfo[])PluginHost.Call(PluginHost.Manager, PluginHost.Components, "GetMenuEntries");
            }
            finally
            {
                Thread.CurrentPrincipal = before;
            }
        }

        static List<PluginHostInfo> Listed
        {
            get { return PluginHost.Found.SelectMany(a => a.PluginInfo).Where(p => p.InitInfo.GuiInfo is MenuEntryInfo).ToList(); }
        }

        [Fact]
        public void EveryMenuListedPluginIsOneEntryInItsCategoryPage()
        {
            MenuEntryInfo[] entries = EntriesFor(Gate.User(Rights.StandardScopes.Global, Rights.Right.All));
            Assert.Equal(Listed.Count, entries.Length);
            Assert.True(entries.Length > 50);
            // each entry once (the repeated attribute blocks are built once): 021 keys its rows by GUID and key
            Assert.Equal(entries.Length, entries.Select(e => Convert.ToBase64String(e.GUID)).Distinct().Count());
            // the category page is the display text of 014's MenuCategorys member at CategoryIndex
            Assert.All(entries, e => Assert.Equal(EnumProperties<MenuCategorys>.GetDisplay((MenuCategorys)e.CategoryIndex), e.Category));
            // 021 groups a page's entries between separators by the sort code's first four characters
            Assert.All(entries, e => Assert.True(e.MenuSortIndex.Length >= 4, e.DisplayText));
            MenuEntryInfo kunden = entries.Single(e => e.DisplayText == "Adressen (verwalten)");
            Assert.Equal(MenuCategorys.Personen, (MenuCategorys)kunden.CategoryIndex);
            Assert.Equal("KIT0.0000", kunden.MenuSortIndex);
        }

        [Fact]
        public void PagesFollowTheCategorySortNotTheDeclarationOrder()
        {
            // 021's page key: the SortedDictionary of CreateMenuInfoData orders pages by CategorySorting
            Type sorting = typeof(MenuInfoCreationSession).GetNestedType("CategorySorting", BindingFlags.NonPublic);
            var pages = new SortedDictionary<object, string>(Comparer<object>.Create((a, b) => (int)sorting.GetMethod("CompareTo").Invoke(a, new[] { b })));
            foreach (MenuEntryInfo e in EntriesFor(Gate.User(Rights.StandardScopes.Global, Rights.Right.All)))
                pages[Activator.CreateInstance(sorting, e.Category, e.CategoryIndex)] = e.Category;
            Assert.Equal(new[] { "Auftrag", "Adressen", "Artikel", "Schriftverkehr", "Buchhaltung", "Zahlungsverkehr", "Sonstiges", "Grundeinstellungen", "Datenpflege" },
                         pages.Values);
        }

        [Fact]
        public void UserSeesOnlyEntriesHisRightsAllowAndAClickFindsItsPlugin()
        {
            MenuEntryInfo kunden = EntriesFor(Gate.User(Rights.StandardScopes.Global, Rights.Right.All)).Single(e => e.DisplayText == "Adressen (verwalten)");

            // may read addresses: the address list, not the accounts (execute) nor anything of articles
            IPrincipal clerk = Gate.User(kunden.Scope, Rights.Right.Read);
            MenuEntryInfo[] entries = EntriesFor(clerk);
            Assert.Contains(entries, e => e.DisplayText == "Adressen (verwalten)");
            Assert.DoesNotContain(entries, e => e.DisplayText == "Eigene Konten (verwalten)");
            Assert.DoesNotContain(entries, e => e.Scope == Rights.StandardScopes.Artikel);
            Assert.All(entries, e => Assert.True(e.MinimalRight == Rights.Right.NoAccess || (e.MinimalRight & ~Rights.Right.Read) == 0));
            Assert.True(entries.Length < Listed.Count);

            // the menu's click carries the entry's index; the host finds the plug-in by the same filter
            IPrincipal before = Thread.CurrentPrincipal;
            Thread.CurrentPrincipal = clerk;
            try
            {
                int index = Array.FindIndex(entries, e => e.DisplayText == "Adressen (verwalten)");
                var phi = (PluginHostInfo)PluginHost.Call(PluginHost.Manager, PluginHost.Components, "GetPluginInfoFromMenuIndex", index);
                Assert.Equal("KIT.PersonVerwaltung.Allgemein+Kunde", phi.InitInfo.PluginCreationId);
            }
            finally
            {
                Thread.CurrentPrincipal = before;
            }

            // without a logged-on principal only entries open to all are listed
            Assert.All(EntriesFor(new GenericPrincipal(new GenericIdentity("x"), null)), e => Assert.Equal(Rights.Right.NoAccess, e.MinimalRight));
        }

        [Fact]
        public void AWindowOpenedFromTheMenuGetsTheWindowHandlingOfTheMenusDomain()
        {
            // 024's windowing services live in the framework's plug-in domain with the menu; the menu
            // asks them for IMainWindowHandlingInit, every window it opens (from another domain) for
            // IMainWindowHandling, which the one singleton service is too
            var services = (KitService)RemotingServices.Unmarshal((ObjRef)PluginHost.Call(PluginHost.Manager, PluginHost.Components,
                                                                                          "CreatePlugin", "KIT.WindowingServices.Default", new ParamContainer()));
            Assert.True(RemotingServices.IsTransparentProxy(services));
            Assert.NotNull(KitService.GetService<IxvoTia.OfficeKit.GUIBase.IMainWindowHandlingInit>(services));
            Assert.NotNull(KitService.GetService<IxvoTia.OfficeKit.GUIBase.IMainWindowHandling>(services));
        }

        /// <summary>The title of each modal box the action shows; the user answers it with No.</summary>
        static List<string> AnsweredNo(Action Action)
        {
            var titles = new List<string>();
            using (var answer = new System.Windows.Forms.Timer { Interval = 200 })
            {
                answer.Tick += (s, e) =>
                {
                    foreach (System.Windows.Forms.Form f in new System.Collections.ArrayList(System.Windows.Forms.Application.OpenForms))
                        if (f.Modal)
                        {
                            titles.Add(f.Text);
                            f.DialogResult = System.Windows.Forms.DialogResult.No;
                        }
                };
                answer.Start();
                Action();
            }
            return titles;
        }

        [Fact]
        public void TheMainMenuShowsTheFileMenuWhoseUserManagementAsksForTheRestartIntoTheTool()
        {
            object host = PluginHost.Components;       // it answers the internal requests of its own domain
            IPrincipal before = Thread.CurrentPrincipal;
            Thread.CurrentPrincipal = Gate.User(Rights.StandardScopes.Global, Rights.Right.All);
            try
            {
                using (var menu = new MainMenu(null))
                {
                    ((IxvoTia.OfficeKit.Plugin.PluginInterfaces.IPlugin)menu).Initialize(PluginHost.Registered["KIT.MainMenu.Default"].InitInfo, new FrameworksGlobalObjects());
                    Assert.True(menu.DateiMenu.Available);
                    var shown = menu.DateiMenu.DropDownItems.OfType<IxvoTia.Wo5.GUITools.OKToolStripMenuItem>().Where(i => i.Available).ToDictionary(i => i.Text);
                    foreach (string command in new[] { "Neuen Mandanten anlegen...", "Mandant öffnen...", "WinOffice 4.x Daten importieren...", "Datenbank reorganisieren und reparieren...",
                                                       "Datenbank Struktur testen...", "Datensicherung erzeugen...", "Datensicherung einlesen...", "Benutzerverwaltung..." })
                        Assert.True(shown.ContainsKey(command), command);
                    // the host's user management request: its right check, then the question before the restart
                    Assert.Equal(new[] { "Sicherheits-Rückfrage" }, AnsweredNo(() => shown["Benutzerverwaltung..."].PerformClick()));
                }
            }
            finally
            {
                Thread.CurrentPrincipal = before;
            }
            // the restart's tool is a plug-in of 001
            Assert.True(PluginHost.Registered.ContainsKey("KIT.BenutzerVerwaltung.Allgemein+Benutzer"));
        }

        [Fact]
        public void TheBackupEntryOfTheMenuGoesToTheHostsRestartQuestion()
        {
            IPrincipal admin = Gate.User(Rights.StandardScopes.Global, Rights.Right.All);
            MenuEntryInfo[] entries = EntriesFor(admin);
            int index = Array.FindIndex(entries, e => e.DisplayText == "Datensicherung erzeugen...");
            Type session = typeof(PrincipalAccess).Assembly.GetType("IxvoTia.OfficeKit.OfficeKitSession", true);
            typeof(PrincipalAccess).Assembly.GetType("IxvoTia.OfficeKit.Managers", true).GetField("Components", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, PluginHost.Components);
            IPrincipal before = Thread.CurrentPrincipal;
            Thread.CurrentPrincipal = admin;
            try
            {
                // the click the main menu transmits to the session: the index of the entry
                var click = new Clicked(index);
                Assert.Equal(new[] { "Sicherheits-Rückfrage" }, AnsweredNo(() =>
                    PluginHost.Call(session, System.Runtime.Serialization.FormatterServices.GetUninitializedObject(session), "PluginMenuClick_Transmitter", null, click)));
            }
            finally
            {
                Thread.CurrentPrincipal = before;
            }
        }

        sealed class Clicked : IEventArgsWrapped
        {
            readonly int Index;
            public Clicked(int Index) { this.Index = Index; }
            public EventArgs GetEventArgs() { return new IxvoTia.OfficeKit.Plugin.PluginInterfaces.PluginIdEventArgs(Index); }
            public object GetEventArg(string Name) { return Index; }
            public void SetEventArg(string Name, object Value) { }
        }
    }
}
