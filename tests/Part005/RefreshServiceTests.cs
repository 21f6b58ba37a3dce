using System;
using System.Data;
using System.IO;
using System.Reflection;
using IxvoTia.OfficeKit.Business.BusinessObjects;
using IxvoTia.OfficeKit.Data;
using IxvoTia.OfficeKit.Data.Conditions;
using IxvoTia.OfficeKit.Data.Conditions.Objects;
using IxvoTia.OfficeKit.DataBase;
using IxvoTia.OfficeKit.Plugin;
using IxvoTia.OfficeKit.Plugin.Communication;
using IxvoTia.OfficeKit.Plugin.PluginInterfaces;
using Xunit;

namespace IxvoTia.Tests.Part005
{
    /// <summary>
    /// A window's working data set across the domains: the data-base manager in a domain of its own (as the host makes
    /// it), the window's side in the test's domain getting its refresh service from it. The data set holds business
    /// objects (the hidden per-row cache of 004's BusinessClassCollection) when it goes to the refresh service's update,
    /// and the update's refresh comes back into it.
    /// </summary>
    [Collection("Wo5 database")]
    public sealed class RefreshServiceTests : IDisposable
    {
        const string Folder = "017_IxvoTiaWo5Grundeinstellungen";
        const string Uri = "view://localhost/Plugins/" + Folder + "/KIT.Settings_Artikel_MWSt.Allgemein";
        readonly AppDomain Domain = AppDomain.CreateDomain("Part005Db", null, new AppDomainSetup { ApplicationBase = AppDomain.CurrentDomain.BaseDirectory });

        public void Dispose()
        {
            AppDomain.Unload(Domain);
        }

        [Fact]
        public void AWorkingDataSetWithBusinessObjectsIsWrittenAndTheRefreshBringsItsKeysBack()
        {
            var server = (Server)Domain.CreateInstanceAndUnwrap(typeof(Server).Assembly.FullName, typeof(Server).FullName);
            try
            {
                Run(server);
            }
            finally
            {
                server.Stop();
            }
        }

        void Run(Server server)
        {
            IDataBaseManager dbm = server.Start();
            LogOn.As("Part005", server.Connection);

            DataSet refreshed = null;
            var callback = new CallbackMessages<DataSet>(this, (s, m) => refreshed = m);
            using (var rs = KitService.GetService<IRefreshService>((DbManager)dbm, Uri, new WrappedSqlConditionObject(CONST_LITERAL.TRUE_BOOL), callback.Marshalled))
            {
                DataSet ds = rs.GetDataSet(null, null, null, null);
                DataTable t = ds.Tables["TArtikelMWSt_FixedChoice"];
                Assert.Equal(new[] { "ArtikelMWSt_FixedChoiceID", "_v_Bezeichnung", "_vprc_Wert", "_Geloescht" }, Array.ConvertAll(Columns(t), c => c.ColumnName));

                // a row edited through its business object, which the list caches in the row
                var list = new BusinessClassCollection(BusinessClassBase.BusinessClassTypeFactory(ds, t.TableName, typeof(BusinessClassBase)), ds) { DataSource = ds, DataMember = t.TableName };
                Assert.NotNull(((IBOList)list)[0]);
                Assert.True(t.Columns.Contains(BusinessClassBase.ROWSBO));
                t.Rows[0]["_v_Bezeichnung"] = "19 % MwSt";
                DataRow added = t.Rows.Add(null, "7 %", 0.07, false);

                Assert.True(rs.UpdateDataSet(ds, null, RefreshType.Default));
                string[] rows = server.Rows();                                                // the new data base's rates and the added one
                Assert.Equal("1 19 % MwSt", rows[0]);
                Assert.Equal(rows.Length + " 7 %", rows[rows.Length - 1]);
                Assert.True(t.Rows[0][BusinessClassBase.ROWSBO] is BusinessClassBase);      // the cache stays in its own domain

                // the update's refresh: the written rows under their keys in the data base
                Assert.NotNull(refreshed);
                DbManager.RefreshDataSet(ds, refreshed, true, null);
                Assert.Same(added, t.Rows.Find(rows.Length));                              // the added row (bound in a window) takes the key
                Assert.Equal(DataRowState.Unchanged, added.RowState);
                Assert.Equal("7 %", added["_v_Bezeichnung"]);
            }
        }

