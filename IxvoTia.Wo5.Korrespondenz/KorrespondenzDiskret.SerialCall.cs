using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;

using IxvoTia.OfficeKit.Business.BusinessObjects;
using IxvoTia.OfficeKit.DataBase;
using IxvoTia.OfficeKit.DataBase.DataTableTyping;
using IxvoTia.OfficeKit.GUIBase.BaseForms;
using IxvoTia.OfficeKit.Helpers;
using IxvoTia.OfficeKit.Plugin;
using static IxvoTia.OfficeKit.Plugin.SettingsManager;
using IxvoTia.OfficeKit.Printing;
using IxvoTia.OfficeKit.Shared;
using IxvoTia.Wo5.GUITools;

namespace IxvoTia.Wo5.Korrespondenz
{
    public sealed partial class KorrespondenzDiskret : Wo5MaskOnlyInputWindow
    {
        #region e-mail from other windows

        /// <summary>
        /// The e-mail another window sends (Wo5MainWindow.SendAsEmail through the plugin id
        /// "KIT.KorrespondenzDiskret.NeuVonTemplate+EMail"): receiver, subject, attachments and
        /// settings may each be null.
        /// </summary>
        public KorrespondenzDiskret(TypedTableTypedKey<TPerson, int> ReceiverPersonID, string Subject, Dictionary<string, byte[]> Attachments, SettingsDictionaryContainer ActualSettings)
            : this(null, null, (TableKey)ReceiverPersonID, null)
        {
            if (Subject != null)
            {
                CtorPresets = new Dictionary<string, string>();
                CtorPresets["Betreff"] = Subject;
            }
            CtorAttachments = Attachments;
            if (ActualSettings != null)
            {
                PersistedGlobalSettings.Settings = ActualSettings;
            }
        }

        #endregion

        #region print services

        /// <summary>
        /// The print and send services (Print+, PrintAsPDF+, PrintAsEXCEL+, SendAsEMail+ and, for
        /// serial faxes, SendAsFax+) print without showing the window, so the window is loaded
        /// here first; the action picks the output target as the print button does.
        /// </summary>
        protected override KitPrintJobResult InvokeRemotePrinting(bool performPrinting = true)
        {
            if (!IsBLInitialized)
            {
                OnLoad(EventArgs.Empty);
            }

            switch (ConfigIdP)
            {
                case "PrintAsPDF":
                    return Print(PrintOwner, ConfigIdF, PrintJob.Targets.PDF, PrintJob.Types.LaserSlot13, performPrinting);
                case "PrintAsEXCEL":
                    return Print(PrintOwner, ConfigIdF, PrintJob.Targets.Excel, PrintJob.Types.LaserSlot13, performPrinting);
                case "SendAsEMail":
                    return Print(PrintOwner, ConfigIdF, PrintJob.Targets.Mail, PrintJob.Types.LaserSlot13, performPrinting);
                case "SendAsFax":
                    return Print(PrintOwner, ConfigIdF, PrintJob.Targets.Fax, PrintJob.Types.LaserSlot13, performPrinting);
                default:
                    return Print(PrintOwner, ConfigIdF, PrintJob.Targets.Printing, PrintJob.Types.LaserSlot13, performPrinting);
            }
        }

        #endregion

        #region SerialCall

        /// <summary>
        /// Prepares the window for a serial letter without showing it: the global settings, the
        /// template key, the presets (text, subject, date) and the attachments are taken, the
        /// document type picks the configuration (its description is the print or send action,
        /// its display text the type, its default value the print owner) and the window loads as
        /// a shown one would.
        /// </summary>
        internal bool SerialCallInit(FrameworksGlobalObjects ObjectBag, TypedTableTypedKey<TKorrespondenz, int> TemplateID, KorrespondenzTyp Typ, Dictionary<string, string> Presets, Dictionary<string, byte[]> Attachments, SettingsDictionaryContainer GlobalSettings)
        {
            if (Typ == KorrespondenzTyp.None)
            {
                return false;
            }

            PersistedGlobalSettings.Settings = GlobalSettings;

            CtorID = TemplateID;
            CtorPresets = Presets;
            CtorAttachments = Attachments;
            ChangedSerialEmailAttachments = Attachments;
            SerialCallTyp = Typ;

            configIdF = EnumProperties<KorrespondenzTyp>.GetDisplay(SerialCallTyp);
            configIdP = EnumProperties<KorrespondenzTyp>.GetDescription(SerialCallTyp);
            PrintOwner = (string)EnumProperties<KorrespondenzTyp>.GetDefaultValue(SerialCallTyp);
            // the window is made by the serial letter, not by the loader: it gets the start settings of the
            // print service of its kind (KIT.KorrespondenzDiskret.<action>+<kind>), as the loader would give them
            Initialize(new IxvoTia.OfficeKit.RemoteLoader.PluginHostInfo.PluginInitInfo("KIT", "KorrespondenzDiskret", configIdP + "+" + configIdF,
                new IxvoTia.OfficeKit.RemoteLoader.PluginHostInfo.GuiInfo(configIdF, string.Empty, string.Empty, "#0F5090")), ObjectBag);
            // The serial path never shows the form, so OnLoad is called directly to run the same
            // loading steps a displayed window would run. Its handle is made as a shown window's: a
            // refresh delivered from another thread while the letter saves then goes to this thread.
            CreateHandle();
            OnLoad(EventArgs.Empty);

            SerialCallIsTemplateSet = true;
            SerialCallInitSet = WorkingDataSet.Copy();

            return true;
        }

