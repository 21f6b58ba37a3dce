/*
 * Drives the settings service against the shared test database through its public commands, its
 * setting calls and its private timer tick. Each service is built by Start, and whether the bag it
 * gets carries a DataBaseManager decides if settings can be read or stored yet. LogOn.As sets the
 * connection the process-wide data-access statics use, so it comes before the service that reads
 * through them. Most tests end with STOP so the refresh timer set by the start-up check does not
 * keep ticking after the test.
 */
using System;
using IxvoTia.OfficeKit.Data;
using IxvoTia.OfficeKit.DataBase;
using IxvoTia.OfficeKit.Plugin;
using IxvoTia.OfficeKit.Plugin.HandlingInterfaces;
using IxvoTia.OfficeKit.RemoteLoader;
using IxvoTia.Tests.Part005;
using Xunit;
using static IxvoTia.OfficeKit.Plugin.SettingsManager;
using Service = IxvoTia.Wo5.ConfigurationManager.SettingsManager;

namespace IxvoTia.Tests.Part010
{
    /// <summary>
    /// 010's settings service (KIT.SettingsManager.Default) on a data database made by 001's schema
    /// code: its service commands and the global settings kept as a memento in TConfigData.
    /// </summary>
    [Collection("Wo5 database")]     // one database user at a time: the data-access statics are per process
    public class SettingsServiceTests : IClassFixture<Wo5Database>
    {
        readonly Wo5Database Db;

        public SettingsServiceTests(Wo5Database Db)
        {
            this.Db = Db;
        }

        /// <summary>
        /// Initializes a new service under the Default configuration with the caller's bag; an
        /// empty bag leaves it without a database manager, the state several tests need.
        /// </summary>
        Service Start(FrameworksGlobalObjects Bag)
        {
            Service s = new Service();
            s.Initialize(new PluginHostInfo.PluginInitInfo("KIT", "SettingsManager", "Default", null), Bag);
            return s;
        }

        [Fact]
        public void CommandsStopStartAndClean()
        {
            LogOn.As(Db.Connection, Db.Connection);
            // Logged on first, since the start-up check and its timer run while Initialize works
            // on the database.
            Service s = Start(new FrameworksGlobalObjects { DataBaseManager = new DataBaseManager(Db.Connection) });
            string own = OfficeKit.Remoting.FrameworkSecurity.SecurityCodeNumbers.ToString(new byte[16]);
            using (IDbAccessHelpers db = Db.Open())
            {
                // One detail row under this desk's ID and one under another ID, both with a check
                // date, so that CLEAN's reach can be seen on both.
                db.InsertData("TTableUpdateRequestDetail", new[] { "TableUpdateRequestID", "ComputerID", "LastCheckDate" }, new object[] { 1, own, new DateTime(2024, 1, 1) }, false);
                db.InsertData("TTableUpdateRequestDetail", new[] { "TableUpdateRequestID", "ComputerID", "LastCheckDate" }, new object[] { 1, "other", new DateTime(2024, 1, 1) }, false);

                // the start-up check has set the refresh timer (mode Manuell by default)
                Assert.Equal(KitServiceResult.Executed, s.InvokeService("STOP"));
                Assert.Equal(KitServiceResult.NotExecuted, s.InvokeService("STOP"));      // no timer left
                // The lower-case name is carried out as well, and it sets the timer again after
                // the two STOPs.
                Assert.Equal(KitServiceResult.Executed, s.InvokeService("start"));
                Assert.Equal(KitServiceResult.Executed, s.InvokeService("Clean"));
                // Neither RESTART nor two commands in one call are carried out, as their asserted
                // results show.
                Assert.Equal(KitServiceResult.NotExecuted, s.InvokeService("RESTART"));
                Assert.Equal(KitServiceResult.NotExecuted, s.InvokeService("STOP", "START"));
                // This STOP is executed, so the timer set by "start" survived CLEAN and the two
                // refused calls.
                Assert.Equal(KitServiceResult.Executed, s.InvokeService("STOP"));

                // CLEAN clears this workstation's checks only
                Assert.Equal(DBNull.Value, db.ExecuteScalarExt("SELECT LastCheckDate FROM TTableUpdateRequestDetail WHERE ComputerID = ?", new object[] { own }));
                Assert.NotEqual(DBNull.Value, db.ExecuteScalarExt("SELECT LastCheckDate FROM TTableUpdateRequestDetail WHERE ComputerID = ?", new object[] { "other" }));
            }
        }