        [Fact]
        public void ARowDeletedInOneWindowLeavesTheListOfAnother()
        {
            var server = (Server)Domain.CreateInstanceAndUnwrap(typeof(Server).Assembly.FullName, typeof(Server).FullName);
            try
            {
                IDataBaseManager dbm = server.Start();
                LogOn.As("Part005", server.Connection);
                var refreshes = new System.Collections.Generic.List<DataSet>();
                var callback = new CallbackMessages<DataSet>(this, (s, m) => { lock (refreshes) refreshes.Add(m); });
                // the list (027's Aufträge list) and an editor on the same rows, each with its own refresh service
                using (var list = KitService.GetService<IRefreshService>((DbManager)dbm, Uri, new WrappedSqlConditionObject(CONST_LITERAL.TRUE_BOOL), callback.Marshalled))
                using (var editor = KitService.GetService<IRefreshService>((DbManager)dbm, Uri, new WrappedSqlConditionObject(CONST_LITERAL.TRUE_BOOL), null))
                {
                    DataSet ds = editor.GetDataSet(null, null, null, null);
                    ds.Tables["TArtikelMWSt_FixedChoice"].Rows.Add(null, "7 %", 0.07, false);
                    Assert.True(editor.UpdateDataSet(ds, null, RefreshType.Default));
                    int key = server.Rows().Length;
                    DataSet shown = list.GetDataSet(null, null, null, null);
                    DataTable t = shown.Tables["TArtikelMWSt_FixedChoice"];
                    Assert.NotNull(t.Rows.Find(key));

                    ds = editor.GetDataSet(null, null, null, null);
                    ds.Tables["TArtikelMWSt_FixedChoice"].Rows.Find(key).Delete();
                    lock (refreshes) refreshes.Clear();
                    Assert.True(editor.UpdateDataSet(ds, null, RefreshType.Default));
                    Assert.Equal(key - 1, server.Rows().Length);

                    // the list takes each refresh in the order it comes, as its window does; one tells the deletion, and the refresh
                    // that the editor's read before it sends to the other services (RefreshService.GetDataSet) may come after it
                    Func<DataSet[]> come = () => { lock (refreshes) return refreshes.ToArray(); };
                    Func<bool> told = () => Array.Exists(come(), r => r.Tables.Contains(t.TableName)
                        && r.Tables[t.TableName].Select(null, null, DataViewRowState.Deleted).Length > 0);
                    for (int i = 0; i < 100 && !told(); i++)
                        System.Threading.Thread.Sleep(100);
                    Assert.True(told());
                    foreach (DataSet refreshed in come())
                        DbManager.RefreshDataSet(shown, refreshed, false, null);                     // as the list takes another window's update
                    Assert.Null(t.Rows.Find(key));                                                  // the deleted row leaves the list
                }
            }
            finally
            {
                server.Stop();
            }
        }

