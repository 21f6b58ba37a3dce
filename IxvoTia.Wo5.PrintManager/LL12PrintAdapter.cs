/*
 * Adapts a print manager's print jobs to a List & Label 12 engine. It keeps one print setup per
 * job owner and output target, loaded by GetDefaultSettings from a memento file, then from a
 * default file, else built new, and can hand selected parts of it to callers as bytes or take them
 * back. Changing PrintJobInfos or saving defaults sets PrintJobOwnerChanged, which makes the next
 * serialization or setup dialog reload the setup first. The engine instance is created lazily in
 * LL with a custom designer function and a debug log, and GetPrintData binds the job's DataSet to
 * it before printing. Each adapter adds itself under a lock to the shared CurrentlyActiveAdapters
 * collection when constructed.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;
using System.Data;

using System.Runtime.InteropServices;
using System.Security;

using combit.ListLabel12;

using IxvoTia.OfficeKit;
using IxvoTia.OfficeKit.Plugin;
using IxvoTia.OfficeKit.Printing;
using HandlingInterfaces = IxvoTia.OfficeKit.Plugin.HandlingInterfaces;
using IxvoTia.OfficeKit.LifetimeServices;
using IxvoTia.Wo5.Constants;
using IxvoTia.OfficeKit.Helpers;
using IxvoTia.OfficeKit.Memento;
using IxvoTia.OfficeKit.Shared;

namespace IxvoTia.Wo5.PrintManager
{
    /// <summary>
    /// Der PrintManager besteht nur aus Dummysachen. Hier ist der eigentliche
    /// Druckmanager. Ist mal getrennt worden, da manche Sachen im Plugin Service stehen müssen.
    /// </summary>
    sealed partial class LL12PrintAdapter : KITDisposableMarshalByRefObject, IPrintAdapter, IWin32Window
    {
        /// <summary>
        /// ID für eigene Daten werden aktuell verwendet.
        /// </summary>
        private const string ActualEigenDatenCreationID = "KIT.PersonEigen.Bearbeiten+AktuelleEigeneDaten_EMail";

        /// <summary>
        /// Wraps the engine's debug log file; created only in the LL getter, so it stays null until
        /// the engine is first used, which is why ShowSetupDialog checks it before calling
        /// SetNeededRights.
        /// </summary>
        private OfficeKitHelpers.AllUsersFullFile EnsureLogFileRights;

        /// <summary>
        /// Objektverweis auf den aufrufenden PrintManager.
        /// </summary>
        private IxvoTia.OfficeKit.Plugin.PrintManager Owner;

        /// <summary>
        /// Flags of the setup parts set from outside through SetProviderSpecificPrintSetupParts;
        /// they are ORed together and never cleared here, so GetDefaultSettings can re-apply those
        /// parts after reloading the setup.
        /// </summary>
        private PrintSetupParts GotExternalSettings;

        /// <summary>
        /// True after the job's owner or target changed or after the defaults were saved;
        /// GetDefaultSettings clears it, and GetProviderSpecificPrintSetupParts and ShowSetupDialog
        /// reload the setup while it is set.
        /// </summary>
        private bool PrintJobOwnerChanged;

        /// <summary>
        /// Hinweis auf die aktuelle Konstante wenn der Drucker zuletzt ausgewählt wird.
        /// </summary>
        internal const string LASTPRINTER = "§LAST§";
        /// <summary>
        /// Hinweis auf die aktuelle Konstante wenn der Standarddrucker genommen werden soll.
        /// </summary>
        internal const string DEFAULTPRINTER = "§DEFAULT§";

        internal const string PageBorderDic = "PageBorderDic";
        internal const string PageLineDic = "PageLineDic";
        internal const string VarName_BorderTop = "Document_Padding_Top_Min";
        internal const string VarName_BorderBottom = "Document_Padding_Bottom_Min";
        internal const string VarName_BorderLeft = "Document_Padding_Left_Min";
        internal const string VarName_BorderRight = "Document_Padding_Right_Min";
        internal const string VarName_EmpOben = "Document_Emp_Oben";
        internal const string VarName_EmpLinks = "Document_Emp_Links";
        internal const string VarName_EmpBreite = "Document_Emp_Breite";
        internal const string VarName_EmpHoehe = "Document_Emp_Hoehe";
        internal const string VarName_AbsOben = "Document_Abs_Oben";
        internal const string VarName_AbsRechts = "Document_Abs_Rechts";
        internal const string VarName_AbsBreite = "Document_Abs_Breite";
        internal const string VarName_AbsHoehe = "Document_Abs_Hoehe";
        internal const string VarName_LogoOben = "Document_Logo_Oben";
        internal const string VarName_LogoRechts = "Document_Logo_Rechts";
        internal const string VarName_LogoBreite = "Document_Logo_Breite";
        internal const string VarName_LogoHoehe = "Document_Logo_Hoehe";
        internal const string VarName_LogoAutomaticSize = "Document_Logo_Automatic_Size";
        internal const string VarName_ObererRandAbSeite2 = "Document_ObererRandAbSeite2";
        internal const string VarName_LinieStaerkeDuenn = "Document_LinieStärke_Duenn";
        internal const string VarName_LinieStaerkeDick = "Document_LinieStärke_Dick";
        internal const string VarName_FaltUndLochermarkierungen = "Document_FaltUndLochermarkierungen";

        /// <summary>
        /// Einstellungen immer dort wo ich sie erwarte.
        /// </summary>
        /// <seealso cref="LL12PrintAdapter.Setup"/>
        private LL12PrintAdapter.PrintSetup _Setup;

        /// <summary>
        /// Cached job DataSet; PrintJobInfos resets it to null so EnsurePrintData binds the new
        /// job's data on its next call.
        /// </summary>
        private System.Data.DataSet PrintData;
        private IxvoTia.OfficeKit.Printing.PrintJob _PrintJobInfos;
        private List<string> ExpressionErrors;
        private OKListLabel _LL;
        private System.Net.Mail.MailMessage MMessage;

        private Dictionary<string, string[]> FieldTestCache = new Dictionary<string, string[]>();
        private Dictionary<string, DataColumnParser.DataColumnParseResult> ParserCache = new Dictionary<string, DataColumnParser.DataColumnParseResult>();

        private LabelOffsetHelper OffsetHelper;

        private byte[] Output;
        private ReportContainer Page;
        private bool Done_LL_DefineVariables;
        private int NumberOfActualCopy;
        private SettingsManager.SettingsDictionaryContainer _GlobalSettings;
        private string ActualTable;
        private int TableIndex;
        private int TableCount;
        private int RowIndex;
        private int RowCount;
        private float Percent;
        private bool Disposed;
        private bool Disposing;

        private object DisposeSync = new object();

        //Tatsächliche Handle auf den Druckdialog bzw. native Übergabeparameter falls es eine Funktion selber aufruft
        private IntPtr Handle = IntPtr.Zero;

        #region ListLabel Debug Schnittstelle
        /// <summary>
        /// Native entry points of the engine DLL; the caller supplies a char buffer with its size,
        /// and the size arguments are passed by reference.
        /// </summary>
        [DllImport("cull12.dll", EntryPoint = "LlPrintGetProjectParameterW", CharSet = CharSet.Unicode)]
        [SuppressUnmanagedCodeSecurity]
        private static extern int _LlPrintGetProjectParameter(
            int hLlJob,
            string sParameter,
            int bEvaluated,
            char[] pszBuffer,
            int nBufSize,
            ref uint pnFlags);

        // LlGetPrinterFromPrinterFile
        [DllImport("cull12.dll", EntryPoint = "LlGetPrinterFromPrinterFileW", CharSet = CharSet.Unicode)]
        [SuppressUnmanagedCodeSecurity]
        private static extern int _LlGetPrinterFromPrinterFile(
          int hLlJob, int nObjType, string pszObjName, int nPrinter,
          char[] pszPrinter, ref uint pnSizePrn, IntPtr DevMode, ref uint pnSizeDm);
        #endregion

        /// <summary>
        /// Registration comes before GetDefaultSettings; at this point _Setup and PrintJobInfos are
        /// both null, so only the default memento files are tried, no project type is set and no
        /// external parts are re-applied.
        /// </summary>
        public LL12PrintAdapter(IxvoTia.OfficeKit.Plugin.PrintManager Owner, IntPtr Handle)
        {
            this.Owner = Owner;
            this.Handle = Handle;

            lock (CurrentlyActiveAdapters)
                CurrentlyActiveAdapters.Add(this);

            GetDefaultSettings();
        }

        public byte[] ProviderSpecificPrintSetup
        {
            // Getting or setting this property transfers every setup part at once.
            get { return GetProviderSpecificPrintSetupParts(PrintSetupParts.All); }
            set { SetProviderSpecificPrintSetupParts(PrintSetupParts.All, value); }
        }

        public byte[] GetProviderSpecificPrintSetupParts(PrintSetupParts PartsToGet)
        {
            // The null check sits inside the using block, so the writer is disposed on that path
            // too.
            using (var Writer = new SimmoTech.Utils.Serialization.SerializationWriter())
            {
                if (_Setup == null)
                    return null;
                // A new job's owner takes its default settings first (as the setup dialog does), so the parts
                // handed on are those the job prints with.
                if (PrintJobOwnerChanged)
                    GetDefaultSettings();

                _Setup.SerializeOwnedData(Writer, PartsToGet);
                return Writer.ToArray();
            }
        }

        public void SetProviderSpecificPrintSetupParts(PrintSetupParts PartsToSet, byte[] SetupData)
        {
            // Null data is ignored without marking any part as externally set; otherwise a loaded
            // _Setup is required.
            if (SetupData == null)
                return;

            using (var Reader = new SimmoTech.Utils.Serialization.SerializationReader(SetupData))
            {
                _Setup.DeserializeOwnedData(Reader, PartsToSet);
                // The flags accumulate: parts A and then B give A|B, and a later reload re-applies
                // both.
                GotExternalSettings |= PartsToSet;
            }

        }

        /// <summary>
        /// Tatsächliche Daten des Druckes.
        /// </summary>
        internal PrintSetup Setup
        {
            get { return _Setup; }
            set { _Setup = value; }
        }

        /// <summary>Ermitteln welcher Zweig gelten soll.</summary>
        private void GetDefaultSettings()
        {
            // Cleared first so the call on the next line does not trigger another reload through
            // GetProviderSpecificPrintSetupParts.
            PrintJobOwnerChanged = false;

            // Captures the current values of the externally set parts before _Setup is replaced;
            // the result is null while no setup exists yet, for example during construction.
            byte[] LastGotExternalSettings = GetProviderSpecificPrintSetupParts(GotExternalSettings);

            // With a job owner, the owner-and-target file replaces the current setup, or yields
            // null when it is missing so the fallback below runs; without an owner the current
            // setup is kept and the fallback is skipped.
            if (PrintJobInfos != null && !string.IsNullOrEmpty(PrintJobInfos.PrintJobOwner))
            {
                string TestFile = GetOwnerSetupMementoPath();
                _Setup = File.Exists(TestFile) ? Memento.Deserializer.FromDisk(TestFile, false) as PrintSetup : null;
            }

            if (_Setup == null)
            {
                // The same relative file name is looked up first under the application data path
                // and then under the installation base path.
                string ThenFile = Path.Combine(OfficeKitHelpers.GetAssemblyStorageFolder(GetType().Assembly), "LL12Print.PrintSetup.Default.mem");
                string ThenPart = Path.Combine(OfficeKitHelpers.GetApplicationDataPath(Wo5Consts.PrgSectionBase), ThenFile);
                if (File.Exists(ThenPart))
                    _Setup = Memento.Deserializer.FromDisk(ThenPart, false) as PrintSetup;
                else
                {
                    ThenPart = Path.Combine(OfficeKitHelpers.GetInstallationBasePath(), ThenFile);
                    if (File.Exists(ThenPart))
                        _Setup = Memento.Deserializer.FromDisk(ThenPart, false) as PrintSetup;
                }

                // Reached when neither file exists or deserialization gives no PrintSetup.
                if (_Setup == null)
                {
                    _Setup = new PrintSetup();
                    // Without a stored setup the output is the one the job names and the report the one
                    // named like the job (the name a new report is offered, GetNewReportName).
                    if (PrintJobInfos != null)
                    {
                        PrintSetupDialog.TakeTarget(_Setup, PrintJobInfos.OutputTarget);
                        _Setup.ReportName = PrintJobInfos.PrintJobOwnerDisplay;
                    }
                }
            }

            // The project type is the job's (as PrintJobInfos sets it), whichever setup was loaded above.
            if (PrintJobInfos != null)
                _Setup.ProjectType = GetProjectType(PrintJobInfos);

            // Writes the captured parts back over the reloaded setup, so values set from outside,
            // and any later edits to those same parts, win over the stored defaults.
            if (GotExternalSettings != PrintSetupParts.None && LastGotExternalSettings != null)
                SetProviderSpecificPrintSetupParts(GotExternalSettings, LastGotExternalSettings);
        }

        /// <summary>
        /// Builds application data, then the assembly storage folder, then
        /// "&lt;owner&gt;/LL12Print.PrintSetup.&lt;target&gt;.mem"; an owner "A" and a target
        /// formatted as "B" give ".../A/LL12Print.PrintSetup.B.mem". It needs a non-null
        /// PrintJobInfos, which both callers check first.
        /// </summary>
        private string GetOwnerSetupMementoPath()
        {
            return Path.Combine(
                Path.Combine(OfficeKitHelpers.GetApplicationDataPath(Wo5Consts.PrgSectionBase), OfficeKitHelpers.GetAssemblyStorageFolder(GetType().Assembly)),
                string.Format("{0}/LL12Print.PrintSetup.{1}.mem", PrintJobInfos.PrintJobOwner, PrintJobInfos.OutputTarget)
                );
        }

        // Hält die Einstellung aktuell
        internal void SaveSettingsAsDefault()
        {
            // Saving is only possible with a job owner; without one the user gets a message and
            // nothing is written.
            if (PrintJobInfos != null && !string.IsNullOrEmpty(PrintJobInfos.PrintJobOwner))
            {
                try
                {
                    var FullName = GetOwnerSetupMementoPath();

                    // The whole setup is written inside an AllUsersFullFile scope for that path; a
                    // failure is shown to the user and not rethrown.
                    using (new OfficeKitHelpers.AllUsersFullFile(FullName, true))
                        Setup.SerializeToDisk(FullName);
                }
                catch (Exception Ex)
                {
                    MessageBox.Show(DialogOwner, string.Format("Speichern der Druckeinstellungen als Standard ist fehlgeschlagen:{0}{1}",
                        Environment.NewLine, Ex.Message), "Standard Druckeinstellungen speichern");
                }

                // Set whether the save worked or not, so the next setup dialog or serialization
                // reloads the setup from disk.
                PrintJobOwnerChanged = true;
            }
            else
            {
                MessageBox.Show(DialogOwner, "Speichern der Druckeinstellungen als Standard ist nicht möglich. Es fehlen Informationen.",
                    "Standard Druckeinstellungen speichern");
            }
        }

        public PrintJob PrintJobInfos
        {
            get { return _PrintJobInfos; }
            set
            {
                // object.Equals decides whether anything changes; an equal job leaves the cached
                // data, the setup and the flag untouched.
                if (!object.Equals(value, _PrintJobInfos))
                {
                    // A switch to or from null always counts as an owner change, even when only
                    // one side has an owner. The setup is kept per owner and target (GetOwnerSetupMementoPath),
                    // so a new target takes its setup anew as well.
                    bool OwnerChanged = _PrintJobInfos == null || value == null || !string.Equals(_PrintJobInfos.PrintJobOwner, value.PrintJobOwner) || _PrintJobInfos.OutputTarget != value.OutputTarget;
                    // Ein Mal ein true, ist Neuer Owner immer Neuer Owner
                    PrintJobOwnerChanged |= OwnerChanged;

                    // Dropping PrintData makes EnsurePrintData fetch and bind the new job's data.
                    _PrintJobInfos = value;
                    PrintData = null;

                    // The project type follows the new job at once, before any reload of the
                    // setup.
                    Setup.ProjectType = GetProjectType(_PrintJobInfos);
                }
            }
        }

        #region Standarddialoge
        public HandlingInterfaces.KitDialogResult ShowSetupDialog()
        {
            try
            {
                // The settings are reloaded only when the owner or target changed, so edits made in an
                // earlier dialog for the same job are kept.
                if (PrintJobOwnerChanged)
                    GetDefaultSettings();

                using (PrintSetupDialog PSD = new PrintSetupDialog(this))
                {
                    DialogResult Ret = PSD.ShowDialogWithShortCut(DialogOwner);
                    // Each WinForms result maps to the KitDialogResult of the same meaning; any
                    // value outside these cases counts as Cancel.
                    switch (Ret)
                    {
                        case DialogResult.Abort:
                            return HandlingInterfaces.KitDialogResult.Abort;
                        case DialogResult.Cancel:
                            return HandlingInterfaces.KitDialogResult.Cancel;
                        case DialogResult.Ignore:
                            return HandlingInterfaces.KitDialogResult.Ignore;
                        case DialogResult.No:
                            return HandlingInterfaces.KitDialogResult.No;
                        case DialogResult.None:
                            return HandlingInterfaces.KitDialogResult.None;
                        case DialogResult.OK:
                            return HandlingInterfaces.KitDialogResult.Ok;
                        case DialogResult.Retry:
                            return HandlingInterfaces.KitDialogResult.Retry;
                        case DialogResult.Yes:
                            return HandlingInterfaces.KitDialogResult.Yes;
                        default:
                            return HandlingInterfaces.KitDialogResult.Cancel;
                    }
                }
            }
            finally
            {
                // Runs even when the dialog throws; the wrapper is null if the engine has not been
                // created yet.
                if (EnsureLogFileRights != null)
                    EnsureLogFileRights.SetNeededRights();
            }
        }
        #endregion

        private KitPrintJobResult EnsurePrintData()
        {
            // The data is fetched and bound at most once per job; a null result from GetPrintData
            // is reported as a user cancel.
            if (PrintData == null)
            {
                // Das PrintData einmal holen für eventuelle Auswahlen
                PrintData = GetPrintData(_PrintJobInfos);

                if (PrintData == null)
                    return KitPrintJobResult.FailUserCancel;
            }

            return KitPrintJobResult.Success;
        }

        private DataSet GetPrintData(PrintJob printJob)
        {
            DataSet MyData = printJob.Data;

            // Relations are cleaned on the job's own DataSet, which is also the object bound and
            // returned below.
            DataSetPrePostFixCleaner.CleanRelations(MyData);

            UnregisterEvents();
            // A list print binds the master data as variables, otherwise as fields.
            LL.AutoMasterMode = printJob.PrintAsList ? LlAutoMasterMode.AsVariables : LlAutoMasterMode.AsFields;
            LL.AutoProjectType = GetProjectType(printJob);

            //Anzeige des LL-Dialogs deaktivieren, da dieser bereits eigens vorher abgefragt wurde
            LL.AutoShowPrintOptions = false;
            LL.AutoShowSelectFile = false;
            LL.AutoMultipage = true;
            LL.AutoDialogTitle = GetDialogTitle(printJob);
            LL.AutoDestination = GetDestination(printJob);
            LL.AutoBoxType = LlBoxType.NormalWait;

            // Advanced data binding stays on only when ExtraSettings has no MultiTables key; any
            // value under that key turns it off.
            bool IsNoMultiTable = !PrintJobInfos.ExtraSettings.ContainsKey(PrintJob.XtraS_PrintControl.MultiTables);
            LL.AdvancedDataBinding = true;
            if (!IsNoMultiTable)
                LL.AdvancedDataBinding = false;

            RegisterEvents();

            // Das führt dazu, dass die Variablen als List Felder in den erststen Table kopiert werden. Wird aber benötigt.
            LL.AddVarsToFields = true;
            // The first table becomes the data member, so the DataSet needs at least one table or
            // indexing Tables[0] throws.
            LL.DataMember = MyData.Tables[0].TableName;
            LL.DataSource = MyData;

            return MyData;
        }

        #region Error und Debug der Druckengine
        /// <summary>
        /// Collects every expression error text in the order reported, duplicates included; the
        /// list is created on the first error.
        /// </summary>
        void LL_ExpressionError(object sender, ExpressionErrorEventArgs e)
        {
            if (ExpressionErrors == null)
                ExpressionErrors = new List<string>();

            ExpressionErrors.Add(e.ErrorText);
        }

        #endregion


        public OKListLabel LL
        {
            get
            {
                // Everything below runs once, when the engine is first requested; later changes to
                // Owner.DebugPrinting do not change the debug flags of an engine that already
                // exists.
                if (_LL == null)
                {
                    _LL = new OKListLabel();

                    _LL.LicensingInfo = "<LL_LICENSING_INFO>";
                    _LL.ConvertCRLF = true;
                    _LL.IncludeFontDescent = true;

                    //Funktion zum Testen ob der Wert leer oder null ist
                    var DesignerFunction = new DesignerFunction();
                    DesignerFunction.FunctionName = "IsNullOrEmpty";
                    DesignerFunction.EvaluateFunction += new EvaluateFunctionHandler(ISNULLOREMPTY_EvaluateFunction);
                    DesignerFunction.Description = "Testen ob null oder leer";
                    DesignerFunction.GroupName = "String";
                    DesignerFunction.MaximumParameters = 1;
                    DesignerFunction.MinimalParameters = 1;
                    DesignerFunction.ResultType = LlParamType.BOOL;
                    DesignerFunction.Parameter1 = new DesignerFunctionParameter("Expression to be evaluated");
                    DesignerFunction.Parameter1.Type = LlParamType.STRING;
                    // _LL is already assigned here, so the LL getter returns this same instance
                    // instead of creating another.
                    LL.DesignerFunctions.Add(DesignerFunction);

                    // Der Pfad ist fix wegen der Versioning der Installation
                    EnsureLogFileRights = new OfficeKitHelpers.AllUsersFullFile(Path.Combine(OfficeKitHelpers.GetApplicationDataPath(Wo5Consts.PrgSectionLogging), "LL_Debug.log"), true);

                    // An old log is deleted so the file holds only output from this engine
                    // instance.
                    if (File.Exists(EnsureLogFileRights.File))
                        File.Delete(EnsureLogFileRights.File);

                    _LL.DebugLogFilePath = EnsureLogFileRights.File;
                    // Logging to file is on only when an owner exists and asks for debug printing.
                    _LL.Debug = Owner != null && Owner.DebugPrinting ? LlDebug.Debug | LlDebug.DebugToFile : LlDebug.None;

                    EnsureLogFileRights.SetNeededRights();

                    //Allgemeine Optionen festlegen
                    SetGeneralOptions(_LL);
                }

                return _LL;
            }
        }

        /// <summary>
        /// Handler for the designer's IsNullOrEmpty function: with no parameter it returns true;
        /// otherwise it evaluates the first parameter's text as an expression and returns true when
        /// the result is null or converts to an empty string, so "" gives true and a single space
        /// gives false.
        /// </summary>
        void ISNULLOREMPTY_EvaluateFunction(object sender, EvaluateFunctionEventArgs e)
        {
            // Hier nur den Wert des Ersten Parameters liefern
            if (e.Parameters == 0)
            {
                e.ResultValue = true;
                return;
            }

            var Ret = LL.EvaluateExpression(e.Parameter1.ToString(), true);
            e.ResultValue = Ret == null || string.IsNullOrEmpty(Ret.ToString());
        }

        private void SetGeneralOptions(OKListLabel listLabel)
        {

            listLabel.NoNoTableCheck = true; //Beachtet beim Zuweisen der Datenquellen auf den Table1/Row1 auch die Spaltengruppen (GROUPS)
            listLabel.SortVariables = false; //Unterbindet die Sortierung der Variablen im Fieldsmenü

            ////Alle nicht angehakten Variablen im Datenquellendialog kommentarlos ausblenden
            listLabel.Core.LlSetOption(118, 0);

            //Desktop Symbol um die Platform darzustellen ausblenden
            listLabel.Core.LlSetOption(117, 0);

        }

        /// <summary>
        /// Blocks the designer's New, Open, Save As and recent-file menu items, and locks the
        /// objects named below from editing.
        /// </summary>
        void DesignerProhibits()
        {
            Ll12DesignerMenuIDs[] WoeMenuPoints = {
                                                  Ll12DesignerMenuIDs.File_New, 
                                                  Ll12DesignerMenuIDs.File_Open, 
                                                  Ll12DesignerMenuIDs.File_SaveAs, 
                                                  Ll12DesignerMenuIDs.File_LRUList
                                              };

            foreach (Ll12DesignerMenuIDs MenuPoint in WoeMenuPoints)
                LL.Core.LlDesignerProhibitAction((int)MenuPoint);

            var Objects = new List<string>();
            Objects.Add("__OfficeKit_Copyright__");
            Objects.Add("__OfficeKit_Locked__");

            // Only users without the admin right are kept from editing objects named
            // __Administrator_Locked__.
            if (!UserAccessRights.HasUserRight(UserAccessRights.StandardScopes.KIT, UserAccessRights.Right.AdminMode))
                Objects.Add("__Administrator_Locked__");

            foreach (var Object in Objects)
                LL.Core.LlDesignerProhibitEditingObject(Object);

            var Functions = new string[0];

            foreach (var Function in Functions)
                LL.Core.LlDesignerProhibitFunction(Function);
        }

        #region Druck

        /// <summary>
        /// Macht den Druckjob ohne Progress
        /// </summary>
        /// <returns></returns>
        public KitPrintJobResult PerformPrintJob()
        {
            // Runs the job without progress feedback, through the overload below.
            return PerformPrintJobImp((OperationThread.IOperationFeedback)null);
        }

        private KitPrintJobResult PerformPrintJobImp(OperationThread.IOperationFeedback Feedback)
        {
            // Passes the feedback on with both flags false.
            return PerformPrintJobImp(Feedback, false, false);
        }

        #endregion
    }
}