        /// <summary>
        /// The first address of a serial letter: initialises the window, fills in the address and
        /// prints through the remote printing path, which may ask the user for the print setup.
        /// </summary>
        internal KitPrintJobResult SerialCallFirstPrintWithInitData(IntPtr WndHandle, FrameworksGlobalObjects ObjectBag, TypedTableTypedKey<TKorrespondenz, int> TemplateID, KorrespondenzTyp Typ, Dictionary<string, string> Presets, Dictionary<string, byte[]> Attachments, SettingsDictionaryContainer GlobalSettings, DataRow SourceRow)
        {
            if (!SerialCallInit(ObjectBag, TemplateID, Typ, Presets, Attachments, GlobalSettings))
            {
                return KitPrintJobResult.Cancelled;
            }

            if (!SerialCallDataInit(SourceRow))
            {
                return KitPrintJobResult.Cancelled;
            }

            IsQuietEmail = false;

            KitPrintJobResult Result = ((IPrintRemoter)this).InvokeRemotePrinting(WndHandle, true);

            return SerialCallPrintResult(Result);
        }

        /// <summary>
        /// Every further address: the letter of the previous address becomes the template of a
        /// new one, the address is filled in and the job is printed again with the setup of the
        /// first call, without asking (a sent e-mail is not confirmed).
        /// </summary>
        internal KitPrintJobResult SerialCallFollowUpPrintWithInitData(DataRow SourceRow)
        {
            if (!SerialCallDataInit(SourceRow))
            {
                return KitPrintJobResult.Cancelled;
            }
            IPrintAdapter PrintAgent = this;
            KitPrintJobResult Result = KitPrintJobResult.Uncalled;
            IsQuietEmail = true;
            while (Result == KitPrintJobResult.Uncalled)
            {
                Result = PerformPrintJob(PrintAgent, PrintAgent.PrintJobInfos, WorkingDataSet);
            }
            return SerialCallPrintResult(Result);
        }

        /// <summary>
        /// Stores the letter of a serial call after its job succeeded; PerformPrintJob calls it in
        /// place of the single letter's save.
        /// </summary>
        internal bool SerialCallStoreKorrespondenzData()
        {
            return SaveDataSetImp();
        }

        /// <summary>
        /// Fills the letter for one address of a serial call. From the second address on, the
        /// stored letter of the previous address is copied to a new letter first, so every
        /// address gets its own record with the same text.
        /// </summary>
        private bool SerialCallDataInit(DataRow SourceRow)
        {
            if (SourceRow == null || WorkingDataSet == null)
            {
                return false;
            }

            if (!SerialCallIsTemplateSet)
            {
                ReinitializeWithOldDataSet(BC_Type ?? typeof(BusinessClassBase), lateBinder1);
            }

            // Only the one row is handed on, since the address control takes the first row of the
            // table it imports.
            DataTable Adresse = SourceRow.Table.Clone();
            Adresse.ImportRow(SourceRow);
            Kunde.ImportFremdAdresse(Adresse);

            DataTable Brief = WorkingDataSet.Tables[0];
            if (Brief.Rows.Count == 0)
            {
                return false;
            }
            DataColumn PersonFremd_Column = DataColumnParser.FindColumn("Person(Fremd)", Brief);
            if (PersonFremd_Column != null && Kunde.PersonID > 0)
            {
                Brief.Rows[0][PersonFremd_Column] = Kunde.PersonID;
            }

            ApplyCtorPresets();
            Kunde_SearchSuccessful(Kunde, EventArgs.Empty);

            SerialCallIsTemplateSet = false;
            return Kunde.PersonID > 0;
        }

        /// <summary>
        /// The serial letter window goes on with the next address only on OK: every succeeded
        /// result counts as OK, and so does output to a file or to the print preview, even though
        /// nothing went to a printer. Every other result is passed on as it is.
        /// </summary>
        private KitPrintJobResult SerialCallPrintResult(KitPrintJobResult Result)
        {
            if ((int)Result >= (int)KitPrintJobResult.Success && (int)Result < (int)KitPrintJobResult.Cancel)
            {
                return KitPrintJobResult.OK;
            }

            PrintJob jobInfos = ((IPrintAdapter)this).PrintJobInfos;
            if (jobInfos.OutputTarget == PrintJob.Targets.File || jobInfos.OutputTarget == PrintJob.Targets.PrintView)
            {
                return KitPrintJobResult.OK;
            }
            return Result;
        }

        #endregion
    }
}