        [Fact]
        public void ARowDeletedInAReopenedWindowStaysDeletedWhenTheRefreshOfItsSaveComes()
        {
            var server = (Server)Domain.CreateInstanceAndUnwrap(typeof(Server).Assembly.FullName, typeof(Server).FullName);
            try
            {
                IDataBaseManager dbm = server.Start();
                LogOn.As("Part005", server.Connection);
                DataSet refreshed = null;
                var callback = new CallbackMessages<DataSet>(this, (s, m) => refreshed = m);
                // a document saved in one editor and reopened at once in another (027's VorgangDiskret), which the save's refresh reaches later
                using (var saved = KitService.GetService<IRefreshService>((DbManager)dbm, Uri, new WrappedSqlConditionObject(CONST_LITERAL.TRUE_BOOL), null))
                using (var reopened = KitService.GetService<IRefreshService>((DbManager)dbm, Uri, new WrappedSqlConditionObject(CONST_LITERAL.TRUE_BOOL), callback.Marshalled))
                {
                    DataSet ds = saved.GetDataSet(null, null, null, null);
                    ds.Tables["TArtikelMWSt_FixedChoice"].Rows.Add(null, "7 %", 0.07, false);
                    Assert.True(saved.UpdateDataSet(ds, null, RefreshType.Default));
                    string written = "ArtikelMWSt_FixedChoiceID = " + server.Rows().Length;
                    DataSet shown = reopened.GetDataSet(null, null, null, null);
                    DataTable t = shown.Tables["TArtikelMWSt_FixedChoice"];
                    t.Select(written)[0].Delete();                                                  // the line deleted, not yet stored

                    Func<bool> told = () => refreshed != null && refreshed.Tables.Contains(t.TableName) && refreshed.Tables[t.TableName].Select(written).Length > 0;
                    for (int i = 0; i < 100 && !told(); i++)
                        System.Threading.Thread.Sleep(100);
                    Assert.True(told());
                    DbManager.RefreshDataSet(shown, refreshed, false, null);
                    Assert.Empty(t.Select(written));                                                // no stored copy comes back beside it
                }
            }
            finally
            {
                server.Stop();
            }
        }

        [Fact]
        public void AnUpdateTheDataBaseRefusesBreaksAndWritesNothing()
        {
            var server = (Server)Domain.CreateInstanceAndUnwrap(typeof(Server).Assembly.FullName, typeof(Server).FullName);
            try
            {
                IDataBaseManager dbm = server.Start();
                LogOn.As("Part005", server.Connection);
                int before = server.Rows().Length;
                using (var rs = KitService.GetService<IRefreshService>((DbManager)dbm, Uri, new WrappedSqlConditionObject(CONST_LITERAL.TRUE_BOOL), null))
                using (var held = new System.Threading.ManualResetEvent(false))
                using (var done = new System.Threading.ManualResetEvent(false))
                {
                    DataSet ds = rs.GetDataSet(null, null, null, null);
                    ds.Tables["TArtikelMWSt_FixedChoice"].Rows.Add(null, "7 %", 0.07, false);

                    // another user (another thread) holds the write lock: the insert is refused (busy), which breaks
                    // the update, and the window's save gets the error instead of a success
                    var user = new System.Threading.Thread(() =>
                    {
                        using (IDbAccessHelpers other = DbAccessHelpers.New("Part005Lock", server.Connection, DataBaseTypes.Access2000))
                        {
                            other.OpenTransaction();
                            other.ExecuteQueryExt("UPDATE TArtikelMWSt_FixedChoice SET Wert = Wert");
                            held.Set();
                            done.WaitOne(TimeSpan.FromMinutes(2));
                            other.CloseTransaction(false);
                        }
                    }) { IsBackground = true };
                    user.Start();
                    try
                    {
                        Assert.True(held.WaitOne(TimeSpan.FromMinutes(2)), "the other user's write lock not taken within 2 minutes");
                        Assert.ThrowsAny<Exception>(() => rs.UpdateDataSet(ds, null, RefreshType.Default));
                    }
                    finally { done.Set(); Assert.True(user.Join(TimeSpan.FromMinutes(2)), "the other user's transaction not ended within 2 minutes"); }
                }
                Assert.Equal(before, server.Rows().Length);
            }
            finally
            {
                server.Stop();
            }
        }

