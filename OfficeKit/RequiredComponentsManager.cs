/*
 * Brings up the core framework components at startup and reports each step through OnInitMessage.
 * The order is database manager, settings manager, configuration deployment, global object bag,
 * print manager and main menu. isComplete runs each check-or-create step and returns false at the
 * first one that cannot be created, so a later call resumes at the fields that are still empty.
 * Created managers are kept in private fields and copied into ObjectBag, which goes to remote
 * loaders and to the components' Initialize methods. At the end a startup marker in the local
 * machine registry is read and reset, and a nested feedback class turns progress reports from a
 * recalculation into splash messages.
 */
namespace IxvoTia.OfficeKit
{
    using IxvoTia.OfficeKit.LifetimeServices;
    using IxvoTia.OfficeKit.Logon;
    using IxvoTia.OfficeKit.Plugin;
    using IxvoTia.OfficeKit.Plugin.Communication;
    using IxvoTia.OfficeKit.Plugin.PluginInterfaces;
    using IxvoTia.OfficeKit.RemoteLoader;
    using IxvoTia.OfficeKit.Shared;
    using IxvoTia.Wo5.GUITools.ArtikelGridHelpers;
    using Microsoft.Win32;
    using System;
    using System.Collections.Generic;
    using System.Security.AccessControl;
    using System.Security.Permissions;
    using System.Windows.Forms;

    /// <summary>
    /// Single instance obtained through GetInstance; it holds the created components and exposes
    /// them through read-only properties.
    /// </summary>
    internal sealed class RequiredComponentsManager : Manager
    {
        #region private static constants
        #region Wichtiger Rgistry Entry bei der das vorhandensein eines vollständigen Prozesses festgestellt wird!
        /// <summary>
        /// Name of the DWORD value under the key opened by Registry_Wo5Key that
        /// Registry_NewInstallation reads and writes; isComplete resets it to 0 once startup has
        /// finished.
        /// </summary>
        internal const string Registry_NewInstallationName = "FirstStart";
        #endregion
        /// <summary>
        /// Name of the DWORD value read and written by Registry_NewLicenseAvailable under the same
        /// registry key.
        /// </summary>
        internal const string Registry_NewLicenseAvailableName = "NewLicenseAvailable";
        #endregion
        #region private members
        /// <summary>
        /// Stays null until InitMainMenu creates the plugin; CheckMainMenu also treats a menu in
        /// the Unknown state as missing.
        /// </summary>
        private IMainMenu _MainMenu = null;
        /// <summary>
        /// Null until InitDataBaseManager succeeds; several methods cast it to DbManager, so the
        /// created plugin must be of that type.
        /// </summary>
        private IDataBaseManager _DataBaseManager = null;
        /// <summary>
        /// Set by InitConfigurationManager; CheckSettings also installs it as the SettingsManager
        /// instance used for global setting lookups.
        /// </summary>
        private ISettingsManager _ConfigurationManager = null;
        /// <summary>
        /// Created once in the constructor and refilled by CreateGlobalObjectBag on each isComplete
        /// run, so remote loaders and components all receive this same object.
        /// </summary>
        internal FrameworksGlobalObjects ObjectBag = null;
        /// <summary>
        /// Becomes true after a deployment run that was not cancelled, which keeps a later
        /// isComplete call from deploying again.
        /// </summary>
        private bool ConfigDeploymentDone = false;
        /// <summary>
        /// Holds PrintManager.StandardManager after InitPrintManager; only its null state is
        /// checked here.
        /// </summary>
        private PrintManager _StandardPrintManager = null;


        #endregion
        #region public construction/destruction
        /// <summary>
        /// Private so that instances come only from GetInstance, which also stores them in
        /// Managers.RequiredComponents.
        /// </summary>
        private RequiredComponentsManager()
        {
            ObjectBag = new FrameworksGlobalObjects();
        }
        #endregion
        #region public methods
        internal IMainMenu MainMenu
        {
            get
            {
                return _MainMenu;
            }
        }

        internal IDataBaseManager DataBaseManager
        {
            get
            {
                return _DataBaseManager;
            }
        }

        internal ISettingsManager ConfigurationManager
        {
            get
            {
                return _ConfigurationManager;
            }
        }

        /// <summary>
        /// Runs only the steps needed before setup work: the settings manager and the object bag.
        /// Database, deployment, print manager, menu and registry handling are skipped.
        /// </summary>
        internal bool PreInitializeForSetup()
        {
            return isComplete(false);
        }

        internal bool isComplete()
        {
            return isComplete(true);
        }

