/*
 * Migrates an older Access database into a newer one. Each user table of the old database, minus a
 * fixed skip list, is copied into the new file under a prefix. Extra rows are inserted, and global
 * settings are written from the old INI file and a reference table. Helper tables, views, prefixed
 * copies and leftover files are then removed, and the new file is repaired once it is released.
 * Wo5Con is shared by every step and disposed in Postmigration, so Postmigration must be the last
 * call that touches it.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Wo5base = IxvoTia.WinOfficePro5;
using System.Data;
using System.Data.OleDb;

namespace IxvoTia.OfficeKit.DataBase.Migration
{
    public partial class ImportWinOfficePro4xToMSAccess : IDisposable
    {
        /// <summary>
        /// Prefix added to every copied old table name, and also passed to DeleteWo4Structure in
        /// Postmigration. Changing it in one place only would leave the copied tables behind after
        /// cleanup.
        /// </summary>
        private const string PrefixOldTables = "Wo4_";

        private Data.IDbAccessHelpers Wo4Con;
        /// <summary>
        /// May be null. PostSettings checks for null and then keeps its built-in defaults.
        /// </summary>
        private Wo5.GUITools.IniFile Wo4Ini;
        private int iZaehler;

        private string _Wo4FilePath = string.Empty;

        private string _Wo4IniFilePath = string.Empty;

        private Data.IDbAccessHelpers Wo5Con;
        private string Wo5ConString;

        private int oldNumber = -1;

        private Helpers.OperationThread.IOperationFeedback Feedback;

        private string _Wo5FilePath = string.Empty;

        /// <summary>
        /// Created with the instance and passed to every Inserts call made from Postinserts.
        /// </summary>
        private Wo5base.DataBase.IDataBaseUtil DbUpdateUtil = new Wo5base.DataBase.DbStructureUpdateUtil();

        /// <summary>
        /// Only stores the paths and the feedback sink. No connection is opened here, so Wo4Con and
        /// Wo5Con must be set before the import and cleanup methods run.
        /// </summary>
        public ImportWinOfficePro4xToMSAccess(Helpers.OperationThread.IOperationFeedback Feedback,
                                              string Wo4FilePath,
                                              string Wo5FilePath,
                                              string Wo4IniFilePath)
        {
            this._Wo4FilePath = Wo4FilePath;
            this._Wo5FilePath = Wo5FilePath;
            this._Wo4IniFilePath = Wo4IniFilePath;
            this.Feedback = Feedback;
        }

        /// <summary>
        /// Copies tables by running Jet SQL on the new database's connection. Each statement names
        /// the old file as an external database, so the old connection is used only to list the
        /// table names.
        /// </summary>
        private void ImportWo4xData()
        {
            // One builder is reused across iterations and cleared before each statement.
            StringBuilder sqlKomand = new StringBuilder();
            string oldTabName = string.Empty;

            DataTable TblList = Wo4Con.GetUserTables();

            foreach (DataRow TblName in TblList.Rows)
            {
                oldTabName = TblName["TABLE_NAME"].ToString();

                // These tables are not copied at all, so no prefixed copy of them exists in the
                // new file.
                switch (oldTabName)
                {
                    case "FAARArten":
                    case "TArtikelGruppen":
                    case "TAuftragsBezahlung":
                    case "TBearbeiter":
                    case "TKAnrede":
                    case "TKTitel":
                    case "TKVertreter":
                    case "TStandard":
                    case "TZahlungScheckeinreichungTemp":
                    case "TZahlungScheckeinreichungTemp_NEU":
                    case "TZahlungVScheckTemp":
                        continue;
                }

                // Builds, for example, for table TKunden and old path C:\d\wo4.mdb the statement
                // SELECT * INTO [Wo4_TKunden] FROM [C:\d\wo4.mdb].[TKunden]; which creates the
                // target table and fills it in one step.
                sqlKomand.Remove(0, sqlKomand.Length);
                sqlKomand.Append("SELECT * INTO [");
                sqlKomand.Append(PrefixOldTables);
                sqlKomand.Append(oldTabName);
                sqlKomand.Append("] FROM [");
                sqlKomand.Append(this._Wo4FilePath);
                sqlKomand.Append("].[");
                sqlKomand.Append(oldTabName);
                sqlKomand.Append("];");

                // A failing table is not caught here, so its error leaves the loop and skips the
                // remaining tables.
                Wo5Con.ExecuteQueryExt(sqlKomand.ToString());
            }
        }

        /// <summary>
        /// Forwards the caller's arguments to the shared insert routine at the post-migration
        /// insert point. Wo5Con must still be open, so call this before Postmigration.
        /// </summary>
        public void Postinserts(params object[] args)
        {
            Maintenance.DataBaseWinOffice5.Inserts(Wo5Con,
                                                   DbUpdateUtil,
                                                   Maintenance.DataBaseWinOffice5.Insertpoint.Post_WithMigration,
                                                   null,
                                                   args);
        }

        /// <summary>
        /// Collects ten global settings and writes them in one batch through the settings manager
        /// plugin. Values come from the new database and the old INI file, with defaults for
        /// anything missing.
        /// </summary>
        public void PostSettings()
        {
            Feedback.SendMessage("Globale Settingswerte bestimmen.", "Einstellungen", Helpers.KitMessageType.Wait);

            DataTable returnValue = new DataTable();
            int AdrNrMyFirm = -1;
            int rowindex = 0;
            string sqlKomand = "SELECT * FROM A_PersonEigen_References WHERE OldRefNr=1;";
            returnValue.Clear();
            // The own company's new reference number is taken only when exactly one row maps old
            // number 1. With no row or several rows it stays -1.
            Wo5Con.FillTable(returnValue, sqlKomand);
            if (returnValue.Rows.Count == 1)
            {
                AdrNrMyFirm = (int)returnValue.Rows[rowindex]["NewRefNr"];
            }

            int Region = 1;
            string MoneyKurzzeichen = "€";
            string MoneyWaehrung = "EUR";
            string LayoutEuro = "#,##0.00 €";
            string LayoutEuroMitKurzzeichen = "#,##0.00 EUR";
            string LayoutEuroWithKurzzeichenNeg = "-#,###,##&.## €";
            string LayoutEuroWithKurzzeichenNegMitKurzzeichen = "-#,###,##&.## EUR";
            // Only the exact INI value SCHWEIZ switches to region 2 with Fr/CHF formats. Any other
            // value, a missing key or a null INI keeps region 1 with €/EUR.
            if (Wo4Ini != null && Wo4Ini.ReadString("TSysParameter", "LAND") == "SCHWEIZ")
            {
                Region = 2;
                MoneyKurzzeichen = "Fr";
                MoneyWaehrung = "CHF";
                LayoutEuro = "#,##0.00 Fr";
                LayoutEuroMitKurzzeichen = "#,##0.00 CHF";
                LayoutEuroWithKurzzeichenNeg = "-#,###,##&.## Fr";
                LayoutEuroWithKurzzeichenNegMitKurzzeichen = "-#,###,##&.## CHF";
            }

            bool KNrAuto = true;
            bool KNrInAdresse = true;
            if (Wo4Ini != null)
            {
                // Both flags default to true and become false only when the INI value is exactly
                // NEIN.
                if (Wo4Ini.ReadString("TSysParameter", "KNr_automatisch") == "NEIN")
                {
                    KNrAuto = false;
                }
                if (Wo4Ini.ReadString("TSysParameter", "KNr_inAdressFeld") == "NEIN")
                {
                    KNrInAdresse = false;
                }
            }

            RemoteLoader.ILocalLoader loader = RemoteLoader.Loader.GetLocalLoader();
            Plugin.PluginInterfaces.ISettingsManager settMan = loader.CreatePluginInstance("KIT.SettingsManager.Default") as Plugin.PluginInterfaces.ISettingsManager;

            // If the plugin cannot be created or does not implement the interface, no settings are
            // written. The completion message below is still sent.
            if (settMan != null)
            {
                // The container wraps the plugin instance and releases it when the using block
                // ends.
                using (LifetimeServices.PluginContainer<Plugin.PluginInterfaces.ISettingsManager> setMan = new IxvoTia.OfficeKit.LifetimeServices.PluginContainer<OfficeKit.Plugin.PluginInterfaces.ISettingsManager>((MarshalByRefObject)settMan))
                {
                    setMan.Plugin.UnsaveSetSettings(new KeyValuePair<Plugin.SettingsManager.GlobalSetting, object>[] { new KeyValuePair<Plugin.SettingsManager.GlobalSetting, object>(Plugin.SettingsManager.GlobalSetting.CompanyData_OwnCompany_RefNr, AdrNrMyFirm)
                                                                                                                     , new KeyValuePair<Plugin.SettingsManager.GlobalSetting, object>(Plugin.SettingsManager.GlobalSetting.CompanyData_System_Region, Region)
                                                                                                                     , new KeyValuePair<Plugin.SettingsManager.GlobalSetting, object>(Plugin.SettingsManager.GlobalSetting.BasicSettings_Costs_Currency_Shortcut, MoneyKurzzeichen)
                                                                                                                     , new KeyValuePair<Plugin.SettingsManager.GlobalSetting, object>(Plugin.SettingsManager.GlobalSetting.BasicSettings_Costs_Currency_Money, MoneyWaehrung)
                                                                                                                     , new KeyValuePair<Plugin.SettingsManager.GlobalSetting, object>(Plugin.SettingsManager.GlobalSetting.BasicSettings_Costs_Currency_FormatNumeric, LayoutEuro)
                                                                                                                     , new KeyValuePair<Plugin.SettingsManager.GlobalSetting, object>(Plugin.SettingsManager.GlobalSetting.BasicSettings_Costs_Currency_FormatNumericMoney, LayoutEuroMitKurzzeichen)
                                                                                                                     , new KeyValuePair<Plugin.SettingsManager.GlobalSetting, object>(Plugin.SettingsManager.GlobalSetting.BasicSettings_Costs_Currency_FormatNumericNeg, LayoutEuroWithKurzzeichenNeg)
                                                                                                                     , new KeyValuePair<Plugin.SettingsManager.GlobalSetting, object>(Plugin.SettingsManager.GlobalSetting.BasicSettings_Costs_Currency_FormatNumericMoneyNeg, LayoutEuroWithKurzzeichenNegMitKurzzeichen)
                                                                                                                     , new KeyValuePair<Plugin.SettingsManager.GlobalSetting, object>(Plugin.SettingsManager.GlobalSetting.DocumentData_Filenames_AutomaticNumbers_Use, KNrAuto)
                                                                                                                     , new KeyValuePair<Plugin.SettingsManager.GlobalSetting, object>(Plugin.SettingsManager.GlobalSetting.DocumentData_Filenames_InDocument_Use, KNrInAdresse)
                                                                                                                     });
                }
            }

            Feedback.SendMessage("Globale Settingswerte wurden bestimmt und eingetragen.", "Einstellungen", Helpers.KitMessageType.Info);
        }

        /// <summary>
        /// Final step of the import. It drops helper objects, deletes leftover files next to the
        /// old database, closes the new database and repairs it once its lock file is gone.
        /// </summary>
        public void Postmigration()
        {
            Feedback.SendMessage("Hilfstabellen und Abfragen löschen.", "Import Aufräumarbeiten", Helpers.KitMessageType.Wait);

            MigrationHelpers.DeleteReferenceTablesAndViews(Wo5Con);
            MigrationHelpers.DeleteWo4Structure(Wo5Con, PrefixOldTables);

            Feedback.SendMessage("Hilfstabellen und Abfragen wurden gelöscht.", "Import Aufräumarbeiten", Helpers.KitMessageType.Info);

            Feedback.SendMessage("Temporäre Dateien löschen.", "Import Aufräumarbeiten", Helpers.KitMessageType.Wait);

            // Sibling names of the old file, for example C:\d\wo4.mdb gives C:\d\wo4.new,
            // C:\d\wo4.old and C:\d\wo4.ldb. Each file is deleted only if it exists.
            string Wo4TempFileName = System.IO.Path.ChangeExtension(_Wo4FilePath, ".new");
            string Wo4OldFileName = System.IO.Path.ChangeExtension(_Wo4FilePath, ".old");
            string Wo4LockFileName = System.IO.Path.ChangeExtension(_Wo4FilePath, ".ldb");

            if (System.IO.File.Exists(Wo4TempFileName))
                System.IO.File.Delete(Wo4TempFileName);

            if (System.IO.File.Exists(Wo4OldFileName))
                System.IO.File.Delete(Wo4OldFileName);

            if (System.IO.File.Exists(Wo4LockFileName))
                System.IO.File.Delete(Wo4LockFileName);

            Feedback.SendMessage("Temporäre Dateien WinOffice pro4x wurden gelöscht.", "Import Aufräumarbeiten", Helpers.KitMessageType.Info);

            // Closing the connection is what lets Jet remove the new file's .ldb lock file, which
            // the loop below waits for. Wo5Con is unusable afterwards.
            if (Wo5Con != null)
                Wo5Con.Dispose();

            bool lockIsOpen = false;
            string Wo5LockFile = System.IO.Path.ChangeExtension(_Wo5FilePath, ".ldb");

            Feedback.SendMessage("Warten, bis die Datendatei abgekoppelt ist.", "Import Nachbereitung", Helpers.KitMessageType.Wait);

            // Waits at most about five seconds for the lock file to disappear.
            DateTime RefreshTime = DateTime.Now;
            RefreshTime = RefreshTime.AddSeconds(5);

            // Polls every 25 ms and sends a wait message on each pass, so up to about 200 messages
            // in a full timeout. The loop ends either when the lock file is gone or when the
            // deadline passes.
            do
            {
                System.Threading.Thread.Sleep(25);

                Feedback.SendMessage("Warten...", "Import Nachbereitung", Helpers.KitMessageType.Wait);

                if(!System.IO.File.Exists(Wo5LockFile))
                {
                    lockIsOpen = true;
                }

                if (DateTime.Compare(DateTime.Now, RefreshTime) > 0)
                {
                    lockIsOpen = true;
                }
            }
            while (!lockIsOpen);

            Feedback.SendMessage("Die Datendatei wurde abgekoppelt.", "Import Nachbereitung", Helpers.KitMessageType.Info);

            // Checked again because the loop also ends on timeout. If the lock file still exists,
            // the repair is skipped entirely.
            if (!System.IO.File.Exists(Wo5LockFile))
            {
                Feedback.SendMessage("Die neue Datendatei wird repariert.", "Import Nachbereitung", Helpers.KitMessageType.Wait);

                // The .old file next to the new database is deleted only when the repair reports
                // success. The completion message is sent in both cases.
                if (Helpers.OfficeKitHelpers.RepaireDatabase_With_JetComp(this._Wo5FilePath))
                {
                    string oldwo5File = System.IO.Path.ChangeExtension(this._Wo5FilePath, ".old");

                    if (System.IO.File.Exists(oldwo5File))
                        System.IO.File.Delete(oldwo5File);
                }

                Feedback.SendMessage("Die neue Datendatei wurde repariert.", "Import Nachbereitung", Helpers.KitMessageType.Info);
            }
        }

        #region IDisposable Member

        /// <summary>
        /// Standard dispose pattern. The finalizer is suppressed because cleanup has already run
        /// through Dispose(true).
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Runs only when Dispose was not called, and passes false so that managed members are not
        /// touched during finalization.
        /// </summary>
        ~ImportWinOfficePro4xToMSAccess()
        {
            this.Dispose(false);
        }
        #endregion
    }
}