        [Fact]
        public void ATimerTickWhoseCheckFailsLeavesTheNextTickSet()
        {
            LogOn.As(Db.Connection, Db.Connection);
            Service s = Start(new FrameworksGlobalObjects { DataBaseManager = new DataBaseManager(Db.Connection) });
            // The same connection string, pointed at a directory that does not exist, makes the
            // tick's check fail.
            string gone = Db.Connection.Replace(Db.Dir, Db.Dir + "_weg");      // the network share dropped
            LogOn.As(gone, gone);
            try
            {
                // TimerCall is private and is reached by reflection, with null as the timer's
                // state argument.
                typeof(Service).GetMethod("TimerCall", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(s, new object[] { null });
            }
            finally
            {
                // The real connection comes back in finally so that the other tests in the
                // collection use the database again, even when the tick throws.
                LogOn.As(Db.Connection, Db.Connection);
                Assert.Equal(KitServiceResult.Executed, s.InvokeService("STOP"));     // the next tick was set
            }
        }

        [Fact]
        public void AStartWithAnotherConfigurationIsIgnored()
        {
            LogOn.As(Db.Connection, Db.Connection);
            Service s = Start(new FrameworksGlobalObjects());
            // A second Initialize under the configuration "Andere"; its bag carries a database
            // manager but, as the assertion below shows, is not taken.
            s.Initialize(new PluginHostInfo.PluginInitInfo("KIT", "SettingsManager", "Andere", null), new FrameworksGlobalObjects { DataBaseManager = new DataBaseManager(Db.Connection) });
            // STOP's result is not checked here; it only keeps a timer from ticking on.
            s.InvokeService("STOP");
            // still the first start's objects: no database manager, settings can't be read yet
            Assert.Throws<InvalidOperationException>(() => s.Settings);

            // the host's own start (no start info) hands over the database manager
            s.Initialize(null, new FrameworksGlobalObjects { DataBaseManager = new DataBaseManager(Db.Connection) });
            s.InvokeService("STOP");
            // Manuell is read back, the default refresh mode, since nothing was stored.
            Assert.Equal(SettingsRefreshMode.Manuell, (SettingsRefreshMode)s.Settings[GlobalSetting.SettingsRefreshMode]);
        }

        [Fact]
        public void SettingsSetBeforeTheDatabaseManagerExistsAreRefused()
        {
            // No logon and no database manager: both setters refuse and return false.
            Service s = Start(new FrameworksGlobalObjects());
            Assert.False(s.SetSetting(GlobalSetting.DbConnectionTimeout, 45));
            Assert.False(s.SetSettings(new System.Collections.Generic.KeyValuePair<GlobalSetting, object>(GlobalSetting.SettingsRefreshAfter, 90)));
        }

        [Fact]
        public void GlobalSettingsAreStoredAsMementoAndReadAfterARestart()
        {
            LogOn.As(Db.Connection, Db.Connection);
            FrameworksGlobalObjects bag = new FrameworksGlobalObjects();
            Service s = Start(bag);

            // before the database manager exists settings can't be read; unsaved ones are kept
            Assert.Throws<InvalidOperationException>(() => s.Settings);
            // Returns false yet the value is kept, and the restarted service below reads it as
            // true.
            Assert.False(s.UnsaveSetSetting(GlobalSetting.UseMyDocuments, true));
            bag = new FrameworksGlobalObjects { DataBaseManager = new DataBaseManager(Db.Connection) };
            s.Initialize(new PluginHostInfo.PluginInitInfo("KIT", "SettingsManager", "Default", null), bag);     // stores them now
            // The generation is taken before the stored change so its growth can be checked.
            uint generation = s.SettingsGeneration;
            Assert.True(s.SetSettings(new System.Collections.Generic.KeyValuePair<GlobalSetting, object>(GlobalSetting.SettingsRefreshAfter, 90),
                new System.Collections.Generic.KeyValuePair<GlobalSetting, object>(GlobalSetting.DbConnectionTimeout, 45)));
            Assert.True(s.SettingsGeneration > generation);
            Assert.True(s.SetSetting(GlobalSetting.DbConnectionTimeout, 30));          // back to the default: dropped from the store
            s.InvokeService("STOP");

            // One row for the global settings after three stores: the memento is kept in a single
            // row.
            using (IDbAccessHelpers db = Db.Open())
                Assert.Equal(1, Convert.ToInt32(db.ExecuteScalarExt("SELECT COUNT(*) FROM TSettingUpdateRequest WHERE SettingName = ?", new object[] { "KIT.ConfigurationManager.GlobalSettings" })));

            // A fresh service with a database manager reads the memento back, as after a program
            // restart.
            Service restarted = Start(new FrameworksGlobalObjects { DataBaseManager = new DataBaseManager(Db.Connection) });
            restarted.InvokeService("STOP");
            Assert.Equal(90, restarted.Settings[GlobalSetting.SettingsRefreshAfter]);
            Assert.Equal(true, restarted.Settings[GlobalSetting.UseMyDocuments]);
            // Reads 30, the default that the last SetSetting dropped from the store.
            Assert.Equal(30, restarted.Settings[GlobalSetting.DbConnectionTimeout]);
            Assert.Equal(SettingsRefreshMode.Manuell, (SettingsRefreshMode)restarted.Settings[GlobalSetting.SettingsRefreshMode]);
        }
    }
}