        /// <summary>
        /// Each step is written as "not Check and not Init": the init method runs only when the
        /// component is still missing, and false is returned only when that init also fails. Order
        /// matters: ObjectBag must be filled before SendInitializeToRequiredComponents passes it
        /// on, and CheckSettings installs the SettingsManager instance before the recalculation
        /// test reads global settings. With IncludingRuntimeParts false the method returns true
        /// whenever a settings manager exists.
        /// </summary>
        internal bool isComplete(bool IncludingRuntimeParts)
        {
            if (IncludingRuntimeParts)
            {
                OnInitMessage("Datenbank-Manager");
                if (!CheckDataBaseManager() && !InitDataBaseManager())
                {
                    return false;
                }
            }

            // Runs in both modes; it is the only component that PreInitializeForSetup creates.
            OnInitMessage("Einstellungs-Manager");
            if (!CheckConfigurationManager() && !InitConfigurationManager())
            {
                return false;
            }

            if (IncludingRuntimeParts)
            {
                OnInitMessage("Konfigurationen laden...");
                // On a cancelled deployment the flag stays false, so isComplete returns false here
                // and a later call runs the deployment again.
                if (!ConfigDeploymentDone && !DoConfigDeployment())
                {
                    return false;
                }
            }

            OnInitMessage("Laufzeitinformationen initialisieren...");
            // Runs on every call, repeated ones included, so ObjectBag reflects the current
            // managers; with IncludingRuntimeParts false the database manager copied into it is
            // whatever the field holds, possibly null.
            CreateGlobalObjectBag();

            if (IncludingRuntimeParts)
            {
                OnInitMessage("Laufzeitinformationen verteilen...");
                SendInitializeToRequiredComponents();

                OnInitMessage("Standards prüfen...");
                // Fills in missing defaults for the own person record and the currency, possibly
                // with dialogs, and sets the SettingsManager instance that the recalculation test
                // below reads from.
                CheckSettings();

                OnInitMessage("Druck-Manager initialisieren...");
                // Nested instead of combined with &&, with the same effect: InitPrintManager runs
                // only when no standard print manager is held yet.
                if (!CheckPrintManager())
                {
                    if (!InitPrintManager())
                    {
                        return false;
                    }
                }
            }


            // IncludingRuntimeParts is tested first, so SettingsManager.GetSetting and the
            // database query in TestVorgangSummenNeedRefresh run only after the runtime steps
            // above. The recalculation runs when the stored flag asks for it or when the query
            // finds rows whose calculated share is not yet marked.
            if (IncludingRuntimeParts && ((bool)SettingsManager.GetSetting(SettingsManager.GlobalSetting.NettoErloeseMustBeRecalculatedOnNextStart) || TestVorgangSummenNeedRefresh()))
            {
                OnInitMessage("Vorgangssummen berechnen (einmalig)...");

                // Progress from the recalculation goes through this adapter;
                // Feedback_InitializationMessage forwards its InitializationMessage event to
                // OnInitMessage.
                InitMessageFeedback feedback = new InitMessageFeedback();

                feedback.InitializationMessage += Feedback_InitializationMessage;

                // On success the flag is cleared; on failure it is set to true so the
                // recalculation is attempted again on the next start.
                if (ArtikelCalculationManager.NettoErloesUndVorgangSummenNeuBerechnen((DbManager)DataBaseManager, (Helpers.OperationThread.IOperationFeedback)feedback, SettingsManager.GetSettings()))
                {
                    _ConfigurationManager.SetSetting(SettingsManager.GlobalSetting.NettoErloeseMustBeRecalculatedOnNextStart, false);
                    OnInitMessage("Erfolg: Vorgangssummen berechnen");
                }
                else
                {
                    _ConfigurationManager.SetSetting(SettingsManager.GlobalSetting.NettoErloeseMustBeRecalculatedOnNextStart, true);
                    OnInitMessage("Fehlgeschlagen: Vorgangssummen berechnen");
                }

                feedback.Finished();

                // Unsubscribing after Finished leaves the local feedback object without a
                // reference to this manager.
                feedback.InitializationMessage -= Feedback_InitializationMessage;
            }

            // The menu is built last, after the print manager and any recalculation have
            // completed.
            if (IncludingRuntimeParts)
            {
                OnInitMessage("Menü");
                if (!CheckMainMenu() && !InitMainMenu())
                {
                    return false;
                }
                OnInitMessage("...fertig!");

                // The outer try catches failures while reading the marker, such as an exception
                // rethrown by Registry_Wo5Key or a stored value that is not an int; the inner
                // catches handle failures while writing it back.
                try
                {
                    // Values 1 and 2 are both reset to 0, each with its own dialog text if the
                    // write throws; any other value, including 0 when the key or value is missing,
                    // leaves the registry untouched.
                    switch (Registry_NewInstallation)
                    {
                        case 1:
                            try
                            {
                                // When the key cannot be opened the setter shows its own dialog
                                // and returns without throwing, so this catch handles exceptions
                                // from the permission demand, from opening the key or from
                                // SetValue.
                                Registry_NewInstallation = 0;
                            }
                            catch (Exception)
                            {
                                MessageBox.Show("WinOffice pro 5.3 konnte nicht auf die Registry zugreifen, um die Installation als abgeschlossen zu markieren." + Environment.NewLine +
                                                Environment.NewLine +
                                                "Bitte starten Sie WinOffice pro 5.3 nochmals mit Administratorrechten." + Environment.NewLine +
                                                "Klicken Sie dazu mit der rechten Maustaste auf das Starticon und wählen 'Als Administrator ausführen'.",
                                                "Start-Problem",
                                                MessageBoxButtons.OK,
                                                MessageBoxIcon.Information);
                            }
                            break;

                        case 2:
                            try
                            {
                                Registry_NewInstallation = 0;
                            }
                            catch (Exception)
                            {
                                MessageBox.Show("WinOffice pro 5.3 konnte nicht auf die Registry zugreifen, um die Neueinrichtung nach Installation als abgeschlossen zu markieren." + Environment.NewLine +
                                                "Sie werden beim Start daher auf eine nicht abgeschlossene Neueinrichtung hingewiesen.",
                                                "Start-Problem",
                                                MessageBoxButtons.OK,
                                                MessageBoxIcon.Information);
                            }
                            break;

                        default:
                            break;
                    }
                }
                catch (Exception)
                {
                    MessageBox.Show("WinOffice pro 5.3 eigene Registry-Einträge nicht lesen." + Environment.NewLine +
                                    "Es kann daher nicht sicher gestellt werden, dass folgende Startvorgänge" + Environment.NewLine +
                                    "geschwindigkeitsoptimiert und ohne Warnmeldungen erfolgen.",
                                    "Start-Problem",
                                    MessageBoxButtons.OK,
                                    MessageBoxIcon.Information);
                }

            }

            return true;
        }