        [Fact]
        public void AChildTableRelatedByATextColumnComesWithTheRefreshOfAnUpdate()
        {
            var server = (Server)Domain.CreateInstanceAndUnwrap(typeof(Server).Assembly.FullName, typeof(Server).FullName);
            try
            {
                IDataBaseManager dbm = server.Start();
                string uri = server.WriteRatesWithUnitsOfTheirName();
                LogOn.As("Part005", server.Connection);
                DataSet refreshed = null;
                var callback = new CallbackMessages<DataSet>(this, (s, m) => refreshed = m);
                using (var rs = KitService.GetService<IRefreshService>((DbManager)dbm, uri, new WrappedSqlConditionObject(CONST_LITERAL.TRUE_BOOL), callback.Marshalled))
                {
                    // the rates, and below them the units named as a rate is (the hidden '- ohne -' of both)
                    DataSet ds = rs.GetDataSet(null, null, null, null);
                    Assert.Equal(new object[] { "- ohne -" }, Names(ds.Tables["TArtikelEinheit_FixedChoice"]));
                    ds.Tables["TArtikelMWSt_FixedChoice"].Rows.Find(2)["Bezeichnung"] = "Stück";

                    // the update's refresh reads the units by the rate's name, a text key
                    Assert.True(rs.UpdateDataSet(ds, null, RefreshType.Default));
                    for (int i = 0; i < 100 && refreshed == null; i++)
                        System.Threading.Thread.Sleep(100);
                    Assert.NotNull(refreshed);
                    Assert.Equal(new object[] { "Stück" }, Names(refreshed.Tables["TArtikelMWSt_FixedChoice"]));
                    Assert.True(refreshed.Tables.Contains("TArtikelEinheit_FixedChoice"));
                }
            }
            finally
            {
                server.Stop();
            }
        }

        [Fact]
        public void TheWindowReadsWhileARefreshEndsInTheBackground()
        {
            var server = (Server)Domain.CreateInstanceAndUnwrap(typeof(Server).Assembly.FullName, typeof(Server).FullName);
            try
            {
                server.Start();
                Exception failed = null;
                int documents = 0;
                // a document editor (the UI thread) reads in its own domain, as 027 VorgangDiskret.AddZahlungsZiel after the
                // save, while the data base manager's background refresh of the save ends on a pool thread
                var window = new System.Threading.Thread(() =>
                {
                    try
                    {
                        for (int i = 0; i < 100; i++)
                            for (server.RefreshInTheBackground(); server.Refreshing > 0;)
                                using (IDbAccessHelpers db = DbAccessHelpers.New("Part005Editor", server.Connection, DataBaseTypes.Access2000))
                                {
                                    db.FillTable(new DataTable(), "SELECT [Frist],[Bezeichnung] FROM [TVorgangZahlungsZiel_Choice]");
                                    db.InsertData("TVorgangZahlungsZiel", new[] { "VorgangID", "Frist" }, new object[] { ++documents, 14 });
                                }
                    }
                    catch (Exception ex) { failed = ex; }
                }) { IsBackground = true };
                window.Start();
                Assert.True(window.Join(TimeSpan.FromSeconds(60)), "the window hangs");
                Assert.Null(failed);
            }
            finally
            {
                server.Stop();
            }
        }

        static object[] Names(DataTable Table)
        {
            return Array.ConvertAll(Table.Select(), r => r["Bezeichnung"]);
        }

        static DataColumn[] Columns(DataTable Table)
        {
            var c = new DataColumn[Table.Columns.Count];
            Table.Columns.CopyTo(c, 0);
            return c;
        }

        public sealed class Server : MarshalByRefObject
        {
            Wo5Database Db;

            public string Connection { get { return Db.Connection; } }

            public IDataBaseManager Start()
            {
                // the definition where data set URIs look for it (below the installation base)
                string to = Path.Combine(IxvoTia.OfficeKit.Helpers.OfficeKitHelpers.GetInstallationBasePath(), "Plugins", Folder);
                Directory.CreateDirectory(to);
                foreach (string f in Directory.GetFiles(Path.Combine(Wo5Database.InstallDir, "Plugins", Folder), "*.view"))
                    File.Copy(f, Path.Combine(to, Path.GetFileName(f)), true);
                Db = new Wo5Database();
                LogOn.As("Part005", Db.Connection);
                IDataBaseManager dbm;
                ISettingsManager sm;
                Part006.OwnDomainHost.Start(Db, new string[0], out dbm, out sm);
                return dbm;
            }

