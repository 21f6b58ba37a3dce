/*
 * Runs a two-stage database structure check as a modal service plugin. InvokeService checks the
 * main data database first and checks the logon database only if that stage returns Ok. Each stage
 * opens a helper from DbManager and subscribes dbAH_ErrorMessage, so any reported error lands in
 * the shared error field; a finally block closes the connection and unsubscribes. The error field
 * is cleared before each stage's structure work, and its state afterwards decides Ok or Error.
 * Repairs in the data database and errors in the user database are shown in message boxes.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO.IsolatedStorage;
using System.Security;
using System.Security.Permissions;
using System.Security.Policy;
using System.Security.Principal;
using System.Threading;
using System.Windows.Forms;
using IxvoTia.OfficeKit.RemoteLoader;
using static IxvoTia.OfficeKit.RemoteLoader.PluginHostInfo;
using IxvoTia.OfficeKit.Data;
using static IxvoTia.OfficeKit.Data.DbAccessHelpers;

using IxvoTia.OfficeKit.Helpers;
using static IxvoTia.OfficeKit.Helpers.OfficeKitHelpers;
using static IxvoTia.OfficeKit.Helpers.OperationThread;

using IxvoTia.OfficeKit.LifetimeServices;

using IxvoTia.OfficeKit.Plugin;
using IxvoTia.OfficeKit.Plugin.PluginInterfaces;
using IxvoTia.OfficeKit.Plugin.HandlingInterfaces;
using IxvoTia.OfficeKit.Plugin.HandlingImplementations;
using IxvoTia.WinOfficePro5.DataBase;

namespace IxvoTia.OfficeKit.DataBase.Maintenance
    {
    /// <summary>
    /// Registers the class with the plugin host under these three keys.
    /// </summary>
    [ServicePlugin("KIT", "DbAdminTools", "CheckStructure")]
    public class DataBaseStructureCheckService : KITDisposableMarshalByRefObject, IDisposableModalServicePlugin
        {
        State _PluginState;
        public DataBaseStructureCheckService()
            {
            }

        #region ################# IPlugin #################
        /// <summary>
        /// Reports the modal service interface as the plugin type rather than the concrete class.
        /// </summary>
        public Type PluginType
            {
            get { return typeof(IModalServicePlugin); }
            }

        /// <summary>
        /// Does nothing, because every object the checks use is created anew inside each
        /// InvokeService call.
        /// </summary>
        public void Initialize(RemoteLoader.PluginHostInfo.PluginInitInfo PluginInit, FrameworksGlobalObjects ObjectBag)
            {
            }
        /// <summary>
        /// The three equality checks all pass this instance to PluginEqualityHandling.
        /// </summary>
        public bool IsEqual(Plugin.HandlingInterfaces.IPluginEqualityHandling Testee)
            {
            return PluginEqualityHandling.IsEqual(this, Testee);
            }
        public bool IsEqualInstance(Plugin.HandlingInterfaces.IPluginEqualityHandling Testee)
            {
            return PluginEqualityHandling.IsEqualInstance(this, Testee);
            }
        public bool IsEqualType(Plugin.HandlingInterfaces.IPluginEqualityHandling Testee)
            {
            return PluginEqualityHandling.IsEqualType(this, Testee);
            }
        #endregion
        #region ################# IPluginStateHandling #################
        public Plugin.HandlingInterfaces.State PluginState
            {
            get
                {
                return _PluginState;
                }
            }

        /// <summary>
        /// Handler management is left to PluginStateHandling, which is given this instance.
        /// </summary>
        public RemoteEventHandler AddStateChangedEventHandler()
            {
            return PluginStateHandling.AddStateChangedEventHandler(this);
            }

        public bool RemoveStateChangedEventHandler(RemoteEventHandler Handler)
            {
            return PluginStateHandling.RemoveStateChangedEventHandler(this, Handler);
            }

        PluginStateChangedHandler _PluginStateChanged;
        public event PluginStateChangedHandler PluginStateChanged
            {
            add
                {
                // Lock-free add: combine with the field value read earlier, then publish only if
                // the field still holds that value.
                PluginStateChangedHandler originalValue;
                PluginStateChangedHandler currentHandler = _PluginStateChanged;
                do
                    {
                    originalValue = currentHandler;
                    PluginStateChangedHandler newHandler = (PluginStateChangedHandler)System.Delegate.Combine(originalValue, value);
                    // CompareExchange returns the value it found; if another thread changed the
                    // field in between, the loop retries with that newer list.
                    currentHandler = System.Threading.Interlocked.CompareExchange(ref _PluginStateChanged, newHandler, originalValue);
                    }
                while (currentHandler != originalValue);
                }
            remove
                {
                // Same retry loop as add; removing a handler that is not in the list leaves the
                // list as it was.
                PluginStateChangedHandler originalValue;
                PluginStateChangedHandler currentHandler = _PluginStateChanged;
                do
                    {
                    originalValue = currentHandler;
                    PluginStateChangedHandler newHandler = (PluginStateChangedHandler)System.Delegate.Remove(originalValue, value);
                    currentHandler = System.Threading.Interlocked.CompareExchange(ref _PluginStateChanged, newHandler, originalValue);
                    }
                while (currentHandler != originalValue);
                }
            }
        #endregion

        /// <summary>
        /// Params[0] must be an IOperationFeedback, or ArgumentException is thrown. The version
        /// check defaults to on and takes Params[1] only when exactly two arguments are passed:
        /// (fb) runs with it on, (fb, false) forces the full check, and (fb, false, x) leaves it
        /// on.
        /// </summary>
        public KitServiceResult InvokeService(params object[] Params)
            {
            if (Params.Length == 0 || !(Params[0] is IOperationFeedback))
                {
                throw new ArgumentException("Erster Parameter muss Feedback Object enthalten");
                }

            IOperationFeedback feedback = (IOperationFeedback)Params[0];
            bool withVC = true;
            KitServiceResult res = KitServiceResult.Error;

            if (Params.Length == 2 && Params[1] is bool)
                {
                withVC = (bool)Params[1];
                }

            res = CheckStructure_DBDaten(feedback, withVC);
            // The user database is checked only when the data database stage returned Ok.
            if (res == KitServiceResult.Ok)
                {
                res = CheckStructure_DBUser(feedback, withVC);
                }

            return res;
            }
        private KitServiceResult CheckStructure_DBDaten(IOperationFeedback Feedback, bool WithVersionCheck)
            {

            // Disposed by the using block. If no helper is created, the stage returns Error
            // without sending any feedback.
            using (IDbAccessHelpers DbAh = DbManager.CreateMainDbAccess("DbStrckChk_Daten"))
                {

                if (DbAh == null)
                    {
                    return KitServiceResult.Error;
                    }

                // Error reports go into the error field, while ordinary messages are forwarded to
                // the caller's feedback object.
                DbAh.ErrorMessage += new DbAccessMessageHandler(dbAH_ErrorMessage);
                DbAh.Message += new DbAccessMessageHandler(Feedback.SendMessageHandler);

                // Trace output is added only when info tracing is enabled.
                if (Loader.PublicTrace.TraceInfo)
                    {
                    DbAh.Message += new DbAccessMessageHandler(dbAH_Message);
                    }

                // The value Open returns is passed back to Close in the finally block.
                bool Connectionbufferd = DbAh.Open();
                try
                    {
                    // Each of the three incompatible outcomes throws, ending the whole service
                    // call after finally has closed the connection. Every other value goes to the
                    // default branch.
                    VersionDerivatCompatibility compatibility = DbAh.WorksWithCurrentSoftware("WinOffice");

                    switch (compatibility)
                        {
                        case VersionDerivatCompatibility.SaveDbIsTooNew:
                            throw new VersionDerivatCompatibilityException("Die angebundene Datenbank ist nicht mit der Software kompatibel!");
                        case VersionDerivatCompatibility.SaveDbIsTooOld:
                            throw new VersionDerivatCompatibilityException("Die angebundene Datenbank ist nicht mit der Software kompatibel!");
                        case VersionDerivatCompatibility.DbVersionOrDerivatDifference:
                            throw new VersionDerivatCompatibilityException("Die angebundene Datenbank ist nicht mit der Software kompatibel!");
                        default:
                            // Clears errors reported during Open or the compatibility check, so
                            // only later reports decide the result.
                            error = string.Empty;

                            IDataBaseUtil util = new DbStructureUpdateUtil();

                            // With the version check off, the structure work always runs.
                            // Otherwise it runs only when MustCheckStructure asks for it, and if
                            // skipped the result depends only on errors reported by that call.
                            if (!WithVersionCheck || DataBaseWinOffice5.MustCheckStructure(DbAh))
                                {
                                StringBuilder sb = new StringBuilder();

                                // The returned flag and any text added to sb describe what was
                                // reorganized. CheckStructure runs whatever the outcome.
                                bool results = DataBaseWinOffice5.ReorganizeStructureIndifferences(DbAh, util, sb);

                                DataBaseWinOffice5.CheckStructure(DbAh, util);

                                // Repair inserts run only after a reorganization reported true,
                                // and after CheckStructure.
                                if (results)
                                    {
                                    DataBaseWinOffice5.Inserts(DbAh, util, DataBaseWinOffice5.Insertpoint.Repair, sb);
                                    }

                                // Shown whenever repair text was collected, even if the stage then
                                // returns Error.
                                if (sb.Length > 0)
                                    {
                                    MessageBox.Show(
                                        "An den folgenden Stellen wurden Fehler behoben. " + Environment.NewLine + Environment.NewLine + sb.ToString(),
                                        "WinOffice pro 5.3",
                                        MessageBoxButtons.OK,
                                        MessageBoxIcon.Exclamation
                                    );
                                    }
                                }
                            if (string.IsNullOrEmpty(error))
                                {
                                return KitServiceResult.Ok;
                                }
                            else
                                {
                                return KitServiceResult.Error;
                                }
                        }
                    }
                finally
                    {
                    // A new delegate with the same target and method compares equal, so -= removes
                    // the handler added earlier.
                    DbAh.Close(Connectionbufferd);

                    DbAh.ErrorMessage -= new DbAccessMessageHandler(dbAH_ErrorMessage);
                    DbAh.Message -= new DbAccessMessageHandler(Feedback.SendMessageHandler);
                    }
                }
            }
        /// <summary>
        /// Writes the message and its debug info on two lines, using the message type and context
        /// as the trace category.
        /// </summary>
        private void dbAH_Message(int ID, DbMessage Message)
            {
            System.Diagnostics.Trace.WriteLine(string.Format("{1}{0}{2}", Environment.NewLine, Message.Message, Message.DebugInfo), string.Format("DbStructureCheck({2}) - {1}", Environment.NewLine, Message.Context, Message.Type.ToString()));
            }

        /// <summary>
        /// Unlike the data stage, this stage has no null check and no feedback forwarding. It
        /// passes the version flag to CheckStructure itself and shows any error in a message box
        /// before returning Error.
        /// </summary>
        private KitServiceResult CheckStructure_DBUser(IOperationFeedback Feedback, bool WithVersionCheck)
            {

            using (IDbAccessHelpers DbAh = DbManager.CreateLogonDbAccess("DbStrckChk_User"))
                {

                DbAh.ErrorMessage += new DbAccessMessageHandler(dbAH_ErrorMessage);

                bool Connectionbufferd = DbAh.Open();
                try
                    {
                    error = string.Empty;

                    IDataBaseUtil util = new DbStructureUpdateUtil();

                    DataBaseWinOffice5Benutzer.CheckStructure(DbAh, util, WithVersionCheck);

                    if (string.IsNullOrEmpty(error))
                        {
                        return KitServiceResult.Ok;
                        }
                    else
                        {
                        MessageBox.Show(
                            error,
                            "Datenbank Strukturtest",
                            MessageBoxButtons.OK,
                            MessageBoxIcon.Error
                        );
                        return KitServiceResult.Error;
                        }
                    }
                finally
                    {
                    DbAh.Close(Connectionbufferd);

                    DbAh.ErrorMessage -= new DbAccessMessageHandler(dbAH_ErrorMessage);
                    }
                }
            }

        /// <summary>
        /// Shared by both stages and written only by dbAH_ErrorMessage.
        /// </summary>
        string error;

        /// <summary>
        /// Each report overwrites the previous one, so only the last error message survives.
        /// </summary>
        private void dbAH_ErrorMessage(int ID, DbMessage Message)
            {
            error = Message.Message;
            }

        }
    }