        /// <summary>
        /// Counts documents of selected types whose totals are not yet marked as calculated,
        /// joining TVorgangSummen with TVorgang on VorgangID; any count above zero means a
        /// recalculation is needed.
        /// </summary>
        private bool TestVorgangSummenNeedRefresh()
        {
            // ALL combines three parts: the document type must be one of six fixed ids, the status
            // must differ from 1, and the PercentOfTotalCalculated bit must not be set.
            Data.Conditions.SqlConditionObject<bool> WhereClause = new Data.Conditions.Logic.ALL(
                                                            new Data.Conditions.Compare.IN<int>(
                                                                    new Data.Conditions.Objects.FULLYQUALIFIEDFIELD<int>("TVorgang", "VorgangTyp_FixedChoiceID"),
                                                                    new Data.Conditions.Objects.LITERAL<int>(11),
                                                                    new Data.Conditions.Objects.LITERAL<int>(13),
                                                                    new Data.Conditions.Objects.LITERAL<int>(15),
                                                                    new Data.Conditions.Objects.LITERAL<int>(17),
                                                                    new Data.Conditions.Objects.LITERAL<int>(27),
                                                                    new Data.Conditions.Objects.LITERAL<int>(29)
                                                                ),
                                                            new Data.Conditions.Compare.NOTEQUAL<int>(
                                                                    new Data.Conditions.Objects.FULLYQUALIFIEDFIELD<int>("TVorgang", "VorgangStatus_FixedChoiceID"),
                                                                    new Data.Conditions.Objects.LITERAL<int>(1)
                                                                ),
                                                            new Data.Conditions.Compare.NOTEQUAL<Data.Conditions.Objects.eBit>(
                                                                    new Data.Conditions.Objects.FULLYQUALIFIEDFIELD<Data.Conditions.Objects.eBit>("TVorgangSummen", "PercentOfTotalCalculated"),
                                                                    new Data.Conditions.Objects.BIT(Data.Conditions.Objects.eBit.SET)
                                                                )
                                                       );

            // The condition object is rendered with the database type reported by the main
            // database access, so the WHERE text follows that database's dialect.
            string mySQL = "SELECT COUNT(*) FROM (TVorgangSummen INNER JOIN TVorgang ON TVorgangSummen.VorgangID = TVorgang.VorgangID) WHERE " + Data.DbAccessHelpers.RenderSqlConditionObject(((DbManager)DataBaseManager).MainDbAccess.GetDbType(), new System.Text.StringBuilder(), WhereClause);

            object result = ((DbManager)DataBaseManager).MainDbAccess.ExecuteScalarExt("TestVorgangSummen", mySQL);

            // Any result that is not a boxed int, such as null or a wider integer type, counts as
            // no refresh needed; a count of 3 gives true and 0 gives false.
            return (result is int) && ((int)result > 0);
        }

        /// <summary>
        /// Relays each feedback text, which already carries a percentage prefix when progress is
        /// known, to this manager's splash message channel.
        /// </summary>
        private void Feedback_InitializationMessage(Manager sender, SplashScreenBase.InitializationMessageEventArgs e)
        {
            OnInitMessage(e.Message);
        }