            /// <summary>
            /// A data set of its own beside the window's: the rates and, as their detail, the units of the same name
            /// (a relation on a text column), written as DataSetDefinitions writes one.
            /// </summary>
            public string WriteRatesWithUnitsOfTheirName()
            {
                const string Id = "Part005.RatesWithUnits.Allgemein";
                var rates = new DataBaseManagerBase.TableDefinition("TArtikelMWSt_FixedChoice", null,
                    "SELECT [TArtikelMWSt_FixedChoice].[ArtikelMWSt_FixedChoiceID],[TArtikelMWSt_FixedChoice].[Bezeichnung] FROM [TArtikelMWSt_FixedChoice]", null, 1);
                rates.ChildRelationNames[0] = "RateUnits";
                rates.RelationChildTableNames[0] = "TArtikelEinheit_FixedChoice";
                rates.RelationType[0] = DataBaseManagerBase.TableDefinition.RelationTypes.privateDetail;
                rates.MyKeys[0] = "[TArtikelMWSt_FixedChoice].[Bezeichnung]";
                rates.MyKeyOrdinals[0] = 1;
                rates.MyChildrensKeys[0] = "[TArtikelEinheit_FixedChoice].[Bezeichnung]";
                rates.MyChildrenKeysOrdinals[0] = 1;
                var units = new DataBaseManagerBase.TableDefinition("TArtikelEinheit_FixedChoice", null,
                    "SELECT [TArtikelEinheit_FixedChoice].[ArtikelEinheit_FixedChoiceID],[TArtikelEinheit_FixedChoice].[Bezeichnung] FROM [TArtikelEinheit_FixedChoice]", null, 0);
                Type setup = typeof(DataBaseManagerBase).GetNestedType("DataSetFactoryBase", BindingFlags.NonPublic).GetNestedType("DataSetFactorySetup", BindingFlags.NonPublic);
                var memento = (IxvoTia.OfficeKit.Memento.Memento)Activator.CreateInstance(setup, true);
                setup.GetField("DataSetDefinition", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(memento, new[] { rates, units });
                memento.SerializeToDisk(Path.Combine(IxvoTia.OfficeKit.Helpers.OfficeKitHelpers.GetInstallationBasePath(), "Plugins", Folder, Id + ".view"));
                return "view://localhost/Plugins/" + Folder + "/" + Id;
            }

            public string[] Rows()
            {
                using (IDbAccessHelpers h = Db.Open())
                {
                    var t = new DataTable();
                    h.FillTable(t, "SELECT ArtikelMWSt_FixedChoiceID, Bezeichnung FROM TArtikelMWSt_FixedChoice ORDER BY ArtikelMWSt_FixedChoiceID");
                    return Array.ConvertAll(t.Select(), r => r[0] + " " + r[1]);
                }
            }

            public int Refreshing;

            /// <summary>
            /// As 005's HandleRowsForRefresh: the helper is opened on the calling thread, read and disposed on a pool thread.
            /// </summary>
            public void RefreshInTheBackground()
            {
                IDbAccessHelpers db = DbAccessHelpers.New("Part005Refresh", Db.Connection, DataBaseTypes.Access2000);
                db.OpenRegisterTransaction();
                System.Threading.Interlocked.Increment(ref Refreshing);
                System.Threading.ThreadPool.QueueUserWorkItem(_ =>
                {
                    try { for (int i = 0; i < 10; i++) db.FillTable(new DataTable(), "SELECT * FROM TArtikelMWSt_FixedChoice"); }
                    finally
                    {
                        db.CloseUnregisterTransaction(true);
                        db.Dispose();
                        System.Threading.Interlocked.Decrement(ref Refreshing);
                    }
                });
            }

            public void Stop()
            {
                Db?.Dispose();
            }

            public override object InitializeLifetimeService()
            {
                return null;
            }
        }
    }
}