        /// <summary>
        /// Runs the configuration deployment plugin once, passing a callback that sorts its
        /// messages into progress text and error entries, then maps the service result to
        /// ConfigDeploymentDone. After the plugin is disposed, errors from the letter paper plugin
        /// lead to a warning dialog.
        /// </summary>
        private bool DoConfigDeployment()
        {
            // Reset first so that the flag reflects only this run.
            ConfigDeploymentDone = false;

            List<string> PossibleConfigErrors = new List<string>();

            using (var ConfigDeploymentService = ComponentManager.GetInstance().CreatePlugin<IDisposableModalServicePlugin>("KIT.ConfigDeployment.Default"))
            {
                // The guard wraps the created plugin; the nested using blocks dispose the guard
                // and then the plugin, both after the service call has returned.
                using (var ConfigDeploymentServiceGuard = new PluginContainer<IDisposableModalServicePlugin>((MarshalByRefObject)ConfigDeploymentService))
                {
                    using (var Callbacks = new CallbackMessages(this,
                                            (sender, Message) =>
                                            {
                                                // Messages with the "#Error#" marker are stored
                                                // without it. All others are format strings whose
                                                // {0} receives the prefix, so "{0}Kopiere" is shown
                                                // as "Konfigurationen: Kopiere".
                                                if (Message.StartsWith("#Error#"))
                                                {
                                                    PossibleConfigErrors.Add(Message.Substring("#Error#".Length));
                                                }
                                                else
                                                {
                                                    OnInitMessage(string.Format(Message, "Konfigurationen: "));
                                                }
                                            }))
                    {
                        // Only Cancel leaves the flag false; Success, Error and any other result
                        // mark deployment as done, so isComplete continues after an error.
                        switch (ConfigDeploymentServiceGuard.Plugin.InvokeService(Callbacks))
                        {
                            case Plugin.HandlingInterfaces.KitServiceResult.Success:
                                ConfigDeploymentDone = true;
                                break;

                            case Plugin.HandlingInterfaces.KitServiceResult.Cancel:
                                ConfigDeploymentDone = false;
                                break;

                            case Plugin.HandlingInterfaces.KitServiceResult.Error:
                                ConfigDeploymentDone = true; // egal...
                                break;

                            default:
                                ConfigDeploymentDone = true;
                                break;
                        }
                    }
                } // guard
            } // service

            if (PossibleConfigErrors.Count > 0)
            {
                bool Briefpapier_executed = false;
                string Briefpapier_key = "KIT.LL12Print.ListPaper";

                foreach (string item in PossibleConfigErrors)
                {
                    // Each stored error is split at '|' and only its first field is compared with
                    // the letter paper plugin key; for example, an entry
                    // "KIT.LL12Print.ListPaper|x" matches.
                    string[] configitem = item.Split('|');

                    if (configitem[0].Equals(Briefpapier_key))
                    {
                        Briefpapier_executed = true;
                    }
                }

                // The dialog appears at most once, however many matching entries were collected.
                if (Briefpapier_executed)
                {
                    System.Text.StringBuilder message = new System.Text.StringBuilder();
                    message.AppendLine();
                    message.AppendLine("Sehr geehrter Nutzer,");
                    message.AppendLine();
                    message.AppendLine();
                    message.AppendLine("Bei der Übernahme von Einstellungen im Briefpapier, ist es möglicherweise zu Unregelmäßigkeiten gekommen.");
                    message.AppendLine();
                    message.AppendLine("Wir haben daher für Sie Sicherungskopien der alten Briefpapier Einstellungen angelegt.");
                    message.AppendLine();
                    message.AppendLine("Bitte prüfen Sie direkt nach dem Start, ob Ihre Briefpapier Einstellungen korrekt sind.");
                    message.AppendLine();
                    message.AppendLine();
                    message.AppendLine("Falls die Einstellungen nicht korrekt sind können Sie im ");
                    message.AppendLine("===========================================");
                    message.AppendLine("-->> 'Briefpapier Fenster' mit Hilfe der");
                    message.AppendLine();
                    message.AppendLine("-->> 'Sicherung laden...' Schaltfläche");
                    message.AppendLine("===========================================");
                    message.AppendLine(" die von uns erstellten Sicherungen Ihres vorherigen Briefpapiers laden.");
                    message.AppendLine();

                    MessageBox.Show(message.ToString(), "Briefpapier Übernahme", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }

            // This value becomes the result of the deployment step in isComplete.
            return (ConfigDeploymentDone);
        }

        /// <summary>
        /// Copies the current managers and the server database access into ObjectBag, passes that
        /// access to ServerPluginAccess and tells GUISetupProvider about the settings manager. The
        /// bag goes to the remote loaders last, so they receive it only after it has been filled.
        /// </summary>
        private void CreateGlobalObjectBag()
        {
            ObjectBag.ConfiguratonManager = ConfigurationManager;
            ObjectBag.DataBaseManager = DataBaseManager;
            // Data.ServerDbHelpers.Access is set by InitDataBaseManager only when the database
            // manager runs on a server; the as cast below passes null when the object is not a
            // ServerObjectAccess.
            ObjectBag.DbServerAccess = Data.ServerDbHelpers.Access;
            ServerPluginAccess.SetDbServerAccess(Data.ServerDbHelpers.Access as ServerObjectAccess);
            GUISetupProvider._FrameworkInternalAttachNotify(ConfigurationManager);
            ComponentManager.GetInstance().ProvideRemoteLoadersWithNewObjectBag(ObjectBag);
        }

        private void SendInitializeToRequiredComponents()
        {
            // Both managers receive no plugin init info, only the filled ObjectBag.
            DataBaseManager.Initialize(null, ObjectBag);
            ConfigurationManager.Initialize(null, ObjectBag);
        }

        /// <summary>
        /// Creates the settings manager plugin and runs its service with a callback whose messages
        /// get the "Einstellungs-Manager: " prefix in place of {0}. The callback object is disposed
        /// when the using block ends. The result is whether a manager now exists, whatever the
        /// service did.
        /// </summary>
        private bool InitConfigurationManager()
        {
            OnInitMessage("Einstellungs-Manager: initialisieren");

            using (CallbackMessages Callbacks = new CallbackMessages(this, delegate(CallbackMessages sender, string Message)
                                                                    {
                                                                        OnInitMessage(string.Format(Message, "Einstellungs-Manager: "));
                                                                    }))
            {
                _ConfigurationManager = ComponentManager.GetInstance().CreatePlugin<ISettingsManager>("KIT.SettingsManager.Default");
                if (_ConfigurationManager != null)
                {
                    _ConfigurationManager.InvokeService(Callbacks);
                }
            }

            return CheckConfigurationManager();
        }

        private bool CheckConfigurationManager()
        {
            if (_ConfigurationManager == null)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Repairs two global settings that use -1 as "not set": the own person record and the
        /// standard currency. Repair dialogs are suppressed while
        /// ForcePluginScanAndDeployUpdate.MustForce is true for the selected database. That marker
        /// is cleaned at the end in either case.
        /// </summary>
        private bool CheckSettings()
        {
            OnInitMessage("Einstellungen: Standards überprüfen");

            SettingsManager.SetInstance(_ConfigurationManager);
            // The setting is unboxed with an int cast, so a stored value of another type throws
            // here.
            if ((int)SettingsManager.GetSetting(SettingsManager.GlobalSetting.StandardEigenPerson) == -1)
            {
                // Only the first row of the first table is used; the id and text columns are found
                // by name through DataColumnParser.
                System.Data.DataSet EigenPerson = Shared.PrintJobPersonEigenFremdHandling.GetFirstPersonEigenOnDemand((DbManager)DataBaseManager);

                if (EigenPerson.Tables[0].Rows.Count > 0)
                {
                    System.Data.DataTable tblEigenPerson = EigenPerson.Tables[0];
                    System.Data.DataRow row = tblEigenPerson.Rows[0];

                    int PersonID = (int)row[DataColumnParser.FindColumn("Person", tblEigenPerson)];
                    string anrede = row[DataColumnParser.FindColumn("Anrede", tblEigenPerson)].ToString();
                    string vorname = row[DataColumnParser.FindColumn("Vorname", tblEigenPerson)].ToString();
                    string nachname = row[DataColumnParser.FindColumn("Nachname", tblEigenPerson)].ToString();
                    string firma = row[DataColumnParser.FindColumn("Firma", tblEigenPerson)].ToString();
                    string Zusatz1 = row[DataColumnParser.FindColumn("Zusatz1", tblEigenPerson)].ToString();

                    // Empty parts are skipped along with their separator. With Anrede and Vorname
                    // empty and Nachname N, Firma F and Zusatz1 Z, the text is "N", a line break,
                    // "F", a line break, "Z".
                    string info = (string.IsNullOrEmpty(anrede) ? string.Empty : anrede + Environment.NewLine)
                                         + (string.IsNullOrEmpty(vorname) ? string.Empty : vorname + " ")
                                         + (string.IsNullOrEmpty(nachname) ? string.Empty : nachname + Environment.NewLine)
                                         + (string.IsNullOrEmpty(firma) ? string.Empty : firma + Environment.NewLine)
                                         + (string.IsNullOrEmpty(Zusatz1) ? string.Empty : Zusatz1);

                    // The id is stored before the dialog, so the repair holds even when the dialog
                    // is suppressed.
                    _ConfigurationManager.SetSetting(SettingsManager.GlobalSetting.StandardEigenPerson, PersonID);

                    if (!ForcePluginScanAndDeployUpdate.MustForce(PrincipalAccess.SelectedDataBase))
                    {
                        MessageBox.Show("Aktuell war kein Eigen-Datensatz ausgewählt!" + Environment.NewLine +
                                        "Um das Problem zu lösen wurde der erste verfügbare Eigen-Datensatz gesetzt:" + Environment.NewLine +
                                        info,
                                            "Einstellungen fehlerhaft");
                    }
                }
                else
                {
                    // With no own record at all the setting stays -1, so this dialog appears again
                    // on every later run of this check until a record exists.
                    MessageBox.Show("Es existiert kein Eigen-Datensatz! Ohne diesen kann das Programm nicht fehlerfrei arbeiten!" + Environment.NewLine +
                                    "Bitte öffnen Sie die Personenverwaltung. Legen Sie unter dem Tabreiter 'Eigene Daten'" + Environment.NewLine +
                                    "einen neuen Eigen-Datensatz an.",
                                        "Einstellungen fehlerhaft");
                }
            }

            if ((int)SettingsManager.GetSetting(SettingsManager.GlobalSetting.StandardWaehrung) == -1)
            {
                // Sets the currency setting to the value 1 through the helper; the dialog text
                // below describes that value to the user.
                Shared.SettingsManagerHelpers.SetStandardWaehrung(_ConfigurationManager, 1);

                if (!ForcePluginScanAndDeployUpdate.MustForce(PrincipalAccess.SelectedDataBase))
                {
                    MessageBox.Show("Aktuell war keine Standard-Währung ausgewählt!" + Environment.NewLine +
                                    "Um das Problem zu lösen wurde die Standard-Währung auf Euro gesetzt.",
                                        "Einstellungen fehlerhaft");
                }
            }

            // Runs whether or not any repair was needed.
            ForcePluginScanAndDeployUpdate.Clean(PrincipalAccess.SelectedDataBase);

            return true;
        }
        /// <summary>
        /// Creates the database manager plugin for PrincipalAccess.SelectedDataBase and passes it a
        /// new ServerObjectAccess built without an inner access. When the plugin runs on a server,
        /// that same object becomes the global server database access that CreateGlobalObjectBag
        /// reads. A version compatibility exception is shown in a dialog instead of propagating;
        /// the field is then not assigned.
        /// </summary>
        private bool InitDataBaseManager()
        {
            OnInitMessage("Datenbank-Manager: initialisieren");

            ServerObjectAccess ServerAccess = new ServerObjectAccess((IServerObjectAccess)null);

            try
            {
                _DataBaseManager = ComponentManager.GetInstance().CreatePlugin<IDataBaseManager>("KIT.DataBaseManager.Default",
                                                                                                    new object[] { PrincipalAccess.SelectedDataBase },
                                                                                                    ServerAccess);
            }
            catch (Data.VersionDerivatCompatibilityException ex)
            {
                MessageBox.Show(ex.Message, "Kompatibilitätsproblem", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            if (_DataBaseManager != null)
            {
                // The cast to DbManager throws if the plugin is of another type.
                if (((DbManager)_DataBaseManager).IsRunningOnServer)
                {
                    Data.ServerDbHelpers.SetDbServerAccess((IServerObjectAccess)ServerAccess);
                }
            }
            return CheckDataBaseManager();
        }

        private bool CheckDataBaseManager()
        {
            if (_DataBaseManager == null)
            {
                return false;
            }
            return true;
        }


        /// <summary>
        /// Registers Managers.Components.CreatePlugin as the handler through which PrintManager
        /// requests plugins, and only then reads the standard print manager.
        /// </summary>
        private bool InitPrintManager()
        {
            OnInitMessage("Druck-Manager: initialisieren");

            PrintManager.CallToLocalComponentManager += new RemoteLoader.RequestPluginHandler(Managers.Components.CreatePlugin);
            _StandardPrintManager = PrintManager.StandardManager;

            return CheckPrintManager();
        }


        private bool CheckPrintManager()
        {
            if (_StandardPrintManager == null)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Takes the menu entries from Managers.Components and passes them as the only constructor
        /// argument to the menu plugin whose id comes from the application settings.
        /// </summary>
        private bool InitMainMenu()
        {
            OnInitMessage("Menü: erstellen");

            PluginHostInfo.MenuEntryInfo[] menu = Managers.Components.GetMenuEntries();

            _MainMenu = ComponentManager.GetInstance().CreatePlugin<IMainMenu>(Properties.Settings.Default.MainMenu_PluginID, new object[] { menu });

            return CheckMainMenu();
        }

        /// <summary>
        /// A menu that exists but is in the Unknown plugin state counts as missing, so isComplete
        /// calls InitMainMenu for it.
        /// </summary>
        private bool CheckMainMenu()
        {
            if (_MainMenu == null)
            {
                return false;
            }

            if (_MainMenu.PluginState == Plugin.HandlingInterfaces.State.Unknown)
            {
                return false;
            }
            return true;
        }

        #endregion
        #region private methods
        #region registry
        /// <summary>
        /// Reading returns 0 when the key or the value is missing; the unboxing cast throws if the
        /// value is not stored as a DWORD. Writing opens the key with write access and stores a
        /// DWORD. When the key is missing the setter shows an error dialog and returns without
        /// throwing.
        /// </summary>
        internal int Registry_NewInstallation
        {
            get
            {
                using (RegistryKey rkKey = Registry_Wo5Key(RegistryPermissionAccess.Read))
                {
                    if (rkKey != null)
                    {
                        return (int)rkKey.GetValue(Registry_NewInstallationName, 0);
                    }
                    else
                    {
                        return 0; // unknown...
                    }
                }
            }

            set
            {
                using (RegistryKey rkKey = Registry_Wo5Key(RegistryPermissionAccess.Write))
                {
                    if (rkKey != null)
                    {
                        rkKey.SetValue(Registry_NewInstallationName, value, RegistryValueKind.DWord);
                    }
                    else
                    {
                        // Argument {0} is a line break and {1} the fixed name argument, so the
                        // text is split into paragraphs.
                        MessageBox.Show(string.Format("{1}-Registry Key konnte nicht gefunden werden!{0}{0}Bitte reparieren Sie die Installation oder installieren Sie erneut!{0}{0}Sollte dieses Problem weiterhin auftreten, melden Sie das Registry Problem dem Support.", Environment.NewLine, "WinOffice pro 5.3"), "Installations-Fehler", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    }
                }
            }
        }

        /// <summary>
        /// Same read and write behaviour as Registry_NewInstallation, applied to the
        /// NewLicenseAvailable value.
        /// </summary>
        internal int Registry_NewLicenseAvailable
        {
            get
            {
                using (RegistryKey rkKey = Registry_Wo5Key(RegistryPermissionAccess.Read))
                {
                    if (rkKey != null)
                    {
                        return (int)rkKey.GetValue(Registry_NewLicenseAvailableName, 0);
                    }
                    else
                    {
                        return 0; // unknown...
                    }
                }
            }

            set
            {
                using (RegistryKey rkKey = Registry_Wo5Key(RegistryPermissionAccess.Write))
                {
                    if (rkKey != null)
                    {
                        rkKey.SetValue(Registry_NewLicenseAvailableName, value, RegistryValueKind.DWord);
                    }
                    else
                    {
                        MessageBox.Show(string.Format("{1}-Registry Key konnte nicht gefunden werden!{0}{0}Bitte reparieren Sie die Installation oder installieren Sie erneut!{0}{0}Sollte dieses Problem weiterhin auftreten, melden Sie das Registry Problem dem Support.", Environment.NewLine, "WinOffice pro 5.3"), "Installations-Fehler", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    }
                }
            }
        }

        /// <summary>
        /// Opens the fixed subkey under HKEY_LOCAL_MACHINE\SOFTWARE and returns null when it does
        /// not exist. The caller owns the returned key and must dispose it, as both registry
        /// properties do with using. Any exception, including a failed permission demand, is traced
        /// when error tracing is on and then rethrown.
        /// </summary>
        internal RegistryKey Registry_Wo5Key(RegistryPermissionAccess Access)
        {
            try
            {
                string registryPath = string.Format(@"SOFTWARE\{0}\{1}", "IxvoTia", "Wo53");

                // Identify the permission that we want.
                // Without access-control actions: Mono accepts only a single defined
                // AccessControlActions value, not View | Change.
                RegistryPermission r = new RegistryPermission(Access, @"HKEY_LOCAL_MACHINE\" + registryPath);

                // Check that we have permission.
                r.Demand();

                RegistryKey result = null;

                // The bitwise test opens the key writable for Write and for combined flags that
                // contain it, such as AllAccess; Read alone opens it read-only.
                result = Registry.LocalMachine.OpenSubKey(registryPath, (Access & RegistryPermissionAccess.Write) == RegistryPermissionAccess.Write);

                // A missing key is not an error here; it is only traced, and the properties turn
                // null into 0 or a dialog.
                if (result == null)
                {
                    if (Loader.PublicTrace.TraceInfo)
                    {
                        System.Diagnostics.Trace.WriteLine("Registry Key nicht gefunden!", "RequiredComponentsManager");
                    }
                }

                return result;
            }
            catch (Exception e)
            {
                if (Loader.PublicTrace.TraceError)
                {
                    System.Diagnostics.Trace.WriteLine("Registry Key Zugriff fehlgeschlagen: " + e.Message, "RequiredComponentsManager");
                }
                throw;
            }
        }
        #endregion
        #endregion
        #region internal static methods
        /// <summary>
        /// Creates the instance on the first call and stores it in Managers.RequiredComponents, so
        /// later calls and any code reading that field share it.
        /// </summary>
        internal static RequiredComponentsManager GetInstance()
        {
            if (Managers.RequiredComponents == null)
            {
                Managers.RequiredComponents = new RequiredComponentsManager();
            }
            return Managers.RequiredComponents;
        }
        #endregion


        /// <summary>
        /// Adapter that lets the recalculation report progress as IOperationFeedback. Each message
        /// or progress change raises InitializationMessage with the last text, prefixed by a
        /// percentage when main-process feedback is enabled. The plugin, equality and lifetime
        /// interfaces have empty or reference-based members.
        /// </summary>
        private class InitMessageFeedback : Helpers.OperationThread.IOperationFeedback, Plugin.PluginInterfaces.IPlugin, Plugin.HandlingInterfaces.IPluginEqualityHandling, LifetimeServices.IKitLifetimeHandling
        {
            #region IOperationFeedback implementation
            public event Helpers.OperationThread.AbortRequestHandler AbortRequest;

            public bool IsAbortable
            {
                get
                {
                    // Both accessors throw, so callers must not query or set abortability on this
                    // feedback.
                    throw new NotSupportedException();
                }
                set
                {
                    throw new NotSupportedException();
                }
            }

            /// <summary>
            /// These flags are plain storage; of them only UseMainProcesseFeedback changes what
            /// OnInitialisationMessage produces.
            /// </summary>
            public bool UseMainProcesseFeedback { get; set; }

            public bool UseSubProcesseFeedback { get; set; }

            public bool UseDoingMessageFeedback { get; set; }

            public bool UseDoneMessageFeedback { get; set; }

            public bool UseUserMessageFeedback { get; set; }

            public bool UseErrorMessageFeedback { get; set; }

            public bool UseMessageFeedback { get; set; }

            private int _PromilleMainProcess = 0;
            /// <summary>
            /// Progress in thousandths; a change re-sends the last message text so the shown
            /// percentage updates, while setting the same value does nothing.
            /// </summary>
            public int PromilleMainProcess
            {
                get
                {
                    return _PromilleMainProcess;
                }
                set
                {
                    if (value != _PromilleMainProcess)
                    {
                        _PromilleMainProcess = value;
                        Trigger();
                    }
                }
            }

            private int _PromilleSubProcess = 0;
            /// <summary>
            /// A change re-sends the last text, but the sub-process value itself never enters the
            /// message.
            /// </summary>
            public int PromilleSubProcess
            {
                get
                {
                    return _PromilleSubProcess;
                }
                set
                {
                    if (value != _PromilleSubProcess)
                    {
                        _PromilleSubProcess = value;
                        Trigger();
                    }
                }
            }

            public void Trigger()
            {
                OnInitialisationMessage(lasttext);
            }

            public void SendMessage(string Message, string Context, Helpers.KitMessageType MessageType)
            {
                // The format string uses only argument 3, so the text is just Message, without
                // type or context. It is kept in lasttext for later Trigger calls.
                lasttext = string.Format(
                                "{3}",
                                Environment.NewLine,
                                MessageType,
                                Context,
                                Message);

                OnInitialisationMessage(lasttext);
            }

            public void SendMessage(Helpers.KitMessage Message)
            {
                SendMessage(Message.Message, Message.Context, Message.Type);

                // Debug info goes to the trace listeners and not into the splash message.
                if (!string.IsNullOrEmpty(Message.DebugInfo))
                {
                    System.Diagnostics.Trace.TraceInformation(Message.DebugInfo);
                }
            }

            public void SendMessage(string Message, Helpers.KitMessageType MessageType)
            {
                // Context is passed as null, which the format call ignores anyway.
                SendMessage(Message, null, MessageType);
            }

            public void SendMessageHandler(int ID, Helpers.KitMessage Message)
            {
                SendMessage(Message);
            }
            #endregion

            public event SplashScreenBase.InitializationMessageHandler InitializationMessage;

            /// <summary>
            /// Does nothing without subscribers. With UseMainProcesseFeedback on and
            /// PromilleMainProcess at 455, integer division gives 45 and the text starts with "45%
            /// "; a value of 0 or less adds no prefix. The event is raised with a null sender.
            /// </summary>
            private void OnInitialisationMessage(string message)
            {
                if (InitializationMessage != null)
                {
                    var promillestring = string.Empty;

                    if (UseMainProcesseFeedback && (PromilleMainProcess > 0))
                    {
                        promillestring = ((PromilleMainProcess / 10).ToString()) + "% ";
                    }

                    InitializationMessage(null, new SplashScreenBase.InitializationMessageEventArgs(promillestring + message));
                }
            }

            #region IOperationFeedback Members


            public void Finished()
            {
            }

            public void Idle()
            {
            }

            #endregion

            #region IPlugin Members

            public Type PluginType
            {
                // Throws, so this object cannot report a plugin type.
                get { throw new NotSupportedException(); }
            }

            public void Initialize(RemoteLoader.PluginHostInfo.PluginInitInfo PluginInit, FrameworksGlobalObjects ObjectBag)
            {
            }

            #endregion

            #region IPluginEqualityHandling Members

            /// <summary>
            /// Both instance checks compare references only, while IsEqualType accepts any
            /// IOperationFeedback.
            /// </summary>
            public bool IsEqual(Plugin.HandlingInterfaces.IPluginEqualityHandling Testee)
            {
                return object.ReferenceEquals(this, Testee);
            }

            public bool IsEqualInstance(Plugin.HandlingInterfaces.IPluginEqualityHandling Testee)
            {
                return object.ReferenceEquals(this, Testee);
            }

            public bool IsEqualType(Plugin.HandlingInterfaces.IPluginEqualityHandling Testee)
            {
                return Testee is Helpers.OperationThread.IOperationFeedback;
            }

            #endregion

            #region IKitLifetimeHandling Members

            /// <summary>
            /// The lifetime hooks do nothing, so no lifetime guard affects this object.
            /// </summary>
            public void LiveWith(object LifetimeGuard)
            {
            }

            public void LiveWithout(object LifetimeGuard)
            {
            }

            #endregion

            /// <summary>
            /// Last text sent, which Trigger sends again on progress changes; it starts empty, so a
            /// progress change before any message shows only the prefix.
            /// </summary>
            string lasttext = string.Empty;
        }

        internal void ShutDown()
        {
        }
    }
}
